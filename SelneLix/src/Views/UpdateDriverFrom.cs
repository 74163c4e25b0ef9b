/*
 * Downloads and installs a driver once the form is shown. The constructor resolves a DriverOption
 * from the driver type, and InstallDriver empties the driver folder, asks the web API for the
 * version to fetch, and starts a download. LocalFileName is set before the download begins and is
 * read later by the completion handler and RunAppas. Both download handlers update the form
 * through Invoke, and only while its handle exists.
 */
using DevExpress.XtraEditors;
using MileVo;
using BrireToCamModel.Settings;
using Globalization;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

using static Globalization.MultiLanguage;

namespace SelneLix.Views
{
    public partial class UpdateDriverFrom : BaseForm
    {

        /// <summary>
        /// Settings for the requested driver; LocalFileName is filled in by InstallDriver.
        /// </summary>
        private DriverOption _driverOption;
        public UpdateDriverFrom(string driverType)
        {
            InitializeComponent();
            _driverOption = DriverInstallHelper.GetDriverOption(driverType);
        }
        private void UpdateDriverFrom_Shown(object sender, EventArgs e)
        {

            // The work starts in Shown, so the window is already visible when downloading begins.
            InstallDriver();
        }

        public void InstallDriver()
        {
            try
            {
                // Deletes every file directly in the driver folder before the new one is
                // downloaded; subfolders are not touched.
                foreach (string existingFile in Directory.GetFiles(GlobalSettings.ApplyInfo.DriverPath))
                {
                    if(File.Exists(existingFile))
                    {
                        File.Delete(existingFile);
                    }
                }
                // A non-empty response is treated as a message to show, and the form closes
                // without downloading; version is used only when the response is empty.
                string response = WebAPI.SystemApi.GetCheckUpdate(_driverOption.PlatformCode, _driverOption.BuildVersion, out WebAPI.Tables.Versions version);
                if (!string.IsNullOrEmpty(response))
                {
                    FormShowHelper.ShowMessage(response, "提示", MessageBoxButtons.OK);
                    this.Close();
                    return;
                }
                // The local name is the last path segment of the download URL, placed in the
                // driver folder.
                string fileName = Path.GetFileName(version.download_url);
                string localFileName = Path.Combine(GlobalSettings.ApplyInfo.DriverPath, fileName);
                _driverOption.LocalFileName = localFileName;
                WebAPI.HttpTool httpTool = new WebAPI.HttpTool();
                httpTool.Download(version.download_url, _driverOption.LocalFileName, Web_DownloadProgressChanged, Web_DownloadFileCompleted);
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
                this.Close();
            }
        }

        private void Web_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                // Progress is skipped once the form's handle is gone.
                if (this.IsHandleCreated)
                {
                    this.Invoke((Action)(() =>
                    {
                        progressShow.EditValue = e.ProgressPercentage;
                        Refresh();
                    }));
                }
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private void Web_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (this.IsHandleCreated)
            {
                this.Invoke((Action)(() =>
                {
                    // A cancelled or failed download closes the form; an error message is shown
                    // only when Error is set.
                    if (e.Cancelled || e.Error != null)
                    {
                        if (e.Error != null)
                        {
                            FormShowHelper.ShowErrorMessage(e.Error);
                        }
                        this.Close();
                        return;
                    }

                    lblMessage.Text = "文件已下载".ToMultiLanguage();
                    hyperlinkLabelControl1.Visible = true;
                    // The extension is lower-cased, so ".EXE" also counts as an installer.
                    if (Path.GetExtension(_driverOption.LocalFileName).ToLower() == ".exe")
                    {
                        RunAppas();
                    }
                    else
                    {
                        // Other file types just open the driver folder by calling the click
                        // handler directly.
                        hyperlinkLabelControl1_Click(null, null);
                    }
                }));

            }
        }

        private void RunAppas()
        {
            try
            {
                // A successful elevated launch ends the whole process with exit code 0; if the
                // launch fails, the message shows the local path and the form closes.
                if (VersionUpdate.RunAppasAdmin(_driverOption.LocalFileName, null))
                {
                    System.Environment.Exit(0);
                }
                else
                {
                    FormShowHelper.ShowMessage("自动安装失败，请手动安装驱动程序：".ToMultiLanguage() + _driverOption.LocalFileName, "提示", MessageBoxButtons.OK);
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // If an exception is thrown here, the form stays open after the error is shown.
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        private void hyperlinkLabelControl1_Click(object sender, EventArgs e)
        {
            try
            {
                // The folder path is quoted so that paths with spaces reach explorer intact;
                // failures are only written to the console.
                Process.Start("explorer.exe", $"\"{GlobalSettings.ApplyInfo.DriverPath}\"");
            }
            catch (Exception ex)
            {
                Console.WriteLine("打开文件夹失败: " + ex.Message);
            }
        }
    }
}
