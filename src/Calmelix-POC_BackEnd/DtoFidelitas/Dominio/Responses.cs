/*
 * Reply envelopes of the service operations. Each pairs a status Response with its payload: a
 * session token, a balance, nothing, or a Voucher. The tests expect token to be null after a
 * failed login.
 */
namespace DtoFidelitas.Dominio
{
    public class SessionResponse
    {
        public Response response { get; set; }
        public string token { get; set; }
    }

    public class BalanceResponse
    {
        public Response response { get; set; }
        public decimal balance { get; set; }
    }

    public class AddTransactionResponse
    {
        public Response response { get; set; }
    }

    public class VoucherResponse
    {
        public Response response { get; set; }
        public Voucher voucher { get; set; }
    }
}
