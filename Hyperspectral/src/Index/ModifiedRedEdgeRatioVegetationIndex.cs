using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Modified Red-Edge Simple Ratio Index 705（改进型红边比值植被指数）红边指数
    /// 波段：R445，R705，R750
    /// </summary>
    public class ModifiedRedEdgeRatioVegetationIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
                new IndexParam { Name = "R445" ,Value = 445f,DescriptionZH = "445nm附近波长",DescriptionEN="Reflectance at 445nm"},
                new IndexParam { Name = "R705" ,Value = 705f,DescriptionZH = "705nm附近波长",DescriptionEN="Reflectance at 705nm"},
                new IndexParam { Name = "R750" ,Value = 750f,DescriptionZH = "750nm附近波长",DescriptionEN="Reflectance at 750nm"}
            };
        }

        /// <summary>
        /// Callers pass r445, r705, r750, the same order as GetIndexParams.
        /// </summary>
        public float Calculate(float r445, float r705, float r750)
        {
            // Only the 705nm and 445nm bands appear in the denominator. If they are equal the
            // result is Infinity or NaN. Example: r445 0.05, r705 0.2, r750 0.5 gives 0.45 / 0.15
            // = 3.
            return (r750 - r445) / (r705 - r445);
        }

        public override string DescriptionEN()
        {
            return
                "The Modified Red Edge Simple Ratio Index (mSR 705) is used to enhance the sensitivity of plants to the growth state of vegetation. mSR 705 corrects the mirror reflection effect of leaves, but it can be used for fine agriculture, forest monitoring, vegetation stress detection, etc. The range of \r\n value is 0~30, and the range of general green vegetation area is 2~8.";
        }

        public override string DescriptionZH()
        {
            return
    "改进红边比值植被指数(Modified Red Edge Simple Ratio Index,mSR 705)是利用了植物红边特性来增强对植被生长状态的敏感性。mSR 705改正了叶片的镜面反射效应，可它可用于精细农业、森林监测、植被胁迫性探测等\r\n值的范围是0~30，一般绿色植被区的范围是2~8。";
        }
    }
}
