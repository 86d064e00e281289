#!/usr/bin/env bash
# Builds GestGare Cruscotto and runs it here with the stand-ins of stubs/ (see README.md).
#   bash run.sh start   lays out work/start (C: drive, FTP folder) on first use and starts the program
#   bash run.sh test    lays out work/test anew and runs the tests
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-complete xvfb xauth mariadb-server python3-pyftpdlib sqlite3"
dpkg -s $packages >/dev/null 2>&1 || { apt-get update; DEBIAN_FRONTEND=noninteractive apt-get install -y $packages; }

# MySQL stand-in: MariaDB with the schema of src/, root logs in over TCP with the password of the connection string
mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql < src/schema.sql
mysql -e "ALTER USER root@localhost IDENTIFIED VIA mysql_native_password USING PASSWORD('<db-password>') OR unix_socket"

dotnet build src -c Release -nologo -v q
mkdir -p work
mcs -out:work/GestGareMain.exe stubs/GestGareMain.cs

# $1: C: drive with this build, GestGare.mdb and older GestGare and Live; FTP folder with newer ones, $2 as the Cruscotto
lay_out() {
	rm -rf "$1"
	mkdir -p "$1/C:/GestGare" "$1/ftp/Cruscotto" "$1/ftp/GestGare"
	cp src/bin/Release/net48/* "$1/C:/GestGare/"
	cp work/GestGareMain.exe "$1/C:/GestGare/GestGareMain.exe"
	cp work/GestGareMain.exe "$1/C:/GestGare/LiveGestGare2.exe"
	sqlite3 "$1/C:/GestGare/GestGare.mdb" "create table Impostazioni (Codice_Societa text); insert into Impostazioni values ('  SOC001  ')"
	touch -d 2020-01-01 "$1/C:/GestGare/"*
	ln -s C: "$1/c:"
	ln -s GestGare "$1/C:/Gestgare" # Windows paths ignore case, Mono's don't: Form1 deletes c:/Gestgare/tempdwn/GestGareTemp.exe
	cp "$2" "$1/ftp/Cruscotto/GestGare.exe"
	cp work/GestGareMain.exe "$1/ftp/GestGare/GestGare.exe"
	cp work/GestGareMain.exe "$1/ftp/GestGare/LiveGestGare2.exe"
	echo '%PDF-1.4' > "$1/ftp/GestGare/GestGare-Manuale.pdf"
}
case "${1:-}" in
	start) [ -d work/start ] || lay_out work/start src/bin/Release/net48/GestGare.exe ;;
	test)
		lay_out work/test work/GestGareMain.exe # the started copy of the Cruscotto is the stand-in
		dotnet build tests -c Release -nologo -v q -o work/test
		# xunit's console runner, in the test folder, with the local settings as its own config
		cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* work/test/
		cp stubs/App.config work/test/xunit.console.exe.config ;;
	*) echo "usage: bash run.sh start|test"; exit 2 ;;
esac
cd "work/$1"
ln -sfn "$PWD/C:/GestGare" /GestGare
# FTP stand-in: Debian's pyftpdlib on the port of stubs/App.config, with the user and password of Form1.cs
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -d ftp -u '<ftp-user>' -P '<ftp-password>' >ftp.log 2>&1 &
trap "kill $!" EXIT
sleep 1
export MONO_IOMAP=all MONO_PATH=/GestGare
gui() { if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a "$@"; fi; }
if [ "$1" = start ]; then
	# after a self-update the copy and then the replaced program go on (README.md): the display stays until they end,
	# 60 s at most, for a message box that nobody closes
	gui timeout 60 sh -c 'mono C:/GestGare/GestGare.exe; while pgrep -f "GestGare(Temp)?\.exe$" >/dev/null; do sleep 1; done' || true
else
	gui mono xunit.console.exe GestGare_Cruscotto.Tests.dll -appdomains denied
fi
