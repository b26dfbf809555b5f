/*
 * Each public call builds a URL by appending segments to path, so path must end with a slash, and
 * passes it to Llamar. Llamar sends a GET when body is null and a POST otherwise, then
 * deserializes the JSON reply into a Response envelope whose payload type the caller picks.
 */
using BusinessFidelitas1.ApiHelper.DTOs;
using BusinessFidelitas1.ApiHelper.Responses;
using DtoFidelitas.Dominio;
using Newtonsoft.Json;
using System;
using System.Net;

namespace BusinessFidelitas1.Services
{
    // Cliente de la API de descuentos de Galsaza: cada llamada lleva la clave de la estacion en la cabecera ApiKey
    public class DiscountService
    {
        public Response<ResponseDiscount> GetDiscountByCode(string key, string code, int idStation, string path)
        {
            // The code is percent-escaped, so "A B" travels as "A%20B" and cannot add path
            // segments.
            return Llamar<ResponseDiscount>(key, path + "discounts/" + Uri.EscapeDataString(code) + "?idStation=" + idStation, null);
        }

        public Response<ResponseDiscount> AssociateToStation(string key, string code, int idStation, string path)
        {
            // An empty string, unlike null, makes Llamar send a POST with an empty body.
            return Llamar<ResponseDiscount>(key, path + "discounts/" + Uri.EscapeDataString(code) + "/station/" + idStation, "");
        }

        public Response<ResponseRedeemDiscount> RedeemDiscount(string key, RedeemDiscountDTO redeem, string path)
        {
            return Llamar<ResponseRedeemDiscount>(key, path + "discounts/redeem", JsonConvert.SerializeObject(redeem));
        }

        public string CheckResponse(int code)
        {
            return EnumHelper.GetEnumDescription((ApiHelper.ResponseCode.EnumResponseCode)code);
        }

        private Response<T> Llamar<T>(string key, string url, string body)
        {
            using (var client = new WebClient())
            {
                client.Headers["ApiKey"] = key;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString posts by default, and WebClient raises a WebException for a
                // non-success HTTP status.
                string json = body == null ? client.DownloadString(url) : client.UploadString(url, body);
                return JsonConvert.DeserializeObject<Response<T>>(json);
            }
        }
    }
}
