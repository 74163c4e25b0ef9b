using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SelneLix.UserControls
{
    public class BaseUserControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseUserControl"/> class.
        /// </summary>
        public BaseUserControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                LoadLanguage(this);
            }
            finally
            {
                base.OnLoad(e);
            }
        }

        /// <summary> 
        /// 加载语言
        /// </summary> 
        public static void LoadLanguage(DevExpress.XtraEditors.XtraUserControl form)
        {
            if ((int)BrireToCamModel.Settings.GlobalSettings.CurrentLanguage != 2052)
            {
                Globalization.FormItem formelement = Globalization.GlobalLanguage.LanguageLibrary.Forms.Find(i => i.Key == form.Name);
                if (formelement != null)
                {
                    LoadLanguage(form.Controls, formelement.Controls);
                }
            }
        }

        /// <summary> 
        /// 加载语言
        /// </summary>
        private static void LoadLanguage(System.Windows.Forms.Control.ControlCollection controls, List<Globalization.Item> items)
        {
            foreach (System.Windows.Forms.Control control in controls)
            {
                if (control != null)
                {
                    //简单按钮/简单标签/绘制选择框/tabpage
                    if (control is DevExpress.XtraEditors.SimpleButton || control is DevExpress.XtraEditors.LabelControl || control is DevExpress.XtraEditors.CheckEdit || control is DevExpress.XtraTab.XtraTabPage || control is System.Windows.Forms.TabPage || control is System.Windows.Forms.LinkLabel)
                    {
                        Globalization.Item item = items.Find(i => i.Key == control.Name);
                        if (item != null)
                        {
                            control.Text = item.Value;
                        }
                    }
                    //浮动面板
                    else if (control is DevExpress.XtraBars.Docking.DockPanel)
                    {
                        DevExpress.XtraBars.Docking.DockPanel panel = control as DevExpress.XtraBars.Docking.DockPanel;

                        Globalization.Item item = items.Find(i => i.Key == panel.Name);
                        if (item != null)
                        {
                            string[] text = item.Value.Split('|');
                            if (text.Length > 0)
                            {
                                panel.Text = text[0];
                                if (text.Length > 1)
                                {
                                    string[] texts = text[1].Split('&');
                                    for (int i = 0; i < texts.Length; i++)
                                    {
                                        DevExpress.XtraBars.Docking.CustomHeaderButton button = panel.CustomHeaderButtons[i] as DevExpress.XtraBars.Docking.CustomHeaderButton;
                                        if (button != null)
                                        {
                                            button.ToolTip = texts[i];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //分组组件
                    else if (control is DevExpress.XtraEditors.GroupControl)
                    {
                        DevExpress.XtraEditors.GroupControl group = control as DevExpress.XtraEditors.GroupControl;

                        Globalization.Item item = items.Find(i => i.Key == group.Name);
                        if (item != null)
                        {
                            string[] text = item.Value.Split('|');
                            if (text.Length > 0)
                            {
                                group.Text = text[0];
                                if (text.Length > 1)
                                {
                                    string[] texts = text[1].Split('&');
                                    for (int i = 0; i < group.CustomHeaderButtons.Count && i < texts.Length; i++)
                                    {
                                        DevExpress.XtraEditors.ButtonsPanelControl.GroupBoxButton button = group.CustomHeaderButtons[i] as DevExpress.XtraEditors.ButtonsPanelControl.GroupBoxButton;
                                        if (button != null)
                                        {
                                            button.Caption = texts[i];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //单选组件
                    else if (control is DevExpress.XtraEditors.RadioGroup)
                    {
                        DevExpress.XtraEditors.RadioGroup radio = control as DevExpress.XtraEditors.RadioGroup;

                        Globalization.Item item = items.Find(i => i.Key == radio.Name);
                        if (item != null)
                        {
                            string[] texts = item.Value.Split('&');
                            for (int i = 0; i < texts.Length; i++)
                            {
                                radio.Properties.Items[i].Description = texts[i];
                            }
                        }
                    }
                    //文本框
                    else if (control is DevExpress.XtraEditors.TextEdit)
                    {
                        DevExpress.XtraEditors.TextEdit edit = control as DevExpress.XtraEditors.TextEdit;

                        Globalization.Item item = items.Find(i => i.Key == edit.Name);
                        if (item != null)
                        {
                            edit.Properties.NullText = item.Value;
                            edit.Properties.NullValuePrompt = item.Value;
                        }
                    }
                    //布局控件
                    else if (control is DevExpress.XtraLayout.LayoutControl)
                    {
                        foreach (DevExpress.XtraLayout.BaseLayoutItem layoutItem in (control as DevExpress.XtraLayout.LayoutControl).Root.Items.Cast<DevExpress.XtraLayout.BaseLayoutItem>())
                        {
                            Globalization.Item item = items.Find(i => i.Key == layoutItem.Name);
                            if (item != null)
                            {
                                layoutItem.Text = item.Value;
                            }
                        }
                    }
                    //菜单栏
                    else if (control is DevExpress.XtraBars.BarDockControl)
                    {
                        DevExpress.XtraBars.BarDockControl dock = control as DevExpress.XtraBars.BarDockControl;
                        foreach (var tsmiObj in dock.Manager.Items)
                        {
                            //多级目录
                            if (tsmiObj is DevExpress.XtraBars.BarSubItem)
                            {
                                DevExpress.XtraBars.BarSubItem barSub = tsmiObj as DevExpress.XtraBars.BarSubItem;

                                Globalization.Item item = items.Find(i => i.Key == barSub.Name);
                                if (item != null)
                                {
                                    barSub.Caption = item.Value;
                                }
                            }
                            //按钮1
                            else if (tsmiObj is DevExpress.XtraBars.BarButtonItem)
                            {
                                DevExpress.XtraBars.BarButtonItem barButton = tsmiObj as DevExpress.XtraBars.BarButtonItem;

                                Globalization.Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                            //按钮2
                            else if (tsmiObj is DevExpress.XtraBars.BarCheckItem)
                            {
                                DevExpress.XtraBars.BarCheckItem barButton = tsmiObj as DevExpress.XtraBars.BarCheckItem;

                                Globalization.Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                            //按钮3
                            else if (tsmiObj is DevExpress.XtraBars.BarEditItem)
                            {
                                DevExpress.XtraBars.BarEditItem barButton = tsmiObj as DevExpress.XtraBars.BarEditItem;

                                Globalization.Item item = items.Find(i => i.Key == barButton.Name);
                                if (item != null)
                                {
                                    barButton.Caption = item.Value;
                                }
                            }
                        }
                    }
                    //列表
                    else if (control is DevExpress.XtraGrid.GridControl)
                    {
                        DevExpress.XtraGrid.GridControl gc = control as DevExpress.XtraGrid.GridControl;
                        if (gc.ContextMenuStrip != null)
                        {
                            foreach (ToolStripItem tsmi in gc.ContextMenuStrip.Items)
                            {
                                Globalization.Item item = items.Find(i => i.Key == tsmi.Name);
                                if (item != null)
                                {
                                    tsmi.Text = item.Value;
                                }
                            }
                        }
                        foreach (object view in gc.Views)
                        {
                            DevExpress.XtraGrid.Views.Grid.GridView gv = view as DevExpress.XtraGrid.Views.Grid.GridView;
                            if (gv != null)
                            {
                                foreach (DevExpress.XtraGrid.Columns.GridColumn gc2 in gv.Columns.Cast<DevExpress.XtraGrid.Columns.GridColumn>())
                                {
                                    Globalization.Item item = items.Find(i => i.Key == gc2.Name);
                                    if (item != null)
                                    {
                                        gc2.Caption = item.Value;
                                    }
                                    var repositoryItem = gc2.ColumnEdit;
                                    if (repositoryItem != null)
                                    {
                                        if (repositoryItem is DevExpress.XtraEditors.Repository.RepositoryItem rItem)
                                        {
                                            Globalization.Item item1 = items.Find(i => i.Key == rItem.Name);
                                            if (item1 != null)
                                            {
                                                (repositoryItem as DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit).Buttons[0].Caption = item1.Value;
                                            }
                                        }
                                    }
                                }
                            }
                            DevExpress.XtraGrid.Views.Tile.TileView tv = view as DevExpress.XtraGrid.Views.Tile.TileView;
                            if (tv != null)
                            {
                                Globalization.Item item = items.Find(i => i.Key == tv.Name);
                                if (item != null)
                                {
                                    tv.OptionsFind.FindNullPrompt = item.Value;
                                }
                            }
                        }
                    }
                    //标签页
                    else if (control is DevExpress.XtraBars.Navigation.TabNavigationPage)
                    {
                        Globalization.Item item = items.Find(i => i.Key == control.Name);
                        if (item != null)
                        {
                            (control as DevExpress.XtraBars.Navigation.TabNavigationPage).Caption = item.Value;
                        }
                    }
                    //标签页容器
                    else if (control is DevExpress.XtraBars.Navigation.TabPane)
                    {
                        foreach (DevExpress.XtraBars.Navigation.TabNavigationPage page in (control as DevExpress.XtraBars.Navigation.TabPane).Pages.Cast<DevExpress.XtraBars.Navigation.TabNavigationPage>())
                        {
                            Globalization.Item item = items.Find(i => i.Key == page.Name);
                            if (item != null)
                            {
                                page.Caption = item.Value;
                            }
                            LoadLanguage(page.Controls, items);
                        }
                    }
                    //窗口
                    else if (control is DevExpress.XtraEditors.XtraUserControl)
                    {
                        Globalization.FormItem formelement = Globalization.GlobalLanguage.LanguageLibrary.Forms.Find(i => i.Key == control.Name);
                        if (formelement != null)
                        {
                            LoadLanguage(control.Controls, formelement.Controls);
                        }
                    }

                    if (control.HasChildren && !(control is DevExpress.XtraEditors.XtraUserControl))
                    {
                        LoadLanguage(control.Controls, items);
                    }
                }
            }
        }

        /// <summary> 
        /// 下拉框绑定值
        /// </summary>
        protected void BindComboBox(DevExpress.XtraEditors.ComboBoxEdit combo, BrireToCamModel.Entitys.ListItem[] items, object value)
        {
            combo.Properties.BeginUpdate();

            combo.EditValue = null;

            combo.Properties.Items.Clear();
            if (items != null && items.Length > 0)
            {
                combo.Properties.Items.AddRange(items);
            }

            if (value != null)
            {
                combo.EditValue = items?.FirstOrDefault(i => i.Value.Equals(value));
            }

            combo.Properties.EndUpdate();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
