/*
 * End-to-end tests that call the running service through a WCF channel and set up their data by
 * writing SQL straight into the database. Each test draws a fresh random domain and creates
 * companies, stations, an employee and vouchers in it with Sql, Estacion and Login. It then checks
 * the status codes, payloads and messages the service returns.
 */
using DtoFidelitas.Dominio;
using Npgsql;
using System;
using System.Configuration;
using System.ServiceModel;
using Xunit;

namespace SOAPapi.Tests
{
    // Llaman al servicio arrancado con start.sh, como sus usuarios, sobre filas propias en un dominio nuevo
    public class Service1Tests
    {
        /// <summary>
        /// One channel to the address SelfHost listens on by default, shared by all tests.
        /// </summary>
        private static readonly IService1 servicio = new ChannelFactory<IService1>(new BasicHttpBinding(),
            "http://127.0.0.1:8090/Service1.svc").CreateChannel();
        /// <summary>
        /// xUnit builds a new instance for each test, so each test draws its own domain. Masking
        /// with int.MaxValue clears the sign bit, so -5 becomes 2147483643.
        /// </summary>
        private readonly int dominio = Guid.NewGuid().GetHashCode() & int.MaxValue;

        private object Sql(string sql, params object[] parametros)
        {
            using (var conexion = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Fidelitas"].ConnectionString))
            using (var comando = new NpgsqlCommand(sql, conexion))
            {
                conexion.Open();
                // @d is always bound, so any statement can scope its rows to this test's domain.
                // ExecuteScalar returns the first column of the first row.
                comando.Parameters.AddWithValue("d", dominio);
                for (int i = 0; i < parametros.Length; i++) comando.Parameters.AddWithValue("p" + i, parametros[i]);
                return comando.ExecuteScalar();
            }
        }

        // Una empresa con su estacion; devuelve el id de la estacion
        private int Estacion(long cnpj)
        {
            // The CTE inserts the company and a station with key 'k' in one statement and returns
            // the station id.
            return (int)Sql("WITH e AS (INSERT INTO empresa (id_domain, cnpj) VALUES (@d, @p0) RETURNING id_empresa) " +
                "INSERT INTO sucursal (id_empresa, id_domain, api_key) SELECT id_empresa, @d, 'k' FROM e RETURNING id_sucursal", cnpj);
        }

        // Un empleado de la estacion de la empresa 1; devuelve la sesion con su clave
        private SessionResponse Login(string apiKey)
        {
            // The stored key is 'clave', so Login("clave") yields a valid token and any other key
            // is expected to fail.
            Sql("INSERT INTO empleado (usuario, api_key, id_domain, id_sucursal) VALUES ('ana', 'clave', @d, @p0)", Estacion(1));
            return servicio.authenticateUser("ana", apiKey, dominio);
        }

        [Fact]
        public void AuthenticateUserDaUnTokenQueBalanceClientAcepta()
        {
            SessionResponse sesion = Login("clave");
            Assert.Equal(0, sesion.response.responseCode);
            Assert.Equal(0, servicio.balanceClient("1", "CPF", dominio, sesion.token).response.responseCode);
        }

        [Fact]
        public void AuthenticateUserRechazaUnaClaveErrada()
        {
            SessionResponse sesion = Login("otra");
            Assert.Equal(-1, sesion.response.responseCode);
            Assert.Null(sesion.token);
        }

        private AddTransactionResponse Ticket(long cnpj, decimal amount, string token)
        {
            return servicio.addTransaction(new AddTransactionRequest { document = "123", typeDocument = "CPF",
                ticket = new Ticket { numFiscal = cnpj, numTicket = "T" + amount, amount = amount } }, dominio, token);
        }

        [Fact]
        public void AddTransactionSumaLosTicketsEnElSaldoDeLaEstacion()
        {
            string token = Login("clave").token;
            Assert.Equal(0, Ticket(1, 10.5m, token).response.responseCode);
            Assert.Equal(0, Ticket(1, 4.5m, token).response.responseCode);
            Estacion(2);
            // Company 2 exists, but the token belongs to company 1's station, so the test expects
            // -1 for this ticket.
            Assert.Equal(-1, Ticket(2, 99, token).response.responseCode);
            // Only the two accepted tickets count: 10.5 + 4.5 = 15.
            Assert.Equal(15m, servicio.balanceClient("123", "CPF", dominio, token).balance);
            Assert.Equal(-1, servicio.balanceClient("123", "CPF", dominio, "x").response.responseCode);
        }

        [Fact]
        public void VouchersSeResgatanYSeReactivanSoloEnSuEmpresa()
        {
            string token = Login("clave").token;
            Estacion(2);
            // Creates one voucher per company in the domain, named 'V' plus its cnpj (V1, V2), all
            // in state 0.
            Sql("INSERT INTO voucher SELECT 'V' || cnpj, id_empresa, @d, 0 FROM empresa WHERE id_domain = @d");
            Assert.Equal(0, servicio.getCoupon("V1", "1", dominio, token).voucher.CodeState);
            // Burning moves V1 from 0 to 1. A second burn gets the already-used message, and
            // unBurnCoupon returns V1 to 0.
            VoucherResponse vr = servicio.burnCoupon("V1", "1", "123", dominio, token);
            Assert.Equal(new object[] { 0, 1, "Voucher resgatado com sucesso" }, new object[] { vr.response.responseCode, vr.voucher.CodeState, vr.voucher.Message });
            Assert.Equal("O voucher já foi usado, não resgate", servicio.burnCoupon("V1", "1", "123", dominio, token).voucher.Message);
            vr = servicio.unBurnCoupon("V1", "1", "123", dominio, token);
            Assert.Equal(new object[] { 0, 0, "Voucher ativo novamente" }, new object[] { vr.response.responseCode, vr.voucher.CodeState, vr.voucher.Message });
            Assert.Equal("Voucher não existe", servicio.burnCoupon("X", "1", "123", dominio, token).voucher.Message);
            // V2 belongs to company 2. Asked for under cnpj 1 it is not found (-1), and under cnpj
            // 2 the token's company does not match, which gives response code -1.
            Assert.Equal(-1, servicio.getCoupon("V2", "1", dominio, token).voucher.CodeState);
            Assert.Equal(-1, servicio.getCoupon("V2", "2", dominio, token).response.responseCode);
        }

        // Usa los descuentos de stubs/discounts.json: GAL10 queda utilizado hasta que se reinicie start.sh
        [Fact]
        public void DescuentosSeConsultanYSeUtilizanUnaVez()
        {
            string token = Login("clave").token;
            Assert.Equal("GAL15", servicio.getDiscount("GAL15", dominio, token).ResponseObject.Discount.Code);
            // These codes follow ApiHelper.ResponseCode: 1 is Descuento_No_Existe, 5 is
            // Monto_de_Compra_Es_Invalido for a zero purchase, 2 is Descuento_Ya_Utilizado and 4
            // is Token_Invalido_o_Caducado. The 99 returned for an empty code has no member there.
            Assert.Equal(1, servicio.getDiscount("NOPE", dominio, token).ResponseCode);
            Assert.Equal(99, servicio.getDiscount("", dominio, token).ResponseCode);
            Assert.Equal(99, servicio.burnDiscount("", 50, dominio, token).ResponseCode);
            Assert.Equal(5, servicio.burnDiscount("GAL10", 0, dominio, token).ResponseCode);
            var rd = servicio.burnDiscount("GAL10", 50, dominio, token);
            Assert.True(rd.ResponseCode == 0 && rd.ResponseObject.Discount.Redeemed);
            Assert.Equal(2, servicio.burnDiscount("GAL10", 50, dominio, token).ResponseCode);
            Assert.Equal(4, servicio.getDiscount("GAL15", dominio, "x").ResponseCode);
            Assert.Equal(4, servicio.burnDiscount("GAL15", 50, dominio, "x").ResponseCode);
        }
    }
}
