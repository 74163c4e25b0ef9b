using System;

namespace Cameras.Tools
{
    /// <summary>帧数据处理</summary>
    public static class GrabDataHandler
    {
        /// <summary>
        /// 只保留从第 start 行起的 band 行（就地修改 grabData），超出帧高的部分截去。
        /// </summary>
        public static void SKIPBank(GrabData grabData, int start, int band)
        {
            // Any 8-bit alias equals Mono8 and takes 1 byte per pixel.
            int bytesPerPixel = grabData.PixelFormat == EnumPixelFormat.Mono8 ? 1 : 2;
            int rowBytes = grabData.Samples * bytesPerPixel;
            start = Math.Max(0, Math.Min(start, grabData.Bands));
            // Example: 640 samples of Mono12, Bands 100, start 90, band 20 keeps 10 rows, copying
            // 12800 bytes from offset 115200.
            band = Math.Max(0, Math.Min(band, grabData.Bands - start));
            var values = new byte[band * rowBytes];
            Buffer.BlockCopy(grabData.Values, start * rowBytes, values, 0, values.Length);
            grabData.Values = values;
            grabData.Bands = band;
        }
    }
}
