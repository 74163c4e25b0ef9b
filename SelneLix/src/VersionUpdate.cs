/*
 * Starts a program through the shell with the runas verb, so Windows asks for elevation, and
 * reports whether a process was started. Any exception is logged and turned into false instead of
 * being thrown to the caller.
 */
using Log;
using System;
using System.Diagnostics;
using System.IO;

namespace SelneLix
{
    /// <summary>
    /// 版本更新：运行下载的安装程序
    /// </summary>
    public static class VersionUpdate
    {
        /// <summary>
        /// 以管理员身份运行程序
        /// </summary>
        /// <param name="fileName">程序文件</param>
        /// <param name="arguments">参数，可为空</param>
        /// <returns>程序已启动返回 true</returns>
        public static bool RunAppasAdmin(string fileName, string arguments)
        {
            try
            {
                // Verb only takes effect when UseShellExecute is true. The working directory is
                // the folder part of fileName, so a bare name such as setup.exe gives an empty
                // directory.
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = arguments ?? string.Empty,
                    WorkingDirectory = Path.GetDirectoryName(fileName),
                    UseShellExecute = true,
                    Verb = "runas"
                };
                // With shell execution Process.Start may return null even though nothing failed,
                // and that case also yields false.
                return Process.Start(startInfo) != null;
            }
            catch (Exception ex)
            {
                // This also catches a declined elevation prompt, which surfaces as an exception.
                LogTool.WriteLog("以管理员身份运行失败:" + fileName, ex);
                return false;
            }
        }
    }
}
