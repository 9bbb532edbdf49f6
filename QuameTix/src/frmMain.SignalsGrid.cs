/*
 * Handles the signal grid's editing and painting, along with the main form's view switching,
 * saving, export, import and language menu. A value picked in a grid combo box, or produced by a
 * double-click on a button column, is written to every selected cell, but only when the whole
 * selection lies in one column; `mProject.RowModificationPostActions` then runs and may return a
 * message to show. The column header is split in two: `dgv_signals_CellPainting` paints each
 * header cell only in its lower half, and `dgv_signals_Paint` fills the upper half with bands that
 * span the internal and external column groups. Column resizing and scrolling invalidate just that
 * upper half, so the bands are redrawn. The other handlers share `mProject`, `saveProjectPath`,
 * `selected` and the embedded wizard and discover forms.
 */
using QuameTix.Forms.Controls;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmMain : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// The grid reuses one editing control across cells and columns, so each handler is removed
        /// before it is added; this keeps a handler from being attached twice and stops a control
        /// first shown in a custom-drawn column from keeping `DataGridComboBox_DrawItem` when it is
        /// later shown elsewhere. The draw mode is picked per column: owner-drawn with this form's
        /// handler when the project asks for it, variable owner-draw without it for grouped combo
        /// boxes, and normal drawing otherwise.
        /// </summary>
        private void dgv_signals_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox comboBox = e.Control as ComboBox;

            if (comboBox != null)
            {
                // Hooking SelectedIndexChanged on every combo box is what sends a picked value on
                // to the whole selection in `DataGridComboBox_SelectedIndexChanged`.
                comboBox.SelectedIndexChanged -= new EventHandler(DataGridComboBox_SelectedIndexChanged);
                comboBox.SelectedIndexChanged += new EventHandler(DataGridComboBox_SelectedIndexChanged);

                if (mProject.EnableCustomDGVComboBoxDrawItem(dgv_signals.CurrentCell.ColumnIndex))
                {
                    comboBox.DrawMode = DrawMode.OwnerDrawFixed;
                    comboBox.DrawItem -= new DrawItemEventHandler(DataGridComboBox_DrawItem);
                    comboBox.DrawItem += new DrawItemEventHandler(DataGridComboBox_DrawItem);
                    return;
                }
                else if (comboBox.GetType() == typeof(GroupedComboBoxEditingControl))
                {
                    comboBox.DrawMode = DrawMode.OwnerDrawVariable;
                    comboBox.DrawItem -= new DrawItemEventHandler(DataGridComboBox_DrawItem);
                    return;
                }
                else
                {
                    comboBox.DrawMode = DrawMode.Normal;
                    comboBox.DrawItem -= new DrawItemEventHandler(DataGridComboBox_DrawItem);
                }
            }
        }

        /// <summary>
        /// Draws one drop-down item, taking the item text from the current row's "DPT" cell rather
        /// than from the combo box sender. Only the DPT column is drawn here; any other current
        /// column returns at once. Items that contain ".x" are drawn flush left and all others are
        /// shifted right by three spaces, so "5.x" sits at the edge with "5.001" indented beneath
        /// it.
        /// </summary>
        private void DataGridComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)dgv_signals.CurrentRow.Cells["DPT"];

            if (dgv_signals.CurrentCell.ColumnIndex != cell.ColumnIndex)
            {
                return;
            }

            // The background is drawn before the index check, so an empty slot (index -1) is still
            // cleared before the method returns.
            e.DrawBackground();
            string itemText;
            if (e.Index < 0)
            {
                return;
            }

            itemText = cell.Items[e.Index].ToString();
            if (itemText != null)
            {
                Brush brush;
                // Selected items use the highlight text brush so they stay readable on the
                // highlight background drawn by DrawBackground.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    brush = SystemBrushes.HighlightText;
                }
                else
                {
                    brush = SystemBrushes.WindowText;
                }

                if (itemText.Contains(".x"))
                {
                    e.Graphics.DrawString(itemText, dgv_signals.Font, brush, e.Bounds);
                }
                else
                {
                    e.Graphics.DrawString("   " + itemText, dgv_signals.Font, brush, e.Bounds);
                }
            }

        }

        /// <summary>
        /// Writes the picked combo text to every selected cell through
        /// `ApplyChangesToSelectedRows`, then runs the project's post-modification actions. It does
        /// nothing when the sender is not a grid combo editing control, when nothing is selected,
        /// when the selection covers more than one column, or when the edited cell already holds
        /// the picked text.
        /// </summary>
        private void DataGridComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl comboBoxControl = sender as DataGridViewComboBoxEditingControl;
            if (comboBoxControl == null)
            {
                return;
            }

            if (dgv_signals.SelectedCells.Count == 0)
            {
                return; // No cells selected, nothing to do
            }

            // The first selected cell sets the reference column that every other selected cell is
            // compared against.
            int colIndex = dgv_signals.SelectedCells[0].ColumnIndex;

            // Check if all the cells in the selection belong to the same column
            bool allCellsInSameColumn = !dgv_signals.SelectedCells.Cast<DataGridViewCell>().ToList().Exists(x => x.ColumnIndex != colIndex);

            if (!allCellsInSameColumn)
            {
                return; // Cells are from different columns, do nothing
            }

            // Check if the value is the same and return if so 
            if (dgv_signals.Rows[comboBoxControl.EditingControlRowIndex].Cells[colIndex].Value?.ToString() == comboBoxControl.Text)
            {
                return;
            }

            // Above 200 cells the wait cursor is set, and DoEvents lets it show before the long
            // update; smaller selections skip this.
            if (dgv_signals.SelectedCells.Count > 200)
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();
            }

            // All cells belong to the same column, apply the changes
            ApplyChangesToSelectedRows(dgv_signals.SelectedCells, comboBoxControl.Text);

            // Post actions for rows modification
            if (dgv_signals.SelectedCells.Count > 0 && mProject.RowModificationPostActions(out string info, fl_specific_controls.Controls[0] as Signals_Tab_Utils))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], info, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // The cursor is reset on every path past this point, including when no wait cursor was
            // set.
            Cursor.Current = Cursors.Default;
            Application.DoEvents();

            // Rows changed by this edit may now be disabled, so the hide filter is applied again.
            // If that filter hid the current cell's row, CurrentCell becomes null, and it is moved
            // to the first displayed cell so editing can go on.
            if (mProject.HideDisabledRows) // Need to apply the filter again to hide the signals
            {
                ApplyHideDisabledSignals();

                if (dgv_signals.CurrentCell == null)
                {
                    dgv_signals.CurrentCell = dgv_signals.FirstDisplayedCell;
                }
            }
        }

        /// <summary>
        /// On mouse down event save the selection if all selected cells belong to the same column
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgv_signals_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Saves the selection into `selected` only when every selected cell is in the same
            // column. A mixed selection leaves the earlier saved value in place, and any exception
            // is logged and clears it.
            if (dgv_signals.SelectedCells.Count > 0)
            {
                int index = dgv_signals.SelectedCells[0].ColumnIndex;
                try
                {
                    //Check if all cells belong to the same column
                    foreach (DataGridViewCell cell in dgv_signals.SelectedCells)
                    {
                        if (index != cell.ColumnIndex)
                        {
                            // -1 marks a mixed selection; a real column index is never negative,
                            // so it cannot be confused with one.
                            index = -1;
                            break;
                        }
                    }

                    // All cells are in the same column
                    if (index != -1)
                    {
                        selected = dgv_signals.SelectedCells;
                    }
                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError(ex);
                    selected = null;
                }
            }
        }

        /// <summary>
        /// With DHCP checked, the static IP, netmask and gateway boxes are disabled; unchecking
        /// enables them again. Either way the selected tab is marked as needing a save.
        /// </summary>
        private void cb_configDHCP_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_configDHCP.Checked)
            {
                tb_configIP.Enabled = false;
                tb_configNetMask.Enabled = false;
                tb_configGateway.Enabled = false;
            }
            else
            {
                tb_configIP.Enabled = true;
                tb_configNetMask.Enabled = true;
                tb_configGateway.Enabled = true;
            }
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
        }

        /// <summary>
        /// Asks for a target path and returns if the dialog gives an empty one. It then builds the
        /// XBL bytes from the project and connected device; null or empty output shows an error and
        /// hides the status panel. On success the bytes overwrite the chosen file, and the check
        /// label and picture switch to their done state.
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            //Choose file
            string newFileName = "";
            string selectPath = FileUtils.SaveFileDialog("", FileUtils.EDialogFilter.XblFiles, "Save file", true, "config_file");

            if (!string.IsNullOrEmpty(selectPath))
            {
                newFileName = selectPath;
            }
            else
            {
                return;
            }

            byte[] XBLFilebytes = JalvirixXBL.GenerateXBLFile(mProject, connectedDevice);
            if (XBLFilebytes == null || XBLFilebytes.Length == 0)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                p_status.Visible = false;
                return;
            }

            File.WriteAllBytes(newFileName, XBLFilebytes);
            // A new Font is built from the current one, since a Font's style cannot be changed in
            // place.
            l_checkGeneration.Font = new Font(l_checkGeneration.Font, FontStyle.Regular);
            pb_checkGeneration.Visible = true;
        }

        /// <summary>
        /// Returns from the welcome screen to the project view, undoing what the first branch of
        /// `ts_newProject_Click` hides and shows, and re-enables saving and the general menu.
        /// </summary>
        private void b_back_Click(object sender, EventArgs e)
        {
            ct_mainControlTab.Visible = true;

            pb_logoJalvirix.Visible = true;
            p_welcomePanel.Visible = false;
            p_welcomePanel2.Visible = false;
            l_connected.Visible = true;
            b_subConnect.Visible = true;
            ts_save.Enabled = true;
            p_connected.Visible = true;
            ms_generalMenu.Visible = true;
        }

        /// <summary>
        /// Hover swaps the back button image; `b_back_MouseLeave` puts the normal one back.
        /// </summary>
        private void b_back_MouseEnter(object sender, EventArgs e)
        {
            b_back.BackgroundImage = Resources.left_over;
        }

        private void b_back_MouseLeave(object sender, EventArgs e)
        {
            b_back.BackgroundImage = Resources.left;
        }

        /// <summary>
        /// Switches between the project view and the welcome screen. From the project view it hides
        /// the tabs and shows the welcome panels and back button. From the welcome screen it
        /// returns to the project view only if a project path is set. In both cases the news area
        /// is hidden, the wizard Next button is shown and the wizard is loaded.
        /// </summary>
        private void ts_newProject_Click(object sender, EventArgs e)
        {
            if (ct_mainControlTab.Visible)
            {
                ct_mainControlTab.Visible = false;
                pb_logoJalvirix.Visible = false;
                p_welcomePanel.Visible = true;
                p_welcomePanel2.Visible = true;
                l_connected.Visible = false;
                l_timeClock.Visible = false;
                b_subConnect.Visible = true;
                p_connected.Visible = false;

                b_back.Visible = true;

                l_started.Visible = false;
                ms_generalMenu.Visible = false;
            }
            else if (saveProjectPath != "")
            {
                ct_mainControlTab.Visible = true;
                pb_logoJalvirix.Visible = true;
                p_welcomePanel.Visible = false;
                p_welcomePanel2.Visible = false;
                l_connected.Visible = true;
                l_timeClock.Visible = true;
                b_subConnect.Visible = true;
                ts_save.Enabled = true;
                p_connected.Visible = true;
            }

            l_news.Visible = false;
            wb_news.Visible = false;
            p_news.Visible = false;
            b_wizardNext.Visible = true;

            LoadWizardForm();
        }

        /// <summary>
        /// Embeds the wizard as a child control in the right-hand split panel, 50 pixels shorter
        /// than the panel, and anchors it on all sides so it resizes with the panel. A new wizard
        /// is built only when there is none or the old one was disposed; a live wizard is left as
        /// it is, so its handlers are not attached twice.
        /// </summary>
        private void LoadWizardForm()
        {
            if (_frmWizard == null)
            {
                _frmWizard = new frmWizard();
                // The wizard signals through these events: one turns the Next button on or off,
                // and the other creates the project through the same handler as the Next button
                // click.
                _frmWizard.EnableNextButton += EnableNextButton;
                _frmWizard.CreateProject += b_wizardNext_Click;
                _frmWizard.TopLevel = false;
                _frmWizard.Size = new Size(splitContainerMain.Panel2.Size.Width, splitContainerMain.Panel2.Size.Height - 50);
                _frmWizard.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left | AnchorStyles.Right;
                splitContainerMain.Panel2.Controls.Add(_frmWizard);
                _frmWizard.Show();
            }
            else if (_frmWizard.IsDisposed)
            {
                _frmWizard = new frmWizard();
                _frmWizard.EnableNextButton += EnableNextButton;
                _frmWizard.CreateProject += b_wizardNext_Click;
                _frmWizard.TopLevel = false;
                _frmWizard.Size = new Size(splitContainerMain.Panel2.Size.Width, splitContainerMain.Panel2.Size.Height - 50);
                _frmWizard.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left | AnchorStyles.Right;
                splitContainerMain.Panel2.Controls.Add(_frmWizard);
                _frmWizard.Show();
            }
        }

        /// <summary>
        /// Embeds the device discovery form full-size at the panel's top-left corner, creating it
        /// only when it is missing or disposed. Its CreateProject event leads to
        /// `CreateProjectFromDevice`, and it is given the shared communication object `_mComm`.
        /// </summary>
        private void LoadDiscoverForm()
        {
            if (_frmDiscover == null || _frmDiscover.IsDisposed)
            {
                _frmDiscover = new frmDiscover(_mComm);
                _frmDiscover.TopLevel = false;
                _frmDiscover.Size = new Size(splitContainerMain.Panel2.Size.Width, splitContainerMain.Panel2.Size.Height);
                _frmDiscover.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left | AnchorStyles.Right;
                _frmDiscover.CreateProject += CreateProjectFromDevice;
                splitContainerMain.Panel2.Controls.Add(_frmDiscover);
                _frmDiscover.Location = new Point(0, 0);
                _frmDiscover.Show();
            }
        }

        /// <summary>
        /// Builds a project from data sent by the discovery form. The sender's ToString gives the
        /// project file name, and the event args carry a flag and the device's project bytes in
        /// that order. Each call into the form is wrapped in Invoke, which runs it on the UI thread
        /// and waits for it to finish, so `projectLoaded` is set before it is checked.
        /// </summary>
        private void CreateProjectFromDevice(object sender, EventArgs e)
        {
            string fileName = sender.ToString();
            MyEventArgs args = (MyEventArgs)e;
            bool switchedOnFlagIsSet;
            byte[] deviceProject;

            switchedOnFlagIsSet = (bool)args.Args[0];
            deviceProject = (byte[])args.Args[1];

            // The save flag is cleared before loading, so loading the new project does not start
            // from a pending-save state.
            NeedSave = false;

            bool projectLoaded = false;
            Invoke((MethodInvoker)delegate
            {
                projectLoaded = LoadProject(fileName);
            });

            if (!projectLoaded)
            {
                return; //The project failed to load return
            }

            // When the flag is set, the device's XBL data is merged into `mProject` on the calling
            // thread. The result is then saved and reloaded from `saveProjectPath`, so the form
            // shows the merged project.
            if (switchedOnFlagIsSet)
            {
                JalvirixXBL.UpdateProjectInfoFromXBL(deviceProject, ref mProject);
                Invoke((MethodInvoker)delegate
                {
                    SaveConfiguration();
                });

                Invoke((MethodInvoker)delegate
                {
                    LoadProject(saveProjectPath);
                });
            }

            // This final save runs whether or not the device data was merged.
            Invoke((MethodInvoker)delegate
            {
                SaveConfiguration();
            });

            return;
        }

        /// <summary>
        /// WM_PARENTNOTIFY reaches this form when one of its child windows is clicked; if the form
        /// is not focused it activates itself, so a click on a child control brings an inactive
        /// form forward before normal handling goes on.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            int WM_PARENTNOTIFY = 0x0210;
            if (!Focused && m.Msg == WM_PARENTNOTIFY)
            {
                Activate();
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// On entering column 7 with anything other than exactly one cell selected (zero included),
        /// the selection is saved into `selected`.
        /// </summary>
        private void dgv_signals_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 7 && dgv_signals.SelectedCells.Count != 1)
            {
                selected = dgv_signals.SelectedCells;
            }
        }

        /// <summary>
        /// The tooltip is attached to the whole grid rather than to one header, so on entering a
        /// header cell the old text is hidden and removed before that column's ToolTipText is set.
        /// Data cells and the row-header column are ignored.
        /// </summary>
        private void dgv_signals_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1 && e.RowIndex == -1)
            {
                tt_signals.Hide(dgv_signals);
                tt_signals.RemoveAll();
                tt_signals.UseAnimation = false;
                tt_signals.SetToolTip(dgv_signals, dgv_signals.Columns[e.ColumnIndex].ToolTipText);
            }
        }

        /// <summary>
        /// Leaving a header cell hides and clears the tooltip, so it does not carry over into data
        /// cells.
        /// </summary>
        private void dgv_signals_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1 && e.RowIndex == -1)
            {
                tt_signals.Hide(dgv_signals);
                tt_signals.RemoveAll();
            }
        }

        /// <summary>
        /// A double-click on a button-column cell works out a new value from the clicked cell's
        /// value with `mProject.GetButtonValue` and writes it to the whole selection. It applies
        /// the same one-column rule as combo editing, ignores clicks made with Ctrl held (used to
        /// build multi-cell selections), and does nothing when the project's flags are fixed.
        /// </summary>
        private void dgv_signals_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header and row-header double-clicks have a negative index and are skipped here.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {

                if (dgv_signals.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
                {
                    // If no cells are selected, do nothing
                    if (dgv_signals.SelectedCells.Count == 0)
                    {
                        return;
                    }

                    int colIndex = dgv_signals.SelectedCells[0].ColumnIndex;

                    // Check if all the cells in the selection belong to the same column
                    bool allCellsInSameColumn = !dgv_signals.SelectedCells.Cast<DataGridViewCell>()
                                                                             .ToList()
                                                                             .Exists(x => x.ColumnIndex != colIndex);

                    if (!allCellsInSameColumn)
                    {
                        // Cells are from different columns, do nothing
                        return;
                    }

                    if ((Control.ModifierKeys & Keys.Control) != 0)
                    {
                        //We used ctrl key to select multicell and do nothing over the button
                        return;
                    }

                    if (!mProject.IsFixedFlags())
                    {
                        string value = mProject.GetButtonValue(dgv_signals.Rows[e.RowIndex].Cells[e.ColumnIndex].Value, e.ColumnIndex);

                        ApplyChangesToSelectedRows(dgv_signals.SelectedCells, value);

                        // Post actions for rows modification
                        if (mProject.RowModificationPostActions(out string info, fl_specific_controls.Controls[0] as Signals_Tab_Utils))
                        {
                            MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], info, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both menu items only forward to the USB host project methods.
        /// </summary>
        private void ts_import_Click(object sender, EventArgs e)
        {
            LoadProjectFromUSBHost();
        }

        private void ts_exportUSBHost_Click(object sender, EventArgs e)
        {
            ExportUSBHostProject();
        }

        /// <summary>
        /// Saves the project first, forcing a save when no path is set, and stops if saving fails
        /// or leaves no path. It then asks for an export file and writes the combined image built
        /// by `GenerateProjectFileBytes`. A cancelled dialog leaves `fileName` empty, so nothing is
        /// written and the failure message is shown. Any exception from building or writing is
        /// logged, and the failure message is shown.
        /// </summary>
        private void ExportUSBHostProject()
        {
            if (string.IsNullOrEmpty(saveProjectPath))
            {
                NeedSave = true; //Force SaveProject
            }

            if (SaveProject())
            {
                if (saveProjectPath == null)
                {
                    return;
                }

                // The wait cursor is set before the dialog and file work; on the error path it is
                // reset explicitly.
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                //Choose file
                string fileName = "";
                string selectPath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.UsbMapsProject), "Save file", "", true);

                if (!string.IsNullOrEmpty(selectPath))
                {
                    fileName = selectPath;
                }

                bool exportFileResult = false;
                Exception ex = null;

                // Export the projectFile
                if (!string.IsNullOrEmpty(fileName))
                {
                    byte[] allBytes = new byte[] { };
                    try
                    {
                        if (GenerateProjectFileBytes(ref allBytes))
                        {
                            File.WriteAllBytes(fileName, allBytes);
                            exportFileResult = true; //SUCCESSFUL EXPORT
                        }
                    }
                    catch (Exception exception)
                    {
                        ex = exception;
                    }
                }

                // The exception is kept rather than handled in the catch block, so logging and the
                // result flag are set in one place after the try.
                if (!Equals(ex, null))
                {
                    JalvirixLog.WriteError(ex);
                    Cursor.Current = Cursors.Default;
                    exportFileResult = false; // UNSUCCESSFUL EXPORT
                }

                if (exportFileResult)
                {
                    MetroFramework.MetroMessageBox.Show(this, Resources.message_USBExportOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(this, Resources.message_USBExportNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Builds the USB export image in three back-to-back parts: the XBL bytes, a header made by
        /// `ProjectUtils.GenerateProjectZIPHeader`, and the zipped project files. For example, 1000
        /// XBL bytes, a 64-byte header and a 5000-byte archive give 6064 bytes, with the header at
        /// offset 1000 and the archive at 1064. `allBytes` is replaced only after all three parts
        /// are built. Failures show the XBL error message and return false.
        /// </summary>
        private bool GenerateProjectFileBytes(ref byte[] allBytes)
        {
            try
            {
                byte[] XBLFilebytes = JalvirixXBL.GenerateXBLFile(mProject, connectedDevice);
                if (XBLFilebytes == null || XBLFilebytes.Length == 0)
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                byte[] projectZipped = JalvirixXBL.CompressProjectFile(saveProjectPath, saveFileName);
                // The header is built from the compressed bytes, so compression has to run first.
                byte[] ZIPHeader = ProjectUtils.GenerateProjectZIPHeader(mProject, projectZipped);

                allBytes = new byte[XBLFilebytes.Length + ZIPHeader.Length + projectZipped.Length];

                // Copy the XBLFile to allBytes
                Buffer.BlockCopy(XBLFilebytes, 0, allBytes, 0, XBLFilebytes.Length);

                // Copy the MAPS Zip header to allBytes
                Buffer.BlockCopy(ZIPHeader, 0, allBytes, XBLFilebytes.Length, ZIPHeader.Length);

                // Copy the projectZipped to allBytes
                Buffer.BlockCopy(projectZipped, 0, allBytes, XBLFilebytes.Length + ZIPHeader.Length, projectZipped.Length);

                return true;
            }
            catch (Exception ex)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                JalvirixLog.WriteError("Error generating USB ProjectFile: " + ex.Message, 0);


                return false;
            }
        }

        /// <summary>
        /// Open wizard to allow import Excel and KNX files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_import_Click(object sender, EventArgs e)
        {
            // Opens the import dialog modally and, on OK, fills the project from the first grid
            // that has both rows and columns: Excel, then the KNX ESF grid, then the KNX project
            // grid. The last argument to `PopulateProjectFromKNXDataGridView` is true for the ESF
            // grid and false for the project grid.
            frmImport frmExcel = new frmImport(dgv_signals, mProject.GetInternalPrefix(), mProject.GetExternalPrefix(), mProject);
            frmExcel.StartPosition = FormStartPosition.CenterParent;

            if (frmExcel.ShowDialog(this) == DialogResult.OK)
            {
                if (frmExcel.dgv_excel != null && frmExcel.dgv_excel.ColumnCount > 0 && frmExcel.dgv_excel.RowCount > 0) //Excel
                {
                    mProject.PopulateProjectFromDataGridView(frmExcel.dgv_excel, frmExcel.rb_addAtTheEnd.Checked);
                }
                else if (frmExcel.dgv_knxESF != null && frmExcel.dgv_knxESF.ColumnCount > 0 && frmExcel.dgv_knxESF.RowCount > 0)
                {
                    mProject.PopulateProjectFromKNXDataGridView(frmExcel.dgv_knxESF, frmExcel.exportMode, frmExcel.useGPName, frmExcel.useGSName,
                                                                frmExcel.useGAName, frmExcel.useObjectName, frmExcel.separator, true);
                }
                else if (frmExcel.dgv_knxPROJ != null && frmExcel.dgv_knxPROJ.ColumnCount > 0 && frmExcel.dgv_knxPROJ.RowCount > 0)
                {
                    mProject.PopulateProjectFromKNXDataGridView(frmExcel.dgv_knxPROJ, frmExcel.exportMode, frmExcel.useGPName, frmExcel.useGSName,
                                                                frmExcel.useGAName, frmExcel.useObjectName, frmExcel.separator, false);
                }
                else
                {
                    // No filled grid means nothing was imported; this return also skips the focus
                    // call at the end.
                    return;
                }

                // Post actions for rows modification
                if (mProject.RowModificationPostActions(out string info, fl_specific_controls.Controls[0] as Signals_Tab_Utils))
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], info, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // The tab is marked as needing a save only after a successful import and its post
                // actions.
                UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
            }

            dgv_signals.Focus();
        }

        private void ts_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region >> Change Language <<

        /// <summary>
        /// Each language handler passes its culture code to ChangeLanguage, clears the check image
        /// from every item in the language menu and then marks the chosen one. The foreach casts
        /// every drop-down item, so every item in that menu must be a ToolStripMenuItem.
        /// </summary>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("en");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            englishToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        private void españolToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("es");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            españolToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        private void chineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("zh");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            chineseToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        private void rusoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("ru");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            rusoToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        private void francesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("fr");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            francesToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        private void alemanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("de");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            alemanToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        private void polacoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangeLanguage("pl");

            foreach (ToolStripMenuItem ts in languageToolStripMenuItem.DropDownItems)
            {
                ts.Image = null;
            }

            polacoToolStripMenuItem.Image = JalvirixOem.CheckLanguageImage;
        }

        #endregion

        #region >> Floating headers <<

        /// <summary>
        /// A column width change moves the group band edges, so the upper header half is repainted.
        /// </summary>
        private void dgv_signals_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            dgv_signals_Invalidate();
        }

        // Draw the floating group headers over the internal and external signal columns
        private void dgv_signals_Paint(object sender, PaintEventArgs e)
        {
            // The group titles are read each time the grid paints, so a changed tab name shows up
            // on the next repaint.
            string iTabname = mProject.GetInternalTabName();
            string eTabname = mProject.GetExternalTabName();

            // Draw the floating header - ColumnIndex = 0 and RowIndex = -1
            if (dgv_signals.ColumnCount > 0)
            {
                // The internal band starts at the first visible column from index 3 on, so columns
                // 0 to 2 never fall under it. It runs over every visible column up to the number
                // of internal column headers.
                int firstColumnVisibleIndex = GetFirstColumnVisible(3);
                Rectangle r1 = dgv_signals.GetCellDisplayRectangle(firstColumnVisibleIndex, -1, true);

                int width = 0;
                for (int index = firstColumnVisibleIndex + 1; index < mProject.GetInternalColumnHeaders().Count; index++)
                {
                    if (dgv_signals.Columns[index].Visible)
                        width += dgv_signals.GetCellDisplayRectangle(index, -1, true).Width;
                }

                // The rectangle has a top left point that is not at (0,0)
                if (r1.X == 0)
                {
                    r1.X = dgv_signals.RowHeadersWidth;
                }
                // The band is inset by one pixel at the top and right and fills the upper half of
                // the header less 2 pixels. With a 40-pixel header it is 18 pixels tall, starting
                // one pixel down.
                r1.Y += 1;
                r1.Width += width - 1;
                r1.Height = dgv_signals.ColumnHeadersHeight / 2 - 2;

                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);

                StringFormat headerFormat = new StringFormat();
                headerFormat.Alignment = StringAlignment.Center;
                headerFormat.LineAlignment = StringAlignment.Center;
                headerFormat.Trimming = StringTrimming.EllipsisWord;
                headerFormat.FormatFlags = StringFormatFlags.LineLimit;

                e.Graphics.DrawString(iTabname, dgv_signals.ColumnHeadersDefaultCellStyle.Font,
                  new SolidBrush(dgv_signals.ColumnHeadersDefaultCellStyle.ForeColor), r1, headerFormat);

                // The external band is drawn only when the external protocol is neither DUMMY nor
                // MBSROUTER. It starts at the first visible column at or after the internal column
                // count and runs to the last column, or stops two columns short when conversions
                // are enabled.
                if (mProject._externalProtocol != External_Protocol.DUMMY && mProject._externalProtocol != External_Protocol.MBSROUTER)
                {
                    int firstExtendedColumnVisibleIndex = GetFirstColumnVisible(mProject.GetInternalColumnHeaders().Count);
                    r1 = dgv_signals.GetCellDisplayRectangle(firstExtendedColumnVisibleIndex, -1, true);
                    width = 0;
                    int maxCol;
                    if (mProject.ConversionsEnabled())
                    {
                        maxCol = dgv_signals.Columns.Count - 2;
                    }
                    else
                    {
                        maxCol = dgv_signals.Columns.Count;
                    }

                    for (int index = firstExtendedColumnVisibleIndex + 1; index < maxCol; index++)
                    {
                        if (dgv_signals.Columns[index].Visible)
                            width += dgv_signals.GetCellDisplayRectangle(index, -1, true).Width;
                    }
                    r1.Y += 1;
                    r1.Width += width - 1;
                    // Here r1 is a full header cell rectangle, so halving its height gives the
                    // same half-header band height as the internal band.
                    r1.Height = r1.Height / 2 - 2;

                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);

                    headerFormat = new StringFormat();
                    headerFormat.Alignment = StringAlignment.Center;
                    headerFormat.LineAlignment = StringAlignment.Center;
                    headerFormat.Trimming = StringTrimming.EllipsisWord;
                    headerFormat.FormatFlags = StringFormatFlags.LineLimit;

                    e.Graphics.DrawString(eTabname, dgv_signals.ColumnHeadersDefaultCellStyle.Font,
                      new SolidBrush(dgv_signals.ColumnHeadersDefaultCellStyle.ForeColor), r1, headerFormat);
                }

            }
        }

        // Way to check which columns are not hidden
        private int GetFirstColumnVisible(int offset)
        {
            for (int i = offset; i < dgv_signals.ColumnCount; i++)
            {
                if (dgv_signals.Columns[i].Visible)
                {
                    return i;
                }
            }
            return 0;
        }

        private void dgv_signals_Invalidate()
        {
            // Only the top half of the header is invalidated, because that is where the floating
            // bands are drawn; the rest of the grid repaints by itself.
            Rectangle rtHeader = dgv_signals.DisplayRectangle;
            rtHeader.Height = dgv_signals.ColumnHeadersHeight / 2;
            dgv_signals.Invalidate(rtHeader);
        }

        #endregion

        /// <summary>
        /// Scrolling shifts the columns under the bands, so the band area is redrawn.
        /// </summary>
        private void dgv_signals_Scroll(object sender, ScrollEventArgs e)
        {
            dgv_signals_Invalidate();
        }

        /// <summary>
        /// Header cells paint their background and text only in their lower half and set Handled to
        /// stop the default painting, leaving the upper half free for the bands from
        /// `dgv_signals_Paint`. For cells in the internal columns, a right border is added to the
        /// last visible internal column, found by checking that no later internal column is
        /// visible, which marks where the internal group ends.
        /// </summary>
        private void dgv_signals_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Is header - spaces between column groups
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                Rectangle rec = e.CellBounds;
                rec.Y = e.CellBounds.Top + e.CellBounds.Height / 2;
                rec.Height = e.CellBounds.Height / 2;
                e.PaintBackground(rec, true);
                e.PaintContent(rec);
                e.Handled = true;
            }

            // Apply border on the last visible internal column
            bool IsOneColVisible = true;
            // ColumnIndex -1 is the row-header column and is left out; every other column is
            // checked only while it falls within the internal column count.
            if ((e.ColumnIndex != -1) && (e.ColumnIndex < mProject.mInternal.GetInternalCols().Count()))
            {
                for (int Idx = e.ColumnIndex + 1; Idx < mProject.mInternal.GetInternalCols().Count(); Idx++)
                {
                    if (dgv_signals.Columns[Idx].Visible == true)
                    {
                        IsOneColVisible = false;
                        break;
                    }
                }
                if (IsOneColVisible)
                {
                    e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                }
            }
        }

        /// <summary>
        /// On load the form sets the tab order, loads the news feed and the recent project list,
        /// and hides the recent panel when that list does not load. Update then forces an immediate
        /// repaint of any invalidated areas.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            TabOrderManager TabO = new TabOrderManager(this);
            TabO.SetTabOrder();

            LoadRSSFeed();
            if (!LoadRecentProjectList())
            {
                p_moduleRecent.Visible = false;
            }

            Update();
        }
    }
}
