/*
 * Reads and writes a comma-separated irradiance log. Its first line is a header, and each row
 * holds a line index, an irradiance value, an exposure time, a Unix time and microseconds.
 * FromFile checks the file and passes its text to FromText, which parses every row into an
 * IrradianceItem and stores the items sorted by LineIndex in Items. ToString writes the same
 * header and column order back, and Save writes that text to a '.e' file.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using System.Globalization;
using System.IO;

namespace Hyperspectral.SpectralFile
{
    /// <summary>
    /// 辐照度文档
    /// </summary>
    public class Irradiance
    {
        /// <summary>
        /// One parsed row; fields that fail to parse keep their zero defaults.
        /// </summary>
        public class IrradianceItem
        {
            /// <summary>
            /// 第几行
            /// </summary>
            public int LineIndex { get; set; } = 0;

            /// <summary>
            /// 曝光时间
            /// </summary>
            public int ExposureTime { get; set; } = 0;

            /// <summary>
            /// 系统时间 Unix格式
            /// </summary>
            public long SysUnixTime { get; set; } = 0;

            /// <summary>
            /// 系统时间 微秒格式
            /// </summary>
            public int SysMicroseconds { get; set; } = 0;

            /// <summary>
            /// 辐照度值
            /// </summary>
            public float IrradianceValue { get; set; } = 0;
        }

        /// <summary>
        /// 辐照度数据
        /// </summary>
        private List<IrradianceItem> items = new List<IrradianceItem>();
        /// <summary>
        /// Returns the live list, so callers that add or remove items change what ToString writes.
        /// </summary>
        public List<IrradianceItem> Items => items;

        /// <summary>
        /// 加载文件
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>实例</returns>
        public static Irradiance FromFile(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("文件不存在");

            // Case-sensitive extension check, run after the existence check.
            if (Path.GetExtension(fileName) != ".e")
                throw new FormatException("文档格式错误");

            return Irradiance.FromText(File.ReadAllText(fileName));
        }

        /// <summary>
        /// 导出文档
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="irradiance">文档实例</param>
        public static void Save(string fileName, Irradiance irradiance)
        {
            try
            {
                // The extension is checked before the file is opened, so a wrong name throws
                // FormatException and creates no file. A valid name is overwritten without a byte
                // order mark.
                if (Path.GetExtension(fileName) != ".e")
                    throw new FormatException("文档格式错误");

                using (StreamWriter sw = new StreamWriter(fileName, false, new UTF8Encoding(false)))
                {
                    string hdrText = irradiance.ToString();
                    sw.Write(hdrText);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 加载辐射度文档
        /// </summary>
        /// <param name="text">文档内容</param>
        /// <returns>实例</returns>
        public static Irradiance FromText(string text)
        {
            Irradiance irradiance = new Irradiance();

            // Lines that are empty once '\r' is removed are dropped, so blank lines never count as
            // rows or fail the five-field check.
            IEnumerable<string> lines = text.Split(new string[] { "\n", "\n\r" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.TrimEnd('\r')).Where(x => x.Length > 0);
            // At least a header and one row are required. The header's content is never checked,
            // only skipped.
            if (lines.Count() < 2)
            {
                throw new FormatException("文档格式错误");
            }

            lines = lines.Skip(1);

            List<IrradianceItem> unordereditems = new List<IrradianceItem>();
            foreach (string item in lines)
            {
                string[] itemFields = item.Split(',');
                // A row with fewer than five comma fields aborts the whole parse with
                // FormatException, and fields past the fifth are ignored. The column order is
                // index, irradiance, exposure time, Unix time, microseconds, so irradiance is the
                // second field.
                if (itemFields.Length < 5)
                {
                    throw new FormatException("文档格式错误");
                }

                IrradianceItem dataItem = new IrradianceItem();
                // A field that fails to parse leaves its property at 0 instead of failing the row.
                // For example '12,abc,5,0,0' gives LineIndex 12 with IrradianceValue 0.
                if (int.TryParse(itemFields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int tmp1))
                {
                    dataItem.LineIndex = tmp1;
                }

                if (float.TryParse(itemFields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float tmp2))
                {
                    dataItem.IrradianceValue = tmp2;
                }

                if (int.TryParse(itemFields[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int tmp3))
                {
                    dataItem.ExposureTime = tmp3;
                }

                if (long.TryParse(itemFields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out long tmp4))
                {
                    dataItem.SysUnixTime = tmp4;
                }

                if (int.TryParse(itemFields[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out int tmp5))
                {
                    dataItem.SysMicroseconds = tmp5;
                }


                unordereditems.Add(dataItem);
            }

            // OrderBy is a stable sort, so rows with the same LineIndex keep their file order.
            irradiance.Items.AddRange(unordereditems.OrderBy(item => item.LineIndex));

            return irradiance;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Lines,Irradiance,ExposureTime,SysUnixTime,SysMicroseconds");
            for (int i = 0; i < this.Items.Count; i++)
            {
                // InvariantCulture keeps a period as the decimal separator, matching the invariant
                // parsing in FromText, so the output reads back unchanged.
                stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", this.Items[i].LineIndex, this.Items[i].IrradianceValue, this.Items[i].ExposureTime, this.Items[i].SysUnixTime, this.Items[i].SysMicroseconds));
            }
            return stringBuilder.ToString();
        }
    }
}
