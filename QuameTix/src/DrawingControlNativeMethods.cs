using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuameTix
{
    internal static class DrawingControlNativeMethods
    {
        /// <summary>
        /// With wParam false the window stops repainting until the message is sent again with true.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;

        [DllImport("user32.dll")]
        public static extern int SendMessage(System.IntPtr hWnd, int wMsg, bool wParam, int lParam);

        /// <summary>
        /// Every call must be paired with ResumeDrawing, even when an exception follows, or the
        /// control stays unpainted. Reading Handle creates the window handle if it does not yet
        /// exist.
        /// </summary>
        public static void SuspendDrawing(Control parent)
        {
            // Mono's InvokeRequired does not look at the parents, so a handle made here on a worker
            // thread would belong to that thread; a control without a handle has nothing to hold.
            if (!parent.IsHandleCreated) return;
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(Control parent)
        {
            // Re-enabling redraw does not repaint by itself; Refresh draws the changes made while
            // drawing was suspended.
            if (!parent.IsHandleCreated) return;
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            parent.Refresh();
        }
    }
}
