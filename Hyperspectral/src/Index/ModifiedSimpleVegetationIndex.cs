/*
 * Defines a two-band vegetation index on the shared Index base. GetIndexParams lists the NIR and
 * RED bands, Calculate turns their two reflectances into the index value, and the two description
 * overrides return fixed English and Chinese help text. The band list order matches the argument
 * order of Calculate, so a caller that pairs parameters with values by position must keep both in
 * step.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Modified Simple Vegetation Index
    /// 波段：NIR，RED
    /// </summary>
    public class ModifiedSimpleVegetationIndex : Index
    {
        /// <summary>
        /// A new list is built on every call, so a caller can change the returned list without
        /// affecting later calls.
        /// </summary>
        public override List<IndexParam> GetIndexParams()
        {
            // Value is the nominal wavelength in nanometres, 800 for NIR and 680 for RED, while
            // Name carries the band label.
            return new List<IndexParam>
            {
               new IndexParam{ Name = "NIR" , Value = 800f,DescriptionZH = "近红外附近波长",DescriptionEN="Reflectance at NIR"},
               new IndexParam{ Name = "RED" , Value = 680f,DescriptionZH = "红光附近波长",DescriptionEN="Reflectance at RED"}
            };
        }

        /// <summary>
        /// Callers pass nir first, then red, the same order as GetIndexParams.
        /// </summary>
        public float Calculate(float nir,float red)
        {
            // Here q = nir/red. When q < 1 the result
            // is negative. For q ≥ 1 the result is non-negative. With red = 0, q is Infinity and
            // Infinity/Infinity gives NaN. Example: q = 3 gives 2/sqrt(4) = 1.
            return (float)((nir / red - 1f) / Math.Sqrt(nir / red + 1f));
        }

        public override string DescriptionEN()
        {
            // The \r\n inside the string splits the text into an introduction and a part on
            // reading low and high values.
            return
                "The Modified Simple Vegetation Index is an indicator used in remote sensing data analysis to evaluate the health status of vegetatioModified Simple Ratio Index (MSR) is a modified form of Simple Ratio Index (SRI) based on the simple Ratio Index (MSR) to improve the sensitivity of vegetation coverage and reduce the influence of soil background. SRI reflects the presence and growth status of vegetation by calculating the ratio of reflectance between near-infrared band (NIR) and Red band (Red). However, when vegetation coverage is low, SRI is very sensitive to changes in soil background, resulting in poor performance in sparse vegetation areas. The value range of MSR is usually between -1 and 1, with a typical range of 0.2 to 0.8 for general green vegetation areas. Specifically: \r\n Low MSR value: close to zero or negative, indicating very low vegetation cover, which may be bare soil or sparse vegetation. High MSR value: the positive value is large, indicating that the vegetation coverage is high and the vegetation growth is good.";
        }

        public override string DescriptionZH()
        {
            // This holds the same value ranges as DescriptionEN, -1 to 1 overall and 0.2 to 0.8
            // for green vegetation.
            return
    "修正简单植被指数（Modified Simple Ratio Index, MSR）是基于简单比值植被指数（Simple Ratio Index, SRI）的一种改进形式，旨在提高对植被覆盖度的敏感性和减少土壤背景的影响。SRI 通过计算近红外波段（NIR）与红光波段（Red）反射率的比值来反映植被的存在和生长状况，但当植被覆盖度较低时，SRI 对土壤背景的变化非常敏感，导致其在稀疏植被区的表现不佳。MSR 的值范围通常在 -1 到 1 之间，对于一般绿色植被区，MSR 的典型范围是 0.2 到 0.8。具体来说：\r\n低 MSR 值：接近于零或负数，表示植被覆盖度极低，可能是裸土或稀疏植被。\r\n高 MSR 值：正值较大，表明植被覆盖度较高，植被生长状况良好。";
        }
    }
}
