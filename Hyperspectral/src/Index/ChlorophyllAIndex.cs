/*
 * Defines a chlorophyll-A index from near-infrared and red reflectance: GetIndexParams lists NIR
 * at 800 nm and RED at 680 nm in the order Calculate takes them, and Calculate applies a fixed
 * quadratic in their ratio.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Chloro phyl Index(叶绿素A指数)
    /// 波段：NIR，RED
    /// </summary>
    public class ChlorophyllAIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
                new IndexParam{Name="NIR",Value = 800,DescriptionZH = "近红外附近波长",DescriptionEN="Reflectance at NIR"},
                new IndexParam { Name = "RED",Value = 680 ,DescriptionZH = "红光附近波长",DescriptionEN="Reflectance at RED" },
            };

        }
        /// <summary>
        /// The ratio nir / red is taken in float, and the quadratic is evaluated in double. Its
        /// minimum lies at a ratio of about 0.091, so any finite ratio gives at least about 29.70.
        /// Example: nir 0.5, red 0.1 gives ratio 5 and 102.225 − 3.73 + 29.733 ≈ 128.23. A zero red
        /// with a non-negative nir gives NaN.
        /// </summary>
        public float Calculate(float nir,float red)
        {
           return  (float)(4.089 * Math.Pow(nir / red, 2) - 0.746 * (nir / red) + 29.733);
        }

        public override string DescriptionEN()
        {
            return
                "The chlorophyll-A index is an important water quality indicator in aquatic ecology and oceanography, used to measure the biomass of phytoplankton (mainly algae) in water bodies. Chlorophyll A is the main pigment in most photosynthetic organisms, and its concentration can directly reflect the quantity and activity of primary producers in water bodies. Therefore, it is a key parameter for evaluating the degree of eutrophication, productivity, and ecological health of water bodies.";
        }

        public override string DescriptionZH()
        {
            return
               "叶绿素A指数是水体生态学和海洋学中一个重要的水质指标，用于衡量水体中浮游植物（主要是藻类）的生物量。叶绿素A是大多数光合生物体内主要的色素，它的浓度可以直接反映水体中初级生产者的数量和活性，因此是评估水体富营养化程度、生产力和生态健康的关键参数。";
        }
    }

}
