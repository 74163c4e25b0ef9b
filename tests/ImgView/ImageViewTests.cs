/*
 * Drives an ImageView through its protected mouse handlers. It checks that a drag with the
 * rectangle tool and a click with the point tool raise start and end selection events, with
 * coordinates converted to image pixels. The nested subclass makes those handlers callable from
 * the test.
 */
using ImgView;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Tests.ImgView
{
    public class ImageViewTests
    {
        /// <summary>
        /// Drives the view through its own mouse handlers.
        /// </summary>
        private class MouseImageView : ImageView
        {
            public void Drag(Point from, Point to)
            {
                // A left-button press, a move halfway, a move to the end point and a release.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, (from.X + to.X) / 2, (from.Y + to.Y) / 2, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        [UiFact]
        public void DragGivesRectangleAndClickGivesPointInImagePixels()
        {
            // A 400x200 image in a 300x100 view: scale 0.5, drawn from x = 50.
            using (var image = new Bitmap(400, 200))
            using (var view = new MouseImageView { Size = new Size(300, 100) })
            {
                view.SetImage(image);
                var started = new List<(SelectionType, object)>();
                var ended = new List<(SelectionType, object)>();
                view.AddSelectionEvent += (t, v) =>
                {
                    // Recolours the new selection; the end event must report the same object with
                    // that colour.
                    started.Add((t, v));
                    ((SelectionInfo)v).SelectionColor = Color.Lime;
                };
                view.AddSelectionEndEvent += (t, v) => ended.Add((t, v));

                view.Tool = SelectionType.Rectangular;
                view.Drag(new Point(110, 50), new Point(70, 10));
                view.Tool = SelectionType.Point;
                // A drag of zero length with the point tool acts as a click.
                view.Drag(new Point(150, 60), new Point(150, 60));

                Assert.Equal(2, started.Count);
                Assert.Equal(2, ended.Count);
                Assert.Equal(SelectionType.Rectangular, ended[0].Item1);
                var rect = Assert.IsType<RectangularSelection>(ended[0].Item2);
                Assert.Same(started[0].Item2, rect);
                // Image coordinates are (view − offset) × 2: x runs from (70−50)×2 = 40 to
                // (110−50)×2 = 120, y from 20 to 100, and both ends count, giving 81 × 81.
                Assert.Equal(new Rectangle(40, 20, 81, 81), rect.AbsoluteRectangle);
                Assert.Equal(Color.Lime, rect.SelectionColor);

                Assert.Equal(SelectionType.Point, ended[1].Item1);
                var point = Assert.IsType<PointSelection>(ended[1].Item2);
                // (150 − 50) × 2 = 200 and 60 × 2 = 120.
                Assert.Equal(new Point(200, 120), point.AbsolutePoint);
                // Each selection gets its own Guid.
                Assert.NotEqual(rect.Guid, point.Guid);
            }
        }
    }
}
