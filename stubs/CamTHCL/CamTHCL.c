/* Stand-in for CamTHCL.dll (ZenlanoComSdk): one simulated camera on serial port CAMTHCL_PORT (default COM3) and one on the USB driver. */
#include <stdint.h>
#include <stdlib.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <pthread.h>

#define SENSOR_W 640
#define SENSOR_H 512
#define RECORD 256                  /* a device record is a 256-byte name and a 256-byte id */
#define USB_ID "ZLUSB#0"

typedef struct {
    uint32_t sn;
    float fps, exposure;            /* frames per second, microseconds */
    uint32_t gain;
    int32_t trigger, hflip, vflip;  /* 4-byte BOOLs */
    uint32_t left, top, width, height;
    uint32_t frame;
} Cam;

/* Settings live in the cameras and stay while no channel is open. */
static Cam comCam = { 0x5A1C3, 100, 5000, 1, 0, 0, 0, 0, 0, SENSOR_W, SENSOR_H, 0 };
static Cam usbCam = { 0x5A2F8, 100, 5000, 1, 0, 0, 0, 0, 0, SENSOR_W, SENSOR_H, 0 };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int inited, comOpen, comIsCamera, comStarted, drvOpen, drvStarted;
static struct timespec nextFrame;
static void (*disconnectCallback)(void);

/* The frame block GetFrameData hands out: the 72-byte ZenlanoCom_HeaderParam, then the 8-bit pixels. */
typedef struct {
    uint32_t pImageData, Moving_Roi_Fid, Moving_Roi_Cid, WinAddrx, WinAddry, WinWidth, WinHeight;
    float SensorTemp;
    uint32_t AGCEnable, AECEnable, GainNum;
    float IntTime;
    uint32_t Cam_Imx_Mode, AutoTemp;
    float fPIDOutput;
    uint32_t Cmos_Reg_Vsize, CameraNo, LogicVer;
} Header;
static uint8_t block[sizeof(Header) + SENSOR_W * SENSOR_H];

static int camera_port(void)
{
    const char *p = getenv("CAMTHCL_PORT");
    return p && strncmp(p, "COM", 3) == 0 ? atoi(p + 3) : 3;
}

/* The camera the Return/Send calls reach: the USB one while its driver is open, else the one on the started port. */
static Cam *target(void)
{
    if (drvOpen) return &usbCam;
    if (comStarted && comIsCamera) return &comCam;
    return NULL;
}

static void wide_to_ascii(const uint16_t *w, char *s, int n)
{
    int i = 0;
    for (; w && w[i] && i < n - 1; i++) s[i] = (char)w[i];
    s[i] = 0;
}

/* Rows and columns as the sensor reads them out, flips applied; value scales with the gain. */
static void fill(Cam *c, uint8_t *dst)
{
    for (uint32_t y = 0; y < c->height; y++)
        for (uint32_t x = 0; x < c->width; x++) {
            uint32_t sx = c->hflip ? c->left + c->width - 1 - x : c->left + x;
            uint32_t sy = c->vflip ? c->top + c->height - 1 - y : c->top + y;
            dst[y * c->width + x] = (uint8_t)((sx + sy + c->frame) * c->gain);
        }
    c->frame++;
}

static float frame_rate(Cam *c)
{
    float max = 1e6f / c->exposure;
    return c->fps < max ? c->fps : max;
}

int32_t ZenlanoCom_DriverInit(uint32_t type)
{
    pthread_mutex_lock(&lock);
    inited = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

int32_t ZenlanoCom_DriverUninit(void)
{
    pthread_mutex_lock(&lock);
    int was = inited;
    inited = comOpen = comIsCamera = comStarted = drvOpen = drvStarted = 0;
    pthread_mutex_unlock(&lock);
    return was;
}

static void put_record(uint8_t *p, const char *name, const char *id)
{
    memset(p, 0, 2 * RECORD);
    snprintf((char *)p, RECORD, "%s", name);
    snprintf((char *)p + RECORD, RECORD, "%s", id);
}

/* Serial ports COM1..COM4 (more if the camera's port is higher); only the camera's port answers. */
int32_t ZenlanoCom_EnumCOM(uint8_t *buf)
{
    if (!inited) return 0;
    int n = camera_port() > 4 ? camera_port() : 4;
    for (int i = 0; i < n; i++) {
        char name[64], id[16];
        snprintf(id, sizeof id, "COM%d", i + 1);
        snprintf(name, sizeof name, "Communications Port (%s)", id);
        put_record(buf + i * 2 * RECORD, name, id);
    }
    return n;
}

void ZenlanoCom_OpenCOM(const uint16_t *id)
{
    char s[RECORD];
    wide_to_ascii(id, s, sizeof s);
    pthread_mutex_lock(&lock);
    if (inited && !comOpen && strncmp(s, "COM", 3) == 0 && atoi(s + 3) >= 1) {
        comOpen = 1;
        comIsCamera = atoi(s + 3) == camera_port();
    }
    pthread_mutex_unlock(&lock);
}

int32_t ZenlanoCom_CloseCOM(void)
{
    pthread_mutex_lock(&lock);
    int r = comOpen ? 0 : -1;
    comOpen = comIsCamera = comStarted = 0;
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t ZenlanoCom_COMStart(void) { if (!comOpen) return -1; comStarted = 1; return 0; }
int32_t ZenlanoCom_COMStop(void) { if (!comStarted) return -1; comStarted = 0; return 0; }

int32_t ZenlanoCom_EnumDrivers(uint8_t *buf)
{
    if (!inited) return 0;
    put_record(buf, "Zenlano USB3 Camera", USB_ID);
    return 1;
}

void ZenlanoCom_OpenDriver(const uint16_t *id)
{
    char s[RECORD];
    wide_to_ascii(id, s, sizeof s);
    pthread_mutex_lock(&lock);
    if (inited && strcmp(s, USB_ID) == 0) drvOpen = 1;
    pthread_mutex_unlock(&lock);
}

int32_t ZenlanoCom_CloseDriver(void)
{
    pthread_mutex_lock(&lock);
    int r = drvOpen ? 0 : -1;
    drvOpen = drvStarted = 0;
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t ZenlanoCom_DriverStart(void)
{
    pthread_mutex_lock(&lock);
    int r = drvOpen ? 0 : -1;
    if (drvOpen) { drvStarted = 1; clock_gettime(CLOCK_MONOTONIC, &nextFrame); }
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t ZenlanoCom_DriverStop(void)
{
    pthread_mutex_lock(&lock);
    int r = drvStarted ? 0 : -1;
    drvStarted = 0;
    pthread_mutex_unlock(&lock);
    return r;
}

/* Waits for the camera's next frame; NULL when not started or when a hardware trigger is awaited. */
void *ZenlanoCom_GetFrameData(void)
{
    pthread_mutex_lock(&lock);
    if (!drvStarted) { pthread_mutex_unlock(&lock); return NULL; }
    long period = (long)(1e9f / frame_rate(&usbCam));
    struct timespec wake = nextFrame;
    nextFrame.tv_nsec += period;
    nextFrame.tv_sec += nextFrame.tv_nsec / 1000000000L;
    nextFrame.tv_nsec %= 1000000000L;
    pthread_mutex_unlock(&lock);
    clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &wake, NULL);

    pthread_mutex_lock(&lock);
    void *r = NULL;
    if (drvStarted && !usbCam.trigger) {
        Header *h = (Header *)block;
        memset(h, 0, sizeof *h);
        h->pImageData = (uint32_t)(uintptr_t)(block + sizeof(Header));
        h->WinAddrx = usbCam.left; h->WinAddry = usbCam.top;
        h->WinWidth = usbCam.width; h->WinHeight = usbCam.height;
        h->SensorTemp = 30.0f;
        h->GainNum = usbCam.gain;
        h->IntTime = usbCam.exposure;
        h->Cmos_Reg_Vsize = usbCam.height;
        h->CameraNo = usbCam.sn;
        fill(&usbCam, block + sizeof(Header));
        r = block;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t ZenlanoCom_RegisterDisconnectCallback(void (*cb)(void))
{
    disconnectCallback = cb;
    return 0;
}

/* Getters answer from the camera reached; setters keep a value inside the camera's range. */
#define GET(name, type, expr) int32_t ZenlanoCom_##name(type *v) { Cam *c = target(); if (!c) return 0; *v = (expr); return 1; }
GET(ReturnFpsInf, float, c->fps)
GET(ReturnMinFpsInf, float, 1)
GET(ReturnMaxFpsInf, float, 400)
GET(ReturnExposureInf, float, c->exposure)
GET(ReturnMinExposureInf, float, 10)
GET(ReturnMaxExposureInf, float, 100000)
GET(ReturnGainInf, uint32_t, c->gain)
GET(ReturnMinGainInf, uint32_t, 1)
GET(ReturnMaxGainInf, uint32_t, 16)
GET(ReturnWinWidthInf, uint32_t, c->width)
GET(ReturnWinHeightInf, uint32_t, c->height)
GET(ReturnTriggerInf, int32_t, c->trigger)
GET(ReturnHFlipInf, int32_t, c->hflip)
GET(ReturnVFlipInf, int32_t, c->vflip)
GET(ReturnCamSN, uint32_t, c->sn)

int32_t ZenlanoCom_SendFps(float v) { Cam *c = target(); if (!c || v < 1 || v > 400) return 0; c->fps = v; return 1; }
int32_t ZenlanoCom_SendExposure(float v) { Cam *c = target(); if (!c || v < 10 || v > 100000) return 0; c->exposure = v; return 1; }
int32_t ZenlanoCom_SendGain(uint32_t v) { Cam *c = target(); if (!c || v < 1 || v > 16) return 0; c->gain = v; return 1; }
int32_t ZenlanoCom_SendTrigger(int32_t v) { Cam *c = target(); if (!c) return 0; c->trigger = v != 0; return 1; }
int32_t ZenlanoCom_SendHFlip(int32_t v) { Cam *c = target(); if (!c) return 0; c->hflip = v != 0; return 1; }
int32_t ZenlanoCom_SendVFlip(int32_t v) { Cam *c = target(); if (!c) return 0; c->vflip = v != 0; return 1; }

int32_t ZenlanoCom_ReturnRoiInf(uint32_t *left, uint32_t *top, uint32_t *width, uint32_t *height)
{
    Cam *c = target();
    if (!c) return 0;
    *left = c->left; *top = c->top; *width = c->width; *height = c->height;
    return 1;
}

/* The sensor reads out columns in steps of 8 and rows in steps of 4: the window is rounded down to them. */
int32_t ZenlanoCom_SendRoi(uint32_t left, uint32_t top, uint32_t width, uint32_t height)
{
    Cam *c = target();
    left &= ~7u; width &= ~7u; top &= ~3u; height &= ~3u;
    if (!c || width == 0 || height == 0 || left + width > SENSOR_W || top + height > SENSOR_H) return 0;
    pthread_mutex_lock(&lock);
    c->left = left; c->top = top; c->width = width; c->height = height;
    pthread_mutex_unlock(&lock);
    return 1;
}

/*
 * The CameraLink cable: the frame-grabber stand-in pulls the serial-port camera's next frame
 * through here. Answers while that camera is under serial control and runs free. Gives the
 * window size, bit depth (8) and frame rate; with dst, writes the frame when it fits.
 */
int32_t CamLinkSim_Frame(uint8_t *dst, int32_t capacity, int32_t *w, int32_t *h, int32_t *bits, float *fps)
{
    int32_t r = 0;
    pthread_mutex_lock(&lock);
    if (comStarted && comIsCamera && !comCam.trigger) {
        *w = comCam.width; *h = comCam.height; *bits = 8; *fps = frame_rate(&comCam);
        if (dst && capacity >= (int32_t)(comCam.width * comCam.height)) fill(&comCam, dst);
        r = 1;
    }
    pthread_mutex_unlock(&lock);
    return r;
}
