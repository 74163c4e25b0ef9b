/*
 * Computes a suspended-matter ratio of green to red reflectance. GetIndexParams offers default
 * bands at 550 and 660 nm, in the order Calculate takes them. The Description methods return fixed
 * text that maps result ranges (below 1, 1 to 2, above 2) to concentration levels.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 波段比值法（Suspended Matter Index，SMI）通过绿光与红光反射率的简单比值，提供了一种快速评估水体悬浮物浓度的工具。其优势在于计算简便、对低浓度敏感。
    /// 结果值< 1.0 高悬浮物浓度（红光反射率显著高于绿光，水体浑浊，如洪水期或河口泥沙区）。
    /// 结果值在1.0–2.0 中等悬浮物浓度（常见于轻度浑浊的河流、湖泊或近岸海域）。
    /// 结果值> 2.0 低悬浮物浓度（绿光透射性强，红光被吸收或散射少，如清澈水体或深海区域）。
    /// </summary>
    public class SuspendedMatterIndex : Hyperspectral.Index.Index
    {
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Red here defaults to 660 nm, unlike the 680 nm red band that the vegetation
                    // indices use.
                    Name = "GREEN",
                    Value = 550,
                    DescriptionZH = "绿光附近波长",
                    DescriptionEN = "Reflectance at GREEN",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "RED",
                    Value = 660,
                    DescriptionZH = "红光附近波长",
                    DescriptionEN = "Reflectance at RED",
                },
            };
        }

        /// <summary>
        /// Example: green 0.06 and red 0.03 give 2.0, the boundary between the middle and low
        /// ranges in the description text. A red value of 0 gives positive infinity for a positive
        /// green, and NaN when green is also 0.
        /// </summary>
        public float Calculate(float green, float red)
        {
            return (green / red);
        }

        public override string DescriptionEN()
        {
            return "Suspended Matter Index (SMI) is a simple ratio of green and red reflectance to provide a rapid assessment of the concentration of suspended matter in water. Its advantage is that it is easy to calculate and sensitive to low concentration. \r\n Result value < 1.0  high suspended matter concentration (red reflectance is significantly higher than green light, water turbidity, such as flood period or estuary sediment area). \r\n The result value is 1.0-2.0.  Medium concentration of suspended solids (commonly found in slightly cloudy rivers, lakes or coastal waters). \r\n Result value > 2.0  Low suspended matter concentration (green light transmission is strong, red light is absorbed or scattered less, such as clear water or deep sea areas).";
        }

        public override string DescriptionZH()
        {
            return "波段比值法（Suspended Matter Index，SMI）通过绿光与红光反射率的简单比值，提供了一种快速评估水体悬浮物浓度的工具。其优势在于计算简便、对低浓度敏感。\r\n结果值< 1.0 高悬浮物浓度（红光反射率显著高于绿光，水体浑浊，如洪水期或河口泥沙区）。\r\n结果值在1.0–2.0 中等悬浮物浓度（常见于轻度浑浊的河流、湖泊或近岸海域）。\r\n结果值> 2.0 低悬浮物浓度（绿光透射性强，红光被吸收或散射少，如清澈水体或深海区域）。";
        }
    }
}
