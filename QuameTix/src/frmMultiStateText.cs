/*
 * Lets the user edit two lists of multistate tables in two grids. In the text grid each row is a
 * table with an index, a count and one text column per state; in the mapping grid each row has an
 * index, a count, a default state and one value column per state. Load and each add or delete
 * rebuild both grids from the lists through CreateLUTTables. A finished cell edit goes the other
 * way and rebuilds the matching list from its grid. A count change is followed by ArrangeColumns,
 * which trims the extra columns so each grid is as wide as its largest count.
 */
using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmMultiStateText : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Kept by reference: UpdateStateTextObjects clears and refills this same list object from
        /// the grid, so the object passed to the constructor is the one edited.
        /// </summary>
        public List<MultiStatesConfigObject> multiStateTables;
        /// <summary>
        /// Same object as the constructor's map argument; UpdateMappingObjects clears and refills
        /// it from the mapping grid.
        /// </summary>
        public List<BACnetMAPState> mapStateTables;
        /// <summary>
        /// Grid row positions of removed state text rows, in order of removal, each taken before
        /// the rows after it were renumbered. Mapping deletions are not recorded.
        /// </summary>
        public List<int> deletedRows;

        /// <summary>
        /// Applied as MaxInputLength on each state text cell.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Upper bound on the number of state text tables; b_addStateTextRow_Click refuses to add
        /// once the list holds this many.
        /// </summary>
        public const int MAX_LUT_ITEMS = 40;
        /// <summary>
        /// Caps a table's state count, the number of mapping tables, and every editable mapping
        /// cell value.
        /// </summary>
        public const int MAX_NUMOFELEMENTS = 100;

        /// <summary>
        /// Leaves both lists and deletedRows null; only the two-list constructor assigns them.
        /// </summary>
        public frmMultiStateText()
        {
            InitializeComponent();
            TabOrderManager tomMain = new TabOrderManager(this);
            tomMain.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// The lists are stored, not copied, so edits made in the grids change the caller's list
        /// objects.
        /// </summary>
        public frmMultiStateText(List<MultiStatesConfigObject> lut, List<BACnetMAPState> map)
        {
            multiStateTables = lut;
            mapStateTables = map;
            InitializeComponent();
            TabOrderManager tomMain = new TabOrderManager(this);
            tomMain.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
            deletedRows = new List<int>();

            // # Fix flickering on DataGridView for .NET Framework v4.5.2
            //https://stackoverflow.com/questions/29111710/preventing-my-datagridview-from-flickering-when-values-in-the-cells-are-refreshi
            dgv_stateText.GetType().GetProperty("DoubleBuffered",
              System.Reflection.BindingFlags.Instance
              | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_stateText, true, null);

            dgv_map.GetType().GetProperty("DoubleBuffered",
              System.Reflection.BindingFlags.Instance
              | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_map, true, null);

            // Starts focus on the description label, so neither grid opens with a cell focused.
            this.ActiveControl = this.l_stateManagerDescription;
        }

        /// <summary>
        /// Clears any rows before building, because CreateLUTTables only appends rows.
        /// </summary>
        private void frmSelectValueLUT_Load(object sender, EventArgs e)
        {
            dgv_stateText.Rows.Clear();
            dgv_map.Rows.Clear();
            CreateLUTTables();
        }

        /// <summary>
        /// Nothing is copied back here: each finished cell edit has already rebuilt the lists from
        /// the grids.
        /// </summary>
        private void b_Save_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // After a cancel both list fields read null, whereas Save leaves them set.
            multiStateTables = null;
            mapStateTables = null;
            this.Close();
        }

        private void dgv_selectLUT_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The list is rebuilt first so that ArrangeColumns, which rebuilds the grid from the
            // list, sees the new count.
            UpdateStateTextObjects(e.RowIndex, e.ColumnIndex);

            // Column 1 holds the count; changing it can add or remove text columns.
            if (e.ColumnIndex == 1)
            {
                // Posted with BeginInvoke so rows and columns are cleared after this edit event
                // has returned, not while the grid is still ending the edit.
                BeginInvoke((MethodInvoker)delegate {
                    ArrangeColumns();
                });
            }
        }

        private void dgv_map_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Same order as the text grid: list first, then a deferred column rearrangement when
            // the count in column 1 changes.
            UpdateMappingObjects(e.RowIndex, e.ColumnIndex);

            if (e.ColumnIndex == 1)
            {
                BeginInvoke((MethodInvoker)delegate {
                    ArrangeColumns();
                });
            }
        }

        private void dgv_selectLUT_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Empty input passes without checks. Only the count column is checked; text cells are
            // limited only by MaxInputLength.
            if (e.FormattedValue.ToString() == "")
            {
                return;
            }

            if (e.ColumnIndex == 1)
            {
                if ((!Int32.TryParse(e.FormattedValue.ToString(), out int intNumberOfElements))
                    || (intNumberOfElements > MAX_NUMOFELEMENTS))
                {
                    MetroMessageBox.Show(this, Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Cancelling keeps the cell in edit mode, so the rejected value never reaches
                    // CellEndEdit.
                    e.Cancel = true;
                }
            }
        }

        private void dgv_map_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.FormattedValue.ToString() == "")
            {
                return;
            }

            // Unlike the text grid, every editable column here (count, default state and state
            // values) must parse as an integer, and a value over MAX_NUMOFELEMENTS gets a
            // different message from a parse failure.
            if (!Int32.TryParse(e.FormattedValue.ToString(), out int intNumberOfElements))
            {
                MetroMessageBox.Show(this, Resources.message_numericValue, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            else if (intNumberOfElements > MAX_NUMOFELEMENTS)
            {
                MetroMessageBox.Show(this, Resources.message_maxStates, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void dgv_selectLUT_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgv_stateText.CurrentCell.ColumnIndex == 2)
            {
                Convert.ToInt32(dgv_stateText[0, dgv_stateText.CurrentCell.RowIndex].Value);
            }
        }

        private void dgv_map_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgv_map.CurrentCell.ColumnIndex == 2)
            {
                Convert.ToInt32(dgv_map[0, dgv_map.CurrentCell.RowIndex].Value);
            }
        }

        private void b_addStateTextRow_Click(object sender, EventArgs e)
        {
            // The new table goes into the list and both grids are rebuilt from the lists, rather
            // than a grid row being added directly.
            if (multiStateTables.Count >= MAX_LUT_ITEMS)
            {
                MetroMessageBox.Show(this, Resources.message_maxStates, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            CreateNewLUT();
            dgv_stateText.Rows.Clear();
            dgv_map.Rows.Clear();
            CreateLUTTables();
            // Leaves no cell selected after the rebuild.
            dgv_stateText.ClearSelection();
            dgv_map.ClearSelection();
        }

        private void b_addMAP_Click(object sender, EventArgs e)
        {
            // Mapping tables are capped by MAX_NUMOFELEMENTS, not MAX_LUT_ITEMS.
            if (mapStateTables.Count >= MAX_NUMOFELEMENTS)
            {
                MetroMessageBox.Show(this, Resources.message_maxStates, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            CreateNewMAP();
            dgv_stateText.Rows.Clear();
            dgv_map.Rows.Clear();
            CreateLUTTables();
            dgv_stateText.ClearSelection();
            dgv_map.ClearSelection();
        }

        private void b_deleteStateTextRow_Click(object sender, EventArgs e)
        {
            if (dgv_stateText.SelectedCells.Count > 0)
            {
                // Only the first selected cell's row is used; the grid has MultiSelect off.
                int intRowIndex = dgv_stateText.SelectedCells[0].RowIndex;
                deletedRows.Add(dgv_stateText.Rows[intRowIndex].Index);

                DeleteLUT(intRowIndex);
                // Indexes above the removed row drop by one to close the gap: with indexes 0,1,2,3
                // and row 1 deleted, the remaining 0,2,3 become 0,1,2. This relies on each index
                // equalling its list position, as CreateNewLUT and UpdateStateTextObjects set it.
                for (var i = 0; i < multiStateTables.Count; i++)
                {
                    MultiStatesConfigObject lutAux = multiStateTables[i];
                    if (multiStateTables[i].index > intRowIndex)
                    {
                        lutAux.index--;
                    }
                    // Writing the element back keeps the decrement even if the element type is a
                    // struct.
                    multiStateTables[i] = lutAux;
                }
                dgv_stateText.Rows.Clear();
                dgv_map.Rows.Clear();
                CreateLUTTables();
            }
        }

        private void b_deleteMAP_Click(object sender, EventArgs e)
        {
            if (dgv_map.SelectedCells.Count > 0)
            {
                // Same removal and renumbering as for text rows, but nothing is added to
                // deletedRows.
                int intRowIndex = dgv_map.SelectedCells[0].RowIndex;
                DeleteMAP(intRowIndex);
                for (var i = 0; i < mapStateTables.Count; i++)
                {
                    BACnetMAPState mapAux = mapStateTables[i];
                    if (mapStateTables[i].index > intRowIndex)
                    {
                        mapAux.index--;
                    }
                    mapStateTables[i] = mapAux;
                }
                dgv_stateText.Rows.Clear();
                dgv_map.Rows.Clear();
                CreateLUTTables();
            }
        }

        private void frmSelectValueLUT_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete is marked handled when the text grid has whole rows selected; rows are
            // removed only through the two delete buttons, as the grids disallow user deletion.
            if (e.KeyCode == Keys.Delete
                && dgv_stateText.SelectedRows.Count > 0)
            {
                e.Handled = true;
            }
        }

        private void SetCustomTooltips()
        {
            this.tt_LUT.SetToolTip(this.b_addStateTextRow, Resources.tooltip_b_insertMultistateText);
            this.tt_LUT.SetToolTip(this.b_deleteStateTextRow, Resources.tooltip_b_deleteMultistateText);
            this.tt_LUT.SetToolTip(this.b_addMAP, Resources.tooltip_b_insertMultistateMAP);
            this.tt_LUT.SetToolTip(this.b_deleteMAP, Resources.tooltip_b_deleteMultistateMAP);
            this.tt_LUT.SetToolTip(this.b_cancel, Resources.tooltip_b_cancel);
            this.tt_LUT.SetToolTip(this.b_Save, Resources.tooltip_b_save);
        }

        /// <summary>
        /// Adds columns but never removes them, so the grid width matches the largest count only
        /// when called on grids holding just their fixed columns, as after ArrangeColumns.
        /// </summary>
        private void CreateLUTTables()
        {
            foreach (MultiStatesConfigObject lut in multiStateTables)
            {
                // The text grid has two fixed columns (index and count) and each state needs one
                // more. For a 3-state table with 2 columns present, j runs 2 to 4, adding ch_Text1
                // to ch_Text3 headed Text State 1 to 3.
                if (lut.numberOfElements > dgv_stateText.ColumnCount - 2)
                {
                    for (int j = dgv_stateText.ColumnCount; j < lut.numberOfElements + 2; j++)
                    {
                        DataGridViewTextBoxCell ch_Text = new DataGridViewTextBoxCell();

                        DataGridViewColumn ch_TextColumn = new DataGridViewColumn();
                        ch_TextColumn.Name = "ch_Text" + (j-1).ToString();
                        ch_TextColumn.HeaderText = "Text State " + (j - 1).ToString();
                        ch_TextColumn.CellTemplate = ch_Text;
                        ch_TextColumn.Width = 85;
                        dgv_stateText.Columns.Add(ch_TextColumn);

                    }
                }
            }

            foreach (BACnetMAPState map in mapStateTables)
            {
                // The mapping grid has three fixed columns (index, count, default state), so state
                // columns are numbered from j - 2 and ch_Value1 is column 3.
                if (map.numberOfElements > dgv_map.ColumnCount - 3)
                {
                    for (int j = dgv_map.ColumnCount; j < map.numberOfElements + 3; j++)
                    {
                        DataGridViewTextBoxCell ch_Value = new DataGridViewTextBoxCell();

                        DataGridViewColumn ch_ValueColumn = new DataGridViewColumn();
                        ch_ValueColumn.Name = "ch_Value" + (j-2).ToString();
                        ch_ValueColumn.HeaderText = "Value State " + (j - 2).ToString();
                        ch_ValueColumn.CellTemplate = ch_Value;
                        ch_ValueColumn.Width = 85;
                        dgv_map.Columns.Add(ch_ValueColumn);
                    }
                }
            }

            // A failure stops the build where it happens, leaving rows already added in place, and
            // shows the exception message.
            try
            {
                foreach (MultiStatesConfigObject lut in multiStateTables)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    // Add index object
                    DataGridViewTextBoxCell index = new DataGridViewTextBoxCell();
                    index.Value = lut.index.ToString();
                    row.Cells.Add(index);
                    index.Style.BackColor = Color.White;

                    // Add count object
                    DataGridViewTextBoxCell count = new DataGridViewTextBoxCell();
                    count.Value = lut.numberOfElements.ToString();
                    row.Cells.Add(count);
                    count.Style.BackColor = Color.White;

                    // Add texts for each state
                    for (int i = 0; i < lut.numberOfElements; i++)
                    {
                        DataGridViewTextBoxCell textState = new DataGridViewTextBoxCell();
                        // texts must hold at least numberOfElements entries; a shorter list throws
                        // here and ends in the catch.
                        textState.Value = lut.texts[i].ToString();
                        textState.MaxInputLength = MAX_LENGTH_STATETEXT;
                        row.Cells.Add(textState);
                        textState.Style.BackColor = Color.White;
                    }

                    dgv_stateText.Rows.Add(row);
                    // The font is reset on every column after each row; column styles also apply
                    // to rows added earlier.
                    foreach (DataGridViewColumn dgrColumn in dgv_stateText.Columns)
                    {
                        dgrColumn.DefaultCellStyle.Font = new Font("Segoe UI", 8.75f);
                    }
                }

                foreach (BACnetMAPState map in mapStateTables)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    // Add index object
                    DataGridViewTextBoxCell index = new DataGridViewTextBoxCell();
                    index.Value = map.index.ToString();
                    row.Cells.Add(index);
                    index.Style.BackColor = Color.White;

                    // Add count object
                    DataGridViewTextBoxCell count = new DataGridViewTextBoxCell();
                    count.Value = map.numberOfElements.ToString();
                    row.Cells.Add(count);
                    count.Style.BackColor = Color.White;

                    // Add default value object
                    DataGridViewTextBoxCell defValue = new DataGridViewTextBoxCell();
                    defValue.Value = map.defaultState.ToString();
                    row.Cells.Add(defValue);
                    defValue.Style.BackColor = Color.White;

                    // Add values for each state
                    for (int i = 0; i < map.numberOfElements; i++)
                    {
                        DataGridViewTextBoxCell value = new DataGridViewTextBoxCell();
                        // values must hold at least numberOfElements entries, as texts must above.
                        value.Value = map.values[i].ToString();
                        row.Cells.Add(value);
                        value.Style.BackColor = Color.White;
                    }

                    dgv_map.Rows.Add(row);
                    foreach (DataGridViewColumn dgrColumn in dgv_map.Columns)
                    {
                        dgrColumn.DefaultCellStyle.Font = new Font("Segoe UI", 8.75f);
                    }
                }
            }
            catch (Exception e)
            {
                MetroMessageBox.Show(this, Resources.message_lutError + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void UpdateStateTextObjects(int rowIndex, int columnIndex)
        {
            // The whole list is rebuilt from the grid, not just the edited row, so each table's
            // index becomes its row position.
            multiStateTables.Clear();

            foreach (DataGridViewRow row in dgv_stateText.Rows)
            {
                MultiStatesConfigObject stateTable = new MultiStatesConfigObject();
                stateTable.index = row.Index;
                // Counts above MAX_NUMOFELEMENTS are capped to 100; an empty or null count cell is
                // read as 0, giving an empty text list.
                if (Convert.ToInt16(CellToInt(row.Cells[1].Value)) > MAX_NUMOFELEMENTS)
                {
                    stateTable.numberOfElements = MAX_NUMOFELEMENTS;
                }
                else
                {
                    stateTable.numberOfElements = Convert.ToInt16(CellToInt(row.Cells[1].Value));
                }

                List<string> textList = new List<string>();
                // Text cells from column 2 to count + 1 are read; a cell missing from a short row
                // or holding null becomes an empty string, so texts always gets exactly
                // numberOfElements entries.
                for (int i = 2; i < stateTable.numberOfElements + 2; i++)
                {
                    if (i >= row.Cells.Count)
                    {
                        textList.Add("");
                    }
                    else if (row.Cells[i].Value == null)
                    {
                        textList.Add("");
                    }
                    else
                    {
                        textList.Add(row.Cells[i].Value.ToString());
                    }
                }

                // Clear value beyond count
                if (row.Index == rowIndex
                    && columnIndex >= CellToInt(row.Cells[1].Value) + 2)
                {
                    // An edit in a column past this row's count is discarded: with count 2, texts
                    // occupy columns 2 and 3, so an edit in column 5 is cleared. The list was
                    // built before the clear and never held that value.
                    dgv_stateText.Rows[rowIndex].Cells[columnIndex].Value = "";
                }

                stateTable.texts = textList;
                multiStateTables.Add(stateTable);
            }
        }

        private void UpdateMappingObjects(int rowIndex, int columnIndex)
        {
            // Rebuilds the mapping list from every grid row, like UpdateStateTextObjects, with
            // each index set to its row position.
            mapStateTables.Clear();

            foreach (DataGridViewRow row in dgv_map.Rows)
            {

                BACnetMAPState map = new BACnetMAPState();
                map.index = row.Index;
                if (Convert.ToInt16(row.Cells[1].Value) > MAX_NUMOFELEMENTS)
                {
                    map.numberOfElements = MAX_NUMOFELEMENTS;
                }
                else
                {
                    map.numberOfElements = Convert.ToInt16(row.Cells[1].Value);
                }
                // Read before the values because empty value cells take the default state.
                map.defaultState = CellToInt(row.Cells[2].Value);

                List<int> values = new List<int>();
                // Value cells start at column 3. A cell missing from the row becomes 0, while an
                // empty one takes defaultState: with count 4, default 1 and a five-cell row whose
                // last cell is empty, values are the column 3 value, then 1, 0, 0.
                for (int i = 3; i < map.numberOfElements + 3; i++)
                {
                    if (i >= row.Cells.Count)
                    {
                        values.Add(0);
                    }
                    else if (row.Cells[i].Value == null ||
                             row.Cells[i].Value is DBNull ||
                             row.Cells[i].Value.ToString() == "")
                    {
                        values.Add(map.defaultState);
                    }
                    else
                    {
                        values.Add(Convert.ToInt32(row.Cells[i].Value));
                    }
                }

                // Clear value beyond count
                if (row.Index == rowIndex
                    && columnIndex >= Convert.ToInt32(row.Cells[1].Value) + 3)
                {
                    dgv_map.Rows[rowIndex].Cells[columnIndex].Value = "";
                }

                map.values = values;
                mapStateTables.Add(map);
            }
        }

        /// <summary>
        /// Rows are cleared before columns are removed, and every column past the fixed ones goes,
        /// so CreateLUTTables recreates exactly as many state columns as the largest count in each
        /// list.
        /// </summary>
        private void ArrangeColumns()
        {
            // Clean rows and columns
            dgv_stateText.Rows.Clear();
            dgv_map.Rows.Clear();
            while (dgv_stateText.ColumnCount > 2)
            {
                dgv_stateText.Columns.RemoveAt(2);
            }
            while (dgv_map.ColumnCount > 3)
            {
                dgv_map.Columns.RemoveAt(3);
            }

            // Create again the rows and columns
            CreateLUTTables();
        }

        private void CreateNewLUT()
        {
            MultiStatesConfigObject newStateTable = new MultiStatesConfigObject();
            // Index equals the list count, keeping each index equal to its position; the two empty
            // texts match numberOfElements.
            newStateTable.index = multiStateTables.Count;
            newStateTable.numberOfElements = 2;
            List<string> texts = new List<string>();
            texts.Add("");
            texts.Add("");
            newStateTable.texts = texts;
            multiStateTables.Add(newStateTable);
        }

        private void CreateNewMAP()
        {
            // A new mapping table maps its two states to 0 and 1, with default state 1.
            BACnetMAPState newMapTable = new BACnetMAPState();
            newMapTable.index = mapStateTables.Count;
            newMapTable.numberOfElements = 2;
            List<int> values = new List<int>();
            values.Add(0);
            values.Add(1);
            newMapTable.values = values;
            newMapTable.defaultState = 1;
            mapStateTables.Add(newMapTable);
        }

        private void DeleteLUT(int index)
        {
            // Removes by list position; callers pass a grid row index, which matches because
            // CreateLUTTables adds rows in list order.
            multiStateTables.RemoveAt(index);
        }

        private void DeleteMAP(int index)
        {
            mapStateTables.RemoveAt(index);
        }

        private static int CellToInt(object value)
        {
            // Null, DBNull and the empty string become 0; any other value goes through
            // Convert.ToInt32, which throws on non-numeric text.
            if (value == null || value is DBNull || value.ToString() == "")
            {
                return 0;
            }
            return Convert.ToInt32(value);
        }

    }
}
