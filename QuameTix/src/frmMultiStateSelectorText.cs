/*
 * Shows a list of multi-state text tables in a grid, one row per table, and lets the user pick one
 * of them or choose the empty option. The constructor stores the list and the starting index. Load
 * fills the grid through CreateLUTTables, then either selects the row at that index or checks the
 * empty radio button. Save, double-click and Cancel each set _selectedIndex before closing, and
 * the caller reads SelectedIndex afterwards. The value 255 means no table was chosen, and Cancel
 * sets -1; the radio button and the grid selection clear each other through their change handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Forms;
using QuameTix.Properties;
using QuameTix.Protocols.BAC;

namespace QuameTix
{
    public partial class frmMultiStateSelectorText : MetroForm
    {
        /// <summary>
        /// 255 is stored whenever no table is chosen; Load treats an incoming -1 the same way.
        /// </summary>
        private int _selectedIndex = 255;
        public int SelectedIndex { get { return _selectedIndex; } }
        public const int MAX_LENGTH_STATETEXT = 24;
        public List<MultiStatesConfigObject> multiStateTables;

        /// <summary>
        /// The list is held by reference, so anything added to multiStateTables is also seen by the
        /// caller's list.
        /// </summary>
        public frmMultiStateSelectorText(List<MultiStatesConfigObject> textTable, int _selectedIndex)
        {
            this.multiStateTables = textTable;
            this._selectedIndex = _selectedIndex;
            InitializeComponent();



            TabOrderManager tabOrderManagerInstance = new TabOrderManager(this); // pass your form as a parameter
            tabOrderManagerInstance.SetTabOrder();

            // Custom toolips
            SetCustomTooltips();

            // Analytics
            JalvirixAnalytics.TrackScreen(Name);

            
            // DoubleBuffered is non-public on DataGridView, so reflection is the only way to
            // switch it on here; it reduces flicker when the grid repaints.
            dgv_stateText.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(dgv_stateText, true, null);

        }

        private void frmSelectValueLUT_Load(object sender, EventArgs e)
        {
            dgv_stateText.Rows.Clear();
            CreateLUTTables();
            // Any other value must be a valid row position, because Rows[_selectedIndex] throws
            // when the index is out of range.
            if (_selectedIndex == 255 || _selectedIndex == -1)//not assgned
            {
                this.rb_emptyLUT.Checked = true;
            }
            else
            {
                // Selecting the row raises SelectionChanged, which unchecks rb_emptyLUT.
                dgv_stateText.Rows[_selectedIndex].Selected = true;
            }
        }

        private void b_Save_Click(object sender, EventArgs e)
        {

            if (rb_emptyLUT.Checked)
            {
                _selectedIndex = 255;
            }
            else
            {            
                // MultiSelect is off, so at most one row can be selected; with none selected the
                // result falls back to 255.
                this._selectedIndex = dgv_stateText.SelectedRows.Count > 0 ? dgv_stateText.SelectedRows[0].Index : 255;

            }
            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Setting -1 tells a cancel apart from the 255 "no table" result, and the list
            // reference is dropped.
            this.multiStateTables = null;
            _selectedIndex = -1;
            this.Close();
        }

        #region Custom Tooltips
        /// <summary>
        /// Sets custom tooltips on all form labels and controls
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_LUT.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
            tt_LUT.SetToolTip(b_Save, Properties.Resources.tooltip_b_save);
        }
        #endregion

        #region Logic


        /// <summary>
        /// Widens the grid first, then fills it. The two fixed columns (index and count) are
        /// followed by one column per text state, so the grid needs ElementsCount + 2 columns. For
        /// example, with 2 columns and a table of 3 elements, j runs 2, 3, 4 and adds ch_Text1,
        /// ch_Text2 and ch_Text3. This method only ever adds columns.
        /// </summary>
        private void CreateLUTTables()
        {

            foreach (MultiStatesConfigObject item in multiStateTables)
            {

                if (item.ElementsCount > (dgv_stateText.ColumnCount - 2))
                {
                    for (int j = dgv_stateText.ColumnCount; j < item.ElementsCount + 2; j++)
                    {

                        DataGridViewCell cell = new DataGridViewTextBoxCell();
                        DataGridViewColumn column = new DataGridViewColumn();
                        column.Name = @"ch_Text" + (j - 1).ToString();
                        column.HeaderText = @"Text State " + (j - 1).ToString();
                        column.CellTemplate = cell;
                        column.Width = 75;
                        column.ReadOnly = true;
                        this.dgv_stateText.Columns.Add(column);

                    }

                }

            }

            try
            {



                // Builds one row per table: the index cell, the count cell, then ElementsCount
                // text cells read from TextsList. TextsList must therefore hold at least
                // ElementsCount entries. If it doesn't, the catch below shows a message and the
                // rows already added stay in the grid.
                foreach (MultiStatesConfigObject item in multiStateTables)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    DataGridViewCell cell = new DataGridViewTextBoxCell();
                    cell.Value = item.Index.ToString();
                    row.Cells.Add(cell);
                    cell.Style.BackColor = System.Drawing.Color.White;


                    DataGridViewCell cell2 = new DataGridViewTextBoxCell();
                    cell2.Value = item.ElementsCount.ToString();
                    row.Cells.Add(cell2);
                    cell2.Style.BackColor = System.Drawing.Color.White;

                    for (int i = 0; i < item.ElementsCount; i++)
                    {
                        DataGridViewTextBoxCell cell3 = new DataGridViewTextBoxCell();
                        cell3.Value = item.TextsList[i].ToString();
                        cell3.MaxInputLength = MAX_LENGTH_STATETEXT;
                        row.Cells.Add(cell3);
                        cell3.Style.BackColor = System.Drawing.Color.White;
                    }


                    dgv_stateText.Rows.Add(row);

                    // The font is reapplied to every column after each row is added.
                    foreach (var col in dgv_stateText.Columns)
                    {
                        ((DataGridViewColumn)col).DefaultCellStyle.Font = new Font("Segoe UI", 8.75F);
                    }
                }
            }

            catch (Exception ex)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_lutError + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }


        }

        /// <summary>
        /// Removes every column past the fourth and all rows, then rebuilds them through
        /// CreateLUTTables, which adds back only the columns the tables need.
        /// </summary>
        private void ArrangeColumns()
        {
            dgv_stateText.Rows.Clear();
            while (dgv_stateText.ColumnCount > 4)
            {
                dgv_stateText.Columns.RemoveAt(4);
            }

            CreateLUTTables();

        }
        #endregion

        /// <summary>
        /// Appends a two-element table with two empty texts. Its Index equals the list count before
        /// the add, e.g. 3 existing tables give Index 3, so the index matches its position in the
        /// list.
        /// </summary>
        private void CreateNewLUT()
        {
            MultiStatesConfigObject table = default(MultiStatesConfigObject);
            table.Index = this.multiStateTables.Count;
            table.ElementsCount = 2;


            List<int> _values = new List<int>();
            List<string> _text = new List<string>();
            _text.Add("");
            _text.Add("");

            _values.Add(0);
            _values.Add(1);
            table.TextsList = _text;
            multiStateTables.Add(table);
        }

        /// <summary>
        /// ClearSelection raises SelectionChanged, but with no selected rows that handler leaves
        /// the radio button checked.
        /// </summary>
        private void rb_emptyLUT_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_emptyLUT.Checked)
            {
                _selectedIndex = 255;
                dgv_stateText.ClearSelection();
            }
        }

        private void dgv_stateText_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv_stateText.SelectedRows.Count > 0)
            {
                this.rb_emptyLUT.Checked = false;
            }
        }

        /// <summary>
        /// Works like Save but uses CurrentRow. If there is no current row, the resulting exception
        /// is logged and the form stays open.
        /// </summary>
        private void dgv_stateText_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                 
                 int index = dgv_stateText.CurrentRow.Index;

            if (rb_emptyLUT.Checked)
            {
                _selectedIndex = 255;
            }
            else
            {
                _selectedIndex = index;

            }
                 this.Close();
            }

             catch (Exception ex)
            {
                 JalvirixLog.WriteError("Unable to dgv_stateText_DoubleClick", ex);
             }
        }

       
    }
}
