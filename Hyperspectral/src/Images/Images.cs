/*
 * Converts pixel arrays into 24-bit GDI+ bitmaps, or into a packed three-bytes-per-pixel array
 * through a caller-supplied colour mapping. Each bitmap method creates a Format24bppRgb Bitmap and
 * locks it for writing. It then writes each pixel through an unsafe pointer at y * Stride + x * 3,
 * unlocks the bitmap and returns it. The LockBits extension at the end locks the whole image in
 * the bitmap's own pixel format. Gray results write one value to all three channels. Seven of the
 * eight conversion methods split work over rows or columns with Parallel.For, and each iteration
 * writes only its own pixels.
 */
using Hyperspectral.Tools;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;

namespace Hyperspectral.Images
{
    public static class Images
    {

        #region ToBitmap 将一维图像数据 转为 Bitmap
        /// <summary>
        /// 将一维图像数据 转为 Bitmap
        /// </summary>
        /// <param name="imageData">图像数据，从左到右，从上到下排序，缺失数据填0</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <param name="bit">保存的数据转为位图的位深</param>
        /// <returns></returns>
        public unsafe static Bitmap ToBitmap(this byte[] imageData, int width, int height, int bit)
        {
            //创建位图
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            //计算最大值,用于灰度化
            int valMax = (1 << bit) - 1;
            //锁定位图内存
            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // The try/finally below unlocks the bitmap even if a write throws. valMax is the
            // largest value a bit-deep sample can hold. For example, bit = 12 gives 4095, so a
            // sample of 4095 becomes 255 and 2048 becomes 2048 * 255 / 4095 = 127 after integer
            // division.
            try
            {
                // Scan0 is the first byte of the top row. Rows are Stride bytes apart, which can
                // exceed width * 3 because GDI+ pads each row to a multiple of four bytes.
                byte* imgPtr = (byte*)bitmapData.Scan0;
                // Pins the array so the garbage collector cannot move it while raw pointers into
                // it are in use. Taking &imageData[0] throws IndexOutOfRangeException when the
                // array is empty.
                fixed (byte* p = &imageData[0])
                {
                    // Row starts are computed from this base, so input rows lie back to back with
                    // no padding: width bytes per row when bit <= 8, and width * 2 bytes
                    // otherwise.
                    byte* data = p;
                    //逐行遍历
                    for (int row = 0; row < height; row++)
                    {
                        //小于8位
                        if (bit <= 8)
                        {
                            //每行 有宽度的数据,所以这里需要地址偏移
                            byte* rowPtr = data + row * width;

                            //位图的的每行起始地址
                            byte* rowImgPtr = imgPtr + row * bitmapData.Stride;

                            //逐列遍历
                            for (int col = 0; col < width; col++, rowPtr++)
                            {
                                //灰度化处理
                                var val = (byte)((*rowPtr) * 255 / valMax);
                                // Each input byte is one pixel, and the scaled value goes to blue,
                                // green and red alike. With bit = 8, valMax is 255 and the value
                                // passes through unchanged.
                                rowImgPtr[col * 3] = val;
                                rowImgPtr[col * 3 + 1] = val;
                                rowImgPtr[col * 3 + 2] = val;
                            }
                        }
                        //高位数据(高于一个字节)
                        else
                        {
                            //每行 有宽度*2的数据字节数,这里进行了转换 转为short
                            ushort* rowPtr = (ushort*)(data + row * width * 2);
                            //位图的的每行起始地址
                            byte* rowImgPtr = imgPtr + row * bitmapData.Stride;

                            //逐列遍历
                            for (int col = 0; col < width; col++, rowPtr++)
                            {
                                //灰度化处理
                                var val = (byte)((*rowPtr) * 255 / valMax);
                                // Each pixel is two bytes read as a ushort in the machine's byte
                                // order, low byte first on little-endian hardware. The product is
                                // computed in int, so even 65535 * 255 = 16711425 fits before
                                // dividing by valMax.
                                rowImgPtr[col * 3] = val;
                                rowImgPtr[col * 3 + 1] = val;
                                rowImgPtr[col * 3 + 2] = val;
                            }
                        }
                    }
                }
            }
            finally
            {
                //解锁位图内存
                bitmap.UnlockBits(bitmapData);
            }

            return bitmap;
        }
        #endregion

        #region ToBitmap 将一维RGB图像数据 转为 Bitmap
        /// <summary>
        /// 将一维RGB图像数据 转为 Bitmap
        /// </summary>
        /// <param name="data">图像数据(BGR->RGB),从左到右，从上到下排序，缺失数据填0</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns></returns>
        public unsafe static Bitmap ToBitmap(this byte[] data, int width, int height)
        {

            //每行 有宽度 * 3的数据字节数
            int stride = width * 3;

            //创建位图
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            //锁定位图内存
            var bitmapData = bitmap.LockBits(ImageLockMode.WriteOnly);
            //转换为字节指针
            byte* imgPtr = (byte*)(void*)bitmapData.Scan0;

            //多线程
            Parallel.For(0, height, y =>
            {
                //逐列遍历
                for (int x = 0; x < width; x++)
                {
                    // The source is packed at width * 3 bytes per row, while destination rows are
                    // bitmapData.Stride bytes long. For example, width 5 gives 15 source bytes per
                    // row against a 16-byte Stride. Bytes are copied in array order, and GDI+
                    // stores 24bpp pixels as blue, green, red in memory. An empty array makes
                    // every row return at once, leaving the bitmap unwritten.
                    if (data.Length == 0)
                        return;
                    (imgPtr + y * bitmapData.Stride)[x * 3] = data[y * stride + x * 3];
                    (imgPtr + y * bitmapData.Stride + x * 3)[1] = data[y * stride + x * 3 + 1];
                    (imgPtr + y * bitmapData.Stride + x * 3)[2] = data[y * stride + x * 3 + 2];
                }
            }
            );

            //解锁位图内存
            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
        #endregion

        #region ToBitmap 将二维RGB图像数据 转为 Bitmap
        /// <summary>
        /// 将二维RGB图像数据 转为 Bitmap
        /// </summary>
        /// <param name="datas">图像数据(BGR->RGB),从左到右，从上到下排序，缺失数据填0</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns></returns>
        public unsafe static Bitmap ToBitmap(this byte[][] datas, int width, int height)
        {

            //每行 有宽度 * 3的数据字节数
            int stride = width * 3;

            //创建位图
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            //锁定位图内存
            var bitmapData = bitmap.LockBits(ImageLockMode.WriteOnly);
            //转换为字节指针
            byte* imgPtr = (byte*)(void*)bitmapData.Scan0;

            //多线程
            Parallel.For(0, width, x =>
            {
                // The jagged array is indexed by column: datas[x] holds column x from top to
                // bottom, three bytes per pixel, so it needs at least height * 3 bytes. A null or
                // empty column is skipped and its pixels stay unwritten.
                if (datas[x] != null && datas[x].Length > 0)
                {
                    // The source offset is y * 3 within the column, and the destination is row y
                    // at x * 3. For example, pixel (2, 4) reads datas[2][12..14] and writes at
                    // Stride * 4 + 6.
                    for (int y = 0; y < height; y++)
                    {
                        (imgPtr + y * bitmapData.Stride)[x * 3] = datas[x][y * 3];
                        (imgPtr + y * bitmapData.Stride + x * 3)[1] = datas[x][y * 3 + 1];
                        (imgPtr + y * bitmapData.Stride + x * 3)[2] = datas[x][y * 3 + 2];
                    }
                }
            }
            );

            //解锁位图内存
            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
        #endregion

        #region ToGrayBitmap 将一维RGB图像数据 转为 灰度 Bitmap
        /// <summary>
        /// 将一维RGB图像数据 转为 灰度 Bitmap
        /// </summary>
        /// <param name="data">图像数据(BGR->RGB),从左到右，从上到下排序，缺失数据填0</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns></returns>
        public unsafe static Bitmap ToGrayBitmap(this byte[] data, int width, int height)
        {

            //每行 有宽度 * 3的数据字节数
            int stride = width * 3;

            //创建位图
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            //锁定位图内存
            var bitmapData = bitmap.LockBits(ImageLockMode.WriteOnly);
            //转换为字节指针
            byte* imgPtr = (byte*)(void*)bitmapData.Scan0;

            //多线程
            Parallel.For(0, height, y =>
            {
                //逐列遍历
                for (int x = 0; x < width; x++)
                {
                    // Gray is the plain mean of the three bytes, summed in int so the maximum of
                    // 765 cannot overflow. For example, (30 + 60 + 90) / 3 = 60.
                    var v = (byte)((data[y * stride + x * 3] + data[y * stride + x * 3 + 1] + data[y * stride + x * 3 + 2]) / 3);
                    (imgPtr + y * bitmapData.Stride)[x * 3] = v;
                    (imgPtr + y * bitmapData.Stride + x * 3)[1] = v;
                    (imgPtr + y * bitmapData.Stride + x * 3)[2] = v;
                }
            }
            );

            //解锁位图内存
            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
        #endregion

        #region ToGrayBitmap 将一维 灰度图像数据 转为 灰度 Bitmap
        /// <summary>
        /// 将一维 灰度图像数据 转为 灰度 Bitmap
        /// </summary>
        /// <param name="data">图像数据,从左到右，从上到下排序，缺失数据填0</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <param name="threshold">映射为255的数值</param>
        /// <returns></returns>
        public unsafe static Bitmap ToGrayBitmap(this float[] data, int width, int height, float threshold)
        {

            //每行 有宽度的数据
            int stride = width;

            //创建位图
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            //锁定位图内存
            var bitmapData = bitmap.LockBits(ImageLockMode.WriteOnly);
            //转换为字节指针
            byte* imgPtr = (byte*)(void*)bitmapData.Scan0;

            //多线程
            Parallel.For(0, height, y =>
            {
                //逐列遍历
                for (int x = 0; x < width; x++)
                {
                    // The input holds one float per pixel, with width values per row and no
                    // padding.
                    var vv = data[y * stride + x];
                    // A value equal to threshold maps to 255. For example, threshold 0.5 and value
                    // 0.25 give 127.5 before Numbers.ToByte. A threshold of 0 gives infinity or
                    // NaN in float arithmetic rather than an exception.
                    var v = Numbers.ToByte(vv * 255f / threshold);
                    (imgPtr + y * bitmapData.Stride)[x * 3] = v;
                    (imgPtr + y * bitmapData.Stride + x * 3)[1] = v;
                    (imgPtr + y * bitmapData.Stride + x * 3)[2] = v;
                }
            }
            );

            //解锁位图内存
            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
        #endregion

        #region ToGrayBitmap 将二维RGB图像数据 转为 灰度 Bitmap
        /// <summary>
        /// 将二维RGB图像数据 转为 灰度 Bitmap
        /// </summary>
        /// <param name="datas">图像数据(BGR->RGB),从左到右，从上到下排序，缺失数据填0</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns></returns>
        public unsafe static Bitmap ToGrayBitmap(this byte[][] datas, int width, int height)
        {

            //每行 有宽度 * 3的数据字节数
            int stride = width * 3;

            //创建位图
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            //锁定位图内存
            var bitmapData = bitmap.LockBits(ImageLockMode.WriteOnly);
            //转换为字节指针
            byte* imgPtr = (byte*)(void*)bitmapData.Scan0;

            //列多线程
            Parallel.For(0, width, x =>
            {
                //逐行遍历
                for (int y = 0; y < height; y++)
                {
                    // Input is column-major, as in ToBitmap(byte[][]), but each datas[x] must be
                    // non-null and hold at least height * 3 bytes, because every column is read.
                    var v = (byte)((datas[x][y * 3] + datas[x][y * 3 + 1] + datas[x][y * 3 + 2]) / 3);
                    (imgPtr + y * bitmapData.Stride)[x * 3] = v;
                    (imgPtr + y * bitmapData.Stride + x * 3)[1] = v;
                    (imgPtr + y * bitmapData.Stride + x * 3)[2] = v;
                }
            }
            );

            //解锁位图内存
            bitmap.UnlockBits(bitmapData);

            return bitmap;
        }
        #endregion



        #region ToHeatMap 转伪彩图
        /// <summary>
        /// 转伪彩图
        /// </summary>  
        /// <param name="toColorAction">转颜色的委托，返回Tuple三个值为Blue/Green/Red三种颜色值</param>
        /// <returns></returns>
        public unsafe static Bitmap ToHeatMap(this float[] data, int width, int height, Func<float, (byte, byte, byte)> toColorAction)
        {
            // The LockBits extension locks in the bitmap's own format, which is 24bpp here, so the
            // three-byte pointer writes below match it.
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var bitmapData = bitmap.LockBits(ImageLockMode.WriteOnly);

            byte* imgPtr = (byte*)(void*)bitmapData.Scan0;

            //多线程
            Parallel.For(0, height, y =>
            {
                //逐列遍历
                for (int x = 0; x < width; x++)
                {
                    //常量值 转 颜色
                    var color = toColorAction(data[y * width + x]);
                    // toColorAction is called concurrently from several threads, so it must
                    // tolerate parallel calls. data must hold width * height values in row order.
                    // Item1 lands in the pixel's first byte, which 24bpp GDI+ treats as blue.
                    byte b = color.Item1;
                    byte g = color.Item2;
                    byte r = color.Item3;

                    (imgPtr + y * bitmapData.Stride)[x * 3] = b;
                    (imgPtr + y * bitmapData.Stride + x * 3)[1] = g;
                    (imgPtr + y * bitmapData.Stride + x * 3)[2] = r;
                }
            }
            );

            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
        #endregion

        #region ToHeatMapData 转伪彩图BGR8888数据
        /// <summary>
        /// 转伪彩图BGR8888数据
        /// </summary>  
        /// <param name="toColorAction">转颜色的委托，返回Tuple三个值为Blue/Green/Red三种颜色值</param>
        /// <returns></returns>
        public static byte[] ToHeatMapData<T>(this T[] data, int width, int height, Func<T, (byte B, byte G, byte R)> toColorAction)
        {
            // Output is packed with no row padding: three bytes per pixel and width * 3 bytes per
            // row, unlike bitmap memory, whose rows follow Stride.
            byte[] bgrData = new byte[width * height * 3];

            //多线程
            Parallel.For(0, height, y =>
            {
                //逐列遍历
                for (int x = 0; x < width; x++)
                {
                    // Row-major pixel index, used to read data and, multiplied by three, to place
                    // the colour. For example, width 4 and pixel (1, 2) give id 9 and bytes 27 to
                    // 29. Each id belongs to one iteration, so parallel writes never overlap.
                    int id = y * width + x;
                    //常量值 转 颜色
                    var color = toColorAction(data[id]);
                    byte b = color.B;
                    byte g = color.G;
                    byte r = color.R;
                    // Byte order here is B, G, R, the same as the tuple's B, G, R.
                    bgrData[id * 3] = b;
                    bgrData[id * 3 + 1] = g;
                    bgrData[id * 3 + 2] = r;
                }
            }
            );

            return bgrData;
        }
        #endregion


        #region LockBits 加锁
        /// <summary>
        /// 加锁
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static BitmapData LockBits(this Bitmap bitmap, ImageLockMode flags = ImageLockMode.ReadWrite) => bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), flags, bitmap.PixelFormat);
        #endregion
    }
}
