/*
 * Declares the service contract. authenticateUser exchanges a user and API key for a session
 * token, and every other operation takes that token plus idDomain. Only balanceClient also carries
 * the ASMX WebMethod and SoapHeader attributes alongside OperationContract.
 */
using BusinessFidelitas1.ApiHelper.Responses;
using DtoFidelitas.Dominio;
using System.ServiceModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace SOAPapi
{
    [ServiceContract]
    public interface IService1
    {
        [OperationContract]
        [WebMethod]
        [SoapHeader("security")]
        BalanceResponse balanceClient(string document, string typeDocument, int idDomain, string token);

        [OperationContract]
        AddTransactionResponse addTransaction(AddTransactionRequest _request, int idDomain, string token);

        [OperationContract]
        VoucherResponse getCoupon(string code, string cnpj, int idDomain, string token);

        [OperationContract]
        VoucherResponse burnCoupon(string code, string cnpj, string document, int idDomain, string token);

        [OperationContract]
        VoucherResponse unBurnCoupon(string code, string cnpj, string document, int idDomain, string token);

        /// <summary>
        /// This is the only operation without a token parameter, because it is the one that issues
        /// tokens.
        /// </summary>
        [OperationContract]
        SessionResponse authenticateUser(string user, string apiKey, int idDomain);

        [OperationContract]
        Response<ResponseDiscount> getDiscount(string code, int idDomain, string token);

        /// <summary>
        /// purchaseValue is a decimal, so monetary amounts keep exact cents.
        /// </summary>
        [OperationContract]
        Response<ResponseRedeemDiscount> burnDiscount(string code, decimal purchaseValue, int idDomain, string token);
    }
}
