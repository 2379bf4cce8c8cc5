// Stands in for C1FlexGrid's model types (rows, columns, cell ranges, styles, event args, enums) used by Argon.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum { None }
    public enum AllowMergingEnum { None, FixedOnly }
    public enum AllowSortingEnum { None, SingleColumn }
    public enum AllowResizingEnum { None, Columns, Rows }
    public enum BorderDirEnum { Both }
    public enum BorderStyleEnum { None, Raised }
    public enum TextAlignEnum { GeneralCenter, CenterCenter }
    public enum VisualStyle { Custom, System }
    [Flags] public enum EditFlags { None = 0, UseNumericEditor = 8 }

    public class CellBorder
    {
        public int Width { get; set; }
        public BorderDirEnum Direction { get; set; }
        public BorderStyleEnum Style { get; set; }
        public Color Color { get; set; } = Color.Empty;
        internal void CopyFrom(CellBorder b) { Width = b.Width; Direction = b.Direction; Style = b.Style; Color = b.Color; }
    }

    /// <summary>A named look for cells: colours, font, number format and alignment.</summary>
    public class CellStyle
    {
        internal CellStyle(string name) { Name = name; }
        public string Name { get; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Font Font { get; set; }
        public string Format { get; set; }
        public TextAlignEnum TextAlign { get; set; } = TextAlignEnum.GeneralCenter;
        public CellBorder Border { get; } = new CellBorder();
        public Type DataType { get; set; }
        public string ComboList { get; set; }

        internal void CopyFrom(CellStyle s)
        {
            BackColor = s.BackColor; ForeColor = s.ForeColor; Font = s.Font; Format = s.Format; TextAlign = s.TextAlign;
        }
    }

    public class CellStyleCollection : IEnumerable<CellStyle>
    {
        readonly C1FlexGrid grid;
        readonly List<CellStyle> styles = new List<CellStyle>();
        internal CellStyleCollection(C1FlexGrid grid) { this.grid = grid; }

        public CellStyle this[string name] => styles.FirstOrDefault(s => s.Name == name);
        public int Count => styles.Count;
        public CellStyle Normal => this["Normal"] ?? Add("Normal");
        public CellStyle Fixed => this["Fixed"] ?? Add("Fixed");

        public CellStyle Add(string name) => Add(name, null);

        /// <summary>Adds (or returns) the named style; a new one starts as a copy of basedOn, with the grid font.</summary>
        public CellStyle Add(string name, CellStyle basedOn)
        {
            var s = this[name];
            if (s == null) { s = new CellStyle(name); styles.Add(s); }
            if (basedOn != null) s.CopyFrom(basedOn);
            if (s.Font == null) s.Font = grid.Font;
            return s;
        }

        public void Remove(string name) { styles.RemoveAll(s => s.Name == name); }
        public void Clear() { styles.Clear(); }
        public IEnumerator<CellStyle> GetEnumerator() => styles.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class RowCol
    {
        internal C1FlexGrid Grid;
        bool visible = true;
        public object UserData { get; set; }
        public Type DataType { get; set; }
        public CellStyle Style { get; set; }
        public CellStyle StyleFixed { get; set; }
        public bool AllowMerging { get; set; }
        public bool AllowEditing { get; set; } = true;
        public string Format { get; set; }
        public bool Visible { get => visible; set { visible = value; Grid?.SyncShape(); } }
        public abstract int Index { get; }
    }

    public class Row : RowCol
    {
        internal readonly Dictionary<Column, object> Data = new Dictionary<Column, object>();
        internal readonly Dictionary<Column, CellStyle> Styles = new Dictionary<Column, CellStyle>();
        int height = -1;
        public override int Index => Grid == null ? -1 : Grid.Rows.IndexOf(this);
        public int Height { get => height; set { height = value; Grid?.SyncShape(); } }
        public object this[int col] { get => Grid[Index, col]; set => Grid[Index, col] = value; }
    }

    public class Column : RowCol
    {
        int width = -1;
        string comboList, caption;
        public override int Index => Grid == null ? -1 : Grid.Cols.IndexOf(this);
        public string Name { get; set; }
        public int Width { get => width; set { width = value; Grid?.SyncShape(); } }
        public string ComboList { get => comboList; set { comboList = value; Grid?.SyncShape(); } }
        public TextAlignEnum TextAlign { get; set; } = TextAlignEnum.GeneralCenter;
        /// <summary>The column's title: the text of the first fixed row.</summary>
        public string Caption
        {
            get => Grid != null && Grid.Rows.Fixed > 0 && Grid.Rows.Count > 0 ? Grid[0, Index]?.ToString() : caption;
            set { caption = value; if (Grid != null && Grid.Rows.Fixed > 0 && Grid.Rows.Count > 0) Grid[0, Index] = value; }
        }
        internal string PendingCaption => caption;
    }

    public class RowCollection : IEnumerable<Row>
    {
        readonly C1FlexGrid grid;
        readonly List<Row> rows = new List<Row>();
        int fixedCount = 1, defaultSize = 19;
        internal RowCollection(C1FlexGrid grid) { this.grid = grid; }

        public Row this[int index] => rows[index];
        public int Fixed { get => fixedCount; set { fixedCount = value; grid.SyncShape(); } }
        public int DefaultSize { get => defaultSize; set { defaultSize = value; grid.SyncShape(); } }
        public int Count
        {
            get => rows.Count;
            set
            {
                while (rows.Count < value) rows.Add(new Row { Grid = grid });
                if (rows.Count > value) rows.RemoveRange(value, rows.Count - value);
                grid.SyncShape();
            }
        }
        public int IndexOf(Row row) => rows.IndexOf(row);
        public Row Add() { var r = new Row { Grid = grid }; rows.Add(r); grid.SyncShape(); return r; }
        public Row Insert(int index) { var r = new Row { Grid = grid }; rows.Insert(index, r); grid.SyncShape(); return r; }
        public void Remove(int index) { rows.RemoveAt(index); grid.SyncShape(); }
        public void Remove(Row row) { rows.Remove(row); grid.SyncShape(); }
        public void RemoveRange(int index, int count) { if (count > 0) rows.RemoveRange(index, count); grid.SyncShape(); }
        public IEnumerator<Row> GetEnumerator() => rows.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ColumnCollection : IEnumerable<Column>
    {
        readonly C1FlexGrid grid;
        readonly List<Column> cols = new List<Column>();
        int fixedCount = 1;
        internal ColumnCollection(C1FlexGrid grid) { this.grid = grid; }

        public Column this[int index] => cols[index];
        public Column this[string name] => cols.FirstOrDefault(c => c.Name == name);
        public int Fixed { get => fixedCount; set { fixedCount = value; grid.SyncShape(); } }
        public int DefaultSize { get; set; } = 75;
        public int Count
        {
            get => cols.Count;
            set
            {
                while (cols.Count < value) cols.Add(new Column { Grid = grid });
                if (cols.Count > value) RemoveRange(value, cols.Count - value);
                grid.SyncShape();
            }
        }
        public int IndexOf(Column col) => cols.IndexOf(col);
        public Column Add() { var c = new Column { Grid = grid }; cols.Add(c); grid.SyncShape(); return c; }
        public Column Insert(int index) { var c = new Column { Grid = grid }; cols.Insert(index, c); grid.SyncShape(); return c; }
        public void Remove(int index) { RemoveRange(index, 1); }
        public void RemoveRange(int index, int count)
        {
            if (count <= 0) return;
            foreach (var c in cols.GetRange(index, count))
                foreach (var r in grid.Rows) { r.Data.Remove(c); r.Styles.Remove(c); }
            cols.RemoveRange(index, count);
            grid.SyncShape();
        }
        public IEnumerator<Column> GetEnumerator() => cols.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A block of cells (r1,c1)-(r2,c2); r1/c1 is where the selection started.</summary>
    public struct CellRange
    {
        internal C1FlexGrid Grid;
        public int r1, c1, r2, c2;

        internal CellRange(C1FlexGrid grid, int r1, int c1, int r2, int c2) { Grid = grid; this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2; }

        public int TopRow => Math.Min(r1, r2);
        public int BottomRow => Math.Max(r1, r2);
        public int LeftCol => Math.Min(c1, c2);
        public int RightCol => Math.Max(c1, c2);
        public bool IsSingleCell => r1 == r2 && c1 == c2;
        public bool IsValid => Grid != null && r1 >= 0 && c1 >= 0 && BottomRow < Grid.Rows.Count && RightCol < Grid.Cols.Count;
        public bool ContainsRow(int row) => row >= TopRow && row <= BottomRow;
        public bool ContainsCol(int col) => col >= LeftCol && col <= RightCol;
        public bool Contains(int row, int col) => ContainsRow(row) && ContainsCol(col);

        /// <summary>The top-left cell's value; setting it writes every cell of the range.</summary>
        public object Data
        {
            get => IsValid ? Grid[TopRow, LeftCol] : null;
            set
            {
                if (!IsValid) return;
                for (int r = TopRow; r <= BottomRow; r++)
                    for (int c = LeftCol; c <= RightCol; c++) Grid[r, c] = value;
            }
        }

        /// <summary>The top-left cell's own style; setting it styles every cell of the range (null clears).</summary>
        public CellStyle Style
        {
            get => IsValid && Grid.Rows[TopRow].Styles.TryGetValue(Grid.Cols[LeftCol], out var s) ? s : null;
            set
            {
                if (!IsValid) return;
                for (int r = TopRow; r <= BottomRow; r++)
                    for (int c = LeftCol; c <= RightCol; c++)
                    {
                        if (value == null) Grid.Rows[r].Styles.Remove(Grid.Cols[c]);
                        else Grid.Rows[r].Styles[Grid.Cols[c]] = value;
                    }
                Grid.Invalidate();
            }
        }
    }

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col) { Row = row; Col = col; }
        public int Row { get; }
        public int Col { get; }
        public bool Cancel { get; set; }
    }

    public class RangeEventArgs : EventArgs
    {
        public RangeEventArgs(CellRange newRange) { NewRange = newRange; }
        public CellRange NewRange { get; }
        public bool Cancel { get; set; }
    }

    public class BeforeMouseDownEventArgs : EventArgs
    {
        public BeforeMouseDownEventArgs(MouseButtons button, int x, int y) { Button = button; X = x; Y = y; }
        public MouseButtons Button { get; }
        public int X { get; }
        public int Y { get; }
        public bool Cancel { get; set; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);
    public delegate void RangeEventHandler(object sender, RangeEventArgs e);
    public delegate void BeforeMouseDownEventHandler(object sender, BeforeMouseDownEventArgs e);
}
