/*
 * Entry points for scatter correction. StandardNormalTransform centres a spectrum on its mean and
 * divides by its sample standard deviation, and MultipScatterCorrection hands the spectrum and a
 * reference to MultipleScatterCorrection.
 */
using System;
using System.Linq;

namespace Hyperspectral.Tools.ScatterCorrection
{
    public static class ScatterCorrection
    {
        public static float[] StandardNormalTransform(this float[] values)
        {
            var mean = values.Average();
            // The n − 1 divisor gives the sample deviation, so {1, 2, 3} maps to {−1, 0, 1}.
            float stdDev = (float)Math.Sqrt(values.Select(x => Math.Pow(x - mean, 2)).Sum() / (values.Length - 1));
            return values.Select(v => (v - mean) / stdDev).ToArray();
        }

        public static float[] MultipScatterCorrection(this float[] values, float[] refValues)
        {
            var multipleScatterCorrection = new MultipleScatterCorrection(values, refValues);
            return multipleScatterCorrection.Correction();
        }
    }
}
