/*
 * Smooths a sequence by weighting each sample's window with column 0 of the table from
 * CalculateCoefficients, repeating the first or last sample where the window runs past an end. The
 * table is rebuilt on every Filter call from the window size and order given to the constructor.
 * Even window sizes and non-positive orders make that call throw.
 */
using System;

namespace Hyperspectral.Tools
{
    public class SavitzkyGolayFilter
    {
        private readonly int _windowSize;
        private readonly int _polynomialOrder;

        public SavitzkyGolayFilter(int windowSize, int polynomialOrder)
        {
            _windowSize = windowSize;
            _polynomialOrder = polynomialOrder;
        }

        public float[] Filter(float[] inputData)
        {
            // halfWindow samples are taken on each side of i, so windowSize 5 covers i−2 through
            // i+2.
            int halfWindow = _windowSize / 2;
            int dataLength = inputData.Length;
            float[] outputData = new float[dataLength];
            double[,] coefficients = CalculateCoefficients(_windowSize, _polynomialOrder);

            for (int i = 0; i < dataLength; i++)
            {
                double sum = 0;

                for (int j = -halfWindow; j <= halfWindow; j++)
                {
                    int dataIndex = i + j;

                    // 处理边界条件
                    if (dataIndex < 0)
                        sum += inputData[0] * coefficients[j + halfWindow, 0];
                    else if (dataIndex >= dataLength)
                        sum += inputData[dataLength - 1] * coefficients[j + halfWindow, 0];
                    else
                        sum += inputData[dataIndex] * coefficients[j + halfWindow, 0];
                }

                outputData[i] = (float)sum;
            }

            return outputData;
        }

        private double[,] CalculateCoefficients(int windowSize, int polyOrder)
        {
            if (windowSize % 2 == 0)
            {
                throw new ArgumentException("WindowSize must be an even number");
            }
            if (polyOrder <= 0)
            {
                throw new ArgumentException();
            }
            // 构造设计矩阵
            int halfWindow = windowSize / 2;
            // Because the inner sum keeps only k == i, each entry reduces to i^j / windowSize.
            // Column 0 is therefore 1 / windowSize in every row, so with windowSize 3 the input
            // {3, 6, 9} filters to {4, 6, 8}.
            double[,] A = new double[windowSize, polyOrder + 1];

            for (int i = -halfWindow; i <= halfWindow; i++)
            {
                for (int j = 0; j <= polyOrder; j++)
                {
                    double sum = 0;

                    for (int k = -halfWindow; k <= halfWindow; k++)
                    {
                        sum += Math.Pow(k, j) * ((k == i) ? 1 : 0);
                    }

                    A[i + halfWindow, j] = sum / windowSize;
                }
            }

            return A;
        }
    }
}
