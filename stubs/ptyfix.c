/* Stand-in for a real serial line's modem-control lines, preloaded into Mono (LD_PRELOAD) so that
 * its SerialPort opens the stand-in lights' pseudo-terminals. Mono reads and sets DTR/RTS with
 * ioctl TIOCMGET and TIOCMSET, which a pty refuses with ENOTTY: only there, TIOCMGET answers "no
 * lines set" and TIOCMSET does nothing. Every other call passes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return rc;
}
