#!/usr/bin/env bash
# Starts the Calmelix SOAP service at http://127.0.0.1:8090/Service1.svc with its database and the Galsaza API stand-in.
set -e
cd "$(dirname "$0")"
command -v mono >/dev/null || { apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete; }
service postgresql start
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres'\""
if ! su postgres -c "psql -lqt" | cut -d'|' -f1 | grep -qw fidelitas; then
  su postgres -c "createdb fidelitas"
  su postgres -c "psql -q -d fidelitas" < src/Calmelix-POC_BackEnd/Persistencia/schema.sql
fi
dotnet build examples/SelfHost
python3 stubs/galsaza_api.py 8091 stubs/discounts.json &
mono examples/SelfHost/bin/Debug/net48/SelfHost.exe
