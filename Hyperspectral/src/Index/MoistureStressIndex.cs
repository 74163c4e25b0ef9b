/*
 * Defines the moisture stress index as a plain ratio of 1599 nm to 819 nm reflectance, with
 * GetIndexParams listing 819 nm before 1599 nm to match the parameter order of Calculate.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Moisture Stress Index (MSI, 水分胁迫指数)
    /// 波段：819和1599
    /// </summary>
    public class MoistureStressIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam{Name = "R819",Value = 819f,DescriptionZH = "819nm附近波长",DescriptionEN="Reflectance at 819nm"},
                new IndexParam { Name = "R1599",Value = 1599f ,DescriptionZH = "1599nm附近波长",DescriptionEN="Reflectance at 1599nm"}

            };

        }

        /// <summary>
        /// Float division with no guard: a zero r819 gives Infinity, or NaN when r1599 is also
        /// zero. Example: r819 0.5, r1599 0.3 gives 0.6. The 1599 nm band is the numerator, so the
        /// value rises as that reflectance rises relative to 819 nm.
        /// </summary>
        public float Calculate(float r819,float r1599)
        {
            return r1599 / r819;
        }

        public override string DescriptionEN()
        {
            return
                "Moisture Stress Index (MSI) MSI is very sensitive to the increase of leaf moisture content. When the water content of leaves increased, the absorption intensity at 1599nm also increased, but the absorption intensity at 819nm had no effect. It is used in canopy stress analysis, productivity prediction and modeling, fire threat condition analysis, and ecosystem physiological function research. Contrary to other water indices, the higher the MSI value, the more severe the water stress and the lower the water content. The range of \r\n value is 0~3+, and the range of general green vegetation area is 0.4~2.";
        }

        public override string DescriptionZH()
        {
            return
    "水分胁迫指数(Moisture Stress Index,MSI) MSI对叶片水分含量的增加非常敏感。当叶片水分含量的增加，在1599nm处的吸收强度也增加，而在819nm处的吸收强度没有影响。应用于冠层胁迫性分析，生产力预测与建模，着火威胁条件分析，以及生态系统生理机能研究。与其他水指数相反，MSI值越大，水分胁迫性越严重和水分含量越少。\r\n值的范围是0~3+，一般绿色植被区的范围是0.4~2。";
        }
    }


}
