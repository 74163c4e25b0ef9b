/*
 * Shared helpers for the camera program: array and float utilities, JSON deep copies, grid sizing
 * for several views, color generation, and checks run before work starts. The update check and the
 * two correction-file checks ask external services about the connected cameras and reduce the
 * answer to a flag or a single message. Each file check walks
 * CamerasHelper.ConnectedCameraServices in order and stops at the first failing camera, returning
 * its serial number in brackets followed by the loader's message. The color generator keeps its
 * hue in a static field, so each call depends on the one before it.
 */
using BrireToCamModel.Settings;
using Globalization;
using Newtonsoft.Json;
using System;
using System.Drawing;
using WebAPI;
using WebAPI.Tables;

namespace MileVo
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class CommonEx
    {
        /// <summary>
        /// Seeded once per process, so the color sequence starts at a different hue on each run;
        /// every call to GenerateUniqueBrightHSVColor advances it.
        /// </summary>
        private static double lastHue = new Random().NextDouble();

        /// <summary>
        /// 数组中与目标最接近的值及其序号
        /// </summary>
        public static (float, uint) GetAbsNearValue(float[] values, float target)
        {
            // Starts with element 0 and scans from element 1, so values must contain at least one
            // element. Because the comparison is strict, ties keep the earlier index. Example:
            // values {400, 450, 500} with target 470 gives distances 70, 20 and 30, so the result
            // is (450, 1).
            uint index = 0;
            for (uint i = 1; i < values.Length; i++)
            {
                if (Math.Abs(values[i] - target) < Math.Abs(values[index] - target))
                    index = i;
            }
            return (values[index], index);
        }

        /// <summary>
        /// 深拷贝（经 JSON，与配置文件的保存方式相同）
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            // A null input returns default(T) without reaching the serializer.
            if (obj == null)
                return default(T);
            // Round-trips through Json.NET, so the copy holds only what Json.NET serializes; other
            // members take their default values.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
        }

        /// <summary>
        /// 检查软件更新：有更高版本时返回 true
        /// </summary>
        public static bool CheckVersionUpdate(out Versions versions)
        {
            // An empty response string means the call succeeded. An update is reported only when
            // the call succeeded, versions came back, and the remote build_version is strictly
            // greater than the local build.
            string response = SystemApi.GetCheckUpdate(GlobalSettings.ApplyInfo.PlatformCode, GlobalSettings.ApplyInfo.BuildVersion, out versions);
            return string.IsNullOrEmpty(response) && versions != null && versions.build_version > GlobalSettings.ApplyInfo.BuildVersion;
        }

        /// <summary>
        /// 校验已连接相机的黑校正文件（开启扣除暗电流时）；空字符串表示通过
        /// </summary>
        public static string VerifyCalibrationFile()
        {
            foreach (var service in CamerasHelper.ConnectedCameraServices)
            {
                // Cameras with no correction setting, or with dark-current deduction off, are not
                // checked.
                if (!(service.CorrectSetting?.DeductDarkcurrent ?? false))
                    continue;
                var message = FileInfoHelper.LoadBlackRawFile(FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.SerialNumber), out string cameraSN);
                // A file that loads without error but belongs to another camera is still rejected,
                // with a translated mismatch message.
                if (string.IsNullOrEmpty(message) && cameraSN != service.CameraInfo.SerialNumber)
                    message = MultiLanguage.ToMultiLanguage("黑校正文件序列号不匹配");
                if (!string.IsNullOrEmpty(message))
                    return string.Format("[{0}]", service.CameraInfo.SerialNumber) + message;
            }
            return string.Empty;
        }

        /// <summary>
        /// 校验已连接相机的镜头校正文件（开启镜头校正时）；空字符串表示通过
        /// </summary>
        public static string VerifyLensCorrectFile()
        {
            foreach (var service in CamerasHelper.ConnectedCameraServices)
            {
                if (!(service.CorrectSetting?.IsLensCorrect ?? false))
                    continue;
                // A null resolved path is passed on as an empty string, so the loader produces the
                // error message.
                var message = FileInfoHelper.LoadLensCorrectFile(FileInfoHelper.GetLensCorrectFileName(service.CorrectSetting.LensCorrectFileName) ?? "", service.CameraInfo.SerialNumber);
                if (!string.IsNullOrEmpty(message))
                    return string.Format("[{0}]", service.CameraInfo.SerialNumber) + message;
            }
            return string.Empty;
        }

        /// <summary>
        /// 两组浮点数是否相同（都为 null 也算相同）
        /// </summary>
        public static bool FloatArrayEqual(float[] a, float[] b)
        {
            // If either array is null, they count as equal only when both are null.
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                // Uses an absolute tolerance of 0.001, so 1.0005 and 1.0 count as equal.
                if (Math.Abs(a[i] - b[i]) > 0.001f)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// n 个画面排成近似正方形的行列数，例如 3 个为 2 行 2 列，5 个为 2 行 3 列
        /// </summary>
        public static void GetOptimalRowsColumns(int n, out int rows, out int cols)
        {
            // Example: n = 5 gives sqrt ≈ 2.24, so cols = 3 and rows = ceil(5/3) = 2. For n = 0,
            // Math.Max still gives a 1×1 grid.
            cols = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(n)));
            rows = Math.Max(1, (int)Math.Ceiling((double)n / cols));
        }

        /// <summary>
        /// 生成一个明亮的颜色：色相按黄金分割步进，相邻两次的颜色相差明显
        /// </summary>
        public static Color GenerateUniqueBrightHSVColor()
        {
            // Adds the golden-ratio conjugate modulo 1, so consecutive hues are about 222.5
            // degrees apart.
            lastHue = (lastHue + 0.618033988749895) % 1.0;
            return HsvToColor(lastHue * 360.0, 0.85, 0.95);
        }

        /// <summary>
        /// HSV to RGB conversion with hue in degrees and saturation and value in 0..1. Example: hue
        /// 90, s 0.85, v 0.95 gives sector 1 and f 0.5, so v = 242, p = 36 and q = 139, returning
        /// (139, 242, 36).
        /// </summary>
        private static Color HsvToColor(double hue, double saturation, double value)
        {
            // The % 6 maps a hue of exactly 360 back to sector 0.
            int sector = (int)Math.Floor(hue / 60) % 6;
            double f = hue / 60 - Math.Floor(hue / 60);
            int v = (int)Math.Round(value * 255);
            int p = (int)Math.Round(value * (1 - saturation) * 255);
            int q = (int)Math.Round(value * (1 - f * saturation) * 255);
            int t = (int)Math.Round(value * (1 - (1 - f) * saturation) * 255);
            switch (sector)
            {
                case 0: return Color.FromArgb(v, t, p);
                case 1: return Color.FromArgb(q, v, p);
                case 2: return Color.FromArgb(p, v, t);
                case 3: return Color.FromArgb(p, q, v);
                case 4: return Color.FromArgb(t, p, v);
                default: return Color.FromArgb(v, p, q);
            }
        }
    }
}
