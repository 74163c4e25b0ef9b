// Stand-in for DevExpress.Utils.Layout.StackPanel: a panel that lines its children up in a row.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public enum StackPanelLayoutDirection { LeftToRight, RightToLeft, TopDown, BottomUp }

    public class StackPanel : Panel, ISupportInitialize
    {
        private StackPanelLayoutDirection layoutDirection;

        public StackPanelLayoutDirection LayoutDirection
        {
            get => layoutDirection;
            set { layoutDirection = value; PerformLayout(); }
        }

        /// <summary>
        /// This stub only stores the value, and the layout below ignores it; in DevExpress it makes
        /// the panel use skin-defined indents between children.
        /// </summary>
        public bool UseSkinIndents { get; set; }

        public void BeginInit() { }

        public void EndInit() { PerformLayout(); }

        /// <summary>
        /// Visible children are placed one after another in Controls order, each vertically (or
        /// horizontally) centred; RightToLeft starts at the right edge, so the first child is rightmost.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Rectangle area = DisplayRectangle;
            bool horizontal = layoutDirection == StackPanelLayoutDirection.LeftToRight || layoutDirection == StackPanelLayoutDirection.RightToLeft;
            int pos = layoutDirection == StackPanelLayoutDirection.RightToLeft ? area.Right
                : layoutDirection == StackPanelLayoutDirection.BottomUp ? area.Bottom
                : horizontal ? area.Left : area.Top;

            foreach (Control child in Controls)
            {
                if (!child.Visible)
                {
                    continue;
                }
                Padding m = child.Margin;
                switch (layoutDirection)
                {
                    case StackPanelLayoutDirection.RightToLeft:
                        pos -= m.Right + child.Width;
                        child.Location = new Point(pos, area.Top + (area.Height - child.Height) / 2);
                        pos -= m.Left;
                        break;
                    case StackPanelLayoutDirection.LeftToRight:
                        pos += m.Left;
                        child.Location = new Point(pos, area.Top + (area.Height - child.Height) / 2);
                        pos += child.Width + m.Right;
                        break;
                    case StackPanelLayoutDirection.BottomUp:
                        pos -= m.Bottom + child.Height;
                        child.Location = new Point(area.Left + (area.Width - child.Width) / 2, pos);
                        pos -= m.Top;
                        break;
                    default:
                        pos += m.Top;
                        child.Location = new Point(area.Left + (area.Width - child.Width) / 2, pos);
                        pos += child.Height + m.Bottom;
                        break;
                }
            }
        }
    }
}
