/*
 * Shows the version details the update server returned and, on request, downloads its package into
 * the upgrade folder. An .exe package is launched as administrator and the program exits; any
 * other file is announced and its folder opened. The download runs through HttpTool, whose
 * progress and completion callbacks hand their work to the form's thread with BeginInvoke. The
 * update click stores localFileName, which the completion callback later reads. The
 * ignore-this-version box is loaded from the user settings in Load and written back on every
 * close.
 */
using MileVo;
using BrireToCamModel.Settings;
using Globalization;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using WebAPI.Tables;

namespace SelneLix.Views
{
    /// <summary>
    /// 软件更新：显示新版本，下载升级包并运行
    /// </summary>
    public partial class SoftwareUpdateForm : BaseForm
    {
        /// <summary>
        /// The record shown in the labels, downloaded on update and remembered as ignored on close.
        /// </summary>
        private readonly Versions versions;
        /// <summary>
        /// Empty until the update button is clicked; the completion callback relies on it being set
        /// before the download began.
        /// </summary>
        private string localFileName;

        public SoftwareUpdateForm(Versions versions)
        {
            InitializeComponent();
            this.versions = versions;
        }

        private void SoftwareUpdateForm_Load(object sender, EventArgs e)
        {
            lblVersionName.Text = versions.version_name;
            lblReleaseDate.Text = versions.release_date.ToString("yyyy-MM-dd");
            lblDescription.Text = versions.description;
            // Ticked only when ignoring was chosen before and for this very build; for example,
            // with IgnoreBuild 120 and KeepRemind true, a build_version of 121 leaves the box
            // unticked.
            chkIgnoreVersion.Checked = GlobalSettings.UserInfo.KeepRemind && GlobalSettings.UserInfo.IgnoreBuild == versions.build_version;
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Both buttons stay disabled while the download runs, which stops a second start
                // or a Cancel mid-download; they are re-enabled only on failure.
                btnUpdate.Enabled = false;
                btnCancel.Enabled = false;
                progressShow.Visible = true;
                // The local name is the last path segment of the URL, so a download_url ending in
                // /setup.exe is saved as setup.exe in PackageUpgradePath.
                localFileName = Path.Combine(GlobalSettings.ApplyInfo.PackageUpgradePath, Path.GetFileName(versions.download_url));
                WebAPI.HttpTool httpTool = new WebAPI.HttpTool();
                // Download returns at once, and the result arrives through the two callbacks; the
                // catch below only sees errors raised before the transfer starts, such as an
                // invalid URL.
                httpTool.Download(versions.download_url, localFileName, Web_DownloadProgressChanged, Web_DownloadFileCompleted);
            }
            catch (Exception ex)
            {
                btnUpdate.Enabled = true;
                btnCancel.Enabled = true;
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private void Web_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // With no window handle, BeginInvoke cannot post, so the progress step is dropped.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke((Action)(() => progressShow.EditValue = e.ProgressPercentage));
            }
        }

        private void Web_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (!this.IsHandleCreated)
            {
                return;
            }
            this.BeginInvoke((Action)(() =>
            {
                // A failed or cancelled transfer re-enables the buttons so the user can retry or
                // leave; a cancel without an error adds an empty message.
                if (e.Error != null || e.Cancelled)
                {
                    btnUpdate.Enabled = true;
                    btnCancel.Enabled = true;
                    FormShowHelper.ShowMessage("下载失败：".ToMultiLanguage() + (e.Error?.Message ?? string.Empty), "提示", MessageBoxButtons.OK);
                    return;
                }
                progressShow.EditValue = 100;
                // The extension is compared in lower case, so SETUP.EXE also counts as an
                // installer.
                if (Path.GetExtension(localFileName).ToLower() == ".exe")
                {
                    // 安装程序启动后退出本程序
                    if (VersionUpdate.RunAppasAdmin(localFileName, null))
                    {
                        // Exit ends the process here, so on this path DialogResult is never set.
                        System.Environment.Exit(0);
                    }
                    FormShowHelper.ShowMessage("自动安装失败，请手动安装：".ToMultiLanguage() + localFileName, "提示", MessageBoxButtons.OK);
                }
                else
                {
                    FormShowHelper.ShowMessage("升级包已下载：".ToMultiLanguage() + localFileName, "提示", MessageBoxButtons.OK);
                    try
                    {
                        // The path is quoted so a folder name with spaces reaches explorer as one
                        // argument.
                        Process.Start("explorer.exe", $"\"{GlobalSettings.ApplyInfo.PackageUpgradePath}\"");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("打开文件夹失败: " + ex.Message);
                    }
                }
                // Reached after a failed install and after a non-exe download; setting
                // DialogResult closes the modal form with OK.
                this.DialogResult = DialogResult.OK;
            }));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing this way still raises FormClosed, which saves the checkbox state.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 选择不再提醒时记下该版本，检查更新时跳过
        /// </summary>
        private void SoftwareUpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unticking clears KeepRemind but keeps the old IgnoreBuild, which is enough for
            // Load's check to fail next time.
            if (chkIgnoreVersion.Checked)
            {
                GlobalSettings.UserInfo.IgnoreBuild = versions.build_version;
                GlobalSettings.UserInfo.KeepRemind = true;
            }
            else
            {
                GlobalSettings.UserInfo.KeepRemind = false;
            }
            FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);
        }
    }
}
