/*
 * Displays spectral curves as line series in a chart beside a grid of their captions and colors,
 * and exports them to an Excel workbook. Curves are added, removed, recolored and cleared only
 * through the view model's PropertyChanged delegate. Its handler keeps the shared infos list, the
 * grid bound to it and the chart series in step, and each series finds its curve through the
 * SeriesInfo reference in its Tag. Whether curves are drawn as raw signal or reflectance is read
 * from the selected camera's DisplaySetting. Reflectance is computed on first draw from that
 * instrument's white and black correction files and cached on the curve. A MainViewModel must be
 * assigned before the buttons are used, and Init syncs the display combo once a camera is
 * selected.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using SelneLix.FileOpt;
using SelneLix.ViewModels;
using Hyperspectral;
using Hyperspectral.ReflCharFile;
using Hyperspectral.SpectralFile;
using Hyperspectral.SpectralProc;
using Hyperspectral.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraGrid;
using DevExpress.XtraLayout;
using DevExpress.XtraGrid.Columns;
using Globalization;
using PanTilt.Utils;

namespace SelneLix.UserControls
{
    /// <summary>
    /// infos is the one state shared by the grid, the chart and the export. Every PropertyChanged
    /// case that edits it also calls gcColor.RefreshDataSource and adds, removes or rebuilds
    /// series, and any new case has to do the same.
    /// </summary>
    public class SpectralChartCtrl : BaseUserControl
    {
        /// <summary>
        /// 是否禁止触发事件
        /// </summary>
        private bool eventCancel = false;
        /// <summary>
        /// Held so the buttons and grid editors can raise events on the same model whose events
        /// this control listens to.
        /// </summary>
        private MainViewModel _mainViewModel;
        /// <summary>
        /// Assigning a non-null model subscribes PropertyChanged, the handler through which every
        /// curve change reaches this control; a null value only clears the field.
        /// </summary>
        public MainViewModel MainViewModel
        {
            get => _mainViewModel;
            set
            {
                _mainViewModel = value;
                if (_mainViewModel != null)
                {
                    _mainViewModel.PropertyChanged += PropertyChanged;
                }
            }
        }


        /// <summary>
        /// Grid data source and the source of every chart rebuild. Its order is the order in which
        /// series are redrawn, and GetName keeps its captions distinct when curves are added.
        /// </summary>
        private List<SeriesInfo> infos = new List<SeriesInfo>();
        /// <summary>
        /// The grid is bound to the list before InitControl fills the combos, so it shows an empty
        /// list from the start.
        /// </summary>
        public SpectralChartCtrl()
        {
            InitializeComponent();
            this.gcColor.DataSource = infos;
            InitControl();
        }

        /// <summary>
        /// Called from outside once a camera is selected; with no selected camera it does nothing
        /// and the combo keeps its current index.
        /// </summary>
        public void Init()
        {
            if (CamerasHelper.CameraServiceSelected != null)
            {
                // Display type 0 maps to raw signal and anything else to reflectance. Because
                // events are not suppressed here, the change handler runs its checks and redraws.
                cboDisplayType.SelectedIndex = (int)CamerasHelper.CameraServiceSelected.DisplaySetting.SpecDisplayType == 0 ? 0 : 1;
            }
        }

        /// <summary>
        /// Item order is a contract. cboType index 0 means wavelength on the x axis and 1 means the
        /// band number; cboDisplayType index 0 means raw signal and 1 means reflectance. AddSeries,
        /// CreateChart, the export and the display handler all test these indices.
        /// </summary>
        private void InitControl()
        {
            // Blocks the SelectedIndexChanged handlers while the combos are filled, so setup
            // neither redraws nor runs the reflectance checks.
            eventCancel = true;
            this.cboType.Properties.Items.Add(MultiLanguage.ToMultiLanguage("波长"));
            this.cboType.Properties.Items.Add(MultiLanguage.ToMultiLanguage("序号"));
            cboType.SelectedIndex = 0;

            this.cboDisplayType.Properties.Items.Add(MultiLanguage.ToMultiLanguage("原始信号"));
            this.cboDisplayType.Properties.Items.Add(MultiLanguage.ToMultiLanguage("反射率"));
            cboDisplayType.SelectedIndex = 0;

            eventCancel = false;
        }

        /// <summary>
        /// Recurses until a caption not used by any curve is found. Depth grows only with the
        /// number of consecutive taken numbers.
        /// </summary>
        private string GetName(int count)
        {
            string name = count.ToString();
            // Captions are compared as exact strings, so a caption renamed in the grid to
            // non-numeric text never blocks a number. Example: with captions "1", "2" and "3",
            // GetName(2) checks "2", then "3", and returns "4".
            if (infos.Exists(k => k.Caption == name))
            {
                return GetName(++count);
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// Receives every model event, including those raised by this control's own buttons and
        /// editors. The add, remove and color cases cast obj to SeriesInfo, so their payload must
        /// be a SeriesInfo; the online-camera case expects a bool or null.
        /// </summary>
        private void PropertyChanged(E_PropertyType type, object obj)
        {
            switch (type)
            {
                case E_PropertyType.新增实时图表显示:
                    {
                        SeriesInfo info = obj as SeriesInfo;

                        // Captions are numbered from Count+1 upward, skipping any that are taken.
                        // Example: with "1" and "3" present, Count+1 = 3 is taken, so the new
                        // caption is "4".
                        info.Caption = GetName(infos.Count + 1);

                        // Only the new series is added instead of rebuilding the whole chart. In
                        // reflectance mode AddSeries also computes RefData for just this curve.
                        infos.Add(info);

                        AddSeries(info);

                        gcColor.RefreshDataSource();
                    }
                    break;
                case E_PropertyType.移除实时图表显示:
                    {
                        SeriesInfo info = obj as SeriesInfo;

                        // RemoveSeries matches by Tag reference, so the payload must be the same
                        // SeriesInfo instance that was added, not a copy with equal values.
                        RemoveSeries(info);

                        infos.Remove(info);
                        gcColor.RefreshDataSource();
                    }
                    break;
                case E_PropertyType.更换实时图表显示颜色:
                    {
                        SeriesInfo info = obj as SeriesInfo;

                        // Series are matched to their curve by the reference kept in Tag, not by
                        // caption, since captions can be edited.
                        foreach (Series item in chartControl1.Series)
                        {
                            if (info == item.Tag)
                            {
                                item.View.Color = info.Color;
                                break;
                            }
                        }

                        gcColor.RefreshDataSource();
                    }
                    break;
                case E_PropertyType.相机移除成功:
                    {
                        // With no curves the handler returns before refreshing or rebuilding
                        // anything.
                        if (infos.Count == 0)
                        {
                            return;
                        }

                        // sns is a deferred query, so Count() and each Contains below walk
                        // CameraServices again, reading the list as it stands at each call.
                        IEnumerable<string> sns = CamerasHelper.CameraServices.Select(i => i.CameraInfo.InstrumentSN);
                        if (sns.Count() == 0)
                        {
                            infos.Clear();
                        }
                        else
                        {
                            // Only curves whose instrument is still among the camera services are
                            // kept.
                            infos.RemoveAll(i => !sns.Contains(i.InstrumentSN));
                        }
                        gcColor.RefreshDataSource();

                        // The chart is rebuilt rather than edited series by series, because any
                        // number of curves may have gone.
                        CreateChart();
                    }
                    break;
                case E_PropertyType.清空实时图表:
                    {
                        if (infos.Count == 0)
                        {
                            return;
                        }
                        infos.Clear();
                        gcColor.RefreshDataSource();

                        CreateChart();
                    }
                    break;
                case E_PropertyType.切换相机:
                    // Resetting to raw signal fires the display handler, which writes the setting
                    // onto the newly selected camera.
                    cboDisplayType.SelectedIndex = 0;
                    break;
                case E_PropertyType.实时图表显示在线相机信息:
                    {
                        // A null payload counts as false.
                        bool falg = (bool?)obj ?? false;
                        // No change when there are no curves or when the flag is set.
                        if (infos.Count == 0 || falg)
                        {
                            return;
                        }

                        // Example: camera A connected and camera B disconnected. A's curves are
                        // removed and B's stay. When no camera services exist, or all of them are
                        // connected, every curve is removed.
                        if (CamerasHelper.CameraServices.Count > 0 && CamerasHelper.CameraServices.Exists(i => !i.Connected))
                        {
                            List<string> lst = CamerasHelper.CameraServices.Where(i => i.Connected).Select(i => i.CameraInfo.InstrumentSN).ToList();
                            infos.RemoveAll(i => lst.Contains(i.InstrumentSN));
                        }
                        else
                        {
                            infos.Clear();
                        }

                        gcColor.RefreshDataSource();
                        CreateChart();
                    }
                    break;
            }
        }

        /// <summary>
        /// Switching between wavelength and band number changes the x value of every point, so all
        /// series are rebuilt.
        /// </summary>
        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventCancel)
                return;

            CreateChart();
        }

        /// <summary>
        /// Rebuilds every series from infos in list order. Used when several curves change at once
        /// or when the x axis type changes.
        /// </summary>
        private void CreateChart()
        {
            // Series are cleared before the empty check, so an empty list leaves an empty chart.
            chartControl1.Series.Clear();

            if (infos.Count == 0)
            {
                return;
            }

            // Batching the additions so the chart redraws once rather than once per series.
            chartControl1.Series.BeginUpdate();

            // IsWave here only decides the axis label; AddSeries reads the combo again for the
            // point values.
            bool IsWave = cboType.SelectedIndex == 0;

            foreach (var info in infos)
            {
                AddSeries(info);
            }
            chartControl1.Series.EndUpdate();

            // In wavelength mode the axis labels carry an "nm" suffix; with band numbers an empty
            // pattern is set.
            if (chartControl1.Diagram is XYDiagram diagram)
            {
                diagram.AxisX.Label.TextPattern = IsWave ? "{V}nm" : string.Empty;
                diagram.EnableAxisXScrolling = true;
                diagram.EnableAxisXZooming = true;//是否允许缩放
                diagram.EnableAxisYScrolling = true;
                diagram.EnableAxisYZooming = true;
            }
        }

        /// <summary>
        /// Builds one line series for a curve in the selected camera's display mode and tags it
        /// with the curve for later lookup. It needs CamerasHelper.CameraServiceSelected to be set,
        /// and in reflectance mode it may fill info.RefData as a side effect.
        /// </summary>
        private void AddSeries(SeriesInfo info)
        {
            bool IsWave = cboType.SelectedIndex == 0;

            // Raw or reflectance mode comes from the currently selected camera's setting, not from
            // the instrument the curve was taken on.
            if (CamerasHelper.CameraServiceSelected.DisplaySetting.SpecDisplayType == E_SpecDisplayType.原始信号)
            {
                // Raw mode draws info.Data directly; RefData is neither read nor computed here.
                Series series = new Series(info.Caption, ViewType.Line);
                series.Tag = info;
                series.View.Color = info.Color;
                for (int i = 0; i < info.Data.Length; i++)
                {
                    // The x value is the wavelength rounded to 2 decimals, or the 1-based band
                    // index. Raw y values keep 2 decimals, reflectance keeps 4.
                    series.Points.Add(new SeriesPoint(IsWave ? Math.Round(info.WaveLength[i], 2) : i + 1, new double[] { Math.Round(info.Data[i], 2) }));
                }
                chartControl1.Series.Add(series);
            }
            else
            {
                // Reflectance is computed once per curve and cached in RefData. Later redraws,
                // axis switches and exports reuse it without reading the reference files again.
                if (info.RefData == null)
                {
                    //反射率计算
                    //特征白板计算处理

                    CameraService service = CamerasHelper.CameraServices.Find(k => k.CameraInfo.InstrumentSN == info.InstrumentSN) ?? CamerasHelper.CameraServiceSelected;
                    float[] Coefficient = service.DataHandler.ReflexCoefficient;

                    // The service is the camera that took the curve, or the selected camera when
                    // that instrument is no longer listed. Its configured correction type is the
                    // starting point and may be lowered below.
                    int correctionType = (int)service.CorrectSetting.WhiteCorrectType;
                    // Samples, bands and data type describe that camera's image layout. They size
                    // the K and B lookups and decode frame bytes in the surface branch.
                    int samples = service.DataHandler.Spe.Samples;
                    int bands = service.DataHandler.Spe.Bands;
                    int dataType = service.DataHandler.Spe.DataType;

                    // Both helpers use band-sequential layout. spectraOfLine.ToPoint takes a line
                    // array plus samples, bands and a position and yields one per-band array.
                    // spectraOfPoint.ReflexCalibrationFromPoint applies K and B to one spectrum.
                    SpectraOfLine spectraOfLine = SpectraFactory.SpectraOfLine(EnumInterleave.BSQ);
                    SpectraOfPoint spectraOfPoint = SpectraFactory.SpectraOfPoint(EnumInterleave.BSQ);

                    // Both correction files are found by the resolved service's instrument serial
                    // number. They are disposed when the calculation ends, including when the
                    // default case throws.
                    using (CorrectionData whiteCorrectionData = new CorrectionData(FileInfoHelper.GetWhiteCorrectFileName(service.CameraInfo.InstrumentSN)))
                    using (CorrectionData blackCorrectionData = new CorrectionData(FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.InstrumentSN)))
                    {
                        // The correction type is capped at the type recorded in the white
                        // reference header, so the switch below never uses a method that the
                        // reference file was not made for.
                        if ((int)service.CorrectSetting.WhiteCorrectType > (int)whiteCorrectionData.Header.Type)
                        {
                            correctionType = (int)whiteCorrectionData.Header.Type;
                        }

                        E_WhiteCorrectType whiteCorrectType = (E_WhiteCorrectType)(correctionType);
                        switch (whiteCorrectType)
                        {
                            case E_WhiteCorrectType.经验:
                            case E_WhiteCorrectType.Line:
                                {
                                    // A line white gives each sample its own white; the point correction one white for all.
                                    (float[] lineK, float[] lineB) = whiteCorrectType == E_WhiteCorrectType.Line
                                        ? Calculate.LinearEquationFromLine(whiteCorrectionData, blackCorrectionData, info.IsDeducteDarkCurrent)
                                        : Calculate.LinearEquationFromPoint(whiteCorrectionData, blackCorrectionData, samples, info.IsDeducteDarkCurrent);

                                    // For a single-line pick, the curve's own Data is calibrated
                                    // with the K and B taken at position Coordinate[1].
                                    if (info.SelectionType == E_SelectionType.单线)
                                    {
                                        float[] pointK = spectraOfLine.ToPoint(lineK, samples, bands, info.Coordinate[1]);
                                        float[] pointB = spectraOfLine.ToPoint(lineB, samples, bands, info.Coordinate[1]);
                                        info.RefData = spectraOfPoint.ReflexCalibrationFromPoint(info.Data, pointK, pointB);
                                    }
                                    else
                                    {
                                        // One calibrated spectrum per pixel of the width x height
                                        // rectangle. They are averaged into a single curve below.
                                        float[][] floats = new float[info.Coordinate[2] * info.Coordinate[3]][];

                                        // The rectangle starts at (Coordinate[0], Coordinate[1])
                                        // and is Coordinate[2] wide and Coordinate[3] high. The
                                        // callback gets each pixel's absolute coordinates and its
                                        // spectrum.
                                        service.DataHandler.Spe.ParallelFor(info.Coordinate[0], info.Coordinate[1], info.Coordinate[2], info.Coordinate[3],
                                            (cx, cy, progress, data) =>
                                            {
                                                float[] pointK = spectraOfLine.ToPoint(lineK, samples, bands, cy);
                                                float[] pointB = spectraOfLine.ToPoint(lineB, samples, bands, cy);

                                                // Slot index is row-major inside the selected
                                                // rectangle, so every pixel gets its own slot and
                                                // the callbacks never write to the same slot.
                                                // Example: Coordinate = {10, 20, 5, 3}, pixel (12,
                                                // 21) gives j = (21-20)*5 + (12-10) = 7 of 15 slots.
                                                int j = (cy - info.Coordinate[1]) * info.Coordinate[2] + (cx - info.Coordinate[0]);
                                                floats[j] = spectraOfPoint.ReflexCalibrationFromPoint(data, pointK, pointB);
                                            }
                                        );

                                        // Only the averaged curve is kept; the per-pixel spectra
                                        // in floats are discarded.
                                        info.RefData = Numbers.ToAverage(floats);
                                    }
                                }
                                break;
                            case E_WhiteCorrectType.面阵定标:
                                {
                                    // For a single-line pick, K and B come from the frame at
                                    // Coordinate[0] and are then read at position Coordinate[1],
                                    // the same position the line branch uses.
                                    if (info.SelectionType == E_SelectionType.单线)
                                    {
                                        (float[] lineK, float[] lineB) = Calculate.LinearEquationFromSuface(info.Coordinate[0], whiteCorrectionData, blackCorrectionData, info.IsDeducteDarkCurrent);

                                        float[] pointK = spectraOfLine.ToPoint(lineK, samples, bands, info.Coordinate[1]);
                                        float[] pointB = spectraOfLine.ToPoint(lineB, samples, bands, info.Coordinate[1]);
                                        info.RefData = spectraOfPoint.ReflexCalibrationFromPoint(info.Data, pointK, pointB);
                                    }
                                    else
                                    {
                                        float[][] floats = new float[info.Coordinate[2] * info.Coordinate[3]][];

                                        // In surface calibration the K/B pair depends on the frame
                                        // position, so it is recomputed for each column cx before
                                        // the rows of that frame are calibrated.
                                        service.DataHandler.Spe.ParallelForFrame(info.Coordinate[0], info.Coordinate[1], info.Coordinate[2], info.Coordinate[3],
                                            (cx, progress, bytes) =>
                                            {

                                                (float[] lineK, float[] lineB) = Calculate.LinearEquationFromSuface(cx, whiteCorrectionData, blackCorrectionData, info.IsDeducteDarkCurrent);

                                                // The raw frame bytes are decoded with the data type
                                                // read from the camera above.
                                                var floatss = bytes.ToFloat(dataType);

                                                for (int cy = 0; cy < info.Coordinate[3]; cy++)
                                                {
                                                    // The K and B lookups need the absolute row,
                                                    // while the frame data in floatss is addressed with
                                                    // the relative row cy.
                                                    int tt = (cy + info.Coordinate[1]);
                                                    float[] pointK = spectraOfLine.ToPoint(lineK, samples, bands, tt);
                                                    float[] pointB = spectraOfLine.ToPoint(lineB, samples, bands, tt);

                                                    // Same row-major slot rule as the per-pixel branch:
                                                    // cy is already relative here, so only cx is offset.
                                                    // Example: width 5, x0 10, cx 13, cy 2 gives i = 2*5
                                                    // + 3 = 13.
                                                    int i = cy * info.Coordinate[2] + (cx - info.Coordinate[0]);

                                                    // The frame buffer is read as if it were
                                                    // Coordinate[3] samples wide, so cy here must stay
                                                    // relative to the rectangle.
                                                    float[] l = spectraOfLine.ToPoint(floatss, info.Coordinate[3], bands, cy);
                                                    floats[i] = spectraOfPoint.ReflexCalibrationFromPoint(l, pointK, pointB);
                                                }
                                            }
                                        );

                                        info.RefData = Numbers.ToAverage(floats);
                                    }
                                }
                                break;
                            default:
                                // Any other value aborts drawing this curve.
                                throw new Exception("Correct type error");
                        }
                    }
                }

                // From here the series is built as in the raw branch, but its y values are read
                // from RefData.
                Series series = new Series(info.Caption, ViewType.Line);
                series.Tag = info;
                series.View.Color = info.Color;
                // The point count follows Data.Length, so WaveLength and RefData must hold at
                // least that many values.
                for (int i = 0; i < info.Data.Length; i++)
                {
                    series.Points.Add(new SeriesPoint(IsWave ? Math.Round(info.WaveLength[i], 2) : i + 1, new double[] { Math.Round(info.RefData[i], 4) }));
                }
                chartControl1.Series.Add(series);
            }

            // AddSeries is also called alone when a curve is added, so it sets the axis labels
            // itself.
            if (chartControl1.Diagram is XYDiagram diagram)
            {
                diagram.AxisX.Label.TextPattern = IsWave ? "{V}nm" : string.Empty;
                diagram.EnableAxisXScrolling = true;
                diagram.EnableAxisXZooming = true;//是否允许缩放
                diagram.EnableAxisYScrolling = true;
                diagram.EnableAxisYZooming = true;
            }
        }

        /// <summary>
        /// Removes the first series whose Tag is the same instance and does nothing when none
        /// matches. The loop stops at the match, so the collection is not enumerated after it
        /// changes.
        /// </summary>
        private void RemoveSeries(SeriesInfo info)
        {
            if (chartControl1.Series.Count == 0)
            {
                return;
            }

            foreach (Series item in chartControl1.Series)
            {
                if (info == item.Tag)
                {
                    chartControl1.Series.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Nothing is raised when the list is already empty.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (infos.Count == 0)
            {
                return;
            }

            // Clearing goes through the view model event. This control's own handler, hooked in
            // the MainViewModel setter, empties the list and chart.
            _mainViewModel.PropertyChanged?.Invoke(E_PropertyType.清空实时图表, null);
        }

        /// <summary>
        /// The curve to remove is the grid's focused row; with no focused row nothing happens.
        /// </summary>
        private void btRemove_Click(object sender, EventArgs e)
        {
            SeriesInfo info = gvColor.GetFocusedRow() as SeriesInfo;
            if (info == null)
            {
                return;
            }
            // Removal is routed through the view model event as well. The handler removes the
            // series first, then the list entry.
            _mainViewModel.PropertyChanged?.Invoke(E_PropertyType.移除实时图表显示, info);
        }

        /// <summary>
        /// Writes one sheet per camera service that has curves, with a "name" column followed by
        /// one value column per band. Example: two curves of instrument A with 3 bands give a sheet
        /// named after A's serial number, with columns name plus three wavelength headers and two
        /// rows. All values are rounded to 2 decimals, reflectance included.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export needs at least one curve and one camera service, because sheets are built per
            // service.
            if (infos.Count == 0 || CamerasHelper.CameraServices.Count == 0)
            {
                FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("无数据"), "提示", MessageBoxButtons.OK);
                return;
            }

            string filepath = ExcelHelper_Local.GetSaveFilePath(null, "Excel Office2007(*.xlsx)|*.xlsx");
            // An empty path means the save dialog was cancelled.
            if (string.IsNullOrEmpty(filepath)) { return; }

            FormShowHelper.ShowLoadingForm(MultiLanguage.ToMultiLanguage("导出数据"), MultiLanguage.ToMultiLanguage("导出中..."));

            DataSet dataSet = new DataSet();

            bool IsWave = cboType.SelectedIndex == 0;

            foreach (CameraService item in CamerasHelper.CameraServices)
            {
                // Curves whose instrument is not among the current services are left out of the
                // file.
                var lst = infos.FindAll(k => k.InstrumentSN == item.CameraInfo.InstrumentSN);
                if (lst.Count == 0) continue;

                DataTable table = new DataTable();
                // One sheet per instrument, named by its serial number. Instruments without curves
                // produce no sheet.
                table.TableName = item.CameraInfo.InstrumentSN;

                table.Columns.Add("name", typeof(string));
                // Columns come from the first curve's wavelengths, so every curve of one
                // instrument must have the same band count.
                for (int i = 0; i < lst[0].WaveLength.Length; i++)
                {
                    // Wavelength headers use two decimals, so 550.123 becomes "550.12nm"; in band
                    // mode the headers are "1", "2", "3" and so on.
                    table.Columns.Add(IsWave ? $"{lst[0].WaveLength[i].ToString("F2")}nm" : (i + 1).ToString(), typeof(double));
                }

                foreach (var info in lst)
                {
                    // Export follows the current display combo: raw Data at index 0, otherwise the
                    // cached RefData.
                    float[] data = cboDisplayType.SelectedIndex == 0 ? info.Data : info.RefData;

                    var row = table.NewRow();
                    int index = 0;
                    row[index++] = info.Caption;

                    // Each row's length follows that curve's own WaveLength, while the columns
                    // follow the first curve.
                    for (int i = 0; i < info.WaveLength.Length; i++)
                    {
                        row[index++] = Math.Round(data[i], 2);
                    }
                    table.Rows.Add(row);
                }

                dataSet.Tables.Add(table);
            }

            var resultstr = ExcelHelper_Local.ExportToExcel(dataSet, "", null, filepath);
            // A non-empty result is the error text to show. Empty means the export succeeded.
            if (!string.IsNullOrEmpty(resultstr))
            {
                FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("导出失败:") + resultstr, "提示", MessageBoxButtons.OK);
                return;
            }

            FormShowHelper.ShowMessage(MultiLanguage.ToMultiLanguage("导出成功"), "提示", MessageBoxButtons.OK);
        }

        /// <summary>
        /// Only the caption column is handled here; color edits reach the chart through the color
        /// editor's handler and the model event.
        /// </summary>
        private void gvColor_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            SeriesInfo info = gvColor.GetRow(e.RowHandle) as SeriesInfo;
            if (info == null)
            {
                return;
            }

            if (e.Column == colName)
            {
                foreach (Series item in chartControl1.Series)
                {
                    if (info == item.Tag)
                    {
                        // Renaming in the grid only updates the matching series name. Series are
                        // never looked up by name.
                        item.Name = info.Caption;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// sender is the in-place editor created from the repository item, which is why it is cast
        /// to ColorPickEdit; the row being edited is the focused row.
        /// </summary>
        private void repositoryItemColorPickEdit1_EditValueChanged(object sender, EventArgs e)
        {
            SeriesInfo info = gvColor.GetFocusedRow() as SeriesInfo;
            if (info == null)
            {
                return;
            }
            info.Color = ((ColorPickEdit)sender).Color;

            // Color is stored on the row before raising the event, because the handler copies
            // info.Color onto the matching series.
            _mainViewModel.PropertyChanged?.Invoke(E_PropertyType.更换实时图表显示颜色, info);
        }

        /// <summary>
        /// Writes the chosen mode into the selected camera's DisplaySetting before redrawing,
        /// because AddSeries reads the mode from that setting and not from this combo.
        /// </summary>
        private void cboDisplayType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventCancel)
                return;

            if (CamerasHelper.CameraServiceSelected == null)
            {
                return;
            }

            DisplaySetting displaySetting = CamerasHelper.CameraServiceSelected.DisplaySetting;

            if (cboDisplayType.SelectedIndex == 1)
            {
                // Both checks must pass before reflectance mode is stored. On failure the combo
                // falls back to raw signal.
                var str = ManagedSingleton<DataVerify>.Instance.CheckReflexCoefficient();
                if (!string.IsNullOrEmpty(str))
                {
                    // The index is reset with events suppressed, so reverting to raw signal does
                    // not re-run this handler.
                    eventCancel = true;
                    cboDisplayType.SelectedIndex = 0;
                    eventCancel = false;
                    FormShowHelper.ShowMessage(str, "提示", MessageBoxButtons.OK);
                    return;
                }

                str = ManagedSingleton<DataVerify>.Instance.CheckCorrectionData();
                if (!string.IsNullOrEmpty(str))
                {
                    eventCancel = true;
                    cboDisplayType.SelectedIndex = 0;
                    eventCancel = false;
                    FormShowHelper.ShowMessage(str, "提示", MessageBoxButtons.OK);
                    return;
                }

                displaySetting.SpecDisplayType = E_SpecDisplayType.反射率;
            }
            else
            {
                displaySetting.SpecDisplayType = E_SpecDisplayType.原始信号;
            }

            // The redraw happens only after the setting is stored, and any RefData already cached
            // on a curve is reused.
            SwitchDisplay();
        }

        /// <summary>
        /// 切换图像
        /// </summary>
        private void SwitchDisplay()
        {
            // Unlike CreateChart, it returns before clearing, so with no curves the chart is left
            // as it is. AddSeries sets the axis labels on each call.
            if (infos.Count == 0)
            {
                return;
            }
            chartControl1.Series.Clear();

            foreach (var info in infos)
            {
                AddSeries(info);
            }
        }

        /// <summary>
        /// Designer container, released in Dispose together with the base control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The right panel holds the combos, buttons and grid, and the chart fills the remaining
        /// space.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gcColor;
        private DevExpress.XtraGrid.Views.Grid.GridView gvColor;
        private DevExpress.XtraEditors.SimpleButton btnExport;
        private DevExpress.XtraEditors.SimpleButton btRemove;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraCharts.ChartControl chartControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cboType;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colColor;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit repositoryItemColorPickEdit1;
        private DevExpress.XtraEditors.SidePanel pnlRight;
        private DevExpress.XtraEditors.SidePanel pnlFill;
        private DevExpress.XtraEditors.ComboBoxEdit cboDisplayType;

        /// <summary>
        /// The container is disposed only on the disposing path; the base class then releases the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It also attaches every event handler before InitControl fills the
        /// combos, which is why InitControl suppresses them. The grid columns bind to the Caption
        /// and Color properties, and the color column is edited through
        /// repositoryItemColorPickEdit1.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.gcColor = new DevExpress.XtraGrid.GridControl();
            this.gvColor = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colColor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemColorPickEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit();
            this.btnExport = new DevExpress.XtraEditors.SimpleButton();
            this.btRemove = new DevExpress.XtraEditors.SimpleButton();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.chartControl1 = new DevExpress.XtraCharts.ChartControl();
            this.pnlRight = new DevExpress.XtraEditors.SidePanel();
            this.pnlFill = new DevExpress.XtraEditors.SidePanel();
            this.cboDisplayType = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cboType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorPickEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl1)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.pnlFill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboDisplayType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cboType
            // 
            this.cboType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboType.Location = new System.Drawing.Point(219, 55);
            this.cboType.Name = "cboType";
            this.cboType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboType.Size = new System.Drawing.Size(95, 28);
            this.cboType.TabIndex = 17;
            this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
            // 
            // gcColor
            // 
            this.gcColor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gcColor.Location = new System.Drawing.Point(4, 1);
            this.gcColor.MainView = this.gvColor;
            this.gcColor.Name = "gcColor";
            this.gcColor.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemColorPickEdit1});
            this.gcColor.Size = new System.Drawing.Size(208, 330);
            this.gcColor.TabIndex = 4;
            this.gcColor.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvColor});
            // 
            // gvColor
            // 
            this.gvColor.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gvColor.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gvColor.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colName,
            this.colColor});
            this.gvColor.GridControl = this.gcColor;
            this.gvColor.Name = "gvColor";
            this.gvColor.OptionsCustomization.AllowFilter = false;
            this.gvColor.OptionsMenu.EnableColumnMenu = false;
            this.gvColor.OptionsMenu.EnableFooterMenu = false;
            this.gvColor.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvColor.OptionsView.ShowGroupPanel = false;
            this.gvColor.OptionsView.ShowIndicator = false;
            this.gvColor.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvColor_CellValueChanged);
            // 
            // colName
            // 
            this.colName.AppearanceCell.Options.UseTextOptions = true;
            this.colName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colName.Caption = "名称";
            this.colName.FieldName = "Caption";
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 110;
            // 
            // colColor
            // 
            this.colColor.AppearanceCell.Options.UseTextOptions = true;
            this.colColor.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colColor.Caption = "颜色";
            this.colColor.ColumnEdit = this.repositoryItemColorPickEdit1;
            this.colColor.FieldName = "Color";
            this.colColor.Name = "colColor";
            this.colColor.Visible = true;
            this.colColor.VisibleIndex = 1;
            this.colColor.Width = 54;
            // 
            // repositoryItemColorPickEdit1
            // 
            this.repositoryItemColorPickEdit1.AutoHeight = false;
            this.repositoryItemColorPickEdit1.AutomaticColor = System.Drawing.Color.Black;
            this.repositoryItemColorPickEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemColorPickEdit1.Name = "repositoryItemColorPickEdit1";
            this.repositoryItemColorPickEdit1.NullColor = System.Drawing.Color.Empty;
            this.repositoryItemColorPickEdit1.EditValueChanged += new System.EventHandler(this.repositoryItemColorPickEdit1_EditValueChanged);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Location = new System.Drawing.Point(219, 178);
            this.btnExport.MaximumSize = new System.Drawing.Size(95, 25);
            this.btnExport.MinimumSize = new System.Drawing.Size(95, 25);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(95, 25);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "导出";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btRemove
            // 
            this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btRemove.Location = new System.Drawing.Point(219, 138);
            this.btRemove.MaximumSize = new System.Drawing.Size(95, 25);
            this.btRemove.MinimumSize = new System.Drawing.Size(95, 25);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(95, 25);
            this.btRemove.TabIndex = 1;
            this.btRemove.Text = "移除";
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Location = new System.Drawing.Point(219, 98);
            this.btnClear.MaximumSize = new System.Drawing.Size(95, 25);
            this.btnClear.MinimumSize = new System.Drawing.Size(95, 25);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(95, 25);
            this.btnClear.TabIndex = 0;
            this.btnClear.Text = "清空";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // chartControl1
            // 
            this.chartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl1.Legend.LegendID = -1;
            this.chartControl1.Legend.Visibility = DevExpress.Utils.DefaultBoolean.False;
            this.chartControl1.Location = new System.Drawing.Point(0, 0);
            this.chartControl1.Name = "chartControl1";
            this.chartControl1.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.chartControl1.Size = new System.Drawing.Size(583, 332);
            this.chartControl1.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.BorderThickness = 0;
            this.pnlRight.Controls.Add(this.cboDisplayType);
            this.pnlRight.Controls.Add(this.cboType);
            this.pnlRight.Controls.Add(this.btnClear);
            this.pnlRight.Controls.Add(this.btRemove);
            this.pnlRight.Controls.Add(this.gcColor);
            this.pnlRight.Controls.Add(this.btnExport);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(583, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(317, 332);
            this.pnlRight.TabIndex = 18;
            this.pnlRight.Text = "sidePanel1";
            // 
            // pnlFill
            // 
            this.pnlFill.BorderThickness = 0;
            this.pnlFill.Controls.Add(this.chartControl1);
            this.pnlFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFill.Location = new System.Drawing.Point(0, 0);
            this.pnlFill.Name = "pnlFill";
            this.pnlFill.Size = new System.Drawing.Size(583, 332);
            this.pnlFill.TabIndex = 19;
            this.pnlFill.Text = "sidePanel2";
            // 
            // cboDisplayType
            // 
            this.cboDisplayType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cboDisplayType.Location = new System.Drawing.Point(218, 12);
            this.cboDisplayType.Name = "cboDisplayType";
            this.cboDisplayType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cboDisplayType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboDisplayType.Size = new System.Drawing.Size(95, 28);
            this.cboDisplayType.TabIndex = 18;
            this.cboDisplayType.SelectedIndexChanged += new System.EventHandler(this.cboDisplayType_SelectedIndexChanged);
            // 
            // SpectralChartCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFill);
            this.Controls.Add(this.pnlRight);
            this.Name = "SpectralChartCtrl";
            this.Size = new System.Drawing.Size(900, 332);
            ((System.ComponentModel.ISupportInitialize)(this.cboType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorPickEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl1)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlFill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboDisplayType.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
