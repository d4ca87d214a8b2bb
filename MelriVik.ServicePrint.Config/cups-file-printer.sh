#!/bin/sh
# Sets up, idempotently, the printer that the configurator uses here: a CUPS queue "TicketArchivo"
# (Debian's cups, cups-client, cups-bsd) that writes each job to /tmp/TicketArchivo.prn. It allows
# file: devices, starts cupsd when it is not running and (re)defines the queue. Run as root.
# A raw queue writes nothing to a file: device, so the queue uses CUPS's generic PostScript model.
set -eu
cola=TicketArchivo
conf=/etc/cups/cups-files.conf

if ! grep -q '^FileDevice Yes' "$conf"; then
    echo 'FileDevice Yes' >> "$conf"
    # A running scheduler reads the setting again on SIGHUP.
    [ ! -s /run/cups/cupsd.pid ] || { kill -HUP "$(cat /run/cups/cupsd.pid)" 2>/dev/null && sleep 1; } || true
fi

if ! lpstat -r 2>/dev/null | grep -q 'is running'; then
    cupsd
fi
i=0
until lpstat -r 2>/dev/null | grep -q 'is running'; do
    i=$((i + 1))
    [ "$i" -le 100 ] || { echo "cupsd did not start" >&2; exit 1; }
    sleep 0.1
done

lpadmin -p "$cola" -E -v "file:/tmp/$cola.prn" -m drv:///sample.drv/generic.ppd
lpstat -p "$cola"
