/*
 * Scores how sharply focused a bitmap is. The image is converted to grayscale doubles, a
 * 4-neighbour Laplacian is taken at every interior pixel, and the variance of those responses is
 * returned. Flat areas add nothing while strong edges add large squared values, so a higher score
 * means more fine contrast.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PreviewCameras
{
    /// <summary>
    /// 图像清晰度：灰度图拉普拉斯响应的方差，越大越清晰
    /// </summary>
    public static class ImageSharpnessCalculator
    {
        public static double CalculateSharpness(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            // With fewer than 3 pixels in either dimension there is no interior pixel and count
            // would be zero, so 0 is returned instead.
            if (width < 3 || height < 3) return 0;

            double[] gray = ToGray(bitmap);
            double sum = 0, sumSq = 0;
            long count = 0;
            for (int y = 1; y < height - 1; y++)
            {
                int row = y * width;
                for (int x = 1; x < width - 1; x++)
                {
                    int i = row + x;
                    // Border pixels are skipped so all four neighbours are in range. Example: one
                    // pixel of 255 surrounded by zeros responds with -1020.
                    double lap = gray[i - 1] + gray[i + 1] + gray[i - width] + gray[i + width] - 4 * gray[i];
                    sum += lap;
                    sumSq += lap * lap;
                    count++;
                }
            }
            // Variance is computed as the mean of squares minus the square of the mean.
            double mean = sum / count;
            return sumSq / count - mean * mean;
        }

        private static double[] ToGray(Bitmap bitmap)
        {
            int width = bitmap.Width, height = bitmap.Height;
            // Requesting Format24bppRgb makes the pixels readable as 3 bytes each whatever the
            // source format. Rows are copied one at a time because Stride can include padding.
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                var row = new byte[width * 3];
                var gray = new double[width * height];
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    for (int x = 0; x < width; x++)
                    {
                        // BGR order
                        gray[y * width + x] = 0.114 * row[3 * x] + 0.587 * row[3 * x + 1] + 0.299 * row[3 * x + 2];
                    }
                }
                return gray;
            }
            finally
            {
                // Unlocks in finally so the bitmap is released even if the conversion throws.
                bitmap.UnlockBits(data);
            }
        }
    }
}
