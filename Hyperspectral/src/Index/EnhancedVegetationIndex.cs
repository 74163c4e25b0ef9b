/*
 * Defines the enhanced vegetation index from near-infrared, red and blue reflectance, with
 * GetIndexParams listing the three bands in the same order Calculate takes them.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Enhanced Vegetation Index（增强型植被指数）
    /// 波段：NIR,RED,BLUE  
    /// </summary>
    public class EnhancedVegetationIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
                new IndexParam { Name = "NIR" , Value = 800f ,DescriptionZH = "近红外附近波长",DescriptionEN="Reflectance at NIR"},
                new IndexParam { Name = "RED",Value = 680f,DescriptionZH = "红光附近波长",DescriptionEN="Reflectance at RED"} ,
                new IndexParam { Name = "BLUE" ,Value = 450f,DescriptionZH = "蓝光附近波长",DescriptionEN="Reflectance at BLUE"},
            } ;
        }

        /// <summary>
        /// The denominator mixes float and double terms, so the division and the 2.5 factor run in
        /// double before the cast back. The +1 keeps the denominator away from zero for small
        /// reflectances. It reaches zero only when 7.5 × blue equals nir + 6 × red + 1, giving
        /// Infinity or NaN. Example: nir 0.5, red 0.1, blue 0.05 gives 2.5 × 0.4 / 1.725 ≈ 0.58.
        /// </summary>
        public float Calculate(float nir, float red, float blue)
        {
            return (float)(2.5 * ((nir - red) / (nir + 6f * red - 7.5 * blue + 1f)));
        }

        public override string DescriptionEN()
        {
            return
                "The Enhanced Vegetation Index (EVI) is designed to take into account the effects of atmospheric scattering, especially in the case of high leaf area index. EVI uses different coefficients and thresholds to reduce atmospheric interference and improve the sensitivity and accuracy of vegetation cover. EVI corrects the effects of soil background and aerosol scattering by adding blue bands to enhance vegetation signals. EVI is often used in areas with high LAI values, i.e. dense vegetation. The result range is -1~1, and the range of the general green vegetation area is 0.2~0.8.";
        }

        public override string DescriptionZH()
        {
            return
    "增强植被指数（Enhanced Vegetation Index,EVI）设计时考虑了大气散射的影响，特别是在高叶面积指数的情况下。EVI使用了不同的系数和阈值来减少大气干扰，提高植被覆盖度的敏感性和准确性。EVI通过加入蓝色波段以增强植被信号，矫正土壤背景和气溶胶散射的影响。EVI常用于LAI值高，即植被茂密区。\r\n结果范围是-1~1，一般绿色植被区的范围是0.2~0.8。";
        }
    }
}
