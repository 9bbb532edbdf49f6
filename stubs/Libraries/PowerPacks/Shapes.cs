// Stand-in for the Microsoft.VisualBasic.PowerPacks library: ShapeContainer, a control that draws
// the shapes put in it, and LineShape, a line between two points of that container.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    /// <summary>
    /// Unlike the PowerPacks Shape, which can be hit-tested and raises Click and other mouse
    /// events, this one only stores its look and repaints its container when that changes.
    /// </summary>
    public abstract class Shape : Component
    {
        private Color _borderColor = SystemColors.ControlText;
        private int _borderWidth = 1;
        private bool _visible = true;

        public string Name { get; set; }

        public ShapeContainer Parent { get; internal set; }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Parent?.Invalidate(); }
        }

        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = Math.Max(1, value); Parent?.Invalidate(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Parent?.Invalidate(); }
        }

        internal abstract void Draw(Graphics g);
    }

    public class LineShape : Shape
    {
        private int _x1, _y1, _x2, _y2;

        public LineShape()
        {
        }

        public LineShape(int x1, int y1, int x2, int y2)
        {
            _x1 = x1; _y1 = y1; _x2 = x2; _y2 = y2;
        }

        public int X1 { get { return _x1; } set { _x1 = value; Parent?.Invalidate(); } }
        public int Y1 { get { return _y1; } set { _y1 = value; Parent?.Invalidate(); } }
        public int X2 { get { return _x2; } set { _x2 = value; Parent?.Invalidate(); } }
        public int Y2 { get { return _y2; } set { _y2 = value; Parent?.Invalidate(); } }

        public Point StartPoint
        {
            get { return new Point(_x1, _y1); }
            set { X1 = value.X; Y1 = value.Y; }
        }

        public Point EndPoint
        {
            get { return new Point(_x2, _y2); }
            set { X2 = value.X; Y2 = value.Y; }
        }

        /// <summary>
        /// Always a solid line of BorderColor and BorderWidth; the PowerPacks line also offers
        /// dashed border styles, which this stub lacks.
        /// </summary>
        internal override void Draw(Graphics g)
        {
            using (var pen = new Pen(BorderColor, BorderWidth))
                g.DrawLine(pen, _x1, _y1, _x2, _y2);
        }
    }

    public class ShapeCollection : Collection<Shape>
    {
        private readonly ShapeContainer _owner;

        internal ShapeCollection(ShapeContainer owner)
        {
            _owner = owner;
        }

        public void AddRange(Shape[] shapes)
        {
            foreach (Shape s in shapes)
                Add(s);
        }

        protected override void InsertItem(int index, Shape item)
        {
            base.InsertItem(index, item);
            item.Parent = _owner;
            _owner.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            _owner.Invalidate();
        }
    }

    /// <summary>A see-through control, usually filling its parent, on which its shapes are drawn.</summary>
    public class ShapeContainer : UserControl
    {
        public ShapeContainer()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Dock = DockStyle.Fill;
            Shapes = new ShapeCollection(this);
        }

        public ShapeCollection Shapes { get; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Shape s in Shapes)
            {
                if (s.Visible)
                    s.Draw(e.Graphics);
            }
        }
    }
}
