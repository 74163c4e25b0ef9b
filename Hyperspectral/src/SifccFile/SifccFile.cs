/*
 * Reads and writes a text file of device identity fields and coefficient blocks, kept on disk in
 * encrypted form through EncryptTool. FromFile checks the extension, decrypts the whole file and
 * passes the text to FromText, which reads key = value lines. ToString builds the same lines and
 * returns them encrypted, and Save writes that encrypted text to disk. Each coefficient block
 * begins with a coefficient.samples line and the following coefficient.* lines fill in that block,
 * so the order of the lines carries the structure.
 */
using Hyperspectral.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Hyperspectral.SifccFile
{
    /// <summary>
    /// Pairs a sample value with its list of wavelengths; both stay settable after construction.
    /// </summary>
    internal class SampleWavelengths
    {
        public SampleWavelengths(double samlpe, float[] waveLengths)
        {
            Sample = samlpe;
            WaveLengths = waveLengths;
        }
        public double Sample { get; set; }
        public float[] WaveLengths { get; set; }
    }

    /// <summary>
    /// 系数
    /// </summary>
    public class Coefficient
    { 
        /// <summary>
        /// 样本的波段数量
        /// </summary>
        public int Samples { get; set; }
        /// <summary>
        /// 样本拼合值
        /// </summary>
        public int SampleBinning { get; set; }
        /// <summary>
        /// 波段数量
        /// </summary>
        public int Bands { get; set; }
        /// <summary>
        /// 波段拼合值
        /// </summary>
        public int BandBinning { get; set; }
        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 是否为标准系数
        /// </summary>
        public bool IsStandard { get; set; } = false;
        /// <summary>
        /// 系数值
        /// </summary>
        public List<float> Values { get; set; }
    }

    /// <summary>
    /// sifcc文件的操作类
    /// </summary> 
    public class BrireToSifcc 
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public int Version { get; set; } = 1;

        /// <summary>
        /// 显示型号
        /// </summary>
        public string DisplayModel { get; set; }

        /// <summary>
        /// 设备代码
        /// </summary>
        public int DeviceCode { get; set; }

        /// <summary>
        /// 分光计的编号
        /// </summary>
        public string InternalSN { get; set; }

        /// <summary>
        /// 仪器的序列号
        /// </summary>
        public string InstrumentSN { get; set; }

        /// <summary>
        /// 传感器的序列号
        /// </summary>
        public string SensorSN { get; set; }

        /// <summary>
        /// Filled by FromText in the order the blocks appear; ToString writes them back in list
        /// order.
        /// </summary>
        public List<Coefficient> Coefficients = new List<Coefficient>();

        /// <summary>
        /// 通过文本创建BrireToSifcc对象
        /// </summary>
        /// <param name="text">源文件</param>
        /// <returns></returns>
        public static BrireToSifcc FromText(string text)
        {
            var inst = new BrireToSifcc();

            // Splits on Environment.NewLine only. Where that is \n, a \r left at the end of a line
            // is removed by the Trim calls below; where it is \r\n, text using bare \n stays a
            // single line.
            var lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Coefficient currentCoefficient = null;

            foreach (var item in lines)
            {
                // Lines without '=' are skipped, so the leading BrireTo line is ignored, while the
                // description line reaches the switch and falls to default.
                if (string.IsNullOrEmpty(item) || !item.Contains("="))
                {
                    continue;
                }

                // Only the parts before the first and second '=' are used, so a value containing
                // '=' is cut there: "a = b = c" gives key a and value b.
                var kv = item.Split(new char[] { '=' });

                if (kv.Length < 2)
                {
                    continue;
                }

                // Keys match without regard to case or to spaces around '='; values are trimmed
                // but keep their case.
                var key = kv[0].Trim().ToLower();
                var value = kv[1].Trim();
                

                switch (key)
                {
                    case "version":
                        // A number that fails to parse leaves the field at its current value;
                        // Version stays 1 unless set.
                        if (int.TryParse(value, out var ver))
                        {
                            inst.Version = ver;
                        }
                        break;

                    case "device code":
                        if (int.TryParse(value, out var deviceCode))
                        {
                            inst.DeviceCode = deviceCode;
                        }
                        break;

                    case "display model":
                        inst.DisplayModel = value;
                        break;

                    case "internal sn":
                        inst.InternalSN = value;
                        break;

                    case "instrument sn":
                        inst.InstrumentSN = value;
                        break;

                    case "sensor sn":
                        inst.SensorSN = value;
                        break;
                     
                    case "coefficient.samples":
                        // Each samples line opens a new coefficient and makes it current. If the
                        // number fails to parse, no block is opened, and the following
                        // coefficient.* lines update the previous block, or are dropped when there
                        // is none.
                        if (int.TryParse(value, out var samples))
                        {
                            currentCoefficient = new Coefficient
                            {
                                Samples = samples
                            };

                            inst.Coefficients.Add(currentCoefficient);
                        }
                        break;

                    case "coefficient.samplebinning":
                        if (currentCoefficient != null && int.TryParse(value, out var samplebinning))
                        {
                            currentCoefficient.SampleBinning = samplebinning;
                        }
                        break;

                    case "coefficient.bands":
                        if (currentCoefficient != null && int.TryParse(value, out var bands))
                        {
                            currentCoefficient.Bands = bands;
                        }
                        break;

                    case "coefficient.bandbinning":
                        if (currentCoefficient != null && int.TryParse(value, out var bandbinning))
                        {
                            currentCoefficient.BandBinning = bandbinning;
                        }
                        break;

                    case "coefficient.index":
                        if (currentCoefficient != null && int.TryParse(value, out var index))
                        {
                            currentCoefficient.Index = index;
                        }
                        break;

                    case "coefficient.isstandard":
                        if (currentCoefficient != null && bool.TryParse(value, out var isstandard))
                        {
                            currentCoefficient.IsStandard = isstandard;
                        }
                        break;

                    case "coefficient.values":
                        // A values line replaces the current list; entries are parsed with the
                        // invariant culture and those that fail are dropped, so "1.5,abc,2" gives
                        // [1.5, 2].
                        if (currentCoefficient != null)
                        {
                            var values = value.Split(new char[]{','});

                            currentCoefficient.Values = new List<float>(); 
                            
                               for (int i = 0; i < values.Length; i++)
                            {
                                if (float.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var farValue))
                                    currentCoefficient.Values.Add(farValue);
                            }
                        }
                        break;
                     
                    default:
                        break;
                }
            }

            return inst;
        }

        /// <summary>
        /// 通过文件创建BrireToSifcc对象
        /// </summary>
        /// <param name="fileName">sifcc文件的路径</param>
        /// <returns></returns>
        public static BrireToSifcc FromFile(string fileName)
        {
            // The extension test is exact and case-sensitive, so a name ending in .BRIRETOSIFCC is
            // rejected.
            if (!File.Exists(fileName))
                throw new FileNotFoundException("文件不存在");
            if (Path.GetExtension(fileName) != ".briretosifcc")
                throw new FormatException("文档格式错误");

            string encrypt = File.ReadAllText(fileName);
             
            // The whole file is decrypted in one call before any parsing.
            encrypt = EncryptTool.Decrypt(encrypt, string.Empty);
             
            return BrireToSifcc.FromText(encrypt);
        }

        public static void Save(string fileName, BrireToSifcc sifcc)
        {
            try
            {
                // A missing extension is appended: cal becomes cal.briretosifcc, and cal.txt
                // becomes cal.txt.briretosifcc.
                if (Path.GetExtension(fileName) != ".briretosifcc")
                {
                    fileName += ".briretosifcc";
                }

                // Overwrites any existing file; UTF8Encoding(false) writes no byte-order mark, and
                // the text written is ToString's output, which is already encrypted.
                using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
                {
                    writer.Write(sifcc.ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 输出自己的加密文本
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Fields are written in the spelling FromText matches; null strings come out as empty
            // values and parse back as empty strings, not null.
            var builder = new StringBuilder();

            builder.AppendLine("BrireTo");
            builder.AppendLine("description = File Imported into BrireTo.");
            builder.AppendLine($"version = {this.Version}");
            builder.AppendLine($"device code = {this.DeviceCode}");
            builder.AppendLine("display model = " + this.DisplayModel);
            builder.AppendLine("internal sn = " + this.InternalSN);
            builder.AppendLine("instrument sn = " + this.InstrumentSN);
            builder.AppendLine("sensor sn = " + this.SensorSN);
             
            if (this.Coefficients != null && this.Coefficients.Count > 0)
            {
                foreach (var coefficient in this.Coefficients)
                {
                    // coefficient.samples must come first in each block, since FromText opens a
                    // new coefficient when it reads that key.
                    builder.AppendLine($"coefficient.samples = {coefficient.Samples}");
                    builder.AppendLine($"coefficient.samplebinning = {coefficient.SampleBinning}");
                    builder.AppendLine($"coefficient.bands = {coefficient.Bands}");
                    builder.AppendLine($"coefficient.bandbinning = {coefficient.BandBinning}");
                    builder.AppendLine($"coefficient.index = {coefficient.Index}");
                    // The bool prints as True or False, which bool.TryParse accepts.
                    builder.AppendLine($"coefficient.isstandard = {coefficient.IsStandard}");

                    if (coefficient.Values != null && coefficient.Values.Count > 0)
                    {
                        // The invariant culture keeps '.' as the decimal point, so it cannot clash
                        // with the ',' separator; a block with no values gets no values line and
                        // parses back with Values null.
                        string values = string.Join(",", coefficient.Values.Select(v => v.ToString(CultureInfo.InvariantCulture)));
                        builder.AppendLine("coefficient.values = " + values);
                    } 
                }
            }
             
            //加密 
            var text = EncryptTool.Encrypt(builder.ToString(), "ENCRYPTION_KEY_PLACEHOLDER");
              
            // Callers get the encrypted text, not the readable lines built above.
            return text;
        } 
    } 
}
