/*
 * Gives a grid column of read-only status cells. Paint lets the base class draw the background,
 * border and selection. It then draws the content inside the borders, inset by 3 px, choosing in
 * order: a striped bar while the style is Marquee, whatever the value; a percentage bar for a
 * boxed numeric value; otherwise the value's text. The style is kept on each cell, and setting it
 * repaints that cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuameTix
{
    public class DataGridViewProgressColumn : DataGridViewColumn
    {
        public DataGridViewProgressColumn() : base(new DataGridViewProgressCell())
        {
        }
    }

    /// <summary>
    /// Status cell of the test and scan grids. While ProgressBarStyle is Marquee it shows a
    /// striped bar (work in progress). Otherwise a numeric Value is drawn as a bar filled to that
    /// percentage (0 to 100) and any other Value, such as "OK" or "ERR", as centred text.
    /// The cell cannot be edited.
    /// </summary>
    public class DataGridViewProgressCell : DataGridViewTextBoxCell
    {
        private ProgressBarStyle progressBarStyle = ProgressBarStyle.Continuous;

        public ProgressBarStyle ProgressBarStyle
        {
            get { return progressBarStyle; }
            set
            {
                progressBarStyle = value;
                // A template cell, or one not in a grid row, has nothing on screen, so only a cell
                // in a grid row is invalidated.
                if (DataGridView != null && RowIndex >= 0)
                {
                    DataGridView.InvalidateCell(this);
                }
            }
        }

        public override Type EditType
        {
            get { return null; }
        }

        public override object Clone()
        {
            DataGridViewProgressCell cell = (DataGridViewProgressCell)base.Clone();
            // Set through the property; the clone is not in a grid yet, so no repaint is
            // requested.
            cell.ProgressBarStyle = ProgressBarStyle;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0)
            {
                return;
            }

            Rectangle borders = BorderWidths(advancedBorderStyle);
            Rectangle bar = new Rectangle(cellBounds.X + borders.X, cellBounds.Y + borders.Y,
                cellBounds.Width - borders.X - borders.Width, cellBounds.Height - borders.Y - borders.Height);
            bar.Inflate(-3, -3);
            if (bar.Width <= 0 || bar.Height <= 0)
            {
                return;
            }

            // Marquee is checked first, so a numeric value stays hidden while the cell shows work
            // in progress.
            if (progressBarStyle == ProgressBarStyle.Marquee)
            {
                using (HatchBrush stripes = new HatchBrush(HatchStyle.WideUpwardDiagonal, SystemColors.Highlight, SystemColors.Window))
                {
                    graphics.FillRectangle(stripes, bar);
                }
                graphics.DrawRectangle(SystemPens.ControlDark, bar);
            }
            else if (value is int || value is float || value is double || value is decimal || value is long || value is short || value is byte)
            {
                // The raw value is tested, not the formatted one, so a numeric string such as "50"
                // falls through to text. Values are clamped: 150 fills the whole bar and -5 fills
                // none of it.
                double percent = Math.Max(0, Math.Min(100, Convert.ToDouble(value)));
                // The fill width is truncated: a 94 px bar at 37 percent fills 34 px (from 34.78).
                int filled = (int)(bar.Width * percent / 100);
                // The whole bar is cleared first, so the unfilled part shows the window colour.
                graphics.FillRectangle(SystemBrushes.Window, bar);
                if (filled > 0)
                {
                    graphics.FillRectangle(SystemBrushes.Highlight, new Rectangle(bar.X, bar.Y, filled, bar.Height));
                }
                graphics.DrawRectangle(SystemPens.ControlDark, bar);
            }
            else if (value != null)
            {
                // A null value draws nothing; other values use ToString, in the selection colour
                // when the cell is selected.
                bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
                TextRenderer.DrawText(graphics, value.ToString(), cellStyle.Font, bar,
                    selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
