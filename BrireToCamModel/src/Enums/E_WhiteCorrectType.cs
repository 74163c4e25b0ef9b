using System.ComponentModel;

namespace BrireToCamModel.Enums
{
    /// <summary>
    /// 白板校正类型
    /// </summary>
    public enum E_WhiteCorrectType
    {
        /// <summary>
        /// 点校正
        /// </summary>
        [Description("点校正")]
        Point,

        /// <summary>
        /// 线校正
        /// </summary>
        [Description("线校正")]
        Line,

        /// <summary>
        /// 面校正
        /// </summary>
        [Description("面校正")]
        Surface,

        点校正 = Point,
        经验 = Point,
        Pixel = Point,
        单点校正 = Line,
        面校正 = Surface,
        面阵定标 = Surface
    }
}
