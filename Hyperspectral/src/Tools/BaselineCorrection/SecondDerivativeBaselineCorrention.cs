/*
 * Removes a constant offset like the first-derivative class, but uses a discrete second
 * difference, values[i+1] - 2·values[i] + values[i-1], whose small entries are averaged into the
 * baseline subtracted from every value. CalculateFirstDerivative fills the second-difference
 * array, so it must run before FindBaseline, which must run before Corrention.
 */
using System;
using System.Linq;

namespace Hyperspectral.Tools.BaselineCorrection
{
    public class SecondDerivativeBaselineCorrention
    {
        readonly float[] values;
        float[] secondDerivative;
        double baseline;
        public SecondDerivativeBaselineCorrention(float[] values)
        {
            this.values = values;
        }
        public float[] CalculateFirstDerivative()
        {
            secondDerivative = new float[values.Length];
            for (int i = 1; i < values.Length - 1; i++)
            {
                // For example, values [1, 4, 9] give 9 - 8 + 1 = 2 at index 1.
                secondDerivative[i] = values[i + 1]-values[i] * 2 + values[i - 1];
            }
            // 处理边界点
            secondDerivative[0] = values[1]- values[0] * 2 + values[0];
            secondDerivative[values.Length - 1] = values[values.Length - 1] - values[values.Length - 1] * 2 + values[values.Length - 2];
            return secondDerivative;
        }
        public double FindBaseline(float threshold)
        {
            baseline = secondDerivative.Where(x => Math.Abs(x) < threshold).Average();
            return baseline;
        }
        public float[] Corrention()
        {
            return Enumerable.Range(0, values.Length).Select(i => values[i] - (float)baseline).ToArray();
        }

    }
}
