/*
 * Paint event arguments that also carry the drop-down's bounds, plus a helper that draws a focus
 * box inside them.
 */
using System.Windows.Forms;
using System.Drawing;

namespace EvteLin.Forms.Controls
{
    public class DropDownPaintEventArgs : PaintEventArgs
    {
        public Rectangle Bounds { get; private set; }

        public DropDownPaintEventArgs(
            Graphics graphics, Rectangle clipRect, Rectangle bounds)
            : base(graphics, clipRect)
        {
            this.Bounds = bounds;
        }

        public void DrawFocusRectangle()
        {
            Rectangle innerRect = Bounds;
            // Negative inflation shrinks each side by 3, so bounds of 100x20 at (0,0) give a 94x14
            // box at (3,3).
            innerRect.Inflate(-3, -3);
            ControlPaint.DrawFocusRectangle(Graphics, innerRect);
        }
    }
}
