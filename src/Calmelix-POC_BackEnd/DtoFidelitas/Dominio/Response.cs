/*
 * Status pair carried by every domain reply. The set methods only assign the properties, and they
 * are what Respuesta.Crear calls.
 */
namespace DtoFidelitas.Dominio
{
    public class Response
    {
        public int responseCode { get; set; }
        public string responseDescription { get; set; }

        public void setResponseCode(int code)
        {
            responseCode = code;
        }

        public void setResponseDescription(string description)
        {
            responseDescription = description;
        }
    }
}
