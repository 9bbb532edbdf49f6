using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MetroFramework.Forms;

namespace QuameTix
{
    /// <summary>
    /// New project wizard, shown inside frmMain's start panel. It lists the project templates
    /// (templates\&lt;name&gt;.tmpl beside the executable) with the protocols each one joins. The
    /// first cell of the selected row is the template name that frmMain opens.
    /// </summary>
    public partial class frmWizard : MetroForm
    {
        public const string TEMPLATE_EXTENSION = ".tmpl";

        /// <summary>
        /// Raised with a boxed bool as sender: true when a template is selected, so the main
        /// form's Next button can be used.
        /// </summary>
        public event EventHandler EnableNextButton;

        /// <summary>
        /// Raised when the user double-clicks a template, as a click on Next.
        /// </summary>
        public event EventHandler CreateProject;

        /// <summary>
        /// True while a project is being created from the wizard. frmMain clears it when the
        /// creation ends, so a second double-click meanwhile is ignored.
        /// </summary>
        public bool isCreating;

        public frmWizard()
        {
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        /// <summary>
        /// Folder of the templates: "templates" beside the executable (the application's base
        /// folder, which is also where the build copies them for the tests).
        /// </summary>
        public static string TemplatesFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates"); }
        }

        private void frmWizard_Load(object sender, EventArgs e)
        {
            LoadTemplates();
        }

        /// <summary>
        /// Fills the grid with one row per template file, sorted by the protocols. Files that
        /// are not project files are left out.
        /// </summary>
        private void LoadTemplates()
        {
            dgv_templates.Rows.Clear();

            if (!Directory.Exists(TemplatesFolder))
            {
                JalvirixLog.WriteWarning("Templates folder not found: " + TemplatesFolder);
                RaiseEnableNextButton();
                return;
            }

            List<string[]> rows = new List<string[]>();
            foreach (string file in Directory.GetFiles(TemplatesFolder, "*" + TEMPLATE_EXTENSION))
            {
                string internalProtocol;
                string externalProtocol;
                string description;
                if (ReadTemplateInfo(file, out internalProtocol, out externalProtocol, out description))
                {
                    rows.Add(new string[] { Path.GetFileNameWithoutExtension(file), internalProtocol, externalProtocol, description });
                }
            }

            rows.Sort((a, b) =>
            {
                int res = string.Compare(a[1], b[1], StringComparison.OrdinalIgnoreCase);
                return res != 0 ? res : string.Compare(a[2], b[2], StringComparison.OrdinalIgnoreCase);
            });

            foreach (string[] row in rows)
            {
                dgv_templates.Rows.Add(row);
            }

            dgv_templates.ClearSelection();
            RaiseEnableNextButton();
        }

        /// <summary>
        /// Reads the protocol names and description from the Project element of a template.
        /// </summary>
        private static bool ReadTemplateInfo(string file, out string internalProtocol, out string externalProtocol, out string description)
        {
            internalProtocol = "";
            externalProtocol = "";
            description = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);
                XmlElement project = doc.DocumentElement;
                if (project == null || project.Name != "Project")
                {
                    return false;
                }
                internalProtocol = project.GetAttribute("InternalProtocol");
                externalProtocol = project.GetAttribute("ExternalProtocol");
                description = project.GetAttribute("ProjectDescription");
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Invalid template " + file, ex);
                return false;
            }
        }

        private void RaiseEnableNextButton()
        {
            EnableNextButton?.Invoke(dgv_templates.SelectedRows.Count > 0, EventArgs.Empty);
        }

        private void dgv_templates_SelectionChanged(object sender, EventArgs e)
        {
            RaiseEnableNextButton();
        }

        private void dgv_templates_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The header row has index -1.
            if (e.RowIndex < 0 || isCreating)
            {
                return;
            }

            dgv_templates.Rows[e.RowIndex].Selected = true;
            isCreating = true;
            if (CreateProject != null)
            {
                CreateProject(this, EventArgs.Empty);
            }
            else
            {
                isCreating = false;
            }
        }
    }
}
