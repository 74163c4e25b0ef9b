/*
 * Holds the fields of an ENVI-style text header for a spectral image and converts them to and from
 * text. FromText, reached directly or through FromFile or Clone, splits the text into key = value
 * lines. It parses each known key into a typed property and keeps unrecognised lines verbatim in
 * UnknownFields. ToString writes the fields back in a fixed order through the Append helpers, with
 * the UnknownFields lines last, and Save writes that text to disk. The byte sizes are derived from
 * DataType, Bands, Samples and Lines, and GetLocation maps pixel coordinates through the
 * nine-element CPGpsMatrix, which ReCalculateGeoPoints uses to rebuild GeoPoints.
 */
using Hyperspectral.Expections;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Hyperspectral.SpectralFile
{
    /// <summary>
    /// ENVI格式的Header文件
    /// </summary>
    public class HDR
    {
        /// <summary>
        /// Built with the parameterless NumberFormatInfo constructor, which is culture-independent.
        /// Numbers written through it therefore read back with the InvariantCulture parsing in
        /// FromText whatever the thread's culture is. It is one shared static instance used by the
        /// numeric Append helpers.
        /// </summary>
        private static readonly NumberFormatInfo nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };

        #region 公共属性
        /// <summary>
        /// 样本的个数（宽度）
        /// </summary>
        public int Samples { get; set; }

        /// <summary>
        /// 行数（高度）
        /// </summary>
        public int Lines { get; set; }

        /// <summary>
        /// ENVI文件类型
        /// </summary>
        public string FileType { get; set; } = "ENVI Standard"; // ENVI 标准 

        /// <summary>
        /// 波段个数
        /// </summary>
        public int Bands { get; set; }

        /// <summary>
        /// 头文件块
        /// </summary>
        public int HeaderOffset { get; set; } = 0;

        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; } = 0;

        /// <summary>
        /// 数据排列方式
        /// </summary>
        public EnumInterleave Interleave { get; set; } = EnumInterleave.bil;

        /// <summary>
        /// 传感器类型
        /// </summary>
        public string SensorType { get; set; } = "Unknown";

        /// <summary>
        /// 字节顺序
        /// </summary>
        public int ByteOrder { get; set; } = 0;

        /// <summary>
        /// 起始像素
        /// </summary>
        public int XStart { get; set; } = 0;

        /// <summary>
        /// 起始像素
        /// </summary>
        public int YStart { get; set; } = 0;

        /// <summary>
        /// 每个样本的大小（byte）
        /// </summary>
        public int SizeOfBand
        {
            get
            {
                switch (this.DataType)
                {
                    case 0:
                    case 1:
                        return 1;
                    case 4:
                        return 4;
                    case 12:
                    case 14:
                        return 2;
                }

                // Any other code throws DataTypeExpection, so SizeOfLine, Size and
                // GetActualFrameNumber throw as well for such a header.
                throw new DataTypeExpection();
            }
        }

        /// <summary>
        /// 每行的大小
        /// </summary>
        public int SizeOfLine => this.SizeOfBand * this.Bands * this.Samples;

        /// <summary>
        /// 整个speFile的大小
        /// </summary>
        public long Size => (long)this.SizeOfLine * this.Lines;

        /// <summary>
        /// 波段单位
        /// </summary>
        public Hyperspectral.SpectralFile.EnumWavelengthUnits WavelengthUnits { get; set; } = EnumWavelengthUnits.Nanometers;

        /// <summary>
        /// 默认波段
        /// </summary>
        public uint[] DefaultBands { get; set; } = null;

        /// <summary>
        /// 每个波段的波长
        /// </summary>
        public float[] WaveLength { get; set; } = null;

        /// <summary>
        /// Read from the 'fx model' key and written back only when non-empty, so the empty default
        /// leaves no line in the output.
        /// </summary>
        public string FXModel { get; set; } = string.Empty;

        /// <summary>
        /// Read from the 'sn' key; like FXModel it is written only when non-empty.
        /// </summary>
        public string SN { get; set; } = string.Empty;

        /// <summary>
        /// Parsed from a brace list under 'default thresholds' as invariant-culture floats; entries
        /// that fail to parse stay 0, and a null or empty array is not written.
        /// </summary>
        public float[] DefaultThresholds { get; set; } = null;


        /// <summary>
        /// 反射率调节
        /// </summary>
        public bool? RefAdjust { get; set; } = null;

        /// <summary>
        /// 反射率调节模式
        /// </summary>
        public EnumRefAdjustMode? RefAdjustMode { get; set; } = null;

        /// <summary>
        /// 镜头调节
        /// </summary>
        public bool? LensAdjust { get; set; } = null;

        /// <summary>
        /// 镜头调节模式
        /// </summary>
        public EnumLensAdjustMode? LensAdjustMode { get; set; } = null;

        /// <summary>
        /// 飞行高度
        /// </summary>
        public float? FlightHeight { get; set; } = null;

        /// <summary>
        /// 空间合并倍数
        /// </summary>
        public uint? SpaceBinning { get; set; } = null;

        /// <summary>
        /// 光谱合并倍数
        /// </summary>
        public uint? SpectrumBinning { get; set; } = null;

        /// <summary>
        /// 镜头焦距
        /// </summary>
        public float? FocalLength { get; set; } = null;

        /// <summary>
        /// 采集模式
        /// </summary>
        public EnumMeasureMethod? GrabMethod { get; set; } = null;

        /// <summary>
        /// 行宽
        /// </summary>
        public float? PixelSize { get; set; } = null;

        /// <summary>
        /// 曝光时间
        /// </summary>
        public float? ExposureTime { get; set; } = null;

        /// <summary>
        /// 增益
        /// </summary>
        public float? Gain { get; set; } = null;

        /// <summary>
        /// 是否进行辐照度处理
        /// </summary>
        public bool? IrradianceCalibration { get; set; } = null;

        /// <summary>
        /// 原始的定位矩阵
        /// GeoPoints[0:1]=0,0 原始
        /// GeoPoints[4:5]=0,Lines 添加
        /// GeoPoints[8:9]=Sample,Lines 添加
        /// GeoPoints[12:13]=Sample,0 添加
        /// </summary>
        public double[] GeoPoints { get; set; } = null;

        /// <summary>
        /// 定位度平台求得的单应性矩阵
        /// </summary>
        public double[] CPGpsMatrix { get; set; } = null;
        #endregion

        #region 实例变量

        /// <summary>
        /// 减去参考值
        /// </summary>
        public bool? DeductingDarkCurrent { get; set; } = null;

        /// <summary>
        /// 行反转
        /// </summary>
        public bool LineReverse { get; set; }

        /// <summary>
        /// 样本反转
        /// </summary>
        public bool SampleReverse { get; set; }

        /// <summary>
        /// 波段反转
        /// </summary>
        public bool BandReverse { get; set; }

        /// <summary>
        /// Every header line whose key matches no case in FromText lands here unchanged, and
        /// ToString writes these lines after all known fields, so foreign keys survive a load and
        /// save. Lines for known keys whose value fails to parse are not kept here.
        /// </summary>
        public List<string> UnknownFields { get; set; } = new List<string>();

        #endregion

        #region 公共方法

        /// <summary>
        /// 给定像素坐标，根据卫星像素矩阵  求定位信息
        /// A=(a1x+a2y+a3)/(a7x+a8y+a9)
        ///B=(a4x+a5y+a6)/(a7x+a8y+a9)
        /// </summary>
        /// <param name="hdr">hdr</param>
        /// <param name="x">像素横坐标</param>
        /// <param name="y">像素纵坐标</param>
        /// <returns>Longitude,Latitude</returns>
        public static double[] GetLocation(HDR hdr, double x, double y)
        {
            // Only an array of exactly nine elements is used, read row by row as a 3×3 projective
            // transform; anything else returns null, which callers must check.
            if (hdr.CPGpsMatrix == null || hdr.CPGpsMatrix.Length != 9)
            {
                return null;
            }

            // Both outputs share the same denominator, built from the third matrix row. For the
            // identity matrix {1,0,0,0,1,0,0,0,1} with x = 3 and y = 4, the denominator is 1 and
            // the result is [3, 4]. A zero denominator gives infinity or NaN under double
            // arithmetic rather than an exception.
            double[] result = new double[2] {
                (hdr.CPGpsMatrix[0] * x + hdr.CPGpsMatrix[1] * y + hdr.CPGpsMatrix[2]) / (hdr.CPGpsMatrix[6] * x + hdr.CPGpsMatrix[7] * y + hdr.CPGpsMatrix[8]),
                (hdr.CPGpsMatrix[3] * x + hdr.CPGpsMatrix[4] * y + hdr.CPGpsMatrix[5]) / (hdr.CPGpsMatrix[6] * x + hdr.CPGpsMatrix[7] * y + hdr.CPGpsMatrix[8]) };
            return result;
        }

        /// <summary>
        /// Builds a sixteen-value GeoPoints array for an image of linesTarget by samplesTarget
        /// pixels from the four corner locations that GetLocation returns.
        /// </summary>
        public static double[] ReCalculateGeoPoints(HDR hdr, int linesTarget, int samplesTarget)
        {
            // If CPGpsMatrix is null or does not have nine entries, GetLocation returns null and
            // the indexing below throws NullReferenceException.
            double[] pointBL = GetLocation(hdr, 0, 0);
            double[] pointEL = GetLocation(hdr, linesTarget - 1, 0);
            double[] pointER = GetLocation(hdr, linesTarget - 1, samplesTarget - 1);
            double[] pointBR = GetLocation(hdr, 0, samplesTarget - 1);

            // Each group of four holds pixel column, pixel row, and then the location with its two
            // components swapped, result[1] before result[0]. The groups follow the corner order
            // of the GeoPoints layout. For linesTarget 100 and samplesTarget 50 the pixel pairs
            // are (0,0), (0,99), (49,99) and (49,0).
            return new double[] {
                    0,0,pointBL[1],pointBL[0],
                    0,linesTarget-1,pointEL[1],pointEL[0],
                    samplesTarget-1,linesTarget-1,pointER[1],pointER[0],
                    samplesTarget-1,0,pointBR[1],pointBR[0],
                };
        }
        #endregion

        /// <summary>
        /// A deep copy made by writing the header to text and parsing it again, so only fields that
        /// survive a text round trip are copied.
        /// </summary>
        public HDR Clone()
        {
            // Keys that FromText does not recognise come back through UnknownFields. The
            // description line is dropped while parsing and then regenerated by ToString.
            return HDR.FromText(this.ToString());
        }

        public override string ToString()
        {
            return HDR.ToString(this);
        }

        public void Save(string filename)
        {
            // Delegates to the static Save, which overwrites any existing file.
            Save(filename, this);
        }

        #region static
        /// <summary>
        /// 加载hdr
        /// </summary>
        /// <param name="text">hdr文件的内容</param>
        /// <returns>hdr实例</returns>
        public static HDR FromText(string text)
        {
            // A brace value spread over several lines is joined into one line first.
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\{[^}]*\}", m => m.Value.Replace("\r\n", " ").Replace("\n", " "));
            // Starts from the property defaults, so a key that is absent from the text, or whose
            // value fails to parse, keeps its default. For example Interleave stays bil and the
            // nullable fields stay null.
            HDR hdr = new HDR();
            // Splits on "\n" and then trims a trailing '\r', so both LF and CRLF files parse the
            // same way.
            IEnumerable<string> hdrLines = text.Split(new string[] { "\n", "\n\r" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.TrimEnd('\r'));
            foreach (string item in hdrLines)
            {
                // Lines without '=' are skipped, which drops the leading 'ENVI' line and any blank
                // lines.
                if (string.IsNullOrEmpty(item) || !item.Contains("="))
                {
                    continue;
                }

                // The key is the text before the first '=' and the value is the text between the
                // first and second '='. Anything after a second '=' does not reach the typed
                // property.
                string[] arr = item.Split('=');
                if (arr.Length < 2)
                {
                    continue;
                }

                // Keys are matched exactly and case-sensitively against the cases below.
                // 'Samples', or 'data  type' with two spaces, would fall through to UnknownFields.
                string field = arr[0].Trim();

                string value = arr[1].Trim();
                switch (field)
                {
                    // The description value is discarded, and ToString always writes its own fixed
                    // description line.
                    case "description":
                        continue;
                    // For integer keys, a value that int.TryParse rejects leaves the property
                    // unchanged and the line is kept nowhere.
                    case "samples":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.Samples = result;
                            }
                        }
                        continue;
                    case "lines":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.Lines = result;
                            }
                        }
                        continue;
                    case "bands":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.Bands = result;
                            }
                        }
                        continue;
                    case "header offset":
                        {
                            if (Int32.TryParse(value, out int result))
                            {
                                hdr.HeaderOffset = result;
                            }
                        }
                        continue;

                    case "file type":
                        hdr.FileType = value.ToString();
                        continue;
                    case "data type":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.DataType = result;
                            }
                        }
                        continue;
                    case "interleave":
                        {
                            // Enum.TryParse here is case-sensitive, so 'bil' matches but 'BIL'
                            // does not and the default stays. A numeric string is also accepted as
                            // that underlying value.
                            if (Enum.TryParse<EnumInterleave>(value.ToString(), out EnumInterleave result))
                            {
                                hdr.Interleave = result;
                            }
                        }
                        continue;
                    case "sensor type":
                        hdr.SensorType = value.ToString();
                        continue;
                    case "byte order":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.ByteOrder = result;
                            }
                        }
                        continue;
                    case "x start":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.XStart = result;
                            }
                        }
                        continue;
                    case "y start":
                        {
                            if (int.TryParse(value, out int result))
                            {
                                hdr.YStart = result;
                            }
                        }
                        continue;
                    // Brace lists are split on commas after the outer braces are removed, so the
                    // array length equals the number of entries, and entries that fail to parse
                    // stay 0. For '{}' the split yields one empty entry, so DefaultBands becomes a
                    // one-element array holding 0.
                    case "default bands":
                        {
                            string[] bands = value.TrimStart('{').TrimEnd('}').Split(',');
                            hdr.DefaultBands = new uint[bands.Length];
                            for (int i = 0; i < bands.Length; i++)
                            {
                                if (uint.TryParse(bands[i], out uint result))
                                {
                                    hdr.DefaultBands[i] = result;
                                }
                            }
                        }
                        continue;
                    case "default thresholds":
                        {
                            string[] thresholds = value.TrimStart('{').TrimEnd('}').Split(',');
                            hdr.DefaultThresholds = new float[thresholds.Length];
                            for (int i = 0; i < thresholds.Length; i++)
                            {
                                if (float.TryParse(thresholds[i],NumberStyles.Float,CultureInfo.InvariantCulture,out float result))
                                {
                                    hdr.DefaultThresholds[i] = result;
                                }
                            }
                        }
                        continue;
                    case "wavelength units":
                        {
                            if (Enum.TryParse<EnumWavelengthUnits>(value.ToString(), out EnumWavelengthUnits result))
                            {
                                hdr.WavelengthUnits = result;
                            }
                        }
                        continue;
                    case "wavelength":
                        {
                            // Values are parsed with the invariant culture, so '400.5' reads as
                            // 400.5 even when the current culture uses a comma. Entries that fail
                            // become 0.0, which keeps one element per listed entry.
                            string[] waveLength = value.Trim('{', '}').Split(',');
                            hdr.WaveLength = new float[waveLength.Length];
                            for (int i = 0; i < waveLength.Length; i++)
                            {
                                if (float.TryParse(waveLength[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float wlength))
                                {
                                    hdr.WaveLength[i] = wlength;
                                }
                                else
                                {
                                    hdr.WaveLength[i] = 0.0f;
                                }
                            }
                        }
                        continue;
                    case "lens adjust":
                        {
                            // bool.TryParse accepts 'True' or 'False' in any letter case, matching
                            // what ToString writes; any other text leaves LensAdjust null.
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.LensAdjust = result;
                            }
                        }
                        continue;
                    case "lens adjust mode":
                        {
                            if (Enum.TryParse<EnumLensAdjustMode>(value.ToString(), out EnumLensAdjustMode result))
                            {
                                hdr.LensAdjustMode = result;
                            }
                        }
                        continue;
                    case "ref adjust":
                        {
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.RefAdjust = result;
                            }
                        }
                        continue;
                    case "ref adjust mode":
                        {
                            if (Enum.TryParse<EnumRefAdjustMode>(value.ToString(), out EnumRefAdjustMode result))
                            {
                                hdr.RefAdjustMode = result;
                            }
                        }
                        continue;
                    case "grab method":
                        {
                            if (Enum.TryParse<EnumMeasureMethod>(value.ToString(), out EnumMeasureMethod result))
                            {
                                hdr.GrabMethod = result;
                            }
                        }
                        continue;
                    case "irradiance calibration":
                        {
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.IrradianceCalibration = result;
                            }
                        }
                        continue;
                    case "deducting dark current":
                        {
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.DeductingDarkCurrent = result;
                            }
                        }
                        continue;
                    case "fx model":
                        hdr.FXModel = value;
                        continue;
                    case "sn":
                        hdr.SN = value;
                        continue;
                    case "exposure time":
                        {
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                            {
                                hdr.ExposureTime = result;
                            }
                        }
                        continue;
                    case "gain":
                        {
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                            {
                                hdr.Gain = result;
                            }
                        }
                        continue;
                    case "geo points":
                        {
                            // Parsed element by element into doubles, with 0.0 in place of any
                            // entry that fails, so the array length equals the number of
                            // comma-separated entries.
                            string[] gps = value.Trim('{', '}').Split(',');
                            hdr.GeoPoints = new double[gps.Length];
                            for (int i = 0; i < gps.Length; i++)
                            {
                                if (double.TryParse(gps[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double gpsData))
                                {
                                    hdr.GeoPoints[i] = gpsData;
                                }
                                else
                                {
                                    hdr.GeoPoints[i] = (double)0.0;
                                }
                            }
                        }
                        continue;
                    case "cp gps matrix":
                        {
                            // The length follows the entry count, and GetLocation uses the matrix
                            // only when it has exactly nine entries.
                            string[] matrix = value.Trim('{', '}').Split(',');
                            hdr.CPGpsMatrix = new double[matrix.Length];
                            for (int i = 0; i < matrix.Length; i++)
                            {
                                if (double.TryParse(matrix[i], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double gpsData))
                                {
                                    hdr.CPGpsMatrix[i] = gpsData;
                                }
                                else
                                {
                                    hdr.CPGpsMatrix[i] = (double)0.0;
                                }
                            }
                        }
                        continue;
                    case "flight height":
                        {
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                            {
                                hdr.FlightHeight = result;
                            }
                        }
                        continue;
                    case "pixel size":
                        {
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                            {
                                hdr.PixelSize = result;
                            }
                        }
                        continue;
                    case "focal length":
                        {
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                            {
                                hdr.FocalLength = result;
                            }
                        }
                        continue;
                    case "space binning":
                        {
                            // With NumberStyles.Float, an integer type accepts a decimal point or
                            // exponent only when the value is whole. So '2' and '2.0' give 2,
                            // while '2.5' or '-1' fails and leaves SpaceBinning null.
                            if (uint.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out uint result))
                            {
                                hdr.SpaceBinning = result;
                            }
                        }
                        continue;
                    case "spectrum binning":
                        {
                            if (uint.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out uint result))
                            {
                                hdr.SpectrumBinning = result;
                            }
                        }
                        continue;
                    case "line reverse":
                        {
                            // Unlike the nullable flags, the three reverse flags are plain bools,
                            // so an unparsable value leaves false and ToString always writes them.
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.LineReverse = result;
                            }
                        }
                        continue;
                    case "sample reverse":
                        {
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.SampleReverse = result;
                            }
                        }
                        continue;
                    case "band reverse":
                        {
                            if (bool.TryParse(value, out bool result))
                            {
                                hdr.BandReverse = result;
                            }
                        }
                        continue;
                }

                // Reached only by lines whose key matched no case above. The whole line is stored
                // with only its trailing '\r' removed, so its original spacing is kept.
                hdr.UnknownFields.Add(item);
            }

            return hdr;
        }

        /// <summary>
        /// Assigns the parsed value only when Int32.TryParse succeeds, leaving the referenced
        /// variable as it was otherwise.
        /// </summary>
        private static void SetIntProperty(ref int property, string value)
        {
            int intValue;
            if (Int32.TryParse(value, out intValue))
            {
                property = intValue;
            }
        }

        /// <summary>
        /// 加载hdr
        /// </summary>
        /// <param name="fileName">hdr文件名</param>
        /// <returns>hdr实例</returns>
        public static HDR FromFile(string fileName)
        {
            // The existence check comes first, so a missing file reports FileNotFoundException
            // even when its extension is also wrong.
            if (!File.Exists(fileName))
                throw new FileNotFoundException("文件不存在");

            // The extension comparison is case-sensitive, so 'image.HDR' is rejected with
            // FormatException.
            if (Path.GetExtension(fileName) != ".hdr")
                throw new FormatException("文档格式错误");

            // File.ReadAllText honours a byte order mark if present and otherwise reads UTF-8,
            // which matches the BOM-less UTF-8 that Save writes.
            return HDR.FromText(File.ReadAllText(fileName));
        }

        /// <summary>
        /// 导出hdr文本
        /// </summary>
        /// <param name="hdr">hdr实例</param>
        public static string ToString(HDR hdr)
        {
            StringBuilder sb = new StringBuilder();
            // The text starts with the fixed 'ENVI' marker and a fixed description line; neither
            // is stored in a property.
            sb.AppendLine("ENVI");
            sb.AppendLine("description = {File Imported into ENVI.}");
            // Plain scalar fields are written every time, even when they still hold their
            // defaults, in this fixed order.
            AppendField(sb, "samples", hdr.Samples);
            AppendField(sb, "lines", hdr.Lines);
            AppendField(sb, "bands", hdr.Bands);
            AppendField(sb, "header offset", hdr.HeaderOffset);
            AppendField(sb, "file type", hdr.FileType);
            AppendField(sb, "data type", hdr.DataType);
            AppendField(sb, "interleave", hdr.Interleave);
            AppendField(sb, "sensor type", hdr.SensorType);
            AppendField(sb, "byte order", hdr.ByteOrder);
            AppendField(sb, "x start", hdr.XStart);
            AppendField(sb, "y start", hdr.YStart);
            // The three reverse flags are written as 'True' or 'False', which bool.TryParse reads
            // back.
            AppendField(sb, "line reverse", hdr.LineReverse);
            AppendField(sb, "sample reverse", hdr.SampleReverse);
            AppendField(sb, "band reverse", hdr.BandReverse);

            // Array fields appear only when non-null and non-empty, nullable fields only when they
            // hold a value, and FXModel and SN only when non-empty. A freshly constructed HDR
            // therefore writes none of these fields.
            AppendArrayField(sb, "default bands", hdr.DefaultBands);
            AppendArrayField(sb, "default thresholds", hdr.DefaultThresholds);
            AppendField(sb, "wavelength units", hdr.WavelengthUnits);
            AppendArrayField(sb, "wavelength", hdr.WaveLength);
            AppendNullableField(sb, "lens adjust", hdr.LensAdjust);
            AppendNullableField(sb, "lens adjust mode", hdr.LensAdjustMode);
            AppendNullableField(sb, "ref adjust", hdr.RefAdjust);
            AppendNullableField(sb, "ref adjust mode", hdr.RefAdjustMode);
            // grab method is written here and read back by FromText.
            AppendNullableField(sb, "grab method", hdr.GrabMethod);
            AppendNullableField(sb, "flight height", hdr.FlightHeight);
            AppendNullableField(sb, "pixel size", hdr.PixelSize);
            AppendNullableField(sb, "space binning", hdr.SpaceBinning);
            AppendNullableField(sb, "spectrum binning", hdr.SpectrumBinning);
            AppendNullableField(sb, "focal length", hdr.FocalLength);
            AppendNonEmptyField(sb, "fx model", hdr.FXModel);
            AppendNonEmptyField(sb, "sn", hdr.SN);
            AppendNullableField(sb, "exposure time", hdr.ExposureTime);
            AppendNullableField(sb, "irradiance calibration", hdr.IrradianceCalibration);
            AppendNullableField(sb, "deducting dark current", hdr.DeductingDarkCurrent);
            AppendNullableField(sb, "gain", hdr.Gain);
            AppendArrayField(sb, "geo points", hdr.GeoPoints);
            AppendArrayField(sb, "cp gps matrix", hdr.CPGpsMatrix);

            // Unknown lines go last, in the order they were read.
            foreach (string item in hdr.UnknownFields)
                sb.AppendLine(item);

            return sb.ToString();
        }

        private static void AppendField(StringBuilder sb, string key, object value)
        {
            // string.Format with nfi writes numbers with a period as the decimal separator, enum
            // values by name (Interleave as 'bil') and bools as 'True' or 'False'. FromText parses
            // each of these forms back.
            string valueString = string.Format(nfi, "{0}", value);
            sb.AppendLine($"{key} = {valueString}");
        }

        private static void AppendNullableField<T>(StringBuilder sb, string key, T? value) where T : struct
        {
            // A null value writes no line, so the key is absent and FromText leaves the property
            // null when the text is read back.
            if (value != null)
            {
                string valueString = string.Format(nfi, "{0}", value.Value);
                sb.AppendLine($"{key} = {valueString}");
            }
        }

        private static void AppendNonEmptyField(StringBuilder sb, string key, string value)
        {
            // Null or empty strings produce no line; other strings are written as they are,
            // without formatting.
            if (!string.IsNullOrEmpty(value))
                sb.AppendLine($"{key} = {value}");
        }

        private static void AppendArrayField<T>(StringBuilder sb, string key, T[] array)
        {
            // A null or empty array writes no line, so it reads back as null rather than as an
            // empty array.
            if (array == null || array.Length == 0)
                return;

            nfi.NumberDecimalSeparator = ".";
            // Each element is formatted through nfi and the results are joined with commas.
            string[] strArray = Array.ConvertAll(array, x => string.Format(nfi, "{0}", x));
            // The tripled braces in the interpolated string each produce one literal brace. For
            // WaveLength {400.5, 401.25} the line is 'wavelength = {400.5,401.25}'.
            sb.AppendLine($"{key} = {{{string.Join(",", strArray)}}}");
        }

        /// <summary>
        /// 导出hdr保存到txt中
        /// </summary>
        /// <param name="hdr">hdr实例</param>
        /// <param name="fileName">hdr文件名</param>
        public static void Save(string fileName, HDR hdr)
        {

            try
            {
                // The false append flag overwrites any existing file, and UTF8Encoding(false)
                // writes no byte order mark.
                using (StreamWriter sw = new StreamWriter(fileName, false, new UTF8Encoding(false)))
                {
                    string hdrText = hdr.ToString();
                    sw.Write(hdrText);
                }

            }
            catch (Exception ecp)
            {
                // The message goes to standard error, and 'throw;' rethrows the same exception
                // with its stack trace, so callers still see the failure.
                Console.Error.WriteLine($"保存文件时发生错误: {ecp.Message}");
                throw;
            }
        }

        /// <summary>
        /// 根据文件大小计算实际帧数
        /// </summary>
        /// <param name="speSize">文件大小</param>
        /// <returns>实际帧数</returns>
        public int GetActualFrameNumber(long speSize)
        {
            // Integer division drops a partial trailing line: with SizeOfLine 384000 and speSize
            // 1000000 the result is 2. The division throws DivideByZeroException when SizeOfLine
            // is 0, for example when Bands or Samples is 0. SizeOfLine throws DataTypeExpection
            // for an unknown DataType.
            return (int)(speSize / this.SizeOfLine);
        }

        #endregion
    }
}
