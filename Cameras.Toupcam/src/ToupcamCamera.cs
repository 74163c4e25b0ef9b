/*
 * Adapts a native Toupcam wrapper (`camera`) to the `Camera` base class. `OpenCamera` configures
 * the device in a fixed order and leaves pull mode started but paused. `StartGrab` sizes the frame
 * buffers, starts a callback thread and a capture thread, and then unpauses the camera. The two
 * threads share a 128-slot ring of unmanaged buffers through `captureOffset`, `callbackOffset` and
 * pulses on `oLock`. `StopGrab` pauses the camera, joins both threads and frees the buffers.
 * Getters read from the wrapper and clamp values into range; setters write to it and, on success,
 * raise `InternalParamChanged` with every parameter whose reading may have changed. Driver error
 * and disconnect events reach `ConnectionLost` through `timer`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using Cameras.Structs;
using Cameras.Parms;
using Cameras.Tools;

namespace Cameras.Toupcam
{
    public partial class ToupcamCamera : Camera
    {
        /// <summary>
        /// Created stopped. `DelegateEventCallback` arms it to run `Disconnect` once on a
        /// thread-pool thread, so `ConnectionLost` is raised outside the driver's event callback.
        /// </summary>
        private Timer timer;
        private ToupcamCameraInfo cameraInfo;
        /// <summary>
        /// Resolved once from the sensor model. Its flags and optional initial values decide which
        /// extra settings `OpenCamera` applies and how many zones `GetBandROI` builds.
        /// </summary>
        private readonly ToupcamModelOption modelOption;

        /// <summary>
        /// One ring slot. `Value` is an unmanaged buffer of `globalGrabDataLength` bytes that is
        /// reused across frames, and `Head` is the frame info from the last successful `WaitImage`
        /// into that buffer.
        /// </summary>
        private class FrameData
        {
            public ToupcamExtern.FrameInfoV4 Head { get; set; }
            public IntPtr Value { get; set; }
        }

        /// <summary>
        /// 获取帧数据线程
        /// </summary>
        private Thread CaptureThread;

        /// <summary>
        /// 回调帧数据线程
        /// </summary>
        private Thread CallbackThread;

        /// <summary>
        /// 线程退出指示
        /// </summary>
        private bool ExitThread;

        /// <summary>
        /// Ring size; `OpenCamera` sets the backend deque to a quarter of it (32). Only the capture
        /// thread writes `captureOffset`, and it reads `callbackOffset` to detect a full ring.
        /// `StartGrab` and `ReleaseFrameBuffers` reset both offsets to 0.
        /// </summary>
        private const int cacheQuantity = 128;
        private FrameData[] frames = new FrameData[cacheQuantity];

        /// <summary>
        /// 获取偏移
        /// </summary>
        private int captureOffset;

        /// <summary>
        /// 回调偏移
        /// </summary>
        private int callbackOffset;

        internal ToupcamCameraExtern camera;
        /// <summary>
        /// Monitor that the capture thread pulses after each stored frame, waking any thread
        /// waiting on it.
        /// </summary>
        private object oLock = new object();
        /// <summary>
        /// Band ROI zones, built lazily by `GetBandROI` and cleared by every `OpenCamera`, so their
        /// limits are re-read from the newly opened sensor.
        /// </summary>
        private readonly List<BandZone> zones = new List<BandZone>();
        private EnumPixelFormat globalPixelFormat;
        /// <summary>
        /// Byte size of each ring buffer. `StartGrab` sets it and `ReleaseFrameBuffers` sets it
        /// back to 0.
        /// </summary>
        private int globalGrabDataLength;

        public ToupcamCamera(ICameraInfo cameraInfo) : base(cameraInfo)
        {
            // `as` yields null when the info is not a `ToupcamCameraInfo`, and that null is passed
            // on to `Resolve` and to the wrapper.
            this.cameraInfo = cameraInfo as ToupcamCameraInfo;
            modelOption = ToupcamModelOption.Resolve(this.cameraInfo?.SensorModel);
            // Due time and period are both `Infinite`, so the timer stays idle until
            // `timer.Change` arms it.
            timer = new Timer(Disconnect, null, Timeout.Infinite, Timeout.Infinite);
            camera = new ToupcamCameraExtern(this.cameraInfo, modelOption);

            ICameraWaveLength cameraWaveLength = _inf.ToCameraWaveLength();
            // Binning and the divided increment are both floored at 1, so the modulo below never
            // divides by zero. Example: `HeightInc` 8 with binning 2 gives a step of 4, which
            // turns `BandStart` 10 into 8 and `BandNumber` 37 into 36.
            int binning = Math.Max(1, cameraWaveLength.Binning);
            int heightInc = Math.Max(1, camera.HeightInc / binning);
            // Keep persisted band values aligned to the camera's native height increment.
            cameraWaveLength.BandStart -= cameraWaveLength.BandStart % heightInc;
            cameraWaveLength.BandNumber -= cameraWaveLength.BandNumber % heightInc;
        }

        /// <summary>
        /// 采集数据事件
        /// </summary>
        public override event GrabedDataEvent GrabedData;
        /// <summary>
        /// 连接丢失事件
        /// </summary>
        public override event ConnectionLostEvent ConnectionLost;
        /// <summary>
        /// 参数改变事件
        /// </summary>
        protected override event ParamChangedEvent InternalParamChanged;

        /// <summary>
        /// 连接相机
        /// </summary>
        public override void OpenCamera()
        {
            CheckCameraInfo();

            // Clears the zones so `GetBandROI` rebuilds them from this open's sensor size.
            zones.Clear();

            // Every required step that reports failure throws the same not-connected error, and
            // the catch then closes the native handle. The optional steps (auto exposure off,
            // overclock, bin mode, black level, shutter settings, binning) ignore their results.
            try
            {
                if (camera == null)
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                if (!camera.OpenmCamera())
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                if (!camera.SetBandWidth(100))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                if (!camera.SetSizeIndex(0))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                // `globalPixelFormat` holds the format last read by `StartGrab`, or the enum
                // default before any grab.
                if (!camera.SetRGBType(this.globalPixelFormat, null, null))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                // 128 / 4 = 32 frames.
                if (!camera.SetBackendDequeLength(cacheQuantity / 4))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                camera.SetAutoExpoEnable(EnumExposureMode.Off);

                // Overclock is written only when the maximum can be read and is above zero.
                if (camera.GetOverclockMax(out var overclockMax) && overclockMax > 0)
                {
                    camera.SetOverclockMax(overclockMax);
                }
                // 激活竖翻转
                if (!camera.SetUpsideDown(true))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                // `SetMode(false)` is called only when the model option asks for it and the mode
                // currently reads true.
                if (modelOption.EnsureBinModeOnOpen && camera.GetMode(out var binModelActivated))
                {
                    if (binModelActivated)
                    {
                        camera.SetMode(false);
                    }
                }


                // Black level is only ever lowered. Example: a reading of 20 with an initial value
                // of 10 sets it to 10, while a reading of 5 is left as it is.
                if (modelOption.InitialBlackLevel != null &&
                    camera.GetBlackLevel(out var blackLevel))
                {
                    if (blackLevel > modelOption.InitialBlackLevel)
                    {
                        camera.SetBlackLevel(modelOption.InitialBlackLevel.Value);
                    }
                }

                if (modelOption.InitialShutterEffect != null)
                {
                    camera.SetShutterEffect(modelOption.InitialShutterEffect.Value);
                }

                if (modelOption.InitialShutterMode != null)
                {
                    camera.SetShutterMode(modelOption.InitialShutterMode.Value);
                }

                // With a fixed wavelength count, vertical binning is `Zoom4`, which is also what
                // `GetBandBinning` reports in that case.
                if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
                {
                    camera.SetVerticalBinning(EnumBinning.Zoom4, null, null);
                }
                else
                {
                    camera.SetVerticalBinning(EnumBinning.None, null, null);
                }
               
                camera.SetHorizontalBinning(EnumBinning.None, null, null);

                // Sensor size is read after both binnings are set and is passed straight into
                // `SetROI`, cast to unsigned.
                camera.GetSensorSize(out var x, out var widthMax, out var horizontalBinning, out var y, out var heightMax, out var heightSensor, out var verticalBinning);

                if (!camera.SetROI((uint)horizontalBinning, (uint)verticalBinning, (uint)x, (uint)y, (uint)widthMax, (uint)heightMax, (uint)heightSensor))
                {
                    throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
                }

                // `StartPush` leaves pull mode paused; frames flow only after `StartGrab` unpauses
                // it.
                StartPush();

                base.OpenCamera();
            }
            catch (Exception ex)
            {
                // Any failure closes, disposes and nulls the native handle so the next
                // `OpenCamera` starts from scratch. The rethrown exception carries only the
                // message.
                camera.toupcam?.Close();
                camera.toupcam?.Dispose();
                camera.toupcam = null;
                throw new Exception(ex.Message);
            }
        }

        private bool StartPush()
        {
            // Pull mode delivers driver events to `DelegateEventCallback`. The method stops at the
            // first failing step and returns false. Setters also reach it through
            // `PrivateStartPush`.
            if (!camera.toupcam.StartPullModeWithCallback(DelegateEventCallback))
            {
                return false;
            }

            // Paused straight after starting, so no frames arrive before the grab threads exist.
            if (!camera.Pause(true))
            {
                return false;
            }

            if (!camera.SetDebouncerTime(50))
            {
                return false;
            }

            return true;
        }

        private bool StopPush()
        {
            // Returns true when there is no native handle to stop.
            return camera.toupcam?.Stop() ?? true;
        }

        /// <summary>
        /// 开始采集
        /// </summary>
        public override void StartGrab()
        {
            // Format and size are read first because they fix the ring buffer size. Either read
            // failing throws before any thread starts.
            if (!camera.GetPixelFormat(out this.globalPixelFormat))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.ApplyParamObtainFail));
            }

            if (!camera.GetSize(out var imageWidth, out var imageHeight))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.ApplyParamObtainFail));
            }

            if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
            {
                GetWavelength();
            }

            ExitThread = false;
            captureOffset = callbackOffset = 0;
            // Two bytes per pixel whatever the format. For example, 2048 × 256 gives 1,048,576
            // bytes per slot.
            this.globalGrabDataLength = imageWidth * imageHeight * 2;

            // The callback thread starts before the capture thread, and the camera is unpaused
            // only after both run.
            this.CallbackThread = new Thread(this.CallbackThreadProc) { Priority = ThreadPriority.Highest };
            this.CallbackThread.Start();
            this.CaptureThread = new Thread(this.CaptureThreadProc) { Priority = ThreadPriority.Highest };
            this.CaptureThread.Start();

            camera.Pause(false);
            base.StartGrab();
        }

        /// <summary>
        /// 停止采集
        /// </summary>
        public override void StopGrab()
        {
            try
            {
                // Pausing first stops the driver from delivering frames. The joins then wait until
                // neither thread touches the buffers, and only after that are they freed. The
                // capture thread notices `ExitThread` only between iterations, so a join can take
                // up to the 1100 ms `WaitImage` timeout.
                camera.Pause(true);

                ExitThread = true;
                this.CaptureThread.Join();
                this.CallbackThread.Join();

                ReleaseFrameBuffers();

                base.StopGrab();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void CaptureThreadProc()
        {
            while (!ExitThread)
            {
                try
                {
                    // A full ring waits for the callback thread, so unread slots are not
                    // overwritten; the driver keeps the frames meanwhile.
                    if ((captureOffset + 1) % cacheQuantity == callbackOffset)
                    {
                        // Example: with `callbackOffset` 0 and `captureOffset` 127 the ring counts
                        // as full. One slot always stays empty, so at most 127 frames are pending,
                        // and equal offsets mean the ring is empty.
                        Thread.Sleep(1);
                        continue;
                    }
                    // A slot's buffer is allocated on first use and kept until
                    // `ReleaseFrameBuffers`. A size change therefore takes effect only after a
                    // stop and restart.
                    if (frames[captureOffset] == null)
                    {
                        frames[captureOffset] = new FrameData
                        {
                            Value = Marshal.AllocHGlobal(globalGrabDataLength),
                        };
                    }
                    // `WaitImage` waits up to 1100 ms and writes the pixels into `ptr`. The header
                    // is stored and the offset advanced only on success.
                    IntPtr ptr = frames[captureOffset].Value;
                    // 判断是否获取成功
                    if (camera.toupcam.WaitImage(1100, ptr, 0, 0, 0, out var pFrameInfo))
                    {
                        frames[captureOffset].Head = pFrameInfo;
                        // The write index wraps around at 128.
                        captureOffset = (captureOffset + 1) % cacheQuantity;
                        // `Monitor.Pulse` requires holding the lock, hence the `lock` around it.
                        lock (oLock)
                        {
                            Monitor.Pulse(oLock);
                        }
                    }
                    else
                    {
                        // After a timeout or failure the thread sleeps briefly, then rechecks
                        // `ExitThread` and retries the same slot.
                        Thread.Sleep(10);
                    }
                }
                catch
                {
                    // Exceptions are swallowed and the loop continues, so the thread ends only
                    // through `ExitThread`.
                    ;
                }
            }
        }

        private void ReleaseFrameBuffers()
        {
            // Only `StopGrab` calls this, after both threads are joined. It frees every allocated
            // slot, then replaces the array and resets the offsets and length, so the next
            // `StartGrab` allocates buffers at its own size.
            foreach (var frame in frames)
            {
                if (frame != null && frame.Value != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(frame.Value);
                    frame.Value = IntPtr.Zero;
                }
            }

            frames = new FrameData[cacheQuantity];
            captureOffset = 0;
            callbackOffset = 0;
            globalGrabDataLength = 0;
        }

        private void DelegateEventCallback(ToupcamExtern.eEVENT nEvent)
        {
            // Events are ignored while there is no native handle.
            if (camera.toupcam != null)
            {
                switch (nEvent)
                {
                    case ToupcamExtern.eEVENT.EVENT_EXPOSURE:
                    case ToupcamExtern.eEVENT.EVENT_TEMPTINT:
                    case ToupcamExtern.eEVENT.EVENT_CHROME:
                    case ToupcamExtern.eEVENT.EVENT_IMAGE:
                    case ToupcamExtern.eEVENT.EVENT_STILLIMAGE:
                        break;
                    case ToupcamExtern.eEVENT.EVENT_ERROR:
                    case ToupcamExtern.eEVENT.EVENT_DISCONNECTED:
                        // `Change(0, -1)` runs `Disconnect` once, immediately, with no repeat.
                        // Another error event arms it again.
                        timer.Change(0, -1);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 关闭相机
        /// </summary>
        public override void CloseCamera()
        {
            try
            {
                // While grabbing, the driver's pull mode is stopped before the threads are joined.
                // Every exception is swallowed, so closing never throws.
                if (IsGrab)
                {
                    StopPush();
                    StopGrab();
                }

                camera.toupcam?.Close();
                camera.toupcam?.Dispose();
                camera.toupcam = null;
                base.CloseCamera();
            }
            catch
            {
                ;
            }
        }

        private void Disconnect(object obj)
        {
            ConnectionLost?.Invoke();
        }

        /// <summary>
        /// 获取帧率
        /// </summary>
        public override AcquisitionFrameRate GetAcquisitionFrameRate()
        {
            // This flag bit selects between two frame-rate APIs. The first reports a maximum that
            // depends on the current exposure, taken clamped from `GetExposureTime`, plus the
            // driver's minimum and current rate. The second derives the maximum and current speed
            // from the current trigger and exposure, and reports 0 as the minimum.
            if ((cameraInfo.CameraFlag & 0x4000000000UL) == 0x4000000000UL)
            {
                // 真帧率相机
                ExposureTime exposureTime = GetExposureTime();
                // The cast to `uint` drops any fractional part of the exposure.
                camera.GetFrameRateMax((uint)exposureTime.Value, out float framerateMax);
                camera.GetFrameRateMin(out float framerateMin);
                camera.GetFrameRate(framerateMax, out var framerate);

                return new AcquisitionFrameRate(framerateMax, framerateMin, framerate);
            }
            else
            {
                // 假帧率相机
                camera.GetExpoTime(out var currentExposureTime);
                camera.GetTrigger(out var currentTrigger);
                camera.GetFrameRateSpeedMax(currentTrigger, currentExposureTime, out var framerateMax);
                camera.GetFrameRateSpeed(currentTrigger, currentExposureTime, out var framerate);
                return new AcquisitionFrameRate(framerateMax, 0, framerate);
            }
        }

        /// <summary>
        /// 获取曝光时间
        /// </summary>
        public override ExposureTime GetExposureTime()
        {
            // The reading is clamped into the range. Example: a range of 10–1,000,000 with a
            // reading of 5 reports 5 as 10.
            camera.GetExpTimeRange(out var exposureTimeMin, out var exposureTimeMax, out _);
            camera.GetExpoTime(out var exposureTime);
            exposureTime = Math.Max(exposureTimeMin, exposureTime);
            exposureTime = Math.Min(exposureTimeMax, exposureTime);
            return new ExposureTime(exposureTimeMax, exposureTimeMin, exposureTime);
        }

        /// <summary>
        /// 获取像素格式
        /// </summary>
        public override Parms.PixelFormat GetPixelFormat()
        {
            // The result of reading the support list is ignored; only a failure to read the
            // current format throws.
            camera.GetPixelFormatSupportList(out var pixelFormatSupportList);
            if (!camera.GetPixelFormat(out var pixelFormat))
            {
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.QueryParametersFail));
            }

            return new Parms.PixelFormat(pixelFormatSupportList, pixelFormat);
        }

        /// <summary>
        /// 获取图像二值化模式
        /// </summary>
        public override SampleBinning GetSampleBinning()
        {
            camera.GetHorizontalBinning(out var binning, out var binnings, out _, out _);
            return new SampleBinning(binnings, binning);
        }

        /// <summary>
        /// 获取行分辨率
        /// </summary>
        public override Samples GetSamples()
        {
            camera.GetSensorSize(out _, out var widthMax, out _, out _, out _, out _, out _);
            camera.GetSize(out var imageWidth, out var imageHeight);

            return new Samples(
                (uint)camera.HeightInc,
                (uint)widthMax,
                (uint)camera.HeightMin,
                (uint)imageWidth);
        }

        /// <summary>
        /// 获取波段二值化模式
        /// </summary>
        public override BandBinning GetBandBinning()
        {
            // With a fixed wavelength count, `Zoom4` is the only option reported, matching what
            // `OpenCamera` sets.
            if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
            {
                return new BandBinning(new List<EnumBinning>() { EnumBinning.Zoom4 }, EnumBinning.Zoom4);
            }

            camera.GetVerticalBinning(out var binning, out var binnings, out _, out _);
            return new BandBinning(binnings, binning);
        }

        /// <summary>
        /// 获取波段数
        /// </summary>
        public override Bands GetBands()
        {
            if (_inf?.ToCameraWaveLengthByFixedCount() > 0)
            {
                // All four values equal the fixed count, so the band count cannot be changed in
                // this mode.
                int value = _inf.ToCameraWaveLengthByFixedCount();
                return new Bands((uint)value,(uint)value,(uint)value,(uint)value);
            }

            camera.GetSensorSize(out _, out _, out _, out _, out var heightMax, out _, out _);
            camera.GetSize(out var imageWidth, out var imageHeight);
            return new Bands(
                (uint)camera.HeightInc,
                (uint)heightMax,
                (uint)camera.HeightMin,
                (uint)imageHeight);
        }

        /// <summary>
        /// 获取区域感兴趣
        /// </summary>
        public override BandROI GetBandROI()
        {
            List<BandZone> list;

            // Zones are built once per open, all disabled. Offset runs from 0 to `heightMax −
            // HeightMin` with value 0, and size runs from `HeightMin` to `heightMax` with value
            // `heightMax`. Example: `heightMax` 1200 and `HeightMin` 16 give an offset up to 1184
            // and a size from 16 to 1200, defaulting to 1200.
            if (zones.Count == 0)
            {
                camera.GetSensorSize(out _, out _, out _, out _, out var heightMax, out _, out _);
                var maxOffset = heightMax;
                var minOffset = camera.HeightMin;
                var incOffset = camera.HeightInc;
                var maxSize = maxOffset - Math.Max(0, minOffset);
                for (int i = 0; i < modelOption.BandRoiZoneCount; i++)
                {
                    zones.Add(new BandZone(i, false, new Integer(maxSize, 0, incOffset, 0), new Integer(maxOffset, minOffset, incOffset, maxOffset)));
                }
            }

            // Returns copies, so edits made by the caller do not change `zones`.
            list = new List<BandZone>();

            foreach (var item in zones)
            {
                list.Add(new BandZone(item.Index, item.Enable, new Integer(item.Offset.Max, item.Offset.Min, item.Offset.Inc, item.Offset.Value), new Integer(item.Size.Max, item.Size.Min, item.Size.Inc, item.Size.Value)));
            }

            return new BandROI(list);
        }

        /// <summary>
        /// 获取触发信号
        /// </summary>
        public override TriggerActivation GetTriggerActivation()
        {
            camera.GetTriggerActivation(out var triggerActivationSupportList, out var value);

            return new TriggerActivation(triggerActivationSupportList, value);
        }

        /// <summary>
        /// 获取触发模式
        /// </summary>
        public override TriggerMode GetTriggerMode()
        {
            camera.GetTriggerMode(out var triggerModeSupportList, out var value);

            return new TriggerMode(triggerModeSupportList, value);
        }

        /// <summary>
        /// 获取增益
        /// </summary>
        public override Gain GetGain()
        {
            // Uses conversion gain and its range when the camera reports support for it; otherwise
            // it uses exposure gain and that gain's own range.
            camera.GetConversionGainRange(out var gainMin, out var gainMax, out var isConversionGain);
            float value;

            if (isConversionGain)
            {
                camera.GetConversionGain(out value);
            }
            else
            {
                camera.GetExpoGainRange(out gainMin, out gainMax);
                camera.GetExpoGain(out value);
            }

            // Clamped into whichever range was chosen above.
            value = Math.Max(gainMin, Math.Min(value, gainMax));

            return new Parms.Gain(gainMax, gainMin, value);
        }

        /// <summary>
        /// 设置增益
        /// </summary>
        public override bool SetGain(float gain)
        {
            // The same support check as `GetGain` picks the target. The non-conversion path writes
            // the same exposure gain as `SetDigitalShift`.
            camera.GetConversionGainRange(out var gainMin, out var gainMax, out var isConversionGain);
            bool rel;
            if (isConversionGain)
            {
                rel = camera.SetConversionGain(gain);
            }
            else
            {
                rel = camera.SetExpoGain(gain);
            }

            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.Gain);
            }

            return rel;
        }

        /// <summary>
        /// 设置帧率
        /// </summary>
        public override bool SetAcquisitionFrameRate(float frameRate)
        {
            bool rel = false;
            // The same flag bit as in `GetAcquisitionFrameRate` picks the matching setter.
            if ((cameraInfo.CameraFlag & 0x4000000000UL) == 0x4000000000UL)
            {
                rel = camera.SetFrameRate(frameRate);
            }
            else
            {
                rel = camera.SetFrameRateSpeed(frameRate);
            }

            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.AcquisitionFrameRate);
            }

            return rel;
        }

        /// <summary>
        /// 设置曝光时间
        /// </summary>
        public override bool SetExposureTime(float exposureTime)
        {
            // The value is truncated to whole units. `AcquisitionFrameRate` is raised too because
            // `GetAcquisitionFrameRate` derives its limits from exposure.
            bool rel = camera.SetExpoTime((uint)exposureTime);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.ExposureTime, EnumParamType.AcquisitionFrameRate);
            }
            return rel;
        }

        /// <summary>
        /// 设置像素格式
        /// </summary>
        public override bool SetPixelFormat(EnumPixelFormat pixelFormat)
        {
            // Hands the wrapper `PrivateStartPush` and `PrivateStopPush` as delegates.
            bool rel = camera.SetPixelFormat(pixelFormat, PrivateStartPush, PrivateStopPush);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.PixelFormat, EnumParamType.AcquisitionFrameRate);
            }
            return rel;
        }

        /// <summary>
        /// 设置触发方式
        /// </summary>
        public override bool SetTriggerActivation(EnumTriggerActivation triggerActivation)
        {
            bool rel = camera.SetTriggerActivation(triggerActivation);

            if (rel)
            {
                // Raises `TriggerMode`, not a separate activation parameter.
                InternalParamChanged?.Invoke(EnumParamType.TriggerMode);
            }

            return rel;
        }

        /// <summary>
        /// 设置使用触发
        /// </summary>
        public override bool SetTriggerMode(EnumTriggerMode triggerMode)
        {
            bool rel = camera.SetTriggerMode(triggerMode);
            if (rel)
            {
                // A trigger change raises the frame-rate and software-trigger parameters, since
                // both are read per trigger state.
                InternalParamChanged?.Invoke(EnumParamType.AcquisitionFrameRate, EnumParamType.SoftwareTrigger);
            }
            return rel;
        }

        /// <summary>
        /// 获取曝光模式
        /// </summary>
        public override ExposureMode GetExposureMode()
        {
            camera.GetAutoExpoEnable(out var value);

            return new ExposureMode(
                new List<EnumExposureMode> { EnumExposureMode.Off, EnumExposureMode.On },
                value);
        }

        /// <summary>
        /// 设置曝光模式
        /// </summary>
        public override bool SetExposureMode(EnumExposureMode exposureAuto)
        {
            bool rel = camera.SetAutoExpoEnable(exposureAuto);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.ExposureAuto);
            }
            return rel;
        }

        /// <summary>
        /// 获取行扫描方向
        /// </summary>
        public override SampleDirection GetSampleDirection()
        {
            camera.GetHFlip(out var isHFlip);
            // Reverse maps to horizontal flip on, Forward to off.
            var value = isHFlip ? EnumDirection.Reverse : EnumDirection.Forward;
            return new SampleDirection(new List<EnumDirection>() { EnumDirection.Forward, EnumDirection.Reverse }, value);
        }

        /// <summary>
        /// 设置行扫描方向
        /// </summary>
        public override bool SetSampleDirection(EnumDirection direction)
        {
            bool isHFlip = direction == EnumDirection.Reverse;
            var rel = camera.SetHFlip(isHFlip);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.ReverseX);
            }
            return rel;
        }

        /// <summary>
        /// 获取波段扫描方向
        /// </summary>
        public override BandDirection GetBandDirection()
        {
            camera.GetVFlip(out var isVFlip);
            var value = isVFlip ? EnumDirection.Reverse : EnumDirection.Forward;
            return new BandDirection(new List<EnumDirection>() { EnumDirection.Forward, EnumDirection.Reverse }, value);
        }

        /// <summary>
        /// 设置波段扫描方向
        /// </summary>
        public override bool SetBandDirection(EnumDirection direction)
        {
            bool isVFlip = direction == EnumDirection.Reverse;
            var rel = camera.SetVFlip(isVFlip);
            if (rel)
            {
                // Besides `ReverseY`, `Height` is also raised.
                InternalParamChanged?.Invoke(EnumParamType.ReverseY, EnumParamType.Height);
            }
            return rel;
        }

        /// <summary>
        /// 软触发
        /// </summary>
        public override bool SoftwareTrigger()
        {
            // Returns false without touching the camera unless this flag bit is set.
            if ((cameraInfo.CameraFlag & 0x80000UL) != 0x80000UL)
            {
                return false;
            }
            return camera.SoftwareTrigger();
        }
        /// <summary>
        /// 获取数字量
        /// </summary>
        public override DigitalShift GetDigitalShift()
        {
            // Reads the same exposure gain and range as the non-conversion path of `GetGain`,
            // clamped the same way.
            camera.GetExpoGainRange(out var digitalShiftMin, out var digitalShiftMax);
            camera.GetExpoGain(out var value);
            value = Math.Max(digitalShiftMin, Math.Min(value, digitalShiftMax));
            return new DigitalShift(digitalShiftMax, digitalShiftMin, value);
        }

        /// <summary>
        /// 设置数字量
        /// </summary>
        public override bool SetDigitalShift(float digitalShift)
        {
            // Writes the same exposure gain that `SetGain` uses when conversion gain is absent.
            var rel = camera.SetExpoGain(digitalShift);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.DigitalShift);
            }
            return rel;
        }

        /// <summary>
        /// 写入相机信息
        /// </summary>
        public bool WriteMemoryByCameraInfo(StructCameraInfo deviceInfo)
        {
            // Thin pass-throughs to the wrapper's memory read and write calls.
            return camera.WriteMemoryByCameraInfo(deviceInfo);
        }

        /// <summary>
        /// 写入波长信息
        /// </summary>
        public bool WriteMemoryByWaveLength(StructCameraWaveLength waveLength)
        {
            return camera.WriteMemoryByWaveLength(waveLength);
        }

        /// <summary>
        /// 读取相机信息
        /// </summary>
        public StructCameraInfo ReadMemoryByCameraInfo()
        {
            return camera.ReadMemoryByDeviceInfo();
        }

        /// <summary>
        /// 读取波长信息
        /// </summary>
        public StructCameraWaveLength ReadMemoryByWaveLength()
        {
            return camera.ReadMemoryByWaveLength();
        }

        public override BinningMode GetBinningMode()
        {
            camera.GetHorizontalBinning(out _, out _, out var mode, out var modes);
            return new BinningMode(modes, mode);
        }

        public override bool SetBinningMode(EnumBinningMode binningMode)
        {
            // Succeeds without writing when the mode is already active. It changes the mode only
            // when the mode is in the supported list, keeping the current binning value and
            // passing the push delegates. Any other mode returns false and raises no event.
            camera.GetHorizontalBinning(out var value, out var _, out var mode, out var modes);
            bool rel = false;
            if (mode == binningMode)
            {
                rel = true;
            }
            else if (modes.Contains(binningMode))
            {
                rel = camera.SetHorizontalBinning(value, new Func<bool>(PrivateStartPush), new Func<bool>(PrivateStopPush), binningMode);
            }

            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.BinningMode);
            }
            return rel;
        }

        public override AutoExposureTimeUpperLimit GetAutoExposureTimeUpperLimit()
        {
            camera.GetMaxAutoExpoTimeAGain(out var max, out var min);
            camera.GetAutoExpoRange(out var value);
            return new AutoExposureTimeUpperLimit(max, min, value);
        }

        public override bool SetAutoExposureTimeUpperLimit(float autoExposureTimeUpperLimit)
        {
            // Truncated to whole units before writing.
            bool rel = camera.SetAutoExpoRange((uint)autoExposureTimeUpperLimit);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.AutoExposure);
            }
            return rel;
        }

        public override MechanicalShutter GetMechanicalShutter()
        {
            camera.GetMechanicalShutter(out var value, out var list);
            return new MechanicalShutter(list, value);
        }

        public override bool SetMechanicalShutter(EnumMechanicalShutter mechanicalShutter)
        {
            bool rel = camera.SetMechanicalShutter(mechanicalShutter);
            if (rel)
            {
                // Raises `AcquisitionFrameRateEnable` on success.
                InternalParamChanged?.Invoke(EnumParamType.AcquisitionFrameRateEnable);
            }
            return rel;
        }

        public override Rotate GetRotate()
        {
            camera.GetRotate(out var value);
            // Always offers all four rotations, whatever the device supports.
            return new Rotate(new List<EnumRotate>() { EnumRotate.R0, EnumRotate.R90, EnumRotate.R180, EnumRotate.R270 }, value);
        }

        public override bool SetRotate(EnumRotate rotate)
        {
            bool rel = camera.SetRotate(rotate);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.RotateAngle);
            }
            return rel;
        }

        public override UserSet GetUserSetSelector()
        {
            return camera.GetUserSetSelector();
        }

        public override bool SetUserSetSelector(EnumUserSet userSet)
        {
            bool rel = camera.SetUserSetSelector(userSet);
            if (rel)
            {
                InternalParamChanged?.Invoke(EnumParamType.UserSetSelector);
            }
            return rel;
        }

        public override bool GetUsetSetLoad()
        {
            return camera.GetUsetSetLoad();
        }

        public override bool SetUsetSetSave()
        {
            return camera.SetUsetSetSave();
        }

        /// <summary>
        /// These wrappers give `StartPush` and `StopPush` the `Func&lt;bool&gt;` shape that the
        /// wrapper setters take.
        /// </summary>
        private bool PrivateStartPush()
        {
            return StartPush();
        }

        private bool PrivateStopPush()
        {
            return StopPush();
        }
    }
}
