/*
 * Edits two lists: state text entries (a state count plus one text per state) and map entries (a
 * state count, a default state and one signed value per state). Each list is shown in its own
 * DataGridView, and the number of columns follows the widest entry. CreateLUTTables copies the
 * lists into the grids. After each cell edit, UpdateStateTextObjects or UpdateMappingObjects
 * rebuilds the matching list from its grid, and a change to a count column also calls
 * ArrangeColumns to reshape the columns. The add and delete buttons change a list first and then
 * rebuild both grids from it, so each entry's index stays equal to its grid row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuameTix.Properties;
using QuameTix.JalvirixUtils;
using MetroFramework.Components;
using MetroFramework.Controls;
using MetroFramework.Forms;
using SelroTor;

namespace QuameTix.Protocols.BAC.Internal
{
    /// <summary>
    /// The grids and lists are kept in step in both directions: list to grid in CreateLUTTables,
    /// and grid to list in the two Update methods. Most handlers assume both lists are non-null.
    /// </summary>
    public class frmMultiStateText : MetroForm
    {
        /// <summary>
        /// Set by any input change after Load has finished; only the Escape handling reads it, to
        /// decide whether to ask before cancelling.
        /// </summary>
        private bool formModified;
        /// <summary>
        /// Longest state text allowed; used both as the cells' MaxInputLength and in
        /// CellValidating.
        /// </summary>
        private const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Maximum number of rows in either table, checked by both add handlers before a new entry
        /// is created.
        /// </summary>
        private const int MAX_LUT_ITEMS = 40;
        /// <summary>
        /// Upper bound for a row's state count; enforced by CellValidating and used again as a cap
        /// when the lists are rebuilt from the grids.
        /// </summary>
        private const int MAX_NUMOFELEMENTS = 100;

        /// <summary>
        /// State text entries as the caller passed them in; the form clears and refills this same
        /// list object while editing.
        /// </summary>
        private List<MultiStatesConfigObject> _multiStateTables;
        public List<MultiStatesConfigObject> MultistateStatesTable { get => _multiStateTables; set => _multiStateTables = value; }

        /// <summary>
        /// Map entries, handled the same way as the state text list: mutated in place and set to
        /// null on cancel.
        /// </summary>
        private List<BACnetMAPState> _mapStateTables;
        public List<BACnetMAPState> MapStateTables { get => _mapStateTables; set => _mapStateTables = value; }

        /// <summary>
        /// Grid positions of state text rows removed by the delete button, in the order they were
        /// removed. It is created in Load only when a state text list was supplied.
        /// </summary>
        private List<int> _deletedRows;
        public List<int> DeletedRows { get => _deletedRows; set => _deletedRows = value; }

        protected internal IContainer components;
        /// <summary>
        /// Columns: 0 is the read-only index, 1 is the state count, and 2 onward hold one text per
        /// state.
        /// </summary>
        public DataGridView dgv_stateText;
        protected internal Panel panel1;
        protected internal MetroToolTip tt_LUT;
        protected internal Panel panel5;
        protected internal DataGridViewTextBoxColumn ch_index;
        protected internal DataGridViewTextBoxColumn ch_count;
        /// <summary>
        /// Columns: 0 is the read-only index, 1 is the state count, 2 is the default state, and 3
        /// onward hold one value per state.
        /// </summary>
        public DataGridView dgv_map;
        /// <summary>
        /// Read-only index column of the map grid.
        /// </summary>
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        /// <summary>
        /// State count column of the map grid; an edit here triggers a column rebuild.
        /// </summary>
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// Default state column of the map grid; empty value cells fall back to this number.
        /// </summary>
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal Panel panel3;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private MetroButton b_cancel;
        private MetroButton b_Save;
        private MetroButton b_addStateTextRow;
        private MetroButton b_deleteStateTextRow;
        private MetroLabel label1;
        private MetroLabel l_stateManagerDescription;
        private MetroButton b_addMAP;
        private MetroButton b_deleteMAP;
        private MetroLabel label5;
        private MetroLabel label4;

        #region Constructors

        /// <summary>
        /// Leaves both lists null, so Load skips filling the grids.
        /// </summary>
        public frmMultiStateText() => InitializeComponent();

        /// <summary>
        /// The lists are stored by reference, so the Update, add and delete methods change the
        /// caller's lists directly.
        /// </summary>
        public frmMultiStateText(List<MultiStatesConfigObject> lut, List<BACnetMAPState> map)
        {
            this._multiStateTables = lut;
            this._mapStateTables = map;
            InitializeComponent();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Runs once when the form is shown. It sets up tab order and tooltips, fills both grids,
        /// and then starts change tracking.
        /// </summary>
        private void frmSelectValueLUT_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            SetCustomTooltips();

            // Reports the form's Name to the analytics helper.
            JalvirixAnalytics.TrackScreen(Name);

            // The grids are filled only when a state text list was supplied; the map list is then
            // used without a null check. The parameterless constructor leaves both lists null, so
            // the add and delete buttons need the other constructor.
            if (_multiStateTables != null)
            {
                // Starts empty on each load; only the state text delete handler adds to it.
                this._deletedRows = new List<int>();
                // DoubleBuffered is not public on DataGridView, so it is set through reflection to
                // cut flicker when the rows are rebuilt.
                typeof(DataGridView).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dgv_stateText, true, null);
                typeof(DataGridView).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dgv_map, true, null);

                // Focus goes to the description label, so no grid cell holds focus when the form
                // opens.
                ActiveControl = l_stateManagerDescription;
                // CreateLUTTables only appends rows, so any existing rows are removed first.
                this.dgv_stateText.Rows.Clear();
                this.dgv_map.Rows.Clear();
                CreateLUTTables();
            }

            // Change handlers are attached only after the grids are filled, so the initial load
            // does not count as a user modification.
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            formModified = false;
        }

        /// <summary>
        /// Shared handler that CommonUtils attaches to the form's input controls.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e) => formModified = true;

        /// <summary>
        /// Leaves both lists as edited; the caller sees them through the two properties.
        /// </summary>
        private void b_Save_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // On cancel both properties return null, which tells the caller to discard the edits.
            // Save leaves them pointing at the edited lists.
            _multiStateTables = null;
            _mapStateTables = null;
            Close();
        }

        /// <summary>
        /// Every finished edit rewrites the whole state text list from the grid, even a text-only
        /// edit that needs no column change.
        /// </summary>
        private void dgv_selectLUT_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            UpdateStateTextObjects(e.RowIndex, e.ColumnIndex);
            if (e.ColumnIndex == 1)
            {
                // ArrangeColumns clears every row, so it is posted to run after CellEndEdit
                // returns rather than changing the grid while it is still inside the edit event.
                // Only a change to the count column (1) changes how many columns are needed.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    ArrangeColumns();
                }));
            }
        }

        /// <summary>
        /// Same flow for the map grid: the list is rebuilt first, then columns are reshaped when
        /// the count changed.
        /// </summary>
        private void dgv_map_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            UpdateMappingObjects(e.RowIndex, e.ColumnIndex);
            if (e.ColumnIndex == 1)
            {
                // Same deferral as the state text grid: rebuilding inside CellEndEdit would clear
                // rows while the grid is still finishing the edit.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    ArrangeColumns();
                }));
            }
        }

        /// <summary>
        /// Runs before a state text edit is committed. Cancelling keeps the cell in edit mode, so
        /// CellEndEdit and the list rebuild do not run for an invalid value.
        /// </summary>
        private void dgv_selectLUT_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

            // Grey padding cells are read-only and skipped, so their null values are never
            // validated.
            if (!dgv_stateText[e.ColumnIndex, e.RowIndex].ReadOnly)
            {
                switch (e.ColumnIndex)
                {
                    // Column 0 is read-only, so it is normally skipped by the check above.
                    case 0: //no constraints
                        break;
                    case 1:
                        {
                            // The state count must be a whole number from 1 to MAX_NUMOFELEMENTS
                            // (100). Cancelling keeps the focus in the cell until the value is
                            // valid.
                            if (!TypeUtils.CheckUInt16(e.FormattedValue.ToString(), out ushort uint16Value, 1, MAX_NUMOFELEMENTS))
                            {
                                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_invalidNumofstates, 1, MAX_NUMOFELEMENTS), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                e.Cancel = true;
                            }
                        }
                        break;
                    default: //2 to N
                        {
                            // This matches the MaxInputLength set on the text cells. It also
                            // catches pasted text longer than 24 characters.
                            if (e.FormattedValue.ToString().Length > MAX_LENGTH_STATETEXT)
                            {
                                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_invalidStateLength, MAX_LENGTH_STATETEXT), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                e.Cancel = true;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Checks the map grid by column: count in 1, default state in 2, and raw values from 3 on.
        /// An invalid value keeps the cell in edit mode.
        /// </summary>
        private void dgv_map_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

            // Grey padding cells are read-only and are not validated.
            if (!dgv_map[e.ColumnIndex, e.RowIndex].ReadOnly)
            {
                switch (e.ColumnIndex)
                {
                    case 0: //no constraints
                        break;
                    case 1:
                        {
                            if (!TypeUtils.CheckUInt16(e.FormattedValue.ToString(), out ushort uint16value, 1, MAX_NUMOFELEMENTS))
                            {
                                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_invalidNumofstates, 1, MAX_NUMOFELEMENTS), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                e.Cancel = true;
                            }
                        }
                        break;
                    case 2:
                        {
                            // The default state is limited to 1..65535.
                            if (!TypeUtils.CheckUInt16(e.FormattedValue.ToString(), out ushort uint16value, 1, 65535))
                            {
                                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_invalidDefaultState, 1, 65535), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                e.Cancel = true;
                            }
                        }
                        break;
                    default: // 3 to N
                        {

                            // Mapped raw values may be any signed 32-bit value.
                            if (!TypeUtils.CheckSignedC2_32(e.FormattedValue.ToString(), out int int32Value, int.MinValue, int.MaxValue))
                            {
                                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_invalidDefaultState, int.MinValue, int.MaxValue), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                e.Cancel = true;
                            }
                        }
                        break;
                }
            }
        }

        private void dgv_selectLUT_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgv_stateText.CurrentCell.ColumnIndex == 2)//value
            {
                int type = Convert.ToInt32(dgv_stateText[0, dgv_stateText.CurrentCell.RowIndex].Value);
            }
        }

        private void dgv_map_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgv_map.CurrentCell.ColumnIndex == 2)//value
            {
                int type = Convert.ToInt32(dgv_map[0, dgv_map.CurrentCell.RowIndex].Value);
            }
        }

        /// <summary>
        /// Refuses a new state text entry once the list already holds 40; otherwise appends one and
        /// rebuilds the grids.
        /// </summary>
        private void b_addStateTextRow_Click(object sender, EventArgs e)
        {
            // Each table holds at most MAX_LUT_ITEMS (40) rows.
            if (_multiStateTables.Count >= MAX_LUT_ITEMS)
            {
                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_maxLutItems, MAX_LUT_ITEMS), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The new entry is added to the list first, and then both grids are rebuilt from the
            // lists, so the grid never holds a row without a backing object.
            CreateNewLUT();
            this.dgv_stateText.Rows.Clear();
            this.dgv_map.Rows.Clear();
            CreateLUTTables();
            // The rebuilt grids would otherwise start with a selected cell.
            dgv_stateText.ClearSelection();
            dgv_map.ClearSelection();
        }

        /// <summary>
        /// Same limit and rebuild sequence as the state text add, applied to the map list.
        /// </summary>
        private void b_addMAP_Click(object sender, EventArgs e)
        {
            if (_mapStateTables.Count >= MAX_LUT_ITEMS)
            {
                MetroFramework.MetroMessageBox.Show(this, string.Format(Resources.message_MX_maxLutItems, MAX_LUT_ITEMS), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            CreateNewMAP();
            this.dgv_stateText.Rows.Clear();
            this.dgv_map.Rows.Clear();
            CreateLUTTables();
            dgv_stateText.ClearSelection();
            dgv_map.ClearSelection();
        }

        /// <summary>
        /// Removes the state text row that holds the selection. With no selected cell, nothing
        /// happens.
        /// </summary>
        private void b_deleteStateTextRow_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so the first selected cell gives the single row to delete.
            if (dgv_stateText.SelectedCells.Count > 0)
            {
                int selectedRowIndex = dgv_stateText.SelectedCells[0].RowIndex;
                // The deleted row's position is recorded before removal. Later positions shift
                // down, so each recorded value is relative to the table as it stood at that
                // delete.
                this._deletedRows.Add(dgv_stateText.Rows[selectedRowIndex].Index);
                DeleteLUT(selectedRowIndex);

                //update rows index
                for (int i = 0; i < _multiStateTables.Count; i++)
                {
                    // Each entry is replaced by a copy, with Index decremented when it sat after
                    // the removed row. Deleting row 1 of indexes 0,1,2 leaves 0,1.
                    MultiStatesConfigObject updateIndex = new MultiStatesConfigObject(this._multiStateTables[i]);
                    if (this._multiStateTables[i].Index > selectedRowIndex)
                    {
                        updateIndex.Index--;
                    }
                    this._multiStateTables[i] = updateIndex;
                }
                this.dgv_stateText.Rows.Clear();
                this.dgv_map.Rows.Clear();
                CreateLUTTables();
            }
        }

        /// <summary>
        /// Removes the selected map row; unlike the state text delete, nothing is added to
        /// DeletedRows.
        /// </summary>
        private void b_deleteMAP_Click(object sender, EventArgs e)
        {
            if (dgv_map.SelectedCells.Count > 0)
            {
                int selectedRowIndex = dgv_map.SelectedCells[0].RowIndex;
                DeleteMAP(selectedRowIndex);

                //update rows index
                for (int i = 0; i < _mapStateTables.Count; i++)
                {
                    // Same renumbering as the state text table, so map indexes stay 0..Count-1
                    // after a delete.
                    BACnetMAPState updatedMap = new BACnetMAPState(this._mapStateTables[i]);
                    // Example: with indexes 0,1,2,3, deleting row 2 keeps 0 and 1 as they are and
                    // turns 3 into 2.
                    if (this._mapStateTables[i].index > selectedRowIndex)
                    {
                        updatedMap.index--;
                    }
                    this._mapStateTables[i] = updatedMap;
                }
                this.dgv_stateText.Rows.Clear();
                this.dgv_map.Rows.Clear();
                CreateLUTTables();
            }
        }

        /// <summary>
        /// KeyPreview is on, so this handler sees keys before the focused control does.
        /// </summary>
        private void frmSelectValueLUT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Delete is swallowed while a state text row is selected, so the key does not act
                // on the row.
                if (dgv_stateText.SelectedRows.Count > 0)
                {
                    e.Handled = true;
                    return;
                }
            }

            // Escape cancels at once when nothing changed. Otherwise it asks for confirmation and
            // stays open if the user declines.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                if (formModified)
                {
                    if (MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // b_cancel_Click does not read its arguments, so null is passed for both.
                        b_cancel_Click(null, null);
                        return;
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }
        #endregion Events

        #region Methods

        /// <summary>
        /// Tooltip texts come from the resource file, one per button.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_LUT.SetToolTip(b_addStateTextRow, Properties.Resources.tooltip_b_insertMultistateText);
            tt_LUT.SetToolTip(b_deleteStateTextRow, Properties.Resources.tooltip_b_deleteMultistateText);
            tt_LUT.SetToolTip(b_addMAP, Properties.Resources.tooltip_b_insertMultistateMAP);
            tt_LUT.SetToolTip(b_deleteMAP, Properties.Resources.tooltip_b_deleteMultistateMAP);
            tt_LUT.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
            tt_LUT.SetToolTip(b_Save, Properties.Resources.tooltip_b_save);
        }

        /// <summary>
        /// Works in two passes: first it widens each grid to fit the largest count, then it adds
        /// the rows. The rows must come second, because padding depends on the final ColumnCount.
        /// </summary>
        private void CreateLUTTables()
        {
            foreach (MultiStatesConfigObject lut in this._multiStateTables)
            {
                // Columns only grow here, so the widest row sets the column count. ArrangeColumns
                // trims them back first when a count shrinks.
                if (lut.ElementsCount > this.dgv_stateText.ColumnCount - 2)
                {
                    // Column i shows state i-1, so with ElementsCount 5 columns 2..6 are added as
                    // "Text State 1".."Text State 5".
                    for (int i = this.dgv_stateText.ColumnCount; i < lut.ElementsCount + 2; i++)
                    {
                        DataGridViewCell textCell = new DataGridViewTextBoxCell();
                        // Each added column uses a text box cell template, so the rows built below
                        // can mix editable and read-only text cells.
                        DataGridViewColumn columnText = new DataGridViewColumn
                        {
                            Name = "ch_Text" + (i - 1).ToString(),
                            HeaderText = "Text State " + (i - 1).ToString(),
                            CellTemplate = textCell,
                            Width = 85
                        };
                        this.dgv_stateText.Columns.Add(columnText);
                    }
                }
            }

            // The map grid has one more fixed column than the state text grid, so this comparison
            // subtracts 3 instead of 2.
            foreach (BACnetMAPState map in this._mapStateTables)
            {
                if (map.numberOfElements > this.dgv_map.ColumnCount - 3)
                {
                    // Value columns start at 3, so column 3 is "Value State 1". A row with 4
                    // elements needs columns 3..6.
                    for (int i = this.dgv_map.ColumnCount; i < map.numberOfElements + 3; i++)
                    {
                        DataGridViewCell textCell = new DataGridViewTextBoxCell();
                        DataGridViewColumn columnText = new DataGridViewColumn
                        {
                            Name = "ch_Value" + (i - 2).ToString(),
                            HeaderText = "Value State " + (i - 2).ToString(),
                            CellTemplate = textCell,
                            Width = 85
                        };
                        this.dgv_map.Columns.Add(columnText);
                    }
                }
            }

            // On any failure while filling, the message is shown and the grids keep whatever rows
            // were already added.
            try
            {
                // The state text rows are built in list order, so row i shows the entry at list
                // position i.
                foreach (MultiStatesConfigObject lut in this._multiStateTables)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    DataGridViewTextBoxCell textCell;
                    DataGridViewCell indexCell = new DataGridViewTextBoxCell();
                    indexCell.Value = lut.Index.ToString();
                    row.Cells.Add(indexCell);
                    indexCell.Style.BackColor = Color.White;

                    DataGridViewCell numofstatesCell = new DataGridViewTextBoxCell();
                    numofstatesCell.Value = lut.ElementsCount.ToString();
                    row.Cells.Add(numofstatesCell);
                    numofstatesCell.Style.BackColor = Color.White;

                    // TextsList must have at least ElementsCount items; otherwise the indexer
                    // throws and the catch below shows the message.
                    for (int i = 0; i < lut.ElementsCount; i++)
                    {
                        textCell = new DataGridViewTextBoxCell();
                        textCell.Value = lut.TextsList[i].ToString();
                        textCell.MaxInputLength = MAX_LENGTH_STATETEXT;
                        row.Cells.Add(textCell);
                        textCell.Style.BackColor = Color.White;
                    }
                    // Rows shorter than the widest row are padded with read-only grey cells, so
                    // every row has ColumnCount cells. CellValidating skips these cells because
                    // they are read-only.
                    for (int i = row.Cells.Count; i < this.dgv_stateText.ColumnCount; i++)
                    {
                        textCell = new DataGridViewTextBoxCell();
                        textCell.Value = null;
                        row.Cells.Add(textCell);
                        textCell.ReadOnly = true;
                        textCell.Style.BackColor = Color.LightGray;
                    }
                    this.dgv_stateText.Rows.Add(row);

                    // The font is applied to every column, including columns added since the
                    // previous row.
                    foreach (DataGridViewColumn dc in dgv_stateText.Columns) { dc.DefaultCellStyle.Font = new Font("Segoe UI", 8.75f); }
                }

                // Map rows follow the same pattern with one extra fixed cell for the default
                // state.
                foreach (BACnetMAPState map in this._mapStateTables)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    DataGridViewCell indexCell = new DataGridViewTextBoxCell();
                    indexCell.Value = map.index.ToString();
                    row.Cells.Add(indexCell);
                    indexCell.Style.BackColor = Color.White;

                    DataGridViewCell numofstatesCell = new DataGridViewTextBoxCell();
                    numofstatesCell.Value = map.numberOfElements.ToString();
                    row.Cells.Add(numofstatesCell);
                    numofstatesCell.Style.BackColor = Color.White;

                    DataGridViewCell defaultBtateCell = new DataGridViewTextBoxCell();
                    defaultBtateCell.Value = map.defaultState.ToString();
                    row.Cells.Add(defaultBtateCell);
                    defaultBtateCell.Style.BackColor = Color.White;

                    // values must have at least numberOfElements items, or the indexer throws and
                    // the catch reports it.
                    for (int i = 0; i < map.numberOfElements; i++)
                    {
                        DataGridViewTextBoxCell valueCell = new DataGridViewTextBoxCell();
                        valueCell.Value = map.values[i].ToString();
                        row.Cells.Add(valueCell);
                        valueCell.Style.BackColor = Color.White;
                    }
                    // Pads the row to ColumnCount with read-only grey cells, as in the state text
                    // grid.
                    for (int i = row.Cells.Count; i < this.dgv_map.ColumnCount; i++)
                    {
                        DataGridViewTextBoxCell valueCell = new DataGridViewTextBoxCell();
                        valueCell.Value = null;
                        row.Cells.Add(valueCell);
                        valueCell.ReadOnly = true;
                        valueCell.Style.BackColor = Color.LightGray;
                    }
                    this.dgv_map.Rows.Add(row);

                    foreach (DataGridViewColumn dc in dgv_map.Columns) { dc.DefaultCellStyle.Font = new Font("Segoe UI", 8.75f); }
                }
            }
            catch (Exception ex)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_lutError + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Called from CellEndEdit with the edited cell's position; rowIndex and columnIndex are
        /// used only for the empty-cell step below.
        /// </summary>
        private void UpdateStateTextObjects(int rowIndex, int columnIndex)
        {

            // The whole list is rebuilt from the grid on every edit. Each Index becomes the row's
            // position, so indexes stay contiguous from 0.
            this._multiStateTables.Clear();

            foreach (DataGridViewRow row in this.dgv_stateText.Rows)
            {
                MultiStatesConfigObject lutOutput = new MultiStatesConfigObject();

                lutOutput.Index = row.Index;

                // Convert.ToInt16 turns a null cell into 0, which gives a row with no states.
                // Counts above MAX_NUMOFELEMENTS (100) are capped so the list never has more than
                // 100 entries.
                if (Convert.ToInt16(row.Cells[1].Value) > MAX_NUMOFELEMENTS)
                {
                    lutOutput.ElementsCount = MAX_NUMOFELEMENTS;
                }
                else
                {
                    lutOutput.ElementsCount = Convert.ToInt16(row.Cells[1].Value);
                }

                List<string> textList = new List<string>();
                // Text columns start at 2, so a count of 3 reads cells 2, 3 and 4. Missing or null
                // cells become "", so TextsList.Count always equals ElementsCount.
                for (int i = 2; i < lutOutput.ElementsCount + 2; i++)
                {
                    if (i >= row.Cells.Count)
                    {
                        textList.Add("");
                    }
                    else
                    {
                        if (row.Cells[i].Value == null)
                        {
                            textList.Add("");
                        }
                        else
                        {
                            textList.Add(row.Cells[i].Value.ToString());
                        }
                    }
                }

                //if changing number of states automatically the table changes, but then the added cell has NULL value insted of ""
                if (row.Index == rowIndex && columnIndex >= (Convert.ToInt32(row.Cells[1].Value) + 2))
                {
                    dgv_stateText.Rows[rowIndex].Cells[columnIndex].Value = "";
                }

                lutOutput.TextsList = textList;

                _multiStateTables.Add(lutOutput);
            }
        }

        /// <summary>
        /// Mirrors UpdateStateTextObjects for the map grid, with value columns starting at 3
        /// instead of 2.
        /// </summary>
        private void UpdateMappingObjects(int rowIndex, int columnIndex)
        {
            // Rebuilt from the grid in the same way as the state text list: index = row position,
            // and values are padded to numberOfElements.
            this._mapStateTables.Clear();

            foreach (DataGridViewRow row in this.dgv_map.Rows)
            {
                BACnetMAPState mapOutput = new BACnetMAPState();

                mapOutput.index = row.Index;

                if (Convert.ToInt16(row.Cells[1].Value) > MAX_NUMOFELEMENTS)
                {
                    mapOutput.numberOfElements = MAX_NUMOFELEMENTS;
                }
                else
                {
                    mapOutput.numberOfElements = Convert.ToInt16(row.Cells[1].Value);
                }

                // A null default state cell converts to 0.
                mapOutput.defaultState = Convert.ToInt32(row.Cells[2].Value);

                List<int> valuesList = new List<int>();
                for (int i = 3; i < mapOutput.numberOfElements + 3; i++)
                {
                    if (i >= row.Cells.Count)
                    {
                        valuesList.Add(0);
                    }
                    else
                    {
                        // An empty or null value cell takes the row's default state. A cell past
                        // the end of the row (i >= Cells.Count) takes 0 instead.
                        if ((row.Cells[i].Value == null) || ((string)row.Cells[i].Value == ""))
                        {
                            valuesList.Add(mapOutput.defaultState);
                        }
                        else
                        {
                            valuesList.Add(Convert.ToInt32(row.Cells[i].Value));
                        }
                    }
                }

                //if changing number of states automatically the table changes, but then the added cell has NULL value insted of ""
                if (row.Index == rowIndex && columnIndex >= (Convert.ToInt32(row.Cells[1].Value) + 3))
                {
                    dgv_map.Rows[rowIndex].Cells[columnIndex].Value = "";
                }

                mapOutput.values = valuesList;

                _mapStateTables.Add(mapOutput);
            }
        }

        /// <summary>
        /// Runs after the list has been updated from the edited count. Example: entries with counts
        /// 5 and 3, where 5 is changed to 2, leave the state text grid with 2 + 3 = 5 columns after
        /// the rebuild.
        /// </summary>
        private void ArrangeColumns()
        {
            // The rows are removed first; CreateLUTTables then adds new rows sized to the new
            // columns.
            dgv_stateText.Rows.Clear();
            dgv_map.Rows.Clear();
            // Only the fixed index and count columns (and the default state column in the map
            // grid) are kept. All state columns are recreated from the current lists.
            while (dgv_stateText.ColumnCount > 2)
            {
                dgv_stateText.Columns.RemoveAt(2);
            }
            while (dgv_map.ColumnCount > 3)
            {
                dgv_map.Columns.RemoveAt(3);
            }
            CreateLUTTables();
        }

        /// <summary>
        /// Called only by the add handler, after the 40-entry check.
        /// </summary>
        private void CreateNewLUT()
        {
            // Index = Count appends the entry at the end, keeping indexes contiguous. New entries
            // start with two states.
            MultiStatesConfigObject newLUT = new MultiStatesConfigObject
            {
                Index = _multiStateTables.Count,
                ElementsCount = 2
            };

            List<string> newTextList = new List<string>
            {
                "Text 1",
                "Text 2"
            };
            newLUT.TextsList = newTextList;

            _multiStateTables.Add(newLUT);
        }

        /// <summary>
        /// Called only by the map add handler after its 40-entry check; index = Count puts the
        /// entry at the end.
        /// </summary>
        private void CreateNewMAP()
        {
            // A new map starts with two states holding values 0 and 1, and default state 1.
            BACnetMAPState newMap = new BACnetMAPState();
            newMap.index = _mapStateTables.Count;
            newMap.numberOfElements = 2;
            List<int> newValueList = new List<int>();
            newValueList.Add(0);
            newValueList.Add(1);
            newMap.values = newValueList;
            newMap.defaultState = 1;
            _mapStateTables.Add(newMap);
        }

        private void DeleteLUT(int index)
        {
            // The index comes from the grid row, which matches the list position because both are
            // rebuilt together.
            _multiStateTables.RemoveAt(index);
        }

        /// <summary>
        /// The row index from the map grid equals the list position, because both are rebuilt
        /// together.
        /// </summary>
        private void DeleteMAP(int index)
        {
            _mapStateTables.RemoveAt(index);
        }

        #endregion Methods

        #region Designer

        /// <summary>
        /// components is disposed only on an explicit dispose and only when it is non-null; base
        /// cleanup always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies layout and text from the form's resources.
        /// AllowUserToAddRows and AllowUserToDeleteRows are off, so rows change only through the
        /// buttons. MultiSelect is off, which the delete handlers rely on. KeyPreview is on for the
        /// Escape and Delete handling, and ControlBox is off, so Escape or the two buttons close
        /// the form. Both grids start with only their fixed columns; CreateLUTTables adds the state
        /// columns at load.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMultiStateText));
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            this.dgv_stateText = new DataGridView();
            this.ch_index = new DataGridViewTextBoxColumn();
            this.ch_count = new DataGridViewTextBoxColumn();
            this.b_cancel = new MetroButton();
            this.b_Save = new MetroButton();
            this.b_addStateTextRow = new MetroButton();
            this.b_deleteStateTextRow = new MetroButton();
            this.panel1 = new Panel();
            this.b_addMAP = new MetroButton();
            this.b_deleteMAP = new MetroButton();
            this.label5 = new MetroLabel();
            this.dgv_map = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.label4 = new MetroLabel();
            this.label1 = new MetroLabel();
            this.panel3 = new Panel();
            this.panel5 = new Panel();
            this.l_stateManagerDescription = new MetroLabel();
            this.tt_LUT = new MetroToolTip();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dgv_stateText)).BeginInit();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.dgv_map)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_stateText
            // 
            this.dgv_stateText.AllowUserToAddRows = false;
            this.dgv_stateText.AllowUserToDeleteRows = false;
            this.dgv_stateText.AllowUserToResizeRows = false;
            this.dgv_stateText.BackgroundColor = Color.FromArgb(255, 255, 255);
            this.dgv_stateText.BorderStyle = BorderStyle.Fixed3D;
            this.dgv_stateText.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.dgv_stateText.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_stateText.Columns.AddRange(new DataGridViewColumn[] {
            this.ch_index,
            this.ch_count});
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.LightGray;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(17, 17, 17);
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(0, 114, 124);
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.dgv_stateText.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_stateText.EnableHeadersVisualStyles = false;
            resources.ApplyResources(this.dgv_stateText, "dgv_stateText");
            this.dgv_stateText.GridColor = SystemColors.ControlLight;
            this.dgv_stateText.MultiSelect = false;
            this.dgv_stateText.Name = "dgv_stateText";
            this.dgv_stateText.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(255, 255, 255);
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.dgv_stateText.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_stateText.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_stateText.CellEndEdit += new DataGridViewCellEventHandler(this.dgv_selectLUT_CellEndEdit);
            this.dgv_stateText.CellValidating += new DataGridViewCellValidatingEventHandler(this.dgv_selectLUT_CellValidating);
            this.dgv_stateText.CurrentCellDirtyStateChanged += new EventHandler(this.dgv_selectLUT_CurrentCellDirtyStateChanged);
            // 
            // ch_index
            // 
            resources.ApplyResources(this.ch_index, "ch_index");
            this.ch_index.Name = "ch_index";
            this.ch_index.ReadOnly = true;
            this.ch_index.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // ch_count
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.ch_count.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ch_count, "ch_count");
            this.ch_count.Name = "ch_count";
            this.ch_count.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new EventHandler(this.b_cancel_Click);
            // 
            // b_Save
            // 
            resources.ApplyResources(this.b_Save, "b_Save");
            this.b_Save.Name = "b_Save";
            this.b_Save.UseSelectable = true;
            this.b_Save.Click += new EventHandler(this.b_Save_Click);
            // 
            // b_addStateTextRow
            // 
            this.b_addStateTextRow.BackColor = Color.FromArgb(224, 236, 224);
            this.b_addStateTextRow.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_addStateTextRow, "b_addStateTextRow");
            this.b_addStateTextRow.Name = "b_addStateTextRow";
            this.b_addStateTextRow.UseSelectable = true;
            this.b_addStateTextRow.UseVisualStyleBackColor = false;
            this.b_addStateTextRow.Click += new EventHandler(this.b_addStateTextRow_Click);
            // 
            // b_deleteStateTextRow
            // 
            this.b_deleteStateTextRow.BackColor = Color.FromArgb(224, 236, 224);
            this.b_deleteStateTextRow.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_deleteStateTextRow, "b_deleteStateTextRow");
            this.b_deleteStateTextRow.Name = "b_deleteStateTextRow";
            this.b_deleteStateTextRow.UseSelectable = true;
            this.b_deleteStateTextRow.UseVisualStyleBackColor = false;
            this.b_deleteStateTextRow.Click += new EventHandler(this.b_deleteStateTextRow_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.b_addMAP);
            this.panel1.Controls.Add(this.b_deleteMAP);
            this.panel1.Controls.Add(this.b_Save);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.b_cancel);
            this.panel1.Controls.Add(this.b_addStateTextRow);
            this.panel1.Controls.Add(this.dgv_map);
            this.panel1.Controls.Add(this.b_deleteStateTextRow);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Controls.Add(this.dgv_stateText);
            this.panel1.Controls.Add(this.l_stateManagerDescription);
            this.panel1.Name = "panel1";
            // 
            // b_addMAP
            // 
            this.b_addMAP.BackColor = Color.FromArgb(224, 236, 224);
            this.b_addMAP.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_addMAP, "b_addMAP");
            this.b_addMAP.Name = "b_addMAP";
            this.b_addMAP.UseSelectable = true;
            this.b_addMAP.UseVisualStyleBackColor = false;
            this.b_addMAP.Click += new EventHandler(this.b_addMAP_Click);
            // 
            // b_deleteMAP
            // 
            this.b_deleteMAP.BackColor = Color.FromArgb(224, 236, 224);
            this.b_deleteMAP.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_deleteMAP, "b_deleteMAP");
            this.b_deleteMAP.Name = "b_deleteMAP";
            this.b_deleteMAP.UseSelectable = true;
            this.b_deleteMAP.UseVisualStyleBackColor = false;
            this.b_deleteMAP.Click += new EventHandler(this.b_deleteMAP_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = Color.Black;
            this.label5.Name = "label5";
            // 
            // dgv_map
            // 
            this.dgv_map.AllowUserToAddRows = false;
            this.dgv_map.AllowUserToDeleteRows = false;
            this.dgv_map.AllowUserToResizeRows = false;
            this.dgv_map.BackgroundColor = Color.FromArgb(255, 255, 255);
            this.dgv_map.BorderStyle = BorderStyle.Fixed3D;
            this.dgv_map.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.dgv_map.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_map.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = Color.LightGray;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle4.ForeColor = Color.FromArgb(17, 17, 17);
            dataGridViewCellStyle4.SelectionBackColor = Color.FromArgb(0, 114, 124);
            dataGridViewCellStyle4.SelectionForeColor = Color.White;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.False;
            this.dgv_map.DefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_map.EnableHeadersVisualStyles = false;
            resources.ApplyResources(this.dgv_map, "dgv_map");
            this.dgv_map.GridColor = SystemColors.ControlLight;
            this.dgv_map.MultiSelect = false;
            this.dgv_map.Name = "dgv_map";
            this.dgv_map.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = SystemColors.Control;
            dataGridViewCellStyle5.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle5.ForeColor = Color.FromArgb(255, 255, 255);
            dataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.True;
            this.dgv_map.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dgv_map.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_map.CellEndEdit += new DataGridViewCellEventHandler(this.dgv_map_CellEndEdit);
            this.dgv_map.CellValidating += new DataGridViewCellValidatingEventHandler(this.dgv_map_CellValidating);
            this.dgv_map.CurrentCellDirtyStateChanged += new EventHandler(this.dgv_map_CurrentCellDirtyStateChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.BackColor = Color.FromArgb(240, 240, 240);
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = Color.DimGray;
            this.label1.Name = "label1";
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // l_stateManagerDescription
            // 
            resources.ApplyResources(this.l_stateManagerDescription, "l_stateManagerDescription");
            this.l_stateManagerDescription.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_stateManagerDescription.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_stateManagerDescription.ForeColor = Color.Black;
            this.l_stateManagerDescription.Name = "l_stateManagerDescription";
            // 
            // tt_LUT
            // 
            this.tt_LUT.StyleManager = null;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // frmMultiStateText
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMultiStateText";
            this.Resizable = false;
            this.ShadowType = MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Load += new EventHandler(this.frmSelectValueLUT_Load);
            this.KeyDown += new KeyEventHandler(this.frmSelectValueLUT_KeyDown);
            ((ISupportInitialize)(this.dgv_stateText)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.dgv_map)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
