/*
 * Holds the NDWI formula and its inputs. GetIndexParams offers the 857 nm and 1241 nm bands as
 * defaults, and Calculate takes reflectances at those bands in that order and returns their
 * normalized difference. The Description methods return fixed English and Chinese text. Nothing is
 * stored between calls.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 归一化水指数（Normalized Difference Water Index, NDWI）是一种利用遥感数据计算的植被指数，NDWI对冠层水分含量的变化非常敏感，因为在857 nm 和 1241 nm具有相似的反射率，但是又不同于液态水的吸收特性。应用于冠层胁迫性分析，在浓密叶型植被的叶面积指数的研究，植被生产力模型，着火性研究。
    /// 值的范围是-1~1，一般绿色植被区的范围是-0.1~0.4。
    /// </summary>
    public class NormalizedDifferenceWaterIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Value holds the default wavelength in nm for each band. No ValueType is set,
                    // so these entries keep the IndexParam default.
                    Name = "R857",
                    Value = 857,
                    DescriptionZH = "857nm附近波长",
                    DescriptionEN = "Reflectance at 857nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R1241",
                    Value = 1241,
                    DescriptionZH = "1241nm附近波长",
                    DescriptionEN = "Reflectance at 1241nm",
                },
            };
        }

        /// <summary>
        /// Subtracts the 1241 nm reflectance from the 857 nm one, so swapping the arguments flips
        /// the sign. Example: r857 0.4 and r1241 0.3 give 0.1 / 0.7 ≈ 0.143. A zero sum gives NaN
        /// or an infinity rather than an exception.
        /// </summary>
        public float Calculate(float r857, float r1241)
        {
            return (r857 - r1241) / (r857 + r1241);
        }

        public override string DescriptionEN()
        {
            return "Normalized Difference Water Index (NDWI) is a vegetation index calculated using remote sensing data. NDWI is very sensitive to changes in canopy water content because it has similar reflectance at 857 nm and 1241 nm. But it is different from the absorption properties of liquid water. It is used in canopy stress analysis, leaf area index research of dense foliage vegetation, vegetation productivity model, fire resistance research. The range of \r\n value is -1~1, and the range of general green vegetation area is -0.1~0.4.";
        }

        public override string DescriptionZH()
        {
            return "归一化水指数（Normalized Difference Water Index, NDWI）是一种利用遥感数据计算的植被指数，NDWI对冠层水分含量的变化非常敏感，因为在857 nm 和 1241 nm具有相似的反射率，但是又不同于液态水的吸收特性。应用于冠层胁迫性分析，在浓密叶型植被的叶面积指数的研究，植被生产力模型，着火性研究。\r\n值的范围是-1~1，一般绿色植被区的范围是-0.1~0.4。";
        }
    }
}
