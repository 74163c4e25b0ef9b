/*
 * Computes the second carotenoid reflectance index from the 510 and 700 nm reflectances, using the
 * same reciprocal-difference form as CRI1 but a longer second wavelength. GetIndexParams lists
 * R510 then R700 to match Calculate's argument order, and the descriptions are fixed texts.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    public class CarotenoidReflectanceIndex2 : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            // Values are nominal wavelengths in nm; the trailing comma after the last entry adds
            // no element.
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
                    Name = "R700",
                    Value = 700,
                    DescriptionZH = "700nm附近波长",
                    DescriptionEN = "Reflectance at 700nm"
                },
            };
        }

        /// <summary>
        /// 类胡萝卜素反射指数2
        /// </summary>
        /// <param name="r510">510nm附近的波长</param>
        /// <param name="r700">700nm附近的波长</param>
        /// <returns></returns>
        public float Calculate(float r510, float r700)
        {
            // Example: r510 0.05 and r700 0.2 give 20 - 5 = 15. Swapping the arguments flips the
            // sign, so they must be passed in this order.
            return (1 / r510) - (1 / r700);
        }

        public override string DescriptionEN()
        {
            // As with CRI1, the stated typical range of 1 to 11 is text only, since Calculate
            // applies no bounds.
            return "The Carotenoid Reflectance Index 2 (CRI2) is a remote sensing index used to assess carotenoid content in vegetation. CRI2, an improved version of CRI1, is more effective when carotenoid concentrations are high, and a high CRI2 value means that carotenoid content is higher than chlorophyll content. CRI2 values also range from approximately 0 to 15+, with a typical CRI2 range of 1 to 11 for general green vegetation areas.\r\n Low CRI2 value: indicates that the carotenoid content is low, which may mean that the plant is in a good state of growth, or the chlorophyll content is high, masking the effect of carotenoids. \r\nHigh CRI2 value: indicates a high carotenoid content, possibly due to the plant undergoing some form of stress or color change before fall leaves, when the chlorophyll begins to break down and the proportion of carotenoids rises.";
        }

        public override string DescriptionZH()
        {
            return "类胡萝卜素反射指数2（Carotenoid Reflectance Index 2, CRI2）是一种用于评估植被中类胡萝卜素含量的遥感指标。CRI2是CRI1的改进型，在类胡萝卜素浓度高时更加有效，高的CRI2值意味类胡萝卜素含量相比叶绿素含量多。CRI2 的值范围同样大约在0到15+之间，对于一般绿色植被区，CRI2 的典型范围是1到11。\r\n低 CRI2 值：表示类胡萝卜素含量较低，可能意味着植物处于良好的生长状态，或者叶绿素含量较高，掩盖了类胡萝卜素的影响。\r\n高 CRI2 值：表明类胡萝卜素含量较高，可能是由于植物正在经历某种形式的压力，或者是秋季落叶前的颜色变化，此时叶绿素开始分解，类胡萝卜素的比例上升。";
        }
    }
}
