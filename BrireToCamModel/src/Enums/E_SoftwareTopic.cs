/*
 * Four menu styles numbered 0 to 3 in declaration order.
 */
namespace BrireToCamModel.Enums
{
    public enum E_SoftwareTopic
    {
        默认,

        经典Windows7,

        暗黑,

        经典蓝,

        /// <summary>
        /// Each English name equals one above.
        /// </summary>
        Default = 默认,
        SevenClassic = 经典Windows7,
        DevExpressDark = 暗黑,
        VisualStudio2013Blue = 经典蓝
    }
}
