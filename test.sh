#!/bin/bash
# Starts the service with ./start.sh, calls each job with curl and prints "N passed, N failed".
cd "$(dirname "$0")"
IMPORT_ORIGINS=http://127.0.0.1:8081 ./start.sh & service=$!
cd "$(mktemp -d)"
python3 -m http.server 8081 --bind 127.0.0.1 > /dev/null 2>&1 & files=$!
u=http://127.0.0.1:8080/JSXLExport
for i in {1..300}; do curl -sf -o /dev/null -X OPTIONS -H 'Origin: http://page' $u/Import && break; sleep 1; done
M='{"sheets":[{"name":"Sales"},{"name":"Costs"}]}'
D='[[["Item","Qty"],["Pen, \"blue\"",2.5]],[["Rent",500.5]]]'
J="{\"sheetModel\":$M,\"sheetData\":$D}"
pass=0 fail=0
t() { if [ $? = 0 ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi; }
save() { curl -s -o $1 --data-urlencode "sheetModel=$M" --data-urlencode "sheetData=$D" "${@:3}" $u/$2; }
open() { curl -s "$@" $u/Import; }

save t.xlsx ExportToExcel
[ "$(open -F file=@t.xlsx)" = "$J" ]; t "xlsx export imports back"

save p.xlsx ExportToExcel -d password=secret
[ "$(od -An -tx1 -N4 p.xlsx)" = " d0 cf 11 e0" ] && [ "$(open -F file=@p.xlsx -F password=secret)" = "$J" ]; t "password"

save t.csv ExportToCsv
printf 'Item,Qty\r\n"Pen, ""blue""",2.5\r\n' | cmp -s - t.csv &&
[ "$(open -F file=@t.csv)" = '{"sheetModel":{"sheets":[{"name":"Sheet1"}]},"sheetData":[[["Item","Qty"],["Pen, \"blue\"",2.5]]]}' ]; t "csv"

[ "$(open -d url=http://127.0.0.1:8081/t.xlsx)" = "$J" ] &&
[ "$(open -o /dev/null -w '%{http_code}' -d url=http://localhost:8081/t.xlsx)" = 403 ]; t "url"

printf '\x89PNG' > i.png
[ "$(open -F 'file=@i.png;type=image/png')" = '{"image":"data:image/png;base64,iVBORw=="}' ]; t "picture"

[ "$(curl -s -o /dev/null -w '%{http_code} %header{access-control-allow-origin}' -X OPTIONS -H 'Origin: http://page' $u/Import)" = "200 *" ]; t "preflight"

[ "$(open -o /dev/null -w '%{http_code}' -F file=@p.xlsx -F password=wrong)" = 500 ]; t "wrong password"

kill $service $files
wait
echo "$pass passed, $fail failed"
[ $fail = 0 ]
