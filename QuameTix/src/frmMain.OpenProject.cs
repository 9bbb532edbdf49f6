/*
 * Opens a project file into the main form by running a fixed chain of setup steps, then reports
 * the open in the action log. OpenProject first replaces the comm and server objects and starts
 * filling the Device Info grid in the background. It then runs project, config, signals, column,
 * log, server and diagnostic-form setup in turn; any step that returns false hides the progress
 * bar and aborts the open with false. The log must exist before the diagnostic forms are built,
 * because the console, internal and external forms take mLog. Those forms must in turn exist
 * before InitializeDiagnosticViewer, which fills _frmDiagnosticSignals from the project's signal
 * rows. Firmware offers raised by the server are shown to the user on the UI thread through
 * FirmwareAvailable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuameTix.Projects;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Forms;
using System.ServiceModel;
using System.Management;
using System.Linq;
using CSharpAnalytics;

namespace QuameTix
{
    public partial class frmMain : MetroForm
    {
        /// <summary>
        /// Menu handler that starts a project load with an empty path argument.
        /// </summary>
        private void ts_load_Click(object sender, EventArgs e)
        {
            LoadProject("");
        }

        /* LOG/SERVER */
        bool InitializeLog()
        {
            // Any exception while building the log is swallowed, so this only reports success or
            // failure and OpenProject aborts on false.
            var reValue = false;
            try
            {
                // The log lives in the temp folder under saveFileName and needs mProject, so it
                // can only run after InitializeProject has succeeded.
                mLog = new SelroTorLog(Path.GetTempPath(), saveFileName, mProject.GetInternalTabName(), mProject.GetExternalTabName());
                reValue = true;
            }
            catch { }
            return reValue;
        }//InitializeLog

        /// <summary>
        /// Subscribes to the server instance created at the start of OpenProject; a failure here is
        /// swallowed and reported as false.
        /// </summary>
        bool InitializeServer()
        {
            bool reValue = false;
            try
            {
                mServer.FirmwareAvailable += FirmwareAvailable;
                reValue = true;
            }
            catch { }
            return reValue;
        }//InitializeServer

        /* MAIN */
        //Opens the project at the given path and initializes the whole form for it.
        public bool OpenProject(string pathProject)
        {
            // Each open builds fresh comm and server objects, replacing the previous project's
            // instances before any step can fail.
            _mComm = new V6CommObject();
            mServer = new JalvirixServer();
            p_status.Visible = false;

            //Holder discovered devices when starting scanning
            _discoveredDevices = new List<DiscoveredDevice>();

            //Display progress loader bar
            mpb_loadProject.Location = new Point(Size.Width / 2 - mpb_loadProject.Size.Width / 2, mpb_loadProject.Location.Y);
            // The bar was just centered horizontally, keeping Y: with a form 1000 wide and a bar
            // 300 wide, X = 500 - 150 = 350.
            mpb_loadProject.Visible = true;
            mpb_loadProject.Step = 10; // 70 coresponds to the 7 steps that will form the loading process
            mpb_loadProject.Maximum = 70; //each of this steps counts for 10
            mpb_loadProject.ProgressBarStyle = ProgressBarStyle.Continuous;
            mpb_loadProject.Value = 0; //restart the count

            //Init DeviceInfo
            cb_signalsHideDisabled.Checked = false;         // Uncheck the enabled signals filter when a new project is loaded
            // Returns at once; the worker's progress handler adds rows on the UI thread, so they
            // appear only when this thread is free to process messages.
            CreateDeviceInfoTabAsync();                     // Populates the "DEVICE INFO" tab in the background

            // Its result is not checked, unlike the guarded steps that follow.
            InitializeComms();

            // From here on, each guarded step that fails hides the bar and returns false; objects
            // already created above are kept.
            if (!InitializeProject(pathProject))
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            rb_connectionUSB.Visible = true;                    // Sets the visibility of the USB option in the radio group
            rb_connectionIP.Visible = true;                    // Sets the visibility of the IP option in the radio group

            // Unchecked step; it runs only after the project has been initialized.
            InitializeProjectOptions();

            //As default in case the previous one was connected
            DisconnectFromDevice();

            // Runs after the device has been disconnected above, so the config forms start from a
            // disconnected state.
            if (!InitializeConfigForms())
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            // Each successful step advances the bar by one Step-sized increment of 10.
            if (!InitializeSignalsStructure())
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            //Set the project defined visible columns and widths
            SetVisibleColumns();
            // Only the width step can abort; SetVisibleColumns has no result to check.
            if (!SetColumnsWidth())
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            // Placed after the project is initialized because it reads the tab names from
            // mProject, and before the diagnostic forms, which are built with mLog.
            if (!InitializeLog())
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            // Hooks FirmwareAvailable onto the new mServer, so offers from the previous server
            // instance no longer reach this form.
            if (!InitializeServer())
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            // Recreates the docked diagnostic forms, including _frmDiagnosticSignals, which the
            // viewer setup below fills.
            if (!InitializeDiagnosticForms())
            {
                mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
                return false;
            }
            mpb_loadProject.Increment(10);

            // The wait cursor is set again before each lengthy step, since Cursor.Current can be
            // reset while the UI updates.
            Cursor.Current = Cursors.WaitCursor;

            // Not guarded: its errors are only logged, so a viewer failure does not stop the open.
            InitializeDiagnosticViewer();

            Cursor.Current = Cursors.WaitCursor;
            InitializeSignalsControls();

            Cursor.Current = Cursors.WaitCursor;
            // Calls the width handler directly with a new, unattached column, so the handler must
            // not rely on e.Column belonging to dgv_signals.
            dgv_signals_ColumnWidthChanged(dgv_signals, new DataGridViewColumnEventArgs(new DataGridViewColumn()));

            // Runs the license selection handler once with string.Empty as sender to apply the
            // current selection to the new project.
            cb_configLicense_SelectedIndexChanged(string.Empty, new EventArgs());

            // Cleared only when every guarded step has succeeded.
            IsNewProject = false;

            // Blocks the UI thread for 100 ms before the bar is hidden.
            Thread.Sleep(100);
            mpb_loadProject.Visible = false; //AFTER LOAD THE PROGRESS BAR GOES AWAY
            mpb_loadProject.Increment(10);

            // Enum.GetName returns null for a value the enum does not define, which concatenates
            // as nothing, e.g. "internal: ".
            JalvirixLog.WriteAction(ActionKind.Open, ActionType.Project, new [] { "project: " + mProject.ProjectName, "internal: " + Enum.GetName(typeof(Internal_Protocol), mProject._internalProtocol), "external: " + Enum.GetName(typeof(External_Protocol), mProject._externalProtocol), "extra: " + Enum.GetName(typeof(Extra_Protocol), mProject.ExtraProtocol) }, Environment.NewLine);

            return true;
        }//OPENPROJECT

        //Asks the user whether to download the firmware offered by the server
        void FirmwareAvailable(object sender, MyEventArgs e)
        {
            // The server passes the offered version as sender and a FirmwareResult as the first
            // argument; either cast throws if it gets another type.
            var serverVersion = (Version)sender;

            var diagres = DialogResult.Cancel;

            var firmResult = (FirmwareResult)e.Args[0];

            // Invoke runs the dialog on the UI thread and blocks the server's raising thread until
            // the user answers and any download finishes, so CancelFWUpdate is set before the
            // event returns.
            Invoke(new Action(() =>
            {
                diagres = new QuameTix.Forms.Modals.frmFirmwareUpdate(firmResult.changelog, serverVersion.ToString()).ShowDialog();
                if (diagres == DialogResult.OK)
                {
                    // On OK the download is attempted synchronously; only a failed download or a
                    // declined dialog sets CancelFWUpdate.
                    if (!mServer.DownloadFirmwareFromServer(serverVersion, firmResult))
                    {
                        // The first open form is used as the owner of the error box.
                        MetroMessageBox.Show(Application.OpenForms[0], Resources.message_fwUpdateError, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        mServer.CancelFWUpdate = true;
                        return;
                    }
                }
                else mServer.CancelFWUpdate = true;
            }));
        }//FRIMWAREAVAILABLE

        //Signal structure initialization
        void InitializeSignalsControls()
        {
            // Drops the previous project's handler, expected at index 0 when more than two
            // controls are present: 2 fixed controls plus an old handler make 3, removing one
            // leaves 2, and adding the new one below restores 3.
            if (fl_specific_controls.Controls.Count > 2) fl_specific_controls.Controls.RemoveAt(0);
            // The project receives a helper wrapping dgv_signals and may return it, another
            // instance, or null to add nothing.
            Signals_Tab_Utils handSigTab = new Signals_Tab_Utils(dgv_signals);
            handSigTab = mProject.GetSpecificSignalsHandlers(handSigTab);
            if (handSigTab != null)
            {
                // Moved to index 0 so the next open removes it with RemoveAt(0).
                fl_specific_controls.Controls.Add(handSigTab);
                fl_specific_controls.Controls.SetChildIndex(handSigTab, 0);
            }

            string result;

            // Assumes the panel has at least one control; if the project returned null, index 0
            // holds whichever control was already first.
            if (fl_specific_controls.Controls[0] is Signals_Tab_Utils)
                if (mProject.RowModificationPostActions(out result, fl_specific_controls.Controls[0] as Signals_Tab_Utils))
                {
                    // A true result means the project produced a message for the user, which is
                    // shown as-is.
                    MetroMessageBox.Show(Application.OpenForms[0], result, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
        }//INITIALIZESIGNALSCONTROLS

        /// <summary>
        /// The grid's columns are laid out as the internal block, then the external block, then the
        /// extra columns up to the end, and each configured list is matched by name only inside its
        /// own block. With 5 internal and 3 external columns, internal names are checked at 0-4,
        /// external at 5-7 and extra from 8 on. An unmatched name changes nothing, and for a
        /// duplicate name the last entry wins.
        /// </summary>
        void SetVisibleColumns()
        {
            // Walks every configured internal column against every internal grid column, so the
            // cost is the product of the two counts.
            for (int i = 0; i < internalColumns.Count; i++)
            {
                for (int j = 0; j < mProject.mInternal.GetInternalCols().Count; j++)
                {
                    if (internalColumns[i].colName == dgv_signals.Columns[j].Name)
                    {
                        dgv_signals.Columns[j].Visible = internalColumns[i].signalsEnabled;
                    }
                }
            }

            for (int i = 0; i < externalColumns.Count; i++)
            {
                // External columns start right after the internal block.
                for (int j = mProject.mInternal.GetInternalCols().Count; j < (mProject.mInternal.GetInternalCols().Count + mProject.mExternal.GetExternalCols().Count); j++)
                {
                    if (externalColumns[i].colName == dgv_signals.Columns[j].Name)
                    {
                        dgv_signals.Columns[j].Visible = externalColumns[i].signalsEnabled;
                    }
                }
            }

            for (int i = 0; i < extraColumns.Count; i++)
            {
                // Extra columns take everything after the internal and external blocks.
                for (int j = mProject.mInternal.GetInternalCols().Count + mProject.mExternal.GetExternalCols().Count; j < dgv_signals.Columns.Count; j++)
                {
                    if (extraColumns[i].colName == dgv_signals.Columns[j].Name)
                    {
                        dgv_signals.Columns[j].Visible = extraColumns[i].signalsEnabled;
                    }
                }
            }
        }//SETVISIBLECOLUMNS

        #region DockingPanel
        /// <summary>
        /// Rebuilds the diagnostic signal grid for the current project. The grid is hidden while it
        /// is filled and shown again only when population succeeds. Any exception is logged and
        /// leaves the grid hidden.
        /// </summary>
        void InitializeDiagnosticViewer()
        {
            try
            {
                _frmDiagnosticSignals.SetDataGridVisible(false);
                // Columns must exist before CreateRow is called for each signal row below.
                _frmDiagnosticSignals.CreateColumns(mProject.GetInternalColumnHeaders(), mProject.GetExternalColumnHeaders(), mProject.GetSpecificColumnHeaders(), mProject.GetListVisibleCols(), mProject._internalProtocol, mProject._externalProtocol, internalColumns, externalColumns, extraColumns);         //DEF:The columns handled in the diag tab, internal cols always on the left, external cols always on the right

                //If any action needs to be performed at init_time
                String failReason;
                // A failing pre-action is logged but does not stop the grid from being filled.
                if (!mProject.PreXBLActions(out failReason))
                {
                    JalvirixLog.WriteError(failReason, 0);
                }

                // Holds the index of the last row actually added, so filtered-out rows do not
                // affect table-border decisions.
                int previousObjectCount = 0;        //To keep track of the actual object count on loop.

                List<DataGridViewRow> rowsSignalsGridView;
                // On failure only the error is logged and the grid stays hidden.
                if (mProject.PopulateSignalsGridView(out rowsSignalsGridView, out string error))
                {
                    foreach (DataGridViewRow row in rowsSignalsGridView)
                    {
                        bool internalW = false;   //internal write
                        bool externalW = false;   //external write


                        // A row is added only if its enabled cell parses as true and the project
                        // reports its object as enabled; sc_number is 1-based, so sc_number 3
                        // checks object index 2. A null cell value throws, and the outer catch
                        // then stops the loop.
                        if (Convert.ToBoolean(row.Cells[(int)COLS_SIGS_SCREEN.cb_enabled].Value.ToString()) && mProject.IsEnabledObject(Convert.ToInt32(row.Cells[(int)COLS_SIGS_SCREEN.sc_number].Value.ToString()) - 1))  //internal index starting by 0
                        {
                            int ObjectCount = Convert.ToInt32(row.Cells[(int)COLS_SIGS_SCREEN.sc_number].Value) - 1;

                            // This tests the raw sc_number, not the 0-based index: sc_number 3
                            // takes this branch with ObjectCount 2.
                            if (Convert.ToInt32(row.Cells[(int)COLS_SIGS_SCREEN.sc_number].Value) > -1)
                            {
                                // Write permissions come from the project's object definitions for
                                // each side separately.
                                internalW = mProject.CheckWriteEnabledInternal(ObjectCount); //check in object
                                externalW = mProject.CheckWriteEnabledExternal(ObjectCount); //check in object

                                // The border decision compares this row's object index with the
                                // previous added row's index; tooltips come from the same object
                                // index.
                                _frmDiagnosticSignals.CreateRow(row, internalW, externalW, mProject.IncludeTableBorder(ObjectCount, previousObjectCount), mProject.GetInternalDiagnosticTooltip(ObjectCount), mProject.GetExternalDiagnosticTooltip(ObjectCount));
                            }
                            else
                            {
                                // Rows failing the number test are added writable on both sides,
                                // without a border or tooltips.
                                _frmDiagnosticSignals.CreateRow(row, true, true, false, null, null);
                            }

                            previousObjectCount = ObjectCount;
                        }
                    }
                    _frmDiagnosticSignals.SetDataGridVisible(true);
                }
                else
                {
                    JalvirixLog.WriteError("Error populateingSignals: " + error, 0);
                }
            }
            catch (Exception error)
            {
                JalvirixLog.WriteError("Error initializing diagnostic viewer: " + error.Message, 0);
            }
        }//INITIALIZEDIAGNOSTICVIEWER
        #endregion

        #region TabDeviceInfo
        //
        // Creates the Device Info spreadsheet in a background task.
        //
        private void CreateDeviceInfoTabAsync()
        {
            // A worker with progress reporting lets rows be built off the UI thread and handed
            // back one at a time.
            var newTask = new BackgroundWorker() { WorkerReportsProgress = true };      //Create simple background task
            newTask.ProgressChanged += createDeviceInfoTabAsync_Progress;               //Create a tunnel for the specialized progress function
            newTask.RunWorkerCompleted += createDeviceInfoTabAsync_Completed;           //Create a tunnel for the specialized completed function
            newTask.DoWork += createDeviceInfoTabAsync_Run;                             //Create a tunnel for the specialized processing function

            // Cleared on the UI thread before the worker starts, so the previous project's rows
            // are gone before any new row arrives.
            dgv_deviceInfo.Rows.Clear();        // Reset the Device Info spreadsheet

            // Returns immediately; rows arrive through the progress handler and selection is
            // cleared in the completed handler.
            newTask.RunWorkerAsync();           // Start the background task
        }//CREATEDEVICEINFORAWAIT

        //
        // BACKGROUND TASK - RUN OF CREATION
        //  Everytime the background task finishes one row, it is reported to the main task by ReportProgress
        private void createDeviceInfoTabAsync_Run(object sender, DoWorkEventArgs e)
        {
            // Local variables
            DataGridViewRow row = new DataGridViewRow();
            // Each field becomes a two-cell row: a resource label and a "-" placeholder value.
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewCell cell2 = new DataGridViewTextBoxCell();
            // The progress percent grows by 5 per row, so the 14 rows report 5, 10, … up to 70.
            int value = 0;

            // Field #1 Device GW Name
            cell.Value = Resources.cell_gwName;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            // The row object is passed as the progress user state; the handler adds that exact
            // instance to the grid.
            BackgroundWorker worker = (BackgroundWorker)sender;
            value = 5;
            worker.ReportProgress(value, row);

            // Field #2 Serial Number
            row = new DataGridViewRow();
            // A fresh row and cells are needed for every report, because the same row instance
            // cannot be added to a grid twice.
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_serialNumber;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #3 App Name
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_appName;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #4 License Number
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_license;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #5 License Comment
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_licenseComment;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #6 FW Version Running on the device
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_appVersion;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #7 File Generation Date
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_cfgFileDate;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #8 MAC address
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_macAddress;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #9 IP address
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_IPAddress;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #10 Network mask
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_netMask;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #11 Gateway
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_gateway;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #12 DHCP
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_dhcp;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #13 Date and Time
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_dateTime;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Field #14 Up Time
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_upTime;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            value += 5;
            worker.ReportProgress(value, row);

            // Set after all 14 rows have been reported.
            e.Result = true;
        }

        //
        // Adds each reported row to the spreadsheet
        //
        private void createDeviceInfoTabAsync_Progress(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread; rows are added in the order they were reported.
            if (e.UserState != null)
            {
                // The user state is always a DataGridViewRow built by the worker.
                var row = (DataGridViewRow)e.UserState; 
                dgv_deviceInfo.Rows.Add(row); 
            }
        }

        //
        // Background task completed
        //
        private void createDeviceInfoTabAsync_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after the reported rows have been posted, so no row starts out selected.
            dgv_deviceInfo.ClearSelection();
        }
        #endregion

        #region DockingPanel
        /// <summary>
        /// Synchronous counterpart of the async builder: the same 14 label and placeholder rows are
        /// added directly, so it must be called on the UI thread.
        /// </summary>
        void CreateDeviceInfoTab()
        {
            // Clearing first keeps the grid at exactly the 14 rows added below.
            dgv_deviceInfo.Rows.Clear();

            // Field #1 Device GW Name
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewCell cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_gwName;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #2 Serial Number
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_serialNumber;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #3 App Name
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_appName;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #4 License Number
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_license;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #5 License Comment
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_licenseComment;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #6 FW Version Running on the device
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_appVersion;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #7 File Generation Date
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_cfgFileDate;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #8 MAC address
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_macAddress;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #9 IP address
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_IPAddress;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #10 Network mask
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_netMask;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #11 Gateway
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_gateway;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #12 DHCP
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_dhcp;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #13 Date and Time
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_dateTime;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Field #14 Up Time
            row = new DataGridViewRow();
            cell = new DataGridViewTextBoxCell();
            cell2 = new DataGridViewTextBoxCell();
            cell.Value = Resources.cell_upTime;
            cell2.Value = "-";
            row.Cells.Add(cell);
            row.Cells.Add(cell2);
            dgv_deviceInfo.Rows.Add(row);

            // Leaves no row selected after filling.
            dgv_deviceInfo.ClearSelection();
        }
        #endregion

        /// <summary>
        /// Recreates the console, internal, external, signals and toolbox forms for the current
        /// project, wires their events to this form's handlers and docks them. It tries the saved
        /// custom layout first and falls back to the default layout. If both layouts fail, or any
        /// exception is thrown, it logs the error, shows the invalid-project message and returns
        /// false.
        /// </summary>
        private bool InitializeDiagnosticForms()
        {
            try
            {
                // Switches the main tab to the config page before the diagnostic panel is rebuilt.
                ct_mainControlTab.SelectedTab = tp_configTab;

                //Panel tools initialization and configuration
                if (_frmDiagnosticConsole != null)
                    _frmDiagnosticConsole.Close();
                // The previous forms are released before new ones replace the fields; the console
                // is closed rather than disposed.
                if (_frmDiagnosticExternal != null)
                    _frmDiagnosticExternal.Dispose();
                if (_frmDiagnosticInternal != null)
                    _frmDiagnosticInternal.Dispose();
                if (_frmDiagnosticSignals != null)
                    _frmDiagnosticSignals.Dispose();

                Cursor.Current = Cursors.WaitCursor;

                // The toolbox form from the previous project is released the same way.
                if (_frmDiagnosticBox != null)
                    _frmDiagnosticBox.Dispose();

                Cursor.Current = Cursors.WaitCursor;

#region diagnostics band
                //Create Console
                _frmDiagnosticConsole = new frmDiagnosticConsole(mLog);
                // Console input and the toolbox's SendCommandRequest both end in
                // ConsoleCommandRequest.
                _frmDiagnosticConsole.SendInfoCallback += ConsoleCommandRequest;
                _frmDiagnosticConsole.AutoScroll = true;
                // The console is the only top-level form here; the others are non-top-level so
                // they can be hosted in the dock panel.
                _frmDiagnosticConsole.TopLevel = true;
                _frmDiagnosticConsole.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;

                //Create Content of Internal Tab
                _frmDiagnosticInternal = new frmDiagnosticInternal(mLog);
                _frmDiagnosticInternal.AutoScroll = true;
                _frmDiagnosticInternal.TopLevel = false;
                // The title comes from the project, e.g. a name "X" gives "X Viewer".
                _frmDiagnosticInternal.Text = mProject.GetDiagnosticInternalName() + " Viewer";
                _frmDiagnosticInternal.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;

                // Prefixed commands from the internal viewer go to their own internal handler.
                _frmDiagnosticInternal.SendCommandRequestWithPrefix += InternalCommandRequestWithPrefix;

                //Create Content of External Tab
                _frmDiagnosticExternal = new frmDiagnosticExternal(mLog);
                _frmDiagnosticExternal.AutoScroll = true;
                _frmDiagnosticExternal.TopLevel = false;
                _frmDiagnosticExternal.Text = mProject.GetDiagnosticExternalName() + " Viewer";
                _frmDiagnosticExternal.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;

                // Prefixed commands from the external viewer go to their own external handler.
                _frmDiagnosticExternal.SendCommandRequestWithPrefix += ExternalCommandRequestWithPrefix;

                //Create Signal Viewer
                _frmDiagnosticSignals = new frmDiagnosticSignals();
                // The signal viewer's value edits, refresh requests and column visibility changes
                // are handled by this form.
                _frmDiagnosticSignals.SendUpdateValue += ModifyValueRequest;
                _frmDiagnosticSignals.SendAskingValues += UpdateAllValuesRequest;
                _frmDiagnosticSignals.SendSingleAskingValue += UpdateSingleValueRequest;
                _frmDiagnosticSignals.UpdateVisibleDiagCols += UpdateVisibleDiagCols;
                _frmDiagnosticSignals.AutoScroll = true;
                _frmDiagnosticSignals.TopLevel = false;
                _frmDiagnosticSignals.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;

                //Create BOXOptions
                _frmDiagnosticBox = new frmDiagnosticBox();
                // Toolbox actions such as console logging, admin and support modes, layout changes
                // and hardware tests are wired to handlers on this form.
                _frmDiagnosticBox.EnableConsoleLogs += EnableConsoleLogs;
                _frmDiagnosticBox.DisableConsoleLogs += DisableConsoleLogs;
                _frmDiagnosticBox.EnableDisableAdminMode += AdminModeRequest;
                _frmDiagnosticBox.EnableSupportMode += SupportModeRequest;
                _frmDiagnosticBox.SendCommandRequest += ConsoleCommandRequest;
                _frmDiagnosticBox.SetDiagnosticLayout += SetDiagnosticLayout;
                _frmDiagnosticBox.SendCommandRequestWithPrefix += ConsoleCommandRequestWithPrefix;
                _frmDiagnosticBox.PerformHardwareTest += PerformHardwareTest;
                _frmDiagnosticBox.TopLevel = false;
                _frmDiagnosticBox.Text = "ToolBox";
                _frmDiagnosticBox.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;

                //Theme for consistency tab
                var theme = new WeifenLuo.WinFormsUI.Docking.VS2012LightTheme();
                // The dock panel gets the light theme before any layout is loaded.
                p_diagnostic.Theme = theme;

                //Panel Layout binding with the descriptor file.
                var deserializeDockContent = new WeifenLuo.WinFormsUI.Docking.DeserializeDockContent(GetContentFromPersistString);
                // The layout is loaded after all forms are created, because the deserializer
                // callback maps each saved persist string back to one of these new instances.
                bool lbsuccess = false;
                lbsuccess = LoadCustomLayout(deserializeDockContent, saveFileName);

                if (!lbsuccess)
                {
                    // Documents from a partly applied custom layout are closed before the default
                    // layout is loaded.
                    CloseAllDocuments();
                    lbsuccess = LoadDefaultLayout();

                    if (!lbsuccess)
                    {
                        // Both layouts failed, so the project is reported as invalid and the open
                        // is aborted.
                        JalvirixLog.WriteError("Error initializing diagnostic forms", 0);
                        MetroMessageBox.Show(this, Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                }

                // Applied after the layout is loaded, once the console form has been placed.
                _frmDiagnosticConsole.RightToLeftLayout = true;
                p_diagnostic.ResumeLayout(true, true);
                #endregion
                return true;
            }
            catch (Exception e)
            {
                // Any exception during setup is treated like a layout failure: it is logged, the
                // invalid-project message is shown and false is returned.
                JalvirixLog.WriteError("Error initializing diagnostic forms", e);
                MetroMessageBox.Show(this, Resources.message_errorInvalidProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }//INITIALIZEDIAGNOSTICFORMS
    }//CLASS_fRMMAIN
}//NAMESPACE_QUAMETIX
