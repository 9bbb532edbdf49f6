/*
 * Panel that keeps its scroll position when a child control gets focus, instead of scrolling that
 * control into view.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    public class SignalsPanel : Panel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return this.AutoScrollPosition;
        }
    }
}
