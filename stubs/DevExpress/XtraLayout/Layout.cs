// Stand-in for DevExpress.XtraLayout: a layout control placing each item's control under (or beside) its drawn caption.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>Inner spacing of a layout item; note the order: left, right, top, bottom.</summary>
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        internal int Left { get; }
        internal int Right { get; }
        internal int Top { get; }
        internal int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize }

    /// <summary>An item of a layout; Location and Size are in the layout's own (design) coordinates.</summary>
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        private string text;

        public string Name { get; set; }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                Owner?.Invalidate();
            }
        }

        public bool TextVisible { get; set; } = true;
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public string CustomizationFormText { get; set; }

        internal LayoutControl Owner { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public Size MaxSize { get; set; }
        public Size MinSize { get; set; }
        public Utils.Padding Padding { get; set; } = new Utils.Padding(5, 5, 5, 5);
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }
        public Locations TextLocation { get; set; }
        public int TextToControlDistance { get; set; } = 5;

        internal bool ShowsText => TextVisible && !string.IsNullOrEmpty(Text);
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }

    public class LayoutItemCollection : IEnumerable<BaseLayoutItem>
    {
        private readonly List<BaseLayoutItem> list = new List<BaseLayoutItem>();

        public void AddRange(BaseLayoutItem[] items) => list.AddRange(items);

        public IEnumerator<BaseLayoutItem> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutItemCollection Items { get; } = new LayoutItemCollection();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
    }

    public class LayoutCustomizationFormOptions
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>
    /// Places the items of Root top to bottom as the designer put them: each item keeps its design
    /// height and its row, and stretches over the width. Inside an item, the caption (Text) is drawn
    /// above or left of the control, and the control fills the rest less the item's padding.
    /// The layout scrolls when it is taller than the control.
    /// </summary>
    public class LayoutControl : Panel, ISupportInitialize
    {
        private const int Indent = 12;
        private LayoutControlGroup root;

        public LayoutControl()
        {
            base.AutoScroll = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public LayoutControlGroup Root
        {
            get => root;
            set
            {
                root = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// Only stored in this stub, whereas in DevExpress a true value lets the end user open the
        /// layout customization form at run time, and no such form exists here.
        /// </summary>
        public bool AllowCustomization { get; set; }

        /// <summary>The layout scrolls by itself; the designer's value is only kept.</summary>
        public new bool AutoScroll { get; set; }

        public LayoutCustomizationFormOptions OptionsCustomizationForm { get; } = new LayoutCustomizationFormOptions();

        /// <summary>
        /// Empty in this stub, so setting Root before EndInit already lays the items out, whereas
        /// DevExpress holds back layout updates between BeginInit and EndInit.
        /// </summary>
        public void BeginInit() { }

        public void EndInit()
        {
            PerformLayout();
        }

        private IEnumerable<BaseLayoutItem> Items => root == null ? Enumerable.Empty<BaseLayoutItem>() : root.Items.OrderBy(i => i.Location.Y).ThenBy(i => i.Location.X);

        /// <summary>Where an item lies now: its design place, stretched to the present width.</summary>
        private Rectangle ItemBounds(BaseLayoutItem item)
        {
            int designWidth = root.Size.Width - 2 * Indent;
            int width = ClientSize.Width - 2 * Indent;
            int x = designWidth > 0 ? item.Location.X * width / designWidth : item.Location.X;
            int w = designWidth > 0 ? item.Size.Width * width / designWidth : item.Size.Width;
            return new Rectangle(Indent + x + AutoScrollPosition.X, Indent + item.Location.Y + AutoScrollPosition.Y, Math.Max(0, w), item.Size.Height);
        }

        private static Rectangle TextBounds(LayoutControlItem item, Rectangle inner)
        {
            return item.TextLocation == Locations.Top
                ? new Rectangle(inner.X, inner.Y, inner.Width, item.TextSize.Height)
                : new Rectangle(inner.X, inner.Y, item.TextSize.Width, inner.Height);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (root == null)
            {
                return;
            }
            int bottom = 0;
            foreach (BaseLayoutItem baseItem in Items)
            {
                baseItem.Owner = this;
                if (!(baseItem is EmptySpaceItem))
                {
                    bottom = Math.Max(bottom, baseItem.Location.Y + baseItem.Size.Height);
                }
                if (!(baseItem is LayoutControlItem item) || item.Control == null)
                {
                    continue;
                }
                Rectangle bounds = ItemBounds(item);
                Rectangle inner = Rectangle.FromLTRB(bounds.Left + item.Padding.Left, bounds.Top + item.Padding.Top,
                    bounds.Right - item.Padding.Right, bounds.Bottom - item.Padding.Bottom);
                if (item.ShowsText)
                {
                    if (item.TextLocation == Locations.Top)
                    {
                        int skip = item.TextSize.Height + item.TextToControlDistance;
                        inner = Rectangle.FromLTRB(inner.Left, inner.Top + skip, inner.Right, inner.Bottom);
                    }
                    else
                    {
                        int skip = item.TextSize.Width + item.TextToControlDistance;
                        inner = Rectangle.FromLTRB(inner.Left + skip, inner.Top, inner.Right, inner.Bottom);
                    }
                }
                item.Control.Bounds = new Rectangle(inner.Location, new Size(Math.Max(0, inner.Width), Math.Max(0, inner.Height)));
            }
            AutoScrollMinSize = new Size(0, bottom + 2 * Indent);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (root == null)
            {
                return;
            }
            foreach (LayoutControlItem item in Items.OfType<LayoutControlItem>().Where(i => i.ShowsText))
            {
                Rectangle bounds = ItemBounds(item);
                Rectangle inner = Rectangle.FromLTRB(bounds.Left + item.Padding.Left, bounds.Top + item.Padding.Top,
                    bounds.Right - item.Padding.Right, bounds.Bottom - item.Padding.Bottom);
                TextRenderer.DrawText(e.Graphics, item.Text, Font, TextBounds(item, inner), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }
    }
}
