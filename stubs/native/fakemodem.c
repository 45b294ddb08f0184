/* Stand-in for the modem lines of a serial port: Mono's SerialPort sets DTR and RTS, which a pty
   does not have. Loaded with LD_PRELOAD; answers the modem-line ioctls a pty refuses. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <errno.h>
#include <sys/ioctl.h>
#include <termios.h>
/* Test-only shim: pretend a pty has modem-control lines, so Mono's SerialPort.Open succeeds. */
static int fake_bits = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
int ioctl(int fd, unsigned long req, ...) {
    static int (*real)(int, unsigned long, ...) = 0;
    va_list ap; va_start(ap, req); void *arg = va_arg(ap, void *); va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY) {
        switch (req) {
        case TIOCMGET: *(int *)arg = fake_bits; return 0;
        case TIOCMSET: fake_bits = *(int *)arg; return 0;
        case TIOCMBIS: fake_bits |= *(int *)arg; return 0;
        case TIOCMBIC: fake_bits &= ~*(int *)arg; return 0;
        }
    }
    return r;
}
