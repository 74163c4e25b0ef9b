/*
 * Least-squares polynomial fitting and evaluation, plus nearest-value lookups on a wavelength
 * axis. Fit builds the normal equations for coefficients ordered from the constant term upward and
 * solves them with SolveLinearEquations. Predict, PredictFloat and GetWaveLength evaluate
 * coefficient arrays in that same order, so GetWaveLength can turn band positions into wavelengths
 * from a fitted calibration. FindClosestBand and FindClosestBands search an array sorted in either
 * direction for the entry nearest a target.
 */
using System;

namespace Hyperspectral.Tools
{
    public class PolynomialFitter
    {
        public const float TOLERANCE = 0.00001f;
        /// <summary>
        /// 拟合多项式函数
        /// </summary>
        /// <param name="xValues">自变量数组</param>
        /// <param name="yValues">因变量数组</param>
        /// <param name="degree">多项式的度数</param>
        /// <returns>多项式系数</returns>
        public static double[] Fit(double[] xValues, double[] yValues, int degree)
        {
            if (xValues.Length != yValues.Length)
            {
                throw new ArgumentException("xValues and yValues must have the same length.");
            }

            int n = xValues.Length; // 数据点数
            int m = degree + 1;    // 多项式系数的数量（度数 + 1）

            // 构造矩阵 A 和向量 B
            double[,] A = new double[m, m];
            double[] B = new double[m];

            // A[i, j] is the sum of x^(i+j) and B[i] the sum of y·x^i. For degree 1 on points (0,
            // 1), (1, 3), (2, 5) this gives A = [[3, 3], [3, 5]] and B = [9, 13], which solve to
            // coefficients {1, 2}, that is y = 1 + 2x.
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    for (int k = 0; k < n; k++)
                    {
                        A[i, j] += Math.Pow(xValues[k], i + j);
                    }
                }
            }

            for (int i = 0; i < m; i++)
            {
                for (int k = 0; k < n; k++)
                {
                    B[i] += yValues[k] * Math.Pow(xValues[k], i);
                }
            }

            // 解线性方程组 A * coeffs = B
            double[] coeffs = SolveLinearEquations(A, B);

            return coeffs;
        }

        /// <summary>
        /// 高斯消元法求解线性方程组
        /// </summary>
        /// <param name="A">系数矩阵</param>
        /// <param name="b">结果向量</param>
        /// <returns>解向量</returns>
        private static double[] SolveLinearEquations(double[,] A, double[] b)
        {
            // Gaussian elimination with partial pivoting that overwrites both A and b. In each
            // column the entry of largest magnitude is swapped onto the diagonal before the
            // entries below it are eliminated.
            int n = b.Length;
            double[] solution = new double[n];

            // 高斯消元法
            for (int i = 0; i < n; i++)
            {
                // 查找最大值，防止除零导致数值不稳定
                int maxRow = i;
                for (int j = i + 1; j < n; j++)
                {
                    if (Math.Abs(A[j, i]) > Math.Abs(A[maxRow, i]))
                    {
                        maxRow = j;
                    }
                }

                // 交换行
                for (int k = i; k < n; k++)
                {
                    double temp = A[i, k];
                    A[i, k] = A[maxRow, k];
                    A[maxRow, k] = temp;
                }
                double tempB = b[i];
                b[i] = b[maxRow];
                b[maxRow] = tempB;

                // 消去对角线下方的所有元素
                for (int j = i + 1; j < n; j++)
                {
                    double factor = A[j, i] / A[i, i];
                    for (int k = i; k < n; k++)
                    {
                        A[j, k] -= factor * A[i, k];
                    }
                    b[j] -= factor * b[i];
                }
            }

            // 回代求解
            for (int i = n - 1; i >= 0; i--)
            {
                // A zero pivot gives 0 for that coefficient instead of dividing.
                solution[i] = A[i, i] == 0 ? 0 : (b[i] / A[i, i]);

                // Each solved term is subtracted from every row above, so by the time row k is
                // reached b[k] holds only its diagonal term.
                for (int k = i - 1; k >= 0; k--)
                {
                    b[k] -= A[k, i] * solution[i];
                }
            }

            return solution;
        }

        /// <summary>
        /// 对新数据进行预测
        /// </summary>
        /// <param name="coefficients">多项式系数</param>
        /// <param name="x">自变量值</param>
        /// <returns>预测的因变量值</returns>
        public static double Predict(double[] coefficients, double x)
        {
            // Evaluates the sum of c[i]·x^i with the constant term first, matching Fit's order; an
            // empty coefficient array gives 0.
            double result = 0;

            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(x, i);
            }

            return result;
        }

        /// <summary>
        /// Same evaluation for float coefficients, summed in double and narrowed only at the end.
        /// </summary>
        public static float PredictFloat(float[] coefficients, double x)
        {
            double result = 0;

            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(x, i);
            }

            return (float)result;
        }

        public static float PredictFloat(double[] coefficients, double x)
        {
            double result = 0;

            for (int i = 0; i < coefficients.Length; i++)
            {
                result += coefficients[i] * Math.Pow(x, i);
            }

            return (float)result;
        }

        public static float[] GetWaveLength(int band, float[] coefficients, int targetBand)
        {
            // Evaluates the calibration polynomial at targetBand evenly spaced positions i * band
            // / targetBand. With band 100 and targetBand 4 these are 0, 25, 50 and 75, so the last
            // position stays below band.
            float[] waveLengths = new float[targetBand];

            double[] bandRange = new double[targetBand];
            for(int i = 0;i < targetBand; i ++) bandRange[i] = (double)i * band / targetBand;

            for (int i = 0; i < bandRange.Length; i++)
                waveLengths[i] = PredictFloat(coefficients, bandRange[i]);

            return waveLengths;
        }

        /// <summary>
        /// Returns the adjacent index pair around the nearest entry, choosing whichever neighbour
        /// is closer to the target; at either end the pair is the first two or last two indices.
        /// For {400, 410, 420} and target 414, index 1 is nearest and 420 is closer than 400,
        /// giving (1, 2).
        /// </summary>
        public static (int, int) FindClosestBands(float[] orderArray, float targetValue, int startIndex = 0)
        {
            int index = FindClosestBand(orderArray, targetValue, startIndex);
            if (index == 0) return (0, 1);
            else if (index == orderArray.Length - 1) return (orderArray.Length - 2, orderArray.Length - 1);

            return Math.Abs(orderArray[index - 1] - targetValue) < Math.Abs(orderArray[index + 1] - targetValue) ? (index - 1, index) : (index, index + 1);
        }

        /// <summary>
        /// Expands outward from startIndex on both sides, keeping the smallest absolute difference;
        /// since only a strictly smaller difference replaces it, ties keep the index found first.
        /// The sort direction is judged from the first two entries alone.
        /// </summary>
        public static int FindClosestBand(float[] orderArray, float targetValue, int startIndex = 0)

{
            if (orderArray == null || orderArray.Length == 0)
                throw new ArgumentException("Array cannot be null or empty");

            // 处理无效startIndex
            if (startIndex < 0 || startIndex >= orderArray.Length)
                startIndex = 0;

            bool isAscending = orderArray.Length <= 1 || orderArray[0] < orderArray[1];
            int closestIndex = startIndex;
            float minDiff = Math.Abs(orderArray[startIndex] - targetValue);
            int left = startIndex - 1, right = startIndex + 1;

            while (left >= 0 || right < orderArray.Length)
            {
                // 检查左侧
                if (left >= 0)
                {
                    // A side stops once its value lies beyond target ± minDiff, because in a
                    // sorted array every further entry on that side is farther still.
                    float leftDiff = Math.Abs(orderArray[left] - targetValue);
                    if (leftDiff < minDiff)
                    {
                        minDiff = leftDiff;
                        closestIndex = left;
                    }

                    // 根据顺序提前终止
                    if (isAscending && orderArray[left] < targetValue - minDiff)
                        left = -1;
                    else if (!isAscending && orderArray[left] > targetValue + minDiff)
                        left = -1;
                    else
                        left--;
                }

                // 检查右侧
                if (right < orderArray.Length)
                {
                    // Ascending {400, 410, 420, 430} with target 412 from index 0: 410 gives diff
                    // 2 at index 1, then 420 exceeds 412 + 2, so the right side stops and 1 is
                    // returned.
                    float rightDiff = Math.Abs(orderArray[right] - targetValue);
                    if (rightDiff < minDiff)
                    {
                        minDiff = rightDiff;
                        closestIndex = right;
                    }

                    // 根据顺序提前终止
                    if (isAscending && orderArray[right] > targetValue + minDiff)
                        right = orderArray.Length;
                    else if (!isAscending && orderArray[right] < targetValue - minDiff)
                        right = orderArray.Length;
                    else
                        right++;
                }
            }

            return closestIndex;
        }
    }
}
