// Stand-in for DevExpress.XtraBars: bar manager, bars and bar items, drawn as MenuStrip / ToolStrip / StatusStrip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    [Flags]
    public enum BarCanDockStyle { Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }

    public enum BarItemLinkAlignment { Default, Left, Right }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    /// <summary>One place of an item in a bar or menu; a group starts with a separator line.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false)
        {
        }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        internal BarItem Item { get; }
        internal bool BeginGroup { get; }
    }

    public class LinksInfo : IEnumerable<LinkPersistInfo>
    {
        private readonly List<LinkPersistInfo> list = new List<LinkPersistInfo>();

        public void AddRange(LinkPersistInfo[] links) => list.AddRange(links);

        public IEnumerator<LinkPersistInfo> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();

        /// <summary>Makes the items of these links (with separators for groups) into a menu or strip.</summary>
        internal void Fill(ToolStripItemCollection target, LinkPlace place)
        {
            foreach (LinkPersistInfo link in list)
            {
                if (link.BeginGroup && target.Count > 0)
                {
                    target.Add(new ToolStripSeparator());
                }
                target.Add(link.Item.CreateLink(place));
            }
        }
    }

    internal enum LinkPlace { Menu, Toolbar, StatusBar }

    public class BarItemImageOptions
    {
        public Image Image { get; set; }
        public Image LargeImage { get; set; }
    }

    public class BarItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
    }

    /// <summary>
    /// A command shown by one or more links (menu entries, toolbar buttons, status labels). Caption,
    /// Enabled and Visibility reach every link at once; a click on a link raises ItemClick.
    /// </summary>
    public class BarItem : Component
    {
        private readonly List<ToolStripItem> links = new List<ToolStripItem>();
        private string caption;
        private bool enabled = true;
        private BarItemVisibility visibility;

        public string Caption
        {
            get => caption;
            set { caption = value; UpdateLinks(); }
        }

        public string Name { get; set; }
        public int Id { get; set; }

        public bool Enabled
        {
            get => enabled;
            set { enabled = value; UpdateLinks(); }
        }

        public BarItemVisibility Visibility
        {
            get => visibility;
            set { visibility = value; UpdateLinks(); }
        }

        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

        public event ItemClickEventHandler ItemClick;

        internal BarManager Manager { get; set; }

        public void PerformClick()
        {
            OnClick();
        }

        internal virtual void OnClick()
        {
            ItemClick?.Invoke((object)Manager ?? this, new ItemClickEventArgs(this));
        }

        internal ToolStripItem CreateLink(LinkPlace place)
        {
            ToolStripItem link = MakeLink(place);
            links.Add(link);
            Apply(link);
            return link;
        }

        /// <summary>The strip item for a place: a menu entry in menus, a button in toolbars.</summary>
        internal virtual ToolStripItem MakeLink(LinkPlace place)
        {
            ToolStripItem link = place == LinkPlace.Menu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            link.Click += (s, e) => OnClick();
            return link;
        }

        /// <summary>Shows the item's state on one link.</summary>
        internal virtual void Apply(ToolStripItem link)
        {
            if (!(link is ToolStripControlHost))
            {
                link.Text = caption;
                link.Image = ImageOptions.Image;
            }
            link.Enabled = enabled;
            // Only Never hides a link here; in DevExpress, OnlyInCustomizing hides the item
            // outside customization mode, whereas this stub shows it always.
            link.Available = visibility != BarItemVisibility.Never;
        }

        /// <summary>Links may be changed from any thread: the change is handed to the strip's own thread.</summary>
        internal void UpdateLinks()
        {
            foreach (ToolStripItem link in links)
            {
                ToolStripItem target = link;
                ToolStrip owner = link.Owner;
                if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
                {
                    owner.BeginInvoke(new Action(() => Apply(target)));
                }
                else
                {
                    Apply(target);
                }
            }
        }
    }

    public class BarButtonItem : BarItem
    {
        public bool AllowRightClickInMenu { get; set; } = true;
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupMenu DropDownControl { get; set; }

        /// <summary>True: the whole button opens the drop-down; false: the button runs ItemClick and its arrow opens the drop-down.</summary>
        public bool ActAsDropDown { get; set; }

        internal override ToolStripItem MakeLink(LinkPlace place)
        {
            // Check and CheckDropDown styles become plain buttons in this stub, whereas DevExpress
            // makes such a button stay pressed as a check button.
            if (ButtonStyle != BarButtonStyle.DropDown || DropDownControl == null)
            {
                return base.MakeLink(place);
            }
            if (place == LinkPlace.Menu)
            {
                ToolStripMenuItem menu = new ToolStripMenuItem();
                DropDownControl.LinksPersistInfo.Fill(menu.DropDownItems, LinkPlace.Menu);
                return menu;
            }
            if (ActAsDropDown)
            {
                ToolStripDropDownButton dropDown = new ToolStripDropDownButton();
                DropDownControl.LinksPersistInfo.Fill(dropDown.DropDownItems, LinkPlace.Menu);
                return dropDown;
            }
            ToolStripSplitButton split = new ToolStripSplitButton();
            DropDownControl.LinksPersistInfo.Fill(split.DropDownItems, LinkPlace.Menu);
            split.ButtonClick += (s, e) => OnClick();
            return split;
        }
    }

    /// <summary>A toolbar button with its large image above the caption.</summary>
    public class BarLargeButtonItem : BarButtonItem
    {
        internal override void Apply(ToolStripItem link)
        {
            base.Apply(link);
            if (!(link is ToolStripMenuItem))
            {
                link.Image = ImageOptions.LargeImage ?? ImageOptions.Image;
                link.ImageScaling = ToolStripItemImageScaling.None;
                link.TextImageRelation = TextImageRelation.ImageAboveText;
            }
        }
    }

    /// <summary>A check item: a click flips Checked first and then raises ItemClick.</summary>
    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        public bool Checked
        {
            get => isChecked;
            set { isChecked = value; UpdateLinks(); }
        }

        public bool BindableChecked
        {
            get => Checked;
            set => Checked = value;
        }

        internal override void OnClick()
        {
            Checked = !Checked;
            base.OnClick();
        }

        internal override void Apply(ToolStripItem link)
        {
            base.Apply(link);
            if (link is ToolStripMenuItem menu)
            {
                menu.Checked = isChecked;
            }
            else if (link is ToolStripButton button)
            {
                button.Checked = isChecked;
            }
        }
    }

    /// <summary>
    /// This stub shows it as a plain check item, whereas DevExpress draws a toggle switch.
    /// </summary>
    public class BarToggleSwitchItem : BarCheckItem
    {
    }

    /// <summary>A sub-menu holding the items of its links.</summary>
    public class BarSubItem : BarItem
    {
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        internal override ToolStripItem MakeLink(LinkPlace place)
        {
            ToolStripDropDownItem link = place == LinkPlace.Menu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            LinksPersistInfo.Fill(link.DropDownItems, LinkPlace.Menu);
            return link;
        }
    }

    /// <summary>A text in a bar (clickable: a click raises ItemClick).</summary>
    public class BarStaticItem : BarItem
    {
        public BarItemLinkAlignment Alignment { get; set; }
        /// <summary>
        /// Border, RightIndent and TextAlignment are stored but never applied in this stub, whereas
        /// DevExpress draws the border, the right indent and the text alignment.
        /// </summary>
        public BorderStyles Border { get; set; }
        public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();
        public int RightIndent { get; set; }
        public StringAlignment TextAlignment { get; set; }

        internal override ToolStripItem MakeLink(LinkPlace place)
        {
            ToolStripItem link = place == LinkPlace.Menu ? new ToolStripMenuItem()
                : place == LinkPlace.StatusBar ? new ToolStripStatusLabel() : (ToolStripItem)new ToolStripLabel();
            link.Click += (s, e) => OnClick();
            return link;
        }

        internal override void Apply(ToolStripItem link)
        {
            base.Apply(link);
            // Only the fore colour is applied here; this stub ignores the BackColor and Font of
            // the appearance even when their Use flags are set, unlike DevExpress.
            if (ItemAppearance.Normal.Options.UseForeColor)
            {
                link.ForeColor = ItemAppearance.Normal.ForeColor;
            }
        }
    }

    /// <summary>
    /// An editor (made from Edit) in a bar. EditValue follows the editor: when the user changes it,
    /// EditValue already holds the new value when the editor's own events run. Setting EditValue
    /// from code shows it in the editor and raises EditValueChanged.
    /// </summary>
    public class BarEditItem : BarItem
    {
        private readonly List<BaseEdit> editors = new List<BaseEdit>();
        private object editValue;

        public RepositoryItem Edit { get; set; }
        public int EditWidth { get; set; } = 100;
        /// <summary>
        /// AutoFillWidthInMenu and CaptionAlignment are stored only and have no effect on the
        /// editor or its caption in this stub.
        /// </summary>
        public DefaultBoolean AutoFillWidthInMenu { get; set; }
        public HorzAlignment CaptionAlignment { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }

        public object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value))
                {
                    return;
                }
                editValue = value;
                foreach (BaseEdit editor in editors)
                {
                    if (editor.InvokeRequired)
                    {
                        editor.BeginInvoke(new Action(() => editor.LoadValue(value)));
                    }
                    else
                    {
                        editor.LoadValue(value);
                    }
                }
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        internal override ToolStripItem MakeLink(LinkPlace place)
        {
            BaseEdit editor = Edit.CreateEditor();
            editor.LoadValue(editValue);
            editor.Size = new Size(EditWidth, 22);
            editor.ValueCommitted = ed => EditValue = ed.EditValue;
            editors.Add(editor);

            Control hosted = editor;
            if (PaintStyle == BarItemPaintStyle.Caption && !string.IsNullOrEmpty(Caption))
            {
                Panel panel = new Panel { Size = new Size(EditWidth + 80, 22) };
                Label label = new Label { Text = Caption, Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };
                editor.Dock = DockStyle.Fill;
                panel.Controls.Add(editor);
                panel.Controls.Add(label);
                hosted = panel;
            }
            return new ToolStripControlHost(hosted) { AutoSize = false, Size = hosted.Size };
        }
    }

    /// <summary>A drop-down menu made of its links (the drop-down of a toolbar button).</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu(IContainer container)
        {
            container.Add(this);
        }

        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public BarManager Manager { get; set; }
        public string Name { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class BarOptions
    {
        /// <summary>
        /// This stub keeps these options without using them, whereas in DevExpress MultiLine wraps
        /// links onto more rows and UseWholeRow stretches the bar across its row.
        /// </summary>
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
    }

    /// <summary>One bar: the main menu, a toolbar or the status bar, as its manager names it.</summary>
    public class Bar
    {
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        /// <summary>
        /// The allowed sides are stored only, because bars here cannot be dragged or floated,
        /// unlike DevExpress, where users can move a bar to any side it allows.
        /// </summary>
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public BarOptions OptionsBar { get; } = new BarOptions();

        internal ToolStrip CreateStrip(BarManager manager)
        {
            ToolStrip strip;
            LinkPlace place;
            if (this == manager.MainMenu)
            {
                strip = new MenuStrip();
                place = LinkPlace.Menu;
            }
            else if (this == manager.StatusBar)
            {
                // Laid out as a row, so right-aligned items go to the right end.
                strip = new StatusStrip { SizingGrip = false, LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow };
                place = LinkPlace.StatusBar;
            }
            else
            {
                strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                place = LinkPlace.Toolbar;
            }
            strip.Text = Text;
            strip.Dock = System.Windows.Forms.DockStyle.Top;
            foreach (LinkPersistInfo link in LinksPersistInfo)
            {
                if (link.BeginGroup && strip.Items.Count > 0)
                {
                    strip.Items.Add(new ToolStripSeparator());
                }
                ToolStripItem item = link.Item.CreateLink(place);
                if (link.Item is BarStaticItem s && s.Alignment == BarItemLinkAlignment.Right)
                {
                    item.Alignment = ToolStripItemAlignment.Right;
                }
                strip.Items.Add(item);
            }
            return strip;
        }
    }

    public class Bars : IEnumerable<Bar>
    {
        private readonly List<Bar> list = new List<Bar>();

        public void AddRange(Bar[] bars) => list.AddRange(bars);

        public IEnumerator<Bar> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class BarItems : IEnumerable<BarItem>
    {
        private readonly BarManager manager;
        private readonly List<BarItem> list = new List<BarItem>();

        internal BarItems(BarManager manager)
        {
            this.manager = manager;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
            {
                item.Manager = manager;
                list.Add(item);
            }
        }

        public IEnumerator<BarItem> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class BarDockControls : IEnumerable<BarDockControl>
    {
        private readonly List<BarDockControl> list = new List<BarDockControl>();

        public void Add(BarDockControl control) => list.Add(control);

        public IEnumerator<BarDockControl> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>
    /// Owns the bars of a form. At EndInit every bar becomes a strip inside the dock control of its
    /// side (rows in DockRow order), so the dock controls must already be on the form.
    /// </summary>
    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container.Add(this);
            Items = new BarItems(this);
        }

        /// <summary>
        /// These customization switches do nothing in this stub, whereas DevExpress uses them for
        /// runtime bar customization and for the toolbar list shown on right-click.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public Bars Bars { get; } = new Bars();
        public BarDockControls DockControls { get; } = new BarDockControls();
        public BarItems Items { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public Control Form { get; set; }
        public Docking.DockManager DockManager { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit() { }

        public void EndInit()
        {
            // Only the four sides are visited, so a bar docked None or Standalone gets no strip at
            // all here; DevExpress shows such a bar floating or in a standalone dock control.
            foreach (BarDockStyle side in new[] { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right })
            {
                BarDockControl dockControl = DockControls.FirstOrDefault(d => d.Dock == BarDockControl.ToDockStyle(side));
                if (dockControl == null)
                {
                    continue;
                }
                // Strips dock to the top of the dock control; the one added last sits highest, so rows go in reverse.
                foreach (Bar bar in Bars.Where(b => b.DockStyle == side).OrderByDescending(b => b.DockRow).ThenByDescending(b => b.DockCol))
                {
                    dockControl.Controls.Add(bar.CreateStrip(this));
                }
                dockControl.FitToStrips();
            }
        }
    }

    /// <summary>The strip area on one side of the form; it is as high (or wide) as the bars in it.</summary>
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }

        internal static DockStyle ToDockStyle(BarDockStyle side)
        {
            switch (side)
            {
                case BarDockStyle.Top: return DockStyle.Top;
                case BarDockStyle.Bottom: return DockStyle.Bottom;
                case BarDockStyle.Left: return DockStyle.Left;
                case BarDockStyle.Right: return DockStyle.Right;
                default: return DockStyle.None;
            }
        }

        internal void FitToStrips()
        {
            int size = 0;
            foreach (Control strip in Controls)
            {
                size += strip.Height;
                strip.SizeChanged -= Strip_SizeChanged;
                strip.SizeChanged += Strip_SizeChanged;
            }
            // An empty side takes no room at all.
            Visible = Controls.Count > 0;
            if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
            {
                Height = size;
            }
            else
            {
                Width = size;
            }
        }

        private void Strip_SizeChanged(object sender, EventArgs e) => FitToStrips();
    }
}
