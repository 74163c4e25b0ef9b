/*
 * Exercises the main window's menu handlers, the theme and language settings, the update check and
 * the lens and pan-tilt panels. Private handlers are invoked by reflection, and results are read
 * from designer fields, settings files and a simulated lens port. A UI timer started in the
 * constructor answers each modal window other than the main window through the current answer
 * function. It records the window's type and title in answered, which the tests count to show
 * which dialogs appeared. StartMainForm keeps the window in form. Dispose closes it with OK, stops
 * the timer and clears the static camera state in CamerasHelper.
 */
using BrireToCamModel;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using FS2XCameras;
using Globalization;
using LensDevice;
using MileVo;
using SelneLix;
using SelneLix.UserControls;
using SelneLix.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UpdateServer;
using WebAPI;
using Xunit;
using static Tests.SelneLix.FormJobs;

namespace Tests.SelneLix
{
    /// <summary>
    /// The menu jobs of the main window (View, Settings, Help, File ▸ Exit) and the lens and
    /// pan-tilt panels, started as Program.Main starts the window.
    /// </summary>
    [Collection("SelneLix")]
    public class MenuJobsTests : IDisposable
    {
        /// <summary>
        /// Each entry is type name and title joined by a colon; tests split on the colon to check
        /// the type.
        /// </summary>
        private readonly List<string> answered = new List<string>();
        private readonly System.Windows.Forms.Timer answerTimer = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// Picks each modal's result; tests swap it for Cancel or for a function that ticks a check
        /// box first, and Dispose resets it to OK before closing the window.
        /// </summary>
        private Func<Form, DialogResult> answer = f => DialogResult.OK;
        /// <summary>
        /// The current test's window, which the timer skips; a second StartMainForm in one test
        /// replaces it with the new window.
        /// </summary>
        private MainForm form;

        public MenuJobsTests()
        {
            // Nothing listens on port 1: the silent update check at Shown finds nothing.
            SystemApi.ServerUrl = "http://127.0.0.1:1/";
            GlobalSettings.UserInfo = FileInfoHelper.GetUserInfo();
            GlobalLanguage.Load(GlobalSettings.CurrentLanguage);
            // Every modal window (message box or dialog) is answered and its type and title noted.
            answerTimer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The DialogResult None check skips a window already answered but not yet
                    // closed, so each window is recorded once.
                    if (open != form && open.Modal && open.Visible && open.DialogResult == DialogResult.None)
                    {
                        answered.Add(open.GetType().Name + ":" + open.Text);
                        open.DialogResult = answer(open);
                    }
                }
            };
            answerTimer.Start();
        }

        public void Dispose()
        {
            answer = f => DialogResult.OK;
            if (form != null && !form.IsDisposed)
            {
                // The timer is still running here, so the close confirmation gets the OK set just
                // above.
                form.Close();
            }
            answerTimer.Dispose();
            // CamerasHelper is static, so cameras connected by a test (the lens test connects one)
            // are closed and its lists cleared before the next test.
            CamerasHelper.CloseAllCameras();
            CamerasHelper.CameraServices.Clear();
            CamerasHelper.CameraServiceSelected = null;
            // Puts back the unreachable update address after the update test pointed it at its own
            // server.
            SystemApi.ServerUrl = "http://127.0.0.1:1/";
        }

        private MainForm StartMainForm()
        {
            form = new MainForm();
            form.Show();
            // Load, Shown and the silent update check run during this pump.
            ProcessEvents(800);
            return form;
        }

        /// <summary>Runs a handler the designer wired to a control (menu item, button).</summary>
        private static void Click(object owner, string handler)
        {
            MethodInfo method = owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
            // The handler gets null sender and args; the following 300 ms let any box it opens be
            // answered.
            method.Invoke(owner, new object[] { null, null });
            ProcessEvents(300);
        }

        /// <summary>The View menu check item flips, then its ItemClick runs, as a click on it does.</summary>
        private void ClickView(string checkItem)
        {
            BarCheckItem item = Field<BarCheckItem>(form, checkItem);
            // Flipped before the shared handler runs, because the test then expects the panel's
            // visibility to match the item's Checked state.
            item.Checked = !item.Checked;
            form.GetType().GetMethod("chkDockDisplay_ItemClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { item, new ItemClickEventArgs(item) });
            ProcessEvents(200);
        }

        [UiFact]
        public void LensPanel_DrivesTheLensOfTheCamera_PanTiltPanelShowsAndHides()
        {
            StartMainForm();
            // Another test may have left a panel shown in the saved layout.
            foreach (string item in new[] { "chkLensSetting", "chkPTZControl" })
            {
                // Only unchecked items are clicked, so both panels start visible whatever the
                // saved layout held.
                if (!Field<BarCheckItem>(form, item).Checked) ClickView(item);
            }
            Assert.Equal(DockVisibility.Visible, Field<DockPanel>(form, "dockLensSetting").Visibility);
            Assert.Equal(DockVisibility.Visible, Field<DockPanel>(form, "dockPTZ").Visibility);
            ClickView("chkPTZControl");
            Assert.Equal(DockVisibility.Hidden, Field<DockPanel>(form, "dockPTZ").Visibility);

            // The simulated Toupcam camera has a motorised lens; it is connected as ConnectForm does.
            LensSetupCtrl lens = Field<LensSetupCtrl>(form, "lensSetupCtrl1");
            // The lens controls stay disabled until a camera with a lens is connected.
            Assert.False(Field<Control>(lens, "sidePanel1").Enabled);
            CameraService service = CamerasHelper.GetCameraServices().First(s => s.CameraInfo.SensorType == FS2XSensorType.Toupcam);
            // Connects without the dialog; the CameraOpened handler adds the service and notifies
            // the window, which enables the panel.
            ConnectAsConnectForm(form, service);
            ProcessEvents(500);
            Assert.True(Field<Control>(lens, "sidePanel1").Enabled);
            // Opens the simulated lens by the camera's serial so the test can read the positions
            // the buttons set.
            LensPort port = LensPort.Open(service.CameraInfo.SerialNumber);

            Click(lens, "btn_Farthest_Click");
            Assert.Equal(LensPort.FocusMax, port.FocusPosition);
            Click(lens, "btn_PullIn_Click");   // 500 steps nearer
            Assert.Equal(LensPort.FocusMax - 500, port.FocusPosition);
            Click(lens, "btn_Nearest_Click");
            Assert.Equal(LensPort.FocusMin, port.FocusPosition);
            Click(lens, "btn_PullOut_Click");  // 500 steps farther
            // From FocusMin a 500-step pull out lands on 500, so FocusMin is 0 here.
            Assert.Equal(500, port.FocusPosition);
            Click(lens, "btn_autoFocus_Click");
            // Autofocus finishes during these 700 ms of message processing.
            ProcessEvents(700);
            // 1.5 m away, nearest focus 0.3 m: 4/5 of the way to infinity.
            Assert.Equal(800, port.FocusPosition);
            Click(lens, "btn_Largest_Click");
            Assert.Equal(LensPort.ApertureMax, port.AperturePosition);
            Click(lens, "btn_Decrease_Click"); // 5 steps
            Assert.Equal(LensPort.ApertureMax - 5, port.AperturePosition);
            Click(lens, "btn_Measure_Click");
            Assert.Equal("1.5", Field<Control>(lens, "tb_distance").Text);
            // None of the steps above opened a box, and no wait form remains.
            Assert.Empty(answered);
            Assert.Null(DevExpress.XtraSplashScreen.SplashScreenManager.Default);

            // A focus step that is not a number is refused with a message and moves nothing.
            Field<Control>(lens, "tb_FocusDistance").Text = "abc";
            Click(lens, "btn_PullOut_Click");
            Assert.Equal(800, port.FocusPosition);
            // The refusal is the only box answered in this test.
            Assert.Single(answered);
        }

        [UiFact]
        public void ViewMenu_HidesAndShowsEveryPanel_LayoutSavedOnExitAndRestoredAtStart()
        {
            StartMainForm();
            // Each View check item paired with the dock panel it toggles.
            var items = new Dictionary<string, string>
            {
                ["chkDisplayConfig"] = "dockDisplay", ["chkCorrectionConfig"] = "dockCorrection",
                ["chkCameraParams"] = "dockCameraParams", ["chkPreview"] = "dockMain",
                ["chkSpectralChart"] = "dockSpectralChart", ["chkLensSetting"] = "dockLensSetting", ["chkPTZControl"] = "dockPTZ",
            };
            foreach (var pair in items)
            {
                DockPanel panel = Field<DockPanel>(form, pair.Value);
                DockVisibility before = panel.Visibility;
                // Each item is clicked twice: the first click flips the panel with Checked
                // matching its visibility, and the second puts it back.
                ClickView(pair.Key);
                Assert.NotEqual(before, panel.Visibility);
                Assert.Equal(Field<BarCheckItem>(form, pair.Key).Checked, panel.Visibility == DockVisibility.Visible);
                ClickView(pair.Key);
                Assert.Equal(before, panel.Visibility);
            }
            // Left flipped, so the restart below shows whether the layout saved at exit brings it
            // back.
            ClickView("chkSpectralChart");
            bool chartShown = Field<DockPanel>(form, "dockSpectralChart").Visibility == DockVisibility.Visible;

            // Exit asks first: Cancel keeps the window, OK closes it.
            answer = f => DialogResult.Cancel;
            Click(form, "btnExit_ItemClick");
            Assert.False(form.IsDisposed);
            answer = f => DialogResult.OK;
            Click(form, "btnExit_ItemClick");
            Assert.True(form.IsDisposed);
            // Two boxes: the cancelled exit question and the accepted one.
            Assert.Equal(2, answered.Count);

            // The new window loads the saved layout, so both the chart panel and its check item
            // must show the flipped state.
            StartMainForm();
            Assert.Equal(chartShown, Field<DockPanel>(form, "dockSpectralChart").Visibility == DockVisibility.Visible);
            Assert.Equal(chartShown, Field<BarCheckItem>(form, "chkSpectralChart").Checked);
            // Flips the chart back; Dispose then closes this window and the layout is saved
            // without this test's change.
            ClickView("chkSpectralChart");
        }

        [UiFact]
        public void ThemeSetting_SavesSkinAndFontSize_AndShowsThemAgain()
        {
            string topicFile = FileInfoHelper.GetSoftwareTopicConfigFileName();
            // The current theme file text, or null when absent, so finally can restore it or
            // delete the file.
            string saved = File.Exists(topicFile) ? File.ReadAllText(topicFile) : null;
            try
            {
                using (ThemeSetting setting = new ThemeSetting())
                {
                    setting.Show();
                    // Skin index 2 and font size index 1; the file read back below holds
                    // DevExpressDark and font index 1.
                    Field<RadioGroup>(setting, "radioGroup1").SelectedIndex = 2;
                    Field<ComboBoxEdit>(setting, "comboBoxEdit1").SelectedIndex = 1;
                    Click(setting, "btn_Apply_Click");
                }
                // A new font size is told to take effect after a restart.
                Assert.Single(answered);
                // A fresh ThemeSetting must show the same two selections read from this file.
                SoftwareTopicSetting topic = FileInfoHelper.GetModelFromFile<SoftwareTopicSetting>(topicFile);
                Assert.Equal(E_SoftwareTopic.DevExpressDark, topic.softwareTopic);
                Assert.Equal(1, topic.FontSizeSelectIndex);
                using (ThemeSetting again = new ThemeSetting())
                {
                    Assert.Equal(2, Field<RadioGroup>(again, "radioGroup1").SelectedIndex);
                    Assert.Equal(1, Field<ComboBoxEdit>(again, "comboBoxEdit1").SelectedIndex);
                }
            }
            finally
            {
                if (saved == null) File.Delete(topicFile); else File.WriteAllText(topicFile, saved);
            }
        }

        [UiFact]
        public void LanguageSwitch_SavesTheLanguage_AndAsksToRestart()
        {
            // Saved so finally can restore the user info both in memory and on disk.
            int language = GlobalSettings.UserInfo.Language;
            // Starts from the value the Chinese item saves, so the English click below is a
            // change.
            GlobalSettings.UserInfo.Language = 2052;
            StartMainForm();
            // Cancel at the restart question: the language is saved, the program keeps running.
            answer = f => DialogResult.Cancel;
            try
            {
                // Saves 1033 to the user file and asks to restart; the Cancel answer keeps the
                // program running.
                Click(form, "barCheckItem_English_ItemClick");
                Assert.Equal(1033, FileInfoHelper.GetUserInfo().Language);
                Click(form, "barCheckItem_Chinese_ItemClick");
                Assert.Equal(2052, FileInfoHelper.GetUserInfo().Language);
                Assert.True(Field<BarCheckItem>(form, "barCheckItem_Chinese").Checked);
                // One restart question for each real change.
                Assert.Equal(2, answered.Count);
                // The language already chosen asks nothing.
                Click(form, "barCheckItem_Chinese_ItemClick");
                Assert.Equal(2, answered.Count);
            }
            finally
            {
                GlobalSettings.UserInfo.Language = language;
                FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);
            }
        }

        [UiFact]
        public void CheckForUpdates_FoundNoneAndIgnored_AndAbout()
        {
            // A temporary version tree: the platform code, then the next build number, holding a
            // file and a version.json that describes it.
            string root = Path.Combine(Path.GetTempPath(), "menujobs_" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(root, GlobalSettings.ApplyInfo.PlatformCode.ToString(), (GlobalSettings.ApplyInfo.BuildVersion + 1).ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "update.txt"), "new build");
            File.WriteAllText(Path.Combine(folder, "version.json"), "{\"version_name\":\"2.0.next\",\"description\":\"next\",\"release_date\":\"2025-01-15\",\"file\":\"update.txt\"}");
            int port = Tests.WebAPI.UpdateTests.FreePort();
            UserInfo userInfo = GlobalSettings.UserInfo;
            // A fresh UserInfo with only the language, so no ignored build or remind flag from
            // earlier runs hides the update.
            GlobalSettings.UserInfo = new UserInfo { Language = userInfo.Language };
            try
            {
                using (VersionServer server = new VersionServer($"http://127.0.0.1:{port}/", root))
                {
                    server.Start();
                    SystemApi.ServerUrl = $"http://127.0.0.1:{port}/";
                    // The silent check at Shown finds the newer build; "don't remind me" is ticked.
                    answer = f =>
                    {
                        // Ticks the ignore box before cancelling, which makes the window store
                        // KeepRemind and the ignored build.
                        if (f is SoftwareUpdateForm) Field<CheckEdit>(f, "chkIgnoreVersion").Checked = true;
                        return DialogResult.Cancel;
                    };
                    StartMainForm();
                    Assert.Equal(new[] { nameof(SoftwareUpdateForm) }, answered.Select(a => a.Split(':')[0]));
                    Assert.True(GlobalSettings.UserInfo.KeepRemind);
                    Assert.Equal(GlobalSettings.ApplyInfo.BuildVersion + 1, GlobalSettings.UserInfo.IgnoreBuild);

                    // The silent check skips that build now; Help ▸ check for updates still shows it.
                    form.GetType().GetMethod("UpdateSoftware", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { false });
                    Assert.Single(answered);
                    // The menu check still shows the update form for the ignored build.
                    Click(form, "btnCheckUpdate_ItemClick");
                    Assert.Equal(2, answered.Count(a => a.StartsWith(nameof(SoftwareUpdateForm))));
                }
                // No newer build: a message says so.
                Directory.Delete(folder, true);
                // A new server over the same root without the newer build's folder; the menu check
                // now answers with a message instead.
                using (VersionServer server = new VersionServer($"http://127.0.0.1:{port}/", root))
                {
                    server.Start();
                    Click(form, "btnCheckUpdate_ItemClick");
                    Assert.Equal(3, answered.Count);
                    // The third entry is that message, not an update form.
                    Assert.DoesNotContain(nameof(SoftwareUpdateForm), answered[2]);
                }

                Click(form, "btnAbout_ItemClick");
                Assert.StartsWith(nameof(AboutForm), answered[3]);
            }
            finally
            {
                // Restores the original user info in memory and on disk, then removes the
                // temporary tree.
                GlobalSettings.UserInfo = userInfo;
                FileInfoHelper.SaveUserInfo(userInfo);
                Directory.Delete(root, true);
            }
        }
    }
}
