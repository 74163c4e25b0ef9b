/*
 * Array-level wrappers over the smoothing filters. MeanSmooth asks a MeanFilter for each index,
 * SlidingSmooth streams the values in order through a new SlidingFilter, and SavitzkyGolay runs
 * SavitzkyGolayFilter over the whole array.
 */
using System.Linq;

namespace Hyperspectral.Tools
{
    public static class Smoothing
    {
        public static float[] MeanSmooth(this float[] values, int windowSize)
        {
            var smoother = new MeanFilter(windowSize);
            return Enumerable.Range(0, values.Length).Select(i => smoother.Filter(values, i)).ToArray();
        }

        public static float[] SlidingSmooth(this float[] values, int windowSize = 10)
        {
            var filter = new SlidingFilter(windowSize);
            // A fresh filter per call keeps state from carrying over between arrays, and the
            // in-order Select makes each output average the values up to and including its own
            // index.
            return values.Select(v => filter.Filter(v)).ToArray();
        }

        public static float[] SavitzkyGolay(this float[] values, int windowSize = 3, int polynomialOrder = 1)
        {
            var filter = new SavitzkyGolayFilter(windowSize, polynomialOrder);
            return filter.Filter(values);
        }
    }
}
