/*
 * Computes the Fraunhofer line discrimination value. Its inputs are two observed radiances, inside
 * and outside an absorption line, and the matching reference values from a standard white panel.
 * GetIndexParams names the four inputs in the order Calculate takes them: L_in, L_out, E_in,
 * E_out. The two observed entries use the default wavelength lookup. The two panel entries are
 * marked 常数范围值, which per the IndexParam comment means a range is sampled and averaged.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Fraunhofer Line Discrimination Index
    ///  波段：L_in(780nm,实际观测),L_out（755nm，实际观测），E_in(700nm,标准白板值),E_out(1500nm,标准白板值)
    /// </summary>
    public class FraunhoferLineDiscriminationIndex : Index
    {
        /// <summary>
        /// Computes (L_in × E_out − L_out × E_in) / (E_out − E_in) entirely in float. Equal panel
        /// values make the divisor zero and the result Infinity or NaN. Example: L_in 0.2, L_out
        /// 0.5, E_in 0.3, E_out 1.0 gives 0.05 / 0.7 ≈ 0.071.
        /// </summary>
        public float Calculate(float inRadiance,float outRadiance,float inIrradiance,float outIrradiance)
        {
            var tmp1 = inRadiance * outIrradiance - outRadiance * inIrradiance;
            var tmp2 = outIrradiance - inIrradiance;
            return tmp1 / tmp2;

        }

        /// <summary>
        /// Builds a fresh list on each call, so a caller may change an entry's Value, such as the
        /// L_in or L_out wavelength, without affecting other calls.
        /// </summary>
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam{Name="L_in",Value = 760f,DescriptionZH="线内实际观测光谱波长",DescriptionEN="Actually observed spectral semaphore in line" },
                new IndexParam { Name = "L_out",Value = 755f ,DescriptionZH="线外实际观测光谱波长",DescriptionEN="Actual observation of spectral semaphore outside the line" },
                new IndexParam { Name = "E_in",Value = 700f ,DescriptionZH="标准白板中L_in波长处的光谱信号量",DescriptionEN="Spectral semaphore at L_in wavelength in standard whiteboard",ValueType = ValueType.常数范围值},
                new IndexParam { Name = "E_out" ,Value = 1500f,DescriptionZH="标准白板中L_out波长处的光谱信号量",DescriptionEN="Spectral semaphore at L_out wavelength in standard whiteboard",ValueType = ValueType.常数范围值}
            };

        }

        public override string DescriptionZH()
        {
            return
                "夫琅禾费线鉴别法(Fraunhofer Line Discrimination, FLD), 利用太阳光谱中的夫琅禾费线在特定波段（如 O₂-A 波段 760 nm 或 O₂-B 波段 687 nm）附近，通过测量反射光谱中的荧光信号与背景反射光的分离，间接估算 SIF。用于评估植被对气候变化（如干旱、高温）的响应，揭示碳循环动态，实时监测作物胁迫（缺水、病害），优化灌溉和施肥策略。\r\n较高的值表明植被光合活性强（如健康作物在强光下的荧光发射），较低的值表明可能反映光合作用受抑制（如干旱、病害、低温胁迫），或冠层结构稀疏（如落叶林或荒漠植被）。\r\n建议L_in和L_out的波长选择越接近越好，且应位于O2-A窗口（760nm附近）或O2-B窗口（687nm附近）的单调上升或下降区域！";
        }

        public override string DescriptionEN()
        {
            return
                "Fraunhofer Line Discrimination(FLD), which uses the Fraunhofer line in the solar spectrum near A specific band (such as 760 nm in the O₂ A band or 687 nm in the O₂ B band), SIF is estimated indirectly by measuring the separation of the fluorescence signal in the reflected spectrum from the background reflected light. It is used to assess the response of vegetation to climate change (e.g., drought, high temperature), reveal carbon cycle dynamics, monitor crop stress (water scarcity, disease) in real time, and optimize irrigation and fertilization strategies. \r\n Higher values indicate strong photosynthetic activity of vegetation (e.g. fluorescent emission of healthy crops under bright light), while lower values may reflect inhibited photosynthesis (e.g. drought, disease, low temperature stress), or sparse canopy structure (e.g. deciduous forest or desert vegetation). \r\nIt is recommended that the wavelength selection of L_in and L_out be as close as possible, and should be located in the monotonic rise or fall region of the O2-A window (near 760nm) or the O2-B window (near 687nm)!";
        }
    }
}
