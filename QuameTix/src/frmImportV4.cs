/*
 * Lets the user pick a folder, tries to load it as a Linkbox V4 project and shows its details, so
 * a caller can take the project through V4Project once the dialog closes with OK. Each browse
 * first hides the details panel and disables save, and only a project that passes the V6 support
 * check turns save back on. Escape with no modifiers closes the dialog as a cancel.
 */
#region USING DIRECTIVES

using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Ookii.Dialogs;
using System.Drawing;


using PTH = QuameTix.JalvirixPaths;

#endregion

namespace QuameTix
{
    public partial class frmImportV4 : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Replaced with a new object on every confirmed folder pick, before validation, so after a
        /// failed load it is not null but holds whatever the loader left in it.
        /// </summary>
        private V4Project _v4Proj;
        public V4Project V4Project => _v4Proj;

        #region INITIALIZERS

        public frmImportV4()
        {
            // Form owner
            this.Owner = Program.GetMainForm(null);
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        #endregion

        #region EVENTS

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void b_browse_Click(object sender, EventArgs e)
        {
            // Reset first so that a cancelled dialog or an invalid folder leaves no stale details
            // on screen and no enabled save.
            p_projInfo.Visible = false;
            b_save.Enabled = false;

            string projectFolder;
            using (Ookii.Dialogs.VistaFolderBrowserDialog folderDialog = new VistaFolderBrowserDialog())
            {
                folderDialog.SelectedPath = PTH._PATH_V4FOLDER;

                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                {
                    projectFolder = folderDialog.SelectedPath;
                    // Only a confirmed pick becomes the next start folder; cancelling keeps the
                    // old one.
                    PTH._PATH_V4FOLDER = projectFolder;
                }
                else
                    return;
            }

            // Try load Linkbox V4 project
            _v4Proj = new V4Project();
            // Passed by ref, so the loader may fill or replace the object held in _v4Proj.
            bool v4Found = JalvirixV4.LoadV4ProjectFromPath(ref _v4Proj, projectFolder);

            if (!v4Found)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0],
                "This is not a valid Linkbox Project folder!", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                p_projInfo.Visible = false;
                return;
            }

            // Valid Linkbox V4 project
            LoadV4ProjectInformation(_v4Proj);

            p_projInfo.Visible = true;
        }

        private void LoadV4ProjectInformation(V4Project newV4Proj)
        {
            try
            {
                l_projName.Text = newV4Proj.folderName;
                l_intProt.Text = newV4Proj.intV4Protocol;
                l_extProt.Text = newV4Proj.extV4Protocol;

                l_sent.Text = newV4Proj.sentDate;
                l_modified.Text = newV4Proj.modifiedDate;
                l_linkboxVer.Text = newV4Proj.linkBoxVersion;
                l_desc.Text = newV4Proj.projectName;

                // This is the only place save is enabled, so an OK result is reachable only for a
                // supported project.
                if (JalvirixV4.IsV6Supported(newV4Proj))
                {
                    l_mapsSupport.ForeColor = Color.Black;
                    l_mapsSupport.FontWeight = MetroFramework.MetroLabelWeight.Bold;
                    l_mapsSupport.Text = "SUPPORTED PROJECT";
                    b_save.Enabled = true;
                }
                else
                {
                    l_mapsSupport.ForeColor = Color.Red;
                    l_mapsSupport.FontWeight = MetroFramework.MetroLabelWeight.Bold;
                    l_mapsSupport.Text = "NOT SUPPORTED PROJECT";
                    b_save.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // On an exception save stays disabled from the browse reset, but the panel is
                // still shown with whatever labels were already set.
                JalvirixLog.WriteError(ex);
            }
        }
        
        private void b_v4Projects_Click(object sender, EventArgs e)
        {
            using (frmV4Information frmV4 = new frmV4Information())
            {
                frmV4.ShowDialog();
            }
        }

        private void frmImportV4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                // The cancel handler ignores its arguments, so passing nulls is enough.
                b_cancel_Click(null, null);
            }
        }

        #endregion
    }
}
