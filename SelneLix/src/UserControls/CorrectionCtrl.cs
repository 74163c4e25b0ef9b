/*
 * Shows and edits the correction settings of the selected camera: a white reference reflectance
 * file, white and black correction files, a lens correction file, the white correction type, and
 * the dark-current and lens-correction switches. SelectCamera fills the editors from a
 * CameraService while eventCancel is set, so the change handlers do not send those values back.
 * User edits go to MainViewModel setters, and imports copy the chosen file to a path built by
 * FileInfoHelper. Changes raised by the view model return through PropertyChanged, which refreshes
 * file names and can lower the white correction type. EditValueChanging handlers can veto some
 * edits before the matching Changed handlers run.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MileVo;
using BrireToCamModel.Settings;
using System.IO;
using Hyperspectral.ReflCharFile;
using BrireToCamModel.Enums;
using System.Collections.Generic;
using SelneLix.ViewModels;
using BrireToCamModel.Model;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using Globalization;

namespace SelneLix.UserControls {
    /// <summary>
    /// Works on CamerasHelper.CameraServiceSelected as the current camera. Most handlers return
    /// early, or show a prompt, when no camera is selected.
    /// </summary>
    public class CorrectionCtrl : BaseUserControl, Interface.ICameraChange {
        /// <summary>
        /// Set while this control writes editor values itself. The Changed and Changing handlers
        /// that test it return at once, so those writes are neither sent to the view model nor
        /// checked against the white correction file.
        /// </summary>
        private bool eventCancel;
        private MainViewModel _mainViewModel;
        /// <summary>
        /// Assigning a non-null model hooks its PropertyChanged event to this control's
        /// PropertyChanged method. The handlers that call _mainViewModel rely on this property
        /// having been set.
        /// </summary>
        public MainViewModel MainViewModel {
            get { return _mainViewModel; }
            set {
                _mainViewModel = value;
                if (_mainViewModel != null) {
                    _mainViewModel.PropertyChanged += PropertyChanged;
                }
            }
        }
        public CorrectionCtrl() {
            InitializeComponent();
        }

        private void CorrectionCtrl_Load(object sender, EventArgs e) {
            // Gives the white correction type radio group the initial focus when the control
            // loads.
            rdoWhiteCorrectType.Focus();
        }

        /// <summary>
        /// A null camera clears only the white, black and lens file names and leaves the other
        /// editors unchanged. Otherwise each file editor shows just the file name when the derived
        /// path exists, and null when it does not.
        /// </summary>
        public void SelectCamera(CameraService cameraService) {
            // Kept set for the whole fill, so the radio and check box writes below do not reach
            // the view model or the Changing vetoes that test this flag.
            eventCancel = true;
            if (cameraService == null) {
                btnWhiteCorrect.Text = null;
                btnBlackCorrect.Text = null;
                btnLensCorrect.Text = null;
            } else {
                // Black and white correction paths are keyed by the instrument serial number. The
                // lens path comes from the name stored in CorrectSetting, and the reflectance path
                // comes from the shared user info rather than from the camera.
                string strBlackCorrect = FileInfoHelper.GetBlackCorrectFileName(cameraService.CameraInfo.InstrumentSN);
                string strWhiteCorrect = FileInfoHelper.GetWhiteCorrectFileName(cameraService.CameraInfo.InstrumentSN);
                string strLensCorrect = FileInfoHelper.GetLensCorrectFileName(cameraService.CorrectSetting.LensCorrectFileName);
                string strWhiteSpectralFilePath = FileInfoHelper.GetReflectityFileName(GlobalSettings.UserInfo.WhiteSpectralFileName);
                btnWhiteSpectralFilePath.Text = File.Exists(strWhiteSpectralFilePath) ? Path.GetFileName(strWhiteSpectralFilePath) : null;
                btnWhiteCorrect.Text = File.Exists(strWhiteCorrect) ? Path.GetFileName(strWhiteCorrect) : null;
                btnLensCorrect.Text = File.Exists(strLensCorrect) ? Path.GetFileName(strLensCorrect) : null;
                btnBlackCorrect.Text = File.Exists(strBlackCorrect) ? Path.GetFileName(strBlackCorrect) : null;
                // The radio items carry int values, so the enum is stored as an int to match them.
                rdoWhiteCorrectType.EditValue = (int)cameraService.CorrectSetting.WhiteCorrectType;
                chkDeductDarkcurrent.Checked = cameraService.CorrectSetting.DeductDarkcurrent;
                chkLensCorrect.Checked = cameraService.CorrectSetting.IsLensCorrect;
                // Same rule as in rdoWhiteCorrectType_EditValueChanged: lens correction can only
                // be changed under 点校正.
                chkLensCorrect.Enabled = cameraService.CorrectSetting.WhiteCorrectType == E_WhiteCorrectType.点校正;
            }
            eventCancel = false;
        }

        /// <summary>
        /// The ellipsis button imports a reflectance file, which CamerasHelper.LoadWhiteRefFile
        /// validates; an empty message means success. The Delete button only clears the stored name
        /// and saves the user info, and no file is removed.
        /// </summary>
        private void btnWhiteSpectralFilePath_ButtonClick(object sender, ButtonPressedEventArgs e) {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) {
                try {
                    using (OpenFileDialog openFileDialog = new OpenFileDialog()) {
                        openFileDialog.Filter = "Excel files (*.xlsx;*.xls)|*.xlsx;*.xls|CSV files(*.csv)|*.csv|Briretoref files(*.briretoref)|*.briretoref;";
                        if (openFileDialog.ShowDialog() != DialogResult.OK) {
                            return;
                        }
                        string message = CamerasHelper.LoadWhiteRefFile(openFileDialog.FileName);
                        if (string.IsNullOrEmpty(message)) {
                            btnWhiteSpectralFilePath.Text = Path.GetFileName(openFileDialog.FileName);
                            // The destination is built from the file name alone, so importing a
                            // file with the same name overwrites the earlier copy.
                            string dist = FileInfoHelper.GetReflectityFileName(btnWhiteSpectralFilePath.Text);
                            // The copy is skipped when the chosen file already sits at the
                            // destination, because copying a file onto itself is not done. The
                            // user info is saved only on the copy path.
                            if (openFileDialog.FileName != dist) {
                                File.Copy(openFileDialog.FileName, dist, true);
                                GlobalSettings.UserInfo.WhiteSpectralFileName = btnWhiteSpectralFilePath.Text;
                                FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);
                            }
                            FormShowHelper.ShowMessage("导入成功".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                        } else {
                            // On a validation failure the shown name is cleared and the loader's
                            // message is displayed.
                            btnWhiteSpectralFilePath.Text = "";
                            FormShowHelper.ShowMessage(message, "提示", MessageBoxButtons.OK);
                        }
                    }
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            } else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) {
                try {
                    btnWhiteSpectralFilePath.Text = string.Empty;
                    GlobalSettings.UserInfo.WhiteSpectralFileName = string.Empty;
                    FileInfoHelper.SaveUserInfo(GlobalSettings.UserInfo);
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// The ellipsis button imports a white correction file. LoadWhiteRawFile returns an error
        /// message, or empty on success, and the serial number read from the file.
        /// </summary>
        private void btnWhiteCorrect_ButtonClick(object sender, ButtonPressedEventArgs e) {
            if (CamerasHelper.CameraServiceSelected == null) {
                FormShowHelper.ShowMessage("请先连接相机".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) {//ellipsis button
                try {
                    OpenFileDialog openFileDialog = new OpenFileDialog {
                        Title = "请选择".ToMultiLanguage(),
                        Filter = "briretowhite files (*.briretowhite)|*.briretowhite",
                    };
                    if (openFileDialog.ShowDialog() != DialogResult.OK) {
                        return;
                    }
                    string message = FileInfoHelper.LoadWhiteRawFile(openFileDialog.FileName, out string serialNum);
                    if (string.IsNullOrEmpty(message)) {
                        // A file recorded for another instrument is rejected, so each stored white
                        // file belongs to the camera whose serial number names it.
                        if (CamerasHelper.CameraServiceSelected != null && CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN != serialNum) {
                            FormShowHelper.ShowMessage("白校正文件序列号不匹配".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                            return;
                        }
                        // There is one white correction path per serial number, so an import
                        // replaces any earlier file, and the editor shows the destination name
                        // rather than the source name.
                        string strWhiteCorrect = FileInfoHelper.GetWhiteCorrectFileName(serialNum);
                        // Picking the stored file itself ends silently, with no copy and no
                        // message.
                        if (openFileDialog.FileName == strWhiteCorrect) {
                            return;
                        }
                        File.Copy(openFileDialog.FileName, strWhiteCorrect, true);
                        btnWhiteCorrect.Text = Path.GetFileName(strWhiteCorrect);
                        FormShowHelper.ShowMessage("导入成功".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                    } else {
                        FormShowHelper.ShowMessage(message, "提示", MessageBoxButtons.OK);
                    }
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            } else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) {//clear button
                try {
                    // Deletes the stored white file of the selected instrument from disk, if it is
                    // there, and then clears the shown name.
                    string strWhiteCorrect = FileInfoHelper.GetWhiteCorrectFileName(CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN);
                    if (!string.IsNullOrEmpty(strWhiteCorrect) && File.Exists(strWhiteCorrect)) {
                        File.Delete(strWhiteCorrect);
                    }

                    btnWhiteCorrect.Text = string.Empty;
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// Works like btnWhiteCorrect_ButtonClick, but for black correction files, which are loaded
        /// with LoadBlackRawFile and stored at GetBlackCorrectFileName.
        /// </summary>
        private void btnBlackCorrect_ButtonClick(object sender, ButtonPressedEventArgs e) {
            if (CamerasHelper.CameraServiceSelected == null) {
                FormShowHelper.ShowMessage("请先连接相机".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) {//ellipsis button
                try {
                    OpenFileDialog openFileDialog = new OpenFileDialog {
                        Title = "请选择".ToMultiLanguage(),
                        Filter = "briretoblack files (*.briretoblack)|*.briretoblack",
                    };
                    if (openFileDialog.ShowDialog() != DialogResult.OK) {
                        return;
                    }
                    string message = FileInfoHelper.LoadBlackRawFile(openFileDialog.FileName, out string serialNum);
                    if (string.IsNullOrEmpty(message)) {
                        if (CamerasHelper.CameraServiceSelected != null && CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN != serialNum) {
                            FormShowHelper.ShowMessage("黑校正文件序列号不匹配".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                            return;
                        }
                        string strBlackCorrect = FileInfoHelper.GetBlackCorrectFileName(serialNum);
                        if (openFileDialog.FileName == strBlackCorrect) {
                            return;
                        }
                        File.Copy(openFileDialog.FileName, strBlackCorrect, true);
                        btnBlackCorrect.Text = Path.GetFileName(strBlackCorrect);
                        FormShowHelper.ShowMessage("导入成功".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                    } else {
                        FormShowHelper.ShowMessage(message, "提示", MessageBoxButtons.OK);
                    }
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            } else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) {//clear button
                try {
                    string strBlackCorrect = FileInfoHelper.GetBlackCorrectFileName(CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN);
                    if (!string.IsNullOrEmpty(strBlackCorrect) && File.Exists(strBlackCorrect)) {
                        File.Delete(strBlackCorrect);
                    }

                    btnBlackCorrect.Text = string.Empty;
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// Sends the chosen type to the view model. Lens correction stays usable only under 点校正,
        /// and switching to 面校正 also turns it off.
        /// </summary>
        private void rdoWhiteCorrectType_EditValueChanged(object sender, EventArgs e) {
            if (eventCancel) {
                return;
            }
            if (CamerasHelper.CameraServiceSelected == null) {
                return;
            }
            // The radio items hold boxed ints, which unbox directly to the int-based enum.
            E_WhiteCorrectType value = (E_WhiteCorrectType)rdoWhiteCorrectType.EditValue;
            _mainViewModel.SetWhiteCorrectionType(value);
            chkLensCorrect.Enabled = value == E_WhiteCorrectType.点校正;
            if (value == E_WhiteCorrectType.面校正) {
                chkLensCorrect.Checked = false;
                // This handler reads only chkLensCorrect.Checked, so null arguments are fine. The
                // call sends SetLensCorrect(false) to the view model.
                chkLensCorrect_CheckedChanged(null, null);
            }
        }

        /// <summary>
        /// Sends the dark-current choice to the view model unless the value was written by this
        /// control or no camera is selected.
        /// </summary>
        private void chkDeductDarkcurrent_CheckedChanged(object sender, EventArgs e) {
            if (eventCancel) {
                return;
            }
            if (CamerasHelper.CameraServiceSelected == null) {
                return;
            }
            _mainViewModel.SetDeductDarkcurrent(chkDeductDarkcurrent.Checked);
        }

        /// <summary>
        /// Cancels a switch to a type whose int value is above the type recorded in the header of
        /// the stored white correction file. If the file header's type is 0, choosing item 2 is
        /// cancelled and a message is shown, while moving from 2 to 0 is allowed. When there is no
        /// stored file, every choice passes.
        /// </summary>
        private void rdoWhiteCorrectType_EditValueChanging(object sender, ChangingEventArgs e) {
            if (eventCancel) {
                return;
            }
            if (CamerasHelper.CameraServiceSelected == null) {
                return;
            }
            string filePath = FileInfoHelper.GetWhiteCorrectFileName(CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN);
            if (!File.Exists(filePath)) {
                return;
            }
            // The file is loaded only to read its header type.
            CorrectionData tempData = new CorrectionData(filePath);
            tempData.Dispose();
            if ((int)e.NewValue > (int)tempData.Header.Type) {//不能把之前不支持的校正类型，切换为支持的校正类型
                e.Cancel = true;
                FormShowHelper.ShowMessage("文件类型不支持该校正".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Handles view model notifications. BlackCorrect refreshes the black file name.
        /// WhiteCorrect refreshes the white file name and caps the correction type by the current
        /// grab type: 面校正 by default, 点校正 for 单次灰阶 and 单点校正 for 单次光谱.
        /// </summary>
        void PropertyChanged(E_PropertyType type, object obj) {
            if (CamerasHelper.CameraServiceSelected == null) {
                return;
            }
            if (type == E_PropertyType.BlackCorrect) {
                string strBlackCorrect = FileInfoHelper.GetBlackCorrectFileName(CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN);
                btnBlackCorrect.Text = File.Exists(strBlackCorrect) ? Path.GetFileName(strBlackCorrect) : null;
            } else if (type == E_PropertyType.WhiteCorrect) {
                string strWhiteCorrect = FileInfoHelper.GetWhiteCorrectFileName(CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN);
                if (File.Exists(strWhiteCorrect)) {
                    btnWhiteCorrect.Text = Path.GetFileName(strWhiteCorrect);
                    E_WhiteCorrectType whiteCorrectType = E_WhiteCorrectType.面校正;
                    if (CamerasHelper.CurrentGrabType == E_GrabType.单次灰阶) {
                        whiteCorrectType = E_WhiteCorrectType.点校正;
                    }
                    else if (CamerasHelper.CurrentGrabType == E_GrabType.单次光谱) {
                        whiteCorrectType = E_WhiteCorrectType.单点校正;
                    }
                    // The cap only lowers the radio value and never raises it. For example, if the
                    // radio is on item 2 and the cap's int value is 0, the radio moves to 0.
                    if ((int)rdoWhiteCorrectType.EditValue > (int)whiteCorrectType) {
                        // The flag is set around the write, so the Changing veto and the Changed
                        // handler do not run for this adjustment.
                        eventCancel = true;
                        rdoWhiteCorrectType.EditValue = (int)whiteCorrectType;
                        eventCancel = false;
                    }
                    // Runs whether or not a cap was applied, so the view model receives the shown
                    // type after every white file change that finds the file.
                    _mainViewModel.SetWhiteCorrectionType((E_WhiteCorrectType)rdoWhiteCorrectType.EditValue);
                }
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the change is cancelled when no camera is
        /// selected, or when no black file name is shown and the box is currently unchecked.
        /// Turning dark-current deduction on therefore needs a black correction file, while turning
        /// it off does not.
        /// </summary>
        private void chkDeductDarkcurrent_EditValueChanging(object sender, ChangingEventArgs e) {
            if (string.IsNullOrEmpty(btnBlackCorrect.Text) && !(bool)e.OldValue || CamerasHelper.CameraServiceSelected == null) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// LoadLensCorrectFile checks the chosen file against the selected instrument's serial
        /// number. The destination is derived from the source file name rather than the serial
        /// number, so lens files with different names can sit side by side.
        /// </summary>
        private void btnLensCorrect_ButtonClick(object sender, ButtonPressedEventArgs e) {
            if (CamerasHelper.CameraServiceSelected == null) {
                FormShowHelper.ShowMessage("请先连接相机".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                return;
            }
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis) {//ellipsis button
                try {
                    OpenFileDialog openFileDialog = new OpenFileDialog {
                        Title = "请选择".ToMultiLanguage(),
                        Filter = "Files|*.briretolenstxt;*.briretolens;*.txt",
                    };
                    if (openFileDialog.ShowDialog() != DialogResult.OK) {
                        return;
                    }
                    string message = FileInfoHelper.LoadLensCorrectFile(openFileDialog.FileName, CamerasHelper.CameraServiceSelected.CameraInfo.InstrumentSN);
                    if (string.IsNullOrEmpty(message)) {
                        string strLensCorrect = FileInfoHelper.GetLensCorrectFileName(Path.GetFileName(openFileDialog.FileName));
                        if (openFileDialog.FileName != strLensCorrect) {
                            File.Copy(openFileDialog.FileName, strLensCorrect, true);
                        }
                        btnLensCorrect.Text = Path.GetFileName(openFileDialog.FileName);
                        // Recording the name on the camera's CorrectSetting lets SelectCamera
                        // resolve the same path again later.
                        CamerasHelper.CameraServiceSelected.CorrectSetting.LensCorrectFileName = btnLensCorrect.Text;
                        FormShowHelper.ShowMessage("导入成功".ToMultiLanguage(), "提示", MessageBoxButtons.OK);
                    } else {
                        FormShowHelper.ShowMessage(message, "提示", MessageBoxButtons.OK);
                    }
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            } else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete) {//clear button
                try {
                    // With no name shown, there is no file to resolve or delete.
                    if (string.IsNullOrEmpty(btnLensCorrect.Text)) {
                        return;
                    }
                    // The file to delete is found from the shown name, the same way the import
                    // built its destination.
                    string strLensCorrect = FileInfoHelper.GetLensCorrectFileName(btnLensCorrect.Text);
                    if (!string.IsNullOrEmpty(strLensCorrect) && File.Exists(strLensCorrect)) {
                        File.Delete(strLensCorrect);
                    }
                    btnLensCorrect.Text = string.Empty;
                } catch (Exception ex) {
                    FormShowHelper.ShowErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// Sends the lens correction choice to the view model. rdoWhiteCorrectType_EditValueChanged
        /// also calls it directly after unchecking the box for 面校正.
        /// </summary>
        private void chkLensCorrect_CheckedChanged(object sender, EventArgs e) {
            if (eventCancel) {
                return;
            }
            if (CamerasHelper.CameraServiceSelected == null) {
                return;
            }
            _mainViewModel.SetLensCorrect(chkLensCorrect.Checked);
        }

        /// <summary>
        /// Uses the same rule as the dark-current veto: turning lens correction on needs a lens
        /// file name, turning it off is allowed, and nothing can change without a selected camera.
        /// </summary>
        private void chkLensCorrect_EditValueChanging(object sender, ChangingEventArgs e) {
            if (string.IsNullOrEmpty(btnLensCorrect.Text) && !(bool)e.OldValue || CamerasHelper.CameraServiceSelected == null) {
                e.Cancel = true;
            }
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // Designer-created components are released only on explicit disposal, not from a
            // finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The ButtonEdit editors each have a default ellipsis button and a Delete button; the
        /// ButtonClick handlers tell them apart by Kind. These editors are read-only with text
        /// editing disabled, so their text changes only in code.
        /// </summary>
        private DevExpress.XtraEditors.ButtonEdit btnWhiteSpectralFilePath;
        private LabelControl labelControl1;
        private ButtonEdit btnWhiteCorrect;
        /// <summary>
        /// The radio items carry the int values 0 and 2, and the radio starts at 2 until
        /// SelectCamera sets it.
        /// </summary>
        private RadioGroup rdoWhiteCorrectType;
        private LabelControl labelControl4;
        private ButtonEdit btnBlackCorrect;
        /// <summary>
        /// Its EditValueChanging veto tests the black correction file name shown in
        /// btnBlackCorrect.
        /// </summary>
        private CheckEdit chkDeductDarkcurrent;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private ButtonEdit btnLensCorrect;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        /// <summary>
        /// Enabled only while the white correction type is 点校正; its veto tests the lens file name
        /// in btnLensCorrect.
        /// </summary>
        private CheckEdit chkLensCorrect;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private LabelControl labelControl2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private LabelControl labelControl3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.chkDeductDarkcurrent = new DevExpress.XtraEditors.CheckEdit();
            this.btnBlackCorrect = new DevExpress.XtraEditors.ButtonEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.btnWhiteSpectralFilePath = new DevExpress.XtraEditors.ButtonEdit();
            this.rdoWhiteCorrectType = new DevExpress.XtraEditors.RadioGroup();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnWhiteCorrect = new DevExpress.XtraEditors.ButtonEdit();
            this.btnLensCorrect = new DevExpress.XtraEditors.ButtonEdit();
            this.chkLensCorrect = new DevExpress.XtraEditors.CheckEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkDeductDarkcurrent.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnBlackCorrect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnWhiteSpectralFilePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdoWhiteCorrectType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnWhiteCorrect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLensCorrect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLensCorrect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.AutoScroll = false;
            this.layoutControl1.Controls.Add(this.labelControl3);
            this.layoutControl1.Controls.Add(this.labelControl2);
            this.layoutControl1.Controls.Add(this.chkDeductDarkcurrent);
            this.layoutControl1.Controls.Add(this.btnBlackCorrect);
            this.layoutControl1.Controls.Add(this.labelControl4);
            this.layoutControl1.Controls.Add(this.btnWhiteSpectralFilePath);
            this.layoutControl1.Controls.Add(this.rdoWhiteCorrectType);
            this.layoutControl1.Controls.Add(this.labelControl1);
            this.layoutControl1.Controls.Add(this.btnWhiteCorrect);
            this.layoutControl1.Controls.Add(this.btnLensCorrect);
            this.layoutControl1.Controls.Add(this.chkLensCorrect);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1546, 548, 1719, 1161);
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(531, 1175);
            this.layoutControl1.TabIndex = 17;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Options.UseTextOptions = true;
            this.labelControl3.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl3.AutoEllipsis = true;
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl3.Location = new System.Drawing.Point(27, 654);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(477, 22);
            this.labelControl3.StyleController = this.layoutControl1;
            this.labelControl3.TabIndex = 8;
            this.labelControl3.Text = "提示：扣除暗电流仅对新采集的数据有效";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Options.UseTextOptions = true;
            this.labelControl2.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl2.AutoEllipsis = true;
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl2.Location = new System.Drawing.Point(27, 866);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(477, 44);
            this.labelControl2.StyleController = this.layoutControl1;
            this.labelControl2.TabIndex = 7;
            this.labelControl2.Text = "提示：镜头校正必须先进行扣除暗电流，面校正不支持启用镜头校正";
            // 
            // chkDeductDarkcurrent
            // 
            this.chkDeductDarkcurrent.Location = new System.Drawing.Point(27, 604);
            this.chkDeductDarkcurrent.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkDeductDarkcurrent.Name = "chkDeductDarkcurrent";
            this.chkDeductDarkcurrent.Properties.AutoWidth = true;
            this.chkDeductDarkcurrent.Properties.Caption = "扣除暗电流";
            this.chkDeductDarkcurrent.Size = new System.Drawing.Size(130, 31);
            this.chkDeductDarkcurrent.StyleController = this.layoutControl1;
            this.chkDeductDarkcurrent.TabIndex = 6;
            this.chkDeductDarkcurrent.CheckedChanged += new System.EventHandler(this.chkDeductDarkcurrent_CheckedChanged);
            this.chkDeductDarkcurrent.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.chkDeductDarkcurrent_EditValueChanging);
            // 
            // btnBlackCorrect
            // 
            this.btnBlackCorrect.EditValue = "";
            this.btnBlackCorrect.Location = new System.Drawing.Point(27, 530);
            this.btnBlackCorrect.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnBlackCorrect.Name = "btnBlackCorrect";
            this.btnBlackCorrect.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.btnBlackCorrect.Properties.ReadOnly = true;
            this.btnBlackCorrect.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnBlackCorrect.Size = new System.Drawing.Size(477, 42);
            this.btnBlackCorrect.StyleController = this.layoutControl1;
            this.btnBlackCorrect.TabIndex = 5;
            this.btnBlackCorrect.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnBlackCorrect_ButtonClick);
            // 
            // labelControl4
            // 
            this.labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl4.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.labelControl4.LineVisible = true;
            this.labelControl4.Location = new System.Drawing.Point(27, 428);
            this.labelControl4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(477, 21);
            this.labelControl4.StyleController = this.layoutControl1;
            this.labelControl4.TabIndex = 4;
            // 
            // btnWhiteSpectralFilePath
            // 
            this.btnWhiteSpectralFilePath.Location = new System.Drawing.Point(27, 63);
            this.btnWhiteSpectralFilePath.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnWhiteSpectralFilePath.Name = "btnWhiteSpectralFilePath";
            this.btnWhiteSpectralFilePath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.btnWhiteSpectralFilePath.Properties.NullText = "请选择文件";
            this.btnWhiteSpectralFilePath.Properties.ReadOnly = true;
            this.btnWhiteSpectralFilePath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnWhiteSpectralFilePath.Size = new System.Drawing.Size(477, 42);
            this.btnWhiteSpectralFilePath.StyleController = this.layoutControl1;
            this.btnWhiteSpectralFilePath.TabIndex = 1;
            this.btnWhiteSpectralFilePath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnWhiteSpectralFilePath_ButtonClick);
            // 
            // rdoWhiteCorrectType
            // 
            this.rdoWhiteCorrectType.EditValue = 2;
            this.rdoWhiteCorrectType.Location = new System.Drawing.Point(27, 320);
            this.rdoWhiteCorrectType.Margin = new System.Windows.Forms.Padding(0);
            this.rdoWhiteCorrectType.Name = "rdoWhiteCorrectType";
            this.rdoWhiteCorrectType.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdoWhiteCorrectType.Properties.Appearance.Options.UseBackColor = true;
            this.rdoWhiteCorrectType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rdoWhiteCorrectType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(0, "点校正"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "面校正")});
            this.rdoWhiteCorrectType.Size = new System.Drawing.Size(477, 61);
            this.rdoWhiteCorrectType.StyleController = this.layoutControl1;
            this.rdoWhiteCorrectType.TabIndex = 0;
            this.rdoWhiteCorrectType.EditValueChanged += new System.EventHandler(this.rdoWhiteCorrectType_EditValueChanged);
            this.rdoWhiteCorrectType.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.rdoWhiteCorrectType_EditValueChanging);
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl1.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.labelControl1.LineVisible = true;
            this.labelControl1.Location = new System.Drawing.Point(27, 152);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(477, 21);
            this.labelControl1.StyleController = this.layoutControl1;
            this.labelControl1.TabIndex = 2;
            // 
            // btnWhiteCorrect
            // 
            this.btnWhiteCorrect.EditValue = "";
            this.btnWhiteCorrect.Location = new System.Drawing.Point(27, 254);
            this.btnWhiteCorrect.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnWhiteCorrect.Name = "btnWhiteCorrect";
            this.btnWhiteCorrect.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.btnWhiteCorrect.Properties.ReadOnly = true;
            this.btnWhiteCorrect.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnWhiteCorrect.Size = new System.Drawing.Size(477, 42);
            this.btnWhiteCorrect.StyleController = this.layoutControl1;
            this.btnWhiteCorrect.TabIndex = 3;
            this.btnWhiteCorrect.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnWhiteCorrect_ButtonClick);
            // 
            // btnLensCorrect
            // 
            this.btnLensCorrect.EditValue = "";
            this.btnLensCorrect.Location = new System.Drawing.Point(27, 742);
            this.btnLensCorrect.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnLensCorrect.Name = "btnLensCorrect";
            this.btnLensCorrect.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.btnLensCorrect.Properties.ReadOnly = true;
            this.btnLensCorrect.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.btnLensCorrect.Size = new System.Drawing.Size(477, 42);
            this.btnLensCorrect.StyleController = this.layoutControl1;
            this.btnLensCorrect.TabIndex = 5;
            this.btnLensCorrect.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnLensCorrect_ButtonClick);
            // 
            // chkLensCorrect
            // 
            this.chkLensCorrect.Location = new System.Drawing.Point(27, 816);
            this.chkLensCorrect.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkLensCorrect.Name = "chkLensCorrect";
            this.chkLensCorrect.Properties.AutoWidth = true;
            this.chkLensCorrect.Properties.Caption = "镜头校正";
            this.chkLensCorrect.Size = new System.Drawing.Size(112, 31);
            this.chkLensCorrect.StyleController = this.layoutControl1;
            this.chkLensCorrect.TabIndex = 6;
            this.chkLensCorrect.CheckedChanged += new System.EventHandler(this.chkLensCorrect_CheckedChanged);
            this.chkLensCorrect.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.chkLensCorrect_EditValueChanging);
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.emptySpaceItem1,
            this.layoutControlItem2,
            this.layoutControlItem3,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.layoutControlItem7,
            this.layoutControlItem8,
            this.layoutControlItem9,
            this.layoutControlItem10,
            this.layoutControlItem11});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(531, 1175);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.btnWhiteSpectralFilePath;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(0, 108);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(154, 108);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 16, 16);
            this.layoutControlItem1.Size = new System.Drawing.Size(505, 108);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.Text = "白板反射率文件";
            this.layoutControlItem1.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(126, 22);
            this.layoutControlItem1.TextToControlDistance = 12;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 913);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(505, 236);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.labelControl1;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 108);
            this.layoutControlItem2.MaxSize = new System.Drawing.Size(0, 83);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(44, 83);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 31, 31);
            this.layoutControlItem2.Size = new System.Drawing.Size(505, 83);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextToControlDistance = 0;
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.btnWhiteCorrect;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 191);
            this.layoutControlItem3.MaxSize = new System.Drawing.Size(0, 108);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(117, 108);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 16, 16);
            this.layoutControlItem3.Size = new System.Drawing.Size(505, 108);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.Text = "白校正";
            this.layoutControlItem3.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(54, 22);
            this.layoutControlItem3.TextToControlDistance = 12;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.rdoWhiteCorrectType;
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 299);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(0, 85);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(103, 85);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 8, 16);
            this.layoutControlItem4.Size = new System.Drawing.Size(505, 85);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.labelControl4;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 384);
            this.layoutControlItem5.MaxSize = new System.Drawing.Size(0, 83);
            this.layoutControlItem5.MinSize = new System.Drawing.Size(44, 83);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 31, 31);
            this.layoutControlItem5.Size = new System.Drawing.Size(505, 83);
            this.layoutControlItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.btnBlackCorrect;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 467);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(0, 108);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(117, 108);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 16, 16);
            this.layoutControlItem6.Size = new System.Drawing.Size(505, 108);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.Text = "黑校正";
            this.layoutControlItem6.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem6.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(54, 22);
            this.layoutControlItem6.TextToControlDistance = 12;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.chkDeductDarkcurrent;
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 575);
            this.layoutControlItem7.MaxSize = new System.Drawing.Size(0, 63);
            this.layoutControlItem7.MinSize = new System.Drawing.Size(159, 63);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 16, 16);
            this.layoutControlItem7.Size = new System.Drawing.Size(505, 63);
            this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem7.TextVisible = false;
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.btnLensCorrect;
            this.layoutControlItem8.ControlAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 679);
            this.layoutControlItem8.MaxSize = new System.Drawing.Size(0, 108);
            this.layoutControlItem8.MinSize = new System.Drawing.Size(117, 108);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 16, 16);
            this.layoutControlItem8.Size = new System.Drawing.Size(505, 108);
            this.layoutControlItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem8.Text = "镜头校正";
            this.layoutControlItem8.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItem8.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem8.TextSize = new System.Drawing.Size(72, 22);
            this.layoutControlItem8.TextToControlDistance = 12;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.chkLensCorrect;
            this.layoutControlItem9.ControlAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.layoutControlItem9.CustomizationFormText = "layoutControlItem7";
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 787);
            this.layoutControlItem9.MaxSize = new System.Drawing.Size(0, 63);
            this.layoutControlItem9.MinSize = new System.Drawing.Size(159, 63);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 16, 16);
            this.layoutControlItem9.Size = new System.Drawing.Size(505, 63);
            this.layoutControlItem9.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem9.Text = "layoutControlItem7";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.labelControl2;
            this.layoutControlItem10.Location = new System.Drawing.Point(0, 850);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 3, 16);
            this.layoutControlItem10.Size = new System.Drawing.Size(505, 63);
            this.layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.labelControl3;
            this.layoutControlItem11.Location = new System.Drawing.Point(0, 638);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Padding = new DevExpress.XtraLayout.Utils.Padding(14, 14, 3, 16);
            this.layoutControlItem11.Size = new System.Drawing.Size(505, 41);
            this.layoutControlItem11.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem11.TextVisible = false;
            // 
            // CorrectionCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "CorrectionCtrl";
            this.Size = new System.Drawing.Size(531, 1175);
            this.Load += new System.EventHandler(this.CorrectionCtrl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkDeductDarkcurrent.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnBlackCorrect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnWhiteSpectralFilePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdoWhiteCorrectType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnWhiteCorrect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLensCorrect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkLensCorrect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
