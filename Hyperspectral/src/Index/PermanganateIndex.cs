/*
 * Estimates a permanganate index value from four band reflectances, using a fixed linear formula
 * of two band ratios. GetIndexParams names the four default bands at 440, 500, 610 and 800 nm, in
 * the same order that Calculate takes them. The Description methods return fixed text. Unlike the
 * normalized indices here, the result is not bounded to -1..1: with both ratios at 1 it equals
 * 1.13 − 1.29 + 5.95 = 5.79.
 */
using System.Collections.Generic;

namespace Hyperspectral.Index
{
    /// <summary>
    /// 高锰酸钾指数是一种水质监测指标，用于反映水中可被高锰酸钾氧化的有机和无机还原性物质的含量。这个指标通过测定在特定条件下高锰酸钾（KMnO4）氧化水样中某些有机物和无机还原性物质时消耗的高锰酸钾量，进而计算出相当于消耗氧气的量，通常以氧的毫克/升（mg O2/L）作为单位。
    /// </summary>
    public class PermanganateIndex : Hyperspectral.Index.Index
    {
        /// <summary>
        /// The ratios are float divisions, but they are then mixed with double constants, so the
        /// sum is computed in double and cast back to float. Example: r440 0.02, r500 0.03, r610
        /// 0.04 and r800 0.02 give 1.13 × 1.5 − 1.29 × 2 + 5.95 = 5.065. A zero r440 or r800 makes
        /// the result infinite or NaN.
        /// </summary>
        public float Calculate(float r440, float r500, float r610, float r800)
        {
            return (float)(1.13 * (r500 / r440) - 1.29 * (r610 / r800) + 5.95);
        }

        public override List<Hyperspectral.Index.IndexParam> GetIndexParams()
        {
            return new List<Hyperspectral.Index.IndexParam>
            {
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R440",
                    Value = 440,
                    DescriptionZH = "440nm附近波长",
                    DescriptionEN = "Reflectance at 440nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R500",
                    Value = 500,
                    DescriptionZH = "500nm附近波长",
                    DescriptionEN = "Reflectance at 500nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R610",
                    Value = 610,
                    DescriptionZH = "610nm附近波长",
                    DescriptionEN = "Reflectance at 610nm",
                },
                new Hyperspectral.Index.IndexParam
                {
                    Name = "R800",
                    Value = 800,
                    DescriptionZH = "800nm附近波长",
                    DescriptionEN = "Reflectance at 800nm",
                },
            };
        }

        public override string DescriptionEN()
        {
            return "The potassium permanganate index is a water quality monitoring indicator used to reflect the content of organic and inorganic reducing substances that can be oxidized by potassium permanganate in water. This indicator measures the amount of potassium permanganate consumed when potassium permanganate (KMnO4) oxidizes certain organic and inorganic reducing substances in water samples under specific conditions, and then calculates the amount equivalent to oxygen consumption, usually measured in milligrams per liter (mg O2/L) of oxygen.";
        }

        public override string DescriptionZH()
        {
            return "高锰酸钾指数是一种水质监测指标，用于反映水中可被高锰酸钾氧化的有机和无机还原性物质的含量。这个指标通过测定在特定条件下高锰酸钾（KMnO4）氧化水样中某些有机物和无机还原性物质时消耗的高锰酸钾量，进而计算出相当于消耗氧气的量，通常以氧的毫克/升（mg O2/L）作为单位。";
        }
    }
}
