/*
 * Drives the camera connect dialog, the driver download form and the main window's camera panels
 * against simulated cameras, then checks the shared CamerasHelper state after each step. Windows
 * are created through StartMainForm or OpenConnectForm, which register them with Track so Dispose
 * can free them. Clicks go through ClickRowButton, ClickAnswering or Answering: these invoke
 * protected handlers by reflection while a UI timer closes message boxes and collects their texts.
 * The constructor points the update API at a port nobody listens on, loads user info and language,
 * and registers the CamH driver if it is absent. Dispose restores that driver state.
 */
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using FS2XCameras;
using Globalization;
using Microsoft.Win32;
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
using Tests.MileVo;
using UpdateServer;
using WebAPI;
using Xunit;
using static Tests.SelneLix.FormJobs;

namespace Tests.SelneLix
{
    /// <summary>
    /// The connect dialog and the camera panels of the main window, driven through their controls as a
    /// user does (designer fields and handlers reached by reflection). Message boxes are answered by a
    /// timer. The CamH driver is the installer stand-in, registered in Mono's registry as the update
    /// server's CamH download does; the registry is left as it was found.
    /// </summary>
    [Collection("SelneLix")]
    public class ConnectJobsTests : MileVoTestBase
    {
        /// <summary>
        /// Folder served by VersionServer, next to the test binaries; the CamB driver file and the
        /// CamH installer are read from subfolders of it.
        /// </summary>
        private static readonly string Versions = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "versions");
        /// <summary>
        /// Field initializers run before the constructor body, so this records whether the CamH
        /// registration existed before the test. Dispose uses it to remove a registration the
        /// constructor added, or to put back one that a test removed.
        /// </summary>
        private readonly bool driverBefore = DriverInstallHelper.CheckDriverInstallation("CamH");
        /// <summary>
        /// Every window created through Track; Dispose disposes them before the base cleanup runs.
        /// </summary>
        private readonly List<Form> forms = new List<Form>();

        public ConnectJobsTests()
        {
            // Nothing listens on port 1, so update checks made by the window find nothing; the
            // driver test points this at its own VersionServer instead.
            SystemApi.ServerUrl = "http://127.0.0.1:1/";
            GlobalSettings.UserInfo = FileInfoHelper.GetUserInfo();
            GlobalLanguage.Load(GlobalSettings.CurrentLanguage);
            if (!driverBefore) InstallCamHDriver();
        }

        public override void Dispose()
        {
            // Tracked windows are disposed before base.Dispose; SIMCAM_USB2 is cleared so the USB
            // 2 refusal does not carry into the next test.
            forms.ForEach(f => f.Dispose());
            Environment.SetEnvironmentVariable("SIMCAM_USB2", null);
            base.Dispose();
            // Restores the state read at construction: removes a registration this instance added,
            // or reinstalls one that a test (the update driver test uninstalls it) took away.
            if (!driverBefore) UninstallCamHDriver();
            else if (!DriverInstallHelper.CheckDriverInstallation("CamH")) InstallCamHDriver();
        }

        [UiFact]
        public void ConnectDialog_SearchConnectThenDisconnectKeepingOrDroppingData()
        {
            var main = StartMainForm();
            var connect = OpenConnectForm(main);
            // Rows are the CameraService objects bound to the dialog's grid, so the same instance
            // can be compared with what CamerasHelper holds.
            var service = Rows(connect).Single(i => i.CameraInfo.SerialNumber == "BTH00001");
            // The main window's tile dictionary, read by reference so later asserts see tiles
            // being added and removed.
            var tiles = Field<Dictionary<string, ImageViewCtrl>>(main, "_dicImageViews");

            // Connecting opens no box, so the collected texts are empty; the caption then counts
            // one connected camera.
            Assert.Empty(ClickRowButton(connect, service, DialogResult.None));
            Assert.True(service.Connected);
            Assert.Same(service, CamerasHelper.CameraServiceSelected);
            Assert.Equal(string.Format("已连接{0}台相机".ToMultiLanguage(), 1), Field<BarItem>(main, "btnConnect").Caption);
            Assert.Single(tiles);

            // Keep the data: the camera closes, its tile and service stay.
            Assert.Equal(new[] { "是否清空当前相机已采集的数据？".ToMultiLanguage() }, ClickRowButton(connect, service, DialogResult.No));
            Assert.False(service.Connected);
            Assert.Contains(service, CamerasHelper.CameraServices);
            Assert.Single(tiles);
            Assert.Equal("未连接相机".ToMultiLanguage(), Field<BarItem>(main, "btnConnect").Caption);

            // Connect again, then drop the data: service and tile go.
            ClickRowButton(connect, service, DialogResult.None);
            Assert.True(service.Connected);
            // Yes to the clear-data question removes the service, its tile and the selection.
            ClickRowButton(connect, service, DialogResult.Yes);
            Assert.False(service.Connected);
            Assert.DoesNotContain(service, CamerasHelper.CameraServices);
            Assert.Empty(tiles);
            Assert.Null(CamerasHelper.CameraServiceSelected);

            // Two cameras, then the first one loses its connection: it goes, the other stays.
            var other = Rows(connect).Single(i => i.CameraInfo.SerialNumber == "BTT00001");
            // The No path above left the service disconnected but listed, so this click connects
            // it again alongside the second camera.
            ClickRowButton(connect, service, DialogResult.None);
            ClickRowButton(connect, other, DialogResult.None);
            // Snapshot of the bound list: the dialog binds a new list when it searches again, so a
            // reference change marks that new search.
            var listed = Rows(connect);
            // Raises the private camera-lost handler directly on the service, as a dropped link
            // would.
            typeof(CameraService).GetMethod("Camera_ConnectionLost", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
            // Also waits for the splash screen to close, so the asserts run after the search
            // started by the lost connection has finished.
            WaitUntil(() => Rows(connect) != listed && DevExpress.XtraSplashScreen.SplashScreenManager.Default == null); // the dialog searches again
            Assert.DoesNotContain(service, CamerasHelper.CameraServices);
            Assert.Contains(other, CamerasHelper.CameraServices);
        }

        [UiFact]
        public void ConnectDialog_RefusesACameraOnUsb2()
        {
            // Makes the simulated camera report a USB 2.0 link; the connect must then be refused
            // and nothing added.
            Environment.SetEnvironmentVariable("SIMCAM_USB2", "1");
            var connect = OpenConnectForm(StartMainForm());
            var service = Rows(connect).Single(i => i.CameraInfo.SerialNumber == "BTH00001");

            // OK closes the one warning box; no clear-data question follows because nothing got
            // connected.
            var messages = ClickRowButton(connect, service, DialogResult.OK);

            Assert.Equal(new[] { "检测到相机当前使用USB 2.0连接，请使用USB 3.0端口进行连接".ToMultiLanguage() }, messages);
            Assert.False(service.Connected);
            Assert.Empty(CamerasHelper.CameraServices);
        }

        [UiFact]
        public void UpdateDriver_DownloadsFromTheServer_AndTheCamHInstallerMarksTheDriverInstalled()
        {
            // A free local port for a VersionServer over the Versions folder; the using block
            // stops the server.
            int port = Tests.WebAPI.UpdateTests.FreePort();
            using (var server = new VersionServer($"http://127.0.0.1:{port}/", Versions))
            {
                server.Start();
                SystemApi.ServerUrl = $"http://127.0.0.1:{port}/";
                // Starts from an unregistered driver, so the install at the end can be seen
                // flipping IsDriverInstalled from false to true.
                UninstallCamHDriver();
                Assert.False(CamerasHelper.GetCameraServices().Single(i => i.CameraInfo.SensorType == FS2XSensorType.CamH).IsDriverInstalled);

                // A driver that is no installer: downloaded with progress into the driver folder.
                var form = Track(new UpdateDriverFrom("CamB"));
                // Showing the form starts the download; messages are pumped until the label
                // reports completion, for up to 20 seconds.
                form.Show();
                WaitUntil(() => Field<LabelControl>(form, "lblMessage").Text == "文件已下载".ToMultiLanguage(), 20000);
                Assert.Equal(100, Convert.ToInt32(Field<ProgressBarControl>(form, "progressShow").EditValue));
                // The downloaded file must equal the served one byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(Versions, "89", "1", "CamB_driver.txt")),
                    File.ReadAllBytes(Path.Combine(GlobalSettings.ApplyInfo.DriverPath, "CamB_driver.txt")));

                // The CamH driver is an installer; the form runs it with RunAppasAdmin (then exits the program).
                Assert.Equal("", SystemApi.GetCheckUpdate(DriverInstallHelper.GetDriverOption("CamH").PlatformCode, 0, out var camH));
                Assert.Equal("MvsRuntimeSetup.exe", Path.GetFileName(camH.download_url));
                // The installer is run directly rather than through the form, because the form's
                // install path also exits the program.
                InstallCamHDriver();
                Assert.True(CamerasHelper.GetCameraServices().Single(i => i.CameraInfo.SensorType == FS2XSensorType.CamH).IsDriverInstalled);
            }
        }

        [UiFact]
        public void CameraCombo_ParamsAndDisplayPanels_ApplyToTheSelectedCamera()
        {
            // Two simulated cameras, so ConnectBoth finds two CamH rows; it connects both and
            // leaves the first one selected.
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "2");
            var main = StartMainForm();
            var first = ConnectBoth(main, out var second);
            var parameters = Field<CameraParamsCtrl>(main, "cameraParamsCtrl1");
            var display = Field<DispalyConfigCtrl>(main, "dispalyConfigCtrl1");

            // The status bar's camera combo selects the second camera for every panel.
            var combo = Field<BarEditItem>(main, "barCameras");
            // Sets the combo to the item whose value is the second camera's InstrumentSN; this
            // selection change moves CameraServiceSelected for every panel.
            combo.EditValue = Field<RepositoryItemComboBox>(main, "rcboCameras").Items.Cast<ListItem>().Single(i => (string)i.Value == second.CameraInfo.InstrumentSN);
            Assert.Same(second, CamerasHelper.CameraServiceSelected);
            // The parameters panel reloads from the selected service, so it shows the second
            // camera's exposure with at most three decimals.
            Assert.Equal(second.CameraParamsSetting.ExposureTime.Value.ToString("0.###"), Field<TextEdit>(parameters, "txtExposureTime").Text);

            Field<TextEdit>(parameters, "txtExposureTime").Text = "4321";
            // Apply writes only to the selected camera; the first camera keeps its own exposure.
            Assert.Empty(ClickAnswering(Field<SimpleButton>(parameters, "btnApply"), DialogResult.OK));
            Assert.Equal(4321, second.Camera.GetExposureTime().Value);
            Assert.NotEqual(4321, first.Camera.GetExposureTime().Value);

            // A mistake the panel catches: an exposure beyond the camera's range is refused.
            Field<TextEdit>(parameters, "txtExposureTime").Text = "99999999";
            // 99999999 lies outside the range in the camera's settings: one box shows the field
            // label with Min and Max, and the camera keeps 4321.
            var refused = ClickAnswering(Field<SimpleButton>(parameters, "btnApply"), DialogResult.OK);
            var range = second.CameraParamsSetting.ExposureTime;
            Assert.Equal(new[] { string.Format("[{0}]超出范围：{1}~{2}".ToMultiLanguage(), Field<LabelControl>(parameters, "lblExposureTime").Text, range.Min, range.Max) }, refused);
            Assert.Equal(4321, second.Camera.GetExposureTime().Value);

            // Display: the red channel snaps to the camera's nearest band.
            Field<TextEdit>(display, "txtChannelR").Text = "640";
            Assert.Empty(ClickAnswering(Field<SimpleButton>(display, "btnApply"), DialogResult.OK));
            // 640 is not stored as typed; the display keeps the WaveLength entry at IndexR, which
            // is within 5 of 640 here and differs from the first camera's red channel.
            Assert.InRange(second.DisplaySetting.ChannelR, 635, 645);
            Assert.Equal(second.CameraParamsSetting.WaveLength[second.DisplaySetting.IndexR], second.DisplaySetting.ChannelR);
            Assert.NotEqual(second.DisplaySetting.ChannelR, first.DisplaySetting.ChannelR);
        }

        [UiFact]
        public void SyncToAllCameras_CopiesTheSelectedCamerasSettingsToTheOtherOfItsModel()
        {
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "2");
            var main = StartMainForm();
            var first = ConnectBoth(main, out var second);
            // Connecting selects the first camera, so its settings are the source of the sync.
            Assert.Same(first, CamerasHelper.CameraServiceSelected);
            first.Camera.SetExposureTime(3000);
            first.DisplaySetting.ChannelR = 700;
            // Pushes the changed ChannelR into the service before the sync copies it.
            first.RefreshDisplaySetting();

            // The status bar's check box "sync to all cameras".
            var sync = FindControls(main).OfType<CheckEdit>().Single(c => c.Properties == Field<object>(main, "chkSyncCameraParams"));
            Assert.True(Field<BarEditItem>(main, "barSyncToCamera").Enabled);
            // Checking the box runs the sync, which ends with one confirmation box answered OK.
            var messages = Answering(DialogResult.OK, () => sync.Checked = true);

            Assert.Equal(new[] { "同步完成".ToMultiLanguage() }, messages);
            Assert.Equal(3000, second.Camera.GetExposureTime().Value);
            Assert.Equal(first.DisplaySetting.ChannelR, second.DisplaySetting.ChannelR);
            // The second camera gets a copy of the display settings, not a shared object.
            Assert.NotSame(first.DisplaySetting, second.DisplaySetting);
            // After the copy, the second camera's saved parameter file still carries its own
            // InstrumentSN.
            Assert.Equal(second.CameraInfo.InstrumentSN, FileInfoHelper.GetModelFromFile<CameraParamsSetting>(
                FileInfoHelper.GetCameraConfigFileName(second.CameraInfo.SerialNumber)).InstrumentSN);
        }

        private MainForm StartMainForm()
        {
            var main = Track(new MainForm());
            main.Show();
            // Lets Load and Shown run before any designer field is read.
            ProcessEvents(500);
            return main;
        }

        private ConnectForm OpenConnectForm(MainForm main)
        {
            // MainForm's status bar label opens the dialog with its CameraServiceChange.
            var change = (Action<E_ServiceChangeType, CameraService>)Delegate.CreateDelegate(
                typeof(Action<E_ServiceChangeType, CameraService>), main, "CameraServiceChange");
            // With the window's CameraServiceChange as callback, connects and disconnects made in
            // this dialog update the main window's tiles and caption.
            var connect = Track(new ConnectForm(change));
            connect.Show();
            // The search runs in the background; the dialog counts as ready once a CamH row
            // appears, within 30 seconds.
            WaitUntil(() => Rows(connect).Any(i => i.CameraInfo.SensorType == FS2XSensorType.CamH), 30000);
            return connect;
        }

        private CameraService ConnectBoth(MainForm main, out CameraService second)
        {
            var connect = OpenConnectForm(main);
            // Ordered by serial, so first and second name the same cameras on every run.
            var cams = Rows(connect).Where(i => i.CameraInfo.SensorType == FS2XSensorType.CamH).OrderBy(i => i.CameraInfo.SerialNumber).ToArray();
            Assert.Equal(2, cams.Length);
            foreach (var cam in cams) ClickRowButton(connect, cam, DialogResult.None);
            Assert.All(cams, i => Assert.True(i.Connected));
            second = cams[1];
            return cams[0];
        }

        private static List<CameraService> Rows(ConnectForm connect)
        {
            // An empty list stands in until the grid has a bound list, so callers can query rows
            // before the first search ends.
            return Field<DevExpress.XtraGrid.GridControl>(connect, "gcColor").DataSource as List<CameraService> ?? new List<CameraService>();
        }

        /// <summary>Clicks the action button (connect, disconnect or update driver) in the camera's row.</summary>
        private static string[] ClickRowButton(ConnectForm connect, CameraService service, DialogResult answer)
        {
            // The grid control hosts a single DataGridView; the operate column is the one whose
            // Tag is the dialog's colOperate object.
            var grid = FindControls(Field<DevExpress.XtraGrid.GridControl>(connect, "gcColor")).OfType<DataGridView>().Single();
            var operate = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.Tag == Field<object>(connect, "colOperate")).Index;
            // Grid rows follow the bound list's order, so the service's index in that list is its
            // row.
            int row = Rows(connect).IndexOf(service);
            grid.CurrentCell = grid.Rows[row].Cells[operate];
            // OnCellClick is protected; Call finds it on a base type and invokes it with the
            // operate cell's position, inside Answering so any box the click opens is answered.
            return Answering(answer, () => Call(grid, "OnCellClick", new DataGridViewCellEventArgs(operate, row)));
        }

        private static string[] ClickAnswering(Control button, DialogResult answer)
        {
            // Same reflection path as a cell click, for a button's protected OnClick.
            return Answering(answer, () => Call(button, "OnClick", EventArgs.Empty));
        }

        /// <summary>Runs the action; every message box it opens is answered and its text returned.</summary>
        private static string[] Answering(DialogResult answer, Action action)
        {
            var texts = new List<string>();
            // A WinForms timer ticks on the UI thread, so it also fires inside a modal box's own
            // message loop while action is blocked in ShowDialog.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Only modal MessageBoxForm windows are touched; ToList copies OpenForms first,
                // because closing a box can change that collection.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The box text comes from the box's private msgbox_text field.
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    // Setting DialogResult on a modal form ends its ShowDialog with that result.
                    box.DialogResult = answer;
                }
            };
            timer.Start();
            try
            {
                action();
                // Boxes opened by posted work after action returns are still answered during these
                // 300 ms.
                ProcessEvents(300);
            }
            finally
            {
                // Disposed even when action throws, so this timer never answers boxes of a later
                // step or test.
                timer.Dispose();
            }
            return texts.ToArray();
        }

        private T Track<T>(T form) where T : Form
        {
            forms.Add(form);
            return form;
        }

        private static void InstallCamHDriver()
        {
            // What UpdateDriverFrom does with a downloaded .exe (Mono runs the managed installer).
            Assert.True(VersionUpdate.RunAppasAdmin(Path.Combine(Versions, "90", "1", "MvsRuntimeSetup.exe"), null));
            // The registration is polled for up to 20 seconds after the installer is started.
            WaitUntil(() => DriverInstallHelper.CheckDriverInstallation("CamH"), 20000);
        }

        private static void UninstallCamHDriver()
        {
            // Deletes each registry key listed for CamH; false means a missing key is not an
            // error, so uninstalling twice does no harm.
            foreach (var key in DriverInstallHelper.GetDriverOption("CamH").RegisteredAddress)
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
        }

        private static IEnumerable<Control> FindControls(Control root)
        {
            // A ToolStrip hosts controls through ToolStripControlHost items, so its items are
            // walked too; Distinct drops a control reached both ways.
            var children = root.Controls.Cast<Control>();
            if (root is ToolStrip strip)
                children = children.Concat(strip.Items.OfType<ToolStripControlHost>().Select(h => h.Control));
            foreach (var child in children.Distinct())
            {
                yield return child;
                // Depth first: each control comes before its own descendants.
                foreach (var inner in FindControls(child)) yield return inner;
            }
        }

        private static void Call(object owner, string method, params object[] args)
        {
            // DeclaredOnly matches only the exact type, so the loop climbs base types until one
            // declares the method, such as OnClick on a framework base class. If no type declares
            // it, BaseType becomes null and the call throws.
            for (var type = owner.GetType(); ; type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (found != null)
                {
                    found.Invoke(owner, args);
                    return;
                }
            }
        }
    }
}
