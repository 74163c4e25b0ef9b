namespace BrireToCamModel.Enums
{
    /// <summary>
    /// 当前采集的类型
    /// </summary>
    public enum E_GrabType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,

        /// <summary>
        /// 点白校正采集
        /// </summary>
        PointWhiteCollection,

        /// <summary>
        /// 线白校正采集
        /// </summary>
        LineWhiteCollection,

        /// <summary>
        /// 面白校正采集
        /// </summary>
        SurfaceWhiteCollection,

        /// <summary>
        /// 暗电流校正采集
        /// </summary>
        BlackCollection,

        /// <summary>
        /// 自动曝光采集
        /// </summary>
        AutoExposure,

        // The UI (001) and DataHandler (010) name the same grabs differently.
        Grab = Default,
        Expore = Default,
        White = PointWhiteCollection,
        LineWhiteGrab = LineWhiteCollection,
        WhiteGrab = SurfaceWhiteCollection,
        LensAdjust = SurfaceWhiteCollection,
        BlackGrab = BlackCollection,
        Black = BlackCollection,
        Calibration = AutoExposure,
        AutoBlack = 6,
        Hardware = 7,
        单次灰阶 = 8,
        单次光谱 = 9
    }
}
