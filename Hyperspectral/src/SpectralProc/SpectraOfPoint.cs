using System.Drawing;

namespace Hyperspectral.SpectralProc
{
    /// <summary>
    /// Per-spectrum operations on a single pixel or a single point buffer, in raw byte form or as
    /// decoded floats.
    /// </summary>
    public abstract class SpectraOfPoint
    {
        /// <summary>
        /// 获取RGB合成到bmp后的数据
        /// </summary>
        /// <param name="spe"></param>
        /// <param name="point"></param>
        /// <param name="channels"></param>
        /// <param name="thresholds"></param>
        /// <returns></returns>
        public abstract byte[] ToBGR(SpectralFile.SPE spe, Point point, (int r, int g, int b) channels, (float r, float g, float b) thresholds);
        /// <summary>
        /// 获取光谱特征曲线
        /// </summary>
        /// <returns></returns>
        public abstract float[] GetSupportBands(SpectralFile.SPE spe, Point point, int[] supportBands = null);
        /// <summary>
        /// 计算暗电流-像素对应位置光谱曲线减去暗电流光谱曲线,暗电流为uint
        /// </summary>
        /// <param name="pointData"></param>
        /// <param name="blackPointData"></param>
        /// <param name="bands">总波段</param>
        /// <returns></returns>
        public abstract byte[] BlackCalibration(byte[] pointData, byte[] blackData, int bands, int dataType);
        /// <summary>
        /// 计算暗电流-像素对应位置光谱曲线减去暗电流光谱曲线,暗电流为float
        /// </summary>
        /// <param name="pointData"></param>
        /// <param name="blackPointData"></param>
        /// <returns></returns>
        public abstract byte[] BlackCalibration(byte[] pointData, float[] blackData, int bands, int dataType);
        /// <summary>
        /// 计算暗电流
        /// </summary>
        /// <param name="pointData"></param>
        /// <param name="blackPointData"></param>
        /// <returns></returns>
        public abstract float[] BlackCalibration(float[] pointData, float[] blackData);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射校正，uint
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract byte[] ReflexCalibrationFromPoint(byte[] pointData, float[] blackPointData, float[] whitePointData, float[] whiteCoefficient, int bands, int dataType);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射进行校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract float[] ReflexCalibrationFromPoint(float[] pointData, float[] blackPointData, float[] whitePointData, float[] whiteCoefficient);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射进行校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract float[] ReflexCalibrationFromPoint(float[] pointData, float[] pointK, float[] pointB);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射进行校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract byte[] ReflexCalibrationFromPoint(byte[] pointData, float[] pointK, float[] pointB, int samples, int bands, int dataType);
        /// <summary>
        /// 逐行反射率校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        public abstract float[] ReflexCalibrationFromLine(float[] pointData, int samples, int bands, int curSample, float[] blackPointData, float[] whiteLineData, float[] whiteCoefficient);
        /// <summary>
        /// 将点光谱数据转成成线数据
        /// </summary>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public abstract float[] PointDataToLineData(float[] pointData, int samples, int bands);
        /// <summary>
        /// 将点光谱数据转成线数据
        /// </summary>
        /// <param name="pointData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        public abstract float[] PointDataToLineData(float[] pointData, int samples, int bands, int lines);
        /// <summary>
        /// 根据目标波长，求目标波长处插值后的数据
        /// </summary>
        /// <param name="srcWavelenthgs"></param>
        /// <param name="targetWavelenthgs"></param>
        /// <param name="data"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public abstract byte[] GetTargetWavelengthData(float[] srcWavelengths, byte[] data, float[] targetWavelengths, int dataType);
        /// <summary>
        /// 根据目标波长，求目标波长处插值后的数据
        /// </summary>
        /// <param name="srcWavelenthgs"></param>
        /// <param name="data"></param>
        /// <param name="targetWavelenthgs"></param>
        /// <returns></returns>
        public abstract float[] GetTargetWavelengthData(float[] srcWavelengths, float[] data, float[] targetWavelengths);
        /// <summary>
        /// 逐点反射率校正，使用黑体辐射进行校正
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="appointSample"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="lineK"></param>
        /// <param name="lineB"></param>
        /// <returns></returns>
        public abstract float[] ReflexCalibrationFromPoint(float[] pointData, int appointSample, int samples, int bands, float[] lineK, float[] lineB);
    }
}
