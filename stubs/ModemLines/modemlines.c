/*
 * Stand-in for a serial adapter's modem-control lines (DTR, RTS, ...), loaded into the program
 * with LD_PRELOAD. A pseudo-terminal has no such lines, and its ioctl refuses TIOCMGET, TIOCMSET,
 * TIOCMBIS and TIOCMBIC with ENOTTY; where the real ioctl fails so, this one keeps the lines of
 * each file descriptor and reports them as a serial adapter would. Every other call goes to the
 * real ioctl unchanged. Nor does a pseudo-terminal send what is written: a flush of its output
 * throws away what the other end has not read yet, bytes an adapter has sent once drained; so
 * there the output's flush keeps them.
 * Build: gcc -shared -fPIC -o libmodemlines.so modemlines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

#define MAX_FDS 4096

static int lines[MAX_FDS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    if (result == 0 || errno != ENOTTY || fd < 0 || fd >= MAX_FDS)
        return result;

    int *bits = arg;
    switch (request)
    {
    case TIOCMGET: *bits = lines[fd]; return 0;
    case TIOCMSET: lines[fd] = *bits; return 0;
    case TIOCMBIS: lines[fd] |= *bits; return 0;
    case TIOCMBIC: lines[fd] &= ~*bits; return 0;
    }
    return result;
}

int tcflush(int fd, int queue)
{
    static int (*real_tcflush)(int, int);
    int bits;
    if (!real_tcflush)
        real_tcflush = (int (*)(int, int))dlsym(RTLD_NEXT, "tcflush");

    int (*real_ioctl)(int, unsigned long, ...) = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    if (queue != TCIFLUSH && real_ioctl(fd, TIOCMGET, &bits) != 0 && errno == ENOTTY)
        return queue == TCOFLUSH ? 0 : real_tcflush(fd, TCIFLUSH);
    return real_tcflush(fd, queue);
}
