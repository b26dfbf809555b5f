/*
 * Implements the SOAP operations. authenticateUser checks a user and API key, stores a new GUID in
 * HttpRuntime.Cache and returns it as the session token, and every other operation takes that
 * token with idDomain. Each of those wraps the token in a Security object, validates it through
 * Controlador, and most also compare the id ObtenerIdSucursalByToken returns for the token with
 * one derived from the request before calling the business controllers or DiscountService.
 * Responses start from a default state and are overwritten only when the checks and calls succeed.
 * Exceptions inside the try blocks are logged through ELog and a response is returned instead of
 * throwing.
 */
using BusinessFidelitas1;
using BusinessFidelitas1.ApiHelper;
using DtoFidelitas.Dominio;
using Persistencia;
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using BusinessFidelitas1.Services;
using BusinessFidelitas1.ApiHelper.Responses;
using BusinessFidelitas1.ApiHelper.DTOs;
using ResponseCode = BusinessFidelitas1.ApiHelper.ResponseCode;

namespace SOAPapi
{
    /// <summary>
    /// Every operation is an explicit IService1 implementation, so none of them can be called on a
    /// Service1-typed variable without a cast to the interface.
    /// </summary>
    public class Service1 : IService1
    {

        [WebMethod]
        SessionResponse IService1.authenticateUser(string user, string apiKey, int idDomain)
        {
            SessionResponse response = new SessionResponse();
            try
            {
                response.response = new Response();
                // The response is preset to Credenciales_Invalidas, so a failed credential check
                // or a failed token generation returns that code without further changes.
                DtoFidelitas.Dominio.ResponseCode resCode = new DtoFidelitas.Dominio.ResponseCode(DtoFidelitas.Dominio.ResponseCode.EnumResponseCode.Credenciales_Invalidas);
                response.response.setResponseCode((int)resCode.responseCode);
                response.response.setResponseDescription(resCode.getDescription());
                Security sc = new Security();
                sc.token = apiKey;
                if (!sc.ValidateCredentials(sc.token, user, idDomain))
                {
                    return response;
                }
                string authentication = Guid.NewGuid().ToString();
                // The GUID is the cache key and the API key is the value. The 30-minute sliding
                // expiration restarts on each access, and NotRemovable keeps the entry from being
                // dropped when memory is freed, though it still expires.
                HttpRuntime.Cache.Add(authentication, sc.token, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), CacheItemPriority.NotRemovable, null);
                Controlador cnt = new Controlador();
                // Only a return value of exactly 1 counts as success; any other value, such as 0,
                // leaves the invalid-credentials code and no token.
                int byUserResponse = cnt.GenerarAPiTokenUsuario(user, apiKey, authentication, idDomain);
                if (byUserResponse == 1)
                {
                    response.response.setResponseCode(0);
                    response.response.setResponseDescription(EnumHelper.GetEnumDescription(DtoFidelitas.Dominio.ResponseCode.EnumResponseCode.Operacion_Exitosa));
                    response.token = authentication;
                }
                else
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                // After an exception the response keeps the last code set, normally
                // Credenciales_Invalidas, and token stays unset.
                ELog.LogErrorWithByMethod(ex.Message, "SOAP-authenticateUser");
            }
            return response;
        }

        [WebMethod]
        [SoapHeader("security")]
        BalanceResponse IService1.balanceClient(string document, string documentType, int idDomain, string token)
        {
            BalanceResponse br = new BalanceResponse();
            BalanceController balanceController = new BalanceController();
            Controlador controlador = new Controlador();
            // getBalanceResponse with -1 produces the default br, which every early exit returns
            // and which survives any exception before getQueryBalance assigns a new value.
            br = balanceController.getBalanceResponse(br, -1);

            Security sc = new Security();
            sc.tokenAuthentication = token;

            // A null token returns before validation, while an empty one reaches
            // ValidateCredentials, which returns false for it.
            if (token == null) return br;

            try
            {
                if (!sc.ValidateCredentials(sc, idDomain)) return br;

                // The station id is taken from the token rather than from document, and is passed
                // into getQueryBalance together with document and documentType.
                int idStation = controlador.ObtenerIdSucursalByToken(token, idDomain);

                br = balanceController.getQueryBalance(document, documentType, idStation, idDomain);
            }
            catch (Exception ey)
            {
                ELog.LogErrorWithByMethod(ey.Message, "SOAP-BalanceClient");
            }
            return br;
        }

        AddTransactionResponse IService1.addTransaction(AddTransactionRequest _request, int idDomain, string token)
        {
            AddTransactionResponse atr = new AddTransactionResponse();
            Controlador controlador = new Controlador();
            ControladorInputTransaction cit = new ControladorInputTransaction();
            // atr is passed to getTransactionResponse with -1 before any check, and atr is what
            // every early exit returns.
            cit.getTransactionResponse(atr, -1);

            Security sc = new Security();
            sc.tokenAuthentication = token;

            // Both lookups run before the guard and outside the try block, so exceptions from them
            // propagate to the caller rather than reaching ELog.
            int idStation = controlador.ObtenerIdSucursalByToken(token, idDomain);
            int idStationBySoapR = controlador.getIdSucursal(controlador.getIdEmpresa(_request.ticket.numFiscal, idDomain), idDomain);

            // The transaction is refused when the two ids differ. For example, a token resolving
            // to 12 and a numFiscal resolving to 15 return the default atr.
            if (token == null || !sc.ValidateCredentials(sc, idDomain) || idStation != idStationBySoapR)
                return atr;

            try
            {
                // This replaces any idBranch value sent by the client with the id that passed the
                // comparison.
                _request.idBranch = idStationBySoapR;
                atr = cit.getAddTransactionResponse(_request, idDomain);
            }
            catch (Exception e)
            {
                ELog.LogErrorWithByMethod(e.Message, "SOAP-AddTransaction");
            }
            return atr;
        }

        VoucherResponse IService1.getCoupon(string code, string cnpj, int idDomain, string token)
        {
            VoucherResponse vr = new VoucherResponse();
            CouponControllerBF coupC = new CouponControllerBF();
            Controlador cnt = Controlador.ObtenerControlador();
            // The -1 response set here is what a failed guard returns.
            coupC.getVoucherResponse(vr, -1);

            Security sc = new Security();
            sc.tokenAuthentication = token;

            int idStation = cnt.ObtenerIdSucursalByToken(token, idDomain);
            // Convert.ToInt64 runs outside the try. A null cnpj converts to 0, while a non-numeric
            // one throws FormatException to the caller instead of producing code 99.
            int idStationBySoapR = cnt.getIdSucursal(cnt.getIdEmpresa(Convert.ToInt64(cnpj), idDomain), idDomain);

            if (token == null || !sc.ValidateCredentials(sc, idDomain) || idStation != idStationBySoapR)
                return vr;

            try
            {
                // The company id is looked up again through GetIdEmpresaByCNPJ with the string
                // cnpj, and it is passed to EstadoCupon as a string.
                int idEmpresa = cnt.GetIdEmpresaByCNPJ(cnpj, idDomain);
                vr.voucher = cnt.EstadoCupon(code, idDomain, idEmpresa.ToString());
                // Code 0 is set only after EstadoCupon returns. An exception in either call skips
                // it, and the catch sets 99.
                coupC.getVoucherResponse(vr, 0);
            }
            catch (Exception f)
            {
                ELog.LogErrorWithByMethod(f.Message, "SOAP-GetCoupon");
                coupC.getVoucherResponse(vr, 99);
            }
            return vr;
        }

        VoucherResponse IService1.burnCoupon(string code, string cnpj, string document, int idDomain, string token)
        {
            VoucherResponse vr = new VoucherResponse();
            CouponControllerBF coupC = new CouponControllerBF();
            Controlador cnt = Controlador.ObtenerControlador();
            bool resultado = false;
            coupC.getVoucherResponse(vr, -1);

            Security sc = new Security();
            sc.tokenAuthentication = token;

            int idStation = cnt.ObtenerIdSucursalByToken(token, idDomain);
            int idStationBySoapR = cnt.getIdSucursal(cnt.getIdEmpresa(Convert.ToInt64(cnpj), idDomain), idDomain);

            if (token == null || !sc.ValidateCredentials(sc, idDomain) || idStation != idStationBySoapR)
                return vr;

            try
            {
                int idEmpresa = cnt.GetIdEmpresaByCNPJ(cnpj, idDomain);
                // QuemarVoucher decides success. EstadoCupon is read afterwards, so the returned
                // voucher reflects its state after the attempt.
                resultado = cnt.QuemarVoucher(code, cnpj, idEmpresa, idDomain);
                vr.voucher = cnt.EstadoCupon(code, idDomain, idEmpresa.ToString());
                if (resultado)
                {
                    vr.voucher.Message = "Voucher resgatado com sucesso";
                    coupC.getVoucherResponse(vr, 0);
                }
                else
                {
                    // On failure the response code stays at -1 and only the message changes. A
                    // CodeState of -1 selects the does-not-exist message, and any other state
                    // selects the already-used one.
                    if (vr.voucher.CodeState == -1)
                    {
                        vr.voucher.Message = "Voucher não existe";
                    }
                    else
                    {
                        vr.voucher.Message = "O voucher já foi usado, não resgate";
                    }
                }
            }
            catch (Exception f)
            {
                ELog.LogErrorWithByMethod(f.Message, "SOAP-BurnCoupon");
                coupC.getVoucherResponse(vr, 99);
            }
            return vr;
        }

        VoucherResponse IService1.unBurnCoupon(string code, string cnpj, string document, int idDomain, string token)
        {
            VoucherResponse vr = new VoucherResponse();
            CouponControllerBF coupC = new CouponControllerBF();
            Controlador cnt = Controlador.ObtenerControlador();
            bool resultado = false;
            coupC.getVoucherResponse(vr, -1);

            Security sc = new Security();
            sc.tokenAuthentication = token;

            int idStation = cnt.ObtenerIdSucursalByToken(token, idDomain);
            int idStationBySoapR = cnt.getIdSucursal(cnt.getIdEmpresa(Convert.ToInt64(cnpj), idDomain), idDomain);

            if (token == null || !sc.ValidateCredentials(sc, idDomain) || idStation != idStationBySoapR)
                return vr;

            try
            {
                int idEmpresa = cnt.GetIdEmpresaByCNPJ(cnpj, idDomain);
                // This follows the same steps as burnCoupon but calls DesQuemarVoucher instead. A
                // false result always gets the single does-not-exist message whatever CodeState
                // is, and keeps code -1.
                resultado = cnt.DesQuemarVoucher(code, cnpj, idEmpresa, idDomain);
                vr.voucher = cnt.EstadoCupon(code, idDomain, idEmpresa.ToString());
                if (resultado)
                {
                    vr.voucher.Message = "Voucher ativo novamente";
                    coupC.getVoucherResponse(vr, 0);
                }
                else
                {
                    vr.voucher.Message = "O voucher não existe";
                }
            }
            catch (Exception f)
            {
                // As in the other coupon operations, the catch logs the message and sets code 99
                // on whatever voucher was assigned so far.
                ELog.LogErrorWithByMethod(f.Message, "SOAP-UnBurnCoupon");
                coupC.getVoucherResponse(vr, 99);
            }
            return vr;
        }

        Response<ResponseRedeemDiscount> IService1.burnDiscount(string code, decimal purchaseValue, int idDomain, string token)
        {
            Controlador cnt = Controlador.ObtenerControlador();
            Response<ResponseRedeemDiscount> response = null;

            Security sc = new Security();
            sc.tokenAuthentication = token;
            DiscountDTO discount = null;

            // The station and its key are resolved before the token check. The key becomes the
            // first argument to every DiscountService call below.
            int idStation = cnt.ObtenerIdSucursalByToken(token, idDomain);
            string key = cnt.GetApiKeyFromStation(idStation, idDomain);

            // Unlike the coupon operations, no station comparison is made here. An invalid token
            // gets Token_Invalido_o_Caducado from the ApiHelper enum that the ResponseCode alias
            // points to.
            if (token == null || !sc.ValidateCredentials(sc, idDomain))
            {
                response = new Response<ResponseRedeemDiscount>((int)ResponseCode.EnumResponseCode.Token_Invalido_o_Caducado,
                     EnumHelper.GetEnumDescription(ResponseCode.EnumResponseCode.Token_Invalido_o_Caducado), null);
            }
            else
            {
                try
                {
                    // The AppSettings value is read with ToString, so a missing key throws
                    // NullReferenceException, which the catch turns into Error_Interno.
                    var path = WebConfigurationManager.AppSettings["pathGalsazaAPIapp"].ToString();
                    DiscountService ds = new DiscountService();
                    ds.GetDiscountByCode(key, code, idStation, path);

                    // purchaseValue is checked after the lookup. A value of 0, or a negative one
                    // such as -5.00, returns Monto_de_Compra_Es_Invalido without associating or
                    // redeeming.
                    if (purchaseValue <= 0)
                    {
                        response = new Response<ResponseRedeemDiscount>((int)ResponseCode.EnumResponseCode.Monto_de_Compra_Es_Invalido,
                             EnumHelper.GetEnumDescription(ResponseCode.EnumResponseCode.Monto_de_Compra_Es_Invalido), null);
                        return response;
                    }

                    var redeemRequest = new RedeemDiscountDTO
                    {
                        Code = code,
                        IdStation = idStation,
                        PurchaseValue = purchaseValue,
                    };
                    
                    // Redemption is attempted only after AssociateToStation reports
                    // Operacion_Exitosa. Otherwise its code and CheckResponse text are returned,
                    // wrapping a null discount.
                    var resp = ds.AssociateToStation(key, code, idStation, path);
                    if (resp.ResponseCode == (int)ResponseCode.EnumResponseCode.Operacion_Exitosa)
                    {
                        var redeemDiscount = ds.RedeemDiscount(key, redeemRequest, path);
                        // discount is filled only on a successful redeem, so a failed redeem still
                        // returns its own code and text with a null discount inside
                        // ResponseRedeemDiscount.
                        if (redeemDiscount.ResponseCode == (int)ResponseCode.EnumResponseCode.Operacion_Exitosa)
                            discount = redeemDiscount.ResponseObject.Discount;
                        response = new Response<ResponseRedeemDiscount>(redeemDiscount.ResponseCode, ds.CheckResponse(redeemDiscount.ResponseCode), 
                                                                        new ResponseRedeemDiscount(discount));
                    }
                    else
                        response = new Response<ResponseRedeemDiscount>(resp.ResponseCode, ds.CheckResponse(resp.ResponseCode),
                                                                        new ResponseRedeemDiscount(discount));
                }
                catch (Exception ex)
                {
                    ELog.LogErrorWithByMethod(ex.Message, "SOAP-BurnDiscount");
                    // Error_Interno comes from DtoFidelitas.Dominio.ResponseCode, which is a
                    // different enum from the aliased ResponseCode used for the other codes in
                    // this method.
                    response = new Response<ResponseRedeemDiscount>((int)DtoFidelitas.Dominio.ResponseCode.EnumResponseCode.Error_Interno,
                         EnumHelper.GetEnumDescription(DtoFidelitas.Dominio.ResponseCode.EnumResponseCode.Error_Interno), null);
                }
            }
            return response;
        }

        Response<ResponseDiscount> IService1.getDiscount(string code, int idDomain, string token)
        {
            Controlador cnt = Controlador.ObtenerControlador();
            Response<ResponseDiscount> response = null;

            Security sc = new Security();
            sc.tokenAuthentication = token;

            // There is no station comparison here either. idStation only selects the API key and
            // is passed to GetDiscountByCode.
            int idStation = cnt.ObtenerIdSucursalByToken(token, idDomain);

            if (token == null || !sc.ValidateCredentials(sc, idDomain))
            {
                response = new Response<ResponseDiscount>((int)ResponseCode.EnumResponseCode.Token_Invalido_o_Caducado,
                    EnumHelper.GetEnumDescription(ResponseCode.EnumResponseCode.Token_Invalido_o_Caducado), null);
            }
            else
            {
                try
                {
                    var path = WebConfigurationManager.AppSettings["pathGalsazaAPIapp"].ToString();
                    string key = cnt.GetApiKeyFromStation(idStation, idDomain);

                    DiscountService ds = new DiscountService();
                    var discountResponse = ds.GetDiscountByCode(key, code, idStation, path);

                    // The service's code and CheckResponse text pass through unchanged. Discount
                    // is read from ResponseObject whatever the code, and an exception there falls
                    // into the Error_Interno branch.
                    response = new Response<ResponseDiscount>(discountResponse.ResponseCode, ds.CheckResponse(discountResponse.ResponseCode), 
                                                              new ResponseDiscount(discountResponse.ResponseObject.Discount));
                }
                catch (Exception ex)
                {
                    ELog.LogErrorWithByMethod(ex.Message, "SOAP-GetDiscount");
                    response = new Response<ResponseDiscount>((int)DtoFidelitas.Dominio.ResponseCode.EnumResponseCode.Error_Interno,
                        EnumHelper.GetEnumDescription(DtoFidelitas.Dominio.ResponseCode.EnumResponseCode.Error_Interno), null);
                }
            }
            return response;
        }
    }
}
