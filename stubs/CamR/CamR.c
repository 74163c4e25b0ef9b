/* Stand-in for CamR.dll, the GigE camera SDK that Cameras.Garlalin calls through DllModule: one
   simulated "NS-615A-GE" line-scan camera sitting on this machine's own network interface. */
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

/* Return codes (INS_ErrorCode). */
#define INS_OK 1
#define INVALID_PARAM -2
#define STREAM_TIMEROUT -7
#define INVALID_STATUS -11
#define INVALID_HANDLE -12
#define NULL_DEVICE -13
#define UNKNOWN_NODE -16
#define ERROR_TYPE -17
#define INVALID_IP -21
#define NO_MEMORY -22
#define INVALID_RANGE -26

/* Node types and access modes (INS_NodeType, INS_NodeAccessMode). */
#define T_INT 0
#define T_BOOL 1
#define T_CMD 2
#define T_FLOAT 3
#define T_ENUM 7
#define A_WO 2
#define A_RW 4

#define SENSOR_W 1024
#define SENSOR_H 512
#define MAX_HANDLES 16
#define MAX_BUFFERS 1024

/* Byte layouts of DllModule's structs as the marshaler lays them out. */
#define DEVINFO_SIZE 3168
#define NODE_SIZE 152

struct node
{
    const char *name;
    int type;
    int64_t value; /* a float node keeps the bits of a double */
    int64_t min, max, inc;
    uint8_t props[NODE_SIZE];
};

static const int64_t MONO8 = 0x01080001, MONO10 = 0x01100003, MONO12 = 0x01100005, MONO14 = 0x01100025;

static struct node nodes[] = {
    {"Width", T_INT, SENSOR_W, 16, SENSOR_W, 16},
    {"PixelFormat", T_ENUM, 0x01080001, 0, 0, 0},
    {"ReverseX", T_BOOL, 0, 0, 1, 1},
    {"binning_en", T_BOOL, 0, 0, 1, 1},
    {"binning_type", T_ENUM, 0, 0, 7, 1},
    {"MulLineROIEnable", T_BOOL, 0, 0, 1, 1},
    {"ROINumber", T_INT, 1, 1, 16, 1},
    {"LineAmountOfSingleROI", T_INT, 4, 1, 64, 1},
    {"AcquisitionFrameRate", T_INT, 100, 1, 1000, 1},
    {"AcquisitionFrameRateControlEnable", T_BOOL, 0, 0, 1, 1},
    {"ExposureTime", T_INT, 1000, 10, 100000, 1},
    {"DigitalGain", T_FLOAT, 0, 1, 64, 0},
    {"Gain", T_INT, 1, 1, 8, 1},
    {"TriggerMode", T_BOOL, 0, 0, 1, 1},
    {"TriggerSource", T_ENUM, 1, 0, 7, 1},
    {"TriggerActivation", T_ENUM, 0, 0, 3, 1},
    {"TriggerSoftware", T_CMD, 0, 0, 0, 0},
    {"SensorTemperatureControlMode", T_ENUM, 0, 0, 1, 1},
    {"Semi_AutoTemperature", T_INT, 0, 0, 1, 1},
    {"Region1StartLine", T_INT, 0, 0, SENSOR_H - 1, 1},
    {"Region2StartLine", T_INT, 32, 0, SENSOR_H - 1, 1},
    {"Region3StartLine", T_INT, 64, 0, SENSOR_H - 1, 1},
    {"Region4StartLine", T_INT, 96, 0, SENSOR_H - 1, 1},
    {"Region5StartLine", T_INT, 128, 0, SENSOR_H - 1, 1},
    {"Region6StartLine", T_INT, 160, 0, SENSOR_H - 1, 1},
    {"Region7StartLine", T_INT, 192, 0, SENSOR_H - 1, 1},
    {"Region8StartLine", T_INT, 224, 0, SENSOR_H - 1, 1},
    {"Region9StartLine", T_INT, 256, 0, SENSOR_H - 1, 1},
    {"Region10StartLine", T_INT, 288, 0, SENSOR_H - 1, 1},
    {"Region11StartLine", T_INT, 320, 0, SENSOR_H - 1, 1},
    {"Region12StartLine", T_INT, 352, 0, SENSOR_H - 1, 1},
    {"Region13StartLine", T_INT, 384, 0, SENSOR_H - 1, 1},
    {"Region14StartLine", T_INT, 416, 0, SENSOR_H - 1, 1},
    {"Region15StartLine", T_INT, 448, 0, SENSOR_H - 1, 1},
    {"Region16StartLine", T_INT, 480, 0, SENSOR_H - 1, 1},
};
#define NODE_COUNT (sizeof nodes / sizeof nodes[0])

static const char *acquisition_modes[] = {"Continuous", "SingleFrame", "MultiFrame"};
static char acquisition_mode[256] = "Continuous";

struct device
{
    char name[256];
    char serial[64];
    char host_ip[64];
    char ip[64], mask[64], gateway[64], mac[64];
    void *opened_by;
    void *connect_cb, *connect_user; /* kept for a lost connection, which never happens here */
    int streaming;
    uint32_t buffer_count;
    void *buffers[MAX_BUFFERS];
    uint32_t outstanding;
    uint64_t frame_id;
    uint32_t triggers;
    struct timespec due, start;
};

struct handle
{
    int used;
    int open;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static struct device dev;
static struct handle handles[MAX_HANDLES];
static uint8_t devinfo[DEVINFO_SIZE];

static struct node *find_node(const char *name)
{
    for (size_t i = 0; name && i < NODE_COUNT; i++)
        if (strcmp(nodes[i].name, name) == 0)
            return &nodes[i];
    return NULL;
}

static int64_t value_of(const char *name)
{
    return find_node(name)->value;
}

static void rename_device(void)
{
    snprintf(dev.name, sizeof dev.name, "NS-615A-GE[%s][%s]", dev.ip, dev.host_ip);
}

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

static void put_ip(char *dst, uint32_t addr)
{
    struct in_addr a = {addr};
    inet_ntop(AF_INET, &a, dst, 64);
}

/* The camera takes an address next to the host's in the host's subnet (the host's own when the
   subnet has no room); its name carries its own and the host interface's address. */
static void init_device(void)
{
    struct ifaddrs *list, *it;
    uint32_t host = htonl(INADDR_LOOPBACK), mask = htonl(0xFF000000u);
    char ifname[IF_NAMESIZE + 1] = "lo";
    pthread_condattr_t attr;
    double gain = 1.0;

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

    put_ip(dev.host_ip, host);
    put_ip(dev.ip, htonl(ip));
    put_ip(dev.mask, mask);
    put_ip(dev.gateway, default_gateway(ifname));
    snprintf(dev.mac, sizeof dev.mac, "02:49:4e:%02x:%02x:%02x", (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
    snprintf(dev.serial, sizeof dev.serial, "NS615A%06X", ip & 0xFFFFFFu);
    rename_device();
    dev.buffer_count = 8;
    memcpy(&find_node("DigitalGain")->value, &gain, 8);
}

static void ensure(void)
{
    pthread_once(&once, init_device);
}

static struct handle *get_handle(void *h)
{
    struct handle *p = h;
    if (p < handles || p >= handles + MAX_HANDLES || (uintptr_t)((char *)p - (char *)handles) % sizeof *p)
        return NULL;
    return p->used ? p : NULL;
}

static struct handle *open_handle(void *h)
{
    struct handle *p = get_handle(h);
    return p && p->open ? p : NULL;
}

/* Row binning from binning_type: 0-1 none, 2-4 two, 5-7 four; column binning: 2 and 5 none,
   0, 3, 6 two, 1, 4, 7 four. */
static int row_binning(void)
{
    int64_t t = value_of("binning_type");
    return !value_of("binning_en") ? 1 : t < 2 ? 1 : t < 5 ? 2 : 4;
}

static int col_binning(void)
{
    int64_t t = value_of("binning_type");
    return !value_of("binning_en") || t == 2 || t == 5 ? 1 : t % 3 == 0 ? 2 : 4;
}

/* Limits that follow other settings: the frame rate is bounded by the exposure, the width by the
   column binning. */
static void update_limits(void)
{
    struct node *rate = find_node("AcquisitionFrameRate"), *width = find_node("Width");
    int64_t exposure = value_of("ExposureTime");
    rate->max = 1000000 / exposure < 1000 ? 1000000 / exposure : 1000;
    if (rate->value > rate->max)
        rate->value = rate->max;
    width->max = SENSOR_W / col_binning();
    if (width->value > width->max)
        width->value = width->max;
}

static int frame_height(void)
{
    if (value_of("MulLineROIEnable"))
        return (int)(value_of("ROINumber") * value_of("LineAmountOfSingleROI") / row_binning());
    return SENSOR_H / row_binning();
}

static int bytes_per_pixel(void)
{
    return value_of("PixelFormat") == MONO8 ? 1 : 2;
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

static int before(const struct timespec *a, const struct timespec *b)
{
    return a->tv_sec < b->tv_sec || (a->tv_sec == b->tv_sec && a->tv_nsec < b->tv_nsec);
}

/* The time between two lines: the frame rate's period, or the exposure when it is longer. */
static long period_us(void)
{
    long period = 1000000L / (long)value_of("AcquisitionFrameRate"), exposure = (long)value_of("ExposureTime");
    return exposure > period ? exposure : period;
}

/* Writes one frame into a new buffer and fills the 104-byte INS_FrameParams. */
static int expose(uint8_t *fp)
{
    uint16_t w = (uint16_t)value_of("Width"), h = (uint16_t)frame_height();
    int bpp = bytes_per_pixel(), reverse = value_of("ReverseX") == 1;
    int64_t format = value_of("PixelFormat");
    int bits = format == MONO8 ? 8 : format == MONO10 ? 10 : format == MONO12 ? 12 : 14;
    uint64_t size = (uint64_t)w * h * bpp, id = dev.frame_id++;
    uint32_t slot, n = (uint32_t)id;
    uint8_t *data;
    struct timespec now;
    uint64_t stamp;

    for (slot = 0; slot < MAX_BUFFERS && dev.buffers[slot]; slot++)
        ;
    if (slot == MAX_BUFFERS || !(data = malloc(size ? size : 1)))
        return NO_MEMORY;
    dev.buffers[slot] = data;
    dev.outstanding++;

    for (uint32_t y = 0; y < h; y++)
        for (uint32_t x = 0; x < w; x++)
        {
            uint32_t sx = reverse ? w - 1 - x : x, v = (sx + 3 * y + n) & ((1u << bits) - 1);
            if (bpp == 1)
                data[y * w + x] = (uint8_t)v;
            else
                ((uint16_t *)data)[y * w + x] = (uint16_t)v;
        }

    clock_gettime(CLOCK_MONOTONIC, &now);
    stamp = (uint64_t)(now.tv_sec - dev.start.tv_sec) * 1000 + (now.tv_nsec - dev.start.tv_nsec) / 1000000;
    double fps = 1000000.0 / period_us();
    memset(fp, 0, 104);
    memcpy(fp + 0, &id, 8);
    memcpy(fp + 8, &size, 8);
    memcpy(fp + 16, &format, 4);
    memcpy(fp + 20, &w, 2);
    memcpy(fp + 22, &h, 2);
    memcpy(fp + 40, &fps, 8);
    memcpy(fp + 56, &stamp, 8);
    memcpy(fp + 64, &data, sizeof data);
    return INS_OK;
}

/* INS_DeviceList: count at 0, record pointer at 8. */
EXPORT void INS_EnumDevices(uint8_t *list, int type)
{
    uint32_t count = 0;
    void *ptr = devinfo;
    ensure();
    if (!list)
        return;
    pthread_mutex_lock(&lock);
    if (type == 0 || type == 1)
    {
        int32_t kind = 1, access = dev.opened_by ? 3 : 0, config = 1;
        uint8_t *gige = devinfo + 1800;
        memset(devinfo, 0, sizeof devinfo);
        memcpy(devinfo, &kind, 4);
        memcpy(devinfo + 4, &access, 4);
        snprintf((char *)devinfo + 8, 256, "%s", dev.name);
        snprintf((char *)devinfo + 264, 256, "INS");
        snprintf((char *)devinfo + 776, 256, "%s", dev.serial);
        snprintf((char *)devinfo + 1032, 256, "NS-615A-GE");
        snprintf((char *)devinfo + 1544, 256, "1.0");
        memcpy(gige, &config, 4);
        snprintf((char *)gige + 4, 256, "line-scan camera");
        snprintf((char *)gige + 260, 64, "2.0");
        snprintf((char *)gige + 324, 64, "%s", dev.ip);
        snprintf((char *)gige + 388, 64, "%s", dev.mac);
        snprintf((char *)gige + 452, 64, "%s", dev.gateway);
        snprintf((char *)gige + 516, 64, "%s", dev.mask);
        count = 1;
    }
    pthread_mutex_unlock(&lock);
    memcpy(list, &count, 4);
    memcpy(list + 8, &ptr, sizeof ptr);
}

EXPORT int INS_CreateHandle(void **handle, const char *deviceName)
{
    int r = NULL_DEVICE;
    ensure();
    if (!handle || !deviceName)
        return INVALID_PARAM;
    pthread_mutex_lock(&lock);
    if (strcmp(deviceName, dev.name) == 0)
    {
        r = NO_MEMORY;
        for (int i = 0; i < MAX_HANDLES; i++)
            if (!handles[i].used)
            {
                handles[i].used = 1;
                handles[i].open = 0;
                *handle = &handles[i];
                r = INS_OK;
                break;
            }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

static void stop_streaming(void)
{
    dev.streaming = 0;
    pthread_cond_broadcast(&wake);
}

static void close_handle(struct handle *p)
{
    if (dev.opened_by == p)
    {
        stop_streaming();
        dev.opened_by = NULL;
        dev.connect_cb = dev.connect_user = NULL;
    }
    p->open = 0;
}

EXPORT int INS_DestroyHandle(void *handle)
{
    struct handle *p;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if ((p = get_handle(handle)) != NULL)
    {
        close_handle(p);
        p->used = 0;
        r = INS_OK;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* The camera takes one controlling handle at a time. */
EXPORT int INS_OpenDevice(void *handle, void *connectCallback, void *user)
{
    struct handle *p;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if ((p = get_handle(handle)) != NULL)
    {
        if (dev.opened_by && dev.opened_by != p)
            r = INVALID_STATUS;
        else
        {
            dev.opened_by = p;
            dev.connect_cb = connectCallback;
            dev.connect_user = user;
            p->open = 1;
            r = INS_OK;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int INS_CloseDevice(void *handle)
{
    struct handle *p;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if ((p = get_handle(handle)) != NULL)
    {
        r = p->open ? INS_OK : INVALID_STATUS;
        close_handle(p);
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Both DllModule overloads (UInt32 and UInt16) bind here. */
EXPORT int INS_SetBufferCount(void *handle, uint32_t count)
{
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        r = count == 0 || count > MAX_BUFFERS ? INVALID_RANGE : INS_OK;
        if (r == INS_OK)
            dev.buffer_count = count;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Pull mode only: frames are fetched with INS_GetOneFrame (no frame callback is driven). */
EXPORT int INS_StartStreaming(void *handle, void *frameCallback, void *user)
{
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        r = dev.streaming ? INVALID_STATUS : INS_OK;
        if (r == INS_OK)
        {
            dev.streaming = 1;
            dev.triggers = 0;
            clock_gettime(CLOCK_MONOTONIC, &dev.start);
            dev.due = dev.start;
            pthread_cond_broadcast(&wake);
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int INS_StopStreaming(void *handle)
{
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        r = dev.streaming ? INS_OK : INVALID_STATUS;
        stop_streaming();
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Stream events (opened, closed, lost) are not raised by the simulated camera. */
EXPORT int INS_RegisterStreamEvent(void *handle, void *streamCallback, void *user)
{
    int r;
    ensure();
    pthread_mutex_lock(&lock);
    r = open_handle(handle) ? INS_OK : INVALID_HANDLE;
    pthread_mutex_unlock(&lock);
    return r;
}

/* Waits up to msec for the next frame: in free run one per line period, with TriggerMode on one
   per TriggerSoftware; a frame needs a free buffer (at most the buffer count are held). */
EXPORT int INS_GetOneFrame(void *handle, uint8_t *frameParams, uint32_t msec)
{
    struct timespec deadline, now;
    int r;
    ensure();
    if (!frameParams)
        return INVALID_PARAM;
    clock_gettime(CLOCK_MONOTONIC, &deadline);
    add_us(&deadline, (long)msec * 1000);
    pthread_mutex_lock(&lock);
    for (;;)
    {
        const struct timespec *until = &deadline;
        if (!open_handle(handle))
        {
            r = INVALID_HANDLE;
            break;
        }
        clock_gettime(CLOCK_MONOTONIC, &now);
        if (dev.streaming && dev.outstanding < dev.buffer_count)
        {
            if (value_of("TriggerMode"))
            {
                if (dev.triggers > 0)
                {
                    dev.triggers--;
                    r = expose(frameParams);
                    break;
                }
            }
            else if (!before(&now, &dev.due))
            {
                r = expose(frameParams);
                add_us(&dev.due, period_us());
                if (before(&dev.due, &now))
                    dev.due = now;
                break;
            }
            else if (before(&dev.due, &deadline))
                until = &dev.due;
        }
        if (!before(&now, &deadline))
        {
            r = STREAM_TIMEROUT;
            break;
        }
        pthread_cond_timedwait(&wake, &lock, until);
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int INS_FreeOneFrame(void *handle, uint8_t *frameParams)
{
    void *data;
    int r = INVALID_PARAM;
    ensure();
    if (!frameParams)
        return r;
    memcpy(&data, frameParams + 64, sizeof data);
    pthread_mutex_lock(&lock);
    for (int i = 0; data && i < MAX_BUFFERS; i++)
        if (dev.buffers[i] == data)
        {
            free(data);
            dev.buffers[i] = NULL;
            dev.outstanding--;
            pthread_cond_broadcast(&wake);
            r = INS_OK;
            break;
        }
    pthread_mutex_unlock(&lock);
    return r;
}

static int check_value(struct node *n, int64_t value)
{
    if (n->type == T_FLOAT)
    {
        double d;
        memcpy(&d, &value, 8);
        return d >= n->min && d <= n->max ? INS_OK : INVALID_RANGE;
    }
    if (strcmp(n->name, "PixelFormat") == 0)
        return value == MONO8 || value == MONO10 || value == MONO12 || value == MONO14 ? INS_OK : INVALID_RANGE;
    if (value < n->min || value > n->max || (n->inc > 1 && (value - n->min) % n->inc))
        return INVALID_RANGE;
    return INS_OK;
}

EXPORT int INS_SetNodeValueInt(void *handle, const char *nodeName, int64_t value)
{
    struct node *n;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        if (!(n = find_node(nodeName)))
            r = UNKNOWN_NODE;
        else if (n->type == T_CMD)
        {
            if (value_of("TriggerMode"))
                dev.triggers++;
            pthread_cond_broadcast(&wake);
            r = INS_OK;
        }
        else if ((r = check_value(n, value)) == INS_OK)
        {
            n->value = value;
            update_limits();
            pthread_cond_broadcast(&wake);
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int INS_GetNodeValueInt(void *handle, const char *nodeName, int64_t *value)
{
    struct node *n;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        if (!(n = find_node(nodeName)))
            r = UNKNOWN_NODE;
        else if (n->type == T_CMD)
            r = ERROR_TYPE;
        else
        {
            if (value)
                *value = n->value;
            r = INS_OK;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

EXPORT int INS_SetNodeValueString(void *handle, const char *nodeName, const char *value)
{
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        r = UNKNOWN_NODE;
        if (nodeName && strcmp(nodeName, "AcquisitionMode") == 0)
        {
            r = INVALID_RANGE;
            for (size_t i = 0; value && i < sizeof acquisition_modes / sizeof acquisition_modes[0]; i++)
                if (strcmp(value, acquisition_modes[i]) == 0)
                {
                    snprintf(acquisition_mode, sizeof acquisition_mode, "%s", value);
                    r = INS_OK;
                }
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* INS_String: 256 characters. */
EXPORT int INS_GetNodeValueString(void *handle, const char *nodeName, char *value)
{
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        r = UNKNOWN_NODE;
        if (nodeName && strcmp(nodeName, "AcquisitionMode") == 0)
        {
            if (value)
                snprintf(value, 256, "%s", acquisition_mode);
            r = INS_OK;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* Points at the SDK-owned 152-byte INS_Node of the node: value at 64, max 72, min 80, inc 88,
   type 104, access 108, visible 112, available 116. */
EXPORT int INS_GetNodeProperties(void *handle, const char *nodeName, void **properties)
{
    struct node *n;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (open_handle(handle))
    {
        if (!(n = find_node(nodeName)))
            r = UNKNOWN_NODE;
        else
        {
            int32_t kind = n->type, access = n->type == T_CMD ? A_WO : A_RW, yes = 1;
            uint8_t *p = n->props;
            memset(p, 0, NODE_SIZE);
            snprintf((char *)p, 64, "%s", n->name);
            memcpy(p + 64, &n->value, 8);
            memcpy(p + 72, &n->max, 8);
            memcpy(p + 80, &n->min, 8);
            memcpy(p + 88, &n->inc, 8);
            memcpy(p + 104, &kind, 4);
            memcpy(p + 108, &access, 4);
            memcpy(p + 112, &yes, 4);
            memcpy(p + 116, &yes, 4);
            if (properties)
                *properties = p;
            r = INS_OK;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

/* ForceIP: moves the camera (not while it is opened); its name follows its new address. */
EXPORT int INS_Gige_SetIp(void *handle, const char *ip, const char *mask, const char *gateway, int persistent)
{
    struct in_addr a, m, g;
    int r = INVALID_HANDLE;
    ensure();
    pthread_mutex_lock(&lock);
    if (get_handle(handle))
    {
        if (!ip || !mask || !gateway || inet_pton(AF_INET, ip, &a) != 1 || inet_pton(AF_INET, mask, &m) != 1 ||
            inet_pton(AF_INET, gateway, &g) != 1)
            r = INVALID_IP;
        else if (dev.opened_by)
            r = INVALID_STATUS;
        else
        {
            put_ip(dev.ip, a.s_addr);
            put_ip(dev.mask, m.s_addr);
            put_ip(dev.gateway, g.s_addr);
            rename_device();
            r = INS_OK;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}
