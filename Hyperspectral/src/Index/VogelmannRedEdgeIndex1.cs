/*
 * Computes one vegetation index as a subclass of Index. GetIndexParams returns a new list naming
 * the two wavelengths read, 720 and 740 nm, and Calculate combines their reflectances. The two
 * description overrides return fixed English and Chinese text.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    public class VogelmannRedEdgeIndex1 : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam() { Name="R720",Value=720, DescriptionZH="720nm附近波长",DescriptionEN="Reflectance at 720nm"},
                new IndexParam() { Name="R740",Value=740, DescriptionZH="740nm附近波长",DescriptionEN="Reflectance at 740nm"},
            };
        }

        #region

        /// <summary>
        /// Ratio of 740 nm to 720 nm reflectance, with r740 first, the reverse of the order in
        /// GetIndexParams. For example, 0.48 / 0.08 = 6. A zero r720 gives infinity or NaN rather
        /// than an exception.
        /// </summary>
        public float Calculate(float r740, float r720) => r740 / r720;

        #endregion



        public override string DescriptionEN() => @"The Vogelmann Red Edge Index 1 (VOG1) is a planting cover index specifically designed for red-edged areas to more accurately monitor the growth and health of vegetation. VOG1 index is very sensitive to the synthesis of chlorophyll concentration, leaf canopy and water content. It can be applied to the study of plant phenological change, precision agriculture and vegetation productivity modeling. The range of 
 value is 0~20, and the range of general green vegetation area is 4~8.";
        public override string DescriptionZH() => @"Vogelmann 红边指数1（Vogelmann Red Edge Index 1, VOG1）是专门针对红边区域设计的一种植被指数，用于更精确地监测植被的生长状况和健康状态。VOG1指数对叶绿素浓度、叶冠层和水分含量的综合非常敏感。它可应用于植物物候变化研究、精细农业和植被生产力建模。
值的范围是0~20，一般绿色植被区的范围是4~8。";
    }
}
