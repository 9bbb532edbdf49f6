/*
 * Edits the list of bus units in a grid and reports each change by event. The owner sets the comms
 * object, the licence and the unit list, and then calls FillUnitsTable; the unit list has to be
 * set before the table is filled or a scan is run. FillUnitsTable rebuilds one row per unit while
 * autoChangeTable keeps the cell events quiet. A user edit is checked in CellValidating and
 * written back into a copy of the unit by SaveUnitInformation. It is then announced through
 * StopUpdate, followed by one unit event chosen by the column. The scan button opens
 * frmDiscoverHs, then replaces or extends the unit list, raises InitializeUnits and refills the
 * grid.
 */
using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.HS
{
    /// <summary>
    /// Units panel of the Hisense / Hitachi bus, embedded in the main form: one row per unit with
    /// its type, indoor and outdoor number and description, and the bus scan (frmDiscoverHs).
    /// Every change is handed to the project through the unit events.
    /// </summary>
    public partial class frmExternalHs : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Represents max number of HS units supported.
        /// </summary>
        const int MAX_UNITS = 64;

        /// <summary>
        /// Working copy of the units, in grid order: row i edits _units[i], so the list and the
        /// rows must keep the same order and count.
        /// </summary>
        List<HsUnit> _units;

        /// <summary>
        /// Used only to open the scan dialog; while it is null the scan button logs an error and
        /// shows a not-connected message instead.
        /// </summary>
        V6CommObject _mComm;

        /// <summary>
        /// Licence limit handed to the scan dialog; the grid itself does not check it.
        /// </summary>
        int _maxUnits;

        /// <summary>
        /// Chooses the Hitachi or Hisense variant; set by the constructor and again by
        /// InitializeLicense, and passed to the scan dialog.
        /// </summary>
        bool _isHitachi;

        // autoChangeTable: set while the table is being filled, so the cell events don't write
        // back or raise unit events.
        public bool autoChangeTable;

        // Numbers as the bus gives them: indoor 0..63 and outdoor 0..15, shown from 1.
        const int IU_MIN = 0;
        /// <summary>
        /// Inclusive bounds checked by IsValidCellValue; its error texts repeat these ranges, so a
        /// change here must be made there too.
        /// </summary>
        const int IU_MAX = 63;
        const int OU_MIN = 0;
        const int OU_MAX = 15;

        // COLUMN DEFINITIONS
        const int COL_ENABLED = 0;
        /// <summary>
        /// Must match the column order set in the designer and the order in which CreateHsUnitRow
        /// adds cells.
        /// </summary>
        const int COL_TYPE = 1;
        const int COL_IU = 2;
        const int COL_OU = 3;
        const int COL_DESCRIPTION = 4;

        /// <summary>
        /// InitializeUnits passes the whole unit list as sender and StopUpdate passes null; the
        /// other three pass the edited unit as sender and its row index in MyEventArgs.
        /// </summary>
        public event EventHandler InitializeUnits;
        public event EventHandler<MyEventArgs> AddRemoveUnit;
        public event EventHandler<MyEventArgs> ModifyUnit;
        public event EventHandler<MyEventArgs> ModifyUnitNoUpdate;
        public event EventHandler<MyEventArgs> StopUpdate;

        /// <summary>
        /// The title is set only here, from the variant given to the constructor.
        /// </summary>
        public frmExternalHs(bool isHitachi)
        {
            _isHitachi = isHitachi;
            InitializeComponent();
            l_title.Text = JalvirixHs.GetHSHIName(_isHitachi).ToString();
        }

        /// <summary>
        /// Sets tab order, button and column tooltips from resources and records the screen view;
        /// the column tooltips rely on the COL_ constants.
        /// </summary>
        private void frmExternalHs_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            tt_hs.SetToolTip(b_discoverUnits, QuameTix.Properties.Resources.hs_b_scanTooltip);
            dgv_units.Columns[COL_ENABLED].ToolTipText = Properties.Resources.sm_unitTooltip;
            dgv_units.Columns[COL_TYPE].ToolTipText = Properties.Resources.sm_typeTooltip;
            dgv_units.Columns[COL_IU].ToolTipText = Properties.Resources.sm_IUTooltip;
            dgv_units.Columns[COL_OU].ToolTipText = Properties.Resources.sm_OUTooltip;
            dgv_units.Columns[COL_DESCRIPTION].ToolTipText = Properties.Resources.sm_descriptionTooltip;
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// Links the comms object of the main form with this panel.
        /// </summary>
        internal void InitializeComms(V6CommObject mComm)
        {
            this._mComm = mComm;
        }

        /// <summary>
        /// A maxUnits of -1 shows "-" in the available-units label; any other value is shown as a
        /// number.
        /// </summary>
        internal void InitializeLicense(int maxUnits, bool isHitachi)
        {
            _maxUnits = maxUnits;
            _isHitachi = isHitachi;
            l_availableUnits.Text = (maxUnits == -1) ? "-" : maxUnits.ToString();
        }

        /// <summary>
        /// ToList makes a separate list, so the later slot replacements (_units[i] = ...) leave the
        /// caller's list alone; the project learns of changes only through the events.
        /// </summary>
        internal void InitializeUnitsArray(List<HsUnit> units)
        {
            this._units = units.ToList();
        }

        /// <summary>
        /// Fills the table with the data of the current units.
        /// </summary>
        internal void FillUnitsTable()
        {
            // Set before the rows are cleared and added, so any cell events raised meanwhile
            // return early instead of saving or raising unit events.
            autoChangeTable = true;
            dgv_units.Rows.Clear();

            foreach (HsUnit unit in _units)
            {
                dgv_units.Rows.Add(CreateHsUnitRow(unit));
            }

            autoChangeTable = false;
        }

        /// <summary>
        /// Cells are added in COL_ order: a check box labelled idx + 1 (idx 0 shows "Unit 1"), the
        /// type combo, IU, OU and the description, which shows "" when it is null.
        /// </summary>
        private DataGridViewRow CreateHsUnitRow(HsUnit hsUnit)
        {
            DataGridViewRow newRow = new DataGridViewRow();

            DataGridViewCheckAndTextCell checkAndTextCell = new DataGridViewCheckAndTextCell();
            checkAndTextCell.Value = hsUnit.enabled;
            checkAndTextCell.Text = "Unit " + (hsUnit.idx + 1).ToString();
            newRow.Cells.Add(checkAndTextCell);

            DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();
            comboCell.FlatStyle = FlatStyle.Flat;
            // The list offers every type except NOT_DEF and OU.
            foreach (HsUnitType type in Enum.GetValues(typeof(HsUnitType)))
            {
                if (type != HsUnitType.NOT_DEF && type != HsUnitType.OU)
                    comboCell.Items.Add(JalvirixHs.GetTypeTextFromIndex(type));
            }
            string typeText = JalvirixHs.GetTypeTextFromIndex(hsUnit.type);
            // A unit already of an unlisted type still gets its own text added, because a combo
            // cell whose value is not among its items makes the grid raise DataError.
            if (!comboCell.Items.Contains(typeText))
                comboCell.Items.Add(typeText);
            comboCell.Value = typeText;
            newRow.Cells.Add(comboCell);

            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
            textCell.Value = hsUnit.indoorUnit.ToString();
            newRow.Cells.Add(textCell);

            textCell = new DataGridViewTextBoxCell();
            textCell.Value = hsUnit.outdoorUnit.ToString();
            newRow.Cells.Add(textCell);

            textCell = new DataGridViewTextBoxCell();
            textCell.Value = (hsUnit.description ?? "").ToString();
            newRow.Cells.Add(textCell);

            return newRow;
        }

        /// <summary>
        /// Cancelling keeps the focus in the cell until IU or OU holds an integer in range; every
        /// other column passes.
        /// </summary>
        private void dgv_units_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string errorMessage = "";

            if (!IsValidCellValue(e.FormattedValue, e.ColumnIndex, ref errorMessage))
            {
                MetroMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Saves the edited row into the unit and tells the project: enabling or disabling adds or
        /// removes the unit's signals, any other change recreates them.
        /// </summary>
        private void dgv_units_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Skips table fills and header cells, where the row index is -1.
            if (autoChangeTable || e.RowIndex < 0)
                return;

            DataGridViewCell edited = dgv_units[e.ColumnIndex, e.RowIndex];
            if (dgv_units.IsCurrentCellInEditMode && !Equals(edited.Value, edited.EditedFormattedValue)) edited.Value = edited.EditedFormattedValue; // Mono validates the cell before it takes the edit

            // StopUpdate is raised first, with a null sender; then the whole row, not just the
            // edited cell, is saved into _units.
            StopUpdate?.Invoke(null, new MyEventArgs());
            SaveUnitInformation(e.RowIndex);
            // The column picks the event: the enable check box raises AddRemoveUnit, the
            // description raises ModifyUnitNoUpdate, and type, IU or OU raise ModifyUnit, each
            // with the updated unit.
            if (e.ColumnIndex == COL_ENABLED)
            {
                AddRemoveUnit?.Invoke(_units[e.RowIndex], new MyEventArgs(e.RowIndex, true, false));
            }
            else if (e.ColumnIndex == COL_DESCRIPTION)
            {
                ModifyUnitNoUpdate?.Invoke(_units[e.RowIndex], new MyEventArgs(e.RowIndex));
            }
            else
            {
                ModifyUnit?.Invoke(_units[e.RowIndex], new MyEventArgs(e.RowIndex, true));
            }
        }

        /// <summary>
        /// A check box change is committed at once, so it is validated without leaving the cell.
        /// </summary>
        private void dgv_units_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // The commit raises CellValueChanged, which sends the enable column straight to
            // dgv_units_CellValidated.
            if (dgv_units.IsCurrentCellDirty && dgv_units.CurrentCell != null && dgv_units.CurrentCell.ColumnIndex == COL_ENABLED)
                dgv_units.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_units_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the enable column is handled here; the other columns are saved when the cell is
            // validated.
            if (!autoChangeTable && e.RowIndex >= 0 && e.ColumnIndex == COL_ENABLED)
                dgv_units_CellValidated(sender, e);
        }

        /// <summary>
        /// Copies the unit with HsUnit's copying constructor, so idx and other fields are kept,
        /// then overwrites the five edited fields from the row and puts the copy back in its slot.
        /// If any conversion throws, for example ToString on a null type cell, it returns false and
        /// leaves the slot unchanged.
        /// </summary>
        private bool SaveUnitInformation(int unitIndex)
        {
            try
            {
                HsUnit unitTemp = new HsUnit(_units[unitIndex]);
                // Convert turns a null cell into false, or into 0 for IU and OU; text such as "12"
                // becomes 12, and text that is not a number throws into the catch.
                unitTemp.enabled = Convert.ToBoolean(dgv_units.Rows[unitIndex].Cells[COL_ENABLED].Value);
                unitTemp.description = (dgv_units.Rows[unitIndex].Cells[COL_DESCRIPTION].Value == null)
                    ? "" : dgv_units.Rows[unitIndex].Cells[COL_DESCRIPTION].Value.ToString();
                unitTemp.type = JalvirixHs.GetTypeFromText(dgv_units.Rows[unitIndex].Cells[COL_TYPE].Value.ToString());
                unitTemp.indoorUnit = Convert.ToInt32(dgv_units.Rows[unitIndex].Cells[COL_IU].Value);
                unitTemp.outdoorUnit = Convert.ToInt32(dgv_units.Rows[unitIndex].Cells[COL_OU].Value);

                _units[unitIndex] = unitTemp;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool IsValidCellValue(object newValue, int columnIndex, ref string errorMessage)
        {
            int newValueIntTemp;

            switch (columnIndex)
            {
                case COL_IU:
                    // TryParse stops text that is not a number from throwing; "64" parses but is
                    // above IU_MAX, so it is refused.
                    if (Int32.TryParse(newValue.ToString(), out newValueIntTemp) && newValueIntTemp >= IU_MIN && newValueIntTemp <= IU_MAX)
                        return true;
                    errorMessage = "Please, insert a valid IU value (0..63)";
                    return false;

                case COL_OU:
                    if (Int32.TryParse(newValue.ToString(), out newValueIntTemp) && newValueIntTemp >= OU_MIN && newValueIntTemp <= OU_MAX)
                        return true;
                    errorMessage = "Please, insert a valid OU value (0..15)";
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// The dialog is modal. Nothing changes unless it sets saveChanges; an exportMode other
        /// than 0 or 1 leaves the list as it is, but InitializeUnits is still raised and the grid
        /// is still refilled.
        /// </summary>
        private void b_discoverUnits_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull);
                MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            using (frmDiscoverHs discoverHsUnits = new frmDiscoverHs(_mComm, _maxUnits, _isHitachi))
            {
                discoverHsUnits.ShowDialog();

                if (discoverHsUnits.saveChanges)
                {
                    switch (discoverHsUnits.exportMode)
                    {
                        // Override: all slots back to disabled defaults, then the scanned units
                        // in slots 0, 1, 2...
                        case 0:
                            // Example: with 64 slots and 3 scanned units, slots 0-2 take the
                            // scanned units with idx 0-2, and slots 3-63 stay disabled defaults;
                            // scanned units beyond the slot count are dropped.
                            _units = InitializeDefaultUnits();
                            for (int i = 0; i < discoverHsUnits._scannedUnits.Count && i < _units.Count; i++)
                            {
                                HsUnit scannedUnit = new HsUnit(discoverHsUnits._scannedUnits[i]);
                                scannedUnit.idx = i;
                                _units[i] = scannedUnit;
                            }
                            break;
                        // Add: each scanned unit that no unit matches (IU, OU and type) goes into
                        // the first disabled slot.
                        case 1:
                            foreach (HsUnit unit in discoverHsUnits._scannedUnits)
                            {
                                // Example: a scanned unit at IU 5 / OU 1 of type IU is skipped if
                                // any slot, enabled or not, already has that IU, OU and type.
                                // Otherwise it goes into the lowest disabled slot, and it is
                                // dropped when every slot is enabled.
                                if (_units.FindIndex(x => x.indoorUnit == unit.indoorUnit && x.outdoorUnit == unit.outdoorUnit && x.type == unit.type) == -1)
                                {
                                    int emptyIndex = _units.FindIndex(x => x.enabled == false);
                                    if (emptyIndex != -1)
                                    {
                                        HsUnit replicatedUnit = new HsUnit(unit);
                                        replicatedUnit.idx = emptyIndex;
                                        _units[emptyIndex] = replicatedUnit;
                                    }
                                }
                            }
                            break;
                    }

                    // Receives the list itself as sender, before the grid is refilled from it.
                    InitializeUnits?.Invoke(_units, new EventArgs());
                    FillUnitsTable();
                }
            }
        }

        /// <summary>
        /// MAX_UNITS disabled indoor units at 0/0, idx equal to the list position.
        /// </summary>
        private List<HsUnit> InitializeDefaultUnits()
        {
            List<HsUnit> result = new List<HsUnit>();

            // Math.Max keeps the list from shrinking: with 70 current units it builds 70 slots,
            // and with 10 it builds 64; it needs _units to be set.
            for (int i = 0; i < Math.Max(MAX_UNITS, _units.Count); i++)
            {
                HsUnit unit = new HsUnit();
                unit.enabled = false;
                unit.idx = i;
                unit.indoorUnit = 0;
                unit.outdoorUnit = 0;
                unit.description = "";
                unit.type = HsUnitType.IU;

                result.Add(unit);
            }

            return result;
        }
    }
}
