using System;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// The small button that DataGridViewTextButtonCell and DataGridViewOptionsButtonCell put
    /// inside the grid's text editing control while their cell is edited. It takes no focus, so
    /// clicking it does not end the edit.
    /// </summary>
    internal class EditingControlButton : Button
    {
        private EditingControlButton()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            Text = "...";
            Dock = DockStyle.Right;
            Width = 20;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Puts a button into the text box. Its click hands to <paramref name="click"/> the
        /// control whose Parent.Parent is the grid, which the handlers use to reach it: the text
        /// box where the grid hosts it in its editing panel, the button where the grid holds the
        /// text box itself.
        /// </summary>
        internal static void Attach(TextBox textBox, EventHandler click)
        {
            Detach(textBox);
            EditingControlButton button = new EditingControlButton();
            button.Click += (s, e) => click(textBox.Parent is DataGridView ? (object)button : textBox, e);
            textBox.Controls.Add(button);
        }

        internal static void Detach(TextBox textBox)
        {
            foreach (Control control in textBox.Controls)
            {
                if (control is EditingControlButton)
                {
                    textBox.Controls.Remove(control);
                    control.Dispose();
                    return;
                }
            }
        }
    }
}
