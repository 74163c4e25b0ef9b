// Stand-in for DevExpress.XtraEditors.Repository: the settings objects ("Properties") that editors, bars and grid columns share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Settings of one kind of editor. An editor made from it (for a bar or a grid cell) raises the
    /// events below; a standalone editor raises its own control events as well.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool readOnly;

        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get; set; }

        public bool ReadOnly
        {
            get => readOnly;
            set { readOnly = value; OnPropertiesChanged(); }
        }

        public event EventHandler EditValueChanged;
        public event EventHandler Click;

        internal event ChangingEventHandler EditValueChanging;

        /// <summary>
        /// BeginInit suspends nothing here: each notifying property set before EndInit still
        /// refreshes the editors at once, and EndInit then refreshes them once more.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { OnPropertiesChanged(); }

        /// <summary>Tells the editors built on these settings to show them again.</summary>
        internal event EventHandler PropertiesChanged;

        internal void OnPropertiesChanged() => PropertiesChanged?.Invoke(this, EventArgs.Empty);

        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) => EditValueChanging?.Invoke(sender, e);

        internal void RaiseEditValueChanged(object sender, EventArgs e) => EditValueChanged?.Invoke(sender, e);

        internal void RaiseClick(object sender, EventArgs e) => Click?.Invoke(sender, e);

        /// <summary>Makes an editor control that uses these settings (for bars).</summary>
        internal virtual BaseEdit CreateEditor() => new TextEdit(new RepositoryItemTextEdit());
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private string nullText;

        public string NullText
        {
            get => nullText;
            set { nullText = value; OnPropertiesChanged(); }
        }

        /// <summary>
        /// NullValuePrompt is only stored here. An empty text editor shows NullText and never this
        /// prompt, while DevExpress shows the prompt in an empty editor.
        /// </summary>
        public string NullValuePrompt { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public MaskSettings MaskSettings { get; } = new MaskSettings();

        internal override BaseEdit CreateEditor() => new TextEdit(this);
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles textEditStyle;

        public RepositoryItemButtonEdit()
        {
            Buttons.Changed += (s, e) => OnPropertiesChanged();
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public BorderStyles ButtonsStyle { get; set; }

        public TextEditStyles TextEditStyle
        {
            get => textEditStyle;
            set { textEditStyle = value; OnPropertiesChanged(); }
        }

        /// <summary>Raised before a button is drawn; a handler may change the button's caption for that place.</summary>
        public event CustomDrawButtonEventHandler CustomDrawButton;

        internal void RaiseCustomDrawButton(object sender, CustomDrawButtonEventArgs e) => CustomDrawButton?.Invoke(sender, e);

        internal override BaseEdit CreateEditor() => new ButtonEdit(this);
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox()
        {
            Items.Changed += (s, e) => OnPropertiesChanged();
        }

        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();

        public void BeginUpdate() => Items.BeginUpdate();

        public void EndUpdate() => Items.EndUpdate();

        internal override BaseEdit CreateEditor() => new ComboBoxEdit(this);
    }

    public class RepositoryItemColorPickEdit : RepositoryItemButtonEdit
    {
        public Color AutomaticColor { get; set; }
        public Color NullColor { get; set; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption;

        public string Caption
        {
            get => caption;
            set { caption = value; OnPropertiesChanged(); }
        }

        public bool AutoWidth { get; set; }
        public HorzAlignment ContentAlignment { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }

        public event EventHandler CheckedChanged;

        internal void RaiseCheckedChanged(object sender, EventArgs e) => CheckedChanged?.Invoke(sender, e);

        internal override BaseEdit CreateEditor() => new CheckEdit(this);
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private int columns;

        public RepositoryItemRadioGroup()
        {
            Items.Changed += (s, e) => OnPropertiesChanged();
        }

        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();

        public int Columns
        {
            get => columns;
            set { columns = value; OnPropertiesChanged(); }
        }

        internal override BaseEdit CreateEditor() => new RadioGroup(this);
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public bool ShowTitle { get; set; }
        public int Step { get; set; } = 10;
    }

    public class RepositoryItemCollection : IEnumerable<RepositoryItem>
    {
        private readonly List<RepositoryItem> list = new List<RepositoryItem>();

        public void AddRange(RepositoryItem[] items) => list.AddRange(items);

        public IEnumerator<RepositoryItem> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}

namespace DevExpress.XtraEditors.Mask
{
    /// <summary>Input masks only shape what may be typed; the settings are kept and not enforced.</summary>
    public class MaskSettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Set(string name, object value)
        {
            values[name] = value;
        }
    }
}
