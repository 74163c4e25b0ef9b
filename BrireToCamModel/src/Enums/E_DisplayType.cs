using System.ComponentModel;

namespace BrireToCamModel.Enums
{
    /// <summary>
    /// 显示类型
    /// </summary>
    public enum E_DisplayType
    {
        /// <summary>
        /// 伪彩色
        /// </summary>
        [Description("自定义")]
        Custom,

        /// <summary>
        /// 灰度图
        /// </summary>
        [Description("灰度图")]
        Grey,

        /// <summary>
        /// CIEL***转换出来的RGB
        /// </summary>
        [Description("CIEL RGB")]
        CIEL_RGB,

        PseudoColor = Custom,
        RGB = CIEL_RGB,
        Extract = CIEL_RGB
    }
}
