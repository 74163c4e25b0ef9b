/*
 * Defines the cellulose absorption index. GetIndexParams tells a caller which three wavelengths to
 * sample, Calculate turns the three sampled reflectances into the index, and the two Description
 * methods return fixed display text. Calculate is not declared on the abstract Index base, so a
 * caller must hold this concrete type to compute a value. The reflectances must be passed in the
 * order the parameter list gives them: 2000, 2100, then 2200 nm.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// Cellulose Absorption Index (CAI, 纤维素吸收指数)，提高植物有机物（如纤维素、木质素）检测
    /// 波段：2000nm，2100nm，2200nm
    /// </summary>
    public class CelluloseAbsorptionIndex : Index
    {
        /// <summary>
        /// Builds a new list on each call, so a caller may edit it without affecting later calls.
        /// Each Value is a wavelength in nanometres, and ValueType keeps its default, so each entry
        /// asks for the reflectance found near that wavelength.
        /// </summary>
        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>
            {
                new IndexParam{Name="R2000",Value = 2000f,DescriptionZH = "2000nm附近波长",DescriptionEN="Reflectance at 2000nm"},
                new IndexParam { Name = "R2100",Value = 2100f,DescriptionZH = "2100nm附近波长",DescriptionEN="Reflectance at 2100nm"},
                new IndexParam { Name = "R2200",Value = 2200f ,DescriptionZH = "2200nm附近波长",DescriptionEN="Reflectance at 2200nm"}
            };
        }
        /// <summary>
        /// Subtracts the 2100 nm reflectance from the mean of its two neighbours, so the result is
        /// positive when 2100 nm dips below the line joining them. Example: r2000 0.3, r2100 0.2,
        /// r2200 0.4 gives 0.5 × 0.7 − 0.2 = 0.15. There is no division, so finite inputs always
        /// give a finite result.
        /// </summary>
        public float Calculate(float r2000,float r2100,float r2200)
        {
           return 0.5f * (r2000 + r2200) - r2100;
        }

        /// <summary>
        /// Returns one fixed string with \r\n line breaks embedded inside it.
        /// </summary>
        public override string DescriptionEN()
        {
            return
                "Atmospherically Resistant Vegetation Index (ARVI) is an improved vegetation index designed to solve the accuracy problem of traditional vegetation index under the influence of atmosphere. ARVI corrected the effect of atmospheric scattering on red band reflectance by introducing blue wave segments, which is especially suitable for areas with high atmospheric aerosol concentrations, such as soot polluted tropical areas or primitive slash-and-burn areas. Cellulose Absorption Index (CAI) is a kind of remote sensing vegetation index specially used to detect and quantify dry or non-photosynthetic vegetation on the surface. It is mainly based on the Short-Wave Infrared (SWIR) band, especially the wavelength range between 2000 nm and 2200 nm, because in this range, cellulose and lignin have significant absorption characteristics. The introduction and development of CAI has greatly promoted the study of non-green biomass (such as dead leaves, crop residues, etc.), which is crucial for understanding the carbon cycle in terrestrial ecosystems. The value of CAI can be positive or negative, depending on the type of land cover. For land surfaces containing a higher proportion of dry vegetation or non-photosynthetic vegetation, CAI values are generally positive and increase with the increase of non-green biomass. On the contrary, when the green vegetation coverage is high, due to the high water content, the absorption characteristics of cellulose and lignin in the band near 2100 nm will be weakened, resulting in a decrease in CAI value, and even a negative \r\n value may appear in the range of -3~4+, and the range of general green vegetation is -2~4. The value range of ARVI is usually between -1 and 1, with a typical range of 0.2 to 0.8 for general green vegetation areas. Specifically: \r\n Low ARVI values: close to zero or negative, indicating very low vegetation cover, which may be bare soil or sparse vegetation. High ARVI value: the positive value is larger, indicating that the vegetation coverage is high and the vegetation growth is good.";
        }

        public override string DescriptionZH()
        {
            return
    "纤维素吸收指数（Cellulose Absorption Index, CAI）是一种专门用于检测和量化地表干燥植被或非光合作用植被的遥感植被指数。它主要基于短波红外波段（Short-Wave Infrared, SWIR），特别是2000 nm至2200 nm之间的波长范围，因为在这个范围内，纤维素和木质素具有显著的吸收特征。CAI 的提出和发展极大地促进了对非绿色生物量（如枯枝落叶、农作物残茬等）的研究，这对于理解陆地生态系统的碳循环至关重。CAI 的值可以是正值或负值，具体取决于地表覆盖类型。对于含有较高比例干燥植被或非光合作用植被的地表，CAI 值通常为正值，且随着非绿色生物量的增加而增大。相反，当绿色植被覆盖度较高时，由于水分含量高，会减弱2100 nm附近波段的纤维素与木质素吸收特征，导致 CAI 值降低，甚至可能出现负值\r\n值的范围是-3~4+，一般绿色植被区的范围是-2~4。";
        }
    }
}
