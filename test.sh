#!/usr/bin/env bash
# Builds the solution and runs every test. Installs Azurite (npm) and starts it on a free loopback
# port for the Azure storage test, and stops it when the tests end.
set -euo pipefail
cd "$(dirname "$0")"
npm install --no-audit --no-fund --loglevel=error
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
data=$(mktemp -d)
node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort "$port" --location "$data" --silent --skipApiVersionCheck &
azurite=$!
# Azurite can stay up after SIGTERM, holding the output open; its data is thrown away anyway.
trap 'kill -9 $azurite 2>/dev/null || true; rm -rf "$data"' EXIT
for _ in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
# Azurite's well-known development account.
export TRAINING_AZURE_STORAGE="DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:$port/devstoreaccount1;"
dotnet test Training.slnx
