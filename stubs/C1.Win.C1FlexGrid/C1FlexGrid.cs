// Stands in for C1.Win.C1FlexGrid.C1FlexGrid on a DataGridView in virtual mode: the grid keeps its own rows and
// columns (the first Rows.Fixed rows become the column headers), styles, selection, clipboard text and events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : DataGridView, ISupportInitialize
    {
        bool initialising, syncing, selecting;
        CellRange? explicitSelection;
        CellRange lastSelection;
        Point lastMouse = new Point(-1, -1);

        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
            Styles = new CellStyleCollection(this);
            VirtualMode = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            MultiSelect = true;
            ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            Rows.Count = 2; Cols.Count = 10;
            lastSelection = new CellRange(this, -1, -1, -1, -1);
        }

        public new RowCollection Rows { get; }
        public ColumnCollection Cols { get; }
        public CellStyleCollection Styles { get; }
        public bool AllowEditing { get; set; } = true;
        public bool AllowDelete { get; set; }
        public bool AllowAddNew { get; set; }
        public AllowDraggingEnum AllowDragging { get; set; }
        public AllowMergingEnum AllowMerging { get; set; }
        public AllowSortingEnum AllowSorting { get; set; }
        public AllowResizingEnum AllowResizing
        {
            get => AllowUserToResizeColumns ? AllowResizingEnum.Columns : AllowResizingEnum.None;
            set => AllowUserToResizeColumns = value != AllowResizingEnum.None && value != AllowResizingEnum.Rows;
        }
        public bool AutoClipboard { get; set; }
        public bool ExtendLastCol { get; set; }
        public bool ShowCellLabels { get => ShowCellToolTips; set => ShowCellToolTips = value; }
        public EditFlags EditOptions { get; set; } = EditFlags.UseNumericEditor;
        public VisualStyle VisualStyle { get; set; }

        public event RowColEventHandler BeforeEdit;
        public event RowColEventHandler CellChanged;
        public event RowColEventHandler BeforeDeleteRow;
        public event RangeEventHandler AfterSelChange;
        public event BeforeMouseDownEventHandler BeforeMouseDown;

        public void BeginInit() { initialising = true; }
        public void EndInit() { initialising = false; SyncShape(); }

        #region cells

        /// <summary>A cell's value (row and column count the fixed ones); setting converts to the column's or row's
        /// data type when it can and raises CellChanged.</summary>
        public object this[int row, int col]
        {
            get => Rows[row].Data.TryGetValue(Cols[col], out var v) ? v : null;
            set
            {
                var r = Rows[row]; var c = Cols[col];
                r.Data[c] = Convert(value, c.DataType ?? r.DataType);
                if (row < Rows.Fixed) SyncShape(); else InvalidateCellAt(row, col);
                CellChanged?.Invoke(this, new RowColEventArgs(row, col));
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value)) return value;
            var s = value as string;
            if (s != null && s.Trim().Length == 0) return null;
            try { return System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture); }
            catch (Exception) { return value; }
        }

        public CellRange GetCellRange(int row, int col) => new CellRange(this, row, col, row, col);
        public CellRange GetCellRange(int r1, int c1, int r2, int c2) => new CellRange(this, r1, c1, r2, c2);

        void InvalidateCellAt(int row, int col)
        {
            int dr = row - Rows.Fixed;
            if (!syncing && dr >= 0 && dr < base.RowCount && col < ColumnCount) InvalidateCell(col, dr);
        }

        CellStyle StyleAt(int row, int col)
        {
            var r = Rows[row]; var c = Cols[col];
            if (r.Styles.TryGetValue(c, out var s)) return s;
            if (col < Cols.Fixed) return c.StyleFixed ?? r.StyleFixed ?? Styles["Fixed"];
            return r.Style ?? c.Style ?? Styles["Normal"];
        }

        #endregion

        #region shape

        /// <summary>Matches the DataGridView's columns and rows to the model.</summary>
        internal void SyncShape()
        {
            if (initialising || syncing || Cols == null || Rows == null) return;
            syncing = true;
            try
            {
                while (ColumnCount > Cols.Count) Columns.RemoveAt(ColumnCount - 1);
                for (int i = 0; i < Cols.Count; i++)
                {
                    var c = Cols[i];
                    bool combo = !string.IsNullOrEmpty(c.ComboList) && i >= Cols.Fixed;
                    DataGridViewColumn dc = i < ColumnCount ? Columns[i] : null;
                    if (dc == null || (dc is DataGridViewComboBoxColumn) != combo)
                    {
                        DataGridViewColumn n = combo ? new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, FlatStyle = FlatStyle.Flat } : new DataGridViewTextBoxColumn();
                        n.SortMode = DataGridViewColumnSortMode.NotSortable;
                        if (dc != null) Columns.RemoveAt(i);
                        Columns.Insert(i, n);
                        dc = n;
                    }
                    if (combo)
                    {
                        var items = ((DataGridViewComboBoxColumn)dc).Items;
                        items.Clear();
                        foreach (var s in c.ComboList.Split('|')) if (s.Length > 0) items.Add(s);
                    }
                    if (c.PendingCaption != null && Rows.Fixed > 0 && Rows.Count > 0 && !Rows[0].Data.ContainsKey(c)) Rows[0].Data[c] = c.PendingCaption;
                    dc.HeaderText = HeaderText(i);
                    dc.Visible = c.Visible;
                    dc.Width = c.Width > 0 ? c.Width : Cols.DefaultSize;
                    dc.ReadOnly = i < Cols.Fixed;
                    dc.Frozen = false;
                    dc.DefaultCellStyle.BackColor = i < Cols.Fixed ? SystemColors.Control : Color.Empty;
                    dc.AutoSizeMode = ExtendLastCol && i == Cols.Count - 1 ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
                }
                int rows = ColumnCount == 0 ? 0 : Math.Max(0, Rows.Count - Rows.Fixed);
                if (base.RowCount != rows) base.RowCount = rows;
                RowTemplate.Height = Rows.DefaultSize;
                for (int i = 0; i < rows; i++)
                {
                    var r = Rows[i + Rows.Fixed];
                    var dr = base.Rows[i];
                    int h = r.Height > 0 ? r.Height : Rows.DefaultSize;
                    if (dr.Height != h) dr.Height = h;
                    if (dr.Visible != r.Visible) dr.Visible = r.Visible;
                }
                ColumnHeadersVisible = Rows.Fixed > 0;
                if (ColumnHeadersVisible)
                {
                    int lines = Math.Max(1, Columns.Cast<DataGridViewColumn>().Select(dc => dc.HeaderText.Split('\n').Length).DefaultIfEmpty(1).Max());
                    int h = Rows.Count > 0 && Rows[0].Height > 0 ? Rows[0].Height : 0;
                    ColumnHeadersHeight = Math.Max(h, lines * (Font.Height + 2) + 6);
                }
            }
            finally { syncing = false; }
            Invalidate();
        }

        /// <summary>The header of a column: the distinct texts of its fixed rows, one per line.</summary>
        string HeaderText(int col)
        {
            var parts = new List<string>();
            for (int r = 0; r < Math.Min(Rows.Fixed, Rows.Count); r++)
            {
                var t = this[r, col]?.ToString();
                if (!string.IsNullOrEmpty(t) && t != "." && !parts.Contains(t)) parts.Add(t);
            }
            return string.Join("\n", parts).Replace("\r\n", "\n");
        }

        public void AutoSizeCol(int col) { if (col < ColumnCount) AutoResizeColumn(col, DataGridViewAutoSizeColumnMode.AllCells); }

        public void ShowCell(int row, int col)
        {
            int dr = row - Rows.Fixed;
            if (dr >= 0 && dr < base.RowCount && base.Rows[dr].Visible) FirstDisplayedScrollingRowIndex = dr;
            if (col >= 0 && col < ColumnCount && Columns[col].Visible && !Columns[col].Frozen) FirstDisplayedScrollingColumnIndex = col;
        }

        /// <summary>Columns as "count,fixed,...,Columns:i{Name:"..";Caption:"..";Width:n;DataType:System.Double;
        /// ComboList:"a|b";Visible:False;AllowEditing:False;Format:"..";}" entries separated by tabs.</summary>
        public string ColumnInfo
        {
            get => Cols.Count + "," + Cols.Fixed;
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                var head = value.Split(new[] { "Columns:" }, 2, StringSplitOptions.None);
                var nums = head[0].Split(',');
                if (int.TryParse(nums[0], out int count)) Cols.Count = count;
                if (nums.Length > 1 && int.TryParse(nums[1], out int fixedCols)) Cols.Fixed = fixedCols;
                if (head.Length < 2) return;
                foreach (Match m in Regex.Matches(head[1], @"(\d+)\{([^}]*)\}"))
                {
                    int i = int.Parse(m.Groups[1].Value);
                    if (i >= Cols.Count) continue;
                    var c = Cols[i];
                    foreach (var kv in Props(m.Groups[2].Value))
                    {
                        switch (kv.Key)
                        {
                            case "Name": c.Name = kv.Value; break;
                            case "Caption": c.Caption = kv.Value; break;
                            case "Width": if (int.TryParse(kv.Value, out int w)) c.Width = w; break;
                            case "DataType": c.DataType = Type.GetType(kv.Value); break;
                            case "ComboList": c.ComboList = kv.Value; break;
                            case "Format": c.Format = kv.Value; break;
                            case "Visible": c.Visible = !kv.Value.Equals("False", StringComparison.OrdinalIgnoreCase); break;
                            case "AllowEditing": c.AllowEditing = !kv.Value.Equals("False", StringComparison.OrdinalIgnoreCase); break;
                            case "TextAlign": if (Enum.TryParse(kv.Value, out TextAlignEnum a)) c.TextAlign = a; break;
                        }
                    }
                }
                SyncShape();
            }
        }

        /// <summary>Styles as "Name{BackColor:White;ForeColor:Blue;Format:..;TextAlign:CenterCenter;}" entries.</summary>
        public string StyleInfo
        {
            get => string.Join("\t", Styles.Select(s => s.Name + "{}"));
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                foreach (Match m in Regex.Matches(value, @"([A-Za-z0-9_.]+)\{([^}]*)\}"))
                {
                    var s = Styles.Add(m.Groups[1].Value);
                    foreach (var kv in Props(m.Groups[2].Value))
                    {
                        var conv = new ColorConverter();
                        try
                        {
                            switch (kv.Key)
                            {
                                case "BackColor": s.BackColor = (Color)conv.ConvertFromInvariantString(kv.Value); break;
                                case "ForeColor": s.ForeColor = (Color)conv.ConvertFromInvariantString(kv.Value); break;
                                case "Format": s.Format = kv.Value; break;
                                case "TextAlign": if (Enum.TryParse(kv.Value, out TextAlignEnum a)) s.TextAlign = a; break;
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        static IEnumerable<KeyValuePair<string, string>> Props(string body)
        {
            foreach (Match p in Regex.Matches(body, "([A-Za-z]+):(\"(?:[^\"]*)\"|[^;]*);?"))
                yield return new KeyValuePair<string, string>(p.Groups[1].Value, p.Groups[2].Value.Trim('"'));
        }

        #endregion

        #region virtual mode

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            int row = e.RowIndex + Rows.Fixed;
            if (row >= Rows.Count || e.ColumnIndex >= Cols.Count) return;
            var v = this[row, e.ColumnIndex];
            if (v != null && Columns[e.ColumnIndex] is DataGridViewComboBoxColumn cc)
            {
                var s = v.ToString();
                if (!cc.Items.Contains(s)) cc.Items.Add(s);
                v = s;
            }
            e.Value = v;
        }

        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValuePushed(e);
            this[e.RowIndex + Rows.Fixed, e.ColumnIndex] = e.Value;
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            int row = e.RowIndex + Rows.Fixed;
            if (e.RowIndex < 0 || row >= Rows.Count || e.ColumnIndex >= Cols.Count) return;
            var st = StyleAt(row, e.ColumnIndex);
            var col = Cols[e.ColumnIndex];
            string format = st?.Format ?? col.Format;
            if (st != null)
            {
                if (!st.BackColor.IsEmpty) e.CellStyle.BackColor = st.BackColor;
                if (!st.ForeColor.IsEmpty) e.CellStyle.ForeColor = st.ForeColor;
                if (st.Font != null) e.CellStyle.Font = st.Font;
            }
            var align = st != null && st.TextAlign != TextAlignEnum.GeneralCenter ? st.TextAlign : col.TextAlign;
            e.CellStyle.Alignment = Align(align, e.Value);
            if (!string.IsNullOrEmpty(format) && e.Value is IFormattable f)
            {
                e.Value = f.ToString(format, CultureInfo.CurrentCulture);
                e.FormattingApplied = true;
            }
        }

        static DataGridViewContentAlignment Align(TextAlignEnum a, object value)
        {
            if (a == TextAlignEnum.CenterCenter) return DataGridViewContentAlignment.MiddleCenter;
            return value is string || value == null ? DataGridViewContentAlignment.MiddleLeft : DataGridViewContentAlignment.MiddleRight;
        }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            int row = e.RowIndex + Rows.Fixed;
            if (!AllowEditing || e.ColumnIndex < Cols.Fixed || !Cols[e.ColumnIndex].AllowEditing || !Rows[row].AllowEditing) { e.Cancel = true; return; }
            var a = new RowColEventArgs(row, e.ColumnIndex);
            BeforeEdit?.Invoke(this, a);
            e.Cancel = a.Cancel;
            base.OnCellBeginEdit(e);
        }

        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        #endregion

        #region selection, mouse, keys, clipboard

        /// <summary>The current selection (grid coordinates).</summary>
        public CellRange Selection
        {
            get
            {
                if (explicitSelection.HasValue) return explicitSelection.Value;
                var cells = SelectedCells.Cast<DataGridViewCell>().ToList();
                if (cells.Count == 0)
                {
                    if (CurrentCell == null) return new CellRange(this, -1, -1, -1, -1);
                    int r = CurrentCell.RowIndex + Rows.Fixed;
                    return new CellRange(this, r, CurrentCell.ColumnIndex, r, CurrentCell.ColumnIndex);
                }
                int f = Rows.Fixed;
                return new CellRange(this, cells.Min(c => c.RowIndex) + f, cells.Min(c => c.ColumnIndex), cells.Max(c => c.RowIndex) + f, cells.Max(c => c.ColumnIndex));
            }
        }

        public int Row => CurrentCell == null ? -1 : CurrentCell.RowIndex + Rows.Fixed;
        public int Col => CurrentCell == null ? -1 : CurrentCell.ColumnIndex;

        /// <summary>The row under the mouse (a header gives 0, nothing gives -1).</summary>
        public int MouseRow
        {
            get
            {
                var h = HitTest(lastMouse.X, lastMouse.Y);
                if (h.Type == DataGridViewHitTestType.ColumnHeader) return 0;
                return h.RowIndex < 0 ? -1 : h.RowIndex + Rows.Fixed;
            }
        }

        public int MouseCol => HitTest(lastMouse.X, lastMouse.Y).ColumnIndex;

        public void Select(int row, int col) => Select(row, col, row, col, true);
        public void Select(int row, int col, bool show) => Select(row, col, row, col, show);

        /// <summary>Selects the range; r1/c1 becomes the current cell.</summary>
        public void Select(int r1, int c1, int r2, int c2, bool show)
        {
            selecting = true;
            try
            {
                ClearSelection();
                int f = Rows.Fixed;
                int top = Math.Max(Math.Min(r1, r2), f), bottom = Math.Max(r1, r2);
                int d1 = r1 - f;
                if (d1 >= 0 && d1 < base.RowCount && c1 >= 0 && c1 < ColumnCount && Columns[c1].Visible && base.Rows[d1].Visible)
                    CurrentCell = base.Rows[d1].Cells[c1];
                for (int r = top; r <= bottom && r - f < base.RowCount; r++)
                    for (int c = Math.Min(c1, c2); c <= Math.Max(c1, c2) && c < ColumnCount; c++)
                        if (c >= 0 && Columns[c].Visible) base.Rows[r - f].Cells[c].Selected = true;
                explicitSelection = new CellRange(this, r1, c1, r2, c2);
                if (show) ShowCell(r1, c1);
            }
            finally { selecting = false; }
            RaiseSelChange();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (selecting || syncing) return;
            explicitSelection = null;
            RaiseSelChange();
        }

        void RaiseSelChange()
        {
            if (Rows == null) return;
            var now = Selection;
            if (now.r1 == lastSelection.r1 && now.c1 == lastSelection.c1 && now.r2 == lastSelection.r2 && now.c2 == lastSelection.c2) return;
            lastSelection = now;
            AfterSelChange?.Invoke(this, new RangeEventArgs(now));
        }

        protected override void OnMouseMove(MouseEventArgs e) { lastMouse = e.Location; base.OnMouseMove(e); }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            lastMouse = e.Location;
            var a = new BeforeMouseDownEventArgs(e.Button, e.X, e.Y);
            BeforeMouseDown?.Invoke(this, a);
            if (!a.Cancel && e.Button != MouseButtons.Right) base.OnMouseDown(e);
        }

        /// <summary>Delete removes the selected rows when AllowDelete is set and whole rows are selected.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || e.KeyCode != Keys.Delete || !AllowDelete || IsCurrentCellInEditMode) return;
            var sel = Selection;
            var visible = Enumerable.Range(Cols.Fixed, Math.Max(0, Cols.Count - Cols.Fixed)).Where(c => Cols[c].Visible).ToList();
            if (visible.Count == 0 || sel.LeftCol > visible.First() || sel.RightCol < visible.Last() || sel.TopRow < Rows.Fixed) return;
            for (int r = sel.BottomRow; r >= sel.TopRow; r--)
            {
                var a = new RowColEventArgs(r, -1);
                BeforeDeleteRow?.Invoke(this, a);
                if (!a.Cancel) Rows.Remove(r);
            }
            e.Handled = true;
        }

        /// <summary>The selection as tab/line separated text; setting it writes that text into the selection from its
        /// top-left cell, within the selection.</summary>
        public string Clip
        {
            get
            {
                var s = Selection;
                var sb = new StringBuilder();
                for (int r = s.TopRow; r <= s.BottomRow && r >= 0; r++)
                {
                    var cells = new List<string>();
                    for (int c = s.LeftCol; c <= s.RightCol; c++)
                        if (Cols[c].Visible) cells.Add(Display(r, c));
                    sb.Append(string.Join("\t", cells)).Append("\r\n");
                }
                return sb.ToString();
            }
            set
            {
                var s = Selection;
                if (s.TopRow < 0 || value == null) return;
                var lines = value.TrimEnd('\r', '\n').Split('\n');
                for (int i = 0; i < lines.Length && s.TopRow + i <= s.BottomRow; i++)
                {
                    var items = lines[i].TrimEnd('\r').Split('\t');
                    int c = s.LeftCol;
                    foreach (var item in items)
                    {
                        while (c <= s.RightCol && !Cols[c].Visible) c++;
                        if (c > s.RightCol) break;
                        this[s.TopRow + i, c] = item;
                        c++;
                    }
                }
            }
        }

        string Display(int row, int col)
        {
            var v = this[row, col];
            var st = StyleAt(row, col);
            var format = st?.Format ?? Cols[col].Format;
            if (!string.IsNullOrEmpty(format) && v is IFormattable f) return f.ToString(format, CultureInfo.CurrentCulture);
            return v?.ToString() ?? "";
        }

        /// <summary>Puts the selection's text on the clipboard.</summary>
        public void Copy()
        {
            var text = Clip;
            if (!string.IsNullOrEmpty(text)) Clipboard.SetText(text);
        }

        #endregion
    }
}
