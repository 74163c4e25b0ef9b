/*
 * Clusters a rectangle of a hyperspectral cube by K-Means, supplies starting centres, averages
 * frame data into one line and builds a band covariance matrix, using the SPE object's ParallelFor
 * and For traversals. Both KMean overloads run one loop: ReadClusterSpectra loads reference
 * spectra at the centre points, and each pass labels every pixel or bin with its nearest
 * reference. Each centre then moves to the mean position of its pixels, and the references are
 * read again. Either Create...Clusters method can fill the startClusters array, which KMean
 * overwrites in place. GetCovarianceMatrix feeds one consumer thread from the parallel scan
 * through a concurrent queue.
 */
using Hyperspectral.Expections;
using Hyperspectral.SpectralFile;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace Hyperspectral.SpectralProc.BIL
{
    /// <summary>
    /// 实现了基于BIL格式面阵数据的光谱处理算法.
    /// </summary>
    public class SurfaceBIL : SpectraOfSurface
    {
        /// <summary>
        /// K-Means聚类算法.
        /// </summary>
        /// <param name="spe">spe面阵数据对象.</param>
        /// <param name="x">起始点X.</param>
        /// <param name="y">起始点Y.</param>
        /// <param name="width">聚类图宽.</param>
        /// <param name="height">聚类图高.</param>
        /// <param name="clusters">
        /// 聚类族数. 至少为2.
        /// </param>
        /// <param name="iterations">聚类迭代数.至少为1.</param>
        /// <param name="startClusters">初始化聚类族中心位置.</param>
        /// <param name="calcDistance">计算相似性距离.</param>
        /// <param name="supportBands">特征波段值.</param>
        /// <param name="action">用来在计算光谱前, 预先处理原始光谱数据.
        /// <code>float[] HandleSpectrum(int x, int y, float[] values)</code>
        /// </param>
        /// <param name="progress">
        /// <code>void Progress(int currentIteration, int iterations, float progress, bool completed)</code>
        /// </param>
        /// <param name="interval">进度刷新间隔.</param>
        /// <param name="cts">线程中断器.</param>
        /// <param name="cancel">线程中断反馈.</param>
        /// <returns>聚类图, 聚类值范围为[<seealso cref="byte.MinValue"/>, <seealso cref="byte.MaxValue"/>].</returns>
        public override byte[] KMean(SPE spe, int x, int y, int width, int height,
            int clusters, int iterations, Point[] startClusters,
            Func<float[], float[], float> calcDistance, int[] supportBands = null,
            Func<int, int, float[], float[]> action = null,
            Action<int, int, float, bool> progress = null, int interval = 1000,
            CancellationTokenSource cts = null, Action cancel = null)
        {
            // Requires a non-negative origin, a positive size, at least two clusters, at least one
            // iteration and exactly one start point per cluster; a null startClusters fails on
            // .Length before this exception can be thrown.
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || clusters <= 1 ||
                iterations <= 0 || startClusters.Length != clusters)
                throw new InvalidArgumentsException();
            // Row-major label map, one byte per pixel, indexed (px - x) + (py - y) * width; it
            // starts all zero, so every pixel begins in cluster 0, and labels carry over from pass
            // to pass.
            var result = new byte[width * height];
            var startClustersValues = new System.Collections.Generic.List<float[]>();
            // Reference spectra are read before the loop from the starting points, and read again
            // from the moved points after each centre update.
            ReadClusterSpectra(spe, startClusters, supportBands, startClustersValues);
            // Set by the ParallelFor cancel callback but checked only at the top of the next
            // iteration, so the interrupted pass and the centre update after it still run before
            // the partial map is returned; on the last iteration the loop instead ends and reports
            // completion.
            var isCancel = false;
            for (var iterition = 0; iterition < iterations; iterition++)
            {
                if (isCancel)
                {
                    return result;
                }
                var index = 0;
                spe.ParallelFor(x, y, width, height, (currX, currY, progressValue, values) =>
                {
                    // Only pixel spectra go through action; the reference spectra from
                    // ReadClusterSpectra are compared as read, so action's output has to keep the
                    // same length and band order for calcDistance.
                    var handledValues = action == null ? values : action(currX, currY, values);
                    var distanceMin = float.MaxValue;
                    var distanceMinIndex = 0;
                    // Strict < keeps the lowest cluster index on ties, e.g. distances 4, 2, 2 give
                    // cluster 1; if every distance is NaN or float.MaxValue the pixel gets cluster
                    // 0.
                    for (var i = 0; i < clusters; i++)
                    {
                        var distance = calcDistance(startClustersValues[i], handledValues);
                        if (distance < distanceMin)
                        {
                            distanceMinIndex = i;
                            distanceMin = distance;
                        }
                    }
                    if (distanceMinIndex != result[(currX - x) + (currY - y) * width])
                    {
                        result[(currX - x) + (currY - y) * width] = (byte)distanceMinIndex;
                    }
                    // Reports ParallelFor's progress value every interval pixels; ++index starts
                    // at 1, so an interval of 0 or less never triggers a per-pixel report.
                    if (++index == interval)
                    {
                        index = 0;
                        progress?.Invoke(iterition, iterations, progressValue, false);
                    }
                }, stepX: 1, stepY: 1, supportBands: supportBands, cts: cts, cancel: () =>
                {
                    cancel?.Invoke();
                    isCancel = true;
                });
                // The final pass returns its labels without moving the centres, so the map matches
                // the last reference spectra.
                if (iterition == iterations - 1)
                {
                    break;
                }
                // Each centre moves to the rounded-down mean position of its labelled pixels, and
                // the spectrum at that one position becomes the new reference, not a mean of
                // spectra. Example: local pixels (0,0), (2,0), (1,3) give 3/3 and 3/3, so the
                // centre becomes (x+1, y+1). A cluster with no pixels keeps its old point.
                for (var cluster = 0; cluster < clusters; cluster++)
                {
                    long calcX = 0, calcY = 0;
                    int count = 0;
                    for (var yy = 0; yy < height; yy++)
                    {
                        for (var xx = 0; xx < width; xx++)
                        {
                            if (result[xx + yy * width] == cluster)
                            {
                                calcX += xx;
                                calcY += yy;
                                count++;
                            }
                        }
                    }
                    if (count > 0)
                    {
                        var newX = x + calcX / count;
                        var newY = y + calcY / count;
                        startClusters[cluster] = new Point((int)newX, (int)newY);
                    }
                }
                // Refills the references in cluster order from the updated points, replacing the
                // previous list.
                ReadClusterSpectra(spe, startClusters, supportBands, startClustersValues);
                // Ends a non-final pass at 1; completion is reported once after the loop, with
                // iterations as the current count and true.
                progress?.Invoke(iterition, iterations, 1f, false);
            }
            progress?.Invoke(iterations, iterations, 1, true);
            return result;
        }

        /// <summary>
        /// K-Means聚类算法.
        /// </summary>
        /// <param name="spe">spe面阵数据对象.</param>
        /// <param name="x">起始点X.</param>
        /// <param name="y">起始点Y.</param>
        /// <param name="width">聚类图宽.</param>
        /// <param name="height">聚类图高.</param>
        /// <param name="clusters">
        /// 聚类族数. 至少为2.
        /// </param>
        /// <param name="iterations">聚类迭代数.至少为1.</param>
        /// <param name="startClusters">初始化聚类族中心位置.</param>
        /// <param name="calcDistance">计算相似性距离.</param>
        /// <param name="supportBands">特征波段值.</param>
        /// <param name="action">用来在计算光谱前, 预先处理原始光谱数据.
        /// <code>float[] HandleSpectrum(int x, int y, float[] values)</code>
        /// </param>
        /// <param name="progress">
        /// <code>void Progress(int currentIteration, int iterations, float progress, bool completed)</code>
        /// </param>
        /// <param name="interval">进度刷新间隔.</param>
        /// <param name="cts">线程中断器.</param>
        /// <param name="cancel">线程中断反馈.</param>
        /// <param name="binningX">像素合并X.</param>
        /// <param name="binningY">像素合并Y.</param>
        /// <returns>聚类图, 聚类值范围为[<seealso cref="byte.MinValue"/>, <seealso cref="byte.MaxValue"/>].</returns>
        public override byte[] KMean(SPE spe, int x, int y, int width, int height,
            int clusters, int iterations, Point[] startClusters,
            Func<float[], float[], float> calcDistance, int[] supportBands = null,
            Func<int, int, float[], float[]> action = null,
            Action<int, int, float, bool> progress = null, int interval = 1000,
            CancellationTokenSource cts = null, Action cancel = null, int binningX = 1, int binningY = 1)
        {
            // Same checks as the unbinned overload; binningX and binningY go to ParallelFor
            // unchecked.
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || clusters <= 1 ||
                iterations <= 0 || startClusters.Length != clusters)
                throw new InvalidArgumentsException();
            var result = new byte[width * height];
            var startClustersValues = new System.Collections.Generic.List<float[]>();
            ReadClusterSpectra(spe, startClusters, supportBands, startClustersValues);
            var isCancel = false;
            for (var iterition = 0; iterition < iterations; iterition++)
            {
                if (isCancel)
                {
                    return result;
                }
                var index = 0;
                // With binning, each callback gets a group of pixel coordinates and a parallel
                // list of their spectra, and the whole group is classified once.
                spe.ParallelFor(x, y, width, height, (points, progressValue, values) =>
                {
                    if (action != null)
                    {
                        for (var i = 0; i < points.Count; i++)
                        {
                            values[i] = action(points[0].X, points[0].Y, values[i]);
                        }
                    }
                    // The band-wise mean of the group's spectra is what gets classified. Example:
                    // spectra [1, 3] and [3, 5] give [2, 4]. The length comes from the first
                    // spectrum, so a group needs at least one spectrum.
                    var meanValues = new float[values[0].Length];
                    for (var i = 0; i < meanValues.Length; i++)
                    {
                        float sum = 0;
                        for (var j = 0; j < values.Count; j++)
                        {
                            sum += values[j][i];
                        }
                        meanValues[i] = sum / values.Count;
                    }
                    var distanceMin = float.MaxValue;
                    var distanceMinIndex = 0;
                    for (var i = 0; i < clusters; i++)
                    {
                        var distance = calcDistance(startClustersValues[i], meanValues);
                        if (distance < distanceMin)
                        {
                            distanceMinIndex = i;
                            distanceMin = distance;
                        }
                    }
                    // Every pixel of the group gets the same label; index counts pixels, not
                    // groups, so interval is measured in pixels.
                    foreach (var point in points)
                    {
                        if (distanceMinIndex != result[(point.X - x) + (point.Y - y) * width])
                        {
                            result[(point.X - x) + (point.Y - y) * width] = (byte)distanceMinIndex;
                        }
                        Interlocked.Increment(ref index);
                    }
                    if (index == interval)
                    {
                        index = 0;
                        progress?.Invoke(iterition, iterations, progressValue, false);
                    }
                }, binningX: binningX, binningY: binningY, supportBands: supportBands, cts: cts, cancel: () =>
                {
                    cancel?.Invoke();
                    isCancel = true;
                });
                if (iterition == iterations - 1)
                {
                    break;
                }
                // Same centre update as the unbinned overload; positions are averaged per pixel,
                // so a group weighs as much as its pixel count.
                for (var cluster = 0; cluster < clusters; cluster++)
                {
                    long calcX = 0, calcY = 0;
                    int count = 0;
                    for (var yy = 0; yy < height; yy++)
                    {
                        for (var xx = 0; xx < width; xx++)
                        {
                            if (result[xx + yy * width] == cluster)
                            {
                                calcX += xx;
                                calcY += yy;
                                count++;
                            }
                        }
                    }
                    if (count > 0)
                    {
                        var newX = x + calcX / count;
                        var newY = y + calcY / count;
                        startClusters[cluster] = new Point((int)newX, (int)newY);
                    }
                }
                ReadClusterSpectra(spe, startClusters, supportBands, startClustersValues);
                progress?.Invoke(iterition, iterations, 1f, false);
            }
            progress?.Invoke(iterations, iterations, 1, true);
            return result;
        }

        /// <summary>
        /// Replaces the reference spectra with those at the cluster centres. With supportBands
        /// given, each reference keeps only those bands, so calcDistance compares vectors of the
        /// same reduced length as the pixel spectra.
        /// </summary>
        private static void ReadClusterSpectra(SPE spe, Point[] startClusters, int[] supportBands, System.Collections.Generic.List<float[]> startClustersValues)
        {
            // Clearing keeps list index i aligned with cluster i; KMean relies on spe.For adding
            // the spectra in the order of startClusters.
            startClustersValues.Clear();
            spe.For(startClusters, (clusterX, clusterY, values) =>
                startClustersValues.Add(supportBands == null ? values : supportBands.Select(band => values[band]).ToArray()));
        }

        /// <summary>
        /// 沿矩阵对角线平均匀距的聚类族中心坐标.
        /// </summary>
        /// <param name="x">聚类起始点.</param>
        /// <param name="y">聚类起始点.</param>
        /// <param name="width">聚类范围.</param>
        /// <param name="height">聚类范围.</param>
        /// <param name="clusters">聚类族数. 至少为2.</param>
        /// <returns>聚类族中心位置.</returns>
        public override Point[] CreateDiagonalAverageClusters(int x, int y,
            int width, int height, int clusters)
        {
            var points = new Point[clusters];
            for (var i = 0; i < clusters; i++)
            {
                // The fractions (i+1)/(clusters+1) split the diagonal into clusters+1 equal steps
                // and skip both corners. Example: clusters 3, width 100, height 40 give offsets
                // (25,10), (50,20), (75,30); the int cast truncates.
                var rateX = (float)(i + 1) / (clusters + 1) * width;
                var rateY = (float)(i + 1) / (clusters + 1) * height;
                points[i] = new Point(x + (int)rateX, y + (int)rateY);
            }
            return points;
        }

        /// <summary>
        /// 选值RGB3个波段的灰度值均衡化后, 灰度值按从大到小排序后等距离选值聚类族中心坐标.
        /// </summary>
        /// <param name="spe">spe面阵数据对象.</param>
        /// <param name="x">聚类起始点X.</param>
        /// <param name="y">聚类起始点Y.</param>
        /// <param name="width">聚类范围.</param>
        /// <param name="height">聚类范围.</param>
        /// <param name="channels">RGB所在波段.</param>
        /// <param name="threshold">RGB波段阈值.</param>
        /// <param name="clusters">聚类族数. 至少为2.</param>
        public override Point[] CreateRgbAverageClusters(SPE spe, int x, int y,
            int width, int height, int[] channels, (float, float, float) threshold,
            int clusters)
        {
            var grayBytes = new byte[width * height];
            // With supportBands set to channels, values[0], values[1] and values[2] are taken as
            // the three chosen bands; each is divided by its threshold item, converted by
            // Tools.Numbers.ToByte, and the three bytes are averaged with integer division.
            spe.ParallelFor(x, y, width, height, (_x, _y, progress, values) =>
            {
                var v1 = Tools.Numbers.ToByte(values[0] / threshold.Item1);
                var v2 = Tools.Numbers.ToByte(values[1] / threshold.Item2);
                var v3 = Tools.Numbers.ToByte(values[2] / threshold.Item3);
                grayBytes[(_x - x) + (_y - y) * width] = (byte)((v1 + v2 + v3) / 3);
            }, stepX: 1, stepY: 1, supportBands: channels, cts: null, cancel: null);
            var vs = new System.Collections.Generic.List<(Point point, byte gray)>();
            // Pixels are added column by column (x outer, y inner); OrderByDescending is a stable
            // sort, so equal grays keep this order.
            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    vs.Add((new Point(x + i, y + j), grayBytes[i + j * width]));
                }
            }
            vs = vs.OrderByDescending(v => v.gray).ToList();
            var points = new Point[clusters];
            for (var i = 0; i < clusters; i++)
            {
                // Picks evenly spaced ranks in the bright-to-dark list, never the brightest one,
                // and each rank stays below vs.Count. Example: clusters 2 and 300 pixels give
                // ranks 100 and 200.
                var index = (int)((float)(i + 1) / (clusters + 1) * vs.Count);
                points[i] = vs[index].point;
            }
            return points;
        }

        /// <summary>
        /// 平均面阵数据用于计算平均线阵.
        /// </summary>
        /// <param name="correctionData">校正参考数据.</param>
        /// <returns>根据面阵平均值计算得平均线阵.</returns>
        public override float[] SufaceRawToLineRaw(ReflCharFile.CorrectionData correctionData)
        {
            // One accumulator of Bands * Samples floats; each line read by GetLineData is added to
            // it element by element.
            var result = new float[correctionData.Bands * correctionData.Samples];
            System.Threading.Tasks.Parallel.For(0, correctionData.Lines, i =>
            {
                var data = correctionData.GetLineData(i, null);
                // The lock keeps the parallel lines from adding to the accumulator at once;
                // because lines arrive in any order, float rounding of the sums can differ
                // slightly between runs.
                lock (result)
                {
                    for (var j = 0; j < data.Length; j++)
                    {
                        result[j] += data[j];
                    }
                }
            });
            // Divides each sum by the line count. Example: an element with values 1, 2, 3, 5 over
            // four lines becomes 2.75. With zero lines every element becomes 0/0, which is NaN.
            for (var i = 0; i < result.Length; i++)
            {
                result[i] /= correctionData.Lines;
            }
            return result;
        }

        /// <summary>
        /// 计算指定ROI区域的光谱协方差矩阵.
        /// </summary>
        /// <param name="spe">SPE 数据对象.</param>
        /// <param name="x">ROI 起始 X 坐标.</param>
        /// <param name="y">ROI 起始 Y 坐标.</param>
        /// <param name="width">ROI 宽度.</param>
        /// <param name="height">ROI 高度.</param>
        /// <param name="supportBands">支撑波段索引数组. 若为null, 使用所有波段.</param>
        /// <param name="onProgress">进度回调 (0.0 - 1.0).</param>
        /// <param name="cts">取消令牌.</param>
        /// <param name="cancel">取消回调.</param>
        /// <returns>协方差矩阵 (Bands x Bands).</returns>
        public override MathNet.Numerics.LinearAlgebra.Matrix<float> GetCovarianceMatrix(
            SPE spe, int x, int y, int width, int height, int[] supportBands = null,
            Action<float> onProgress = null, CancellationTokenSource cts = null, Action cancel = null)
        {
            // The size comes from supportBands when given, else spe.Bands, matching the spectra that
            // are queued.
            var incCov = new Tools.IncrementalCovarianceMatrix(supportBands?.Length ?? spe.Bands);

            // 增量更新的消费者线程
            // 使用队列来分离IO/解压(生产者)和数学计算(消费者)
            var dataQueue = new System.Collections.Concurrent.ConcurrentQueue<float[]>();
            // Cleared by the calling thread once the scan returns; the loop condition lets the
            // consumer keep draining the queue after the flag is cleared.
            bool threadRunning = true;

            // Only this thread calls incCov.Update, so the accumulator is never updated from two
            // threads at once.
            var consumerThread = new System.Threading.Thread(() =>
            {
                while (threadRunning || !dataQueue.IsEmpty)
                {
                    if (dataQueue.TryDequeue(out float[] spectrum))
                    {
                        incCov.Update(spectrum);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(10); // 队列为空时短暂等待，避免空转消耗 CPU
                    }
                }
            });
            consumerThread.Start();

            // 进行 SPE 并行度计算 (生产者)
            spe.ParallelFor(x, y, width, height, (cx, cy, progress, spectrum) =>
                {
                    dataQueue.Enqueue(spectrum); // 将计算好的光谱放入队列
                    // The scan counts as 90% of the progress; the rest is reported only after the
                    // covariance is computed.
                    onProgress?.Invoke(progress * 0.9f);
                }, stepX: 1, stepY: 1, supportBands: supportBands, cts: cts, cancel: cancel);

            // 停止消费者线程并最终计算
            threadRunning = false;
            // Join waits until the queue is drained, so ComputeCovariance sees every queued
            // spectrum; after a cancellation it uses whatever the scan had enqueued before
            // ParallelFor returned.
            consumerThread.Join();

            var result = incCov.ComputeCovariance();
            onProgress?.Invoke(1.0f);
            return result;
        }
    }
}
