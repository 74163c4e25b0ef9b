/*
 * Implements spectral operations for cubes stored band-interleaved by line, where each line buffer
 * holds all samples of band 0, then all samples of band 1, and so on, so sample s of band b sits
 * at element s + b * Samples. Averages, thresholds and band picks read pixel spectra through the
 * cube's ParallelFor helpers. The image builders and the wavelength correction map line views of
 * the backing memory-mapped file and read values through raw pointers. Output images put lines
 * across and samples down, in blue-green-red byte order. Most parallel callbacks lock a shared
 * accumulator, feed a queue drained by one consumer thread, or write to their own region of a
 * shared buffer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hyperspectral.SifccFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.Tools;
using MathNet.Numerics.LinearAlgebra;

namespace Hyperspectral.SpectralProc.BIL
{
    /// <summary>
    /// Band-interleaved-by-line implementation of the SpectraOfSPE operations; it holds no fields,
    /// so each method works only on the cubes and callbacks passed to it.
    /// </summary>
    public class SPEBIL : SpectraOfSPE
    {
        /// <summary>
        /// Averages the spectra of the pixels in rect over all bands, or over only the listed
        /// supportBands in their listed order, with the steps passed through to ParallelFor. Width
        /// runs over lines and height over samples, as the full-image calls in GetRGBChannels show.
        /// An empty area leaves the result all zeros.
        /// </summary>
        public override float[] GetAverageData(SPE spe, Rectangle rect, int[] supportBands = null, int stepX = 1, int stepY = 1)
        {
            var spectrum = new float[supportBands == null ? spe.Bands : supportBands.Length];
            var index = 0;
            spe.ParallelFor(rect, (x, y, progress, data) =>
            {
                // The lock serializes the running mean, so pixels are folded in one at a time in
                // whatever order the threads reach it; index counts the pixels already folded in.
                lock (spectrum)
                {
                    // The first pixel seeds the mean directly, so AverageInc is only called with a
                    // count of at least one.
                    if (index == 0)
                    {
                        for (var i = 0; i < spectrum.Length; i++)
                        {
                            spectrum[i] = data[i];
                        }
                    }
                    else
                    {
                        for (var i = 0; i < spectrum.Length; i++)
                        {
                            spectrum[i] = Numbers.AverageInc(spectrum[i], data[i], index);
                        }
                    }
                    ++index;
                }
            }, supportBands: supportBands, stepX: stepX, stepY: stepY);

            return spectrum;
        }

        /// <summary>
        /// Same running mean as the Rectangle overload, for a floating-point area; the counter is a
        /// long that is read and increased under the same lock that guards the spectrum.
        /// </summary>
        public override float[] GetAverageData(SPE spe, RectangleF rect, int[] supportBands = null, int stepX = 1, int stepY = 1)
        {
            var spectrum = new float[supportBands == null ? spe.Bands : supportBands.Length];
            var index = 0L;
            spe.ParallelFor(rect, (x, y, progress, data) =>
            {
                lock (spectrum)
                {
                    Interlocked.Read(ref index);
                    if (index == 0)
                    {
                        for (var i = 0; i < spectrum.Length; i++)
                        {
                            spectrum[i] = data[i];
                        }
                    }
                    else
                    {
                        for (var i = 0; i < spectrum.Length; i++)
                        {
                            // The long count is narrowed to int for AverageInc.
                            spectrum[i] = Numbers.AverageInc(spectrum[i], data[i], (int)index);
                        }
                    }
                    Interlocked.Increment(ref index);
                }
            }, supportBands: supportBands, stepX: stepX, stepY: stepY);

            return spectrum;
        }

        /// <summary>
        /// Sums the spectra of the listed points under a lock and divides once at the end, so a
        /// point listed twice counts twice. With an empty list count stays 0 and every entry
        /// becomes 0/0, which is NaN for float.
        /// </summary>
        public override float[] GetAverageData(SPE spe, List<Point> points, int[] supportBands = null)
        {
            var spectrum = new float[supportBands == null ? spe.Bands : supportBands.Length];
            var count = 0;
            spe.ParallelFor(points, (x, y, data) =>
            {
                lock (spectrum)
                {
                    for (var i = 0; i < spectrum.Length; i++)
                    {
                        spectrum[i] += data[i];
                    }

                    count++;
                }
            }, supportBands);

            for (var i = 0; i < spectrum.Length; i++)
            {
                spectrum[i] /= count;
            }

            return spectrum;
        }

        /// <summary>
        /// Array version of the list overload: same sum-then-divide result, same double weighting
        /// of repeated points and same NaN result for an empty array.
        /// </summary>
        public override float[] GetAverageData(SPE spe, Point[] points, int[] supportBands = null)
        {
            var spectrum = new float[supportBands == null ? spe.Bands : supportBands.Length];
            var count = 0;
            spe.ParallelFor(points, (x, y, data) =>
            {
                lock (spectrum)
                {
                    for (var i = 0; i < spectrum.Length; i++)
                    {
                        spectrum[i] += data[i];
                    }

                    count++;
                }
            }, supportBands);

            for (var i = 0; i < spectrum.Length; i++)
            {
                spectrum[i] /= count;
            }

            return spectrum;
        }

        /// <summary>
        /// Averages whole raw line buffers: each line from ParallelForFrame is converted to floats
        /// by the cube's data type and added element-wise, so the result keeps the band-major
        /// layout of one line, Bands * Samples values. If no line is visited, _count stays 0 and
        /// every value becomes NaN.
        /// </summary>
        public override float[] GetAveragedFrameFromMultiple(SPE spe, int start, int count, int step = 1)
        {
            var frame = new float[spe.Bands * spe.Samples];
            var _count = 0;
            spe.ParallelForFrame(start, count, (i, data) =>
            {
                lock (frame)
                {
                    var line = data.ToFloat(spe.DataType);
                    for (var j = 0; j < line.Length; j++)
                    {
                        frame[j] += line[j];
                    }
                    _count++;
                }
            }, step);
            for (var i = 0; i < frame.Length; i++)
            {
                frame[i] /= _count;
            }
            return frame;
        }

        /// <summary>
        /// Finds a per-channel level for scaling: each channel's values over the cube are gathered,
        /// zeros dropped, sorted ascending and the value at the ratio position taken. Example: 1000
        /// non-zero values and ratio 0.98 pick index 980; ratio 1 gives index 1000, clamped to 999,
        /// the largest value.
        /// </summary>
        public override float[] GetThreshold(SPE spe, int[] channels, float ratio, int stepX, int stepY)
        {
            var thresholds = new float[channels.Length];
            var channelValues = new float[channels.Length][];
            for (var i = 0; i < channels.Length; i++)
            {
                // One slot per pixel; slots of pixels the steps skip stay 0 and so drop out with
                // the zero filter.
                channelValues[i] = new float[spe.Lines * spe.Samples];
            }
            spe.ParallelFor(0, 0, spe.Lines, spe.Samples, (x, y, progress, data) =>
            {
                for (var i = 0; i < data.Length; i++)
                {
                    // data holds only the requested channels, so data[i] belongs to channels[i];
                    // the pixel slot is x + y * Lines.
                    channelValues[i][x + y * spe.Lines] = data[i];
                }
            }, stepX, stepY, channels);
            for (var i = 0; i < channelValues.Length; i++)
            {
                var source = channelValues[i].AsParallel().Where(x => x != 0).OrderBy(x => x).ToList();
                // A channel with no non-zero value keeps threshold 0.
                if (source.Count == 0)
                    continue;
                thresholds[i] = source[Math.Min((int)(source.Count * ratio), Math.Max(0, source.Count - 1))];
            }
            return thresholds;
        }

        /// <summary>
        /// Picks display bands: if any wavelength lies in 430-780, red 620-780, green 500-570 and
        /// blue 430-500 each take the band in their range with the highest mean over the image, at
        /// the given steps. A range with no band leaves its entry 0. Ranges are inclusive, so a
        /// band at exactly 500 is a candidate for both green and blue.
        /// </summary>
        public override int[] GetRGBChannels(SPE spe, int stepX = 1, int stepY = 1)
        {
            var waves = spe.Hdr.WaveLength.ToList();
            if (waves.Exists(x => x >= 430 && x <= 780))
            {
                var rgb = new int[3];
                if (waves.Exists(x => x >= 620 && x <= 780))
                {
                    // Keeps the original band index of each in-range wavelength so the averaged
                    // values can be mapped back to bands.
                    var rWaveSupportBands = waves.AsParallel().Select((v, i) => new { Index = i, InRange = v >= 620 && v <= 780 })
                        .Where(v => v.InRange).Select(v => v.Index).ToArray();
                    var rAverageData = GetAverageData(spe, new Rectangle(0, 0, spe.Lines, spe.Samples), rWaveSupportBands, stepX, stepY);
                    // rAverageData[i] belongs to band rWaveSupportBands[i]; the entry with the
                    // largest mean wins.
                    var rChannel = Enumerable.Range(0, rAverageData.Length)
                        .AsParallel().Select(i => new { Index = rWaveSupportBands[i], Value = rAverageData[i] }).OrderByDescending(v => v.Value).First();
                    rgb[0] = rChannel.Index;
                }
                if (waves.Exists(x => x >= 500 && x <= 570))
                {
                    var gWaveSupportBands = waves.AsParallel().Select((v, i) => new { Index = i, InRange = v >= 500 && v <= 570 })
                        .Where(v => v.InRange).Select(v => v.Index).ToArray();
                    var gAverageData = GetAverageData(spe, new Rectangle(0, 0, spe.Lines, spe.Samples), gWaveSupportBands, stepX, stepY);
                    var gChannel = Enumerable.Range(0, gAverageData.Length)
                        .AsParallel().Select(i => new { Index = gWaveSupportBands[i], Value = gAverageData[i] }).OrderByDescending(v => v.Value).First();
                    rgb[1] = gChannel.Index;
                }
                if (waves.Exists(x => x >= 430 && x <= 500))
                {
                    var bWaveSupportBands = waves.AsParallel().Select((v, i) => new { Index = i, InRange = v >= 430 && v <= 500 })
                        .Where(v => v.InRange).Select(v => v.Index).ToArray();
                    var bAverageData = GetAverageData(spe, new Rectangle(0, 0, spe.Lines, spe.Samples), bWaveSupportBands, stepX, stepY);
                    var bChannel = Enumerable.Range(0, bAverageData.Length)
                        .AsParallel().Select(i => new { Index = bWaveSupportBands[i], Value = bAverageData[i] }).OrderByDescending(v => v.Value).First();
                    rgb[2] = bChannel.Index;
                }
                return rgb;
            }
            else
            {
                // Without a band in the visible range, the band with the highest mean over all
                // bands is used for all three channels, giving a grey image; an empty mean leaves
                // band 0.
                var d = GetAverageData(spe, new Rectangle(0, 0, spe.Lines, spe.Samples), stepX: stepX, stepY: stepY);
                var i = 0;
                if (d.Length != 0)
                {
                    i = Array.IndexOf(d, d.Max());
                }
                return new[] { i, i, i };
            }
        }

        /// <summary>
        /// Builds a BGR image from three chosen bands: each line is mapped, and for each sample the
        /// three values are divided by their thresholds and scaled to 255, e.g. float 0.5 with
        /// threshold 0.8 gives 159.375 before ToByte. Data types 4, 12 or 14, and 0 or 1 are read
        /// as float, ushort and byte; any other type leaves pixels at 0.
        /// </summary>
        public override unsafe void ToBGR(SPE spe, (int, int, int) channel, (float, float, float) threshold, Action<byte[], int, int, bool> onProgress = null, int interval = 500)
        {
            var ProcessedLineCounter = 0;
            var stride = spe.Lines * 3;
            var data = new byte[spe.Samples * stride];
            Parallel.For(0, spe.Lines, x =>
            {
                // Lines are contiguous in the file, so line x starts at x * SizeOfLine bytes; the
                // long cast keeps the offset from overflowing int on files past 2 GB.
                var offset = x * (long)spe.SizeOfLine;
                var view = spe.Raw.CreateViewStream(offset, spe.SizeOfLine);
                byte* unsaferaw = null;
                view.SafeMemoryMappedViewHandle.AcquirePointer(ref unsaferaw);
                // AcquirePointer yields the start of the mapped pages, and PointerOffset moves it
                // to the requested line offset inside them.
                unsaferaw += view.PointerOffset;
                for (var y = 0; y < spe.Samples; y++)
                {
                    byte r = 0, g = 0, b = 0;
                    // Band c of sample y sits at y + c * Samples in the line, counted in elements
                    // of the data type, not bytes.
                    var redIndex = y + channel.Item1 * spe.Samples;
                    var greenIndex = y + channel.Item2 * spe.Samples;
                    var blueIndex = y + channel.Item3 * spe.Samples;
                    if (spe.DataType == 4)
                    {
                        var raw = (float*)unsaferaw;
                        r = (raw[redIndex] / threshold.Item1 * 255f).ToByte();
                        g = (raw[greenIndex] / threshold.Item2 * 255f).ToByte();
                        b = (raw[blueIndex] / threshold.Item3 * 255f).ToByte();
                    }
                    else if (spe.DataType == 12 || spe.DataType == 14)
                    {
                        var raw = (ushort*)unsaferaw;
                        r = (raw[redIndex] / threshold.Item1 * 255f).ToByte();
                        g = (raw[greenIndex] / threshold.Item2 * 255f).ToByte();
                        b = (raw[blueIndex] / threshold.Item3 * 255f).ToByte();
                    }
                    else if(spe.DataType == 1 || spe.DataType == 0)
                    {
                        var raw = unsaferaw;
                        r = (raw[redIndex] / threshold.Item1 * 255f).ToByte();
                        g = (raw[greenIndex] / threshold.Item2 * 255f).ToByte();
                        b = (raw[blueIndex] / threshold.Item3 * 255f).ToByte();
                    }
                    // The buffer has Samples rows of Lines pixels: pixel (line x, sample y) starts
                    // at y * stride + x * 3, blue first.
                    data[y * stride + (x * 3)] = b;

                    data[y * stride + (x * 3) + 1] = g;

                    data[y * stride + (x * 3) + 2] = r;
                }
                // Progress passes the shared, partly filled buffer every interval lines; the call
                // after the loop flags completion.
                ProcessedLineCounter++;
                if (ProcessedLineCounter % interval == 0)
                    onProgress?.Invoke(data, ProcessedLineCounter, spe.Lines, false);
                // The pointer is released before the view is disposed, pairing the AcquirePointer
                // call above.
                view.SafeMemoryMappedViewHandle.ReleasePointer();
                view.Dispose();
            });
            onProgress?.Invoke(data, spe.Lines, spe.Lines, true);
        }

        /// <summary>
        /// Builds a BGR image by handing each pixel's full spectrum, converted to float, to
        /// handleRGB with its line and sample index; handleRGB returns red, green, blue, which are
        /// stored reversed. Pixel (line, sample) lands at (line + sample * Lines) * 3, the same
        /// layout as the threshold overload. Unlisted data types leave pixels 0.
        /// </summary>
        public override unsafe void ToBGR(SPE spe, Func<float[], int, int, byte[]> handleRGB, Action<byte[], int, int, bool> onProgress = null,
            int interval = 500, CancellationTokenSource cts = null, Action cancel = null)
        {
            var bgrData = new byte[spe.Samples * spe.Lines * 3];

            var currentLine = 0;

            spe.ParallelForFrame(0, spe.Lines, (lineIndex, data) =>
            {
                fixed (byte* ptr = data)
                {
                    if (spe.DataType == 4)
                    {
                        var r = (float*) ptr;

                        for (var i = 0; i < spe.Samples; i++)
                        {
                            // A new array per pixel, so handleRGB may keep or change it without
                            // touching the next pixel.
                            var spectrum = new float[spe.Bands];
                            for (var j = 0; j < spe.Bands; j++)
                            {
                                // Gathers band j of sample i across the band-major line.
                                spectrum[j] = r[i + j * spe.Samples];
                            }

                            var rgb = handleRGB(spectrum, lineIndex, i);
                            var pos = (lineIndex + i * spe.Lines) * 3;
                            bgrData[pos] = rgb[2];
                            bgrData[pos + 1] = rgb[1];
                            bgrData[pos + 2] = rgb[0];
                        }
                    }
                    else if (spe.DataType == 12 || spe.DataType == 14)
                    {
                        var r = (ushort*) ptr;

                        for (var i = 0; i < spe.Samples; i++)
                        {
                            var spectrum = new float[spe.Bands];
                            for (var j = 0; j < spe.Bands; j++)
                            {
                                spectrum[j] = r[i + j * spe.Samples];
                            }

                            var rgb = handleRGB(spectrum, lineIndex, i);
                            var pos = (lineIndex + i * spe.Lines) * 3;
                            bgrData[pos] = rgb[2];
                            bgrData[pos + 1] = rgb[1];
                            bgrData[pos + 2] = rgb[0];
                        }
                    }
                    else if(spe.DataType == 1 || spe.DataType == 0)
                    {
                        for (var i = 0; i < spe.Samples; i++)
                        {
                            var spectrum = new float[spe.Bands];
                            for (var j = 0; j < spe.Bands; j++)
                            {
                                spectrum[j] = ptr[i + j * spe.Samples];
                            }

                            var rgb = handleRGB(spectrum, lineIndex, i);
                            var pos = (lineIndex + i * spe.Lines) * 3;
                            bgrData[pos] = rgb[2];
                            bgrData[pos + 1] = rgb[1];
                            bgrData[pos + 2] = rgb[0];
                        }
                    }
                }

                // The counter is increased atomically; progress fires on each multiple of interval
                // and when the count equals Lines, and that last call flags completion.
                Interlocked.Increment(ref currentLine);
                if (currentLine % interval == 0 || currentLine == spe.Lines)
                    onProgress?.Invoke(bgrData, currentLine, spe.Lines, currentLine == spe.Lines);
            }, cts: cts, cancel: cancel);
        }

        /// <summary>
        /// Renders colour through the CIE chain: each spectrum is optionally calibrated, passed to
        /// finder.Find, scaled by 100, converted to XYZ and Lab for the light source and angle,
        /// then to RGB and multiplied by brightness. Data that is not float (type 4) requires
        /// onReflexCalibration, otherwise it throws before any work.
        /// </summary>
        public override void ToCIEBGR(SPE spe, Spectrum43Finder finder, LightSource lightSource, Angle angle, Func<float[], int, int, float[]> onReflexCalibration = null, Action<byte[], int, int, bool> onProgress = null,
            int interval = 500, CancellationTokenSource cts = null, Action cancel = null, float brightness = 1f)
        {
            if (spe.DataType != 4 && onReflexCalibration == null)
            {
                throw new ArgumentException("Only support reflex data");
            }

            ToBGR(spe, (spectrum, x, y) =>
            {
                if (spectrum != null && onReflexCalibration != null)
                    spectrum = onReflexCalibration(spectrum, x, y);
                var spectrum43 = finder.Find(spectrum).Select(v => v * 100).ToArray();
                var (X, Y, Z) = ColorFormula.Spectrum2XYZ(spectrum43, lightSource, angle);
                var (L, A, B) = ColorFormula.XYZ2LAB(X, Y, Z, lightSource, angle);
                var (R, G, BC) = ColorFormula.Lab2RGB(L, A, B);

                // Brightness scales each channel before conversion to byte; the array order is R,
                // G, B, as ToBGR expects.
                return new[] { (R * brightness).ToByte(), (G * brightness).ToByte(), (BC * brightness).ToByte() };
            }, onProgress, interval, cts, cancel);
        }

        /// <summary>
        /// Copies the pixel block srcRect of src into dst at dstPosition, where X and width count
        /// lines and Y and height count samples. Both cubes need the same band count and data type,
        /// the block must fit inside dst and srcRect must lie inside src. Each source line maps to
        /// one destination line, which is read, patched and written back, so parallel lines never
        /// share a destination.
        /// </summary>
        public override void Copy(SPE src, SPE dst, Point dstPosition, Rectangle srcRect, CancellationTokenSource cts = null, Action cancel = null)
        {
            if (src.Bands != dst.Bands || src.DataType != dst.DataType)
            {
                throw new ArgumentException();
            }

            if (dstPosition.X + srcRect.Width > dst.Lines || dstPosition.Y + srcRect.Height > dst.Samples)
            {
                throw new ArgumentOutOfRangeException();
            }

            var lrOffset = srcRect.X;
            var lrCount = srcRect.Width;
            src.ParallelForFrame(lrOffset, lrCount, (srcLineIndex, srcLineData) =>
            {
                var dstLineIndex = srcLineIndex - lrOffset + dstPosition.X;
                var dstLineData = dst[dstLineIndex];
                for (var j = 0; j < srcRect.Height; j++)
                {
                    var srcSample = srcRect.Y + j;
                    var dstSample = dstPosition.Y + j;

                    for (var b = 0; b < src.Bands; b++)
                    {
                        // Byte offsets of the sample in band b; the two cubes may differ in sample
                        // count, so each side uses its own Samples.
                        var dstOffset = (dstSample + b * dst.Samples) * dst.SizeOfBand;
                        var srcOffset = (srcSample + b * src.Samples) * src.SizeOfBand;
                        for (var k = 0; k < src.SizeOfBand; k++)
                        {
                            dstLineData[dstOffset + k] = srcLineData[srcOffset + k];
                        }
                    }
                }

                // Writing the whole line back commits the patched samples; samples outside the
                // block keep dst's values.
                dst[dstLineIndex] = dstLineData;
            }, cts: cts, cancel: cancel);
        }

        /// <summary>
        /// Rotates the cube by a multiple of 90 into a new cube with a fresh GUID name and a cloned
        /// header; other angles throw ArgumentException. The angle is folded into 0-359, so -90
        /// becomes 270 and 450 becomes 90.
        /// </summary>
        public override SPE Rotaion(SPE spe, int angle)
        {
            if (angle % 90 != 0)
            {
                throw new ArgumentException();
            }
            angle = angle % 360;
            angle = angle < 0 ? 360 + angle : angle;
            switch (angle)
            {
                case 0:
                    // 0 degrees copies every line into the new cube unchanged.
                    var speRot0 = new SPE(Guid.NewGuid().ToString(), spe.Hdr.Clone());
                    for (var i = 0; i < spe.Lines; i++)
                    {
                        speRot0[i] = spe[i];
                    }
                    return speRot0;
                case 180:
                    var speRot180 = new SPE(Guid.NewGuid().ToString(), spe.Hdr.Clone());
                    // Reverses the sample order inside each band of one line, in place.
                    void ReverseSamples(byte[] lineData)
                    {
                        for (var b = 0; b < spe.Bands; b++)
                        {
                            var lows = 0;
                            var highs = spe.Samples - 1;
                            while (lows < highs)
                            {
                                var lowSampleOffset = (lows + b * spe.Samples) * spe.SizeOfBand;
                                var highSampleOffset = (highs + b * spe.Samples) * spe.SizeOfBand;
                                // Samples are swapped whole, SizeOfBand bytes at a time, so
                                // multi-byte values keep their byte order.
                                for (var k = 0; k < spe.SizeOfBand; k++)
                                {
                                    (lineData[highSampleOffset + k], lineData[lowSampleOffset + k]) =
                                        (lineData[lowSampleOffset + k], lineData[highSampleOffset + k]);
                                }
                                lows++;
                                highs--;
                            }
                        }
                    }
                    var lowi = 0;
                    var highi = spe.Lines - 1;
                    // 180 degrees: line i swaps with line Lines-1-i, and inside each band sample
                    // order is reversed in both buffers. The loop stops before the middle line.
                    while (lowi < highi)
                    {
                        var lowlineData = spe[lowi];
                        var highlineData = spe[highi];
                        ReverseSamples(lowlineData);
                        ReverseSamples(highlineData);
                        speRot180[highi] = lowlineData;
                        speRot180[lowi] = highlineData;
                        lowi++;
                        highi--;
                    }

                    // For an odd line count the middle line stays in place and only gets its
                    // samples reversed within each band.
                    if (speRot180.Lines % 2 != 0)
                    {
                        var lineIndex = speRot180.Lines / 2;
                        var midlineData = spe[lineIndex];
                        ReverseSamples(midlineData);
                        speRot180[lineIndex] = midlineData;
                    }

                    return speRot180;
                // 270 degrees clockwise in the image (lines across, samples down): lines and
                // samples swap, and sample j of line i comes from sample i of line Lines-1-j. An
                // angle of 90 throws NotSupportedException.
                case 270:
                    var hdrRot270 = spe.Hdr.Clone();
                    // Lines and samples swap in the header, so a 100-line by 40-sample cube
                    // becomes 40 lines by 100 samples.
                    hdrRot270.Lines = spe.Samples;
                    hdrRot270.Samples = spe.Lines;
                    var speRot270 = new SPE(Guid.NewGuid().ToString(), hdrRot270);
                    for (var i = 0; i < speRot270.Lines; i++)
                    {
                        var lineData = new byte[speRot270.SizeOfLine];
                        for (var j = 0; j < speRot270.Samples; j++)
                        {
                            var pointData = spe.GetPointData(spe.Lines - 1 - j, i);
                            for (var b = 0; b < spe.Bands; b++)
                            {
                                // The point data holds one SizeOfBand value per band in band
                                // order; each goes to sample j of band b in the new line.
                                Array.Copy(pointData, b * spe.SizeOfBand, lineData, (j + b * speRot270.Samples) * spe.SizeOfBand, spe.SizeOfBand);
                            }
                        }
                        speRot270[i] = lineData;
                    }
                    return speRot270;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Computes the band covariance over every pixel: ParallelFor pushes each spectrum onto a
        /// queue and one dedicated thread drains it into the incremental accumulator, so Update is
        /// never called concurrently. Progress runs to 0.9 during the scan and reaches 1 at the
        /// end.
        /// </summary>
        public override Matrix<float> GetCovarianceMatrix(SPE spe, int[] supportBands = null,
            Action<float> onProgress = null, CancellationTokenSource cts = null, Action cancel = null)
        {
            // The matrix is sized by the number of bands actually fed in.
            var incCov = new IncrementalCovarianceMatrix(supportBands?.Length ?? spe.Bands);
            var dataQueue = new ConcurrentQueue<float[]>();
            var threadRunning = true;
            var updateThread = new Thread(() =>
            {
                // The consumer keeps going after threadRunning turns false until the queue is
                // empty, so no queued spectrum is skipped.
                while (threadRunning || !dataQueue.IsEmpty)
                {
                    if (dataQueue.TryDequeue(out var spectrum))
                    {
                        incCov.Update(spectrum);
                    }
                    else
                    {
                        // An empty queue while the scan is still running is waited out in 10 ms
                        // steps.
                        Thread.Sleep(10);
                    }
                }
            });
            updateThread.Start();
            spe.ParallelFor(0, 0, spe.Lines, spe.Samples, (x, y, progress, spectrum) =>
            {
                dataQueue.Enqueue(spectrum);
                onProgress?.Invoke(progress * 0.9f);
            }, stepX: 1, stepY: 1, supportBands, cts: cts, cancel: cancel);
            // Set only after ParallelFor returns, when all spectra are queued; Join then waits for
            // the drain before the matrix is computed.
            threadRunning = false;
            updateThread.Join();
            var covrianceMatrix = incCov.ComputeCovariance();
            onProgress?.Invoke(1);
            return covrianceMatrix;
        }

        /// <summary>
        /// Circularly shifts the lines of spe in place through a temporary cube: a positive offset
        /// moves line i to i + offset and wraps the last lines to the front, a negative one moves
        /// lines toward 0 and wraps the first lines to the end.
        /// </summary>
        public override void ShiftX(SPE spe, int offset)
        {
            if (offset == 0)
                return;
            // Positive offsets are reduced modulo Lines, e.g. 130 on 100 lines becomes 30; offset
            // 100 on 100 lines gives remainder 0, stays 100 and copies each line to itself.
            // Negative offsets are left as they are.
            if (offset % spe.Lines > 0)
            {
                offset %= spe.Lines;
            }

            using var tempSpe = new SPE(Guid.NewGuid().ToString(), spe.Hdr.Clone());

            if (offset < 0)
            {
                Parallel.For( 0, spe.Lines + offset, i =>
                {
                    var tempData = spe[i - offset];
                    tempSpe[i] = tempData;
                });
                Parallel.For(0, -offset, i =>
                {
                    var tempData = spe[i];
                    tempSpe[i + offset + spe.Lines] = tempData;
                });
            }
            else if (offset > 0)
            {
                Parallel.For(0, spe.Lines - offset, i =>
                {
                    var tempData = spe[i];
                    tempSpe[i + offset] = tempData;
                });
                Parallel.For(0, offset, i =>
                {
                    var tempData = spe[spe.Lines - 1 - i];
                    tempSpe[offset - 1 - i] = tempData;
                });
            }

            // Lines are written back only after the temporary cube is complete, so no line of spe
            // is overwritten before it has been read.
            Parallel.For(0, spe.Lines, i =>
            {
                var tempData = tempSpe[i];
                spe[i] = tempData;
            });
        }

        /// <summary>
        /// Resamples every pixel spectrum onto the standard wavelength grid and writes a new .spe
        /// and .hdr pair. Quadratic fits of wavelength against sample, one per band and built from
        /// the coefficient sets, give each sample its own wavelengths. For each sample and band,
        /// the two bands bracketing the reference wavelength and an interpolation ratio are
        /// precomputed, and LineBIL applies them line by line through mapped views. hdr describes
        /// the output and must match spe's lines and samples.
        /// </summary>
        public override unsafe void CorrectWavelengthAndSaveSpe(SPE spe, string filename, HDR hdr, List<Coefficient> cofficients, 
            Action<float, bool> onProgress = null, int interval = 10, CancellationTokenSource cts = null, Action cancel = null)
        {
            if (cofficients == null || cofficients.Count < 2)
            {
                throw new ArgumentException("Insufficient wavelength parameters");
            }
            // Exactly one set must be marked standard, and every set needs at least two values.
            if (cofficients.Count(i => i.IsStandard) != 1 || cofficients.Count(i => (i.Values?.Count ?? 0) < 2) > 0)
            {
                throw new ArgumentException("Invalid wavelength parameters");
            }

            if(hdr.Lines != spe.Lines || hdr.Samples!=spe.Samples)
                throw new Exception($"Invalid Hdr Shape: {spe.Lines} * {spe.Samples} -> {hdr.Lines} * {hdr.Samples}");

            var samples = spe.Samples;
            var bands = spe.Bands;

            var sampleWaveLengthsList = new List<SampleWavelengths>();
            float[] fitcurvedWaveLength = null;

            // Length of the wavelength tables: e.g. 480 bands with band binning 1 over a spectrum
            // binning of 2 gives 240; the file's own band count wins if larger.
            var origWaveBand = Math.Max(cofficients[0].Bands * cofficients[0].BandBinning / (int) spe.Hdr.SpectrumBinning.Value, spe.Bands);

            for (var i = 0; i < cofficients.Count; i++)
            {
                var waveLength = PolynomialFitter.GetWaveLength(cofficients[i].Bands, cofficients[i].Values.ToArray(), origWaveBand);
                // Maps the coefficient's sample index onto this file's sample scale, e.g. index
                // 800 with sample binning 1 and space binning 2 gives 400.
                var dSample = cofficients[i].Index * cofficients[i].SampleBinning * 1d / (int)spe.Hdr.SpaceBinning.Value;
                sampleWaveLengthsList.Add(new SampleWavelengths(dSample, waveLength));
                if (cofficients[i].IsStandard)
                {
                    // The standard set's table is the reference grid every output band is
                    // resampled to.
                    fitcurvedWaveLength = waveLength;
                }
            }

            var xSampleArray = new double[sampleWaveLengthsList.Count];
            var yWaveLengthArray = new double[sampleWaveLengthsList.Count];
            var polys = new double[bands][];

            for (var i = 0; i < sampleWaveLengthsList.Count; i++)
            {
                xSampleArray[i] = sampleWaveLengthsList[i].Sample;
            }

            var offsets = new int[bands];
            // When the file holds fewer bands than the tables, each file band is matched to the
            // closest reference entry, passing the previous match as the search start; otherwise
            // bands map one to one.
            if (bands != origWaveBand)
            {
                for (int i = 0, offset = 0; i < bands; i++)
                {
                    offset = PolynomialFitter.FindClosestBand(fitcurvedWaveLength, spe.Hdr.WaveLength[i], offset);
                    offsets[i] = offset;
                }
            }
            else
            {
                for (var i = 0; i < bands; i++)
                {
                    offsets[i] = i;
                }
            }
            for (var i = 0; i < bands; i++)
            {
                for (var index = 0; index < sampleWaveLengthsList.Count; index++)
                {
                    yWaveLengthArray[index] = sampleWaveLengthsList[index].WaveLengths[offsets[i]];
                }
                // Each band gets a degree-2 fit of wavelength over sample position, using one
                // point per coefficient set.
                polys[i] = PolynomialFitter.Fit(xSampleArray, yWaveLengthArray, 2);
            }

            var calibrationWaveLengths = new float[samples][];
            for (var j = 0; j < samples; j++)
            {
                calibrationWaveLengths[j] = new float[bands];
                for (var i = 0; i < bands; i++)
                {
                    // Evaluates the fit at every sample, giving each sample its own wavelength for
                    // each band.
                    calibrationWaveLengths[j][i] = PolynomialFitter.PredictFloat(polys[i], j);
                }
            }

            var offsetsAndRatios = new int[bands * samples * 2];
            var ratios = new double[bands * samples];
            for (var im = 0; im < samples; im++)
            {
                for (int i = 0, offset = 0; i < bands; i++)
                {
                    var originWaveL = fitcurvedWaveLength[offsets[i]];
                    // low and high are this sample's bands whose calibrated wavelengths bracket
                    // the reference one; low seeds the next band's search.
                    var (low, high) = PolynomialFitter.FindClosestBands(calibrationWaveLengths[im], originWaveL, offset);
                    offset = low;
                    double ratio = 1;
                    // Linear position between the two, e.g. 500.0 at low, 502.0 at high and a
                    // target of 500.5 give 0.25; equal bands or a spacing under 0.00001 keep ratio
                    // 1.
                    if (high != low && Math.Abs(calibrationWaveLengths[im][high] - calibrationWaveLengths[im][low]) > 0.00001f)
                        ratio = (originWaveL - calibrationWaveLengths[im][low]) / (calibrationWaveLengths[im][high] - calibrationWaveLengths[im][low]);

                    // Tables follow the BIL element order, sample + band * Samples, with low and
                    // high stored as an adjacent pair.
                    var offsetratioi = im + i * samples;
                    offsetsAndRatios[offsetratioi * 2] = low;
                    offsetsAndRatios[offsetratioi * 2 + 1] = high;
                    ratios[offsetratioi] = ratio;
                }
            }

            // Strips one four-character extension so both output names share the same base.
            if ((filename.EndsWith(".hdr") || filename.EndsWith(".spe")) || filename.EndsWith(".gps"))
                filename = filename.Substring(0, filename.Length - 4);

            var destHdrFilename = $"{filename}.hdr";
            var destFilename = $"{filename}.spe";

            File.Delete(destFilename);
            // Any old data file is deleted and a new one mapped at the header's total size.
            var destRaw = MemoryMappedFile.CreateFromFile(destFilename, FileMode.Create, "tmp", hdr.Size);
            var processedLines = 0;
            var POption = new ParallelOptions {MaxDegreeOfParallelism = Environment.ProcessorCount};
            if (cts != null)
            {
                POption.CancellationToken = cts.Token;
            }

            var bil = new LineBIL();
            try
            {
                Parallel.For(0, spe.Lines, POption, x =>
                {
                    // Source and destination views use the same byte offset, so each line lands at
                    // the same position in the output file.
                    var offset = x * (long) spe.SizeOfLine;
                    var view = spe.Raw.CreateViewStream(offset, spe.SizeOfLine);
                    byte* unsafeSrcRaw = null;
                    view.SafeMemoryMappedViewHandle.AcquirePointer(ref unsafeSrcRaw);
                    unsafeSrcRaw += view.PointerOffset;

                    var viewDest = destRaw.CreateViewStream(offset, hdr.SizeOfLine);
                    byte* unsafeDestRaw = null;
                    viewDest.SafeMemoryMappedViewHandle.AcquirePointer(ref unsafeDestRaw);
                    unsafeDestRaw += viewDest.PointerOffset;

                    // Each line is corrected from the precomputed tables alone, so lines can run
                    // in parallel.
                    bil.CorrectWavelengthPerFrame(unsafeSrcRaw, unsafeDestRaw, offsetsAndRatios, 
                        ratios, spe.Samples, spe.Bands, spe.SizeOfBand, spe.DataType);

                    view.SafeMemoryMappedViewHandle.ReleasePointer();
                    view.Dispose();
                    viewDest.SafeMemoryMappedViewHandle.ReleasePointer();
                    viewDest.Dispose();
                    processedLines++;
                    // Progress is reported as a percentage of lines every interval lines.
                    if (processedLines % interval == 0)
                        onProgress?.Invoke(processedLines * 100.0f / spe.Lines, false);
                });
            }
            catch (OperationCanceledException)
            {
                // Cancellation through cts ends the loop and runs the cancel callback instead of
                // throwing.
                cancel?.Invoke();
            }
            finally
            {
                // The header is saved, completion reported and the map closed even after
                // cancellation or an error.
                hdr.Save(destHdrFilename);
                onProgress?.Invoke(100, true);
                destRaw.Dispose();
            }
        }
    }
}
