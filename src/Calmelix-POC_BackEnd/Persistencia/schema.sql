CREATE TABLE empresa (id_empresa serial PRIMARY KEY, id_domain int, cnpj bigint);
CREATE TABLE sucursal (id_sucursal serial PRIMARY KEY, id_empresa int, id_domain int, api_key varchar);
CREATE TABLE empleado (id_empleado serial PRIMARY KEY, usuario varchar, api_key varchar, id_domain int, id_sucursal int, token varchar);
CREATE TABLE voucher (code varchar, id_empresa int, id_domain int, estado int);
CREATE TABLE transaccion (id_transaccion serial PRIMARY KEY, id_domain int, id_sucursal int, documento varchar,
                          tipo_documento varchar, num_ticket varchar, monto numeric(12,2));
