/*
 * Tests lens correction from two file forms: a JSON text file read by LensAdjustInfo, and a binary
 * LensCorrectionData file with a verification code. Line builds one float bil line of 4 samples by
 * 3 bands from Cube.V. The calibration methods scale that line in place, and Scaled checks each
 * value against V times the expected coefficient.
 */
using System;
using System.IO;
using System.Linq;
using Hyperspectral.LensCorrectionFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Hyperspectral.Tools;
using Xunit;

namespace Tests.Hyperspectral
{
    [Collection("Hyperspectral")]
    public class LensTests
    {
        /// <summary>
        /// Per-sample line coefficients, the same as the Value array in the text file.
        /// </summary>
        static readonly float[] Row = { 1f, 1.1f, 1.2f, 1.3f };

        static byte[] Line(int l)
        {
            // 4 samples × 3 bands × 4 bytes per float; element i belongs to band i / 4 and sample
            // i % 4.
            var b = new byte[4 * 3 * 4];
            for (int i = 0; i < 12; i++) Cube.Put(b, i, 4, Cube.V(l, i % 4, i / 4));
            return b;
        }

        static void Scaled(int l, byte[] data, Func<int, int, float> coef)
        {
            // Compared to 5 decimal places.
            for (int i = 0; i < 12; i++) Assert.Equal(Cube.V(l, i % 4, i / 4) * coef(i / 4, i % 4), BitConverter.ToSingle(data, i * 4), 5);
        }

        [Fact]
        public void LensCorrectionFromJsonFile()
        {
            var dir = Cube.Dir();
            File.WriteAllText(dir + "lens" + LensAdjustInfo.FILE_EXTENSION,
                "{\"Samples\":4,\"Bands\":3,\"Coefficients\":[{\"Key\":0,\"Value\":[1,1.1,1.2,1.3],\"SurfaceValue\":[[1,1,1,1],[2,2,2,2]]}]}");
            // Saves a copy under another name and loads that copy, so the checks below cover the
            // save and load round trip.
            LensAdjustInfo.Save(dir + "copy.txt", LensAdjustInfo.FromFile(dir + "lens" + LensAdjustInfo.FILE_EXTENSION));
            var lens = LensAdjustInfo.FromFile(dir + "copy.txt");
            Assert.Equal((4, 3), (lens.Samples, lens.Bands));

            var bil = SpectraFactory.SpectraOfLine(EnumInterleave.bil);
            var data = Line(0);
            // Each sample is multiplied by its Row coefficient in every band.
            bil.LineLensCalibration(data, 4, 3, 4, lens.Line, lens.Bands, lens.Samples);
            Scaled(0, data, (b, s) => Row[s]);
            data = Line(1);
            bil.SufaceLensCalibration(data, 1, 4, 3, 4, lens.Surface, lens.Bands, lens.Samples);
            Scaled(1, data, (b, s) => 2);
        }

        [Fact]
        public void LensCorrectionFromBinaryFile()
        {
            var path = Cube.Dir() + "lens" + LensCorrectionData.FILE_EXTENSION;
            var header = new LensCorrectionHeader { Lines = 1, Samples = 2, Bands = 3, InstrumentSN = "SN1", WaveLength = new float[] { 550, 680, 800 } };
            using (var lens = new LensCorrectionData(header))
            {
                // Six coefficients for 2 samples × 3 bands.
                lens.SetLineData(new[] { 1f, 2f, 3f, 4f, 5f, 6f });
                // The code is created before saving, so VerifCorrectionData can pass on the
                // reloaded file.
                lens.CreateVerificationCode();
                lens.Save(path);
            }
            using (var lens = new LensCorrectionData(path))
            {
                Assert.True(lens.VerifCorrectionData());
                Assert.Equal((LensCorrectionHeader.CorrectionType.Line, 2, 3, "SN1"), (lens.Header.Type, lens.Samples, lens.Bands, lens.Header.InstrumentSN));
                // Each target wavelength maps to the nearest stored band: 690 to 680, 540 to 550
                // and 900 to 800.
                var bands = lens.GetTargetWaveIndex(new float[] { 690, 540, 900 });
                Assert.Equal(new[] { 1, 0, 2 }, bands);
                // 2 coefficient samples spread over 4: nearest sample 0,1,1,1 (ratio 0.5, rounded away from zero)
                var coef = lens.GetTargetLineData(0, bands, 4);
                // Blocks follow the target band order: band 1 gives 3 and 4, band 0 gives 1 and 2,
                // and band 2 gives 5 and 6.
                Assert.Equal(new[] { 3f, 4, 4, 4, 1, 2, 2, 2, 5, 6, 6, 6 }, coef);
                // With the last flag set, the samples come out reversed: 6 for the first sample,
                // then 5 spread over the rest.
                Assert.Equal(new[] { 6f, 5, 5, 5 }, lens.GetTargetLineData(0, new[] { 2 }, 4, true));
                var data = Line(2);
                SpectraFactory.SpectraOfLine(EnumInterleave.bil).LineLensCalibration(data, 4, 3, 4, coef);
                Scaled(2, data, (b, s) => coef[s + b * 4]);
            }
        }
    }
}
