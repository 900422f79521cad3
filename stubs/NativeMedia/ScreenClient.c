/* Stand-in for ScreenClient.dll, the maker's native screen-sharing engine, which can't be had.
 * It exports the entry points that src/ P/Invokes (src/Screen/ScreenClient.cs and
 * src/Screen/Reachability.cs), cdecl.
 * A screen peer begins with the table screen_client_interface_t (ScreenClientInterop.cs), a reachability peer
 * with screen_client_reachability_s {reachable, destroy}; reachable() answers 1 when a TCP connection to the
 * URL's host and port opens. No screen data flows and there is nothing to share.
 * Callbacks: Start raises the client's callback with SCREEN_CLIENT_STATE_OPEN (the meeting enables sharing, and
 * starts a pending share, only on OPEN), and Stop raises it with SCREEN_CLIENT_STATE_CLOSE (the meeting disables
 * sharing again only on CLOSE); SelectDefault, SelectWindow, SelectDesktop and SelectVirtualDesktop raise
 * their selection callback with no source (NULL), as when the user cancels: the meeting hides its windows until
 * the selection comes back; RemoteControlJoinRequest raises its join-request callback (response, participant, ctx)
 * at once with REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO and no participant (NULL), as no presenter here can grant
 * control: the meeting keeps the request pending until it is answered. Each is raised on the calling thread (the
 * screen client's dispatcher thread). No other callback is raised. */
#include "reachable.h"

enum { SCREEN_CLIENT_STATE_OPEN = 0, SCREEN_CLIENT_STATE_CLOSE = 2 };
enum { REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO = 0 };

typedef struct screen_client screen_client;
typedef int (*peer_call)(screen_client *);
typedef void (*selection_callback)(void *source, void *ctx);
typedef int (*select_call)(screen_client *, selection_callback, void *);
typedef void (*join_request_callback)(int response, void *participant, void *ctx);

/* screen_client_interface_t */
typedef struct {
    peer_call start;
    select_call select_default, select_window, select_desktop, select_virtual_desktop;
    int (*share)(screen_client *, void *source);
    peer_call unshare, view, unview, stop;
    void (*destroy)(screen_client *);
    peer_call remote_control_cancel_join, remote_control_leave, remote_control_end;
    int (*remote_control_join_request)(screen_client *, join_request_callback, void *);
    void (*remote_control_set_callbacks)(screen_client *, void *, void *, void *, void *, void *, void *, void *);
} screen_client_interface;

struct screen_client {
    screen_client_interface table;
    int (*callback)(int state, void *image, void *ctx);
    void *ctx;
};

static int start(screen_client *peer)
{
    peer->callback(SCREEN_CLIENT_STATE_OPEN, NULL, peer->ctx);
    return 0;
}

static int select_source(screen_client *peer, selection_callback callback, void *ctx)
{
    callback(NULL, ctx);
    return 0;
}

static int stop(screen_client *peer)
{
    peer->callback(SCREEN_CLIENT_STATE_CLOSE, NULL, peer->ctx);
    return 0;
}

static int succeed(screen_client *peer) { return 0; }
static int share(screen_client *peer, void *source) { return 0; }
static void destroy(screen_client *peer) { free(peer); }
/* No presenter can grant control: a request for it is denied at once. */
static int join_request(screen_client *peer, join_request_callback callback, void *ctx)
{
    callback(REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO, NULL, ctx);
    return 0;
}

/* No one asks this client for control, nor does a session begin: these callbacks are never raised. */
static void set_callbacks(screen_client *peer, void *a, void *b, void *c, void *d, void *e, void *f, void *ctx) {}

static const screen_client_interface screen_client_table = {
    start, select_source, select_source, select_source, select_source, share, succeed, succeed, succeed, stop,
    destroy, succeed, succeed, succeed, join_request, set_callbacks,
};

EXPORT void screen_client_worker_initialize(void) {}
EXPORT void screen_client_worker_terminate(void) {}

EXPORT int screen_client_worker_init_with_logger(screen_client **peer, unsigned profile_id, const char *display_name,
                                                 const char *url, const char *token, unsigned fps,
                                                 int (*callback)(int, void *, void *), void *ctx, void *parameters,
                                                 void *proxy, void *log_callback, void *log_callback_ctx)
{
    screen_client *p = calloc(1, sizeof *p);
    p->table = screen_client_table;
    p->callback = callback;
    p->ctx = ctx;
    *peer = p;
    return 0;
}

typedef struct screen_client_reachability {
    int (*reachable)(struct screen_client_reachability *self);
    void (*destroy)(struct screen_client_reachability *self);
    char host[256];
    int port;
} screen_client_reachability;

static int reachable(screen_client_reachability *self) { return tcp_connects(self->host, self->port); }
static void destroy_reachability(screen_client_reachability *self) { free(self); }

EXPORT int screen_client_reachability_create(screen_client_reachability **peer, const char *url, void *proxy)
{
    screen_client_reachability *r = calloc(1, sizeof *r);
    r->reachable = reachable;
    r->destroy = destroy_reachability;
    split_address(url, r->host, sizeof r->host, &r->port);
    *peer = r;
    return 0;
}
