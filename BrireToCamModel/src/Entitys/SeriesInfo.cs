using BrireToCamModel.Enums;
using System.Drawing;

namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// 图表信息
    /// </summary>
    public class SeriesInfo
    {
        /// <summary>
        /// 图例
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 仪器编号
        /// </summary>
        public string InstrumentSN { get; set; }

        /// <summary>
        ///采集顺序唯一ID，注意同一相机连续采集时选中的Guid也是一致的
        /// </summary>
        public string SelectionGuid { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// 光谱数据
        /// </summary>
        public float[] Data { get; set; }

        /// <summary>
        /// 原始数据
        /// </summary>
        public float[] RefData { get; set; }

        /// <summary>
        /// 波长数据
        /// </summary>
        public float[] WaveLength { get; set; }

        /// <summary>
        /// 是否扣除暗电流了
        /// </summary>
        public bool IsDeducteDarkCurrent { get; set; }

        /// <summary>
        /// 图例类型 单个点还是选中的区域
        /// </summary>
        public E_SelectionType SelectionType { get; set; }

        /// <summary>
        /// 区域是单个点 则坐标[0]=线数 [1]=帧数
        /// </summary>
        public int[] Coordinate { get; set; }
    }
}
