/*
 * Status codes for the domain replies, with readable texts held in Description attributes.
 * Respuesta.Crear casts a raw int to EnumResponseCode and wraps it here, so -1 yields
 * "Credenciales invalidas" through getDescription and EnumHelper.
 */
using System.ComponentModel;

namespace DtoFidelitas.Dominio
{
    public class ResponseCode
    {
        public enum EnumResponseCode
        {
            [Description("Credenciales invalidas")]
            Credenciales_Invalidas = -1,
            [Description("Operacion exitosa")]
            Operacion_Exitosa = 0,
            [Description("Error interno")]
            Error_Interno = 99
        }

        public EnumResponseCode responseCode { get; set; }

        public ResponseCode(EnumResponseCode code)
        {
            responseCode = code;
        }

        public string getDescription()
        {
            return EnumHelper.GetEnumDescription(responseCode);
        }
    }
}
