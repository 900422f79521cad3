/* The reachability test of the stand-ins AudioClient.c and ScreenClient.c: a real TCP connection
 * attempt, with a short timeout, to the host and port of an address. */
#ifdef _WIN32
#include <winsock2.h>
#include <ws2tcpip.h>
#define EXPORT __declspec(dllexport)
#else
#include <errno.h>
#include <netdb.h>
#include <poll.h>
#include <sys/socket.h>
#include <fcntl.h>
#include <unistd.h>
#define EXPORT
#define closesocket close
typedef int SOCKET;
#define INVALID_SOCKET (-1)
#endif
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CONNECT_TIMEOUT_SECONDS 3

/* Splits "scheme://host:port/path", "host:port" or "host" into host and port; without a port,
 * http:// and ws:// mean 80, anything else 443. */
static void split_address(const char *address, char *host, int size, int *port)
{
    const char *p = address ? address : "", *scheme_end = strstr(p, "://");
    *port = 443;
    if (scheme_end) {
        if (strncmp(p, "http:", 5) == 0 || strncmp(p, "ws:", 3) == 0)
            *port = 80;
        p = scheme_end + 3;
    }
    int n = (int)strcspn(p, ":/");
    snprintf(host, size, "%.*s", n, p);
    if (p[n] == ':')
        *port = atoi(p + n + 1);
}

/* 1 when a TCP connection to host:port opens within the timeout, else 0. */
static int tcp_connects(const char *host, int port)
{
    struct addrinfo hints, *res, *ai;
    char service[16];
    int ok = 0;
#ifdef _WIN32
    WSADATA wsa;
    WSAStartup(MAKEWORD(2, 2), &wsa);
#endif
    memset(&hints, 0, sizeof hints);
    hints.ai_socktype = SOCK_STREAM;
    snprintf(service, sizeof service, "%d", port);
    if (getaddrinfo(host, service, &hints, &res) == 0) {
        for (ai = res; ai && !ok; ai = ai->ai_next) {
            SOCKET s = socket(ai->ai_family, SOCK_STREAM, 0);
            int ready, err = 1;
            socklen_t len = sizeof err;
            if (s == INVALID_SOCKET)
                continue;
#ifdef _WIN32
            u_long on = 1;
            ioctlsocket(s, FIONBIO, &on);
            connect(s, ai->ai_addr, (int)ai->ai_addrlen);
            fd_set writable, failed;
            FD_ZERO(&writable);
            FD_SET(s, &writable);
            failed = writable;
            struct timeval timeout = { CONNECT_TIMEOUT_SECONDS, 0 };
            ready = select(0, NULL, &writable, &failed, &timeout) > 0 && FD_ISSET(s, &writable);
#else
            fcntl(s, F_SETFL, O_NONBLOCK);
            /* Connected at once, or still connecting (then writable without error or hang-up); any other failure of
             * connect() leaves SO_ERROR at 0 and the socket reported writable and hung up, so it is no connection. */
            if (connect(s, ai->ai_addr, ai->ai_addrlen) == 0)
                ready = 1;
            else if (errno == EINPROGRESS) {
                struct pollfd pfd = { s, POLLOUT, 0 };
                ready = poll(&pfd, 1, CONNECT_TIMEOUT_SECONDS * 1000) > 0 && (pfd.revents & POLLOUT) &&
                        !(pfd.revents & (POLLERR | POLLHUP));
            } else
                ready = 0;
#endif
            ok = ready && getsockopt(s, SOL_SOCKET, SO_ERROR, (char *)&err, &len) == 0 && err == 0;
            closesocket(s);
        }
        freeaddrinfo(res);
    }
#ifdef _WIN32
    WSACleanup();
#endif
    return ok;
}
