using System.Drawing;
using System.Windows.Forms;

namespace DatePicker
{
    /// <summary>
    /// Shows a form as a popup of another form: at a screen position, owned by that form (so it
    /// stays above it and closes with it) and without a taskbar entry.
    /// </summary>
    public class PopupWindowHelper
    {
        /// <param name="owner">Form the popup belongs to; may be null for a control on no form.</param>
        /// <param name="popup">The popup; it closes itself.</param>
        /// <param name="location">Screen position of the popup's top-left corner.</param>
        public void ShowPopup(Form owner, Form popup, Point location)
        {
            popup.StartPosition = FormStartPosition.Manual;
            popup.Location = location;
            popup.ShowInTaskbar = false;
            if (owner != null)
                popup.Show(owner);
            else
                popup.Show();
        }
    }
}
