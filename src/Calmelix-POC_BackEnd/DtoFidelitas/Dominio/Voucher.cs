/*
 * Voucher status. Controlador.EstadoCupon fills Code and CodeState but leaves Message unset.
 */
namespace DtoFidelitas.Dominio
{
    public class Voucher
    {
        public string Code { get; set; }
        // -1 no existe, 0 disponible, 1 utilizado
        public int CodeState { get; set; }
        public string Message { get; set; }
    }
}
