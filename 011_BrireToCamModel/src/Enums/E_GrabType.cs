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
        AutoExposure
    }
}
