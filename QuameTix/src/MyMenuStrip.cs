/*
 * A MenuStrip whose window procedure hands each message unchanged to the base MenuStrip.
 */
using System.Windows.Forms;

namespace QuameTix
{
    public class MyMenuStrip : MenuStrip
    {
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }
    }
}
