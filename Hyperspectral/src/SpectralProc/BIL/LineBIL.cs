/*
 * Processes single lines of band-interleaved-by-line hyperspectral data. Every method treats one
 * line as `bands` consecutive runs of `samples` values, so the element for sample x and band b
 * sits at index x + b * samples. Raw lines arrive as byte arrays whose element width depends on
 * dataType: 0 or 1 is one byte, 4 is a four-byte float, and 12 or 14 is a two-byte unsigned
 * integer. Unsafe pointer casts reinterpret the bytes at that width, and the float[] overloads do
 * the same work on data that is already converted. The operations cover percentile thresholds, BGR
 * and CIE colour rendering, dark and reflectance calibration, lens-shading correction, wavelength
 * resampling, and the extraction of points, crops and band averages. The lens corrections write
 * into the given array and CorrectWavelengthPerFrame writes through a caller-supplied pointer;
 * every other method builds and returns a new buffer.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Hyperspectral.Tools.Calculate;

namespace Hyperspectral.SpectralProc.BIL
{
    /// <summary>
    /// The class has no fields, so every dimension, layout and element-width value reaches each
    /// method through its parameters.
    /// </summary>
    public class LineBIL : SpectraOfLine
    {
        /// <summary>
        /// For each band listed in channels, finds the value at the `ratio` quantile of that band's
        /// samples in this line. The line is converted to floats, each chosen band's row is copied
        /// out and sorted ascending, and the element at index (int)(Count * ratio) is taken, capped
        /// at the last index. Example: with samples = 640 and ratio 0.95 the index is 608, the
        /// 609th smallest value. With ratio 1 the index is 640, which is capped to 639, the
        /// maximum.
        /// </summary>
        public override float[] GetThreshold(byte[] lineData, int samples, int bands, int dataType, int[] channels, float ratio = 0.95f, int stepX = 1, int stepY = 1)
        {
            // The indexing below, j + band * samples, needs this conversion to yield one float per
            // element in the same BIL order as the raw bytes.
            var lineDataFloat = Tools.Numbers.ToFloat(lineData, dataType);
            var threshold = new float[channels.Length];
            var spectrum = new float[channels.Length][];
            for (int i = 0; i < channels.Length; i++)
            {
                spectrum[i] = new float[samples];
            }

            // Copies the chosen bands into their own arrays, so spectrum[i] holds band channels[i]
            // across the whole line.
            for (int j = 0; j < samples; j++)
            {
                for (int i = 0; i < channels.Length; i++)
                {
                    // channels[i] * samples is where that band's row starts inside the line.
                    spectrum[i][j] = lineDataFloat[j + channels[i] * samples];
                }
            }

            for (int i = 0; i < spectrum.Length; i++)
            {
                // OrderBy under PLINQ still produces an ordered sequence, so the list is ascending
                // even though the sort runs in parallel.
                var i_current_image = spectrum[i].AsParallel().OrderBy(x => x).ToList();
                // With zero samples the list is empty, the index becomes Math.Min(0, -1) = -1, and
                // the list indexer throws.
                threshold[i] = i_current_image[Math.Min((int)(i_current_image.Count * ratio), i_current_image.Count - 1)];
            }
            return threshold;
        }

        /// <summary>
        /// Reverses the order of samples within every band, leaves the band order alone, and
        /// returns a new array of the same length. Sample x moves to samples - 1 - x; with samples
        /// = 4, sample 0 lands at 3 and sample 3 at 0. Whole elements are moved, so the bytes
        /// inside a multi-byte value keep their order. The branches differ only in how many bytes
        /// per element they copy: 1, 4 or 2.
        /// </summary>
        public override byte[] Mirror(byte[] lineData, int samples, int bands, int dataType)
        {
            var result = new byte[lineData.Length];
            for (int x = 0; x < samples; x++)
            {
                for (int band = 0; band < bands; band++)
                {
                    if (dataType == 0 || dataType == 1)
                    {
                        // For one-byte data the array index is both the byte position and the
                        // element position.
                        result[samples - 1 - x + band * samples] = lineData[x + band * samples];
                    }
                    else if (dataType == 4)
                    {
                        // For four-byte elements both positions are multiplied by 4 and the four
                        // bytes are copied in order.
                        result[4 * (samples - 1 - x + band * samples)] = lineData[(x + band * samples) * 4];
                        result[4 * (samples - 1 - x + band * samples) + 1] = lineData[(x + band * samples) * 4 + 1];
                        result[4 * (samples - 1 - x + band * samples) + 2] = lineData[(x + band * samples) * 4 + 2];
                        result[4 * (samples - 1 - x + band * samples) + 3] = lineData[(x + band * samples) * 4 + 3];
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        result[2 * (samples - 1 - x + band * samples)] = lineData[(x + band * samples) * 2];
                        result[2 * (samples - 1 - x + band * samples) + 1] = lineData[(x + band * samples) * 2 + 1];
                    }
                    else
                    {
                        // Any other dataType throws on the first element. If samples or bands is
                        // zero, the loops never run and the zero-filled array is returned instead.
                        throw new ArgumentException($"Not support dataType = {dataType}");
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Renders one line as 3 bytes per sample in blue-green-red order. Without handleRGB, each
        /// of the three chosen bands is scaled so that a value equal to its threshold maps to 255.
        /// Example: with threshold.R = 2000, a raw 1000 in channel.R gives 1000 / 2000 * 255 =
        /// 127.5, which is passed to Tools.Numbers.ToByte. With handleRGB, the sample's full
        /// spectrum and its sample index go to the callback, and the three returned bytes are read
        /// as R, G, B.
        /// </summary>
        public unsafe override byte[] ToBGR(byte[] lineData, int samples, int bands, int dataType, (int R, int G, int B) channel, (float R, float G, float B) threshold,
            Func<float[], int, byte[]> handleRGB = null)
        {
            // This array starts zero-filled, so any pixel whose callback result is rejected stays
            // black.
            var bArray = new byte[samples * 3];
            // Pinning the array lets the loops read elements of any width straight from the bytes
            // without copying them.
            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int x = 0; x < samples; x++)
                    {
                        if (handleRGB == null)
                        {
                            // Blue is written first because the output order is BGR, with red
                            // last.
                            bArray[x * 3] = Tools.Numbers.ToByte(*(ptrborinal + (x + samples * channel.B)) / threshold.B * 255);
                            bArray[x * 3 + 1] = Tools.Numbers.ToByte(*(ptrborinal + (x + samples * channel.G)) / threshold.G * 255);
                            bArray[x * 3 + 2] = Tools.Numbers.ToByte(*(ptrborinal + (x + samples * channel.R)) / threshold.R * 255);
                        }
                        else
                        {
                            // Each sample gets a new array, so whatever the callback does with it
                            // cannot affect other samples.
                            var f = new float[bands];
                            for (int band = 0; band < bands; band++)
                            {
                                f[band] = *(ptrborinal + (x + band * samples));
                            }
                            var result = handleRGB(f, x);
                            // The callback returns R, G, B in that order; the bytes are stored
                            // reversed to keep the BGR layout. A null result, or a result of any
                            // length other than 3, leaves the pixel as it was.
                            if (result != null && result.Length == 3)
                            {
                                bArray[x * 3] = result[2];
                                bArray[x * 3 + 1] = result[1];
                                bArray[x * 3 + 2] = result[0];
                            }
                        }
                    }
                }
                else if (dataType == 4)
                {
                    for (int x = 0; x < samples; x++)
                    {
                        if (handleRGB == null)
                        {
                            // The int* cast only sets a four-byte stride, so the offset counts
                            // elements rather than bytes; the element is then read as a float.
                            bArray[x * 3] = Tools.Numbers.ToByte(*(float*)((int*)ptrborinal + (x + samples * channel.B)) / threshold.B * 255);
                            bArray[x * 3 + 1] = Tools.Numbers.ToByte(*(float*)((int*)ptrborinal + (x + samples * channel.G)) / threshold.G * 255);
                            bArray[x * 3 + 2] = Tools.Numbers.ToByte(*(float*)((int*)ptrborinal + (x + samples * channel.R)) / threshold.R * 255);
                        }
                        else
                        {
                            var f = new float[bands];
                            for (int band = 0; band < bands; band++)
                            {
                                f[band] = *(float*)((int*)ptrborinal + (x + band * samples));
                            }
                            var result = handleRGB(f, x);
                            if (result != null && result.Length == 3)
                            {
                                bArray[x * 3] = result[2];
                                bArray[x * 3 + 1] = result[1];
                                bArray[x * 3 + 2] = result[0];
                            }
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int x = 0; x < samples; x++)
                    {
                        if (handleRGB == null)
                        {
                            // Two-byte elements are read as unsigned, so raw values run from 0 to
                            // 65535 before scaling.
                            bArray[x * 3] = Tools.Numbers.ToByte(*(ushort*)((short*)ptrborinal + (x + samples * channel.B)) / threshold.B * 255);
                            bArray[x * 3 + 1] = Tools.Numbers.ToByte(*(ushort*)((short*)ptrborinal + (x + samples * channel.G)) / threshold.G * 255);
                            bArray[x * 3 + 2] = Tools.Numbers.ToByte(*(ushort*)((short*)ptrborinal + (x + samples * channel.R)) / threshold.R * 255);
                        }
                        else
                        {
                            var f = new float[bands];
                            for (int band = 0; band < bands; band++)
                            {
                                f[band] = *(ushort*)((short*)ptrborinal + (x + band * samples));
                            }
                            var result = handleRGB(f, x);
                            if (result != null && result.Length == 3)
                            {
                                bArray[x * 3] = result[2];
                                bArray[x * 3 + 1] = result[1];
                                bArray[x * 3 + 2] = result[0];
                            }
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return bArray;
        }
        /// <summary>
        /// Performs the same per-sample rendering as the callback path of the overload above, but
        /// every pixel goes through handleRGB. handleRGB must not be null, because it is invoked
        /// for each sample without a check.
        /// </summary>
        public unsafe override byte[] ToBGR(byte[] lineData, int samples, int bands, int dataType, Func<float[], int, byte[]> handleRGB)
        {
            var bArray = new byte[samples * 3];
            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int x = 0; x < samples; x++)
                    {
                        var f = new float[bands];
                        for (int band = 0; band < bands; band++)
                        {
                            // Each byte is widened to a float with its value of 0 to 255
                            // unchanged.
                            f[band] = *(ptrborinal + (x + band * samples));
                        }
                        var result = handleRGB(f, x);
                        if (result != null && result.Length == 3)
                        {
                            bArray[x * 3] = result[2];
                            bArray[x * 3 + 1] = result[1];
                            bArray[x * 3 + 2] = result[0];
                        }
                    }
                }
                else if (dataType == 4)
                {
                    for (int x = 0; x < samples; x++)
                    {
                        var f = new float[bands];
                        for (int band = 0; band < bands; band++)
                        {
                            f[band] = *(float*)((int*)ptrborinal + (x + band * samples));
                        }
                        var result = handleRGB(f, x);
                        if (result != null && result.Length == 3)
                        {
                            bArray[x * 3] = result[2];
                            bArray[x * 3 + 1] = result[1];
                            bArray[x * 3 + 2] = result[0];
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int x = 0; x < samples; x++)
                    {
                        var f = new float[bands];
                        for (int band = 0; band < bands; band++)
                        {
                            f[band] = *(ushort*)((short*)ptrborinal + (x + band * samples));
                        }
                        var result = handleRGB(f, x);
                        if (result != null && result.Length == 3)
                        {
                            bArray[x * 3] = result[2];
                            bArray[x * 3 + 1] = result[1];
                            bArray[x * 3 + 2] = result[0];
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return bArray;
        }
        /// <summary>
        /// Works on a line that is already float, so there is no element-width switch and each
        /// element is read directly at x + band * samples.
        /// </summary>
        public override byte[] ToBGR(float[] lineData, int samples, int bands, Func<float[], int, byte[]> handleRGB)
        {
            var bArray = new byte[samples * 3];
            for (int x = 0; x < samples; x++)
            {
                var f = new float[bands];
                for (int band = 0; band < bands; band++)
                {
                    f[band] = lineData[x + band * samples];
                }
                var result = handleRGB(f, x);
                if (result != null && result.Length == 3)
                {
                    bArray[x * 3] = result[2];
                    bArray[x * 3 + 1] = result[1];
                    bArray[x * 3 + 2] = result[0];
                }
            }
            return bArray;
        }

        /// <summary>
        /// CIE calibration
        /// </summary>
        /// <param name="lineData"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param> 
        /// <param name="dataType"></param>
        /// <param name="onReflexCalibration">if not null, will do reflex calibration</param>
        /// <param name="lightSource"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public override byte[] ToCIEBGR(byte[] lineData, int samples, int bands, int dataType, Tools.Spectrum43Finder finder,
            Func<float[], int, float[]> onReflexCalibration = null,
            Tools.LightSource lightSource = Tools.LightSource.D65, Tools.Angle angle = Tools.Angle.TenDegree)
        {
            // Float data (dataType 4) goes straight into the colour conversion. Any other type
            // must come with onReflexCalibration, which is applied to each raw spectrum first;
            // without either, the call throws before any pixel is processed.
            if (dataType != 4 && onReflexCalibration == null)
            {
                throw new ArgumentException("Only support reflex data");
            }
            // Each pixel passes through the callback path of ToBGR: optional calibration, then
            // finder.Find, scaling by 100, conversion from spectrum to XYZ under the chosen light
            // source and observer angle, then XYZ to Lab and Lab to RGB. The lambda captures
            // finder, lightSource and angle, so one call uses a single illuminant for the whole
            // line.
            return ToBGR(lineData, samples, bands, dataType, (spectrum, sample) =>
                {
                    if (onReflexCalibration != null)
                        spectrum = onReflexCalibration(spectrum, sample);

                    // Values from finder.Find are multiplied by 100 before Spectrum2XYZ, so 0.5
                    // enters the formula as 50.
                    var spectrum43 = finder.Find(spectrum).Select(v => v * 100).ToArray();
                    var (X, Y, Z) = Tools.ColorFormula.Spectrum2XYZ(spectrum43, lightSource, angle);
                    var (L, A, B) = Tools.ColorFormula.XYZ2LAB(X, Y, Z, lightSource, angle);
                    var (R, G, BB) = Tools.ColorFormula.Lab2RGB(L, A, B);
                    return new byte[] { R, G, BB };
                });
        }
        /// <summary>
        /// Float-line version of the CIE rendering. Float input needs no type check, so the
        /// calibration callback stays optional here.
        /// </summary>
        public override byte[] ToCIEBGR(float[] lineData, int samples, int bands, Tools.Spectrum43Finder finder,
            Func<float[], int, float[]> onReflexCalibration = null,
            Tools.LightSource lightSource = Tools.LightSource.D65, Tools.Angle angle = Tools.Angle.TenDegree)
        {
            return ToBGR(lineData, samples, bands, (spectrum, sample) =>
            {
                if (onReflexCalibration != null)
                    spectrum = onReflexCalibration(spectrum, sample);
                var spectrum43 = finder.Find(spectrum).Select(v => v * 100).ToArray();
                var (X, Y, Z) = Tools.ColorFormula.Spectrum2XYZ(spectrum43, lightSource, angle);
                var (L, A, B) = Tools.ColorFormula.XYZ2LAB(X, Y, Z, lightSource, angle);
                var (R, G, BB) = Tools.ColorFormula.Lab2RGB(L, A, B);
                return new byte[] { R, G, BB };
            });
        }



        /// <summary>
        /// Subtracts one dark value per band from every sample of that band, clamps the result at
        /// zero, and returns a new array with the input's length and element type. Example with
        /// two-byte data: a raw 100 with a dark value of 3.5 gives 96.5, which the cast truncates
        /// to 96. A raw 2 gives -1.5, which is clamped to 0.
        /// </summary>
        public unsafe override byte[] BlackCalibrationFormPoint(byte[] lineData, float[] blackPointData, int samples, int bands,
            int dataType)
        {
            // blackPointData must hold exactly one value per band.
            if (blackPointData.Length != bands)
                throw new ArgumentException("blackPointData.Length != bands");

            var dataCalibration = new byte[lineData.Length];

            fixed (byte* dataCalibrationPtr = dataCalibration)
            fixed (byte* ptrborinal = lineData)
            {
                for (int i = 0; i < samples; i++)
                {
                    for (int j = 0; j < bands; j++)
                    {
                        // index is the element position; through the typed pointer casts it
                        // addresses the same element in input and output at any width.
                        var index = i + j * samples;
                        if (dataType == 0 || dataType == 1)
                        {
                            int p = ptrborinal[index];
                            // For one-byte data the dark value is truncated first: 12.7 becomes
                            // 12, so a raw 10 gives max(0, -2) = 0 and a raw 20 gives 8.
                            int space = (int)blackPointData[j];
                            dataCalibrationPtr[index] = (byte)Math.Max(0, p - space);
                        }
                        else if (dataType == 4)
                        {
                            var p = *((float*)ptrborinal + index);
                            var space = blackPointData[j];
                            *((float*)dataCalibrationPtr + index) = Math.Max(0, p - space);
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            var p = *((ushort*)ptrborinal + index);
                            var space = blackPointData[j];
                            *((ushort*)dataCalibrationPtr + index) = (ushort)Math.Max(0, p - space);
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            }
            return dataCalibration;
        }
        /// <summary>
        /// Float version of the per-band subtraction with the same zero clamp. Nothing is converted
        /// to an integer type, so 100 - 3.5 stays 96.5.
        /// </summary>
        public override float[] BlackCalibrationFormPoint(float[] lineData, float[] blackPointData, int samples, int bands)

        {
            if ((blackPointData.Length != bands))
            {
                throw new ArgumentException("blackPointData.Length != bands");
            }

            var dataCalibration = new float[lineData.Length];
            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < bands; j++)
                {
                    var index = i + j * samples;
                    var p = lineData[index];
                    var space = blackPointData[j];
                    dataCalibration[index] = Math.Max(0, p - space);
                }
            }
            return dataCalibration;
        }
        /// <summary>
        /// Subtracts a dark line holding one value for each sample of each band from the raw line,
        /// clamps at zero, and returns a new array with the input's element type.
        /// </summary>
        public unsafe override byte[] BlackCalibrationFormLine(byte[] lineData, float[] blackLineData, int samples, int bands,
            int dataType)
        {
            // The expected dark-line length is the element count of the line.
            var length = dataType == 0 || dataType == 1 ? lineData.Length : lineData.Length / (dataType == 4 ? 4 : 2);
            // Example: 640 samples by 224 bands of two-byte data take 286720 bytes, so
            // blackLineData must hold 143360 values.
            if (blackLineData.Length != length)
                throw new ArgumentException("lineData.Length != blackLineData.Length");

            var dataCalibration = new byte[lineData.Length];

            fixed (byte* dataCalibrationPtr = dataCalibration)
            fixed (byte* ptrborinal = lineData)
            {
                for (int i = 0; i < samples; i++)
                {
                    for (int j = 0; j < bands; j++)
                    {
                        // offset serves as both the element index into the dark line and the
                        // element position in the raw and output buffers.
                        var offset = i + j * samples;
                        if (dataType == 0 || dataType == 1)
                        {
                            int p = ptrborinal[offset];
                            // For one-byte data the dark value is truncated to int before the
                            // subtraction. Math.Max against 0f then yields a float, which the byte
                            // cast truncates.
                            int space = (int)blackLineData[offset];
                            dataCalibrationPtr[offset] = (byte)Math.Max(0f, p - space);
                        }
                        else if (dataType == 4)
                        {
                            var p = *((float*)ptrborinal + offset);
                            var space = blackLineData[offset];
                            *((float*)dataCalibrationPtr + offset) = Math.Max(0f, p - space);
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            var p = *((ushort*)ptrborinal + offset);
                            var space = blackLineData[offset];
                            *((ushort*)dataCalibrationPtr + offset) = (ushort)Math.Max(0f, p - space);
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            }
            return dataCalibration;
        }
        /// <summary>
        /// In the float version one array entry is one element, so the two lengths can be compared
        /// directly.
        /// </summary>
        public override float[] BlackCalibrationFormLine(float[] lineData, float[] blackLineData, int samples, int bands)
        {
            if ((lineData.Length != blackLineData.Length))
            {
                throw new ArgumentException("lineData.Length != blackLineData.Length");
            }
            var dataCalibration = new float[lineData.Length];
            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < bands; j++)
                {
                    var index = i + j * samples;
                    var p = lineData[index];
                    var space = blackLineData[index];
                    dataCalibration[index] = Math.Max(0f, p - space);
                }
            }
            return dataCalibration;
        }  

        

        /// <summary>
        /// Applies Tools.Calculate.ReflexCalibration to every element, using the gain and offset of
        /// its band: pointK[j] and pointB[j] for band j. A null pointB is replaced by zeros, so
        /// only the gain array is required. The result is a new array of samples * bands floats,
        /// whatever the length of lineData.
        /// </summary>
        public override float[] ReflexCalibrationFromPoint(float[] lineData, float[] pointK, float[] pointB, int samples, int bands)
        {
            if ((pointK.Length != bands))
                throw new ArgumentException("pointK.Length != bands");

            if (pointB == null)
                pointB = new float[pointK.Length];

            var buffer = new float[samples * bands];
            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < bands; j++)
                {
                    var index = i + j * samples;
                    var liveValue = lineData[index];
                    buffer[index] = Tools.Calculate.ReflexCalibration(liveValue, pointK[j], pointB[j]);
                }
            }
            return buffer;
        }

        /// <summary>
        /// Reads each element at its dataType width but always writes four-byte floats. The
        /// returned byte array is therefore samples * bands * 4 long and must be read as floats,
        /// even when the input used one or two bytes per element.
        /// </summary>
        public unsafe override byte[] ReflexCalibrationFromPoint(byte[] lineData, float[] pointK, float[] pointB, int samples,
            int bands, int dataType)
        {
            if ((pointK.Length != bands))
                throw new ArgumentException("pointK.Length !=  bands");

            if (pointB == null)
                pointB = new float[pointK.Length];


            var dataCalibration = new byte[samples * bands * 4];
            fixed (byte* dataCalibrationPtr = dataCalibration)
            fixed (byte* ptrborinal = lineData)
            {
                for (int i = 0; i < samples; i++)
                {
                    for (int j = 0; j < bands; j++)
                    {
                        var offset = i + j * samples;
                        if (dataType == 0 || dataType == 1)
                        {
                            // lineData is indexed directly in this branch; for one-byte elements
                            // that is the same element the pointer branches would read.
                            var value = lineData[offset];
                            *((float*)dataCalibrationPtr + offset) = Tools.Calculate.ReflexCalibration((float)value, pointK[j], pointB[j]);
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            var value = *(ushort*)((short*)ptrborinal + offset);
                            *((float*)dataCalibrationPtr + offset) = Tools.Calculate.ReflexCalibration((float)value, pointK[j], pointB[j]);
                        }
                        else if (dataType == 4)
                        {
                            var value = *(float*)((float*)ptrborinal + offset);
                            *((float*)dataCalibrationPtr + offset) = Tools.Calculate.ReflexCalibration(value, pointK[j], pointB[j]);
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            }
            return dataCalibration;
        }

        /// <summary>
        /// Calibrates a raw line into floats using a dark and a white reference for each element
        /// and a coefficient for each band. Element (i, j) uses blackLineData and whiteLineData at
        /// i + j * samples and whiteCoefficient[j]. The output holds four-byte floats, samples *
        /// bands * 4 bytes, whatever the input width.
        /// </summary>
        public unsafe override byte[] ReflexCalibrationFromLine(byte[] lineData, float[] blackLineData, float[] whiteLineData,
            float[] whiteCoefficient, int samples, int bands, int dataType)
        {
            // As for the dark line, the white line must hold one value per element. Only the white
            // line is checked; the black line and the coefficients must match by convention.
            var length = dataType == 0 || dataType == 1 ? lineData.Length : lineData.Length / (dataType == 4 ? 4 : 2);
            if ((whiteLineData.Length != length))
                throw new ArgumentException("whiteLineData.Length != lineData.Length");


            var buffer = new byte[samples * bands * 4];
            fixed (byte* bufferPtr = buffer)
            fixed (byte* ptrborinal = lineData)
            {
                for (int i = 0; i < samples; i++)
                {
                    for (int j = 0; j < bands; j++)
                    {
                        // offset addresses the element; the pointer casts turn it into a byte
                        // position of the matching width in each buffer.
                        var offset = i + j * samples;
                        if (dataType == 0 || dataType == 1)
                        {
                            var liveValue = *(ptrborinal + offset);
                            var whiteValue = whiteLineData[offset];
                            var blackValue = blackLineData[offset];
                            *((float*)bufferPtr + offset) = Tools.Calculate.ReflexCalibration((float)liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                        }
                        else if (dataType == 4)
                        {
                            var liveValue = *((float*)ptrborinal + offset);
                            var whiteValue = whiteLineData[offset];
                            var blackValue = blackLineData[offset];
                            *((float*)bufferPtr + offset) = Tools.Calculate.ReflexCalibration(liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            var liveValue = *((ushort*)ptrborinal + offset);
                            var whiteValue = whiteLineData[offset];
                            var blackValue = blackLineData[offset];
                            *((float*)bufferPtr + offset) = Tools.Calculate.ReflexCalibration((float)liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            }
            return buffer;
        }
        /// <summary>
        /// Float version of the dark-and-white line calibration. whiteLineData must hold samples *
        /// bands values; blackLineData is indexed the same way and whiteCoefficient by band,
        /// neither with a length check.
        /// </summary>
        public override float[] ReflexCalibrationFromLine(float[] lineData, float[] blackLineData,
            float[] whiteLineData, float[] whiteCoefficient, int samples, int bands)
        {
            if ((whiteLineData.Length != samples * bands))
                throw new ArgumentException("whiteLineData.Length != samples * bands");

            var buffer = new float[samples * bands];
            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < bands; j++)
                {
                    var index = i + j * samples;
                    var liveValue = lineData[index];
                    var whiteValue = whiteLineData[index];
                    var blackValue = blackLineData[index];
                    buffer[index] = Tools.Calculate.ReflexCalibration(liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                }
            }
            return buffer;
        }

        /// <summary>
        /// Uses single dark and white spectra, indexed by band and applied to every sample. No
        /// lengths are checked, so blackPointData, whitePointData and whiteCoefficient each need at
        /// least `bands` entries. The output is floats, samples * bands * 4 bytes.
        /// </summary>
        public unsafe override byte[] ReflexCalibrationFromPoint(byte[] lineData, float[] blackPointData, float[] whitePointData,
            float[] whiteCoefficient, int samples, int bands, int dataType)
        {
            var buffer = new byte[samples * bands * 4];
            fixed (byte* bufferPtr = buffer)
            fixed (byte* ptrborinal = lineData)
            {
                for (int i = 0; i < samples; i++)
                {
                    for (int j = 0; j < bands; j++)
                    {
                        // The dark and white values depend only on the band, so every sample of
                        // band j shares them.
                        var offset = i + j * samples;
                        if (dataType == 0 || dataType == 1)
                        {
                            var liveValue = *(ptrborinal + offset);
                            var whiteValue = whitePointData[j];
                            var blackValue = blackPointData[j];
                            *((float*)bufferPtr + offset) = Tools.Calculate.ReflexCalibration((float)liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                        }
                        else if (dataType == 4)
                        {
                            var liveValue = *((float*)ptrborinal + offset);
                            var whiteValue = whitePointData[j];
                            var blackValue = blackPointData[j];
                            *((float*)bufferPtr + offset) = Tools.Calculate.ReflexCalibration(liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            var liveValue = *((ushort*)ptrborinal + offset);
                            var whiteValue = whitePointData[j];
                            var blackValue = blackPointData[j];
                            *((float*)bufferPtr + offset) = Tools.Calculate.ReflexCalibration((float)liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            }
            return buffer;
        }

        /// <summary>
        /// Float-line version of the point-reference calibration; it returns a new array of samples
        /// * bands floats.
        /// </summary>
        public override float[] ReflexCalibrationFromPoint(float[] lineData, float[] blackPointData,
            float[] whitePointData, float[] whiteCoefficient, int samples, int bands)
        {
            var buffer = new float[samples * bands];
            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < bands; j++)
                {
                    var index = i + j * samples;
                    var liveValue = lineData[index];
                    var whiteValue = whitePointData[j];
                    var blackValue = blackPointData[j];
                    buffer[index] = Tools.Calculate.ReflexCalibration(liveValue, blackValue, whiteValue, whiteCoefficient[j]);
                }
            }
            return buffer;
        }
        /// <summary>
        /// Multiplies the line in place by a lens-shading profile taken from a sparse set keyed by
        /// band position. Band b maps to position b * coefficient_band / bands, and the key nearest
        /// that position supplies a profile. Sample i reads profile entry Convert.ToInt32(i *
        /// coefficient_samples / samples), capped at the profile's last index. Example: with bands
        /// = 224, coefficient_band = 112 and keys {0, 50, 100}, band 60 maps to 30 and the nearest
        /// key is 50.
        /// </summary>
        public unsafe override void LineLensCalibration(byte[] lineData, int samples, int bands, int dataType, Dictionary<int, float[]> coefficient,
            int coefficient_band, int coefficient_samples)
        {
            var ratio_band = (float)coefficient_band / bands;
            var ratio_samples = (float)coefficient_samples / samples;

            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        // The keys are sorted again for every band. OrderBy is stable, so when two
                        // keys are equally close the one met first in the dictionary's enumeration
                        // wins. An empty dictionary makes First throw.
                        var sampleIndex = coefficient.Keys.OrderBy(i => Math.Abs(i - (band * ratio_band))).First();
                        var coef = coefficient[sampleIndex];
                        var offset = coef.Length - 1;
                        for (int i = 0; i < samples; i++)
                        {
                            // Convert.ToInt32 rounds halves to even: with a ratio of 0.5, sample 3
                            // gives 1.5 and rounds to 2, and sample 5 gives 2.5 and also rounds to
                            // 2.
                            var p = Convert.ToInt32(i * ratio_samples);
                            p = p > offset ? offset : p;
                            var value = *(ptrborinal + (i + band * samples));
                            // The float product is truncated to byte and written back over the
                            // original, so the caller's array itself changes.
                            value = (byte)(value * coef[p]);
                            *(ptrborinal + (i + band * samples)) = (byte)value;
                        }
                    }
                }
                else if (dataType == 4)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var sampleIndex = coefficient.Keys.OrderBy(i => Math.Abs(i - band * ratio_band)).First();
                        var coef = coefficient[sampleIndex];
                        var offset = coef.Length - 1;
                        for (int i = 0; i < samples; i++)
                        {
                            var p = Convert.ToInt32(i * ratio_samples);
                            p = p > offset ? offset : p;
                            var value = *((float*)ptrborinal + (i + band * samples));
                            value *= (float)coef[p];
                            *((float*)ptrborinal + (i + band * samples)) = (float)value;
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var sampleIndex = coefficient.Keys.OrderBy(i => Math.Abs(i - band * ratio_band)).First();
                        var coef = coefficient[sampleIndex];
                        var offset = coef.Length - 1;
                        for (int i = 0; i < samples; i++)
                        {
                            var p = Convert.ToInt32(i * ratio_samples);
                            p = p > offset ? offset : p;
                            var value = *((ushort*)ptrborinal + (i + band * samples));
                            // For two-byte data the product is truncated to ushort; for example, a
                            // gain of 1.05 on 1000 stores 1050.
                            value = (ushort)(value * (float)coef[p]);
                            *((ushort*)ptrborinal + (i + band * samples)) = (ushort)value;
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
        }
        /// <summary>
        /// Applies an in-place lens correction from a surface: each key maps to a jagged
        /// coefficient set indexed [line][sample]. Bands and samples are mapped as in the
        /// dictionary overload of LineLensCalibration. The line index is scaled by
        /// coefficient_samples / samples as well, then capped at the last row of the chosen set.
        /// </summary>
        public unsafe override void SufaceLensCalibration(byte[] lineData, int line, int samples, int bands, int dataType, Dictionary<int, float[][]> coefficient, int coefficient_band, int coefficient_samples)
        {
            var ratio_band = (float)coefficient_band / bands;
            var ratio_samples = (float)coefficient_samples / samples;

            line = Convert.ToInt32(line * ratio_samples);

            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var sampleIndex = coefficient.Keys.OrderBy(i => Math.Abs(i - (band * ratio_band))).First();
                        var coef = coefficient[sampleIndex];
                        // line is reassigned here, so a cap applied for one band also holds for
                        // every later band in the same call.
                        line = Math.Min(coef.GetLength(0) - 1, line);
                        var offset = coef[line].Length - 1;
                        for (int i = 0; i < samples; i++)
                        {
                            var p = Convert.ToInt32(i * ratio_samples);
                            p = p > offset ? offset : p;
                            var value = *(ptrborinal + (i + band * samples));
                            value = (byte)(value * coef[line][p]);
                            *(ptrborinal + (i + band * samples)) = (byte)value;
                        }
                    }
                }
                else if (dataType == 4)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var sampleIndex = coefficient.Keys.OrderBy(i => Math.Abs(i - band * ratio_band)).First();
                        var coef = coefficient[sampleIndex];
                        line = Math.Min(coef.GetLength(0) - 1, line);
                        var offset = coef[line].Length - 1;
                        for (int i = 0; i < samples; i++)
                        {
                            var p = Convert.ToInt32(i * ratio_samples);
                            p = p > offset ? offset : p;
                            var value = *((float*)ptrborinal + (i + band * samples));
                            value *= (float)coef[line][p];
                            *((float*)ptrborinal + (i + band * samples)) = (float)value;
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var sampleIndex = coefficient.Keys.OrderBy(i => Math.Abs(i - band * ratio_band)).First();
                        var coef = coefficient[sampleIndex];
                        line = Math.Min(coef.GetLength(0) - 1, line);
                        var offset = coef[line].Length - 1;
                        for (int i = 0; i < samples; i++)
                        {
                            var p = Convert.ToInt32(i * ratio_samples);
                            p = p > offset ? offset : p;
                            var value = *((ushort*)ptrborinal + (i + band * samples));
                            value = (ushort)(value * (float)coef[line][p]);
                            *((ushort*)ptrborinal + (i + band * samples)) = (ushort)value;
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
        }
        /// <summary>
        /// Applies a full-resolution correction in place: coefficient holds one gain per element in
        /// the same BIL order as the line, so the element at i + band * samples is multiplied by
        /// coefficient[i + band * samples].
        /// </summary>
        public unsafe override void LineLensCalibration(byte[] lineData, int samples, int bands, int dataType, float[] coefficient)
        {
            // The length is checked against samples * bands, which is the element count, not the
            // byte count.
            if (coefficient.Length != samples * bands)
            {
                throw new ArgumentException("coefficient.Length parameter error");
            }
            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        for (int i = 0; i < samples; i++)
                        {
                            var index = i + band * samples;
                            var value = *(ptrborinal + index);
                            *(ptrborinal + index) = (byte)(value * coefficient[index]);
                        }
                    }
                }
                else if (dataType == 4)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        for (int i = 0; i < samples; i++)
                        {
                            var index = i + band * samples;
                            var value = *((float*)ptrborinal + index);
                            value = (float)(value * coefficient[index]);
                            *((float*)ptrborinal + index) = value;
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        for (int i = 0; i < samples; i++)
                        {
                            var index = i + band * samples;
                            var value = *((ushort*)ptrborinal + index);
                            value = (ushort)(value * coefficient[index]);
                            *((ushort*)ptrborinal + index) = (ushort)value;
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
        }

        /// <summary>
        /// Applies an in-place correction from a dense coefficient grid of coefficient_band rows by
        /// coefficient_samples columns, stored row by row for each band. Each line element takes
        /// the nearest grid cell, with halves rounded away from zero. Example: with samples = 640
        /// and coefficient_samples = 320, sample 3 maps to 1.5 and becomes 2, while sample 5 maps
        /// to 2.5 and becomes 3. In the dictionary overload, which uses Convert.ToInt32, sample 5
        /// would become 2.
        /// </summary>
        public unsafe override void LineLensCalibration(byte[] lineData, int samples, int bands, int dataType, float[] coefficient,
            int coefficient_band, int coefficient_samples)
        {
            var ratio_band = (float)coefficient_band / bands;
            var ratio_samples = (float)coefficient_samples / samples;
            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var offset = coefficient_samples - 1;
                        var r_band = (int)Math.Round((band * ratio_band), MidpointRounding.AwayFromZero);
                        // The band index is capped at the grid's last row, and the sample index
                        // below at its last column.
                        r_band = r_band >= coefficient_band ? coefficient_band - 1 : r_band;
                        for (int i = 0; i < samples; i++)
                        {
                            var r_samples = (int)Math.Round((i * ratio_samples), MidpointRounding.AwayFromZero);
                            r_samples = r_samples > offset ? offset : r_samples;

                            var index = i + band * samples;
                            var value = *(ptrborinal + index);
                            *(ptrborinal + index) = (byte)(value * coefficient[r_samples + r_band * coefficient_samples]);
                        }
                    }
                }
                else if (dataType == 4)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var offset = coefficient_samples - 1;
                        var r_band = (int)Math.Round((band * ratio_band), MidpointRounding.AwayFromZero);
                        r_band = r_band >= coefficient_band ? coefficient_band - 1 : r_band;
                        for (int i = 0; i < samples; i++)
                        {
                            var r_samples = (int)Math.Round((i * ratio_samples), MidpointRounding.AwayFromZero);
                            r_samples = r_samples > offset ? offset : r_samples;

                            var index = i + band * samples;
                            var value = *((float*)ptrborinal + index);
                            *((float*)ptrborinal + index) = (float)(value * coefficient[r_samples + r_band * coefficient_samples]);
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int band = 0; band < bands; band++)
                    {
                        var offset = coefficient_samples - 1;
                        var r_band = (int)Math.Round((band * ratio_band), MidpointRounding.AwayFromZero);
                        r_band = r_band >= coefficient_band ? coefficient_band - 1 : r_band;
                        for (int i = 0; i < samples; i++)
                        {
                            var r_samples = (int)Math.Round((i * ratio_samples), MidpointRounding.AwayFromZero);
                            r_samples = r_samples > offset ? offset : r_samples;

                            var index = i + band * samples;
                            var value = *((ushort*)ptrborinal + index);
                            *((ushort*)ptrborinal + index) = (ushort)(value * coefficient[r_samples + r_band * coefficient_samples]);
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
        }
        /// <summary>
        /// Repeats the whole line `lines` times, back to back. Example: a 3-element line with lines
        /// = 2 becomes 6 elements; zero or a negative count gives an empty array.
        /// </summary>
        public override float[] LineDataToLineData(float[] lineData, int lines)
        {
            var result = new List<float>();
            for (int i = 0; i < lines; i++)
            {
                result.AddRange(lineData);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Resamples the line's bands onto targetWavelengths by linear interpolation between the
        /// two source bands that bracket each target. srcWavelengths must be ascending, with one
        /// wavelength per source band. A target at or below the first source wavelength copies the
        /// first band, and one at or above the last copies the last band. The result keeps the
        /// element width of dataType and is sized as bytes per source band times the number of
        /// targets.
        /// </summary>
        public unsafe override byte[] GetTargetWavelengthData(float[] srcWavelengths, float[] targetWavelengths, byte[] lineData, int samples, int dataType)
        {
            var result = new byte[lineData.Length / srcWavelengths.Length * targetWavelengths.Length];
            // Each target band j writes only its own run of result, so the parallel iterations
            // never overlap. An exception thrown inside, such as the one for an unsupported
            // dataType, leaves Parallel.For wrapped in an AggregateException.
            Parallel.For(0, targetWavelengths.Length, j =>
            {
                var targetWave = targetWavelengths[j];
                // index is the first source wavelength strictly greater than the target, found
                // once per target and shared by all samples. Example: with sources 400, 410 and
                // 420 and a target of 405, index is 1, so bands 0 and 1 are blended.
                var index = srcWavelengths.ToList().FindIndex(v => v > targetWave);
                // The arrays are pinned inside each iteration, so every worker thread holds its
                // own fixed pointers.
                fixed (byte* resultPtr = result)
                fixed (byte* ptrborinal = lineData)
                {
                    for (int i = 0; i < samples; i++)
                    {
                        if (dataType == 0 || dataType == 1)
                        {
                            // The edge tests run for each sample but depend only on targetWave, so
                            // all samples of one target band take the same branch.
                            if (targetWave <= srcWavelengths.First())
                            {
                                result[i + j * samples] = lineData[i];
                                continue;
                            }
                            else if (targetWave >= srcWavelengths.Last())
                            {
                                result[i + j * samples] = lineData[i + (srcWavelengths.Length - 1) * samples];
                                continue;
                            }

                            var prevIndex = index - 1;

                            var wavelength1 = srcWavelengths[prevIndex];
                            var wavelength2 = srcWavelengths[index];

                            var data1 = *(ptrborinal + (i + prevIndex * samples));
                            var data2 = *(ptrborinal + (i + index * samples));

                            // Evaluates the straight line through (wavelength1, data1) and
                            // (wavelength2, data2) at the target. Example: 100 at 400 nm and 120
                            // at 410 nm with a target of 405 give k = 2, b = 100 - 800 = -700, and
                            // 2 * 405 - 700 = 110.
                            var k = (float)(data2 - data1) / (wavelength2 - wavelength1);
                            var b = data1 - k * wavelength1;

                            // The byte cast below truncates the interpolated value, so 110.7 would
                            // be stored as 110.
                            var targetValue = (float)k * targetWave + b;

                            *(resultPtr + (i + j * samples)) = (byte)targetValue;
                        }
                        else if (dataType == 4)
                        {
                            if (targetWave <= srcWavelengths.First())
                            {
                                *((float*)resultPtr + (i + j * samples)) = *((float*)ptrborinal + (i));

                                continue;
                            }
                            else if (targetWave >= srcWavelengths.Last())
                            {
                                *((float*)resultPtr + (i + j * samples)) = *((float*)ptrborinal + (i + (srcWavelengths.Length - 1) * samples));
                                continue;
                            }
                            var prevIndex = index - 1;

                            var wavelength1 = srcWavelengths[prevIndex];
                            var wavelength2 = srcWavelengths[index];

                            var data1 =*((float*)ptrborinal + (i + prevIndex * samples));
                            var data2 = *((float*)ptrborinal + (i + index * samples));

                            var k = (data2 - data1) / (wavelength2 - wavelength1);
                            var b = data1 - k * wavelength1;

                            var targetValue = k * targetWave + b;

                           *((float*)resultPtr + (i + j * samples)) = targetValue;
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            if (targetWave <= srcWavelengths.First())
                            {
                                *((ushort*)resultPtr + (i + j * samples)) = *((ushort*)ptrborinal + (i));
                                continue;
                            }
                            else if (targetWave >= srcWavelengths.Last())
                            {
                                *((ushort*)resultPtr + (i + j * samples)) = *((ushort*)ptrborinal + (i + (srcWavelengths.Length - 1) * samples));
                                continue;
                            }

                            var prevIndex = index - 1;

                            var wavelength1 = srcWavelengths[prevIndex];
                            var wavelength2 = srcWavelengths[index];

                            var data1 = *((ushort*)ptrborinal + (i + prevIndex * samples));
                            var data2 = *((ushort*)ptrborinal + (i + index * samples));

                            // The ushort values are promoted before subtracting, so a falling pair
                            // gives a negative slope rather than a wrapped one.
                            var k = (float)(data2 - data1) / (wavelength2 - wavelength1);
                            var b = data1 - k * wavelength1;

                            var targetValue = (float)k * targetWave + b;

                            *((ushort*)resultPtr + (i + j * samples)) = (ushort)targetValue;
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            });

            return result;
        }
        /// <summary>
        /// Float-line version of the wavelength resampling. The result holds samples *
        /// targetWavelengths.Length floats, and interpolated values are stored without truncation.
        /// </summary>
        public override float[] GetTargetWavelengthData(float[] srcWavelengths, float[] targetWavelengths, float[] lineData, int samples)
        {

            var result = new float[samples * targetWavelengths.Length];
            Parallel.For(0, targetWavelengths.Length, j =>
            {
                var targetWave = targetWavelengths[j];
                var index = srcWavelengths.ToList().FindIndex(v => v > targetWave);

                for (int i = 0; i < samples; i++)
                {
                    if (targetWave <= srcWavelengths.First())
                    {
                        result[i + j * samples] = lineData[i];
                        continue;
                    }
                    else if (targetWave >= srcWavelengths.Last())
                    {
                        result[i + j * samples] = lineData[i + (srcWavelengths.Length - 1) * samples];
                        continue;
                    }

                    var prevIndex = index - 1;

                    var wavelength1 = srcWavelengths[prevIndex];
                    var wavelength2 = srcWavelengths[index];

                    var data1 = lineData[i + prevIndex * samples];
                    var data2 = lineData[i + index * samples];

                    var k = (data2 - data1) / (wavelength2 - wavelength1);
                    var b = data1 - k * wavelength1;

                    var targetValue = k * targetWave + b;

                    result[i + j * samples] = targetValue;
                }
            });

            return result;
        }

        /// <summary>
        /// Extracts the spectrum of the single sample appointSamples as floats, one value per band,
        /// read at appointSamples + band * samples. An unlisted dataType is not rejected here; its
        /// entries stay 0.
        /// </summary>
        public unsafe override float[] ToPoint(byte[] lineData, int samples, int bands, int dataType, int appointSamples)
        {
            var result = new float[bands];
            fixed (byte* ptrborinal = lineData)
            {
                for (int i = 0; i < bands; i++)
                {
                    if (dataType == 0 || dataType == 1)
                    {
                        result[i] = *(ptrborinal + (appointSamples + i * samples));
                    }
                    else if (dataType == 4)
                    {
                        result[i] = *((float*)ptrborinal + (appointSamples + i * samples));
                    }
                    else if (dataType == 12 || dataType == 14)
                    {
                        result[i] = *((ushort*)ptrborinal + (appointSamples + i * samples));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// result starts at zero, so the += stores each element unchanged.
        /// </summary>
        public override float[] ToPoint(float[] lineData, int samples, int bands, int appointSample)
        {
            var result = new float[bands];
            for (int i = 0; i < bands; i++)
            {
                var index = appointSample + i * samples;
                result[i] += lineData[index];
            }
            return result;
        }

        /// <summary>
        /// Cuts a block of appointBands bands by appointSamples samples out of the line, starting
        /// at band appointOffsetBands and sample appointOffsetSamples. The block is returned as a
        /// compact BIL line whose rows are appointSamples wide. Example: with offsets of 10 samples
        /// and 2 bands in a 640-sample line, output element (0, 0) comes from source index 10 + 2 *
        /// 640 = 1290. The buffer size uses the element width of dataType.
        /// </summary>
        public unsafe override byte[] Crop(byte[] lineData, int samples, int bands, int dataType, int appointSamples, int appointOffsetSamples, int appointBands, int appointOffsetBands)
        {
            byte[] buffer = null;
            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    // The output uses one byte per element, appointBands * appointSamples bytes in
                    // all.
                    buffer = new byte[appointBands * appointSamples];
                    fixed (byte* fixedPtrBuffer = buffer)
                    {
                        for (int i = 0; i < appointBands; i++)
                        {
                            for (int j = 0; j < appointSamples; j++)
                            {
                                *(fixedPtrBuffer + (j + i * appointSamples)) = *((ptrborinal + ((j + appointOffsetSamples) + (appointOffsetBands + i) * samples)));
                            }
                        }
                    }
                }
                else if (dataType == 4)
                {
                    buffer = new byte[appointBands * appointSamples * 4];
                    fixed (byte* bufferPtr_ = buffer)
                    {
                        var fixedPtrBuffer = (float*)bufferPtr_;
                        var fixedPtrLineData = (float*)ptrborinal;
                        for (int i = 0; i < appointBands; i++)
                        {
                            for (int j = 0; j < appointSamples; j++)
                            {
                                *((float*)fixedPtrBuffer + (j + i * appointSamples)) = *((float*)fixedPtrLineData + ((j + appointOffsetSamples) + (appointOffsetBands + i) * samples));
                            }
                        }
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    buffer = new byte[appointBands * appointSamples * 2];
                    fixed (byte* bufferPtr_ = buffer)
                    {
                        ushort* fixedPtrBuffer = (ushort*)bufferPtr_;
                        ushort* fixedPtrLineData = (ushort*)ptrborinal;
                        for (int i = 0; i < appointBands; i++)
                        {
                            for (int j = 0; j < appointSamples; j++)
                            {
                                *((ushort*)fixedPtrBuffer + (j + i * appointSamples)) = *((ushort*)fixedPtrLineData + ((j + appointOffsetSamples) + (appointOffsetBands + i) * samples));
                            }
                        }
                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return buffer;
        }

        /// <summary>
        /// Averages each band over all samples of the line, giving one mean spectrum of `bands`
        /// values. The sums accumulate in float before the division. With samples = 0, every entry
        /// is 0 / 0, which gives NaN.
        /// </summary>
        public override float[] AverageToPoint(float[] lineData, int samples, int bands)
        {
            var result = new float[bands];
            for (int i = 0; i < samples; i++)
            {
                for (int j = 0; j < bands; j++)
                {
                    var index = i + j * samples;
                    result[j] += lineData[index];
                }
            }
            for (int i = 0; i < bands; i++) result[i] /= samples;
            return result;
        }

        /// <summary>
        /// Applies a gain and offset per element across the whole float line: lineK[i] and lineB[i]
        /// apply to element i, and a null lineB acts as all zeros.
        /// </summary>
        public override float[] ReflexCalibrationFromLine(float[] lineData, float[] lineK, float[] lineB, int samples, int bands)
        {
            if ((lineData.Length != lineK.Length))
                throw new ArgumentException("lineData.Length != lineK.Length");

            if (lineB == null)
                lineB = new float[lineK.Length];

            var buffer = new float[lineData.Length];
            for (int i = 0; i < lineData.Length; i++)
            {
                buffer[i] = Tools.Calculate.ReflexCalibration(lineData[i], lineK[i], lineB[i]);
            }
            return buffer;
        }

        /// <summary>
        /// Raw-line version of the per-element calibration: lineK must hold samples * bands
        /// entries. Each element is read at its dataType width and written as a four-byte float, so
        /// the output is samples * bands * 4 bytes.
        /// </summary>
        public unsafe override byte[] ReflexCalibrationFromLine(byte[] lineData, float[] lineK, float[] lineB, int samples, int bands,
            int dataType)
        {
            if ((lineK.Length != (samples * bands)))
                throw new ArgumentException("lineK.Length != (samples * bands)");

            if (lineB == null)
                lineB = new float[lineK.Length];

            var length = samples * bands; ;
            var buffer = new byte[length * 4];
            fixed (byte* bufferPtr = buffer)
            fixed (byte* ptrborinal = lineData)
            {
                if (dataType == 0 || dataType == 1)
                {
                    // A flat loop is enough here because lineK and lineB share the line's layout,
                    // so element i pairs with gain i.
                    for (int i = 0; i < length; i++)
                    {
                        var value = ptrborinal[i];
                        *((float*)bufferPtr + i) = Tools.Calculate.ReflexCalibration((float)value, lineK[i], lineB[i]);
                    }
                }
                else if (dataType == 12 || dataType == 14)
                {
                    for (int i = 0; i < length; i++)
                    {
                        var value = *((ushort*)ptrborinal + i);
                        *((float*)bufferPtr + i) = Tools.Calculate.ReflexCalibration((float)value, lineK[i], lineB[i]);

                    }
                }
                else if (dataType == 4)
                {
                    for (int i = 0; i < length; i++)
                    {
                        var value = *((float*)ptrborinal + i);
                        *((float*)bufferPtr + i) = Tools.Calculate.ReflexCalibration(value, lineK[i], lineB[i]);

                    }
                }
                else
                {
                    throw new ArgumentException($"Not support dataType = {dataType}");
                }
            }
            return buffer;
        }

        /// <summary>
        /// 按帧修正波长
        /// </summary>
        /// <param name="ptrOrgin">原始完整数据</param>
        /// <param name="ptrNew">经修正后波长的完整数据</param>
        /// <param name="offsetBands">波长偏移量</param>
        /// <param name="ratios">波长偏移余量</param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="sizeOfBand"></param>
        /// <param name="dataType"></param>
        public unsafe override void CorrectWavelengthPerFrame(byte* ptrOrgin, byte* ptrNew,
            int[] offsetBands, double[] ratios, int samples, int bands, int sizeOfBand, int dataType)
        {
            // Builds a wavelength-corrected line in ptrNew from ptrOrgin. Both pointers address
            // one line of samples * bands elements of sizeOfBand bytes in BIL order, and the
            // caller must keep that memory valid and pinned for the whole call. For the output
            // element at sample i and band j, offsetBands holds two source band indices, at 2 * (i
            // + j * samples) and the slot after it. ratios holds the blend weight at i + j *
            // samples.
            if (offsetBands == null || ratios == null)
                throw new ArgumentNullException("Input arrays cannot be null");

            if (samples <= 0 || bands <= 0 || sizeOfBand <= 0)
                throw new ArgumentException("Dimensions must be positive");

            // Example: 640 samples and 224 bands need 286720 offset entries and 143360 ratios.
            if (offsetBands.Length != bands * samples * 2 || ratios.Length != samples * bands)
                throw new ArgumentException("Wavelength arrays must match band count");
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            // sizeOfBand * samples bytes is the stride from one band's row to the next, used by
            // the copy path.
            var sizeOflineData = sizeOfBand * samples;//行数据所占字节数
            for (int j = 0; j < bands; j++)
            {
                for (int i = 0; i < samples; i++)
                {
                    var offsetIndex = i + j * samples;//偏移矫正数组的索引
                    var offAandB = offsetBands[offsetIndex * 2]; //偏移波段
                    var offAandB1 = offsetBands[offsetIndex * 2 + 1]; //偏移波段的下一个波段
                    var offRated = ratios[offsetIndex]; //偏移系数

                    // When both source bands are the same, the element is copied byte by byte,
                    // sizeOfBand bytes, so this path works for any element width without
                    // consulting dataType.
                    if (offAandB == offAandB1)
                    {
                        //拷贝
                        for (int k = 0; k < sizeOfBand; k++)
                        {
                            *(ptrNew + (j * sizeOflineData + i * sizeOfBand + k)) = *(ptrOrgin + (offAandB * sizeOflineData + i * sizeOfBand + k));//按位拷贝
                        }
                    }
                    else//插值计算
                    {
                        // Otherwise the new value is a + r * (b - a). Example: a = 100, b = 120
                        // and r = 0.25 give 105. A weight outside 0 to 1 extrapolates, and the
                        // integer branches then clamp to 0 to 255 or 0 to 65535 before casting.
                        if (dataType == 0 || dataType == 1)
                        {
                            var dataAandB = *(ptrOrgin + i + offAandB * samples);
                            var dataAandB1 = *(ptrOrgin + i + offAandB1 * samples);

                            *(ptrNew + (j * sizeOflineData + i * sizeOfBand)) = (byte)Math.Max(Math.Min((dataAandB + offRated * (dataAandB1 - dataAandB)), 255), 0);
                        }
                        else if (dataType == 12 || dataType == 14)
                        {
                            // Both ushort values are promoted to int before subtracting, so a
                            // falling pair such as 120 then 100 gives -20 rather than wrapping
                            // around.
                            ushort dataAandB = *((ushort*)ptrOrgin + (i + offAandB * samples));
                            ushort dataAandB1 = *((ushort*)ptrOrgin + (i + offAandB1 * samples));

                            *((ushort*)ptrNew + (i + j * samples)) = (ushort)Math.Max(Math.Min((dataAandB + offRated * (dataAandB1 - dataAandB)), 65535), 0);
                        }
                        else if (dataType == 4)
                        {
                            var dataAandB = *((float*)ptrOrgin + (i + offAandB * samples));
                            var dataAandB1 = *((float*)ptrOrgin + (i + offAandB1 * samples));

                            *((float*)ptrNew + (i + j * samples)) = (float)(dataAandB + offRated * (dataAandB1 - dataAandB));
                        }
                        else
                        {
                            throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                    }
                }
            }
            // The elapsed milliseconds for the whole line are written to the console on every
            // call.
            stopWatch.Stop();
            Console.WriteLine($"time of line: {stopWatch.ElapsedMilliseconds}");
        }
    }
}
