/*
 * Manages the signals grid on the main form, along with a few other main-form tasks. These include
 * the column-visibility dialog and how column layout is saved, moving rows up and down, and
 * validating and bulk-applying cell edits. The rest are the compact tab layout, the font toggle,
 * background device discovery, IP text box validation, and creating a project from a template. The
 * grid's columns follow a fixed order: mProject.mInternal's columns first (the first three are the
 * common ones), then mProject.mExternal's, then any extra columns. Most handlers keep grid rows
 * and mProject in step, then report unsaved changes through UpdateNeedSaveStatus, which drives the
 * shared NeedSave flag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using ClosedXML.Excel;
using QuameTix.Forms;
using QuameTix.Forms.Controls;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using QuameTix.Protocols.BAC;
using SelroTor;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.PowerPacks;
using Newtonsoft.Json;
using Ookii.Dialogs;
using WeifenLuo.WinFormsUI.Docking;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        /// <summary>
        /// Opens frmSignalsConfiguration on the grid's own column objects, sorted into three
        /// groups, and copies the visibility the dialog returns back onto the grid by position.
        /// </summary>
        private void EditSignalsColumns()
        {
            List<DataGridViewColumn> internalCols = new List<DataGridViewColumn>();
            List<DataGridViewColumn> externalCols = new List<DataGridViewColumn>();
            // Columns 0 to 2 are always common. With conversions enabled, the last and
            // second-to-last grid columns become common entries 3 and 4, in that order, and the OK
            // branch reads them back in the same order.
            List<DataGridViewColumn> commonDifCols = new List<DataGridViewColumn>();
            commonDifCols.Add(dgv_signals.Columns[0]);
            commonDifCols.Add(dgv_signals.Columns[1]);
            commonDifCols.Add(dgv_signals.Columns[2]);
            if (mProject.ConversionsEnabled())
            {
                commonDifCols.Add(dgv_signals.Columns[dgv_signals.Columns.Count - 1]);
                commonDifCols.Add(dgv_signals.Columns[dgv_signals.Columns.Count - 2]);
            }

            // Internal columns start after the three common ones. With 10 internal columns, grid
            // columns 3 to 9 go to the dialog.
            for (int i = 3; i < mProject.mInternal.GetInternalCols().Count; i++)
            {
                internalCols.Add(dgv_signals.Columns[i]);
            }

            // External columns sit right after all the internal ones. With 10 internal and 4
            // external columns, grid columns 10 to 13 go to the dialog.
            for (int i = mProject.mInternal.GetInternalCols().Count; i < mProject.mExternal.GetExternalCols().Count + mProject.mInternal.GetInternalCols().Count; i++)
            {
                externalCols.Add(dgv_signals.Columns[i]);
            }

            frmSignalsConfiguration frm = new frmSignalsConfiguration(commonDifCols.ToList(), internalCols.ToList(), externalCols.ToList(), mProject.GetInternalTabName(), mProject.GetExternalTabName(), mProject.GetInternalIdxSelectables(), mProject.GetExternalIdxSelectables(), mProject.ConversionsEnabled());
            // Control-change events on the dialog go to c_ControlChanged, and valueFormChanged is
            // reset just before the dialog opens so that only edits made in it count.
            CommonUtils.EventsChangedOnForm(frm, c_ControlChanged);
            valueFormChanged = false;
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog();

            // Cancelling leaves visibility as it was, but the configuration is still saved below.
            if (frm.DialogResult == DialogResult.OK)
            {
                dgv_signals.Columns[0].Visible = frm.commonCols[0].Visible;
                dgv_signals.Columns[1].Visible = frm.commonCols[1].Visible;
                dgv_signals.Columns[2].Visible = frm.commonCols[2].Visible;
                if (mProject.ConversionsEnabled())
                {
                    dgv_signals.Columns[dgv_signals.Columns.Count - 1].Visible = frm.commonCols[3].Visible;
                    dgv_signals.Columns[dgv_signals.Columns.Count - 2].Visible = frm.commonCols[4].Visible;
                }
                // Dialog entry i maps to grid column i + 3, so the loop stops three short of the
                // internal count.
                for (int i = 0; i < mProject.mInternal.GetInternalCols().Count - 3; i++)
                {
                    if (frm.internalCols[i].Visible)
                    {
                        dgv_signals.Columns[i + 3].Visible = true;
                    }
                    else
                    {
                        dgv_signals.Columns[i + 3].Visible = false;
                    }
                }

                // External entry i maps to grid column internal count + i.
                for (int i = 0; i < mProject.mExternal.GetExternalCols().Count; i++)
                {
                    if (frm.externalCols[i].Visible)
                    {
                        dgv_signals.Columns[mProject.mInternal.GetInternalCols().Count + i].Visible = true;
                    }
                    else
                    {
                        dgv_signals.Columns[mProject.mInternal.GetInternalCols().Count + i].Visible = false;
                    }
                }

                // The project is marked as needing a save only when a control on the dialog
                // actually changed.
                if (valueFormChanged)
                {
                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
                }
            }

            // Runs whatever the dialog result, so current widths are captured as well as
            // visibility.
            SaveColumnsConfiguration();
        }

        /// <summary>
        /// Copies each grid column's width and visibility into internalColumns, externalColumns or
        /// extraColumns, chosen by the column's index. It matches entries by column name: an
        /// existing entry is updated, and a new one is added when the name is not found.
        /// </summary>
        private void SaveColumnsConfiguration()
        {
            foreach (DataGridViewColumn col in dgv_signals.Columns)
            {
                // Indexes below the internal count, common columns included, belong to
                // internalColumns.
                if (col.Index < mProject.mInternal.GetInternalCols().Count)
                {
                    int index = internalColumns.FindIndex(x => x.colName == col.Name);
                    if (index != -1)
                    {
                        // The changed entry is written back to the same index, so the list holds
                        // the new width and visibility.
                        XmlColumn tmpCol = internalColumns[index];
                        tmpCol.Width = col.Width;
                        tmpCol.signalsEnabled = col.Visible;
                        internalColumns[index] = tmpCol;
                    }
                    else
                    {
                        XmlColumn tmpCol = new XmlColumn();
                        tmpCol.colName = col.Name;
                        tmpCol.Width = col.Width;
                        tmpCol.signalsEnabled = col.Visible;
                        internalColumns.Add(tmpCol);
                    }
                }
                else if (mProject.mInternal.GetInternalCols().Count <= col.Index && col.Index < mProject.mInternal.GetInternalCols().Count + mProject.mExternal.GetExternalCols().Count)
                {
                    // Reached for indexes from the internal count up to internal plus external
                    // count minus one.
                    int index = externalColumns.FindIndex(x => x.colName == col.Name);
                    if (index != -1)
                    {
                        XmlColumn tmpCol = externalColumns[index];
                        tmpCol.Width = col.Width;
                        tmpCol.signalsEnabled = col.Visible;
                        externalColumns[index] = tmpCol;
                    }
                    else
                    {
                        XmlColumn tmpCol = new XmlColumn();
                        tmpCol.colName = col.Name;
                        tmpCol.Width = col.Width;
                        tmpCol.signalsEnabled = col.Visible;
                        externalColumns.Add(tmpCol);
                    }
                }
                else
                {
                    // Anything past the internal and external range goes here, such as the
                    // conversion columns at the end of the grid.
                    int index = extraColumns.FindIndex(x => x.colName == col.Name);
                    if (index != -1)
                    {
                        XmlColumn tmpCol = extraColumns[index];
                        tmpCol.Width = col.Width;
                        tmpCol.signalsEnabled = col.Visible;
                        extraColumns[index] = tmpCol;
                    }
                    else
                    {
                        XmlColumn tmpCol = new XmlColumn();
                        tmpCol.colName = col.Name;
                        tmpCol.Width = col.Width;
                        tmpCol.signalsEnabled = col.Visible;
                        extraColumns.Add(tmpCol);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the saved widths from internalColumns and externalColumns to every grid column
        /// whose name matches. It returns false after logging and showing the invalid-project
        /// message if anything throws; extraColumns widths are not applied here.
        /// </summary>
        private bool SetColumnsWidth()
        {
            Exception exc = null;
            try
            {
                for (int i = 0; i < internalColumns.Count; i++)
                {
                    for (int j = 0; j < dgv_signals.Columns.Count; j++)
                    {
                        if (internalColumns[i].colName == dgv_signals.Columns[j].Name)
                        {
                            dgv_signals.Columns[j].Width = internalColumns[i].Width;
                        }
                    }
                }

                for (int i = 0; i < externalColumns.Count; i++)
                {
                    for (int j = 0; j < dgv_signals.Columns.Count; j++)
                    {
                        if (externalColumns[i].colName == dgv_signals.Columns[j].Name)
                        {
                            dgv_signals.Columns[j].Width = externalColumns[i].Width;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exc = ex;
            }

            // The error is reported outside the try, so the message box comes from one place
            // whichever loop failed.
            if (exc != null)
            {
                JalvirixLog.WriteError("Setting cols width", exc);
                MetroMessageBox.Show(this, Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        private void b_moveDown_Click(object sender, EventArgs e)
        {
            MoveSignalsRow(SignalsMove.MOVE_DOWN);
        }

        private void b_moveUp_Click(object sender, EventArgs e)
        {
            MoveSignalsRow(SignalsMove.MOVE_UP);
        }

        /// <summary>
        /// Moves the selected rows one or more places in the given direction. It asks mProject how
        /// far each row goes, repeats the same swaps on the grid, runs the project's post-actions
        /// and marks the tab as needing a save.
        /// </summary>
        private void MoveSignalsRow(SignalsMove move)
        {
            // Moving is refused while disabled rows are hidden.
            if (mProject.HideDisabledRows)
            {
                MetroMessageBox.Show(this, Resources.message_hiddenNotAvailable, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (dgv_signals.SelectedRows.Count > 0)
            {
                // Requires column 0 to read 1, 2, 3 ... in grid order; otherwise the user is asked
                // to sort first.
                if (!CheckObjectsSorted())
                {
                    return;
                }

                int selectedIdx = dgv_signals.SelectedRows[0].Index;

                List<DataGridViewRow> selectedRows = dgv_signals.SelectedRows.Cast<DataGridViewRow>().ToList();
                // Rows are processed starting from the one farthest in the move direction (highest
                // index first when moving down), so a row is never moved into a selected row that
                // has not moved yet.
                if (move == SignalsMove.MOVE_DOWN)
                {
                    selectedRows = selectedRows.OrderByDescending(x => x.Index).ToList();
                }
                else
                {
                    selectedRows = selectedRows.OrderBy(x => x.Index).ToList();
                }

                // After sorting, the first row is the one nearest the edge, so if it already sits
                // at the top or bottom the whole move is skipped.
                selectedIdx = selectedRows[0].Index;

                if (move == SignalsMove.MOVE_DOWN && selectedIdx == dgv_signals.Rows.Count - 1)
                    return;
                else if (move == SignalsMove.MOVE_UP && selectedIdx == 0)
                    return;

                // isLoading stays set while rows are removed, reinserted and reselected, and is
                // cleared just before the save mark is set.
                isLoading = true;
                int moveCount = 0;

                for (int i = 0; i < selectedRows.Count; i++)
                {
                    int rowIdx = selectedRows[i].Index;
                    // mProject updates its own object order and returns how many grid steps to
                    // repeat for this row. Zero leaves the grid row where it is.
                    moveCount = mProject.ModifyObjectsPosition(rowIdx, move);

                    if (move == SignalsMove.MOVE_DOWN)
                    {
                        for (int j = 0; j < moveCount; j++)
                        {
                            // The i-th processed row starts at rowIdx, and each pass lifts the
                            // row just below it up by one. Moving rows 4 and 5 down by one: row 6
                            // is reinserted at 5, then that same row is reinserted at 4, leaving
                            // 6, 4, 5.
                            DataGridViewRow row = dgv_signals.Rows[rowIdx + 1 + j];
                            mProject.ModifyMoveRow(dgv_signals.Rows[rowIdx + j], row);
                            dgv_signals.Rows.Remove(row);
                            dgv_signals.Rows.Insert(rowIdx + j, row);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < moveCount; j++)
                        {
                            // Mirror of the downward case. The i-th processed row starts at
                            // rowIdx, and the row just above it is reinserted below it.
                            // Moving rows 4 and 5 up by one leaves 4, 5, 3 at positions 3 to 5.
                            DataGridViewRow row = dgv_signals.Rows[rowIdx - 1 - j];
                            mProject.ModifyMoveRow(dgv_signals.Rows[rowIdx - j], row);
                            dgv_signals.Rows.Remove(row);
                            dgv_signals.Rows.Insert(rowIdx - j, row);
                        }
                    }
                }

                // The selection is cleared after the grid reshuffle and before the moved rows are
                // reselected.
                dgv_signals.ClearSelection();

                string msg;
                // The first control in fl_specific_controls must be a Signals_Tab_Utils. A true
                // result means msg should be shown to the user.
                if (mProject.RowModificationPostActions(out msg, (Signals_Tab_Utils)fl_specific_controls.Controls[0]))
                {
                    MetroMessageBox.Show(Application.OpenForms[0], msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                for (int i = 0; i < selectedRows.Count; i++)
                {
                    if (move == SignalsMove.MOVE_DOWN)
                    {
                        // The moved rows are reselected where they now sit.
                        selectedRows[i].Selected = true;
                    }
                    else
                    {
                        selectedRows[i].Selected = true;
                    }
                }

                isLoading = false;
                UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
            }
        }

        /// <summary>
        /// Walks the rows and compares column 0 with a running counter. Values 1, 2, 4 fail at the
        /// third row, and an empty grid passes.
        /// </summary>
        private bool CheckObjectsSorted()
        {
            int counter = 1;
            foreach (DataGridViewRow row in dgv_signals.Rows)
            {
                if (Convert.ToInt32(row.Cells[0].Value) != counter)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], "Please, sort table using configID before manually move rows", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                else
                {
                    counter++;
                }
            }

            return true;
        }

        private void b_deleteRow_Click(object sender, EventArgs e)
        {
            // Nothing is deleted when no cell is selected or when the project reports fixed rows.
            if (dgv_signals.SelectedCells.Count > 0 && !mProject.IsFixedRows())
            {
                DeleteSelectedRows();
            }
        }

        /// <summary>
        /// Switches between normal and compact layout. Compact hides the general menu and logo,
        /// moves the tab control up 30 pixels, makes it 30 taller and shortens the tab headers by
        /// 30.
        /// </summary>
        private void b_shrink_Click(object sender, EventArgs e)
        {
            // Leaving compact mode reverses the 30-pixel shift.
            if (Compressed)
            {
                b_shrink.BackgroundImage = Resources.compress_up_invert;
                b_shrink.BackgroundImageLayout = ImageLayout.Stretch;

                ct_mainControlTab.compressedMode = false;
                ms_generalMenu.Visible = true;
                pb_logoJalvirix.Visible = true;
                ct_mainControlTab.Location = new Point(ct_mainControlTab.Location.X, ct_mainControlTab.Location.Y + 30);
                ct_mainControlTab.Size = new Size(ct_mainControlTab.Size.Width, ct_mainControlTab.Size.Height - 30);
                // The tab item size goes back to a fixed 150 by 90, not to the value it had before
                // compacting.
                ct_mainControlTab.ItemSize = new Size(150, 90);
                Compressed = false;
            }
            else if (ct_mainControlTab.Visible)
            {
                b_shrink.BackgroundImage = Resources.compress_down_invert;
                b_shrink.BackgroundImageLayout = ImageLayout.Stretch;

                ct_mainControlTab.compressedMode = true;
                ms_generalMenu.Visible = false;
                pb_logoJalvirix.Visible = false;
                ct_mainControlTab.Location = new Point(ct_mainControlTab.Location.X, ct_mainControlTab.Location.Y - 30);
                ct_mainControlTab.Size = new Size(ct_mainControlTab.Size.Width, ct_mainControlTab.Size.Height + 30);
                ct_mainControlTab.ItemSize = new Size(ct_mainControlTab.ItemSize.Width, ct_mainControlTab.ItemSize.Height - 30);
                Compressed = true;
            }

            Update();
        }

        /// <summary>
        /// Toggles the grid between Segoe UI 9 and 8 with row heights of 22 and 18. At any other
        /// font size the font and row heights are left alone.
        /// </summary>
        private void b_signalsFontSize_Click(object sender, EventArgs e)
        {
            if (dgv_signals.Font.Size == 9)
            {
                dgv_signals.Font = new Font("Segoe UI", 8f);
                foreach (DataGridViewRow r in dgv_signals.Rows)
                {
                    r.Height = 18;
                }
            }
            else if (dgv_signals.Font.Size == 8)
            {
                dgv_signals.Font = new Font("Segoe UI", 9f);
                foreach (DataGridViewRow r in dgv_signals.Rows)
                {
                    r.Height = 22;
                }
            }
            // The cells follow the grid's font, as its ambient font does on .NET (Mono keeps the style's own font).
            dgv_signals.DefaultCellStyle.Font = dgv_signals.Font;
        }

        /// <summary>
        /// Starts a single discovery thread. A call while one is still running returns at once.
        /// </summary>
        private void DiscoverDevices()
        {
            if (discoverThread != null && discoverThread.IsAlive)
                return;

            // deviceInfo and StopDiscover are reset before the thread starts, so a stop request
            // from an earlier run does not suppress this one.
            deviceInfo = "";
            StopDiscover = false;

            discoverThread = new Thread(DiscoverDevicesThread);

            discoverThread.Start();
        }

        /// <summary>
        /// Runs on the discovery thread. It drops any current connection, clears _discoveredDevices
        /// and starts discovery on _mComm. It then lists the collected devices by gatewayName and
        /// disconnects again.
        /// </summary>
        private void DiscoverDevicesThread()
        {
            if (_mComm.Connected)
            {
                DisconnectFromDevice();
            }

            _discoveredDevices.Clear();

            _mComm.Discover("23");

            // Discovery runs for 500 ms before it is stopped.
            Thread.Sleep(500);

            _mComm.StopDiscover();

            _discoveredDevices = _discoveredDevices.OrderBy(x => x.gatewayName).ToList();

            // StopDiscover set by KillDiscoverThread in the meantime keeps the list box from being
            // filled.
            if (!StopDiscover)
            {
                AddItemInListBox(lb_devices, _discoveredDevices);
            }

            DisconnectFromDevice();
        }

        /// <summary>
        /// Sets StopDiscover first and then aborts the thread, so it can only be called after
        /// DiscoverDevices has created discoverThread.
        /// </summary>
        private void KillDiscoverThread()
        {
            StopDiscover = true;
            discoverThread.Abort();
        }

        /// <summary>
        /// Rejects an edited IP that IPAddress cannot parse or that has zero-padded numbers,
        /// showing a message and keeping focus in the box.
        /// </summary>
        private void tb_configIP_Validating(object sender, CancelEventArgs e)
        {
            IPAddress ip;

            MetroTextBox tb = (MetroTextBox)sender;

            // Mono validates every control on close: an IP the user did not edit stops nothing.
            if (!tb.Modified)
            {
                return;
            }

            if (!IPAddress.TryParse(tb.Text, out ip) || HasPaddingZeros(tb.Text))
            {
                MetroMessageBox.Show(this, Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }

        }

        private bool HasPaddingZeros(string text)
        {
            // Starts by 0
            if (text.StartsWith("0"))
            {
                return true;
            }

            // 0 inside string
            Regex model = new Regex(@"\d+");
            // Each match is one run of digits, so a single "0" octet is allowed and only longer
            // runs with a leading zero are refused.
            Match match = model.Match(text);
            while (match.Success)
            {
                if (match.Value.StartsWith("0") && match.Value.Length != 1)
                {
                    return true;
                }


                match = match.NextMatch();
            }

            return false;
        }


        /// <summary>
        /// Same rules as the IP box, applied to the net mask, only when the text was edited.
        /// </summary>
        private void tb_configNetMask_Validating(object sender, CancelEventArgs e)
        {
            IPAddress ip;
            MetroTextBox tb = (MetroTextBox)sender;

            // Mono validates every control on close: a mask the user did not edit stops nothing.
            if (!tb.Modified)
            {
                return;
            }

            if (!IPAddress.TryParse(tb.Text, out ip) || HasPaddingZeros(tb.Text))
            {
                MetroMessageBox.Show(this, Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Like the other address checks but without the Modified test, so it runs whether or not
        /// the text was edited.
        /// </summary>
        private void tb_configGateway_Validating(object sender, CancelEventArgs e)
        {
            IPAddress ip;
            MetroTextBox tb = (MetroTextBox)sender;
            if (tb.Text == "" || tb.Text == "0.0.0.0")
            {
                // Gateway empty or 0, allowed
            }
            else if (!IPAddress.TryParse(tb.Text, out ip) || HasPaddingZeros(tb.Text))
            {
                MetroMessageBox.Show(this, Resources.message_ipNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }

        }

        /// <summary>
        /// On hover the button turns white and shows the inverted icon for the current Compressed
        /// state.
        /// </summary>
        private void b_shrink_MouseEnter(object sender, EventArgs e)
        {
            b_shrink.BackColor = Color.White;
            if (!Compressed)
            {
                b_shrink.BackgroundImage = Resources.compress_up_invert;
            }
            else
            {
                b_shrink.BackgroundImage = Resources.compress_down_invert;
            }

            b_shrink.BackgroundImageLayout = ImageLayout.Stretch;
        }

        /// <summary>
        /// Restores the corporate colour and the normal icon matching Compressed.
        /// </summary>
        private void b_shrink_MouseLeave(object sender, EventArgs e)
        {
            b_shrink.BackColor = JalvirixOem.CorporativeColor;
            if (!Compressed)
            {
                b_shrink.BackgroundImage = Resources.compress_up;
            }
            else
            {
                b_shrink.BackgroundImage = Resources.compress_down;
            }

            b_shrink.BackgroundImageLayout = ImageLayout.Stretch;
        }

        /// <summary>
        /// Hides the news and wizard controls, closes the wizard form if one is open, and shows the
        /// discover form.
        /// </summary>
        private void link_donwloadProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            l_news.Visible = false;
            wb_news.Visible = false;
            p_news.Visible = false;
            b_wizardNext.Visible = false;

            if (_frmWizard != null)
            {
                _frmWizard.Close();
            }

            LoadDiscoverForm();
        }

        /// <summary>
        /// Builds a new project from the template selected in the wizard: saves the current
        /// project, clears the grid, opens the template and shows the main workspace. _frmWizard
        /// must be set, as it is read before any null check.
        /// </summary>
        private void b_wizardNext_Click(object sender, EventArgs e)
        {

            if (_frmWizard.dgv_templates.SelectedRows.Count > 0)
            {

                // A false result from SaveProject cancels the whole creation and clears the
                // wizard's isCreating.
                if (!SaveProject())
                {

                    _frmWizard.isCreating = false;
                    return;
                }

                if (_mComm != null && _mComm.Connected)
                {
                    DisconnectFromDevice();
                }

                // The template file is the selected row's first cell plus ".tmpl", inside a
                // templates folder next to the running executable. A row reading "basic" gives
                // <exe folder>\templates\basic.tmpl.
                templateProjectPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\templates\" + _frmWizard.dgv_templates.SelectedRows[0].Cells[0].Value.ToString() + ".tmpl";

                // With saveProjectPath cleared, the opened template has no save path.
                saveProjectPath = null;

                // Rows are removed before columns, emptying the grid before OpenProject fills it
                // again.
                while (dgv_signals.Rows.Count > 0)
                {
                    dgv_signals.Rows.RemoveAt(0);
                }

                while (dgv_signals.Columns.Count > 0)
                {
                    dgv_signals.Columns.RemoveAt(0);
                }

                IsNewProject = true;

                Cursor.Current = Cursors.WaitCursor;

                // A failed open clears isCreating and stops before any workspace control is shown.
                if (!OpenProject(templateProjectPath))
                {
                    _frmWizard.isCreating = false;
                    return;
                }

                Cursor.Current = Cursors.Default;

                ct_mainControlTab.Visible = true;
                ms_generalMenu.Visible = true;
                pb_logoJalvirix.Visible = true;
                p_welcomePanel.Visible = false;
                p_welcomePanel2.Visible = false;
                l_connected.Visible = true;
                l_timeClock.Visible = true;
                b_subConnect.Visible = true;
                ts_save.Enabled = true;
                p_connected.Visible = true;
                // NeedSave is set here, but the UpdateNeedSaveStatus call with false below clears
                // it again, strips the tab markers and leaves the caption without the asterisk.
                NeedSave = true;

                // The caption uses the configuration name box plus PROJECT_EXTENSION. A name
                // "Plant1" gives "Plant1." followed by the extension.
                saveFileName = tb_configName.Text + "." + QuameTix.frmMain.PROJECT_EXTENSION;
                SetCaptionText(saveFileName);

                Invalidate();
                b_refresh_Click("", new EventArgs());

                UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, false);

                if (_frmWizard != null)
                {
                    _frmWizard.isCreating = false;
                }
            }
            // Focus returns to the main form even when no template row was selected.
            this.Focus();
        }

        /// <summary>
        /// Same sequence as the wizard's Next button, but with the template path supplied by the
        /// caller and no wait cursor.
        /// </summary>
        private void ForceCreateNewProject(string templateProjectPath)
        {
            if (!SaveProject())
            {
                return;
            }

            if (_mComm != null && _mComm.Connected)
            {
                DisconnectFromDevice();
            }

            saveProjectPath = null;

            while (dgv_signals.Rows.Count > 0)
            {
                dgv_signals.Rows.RemoveAt(0);
            }

            while (dgv_signals.Columns.Count > 0)
            {
                dgv_signals.Columns.RemoveAt(0);
            }

            IsNewProject = true;

            if (!OpenProject(templateProjectPath))
            {
                return;
            }

            ct_mainControlTab.Visible = true;
            ms_generalMenu.Visible = true;
            pb_logoJalvirix.Visible = true;
            p_welcomePanel.Visible = false;
            p_welcomePanel2.Visible = false;
            l_connected.Visible = true;
            l_timeClock.Visible = true;
            b_subConnect.Visible = true;
            ts_save.Enabled = true;
            p_connected.Visible = true;
            NeedSave = true;

            saveFileName = tb_configName.Text + "." + QuameTix.frmMain.PROJECT_EXTENSION;
            SetCaptionText(saveFileName);

            Invalidate();
            b_refresh_Click("", new EventArgs());

            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, false);

            if (_frmWizard != null)
            {
                _frmWizard.isCreating = false;
            }
        }

        /// <summary>
        /// Checks an edited cell with mProject and, when only one column is selected, applies the
        /// new value to every selected row before the edit is committed. Setting e.Cancel keeps the
        /// editor open after a failed check.
        /// </summary>
        private void dgv_signals_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

            // With nothing selected there is no column to propagate to, so the edit is not
            // checked.
            if (dgv_signals.SelectedCells.Count == 0)
            {
                return;
            }

            object formattedValue = e.FormattedValue;

            string msg;
            // The value is first checked against the column actually being edited.
            if (!mProject.ValidateCell(e.ColumnIndex, formattedValue, out msg))
            {
                MetroMessageBox.Show(Application.OpenForms[0], msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // The first selected cell's column is taken as the target for a bulk change.
            int mainColumnIndex = dgv_signals.SelectedCells[0].ColumnIndex;
            List<DataGridViewCell> currentCells = dgv_signals.SelectedCells.Cast<DataGridViewCell>().ToList();

            // A selection spread over several columns is never bulk-edited; the single cell edit
            // proceeds unchecked past this point.
            if (currentCells.Exists(x => x.ColumnIndex != mainColumnIndex))
            {
                return;
            }

            // A true Tag on an options-button cell is treated as a one-time pass: it is reset and
            // this validation does nothing more.
            if (dgv_signals.Rows[e.RowIndex].Cells[mainColumnIndex] is DataGridViewOptionsButtonCell cell)
            {
                if (cell.Tag != null && (bool)cell.Tag)
                {
                    cell.Tag = false;
                    return;
                }
            }
            else if (dgv_signals.Rows[e.RowIndex].Cells[mainColumnIndex] is GroupedComboBoxCell)
            {
                // For grouped combo cells the value written to the rows is what
                // JalvirixBACnet.GetIndexUnitsFromFull returns for the displayed text, while the
                // checks below still use the displayed text.
                formattedValue = JalvirixBACnet.GetIndexUnitsFromFull(e.FormattedValue.ToString());
            }

            // Nothing to apply when both the current and the new value are null, or when their
            // text is equal.
            if (dgv_signals.Rows[e.RowIndex].Cells[mainColumnIndex].FormattedValue == null && e.FormattedValue == null)
            {
                return;
            }

            if (dgv_signals.Rows[e.RowIndex].Cells[mainColumnIndex].FormattedValue != null &&
                dgv_signals.Rows[e.RowIndex].Cells[mainColumnIndex].FormattedValue.ToString() == e.FormattedValue.ToString())
            {

                return;
            }

            // Holding Ctrl commits the edit to this cell alone, without the second check or
            // propagation.
            if ((ModifierKeys & Keys.Control) != 0)
            {
                return; //Ctrl is pressed.
            }

            msg = "";
            // The second check uses the target column, which can differ from the first when the
            // edited cell is not the first selected one.
            if (!mProject.ValidateCell(mainColumnIndex, e.FormattedValue, out msg))
            {
                MetroMessageBox.Show(Application.OpenForms[0], msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // Only internal and external columns are propagated; edits in extra columns stop here.
            if (e.ColumnIndex < mProject.mExternal.GetExternalCols().Count + mProject.mInternal.GetInternalCols().Count)
            {
                ApplyChangesToSelectedRows(dgv_signals.SelectedCells, formattedValue);

                if (mProject.RowModificationPostActions(out msg, (Signals_Tab_Utils)fl_specific_controls.Controls[0]))
                {
                    MetroMessageBox.Show(Application.OpenForms[0], msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

        }

        /// <summary>
        /// Writes formattedValue into each selected cell, checks every touched row with mProject
        /// and recolours it. It syncs rows that pass back into the project's objects, then runs
        /// post-actions once for the whole batch.
        /// </summary>
        private void ApplyChangesToSelectedRows(DataGridViewSelectedCellCollection selectedCells, object formattedValue)
        {
            // Above 200 cells the wait cursor is shown and pending messages are pumped so it
            // appears before the loop.
            if (selectedCells.Count > 200)
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();
            }

            foreach (DataGridViewCell cell in selectedCells)
            {

                // The first cell in a column that refuses multi-change ends the whole batch after
                // marking the tab, so later cells and the post-actions are skipped.
                if (!mProject.ColumnAllowMultiChange(cell.ColumnIndex))
                {
                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
                    return;
                }

                bool returnError = true;

                // Column 0 holds a 1-based configID, turned into a 0-based project index. configID
                // 7 gives row 6.
                int targetRow = Convert.ToInt32(dgv_signals.Rows[cell.RowIndex].Cells[0].Value) - 1;
                // The first selected cell's row is the source that CheckThisValue compares each
                // target row against.
                int sourceRow = Convert.ToInt32(dgv_signals.Rows[selectedCells[0].RowIndex].Cells[0].Value) - 1;

                // CheckThisValue decides per row whether the value is written. A row that refuses
                // it is still checked and recoloured below.
                if (mProject.CheckThisValue(sourceRow, targetRow, cell.ColumnIndex))
                {
                    cell.Value = formattedValue;
                }


                DataGridViewRow newRow = null;
                // An exception from CheckThisRow leaves newRow null, which the next test treats
                // like a failed check.
                try
                {
                    newRow = mProject.CheckThisRow(dgv_signals.Rows[cell.RowIndex], ref returnError, cell.ColumnIndex);
                }
                catch
                {
                }

                // A failed row is painted orange and marked as needing a save, and its values are
                // not copied into the project objects.
                if (!returnError || newRow == null)
                {
                    foreach (DataGridViewCell c in dgv_signals.Rows[cell.RowIndex].Cells)
                    {
                        c.Style.BackColor = Color.FromArgb(255, 163, 110);
                    }

                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
                }
                else
                {
                    // A row that passes has its cells copied into the project object at targetRow,
                    // then takes the colours the project gives for that index.
                    mProject.UpdateObjectsFromRowInfo(dgv_signals.Rows[cell.RowIndex], targetRow);

                    var bColor = mProject.GetRowBackColor(targetRow);
                    foreach (DataGridViewCell c in dgv_signals.Rows[cell.RowIndex].Cells)
                    {
                        c.Style.BackColor = bColor;
                    }
                    var color = mProject.GetRowForeColor(targetRow);
                    foreach (DataGridViewCell c in dgv_signals.Rows[cell.RowIndex].Cells)
                    {
                        c.Style.ForeColor = color;
                    }

                    UpdateSignalsCounter();

                    List<int> cols;
                    // Some columns need others shown. They are made visible and the column
                    // configuration is saved at once.
                    if (mProject.RequireEnableColumns(cell.ColumnIndex, out cols))
                    {
                        foreach (int iCol in cols)
                        {
                            dgv_signals.Columns[iCol].Visible = true;
                        }

                        SaveColumnsConfiguration();
                    }

                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
                }
            }

            // Post-actions run once after the loop rather than per row; with no cells only the
            // signals counter is refreshed.
            if (selectedCells.Count > 0)
            {
                string msg;

                if (mProject.RowModificationPostActions(out msg, (Signals_Tab_Utils)fl_specific_controls.Controls[0]))
                {
                    MetroMessageBox.Show(Application.OpenForms[0], msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                UpdateSignalsCounter();
            }


            Cursor.Current = Cursors.Default;
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the current NeedSave on the tabs and the caption: marks them when the project
        /// needs saving, clears them when not.
        /// </summary>
        private void UpdateNeedSaveStatus(TabPage tab)
        {
            UpdateNeedSaveStatus(tab, NeedSave);
        }

        /// <summary>
        /// With true, adds " *" to the given tab and, the first time only, adds " *" to the caption
        /// before " - " and the application name. With false, strips the marker from every tab,
        /// rebuilds the caption from saveFileName and clears NeedSave.
        /// </summary>
        private void UpdateNeedSaveStatus(TabPage tab, bool saveStatus)
        {
            if (saveStatus)
            {
                // Any "*" already in the tab text prevents a second marker.
                if (!tab.Text.Contains("*"))
                {
                    tab.Text = tab.Text + " *";
                }

                // The caption is changed only on the switch from clean to dirty, so repeated calls
                // do not stack asterisks.
                if (!NeedSave)
                {
                    Text = Text.Replace(" - " + JalvirixOem.ApplicationName, " * - " + JalvirixOem.ApplicationName);
                    Invalidate();
                    Update();
                    NeedSave = true;
                }
            }
            else
            {
                // The marker is removed from all tabs, not just the given one.
                foreach (TabPage t in ct_mainControlTab.TabPages)
                {
                    if (t.Text.Contains("*"))
                    {
                        // Drops the last two characters, the " *" added above: "Signals *" becomes
                        // "Signals".
                        t.Text = t.Text.Substring(0, t.Text.Length - 2);
                    }
                }

                // With no file name yet, the caption is set from an empty name.
                if (saveFileName != null)
                {
                    SetCaptionText(saveFileName);
                }
                else
                {
                    SetCaptionText("");
                }

                Invalidate();
                NeedSave = false;
            }
        }

    }
}
