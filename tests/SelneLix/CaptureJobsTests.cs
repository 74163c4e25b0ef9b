/*
 * Drives the capture application's main window with simulated cameras, calling its private event
 * handlers by reflection. The constructor opens MainForm and starts a 100 ms timer that answers
 * every modal dialog: by the action registered for its type in dialogs, by typing fileToPick into
 * a file dialog and pressing Save or Open, or else by noting its message and closing it with OK.
 * Each test connects a camera, runs toolbar jobs, pumps the message loop until the bar buttons are
 * enabled again, then checks saved files, correction headers, panel state and the noted messages.
 * Dispose closes the form before the base class disconnects the cameras and deletes the settings
 * files.
 */
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using Cameras;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using FS2XCameras;
using Globalization;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.Tools;
using ImgView;
using MileVo;
using MileVo.Utils;
using SelneLix;
using SelneLix.UserControls;
using SelneLix.ViewModels;
using SelneLix.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tests.MileVo;
using WebAPI;
using Xunit;
using static Tests.SelneLix.FormJobs;

namespace Tests.SelneLix
{
    /// <summary>
    /// Capture, references, the correction panel and File ▸ Save, run through MainForm's handlers
    /// with the simulated Hikrobot camera connected as ConnectForm connects it.
    /// </summary>
    [Collection("SelneLix")]
    public class CaptureJobsTests : MileVoTestBase
    {
        private readonly MainForm form;
        /// <summary>
        /// Text of each message box closed with OK, or the type name of another unanswered dialog,
        /// in the order seen; tests assert on it and some clear it first.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        /// <summary>Dialogs answered by the test itself (by type); message boxes get OK.</summary>
        private readonly Dictionary<Type, Action<Form>> dialogs = new Dictionary<Type, Action<Form>>();
        /// <summary>
        /// Dialogs whose answer is queued or running; later ticks skip them so one dialog is not
        /// answered twice at once, while a dialog still open afterwards is handled again on a
        /// following tick.
        /// </summary>
        private readonly HashSet<Form> busy = new HashSet<Form>();
        /// <summary>
        /// A WinForms timer ticks on the UI thread, also inside the nested loops of modal dialogs,
        /// which is what lets it answer dialogs that block the handler under test.
        /// </summary>
        private readonly System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
        /// <summary>
        /// A fresh folder for each test instance, removed with its contents in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "capturejobs-" + Guid.NewGuid().ToString("N"));
        /// <summary>The path typed into the next open or save file dialog.</summary>
        private string fileToPick;
        /// <summary>
        /// Set by ConnectCamera; stays null in a test until a camera is connected.
        /// </summary>
        private CameraService service;

        public CaptureJobsTests()
        {
            Directory.CreateDirectory(dir);
            // Web API calls go to a loopback port, so no test reaches an outside server.
            SystemApi.ServerUrl = "http://127.0.0.1:1/";
            GlobalSettings.UserInfo = FileInfoHelper.GetUserInfo();
            GlobalLanguage.Load(GlobalSettings.CurrentLanguage);
            answer.Tick += (s, e) =>
            {
                // ToList snapshots the open forms, since answering dialogs opens and closes forms
                // while the loop runs.
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Modal && f.Visible && !busy.Contains(f)).ToList())
                {
                    // The loading form is left alone.
                    if (open is LoadingForm) continue;
                    var all = Descendants(open).ToList();
                    // The Save or Open button of a file dialog, matched with its & mnemonic
                    // removed.
                    var pick = all.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                    // A registered action takes precedence; the file-dialog fallback runs only
                    // when none is registered.
                    if (dialogs.TryGetValue(open.GetType(), out var act) || pick != null)
                    {
                        // Run from the dialog's own loop, so message boxes it opens are answered by later ticks.
                        busy.Add(open);
                        open.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                if (act != null)
                                {
                                    act(open);
                                }
                                else
                                {
                                    // The editable drop-down is the dialog's file-name box;
                                    // fileToPick is typed into it before the button is pressed.
                                    all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileToPick;
                                    pick.PerformClick();
                                }
                            }
                            finally
                            {
                                // Released even if the action throws, so a later tick may answer
                                // the dialog again.
                                busy.Remove(open);
                            }
                        }));
                    }
                    else
                    {
                        // Mono's message box draws its text itself; other dialogs are noted by type.
                        messages.Add(open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(open) as string ?? open.GetType().Name);
                        // Setting DialogResult closes the modal dialog; with nothing connected
                        // this is how the connect dialog is dismissed.
                        open.DialogResult = DialogResult.OK;
                    }
                }
            };
            // The timer starts before the form opens, so dialogs shown while it loads are answered
            // too.
            answer.Start();
            form = new MainForm();
            form.Show();
            // With a condition that never holds, Pump just runs the message loop for 800 ms so the
            // form can finish loading.
            Pump(() => false, 800);
        }

        public override void Dispose()
        {
            // Dialogs raised while closing get the plain OK answer.
            dialogs.Clear();
            form.Close();
            // Waits up to 5 s for the form to dispose; the timer stays alive until then to answer
            // dialogs raised on close.
            Pump(() => form.IsDisposed, 5000);
            answer.Dispose();
            // Cameras are closed and settings files removed only after the form has gone; the
            // temporary folder goes last.
            base.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>Runs a handler the designer wired to a control, as a click on it does.</summary>
        private static void Click(object owner, string handler, object args = null)
        {
            // Only private instance handlers are found, called with a null sender and the given
            // event arguments; a misspelled name makes GetMethod return null and the test fail.
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new[] { null, args });
        }

        /// <summary>Connects the simulated camera of the serial (else the Hikrobot one) as ConnectForm does.</summary>
        private void ConnectCamera(string serial = null)
        {
            // Single requires exactly one match, so with several simulated cameras of the same
            // sensor type a serial has to be given.
            service = CamerasHelper.GetCameraServices().Single(i => serial == null ? i.CameraInfo.SensorType == FS2XSensorType.CamH : i.CameraInfo.SerialNumber == serial);
            ConnectAsConnectForm(form, service);
            ShortScan(service);
        }

        private string CollectedTimes => Field<BarStaticItem>(form, "barCollectedTimes").Caption;

        /// <summary>Clicks a toolbar job and pumps until the controls are enabled again (AllCamera_GrabStopped).</summary>
        private void RunJob(string handler, int times = 1)
        {
            Click(form, handler);
            // Waiting first for the button to disable makes sure the job has started, so the
            // enabled state from before the job is not taken as its end.
            Pump(() => !Field<BarItem>(form, "btnCollect").Enabled, 5000);
            // Then pumps until the button is back and the status bar shows the expected capture
            // count.
            Pump(() => Field<BarItem>(form, "btnCollect").Enabled && CollectedTimes == string.Format("已采集:{0}次".ToMultiLanguage(), times));
            Assert.True(Field<BarItem>(form, "btnCollect").Enabled, handler + " did not end");
            Assert.Equal(string.Format("已采集:{0}次".ToMultiLanguage(), times), CollectedTimes);
            Assert.False(Field<BarItem>(form, "btnStop").Enabled);
        }

        /// <summary>
        /// Messages are compared in the current language, as the form shows them.
        /// </summary>
        private static string Message(string text) => text.ToMultiLanguage();

        [UiFact]
        public void CaptureOnce_Stop_AutoExposure()
        {
            // No camera connected: capturing opens the connect dialog and captures nothing.
            Click(form, "btnCollect_ItemClick");
            // The connect dialog has no message text, so it is noted by its type name.
            Pump(() => messages.Contains(nameof(ConnectForm)), 10000);
            Assert.Contains(nameof(ConnectForm), messages);

            ConnectCamera();
            RunJob("btnCollect_ItemClick");
            // 2 % of the samples, rounded, as ShortScan sets: with 1024 samples, 20.48 gives 20
            // lines.
            int lines = (int)Math.Round(0.02f * service.CameraParamsSetting.Samples.Value);
            Assert.Equal(lines, service.DataHandler.SaveGrabCount);
            // The single capture goes to the default file under the application path.
            Assert.Equal(lines, HDR.FromFile(Path.Combine(GlobalSettings.ApplyInfo.AppFilePath, "brireto_BTH00001.hdr")).Lines);

            // A full-length scan stopped after a moment keeps the frames taken so far.
            service.CameraParamsSetting.LineZone.AllZoneEnable = true;
            Click(form, "btnCollect_ItemClick");
            Pump(() => false, 1500);
            Click(form, "btnStop_ItemClick");
            Pump(() => Field<BarItem>(form, "btnCollect").Enabled && CamerasHelper.GetAllCompleted());
            Assert.False(service.Camera.IsGrab);
            // At least one frame saved, and fewer than the Samples lines a full-length scan would
            // take.
            Assert.InRange(service.DataHandler.SaveGrabCount, 1, (int)service.CameraParamsSetting.Samples.Value - 1);

            float exposure = service.CameraParamsSetting.ExposureTime.Value;
            Click(form, "btn_AutoExposure_ItemClick");
            Pump(() => messages.Contains(Message("计算完成")), 5000);
            Assert.Contains(Message("计算完成"), messages);
            // Auto exposure must change the exposure time and leave the capture buttons as before.
            Assert.NotEqual(exposure, service.CameraParamsSetting.ExposureTime.Value);
            Assert.True(Field<BarItem>(form, "btnCollect").Enabled);
            Assert.False(Field<BarItem>(form, "btnStop").Enabled);
        }

        [UiFact]
        public void ContinuousCapture_StopsAtTheCount_AtTheTime_OrWhenTheDiskIsFull()
        {
            ConnectCamera();
            // Counts openings of the continuous-capture dialog; the action sets the fields for the
            // current round.
            int round = 0;
            string paused = Directory.CreateDirectory(Path.Combine(dir, "paused")).FullName;
            // First an empty folder (refused), then a count of 2, then a time limit of 1 s, then no limit with a 2 s pause.
            dialogs[typeof(ContinuousForm)] = f =>
            {
                round++;
                // Round 1 has an empty folder, round 4 the paused folder, the others the test
                // folder.
                Field<ButtonEdit>(f, "btnSaveDirectory").Text = round == 1 ? "" : round == 4 ? paused : dir;
                // Round 2 limits the count to 2, round 3 the time to 1 s, round 4 neither.
                Field<CheckEdit>(f, "chkUnlimitedNumber").Checked = round != 2;
                Field<TextEdit>(f, "txtCollectNumber").Text = "2";
                Field<CheckEdit>(f, "chkUnlimitedTime").Checked = round == 2 || round == 4;
                Field<TextEdit>(f, "txtContinuousTime").Text = "1";
                Field<ComboBoxEdit>(f, "cboTimeUnit").SelectedIndex = (int)E_TimeUnit.Second;
                Field<TextEdit>(f, "txtWaitSeconds").Text = round == 4 ? "2" : "0";
                Click(f, "btnOK_Click");
                // The refused OK leaves the dialog open, so round 1 cancels it and no capture
                // starts.
                if (round == 1) Click(f, "btnCancel_Click");
            };
            Click(form, "btnContinuousCollect_ItemClick");
            Pump(() => round == 1 && messages.Count > 0, 5000);
            Assert.Equal(new[] { Message("请选择保存目录") }, messages);

            string done = string.Format("采集已完成，共采集{0}次".ToMultiLanguage(), 2);
            // Round 2 captures twice: files numbered 0 and 1, and none numbered 2.
            RunJob("btnContinuousCollect_ItemClick", 2);
            Assert.Contains(done, messages);
            Assert.True(File.Exists(Path.Combine(dir, "brireto_BTH00001_0.spe")));
            Assert.True(File.Exists(Path.Combine(dir, "brireto_BTH00001_1.hdr")));
            Assert.False(File.Exists(Path.Combine(dir, "brireto_BTH00001_2.spe")));

            messages.Clear();
            Click(form, "btnContinuousCollect_ItemClick");
            // Round 3's count is not known beforehand, so only the first four characters of the
            // completion message are matched.
            Pump(() => messages.Any(m => m.StartsWith(Message("采集已完成，共采集{0}次").Substring(0, 4))));
            Pump(() => Field<BarItem>(form, "btnCollect").Enabled, 5000);
            var viewModel = Field<MainViewModel>(form, "mainViewModel");
            Assert.False(viewModel.IsContinuousCollect);
            // The series ended because its 1 s had run out.
            Assert.True(DateTime.Now >= viewModel.ContinuousConfig.ExpirationTime);
            Assert.Equal(string.Format("采集已完成，共采集{0}次".ToMultiLanguage(), viewModel.ContinuousConfig.CompletedCount), messages.Last());

            // A stop in the pause after the first round ends the series: no round starts after it.
            Click(form, "btnContinuousCollect_ItemClick");
            // Round 4 waits until the first capture is saved to the paused folder before stopping,
            // so the stop falls in the 2 s pause.
            WaitUntil(() => viewModel.ContinuousConfig.SaveDirectory == paused && viewModel.ContinuousConfig.CompletedCount == 1);
            Click(form, "btnStop_ItemClick");
            // 3.5 s is longer than the pause, so a second round would have started and left a file
            // numbered 1.
            Pump(() => false, 3500);
            Assert.True(File.Exists(Path.Combine(paused, "brireto_BTH00001_0.hdr")));
            Assert.False(File.Exists(Path.Combine(paused, "brireto_BTH00001_1.spe")));
            Assert.True(Field<BarItem>(form, "btnCollect").Enabled);

            // One more capture would need more than the free space of the disk.
            var samples = service.CameraParamsSetting.Samples;
            uint value = samples.Value;
            // A huge sample count makes one more capture need more than the free space; restored
            // in finally so later steps and tests see the real count.
            samples.Value = 100000000;
            try
            {
                Assert.Equal(Message("磁盘空间不足，采集已停止"), viewModel.CheckContinuousCollect());
            }
            finally
            {
                samples.Value = value;
            }
        }
        private static CorrectionHeader Header(string path)
        {
            // The header is read, then the file is closed; the header object is still used after
            // that.
            using (var data = new CorrectionData(path)) return data.Header;
        }

        [UiFact]
        public void BlackAndWhiteReferences_PointAndLine()
        {
            ConnectCamera();
            string sn = service.CameraInfo.InstrumentSN;
            var panel = Field<CorrectionCtrl>(form, "correctionCtrl1");
            // The simulated Hikrobot camera reports a calibration shutter: no lens-cap prompt.
            RunJob("btnCorrectBlack_ItemClick");
            // No message at all: the black capture ran without a prompt.
            Assert.Empty(messages);
            Assert.Equal(CorrectionHeader.CorrectionDataType.BlackCorrection, Header(FileInfoHelper.GetBlackCorrectFileName(sn)).DataType);
            Assert.Equal(Path.GetFileName(FileInfoHelper.GetBlackCorrectFileName(sn)), Field<ButtonEdit>(panel, "btnBlackCorrect").Text);

            // No white reference reflectance file: refused before anything is captured.
            string whiteName = GlobalSettings.UserInfo.WhiteSpectralFileName;
            GlobalSettings.UserInfo.WhiteSpectralFileName = "missing.xlsx";
            Click(form, "btnWhitePoint_ItemClick");
            // Restored straight after the click, which returns once the refusal message has been
            // answered.
            GlobalSettings.UserInfo.WhiteSpectralFileName = whiteName;
            Assert.Equal(Message("白板反射率文件不存在"), messages.Last());
            // Loading the fixture reflectance table must return null before the white captures
            // below.
            Assert.Null(CamerasHelper.LoadWhiteRefFile(Fixture("white.xlsx")));

            // Point: the dialog captures, a point is picked on its image (saving before is refused), then saved.
            bool collected = false, saved = false;
            // The action runs again on each tick while the dialog stays open; the two flags order
            // the steps: capture first, then, once saving is possible, a save with no point chosen
            // (refused), a click at the image centre and a second save.
            dialogs[typeof(PointCorrectForm)] = f =>
            {
                if (!collected)
                {
                    collected = true;
                    Click(f, "btnCollect_Click");
                }
                else if (!saved && Field<SimpleButton>(f, "btnSave").Enabled && CamerasHelper.GetAllCompleted())
                {
                    saved = true;
                    Click(f, "btnSave_Click");
                    ChooseTool(f, SelectionType.Point);
                    var view = Descendants(f).OfType<ImageView>().Single();
                    var at = new MouseEventArgs(MouseButtons.Left, 1, view.ClientSize.Width / 2, view.ClientSize.Height / 2, 0);
                    // OnMouseDown and OnMouseUp are protected, so they are invoked by reflection
                    // to make a left click at the centre of the view.
                    foreach (var name in new[] { "OnMouseDown", "OnMouseUp" })
                        typeof(ImageView).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { at });
                    Click(f, "btnSave_Click");
                }
            };
            Click(form, "btnWhitePoint_ItemClick");
            // Click returns only after the modal dialog has closed, so the saved flag can be
            // checked at once.
            Assert.True(saved);
            Assert.Contains(string.Format(Message("请先在[{0}]的图像上选择白板区域"), service.Caption), messages);
            Assert.Equal(CorrectionHeader.CorrectionType.Point, Header(FileInfoHelper.GetWhiteCorrectFileName(sn)).Type);
            Assert.Equal(Path.GetFileName(FileInfoHelper.GetWhiteCorrectFileName(sn)), Field<ButtonEdit>(panel, "btnWhiteCorrect").Text);

            // Line (a hidden menu item).
            RunJob("btnWhiteLine_ItemClick");
            Assert.Equal(CorrectionHeader.CorrectionType.Line, Header(FileInfoHelper.GetWhiteCorrectFileName(sn)).Type);
        }

        [UiFact]
        public void WhiteReference_Surface()
        {
            // The surface reference keeps every value of every sample as a line of floats: about 2 GB
            // at 1024 samples, so a third camera, 64 samples across, is plugged in for it.
            Environment.SetEnvironmentVariable("SIMCAM_COUNT", "3");
            Environment.SetEnvironmentVariable("SIMCAM_WIDTH", "64");
            try
            {
                ConnectCamera("BTH00003");
            }
            finally
            {
                Environment.SetEnvironmentVariable("SIMCAM_WIDTH", null);
            }
            Assert.Null(CamerasHelper.LoadWhiteRefFile(Fixture("white.xlsx")));

            RunJob("btnWhitePlane_ItemClick");

            var header = Header(FileInfoHelper.GetWhiteCorrectFileName(service.CameraInfo.InstrumentSN));
            Assert.Equal(CorrectionHeader.CorrectionType.Face, header.Type);
            // One line per sample, so the 64-sample camera gives a 64 × 64 file.
            Assert.Equal(64, header.Lines);
            Assert.Equal(64, header.Samples);
        }
        [UiFact]
        public void CorrectionPanel_ImportAndDeleteFiles_CorrectionTypeAndSwitches()
        {
            var panel = Field<CorrectionCtrl>(form, "correctionCtrl1");
            // The same button handler imports on the ellipsis button and deletes on the delete
            // button; these arguments pick the branch.
            var ellipsis = new ButtonPressedEventArgs(new EditorButton(ButtonPredefines.Ellipsis));
            var delete = new ButtonPressedEventArgs(new EditorButton(ButtonPredefines.Delete));
            Click(panel, "btnBlackCorrect_ButtonClick", ellipsis);
            // Before any camera is connected, importing is refused.
            Assert.Equal(Message("请先连接相机"), messages.Last());
            ConnectCamera();
            string sn = service.CameraInfo.InstrumentSN;

            // White reference reflectance file: picked (copied into calibration), then forgotten.
            string whiteName = GlobalSettings.UserInfo.WhiteSpectralFileName;
            var whiteRef = Field<ButtonEdit>(panel, "btnWhiteSpectralFilePath");
            fileToPick = Path.Combine(dir, "white-ref.xlsx");
            File.Copy(Fixture("white.xlsx"), fileToPick);
            try
            {
                // The file dialog opened here is answered by the timer with fileToPick.
                Click(panel, "btnWhiteSpectralFilePath_ButtonClick", ellipsis);
                Assert.Equal(Message("导入成功"), messages.Last());
                Assert.Equal("white-ref.xlsx", whiteRef.Text);
                Assert.Equal("white-ref.xlsx", FileInfoHelper.GetUserInfo().WhiteSpectralFileName);
                // The imported table gives 0.98 at 400 nm.
                Assert.Equal(0.98f, CamerasHelper.TupWhiteRef[400f], 5);
                Click(panel, "btnWhiteSpectralFilePath_ButtonClick", delete);
                Assert.Equal("", whiteRef.Text);
                Assert.Equal("", FileInfoHelper.GetUserInfo().WhiteSpectralFileName);
            }
            finally
            {
                // Removes the copy kept in the calibration folder and writes the user's original
                // reflectance file name back to disk.
                File.Delete(FileInfoHelper.GetReflectityFileName("white-ref.xlsx"));
                GlobalSettings.UserInfo.WhiteSpectralFileName = whiteName;
                FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);
            }

            // Black and line white files from the camera, kept aside, deleted through the panel and imported again.
            RunJob("btnCorrectBlack_ItemClick");
            RunJob("btnWhiteLine_ItemClick");
            var dark = Field<CheckEdit>(panel, "chkDeductDarkcurrent");
            foreach (var (file, button) in new[] { (FileInfoHelper.GetBlackCorrectFileName(sn), "btnBlackCorrect"), (FileInfoHelper.GetWhiteCorrectFileName(sn), "btnWhiteCorrect") })
            {
                // A copy kept in the test folder is what the import below picks once the original
                // has been deleted.
                fileToPick = Path.Combine(dir, Path.GetFileName(file));
                File.Copy(file, fileToPick);
                Click(panel, button + "_ButtonClick", delete);
                Assert.False(File.Exists(file));
                Assert.Equal("", Field<ButtonEdit>(panel, button).Text);
                if (button == "btnBlackCorrect")
                {
                    // Dark current cannot be switched on without a black file.
                    dark.Checked = true;
                    Assert.False(dark.Checked);
                }
                // Importing copies the file back to its original place.
                Click(panel, button + "_ButtonClick", ellipsis);
                Assert.Equal(Message("导入成功"), messages.Last());
                Assert.True(File.Exists(file));
                Assert.Equal(Path.GetFileName(file), Field<ButtonEdit>(panel, button).Text);
            }
            dark.Checked = true;
            // With the black file back, the switch stays on and reaches the camera's correction
            // setting.
            Assert.True(service.CorrectSetting.DeductDarkcurrent);

            // Correction type: point is allowed with a line white file, surface is refused.
            var type = Field<RadioGroup>(panel, "rdoWhiteCorrectType");
            var lens = Field<CheckEdit>(panel, "chkLensCorrect");
            type.EditValue = (int)E_WhiteCorrectType.点校正;
            Assert.Equal(E_WhiteCorrectType.点校正, service.CorrectSetting.WhiteCorrectType);
            type.EditValue = (int)E_WhiteCorrectType.面校正;
            Assert.Equal(Message("文件类型不支持该校正"), messages.Last());
            // The refused choice is reverted to point correction.
            Assert.Equal((int)E_WhiteCorrectType.点校正, type.EditValue);
            Assert.True(lens.Enabled);

            // Lens correction needs a lens file: refused, then the file is imported and the switch taken.
            lens.Checked = true;
            // Refused while no lens file is set.
            Assert.False(lens.Checked);
            fileToPick = Path.Combine(dir, "sim.briretolenstxt");
            // A minimal lens file: one band, one sample, factor 0.5.
            LensAdjustInfo.Save(fileToPick, new LensAdjustInfo { Bands = 1, Samples = 1, Line = { [0] = new[] { 0.5f } }, Surface = { [0] = new[] { new[] { 0.5f } } } });
            Click(panel, "btnLensCorrect_ButtonClick", ellipsis);
            Assert.Equal(Message("导入成功"), messages.Last());
            Assert.Equal("sim.briretolenstxt", service.CorrectSetting.LensCorrectFileName);
            lens.Checked = true;
            Assert.True(service.CorrectSetting.IsLensCorrect);
            Click(panel, "btnLensCorrect_ButtonClick", delete);
            // Deleting through the panel removes the imported copy.
            Assert.False(File.Exists(FileInfoHelper.GetLensCorrectFileName("sim.briretolenstxt")));
        }

        [UiFact]
        public void FileSave_RawReflectanceWhiteAndBlack_WithSmoothingAndScaling()
        {
            // The Toupcam camera closes its shutter for the black reference; the line white file
            // takes the panel's default surface correction down to the line correction.
            ConnectCamera("BTT00001");
            Assert.Null(CamerasHelper.LoadWhiteRefFile(Fixture("white.xlsx")));
            RunJob("btnCorrectBlack_ItemClick");
            RunJob("btnWhiteLine_ItemClick");
            Assert.Equal(E_WhiteCorrectType.面校正, service.CorrectSetting.WhiteCorrectType);
            // One capture gives the raw data that File ▸ Save writes below.
            RunJob("btnCollect_ItemClick");

            // Nothing chosen is refused; then all four, SG smoothing and min-max scaling.
            string project = Path.Combine(dir, "proj");
            int window = 0;
            // Saving with nothing chosen is refused with a message and the dialog stays open; the
            // second save opens a file dialog, answered on later ticks with fileToPick while this
            // dialog is marked busy.
            dialogs[typeof(SaveData)] = f =>
            {
                Field<CheckEdit>(f, "chkRawData").Checked = false;
                Click(f, "btnSave_Click");
                foreach (var name in new[] { "chkRawData", "chkReflectData", "chkWhiteSpec", "chkBlackSpec" })
                    Field<CheckEdit>(f, name).Checked = true;
                Field<ComboBoxEdit>(f, "cboSmoothing").SelectedIndex = (int)SpectralSmoothingEnum.SG平滑;
                Field<ComboBoxEdit>(f, "cboScaling").SelectedIndex = 1;
                // The window size the dialog shows is read back so the expected spectra use the
                // same one.
                window = int.Parse(Field<ComboBoxEdit>(f, "cboWindowSize").Text);
                fileToPick = project;
                Click(f, "btnSave_Click");
            };
            Click(form, "btnItemSave_ItemClick");
            Assert.Equal(Message("请选择要保存的数据"), messages.First());
            // Each output is the chosen path plus the camera serial and a suffix per data kind.
            foreach (var suffix in new[] { ".hdr", ".spe", "_Ref.hdr", "_Ref.spe", ".briretowhite", ".briretoblack" })
                Assert.True(File.Exists(project + "_BTT00001" + suffix), suffix);
            // Scaled data is saved as floats.
            var raw = HDR.FromFile(project + "_BTT00001.hdr");
            Assert.Equal(4, raw.DataType);
            Assert.Equal(EnumMeasureMethod.Push, raw.GrabMethod);
            Assert.Equal(service.DataHandler.Spe.Lines, raw.Lines);
            // The folder of the picked path becomes the last save path.
            Assert.Equal(dir, GlobalSettings.UserInfo.LastSavePath);

            // Reflectance: panel × (raw − black) / (white − black), black and white of the pixel's sample, then smoothed and scaled.
            float[] black, white, panel;
            using (var file = new CorrectionData(project + "_BTT00001.briretoblack")) black = file.GetLineData(0);
            using (var file = new CorrectionData(project + "_BTT00001.briretowhite"))
            {
                white = file.GetLineData(0);
                panel = file.Header.ReflexCoefficient;
            }
            // 255 / 32 is integer division, so the black maximum must lie between 0 and 7 of the
            // 8-bit range.
            Assert.InRange(black.Max(), 0, 255 / 32);
            var spe = service.DataHandler.Spe;
            int samples = spe.Samples;
            using (var reflectance = new SPE(project + "_BTT00001_Ref.hdr"))
            {
                foreach (var at in new[] { new Point(1, 5), new Point(spe.Lines / 2, samples / 2), new Point(spe.Lines - 1, samples - 3) })
                {
                    // The reference lines are BIL, so band b of sample at.Y is at b × samples +
                    // at.Y, e.g. band 2 of sample 5 at 64 samples is index 133; results are
                    // clamped to [0, 2].
                    var expected = spe[at].Select((v, b) => Math.Min(2, Math.Max(0, panel[b] * (v - black[b * samples + at.Y]) / (white[b * samples + at.Y] - black[b * samples + at.Y])))).ToArray();
                    // Makes sure the checked pixels are lit, not near black.
                    Assert.InRange(expected.Average(), 0.3, 2);
                    // The same smoothing, scaling and window as the dialog used are applied to the
                    // expected values.
                    expected = ScalingHandler.PreSpectra(expected, SpectralSmoothingEnum.SG平滑, SpectralFeatureScalingEnum.最大最小归一化, new[] { window });
                    var saved = reflectance[at];
                    for (int b = 0; b < expected.Length; b++) Assert.Equal(expected[b], saved[b], 1e-3);
                }
            }
        }
    }
}
