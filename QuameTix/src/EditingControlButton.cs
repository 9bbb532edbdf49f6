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
        private EventHandler click;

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
        /// Puts a button into the text box; its click calls <paramref name="click"/>.
        /// </summary>
        internal static void Attach(TextBox textBox, EventHandler click)
        {
            // The grid initializes the control again when it reloads the edit (RefreshEdit), so
            // a button already there only takes the new handler.
            EditingControlButton button = Find(textBox);
            if (button == null)
            {
                button = new EditingControlButton();
                textBox.Controls.Add(button);
            }
            button.click = click;
        }

        internal static void Detach(TextBox textBox)
        {
            EditingControlButton button = Find(textBox);
            if (button != null)
            {
                textBox.Controls.Remove(button);
                button.Dispose();
            }
        }

        private static EditingControlButton Find(TextBox textBox)
        {
            foreach (Control control in textBox.Controls)
            {
                if (control is EditingControlButton)
                {
                    return (EditingControlButton)control;
                }
            }
            return null;
        }

        /// <summary>
        /// The handlers reach the grid as the sender's Parent.Parent, so the sender is the text
        /// box where the grid hosts it in an editing panel, and the button where the grid holds
        /// the text box itself.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            TextBox textBox = (TextBox)Parent;
            click(textBox.Parent is DataGridView ? (object)this : textBox, e);
        }
    }
}
