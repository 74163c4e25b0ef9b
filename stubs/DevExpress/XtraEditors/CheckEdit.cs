// Stand-in for DevExpress.XtraEditors CheckEdit, RadioGroup and ProgressBarControl.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A check box whose EditValue is a bool. Changing Checked (by a click or by code) raises
    /// EditValueChanging with the old and new bool, then EditValueChanged, then CheckedChanged.
    /// </summary>
    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox box = new CheckBox { AutoCheck = false, Dock = DockStyle.Fill };

        public CheckEdit() : this(new RepositoryItemCheckEdit())
        {
        }

        internal CheckEdit(RepositoryItemCheckEdit properties) : base(properties)
        {
            LoadValue(false);
            box.Click += (s, e) => { if (!Properties.ReadOnly) { Checked = !Checked; } };
            Controls.Add(box);
            Size = new Size(100, 20);
            RefreshDisplay();
        }

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        public bool Checked
        {
            // Only a stored bool true reads as checked here, and any other EditValue reads as
            // unchecked; DevExpress instead compares EditValue with Properties.ValueChecked and
            // ValueUnchecked and also has an indeterminate state.
            get => EditValue is bool b && b;
            set => EditValue = value;
        }

        /// <summary>The text shown beside the box is the caption of its properties.</summary>
        public override string Text
        {
            get => Properties.Caption;
            set => Properties.Caption = value;
        }

        public event EventHandler CheckedChanged;

        internal override void OnEditValueChanged(object oldValue)
        {
            Properties.RaiseCheckedChanged(this, EventArgs.Empty);
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        internal override void RefreshDisplay()
        {
            box.Checked = Checked;
            box.Text = Properties.Caption;
        }
    }

    /// <summary>
    /// Radio buttons for Properties.Items. SelectedIndex is kept on its own, so items whose values
    /// are all null can still be told apart; EditValue is the value of the selected item.
    /// </summary>
    public class RadioGroup : BaseEdit
    {
        private readonly List<RadioButton> buttons = new List<RadioButton>();
        private int selectedIndex = -1;
        private int pendingIndex = -2;

        public RadioGroup() : this(new RepositoryItemRadioGroup())
        {
        }

        internal RadioGroup(RepositoryItemRadioGroup properties) : base(properties)
        {
            Size = new Size(200, 60);
        }

        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value == selectedIndex || value >= Properties.Items.Count)
                {
                    return;
                }
                pendingIndex = value;
                ChangeEditValue(value >= 0 ? Properties.Items[value].Value : null, true);
                pendingIndex = -2;
            }
        }

        internal override void OnValueStored(object value)
        {
            selectedIndex = pendingIndex != -2 ? pendingIndex : Properties.Items.IndexOfValue(value);
        }

        internal override void OnPropertiesChanged()
        {
            // Items added after the value was set (as the designer does) find their selected one here.
            if (selectedIndex < 0 || selectedIndex >= Properties.Items.Count)
            {
                selectedIndex = Properties.Items.IndexOfValue(EditValue);
            }
            BuildButtons();
            base.OnPropertiesChanged();
        }

        private void BuildButtons()
        {
            if (buttons.Count == Properties.Items.Count)
            {
                return;
            }
            foreach (RadioButton rb in buttons)
            {
                Controls.Remove(rb);
                rb.Dispose();
            }
            buttons.Clear();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                RadioButton rb = new RadioButton { AutoCheck = false };
                rb.Click += (s, e) => { if (!Properties.ReadOnly) { SelectedIndex = index; } };
                buttons.Add(rb);
                Controls.Add(rb);
            }
            PerformLayout();
        }

        internal override void RefreshDisplay()
        {
            for (int i = 0; i < buttons.Count && i < Properties.Items.Count; i++)
            {
                buttons[i].Text = Properties.Items[i].Description;
                buttons[i].Checked = i == selectedIndex;
            }
        }

        /// <summary>Columns 0 puts all items in one row; otherwise they fill that many columns row by row.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (buttons.Count == 0)
            {
                return;
            }
            int columns = Properties.Columns > 0 ? Properties.Columns : buttons.Count;
            int rows = (buttons.Count + columns - 1) / columns;
            int cellWidth = ClientSize.Width / columns;
            int cellHeight = ClientSize.Height / rows;
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].SetBounds((i % columns) * cellWidth + 4, (i / columns) * cellHeight, cellWidth - 4, cellHeight);
            }
        }
    }

    /// <summary>A bar filled to EditValue percent; ShowTitle writes the percentage on it.</summary>
    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl() : base(new RepositoryItemProgressBar())
        {
            LoadValue(0);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

        internal override void RefreshDisplay() => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The fill always spans 0 to 100 in this stub: EditValue is clamped to that range, so
            // 150 draws a full bar and -20 an empty one. DevExpress scales EditValue between
            // Properties.Minimum and Properties.Maximum.
            int percent = Math.Max(0, Math.Min(100, EditValue == null ? 0 : Convert.ToInt32(EditValue)));
            Rectangle r = ClientRectangle;
            r.Width--;
            r.Height--;
            e.Graphics.FillRectangle(SystemBrushes.Window, r);
            Color fill = Properties.StartColor.IsEmpty ? SystemColors.Highlight : Properties.StartColor;
            using (Brush brush = new SolidBrush(fill))
            {
                e.Graphics.FillRectangle(brush, r.X + 1, r.Y + 1, (r.Width - 1) * percent / 100, r.Height - 1);
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
            if (Properties.ShowTitle)
            {
                TextRenderer.DrawText(e.Graphics, percent + "%", Font, ClientRectangle, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
