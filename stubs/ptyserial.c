/* Stand-in helper for the KEEProg stand-in programmer: lets Mono's SerialPort open a
 * pseudo-terminal. Mono 6.8's SerialPort.Open sets DTR and RTS with the TIOCMGET and TIOCMSET
 * ioctls; on a pseudo-terminal, Linux 5.13 and later answers ENOTTY and Open throws
 * "Inappropriate ioctl for device". Loaded with LD_PRELOAD, this library makes the modem-line
 * ioctls succeed on a terminal that has no modem lines (there TIOCMGET reads 0) and hands
 * every other call on unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <sys/ioctl.h>
#include <stdarg.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...) {
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, arg);
    if (result == -1 && errno == ENOTTY && isatty(fd) && (request == TIOCMGET || request == TIOCMSET
            || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
