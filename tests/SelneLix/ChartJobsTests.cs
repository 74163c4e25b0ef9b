using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using FS2XCameras;
using Globalization;
using Hyperspectral.ReflCharFile;
using ImgView;
using MileVo;
using NPOI.XSSF.UserModel;
using SelneLix.UserControls;
using SelneLix.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tests.MileVo;
using Xunit;
using static Tests.SelneLix.FormJobs;

namespace Tests.SelneLix
{
    /// <summary>
    /// Image tiles and the spectral chart joined as MainForm joins them: one MainViewModel, a tile per
    /// connected camera (RefreshTableRowsColumns) and the chart listening to the same view model.
    /// </summary>
    [Collection("SelneLix")]
    public class ChartJobsTests : MileVoTestBase
    {
        private readonly Form form = new Form { Size = new Size(1200, 800) };
        private readonly MainViewModel viewModel;
        private readonly Dictionary<string, ImageViewCtrl> tiles = new Dictionary<string, ImageViewCtrl>();
        private readonly SpectralChartCtrl chart;
        private readonly CameraService service;
        private readonly List<string> messages = new List<string>();
        private string saveAs;

        public ChartJobsTests()
        {
            if (GlobalSettings.UserInfo == null) GlobalSettings.UserInfo = FileInfoHelper.GetUserInfo();
            GlobalLanguage.Load(GlobalSettings.CurrentLanguage);
            viewModel = new MainViewModel();
            chart = new SpectralChartCtrl { Dock = DockStyle.Bottom, Height = 330, MainViewModel = viewModel };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill };
            form.Controls.Add(table);
            form.Controls.Add(chart);
            service = ConnectAll(FS2XSensorType.Toupcam).Single();
            ShortScan(service);
            viewModel.RefreshTableRowsColumns(true, service, table, tiles);
            form.Show();

            // Answers the dialogs the jobs open: the save dialog gets the path, message boxes OK.
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Modal).ToList())
                {
                    var all = Descendants(open).ToList();
                    var save = all.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
                    if (save != null)
                    {
                        all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = saveAs;
                        save.PerformClick();
                        continue;
                    }
                    // Mono's message box draws its text itself.
                    messages.Add(open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(open) as string);
                    open.DialogResult = DialogResult.OK;
                }
            };
            answer.Start();
            form.Disposed += (s, e) => answer.Dispose();
        }

        public override void Dispose()
        {
            foreach (var tile in tiles.Values) tile.MyDispose();
            form.Dispose();
            base.Dispose();
        }

        private T Find<T>(Control root, string name = null) where T : Control
        {
            return Descendants(root).OfType<T>().First(c => name == null || c.Name == name);
        }

        /// <summary>The form's thread runs the awaits' continuations, so it pumps while it waits.</summary>
        private static void Pump(System.Threading.Tasks.Task task)
        {
            WaitUntil(() => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        /// <summary>StartAllGrabAsync with the UI pumping (the tile invokes onto it at the end of a grab).</summary>
        private static void Grab(E_GrabType grabType)
        {
            bool stopped = false;
            CamerasHelper.AllCamera_GrabStopped = () => stopped = true;
            var task = CamerasHelper.StartAllGrabAsync(grabType);
            WaitUntil(() => task.IsCompleted && stopped && CamerasHelper.GetAllCompleted());
            task.GetAwaiter().GetResult();
        }

        /// <summary>A selection drawn with the mouse on the tile's image view, from one client point to another.</summary>
        private void Select(SelectionType tool, Point from, Point to)
        {
            var tile = tiles[service.CameraInfo.InstrumentSN];
            ChooseTool(tile, tool);
            var view = Find<ImageView>(tile);
            foreach (var (name, at) in new[] { ("OnMouseDown", from), ("OnMouseMove", to), ("OnMouseUp", to) })
            {
                typeof(ImageView).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
            }
        }

        /// <summary>Clears the chart and captures once, as MainForm does, then draws a point and a small rectangle in the middle of the tile (the short scan is a narrow image).</summary>
        private List<SeriesInfo> CaptureAndSelect(E_GrabType grabType = E_GrabType.Grab)
        {
            viewModel.ClearChart(false);
            Grab(grabType);
            var view = Find<ImageView>(tiles[service.CameraInfo.InstrumentSN]);
            // The tile draws the final image once the grab has stopped, through the UI thread.
            WaitUntil(() => typeof(ImageView).GetField("image", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view) != null);
            var c = new Point(view.ClientSize.Width / 2, view.ClientSize.Height / 2);
            Select(SelectionType.Point, c, c);
            Select(SelectionType.Rectangular, new Point(c.X - 2, c.Y - 10), new Point(c.X + 2, c.Y + 10));
            var infos = Find<GridControl>(chart).DataSource as List<SeriesInfo>;
            WaitUntil(() => infos?.Count == 2, 5000);
            return infos;
        }

        private static double[] Ys(Series series) => series.Points.Select(p => ((double[])typeof(SeriesPoint)
            .GetProperty("Values", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p))[0]).ToArray();

        private static double[] Xs(Series series) => series.Points.Select(p => (double)typeof(SeriesPoint)
            .GetProperty("NumericalArgument", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p)).ToArray();

        [UiFact]
        public void ImageTile_PointAndRectangleSelections_AddCurvesToTheChart()
        {
            var infos = CaptureAndSelect();
            var spe = service.DataHandler.Spe;

            Assert.Equal(2, infos.Count);
            var (point, rect) = (infos[0], infos[1]);
            Assert.Equal(new[] { "1", "2" }, infos.Select(i => i.Caption));
            Assert.Equal(spe[new Point(point.Coordinate[0], point.Coordinate[1])], point.Data);
            Assert.Equal(E_SelectionType.Rect, rect.SelectionType);
            // The rectangle's curve is the mean of its pixels, band by band.
            int x0 = rect.Coordinate[0], y0 = rect.Coordinate[1], w = rect.Coordinate[2], h = rect.Coordinate[3];
            Assert.True(w > 1 && h > 1);
            var pixels = Enumerable.Range(0, w * h).Select(i => spe[new Point(x0 + i % w, y0 + i / w)]).ToList();
            for (int b = 0; b < spe.Bands; b += 37)
                Assert.Equal(pixels.Average(p => (double)p[b]), rect.Data[b], 2);
            // Each selection of the main tile gets its own colour, shown by its curve.
            Assert.NotEqual(point.Color, rect.Color);
            var series = Find<ChartControl>(chart).Series.ToList();
            Assert.Equal(infos, series.Select(s => s.Tag));
            Assert.Equal(rect.Color, series[1].View.Color);
            Assert.Equal(rect.Data.Select(v => Math.Round(v, 2)), Ys(series[1]));
        }

        [UiFact]
        public void PreviewCamera_ShowsFramesWithSharpnessOnTheTile_UntilStopped()
        {
            // As MainForm does when a camera connects, then on the Preview button.
            var tile = tiles[service.CameraInfo.InstrumentSN];
            var preview = CamerasHelper.PreviewCameraServices.First();
            tile.InitPreviewCamerasControls(preview);
            tile.SetSelectedCameraType(false);
            bool started = false, stopped = false;
            CamerasHelper.AllPreviewCamera_Started = () => started = true;
            CamerasHelper.AllPreviewCamera_Stopped = () => stopped = true;
            var sharpness = Find<LabelControl>(tile, "labSharpness");
            Assert.True(sharpness.Visible);

            CamerasHelper.IsPreview = true;
            var start = CamerasHelper.StartAllPreviewCameraAsync();
            WaitUntil(() => started && preview.LastBitmap != null && sharpness.Text.StartsWith("清晰度：".ToMultiLanguage()));
            Assert.True(double.Parse(sharpness.Text.Substring("清晰度：".ToMultiLanguage().Length)) > 0);

            var stop = CamerasHelper.StopAllPreviewCameraAsync();
            WaitUntil(() => stopped && stop.IsCompleted);
            CamerasHelper.IsPreview = false;
            var last = preview.LastBitmap;
            Thread.Sleep(500);
            Application.DoEvents();
            Assert.Same(last, preview.LastBitmap);

            // Back to the spectral image: the sharpness is hidden again.
            tile.SetSelectedCameraType(true);
            Assert.False(sharpness.Visible);
            start.GetAwaiter().GetResult();
        }

        [UiFact]
        public void SpectralChart_BandAxis_RenameRecolour_Export_Remove_Clear()
        {
            var infos = CaptureAndSelect();
            var chartControl = Find<ChartControl>(chart);
            var wave = service.DataHandler.Spe.Hdr.WaveLength;

            // Band axis: x runs 1..bands without the nm label; back to wavelength.
            Find<ComboBoxEdit>(chart, "cboType").SelectedIndex = 1;
            Assert.Equal(Enumerable.Range(1, wave.Length).Select(i => (double)i), Xs(chartControl.Series.First()));
            Assert.Equal(string.Empty, ((XYDiagram)chartControl.Diagram).AxisX.Label.TextPattern);
            Find<ComboBoxEdit>(chart, "cboType").SelectedIndex = 0;
            Assert.Equal(wave.Select(v => Math.Round(v, 2)), Xs(chartControl.Series.First()));
            Assert.Equal("{V}nm", ((XYDiagram)chartControl.Diagram).AxisX.Label.TextPattern);

            // Rename in the grid, then recolour the focused row with the colour picker.
            var grid = Find<DataGridView>(chart);
            grid.Rows[1].Cells[0].Value = "Leaf";
            Assert.Equal("Leaf", infos[1].Caption);
            Assert.Equal("Leaf", chartControl.Series.Last().Name);
            grid.CurrentCell = grid.Rows[1].Cells[0];
            var picker = Find<GridControl>(chart).RepositoryItems.OfType<RepositoryItemColorPickEdit>().Single();
            var editor = (ColorPickEdit)Activator.CreateInstance(typeof(ColorPickEdit), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { picker }, null);
            editor.EditValue = Color.Blue; // the cell's editor takes the picked colour, as the grid's colour dialog does
            Assert.Equal(Color.Blue, infos[1].Color);
            Assert.Equal(Color.Blue, chartControl.Series.Last().View.Color);

            // Export: one sheet per serial number, a row per curve with its name and values.
            saveAs = Path.Combine(Path.GetTempPath(), "curves-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                Find<SimpleButton>(chart, "btnExport").PerformClick();
                Assert.Contains(messages, m => m.Contains("导出成功".ToMultiLanguage()));
                using (var stream = File.OpenRead(saveAs))
                {
                    var book = new XSSFWorkbook(stream);
                    Assert.Equal(1, book.NumberOfSheets);
                    var sheet = book.GetSheet(service.CameraInfo.InstrumentSN);
                    Assert.Equal($"{wave[0]:F2}nm", sheet.GetRow(0).GetCell(1).StringCellValue);
                    Assert.Equal("Leaf", sheet.GetRow(2).GetCell(0).StringCellValue);
                    Assert.Equal(Math.Round(infos[1].Data[5], 2), sheet.GetRow(2).GetCell(6).NumericCellValue, 4);
                }
            }
            finally
            {
                File.Delete(saveAs);
            }

            // Remove the focused curve (and its selection on the tile), then clear the rest.
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Find<SimpleButton>(chart, "btRemove").PerformClick();
            Assert.Equal(new[] { "Leaf" }, infos.Select(i => i.Caption));
            Assert.Equal(new[] { "Leaf" }, chartControl.Series.Select(s => s.Name));
            Find<SimpleButton>(chart, "btnClear").PerformClick();
            Assert.Empty(infos);
            Assert.Equal(0, chartControl.Series.Count);
        }

        [UiFact]
        public void SpectralChart_Reflectance_RefusedWithoutWhiteRefFile_ThenFromTheReferences()
        {
            var display = Find<ComboBoxEdit>(chart, "cboDisplayType");
            var whiteFileName = GlobalSettings.UserInfo.WhiteSpectralFileName;
            GlobalSettings.UserInfo.WhiteSpectralFileName = "missing.xlsx";
            CaptureAndSelect();

            // No white reference reflectance file: a notice and the chart stays on raw signal.
            display.SelectedIndex = 1;
            Assert.Contains(messages, m => m.Contains("白板反射率文件不存在".ToMultiLanguage()));
            Assert.Equal(0, display.SelectedIndex);
            Assert.Equal(E_SpecDisplayType.原始信号, service.DisplaySetting.SpecDisplayType);
            GlobalSettings.UserInfo.WhiteSpectralFileName = whiteFileName;

            // The correction panel's file: a white panel of 0.95 at 400 nm falling to 0.89 at 1000 nm.
            var panelFile = Path.Combine(Path.GetTempPath(), "panel-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(panelFile, new[] { "400,0.95", "1000,0.89" });
            Assert.Null(CamerasHelper.LoadWhiteRefFile(panelFile));
            File.Delete(panelFile);
            var wave = service.DataHandler.Spe.Hdr.WaveLength;
            var panel = wave.Select(w => 0.95 - 0.06 * (w - 400) / 600).ToArray();

            // Black with the shutter closed, as MainForm does it: the sensor's dark level, not the scene.
            CamerasHelper.SetBlackCalibrationShutter(false);
            Grab(E_GrabType.BlackGrab);
            CamerasHelper.SetBlackCalibrationShutter(true);
            Pump(CamerasHelper.SaveAllCalibrationDataAsync(true));
            float[] black;
            using (var file = new CorrectionData(FileInfoHelper.GetBlackCorrectFileName(service.CameraInfo.InstrumentSN)))
                black = file.GetLineData(0);
            Assert.InRange(black.Max(), 0, 255 / 32);

            // White correction ▸ point: the reflectance file gives the coefficients; the white point is picked on the capture.
            Assert.Null(PanTilt.Utils.ManagedSingleton<DataVerify>.Instance.CheckReflexCoefficient());
            var white = CaptureAndSelect(E_GrabType.White)[0];
            service.DataHandler.WhitePoint = new Point(white.Coordinate[0], white.Coordinate[1]);
            Pump(CamerasHelper.SaveAllCalibrationDataAsync(false));

            // At the white point the panel's reflectance, band by band.
            display.SelectedIndex = 1;
            Assert.Equal(E_SpecDisplayType.反射率, service.DisplaySetting.SpecDisplayType);
            for (int b = 0; b < wave.Length; b++)
                Assert.InRange(white.RefData[b], panel[b] * 0.99, panel[b] * 1.01);

            // A later capture: its curves come in reflectance.
            var infos = CaptureAndSelect();
            // Elsewhere panel × (raw − black) / (white − black), black at the point's sample; the rectangle's is the mean of its pixels'.
            var spe = service.DataHandler.Spe;
            int samples = spe.Samples;
            double Reflectance(int x, int y, int b) => Math.Min(2, Math.Max(0, panel[b]
                * (spe[new Point(x, y)][b] - black[b * samples + y]) / (white.Data[b] - black[b * samples + y])));
            var (point, rect) = (infos[0], infos[1]);
            int x0 = rect.Coordinate[0], y0 = rect.Coordinate[1], w = rect.Coordinate[2], h = rect.Coordinate[3];
            for (int b = 0; b < wave.Length; b += 7)
            {
                Assert.Equal(Reflectance(point.Coordinate[0], point.Coordinate[1], b), point.RefData[b], 1e-3);
                Assert.Equal(Enumerable.Range(0, w * h).Average(i => Reflectance(x0 + i % w, y0 + i / w, b)), rect.RefData[b], 1e-3);
            }
            Assert.True(point.RefData.Average() > 0.3);
            var series = Find<ChartControl>(chart).Series.ToList();
            Assert.Equal(infos.Select(i => i.RefData.Select(v => Math.Round(v, 4))), series.Select(Ys));
            // Back to raw signal shows the captured values again.
            display.SelectedIndex = 0;
            Assert.Equal(infos[0].Data.Select(v => Math.Round(v, 2)), Ys(Find<ChartControl>(chart).Series.First()));
        }
    }
}
