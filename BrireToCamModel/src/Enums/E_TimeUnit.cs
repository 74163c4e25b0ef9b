using System.ComponentModel;

namespace BrireToCamModel.Enums
{
    /// <summary>
    /// The Description attribute holds the short label shown in the interface. ContinuousTime is
    /// read in this unit, so 600 with Minute means ten hours.
    /// </summary>
    public enum E_TimeUnit
    {
        /// <summary>
        /// 秒
        /// </summary>
        [Description("秒")]
        Second,

        /// <summary>
        /// 分钟
        /// </summary>

        [Description("分")]
        Minute,

        /// <summary>
        /// 小时
        /// </summary>
        [Description("时")]
        Hour
    }
}
