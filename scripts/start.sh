#!/usr/bin/env bash
# Starts PostgreSQL and the SMTP stand-in, then the API on http://localhost:5000.
set -euo pipefail
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
bash "$root/scripts/services.sh"
cd "$root/src" && exec dotnet run --urls "${URLS:-http://localhost:5000}"
