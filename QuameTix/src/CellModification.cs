/*
 * Holds one cell edit: a new text value, column, object and row indices, and a read-only flag.
 */
namespace QuameTix
{
    public struct CellModification
    {
        public string NewValue { get; set; }
        public int ColIndex { get; set; }
        public int ObjIndex { get; set; }
        public int RowIndex { get; set; }
        public bool ReadOnly { get; set; }
    }
}
