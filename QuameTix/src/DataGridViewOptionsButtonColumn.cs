using System;
using System.Windows.Forms;

namespace QuameTix
{
    public class DataGridViewOptionsButtonColumn : DataGridViewColumn
    {
        public DataGridViewOptionsButtonColumn() : base(new DataGridViewOptionsButtonCell())
        {
        }
    }

    /// <summary>
    /// Signals grid text cell (an address, a register, an ASCII string) with an options button
    /// beside the text while it is edited. The button raises ButtonClickHandler, which the
    /// protocols use to start the automatic numbering of the selected cells.
    /// </summary>
    public class DataGridViewOptionsButtonCell : DataGridViewTextBoxCell
    {
        public EventHandler<OptionsButton.OptionsButtonEventArgs> ButtonClickHandler { get; set; }

        public override object Clone()
        {
            DataGridViewOptionsButtonCell cell = (DataGridViewOptionsButtonCell)base.Clone();
            cell.ButtonClickHandler = ButtonClickHandler;
            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            TextBox textBox = DataGridView.EditingControl as TextBox;
            if (textBox != null)
            {
                EditingControlButton.Attach(textBox, OnButtonClick);
            }
        }

        public override void DetachEditingControl()
        {
            TextBox textBox = DataGridView == null ? null : DataGridView.EditingControl as TextBox;
            if (textBox != null)
            {
                EditingControlButton.Detach(textBox);
            }
            base.DetachEditingControl();
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            if (ButtonClickHandler != null)
            {
                ButtonClickHandler(sender, new OptionsButton.OptionsButtonEventArgs());
            }
        }
    }
}
