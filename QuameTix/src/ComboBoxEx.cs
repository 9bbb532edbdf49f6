using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Combo box of the forms. The designer sets it to DrawMode.OwnerDrawFixed and no form draws
    /// its items, so the box draws each item's text itself: the selected item in the highlight
    /// colours, the others in the box's colours.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when the box has nothing selected, and only the background is drawn.
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
