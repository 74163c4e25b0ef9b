/*
 * Lists the cameras returned by CamerasHelper.GetCameraServices in a grid and lets the user
 * connect, disconnect or update the driver for each one from a per-row button. Searching runs on a
 * worker task and binds results back on the UI thread; the state, driver and number columns are
 * filled by grid events from each row's CameraService. Connecting wires the camera's opened and
 * closed events to handlers that add or remove the service in the shared
 * CamerasHelper.CameraServices list and report the change through the callback given to the
 * constructor. Status changes raised by CamerasHelper trigger a new search while the form is open.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SelneLix.Properties;
using MileVo;
using BrireToCamModel.Enums;
using FS2XCameras;
using Globalization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SelneLix.Views
{
    public partial class ConnectForm : BaseForm
    {
        //事件
        private Action<E_ServiceChangeType, CameraService> CameraServiceChange;
        //相机服务类
        private CameraService currentCameraService;
        //构造函数
        public ConnectForm(Action<E_ServiceChangeType, CameraService> cameraServiceChange)
        {
            InitializeComponent();
            // Caller-supplied callback; Camera_CameraOpened and Camera_CameraClosed invoke it with
            // Added, Exist or Remove.
            CameraServiceChange = cameraServiceChange;
        }
        //窗体显示
        private void ConnectForm_Shown(object sender, EventArgs e)
        {
            // Subscribed here and removed in ConnectForm_FormClosed, so status changes only
            // trigger searches while the form is open.
            CamerasHelper.AllCameraConnectedStatusChange += Camera_ConnectionLost;
            //搜索可连接的相机并绑定到列表显示
            SearchCameras();
        }
        //按钮 - 搜索相机
        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchCameras();
        }
        //搜索相机并刷新列表
        private async void SearchCameras()
        {
            try
            {
                // The search runs off the UI thread, so the grid binding below must go through
                // Invoke; without a created handle Invoke cannot be used, hence the
                // IsHandleCreated check.
                await Task.Run(() =>
                {
                    FormShowHelper.ShowLoadingForm(this, "搜索可连接相机".ToMultiLanguage(), "搜索中...".ToMultiLanguage());
                    List<CameraService> cameraServices = CamerasHelper.GetCameraServices();
                    //刷新界面数据源
                    if (this.IsHandleCreated)
                        Invoke(new Action(() =>
                        {
                            //绑定数据源
                            gcColor.DataSource = cameraServices;
                            gcColor.RefreshDataSource();
                        }));
                    FormShowHelper.CloseLoadingForm();
                });
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        //列表自定义列显示文本
        private void gvColor_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            //序号列自定义显示文本
            if (e.Column == colNumber)
            {
                // ListSourceRowIndex is the row's position in the bound list, so the first camera
                // shows "相机" followed by 1, regardless of grid sorting.
                e.DisplayText = "相机".ToMultiLanguage() + (e.ListSourceRowIndex + 1).ToMultiLanguage();
            }
        }
        //自定义操作列按钮显示文本
        private void repositoryItemButtonEdit1_CustomDrawButton(object sender, CustomDrawButtonEventArgs e)
        {
            // The button is drawn per cell, so the row is found by hit-testing the button's
            // position; negative handles are not data rows and are skipped.
            GridHitInfo gridHitInfo = gvColor.CalcHitInfo(e.Bounds.Location);
            if (gridHitInfo.RowHandle < 0)
                return;
            CameraService cameraService = gvColor.GetRow(gridHitInfo.RowHandle) as CameraService;
            // No driver gives "更新驱动"; with a driver, a connected camera gives "断开" and a
            // disconnected one "连接", matching the branch taken in repositoryItemButtonEdit1_Click.
            e.Button.Caption = cameraService.IsDriverInstalled ? (cameraService.Connected ? "断开".ToMultiLanguage() : "连接".ToMultiLanguage()) : "更新驱动".ToMultiLanguage();
        }
        //列表自定义数据显示
        private void gvColor_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            //状态列
            if (e.Column == colState)
            {
                // colState and colDriver are unbound columns, so their values are computed here
                // from the row's Connected and IsDriverInstalled flags.
                CameraService data = e.Row as CameraService;
                //状态列使用图片显示
                e.Value = data.Connected ? Resources.apply_32x32 : Resources.cancel_32x321;
            }
            //驱动列
            if (e.Column == colDriver)
            {
                CameraService data = e.Row as CameraService;
                e.Value = data.IsDriverInstalled ? "已安装".ToMultiLanguage() : "未安装".ToMultiLanguage();
            }
        }
        //列表样式渲染
        private void gvColor_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            //驱动列
            if (e.Column == colDriver)
            {
                CameraService data = gvColor.GetRow(e.RowHandle) as CameraService;
                // Colours the driver text to match the installed or not-installed value set in
                // gvColor_CustomUnboundColumnData.
                e.Appearance.ForeColor = data.IsDriverInstalled? Color.Green: Color.Red;
            }
        }
        //窗体关闭
        private void ConnectForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormShowHelper.CloseLoadingForm();
            CamerasHelper.AllCameraConnectedStatusChange -= Camera_ConnectionLost;
        }

        //连接按钮
        private void repositoryItemButtonEdit1_Click(object sender, EventArgs e)
        {
            // The clicked button belongs to the focused row; a negative handle means no data row
            // is focused.
            if (gvColor.FocusedRowHandle < 0)
                return;
            CameraService data = gvColor.GetRow(gvColor.FocusedRowHandle) as CameraService;
            //驱动已经安装则开始连接相机
            if (data.IsDriverInstalled)
                ConnectCamera(data);
            else
                InstallDriver(data);
        }
        //安装驱动
        private void InstallDriver(CameraService data)
        {
            //打开驱动安装窗口
            FormShowHelper.ShowDialog(new UpdateDriverFrom(data.CameraInfo.SensorType.ToString()), System.Windows.Forms.FormBorderStyle.FixedDialog);
        }
        //连接相机
        private void ConnectCamera(CameraService data)
        {
            try
            {
                // Stored for Camera_CameraOpened, which reads this field rather than a captured
                // service, so it acts on the service most recently passed here.
                currentCameraService = data;
                //状态为连接则关闭相机，否则连接相机
                if (data.Connected)
                {
                    // Retained by default; answering Yes clears IsRetain so Camera_CameraClosed
                    // removes the service from the shared list.
                    data.IsRetain = true;
                    //断开相机提示是否清除已采集的数据？
                    if (FormShowHelper.ShowMessage("是否清空当前相机已采集的数据？".ToMultiLanguage(), "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        data.IsRetain = false;
                    }
                    //关闭相机
                    FormShowHelper.ShowLoadingForm("等待断开相机".ToMultiLanguage(), "断开中...".ToMultiLanguage());
                    data.CloseCamera();
                    FormShowHelper.CloseLoadingForm();
                }
                else
                {
                    //开始连接相机
                    FormShowHelper.ShowLoadingForm("等待连接相机".ToMultiLanguage(), "连接中...".ToMultiLanguage());
                    // A USB 2.0 connection is rejected: the camera is disposed and the method
                    // returns before any event is attached or OpenCamera is called.
                    data.Camera = FS2XEnumerate.InitCamera(data.CameraInfo);
                    //判断相机是否为USB3.0连接
                    if (data.Camera.Info.ConnectionMethod == Cameras.EnumConnectionMethod.USB2_0)
                    {
                        data.Camera.Dispose();
                        FormShowHelper.ShowMessage("检测到相机当前使用USB 2.0连接，请使用USB 3.0端口进行连接".ToMultiLanguage(), "提示", System.Windows.Forms.MessageBoxButtons.OK);
                        return;
                    }
                    //监听相机相关事件
                    data.Camera.CameraClosed += () => Camera_CameraClosed(data);
                    // The closed handler captures data directly, while the opened handler relies
                    // on currentCameraService.
                    data.Camera.CameraOpened += Camera_CameraOpened;
                    //打开相机
                    data.OpenCamera();
                    FormShowHelper.CloseLoadingForm();
                }
            }
            catch (Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex);
            }
        }
        //某个相机连接状态发送改变，刷新列表数据
        private void Camera_ConnectionLost()
        {
            if (this.IsHandleCreated)
                Invoke(new Action(() =>
                {
                    // Reuses the search button handler, so every status change rebinds the grid
                    // with a fresh search.
                    btnSearch_Click(null, null);
                }));
        }
        //相机已连接
        private void Camera_CameraOpened()
        {
            //初始化相机配置
            currentCameraService.InitCameraConfig();
            gcColor.RefreshDataSource();
            //添加相机并触发事件
            if (!CamerasHelper.CameraServices.Contains(currentCameraService))
            {
                CamerasHelper.CameraServices.Add(currentCameraService);
                CameraServiceChange(E_ServiceChangeType.Added, currentCameraService);
            }
            else
            {
                CameraServiceChange(E_ServiceChangeType.Exist, currentCameraService);
            }
        }
        //相机已关闭
        private void Camera_CameraClosed(CameraService closedService)
        {
            // Removal happens only when the service is disconnected and the user chose to clear
            // its data at 408; otherwise the status-change event is raised, which on this form
            // leads to a new search through Camera_ConnectionLost.
            if (closedService != null && !closedService.Connected && !closedService.IsRetain)
            {
                //移除相机并触发事件
                CamerasHelper.CameraServices.Remove(closedService);
                CameraServiceChange(E_ServiceChangeType.Remove, closedService);
                gcColor.RefreshDataSource();
            }
            else
            {
                CamerasHelper.AllCameraConnectedStatusChange?.Invoke();
            }
        }
    }
}
