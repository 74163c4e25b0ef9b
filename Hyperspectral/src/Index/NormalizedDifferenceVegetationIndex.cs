/*
 * Supplies the band settings and the arithmetic for NDVI. GetIndexParams lists two bands with
 * default wavelengths in nm, and Calculate turns the two reflectances into their normalized
 * difference. The two Description methods return fixed English and Chinese text for display. The
 * class keeps no state, so each call depends only on its arguments.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 归一化植被指数（Normalized Difference Vegetation Index, NDVI）是遥感技术中最常用的一种植被指数，它通过测量近红外（NIR）和红光（Red）波段反射率之间的差异来量化地表植被的状况。在LAI值很高，即植被茂密时其灵敏度会降低。
    /// 值的范围是-1~1，一般绿色植被区的范围是0.2~0.8。
    /// </summary>
    public class NormalizedDifferenceVegetationIndex : Hyperspectral.Index.Index
    {
        /// <summary>
        /// Builds a new list on every call, so a caller that changes it does not affect later
        /// calls.
        /// </summary>
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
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
            };
        }

        /// <summary>
        /// Takes NIR first and red second, the same order as the parameter list. Example: nir 0.5
        /// and red 0.1 give 0.4 / 0.6 ≈ 0.667. When nir + red is 0, float division yields NaN (both
        /// inputs 0) or an infinity instead of throwing.
        /// </summary>
        public float Calculate(float nir, float red)
        {
            return (nir - red) / (nir + red);
        }

        public override string DescriptionEN()
        {
            return "Normalized Difference Vegetation Index (NDVI) is the most commonly used index in remote sensing technology. It quantifies the condition of surface vegetation by measuring the difference between near-infrared (NIR) and Red (Red) reflectance. When LAI value is high, that is, when vegetation is dense, its sensitivity will decrease. The range of \r\n value is -1~1, and the range of general green vegetation area is 0.2~0.8.";
        }

        public override string DescriptionZH()
        {
            return "归一化植被指数（Normalized Difference Vegetation Index, NDVI）是遥感技术中最常用的一种植被指数，它通过测量近红外（NIR）和红光（Red）波段反射率之间的差异来量化地表植被的状况。在LAI值很高，即植被茂密时其灵敏度会降低。\r\n值的范围是-1~1，一般绿色植被区的范围是0.2~0.8。";
        }
    }
}
