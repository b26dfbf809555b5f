/*
 * Puts a status built by Respuesta onto the given VoucherResponse and returns that same instance.
 */
using DtoFidelitas.Dominio;

namespace BusinessFidelitas1
{
    public class CouponControllerBF
    {
        public VoucherResponse getVoucherResponse(VoucherResponse vr, int code)
        {
            vr.response = Respuesta.Crear(code);
            return vr;
        }
    }
}
