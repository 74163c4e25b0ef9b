/*
 * A DevExpress form base class that, on load, replaces the texts of the form and its controls with
 * entries from the global language library unless the current language is zh-CN. OnLoad calls the
 * public LoadLanguage, which finds the form's entry by the form's Name and passes that entry's
 * item list to a recursive private overload. The overload walks the control tree and matches each
 * control, or its inner parts such as columns, bar items or header buttons, to an item with the
 * same Name. The class also offers a helper that numbers grid rows in the row indicator.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.XtraEditors.ButtonsPanelControl;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Tile;
using DevExpress.XtraLayout;
using BrireToCamModel.Settings;
using Globalization;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SelneLix.Views
{
    public partial class BaseForm : XtraForm
    {
        public BaseForm()
        {
            // Applies the designer settings: an RGB 244,244,244 background, font-based scaling and
            // double buffering.
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The finally block makes base.OnLoad run, and so raise Load, even when translation
            // throws; the exception still propagates afterwards. Because translation comes first,
            // Load handlers already see the translated texts.
            try
            {
                LoadLanguage(this);
            }
            finally
            { base.OnLoad(e); }
        }

        /// <summary>
        /// Public and static so any Form can be translated, not only subclasses; the form's Name is
        /// the lookup key.
        /// </summary>
        public static void LoadLanguage(System.Windows.Forms.Form form)
        {
            // When the current language's numeric value equals the zh-CN culture identifier, no
            // lookup happens and the form keeps the texts set in code and the designer.
            if ((int)GlobalSettings.CurrentLanguage != System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN").LCID)
            {
                // Find returns the first entry with this key, so a duplicate form key is ignored;
                // with no entry, nothing on the form changes.
                FormItem formItem = GlobalLanguage.LanguageLibrary.Forms.Find(i => i.Key == form.Name);
                if (formItem != null)
                {
                    // An empty value keeps the existing title, but the controls below are still
                    // translated.
                    if (!string.IsNullOrEmpty(formItem.Value))
                    {
                        form.Text = formItem.Value;
                    }

                    LoadLanguage(form.Controls, formItem.Controls);
                }
            }
        }

        /// <summary>
        /// 通过 递归 切换窗口所有空间的语言
        /// </summary>
        /// <param name="controls"></param>
        private static void LoadLanguage(System.Windows.Forms.Control.ControlCollection controls, System.Collections.Generic.List<Item> items)
        {
            // Each control gets at most one branch of the else-if chain below, so the order of the
            // type tests decides which rule applies to a control matching several of them. Every
            // lookup uses Find, so the first item with a matching Name wins.
            foreach (System.Windows.Forms.Control control in controls)
            {
                if (control != null)
                {
                    // For these simple controls the whole item value becomes the Text.
                    if (control is DevExpress.XtraEditors.SimpleButton ||
                        control is DevExpress.XtraEditors.LabelControl ||
                        control is DevExpress.XtraEditors.CheckEdit ||
                        control is DevExpress.XtraTab.XtraTabPage ||
                        control is System.Windows.Forms.TabPage ||
                        control is System.Windows.Forms.LinkLabel)
                    {
                        Item item = items.Find(i => i.Key == control.Name);
                        if (item != null)
                        {
                            control.Text = item.Value;
                        }
                    }
                    else if (control is DockPanel)
                    {
                        DockPanel panel = control as DockPanel;
                        Item item = items.Find(i => i.Key == panel.Name);
                        if (item != null)
                        {
                            // The value has the form "Caption|tip1&tip2". For example
                            // "Panel|Pin&Close" sets Text to "Panel", the tooltip of header button
                            // 0 to "Pin" and that of button 1 to "Close". A value without '|'
                            // changes only the caption, and anything after a second '|' is
                            // ignored.
                            string[] its = item.Value.Split(new[] { '|' });
                            if (its.Length > 0)
                            {
                                panel.Text = its[0];
                                if (its.Length > 1)
                                {
                                    string[] tooltips = its[1].Split('&');
                                    for (int i = 0; i < tooltips.Length; ++i)
                                    {
                                        // Buttons are matched to segments purely by position, and
                                        // a button that is not a CustomHeaderButton is skipped.
                                        CustomHeaderButton btn = panel.CustomHeaderButtons[i] as CustomHeaderButton;
                                        if (btn != null)
                                        {
                                            btn.ToolTip = tooltips[i];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (control is DevExpress.XtraEditors.GroupControl)
                    {
                        DevExpress.XtraEditors.GroupControl gp = control as DevExpress.XtraEditors.GroupControl;
                        Item item = items.Find(i => i.Key == gp.Name);
                        if (item != null)
                        {
                            // Uses the same "Caption|segment&segment" layout as dock panels.
                            string[] its = item.Value.Split(new[] { '|' });
                            if (its.Length > 0)
                            {
                                gp.Text = its[0];
                                if (its.Length > 1)
                                {
                                    string[] tooltips = its[1].Split('&');
                                    // A header button without a segment keeps its caption. The
                                    // segment becomes the button's Caption, not its tooltip. With
                                    // two buttons, "Title|Add&Remove" gives captions Add and Remove.
                                    for (int i = 0; i < gp.CustomHeaderButtons.Count && i < tooltips.Length; ++i)
                                    {
                                        GroupBoxButton btn = gp.CustomHeaderButtons[i] as GroupBoxButton;
                                        if (btn != null)
                                        {
                                            btn.Caption = tooltips[i];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (control is RadioGroup)
                    {
                        RadioGroup radio = control as RadioGroup;
                        Item item = items.Find(i => i.Key == radio.Name);
                        if (item != null)
                        {
                            // Segments are assigned to radio items by position: "Yes&No" sets the
                            // descriptions of items 0 and 1.
                            string[] ts = item.Value.Split(new[] { '&' });
                            for (int i = 0; i < ts.Length; ++i)
                            {
                                radio.Properties.Items[i].Description = ts[i];
                            }
                        }
                    }
                    else if (control is TextEdit)
                    {
                        TextEdit text = control as TextEdit;
                        Item item = items.Find(i => i.Key == text.Name);
                        if (item != null)
                        {
                            // The item supplies NullText, the prompt shown while the editor has no
                            // value, not the editor's text.
                            text.Properties.NullText = item.Value;
                        }
                    }
                    else if (control is LayoutControl)
                    {
                        LayoutControl lc = control as LayoutControl;
                        // Only items directly in Root are renamed; items inside nested layout
                        // groups are not reached by this loop. Controls hosted in the layout are
                        // still visited by the child recursion at the end.
                        foreach (BaseLayoutItem layoutItem in lc.Root.Items.Cast<BaseLayoutItem>())
                        {
                            Item item = items.Find(i => i.Key == layoutItem.Name);
                            if (item != null)
                            {
                                layoutItem.Text = item.Value;
                            }
                        }
                    }
                    else if (control is BarDockControl)
                    {
                        BarDockControl bdc = control as BarDockControl;
                        // Every item of the bar manager is visited, not only those on this dock
                        // control, so forms with several dock controls sharing one manager repeat
                        // the same assignments with the same result.
                        foreach (var component in bdc.Manager.Items)
                        {
                            if (component is BarSubItem)
                            {
                                BarSubItem barSub = component as BarSubItem;
                                Item item = items.Find(i => i.Key == barSub.Name);
                                if (item != null)
                                {
                                    barSub.Caption = item.Value;
                                }
                            }
                            else if (component is BarButtonItem)
                            {
                                BarButtonItem barButton = component as BarButtonItem;
                                Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                            else if (component is BarStaticItem)
                            {
                                BarStaticItem barButton = component as BarStaticItem;
                                Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                            else if (component is BarCheckItem)
                            {
                                BarCheckItem barButton = component as BarCheckItem;
                                Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                            else if (component is BarEditItem)
                            {
                                BarEditItem barButton = component as BarEditItem;
                                Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                        }
                    }
                    else if (control is GridControl)
                    {
                        GridControl gri = control as GridControl;
                        if (gri.ContextMenuStrip != null)
                        {
                            // OfType keeps only top-level menu items; separators and items in
                            // submenus are not visited.
                            foreach (ToolStripMenuItem tsmi in gri.ContextMenuStrip.Items.OfType<ToolStripMenuItem>())
                            {
                                Item item = items.Find(i => i.Key == tsmi.Name);
                                if (item != null)
                                {
                                    tsmi.Text = item.Value;
                                }
                            }
                        }

                        // Each view of the grid is checked as both a GridView and a TileView; only
                        // the cast that matches does anything.
                        foreach (var view in gri.Views)
                        {
                            {
                                GridView gv = view as GridView;
                                if (gv != null)
                                {
                                    foreach (GridColumn gc in gv.Columns.Cast<GridColumn>())
                                    {
                                        // Column captions are keyed by the column's Name, not its
                                        // field name.
                                        Item item = items.Find(i => i.Key == gc.Name);
                                        if (item != null)
                                        {
                                            gc.Caption = item.Value;
                                        }

                                        var edit = gc.ColumnEdit;
                                        if (edit != null)
                                        {
                                            RepositoryItem ed = edit as RepositoryItem;
                                            if (ed != null)
                                            {
                                                // The column's editor is looked up by the repository
                                                // item's Name, and its value becomes the caption of
                                                // the editor's first button.
                                                Item i = items.Find(t => t.Key == ed.Name);
                                                if (i != null)
                                                {
                                                    (ed as RepositoryItemButtonEdit).Buttons[0].Caption = i.Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            {
                                TileView tileView = view as TileView;
                                if (tileView != null)
                                {
                                    Item item = items.Find(i => i.Key == tileView.Name);
                                    if (item != null)
                                    {
                                        // For a tile view the item is the find panel's empty-box
                                        // prompt, keyed by the view's Name.
                                        tileView.OptionsFind.FindNullPrompt = item.Value;
                                    }
                                }
                            }
                        }
                    }
                    else if (control is DevExpress.XtraBars.Navigation.TabNavigationPage)
                    {
                        Item item = items.Find(i => i.Key == control.Name);
                        if (item != null)
                        {
                            (control as DevExpress.XtraBars.Navigation.TabNavigationPage).Caption = item.Value;
                        }
                    }
                    else if (control is DevExpress.XtraBars.Navigation.TabPane)
                    {
                        // Each page's caption is set, and the page's controls are translated with
                        // the same item list.
                        foreach (DevExpress.XtraBars.Navigation.TabNavigationPage page in (control as DevExpress.XtraBars.Navigation.TabPane).Pages.Cast<DevExpress.XtraBars.Navigation.TabNavigationPage>())
                        {
                            Item item = items.Find(i => i.Key == page.Name);
                            if (item != null)
                            {
                                page.Caption = item.Value;
                            }

                            LoadLanguage(page.Controls, items);
                        }
                    }

                    else if (control is XtraUserControl)
                    {
                        // A user control has its own entry in the language library, keyed by its
                        // Name, and its children use that entry's items instead of the form's.
                        // Without such an entry its children stay untranslated.
                        FormItem formItem = GlobalLanguage.LanguageLibrary.Forms.Find(i => i.Key == control.Name);
                        if (formItem != null)
                        {
                            LoadLanguage(control.Controls, formItem.Controls);
                        }
                    }
                    // Every other control with children passes the same item list down, so all
                    // nested controls of a form share one flat set of keys. User controls are
                    // excluded here because their branch above already handled their children.
                    if (control.HasChildren && !(control is XtraUserControl)) LoadLanguage(control.Controls, items);
                }
            }
        }

        /// <summary>
        /// Dispatch compares typeof(T) exactly, so a subclass type argument, or a view passed
        /// through a BaseView variable, matches neither branch and nothing happens.
        /// </summary>
        protected void DrawRowNumber<T>(T grid, int setWidth = 40)
        {
            if (typeof(T) == typeof(GridView))
            {
                DrawDevXtraGridViewRowNumber(grid as GridView, setWidth);
            }
            else if (typeof(T) == typeof(GridControl))
            {
                // For a grid control only the main view is numbered, and only when its runtime
                // type is exactly GridView.
                BaseView view = (grid as GridControl).MainView;
                if (view.GetType() == typeof(GridView))
                {
                    DrawDevXtraGridViewRowNumber(view as GridView, setWidth);
                }
            }
        }

        private void DrawDevXtraGridViewRowNumber(GridView gv, int width = 40)
        {
            // The row indicator is widened to width pixels (40 by default) to make room for the
            // numbers.
            gv.IndicatorWidth = width;
            // Each call adds another handler, so calling this twice for one view draws every
            // number twice.
            gv.CustomDrawRowIndicator += (sender, e) =>
            {
                // Negative row handles, which the grid uses for rows that are not data rows such
                // as group rows, are left blank.
                if (e.Info.IsRowIndicator && e.RowHandle >= 0)
                {
                    e.Info.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
                    e.Info.Appearance.TextOptions.VAlignment = VertAlignment.Center;
                    // Numbers are one-based: handle 0 shows "1" and handle 9 shows "10".
                    e.Info.DisplayText = (e.RowHandle + 1).ToString();
                }
            };
        }
    }
}
