/*
 * Gives a grid column whose cells draw a check box followed by a caption; the column installs the
 * cell as its template, so each row gets a clone of it. Paint lets the base class draw everything
 * but the content, then draws the box and caption itself. GetContentBounds returns the same box in
 * cell coordinates, so the drawn box and the clickable area stay together while both use BOX_SIZE
 * and BOX_MARGIN.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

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
    /// Value is the check (bool); Text is the caption. The box sits at the left of the cell and
    /// only a click on it toggles the check.
    /// </summary>
    public class DataGridViewCheckAndTextCell : DataGridViewCheckBoxCell
    {
        private const int BOX_SIZE = 13;
        private const int BOX_MARGIN = 2;

        public string Text { get; set; }

        public override object Clone()
        {
            DataGridViewCheckAndTextCell cell = (DataGridViewCheckAndTextCell)base.Clone();
            // The base clone only copies base properties, so Text is copied here; without it a
            // cloned cell would lose its caption.
            cell.Text = Text;
            return cell;
        }

        /// <summary>
        /// The box, relative to the cell: the area a click toggles.
        /// </summary>
        protected override Rectangle GetContentBounds(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex)
        {
            // Without a grid or a real row there is no row height to centre on, so the cell gets
            // no clickable area.
            if (DataGridView == null || rowIndex < 0)
            {
                return Rectangle.Empty;
            }
            int height = DataGridView.Rows[rowIndex].Height;
            // Example: row height 22 and left padding 0 give a box at (2, 4), because (22 - 13) /
            // 2 rounds down.
            return new Rectangle(cellStyle.Padding.Left + BOX_MARGIN, (height - BOX_SIZE) / 2, BOX_SIZE, BOX_SIZE);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Content foreground is masked out so the base class does not draw its own centred
            // box; background, border and selection still come from it.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0)
            {
                return;
            }

            // The formatted value is a bool or a CheckState; Indeterminate is drawn unchecked.
            bool isChecked = (formattedValue is bool && (bool)formattedValue)
                || (formattedValue is System.Windows.Forms.CheckState && (System.Windows.Forms.CheckState)formattedValue == System.Windows.Forms.CheckState.Checked);
            Point box = new Point(cellBounds.X + cellStyle.Padding.Left + BOX_MARGIN, cellBounds.Y + (cellBounds.Height - BOX_SIZE) / 2);
            CheckBoxRenderer.DrawCheckBox(graphics, box, isChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);

            if (string.IsNullOrEmpty(Text))
            {
                return;
            }
            // The caption starts 4 px after the box and stays 1 px off the right edge. A 100 px
            // cell with no padding gives a text area 80 px wide, starting 19 px in.
            int left = box.X + BOX_SIZE + 4;
            Rectangle textArea = new Rectangle(left, cellBounds.Y, cellBounds.Right - left - 1, cellBounds.Height);
            if (textArea.Width > 0)
            {
                bool selected = (elementState & DataGridViewElementStates.Selected) != 0;
                TextRenderer.DrawText(graphics, Text, cellStyle.Font, textArea,
                    selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
