// Stand-in for DevExpress.XtraCharts: a custom-painted XY line chart with scaled axes, "{V}" label patterns, zoom and pan.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// Imitates the DevExpress chart types on a custom-painted control. A change to a series, a
    /// point, a color or a label pattern calls ChartControl.Redraw, which does nothing while the
    /// series collection is inside BeginUpdate. OnPaint maps each point's argument and first value
    /// into the current view. That view is either set by the wheel and drag handlers or, when none
    /// is set, fitted to the data.
    /// </summary>
    public enum ViewType { Line, Point, Bar, Spline }

    public class SeriesPoint
    {
        public SeriesPoint(double argument, double[] values)
        {
            NumericalArgument = argument;
            Values = values;
        }

        internal double NumericalArgument { get; }
        internal double[] Values { get; }
    }

    public class SeriesPointCollection : IEnumerable<SeriesPoint>
    {
        private readonly Series owner;
        private readonly List<SeriesPoint> list = new List<SeriesPoint>();

        internal SeriesPointCollection(Series owner)
        {
            this.owner = owner;
        }

        public void Add(SeriesPoint point)
        {
            list.Add(point);
            owner.Changed();
        }

        public IEnumerator<SeriesPoint> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class SeriesViewBase
    {
        private readonly Series owner;
        private Color color;

        internal SeriesViewBase(Series owner)
        {
            this.owner = owner;
        }

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                owner.Changed();
            }
        }
    }

    /// <summary>One curve: its points joined by lines in View.Color.</summary>
    public class Series
    {
        private string name;

        /// <summary>
        /// viewType is ignored, and every series is drawn as a polyline. DevExpress draws Point,
        /// Bar and Spline views as points, bars and curves.
        /// </summary>
        public Series(string name, ViewType viewType)
        {
            this.name = name;
            View = new SeriesViewBase(this);
            Points = new SeriesPointCollection(this);
        }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                Changed();
            }
        }

        public object Tag { get; set; }
        public SeriesViewBase View { get; }
        public SeriesPointCollection Points { get; }

        internal ChartControl Owner { get; set; }

        internal void Changed() => Owner?.Redraw();
    }

    public class SeriesCollection : IEnumerable<Series>
    {
        private readonly ChartControl owner;
        private readonly List<Series> list = new List<Series>();
        private int updating;

        internal SeriesCollection(ChartControl owner)
        {
            this.owner = owner;
        }

        public int Count => list.Count;

        public void Add(Series series)
        {
            series.Owner = owner;
            list.Add(series);
            Changed();
        }

        public void Remove(Series series)
        {
            if (list.Remove(series))
            {
                series.Owner = null;
                Changed();
            }
        }

        public void Clear()
        {
            foreach (Series s in list)
            {
                s.Owner = null;
            }
            list.Clear();
            owner.ResetZoom();
            Changed();
        }

        public void BeginUpdate() => updating++;

        public void EndUpdate()
        {
            if (updating > 0 && --updating == 0)
            {
                Changed();
            }
        }

        internal bool Updating => updating > 0;

        private void Changed() => owner.Redraw();

        /// <summary>Enumerates a copy, so a series may be removed while the loop runs.</summary>
        public IEnumerator<Series> GetEnumerator() => list.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AxisLabel
    {
        private readonly ChartControl owner;
        private string textPattern = string.Empty;

        internal AxisLabel(ChartControl owner)
        {
            this.owner = owner;
        }

        /// <summary>"{V}" stands for the value, e.g. "{V}nm" gives "450nm"; empty shows the value alone.</summary>
        public string TextPattern
        {
            get => textPattern;
            set
            {
                textPattern = value ?? string.Empty;
                owner.Redraw();
            }
        }

        internal string Format(double value)
        {
            string text = value.ToString("0.##", CultureInfo.CurrentCulture);
            // Only the literal "{V}" is replaced. A pattern with a format specifier such as
            // "{V:F2}", which DevExpress formats, is left as written here.
            return string.IsNullOrEmpty(textPattern) ? text : textPattern.Replace("{V}", text);
        }
    }

    public class Axis
    {
        internal Axis(ChartControl owner)
        {
            Label = new AxisLabel(owner);
        }

        public AxisLabel Label { get; }
    }

    public class Diagram
    {
    }

    public class XYDiagram : Diagram
    {
        internal XYDiagram(ChartControl owner)
        {
            AxisX = new Axis(owner);
            AxisY = new Axis(owner);
        }

        public Axis AxisX { get; }
        /// <summary>
        /// AxisY is internal here, while DevExpress exposes it publicly, so callers of this stub
        /// cannot set its label pattern.
        /// </summary>
        internal Axis AxisY { get; }
        public bool EnableAxisXScrolling { get; set; }
        public bool EnableAxisXZooming { get; set; }
        public bool EnableAxisYScrolling { get; set; }
        public bool EnableAxisYZooming { get; set; }
    }

    /// <summary>
    /// Nothing in this stub draws a legend, whatever Visibility holds. DevExpress draws a legend
    /// listing the series.
    /// </summary>
    public class Legend
    {
        public int LegendID { get; set; }
        public DefaultBoolean Visibility { get; set; }
    }

    /// <summary>
    /// Draws the series as lines over axes that fit the data. With zooming enabled the mouse wheel
    /// zooms around the pointer, with scrolling enabled dragging pans; a double-click fits the data again.
    /// </summary>
    public class ChartControl : Control, ISupportInitialize
    {
        private static readonly Color[] Palette = { Color.RoyalBlue, Color.OrangeRed, Color.SeaGreen, Color.DarkOrchid, Color.Goldenrod, Color.Teal };
        private const int MarginLeft = 64, MarginRight = 16, MarginTop = 12, MarginBottom = 28;

        private RectangleF? view;
        private Point dragStart;
        private RectangleF dragView;
        private bool dragging;

        public ChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            Series = new SeriesCollection(this);
            Diagram = new XYDiagram(this);
        }

        public SeriesCollection Series { get; }
        public Diagram Diagram { get; }
        public Legend Legend { get; } = new Legend();

        public Series[] SeriesSerializable
        {
            get => Series.ToArray();
            set
            {
                Series.Clear();
                foreach (Series s in value)
                {
                    Series.Add(s);
                }
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        private XYDiagram XY => (XYDiagram)Diagram;

        internal void Redraw()
        {
            if (Series.Updating)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Invalidate));
            }
            else
            {
                Invalidate();
            }
        }

        /// <summary>Fits the axes to the data again.</summary>
        internal void ResetZoom() => view = null;

        private Rectangle PlotArea => Rectangle.FromLTRB(MarginLeft, MarginTop, Math.Max(MarginLeft + 1, ClientSize.Width - MarginRight), Math.Max(MarginTop + 1, ClientSize.Height - MarginBottom));

        /// <summary>The data range (x: arguments, y: values), a little widened in y; null without points.</summary>
        private RectangleF? DataRange()
        {
            List<SeriesPoint> points = Series.SelectMany(s => s.Points).Where(p => p.Values.Length > 0).ToList();
            if (points.Count == 0)
            {
                return null;
            }
            double minX = points.Min(p => p.NumericalArgument), maxX = points.Max(p => p.NumericalArgument);
            double minY = points.Min(p => p.Values[0]), maxY = points.Max(p => p.Values[0]);
            if (maxX <= minX) { maxX = minX + 1; }
            if (maxY <= minY) { maxY = minY + 1; }
            double padY = (maxY - minY) * 0.05;
            return new RectangleF((float)minX, (float)(minY - padY), (float)(maxX - minX), (float)(maxY - minY + 2 * padY));
        }

        private RectangleF? CurrentView => view ?? DataRange();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle plot = PlotArea;
            g.DrawRectangle(SystemPens.ControlDark, plot);
            RectangleF? current = CurrentView;
            if (current == null)
            {
                return;
            }
            RectangleF v = current.Value;

            foreach (double x in Ticks(v.Left, v.Right, Math.Max(2, plot.Width / 90)))
            {
                float px = plot.Left + (float)((x - v.Left) / v.Width * plot.Width);
                g.DrawLine(Pens.Gainsboro, px, plot.Top, px, plot.Bottom);
                string label = XY.AxisX.Label.Format(x);
                Size size = TextRenderer.MeasureText(label, Font);
                TextRenderer.DrawText(g, label, Font, new Point((int)px - size.Width / 2, plot.Bottom + 4), ForeColor);
            }
            foreach (double y in Ticks(v.Top, v.Bottom, Math.Max(2, plot.Height / 40)))
            {
                float py = plot.Bottom - (float)((y - v.Top) / v.Height * plot.Height);
                g.DrawLine(Pens.Gainsboro, plot.Left, py, plot.Right, py);
                string label = XY.AxisY.Label.Format(y);
                Size size = TextRenderer.MeasureText(label, Font);
                TextRenderer.DrawText(g, label, Font, new Point(plot.Left - size.Width - 4, (int)py - size.Height / 2), ForeColor);
            }

            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int index = 0;
            foreach (Series series in Series)
            {
                PointF[] pts = series.Points.Where(p => p.Values.Length > 0)
                    .Select(p => new PointF(plot.Left + (float)((p.NumericalArgument - v.Left) / v.Width * plot.Width),
                                            plot.Bottom - (float)((p.Values[0] - v.Top) / v.Height * plot.Height)))
                    .ToArray();
                Color color = series.View.Color.IsEmpty ? Palette[index % Palette.Length] : series.View.Color;
                index++;
                if (pts.Length > 1)
                {
                    using (Pen pen = new Pen(color, 1.5f))
                    {
                        g.DrawLines(pen, pts);
                    }
                }
                else if (pts.Length == 1)
                {
                    using (Brush brush = new SolidBrush(color))
                    {
                        g.FillEllipse(brush, pts[0].X - 2, pts[0].Y - 2, 4, 4);
                    }
                }
            }
            g.ResetClip();
        }

        /// <summary>Round tick values (1, 2 or 5 times a power of ten) covering [min, max].</summary>
        private static IEnumerable<double> Ticks(double min, double max, int maxCount)
        {
            double raw = (max - min) / maxCount;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = new[] { 1.0, 2.0, 5.0, 10.0 }.Select(m => m * power).First(s => s >= raw);
            for (double t = Math.Ceiling(min / step) * step; t <= max + step * 1e-9; t += step)
            {
                yield return Math.Abs(t) < step * 1e-9 ? 0 : t;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            RectangleF? current = CurrentView;
            Rectangle plot = PlotArea;
            if (current == null || !plot.Contains(e.Location) || !(XY.EnableAxisXZooming || XY.EnableAxisYZooming))
            {
                return;
            }
            RectangleF v = current.Value;
            float factor = e.Delta > 0 ? 0.8f : 1.25f;
            float fx = (float)(e.X - plot.Left) / plot.Width;
            float fy = (float)(plot.Bottom - e.Y) / plot.Height;
            float left = v.Left, width = v.Width, bottom = v.Top, height = v.Height;
            if (XY.EnableAxisXZooming)
            {
                float ax = v.Left + fx * v.Width;
                width = v.Width * factor;
                left = ax - fx * width;
            }
            if (XY.EnableAxisYZooming)
            {
                float ay = v.Top + fy * v.Height;
                height = v.Height * factor;
                bottom = ay - fy * height;
            }
            view = new RectangleF(left, bottom, width, height);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            RectangleF? current = CurrentView;
            if (e.Button == MouseButtons.Left && current != null && (XY.EnableAxisXScrolling || XY.EnableAxisYScrolling))
            {
                dragging = true;
                dragStart = e.Location;
                dragView = current.Value;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging)
            {
                return;
            }
            Rectangle plot = PlotArea;
            float dx = XY.EnableAxisXScrolling ? (e.X - dragStart.X) * dragView.Width / plot.Width : 0;
            float dy = XY.EnableAxisYScrolling ? (e.Y - dragStart.Y) * dragView.Height / plot.Height : 0;
            view = new RectangleF(dragView.Left - dx, dragView.Top + dy, dragView.Width, dragView.Height);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ResetZoom();
            Invalidate();
        }
    }
}
