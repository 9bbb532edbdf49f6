using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using ClosedXML.Excel;

namespace QuameTix
{
    public partial class frmMain : MetroFramework.Forms.MetroForm
    {

        #region Signals Selection Methods

        /// <summary>
        /// Applies one checkbox click to every selected cell in the same column, rechecks each row
        /// against the project and recolours it. Clicks outside a checkbox cell, or with no
        /// selection, do nothing.
        /// </summary>
        private void dgv_signals_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int lColum = e.ColumnIndex;
            int lRow = e.RowIndex;

            // 1. Check if necessary data for the Batch Processing are available

            // 1.1 Check if indexes are propper
            if (lColum == -1 || lRow == -1) return;

            // 1.2 Check if the calling Cell is a CheckBox. 
            if (dgv_signals[lColum, lRow].GetType() != typeof(DataGridViewCheckBoxCell)) return;


            // 2. Variable definitions
            DataGridView lDataGridViewCellClicked = (DataGridView)sender;
            DataGridViewCell lDataGridViewActiveCell = lDataGridViewCellClicked.CurrentCell;

            // 3. Perform Multiple Modifications Process        
            if (lDataGridViewActiveCell.RowIndex >= 0 && selected != null)
            {

                // 3.1. Check that the CheckBox belongs to a Selected Cell
                bool lMultiSelectedCheckBox = false;
                foreach (DataGridViewCell item in selected)
                {
                    if (item == lDataGridViewActiveCell) lMultiSelectedCheckBox = true;
                    // A selection spanning more than one column cancels the whole batch, and so
                    // does a click on a cell outside the selection.
                    if (item.ColumnIndex != lDataGridViewActiveCell.ColumnIndex) return;
                }
                if (!lMultiSelectedCheckBox) return;


                // 3.2. With the checkbox value get the one to set to other cells
                bool lCheckedValue = false;
                // EditedFormattedValue holds the state the click is about to commit; Value still
                // holds the old state while this event runs.
                if ((lDataGridViewCellClicked.Rows[lDataGridViewActiveCell.RowIndex].Cells[lDataGridViewActiveCell.ColumnIndex].EditedFormattedValue != null) &&
                    (lDataGridViewCellClicked.Rows[lDataGridViewActiveCell.RowIndex].Cells[lDataGridViewActiveCell.ColumnIndex].EditedFormattedValue.Equals(true))) lCheckedValue = true;

                // 3.2 Check if propagating changes requires much time, if proceed, change the mouse cursor and apply necessary
                if (selected.Count > 200)
                {
                    // DoEvents lets the wait cursor appear before a batch of more than 200 cells
                    // blocks the UI.
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();
                }

                // 3.3 Propagate changes to selected cells. 
                foreach (DataGridViewCell item in selected)
                {
                    // Stays true unless CheckThisRow reports a format error through the ref
                    // argument.
                    bool lFormatError = true;

                    // Set the value at UI
                    if (item.ColumnIndex == lDataGridViewActiveCell.ColumnIndex) item.Value = lCheckedValue;

                    // Update the project
                    int lRowIndex = Convert.ToInt32(dgv_signals.Rows[item.RowIndex].Cells[0].Value) - 1;
                    DataGridViewRow iRow = null;
                    try
                    {
                        // Column 0 holds a one-based row number, so a value of 5 gives project row
                        // 4; the check runs on the grid row that was changed.
                        iRow = mProject.CheckThisRow(dgv_signals.Rows[item.RowIndex], ref lFormatError, item.ColumnIndex);
                    }
                    catch { }
                    // A reported format error, or an exception swallowed above (iRow stays null),
                    // paints the row orange. The project still counts as changed, but the row's
                    // colours and objects are not updated.
                    if (lFormatError == false || iRow == null)
                    {
                        // Incorrect format of a changed row
                        foreach (object i in dgv_signals.Rows[item.RowIndex].Cells)
                        {
                            ((DataGridViewCell)i).Style.BackColor = System.Drawing.Color.FromArgb(255, 163, 110);

                        }
                        // Enable the save button
                        UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
                        continue;
                    }

                    // Update the row style and associated with the changed property
                    System.Drawing.Color PrevBackColor = mProject.GetRowBackColor(lRowIndex);
                    foreach (object i in dgv_signals.Rows[item.RowIndex].Cells) ((DataGridViewCell)i).Style.BackColor = PrevBackColor;

                    System.Drawing.Color PrevForeColor = mProject.GetRowForeColor(lRowIndex);
                    foreach (object i in dgv_signals.Rows[item.RowIndex].Cells) ((DataGridViewCell)i).Style.ForeColor = PrevForeColor;

                    // Update object from the changed row
                    mProject.UpdateObjectsFromRowInfo(dgv_signals.Rows[item.RowIndex], item.RowIndex);

                    // Enable the save button
                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
                }

                // Update Signals Tab texts 
                UpdateSignalsCounter();

                // Check possible Modification Post Actions.
                string lPostActionsMessage;
                // Post actions run only when the first specific control is a Signals_Tab_Utils.
                if (selected != null && fl_specific_controls.Controls[0] is Signals_Tab_Utils &&
                    mProject.RowModificationPostActions(out lPostActionsMessage, fl_specific_controls.Controls[0] as Signals_Tab_Utils)) MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], lPostActionsMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // 4. Restore status
                UpdateSignalsCounter();
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Application.DoEvents();
                // Clearing the selection means a later click needs a new selection before it
                // propagates again.
                selected = null;
                return;
            }


            // 4. Perform Multiple Selection Update
            // This method is called when using multiple selection, and selecting a new ComboBox value generates the multiple selection update. 
            if (lDataGridViewCellClicked.CurrentCell.ColumnIndex == 7 && selected != null && selected.Count > 1)
            {
                // The combo value is applied only if every selected cell is in column 7.
                foreach (object item in selected)
                {
                    if (((DataGridViewCell)item).ColumnIndex != 7) return;
                }
                // Propagates changes to selected items. 
                ApplyChangesToSelectedRows(selected, lDataGridViewCellClicked.Rows[lDataGridViewActiveCell.RowIndex].Cells[lDataGridViewActiveCell.ColumnIndex].EditedFormattedValue);
                string lPostActionsMessage;
                if (mProject.RowModificationPostActions(out lPostActionsMessage, (Signals_Tab_Utils)fl_specific_controls.Controls[0])) MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], lPostActionsMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                selected = null;
                return;
            }

        }

        #endregion



        #region Help Menu methods

        private void viewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectDiagnosticView();
        }
        private void frmMain_Shown(object sender, EventArgs e)
        {
            // Check for updates
            if (JalvirixUtils.VersioningUtils.IsOfficialVersion(JalvirixUtils.VersioningUtils.GetSWVersion()))
            {
                // Only official builds look for updates; any other build shows the test-version
                // alert as a modal dialog instead.
                if (JalvirixOem.UpdateAvailable) JalvirixUpdater.Start(JalvirixOem.UpdateURL, false);
            }
            else
            {
                // Show non-official software alert
                frmTestVersion lAlertForm = new frmTestVersion()
                    {
                        Icon = this.Icon,
                        ShowInTaskbar = true,
                        StartPosition = FormStartPosition.CenterParent
                    };

                // Offsets from the main window by half the alert's size; a 400x200 alert over a
                // window at (100,50) goes to (300,150).
                int locX = this.Location.X + lAlertForm.Size.Width / 2;
                int locY = this.Location.Y + lAlertForm.Size.Height / 2;
                lAlertForm.Location = new Point(locX, locY);

                lAlertForm.Focus();
                lAlertForm.BringToFront();
                lAlertForm.ShowDialog();
            }
        }

        private void ts_openLogFldr_Click(object sender, EventArgs e)
        {
            try
            {
                // GetTempPath ends with a separator, so GetDirectoryName returns the temp folder
                // itself, e.g. "C:\Temp\" gives "C:\Temp".
                Process.Start(Path.GetDirectoryName(Path.GetTempPath()));
            }
            catch (Exception excp)
            {
                // A failure to open the folder is only logged, never shown to the user.
                JalvirixLog.WriteError(excp);
            }
        }

        #endregion


        // Control click on hide disabled signals
        private void cb_signalsHideDisabled_CheckedChanged(object sender, EventArgs e)
        {
            _hideDisabledSignals = cb_signalsHideDisabled.Checked;
            ApplyHideDisabledSignals();
        }

        private void ApplyHideDisabledSignals()
        {
            Cursor.Current = Cursors.WaitCursor;
            // The hide setting goes to the project first, so every row below is shown or hidden by
            // the new value.
            mProject.SetHideRows(_hideDisabledSignals);
            foreach (DataGridViewRow item in dgv_signals.Rows)
            {
                mProject.ApplyRowVisualization(item, item.Index);
            }
            Cursor.Current = Cursors.Default;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
