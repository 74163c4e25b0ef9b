/*
 * Shows either the spectral camera's measured image or frames from a preview camera in one image
 * view with selection tools, switched by two grouped check buttons. Spectral images reach the view
 * through timerPreview, which runs between the camera's grab-start and grab-stop events; those
 * handlers are attached when the view model raises ReferenceStarting for this control's
 * instrument. Preview frames arrive through the preview camera's NewFrameReceived event. Both
 * paths share isUpdatingUI, so a refresh is skipped while another is still queued on the UI
 * thread. Finished selections become the white reference in calibration mode, or spectra published
 * to the view model as SeriesInfo, whose later notifications remove, recolor or clear them.
 */
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using SelneLix.ViewModels;
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using Globalization;
using ImgView;
using PreviewCameras;
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace SelneLix.UserControls
{
    public partial class ImageViewCtrl : BaseUserControl
    {
        /// <summary>
        /// Spectral camera service: its DataHandler supplies the measured image, the cube Spe and
        /// the white-reference fields, and its InstrumentSN is matched against incoming view-model
        /// notifications.
        /// </summary>
        private CameraService cameraService;
        /// <summary>
        /// True while the preview-camera button is checked, as set in chkSpecCamera_CheckedChanged;
        /// it gates preview frames and makes finished selections be ignored.
        /// </summary>
        private bool isPreviewImage = false;
        public int resolutionSelectedIndex = 0;
        private E_ImageViewType ctrlType;
        private ImageViewWithTools imageViewTool;
        /// <summary>
        /// Its elapsed handler is timerPreview_Tick; it is enabled from a grab start to a grab
        /// stop, and for the length of a recalibration.
        /// </summary>
        private Timer timerPreview = null;
        /// <summary>
        /// Set before an update is marshalled to the UI thread and cleared in that update's finally
        /// block; while it is true, new frames and ticks are dropped, not queued. Because it is
        /// shared, a pending spectral refresh also drops preview frames.
        /// </summary>
        private bool isUpdatingUI = false;
        private MainViewModel _mainViewModel;
        /// <summary>
        /// The setter only adds the handler; it is removed from the current model in MyDispose.
        /// </summary>
        public MainViewModel MainViewModel
        {
            get => _mainViewModel;
            set
            {
                _mainViewModel = value;
                if (_mainViewModel != null) _mainViewModel.PropertyChanged += PropertyChanged;
            }
        }

        private PreviewCameraService _previewCameraService;

        /// <summary>
        /// 预览相机
        /// </summary>
        public PreviewCameraService PreviewCameraService
        {
            get => _previewCameraService;
            set
            {
                // Detach from the previous preview camera first, so its frames stop reaching this
                // view once another service is assigned.
                if (_previewCameraService?.PreviewCamera != null)
                    _previewCameraService.PreviewCamera.NewFrameReceived -= PreviewCamera_NewFrameReceived;
                _previewCameraService = value;
                if (value != null)
                {
                    // Clears the busy flag so the first frame from the newly attached camera is
                    // not dropped.
                    isUpdatingUI = false;
                    // A non-null service must have a non-null PreviewCamera, because it is
                    // dereferenced here without a check.
                    _previewCameraService.PreviewCamera.NewFrameReceived += PreviewCamera_NewFrameReceived;
                }
            }
        }

        /// <summary>
        /// Raised by the spectral camera; it starts the refresh timer on the UI thread unless the
        /// global grab type is hardware, or this is not a calibration view and the data handler
        /// grabs by hardware.
        /// </summary>
        private void Camera_GrabStarted()
        {
            if (CamerasHelper.CurrentGrabType == E_GrabType.Hardware) return;
            if (ctrlType != E_ImageViewType.Calibration && cameraService.DataHandler.GrabType == E_GrabType.Hardware)
                return;

            // Invoke needs a window handle, so nothing is done before the handle exists or after
            // it is gone.
            if (IsHandleCreated)
            {
                this.Invoke(new Action(() =>
                {
                    timerPreview.Enabled = true;
                }));
            }
        }

        private int previewNumber = 0;
        /// <summary>
        /// Every fifth frame that reaches the UI thread is drawn, cached and, in preview mode,
        /// scored for sharpness; Invoke keeps the camera's thread waiting until that work is done.
        /// </summary>
        private void PreviewCamera_NewFrameReceived(object sender, Bitmap e)
        {
            if (!isPreviewImage) return;
            if (!isUpdatingUI && IsHandleCreated)
            {
                isUpdatingUI = true;
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        if (this.IsHandleCreated)
                        {
                            // Counts only frames that got past the busy flag: frames 1 to 4 just
                            // increment, frame 5 is drawn, and so on.
                            previewNumber++;
                            // 检查相机服务对象是否为空
                            if (_previewCameraService != null && isPreviewImage && previewNumber % 5 == 0) // 批量更新
                            {
                                //更新图像
                                if (this.IsHandleCreated)
                                {
                                    imageViewTool.SetImage(e);
                                    // The clone is kept separate from the bitmap given to the
                                    // view, so that switching back to this camera can show its
                                    // last frame right away.
                                    _previewCameraService.LastBitmap = (Bitmap)e.Clone();
                                }
                                // The label is visible only in preview mode; the score is printed
                                // with two decimals after the translated caption, so 12.345 shows
                                // as 12.35.
                                if (labSharpness.Visible && e != null)
                                {
                                    double sharpness = ImageSharpnessCalculator.CalculateSharpness(e);
                                    if (this.IsHandleCreated)
                                    {
                                        labSharpness.Text = string.Format("{0}{1:F2}", "清晰度：".ToMultiLanguage(), sharpness);
                                    }
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        // Failures are only written to the console; the finally block still
                        // releases the busy flag.
                        Console.WriteLine("Error timerPreview_Tick updating UI: " + ex.Message);
                    }
                    finally
                    {
                        isUpdatingUI = false; // 更新完成，解锁更新标志
                    }
                }));
            }


        }

        /// <summary>
        /// Runs on a timer thread, and is also called directly with null arguments after
        /// recalibration. Task.Run lets the tick return at once while the task waits for the UI
        /// thread to draw the current MeasuredImage.
        /// </summary>
        private void timerPreview_Tick(object sender, ElapsedEventArgs e)
        {
            if (!isUpdatingUI && IsHandleCreated)
            {
                isUpdatingUI = true;
                Task.Run(() =>
                {
                    this.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (this.IsHandleCreated)
                            {
                                imageViewTool.SetImage(cameraService.DataHandler.MeasuredImage);
                            }

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error timerPreview_Tick updating UI: " + ex.Message);
                        }
                        finally
                        {
                            isUpdatingUI = false; // 更新完成，解锁更新标志
                        }
                    }));

                });
            }
        }

        /// <summary>
        /// In View mode each new selection gets a generated bright color, which later travels with
        /// the SeriesInfo published when the selection ends.
        /// </summary>
        private void AddSelectionEvent(SelectionType type, object value)
        {
            if (ctrlType == E_ImageViewType.View)
            {
                if (value is SelectionInfo selectionInfo)
                {
                    selectionInfo.SelectionColor = CommonEx.GenerateUniqueBrightHSVColor();
                }
            }
        }

        private void AddSelectionEndEvent(SelectionType type, object value)
        {
            // Selections over a preview frame have no spectral data behind them, so they are
            // ignored.
            if (isPreviewImage) return;
            try
            {
                if (value is SelectionInfo selectionInfo)
                {
                    if (ctrlType == E_ImageViewType.Calibration)
                    {
                        // Calibration keeps a single white reference: other selections are
                        // removed, and setting the rectangle nulls the point and vice versa.
                        imageViewTool.imageView.RemoveOtherSelection(selectionInfo.Guid);
                        switch (type)
                        {
                            case SelectionType.Rectangular:
                                RectangularSelection rectSelection = value as RectangularSelection;
                                cameraService.DataHandler.WhiteRect = rectSelection.AbsoluteRectangle;
                                cameraService.DataHandler.WhitePoint = null;
                                break;
                            case SelectionType.Point:
                                PointSelection pointSelection = value as PointSelection;
                                cameraService.DataHandler.WhiteRect = null;
                                cameraService.DataHandler.WhitePoint = pointSelection.AbsolutePoint;
                                break;
                            case SelectionType.None:
                                break;
                        }
                        return;
                    }

                    // For a type other than rectangle or point these stay null, so the published
                    // series carries no data or coordinates and keeps the Manual type, as point
                    // selections also do.
                    float[] item = null;
                    int[] position = null;
                    E_SelectionType selectionType = E_SelectionType.Manual;
                    switch (type)
                    {
                        case SelectionType.Rectangular:
                            RectangularSelection rSelection = value as RectangularSelection;
                            // A rectangle yields the spectrum averaged over its area, with
                            // position [X, Y, Width, Height]; a rectangle at (10, 20) of size 5×4
                            // gives [10, 20, 5, 4].
                            item = CamerasHelper.SpectraOfSPE.GetAverageData(cameraService.DataHandler.Spe, rSelection.AbsoluteRectangle);
                            selectionType = E_SelectionType.Rect;
                            position = new int[]
                            {
                                rSelection.AbsoluteRectangle.X,
                                rSelection.AbsoluteRectangle.Y,
                                rSelection.AbsoluteRectangle.Width,
                                rSelection.AbsoluteRectangle.Height
                            };
                            break;
                        case SelectionType.Point:
                            PointSelection pSelection = value as PointSelection;
                            // A point yields the spectrum of one pixel from the Spe indexer, with
                            // position [X, Y].
                            item = cameraService.DataHandler.Spe[pSelection.AbsolutePoint];
                            position = new int[] { pSelection.AbsolutePoint.X, pSelection.AbsolutePoint.Y };
                            break;
                    }

                    // SelectionGuid links the series back to its drawn selection, which the remove
                    // and color-change notifications handled below rely on; a null
                    // DeductingDarkCurrent counts as false.
                    _mainViewModel.PropertyChanged?.Invoke(E_PropertyType.SeriesInfoListAdd, new SeriesInfo()
                    {
                        InstrumentSN = cameraService.CameraInfo.InstrumentSN,
                        Color = selectionInfo.SelectionColor,
                        SelectionGuid = selectionInfo.Guid,
                        Data = item,
                        WaveLength = cameraService.DataHandler.Spe.Hdr.WaveLength,
                        Coordinate = position,
                        SelectionType = selectionType,
                        IsDeducteDarkCurrent = cameraService.DataHandler.Spe.Hdr.DeductingDarkCurrent ?? false
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading spectra or publishing is shown in an error dialog and
                // no series is added.
                FormShowHelper.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Redraws the stored measured image after clearing the old selections; it does nothing
        /// while no image has been measured.
        /// </summary>
        public void ReloadImage()
        {
            if (cameraService.DataHandler.MeasuredImage != null)
            {
                imageViewTool.ClearSelections();
                imageViewTool.SetImage(cameraService.DataHandler.MeasuredImage);
            }
        }

        public Bitmap GetBitmap()
        {
            return cameraService.DataHandler.MeasuredImage;
        }

        /// <summary>
        /// Detaches every handler this control registers with the image view, spectral camera, view
        /// model and preview camera, and disposes the data handler with disSpe passed through; call
        /// it before discarding the control.
        /// </summary>
        public void MyDispose(bool disSpe = false)
        {
            imageViewTool.AddSelectionEndEvent -= AddSelectionEndEvent;
            imageViewTool.AddSelectionEvent -= AddSelectionEvent;

            // The grab handlers are only attached on ReferenceStarting; removing a handler that
            // was never added has no effect in C#.
            if (cameraService.Camera != null)
            {
                cameraService.Camera.GrabStarted -= Camera_GrabStarted;
                cameraService.Camera.GrabStopped -= Camera_GrabStopped;
            }
            cameraService.DataHandler.MyDispose(disSpe);
            if (_mainViewModel != null) _mainViewModel.PropertyChanged -= PropertyChanged;
            if (_previewCameraService?.PreviewCamera != null)
                _previewCameraService.PreviewCamera.NewFrameReceived -= PreviewCamera_NewFrameReceived;
        }
        /// <summary>
        /// Uses the same filters as Camera_GrabStarted, then stops the timer and draws the final
        /// image.
        /// </summary>
        private void Camera_GrabStopped()
        {
            if (CamerasHelper.CurrentGrabType == E_GrabType.Hardware) return;
            if (ctrlType != E_ImageViewType.Calibration && cameraService.DataHandler.GrabType == E_GrabType.Hardware)
                return;
            if (IsHandleCreated)
            {
                // Waits in 10 ms steps on the calling thread until the data handler's thread
                // finishes, so the timer keeps refreshing the view until the last measured
                // image is ready.
                while (cameraService.DataHandler.IsThreadRunning)
                {
                    Thread.Sleep(10);
                }
                this.Invoke(new Action(() =>
                {
                    timerPreview.Enabled = false;
                    // A grab shorter than one timer period would otherwise never be drawn.
                    imageViewTool.SetImage(cameraService.DataHandler.MeasuredImage);
                }));
            }
        }

        /// <summary>
        /// Every image view receives these notifications, so those carrying a SeriesInfo are
        /// ignored unless its InstrumentSN is this control's camera.
        /// </summary>
        private void PropertyChanged(E_PropertyType type, object obj)
        {
            switch (type)
            {
                case E_PropertyType.ROISelectionClear:
                    // Clearing ROI selections needs a connected camera, while clearing the series
                    // list clears selections unconditionally.
                    if (cameraService.Connected) imageViewTool.ClearSelections();
                    break;
                case E_PropertyType.SeriesInfoListClear:
                    imageViewTool.ClearSelections();
                    break;
                case E_PropertyType.SeriesInfoListRemove:
                    SeriesInfo seriesInfo_Remove = obj as SeriesInfo;
                    if (seriesInfo_Remove?.InstrumentSN != cameraService.CameraInfo.InstrumentSN) return;
                    imageViewTool.RemoveSelection(seriesInfo_Remove.SelectionGuid);
                    break;
                case E_PropertyType.SeriesInfoColorChange:
                    SeriesInfo seriesInfo_ColorChange = obj as SeriesInfo;
                    if (seriesInfo_ColorChange?.InstrumentSN != cameraService.CameraInfo.InstrumentSN) return;
                    imageViewTool.SetSelectionColor(seriesInfo_ColorChange.SelectionGuid,
                        seriesInfo_ColorChange.Color);
                    break;
                case E_PropertyType.ResetCalibration:
                    string[] list = obj as string[];
                    if (list.Contains(cameraService.CameraInfo.InstrumentSN))
                    {
                        //重新校准
                        imageViewTool.ClearSelections();
                        // Switches to the spectral view, then runs CalBestImage in the background
                        // with the timer refreshing the view while it works.
                        SetSelectedCameraType(true);
                        Task.Run(() =>
                        {
                            timerPreview.Enabled = true;
                            cameraService.DataHandler.CalBestImage();
                            timerPreview.Enabled = false;
                            // The flag is cleared before the direct tick so that a stale busy
                            // state cannot make this last refresh of the calibrated image be
                            // skipped.
                            isUpdatingUI = false;
                            timerPreview_Tick(null, null);
                        });
                    }

                    break;
                case E_PropertyType.ReferenceStarting:
                    //开启、停止相机事件
                    if ((obj as CameraService).CameraInfo.InstrumentSN != cameraService.CameraInfo.InstrumentSN) return;
                    // Grab events are hooked only when ReferenceStarting names this control's
                    // camera.
                    cameraService.Camera.GrabStarted += Camera_GrabStarted;
                    cameraService.Camera.GrabStopped += Camera_GrabStopped;
                    break;
            }
        }

        /// <summary>
        /// The index handler is detached while the combo box is filled, so binding does not run
        /// cboPreviewCameras_SelectedIndexChanged and reassign the service; the list holds every
        /// service in CamerasHelper.PreviewCameraServices.
        /// </summary>
        public void InitPreviewCamerasControls(PreviewCameraService initService)
        {
            cboPreviewCameras.SelectedIndexChanged -= cboPreviewCameras_SelectedIndexChanged;
            PreviewCameraService = initService;
            var list = CamerasHelper.PreviewCameraServices.Select(i => new ListItem(i, i.Caption)).ToList();
            BindComboBox(cboPreviewCameras, list.ToArray(), initService);
            InitPreviewCamerasResolution(initService);
            cboPreviewCameras.SelectedIndexChanged += cboPreviewCameras_SelectedIndexChanged;
        }
        /// <summary>
        /// Lists the service's resolutions as "Width*Height", such as 1920*1080, and restores the
        /// index stored in the service.
        /// </summary>
        public void InitPreviewCamerasResolution(PreviewCameraService initService)
        {
            var resolutions = initService.Resolution;
            int selectedIndex = initService.SelectedIndex;
            cboResolution.Properties.Items.Clear();
            foreach (var resolution in resolutions)
            {
                string combinedString = resolution.Width.ToString() + "*" + resolution.Height.ToString();
                cboResolution.Properties.Items.Add(combinedString);
            }
            cboResolution.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Shows a clone of the chosen camera's last frame before it sends new ones, then moves the
        /// frame subscription and reloads its resolutions.
        /// </summary>
        private void cboPreviewCameras_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectItem = cboPreviewCameras.EditValue as ListItem;
            if (selectItem == null) return;
            var previewCameraService = selectItem.Value as PreviewCameraService;
            //LastBitmap
            imageViewTool.SetImage(previewCameraService.LastBitmap == null ? null : (Bitmap)previewCameraService.LastBitmap.Clone());
            PreviewCameraService = previewCameraService;
            InitPreviewCamerasResolution(previewCameraService);
        }

        /// <summary>
        /// Both buttons share GroupIndex 1, so checking one unchecks the other, and
        /// chkSpecCamera_CheckedChanged handles the switch.
        /// </summary>
        public void SetSelectedCameraType(bool isSpec)
        {
            if (isSpec)
            {
                chkSpecCamera.Checked = true;
                chkSpecCamera.Focus();
            }
            else
            {
                chkPreviewCamera.Checked = true;
                chkPreviewCamera.Focus();
            }
        }

        /// <summary>
        /// Hooked only to chkSpecCamera, but since the buttons are grouped, checking either one
        /// changes this button's state; the mode is read from the preview button.
        /// </summary>
        private void chkSpecCamera_CheckedChanged(object sender, EventArgs e)
        {
            isPreviewImage = chkPreviewCamera.Checked;
            imageViewTool.ClearSelections();
            //图像更新送到预览相机还是光谱相机
            if (isPreviewImage)
            {
                labSharpness.Visible = true;
                cboPreviewCameras.Visible = true;
                cboResolution.Visible = true;
                if (_previewCameraService == null)
                {
                    imageViewTool.SetImage(null);
                }
                else
                {
                    imageViewTool.SetImage(_previewCameraService.LastBitmap == null ? null : (Bitmap)_previewCameraService.LastBitmap.Clone());
                }
            }
            else
            {
                labSharpness.Visible = false;
                cboPreviewCameras.Visible = false;
                cboResolution.Visible = false;
                imageViewTool.SetImage(cameraService.DataHandler.MeasuredImage);
            }
        }

        private void cboResolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index points into the current preview service's Resolution list, so
            // PreviewCameraService must already be assigned.
            resolutionSelectedIndex = cboResolution.SelectedIndex;
            PreviewCameraService.SelectedIndex = resolutionSelectedIndex;
        }
    }
}
