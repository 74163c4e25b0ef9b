/*
 * Static helpers for hyperspectral processing. They convert raw signals to reflectance and build
 * per-pixel gain (k) and offset (b) arrays from white and optional black reference captures of
 * point, line or surface type. They also compare spectra, run binary erosion and dilation,
 * interpolate signals at requested wavelengths, and remove a band-range average from raw BIL
 * buffers in place. The LinearEquationFrom* methods all rely on LinearKValue and LinearBValue and
 * return arrays indexed band * samples + sample, the same layout as one BIL line.
 * GetDeductSunlightParams builds the DeductSunlightParam whose IsZeroBands feeds those methods and
 * whose DeductRange drives DeductAverageWithTargetBand. The class holds no static fields, so calls
 * share no state.
 */
using Hyperspectral.Expections;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralProc.BIL;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Single;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Hyperspectral.Tools
{
    public class Calculate
    {
        public class CalculateWavelength
        {
            public float Wavelength { get; set; }
            public float Signal { get; set; }
        }

        /// <summary>
        /// 反射率条纹标定，原始值 - 零辐亮度 / 满辐亮度 * 反射率
        /// </summary>
        /// <param name="origin">原始值</param>
        /// <param name="black">零辐亮度</param>
        /// <param name="white">满辐亮度</param>
        /// <param name="whiteCoefficient">反射率</param>
        /// <returns></returns>
        public static float ReflexCalibration(float origin, float black, float white, float whiteCoefficient)
        {
            // A raw value at or below the dark level returns 0 before any division. Example:
            // origin 300, black 100, white 1100, whiteCoefficient 0.9 gives (200 / 1000) * 0.9 =
            // 0.18.
            if (origin - black <= 0) return 0;
            // Guards the division when the white level is not above the dark level, which would
            // otherwise divide by zero or flip the sign.
            if (white - black <= 0) return 0;

            float res = (origin - black) / (white - black) * whiteCoefficient;

            // The result is clamped to the range 0 to 2, so a computed 2.5 comes back as 2 and any
            // negative result as 0.
            return (float)Math.Min(2, Math.Max(0, res));
        }

        /// <summary>
        /// 反射率线识标定, 原始值 * K + (反射率 - K * 满辐亮度)
        /// </summary>
        /// <param name="origin">原始值</param>
        /// <param name="black">零辐亮度</param>
        /// <param name="blackCoefficient">零辐亮度的反射率</param>
        /// <param name="white">满辐亮度</param>
        /// <param name="whiteCoefficient">满辐亮度的反射率</param>
        /// <returns></returns>
        public static float ReflexCalibration(float origin, float black, float blackCoefficient, float white, float whiteCoefficient, bool isDeductBlack = false)
        {
            // k is the slope of the line through (white, whiteCoefficient) and (black,
            // blackCoefficient). Example: white 1000 maps to 0.9 and black 100 maps to 0.05, so k
            // = -0.85 / -900 ≈ 0.000944 and b = 0.9 - 0.944 ≈ -0.0444. An origin of 100 then gives
            // 0.05 and 1000 gives 0.9.
            var k = LinearKValue(white, whiteCoefficient, black, blackCoefficient);
            var b = LinearBValue(k, white, whiteCoefficient, isDeductBlack, black);

            var res = k * origin + b;
            // The same 0 to 2 clamp as the first overload applies.
            return (float)Math.Min(2, Math.Max(0, res));
        }

        /// <summary>
        /// 反射率实测标定, 原始值 * K + B
        /// </summary>
        /// <param name="origin">原始值</param>
        /// <param name="k">k</param>
        /// <param name="b">b</param>
        /// <returns></returns>
        public static float ReflexCalibration(float origin, float k, float b = 0)
        {
            // k and b are supplied directly by the caller. With the default b of 0 this is a plain
            // gain, still clamped to 0 to 2.
            var res = k * origin + b;
            return (float)Math.Min(2, Math.Max(0, res));
        }

        /// <summary>
        /// 反射率线识标定 -- 计算K值, (黑 - 白) != 0 
        /// </summary>
        /// <param name="blackCoefficient">黑的反射率</param>
        /// <param name="whiteCoefficient">白的反射率</param>
        /// <param name="black">黑</param>
        /// <param name="white">白</param>
        /// <returns></returns>
        private static float LinearKValue(float white, float whiteCoefficient, float black = 0, float blackCoefficient = 0)
        {
            // The argument order is (white, whiteCoefficient, black, blackCoefficient); callers
            // must keep it. With black and blackCoefficient left at 0 the slope reduces to
            // whiteCoefficient / white.
            var _deta = black - white;
            // When the two levels differ by less than 10E-07 (1e-6) the slope is reported as 0
            // instead of dividing. LinearBValue then yields b = whiteCoefficient, so every input
            // maps to that reflectance.
            if (Math.Abs(_deta) < 10E-07) return 0;

            return (blackCoefficient - whiteCoefficient) / _deta;
        }

        /// <summary>
        /// 反射率线识标定 -- 计算B值
        /// </summary>
        /// <param name="k"></param>
        /// <param name="white"></param>
        /// <param name="whiteCoefficient"></param>
        /// <param name="isDeductBlack"></param>
        /// <param name="black"></param>
        /// <returns></returns>
        private static float LinearBValue(float k, float white, float whiteCoefficient, bool isDeductBlack, float black = 0)
        {
            // The offset makes the line pass through (white, whiteCoefficient).
            var b = whiteCoefficient - k * white;
            if (isDeductBlack)
            {
                // With isDeductBlack the line is shifted right by black, so it expects inputs that
                // already had the dark level subtracted. In the example above, b becomes -0.0444 +
                // 0.0944 = 0.05, which equals blackCoefficient, and an input of white - black =
                // 900 maps to 0.9.
                b += k * black;
            }
            return b;
        }

        /// <summary>
        /// 面识标定计算每行的K和b
        /// </summary>
        /// <param name="currentLine">当前获取的行数</param>
        /// <param name="white"></param>
        /// <param name="isDeductBlack">是否减去反射率</param>
        /// <param name="black"></param>
        /// <returns></returns>
        public static (float[] k, float[] b) LinearEquationFromSuface(int currentLine, CorrectionData white, CorrectionData black, bool isDeductBlack, bool[] isZeroBands = null)
        {
            // The black reference is optional. When present it must match the white in samples,
            // bands and interleave, and its type must not compare below Line, so a point black is
            // rejected here.
            if (black != null)
            {
                if (white.Samples != black.Samples)
                    throw new InvalidArgumentsException("The Samples must be equal.");
                if (white.Bands != black.Header.Bands)
                    throw new InvalidArgumentsException("The Bands must be equal.");
                if (black.Header.Type < CorrectionHeader.CorrectionType.Line)
                    throw new InvalidArgumentsException("Inconsistent black calibration type.");
                if (white.Header.SaveType != black.Header.SaveType)
                    throw new InvalidArgumentsException("The SaveType must be equal.");
            }
            // The white must be a surface capture (or a type ordered above it) stored as BIL,
            // because a row of it is read per current line.
            if (white.Header.Type < CorrectionHeader.CorrectionType.Suface)
                throw new InvalidArgumentsException("Inconsistent white calibration type.");
            if (white.Header.SaveType != SpectralFile.EnumInterleave.bil)
                throw new DataTypeExpection("The SaveType must be bil.");

            var bil = new LineBIL();
            // One slot per band and sample of a single line. Bands skipped through isZeroBands
            // keep k = 0 and b = 0, so they calibrate to 0.
            float[] k = new float[white.Bands * white.Samples];
            float[] b = new float[white.Bands * white.Samples];

            var whiteRef = white.Header.ReflexCoefficient;
            var blackRef = black?.Header.ReflexCoefficient;

            // 求线性方程
            float[] whiteData = null;
            float[] blackData = null;

            // 获取白板的一行数据
            if (white.Header.Type == CorrectionHeader.CorrectionType.Suface)
            {
                var whiteLine = Math.Min(white.Lines - 1, currentLine);
                whiteData = white.GetLineData(whiteLine);
            }
            // 获取黑板的一行数据
            if (black != null)
            {
                // A line-type black has only one row, so row 0 serves every current line. A
                // surface black is clamped the same way as the white.
                if (black.Header.Type == CorrectionHeader.CorrectionType.Line) blackData = black.GetLineData(0);
                else if (black.Header.Type == CorrectionHeader.CorrectionType.Suface)
                {
                    var blackLine = Math.Min(black.Lines - 1, currentLine);
                    blackData = black.GetLineData(blackLine);
                }
            }

            // Despite the names, l walks the samples and s walks the bands. cur = s * Samples + l
            // addresses the band-major BIL line that GetLineData returns.
            for (var l = 0; l < white.Samples; l++)
                for (var s = 0; s < white.Bands; s++)
                {
                    if (isZeroBands != null && isZeroBands[s]) continue;
                    var cur = s * white.Samples + l;
                    // Without a black capture the dark level and its reflectance both default to
                    // 0, so k becomes whiteCoefficient / white. Example: white 2000 with
                    // reflectance 0.8 gives k = 0.0004.
                    var blackValue = blackData != null ? blackData[cur] : 0;
                    var blackCoefficient = blackRef != null ? blackRef[s] : 0;
                    k[cur] = LinearKValue(whiteData[cur], whiteRef[s], blackValue, blackCoefficient);
                    // The offset is computed only when a black capture exists; otherwise b stays 0
                    // and the calibration is a pure gain.
                    b[cur] = black == null ? 0 : LinearBValue(k[cur], whiteData[cur], whiteRef[s], isDeductBlack, blackValue);
                }

            return (k, b);
        }

        /// <summary>
        /// 计算线识中间一行
        /// </summary>
        /// <param name="data"></param>
        /// <param name="averageLines"></param>
        /// <returns></returns>
        public static float[] AverageMiddleLineFromSurface(CorrectionData data, int averageLines = 100)
        {
            // When the capture has fewer rows than requested, all rows are used. Example: 40 lines
            // with the default 100 averages all 40.
            averageLines = Math.Min(data.Lines, averageLines);
            float[][] arr = new float[averageLines][];
            // The rows taken are the last averageLines rows, not the middle ones. Example: 300
            // lines and 100 requested reads rows 200 through 299.
            var line = data.Lines - averageLines;
            for (var a = 0; a < averageLines; a++)
            {
                arr[a] = data.GetLineData(a + line);
            }
            // The collected rows are handed to Numbers.ToAverage, and its result is returned as
            // the single representative line used in place of a line capture.
            var avg = Numbers.ToAverage(arr);

            return avg;
        }

        /// <summary>
        /// 面识标定计算每行的K和b
        /// </summary>
        /// <param name="white"></param>
        /// <param name="isDeductBlack">是否减去反射率</param>
        /// <param name="black"></param>
        /// <returns></returns>
        public static (float[] k, float[] b) LinearEquationFromLine(CorrectionData white, CorrectionData black, bool isDeductBlack, bool[] isZeroBands = null)
        {
            // The black checks match the surface variant: samples, bands and interleave must
            // agree, and the black type must not compare below Line.
            if (black != null)
            {
                if (white.Samples != black.Samples)
                    throw new InvalidArgumentsException("The Samples must be equal.");
                if (white.Bands != black.Header.Bands)
                    throw new InvalidArgumentsException("The Bands must be equal.");
                if (black.Header.Type < CorrectionHeader.CorrectionType.Line)
                    throw new InvalidArgumentsException("Inconsistent black calibration type.");
                if (white.Header.SaveType != black.Header.SaveType)
                    throw new InvalidArgumentsException("The SaveType must be equal.");
            }
            // The white must be at least a line capture in BIL layout, because one full line of
            // per-sample values is needed.
            if (white.Header.Type < CorrectionHeader.CorrectionType.Line)
                throw new InvalidArgumentsException("Inconsistent white calibration type.");
            if (white.Header.SaveType != SpectralFile.EnumInterleave.bil)
                throw new DataTypeExpection("The SaveType must be bil.");

            var bil = new LineBIL();
            float[] k = new float[white.Bands * white.Samples];
            float[] b = new float[white.Bands * white.Samples];

            var whiteRef = white.Header.ReflexCoefficient;
            var blackRef = black?.Header.ReflexCoefficient;

            // 求线性方程
            float[] whiteData = null;
            float[] blackData = null;

            // 获取白板的一行数据
            if (white.Header.Type == CorrectionHeader.CorrectionType.Line)
            {
                // A line white contributes its only row. A surface white is reduced to one line by
                // averaging its final rows.
                whiteData = white.GetLineData(0);
            }
            else if(white.Header.Type == CorrectionHeader.CorrectionType.Suface)
            {
                whiteData = AverageMiddleLineFromSurface(white);
            }

            if (black != null)
            {
                // 获取黑板的一行数据
                if (black.Header.Type == CorrectionHeader.CorrectionType.Line) blackData = black.GetLineData(0);
                else if (black.Header.Type == CorrectionHeader.CorrectionType.Suface)
                {
                    // A surface black is reduced the same way, so white and black lines share the
                    // band-major layout indexed by cur below.
                    blackData = AverageMiddleLineFromSurface(black);
                }
            }

            // The loop is identical to the surface variant. Each pixel of a line gets its own k
            // and b, and these are reused for every scanned line.
            for (var l = 0; l < white.Samples; l++)
                for (var s = 0; s < white.Bands; s++)
                {
                    if (isZeroBands != null && isZeroBands[s]) continue;

                    var cur = s * white.Samples + l;
                    var blackValue = blackData != null ? blackData[cur] : 0;
                    var blackCoefficient = blackRef != null ? blackRef[s] : 0;
                    k[cur] = LinearKValue(whiteData[cur], whiteRef[s], blackValue, blackCoefficient);
                    // The offset stays 0 when no black capture is given.
                    b[cur] = black == null ? 0 : LinearBValue(k[cur], whiteData[cur], whiteRef[s], isDeductBlack, blackValue);
                }

            return (k, b);
        }

        /// <summary>
        /// 面识标定计算每行的K和b
        /// </summary>
        /// <param name="white"></param>
        /// <param name="isDeductBlack">是否减去反射率</param>
        /// <param name="black"></param>
        /// <returns></returns>
        public static (float[] k, float[] b) LinearEquationFromPoint(CorrectionData white, CorrectionData black, int samples, bool isDeductBlack, bool[] isZeroBands = null)
        {
            // Only bands and interleave are checked. The output width comes from the samples
            // argument rather than from either capture.
            if (black != null)
            {
                if (white.Bands != black.Header.Bands)
                    throw new InvalidArgumentsException("The Bands must be equal.");
                if (white.Header.SaveType != black.Header.SaveType)
                    throw new InvalidArgumentsException("The SaveType must be equal.");
            }
            if (white.Header.SaveType != SpectralFile.EnumInterleave.bil)
                throw new DataTypeExpection("The SaveType must be bil.");

            var bil = new LineBIL();
            // The arrays hold one entry per band for each of the samples requested. The gain for a
            // band is the same across samples unless a line or surface black varies it.
            float[] k = new float[white.Bands * samples];
            float[] b = new float[white.Bands * samples];

            var whiteRef = white.Header.ReflexCoefficient;
            var blackRef = black?.Header.ReflexCoefficient;

            // 求线性方程
            float[] whiteData = null;
            float[] blackData = null;
            float[] blackLineData = null;

            // 获取白板的一行数据
            if (white.Header.Type == CorrectionHeader.CorrectionType.Point)
            {
                // A point white already holds one value per band, read from position (0, 0).
                whiteData = white.GetPointData(0, 0);
            }
            else if (white.Header.Type == CorrectionHeader.CorrectionType.Line)
            {
                var dat = white.GetLineData(0);
                // A line white is collapsed by bil.AverageToPoint, using samples and Bands for the
                // shape.
                whiteData = bil.AverageToPoint(dat, samples, white.Bands);
            } 
            else if (white.Header.Type == CorrectionHeader.CorrectionType.Suface)
            {
                var dat = AverageMiddleLineFromSurface(white);
                // A surface white is first reduced to a line by averaging its final rows, then
                // collapsed the same way as a line white.
                whiteData = bil.AverageToPoint(dat, samples, white.Bands);
            }

            if (black != null)
            {
                // A point black is indexed per band. A line or surface black keeps its per-sample
                // line in blackLineData.
                if (black.Header.Type == CorrectionHeader.CorrectionType.Point) blackData = black.GetPointData(0, 0);
                else if (black.Header.Type == CorrectionHeader.CorrectionType.Line) blackLineData = black.GetLineData(0);
                else if (black.Header.Type == CorrectionHeader.CorrectionType.Suface) blackLineData = AverageMiddleLineFromSurface(black);
            }

            for (var l = 0; l < samples; l++)
                for (var s = 0; s < white.Bands; s++)
                {
                    if (isZeroBands != null && isZeroBands[s]) continue;

                    // cur uses the samples argument. A line or surface black must therefore
                    // provide at least Bands * samples values in band-major order.
                    var cur = s * samples + l;
                    // A point black takes precedence and is looked up by band. A line or surface
                    // black is looked up by pixel, and with no black the dark level is 0.
                    var blackValue = blackData != null ? blackData[s] : (blackLineData != null ? blackLineData[cur] : 0);
                    var blackCoefficient = blackRef != null ? blackRef[s] : 0;
                    // whiteData is always per band here, whatever the white capture type.
                    k[cur] = LinearKValue(whiteData[s], whiteRef[s], blackValue, blackCoefficient);
                    b[cur] = black == null ? 0 : LinearBValue(k[cur], whiteData[s], whiteRef[s], isDeductBlack, blackValue);
                }

            return (k, b);
        }

        /// <summary>
        /// 余弦相似度
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <returns></returns>
        public static float CosineSimularity(float[] spectrum, float[] _spectrum)
        {
            // Both spectra must have the same length. Each similarity and distance method below
            // applies this check first.
            if (spectrum.Length != _spectrum.Length)
            {
                throw new ArgumentException("Input spectrum must have same length");
            }

            var xy = Enumerable.Range(0, spectrum.Length).Sum(i => spectrum[i] * _spectrum[i]);
            var y = Math.Sqrt(spectrum.Sum(x => x * x));
            var z = Math.Sqrt(_spectrum.Sum(x => x * x));
            // The dot product is divided by the product of the two norms. Example: [1, 0] and [1,
            // 1] give 1 / (1 * 1.414) ≈ 0.707. A zero vector makes the denominator 0, and 0 / 0
            // gives NaN.
            var r = xy / (y * z);

            return (float)r;
        }

        /// <summary>
        /// 欧氏距离
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <returns></returns>
        public static float EuclideanDistance(float[] spectrum, float[] _spectrum)
        {
            if (spectrum.Length != _spectrum.Length)
            {
                throw new ArgumentException("Input spectrum must have same length");
            }
            // This is the square root of the summed squared differences per band. Example: [0, 0]
            // and [3, 4] give 5.
            var r = Math.Sqrt(Enumerable.Range(0, spectrum.Length).Sum(i => Math.Pow(spectrum[i] - _spectrum[i], 2)));
            return (float)r;
        }

        /// <summary>
        /// 马氏距离
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <returns></returns>
        public static float MahalanobisDistance(float[] spectrum, float[] _spectrum)
        {
            if (spectrum.Length != _spectrum.Length)
            {
                throw new ArgumentException("Input spectrum must have same length");
            }

            // The two spectra become two observations (rows) of n bands (columns). The covariance
            // is therefore estimated from these two spectra alone before the matrix overload is
            // called.
            var arr = new float[2, spectrum.Length];
            for (int i = 0; i < spectrum.Length; i++)
            {
                arr[0, i] = spectrum[i];
                arr[1, i] = _spectrum[i];
            }
            var covMat = CovarianceMatrix2(arr);

            return MahalanobisDistance(spectrum, _spectrum, DenseMatrix.OfArray(covMat));
        }

        /// <summary>
        /// 马氏距离
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <param name="covearianceMatrix"></param>
        /// <returns></returns>
        public static float MahalanobisDistance(float[] spectrum, float[] _spectrum, Matrix<float> covearianceMatrix)
        {
            // The covariance must be square and match the spectrum length; otherwise an
            // ArgumentException without a message is thrown.
            if (spectrum.Length != _spectrum.Length || covearianceMatrix.RowCount != covearianceMatrix.ColumnCount || spectrum.Length != covearianceMatrix.RowCount)
                throw new ArgumentException();

            var x = Vector<float>.Build.DenseOfArray(spectrum);
            var y = Vector<float>.Build.DenseOfArray(_spectrum);

            // A Moore-Penrose pseudo-inverse is used rather than a plain inverse, so a singular
            // covariance, such as one built from only two observations, still produces a matrix.
            var inverseCovarianceMatrix = covearianceMatrix.PseudoInverse();
            var xMinusY = x - y;
            // The difference vector d is multiplied as dᵀ Σ⁺ d to give a 1×1 matrix, and the
            // distance is the square root of its only element.
            var product = xMinusY.ToRowMatrix() * inverseCovarianceMatrix * xMinusY.ToColumnMatrix();
            return (float)Math.Sqrt(product[0, 0]);
        }

        /// <summary>
        /// 协方差矩阵
        /// </summary>
        /// <param name="spectrum"></param>
        /// <returns></returns>
        public static Matrix<float> CovarianceMatrix(float[,] spectrum)
        {
            // Rows are observations and columns are bands. The result is a bands × bands sample
            // covariance.
            int rows = spectrum.GetLength(0); // number of observations
            int cols = spectrum.GetLength(1); // number of bands

            var covarianceMatrix = DenseMatrix.Create(cols, cols, 0f);
            double[] means = new double[cols];

            // calculate means for each band
            for (int i = 0; i < cols; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    means[i] += spectrum[j, i];
                }
                // Means are kept in double to limit rounding while summing many observations.
                means[i] /= rows;
            }

            // calculate covariance matrix
            for (int i = 0; i < cols; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < rows; k++)
                    {
                        sum += (spectrum[k, i] - means[i]) * (spectrum[k, j] - means[j]);
                    }
                    // The sum is divided by rows - 1 (the sample covariance). Example:
                    // observations (1, 2) and (3, 6) have means 2 and 4, giving variances 2 and 8
                    // and covariance 4. A single observation divides 0 by 0 and fills the matrix
                    // with NaN.
                    covarianceMatrix[i, j] = (float)(sum / (rows - 1));
                }
            }

            return covarianceMatrix;
        }

        /// <summary>
        /// 协方差矩阵
        /// </summary>
        /// <param name="spectrum"></param>
        /// <returns></returns>
        private static float[,] CovarianceMatrix2(float[,] spectrum)
        {
            // This computes the same as CovarianceMatrix, except that the means are summed in
            // float and a plain array is returned for DenseMatrix.OfArray.
            int rows = spectrum.GetLength(0); // number of observations
            int cols = spectrum.GetLength(1); // number of bands

            // calculate means for each band
            float[] means = new float[cols];
            for (int i = 0; i < cols; i++)
            {
                float sum = 0;
                for (int j = 0; j < rows; j++)
                {
                    sum += spectrum[j, i];
                }
                means[i] = sum / rows;
            }

            // calculate covariance matrix
            float[,] covarianceMatrix = new float[cols, cols];
            for (int i = 0; i < cols; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < rows; k++)
                    {
                        sum += (spectrum[k, i] - means[i]) * (spectrum[k, j] - means[j]);
                    }
                    covarianceMatrix[i, j] = (float)(sum / (rows - 1));
                }
            }

            return covarianceMatrix;
        }

        /// <summary>
        /// 皮尔逊相关系数
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <returns></returns>
        public static float PearsonCorrelation(float[] spectrum, float[] _spectrum)
        {
            if (spectrum.Length != _spectrum.Length)
            {
                throw new ArgumentException("Input spectrum must have same length");
            }

            // Each spectrum is centred on its own mean, so a constant offset between them does not
            // change the result.
            var xMean = spectrum.Average();
            var yMean = _spectrum.Average();

            float numerator = 0;
            float denominatorX = 0;
            float denominatorY = 0;

            for (var i = 0; i < spectrum.Length; i++)
            {
                numerator += (spectrum[i] - xMean) * (_spectrum[i] - yMean);
                denominatorX += (spectrum[i] - xMean) * (spectrum[i] - xMean);
                denominatorY += (_spectrum[i] - yMean) * (_spectrum[i] - yMean);
            }

            // This is the centred products divided by the square root of each centred sum of
            // squares. Example: [1, 2, 3] and [2, 4, 6] give 1. A constant spectrum makes a
            // denominator 0 and the result NaN.
            float rho = (float)(numerator / (Math.Sqrt(denominatorX) * Math.Sqrt(denominatorY)));
            return rho;
        }

        /// <summary>
        /// 光谱信息散度
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <returns></returns>
        public static float SpectralInfomationDivergence(float[] spectrum, float[] _spectrum)
        {
            if (spectrum.Length != _spectrum.Length)
            {
                throw new ArgumentException("Input spectrum must have same length");
            }

            // Each spectrum is normalised to sum 1 so that it can be treated as a probability
            // distribution.
            var sp = spectrum.Sum();
            var sq = _spectrum.Sum();
            // Each band adds p·ln(p/q) + q·ln(q/p), which is (p - q)·ln(p/q). The total is
            // therefore 0 for proportional spectra and grows as they diverge. A zero or negative
            // band value makes the logarithm infinite or NaN.
            var r = Enumerable.Range(0, spectrum.Length).Sum(i => { var p = spectrum[i] / sp; var q = _spectrum[i] / sq; return p * Math.Log(p / q) + q * Math.Log(q / p); });
            return (float)r;
        }

        /// <summary>
        /// 最大似然估计
        /// </summary>
        /// <param name="spectrum"></param>
        /// <param name="_spectrum"></param>
        /// <returns></returns>
        public static float MaximumLikelihoodEstimation(float[] spectrum, float[] _spectrum)
        {
            if (spectrum.Length != _spectrum.Length)
            {
                throw new ArgumentException("Input spectrum must have same length");
            }

            var n = spectrum.Length;
            // A single mean is pooled over both spectra, with 2n values in all, and the division
            // happens in float before the cast to double.
            var mean = (double)((spectrum.Sum() + _spectrum.Sum()) / (2 * n));
            // The variance is the population variance of the pooled 2n values around that shared
            // mean.
            var variance = (spectrum.Select(xi => Math.Pow(xi - mean, 2)).Sum() + _spectrum.Select(yi => Math.Pow(yi - mean, 2)).Sum()) / (2 * n);
            var stddev = Math.Sqrt(variance);
            // The Euclidean distance is scaled by n times the pooled standard deviation. Example:
            // [1, 3] and [3, 1] have mean 2 and stddev 1, distance 2.828 / 2 = 1.414, so the
            // result is 1 - 1.414 = -0.414. Identical spectra return 1, and identical constant
            // spectra give 0 / 0 = NaN.
            var dist = Math.Sqrt(spectrum.Zip(_spectrum, (xi, yi) => Math.Pow(xi - yi, 2)).Sum()) / (n * stddev);
            var r = 1 - dist;
            return (float)r;
        }

        /// <summary>
        /// 侵蚀
        /// </summary>
        /// <param name="data"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="size">kernal的大小</param>
        /// <returns></returns>
        public static byte[] Erode(byte[] data, int imageWidth, int imageHeight, int size)
        {
            // An odd size gives the window a centre pixel, with radius (size - 1) / 2 on each
            // side.
            if (size % 2 == 0) throw new InvalidArgumentsException("必须是单数");
            byte[] kernal = new byte[size * size];
            for (int j = 0; j < size; j++)
                for (int i = 0; i < size; i++)
                {
                    // The structuring element is all ones, so a neighbour matches only when its
                    // byte is exactly 1; 255 and every other nonzero value count as a mismatch.
                    kernal[j * size + i] = 1;
                }

            var kh = size;
            var kw = size;
            var h = imageHeight;
            var w = imageWidth;

            byte[] nd = new byte[h * w];
            var yr = (kh - 1) / 2;
            var xr = (kw - 1) / 2;

            // Each iteration writes only its own output index and reads only the input, so
            // iterations do not interfere.
            Parallel.For(0, nd.Length, i =>
            {
                var x = i % w;
                var y = (i - x) / w;

                // The pixel stays 1 only if every neighbour inside the image equals 1. Neighbours
                // outside the image are skipped, so the image edge does not erode border pixels.
                // Example: with size 3, a single 0 in the 3×3 block around a pixel sets it to 0.
                byte res = 1;
                for (int j = 0; j < kh; j++)
                {
                    var _j = y - yr + j;
                    if (_j < 0 || _j >= h) continue;

                    for (int k = 0; k < kw; k++)
                    {
                        var _k = x - xr + k;
                        if (_k < 0 || _k >= w) continue;

                        if (data[_j * w + _k] != kernal[j * kw + k])
                        {
                            res = 0;
                            break;
                        }
                    }
                    if (res == 0) break;
                }

                nd[y * w + x] = res;
            });

            return nd;
        }

        /// <summary>
        /// 膨胀
        /// </summary>
        /// <param name="data"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="size">kernal的大小</param>
        /// <returns></returns>
        /// <exception cref="InvalidArgumentsException"></exception>
        public static byte[] Dilate(byte[] data, int imageWidth, int imageHeight, int size)
        {
            // Size is checked and the kernel built exactly as in Erode.
            if (size % 2 == 0) throw new InvalidArgumentsException("必须是单数");
            byte[] kernal = new byte[size * size];
            for (int j = 0; j < size; j++)
                for (int i = 0; i < size; i++)
                {
                    kernal[j * size + i] = 1;
                }

            var kh = size; var kw = size;
            if (kh % 2 == 0 || kw % 2 == 0) throw new InvalidArgumentsException("kernal宽高必须是单数");
            var h = imageHeight; var w = imageWidth;

            byte[] nd = new byte[h * w];
            var yr = (kh - 1) / 2;
            var xr = (kw - 1) / 2;

            Parallel.For(0, nd.Length, i =>
            {
                var x = i % w;
                var y = (i - x) / w;

                // The pixel becomes 1 as soon as any neighbour inside the image equals 1, so with
                // size 3 a lone 1 grows into a 3×3 block of ones.
                byte res = 0;
                for (int j = 0; j < kh; j++)
                {
                    var _j = y - yr + j;
                    if (_j < 0 || _j >= h) continue;

                    for (int k = 0; k < kw; k++)
                    {
                        var _k = x - xr + k;
                        if (_k < 0 || _k >= w) continue;
                        if (data[_j * w + _k] == kernal[j * kw + k])
                        {
                            res = 1;
                            break;
                        }
                    }
                    if (res == 1) break;
                }

                nd[y * w + x] = res;
            });

            return nd;
        }

        /// <summary>
        /// 角度距离
        /// </summary>
        /// <param name="vector1"></param>
        /// <param name="vector2"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static float SpectralAngle(float[] vector1, float[] vector2)
        {
            if (vector1.Length != vector2.Length)
                throw new ArgumentException("Vectors must have the same length.");

            double dotProduct = 0;
            double norm1 = 0;
            double norm2 = 0;

            for (int i = 0; i < vector1.Length; i++)
            {
                dotProduct += vector1[i] * vector2[i];
                norm1 += Math.Pow(vector1[i], 2);
                norm2 += Math.Pow(vector2[i], 2);
            }

            norm1 = Math.Sqrt(norm1);
            norm2 = Math.Sqrt(norm2);
            // The cosine of the angle between the vectors is computed from the dot product and
            // norms. Math.Acos turns it into radians between 0 and π. Example: [1, 0] and [0, 1]
            // give π/2 ≈ 1.571. A zero vector gives NaN.
            var res = dotProduct / (norm1 * norm2);
            var r = (float)Math.Acos(res);
            return r;
        }

        /// <summary>
        /// 获取指定波长的信号强度
        /// </summary>
        /// <param name="waveLength">波长与信号强度</param>
        /// <param name="appointWavelength">指定波长</param>
        /// <returns></returns>
        public static float[] GetSignalByAppointWavelength(Dictionary<float, float> waveLength, float[] appointWavelength)
        {
            if (waveLength.Count == 0)
            {
                throw new ArgumentException("waveLength must contain at least two elements.");
            }

            // Keys are sorted once so that bracketing pairs can be found by a linear scan.
            var _waveLengthKey = waveLength.Keys.OrderBy(k => k).ToArray();
            var res = new float[appointWavelength.Length];
            for (var i = 0; i < appointWavelength.Length; i++)
            {
                var _r = appointWavelength[i];
                var x1 = _waveLengthKey.First();
                var x2 = _waveLengthKey.Last();
                // A request below the smallest key takes the first key's signal, and one above the
                // largest key takes the last key's signal. No extrapolation is done.
                if (_r < x1) x2 = x1;
                else if (_r > x2) x1 = x2;
                else
                {
                    for (var j = 0; j < _waveLengthKey.Length - 1; j++)
                    {
                        var k1 = _waveLengthKey[j];
                        var k2 = _waveLengthKey[j + 1];
                        // The first sorted pair whose range contains the request is used, so a
                        // request equal to an interior key falls into the pair that ends at that
                        // key.
                        if (_r >= k1 && _r <= k2)
                        {
                            x1 = k1;
                            x2 = k2;
                            break;
                        }
                    }
                }

                // Equal bounds occur at either clamp or when the dictionary holds a single key;
                // the stored signal is then returned directly.
                if (x1 == x2) { res[i] = waveLength[x1]; continue; }
                // An order-1 fit through the two bracketing points is evaluated at the request.
                // Example: {500: 0.2, 600: 0.4} asked for 550 gives 0.3 on that straight line.
                var polynomialCoefficients = PolynomialFitter.Fit(new double[] { x1, x2 }, new double[] { waveLength[x1], waveLength[x2] }, 1);
                res[i] = (float)PolynomialFitter.Predict(polynomialCoefficients, _r);
            }

            return res;
        }

        /// <summary>
        /// This carries the result of GetDeductSunlightParams. When IsDeduct is false the other
        /// members are not set.
        /// </summary>
        public class DeductSunlightParam
        {
            public bool IsDeduct { get; set; }
            public DeductRange DeductRange { get; set; }
            public bool[] IsZeroBands { get; set; } = null;
        }

        /// <summary>
        /// This is a run of band indices given by its first index and its count.
        /// </summary>
        public class DeductRange
        {
            public DeductRange(int index, int length)
            {
                StartIndex = index;
                Length = length;
            }
            public int StartIndex { get; set; }
            public int Length { get; set; }
        }

        public static DeductSunlightParam GetDeductSunlightParams(int lightType, List<float> waveLength)
        {
            var r = new DeductSunlightParam();
            // Only light type 2 with a wavelength list leads to deduction. Any other input returns
            // a parameter with IsDeduct false, so DeductAverageWithTargetBand does nothing with
            // it.
            if (lightType != 2 || waveLength == null) return r;

            // Min and Max throw on an empty list.
            var min = waveLength.Min();
            var max = waveLength.Max();
            // The list must span below 950 and above 2400. Because some value then exceeds 2400,
            // every FindIndex below finds a match and none returns -1.
            var deduct = min < 950 && max > 2400;
            if (!deduct) return r;
            r.IsDeduct = deduct;
            // The averaged range starts at band 0. Its length is the index of the first wavelength
            // above 950, which for an ascending list is the count of bands at or below 950.
            r.DeductRange = new DeductRange(0, waveLength.FindIndex(i => i > 950));

            // Each zeroed window runs from the first wavelength at or above its lower bound up to,
            // but not including, the first above its upper bound. Example: [900, 940, 960, 1400,
            // 1500, 1800, 2000, 2500] gives range length 2 and zeroes bands 3 and 5.
            var minZero1 = waveLength.FindIndex(i => i >= 1350);
            var maxZero1 = waveLength.FindIndex(i => i > 1450);
            var minZero2 = waveLength.FindIndex(i => i >= 1780);
            var maxZero2 = waveLength.FindIndex(i => i > 1950);
            r.IsZeroBands = new bool[waveLength.Count];
            for (var i = minZero1; i < maxZero1; i++)
            {
                r.IsZeroBands[i] = true;
            }
            for (var i = minZero2; i < maxZero2; i++)
            {
                r.IsZeroBands[i] = true;
            }
            return r;
        }

        /// <summary>
        /// 反射率 - 指定波长范围的反射率
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataType"></param>
        /// <param name="samples"></param>
        /// <param name="bands"></param>
        /// <param name="dsp"></param>
        /// <param name="blackData"></param>
        public static unsafe void DeductAverageWithTargetBand(byte[] data, int dataType, int samples, int bands, Calculate.DeductSunlightParam dsp, float[] blackData)
        {
            // Nothing is changed unless deduction is enabled. DeductRange is only read after this
            // check, since it is unset otherwise.
            if (!dsp.IsDeduct) return;
            var length = data.Length;
            // The dataType code fixes the sample width: 0 and 1 use one byte, 4 uses a four-byte
            // float, and 12 and 14 use an unsigned 16-bit value. Every other code throws when the
            // first value is read.
            switch (dataType)
            {
                case 4:
                    length = data.Length / 4;
                    break;
                case 12:
                case 14:
                    length = data.Length / 2;
                    break;
            }
            // The buffer must hold exactly one BIL line of samples × bands values. blackData, when
            // given, must have the same count and layout.
            if (length != (samples * bands)) throw new ArgumentException("The data length is incorrect");
            if (blackData != null && length != blackData.Length) throw new ArgumentException("The blackData length is incorrect");

            var bandData = new float[bands];
            int start = dsp.DeductRange.StartIndex;
            int rangeEnd = start + dsp.DeductRange.Length;
            int rangeLength = dsp.DeductRange.Length;
            // Pinning the array lets the method read and write the raw values in place through
            // typed pointers.
            fixed (byte* ptr = data)
            {
                for (var s = 0; s < samples; s++)
                {
                    for (var b = 0; b < bands; b++)
                    {
                        // BIL places a sample's band b at s + b * samples. All bands of one sample
                        // are copied into bandData before any of them is overwritten.
                        var _g = s + b * samples;
                        switch (dataType)
                        {
                            case 0:
                            case 1:
                                bandData[b] = ptr[_g];
                                break;
                            case 4:
                                bandData[b] = *((float*)((int*)ptr + _g)); //强转为float类型取测试数据
                                break;
                            case 12:
                            case 14:
                                bandData[b] = *((ushort*)((short*)ptr + _g)); // 强转为u/int16类型取测试数据
                                break;
                            default:
                                throw new ArgumentException($"Not support dataType = {dataType}");
                        }
                        if (blackData != null)
                        {
                            // Dark subtraction clamps at 0, so a noisy dark level never produces
                            // negative signal.
                            bandData[b] -= blackData[_g];
                            if (bandData[b] < 0) bandData[b] = 0;
                        }
                    }
                    float sum = 0;
                    int index = 0;
                    // The range is clipped to the available bands. When it lies outside them,
                    // index stays 0, the average is 0, and only the dark subtraction remains.
                    for (var j = start; j < rangeEnd && j < bands; j++)
                    {
                        sum += bandData[j];
                        index++;
                    }
                    var average = index > 0 ? sum / index : 0;

                    for (var j = 0; j < bands; j++)
                    {
                        var val = bandData[j];
                        var _j = s + j * samples;
                        // Every band of the sample loses the range average, floored at 0. Example:
                        // bands [10, 12, 50] with range start 0 and length 2 average 11 and become
                        // [0, 1, 39]. IsZeroBands is not consulted here.
                        val -= average;
                        if (val < 0) val = 0;
                        // The value is written back in the type it was read in, and the casts to
                        // byte and ushort drop the fractional part.
                        switch (dataType)
                        {
                            case 0:
                            case 1:
                                ptr[_j] = (byte)val;
                                break;
                            case 4:
                                *(((float*)ptr) + _j) = val;
                                break;
                            case 12:
                            case 14:
                                *(((ushort*)ptr) + _j) = (ushort)(val);
                                break;
                        }
                    }
                }
            }
        }

        public static (float k, float b, bool isValid) CalcLinearEquation(float x1, float y1, float x2, float y2)
        {
            // 计算直线的斜率和截距
            if ((x2 - x1) == 0f) return (0f, 0f, false);
            var k = (y2 - y1) / (x2 - x1);
            // The intercept makes the line pass through the first point. Example: (1, 2) and (3,
            // 6) give k = 2 and b = 0.
            var b = y1 - k * x1;

            return (k, b, true);
        }
    }
}
