/*
 * Computes one vegetation index as a subclass of Index. GetIndexParams returns a new list of the
 * four wavelengths read: 715, 720, 734 and 747 nm. Calculate turns their reflectances into one
 * value, and the two overrides return fixed English and Chinese descriptions.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    public class VogelmannRedEdgeIndex3 : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam() { Name="R715",Value=715, DescriptionZH="715nm附近波长",DescriptionEN="Reflectance at 715nm"},
                new IndexParam() { Name="R720",Value=720, DescriptionZH="720nm附近波长",DescriptionEN="Reflectance at 720nm"},
                new IndexParam() { Name="R734",Value=734, DescriptionZH="734nm附近波长",DescriptionEN="Reflectance at 734nm"},
                new IndexParam() { Name="R747",Value=747, DescriptionZH="747nm附近波长",DescriptionEN="Reflectance at 747nm"},
            };
        }

        #region

        /// <summary>
        /// The difference of the 734 and 747 nm reflectances is divided by the sum of those at 715
        /// and 720 nm, with parameters in GetIndexParams order. For example, (0.40 - 0.30) / (0.10
        /// + 0.15) = 0.4. The result is negative whenever r747 exceeds r734, and a zero sum gives
        /// infinity or NaN.
        /// </summary>
        public float Calculate(float r715, float r720, float r734, float r747) => (r734-r747)/(r715+r720);

        #endregion

        #region

        public override string DescriptionEN() => @"The Vogelmann Red Edge Index 3 (VOG3) is a planting cover index specifically designed for red-edged areas to more accurately monitor the growth and health of vegetation. VOG3 index is very sensitive to the synthesis of chlorophyll concentration, leaf canopy and water content. It can be applied to the study of plant phenological change, precision agriculture and vegetation productivity modeling. The range of 
 value is 0~20, and the range of general green vegetation area is 4~8.";
        public override string DescriptionZH() => @"Vogelmann 红边指数3（Vogelmann Red Edge Index 3, VOG3）是专门针对红边区域设计的一种植被指数，用于更精确地监测植被的生长状况和健康状态。VOG3指数对叶绿素浓度、叶冠层和水分含量的综合非常敏感。它可应用于植物物候变化研究、精细农业和植被生产力建模。
值的范围是0~20，一般绿色植被区的范围是4~8。";

        #endregion

    }
}
