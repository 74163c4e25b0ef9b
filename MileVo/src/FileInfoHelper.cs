/*
 * Builds paths to JSON settings files and calibration files from the folders in
 * GlobalSettings.ApplyInfo. It also reads and writes JSON models with Newtonsoft and checks
 * calibration files the user picks. Settings names go under SettingsPath, and the per-instrument
 * ones append the instrument serial. Calibration paths go under CalibrationPath and pass through
 * ToLocalPath. The Load methods return a localized error message, or null on success. JSON read
 * and write failures are logged but not rethrown, and copy failures are ignored.
 */
using BrireToCamModel;
using System.IO;
using Log;
using Hyperspectral;
using Hyperspectral.ReflCharFile;
using Newtonsoft.Json;
using Hyperspectral.LensCorrectionFile;
using Hyperspectral.Tools;
using System;
using Globalization;
using BrireToCamModel.Settings;

namespace MileVo
{
    public class FileInfoHelper
    {
        /// <summary>
        /// SaveUserInfo and GetUserInfo both use this single userInfo.json under the settings
        /// folder, so they always read and write the same file.
        /// </summary>
        private static string GetUserInfoFileName()
        {
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "userInfo.json");
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        /// <param name="model"></param>
        public static void SaveUserInfo(UserInfo model)
        {
            SaveModelToFile(model, GetUserInfoFileName());
        }

        public static UserInfo GetUserInfo()
        {
            // GetModelFromFile yields null for a missing, unreadable or literal "null" file, so
            // this fallback means callers always get a UserInfo instance, with default values in
            // those cases.
            return GetModelFromFile<UserInfo>(GetUserInfoFileName()) ?? new UserInfo();
        }

        /// <summary>
        /// 查找文件夹里是否有指定文件
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CheckSameNameFile(string folderPath, string fileName)
        {
            // Blank input reports no match without touching the disk.
            if (string.IsNullOrWhiteSpace(folderPath) || string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }
            // The folder is created as a side effect, so a later save there can succeed; the
            // search below then finds nothing and returns false.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // Only files directly in the folder are listed, not those in subfolders.
            var files = Directory.GetFiles(folderPath);
            foreach (var file in files)
            {
                // Matching is case-sensitive ordinal, on the full name or the name without
                // extension. For example, fileName "scan" matches "scan.spe" and "scan.json",
                // while "Scan" matches neither.
                if (Path.GetFileName(file) == fileName || Path.GetFileNameWithoutExtension(file) == fileName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 从文件中读取model
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T GetModelFromFile<T>(string fileName) where T : class
        {
            try
            {
                // A missing file falls through to default(T) without logging, while read or JSON
                // errors are logged first. Because of the class constraint, default(T) is null.
                if (File.Exists(fileName))
                {
                    return JsonConvert.DeserializeObject<T>(File.ReadAllText(fileName));
                }
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("读取配置异常", ex);
            }
            return default(T);
        }

        /// <summary>
        /// 保存model到文件
        /// </summary>
        /// <param name="model"></param>
        /// <param name="fileName"></param>
        public static void SaveModelToFile<T>(T model, string fileName) where T : class
        {
            try
            {
                // Any existing file is overwritten. On failure, such as a missing folder, the
                // error is only logged and the caller is not told.
                File.WriteAllText(fileName, JsonConvert.SerializeObject(model));
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("保存配置异常", ex);
            }
        }

        /// <summary>
        /// 云台配置文件
        /// </summary>
        /// <returns></returns>
        public static string GetPTZFileName()
        {
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "PTZ.json");
        }

        /// <summary>
        /// 连续测量配置文件
        /// </summary>
        /// <returns></returns>
        public static string GetContinuousConfigFileName()
        {
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "continuous.json");
        }

        /// <summary>
        /// 保存展示结果到文件的配置
        /// </summary>
        /// <returns></returns>
        public static string GetDisplayConfigFileName(string instrumentSN)
        {
            // A null serial concatenates as empty, so it gives "display_.json". The correct_ and
            // camera_ names below follow the same pattern.
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "display_" + instrumentSN + ".json");
        }

        /// <summary>
        /// 保存修正参数配置
        /// </summary>
        /// <returns></returns>
        public static string GetCorrectConfigFileName(string instrumentSN)
        {
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "correct_" + instrumentSN + ".json");
        }

        /// <summary>
        /// 相机配置文件
        /// </summary>
        /// <returns></returns>
        public static string GetCameraConfigFileName(string instrumentSN)
        {
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "camera_" + instrumentSN + ".json");
        }

        public static string GetSoftwareTopicConfigFileName()
        {
            return Path.Combine(GlobalSettings.ApplyInfo.SettingsPath, "softwareTopic.json");
        }

        /// <summary>
        /// 白校正文件路径
        /// </summary>
        /// <returns></returns>
        public static string GetWhiteCorrectFileName(string instrumentSN)
        {
            // Per-instrument name, e.g. SN "A1" gives "brireto_A1.briretowhite" under the
            // calibration folder.
            return ToLocalPath(Path.Combine(GlobalSettings.ApplyInfo.CalibrationPath, "brireto_" + instrumentSN + ".briretowhite"));
        }

        /// <summary>
        /// 黑校正文件路径
        /// </summary>
        /// <returns></returns>
        public static string GetBlackCorrectFileName(string instrumentSN)
        {
            // This mirrors the white file name, so both files for one serial differ only by
            // extension.
            return ToLocalPath(Path.Combine(GlobalSettings.ApplyInfo.CalibrationPath, "brireto_" + instrumentSN + ".briretoblack"));
        }

        /// <summary>
        /// 参考反射率路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetReflectityFileName(string fileName)
        {
            // fileName is relative to the calibration folder. If it is already rooted,
            // Path.Combine returns it unchanged.
            return ToLocalPath(Path.Combine(GlobalSettings.ApplyInfo.CalibrationPath, fileName));
        }

        /// <summary>
        /// 镜头校正文件路径
        /// </summary>
        /// <returns></returns>
        public static string GetLensCorrectFileName(string fileName)
        {
            // An empty name yields null rather than the bare calibration folder path.
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            return ToLocalPath(Path.Combine(GlobalSettings.ApplyInfo.CalibrationPath, fileName));
        }

        /// <summary>
        /// 加载白校正原始文件
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <returns>错误信息，加载成功时为null</returns>
        public static string LoadWhiteRawFile(string filepath, out string cameraSN)
        {
            // The out value must be assigned on every path, so every error return leaves it null.
            cameraSN = null;
            // Only the exact empty string gets the "please select" message. A null path fails
            // File.Exists and gets the "does not exist" message.
            if (filepath == "")
            {
                return MultiLanguage.ToMultiLanguage("请选择白校正文件");
            }

            if (!File.Exists(filepath))
            {
                return MultiLanguage.ToMultiLanguage("白校正文件不存在");
            }

            try
            {
                // Opening CorrectionData parses the file. Any exception while opening it or
                // reading its header falls to the empty catch and becomes the parse-failure
                // message.
                var rcfile = new CorrectionData(filepath);
                cameraSN = rcfile.Header.CameraSN;
                rcfile.Dispose();
                return null;
            }
            catch
            {
            }
            return MultiLanguage.ToMultiLanguage("解析白校正文件失败，请检查");
        }

        /// <summary>
        /// 加载黑校正原始文件
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <returns>错误信息，加载成功时为null</returns>
        public static string LoadBlackRawFile(string filepath, out string cameraSN)
        {
            // This follows the same steps and messages as LoadWhiteRawFile, with black-file
            // wording.
            cameraSN = null;
            if (filepath == "")
            {
                return MultiLanguage.ToMultiLanguage("请选择黑校正文件");
            }

            if (!File.Exists(filepath))
            {
                return MultiLanguage.ToMultiLanguage("黑校正文件不存在");
            }

            try
            {
                var rcfile = new CorrectionData(filepath);
                cameraSN = rcfile.Header.CameraSN;
                rcfile.Dispose();
                return null;
            }
            catch
            {
            }
            return MultiLanguage.ToMultiLanguage("解析黑校正文件失败，请检查");
        }

        /// <summary>
        /// 加载镜头校正文件
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="serianlNumber"></param>
        /// <returns></returns>
        public static string LoadLensCorrectFile(string filepath, string serianlNumber)
        {
            if (filepath == "")
            {
                return MultiLanguage.ToMultiLanguage("请选择镜头校正文件");
            }

            if (!File.Exists(filepath))
            {
                return MultiLanguage.ToMultiLanguage("镜头校正文件不存在");
            }

            try
            {
                // The match is case-sensitive, so only files ending exactly in ".briretolens" are
                // checked against the device serial. Any other extension is only parsed by
                // LensAdjustInfo.FromFile, and any device is accepted.
                if (filepath.EndsWith(".briretolens"))
                {
                    var lensfile = new LensCorrectionData(filepath);
                    lensfile.Dispose();
                    // The header serial must equal serianlNumber exactly. A mismatch returns its
                    // own message rather than the parse-failure one.
                    if (lensfile.Header.InstrumentSN != serianlNumber)
                    {
                        return MultiLanguage.ToMultiLanguage("镜头校正文件与当前设备不匹配");
                    }
                }
                else
                {
                    // The result is discarded, so this call only checks that the file parses. If
                    // it throws, the parse-failure message is returned.
                    LensAdjustInfo.FromFile(filepath);
                }
                return null;
            }
            catch
            {
            }
            return MultiLanguage.ToMultiLanguage("解析镜头校正文件失败，请检查");
        }

        /// <summary>
        /// ApplyInfo writes its folders with backslashes. Memory-mapped files (SPE, CorrectionData)
        /// are opened without MONO_IOMAP's mapping, so their paths get the native separator.
        /// </summary>
        internal static string ToLocalPath(string path)
        {
            // A null path passes through as null. For example, "Cal\brireto_A1.briretowhite"
            // becomes "Cal/brireto_A1.briretowhite" where the separator is '/', and it is
            // unchanged on Windows.
            return path?.Replace('\\', Path.DirectorySeparatorChar);
        }

        public static void CopyFile(string sourceFileName, string destFileName)
        {
            // Identical path strings and a missing source both return without copying. Paths that
            // differ only in spelling, such as case or separators, still reach File.Copy.
            if (sourceFileName != destFileName && File.Exists(sourceFileName))
            {
                try
                {
                    // An existing destination is overwritten. Any copy error is swallowed, so the
                    // caller cannot tell whether the copy happened.
                    File.Copy(sourceFileName, destFileName, true);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
