#!/bin/bash
# Installs what is missing, starts MariaDB and the SQL Server stand-in, builds and runs the tests.
set -e
cd "$(dirname "$0")"
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel xvfb xauth mariadb-server gss-ntlmssp
stubs/start-server.sh
export NTLM_USER_FILE=$PWD/stubs/ntlm_users
xvfb-run -a dotnet test SQLSurfer.slnx
