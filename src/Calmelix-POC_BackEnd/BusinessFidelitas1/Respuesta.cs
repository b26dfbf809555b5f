/*
 * Controllers use this one helper to turn a numeric code into a Response, whose text is the
 * Description of the domain ResponseCode member with that value.
 */
using DtoFidelitas.Dominio;

namespace BusinessFidelitas1
{
    internal static class Respuesta
    {
        // La respuesta con el codigo y su descripcion
        internal static Response Crear(int code)
        {
            Response response = new Response();
            response.setResponseCode(code);
            response.setResponseDescription(new ResponseCode((ResponseCode.EnumResponseCode)code).getDescription());
            return response;
        }
    }
}
