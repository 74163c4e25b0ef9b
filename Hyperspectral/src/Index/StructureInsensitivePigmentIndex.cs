/*
 * Computes the Structure Insensitive Pigment Index from three reflectance bands, and supplies the
 * band list and bilingual descriptions through overrides of the base Index type. GetIndexParams
 * gives the wavelengths in the same order as Calculate's arguments. Calculate is a plain public
 * method, not an override, so callers pass the three reflectances to it directly.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 结构不敏感色素指数（Structure Insensitive Pigment Index, SIPI）旨在最大限度地减少冠层结构变量（如叶面积指数 LAI）对测量结果的影响，从而更好地表征叶肉结构，并指示类胡萝卜素与叶绿素比率的变化。SIPI用来最大限度地提高类胡萝卜素（例如α-胡萝卜素和β-胡萝卜素）与叶绿素比率在冠层结构（如叶面积指数）减少时的敏感度，SIPI的增加标识冠层胁迫性的增加。可用于植被健康监测、植物生理胁迫性检测和作物生产和产量分析。
    /// 值的范围是0~2，一般绿色植被区的范围是0.8~1.8。
    /// </summary>
    public class StructureInsensitivePigmentIndex : Hyperspectral.Index.Index
    {
        /// <summary>
        /// Bands at 445, 680 and 800 nm, matching Calculate's parameter order.
        /// </summary>
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            // A new list is built on each call, so a caller can change the returned entries
            // without affecting later calls.
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Value holds the wavelength in nanometres. No ValueType is set here, so each
                    // band entry keeps that property's default.
                    Name = "R445",
                    Value = 445,
                    DescriptionZH = "445nm附近波长",
                    DescriptionEN = "Reflectance at 445nm",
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
                    Name = "R800",
                    Value = 800,
                    DescriptionZH = "800nm附近波长",
                    DescriptionEN = "Reflectance at 800nm",
                },
            };
        }

        /// <summary>
        /// The result is not clamped to the 0~2 range the description gives. For example, r800 =
        /// 0.30, r680 = 0.35 and r445 = 0.05 give 0.25 / −0.05 = −5.
        /// </summary>
        public float Calculate(float r445, float r680, float r800)
        {
            // The numerator subtracts the 445 nm band and the denominator the 680 nm band.
            // r445 = 0.05, r680 = 0.06, r800 = 0.45 gives 0.40 / 0.39 ≈ 1.03. A zero denominator
            // yields NaN or infinity.
            return (r800 - r445) / (r800 - r680);
        }

        public override string DescriptionEN()
        {
            // The literal contains a CR-LF pair, so the text displays across two lines.
            return "The Structure Insensitive Pigment Index (SIPI) is designed to minimize the impact of canopy structural variables, such as leaf area index LAI, on the measured results, thereby better characterizing the mesophyll-based structure and indicating changes in the carotenoid-to-chlorophyll ratio. SIPI is used to maximize the sensitivity of the ratio of carotenoids (e.g., alpha-carotene and beta-carotene) to chlorophyll when canopy structure (e.g., leaf area index) is reduced, and an increase in SIPI indicates an increase in canopy stress. It can be used for vegetation health monitoring, plant physiological stress detection and crop production and yield analysis. The range of \r\n value is 0~2, and the range of general green vegetation area is 0.8~1.8.";
        }

        public override string DescriptionZH()
        {
            // The CR-LF pair puts the value-range sentence on its own line.
            return "结构不敏感色素指数（Structure Insensitive Pigment Index, SIPI）旨在最大限度地减少冠层结构变量（如叶面积指数 LAI）对测量结果的影响，从而更好地表征叶肉结构，并指示类胡萝卜素与叶绿素比率的变化。SIPI用来最大限度地提高类胡萝卜素（例如α-胡萝卜素和β-胡萝卜素）与叶绿素比率在冠层结构（如叶面积指数）减少时的敏感度，SIPI的增加标识冠层胁迫性的增加。可用于植被健康监测、植物生理胁迫性检测和作物生产和产量分析。\r\n值的范围是0~2，一般绿色植被区的范围是0.8~1.8。";
        }
    }
}
