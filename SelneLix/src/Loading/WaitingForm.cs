/*
 * A fixed-size waiting window, shown in the screen centre without a taskbar entry or control box,
 * with a caption label, a description label and a marquee progress bar whose texts SetCaption and
 * SetDescription replace.
 */
using SelneLix.Views;

namespace SelneLix.Loading
{
    /// <summary>
    /// 等待窗口：启动画面和加载提示（由 SplashScreenManager 在自己的界面线程中显示）
    /// </summary>
    public partial class WaitingForm : BaseForm
    {
        public WaitingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        public void SetCaption(string caption)
        {
            lblCaption.Text = caption;
        }

        /// <summary>
        /// 设置描述
        /// </summary>
        public void SetDescription(string description)
        {
            lblDescription.Text = description;
        }
    }
}
