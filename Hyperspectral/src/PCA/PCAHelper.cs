/*
 * Reduces a hyperspectral SPE cube to a chosen number of principal components and writes them as a
 * new float32 SPE file with its header. Three sampled passes over the image come first: per-band
 * means, then per-band standard deviations around those means, then the covariance of the
 * standardized spectra. A Jacobi eigen-decomposition of that matrix, sorted by eigenvalue, gives
 * the projection. A final pass standardizes each pixel with the same means and deviations and
 * projects it. Every pass shares one cancel callback that throws to abort the whole run.
 */
using Hyperspectral.SpectralFile;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Threading;
using Hyperspectral.SpectralProc.BIL;

namespace Hyperspectral.PCA
{
    public class PCAHelper
    {
        /// <summary>
        /// Output paths are fileName with .hdr and .spe appended. targetComponents must lie between
        /// 1 and the band count, or an exception is thrown before any pass runs.
        /// </summary>
        public void PrincipalComponentAnalysis(SPE spe, string fileName, int targetComponents, int stepX = 1, int stepY = 1, Action<float, bool> onProgress = null, int interval = 500, CancellationTokenSource cts = null, Action cancel = null)
        {
            int orginalComponents = spe.Bands;
            // 1. 参数校验
            if (targetComponents <= 0 || orginalComponents < targetComponents)
                throw new Exception("Invalid targetComponents");
            // A trailing .hdr, .spe or .gps is cut by four characters, so scene.spe yields
            // scene.hdr and scene.spe as outputs; the check is case-sensitive.
            if (fileName.EndsWith(".hdr") || fileName.EndsWith(".spe") || fileName.EndsWith(".gps"))
                fileName = fileName.Substring(0, fileName.Length - 4);
            if (stepX < 0 || stepX >= spe.Lines || stepY < 0 || stepY >= spe.Samples)
                throw new Exception("Invalid params");
            string hdrPath = fileName + ".hdr";
            string spePath = fileName + ".spe";
            // The rectangle spans the whole image, with Lines as its width and Samples as its
            // height, matching the bounds the steps were checked against.
            var rect = new Rectangle(0, 0, spe.Lines, spe.Samples);
            float stepProcess = 0;
            float stepProcessFactor = 0.25f;
            // Handed to every pass as its cancel callback: invoking it throws
            // OperationCanceledException, which unwinds out of whichever pass is running to the
            // catch below.
            Action t = () => throw new OperationCanceledException();

            try
            {
                // 计算每个波段的平均值
                double[] means = CalculateMeans(spe, rect, stepProcessFactor, stepProcess, stepX, stepY, onProgress, interval, cts, t);
                // Each statistics pass reports progress * 0.25 * 100 + stepProcess, so the next
                // passes start from 25 and then 50, and the save phase from 75.
                stepProcess += stepProcessFactor * 100;
                // 2. 计算标准差
                // 计算方差
                double[] stdDev = CalculateStdDev(spe, rect, means, stepProcessFactor, stepProcess, stepX, stepY, onProgress, interval, cts, t);
                stepProcess += stepProcessFactor * 100;
                // 获取协方差矩阵
                double[,] covarianceMatrix = CalculateCovarianceMatrix(spe, rect, means, stdDev, stepProcessFactor, stepProcess, stepX, stepY, onProgress, interval, cts, t);
                stepProcess += stepProcessFactor * 100;
                // 3. 计算协方差矩阵和特征值
                var (eigenvalues, eigenvectors) = JacobiEigenDecomposition(covarianceMatrix);
                // 5. 构建投影矩阵（取前k大的特征向量）
                var projectionMatrix = CreateProjectionMatrix(eigenvalues, eigenvectors, targetComponents, orginalComponents);
                // The header is cloned and adapted: the band count becomes the component count,
                // and wavelengths and thresholds are cleared because the output bands are
                // components, not measured wavelengths.
                var hdr = spe.Hdr.Clone();
                hdr.Bands = targetComponents;
                // With three or more components the display defaults to components 2, 1, 0;
                // otherwise all three display bands point at component 0, since new uint[3] is
                // zero-filled.
                if (targetComponents > 2)
                    hdr.DefaultBands = new uint[] { 2, 1, 0 };
                else
                    hdr.DefaultBands = new uint[3];
                hdr.WaveLength = null;
                hdr.DataType = 4; // ENVI float32
                hdr.DefaultThresholds = null;
                spe.SaveWithHandlePixel(spePath, hdr, (x, y, data) =>
                {
                    // 2.3 标准化
                    double[] standardized = new double[orginalComponents];
                    for (int i = 0; i < orginalComponents; i++)
                    {
                        // Same standardization as the covariance pass, so the projection sees data
                        // on the scale the eigenvectors came from; a band with zero deviation is
                        // only centered.
                        standardized[i] = (data[i] - means[i]) / (stdDev[i] == 0 ? 1 : stdDev[i]);
                    }
                    // 6. 降维
                    float[] vals = new float[targetComponents];
                    for (int i = 0; i < targetComponents; i++)
                    {
                        for (int j = 0; j < orginalComponents; j++)
                        {
                            // Component i is the dot product of projection row i with the
                            // standardized spectrum; for example, row (0.707, 0.707) and z = (1,
                            // 3) give 2.83.
                            vals[i] += (float)(projectionMatrix[i, j] * standardized[j]);
                        }
                    }
                    return vals;
                }, (p, s) =>
                {
                    // stepProcess is 75 here, so this phase's progress is placed after the three
                    // statistics passes.
                    onProgress?.Invoke(p * stepProcessFactor + stepProcess - 1, false);
                }, interval, cts, t);
                // The header is written only after the pixel data is done, so a cancelled run
                // leaves no .hdr.
                hdr.Save(hdrPath);
                // 成功处理
                onProgress?.Invoke(100, true);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported only through the caller's callback; onProgress is not
                // called with the finished flag on this path.
                cancel?.Invoke();
                return;
            }
        }
        /// <summary>
        /// Sums every visited pixel's spectrum band by band, then divides by the number of pixels
        /// actually visited.
        /// </summary>
        private double[] CalculateMeans(SPE spe, Rectangle rect, float stepProcessFactor, float stepProcess, int stepX = 1, int stepY = 1, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null)
        {
            double[] means = new double[spe.Bands];
            int num = (rect.Width / stepX) * (rect.Height / stepY);  // 总像素数
            int count = 0;
            spe.ParallelFor(rect, (x, y, progress, data) =>
            {
                // The lock serializes the ParallelFor callbacks, so the shared sums and the count
                // are not updated concurrently.
                lock (means)
                {
                    for (int i = 0; i < means.Length; i++)
                    {
                        means[i] += data[i];
                    }
                    count++;
                }
                if (count % interval == 0)
                    onProgress?.Invoke(progress * stepProcessFactor * 100 + stepProcess, false);
            }, stepX, stepY, null, cts, cancel);
            // 计算平均值
            for (int i = 0; i < means.Length; i++)
            {
                // If no pixel was visited, count is 0 and every mean becomes NaN (0.0 / 0).
                means[i] /= count;
            }
            return means;
        }
        /// <summary>
        /// Population standard deviation per band: squared deviations from the means are summed
        /// under the lock, then divided by num.
        /// </summary>
        private double[] CalculateStdDev(SPE spe, Rectangle rect, double[] means, float stepProcessFactor, float stepProcess, int stepX = 1, int stepY = 1, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null)
        {
            double[] stdDev = new double[spe.Bands];
            // num comes from integer division; for 100 lines with stepX 3 and 50 samples with
            // stepY 2 it is 33 * 25 = 825.
            int num = (rect.Width / stepX) * (rect.Height / stepY);  // 总像素数
            int count = 0;
            spe.ParallelFor(rect, (x, y, progress, data) =>
            {
                lock (stdDev)
                {
                    for (int i = 0; i < stdDev.Length; i++)
                    {
                        double diff = data[i] - means[i];
                        stdDev[i] += diff * diff;
                    }
                    count++;
                }
                if (count % interval == 0)
                    onProgress?.Invoke(progress * stepProcessFactor * 100 + stepProcess, false);
            }, stepX, stepY, null, cts, cancel);
            // 计算标准差
            for (int i = 0; i < stdDev.Length; i++)
            {
                stdDev[i] = Math.Sqrt(stdDev[i] / num);
            }
            return stdDev;
        }
        /// <summary>
        /// Builds the band-by-band covariance of the standardized spectra, which the
        /// eigen-decomposition then works on.
        /// </summary>
        private double[,] CalculateCovarianceMatrix(SPE spe, Rectangle rect, double[] mean, double[] stdDev, float stepProcessFactor, float stepProcess, int stepX = 1, int stepY = 1, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null)
        {

            int orginalBands = spe.Bands;
            double[,] covariance = new double[orginalBands, orginalBands];
            // 2.网格协方差矩阵  
            int num = (rect.Width / stepX) * (rect.Height / stepY);  // 总像素数
            // Standardized vectors are buffered and folded in batches of interval, so at most
            // interval vectors are held at once.
            var batchData = new List<double[]>();
            // 累加一批标准化数据的上三角乘积
            void process(List<double[]> batch)
            {
                foreach (var row in batch)
                {
                    for (int i = 0; i < orginalBands; i++)
                    {
                        // Only j >= i is accumulated and the lower triangle is mirrored at the
                        // end; for example, 3 bands need 6 products per pixel instead of 9.
                        for (int j = i; j < orginalBands; j++)
                        {
                            covariance[i, j] += row[i] * row[j];
                        }
                    }
                }
            }
            spe.ParallelFor(rect, (x, y, progress, data) =>
            {
                double[] standardized = new double[orginalBands];
                for (int i = 0; i < orginalBands; i++)
                {
                    standardized[i] = (data[i] - mean[i]) / (stdDev[i] == 0 ? 1 : stdDev[i]);
                }
                // process runs inside this lock, so covariance is written by one thread at a time,
                // and the batch is cleared before another callback can add to it.
                lock (batchData)
                {
                    batchData.Add(standardized);
                    if (batchData.Count >= interval)
                    {
                        process(batchData);
                        batchData.Clear();
                        onProgress?.Invoke(progress * stepProcessFactor * 100 + stepProcess, false);
                    }
                }
            }, stepX, stepY, null, cts, cancel);
            // Whatever remains after the last full batch is folded in here; for example, 1250
            // pixels with interval 500 leave 250.
            if (batchData.Count > 0)
            {
                process(batchData);
            }
            for (int i = 0; i < orginalBands; i++)
            {
                for (int j = i; j < orginalBands; j++)
                {
                    // Dividing by num - 1 gives the sample covariance; the value is then copied
                    // into the mirrored cell.
                    covariance[i, j] /= (num - 1);
                    covariance[j, i] = covariance[i, j];
                }
            }
            return covariance;
        }
        (double[] eigenvalues, double[,] eigenvectors) JacobiEigenDecomposition(double[,] matrix, int maxIterations = 1000)
        {
            int n = matrix.GetLength(0);
            // Works on a copy, so the caller's matrix stays unchanged; eigenvectors starts as
            // identity and accumulates every rotation, so its columns end up as the eigenvectors.
            double[,] a = (double[,])matrix.Clone();
            double[,] eigenvectors = CreateIdentityMatrix(n);

            for (int iter = 0; iter < maxIterations; iter++)
            {
                // 寻找最大的非对角元素
                int row = 0, col = 1;
                // The search starts from a[0,1] and scans only the upper triangle, relying on
                // symmetry, which the updates below maintain.
                double max = Math.Abs(a[0, 1]);

                for (int i = 0; i < n; i++)
                {
                    for (int j = i + 1; j < n; j++)
                    {
                        if (Math.Abs(a[i, j]) > max)
                        {
                            max = Math.Abs(a[i, j]);
                            row = i;
                            col = j;
                        }
                    }
                }

                // Stops once every off-diagonal entry is below 1e-10 or after maxIterations
                // rotations; the diagonal is then read as the eigenvalues either way.
                if (max < 1e-10)
                {
                    break;
                }

                // 计算旋转角度
                double theta = 0.5 * Math.Atan2(2 * a[row, col], a[col, col] - a[row, row]);
                // theta satisfies tan(2θ) = 2·a[row,col] / (a[col,col] - a[row,row]), the angle
                // that zeroes the new a[row,col]. For [[2,1],[1,2]], θ = π/4, cos = sin ≈ 0.707,
                // the new diagonal is 1 and 3, and the off-diagonal is 0.
                double cosTheta = Math.Cos(theta);
                double sinTheta = Math.Sin(theta);

                // 更新矩阵
                double alpha = a[row, row];
                // alpha, beta and gamma keep the old values because the three assignments below
                // overwrite the cells they read.
                double beta = a[col, col];
                double gamma = a[row, col];

                a[row, row] = cosTheta * cosTheta * alpha - 2 * cosTheta * sinTheta * gamma + sinTheta * sinTheta * beta;
                a[col, col] = sinTheta * sinTheta * alpha + 2 * cosTheta * sinTheta * gamma + cosTheta * cosTheta * beta;
                a[col, row] = a[row, col] = (cosTheta * cosTheta - sinTheta * sinTheta) * gamma + cosTheta * sinTheta * (alpha - beta);

                // Every other row and column touching row or col is rotated too, writing both
                // triangles to keep a symmetric.
                for (int k = 0; k < n; k++)
                {
                    if (k != row && k != col)
                    {
                        double temp1 = a[k, row];
                        double temp2 = a[k, col];
                        a[row, k] = a[k, row] = cosTheta * temp1 - sinTheta * temp2;
                        a[col, k] = a[k, col] = sinTheta * temp1 + cosTheta * temp2;
                    }
                }

                // Applies the same rotation to the accumulated vectors; in the 2x2 example, column
                // row becomes (0.707, -0.707) and column col becomes (0.707, 0.707), the
                // eigenvectors for 1 and 3.
                for (int k = 0; k < n; k++)
                {
                    double temp1 = eigenvectors[k, row];
                    double temp2 = eigenvectors[k, col];
                    eigenvectors[k, row] = cosTheta * temp1 - sinTheta * temp2;
                    eigenvectors[k, col] = sinTheta * temp1 + cosTheta * temp2;
                }
            }

            // 提取特征值
            double[] eigenvalues = new double[n];
            for (int i = 0; i < n; i++)
            {
                eigenvalues[i] = a[i, i];
            }
            return (eigenvalues, eigenvectors);
        }
        double[,] CreateIdentityMatrix(int n)
        {
            double[,] identity = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                identity[i, i] = 1.0;
            }
            return identity;
        }
        private double[,] CreateProjectionMatrix(double[] eigenvalues, double[,] eigenvectors, int targetComponents, int orginalComponents)
        {
            // Component indices ordered by descending eigenvalue; OrderByDescending is stable, so
            // equal eigenvalues keep their original order. Eigenvalues [1, 3] give [1, 0].
            var indices = eigenvalues.Select((val, idx) => new { Value = val, Index = idx }).OrderByDescending(x => x.Value).Select(x => x.Index).ToArray();
            var projectionMatrix = new double[targetComponents, orginalComponents];
            for (int i = 0; i < targetComponents; i++)
            {
                int index = indices[i];
                for (int j = 0; j < orginalComponents; j++)
                {
                    // Row i is eigenvector column indices[i] laid out over the original bands, so
                    // the first row belongs to the largest eigenvalue.
                    projectionMatrix[i, j] = eigenvectors[j, index];
                }
            }
            return projectionMatrix;
        }
        /// <summary>
        /// Returns the indices of the targetComponents largest eigenvalues in ascending index
        /// order; eigenvalues [3, 1, 5] with 2 components give top [2, 0], returned as [0, 2].
        /// </summary>
        private int[] GetTargetComponentIndex(double[] eigenvalues, int targetComponents)
        {
            var indices = (from i in eigenvalues.Select((val, idx) => new { Value = val, Index = idx })
                           .OrderByDescending(x => x.Value)
                           .Select(x => x.Index).ToArray().Take(targetComponents)
                           orderby i
                           select i).ToArray();
            return indices;
        }
    }
}
