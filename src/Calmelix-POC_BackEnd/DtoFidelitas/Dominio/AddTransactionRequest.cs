/*
 * Ticket submission sent to the service. Controlador.InsertarTransaccion stores every field except
 * numFiscal, which the tests fill with the company cnpj.
 */
namespace DtoFidelitas.Dominio
{
    public class AddTransactionRequest
    {
        public string document { get; set; }
        public string typeDocument { get; set; }
        public int idBranch { get; set; }
        public Ticket ticket { get; set; }
    }

    public class Ticket
    {
        public long numFiscal { get; set; }
        public string numTicket { get; set; }
        public decimal amount { get; set; }
    }
}
