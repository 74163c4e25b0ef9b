/*
 * Computes SAVI from NIR and red reflectance plus a soil brightness factor L. GetIndexParams
 * returns three entries: the two default band wavelengths (800 and 680 nm) and then the constant L
 * with a default of 0.5, all in the order Calculate takes them. Calculate applies the L-shifted
 * normalized difference. The Description methods return fixed bilingual text.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 土壤调整植被指数（Soil-Adjusted Vegetation Index, SAVI）是对归一化差值植被指数（Normalized Difference Vegetation Index, NDVI）的一种改进，旨在减少土壤背景反射对植被指数的影响，特别是在植被覆盖度较低的情况下。
    /// 结果值范围在-1到1，但值通常落在0到1之间：
    /// 高SAVI值（接近1）：表示高度的植被覆盖和健康的植物生长状态。这意味着在近红外波段有很强的反射率，而在红光波段有较低的反射率，这是健康植物叶片的典型特征。
    /// 中等SAVI值（介于0.2到0.8之间）：表示中等程度的植被覆盖。这个范围内的值可以反映出不同类型的植被覆盖，如稀疏的草地、作物田或者部分覆盖的森林。
    /// 低SAVI值（接近0）：表示低植被覆盖或几乎没有植被覆盖。这可能是由于土壤裸露、干旱、病害、土地开发等原因导致的植被减少。
    /// </summary>
    public class SoilAdjustedVegetationIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Only the L entry sets ValueType, to the 常数范围值 member; the two band entries
                    // keep the IndexParam default.
                    Name = "NIR",
                    Value = 800,
                    DescriptionZH = "近红外附近波长",
                    DescriptionEN = "Reflectance at NIR",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "RED",
                    Value = 680,
                    DescriptionZH = "红光附近波长",
                    DescriptionEN = "Reflectance at RED",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "L",
                    Value = 0.5f,
                    DescriptionZH = "L 是土壤亮度校正因子，通常取值范围为0到1之间",
                    DescriptionEN = "L is the soil brightness correction factor, which usually ranges from 0 to 1",
                    ValueType = ValueType.常数范围值,
                },
            };
        }

        /// <summary>
        /// The denominator adds L, and the quotient is scaled by 1 + L; with L = 0 this reduces to
        /// plain NDVI. Example: nir 0.5, red 0.1 and L 0.5 give 0.4 / 1.1 × 1.5 ≈ 0.545. A zero
        /// denominator, for example nir + red = −L, yields an infinity or NaN.
        /// </summary>
        public float Calculate(float nir, float red, float l)
        {
            return (((nir - red) / (nir + red + l)) * (1 + l));
        }

        /// <summary>
        /// Paragraphs are separated by \r\n, as in the Chinese text from DescriptionZH.
        /// </summary>
        public override string DescriptionEN()
        {
            return "Soil-Adjusted Vegetation Index (SAVI) is an improvement to Normalized Difference Vegetation Index (NDVI). The aim is to reduce the impact of soil background reflection on the vegetation index, especially in the case of low vegetation cover. \r\n The resulting values range from -1 to 1, but values usually fall between 0 and 1: \r\n High SAVI values (near 1) : indicate high vegetation cover and healthy plant growth. This means that there is strong reflectivity in the near infrared band and low reflectivity in the red band, which is typical of healthy plant leaves. \r\n Medium SAVI value (between 0.2 and 0.8) : indicates moderate vegetation cover. Values in this range can reflect different types of vegetation cover, such as sparse grasslands, crop fields, or partially covered forests. \r\n Low SAVI value (near 0) : indicates low or little to no vegetation cover. This may be due to the loss of vegetation due to soil exposure, drought, disease, land development, etc.";
        }

        public override string DescriptionZH()
        {
            return "土壤调整植被指数（Soil-Adjusted Vegetation Index, SAVI）是对归一化差值植被指数（Normalized Difference Vegetation Index, NDVI）的一种改进，旨在减少土壤背景反射对植被指数的影响，特别是在植被覆盖度较低的情况下。\r\n结果值范围在-1到1，但值通常落在0到1之间：\r\n高SAVI值（接近1）：表示高度的植被覆盖和健康的植物生长状态。这意味着在近红外波段有很强的反射率，而在红光波段有较低的反射率，这是健康植物叶片的典型特征。\r\n中等SAVI值（介于0.2到0.8之间）：表示中等程度的植被覆盖。这个范围内的值可以反映出不同类型的植被覆盖，如稀疏的草地、作物田或者部分覆盖的森林。\r\n低SAVI值（接近0）：表示低植被覆盖或几乎没有植被覆盖。这可能是由于土壤裸露、干旱、病害、土地开发等原因导致的植被减少。";
        }
    }
}
