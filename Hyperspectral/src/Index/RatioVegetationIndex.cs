/*
 * Computes RVI as the plain ratio of NIR to red reflectance. GetIndexParams provides default bands
 * at 800 and 680 nm, in the order Calculate takes them. The Description methods return fixed
 * bilingual text. Nothing is stored between calls.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 比值植被指数（Ratio Vegetation Index, RVI）是一种基于遥感技术的植被指数，用于评估地表植被的覆盖状况和生长状态。在LAI值很高，即植被茂密时其灵敏度会降低。
    /// 值的范围是0~30+，一般绿色植被区的范围是2~8。
    /// </summary>
    public class RatioVegetationIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // These two entries match those of the NDVI class, so both indices default to
                    // the same bands.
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
        /// Example: nir 0.5 and red 0.1 give 5. The formula puts no upper bound on the result: a
        /// red value of 0 gives positive infinity for a positive nir, and NaN when nir is also 0.
        /// </summary>
        public float Calculate(float nir, float red)
        {
            return nir / red;
        }

        public override string DescriptionEN()
        {
            return "Ratio Vegetation Index (RVI) is a vegetation index based on remote sensing technology used to assess the cover and growth status of surface vegetation. When LAI value is high, that is, when vegetation is dense, its sensitivity will decrease. The range of \r\n value is 0~30+, and the range of general green vegetation area is 2~8.";
        }

        public override string DescriptionZH()
        {
            return "比值植被指数（Ratio Vegetation Index, RVI）是一种基于遥感技术的植被指数，用于评估地表植被的覆盖状况和生长状态。在LAI值很高，即植被茂密时其灵敏度会降低。\r\n值的范围是0~30+，一般绿色植被区的范围是2~8。";
        }
    }
}
