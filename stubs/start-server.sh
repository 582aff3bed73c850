#!/bin/bash
# Starts the stand-ins for a SQL Server: MariaDB, if it isn't running, with the catalog and the sample
# database loaded where they are missing; then the SQL Server stand-in, if nothing listens on its port.
set -e
cd "$(dirname "$0")"
mariadb-admin ping >/dev/null 2>&1 || service mariadb start >/dev/null
for db in master Sample; do
	if ! mariadb -e "USE $db" 2>/dev/null; then
		mariadb -e "CREATE DATABASE $db"
		mariadb $db < catalog.sql
		[ $db = master ] || mariadb $db < sample.sql
	fi
done
port=${SQLSERVER_PORT:-1433}
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
	dotnet build SqlServer -v q -nologo >/dev/null
	NTLM_USER_FILE=$PWD/ntlm_users SQLSERVER_WINDOWS_ACCOUNT="User ID=surfer;Password=Surfer-win1" \
		nohup dotnet SqlServer/bin/Debug/net10.0/SqlServer.dll >/tmp/sqlserver-stand-in.log 2>&1 &
	until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 1; done
fi
