// Stand-in for DevExpress.XtraEditors editor base: EditValue with EditValueChanging (cancellable) then EditValueChanged.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Every editor keeps one EditValue. A change, by the user or by code, first raises
    /// EditValueChanging (a handler may cancel it), then stores the value, tells the owner (a bar
    /// item) and raises EditValueChanged. Setting the value it already has raises nothing.
    /// </summary>
    public abstract class BaseEdit : Control
    {
        private readonly RepositoryItem properties;
        private object editValue;

        internal BaseEdit(RepositoryItem properties)
        {
            this.properties = properties;
            properties.PropertiesChanged += (s, e) => OnPropertiesChanged();
        }

        public RepositoryItem Properties => properties;

        public object StyleController { get; set; }

        public virtual object EditValue
        {
            get => editValue;
            set => ChangeEditValue(value, false);
        }

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;

        /// <summary>Set by a bar item that hosts the editor; runs after the value is stored and before the Changed events.</summary>
        internal Action<BaseEdit> ValueCommitted;

        /// <summary>Stores a value without any event (used to load a bar item's value into its editor).</summary>
        internal void LoadValue(object value)
        {
            editValue = value;
            OnValueStored(value);
            RefreshDisplay();
        }

        /// <summary>Runs the change; force also changes when the values are equal. Returns false when nothing changed.</summary>
        internal bool ChangeEditValue(object value, bool force)
        {
            if (!force && Equals(editValue, value))
            {
                return false;
            }
            ChangingEventArgs changing = new ChangingEventArgs(editValue, value);
            EditValueChanging?.Invoke(this, changing);
            properties.RaiseEditValueChanging(this, changing);
            if (changing.Cancel)
            {
                RefreshDisplay();
                return false;
            }
            object old = editValue;
            BeforeValueStored();
            editValue = changing.NewValue;
            OnValueStored(editValue);
            RefreshDisplay();
            ValueCommitted?.Invoke(this);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            properties.RaiseEditValueChanged(this, EventArgs.Empty);
            OnEditValueChanged(old);
            return true;
        }

        /// <summary>Called right before a new value is stored.</summary>
        internal virtual void BeforeValueStored() { }

        /// <summary>Called right after a new value is stored, before any event.</summary>
        internal virtual void OnValueStored(object value) { }

        /// <summary>Called after EditValueChanged, for the editor's own follow-up events.</summary>
        internal virtual void OnEditValueChanged(object oldValue) { }

        /// <summary>Shows the current value.</summary>
        internal abstract void RefreshDisplay();

        internal virtual void OnPropertiesChanged() => RefreshDisplay();

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            properties.RaiseClick(this, e);
        }
    }
}
