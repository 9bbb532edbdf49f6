using System;
using System.Windows.Forms;

namespace QuameTix
{
    public class DataGridViewTextButtonColumn : DataGridViewColumn
    {
        public DataGridViewTextButtonColumn() : base(new DataGridViewTextButtonCell())
        {
        }
    }

    /// <summary>
    /// Signals grid cell whose text is set through a dialog (conversions, notification class,
    /// state texts). While the cell is edited its text cannot be typed and a button beside it
    /// raises ButtonClickHandler; when the handler sets Handled, the cell takes the handler's Text.
    /// </summary>
    public class DataGridViewTextButtonCell : DataGridViewTextBoxCell
    {
        public EventHandler<TextButton.TextButtonEventArgs> ButtonClickHandler { get; set; }

        public override object Clone()
        {
            DataGridViewTextButtonCell cell = (DataGridViewTextButtonCell)base.Clone();
            cell.ButtonClickHandler = ButtonClickHandler;
            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            TextBox textBox = DataGridView.EditingControl as TextBox;
            if (textBox != null)
            {
                textBox.ReadOnly = true;
                EditingControlButton.Attach(textBox, OnButtonClick);
            }
        }

        public override void DetachEditingControl()
        {
            // The grid hands the same text box to its other text cells, so it is given back as
            // it was.
            TextBox textBox = DataGridView == null ? null : DataGridView.EditingControl as TextBox;
            if (textBox != null)
            {
                textBox.ReadOnly = false;
                EditingControlButton.Detach(textBox);
            }
            base.DetachEditingControl();
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            if (ButtonClickHandler == null)
            {
                return;
            }
            TextButton.TextButtonEventArgs args = new TextButton.TextButtonEventArgs { Text = Convert.ToString(Value) };
            ButtonClickHandler(sender, args);
            if (args.Handled)
            {
                // While edited, the new text goes into the editing box, so ending the edit validates
                // it as a change and the grid's owner stores it (a changed Value looked unchanged).
                TextBox textBox = IsInEditMode ? DataGridView.EditingControl as TextBox : null;
                if (textBox != null)
                {
                    textBox.Text = args.Text;
                }
                else
                {
                    Value = args.Text;
                }
            }
        }
    }
}
