/*
 * Defines the normalized difference infrared index from 819 nm and 1649 nm reflectance.
 * GetIndexParams lists the bands in the order Calculate takes them, and Calculate returns their
 * normalized difference.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Normalized Difference Infrared Index (可用于生物质分析 NDII，归一化红外指数)
    /// 波段：819和1649
    /// </summary>
    public class NormalizedDifferenceInfraredIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
                new IndexParam{Name ="R819",Value =  819f,DescriptionZH = "819nm附近波长",DescriptionEN="Reflectance at 819nm" },
                new IndexParam { Name = "R1649",Value = 1649f ,DescriptionZH = "1649nm附近波长",DescriptionEN="Reflectance at 1649nm"}
            };
        }

        /// <summary>
        /// For non-negative inputs that are not both zero, the result lies between −1 and 1,
        /// reaching 1 when r1649 is 0; both zero gives NaN. Example: r819 0.5, r1649 0.3 gives 0.2
        /// / 0.8 = 0.25.
        /// </summary>
        public float Calculate(float r819,float r1649)
        {
            return (r819 - r1649) / (r819 + r1649);
        }

        /// <summary>
        /// Returns fixed text; a \r\n pair splits the value-range sentence across two lines.
        /// </summary>
        public override string DescriptionEN()
        {
            return
                "Normalized Difference Infrared Index (NDII), also known as the normalized Difference Infrared Index (NDII), is a remote sensing vegetation index that evaluates surface features by comparing reflectance in near-infrared (NIR) and short-wave infrared (SWIR) bands. In particular, the water content in vegetation. NDII is very sensitive to the change of water content in crop canopy, and the higher the value of NDII, the higher the water content. Applied to crop management, forest canopy monitoring, vegetation stress detection. The range of \r\n value is -1~1, and the range of general green vegetation area is 0.02~0.6";
        }

        public override string DescriptionZH()
        {
            return
    "归一化红外指数（Normalized Difference Infrared Index, NDII），也称为归一化差异红外指数，是一种遥感植被指数，它通过比较近红外（NIR）波段和短波红外（SWIR）波段的反射率来评估地表特征，特别是植被中的水分含量。NDII对农作物冠层的水分含量变化非常敏感，NDII的值越大表示水分含量越多。应用于农作物管理，森林冠层监测，植被胁迫性探测。\r\n值的范围是-1~1，一般绿色植被区的范围是0.02~0.6";
        }
    }


}
