/*
 * Drives a mono area-scan camera through two channels: a frame-grabber link
 * (ZenlanoCameraLinkExtern) that delivers image frames, and the serial command SDK via
 * ZenlanoCameraCmdExtern for settings. OpenCamera builds the link from a .ccf config file, opens
 * the serial channel, and sets the capture region. The region it reads back becomes MaxWidth and
 * MaxHeight, which later getters report as limits. Frames arrive through the link's
 * EndOfFrameHandler and are re-raised as GrabedData. Settings the hardware lacks are faked with
 * single fixed values. Setters raise ParamChanged when SyncParamChanged is set.
 */
using Cameras.Parms;
using Cameras.ZenlanoCameraLink.Entitys;
using Cameras.ZenlanoCameraLink.Expands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cameras.ZenlanoCameraLink
{
    public class ZenlanoCameraLinkCamera : Camera
    {
        string configPath;
        /// <summary>
        /// Finds the first *.ccf file in the application base directory on first use and caches it.
        /// If none exists the field stays null, so each later access searches again.
        /// </summary>
        internal string ConfigPath
        {
            get
            {
                if (string.IsNullOrEmpty(configPath))
                {
                    configPath = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.ccf", SearchOption.TopDirectoryOnly).FirstOrDefault();
                }
                return configPath;
            }
        }
        /// <summary>
        /// link
        /// </summary>
        internal static ZenlanoCameraLinkExtern cameraLink = null;
        /// <summary>
        /// Defaults until OpenCamera replaces them with the region the camera reports after SetRoi.
        /// The sample, band and band-ROI getters use them as upper bounds.
        /// </summary>
        int MaxWidth = 640;
        int MaxHeight = 512;
        private readonly BrireToInf inf;
        private readonly ZenlanoCameraLinkInfo senser;

        public ZenlanoCameraLinkCamera(ICameraInfo senser, BrireToInf inf) : base(senser, inf)
        {
            // Rounds the configured band start and band count down to a multiple of 4, read at the
            // current Binning. For example, a start of 13 becomes 12 and a count of 130 becomes
            // 128. This happens only when the value at binning 1 is positive.
            if (inf?.GetBandStart(1) > 0)
            {
                const int customer = 4;
                inf.BandStart = Inf.GetBandStart((int)Inf.Binning) - Inf.GetBandStart((int)Inf.Binning) % customer;
            }
            if (inf?.GetBandNumber(1) > 0)
            {
                const int customer = 4;
                inf.BandNumber = Inf.GetBandNumber((int)Inf.Binning) - Inf.GetBandNumber((int)Inf.Binning) % customer;
            }

            this.inf = inf;
            this.senser = senser as ZenlanoCameraLinkInfo;
        }

        public override event ConnectionLostEvent ConnectionLost;
        public override event GrabedDataEvent GrabedData;
        public override event ParamChangedEvent ParamChanged;

        /// <summary>
        /// 连接相机
        /// </summary>
        internal void InitLink()
        {
            // The link is static, so it is shared by every instance. Opening any camera disposes
            // the previous link and replaces it.
            cameraLink?.Dispose();
            cameraLink = new ZenlanoCameraLinkExtern(senser.Resource, ConfigPath);
            // Every completed frame from the grabber is forwarded to OnGetGrabData.
            cameraLink.EndOfFrameHandler += OnGetGrabData;
        }

        /// <summary>
        /// param 暂未有扩展
        /// </summary>
        /// <param name="param"></param>
        public override void OpenCamera(params IBaseParam[] param)
        {
            // Order matters here. The config file must exist before the link is built. The serial
            // channel must be initialised, opened and started before any region command is sent.
            // Each failing step throws with its own error code, except StartCOM, which reuses
            // COM_OPEN.
            if (IsOpen) { return; }
            if (string.IsNullOrEmpty(ConfigPath) || !File.Exists(ConfigPath))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.CONFIGPATH));
            }

            InitLink();
            if (!ZenlanoCameraCmdExtern.Init())
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.COM_INIT));
            }
            if (!ZenlanoCameraCmdExtern.OpenCOM(senser.Device))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.COM_OPEN));
            }
            if (!ZenlanoCameraCmdExtern.StartCOM())
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.COM_OPEN));
            }

            // 全屏显示
            int left = 0;
            int top = 0;
            // The region defaults to the link's full frame. When a band start is configured, only
            // the rows from that start for the configured band count are captured, e.g. start 12
            // and count 128 gives top 12 and height 128.
            int width = cameraLink.Width;
            int height = cameraLink.Height;
            if (inf?.GetBandStart(1) > 0)
            {
                top = inf.GetBandStart(1);
                height = inf.GetBandNumber(1);
            }
            ZenlanoCameraCmdExtern.SetRoi(left, top, width, height);
            // The region is read back, not assumed. The camera may adjust it, and the accepted
            // values become MaxWidth and MaxHeight.
            ZenlanoCameraCmdExtern.GetRoi(out left, out top, out width, out height);

            // 更新宽高
            MaxHeight = height;
            MaxWidth = width;

            base.OpenCamera(param);
        }

        /// <summary>
        /// 断开相机
        /// </summary>
        public override void CloseCamera()
        {
            // Shuts down in reverse of OpenCamera: the serial channel is stopped, closed and
            // uninitialised before the shared link is disposed.
            ZenlanoCameraCmdExtern.StopCOM();
            ZenlanoCameraCmdExtern.CloseCOM();
            ZenlanoCameraCmdExtern.UnInit();

            if (cameraLink != null)
            {
                cameraLink.Dispose();
                cameraLink = null;
            }
            base.CloseCamera();
        }

        /// <summary>
        /// 开始抓图
        /// </summary>
        public override void StartGrab()
        {
            if (!IsOpen || IsGrab) { return; }
            if (cameraLink == null)
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.GRAB));
            }

            try
            {
                // Wavelengths are refreshed before grabbing only when fixed wavelengths are
                // configured.
                if (inf?.FixedWavelengths?.Length > 0) { GetWavelength(); }

                // The current camera region sizes the grabber's acquisition, so region changes
                // made while stopped take effect on the next start. Any failure here, including in
                // GetWavelength, is rethrown with the GRAB code and the original as the inner
                // exception.
                ZenlanoCameraCmdExtern.GetRoi(out int left, out int top, out int width, out int height);
                cameraLink.Start(width, height);
                base.StartGrab();
            }
            catch (Exception ex)
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.GRAB), ex);
            }
        }

        private void OnGetGrabData(byte[] data)
        {
            // Frame size comes from the link's own Width and Height, not from the camera region.
            // Data is always labelled MONO8, the only format GetPixelFormat offers.
            GrabedData?.Invoke(new GrabData()
            {
                Bands = cameraLink.Height,
                Samples = cameraLink.Width,
                Milliseconds = GrabTime,
                Values = data,
                PixelFormat = EnumPixelFormat.MONO8
            });
        }

        /// <summary>
        /// 停止抓图
        /// </summary>
        public override void StopGrab()
        {
            if (cameraLink == null)
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.STOPGRAB));
            }
            try
            {
                // The grabber is stopped before the base state is updated. If Stop throws,
                // base.StopGrab is skipped and the GRAB_STOP error wraps the cause.
                cameraLink.Stop();
                base.StopGrab();
            }
            catch (Exception ex)
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.STOPGRAB), ex);
            }
        }

        /// <summary>
        /// fps
        /// </summary>
        /// <returns></returns>
        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            if (!ZenlanoCameraCmdExtern.GetFps(out float fps))
            {
                throw new Exception("Get fps fail");
            }
            if (!ZenlanoCameraCmdExtern.GetFpsRange(out float max, out float min))
            {
                throw new Exception("Get fpsRange fail");
            }
            // The reported rate is clamped into the device range. For example, 120 with a range of
            // 1 to 100 is reported as 100.
            fps = Math.Max(Math.Min(fps, max), min);

            return new AcquisitionFrameRate(max, min, fps);
        }

        /// <summary>
        /// exposure
        /// </summary>
        /// <returns></returns>
        public override ExposureMode GetExposureMode()
        {
            EnumExposureMode enumExposure = EnumExposureMode.Off;
            return new ExposureMode(new List<EnumExposureMode> { enumExposure }, enumExposure);
        }

        /// <summary>
        /// exposure time
        /// </summary>
        /// <returns></returns>
        public override ExposureTime GetExposureTime()
        {
            if (!ZenlanoCameraCmdExtern.GetExposureTime(out float exposureTime))
            {
                throw new Exception("GetExposureTime fail");
            }
            if (!ZenlanoCameraCmdExtern.GetExposureTimeRange(out float max, out float min))
            {
                throw new Exception("GetExposureTimeRange fail");
            }

            // Clamped the same way as the frame rate, so callers never see a current value outside
            // [min, max].
            exposureTime = Math.Max(Math.Min(exposureTime, max), min);

            return new ExposureTime(max, min, exposureTime);
        }

        /// <summary>
        /// gain
        /// </summary>
        /// <returns></returns>
        public override Gain GetGain()
        {
            if (!ZenlanoCameraCmdExtern.GetGain(out int gain))
            {
                throw new Exception("GetExposureTime fail");
            }
            if (!ZenlanoCameraCmdExtern.GetGainRange(out int max, out int min))
            {
                throw new Exception("GetExposureTimeRange fail");
            }

            // Unlike frame rate and exposure, gain is passed through without clamping.
            return new Gain(max, min, gain);
        }

        /// <summary>
        /// 像素格式
        /// </summary>
        public override PixelFormat GetPixelFormat()
        {
            EnumPixelFormat enumPixelFormat = EnumPixelFormat.MONO8;
            return new PixelFormat(new List<EnumPixelFormat> { enumPixelFormat }, enumPixelFormat);
        }

        /// <summary>
        /// 获取像素合并 1-1 2-2 4-4
        /// </summary>
        public override SampleBinning GetSampleBinning()
        {
            EnumBinning sampleBinning = EnumBinning.Binning1_1;
            return new SampleBinning(new List<EnumBinning> { sampleBinning }, sampleBinning);
        }

        /// <summary>
        /// 获取宽度
        /// </summary>
        public override Samples GetSamples()
        {
            if (!ZenlanoCameraCmdExtern.GetWidth(out uint width))
            {
                throw new Exception("GetSamples fail");
            }

            // The current width comes live from the camera, while the upper bound is the width
            // captured at open time.
            return new Samples(8, (uint)MaxWidth, 8, width);
        }

        public override BandBinning GetBandBinning()
        {
            EnumBinning bandBinning = EnumBinning.Binning1_1;
            return new BandBinning(new List<EnumBinning> { bandBinning }, bandBinning);
        }

        public override Bands GetBands()
        {
            if (!ZenlanoCameraCmdExtern.GetHeight(out var height))
            {
                throw new Exception("GetBands fail");
            }

            // Same pattern as GetSamples: a live height against the height fixed by OpenCamera.
            return new Bands(1, (uint)MaxHeight, 4, height);
        }

        public override BandROI GetBandROI()
        {
            if (!ZenlanoCameraCmdExtern.GetRoi(out int left, out int top, out int width, out int height))
            {
                throw new Exception("GetBandROI fail");
            }

            // When a band range is configured, top is made relative to the band start. For
            // example, start 12 and camera top 20 report an offset of 8.
            if (inf?.GetBandNumber(1) > 0) { top -= inf.GetBandStart(1); }

            var step = 4;
            var num = 1;
            // The zone counts as active only when the height differs from MaxHeight. The offset's
            // range is MaxHeight minus the current height, so a full-height region allows an
            // offset of 0 only.
            return new BandROI(new List<BandZone>
            {
                new BandZone(0, height != MaxHeight , new Parms.Integer(MaxHeight - height, 0, num, top), new Parms.Integer(MaxHeight, step, num ,height) )
            });
        }

        /// <summary>
        /// 获取触发极性
        /// </summary>
        /// <returns></returns>
        public override TriggerActivation GetTriggerActivation()
        {
            EnumTriggerActivation enumTriggerActivation = EnumTriggerActivation.RisingEdge;
            return new TriggerActivation(new List<EnumTriggerActivation> { enumTriggerActivation }, enumTriggerActivation);
        }

        /// <summary>
        /// 获取触发模式
        /// </summary>
        /// <returns></returns>
        public override TriggerMode GetTriggerMode()
        {
            var enable = false;
            // `enable` is preset to false because the helper passes it by ref. The trigger is
            // reported as On or Off from the camera's flag.
            if (!ZenlanoCameraCmdExtern.GetInTriggerEnable(ref enable))
            {
                throw new Exception("GetTriggerMode fail");
            }
            EnumTriggerMode e = enable ? EnumTriggerMode.On : EnumTriggerMode.Off;
            return new TriggerMode(new List<EnumTriggerMode> { EnumTriggerMode.On, EnumTriggerMode.Off }, e);
        }

        /// <summary>
        ///  设置帧率
        /// </summary>
        /// <param name="frameRate"></param>
        /// <returns></returns>
        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            // ParamChanged fires whether or not the SDK accepted the value. Listeners re-read the
            // camera to learn the actual rate.
            var result = ZenlanoCameraCmdExtern.SetFps(frameRate);
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.accquisitionFrameRate); }
            return result;
        }

        /// <summary>
        /// 设置曝光模式
        /// </summary>
        /// <param name="exposureAuto">非自动模式</param>
        /// <returns></returns>
        public override bool SetExposureMode(EnumExposureMode exposureAuto)
        {
            // Nothing is sent to the camera. Only manual exposure (Off) is accepted, and any other
            // mode returns false.
            var result = exposureAuto == EnumExposureMode.Off;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.exposureMode); }
            return result;
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        /// <param name="exposureTime"></param>
        /// <returns></returns>
        public override bool SetExposureTime(float exposureTime)
        {
            var result = ZenlanoCameraCmdExtern.SetExposureTime(exposureTime);
            // Listeners are told that both exposure time and frame rate changed, so they re-read
            // both after an exposure change.
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.exposureTime, EnumParamType.accquisitionFrameRate); }
            return result;
        }

        /// <summary>
        /// 设置增益
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        public override bool SetGain(float gain)
        {
            // The float gain is truncated toward zero before sending, e.g. 3.7 becomes 3.
            var result = ZenlanoCameraCmdExtern.SetGain((int)gain);
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.analogGain); }
            return result;
        }

        /// <summary>
        /// 设置像素
        /// </summary>
        /// <param name="pixelFormat"></param>
        /// <returns></returns>
        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            var result = pixelFormat == EnumPixelFormat.MONO8;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.pixelFormat); }
            return result;
        }

        /// <summary>
        /// 设置波段合并
        /// </summary>
        /// <param name="binning"></param>
        /// <returns></returns>
        public override bool SetSampleBinning(EnumBinning binning)
        {
            // Only 1x1 binning is accepted. Unlike the other setters, ParamChanged fires even when
            // the request is rejected.
            var result = binning == EnumBinning.Binning1_1;
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.binning_Pt); }
            return result;
        }

        public override bool SetBandBinning(EnumBinning binning)
        {
            var result = binning == EnumBinning.Binning1_1;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.binning_AA); }
            return result;
        }

        /// <summary>
        /// 设置触发极性
        /// </summary>
        /// <param name="triggerActivation"></param>
        /// <returns></returns>
        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            var result = triggerActivation == EnumTriggerActivation.RisingEdge;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.triggerActivation); }
            return result;
        }

        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            var result = ZenlanoCameraCmdExtern.SetInTriggerEnable(triggerMode == EnumTriggerMode.On);
            if (SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.triggerMode); }
            return result;
        }

        /// <summary>
        /// 获取波段翻转
        /// </summary>
        /// <returns></returns>
        public override SampleDirection GetSampleDirection()
        {
            // The helper's result is ignored. A failed read leaves hFlip false, which reports
            // Forward.
            ZenlanoCameraCmdExtern.GetHFlip(out var hFlip);
            EnumDirection enumDirection = hFlip ? EnumDirection.Reverse : EnumDirection.Forward;
            return new SampleDirection(new List<EnumDirection> { EnumDirection.Forward, EnumDirection.Reverse }, enumDirection);
        }

        /// <summary>
        /// 设置波段翻转
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public override bool SetSampleDirection(EnumDirection direction)
        {
            // Reverse maps to the camera's horizontal flip and Forward clears it.
            var result = ZenlanoCameraCmdExtern.SetHFlip(direction == EnumDirection.Reverse);
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.reviewDataDirection); }
            return result;
        }

        /// <summary>
        /// 获取 横向采集反转
        /// </summary>
        /// <returns></returns>
        public override BandDirection GetBandDirection()
        {
            // Same as GetSampleDirection, but uses the vertical flip. A failed read reports
            // Forward.
            ZenlanoCameraCmdExtern.GetVFlip(out var vFlip);
            EnumDirection enumDirection = vFlip ? EnumDirection.Reverse : EnumDirection.Forward;
            return new BandDirection(new List<EnumDirection> { EnumDirection.Forward, EnumDirection.Reverse }, enumDirection);
        }

        /// <summary>
        /// 设置 横向采集反转
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public override bool SetBandDirection(EnumDirection direction)
        {
            var result = ZenlanoCameraCmdExtern.SetVFlip(direction == EnumDirection.Reverse);
            // Listeners are told the band ROI changed as well as the direction, so both are
            // re-read together.
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.bandROI, EnumParamType.bandReverseAcq); }
            return result;
        }

        /// <summary>
        /// 软件触发
        /// </summary>
        /// <returns></returns>
        public override bool SoftwareTrigger()
        {
            // No software trigger is issued and false is always returned.
            return false;
        }

        /// <summary>
        /// 获取通道偏移值
        /// </summary>
        /// <returns></returns>
        public override DigitalShift GetDigitalShift()
        {
            // Offset is fixed at zero for value and range. SetDigitalShift accepts any value
            // without sending it.
            return new DigitalShift(0, 0, 0);
        }

        /// <summary>
        /// 设置通道偏移值
        /// </summary>
        /// <param name="digitalShift"></param>
        /// <returns></returns>
        public override bool SetDigitalShift(float digitalShift)
        {
            var result = true;
            if (result && SyncParamChanged) { ParamChanged?.Invoke(EnumParamType.DigitalShift); }
            return result;
        }
    }
}
