/*
 * Five scaling options with explicit values 0 to 4.
 */
namespace BrireToCamModel.Enums
{
    /// <summary>
    /// 光谱特征空间归一化处理
    /// </summary>
    public enum SpectralFeatureScalingEnum
    {
        不处理 = 0,
        最大最小归一化 = 1,
        均值归一化 = 2,
        矢量归一化 = 3,
        标准化 = 4,
        /// <summary>
        /// NoScale is another name for 0.
        /// </summary>
        NoScale = 不处理
    }
}
