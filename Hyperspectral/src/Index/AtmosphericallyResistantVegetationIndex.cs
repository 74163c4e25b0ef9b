/*
 * Computes the atmospherically resistant vegetation index from near-infrared, red and blue
 * reflectances. The red term is replaced by 2*red - blue before the normalized difference is
 * taken. GetIndexParams lists the three inputs in Calculate's order with their nominal
 * wavelengths.
 */
using System;
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    public class AtmosphericallyResistantVegetationIndex : Index
    {
        public override List<IndexParam> GetIndexParams()
        {
            // Value is the nominal band centre in nm (800, 680 and 450), and a new list is made on
            // each call.
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "NIR",
                    Value = 800,
                    DescriptionZH = "近红外附近波长",
                    DescriptionEN = "Reflectance at NIR"
                },
                new IndexParam()
                {
                    Name = "RED",
                    Value = 680,
                    DescriptionZH = "红光附近波长",
                    DescriptionEN = "Reflectance at RED"
                },
                new IndexParam()
                {
                    Name = "BLUE",
                    Value = 450,
                    DescriptionZH =  "蓝光附近波长",
                    DescriptionEN = "Reflectance at BLUE"
                }
            };
        }

        /// <summary>
        /// ARVI计算
        /// </summary>
        /// <param name="nir">近红外，800nm</param>
        /// <param name="red">红，680nm</param>
        /// <param name="blue">蓝，450nm</param>
        /// <returns></returns>
        public float Calculate(float nir,float red,float blue)
        {
            // The corrected red term rb = 2*red - blue appears twice. Example: nir 0.5, red 0.1,
            // blue 0.05 give rb 0.15 and (0.5 - 0.15)/(0.5 + 0.15) ≈ 0.538. When nir + rb is 0,
            // the float division yields infinity or NaN instead of an exception. With nir and rb
            // both positive, the result lies strictly between -1 and 1.
            return (nir - (2 * red - blue)) / (nir + (2 * red - blue));
        }

        public override string DescriptionEN()
        {
            // Paragraphs are separated by \r\n, and the -1 to 1 range given here is not enforced
            // by Calculate.
            return "Atmospherically Resistant Vegetation Index (ARVI) is an improved vegetation index designed to solve the accuracy problem of traditional vegetation index under the influence of atmosphere. ARVI corrected the effect of atmospheric scattering on red band reflectance by introducing blue wave segments, which is especially suitable for areas with high atmospheric aerosol concentrations, such as soot polluted tropical areas or primitive slash-and-burn areas. The value range of ARVI is usually between -1 and 1, with a typical range of 0.2 to 0.8 for general green vegetation areas. Specifically: \r\n Low ARVI values: close to zero or negative, indicating very low vegetation cover, which may be bare soil or sparse vegetation. \r\nHigh ARVI value: the positive value is larger, indicating that the vegetation coverage is high and the vegetation growth is good.";
        }

        public override string DescriptionZH()
        {
            return "大气阻抗植被指数（Atmospherically Resistant Vegetation Index, ARVI）是为了解决传统植被指数在大气影响下的精度问题而设计的一种改进型植被指数。ARVI 通过引入蓝波段来校正大气散射对红波段反射率的影响，特别适用于大气气溶胶浓度较高的地区，如烟尘污染的热带地区或原始刀耕火种地区。ARVI 的值范围通常在 -1 到 1 之间，对于一般绿色植被区，ARVI 的典型范围是 0.2 到 0.8。具体来说：\r\n低 ARVI 值：接近于零或负数，表示植被覆盖度极低，可能是裸土或稀疏植被。\r\n高 ARVI 值：正值较大，表明植被覆盖度较高，植被生长状况良好。";
        }
    }
}
