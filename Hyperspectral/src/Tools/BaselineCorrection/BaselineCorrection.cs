/*
 * Extension methods that send a spectrum through a baseline-correction helper in a fixed order.
 * The helper is built from the values, its first derivative is computed, the baseline is located
 * only when a threshold is given, and then the corrected array is returned.
 */
namespace Hyperspectral.Tools.BaselineCorrection
{
    public static class BaselineCorrection
    {
        public static float[] FirstDerivativeBaselineCorrention(this float[] values, float threshold)
        {
            FirstDerivativeBaselineCorrention firstDerivativeBaselineCorrention = new FirstDerivativeBaselineCorrention(values);
            firstDerivativeBaselineCorrention.CalculateFirstDerivative();
            // Passing float.NaN as the threshold skips FindBaseline, so Corrention is called
            // straight after the derivative step.
            if (!float.IsNaN(threshold))
                firstDerivativeBaselineCorrention.FindBaseline(threshold);
            return firstDerivativeBaselineCorrention.Corrention();
        }

        public static float[] SecondDerivativeBaselineCorrention(this float[] values, float threshold)
        {
            // Same call sequence as the first-derivative path, applied to the second-derivative
            // helper.
            SecondDerivativeBaselineCorrention secondDerivativeBaselineCorrention = new SecondDerivativeBaselineCorrention(values);
            secondDerivativeBaselineCorrention.CalculateFirstDerivative();
            if (!float.IsNaN(threshold))
                secondDerivativeBaselineCorrention.FindBaseline(threshold);
            return secondDerivativeBaselineCorrention.Corrention();
        }
    }
}
