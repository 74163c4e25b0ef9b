/*
 * Defines the normalized difference nitrogen index from 1510 nm and 1680 nm reflectance.
 * GetIndexParams lists the two bands in the order Calculate takes them. Calculate uses the same
 * log-of-inverse normalized difference form as the lignin index, with 1510 nm as the leading band.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Normalized Difference Nitrogen Index
    /// 波段：1510，1680
    /// </summary>
    public class NormalizedDifferenceNitrogenIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam{Name = "R1510",Value = 1510f,DescriptionZH = "1510nm附近波长",DescriptionEN="Reflectance at 1510nm"},
                new IndexParam { Name = "R1680", Value = 1680f, DescriptionZH = "1680nm附近波长", DescriptionEN = "Reflectance at 1680nm" }
            };
        }

        /// <summary>
        /// Because log(1/r) equals −log r, the result is positive when r1510 is below r1680 and
        /// their product is below 1. Example: r1510 0.2, r1680 0.25 gives (1.609 − 1.386) / (1.609
        /// + 1.386) ≈ 0.074. A zero or negative input gives NaN, and inputs whose product is 1 make
        /// the denominator zero.
        /// </summary>
        public float Calculate(float r1510,float r1680)
        {
            return (float)((Math.Log(1f / r1510) - Math.Log(1f / r1680)) / (Math.Log(1f / r1510) + Math.Log(1f / r1680)));
        }

        public override string DescriptionEN()
        {
            return
                "Normalized Difference Nitrogen Index (NDNI) is a spectral index used to estimate the relative nitrogen content in vegetation canopy. NDNI is used to estimate the relative nitrogen content in vegetation canopy. The reflectance at 1510nm was mainly determined by the content of leaf nitrogen and the total leaf biomass of the canopy. Combined with leaf nitrogen content and canopy leaf biomass, the leaf nitrogen content was predicted in the range of 1520nm, and the wavelength range of 1680nm was used as the reference reflectance. The wavelength range of canopy leaf biomass had similar reflection characteristics as that of 1520nm, and there was no nitrogen absorption effect in the wavelength range of 1680nm. NDNI is highly sensitive to changes in nitrogen content when vegetation is green and dense, and is used in precision agriculture, ecosystem analysis, and forest management. The range of \r\n value is 0~1, and the range of general green vegetation area is 0.02~0.1.";
        }

        public override string DescriptionZH()
        {
            return
    "归一化氮指数（Normalized Difference Nitrogen Index, NDNI）是用于估算植被冠层中氮的相对含量的一种光谱指数。NDNI是用于估算植被冠层中氮的相对含量。在1510nm的反射率主要取决于叶片氮的含量，以及冠层总体叶生物量。结合叶片氮含量和冠层叶生物量在1520nm范围内预测叶片氮的含量，在1680nm波长范围作为参考反射率，冠层叶生物量这个波长范围具有与1520nm波长范围类似的反射特性，而且1680nm波长范围内没有氮吸收影响。NDNI在植被还是绿色以及覆盖浓密时候，对氮含量的变化非常敏感，它用于精细农业、生态系统分析和森林管理。\r\n值的范围是0~1，一般绿色植被区的范围是0.02~0.1。";
        }
    }
}
