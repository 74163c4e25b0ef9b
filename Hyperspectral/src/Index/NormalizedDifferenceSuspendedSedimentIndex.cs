/*
 * Defines the normalized difference suspended sediment index from red and near-infrared
 * reflectance; Calculate returns their normalized difference, with red first in the numerator.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Normalized Difference Suspended Sediment Index
    /// 波段：Red，NIR
    /// </summary>
    public class NormalizedDifferenceSuspendedSedimentIndex : Index
    {
        /// <summary>
        /// Lists RED at 660 nm before NIR at 860 nm, while Calculate takes nir as its first
        /// argument, so a caller must pair values with parameters by name rather than by list
        /// position.
        /// </summary>
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam{Name = "RED",Value = 660f,DescriptionZH = "红光附近波长",DescriptionEN="Reflectance at RED"},
                new IndexParam{Name = "NIR",Value = 860f,DescriptionZH = "近红外附近波长",DescriptionEN="Reflectance at NIR"}
            };
        }

        /// <summary>
        /// Positive when red exceeds nir. For non-negative inputs that are not both zero, the
        /// result lies between −1 and 1; both zero gives NaN. Example: red 0.1, nir 0.05 gives 0.05
        /// / 0.15 ≈ 0.33.
        /// </summary>
        public float Calculate(float nir,float red)
        {
            return (red - nir) / (red + nir);
        }

        public override string DescriptionEN()
        {
            return
                "Normalized Difference Suspended Sediment Index (NDSSI) is an efficient remote sensing index of water quality. It quantifies suspended sediment concentration by normalized difference between red and near-infrared bands. Ndssi is widely used in environmental monitoring, disaster assessment and resource management. Its calculation is simple and compatible, but it needs to be combined with field data calibration and auxiliary index to improve accuracy, especially in complex water environment. \r\n values range from -1 to 1, \r\n-1 to 0  low suspended matter concentrations, which may be clean water bodies or deep water areas.\r\n 0 to 0.5  Medium concentration of suspended solids, commonly found in slightly cloudy rivers, lakes or coastal waters.\r\n 0.5 to 1  high suspended matter concentrations, such as floods carrying large amounts of sediment, estuarine deposition areas or heavily polluted waters.";
        }

        public override string DescriptionZH()
        {
            return
    "归一化悬浮物指数（Normalized Difference Suspended Sediment Index，NDSSI）是一种高效的水质遥感指数，通过红光与近红外波段的归一化差异量化悬浮物浓度，广泛应用于环境监测、灾害评估和资源管理。其计算简便且兼容性强，但需结合实地数据校准和辅助指数以提高精度，尤其在复杂水体环境中。\r\n值的范围是-1~1，\r\n-1到0 低悬浮物浓度，可能为清洁水体或深水区。\r\n0 到 0.5 中等悬浮物浓度，常见于轻度浑浊的河流、湖泊或近岸海域。\r\n0.5 到 1 高悬浮物浓度，如洪水携带大量泥沙、河口沉积区或重度污染水域。";
        }
    }
}
