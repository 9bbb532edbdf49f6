using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Base for each add-on protocol; a subclass supplies the form, columns, tab name and prefix,
    /// and decides row checking, saving, sorting, write access and value validation.
    /// </summary>
    public abstract class ExternalProtocol
    {
        /// <summary>
        /// The backing fields here are private and never assigned in this class, so subclasses
        /// cannot reach them and must keep their own state.
        /// </summary>
        Form _myForm = null;
        public abstract Form GetMyForm(); // fill in with your form.

        List<DataGridViewColumn> _myCols = null;
        public abstract List<DataGridViewColumn> GetExternalCols();

        string _myTabName = null;
        public abstract string GetTabName();

        string _myPrefix = null;
        public abstract string GetPrefix();

        /// <summary>
        /// Compare this row with the external and check to see if the given row has
        /// "changed" with respect to the external row.
        /// </summary>
        /// <param name="indexChanged">-1 if no data change, otherwise the index of the changed column.</param>
        /// <param name="checkThisRow">True if this row is the row we are checking.</param>
        public abstract DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool checkThisRow, bool enabledRow);

        /// <summary>
        /// Save the given row to the external protocol.
        /// </summary>
        public abstract void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex);

        public abstract bool GetWriteEnabled(int index);

        public abstract XBLNode CreateExternalXBLNode();

        public abstract bool SortByNumber(int index);

        /// <summary>
        /// Returns false to reject the value; errorMessage is an out parameter, so it must be
        /// assigned on every return path.
        /// </summary>
        public abstract bool CheckAllowedValue(int columnIndex, object value, out string errorMessage);
    }
}
