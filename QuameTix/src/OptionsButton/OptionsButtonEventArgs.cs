using System;

namespace OptionsButton
{
    /// <summary>
    /// Raised by the button of a DataGridViewOptionsButtonCell.
    /// </summary>
    public class OptionsButtonEventArgs : EventArgs
    {
    }
}
