using System;
using System.Threading;

namespace Cameras.Toupcam
{
    public partial class ToupcamCamera
    {
        /// <summary>
        /// Same setup as the one-argument constructor, with the instrument record the band values
        /// are read from and snapped to the camera's height increment.
        /// </summary>
        public ToupcamCamera(ICameraInfo cameraInfo, BrireToInf inf) : base(cameraInfo, inf)
        {
            this.cameraInfo = cameraInfo as ToupcamCameraInfo;
            modelOption = ToupcamModelOption.Resolve(this.cameraInfo?.SensorModel);
            timer = new Timer(Disconnect, null, Timeout.Infinite, Timeout.Infinite);
            camera = new ToupcamCameraExtern(this.cameraInfo, modelOption);

            ICameraWaveLength cameraWaveLength = _inf.ToCameraWaveLength();
            int binning = Math.Max(1, cameraWaveLength.Binning);
            int heightInc = Math.Max(1, camera.HeightInc / binning);
            cameraWaveLength.BandStart -= cameraWaveLength.BandStart % heightInc;
            cameraWaveLength.BandNumber -= cameraWaveLength.BandNumber % heightInc;
        }

        /// <summary>
        /// Drains the ring filled by CaptureThreadProc: copies each frame into managed memory and
        /// raises GrabedData once per frame.
        /// </summary>
        private unsafe void CallbackThreadProc()
        {
            // The pixel format read by StartGrab holds for the whole grab; 8-bit frames carry one
            // byte per pixel, deeper ones two.
            var pixelFormat = globalPixelFormat;
            int bytesPerPixel = pixelFormat == EnumPixelFormat.Bpp8 ? 1 : 2;
            var frameNum = 0;
            // Queued frames are still delivered after exit is requested, until the offsets meet.
            while (!ExitThread || frameNum != 0)
            {
                frameNum = captureOffset - callbackOffset;
                if (frameNum == 0)
                {
                    lock (oLock) Monitor.Wait(oLock, 100);
                    continue;
                }
                try
                {
                    var frameData = frames[callbackOffset];
                    int width = (int)frameData.Head.v3.width;
                    int height = (int)frameData.Head.v3.height;
                    var bytes = new byte[width * height * bytesPerPixel];
                    fixed (byte* pDestination = bytes)
                    {
                        Buffer.MemoryCopy(frameData.Value.ToPointer(), pDestination, bytes.Length, bytes.Length);
                    }
                    var grabData = new GrabData
                    {
                        Samples = width,
                        Bands = height,
                        PixelFormat = pixelFormat,
                        Values = bytes,
                        Milliseconds = GrabTime
                    };
                    GrabedData?.Invoke(grabData);
                }
                catch (Exception err)
                {
                    Console.WriteLine($"Error during frame processing: {err.Message}");
                }
                finally
                {
                    callbackOffset = (callbackOffset + 1) % cacheQuantity;
                }
            }
        }
    }
}
