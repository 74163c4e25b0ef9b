namespace BrireToCamModel.Enums
{
    /// <summary>
    /// 图像模式
    /// </summary>
    public enum E_ImageViewType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,

        /// <summary>
        /// 点校正
        /// </summary>
        PointCorrection,

        /// <summary>
        /// 预览
        /// </summary>
        View,

        Camera = Default,
        Calibration = PointCorrection
    }
}
