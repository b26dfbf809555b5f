/*
 * getQueryBalance sets success code 0 through Respuesta and then fills the balance from the shared
 * Controlador. Nothing is caught, so a failing query propagates as an exception instead of
 * becoming a coded response.
 */
using DtoFidelitas.Dominio;
using Persistencia;

namespace BusinessFidelitas1
{
    public class BalanceController
    {
        public BalanceResponse getBalanceResponse(BalanceResponse br, int code)
        {
            br.response = Respuesta.Crear(code);
            return br;
        }

        public BalanceResponse getQueryBalance(string document, string documentType, int idStation, int idDomain)
        {
            BalanceResponse br = getBalanceResponse(new BalanceResponse(), 0);
            br.balance = Controlador.ObtenerControlador().ObtenerSaldo(document, documentType, idStation, idDomain);
            return br;
        }
    }
}
