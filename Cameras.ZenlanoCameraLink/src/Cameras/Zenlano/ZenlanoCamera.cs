/*
 * Drives one camera through the Zenlano USB driver. OpenCamera initialises the command layer,
 * opens the device, checks its serial number against the enumerated one and sets the readout
 * window; CloseCamera stops any grab, closes the driver and releases the command layer. StartGrab
 * starts the driver stream and a background thread that waits in GetFrame and raises GrabedData
 * per frame, until StopGrab clears the grabbing flag and joins the thread. The getters read the
 * camera through ZenlanoCameraCmdExtern, while exposure mode, pixel format, binning, trigger edge
 * and digital shift are fixed values that no camera call changes. MaxWidth and MaxHeight carry the
 * window reported at open into the size queries.
 */
using Cameras.Parms;
using Cameras.Zenlano.Entitys;
using Cameras.Zenlano.Expands;
using Cameras.ZenlanoCameraLink.Expands;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Cameras.Zenlano
{
    /// <summary>
    /// Driver for a camera whose images and settings both go over its USB driver.
    /// </summary>
    public class ZenlanoCamera : Camera
    {
        /// <summary>
        /// These start as the full 640 by 512 frame that OpenCamera asks for; after each open they
        /// hold the window the camera reported, and GetSamples, GetBands and GetBandROI use them as
        /// limits.
        /// </summary>
        int MaxWidth = 640;
        int MaxHeight = 512;
        /// <summary>
        /// The record this camera was built with; with no record the full frame is kept and the ROI
        /// top is left as the camera reports it.
        /// </summary>
        private readonly BrireToInf inf;
        /// <summary>
        /// Null when the info passed in is not a ZenlanoInfo; OpenCamera reads its Device and
        /// SensorSN.
        /// </summary>
        private readonly ZenlanoInfo senser;
        /// <summary>
        /// Held here so the collector keeps it while the driver may call it.
        /// </summary>
        private readonly ZenlanoComSdk.USBDisconnectCallback disconnectCallback;
        private Thread grabThread;
        /// <summary>
        /// Volatile so that the grab thread sees StopGrab clearing it without a lock.
        /// </summary>
        private volatile bool grabbing;

        /// <summary>
        /// The record is rewritten in place before any open, so OpenCamera later reads the rounded
        /// band values.
        /// </summary>
        public ZenlanoCamera(ICameraInfo senser, BrireToInf inf) : base(senser, inf)
        {
            // The band start and count are rounded down to multiples of 4, the sensor's row step.
            if (inf?.GetBandStart(1) > 0)
            {
                // A start of 103 becomes 103 - 103 % 4 = 100; the test uses the unbinned start,
                // and nothing is rewritten when it is 0 or there is no record.
                const int customer = 4;
                inf.BandStart = Inf.GetBandStart((int)Inf.Binning) - Inf.GetBandStart((int)Inf.Binning) % customer;
            }
            if (inf?.GetBandNumber(1) > 0)
            {
                const int customer = 4;
                // A count of 250 becomes 250 - 250 % 4 = 248.
                inf.BandNumber = Inf.GetBandNumber((int)Inf.Binning) - Inf.GetBandNumber((int)Inf.Binning) % customer;
            }

            this.inf = inf;
            this.senser = senser as ZenlanoInfo;
            // The lambda reads ConnectionLost only when the driver calls it, so handlers added
            // after construction are still reached.
            disconnectCallback = () => ConnectionLost?.Invoke();
        }

        public override event ConnectionLostEvent ConnectionLost;
        public override event GrabedDataEvent GrabedData;
        public override event ParamChangedEvent ParamChanged;

        /// <summary>
        /// param 暂未有扩展
        /// </summary>
        public override void OpenCamera(params IBaseParam[] param)
        {
            if (IsOpen) { return; }
            if (!ZenlanoCameraCmdExtern.Init())
            {
                // A failed Init throws at once, before anything has been opened.
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.COM_INIT));
            }
            // The open counts only when the device then answers with this camera's serial number.
            if (!ZenlanoCameraExtern.OpenDriver(senser.Device)
                || !ZenlanoCameraCmdExtern.GetCamSN(out string sn) || sn != senser.SensorSN)
            {
                // Init is undone before throwing, so a failed open or a serial-number mismatch
                // leaves the command layer released and the camera not open.
                ZenlanoCameraCmdExtern.UnInit();
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.COM_OPEN));
            }
            // Passes the field, not a new lambda, so the delegate the driver calls stays reachable
            // for as long as this camera is.
            ZenlanoCameraExtern.RegisterDisconnect(disconnectCallback);

            // 全屏显示, or only the configured bands at full width.
            int left = 0;
            int top = 0;
            int width = MaxWidth;
            int height = MaxHeight;
            // Only a positive band start narrows the window; with a start of 0 the full size is
            // kept even when a band count is set. A start of 100 and a count of 200 give SetRoi(0,
            // 100, 640, 200).
            if (inf?.GetBandStart(1) > 0)
            {
                top = inf.GetBandStart(1);
                height = inf.GetBandNumber(1);
            }
            ZenlanoCameraCmdExtern.SetRoi(left, top, width, height);
            // The camera may adjust the region; what it reports becomes the limit for the size queries.
            ZenlanoCameraCmdExtern.GetRoi(out left, out top, out width, out height);
            // On a later open the width asked for is this reported width, not 640.
            MaxHeight = height;
            MaxWidth = width;

            // Called last, so when any step above throws the base open does not run.
            base.OpenCamera(param);
        }

        /// <summary>
        /// 断开相机
        /// </summary>
        public override void CloseCamera()
        {
            // The grab is stopped first, so the grab thread has left its loop before the driver
            // closes.
            if (IsGrab) { StopGrab(); }
            ZenlanoCameraExtern.CloseDriver();
            ZenlanoCameraCmdExtern.UnInit();
            base.CloseCamera();
        }

        /// <summary>
        /// 开始抓图
        /// </summary>
        public override void StartGrab()
        {
            // Returns without effect when the camera is not open or is already grabbing.
            if (!IsOpen || IsGrab) { return; }
            // GetWavelength runs only when the record lists fixed wavelengths, and before the
            // stream starts.
            if (inf?.FixedWavelengths?.Length > 0) { GetWavelength(); }
            if (!ZenlanoCameraExtern.Start())
            {
                // Throws before the thread is made, so a failed start leaves no thread and
                // grabbing false.
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.GRAB));
            }
            // Set before the thread starts; otherwise the loop could read false and end at once.
            grabbing = true;
            // A background thread, so a grab left running does not keep the process alive.
            grabThread = new Thread(GrabThreadProc) { IsBackground = true };
            grabThread.Start();
            base.StartGrab();
        }

        /// <summary>
        /// Runs on grabThread, so GrabedData handlers run there and not on the caller's thread;
        /// when GetFrame returns false the loop just tries again.
        /// </summary>
        private void GrabThreadProc()
        {
            while (grabbing)
            {
                // Each frame carries its own window size; every frame is 8-bit mono.
                if (ZenlanoCameraExtern.GetFrame(out ZenlanoCom_HeaderParam header, out byte[] data) && grabbing)
                {
                    // Reached only when grabbing was still true after GetFrame returned, so a
                    // frame that comes in after StopGrab clears the flag is dropped; the data
                    // array is the copy GetFrame made.
                    GrabedData?.Invoke(new GrabData()
                    {
                        Bands = (int)header.WinHeight,
                        Samples = (int)header.WinWidth,
                        Milliseconds = GrabTime,
                        Values = data,
                        PixelFormat = EnumPixelFormat.MONO8
                    });
                }
            }
        }

        /// <summary>
        /// 停止抓图
        /// </summary>
        public override void StopGrab()
        {
            // Cleared first, so the grab thread leaves its loop once its current GetFrame returns.
            grabbing = false;
            if (!ZenlanoCameraExtern.Stop())
            {
                // A failed Stop throws before the join, leaving grabThread set and base.StopGrab
                // not run.
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.STOPGRAB));
            }
            // The join is skipped when StopGrab runs on the grab thread itself, as from a
            // GrabedData handler, since a thread joining itself would wait forever.
            if (grabThread != null && grabThread != Thread.CurrentThread) { grabThread.Join(); }
            grabThread = null;
            base.StopGrab();
        }

        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            if (!ZenlanoCameraCmdExtern.GetFps(out float fps) || !ZenlanoCameraCmdExtern.GetFpsRange(out float max, out float min))
            {
                throw new Exception("Get fps fail");
            }
            // The reading is clamped into the reported range: with a range of 10 to 200, a
            // reported 250 gives 200. GetFpsRange hands back the maximum before the minimum.
            fps = Math.Max(Math.Min(fps, max), min);
            return new AcquisitionFrameRate(max, min, fps);
        }

        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            var result = ZenlanoCameraCmdExtern.SetFps(frameRate);
            // ParamChanged is raised whenever SyncParamChanged is set, even when SetFps returned
            // false; the fixed-value setters below raise it only on success.
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.accquisitionFrameRate); }
            return result;
        }

        public override ExposureMode GetExposureMode()
        {
            EnumExposureMode enumExposure = EnumExposureMode.Off;
            return new ExposureMode(new List<EnumExposureMode> { enumExposure }, enumExposure);
        }

        public override bool SetExposureMode(EnumExposureMode exposureAuto)
        {
            // Only Off is accepted; any other mode returns false without a camera call.
            var result = exposureAuto == EnumExposureMode.Off;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.exposureMode); }
            return result;
        }

        public override ExposureTime GetExposureTime()
        {
            if (!ZenlanoCameraCmdExtern.GetExposureTime(out float exposureTime) || !ZenlanoCameraCmdExtern.GetExposureTimeRange(out float max, out float min))
            {
                throw new Exception("GetExposureTime fail");
            }
            exposureTime = Math.Max(Math.Min(exposureTime, max), min);
            return new ExposureTime(max, min, exposureTime);
        }

        public override bool SetExposureTime(float exposureTime)
        {
            var result = ZenlanoCameraCmdExtern.SetExposureTime(exposureTime);
            // The frame rate is reported as changed along with the exposure time.
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.exposureTime, EnumParamType.accquisitionFrameRate); }
            return result;
        }

        public override Gain GetGain()
        {
            if (!ZenlanoCameraCmdExtern.GetGain(out int gain) || !ZenlanoCameraCmdExtern.GetGainRange(out int max, out int min))
            {
                throw new Exception("GetGain fail");
            }
            return new Gain(max, min, gain);
        }

        public override bool SetGain(float gain)
        {
            // The cast truncates toward zero: 3.7 becomes 3 and -1.5 becomes -1.
            var result = ZenlanoCameraCmdExtern.SetGain((int)gain);
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.analogGain); }
            return result;
        }

        public override PixelFormat GetPixelFormat()
        {
            // MONO8 is the only format offered, the same one the grab loop stamps on every frame.
            EnumPixelFormat enumPixelFormat = EnumPixelFormat.MONO8;
            return new PixelFormat(new List<EnumPixelFormat> { enumPixelFormat }, enumPixelFormat);
        }

        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            var result = pixelFormat == EnumPixelFormat.MONO8;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.pixelFormat); }
            return result;
        }

        public override SampleBinning GetSampleBinning()
        {
            EnumBinning sampleBinning = EnumBinning.Binning1_1;
            return new SampleBinning(new List<EnumBinning> { sampleBinning }, sampleBinning);
        }

        public override bool SetSampleBinning(EnumBinning binning)
        {
            // Only 1:1 is accepted, with no camera call.
            var result = binning == EnumBinning.Binning1_1;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.binning_Pt); }
            return result;
        }

        public override BandBinning GetBandBinning()
        {
            EnumBinning bandBinning = EnumBinning.Binning1_1;
            return new BandBinning(new List<EnumBinning> { bandBinning }, bandBinning);
        }

        public override bool SetBandBinning(EnumBinning binning)
        {
            var result = binning == EnumBinning.Binning1_1;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.binning_AA); }
            return result;
        }

        public override Samples GetSamples()
        {
            if (!ZenlanoCameraCmdExtern.GetWidth(out uint width))
            {
                throw new Exception("GetSamples fail");
            }
            // The upper figure is MaxWidth, so after a narrowed open it is the reported window
            // width rather than 640.
            return new Samples(8, (uint)MaxWidth, 8, width);
        }

        public override Bands GetBands()
        {
            if (!ZenlanoCameraCmdExtern.GetHeight(out var height))
            {
                throw new Exception("GetBands fail");
            }
            // The step of 4 matches the multiple of 4 the constructor rounds band values to.
            return new Bands(1, (uint)MaxHeight, 4, height);
        }

        public override BandROI GetBandROI()
        {
            if (!ZenlanoCameraCmdExtern.GetRoi(out int left, out int top, out int width, out int height))
            {
                throw new Exception("GetBandROI fail");
            }
            // The top is made relative to the configured band start.
            if (inf?.GetBandNumber(1) > 0) { top -= inf.GetBandStart(1); }

            var step = 4;
            var num = 1;
            // The top's first figure is the rows left over: with MaxHeight 200 and a height of 120
            // it is 80. The flag is true only while the height is below MaxHeight. The top is
            // shifted when a band count is set, while OpenCamera narrows the window on the band
            // start.
            return new BandROI(new List<BandZone>
            {
                new BandZone(0, height != MaxHeight, new Parms.Integer(MaxHeight - height, 0, num, top), new Parms.Integer(MaxHeight, step, num, height))
            });
        }

        public override TriggerActivation GetTriggerActivation()
        {
            EnumTriggerActivation enumTriggerActivation = EnumTriggerActivation.RisingEdge;
            return new TriggerActivation(new List<EnumTriggerActivation> { enumTriggerActivation }, enumTriggerActivation);
        }

        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            var result = triggerActivation == EnumTriggerActivation.RisingEdge;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.triggerActivation); }
            return result;
        }

        public override TriggerMode GetTriggerMode()
        {
            var enable = false;
            // enable starts false and is filled in by reference.
            if (!ZenlanoCameraCmdExtern.GetInTriggerEnable(ref enable))
            {
                throw new Exception("GetTriggerMode fail");
            }
            EnumTriggerMode e = enable ? EnumTriggerMode.On : EnumTriggerMode.Off;
            return new TriggerMode(new List<EnumTriggerMode> { EnumTriggerMode.On, EnumTriggerMode.Off }, e);
        }

        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            var result = ZenlanoCameraCmdExtern.SetInTriggerEnable(triggerMode == EnumTriggerMode.On);
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.triggerMode); }
            return result;
        }

        public override SampleDirection GetSampleDirection()
        {
            ZenlanoCameraCmdExtern.GetHFlip(out var hFlip);
            EnumDirection enumDirection = hFlip ? EnumDirection.Reverse : EnumDirection.Forward;
            return new SampleDirection(new List<EnumDirection> { EnumDirection.Forward, EnumDirection.Reverse }, enumDirection);
        }

        public override bool SetSampleDirection(EnumDirection direction)
        {
            // Reverse turns the horizontal flip on and Forward turns it off.
            var result = ZenlanoCameraCmdExtern.SetHFlip(direction == EnumDirection.Reverse);
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.reviewDataDirection); }
            return result;
        }

        public override BandDirection GetBandDirection()
        {
            ZenlanoCameraCmdExtern.GetVFlip(out var vFlip);
            EnumDirection enumDirection = vFlip ? EnumDirection.Reverse : EnumDirection.Forward;
            return new BandDirection(new List<EnumDirection> { EnumDirection.Forward, EnumDirection.Reverse }, enumDirection);
        }

        public override bool SetBandDirection(EnumDirection direction)
        {
            var result = ZenlanoCameraCmdExtern.SetVFlip(direction == EnumDirection.Reverse);
            // A vertical flip is reported as changing both the band region and the band
            // acquisition direction.
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.bandROI, EnumParamType.bandReverseAcq); }
            return result;
        }

        /// <summary>
        /// A software trigger is not supported.
        /// </summary>
        public override bool SoftwareTrigger()
        {
            return false;
        }

        public override DigitalShift GetDigitalShift()
        {
            // Digital shift is fixed at zero.
            return new DigitalShift(0, 0, 0);
        }

        public override bool SetDigitalShift(float digitalShift)
        {
            // Any value is accepted without a camera call, and the result is always true.
            var result = true;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.DigitalShift); }
            return result;
        }
    }
}
