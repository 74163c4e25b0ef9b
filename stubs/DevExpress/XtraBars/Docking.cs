// Stand-in for DevExpress.XtraBars.Docking: dock panels laid out around the form, tabbed containers, show/hide and saved layouts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors.ButtonPanel;

namespace DevExpress.XtraBars.Docking.Helpers
{
    /// <summary>
    /// Imitates the DevExpress docking types with plain WinForms controls. DockManager.EndInit
    /// registers the root and hidden panels, turns a root panel that holds child panels into a tab
    /// container, and docks each root panel on Form beside a splitter. After that, DockPanel.Show
    /// and Hide call back into the manager, which puts a panel back as a tab or a root panel, or
    /// takes it out and saves its place.
    /// </summary>
    public enum ResizeDirection { None, Horizontal, Vertical, All }
}

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

    public enum DockVisibility { Visible, Hidden, AutoHide }

    public class CustomHeaderButton
    {
        public string ToolTip { get; set; }
    }

    public class PopupMenuShowingEventArgs : CancelEventArgs
    {
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>
    /// No member of these options is read anywhere in this stub, so the header draws no buttons and
    /// nothing limits docking. DevExpress honors each of these options.
    /// </summary>
    public class DockPanelOptions
    {
        public bool AllowDockAsTabbedDocument { get; set; } = true;
        public bool AllowDockBottom { get; set; } = true;
        public bool AllowDockTop { get; set; } = true;
        public bool AllowFloating { get; set; } = true;
        public bool FloatOnDblClick { get; set; } = true;
        public Helpers.ResizeDirection ResizeDirection { get; set; } = Helpers.ResizeDirection.All;
        public bool ShowAutoHideButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowMaximizeButton { get; set; } = true;
        public bool ShowMinimizeButton { get; set; } = true;
    }

    /// <summary>The area of a dock panel that holds its contents; it fills the panel.</summary>
    public class ControlContainer : Panel
    {
        public ControlContainer()
        {
            base.Dock = System.Windows.Forms.DockStyle.Fill;
        }
    }

    public class DockPanelCollection : IEnumerable<DockPanel>
    {
        private readonly List<DockPanel> list = new List<DockPanel>();

        public void AddRange(DockPanel[] panels) => list.AddRange(panels);

        public IEnumerator<DockPanel> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class TopZIndexControlCollection
    {
        private readonly List<string> list = new List<string>();

        public void AddRange(string[] typeNames) => list.AddRange(typeNames);
    }

    /// <summary>
    /// A panel docked to a side of the form (a root panel), or a tab of a tabbed root panel. A root
    /// panel that is not a tab container shows its Text in a header line.
    /// </summary>
    public class DockPanel : Panel
    {
        private const int HeaderHeight = 22;

        private bool hidden;
        private DockPanel activeChild;
        internal DockManager manager;
        internal TabControl tabs;
        internal TabPage page;
        internal DockPanel container;
        internal Splitter splitter;

        public DockPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public new DockingStyle Dock { get; set; }
        public Guid ID { get; set; }
        public Size OriginalSize { get; set; }
        public bool Tabbed { get; set; }
        public DockingStyle SavedDock { get; set; }
        public int SavedIndex { get; set; }
        public DockPanel SavedParent { get; set; }
        public bool SavedTabbed { get; set; }
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public BaseButtonCollection CustomHeaderButtons { get; } = new BaseButtonCollection();

        /// <summary>The selected tab of a tabbed panel.</summary>
        public DockPanel ActiveChild
        {
            get => tabs?.SelectedTab?.Controls.OfType<DockPanel>().FirstOrDefault() ?? activeChild;
            set
            {
                activeChild = value;
                if (tabs != null && value?.page != null && tabs.TabPages.Contains(value.page))
                {
                    tabs.SelectedTab = value.page;
                }
            }
        }

        /// <summary>
        /// AutoHide is treated as Visible here, and the getter never returns it. DevExpress
        /// collapses an auto-hidden panel to a tab on the form edge.
        /// </summary>
        public DockVisibility Visibility
        {
            get => hidden ? DockVisibility.Hidden : DockVisibility.Visible;
            set
            {
                if (value == DockVisibility.Hidden)
                {
                    Hide();
                }
                else
                {
                    Show();
                }
            }
        }

        internal bool IsContainer => tabs != null;

        public new void Show()
        {
            if (!hidden)
            {
                return;
            }
            hidden = false;
            manager?.Place(this);
        }

        public new void Hide()
        {
            if (hidden)
            {
                return;
            }
            hidden = true;
            manager?.Remove(this);
        }

        internal bool IsHidden => hidden;

        /// <summary>Turns this panel into a tab container holding the given panels in that order.</summary>
        internal void MakeTabs(IList<DockPanel> children)
        {
            tabs = new TabControl { Dock = System.Windows.Forms.DockStyle.Fill };
            Controls.Add(tabs);
            foreach (DockPanel child in children)
            {
                child.container = this;
                if (!child.hidden)
                {
                    AddTab(child, tabs.TabPages.Count);
                }
            }
            ActiveChild = activeChild;
        }

        internal void AddTab(DockPanel child, int index)
        {
            child.container = this;
            if (child.page == null)
            {
                child.page = new TabPage(child.Text);
            }
            child.page.Controls.Add(child);
            child.SetWinFormsDock(System.Windows.Forms.DockStyle.Fill);
            child.Padding = new Padding(0);
            TabPage selected = tabs.SelectedTab;
            tabs.TabPages.Insert(Math.Max(0, Math.Min(index, tabs.TabPages.Count)), child.page);
            // Mono's TabControl keeps the selected index, not the page, across an insert or a
            // removal, and leaves the page selected before shown over the others: select it again.
            if (selected != null)
            {
                tabs.SelectedTab = selected;
            }
        }

        internal void SetWinFormsDock(System.Windows.Forms.DockStyle dock) => base.Dock = dock;

        internal void ShowHeader(bool show)
        {
            Padding = new Padding(0, show ? HeaderHeight : 0, 0, 0);
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (page != null)
            {
                page.Text = Text;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Padding.Top >= HeaderHeight)
            {
                Rectangle header = new Rectangle(0, 0, ClientSize.Width, HeaderHeight);
                e.Graphics.FillRectangle(SystemBrushes.ControlLight, header);
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(6, 0, header.Width - 6, HeaderHeight), ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, header.Width, HeaderHeight - 1);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && e.Y < Padding.Top && manager != null)
            {
                manager.ShowPanelMenu(this, e.Location);
            }
        }
    }

    /// <summary>
    /// Lays the root panels out on the form in RootPanels order (side panels first, the fill panel
    /// last, all inside the bars), makes tabbed panels into tab controls, and shows, hides, saves
    /// and restores the panels. Hidden panels come back where they were saved: as a tab of their
    /// SavedParent (or of the tabbed root panel on their SavedDock side), else docked on that side.
    /// </summary>
    public class DockManager : Component, ISupportInitialize
    {
        internal readonly List<DockPanel> roots = new List<DockPanel>();
        private readonly List<DockPanel> panels = new List<DockPanel>();
        private bool built;

        public DockManager(IContainer container)
        {
            container.Add(this);
        }

        public Control Form { get; set; }
        public object MenuManager { get; set; }
        public DockPanelCollection HiddenPanels { get; } = new DockPanelCollection();
        public DockPanelCollection RootPanels { get; } = new DockPanelCollection();
        /// <summary>
        /// The type names are only stored here. Nothing in this stub keeps those controls above the
        /// panels, as DevExpress does.
        /// </summary>
        public TopZIndexControlCollection TopZIndexControls { get; } = new TopZIndexControlCollection();

        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public void BeginInit() { }

        public void EndInit()
        {
            foreach (DockPanel root in RootPanels)
            {
                Register(root);
                roots.Add(root);
                List<DockPanel> children = root.Controls.OfType<DockPanel>().ToList();
                foreach (DockPanel child in children)
                {
                    Register(child);
                }
                if (children.Count > 0)
                {
                    root.MakeTabs(children);
                }
                PrepareRoot(root);
            }
            foreach (DockPanel panel in HiddenPanels)
            {
                Register(panel);
                panel.Visibility = DockVisibility.Hidden;
            }
            built = true;
            ArrangeRoots();
        }

        private void Register(DockPanel panel)
        {
            panel.manager = this;
            if (!panels.Contains(panel))
            {
                panels.Add(panel);
            }
        }

        private void PrepareRoot(DockPanel root)
        {
            root.container = null;
            root.SetWinFormsDock(ToDockStyle(root.Dock));
            root.ShowHeader(!root.IsContainer);
            if (root.Dock != DockingStyle.Fill && root.splitter == null)
            {
                root.splitter = new Splitter { Dock = ToDockStyle(root.Dock) };
                Form?.Controls.Add(root.splitter);
            }
            if (Form != null && root.Parent != Form)
            {
                Form.Controls.Add(root);
            }
            UpdateRootVisible(root);
        }

        /// <summary>Side panels dock before the fill panel, so they take their room first; the bars stay outermost.</summary>
        private void ArrangeRoots()
        {
            foreach (DockPanel root in roots.Where(r => r.Dock != DockingStyle.Fill).Concat(roots.Where(r => r.Dock == DockingStyle.Fill)))
            {
                root.BringToFront();
                root.splitter?.BringToFront();
            }
        }

        private static DockStyle ToDockStyle(DockingStyle dock)
        {
            switch (dock)
            {
                case DockingStyle.Top: return DockStyle.Top;
                case DockingStyle.Bottom: return DockStyle.Bottom;
                case DockingStyle.Left: return DockStyle.Left;
                case DockingStyle.Right: return DockStyle.Right;
                case DockingStyle.Fill: return DockStyle.Fill;
                // Float maps to None, so a floating panel stays an undocked child of the form.
                // DevExpress moves it into its own floating window.
                default: return DockStyle.None;
            }
        }

        /// <summary>A root panel is seen while it is not hidden and, for a tab container, while it has a tab.</summary>
        private static void UpdateRootVisible(DockPanel root)
        {
            bool visible = !root.IsHidden && (!root.IsContainer || root.tabs.TabPages.Count > 0);
            root.Visible = visible;
            if (root.splitter != null)
            {
                root.splitter.Visible = visible;
            }
        }

        internal void Place(DockPanel panel)
        {
            if (!built)
            {
                return;
            }
            if (roots.Contains(panel))
            {
                UpdateRootVisible(panel);
                return;
            }
            DockPanel target = panel.container ?? panel.SavedParent
                ?? (panel.SavedTabbed ? roots.FirstOrDefault(r => r.IsContainer && r.Dock == panel.SavedDock) : null);
            if (target != null && target.IsContainer)
            {
                target.AddTab(panel, panel.SavedIndex);
                target.tabs.SelectedTab = panel.page;
                UpdateRootVisible(target);
                return;
            }
            panel.Dock = panel.SavedDock;
            roots.Add(panel);
            PrepareRoot(panel);
            ArrangeRoots();
        }

        internal void Remove(DockPanel panel)
        {
            if (!built)
            {
                return;
            }
            if (panel.container != null && panel.page != null && panel.container.tabs.TabPages.Contains(panel.page))
            {
                DockPanel container = panel.container;
                panel.SavedIndex = container.tabs.TabPages.IndexOf(panel.page);
                panel.SavedParent = container;
                TabPage selected = container.tabs.SelectedTab;
                container.tabs.TabPages.Remove(panel.page);
                if (selected != null && selected != panel.page)
                {
                    container.tabs.SelectedTab = selected;
                }
                UpdateRootVisible(container);
            }
            else if (roots.Contains(panel))
            {
                panel.SavedDock = panel.Dock;
                UpdateRootVisible(panel);
            }
        }

        internal void ShowPanelMenu(DockPanel panel, Point location)
        {
            PopupMenuShowingEventArgs e = new PopupMenuShowingEventArgs();
            PopupMenuShowing?.Invoke(this, e);
            if (e.Cancel)
            {
                return;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Close", null, (s, a) => panel.Hide());
            menu.Show(panel, location);
        }

        private const string LayoutHeader = "DockLayout 1";

        /// <summary>
        /// Writes one line per panel (tab containers follow their tabs): ID, shown (1/0), width,
        /// height, selected tab (1/0).
        /// </summary>
        public void SaveLayoutToStream(Stream stream)
        {
            // The layout is this stub's own tab-separated text, not the XML that DevExpress
            // writes. A layout saved by one cannot be read by the other: this reader throws
            // FormatException at the header.
            using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
            {
                writer.WriteLine(LayoutHeader);
                foreach (DockPanel panel in panels.Where(p => !p.IsContainer))
                {
                    bool active = panel.container != null && panel.container.ActiveChild == panel;
                    writer.WriteLine(string.Join("\t", panel.ID.ToString(), panel.IsHidden ? "0" : "1",
                        Size(panel).Width.ToString(CultureInfo.InvariantCulture), Size(panel).Height.ToString(CultureInfo.InvariantCulture), active ? "1" : "0"));
                }
            }
        }

        /// <summary>A tab takes the size of its container; a root panel its own.</summary>
        private static Size Size(DockPanel panel) => (panel.container ?? panel).Size;

        /// <summary>Brings back what SaveLayoutToStream wrote; a stream in another form throws FormatException.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            List<string[]> records = new List<string[]>();
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, false, 1024, true))
            {
                if (reader.ReadLine() != LayoutHeader)
                {
                    throw new FormatException("Not a dock layout.");
                }
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    string[] fields = line.Split('\t');
                    if (fields.Length != 5)
                    {
                        throw new FormatException("Bad dock layout line: " + line);
                    }
                    records.Add(fields);
                }
            }

            foreach (string[] r in records)
            {
                DockPanel panel = panels.FirstOrDefault(p => p.ID == Guid.Parse(r[0]));
                if (panel == null)
                {
                    continue;
                }
                if (r[1] == "1")
                {
                    panel.Show();
                }
                else
                {
                    panel.Hide();
                }
                DockPanel sized = panel.container ?? panel;
                Size size = new Size(int.Parse(r[2], CultureInfo.InvariantCulture), int.Parse(r[3], CultureInfo.InvariantCulture));
                if (sized.Dock == DockingStyle.Left || sized.Dock == DockingStyle.Right)
                {
                    sized.Width = size.Width;
                }
                else if (sized.Dock == DockingStyle.Top || sized.Dock == DockingStyle.Bottom)
                {
                    sized.Height = size.Height;
                }
                if (r[4] == "1" && panel.container != null)
                {
                    panel.container.ActiveChild = panel;
                }
            }
        }
    }
}
