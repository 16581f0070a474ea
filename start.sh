#!/usr/bin/env bash
# Builds the site and serves it at http://127.0.0.1:8080/ResultYES.aspx, with MariaDB and the YES Bank stand-in.
# Extra fastcgi applications may be added as ",/path:folder" in PG_EXTRA_APPS.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD; run=/tmp/paymentgateway; mkdir -p $run
dotnet build src/PaymentGateway
service mariadb start
mysql -u root < src/PaymentGateway/schema.sql
fastcgi-mono-server4 /applications=/:$root/src/PaymentGateway,/yesbank:$root/stubs/YesBank${PG_EXTRA_APPS:-} /socket=tcp:127.0.0.1:9000 > $run/fastcgi.log 2>&1 &
echo $! > $run/fastcgi.pid
cat > $run/nginx.conf <<CONF
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $root/src/PaymentGateway;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c $run/nginx.conf
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/Error.aspx && exit 0; sleep 2; done
echo "site did not answer" >&2; exit 1
