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
        /// 预览：主界面的图像，与 Default 相同
        /// </summary>
        View = Default,

        Camera = Default,
        Calibration = PointCorrection
    }
}
