/*
 * Data access to PostgreSQL through Npgsql, reached through one lazily created instance. Every
 * query filters on id_domain and runs through Ejecutar, which opens a fresh connection from the
 * Fidelitas connection string and binds the arguments by position as @p0, @p1 and so on. Ejecutar
 * returns either the first column of the first row or the affected row count. Lookups built on
 * Entero give 0 when no row matches, and voucher changes are guarded updates that report whether a
 * row moved between states.
 */
using DtoFidelitas.Dominio;
using Npgsql;
using System;
using System.Configuration;

namespace Persistencia
{
    public class Controlador
    {
        /// <summary>
        /// This instance is created on the first ObtenerControlador call. The class holds no other
        /// state, so every caller shares it.
        /// </summary>
        private static Controlador instancia;

        public static Controlador ObtenerControlador()
        {
            return instancia ?? (instancia = new Controlador());
        }

        public bool ValidateEmpleadoToken(string user, string apiKey, int idDomain)
        {
            // count(*) always returns one row, so the result is true exactly when some employee
            // has this user, key and domain.
            return Entero("SELECT count(*) FROM empleado WHERE usuario = @p0 AND api_key = @p1 AND id_domain = @p2",
                user, apiKey, idDomain) > 0;
        }

        public int GenerarAPiTokenUsuario(string user, string apiKey, string token, int idDomain)
        {
            // Returns the number of updated employee rows, and 0 means no employee matched and the
            // token was not stored. The token binds to @p0 because the SET clause comes first.
            return (int)Ejecutar(false, "UPDATE empleado SET token = @p0 WHERE usuario = @p1 AND api_key = @p2 AND id_domain = @p3",
                token, user, apiKey, idDomain);
        }

        public bool getValidTokenExists(string token, int idDomain)
        {
            return Entero("SELECT count(*) FROM empleado WHERE token = @p0 AND id_domain = @p1", token, idDomain) > 0;
        }

        public int ObtenerIdSucursalByToken(string token, int idDomain)
        {
            return Entero("SELECT id_sucursal FROM empleado WHERE token = @p0 AND id_domain = @p1", token, idDomain);
        }

        public int getIdEmpresa(long cnpj, int idDomain)
        {
            return Entero("SELECT id_empresa FROM empresa WHERE cnpj = @p0 AND id_domain = @p1", cnpj, idDomain);
        }

        public int GetIdEmpresaByCNPJ(string cnpj, int idDomain)
        {
            // Convert.ToInt64 throws FormatException for non-numeric text, so a cnpj like "12.345"
            // fails before any query runs.
            return getIdEmpresa(Convert.ToInt64(cnpj), idDomain);
        }

        public int getIdSucursal(int idEmpresa, int idDomain)
        {
            // If the company has several branches, ExecuteScalar returns the id from whichever row
            // PostgreSQL yields first.
            return Entero("SELECT id_sucursal FROM sucursal WHERE id_empresa = @p0 AND id_domain = @p1", idEmpresa, idDomain);
        }

        public string GetApiKeyFromStation(int idStation, int idDomain)
        {
            // The as cast gives null both when no branch matches and when api_key is NULL, because
            // DBNull is not a string.
            return Ejecutar(true, "SELECT api_key FROM sucursal WHERE id_sucursal = @p0 AND id_domain = @p1", idStation, idDomain) as string;
        }

        public decimal ObtenerSaldo(string document, string documentType, int idStation, int idDomain)
        {
            // coalesce turns an empty sum into 0, so the decimal cast never meets a null result.
            // For example, tickets of 10.5 and 4.5 give 15.
            return (decimal)Ejecutar(true, "SELECT coalesce(sum(monto), 0) FROM transaccion WHERE documento = @p0 AND tipo_documento = @p1" +
                " AND id_sucursal = @p2 AND id_domain = @p3", document, documentType, idStation, idDomain);
        }

        public void InsertarTransaccion(AddTransactionRequest request, int idDomain)
        {
            // request.ticket must be set, because its numTicket and amount are read while the
            // argument list is built.
            Ejecutar(false, "INSERT INTO transaccion (id_domain, id_sucursal, documento, tipo_documento, num_ticket, monto)" +
                " VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", idDomain, request.idBranch, request.document, request.typeDocument,
                request.ticket.numTicket, request.ticket.amount);
        }

        public Voucher EstadoCupon(string code, int idDomain, string idEmpresa)
        {
            object estado = Ejecutar(true, "SELECT estado FROM voucher WHERE code = @p0 AND id_domain = @p1 AND id_empresa = @p2",
                code, idDomain, Convert.ToInt32(idEmpresa));
            // A missing voucher makes ExecuteScalar return null, which maps to CodeState -1 and
            // follows the Voucher state convention.
            return new Voucher { Code = code, CodeState = estado == null ? -1 : (int)estado };
        }

        public bool QuemarVoucher(string code, string cnpj, int idEmpresa, int idDomain)
        {
            return CambiarEstadoVoucher(code, idEmpresa, idDomain, 0, 1);
        }

        public bool DesQuemarVoucher(string code, string cnpj, int idEmpresa, int idDomain)
        {
            return CambiarEstadoVoucher(code, idEmpresa, idDomain, 1, 0);
        }

        private bool CambiarEstadoVoucher(string code, int idEmpresa, int idDomain, int estadoActual, int estadoNuevo)
        {
            // The estado = @p4 guard puts the check and the change into one statement. Burning a
            // voucher already at 1 updates no row and returns false, and so does a code that is
            // not in this company and domain.
            return (int)Ejecutar(false, "UPDATE voucher SET estado = @p0 WHERE code = @p1 AND id_empresa = @p2 AND id_domain = @p3 AND estado = @p4",
                estadoNuevo, code, idEmpresa, idDomain, estadoActual) > 0;
        }

        private int Entero(string sql, params object[] parametros)
        {
            // Convert.ToInt32 accepts the long that count(*) returns and maps a null scalar to 0.
            return Convert.ToInt32(Ejecutar(true, sql, parametros));
        }

        private object Ejecutar(bool escalar, string sql, params object[] parametros)
        {
            using (var conexion = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Fidelitas"].ConnectionString))
            using (var comando = new NpgsqlCommand(sql, conexion))
            {
                conexion.Open();
                for (int i = 0; i < parametros.Length; i++)
                    comando.Parameters.AddWithValue("p" + i, parametros[i] ?? DBNull.Value);
                // ExecuteNonQuery's row count comes back boxed, which is why callers cast the
                // result to int.
                return escalar ? comando.ExecuteScalar() : comando.ExecuteNonQuery();
            }
        }
    }
}
