/*
 * Fills the about dialog when it loads. The name and build come from GlobalSettings.ApplyInfo, and
 * the version is read from the running assembly's file.
 */
using BrireToCamModel.Settings;
using Globalization;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace SelneLix.Views
{
    /// <summary>
    /// 关于：软件名称和版本
    /// </summary>
    public partial class AboutForm : BaseForm
    {
        public AboutForm()
        {
            InitializeComponent();
        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            lblSoftwareName.Text = GlobalSettings.ApplyInfo.SoftwareName;
            // This is the file's FileVersion resource, not the assembly version. If the file has
            // none, only the prefix shows.
            lblVersion.Text = "版本：".ToMultiLanguage() + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            lblBuild.Text = "构建版本：".ToMultiLanguage() + GlobalSettings.ApplyInfo.BuildVersion;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // On a modal form, setting DialogResult closes it and returns OK to ShowDialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
