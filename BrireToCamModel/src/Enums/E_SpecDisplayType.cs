/*
 * Two spectrum display modes, raw signal (0) and reflectance (1), with Description texts as
 * labels.
 */
using System.ComponentModel;

namespace BrireToCamModel.Enums
{
    public enum E_SpecDisplayType
    {
        /// <summary>
        /// 原始信号
        /// </summary>
        [Description("原始信号")]
        Ori,

        /// <summary>
        /// 反射率
        /// </summary>
        [Description("反射率")]
        Ref,

        /// <summary>
        /// SPID equals Ori; Band equals Ref.
        /// </summary>
        原始信号 = Ori,
        SPID = Ori,
        反射率 = Ref,
        Band = Ref
    }
}
