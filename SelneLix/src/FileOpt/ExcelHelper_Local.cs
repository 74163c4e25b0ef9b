/*
 * Exports tables to an xlsx file through NPOI after the user picks a path. Each DataTable becomes
 * one sheet holding an optional title row, a header row and one row per DataRow. Both methods
 * report through strings instead of throwing: the path is empty on cancel, and the export result
 * is empty on success or an exception message on failure.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace SelneLix.FileOpt
{
    /// <summary>
    /// Excel 导出（xlsx）
    /// </summary>
    public static class ExcelHelper_Local
    {
        /// <summary>
        /// 选择保存的文件
        /// </summary>
        /// <param name="fileName">默认文件名，可为空</param>
        /// <param name="filter">文件类型筛选</param>
        /// <returns>选择的文件路径；取消时为空字符串</returns>
        public static string GetSaveFilePath(string fileName, string filter)
        {
            // The dialog is disposed when the using block ends.
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = filter;
                dialog.FileName = fileName ?? string.Empty;
                // Puts the process's current directory back after the dialog closes.
                dialog.RestoreDirectory = true;
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }

        /// <summary>
        /// 把数据集导出为 xlsx：每个表一个工作表（表名为工作表名），首行为列名
        /// </summary>
        /// <param name="dataSet">数据</param>
        /// <param name="title">标题，不为空时写在每个工作表的第一行</param>
        /// <param name="headers">列名 → 表头文本，为空时表头用列名</param>
        /// <param name="filePath">保存路径</param>
        /// <returns>错误信息；成功时为空字符串</returns>
        public static string ExportToExcel(DataSet dataSet, string title, Dictionary<string, string> headers, string filePath)
        {
            try
            {
                IWorkbook workbook = new XSSFWorkbook();
                for (int t = 0; t < dataSet.Tables.Count; t++)
                {
                    DataTable table = dataSet.Tables[t];
                    // Unnamed tables become "Sheet1", "Sheet2" and so on, by 1-based position.
                    ISheet sheet = workbook.CreateSheet(string.IsNullOrEmpty(table.TableName) ? "Sheet" + (t + 1) : table.TableName);
                    int rowIndex = 0;

                    // The title goes in column A of the first row and moves the header down one
                    // row.
                    if (!string.IsNullOrEmpty(title))
                    {
                        sheet.CreateRow(rowIndex++).CreateCell(0).SetCellValue(title);
                    }

                    IRow headerRow = sheet.CreateRow(rowIndex++);
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        string name = table.Columns[c].ColumnName;
                        // headers maps a column name to its display text; columns without an entry
                        // use the column name.
                        headerRow.CreateCell(c).SetCellValue(headers != null && headers.TryGetValue(name, out string header) ? header : name);
                    }

                    foreach (DataRow dataRow in table.Rows)
                    {
                        IRow row = sheet.CreateRow(rowIndex++);
                        for (int c = 0; c < table.Columns.Count; c++)
                        {
                            object value = dataRow[c];
                            ICell cell = row.CreateCell(c);
                            // Null and DBNull values leave the cell created but empty.
                            if (value == null || value == DBNull.Value)
                            {
                                continue;
                            }
                            // These numeric types are written as numbers so Excel can calculate
                            // with them; every other type, such as DateTime or bool, is written as
                            // its ToString text.
                            if (value is double || value is float || value is decimal || value is int || value is long || value is short)
                            {
                                cell.SetCellValue(Convert.ToDouble(value));
                            }
                            else
                            {
                                cell.SetCellValue(value.ToString());
                            }
                        }
                    }
                }

                // FileMode.Create overwrites an existing file. Nothing is written to disk until
                // every sheet is built.
                using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    workbook.Write(stream);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Any exception, from building the workbook or from writing the file, becomes the
                // returned message.
                return ex.Message;
            }
        }
    }
}
