/*
 * Base class that turns a driver subclass into one camera object. It holds the open and grab
 * state, times the current grab, passes driver parameter notices on to ParamChanged, and derives
 * wavelengths from the calibration record. Two open paths meet here. OpenCamera() either marks the
 * camera open or hands off to a driver's OpenCamera(params) override. The base OpenCamera(params)
 * opens through OpenCamera() when needed, then pushes each saved parameter through its matching
 * setter. The openingFromParams flag is the shared state that keeps these two methods from calling
 * each other endlessly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cameras.Parms;

namespace Cameras
{
    /// <summary>
    /// 相机基类。驱动有两代写法：(ICameraInfo) + OpenCamera() + InternalParamChanged，以及
    /// (ICameraInfo, BrireToInf) + OpenCamera(params IBaseParam[]) + ParamChanged；两种都由本类接上。
    /// </summary>
    public abstract class Camera : IDisposable
    {
        /// <summary>仪器标定记录（与 Inf 为同一对象）</summary>
        protected BrireToInf _inf;

        /// <summary>
        /// May be null; CheckCameraInfo throws the not-connected message in that case.
        /// </summary>
        private readonly ICameraInfo cameraInfo;
        /// <summary>
        /// StartGrab restarts it and StopGrab stops it, so GrabTime keeps the last grab's length
        /// after a stop.
        /// </summary>
        private readonly Stopwatch grabWatch = new Stopwatch();
        /// <summary>
        /// True only while OpenCamera(params) is inside its call to OpenCamera(). During that time
        /// the base OpenCamera() marks the camera open instead of dispatching back to
        /// OpenCamera(params).
        /// </summary>
        private bool openingFromParams;

        protected Camera(ICameraInfo cameraInfo) : this(cameraInfo, null)
        {
        }

        /// <summary>
        /// inf may be null; GetWavelength then falls back to band numbers.
        /// </summary>
        protected Camera(ICameraInfo cameraInfo, BrireToInf inf)
        {
            this.cameraInfo = cameraInfo;
            _inf = inf;
            // Drivers of the first generation report through InternalParamChanged; it is passed on.
            InternalParamChanged += OnInternalParamChanged;
        }

        /// <summary>仪器标定记录</summary>
        public BrireToInf Inf => _inf;

        /// <summary>设备信息</summary>
        public ICameraInfo CameraInfo => cameraInfo;

        public bool IsOpen { get; private set; }

        public bool IsGrab { get; private set; }

        /// <summary>自开始采集起的毫秒数</summary>
        public long GrabTime => grabWatch.ElapsedMilliseconds;

        /// <summary>参数改变时是否发出 ParamChanged</summary>
        public bool SyncParamChanged { get; set; } = true;

        /// <summary>错误码 → 提示文字</summary>
        protected Func<EnumResultErrorCode, string> ResultErrorMessage = Cameras.Enum.ResultErrorMessages.Get;

        public abstract event GrabedDataEvent GrabedData;

        public abstract event ConnectionLostEvent ConnectionLost;

        public virtual event ParamChangedEvent ParamChanged;

        protected virtual event ParamChangedEvent InternalParamChanged;

        public event GrabStartedEvent GrabStarted;

        public event GrabStoppedEvent GrabStopped;

        private void OnInternalParamChanged(params EnumParamType[] paramTypes)
        {
            // The notice is dropped when SyncParamChanged is off, and nothing is raised when
            // ParamChanged has no subscriber.
            if (SyncParamChanged) ParamChanged?.Invoke(paramTypes);
        }

        /// <summary>没有设备信息时不能打开</summary>
        public void CheckCameraInfo()
        {
            if (cameraInfo == null)
            {
                // Throws a plain Exception whose text comes from ResultErrorMessage, by default
                // "相机未连接 (9)".
                throw new Exception(ResultErrorMessage(EnumResultErrorCode.CameraIsNotConnect));
            }
        }

        /// <summary>打开相机（驱动打开设备后调用基类标记为已打开）</summary>
        public virtual void OpenCamera()
        {
            // A driver written for OpenCamera(params) does its device work there.
            if (!openingFromParams && OverridesParamOpen())
            {
                // The empty array makes the override open the device without applying saved
                // parameters. IsOpen is left for that override to set.
                OpenCamera(new IBaseParam[0]);
                return;
            }
            // Reached when a driver's OpenCamera() override calls base.OpenCamera(), or from
            // OpenCamera(params) while the flag is set.
            IsOpen = true;
        }

        /// <summary>打开相机并依次应用保存的参数</summary>
        public virtual void OpenCamera(params IBaseParam[] param)
        {
            if (!IsOpen)
            {
                // Set before the virtual call so that a driver override reaching base.OpenCamera()
                // takes the plain mark-open branch. Without the flag, that call would dispatch
                // back here again.
                openingFromParams = true;
                try
                {
                    OpenCamera();
                }
                finally
                {
                    // Cleared in finally so that a driver that throws while opening does not leave
                    // later opens stuck in the flag.
                    openingFromParams = false;
                }
            }
            // Also set when the camera was already open, so a repeat call only re-applies the
            // parameters.
            IsOpen = true;
            // Parameters are applied in array order, each through its virtual setter. Setter
            // results are ignored. Types with no case here, such as trigger, direction and shift,
            // are skipped. A null array applies nothing.
            foreach (var item in param ?? new IBaseParam[0])
            {
                switch (item)
                {
                    case Parms.PixelFormat p: SetPixelFormat(p.Value); break;
                    case ExposureTime p: SetExposureTime(p.Value); break;
                    case AcquisitionFrameRate p: SetAcquisitionFrameRate(p.Value); break;
                    case Gain p: SetGain(p.Value); break;
                    case SampleBinning p: SetSampleBinning(p.Value); break;
                    case BandBinning p: SetBandBinning(p.Value); break;
                    case BandROI p:
                        // Each zone is sent separately, and a BandROI with null zones applies
                        // none.
                        foreach (var zone in p.BandZones ?? new List<BandZone>()) SetBandROI(zone);
                        break;
                }
            }
        }

        private bool OverridesParamOpen()
        {
            // Finds the most derived public OpenCamera(IBaseParam[]). Its DeclaringType is Camera
            // only when no subclass overrides it.
            var method = GetType().GetMethod(nameof(OpenCamera), new[] { typeof(IBaseParam[]) });
            return method != null && method.DeclaringType != typeof(Camera);
        }

        public virtual void CloseCamera()
        {
            IsOpen = false;
        }

        public virtual void StartGrab()
        {
            // State is updated before GrabStarted fires, so handlers already see IsGrab true and
            // GrabTime counting from zero.
            IsGrab = true;
            grabWatch.Restart();
            GrabStarted?.Invoke();
        }

        public virtual void StopGrab()
        {
            IsGrab = false;
            // Stop rather than Reset, so GrabTime stays at the finished grab's length until the
            // next StartGrab.
            grabWatch.Stop();
            GrabStopped?.Invoke();
        }

        /// <summary>
        /// 波长。有固定波长时即为固定波长；否则按标定多项式算出整个传感器各行（Items）与当前各波段（Value，
        /// 从标定的起始行起、按当前波段合并取行中心）的波长；没有标定时为波段序号。
        /// </summary>
        public Wavelength GetWavelength()
        {
            // The current band count, kept at least 1 even when GetBands returns null or zero.
            int bands = Math.Max(1, (int)(GetBands()?.Value ?? 1));
            if (_inf?.FixedWavelengths?.Length > 0)
            {
                // Both arrays are separate copies, so callers can change them without touching the
                // calibration record.
                return new Wavelength { Value = _inf.FixedWavelengths.ToArray(), Items = _inf.FixedWavelengths.ToArray() };
            }
            if (!(_inf?.Coefficients?.Length > 0))
            {
                // Without coefficients the wavelengths are band numbers: 3 bands give 1, 2, 3.
                var index = Enumerable.Range(1, bands).Select(i => (float)i).ToArray();
                return new Wavelength { Value = index, Items = index };
            }
            // Both binnings are kept at least 1, so an unnamed 0 band binning becomes 1.
            int calibrationBinning = Math.Max(1, (int)_inf.Binning);
            int binning = Math.Max(1, (int)(GetBandBinning()?.Value ?? EnumBinning.One));
            // Band values start at the first zone's start row when that zone has bands; otherwise
            // they start at row 0.
            int start = _inf.GetBandNumber(1) > 0 ? _inf.GetBandStart(1) : 0;
            // Without a stored row count it is inferred: 100 bands × binning 2 / calibration
            // binning 1 = 200 rows.
            int rows = _inf.Bands > 0 ? (int)_inf.Bands : bands * binning / calibrationBinning;
            var items = Enumerable.Range(0, rows).Select(r => CameraWaveLengthExtensions.WavelengthAt(_inf.Coefficients, r)).ToArray();
            // Band j is placed at the middle of its binned rows, scaled to calibration rows. With
            // start 10, binning 2 and calibration binning 1, bands 0, 1, 2 map to rows 10.5, 12.5,
            // 14.5.
            var value = Enumerable.Range(0, bands)
                .Select(j => CameraWaveLengthExtensions.WavelengthAt(_inf.Coefficients, (start + j * binning + (binning - 1) / 2.0) / calibrationBinning))
                .ToArray();
            return new Wavelength { Value = value, Items = items };
        }

        public abstract AcquisitionFrameRate GetAcquisitionFrameRate();
        public abstract bool SetAcquisitionFrameRate(float frameRate);
        public abstract ExposureTime GetExposureTime();
        public abstract bool SetExposureTime(float exposureTime);
        public abstract Parms.PixelFormat GetPixelFormat();
        public abstract bool SetPixelFormat(EnumPixelFormat pixelFormat);
        public abstract TriggerMode GetTriggerMode();
        public abstract bool SetTriggerMode(EnumTriggerMode triggerMode);
        public abstract TriggerActivation GetTriggerActivation();
        public abstract bool SetTriggerActivation(EnumTriggerActivation triggerActivation);
        public abstract Gain GetGain();
        public abstract bool SetGain(float gain);
        public abstract ExposureMode GetExposureMode();
        public abstract bool SetExposureMode(EnumExposureMode exposureMode);
        public abstract SampleDirection GetSampleDirection();
        public abstract bool SetSampleDirection(EnumDirection direction);
        public abstract BandDirection GetBandDirection();
        public abstract bool SetBandDirection(EnumDirection direction);
        public abstract DigitalShift GetDigitalShift();
        public abstract bool SetDigitalShift(float digitalShift);
        public abstract SampleBinning GetSampleBinning();
        public abstract BandBinning GetBandBinning();
        public abstract Samples GetSamples();
        public abstract Bands GetBands();
        public abstract BandROI GetBandROI();
        public abstract bool SoftwareTrigger();

        /// <summary>不支持设置合并的相机返回 false</summary>
        public virtual bool SetSampleBinning(EnumBinning binning) => false;

        public virtual bool SetBandBinning(EnumBinning binning) => false;

        public virtual bool SetBandROI(BandZone bandZone) => false;

        /// <summary>
        /// Defaults for features a driver lacks: getters return an empty choice list with a fixed
        /// current value, and setters report false.
        /// </summary>
        public virtual BinningMode GetBinningMode() => new BinningMode(new List<EnumBinningMode>(), EnumBinningMode.Sum);

        public virtual bool SetBinningMode(EnumBinningMode binningMode) => false;

        /// <summary>
        /// Range and value are all zero.
        /// </summary>
        public virtual AutoExposureTimeUpperLimit GetAutoExposureTimeUpperLimit() => new AutoExposureTimeUpperLimit(0, 0, 0);

        public virtual bool SetAutoExposureTimeUpperLimit(float autoExposureTimeUpperLimit) => false;

        public virtual MechanicalShutter GetMechanicalShutter() => new MechanicalShutter(new List<EnumMechanicalShutter>(), EnumMechanicalShutter.Off);

        public virtual bool SetMechanicalShutter(EnumMechanicalShutter mechanicalShutter) => false;

        public virtual Rotate GetRotate() => new Rotate(new List<EnumRotate>(), EnumRotate.Rotate_0);

        public virtual bool SetRotate(EnumRotate rotate) => false;

        public virtual UserSet GetUserSetSelector() => new UserSet(new List<EnumUserSet>(), EnumUserSet.Default);

        public virtual bool SetUserSetSelector(EnumUserSet userSet) => false;

        public virtual bool GetUsetSetLoad() => false;

        public virtual bool SetUsetSetSave() => false;

        public virtual void Dispose()
        {
            // Only an open camera is closed, through the virtual CloseCamera so the driver's own
            // close runs.
            if (IsOpen) CloseCamera();
        }
    }
}
