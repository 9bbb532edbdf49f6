using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix.Protocols
{
    /// <summary>
    /// Base for protocols on the internal side; same contract as ExternalProtocol, plus a grid
    /// refresh event and an optional form options hook.
    /// </summary>
    public abstract class InternalProtocol
    {
        private Form _myForm = null;
        private List<DataGridViewColumn> _myCols = null;
        private string _myTabName = null;
        private string _myPrefix = null;

        public abstract Form GetMyForm();
        public abstract List<DataGridViewColumn> GetInternalCols();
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
        /// Permite guardar en las listas XBL correspondientes, dependiendo del protoclo interno elegido
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="indexChanged"></param>
        public abstract void SaveThisRow(DataGridViewRow tempDataRow, int indexChanged);
        public abstract bool GetWriteEnabled(int index);

        public virtual event EventHandler UpdateSignalsGridViewInternal;

        //XBL related functions
        public abstract bool CreateInternalXBLNode(out XblNode internalNode, out string messageError);

        public abstract bool SortByNumber(int index);

        public abstract bool CheckAllowedValue(int columnIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null);

        /// <summary>
        /// Empty by default, so subclasses override only when they have options to load.
        /// </summary>
        public virtual void LoadFormOptions(Form internalForm){}
    }
}
