/*
 * Shared value sets that drivers and the base camera exchange: device kinds, connections,
 * parameter choices, parameter kinds for change notices, and error codes. Aliases let each
 * driver's own spelling parse or cast to the common value. Because values are what get compared,
 * two spellings of one setting are equal. In some enums the number itself carries meaning and is
 * used as such: binning factor, pixel bit depth and rotation angle.
 */
namespace Cameras
{
    // Every spelling a part uses is a member; spellings that mean the same share one value.

    /// <summary>相机厂商 / 传感器类型（设备自报的类型与枚举器分派的类型取同一值）</summary>
    public enum EnumSensorType
    {
        /// <summary>
        /// None is 0, which is also the default of an unset field. Because aliases share values,
        /// ToString and Enum.GetName may return any of the names for a value, so compare values,
        /// not names.
        /// </summary>
        None = 0,
        Basler = 1,
        Hikrobot = 2,
        Area = Hikrobot,
        Toupcam = 3,
        CMOS = Toupcam,
        ToupcamCameraLink = 4,
        Swir = ToupcamCameraLink,
        Hamamatsu = 5,
        MindVision = 6,
        Zenlano = 7,
        ZenlanoCameraLink = 8,
        AreascanMono400Camlink = ZenlanoCameraLink,
        Garlalin = 9,
        CustomCamera = Garlalin,
        ThermoGroup = 10,
        LINE_D = ThermoGroup,
        VOT = 11,
        BrireToVot = VOT,
    }

    /// <summary>连接方式</summary>
    public enum EnumConnectionMethod
    {
        GigE = 0,
        /// <summary>
        /// Network and Gigabit have the same value as GigE, so a switch over this enum may use only
        /// one of the three as a case label.
        /// </summary>
        Network = GigE,
        Gigabit = GigE,
        USB2 = 1,
        USB2_0 = USB2,
        USB3 = 2,
        /// <summary>
        /// Usb and UsbS are values of their own, distinct from USB2 and USB3.
        /// </summary>
        Usb = 3,
        UsbS = 4,
        CoaxPress = 5,
        CameraLink = 6,
        Camlink = CameraLink,
    }

    /// <summary>合并（数值即合并倍数）</summary>
    public enum EnumBinning
    {
        /// <summary>
        /// No member is 0, so default(EnumBinning) names nothing; GetWavelength lifts such a value
        /// to 1 with Math.Max. Casting to int gives the factor directly: Four is 4.
        /// </summary>
        One = 1,
        Bin1 = 1,
        None = 1,
        Binning1_1 = 1,
        BINNING_1 = 1,
        COL_BINNING_1 = 1,
        Two = 2,
        Bin2 = 2,
        COL_BINNING_2 = 2,
        Four = 4,
        Bin4 = 4,
        Zoom4 = 4,
        Binning4x = 4,
        COL_BINNING_4 = 4,
        Bin8 = 8,
        Binning8x = 8,
    }

    /// <summary>合并方式</summary>
    public enum EnumBinningMode
    {
        /// <summary>
        /// Sum is 0, the default, and is what the base GetBinningMode reports.
        /// </summary>
        Sum = 0,
        Average = 1,
        On = 2,
        Off = 3,
        HorizontalBinning = 4,
        VerticalBinning = 5,
    }

    /// <summary>像素格式（数值即位深）</summary>
    public enum EnumPixelFormat
    {
        /// <summary>
        /// Casting to int gives bits per pixel, so Mono12 gives 12. No member is 0.
        /// </summary>
        Bit8 = 8,
        Bpp8 = 8,
        RAW8 = 8,
        MONO8 = 8,
        Mono8 = 8,
        Pixel8bit = 8,
        Bit10 = 10,
        Bpp10 = 10,
        Mono10 = 10,
        Bit12 = 12,
        Bpp12 = 12,
        Mono12 = 12,
        Bpp14 = 14,
        Mono14 = 14,
        Bpp16 = 16,
        Mono16 = 16,
        RAW16 = 16,
        PixelFormat_Mono16 = 16,
        PIXELTYPE_XZY16 = 16,
    }

    /// <summary>扫描方向</summary>
    public enum EnumDirection
    {
        /// <summary>
        /// 0 is the default under each of these spellings, and 1 is the reverse.
        /// </summary>
        TopToBottom = 0,
        Forward = 0,
        Normal = 0,
        Positive = 0,
        DIRECTION_POSITIVE = 0,
        BottomToTop = 1,
        Reverse = 1,
        Negative = 1,
        DIRECTION_REVERSE = 1,
    }

    /// <summary>触发模式（Off 为 0）</summary>
    public enum EnumTriggerMode
    {
        /// <summary>
        /// Off is 0, so an unset trigger mode means no trigger.
        /// </summary>
        Off = 0,
        On = 1,
        Rising = 2,
        TriggerModeRising = Rising,
        Fall = 3,
        Soft = 4,
        Software = Soft,
        Manual = 5,
        Hardware = 6,
        Hardware1 = 7,
        Hardware2 = 8,
        External = 9,
        Logic = 10,
        FrameStartActiveMode = 11,
        TriggerModeLimit = 12,
    }

    /// <summary>触发信号激活方式</summary>
    public enum EnumTriggerActivation
    {
        /// <summary>
        /// Each activation has several spellings sharing one value; 0 is the rising edge.
        /// </summary>
        DownToUp = 0,
        PositiveEdgeTrigger = 0,
        RisingEdge = 0,
        TriggerActivationRisingEdge = 0,
        UpToDown = 1,
        NegativeEdgeTrigger = 1,
        FallingEdge = 1,
        TriggerActivationFallingEdge = 1,
        HighToLow = 2,
        LevelHighTrigger = 2,
        HighLevel = 2,
        LowToHigh = 3,
        LevelLowTrigger = 3,
        LowLevel = 3,
        LevelLow = 3,
        Both = 4,
    }

    /// <summary>曝光模式</summary>
    public enum EnumExposureMode
    {
        /// <summary>
        /// On is an alias of Continuous (2), not a separate mode.
        /// </summary>
        Off = 0,
        ExposureMode_Off = 0,
        Once = 1,
        ExposureMode_Once = 1,
        Continuous = 2,
        ExposureMode_Continous = 2,
        On = 2,
        Timed = 3,
        ExposureTimed = 3,
    }

    /// <summary>图像旋转（数值即角度）</summary>
    public enum EnumRotate
    {
        /// <summary>
        /// The value is the angle in degrees; Rotate_0 (0) is what the base GetRotate reports.
        /// </summary>
        Rotate_0 = 0,
        R0 = 0,
        None = 0,
        R90 = 90,
        Rotate90 = 90,
        R180 = 180,
        Rotate180 = 180,
        R270 = 270,
        Rotate270 = 270,
    }

    /// <summary>用户参数集</summary>
    public enum EnumUserSet
    {
        Default = 0,
        UserSet1 = 1,
        UserSet2 = 2,
        UserSet3 = 3,
    }

    /// <summary>机械快门</summary>
    public enum EnumMechanicalShutter
    {
        /// <summary>
        /// On is 0, so default(EnumMechanicalShutter) is On, while the base GetMechanicalShutter
        /// reports Off.
        /// </summary>
        On = 0,
        Off = 1,
    }

    /// <summary>工作模式</summary>
    public enum EnumWorkingMode
    {
        CAM = 0,
        Internal = 1,
    }

    /// <summary>参数类型（0 表示无）</summary>
    public enum EnumParamType
    {
        NONE = 0,
        AllParam = 1,
        AcquisitionFrameRate = 2,
        FrameRate = AcquisitionFrameRate,
        ACQUISITIONFRAMERATE = AcquisitionFrameRate,
        AcqFrameRate = AcquisitionFrameRate,
        accquisitionFrameRate = AcquisitionFrameRate,
        ExposureTime = 3,
        EXPOSURETIME = ExposureTime,
        exposureTime = ExposureTime,
        PixelFormat = 4,
        PIXELFORMAT = PixelFormat,
        pixelFormat = PixelFormat,
        Gain = 5,
        GAIN = Gain,
        analogGain = Gain,
        TriggerActivation = 6,
        TRIGGERACTIVATION = TriggerActivation,
        triggerActivation = TriggerActivation,
        TriggerMode = 7,
        triggerMode = TriggerMode,
        ExposureMode = 8,
        EXPOSUREMODE = ExposureMode,
        exposureMode = ExposureMode,
        ExposureAuto = ExposureMode,
        SampleDirection = 9,
        SAMPLEDIRECTION = SampleDirection,
        ReverseX = SampleDirection,
        reviewDataDirection = SampleDirection,
        BandDirection = 10,
        BANDDIRECTION = BandDirection,
        ReverseY = BandDirection,
        LineOutDirection = BandDirection,
        bandReverseAcq = BandDirection,
        /// <summary>
        /// BandDirectionPositive and BandDirectionNegative both alias the BandDirection parameter
        /// kind. The direction value itself is an EnumDirection.
        /// </summary>
        BandDirectionPositive = BandDirection,
        BandDirectionNegative = BandDirection,
        DigitalShift = 11,
        DIGITALSHIFT = DigitalShift,
        BinningMode = 12,
        AutoExposureTimeUpperLimit = 13,
        AutoExposure = AutoExposureTimeUpperLimit,
        MechanicalShutter = 14,
        Rotate = 15,
        RotateAngle = Rotate,
        UserSet = 16,
        UserSetSelector = UserSet,
        SoftwareTrigger = 17,
        AcquisitionFrameRateEnable = 18,
        DetectorOutputMode = 19,
        BandBinning = 20,
        BANDBINNING = BandBinning,
        binning_AA = BandBinning,
        SampleBinning = 21,
        SAMPLEBINNING = SampleBinning,
        binning_Pt = SampleBinning,
        BandROI = 22,
        BANDROI = BandROI,
        bandROI = BandROI,
        Samples = 23,
        Bands = 24,
        Height = Bands,
        WaveLengthChanges = 25,
    }

    /// <summary>错误码</summary>
    public enum EnumResultErrorCode
    {
        /// <summary>
        /// Codes start at 1 and no member is 0. ResultErrorMessages.Get appends the number to its
        /// text, so renumbering changes the messages users see.
        /// </summary>
        OpenCameraFailed = 1,
        OPEN_CAMERA_FAIL = OpenCameraFailed,
        CameraInit = OpenCameraFailed,
        ERR_SYSTEM_CANNOT_OPEN_DEVICE = OpenCameraFailed,
        CloseCameraFailed = 2,
        ColseCameraFailed = CloseCameraFailed,
        CloseDeviceFail = CloseCameraFailed,
        CameraClose = CloseCameraFailed,
        CreateDeviceFail = 3,
        SetPackageSizeFail = 4,
        GetPackageSizeFail = 5,
        StartGrabbingFail = 6,
        CameraStart = StartGrabbingFail,
        GRAB = StartGrabbingFail,
        StopGrabbingFail = 7,
        CameraStop = StopGrabbingFail,
        STOPGRAB = StopGrabbingFail,
        ERR_SYSTEM_STOP_NO_START = 8,
        CameraIsNotConnect = 9,
        ApplyParamObtainFail = 10,
        QueryParametersFail = 11,
        CONFIGPATH = 12,
        ERR_CAMERA_CONFIGPATH_NULL_OR_NOFOUND = CONFIGPATH,
        COM_INIT = 13,
        COM_OPEN = 14,
        SET_EXPOSURETIME_FAIL = 15,
        ERR_IMAGE_PARSER_FRAME = 16,
    }
}
