/*
 * Supplies an ExternalProtocol whose overrides do nothing: no form, node, prefix or extra columns,
 * rows handed back unchanged, every column read-only and not sorted by number, and any value
 * accepted.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix
{
    internal class ExternalDummy : ExternalProtocol
    {
        public int columnsCount = 0;
        public ExternalDummy() { }

        public override Form GetMyForm()
        {
            return null;
        }

        /// <summary>
        /// The checkThisRow flag is left as the caller set it, and the same row instance comes
        /// back.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool checkThisRow, bool enabledRow)
        {
            return dataGridViewRow;
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return null;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            // A fresh empty list rather than null, so callers can enumerate it directly.
            return new List<DataGridViewColumn>();
        }

        /// <summary>
        /// Null here, while GetTabName gives an empty string.
        /// </summary>
        public override string GetPrefix()
        {
            return null;
        }

        public override string GetTabName()
        {
            return "";
        }

        public override bool GetWriteEnabled(int index)
        {
            return false;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            
        }

        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            
        }

        public override bool SortByNumber(int index)
        {
            return false;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage)
        {
            // The out parameter must be assigned before returning, so it gets an empty message
            // alongside the true result.
            errorMessage = "";
            return true;
        }
    }
}
