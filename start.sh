#!/usr/bin/env bash
# Builds MiniUEditorControl.dll, lays the example site out in .run/site-PORT (ignored by git)
# and serves it on 127.0.0.1:PORT (default 8080) with fastcgi-mono-server4 behind nginx.
# Usage: ./start.sh [PORT]
set -euo pipefail
cd "$(dirname "$0")"
PORT=${1:-8080}
FCGI=$((PORT + 1000))
ROOT=$(pwd)
SITE=$ROOT/.run/site-$PORT
RUN=$ROOT/.run/nginx-$PORT

# 安装缺少的Debian与npm包
need=()
for p in mono-complete libgdiplus fonts-dejavu-core mono-fastcgi-server4 nginx-light; do
    dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
[ -f node_modules/jquery/dist/jquery.js ] || npm ci --no-audit --no-fund

# 构建并布置站点
dotnet build src/MiniUEditorControl.csproj -c Release -nologo
rm -rf "$SITE" "$RUN"
mkdir -p "$SITE/bin" "$RUN/tmp"
cp -r example/. "$SITE/"
cp -r miniueditor stubs/miniueditor "$SITE/"
cp src/bin/Release/net48/MiniUEditorControl.dll "$SITE/bin/"
cp node_modules/jquery/dist/jquery.js "$SITE/miniueditor/"

cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN/tmp;
    fastcgi_temp_path $RUN/tmp;
    proxy_temp_path $RUN/tmp;
    uwsgi_temp_path $RUN/tmp;
    scgi_temp_path $RUN/tmp;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FCGI;
        }
    }
}
CONF

# 启动站点，退出时停止
trap 'kill $(jobs -p) 2>/dev/null' EXIT
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI &
echo "Serving http://127.0.0.1:$PORT/Default.aspx"
nginx -c "$RUN/nginx.conf"
