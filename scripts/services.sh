#!/usr/bin/env bash
# Starts what the API needs on this machine: PostgreSQL 15 where it is not running yet (user
# postgres, password postgres), and the SMTP stand-in on localhost:2525,
# which writes every mail it receives into stubs/mail/ as an .eml file.
set -euo pipefail
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)

if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -yq postgresql
fi
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
su postgres -c "psql -qc \"ALTER USER postgres PASSWORD 'postgres';\""

# (re)started from this checkout, so that its mail lands in this checkout's stubs/mail/
pkill -f "SmtpStandIn.dll 2525" && sleep 1 || true
dotnet build "$root/stubs/SmtpStandIn" -c Release -o "$root/stubs/SmtpStandIn/bin/out" -nologo -v q
nohup dotnet "$root/stubs/SmtpStandIn/bin/out/SmtpStandIn.dll" 2525 clinic@localhost smtp-password "$root/stubs/mail" \
  > "$root/stubs/SmtpStandIn/bin/smtp.log" 2>&1 &
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null && break; sleep 0.2; done
