/* Stand-in for the modem lines of a real USB-RS485 adapter.
 * Preload into mono (LD_PRELOAD) so SerialPort can open a pty: the modem-line
 * ioctls (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) succeed where a pty answers ENOTTY.
 * Every other request goes to the real ioctl.
 * Build: gcc -shared -fPIC -o libptyserial.so ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

typedef int (*ioctl_fn)(int, unsigned long, ...);

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl;
    va_list ap;
    void *arg;
    int rc, saved_errno = errno;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");

    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET ||
         request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = saved_errno;
        return 0;
    }
    return rc;
}
