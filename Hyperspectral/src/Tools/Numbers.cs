/*
 * Numeric and buffer helpers for raw hyperspectral image data. They reinterpret byte buffers as
 * float or ushort samples and back according to a data-type code (0/1 bytes, 4 floats, 12/14
 * 16-bit words), and change bit depth. They also average rows or an image region, split and
 * transpose byte buffers, turn a spectrum into RGB through ColorFormula, and derive an affine
 * matrix from a homography. The methods share no state. The unsafe ones read memory in the
 * machine's native byte order, and To16BitBy12Bit, To16BitBy14Bit and ToConvertBitDepth modify and
 * return the very array they receive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MathNet.Numerics.LinearAlgebra;
using System.Linq;

namespace Hyperspectral.Tools
{
    public static class Numbers
    {
        /// <summary>
        /// Clamps to [0, 255] before the cast, so 300f gives 255, -5f gives 0 and 12.7f truncates
        /// to 12.
        /// </summary>
        public static byte ToByte(this float value) => (byte)Math.Max(Math.Min(255f, value), 0f);

        /// <summary>
        /// Scales each channel so that a value equal to its threshold maps to 255. For example, R =
        /// 50 with threshold 200 gives 50 / 200 * 255 = 63.75, which becomes 63; values above the
        /// threshold saturate at 255.
        /// </summary>
        public static (byte R, byte G, byte B) ToRGB(this (float R, float G, float B) origin, (float R, float G, float B) threshold)
        {
            byte r = ToByte(origin.R / threshold.R * 255.0f);
            byte g = ToByte(origin.G / threshold.G * 255.0f);
            byte b = ToByte(origin.B / threshold.B * 255.0f);
            return (r, g, b);
        }

        /// <summary>
        /// Reinterprets every four bytes as one native-endian float; bytes past the last whole
        /// group of four are ignored, so 10 bytes yield 2 floats.
        /// </summary>
        public static unsafe float[] ToFloat(this byte[] data)
        {
            fixed (byte* dd = data)
            {
                float* dd32 = (float*)dd;
                float[] ff = new float[data.Length / 4];
                for (int i = 0; i < ff.Length; i++)
                {
                    ff[i] = dd32[i];
                }
                return ff;
            }
        }

        /// <summary>
        /// Running mean: given the mean of the values before index i, returns the mean once val is
        /// added as the (i+1)th value. For example, prvAvg 4, val 10, i 2 gives 4 + 6 / 3 = 6, the
        /// mean of two values averaging 4 plus 10.
        /// </summary>
        public static float AverageInc(float prvAvg, float val, int i)
        {
            return prvAvg + (val - prvAvg) / (i + 1);
        }

        /// <summary>
        /// Column-wise mean over jagged rows, where each output column averages only the rows long
        /// enough to reach it, summed in double. Rows {1, 2, 3} and {5} give {3, 2, 3}.
        /// </summary>
        public static float[] ToAverage(this float[][] datas)
        {
            if(datas == null || datas.Length == 0)
                return Array.Empty<float>();

            // The output is as long as the longest row; shorter rows simply stop contributing past
            // their end.
            int maxLength = datas.Select(row => row?.Length ?? 0).Max();
            float[] averages = new float[maxLength];

            for(int col = 0; col < maxLength; col++)
            {
                double sum = 0;
                int count = 0;

                for (int row = 0; row < datas.Length; row++)
                {
                    if (col < datas[row].Length)
                    {
                        sum += datas[row][col];
                        count++;
                    }
                }
                averages[col] = count == 0 ? 0 : (float)(sum / count);
            }
            return averages;
        }

        /// <summary>
        /// Same column-wise averaging for 16-bit samples; the double sum keeps large totals of
        /// ushort values from losing range.
        /// </summary>
        public static float[] ToAverage(this ushort[][] datas)
        {
            if (datas == null || datas.Length == 0)
                return Array.Empty<float>();

            var maxLength = datas.Select(row => row?.Length ?? 0).Max();
            var averages = new float[maxLength];

            for (int col = 0; col < maxLength; col++)
            {
                double sum = 0;
                int count = 0;

                for (int row = 0; row < datas.Length; row++)
                {
                    if (col < datas[row].Length)
                    {
                        sum += datas[row][col];
                        count++;
                    }
                }

                averages[col] = count == 0 ? 0 : (float)(sum / count);
            }

            return averages;
        }

        /// <summary>
        /// Mean over a rectangle of a row-major width×height image; throws when the data length
        /// isn't width * height.
        /// </summary>
        public static float ToAverage(this float[] datas, int width, int height, Rectangle rectangle)
        {
            if (datas == null || datas.Length == 0)
                return 0f;
            if (datas.Length != width * height)
                throw new ArgumentException("数据长度与指定的宽度和高度不匹配");

            // Clipping to the image bounds means a partly outside rectangle averages only its
            // inside pixels, and one fully outside returns 0.
            rectangle = Rectangle.Intersect(rectangle, new Rectangle(0, 0, width, height));
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return 0f;

            float sum = 0f;
            int count = 0;

            for (int y = rectangle.Top; y < rectangle.Bottom; y++)
            {
                for (int x = rectangle.Left; x < rectangle.Right; x++)
                {
                    // With width 4 and rectangle (1, 1, 2, 2) the loops read indices 5, 6, 9 and
                    // 10.
                    int index = y * width + x;

                    sum += datas[index];
                    count++;
                }
            }

            return sum / count;
        }

        /// <summary>
        /// Reinterprets each byte pair as a native-endian ushort; an odd trailing byte is dropped.
        /// </summary>
        public static unsafe ushort[] ToUShort(this byte[] data)
        {
            fixed(byte* dd = data)
            {
                ushort* dd16 = (ushort*)dd;
                ushort[] results = new ushort[data.Length / 2];
                for(int i = 0; i < results.Length; i++) 
                {
                    results[i] = dd16[i];
                }
                return results;
            }
        }

        /// <summary>
        /// Counterpart of ToUShort that copies the ushort array's raw memory, two bytes per element
        /// in native order.
        /// </summary>
        public static byte[] ToByte(this ushort[] data)
        {
            byte[] bytes = new byte[data.Length * 2];
            Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Decodes a raw buffer by data-type code. Codes 0 and 1 turn each byte into one sample, 4
        /// reinterprets the bytes as floats, and 12 and 14 read 16-bit words without shifting, so a
        /// 12-bit value stays within 0..4095. Any other code throws.
        /// </summary>
        public static float[] ToFloat(this byte[] data, int dataType)
        {
            //https://www.flir.com/support-center/iis/machine-vision/application-note/understanding-raw-flir-images/
            //https://www.flir.com/support-center/iis/machine-vision/application-note/parsing-data-using-openimageio-and-flir-machine-vision-camera-formats/
            if(dataType == 0 || dataType == 1)
            {
                return data.Select(v => (float)v).ToArray();
            }
            else if(dataType == 4)
            {
                return ToFloat(data);
            }
            else if(dataType == 12 || dataType == 14)
            {
                var u16 = ToUShort(data);
                var results = new float[u16.Length];
                for (int i = 0; i < results.Length; i++) results[i] = u16[i];
                return results;
            }
            else throw new ArgumentException($"Not support dataType = {dataType}");
        }

        /// <summary>
        /// Encodes floats back to raw bytes using the same codes as ToFloat(byte[], int). For codes
        /// 0/1 and 12/14 each value is cast, which drops the fraction (3.9f becomes 3), and unlike
        /// ToByte(float) there is no clamping.
        /// </summary>
        public static unsafe byte[] ToByte(this float[] data, int dataType)
        {
            switch (dataType)
            {
                case 0:
                case 1:
                    {
                        return data.Select(v => (byte)(v)).ToArray();
                    }
                case 4:
                    {
                        byte[] bytes = new byte[data.Length * 4];
                        fixed (byte* b = bytes)
                        {
                            for (int i = 0; i < data.Length; i++)
                            {
                                *((float*)b + i) = data[i];
                            }
                        }
                        return bytes;
                    }
                case 12:
                case 14:
                    {
                        byte[] bytes = new byte[data.Length * 2];
                        fixed (byte* b = bytes)
                        {
                            for (int i = 0; i < data.Length; i++)
                            {
                                *((ushort*)b + i) = (ushort)data[i];
                            }
                        }
                        return bytes;
                    }
                default: throw new ArgumentException($"Not support dataType = {dataType}");
            }
        }

        /// <summary>
        /// Raw memory copy of the floats, giving the same layout as ToByte with code 4.
        /// </summary>
        public static byte[] ToByteArray(this float[] value)
        {
            byte[] bytes = new byte[value.Length * 4]; // float类型占4字节
            Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Maps a spectrum to RGB bytes by way of XYZ and Lab under D65 with the 10-degree
        /// observer. Only 31 or 43 samples are accepted, 43 being the length Spectrum43Finder
        /// produces.
        /// </summary>
        public static (byte, byte, byte) ToRGB(this float[] spectrum)
        {
            if (spectrum == null)
            {
                throw new ArgumentNullException(nameof(spectrum));
            }

            if (spectrum.Length != 43 && spectrum.Length != 31)
            {
                throw new ArgumentOutOfRangeException(nameof(spectrum));
            }

            if (spectrum.Length == 43)
            {
                // A 43-sample input is copied into a fresh array, so ColorFormula never receives
                // the caller's array.
                float[] newSpec = new float[43];
                Array.Copy(spectrum, 0, newSpec, 0, spectrum.Length);
                spectrum = newSpec;
            }

            if(spectrum.Length == 31)
            {
                // The 31 samples land in slots 4 to 34 of the 43-slot array, leaving slots 0–3 and
                // 35–42 at zero.
                float[] newSpec = new float[43];
                spectrum.CopyTo(newSpec, 4);
                spectrum = newSpec;
            }  

            var (x, y, z) = ColorFormula.Spectrum2XYZ(spectrum, LightSource.D65, Angle.TenDegree);
            var (l, a, b) = ColorFormula.XYZ2LAB(x, y, z, LightSource.D65, Angle.TenDegree);
            return ColorFormula.Lab2RGB(l, a, b);
        }

        /// <summary>
        /// Shifts every 16-bit word left by 4 in place, stretching 12-bit samples to the 16-bit
        /// range (4095 becomes 65520).
        /// </summary>
        public static unsafe byte[] To16BitBy12Bit(this byte[] bytes)
        {
            int dataSize = bytes.Length / 2;
            fixed (byte* b = bytes)
            {
                ushort* b16 = (ushort*)b;
                for (int i = 0; i < dataSize; i++)
                {
                    b16[i] = (ushort)(b16[i] << 4);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Same in-place rescale with a 2-bit shift for 14-bit samples (16383 becomes 65532).
        /// </summary>
        public static unsafe byte[] To16BitBy14Bit(this byte[] bytes)
        {
            int dataSize = bytes.Length / 2;
            fixed (byte* b = bytes)
            {
                ushort* b16 = (ushort*)b;
                for (int i = 0; i < dataSize; i++)
                {
                    b16[i] = (ushort)(b16[i] << 2);
                }
            }
            return bytes;
        }

        /// <summary>
        /// In-place bit-depth change for 16-bit words. It shifts right by obit − nbit when reducing
        /// and left by nbit − obit when increasing, so going from 12 to 8 bits turns 4095 into 255.
        /// All argument checks run before any word changes, and equal depths return the input
        /// untouched.
        /// </summary>
        public static unsafe byte[] ToConvertBitDepth(this byte[] bytes, int obit, int nbit)
        {
            if (obit <= 0 || obit > 16) throw new ArgumentOutOfRangeException("obit", "Bits must be between 1 and 16.");
            if (nbit <= 0 || nbit > 16) throw new ArgumentOutOfRangeException("nbit", "Bits must be between 1 and 16.");
            if (bytes.Length % 2 != 0) throw new ArgumentException("Input array length must be even for 16-bit data.", nameof(bytes));
            if (obit == nbit) return bytes;

            if (obit > nbit)
            {
                int delta = obit - nbit;
                int counts = bytes.Length / 2;

                fixed (byte* p = bytes)
                {
                    ushort* c16 = (ushort*)p;
                    for (int i = 0; i < counts; i++)
                    {
                        c16[i] = (ushort)(c16[i] >> delta);
                    }
                }
            }
            else
            {
                int delta = nbit - obit;
                int counts = bytes.Length / 2;

                fixed (byte* p = bytes)
                {
                    ushort* c16 = (ushort*)p;
                    for (int i = 0; i < counts; i++)
                    {
                        c16[i] = (ushort)(c16[i] << delta);
                    }
                }
            }
            return bytes;
        }

        public static byte[][] ToByteArray(this byte[] source, int chunkSize)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (chunkSize <= 0)
                throw new ArgumentException("Chunk size must be greater than 0.", nameof(chunkSize));

            // 计算需要分割的数量
            int totalLength = source.Length;
            // Rounding up gives the final partial chunk its own slot: 10 bytes with chunkSize 4
            // give chunks of 4, 4 and 2. An empty source yields an empty outer array.
            int chunkCount = (int)Math.Ceiling((double)totalLength / chunkSize);

            // 创建结果数组
            byte[][] chunks = new byte[chunkCount][];

            for (int i = 0; i < chunkCount; i++)
            {
                // 计算当前段的起始位置和长度
                int remaining = totalLength - (i * chunkSize);
                int currentLength = Math.Min(chunkSize, remaining);

                // 创建当前段数组
                byte[] currentChunk = new byte[currentLength];

                // 拷贝源数组的数据到当前段
                Buffer.BlockCopy(source, i * chunkSize, currentChunk, 0, currentLength);

                // 将当前段添加到结果数组
                chunks[i] = currentChunk;
            }

            return chunks;
        }

        /// <summary>
        /// Transposes a row-major image of 3 bytes per pixel into one array per column, each
        /// holding height pixels from top to bottom in the same byte order. Rows are read as
        /// tightly packed width * 3 bytes, so in a width-4 image pixel (column 2, row 1) starts at
        /// byte 1 * 12 + 2 * 3 = 18.
        /// </summary>
        public static byte[][] ToByteArray(this byte[] pixelData, int width, int height)
        {
            byte[][] imageColumns = new byte[width][];

            // 计算每一行的字节数
            int bytesPerRow = width * 3;

            for (int col = 0; col < width; col++)
            {
                imageColumns[col] = new byte[height * 3]; // 每列固定高度 * 3 字节（BGR）

                for (int row = 0; row < height; row++)
                {
                    // 找到当前列的起始字节索引
                    int srcIndex = (row * bytesPerRow) + (col * 3);

                    // 将当前列的字节 BGR 写入目标数组
                    int destIndex = row * 3;
                    imageColumns[col][destIndex] = pixelData[srcIndex];     // B
                    imageColumns[col][destIndex + 1] = pixelData[srcIndex + 1]; // G
                    imageColumns[col][destIndex + 2] = pixelData[srcIndex + 2]; // R
                }
            }

            return imageColumns;
        }

        /// <summary>
        /// Reverses the order of fixed-size elements in place while keeping the bytes inside each
        /// element in their order. With elementSize 2, {1, 2, 3, 4, 5, 6} becomes {5, 6, 3, 4, 1,
        /// 2}; the loop stops when the two cursors meet, so a middle element stays put.
        /// </summary>
        public static void Reverse(this byte[] bytes, int elementSize)
        {
            int start = 0;
            int end = bytes.Length - elementSize;

            while (start < end)
            {
                for (int i = 0; i < elementSize; i++)
                {
                    ref byte vStart = ref bytes[start + i];
                    ref byte vEnd = ref bytes[end + i];

                    // Both bytes are read into locals before either ref is written, so the swap
                    // loses neither value.
                    var lStart = bytes[end + i];
                    var lEnd = bytes[start + i];

                    vStart = lStart;
                    vEnd = lEnd;
                }
                start += elementSize;
                end -= elementSize;
            }
        }

        /// <summary>
        /// 计算裁剪后的单应性矩阵
        /// </summary>
        public static double[] GetCroppedHomographySimple(this double[] h1, int cropX, int cropY)
        {
            // Treats h1 as a row-major 3x3 matrix multiplied on the right by a translation of
            // (cropX, cropY). Only the third column changes, each of its entries becoming that row
            // dotted with (cropX, cropY, 1). Mapping point p of the cropped image then equals
            // mapping p + (cropX, cropY) with the original matrix.
            double[] cropped = (double[])h1.Clone();
            cropped[2] = h1[0] * cropX + h1[1] * cropY + h1[2];
            cropped[5] = h1[3] * cropX + h1[4] * cropY + h1[5];
            cropped[8] = h1[6] * cropX + h1[7] * cropY + h1[8];
            return cropped;
        }

        /// <summary>
        /// 关键点位置映射法：估算仿射变换矩阵
        /// </summary>
        public static double[] CalculateModelTransformFromKeyPoints(this double[] homography, int width, int height)
        {
            // Projects nine sample points (four corners, the centre and four edge midpoints)
            // through the homography, dividing by its projective denominator.
            var points = new List<(double x, double y, double x_, double y_)>();
            var keyPoints = new (double, double)[]
            {
            (0, 0), (width - 1, 0), (width - 1, height - 1), (0, height - 1), // 四角
            (width / 2.0, height / 2.0), (width / 2.0, 0), (width - 1, height / 2.0), // 边中点
            (width / 2.0, height - 1), (0, height / 2.0)
            };

            foreach (var (x, y) in keyPoints)
            {
                double denom = homography[6] * x + homography[7] * y + homography[8];
                double x_ = (homography[0] * x + homography[1] * y + homography[2]) / denom;
                double y_ = (homography[3] * x + homography[4] * y + homography[5]) / denom;
                points.Add((x, y, x_, y_));
            }

            int n = points.Count;

            // 构建线性系统：[x y 1]·[a b tx]^T = x_ 和 [x y 1]·[c d ty]^T = y_
            var A = Matrix<double>.Build.Dense(n * 2, 6);
            var b = Vector<double>.Build.Dense(n * 2);

            // Rows 0..n-1 carry the x equations in columns 0–2 and rows n..2n-1 the y equations in
            // columns 3–5, so the 18x6 system splits into two independent 3-parameter fits.
            for (int i = 0; i < n; i++)
            {
                var (x, y, x_, y_) = points[i];

                A[i, 0] = x;
                A[i, 1] = y;
                A[i, 2] = 1;
                b[i] = x_;

                A[i + n, 3] = x;
                A[i + n, 4] = y;
                A[i + n, 5] = 1;
                b[i + n] = y_;
            }

            // Least-squares solution through the normal equations, (AᵀA)⁻¹Aᵀb.
            Vector<double> result = (A.Transpose() * A).Inverse() * A.Transpose() * b;

            // Packs the fit as a row-major 4x4 matrix [a b 0 tx; c d 0 ty; 0 0 1 0; 0 0 0 1],
            // leaving z unchanged.
            return new double[]
            {
                result[0], result[1], 0, result[2],
                result[3], result[4], 0, result[5],
                0, 0, 1, 0,
                0, 0, 0, 1
            };
        }
    }
}
