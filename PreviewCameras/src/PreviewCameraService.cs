/*
 * Holds one PreviewCamera together with its caption, the resolution list captured at construction,
 * a selected resolution index and a slot for the last frame. Start uses the selected index;
 * changing SelectedIndex while the camera runs stops it and restarts it at the new size.
 */
using PreviewCameraDevice;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PreviewCameras
{
    /// <summary>
    /// 预览相机服务：一台预览相机及其分辨率选择、最后一帧
    /// </summary>
    public class PreviewCameraService
    {
        /// <summary>
        /// Defaults to 0, the first resolution.
        /// </summary>
        private int selectedIndex;

        public PreviewCamera PreviewCamera { get; }

        public string Caption { get; }

        /// <summary>
        /// 可选分辨率
        /// </summary>
        public List<Size> Resolution { get; }

        /// <summary>
        /// Index into <see cref="Resolution"/>; changing it while previewing restarts the camera at
        /// the new resolution.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                // An out-of-range value is still stored but causes no restart; a later Start with
                // that index throws.
                if (PreviewCamera.IsRunning && value >= 0 && value < Resolution.Count)
                {
                    PreviewCamera.Stop();
                    PreviewCamera.Start(Resolution[value]);
                }
            }
        }

        /// <summary>
        /// 最后一帧图像
        /// </summary>
        public Bitmap LastBitmap { get; set; }

        public bool IsRunning => PreviewCamera.IsRunning;

        public PreviewCameraService(PreviewCamera previewCamera)
        {
            PreviewCamera = previewCamera;
            Caption = previewCamera.Name;
            // Captured once, so later changes to the device's frame sizes are not reflected.
            Resolution = previewCamera.Resolutions;
        }

        /// <summary>
        /// 查找所有预览相机
        /// </summary>
        public static List<PreviewCameraService> GetPreviewCameraServices()
        {
            // Creates one service per device that VideoDevice.GetDevices reports.
            return VideoDevice.GetDevices().Select(d => new PreviewCameraService(new PreviewCamera(d))).ToList();
        }

        /// <summary>
        /// 以选中的分辨率开始预览
        /// </summary>
        public void Start()
        {
            // Needs a non-empty Resolution list and a valid SelectedIndex.
            PreviewCamera.Start(Resolution[SelectedIndex]);
        }

        public void Stop()
        {
            PreviewCamera.Stop();
        }
    }
}
