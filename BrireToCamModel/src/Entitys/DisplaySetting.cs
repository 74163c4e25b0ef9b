using BrireToCamModel.Enums;
using Newtonsoft.Json;

namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// The Index* properties are JsonIgnore, so only wavelengths (Channel*) are saved. Indexes must
    /// be worked out again from the camera's wavelength list after loading.
    /// </summary>
    public class DisplaySetting
    {
        /// <summary>
        /// 显示类型
        /// </summary>
        public E_DisplayType DisplayType { get; set; }

        /// <summary>
        /// SpecDisplayType is saved but EqualValue does not compare it, so a change here alone is
        /// not seen as a settings change.
        /// </summary>
        public E_SpecDisplayType SpecDisplayType { get; set; }

        /// <summary>
        /// 显示R的光谱索引号
        /// </summary>
        [JsonIgnore]
        public uint IndexR { get; set; }

        /// <summary>
        /// 显示G的光谱索引号
        /// </summary>
        [JsonIgnore]
        public uint IndexG { get; set; }

        /// <summary>
        /// 显示B的光谱索引号
        /// </summary>
        [JsonIgnore]
        public uint IndexB { get; set; }

        /// <summary>
        /// 选取R的光谱波段
        /// </summary>
        public float ChannelR { get; set; }

        /// <summary>
        /// 选取G的光谱波段
        /// </summary>
        public float ChannelG { get; set; }

        /// <summary>
        /// 选取B的光谱波段
        /// </summary>
        public float ChannelB { get; set; }

        /// <summary>
        /// RGB图像的R通道阈值
        /// </summary>
        public float ThresholdR { get; set; }

        /// <summary>
        /// RGB图像的G通道阈值
        /// </summary>
        public float ThresholdG { get; set; }

        /// <summary>
        /// RGB图像的B通道阈值
        /// </summary>
        public float ThresholdB { get; set; }

        /// <summary>
        /// 灰度图像计算波段
        /// </summary>
        [JsonIgnore]
        public uint IndexGrey { get; set; }

        /// <summary>
        /// 灰度图像波段选择光谱波段
        /// </summary>
        public float ChannelGrey { get; set; }

        /// <summary>
        /// 灰度图像的阈值
        /// </summary>
        public float ThresholdGrey { get; set; }

        /// <summary>
        /// 自动修改彩色图像的通带波段
        /// </summary>
        public bool AutoRGBChannel { get; set; }

        /// <summary>
        /// 自动修改彩色图像的阈值
        /// </summary>
        public bool AutoRGBThreshold { get; set; }


        /// <summary>
        /// 自动选择灰度图像波段
        /// </summary>
        public bool AutoGreyChannel { get; set; }

        /// <summary>
        /// 自动修改灰度图像的阈值
        /// </summary>
        public bool AutoGreyThreshold { get; set; }

        /// <summary>
        /// 亮度
        /// </summary>
        public uint Luminance { get; set; }

        /// <summary>
        /// 比较当前值与设置是否一致
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool EqualValue(DisplaySetting config)
        {
            // Floats are compared exactly, so wavelengths that differ only by rounding count as
            // different. The Auto* flags and Index* values are not compared. A null config throws.
            return this.DisplayType == config.DisplayType
                && this.ChannelR == config.ChannelR
                && this.ChannelG == config.ChannelG
                && this.ChannelB == config.ChannelB
                && this.ThresholdR == config.ThresholdR
                && this.ThresholdG == config.ThresholdG
                && this.ThresholdB == config.ThresholdB
                && this.ChannelGrey == config.ChannelGrey
                && this.ThresholdGrey == config.ThresholdGrey
                && this.Luminance == config.Luminance;
        }

    }

}
