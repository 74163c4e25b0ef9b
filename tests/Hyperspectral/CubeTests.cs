/*
 * Writes small spectral cubes to disk, reopens them with SPE and compares shape, wavelengths and
 * pixel values with what was written, so the reader and the writer are checked against each other.
 * Further tests read a hand-written header whose brace lists span several lines, run the
 * nearest-band NDVI lookup, convert BIL to BIP and back, rotate a cube, save per-pixel and
 * per-frame results, and round-trip an irradiance file before applying its line-by-line
 * calibration.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Hyperspectral.Index;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Xunit;

namespace Tests.Hyperspectral
{
    // One collection: the saves map their output under the fixed name "tmp", so they must not run at the same time.
    [Collection("Hyperspectral")]
    public class CubeTests
    {
        /// <summary>
        /// In ENVI numbering 4 is 32-bit float, 12 unsigned 16-bit and 1 byte; the integer types
        /// are run with scales 1000 and 100 and compared within 0.5, since what they store is whole
        /// numbers.
        /// </summary>
        [Theory]
        [InlineData(4, 1f)]
        [InlineData(12, 1000f)]
        [InlineData(1, 100f)]
        public void WrittenCubeReadsBackThroughSpe(int dataType, float scale)
        {
            var path = Cube.Dir() + "cube";
            // The zero-filled cube only makes the files exist; every value checked below must come
            // from the second write, so leftover zeros would fail the loop.
            Cube.Write(path, Cube.Hdr(dataType), (l, s, b) => 0, scale);
            Cube.Write(path, Cube.Hdr(dataType), scale: scale); // a path that already exists is written again
            using (var spe = new SPE(path + ".hdr"))
            {
                Assert.Equal(new[] { 4, 4, 3, dataType }, new[] { spe.Lines, spe.Samples, spe.Bands, spe.DataType });
                Assert.Equal(new float[] { 550, 680, 800 }, spe.Hdr.WaveLength);
                for (int l = 0; l < 4; l++)
                    for (int s = 0; s < 4; s++)
                        for (int b = 0; b < 3; b++)
                            Assert.Equal(Cube.V(l, s, b) * scale, spe[l, s][b], dataType == 4 ? 0.00001f : 0.5f);
            }
        }

        [Fact]
        public void HeaderWithListOverSeveralLinesReads()
        {
            var path = Cube.Dir() + "envi";
            // The description and wavelength lists open their brace on one line and close it on a
            // later one, with CRLF endings, so the reader has to join lines up to the closing
            // brace.
            File.WriteAllText(path + ".hdr", "ENVI\r\ndescription = {\r\n  written by ENVI}\r\nsamples = 2\r\nlines = 1\r\nbands = 3\r\n" +
                "data type = 4\r\ninterleave = bil\r\nwavelength = {\r\n 550.0, 680.0,\r\n 800.0}\r\n");
            // 24 bytes fit the header: 1 line × 2 samples × 3 bands × 4 bytes per type 4 float;
            // all zero, since only the wavelengths are checked.
            File.WriteAllBytes(path + ".spe", new byte[24]);
            using (var spe = new SPE(path))
                Assert.Equal(new float[] { 550, 680, 800 }, spe.Hdr.WaveLength);
        }

        /// <summary>The README example: read a cube, compute an index.</summary>
        [Fact]
        public void ReadmeExample()
        {
            // Every pixel holds 0.3, 0.1 and 0.5 at 550, 680 and 800 nm, so NDVI = (0.5 − 0.1) /
            // (0.5 + 0.1) ≈ 0.667 whichever pixel is read.
            var path = Cube.Write(Cube.Dir() + "cube", Cube.Hdr(4), (l, s, b) => new[] { 0.3f, 0.1f, 0.5f }[b]) + ".hdr";
            float value;
            // README begin
            using (var spe = new SPE(path))                      // cube.hdr + cube.spe
            {
                var ndvi = new NormalizedDifferenceVegetationIndex();
                var p = ndvi.GetIndexParams();                   // NIR 800 nm, RED 680 nm
                var wl = spe.Hdr.WaveLength;
                // Index of the wavelength nearest to nm: here Band(800) is 2 and Band(680) is 1;
                // OrderBy is stable, so a tie picks the earlier wavelength.
                int Band(float nm) => Array.IndexOf(wl, wl.OrderBy(w => Math.Abs(w - nm)).First());
                float[] spectrum = spe[0, 0];                    // line 0, sample 0: all bands
                value = ndvi.Calculate(spectrum[Band(p[0].Value)], spectrum[Band(p[1].Value)]);
            }
            // README end
            Assert.Equal(0.667f, value, 3);
        }

        [Fact]
        public void TransformBilToBipAndBack()
        {
            var hdr = Cube.Hdr(4, 2, 3, new float[] { 500, 600, 700, 800, 900 });
            using (var spe = new SPE(Cube.Write(Cube.Dir() + "c", hdr)))
            using (var bip = spe.Transform(EnumInterleave.bip))
            using (var bil = bip.Transform(EnumInterleave.bil))
            using (var rot = SpectraFactory.SpectraOfSPE(EnumInterleave.bil).Rotaion(spe, -90))
            {
                Assert.Equal(EnumInterleave.bip, bip.Hdr.Interleave);
                // A BIP line stores each sample's bands together, so sample 1, band 4 of a 5-band
                // float line starts at byte (1 × 5 + 4) × 4 = 36.
                Assert.Equal(Cube.V(2, 1, 4), System.BitConverter.ToSingle(bip.GetLineData(2), (1 * 5 + 4) * 4));
                for (int l = 0; l < 3; l++)
                {
                    Assert.Equal(spe.GetLineData(l), bil.GetLineData(l));
                    for (int s = 0; s < 2; s++) Assert.Equal(spe[l, s], bip[l, s]);
                }
                // Rotated 270 degrees (-90): the 3 lines of 2 samples become 2 lines of 3; sample s of line l was sample l of line 2 - s.
                Assert.Equal((2, 3), (rot.Lines, rot.Samples));
                for (int l = 0; l < 2; l++)
                    for (int s = 0; s < 3; s++) Assert.Equal(spe[2 - s, l], rot[l, s]);
            }
        }

        [Fact]
        public void SaveWithHandlePixelAndFrame()
        {
            var dir = Cube.Dir();
            using (var spe = new SPE(Cube.Write(dir + "c", Cube.Hdr(4))))
            {
                var outHdr = Cube.Hdr(12, wl: new float[] { 1 });
                for (int i = 0; i < 2; i++) // second save overwrites
                    spe.SaveWithHandlePixel(dir + "px", outHdr, (x, y, s) => new[] { (s[2] - s[0]) * 1000 });
                using (var px = new SPE(dir + "px"))
                    Assert.All(Enumerable.Range(0, 16), i => Assert.Equal(200, px[i / 4, i % 4][0], 1f));

                var frameHdr = Cube.Hdr(4, 2, 2, new float[] { 800 });
                // The 2 × 2 rectangle at (1, 1) and the band list { 2 } keep only band 2, so
                // output pixel (l, s) is source pixel (l + 1, s + 1); saved as fr.spe, opened
                // through fr.hdr.
                spe.SaveWithHandleFrame(dir + "fr.spe", frameHdr, (x, data) => data, new Rectangle(1, 1, 2, 2), new[] { 2 });
                using (var fr = new SPE(dir + "fr.hdr"))
                    for (int l = 0; l < 2; l++)
                        for (int s = 0; s < 2; s++)
                            Assert.Equal(Cube.V(l + 1, s + 1, 2), fr[l, s][0], 5);
            }
        }

        [Fact]
        public void IrradianceFileAndCalibration()
        {
            var path = Cube.Write(Cube.Dir() + "c", Cube.Hdr(4));
            var irr = new Irradiance();
            irr.Items.Add(new Irradiance.IrradianceItem { LineIndex = 3, IrradianceValue = 2f, ExposureTime = 5 });
            irr.Items.Add(new Irradiance.IrradianceItem { LineIndex = 0, IrradianceValue = 1f, ExposureTime = 5 });
            Irradiance.Save(path + ".e", irr);
            var back = Irradiance.FromFile(path + ".e");
            Assert.Equal(new[] { 0, 3 }, back.Items.Select(i => i.LineIndex));
            Assert.Equal(2f, back.Items[1].IrradianceValue);
            using (var spe = new SPE(path + ".e"))
            {
                spe.IrradianceCalibration();
                Assert.True(spe.Hdr.IrradianceCalibration);
                // factor first/irradiance, linear in the line between two items: 1, 5/6, 4/6, 1/2
                var f = new[] { 1f, 5 / 6f, 4 / 6f, 0.5f };
                for (int l = 0; l < 4; l++) Assert.Equal(Cube.V(l, 1, 2) * f[l], spe[l, 1][2], 5);
            }
        }
    }
}
