/*
 * Checks that CamerasHelper.LoadWhiteRefFile reads Excel, CSV and briretoref files into the shared
 * TupWhiteRef table and returns null on success. For an empty path, a missing file, an unsupported
 * extension or a header-only CSV, it must instead return the localized message and leave the table
 * null. Each test works in its own temporary folder, which Dispose deletes after resetting
 * TupWhiteRef.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Globalization;
using MileVo;
using Xunit;

namespace Tests.MileVo
{
    [Collection("SimCam")]
    public class WhiteRefFileTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "whiteref-" + Guid.NewGuid().ToString("N"));

        public WhiteRefFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            CamerasHelper.TupWhiteRef = null;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this source file's path, so the Excel
        /// fixtures are read from beside it.
        /// </summary>
        private static string Fixture(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), name);

        [Theory]
        [InlineData("white.xlsx")]
        [InlineData("white.xls")]
        [InlineData("white.csv")]
        [InlineData("white.briretoref")]
        public void LoadWhiteRefFile_ReadsWavelengthAndReflectance(string name)
        {
            var path = Path.Combine(dir, name);
            if (name.EndsWith(".xlsx") || name.EndsWith(".xls"))
                File.Copy(Fixture(name), path);
            else
                File.WriteAllText(path, "wavelength,reflectance\n400,0.98\n500,0.99\n");

            Assert.Null(CamerasHelper.LoadWhiteRefFile(path));
            Assert.Equal(2, CamerasHelper.TupWhiteRef.Count);
            Assert.Equal(0.98f, CamerasHelper.TupWhiteRef[400f], 5);
            Assert.Equal(0.99f, CamerasHelper.TupWhiteRef[500f], 5);
        }

        [Theory]
        [InlineData("", "请选择白板反射率文件")]
        [InlineData("missing.csv", "白板反射率文件不存在")]
        [InlineData("white.txt", "文件类型不支持")]
        [InlineData("empty.csv", "解析白板反射率文件失败，请检查")]
        public void LoadWhiteRefFile_RefusesBadFiles(string name, string message)
        {
            var path = name == "" ? "" : Path.Combine(dir, name);
            // The empty-path and missing.csv cases get no file; empty.csv has only its header
            // line, so it holds no data rows.
            if (name == "white.txt" || name == "empty.csv")
                File.WriteAllText(path, name == "empty.csv" ? "wavelength,reflectance\n" : "400,0.98\n");

            // The expected text goes through ToMultiLanguage, so the check holds whichever
            // language is loaded.
            Assert.Equal(message.ToMultiLanguage(), CamerasHelper.LoadWhiteRefFile(path));
            Assert.Null(CamerasHelper.TupWhiteRef);
        }
    }
}
