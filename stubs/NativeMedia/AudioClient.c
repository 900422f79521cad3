/* Stand-in for AudioClient.dll, the maker's native audio engine, which can't be had.
 * It exports the entry points that src/ P/Invokes (src/Audio/AudioClient.cs, src/Audio/AudioSessionManager.cs,
 * src/Audio/Reachability.cs), cdecl, with the types and layouts that the C# declarations marshal.
 * No audio flows. There are no devices: the device list is empty and there is no current mic or speaker.
 * The mic mute and presenter flags are kept and read back; cues succeed silently.
 * Callbacks: audio_client_start_session raises the session's state_callback with CONNECTING, then CONNECTED
 * (AudioClient.StartSession reports the session started only on CONNECTED). No other callback is raised.
 * xtl_reachability_create hands back a peer that begins with the table xtl_reachability_s {reachable, destroy};
 * reachable() answers 0 when a TCP connection to the host ("host:port" or a URL) opens. */
#include "reachable.h"

enum { STATE_CONNECTING = 1, STATE_CONNECTED = 2 };
enum { STATUS_OK = 0, ERR_SET_MIC_DEVICE = 27, ERR_SET_SPK_DEVICE = 28 };

typedef struct {
    const char *host;
    int port;
    const char *username, *password;
} proxy_params;

typedef struct {
    int service, transport;
    const char *host;
    int port;
    const char *session_token, *ws_url;
    int call_id, locale, mic_codec, spk_codec, mic_test_freq, spk_test_freq;
    void (*state_callback)(int state, int status, void *ctx);
    void *volume_callback, *quality_callback, *callback_ctx;
    unsigned char mic_mute, spk_mute, presenter;
    int spk_route;
    void *features;
    int num_features;
    const char *mic_device_id, *spk_device_id;
    void *audio_diagnostic_source;
    proxy_params proxy;
} audio_client_session;

typedef struct {
    int mic_mute, presenter;
} audio_client;

typedef struct {
    void **devices;
    int count;
} device_list;

EXPORT int audio_client_initialize(void) { return STATUS_OK; }
EXPORT void audio_client_terminate(void) {}
EXPORT int audio_client_session_init(audio_client_session *sess) { return 0; }
EXPORT int audio_client_session_dump(audio_client_session *sess, void *client) { return 0; }

EXPORT int audio_client_create(audio_client **peer, void *log_callback, void *log_callback_ctx)
{
    *peer = calloc(1, sizeof(audio_client));
    return 0;
}

EXPORT void audio_client_destroy(audio_client *peer) { free(peer); }

EXPORT int audio_client_start_session(audio_client *peer, audio_client_session *sess)
{
    peer->mic_mute = sess->mic_mute;
    peer->presenter = sess->presenter;
    sess->state_callback(STATE_CONNECTING, STATUS_OK, sess->callback_ctx);
    sess->state_callback(STATE_CONNECTED, STATUS_OK, sess->callback_ctx);
    return 0;
}

EXPORT int audio_client_stop_session(audio_client *peer) { return 0; }
EXPORT int audio_client_port_from_base_port(int transport, int base_port) { return base_port; }

EXPORT int audio_client_set_mic_mute(audio_client *peer, int mute)
{
    peer->mic_mute = mute != 0;
    return 0;
}

EXPORT int audio_client_get_mic_mute(audio_client *peer) { return peer->mic_mute; }
EXPORT void audio_client_set_presenter(audio_client *peer, int presenter) { peer->presenter = presenter != 0; }
EXPORT int audio_client_preload_cues(audio_client *peer, void *user_data) { return 0; }
EXPORT int audio_client_play_cue(audio_client *peer, int cue, int loop, int retrigger) { return 0; }
EXPORT int audio_client_stop_cue(audio_client *peer, int cue) { return 0; }

EXPORT int audio_client_get_devices(audio_client *peer, device_list **devices)
{
    *devices = calloc(1, sizeof(device_list));
    return STATUS_OK;
}

EXPORT void audio_client_destroy_device_list(audio_client *peer, device_list *devices) { free(devices); }

/* No current device: an empty id. */
EXPORT int audio_client_get_mic_device(audio_client *peer, char *buf, int len)
{
    if (len > 0)
        buf[0] = '\0';
    return STATUS_OK;
}

EXPORT int audio_client_get_spk_device(audio_client *peer, char *buf, int len)
{
    return audio_client_get_mic_device(peer, buf, len);
}

/* No device can be chosen: only "none" (NULL) is accepted. */
EXPORT int audio_client_set_devices(audio_client *peer, const char *mic_device_id, const char *spk_device_id)
{
    return mic_device_id ? ERR_SET_MIC_DEVICE : spk_device_id ? ERR_SET_SPK_DEVICE : STATUS_OK;
}

/* No device ever comes or goes: the callback is never raised. */
EXPORT int audio_client_set_devices_event_callback(audio_client *peer, void *callback, void *user_data) { return STATUS_OK; }

typedef struct xtl_reachability {
    int (*reachable)(struct xtl_reachability *self);
    void (*destroy)(struct xtl_reachability *self);
    char host[256];
    int port;
} xtl_reachability;

static int reachable(xtl_reachability *self) { return tcp_connects(self->host, self->port) ? 0 : -1; }
static void destroy(xtl_reachability *self) { free(self); }

EXPORT int xtl_reachability_create(xtl_reachability **peer, int mode, const char *host, void *proxy,
                                   void *log_callback, void *log_callback_ctx)
{
    xtl_reachability *r = calloc(1, sizeof *r);
    r->reachable = reachable;
    r->destroy = destroy;
    split_address(host, r->host, sizeof r->host, &r->port);
    *peer = r;
    return 0;
}
