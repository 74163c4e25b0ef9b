/*
 * Defines the modified red-edge normalized difference index from 445, 705 and 750 nm reflectance.
 * GetIndexParams lists the bands in the order Calculate takes them. Calculate divides the 750
 * minus 705 nm difference by their sum less twice the 445 nm reading. The description methods only
 * return fixed text.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Modified Red-Edge Normalized Difference Vegetation Index 705（归一化植被指数）
    /// 波段：R445，R705，R750
    /// </summary>
    public class ModifiedRedEdgeNormalizedDifferenceVegetationIndex : Index
    {
        /// <summary>
        /// Builds a new list on each call. Every entry keeps the default ValueType, so each is read
        /// as the reflectance near its wavelength.
        /// </summary>
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam { Name = "R445",Value = 445f,DescriptionZH = "445nm附近波长",DescriptionEN="Reflectance at 445nm" },
                new IndexParam { Name = "R705",Value = 705f,DescriptionZH = "705nm附近波长",DescriptionEN="Reflectance at 705m" },
                new IndexParam { Name = "R750",Value = 750f,DescriptionZH = "750nm附近波长",DescriptionEN="Reflectance at 750nm" }
            };
        }

        public float Calculate(float r445, float r705, float r750)
        {
            // The denominator is zero when r750 + r705 equals twice r445, and the result is then
            // Infinity or NaN. Example: r445 0.05, r705 0.2, r750 0.5 gives 0.3 / 0.6 = 0.5.
            return (r750 - r705) / (r750 + r705 - 2 * r445);
        }


        public override string DescriptionEN()
        {
            return
 "Modified Red Edge Normalized Difference Vegetation Index 705 (mNDVI 705) is an optimized version of red edge NDVI. By adjusting band combinations or formula structures to enhance sensitivity to specific vegetation parameters (such as chlorophyll, moisture, or stress response). Reduce the influence of soil background and atmospheric scattering (such as aerosols), and improve the monitoring accuracy of low vegetation cover areas.\r\nThe range of value is -1~1, the range of general green vegetation area is 0.4~0.95, stressed vegetation: 0.1-0.3, bare soil/water: close to 0 or negative.";
        }

        public override string DescriptionZH()
        {
            return
                "改进红边归一化植被指数（Modified Red Edge Normalized Difference Vegetation Index 705，mNDVI 705）是红边NDVI的优化版本，通过调整波段组合或公式结构以增强对特定植被参数的敏感性（如叶绿素、水分或胁迫响应）。减少土壤背景、大气散射（如气溶胶）的影响，提升低植被覆盖区域的监测精度。\r\n值的范围是-1~1，一般绿色植被区的范围是0.4~0.95，胁迫植被：0.1–0.3，裸土/水体：接近0或负值。";
        }
    }
}
