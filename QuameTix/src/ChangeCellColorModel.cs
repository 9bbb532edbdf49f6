/*
 * Struct holding a cell's row and column, its original color, and whether it was updated;
 * assigning it makes a copy.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    public struct ChangeCellColorModel
    {
        public bool Updated { get; set; }
        public int RowIndex { get; set; }
        public int ColIndex { get; set; }
        public Color OriginalColor { get; set; }
    }
}
