/*
 * Lets the user export the project from up to three tabs: signals to a spreadsheet, the BACnet
 * internal protocol to an EDE file, or a fixed GSDML text to a file. On load, the EDE and GSD tabs
 * are removed unless the project's internal and external prefixes match the values tested there.
 * Each export button handler asks for a save path and skips the export when the dialog returns an
 * empty path. The Excel and EDE handlers store the chosen folder in a shared JalvirixPaths field
 * so the next dialog opens there, then run a generator and show its result. Exceptions are logged
 * and shown with a resource message; the Excel and EDE handlers append the exception text to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Common_classes.Enums;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Common_classes;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using System.Security.Cryptography;
using QuameTix.Protocols.PRT.External;

namespace QuameTix
{
    public partial class frmExport : MetroForm
    {
        /// <summary>
        /// Grid of signals handed unchanged to the Excel generator; this form does not read it
        /// itself.
        /// </summary>
        private DataGridView _signals;
        private string _internalName;
        private string _externalName;
        private String _projectName;
        private JalvirixProject _project;

        /// <summary>
        /// proj must be non-null, since both prefixes are read from it before InitializeComponent
        /// runs; the owner is the main form, so this dialog stays above it.
        /// </summary>
        public frmExport(DataGridView signals, JalvirixProject proj, String projectName)
        {
            Owner = Program.GetMainForm();
            _signals = signals;
            _internalName = proj.GetInternalPrefix();
            _externalName = proj.GetExternalPrefix();
            InitializeComponent();
            _project = proj;
            _projectName = projectName;
            JalvirixAnalytics.TrackScreen(Name);
        }

        #region Load

        private void frmExport_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            // Removing a page hides its button as well, so b_exportEDE can only be clicked when
            // the internal prefix is "BS", and b_exportGSD only when the external prefix is "PN".
            // The Excel tab stays in every case.
            if (_internalName != "BS")
                tc_exportMode.TabPages.Remove(tp_edeBacnet);
            if( _externalName != "PN")
                tc_exportMode.TabPages.Remove(tp_gsdPRT);
        }

        #endregion Load

        # region Excel
        /// <summary>
        /// Returns false and leaves the stored path unchanged when the folder does not exist. On
        /// success, the folder becomes the start folder for later Excel save dialogs.
        /// </summary>
        private static Boolean SetExportDirectoryPath(String directoryPath)
        {
            bool result = false;

            if (Directory.Exists(directoryPath))
            {
                JalvirixPaths._PATH_EXPORTFILE = directoryPath;
                result = true;
            }

            return result;
        }


        private void b_export_Click(object sender, EventArgs e)
        {
            Exception exc = null;
            try
            {
                // Select file path to save the excel file
                string path = FileUtils.SaveFileDialog(JalvirixPaths._PATH_EXPORTFILE, FileUtils.GetFilter(FileUtils.EDialogFilter.Excel), "Save file", "", true);

                // Both conditions must hold: a cancelled dialog (empty path) or a folder that no
                // longer exists ends the click with no export and no message.
                if (!string.IsNullOrEmpty(path) && SetExportDirectoryPath(Path.GetDirectoryName(path)))
                {
                    // Generate excel
                    JalvirixExcel excel = new JalvirixExcel(path, _signals, _project);
                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    // A failure returned through exportError is thrown, so it is reported below
                    // like an exception and the success message is not shown.
                    Common_classes.Enums.Errors.ExcelExportError exportError;
                    if (!excel.Generate(out exportError))
                        throw new Exception(exportError.ToString());

                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_XLSExportedOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                }
                
            }
            catch (Exception ex)
            {
                exc = ex;
            }

            // Errors are handled after the try block so that the log entry, the cursor reset and
            // the message happen in one place. For example, a false result from Generate becomes
            // an exception, and the user sees message_errorXLSExport followed by the error's name.
            if (exc != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorXLSExport, exc);

                Cursor.Current = Cursors.Default;
                MetroMessageBox.Show(this, Properties.Resources.message_errorXLSExport + exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion Excel

        #region EDE
        /// <summary>
        /// Same rule as SetExportDirectoryPath, but it updates the EDE start folder. The EDE
        /// handler goes on with the export whatever this returns.
        /// </summary>
        private static Boolean setEDEDirectoryPath(String directoryPath)
        {
            bool result = false;

            if (Directory.Exists(directoryPath))
            {
                JalvirixPaths._PATH_EDE = directoryPath;
                result = true;
            }

            return result;
        }

        private void b_exportEDE_Click(object sender, EventArgs e)
        {
            Exception exc = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();
                string path = FileUtils.SaveFileDialog(JalvirixPaths._PATH_EDE, FileUtils.GetFilter(FileUtils.EDialogFilter.Excel), "Save file", "", true);

                if (!string.IsNullOrEmpty(path))
                {
                    setEDEDirectoryPath(Path.GetDirectoryName(path));
                    // The cast throws if the internal protocol is not InternalBacNet. The catch
                    // below then reports it as an EDE export error.
                    ExportBacNetEdeFile edeExport = new ExportBacNetEdeFile((InternalBacNet)_project.GetInternalProtocol(), path, _projectName);

                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    string error;

                    // A false result shows only the generator's own error text and writes no log
                    // entry; only exceptions reach the logging branch.
                    if (!edeExport.Generate(out error))
                        MetroMessageBox.Show(Application.OpenForms[0], error, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        Application.DoEvents();

                        MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_EDEExportedOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch(Exception ex)
            {
                exc = ex;
            }

            if(exc != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorEDEExport, exc);

                Cursor.Current = Cursors.Default;
                MetroMessageBox.Show(this, Properties.Resources.message_errorEDEExport + exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region GSD
        /// <summary>
        /// No project data is used here: the embedded resource text is encoded as UTF-8 and written
        /// to the chosen path, replacing any existing file. The dialog starts in the project save
        /// folder, and the chosen folder is not stored.
        /// </summary>
        private void b_exportGSD_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();
                string path = FileUtils.SaveFileDialog(JalvirixPaths._PATH_SAVEPROJECT, FileUtils.EDialogFilter.GSDML, "Save file", true, "GSDML_V2_33_TORRELIO_JalvirixBox", new[] { "xml" });


                if (!string.IsNullOrEmpty(path))
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Protocols.PRT.External.Resources.GSDML_V2_33_TORRELIO_JalvirixBox9_20180523);
                    File.WriteAllBytes(path, bytes);
                    MetroMessageBox.Show(Application.OpenForms[0], Protocols.PRT.External.Resources.message_gsdExportOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, the exception text is only logged and is not added to
                // the message shown.
                Cursor.Current = Cursors.Default;
                JalvirixLog.WriteError("Unable to export GSD file", ex);
                MetroMessageBox.Show(this, Properties.Resources.message_errorGSDExport, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion
  
        /// <summary>
        /// Cancel button pressed
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// KeyPreview is set on the form, so Escape reaches this handler even while a child control
        /// has focus. Escape with any modifier held is ignored.
        /// </summary>
        private void frmExport_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
                b_cancel_Click(null, null);
        }
    }
}
