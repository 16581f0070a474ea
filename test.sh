#!/usr/bin/env bash
# Starts the site with ./start.sh and checks each job of ResultYES.aspx over HTTP.
set -uo pipefail
cd "$(dirname "$0")"
run=/tmp/paymentgateway; off=$run/off; url=http://127.0.0.1:8080
rm -rf $off
trap 'kill $(cat $run/fastcgi.pid $run/nginx.pid)' EXIT
PG_EXTRA_APPS=",/off:$off" ./start.sh || exit 1
# The site with dual verification OFF, served at /off
cp -r src/PaymentGateway $off && sed -i 's/"ON"/"OFF"/' $off/Web.config
pass=0; fail=0
check()
{
    local name=$1 want=$2; shift 2
    if curl -s -i -m 60 "$@" | tr -d '\r\n' | grep -qF "$want"; then pass=$((pass + 1)); echo "ok: $name"; else fail=$((fail + 1)); echo "FAILED: $name"; fi
}
check "ON, bank confirms" 'divTransactionStatus">Transaction Successful<br />Transaction Reference No : R1</div>' -d 'flgSuccess=S&fldMerchRefNbr=R1' $url/ResultYES.aspx
check "ON, bank refuses" '>Transaction Verification Failed Transaction Reference No : R2</textarea>' -d 'flgSuccess=F&fldMerchRefNbr=R2' $url/ResultYES.aspx
check "OFF, POST" 'divTransactionStatus">Transaction Failed<br />Transaction Reference No : R3</div>' -d 'flgSuccess=F&fldMerchRefNbr=R3' $url/off/ResultYES.aspx
check "OFF, GET" 'divTransactionStatus">Transaction Successful<br />Transaction Reference No : R4</div>' "$url/off/ResultYES.aspx?flgSuccess=S&fldMerchRefNbr=R4"
# Results that come in together all append to the same log file
codes=$(for i in $(seq 30); do curl -s -o /dev/null -w '%{http_code} ' -m 60 -d "flgSuccess=S&fldMerchRefNbr=C$i" $url/off/ResultYES.aspx & done; wait)
if [ "$(echo $codes | tr ' ' '\n' | sort -u)" = 200 ]; then pass=$((pass + 1)); echo "ok: concurrent results"; else fail=$((fail + 1)); echo "FAILED: concurrent results: $codes"; fi
mysql -u root pg -e "UPDATE banks SET sReconciliationURL = 'http://127.0.0.1:1/'"
check "bank unreachable" 'Location: /Error.aspx' -d 'flgSuccess=S&fldMerchRefNbr=R5' $url/ResultYES.aspx
mysql -u root < src/PaymentGateway/schema.sql
echo "$pass passed, $fail failed"
[ $fail -eq 0 ]
