/*
 * Computes the first carotenoid reflectance index as the difference of the reciprocal reflectances
 * at 510 and 550 nm, and supplies its input list and bilingual descriptions. GetIndexParams lists
 * R510 then R550, the same order Calculate expects, and nothing is stored between calls.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Calculate is a plain method, not an override, so it is reached through this type.
    /// </summary>
    public class CarotenoidReflectanceIndex1 : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            // Each entry's Value is the nominal wavelength in nm, and the list is rebuilt on each
            // call.
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "R510",
                    Value = 510,
                    DescriptionZH = "510nm附近波长",
                    DescriptionEN = "Reflectance at 510nm"
                },
                new IndexParam()
                {
                    Name = "R550",
                    Value = 550,
                    DescriptionZH = "550nm附近波长",
                    DescriptionEN = "Reflectance at 550nm"
                }
            };
        }

        /// <summary>
        /// 类胡萝卜素反射指数1
        /// </summary>
        /// <param name="r510">510nm附近的波长</param>
        /// <param name="r550">550nm附近的波长</param>
        /// <returns></returns>
        public float Calculate(float r510, float r550)
        {
            // Float arithmetic throughout. Example: r510 0.05 and r550 0.1 give 20 - 10 = 10. With
            // both inputs positive, the result is positive whenever r510 is below r550. A zero
            // input gives an infinite term rather than an exception.
            return (1 / r510) - (1 / r550);
        }

        public override string DescriptionEN()
        {
            // The text gives a typical range of 1 to 12 for green vegetation; Calculate does not
            // clamp its result to any range.
            return "Carotenoid Reflectance Index 1 (CRI1) is a remote sensing index used to assess carotenoid content in vegetation. CRI1 is very sensitive to carotenoids in leaves, and a high CRI1 value means that carotenoid content is higher relative to chlorophyll content. The value range of \r\nCRI1 is approximately 0 to 15+, and for general green vegetation areas, the typical range of CRI1 is 1 to 12. This means that in healthy green vegetation, the CRI1 value usually does not exceed 12; When vegetation is subjected to some form of stress, such as drought, disease, or other adverse conditions, it may lead to a relative increase in carotenoids, which increases the value of CRI1.\r\n Low CRI1 value: indicates that the carotenoid content is low, which may mean that the plant is in a good state of growth, or the chlorophyll content is high, masking the effect of carotenoids. \r\nHigh CRI1 value: indicates a high carotenoid content, possibly due to the plant undergoing some form of stress or color change before fall leaves, when the chlorophyll begins to break down and the proportion of carotenoids rises.";
        }

        public override string DescriptionZH()
        {
            return "类胡萝卜素反射指数1（Carotenoid Reflectance Index 1, CRI1）是一种用于评估植被中类胡萝卜素含量的遥感指标。CRI1 对叶片中的类胡萝卜素非常敏感，高的 CRI1 值意味着类胡萝卜素含量相对于叶绿素含量较多。\r\nCRI1 的值范围大约在0到15+之间，对于一般绿色植被区，CRI1 的典型范围是1到12。这意味着，在健康的绿色植被中，CRI1 的值通常不会超过12；而当植被受到某些形式的压力时，如干旱、病害或其他不利条件，可能会导致类胡萝卜素相对增加，从而使 CRI1 的值升高。\r\n低 CRI1 值：表示类胡萝卜素含量较低，可能意味着植物处于良好的生长状态，或者叶绿素含量较高，掩盖了类胡萝卜素的影响。\r\n高 CRI1 值：表明类胡萝卜素含量较高，可能是由于植物正在经历某种形式的压力，或者是秋季落叶前的颜色变化，此时叶绿素开始分解，类胡萝卜素的比例上升。";
        }
    }
}
