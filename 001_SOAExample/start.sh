#!/usr/bin/env bash
# Builds the application, then starts the geocoder stand-in, fastcgi-mono-server4 and nginx, and
# waits until http://localhost/SOAExample/AddAddressForm.aspx answers; does nothing when it already
# answers. Logs go to /tmp/soaexample-*.log.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
curl -sf -o /dev/null http://localhost/SOAExample/AddAddressForm.aspx && exit 0
dotnet build "$here/SOAExample.csproj"
setsid node "$here/stubs/geocoder/server.js" > /tmp/soaexample-geocoder.log 2>&1 &
setsid fastcgi-mono-server4 /applications=/SOAExample:"$here/src" /socket=tcp:127.0.0.1:9000 > /tmp/soaexample-fastcgi.log 2>&1 &
nginx -c "$here/host/nginx.conf"
for i in $(seq 120); do
	curl -sf -o /dev/null http://localhost/SOAExample/AddAddressForm.aspx && exit 0
	sleep 1
done
echo "the page did not answer; see /tmp/soaexample-*.log" >&2
exit 1
