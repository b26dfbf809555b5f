/*
 * The ticket is stored through the shared Controlador first, and only then is an
 * AddTransactionResponse with code 0 built, so an insert that throws never reaches the success
 * reply.
 */
using DtoFidelitas.Dominio;
using Persistencia;

namespace BusinessFidelitas1
{
    public class ControladorInputTransaction
    {
        public AddTransactionResponse getTransactionResponse(AddTransactionResponse atr, int code)
        {
            atr.response = Respuesta.Crear(code);
            return atr;
        }

        public AddTransactionResponse getAddTransactionResponse(AddTransactionRequest request, int idDomain)
        {
            Controlador.ObtenerControlador().InsertarTransaccion(request, idDomain);
            return getTransactionResponse(new AddTransactionResponse(), 0);
        }
    }
}
