/*
 * Estimates soil organic matter from a run of reflectance values sampled at a fixed wavelength
 * step. Calculate cuts the array into consecutive groups of four, and CalculateX turns each group
 * into a first-derivative estimate. The summed derivatives then go through a fixed linear formula.
 */
using System.Collections.Generic;
using System.Linq;

namespace Hyperspectral.Index
{
    public class SoilOrganicMatterIndex:Index
    {
        public float Calculate(float interval,float[] wavelengths)
        {
            // Integer division drops any trailing 1 to 3 values; an array shorter than 4 gives 0
            // groups and a result of 0.
            int num = wavelengths.Length/4;
            if (num <= 0)
                return 0;
            float tmp = 0;
            //Rk，Rk+Δλ，Rk+2Δλ，Rk+3Δλ
            for (int i = 0; i < num; i++)
            {
                 // Each slice holds exactly four values, so the length check in CalculateX never
                 // fails on this path.
                 tmp += CalculateX(interval, wavelengths.Skip(i * 4).Take(4).ToArray());
            }

            // Example: one group 0.1, 0.2, 0.3, 0.4 with interval 10 gives a derivative of 0.6/60
            // = 0.01 and a result of 30.8 - 0.206 = 30.594. A flat group gives 30.8.
            return (float)(-20.6 * tmp + 30.8);
        }


        private  float CalculateX(float interval,float[] wavelengths)
        {
            if (wavelengths.Length != 4)
                return 0;
            // These are the four-point forward-difference coefficients for the first derivative at
            // the first point, with interval as the step. An interval of 0 gives infinity or NaN.
            return (-11 * wavelengths[0] + 18 * wavelengths[1] - 9 * wavelengths[2] + 2 * wavelengths[3]) /
                   (6 * interval);
        }

        public override List<IndexParam> GetIndexParams()
        {
            return new List<IndexParam>()
            {
                new IndexParam()
                {
                    Name = "Start",
                    Value = 400,
                    DescriptionZH = "开始波长",
                    DescriptionEN = "The reflectivity at the starting wavelength"
                },
                new IndexParam()
                {
                    Name = "End",
                    Value = 500,
                    DescriptionZH = "结束波长",
                    DescriptionEN = "The reflectivity at the end wavelength"
                }
            };
        }

        public override string DescriptionEN()
        {
            return "The main components of soil organic matter (such as humus, carbohydrates, etc.) contain specific functional groups (such as -OH, -CH, -COOH, etc.), and these functional groups will exhibit characteristic absorption of light within specific wavelengths. The soil organic matter index is a quantitative indicator constructed based on spectral characteristics, used to characterize the content or relative abundance of soil organic matter.";
        }

        public override string DescriptionZH()
        {
           return "土壤有机质的主要成分（如腐殖质、碳水化合物等）含有特定官能团（如 - OH、-CH、-COOH 等），这些官能团会在特定波长范围内对光产生特征吸收,而土壤有机质指数则是基于光谱特征构建的、用于表征土壤有机质含量或相对丰度的量化指标。";
        }
    }
}
