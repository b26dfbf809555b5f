/*
 * Acts as a SOAP header carrying two token strings and offers two credential checks, both
 * delegating to Controlador. One checks a user and API key, and the other checks whether a
 * header's tokenAuthentication exists for a domain. Service1 builds instances itself and passes
 * them to the second overload.
 */
using DtoFidelitas.Dominio;
using Persistencia;
using System;
using System.Security.Cryptography;
using System.Web.Services.Protocols;
using System.Web;

namespace SOAPapi
{
    public class Security : SoapHeader
    {
        public string token { get; set; }
        public string tokenAuthentication { get; set; }
        public bool ValidateCredentials(string apiKey, string user, int idDomain)
        {
            try
            {
                Controlador controlador = new Controlador();
                // The arguments go to ValidateEmpleadoToken as user then apiKey, the reverse of
                // this method's parameter order.
                return controlador.ValidateEmpleadoToken(user, apiKey, idDomain);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        

        public bool ValidateCredentials(Security soapHeader, int idDomain)
        {
            Controlador controlador = new Controlador();
            try
            {
                // A null header or an empty tokenAuthentication both yield false without querying
                // Controlador.
                if (soapHeader == null) return false;

                if (!string.IsNullOrEmpty(soapHeader.tokenAuthentication))
                {
                    return controlador.getValidTokenExists(soapHeader.tokenAuthentication, idDomain);
                }
                else return false;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

}
