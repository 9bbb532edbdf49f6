/*
 * Struct for one cell change: the new text, the column, row and ObjIndex positions, and a
 * read-only flag; assigning it makes a copy.
 */
using System.Windows.Forms;

namespace QuameTix
{
    public struct CellModificationModel
    {
        public string NewValue { get; set; }
        public int ColIndex { get; set; }
        public int ObjIndex { get; set; }
        public int RowIndex { get; set; }
        public bool ReadOnly { get; set; }
    }
}
