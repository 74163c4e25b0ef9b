/*
 * Wraps one GroupSDK device link and the IP-configuration service behind the get/set calls that
 * the camera class uses. Most camera settings follow a read-modify-write cycle: all registers are
 * read into a CAM_REGS struct, the relevant fields are changed, and the whole struct is written
 * back. When the read fails, nothing is written and false is returned. The frame-rate getter
 * depends on the exposure getter, because the frame-rate ceiling is derived from the exposure.
 * Band window state (offset and height) is cached locally after a successful SetWindowSize and is
 * not read back from the device. The three callback fields must be assigned before OpenCamera,
 * which registers them.
 */
using static GroupSDK;
using System;

namespace Cameras.ThermoGroup.Expands
{
    /// <summary>
    /// 泓川相机拓展
    /// </summary>
    public class ThermoGroupCameraExpands
    {
        /// <summary>
        /// Frame callback that the owning camera passes to StartGrab. Holding the delegates in
        /// fields keeps them referenced for as long as this object lives, while the device may call
        /// them.
        /// </summary>
        internal DelegateNewFrame mNewFrameDelegate;
        /// <summary>
        /// Registered on every OpenCamera call, whether or not the link succeeded.
        /// </summary>
        internal DelegateReconnect mReconnDelegate;
        internal DelegateWindowMode mDelegateWindowMode;
        /// <summary>
        /// Band configuration, which may be null (enumeration passes null). When it is null, height
        /// falls back to HeightMax and no band start is added to window offsets.
        /// </summary>
        private BrireToInf inf;
        /// <summary>
        /// Fallback maximum height, used when inf gives no positive band count at binning 1.
        /// </summary>
        const int HeightMax = 512; // 分辨率512
        private MagDevice device = new MagDevice();
        private MagService service = new MagService();
        public ThermoGroupCameraExpands(BrireToInf inf)
        {
            this.inf = inf;
        }

        public void EnumCameras()
        {
            service.IpCfg_EnumCamera();
        }

        public uint GetIpCfgs(out IpV4Cfg[] cfgs)
        {
            // Room for at most 10 configurations. The returned count tells how many leading
            // entries were filled; the remaining entries stay default.
            cfgs = new IpV4Cfg[10];
            return service.IpCfg_GetTerminalList(cfgs, (uint)cfgs.Length);
        }

        public bool SetIp(IpV4Cfg cfg)
        {
            return service.IpCfg_SetIp(cfg);
        }

        public bool OpenCamera(string ip, uint timeout = 1000)
        {
            var ret =  device.LinkCamera(ip, timeout);
            // Callbacks are registered after LinkCamera regardless of its result, so the fields
            // must already hold the delegates.
            SetReConnectCallBack(mReconnDelegate);
            SetWindowModeChangedCallBack(mDelegateWindowMode);
            return ret;
        }

        public void CloseCamera()
        {
            device.DisLinkCamera();
        }

        public bool BlackCalibration()
        {
            return device.TriggerFFC();
        }

        public bool IsProcessingImage()
        {
            return device.IsProcessingImage();
        }

        public bool StartGrab(DelegateNewFrame newFrame)
        {
            // Requests the temperature stream. newFrame is invoked for each frame, and the frame
            // data itself is fetched separately through GetFilteredRaw.
            return device.StartProcessImage(newFrame, STREAM_TYPE.STREAM_TEMPERATURE, IntPtr.Zero);
        }

        public bool SetReConnectCallBack(DelegateReconnect callback)
        {
           return device.SetReConnectCallBack(callback, IntPtr.Zero);
        }

        public void StopGrab()
        {
            device.StopProcessImage();
        }

        public IntPtr GetFilteredRaw()
        {
            return device.GetFilteredRaw();
        }

        public bool IsLinked()
        {
            return device.IsLinked();
        }

        public CAMERA_INFO GetCamInfo()
        {
            return device.GetCamInfo();
        }

        /// <summary>
        /// 获取采集帧速率
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetAcquisitionFrameRate(out int max, out int min, out int value)
        {
            // Starts from the camera's reported maximum fps, with min fixed at 1 and value
            // defaulting to that maximum. These are the outputs left when the register read fails.
            var info = device.GetCamInfo();
            max = info.intMaxFps;
            min = 1;
            value = max;
             // The exposure value1 is needed below to cap the frame rate. Its return value is
             // ignored, so a failed read leaves value1 at 0 and the cap is skipped.
             GetExposureTime(out var max1, out var min1, out var value1);
             

            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // A stored rate of 0 means no user rate is set, so the camera maximum is reported
                // instead.
                value = (int)(cAM_RET.intUserDefinedSensorRates == 0 ? (uint)max : cAM_RET.intUserDefinedSensorRates);
                //采集速率最大计算
                max = value1 > 0 && !float.IsInfinity(value1) ? Math.Min((int)(max1 / value1), max) : max;
                // Before this, max was capped at max1 / exposure whenever exposure is positive and
                // finite. For example, exposure 5000 and intMaxFps 300 give max =
                // min(1000000/5000, 300) = 200, and a stored rate of 250 is then clamped to 200.
                value = Math.Min(value, max);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置采集帧速率
        /// </summary>
        /// <param name="frameRate"></param>
        /// <returns></returns>
        public bool SetAcquisitionFrameRate(int frameRate)
        {
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Only the user-defined sensor rate changes; every other register keeps the value
                // just read.
                cAM_RET.intUserDefinedSensorRates = (uint)frameRate;
                return device.SetCamRegs(cAM_RET);
            }
            return false;
        }

        /// <summary>
        /// 获取曝光时间
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetExposureTime(out float max, out float min, out float value)
        {
            // Fixed range of 1 to 1000000; value stays 0 if the register read fails.
            max =1000000;
            min =1;
            value =0;
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Strategy 1 means the user-defined integration time written by SetExposureTime is
                // used. Otherwise exposure is derived as 1000000 / sensor rate, so 200 fps gives
                // 5000. A rate of 0 gives positive infinity, which GetAcquisitionFrameRate checks
                // for.
                value = cAM_RET.intIntegrationStrategy == 1 ? cAM_RET.fUserDefinedIntegration : Math.Max(1000000f / cAM_RET.intUserDefinedSensorRates, 0f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置宽高模式切割回调函数
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool SetWindowModeChangedCallBack(DelegateWindowMode callback)
        {
            return device.SetWindowModeChangedCallBack(callback);
        }


        #region 偏移值⬇
        /// <summary>
        /// Row offset and window height from the last successful SetWindowSize, stored in window
        /// coordinates without the band start. A Height of 0 means no window has been set yet.
        /// </summary>
        private int Offset { get; set; }

        private int Height { get; set; }

        /// <summary>
        /// 获取高度
        /// </summary>
        /// <param name="height"></param>
        /// <param name="heightMax"></param>
        /// <param name="heightMin"></param>
        /// <param name="heightInc"></param>
        /// <returns></returns>
        public bool GetHeight(out int height, out int heightMax, out int heightMin, out int heightInc)
        {
            // Maximum height is the configured band count at binning 1 when that is positive,
            // otherwise 512. An unset Height reports the full height.
            heightMax = inf?.GetBandNumber(1) > 0 ? inf.GetBandNumber(1) : HeightMax;
            height = Height == 0 ? heightMax : Height;
            heightMin = 16;//最小
            heightInc = 4;//偏移量
            return true;
        }

        /// <summary>
        /// 获取偏移
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="offsetMax"></param>
        /// <param name="offsetMin"></param>
        /// <param name="offsetInc"></param>
        /// <returns></returns>
        public bool GetOffset(out int offset, out int offsetMax, out int offsetMin, out int offsetInc)
        {
            GetHeight(out var height, out var heightMax, out var heightMin, out var heightInc);
            // The offset can range up to the point where only the minimum 16 rows remain (512 - 16
            // = 496) and steps by the height increment.
            offsetMax = heightMax - heightMin;
            offsetMin = 0;
            offsetInc = heightInc;
            // The cached offset is clamped so that offset + height stays within heightMax. For
            // example, heightMax 512, height 256 and a cached Offset of 300 give 256.
            offset = Math.Min(Offset, heightMax - height);

            return true;
        }

        /// <summary>
        /// 设置窗口大小
        /// </summary>
        /// <param name="offsetX">列偏移</param>
        /// <param name="offsetY">行偏移</param>
        /// <param name="width">窗口宽度</param>
        /// <param name="height">窗口高度</param>
        /// <returns></returns>
        public bool SetWindowSize(int offsetX, int offsetY, int width, int height)
        {
            uint line = (uint)offsetY; 
            if (inf?.GetBandNumber(1) > 0)
            {
                line += (uint)inf.GetBandStart(1);
            }

            bool ret = device.SetWindowSize((uint)offsetX, line, (uint)width, (uint)height);
            // Blocks the calling thread for one second after every call, whether it succeeded or
            // not.
            System.Threading.Thread.Sleep(1000);
            if (ret)
            {
                // Values are cached only on success, so GetHeight and GetOffset keep reporting the
                // last window the device accepted.
                Offset = offsetY;
                Height = height;
            }
            return ret;
        }
        #endregion


        /// <summary>
        /// 获取宽度
        /// </summary>
        /// <param name="width"></param>
        /// <param name="widthMax"></param>
        /// <param name="widthMin"></param>
        /// <param name="widthInc"></param>
        /// <returns></returns>
        public bool GetWidth(out int width, out int widthMax, out int widthMin, out int widthInc)
        {
            // Width is not adjustable: current, max, min and increment all equal the video width.
            var info = device.GetCamInfo();
            widthMax = info.intVideoWidth;
            width = widthMax;
            widthMin = widthMax;
            widthInc = widthMax;

            return true;
        }

        /// <summary>
        /// 获取波段方向
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool GetBandDirection(out EnumDirection direction)
        {
            direction = EnumDirection.DIRECTION_POSITIVE;
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // dwFlip acts as two flags. Values 2 and 3 mark band reversal here, while 1 and 3
                // mark sample reversal in GetSampleDirection.
                if (cAM_RET.dwFlip == 2 || cAM_RET.dwFlip == 3)
                {
                    direction = EnumDirection.DIRECTION_REVERSE;
                }
                else
                {
                    direction = EnumDirection.DIRECTION_POSITIVE;
                }
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置波段方向
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool SetBandDirection(EnumDirection direction)
        {
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Only the band flag is toggled and the sample flag is kept (2→0, 3→1, or 0→2,
                // 1→3). Any other dwFlip value is written back unchanged.
                if (direction == EnumDirection.DIRECTION_POSITIVE)
                {
                    if (cAM_RET.dwFlip == 2)
                    {
                        cAM_RET.dwFlip = 0;
                    }
                    else if (cAM_RET.dwFlip == 3)
                    {
                        cAM_RET.dwFlip = 1;
                    }
                }
                else if (cAM_RET.dwFlip == 0)
                {
                    cAM_RET.dwFlip = 2;
                }
                else if (cAM_RET.dwFlip == 1)
                {
                    cAM_RET.dwFlip = 3;
                }

                return device.SetCamRegs(cAM_RET);
            }
            return false;
        }

        /// <summary>
        /// 查询传感器状态
        /// </summary>
        /// <returns></returns>
        public bool GetSensorState()
        {
            int nStatus = 0;
            // The sensor power query uses a timeout argument of 500. A failed query returns false,
            // the same result as a status other than 3.
            var ret = device.QueryPTZState(PTZQuery.PTZQuerySensorPower, ref nStatus, 500);
            if (!ret)
            {
                return ret;
            }

            return nStatus == 3;
        }

        /// <summary>
        /// 获取采样方向
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool GetSampleDirection(out EnumDirection direction)
        {
            direction = EnumDirection.DIRECTION_POSITIVE;
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Values 1 and 3 carry the sample-reversal flag.
                if (cAM_RET.dwFlip == 1 || cAM_RET.dwFlip == 3)
                {
                    direction = EnumDirection.DIRECTION_REVERSE;
                }
                else
                {
                    direction = EnumDirection.DIRECTION_POSITIVE;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置采样方向
        /// </summary>
        /// <param name="direction">采样方向</param>
        /// <returns></returns>
        public bool SetSampleDirection(EnumDirection direction)
        {
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Toggles only the sample flag (1→0, 3→2, or 0→1, 2→3) and keeps band reversal.
                // Other values are written back unchanged.
                if (direction == EnumDirection.DIRECTION_POSITIVE)
                {
                    if (cAM_RET.dwFlip == 1)
                    {
                        cAM_RET.dwFlip = 0;
                    }
                    else if (cAM_RET.dwFlip == 3)
                    {
                        cAM_RET.dwFlip = 2;
                    }
                }
                else if (cAM_RET.dwFlip == 0)
                {
                    cAM_RET.dwFlip = 1;
                }
                else if (cAM_RET.dwFlip == 2)
                {
                    cAM_RET.dwFlip = 3;
                }

                return device.SetCamRegs(cAM_RET);
            }
            return false;
        }
        /// <summary>
        /// 设置曝光时间
        /// </summary>
        /// <param name="exposureTime"></param>
        /// <returns></returns>
        public bool SetExposureTime(float exposureTime)
        {
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Switching the strategy to 1 makes GetExposureTime report this value instead of
                // deriving it from the sensor rate.
                cAM_RET.intIntegrationStrategy = 1;
                cAM_RET.fUserDefinedIntegration = exposureTime;
                return device.SetCamRegs(cAM_RET);
                
            }
            return false;
        }
        /// <summary>
        /// 获取触发模式
        /// </summary>
        /// <param name="triggerMode"></param>
        /// <returns></returns>
        public bool GetTriggerMode(out EnumTriggerMode triggerMode)
        {
            triggerMode = EnumTriggerMode.TriggerModeRising;
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Any op mode other than 0 reads as TriggerModeLimit.
                triggerMode = cAM_RET.intOpMode == 0 ? EnumTriggerMode.TriggerModeRising : EnumTriggerMode.TriggerModeLimit;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置触发模式
        /// </summary>
        /// <param name="triggerMode"></param>
        /// <returns></returns>
        public bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Rising sets op mode 0 with 0 frames per trigger; any other mode sets op mode 1
                // with one frame per trigger.
                if (triggerMode == EnumTriggerMode.TriggerModeRising)
                {
                    cAM_RET.intFramesPerTrigger = 0;
                    cAM_RET.intOpMode = 0;
                }
                else
                {
                    cAM_RET.intFramesPerTrigger = 1;
                    cAM_RET.intOpMode = 1;
                }
                return device.SetCamRegs(cAM_RET);
            }
            return false;
        }
        /// <summary>
        /// 获取触发方式
        /// </summary>
        /// <param name="triggerActivation"></param>
        /// <returns></returns>
        public bool GetTriggerActivation(out EnumTriggerActivation triggerActivation)
        {
            triggerActivation = EnumTriggerActivation.TriggerActivationRisingEdge;
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                // Any nonzero custom parameter 1 reads as falling edge. The setter writes 0 for
                // rising and 1 for anything else.
                triggerActivation = cAM_RET.intCustomPara1 == 0 ? EnumTriggerActivation.TriggerActivationRisingEdge : EnumTriggerActivation.TriggerActivationFallingEdge;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置触发方式
        /// </summary>
        /// <param name="triggerActivation"></param>
        /// <returns></returns>
        public bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            CAM_REGS cAM_RET = new CAM_REGS();
            if (device.ReadCamRegs(ref cAM_RET))
            {
                cAM_RET.intCustomPara1 = triggerActivation == EnumTriggerActivation.TriggerActivationRisingEdge ? 0 : 1;
                return device.SetCamRegs(cAM_RET);
            }
            return false;
        }
    }
}
