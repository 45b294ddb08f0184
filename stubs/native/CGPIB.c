/* Stand-in for CONTEC's GPIB WDM library (CGPIB.DLL): the calls Cgpib.cs passes on for
   GPIB_CONTEC_WDM. The board is the bus master; every device reaches the simulated instrument over
   TCP. Return codes: 0 done, 20994 time-out, other values errors. */
#include <stdio.h>
#include "instrument_link.h"

#define TIMEOUT 20994

static int fds[64];
static short delims[64];
static int timeouts[64];

static const char *terminator(short delim)
{
    return delim == 1 ? "\n" : delim == 2 ? "\r" : delim == 3 ? "\r\n" : "";
}

/* One board: its devices answer only while it is open (between GpibInit and GpibExit). */
static int opened;

int GpibInit(const char *name, short *id) { (void)name; *id = 1; opened = 1; return 0; }
int GpibExit(short id) { (void)id; opened = 0; return 0; }

int GpibGetErrorString(int code, char *text) { sprintf(text, "CGPIB error %d", code); return 0; }

int GpibGetStatus(short id, short select, int *data) { (void)id; (void)select; *data = 0; return 0; }

int GpibSetEquipment(short id, short *eqp, short primary, short secondary, short delim)
{
    short e;
    (void)id; (void)secondary;
    e = (short)(primary + 1);
    if (e <= 0 || e >= 64) return 1;
    if (fds[e] <= 0 && (fds[e] = link_open()) < 0) { fds[e] = 0; return 2; }
    delims[e] = delim;
    timeouts[e] = 1000;
    *eqp = e;
    return 0;
}

int GpibSetDelim(short eqp, short delim, short eoi, short eos) { (void)eoi; (void)eos; delims[eqp] = delim; return 0; }
int GpibSetTimeOut(short eqp, int timeout) { timeouts[eqp] = timeout; return 0; }
int GpibGetTimeOut(short eqp, int *timeout) { *timeout = timeouts[eqp]; return 0; }
int GpibSetEscape(short eqp, short enable, short key, int code) { (void)eqp; (void)enable; (void)key; (void)code; return 0; }

int GpibSendData(short eqp, int *length, const unsigned char *data)
{
    const char *t = terminator(delims[eqp]);
    if (!opened || fds[eqp] <= 0) return 3;
    if (send(fds[eqp], data, *length, 0) != *length) return 3;
    if (*t && send(fds[eqp], t, strlen(t), 0) < 0) return 3;
    return 0;
}

/* Reads up to *length bytes; with a delimiter set, ends at a line feed. */
int GpibRecData(short eqp, int *length, unsigned char *data)
{
    int got = 0, n;
    if (!opened || fds[eqp] <= 0) return 3;
    while (got < *length) {
        n = link_read(fds[eqp], data + got, delims[eqp] ? 1 : *length - got, timeouts[eqp]);
        if (n < 0) return 3;
        if (n == 0) { if (got == 0) return TIMEOUT; break; }
        got += n;
        if (delims[eqp] && data[got - 1] == '\n') break;
    }
    *length = got;
    return 0;
}

int GpibSendDeviceClear(short eqp) { if (fds[eqp] > 0) link_drain(fds[eqp]); return 0; }
int GpibChangeLocal(short eqp) { (void)eqp; return 0; }
