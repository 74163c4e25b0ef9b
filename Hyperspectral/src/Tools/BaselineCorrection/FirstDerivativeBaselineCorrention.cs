/*
 * Removes a constant offset from a spectrum: central differences give a first derivative, and the
 * derivatives whose magnitude is under a threshold are averaged into a baseline that is subtracted
 * from every value. The calls must run in the order derivative, baseline, correction, since each
 * reads the field the previous one set.
 */
using System;
using System.Linq;

namespace Hyperspectral.Tools.BaselineCorrection
{
    public class FirstDerivativeBaselineCorrention
    {
        readonly float[] values;
        float[] firstDerivative;
        double baseline;
        public FirstDerivativeBaselineCorrention(float[] values)
        {
            this.values = values;
        }
        public float[] CalculateFirstDerivative()
        {
            firstDerivative = new float[values.Length];
            for (int i = 1; i < values.Length - 1; i++)
            {
                // For example, values [1, 4, 9] give (9 - 1) / 2 = 4 at index 1.
                firstDerivative[i] = (values[i + 1] - values[i - 1]) / 2;
            }
            // 处理边界点
            firstDerivative[0] = values[1] - values[0];
            firstDerivative[values.Length - 1] = values[values.Length - 1] - values[values.Length - 2];
            return firstDerivative;
        }
        public double FindBaseline(float threshold)
        {
            // If no derivative is under the threshold, Average throws InvalidOperationException on
            // the empty sequence.
            baseline = firstDerivative.Where(x => Math.Abs(x) < threshold).Average();
            return baseline;
        }
        public float[] Corrention()
        {
            return Enumerable.Range(0, values.Length).Select(i => values[i] - (float)baseline).ToArray();
        }

    }
}
