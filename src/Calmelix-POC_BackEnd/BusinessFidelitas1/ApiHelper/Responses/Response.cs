/*
 * DiscountService deserializes every discounts API reply into this generic envelope: a numeric
 * code read against ApiHelper.ResponseCode, its description, and a typed payload. ResponseDiscount
 * and ResponseRedeemDiscount each wrap one DiscountDTO and differ only in which call returns them.
 */
using BusinessFidelitas1.ApiHelper.DTOs;

namespace BusinessFidelitas1.ApiHelper.Responses
{
    public class Response<T>
    {
        public int ResponseCode { get; set; }
        public string ResponseDescription { get; set; }
        public T ResponseObject { get; set; }

        /// <summary>
        /// Newtonsoft.Json uses this public parameterless constructor when deserializing, then sets
        /// the properties by name.
        /// </summary>
        public Response() { }

        public Response(int responseCode, string responseDescription, T responseObject)
        {
            ResponseCode = responseCode;
            ResponseDescription = responseDescription;
            ResponseObject = responseObject;
        }
    }

    public class ResponseDiscount
    {
        public DiscountDTO Discount { get; set; }

        public ResponseDiscount() { }

        public ResponseDiscount(DiscountDTO discount)
        {
            Discount = discount;
        }
    }

    public class ResponseRedeemDiscount
    {
        public DiscountDTO Discount { get; set; }

        public ResponseRedeemDiscount() { }

        public ResponseRedeemDiscount(DiscountDTO discount)
        {
            Discount = discount;
        }
    }
}
