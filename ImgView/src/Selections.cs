using System.Drawing;

namespace ImgView
{
    public enum SelectionType
    {
        Rectangular,
        Point,
        None
    }

    /// <summary>
    /// Raised with the selection's type and the selection (a <see cref="SelectionInfo"/>).
    /// </summary>
    public delegate void SelectionEventHandler(SelectionType type, object value);

    public abstract class SelectionInfo
    {
        public Color SelectionColor { get; set; } = Color.Red;

        public string Guid { get; } = System.Guid.NewGuid().ToString();
    }

    public class PointSelection : SelectionInfo
    {
        /// <summary>
        /// 图像像素坐标
        /// </summary>
        public Point AbsolutePoint { get; set; }
    }

    public class RectangularSelection : SelectionInfo
    {
        /// <summary>
        /// 图像像素坐标，含两角的像素
        /// </summary>
        public Rectangle AbsoluteRectangle { get; set; }
    }
}
