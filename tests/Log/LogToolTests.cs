/*
 * Points LogTool at a fresh temp folder, writes one entry with an exception, and checks that the
 * day's log file holds the message and the exception's type and text.
 */
using System;
using System.IO;
using Log;
using Xunit;

namespace Tests.Log
{
    public class LogToolTests
    {
        [Fact]
        public void WritesLineWithExceptionTextToLogsFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "logtest_" + Guid.NewGuid().ToString("N"));
            LogTool.LogsPath = folder;
            try
            {
                LogTool.WriteLog("保存配置异常", new IOException("磁盘已满"));

                // Log files are named by the current date in yyyy-MM-dd form.
                string text = File.ReadAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
                Assert.Contains("保存配置异常", text);
                Assert.Contains("System.IO.IOException: 磁盘已满", text);
            }
            finally
            {
                LogTool.LogsPath = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
