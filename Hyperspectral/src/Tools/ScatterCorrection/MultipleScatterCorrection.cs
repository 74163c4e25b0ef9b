/*
 * Multiplicative scatter correction of one spectrum against a reference. It fits values ≈
 * k·reference + b by ordinary least squares and returns (value − b) / k for every sample. Both
 * arrays are stored as given and read on each Correction call, and the regression indexes values
 * by the reference's positions.
 */
using System.Linq;

namespace Hyperspectral.Tools.ScatterCorrection
{
    public class MultipleScatterCorrection
    {
        private readonly float[] values;
        private readonly float[] refValue;

        public MultipleScatterCorrection(float[] values, float[] refValue)
        {
            this.values = values;
            this.refValue = refValue;
        }

        public float[] Correction()
        {
            var (k, b) = CalculateLinearRegression(this.refValue, this.values);
            return this.values.Select(x => (x - b) / k).ToArray();
        }

        private (float k, float b) CalculateLinearRegression(float[] x, float[] y)
        {
            // 计算均值
            float meanX = x.Average();
            float meanY = y.Average();

            // 计算斜率 k 和截距 b
            double numerator = 0, denominator = 0;
            for (int i = 0; i < x.Length; i++)
            {
                numerator += (x[i] - meanX) * (y[i] - meanY);
                denominator += (x[i] - meanX) * (x[i] - meanX);
            }

            // 斜率和截距
            double k = numerator / denominator;
            double b = meanY - k * meanX;

            return ((float)k, (float)b);
        }
    }
}
