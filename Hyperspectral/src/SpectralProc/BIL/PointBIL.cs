/*
 * Per-pixel spectral operations for band-interleaved-by-line data: building a three-byte colour
 * for one pixel, subtracting dark (black) readings, converting raw values to reflectance against
 * white references or K/B coefficients, expanding one spectrum into line or frame layouts, and
 * resampling a spectrum onto new wavelengths by linear interpolation. The byte-array overloads
 * reinterpret the raw buffer according to dataType: 0 or 1 as one byte per value, 4 as 4-byte
 * floats, 12 or 14 as 2-byte ushorts, and any other code throws ArgumentException. Line-shaped
 * inputs are indexed band-major, so the value for band i at column s sits at i * samples + s.
 * Pixel reads from an SPE go through its ParallelFor with a single point, and results are captured
 * from inside the callback.
 */
using Hyperspectral.Expections;
using Hyperspectral.SpectralFile;
using Hyperspectral.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Hyperspectral.SpectralProc.BIL
{
    /// <summary>
    /// Implements the SpectraOfPoint operations for the BIL layout; the class declares no fields,
    /// so every method works only from its arguments.
    /// </summary>
    public class PointBIL : SpectraOfPoint
    {
        #region 获取伪彩色通道
        /// <summary>
        /// Builds the colour for one pixel by scaling three chosen bands against per-channel
        /// thresholds, and returns the bytes in B, G, R order.
        /// </summary>
        public override byte[] ToBGR(SPE spe, Point point, (int r, int g, int b) channels, (float r, float g, float b) thresholds)
        {
            // The callback below writes into this array; if ParallelFor never invokes it, the
            // method returns three zero bytes.
            byte[] result = new byte[3];
            spe.ParallelFor(new[] { point }, (x, y, data) =>
             {
                 // A band value equal to its threshold maps to 255. For example, data 0.5 with
                 // threshold 2 gives 0.5 / 2 * 255 = 63.75 before Numbers.ToByte. Index 0 takes
                 // the blue channel, which is what puts the array in BGR order.
                 result[0] = Numbers.ToByte(data[channels.b] / thresholds.b * 255);
                 result[1] = Numbers.ToByte(data[channels.g] / thresholds.g * 255);
                 result[2] = Numbers.ToByte(data[channels.r] / thresholds.r * 255);
             });
            return result;
        }

        #endregion

        #region 黑体定标

        /// <summary>
        /// Subtracts a raw dark spectrum stored in the same dataType from a raw spectrum, band by
        /// band, and clamps negative differences to zero.
        /// </summary>
        public override unsafe byte[] BlackCalibration(byte[] lineData, byte[] blackData, int bands, int dataType)
        {
            // The output has the same byte length as the input, but only the first bands values
            // are written, so any bytes past bands times the element size stay zero.
            byte[] result = new byte[lineData.Length];
            fixed (byte* pResult = result, pBlack = blackData, pLine = lineData)
            {
                // The dataType test sits inside the loop, so an unsupported code throws on the
                // first band when bands is positive, and is never checked when bands is 0.
                for (int i = 0; i < bands; i++)
                {
                    if (dataType == 0 || dataType == 1)
                    {
                        int curVal = pLine[i];
                        int blackVal = pBlack[i];
                        // Clamping happens before the narrowing cast, so 10 - 25 stores 0 rather
                        // than a wrapped byte value.
                        pResult[i] = (byte)(Math.Max(0, curVal - blackVal));
                    }
                    else if (dataType == 4)
                    {
                        // The byte buffers are reinterpreted through pointers, so i counts
                        // elements, not bytes; here both lineData and blackData must hold at least
                        // bands * 4 bytes.
                        float curVal = ((float*)pLine)[i];
                        float blackVal = ((float*)pBlack)[i];
                        ((float*)pResult)[i] = Math.Max(0, curVal - blackVal);
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        // The values widen to int so the difference can go below zero and be
                        // clamped before it is narrowed back to ushort.
                        int curVal = ((ushort*)pLine)[i];
                        int blackVal = ((ushort*)pBlack)[i];
                        ((ushort*)pResult)[i] = (ushort)(Math.Max(0, curVal - blackVal));
                    }
                    else
                        throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the overload above, except that the dark reference is one float per band,
        /// whatever the dataType of the line.
        /// </summary>
        public override unsafe byte[] BlackCalibration(byte[] lineData, float[] blackData, int bands, int dataType)
        {
            byte[] result = new byte[lineData.Length];
            fixed (byte* pResult = result, pLine = lineData)
            {
                for (int i = 0; i < bands; i++)
                {
                    if (dataType == 0 || dataType == 1)
                    {
                        int curVal = pLine[i];
                        float blackVal = blackData[i];
                        // An int minus a float gives a float, and the byte cast truncates it, so
                        // 10 - 2.6 = 7.4 is stored as 7.
                        pResult[i] = (byte)(Math.Max(0, curVal - blackVal));
                    }
                    else if (dataType == 4)
                    {
                        float curVal = ((float*)pLine)[i];
                        float blackVal = blackData[i];
                        ((float*)pResult)[i] = Math.Max(0, curVal - blackVal);
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        int curVal = ((ushort*)pLine)[i];
                        float blackVal = blackData[i];
                        ((ushort*)pResult)[i] = (ushort)(Math.Max(0, curVal - blackVal));
                    }
                    else
                        throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return result;
        }

        /// <summary>
        /// Float overload: subtracts blackData from pointData band by band with the same zero
        /// floor. blackData must be at least as long as pointData.
        /// </summary>
        public override float[] BlackCalibration(float[] pointData, float[] blackData)
        {
            float[] result = new float[pointData.Length];
            for (int i = 0; i < pointData.Length; i++)
            {
                float curVal = pointData[i];
                float blackVal = blackData[i];
                result[i] = (ushort)(Math.Max(0, curVal - blackVal));
            }
            return result;
        }
        #endregion

        #region 反射定标

        /// <summary>
        /// Converts one raw spectrum to reflectance band by band, using black and white reference
        /// spectra and a per-band coefficient, and writes the result back in the input's dataType.
        /// </summary>
        public override unsafe byte[] ReflexCalibrationFromPoint(byte[] pointData, float[] blackPointData, float[] whitePointData, float[] whiteCoefficient, int bands, int dataType)
        {
            byte[] result = new byte[pointData.Length];
            fixed (byte* pResult = result, pData = pointData)
            {
                for (int i = 0; i < bands; i++)
                {
                    // The references are float arrays indexed per band regardless of dataType, so
                    // each must have at least bands entries.
                    float blackVal = blackPointData[i];
                    float whiteVal = whitePointData[i];
                    float coefficient = whiteCoefficient[i];
                    if (dataType == 0 || dataType == 1)
                    {
                        byte dataVal = pData[i];
                        // Calculate.ReflexCalibration returns a float; for byte and ushort outputs
                        // the cast drops the fractional part.
                        pResult[i] = (byte)Calculate.ReflexCalibration(dataVal, blackVal, whiteVal, coefficient);
                    }
                    else if (dataType == 4)
                    {
                        float dataVal = ((float*)pData)[i];
                        ((float*)pResult)[i] = Calculate.ReflexCalibration(dataVal, blackVal, whiteVal, coefficient);
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        ushort dataVal = ((ushort*)pData)[i];
                        ((ushort*)pResult)[i] = (ushort)Calculate.ReflexCalibration(dataVal, blackVal, whiteVal, coefficient);
                    }
                    else
                        throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return result;
        }

        /// <summary>
        /// Float overload that validates before computing: pointData, whitePointData and
        /// whiteCoefficient must be non-null and of equal length, otherwise ArgumentException.
        /// </summary>
        public override float[] ReflexCalibrationFromPoint(float[] pointData, float[] blackPointData, float[] whitePointData, float[] whiteCoefficient)
        {
            if (pointData == null || whitePointData == null || whiteCoefficient == null || pointData.Length != whitePointData.Length || pointData.Length != whiteCoefficient.Length)
                throw new ArgumentException("The input array must be the same length。");

            // The black reference is optional; it is length-checked only when supplied, and when
            // null each band below uses 0 as its black value.
            if (blackPointData != null && pointData.Length != blackPointData.Length)
                throw new ArgumentException("The input array must be the same length。");

            float[] result = new float[pointData.Length];
            for (int i = 0; i < pointData.Length; i++)
            {
                float curVal = pointData[i];
                float whiteVal = whitePointData[i];
                float blackVal = blackPointData == null ? 0 : blackPointData[i];
                float coefficient = whiteCoefficient[i];
                result[i] = Calculate.ReflexCalibration(curVal, blackVal, whiteVal, coefficient);
            }
            return result;
        }

        /// <summary>
        /// Calibrates one pixel against whole-line white and black references, taking the reference
        /// values from the pixel's column curSample.
        /// </summary>
        public override float[] ReflexCalibrationFromLine(float[] pointData, int samples, int bands, int curSample, float[] blackLineData, float[] whiteLineData, float[] whiteCoefficient)
        {
            float[] result = new float[bands];

            if (pointData.Length != bands)
                throw new InvalidArgumentsException();

            if (bands != whiteCoefficient.Length)
                throw new InvalidArgumentsException();

            // curSample must be below samples, so the computed index stays within one band row of
            // the reference lines.
            if (curSample >= samples)
                throw new InvalidArgumentsException();

            // Reference lines hold bands rows of samples values each, so their length must be
            // exactly samples * bands.
            if (samples * bands != whiteLineData.Length) 
                throw new InvalidArgumentsException();

            if (blackLineData != null && samples * bands != blackLineData.Length)
                throw new InvalidArgumentsException();

            for (int i = 0; i < bands; i++)
            {
                // Band-major BIL layout: with samples = 4 and curSample = 2, band 1 reads index 1
                // * 4 + 2 = 6.
                int index = i * samples + curSample;
                float curVal = pointData[i];
                float whiteVal = whiteLineData[index];
                float blackVal = blackLineData == null ? 0 : blackLineData[index];
                float coefficient = whiteCoefficient[i];
                result[i] = Calculate.ReflexCalibration(curVal, blackVal, whiteVal, coefficient);
            }
            return result;
        }
        #endregion

        #region 其它方法

        /// <summary>
        /// Returns the spectrum of one pixel as delivered by SPE.ParallelFor, with supportBands
        /// passed through unchanged.
        /// </summary>
        public override float[] GetSupportBands(SPE spe, Point point, int[] supportBands = null)
        {
            float[] result = null;
            spe.ParallelFor(new[] { point }, (x, y, data) =>
            {
                // Keeps the callback's array itself rather than copying it; result stays null if
                // the callback is never invoked.
                result = data;
            }, supportBands);
            return result;
        }

        /// <summary>
        /// Expands one spectrum into a BIL line in which every column carries the same spectrum.
        /// For example, pointData [a, b] with samples 3 and bands 2 gives [a, a, a, b, b, b].
        /// pointData needs at least bands entries.
        /// </summary>
        public override float[] PointDataToLineData(float[] pointData, int samples, int bands)
        {
            float[] result = new float[bands * samples];
            for (int i = 0; i < bands; i++)
            {
                for (int j = 0; j < samples; j++)
                {
                    result[i * samples + j] = pointData[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a frame of identical BIL lines, so the result has samples * bands * lines values;
        /// lines of 0 or less gives an empty array.
        /// </summary>
        public override float[] PointDataToLineData(float[] pointData, int samples, int bands, int lines)
        {
            var singleLineData = PointDataToLineData(pointData, samples, bands);
            List<float> result = new List<float>();
            for (int i = 0; i < lines; i++)
            {
                // Each pass appends one full line, so line n of the frame starts at n * samples *
                // bands.
                result.AddRange(singleLineData);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Resamples one raw spectrum onto targetWavelengths by linear interpolation and keeps the
        /// input's dataType. srcWavelengths must be ascending and line up element for element with
        /// the values in data.
        /// </summary>
        public override unsafe byte[] GetTargetWavelengthData(float[] srcWavelengths, byte[] data, float[] targetWavelengths, int dataType)
        {
            // data.Length / srcWavelengths.Length gives the bytes per value, so the output size is
            // element size times target count; for example, 100 ushort bands (200 bytes) resampled
            // to 50 targets gives 100 bytes.
            byte[] result = new byte[(data.Length / srcWavelengths.Length) * targetWavelengths.Length];
            fixed (byte* pResult = result, pData = data)
            {
                for (int i = 0; i < targetWavelengths.Length; i++)
                {
                    float targetWave = targetWavelengths[i];
                    if (dataType == 0 || dataType == 1)
                    {
                        // Targets at or below the first source wavelength copy the first value,
                        // and targets at or above the last copy the last value; nothing is
                        // extrapolated.
                        if (targetWave <= srcWavelengths.First())
                        {
                            pResult[i] = *pData;
                        }
                        else if (targetWave >= srcWavelengths.Last())
                        {
                            pResult[i] = *(pData + srcWavelengths.Length - 1);
                        }
                        else
                        {
                            // FindIndex returns the first source wavelength strictly greater than
                            // the target. Because the target lies strictly inside the source
                            // range, element 0 cannot qualify, so the index is at least 1 and
                            // indexSmaller is a valid lower neighbour.
                            int indexOfFirstGreater = srcWavelengths.ToList().FindIndex(v => v > targetWave);
                            int indexSmaller = indexOfFirstGreater - 1;

                            float preWave = srcWavelengths[indexSmaller];
                            float nextWave = srcWavelengths[indexOfFirstGreater];
                            var preData = data[indexSmaller];
                            var nextData = data[indexOfFirstGreater];
                            //利用两点，线性求的新波长数值 k=(y2-y1)/(x2-x1) b=y-kx y=kx+b
                            float k = ((int)nextData - preData) / (nextWave - preWave);
                            // Worked example: wavelengths 400 and 500 with values 10 and 30 and
                            // target 450 give k = 20 / 100 = 0.2, b = 10 - 0.2 * 400 = -70, and
                            // value 0.2 * 450 - 70 = 20.
                            float b = preData - k * preWave;
                            float newValue = k * targetWave + b;
                            // The byte cast truncates the interpolated value, so 20.9 is stored as
                            // 20.
                            pResult[i] = (byte)newValue;
                        }
                    }
                    else if (dataType == 4)
                    {
                        // Same boundary and interpolation steps as the byte branch, reading and
                        // writing 4-byte floats with no truncation.
                        if (targetWave <= srcWavelengths.First())
                        {
                            ((float*)pResult)[i] = *(float*)pData;
                        }
                        else if (targetWave >= srcWavelengths.Last())
                        {
                            ((float*)pResult)[i] = *((float*)pData + srcWavelengths.Length - 1);
                        }
                        else
                        {
                            int indexOfFirstGreater = srcWavelengths.ToList().FindIndex(v => v > targetWave);
                            int indexSmaller = indexOfFirstGreater - 1;

                            float preWave = srcWavelengths[indexSmaller];
                            float nextWave = srcWavelengths[indexOfFirstGreater];
                            var preData = ((float*)pData)[indexSmaller];
                            var nextData = ((float*)pData)[indexOfFirstGreater];
                            //利用两点，线性求的新波长数值 k=(y2-y1)/(x2-x1) b=y-kx y=kx+b
                            float k = (nextData - preData) / (nextWave - preWave);
                            float b = preData - k * preWave;
                            float newValue = k * targetWave + b;
                            ((float*)pResult)[i] = newValue;
                        }
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        // Same steps on 2-byte values. The slope is computed in signed arithmetic,
                        // so a falling pair of neighbours gives a negative k, and the final cast
                        // truncates.
                        if (targetWave <= srcWavelengths.First())
                        {
                            ((ushort*)pResult)[i] = *(ushort*)pData;
                        }
                        else if (targetWave >= srcWavelengths.Last())
                        {
                            ((ushort*)pResult)[i] = *((ushort*)pData + srcWavelengths.Length - 1);
                        }
                        else
                        {
                            int indexOfFirstGreater = srcWavelengths.ToList().FindIndex(v => v > targetWave);
                            int indexSmaller = indexOfFirstGreater - 1;

                            float preWave = srcWavelengths[indexSmaller];
                            float nextWave = srcWavelengths[indexOfFirstGreater];
                            var preData = ((ushort*)pData)[indexSmaller];
                            var nextData = ((ushort*)pData)[indexOfFirstGreater];
                            //利用两点，线性求的新波长数值 k=(y2-y1)/(x2-x1) b=y-kx y=kx+b
                            float k = ((int)nextData - preData) / (nextWave - preWave);
                            float b = preData - k * preWave;
                            float newValue = k * targetWave + b;
                            ((ushort*)pResult)[i] = (ushort)newValue;
                        }
                    }
                    else
                        throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return result;
        }

        /// <summary>
        /// Float overload of the resampling: it takes data.First() or data.Last() outside the
        /// source range and interpolates linearly inside it. data must line up with srcWavelengths,
        /// and the output has one value per target.
        /// </summary>
        public override float[] GetTargetWavelengthData(float[] srcWavelengths, float[] data, float[] targetWavelengths)
        {
            float[] result = new float[targetWavelengths.Length];
            for (int i = 0; i < targetWavelengths.Length; i++)
            {
                float targetWave = targetWavelengths[i];
                if (targetWave <= srcWavelengths.First())
                {
                    result[i] = data.First();
                }
                else if (targetWave >= srcWavelengths.Last())
                {
                    result[i] = data.Last();
                }
                else
                {
                    // The same search as the raw overload; the ascending order of srcWavelengths
                    // is what makes the first greater element and its predecessor bracket the
                    // target.
                    int indexOfFirstGreater = srcWavelengths.ToList().FindIndex(v => v > targetWave);
                    int indexSmaller = indexOfFirstGreater - 1;

                    float preWave = srcWavelengths[indexSmaller];
                    float nextWave = srcWavelengths[indexOfFirstGreater];
                    var preData = data[indexSmaller];
                    var nextData = data[indexOfFirstGreater];
                    //利用两点，线性求的新波长数值 k=(y2-y1)/(x2-x1) b=y-kx y=kx+b
                    float k = (nextData - preData) / (nextWave - preWave);
                    float b = preData - k * preWave;
                    float newValue = k * targetWave + b;
                    result[i] = newValue;
                }
            }
            return result;
        }
        #endregion


        #region 内部方法
        /// <summary>
        /// 点目标的反射率定标
        /// </summary>
        /// <param name="pointData">测量点目标的辐射数据（在逐点分析时，该点的原始数据-[黑体数据或参考板数据]）</param>
        /// <param name="pointK">测量点目标的反射率定标系数K</param>
        /// <param name="pointB">测量点目标的反射率定标系数B</param>
        /// <returns>测量点的反射率数据</returns>
        public override float[] ReflexCalibrationFromPoint(float[] pointData, float[] pointK, float[] pointB)
        {
            //判断入参长度合法性 不一致则抛出异常
            if (pointData?.Length != pointK?.Length) throw new ArgumentException("The lengths of pointData and pointK are inconsistent");

            // Applies Calculate.ReflexCalibration with each band's K and B to that band's value;
            // the output length follows pointData.
            float[] result = new float[pointData.Length];
            for (int i = 0; i < pointData.Length; i++)
            {
                result[i] = Calculate.ReflexCalibration(pointData[i], pointK[i], pointB[i]);
            }
            return result;
        }

        /// <summary>
        /// 点目标的反射率定标
        /// </summary>
        /// <param name="pointData">测量点目标的辐射数据（在逐点分析时，该点的原始数据-[黑体数据或参考板数据]）</param>
        /// <param name="pointK">测量点目标的反射率定标系数K</param>
        /// <param name="pointB">测量点目标的反射率定标系数B</param>
        /// <returns>测量点的反射率数据</returns>
        public override unsafe byte[] ReflexCalibrationFromPoint(byte[] pointData, float[] pointK, float[] pointB, int samples, int bands, int dataType)
        {
            // Raw K/B calibration: reinterprets pointData according to dataType, uses 0 for B when
            // pointB is null, and writes the result in the same type. pointK needs at least bands
            // entries.
            byte[] result = new byte[pointData.Length];
            fixed (byte* pResult = result, pData = pointData)
            {
                for (int i = 0; i < bands; i++)
                {
                    if (dataType == 0 || dataType == 1)
                    {
                        //首先获取遍历到的波段的数据
                        byte dataVal = pData[i];
                        // The byte cast drops any fractional part of the calibrated value.
                        pResult[i] = (byte)Calculate.ReflexCalibration(dataVal, pointK[i], pointB == null ? 0 : pointB[i]);
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        //首先获取遍历到的波段的数据
                        ushort dataVal = ((ushort*)pData)[i];
                        ((ushort*)pResult)[i] = (ushort)Calculate.ReflexCalibration(dataVal, pointK[i], pointB == null ? 0 : pointB[i]);
                    }
                    else if (dataType == 4)
                    {
                        //首先获取遍历到的波段的数据
                        float dataVal = ((float*)pData)[i];
                        ((float*)pResult)[i] = Calculate.ReflexCalibration(dataVal, pointK[i], pointB == null ? 0 : pointB[i]);
                    }
                    else
                        throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return result;
        }

        /// <summary>
        /// 点目标的反射率定标
        /// </summary>
        /// <param name="pointData">测量点目标的辐射数据（在逐点分析时，该点的原始数据-[黑体数据或参考板数据]）</param>
        /// <param name="appointSample">指定的列（通常为鼠标滑动到的列数）</param>
        /// <param name="samples">sample总数</param>
        /// <param name="bands">band总数</param>
        /// <param name="lineK">定标系数k矩阵</param>
        /// <param name="lineB">定标系数b矩阵</param>
        /// <returns>测量点的反射率数据</returns>
        public override float[] ReflexCalibrationFromPoint(float[] pointData, int appointSample, int samples, int bands, float[] lineK, float[] lineB)
        {
            //判断入参长度合法性 不一致则抛出异常
            if (pointData == null || pointData.Length != bands) throw new ArgumentException("The lengths of pointData and bands are inconsistent");
            // lineK and lineB must each hold samples * bands coefficients, one per band and
            // column.
            if (lineK?.Length != lineB.Length || lineK?.Length != (samples * bands)) throw new ArgumentException("The lengths of lineK and lineB are inconsistent");
            // The chosen column must lie in the range 0 to samples - 1, so every band's index
            // stays inside its row.
            if (appointSample < 0 || appointSample >= samples) throw new ArgumentException($"The appointSample and samples are inconsistent");
            float[] result = new float[pointData.Length];
            for (int i = 0; i < pointData.Length; i++)
            {
                // For example, with samples = 640 and appointSample = 10, band 2 uses index 10 + 2
                // * 640 = 1290 in both coefficient arrays.
                int index = appointSample + (i * samples);
                result[i] = Calculate.ReflexCalibration(pointData[i], lineK[index], lineB[index]);
            }
            return result;
        }
        #endregion
    }
}
