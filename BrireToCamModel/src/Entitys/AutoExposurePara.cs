using System;

namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// Holds the state of one auto-exposure run: the frame rate and exposure before the run, the
    /// adjusted values, and the signal figures they are based on.
    /// </summary>
    public class AutoExposurePara
    {
        /// <summary>
        /// 相机自动曝光状态
        /// </summary>
        public bool AutoExposure { get; set; } = false;

        /// <summary>
        /// 当前相机自动曝光是否在计算中
        /// </summary>
        public bool Calculating { get; set; }

        /// <summary>
        /// 最大曝光值
        /// </summary>
        public float ExposureTimeMax { get { return 500000; } }

        /// <summary>
        /// 最小曝光值
        /// </summary>
        public float ExposureTimeMin { get { return 21; } }

        /// <summary>
        /// 自动曝光之前的帧率
        /// </summary>
        public float OldAcquisitionFrameRate { get; set; }

        /// <summary>
        /// 自动曝光之前的曝光时间
        /// </summary>
        public float OldExposureTime { get; set; }

        /// <summary>
        /// 自动曝光调整后的帧率
        /// </summary>
        public float NewAcquisitionFrameRate { get; set; }

        /// <summary>
        /// IsValidExposureTime tests this raw field rather than the clamped value, and the test is
        /// strict, so an exposure exactly at 21 or 500000 counts as invalid.
        /// </summary>
        private float exposureTime = 500;

        /// <summary>
        /// 自动曝光调整后的曝光时间
        /// </summary>
        public float NewExposureTime
        {
            // The stored value is clamped to the 21..500000 range when read, e.g. a stored 10
            // reads as 21 and 600000 reads as 500000.
            get { return Math.Min(Math.Max(exposureTime, ExposureTimeMin), ExposureTimeMax); }
            set { exposureTime = value; }
        }

        /// <summary>
        /// 自动曝光后调整的曝光时间是否为有效值
        /// </summary>
        public bool IsValidExposureTime { get { return exposureTime > ExposureTimeMin && exposureTime < ExposureTimeMax; } }

        /// <summary>
        /// 自动反馈能采集信号的数量
        /// </summary>
        public int GrabQuantity { get { return 10; } }

        /// <summary>
        /// 最大信号
        /// </summary>
        public ushort MaxSignal { get; set; }

        /// <summary>
        /// 目标信号
        /// </summary>
        public ushort TargetSignal { get { return (ushort)(MaxSignal * 0.75f); } }

        /// <summary>
        /// 平均信号
        /// </summary>
        public double AverageSignal { get; set; }

        /// <summary>
        /// 像素值
        /// </summary>
        public double PixelSize { get; set; }

        /// <summary>
        /// 材料光圈
        /// </summary>
        public double FocalLength { get; set; }
    }
}
