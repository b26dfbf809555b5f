/*
 * DiscountDTO is the discount payload read back from the discounts API, and RedeemDiscountDTO is
 * serialized as the body of a redeem request.
 */
namespace BusinessFidelitas1.ApiHelper.DTOs
{
    public class DiscountDTO
    {
        public string Code { get; set; }
        public decimal Percentage { get; set; }
        public int? IdStation { get; set; }
        public bool Redeemed { get; set; }
    }

    public class RedeemDiscountDTO
    {
        public string Code { get; set; }
        public int IdStation { get; set; }
        public decimal PurchaseValue { get; set; }
    }
}
