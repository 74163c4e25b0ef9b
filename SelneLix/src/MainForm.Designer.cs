namespace SelneLix
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btn_AutoExposure = new DevExpress.XtraBars.BarLargeButtonItem();
            this.btnCollect = new DevExpress.XtraBars.BarLargeButtonItem();
            this.popCollect = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnCollectOnce = new DevExpress.XtraBars.BarButtonItem();
            this.btnContinuousCollect = new DevExpress.XtraBars.BarButtonItem();
            this.btnPreview = new DevExpress.XtraBars.BarLargeButtonItem();
            this.btnCorrectWhite = new DevExpress.XtraBars.BarLargeButtonItem();
            this.popWhiteCorrect = new DevExpress.XtraBars.PopupMenu(this.components);
            this.btnWhitePoint = new DevExpress.XtraBars.BarButtonItem();
            this.btnWhiteLine = new DevExpress.XtraBars.BarButtonItem();
            this.btnWhitePlane = new DevExpress.XtraBars.BarButtonItem();
            this.btnCorrectBlack = new DevExpress.XtraBars.BarLargeButtonItem();
            this.btnStop = new DevExpress.XtraBars.BarLargeButtonItem();
            this.btnSave = new DevExpress.XtraBars.BarLargeButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barFile = new DevExpress.XtraBars.BarSubItem();
            this.btnItemSave = new DevExpress.XtraBars.BarButtonItem();
            this.btnExit = new DevExpress.XtraBars.BarButtonItem();
            this.barView = new DevExpress.XtraBars.BarSubItem();
            this.chkDisplayConfig = new DevExpress.XtraBars.BarCheckItem();
            this.chkCorrectionConfig = new DevExpress.XtraBars.BarCheckItem();
            this.chkCameraParams = new DevExpress.XtraBars.BarCheckItem();
            this.chkPreview = new DevExpress.XtraBars.BarCheckItem();
            this.chkSpectralChart = new DevExpress.XtraBars.BarCheckItem();
            this.chkLensSetting = new DevExpress.XtraBars.BarCheckItem();
            this.chkPTZControl = new DevExpress.XtraBars.BarCheckItem();
            this.barSetting = new DevExpress.XtraBars.BarSubItem();
            this.btn_ThemeSetting = new DevExpress.XtraBars.BarButtonItem();
            this.barHelp = new DevExpress.XtraBars.BarSubItem();
            this.btnProblemReport = new DevExpress.XtraBars.BarButtonItem();
            this.btnInstruction = new DevExpress.XtraBars.BarButtonItem();
            this.btnCheckUpdate = new DevExpress.XtraBars.BarButtonItem();
            this.btnAbout = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Language = new DevExpress.XtraBars.BarSubItem();
            this.barCheckItem_Chinese = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem_English = new DevExpress.XtraBars.BarCheckItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.btnConnect = new DevExpress.XtraBars.BarStaticItem();
            this.lblCurrentCamera = new DevExpress.XtraBars.BarStaticItem();
            this.barCameras = new DevExpress.XtraBars.BarEditItem();
            this.rcboCameras = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barSyncToCamera = new DevExpress.XtraBars.BarEditItem();
            this.chkSyncCameraParams = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.barCollectedTimes = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.dockLensSetting = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer1 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.lensSetupCtrl1 = new SelneLix.UserControls.LensSetupCtrl();
            this.dockPTZ = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer2 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panTiltConfig1 = new SelneLix.UserControls.PanTiltConfig();
            this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockCameraParams = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel3_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.cameraParamsCtrl1 = new SelneLix.UserControls.CameraParamsCtrl();
            this.dockDisplay = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.dispalyConfigCtrl1 = new SelneLix.UserControls.DispalyConfigCtrl();
            this.dockCorrection = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel2_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.correctionCtrl1 = new SelneLix.UserControls.CorrectionCtrl();
            this.dockSpectralChart = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel4_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.spectralChartCtrl1 = new SelneLix.UserControls.SpectralChartCtrl();
            this.dockMain = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel5_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.barToggleSwitchItem1 = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemRadioGroup1 = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.repositoryItemRadioGroup2 = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.bar4 = new DevExpress.XtraBars.Bar();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popCollect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popWhiteCorrect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rcboCameras)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSyncCameraParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.dockLensSetting.SuspendLayout();
            this.controlContainer1.SuspendLayout();
            this.dockPTZ.SuspendLayout();
            this.controlContainer2.SuspendLayout();
            this.panelContainer1.SuspendLayout();
            this.dockCameraParams.SuspendLayout();
            this.dockPanel3_Container.SuspendLayout();
            this.dockDisplay.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            this.dockCorrection.SuspendLayout();
            this.dockPanel2_Container.SuspendLayout();
            this.dockSpectralChart.SuspendLayout();
            this.dockPanel4_Container.SuspendLayout();
            this.dockMain.SuspendLayout();
            this.dockPanel5_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup2)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockManager = this.dockManager1;
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barFile,
            this.barView,
            this.barHelp,
            this.btnItemSave,
            this.btnExit,
            this.btnProblemReport,
            this.btnInstruction,
            this.btnCheckUpdate,
            this.btnAbout,
            this.btnCollect,
            this.btnPreview,
            this.btnCorrectWhite,
            this.btnCorrectBlack,
            this.btnSave,
            this.chkPreview,
            this.chkDisplayConfig,
            this.chkCorrectionConfig,
            this.chkCameraParams,
            this.chkSpectralChart,
            this.btnConnect,
            this.lblCurrentCamera,
            this.barCameras,
            this.barSyncToCamera,
            this.btnWhitePoint,
            this.btnWhiteLine,
            this.btnWhitePlane,
            this.btnStop,
            this.barCollectedTimes,
            this.btnCollectOnce,
            this.btnContinuousCollect,
            this.btn_AutoExposure,
            this.barSetting,
            this.btn_ThemeSetting,
            this.chkLensSetting,
            this.btn_Language,
            this.barCheckItem_Chinese,
            this.barCheckItem_English,
            this.barToggleSwitchItem1,
            this.barCheckItem1,
            this.barEditItem1,
            this.chkPTZControl});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 55;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rcboCameras,
            this.chkSyncCameraParams,
            this.repositoryItemRadioGroup1,
            this.repositoryItemRadioGroup2,
            this.repositoryItemCheckEdit1});
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btn_AutoExposure),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCollect),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnPreview),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCorrectWhite),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCorrectBlack),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSave, true)});
            this.bar1.Text = "Tools";
            // 
            // btn_AutoExposure
            // 
            this.btn_AutoExposure.Caption = "自动曝光";
            this.btn_AutoExposure.Id = 39;
            this.btn_AutoExposure.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_AutoExposure.ImageOptions.Image")));
            this.btn_AutoExposure.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_AutoExposure.ImageOptions.LargeImage")));
            this.btn_AutoExposure.Name = "btn_AutoExposure";
            this.btn_AutoExposure.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_AutoExposure_ItemClick);
            // 
            // btnCollect
            // 
            this.btnCollect.AllowRightClickInMenu = false;
            this.btnCollect.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.btnCollect.Caption = "采集高光谱";
            this.btnCollect.DropDownControl = this.popCollect;
            this.btnCollect.Id = 12;
            this.btnCollect.ImageOptions.Image = global::SelneLix.Properties.Resources.media_32x32;
            this.btnCollect.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.media_32x32;
            this.btnCollect.Name = "btnCollect";
            this.btnCollect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCollect_ItemClick);
            // 
            // popCollect
            // 
            this.popCollect.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCollectOnce),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnContinuousCollect)});
            this.popCollect.Manager = this.barManager1;
            this.popCollect.Name = "popCollect";
            // 
            // btnCollectOnce
            // 
            this.btnCollectOnce.Caption = "采集一次";
            this.btnCollectOnce.Id = 37;
            this.btnCollectOnce.Name = "btnCollectOnce";
            this.btnCollectOnce.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCollect_ItemClick);
            // 
            // btnContinuousCollect
            // 
            this.btnContinuousCollect.Caption = "连续采集";
            this.btnContinuousCollect.Id = 38;
            this.btnContinuousCollect.Name = "btnContinuousCollect";
            this.btnContinuousCollect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnContinuousCollect_ItemClick);
            // 
            // btnPreview
            // 
            this.btnPreview.Caption = "图像预览";
            this.btnPreview.Id = 13;
            this.btnPreview.ImageOptions.Image = global::SelneLix.Properties.Resources.video_32x32;
            this.btnPreview.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.video_32x32;
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnPreview_ItemClick);
            // 
            // btnCorrectWhite
            // 
            this.btnCorrectWhite.ActAsDropDown = true;
            this.btnCorrectWhite.AllowRightClickInMenu = false;
            this.btnCorrectWhite.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            this.btnCorrectWhite.Caption = "白校正";
            this.btnCorrectWhite.DropDownControl = this.popWhiteCorrect;
            this.btnCorrectWhite.Id = 14;
            this.btnCorrectWhite.ImageOptions.Image = global::SelneLix.Properties.Resources.add_32x32;
            this.btnCorrectWhite.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.add_32x32;
            this.btnCorrectWhite.Name = "btnCorrectWhite";
            // 
            // popWhiteCorrect
            // 
            this.popWhiteCorrect.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnWhitePoint),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnWhiteLine),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnWhitePlane)});
            this.popWhiteCorrect.Manager = this.barManager1;
            this.popWhiteCorrect.Name = "popWhiteCorrect";
            // 
            // btnWhitePoint
            // 
            this.btnWhitePoint.Caption = "点白校正";
            this.btnWhitePoint.Id = 28;
            this.btnWhitePoint.Name = "btnWhitePoint";
            this.btnWhitePoint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnWhitePoint_ItemClick);
            // 
            // btnWhiteLine
            // 
            this.btnWhiteLine.Caption = "线白校正";
            this.btnWhiteLine.Id = 29;
            this.btnWhiteLine.Name = "btnWhiteLine";
            this.btnWhiteLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnWhiteLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnWhiteLine_ItemClick);
            // 
            // btnWhitePlane
            // 
            this.btnWhitePlane.Caption = "面白校正";
            this.btnWhitePlane.Id = 30;
            this.btnWhitePlane.Name = "btnWhitePlane";
            this.btnWhitePlane.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnWhitePlane_ItemClick);
            // 
            // btnCorrectBlack
            // 
            this.btnCorrectBlack.Caption = "黑校正";
            this.btnCorrectBlack.Id = 15;
            this.btnCorrectBlack.ImageOptions.Image = global::SelneLix.Properties.Resources.add_32x321;
            this.btnCorrectBlack.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.add_32x321;
            this.btnCorrectBlack.Name = "btnCorrectBlack";
            this.btnCorrectBlack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCorrectBlack_ItemClick);
            // 
            // btnStop
            // 
            this.btnStop.Caption = "停止采集";
            this.btnStop.Enabled = false;
            this.btnStop.Id = 31;
            this.btnStop.ImageOptions.Image = global::SelneLix.Properties.Resources.cancel_32x32;
            this.btnStop.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.cancel_32x32;
            this.btnStop.Name = "btnStop";
            this.btnStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnStop_ItemClick);
            // 
            // btnSave
            // 
            this.btnSave.Caption = "保存";
            this.btnSave.Id = 16;
            this.btnSave.ImageOptions.Image = global::SelneLix.Properties.Resources.save_32x32;
            this.btnSave.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.save_32x32;
            this.btnSave.Name = "btnSave";
            this.btnSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnItemSave_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barView),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.barHelp)});
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            // 
            // barFile
            // 
            this.barFile.Caption = "文件";
            this.barFile.Id = 0;
            this.barFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnItemSave),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnExit)});
            this.barFile.Name = "barFile";
            // 
            // btnItemSave
            // 
            this.btnItemSave.Caption = "保存";
            this.btnItemSave.Id = 3;
            this.btnItemSave.ImageOptions.Image = global::SelneLix.Properties.Resources.save_16x16;
            this.btnItemSave.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.save_16x16;
            this.btnItemSave.Name = "btnItemSave";
            this.btnItemSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnItemSave_ItemClick);
            // 
            // btnExit
            // 
            this.btnExit.Caption = "退出";
            this.btnExit.Id = 4;
            this.btnExit.ImageOptions.Image = global::SelneLix.Properties.Resources.cancel_16x16;
            this.btnExit.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.cancel_16x16;
            this.btnExit.Name = "btnExit";
            this.btnExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnExit_ItemClick);
            // 
            // barView
            // 
            this.barView.Caption = "视图";
            this.barView.Id = 1;
            this.barView.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.chkDisplayConfig),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkCorrectionConfig),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkCameraParams),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkPreview),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkSpectralChart),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkLensSetting),
            new DevExpress.XtraBars.LinkPersistInfo(this.chkPTZControl)});
            this.barView.Name = "barView";
            // 
            // chkDisplayConfig
            // 
            this.chkDisplayConfig.BindableChecked = true;
            this.chkDisplayConfig.Caption = "显示设置";
            this.chkDisplayConfig.Checked = true;
            this.chkDisplayConfig.Id = 20;
            this.chkDisplayConfig.Name = "chkDisplayConfig";
            this.chkDisplayConfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // chkCorrectionConfig
            // 
            this.chkCorrectionConfig.BindableChecked = true;
            this.chkCorrectionConfig.Caption = "校正设置";
            this.chkCorrectionConfig.Checked = true;
            this.chkCorrectionConfig.Id = 21;
            this.chkCorrectionConfig.Name = "chkCorrectionConfig";
            this.chkCorrectionConfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // chkCameraParams
            // 
            this.chkCameraParams.BindableChecked = true;
            this.chkCameraParams.Caption = "相机参数";
            this.chkCameraParams.Checked = true;
            this.chkCameraParams.Id = 22;
            this.chkCameraParams.Name = "chkCameraParams";
            this.chkCameraParams.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // chkPreview
            // 
            this.chkPreview.BindableChecked = true;
            this.chkPreview.Caption = "图像预览";
            this.chkPreview.Checked = true;
            this.chkPreview.Id = 19;
            this.chkPreview.Name = "chkPreview";
            this.chkPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // chkSpectralChart
            // 
            this.chkSpectralChart.BindableChecked = true;
            this.chkSpectralChart.Caption = "光谱曲线";
            this.chkSpectralChart.Checked = true;
            this.chkSpectralChart.Id = 23;
            this.chkSpectralChart.Name = "chkSpectralChart";
            this.chkSpectralChart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // chkLensSetting
            // 
            this.chkLensSetting.Caption = "镜头设置";
            this.chkLensSetting.Id = 42;
            this.chkLensSetting.Name = "chkLensSetting";
            this.chkLensSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // chkPTZControl
            // 
            this.chkPTZControl.Caption = "云台控制";
            this.chkPTZControl.Id = 54;
            this.chkPTZControl.Name = "chkPTZControl";
            this.chkPTZControl.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.chkDockDisplay_ItemClick);
            // 
            // barSetting
            // 
            this.barSetting.Caption = "设置";
            this.barSetting.Id = 40;
            this.barSetting.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btn_ThemeSetting)});
            this.barSetting.Name = "barSetting";
            // 
            // btn_ThemeSetting
            // 
            this.btn_ThemeSetting.Caption = "软件设置";
            this.btn_ThemeSetting.Id = 41;
            this.btn_ThemeSetting.Name = "btn_ThemeSetting";
            this.btn_ThemeSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_ThemeSetting_ItemClick);
            // 
            // barHelp
            // 
            this.barHelp.Caption = "帮助";
            this.barHelp.Id = 2;
            this.barHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnProblemReport),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnInstruction),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnCheckUpdate),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAbout),
            new DevExpress.XtraBars.LinkPersistInfo(this.btn_Language)});
            this.barHelp.Name = "barHelp";
            // 
            // btnProblemReport
            // 
            this.btnProblemReport.Caption = "聆听反馈";
            this.btnProblemReport.Id = 8;
            this.btnProblemReport.ImageOptions.Image = global::SelneLix.Properties.Resources.editcomment_16x16;
            this.btnProblemReport.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.editcomment_16x16;
            this.btnProblemReport.Name = "btnProblemReport";
            this.btnProblemReport.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnProblemReport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnProblemReport_ItemClick);
            // 
            // btnInstruction
            // 
            this.btnInstruction.Caption = "操作指南";
            this.btnInstruction.Id = 9;
            this.btnInstruction.ImageOptions.Image = global::SelneLix.Properties.Resources.lookup_reference_16x16;
            this.btnInstruction.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.lookup_reference_16x16;
            this.btnInstruction.Name = "btnInstruction";
            this.btnInstruction.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btnInstruction.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnInstruction_ItemClick);
            // 
            // btnCheckUpdate
            // 
            this.btnCheckUpdate.Caption = "检查更新";
            this.btnCheckUpdate.Id = 10;
            this.btnCheckUpdate.ImageOptions.Image = global::SelneLix.Properties.Resources.refreshallpivottable_16x16;
            this.btnCheckUpdate.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.refreshallpivottable_16x16;
            this.btnCheckUpdate.Name = "btnCheckUpdate";
            this.btnCheckUpdate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnCheckUpdate_ItemClick);
            // 
            // btnAbout
            // 
            this.btnAbout.Caption = "关于";
            this.btnAbout.Id = 11;
            this.btnAbout.ImageOptions.Image = global::SelneLix.Properties.Resources.info_16x16;
            this.btnAbout.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.info_16x16;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAbout_ItemClick);
            // 
            // btn_Language
            // 
            this.btn_Language.Caption = "语言";
            this.btn_Language.Id = 44;
            this.btn_Language.ImageOptions.Image = global::SelneLix.Properties.Resources.language_16x16;
            this.btn_Language.ImageOptions.LargeImage = global::SelneLix.Properties.Resources.language_16x16;
            this.btn_Language.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItem_Chinese),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItem_English)});
            this.btn_Language.Name = "btn_Language";
            // 
            // barCheckItem_Chinese
            // 
            this.barCheckItem_Chinese.BindableChecked = true;
            this.barCheckItem_Chinese.Caption = "简体中文";
            this.barCheckItem_Chinese.Checked = true;
            this.barCheckItem_Chinese.Id = 47;
            this.barCheckItem_Chinese.Name = "barCheckItem_Chinese";
            this.barCheckItem_Chinese.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItem_Chinese_ItemClick);
            // 
            // barCheckItem_English
            // 
            this.barCheckItem_English.Caption = "English";
            this.barCheckItem_English.Id = 48;
            this.barCheckItem_English.Name = "barCheckItem_English";
            this.barCheckItem_English.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItem_English_ItemClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnConnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblCurrentCamera),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCameras),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSyncToCamera),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCollectedTimes)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // btnConnect
            // 
            this.btnConnect.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnConnect.Caption = "未连接相机";
            this.btnConnect.Id = 24;
            this.btnConnect.ItemAppearance.Normal.ForeColor = System.Drawing.Color.DodgerBlue;
            this.btnConnect.ItemAppearance.Normal.Options.UseForeColor = true;
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnConnect_ItemClick);
            // 
            // lblCurrentCamera
            // 
            this.lblCurrentCamera.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.lblCurrentCamera.Caption = "当前操作相机";
            this.lblCurrentCamera.Id = 25;
            this.lblCurrentCamera.Name = "lblCurrentCamera";
            // 
            // barCameras
            // 
            this.barCameras.Caption = "当前操作相机";
            this.barCameras.Edit = this.rcboCameras;
            this.barCameras.EditWidth = 150;
            this.barCameras.Id = 26;
            this.barCameras.Name = "barCameras";
            this.barCameras.EditValueChanged += new System.EventHandler(this.barCameras_EditValueChanged);
            // 
            // rcboCameras
            // 
            this.rcboCameras.AutoHeight = false;
            this.rcboCameras.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.rcboCameras.Name = "rcboCameras";
            this.rcboCameras.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // barSyncToCamera
            // 
            this.barSyncToCamera.AutoFillWidthInMenu = DevExpress.Utils.DefaultBoolean.False;
            this.barSyncToCamera.CaptionAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.barSyncToCamera.Edit = this.chkSyncCameraParams;
            this.barSyncToCamera.EditValue = false;
            this.barSyncToCamera.EditWidth = 220;
            this.barSyncToCamera.Id = 27;
            this.barSyncToCamera.Name = "barSyncToCamera";
            this.barSyncToCamera.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // chkSyncCameraParams
            // 
            this.chkSyncCameraParams.AutoHeight = false;
            this.chkSyncCameraParams.AutoWidth = true;
            this.chkSyncCameraParams.Caption = "同步至所有相机";
            this.chkSyncCameraParams.ContentAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.chkSyncCameraParams.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.chkSyncCameraParams.Name = "chkSyncCameraParams";
            this.chkSyncCameraParams.CheckedChanged += new System.EventHandler(this.chkSyncCameraParams_CheckedChanged);
            // 
            // barCollectedTimes
            // 
            this.barCollectedTimes.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barCollectedTimes.Caption = "已采集：0次";
            this.barCollectedTimes.Id = 35;
            this.barCollectedTimes.Name = "barCollectedTimes";
            this.barCollectedTimes.RightIndent = 1;
            this.barCollectedTimes.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlTop.Size = new System.Drawing.Size(1938, 99);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 1029);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlBottom.Size = new System.Drawing.Size(1938, 37);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 99);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 930);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1938, 99);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 930);
            // 
            // dockManager1
            // 
            this.dockManager1.Form = this;
            this.dockManager1.HiddenPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.dockLensSetting,
            this.dockPTZ});
            this.dockManager1.MenuManager = this.barManager1;
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.panelContainer1,
            this.dockSpectralChart,
            this.dockMain});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl",
            "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl",
            "DevExpress.XtraBars.ToolbarForm.ToolbarFormControl"});
            this.dockManager1.PopupMenuShowing += new DevExpress.XtraBars.Docking.PopupMenuShowingEventHandler(this.dockManager1_PopupMenuShowing);
            // 
            // dockLensSetting
            // 
            this.dockLensSetting.Controls.Add(this.controlContainer1);
            this.dockLensSetting.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockLensSetting.ID = new System.Guid("2d9dd63c-7d44-40d4-9811-153a4335138e");
            this.dockLensSetting.Location = new System.Drawing.Point(4, 56);
            this.dockLensSetting.Name = "dockLensSetting";
            this.dockLensSetting.Options.AllowDockAsTabbedDocument = false;
            this.dockLensSetting.Options.AllowDockBottom = false;
            this.dockLensSetting.Options.AllowDockTop = false;
            this.dockLensSetting.Options.AllowFloating = false;
            this.dockLensSetting.Options.FloatOnDblClick = false;
            this.dockLensSetting.Options.ResizeDirection = DevExpress.XtraBars.Docking.Helpers.ResizeDirection.None;
            this.dockLensSetting.Options.ShowAutoHideButton = false;
            this.dockLensSetting.Options.ShowCloseButton = false;
            this.dockLensSetting.Options.ShowMaximizeButton = false;
            this.dockLensSetting.Options.ShowMinimizeButton = false;
            this.dockLensSetting.OriginalSize = new System.Drawing.Size(442, 541);
            this.dockLensSetting.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.dockLensSetting.SavedIndex = 0;
            this.dockLensSetting.SavedTabbed = true;
            this.dockLensSetting.Size = new System.Drawing.Size(440, 845);
            this.dockLensSetting.Text = "镜头设置";
            this.dockLensSetting.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            // 
            // controlContainer1
            // 
            this.controlContainer1.Controls.Add(this.lensSetupCtrl1);
            this.controlContainer1.Location = new System.Drawing.Point(0, 0);
            this.controlContainer1.Name = "controlContainer1";
            this.controlContainer1.Size = new System.Drawing.Size(440, 845);
            this.controlContainer1.TabIndex = 0;
            // 
            // lensSetupCtrl1
            // 
            this.lensSetupCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lensSetupCtrl1.Location = new System.Drawing.Point(0, 0);
            this.lensSetupCtrl1.MainViewModel = null;
            this.lensSetupCtrl1.Margin = new System.Windows.Forms.Padding(4);
            this.lensSetupCtrl1.Name = "lensSetupCtrl1";
            this.lensSetupCtrl1.Size = new System.Drawing.Size(440, 845);
            this.lensSetupCtrl1.TabIndex = 0;
            // 
            // dockPTZ
            // 
            this.dockPTZ.Controls.Add(this.controlContainer2);
            this.dockPTZ.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPTZ.ID = new System.Guid("9eda9820-87c0-4df5-be65-e4bc0fdf1708");
            this.dockPTZ.Location = new System.Drawing.Point(3, 38);
            this.dockPTZ.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockPTZ.Name = "dockPTZ";
            this.dockPTZ.Options.AllowDockAsTabbedDocument = false;
            this.dockPTZ.Options.AllowDockBottom = false;
            this.dockPTZ.Options.AllowDockTop = false;
            this.dockPTZ.Options.AllowFloating = false;
            this.dockPTZ.Options.FloatOnDblClick = false;
            this.dockPTZ.Options.ShowAutoHideButton = false;
            this.dockPTZ.Options.ShowCloseButton = false;
            this.dockPTZ.Options.ShowMaximizeButton = false;
            this.dockPTZ.Options.ShowMinimizeButton = false;
            this.dockPTZ.OriginalSize = new System.Drawing.Size(375, 854);
            this.dockPTZ.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPTZ.SavedIndex = 3;
            this.dockPTZ.SavedParent = this.panelContainer1;
            this.dockPTZ.SavedTabbed = true;
            this.dockPTZ.Size = new System.Drawing.Size(324, 854);
            this.dockPTZ.Text = "云台控制";
            this.dockPTZ.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            // 
            // controlContainer2
            // 
            this.controlContainer2.Controls.Add(this.panTiltConfig1);
            this.controlContainer2.Location = new System.Drawing.Point(0, 0);
            this.controlContainer2.Name = "controlContainer2";
            this.controlContainer2.Size = new System.Drawing.Size(324, 854);
            this.controlContainer2.TabIndex = 0;
            // 
            // panTiltConfig1
            // 
            this.panTiltConfig1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panTiltConfig1.IsConnected = false;
            this.panTiltConfig1.IsPresetCalling = false;
            this.panTiltConfig1.Location = new System.Drawing.Point(0, 0);
            this.panTiltConfig1.Margin = new System.Windows.Forms.Padding(4);
            this.panTiltConfig1.Name = "panTiltConfig1";
            this.panTiltConfig1.Size = new System.Drawing.Size(324, 854);
            this.panTiltConfig1.TabIndex = 0;
            // 
            // panelContainer1
            // 
            this.panelContainer1.ActiveChild = this.dockCorrection;
            this.panelContainer1.Controls.Add(this.dockDisplay);
            this.panelContainer1.Controls.Add(this.dockCorrection);
            this.panelContainer1.Controls.Add(this.dockCameraParams);
            this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.panelContainer1.ID = new System.Guid("2e73464e-bd52-42be-a181-ae2efc909c5f");
            this.panelContainer1.Location = new System.Drawing.Point(0, 99);
            this.panelContainer1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelContainer1.Name = "panelContainer1";
            this.panelContainer1.Options.AllowDockAsTabbedDocument = false;
            this.panelContainer1.Options.AllowDockBottom = false;
            this.panelContainer1.Options.ShowCloseButton = false;
            this.panelContainer1.Options.ShowMaximizeButton = false;
            this.panelContainer1.Options.ShowMinimizeButton = false;
            this.panelContainer1.OriginalSize = new System.Drawing.Size(331, 200);
            this.panelContainer1.Size = new System.Drawing.Size(331, 930);
            this.panelContainer1.Tabbed = true;
            this.panelContainer1.Text = "panelContainer1";
            // 
            // dockCameraParams
            // 
            this.dockCameraParams.Controls.Add(this.dockPanel3_Container);
            this.dockCameraParams.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockCameraParams.ID = new System.Guid("d7714448-96bd-433b-9ce3-09f00c5701b1");
            this.dockCameraParams.Location = new System.Drawing.Point(3, 38);
            this.dockCameraParams.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockCameraParams.Name = "dockCameraParams";
            this.dockCameraParams.Options.AllowDockAsTabbedDocument = false;
            this.dockCameraParams.Options.AllowDockBottom = false;
            this.dockCameraParams.Options.AllowDockTop = false;
            this.dockCameraParams.Options.AllowFloating = false;
            this.dockCameraParams.Options.FloatOnDblClick = false;
            this.dockCameraParams.Options.ShowAutoHideButton = false;
            this.dockCameraParams.Options.ShowCloseButton = false;
            this.dockCameraParams.Options.ShowMaximizeButton = false;
            this.dockCameraParams.Options.ShowMinimizeButton = false;
            this.dockCameraParams.OriginalSize = new System.Drawing.Size(324, 854);
            this.dockCameraParams.Size = new System.Drawing.Size(324, 857);
            this.dockCameraParams.Text = "相机参数";
            // 
            // dockPanel3_Container
            // 
            this.dockPanel3_Container.Controls.Add(this.cameraParamsCtrl1);
            this.dockPanel3_Container.Location = new System.Drawing.Point(0, 0);
            this.dockPanel3_Container.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockPanel3_Container.Name = "dockPanel3_Container";
            this.dockPanel3_Container.Size = new System.Drawing.Size(324, 857);
            this.dockPanel3_Container.TabIndex = 0;
            // 
            // cameraParamsCtrl1
            // 
            this.cameraParamsCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cameraParamsCtrl1.Location = new System.Drawing.Point(0, 0);
            this.cameraParamsCtrl1.MainViewModel = null;
            this.cameraParamsCtrl1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.cameraParamsCtrl1.Name = "cameraParamsCtrl1";
            this.cameraParamsCtrl1.Size = new System.Drawing.Size(324, 857);
            this.cameraParamsCtrl1.TabIndex = 0;
            // 
            // dockDisplay
            // 
            this.dockDisplay.Controls.Add(this.dockPanel1_Container);
            this.dockDisplay.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockDisplay.ID = new System.Guid("00e7e679-f1c0-4d55-882c-d41ed23da585");
            this.dockDisplay.Location = new System.Drawing.Point(3, 38);
            this.dockDisplay.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockDisplay.Name = "dockDisplay";
            this.dockDisplay.Options.AllowDockAsTabbedDocument = false;
            this.dockDisplay.Options.AllowDockBottom = false;
            this.dockDisplay.Options.AllowDockTop = false;
            this.dockDisplay.Options.AllowFloating = false;
            this.dockDisplay.Options.FloatOnDblClick = false;
            this.dockDisplay.Options.ShowAutoHideButton = false;
            this.dockDisplay.Options.ShowCloseButton = false;
            this.dockDisplay.Options.ShowMaximizeButton = false;
            this.dockDisplay.Options.ShowMinimizeButton = false;
            this.dockDisplay.OriginalSize = new System.Drawing.Size(324, 854);
            this.dockDisplay.Size = new System.Drawing.Size(324, 857);
            this.dockDisplay.Text = "显示设置";
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.dispalyConfigCtrl1);
            this.dockPanel1_Container.Location = new System.Drawing.Point(0, 0);
            this.dockPanel1_Container.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            this.dockPanel1_Container.Size = new System.Drawing.Size(324, 857);
            this.dockPanel1_Container.TabIndex = 0;
            // 
            // dispalyConfigCtrl1
            // 
            this.dispalyConfigCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dispalyConfigCtrl1.Location = new System.Drawing.Point(0, 0);
            this.dispalyConfigCtrl1.MainViewModel = null;
            this.dispalyConfigCtrl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dispalyConfigCtrl1.Name = "dispalyConfigCtrl1";
            this.dispalyConfigCtrl1.Size = new System.Drawing.Size(324, 857);
            this.dispalyConfigCtrl1.TabIndex = 0;
            // 
            // dockCorrection
            // 
            this.dockCorrection.Controls.Add(this.dockPanel2_Container);
            this.dockCorrection.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockCorrection.ID = new System.Guid("e75119ac-9158-48ee-8abf-76fc1e5d38c2");
            this.dockCorrection.Location = new System.Drawing.Point(3, 38);
            this.dockCorrection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockCorrection.Name = "dockCorrection";
            this.dockCorrection.Options.AllowDockAsTabbedDocument = false;
            this.dockCorrection.Options.AllowDockBottom = false;
            this.dockCorrection.Options.AllowDockTop = false;
            this.dockCorrection.Options.AllowFloating = false;
            this.dockCorrection.Options.FloatOnDblClick = false;
            this.dockCorrection.Options.ShowAutoHideButton = false;
            this.dockCorrection.Options.ShowCloseButton = false;
            this.dockCorrection.Options.ShowMaximizeButton = false;
            this.dockCorrection.Options.ShowMinimizeButton = false;
            this.dockCorrection.OriginalSize = new System.Drawing.Size(324, 854);
            this.dockCorrection.Size = new System.Drawing.Size(324, 857);
            this.dockCorrection.Text = "校正设置";
            // 
            // dockPanel2_Container
            // 
            this.dockPanel2_Container.Controls.Add(this.correctionCtrl1);
            this.dockPanel2_Container.Location = new System.Drawing.Point(0, 0);
            this.dockPanel2_Container.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockPanel2_Container.Name = "dockPanel2_Container";
            this.dockPanel2_Container.Size = new System.Drawing.Size(324, 857);
            this.dockPanel2_Container.TabIndex = 0;
            // 
            // correctionCtrl1
            // 
            this.correctionCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.correctionCtrl1.Location = new System.Drawing.Point(0, 0);
            this.correctionCtrl1.MainViewModel = null;
            this.correctionCtrl1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.correctionCtrl1.Name = "correctionCtrl1";
            this.correctionCtrl1.Size = new System.Drawing.Size(324, 857);
            this.correctionCtrl1.TabIndex = 0;
            // 
            // dockSpectralChart
            // 
            this.dockSpectralChart.Controls.Add(this.dockPanel4_Container);
            this.dockSpectralChart.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockSpectralChart.ID = new System.Guid("9664696e-5ad5-45f9-bfd1-825dbe3ba2c1");
            this.dockSpectralChart.Location = new System.Drawing.Point(331, 652);
            this.dockSpectralChart.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockSpectralChart.Name = "dockSpectralChart";
            this.dockSpectralChart.Options.AllowDockAsTabbedDocument = false;
            this.dockSpectralChart.Options.ShowCloseButton = false;
            this.dockSpectralChart.OriginalSize = new System.Drawing.Size(200, 377);
            this.dockSpectralChart.Size = new System.Drawing.Size(1607, 377);
            this.dockSpectralChart.Text = "光谱曲线";
            // 
            // dockPanel4_Container
            // 
            this.dockPanel4_Container.Controls.Add(this.spectralChartCtrl1);
            this.dockPanel4_Container.Location = new System.Drawing.Point(3, 39);
            this.dockPanel4_Container.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockPanel4_Container.Name = "dockPanel4_Container";
            this.dockPanel4_Container.Size = new System.Drawing.Size(1601, 335);
            this.dockPanel4_Container.TabIndex = 0;
            // 
            // spectralChartCtrl1
            // 
            this.spectralChartCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spectralChartCtrl1.Location = new System.Drawing.Point(0, 0);
            this.spectralChartCtrl1.MainViewModel = null;
            this.spectralChartCtrl1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.spectralChartCtrl1.Name = "spectralChartCtrl1";
            this.spectralChartCtrl1.Size = new System.Drawing.Size(1601, 335);
            this.spectralChartCtrl1.TabIndex = 0;
            // 
            // dockMain
            // 
            this.dockMain.Controls.Add(this.dockPanel5_Container);
            this.dockMain.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockMain.ID = new System.Guid("6df86c64-72d6-4f7f-ae2c-caeed9fd3922");
            this.dockMain.Location = new System.Drawing.Point(331, 99);
            this.dockMain.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockMain.Name = "dockMain";
            this.dockMain.Options.AllowDockAsTabbedDocument = false;
            this.dockMain.Options.ShowCloseButton = false;
            this.dockMain.OriginalSize = new System.Drawing.Size(769, 200);
            this.dockMain.Size = new System.Drawing.Size(1607, 553);
            this.dockMain.Text = "图像预览";
            // 
            // dockPanel5_Container
            // 
            this.dockPanel5_Container.Controls.Add(this.tableLayoutPanel1);
            this.dockPanel5_Container.Location = new System.Drawing.Point(3, 38);
            this.dockPanel5_Container.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dockPanel5_Container.Name = "dockPanel5_Container";
            this.dockPanel5_Container.Size = new System.Drawing.Size(1601, 512);
            this.dockPanel5_Container.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1601, 512);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // barToggleSwitchItem1
            // 
            this.barToggleSwitchItem1.Caption = "barToggleSwitchItem1";
            this.barToggleSwitchItem1.Id = 49;
            this.barToggleSwitchItem1.Name = "barToggleSwitchItem1";
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "barCheckItem1";
            this.barCheckItem1.Id = 52;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // barEditItem1
            // 
            this.barEditItem1.Caption = "barEditItem1";
            this.barEditItem1.Edit = this.repositoryItemCheckEdit1;
            this.barEditItem1.Id = 53;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // repositoryItemRadioGroup1
            // 
            this.repositoryItemRadioGroup1.Name = "repositoryItemRadioGroup1";
            // 
            // repositoryItemRadioGroup2
            // 
            this.repositoryItemRadioGroup2.Name = "repositoryItemRadioGroup2";
            // 
            // bar4
            // 
            this.bar4.BarName = "Custom 5";
            this.bar4.DockCol = 0;
            this.bar4.DockRow = 2;
            this.bar4.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar4.Text = "Custom 5";
            // 
            // MainForm
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1938, 1066);
            this.Controls.Add(this.panelContainer1);
            this.Controls.Add(this.dockMain);
            this.Controls.Add(this.dockSpectralChart);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Image = ((System.Drawing.Image)(resources.GetObject("MainForm.IconOptions.Image")));
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.MinimumSize = new System.Drawing.Size(1100, 720);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BrireTo Cam";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popCollect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popWhiteCorrect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rcboCameras)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSyncCameraParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.dockLensSetting.ResumeLayout(false);
            this.controlContainer1.ResumeLayout(false);
            this.dockPTZ.ResumeLayout(false);
            this.controlContainer2.ResumeLayout(false);
            this.panelContainer1.ResumeLayout(false);
            this.dockCameraParams.ResumeLayout(false);
            this.dockPanel3_Container.ResumeLayout(false);
            this.dockDisplay.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            this.dockCorrection.ResumeLayout(false);
            this.dockPanel2_Container.ResumeLayout(false);
            this.dockSpectralChart.ResumeLayout(false);
            this.dockPanel4_Container.ResumeLayout(false);
            this.dockMain.ResumeLayout(false);
            this.dockPanel5_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarSubItem barFile;
        private DevExpress.XtraBars.BarButtonItem btnItemSave;
        private DevExpress.XtraBars.BarButtonItem btnExit;
        private DevExpress.XtraBars.BarSubItem barView;
        private DevExpress.XtraBars.BarSubItem barHelp;
        private DevExpress.XtraBars.BarButtonItem btnProblemReport;
        private DevExpress.XtraBars.BarButtonItem btnInstruction;
        private DevExpress.XtraBars.BarButtonItem btnCheckUpdate;
        private DevExpress.XtraBars.BarButtonItem btnAbout;
        private DevExpress.XtraBars.BarLargeButtonItem btnCollect;
        private DevExpress.XtraBars.BarLargeButtonItem btnPreview;
        private DevExpress.XtraBars.BarLargeButtonItem btnCorrectWhite;
        private DevExpress.XtraBars.BarLargeButtonItem btnCorrectBlack;
        private DevExpress.XtraBars.BarLargeButtonItem btnSave;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
        private DevExpress.XtraBars.Docking.DockPanel dockDisplay;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockCorrection;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel2_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockCameraParams;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel3_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockMain;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel5_Container;
        private DevExpress.XtraBars.Docking.DockPanel dockSpectralChart;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel4_Container;
        private DevExpress.XtraBars.BarCheckItem chkDisplayConfig;
        private DevExpress.XtraBars.BarCheckItem chkCorrectionConfig;
        private DevExpress.XtraBars.BarCheckItem chkCameraParams;
        private DevExpress.XtraBars.BarCheckItem chkPreview;
        private DevExpress.XtraBars.BarCheckItem chkSpectralChart;
        private DevExpress.XtraBars.BarStaticItem btnConnect;
        private DevExpress.XtraBars.BarStaticItem lblCurrentCamera;
        private DevExpress.XtraBars.BarEditItem barCameras;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rcboCameras;
        private DevExpress.XtraBars.BarEditItem barSyncToCamera;
        private DevExpress.XtraBars.BarButtonItem btnWhitePoint;
        private DevExpress.XtraBars.BarButtonItem btnWhiteLine;
        private DevExpress.XtraBars.BarButtonItem btnWhitePlane;
        private DevExpress.XtraBars.PopupMenu popWhiteCorrect;
        private SelneLix.UserControls.CorrectionCtrl correctionCtrl1;
        private SelneLix.UserControls.SpectralChartCtrl spectralChartCtrl1;
        private SelneLix.UserControls.CameraParamsCtrl cameraParamsCtrl1;
        private DevExpress.XtraBars.BarLargeButtonItem btnStop;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraBars.Bar bar4;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkSyncCameraParams;
        private DevExpress.XtraBars.BarStaticItem barCollectedTimes;
        private DevExpress.XtraBars.BarButtonItem btnCollectOnce;
        private DevExpress.XtraBars.BarButtonItem btnContinuousCollect;
        private DevExpress.XtraBars.PopupMenu popCollect;
        private SelneLix.UserControls.DispalyConfigCtrl dispalyConfigCtrl1;
        private DevExpress.XtraBars.Docking.DockPanel dockLensSetting;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer1;
        private SelneLix.UserControls.LensSetupCtrl lensSetupCtrl1;
        private DevExpress.XtraBars.BarLargeButtonItem btn_AutoExposure;
        private DevExpress.XtraBars.BarSubItem barSetting;
        private DevExpress.XtraBars.BarButtonItem btn_ThemeSetting;
        private DevExpress.XtraBars.BarCheckItem chkLensSetting;
        private DevExpress.XtraBars.BarSubItem btn_Language;
        private DevExpress.XtraBars.BarCheckItem barCheckItem_Chinese;
        private DevExpress.XtraBars.BarCheckItem barCheckItem_English;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup repositoryItemRadioGroup1;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup repositoryItemRadioGroup2;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.Docking.DockPanel dockPTZ;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer2;
        private SelneLix.UserControls.PanTiltConfig panTiltConfig1;
        private DevExpress.XtraBars.BarCheckItem chkPTZControl;
    }
}
