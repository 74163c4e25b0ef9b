/*
 * Computes PSRI from three band reflectances. GetIndexParams offers 500, 680 and 750 nm as default
 * bands, in the order Calculate takes them, and Calculate divides the 680 − 500 difference by the
 * 750 nm value. The Description methods return fixed text in English and Chinese. Unlike the
 * normalized-difference indices, the denominator is a single band, so the formula itself puts no
 * bound on the result.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 植被衰减指数（Plant Senescence Reflectance Index, PSRI）是一种专门设计用于监测植物衰老过程的光谱指数。它通过分析特定波长范围内的反射率变化来量化植被衰老的程度，这对于理解植物生命周期、评估作物健康状况以及研究环境胁迫对植被的影响具有重要意义。PSRI用来最大限度地提高类胡萝卜素（例如α-胡萝卜素和β-胡萝卜素）与叶绿素比率的灵敏度，PSRI的增加预示冠层胁迫性的增加、植被衰老的开始和植物果实的成熟。可用于植被健康监测、植物生理胁迫性检测和作物生产和产量分析。
    /// 值的范围是-1~1，一般绿色植被区的范围是-0.1~0.2。
    /// </summary>
    public class PlantSenescenceReflectanceIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Each entry's Value is the default wavelength in nm. No ValueType is set on
                    // any of these three.
                    Name = "R500",
                    Value = 500,
                    DescriptionZH = "500nm附近波长",
                    DescriptionEN = "Reflectance at 500nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R680",
                    Value = 680,
                    DescriptionZH = "680nm附近波长",
                    DescriptionEN = "Reflectance at 680nm",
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
        /// The subtraction runs r680 − r500, opposite to the argument order. Example: r500 0.05,
        /// r680 0.04 and r750 0.4 give −0.01 / 0.4 = −0.025; an r680 above r500 makes the result
        /// positive. A zero r750 gives an infinity, or NaN when r680 equals r500.
        /// </summary>
        public float Calculate(float r500, float r680, float r750)
        {
            return (r680 - r500) / r750;
        }

        public override string DescriptionEN()
        {
            return "The Plant Senescence Reflectance Index (PSRI) is a spectral index specifically designed to monitor the aging process of plants. It quantifies the extent of vegetation aging by analyzing reflectance changes over a specific wavelength range, which has important implications for understanding plant life cycles, assessing crop health, and studying the effects of environmental stress on vegetation. PSRI is used to maximize the sensitivity of the ratio of carotenoids (such as alpha-carotene and beta-carotene) to chlorophyll, and an increase in PSRI predicts an increase in canopy stress, the onset of vegetation senescence, and the ripening of plant fruits. It can be used for vegetation health monitoring, plant physiological stress detection and crop production and yield analysis. The range of \r\n value is -1~1, and the range of general green vegetation area is -0.1~0.2.";
        }

        public override string DescriptionZH()
        {
            return "植被衰减指数（Plant Senescence Reflectance Index, PSRI）是一种专门设计用于监测植物衰老过程的光谱指数。它通过分析特定波长范围内的反射率变化来量化植被衰老的程度，这对于理解植物生命周期、评估作物健康状况以及研究环境胁迫对植被的影响具有重要意义。PSRI用来最大限度地提高类胡萝卜素（例如α-胡萝卜素和β-胡萝卜素）与叶绿素比率的灵敏度，PSRI的增加预示冠层胁迫性的增加、植被衰老的开始和植物果实的成熟。可用于植被健康监测、植物生理胁迫性检测和作物生产和产量分析。\r\n值的范围是-1~1，一般绿色植被区的范围是-0.1~0.2。";
        }
    }
}
