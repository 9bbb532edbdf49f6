using System;

namespace TextButton
{
    /// <summary>
    /// Raised by the button of a DataGridViewTextButtonCell. Text holds the cell's text; a handler
    /// that sets Handled has the cell show the Text it leaves.
    /// </summary>
    public class TextButtonEventArgs : EventArgs
    {
        public string Text { get; set; }

        public bool Handled { get; set; }
    }
}
