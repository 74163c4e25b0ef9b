/*
 * Writes constant-valued black and white correction files through a helper, then checks their
 * round trip, the verification code after a changed byte, the refusal of a file whose extension
 * does not match its type, and that every reflectance route agrees. Line, surface and point
 * references, fitted k and b or raw black and white data, bytes or floats, must all yield (v −
 * 0.01) / 0.89 × 0.99, and black-only subtraction must clip at zero.
 */
using System;
using System.IO;
using System.Linq;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Hyperspectral.Tools;
using Xunit;
using static Hyperspectral.ReflCharFile.CorrectionHeader;

namespace Tests.Hyperspectral
{
    [Collection("Hyperspectral")]
    public class ReflectanceTests
    {
        const int S = 4, B = 3;

        /// <summary>Writes a correction file (all values v) with its verification code and opens it again.</summary>
        static CorrectionData Correction(string dir, CorrectionDataType dt, CorrectionType t, int lines, int samples, float v)
        {
            // Files are named by correction type plus the extension of their data type, so a white
            // line file is "Line" + the white extension, the path the first test rebuilds.
            var path = dir + t + (dt == CorrectionDataType.WhiteCorrection ? CorrectionData.FILE_EXTENSION_WHITE : CorrectionData.FILE_EXTENSION_BLACK);
            var h = new CorrectionHeader { Lines = lines, Samples = samples, Bands = B, CameraSN = "SN1", DataType = dt, Type = t, WaveLength = new float[] { 550, 680, 800 } };
            if (dt == CorrectionDataType.WhiteCorrection) h.ReflexCoefficient = new[] { 99f, 99f, 99f }; // percent, read as 0.99
            using (var c = new CorrectionData(h))
            {
                for (int l = 0; l < lines; l++) c.AddLineData(l, Enumerable.Repeat(v, samples * B).ToArray());
                // The code is made after every line is added and before Save, so it covers the
                // values that reach the disk.
                c.CreateVerificationCode();
                c.Save(path);
            }
            // Returns a reader opened from the saved file, so tests check what was written;
            // callers dispose it.
            return new CorrectionData(path);
        }

        /// <summary>
        /// Values run band by band: value i is sample i % S of band i / S, e.g. i = 5 is sample 1
        /// of band 1.
        /// </summary>
        static float[] Line(int l) => Enumerable.Range(0, S * B).Select(i => Cube.V(l, i % S, i / S)).ToArray();
        /// <summary>
        /// Bytes and Floats convert with BlockCopy in the machine's byte order, four bytes per
        /// float.
        /// </summary>
        static byte[] Bytes(float[] f) { var b = new byte[f.Length * 4]; Buffer.BlockCopy(f, 0, b, 0, b.Length); return b; }
        static float[] Floats(byte[] b) { var f = new float[b.Length / 4]; Buffer.BlockCopy(b, 0, f, 0, b.Length); return f; }
        /// <summary>
        /// Expected reflectance with black 0.01, white 0.9 and coefficient 0.99, to 4 decimals: v =
        /// 0.455 gives 0.445 / 0.89 × 0.99 = 0.495.
        /// </summary>
        static void Reflectance(float[] line, float[] r) => Assert.All(Enumerable.Range(0, line.Length), i => Assert.Equal((line[i] - 0.01f) / 0.89f * 0.99f, r[i], 4));

        [Fact]
        public void CorrectionFileWriteReadAndVerificationCode()
        {
            var dir = Cube.Dir();
            string path;
            using (var white = Correction(dir, CorrectionDataType.WhiteCorrection, CorrectionType.Line, 1, S, 0.9f))
            {
                Assert.Equal((CorrectionDataType.WhiteCorrection, CorrectionType.Line, 1, S, B, "SN1"), (white.Header.DataType, white.Header.Type, white.Lines, white.Samples, white.Bands, white.Header.CameraSN));
                Assert.Equal(new[] { 0.99f, 0.99f, 0.99f }, white.Header.ReflexCoefficient);
                Assert.Equal(new float[] { 550, 680, 800 }, white.Header.WaveLength);
                Assert.Equal(Enumerable.Repeat(0.9f, S * B), white.GetLineData(0));
                Assert.Equal(new[] { 0.9f }, white.GetPointData(0, 2, new[] { 1 }));
                Assert.True(white.VerifCorrectionData());
                path = dir + "Line" + CorrectionData.FILE_EXTENSION_WHITE;
                white.Save(dir + "copy" + CorrectionData.FILE_EXTENSION_WHITE); // an opened file saved again keeps its data
            }
            using (var copy = new CorrectionData(dir + "copy" + CorrectionData.FILE_EXTENSION_WHITE)) Assert.Equal(Enumerable.Repeat(0.9f, S * B), copy.GetLineData(0));
            var bytes = File.ReadAllBytes(path);
            // Flipping bit 0x40 changes one byte within the last S × B × 4 bytes of the file.
            bytes[bytes.Length - S * B * 4] ^= 0x40; // a changed value fails the verification
            File.WriteAllBytes(path, bytes);
            using (var changed = new CorrectionData(path)) Assert.False(changed.VerifCorrectionData());
            File.Copy(path, dir + "w" + CorrectionData.FILE_EXTENSION_BLACK);
            // The same white file under the black extension is refused with ArgumentException, so
            // the extension has to agree with the header's data type.
            Assert.Throws<ArgumentException>(() => new CorrectionData(dir + "w" + CorrectionData.FILE_EXTENSION_BLACK));
        }

        [Fact]
        public void ReflectanceFromPointLineAndSurfaceReferences()
        {
            var dir = Cube.Dir();
            var bil = SpectraFactory.SpectraOfLine(EnumInterleave.bil);
            var point = SpectraFactory.SpectraOfPoint(EnumInterleave.bil);
            var line = Line(2);
            using (var blackLine = Correction(dir, CorrectionDataType.BlackCorrection, CorrectionType.Line, 1, S, 0.01f))
            using (var whiteLine = Correction(dir, CorrectionDataType.WhiteCorrection, CorrectionType.Line, 1, S, 0.9f))
            using (var whiteSurface = Correction(dir, CorrectionDataType.WhiteCorrection, CorrectionType.Suface, 3, S, 0.9f))
            using (var blackPoint = Correction(dir, CorrectionDataType.BlackCorrection, CorrectionType.Point, 1, 1, 0.01f))
            using (var whitePoint = Correction(dir, CorrectionDataType.WhiteCorrection, CorrectionType.Point, 1, 1, 0.9f))
            {
                // k and b come from one white and one black line; each route below is held to the
                // same Reflectance formula, this first one on bytes of data type 4.
                var (k, b) = Calculate.LinearEquationFromLine(whiteLine, blackLine, false);
                Reflectance(line, Floats(bil.ReflexCalibrationFromLine(Bytes(line), k, b, S, B, 4)));
                (k, b) = Calculate.LinearEquationFromSuface(1, whiteSurface, blackLine, false);
                Reflectance(line, bil.ReflexCalibrationFromLine(line, k, b, S, B));
                (k, b) = Calculate.LinearEquationFromPoint(whitePoint, blackPoint, S, false);
                Reflectance(line, bil.ReflexCalibrationFromLine(line, k, b, S, B));
                // ToPoint takes one pixel's B values (argument 1) out of the BIL line; k and b are
                // cut down the same way for the point route.
                var px = bil.ToPoint(line, S, B, 1);
                Reflectance(px, point.ReflexCalibrationFromPoint(px, bil.ToPoint(k, S, B, 1), bil.ToPoint(b, S, B, 1)));

                // black/white lines directly, float data (dataType 4)
                var coef = whiteLine.Header.ReflexCoefficient;
                // These routes take the raw black and white data and the coefficient instead of a
                // fitted k and b.
                Reflectance(line, Floats(bil.ReflexCalibrationFromLine(Bytes(line), blackLine.GetLineData(0), whiteLine.GetLineData(0), coef, S, B, 4)));
                Reflectance(line, Floats(bil.ReflexCalibrationFromPoint(Bytes(line), blackPoint.GetPointData(0, 0), whitePoint.GetPointData(0, 0), coef, S, B, 4)));
                Reflectance(px, point.ReflexCalibrationFromPoint(px, blackPoint.GetPointData(0, 0), whitePoint.GetPointData(0, 0), coef));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BlackCalibrationFromPointAndLine(bool fromLine)
        {
            var bil = SpectraFactory.SpectraOfLine(EnumInterleave.bil);
            var line = Line(1);
            var r = fromLine
                ? Floats(bil.BlackCalibrationFormLine(Bytes(line), Enumerable.Repeat(0.11f, S * B).ToArray(), S, B, 4))
                : Floats(bil.BlackCalibrationFormPoint(Bytes(line), new[] { 0.11f, 0.11f, 0.11f }, S, B, 4));
            // Subtraction clips at zero, so values below 0.11 come out as 0.
            Assert.All(Enumerable.Range(0, line.Length), i => Assert.Equal(Math.Max(0, line[i] - 0.11f), r[i], 5));
            // Two 16-bit samples, one band, little-endian: {5, 0} is 5 and {200, 1} is 456; minus
            // 10 and 100 they give 0 (clipped) and 356.
            var u16 = bil.BlackCalibrationFormLine(new byte[] { 5, 0, 200, 1 }, new[] { 10f, 100f }, 2, 1, 12);
            Assert.Equal(new ushort[] { 0, 356 }, new[] { BitConverter.ToUInt16(u16, 0), BitConverter.ToUInt16(u16, 2) });
        }
    }
}
