/*
 * A no-op external protocol: it supplies no form, no columns and a null prefix, and names its tab
 * Dummy. It accepts every row and value and never allows writes, so code built on ExternalProtocol
 * can run without a real external side.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Forms;

namespace QuameTix.Protocols.Dummy
{
    class ExternalDummy: ExternalProtocol
    {
        public int columnsCount;
        public ExternalDummy(bool initializeForm = true) : base()
        {
        }
        public override Form GetMyForm()
        {
            return null;
        }
        /// <summary>
        /// Returns the row unchanged and leaves checkThisRow as the caller set it.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool checkThisRow)
        {
            return dataGridViewRow;
        }

        /// <summary>
        /// Reports success with a null node, so callers must accept a null node on a true result.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            messageError = "";
            externalNode = null;
            return true;
        }

        public override List<DataGridViewColumn> GetExternalCols()
        {
            return new List<DataGridViewColumn>();
        }

        public override string GetPrefix()
        {
            return null;
        }

        public override string GetTabName()
        {
            return "Dummy";
        }

        public override bool GetWriteEnabled(int index)
        {
            return false;
        }

        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            //Do nothing
        }

        internal void PopulateRow(ref DataGridViewRow row, int i)
        {
            //Do nothing
        }

        public override bool SortByNumber(int index)
        {
            return false;
        }

        public override bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation errorRow, List<object> args = null)
        {
            errorMessage = "";
            errorRow = RowValidation.OK;
            return true;
        }
    }
}
