// Stands in for Microsoft.VisualBasic.PowerPacks (ShapeContainer, LineShape): a transparent surface that draws its lines.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public abstract class Shape : IDisposable
    {
        ShapeContainer parent;
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public ShapeContainer Parent
        {
            get => parent;
            set { if (parent == value) return; parent?.Shapes.Remove(this); parent = value; if (value != null && !value.Shapes.Contains(this)) value.Shapes.Add(this); }
        }
        internal abstract void Draw(Graphics g);
        public void Dispose() { }
    }

    public class LineShape : Shape
    {
        public LineShape() { }
        public LineShape(int x1, int y1, int x2, int y2) { X1 = x1; Y1 = y1; X2 = x2; Y2 = y2; }
        public int X1 { get; set; }
        public int Y1 { get; set; }
        public int X2 { get; set; }
        public int Y2 { get; set; }
        public Color BorderColor { get; set; } = SystemColors.WindowText;
        internal override void Draw(Graphics g)
        {
            using (var p = new Pen(BorderColor)) g.DrawLine(p, X1, Y1, X2, Y2);
        }
    }

    public class ShapeCollection : CollectionBase
    {
        readonly ShapeContainer owner;
        internal ShapeCollection(ShapeContainer owner) { this.owner = owner; }
        public Shape this[int index] => (Shape)List[index];
        public void Add(Shape shape) { if (!List.Contains(shape)) List.Add(shape); }
        public void AddRange(Shape[] shapes) { foreach (var s in shapes) Add(s); }
        public void Remove(Shape shape) { List.Remove(shape); }
        public bool Contains(Shape shape) => List.Contains(shape);
        protected override void OnInsertComplete(int index, object value) { ((Shape)value).Parent = owner; owner.Invalidate(); }
        protected override void OnRemoveComplete(int index, object value) { owner.Invalidate(); }
    }

    /// <summary>Fills its parent behind the other controls and draws its shapes.</summary>
    public class ShapeContainer : UserControl
    {
        public ShapeContainer()
        {
            Shapes = new ShapeCollection(this);
            Dock = DockStyle.Fill;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }
        public ShapeCollection Shapes { get; }
        protected override void OnParentChanged(EventArgs e) { base.OnParentChanged(e); if (Parent != null) SendToBack(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Shape s in Shapes) if (s.Visible) s.Draw(e.Graphics);
        }
    }
}
