/*
 * Appends timestamped lines to one log file per day, in LogsPath or else a logs folder beside the
 * application, serialising all writes in the process with one lock.
 */
using System;
using System.IO;
using System.Text;

namespace Log
{
    /// <summary>
    /// 日志：每天一个文件 logs\yyyy-MM-dd.log
    /// </summary>
    public static class LogTool
    {
        /// <summary>
        /// Shared by every writer in the process so that concurrent appends to the same file do not
        /// collide.
        /// </summary>
        private static readonly object writeLock = new object();

        /// <summary>
        /// 日志文件夹；程序启动时设为 GlobalSettings.ApplyInfo.LogsPath，未设置时为程序目录下的 logs
        /// </summary>
        public static string LogsPath { get; set; }

        /// <summary>
        /// 写一行日志
        /// </summary>
        public static void WriteLog(string message)
        {
            string folder = LogsPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            // The timestamp is taken before the lock, so under contention lines can land slightly
            // out of time order.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine;
            lock (writeLock)
            {
                // Created on every write; this does nothing when the folder exists.
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), line, Encoding.UTF8);
            }
        }

        /// <summary>
        /// 写日志及异常的内容（消息和堆栈）
        /// </summary>
        public static void WriteLog(string message, Exception ex)
        {
            // The exception's ToString adds its type, message and stack trace.
            WriteLog(message + "：" + ex);
        }
    }
}
