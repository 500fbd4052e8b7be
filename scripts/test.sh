#!/usr/bin/env bash
# Starts PostgreSQL and the SMTP stand-in, builds, and runs the tests against a fresh test database.
set -euo pipefail
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
bash "$root/scripts/services.sh"
su postgres -c "dropdb --if-exists onlineclinic_test"
dotnet test "$root/tests/OnlineClinic.Tests.csproj"
