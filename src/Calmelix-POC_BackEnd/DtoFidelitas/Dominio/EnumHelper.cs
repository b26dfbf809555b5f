/*
 * Finds the enum field named by the value, reads its DescriptionAttribute by reflection and falls
 * back to the name. For example, Operacion_Exitosa gives "Operacion exitosa".
 */
using System;
using System.ComponentModel;

namespace DtoFidelitas.Dominio
{
    public static class EnumHelper
    {
        public static string GetEnumDescription(Enum value)
        {
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }
}
