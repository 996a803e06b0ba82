# Run settings for the game against the stand-in game servers (stubs/Server). Source it: `. stubs/env.sh`.
# It maps lobby01.example to 127.0.0.1, makes the stand-in's certificate authority once, trusts it for this shell
# (SSL_CERT_FILE = system authorities + ours) and sends all HTTP(S) through the stand-in (http_proxy/https_proxy).
# Restore/build that needs the package registry before sourcing, or run it as `standin_direct dotnet restore ...`.
_standin_root="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
export STANDIN_HTTP_PORT="${STANDIN_HTTP_PORT:-8888}"
export STANDIN_CERT_DIR="${STANDIN_CERT_DIR:-$HOME/.local/share/standin-server}"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

standin_direct() { env -u http_proxy -u https_proxy -u HTTP_PROXY -u HTTPS_PROXY -u all_proxy -u ALL_PROXY "$@"; }

standin_build() {
  (cd "$_standin_root" && standin_direct flock /tmp/build.lock dotnet build -nologo -v q stubs/Server/Server.csproj >/tmp/standin-build.log 2>&1) \
    || { cat /tmp/standin-build.log; return 1; }
}

if ! grep -qE '^[^#]*[[:space:]]lobby01\.example([[:space:]]|$)' /etc/hosts; then
  echo '127.0.0.1 lobby01.example' >> /etc/hosts || echo "env.sh: cannot add lobby01.example to /etc/hosts" >&2
fi

if [ ! -s "$STANDIN_CERT_DIR/ca.pem" ] || [ ! -s "$STANDIN_CERT_DIR/server.pfx" ]; then
  standin_build && dotnet "$_standin_root/stubs/Server/bin/Debug/net10.0/Server.dll" --make-cert "$STANDIN_CERT_DIR" >/dev/null
fi
if [ -s "$STANDIN_CERT_DIR/ca.pem" ]; then
  cat $( [ -f /etc/ssl/certs/ca-certificates.crt ] && echo /etc/ssl/certs/ca-certificates.crt ) "$STANDIN_CERT_DIR/ca.pem" > "$STANDIN_CERT_DIR/bundle.pem"
  export SSL_CERT_FILE="$STANDIN_CERT_DIR/bundle.pem"
fi

export http_proxy="http://127.0.0.1:$STANDIN_HTTP_PORT" https_proxy="http://127.0.0.1:$STANDIN_HTTP_PORT"
export HTTP_PROXY="$http_proxy" HTTPS_PROXY="$https_proxy"
export no_proxy="localhost,127.0.0.1" NO_PROXY="localhost,127.0.0.1"
