// Stand-in for DevExpress.XtraEditors forms, buttons, labels and panels (plain WinForms controls plus the looks they are given).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
            if (WindowsFormsSettings.DefaultFont != null)
            {
                Font = WindowsFormsSettings.DefaultFont;
            }
        }

        /// <summary>
        /// This Appearance is only kept and is never applied to the form in this stub, unlike
        /// DevExpress, which paints the form with it. The same holds for the Appearance of
        /// SimpleButton and LabelControl.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public FormIconOptions IconOptions { get; }
    }

    public class FormIconOptions
    {
        private readonly Form form;

        internal FormIconOptions(Form form)
        {
            this.form = form;
        }

        /// <summary>
        /// The image is only stored here and never becomes the window's icon, whereas in DevExpress
        /// IconOptions.Image sets the form's icon.
        /// </summary>
        public Image Image { get; set; }

        public bool ShowIcon
        {
            get => form.ShowIcon;
            set => form.ShowIcon = value;
        }
    }

    public class XtraUserControl : UserControl
    {
    }

    public class SimpleButton : Button
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>
    /// A button that stays pressed. Buttons with the same GroupIndex (0 or more) under one parent
    /// exclude each other: checking one unchecks the others, and clicking the checked one keeps it.
    /// </summary>
    public class CheckButton : SimpleButton
    {
        private bool isChecked;

        public int GroupIndex { get; set; } = -1;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                Invalidate();
                if (value && GroupIndex >= 0 && Parent != null)
                {
                    foreach (Control sibling in Parent.Controls)
                    {
                        if (sibling != this && sibling is CheckButton other && other.GroupIndex == GroupIndex)
                        {
                            other.Checked = false;
                        }
                    }
                }
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CheckedChanged;

        protected override void OnClick(EventArgs e)
        {
            Checked = GroupIndex >= 0 || !Checked;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (isChecked)
            {
                Rectangle r = ClientRectangle;
                r.Inflate(-2, -2);
                using (Pen pen = new Pen(SystemColors.Highlight, 2))
                {
                    pevent.Graphics.DrawRectangle(pen, r);
                }
            }
        }
    }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum LabelLineOrientation { Default, Horizontal, Vertical }

    /// <summary>A label that sizes itself to its text unless AutoSizeMode says otherwise, and can draw a dividing line.</summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode;
        private bool lineVisible;

        public LabelControl()
        {
            AutoSize = true;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set
            {
                autoSizeMode = value;
                // Vertical turns AutoSize off in this stub, so the label keeps its size. In
                // DevExpress, Vertical keeps the width and grows the height to fit wrapped text.
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
            }
        }

        public new BorderStyles BorderStyle { get; set; }

        public bool LineVisible
        {
            get => lineVisible;
            set { lineVisible = value; Invalidate(); }
        }

        public LabelLineOrientation LineOrientation { get; set; }

        public object StyleController { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (lineVisible)
            {
                int textWidth = string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, Font).Width + 4;
                int y = ClientSize.Height / 2;
                e.Graphics.DrawLine(SystemPens.ControlDark, textWidth, y, ClientSize.Width, y);
            }
        }
    }

    public class HyperlinkLabelControl : LabelControl
    {
        public HyperlinkLabelControl()
        {
            ForeColor = Color.RoyalBlue;
            Cursor = Cursors.Hand;
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }
    }

    public class SidePanel : Panel
    {
        public int BorderThickness { get; set; }
    }

    public class GroupControl : GroupBox
    {
        public BaseButtonCollection CustomHeaderButtons { get; } = new BaseButtonCollection();
    }

    /// <summary>Bounds is where the button is drawn (in the grid's coordinates); a handler may change Button.Caption.</summary>
    public class CustomDrawButtonEventArgs : EventArgs
    {
        public CustomDrawButtonEventArgs(Rectangle bounds, EditorButton button)
        {
            Bounds = bounds;
            Button = button;
        }

        public Rectangle Bounds { get; }
        public EditorButton Button { get; }
    }
}

namespace DevExpress.XtraEditors.ButtonPanel
{
    /// <summary>Header buttons of a panel or group box (none are made by the designers here).</summary>
    public class BaseButtonCollection : System.Collections.ObjectModel.Collection<object>
    {
    }
}

namespace DevExpress.XtraEditors.ButtonsPanelControl
{
    public class GroupBoxButton
    {
        public string Caption { get; set; }
    }
}

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
    }
}
