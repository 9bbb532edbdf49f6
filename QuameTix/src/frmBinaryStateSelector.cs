/*
 * Shows a list of binary state tables as grid rows (index, active text, inactive text) and reports
 * the user's choice through SelectedIndex. The caller passes the list and the current index to the
 * constructor. Load fills the grid and then either selects that row or checks the empty option.
 * Save, double-click and Cancel each set _selectedIndex before closing. The radio button and the
 * grid selection clear each other through their event handlers, so only one choice is active at a
 * time.
 */
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.Properties;
using QuameTix.Protocols.BAC;

namespace QuameTix
{
    public partial class frmBinaryStateSelector : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// 255 stands for "no table" throughout this form, and it is the value kept when the
        /// parameterless constructor is used.
        /// </summary>
        private int _selectedIndex = 255;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }
        public List<BinaryStatesConfigObject> binaryStateTables;

        public frmBinaryStateSelector()
        {
            InitializeComponent();

            TabOrderManager tm = new TabOrderManager(this);
            tm.SetTabOrder();

            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(Name);
        }

        public frmBinaryStateSelector(List<BinaryStatesConfigObject> lut, int _selectedIndex)
        {
            binaryStateTables = lut;
            // The parameter hides the field, so the field has to be reached through this; Load
            // reads both fields later.
            this._selectedIndex = _selectedIndex;

            InitializeComponent();

            TabOrderManager tm = new TabOrderManager(this);
            tm.SetTabOrder();

            SetCustomTooltips();

            JalvirixAnalytics.TrackScreen(Name);

            //Remove flickering
            dgv_stateText.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_stateText, true, null);
        }

        private void frmSelectValueLUT_Load(object sender, EventArgs e)
        {
            dgv_stateText.Rows.Clear();
            CreateLUTTables();

            // Both 255 and -1 count as no selection. Any other value is used directly as a row
            // index and must fall within the rows created; for example, 2 with three tables
            // selects the third row. Selecting a row raises SelectionChanged, which unchecks the
            // radio button.
            if (_selectedIndex == 255 || _selectedIndex == -1)
            {
                // Checking the radio button raises CheckedChanged, which clears any grid
                // selection.
                rb_emptyLUT.Checked = true;
            }
            else
            {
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
                // With no row selected, the result falls back to 255, the same as choosing the
                // empty option.
                _selectedIndex = dgv_stateText.SelectedRows.Count > 0 ? dgv_stateText.SelectedRows[0].Index : 255;
            }

            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            binaryStateTables = null;
            // Cancel sets -1 so the caller can tell it apart from a saved "no table" (255); the
            // list reference is also set to null.
            _selectedIndex = -1;
            this.Close();
        }

        private void frmSelectValueLUT_KeyDown(object sender, KeyEventArgs e)
        {
            // Del pressed
            if (e.KeyCode == Keys.Delete && dgv_stateText.SelectedRows.Count > 0)
            {
                // The key is only marked handled; nothing is removed from the grid or the list.
                e.Handled = true;
            }
        }
        private void SetCustomTooltips()
        {
            tt_LUT.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
            tt_LUT.SetToolTip(b_Save, Resources.tooltip_b_save);
        }

        private void CreateLUTTables()
        {
            try
            {
                // Cells are added in the same order as the columns: index, active text, inactive
                // text. If the list is null, the loop throws, and the catch shows the error
                // message instead of filling the grid.
                foreach (var item in binaryStateTables)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    //Index
                    DataGridViewCell dgvCell = new DataGridViewTextBoxCell();
                    dgvCell.Value = item.Index.ToString();
                    row.Cells.Add(dgvCell);
                    dgvCell.Style.BackColor = System.Drawing.Color.White;

                    //Active text
                    dgvCell = new DataGridViewTextBoxCell();
                    dgvCell.Value = item.ActiveText;
                    row.Cells.Add(dgvCell);
                    dgvCell.Style.BackColor = System.Drawing.Color.White;

                    //Inactive text
                    dgvCell = new DataGridViewTextBoxCell();
                    dgvCell.Value = item.InactiveText;
                    row.Cells.Add(dgvCell);
                    dgvCell.Style.BackColor = System.Drawing.Color.White;

                    dgv_stateText.Rows.Add(row);

                    foreach (DataGridViewColumn column in dgv_stateText.Columns)
                    {
                        column.DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 8.75F);
                    }
                }
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(this, Resources.message_lutError + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void rb_emptyLUT_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_emptyLUT.Checked)
            {
                _selectedIndex = 255;
                // Together with dgv_stateText_SelectionChanged, this keeps the empty option and a
                // selected row mutually exclusive.
                dgv_stateText.ClearSelection();
            }
        }

        private void dgv_stateText_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv_stateText.SelectedRows.Count > 0)
            {
                rb_emptyLUT.Checked = false;
            }
        }

        private void dgv_stateText_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // On an empty grid, CurrentRow can be null. The resulting exception is logged, and
                // the form stays open.
                int index = dgv_stateText.CurrentRow.Index;

                // When the radio button is checked, the empty option wins over the row that was
                // double-clicked.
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
