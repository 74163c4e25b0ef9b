using MathNet.Numerics.Statistics.Mcmc;
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using Newtonsoft.Json.Linq;

namespace Hyperspectral.SpectralProc
{
    /// <summary>
    /// Per-line operations on raw line buffers. The byte[] overloads take a dataType that tells how
    /// samples x bands values are encoded, while the float[] overloads work on already decoded
    /// values.
    /// </summary>
    public abstract class SpectraOfLine
    {
        /// <summary>
        /// 获取拉伸阈值
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
		/// <param name="dataType"></param>
		/// <param name="channels">r:0,g:1,b:2</param>
		/// <param name="ratio">百分比阈值</param>
		/// <param name="stepX">X方向采样间隔</param>
		/// <param name="stepY">Y方向采样间隔</param>
		/// <returns></returns>
		public abstract float[] GetThreshold(byte[] lineData, int samples, int bands, int dataType, int[] channels, float ratio = 0.95f, int stepX = 1, int stepY = 1);
        /// <summary>
        /// 线
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="channel"></param>
        /// <param name="factor"></param>
        /// <param name="threshold"></param>
        /// <returns></returns>
        public abstract byte[] ToBGR(byte[] lineData, int samples, int bands, int dataType, (int R, int G, int B) channel, (float R, float G, float B) threshold, Func<float[], int, byte[]> handleRGB = null);
        /// <summary>
        /// 线
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="channel"></param>
        /// <param name="factor"></param>
        /// <param name="threshold"></param>
        /// <returns></returns>
        public abstract byte[] ToBGR(byte[] lineData, int samples, int bands, int dataType, Func<float[], int, byte[]> handleRGB);
        /// <summary>
        /// 线
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="channel"></param>
        /// <param name="factor"></param>
        /// <param name="threshold"></param>
        /// <returns></returns>
        public abstract byte[] ToBGR(float[] lineData, int samples, int bands, Func<float[], int, byte[]> handleRGB);
        /// <summary>
        ///
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <param name="finder"></param>
        /// <param name="onReflexCalibration"></param>
        /// <param name="lightSource"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public abstract byte[] ToCIEBGR(byte[] lineData, int samples, int bands, int dataType, Tools.Spectrum43Finder finder, Func<float[], int, float[]> onReflexCalibration = null, Tools.LightSource lightSource = Tools.LightSource.D65, Tools.Angle angle = Tools.Angle.TenDegree);
        /// <summary>
        ///
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <param name="finder"></param>
        /// <param name="onReflexCalibration"></param>
        /// <param name="lightSource"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public abstract byte[] ToCIEBGR(float[] lineData, int samples, int bands, Tools.Spectrum43Finder finder, Func<float[], int, float[]> onReflexCalibration = null, Tools.LightSource lightSource = Tools.LightSource.D65, Tools.Angle angle = Tools.Angle.TenDegree);
        /// <summary>
        /// 水平镜像
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] Mirror(byte[] lineData, int samples, int bands, int dataType);
        /// <summary>
        /// 逐点暗电流钙方法
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="blackPointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] BlackCalibrationFormPoint(byte[] lineData, float[] blackPointData, int samples, int bands, int dataType);
        /// <summary>
        /// 逐点的暗电流校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="blackPointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public abstract float[] BlackCalibrationFormPoint(float[] lineData, float[] blackPointData, int samples, int bands);
        /// <summary>
        /// 逐行暗电流校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="blackLineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] BlackCalibrationFormLine(byte[] lineData, float[] blackLineData, int samples, int bands, int dataType);
        /// <summary>
        /// 逐行暗电流校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="blackLineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public abstract float[] BlackCalibrationFormLine(float[] lineData, float[] blackLineData, int samples, int bands);
        /// <summary>
        /// 逐行反射率校正,使用黑体辐射与逐波段的K,B进行计算
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="lineK"></param>
        /// <param name="lineB"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public abstract float[] ReflexCalibrationFromLine(float[] lineData, float[] lineK, float[] lineB, int samples, int bands);
        /// <summary>
        /// 逐行反射率校正,使用黑体辐射与逐波段的K,B进行计算
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="lineK"></param>
        /// <param name="lineB"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] ReflexCalibrationFromLine(byte[] lineData, float[] lineK, float[] lineB, int samples, int bands, int dataType);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射进行校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointK"></param>
        /// <param name="pointB"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public abstract float[] ReflexCalibrationFromPoint(float[] lineData, float[] pointK, float[] pointB, int samples, int bands);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射进行校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointK"></param>
        /// <param name="pointB"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] ReflexCalibrationFromPoint(byte[] lineData, float[] pointK, float[] pointB, int samples, int bands, int dataType);
        /// <summary>
        /// 逐行反射率校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract byte[] ReflexCalibrationFromLine(byte[] lineData, float[] blackLineData, float[] whiteLineData, float[] whiteCoefficient, int samples, int bands, int dataType);
        /// <summary>
        /// 逐行反射率校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract float[] ReflexCalibrationFromLine(float[] lineData, float[] blackLineData, float[] whiteLineData, float[] whiteCoefficient, int samples, int bands);
        /// <summary>
        /// 逐点反射率校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract byte[] ReflexCalibrationFromPoint(byte[] lineData, float[] blackPointData, float[] whitePointData, float[] whiteCoefficient, int samples, int bands, int dataType);
        /// <summary>
        /// 逐点反射率校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract float[] ReflexCalibrationFromPoint(float[] lineData, float[] blackPointData, float[] whitePointData, float[] whiteCoefficient, int samples, int bands);
        /// <summary>
        /// 逐波段镜头校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="coefficient">校正参数字典，字典值为波段id.样点数,值为该波段的色散参数</param>
        public abstract void LineLensCalibration(byte[] lineData, int samples, int bands, int dataType, Dictionary<int, float[]> coefficient, int coefficient_band, int coefficient_samples);
        /// <summary>
        /// 逐波段镜头校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="coefficient">校正参数字典，字典值为波段id.样点数,值为该波段的色散参数</param>
        public abstract void SufaceLensCalibration(byte[] lineData, int line, int samples, int bands, int dataType, Dictionary<int, float[][]> coefficient, int coefficient_band, int coefficient_samples);
        /// <summary>
        /// 逐波段镜头校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="coefficient">校正参数字典，字典值为波段id.样点数,值为该波段的色散参数</param>
        public abstract void LineLensCalibration(byte[] lineData, int samples, int bands, int dataType, float[] coefficient);
        /// <summary>
        /// 针对单独两个球内/外参考的校正，无参考的球需要计算
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <param name="coefficient"></param>
        /// <param name="coefficient_band"></param>
        /// <param name="coefficient_samples"></param>
        public abstract void LineLensCalibration(byte[] lineData, int samples, int bands, int dataType, float[] coefficient, int coefficient_band, int coefficient_samples);
        /// <summary>
        ///
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        public abstract float[] LineDataToLineData(float[] lineData, int lines);
        /// <summary>
        ///
        /// </summary>
        /// <param name="srcWavelengths"></param>
        /// <param name="targetWavelengths"></param>
        /// <param name="data"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] GetTargetWavelengthData(float[] srcWavelengths, float[] targetWavelengths, byte[] lineData, int samples, int dataType);
        /// <summary>
        ///
        /// </summary>
        /// <param name="srcWavelengths"></param>
        /// <param name="targetWavelengths"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract float[] GetTargetWavelengthData(float[] srcWavelengths, float[] targetWavelengths, float[] lineData, int samples);
        /// <summary>
        /// 数据行中的指定数据列
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <param name="appointSamples"></param>
        /// <returns></returns>
        public abstract float[] ToPoint(byte[] lineData, int samples, int bands, int dataType, int appointSamples);
        /// <summary>
        /// 数据行中的指定数据列
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <param name="appointSamples"></param>
        /// <returns></returns>
        public abstract float[] ToPoint(float[] lineData, int samples, int bands, int appointSample);
        /// <summary>
        /// 数据行截取子行数据
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dataType"></param>
        /// <param name="appointSamples"></param>
        /// <param name="appointOffsetSamples"></param>
        /// <param name="appointBands"></param>
        /// <param name="appointOffsetBands"></param>
        /// <returns></returns>
        public abstract byte[] Crop(byte[] lineData, int samples, int bands, int dataType, int appointSamples, int appointOffsetSamples, int appointBands, int appointOffsetBands);
        /// <summary>
        /// 平均成点
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public abstract float[] AverageToPoint(float[] lineData, int samples, int bands);
        /// <summary>
        /// 逐波段矫正
        /// </summary>
        /// <param name="scrPtr"></param>
        /// <param name="destPtr"></param>
        /// <param name="offsetBands"></param>
        /// <param name="ratios"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="sizeOfBand"></param>
        /// <param name="dataType"></param>
        public unsafe abstract void CorrectWavelengthPerFrame(byte* scrPtr, byte* destPtr, int[] offsetBands, double[] ratios, int samples, int bands, int sizeOfBand, int dataType);
    }
}
