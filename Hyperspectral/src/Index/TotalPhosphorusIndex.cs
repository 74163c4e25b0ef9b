/*
 * Estimates a total phosphorus value from reflectance at 440, 500 and 800 nm, as a linear
 * combination of two log band ratios plus a constant. GetIndexParams lists the three default bands
 * in the order Calculate takes them. The Description methods return fixed text.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 总磷指数是水质分析中的一个重要参数，它衡量的是水体中所有磷化合物的总量，无论其化学形态如何。总磷包括溶解态的磷、颗粒态的磷、有机磷和无机磷。无机磷又可以细分为正磷酸盐（PO₄³⁻）、偏磷酸盐和焦磷酸盐等。
    /// </summary>
    public class TotalPhosphorusIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R440",
                    Value = 440,
                    DescriptionZH = "440nm附近波长",
                    DescriptionEN = "Reflectance at 440nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R500",
                    Value = 500,
                    DescriptionZH = "500nm附近波长",
                    DescriptionEN = "Reflectance at 500nm",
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
        /// When both ratios equal 1, the logs vanish and the result is the constant 0.188. Example:
        /// r440 0.02, r500 0.04 and r800 0.02 give 0.066 × ln 2 − 0.159 × ln 2 + 0.188 ≈ 0.124. A
        /// zero or negative ratio makes Math.Log return negative infinity or NaN, and the float
        /// cast keeps that value.
        /// </summary>
        public float Calculate(float r440, float r500, float r800)
        {
            return (float)(0.066 * System.Math.Log(r500 / r440) - 0.159 * System.Math.Log(r500 / r800) + 0.188);
        }

        public override string DescriptionEN()
        {
            return "The total phosphorus index is an important parameter in water quality analysis, which measures the total amount of all phosphorus compounds in the water, regardless of their chemical form. Total phosphorus includes dissolved phosphorus, particulate phosphorus, organic phosphorus, and inorganic phosphorus. Inorganic phosphorus can be further divided into orthophosphate (PO ₄³ ⁻), pyrophosphate, and pyrophosphate.";
        }

        public override string DescriptionZH()
        {
            return "总磷指数是水质分析中的一个重要参数，它衡量的是水体中所有磷化合物的总量，无论其化学形态如何。总磷包括溶解态的磷、颗粒态的磷、有机磷和无机磷。无机磷又可以细分为正磷酸盐（PO₄³⁻）、偏磷酸盐和焦磷酸盐等。";
        }
    }
}
