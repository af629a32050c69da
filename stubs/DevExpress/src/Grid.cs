// Stand-in for DevExpress.XtraGrid: GridControl is a DataGridView whose columns, styles and check-box editors come from its GridView and GridColumns.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class ControlNavigator
    {
        public Padding Margin { get; set; }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }

    public class ViewCollection : List<BaseView>
    {
    }

    /// <summary>
    /// A DataGridView bound to DataSource. The columns are the MainView's visible GridColumns in
    /// VisibleIndex order; a column edited by a RepositoryItemCheckEdit is a check-box column whose
    /// click (or Space) writes ValueChecked/ValueUnchecked straight into the bound row.
    /// </summary>
    public class GridControl : DataGridView
    {
        private BaseView FMainView;
        private bool FInitializing;

        /// <summary>
        /// The library's GridControl is its own control that paints rows through its views and is
        /// not a DataGridView. Here view settings take effect only as far as ApplyView copies them
        /// onto DataGridView properties.
        /// </summary>
        public GridControl()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            BackgroundColor = Color.White;
            BorderStyle = BorderStyle.None;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            EnableHeadersVisualStyles = false;
            DataError += delegate (object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
        }

        /// <summary>
        /// Here the navigator only stores Margin and nothing is drawn. In the library, GridControl
        /// can show a record navigator bar along its bottom edge.
        /// </summary>
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ViewCollection ViewCollection { get; } = new ViewCollection();

        public BaseView MainView
        {
            get { return FMainView; }
            set
            {
                FMainView = value;
                if (value != null) value.GridControl = this;
                ApplyView();
            }
        }

        internal void BeginInitView() { FInitializing = true; }
        internal void EndInitView() { FInitializing = false; ApplyView(); }

        /// <summary>Rebuilds the columns and styles from the main view.</summary>
        internal void ApplyView()
        {
            GridView view = FMainView as GridView;
            if (view == null || FInitializing) return;
            RowHeadersVisible = view.OptionsView.ShowIndicator;
            if (view.RowHeight > 0) RowTemplate.Height = view.RowHeight;
            ApplyStyle(ColumnHeadersDefaultCellStyle, view.Appearance.HeaderPanel, null);
            ApplyStyle(DefaultCellStyle, view.Appearance.Row, view.Appearance.FocusedRow);
            if (view.Appearance.Empty.Options.UseBackColor) BackgroundColor = view.Appearance.Empty.BackColor;

            // In this stub Visible and VisibleIndex are independent, so a column with Visible true
            // and VisibleIndex -1 is shown and sorted first. In the library, a column is visible
            // exactly when its VisibleIndex is 0 or more, and setting either one updates the
            // other.
            string[] wanted = view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).Select(c => c.Name ?? c.FieldName).ToArray();
            string[] present = Columns.Cast<DataGridViewColumn>().Select(c => c.Name).ToArray();
            if (wanted.SequenceEqual(present)) return;
            Columns.Clear();
            foreach (GridColumn column in view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn gridColumn;
                RepositoryItemCheckEdit check = column.ColumnEdit as RepositoryItemCheckEdit;
                gridColumn = check != null ? (DataGridViewColumn)new DataGridViewCheckBoxColumn { CellTemplate = new CheckEditCell() } : new DataGridViewTextBoxColumn();
                gridColumn.Tag = column;
                gridColumn.Name = column.Name ?? column.FieldName;
                gridColumn.DataPropertyName = column.FieldName;
                gridColumn.HeaderText = column.Caption ?? column.FieldName;
                // A check column is toggled by this control itself (see ToggleCheck), never edited in place.
                gridColumn.ReadOnly = check != null || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly;
                if (column.MinWidth > 0) gridColumn.MinimumWidth = column.MinWidth;
                if (column.Width > 0) gridColumn.FillWeight = column.Width;
                Columns.Add(gridColumn);
            }
            Rebind();
        }

        private BindingSource FWatched;
        private bool FRebinding;

        /// <summary>
        /// Sets DataSource again so the columns are bound to the current item properties (Mono binds
        /// them only when DataSource is set, not when columns or the source's DataMember change later).
        /// </summary>
        private void Rebind()
        {
            object source = DataSource;
            if (source == null || FRebinding) return;
            FRebinding = true;
            try
            {
                DataSource = null;
                DataSource = source;
            }
            finally { FRebinding = false; }
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);
            if (FRebinding) return;
            if (FWatched != null) FWatched.ListChanged -= OnWatchedListChanged;
            FWatched = DataSource as BindingSource;
            if (FWatched != null) FWatched.ListChanged += OnWatchedListChanged;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (NeedsRebind()) Rebind();
        }

        private void OnWatchedListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsHandleCreated && NeedsRebind()) BeginInvoke(new Action(delegate { if (NeedsRebind()) Rebind(); }));
        }

        /// <summary>True when a column names a property of the current rows but is not bound to it.</summary>
        private bool NeedsRebind()
        {
            if (FWatched == null || FRebinding) return false;
            PropertyDescriptorCollection properties = ((ITypedList)FWatched).GetItemProperties(null);
            foreach (DataGridViewColumn column in Columns)
                if (!column.IsDataBound && !string.IsNullOrEmpty(column.DataPropertyName) && properties.Find(column.DataPropertyName, true) != null)
                    return true;
            return false;
        }

        internal static RepositoryItemCheckEdit CheckEditOf(DataGridViewColumn column)
        {
            return column != null && column.Tag is GridColumn gridColumn ? gridColumn.ColumnEdit as RepositoryItemCheckEdit : null;
        }

        internal static bool IsChecked(RepositoryItemCheckEdit check, object value)
        {
            return value != null && value != DBNull.Value && string.Equals(Convert.ToString(value), Convert.ToString(check.ValueChecked));
        }

        /// <summary>Draws the box from the row value compared with ValueChecked (not from a bool value).</summary>
        private sealed class CheckEditCell : DataGridViewCheckBoxCell
        {
            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
                RepositoryItemCheckEdit check = CheckEditOf(OwningColumn);
                if (check == null || (paintParts & DataGridViewPaintParts.ContentForeground) == 0) return;
                Point location = new Point(cellBounds.X + (cellBounds.Width - 13) / 2, cellBounds.Y + (cellBounds.Height - 13) / 2);
                CheckBoxRenderer.DrawCheckBox(graphics, location, IsChecked(check, value) ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            }
        }

        /// <summary>A check cell shows ticked when the row value equals ValueChecked.</summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            RepositoryItemCheckEdit check = e.ColumnIndex >= 0 ? CheckEditOf(Columns[e.ColumnIndex]) : null;
            if (check != null)
            {
                e.Value = IsChecked(check, e.Value);
                e.FormattingApplied = true;
                return;
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0) ToggleCheck(e.RowIndex, Columns[e.ColumnIndex]);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && CurrentCell != null)
            {
                ToggleCheck(CurrentCell.RowIndex, Columns[CurrentCell.ColumnIndex]);
                e.Handled = true;
            }
        }

        /// <summary>Writes ValueUnchecked over a checked value and ValueChecked otherwise into the bound row.</summary>
        private void ToggleCheck(int rowIndex, DataGridViewColumn column)
        {
            RepositoryItemCheckEdit check = CheckEditOf(column);
            GridColumn gridColumn = column.Tag as GridColumn;
            if (check == null || !gridColumn.OptionsColumn.AllowEdit || gridColumn.OptionsColumn.ReadOnly) return;
            object item = Rows[rowIndex].DataBoundItem;
            PropertyDescriptor property = item == null ? null : TypeDescriptor.GetProperties(item).Find(column.DataPropertyName, true);
            if (property == null || property.IsReadOnly) return;
            object value = property.GetValue(item);
            property.SetValue(item, IsChecked(check, value) ? check.ValueUnchecked : check.ValueChecked);
            (item as IEditableObject)?.EndEdit();
            InvalidateRow(rowIndex);
        }

        private static void ApplyStyle(DataGridViewCellStyle style, AppearanceObject appearance, AppearanceObject focused)
        {
            if (appearance.Options.UseBackColor) style.BackColor = appearance.BackColor;
            if (appearance.Options.UseForeColor) style.ForeColor = appearance.ForeColor;
            if (appearance.Options.UseFont && appearance.Font != null) style.Font = appearance.Font;
            if (focused == null) return;
            if (focused.Options.UseBackColor) style.SelectionBackColor = focused.BackColor;
            if (focused.Options.UseForeColor) style.SelectionForeColor = focused.ForeColor;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        public void BeginInit() { GridControl?.BeginInitView(); }
        public void EndInit() { GridControl?.EndInitView(); }
        protected void Changed() { if (GridControl != null && GridControl.MainView == this) GridControl.ApplyView(); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        internal Action Changed;
        private bool FShowIndicator = true;
        /// <summary>
        /// This value is only stored and no group panel is ever shown. The library's GridView shows
        /// a group panel above the column headers when this is true, which is its default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get { return FShowIndicator; } set { FShowIndicator = value; Changed?.Invoke(); } }
    }

    public class GridViewAppearances
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    public class GridColumnCollection : List<GridColumn>
    {
    }

    public class GridView : BaseView
    {
        private int FRowHeight = -1;

        public GridView()
        {
            OptionsView.Changed = Changed;
            foreach (AppearanceObject appearance in new[] { Appearance.HeaderPanel, Appearance.Row, Appearance.FocusedRow, Appearance.Empty })
                appearance.Changed += delegate { Changed(); };
        }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public int RowHeight { get { return FRowHeight; } set { FRowHeight = value; Changed(); } }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public int MinWidth { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }
}
