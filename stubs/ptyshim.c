/*
 * ptyshim.c - LD_PRELOAD shim so Mono's System.IO.Ports.SerialPort can open a pty.
 *
 * Used with the G1 pager stand-in (stubs/PagerStub, stubs/pager.sh) to run and test
 * the service pack without hardware. Mono 6.8's SerialPort.Open asks for the modem
 * lines (ioctl TIOCMGET, later TIOCMSET/TIOCMBIS/TIOCMBIC for DTR/RTS); a pty has
 * none and the ioctl fails with ENOTTY/EINVAL, so Open throws. This shim passes every
 * ioctl through and, only when one of those four fails on a terminal (a pty),
 * reports success with "no modem lines" (TIOCMGET returns 0 bits).
 * A real serial port never needs it.
 *
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/to/ptyshim.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

typedef int (*ioctl_fn)(int, unsigned long, ...);

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl;
    va_list ap;
    void *arg;
    int rc, saved;
    struct termios t;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");

    rc = real_ioctl(fd, request, arg);
    if (rc != -1)
        return rc;

    saved = errno;
    if ((saved == ENOTTY || saved == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET ||
         request == TIOCMBIS || request == TIOCMBIC) &&
        tcgetattr(fd, &t) == 0) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    errno = saved;
    return -1;
}
