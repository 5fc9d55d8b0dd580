/* Stand-in for the USB-serial adapter's modem lines (DTR, RTS, CTS...): a preload library for
 * stubs/board.sh. A pseudo-terminal answers the modem-control ioctls with ENOTTY, which makes
 * Mono's SerialPort.Open fail; where the real call fails so, TIOCMGET reads a line with no
 * signals and TIOCMSET, TIOCMBIS and TIOCMBIC succeed. Every other call passes through. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            return 0;
        }
    }
    return result;
}
