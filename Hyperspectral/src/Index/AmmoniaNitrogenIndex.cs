/*
 * Computes an ammonia nitrogen estimate from three reflectance values and describes the index in
 * two languages. GetIndexParams lists the inputs in the same order Calculate takes them, each with
 * its nominal wavelength in nm, and the two Description overrides return fixed texts.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    public class AmmoniaNitrogenIndex:Index
    {
        public float Calculate(float r500, float r600, float r850)
        {
            // The constants are doubles, so the whole expression is evaluated in double and then
            // cast to float; Math.Log is the natural log. Example: r500 0.1, r600 0.2, r850 0.1
            // gives 0.139*2 - 0.508*ln(1) + 0.672 = 0.95.
            return (float) (0.139 * (r600 / r500) - 0.508 * Math.Log(r500 / r850) +0.672);
        }

        public override List<IndexParam> GetIndexParams()
        {
            // A new list is built on every call, so a caller may change the one it gets.
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "R500",
                    Value = 500,
                    DescriptionZH = "500nm附近波长",
                    DescriptionEN = "Reflectance at 500nm"
                },
                new IndexParam()
                {
                    Name = "R600",
                    Value = 600,
                    DescriptionZH = "600nm附近波长",
                    DescriptionEN = "Reflectance at 600nm"
                },
                new IndexParam()
                {
                    Name = "R850",
                    Value = 850,
                    DescriptionZH =  "850nm附近波长",
                    DescriptionEN = "Reflectance at 850nm"
                }
            };
        }

        public override string DescriptionEN()
        {
            return "The ammonia nitrogen index is an important parameter in water quality monitoring, used to measure the concentration of nitrogen in the form of ammonia (NH3) and ammonium ions (NH ₄⁺) in water bodies. Ammonia nitrogen is a key component of the nitrogen cycle in water bodies and one of the main causes of eutrophication. It can come from various sources such as agricultural, industrial, and domestic wastewater discharge.";
        }

        public override string DescriptionZH()
        {
            return "氨氮指数是水质监测中的一个重要参数，用于衡量水体中以氨（NH₃）和铵离子（NH₄⁺）形式存在的氮的浓度。氨氮是水体中氮循环的一个关键组成部分，同时也是水体富营养化的主要原因之一，它可以来源于农业、工业、生活污水排放等多种途径。";
        }
    }
}
