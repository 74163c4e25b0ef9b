/* Stand-in for CamTCL.dll: serial control of one simulated SWIR CameraLink camera (port number CAMTCL_PORT, default 7; list "COM7" in SIMCAM_COM_PORTS). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

#define SENSOR_W 640
#define SENSOR_H 512
#define MAX_FPS 300

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* The camera keeps its settings while the port is closed, as a powered camera does. */
static struct {
    int open;
    int bits;
    int x, y, w, h;
    int expoReadMode;
    int frameRate;          /* -1: free run at the highest rate the exposure allows */
    uint32_t expoTime;      /* microseconds */
    int autoExpo, trigger, activation, cg;
    uint32_t frame;
} cam = { 0, 14, 0, 0, SENSOR_W, SENSOR_H, 0, -1, 5000, 0, 0, 0, 1, 0 };

static int camera_port(void)
{
    const char *p = getenv("CAMTCL_PORT");
    return p && *p ? atoi(p) : 7;
}

static int valid(void *h) { return h == (void *)&cam && cam.open; }

void *CamL_Init(int32_t portNum, int32_t baudRate)
{
    void *h = NULL;
    pthread_mutex_lock(&lock);
    /* Only the camera's port at the camera's baud rate answers; the port is held exclusively. */
    if (portNum == camera_port() && baudRate == 115200 && !cam.open) { cam.open = 1; h = &cam; }
    pthread_mutex_unlock(&lock);
    return h;
}

void CamL_UnInit(void *h)
{
    pthread_mutex_lock(&lock);
    if (valid(h)) cam.open = 0;
    pthread_mutex_unlock(&lock);
}

uint8_t CamL_GetSN(void *h, char *sn)
{
    if (!valid(h)) return 0;
    strcpy(sn, "TCL640512A0017");
    return 1;
}

void CamL_GetSize(void *h, int32_t *w, int32_t *hh) { if (valid(h)) { *w = SENSOR_W; *hh = SENSOR_H; } }
int32_t CamL_GetBitdepth(void *h) { return valid(h) ? cam.bits : -1; }

void CamL_SetRoi(void *h, int32_t x, int32_t y, int32_t w, int32_t hh)
{
    if (!valid(h)) return;
    /* The sensor reads out on even offsets and sizes, the width in steps of 8. */
    x &= ~1; y &= ~1; w &= ~7; hh &= ~1;
    if (x < 0 || y < 0 || w <= 0 || hh <= 0 || x + w > SENSOR_W || y + hh > SENSOR_H) return;
    pthread_mutex_lock(&lock);
    cam.x = x; cam.y = y; cam.w = w; cam.h = hh;
    pthread_mutex_unlock(&lock);
}

void CamL_GetRoi(void *h, int32_t *x, int32_t *y, int32_t *w, int32_t *hh)
{
    if (!valid(h)) return;
    *x = cam.x; *y = cam.y; *w = cam.w; *hh = cam.h;
}

uint8_t CamL_IsSupportExpoReadMode(void *h) { return valid(h); }
void CamL_SetExpoReadMode(void *h, int32_t mode) { if (valid(h) && (mode == 0 || mode == 1)) cam.expoReadMode = mode; }

int32_t CamL_GetMaxFrameRate(void *h) { return valid(h) ? MAX_FPS : 0; }
int32_t CamL_GetFrameRate(void *h) { return valid(h) ? cam.frameRate : 0; }
void CamL_SetFrameRate(void *h, int32_t fps) { if (valid(h) && fps >= 1 && fps <= MAX_FPS) cam.frameRate = fps; }

void CamL_GetExpoTimeRange(void *h, uint32_t *min, uint32_t *max, uint32_t *def)
{
    if (!valid(h)) return;
    *min = 10; *max = 1000000; *def = 5000;
}
uint32_t CamL_GetExpoTime(void *h) { return valid(h) ? cam.expoTime : 0; }
void CamL_SetExpoTime(void *h, uint32_t t) { if (valid(h) && t >= 10 && t <= 1000000) cam.expoTime = t; }

uint8_t CamL_IsAutoExposureEnabled(void *h) { return valid(h) && cam.autoExpo; }
void CamL_EnableAutoExposure(void *h, uint8_t on) { if (valid(h)) cam.autoExpo = on != 0; }

uint8_t CamL_IsTriggerEnabled(void *h) { return valid(h) && cam.trigger; }
void CamL_EnableTrigger(void *h, uint8_t on) { if (valid(h)) cam.trigger = on != 0; }

int32_t CamL_GetInputActivation(void *h) { return valid(h) ? cam.activation : 0; }
void CamL_SetInputActivation(void *h, int32_t v) { if (valid(h) && v >= 0 && v <= 3) cam.activation = v; }

void CamL_GetCGRange(void *h, int32_t *min, int32_t *max, int32_t *def)
{
    if (!valid(h)) return;
    *min = 0; *max = 2; *def = 1;
}
int32_t CamL_GetCG(void *h) { return valid(h) ? cam.cg : 0; }
void CamL_SetCG(void *h, int32_t cg) { if (valid(h) && cg >= 0 && cg <= 2) cam.cg = cg; }

/*
 * The CameraLink cable: the frame-grabber stand-in pulls the camera's next frame through here.
 * Answers only while the camera is under serial control and runs free (no hardware trigger
 * reaches it here). Gives the current ROI size, bit depth and frame rate; with dst, writes the
 * frame (little-endian 16-bit words for more than 8 bits) when it fits into capacity.
 */
int32_t CamLinkSim_Frame(uint8_t *dst, int32_t capacity, int32_t *w, int32_t *h, int32_t *bits, float *fps)
{
    int32_t r = 0;
    pthread_mutex_lock(&lock);
    if (cam.open && !cam.trigger) {
        float maxRate = 1e6f / cam.expoTime < MAX_FPS ? 1e6f / cam.expoTime : MAX_FPS;
        *w = cam.w; *h = cam.h; *bits = cam.bits;
        *fps = cam.frameRate > 0 && cam.frameRate < maxRate ? cam.frameRate : maxRate;
        r = 1;
        int bpp = (cam.bits + 7) / 8;
        if (dst && capacity >= cam.w * cam.h * bpp) {
            uint32_t mask = (1u << cam.bits) - 1, gain = 3 - cam.cg;
            for (int y = 0; y < cam.h; y++)
                for (int x = 0; x < cam.w; x++) {
                    uint32_t v = ((cam.x + x + cam.y + y + cam.frame) * gain) & mask;
                    uint8_t *p = dst + ((size_t)y * cam.w + x) * bpp;
                    p[0] = v & 0xFF;
                    if (bpp > 1) p[1] = v >> 8;
                }
            cam.frame++;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}
