using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    public class DataGridViewCheckAndTextColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewCheckAndTextColumn()
        {
            CellTemplate = new DataGridViewCheckAndTextCell();
        }
    }

    /// <summary>
    /// Check box cell with a caption beside the box, for example a discovered device's name.
    /// Value is the check (bool); Text is the caption.
    /// </summary>
    public class DataGridViewCheckAndTextCell : DataGridViewCheckBoxCell
    {
        /// <summary>
        /// Room the check box takes at the left of the cell before the caption starts.
        /// </summary>
        private const int CHECKBOX_WIDTH = 20;

        public string Text { get; set; }

        public DataGridViewCheckAndTextCell()
        {
            // The box sits at the left so the caption fits beside it.
            Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        public override object Clone()
        {
            DataGridViewCheckAndTextCell cell = (DataGridViewCheckAndTextCell)base.Clone();
            cell.Text = Text;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);
            if (string.IsNullOrEmpty(Text) || (paintParts & DataGridViewPaintParts.ContentForeground) == 0)
            {
                return;
            }
            Rectangle borders = BorderWidths(advancedBorderStyle);
            Rectangle textArea = new Rectangle(cellBounds.X + borders.X + cellStyle.Padding.Left + CHECKBOX_WIDTH, cellBounds.Y + borders.Y,
                cellBounds.Width - borders.X - borders.Width - cellStyle.Padding.Left - CHECKBOX_WIDTH, cellBounds.Height - borders.Y - borders.Height);
            if (textArea.Width > 0 && textArea.Height > 0)
            {
                bool selected = (elementState & DataGridViewElementStates.Selected) != 0;
                TextRenderer.DrawText(graphics, Text, cellStyle.Font, textArea,
                    selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
