using BrireToCamModel.Settings;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Globalization;
using MileVo;
using SelneLix;
using SelneLix.Loading;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WebAPI;
using Xunit;
using static Tests.SelneLix.FormJobs;

namespace Tests.SelneLix
{
    [CollectionDefinition("SelneLix", DisableParallelization = true)]
    public class SelneLixCollection
    {
    }

    [Collection("SelneLix")]
    public class MainFormTests
    {
        [UiFact]
        public void MainForm_StartsAsProgramDoes_AndClosesAfterConfirmation()
        {
            // Nothing listens on port 1, so the silent update check when the window is shown
            // finds no update and opens no dialog.
            SystemApi.ServerUrl = "http://127.0.0.1:1/";

            // The start as Program.Main does it.
            GlobalSettings.UserInfo = FileInfoHelper.GetUserInfo();
            GlobalLanguage.Load(GlobalSettings.CurrentLanguage);
            SplashScreenManager.ShowForm(typeof(WaitingForm), false, true);
            Assert.NotNull(SplashScreenManager.Default);

            MainForm form = new MainForm();
            form.Show();
            ProcessEvents(1500);

            // Load closed the splash and named the window after the program and its version.
            Assert.Null(SplashScreenManager.Default);
            Assert.True(form.Visible);
            Assert.StartsWith(GlobalSettings.ApplyInfo.SoftwareName + " V", form.Text);
            // Bars (menu, toolbar, status bar) and the docked panels are on the window.
            Assert.Contains(form.Controls.OfType<BarDockControl>(), c => c.Height > 0);
            Assert.True(form.Controls.OfType<DockPanel>().Count() >= 3);

            // A wait form over the window shows the texts it is given.
            FormShowHelper.ShowLoadingForm(form, "开始采集", "采集数据中...");
            Assert.Equal("开始采集".ToMultiLanguage(), Field<LabelControl>(Application.OpenForms.OfType<WaitingForm>().Single(), "lblCaption").Text);
            FormShowHelper.CloseLoadingForm();
            Assert.Null(SplashScreenManager.Default);

            // Closing asks for confirmation; OK lets it save the layout and close.
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (open != form && open.Modal)
                    {
                        open.DialogResult = DialogResult.OK;
                    }
                }
            };
            answer.Start();
            form.Close();
            answer.Stop();
            ProcessEvents(200);

            Assert.True(form.IsDisposed);
            Assert.True(File.Exists(GlobalSettings.ApplyInfo.LayoutPath));
        }
    }
}
