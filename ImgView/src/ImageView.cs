/*
 * Displays a bitmap scaled uniformly to fit the control and centred in it, and turns left-button
 * drags into point or rectangle selections stored in image pixel coordinates. GetImageBounds
 * yields the drawn rectangle and scale. ToImagePoint maps mouse positions back through them, and
 * OnPaint maps selections forward through the same values, so stored selections stay on their
 * pixels when the control resizes. A mouse-down adds the new selection to the list and raises
 * AddSelectionEvent, mouse moves stretch a rectangle, and mouse-up sets its final corner and
 * raises AddSelectionEndEvent. The drawing field carries the selection between these three
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ImgView
{
    /// <summary>
    /// Shows a bitmap scaled into its bounds (aspect kept, centred) and lets the user draw point or
    /// rectangle selections on it, in image pixels.
    /// </summary>
    public class ImageView : Control
    {
        /// <summary>
        /// May be null; GetImageBounds then returns an empty rectangle, so painting shows only the
        /// background and mouse-downs are ignored.
        /// </summary>
        private Bitmap image;
        /// <summary>
        /// Painted in list order, so later selections draw over earlier ones; the selection being
        /// drawn is already in here.
        /// </summary>
        private readonly List<SelectionInfo> selections = new List<SelectionInfo>();
        /// <summary>
        /// Set from a left mouse-down that started a selection until the matching left mouse-up or
        /// ClearSelections; while set, no new selection can start.
        /// </summary>
        private SelectionInfo drawing;
        /// <summary>
        /// The image pixel under the mouse-down, kept as the fixed corner while a rectangle is
        /// dragged.
        /// </summary>
        private Point dragStart;

        /// <summary>
        /// Raised when the user starts a selection (mouse down).
        /// </summary>
        public event SelectionEventHandler AddSelectionEvent;

        /// <summary>
        /// Raised when the user finishes a selection (mouse up).
        /// </summary>
        public event SelectionEventHandler AddSelectionEndEvent;

        /// <summary>
        /// The selection the mouse draws.
        /// </summary>
        public SelectionType Tool { get; set; } = SelectionType.None;

        public ImageView()
        {
            // Every Invalidate during a drag repaints the whole image, so double buffering keeps
            // this from flickering.
            DoubleBuffered = true;
            // Bounds and scale depend on ClientSize, so a resize must repaint everything.
            ResizeRedraw = true;
            BackColor = Color.Black;
        }

        public void SetImage(Bitmap bitmap)
        {
            // Existing selections are kept and are read in the new image's pixel coordinates.
            image = bitmap;
            Invalidate();
        }

        public void ClearSelections()
        {
            selections.Clear();
            // With drawing cleared, a drag in progress stops updating and its mouse-up raises no
            // end event.
            drawing = null;
            Invalidate();
        }

        public void RemoveSelection(string guid)
        {
            // Removes every selection with that guid; an unknown guid leaves the list unchanged.
            selections.RemoveAll(s => s.Guid == guid);
            Invalidate();
        }

        /// <summary>
        /// Keeps only the selection with the given guid.
        /// </summary>
        public void RemoveOtherSelection(string guid)
        {
            // If no selection has this guid, every selection is removed.
            selections.RemoveAll(s => s.Guid != guid);
            Invalidate();
        }

        public void SetSelectionColor(string guid, Color color)
        {
            foreach (var selection in selections)
            {
                // Each selection gets its own guid when it is created, so an unknown guid changes
                // nothing.
                if (selection.Guid == guid) selection.SelectionColor = color;
            }
            Invalidate();
        }

        /// <summary>
        /// Where the image is drawn in client coordinates, and its scale.
        /// </summary>
        private RectangleF GetImageBounds(out float scale)
        {
            scale = 0;
            // A minimized or zero-size control gives an empty rectangle and scale 0.
            if (image == null || ClientSize.Width <= 0 || ClientSize.Height <= 0) return RectangleF.Empty;
            // The smaller ratio makes the whole image fit. Example: client 400×300 and image
            // 800×400 give ratios 0.5 and 0.75, so scale 0.5 and the image is drawn 400×200 at (0,
            // 50).
            scale = Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height);
            float w = image.Width * scale, h = image.Height * scale;
            return new RectangleF((ClientSize.Width - w) / 2, (ClientSize.Height - h) / 2, w, h);
        }

        private Point ToImagePoint(Point client)
        {
            var bounds = GetImageBounds(out float scale);
            // Floor maps every client point inside a drawn pixel to that pixel; with scale 0.5 and
            // X offset 0, client x 101 becomes 202.
            int x = (int)Math.Floor((client.X - bounds.X) / scale);
            int y = (int)Math.Floor((client.Y - bounds.Y) / scale);
            // Clamping keeps drag points on the image when the mouse leaves the drawn area, e.g. x
            // -3 becomes 0 and x 900 on an 800-wide image becomes 799.
            return new Point(Math.Max(0, Math.Min(image.Width - 1, x)), Math.Max(0, Math.Min(image.Height - 1, y)));
        }

        private static Rectangle Span(Point a, Point b)
        {
            // Both corner pixels are included, so right and bottom get +1: (5,2) and (3,4) give X
            // 3, Y 2, width 3, height 3, and a single point gives a 1×1 rectangle.
            return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X) + 1, Math.Max(a.Y, b.Y) + 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only a left click with a tool chosen, and never while a selection is still being
            // drawn.
            if (e.Button != MouseButtons.Left || Tool == SelectionType.None || drawing != null) return;
            // Clicks in the letterbox margins are ignored.
            if (!GetImageBounds(out _).Contains(e.Location)) return;

            dragStart = ToImagePoint(e.Location);
            if (Tool == SelectionType.Point)
                drawing = new PointSelection { AbsolutePoint = dragStart };
            else
                drawing = new RectangularSelection { AbsoluteRectangle = Span(dragStart, dragStart) };
            // Added before the event is raised, so handlers find it in the list and it paints
            // during the drag.
            selections.Add(drawing);
            // The current Tool is passed as the type.
            AddSelectionEvent?.Invoke(Tool, drawing);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only rectangles follow the mouse; a point keeps its mouse-down pixel.
            if (drawing is RectangularSelection rect)
            {
                rect.AbsoluteRectangle = Span(dragStart, ToImagePoint(e.Location));
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (drawing == null || e.Button != MouseButtons.Left) return;
            var done = drawing;
            // Cleared before the event so that the next mouse-down can start a new selection.
            drawing = null;
            // The type comes from the selection's class, not from Tool, which may have changed
            // during the drag.
            var type = SelectionType.Point;
            if (done is RectangularSelection rect)
            {
                // The final corner comes from the mouse-up position, even when there was no move.
                rect.AbsoluteRectangle = Span(dragStart, ToImagePoint(e.Location));
                type = SelectionType.Rectangular;
            }
            Invalidate();
            AddSelectionEndEvent?.Invoke(type, done);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bounds = GetImageBounds(out float scale);
            if (bounds.IsEmpty) return;
            e.Graphics.DrawImage(image, bounds);
            foreach (var selection in selections)
            {
                // A 2-pixel pen per selection, disposed after that selection is drawn.
                using (var pen = new Pen(selection.SelectionColor, 2))
                {
                    if (selection is RectangularSelection rect)
                    {
                        var r = rect.AbsoluteRectangle;
                        // Because Span's width includes the last pixel, the outline encloses both
                        // corner pixels on screen.
                        e.Graphics.DrawRectangle(pen, bounds.X + r.X * scale, bounds.Y + r.Y * scale, r.Width * scale, r.Height * scale);
                    }
                    else if (selection is PointSelection point)
                    {
                        // +0.5 centres the cross on the pixel: with scale 2 and bounds X 10, pixel
                        // x 3 gives 10 + 3.5 × 2 = 17.
                        float x = bounds.X + (point.AbsolutePoint.X + 0.5f) * scale;
                        float y = bounds.Y + (point.AbsolutePoint.Y + 0.5f) * scale;
                        // The cross arms are a fixed 6 screen pixels long, whatever the scale.
                        e.Graphics.DrawLine(pen, x - 6, y, x + 6, y);
                        e.Graphics.DrawLine(pen, x, y - 6, x, y + 6);
                    }
                }
            }
        }
    }
}
