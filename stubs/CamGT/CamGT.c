/* Stand-in for CamGT.dll, the thermal camera SDK that Cameras.ThermoGroup calls through GroupSDK:
   one simulated GigE thermal line camera sitting on this machine's own network interface. */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

#define MAX_CHANNELS 64
#define FPA_W 640
#define FPA_H 512
#define MAX_FPS 100

/* Byte layouts of GroupSDK's structs as the marshaler lays them out. */
#define REGS_SIZE 1052
#define REG_SIZE 0
#define REG_NAME 4
#define REG_CAMTYPE 52
#define REG_SN 60
#define REG_OPMODE 148
#define REG_FRAMES_PER_TRIGGER 152
#define REG_SENSOR_RATE 168
#define REG_INTEGRATION_STRATEGY 176
#define REG_USER_INTEGRATION 180
#define REG_CUSTOM1 300
#define REG_FLIP 748

#define INFO_SIZE 72
#define CFG_SIZE 124

typedef void (*new_frame_cb)(uint32_t ch, int camTemp, int ffcCounter, int camState, int streamType, void *user);
typedef void (*reconnect_cb)(uint32_t ch, uint32_t recentHeartBeatTick, int state, void *user);
typedef void (*window_cb)(uint32_t ch, uint32_t mode, uint32_t fullW, uint32_t fullH, uint32_t w, uint32_t h,
                          uint32_t x, uint32_t y, void *user);

struct camera
{
    int found;
    uint8_t mac[6];
    uint32_t sn;
    uint32_t ip, mask, gateway; /* network byte order */
    uint8_t regs[REGS_SIZE];
    uint32_t win_x, win_y, win_w, win_h;
    int linked_by; /* channel index, -1 when free */
    int ffc_counter;
};

struct channel
{
    int exists;
    int initialized;
    int linked;
    int processing;
    int stop;
    int stream_type;
    pthread_t thread;
    new_frame_cb frame_cb;
    void *frame_user;
    reconnect_cb reconnect;
    void *reconnect_user;
    window_cb window;
    void *window_user;
    uint16_t raw[FPA_W * FPA_H];
    int has_frame;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static struct camera cam;
static struct channel channels[MAX_CHANNELS];
static int enumerated;

static uint32_t reg_u32(int off)
{
    uint32_t v;
    memcpy(&v, cam.regs + off, 4);
    return v;
}

static void set_reg_u32(int off, uint32_t v)
{
    memcpy(cam.regs + off, &v, 4);
}

static float reg_f32(int off)
{
    float v;
    memcpy(&v, cam.regs + off, 4);
    return v;
}

/* The camera's default gateway: the default route of the interface it sits on, if any. */
static uint32_t default_gateway(const char *ifname)
{
    FILE *f = fopen("/proc/net/route", "r");
    char line[256], name[64];
    unsigned int dest, gw, flags;
    uint32_t found = 0;
    if (!f)
        return 0;
    while (fgets(line, sizeof line, f))
    {
        if (sscanf(line, "%63s %x %x %x", name, &dest, &gw, &flags) == 4 && dest == 0 && strcmp(name, ifname) == 0)
        {
            found = gw;
            break;
        }
    }
    fclose(f);
    return found;
}

/* The camera takes an address next to the host's in the host's subnet (the host's own when the
   subnet has no room), so it is always reachable from the first interface that is up. */
static void init_camera(void)
{
    struct ifaddrs *list, *it;
    uint32_t host = htonl(INADDR_LOOPBACK), mask = htonl(0xFF000000u);
    char ifname[IF_NAMESIZE + 1] = "lo";
    pthread_condattr_t attr;

    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&wake, &attr);

    if (getifaddrs(&list) == 0)
    {
        for (it = list; it; it = it->ifa_next)
        {
            if (!it->ifa_addr || it->ifa_addr->sa_family != AF_INET || !it->ifa_netmask)
                continue;
            if ((it->ifa_flags & IFF_LOOPBACK) || !(it->ifa_flags & IFF_UP))
                continue;
            host = ((struct sockaddr_in *)it->ifa_addr)->sin_addr.s_addr;
            mask = ((struct sockaddr_in *)it->ifa_netmask)->sin_addr.s_addr;
            snprintf(ifname, sizeof ifname, "%s", it->ifa_name);
            break;
        }
        freeifaddrs(list);
    }

    uint32_t h = ntohl(host), m = ntohl(mask), part = ((h & ~m) + 1) & ~m, ip = h;
    if (part == 0 || part == (~m))
        part = 1 & ~m;
    if ((~m) > 1 && ((h & m) | part) != h)
        ip = (h & m) | part;

    cam.found = 1;
    cam.ip = htonl(ip);
    cam.mask = mask;
    cam.gateway = default_gateway(ifname);
    cam.mac[0] = 0x02; /* locally administered */
    cam.mac[1] = 0x47;
    memcpy(cam.mac + 2, &cam.ip, 4);
    cam.sn = 0x00100000u | (ip & 0xFFFFFu);
    cam.linked_by = -1;
    cam.win_w = FPA_W;
    cam.win_h = FPA_H;

    set_reg_u32(REG_SIZE, REGS_SIZE);
    snprintf((char *)cam.regs + REG_NAME, 32, "ThermoLine");
    memcpy(cam.regs + REG_CAMTYPE, "TL640", 5);
    set_reg_u32(REG_SN, cam.sn);
}

static void ensure(void)
{
    pthread_once(&once, init_camera);
}

static struct channel *get_channel(uint32_t ch)
{
    return ch < MAX_CHANNELS && channels[ch].exists ? &channels[ch] : NULL;
}

static struct channel *linked_channel(uint32_t ch)
{
    struct channel *c = get_channel(ch);
    return c && c->linked ? c : NULL;
}

static void add_us(struct timespec *t, long us)
{
    t->tv_sec += us / 1000000;
    t->tv_nsec += (us % 1000000) * 1000;
    if (t->tv_nsec >= 1000000000)
    {
        t->tv_sec++;
        t->tv_nsec -= 1000000000;
    }
}

/* Fills the channel's raw buffer with one window of 16-bit readings; dwFlip bit 0 mirrors the
   samples, bit 1 the bands. */
static void expose(struct channel *c, uint32_t frame)
{
    uint32_t flip = reg_u32(REG_FLIP);
    for (uint32_t y = 0; y < cam.win_h; y++)
    {
        uint32_t sy = cam.win_y + y;
        if (flip & 2)
            sy = FPA_H - 1 - sy;
        for (uint32_t x = 0; x < cam.win_w; x++)
        {
            uint32_t sx = cam.win_x + x;
            if (flip & 1)
                sx = FPA_W - 1 - sx;
            c->raw[y * cam.win_w + x] = (uint16_t)(20000 + (sx + 2 * sy + frame) % 4096);
        }
    }
    c->has_frame = 1;
}

/* The camera's sensor clock: in free run (op mode 0) one frame per sensor period, handed to the
   new-frame callback on this thread; in trigger mode it waits for a trigger that never comes. */
static void *stream_thread(void *arg)
{
    struct channel *c = arg;
    uint32_t ch = (uint32_t)(c - channels), frame = 0;
    struct timespec due;
    clock_gettime(CLOCK_MONOTONIC, &due);
    pthread_mutex_lock(&lock);
    while (!c->stop)
    {
        uint32_t rate = reg_u32(REG_SENSOR_RATE);
        long period = 1000000L / (rate == 0 || rate > MAX_FPS ? MAX_FPS : rate);
        if (reg_u32(REG_INTEGRATION_STRATEGY) == 1 && reg_f32(REG_USER_INTEGRATION) > period)
            period = (long)reg_f32(REG_USER_INTEGRATION);
        if (reg_u32(REG_OPMODE) == 0 && c->linked)
        {
            new_frame_cb cb = c->frame_cb;
            void *user = c->frame_user;
            int type = c->stream_type;
            expose(c, frame++);
            pthread_mutex_unlock(&lock);
            if (cb)
                cb(ch, 35000, cam.ffc_counter, 0, type, user);
            pthread_mutex_lock(&lock);
        }
        add_us(&due, period);
        while (!c->stop && pthread_cond_timedwait(&wake, &lock, &due) == 0)
            ;
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

static void stop_stream(struct channel *c)
{
    pthread_t t;
    if (!c->processing)
        return;
    c->stop = 1;
    c->processing = 0;
    t = c->thread;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    if (pthread_equal(t, pthread_self()))
        pthread_detach(t);
    else
        pthread_join(t, NULL);
    pthread_mutex_lock(&lock);
}

static void unlink_channel(struct channel *c)
{
    stop_stream(c);
    if (c->linked && cam.linked_by == (int)(c - channels))
        cam.linked_by = -1;
    c->linked = 0;
}

struct window_event
{
    window_cb cb;
    void *user;
    uint32_t ch, w, h, x, y;
};

static void *window_thread(void *arg)
{
    struct window_event *e = arg;
    e->cb(e->ch, 1, FPA_W, FPA_H, e->w, e->h, e->x, e->y, e->user);
    free(e);
    return NULL;
}

EXPORT int MAG_IsChannelAvailable(uint32_t ch)
{
    int r;
    ensure();
    pthread_mutex_lock(&lock);
    r = get_channel(ch) != NULL;
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int MAG_NewChannel(uint32_t ch)
{
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if (ch < MAX_CHANNELS && !channels[ch].exists)
    {
        memset(&channels[ch], 0, sizeof channels[ch]);
        channels[ch].exists = 1;
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT void MAG_DelChannel(uint32_t ch)
{
    struct channel *c;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = get_channel(ch)) != NULL)
    {
        unlink_channel(c);
        c->exists = 0;
    }
    pthread_mutex_unlock(&lock);
}

EXPORT int MAG_Initialize(uint32_t ch, void *hwnd)
{
    struct channel *c;
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = get_channel(ch)) != NULL)
        r = c->initialized = 1;
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int MAG_IsInitialized(uint32_t ch)
{
    struct channel *c;
    int r;
    ensure();
    pthread_mutex_lock(&lock);
    r = (c = get_channel(ch)) != NULL && c->initialized;
    pthread_mutex_unlock(&lock);
    return r;
}

/* Discovery: after this the camera answers in the terminal list. */
EXPORT void MAG_IpCfg_EnumCamera(void)
{
    ensure();
    pthread_mutex_lock(&lock);
    enumerated = cam.found;
    pthread_mutex_unlock(&lock);
}

/* Writes one 124-byte IpV4Cfg per discovered camera that fits in the buffer and returns how many
   it wrote (with no buffer: how many there are). */
EXPORT uint32_t MAG_IpCfg_GetTerminalList(uint8_t *list, uint32_t size)
{
    uint32_t n;
    ensure();
    pthread_mutex_lock(&lock);
    n = enumerated ? 1 : 0;
    if (list)
    {
        if (size < CFG_SIZE)
            n = 0;
        if (n)
        {
            uint32_t dhcp = 0;
            memset(list, 0, CFG_SIZE);
            memcpy(list, cam.mac, 6);
            memcpy(list + 8, cam.regs + REG_NAME, 31);
            memcpy(list + 40, &cam.sn, 4);
            memcpy(list + 44, &dhcp, 4);
            memcpy(list + 48, &cam.ip, 4);
            memcpy(list + 52, &cam.mask, 4);
            memcpy(list + 56, &cam.gateway, 4);
        }
    }
    pthread_mutex_unlock(&lock);
    return n;
}

/* Moves the camera whose MAC the record names to the record's address. */
EXPORT int MAG_IpCfg_SetIp(const uint8_t *cfg)
{
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if (cfg && enumerated && memcmp(cfg, cam.mac, 6) == 0)
    {
        memcpy(&cam.ip, cfg + 48, 4);
        memcpy(&cam.mask, cfg + 52, 4);
        memcpy(&cam.gateway, cfg + 56, 4);
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Links an initialized channel to the camera at ip (network order); the camera serves one link. */
EXPORT int MAG_LinkCamera(uint32_t ch, uint32_t ip, uint32_t timeout)
{
    struct channel *c;
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    c = get_channel(ch);
    if (c && c->initialized && cam.found && ip == cam.ip)
    {
        if (c->linked || cam.linked_by < 0)
        {
            cam.linked_by = (int)ch;
            c->linked = 1;
            r = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT void MAG_DisLinkCamera(uint32_t ch)
{
    struct channel *c;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = get_channel(ch)) != NULL)
        unlink_channel(c);
    pthread_mutex_unlock(&lock);
}

EXPORT int MAG_IsLinked(uint32_t ch)
{
    int r;
    ensure();
    pthread_mutex_lock(&lock);
    r = linked_channel(ch) != NULL;
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT void MAG_GetCamInfo(uint32_t ch, uint8_t *info, int size)
{
    uint8_t buf[INFO_SIZE];
    int32_t v[4];
    ensure();
    if (!info || size <= 0)
        return;
    memset(buf, 0, sizeof buf);
    pthread_mutex_lock(&lock);
    if (linked_channel(ch))
    {
        uint32_t rate = reg_u32(REG_SENSOR_RATE);
        v[0] = FPA_W;
        v[1] = FPA_H;
        memcpy(buf, v, 8);
        memcpy(buf + 16, cam.regs + REG_NAME, 31);
        memcpy(buf + 48, cam.regs + REG_CAMTYPE, 7);
        v[0] = MAX_FPS;
        v[1] = (int32_t)(rate == 0 || rate > MAX_FPS ? MAX_FPS : rate);
        v[2] = (int32_t)cam.win_w;
        v[3] = (int32_t)cam.win_h;
        memcpy(buf + 56, v, 16);
    }
    pthread_mutex_unlock(&lock);
    memcpy(info, buf, size < INFO_SIZE ? (size_t)size : INFO_SIZE);
}

EXPORT int MAG_ReadCamRegs(uint32_t ch, uint8_t *regs, uint32_t timeout)
{
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if (regs && linked_channel(ch))
    {
        memcpy(regs, cam.regs, REGS_SIZE);
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Takes the writable registers; identity (size, name, type, serial number) stays the camera's. */
EXPORT int MAG_SetCamRegs(uint32_t ch, const uint8_t *regs)
{
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if (regs && linked_channel(ch))
    {
        uint8_t keep[REG_SN + 4];
        memcpy(keep, cam.regs, sizeof keep);
        memcpy(cam.regs, regs, REGS_SIZE);
        memcpy(cam.regs, keep, sizeof keep);
        pthread_cond_broadcast(&wake);
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Sets the sensor window; when it changes, the window-mode callback reports it from another
   thread. */
EXPORT int MAG_SetWindowSize(uint32_t ch, uint32_t x, uint32_t y, uint32_t w, uint32_t h)
{
    struct channel *c;
    struct window_event *e = NULL;
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    c = linked_channel(ch);
    if (c && w > 0 && h > 0 && x + w <= FPA_W && y + h <= FPA_H)
    {
        int changed = x != cam.win_x || y != cam.win_y || w != cam.win_w || h != cam.win_h;
        cam.win_x = x;
        cam.win_y = y;
        cam.win_w = w;
        cam.win_h = h;
        r = 1;
        if (changed && c->window && (e = malloc(sizeof *e)) != NULL)
        {
            e->cb = c->window;
            e->user = c->window_user;
            e->ch = ch;
            e->w = w;
            e->h = h;
            e->x = x;
            e->y = y;
        }
    }
    pthread_mutex_unlock(&lock);
    if (e)
    {
        pthread_t t;
        if (pthread_create(&t, NULL, window_thread, e) == 0)
            pthread_detach(t);
        else
            free(e);
    }
    return r;
}

EXPORT int MAG_SetWindowModeChangedCallBack(uint32_t ch, window_cb cb, void *user)
{
    struct channel *c;
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = get_channel(ch)) != NULL)
    {
        c->window = cb;
        c->window_user = user;
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Kept for a lost link; the simulated camera's link never drops. */
EXPORT int MAG_SetReConnectCallBack(uint32_t ch, reconnect_cb cb, void *user)
{
    struct channel *c;
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = get_channel(ch)) != NULL)
    {
        c->reconnect = cb;
        c->reconnect_user = user;
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int MAG_StartProcessImage(uint32_t ch, const void *outputParam, new_frame_cb cb, uint32_t streamType,
                                 void *user)
{
    struct channel *c;
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    c = linked_channel(ch);
    if (c && !c->processing)
    {
        c->frame_cb = cb;
        c->frame_user = user;
        c->stream_type = (int)streamType;
        c->stop = 0;
        c->has_frame = 0;
        if (pthread_create(&c->thread, NULL, stream_thread, c) == 0)
            r = c->processing = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT void MAG_StopProcessImage(uint32_t ch)
{
    struct channel *c;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = get_channel(ch)) != NULL)
        stop_stream(c);
    pthread_mutex_unlock(&lock);
}

EXPORT int MAG_IsProcessingImage(uint32_t ch)
{
    struct channel *c;
    int r;
    ensure();
    pthread_mutex_lock(&lock);
    r = (c = get_channel(ch)) != NULL && c->processing;
    pthread_mutex_unlock(&lock);
    return r;
}

/* The latest frame's readings, window width x height 16-bit values; NULL before the first one. */
EXPORT const uint16_t *MAG_GetFilteredRaw(uint32_t ch)
{
    struct channel *c;
    const uint16_t *p = NULL;
    ensure();
    pthread_mutex_lock(&lock);
    if ((c = linked_channel(ch)) != NULL && c->has_frame)
        p = c->raw;
    pthread_mutex_unlock(&lock);
    return p;
}

/* Flat-field correction: the shutter closes once and the counter goes up. */
EXPORT int MAG_TriggerFFC(uint32_t ch)
{
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if (linked_channel(ch))
    {
        cam.ffc_counter++;
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Only the sensor power is known to this camera: 3 while it is linked. */
EXPORT int MAG_QueryPTZState(uint32_t ch, int query, int *value, uint32_t timeout)
{
    int r = 0;
    ensure();
    pthread_mutex_lock(&lock);
    if (value && linked_channel(ch) && query == 6)
    {
        *value = 3;
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}
