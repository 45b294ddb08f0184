/* Part of the GPIB stand-ins: the TCP link to the simulated instrument (stubs/Instrument) on
   127.0.0.1, port INSTRUMENT_PORT (default 5025). */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <poll.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

static int link_open(void)
{
    const char *port = getenv("INSTRUMENT_PORT");
    struct sockaddr_in addr;
    int one = 1;
    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0) return -1;
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons(port ? atoi(port) : 5025);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (connect(fd, (struct sockaddr *)&addr, sizeof addr) != 0) { close(fd); return -1; }
    setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    return fd;
}

/* Waits up to timeout_ms for data; returns the bytes read (at most count), 0 on timeout, -1 on error. */
static int link_read(int fd, unsigned char *buf, int count, int timeout_ms)
{
    struct pollfd p = { fd, POLLIN, 0 };
    int r = poll(&p, 1, timeout_ms);
    if (r <= 0) return r;
    r = (int)recv(fd, buf, count, 0);
    return r > 0 ? r : -1;
}

static void link_drain(int fd)
{
    unsigned char buf[4096];
    while (recv(fd, buf, sizeof buf, MSG_DONTWAIT) > 0) { }
}
