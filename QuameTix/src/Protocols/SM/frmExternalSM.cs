using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.SM
{
    public partial class frmExternalSM : Form
    {
        /// <summary>
        /// Represents max number of SM units supported.
        /// </summary>
        const int MAX_UNITS = 64;

        // UnitsArray: Used to store the information received from the BOX and also to save changes made by the user.
        List<SMUnit> _units;

        // mComm: V6CommObject object used to receive and send information from/to the box.        
        V6CommObject _mComm;

        int _maxUnits;

        // autoChangeTable: Variable that indicates if we are in the process of creating the table that shows the units data.
        public bool autoChangeTable;

        // Constants
        // IU: Association between the inputs of the box and the ID of the unit
        // OU: Association between the outputs of the box and the ID of the unit
        const int IU_MIN = 0;
        const int IU_MAX = 63;
        const int OU_MIN = 0;
        const int OU_MAX = 15;

        // COLUMN DEFINITIONS
        const int COL_ENABLED = 0;
        const int COL_TYPE = 1;
        const int COL_IU = 2;
        const int COL_OU = 3;
        const int COL_TEMP = 4;
        const int COL_DESCRIPTION = 5;

        public event EventHandler InitializeUnits;
        public event EventHandler<MyEventArgs> AddRemoveUnit;
        public event EventHandler<MyEventArgs> ModifyUnit;
        public event EventHandler<MyEventArgs> ModifyUnitNoUpdate;

        DataGridViewSelectedCellCollection selected;

        private void frmExternalSM_Load(object sender, EventArgs e)
        {
            // Set Tab order
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            // Double buffering
            dgv_units.GetType().GetProperty("DoubleBuffered",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_units, true, null);

            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
            SetOEMResources();
        }

        public frmExternalSM()
        {
            InitializeComponent();
        }

        private void SetOEMResources()
        {
            dgv_units.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_units.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        private void SetCustomTooltips()
        {
            tt_sm.SetToolTip(b_discoverUnits, QuameTix.Properties.Resources.sm_b_scanTooltip);
            dgv_units.Columns[COL_ENABLED].ToolTipText = Properties.Resources.sm_unitTooltip;
            dgv_units.Columns[COL_TYPE].ToolTipText = Properties.Resources.sm_typeTooltip;
            dgv_units.Columns[COL_IU].ToolTipText = Properties.Resources.sm_IUTooltip;
            dgv_units.Columns[COL_OU].ToolTipText = Properties.Resources.sm_OUTooltip;
            dgv_units.Columns[COL_DESCRIPTION].ToolTipText = Properties.Resources.sm_descriptionTooltip;
        }

        private delegate void SetLabelPropertiesCallback(Label l, string text);

        /// <summary>
        /// Marshals to the UI thread when called from another thread, so a license update may
        /// arrive from the comms side.
        /// </summary>
        private void SetLabelProperties(Label l, string text)
        {
            if (l.InvokeRequired)
            {
                SetLabelPropertiesCallback slpc = new SetLabelPropertiesCallback(SetLabelProperties);
                this.Invoke(slpc, new object[] { l, text });
            }
            else
                l.Text = text;
        }

        /// <summary>
        /// Links the comms object of the main form with this panel.
        /// </summary>
        /// <param name="mComm">Comms Object that defines the connection.</param>
        internal void InitializeComms(V6CommObject mComm)
        {
            this._mComm = mComm;
        }

        /// <summary>
        /// A value of -1 shows "-" in place of a count.
        /// </summary>
        internal void InitializeLicense(int maxUnits)
        {
            _maxUnits = maxUnits;

            if (maxUnits == -1)
                SetLabelProperties(l_availableUnits, "-");
            else
                SetLabelProperties(l_availableUnits, maxUnits.ToString());
        }

        internal void InitializeUnitsArray(List<SMUnit> units)
        {
            // Holds a copy of the list, so replacing its entries here does not touch the caller's
            // list. Whether the SMUnit objects are shared is decided by the caller.
            this._units = units.ToList();
        }

        /// <summary>
        /// OPEN SM: Validates the values entered in the table of IU, OU and Unit Type.
        /// </summary>
        private void dgv_units_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string errorMessage = "";

            // Setting e.Cancel keeps focus in the cell until a value in range is entered. Only the
            // IU and OU columns can fail.
            if (!IsValidCellValue(e.FormattedValue, e.ColumnIndex, ref errorMessage))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], errorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// OPEN SM: Validations post-introduction of the new state of the cell to the table of IU, OU and Unit Type.
        /// </summary>
        private void dgv_units_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell edited = dgv_units[e.ColumnIndex, e.RowIndex];
            if (dgv_units.IsCurrentCellInEditMode && !Equals(edited.Value, edited.EditedFormattedValue)) edited.Value = edited.EditedFormattedValue; // Mono validates the cell before it takes the edit
            // A text edit over several cells is propagated once its whole value has passed CellValidating.
            if (dgv_units.IsCurrentCellInEditMode && edited is DataGridViewTextBoxCell)
                dgv_units_CurrentCellDirtyStateChanged(sender, e);
            // A type change rewrites the temperature cell of that row. Only EHS units may pick a
            // sensor, starting at DISABLED. Every other type is locked to NA, so switching away
            // from EHS drops any chosen sensor.
            if (e.ColumnIndex == COL_TYPE) //Changed type
            {
                SmUnitType newType = JalvirixSM.GetTypeFromText(dgv_units.Rows[e.RowIndex].Cells[COL_TYPE].Value.ToString());
                if (newType != SmUnitType.EHS)
                {
                    dgv_units.Rows[e.RowIndex].Cells[COL_TEMP].ReadOnly = true;
                    dgv_units.Rows[e.RowIndex].Cells[COL_TEMP].Value = JalvirixSM.GetTempSensorTextFromIndex(SmTempSensor.NA);
                }
                else
                {
                    dgv_units.Rows[e.RowIndex].Cells[COL_TEMP].ReadOnly = false;
                    if (Equals(Convert.ToString(dgv_units.Rows[e.RowIndex].Cells[COL_TEMP].Value), JalvirixSM.GetTempSensorTextFromIndex(SmTempSensor.NA)))
                        dgv_units.Rows[e.RowIndex].Cells[COL_TEMP].Value = JalvirixSM.GetTempSensorTextFromIndex(SmTempSensor.DISABLED);
                }
            }

            // The table sets autoChangeTable while it is being built or rebuilt. This keeps
            // programmatic changes from writing back to _units or raising unit events.
            if (!autoChangeTable)
            {
                SaveUnitInformation(e.RowIndex);
                // Toggling enabled adds or removes the unit. Any other column raises ModifyUnit,
                // since RequiresRecreateSignals is true for all six columns.
                if (e.ColumnIndex == COL_ENABLED)
                {
                    AddRemoveUnit(_units[e.RowIndex], new MyEventArgs(e.RowIndex, true, false));
                }
                else if (RequiresRecreateSignals(e.ColumnIndex))
                {
                    ModifyUnit(_units[e.RowIndex], new MyEventArgs(e.RowIndex, true));
                }
                else
                {
                    ModifyUnitNoUpdate(_units[e.RowIndex], new MyEventArgs(e.RowIndex));
                }
            }
        }

        /// <summary>
        /// OPEN SM: Updates the tooltip text for any specific cell when the user hovers over it.
        /// </summary>
        private void dgv_units_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Index -1 is the row header area, which has no column tooltip.
            if (e.ColumnIndex != -1)
            {
                tt_sm.Hide(dgv_units);
                tt_sm.RemoveAll();
                tt_sm.SetToolTip(dgv_units, dgv_units.Columns[e.ColumnIndex].ToolTipText);
            }
        }

        /// <summary>
        /// OPEN SM: Hides the tooltip when the user doesn't hovers over it anymore.
        /// </summary>
        private void dgv_units_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1)
                tt_sm.Hide(dgv_units);
        }

        /// <summary>
        /// Propagates the edit in the current cell to every cell that was selected when the mouse
        /// went down. Only a multi-cell selection from one column is handled here; with a single
        /// cell or none, the edit goes through CellValidating and CellValidated as usual. A text
        /// cell turns dirty on its first keystroke, so its edit comes from CellValidated instead.
        /// </summary>
        private void dgv_units_CurrentCellDirtyStateChanged(Object sender, EventArgs e)
        {
            if (selected != null)
            {
                if (selected.Count <= 1)
                    return;
                if (dgv_units.CurrentCell is DataGridViewTextBoxCell && !(e is DataGridViewCellEventArgs))
                    return;

                object value = null;
                if (selected[0].ColumnIndex == COL_ENABLED)
                    value = (Convert.ToBoolean(dgv_units.CurrentCell.Value)) ? false : true;
                else if (selected[0].ColumnIndex == COL_TYPE)
                    value = dgv_units.CurrentCell.EditedFormattedValue;
                else if (selected[0].ColumnIndex == COL_IU || selected[0].ColumnIndex == COL_OU)
                    value = dgv_units.CurrentCell.EditedFormattedValue;
                else if (selected[0].ColumnIndex == COL_TEMP || selected[0].ColumnIndex == COL_DESCRIPTION)
                    value = dgv_units.CurrentCell.EditedFormattedValue;


                // Each cell is written and saved before its event is raised, so listeners read the
                // updated unit. isLast is true only for the final cell, which lets listeners defer
                // one shared refresh until the whole batch is done.
                for (int i = 0; i < selected.Count; i++)
                {
                    selected[i].Value = value;

                    SaveUnitInformation(selected[i].RowIndex);

                    if (selected[i].ColumnIndex == COL_ENABLED)
                    {
                        bool isLast = i == selected.Count - 1;
                        AddRemoveUnit(_units[selected[i].RowIndex], new MyEventArgs(selected[i].RowIndex, isLast, true));
                    }
                    else if (RequiresRecreateSignals(selected[i].ColumnIndex))
                    {
                        bool isLast = i == selected.Count - 1;
                        ModifyUnit(_units[selected[i].RowIndex], new MyEventArgs(selected[i].RowIndex, isLast));
                    }
                    else
                    {
                        ModifyUnitNoUpdate(_units[selected[i].RowIndex], new MyEventArgs(selected[i].RowIndex));
                    }
                }
                // Cleared so a second dirty-state change from the same edit does not apply the
                // batch again. A new mouse-down is needed to set it again.
                selected = null;
            }
        }

        /// <summary>
        /// Records the selection as it was before the click changes it. It is kept only when every
        /// selected cell lies in one column. A selection across columns leaves any earlier capture
        /// untouched.
        /// </summary>
        private void dgv_units_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgv_units.SelectedCells.Count > 0)
            {
                int firstColumn = dgv_units.SelectedCells[0].ColumnIndex;

                foreach (DataGridViewCell cell in dgv_units.SelectedCells)
                {
                    if (firstColumn != cell.ColumnIndex)
                    {
                        firstColumn = -1;
                        break;
                    }
                }

                if (firstColumn != -1)
                    selected = dgv_units.SelectedCells;
                else
                    return;
            }
            else
            {
                selected = null;
            }
        }

        /// <summary>
        /// Saves the unit information that we receive from the table in the UnitsArray (the one that SelroTor knows that is being used).
        /// </summary>
        private bool SaveUnitInformation(int unitIndex)
        {
            try
            {
                SMUnit unitTemp = new SMUnit(_units[unitIndex]);
                unitTemp.enabled = Convert.ToBoolean(dgv_units.Rows[unitIndex].Cells[COL_ENABLED].Value);
                // An empty description cell holds null, which is saved as "".
                unitTemp.description = (dgv_units.Rows[unitIndex].Cells[COL_DESCRIPTION].Value == null)
                    ? "" : dgv_units.Rows[unitIndex].Cells[COL_DESCRIPTION].Value.ToString();

                unitTemp.type = JalvirixSM.GetTypeFromText(dgv_units.Rows[unitIndex].Cells[COL_TYPE].Value.ToString());

                unitTemp.indoorUnit = Convert.ToInt32(dgv_units.Rows[unitIndex].Cells[COL_IU].Value);
                unitTemp.outdoorUnit = Convert.ToInt32(dgv_units.Rows[unitIndex].Cells[COL_OU].Value);
                unitTemp.tempSensor = JalvirixSM.GetTempSensorFromText(dgv_units.Rows[unitIndex].Cells[COL_TEMP].Value.ToString());

                _units[unitIndex] = unitTemp;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills the table with the data of the current Units
        /// </summary>
        internal void FillUnitsTable()
        {
            autoChangeTable = true;
            dgv_units.Rows.Clear();

            foreach (SMUnit unit in _units)
            {
                dgv_units.Rows.Add(CreateSMUnitRow(unit));
            }

            autoChangeTable = false;
        }

        /// <summary>
        /// Creates a single row of the table passed as parameter
        /// </summary>
        private DataGridViewRow CreateSMUnitRow(SMUnit sMUnit)
        {
            DataGridViewRow newRow = new DataGridViewRow();

            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
            DataGridViewCheckAndTextCell checkAndTextCell = new DataGridViewCheckAndTextCell();
            DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();

            checkAndTextCell.Value = sMUnit.enabled;
            // The label is 1-based, so idx 0 shows as "Unit 1".
            checkAndTextCell.Text = "Unit " + (sMUnit.idx + 1).ToString();
            newRow.Cells.Add(checkAndTextCell);

            //TEXT COMBOBOX CELL: Unit Type
            comboCell = new DataGridViewComboBoxCell();
            comboCell.FlatStyle = FlatStyle.Flat;
            comboCell = JalvirixSM.PopulateTypesComboBox(comboCell);
            comboCell.Value = JalvirixSM.GetTypeTextFromIndex(sMUnit.type);
            newRow.Cells.Add(comboCell);

            //CELL: IU
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = sMUnit.indoorUnit.ToString();
            newRow.Cells.Add(textCell);

            //CELL: OU
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = sMUnit.outdoorUnit.ToString();
            newRow.Cells.Add(textCell);

            //COMBOBOX CELL: External Temperature sensor
            comboCell = new DataGridViewComboBoxCell();
            comboCell.FlatStyle = FlatStyle.Flat;
            comboCell = JalvirixSM.PopulateTempSensorComboBox(comboCell);
            comboCell.Value = JalvirixSM.GetTempSensorTextFromIndex(sMUnit.tempSensor);
            newRow.Cells.Add(comboCell);

            // Follows the same rule as CellValidated: the sensor can be edited only for EHS units.
            comboCell.ReadOnly = sMUnit.type != SmUnitType.EHS;

            //TEXT CELL: Description
            textCell = new DataGridViewTextBoxCell();
            textCell.Value = sMUnit.description.ToString();
            newRow.Cells.Add(textCell);

            return newRow;
        }

        /// <summary>
        /// OPEN SM: Checks if the new value of the cell we want to change is valid for that column.
        /// </summary>
        private bool IsValidCellValue(object newValue, int columnIndex, ref string errorMessage)
        {
            int newValueIntTemp = 0;

            switch (columnIndex)
            {
                case COL_ENABLED:
                    return true;

                case COL_DESCRIPTION:
                    return true;

                case COL_TYPE:
                    return true;

                case COL_IU:
                    if (Int32.TryParse(newValue.ToString(), out newValueIntTemp))
                    {
                        if (newValueIntTemp >= IU_MIN && newValueIntTemp <= IU_MAX)
                            return true;
                    }

                    // IU must parse as an integer in IU_MIN..IU_MAX (0..63). Text such as "64" or
                    // "a" is rejected.
                    errorMessage = "Please, insert a valid IU value (0..63)";
                    return false;

                case COL_OU:
                    if (Int32.TryParse(newValue.ToString(), out newValueIntTemp))
                    {
                        if (newValueIntTemp >= OU_MIN && newValueIntTemp <= OU_MAX)
                            return true;
                    }

                    // OU must parse as an integer in OU_MIN..OU_MAX (0..15).
                    errorMessage = "Please, insert a valid OU value (0..15)";
                    return false;

                case COL_TEMP:                    
                    return true;

                default:
                    return true;
            }
        }

        private bool RequiresRecreateSignals(int columnIndex)
        {
            switch (columnIndex)
            {
                case COL_ENABLED:
                    return true;
                case COL_TYPE:
                    return true;
                case COL_IU:
                    return true;
                case COL_OU:
                    return true;
                case COL_TEMP:
                    return true;
                case COL_DESCRIPTION:
                    return true;
                default:
                    return false;
            }
        }

        private void b_discoverUnits_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull);
                MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            using (frmDiscoverSM discoverSMUnits = new frmDiscoverSM(_mComm, _maxUnits))
            {
                discoverSMUnits.ShowDialog();

                // Nothing changes unless the scan dialog asks for its results to be saved.
                if (discoverSMUnits.saveChanges)
                {
                    switch (discoverSMUnits.exportMode)
                    {
                        // Override resets all MAX_UNITS slots to disabled defaults, then copies
                        // the scanned units into slots 0, 1, 2 and so on. More than 64 scanned
                        // units would overrun the list.
                        case 0: //Override
                            _units = InitializeDefaultUnits();
                            for (int i = 0; i < discoverSMUnits._scannedUnits.Count; i++)
                            {
                                _units[i] = discoverSMUnits._scannedUnits[i];
                            }
                            break;
                        // Replicate keeps the existing units and adds each scanned unit whose IU,
                        // OU and type match no enabled entry. Each one goes into the first disabled slot,
                        // taking that slot's idx. Once no slot is disabled, the remaining scanned
                        // units are dropped.
                        case 1: //Replicate
                            foreach (SMUnit unit in discoverSMUnits._scannedUnits)
                            {
                                if (_units.FindIndex(x => x.enabled && x.indoorUnit == unit.indoorUnit && x.outdoorUnit == unit.outdoorUnit && x.type == unit.type) == -1)
                                {
                                    int emptyIndex = _units.FindIndex(x => x.enabled == false);
                                    if (emptyIndex != -1)
                                    {
                                        SMUnit replicatedUnit = new SMUnit(unit);
                                        replicatedUnit.idx = emptyIndex;
                                        _units[emptyIndex] = replicatedUnit;
                                    }
                                }
                            }
                            break;
                    }

                    // Listeners are told before the grid is rebuilt.
                    InitializeUnits(_units, new EventArgs());
                    FillUnitsTable();
                }
            }
        }

        /// <summary>
        /// Builds MAX_UNITS (64) disabled IU units at address 0/0, where idx equals the list
        /// position.
        /// </summary>
        private List<SMUnit> InitializeDefaultUnits()
        {
            List<SMUnit> result = new List<SMUnit>();

            for (int i = 0; i < MAX_UNITS; i++)
            {
                SMUnit unit = new SMUnit();
                unit.enabled = false;
                unit.idx = i;
                unit.indoorUnit = 0;
                unit.outdoorUnit = 0;
                unit.description = "";
                unit.type = SmUnitType.IU;

                result.Add(unit);
            }

            return result;
        }
    }
}
