/*
 * Defines the normalized difference lignin index from 1680 nm and 1754 nm reflectance, listed by
 * GetIndexParams in the order Calculate takes them. Calculate forms a normalized difference of the
 * logarithms of the inverse reflectances.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Normalized Difference Lignin Index
    /// 波段：1680，1754
    /// </summary>
    public class NormalizedDifferenceLigninIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
                new IndexParam{Name="R1680",Value = 1680f,DescriptionZH = "1680nm附近波长",DescriptionEN="Reflectance at 1680nm"},
                new IndexParam { Name = "R1754",Value = 1754f,DescriptionZH = "1754nm附近波长",DescriptionEN="Reflectance at 1754nm" }
            };
        }

        /// <summary>
        /// Each 1f / r is a float division whose result is passed to Math.Log in double. Example:
        /// r1680 0.3, r1754 0.25 gives (1.386 − 1.204) / (1.386 + 1.204) ≈ 0.070. A zero or
        /// negative reflectance, or two reflectances whose product is 1, leads to Infinity or NaN.
        /// </summary>
        public float Calculate(float r1680,float r1754)
        {
            return (float)((Math.Log(1f / r1754) - Math.Log(1f / r1680)) / (Math.Log(1f / r1754) + Math.Log(1f / r1680)));
        }

        public override string DescriptionEN()
        {
            return
                "Normalized Difference Lignin Index (NDLI) is a spectral index specifically used to estimate lignin content in vegetation. NDLI is used to estimate the relative lignin content of vegetation canopy, apply ecosystem analysis and detect forest litter. The range of \r\n value is 0~1, and the range of general green vegetation area is 0.005~0.05.";
        }

        public override string DescriptionZH()
        {
            return
    "归一化木质素指数（Normalized Difference Lignin Index, NDLI）是一种专门用于估算植被中木质素含量的光谱指数。NDLI是用来估算植被冠层木质素的相对含量，应用生态系统分析和检测森林的枯枝落叶层。\r\n值的范围是0~1，一般绿色植被区的范围是0.005~0.05。";
        }
    }
}
