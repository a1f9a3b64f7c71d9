#!/usr/bin/env bash
# Stand-in for the receipt printer (a device): a CUPS queue whose device is a socket on
# 127.0.0.1, and a listener there that keeps the bytes of each job in its own file.
# Usage: stubs/receipt-printer.sh   (queue TICKET, the default printer; jobs in $PRINTER_JOBS)
set -e
QUEUE=${PRINTER_QUEUE:-TICKET}
PORT=${PRINTER_PORT:-9100}
JOBS=${PRINTER_JOBS:-/tmp/gardanex-printer}
mkdir -p "$JOBS"

for i in $(seq 50); do
  lpstat -r 2>/dev/null | grep -q "is running" && break
  pgrep -x cupsd >/dev/null || cupsd
  sleep 0.2
done

if ! (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
  nohup python3 - "$PORT" "$JOBS" >/dev/null 2>&1 <<'PY' &
import os, socket, sys, time
port, folder = int(sys.argv[1]), sys.argv[2]
server = socket.socket()
server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
server.bind(("127.0.0.1", port))
server.listen(5)
count = 0
while True:
    conn, _ = server.accept()
    data = b""
    while chunk := conn.recv(65536):
        data += chunk
    conn.close()
    if not data:
        continue
    count += 1
    name = os.path.join(folder, "job-%d-%04d" % (time.time_ns(), count))
    with open(name + ".tmp", "wb") as f:
        f.write(data)
    os.rename(name + ".tmp", name + ".bin")
PY
  for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break; sleep 0.1; done
fi

lpadmin -p "$QUEUE" -E -v "socket://127.0.0.1:$PORT"
lpadmin -d "$QUEUE"
echo "printer $QUEUE on socket://127.0.0.1:$PORT, jobs in $JOBS"
