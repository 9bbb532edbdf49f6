#region Using section

// System always first
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

// Libraries next
using QuameTix.JalvirixUtils;
using MetroFramework;

// projects
using QuameTix.Properties;

#endregion

namespace QuameTix
{
    #region Class frmTemplateExplorer

    /// <summary>
    /// Form to display and download templates and manufacturers from the remote server.
    /// </summary>
    public class frmTemplateExplorer : MetroFramework.Forms.MetroForm
    {
        #region Attributes

        Internal_Protocol _intProtocol;
        External_Protocol _extProtocol;

        TemplateServer _tempServer;
        List<ManufacturerResult> _allManufctList;
        List<TemplateResult> _allTemplatesList;

        #endregion

        #region Properties

        public string FilePath { get; set; }

        #endregion

        #region Constructor

        public frmTemplateExplorer(Internal_Protocol intProtocol, External_Protocol extProtocol)
        {
            _intProtocol = intProtocol;
            _extProtocol = extProtocol;
            _tempServer = new TemplateServer(_intProtocol, _extProtocol);

            InitializeComponent();
        }

        #endregion

        #region Other methods

        void SetCustomTooltips()
        {
            // Tooltips are attached here rather than in the designer code, and their texts come
            // from the project resources; Load calls this once, after the tab order is set.
            tt_mbmTemplates.SetToolTip(b_save,              Properties.Resources.tooltip_tmplt_b_save);
            tt_mbmTemplates.SetToolTip(b_cancel,            Properties.Resources.tooltip_b_cancel);
            tt_mbmTemplates.SetToolTip(b_exportToFile,      Properties.Resources.tooltip_tmplt_b_exportToFile);
        }

        #endregion

        #region Event handlers

        private void frmTemplateExplorer_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
            SetCustomTooltips();

            ServerError errManufc, errTemplates;

            // These empty lists are replaced straight away by the server results on the next two
            // lines.
            _allManufctList = new List<ManufacturerResult>();
            _allTemplatesList = new List<TemplateResult>();

            // Both queries run before either error is checked, so a failed manufacturer query
            // still lets the template query run.
            _allManufctList = _tempServer.GetManufacturersList(out errManufc);
            _allTemplatesList = _tempServer.GetTemplatesList(out errTemplates);

            // Error handling
            if ((errManufc != ServerError.NO_ERROR) || (errTemplates != ServerError.NO_ERROR))
            {
                string outputMsg = "";
                // Only the template error picks the message. If only the manufacturer query
                // failed, errTemplates is NO_ERROR, which falls to default and shows the
                // connection-error text.
                switch (errTemplates)
                {
                    case ServerError.ERROR_NOTFOUND:
                        outputMsg = Properties.Resources.mbmTemplatesServer_notFound;
                        break;
                    case ServerError.ERROR_CONNECTING:
                    default:
                        outputMsg = Properties.Resources.mbmTemplatesServer_errorConn;
                        break;
                }

                if (String.IsNullOrEmpty(outputMsg) == false)
                    MetroMessageBox.Show(Application.OpenForms[0], outputMsg, "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // On any error the form closes with Cancel, and the return skips filling the
                // controls, so the lists are never shown.
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            // And the manufacturers combobox too.
            foreach (ManufacturerResult mfnctr in _allManufctList)
            {
                // The designer adds one resource item ahead of these names, so combobox index i+1
                // holds _allManufctList[i]; the filter handlers undo that offset by subtracting
                // one.
                cb_manufacturers.Items.Add(mfnctr.name);
            }
            // Populate the datagridview with all the templates.
            PopulateTemplates(_allTemplatesList);

            // Select the first element
            cb_manufacturers.SelectedIndex = 0;       

        }

        private void PopulateTemplates(List<TemplateResult> templList)
        {
            // Clearing first lets repeated calls replace the rows instead of appending duplicates.
            dgv_templates.Rows.Clear();
            foreach (TemplateResult tp in templList)
            {
                dgv_templates.Rows.Add(CreateTemplateRow(tp));
            }
        }

        private DataGridViewRow CreateTemplateRow(TemplateResult tmpItem)
        {

            // Cells follow Column1 to Column3: manufacturer name, model as name-version (model "X"
            // version "2" gives "X-2"), then template version. Tag keeps the whole template for
            // filtering and downloading.
            return new DataGridViewRow
            {
                Tag = tmpItem,
                Cells =
                    {
                        new DataGridViewTextBoxCell ( ) { Value = tmpItem.manufacturer.name     },
                        new DataGridViewTextBoxCell ( ) { Value = tmpItem.model.name + "-" + tmpItem.model.version},
                        new DataGridViewTextBoxCell ( ) { Value = tmpItem.version               }
                    }
            };
        }

        #region Button and ToolBar Events

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // The grid allows one full-row selection, so SelectedRows[0] is the only choice; a
            // selected row the filter has hidden is ignored.
            if ((dgv_templates.SelectedRows.Count > 0) && (dgv_templates.SelectedRows[0].Visible))
            {
                // Path.Combine with one argument returns the temp folder unchanged; because it is
                // not empty, SaveTemplateFile skips the file dialog and appends the temp file
                // name.
                string fileTempPath = System.IO.Path.Combine(Path.GetTempPath());
                // The row's Tag holds its template, so sorting the grid does not change it. A
                // cancelled or failed download leaves the explorer open.
                if (!SaveTemplateFile((TemplateResult)dgv_templates.SelectedRows[0].Tag, ref fileTempPath))
                    return;

                // FilePath is set only after a successful download and holds the full temp file
                // path, for the caller to read once the dialog returns OK.
                FilePath = fileTempPath;

                DialogResult = DialogResult.OK;
                Close();
            }

        }

        #endregion

        #region Filtering functions

        private void cb_manufacturers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Subtracting one maps the designer's first item to -1, meaning every manufacturer,
            // and item k to manufacturer list index k-1.
            ApplyFilter(cb_manufacturers.SelectedIndex - 1, tb_modelName.Text);

        }

        /// <summary>
        /// Rows are hidden, never removed; each row is matched through the template in its Tag.
        /// Matching ignores case and accepts the model name or version; an empty model string
        /// matches every template.
        /// </summary>
        private void ApplyFilter(int manufacturerIndex, string modelString)
        {
            int id;

            // An index of -1 means the designer's first item is selected, and every manufacturer
            // passes the first test below.
            if (manufacturerIndex == -1) // Invalid selection
                id = -1;
            else
                id = _allManufctList[manufacturerIndex].id;     // get the manufacturer ID from the string selected in the combobox.

            // Manage the rest as hide/show conditions:
            foreach (DataGridViewRow row in dgv_templates.Rows)
            {
                TemplateResult template = (TemplateResult)row.Tag;

                // Check the manufacturer filter first
                if ((id == -1) || (template.manufacturer.id == id))   // if "All manufacturers selected or right selection.
                {
                    // Matching is a case-insensitive substring test on either field, so "ab"
                    // matches model name "XAB1"; an empty string is contained in every string, so
                    // every row passes this test.
                    if (template.model.name.ToUpper().Contains(modelString.ToUpper()) || 
                        template.model.version.ToUpper().Contains(modelString.ToUpper()))    // check model
                    {
                        row.Visible = true;
                    }
                    else
                    {
                        row.Visible = false;  // Doesn't match
                    }
                }
                else
                {
                    row.Visible = false;  // Doesn't match
                }
            }
        }

        private void tb_modelName_TextChanged(object sender, EventArgs e)
        {
            ApplyFilter(cb_manufacturers.SelectedIndex - 1, tb_modelName.Text);
        }

        #endregion


        /// <summary>
        /// Exports the selected template to a user-chosen file; the explorer stays open and
        /// FilePath and DialogResult are left unchanged.
        /// </summary>
        private void b_exportToFile_Click(object sender, EventArgs e)
        {

            if ((dgv_templates.SelectedRows.Count > 0) && (dgv_templates.SelectedRows[0].Visible))
            {
                string nullpath = "";
                // The empty path makes SaveTemplateFile ask the user for a target file; its result
                // is not needed because nothing else changes here.
                SaveTemplateFile((TemplateResult)dgv_templates.SelectedRows[0].Tag, ref nullpath);
            }

        }

        /// <summary>
        /// A non-empty outputPath is treated as a folder and gets "\temp.tmplt" appended; an empty
        /// one opens a save dialog. On return outputPath holds the file actually used, or stays
        /// empty when the dialog is cancelled. Returns true only when the download dialog ends with
        /// OK.
        /// </summary>
        private bool SaveTemplateFile(TemplateResult template, ref string outputPath)
        {
            // export folder already given
            if (outputPath != "")           
                outputPath = outputPath + "\\temp.tmplt";       // temp name
            else
            {
                outputPath = "";
                // Ask for path.
                string exportFileName = FileUtils.SaveFileDialog("", FileUtils.GetFilter(FileUtils.EDialogFilter.BacMbmTemplate, null),
                    "Save file", template.manufacturer.name + " - " + template.model.name, true);

                // A cancelled dialog gives an empty name, which returns false before any download
                // starts.
                if (!String.IsNullOrEmpty(exportFileName))
                    outputPath = exportFileName;
                else
                    return false;
            }

            // Call download dialog
            frmDownloadUpdateDlg frm = new frmDownloadUpdateDlg(template.file, false, outputPath);
            try
            {
                // ShowDialog blocks until the download dialog closes, so its DialogResult is final
                // when checked.
                frm.ShowDialog();

                if (frm.DialogResult == DialogResult.OK)
                    return true;
                else
                    return false;
            }
            catch (TargetInvocationException)
            {
                return false;
            }

        }

        #endregion

        #region Designer

        protected internal IContainer components;
        private TransparentPanel p_templates;
        protected internal MetroFramework.Controls.MetroButton b_cancel;
        protected internal MetroFramework.Controls.MetroButton b_save;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal MetroFramework.Components.MetroToolTip tt_mbmTemplates;
        protected internal DataGridView dgv_templates;
        protected internal MetroFramework.Controls.MetroLabel l_exploreTemplate;
        protected internal MetroFramework.Controls.MetroLabel metroLabel1;
        public ComboBoxEx cb_manufacturers;
        protected internal MetroFramework.Controls.MetroTextBox tb_modelName;
        protected internal DataGridViewTextBoxColumn Column1;
        protected internal DataGridViewTextBoxColumn Column2;
        protected internal DataGridViewTextBoxColumn Column3;
        protected internal MetroFramework.Controls.MetroButton b_exportToFile;

        /// <summary>
        /// Disposes the designer component container, when there is one, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the form's resources. Layout is suspended and the
        /// grid's initialisation is bracketed by BeginInit and EndInit until every property is set,
        /// so the controls are laid out once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmTemplateExplorer));
            DataGridViewCellStyle headersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
            this.tt_mbmTemplates = new MetroFramework.Components.MetroToolTip();
            this.p_templates = new TransparentPanel();
            this.b_exportToFile = new MetroFramework.Controls.MetroButton();
            this.tb_modelName = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.cb_manufacturers = new ComboBoxEx();
            this.l_exploreTemplate = new MetroFramework.Controls.MetroLabel();
            this.dgv_templates = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.p_templates.SuspendLayout();
            ((ISupportInitialize)(this.dgv_templates)).BeginInit();
            this.SuspendLayout();
            // 
            // p_templates
            // 
            resources.ApplyResources(this.p_templates, "p_templates");
            this.p_templates.Controls.Add(this.b_exportToFile);
            this.p_templates.Controls.Add(this.tb_modelName);
            this.p_templates.Controls.Add(this.metroLabel1);
            this.p_templates.Controls.Add(this.cb_manufacturers);
            this.p_templates.Controls.Add(this.l_exploreTemplate);
            this.p_templates.Controls.Add(this.dgv_templates);
            this.p_templates.Controls.Add(this.b_cancel);
            this.p_templates.Controls.Add(this.b_save);
            this.p_templates.Name = "p_templates";
            // 
            // b_exportToFile
            // 
            resources.ApplyResources(this.b_exportToFile, "b_exportToFile");
            this.b_exportToFile.Name = "b_exportToFile";
            this.b_exportToFile.UseSelectable = true;
            this.b_exportToFile.Click += new EventHandler(this.b_exportToFile_Click);
            // 
            // tb_modelName
            // 
            this.tb_modelName.CustomButton.Image = ((Image)(resources.GetObject("resource.Image")));
            this.tb_modelName.CustomButton.ImeMode = ((ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_modelName.CustomButton.Location = ((Point)(resources.GetObject("resource.Location")));
            this.tb_modelName.CustomButton.Name = "";
            this.tb_modelName.CustomButton.Size = ((Size)(resources.GetObject("resource.Size")));
            this.tb_modelName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_modelName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_modelName.CustomButton.UseSelectable = true;
            this.tb_modelName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_modelName.ForeColor = Color.DimGray;
            this.tb_modelName.Lines = new string[0];
            resources.ApplyResources(this.tb_modelName, "tb_modelName");
            this.tb_modelName.MaxLength = 32767;
            this.tb_modelName.Name = "tb_modelName";
            this.tb_modelName.PasswordChar = '\0';
            this.tb_modelName.ScrollBars = ScrollBars.None;
            this.tb_modelName.SelectedText = "";
            this.tb_modelName.SelectionLength = 0;
            this.tb_modelName.SelectionStart = 0;
            this.tb_modelName.ShortcutsEnabled = true;
            this.tb_modelName.UseSelectable = true;
            this.tb_modelName.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_modelName.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            this.tb_modelName.TextChanged += new EventHandler(this.tb_modelName_TextChanged);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.ForeColor = Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // cb_manufacturers
            // 
            this.cb_manufacturers.DrawMode = DrawMode.OwnerDrawFixed;
            this.cb_manufacturers.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_manufacturers, "cb_manufacturers");
            this.cb_manufacturers.FormattingEnabled = true;
            this.cb_manufacturers.Items.AddRange(new object[] {
            resources.GetString("cb_manufacturers.Items")});
            this.cb_manufacturers.Name = "cb_manufacturers";
            this.cb_manufacturers.SelectedIndexChanged += new EventHandler(this.cb_manufacturers_SelectedIndexChanged);
            // 
            // l_exploreTemplate
            // 
            resources.ApplyResources(this.l_exploreTemplate, "l_exploreTemplate");
            this.l_exploreTemplate.ForeColor = Color.Black;
            this.l_exploreTemplate.Name = "l_exploreTemplate";
            // 
            // dgv_templates
            // 
            this.dgv_templates.AllowUserToAddRows = false;
            this.dgv_templates.AllowUserToDeleteRows = false;
            this.dgv_templates.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_templates, "dgv_templates");
            this.dgv_templates.BackgroundColor = Color.White;
            this.dgv_templates.BorderStyle = BorderStyle.Fixed3D;
            this.dgv_templates.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_templates.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headersStyle.BackColor = SystemColors.Control;
            headersStyle.Font = new Font("Microsoft Sans Serif", 8.25F);
            headersStyle.ForeColor = SystemColors.WindowText;
            headersStyle.SelectionBackColor = SystemColors.ControlLight;
            headersStyle.SelectionForeColor = SystemColors.HighlightText;
            headersStyle.WrapMode = DataGridViewTriState.False;
            this.dgv_templates.ColumnHeadersDefaultCellStyle = headersStyle;
            this.dgv_templates.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_templates.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.dgv_templates.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgv_templates.EnableHeadersVisualStyles = false;
            this.dgv_templates.GridColor = SystemColors.ControlLight;
            this.dgv_templates.MultiSelect = false;
            this.dgv_templates.Name = "dgv_templates";
            this.dgv_templates.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = Color.White;
            rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F);
            rowHeadersStyle.ForeColor = SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.dgv_templates.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.dgv_templates.RowHeadersVisible = false;
            this.dgv_templates.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_templates.RowTemplate.Height = 25;
            this.dgv_templates.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new EventHandler(this.b_save_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // frmTemplateExplorer
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_templates);
            this.MinimizeBox = false;
            this.Name = "frmTemplateExplorer";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Load += new EventHandler(this.frmTemplateExplorer_Load);
            this.p_templates.ResumeLayout(false);
            this.p_templates.PerformLayout();
            ((ISupportInitialize)(this.dgv_templates)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }

    #endregion
}
