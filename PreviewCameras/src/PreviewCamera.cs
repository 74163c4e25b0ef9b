/*
 * Wraps a VideoDevice for preview use. It exposes the device's name, frame sizes and running
 * state, and re-raises each frame the device delivers as NewFrameReceived, with this wrapper as
 * the sender.
 */
using PreviewCameraDevice;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PreviewCameras
{
    /// <summary>
    /// 预览相机（USB 视频设备）
    /// </summary>
    public class PreviewCamera
    {
        private readonly VideoDevice device;

        /// <summary>
        /// Raised on the device thread for every frame.
        /// </summary>
        public event EventHandler<Bitmap> NewFrameReceived;

        public string Name => device.Name;

        /// <summary>
        /// Builds a new list on every access.
        /// </summary>
        public List<Size> Resolutions => device.FrameSizes.ToList();

        public bool IsRunning => device.IsRunning;

        public PreviewCamera(VideoDevice device)
        {
            this.device = device;
            // The event is read when each frame arrives, so subscribers added after construction
            // still receive frames.
            device.FrameArrived += frame => NewFrameReceived?.Invoke(this, frame);
        }

        public void Start(Size resolution)
        {
            device.Start(resolution);
        }

        public void Stop()
        {
            device.Stop();
        }
    }
}
