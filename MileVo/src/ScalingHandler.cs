/*
 * Prepares a spectrum for analysis in two steps: an optional smoothing, then an optional feature
 * scaling, each chosen by its own enum. An enum value with no matching case leaves the spectrum
 * unchanged at that step, so a spectrum passed with neither returns as it came in.
 */
using BrireToCamModel.Enums;
using Hyperspectral.Tools;

namespace MileVo.Utils
{
    /// <summary>
    /// 光谱预处理：先平滑，再特征缩放
    /// </summary>
    public static class ScalingHandler
    {
        /// <summary>
        /// 预处理一条光谱
        /// </summary>
        /// <param name="values">光谱</param>
        /// <param name="smoothing">平滑方式</param>
        /// <param name="scaling">特征缩放方式</param>
        /// <param name="windowSizes">平滑窗口（取第一个）</param>
        public static float[] PreSpectra(float[] values, SpectralSmoothingEnum smoothing, SpectralFeatureScalingEnum scaling, int[] windowSizes)
        {
            // Only the first window size is used. A null or empty array falls back to a window of
            // 3.
            int windowSize = windowSizes?.Length > 0 ? windowSizes[0] : 3;
            switch (smoothing)
            {
                case SpectralSmoothingEnum.均值平滑:
                    values = values.MeanSmooth(windowSize);
                    break;
                case SpectralSmoothingEnum.滑动平滑:
                    values = values.SlidingSmooth(windowSize);
                    break;
                case SpectralSmoothingEnum.SG平滑:
                    values = values.SavitzkyGolay(windowSize);
                    break;
            }
            // Scaling runs on the smoothed result; this order sets the final values, since
            // normalizing first and smoothing afterwards would give different numbers.
            switch (scaling)
            {
                case SpectralFeatureScalingEnum.最大最小归一化:
                    values = values.MaxMinNormailize();
                    break;
                case SpectralFeatureScalingEnum.均值归一化:
                    values = values.MeanNormalize();
                    break;
                case SpectralFeatureScalingEnum.矢量归一化:
                    values = values.VectorNormalize();
                    break;
                case SpectralFeatureScalingEnum.标准化:
                    values = values.Standardize();
                    break;
            }
            return values;
        }
    }
}
