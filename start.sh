#!/bin/bash
# Starts the program under Mono, with MariaDB and the SQL Server stand-in behind it.
set -e
cd "$(dirname "$0")"
stubs/start-server.sh
dotnet build src -v q -nologo >/dev/null
export NTLM_USER_FILE=${NTLM_USER_FILE:-$PWD/stubs/ntlm_users}
exec mono src/bin/Debug/net48/SQLSurfer.exe
