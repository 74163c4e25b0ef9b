/*
 * A user control that puts a tool strip above an ImageView and passes images, selection edits and
 * selection events through to it. The three buttons set the view's Tool, and SelectTool keeps
 * exactly one of them checked so that the strip matches the tool the mouse draws.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ImgView
{
    /// <summary>
    /// The image view with a tool bar to choose the selection to draw (none, point or rectangle).
    /// </summary>
    public class ImageViewWithTools : UserControl
    {
        /// <summary>
        /// Public, so callers can reach view members that are not passed through here, such as
        /// RemoveOtherSelection.
        /// </summary>
        public ImageView imageView;
        private readonly ToolStrip toolStrip;
        private readonly ToolStripButton btnNone, btnPoint, btnRectangle;

        public event SelectionEventHandler AddSelectionEvent
        {
            // Handlers are attached directly to the inner view's event, so they run when the view
            // raises it.
            add => imageView.AddSelectionEvent += value;
            remove => imageView.AddSelectionEvent -= value;
        }

        public event SelectionEventHandler AddSelectionEndEvent
        {
            add => imageView.AddSelectionEndEvent += value;
            remove => imageView.AddSelectionEndEvent -= value;
        }

        public ImageViewWithTools()
        {
            imageView = new ImageView { Dock = DockStyle.Fill };
            // Starts checked to match ImageView's default Tool of None.
            btnNone = new ToolStripButton("无") { Checked = true, ToolTipText = "不选择" };
            btnPoint = new ToolStripButton("点") { ToolTipText = "点选" };
            btnRectangle = new ToolStripButton("矩形") { ToolTipText = "矩形框选" };
            btnNone.Click += (s, e) => SelectTool(SelectionType.None);
            btnPoint.Click += (s, e) => SelectTool(SelectionType.Point);
            btnRectangle.Click += (s, e) => SelectTool(SelectionType.Rectangular);
            toolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            toolStrip.Items.AddRange(new ToolStripItem[] { btnNone, btnPoint, btnRectangle });
            // Docking lays out the last-added control first, so the strip added afterwards takes
            // the top edge and the view fills the space below it.
            Controls.Add(imageView);
            Controls.Add(toolStrip);
        }

        private void SelectTool(SelectionType type)
        {
            imageView.Tool = type;
            // Each button is set from the same comparison, so choosing one unchecks the other two.
            btnNone.Checked = type == SelectionType.None;
            btnPoint.Checked = type == SelectionType.Point;
            btnRectangle.Checked = type == SelectionType.Rectangular;
        }

        public void SetImage(Bitmap bitmap) => imageView.SetImage(bitmap);

        public void ClearSelections() => imageView.ClearSelections();

        public void RemoveSelection(string guid) => imageView.RemoveSelection(guid);

        public void SetSelectionColor(string guid, Color color) => imageView.SetSelectionColor(guid, color);
    }
}
