using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Text cell of the diagnostic signals grid that can draw its own border sides: the sides set
    /// in AdvancedBorderStyle replace the grid's, for example an outset bottom line under the
    /// last row.
    /// </summary>
    public class MarkDataGridViewCell : DataGridViewTextBoxCell
    {
        public DataGridViewAdvancedBorderStyle AdvancedBorderStyle { get; } = new DataGridViewAdvancedBorderStyle();

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                cellStyle, MarkBorder.Merge(advancedBorderStyle, AdvancedBorderStyle), paintParts);
        }
    }

    /// <summary>
    /// Combo box counterpart of MarkDataGridViewCell. It is built from the combo cell it replaces
    /// and takes over its items, value and look.
    /// </summary>
    public class MarkDataGridViewComboBoxCell : DataGridViewComboBoxCell
    {
        public DataGridViewAdvancedBorderStyle AdvancedBorderStyle { get; } = new DataGridViewAdvancedBorderStyle();

        public MarkDataGridViewComboBoxCell()
        {
        }

        public MarkDataGridViewComboBoxCell(DataGridViewComboBoxCell cell)
        {
            foreach (object item in cell.Items)
            {
                Items.Add(item);
            }
            DisplayStyle = cell.DisplayStyle;
            FlatStyle = cell.FlatStyle;
            DropDownWidth = cell.DropDownWidth;
            Style = cell.Style;
            Value = cell.Value;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, MarkBorder.Merge(advancedBorderStyle, AdvancedBorderStyle), paintParts);
        }
    }

    /// <summary>
    /// Check box counterpart of MarkDataGridViewCell.
    /// </summary>
    public class MarkDataGridViewCheckBoxCell : DataGridViewCheckBoxCell
    {
        public DataGridViewAdvancedBorderStyle AdvancedBorderStyle { get; } = new DataGridViewAdvancedBorderStyle();

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, MarkBorder.Merge(advancedBorderStyle, AdvancedBorderStyle), paintParts);
        }
    }

    internal static class MarkBorder
    {
        /// <summary>
        /// A border style as created, to tell the sides a cell has set.
        /// </summary>
        private static readonly DataGridViewAdvancedBorderStyle Unchanged = new DataGridViewAdvancedBorderStyle();

        /// <summary>
        /// The grid's border with each side that the cell has set replaced by the cell's.
        /// </summary>
        internal static DataGridViewAdvancedBorderStyle Merge(DataGridViewAdvancedBorderStyle grid, DataGridViewAdvancedBorderStyle cell)
        {
            if (cell.Left == Unchanged.Left && cell.Right == Unchanged.Right && cell.Top == Unchanged.Top && cell.Bottom == Unchanged.Bottom)
            {
                return grid;
            }
            DataGridViewAdvancedBorderStyle merged = new DataGridViewAdvancedBorderStyle();
            merged.Left = cell.Left != Unchanged.Left ? cell.Left : grid.Left;
            merged.Right = cell.Right != Unchanged.Right ? cell.Right : grid.Right;
            merged.Top = cell.Top != Unchanged.Top ? cell.Top : grid.Top;
            merged.Bottom = cell.Bottom != Unchanged.Bottom ? cell.Bottom : grid.Bottom;
            return merged;
        }
    }
}
