/*
 * Reports the lens-correction coefficients that were multiplied into one pixel of a captured
 * image. The constructor decides once, from the image header and the configured correction file,
 * which source to load: a text surface table (LensAdjustInfo) or a binary LensCorrectionData with
 * bands matched to the camera's wavelengths. GetPointLensCoffcients reads from the binary data
 * when both it and its band map exist, otherwise from the surface table, and returns null when
 * neither is usable. Dispose releases the binary data.
 */
using Cameras;
using Hyperspectral.LensCorrectionFile;
using Hyperspectral.Tools;
using System;
using System.IO;
using System.Linq;

namespace MileVo
{
    /// <summary>
    /// 已采集图像某像素上所乘的镜头校正系数（图像采集时开启了镜头校正才有）。
    /// </summary>
    public class LensCorrectionHelper : IDisposable
    {
        private readonly CameraService service;
        private readonly LensAdjustInfo lensAdjustInfo;
        private readonly LensCorrectionData lensCorrectionData;
        private readonly int[] targetBands;
        private readonly bool sampleReverse;

        public LensCorrectionHelper(CameraService service)
        {
            this.service = service;
            var spe = service.DataHandler?.Spe;
            // If the header does not record that lens correction was applied, both sources stay
            // null and every lookup returns null.
            if (spe?.Hdr?.LensAdjust != true)
                return;
            string filepath = FileInfoHelper.GetLensCorrectFileName(service.CorrectSetting?.LensCorrectFileName);
            if (filepath == null || !File.Exists(filepath))
                return;
            // The file extension selects the parser; any other extension leaves both sources null.
            if (filepath.EndsWith(".briretolenstxt") || filepath.EndsWith(".txt"))
            {
                lensAdjustInfo = LensAdjustInfo.FromFile(filepath);
            }
            else if (filepath.EndsWith(".briretolens"))
            {
                lensCorrectionData = new LensCorrectionData(filepath);
                // Same direction rule as the grab: reversed when camera and file directions differ.
                sampleReverse = (spe.Hdr.SampleReverse == true) != lensCorrectionData.Header.SampleReverse;
                // Without configured wavelengths, targetBands stays null and lookups skip the
                // binary data.
                if (service.CameraParamsSetting?.WaveLength != null)
                    targetBands = lensCorrectionData.GetTargetWaveIndex(service.CameraParamsSetting.WaveLength);
            }
        }

        /// <summary>
        /// 像素 (x 列, y 行) 各波段的镜头校正系数；没有时为 null
        /// </summary>
        public float[] GetPointLensCoffcients(int x, int y)
        {
            var spe = service.DataHandler?.Spe;
            if (spe == null)
                return null;
            if (lensCorrectionData != null && targetBands != null)
            {
                // Row (y) is passed before column (x).
                return lensCorrectionData.GetTargetPointData(y, x, targetBands, spe.Samples, sampleReverse);
            }
            if (lensAdjustInfo?.Surface?.Count > 0)
            {
                // Same grid mapping as SufaceLensCalibration.
                var ratioBand = (float)lensAdjustInfo.Bands / spe.Bands;
                var ratioSamples = (float)lensAdjustInfo.Samples / spe.Samples;
                var coefficients = new float[spe.Bands];
                for (int band = 0; band < spe.Bands; band++)
                {
                    var key = lensAdjustInfo.Surface.Keys.OrderBy(i => Math.Abs(i - (band * ratioBand))).First();
                    var coef = lensAdjustInfo.Surface[key];
                    // The row index also uses the samples ratio; both indices are clamped to the
                    // last table entry so large x or y values stay in range.
                    var line = Math.Min(coef.GetLength(0) - 1, Convert.ToInt32(y * ratioSamples));
                    var p = Math.Min(coef[line].Length - 1, Convert.ToInt32(x * ratioSamples));
                    coefficients[band] = coef[line][p];
                }
                return coefficients;
            }
            return null;
        }

        public void Dispose()
        {
            lensCorrectionData?.Dispose();
        }
    }
}
