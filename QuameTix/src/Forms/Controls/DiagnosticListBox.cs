using System;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Common_classes.Models;

namespace QuameTix.Forms.Controls
{
    /// <summary>
    /// Message list of the diagnostic consoles. Each message becomes one MessageItem line; sent
    /// lines are drawn in the diagnostic TX colour, received lines in the RX colour and the rest in
    /// the list's colour.
    /// </summary>
    public class DiagnosticListBox : ListBox
    {
        /// <summary>
        /// Adds the message as the last line; with autoScroll the list scrolls to show it.
        /// </summary>
        public void AddNewItemToListBox(Tuple<string, MessageCategory> message, bool autoScroll)
        {
            Items.Add(new MessageItem(message.Item1, message.Item2));
            if (autoScroll)
            {
                TopIndex = Items.Count - 1;
            }
        }

        public void ClearMessages()
        {
            Items.Clear();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                Color foreColor = e.ForeColor;
                MessageItem item = Items[e.Index] as MessageItem;
                if (item != null && (e.State & DrawItemState.Selected) == 0)
                {
                    if (item.category == MessageCategory.MSG_TX)
                    {
                        foreColor = JalvirixColors.DIAGNOSTIC_TX_MSG_FORECOLOR;
                    }
                    else if (item.category == MessageCategory.MSG_RX)
                    {
                        foreColor = JalvirixColors.DIAGNOSTIC_RX_MSG_FORECOLOR;
                    }
                }
                TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), e.Font, e.Bounds, foreColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
