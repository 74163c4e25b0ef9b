using System;
using System.Diagnostics;

namespace Cameras.Tools
{
    /// <summary>相机库日志</summary>
    public static class Logger
    {
        public static void WriteLog(string message)
        {
            // Output reaches only registered trace listeners. The timestamp is local time.
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [Cameras] {message}");
        }
    }
}
