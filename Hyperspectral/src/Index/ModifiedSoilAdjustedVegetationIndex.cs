/*
 * Defines the modified soil-adjusted vegetation index from near-infrared and red reflectance.
 * GetIndexParams lists NIR at 800 nm and RED at 680 nm in the order Calculate takes them.
 * Calculate evaluates the square-root expression in double before casting to float.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Modified Soil-Adjusted Vegetation Index (MSAVI，改进型土壤调整植被指数)
    /// 波段：NIR，RED
    /// </summary>
    public class ModifiedSoilAdjustedVegetationIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
               new IndexParam{ Name = "NIR" , Value = 800f,DescriptionZH = "近红外附近波长",DescriptionEN="Reflectance at NIR"},
               new IndexParam{ Name = "RED" , Value = 680f,DescriptionZH = "红光附近波长",DescriptionEN="Reflectance at RED"}
            };
        }

        /// <summary>
        /// Expanding the radicand gives (2nir − 1)² + 8red, so it is never negative while red is
        /// zero or above; NaN arises only from a negative red. When nir equals red, the root is
        /// exactly 2nir + 1 and the result is 0.
        /// </summary>
        public float Calculate(float nir,float red)
        {
            // The radicand is (2nir+1)² - 8(nir-red). When it goes negative, Math.Sqrt returns
            // NaN. The final /2 is integer-literal division of a double, so it stays double.
            // Example: nir 0.5, red 0.1 gives (2 - sqrt(0.8)) / 2 ≈ 0.553.
            return (float)((2f * nir + 1f - Math.Sqrt(Math.Pow(2f * nir + 1f, 2) - 8f * (nir - red))) / 2);
        }

        /// <summary>
        /// Returns fixed text, with \r\n breaks separating its low-value and high-value parts.
        /// </summary>
        public override string DescriptionEN()
        {
            return
                "Modified soil-adjusted Vegetation Index (MSAVI) is a remote sensing vegetation index designed to reduce the influence of Soil background on vegetation index. It is particularly suitable for areas with low vegetation cover or more exposed soil, such as arid and semi-arid areas. The main aim of MSAVI is to improve the accuracy of vegetation monitoring by introducing a mathematical model to correct for the effects of soil brightness. MSAVI values usually range from -1 to 1, but in practice, the MSAVI values of healthy vegetation areas are mostly positive. Specifically: \r\n Low MSAVI values: close to zero or negative, indicating very low vegetation cover, which may be bare soil or sparse vegetation. \r\n High MSAVI value: the positive value is larger, indicating that the vegetation coverage is high and the vegetation growth is good";
        }

        public override string DescriptionZH()
        {
            return
    "改进型土壤调整植被指数（Modified Soil-Adjusted Vegetation Index, MSAVI）是为了减少土壤背景对植被指数的影响而设计的一种遥感植被指数。它特别适用于植被覆盖度较低或土壤裸露较多的区域，如干旱和半干旱地区。MSAVI 的主要目的是通过引入一个数学模型来校正土壤亮度的影响，从而提高植被监测的准确性。MSAVI 的值范围通常在 -1 到 1 之间，但实际应用中，健康的植被区域的 MSAVI 值多为正值。具体来说：\r\n低 MSAVI 值：接近于零或负数，表示植被覆盖度极低，可能是裸土或稀疏植被。\r\n高 MSAVI 值：正值较大，表明植被覆盖度较高，植被生长状况良好。";
        }
    }
}
