/*
 * Shows the pan-tilt connection state and whether a preset is being called, using two labels. Each
 * property setter stores its flag and updates its label at once. Until IsConnected is first set,
 * the label keeps the designer text, which has not gone through ToMultiLanguage.
 */
using Globalization;

namespace SelneLix.UserControls
{
    /// <summary>
    /// 云台控制面板：显示云台的连接状态（程序中没有驱动云台的代码）
    /// </summary>
    public partial class PanTiltConfig : BaseUserControl
    {
        private bool isConnected;
        private bool isPresetCalling;

        public PanTiltConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 云台是否已连接
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                // The text is picked by the flag and then passed through ToMultiLanguage.
                lblState.Text = value ? "云台已连接".ToMultiLanguage() : "云台未连接".ToMultiLanguage();
            }
        }

        /// <summary>
        /// 是否正在调用预置位
        /// </summary>
        public bool IsPresetCalling
        {
            get { return isPresetCalling; }
            set
            {
                isPresetCalling = value;
                // Showing or hiding the label is the only visible effect of this flag.
                lblPreset.Visible = value;
            }
        }
    }
}
