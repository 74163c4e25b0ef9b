// Stand-in for DevExpress.XtraEditors TextEdit, ButtonEdit and ComboBoxEdit, built on a TextBox with buttons beside it.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : BaseEdit
    {
        protected readonly TextBox box = new TextBox();
        private bool showingNullText;
        private bool updatingBox;

        public TextEdit() : this(new RepositoryItemTextEdit())
        {
        }

        internal TextEdit(RepositoryItemTextEdit properties) : base(properties)
        {
            box.BorderStyle = BorderStyle.FixedSingle;
            box.TextChanged += Box_TextChanged;
            box.Enter += (s, e) => { if (showingNullText && !box.ReadOnly) { ShowText(string.Empty, false); } };
            box.Leave += (s, e) => RefreshDisplay();
            box.MouseDown += (s, e) => OnBoxMouseDown();
            Controls.Add(box);
            Size = new Size(100, 24);
            RefreshDisplay();
        }

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        /// <summary>The value as text: a decimal 500 reads "500", no value reads "".</summary>
        public override string Text
        {
            get => EditValue == null || EditValue is DBNull ? string.Empty : Convert.ToString(EditValue);
            set => EditValue = value;
        }

        private void Box_TextChanged(object sender, EventArgs e)
        {
            if (updatingBox || showingNullText)
            {
                return;
            }
            ChangeEditValue(box.Text, false);
        }

        internal virtual void OnBoxMouseDown() { }

        /// <summary>Whether the text box takes typing.</summary>
        internal virtual bool TextEditable => !Properties.ReadOnly;

        internal override void RefreshDisplay()
        {
            box.ReadOnly = !TextEditable;
            bool empty = EditValue == null || EditValue is DBNull;
            if (empty && !(box.Focused && TextEditable))
            {
                ShowText(Properties.NullText ?? string.Empty, true);
            }
            else if (box.Text != Text || showingNullText)
            {
                ShowText(Text, false);
            }
            PerformLayout();
        }

        private void ShowText(string text, bool isNullText)
        {
            updatingBox = true;
            showingNullText = isNullText;
            box.ForeColor = isNullText ? SystemColors.GrayText : SystemColors.WindowText;
            box.Text = text;
            updatingBox = false;
        }

        /// <summary>Room kept free at the right for buttons.</summary>
        internal virtual int ButtonsWidth => 0;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int width = Math.Max(0, ClientSize.Width - ButtonsWidth);
            box.SetBounds(0, Math.Max(0, (ClientSize.Height - box.Height) / 2), width, box.Height);
        }
    }

    public class ButtonEdit : TextEdit
    {
        private readonly Panel buttonPanel = new Panel();

        public ButtonEdit() : this(new RepositoryItemButtonEdit())
        {
        }

        internal ButtonEdit(RepositoryItemButtonEdit properties) : base(properties)
        {
            Controls.Add(buttonPanel);
            BuildButtons();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public event ButtonPressedEventHandler ButtonClick;

        internal override bool TextEditable => base.TextEditable && Properties.TextEditStyle == TextEditStyles.Standard;

        internal override void OnPropertiesChanged()
        {
            BuildButtons();
            base.OnPropertiesChanged();
        }

        private void BuildButtons()
        {
            buttonPanel.Controls.Clear();
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                if (!editorButton.Visible)
                {
                    continue;
                }
                EditorButton captured = editorButton;
                // Each button is a flat Windows Forms button captioned with its DisplayText.
                // DevExpress draws editor buttons itself, with a glyph chosen by the button's
                // Kind.
                Button button = new Button
                {
                    Text = editorButton.DisplayText,
                    Enabled = editorButton.Enabled,
                    FlatStyle = FlatStyle.Flat,
                    TabStop = false,
                    Dock = DockStyle.Left
                };
                button.Click += (s, e) => OnButtonPressed(captured);
                buttonPanel.Controls.Add(button);
                button.BringToFront();
            }
            PerformLayout();
        }

        internal virtual void OnButtonPressed(EditorButton button)
        {
            ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
        }

        internal override int ButtonsWidth => buttonPanel.Controls.Count * ButtonSize;

        private int ButtonSize => Math.Max(16, Math.Min(ClientSize.Height, 28));

        internal override void RefreshDisplay()
        {
            // A combo box still shows its text when the editor part is hidden; it just cannot be typed in.
            box.Visible = Properties.TextEditStyle != TextEditStyles.HideTextEditor || this is ComboBoxEdit;
            base.RefreshDisplay();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            foreach (Control button in buttonPanel.Controls)
            {
                button.Width = ButtonSize;
            }
            buttonPanel.SetBounds(ClientSize.Width - ButtonsWidth, Math.Max(0, (ClientSize.Height - ButtonSize) / 2), ButtonsWidth, ButtonSize);
        }
    }

    /// <summary>
    /// A drop-down list: EditValue is the chosen item (or any value), SelectedIndex is its place in
    /// Properties.Items. SelectedIndexChanged follows every value change that moves the index.
    /// </summary>
    public class ComboBoxEdit : ButtonEdit
    {
        public ComboBoxEdit() : this(new RepositoryItemComboBox())
        {
        }

        internal ComboBoxEdit(RepositoryItemComboBox properties) : base(properties)
        {
        }

        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get => Properties.Items.IndexOf(EditValue);
            set
            {
                if (value == SelectedIndex)
                {
                    return;
                }
                EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
            }
        }

        private int indexBefore = -1;

        internal override void BeforeValueStored()
        {
            indexBefore = SelectedIndex;
        }

        internal override void OnEditValueChanged(object oldValue)
        {
            if (SelectedIndex != indexBefore)
            {
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override void OnButtonPressed(EditorButton button)
        {
            if (button.Kind == ButtonPredefines.Combo)
            {
                ShowPopup();
            }
            base.OnButtonPressed(button);
        }

        internal override void OnBoxMouseDown()
        {
            if (!TextEditable)
            {
                ShowPopup();
            }
        }

        private void ShowPopup()
        {
            if (!Enabled || Properties.ReadOnly)
            {
                return;
            }
            // The list opens as a context menu of the items, with the current one checked and at
            // least as wide as the editor. DevExpress opens its own drop-down list window instead.
            ContextMenuStrip menu = new ContextMenuStrip();
            int current = SelectedIndex;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                ToolStripMenuItem item = new ToolStripMenuItem(Convert.ToString(Properties.Items[i])) { Checked = i == current };
                item.Click += (s, e) => SelectedIndex = index;
                menu.Items.Add(item);
            }
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.MinimumSize = new Size(Width, 0);
            menu.Show(this, new Point(0, Height));
        }
    }
}
