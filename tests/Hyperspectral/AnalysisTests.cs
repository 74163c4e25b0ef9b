/*
 * Exercises the spectral analysis tools on tiny cubes written by Cube: principal components, CIE
 * colour conversion, RGB and CIE previews, k-means, distance measures and wavelength correction
 * from coefficient text. Each test builds its cube in a fresh temp folder, opens it through SPE
 * and checks the results against values worked out by hand. The class belongs to the Hyperspectral
 * collection, so xUnit never runs it in parallel with the other classes of that collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Hyperspectral.Images;
using Hyperspectral.PCA;
using Hyperspectral.SifccFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Hyperspectral.Tools;
using Xunit;

namespace Tests.Hyperspectral
{
    [Collection("Hyperspectral")]
    public class AnalysisTests
    {
        [Fact]
        public void PcaOfDependentBandsLeavesTwoComponents()
        {
            var dir = Cube.Dir();
            // band 3 = band 1 + band 2: two components carry everything
            using (var spe = new SPE(Cube.Write(dir + "c", Cube.Hdr(4), (l, s, b) => b == 0 ? s : b == 1 ? l * l : s + l * l)))
                new PCAHelper().PrincipalComponentAnalysis(spe, dir + "pca", 3);
            using (var pca = new SPE(dir + "pca"))
            {
                // The component file keeps float data (type 4) and carries no wavelength list.
                Assert.Equal((3, 4, null), (pca.Bands, pca.DataType, pca.Hdr.WaveLength));
                // Reads all 16 pixels: i / 4 is the line and i % 4 the sample.
                var px = Enumerable.Range(0, 16).Select(i => pca[i / 4, i % 4]).ToList();
                Assert.All(px, p => Assert.Equal(0, p[2], 3));
                // Sum of squares per component; the check requires components sorted by falling
                // variance and a second component that is not empty.
                Func<int, double> variance = c => px.Select(p => (double)p[c] * p[c]).Sum();
                Assert.True(variance(0) >= variance(1) && variance(1) > 1);
            }
        }

        [Fact]
        public void CieColourFormula()
        {
            // A flat 100% reflector at 43 steps of 10 nm, the same grid as the 360 nm based list
            // used for the CIE preview.
            var white = Enumerable.Repeat(100f, 43).ToArray();
            var (x, y, z) = ColorFormula.Spectrum2XYZ(white, LightSource.D65, Angle.TenDegree);
            // plain sums of the 10 nm CIE tables give 94.82, 100, 107.38; weighted tables list 94.81, 100, 107.32
            Assert.InRange(x, 94.71, 94.91); Assert.Equal(100, y, 6); Assert.InRange(z, 107.22, 107.42);
            // Y of a perfect white is normalised to 100 under every light source in the enum.
            Assert.All(Enum.GetValues(typeof(LightSource)).Cast<LightSource>(), ls => Assert.Equal(100, ColorFormula.Spectrum2XYZ(white, ls, Angle.TwoDegree).Y, 6));
            (x, y, z) = ColorFormula.Spectrum2XYZ(white, LightSource.D65, Angle.TwoDegree);
            Assert.InRange(x, 94.95, 95.15); Assert.InRange(z, 108.78, 108.98);
            (x, y, z) = ColorFormula.Spectrum2XYZ(white, LightSource.A, Angle.TwoDegree);
            Assert.InRange(x, 109.65, 110.05); Assert.InRange(z, 35.38, 35.78); // 1 nm tables: 109.85, 35.58
            // fluorescent lamps: the mercury lines between the 10 nm steps count (CIE 15 chromaticities of F2, F11)
            foreach (var (ls, cx, cy) in new[] { (LightSource.F2, 0.3721, 0.3753), (LightSource.F11, 0.3805, 0.3771) })
            {
                (x, y, z) = ColorFormula.Spectrum2XYZ(white, ls, Angle.TwoDegree);
                Assert.Equal(cx, x / (x + y + z), 2); Assert.Equal(cy, y / (x + y + z), 2);
            }
            var w = ColorFormula.Spectrum2XYZ(white, LightSource.D65, Angle.TenDegree);
            // Half the white's XYZ gives Y 50, and L = 116·0.5^(1/3) − 16 ≈ 76.07; a and b stay 0
            // because the sample is neutral.
            var lab = ColorFormula.XYZ2LAB(w.X / 2, w.Y / 2, w.Z / 2, LightSource.D65, Angle.TenDegree);
            Assert.Equal(76.07, lab.L, 2); Assert.Equal(0, lab.a, 1); Assert.Equal(0, lab.b, 1);
            // The Lab of pure sRGB red maps back to (255, 0, 0), and mid-grey L 50 gives 119 in
            // each channel.
            Assert.Equal(((byte)255, (byte)0, (byte)0), ColorFormula.Lab2RGB(53.2408, 80.0925, 67.2032));
            Assert.Equal(((byte)119, (byte)119, (byte)119), ColorFormula.Lab2RGB(50, 0, 0));
            // The flat white spectrum saturates all three channels at 255.
            Assert.Equal(((byte)255, (byte)255, (byte)255), white.ToRGB());
            var red = Enumerable.Range(0, 43).Select(i => i >= 24 ? 90f : 5f).ToArray(); // reflects from 600 nm on
            var (r, g, b) = red.ToRGB();
            Assert.True(r > 200 && g < 100 && b < 100);
        }

        [Fact]
        public void RgbAndCiePreviewsAndBitmaps()
        {
            var dir = Cube.Dir();
            // A handler for bil cubes; the same factory supplies the line and surface variants
            // used further down.
            var bil = SpectraFactory.SpectraOfSPE(EnumInterleave.bil);
            using (var spe = new SPE(Cube.Write(dir + "c", Cube.Hdr(4))))
            {
                var channels = bil.GetRGBChannels(spe);
                Assert.Equal(new[] { 1, 0, 0 }, channels); // red 680 nm, green 550 nm, no blue band
                var t = bil.GetThreshold(spe, channels, 1f, 1, 1);
                Assert.Equal(new[] { Cube.V(3, 3, 1), Cube.V(3, 3, 0), Cube.V(3, 3, 0) }, t);
                byte[] bgr = null;
                // The callback also runs with partial data; only the call with end set keeps the
                // final BGR buffer.
                bil.ToBGR(spe, (1, 0, 0), (t[0], t[1], t[2]), (data, done, total, end) => bgr = end ? data : bgr);
                var bmp = bgr.ToBitmap(4, 4); // width: lines, height: samples
                Assert.Equal(Color.FromArgb(255, 255, 255).ToArgb(), bmp.GetPixel(3, 3).ToArgb());
                Assert.Equal(Color.FromArgb((byte)(0.2f / t[0] * 255), (byte)(0.1f / t[1] * 255), (byte)(0.1f / t[2] * 255)).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
            }
            var wl = Enumerable.Range(0, 43).Select(i => 360f + 10 * i).ToArray();
            // A float cube of 2 samples by 3 lines over the 43 wavelengths, every value 0.5, which
            // is a 50% grey.
            using (var spe = new SPE(Cube.Write(dir + "grey", Cube.Hdr(4, 2, 3, wl), (l, s, b) => 0.5f)))
            {
                byte[] bgr = null;
                bil.ToCIEBGR(spe, new Spectrum43Finder(wl, 5), LightSource.D65, Angle.TenDegree, null, (data, done, total, end) => bgr = end ? data : bgr);
                Assert.Equal(Enumerable.Repeat((byte)188, 2 * 3 * 3), bgr); // Y 50 -> L 76 -> sRGB 188
                // Rendering one line of the same cube gives the same grey for its 2 pixels, 3
                // bytes each.
                var line = SpectraFactory.SpectraOfLine(EnumInterleave.bil).ToCIEBGR(spe.GetLineData(0), 2, 43, 4, new Spectrum43Finder(wl, 5));
                Assert.Equal(Enumerable.Repeat((byte)188, 2 * 3), line);
            }
            // Values are scaled against a maximum of 1: 0.5 truncates to 127, and 2 is clipped to
            // 255.
            var gray = new[] { 0f, 0.5f, 1f, 2f }.ToGrayBitmap(2, 2, 1f);
            Assert.Equal(new[] { 0, 127, 255, 255 }, new[] { gray.GetPixel(0, 0).R, gray.GetPixel(1, 0).G, gray.GetPixel(0, 1).B, gray.GetPixel(1, 1).R }.Select(v => (int)v));
            // Values above 0.5 map to green, others to red plus blue; pixel (0,0) holds 0 and
            // pixel (1,0) holds 1.
            var heat = new[] { 0f, 1f }.ToHeatMap(2, 1, v => v > 0.5f ? ((byte)0, (byte)255, (byte)0) : ((byte)255, (byte)0, (byte)255));
            Assert.Equal((Color.Magenta.ToArgb(), Color.Lime.ToArgb()), (heat.GetPixel(0, 0).ToArgb(), heat.GetPixel(1, 0).ToArgb()));
            Assert.Equal(Color.Blue.ToArgb(), new[] { 0f }.ToHeatMap(1, 1, v => ((byte)255, (byte)0, (byte)0)).GetPixel(0, 0).ToArgb()); // blue, green, red
        }

        [Fact]
        public void KMeansSplitsTwoMaterials()
        {
            // Samples 0 and 1 are a flat 0.1 material, samples 2 and 3 a brighter one that rises
            // by 0.1 per band.
            var path = Cube.Write(Cube.Dir() + "c", Cube.Hdr(4), (l, s, b) => s < 2 ? 0.1f : 0.5f + 0.1f * b);
            using (var spe = new SPE(path))
            {
                // Clusters the whole 4×4 region into 2 classes over 3 bands, with seeds at (0,0)
                // and (0,3), one in each material.
                var labels = SpectraFactory.SpectraOfSurface(EnumInterleave.bil).KMean(spe, 0, 0, 4, 4, 2, 3,
                    new[] { new Point(0, 0), new Point(0, 3) }, Calculate.EuclideanDistance, null, null, null, 1000, null, null);
                Assert.Equal(Enumerable.Range(0, 16).Select(i => (byte)(i / 4 < 2 ? 0 : 1)), labels); // index line + sample * 4
            }
            var points = new List<Point> { new Point(0, 0), new Point(1, 0), new Point(10, 10), new Point(11, 10) };
            // The result lines up with the input list, so groups[i] holds the cluster of
            // points[i].
            var groups = KMeans.Cluster(points, 2, 3, (a, b) => (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)));
            Assert.Equal(groups[0].Index, groups[1].Index);
            Assert.Equal(groups[2].Index, groups[3].Index);
            Assert.NotEqual(groups[0].Index, groups[2].Index);
        }

        [Fact]
        public void SpectralDistances()
        {
            float[] a = { 1, 2, 3 }, c = { 1, 2, 5 };
            // The angle between (1,0) and (1,1) is 45°, or π/4, and its cosine is √0.5.
            Assert.Equal(Math.PI / 4, Calculate.SpectralAngle(new[] { 1f, 0 }, new[] { 1f, 1 }), 5);
            Assert.Equal(Math.Sqrt(0.5), Calculate.CosineSimularity(new[] { 1f, 0 }, new[] { 1f, 1 }), 5);
            // a and c differ only in the last band, by 2, so Euclidean distance and Mahalanobis
            // distance with the identity matrix both give 2.
            Assert.Equal(2, Calculate.EuclideanDistance(a, c), 5);
            Assert.Equal(2, Calculate.MahalanobisDistance(a, c, MathNet.Numerics.LinearAlgebra.Matrix<float>.Build.DenseIdentity(3)), 5);
            // Exact linear relations give correlations of +1 and −1.
            Assert.Equal(new[] { 1f, -1f }, new[] { Calculate.PearsonCorrelation(a, new[] { 2f, 4, 6 }), Calculate.PearsonCorrelation(a, new[] { 3f, 2, 1 }) });
            // Normalised, (1,2) becomes (1/3, 2/3) and (2,1) its reverse; each direction gives
            // −ln2/3 + 2·ln2/3 = ln2/3, and the two sum to 2·ln2/3.
            Assert.Equal(2 * Math.Log(2) / 3, Calculate.SpectralInfomationDivergence(new[] { 1f, 2 }, new[] { 2f, 1 }), 5);
            Assert.Equal(0, Calculate.SpectralInfomationDivergence(a, a));
            // Identical spectra give a divergence of 0 and a likelihood of 1.
            Assert.Equal(1, Calculate.MaximumLikelihoodEstimation(a, a));
        }

        [Fact]
        public void SifccWavelengthCorrection()
        {
            // band b of sample s was measured at 500 + 10b + s nm; the standard curve (sample 0) is 500 + 10b
            var text = string.Join(Environment.NewLine, new[] { "Version = 1", "Instrument SN = I1", "Sensor SN = S1" }
                .Concat(new[] { 0, 2, 3 }.SelectMany(s => new[] { "Coefficient.Samples = 4", "Coefficient.SampleBinning = 1", "Coefficient.Bands = 5",
                    "Coefficient.BandBinning = 1", $"Coefficient.Index = {s}", $"Coefficient.IsStandard = {s == 0}", $"Coefficient.Values = {500 + s},10" })));
            // Parses three coefficient blocks, for samples 0, 2 and 3; only sample 0 is marked
            // standard.
            var sifcc = BrireToSifcc.FromText(text);
            Assert.Equal(("I1", "S1", 3), (sifcc.InstrumentSN, sifcc.SensorSN, sifcc.Coefficients.Count));
            // Entry 1 is the block for sample 2: an offset of 500 + 2 and a step of 10.
            Assert.Equal(new[] { 502f, 10 }, sifcc.Coefficients[1].Values);

            var dir = Cube.Dir();
            var hdr = Cube.Hdr(4, 4, 2, Enumerable.Range(0, 5).Select(b => 500f + 10 * b).ToArray());
            // Binning 1 matches the SampleBinning and BandBinning written in the coefficient
            // blocks.
            hdr.SpaceBinning = hdr.SpectrumBinning = 1;
            // Each value is its own shifted wavelength over 1000 plus the line number, so a
            // correct result lies on the standard curve.
            using (var spe = new SPE(Cube.Write(dir + "c", hdr, (l, s, b) => (500 + 10 * b + s) / 1000f + l)))
                for (int i = 0; i < 2; i++) // the second run writes over the first
                    SpectraFactory.SpectraOfSPE(EnumInterleave.bil).CorrectWavelengthAndSaveSpe(spe, dir + "fixed", hdr.Clone(), sifcc.Coefficients);
            // The corrected cube is opened through its .hdr path, while the cubes above are opened
            // by base path.
            using (var fixd = new SPE(dir + "fixed.hdr"))
                for (int l = 0; l < 2; l++)
                    for (int s = 0; s < 4; s++)
                        Assert.Equal(Enumerable.Range(0, 5).Select(b => (500 + 10 * b) / 1000f + l), fixd[l, s], new FloatEq());
        }
    }
}
