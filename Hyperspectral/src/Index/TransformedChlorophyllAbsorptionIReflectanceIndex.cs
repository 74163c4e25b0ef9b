/*
 * Computes TCARI from reflectance at 550, 670 and 700 nm. GetIndexParams lists the three default
 * bands in the order Calculate takes them. Calculate combines the 700 − 670 difference with a
 * ratio-weighted 700 − 550 correction. The Description methods return fixed bilingual text
 * describing low, medium and high results. The class stores nothing, so results depend only on the
 * arguments.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 转换型叶绿素吸收比率指数（Transformed Chlorophyll Absorption in Reflectance Index, TCARI）是一种专门设计用于估算植被中叶绿素含量的遥感植被指数。该指数旨在通过减少土壤背景和其他非叶绿素成分的影响，提高对叶绿素浓度估计的准确性。
    /// 低值：当 TCARI 值较低时，这可能表明植被中的叶绿素含量较少，或者存在较多的非绿色植被成分（如枯枝落叶、裸土等），这些因素都会导致红光波段（670 nm 附近）的吸收减弱，从而使得 TCARI 计算公式中的分子部分变小。此外，如果土壤背景较强，也会对 TCARI 的值产生负面影响，使其偏低。因此，在解释低 TCARI 值时，需要结合实地情况考虑是否存在上述干扰因素。
    /// 中等值：对于健康的绿色植被而言，TCARI 值通常处于一个中间水平，这反映了正常的叶绿素含量和光合作用活性。此时，植被在红光区有明显的吸收特征，而在近红外区则表现出较高的反射特性，这两者的组合使得 TCARI 能够有效地捕捉到叶绿素的信息。值得注意的是，随着植被生长阶段的不同，TCARI 值也可能发生变化，例如从生长期到成熟期再到衰老期，TCARI 值可能会经历先升高后降低的过程。
    /// 高值：当 TCARI 值较高时，意味着植被中的叶绿素含量丰富，光合作用能力强。这种情况常见于茂密且健康的森林、草地或农作物田地。高 TCARI 值不仅指示了高水平的叶绿素浓度，还可能暗示着良好的水分状况和充足的营养供应，这些都是支持植物旺盛生长的重要条件。不过，过高或异常高的 TCARI 值也可能是由于某些特殊情况造成的，比如过度施肥导致的氮素过量积累，或者是病虫害引起的叶片颜色加深等现象。
    /// </summary>
    public class TransformedChlorophyllAbsorptionIReflectanceIndex : Hyperspectral.Index.Index
    {
        /// <summary>
        /// Returns a new list on every call, with one entry per Calculate argument.
        /// </summary>
        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // Name and Value set the band. The two description strings are display text
                    // only; Calculate does not read them.
                    Name = "R550",
                    Value = 550,
                    DescriptionZH = "550nm附近波长",
                    DescriptionEN = "Reflectance at 500nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R670",
                    Value = 670,
                    DescriptionZH = "670nm附近波长",
                    DescriptionEN = "Reflectance at 600nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R700",
                    Value = 700,
                    DescriptionZH = "700nm附近波长",
                    DescriptionEN = "Reflectance at 700nm",
                },
            };
        }

        /// <summary>
        /// Steps: d1 = r700 − r670, d2 = r700 − r550, correction = 0.2 × d2 × (r700 / r670), result
        /// = 3 × (d1 − correction). The 0.2 literal is a double, so the correction and the result
        /// are computed in double and cast to float. Example: r550 0.08, r670 0.04 and r700 0.1
        /// give d1 0.06, d2 0.02, ratio 2.5 and correction 0.01, so the result is 3 × 0.05 = 0.15.
        /// </summary>
        public float Calculate(float r550, float r670, float r700)
        {
            // An r670 of 0 makes the ratio infinite, so the result becomes an infinity, or NaN
            // when d2 is also 0. The result is negative whenever the correction exceeds d1.
            return (float)(3 * ((r700 - r670) - 0.2 * (r700 - r550) * (r700 / r670)));
        }

        /// <summary>
        /// The English text separates its low, medium and high value paragraphs with \r\n, as
        /// DescriptionZH does.
        /// </summary>
        public override string DescriptionEN()
        {
            return "The Transformed Chlorophyll Absorption in Reflectance Index (TCARI) is a remote sensing vegetation index specially designed to estimate chlorophyll content in vegetation. The index aims to improve the accuracy of chlorophyll concentration estimates by reducing the influence of soil background and other non-chlorophyll components.\r\n Low value: When the TCARI value is low, it may indicate that the chlorophyll content in the vegetation is less, or there are more non-green vegetation components (such as dead leaves, bare soil, etc.), these factors will lead to the absorption of the red band (near 670 nm) is weakened, thus making the molecular part of the TCARI calculation formula smaller. In addition, if the soil background is strong, it will also have a negative impact on the TCARI value, making it low. Therefore, when interpreting the low TCARI value, it is necessary to consider whether the above interfering factors exist in the light of the field situation.\r\n For healthy green vegetation, TCARI values are usually at an intermediate level, which reflects normal chlorophyll content and photosynthetic activity. At this time, vegetation has obvious absorption characteristics in the red region, while it shows high reflection characteristics in the near infrared region, and the combination of the two allows TCARI to effectively capture chlorophyll information. It is worth noting that TCARI value may also change with different growth stages of vegetation. For example, from growth stage to maturity stage and then to aging stage, TCARI value may go through a process of first increasing and then decreasing . \r\nHigh value: When the TCARI value is high, it means that the chlorophyll content in the vegetation is rich and the photosynthesis ability is strong. This condition is most common in dense and healthy forests, grasslands or crop fields. High TCARI values not only indicate a high level of chlorophyll concentration, but may also indicate a good water status and adequate nutrient supply, which are important conditions to support vigorous plant growth. However, high or abnormally high TCARI values can also be caused by special conditions, such as excessive nitrogen accumulation due to excessive fertilization, or leaf color darkening due to pests and diseases6.";
        }

        /// <summary>
        /// Returns the same Chinese text as the class summary, joined with \r\n breaks.
        /// </summary>
        public override string DescriptionZH()
        {
            return "转换型叶绿素吸收比率指数（Transformed Chlorophyll Absorption in Reflectance Index, TCARI）是一种专门设计用于估算植被中叶绿素含量的遥感植被指数。该指数旨在通过减少土壤背景和其他非叶绿素成分的影响，提高对叶绿素浓度估计的准确性。\r\n低值：当 TCARI 值较低时，这可能表明植被中的叶绿素含量较少，或者存在较多的非绿色植被成分（如枯枝落叶、裸土等），这些因素都会导致红光波段（670 nm 附近）的吸收减弱，从而使得 TCARI 计算公式中的分子部分变小。此外，如果土壤背景较强，也会对 TCARI 的值产生负面影响，使其偏低。因此，在解释低 TCARI 值时，需要结合实地情况考虑是否存在上述干扰因素。\r\n中等值：对于健康的绿色植被而言，TCARI 值通常处于一个中间水平，这反映了正常的叶绿素含量和光合作用活性。此时，植被在红光区有明显的吸收特征，而在近红外区则表现出较高的反射特性，这两者的组合使得 TCARI 能够有效地捕捉到叶绿素的信息。值得注意的是，随着植被生长阶段的不同，TCARI 值也可能发生变化，例如从生长期到成熟期再到衰老期，TCARI 值可能会经历先升高后降低的过程。\r\n高值：当 TCARI 值较高时，意味着植被中的叶绿素含量丰富，光合作用能力强。这种情况常见于茂密且健康的森林、草地或农作物田地。高 TCARI 值不仅指示了高水平的叶绿素浓度，还可能暗示着良好的水分状况和充足的营养供应，这些都是支持植物旺盛生长的重要条件。不过，过高或异常高的 TCARI 值也可能是由于某些特殊情况造成的，比如过度施肥导致的氮素过量积累，或者是病虫害引起的叶片颜色加深等现象。";
        }
    }
}
