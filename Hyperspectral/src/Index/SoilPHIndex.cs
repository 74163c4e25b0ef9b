/*
 * Estimates soil pH as a fixed linear function of a blue-band reflectance and a short-wave
 * infrared reflectance. GetIndexParams lists Blue then Infrared, matching Calculate's argument
 * order, and the descriptions are fixed texts.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    public class SoilPHIndex : Index
    {
       

        /// <summary>
        /// 土壤pH计算公式
        /// </summary>
        /// <param name="blue">515 nm处光谱反射率（波长范围501-530 nm）</param>
        /// <param name="infrared">1600 nm处光谱反射率（波长范围1588-1612 nm）</param>
        /// <returns></returns>
        public float Calculate(float blue, float infrared)
        {
            // Evaluated in double because the constants are doubles, then cast to float. Example:
            // blue 0.1 and infrared 0.3 give 7.84 + 0.046 - 0.036 = 7.85, and both inputs at 0
            // give the intercept 7.84. The result is not clamped to the 0 to 14 pH scale.
            return (float)(7.84+0.46*blue-0.12*infrared);
        }

        public override List<IndexParam> GetIndexParams()
        {
            // A new list is returned on each call; Value is the nominal wavelength in nm for each
            // band.
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "Blue",
                    Value = 480,
                    DescriptionZH ="蓝光附近波长",
                    DescriptionEN = "Reflectivity of the blue light band"
                },
                new IndexParam()
                {
                    Name = "Infrared",
                    Value = 1600,
                    DescriptionZH =  "短波红外2附近波长",
                    DescriptionEN = "Reflectance in the short-wave infrared 2 band"
                }
            };
        }

        public override string DescriptionEN()
        {
            // Built from two literals joined with + into a single string, with no line break
            // between the two sentences' paragraphs.
            return "Soil acidity and alkalinity are indicators that measure the concentration of hydrogen ions (H⁺) in soil solutions. They are typically expressed as pH values and are one of the important basic properties of soil, directly influencing the availability of soil nutrients, microbial activity, crop growth, and the forms and migration of soil heavy metals. " +
                   "Soil pH is a key indicator reflecting soil fertility and health status, and its level directly affects agricultural production and the environment. By accurately measuring and scientifically regulating soil acidity and alkalinity, it is possible to optimize soil nutrient supply, increase crop yields, and is an important part of soil quality management.";
        }

        public override string DescriptionZH()
        {
            return "土壤酸碱度是衡量土壤溶液中氢离子（H⁺）浓度的指标，通常用pH 值表示，是土壤重要的基本性质之一，直接影响土壤养分的有效性、微生物活性、作物生长及土壤重金属的形态与迁移。" +
                   "土壤 pH 值是反映土壤肥力和健康状况的关键指标，其高低直接影响农业生产和生态环境。通过精准测定和科学调节土壤酸碱度，可优化土壤养分供应，提高作物产量，是土壤质量管理的重要环节。";
        }
    }
}
