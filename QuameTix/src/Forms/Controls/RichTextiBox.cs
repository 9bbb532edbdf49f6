/*
 * A read-only, borderless rich text box in Consolas 9 with both scrollbars forced on, whose
 * AutoScroll switch keeps the caret at the end of the text. Scroll positions are read with
 * user32's GetScrollPos and set by moving the bar with SetScrollPos, then posting the matching
 * scroll message so the text follows the bar.
 */
namespace QuameTix.Forms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class RichTextiBox : System.Windows.Forms.RichTextBox
    {
        private bool _autoscroll = true;
        private const bool scrollAlwaysVisible = true;
        /// <summary>
        /// Bar ids passed as nBar to GetScrollPos and SetScrollPos: 0 horizontal, 1 vertical.
        /// </summary>
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;
        /// <summary>
        /// Win32 scroll messages posted after a bar is moved; with SB_THUMBPOSITION in the low word
        /// of wParam, the position goes in the high word.
        /// </summary>
        private const int WM_HSCROLL = 276;
        private const int WM_VSCROLL = 277;
        private const int SB_THUMBPOSITION = 4;

        [Description("if this control need to autoScrollbar to the last position automaticly"), EditorBrowsable(EditorBrowsableState.Always), Browsable(true)]
        public bool AutoScroll
        {
            get
            {
                return this._autoscroll;
            }
            set
            {
                this._autoscroll = value;
                // With AutoScroll on, the selection stays shown without focus; either way the
                // caret then goes after the last character.
                this.HideSelection = !this.AutoScroll;
                this.SelectionStart = this.TextLength;
            }
        }

        public RichTextiBox()
        {
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Name = "tb_Info";
            this.ReadOnly = true;
            this.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedBoth;
            this.VScroll += new System.EventHandler(this.tb_verticalScrolling);
            base.Font = new System.Drawing.Font("Consolas", 9f);
        }

        internal void tb_verticalScrolling(object sender, EventArgs e)
        {
        }

        public void FixScrollbars()
        {
            if (this.AutoScroll)
            {
                // The caret is put at the end before RecreateHandle rebuilds the native window.
                this.SelectionStart = this.TextLength;
                this.RecreateHandle();
            }
        }

        internal int HScrollPos
        {
            private get
            {
                return QuameTix.Forms.Controls.RichTextiBox.NativeMethods.GetScrollPos((int)this.Handle, SB_HORZ);
            }
            set
            {
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.SetScrollPos(this.Handle, SB_HORZ, value, true);
                // SetScrollPos alone moves only the bar. Example: value 3 gives wParam 4 + 65536 *
                // 3 = 196612, low word 4, high word 3.
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.PostMessageA(this.Handle, WM_HSCROLL, SB_THUMBPOSITION + 65536 * value, 0);
            }
        }

        internal int VScrollPos
        {
            private get
            {
                return QuameTix.Forms.Controls.RichTextiBox.NativeMethods.GetScrollPos((int)this.Handle, SB_VERT);
            }
            set
            {
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.SetScrollPos(this.Handle, SB_VERT, value, true);
                // Same pair of calls as HScrollPos, on the vertical bar.
                QuameTix.Forms.Controls.RichTextiBox.NativeMethods.PostMessageA(this.Handle, WM_VSCROLL, SB_THUMBPOSITION + 65536 * value, 0);
            }
        }

        /// <summary>
        /// PostMessageA's second parameter, named nBar, carries the message id.
        /// </summary>
        public static class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint="GetScrollPos")]
            private static extern int _GetScrollPos(int hWnd, int nBar);
            [DllImport("user32.dll", EntryPoint="SetScrollPos")]
            private static extern int _SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);
            [DllImport("user32.dll", EntryPoint="PostMessageA")]
            private static extern bool _PostMessageA(IntPtr hWnd, int nBar, int wParam, int lParam);
            public static int GetScrollPos(int hWnd, int nBar)
            {
                return _GetScrollPos(hWnd, nBar);
            }

            public static int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw)
            {
                return _SetScrollPos(hWnd, nBar, nPos, bRedraw);
            }

            public static bool PostMessageA(IntPtr hWnd, int nBar, int wParam, int lParam)
            {
                return _PostMessageA(hWnd, nBar, wParam, lParam);
            }
        }
    }
}
