#!/usr/bin/env bash
# Serves the built demo site at http://127.0.0.1:PORT/ (default 8080): fastcgi-mono-server4 runs
# the web folder as application "/" on a loopback socket, and nginx passes every request to it.
# Stays in the foreground; Ctrl-C or SIGTERM stops both. It does not build: run `dotnet build BackEnd.sln` first.
set -u
port=${1:-8080}
root=$(cd "$(dirname "$0")" && pwd)
web="$root/Prilavik.Bellevue.DemoWeb"
fcgi_port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
tmp=$(mktemp -d)

cat > "$tmp/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $tmp/nginx.pid;
error_log $tmp/error.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $tmp/body;
    fastcgi_temp_path $tmp/fastcgi;
    proxy_temp_path $tmp/proxy;
    uwsgi_temp_path $tmp/uwsgi;
    scgi_temp_path $tmp/scgi;
    server {
        listen 127.0.0.1:$port;
        root $web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:$fcgi_port &
fcgi=$!
nginx -c "$tmp/nginx.conf" &
web_server=$!

stop() {
    kill $web_server $fcgi 2>/dev/null
    wait $web_server $fcgi 2>/dev/null
    rm -rf "$tmp"
    exit 0
}
trap stop INT TERM
echo "Serving http://127.0.0.1:$port/"
wait $web_server $fcgi
