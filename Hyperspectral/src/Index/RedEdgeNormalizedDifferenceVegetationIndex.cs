/*
 * Computes the red-edge NDVI from reflectance at 705 and 750 nm. GetIndexParams lists the two
 * default bands, and Calculate forms their normalized difference. The Description methods return
 * fixed English and Chinese text. The class has no state.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 红边归一化植被指数（Red Edge Normalized Difference Vegetation Index 705,NDVI 705）是一种基于红边波段的植被指数，主要用于增强对植被生理参数的敏感性，尤其在叶绿素含量和叶片结构监测中表现优异。相比常规NDVI（使用红光和近红外波段），红边NDVI在高生物量时不易饱和，能更好区分植被生理状态。
    /// 值的范围是-1~1，一般绿色植被区的范围是0.3~0.9，稀疏植被/裸土：接近0或负值，水体或云：可能出现负值。
    /// </summary>
    public class RedEdgeNormalizedDifferenceVegetationIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Listed first to match Calculate's first argument; the 750 nm entry follows.
                    Name = "R705",
                    Value = 705,
                    DescriptionZH = "705nm附近波长",
                    DescriptionEN = "Reflectance at 705m",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R750",
                    Value = 750,
                    DescriptionZH = "750nm附近波长",
                    DescriptionEN = "Reflectance at 750nm",
                },
            };
        }

        /// <summary>
        /// The arguments arrive as (r705, r750), but the numerator is r750 − r705, so swapping them
        /// at a call site flips the sign. Example: r705 0.1 and r750 0.4 give 0.3 / 0.5 = 0.6. For
        /// non-negative inputs the result lies in -1..1; both zero gives NaN.
        /// </summary>
        public float Calculate(float r705, float r750)
        {
            return (r750 - r705) / (r750 + r705);
        }

        public override string DescriptionEN()
        {
            return "Red Edge Normalized Difference Vegetation Index 705 (NDVI 705) is a vegetation index based on the red edge band, which is mainly used to enhance the sensitivity of physiological parameters of vegetation. It is especially excellent in chlorophyll content and leaf structure monitoring. Compared with conventional NDVI (using red light and near-infrared bands), red-edged NDVI is not easily saturated at high biomass and can better distinguish the physiological state of vegetation.\r\n The range of value is -1~1, the range of the general green vegetation area is 0.3~0.9, sparse vegetation/bare soil: close to 0 or negative, water or cloud: may appear negative.";
        }

        public override string DescriptionZH()
        {
            return "红边归一化植被指数（Red Edge Normalized Difference Vegetation Index 705,NDVI 705）是一种基于红边波段的植被指数，主要用于增强对植被生理参数的敏感性，尤其在叶绿素含量和叶片结构监测中表现优异。相比常规NDVI（使用红光和近红外波段），红边NDVI在高生物量时不易饱和，能更好区分植被生理状态。\r\n值的范围是-1~1，一般绿色植被区的范围是0.3~0.9，稀疏植被/裸土：接近0或负值，水体或云：可能出现负值。";
        }
    }
}
