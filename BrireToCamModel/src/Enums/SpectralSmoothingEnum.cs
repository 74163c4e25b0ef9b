/*
 * Four smoothing options, implicitly numbered 0 to 3 by order.
 */
namespace BrireToCamModel.Enums
{
    /// <summary>
    /// 光谱平滑处理
    /// </summary>
    public enum SpectralSmoothingEnum
    {
        不处理,
        均值平滑,
        滑动平滑,
        SG平滑,
    }
}
