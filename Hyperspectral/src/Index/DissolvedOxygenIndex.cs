/*
 * Defines a dissolved oxygen index from four visible bands: GetIndexParams lists 540, 580, 610 and
 * 650 nm in the order Calculate expects, and Calculate combines two band ratios linearly.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Dissolved Oxygen Index
    /// 波段：540，580，610，650
    /// </summary>
    public class DissolvedOxygenIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam{Name="R540",Value = 540f,DescriptionZH = "540nm附近波长",DescriptionEN="Reflectance at 540nm"},
                new IndexParam { Name = "R580",Value = 580f,DescriptionZH = "580nm附近波长",DescriptionEN="Reflectance at 580nm" },
                new IndexParam { Name = "R610",Value = 610f,DescriptionZH = "610nm附近波长",DescriptionEN="Reflectance at 610nm" },
                new IndexParam { Name = "R650" ,Value = 650f,DescriptionZH = "650nm附近波长",DescriptionEN="Reflectance at 650nm"},
            };
        }

        /// <summary>
        /// Each ratio is formed in float and then scaled in double. Example: r540 0.06, r580 0.05,
        /// r610 0.04, r650 0.03 gives −41.1 × 0.75 + 3.56 × 1.2 + 44.32 ≈ 17.77. A zero r610 or
        /// r580 yields an infinite or NaN ratio, which carries through to the result.
        /// </summary>
        public float Calculate(float r540,float r580,float r610,float r650)
        {
            return (float)( -41.1 * (r650 / r610) + 3.56 * (r540 / r580) + 44.32);
        }

        public override string DescriptionEN()
        {
            return
                "Dissolved oxygen index is a key parameter in water quality monitoring, which reflects the amount of dissolved oxygen in water. Dissolved oxygen is crucial for maintaining the health of aquatic ecosystems, as it is directly related to the survival of aquatic organisms, especially the respiration process of fish and other aerobic organisms.";
        }

        public override string DescriptionZH()
        {
            return
             "溶解氧指数是水质监测中的一个关键参数，它反映了水中溶解的氧气量。溶解氧对于维持水生生态系统的健康至关重要，因为它直接关系到水生生物的生存，尤其是鱼类和其他需氧生物的呼吸过程。";
        }
    }
}
