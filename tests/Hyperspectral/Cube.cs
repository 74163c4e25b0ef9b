/*
 * Builds test cubes on disk. Dir makes a unique temp folder, Write fills a bil cube line by line
 * from a value function and then saves its header, and Put encodes one value in the cube's data
 * type. Tests pass an Hdr result to Write and open the returned base path with SPE.
 */
using System;
using System.IO;
using Hyperspectral.SpectralFile;

namespace Tests.Hyperspectral
{
    /// <summary>Makes small ENVI cubes (HDR + .spe) in a temp folder for the tests.</summary>
    static class Cube
    {
        public static string Dir()
        {
            // A new GUID on each call keeps tests from sharing files.
            var d = Path.Combine(Path.GetTempPath(), "hs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d + Path.DirectorySeparatorChar;
        }

        /// <summary>value 0.1(b+1)+0.01s+0.001l, scaled for integer types.</summary>
        public static float V(int l, int s, int b) => 0.1f * (b + 1) + 0.01f * s + 0.001f * l;

        public static HDR Hdr(int dataType, int samples = 4, int lines = 4, float[] wl = null, EnumInterleave il = EnumInterleave.bil)
            => new HDR { Samples = samples, Lines = lines, Bands = (wl ?? new float[] { 550, 680, 800 }).Length, DataType = dataType, Interleave = il, WaveLength = wl ?? new float[] { 550, 680, 800 } };

        /// <summary>Writes a bil cube through SPE.AddLineData and HDR.Save; f gives the value of (line, sample, band).</summary>
        public static string Write(string path, HDR hdr, Func<int, int, int, float> f = null, float scale = 1)
        {
            f = f ?? V;
            using (var spe = new SPE(hdr, path + ".spe"))
            {
                for (int l = 0; l < hdr.Lines; l++)
                {
                    // A bil line holds all samples of band 0, then all of band 1, and so on, so
                    // element (b, s) sits at b × Samples + s.
                    var line = new byte[hdr.SizeOfLine];
                    for (int b = 0; b < hdr.Bands; b++)
                        for (int s = 0; s < hdr.Samples; s++)
                            Put(line, (b * hdr.Samples + s), hdr.DataType, f(l, s, b) * scale);
                    spe.AddLineData(l, line);
                }
            }
            // The header is saved after the data, under the same base path.
            hdr.Save(path + ".hdr");
            return path;
        }

        public static void Put(byte[] dst, int i, int dataType, float v)
        {
            // Type 4 stores a 4-byte float, types 12 and 14 a rounded 16-bit unsigned value, and
            // any other type one rounded byte.
            if (dataType == 4) BitConverter.GetBytes(v).CopyTo(dst, i * 4);
            else if (dataType == 12 || dataType == 14) BitConverter.GetBytes((ushort)Math.Round(v)).CopyTo(dst, i * 2);
            else dst[i] = (byte)Math.Round(v);
        }
    }
}
