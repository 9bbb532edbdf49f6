/*
 * Gives a grid column of buttons that each cell can show as disabled. Cells start enabled and then
 * paint as normal button cells. A disabled cell lets the base class draw only the background and
 * border, then draws an inactive button inset within the borders, with its text in the system
 * grey.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    /// <summary>
    /// Button cell that can be shown disabled: greyed out, as a button that cannot be pressed.
    /// Callers check Enabled before acting on a click.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        public bool Enabled { get; set; }

        public DataGridViewDisableButtonCell()
        {
            Enabled = true;
        }

        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            // Copied so that a clone keeps the cell's state; the base clone only knows base
            // properties.
            cell.Enabled = Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            // Background and border as any cell, then a flat inactive button with grey text.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & (DataGridViewPaintParts.Background | DataGridViewPaintParts.Border));

            // BorderWidths puts the left and top widths in X and Y and the right and bottom widths
            // in Width and Height. Example: an 80 x 22 cell with 1 px right and bottom borders
            // leaves 79 x 21, and the 2 px inset then leaves a 75 x 17 button.
            Rectangle borders = BorderWidths(advancedBorderStyle);
            Rectangle buttonArea = new Rectangle(cellBounds.X + borders.X, cellBounds.Y + borders.Y,
                cellBounds.Width - borders.X - borders.Width, cellBounds.Height - borders.Y - borders.Height);
            buttonArea.Inflate(-2, -2);
            if (buttonArea.Width > 0 && buttonArea.Height > 0)
            {
                ControlPaint.DrawButton(graphics, buttonArea, ButtonState.Inactive);
                // Only a string caption is drawn; a null or other value leaves the button blank.
                if (formattedValue is string)
                {
                    TextRenderer.DrawText(graphics, (string)formattedValue, cellStyle.Font, buttonArea, SystemColors.GrayText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }
}
