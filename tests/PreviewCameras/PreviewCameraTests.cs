/*
 * Drives the first preview camera found. One test checks that frames arrive at the selected
 * resolution, switch size when SelectedIndex changes mid-stream, and stop after Stop. The other
 * checks that ImageSharpnessCalculator scores a captured frame above a blurred copy of it. Frames
 * arrive through NewFrameReceived, so state shared with the test thread is locked or signalled.
 */
using PreviewCameras;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests.PreviewCameras
{
    public class PreviewCameraTests
    {
        [Fact]
        public void DeliversFramesOfTheChosenResolutionUntilStopped()
        {
            var service = PreviewCameraService.GetPreviewCameraServices().First();
            var sizes = new List<Size>();
            service.PreviewCamera.NewFrameReceived += (s, frame) => { lock (sizes) sizes.Add(frame.Size); };

            service.SelectedIndex = 1;
            service.Start();
            Thread.Sleep(600);
            // Choosing another resolution while previewing switches the stream to it.
            service.SelectedIndex = 0;
            Thread.Sleep(600);
            service.Stop();
            // Waiting first lets frames already on their way land; the count must then stay the
            // same for the next 400 ms.
            Thread.Sleep(200);
            int count;
            lock (sizes) count = sizes.Count;
            Thread.Sleep(400);

            lock (sizes)
            {
                Assert.Equal(count, sizes.Count);
                // For sizes [R1, R1, R0, R0], switched is 2. The checks then need at least one
                // frame at the first resolution, and no frame going back to it after the switch.
                int switched = sizes.IndexOf(service.Resolution[0]);
                Assert.True(switched > 0);
                Assert.All(sizes.Take(switched), s => Assert.Equal(service.Resolution[1], s));
                Assert.All(sizes.Skip(switched), s => Assert.Equal(service.Resolution[0], s));
            }
        }

        [Fact]
        public void SharpImageRanksAboveBlurredCopy()
        {
            Bitmap sharp = null;
            var service = PreviewCameraService.GetPreviewCameraServices().First();
            using (var got = new ManualResetEventSlim())
            {
                // Only the first frame is kept, and the event is set once; later frames find sharp
                // already filled.
                service.PreviewCamera.NewFrameReceived += (s, frame) => { if (sharp == null) { sharp = frame; got.Set(); } };
                service.Start();
                Assert.True(got.Wait(5000));
                service.Stop();
            }

            // Blurred copy: scaled down to a quarter and back up with smooth interpolation.
            var blurred = new Bitmap(sharp.Width, sharp.Height);
            using (var small = new Bitmap(sharp, sharp.Width / 4, sharp.Height / 4))
            using (var g = Graphics.FromImage(blurred))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.DrawImage(small, 0, 0, sharp.Width, sharp.Height);
            }

            // The score must be strictly higher, so two equal scores fail.
            Assert.True(ImageSharpnessCalculator.CalculateSharpness(sharp) > ImageSharpnessCalculator.CalculateSharpness(blurred));
        }
    }
}
