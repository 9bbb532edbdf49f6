/*
 * Editing dialog for a list of binary state entries, each an index with an active and an inactive
 * text, shown one grid row per entry. The list given to the constructor is held by reference and
 * changed in place. Add and delete change the list and then rebuild every grid row from it. A
 * finished cell edit does the reverse and rebuilds the list from the grid. Save only closes the
 * form, while Cancel sets binaryStateTables to null before closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Properties;

namespace QuameTix
{
    public partial class frmBinaryStateText : MetroFramework.Forms.MetroForm
    {
        #region Constants

        /// <summary>
        /// Input cap applied to both text cells of each row in CreateLUTTables.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// Upper bound on entries; the add button refuses to go beyond it.
        /// </summary>
        public const int MAX_LUT_ITEMS = 40;
        public const int MAX_NUMOFELEMENTS = 100;
        /// <summary>
        /// Same list object as the constructor argument, so Clear, Add, RemoveAt and index changes
        /// are visible through the caller's reference.
        /// </summary>
        public List<BinaryStatesConfigObject> binaryStateTables;
        /// <summary>
        /// Grid positions of removed rows, in deletion order; each is recorded before renumbering,
        /// so deleting row 1 twice records 1, 1.
        /// </summary>
        public List<int> deletedRows;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves binaryStateTables and deletedRows unset; the grid fill and the add and delete
        /// handlers all read them, and only the list-taking overload assigns both.
        /// </summary>
        public frmBinaryStateText()
        {
            InitializeComponent();
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(Name);
        }

        public frmBinaryStateText(List<BinaryStatesConfigObject> lut)
        {
            binaryStateTables = lut;

            InitializeComponent();
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(Name);

            deletedRows = new List<int>();

            // DataGridView.DoubleBuffered is protected, so reflection with NonPublic is needed to
            // switch it on and reduce flicker when the grid is rebuilt and repainted.
            dgv_stateText.GetType().GetProperty("DoubleBuffered",
                                 System.Reflection.BindingFlags.Instance |
                                 System.Reflection.BindingFlags.NonPublic)
                      .SetValue(dgv_stateText, true, null);

            // Focus starts on the description label instead of the grid or a button.
            ActiveControl = l_stateManagerDescription;
        }

        #endregion Constructors

        #region (Public) Main Form Functions

        private void frmSelectValueLUT_Load(object sender, EventArgs e)
        {
            // CreateLUTTables only appends rows, so the grid is emptied first; the same
            // clear-then-create pair follows each add and delete.
            dgv_stateText.Rows.Clear();
            CreateLUTTables();
        }

        #endregion (Public) Functions

        #region (Public) Control Event Handler

        private void b_Save_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion (Public) Control Event Handlers

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Only the reference is nulled; changes already made to the list object stay in it.
            binaryStateTables = null;
            Close();
        }

        private void dgv_selectLUT_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The row and column arguments go unused; the whole list is rebuilt from every grid
            // row.
            UpdateLUTTablesObject(e.RowIndex, e.ColumnIndex);
        }

        private void b_addStateTextRow_Click(object sender, EventArgs e)
        {
            // At 40 entries a message is shown and nothing is added.
            if (binaryStateTables.Count >= MAX_LUT_ITEMS)
            {
                MetroFramework.MetroMessageBox.Show(this, Resources.message_maxStates, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            CreateNewLUT();
            dgv_stateText.Rows.Clear();
            CreateLUTTables();
            dgv_stateText.ClearSelection();
            // The new entry was appended, so it sits in the last row, at position Count - 1.
            dgv_stateText.Rows[binaryStateTables.Count - 1].Selected = true;
        }

        private void b_deleteStateTextRow_Click(object sender, EventArgs e)
        {
            if (dgv_stateText.SelectedCells.Count > 0)
            {
                // Deletion works on the row of the first selected cell.
                int selectedrowindex = dgv_stateText.SelectedCells[0].RowIndex;
                deletedRows.Add(dgv_stateText.Rows[selectedrowindex].Index);
                DeleteLUT(selectedrowindex);
                // Example: with indexes 0 to 4 and row 2 deleted, the remaining 3 and 4 become 2
                // and 3, so indexes keep matching list positions.
                for (int i = 0; i < binaryStateTables.Count; i++)
                {
                    #region Update Table Index
                    BinaryStatesConfigObject lo = binaryStateTables[i];
                    if (binaryStateTables[i].index > selectedrowindex) lo.index = lo.index - 1;
                    // Writing the element back keeps the change even if the element type is a
                    // struct, whose local copy would otherwise be lost.
                    binaryStateTables[i] = lo;
                    #endregion
                }
                dgv_stateText.Rows.Clear();
                CreateLUTTables();
            }
        }

        private void frmSelectValueLUT_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete is marked handled only while whole rows are selected.
            if (e.KeyCode == Keys.Delete)
                if (dgv_stateText.SelectedRows.Count > 0)
                    e.Handled = true;
        }

        private void dgv_selectLUT_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
        }

        private void dgv_selectLUT_Paint(object sender, PaintEventArgs e)
        {
            int j = 1;
            // Draws a "State n" banner across each column pair from column 4 on; with the three
            // designer columns the loop body runs zero times.
            for (int i = 4; i < dgv_stateText.Columns.Count; i += 2)
            {
                Rectangle r1 = dgv_stateText.GetCellDisplayRectangle(i, -1, true);
                int w2 = dgv_stateText.GetCellDisplayRectangle(i, -1, true).Width +
                          dgv_stateText.GetCellDisplayRectangle(i + 1, -1, true).Width;
                // Only the X reset is conditional, for a header rectangle that reports X as 0; the
                // Y shift and width always apply. Example: column widths 80 and 60 give a banner
                // width of 139, and a header height of 40 gives a banner height of 18.
                if (r1.X == 0) r1.X = dgv_stateText.RowHeadersWidth; r1.Y += 1; r1.Width = w2 - 1;
                r1.Height = dgv_stateText.ColumnHeadersHeight / 2 - 2;

                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString("State " + (j).ToString(), dgv_stateText.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_stateText.ColumnHeadersDefaultCellStyle.ForeColor),
                    r1, format);
                j++;
            }
        }

        private void dgv_selectLUT_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Repaints only the upper half of the header strip, where Paint draws the banners,
            // after a width change; the scroll handler does the same after scrolling.
            Rectangle rtHeader = this.dgv_stateText.DisplayRectangle;
            rtHeader.Height = this.dgv_stateText.ColumnHeadersHeight / 2;
            this.dgv_stateText.Invalidate(rtHeader);
        }

        private void dgv_selectLUT_Scroll(object sender, ScrollEventArgs e)
        {
            Rectangle rtHeader = this.dgv_stateText.DisplayRectangle;
            rtHeader.Height = this.dgv_stateText.ColumnHeadersHeight / 2;
            this.dgv_stateText.Invalidate(rtHeader);
        }

        private void dgv_selectLUT_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
        }

        #region Auxiliar Methods

        private void SetCustomTooltips()
        {
            tt_LUT.SetToolTip(b_addStateTextRow, Resources.tooltip_b_insertBinaryState);
            tt_LUT.SetToolTip(b_deleteStateTextRow, Resources.tooltip_b_deleteBinaryState);
            tt_LUT.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
            tt_LUT.SetToolTip(b_Save, Resources.tooltip_b_save);
        }

        private void CreateLUTTables()
        {
            try
            {
                // Each row holds the index as text plus the two texts, capped at
                // MAX_LENGTH_STATETEXT characters; an exception stops the fill and is reported
                // with its message, leaving the rows already added.
                foreach (BinaryStatesConfigObject lut_item in binaryStateTables)
                {
                    DataGridViewRow lutrow = new DataGridViewRow();
                    DataGridViewCell lutitemindex = new DataGridViewTextBoxCell();
                    lutitemindex.Value = lut_item.index.ToString();
                    lutrow.Cells.Add(lutitemindex);
                    lutitemindex.Style.BackColor = Color.White;

                    DataGridViewTextBoxCell lutitemtext = new DataGridViewTextBoxCell();
                    lutitemtext.Value = lut_item.activeText;
                    lutitemtext.MaxInputLength = MAX_LENGTH_STATETEXT;
                    lutrow.Cells.Add(lutitemtext);
                    lutitemtext.Style.BackColor = Color.White;

                    lutitemtext = new DataGridViewTextBoxCell();
                    lutitemtext.Value = lut_item.inactiveText;
                    lutitemtext.MaxInputLength = MAX_LENGTH_STATETEXT;
                    lutrow.Cells.Add(lutitemtext);
                    lutitemtext.Style.BackColor = Color.White;

                    dgv_stateText.Rows.Add(lutrow);

                    // The font is set on all columns again for every entry.
                    foreach (DataGridViewColumn col1 in dgv_stateText.Columns)
                    {
                        col1.DefaultCellStyle.Font = new Font("Segoe UI", 8.75f);
                    }

                }
            }
            catch (Exception ex)
            {
                MetroFramework.MetroMessageBox.Show(this, Resources.message_lutError + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void UpdateLUTTablesObject(int rowIndex, int columnIndex)
        {
            // Each entry is renumbered from its grid position, so index runs 0 to Rows.Count - 1;
            // cells 1 and 2 are read with ToString, so each needs a value.
            binaryStateTables.Clear();
            foreach (DataGridViewRow dr in dgv_stateText.Rows)
            {
                BinaryStatesConfigObject lue = new BinaryStatesConfigObject();
                lue.index = dr.Index;
                lue.activeText = dr.Cells[1].Value.ToString();
                lue.inactiveText = dr.Cells[2].Value.ToString();

                binaryStateTables.Add(lue);
            }
        }

        private void ArrangeColumns()
        {
            // Empties the rows, removes every column past the fourth, then refills the rows from
            // the list.
            dgv_stateText.Rows.Clear();
            while (dgv_stateText.ColumnCount > 4) dgv_stateText.Columns.RemoveAt(4);
            CreateLUTTables();
        }

        private void CreateNewLUT()
        {
            BinaryStatesConfigObject bsco = new BinaryStatesConfigObject();
            // The next index equals the current count: with entries 0 to 2, the new one gets 3.
            bsco.index = binaryStateTables.Count;
            bsco.activeText = "Active";
            bsco.inactiveText = "Inactive";
            binaryStateTables.Add(bsco);
        }

        private void DeleteLUT(int index)
        {
            // Removes by list position, which matches the grid row because rows are created in
            // list order.
            binaryStateTables.RemoveAt(index);
        }

        #endregion Auxiliar Methods
    }
}
