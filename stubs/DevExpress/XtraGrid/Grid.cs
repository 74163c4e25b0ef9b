// Stand-in for DevExpress.XtraGrid: a grid control showing a list through a grid view, drawn with a DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class ViewCollection : IEnumerable<BaseView>
    {
        private readonly List<BaseView> list = new List<BaseView>();

        public void AddRange(BaseView[] views) => list.AddRange(views);

        public IEnumerator<BaseView> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>Shows DataSource (a list) through MainView. RefreshDataSource reads the list again.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        private object dataSource;

        public GridControl()
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                AutoGenerateColumns = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                BackgroundColor = SystemColors.Window
            };
            Controls.Add(Grid);
        }

        internal DataGridView Grid { get; }

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                RefreshDataSource();
            }
        }

        public BaseView MainView { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public IEnumerable<BaseView> Views => ViewCollection;

        /// <summary>Reads the rows again from DataSource (on the grid's own thread).</summary>
        public void RefreshDataSource()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(RefreshDataSource));
                return;
            }
            (MainView as GridView)?.Reload();
        }

        public void BeginInit() { }

        public void EndInit()
        {
            (MainView as GridView)?.Reload();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    /// <summary>
    /// A column: FieldName is a property path of the row object ("CameraInfo.InstrumentSN"); a
    /// column with UnboundDataType gets its values from CustomUnboundColumnData instead.
    /// </summary>
    public class GridColumn
    {
        private string caption;

        public string Caption
        {
            get => caption;
            set
            {
                caption = value;
                if (Column != null)
                {
                    Column.HeaderText = value;
                }
            }
        }

        public string FieldName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Visible alone decides whether a column is shown here, and VisibleIndex only orders the
        /// shown columns. In DevExpress the two are tied: a VisibleIndex of -1 hides a column, and
        /// setting Visible gives it an index.
        /// </summary>
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public Type UnboundDataType { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();

        internal DataGridViewColumn Column { get; set; }

        internal bool IsUnbound => UnboundDataType != null;
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> list = new List<GridColumn>();

        public void AddRange(GridColumn[] columns) => list.AddRange(columns);

        public IEnumerator<GridColumn> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }

        public virtual void BeginInit() { }

        public virtual void EndInit() { }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, object row)
        {
            Column = column;
            Row = row;
        }

        public GridColumn Column { get; }
        public object Row { get; }
        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRowIndex, string displayText)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            DisplayText = displayText;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        internal GridHitInfo(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        /// <summary>The row under the point, or a negative number off the rows.</summary>
        public int RowHandle { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Tile
{
    public class TileViewOptionsFind
    {
        public string FindNullPrompt { get; set; }
    }

    public class TileView : BaseView
    {
        public TileViewOptionsFind OptionsFind { get; } = new TileViewOptionsFind();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { CellFocus, RowFocus, RowFullFocus, None }

    public class GridViewAppearances
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridOptionsView
    {
        /// <summary>
        /// The group panel is never shown here, whatever this is set to. DevExpress shows one above
        /// the rows while this is true, as it is by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class IndicatorObjectInfoArgs
    {
        public bool IsRowIndicator { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string DisplayText { get; set; }
    }

    public class RowIndicatorCustomDrawEventArgs : EventArgs
    {
        internal RowIndicatorCustomDrawEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
        public IndicatorObjectInfoArgs Info { get; } = new IndicatorObjectInfoArgs { IsRowIndicator = true };
    }

    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

    /// <summary>
    /// Rows of the grid control's DataSource, one per list item (row handle = list index). Cells
    /// show the column's value (or unbound value), passed through CustomColumnDisplayText and
    /// styled by RowCellStyle. A button column's caption comes from the button editor's
    /// CustomDrawButton as each cell is drawn; clicking it focuses the row and raises the editor's
    /// Click. A colour column opens a colour dialog, and a ColorPickEdit holding the cell's colour
    /// takes the choice and raises the editor's events. Edited text is written to the row object, then CellValueChanged follows.
    /// </summary>
    public class GridView : BaseView
    {
        private DataGridView attached;
        private bool loading;

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public int IndicatorWidth { get; set; } = -1;

        public event RowCellStyleEventHandler RowCellStyle;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CellValueChangedEventHandler CellValueChanged;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;

        private IList List => GridControl?.DataSource as IList;

        private DataGridView Dgv
        {
            get
            {
                DataGridView dgv = GridControl?.Grid;
                if (dgv != null && attached != dgv)
                {
                    Attach(dgv);
                }
                return dgv;
            }
        }

        public int FocusedRowHandle
        {
            get => Dgv?.CurrentCell?.RowIndex ?? -1;
            internal set
            {
                DataGridView dgv = Dgv;
                if (dgv != null && value >= 0 && value < dgv.Rows.Count && dgv.Columns.Count > 0)
                {
                    dgv.CurrentCell = dgv.Rows[value].Cells[FirstColumnIndex(dgv)];
                }
            }
        }

        public object GetRow(int rowHandle)
        {
            IList list = List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        public object GetFocusedRow() => GetRow(FocusedRowHandle);

        /// <summary>The row at a point given in the grid control's coordinates.</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            DataGridView dgv = Dgv;
            return new GridHitInfo(dgv == null ? -1 : dgv.HitTest(point.X, point.Y).RowIndex);
        }

        public override void EndInit()
        {
            Reload();
        }

        private void Attach(DataGridView dgv)
        {
            attached = dgv;
            dgv.CellPainting += Dgv_CellPainting;
            dgv.CellClick += Dgv_CellClick;
            dgv.CellValueChanged += Dgv_CellValueChanged;
            dgv.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && !dgv.Columns[e.ColumnIndex].ReadOnly) { dgv.BeginEdit(true); } };
            dgv.RowPostPaint += Dgv_RowPostPaint;
            // Columns are built only on this first attachment, so columns added or shown later do
            // not appear. DevExpress shows column changes at once.
            BuildColumns(dgv);
        }

        private static int FirstColumnIndex(DataGridView dgv)
        {
            return dgv.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).First().Index;
        }

        private void BuildColumns(DataGridView dgv)
        {
            dgv.Columns.Clear();
            dgv.RowHeadersVisible = OptionsView.ShowIndicator;
            if (IndicatorWidth > 0)
            {
                dgv.RowHeadersWidth = IndicatorWidth;
            }
            foreach (GridColumn column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn dgvColumn = column.ColumnEdit is RepositoryItemPictureEdit
                    ? new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom }
                    : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                dgvColumn.HeaderText = column.Caption;
                dgvColumn.Width = column.Width;
                dgvColumn.MinimumWidth = Math.Max(2, column.MinWidth);
                // Header clicks never sort here. DevExpress sorts by a header click unless sorting
                // is turned off.
                dgvColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgvColumn.ReadOnly = !column.OptionsColumn.AllowEdit || column.ColumnEdit is RepositoryItemButtonEdit || column.IsUnbound;
                dgvColumn.Tag = column;
                if (column.AppearanceCell.Options.UseTextOptions)
                {
                    dgvColumn.DefaultCellStyle.Alignment = column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                        : column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight
                        : DataGridViewContentAlignment.MiddleLeft;
                }
                column.Column = dgvColumn;
                dgv.Columns.Add(dgvColumn);
            }
        }

        /// <summary>Reads every row again; the focused row stays where it was when it still exists.</summary>
        internal void Reload()
        {
            DataGridView dgv = Dgv;
            if (dgv == null)
            {
                return;
            }
            int focused = FocusedRowHandle;
            IList list = List;
            loading = true;
            try
            {
                dgv.Rows.Clear();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        int index = dgv.Rows.Add();
                        FillRow(dgv.Rows[index], i, list[i]);
                    }
                }
            }
            finally
            {
                loading = false;
            }
            if (focused >= 0 && focused < dgv.Rows.Count)
            {
                FocusedRowHandle = focused;
            }
        }

        private void FillRow(DataGridViewRow dgvRow, int rowHandle, object row)
        {
            foreach (DataGridViewCell cell in dgvRow.Cells)
            {
                GridColumn column = (GridColumn)cell.OwningColumn.Tag;
                object value = GetValue(column, rowHandle, row);
                cell.Tag = value;
                if (cell is DataGridViewImageCell)
                {
                    cell.Value = value as Image;
                }
                else
                {
                    // CustomColumnDisplayText and RowCellStyle run only when a row is filled (on
                    // Reload or after a colour pick), not on every paint as in DevExpress. A
                    // change they depend on therefore shows only after RefreshDataSource.
                    CustomColumnDisplayTextEventArgs text = new CustomColumnDisplayTextEventArgs(column, rowHandle, value == null ? string.Empty : Convert.ToString(value));
                    CustomColumnDisplayText?.Invoke(this, text);
                    cell.Value = text.DisplayText;
                }
                RowCellStyleEventArgs style = new RowCellStyleEventArgs(rowHandle, column);
                RowCellStyle?.Invoke(this, style);
                if (!style.Appearance.ForeColor.IsEmpty)
                {
                    cell.Style.ForeColor = style.Appearance.ForeColor;
                }
                if (!style.Appearance.BackColor.IsEmpty)
                {
                    cell.Style.BackColor = style.Appearance.BackColor;
                }
            }
        }

        private object GetValue(GridColumn column, int rowHandle, object row)
        {
            // The handler is only asked for values, once per fill. Unbound columns are read-only
            // here, so no call ever hands an edited value back, unlike DevExpress, whose event
            // also carries set-data calls for edited cells.
            if (column.IsUnbound)
            {
                CustomColumnDataEventArgs data = new CustomColumnDataEventArgs(column, row);
                CustomUnboundColumnData?.Invoke(this, data);
                return data.Value;
            }
            if (string.IsNullOrEmpty(column.FieldName))
            {
                return null;
            }
            object value = row;
            foreach (string name in column.FieldName.Split('.'))
            {
                PropertyInfo property = value?.GetType().GetProperty(name);
                value = property?.GetValue(value);
            }
            return value;
        }

        /// <summary>Writes a value to the last property of the column's path on the row object.</summary>
        private static void SetValue(GridColumn column, object row, object value)
        {
            string[] names = column.FieldName.Split('.');
            object target = row;
            for (int i = 0; i < names.Length - 1 && target != null; i++)
            {
                target = target.GetType().GetProperty(names[i])?.GetValue(target);
            }
            PropertyInfo property = target?.GetType().GetProperty(names[names.Length - 1]);
            if (property != null && property.CanWrite)
            {
                object converted = value == null || property.PropertyType.IsInstanceOfType(value)
                    ? value
                    : TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(value);
                property.SetValue(target, converted);
            }
        }

        private void Dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (loading || e.RowIndex < 0)
            {
                return;
            }
            GridColumn column = (GridColumn)attached.Columns[e.ColumnIndex].Tag;
            object row = GetRow(e.RowIndex);
            if (row == null || string.IsNullOrEmpty(column.FieldName) || column.IsUnbound)
            {
                return;
            }
            object value = attached.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            SetValue(column, row, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, column));
        }

        private void Dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            GridColumn column = (GridColumn)attached.Columns[e.ColumnIndex].Tag;
            int rowHandle = e.RowIndex;
            if (column.ColumnEdit is RepositoryItemColorPickEdit colorEdit)
            {
                attached.BeginInvoke(new Action(() => PickColor(column, colorEdit, rowHandle)));
            }
            else if (column.ColumnEdit is RepositoryItemButtonEdit buttonEdit)
            {
                // Click is raised with the repository item as sender, for a click anywhere in the
                // cell. DevExpress raises editor events with the in-place editor as sender.
                attached.BeginInvoke(new Action(() => buttonEdit.RaiseClick(buttonEdit, EventArgs.Empty)));
            }
        }

        private void PickColor(GridColumn column, RepositoryItemColorPickEdit colorEdit, int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row == null)
            {
                return;
            }
            object old = GetValue(column, rowHandle, row);
            // A Windows colour dialog picks the colour here; the DevExpress ColorPickEdit drops
            // down its own colour palette instead.
            using (ColorDialog dialog = new ColorDialog { Color = old is Color c ? c : colorEdit.AutomaticColor })
            {
                if (dialog.ShowDialog(attached) != DialogResult.OK || Equals(old, dialog.Color))
                {
                    return;
                }
                ColorPickEdit editor = new ColorPickEdit(colorEdit);
                editor.LoadValue(old);
                if (!editor.ChangeEditValue(dialog.Color, false))
                {
                    return;
                }
                SetValue(column, row, editor.Color);
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column));
                if (rowHandle < attached.Rows.Count)
                {
                    loading = true;
                    FillRow(attached.Rows[rowHandle], rowHandle, row);
                    loading = false;
                }
            }
        }

        private void Dgv_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            GridColumn column = (GridColumn)attached.Columns[e.ColumnIndex].Tag;
            if (column.ColumnEdit is RepositoryItemColorPickEdit)
            {
                e.PaintBackground(e.CellBounds, true);
                Rectangle swatch = Rectangle.Inflate(e.CellBounds, -4, -4);
                if (attached.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag is Color color)
                {
                    using (Brush brush = new SolidBrush(color))
                    {
                        e.Graphics.FillRectangle(brush, swatch);
                    }
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
                e.Handled = true;
            }
            else if (column.ColumnEdit is RepositoryItemButtonEdit buttonEdit)
            {
                e.PaintBackground(e.CellBounds, true);
                Rectangle bounds = Rectangle.Inflate(e.CellBounds, -3, -3);
                // Only the first button is drawn, over the whole cell and always unpressed.
                // DevExpress draws each visible button of the editor.
                EditorButton button = buttonEdit.Buttons.Count > 0 ? buttonEdit.Buttons[0].Copy() : new EditorButton();
                buttonEdit.RaiseCustomDrawButton(buttonEdit, new CustomDrawButtonEventArgs(bounds, button));
                ControlPaint.DrawButton(e.Graphics, bounds, ButtonState.Normal);
                TextRenderer.DrawText(e.Graphics, button.DisplayText, attached.Font, bounds, SystemColors.ControlText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                e.Handled = true;
            }
        }

        private void Dgv_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (!attached.RowHeadersVisible)
            {
                return;
            }
            RowIndicatorCustomDrawEventArgs args = new RowIndicatorCustomDrawEventArgs(e.RowIndex);
            CustomDrawRowIndicator?.Invoke(this, args);
            // Only Info.DisplayText is used and Info.Appearance is ignored, whereas DevExpress
            // paints the indicator with that appearance.
            if (!string.IsNullOrEmpty(args.Info.DisplayText))
            {
                Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, attached.RowHeadersWidth, e.RowBounds.Height);
                TextRenderer.DrawText(e.Graphics, args.Info.DisplayText, attached.Font, header, SystemColors.ControlText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
