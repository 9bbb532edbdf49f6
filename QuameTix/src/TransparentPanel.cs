/*
 * Panel that answers hit tests with HTTRANSPARENT, so mouse input over it goes to the window
 * beneath; every other message goes to the base handler.
 */
using System;
using System.Windows.Forms;

namespace QuameTix
{
    public class TransparentPanel : Panel
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x84)
            {//WM_NCHITTEST
                m.Result = (IntPtr)(-1);//HTTRANSPARENT
                return;
            }
            base.WndProc(ref m);
        }
    }
}
