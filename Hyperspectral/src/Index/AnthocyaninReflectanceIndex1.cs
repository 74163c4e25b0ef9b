/*
 * Computes two anthocyanin reflectance indices: ARI1 from the 550 and 700 nm reflectances, and
 * ARI2 as that same difference scaled by the 800 nm reflectance. Each class pairs a Calculate
 * method with a GetIndexParams list whose entries follow Calculate's argument order, plus fixed
 * English and Chinese descriptions. Neither class keeps state; every call works only on its
 * arguments.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Holds no fields, and Calculate is not an override, so callers reach it through this concrete
    /// type.
    /// </summary>
    public class AnthocyaninReflectanceIndex1 : Index
    {
        /// <summary>
        /// 花青素反射指数计算
        /// </summary>
        /// <param name="r550">550nm附近的波长</param>
        /// <param name="r700">700nm附近的波长</param>
        /// <returns></returns>
        public float Calculate(float r550, float r700)
        {
            // Works in float with no casts. Example: r550 0.1 and r700 0.2 give 10 - 5 = 5. A zero
            // input makes its reciprocal infinite rather than throwing, because float division
            // does not raise on zero.
            return (1/r550)-(1/r700);
        }

        /// <summary>
        /// Value holds the nominal wavelength in nm for each input, and a fresh list is returned on
        /// each call.
        /// </summary>
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "R550",
                    Value = 550,
                    DescriptionZH = "550nm附近波长",
                    DescriptionEN = "Reflectance at 550nm"
                },
                new IndexParam()
                {
                    Name = "R700",
                    Value = 700,
                    DescriptionZH = "700nm附近波长",
                    DescriptionEN = "Reflectance at 700nm"
                }
            };
        }

        public override string DescriptionEN()
        {
            // Paragraphs inside the string are split by \r\n, and the stated range for green
            // vegetation is text only, since Calculate applies no bounds.
            return "Anthocyanin Reflectance Index 1 (ARI1) is a remote sensing vegetation index specially used to evaluate anthocyanin content in plant leaves. Anthocyanins are water-soluble pigments in plant cell vacuoles, which not only give plants color, such as red, purple and blue, but also play an important role in plant growth and development, stress resistance and pollinator attraction. The range of the value is 0~0.2+, and the range of the general green vegetation area is 0.001~0.1\r\n Low ARI1 value: indicates that the anthocyanin content is low, which may mean that the plant is in a good state of growth, or the chlorophyll content is high, which covers the effect of anthocyanin.\r\n High ARI1 value: indicates a high anthocyanin content, possibly due to the plant undergoing some form of stress or color change before fall leaves, when the chlorophyll begins to break down and the ratio of anthocyanins rises. In addition, the anthocyanin content in new leaves is often higher, so the photosynthetic rate in new leaves is low";
        }

        public override string DescriptionZH()
        {
            // Chinese counterpart of DescriptionEN with the same \r\n paragraph breaks, so both
            // languages show the same structure.
            return "花青素反射指数1（Anthocyanin Reflectance Index 1, ARI1）是一种专门用于评估植物叶片中花青素含量的遥感植被指数。花青素是植物细胞液泡中的一种水溶性色素，它不仅赋予植物色彩，如红色、紫色和蓝色，还在植物的生长发育、抗逆性和吸引传粉者等方面发挥重要作用。值的范围是0~0.2+，一般绿色植被区的范围是0.001~0.1\r\n低 ARI1 值：表示花青素含量较低，可能意味着植物处于良好的生长状态，或者叶绿素含量较高，掩盖了花青素的影响。\r\n高 ARI1 值：表明花青素含量较高，可能是由于植物正在经历某种形式的压力，或者是秋季落叶前的颜色变化，此时叶绿素开始分解，花青素的比例上升。此外，新叶中花青素含量也往往较高，因此新叶中光合速率偏低";
        }
    }


    /// <summary>
    /// Needs one more input than ARI1; its entries and Calculate's arguments both run R550, R700,
    /// R800.
    /// </summary>
    public class AnthocyaninReflectanceIndex2 : Index
    {
       

        public override List<IndexParam> GetIndexParams()
        {
            // The trailing comma after the last entry is accepted by the collection initializer
            // and adds no element.
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "R550",
                    Value = 550,
                    DescriptionZH = "500nm附近波长",
                    DescriptionEN = "Reflectance at 500nm"
                },
                new IndexParam()
                {
                    Name = "R700",
                    Value = 700,
                    DescriptionZH = "700nm附近波长",
                    DescriptionEN = "Reflectance at 700nm"
                },
                new IndexParam()
                {
                    Name = "R800",
                    Value = 800,
                    DescriptionZH = "800nm附近波长",
                    DescriptionEN = "Reflectance at 800nm"
                },
                
            };
        }

        /// <summary>
        /// Takes its arguments in the order GetIndexParams lists them, so reflectances can be
        /// passed by position.
        /// </summary>
        public float Calculate(float r550, float r700, float r800)
        {
            // Same reciprocal difference as ARI1, multiplied by r800. Example: r550 0.1, r700 0.2,
            // r800 0.4 give (10 - 5) * 0.4 = 2. When r550 equals r700 the result is 0 whatever
            // r800 is.
            return (1 / r550 - 1 / r700) * r800;
        }

        public override string DescriptionEN()
        {
            // Same layout as the ARI1 text, with an extra passage on ARI2, and paragraphs split by
            // \r\n.
            return "Anthocyanin Reflectance Index 2 (ARI2) is a remote sensing vegetation index specially used to evaluate anthocyanin content in plant leaves. Anthocyanins are water-soluble pigments in plant cell vacuoles, which not only give plants color, such as red, purple and blue, but also play an important role in plant growth and development, stress resistance and pollinator attraction. ARI2 is very sensitive to anthocyanins in leaves, and a higher ARI2 value indicates the growth or death of vegetation canopy. ARI2 is an improvement of ARI1 and is more effective when anthocyanin concentrations are high. The range of the value is 0~0.2+, and the range of the general green vegetation area is 0.001~0.1\r\n Low ARI2 value: indicates that the anthocyanin content is low, which may mean that the plant is in a good state of growth, or the chlorophyll content is high, which covers the effect of anthocyanin. \r\nHigh ARI2 value: indicates a high anthocyanin content, which may be due to the plant undergoing some form of stress or color change before fall leaves, when the chlorophyll begins to break down and the ratio of anthocyanins rises. In addition, the anthocyanin content in new leaves is often higher, so the photosynthetic rate in new leaves is low.";
        }

        public override string DescriptionZH()
        {
            return "花青素反射指数2（Anthocyanin Reflectance Index 2, ARI2）是一种专门用于评估植物叶片中花青素含量的遥感植被指数。花青素是植物细胞液泡中的一种水溶性色素，它不仅赋予植物色彩，如红色、紫色和蓝色，还在植物的生长发育、抗逆性和吸引传粉者等方面发挥重要作用。ARI2对叶片中的花青素非常敏感，ARI2值越大表明植被冠层增长或者死亡。ARI2 是ARI1的改进，当花青素浓度高时更加有效。值的范围是0~0.2+，一般绿色植被区的范围是0.001~0.1\r\n低 ARI2 值：表示花青素含量较低，可能意味着植物处于良好的生长状态，或者叶绿素含量较高，掩盖了花青素的影响。\r\n高 ARI2 值：表明花青素含量较高，可能是由于植物正在经历某种形式的压力，或者是秋季落叶前的颜色变化，此时叶绿素开始分解，花青素的比例上升。此外，新叶中花青素含量也往往较高，因此新叶中光合速率偏低。";
        }
    }


}
