/* Stand-in for NI-488.2 (ni4882.dll): the calls GPIB_NI makes, for devices that all reach the
   simulated instrument over TCP. Status bits: ERR 0x8000, TIMO 0x4000, END 0x2000, CMPL 0x0100. */
#include "instrument_link.h"

#define ERR 0x8000
#define TIMO 0x4000
#define END 0x2000
#define CMPL 0x0100

static int fds[32];
static int tmo_code[32];
static __thread int sta, cnt;

/* Timeout codes T10us (1) .. T1000s (17) in milliseconds; 0 is none. */
static int tmo_ms(int code)
{
    static const int fixed[] = { -1, 1, 1, 1, 1, 1, 3, 10, 30, 100, 300, 1000, 3000, 10000, 30000, 100000, 300000, 1000000 };
    return code >= 0 && code <= 17 ? fixed[code] : 1000;
}

static int bad(int ud) { return ud <= 0 || ud >= 32 || fds[ud] <= 0; }

int ibdev(int board, unsigned char pad, int sad, int tmo, int eot, int eos)
{
    int ud;
    (void)board; (void)pad; (void)sad; (void)eot; (void)eos;
    for (ud = 1; ud < 32 && fds[ud] > 0; ud++) { }
    if (ud == 32 || (fds[ud] = link_open()) < 0) { fds[ud < 32 ? ud : 0] = 0; sta = ERR; return -1; }
    tmo_code[ud] = tmo;
    sta = CMPL;
    return ud;
}

int ibonl(int ud, int v)
{
    if (bad(ud)) { sta = ERR; return sta; }
    if (v == 0) { close(fds[ud]); fds[ud] = 0; }
    sta = CMPL;
    return sta;
}

int ibwrt(int ud, const unsigned char *buf, int count)
{
    if (bad(ud) || send(fds[ud], buf, count, 0) != count) { sta = ERR; cnt = 0; return sta; }
    cnt = count;
    sta = CMPL;
    return sta;
}

int ibrd(int ud, unsigned char *buf, int count)
{
    int n;
    if (bad(ud)) { sta = ERR; cnt = 0; return sta; }
    n = link_read(fds[ud], buf, count, tmo_ms(tmo_code[ud]));
    /* A read that times out completes with ERR, TIMO and CMPL, as the driver reports it. */
    if (n <= 0) { cnt = 0; sta = ERR | (n == 0 ? TIMO | CMPL : 0); return sta; }
    cnt = n;
    sta = CMPL | (buf[n - 1] == '\n' ? END : 0);
    return sta;
}

int ibclr(int ud)
{
    if (bad(ud)) { sta = ERR; return sta; }
    link_drain(fds[ud]);
    sta = CMPL;
    return sta;
}

int ibask(int ud, int option, int *value)
{
    if (bad(ud)) { sta = ERR; return sta; }
    if (option == 3) *value = tmo_code[ud];
    sta = CMPL;
    return sta;
}

int ibconfig(int ud, int option, int value)
{
    if (bad(ud)) { sta = ERR; return sta; }
    if (option == 3) tmo_code[ud] = value;
    sta = CMPL;
    return sta;
}

int ThreadIbsta(void) { return sta; }
int ThreadIbcnt(void) { return cnt; }

void EnableLocal(int board, const short *addresses) { (void)board; (void)addresses; sta = CMPL; }
