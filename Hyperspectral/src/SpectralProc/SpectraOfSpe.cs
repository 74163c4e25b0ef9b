using Hyperspectral.SifccFile;
using Hyperspectral.SpectralFile;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Hyperspectral.SpectralProc
{
    /// <summary>
    /// Whole-cube operations: statistics, rendering, geometry changes and wavelength correction.
    /// Most accept a CancellationTokenSource and a cancel callback.
    /// </summary>
    public abstract class SpectraOfSPE
    {
        #region 均值类统计
        /// <summary>
        /// 计算光谱
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="rect"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        /// <returns></returns>
        public abstract float[] GetAverageData(SPE spe, Rectangle rect, int[] supportBands = null, int stepX = 1, int stepY = 1);
        /// <summary>
        /// 计算光谱，浮点型矩形
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="rect"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        /// <returns></returns>
        public abstract float[] GetAverageData(SPE spe, RectangleF rect, int[] supportBands = null, int stepX = 1, int stepY = 1);
        /// <summary>
        /// 多个点的光谱求平均
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        public abstract float[] GetAverageData(SPE spe, List<System.Drawing.Point> points, int[] supportBands = null);
        /// <summary>
        /// 多个点的光谱求平均
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        public abstract float[] GetAverageData(SPE spe, Point[] points, int[] supportBands = null);
        /// <summary>
        /// 从多帧中求多帧平均的平均一帧
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        public abstract float[] GetAveragedFrameFromMultiple(SPE spe, int start, int count, int step = 1);
        #endregion 均值类统计
        /// <summary>
        /// 直接输出bmp需要的byte[]数据
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="channels"></param>
        /// <param name="thresholds"></param>
        /// <returns></returns>
        public abstract void ToBGR(SPE spe, (int rr, int gg, int bb) channel, (float min, float max, float factor) threshold,
             Action<byte[], int, int, bool> onProgress = null, int interval = 500);
        /// <summary>
        /// 直接输出bmp需要的byte[]数据
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="channels"></param>
        /// <param name="thresholds"></param>
        /// <returns></returns>
        public abstract void ToBGR(SPE spe, Func<float[], int, int, byte[]> handleRGB,
           Action<byte[], int, int, bool> onProgress = null, int interval = 500, CancellationTokenSource cts = null, Action cancel = null);
        /// <summary>
        /// 以CIE三基色第一("次")法处理,并获取数据
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="finder"></param>
        /// <param name="lightSource"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public abstract void ToCIEBGR(SPE spe, Tools.Spectrum43Finder finder,
            Tools.LightSource lightSource, Tools.Angle angle, Func<float[], int, int, float[]> onReflexCalibration,
            Action<byte[], int, int, bool> onProgress = null, int interval = 500, CancellationTokenSource cts = null, Action cancel = null, float brightness = 1.0f);
        /// <summary>
        /// 获取花屏阈值
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="rect"></param>
        /// <param name="channels"></param>
        /// <param name="ratio"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        /// <returns></returns>
        public abstract float[] GetThreshold(SPE spe, int[] channels, float ratio = 0.95f, int stepX = 1, int stepY = 1);
        /// <summary>
        /// 获取rgb通道建议波段
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="rect"></param>
        /// <param name="stepX"></param>
        /// <param name="stepY"></param>
        /// <returns></returns>
        public abstract int[] GetRGBChannels(SPE spe, int stepX = 1, int stepY = 1);
        /// <summary>
        /// 把文件拷贝到另一个spe文件中
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="srcRect"></param>
        public abstract void Copy(SPE src, SPE dst, Point dstPosition, Rectangle srcRect, CancellationTokenSource cts = null, Action cancel = null);
        /// <summary>
        /// 将spe自身旋转90度
        /// </summary>
        /// <param name="spe"></param>
        public abstract SPE Rotaion(SPE spe, int angle);
        /// <summary>
        /// 将spe自身平移
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="offset"></param>
        public abstract void ShiftX(SPE spe, int offset);
        /// <summary>
        /// 获取协方差矩阵
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="supportBands"></param>
        /// <param name="onProgress"></param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        public abstract Matrix<float> GetCovarianceMatrix(SPE spe, int[] supportBands = null, Action<float> onProgress = null, CancellationTokenSource cts = null, Action cancel = null);
        /// <summary>
        /// 将SPE文件整体根据提供的系数表分为不同的块进行校正
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="filename"></param>
        /// <param name="hdr"></param>
        /// <param name="cofficients"></param>
        /// <param name="onProgress"></param>
        /// <param name="interval"></param>
        /// <param name="cts"></param>
        /// <param name="cancel"></param>
        public abstract void CorrectWavelengthAndSaveSpe(SPE spe, string filename, HDR hdr, System.Collections.Generic.List<Coefficient> cofficients, Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null);
    }
}
