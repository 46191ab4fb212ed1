/* Stand-in for the FTDI D2XX USB driver library (FTD2XX.dll) used by UsbCsWrapper: lists one BMU and
   carries its bytes over TCP to the BMU stand-in at BMU_ADDR (host:port, default 127.0.0.1:5020).
   Only the functions UsbCsWrapper calls. Build: cc -shared -fPIC -o libFTD2XX.so ftd2xx.c */
#include <arpa/inet.h>
#include <netdb.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

#define FT_OK 0
#define FT_DEVICE_NOT_OPENED 3
#define FT_IO_ERROR 4

typedef void *FT_HANDLE; /* pointer-sized, as UsbCsWrapper keeps it */

unsigned FT_CreateDeviceInfoList(unsigned *numDevs)
{
    *numDevs = 1;
    return FT_OK;
}

unsigned FT_GetDeviceInfoDetail(unsigned index, unsigned *flags, unsigned *type, unsigned *id, unsigned *locId,
                                char *serialNumber, char *description, FT_HANDLE *handle)
{
    *flags = 0;
    *type = 0;
    *id = 0x04036001;
    *locId = 0;
    strcpy(serialNumber, "BMU00001");
    strcpy(description, "BMU");
    *handle = NULL;
    return FT_OK;
}

/* The handle is the socket's file descriptor. */
unsigned FT_OpenEx(const char *arg, unsigned flags, FT_HANDLE *handle)
{
    char host[256] = "127.0.0.1", *port = "5020", *colon;
    const char *addr = getenv("BMU_ADDR");
    struct addrinfo hints = {0}, *res;
    int fd;

    if (addr) {
        snprintf(host, sizeof host, "%s", addr);
        if ((colon = strrchr(host, ':'))) {
            *colon = 0;
            port = colon + 1;
        }
    }
    hints.ai_family = AF_INET;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &res) != 0)
        return FT_DEVICE_NOT_OPENED;
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0 || connect(fd, res->ai_addr, res->ai_addrlen) != 0) {
        if (fd >= 0)
            close(fd);
        freeaddrinfo(res);
        return FT_DEVICE_NOT_OPENED;
    }
    freeaddrinfo(res);
    *handle = (FT_HANDLE)(intptr_t)fd;
    return FT_OK;
}

unsigned FT_SetTimeouts(FT_HANDLE handle, unsigned readTimeout, unsigned writeTimeout)
{
    struct timeval tv = {readTimeout / 1000, (readTimeout % 1000) * 1000};
    setsockopt((int)(intptr_t)handle, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
    return FT_OK;
}

unsigned FT_SetBaudRate(FT_HANDLE handle, unsigned baudRate) { return FT_OK; }

unsigned FT_SetDataCharacteristics(FT_HANDLE handle, unsigned char wordLength, unsigned char stopBits,
                                   unsigned char parity) { return FT_OK; }

unsigned FT_SetFlowControl(FT_HANDLE handle, unsigned short flowControl, unsigned char xon, unsigned char xoff)
{
    return FT_OK;
}

unsigned FT_Write(FT_HANDLE handle, unsigned char *buffer, unsigned count, unsigned *written)
{
    ssize_t n = send((int)(intptr_t)handle, buffer, count, MSG_NOSIGNAL);
    if (n < 0)
        return FT_IO_ERROR;
    *written = (unsigned)n;
    return FT_OK;
}

/* Returns what arrives before the read timeout; after it, FT_OK with fewer (or no) bytes. */
unsigned FT_Read(FT_HANDLE handle, unsigned char *buffer, unsigned count, unsigned *read)
{
    ssize_t n;
    *read = 0;
    while (*read < count && (n = recv((int)(intptr_t)handle, buffer + *read, count - *read, 0)) > 0)
        *read += (unsigned)n;
    return FT_OK;
}

unsigned FT_Close(FT_HANDLE handle)
{
    close((int)(intptr_t)handle);
    return FT_OK;
}
