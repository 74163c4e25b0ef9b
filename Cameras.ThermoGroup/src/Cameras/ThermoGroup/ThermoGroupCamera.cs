/*
 * Adapts the thermal line camera to the program's generic Camera interface by delegating to the
 * expands helper. The constructor aligns band start and band count down to multiples of 4 and
 * wires the frame, reconnect and window-mode handlers before anything is opened. OpenCamera links
 * directly when the host and camera share a subnet; otherwise it rewrites the camera's IP and
 * retries the link for up to 15 seconds. It then applies the full-width band window and an
 * exposure of 5000. Each frame callback copies the raw 16-bit buffer into a GrabData event, and
 * setters raise ParamChanged only when they succeed and SyncParamChanged is on.
 */
using Cameras.Parms;
using Cameras.ThermoGroup.Entitys;
using Cameras.ThermoGroup.Expands;
using Cameras.Tools;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Cameras.ThermoGroup
{
    /// <summary>
    /// 泓川
    /// </summary>
    public class ThermoGroupCamera : Camera
    {
        private ThermoGroupCameraExpands camera;
        /// <summary>
        /// Null when the info passed to the constructor is not a ThermoGroupCameraInfo.
        /// </summary>
        private ThermoGroupCameraInfo cameraInfo;

        public override event GrabedDataEvent GrabedData;
        public override event ConnectionLostEvent ConnectionLost;
        public override event ParamChangedEvent ParamChanged;
        public ThermoGroupCamera(ICameraInfo info, BrireToInf inf) : base(info, inf)
        {
            if (inf?.GetBandStart(1) > 0)
            {
                // Rounds the band start down to a multiple of 4, so 130 becomes 128. The check
                // uses binning 1, but the value uses the current binning.
                var stepSize = 1 << 2;
                inf.BandStart = inf.GetBandStart((int)inf.Binning) - inf.GetBandStart((int)inf.Binning) % stepSize;
            }
            // Rounds the band count down the same way through the Inf property, so 510 becomes
            // 508.
            if (Inf?.GetBandNumber(1) > 0)
            {
                var stepSize = 1 << 2;
                Inf.BandNumber = Inf.GetBandNumber((int)Inf.Binning) - Inf.GetBandNumber((int)Inf.Binning) % stepSize;
            }

            // The delegates must be in place before OpenCamera, which registers the reconnect and
            // window-mode callbacks from these fields.
            camera = new ThermoGroupCameraExpands(inf);
            cameraInfo = info as ThermoGroupCameraInfo;
            camera.mNewFrameDelegate = newFrameCome;
            camera.mReconnDelegate = reconnectEventCome;
            camera.mDelegateWindowMode = windowModeEventCome;
        }


        /// <summary>
        /// 打开相机
        /// </summary>
        /// <param name="param"></param>
        public override void OpenCamera(params IBaseParam[] param)
        {
            // Enumerates before linking, so the IP configuration list read in the other branch
            // reflects the current terminals.
            camera.EnumCameras();
            IPHandler ipHandler = new IPHandler();

            // selectIP is supplied by IsInSameSubnet and becomes the new camera address in the
            // other branch.
            if (ipHandler.IsInSameSubnet(cameraInfo.GigE.SysIp, cameraInfo.GigE.SysMask, cameraInfo.GigE.Ip, out string selectIP))
            {
                if (!camera.OpenCamera(cameraInfo.GigE.Ip, 1000))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.OPEN_CAMERA_FAIL));
                }
            }
            else
            {
                var cnt = camera.GetIpCfgs(out GroupSDK.IpV4Cfg[] lst);

                if (cnt > 0)
                {
                    // Finds the camera's entry by comparing addresses in network byte order. Its
                    // address and mask are then replaced with selectIP and the host mask, and the
                    // rest of the entry is kept.
                    var config = lst.FirstOrDefault(i => i.IPAddress == ipHandler.HostToNetworkOrder(cameraInfo.GigE.Ip));
                    config.IPAddress = ipHandler.HostToNetworkOrder(selectIP);
                    config.Subnetmask = ipHandler.HostToNetworkOrder(cameraInfo.GigE.SysMask);

                    if (camera.SetIp(config))
                    {
                        // The stored address is updated immediately, so later reopens in
                        // windowModeEventCome use the new IP.
                        cameraInfo.GigE.Ip = selectIP;

                        bool bOpen = false;
                        DateTime startTime = DateTime.Now;
                        DateTime endTime = startTime.AddSeconds(15);

                        TimeSpan ts;
                        // Each attempt uses a link timeout of 1000 and then pauses 100 ms on
                        // failure. The deadline is checked after each attempt, so at least one try
                        // runs, and the loop stops on the first success or after 15 seconds.
                        do
                        {
                            bOpen = camera.OpenCamera(cameraInfo.GigE.Ip, 1000);
                            if (!bOpen)
                            {
                                System.Threading.Thread.Sleep(100);
                            }

                            if (bOpen)
                            {
                                break;
                            }

                            ts = endTime - DateTime.Now;
                        } while (ts.TotalSeconds > 0);
                    }
                }

                // Covers every failure path in this branch: no configurations, a failed SetIp, or
                // no link before the deadline.
                if (!camera.IsLinked())
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.OPEN_CAMERA_FAIL));
                }
            }

            // Cached offset and height decide the window. Before any SetWindowSize, these are 0
            // and the full height.
            camera.GetOffset(out var offset, out var offsetMax, out var offsetMin, out var offsetInc);

            camera.GetHeight(out var height, out var heightMax, out var heightMin, out var heightInc);

            camera.GetWidth(out var width, out var widthMax, out var widthMin, out var widthInc);

            // The column offset is always 0 and the full width is used; the current height sets the
            // window height.
            camera.SetWindowSize(0, offset, widthMax, height);

            // A fixed exposure of 5000 is applied on every open, which also switches the
            // integration strategy to user-defined.
            if (!camera.SetExposureTime((5000)))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.SET_EXPOSURETIME_FAIL));
            }
            // Reached only once the link and exposure steps have succeeded; the window result is
            // not checked.
            base.OpenCamera(param);
        }
        unsafe private void newFrameCome(uint channel, int intCamTemp, int intFFCCounter, int intCamState, int intStreamType, IntPtr userData)
        {
            // Called by the device for each frame. The frame is fetched through GetFilteredRaw and
            // skipped when no buffer is available.
            var ptr = camera.GetFilteredRaw();
            if (ptr == IntPtr.Zero) return;

            var info = camera.GetCamInfo();
            // Two bytes per pixel for the 16-bit format, so a 640×512 frame copies 655360 bytes.
            // Sizes come from the camera info, not from the callback arguments.
            byte[] bytes = new byte[info.intVideoWidth * info.intVideoHeight * 2];
            fixed (byte* pArr = bytes)
            {
                // The copy gives event handlers their own managed array, independent of the device
                // buffer.
                Buffer.MemoryCopy((void*)ptr, pArr, bytes.Length, bytes.Length);
            }

            GrabData data = new GrabData
            {
                Samples = info.intVideoWidth,
                Bands = info.intVideoHeight,
                PixelFormat = EnumPixelFormat.PIXELTYPE_XZY16,
                Values = bytes,
                Milliseconds = GrabTime
            };

            GrabedData?.Invoke(data);
        }
        private void reconnectEventCome(uint channelIndex, uint recentHeartBeatTick, int state, IntPtr userData)
        {
            // Only logs the state; no reconnection handling happens here.
            Console.WriteLine("Reconnect happen, state=" + state.ToString());
        }

        private void windowModeEventCome(uint intChannelIndex, uint intWindowMode, uint intFullWidth,
        uint intFullHeight, uint intWindowWidth, uint intWindowHeight, uint intWindowOffsetX, uint intWindowOffsetY, IntPtr pUserData)
        {
            // Queued on the thread pool so the callback returns before the link is closed and
            // reopened. Grabbing stays stopped afterwards, and the reopen result is ignored.
            Task.Run(() =>
            {
                if (camera.IsProcessingImage())
                {
                    camera.StopGrab();
                }

                if (camera.IsLinked())
                {
                    camera.CloseCamera();
                    camera.OpenCamera(cameraInfo.GigE.Ip, 1000);
                }
            });
        }

        /// <summary>
        /// 关闭相机
        /// </summary>
        public override void CloseCamera()
        {
            camera.CloseCamera();
            base.CloseCamera();
        }


        /// <summary>
        /// 开始抓帧
        /// </summary>
        public override void StartGrab()
        {
            // Registers the frame delegate that the constructor stored in the helper.
            camera.StartGrab(camera.mNewFrameDelegate);
            base.StartGrab();
        }


        /// <summary>
        /// 停止抓帧
        /// </summary>
        public override void StopGrab()
        {
            camera.StopGrab();

            base.StopGrab();
        }

        #region 参数配置⬇
        /// <summary>
        /// 获取采集帧速率
        /// </summary>
        /// <returns></returns>
        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            // The helper's success flag is ignored. On a failed register read, the camera maximum
            // is reported for both max and value.
            camera.GetAcquisitionFrameRate(out var max, out var min, out var value);
            return new AcquisitionFrameRate(max, min, value);
        }

        /// <summary>
        /// 设置采集帧速率
        /// </summary>
        /// <param name="frameRate">采集帧速率</param>
        /// <returns>成功or失败</returns>
        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            // The frame rate is truncated to an integer, so 29.9 becomes 29.
            var ret = camera.SetAcquisitionFrameRate((int)frameRate);
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.ACQUISITIONFRAMERATE);
            }
            return ret;
        }

        /// <summary>
        /// 获取曝光时间
        /// </summary>
        /// <returns></returns>
        public override ExposureTime GetExposureTime()
        {
            // On a failed read, this returns the range 1 to 1000000 with a value of 0.
            camera.GetExposureTime(out var max, out var min, out var value);
            return new ExposureTime(max, min, value);
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        /// <param name="exposureTime">曝光时间</param>
        /// <returns></returns>
        public override bool SetExposureTime(float exposureTime)
        {
            var ret = camera.SetExposureTime(exposureTime);
            if (ret && SyncParamChanged)
            {
                // Also announces the frame rate, because its maximum is derived from the exposure
                // in GetAcquisitionFrameRate.
                ParamChanged?.Invoke(EnumParamType.EXPOSURETIME, EnumParamType.ACQUISITIONFRAMERATE);
            }
            return ret;
        }

        /// <summary>
        /// 获取波段合并
        /// </summary>
        /// <returns></returns>
        public override BandBinning GetBandBinning()
        {
            // Only binning 1 is offered, and SetBandBinning accepts nothing else.
            return new BandBinning(new() { EnumBinning.BINNING_1 }, EnumBinning.BINNING_1);
        }

        /// <summary>
        /// 设置波段合并
        /// </summary>
        /// <param name="binning">波段合并</param>
        /// <returns></returns>
        public override bool SetBandBinning(EnumBinning binning)
        {
            var ret = binning == EnumBinning.BINNING_1;
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.BANDBINNING);
            }
            return ret;
        }

        /// <summary>
        /// 获取波段方向
        /// </summary>
        /// <returns></returns>
        public override BandDirection GetBandDirection()
        {
            camera.GetBandDirection(out var direction);
            return new BandDirection(new() { EnumDirection.DIRECTION_POSITIVE, EnumDirection.DIRECTION_REVERSE }, direction);
        }

        /// <summary>
        /// 设置波段方向
        /// </summary>
        /// <param name="direction">波段方向</param>
        /// <returns></returns>
        public override bool SetBandDirection(EnumDirection direction)
        {
            var ret = camera.SetBandDirection(direction);
            if (ret && SyncParamChanged)
            {
                // Announces the band ROI as well as the direction.
                ParamChanged?.Invoke(EnumParamType.BANDROI, EnumParamType.BANDDIRECTION);
            }
            return ret;
        }

        /// <summary>
        /// 获取波段区域
        /// </summary>
        /// <returns></returns>
        public override BandROI GetBandROI()
        {
            camera.GetOffset(out var offset, out var offsetMax, out var offsetMin, out var offsetInc);
            camera.GetHeight(out var height, out var heightMax, out var heightMin, out var heightInc);
            // Returns one zone at index 0. The second argument is true whenever the window is
            // narrower than the full height.
            return new BandROI(new() { new BandZone(0, height != heightMax, new Integer(offsetMax, offsetMin, offsetInc, offset), new Integer(heightMax, heightMin, heightInc, height)) });
        }

        /// <summary>
        /// 获取波段数量
        /// </summary>
        /// <returns></returns>
        public override Bands GetBands()
        {
            camera.GetHeight(out var height, out var heightMax, out var heightMin, out var heightInc);
            // Argument order here is increment, max, min, value.
            return new Bands((uint)heightInc, (uint)heightMax, (uint)heightMin, (uint)height);
        }

        /// <summary>
        /// 获取曝光模式
        /// </summary>
        /// <returns></returns>
        public override ExposureMode GetExposureMode()
        {
            // Timed exposure is the only mode, and the setter accepts only it.
            return new ExposureMode(new() { EnumExposureMode.ExposureTimed }, EnumExposureMode.ExposureTimed);
        }

        /// <summary>
        /// 设置曝光模式
        /// </summary>
        /// <param name="exposureMode">曝光模式</param>
        /// <returns></returns>
        public override bool SetExposureMode(EnumExposureMode exposureMode)
        {
            var ret = exposureMode == EnumExposureMode.ExposureTimed;
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.EXPOSURETIME);
            }
            return ret;
        }

        /// <summary>
        /// 获取增益格式
        /// </summary>
        /// <returns></returns>
        public override Gain GetGain()
        {
            // No gain is read from the device: zeros are reported.
            return new Gain(0, 0, 0);
        }

        /// <summary>
        /// 设置增益
        /// </summary>
        /// <param name="gain">增益</param>
        /// <returns></returns>
        public override bool SetGain(float gain)
        {
            // Always succeeds and raises GAIN without changing any device setting.
            var ret = true;
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.GAIN);
            }
            return ret;
        }

        /// <summary>
        /// 获取像素格式
        /// </summary>
        /// <returns></returns>
        public override PixelFormat GetPixelFormat()
        {
            return new PixelFormat(new() { EnumPixelFormat.PIXELTYPE_XZY16 }, EnumPixelFormat.PIXELTYPE_XZY16);
        }

        /// <summary>
        /// 设置像素格式
        /// </summary>
        /// <param name="pixelFormat">像素格式</param>
        /// <returns></returns>
        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            var ret = pixelFormat == EnumPixelFormat.PIXELTYPE_XZY16;
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.PIXELFORMAT);
            }
            return ret;
        }

        /// <summary>
        /// 获取像素合并
        /// </summary>
        /// <returns></returns>
        public override SampleBinning GetSampleBinning()
        {
            return new SampleBinning(new() { EnumBinning.BINNING_1 }, EnumBinning.BINNING_1);
        }

        /// <summary>
        /// 设置像素合并
        /// </summary>
        /// <param name="binning">像素合并</param>
        /// <returns></returns>
        public override bool SetSampleBinning(EnumBinning binning)
        {
            var ret = binning == EnumBinning.BINNING_1;
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.SAMPLEBINNING);
            }
            return ret;
        }

        /// <summary>
        /// 获取像素方向
        /// </summary>
        /// <returns></returns>
        public override SampleDirection GetSampleDirection()
        {
            camera.GetSampleDirection(out var direction);
            return new SampleDirection(new() { EnumDirection.DIRECTION_POSITIVE, EnumDirection.DIRECTION_REVERSE }, direction);
        }

        /// <summary>
        /// 设置像素方向
        /// </summary>
        /// <param name="direction">像素方向</param>
        /// <returns></returns>
        public override bool SetSampleDirection(EnumDirection direction)
        {
            var ret = camera.SetSampleDirection(direction);
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.SAMPLEDIRECTION);
            }
            return ret;
        }

        /// <summary>
        /// 获取像素数量
        /// </summary>
        /// <returns></returns>
        public override Samples GetSamples()
        {
            camera.GetWidth(out var width, out var widthMax, out var widthMin, out var widthInc);
            // Argument order here is max, min, increment, value, unlike Bands.
            return new Samples((uint)widthMax, (uint)widthMin, (uint)widthInc, (uint)width);
        }

        /// <summary>
        /// 获取脉冲方式
        /// </summary>
        /// <returns></returns>
        public override TriggerActivation GetTriggerActivation()
        {
            camera.GetTriggerActivation(out var triggerActivation);
            return new TriggerActivation(new() { EnumTriggerActivation.TriggerActivationFallingEdge, EnumTriggerActivation.TriggerActivationRisingEdge }, triggerActivation);
        }

        /// <summary>
        /// 设置脉冲方式
        /// </summary>
        /// <param name="triggerActivation">脉冲方式</param>
        /// <returns></returns>
        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            var ret = camera.SetTriggerActivation(triggerActivation);
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.TRIGGERACTIVATION);
            }
            return ret;
        }

        /// <summary>
        /// 获取触发模式
        /// </summary>
        /// <returns></returns>
        public override TriggerMode GetTriggerMode()
        {
            camera.GetTriggerMode(out var triggerMode);
            return new TriggerMode(new() { EnumTriggerMode.TriggerModeRising, EnumTriggerMode.TriggerModeLimit }, triggerMode);
        }

        /// <summary>
        /// 设置触发模式
        /// </summary>
        /// <param name="triggerMode">触发模式</param>
        /// <returns></returns>
        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            var ret = camera.SetTriggerMode(triggerMode);
            if (ret && SyncParamChanged)
            {
                // Raises NONE rather than a trigger-specific parameter type.
                ParamChanged?.Invoke(EnumParamType.NONE);
            }
            return ret;
        }

        /// <summary>
        /// 设置软触发
        /// </summary>
        /// <returns></returns>
        public override bool SoftwareTrigger()
        {
            // Software triggering is not offered; this always returns false.
            return false;
        }

        /// <summary>
        /// 获取数字平移
        /// </summary>
        /// <returns></returns>
        public override DigitalShift GetDigitalShift()
        {
            // Same as gain: zeros are reported, and the setter succeeds without any device change.
            return new DigitalShift(0, 0, 0);
        }

        /// <summary>
        /// 设置数字平移
        /// </summary>
        /// <param name="digitalShift">数字平移</param>
        /// <returns></returns>
        public override bool SetDigitalShift(float digitalShift)
        {
            var ret = true;
            if (ret && SyncParamChanged)
            {
                ParamChanged?.Invoke(EnumParamType.DIGITALSHIFT);
            }
            return ret;
        }
        #endregion
    }
}
