using QuameTix.JalvirixUtils;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix.Protocols
{
    /// <summary>
    /// Base for field protocols on the external side; each one gives its form, grid columns, row
    /// checks and XBL node build.
    /// </summary>
    public abstract class ExternalProtocol
    {
        private Form _myForm = null;
        private List<DataGridViewColumn> _myCols = null;
        private string _myTabName = null;
        private string _myPrefix = null;

        public abstract Form GetMyForm();
        public abstract List<DataGridViewColumn> GetExternalCols();
        public abstract string GetTabName();
        public abstract string GetPrefix();
        /// <summary>
        /// Permite asignar directamente desde el Form hecho específico en cada protocolo el CELLVALUECHANGED
        /// </summary>
        /// <param name="dataGridViewRow"></param>
        /// <param name="indexChanged"></param>
        /// <param name="isCorrect"></param>
        public abstract DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect);
        /// <summary>
        /// Permite guardar en las listas XBL correspondientes, dependiendo del protoclo externo elegido
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="rowIndex"></param>
        public abstract void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex);
        public abstract bool GetWriteEnabled(int index);

        //XBL related functions
        public abstract bool CreateExternalXBLNode(out XblNode externalNode, out string messageError);

        /// <summary>
        /// Says whether the column at index sorts by number rather than text.
        /// </summary>
        public abstract bool SortByNumber(int index);

        public abstract bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null);
    }
}
