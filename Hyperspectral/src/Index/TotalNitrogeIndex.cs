/*
 * Estimates a total nitrogen value from reflectance at 500, 600 and 850 nm, using a fixed formula
 * that mixes an exponential and a logarithm of band ratios. GetIndexParams lists the three default
 * bands in the order Calculate takes them. The Description methods return fixed text.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 总氮指数是水质分析中的一个重要指标，它代表了水中所有氮化合物的总和，包括无机氮（如硝酸盐NO₃⁻、亚硝酸盐NO₂⁻、铵离子NH₄⁺）和有机氮（如蛋白质、氨基酸和其它含氮有机物）。总氮指数的测定对于评估水体的营养状态和潜在的富营养化风险非常重要。
    /// </summary>
    public class TotalNitrogeIndex : Hyperspectral.Index.Index
    {
        /// <summary>
        /// Computed in double through Math.Exp and Math.Log, then cast to float. Example: r500
        /// 0.04, r600 0.04 and r850 0.02 give 0.059 × e − 0.089 × ln 2 − 0.012 ≈ 0.087. An
        /// r500/r850 of zero or below makes the log term NaN or infinite. An r600/r500 ratio above
        /// about 91 overflows the float cast to infinity.
        /// </summary>
        public float Calculate(float r500, float r600, float r850)
        {
            return (float)(0.059 * System.Math.Exp(r600 / r500) - 0.089 * System.Math.Log(r500 / r850) - 0.012);
        }

        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R500",
                    Value = 500,
                    DescriptionZH = "500nm附近波长",
                    DescriptionEN = "Reflectance at 500nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R600",
                    Value = 600,
                    DescriptionZH = "600nm附近波长",
                    DescriptionEN = "Reflectance at 600nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R850",
                    Value = 850,
                    DescriptionZH = "850nm附近波长",
                    DescriptionEN = "Reflectance at 850nm",
                },
            };
        }

        public override string DescriptionEN()
        {
            return "The total nitrogen index is an important indicator in water quality analysis, representing the sum of all nitrogen compounds in water, including inorganic nitrogen (such as nitrate NO ∝⁻, nitrite NO ₂⁻, ammonium ion NH ₄⁺) and organic nitrogen (such as proteins, amino acids, and other nitrogen-containing organic compounds). The determination of total nitrogen index is crucial for assessing the nutritional status of water bodies and potential eutrophication risks.";
        }

        public override string DescriptionZH()
        {
            return "总氮指数是水质分析中的一个重要指标，它代表了水中所有氮化合物的总和，包括无机氮（如硝酸盐NO₃⁻、亚硝酸盐NO₂⁻、铵离子NH₄⁺）和有机氮（如蛋白质、氨基酸和其它含氮有机物）。总氮指数的测定对于评估水体的营养状态和潜在的富营养化风险非常重要。";
        }
    }
}
