using System;
using System.Drawing;
using System.Threading;

namespace Hyperspectral.SpectralProc
{
    /// <summary>
    /// Surface operations: clustering, seed-point creation, surface-to-line conversion and
    /// covariance over a sub-rectangle.
    /// </summary>
    public abstract class SpectraOfSurface
    {
        /// <summary>
        /// KMean聚类
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="clusters"></param>
        /// <param name="iterations"></param>
        /// <param name="startClusters"></param>
        /// <param name="calcDistance"></param>
        /// <param name="action"></param>
        /// <param name="progress"></param>
        /// <param name="interval"></param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        public abstract byte[] KMean(SpectralFile.SPE spe, int x, int y, int width, int height, int clusters, int iterations,
            Point[] startClusters, Func<float[], float[], float> calcDistance,
            int[] supportBands = null, Func<int, int, float[], float[]> action = null, Action<int, int, float, bool> progress = null, int interval = 1000, CancellationTokenSource cts = null, Action cancel = null);
        /// <summary>
        /// KMean聚类
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="clusters"></param>
        /// <param name="iterations"></param>
        /// <param name="startClusters"></param>
        /// <param name="calcDistance"></param>
        /// <param name="supportBands"></param>
        /// <param name="action"></param>
        /// <param name="progress"></param>
        /// <param name="interval"></param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        /// <param name="binningX"></param>
        /// <param name="binningY"></param>
        /// <returns></returns>
        public abstract byte[] KMean(SpectralFile.SPE spe, int x, int y, int width, int height, int clusters, int iterations,
             Point[] startClusters, Func<float[], float[], float> calcDistance,
             int[] supportBands = null, Func<int, int, float[], float[]> action = null, Action<int, int, float, bool> progress = null, int interval = 1000, CancellationTokenSource cts = null, Action cancel = null
             , int binningX = 1, int binningY = 1);

        /// <summary>
        /// 创建对角线均值点
        /// </summary>
        /// <param name="clusters"></param>
        /// <returns></returns>
        public abstract Point[] CreateDiagonalAverageClusters(int x, int y, int width, int height, int clusters);

        /// <summary>
        /// 创建三基色轴上的最大/最小值中间的点
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="channels"></param>
        /// <param name="threshold"></param>
        /// <param name="clusters"></param>
        /// <returns></returns>
        public abstract Point[] CreateRgbAverageClusters(SpectralFile.SPE spe, int x, int y, int width, int height, int[] channels, (float min, float max, float factor) threshold, int clusters);

        /// <summary>
        /// 面阵转成线阵数据
        /// </summary>
        /// <param name="correctionData"></param>
        /// <returns></returns>
        public abstract float[] SufaceRawToLineRaw(ReflCharFile.CorrectionData correctionData);
        /// <summary>
        /// 获取协方差矩阵
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="supportBands"></param>
		/// <param name="onProgress"></param>
		/// <param name="cts"></param>
		/// <param name="cancel"></param>
		/// <returns></returns>
		public abstract MathNet.Numerics.LinearAlgebra.Matrix<float> GetCovarianceMatrix(SpectralFile.SPE spe, int x, int y, int width, int height, int[] supportBands = null, Action<float> onProgress = null, CancellationTokenSource cts = null, Action cancel = null);
    }
}
