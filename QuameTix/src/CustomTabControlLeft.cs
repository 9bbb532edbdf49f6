using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Tab control with its tabs down the left side and their captions written across, as on the
    /// configuration and send/receive pages. The selected tab is white and the others grey; the
    /// selected tab and the one under the mouse have the caption in the corporative colour.
    /// The forms repaint it when the mouse moves over it.
    /// </summary>
    public class CustomTabControlLeft : TabControl
    {
        public CustomTabControlLeft()
        {
            Alignment = TabAlignment.Left;
            SizeMode = TabSizeMode.Fixed;
            DrawMode = TabDrawMode.OwnerDrawFixed;
            // With the tabs on the left, Width is each tab's height and Height the strip's width.
            ItemSize = new Size(28, 150);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle tab = GetTabRect(e.Index);
            bool selected = e.Index == SelectedIndex;
            bool mouseOver = tab.Contains(PointToClient(Cursor.Position));

            using (SolidBrush background = new SolidBrush(selected ? Color.White : Color.FromArgb(240, 240, 240)))
            {
                e.Graphics.FillRectangle(background, tab);
            }
            Color caption = (selected || mouseOver) ? JalvirixOem.CorporativeColor : Color.FromArgb(80, 80, 80);
            Rectangle text = new Rectangle(tab.X + 8, tab.Y, tab.Width - 8, tab.Height);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, text, caption,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            base.OnDrawItem(e);
        }
    }
}
