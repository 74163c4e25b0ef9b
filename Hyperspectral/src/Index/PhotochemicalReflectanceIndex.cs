/*
 * Computes PRI from reflectance at 531 and 570 nm. GetIndexParams lists those two bands as
 * defaults, and Calculate forms their normalized difference in the same argument order. The
 * Description methods return fixed English and Chinese text for display. The class holds no
 * fields, so instances are interchangeable.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 光化学植被指数（Photochemical Reflectance Index, PRI）是一种特殊的植被指数，它通过分析531 nm和570 nm两个特定波段处的反射率来评估植物的光能利用率（Light Use Efficiency, LUE）。这两个波段的选择与叶黄素循环密切相关，而叶黄素循环是植物应对光照强度变化的一种生理机制。PRI对活植物的类胡萝卜素（尤其黄色色素）变化非常敏感，类胡萝卜素可标识光合作用光的利用率，或者碳吸收效率。可用于研究植被生产力和胁迫性，常绿灌木植被的健康，森林以及农作物的衰老。
    /// 值的范围是-1~1，一般绿色植被区的范围是-0.2~0.2。
    /// </summary>
    public class PhotochemicalReflectanceIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // The order of entries matches Calculate's arguments: 531 nm first, 570 nm
                    // second.
                    Name = "R531",
                    Value = 531,
                    DescriptionZH = "531nm附近波长",
                    DescriptionEN = "Reflectance at 531nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R570",
                    Value = 570,
                    DescriptionZH = "570nm附近波长",
                    DescriptionEN = "Reflectance at 570nm",
                },
            };
        }

        /// <summary>
        /// The result is (r531 − r570) / (r531 + r570), so it stays within -1..1 when both inputs
        /// are non-negative and not both zero. Example: r531 0.10 and r570 0.12 give −0.02 / 0.22 ≈
        /// −0.091. Both zero gives NaN; a zero sum with non-zero inputs gives an infinity.
        /// </summary>
        public float Calculate(float r531, float r570)
        {
            return (r531 - r570) / (r531 + r570);
        }

        public override string DescriptionEN()
        {
            return "Photochemical Reflectance Index (PRI) is a special vegetation index. It assesses the Light Use Efficiency (LUE) of plants by analyzing the reflectance at two specific bands, 531 nm and 570 nm. The choice of these two bands is closely related to the lutein cycle, which is a physiological mechanism for plants to cope with changes in light intensity. PRI is sensitive to changes in carotenoids (especially yellow pigments) in living plants, which indicate the efficiency of photosynthesis, or carbon uptake. It can be used to study vegetation productivity and stress, the health of evergreen shrub vegetation, and the aging of forests as well as crops. The range of \r\n value is -1~1, and the range of general green vegetation area is -0.2~0.2.";
        }

        public override string DescriptionZH()
        {
            return "光化学植被指数（Photochemical Reflectance Index, PRI）是一种特殊的植被指数，它通过分析531 nm和570 nm两个特定波段处的反射率来评估植物的光能利用率（Light Use Efficiency, LUE）。这两个波段的选择与叶黄素循环密切相关，而叶黄素循环是植物应对光照强度变化的一种生理机制。PRI对活植物的类胡萝卜素（尤其黄色色素）变化非常敏感，类胡萝卜素可标识光合作用光的利用率，或者碳吸收效率。可用于研究植被生产力和胁迫性，常绿灌木植被的健康，森林以及农作物的衰老。\r\n值的范围是-1~1，一般绿色植被区的范围是-0.2~0.2。";
        }
    }
}
