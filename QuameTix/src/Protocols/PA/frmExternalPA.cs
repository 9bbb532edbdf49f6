/*
 * Shows the PA lines, units and occupancy settings in editable controls and reports each edit to
 * the owner through events. The owner first hands in the communication object, licence limits,
 * lines and occupancy settings, then fills the controls with LoadGlobalParams, LoadOccupancyParams
 * and FillLinesTreeView; those methods and the handlers dereference the stored lines and settings,
 * so the Initialize calls must come first. Grid rows index the shown line's unitsList, and each
 * tree node's Tag indexes _lines. Edits that rebuild signals raise StopUpdate first;
 * serial-setting and occupancy changes are sent without it.
 */
using MetroFramework;
using QuameTix.Protocols.PA.Models;
using SelroTor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.PA
{
    /// <summary>
    /// Lines and units panel of the PA bus, embedded in the main form: the temperature mode, the
    /// occupancy settings, one tree node per gateway line (checked when the line is enabled) and
    /// the unit grid of the selected line, with the line scan (frmDiscoverPA). Every change is
    /// handed to the project through the events below.
    /// </summary>
    public partial class frmExternalPA : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Each line's idx must equal its position here, because tree nodes carry idx in their Tag
        /// and the handlers index this list with it.
        /// </summary>
        List<PALine> _lines;
        PAOccupancyConfig _occConfig;
        /// <summary>
        /// Null until InitializeComms runs; the scan button then only logs and shows a
        /// not-connected message.
        /// </summary>
        V6CommObject _mComm;
        /// <summary>
        /// Both limits are -1 for no limit; before InitializeLicense runs _maxLines is 0, so
        /// tv_lines_AfterCheck would refuse any line check.
        /// </summary>
        int _maxLines;
        int _maxUnits;
        /// <summary>
        /// Position of the shown line in _lines, or -1 before any line is loaded; the serial, grid
        /// and scan handlers return while it is -1.
        /// </summary>
        int _selectedLine = -1;

        // Set while the form fills its controls, so that their change events don't write back.
        public bool autoChangeTable;
        public bool loadingForm;

        // Indoor and outdoor numbers as the bus gives them (the scan reports 0..63 and 0..15).
        const int IU_MIN = 0;
        const int IU_MAX = 63;
        const int OU_MIN = 0;
        const int OU_MAX = 15;

        /// <summary>
        /// Cell indexes of a unit row; they must follow the designer's column order and the order
        /// CreatePAUnitRow adds cells.
        /// </summary>
        const int COL_ENABLED = 0;
        const int COL_TYPE = 1;
        const int COL_IU = 2;
        const int COL_OU = 3;
        const int COL_MASTER = 4;
        const int COL_DESCRIPTION = 5;

        /// <summary>
        /// Each event passes its payload as the sender: a PAUnit, a PALine, a PATemperatureMode or
        /// a PAOccupancyConfig; StopUpdate passes null.
        /// </summary>
        public event EventHandler<MyEventArgs> AddRemoveUnit;
        public event EventHandler<MyEventArgs> ModifyUnit;
        public event EventHandler<MyEventArgs> ModifyUnitNoUpdate;
        public event EventHandler<MyEventArgs> ModifyLineNoUpdate;
        public event EventHandler<MyEventArgs> InitializePALine;
        public event EventHandler<MyEventArgs> UpdateOccupancyConfig;
        public event EventHandler<MyEventArgs> UpdateTemperatureMode;
        public event EventHandler<MyEventArgs> StopUpdate;

        public frmExternalPA()
        {
            InitializeComponent();
        }

        private void frmExternalPA_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        internal void InitializeComms(V6CommObject mComm)
        {
            _mComm = mComm;
        }

        /// <summary>
        /// -1 means no limit and shows "-".
        /// </summary>
        internal void InitializeLicense(int maxLines, int maxUnits)
        {
            _maxLines = maxLines;
            _maxUnits = maxUnits;
            l_availableUnits.Text = (maxUnits == -1) ? "-" : maxUnits.ToString();
            l_availableLines.Text = (maxLines == -1) ? "-" : maxLines.ToString();
        }

        internal void InitializeLinesArray(List<PALine> lines)
        {
            // The form works on new PALine objects made from the ones passed in; the owner learns
            // of edits only through the events.
            _lines = lines.Select(x => new PALine(x)).ToList();
        }

        internal void InitializeOccConfig(PAOccupancyConfig occConfig)
        {
            _occConfig = new PAOccupancyConfig(occConfig);
        }

        internal void LoadGlobalParams(PATemperatureMode temperatureMode)
        {
            // Setting SelectedIndex raises cb_tempMode_SelectedIndexChanged, which sends
            // UpdateTemperatureMode unless autoChangeTable or loadingForm is set; any mode but
            // FAHRENHEIT selects Celsius at index 0.
            cb_tempMode.SelectedIndex = (temperatureMode == PATemperatureMode.FAHRENHEIT) ? 1 : 0;
        }

        /// <summary>
        /// The occupancy settings can be turned off for projects whose internal side has no
        /// occupancy signals.
        /// </summary>
        internal void SetOccupancyEnabled(bool enabled)
        {
            foreach (Control control in new Control[] { cb_occEnabled, tb_occCool, tb_occHeat, tb_unoccCool, tb_unoccHeat, cb_contCheck, cb_standbyUnocc, cb_forceStartup })
                control.Enabled = enabled;
        }

        internal void LoadOccupancyParams()
        {
            cb_occEnabled.Checked = _occConfig.Enabled;
            // Invariant culture here and in Occupancy_Changed lets a setpoint such as 21.5
            // round-trip as "21.5" whatever the machine's decimal separator.
            tb_occCool.Text = _occConfig.Occ_coolSetpoint.ToString(CultureInfo.InvariantCulture);
            tb_occHeat.Text = _occConfig.Occ_heatSetpoint.ToString(CultureInfo.InvariantCulture);
            tb_unoccCool.Text = _occConfig.Unocc_coolSetpoint.ToString(CultureInfo.InvariantCulture);
            tb_unoccHeat.Text = _occConfig.Unocc_heatSetpoint.ToString(CultureInfo.InvariantCulture);
            cb_contCheck.Checked = _occConfig.ContCheck;
            cb_standbyUnocc.Checked = _occConfig.StandbyUnoc;
            cb_forceStartup.Checked = _occConfig.ForceStartup;
        }

        /// <summary>
        /// One node per line, checked when the line is enabled; the first line is selected.
        /// </summary>
        internal void FillLinesTreeView()
        {
            // The previous flag is restored rather than cleared, so the nested LoadLine call
            // leaves it set until this method ends.
            bool oldAuto = autoChangeTable;
            autoChangeTable = true;
            tv_lines.Nodes.Clear();
            foreach (PALine line in _lines)
            {
                TreeNode node = new TreeNode("Line " + (line.idx + 1).ToString());
                node.Tag = line.idx;
                node.Checked = line.enabled;
                tv_lines.Nodes.Add(node);
            }
            if (tv_lines.Nodes.Count > 0)
            {
                // Selecting the node raises AfterSelect, which the flag suppresses, so the first
                // line is loaded explicitly.
                tv_lines.SelectedNode = tv_lines.Nodes[0];
                LoadLine(0);
            }
            autoChangeTable = oldAuto;
        }

        private void LoadLine(int lineIdx)
        {
            bool oldAuto = autoChangeTable;
            autoChangeTable = true;
            _selectedLine = lineIdx;
            PALine line = _lines[lineIdx];
            l_lineName.Text = "Line " + (line.idx + 1).ToString();
            tb_baudrate.Text = line.baudrate.ToString();
            tb_dataBits.Text = line.dataBits.ToString();
            tb_parity.Text = line.parity.ToString();
            // Rows follow unitsList order, so a row index is also the unit's index in the line's
            // unitsList.
            dgv_units.Rows.Clear();
            foreach (PAUnit unit in line.unitsList)
            {
                dgv_units.Rows.Add(CreatePAUnitRow(unit));
            }
            autoChangeTable = oldAuto;
        }

        private DataGridViewRow CreatePAUnitRow(PAUnit unit)
        {
            DataGridViewRow row = new DataGridViewRow();

            DataGridViewCheckAndTextCell checkAndTextCell = new DataGridViewCheckAndTextCell();
            checkAndTextCell.Value = unit.enabled;
            checkAndTextCell.Text = "Unit " + (unit.idx + 1).ToString();
            row.Cells.Add(checkAndTextCell);

            DataGridViewComboBoxCell comboCell = new DataGridViewComboBoxCell();
            comboCell.FlatStyle = FlatStyle.Flat;
            // The combo offers one text per PAUnitType value; GetUnitFromRow turns the chosen text
            // back into a type with JalvirixPA.GetTypeFromText.
            foreach (PAUnitType type in Enum.GetValues(typeof(PAUnitType)))
            {
                comboCell.Items.Add(JalvirixPA.GetTypeTextFromIndex(type));
            }
            comboCell.Value = JalvirixPA.GetTypeTextFromIndex(unit.type);
            row.Cells.Add(comboCell);

            // IU and OU are kept as strings; dgv_units_CellValidating checks edits and
            // GetUnitFromRow converts them back with Convert.ToInt32.
            row.Cells.Add(new DataGridViewTextBoxCell() { Value = unit.indoorUnit.ToString() });
            row.Cells.Add(new DataGridViewTextBoxCell() { Value = unit.outdoorUnit.ToString() });
            row.Cells.Add(new DataGridViewCheckBoxCell() { Value = unit.isMaster });
            row.Cells.Add(new DataGridViewTextBoxCell() { Value = unit.description ?? "" });

            return row;
        }

        private void tv_lines_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Tag holds the line idx set in FillLinesTreeView; selection changes made while the
            // form fills itself are ignored.
            if (e.Node != null && !autoChangeTable)
                LoadLine((int)e.Node.Tag);
        }

        /// <summary>
        /// Enabling or disabling a line recreates its signals. A second line needs a two-line
        /// licence.
        /// </summary>
        private void tv_lines_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (autoChangeTable || loadingForm)
                return;
            int lineIdx = (int)e.Node.Tag;
            // The count is taken before this line is marked enabled: with _maxLines 2 and two
            // lines enabled, checking a third finds 2 >= 2 and is refused; unchecking is never
            // limited.
            if (e.Node.Checked && _maxLines != -1 && _lines.Count(x => x.enabled) >= _maxLines)
            {
                MetroMessageBox.Show(this, Resources.license_maxLines, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Unchecked under the flag so this handler doesn't act on its own change.
                autoChangeTable = true;
                e.Node.Checked = false;
                autoChangeTable = false;
                return;
            }
            // StopUpdate goes out before the line changes; InitializePALine then gets this form's
            // PALine object itself.
            StopUpdate?.Invoke(null, new MyEventArgs());
            _lines[lineIdx].enabled = e.Node.Checked;
            InitializePALine?.Invoke(_lines[lineIdx], new MyEventArgs());
        }

        /// <summary>
        /// Serial settings of the selected line: saved without touching the signals.
        /// </summary>
        private void LineParam_Validated(object sender, EventArgs e)
        {
            if (autoChangeTable || loadingForm || _selectedLine == -1)
                return;
            int value;
            PALine line = _lines[_selectedLine];
            int baudrate = line.baudrate, dataBits = line.dataBits, parity = line.parity;
            // Text that isn't a whole number leaves that setting as it was; a baud rate of "abc"
            // keeps the stored one.
            if (int.TryParse(tb_baudrate.Text, out value)) line.baudrate = value;
            if (int.TryParse(tb_dataBits.Text, out value)) line.dataBits = value;
            if (int.TryParse(tb_parity.Text, out value)) line.parity = value;
            // ModifyLineNoUpdate is raised only when one of the three values really changed.
            if (line.baudrate != baudrate || line.dataBits != dataBits || line.parity != parity)
                ModifyLineNoUpdate?.Invoke(line, new MyEventArgs());
        }

        private void cb_tempMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (autoChangeTable || loadingForm)
                return;
            StopUpdate?.Invoke(null, new MyEventArgs());
            // Index 1 is Fahrenheit and anything else Celsius, matching the item order and
            // LoadGlobalParams.
            UpdateTemperatureMode?.Invoke(cb_tempMode.SelectedIndex == 1 ? PATemperatureMode.FAHRENHEIT : PATemperatureMode.CELSIUS, new MyEventArgs());
        }

        /// <summary>
        /// Shared by the check boxes' CheckedChanged and the setpoint boxes' Validated, so it
        /// rereads every occupancy control each time, not just the sender.
        /// </summary>
        private void Occupancy_Changed(object sender, EventArgs e)
        {
            if (autoChangeTable || loadingForm || _occConfig == null)
                return;
            float value;
            PAOccupancyConfig stored = new PAOccupancyConfig(_occConfig);
            _occConfig.Enabled = cb_occEnabled.Checked;
            // Text that doesn't parse keeps the previous setpoint.
            if (float.TryParse(tb_occCool.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) _occConfig.Occ_coolSetpoint = value;
            if (float.TryParse(tb_occHeat.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) _occConfig.Occ_heatSetpoint = value;
            if (float.TryParse(tb_unoccCool.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) _occConfig.Unocc_coolSetpoint = value;
            if (float.TryParse(tb_unoccHeat.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) _occConfig.Unocc_heatSetpoint = value;
            _occConfig.ContCheck = cb_contCheck.Checked;
            _occConfig.StandbyUnoc = cb_standbyUnocc.Checked;
            _occConfig.ForceStartup = cb_forceStartup.Checked;
            // Only settings that differ from the stored ones are handed to the project.
            if (_occConfig.Enabled == stored.Enabled && _occConfig.ContCheck == stored.ContCheck &&
                _occConfig.StandbyUnoc == stored.StandbyUnoc && _occConfig.ForceStartup == stored.ForceStartup &&
                _occConfig.Occ_coolSetpoint == stored.Occ_coolSetpoint && _occConfig.Occ_heatSetpoint == stored.Occ_heatSetpoint &&
                _occConfig.Unocc_coolSetpoint == stored.Unocc_coolSetpoint && _occConfig.Unocc_heatSetpoint == stored.Unocc_heatSetpoint)
                return;
            // The owner gets a new PAOccupancyConfig built from _occConfig rather than the object
            // this form keeps editing.
            UpdateOccupancyConfig?.Invoke(new PAOccupancyConfig(_occConfig), new MyEventArgs());
        }

        private void dgv_units_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            int value;
            string errorMessage = null;
            // Only IU and OU are checked: IU 63 passes and 64 fails, OU 15 passes and 16 fails,
            // and non-numeric text fails both.
            if (e.ColumnIndex == COL_IU && !(int.TryParse(e.FormattedValue.ToString(), out value) && value >= IU_MIN && value <= IU_MAX))
                errorMessage = "Please, insert a valid IU value (0..63)";
            else if (e.ColumnIndex == COL_OU && !(int.TryParse(e.FormattedValue.ToString(), out value) && value >= OU_MIN && value <= OU_MAX))
                errorMessage = "Please, insert a valid OU value (0..15)";

            if (errorMessage != null)
            {
                MetroMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void dgv_units_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check box cells commit, and so raise CellValueChanged, only when the cell is left;
            // committing on the dirty state applies enabled and master toggles at once.
            if (dgv_units.IsCurrentCellDirty && dgv_units.CurrentCell != null
                && (dgv_units.CurrentCell.ColumnIndex == COL_ENABLED || dgv_units.CurrentCell.ColumnIndex == COL_MASTER))
                dgv_units.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Saves the row into the unit and tells the project: the enabled flag adds or removes the
        /// unit's signals, the description is saved alone, anything else recreates the signals.
        /// </summary>
        private void dgv_units_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (autoChangeTable || loadingForm || e.RowIndex < 0 || _selectedLine == -1)
                return;

            PAUnit unit = GetUnitFromRow(e.RowIndex);
            StopUpdate?.Invoke(null, new MyEventArgs());
            // Type, IU, OU and master changes all take the ModifyUnit branch; each branch passes
            // the selected line and row positions in MyEventArgs.
            if (e.ColumnIndex == COL_ENABLED)
                AddRemoveUnit?.Invoke(unit, new MyEventArgs(_selectedLine, e.RowIndex, true, true));
            else if (e.ColumnIndex == COL_DESCRIPTION)
                ModifyUnitNoUpdate?.Invoke(unit, new MyEventArgs(_selectedLine, e.RowIndex));
            else
                ModifyUnit?.Invoke(unit, new MyEventArgs(_selectedLine, e.RowIndex, true));
            // The stored unit is replaced only after the event, so while the owner handles it,
            // this form's list still holds the previous values.
            _lines[_selectedLine].unitsList[e.RowIndex] = new PAUnit(unit);
        }

        private PAUnit GetUnitFromRow(int rowIndex)
        {
            DataGridViewRow row = dgv_units.Rows[rowIndex];
            // Starting from a copy of the stored unit keeps fields the grid doesn't show, such as
            // idx; the grid values then overwrite the rest.
            PAUnit unit = new PAUnit(_lines[_selectedLine].unitsList[rowIndex]);
            unit.enabled = Convert.ToBoolean(row.Cells[COL_ENABLED].Value);
            unit.type = JalvirixPA.GetTypeFromText(Convert.ToString(row.Cells[COL_TYPE].Value));
            unit.indoorUnit = Convert.ToInt32(row.Cells[COL_IU].Value);
            unit.outdoorUnit = Convert.ToInt32(row.Cells[COL_OU].Value);
            unit.isMaster = Convert.ToBoolean(row.Cells[COL_MASTER].Value);
            unit.description = Convert.ToString(row.Cells[COL_DESCRIPTION].Value) ?? "";
            return unit;
        }

        /// <summary>
        /// Scans the selected line and, when the dialog saves, replaces its units (mode 0) or adds
        /// the ones not there yet (mode 1); the line's signals are then made anew.
        /// </summary>
        private void b_discoverUnits_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull);
                MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (_selectedLine == -1)
                return;

            using (frmDiscoverPA discoverPA = new frmDiscoverPA(_mComm, _maxUnits, _selectedLine))
            {
                discoverPA.ShowDialog();
                if (!discoverPA.saveChanges)
                    return;

                PALine line = _lines[_selectedLine];
                // exportMode 0 starts from an empty list and replaces the units; any other mode
                // starts from a copy of the current ones and only adds.
                List<PAUnit> units = (discoverPA.exportMode == 0) ? new List<PAUnit>() : line.unitsList.ToList();
                foreach (PAUnit scanned in discoverPA._scannedUnits)
                {
                    // A unit whose IU and OU pair is already listed is skipped, which also drops
                    // repeats within the scan, since each added unit joins the list.
                    if (units.FindIndex(x => x.indoorUnit == scanned.indoorUnit && x.outdoorUnit == scanned.outdoorUnit) != -1)
                        continue;
                    PAUnit newUnit = new PAUnit(scanned);
                    // New units are numbered by list position: with three units kept (idx 0 to 2),
                    // the next new one gets idx 3.
                    newUnit.idx = units.Count;
                    units.Add(newUnit);
                }
                line.unitsList = units;

                StopUpdate?.Invoke(null, new MyEventArgs());
                InitializePALine?.Invoke(line, new MyEventArgs());
                LoadLine(_selectedLine);
            }
        }
    }
}
