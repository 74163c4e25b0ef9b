using Cameras;
using Cameras.Parms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FS2XCameras
{
    public delegate void CameraOpenedEvent();

    public delegate void CameraClosedEvent();

    /// <summary>
    /// 一台相机（Cameras.Camera 之上）：按帧数采集、工作模式，参数改变时一并报出随之改变的参数。
    /// </summary>
    public class FS2XCamera : IDisposable
    {
        private readonly Camera camera;
        private int grabCount;
        private int grabbedFrames;
        /// <summary>
        /// An int, not a bool, so Interlocked.Exchange can claim and release it. 1 means grabbing.
        /// </summary>
        private int grabbing;

        public FS2XCamera(Camera camera, FS2XCameraInfo info)
        {
            this.camera = camera;
            Info = info;
            camera.GrabedData += Camera_GrabedData;
            camera.GrabStopped += Camera_GrabStopped;
            camera.ConnectionLost += Camera_ConnectionLost;
            camera.ParamChanged += Camera_ParamChanged;
        }

        public FS2XCameraInfo Info { get; }

        public bool IsOpen => camera.IsOpen;

        /// <summary>本次采集尚未结束</summary>
        public bool IsGrab => grabbing == 1;

        /// <summary>当前工作模式</summary>
        public EnumWorkingMode WorkingMode { get; private set; } = EnumWorkingMode.Internal;

        public event ConnectionLostEvent ConnectionLost;

        public event ParamChangedEvent ParamChanged;

        public event GrabedDataEvent GrabedData;

        public event GrabStartedEvent GrabStarted;

        public event GrabStoppedEvent GrabStopped;

        public event CameraOpenedEvent CameraOpened;

        public event CameraClosedEvent CameraClosed;

        public void OpenCamera()
        {
            camera.OpenCamera();
            CameraOpened?.Invoke();
        }

        /// <summary>打开相机并应用保存的参数</summary>
        public void OpenCamera(IBaseParam[] baseParams)
        {
            camera.OpenCamera(baseParams);
            CameraOpened?.Invoke();
        }

        public void CloseCamera()
        {
            // Stopping first makes GrabStopped arrive before CameraClosed.
            if (IsGrab)
                StopGrab();
            camera.CloseCamera();
            CameraClosed?.Invoke();
        }

        /// <summary>
        /// 开始采集 count 帧（0 为不限；CAM 模式下不限），收满后自行停止。frameRate 与 sampleBinning 是相机已设好的帧率与空间合并
        /// （扫描电机按它们走；Cameras 的相机没有电机接口，故此处不再使用）。
        /// </summary>
        public void StartGrab(float frameRate, int count, int sampleBinning)
        {
            // A second call while a grab runs returns without restarting the device or resetting
            // the count.
            if (Interlocked.Exchange(ref grabbing, 1) == 1)
                return;
            // In CAM mode the camera runs free until stopped.
            grabCount = WorkingMode == EnumWorkingMode.CAM ? 0 : count;
            grabbedFrames = 0;
            // Raised before the device starts, so listeners are ready for the first frame.
            GrabStarted?.Invoke();
            try
            {
                camera.StartGrab();
            }
            catch
            {
                // Raises GrabStopped to match the GrabStarted already sent, then rethrows.
                EndGrab();
                throw;
            }
        }

        public void StopGrab()
        {
            if (!IsGrab)
                return;
            try
            {
                // The device may already have stopped on its own. The flag is cleared in finally
                // even if the device stop throws.
                if (camera.IsGrab)
                    camera.StopGrab();
            }
            finally
            {
                EndGrab();
            }
        }

        private void EndGrab()
        {
            // Only the call that flips 1 to 0 raises GrabStopped. A user stop, the device's stop
            // and a lost connection racing each other therefore report it once.
            if (Interlocked.Exchange(ref grabbing, 0) == 1)
                GrabStopped?.Invoke();
        }

        private void Camera_GrabedData(GrabData grabData)
        {
            if (!IsGrab)
                return;
            int frame = Interlocked.Increment(ref grabbedFrames);
            // Frames already in flight after the last one are dropped. With count 3, frames 1 to 3
            // are forwarded, the 3rd starts the stop, and a 4th is ignored.
            if (grabCount > 0 && frame > grabCount)
                return;
            GrabedData?.Invoke(grabData);
            // frame is at least 1, so a count of 0 never matches and the grab runs until stopped.
            if (frame == grabCount)
            {
                // Stopped off the driver's frame thread, which a driver's StopGrab may wait for.
                Task.Run(() => StopGrab());
            }
        }

        private void Camera_GrabStopped()
        {
            EndGrab();
        }

        private void Camera_ConnectionLost()
        {
            EndGrab();
            ConnectionLost?.Invoke();
        }

        private void Camera_ParamChanged(params EnumParamType[] paramTypes)
        {
            var types = paramTypes.ToList();
            // Binning and band window change the band count and the wavelengths; sample binning
            // changes the sample count.
            if (types.Contains(EnumParamType.BandBinning) || types.Contains(EnumParamType.BandROI))
                types.AddRange(new[] { EnumParamType.Bands, EnumParamType.WaveLengthChanges });
            if (types.Contains(EnumParamType.SampleBinning))
                types.Add(EnumParamType.Samples);
            // Example: [BandBinning] becomes [BandBinning, Bands, WaveLengthChanges]. Distinct
            // drops any type the sender already listed.
            ParamChanged?.Invoke(types.Distinct().ToArray());
        }

        /// <summary>
        /// CAM：相机自由采集，直到停止（自动曝光用）；Internal：正常扫描，采满帧数即停。
        /// </summary>
        public bool SetWorkingMode(EnumWorkingMode workingMode)
        {
            if (!IsOpen)
                return false;
            // Only StartGrab reads this, so a change during a grab applies from the next one.
            WorkingMode = workingMode;
            return true;
        }

        /// <summary>是否带电动镜头</summary>
        public bool GetLensSupport() => camera.Inf?.EnableMotor ?? false;

        public Wavelength GetWavelength() => camera.GetWavelength();

        public bool SetPixelFormat(EnumPixelFormat pixelFormat) => camera.SetPixelFormat(pixelFormat);

        public Cameras.Parms.PixelFormat GetPixelFormat() => camera.GetPixelFormat();

        public bool SetExposureTime(float exposureTime) => camera.SetExposureTime(exposureTime);

        public ExposureTime GetExposureTime() => camera.GetExposureTime();

        public bool SetAcquisitionFrameRate(float frameRate) => camera.SetAcquisitionFrameRate(frameRate);

        public AcquisitionFrameRate GetAcquisitionFrameRate() => camera.GetAcquisitionFrameRate();

        public bool SetGain(float gain) => camera.SetGain(gain);

        public Gain GetGain() => camera.GetGain();

        public bool SetBandBinning(EnumBinning binning) => camera.SetBandBinning(binning);

        public BandBinning GetBandBinning() => camera.GetBandBinning();

        public bool SetSampleBinning(EnumBinning binning) => camera.SetSampleBinning(binning);

        public SampleBinning GetSampleBinning() => camera.GetSampleBinning();

        public bool SetBandROI(BandZone bandZone) => camera.SetBandROI(bandZone);

        public BandROI GetBandROI() => camera.GetBandROI();

        public Samples GetSamples() => camera.GetSamples();

        public Bands GetBands() => camera.GetBands();

        public SampleDirection GetSampleDirection() => camera.GetSampleDirection();

        public BandDirection GetBandDirection() => camera.GetBandDirection();

        /// <summary>黑校正快门：On 打开，Off 关闭</summary>
        public bool SetMechanicalShutter(EnumMechanicalShutter mechanicalShutter) => camera.SetMechanicalShutter(mechanicalShutter);

        public void Dispose()
        {
            if (IsOpen)
                CloseCamera();
            // Handlers are removed after the camera is closed and before it is disposed. The
            // Camera given to the constructor is owned and disposed here.
            camera.GrabedData -= Camera_GrabedData;
            camera.GrabStopped -= Camera_GrabStopped;
            camera.ConnectionLost -= Camera_ConnectionLost;
            camera.ParamChanged -= Camera_ParamChanged;
            camera.Dispose();
        }
    }
}
