using System;
using System.Threading;

namespace Cameras.Hikrobot
{
    public partial class HikrobotCamera
    {
        /// <summary>
        /// 海康威视相机实现（带仪器标定记录）
        /// </summary>
        /// <param name="cameraInfo">接口类-相机信息</param>
        /// <param name="inf">仪器标定记录</param>
        public HikrobotCamera(ICameraInfo cameraInfo, BrireToInf inf) : this(cameraInfo)
        {
            _inf = inf;
        }

        /// <summary>
        /// Drains the ring filled by FrameCaptureThread: copies each SDK frame into managed memory,
        /// hands the SDK buffer back and raises GrabedData once per frame.
        /// </summary>
        private unsafe void FrameCallbackThread()
        {
            var frameNum = 0;
            // After exit is requested the loop goes on until the capture thread has finished
            // draining the SDK and the ring is empty, so every buffer taken is also returned.
            while (!ExitThread || frameNum != 0 || (CaptureThread?.IsAlive ?? false))
            {
                frameNum = captureOffset - callbackOffset;
                if (frameNum == 0)
                {
                    lock (oLock) Monitor.Wait(oLock, 100);
                    continue;
                }
                try
                {
                    var frameOut = frames[callbackOffset].FrameOut;
                    var frameInfo = frameOut.stFrameInfo;
                    var bytes = new byte[frameInfo.nFrameLen];
                    fixed (byte* pDestination = bytes)
                    {
                        Buffer.MemoryCopy(frameOut.pBufAddr.ToPointer(), pDestination, bytes.Length, bytes.Length);
                    }
                    myCamera.MV_CC_FreeImageBuffer_NET(ref frameOut);
                    var grabData = new GrabData
                    {
                        Samples = frameInfo.nWidth,
                        Bands = frameInfo.nHeight,
                        PixelFormat = CastPixelFormat(frameInfo.enPixelType) ?? EnumPixelFormat.Bit8,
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
                    frames[callbackOffset] = null;
                    callbackOffset = (callbackOffset + 1) % cacheQuantity;
                }
            }
        }
    }
}
