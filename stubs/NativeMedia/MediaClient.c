/* Stand-in for MediaClient.dll, the maker's native video engine, which can't be had.
 * It exports the two entry points that src/Video/VideoClient.cs P/Invokes, cdecl;
 * video_client_get_interface hands back the table video_client_interface_t, with its members in the same order.
 * No video flows. There are no cameras: the capture device list is empty and there is no current device.
 * The service type and the local pause are kept and read back.
 * Callbacks: none is raised (no caller waits for the observer's service state before it goes on). */
#include <stdlib.h>
#include <stdint.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT
#endif

enum { VIDEO_CLIENT_OK = 0, VIDEO_CLIENT_SERVICE_STOPPED = 1, VIDEO_CLIENT_ERR_INVALID_PARAMETER = 10,
       VIDEO_CLIENT_ERR_NO_CURRENT_CAPTURE_DEVICE = 57 };

typedef struct {
    int service_type; /* the first member of video_client_parameters_t; the rest is not read */
} video_client_parameters;

typedef struct {
    int service_type, local_pause, started;
} video_client;

typedef struct device_list {
    void **devices;
    int count;
    void (*destroy)(struct device_list *list);
} device_list;

static void destroy_device_list(device_list *list) { free(list); }

static int create(video_client **peer, video_client_parameters *parameters, void *observer, void *renderer,
                  void *logger, void *ctx)
{
    *peer = calloc(1, sizeof(video_client));
    (*peer)->service_type = parameters ? parameters->service_type : 0;
    return 0;
}

static int start(video_client *peer) { peer->started = 1; return VIDEO_CLIENT_OK; }
static int stop(video_client *peer) { peer->started = 0; return VIDEO_CLIENT_OK; }
static int update(video_client *peer) { return VIDEO_CLIENT_OK; }
static int set_service_type(video_client *peer, int type) { peer->service_type = type; return VIDEO_CLIENT_OK; }
static int get_service_type(video_client *peer) { return peer->service_type; }
static int set_local_pause(video_client *peer, int pause) { peer->local_pause = pause; return VIDEO_CLIENT_OK; }
static int get_local_pause(video_client *peer) { return peer->local_pause; }
static int set_remote_pause(video_client *peer, uint32_t video_id, int pause) { return VIDEO_CLIENT_OK; }
/* No camera ever comes or goes: the callback is never raised. */
static int set_capture_devices_event_callback(void *callback, void *user_data) { return VIDEO_CLIENT_OK; }

static int get_capture_devices(device_list **devices)
{
    *devices = calloc(1, sizeof(device_list));
    (*devices)->destroy = destroy_device_list;
    return VIDEO_CLIENT_OK;
}

static int get_current_capture_device(void **device) { return VIDEO_CLIENT_ERR_NO_CURRENT_CAPTURE_DEVICE; }
static int set_current_capture_device_id(video_client *peer, const char *id) { return VIDEO_CLIENT_ERR_INVALID_PARAMETER; }

static int write_capture_frame(video_client *peer, void *data, size_t len, int w, int h, uint32_t fourcc, void *timestamp)
{
    return VIDEO_CLIENT_OK;
}

static int is_active(video_client *peer) { return peer->started ? VIDEO_CLIENT_OK : VIDEO_CLIENT_SERVICE_STOPPED; }
static void destroy(video_client *peer) { free(peer); }

/* video_client_interface_t */
static const struct {
    int (*create)(video_client **, video_client_parameters *, void *, void *, void *, void *);
    int (*start)(video_client *);
    int (*stop)(video_client *);
    int (*update)(video_client *);
    int (*set_service_type)(video_client *, int);
    int (*get_service_type)(video_client *);
    int (*set_local_pause)(video_client *, int);
    int (*get_local_pause)(video_client *);
    int (*set_remote_pause)(video_client *, uint32_t, int);
    int (*set_capture_devices_event_callback)(void *, void *);
    int (*get_capture_devices)(device_list **);
    int (*get_current_capture_device)(void **);
    int (*set_current_capture_device_id)(video_client *, const char *);
    int (*write_capture_frame)(video_client *, void *, size_t, int, int, uint32_t, void *);
    int (*is_active)(video_client *);
    void (*destroy)(video_client *);
} video_client_interface = {
    create, start, stop, update, set_service_type, get_service_type, set_local_pause, get_local_pause,
    set_remote_pause, set_capture_devices_event_callback, get_capture_devices, get_current_capture_device,
    set_current_capture_device_id, write_capture_frame, is_active, destroy,
};

EXPORT int video_client_initialize(void) { return VIDEO_CLIENT_OK; }

EXPORT int video_client_get_interface(const void **video_interface)
{
    *video_interface = &video_client_interface;
    return VIDEO_CLIENT_OK;
}
