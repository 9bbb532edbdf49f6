/*
 * Edits a list of binary-state text entries (an index, an active text and an inactive text) in a
 * three-column grid and leaves the result in the public binaryStateTables field. The constructor
 * stores the caller's list itself, and the load handler fills the grid from it. After each cell
 * edit, the list is rebuilt from every grid row; the add and delete buttons change the list first
 * and then rebuild the grid from it. Cancel and Escape set the field to null before closing, while
 * Save closes and leaves the list as edited.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

using QuameTix.JalvirixUtils;
using QuameTix.Properties;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class frmBinaryStateText : MetroFramework.Forms.MetroForm
    {

        #region Variable declaration
        
        /// <summary>
        /// Set by the change handlers attached at load and reset at the end of load, so filling the
        /// grid never counts as a change; only the Escape key reads it, to decide whether to ask
        /// before discarding.
        /// </summary>
        private bool formModified = false;
        /// <summary>
        /// Holds the same list object the caller passed in, so cell edits, adds and deletes change
        /// that list directly; cancelling replaces this field with null.
        /// </summary>
        public List<BinaryStatesConfigObject> binaryStateTables; // Object to save all the information of the options defined in this form
        /// <summary>
        /// Created only in load when a list was given. Each delete appends the row's position
        /// before removal, so deleting row 2 twice in a row records 2, 2.
        /// </summary>
        public List<int> deletedRows; // Array to save which rows have been deleted

        /// <summary>
        /// Applied as MaxInputLength on both text cells of every row, capping typed text at 24
        /// characters.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24; //Lenght of the binary state text
        /// <summary>
        /// The add button refuses a new entry once the list holds this many.
        /// </summary>
        public const int MAX_LUT_ITEMS = 40; //Max number of binary states can be defined
        public const int MAX_NUMOFELEMENTS = 100; //Max number of elements in our configuration (custom character and valueLUT)
        #endregion


        #region Initializer
        /// <summary>
        /// Leaves binaryStateTables and deletedRows null, so load skips its setup block.
        /// </summary>
        public frmBinaryStateText()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list is only stored here; it is first read in the Load handler, after
        /// InitializeComponent has built the grid.
        /// </summary>
        public frmBinaryStateText(List<BinaryStatesConfigObject> lut)
        {
            binaryStateTables = lut;
            InitializeComponent();
        }
        #endregion


        #region Form functions
        //Form loader
        private void frmSelectValueLUT_Load(object sender, EventArgs e)
        {
            //Initialize tabulator order of elements
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            //Set custom tootips
            SetCustomTooltips();
            //Track form on Google Analytics
            JalvirixAnalytics.TrackScreen(this.Name);

            // Double buffering, focus placement and the deletedRows list are set up only when a
            // list was supplied.
            if (binaryStateTables != null)
            {
                deletedRows = new List<int>();

                //Enable double buffering in table to avoid flickering
                dgv_stateText.GetType().GetProperty("DoubleBuffered",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_stateText, true, null);

                // Focus goes to the description label, so the grid does not hold focus when the
                // form appears.
                ActiveControl = l_stateManagerDescription;
            }

            dgv_stateText.Rows.Clear();

            //Fill tables
            CreateLUTTables();

            //Add event handling when a value is changed
            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));
            // Cleared after the change handlers are attached, so the form opens unmodified.
            formModified = false;
        }

        //When any element value on this form changes, ask the user before leaving this form
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        //Accept making the changes
        private void b_Save_Click(object sender, EventArgs e)
        {
            // No copy is needed here: each finished cell edit has already rebuilt
            // binaryStateTables from the grid.
            Close();
        }

        //Cancel the changes made on this form
        private void b_cancel_Click(object sender, EventArgs e)
        {
            binaryStateTables = null;
            Close();
        }

        //On table cell value change
        private void dgv_selectLUT_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Rebuilds the whole list from every row, not just the edited cell.
            UpdateLUTTablesObject(e.RowIndex, e.ColumnIndex);
        }

        //Add a new LUT table
        private void b_addStateTextRow_Click(object sender, EventArgs e)
        {
            if (binaryStateTables.Count >= MAX_LUT_ITEMS)
            {
                MetroFramework.MetroMessageBox.Show(this, String.Format(Resources.message_MX_maxLutItems, MAX_LUT_ITEMS), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // The list is extended first and the grid then rebuilt from it. With 3 entries,
                // the new one gets Index 3 and lands in row 3, which is then selected.
                CreateNewLUT();
                dgv_stateText.Rows.Clear();
                CreateLUTTables();
                int index = binaryStateTables.Count - 1;
                dgv_stateText.ClearSelection();
                dgv_stateText.Rows[index].Selected = true;
            }
        }

        private void b_deleteStateTextRow_Click(object sender, EventArgs e)
        {
            if (dgv_stateText.SelectedCells.Count > 0)
            {
                // Only the row of the first selected cell is used; the grid allows a single
                // selection.
                int index = dgv_stateText.SelectedCells[0].RowIndex;
                deletedRows.Add(dgv_stateText.Rows[index].Index);
                DeleteLUT(index);
                // Renumbers the remaining entries so indexes stay contiguous. Deleting row 1 from
                // indexes 0,1,2,3 leaves 0,2,3, which become 0,1,2; each entry is replaced by a
                // copy with the adjusted Index.
                for (int i = 0; i < binaryStateTables.Count; i++)
                {
                    BinaryStatesConfigObject newConfig = new BinaryStatesConfigObject(binaryStateTables[i]);
                    if (binaryStateTables[i].Index > index)
                    {
                        newConfig.Index--;
                    }
                    binaryStateTables[i] = newConfig;
                }
                dgv_stateText.Rows.Clear();
                CreateLUTTables();
            }
        }

        private void frmSelectValueLUT_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete is marked handled when whole rows are selected, so it does not act on them.
            if (e.KeyCode == Keys.Delete && dgv_stateText.SelectedRows.Count > 0)
            {
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                // Confirmation is asked only if something changed since load; otherwise Escape
                // discards at once.
                if (formModified)
                {
                    if (MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // The sender and event arguments are unused by the cancel handler, so
                        // nulls are passed.
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }
            }
        }

        #endregion

        #region UI Events
        private void dgv_selectLUT_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
        }

        /* Function to paint the LUT header based on each 2 columns */
        private void dgv_selectLUT_Paint(object sender, PaintEventArgs e)
        {
            int lutTableId = 1;
            // Draws a "State n" band over the top half of the header for each column pair from
            // index 4 onward, numbering from 1.
            for (int c = 4; c < dgv_stateText.Columns.Count; c += 2)
            {
                Rectangle r1 = dgv_stateText.GetCellDisplayRectangle(c, -1, true);
                int w2 = dgv_stateText.GetCellDisplayRectangle(c, -1, true).Width + dgv_stateText.GetCellDisplayRectangle(c + 1, -1, true).Width;

                // A header rectangle starting at X 0 is moved right past the row headers.
                if (r1.X == 0) r1.X = dgv_stateText.RowHeadersWidth;
                r1.Y = r1.Y + 1;
                // Spans both columns of the pair, less one pixel, and half the header height less
                // two.
                r1.Width = w2 - 1;
                r1.Height = dgv_stateText.ColumnHeadersHeight / 2 - 2;

                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString("State " + lutTableId.ToString(), dgv_stateText.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(dgv_stateText.ColumnHeadersDefaultCellStyle.ForeColor), r1, format);
                lutTableId++;
            }
        }

        private void dgv_selectLUT_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Repaints the top half of the header so the state bands follow the new column widths.
            Rectangle rtHeader = dgv_stateText.DisplayRectangle;
            rtHeader.Height = dgv_stateText.ColumnHeadersHeight / 2;
            dgv_stateText.Invalidate(rtHeader);
        }

        private void dgv_selectLUT_Scroll(object sender, ScrollEventArgs e)
        {
            // Same partial repaint as on a width change, keeping the bands aligned while
            // scrolling.
            Rectangle rtHeader = dgv_stateText.DisplayRectangle;
            rtHeader.Height = dgv_stateText.ColumnHeadersHeight / 2;
            dgv_stateText.Invalidate(rtHeader);
        }

        private void dgv_selectLUT_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region private functions
        /*Sets custom tooltips in all form buttons*/
        private void SetCustomTooltips()
        {
            tt_LUT.SetToolTip(b_addStateTextRow, Properties.Resources.tooltip_b_insertBinaryState);
            tt_LUT.SetToolTip(b_deleteStateTextRow, Properties.Resources.tooltip_b_deleteBinaryState);
            tt_LUT.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
            tt_LUT.SetToolTip(b_Save, Properties.Resources.tooltip_b_save);
        }

        /* Function to create the LUT tables given the list of MAPS objects */
        private void CreateLUTTables()
        {
            try
            {
                foreach (BinaryStatesConfigObject binaryLut in binaryStateTables) //All LUT values for our characteristic
                {
                    DataGridViewRow dvRow = new DataGridViewRow();

                    DataGridViewCell rowHeader = new DataGridViewTextBoxCell();
                    // The first cell shows the stored Index; that column is read-only.
                    rowHeader.Value = binaryLut.Index.ToString();
                    dvRow.Cells.Add(rowHeader);
                    rowHeader.Style.BackColor = Color.White;

                    // Copy the active text
                    DataGridViewTextBoxCell cellValue = new DataGridViewTextBoxCell();
                    cellValue.Value = binaryLut.ActiveText;
                    cellValue.MaxInputLength = MAX_LENGTH_STATETEXT;
                    dvRow.Cells.Add(cellValue);
                    cellValue.Style.BackColor = Color.White;
                    
                    // Copy the inactive text
                    cellValue = new DataGridViewTextBoxCell();
                    cellValue.Value = binaryLut.InactiveText;
                    cellValue.MaxInputLength = MAX_LENGTH_STATETEXT;
                    dvRow.Cells.Add(cellValue);
                    cellValue.Style.BackColor = Color.White; 

                    dgv_stateText.Rows.Add(dvRow);
                    // Runs once per added row, reapplying the same font to every column.
                    foreach (DataGridViewColumn c in dgv_stateText.Columns)
                    {
                        c.DefaultCellStyle.Font = new Font("Segoe UI", 8.75F);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling shows the message with the exception text; rows added
                // before it stay in the grid.
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_lutError + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /* Function to get the all LUT tables values into our MAPS object*/
        private void UpdateLUTTablesObject(int rowIndex, int columnIndex)
        {
            // Index is taken from the row's position, not from the first cell, so indexes come out
            // as 0 to n-1 in grid order.
            binaryStateTables.Clear();
                    
            foreach (DataGridViewRow row in dgv_stateText.Rows)
            {
                // Add a row to the binary state text
                BinaryStatesConfigObject bscObj = new BinaryStatesConfigObject();
                bscObj.Index = row.Index;
                bscObj.ActiveText = row.Cells[1].Value.ToString();
                bscObj.InactiveText = row.Cells[2].Value.ToString();
                binaryStateTables.Add(bscObj);
            }
        }

        //Function to arrange all columns again in the table
        private void ArrangeColumns()
        {
            // Clears rows, drops every column after the fourth, then refills the rows from the
            // list.
            dgv_stateText.Rows.Clear();
            while (dgv_stateText.ColumnCount > 4)
            {
                dgv_stateText.Columns.RemoveAt(4);
            }

            CreateLUTTables();
        }

        //Create a new LUT table
        private void CreateNewLUT()
        {
            BinaryStatesConfigObject temp = new BinaryStatesConfigObject();
            // Count before adding is the next free position, matching the row the new entry will
            // occupy.
            temp.Index = binaryStateTables.Count;
            temp.ActiveText = "Active";
            temp.InactiveText = "Inactive";
            binaryStateTables.Add(temp);
        }

        //Delete a LUT with a given index
        private void DeleteLUT(int index)
        {
            // Removes by list position; later entries shift down, and their Index values are
            // renumbered by the delete handler.
            binaryStateTables.RemoveAt(index);
        }
        #endregion
    }
}
