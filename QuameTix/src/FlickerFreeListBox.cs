using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// List box that paints itself into a buffer: the background and every visible item, each
    /// through DrawItem, in one pass, so redrawing the device list does not flicker.
    /// </summary>
    public class FlickerFreeListBox : ListBox
    {
        public FlickerFreeListBox()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush background = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(background, e.ClipRectangle);
            }
            for (int i = TopIndex; i < Items.Count; i++)
            {
                Rectangle bounds = GetItemRectangle(i);
                if (bounds.Top > ClientRectangle.Bottom)
                {
                    break;
                }
                if (!e.ClipRectangle.IntersectsWith(bounds))
                {
                    continue;
                }
                bool selected = GetSelected(i);
                OnDrawItem(new DrawItemEventArgs(e.Graphics, Font, bounds, i,
                    selected ? DrawItemState.Selected : DrawItemState.Default,
                    selected ? SystemColors.HighlightText : ForeColor,
                    selected ? SystemColors.Highlight : BackColor));
            }
            base.OnPaint(e);
        }
    }
}
