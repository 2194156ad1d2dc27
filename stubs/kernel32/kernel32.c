/*
 * Stand-in for the Windows kernel32 serial API that Privavio.ComPort calls (mapped to this
 * libkernel32.so by Privavio.ComPort.dll.config). It is no driver: it stands in for pairs of
 * ports joined by a null-modem cable inside this process. The ports present are the entries
 * named COMn in the folder that PRIVAVIO_PORTS names; COM1 is joined to COM2, COM3 to COM4, ...
 * Handles are 32-bit, errors are reported through errno, as Mono reads them for SetLastError.
 * Privavio.PDFium maps its kernel32 calls here too: RtlMoveMemory and the library loader.
 * No driver dialog exists here: CommConfigDialog answers as if OK were pressed with nothing
 * changed. Default configurations set with SetDefaultCommConfig are kept for the process.
 * It also stands in for user32's device notification: a registered window is posted
 * WM_DEVICECHANGE, as an X ClientMessage that Mono's X11 driver turns into a window message,
 * when a COMn entry appears in the ports folder or goes away.
 */
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>
#include <X11/Xlib.h>

typedef uint32_t DWORD;
typedef int BOOL;

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_OPERATION_ABORTED 995
#define ERROR_IO_INCOMPLETE 996
#define ERROR_IO_PENDING 997
#define ERROR_MR_MID_NOT_FOUND 317
#define ERROR_INSUFFICIENT_BUFFER 122

#define EV_RXCHAR 0x0001
#define EV_RXFLAG 0x0002
#define EV_TXEMPTY 0x0004
#define EV_CTS 0x0008
#define EV_DSR 0x0010
#define EV_RLSD 0x0020
#define EV_BREAK 0x0040
#define EV_ERR 0x0080
#define EV_RX80FULL 0x0400

#define CE_RXOVER 0x0001
#define CE_FRAME 0x0008
#define CE_BREAK 0x0010

#define MS_CTS_ON 0x10
#define MS_DSR_ON 0x20
#define MS_RLSD_ON 0x80

#define PURGE_TXABORT 1
#define PURGE_RXABORT 2
#define PURGE_RXCLEAR 8

#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define INFINITE 0xFFFFFFFF
#define MAXDWORD 0xFFFFFFFF

#define DTR_FIELD 0x30
#define DTR_DISABLE 0x00
#define RTS_FIELD 0x3000
#define RTS_DISABLE 0x0000

typedef struct {
    DWORD DCBlength, BaudRate, Flags;
    uint16_t wReserved, XonLim, XoffLim;
    uint8_t ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    uint16_t wReserved1;
} DCB;

typedef struct {
    DWORD ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant;
    DWORD WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant;
} COMMTIMEOUTS;

typedef struct {
    DWORD Flags, cbInQue, cbOutQue;
} COMSTAT;

typedef struct {
    DWORD dwSize;
    uint16_t wVersion, wReserved;
    DCB dcb;
    DWORD dwProviderSubType, dwProviderOffset, dwProviderSize;
    uint16_t wcProviderData[1];
} COMMCONFIG;

typedef struct {
    uintptr_t Internal, InternalHigh;
    DWORD Offset, OffsetHigh;
    DWORD hEvent;
} OVERLAPPED;

/* A pending overlapped read, completed by its own thread. */
typedef struct {
    uint8_t *buffer;
    DWORD count, done;
    OVERLAPPED *overlapped;
    int abort;
} Read;

typedef struct {
    int open;
    DCB dcb;
    COMMTIMEOUTS timeouts;
    DWORD mask, events, errors, mask_changes, openings;
    int dtr, rts, brk;
    uint8_t *queue;
    DWORD queue_size, queue_len;
    Read *read;
} Port;

typedef struct {
    int used, manual, signaled;
} Event;

#define MAX_PORTS 64
#define MAX_EVENTS 1024
#define PORT_BASE 0x1000
#define EVENT_BASE 0x2000

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static Port ports[MAX_PORTS + 1];
static DCB defaults[MAX_PORTS + 1];
static int has_default[MAX_PORTS + 1];
static Event events[MAX_EVENTS];

static BOOL fail(int code)
{
    errno = code;
    return 0;
}

static Port *port_of(DWORD handle)
{
    if (handle <= PORT_BASE || handle > PORT_BASE + MAX_PORTS || !ports[handle - PORT_BASE].open)
        return NULL;
    return &ports[handle - PORT_BASE];
}

static Event *event_of(DWORD handle)
{
    if (handle < EVENT_BASE || handle >= EVENT_BASE + MAX_EVENTS || !events[handle - EVENT_BASE].used)
        return NULL;
    return &events[handle - EVENT_BASE];
}

/* The other end of the cable: COM1 with COM2, COM3 with COM4, ... */
static Port *peer_of(Port *port)
{
    int n = port - ports;
    Port *peer = &ports[n % 2 ? n + 1 : n - 1];
    return peer->open ? peer : NULL;
}

static void raise_events(Port *port, DWORD ev)
{
    port->events |= ev & port->mask;
}

static void signal_event(DWORD handle)
{
    Event *e = event_of(handle);
    if (e)
        e->signaled = 1;
}

static void deadline_after(struct timespec *t, DWORD ms)
{
    clock_gettime(CLOCK_REALTIME, t);
    t->tv_sec += ms / 1000;
    t->tv_nsec += (long)(ms % 1000) * 1000000;
    if (t->tv_nsec >= 1000000000) {
        t->tv_sec++;
        t->tv_nsec -= 1000000000;
    }
}

/* The lines this port's partner drives: its DTR is our DSR and RLSD, its RTS our CTS. */
static void set_lines(Port *port, int dtr, int rts)
{
    Port *peer = peer_of(port);
    if (peer && dtr != port->dtr)
        raise_events(peer, EV_DSR | EV_RLSD);
    if (peer && rts != port->rts)
        raise_events(peer, EV_CTS);
    port->dtr = dtr;
    port->rts = rts;
    pthread_cond_broadcast(&changed);
}

static void apply_dcb_lines(Port *port)
{
    set_lines(port, (port->dcb.Flags & DTR_FIELD) != DTR_DISABLE, (port->dcb.Flags & RTS_FIELD) != RTS_DISABLE);
}

/* Puts bytes on the wire towards the partner, as its receiver sees them. */
static void transmit(Port *port, const uint8_t *data, DWORD count)
{
    Port *peer = peer_of(port);
    if (peer && count) {
        DCB *a = &port->dcb, *b = &peer->dcb;
        if (a->BaudRate != b->BaudRate || a->ByteSize != b->ByteSize || a->Parity != b->Parity ||
            a->StopBits != b->StopBits) {
            peer->errors |= CE_FRAME;
            raise_events(peer, EV_ERR);
        } else {
            for (DWORD i = 0; i < count; i++) {
                if (peer->queue_len >= peer->queue_size) {
                    peer->errors |= CE_RXOVER;
                    raise_events(peer, EV_ERR);
                    break;
                }
                peer->queue[peer->queue_len++] = data[i];
                if (data[i] == b->EvtChar)
                    raise_events(peer, EV_RXFLAG);
            }
            raise_events(peer, EV_RXCHAR);
            if (peer->queue_len * 5 >= peer->queue_size * 4)
                raise_events(peer, EV_RX80FULL);
        }
    }
    raise_events(port, EV_TXEMPTY);
    pthread_cond_broadcast(&changed);
}

static DWORD take(Port *port, uint8_t *buffer, DWORD count)
{
    DWORD n = count < port->queue_len ? count : port->queue_len;
    memcpy(buffer, port->queue, n);
    memmove(port->queue, port->queue + n, port->queue_len - n);
    port->queue_len -= n;
    return n;
}

static void complete(Read *r, DWORD status)
{
    r->overlapped->Internal = status;
    r->overlapped->InternalHigh = r->done;
    signal_event(r->overlapped->hEvent);
    pthread_cond_broadcast(&changed);
}

/* Waits for the bytes of a read as the port's read timeouts say, then completes it. */
static void *read_thread(void *arg)
{
    Port *port = arg;
    pthread_mutex_lock(&lock);
    Read *r = port->read;
    COMMTIMEOUTS t = port->timeouts;
    DWORD total = t.ReadTotalTimeoutMultiplier * r->count + t.ReadTotalTimeoutConstant;
    int has_total = t.ReadTotalTimeoutMultiplier || t.ReadTotalTimeoutConstant;
    int has_interval = t.ReadIntervalTimeout && t.ReadIntervalTimeout != MAXDWORD;
    struct timespec end, gap;
    deadline_after(&end, total);
    while (!r->abort && port->open) {
        r->done += take(port, r->buffer + r->done, r->count - r->done);
        if (r->done == r->count)
            break;
        if (t.ReadIntervalTimeout == MAXDWORD && r->done)
            break;
        int timed_out = 0;
        if (has_interval && r->done) {
            deadline_after(&gap, t.ReadIntervalTimeout);
            struct timespec *first = has_total && (end.tv_sec < gap.tv_sec ||
                (end.tv_sec == gap.tv_sec && end.tv_nsec < gap.tv_nsec)) ? &end : &gap;
            timed_out = pthread_cond_timedwait(&changed, &lock, first) == ETIMEDOUT;
        } else if (has_total)
            timed_out = pthread_cond_timedwait(&changed, &lock, &end) == ETIMEDOUT;
        else
            pthread_cond_wait(&changed, &lock);
        if (timed_out) {
            r->done += take(port, r->buffer + r->done, r->count - r->done);
            break;
        }
    }
    complete(r, r->abort || !port->open ? ERROR_OPERATION_ABORTED : 0);
    port->read = NULL;
    pthread_mutex_unlock(&lock);
    free(r);
    return NULL;
}

static const char *ports_folder(void)
{
    return getenv("PRIVAVIO_PORTS");
}

static int port_number(const char *name)
{
    if (strncmp(name, "\\\\.\\", 4) == 0)
        name += 4;
    if (strncmp(name, "COM", 3) != 0)
        return 0;
    char *end;
    long n = strtol(name + 3, &end, 10);
    return *end || n < 1 || n > MAX_PORTS ? 0 : (int)n;
}

static int port_present(int n)
{
    char path[4096];
    struct stat st;
    if (!ports_folder())
        return 0;
    snprintf(path, sizeof path, "%s/COM%d", ports_folder(), n);
    return stat(path, &st) == 0;
}

/* The driver's defaults for a port that has not been configured. */
static DCB default_dcb(void)
{
    DCB dcb = { sizeof(DCB), 9600, 0x1 | 0x10 | 0x1000 };
    dcb.XonLim = 2048;
    dcb.XoffLim = 512;
    dcb.ByteSize = 8;
    dcb.XonChar = 0x11;
    dcb.XoffChar = 0x13;
    return dcb;
}

DWORD CreateFile(const char *name, DWORD access, DWORD share, void *security, DWORD creation,
                 DWORD flags, DWORD template_file)
{
    int n = port_number(name);
    if (!n || !port_present(n)) {
        errno = ERROR_FILE_NOT_FOUND;
        return 0xFFFFFFFF;
    }
    pthread_mutex_lock(&lock);
    Port *port = &ports[n];
    if (port->open) {
        pthread_mutex_unlock(&lock);
        errno = ERROR_ACCESS_DENIED;
        return 0xFFFFFFFF;
    }
    DWORD openings = port->openings;
    memset(port, 0, sizeof *port);
    port->openings = openings + 1;
    port->open = 1;
    port->dcb = has_default[n] ? defaults[n] : default_dcb();
    port->queue_size = 4096;
    port->queue = malloc(port->queue_size);
    apply_dcb_lines(port);
    pthread_mutex_unlock(&lock);
    return PORT_BASE + n;
}

DWORD CreateEvent(void *attributes, BOOL manual, BOOL initial, const char *name)
{
    pthread_mutex_lock(&lock);
    for (int i = 1; i < MAX_EVENTS; i++)
        if (!events[i].used) {
            events[i] = (Event){ 1, manual, initial };
            pthread_mutex_unlock(&lock);
            return EVENT_BASE + i;
        }
    pthread_mutex_unlock(&lock);
    errno = ERROR_INVALID_PARAMETER;
    return 0;
}

BOOL CloseHandle(DWORD handle)
{
    pthread_mutex_lock(&lock);
    Event *e = event_of(handle);
    Port *port = port_of(handle);
    if (e)
        e->used = 0;
    if (port) {
        set_lines(port, 0, 0);
        port->open = 0;
        port->mask_changes++;
        pthread_cond_broadcast(&changed);
        while (port->read)
            pthread_cond_wait(&changed, &lock);
        free(port->queue);
        port->queue = NULL;
        pthread_cond_broadcast(&changed);
    }
    pthread_mutex_unlock(&lock);
    return e || port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL ResetEvent(DWORD handle)
{
    pthread_mutex_lock(&lock);
    Event *e = event_of(handle);
    if (e)
        e->signaled = 0;
    pthread_mutex_unlock(&lock);
    return e ? 1 : fail(ERROR_INVALID_HANDLE);
}

DWORD WaitForSingleObject(DWORD handle, DWORD ms)
{
    struct timespec end;
    DWORD result = WAIT_OBJECT_0;
    deadline_after(&end, ms == INFINITE ? 0 : ms);
    pthread_mutex_lock(&lock);
    Event *e = event_of(handle);
    while (e && e->used && !e->signaled) {
        if (ms == INFINITE)
            pthread_cond_wait(&changed, &lock);
        else if (ms == 0 || pthread_cond_timedwait(&changed, &lock, &end) == ETIMEDOUT) {
            result = e->signaled ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
            break;
        }
    }
    if (e && e->signaled && !e->manual)
        e->signaled = 0;
    pthread_mutex_unlock(&lock);
    if (!e) {
        errno = ERROR_INVALID_HANDLE;
        return 0xFFFFFFFF;
    }
    return result;
}

BOOL GetOverlappedResult(DWORD handle, OVERLAPPED *overlapped, DWORD *transferred, BOOL wait)
{
    if (wait && WaitForSingleObject(overlapped->hEvent, INFINITE) != WAIT_OBJECT_0)
        return 0;
    pthread_mutex_lock(&lock);
    Event *e = event_of(overlapped->hEvent);
    int pending = !wait && e && !e->signaled;
    *transferred = overlapped->InternalHigh;
    DWORD status = overlapped->Internal;
    pthread_mutex_unlock(&lock);
    if (pending)
        return fail(ERROR_IO_INCOMPLETE);
    return status ? fail(status) : 1;
}

BOOL ReadFile(DWORD handle, void *buffer, DWORD count, DWORD *read, OVERLAPPED *overlapped)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (!port || port->read) {
        pthread_mutex_unlock(&lock);
        return fail(port ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE);
    }
    Read *r = calloc(1, sizeof *r);
    r->buffer = buffer;
    r->count = count;
    r->overlapped = overlapped;
    r->done = take(port, buffer, count);
    if (r->done == count || (port->timeouts.ReadIntervalTimeout == MAXDWORD &&
        !port->timeouts.ReadTotalTimeoutMultiplier && !port->timeouts.ReadTotalTimeoutConstant)) {
        complete(r, 0);
        *read = r->done;
        pthread_mutex_unlock(&lock);
        free(r);
        return 1;
    }
    port->read = r;
    pthread_t thread;
    pthread_create(&thread, NULL, read_thread, port);
    pthread_detach(thread);
    pthread_mutex_unlock(&lock);
    *read = 0;
    return fail(ERROR_IO_PENDING);
}

BOOL WriteFile(DWORD handle, const void *buffer, DWORD count, DWORD *written, OVERLAPPED *overlapped)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port) {
        transmit(port, buffer, count);
        *written = count;
        if (overlapped) {
            overlapped->Internal = 0;
            overlapped->InternalHigh = count;
            signal_event(overlapped->hEvent);
        }
    }
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL TransmitCommChar(DWORD handle, uint8_t c)
{
    DWORD written;
    return WriteFile(handle, &c, 1, &written, NULL);
}

BOOL FlushFileBuffers(DWORD handle)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL SetCommMask(DWORD handle, DWORD mask)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port) {
        port->mask = mask;
        port->events = 0;
        port->mask_changes++;
        pthread_cond_broadcast(&changed);
    }
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

/* Completes at once when the port's events are there; otherwise waits for them, or for a new mask,
 * which ends the wait with no events. A wait whose opening is closed ends with an error and takes
 * no events, even when the port has been opened again. */
BOOL WaitCommEvent(DWORD handle, DWORD *mask, OVERLAPPED *overlapped)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (!port || !port->mask) {
        pthread_mutex_unlock(&lock);
        return fail(port ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE);
    }
    DWORD changes = port->mask_changes, opening = port->openings;
    while (port->open && port->openings == opening && !port->events && port->mask_changes == changes)
        pthread_cond_wait(&changed, &lock);
    if (!port->open || port->openings != opening) {
        pthread_mutex_unlock(&lock);
        return fail(ERROR_OPERATION_ABORTED);
    }
    *mask = port->events;
    port->events = 0;
    if (overlapped) {
        overlapped->Internal = 0;
        signal_event(overlapped->hEvent);
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL ClearCommError(DWORD handle, DWORD *errors, COMSTAT *stat)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port) {
        *errors = port->errors;
        port->errors = 0;
        if (stat)
            *stat = (COMSTAT){ 0, port->queue_len, 0 };
    }
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL PurgeComm(DWORD handle, DWORD flags)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port) {
        if ((flags & PURGE_RXABORT) && port->read) {
            port->read->abort = 1;
            pthread_cond_broadcast(&changed);
            while (port->read)
                pthread_cond_wait(&changed, &lock);
        }
        if (flags & PURGE_RXCLEAR)
            port->queue_len = 0;
        pthread_cond_broadcast(&changed);
    }
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL SetupComm(DWORD handle, DWORD input, DWORD output)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port && input) {
        port->queue = realloc(port->queue, input);
        port->queue_size = input;
        if (port->queue_len > input)
            port->queue_len = input;
    }
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL GetCommState(DWORD handle, DCB *dcb)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port)
        *dcb = port->dcb;
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL SetCommState(DWORD handle, DCB *dcb)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    int valid = dcb->ByteSize >= 4 && dcb->ByteSize <= 8 && dcb->Parity <= 4 && dcb->StopBits <= 2 && dcb->BaudRate;
    if (port && valid) {
        port->dcb = *dcb;
        apply_dcb_lines(port);
    }
    pthread_mutex_unlock(&lock);
    return port && valid ? 1 : fail(port ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE);
}

BOOL GetCommTimeouts(DWORD handle, COMMTIMEOUTS *timeouts)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port)
        *timeouts = port->timeouts;
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL SetCommTimeouts(DWORD handle, COMMTIMEOUTS *timeouts)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    if (port)
        port->timeouts = *timeouts;
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

static BOOL set_break(DWORD handle, int on)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    Port *peer = port ? peer_of(port) : NULL;
    if (peer && on && !port->brk) {
        peer->errors |= CE_BREAK;
        raise_events(peer, EV_BREAK);
        pthread_cond_broadcast(&changed);
    }
    if (port)
        port->brk = on;
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL SetCommBreak(DWORD handle)
{
    return set_break(handle, 1);
}

BOOL ClearCommBreak(DWORD handle)
{
    return set_break(handle, 0);
}

BOOL EscapeCommFunction(DWORD handle, DWORD function)
{
    enum { SETXOFF = 1, SETXON, SETRTS, CLRRTS, SETDTR, CLRDTR, RESETDEV, SETBREAK, CLRBREAK };
    if (function == SETBREAK || function == CLRBREAK)
        return set_break(handle, function == SETBREAK);
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    int valid = function >= SETXOFF && function <= RESETDEV;
    if (port && function >= SETRTS && function <= CLRDTR)
        set_lines(port, function == SETDTR ? 1 : function == CLRDTR ? 0 : port->dtr,
                  function == SETRTS ? 1 : function == CLRRTS ? 0 : port->rts);
    pthread_mutex_unlock(&lock);
    return port && valid ? 1 : fail(port ? ERROR_INVALID_PARAMETER : ERROR_INVALID_HANDLE);
}

BOOL GetCommModemStatus(DWORD handle, DWORD *status)
{
    pthread_mutex_lock(&lock);
    Port *port = port_of(handle);
    Port *peer = port ? peer_of(port) : NULL;
    if (port)
        *status = (peer && peer->rts ? MS_CTS_ON : 0) | (peer && peer->dtr ? MS_DSR_ON | MS_RLSD_ON : 0);
    pthread_mutex_unlock(&lock);
    return port ? 1 : fail(ERROR_INVALID_HANDLE);
}

/* With no name, lists the ports present, each ending in a NUL, and one more NUL at the end. */
DWORD QueryDosDevice(const char *name, char *target, DWORD max)
{
    DWORD len = 0;
    DIR *dir = name || !ports_folder() ? NULL : opendir(ports_folder());
    struct dirent *entry;
    while (dir && (entry = readdir(dir)))
        if (port_number(entry->d_name) && len + strlen(entry->d_name) + 2 <= max) {
            strcpy(target + len, entry->d_name);
            len += strlen(entry->d_name) + 1;
        }
    if (dir)
        closedir(dir);
    if (!dir) {
        errno = ERROR_FILE_NOT_FOUND;
        return 0;
    }
    target[len++] = 0;
    return len;
}

void SetLastError(DWORD code)
{
    errno = code;
}

/* The system's text for the codes this stand-in sets. */
DWORD FormatMessage(DWORD flags, const void *source, DWORD id, DWORD language, char *buffer,
                    DWORD size, void *arguments)
{
    static const struct { DWORD id; const char *text; } messages[] = {
        { ERROR_FILE_NOT_FOUND, "The system cannot find the file specified.\r\n" },
        { ERROR_ACCESS_DENIED, "Access is denied.\r\n" },
        { ERROR_INVALID_HANDLE, "The handle is invalid.\r\n" },
        { ERROR_INVALID_PARAMETER, "The parameter is incorrect.\r\n" },
        { ERROR_OPERATION_ABORTED, "The I/O operation has been aborted because of either a thread exit or an application request.\r\n" },
        { ERROR_IO_INCOMPLETE, "Overlapped I/O event is not in a signaled state.\r\n" },
        { ERROR_IO_PENDING, "Overlapped I/O operation is in progress.\r\n" },
    };
    for (size_t i = 0; i < sizeof messages / sizeof *messages; i++)
        if (messages[i].id == id && strlen(messages[i].text) < size) {
            strcpy(buffer, messages[i].text);
            return strlen(buffer);
        }
    errno = ERROR_MR_MID_NOT_FOUND;
    return 0;
}

void RtlMoveMemory(void *destination, const void *source, size_t length)
{
    memmove(destination, source, length);
}

/* Resolves a Windows library name as Mono does: the name itself, then lib<name>.so without
 * ".dll"; a library already loaded is found by its name. */
void *LoadLibrary(const char *name)
{
    char so[4096];
    size_t n = strlen(name);
    void *library = dlopen(name, RTLD_LAZY);
    if (!library && n > 4 && strcasecmp(name + n - 4, ".dll") == 0) {
        snprintf(so, sizeof so, "lib%.*s.so", (int)(n - 4), name);
        library = dlopen(so, RTLD_LAZY);
    }
    if (!library)
        errno = ERROR_FILE_NOT_FOUND;
    return library;
}

void *GetProcAddress(void *library, const char *name)
{
    return dlsym(library, name);
}

BOOL FreeLibrary(void *library)
{
    return dlclose(library) == 0 ? 1 : fail(ERROR_INVALID_HANDLE);
}

BOOL GetDefaultCommConfig(const char *name, COMMCONFIG *config, DWORD *size)
{
    int n = port_number(name);
    if (!n || !port_present(n))
        return fail(ERROR_FILE_NOT_FOUND);
    if (*size < sizeof(COMMCONFIG)) {
        *size = sizeof(COMMCONFIG);
        return fail(ERROR_INSUFFICIENT_BUFFER);
    }
    pthread_mutex_lock(&lock);
    memset(config, 0, sizeof *config);
    config->dwSize = sizeof(COMMCONFIG);
    config->wVersion = 1;
    config->dcb = has_default[n] ? defaults[n] : default_dcb();
    pthread_mutex_unlock(&lock);
    *size = sizeof(COMMCONFIG);
    return 1;
}

BOOL SetDefaultCommConfig(const char *name, COMMCONFIG *config, DWORD size)
{
    int n = port_number(name);
    if (!n || !port_present(n))
        return fail(ERROR_FILE_NOT_FOUND);
    if (size < sizeof(COMMCONFIG) - sizeof config->wcProviderData)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    pthread_mutex_lock(&lock);
    defaults[n] = config->dcb;
    has_default[n] = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL CommConfigDialog(const char *name, DWORD window, COMMCONFIG *config)
{
    int n = port_number(name);
    return n && port_present(n) ? 1 : fail(ERROR_FILE_NOT_FOUND);
}

#define WM_DEVICECHANGE 0x0219
#define DBT_DEVICEARRIVAL 0x8000
#define DBT_DEVICEREMOVECOMPLETE 0x8004
#define DBT_DEVTYP_PORT 3

/* DEV_BROADCAST_PORT as the Unicode window reads it: the name has room for 255 UTF-16 units. */
typedef struct {
    DWORD dbcp_size, dbcp_devicetype, dbcp_reserved;
    uint16_t dbcp_name[255];
} DEV_BROADCAST_PORT;

typedef struct {
    Window window;
    volatile int stop;
    pthread_t thread;
} Notification;

/* The ports present, as a bit a port. */
static uint64_t present_ports(void)
{
    uint64_t present = 0;
    for (int n = 1; n <= MAX_PORTS; n++)
        if (port_present(n))
            present |= (uint64_t)1 << (n - 1);
    return present;
}

/* A ClientMessage carries 32-bit items, so the broadcasts the window reads later live below 2 GiB:
 * a ring of them, each long read before it comes round again. */
#define BROADCASTS 128
static DEV_BROADCAST_PORT *broadcasts;
static int next_broadcast;

static DEV_BROADCAST_PORT *new_broadcast(void)
{
    for (uintptr_t hint = 0x10000000; !broadcasts && hint < 0x80000000; hint += 0x10000000) {
        void *p = mmap((void *)hint, BROADCASTS * sizeof *broadcasts, PROT_READ | PROT_WRITE,
                       MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
        if (p != MAP_FAILED && (uintptr_t)p + BROADCASTS * sizeof *broadcasts <= 0x80000000)
            broadcasts = p;
        else if (p != MAP_FAILED)
            munmap(p, BROADCASTS * sizeof *broadcasts);
    }
    DEV_BROADCAST_PORT *port = &broadcasts[next_broadcast++ % BROADCASTS];
    memset(port, 0, sizeof *port);
    return port;
}

static void post(Display *display, Atom atom, Window window, DWORD event, int n)
{
    DEV_BROADCAST_PORT *port = new_broadcast();
    char name[16];
    port->dbcp_size = sizeof *port;
    port->dbcp_devicetype = DBT_DEVTYP_PORT;
    snprintf(name, sizeof name, "COM%d", n);
    for (int i = 0; name[i]; i++)
        port->dbcp_name[i] = (uint8_t)name[i];
    XEvent message = { 0 };
    message.xclient.type = ClientMessage;
    message.xclient.window = window;
    message.xclient.message_type = atom;
    message.xclient.format = 32;
    message.xclient.data.l[0] = (long)window;
    message.xclient.data.l[1] = WM_DEVICECHANGE;
    message.xclient.data.l[2] = event;
    message.xclient.data.l[3] = (long)(intptr_t)port;
    XSendEvent(display, window, False, NoEventMask, &message);
    XFlush(display);
}

static void *watch(void *arg)
{
    Notification *notification = arg;
    Display *display = XOpenDisplay(NULL);
    if (!display)
        return NULL;
    Atom atom = XInternAtom(display, "_SWF_PostMessageAtom", False);
    uint64_t known = present_ports();
    while (!notification->stop) {
        usleep(100000);
        uint64_t now = present_ports();
        for (int n = 1; n <= MAX_PORTS; n++) {
            uint64_t bit = (uint64_t)1 << (n - 1);
            if ((now ^ known) & bit)
                post(display, atom, notification->window, now & bit ? DBT_DEVICEARRIVAL : DBT_DEVICEREMOVECOMPLETE, n);
        }
        known = now;
    }
    XCloseDisplay(display);
    return NULL;
}

void *RegisterDeviceNotification(void *recipient, void *filter, DWORD flags)
{
    Notification *notification = calloc(1, sizeof *notification);
    notification->window = (Window)(intptr_t)recipient;
    pthread_create(&notification->thread, NULL, watch, notification);
    return notification;
}

BOOL UnregisterDeviceNotification(void *handle)
{
    Notification *notification = handle;
    if (!notification)
        return fail(ERROR_INVALID_HANDLE);
    notification->stop = 1;
    pthread_join(notification->thread, NULL);
    free(notification);
    return 1;
}
