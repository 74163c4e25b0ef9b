/*
 * Collects helpers for the hyperspectral code: Base64 and AES string conversion, an incremental
 * band covariance accumulator, a 2-D k-means clusterer over integer points, lens calibration
 * tables that round-trip through JSON, in-place per-band gain correction of one raw line buffer,
 * hex formatting of hash bytes, a centred moving average, and pointer access to memory-mapped
 * views. LensAdjustInfo loads and saves through the internal LensCalibrationCoefficient and
 * Coefficients classes. Its Line and Surface dictionaries, together with Bands and Samples, have
 * the shapes that LensCorrection.Line and LensCorrection.Surface read. IncrementalCovarianceMatrix
 * needs its updates before ComputeCovariance, and CreateStream is paired with ReleaseStream.
 */
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Hyperspectral.Tools
{
    /// <summary>
    /// Static string helpers: the Base64 pair only re-encodes text, while the AES pair produces and
    /// consumes Base64 ciphertext.
    /// </summary>
    public class EncryptTool
    {
        public static string Base64Encrypt(string input)
        {
            // Defaults to UTF-8 so that Base64Decrypt(string) restores the same text; for example
            // "hi" becomes the bytes 0x68 0x69 and then "aGk=".
            return Base64Encrypt(input, new UTF8Encoding());
        }

        public static string Base64Encrypt(string input, Encoding encode)
        {
            // The encoding used here must match the one passed to Base64Decrypt, or the decoded
            // text will differ.
            return Convert.ToBase64String(encode.GetBytes(input));
        }

        public static string Base64Decrypt(string input)
        {
            return Base64Decrypt(input, new UTF8Encoding());
        }

        public static string Base64Decrypt(string input, Encoding encode)
        {
            // Convert.FromBase64String throws FormatException for input that is not valid Base64.
            return encode.GetString(Convert.FromBase64String(input));
        }

        /// <summary>
        /// AES算法加密
        /// </summary>
        public static string Encrypt(string plainText, string key)
        {
            using (Aes aes = Aes.Create())
            {
                // The UTF-8 byte count of the key string sets the AES key size; Aes accepts 16, 24
                // or 32 bytes, so 16 ASCII characters select AES-128 and other lengths make this
                // assignment throw.
                aes.Key = Encoding.UTF8.GetBytes(key);
                // Decrypt assigns the same IV, which the pair needs in order to round-trip.
                aes.IV = new byte[16]; // 初始化向量为0
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (var ms = new MemoryStream())
                {
                    // The writer and the CryptoStream are disposed before ms.ToArray() runs, which
                    // flushes the final padded block; reading ms inside this using would miss that
                    // block.
                    using (var cryptoStream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    using (var writer = new StreamWriter(cryptoStream))
                    {
                        writer.Write(plainText);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }

            }
        }

        /// <summary>
        /// AES算法解密
        /// </summary>
        public static string Decrypt(string cipherText, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = new byte[16];
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                // The text is written with StreamWriter's default UTF-8 in Encrypt and read back
                // here; a wrong key or damaged input can surface as a CryptographicException from
                // the padding check.
                using (var ms = new MemoryStream(Convert.FromBase64String(cipherText)))
                using (var cryptoStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(cryptoStream))
                    return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// 协方差矩阵工具
    /// </summary>
    public class IncrementalCovarianceMatrix
    {
        /// <summary>
        /// Running sum per band, used for the mean term of the covariance.
        /// </summary>
        private double[] _sums; // 各波段的累加和
        /// <summary>
        /// Only the upper triangle (j &gt;= i) is filled, holding the sum of
        /// spectrum[i]*spectrum[j] over every sample added.
        /// </summary>
        private double[,] _products; // 协方差累积项
        /// <summary>
        /// ComputeCovariance divides by _count and by _count - 1, so at least two spectra are
        /// needed for a finite result.
        /// </summary>
        private long _count = 0; // 总样本数

        /// <summary>
        /// Only UpdateParallel takes this lock; Update does not.
        /// </summary>
        private readonly object _lockObj=new object();

        /// <summary>
        /// bands fixes the array sizes; a longer spectrum throws IndexOutOfRangeException, and a
        /// shorter one leaves its missing bands untouched.
        /// </summary>
        public IncrementalCovarianceMatrix(int bands)
        {
            _sums = new double[bands];
            _products = new double[bands, bands];
        }

        // 实时添加一个像元光谱
        public void Update(float[] spectrum)
        {
            _count++;
            for (int i = 0; i < spectrum.Length; i++)
            {
                _sums[i] += spectrum[i];
                // Starting j at i accumulates just the upper triangle, and ComputeCovariance
                // mirrors it afterwards.
                for (int j = i; j < spectrum.Length; j++)
                {
                    _products[i, j] += spectrum[i] * spectrum[j];
                }
            }
        }

        /// <summary>
        /// Same accumulation as Update, but done under _lockObj so that concurrent callers apply
        /// each spectrum as a whole; mixing concurrent Update calls with it bypasses the lock.
        /// </summary>
        public void UpdateParallel(float[] spectrum)
        {
            // 使用锁保证线程安全
            lock (_lockObj)
            {
                _count++;
                for (int i = 0; i < spectrum.Length; i++)
                {
                    _sums[i] += spectrum[i];
                    for (int j = i; j < spectrum.Length; j++)
                    {
                        _products[i, j] += spectrum[i] * spectrum[j];
                    }
                }
            }
        }

        // 最终计算协方差矩阵
        public Matrix<float> ComputeCovariance()
        {
            int bands = _sums.Length;
            var covMatrix = MathNet.Numerics.LinearAlgebra.Single.DenseMatrix.Create(bands, bands, 0);


            for (int i = 0; i < bands; i++)
            {
                for (int j = i; j < bands; j++)
                {
                    // Uses the one-pass formula (Σxixj − ΣxiΣxj/n)/(n−1); for one band with
                    // samples 1 and 3: sum 4, product sum 10, meanProduct 16/2 = 8, and the result
                    // is (10 − 8)/1 = 2, the sample variance of {1, 3}.
                    float meanProduct = (float)(_sums[i] * _sums[j] / _count);
                    covMatrix[i, j] = (float)((_products[i, j] - meanProduct) / (_count - 1));
                    // The diagonal is written once; off-diagonal cells are copied to the lower
                    // triangle.
                    if (i != j)
                        covMatrix[j, i] = covMatrix[i, j]; // 协方差矩阵对称
                }
            }

            return covMatrix;
        }
    }

    /// <summary>
    /// Clusters 2-D points with repeated assign-then-average passes, using a distance function
    /// supplied by the caller.
    /// </summary>
    public class KMeans
    {
        /// <summary>
        /// Pairs an input point with the index of its current cluster in the centroid list.
        /// </summary>
        public class DataPoint
        {
            public System.Drawing.Point Point { get; set; }

            public int Index { get; set; }
        }

        /// <summary>
        /// Returns one DataPoint per input point, in input order, labelled with the nearest
        /// centroid from the final assignment pass; the centroids themselves are not returned.
        /// </summary>
        public static List<DataPoint> Cluster(List<System.Drawing.Point> points, int count, int iterations, Func<System.Drawing.Point, System.Drawing.Point, float> calcDistance, Action<float, bool> progress = null, List<System.Drawing.Point> initCentroids = null)
        {
            // At least two clusters and one pass are required.
            if (count < 2 || iterations < 1)
            {
                throw new ArgumentException();
            }
            // Starting centroids must number exactly count; they are copied into a new list, so
            // the caller's list is not changed.
            if (initCentroids != null && initCentroids.Count != count)
            {
                throw new ArgumentException();
            }
            // 偷懒，不验证输入，请保证points中point都大于等于0

            // 转为数据点
            var result = points.Select(v => new DataPoint { Index = 0, Point = v }).ToList();

            // 生成初始中心点
            var centroids = initCentroids != null ? new List<System.Drawing.Point>(initCentroids) : InitCentroids(points, count);
            // Progress is reported about every 1% of points; Math.Max keeps the step at least 1 so
            // that fewer than 100 points do not cause a modulus by zero, and 250 points give a
            // step of 2.
            int progressStep = Math.Max(1, points.Count / 100);
            for (int i = 0; i < iterations; i++)
            {
                // Counts the points handled in this pass and is used only for progress.
                long count1 = 0;
                // 计算获取最近的中心点
                System.Threading.Tasks.Parallel.For(0, result.Count, (k) =>
                {
                    double min = double.MaxValue;
                    int centroidIndex = 0;
                    for (int j = 0; j < centroids.Count; j++)
                    {
                        var current = calcDistance(result[k].Point, centroids[j]);
                        // Only a strictly smaller distance replaces min, so ties keep the lower
                        // centroid index.
                        if (current < min)
                        {
                            min = current;
                            centroidIndex = j;
                        }
                    }

                    // 换类
                    if (centroidIndex != result[k].Index)
                    {
                        result[k].Index = centroidIndex;
                    }
                    // The reported fraction scales the points done by (i + 1)/iterations; with 2
                    // iterations, halfway through pass 0 reports 0.5 × 1/2 = 0.25.
                    if (++count1 % progressStep == 0)
                        progress?.Invoke((float)count1 / result.Count * (i + 1) / iterations, false);
                });
                // The last pass stops after assignment, so the returned labels match the centroids
                // used in that pass.
                if (i == iterations - 1)
                {
                    //如果是最后一次迭代，不需要计算中点
                    break;
                }

                // 获取每个几何的中心点
                for (int j = 0; j < centroids.Count; j++)
                {
                    // 获取当前几何下的点集
                    var list = result.Where(v => v.Index == j).ToList();
                    // A centroid with no members keeps its previous position instead of dividing
                    // by zero.
                    if(list.Count>0)
                    {
                        // 求平均值，获得新的几何中心
                        long x = list.Sum(v => (long)v.Point.X);
                        // Coordinates are summed as long so that many points cannot overflow int;
                        // the integer division truncates, so x values 1 and 2 give 3/2 = 1.
                        long y = list.Sum(v => (long)v.Point.Y);
                        centroids[j] = new System.Drawing.Point((int)(x / list.Count), (int)(y / list.Count));
                    }
                }
            }
            // A final call reports 1 with true to signal completion.
            progress?.Invoke(1, true);
            return result;
        }

        /// <summary>
        /// 初始化中心点
        /// </summary>
        /// <param name="points"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static List<System.Drawing.Point> InitCentroids(List<System.Drawing.Point> points, int count)
        {
            // Picks count points spaced evenly by list position, not by coordinate: 10 points and
            // count 3 give d = 2.5, 5 and 7.5, so indices 2, 5 and 7. An empty list throws on
            // points[0].
            List<System.Drawing.Point> centroids = new List<System.Drawing.Point>();
            for (int i = 0; i < count; i++)
            {
                var d = (float)(i + 1) / (count + 1) * points.Count;

                centroids.Add(points[(int)(d)]);
            }
            return centroids;
        }
    }

    /// <summary>
    /// 校正信息表格
    /// </summary>
    public class LensAdjustInfo
    {
        // 扩展名
        public const string FILE_EXTENSION = ".briretolenstxt";
        /// <summary>
        /// FromFile accepts either extension; the comparison is case-sensitive, so ".TXT" is
        /// rejected.
        /// </summary>
        public const string FILE_EXTENSION2 = ".txt";
        /// <summary>
        /// Maps a band key to a table of rows of per-sample gains, which LensCorrection.Surface
        /// indexes as [line][sample].
        /// </summary>
        public Dictionary<int, float[][]> Surface { get; set; } = new Dictionary<int, float[][]>();
        /// <summary>
        /// Maps a band key to one gain per sample, which LensCorrection.Line reads.
        /// </summary>
        public Dictionary<int, float[]> Line { get; set; } = new Dictionary<int, float[]>();

        public LensAdjustInfo()
        {

        }

        /// <summary>
        /// 从文本中解析
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static LensAdjustInfo FromText(string text)
        {
            var lens = new LensAdjustInfo();

            // Deserializes into the file's shape, then splits each entry into the two dictionaries
            // by Key; a duplicate Key makes Dictionary.Add throw ArgumentException.
            var cali = JsonConvert.DeserializeObject<LensCalibrationCoefficient>(text);
            lens.Bands = cali.Bands;
            lens.Samples = cali.Samples;

            foreach (var item in cali.Coefficients)
            {
                lens.Line.Add(item.Key, item.Value);
                //如果为null，说明没有计算
                if (item.SurfaceValue != null)
                {
                    // Entries without a SurfaceValue get no Surface key, so Surface can hold fewer
                    // keys than Line.
                    lens.Surface.Add(item.Key, item.SurfaceValue);
                }
            }
            return lens;
        }

        public static LensAdjustInfo FromFile(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException(fileName);
            // The check runs only after the existence check, so a missing file reports
            // FileNotFoundException before any extension error.
            var ex = Path.GetExtension(fileName);
            if (ex != FILE_EXTENSION && ex != FILE_EXTENSION2)
                throw new FormatException("文件后缀不正确，应该为\".briretolenstxtor.txt\"");
            string text = File.ReadAllText(fileName);
            return FromText(text);
        }

        public static void Save(string fileName, LensAdjustInfo lens)
        {
            // Writes one entry per Line key, so any Surface entry whose key is not in Line is not
            // saved.
            var calc = new LensCalibrationCoefficient
            {
                Bands = lens.Bands,
                Samples = lens.Samples,
                Coefficients = new List<Coefficients>()
            };
            foreach (var item in lens.Line)
            {
                float[][] surfaceValue;
                // TryGetValue leaves surfaceValue null when the band has no surface table, and
                // FromText reads that back as absent.
                lens.Surface.TryGetValue(item.Key, out surfaceValue);
                calc.Coefficients.Add(new Coefficients
                {
                    Key = item.Key,
                    Value = item.Value,
                    SurfaceValue = surfaceValue
                });
            }
            // Uses default Json.NET settings, so the property names match what FromText
            // deserializes.
            File.WriteAllText(fileName, JsonConvert.SerializeObject(calc));
        }

        /// <summary>
        /// Size of the calibration grid; these values suit the coefficient_band and
        /// coefficient_samples parameters of LensCorrection.
        /// </summary>
        public int Bands { get; set; }
        public int Samples { get; set; }
    }
    /// <summary>
    /// The JSON shape of the calibration file; LensAdjustInfo converts to and from it.
    /// </summary>
    class LensCalibrationCoefficient
    {
        public int Samples { get; set; }
        public int Bands { get; set; }

        public List<Coefficients> Coefficients { get; set; } = new List<Coefficients>();
    }
    /// <summary>
    /// One band's gains: Key is the band, Value holds the per-sample line gains, and SurfaceValue
    /// holds the optional per-line, per-sample table.
    /// </summary>
    class Coefficients
    {
        public int Key { get; set; }
        public float[] Value { get; set; }

        public float[][] SurfaceValue { get; set; }
    }

    public static class LensCorrection
    {
        /// <summary>
        /// 线性矫正
        /// </summary>
        public static unsafe void Line(this byte[] lineData, int dataType, int band, int samples, Dictionary<int, float[]> coefficient, int coefficient_band, int coefficient_samples)
        {
            // lineData holds band rows of samples values each, so element (i, j) is at j +
            // i*samples in units of the value size; each value is multiplied in place by a gain
            // from the calibration band nearest to i.
            var bytePerBand = SizeOfBand(dataType);
            // ratio_band maps data bands onto calibration band numbers; 200 calibration bands over
            // 100 data bands give 2, so data band 10 looks for key 20.
            float ratio_band = (float)coefficient_band / band;
            float ratio_samples = (float)coefficient_samples / samples;
            fixed (byte* ptr1 = lineData)
            {
                if (bytePerBand == 1)
                {
                    for (int i = 0; i < band; i++)
                    {
                        // Sorts every key for each band to find the nearest one; OrderBy is
                        // stable, so ties go to the earlier key, and an empty dictionary makes
                        // First throw InvalidOperationException.
                        int line = coefficient.Keys.OrderBy(v => Math.Abs(v - i * ratio_band)).First();
                        var value = coefficient[line];
                        int max = value.Length - 1;
                        for (int j = 0; j < samples; j++)
                        {
                            // Convert.ToInt32 rounds half to even (2.5 gives 2, 3.5 gives 4), and
                            // the next line clamps the index to the last gain.
                            int value_sample = Convert.ToInt32(j * ratio_samples);
                            value_sample = value_sample > max ? max : value_sample;
                            // Byte results are clamped to 0..255 before narrowing.
                            var current = *(ptr1 + j + i * samples);
                            *(ptr1 + j + i * samples) = (byte)Math.Max(0f, Math.Min(255f, current * value[value_sample]));
                        }
                    }
                }
                else if (bytePerBand == 4)
                {
                    for (int i = 0; i < band; i++)
                    {
                        int line = coefficient.Keys.OrderBy(v => Math.Abs(v - i * ratio_band)).First();
                        var value = coefficient[line];
                        int max = value.Length - 1;
                        for (int j = 0; j < samples; j++)
                        {
                            int value_sample = Convert.ToInt32(j * ratio_samples);
                            value_sample = value_sample > max ? max : value_sample;
                            // Float values are written back as the plain product.
                            var current = *((float*)ptr1 + j + i * samples);
                            *((float*)ptr1 + j + i * samples) = (float)(current * value[value_sample]);
                        }
                    }

                }
                else if (bytePerBand == 2)
                {
                    for (int i = 0; i < band; i++)
                    {
                        int line = coefficient.Keys.OrderBy(v => Math.Abs(v - i * ratio_band)).First();
                        var value = coefficient[line];
                        int max = value.Length - 1;
                        for (int j = 0; j < samples; j++)
                        {
                            int value_sample = Convert.ToInt32(j * ratio_samples);
                            value_sample = value_sample > max ? max : value_sample;
                            // ushort results are clamped to 0..65535 before narrowing.
                            var current = *((ushort*)ptr1 + j + i * samples);
                            *((ushort*)ptr1 + j + i * samples) = (ushort)Math.Max(0f, Math.Min(65535f, current * value[value_sample]));
                        }
                    }
                }
                else
                {
                    throw new Expections.DataTypeExpection();
                }
            }
        }

        /// <summary>
        /// 表面矫正
        /// </summary>
        public static unsafe void Surface(this byte[] lineData, int dataType,int line,int band, int samples, Dictionary<int, float[][]> coefficient, int coefficient_band, int coefficient_samples)
        {
            // Uses the same buffer layout and nearest-band lookup as Line, but each gain comes
            // from the row for the given line of that band's table.
            var bytePerBand = SizeOfBand(dataType);
            float ratio_band = (float)coefficient_band / band;
            float ratio_samples = (float)coefficient_samples / samples;
            fixed (byte* ptr1 = lineData)
            {
                if (bytePerBand == 1)
                {
                    for (int i = 0; i < band; i++)
                    {
                        int target_band = coefficient.Keys.OrderBy(v => Math.Abs(v - i * ratio_band)).First();
                        var value = coefficient[target_band];
                        line = Math.Min(value.GetLength(0) - 1, line);
                        int max = value[line].Length - 1;
                        for (int j = 0; j < samples; j++)
                        {
                            int value_sample = Convert.ToInt32(j * ratio_samples);
                            value_sample = value_sample > max ? max : value_sample;
                            var current = *(ptr1 + j + i * samples);
                            *(ptr1 + j + i * samples) = (byte)(current * value[line][value_sample]);
                        }
                    }
                }
                else if (bytePerBand == 4)
                {
                    for (int i = 0; i < band; i++)
                    {
                        int target_band = coefficient.Keys.OrderBy(v => Math.Abs(v - i * ratio_band)).First();
                        var value = coefficient[target_band];
                        line = Math.Min(value.GetLength(0) - 1, line);
                        int max = value[line].Length - 1;
                        for (int j = 0; j < samples; j++)
                        {
                            int value_sample = Convert.ToInt32(j * ratio_samples);
                            value_sample = value_sample > max ? max : value_sample;
                            var current = *((float*)ptr1 + j + i * samples);
                            *((float*)ptr1 + j + i * samples) = (float)(current * value[line][value_sample]);
                        }
                    }

                }
                else if (bytePerBand == 2)
                {
                    for (int i = 0; i < band; i++)
                    {
                        int target_band = coefficient.Keys.OrderBy(v => Math.Abs(v - i * ratio_band)).First();
                        var value = coefficient[target_band];
                        line = Math.Min(value.GetLength(0) - 1, line);
                        int max = value[line].Length - 1;
                        for (int j = 0; j < samples; j++)
                        {
                            int value_sample = Convert.ToInt32(j * ratio_samples);
                            value_sample = value_sample > max ? max : value_sample;
                            var current = *((ushort*)ptr1 + j + i * samples);
                            *((ushort*)ptr1 + j + i * samples) = (ushort)(current * value[line][value_sample]);
                        }
                    }
                }
                else
                {
                    throw new Expections.DataTypeExpection();
                }
            }
        }

        /// <summary>
        /// Maps a data-type code to bytes per value: codes 0 and 1 give 1, 4 gives 4, 12 and 16
        /// give 2, and any other code throws.
        /// </summary>
        public static int SizeOfBand(int dataType)
        {
            switch (dataType)
            {
                case 0:
                case 1:
                    return 1;
                case 4:
                    return 4;
                case 12:
                case 16:
                    return 2;
                default:
                    throw new Expections.DataTypeExpection();
            }
        }
    }

    /// <summary>
    /// 计算MD5
    /// </summary>
    public static class MD5Ex
    {
        /// <summary>
        /// Formats any byte array as lowercase hex with two characters per byte, so {0x0A, 0xFF}
        /// gives "0aff"; it hashes nothing itself, and a 16-byte MD5 digest yields 32 characters.
        /// </summary>
        public static string ToMd5(this byte[] hashBytes)
        {
            // 将完整哈希转换为字符串
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sb.Append(hashBytes[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 流动窗口均值滤波器
    /// </summary>
    public class MeanFilter
    {
        /// <summary>
        /// Both sides of the window use _windowSize / 2, so an even size behaves like the next odd
        /// size: 4 spans index−2 to index+2.
        /// </summary>
        private readonly int _windowSize;

        public MeanFilter(int windowSize)
        {
            _windowSize = windowSize;
        }

        public float Filter(float[] inputData, int index)
        {
            float average = 0;
            // The window is centred on index and trimmed at the array ends, and the divisor is the
            // trimmed count; size 5 at index 0 of a length-10 array averages elements 0..2 over 3.
            int startIndex = Math.Max(0, index - _windowSize / 2);
            int endIndex = Math.Min(inputData.Length, index + _windowSize / 2 + 1);

            for (int j = startIndex; j < endIndex; j++)
            {
                average += inputData[j];
            }

            return average / (endIndex - startIndex);
        }

        public double Filter(double[] inputData, int index)
        {
            double average = 0;
            // Same centred, trimmed window as the float overload, accumulated in double.
            int startIndex = Math.Max(0, index - _windowSize / 2);
            int endIndex = Math.Min(inputData.Length, index + _windowSize / 2 + 1);


            for (int j = startIndex; j < endIndex; j++)
            {
                average += inputData[j];
            }

            return average / (endIndex - startIndex);
        }
    }

    public static class MemoryMappedFileEx
    {
        /// <summary>
        /// Maps the range and pins a pointer to it; adding PointerOffset moves ptr from the view's
        /// aligned start to the byte at offset, and the pointer stays valid until ReleaseStream.
        /// </summary>
        public static unsafe MemoryMappedViewStream CreateStream(this MemoryMappedFile file, long offset, long length, ref byte* ptr)
        {
            var stream = file.CreateViewStream(offset, length);
            stream.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            ptr += stream.PointerOffset;
            return stream;
        }

        public static void ReleaseStream(this MemoryMappedViewStream stream)
        {
            // ReleasePointer balances AcquirePointer and runs before Dispose.
            stream.SafeMemoryMappedViewHandle.ReleasePointer();
            stream.Dispose();
        }
    }
}
