// Stand-in for DevExpress.Utils: appearance objects, alignment enums and key shortcuts (looks only).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum Locations { Default, Left, Top, Right, Bottom }

    public enum WordWrap { Default, Wrap, NoWrap }

    public enum ToolTipAnchor { Default, Object, Cursor }

    public class KeyShortcut
    {
        /// <summary>
        /// In this stub the key is ignored, unlike DevExpress, where KeyShortcut keeps it as its
        /// Key.
        /// </summary>
        public KeyShortcut(Keys key)
        {
        }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }
}
