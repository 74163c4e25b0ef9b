// Shared by the camera-kit stand-ins (Hikrobot, Toupcam, VOT SDKs): how many simulated cameras
// are plugged in, and the picture they deliver.
using System;

namespace SimCam
{
    internal static class SimCamSettings
    {
        /// <summary>Number of simulated cameras of each kit: env var SIMCAM_COUNT, 1 when unset.</summary>
        public const string CountVariable = "SIMCAM_COUNT";

        public static int Count => Number(CountVariable, 0, 1);

        /// <summary>Samples across the sensor of a camera plugged in from now on: env var SIMCAM_WIDTH, 1024 when unset.</summary>
        public static int Width => Number("SIMCAM_WIDTH", 64, 1024);

        /// <summary>The env var's whole number when it is at least least, else unset.</summary>
        private static int Number(string variable, int least, int unset)
        {
            var text = Environment.GetEnvironmentVariable(variable);
            return int.TryParse(text, out var n) && n >= least ? n : unset;
        }
    }

    internal static class SimPattern
    {
        /// <summary>
        /// Fills a frame of width × height pixels (1 byte each when bytesPerPixel is 1, else
        /// little-endian 16-bit) with a scene that varies along both axes: a spectrum-like curve
        /// along y times stripes along x, brightened by exposure (µs, full scale at 20 ms) and gain,
        /// drifting slowly with the frame number. With the shutter closed (dark) every pixel holds
        /// the sensor's small dark level instead.
        /// </summary>
        public static unsafe void Fill(IntPtr buffer, int width, int height, int bytesPerPixel, int maxValue,
            double exposureUs, double gain, long frame, bool flipX, bool flipY, bool dark = false)
        {
            double level = Math.Min(1.0, exposureUs / 20000.0) * Math.Max(0.0, gain) * maxValue;
            var stripes = new double[width];
            for (int x = 0; x < width; x++)
            {
                int xx = flipX ? width - 1 - x : x;
                stripes[x] = 0.75 + 0.25 * Math.Cos(2 * Math.PI * (xx + frame) / 64.0);
            }
            byte* p8 = (byte*)buffer;
            ushort* p16 = (ushort*)buffer;
            for (int y = 0; y < height; y++)
            {
                int yy = flipY ? height - 1 - y : y;
                double row = (0.55 + 0.4 * Math.Sin(Math.PI * (yy + 0.5) / Math.Max(1, height))) * level;
                for (int x = 0; x < width; x++)
                {
                    int v = dark ? maxValue / 64 : (int)Math.Min(maxValue, row * stripes[x]);
                    if (bytesPerPixel == 1) p8[y * width + x] = (byte)v;
                    else p16[y * width + x] = (ushort)v;
                }
            }
        }
    }
}
