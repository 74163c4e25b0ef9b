namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// 视场设定
    /// </summary>
    public class LineZone
    {
        /// <summary>
        /// 视野是否启用
        /// </summary>
        public bool AllZoneEnable { get; set; } = true;

        /// <summary>
        /// 开启的面积百分比
        /// </summary>
        public float Size { get; set; }
    }
}
