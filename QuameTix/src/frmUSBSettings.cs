/*
 * Edits the UsbConfig passed in by the caller: Load copies its fields into the check boxes and
 * numeric boxes, Save copies them back and closes with OK, and Cancel or Escape close with Cancel.
 * Escape asks for confirmation only when formModified was set by a change handler hooked up after
 * loading. Export joins generated XBL bytes, a header and the compressed project into one file.
 * Import reads such a file, writes its project part to a temporary path, then lets the user keep
 * it elsewhere or hand it back through ImportPath and ImportProj.
 */
using System;
using System.Windows.Forms;
using System.IO.Compression;
using System.IO;
using MetroFramework.Controls;
using MetroFramework;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using Ookii.Dialogs;
using MetroFramework.Forms;
using System.Linq;
using Newtonsoft.Json;
using CSharpAnalytics;

namespace QuameTix
{
    public partial class frmUSBSettings : MetroForm
    {
        /// <summary>
        /// Set by InputControls_OnChange and cleared again at the end of Load, so values copied in
        /// from Config never count as edits; only the Escape handler reads it.
        /// </summary>
        private bool formModified = false;
        private JalvirixProject _mProject = null;
        /// <summary>
        /// Passed together with _saveFileName to CompressProjectFile when the export bytes are
        /// built.
        /// </summary>
        private string _saveProjectPath = null;
        private string _saveFileName = null;
        private AppMode _appMode;

        private static string PROJECT_EXTENSION = JalvirixOem.ProjectExtension;

        #region Properties
        /// <summary>
        /// SaveChanges writes straight into this object, so the caller sees the new values through
        /// the reference it passed to the constructor.
        /// </summary>
        public UsbConfig Config { get { return _config; } set { _config = value; } }
        private UsbConfig _config = null;
        /// <summary>
        /// Set to true only on the import path where the user declines to save and agrees to
        /// replace the current project; the form then closes with OK.
        /// </summary>
        public bool ImportProj { get { return _importProj; } set { _importProj = value; } }
        private bool _importProj = false;
        public byte[] XblData { get { return _xblData; } set { _xblData = value; } }
        private byte[] _xblData = null;
        /// <summary>
        /// Cleared in Load; after a replace it holds the temporary project path, not the chosen
        /// import file.
        /// </summary>
        public string ImportPath { get { return _importPath; } set { _importPath = value; } }
        private string _importPath = null;
        #endregion

        //Constructor
        public frmUSBSettings(UsbConfig usb, string saveProjectPath, string saveFileName, JalvirixProject proj, AppMode appMode)
        {
            // Owner is assigned before InitializeComponent builds the controls.
            Owner = Program.GetMainForm();

            _appMode = appMode;
            Config = usb;
            _mProject = proj;
            _saveProjectPath = saveProjectPath;
            _saveFileName = saveFileName;

            InitializeComponent();

            // Name is assigned inside InitializeComponent, so this call has to follow it to report
            // that value.
            JalvirixAnalytics.TrackScreen(Name);
        }

        /* 
         * Function: SetCustomTooltips
         * Description: Custom tooltip initialization. Set the tooltip for every control in every tab.
         */
        private void SetCustomTooltips()
        {
            tt_usbHost.SetToolTip(cb_getLogsEnabled, Properties.Resources.tooltip_usb_cb_getLogsEnabled);
            tt_usbHost.SetToolTip(cb_sponsEnabled, Properties.Resources.tooltip_usb_cb_sponsEnabled);
            tt_usbHost.SetToolTip(cb_commsEnabled, Properties.Resources.tooltip_usb_cb_commsEnabled);
            tt_usbHost.SetToolTip(nb_debugLevel, Properties.Resources.tooltip_usb_nb_debugLevel);
            tt_usbHost.SetToolTip(nb_verboseLevel, Properties.Resources.tooltip_usb_nb_verboseLevel);
            tt_usbHost.SetToolTip(cb_getProjEnabled, Properties.Resources.tooltip_usb_cb_getProjEnabled);
            tt_usbHost.SetToolTip(cb_saveProjEnabled, Properties.Resources.tooltip_usb_cb_saveProjEnabled);
            tt_usbHost.SetToolTip(cb_saveFirmEnabled, Properties.Resources.tooltip_usb_cb_saveFirmEnabled);
        }

        /* 
         * Function: InputControls_OnChange
         * Description: Event handler for multiple controls.
         */
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            // Any tracked control change marks the form, which makes Escape ask before discarding.
            formModified = true;
        }

        /* 
         * Function: Export button process
         * Description: Export a project to .MAPSFILE format
         */
        private void b_export_Click(object sender, EventArgs e)
        {
            byte[] allBytes;

            try
            {
                // The wait cursor is set and DoEvents lets the UI repaint before the save dialog
                // opens.
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                // A null or empty path means the dialog was cancelled, and nothing is written.
                var filepath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.UsbMapsProject, null), "Save file", "", true);

                if (!string.IsNullOrEmpty(filepath))
                {
                    // On failure GenerateProjectFileBytes has already shown its own error box, so
                    // the user sees two messages.
                    if (GenerateProjectFileBytes(out allBytes))
                    {
                        File.WriteAllBytes(filepath, allBytes);
                        MetroMessageBox.Show(this, Properties.Resources.message_USBExportOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_USBExportNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception is logged, the cursor is restored and the failure message is
                // shown.
                JalvirixLog.WriteError(ex);
                Cursor.Current = Cursors.Default;
                MetroMessageBox.Show(this, Properties.Resources.message_USBExportNOK, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
        }

        /* 
         * Function: Import button process
         * Description: Import a project from .MAPSFILE format
         */
        private void b_import_Click(object sender, EventArgs e)
        {
            try
            {
                // The chosen path is stored in the public property; a cancelled dialog gives an
                // empty path and nothing happens.
                ImportPath = FileUtils.OpenFileDialog("", FileUtils.EDialogFilter.UsbMapsProject, "Open file");
                if (!string.IsNullOrEmpty(ImportPath))
                {
                    // xblData and projData are replaced by the arrays the helpers return when they
                    // succeed.
                    byte[] xblData = new byte[100];
                    byte[] headerData = new byte[100];
                    byte[] projData = new byte[100];

                    // Each helper rereads the whole file and logs its own failure, so these early
                    // returns leave the form open without a message.
                    if (!GetXBLDataBytes(ImportPath, ref xblData))
                    {
                        return;
                    }

                    if (!GetHeaderDataBytes(ImportPath, ref headerData))
                    {
                        return;
                    }

                    if (!GetProjectDataBytes(ImportPath, ref projData))
                    {
                        return;
                    }                             

                    string tmppath = "";
                    // Writes the project bytes to a temporary file and returns its path through
                    // tmppath.
                    if (!ProjectUtils.SaveProjectFileData(projData, ref tmppath))
                    {
                        return;
                    }

                    DialogResult res_download = DialogResult.Cancel;
                    // On the UI thread Invoke runs the delegate synchronously, so res_download
                    // holds the answer before it is tested.
                    this.Invoke(new Action(() =>
                    {
                        res_download = MetroMessageBox.Show(this, Properties.Resources.message_downloadOKAsk, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }));

                    //Yes, save project
                    if (res_download == DialogResult.Yes)
                    {
                        //Choose path to save project
                        string existspath = "";
                        var filepath = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.ProjectFile, new string[] { PROJECT_EXTENSION }), "Save file", "new_project", true);
                        if(!string.IsNullOrEmpty(filepath))
                        {
                            existspath = filepath;
                        }
                        else
                        {
                            return;
                        }

                        //Move temp null project to this path
                        if (File.Exists(existspath))
                        {
                            // File.Move throws when the destination exists, so any existing file
                            // at the chosen path is deleted first.
                            File.Delete(existspath);
                        }
                        // After this move the form stays open and ImportProj is left unchanged.
                        File.Move(tmppath, existspath);
                    }
                    //No, dont save
                    else if (res_download == DialogResult.No)
                    {
                        //Ask user if he wants to replace current project
                        DialogResult res_replace = DialogResult.Cancel;
                        this.Invoke(new Action(() =>
                        {
                            res_replace = MetroMessageBox.Show(this, Properties.Resources.message_replaceProject, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }));                        

                        //Yes, replace
                        if (res_replace == DialogResult.Yes)
                        {
                            //Display original project
                            ImportPath = tmppath;
                            // The caller receives the temporary file path to open as the project.
                            ImportProj = true;
                        }
                        //No, leave
                        else
                        {
                            return;
                        }

                        // Only the replace path closes the form with OK.
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the dialogs, the extraction helpers and the file delete or
                // move.
                JalvirixLog.WriteError("Unable to import USB Project: " + ex.Message);
                MetroMessageBox.Show(this, Properties.Resources.message_unableImportProject, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Returns true when the whole file can be read; the array argument is left as passed.
        /// </summary>
        private bool GetHeaderDataBytes(string importPath, ref byte[] xblData)
        {
            try
            {
                byte[] bigFile = File.ReadAllBytes(importPath);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetXBLDataBytes: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the entire file and hands it to ExtractXBLDataFromComplete; any exception becomes
        /// a logged false.
        /// </summary>
        private bool GetXBLDataBytes(string importPath, ref byte[] xblData)
        {
            try
            {
                byte[] bigFile = File.ReadAllBytes(importPath);
                xblData = ProjectUtils.ExtractXBLDataFromComplete(bigFile);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetXBLDataBytes: " + ex.Message);
                return false;
            }
        }

        private bool GetProjectDataBytes(string importPath, ref byte[] projectData)
        {
            try
            {
                byte[] bigFile = File.ReadAllBytes(importPath);
                // The whole file and the fixed value 362 are passed to ExtractProjectData.
                projectData = ProjectUtils.ExtractProjectData(bigFile, 362);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to GetProjectDataBytes: " + ex.Message);
                return false;
            }
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Config is untouched here because only SaveChanges writes to it.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // Values are copied into Config before the OK result, so the caller can read them once
            // the dialog returns.
            SaveChanges();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Produces the export layout: XBL bytes, then header, then compressed project, back to
        /// back; on any failure it shows a message, returns false and sets allBytes to an empty
        /// array.
        /// </summary>
        private bool GenerateProjectFileBytes(out byte[] allBytes)
        {
            try
            {
                byte[] XBLbytes = JalvirixXBL.GenerateXBLFile(_mProject);
                // A null XBL result stops the export; the message is owned by the first open form
                // rather than this one.
                if(XBLbytes == null)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    allBytes = new byte[0];
                    return false;
                }

                byte[] compressedbytes = JalvirixXBL.CompressProjectFile(_saveProjectPath, _saveFileName);
                // The header is built from the compressed bytes, so compression must run first.
                byte[] headerbytes = ProjectUtils.GenerateProjectZIPHeader(_mProject, compressedbytes);

                // Offsets follow from the lengths: with 10 XBL bytes, a 4-byte header and 20
                // compressed bytes the array holds 34 bytes, the header starts at 10 and the
                // compressed data at 14.
                allBytes = new byte[XBLbytes.Length + headerbytes.Length + compressedbytes.Length];
                Buffer.BlockCopy(XBLbytes, 0, allBytes, 0, XBLbytes.Length);
                Buffer.BlockCopy(headerbytes, 0, allBytes, XBLbytes.Length, headerbytes.Length);
                Buffer.BlockCopy(compressedbytes, 0, allBytes, XBLbytes.Length + headerbytes.Length, compressedbytes.Length);
                return true;
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableGenerateXBL, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                JalvirixLog.WriteError("Error generating USB ProjectFile: " + ex.Message);
                allBytes = new byte[0];
                return false;
            }
        }

        private void SaveChanges()
        {
            Config.getLogEnabled = cb_getLogsEnabled.Checked;
            Config.getProjEnabled = cb_getProjEnabled.Checked;
            Config.saveProjEnabled = cb_saveProjEnabled.Checked;
            Config.saveFirmEnabled = cb_saveFirmEnabled.Checked;
            Config.sponsEnabled = cb_sponsEnabled.Checked;
            Config.commsEnabled = cb_commsEnabled.Checked;
            // The designer caps both boxes at 255, so the explicit decimal-to-short cast cannot
            // overflow on the high side; a fractional value would be truncated toward zero.
            Config.debugLevel = (short)nb_debugLevel.Value;
            Config.verboseLevel = (short)nb_verboseLevel.Value;
        }

        private void cb_getLogsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the panel disables every control inside it, including the verbose panel.
            if(cb_getLogsEnabled.Checked)
            {
                p_logAdvanced.Enabled = true;
            }
            else
            {
                p_logAdvanced.Enabled = false;
            }
        }

        private void frmUSBSettings_Load(object sender, EventArgs e)
        {
            TabOrderManager _tabOrder = new TabOrderManager(this);
            _tabOrder.SetTabOrder();

            // Setting Checked to its current value raises no CheckedChanged, so the panel state is
            // set explicitly further down as well.
            cb_getLogsEnabled.Checked = Config.getLogEnabled;
            cb_getProjEnabled.Checked = Config.getProjEnabled;
            cb_saveProjEnabled.Checked = Config.saveProjEnabled;
            cb_saveFirmEnabled.Checked = Config.saveFirmEnabled;
            cb_sponsEnabled.Checked = Config.sponsEnabled;
            cb_commsEnabled.Checked = Config.commsEnabled;
            nb_debugLevel.Value = Config.debugLevel;
            nb_verboseLevel.Value = Config.verboseLevel;

            // The verbose box is shown only in SUPPORT and ADMIN modes, but SaveChanges writes its
            // value in every mode, so a hidden loaded value is kept.
            if(_appMode == AppMode.SUPPORT || _appMode == AppMode.ADMIN)
            {
                p_verbose.Visible = true;
            }
            else
            {
                p_verbose.Visible = false;
            }
            
            if (cb_getLogsEnabled.Checked)
            {
                p_logAdvanced.Enabled = true;
            }
            else
            {
                p_logAdvanced.Enabled = false;
            }

            // Cleared so a caller sees an empty path unless an import sets one.
            ImportPath = "";

            SetCustomTooltips();

            //track form changes
            QuameTix.JalvirixUtils.CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);
            // Cleared after the change handlers are attached, so only edits made from now on
            // count.
            formModified = false;
        }

        private void frmUSBSettings_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form gets Escape before the focused control; Escape with
            // any modifier is ignored.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                if (formModified)
                {
                    // OK discards changes and closes with Cancel; Cancel returns and keeps the
                    // form open.
                    if (MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        b_cancel_Click(null, null);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // With no changes, Escape closes at once.
                    b_cancel_Click(null, null);
                }
            }
        }
    }
}
