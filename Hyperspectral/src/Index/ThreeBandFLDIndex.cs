/*
 * Estimates a fluorescence signal with the three-band FLD method. Calculate takes observed signals
 * at an in-line band and two flanking bands, plus the matching reference-panel signals.
 * GetIndexParams lists those six inputs in the same order: the three wavelengths, with defaults of
 * 760, 755 and 765 nm, then the three reference values as constants. The Description methods
 * return fixed text, which also says L_in must be the lowest point, with L_left on its left and
 * L_right on its right.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 三波段 FLD(Three-band FLD，3FLD), 在传统 FLD 的两个波段（夫琅禾费线内和线外）基础上，增加第三个参考波段，以校正大气散射、传感器噪声等干扰因素，提高 SIF 估算精度。用于评估植被对气候变化（如干旱、高温）的响应，揭示碳循环动态，实时监测作物胁迫（缺水、病害），优化灌溉和施肥策略。
    /// 较高的值表明植被光合活性强（如健康作物在强光下的荧光发射），较低的值表明可能反映光合作用受抑制（如干旱、病害、低温胁迫），或冠层结构稀疏（如落叶林或荒漠植被）。
    /// 建议L_in、L_left和L_right的波长选择越接近越好，且应位于O2-A窗口（760nm附近）或O2-B窗口（687nm附近）区域。其中L_in为最低点，L_left在左边，L_right在右边！
    /// </summary>
    public class ThreeBandFLDIndex : Hyperspectral.Index.Index
    {
        /// <summary>
        /// Divides each flanking observation by its reference value to get two ratios, averages
        /// them, scales the in-line reference by that average, and subtracts the product from the
        /// in-line observation. Example with the default references: left 300 / 1500 = 0.2 and
        /// right 330 / 1500 = 0.22 average to 0.21; 0.21 × 700 = 147, so an in-line value of 150
        /// gives 3. A zero leftIrradiance or rightIrradiance makes the average infinite or NaN.
        /// </summary>
        public float Calculate(float inRadiance, float leftRadiance, float rightRadiance, float inIrradiance, float leftIrradiance, float rightIrradiance)
        {
            float rleft = leftRadiance / leftIrradiance;
            float rright = rightRadiance / rightIrradiance;
            // Gives the two sides equal weight; the in-line default of 760 nm sits midway between
            // the flanking defaults of 755 and 765 nm.
            float avg = (rleft + rright) / 2;
            // The result keeps the units of the observed signals, and it is negative whenever the
            // in-line value falls below the scaled reference.
            return inRadiance - (avg * inIrradiance);
        }

        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    // The first three entries carry wavelengths. The last three carry the
                    // reference signal values and set ValueType to 常数范围值.
                    Name = "L_in",
                    Value = 760,
                    DescriptionZH = "线内实际观测光谱波长",
                    DescriptionEN = "Actually observed spectral semaphore in line",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "L_left",
                    Value = 755,
                    DescriptionZH = "左侧线外实际观测光谱波长",
                    DescriptionEN = "Actual observation of spectral semaphore outside the line",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "L_right",
                    Value = 765,
                    DescriptionZH = "右侧线外实际观测光谱波长",
                    DescriptionEN = "Actual observation of spectral semaphore outside the line",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "E_in",
                    Value = 700,
                    DescriptionZH = "标准白板中L_in波长处的光谱信号量",
                    DescriptionEN = "Spectral semaphore at L_in wavelength in standard whiteboard",
                    ValueType = ValueType.常数范围值,
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "E_left",
                    Value = 1500,
                    DescriptionZH = "标准白板中L_left波长处的光谱信号量",
                    DescriptionEN = "Spectral semaphore at L_left wavelength in standard whiteboard",
                    ValueType = ValueType.常数范围值,
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "E_right",
                    Value = 1500,
                    DescriptionZH = "标准白板中L_right波长处的光谱信号量",
                    DescriptionEN = "Spectral semaphore at L_right wavelength in standard whiteboard",
                    ValueType = ValueType.常数范围值,
                },
            };
        }

        /// <summary>
        /// The Chinese and English overrides return the same three paragraphs, with \r\n breaks
        /// between them.
        /// </summary>
        public override string DescriptionZH()
        {
            return "三波段 FLD(Three-band FLD，3FLD), 在传统 FLD 的两个波段（夫琅禾费线内和线外）基础上，增加第三个参考波段，以校正大气散射、传感器噪声等干扰因素，提高 SIF 估算精度。用于评估植被对气候变化（如干旱、高温）的响应，揭示碳循环动态，实时监测作物胁迫（缺水、病害），优化灌溉和施肥策略。\r\n较高的值表明植被光合活性强（如健康作物在强光下的荧光发射），较低的值表明可能反映光合作用受抑制（如干旱、病害、低温胁迫），或冠层结构稀疏（如落叶林或荒漠植被）。\r\n建议L_in、L_left和L_right的波长选择越接近越好，且应位于O2-A窗口（760nm附近）或O2-B窗口（687nm附近）区域。其中L_in为最低点，L_left在左边，L_right在右边！";
        }

        public override string DescriptionEN()
        {
            return "Three-band FLD(3FLD) adds a third reference band on the basis of the two bands of traditional FLD(inside and outside the Fraunhofer line) to correct interference factors such as atmospheric scattering and sensor noise, and improve the accuracy of SIF estimation. It is used to assess the response of vegetation to climate change (e.g., drought, high temperature), reveal carbon cycle dynamics, monitor crop stress (water scarcity, disease) in real time, and optimize irrigation and fertilization strategies.\r\n Higher values indicate strong photosynthetic activity of vegetation (e.g. fluorescent emission of healthy crops under bright light), while lower values may reflect inhibited photosynthesis (e.g. drought, disease, low temperature stress), or sparse canopy structure (e.g. deciduous forest or desert vegetation). \r\nIt is recommended that the wavelength selection of L_in, L_left, and L_right be as close as possible, and should be located in the area of the O2-A window (near 760nm) or O2-B window (near 687nm). Where L_in is the lowest point, L_left is on the left and L_right is on the right!";
        }
    }
}
