using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    // CLASS CUSTOMPANEL: MANAGES CUSTOM PANEL BORDER
    public class CustomPanel : Panel
    { // Default color
        /// <summary>
        /// Transparent by default, so no border is visible until BorderColor is set.
        /// </summary>
        private Color colorBorder = Color.Transparent;

        public CustomPanel()
        {
            // UserPaint makes the control paint itself, so OnPaint runs and the border gets drawn.
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
        } // End Function CustomPanel

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e); // Built-in Paint, draw external content

            Rectangle rect = ClientRectangle; // Get the panel client rectangle.
            // A 1-pixel pen rectangle covers Width+1 by Height+1 pixels. Shrinking by one keeps
            // the right and bottom edges inside, e.g. a 100x50 panel is outlined over x 0..99 and
            // y 0..49.
            rect.Width = rect.Width - 1; // Adjust spotted on the right..
            rect.Height = rect.Height - 1; // Adjust the point at bottom
            e.Graphics.DrawRectangle(new Pen(new SolidBrush(colorBorder), 1f), rect);
        } // Finish Function OnPaint

        // Property: Get and Set BorderColor
        public Color BorderColor
        {
            get
            {
                return colorBorder;
            }
            set
            {
                // The setter does not invalidate, so a new color shows on the next repaint.
                colorBorder = value;
            }
        } // End Property BorderColor
    }
}
