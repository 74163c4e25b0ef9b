// Stand-in for DevExpress.XtraEditors.Controls: editor buttons, radio items, enums and the editors' event args.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Ellipsis, Combo, Delete, Plus, Minus, Close, OK }

    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum EditValueChangedFiringMode { Default, Buffered }

    public class EditorButtonImageOptions
    {
    }

    public class EditorButton
    {
        private string caption = string.Empty;

        /// <summary>A button made without a kind is the "..." button.</summary>
        public EditorButton() : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            EditorButtonImageOptions imageOptions, KeyShortcut shortcut,
            SerializableAppearanceObject appearance, SerializableAppearanceObject appearanceHovered,
            SerializableAppearanceObject appearancePressed, SerializableAppearanceObject appearanceDisabled,
            string toolTip, object tag, object superTip, ToolTipAnchor toolTipAnchor)
        {
            // Only kind, caption, enabled and visible are kept in this stub. The width, side,
            // image, shortcut, appearances, tooltips and tag are dropped, although DevExpress
            // applies them.
            Kind = kind;
            this.caption = caption ?? string.Empty;
            Enabled = enabled;
            Visible = visible;
        }

        public ButtonPredefines Kind { get; set; }

        public string Caption
        {
            get => caption;
            set
            {
                caption = value ?? string.Empty;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        internal bool Enabled { get; set; } = true;
        internal bool Visible { get; set; } = true;

        /// <summary>What the button shows: its caption, or else a sign for its kind.</summary>
        internal string DisplayText
        {
            get
            {
                if (!string.IsNullOrEmpty(caption))
                {
                    return caption;
                }
                switch (Kind)
                {
                    case ButtonPredefines.Ellipsis: return "...";
                    case ButtonPredefines.Combo: return "▾";
                    case ButtonPredefines.Delete: return "×";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "-";
                    case ButtonPredefines.Close: return "×";
                    case ButtonPredefines.OK: return "OK";
                    default: return string.Empty;
                }
            }
        }

        internal event EventHandler Changed;

        internal EditorButton Copy()
        {
            return new EditorButton(Kind) { caption = caption, Enabled = Enabled, Visible = Visible };
        }
    }

    public class EditorButtonCollection : IEnumerable<EditorButton>
    {
        private readonly List<EditorButton> list = new List<EditorButton>();

        public EditorButton this[int index] => list[index];

        internal int Count => list.Count;

        /// <summary>
        /// Add is private and there is no Remove or Clear in this stub, so buttons can only be
        /// added through AddRange and never taken out. DevExpress's collection offers public Add,
        /// Remove and Clear.
        /// </summary>
        private void Add(EditorButton button)
        {
            list.Add(button);
            button.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton b in buttons)
            {
                Add(b);
            }
        }

        internal event EventHandler Changed;

        public IEnumerator<EditorButton> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class RadioGroupItem
    {
        private string description;

        public RadioGroupItem(object value, string description)
        {
            Value = value;
            this.description = description;
        }

        /// <summary>
        /// Value is read-only and internal here, so an item's value is fixed at construction. In
        /// DevExpress, RadioGroupItem.Value is public and can be set.
        /// </summary>
        internal object Value { get; }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler Changed;
    }

    public class RadioGroupItemCollection : IEnumerable<RadioGroupItem>
    {
        private readonly List<RadioGroupItem> list = new List<RadioGroupItem>();

        public RadioGroupItem this[int index] => list[index];

        internal int Count => list.Count;

        public void AddRange(RadioGroupItem[] items)
        {
            foreach (RadioGroupItem item in items)
            {
                list.Add(item);
                item.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal int IndexOfValue(object value)
        {
            return list.FindIndex(i => Equals(i.Value, value));
        }

        internal event EventHandler Changed;

        public IEnumerator<RadioGroupItem> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>Items of a combo box; BeginUpdate/EndUpdate hold back the change notice until the end.</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly List<object> list = new List<object>();
        private int updating;

        internal object this[int index] => list[index];

        internal int Count => list.Count;

        public void Add(object item)
        {
            list.Add(item);
            OnChanged();
        }

        public void AddRange(object[] items)
        {
            list.AddRange(items);
            OnChanged();
        }

        public void Clear()
        {
            list.Clear();
            OnChanged();
        }

        internal int IndexOf(object item) => list.FindIndex(i => Equals(i, item));

        public void BeginUpdate() => updating++;

        public void EndUpdate()
        {
            if (updating > 0 && --updating == 0)
            {
                OnChanged();
            }
        }

        private void OnChanged()
        {
            if (updating == 0)
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler Changed;

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>Raised before an editor's value changes; setting Cancel keeps the old value.</summary>
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        /// <summary>
        /// NewValue has no setter here, so a Changing handler can only cancel the change. In
        /// DevExpress, a handler may assign NewValue to store a different value.
        /// </summary>
        public object NewValue { get; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public delegate void CustomDrawButtonEventHandler(object sender, CustomDrawButtonEventArgs e);
}
