/* Stand-in for ws2_32.dll: WSAGetLastError after a failed connect, from the C library's errno. */
#include <errno.h>
int WSAGetLastError(void)
{
    switch (errno) {
    case ECONNREFUSED: return 10061;
    case ETIMEDOUT: return 10060;
    case EHOSTUNREACH: return 10065;
    default: return 0;
    }
}
