/*
 * Checks the project's signal table and opens projects from several sources: a saved project file,
 * a V4 project picked in an import dialog, a USB host file split into blocks and rewritten as a
 * new project file, and a path given at startup. Most of the load paths follow one sequence. They
 * offer to save pending changes through SaveProject, drop any device link, empty the signals grid
 * of rows and columns, and build the project. They then reveal the menu, tabs and status controls
 * that the welcome panels had covered. The methods share form state that they read and replace,
 * chiefly saveProjectPath, saveFileName, NeedSave, mProject and _mComm. The new-project and news
 * links switch the start screen between the wizard and the news panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmMain : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Runs three checks in turn and stops at the first failure: a highlighted grid row, the
        /// configuration password, then mProject.CheckProject. A row counts as highlighted when its
        /// first cell has the fixed RGB background tested below. Color equality also compares the
        /// colour's name state, so only a colour built from the same ARGB values matches.
        /// </summary>
        private void b_Check_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgv_signals.Rows)
            {
                if (row.Cells[0].Style.BackColor == Color.FromArgb(255, 163, 110))
                {
                    // Row.Index is zero-based, so the row is reported one higher; for example
                    // index 4 is shown as 5.
                    MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_tableErrorObject + (row.Index + 1).ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    dgv_signals.ClearSelection();
                    row.Selected = true;
                    // Focus is moved to b_signalsFontSize, the same control that receives it at
                    // the normal end of the method.
                    b_signalsFontSize.Focus();
                    return;
                }
            }

            ErrorCheckProject error;
            string strError;

            // The password must be non-empty ASCII. On failure the second main tab and its first
            // configuration sub-tab are selected so that tb_configPwd can take focus, and the
            // project itself is not checked.
            if (!CheckPasswordIntegrity(tb_configPwd.Text))
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_projectPwdNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                ct_mainControlTab.SelectedTab = ct_mainControlTab.TabPages[1];
                ct_configControlTab.SelectedTab = ct_configControlTab.TabPages[0];
                tb_configPwd.Focus();
                return;
            }

            // signalRow starts at -1 and is passed by ref so that CheckProject can report the
            // failing signal. It is read only in the SIGNAL case, where signalRow + 1 is shown and
            // matched against column 0.
            int signalRow = -1;
            if (mProject.CheckProject(ref signalRow, cb_configDHCP.Checked, out error, out strError))
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_ProjectOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                // GENERAL and LICENSE both show strError as returned, and NO_SIGNALS shows a fixed
                // resource text. Any other value shows no message.
                switch (error)
                {
                    case ErrorCheckProject.GENERAL:
                        MetroFramework.MetroMessageBox.Show(this, strError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    case ErrorCheckProject.LICENSE:
                        MetroFramework.MetroMessageBox.Show(this, strError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    case ErrorCheckProject.NO_SIGNALS:
                        MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_projectNoSignals, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    case ErrorCheckProject.SIGNAL:
                        // The message ends with the 1-based signal number; for example a signalRow
                        // of 6 reads "... 7".
                        MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_projectNOK + " " + strError + ". " + Properties.Resources.message_CheckObject + " " + (signalRow + 1), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        dgv_signals.ClearSelection();
                        // Rows are matched by the number stored in their first cell rather than by
                        // position, so the row is found even after a sort has reordered the grid.
                        foreach (DataGridViewRow row in dgv_signals.Rows)
                        {
                            if (Convert.ToInt32(row.Cells[0].Value) == signalRow + 1)
                            {
                                int displayedRows = dgv_signals.DisplayedRowCount(true);
                                int firstRow = dgv_signals.FirstDisplayedScrollingRowIndex;

                                // The window test and the scroll target both treat signalRow as a
                                // position in dgv_signals.Rows. For example, with first displayed
                                // row 20 and 15 rows shown, a signalRow of 10 or 36 scrolls, while
                                // 20 to 35 does not.
                                if (signalRow < firstRow || signalRow > firstRow + displayedRows)
                                {
                                    // DataGridView throws when FirstDisplayedScrollingRowIndex is
                                    // set to a hidden row, so hidden rows are selected without
                                    // scrolling.
                                    if (dgv_signals.Rows[signalRow].Visible)
                                    {
                                        dgv_signals.FirstDisplayedScrollingRowIndex = signalRow;
                                    }
                                }

                                row.Selected = true;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            b_signalsFontSize.Focus();
        }

        /// <summary>
        /// Returns false for an empty string or for text that TypeUtils.IsASCII rejects, and true
        /// otherwise. For example "abc1" passes and "" fails.
        /// </summary>
        private bool CheckPasswordIntegrity(string pwd)
        {
            if (pwd == "")
            {
                return false;
            }
            if (!JalvirixUtils.TypeUtils.IsASCII(pwd))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Custom sort so that numeric cells order by value, which places "10" after "9" instead of
        /// before it; any other pair falls back to string.Compare. Ties are broken by the integer
        /// in column 0. Setting e.Handled makes the grid use SortResult instead of its own
        /// comparison.
        /// </summary>
        private void dgv_signals_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            int x;
            // Both TryParse calls write to the same x, and only their results matter here. Both
            // values are parsed again below; for example "007" and "7" compare equal and go to the
            // tie-break.
            if (int.TryParse(e.CellValue1.ToString(), out x) && int.TryParse(e.CellValue2.ToString(), out x))
            {
                int number1 = int.Parse(e.CellValue1.ToString());
                int number2 = int.Parse(e.CellValue2.ToString());

                e.SortResult = number1.CompareTo(number2);
            }
            else
            {
                string string1 = e.CellValue1.ToString();
                string string2 = e.CellValue2.ToString();

                e.SortResult = string.Compare(string1, string2);
            }

            // Tie-break example: sorting by a name column where two rows both read "Lamp" and hold
            // 3 and 8 in column 0 puts row 3 first. This assumes every row's column 0 holds
            // integer text, because int.Parse throws otherwise.
            if (e.SortResult == 0)
            {
                // When column 0 itself is sorted, a tie has no further key and stays 0.
                if (e.Column.Name != dgv_signals.Columns[0].Name)
                {
                    int number1 = int.Parse(dgv_signals.Rows[e.RowIndex1].Cells[dgv_signals.Columns[0].Name].Value.ToString());
                    int number2 = int.Parse(dgv_signals.Rows[e.RowIndex2].Cells[dgv_signals.Columns[0].Name].Value.ToString());

                    e.SortResult = number1.CompareTo(number2);
                }
            }
            e.Handled = true;
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Called with no path, so LoadProject shows its own file dialog.
            LoadProject();
        }

        private void link_Import_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoadProjectFromV4();
        }

        private void link_ImportUSB_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LoadProjectFromUSBHost();
        }
        
        /// <summary>
        /// Stores the folder in the shared JalvirixPaths._PATH_USBHOST only if it exists, so the
        /// next USB save dialog opens there. Returns whether the path was stored.
        /// </summary>
        private static bool setUsbHostPath(string directoryInfo)
        {
            bool result = false;

            if (Directory.Exists(directoryInfo))
            {
                JalvirixPaths._PATH_USBHOST = directoryInfo;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reads the chosen USB file three times to get its XBL block, its header and its project
        /// data. SaveProjectFileData writes the project data to a file, and saveFilewithoutProject
        /// is then treated as that file's path. With no project open, the file is moved to a
        /// user-chosen path and loaded. With a project open, Yes saves a copy and No can replace
        /// the open project using the XBL block. Any exception is logged and ends in one generic
        /// message.
        /// </summary>
        private void LoadProjectFromUSBHost()
        {
            try
            {
                string usbProjectPath = JalvirixUtils.FileUtils.OpenFileDialog("", JalvirixUtils.FileUtils.EDialogFilter.UsbMapsProject, "Open file", false);

                // File.Exists is false for the empty path returned by a cancelled dialog, so
                // cancelling does nothing.
                if (File.Exists(usbProjectPath))
                {
                    //Get Only XBLData of USBFile we have imported
                    byte[] xblData = new byte[100];
                    // The 100-byte arrays are only starting values: GetXBLDataBytes and
                    // GetProjectDataBytes replace theirs through ref. Each helper logs its own
                    // failure, so these returns are silent.
                    if (!GetXBLDataBytes(usbProjectPath, ref xblData))
                    {
                        return;
                    }

                    //Read header data from ImportedProject
                    byte[] iFileBuf = new byte[100];
                    if (!GetHeaderDataBytes(usbProjectPath, ref iFileBuf))
                    {
                        return;
                    }

                    //Get Project Data from ImportedProject
                    byte[] projectData = new byte[100];
                    if (!GetProjectDataBytes(usbProjectPath, ref projectData))
                    {
                        return;
                    }

                    //Replace ProjectData on XBLData and Save ProjectFile
                    string saveFilewithoutProject = "";
                    if (!JalvirixUtils.ProjectUtils.SaveProjectFileData(projectData, ref saveFilewithoutProject))
                    {
                        return;
                    }

                    //Ask if want to open new project
                    if (saveProjectPath == null)
                    {
                        // A null saveProjectPath is the state LoadProjectFromV4 sets. A failed
                        // LoadProject sets "" instead, which takes the else branch below.
                        string usbPathAddProject = "";
                        string usbHostFilePath = JalvirixUtils.FileUtils.SaveFileDialog(JalvirixPaths._PATH_USBHOST, JalvirixUtils.FileUtils.GetFilter(JalvirixUtils.FileUtils.EDialogFilter.ProjectFile, new[] { PROJECT_EXTENSION }), "Save file", tb_configName.Text);
                        if (!string.IsNullOrEmpty(usbHostFilePath)) usbPathAddProject = usbHostFilePath;
                        else return;

                        setUsbHostPath(Path.GetDirectoryName(usbPathAddProject));

                        // File.Move throws when the destination exists, so a file already at the
                        // chosen path is deleted first.
                        if (File.Exists(usbPathAddProject)) File.Delete(usbPathAddProject);
                        File.Move(saveFilewithoutProject, usbPathAddProject);
                        // LoadProject again offers to save pending changes before it opens the
                        // moved file.
                        LoadProject(usbPathAddProject);

                    }
                    else
                    {
                        // Invoke runs the message box on the form's thread and waits, so res holds
                        // the answer by the time it is tested.
                        DialogResult res = DialogResult.Cancel;
                        Invoke(new Action(() =>
                        {
                            res = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_downloadOKAsk, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }));

                        // The Yes branch moves the generated file to the chosen path and records
                        // it in usbProjectPath, and goes no further; the open project is left as
                        // it is.
                        if (res == DialogResult.Yes)
                        {
                            string usbPathAddProject;
                            string usbHostFilePath = JalvirixUtils.FileUtils.SaveFileDialog(JalvirixPaths._PATH_USBHOST, JalvirixUtils.FileUtils.GetFilter(JalvirixUtils.FileUtils.EDialogFilter.ProjectFile, new[] { PROJECT_EXTENSION }), "Save file", tb_configName.Text);
                            if (!string.IsNullOrEmpty(usbHostFilePath))
                            {
                                usbPathAddProject = usbHostFilePath;
                                // Remembers the chosen folder for the next USB save dialog.
                                setUsbHostPath(Path.GetDirectoryName(usbHostFilePath));
                            }
                            else
                            {
                                return;
                            }

                            if (File.Exists(usbPathAddProject)) File.Delete(usbPathAddProject);
                            File.Move(saveFilewithoutProject, usbPathAddProject);
                            usbProjectPath = usbPathAddProject;
                        }
                        else if (res == DialogResult.No)
                        {

                            // The No branch asks a second Yes/No question, whether the generated
                            // file should replace the open project; answering No there returns.
                            DialogResult replaceAnswer = DialogResult.Cancel;
                            Invoke(new Action(() =>
                            {
                                replaceAnswer = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_replaceProject, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            }));

                            if (replaceAnswer == DialogResult.Yes)
                            {
                                usbProjectPath = saveFilewithoutProject;
                            }
                            else
                            {
                                return;
                            }

                            // ReplaceCurrentProject receives the generated file's path and the XBL
                            // block taken from the USB file at the start.
                            ReplaceCurrentProject(usbProjectPath, xblData);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // This catch covers the whole flow, including dialogs, deletes and moves. Only the
                // exception message is logged, and the user sees a generic resource text.
                JalvirixLog.WriteError("Unable to import USB Project: " + ex.Message);
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_unableImportProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Reads the whole file only to confirm that it can be read. The bytes are discarded and
        /// the ref array stays as passed. Returns true on success, and false after logging a
        /// failure.
        /// </summary>
        private bool GetHeaderDataBytes(string importPath, ref byte[] xblData)
        {
            try
            {
                //Import file
                System.IO.File.ReadAllBytes(importPath);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetXBLDataBytes: " + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Reads the file and replaces xblData with what ExtractXBLDataFromComplete returns. A read
        /// or extraction exception is logged and gives false, leaving xblData unchanged.
        /// </summary>
        private bool GetXBLDataBytes(string importPath, ref byte[] xblData)
        {
            try
            {
                //Import file and get binary data
                byte[] iData = System.IO.File.ReadAllBytes(importPath);

                //Remove XBLData from Project
                xblData = JalvirixUtils.ProjectUtils.ExtractXBLDataFromComplete(iData);

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetXBLDataBytes: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetXBLDataBytes, replacing projectData with the result of
        /// ExtractProjectData on the full file bytes.
        /// </summary>
        private bool GetProjectDataBytes(string importPath, ref byte[] projectData)
        {
            try
            {
                //Import file and get data
                byte[] iData = System.IO.File.ReadAllBytes(importPath);

                //Get ProjectData from Project
                projectData = JalvirixUtils.ProjectUtils.ExtractProjectData(iData, 362);

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetProjectDataBytes: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// An empty loadFixedProject opens a file dialog; a non-empty one must name an existing
        /// file, or an error is shown and false returned. After a path is chosen, the device is
        /// disconnected, the grid emptied and OpenProject run. Returns true only when OpenProject
        /// succeeded and the main UI was shown.
        /// </summary>
        private bool LoadProject(string loadFixedProject = "")
        {
            // Cancelling the save prompt aborts before anything changes, so the current project
            // stays open.
            if (!SaveProject())
            {
                return false;
            }

            // The news browser is disposed before the file dialog below, so even a cancelled open
            // leaves it disposed.
            wb_news.Visible = false;
            wb_news.Dispose();

            // File.Exists is false for an empty string, so isFileExist matters only in the
            // non-empty branch.
            bool isFileExist = File.Exists(loadFixedProject);

            if (!string.IsNullOrEmpty(loadFixedProject))
            {
                if (isFileExist)
                {
                    saveProjectPath = loadFixedProject;
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(this, string.Format(Properties.Resources.message_fileNotExist, loadFixedProject), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            else
            {
                // The filter is built from PROJECT_EXTENSION; for an extension "abc" it reads
                // "Project Files (*.abc)|*.abc".
                CustomOpenFileDialog cofd = new CustomOpenFileDialog
                {
                    FileDlgCaption = JalvirixOem.SelectFileString,
                    FileDlgInitialDirectory = JalvirixPaths._PATH_LOADPROJECT,
                    FileDlgDefaultViewMode = Win32Types.FolderViewMode.List,
                    FileDlgFilter = string.Format("Project Files (*.{0})|*.{0}", PROJECT_EXTENSION)
                };

                var fileFolder = cofd.ShowDialog(this);

                if (fileFolder == DialogResult.OK)
                {
                    saveProjectPath = cofd.MSDialog.FileName;
                }
                else
                {
                    // On cancel the form takes focus back and saveProjectPath keeps its previous
                    // value.
                    Focus();
                    return false;
                }
            }

            // saveFileName keeps only the name part; for example "C:\p\plant.abc" gives
            // "plant.abc".
            FileInfo fileInfo = new FileInfo(saveProjectPath);
            saveFileName = fileInfo.Name;

            // The device link is dropped before the grid is torn down and rebuilt for the new
            // project.
            if (_mComm != null && _mComm.Connected)
            {
                DisconnectFromDevice();
            }
            // Rows are removed first, then columns, leaving an empty grid for OpenProject to
            // rebuild.
            while (dgv_signals.Rows.Count > 0)
            {
                dgv_signals.Rows.RemoveAt(0);
            }
            while (dgv_signals.Columns.Count > 0)
            {
                dgv_signals.Columns.RemoveAt(0);
            }

            // The wait cursor is shown only while OpenProject runs.
            Cursor.Current = Cursors.WaitCursor;
            bool openOK = OpenProject(saveProjectPath);
            Cursor.Current = Cursors.Default;
            // A failed open clears the path to "" and resets NeedSave, so a later SaveProject does
            // not prompt about the failed file.
            if (!openOK)
            {
                saveProjectPath = "";
                NeedSave = false;
                return false;
            }

            ms_generalMenu.Visible = true;
            ct_mainControlTab.Visible = true;
            pb_logoJalvirix.Visible = true;
            p_welcomePanel.Visible = false;
            p_welcomePanel2.Visible = false;
            l_connected.Visible = true;
            l_timeClock.Visible = true;
            b_subConnect.Visible = true;
            ts_save.Enabled = true;
            p_connected.Visible = true;
            // Refreshes the save indicator for the selected tab. The refresh handler is then
            // called directly, with an empty string as sender and blank event args.
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab);
            b_refresh_Click("", new EventArgs());

            return true;
        }

        /// <summary>
        /// With NeedSave false, returns true at once without a prompt. Cancel, or cancelling the
        /// save-path dialog, returns false. Yes saves and No discards the changes, and both clear
        /// NeedSave and return true.
        /// </summary>
        private bool SaveProject()
        {
            if (NeedSave)
            {
                // A null saveProjectPath is concatenated as empty, so the prompt then shows no
                // path.
                DialogResult result = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_projectSave + saveProjectPath + "?", "", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                else if (result == DialogResult.Yes)
                {
                    // A null path means the project was never saved, so the user picks a file
                    // starting in _PATH_SAVEPROJECT, with the configuration name as the default
                    // file name.
                    if (saveProjectPath == null)
                    {
                        string filepath = JalvirixUtils.FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT, JalvirixUtils.FileUtils.GetFilter(JalvirixUtils.FileUtils.EDialogFilter.ProjectFile, new[] { PROJECT_EXTENSION }), "Save file", tb_configName.Text);
                        if (!string.IsNullOrEmpty(filepath))
                        {
                            saveProjectPath = filepath;
                        }
                        else return false;
                    }
                    // SaveConfiguration runs only after saveProjectPath holds a path.
                    SaveConfiguration();
                }
            }
            NeedSave = false;
            return true;
        }

        /// <summary>
        /// Nothing changes until the import dialog returns OK and SaveProject allows it to
        /// continue. The imported project is then built in memory with no file behind it. It is
        /// marked as needing a save, and the window title gets a name made from the configuration
        /// name.
        /// </summary>
        private void LoadProjectFromV4(string loadFixedProject = "")
        {
            using (frmImportV4 importV4 = new frmImportV4())
            {
                if (importV4.ShowDialog() == DialogResult.OK)
                {
                    V4Project proj = importV4.V4Project;

                    if (!SaveProject())
                    {
                        return;
                    }

                    if (_mComm != null && _mComm.Connected)
                    {
                        DisconnectFromDevice();
                    }
                    // Setting the path to null makes the next SaveProject ask for a file instead
                    // of writing over the previously opened one.
                    saveProjectPath = null;
                    while (dgv_signals.Rows.Count > 0)
                    {
                        dgv_signals.Rows.RemoveAt(0);
                    }
                    while (dgv_signals.Columns.Count > 0)
                    {
                        dgv_signals.Columns.RemoveAt(0);
                    }
                    // IsNewProject stays true while OpenProjectFromV4 runs; that method sets it
                    // back to false at the end of its success path.
                    IsNewProject = true;
                    if (!OpenProjectFromV4(proj))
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
                    pb_logoJalvirix.BackgroundImage = JalvirixOem.GetLogo;
                    pb_logoJalvirix.Size = JalvirixOem.GetLogoSize;

                    // The imported project exists only in memory, so it is flagged for saving.
                    NeedSave = true;
                    // For example a configuration name "Plant" gives "Plant.<extension> -
                    // <application name> - <version>" in the title bar.
                    saveFileName = tb_configName.Text + "." + PROJECT_EXTENSION;
                    Text = saveFileName + " - " + JalvirixOem.ApplicationName + " - " + JalvirixUtils.VersioningUtils.GetSWVersion();

                    Invalidate();
                    UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab);
                }
            }
        }

        /// <summary>
        /// Builds the working state for an imported V4 project in a fixed order. First come a fresh
        /// comm object and server, the device-info tab, and the V4 parse into mProject. Next come
        /// the comm event wiring, project options and config forms. Then the signal grid structure,
        /// visible columns and widths are set up, followed by the log, diagnostics and signal
        /// controls. Any failing step returns false, and three of them also show message_v4Invalid.
        /// </summary>
        private bool OpenProjectFromV4(V4Project v4Proj)
        {
            _mComm = new SelroTor.V6CommObject();
            mServer = new JalvirixServer();
            p_status.Visible = false;

            CreateDeviceInfoTab();
            // DisconnectFromDevice runs on the comm object created just above.
            DisconnectFromDevice();

            _discoveredDevices = new List<DiscoveredDevice>();
            // DoEvents lets pending window messages run before the longer import work starts.
            Application.DoEvents();

            if (!ImportV4Project(v4Proj))
            {
                // The first open form is used as the message box owner.
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_v4Invalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // InitializeComms replaces _mComm with a new object whose events are wired to this
            // form.
            InitializeComms();

            rb_connectionUSB.Visible = true;
            rb_connectionIP.Visible = true;
            InitializeProjectOptions();

            DisconnectFromDevice();

            if (!InitializeConfigForms())
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_v4Invalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // The three column lists are empty while InitializeSignalsStructure runs and are
            // emptied again right after it.
            internalColumns = new List<XmlColumn>();
            externalColumns = new List<XmlColumn>();
            extraColumns = new List<XmlColumn>();

            InitializeSignalsStructure();

            internalColumns = new List<XmlColumn>();
            externalColumns = new List<XmlColumn>();
            extraColumns = new List<XmlColumn>();

            SetVisibleColumns();
            if (!SetColumnsWidth())
            {
                return false;
            }

            // The log is created in the system temp folder, using saveFileName and the internal
            // and external tab names taken from mProject.
            mLog = new SelroTorLog(Path.GetTempPath(), saveFileName, mProject.GetInternalTabName(), mProject.GetExternalTabName());
            mServer.FirmwareAvailable += FirmwareAvailable;

            if (!InitializeDiagnosticForms())
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_v4Invalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            InitializeDiagnosticViewer();

            InitializeSignalsControls();
            // The width handler is called directly with a new, unattached column, so its
            // width-dependent work runs once after the grid is built.
            dgv_signals_ColumnWidthChanged(dgv_signals, new DataGridViewColumnEventArgs(new DataGridViewColumn()));

            cb_configLicense_SelectedIndexChanged("", new EventArgs());
            IsNewProject = false;

            // Blocks the UI thread for 100 ms before the final check.
            Thread.Sleep(100);

            // For this compatibility ID the USB option is hidden and disabled, leaving IP as the
            // only connection choice.
            if (mProject.CompatibilityID == CompId.IBOX_MBTCP_DALI_i)
            {
                rb_connectionUSB.Visible = false;
                rb_connectionUSB.Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Creates a new comm object and subscribes this form's handlers to its connection,
        /// transfer-progress, send and receive events. Each call makes a new object, so handlers on
        /// any earlier _mComm do not carry over.
        /// </summary>
        private void InitializeComms()
        {
            _mComm = new SelroTor.V6CommObject();
            _mComm.NewCommMessage += new EventHandler(CommReceived);
            _mComm.ShowConsole += new EventHandler(ShowConsole);
            _mComm.ConnectionStablished += new EventHandler(CommStablishedConnection);
            _mComm.ConnectionRefused += new EventHandler(CommRefusedConnection);
            _mComm.ConnectionLoss += new EventHandler(CommLossConnection);
            _mComm.IncrementSendData += new EventHandler(UpdateTransferPorgressBar);
            _mComm.IncrementReceiveData += new EventHandler(UpdateReceptionProgressBar);
            _mComm.CompleteReceivedOK += new EventHandler(CompleteReceivedOK);
            _mComm.ProjectSentOK += new EventHandler(CompleteSentOK);
            _mComm.ProjectSentNOK += new EventHandler(CompleteSentNOK);
            _mComm.XBLSentOK += new EventHandler(CompleteSentOK);
            _mComm.XBLSentNOK += new EventHandler(CompleteSentNOK);
            // A project alone is a complete file with an empty XBL block; a received XBL updates the open project.
            _mComm.ProjectReceivedOK += (s, e) => CompleteReceivedOK(new byte[8].Concat((byte[])s).ToArray(), e);
            _mComm.ProjectReceivedNOK += new EventHandler(CompleteReceivedNOK);
            _mComm.XBLReceivedOK += new EventHandler(XBLReceivedOK);
            _mComm.XBLReceivedNOK += new EventHandler(CompleteReceivedNOK);
            _mComm.SendSponsStatus += new EventHandler(SendSponsStatus);
            _mComm.AppNameReceived += new EventHandler(AppNameReceived);
        }

        /// <summary>
        /// Parses the V4 project into mProject and then subscribes handlers by protocol pair. Nine
        /// pairs are accepted: BACNET with KNX, Modbus, Modbus_TCP, MBus or ASCI-INT; EIB with
        /// Modbus, Modbus_TCP or ASCII; and MODBUS with KNX. Every accepted pair gets the
        /// grid-refresh, single-signal and need-save handlers. Which auto-enumeration and
        /// stop-refresh handlers are added varies by pair. Any other pair returns false.
        /// </summary>
        private bool ImportV4Project(V4Project v4Proj)
        {
            ProjectParserV4 readerV4 = new ProjectParserV4();
            Project_Error_V4 error;

            try
            {
                SetCaptionText("");
                Invalidate();

                // A parser failure returns false without a message here; OpenProjectFromV4 shows
                // message_v4Invalid for it.
                if (!readerV4.InitializeProjectV4(v4Proj, out error, true))
                {
                    return false;
                }

                mProject = readerV4.mProject;

                // The protocol names are matched exactly and case-sensitively. "MODBUS" as the
                // internal protocol and "Modbus" as the external one are different strings, as are
                // "ASCI-INT" and "ASCII".
                switch (v4Proj.intV4Protocol)
                {
                    case "BACNET":
                        switch (v4Proj.extV4Protocol)
                        {
                            case "KNX":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumKNXColMainHandler += new System.EventHandler(AutoEnumKNXColMainHandler);
                                break;

                            case "Modbus":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                break;

                            case "Modbus_TCP":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                break;

                            case "MBus":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                mProject.StopUpdateSignalsGridView += new System.EventHandler(this.StopUpdateSignalsGridView);
                                break;

                            case "ASCI-INT":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.StopUpdateSignalsGridView += new System.EventHandler(this.StopUpdateSignalsGridView);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                break;

                            default:
                                return false;
                        }
                        break;

                    case "EIB":
                        switch (v4Proj.extV4Protocol)
                        {
                            case "Modbus":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumKNXColMainHandler += new System.EventHandler(AutoEnumKNXColMainHandler);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                break;

                            case "Modbus_TCP":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumKNXColMainHandler += new System.EventHandler(AutoEnumKNXColMainHandler);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                break;

                            case "ASCII":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumKNXColMainHandler += new System.EventHandler(AutoEnumKNXColMainHandler);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                break;

                            default:
                                return false;
                        }
                        break;

                    case "MODBUS":
                        switch (v4Proj.extV4Protocol)
                        {
                            case "KNX":
                                mProject.UpdateSignalsGridView += new System.EventHandler(this.UpdateSignalsGridView);
                                mProject.UpdateThisSignalGridView += new System.EventHandler(this.UpdateThisSignalGridView);
                                mProject.UpdateNeedSave += new System.EventHandler(this.UpdateNeedSave);
                                mProject.AutoEnumColMainHandler += new System.EventHandler(AutoEnumColMainHandler);
                                mProject.AutoEnumKNXColMainHandler += new System.EventHandler(AutoEnumKNXColMainHandler);
                                break;

                            default:
                                return false;
                        }

                        break;

                    default:
                        return false;
                }

                // Connection, header and device controls are filled from the new project in that
                // order. Each failure shows the invalid-project message, with the top-level
                // control as owner.
                if (!SetConnectionControls())
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (!SetHeaderControls())
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                if (!SetIBOXControls())
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                return true;
            }
            catch (Exception Exc)
            {
                // Exceptions are logged with their stack trace and give false, with no message
                // shown here.
                JalvirixLog.WriteError(Properties.Resources.message_error + Exc.Message + "  " + Exc.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Opens the given path directly, with no save prompt, existence check or dialog. If
        /// OpenProject fails, the method returns silently with saveProjectPath and saveFileName
        /// already set to the new path. With autoClose, the form is closed after a successful load.
        /// </summary>
        private void LoadProjectOnInit(string path, bool autoClose)
        {
            saveProjectPath = path;
            saveFileName = Path.GetFileName(saveProjectPath);

            while (dgv_signals.Rows.Count > 0)
            {
                dgv_signals.Rows.RemoveAt(0);
            }

            while (dgv_signals.Columns.Count > 0)
            {
                dgv_signals.Columns.RemoveAt(0);
            }

            if (!OpenProject(saveProjectPath))
            {
                return;
            }

            ms_generalMenu.Visible = true;
            ct_mainControlTab.Visible = true;
            pb_logoJalvirix.Visible = true;
            p_welcomePanel.Visible = false;
            p_welcomePanel2.Visible = false;
            l_connected.Visible = true;
            l_timeClock.Visible = true;
            b_subConnect.Visible = true;
            ts_save.Enabled = true;
            p_connected.Visible = true;
            JalvirixLog.WriteMessage(string.Format("Project {0} successfully Load!", path), ActionKind.Open, ActionType.Project);
            UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab);
            b_refresh_Click("", new EventArgs());

            if (autoClose)
            {
                // NeedSave is cleared before Close, so the just-loaded project is not flagged as
                // unsaved while the form closes.
                NeedSave = false;
                this.Close();
            }
        }

        /// <summary>
        /// Hides and disposes the news content. When a forced template name is set, a project is
        /// created from it straight away and the wizard is skipped; otherwise any discovery form is
        /// closed and the wizard is loaded.
        /// </summary>
        private void link_NewProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            l_news.Visible = false;
            wb_news.Visible = false;
            wb_news.Dispose();
            p_news.Visible = false;

            string compTemplate = JalvirixOem.ForcedTemplate;
            if (compTemplate != null)
            {
                // The template path is the executable's folder plus "templates" and the name; for
                // example an app in "C:\App" gives "C:\App\templates\<name>".
                string projPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\templates\" + compTemplate;
                ForceCreateNewProject(projPath);
                return;
            }

            b_wizardNext.Visible = true;

            if (_frmDiscover != null)
            {
                _frmDiscover.Close();
            }

            LoadWizardForm();
        }

        /// <summary>
        /// The sender carries a boxed bool rather than the control, and the cast throws for
        /// anything else. True enables the wizard's Next button and false disables it.
        /// </summary>
        private void EnableNextButton(object sender, EventArgs e)
        {
            if ((bool)sender)
            {
                b_wizardNext.Enabled = true;
            }
            else
            {
                b_wizardNext.Enabled = false;
            }
        }

        /// <summary>
        /// Switches the start screen back to the news panel: the news label and panel show, the
        /// wizard's Next button hides, and any open wizard or discovery form is closed.
        /// </summary>
        private void link_news_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            l_news.Visible = true;
            p_news.Visible = true;
            b_wizardNext.Visible = false;

            if (_frmWizard != null)
            {
                _frmWizard.Close();
            }
            if (_frmDiscover != null)
            {
                _frmDiscover.Close();
            }
        }
    }
}
