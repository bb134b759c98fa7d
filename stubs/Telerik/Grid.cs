// Stand-in for the Telerik UI library's grid: a RadGridView on a Windows Forms DataGridView. Rows
// keep their values; with a self-reference (id and parent columns) the rows show as a tree, each
// child under its parent, indented and shown while the parent is expanded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Imitates the Telerik grid over a Windows Forms DataGridView. Column and row objects keep
    /// their own settings and values, and changes to rows, expansion or the self-reference clear
    /// the inner grid and add the rows again from those objects. Each shown row carries its row
    /// object in its Tag, which is how clicks, edits and formatting map back to it and how the
    /// untagged new-row line is told apart. Edits in the inner grid are copied into the row's
    /// values before CellValueChanged is raised. Formatting handlers get short-lived elements whose
    /// font, padding and border are then put on the inner cell style, and many settings are only
    /// stored and change nothing.
    /// </summary>
    public enum GridViewAutoSizeColumnsMode { None, Fill }

    public class GridViewDataColumn
    {
        internal RadGridView Owner;
        private int mWidth = 100;
        private bool mVisible = true;
        public string Name { get; set; } = "";
        public string HeaderText { get; set; } = "";
        public string FieldName { get; set; }
        public int Width { get { return mWidth; } set { mWidth = value; if (Owner != null) Owner.ApplyColumn(this); } }
        public int MaxWidth { get; set; }
        public int MinWidth { get; set; }
        public bool IsVisible { get { return mVisible; } set { mVisible = value; if (Owner != null) Owner.ApplyColumn(this); } }
        public bool ReadOnly { get; set; }
        public bool EnableExpressionEditor { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowSort { get; set; }
        public bool VisibleInColumnChooser { get; set; }
        public bool AutoEllipsis { get; set; }
        public bool WrapText { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public int Index { get { return Owner == null ? -1 : Owner.Columns.IndexOf(this); } }
        internal virtual DataGridViewColumn CreateColumn() { return new DataGridViewTextBoxColumn(); }
    }
    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public int MaxLength { get; set; }
        public bool Multiline { get; set; }
    }
    public class GridViewComboBoxColumn : GridViewDataColumn
    {
        private object mDataSource;
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public object DataSource { get { return mDataSource; } set { mDataSource = value; if (Owner != null) Owner.ApplyColumn(this); } }
        internal override DataGridViewColumn CreateColumn() { return new DataGridViewComboBoxColumn { FlatStyle = FlatStyle.Flat }; }
    }
    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
        internal override DataGridViewColumn CreateColumn() { return new DataGridViewCheckBoxColumn(); }
    }

    public class GridViewColumnCollection : IEnumerable<GridViewDataColumn>
    {
        private readonly RadGridView mOwner;
        private readonly List<GridViewDataColumn> mColumns = new List<GridViewDataColumn>();
        internal GridViewColumnCollection(RadGridView owner) { mOwner = owner; }
        public int Count { get { return mColumns.Count; } }
        public GridViewDataColumn this[int index] { get { return mColumns[index]; } }
        public GridViewDataColumn this[string name] { get { return mColumns.FirstOrDefault(c => c.Name == name); } }
        public int IndexOf(GridViewDataColumn column) { return mColumns.IndexOf(column); }
        public void Add(GridViewDataColumn column) { mColumns.Add(column); mOwner.AddColumn(column); }
        public void AddRange(params GridViewDataColumn[] columns) { foreach (var c in columns) Add(c); }
        public IEnumerator<GridViewDataColumn> GetEnumerator() { return mColumns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mColumns.GetEnumerator(); }
    }

    /// <summary>The settings the designer gives the grid's template; Columns are the grid's.</summary>
    public class GridViewTemplate : ISupportInitialize
    {
        private readonly RadGridView mOwner;
        internal GridViewTemplate(RadGridView owner) { mOwner = owner; }
        public GridViewColumnCollection Columns { get { return mOwner.Columns; } }
        /// <summary>
        /// Starts false in this stub, so no new-row line shows until it is set; in Telerik the new
        /// row is shown by default.
        /// </summary>
        public bool AllowAddNewRow { get; set; }
        public bool AllowCellContextMenu { get; set; }
        public bool AllowColumnChooser { get; set; }
        public bool AllowColumnHeaderContextMenu { get; set; }
        public bool AllowColumnReorder { get; set; }
        public bool AllowDeleteRow { get; set; }
        public bool AllowDragToGroup { get; set; }
        /// <summary>
        /// Kept but never read in this stub, so false does not stop editing as it does in Telerik;
        /// only the grid's or a column's ReadOnly does.
        /// </summary>
        public bool AllowEditRow { get; set; } = true;
        public bool AllowRowResize { get; set; }
        public bool AutoExpandGroups { get; set; }
        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get { return mOwner.Grid.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill ? GridViewAutoSizeColumnsMode.Fill : GridViewAutoSizeColumnsMode.None; }
            set { mOwner.Grid.AutoSizeColumnsMode = value == GridViewAutoSizeColumnsMode.Fill ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
        }
        /// <summary>
        /// Grouping, sorting and filtering flags are kept but never read in this stub: inner
        /// columns are always made not sortable, and no filter row or group panel is drawn, whereas
        /// in Telerik these flags switch the features on.
        /// </summary>
        public bool EnableCustomGrouping { get; set; }
        public bool EnableGrouping { get; set; }
        public bool EnableSorting { get; set; }
        public bool EnableFiltering { get; set; }
        public bool ShowFilteringRow { get; set; }
        public bool ShowRowHeaderColumn { get { return mOwner.Grid.RowHeadersVisible; } set { mOwner.Grid.RowHeadersVisible = value; } }
        public bool ShowColumnHeaders { get { return mOwner.Grid.ColumnHeadersVisible; } set { mOwner.Grid.ColumnHeadersVisible = value; } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GridViewRelationCollection
    {
        private readonly RadGridView mOwner;
        internal GridViewRelationCollection(RadGridView owner) { mOwner = owner; }
        /// <summary>Shows the rows as a tree: a row whose parent column holds another row's id goes under that row.</summary>
        public void AddSelfReference(GridViewTemplate template, string idColumn, string parentColumn)
        {
            mOwner.SelfReference = new[] { idColumn, parentColumn };
            mOwner.Rebuild();
        }
    }

    public class GridViewCellInfo
    {
        private readonly GridViewRowInfo mRow;
        private readonly int mIndex;
        internal GridViewCellInfo(GridViewRowInfo row, int index) { mRow = row; mIndex = index; }
        public object Value { get { return mRow.Values[mIndex]; } set { mRow.SetValue(mIndex, value); } }
        public GridViewDataColumn ColumnInfo { get { return mRow.Grid.Columns[mIndex]; } }
        public GridViewRowInfo RowInfo { get { return mRow; } }
    }

    public class GridViewCellInfoCollection
    {
        private readonly GridViewRowInfo mRow;
        internal GridViewCellInfoCollection(GridViewRowInfo row) { mRow = row; }
        public GridViewCellInfo this[int index] { get { return new GridViewCellInfo(mRow, index); } }
        public GridViewCellInfo this[string name] { get { return new GridViewCellInfo(mRow, mRow.Grid.Columns.IndexOf(mRow.Grid.Columns[name])); } }
        public int Count { get { return mRow.Values.Length; } }
    }

    public class GridViewRowInfo
    {
        internal readonly RadGridView Grid;
        internal object[] Values;
        internal DataGridViewRow ViewRow;
        private bool mExpanded;
        internal GridViewRowInfo(RadGridView grid, object[] values)
        {
            Grid = grid;
            Values = new object[grid.Columns.Count];
            Array.Copy(values, Values, Math.Min(values.Length, Values.Length));
            Cells = new GridViewCellInfoCollection(this);
        }
        public GridViewCellInfoCollection Cells { get; private set; }
        public object Tag { get; set; }
        public int MinHeight { get; set; }
        public int Index { get { return Grid.Rows.IndexOf(this); } }
        public bool IsSelected { get { return ViewRow != null && ViewRow.Selected; } set { if (ViewRow != null) ViewRow.Selected = value; } }
        public bool IsExpanded
        {
            get { return mExpanded; }
            set { if (mExpanded == value) return; mExpanded = value; Grid.Rebuild(); }
        }
        public void InvalidateRow() { if (ViewRow != null && ViewRow.DataGridView != null) Grid.Grid.InvalidateRow(ViewRow.Index); }
        internal void SetValue(int index, object value)
        {
            if (Equals(Values[index], value)) return;
            Values[index] = value;
            if (ViewRow != null) ViewRow.Cells[index].Value = value;
            Grid.RaiseValueChanged(this, index);
        }
    }
    public class GridViewDataRowInfo : GridViewRowInfo
    {
        internal GridViewDataRowInfo(RadGridView grid, object[] values) : base(grid, values) { }
    }

    /// <summary>All rows of the grid, flat, in the order they were added.</summary>
    public class GridViewRowCollection : IEnumerable<GridViewRowInfo>
    {
        private readonly RadGridView mOwner;
        private readonly List<GridViewRowInfo> mRows = new List<GridViewRowInfo>();
        internal GridViewRowCollection(RadGridView owner) { mOwner = owner; }
        public int Count { get { return mRows.Count; } }
        public GridViewRowInfo this[int index] { get { return mRows[index]; } }
        public int IndexOf(GridViewRowInfo row) { return mRows.IndexOf(row); }
        public int Add(params object[] values)
        {
            mRows.Add(new GridViewDataRowInfo(mOwner, values));
            mOwner.Rebuild();
            return mRows.Count - 1;
        }
        public GridViewRowInfo AddNew()
        {
            Add(new object[0]);
            return mRows[mRows.Count - 1];
        }
        public void Remove(GridViewRowInfo row) { if (mRows.Remove(row)) mOwner.Rebuild(); }
        public void RemoveAt(int index) { Remove(mRows[index]); }
        public void Clear() { mRows.Clear(); mOwner.Rebuild(); }
        public IEnumerator<GridViewRowInfo> GetEnumerator() { return mRows.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridViewCellEventArgs : EventArgs
    {
        public GridViewCellEventArgs(GridViewRowInfo row, GridViewDataColumn column, int rowIndex, int columnIndex)
        { Row = row; Column = column; RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public GridViewRowInfo Row { get; private set; }
        public GridViewDataColumn Column { get; private set; }
        public int RowIndex { get; private set; }
        public int ColumnIndex { get; private set; }
        public object Value { get { return Row == null || ColumnIndex < 0 ? null : Row.Values[ColumnIndex]; } }
    }
    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);

    public class GridViewCellCancelEventArgs : CancelEventArgs
    {
        public GridViewCellCancelEventArgs(GridViewRowInfo row, GridViewDataColumn column) { Row = row; Column = column; }
        public GridViewRowInfo Row { get; private set; }
        public GridViewDataColumn Column { get; private set; }
        public int ColumnIndex { get { return Column == null ? -1 : Column.Index; } }
        public int RowIndex { get { return Row == null ? -1 : Row.Index; } }
    }
    public delegate void GridViewCellCancelEventHandler(object sender, GridViewCellCancelEventArgs e);

    public class CurrentCellChangedEventArgs : EventArgs
    {
        public CurrentCellChangedEventArgs(GridViewCellInfo cell) { CurrentCell = cell; }
        public GridViewCellInfo CurrentCell { get; private set; }
    }
    public delegate void CurrentCellChangedEventHandler(object sender, CurrentCellChangedEventArgs e);

    /// <summary>What a formatting handler may change on a cell as it is shown: font, padding, border, colours.</summary>
    public class LightVisualElement : RadElement
    {
        public static readonly object PaddingProperty = new object();
        public static readonly object FontProperty = new object();
        public static readonly object DrawBorderProperty = new object();
        public Font Font { get; set; }
        public bool DrawBorder { get; set; } = true;
        /// <summary>
        /// In this stub only padding, font and border are reset, to the values the grid set at
        /// formatting, and the flags are ignored; Telerik resets whichever property it is given.
        /// </summary>
        public new void ResetValue(object property, ValueResetFlags flags)
        {
            if (property == PaddingProperty) Padding = DefaultPadding;
            else if (property == FontProperty) Font = DefaultFont;
            else if (property == DrawBorderProperty) DrawBorder = true;
        }
        internal Padding DefaultPadding;
        internal Font DefaultFont;
    }
    public class GridCellElement : LightVisualElement
    {
        public int ColumnIndex { get; internal set; }
        public GridViewRowInfo RowInfo { get; internal set; }
        public GridViewDataColumn ColumnInfo { get; internal set; }
        public object Value { get { return RowInfo == null ? null : RowInfo.Values[ColumnIndex]; } }
    }
    public class GridDataCellElement : GridCellElement
    {
        public GridExpanderItem ExpanderItem { get; internal set; }
    }
    public class GridGroupExpanderCellElement : GridCellElement
    {
        public GridExpanderItem Expander { get; } = new GridExpanderItem();
    }
    /// <summary>
    /// Sign settings are stored only in this stub: no expander is drawn, and a tree row opens only
    /// when IsExpanded is set in code, whereas Telerik draws an expander the user can click.
    /// </summary>
    public class ExpanderItem : RadElement
    {
        public enum SignStyles { PlusMinus, Triangle, Arrow }
        public float SignWidth { get; set; }
        public GradientStyles SignGradientStyle { get; set; }
        public bool DrawSignFill { get; set; }
        public bool DrawSignBorder { get; set; }
        public Size SignSize { get; set; }
        public SignStyles SignStyle { get; set; }
    }
    public class GridExpanderItem : ExpanderItem { }

    public class CellFormattingEventArgs : EventArgs
    {
        public CellFormattingEventArgs(GridCellElement element) { CellElement = element; }
        public GridCellElement CellElement { get; private set; }
        public GridViewRowInfo Row { get { return CellElement.RowInfo; } }
        public GridViewDataColumn Column { get { return CellElement.ColumnInfo; } }
        public int ColumnIndex { get { return CellElement.ColumnIndex; } }
    }
    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class GridRowElement : LightVisualElement
    {
        public GridViewRowInfo RowInfo { get; internal set; }
    }
    public class RowFormattingEventArgs : EventArgs
    {
        public RowFormattingEventArgs(GridRowElement element) { RowElement = element; }
        public GridRowElement RowElement { get; private set; }
    }
    public delegate void RowFormattingEventHandler(object sender, RowFormattingEventArgs e);

    /// <summary>The editor of the cell being edited.</summary>
    public class BaseGridEditor
    {
        internal Control Control;
        /// <summary>
        /// In this stub this is always the editing control's text, or null with no control, so a
        /// check box or combo editor gives a string; Telerik's editors give a value of their own
        /// type.
        /// </summary>
        public object Value
        {
            get { return Control == null ? null : Control.Text; }
            set { if (Control != null) Control.Text = value == null ? "" : value.ToString(); }
        }
    }
    public class RadTextBoxEditor : BaseGridEditor { }

    public class GridTableElement : RadElement
    {
        internal GridTableElement(RadGridView owner) { VScrollBar = new GridScrollBar(owner); }
        public GridScrollBar VScrollBar { get; private set; }
    }
    /// <summary>The grid's vertical scroll position, in rows.</summary>
    public class GridScrollBar
    {
        private readonly RadGridView mOwner;
        internal GridScrollBar(RadGridView owner) { mOwner = owner; }
        public int Value
        {
            get { return Math.Max(0, mOwner.Grid.FirstDisplayedScrollingRowIndex); }
            set { if (value >= 0 && value < mOwner.Grid.Rows.Count) mOwner.Grid.FirstDisplayedScrollingRowIndex = value; }
        }
        public int Maximum { get { return Math.Max(0, mOwner.Grid.Rows.Count - 1); } }
    }

    /// <summary>A data grid. Rows hold values by column; edits raise CellBeginEdit (cancellable),
    /// CellValueChanged and CellEndEdit; formatting events let the owner style each cell.</summary>
    public class RadGridView : UserControl, ISupportInitialize, IThemedControl
    {
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, BorderStyle = BorderStyle.None,
            RowHeadersVisible = false, AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells, BackgroundColor = SystemColors.Window
        };
        internal string[] SelfReference;
        private int mDefer;
        private bool mBuilding;

        public event GridViewCellEventHandler CellValueChanged, CellEndEdit, CellClick, CellEditorInitialized, CellDoubleClick;
        public event GridViewCellCancelEventHandler CellBeginEdit;
        public event CurrentCellChangedEventHandler CurrentCellChanged;
        public event CellFormattingEventHandler CellFormatting, ViewCellFormatting;
        public event RowFormattingEventHandler ViewRowFormatting, RowFormatting;
        public event EventHandler SelectionChanged;
        public event EventHandler<GridViewRowEventArgs> UserAddedRow;
        public event GridViewRowCancelEventHandler UserDeletingRow;

        public RadGridView()
        {
            Columns = new GridViewColumnCollection(this);
            Rows = new GridViewRowCollection(this);
            MasterTemplate = new GridViewTemplate(this);
            Relations = new GridViewRelationCollection(this);
            TableElement = new GridTableElement(this);
            Controls.Add(Grid);
            Grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            Grid.CellBeginEdit += Grid_CellBeginEdit;
            Grid.CellEndEdit += Grid_CellEndEdit;
            Grid.EditingControlShowing += Grid_EditingControlShowing;
            Grid.CellClick += (s, e) => { if (CellClick != null) CellClick(this, CellArgs(e.RowIndex, e.ColumnIndex)); };
            Grid.CellDoubleClick += (s, e) => { if (CellDoubleClick != null) CellDoubleClick(this, CellArgs(e.RowIndex, e.ColumnIndex)); OnDoubleClick(e); };
            Grid.CurrentCellChanged += (s, e) => { if (!mBuilding && CurrentCellChanged != null) CurrentCellChanged(this, new CurrentCellChangedEventArgs(CurrentCell)); };
            Grid.SelectionChanged += (s, e) => { if (!mBuilding && SelectionChanged != null) SelectionChanged(this, e); };
            Grid.CellFormatting += Grid_CellFormatting;
            Grid.RowPrePaint += Grid_RowPrePaint;
            Grid.CellContentClick += (s, e) => { if (Grid.IsCurrentCellDirty) Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Grid.CurrentCellDirtyStateChanged += (s, e) => { if (Grid.CurrentCell is DataGridViewCheckBoxCell) Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Grid.CellMouseUp += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn) Grid.EndEdit(); };
            // A check box changed with the space bar is committed as a click's is.
            Grid.KeyUp += (s, e) => { if (e.KeyCode == Keys.Space && Grid.CurrentCell is DataGridViewCheckBoxCell) Grid.EndEdit(); };
            Grid.CellValueChanged += Grid_CellValueChanged;
            Grid.UserDeletingRow += Grid_UserDeletingRow;
            Grid.DataError += (s, e) => { e.ThrowException = false; };
            Grid.KeyDown += (s, e) => OnKeyDown(e);
            Grid.MouseDown += (s, e) => OnMouseDown(e);
            Grid.MouseUp += (s, e) => OnMouseUp(e);
        }

        public GridViewColumnCollection Columns { get; private set; }
        public GridViewRowCollection Rows { get; private set; }
        public GridViewTemplate MasterTemplate { get; private set; }
        public GridViewRelationCollection Relations { get; private set; }
        public GridTableElement TableElement { get; private set; }
        public BaseGridEditor ActiveEditor { get; private set; }
        public int RowCount { get { return Rows.Count; } }
        public bool IsInEditMode { get { return Grid.IsCurrentCellInEditMode; } }
        public RootRadElement RootElement { get; } = new RootRadElement();
        /// <summary>
        /// Stored only in this stub; no theme is applied, unlike in Telerik.
        /// </summary>
        public string ThemeName { get; set; }
        public bool AutoGenerateHierarchy { get; set; }
        public bool AutoSizeRows
        {
            get { return Grid.AutoSizeRowsMode != DataGridViewAutoSizeRowsMode.None; }
            set { Grid.AutoSizeRowsMode = value ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None; }
        }
        public bool EnableCustomGrouping { get; set; }
        public bool EnableGrouping { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ReadOnly { get { return Grid.ReadOnly; } set { Grid.ReadOnly = value; } }
        public bool AllowAddNewRow { get { return MasterTemplate.AllowAddNewRow; } set { MasterTemplate.AllowAddNewRow = value; } }
        public bool ShowGridLines
        {
            get { return Grid.CellBorderStyle != DataGridViewCellBorderStyle.None; }
            set { Grid.CellBorderStyle = value ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None; }
        }
        public GridViewLocalization Localization { get; } = new GridViewLocalization();

        public List<GridViewRowInfo> SelectedRows
        {
            get { return Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (GridViewRowInfo)r.Tag).Where(r => r != null).ToList(); }
        }
        public List<GridViewCellInfo> SelectedCells
        {
            get
            {
                return Grid.SelectedCells.Cast<DataGridViewCell>().Where(c => c.OwningRow.Tag != null)
                    .Select(c => new GridViewCellInfo((GridViewRowInfo)c.OwningRow.Tag, c.ColumnIndex)).ToList();
            }
        }
        public GridViewRowInfo CurrentRow
        {
            get { return Grid.CurrentRow == null ? null : (GridViewRowInfo)Grid.CurrentRow.Tag; }
            set { if (value != null && value.ViewRow != null && value.ViewRow.DataGridView != null) Grid.CurrentCell = value.ViewRow.Cells.Cast<DataGridViewCell>().First(c => c.Visible); }
        }
        public GridViewCellInfo CurrentCell
        {
            get { var c = Grid.CurrentCell; return c == null || c.OwningRow.Tag == null ? null : new GridViewCellInfo((GridViewRowInfo)c.OwningRow.Tag, c.ColumnIndex); }
        }

        public bool EndEdit() { return Grid.EndEdit(); }
        public void BeginEdit() { Grid.BeginEdit(true); }
        public void CancelEdit() { Grid.CancelEdit(); Grid.EndEdit(); }

        /// <summary>Holds off showing the rows until the returned object is disposed.</summary>
        public IDisposable DeferRefresh()
        {
            mDefer++;
            return new Deferral(this);
        }
        private sealed class Deferral : IDisposable
        {
            private RadGridView mGrid;
            public Deferral(RadGridView grid) { mGrid = grid; }
            public void Dispose() { if (mGrid == null) return; mGrid.mDefer--; mGrid.Rebuild(); mGrid = null; }
        }

        internal void AddColumn(GridViewDataColumn column)
        {
            column.Owner = this;
            DataGridViewColumn c = column.CreateColumn();
            c.Name = column.Name;
            c.HeaderText = column.HeaderText;
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            Grid.Columns.Add(c);
            ApplyColumn(column);
        }
        internal void ApplyColumn(GridViewDataColumn column)
        {
            DataGridViewColumn c = Grid.Columns[column.Index];
            c.Visible = column.IsVisible;
            c.ReadOnly = column.ReadOnly;
            c.HeaderText = column.HeaderText;
            if (column.Width > 0) { c.Width = column.Width; c.FillWeight = column.Width; }
            if (column.MaxWidth > 0) c.Resizable = DataGridViewTriState.True;
            var combo = column as GridViewComboBoxColumn;
            if (combo != null && combo.DataSource is IEnumerable)
            {
                var cc = (DataGridViewComboBoxColumn)c;
                cc.Items.Clear();
                foreach (object o in (IEnumerable)combo.DataSource) cc.Items.Add(o);
            }
        }

        /// <summary>Lays the rows out again: in tree order under a self-reference, else as added.</summary>
        internal void Rebuild()
        {
            if (mDefer > 0) return;
            mBuilding = true;
            try
            {
                Grid.Rows.Clear();
                var depth = new Dictionary<GridViewRowInfo, int>();
                foreach (GridViewRowInfo row in Ordered(depth))
                {
                    var vr = new DataGridViewRow();
                    vr.CreateCells(Grid, row.Values.Select(v => v ?? (object)"").ToArray());
                    vr.Tag = row;
                    row.ViewRow = vr;
                    Grid.Rows.Add(vr);
                    if (SelfReference != null)
                    {
                        int title = FirstVisibleColumn();
                        if (title >= 0) vr.Cells[title].Style.Padding = new Padding(depth[row] * 16, 0, 0, 0);
                    }
                }
            }
            finally { mBuilding = false; }
            if (AllowAddNewRow) AddNewRowLine();
        }

        /// <summary>The last line, with the localization provider's prompt: typing into it adds a row and raises UserAddedRow.</summary>
        private void AddNewRowLine()
        {
            mBuilding = true;
            var line = new DataGridViewRow();
            line.CreateCells(Grid);
            int column = NewRowColumn();
            if (column >= 0) line.Cells[column].Value = global::Telerik.WinControls.UI.Localization.RadGridLocalizationProvider.CurrentProvider.GetLocalizedString("AddNewRowString");
            line.DefaultCellStyle.ForeColor = SystemColors.GrayText;
            Grid.Rows.Add(line);
            mBuilding = false;
        }
        private int NewRowColumn()
        {
            foreach (GridViewDataColumn c in Columns) if (c.IsVisible && !c.ReadOnly && c is GridViewTextBoxColumn) return c.Index;
            return -1;
        }
        private void NewRowLine_EndEdit(DataGridViewCellEventArgs e)
        {
            object value = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (value == null || value.ToString().Trim().Length == 0) { BeginInvoke((Action)Rebuild); return; }
            BeginInvoke((Action)(() =>
            {
                var values = new object[Columns.Count];
                values[e.ColumnIndex] = value;
                int index = Rows.Add(values);
                if (UserAddedRow != null) UserAddedRow(this, new GridViewRowEventArgs(Rows[index]));
            }));
        }
        private int FirstVisibleColumn()
        {
            foreach (GridViewDataColumn c in Columns) if (c.IsVisible) return c.Index;
            return -1;
        }
        private IEnumerable<GridViewRowInfo> Ordered(Dictionary<GridViewRowInfo, int> depth)
        {
            var all = Rows.ToList();
            if (SelfReference == null || Columns[SelfReference[0]] == null)
            {
                foreach (var r in all) { depth[r] = 0; yield return r; }
                yield break;
            }
            int id = Columns.IndexOf(Columns[SelfReference[0]]), parent = Columns.IndexOf(Columns[SelfReference[1]]);
            var ids = new HashSet<string>(all.Select(r => Convert.ToString(r.Values[id])));
            var result = new List<GridViewRowInfo>();
            Action<GridViewRowInfo, int> walk = null;
            walk = (row, level) =>
            {
                depth[row] = level;
                result.Add(row);
                if (!row.IsExpanded) return;
                string key = Convert.ToString(row.Values[id]);
                foreach (var child in all.Where(r => Convert.ToString(r.Values[parent]) == key && r != row)) walk(child, level + 1);
            };
            foreach (var root in all.Where(r => !ids.Contains(Convert.ToString(r.Values[parent])))) walk(root, 0);
            foreach (var r in result) yield return r;
        }

        private GridViewCellEventArgs CellArgs(int row, int column)
        {
            GridViewRowInfo info = row >= 0 ? (GridViewRowInfo)Grid.Rows[row].Tag : null;
            return new GridViewCellEventArgs(info, column >= 0 ? Columns[column] : null, info == null ? -1 : info.Index, column);
        }
        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var row = (GridViewRowInfo)Grid.Rows[e.RowIndex].Tag;
            if (row == null)
            {
                e.Cancel = e.ColumnIndex != NewRowColumn();
                if (!e.Cancel) Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = null;
                return;
            }
            var args = new GridViewCellCancelEventArgs(row, Columns[e.ColumnIndex]);
            if (CellBeginEdit != null) CellBeginEdit(this, args);
            e.Cancel = args.Cancel;
        }
        private void Grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var tb = e.Control as TextBox;
            if (tb != null) tb.Multiline = true;
            ActiveEditor = tb != null ? new RadTextBoxEditor { Control = e.Control } : new BaseGridEditor { Control = e.Control };
            if (CellEditorInitialized != null && Grid.CurrentCell != null)
                CellEditorInitialized(this, CellArgs(Grid.CurrentCell.RowIndex, Grid.CurrentCell.ColumnIndex));
        }
        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (mBuilding || e.RowIndex < 0 || Grid.Rows[e.RowIndex].Tag == null) return;
            var row = (GridViewRowInfo)Grid.Rows[e.RowIndex].Tag;
            object value = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (Equals(row.Values[e.ColumnIndex], value)) return;
            row.Values[e.ColumnIndex] = value;
            RaiseValueChanged(row, e.ColumnIndex);
        }
        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ActiveEditor = null;
            if (Grid.Rows[e.RowIndex].Tag == null) { NewRowLine_EndEdit(e); return; }
            if (CellEndEdit != null) CellEndEdit(this, CellArgs(e.RowIndex, e.ColumnIndex));
        }
        private void Grid_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            var row = (GridViewRowInfo)e.Row.Tag;
            e.Cancel = true;
            if (row == null) return;
            var args = new GridViewRowCancelEventArgs(row);
            if (UserDeletingRow != null) UserDeletingRow(this, args);
            if (!args.Cancel) Rows.Remove(row);
        }
        internal void RaiseValueChanged(GridViewRowInfo row, int column)
        {
            if (CellValueChanged != null) CellValueChanged(this, new GridViewCellEventArgs(row, Columns[column], row.Index, column));
        }
        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || (CellFormatting == null && ViewCellFormatting == null)) return;
            var row = (GridViewRowInfo)Grid.Rows[e.RowIndex].Tag;
            if (row == null) return;
            var style = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style;
            var element = new GridDataCellElement
            {
                RowInfo = row, ColumnIndex = e.ColumnIndex, ColumnInfo = Columns[e.ColumnIndex],
                DefaultFont = Font, DefaultPadding = style.Padding, Font = e.CellStyle.Font ?? Font, Padding = style.Padding
            };
            if (ViewCellFormatting != null) ViewCellFormatting(this, new CellFormattingEventArgs(element));
            if (CellFormatting != null) CellFormatting(this, new CellFormattingEventArgs(element));
            // Mono's combo cell paints nothing in a font other than the grid's.
            if (!(Grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)) e.CellStyle.Font = element.Font;
            e.CellStyle.Padding = element.Padding;
            // A cell's DrawBorder sets the lines of the whole inner grid in this stub, so the last
            // cell formatted decides them for every cell; in Telerik it applies to that cell
            // alone.
            Grid.CellBorderStyle = element.DrawBorder ? DataGridViewCellBorderStyle.Single : DataGridViewCellBorderStyle.None;
            // Mono draws no wrapped text at all in a row too low for one line, so the row grows to the font.
            DataGridViewRow viewRow = Grid.Rows[e.RowIndex];
            int height = (element.Font ?? Font).Height + element.Padding.Vertical + 6;
            if (viewRow.Height < height) viewRow.Height = height;
        }
        private void Grid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            var row = (GridViewRowInfo)Grid.Rows[e.RowIndex].Tag;
            if (row == null || (ViewRowFormatting == null && RowFormatting == null)) return;
            var element = new GridRowElement { RowInfo = row, Font = Font };
            if (ViewRowFormatting != null) ViewRowFormatting(this, new RowFormattingEventArgs(element));
            if (RowFormatting != null) RowFormatting(this, new RowFormattingEventArgs(element));
            // MinHeight is applied only while a row formatting handler is attached in this stub,
            // since the method returns earlier otherwise; in Telerik it holds for any row.
            if (row.MinHeight > 0) Grid.Rows[e.RowIndex].MinimumHeight = Math.Max(3, row.MinHeight);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GridViewRowEventArgs : EventArgs
    {
        public GridViewRowEventArgs(GridViewRowInfo row) { Row = row; }
        public GridViewRowInfo Row { get; private set; }
    }
    public class GridViewRowCancelEventArgs : CancelEventArgs
    {
        public GridViewRowCancelEventArgs(GridViewRowInfo row) { Rows = new[] { row }; }
        public GridViewRowInfo[] Rows { get; private set; }
    }
    public delegate void GridViewRowCancelEventHandler(object sender, GridViewRowCancelEventArgs e);

    public class GridViewLocalization { }
}

namespace Telerik.WinControls.UI.Localization
{
    /// <summary>The grid's texts by id; the new-row prompt is the one a grid asks for.</summary>
    public class RadGridLocalizationProvider
    {
        public static RadGridLocalizationProvider CurrentProvider { get; set; } = new RadGridLocalizationProvider();
        public virtual string GetLocalizedString(string id)
        {
            switch (id)
            {
                case "AddNewRowString": return "Click here to add a new row";
                // Every other id gives an empty string in this stub, whereas Telerik's default
                // provider returns a built-in English text for each id it knows.
                default: return "";
            }
        }
    }
}
