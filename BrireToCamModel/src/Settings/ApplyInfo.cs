/*
 * Supplies fixed application identity values and per-user folder paths under the Personal special
 * folder. ApplyMyDocuments is a format template with a {0} placeholder; each folder property fills
 * it with its own subfolder name, creates that folder when absent and returns the path ending in a
 * backslash. Because creation happens inside each getter, every read touches the file system, and
 * a failure to create the folder surfaces as an exception from the property read.
 */
using System;

namespace BrireToCamModel.Settings
{
    /// <summary>
    /// 系统基础信息
    /// </summary>
    public class ApplyInfo
    {
        /// <summary>
        /// ApplyName is also the folder name under Personal, so changing it moves every path built
        /// below.
        /// </summary>
        public string ApplyName => "BrireTo Cam 2";

        public string SoftwareName => "BrireTo Cam 2.0";

        public int PlatformCode => 57;

        public int BuildVersion => 27;

        /// <summary>
        /// Example: with Personal at D:\Docs this yields D:\Docs\BrireTo Cam 2\{0}\, and DriverPath
        /// formats it to D:\Docs\BrireTo Cam 2\driver\.
        /// </summary>
        public string ApplyMyDocuments => Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + ApplyName + @"\{0}\";

        /// <summary>
        /// 相机驱动READ路径
        /// </summary>
        public string DriverPath
        {
            get
            {
                var result = string.Format(ApplyMyDocuments, "driver");
                // CreateDirectory also creates missing parents, so the first read of any path
                // property creates the application folder too.
                if (!System.IO.Directory.Exists(result))
                {
                    System.IO.Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// 升级包READ路径
        /// </summary>
        public string PackageUpgradePath
        {
            get
            {
                var result = string.Format(ApplyMyDocuments, "upgrade_package");
                if (!System.IO.Directory.Exists(result))
                {
                    System.IO.Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// 配置文件READ路径
        /// </summary>
        public string SettingsPath
        {
            get
            {
                var result = string.Format(ApplyMyDocuments, "settings");
                if (!System.IO.Directory.Exists(result))
                {
                    System.IO.Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// 日志READ路径
        /// </summary>
        public string LogsPath
        {
            get
            {
                var result = string.Format(ApplyMyDocuments, "logs");
                if (!System.IO.Directory.Exists(result))
                {
                    System.IO.Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// 校正文件READ路径
        /// </summary>
        public string CalibrationPath
        {
            get
            {
                var result = string.Format(ApplyMyDocuments, "calibration");
                if (!System.IO.Directory.Exists(result))
                {
                    System.IO.Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// Same pattern as the properties above, using the files subfolder.
        /// </summary>
        public string AppFilePath
        {
            get
            {
                var result = string.Format(ApplyMyDocuments, "files");
                if (!System.IO.Directory.Exists(result))
                {
                    System.IO.Directory.CreateDirectory(result);
                }
                return result;
            }
        }

        /// <summary>
        /// xaml布局文件路径
        /// </summary>
        public string LayoutPath => System.IO.Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, string.Format("Layout_{0}.xml", GlobalSettings.CurrentLanguage));
    }
}
