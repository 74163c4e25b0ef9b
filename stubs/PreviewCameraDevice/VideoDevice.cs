// Stand-in for a USB video (UVC) camera as the system lists it: its name, frame sizes and a frame stream.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;

namespace PreviewCameraDevice
{
    public class VideoDevice
    {
        private readonly object sync = new object();
        private CancellationTokenSource running;

        public string Name { get; }

        /// <summary>
        /// Frame sizes the device offers.
        /// </summary>
        public Size[] FrameSizes { get; } = { new Size(640, 480), new Size(1280, 720), new Size(1920, 1080) };

        private const int FrameRate = 15;

        /// <summary>
        /// Raised on the device's own thread for each new frame; the receiver owns the bitmap.
        /// </summary>
        public event Action<Bitmap> FrameArrived;

        public bool IsRunning
        {
            get { lock (sync) return running != null; }
        }

        private VideoDevice(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The video devices attached to the machine (the stand-in has one).
        /// </summary>
        public static VideoDevice[] GetDevices()
        {
            return new[] { new VideoDevice("USB Video Device") };
        }

        /// <summary>
        /// Starts streaming frames of the given size, which must be one of <see cref="FrameSizes"/>.
        /// </summary>
        public void Start(Size frameSize)
        {
            if (Array.IndexOf(FrameSizes, frameSize) < 0)
                throw new ArgumentException("Unsupported frame size " + frameSize.Width + "x" + frameSize.Height);
            lock (sync)
            {
                if (running != null) throw new InvalidOperationException("The device is already streaming");
                running = new CancellationTokenSource();
                var token = running.Token;
                new Thread(() => Stream(frameSize, token)) { IsBackground = true, Name = Name }.Start();
            }
        }

        /// <summary>
        /// Stops the stream; no frame is raised after this returns, except one already being delivered.
        /// </summary>
        public void Stop()
        {
            lock (sync)
            {
                running?.Cancel();
                running = null;
            }
        }

        private void Stream(Size size, CancellationToken token)
        {
            int number = 0;
            while (!token.IsCancellationRequested)
            {
                var frame = Render(size, number++);
                if (token.IsCancellationRequested) break;
                FrameArrived?.Invoke(frame);
                token.WaitHandle.WaitOne(1000 / FrameRate);
            }
        }

        /// <summary>
        /// A scene with fine and coarse structure: a checkerboard, a bar that moves with the frame
        /// number and concentric circles.
        /// </summary>
        private static Bitmap Render(Size size, int number)
        {
            var bmp = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bmp))
            {
                int cell = Math.Max(8, size.Width / 32);
                g.Clear(Color.FromArgb(40, 40, 40));
                using (var light = new SolidBrush(Color.FromArgb(200, 200, 200)))
                {
                    for (int y = 0; y < size.Height; y += cell)
                        for (int x = (y / cell % 2) * cell; x < size.Width; x += 2 * cell)
                            g.FillRectangle(light, x, y, cell, cell);
                }
                int barX = (number * 8) % size.Width;
                using (var bar = new SolidBrush(Color.FromArgb(220, 60, 40)))
                    g.FillRectangle(bar, barX, 0, cell, size.Height);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                int cx = size.Width / 2, cy = size.Height / 2;
                using (var pen = new Pen(Color.FromArgb(40, 160, 230), 3))
                {
                    for (int r = cell; r < Math.Min(cx, cy); r += cell)
                        g.DrawEllipse(pen, cx - r, cy - r, 2 * r, 2 * r);
                }
            }
            return bmp;
        }
    }
}
