/*
 * Adapts the SDK wrapper VotCameraExtern to the Camera base class, so that opening, closing,
 * grabbing and every parameter getter and setter go through one device handle. Setters that
 * succeed raise ParamChanged with the affected parameter types when SyncParamChanged is set.
 * Frames arrive on the SDK callback, which records only the native pointer and size in a 128-slot
 * ring and pulses oLock. A separate highest-priority thread copies each slot into a managed byte
 * array and raises GrabedData. StartGrab starts that thread before it registers the callback, and
 * StopGrab unregisters the callback before it tells the thread to exit and joins it.
 */
using Cameras.Vot.Entitys;
using Cameras.Vot.Expands;
using Cameras.Parms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Cameras.Vot
{
    public class VotCamera : Camera
    {
        private VotCameraInfo info;
        /// <summary>
        /// Each VotCamera owns its own wrapper, and that wrapper's constructor calls VotIr_Init.
        /// </summary>
        private VotCameraExtern camera = new VotCameraExtern();
        public override event GrabedDataEvent GrabedData;
        public override event ConnectionLostEvent ConnectionLost;
        public override event ParamChangedEvent ParamChanged;
        public VotCamera(ICameraInfo info, BrireToInf inf) : base(info, inf)
        {
            // The as cast gives null for any other ICameraInfo type, so this class expects the
            // VotCameraInfo that VotEnumerate builds.
            this.info = info as VotCameraInfo;
        }
        public override void OpenCamera(params IBaseParam[] param)
        {
            try
            {
                // OpenDevice also returns false when the SDK throws, so every open failure ends in
                // the same OpenCameraFailed message.
                if (!camera.OpenDevice(info.Information))
                {
                    throw new Exception(ResultErrorMessage.Invoke(EnumResultErrorCode.OpenCameraFailed));
                }
                // The base open runs only after the device reports itself open, and the params are
                // passed through unchanged.
                base.OpenCamera(param);
            }
            catch (Exception err)
            {

                throw err;
            }

        }
        public override void CloseCamera()
        {
            try
            {

                // Grabbing is stopped first so the callback is unregistered and the consumer
                // thread is joined while the handle is still open.
                if (IsGrab) StopGrab();

                // The wrapper returns false when the device is already closed or invalid, so a
                // second close throws CloseCameraFailed.
                if (!camera.CloseCamera())
                {
                    throw new Exception(ResultErrorMessage.Invoke(EnumResultErrorCode.CloseCameraFailed));
                }

                base.CloseCamera();
            }
            catch (Exception err)
            {

                throw err;
            }
        }
        public override void StartGrab()
        {
            // On a closed device this returns quietly without starting a thread or raising an
            // error.
            if (!camera.IsOpen()) return;
            try
            {
                camera.GetSize(out int width, out int height);
                // Equal offsets mean an empty ring, so both are reset to 0 together with the exit
                // flag before a new consumer starts.
                exitThread = false;
                captureOffset = callbackOffset = 0;
                // The consumer is started before the callback is registered, so it is already
                // waiting when the first frame is pulsed.
                callbackThread = new Thread(CallbackThreadProc) { Priority = ThreadPriority.Highest };
                callbackThread.Start();
                // The method group becomes a delegate that the wrapper keeps in a field and a
                // GCHandle while native code can call it.
                camera.StartGrab(CaptureCallback);
                base.StartGrab();
            }
            catch (Exception err)
            {

                throw err;
            }
        }
        public override void StopGrab()
        {
            if (!camera.IsOpen()) return;
            try
            {
                // The callback is unregistered first so no new slots are filled, and only then is
                // the thread told to exit and joined.
                camera.StopGrab();
                exitThread = true;              
                callbackThread.Join();
                base.StopGrab();
            }
            catch (Exception err)
            {

                // Only the message of the original exception is kept in the new exception.
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// Runs on the SDK's thread and is the only writer of captureOffset and of the frames
        /// slots.
        /// </summary>
        private bool CaptureCallback(IntPtr pData, IntPtr pInfo, IntPtr userData)
        {
            var imageInfo = Marshal.PtrToStructure<VotCameraSdk.CallbackImageInfo>(pInfo);
            // When the ring is full the new frame is dropped so that unread slots are kept.
            if (pData != IntPtr.Zero && (captureOffset + 1) % cacheQuantity != callbackOffset)
            {
                // Only the pointer and size are stored, and the pixels are read later by
                // CallbackThreadProc. One slot always stays empty: with captureOffset 127 and
                // callbackOffset 0, (127+1)%128 is 0, so the frame is dropped and 127 frames
                // remain unread.
                frames[captureOffset] = new FrameData
                {
                    Width = (int)imageInfo.Width,
                    Height = (int)imageInfo.Height,
                    Value = pData
                };

                // The offset advances only after the slot is fully written, so the consumer never
                // reads a half-filled slot.
                captureOffset = (captureOffset + 1) % cacheQuantity;

                // Wakes the consumer if it is blocked in Monitor.Wait.
                lock (oLock) { Monitor.Pulse(oLock); }

            }

            return true;
        }
        /// <summary>
        /// The only reader of the ring and the only writer of callbackOffset. It is started by
        /// StartGrab and joined by StopGrab.
        /// </summary>
        private unsafe void CallbackThreadProc()
        {
            // The pixel format is read once per grab session, so a format change during grabbing
            // is not reflected in GrabData.
            camera.GetPixelFormat(out var pixelFormat, out var _);
            var frameNum = 0;
            // After exitThread is set, the loop runs until it finds the ring empty, using the
            // count it computed last.
            while (!exitThread || frameNum != 0)
            {
                // The difference can be negative after wraparound: captureOffset 2 with
                // callbackOffset 126 gives -124. Only zero means the ring is empty.
                frameNum = captureOffset - callbackOffset;
                if (frameNum == 0)
                {
                    // The 100 ms timeout makes the loop recheck exitThread even when no pulse
                    // arrives.
                    lock (oLock) Monitor.Wait(oLock, 100);
                    continue;
                }
                try
                {
                    var frameData = frames[callbackOffset];
                    // Two bytes per pixel whatever the format, so a 640×512 frame gives 655360
                    // bytes.
                    var bytes = new byte[frameData.Width * frameData.Height * 2];
                    fixed (byte* pDestination = bytes)
                    {
                        // Copies straight from the native pointer that the callback stored, so the
                        // SDK buffer is read at this point and not when the frame arrived.
                        Buffer.MemoryCopy(frameData.Value.ToPointer(), pDestination, bytes.Length, bytes.Length);
                    }
                    var grabData = new GrabData
                    {
                        Samples = frameData.Width,
                        Bands = frameData.Height,
                        PixelFormat = pixelFormat,
                        Values = bytes,
                        Milliseconds = GrabTime
                    };
                    // Handlers run on this thread, so a slow handler delays the draining of the
                    // ring.
                    GrabedData?.Invoke(grabData);
                }
                catch (Exception err)
                {
                    // A failing frame is only logged, and the loop goes on with the next slot.
                    Console.WriteLine($"Error during frame processing: {err.Message}");
                }
                finally
                {
                    // This sits in finally so a frame that throws is still consumed and is not
                    // retried forever.
                    callbackOffset = (callbackOffset + 1) % cacheQuantity;
                }

            }
        }

        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            camera.GetAcquisitionFrameRate(out float frameRateMax, out float frameRateMin, out float frameRate);
            return new AcquisitionFrameRate(frameRateMax, frameRateMin, frameRate);
        }

        public override BandBinning GetBandBinning()
        {
            // Binning is fixed at None because nothing is queried from the device.
            return new BandBinning(new List<EnumBinning>() { EnumBinning.None }, EnumBinning.None);
        }

        public override BandDirection GetBandDirection()
        {
            // Only the height flag of the combined flip setting is used here.
            camera.GetFlipDir(out var _, out var heightDirection);
            return new BandDirection(new List<EnumDirection>() { EnumDirection.Normal, EnumDirection.Reverse }, heightDirection);
        }

        public override BandROI GetBandROI()
        {
            return new BandROI();
        }

        public override Bands GetBands()
        {
            camera.GetSize(out int _, out int height);
            // The sensor height is passed for all four Bands arguments.
            return new Bands((uint)height, (uint)height, (uint)height, (uint)height);
        }

        public override ExposureMode GetExposureMode()
        {
            return new ExposureMode(new List<EnumExposureMode>() { EnumExposureMode.Timed }, EnumExposureMode.Timed);
        }

        public override ExposureTime GetExposureTime()
        {
            camera.GetExposureTime(out float exposureTimeMax, out float exposureTimeMin, out float exposureTime);
            // The maximum passed on is the constant 100000, not the exposureTimeMax reported by
            // the SDK.
            return new ExposureTime(100000f, exposureTimeMin, exposureTime);
        }

        public override Gain GetGain()
        {
            camera.GetGain(out float gainMax, out float gainMin, out float gain);
            return new Parms.Gain(gainMax, gainMin, gain);
        }

        public override Parms.PixelFormat GetPixelFormat()
        {
            camera.GetPixelFormat(out var pixelFormat, out var pixelFormats);
            return new Parms.PixelFormat(pixelFormats, pixelFormat);
        }

        public override SampleBinning GetSampleBinning()
        {
            return new SampleBinning(new List<EnumBinning>() { EnumBinning.None }, EnumBinning.None);
        }

        public override SampleDirection GetSampleDirection()
        {
            camera.GetFlipDir(out var widthDirection, out _);
            return new SampleDirection(new List<EnumDirection>() { EnumDirection.Normal, EnumDirection.Reverse }, widthDirection);
        }

        public override Samples GetSamples()
        {
            camera.GetSize(out int width, out int _);
            return new Samples((uint)width, (uint)width, (uint)width, (uint)width);
        }

        public override TriggerActivation GetTriggerActivation()
        {
            return new TriggerActivation(new List<EnumTriggerActivation>() { EnumTriggerActivation.RisingEdge }, EnumTriggerActivation.RisingEdge);
        }

        public override TriggerMode GetTriggerMode()
        {
            // The mode list is the fixed list that the wrapper builds, not one read from the
            // device.
            camera.GetTriggerMode(out var triggerMode, out var triggerModes);
            return new TriggerMode(triggerModes, triggerMode);
        }

        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            var result = camera.SetAcquisitionFrameRate(frameRate);
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                    EnumParamType.AcquisitionFrameRate
                });
            }
            return result;
        }

        public override bool SetBandBinning(EnumBinning binning)
        {
            // Only None is accepted. Nothing is sent to the device, but a match still raises
            // ParamChanged.
            var result = binning == EnumBinning.None;
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                    EnumParamType.BandBinning
                });
            }
            return result;//目前都不支持
        }

        public override bool SetBandDirection(EnumDirection direction)
        {
            var result = camera.SetBandDirection(direction);
            if (result && SyncParamChanged)
            {
                // A band flip also lists BandROI as changed.
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.BandDirection, EnumParamType.BandROI });
            }
            return result;
        }

        public override bool SetBandROI(BandZone bandZone)
        {
            return true;
        }

        public override bool SetExposureMode(EnumExposureMode exposureMode)
        {
            var result = camera.SetExposureMode(exposureMode);
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.ExposureMode });
            }
            return result;
        }

        public override bool SetExposureTime(float exposureTime)
        {
            var result = camera.SetExposureTime(exposureTime);
            // Unlike the other setters, this raises ParamChanged whether the SDK call succeeded or
            // not, and it also lists AcquisitionFrameRate.
            if (SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                    EnumParamType.ExposureTime,
                     EnumParamType.AcquisitionFrameRate
                });
            }
            return result;
        }
        public override bool SetGain(float gain)
        {
            var result = camera.SetGain(gain);
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                    EnumParamType.Gain
                });
            }
            return result;
        }

        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            var result = camera.SetPixelFormat(pixelFormat);
            if (result && SyncParamChanged)
            {
                // A pixel format change also lists AcquisitionFrameRate as changed.
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.PixelFormat, EnumParamType.AcquisitionFrameRate });
            }
            return result;
        }

        public override bool SetSampleBinning(EnumBinning binning)
        {
            var result = binning == EnumBinning.None;
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                    EnumParamType.SampleBinning
                });
            }
            return result;//目前都不支持
        }

        public override bool SetSampleDirection(EnumDirection direction)
        {
            var result = camera.SetSampleDirection(direction);
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                     EnumParamType.SampleDirection
                });
            }
            return result;
        }

        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            // Only RisingEdge is accepted, and nothing is sent to the device.
            var result = triggerActivation == EnumTriggerActivation.RisingEdge;
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.TriggerActivation });
            }
            return result;//目前都不支持  
        }

        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            var result = camera.SetTriggerMode(triggerMode);
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.TriggerMode });
            }
            return result;
        }

        public override bool SoftwareTrigger()
        {
            return camera.SoftwareTrigger();
        }

        public override DigitalShift GetDigitalShift()
        {
            // Digital shift is reported as all zeros without asking the device.
            return new DigitalShift(0, 0, 0);
        }

        public override bool SetDigitalShift(float digitalShift)
        {

            // Any value is accepted and ignored, and ParamChanged is still raised when
            // SyncParamChanged is set.
            var result = true;
            if (result && SyncParamChanged)
            {
                ParamChanged?.Invoke(new EnumParamType[]
                {
                    EnumParamType.DigitalShift
                });
            }
            return result;
        }

        /// <summary>
        /// One ring slot holding the native buffer pointer and the frame size reported by the SDK.
        /// </summary>
        private class FrameData
        {
            public IntPtr Value { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        /// <summary>
        /// Used only for Monitor.Wait and Pulse; the offsets themselves are read and written
        /// outside the lock.
        /// </summary>
        private object oLock = new object();
        private VotCamera.FrameData[] frames = new VotCamera.FrameData[cacheQuantity];
        /// <summary>
        /// Written only by CaptureCallback, and marks the next slot to fill.
        /// </summary>
        private int captureOffset = 0;
        /// <summary>
        /// Written only by CallbackThreadProc, and marks the next slot to copy out.
        /// </summary>
        private int callbackOffset = 0;
        /// <summary>
        /// Ring size: one slot is kept free, so at most 127 frames can wait.
        /// </summary>
        private const int cacheQuantity = 128;
        private Thread callbackThread;
        /// <summary>
        /// Set by StopGrab after the callback is removed, and read by the consumer loop.
        /// </summary>
        private bool exitThread;
    }

}
