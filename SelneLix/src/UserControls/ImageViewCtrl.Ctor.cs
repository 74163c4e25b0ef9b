/*
 * Builds one camera's image view: it embeds an ImageViewWithTools in pnlFill, forwards its
 * selection events, and shows the camera's measured image. A 200 ms repeating timer and the
 * camera's grab start and stop events are wired up for refreshing during capture.
 */
using MileVo;
using BrireToCamModel.Enums;
using ImgView;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace SelneLix.UserControls
{
    public partial class ImageViewCtrl
    {
        /// <summary>
        /// 一台相机的图像显示
        /// </summary>
        /// <param name="cameraService">相机服务</param>
        /// <param name="ctrlType">Camera：主界面；Calibration：点白校正时选取白板区域</param>
        public ImageViewCtrl(CameraService cameraService, E_ImageViewType ctrlType)
        {
            InitializeComponent();
            this.cameraService = cameraService;
            this.ctrlType = ctrlType;
            // 标题在加载语言之后设置，以显示相机的序列号
            Load += (sender, e) => lblCaption.Text = cameraService.Caption;

            imageViewTool = new ImageViewWithTools { Dock = DockStyle.Fill };
            pnlFill.Controls.Add(imageViewTool);
            labSharpness.BringToFront();
            imageViewTool.AddSelectionEvent += AddSelectionEvent;
            imageViewTool.AddSelectionEndEvent += AddSelectionEndEvent;

            // 采集期间定时刷新图像
            timerPreview = new Timer(200) { AutoReset = true };
            // System.Timers.Timer raises Elapsed on a pool thread, not the UI thread; the timer is
            // created here but not started.
            timerPreview.Elapsed += timerPreview_Tick;
            // The grab events are hooked only when the service has a camera object.
            if (cameraService.Camera != null)
            {
                cameraService.Camera.GrabStarted += Camera_GrabStarted;
                cameraService.Camera.GrabStopped += Camera_GrabStopped;
            }

            // 校正图像只显示光谱相机的图像
            if (ctrlType == E_ImageViewType.Calibration)
            {
                stackPanel1.Visible = false;
            }

            imageViewTool.SetImage(cameraService.DataHandler.MeasuredImage);
        }
    }
}
