/*
 * Status codes of the discounts API, kept separate from the domain ResponseCode of the same name.
 * Each Description equals its member name, so DiscountService.CheckResponse turns a numeric code
 * such as 2 into Descuento_Ya_Utilizado.
 */
using System.ComponentModel;

namespace BusinessFidelitas1.ApiHelper
{
    public class ResponseCode
    {
        public enum EnumResponseCode
        {
            [Description("Operacion_Exitosa")]
            Operacion_Exitosa = 0,
            [Description("Descuento_No_Existe")]
            Descuento_No_Existe = 1,
            [Description("Descuento_Ya_Utilizado")]
            Descuento_Ya_Utilizado = 2,
            [Description("Descuento_De_Otra_Estacion")]
            Descuento_De_Otra_Estacion = 3,
            [Description("Token_Invalido_o_Caducado")]
            Token_Invalido_o_Caducado = 4,
            [Description("Monto_de_Compra_Es_Invalido")]
            Monto_de_Compra_Es_Invalido = 5
        }
    }
}
