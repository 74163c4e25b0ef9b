/*
 * Drives a SWIR camera over two channels: ToupcamCameraCmd serial commands for settings such as
 * ROI, exposure, gain and trigger, and a Sapera CameraLink grab through ToupcamCameraLinkExtern
 * for frames. OpenCamera opens the serial port and reads the sensor size and bit depth. It uses
 * them to pick a configuration file, builds the grab object from it and sets the ROI. StartGrab
 * reads the ROI back and grabs at that size, and each frame reaches GrabedData as Mono16. Binning,
 * pixel format and directions are fixed, and every setter raises ParamChanged only when
 * SyncParamChanged is set.
 */
using Cameras.Parms;
using Cameras.ToupcamCameraLink.Entitys;
using Cameras.ToupcamCameraLink.Expands;
using Cameras.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;

namespace Cameras.ToupcamCameraLink
{
    public class ToupcamCameraLinkCamera : Camera
    {
        /// <summary>
        /// This field and camera are both static, so every instance shares one command object and
        /// one grab object. OpenCamera on any instance disposes the ones opened before.
        /// </summary>
        internal static ToupcamCameraLinkExtern cameraLink;

        static global::ToupcamCameraCmd camera;

        BrireToInf inf;

        /// <summary>
        /// Searches only the application base directory for .ccf files. The exact name comes from
        /// sensor size and bit depth; for example, 640, 512 and 14 give swir_640_512_14bit.ccf.
        /// Without that file, the first .ccf in the directory listing is used, and null is returned
        /// when there is none.
        /// </summary>
        string GetCCFPath(int width, int height, int bits)
        {
            var fs = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.ccf", SearchOption.TopDirectoryOnly).ToList();
            var subPath = fs.Where(i => Path.GetFileName(i) == $"swir_{width}_{height}_{bits}bit.ccf").FirstOrDefault();
            //如果未找到对应的分辨率文件，加载第一个
            if(subPath == null && fs.Count > 0) subPath = fs[0];
            return subPath;
        }

        ToupcamCameraLinkInfo cmaerainfo;
        /// <summary>
        /// Rounds the configured band start and band count down to even numbers; for example, a
        /// start of 33 becomes 32 and a count of 101 becomes 100. Each rounding runs only when the
        /// value for binning 1 is above zero. A null inf skips the first check, because the
        /// null-conditional comparison is then false. OpenCamera reads PortNum and Resource from
        /// senser, so it has to be a ToupcamCameraLinkInfo.
        /// </summary>
        public ToupcamCameraLinkCamera(ICameraInfo senser, BrireToInf inf)
            : base(senser, inf)
        {
            //如果配置了谱段起始位置
            if (inf?.GetBandStart(1) > 0)
            {
                int bin = 2;
                inf.BandStart = inf.GetBandStart((int)inf.Binning) - inf.GetBandStart((int)inf.Binning) % bin;
            }
            //如果配置了谱段数量
            if (Inf?.GetBandNumber(1) > 0)
            {
                int bin = 2;
                Inf.BandNumber = Inf.GetBandNumber((int)Inf.Binning) - Inf.GetBandNumber((int)Inf.Binning) % bin;
            }

            this.inf = inf;
            cmaerainfo = senser as ToupcamCameraLinkInfo;
        }

        public override event GrabedDataEvent GrabedData;
        public override event ConnectionLostEvent ConnectionLost;
        public override event ParamChangedEvent ParamChanged;

        /// <summary>
        /// The order matters. The serial link at 115200 baud is opened first, because the size and
        /// bit depth it reports choose the configuration file. The grab object is built from that
        /// file only after the file is confirmed to exist. Old command and grab objects are
        /// disposed before being replaced.
        /// </summary>
        public override void OpenCamera(params IBaseParam[] param)
        {
            camera?.Dispose();
            camera = ToupcamCameraCmd.Init(cmaerainfo.PortNum, 115200);
            camera.GetSize(out int width, out int height);
            int bits = camera.Bitdepth;
            var ccfPath = GetCCFPath(width, height, bits);
            if (string.IsNullOrEmpty(ccfPath) || !File.Exists(ccfPath))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.ERR_CAMERA_CONFIGPATH_NULL_OR_NOFOUND));
            }

            cameraLink?.Dispose();
            cameraLink = new ToupcamCameraLinkExtern(cmaerainfo.Resource, ccfPath);
            cameraLink.EndOfFrameHandler += OnGetGrabData;

            if (camera.IsSupportExpoReadMode) camera.ExpoReadMode = 1;

            int X = 0;
            int Y = 0;
            int Width = width;
            int Height = height;

            // With a configured band count, the ROI keeps the full width but covers only the
            // configured band rows from the configured start; otherwise it spans the whole sensor.
            if (Inf?.GetBandNumber(1) > 0)
            {
                Y = inf.GetBandStart(1);
                Height = Inf.GetBandNumber(1);
            }

            camera.SetRoi(X, Y, Width, Height);
            if (cameraLink == null)
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.ERR_IMAGE_PARSER_FRAME));

            base.OpenCamera(param);
        }

        /// <summary>
        /// Setting cameraLink to null makes later StartGrab and StopGrab calls throw until the
        /// camera is opened again.
        /// </summary>
        public override void CloseCamera()
        {
            camera.Dispose();
            if (cameraLink != null)
            {
                cameraLink.Dispose();
                cameraLink = null;
            }
            base.CloseCamera();
        }

        public override void StartGrab()
        {
            if (cameraLink == null)
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.ERR_SYSTEM_CANNOT_OPEN_DEVICE));
            // The ROI is read back from the camera so that the grab size matches the frames it
            // sends.
            camera.GetRoi(out int X, out int Y, out int w, out int h);
            cameraLink.Start(w, h);
            base.StartGrab();
        }

        /// <summary>
        /// Width becomes the sample count and height the band count. data is the fresh array from
        /// ToBytes and is passed on without another copy. Exceptions thrown by subscribers are
        /// swallowed by the notify handler in ToupcamCameraLinkExtern.
        /// </summary>
        void OnGetGrabData(int width, int height, byte[] data)
        {
            GrabedData?.Invoke(new GrabData() { Bands = height, Samples = width, Milliseconds = GrabTime, Values = data, PixelFormat = EnumPixelFormat.PixelFormat_Mono16 });
        }

        public override void StopGrab()
        {
            if (cameraLink == null)
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.ERR_SYSTEM_STOP_NO_START));
            // Blocks until any frame copy in progress finishes before the transfer is frozen.
            cameraLink.Stop();
            base.StopGrab();
        }

        /// <summary>
        /// 获取采集帧频
        /// </summary>
        /// <returns></returns>
        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            var time = GetExposureTime();
            float max = camera.MaxFrameRate;
            float r = camera.FrameRate;
            // The maximum is the lower of the camera limit and 1,000,000 divided by the exposure
            // value, rounded to two decimals. For exposure 5000 and a camera limit of 400, the
            // maximum is 200, and a current rate of 250 is reported as 200. A current rate of -1
            // stays -1 through the minimum and is then replaced by the maximum.
            max = Math.Min(max, (float)Math.Round(1000000 / time.Value, 2));
            r = Math.Min(r, max);
            if (r == -1) r = max;
            return new Parms.AcquisitionFrameRate(max, 1f, r);
        }

        /// <summary>
        /// 设置采集帧频
        /// </summary>
        /// <param name="frameRate"></param>
        /// <returns></returns>
        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            try
            {
                // The rate is truncated to a whole number before it is sent, so 29.9 becomes 29;
                // any exception from the camera yields false.
                camera.FrameRate = (int)frameRate;
                if (SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.AcquisitionFrameRate });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取曝光时间
        /// </summary>
        /// <returns></returns>
        public override ExposureTime GetExposureTime()
        {
            // The default from the range query is not used; the arguments are passed in the order
            // maximum, minimum, current.
            camera.GetExpoTimeRange(out uint min, out uint max, out uint def);
            uint current = camera.ExpoTime;
            return new ExposureTime(max, min, current);
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        /// <param name="exposureTime"></param>
        /// <returns></returns>
        public override bool SetExposureTime(float exposureTime)
        {
            try
            {
                // Truncated to a whole number. The frame rate change is announced too, because
                // GetAcquisitionFrameRate caps the rate by the exposure.
                camera.ExpoTime = (uint)exposureTime;
                if (SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.ExposureTime, EnumParamType.AcquisitionFrameRate });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取光谱方向降采样
        /// </summary>
        /// <returns></returns>
        public override Parms.SampleBinning GetSampleBinning()
        {
            // Binning is fixed at one in both directions.
            return new Parms.SampleBinning(new List<EnumBinning>() { EnumBinning.One }, EnumBinning.One);
        }

        public override BandBinning GetBandBinning()
        {
            return new BandBinning(new List<EnumBinning>() { EnumBinning.One }, EnumBinning.One);
        }

        public override Parms.PixelFormat GetPixelFormat()
        {
            return new Parms.PixelFormat(new List<EnumPixelFormat>() { EnumPixelFormat.PixelFormat_Mono16 }, EnumPixelFormat.PixelFormat_Mono16);
        }

        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            // Only Mono16 is accepted; other formats return false and send no notice.
            bool r = pixelFormat == EnumPixelFormat.PixelFormat_Mono16;
            if (r && SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.PixelFormat, EnumParamType.AcquisitionFrameRate });
            return r;
        }

        /// <summary>
        /// 获取触发模式
        /// </summary>
        /// <returns></returns>
        public override Parms.TriggerMode GetTriggerMode()
        {
            var mode = camera.TriggerEnabled ? EnumTriggerMode.On : EnumTriggerMode.Off;
            return new Parms.TriggerMode(new List<EnumTriggerMode>() { EnumTriggerMode.Off, EnumTriggerMode.On }, mode);
        }

        /// <summary>
        /// 设置触发模式
        /// </summary>
        /// <param name="triggerMode"></param>
        /// <returns></returns>
        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            // Any nonzero enum value turns triggering on, and zero turns it off.
            bool flg = (uint)triggerMode > 0;

            try
            {
                camera.TriggerEnabled = flg;
                if (SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[1]);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取触发激活方式
        /// </summary>
        /// <returns></returns>
        public override Parms.TriggerActivation GetTriggerActivation()
        {
            var a = EnumTriggerActivation.RisingEdge;
            // Camera values 0 to 3 map to the four activations; any other value is reported as
            // RisingEdge.
            switch (camera.InputActivation)
            {
                case 0: a = EnumTriggerActivation.RisingEdge; break;
                case 1: a = EnumTriggerActivation.FallingEdge; break;
                case 2: a = EnumTriggerActivation.HighLevel; break;
                case 3: a = EnumTriggerActivation.LowLevel; break;
            }
            return new Parms.TriggerActivation(new List<EnumTriggerActivation>() { EnumTriggerActivation.RisingEdge, EnumTriggerActivation.FallingEdge, EnumTriggerActivation.HighLevel, EnumTriggerActivation.LowLevel }, a);
        }

        /// <summary>
        /// 设置触发激活方式
        /// </summary>
        /// <param name="triggerActivation"></param>
        /// <returns></returns>
        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            try
            {
                int a = -1;
                switch (triggerActivation)
                {
                    case EnumTriggerActivation.RisingEdge: a = 0; break;
                    case EnumTriggerActivation.FallingEdge: a = 1; break;
                    case EnumTriggerActivation.HighLevel: a = 2; break;
                    case EnumTriggerActivation.LowLevel: a = 3; break;
                }
                // An activation outside the four known ones leaves the camera unchanged and sends
                // no notice, but still returns true.
                if (a != -1)
                {
                    camera.InputActivation = a;
                    if (SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.TriggerActivation });
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 获取视场角
        /// </summary>
        /// <returns></returns>
        public override Samples GetSamples()
        {
            camera.GetSize(out int width, out int height);
            camera.GetRoi(out int x, out int y, out int w, out int h);
            // Reports the full sensor width and the current ROI width.
            return new Samples(2, (uint)width, 8, (uint)w);
        }

        /// <summary>
        /// 获取总谱段数
        /// </summary>
        /// <returns></returns>
        public override Bands GetBands()
        {
            camera.GetSize(out int width, out int height);
            camera.GetRoi(out int x, out int y, out int w, out int h);
            // Reports the full sensor height and the current ROI height, since bands run along the
            // sensor rows.
            return new Bands(2, (uint)height, 8, (uint)h);
        }

        public override BandROI GetBandROI()
        {
            //获取传感器谱段数
            camera.GetSize(out int width, out int height);
            camera.GetRoi(out int x, out int y, out int w, out int h);
            // With a configured band count, the ROI offset is made relative to the configured band
            // start, so a start of 32 with the ROI at row 32 gives 0. The zone is flagged only
            // when the ROI height differs from the sensor height.
            if (Inf?.GetBandNumber(1) > 0)
            {
                y -= inf.GetBandStart(1);
            }
            return new BandROI(new List<BandZone>() { new BandZone(0, h!=height,new Integer(height-h,0,2,y), new Integer(height, 8, 2, h)) });
        }
        /// <summary>
        /// 获取增益
        /// </summary>
        /// <returns></returns>
        public override Gain GetGain()
        {
            camera.GetCGRange(out int min, out int max, out int def);
            int r;
            // Camera CG 1 maps to gain 1, CG 2 to gain 0, and any other value to gain 2, the
            // reverse of SetGain.
            switch (camera.CG)
            {
                case 1: r = 1; break;
                case 2: r = 0; break;
                default: r = 2; break;
            }
            return new Gain(max, min, r);
        }

        /// <summary>
        /// 设置增益
        /// </summary>
        /// <param name="gain"></param>
        /// <returns></returns>
        public override bool SetGain(float gain)
        {
            try
            {
                int g = 3;
                // Gain 0 sends CG 2, gain 1 sends CG 1, and anything else, including fractions
                // such as 0.5, sends CG 0. CG 0 reads back as gain 2, so SetGain(2) round-trips.
                switch (gain)
                {
                    case 0: g = 2; break;
                    case 1: g = 1; break;
                    default: g = 0; break;
                }
                camera.CG = g;
                if (SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.Gain });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取曝光模式
        /// </summary>
        /// <returns></returns>
        public override ExposureMode GetExposureMode()
        {
            var ex = camera.AutoExposure ? EnumExposureMode.Continuous : EnumExposureMode.Off;
            return new Parms.ExposureMode(new List<EnumExposureMode>() { EnumExposureMode.Off, EnumExposureMode.Continuous }, ex);
        }

        /// <summary>
        /// 设置曝光模式
        /// </summary>
        /// <param name="exposureAuto"></param>
        /// <returns></returns>
        public override bool SetExposureMode(EnumExposureMode exposureAuto)
        {
            bool flg = false;
            // Once is treated like Off, since AutoExposure is a single on or off flag.
            switch (exposureAuto)
            {
                case EnumExposureMode.Off: flg = false; break;
                case EnumExposureMode.Once: flg = false; break;
                case EnumExposureMode.Continuous: flg = true; break;
            }
            try
            {
                camera.AutoExposure = flg;
                if (SyncParamChanged) ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.ExposureAuto });
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取空间正反方向
        /// </summary>
        /// <returns></returns>
        public override SampleDirection GetSampleDirection()
        {
            var df = EnumDirection.Forward;
            return new Parms.SampleDirection(new List<EnumDirection>() { EnumDirection.Forward }, df);
        }

        /// <summary>
        /// 设置空间正反方向
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public override bool SetSampleDirection(EnumDirection direction)
        {
            // Only Forward is accepted; any other direction returns false and sends no notice.
            bool r = direction == EnumDirection.Forward;
            if (r && SyncParamChanged)
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.SampleDirection });
            return r;
        }

        /// <summary>
        /// 获取谱段正反方向
        /// </summary>
        /// <returns></returns>
        public override BandDirection GetBandDirection()
        {
            var df = EnumDirection.Forward;
            return new BandDirection(new List<EnumDirection>() { EnumDirection.Forward }, df);
        }

        /// <summary>
        /// 设置谱段正反方向
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public override bool SetBandDirection(EnumDirection direction)
        {
            // Only Forward is accepted; the notice also lists DetectorOutputMode.
            bool r = direction == EnumDirection.Forward;
            if (r && SyncParamChanged)
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.DetectorOutputMode, EnumParamType.BandDirection });
            return r;
        }

        public override bool SoftwareTrigger()
        {
            // Software triggering is not offered, so the call always reports failure.
            return false;
        }


        /// <summary>
        /// 获取数字偏移
        /// </summary>
        /// <returns></returns>
        public override DigitalShift GetDigitalShift()
        {
            // Digital shift is fixed at zero. SetDigitalShift accepts any value without sending it
            // to the camera and always returns true.
            return new DigitalShift(0, 0, 0);
        }

        public override bool SetDigitalShift(float digitalShift)
        {
            bool r = true;
            if (r && SyncParamChanged)
                ParamChanged?.Invoke(new EnumParamType[] { EnumParamType.DigitalShift });
            return r;
        }
    }
}
