/*
 * A dialog that reads a XIF file into a XifTemplate, shows the template's objects in a grid and
 * returns the edited template to the caller. The constructor creates one template per dialog, and
 * each Browse clears the grid before LoadXIFFile refills it. Row i of the grid stays paired with
 * LONObjects[i], and the save handler relies on that pairing. Paint and CellPainting share the
 * doubled header set up on Load: bands go in the top half and captions in the bottom half. On
 * Save, the device name is checked against the existing devices, grid edits are written back to
 * the template, and the result is OK or Cancel depending on whether the template reports it is
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using QuameTix.Properties;
using QuameTix.Projects;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Controls;
using MetroFramework.Forms;
using IO = System.IO;

namespace QuameTix.Protocols.LON.External
{
    /// <summary>
    /// Dialog that loads a XIF file into a two-level grid, with internal and external column
    /// groups. It returns the configured template through InitializedTemplate.
    /// </summary>
    public class frmXifTemplates : MetroForm
	{
        /// <summary>
        /// Grid column holding each object's enabled check box.
        /// </summary>
        private const int EnabledColumnIndex = 1;

        /// <summary>
        /// Supplies the internal column count and the band captions used by the grid.
        /// </summary>
        private JalvirixProject _mProject;
        private XifTemplate _template;
        /// <summary>
        /// Used only to reject a device name that is already taken when saving.
        /// </summary>
        private List<LonDevice> _LONdevicesList;
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// Returns the template whatever the dialog result, so callers check DialogResult before
        /// using it.
        /// </summary>
        public XifTemplate InitializedTemplate { get { return _template; } }

        /// <summary>
        /// Set by ModifyNameObj during save when a name exceeds the length limit. It is reset on
        /// every file load.
        /// </summary>
        private bool askTruncateName;

        protected internal IContainer components;
        private TransparentPanel p_templates;
        private MetroLabel l_exploreTemplate;
        protected internal Panel panel1;
        private MetroLabel label1;
        private MetroButton b_cancel;
        private MetroButton b_save;
        protected internal Panel panel3;
        private MetroLabel label6;
        private MetroButton b_browse;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal DataGridView dgv_objects;
        private MetroTextBox tb_devName;
        private MetroLabel l_devName;
        private MetroCheckBox cb_importDisabled;
        private MetroLabel l_emptyTable;
        protected internal Panel p_devInfo;
        protected internal MetroToolTip tt_mbmTemplates;

        private void frmXIFTemplates_Load(object sender, EventArgs e)
        {
            // The tab order is applied once the form has loaded and its controls exist.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();

            // DoubleBuffered is not public on DataGridView, so it is set through reflection. This
            // reduces flicker from the custom header painting.
            PropertyInfo dgvPropertyInfo = dgv_objects.GetType().GetProperty(
               "DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance);
            dgvPropertyInfo.SetValue(dgv_objects, true, null);

            // Keeps the grid from resizing the header itself, so the doubled height set below is
            // not recalculated.
            dgv_objects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // The header is twice its normal height. The Paint handler draws the group band in the
            // top half, and CellPainting draws each column caption in the bottom half. For
            // example, 23 px becomes 46 px, split 23/23.
            dgv_objects.ColumnHeadersHeight = dgv_objects.ColumnHeadersHeight * 2;
            
            // Tooltip texts come from the resource strings, one per interactive control.
            SetCustomTooltips();
        }

        /// <summary>
        /// The project, device list and protocol are stored before InitializeComponent builds the
        /// controls. The template is created here once, and each later file load reuses this same
        /// instance.
        /// </summary>
        public frmXifTemplates(JalvirixProject project, List<LonDevice> devicesList, Internal_Protocol internalProtocol)
        {
            // The main form becomes the owner before the controls are created.
            Owner = (Form)Program.GetMainForm(null);

            _mProject = project;
            _template = new XifTemplate(internalProtocol, true);
            _LONdevicesList = devicesList;
            _internalProtocol = internalProtocol;
            // InitializeComponent sets Name to the form name, so the analytics call below reports
            // that name.
            InitializeComponent();

            JalvirixAnalytics.TrackScreen(Name);
        }

        private void SetCustomTooltips()
        {
            tt_mbmTemplates.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_mbmTemplates.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
            tt_mbmTemplates.SetToolTip(b_browse, Properties.Resources.tooltip_mbm_b_browse);
            tt_mbmTemplates.SetToolTip(cb_importDisabled, Properties.Resources.tooltip_mbm_cb_importDisabled);
            tt_mbmTemplates.SetToolTip(tb_devName, Properties.Resources.tooltip_mbm_tb_devName);
        }

        private void b_browse_Click(object sender, EventArgs e)
        {
            string XifFileName;
            var openXifFileDialog = new CustomOpenTemplateFile
            {
                FileDlgFilter = @"XIF File(*.XIF)|*.XIF",
                Extension = @"XIF",
                FileDlgCaption = @"Please, select a XIF file",
                FileDlgDefaultViewMode = Win32Types.FolderViewMode.List,
                FileDlgInitialDirectory = @"C:"
            };
            // If the dialog is cancelled, the grid and the template are left exactly as they were.
            if (openXifFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            XifFileName = openXifFileDialog.MSDialog.FileName;
            // Both collections are cleared before loading so that row indexes line up with
            // LONObjects. If the load fails, the grid is left empty.
            dgv_objects.Columns.Clear();
            dgv_objects.Rows.Clear();
            LoadXIFFile(XifFileName);
        }

        /// <summary>
        /// Any of the three checks below stops the load with the same message. The grid, which was
        /// cleared by the caller, stays empty in that case.
        /// </summary>
        private void LoadXIFFile(string filePath)
        {
            // The file name without its extension becomes the proposed device name. For example, a
            // path ending in Pump1.XIF gives "Pump1".
            String _devName = IO.Path.GetFileNameWithoutExtension(filePath);

            //Check valid XIF File
            if (!_template.Load(filePath, _internalProtocol, _devName, true))
            {
                // The first open form, not this dialog, owns the message box.
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to open XIF File. Please, ensure is a valid XIF File.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            List<DataGridViewColumn> columns = _template.PopulateTemplateColumns();
            //Check valid XIF File
            if (columns.Count == 0)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to open XIF File. Please, ensure is a valid XIF File.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Columns are requested before rows so that the grid has its columns before any row is
            // added.
            List<DataGridViewRow> rows = _template.PopulateTemplateTable();
            //Check valid XIF File
            if (rows.Count == 0)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to open XIF File. Please, ensure is a valid XIF File.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }            

            foreach (DataGridViewColumn col in columns)
            {
                // A column's Index is -1 until it is added, so visibility is resolved only after
                // Add.
                dgv_objects.Columns.Add(col);
                col.Visible = IsVisibleCol(col.Index);

                // Only the Enabled column stays editable.
                if (col.Index != EnabledColumnIndex)
                {
                    col.ReadOnly = true;
                }
            }

            foreach (DataGridViewRow row in rows)
            {
                // Row i of the grid pairs with LONObjects[i] because Rows.Count grows by one after
                // each Add. This holds only if the grid starts empty and PopulateTemplateTable
                // returns rows in LONObjects order. Rows whose snvtNumber is -1 are locked and
                // shaded.
                if (_template.LONObjects[dgv_objects.Rows.Count].snvtNumber == -1)
                {
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        cell.ReadOnly = true;
                        cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                    }
                }
                dgv_objects.Rows.Add(row);
            }

            // These controls are shown only after a successful load. A failed load after a good
            // one leaves them as they were, over an empty grid.
            p_devInfo.Visible = true;
            dgv_objects.Visible = true;
            l_emptyTable.Visible = false;
            cb_importDisabled.Visible = true;

            // The text box shows the name the template holds after Load, not the raw file name.
            tb_devName.Text = _template.LONDevice.name;
            // A new file starts with no pending truncation warning.
            askTruncateName = false;
        }

        /// <summary>
        /// Grid columns hold all internal columns first, then the external ones. With 5 internal
        /// columns, grid index 7 maps to external column 2.
        /// </summary>
        private bool IsVisibleCol(int index)
        {
            // The internal column count is read from the project on each call, so it follows any
            // change to the project's internal columns.
            if (index < _mProject.mInternal.GetInternalCols().Count)
            {
                return _template.InternalVisibleColumn(index);
            }
            else
            {
                index -= _mProject.mInternal.GetInternalCols().Count;
                return _template.ExternalVisibleColumn(index);
            }
        }

        private void dgv_objects_Paint(object sender, PaintEventArgs e)
        {
            // The two band captions come from the project's tab names.
            String internalTextTab = _mProject.GetInternalTabName(), externalTextTab = _mProject.GetExternalTabName();
            // Before any file is loaded the grid has no columns, so nothing is drawn.
            if (dgv_objects.ColumnCount > 0)
            {
                // The internal band starts at the first visible column from index 3 on. If no
                // column is visible, GetFirstColumnVisible falls back to column 0.
                int idx = GetFirstColumnVisible(3);
                // Row index -1 gives the header cell of column idx, clipped to the visible area.
                Rectangle cr = dgv_objects.GetCellDisplayRectangle(idx, -1, true);
                int width = 0;
                // Adds the widths of the later visible internal columns, so the band spans the
                // whole internal group.
                for (int i = idx + 1; i < _mProject.GetInternalColumnHeaders().Count; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                        width += dgv_objects.GetCellDisplayRectangle(i, -1, true).Width;
                }
                // Row headers are turned off in InitializeComponent, so this branch has an effect
                // only if they are turned on.
                if ((cr.X == 0) && (dgv_objects.RowHeadersVisible))
                    cr.X = dgv_objects.RowHeadersWidth;
                if (cr.Y == 0)
                    cr.Y += 1;
                if (cr.X == 0)
                    cr.X += 1;
                // With a 100 px first column and 150 px of further visible columns, the band is
                // 249 px wide.
                cr.Width += width - 1;
                // With a 46 px header, the band is 46 / 2 - 2 = 21 px tall and sits in the top
                // half.
                cr.Height = dgv_objects.ColumnHeadersHeight / 2 - 2;

                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), cr);

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisWord;
                format.FormatFlags = StringFormatFlags.LineLimit;

                // The caption is centred in the band and cut at a word boundary with an ellipsis
                // when it does not fit.
                e.Graphics.DrawString(internalTextTab, dgv_objects.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor), cr, format);

                // The external band starts at the first visible column at or after the internal
                // header count.
                idx = GetFirstColumnVisible(_mProject.GetInternalColumnHeaders().Count);
                // This rectangle starts with the full header height, which is halved below.
                cr = dgv_objects.GetCellDisplayRectangle(idx, -1, true);
                width = 0;

                int ExternalColumnHeadersCount = 0;
                // With conversions enabled, the last column is left out of the external band.
                if (_mProject.ConversionsEnabled())
                {
                    // Stops the width sum one column early, so the last column's width is not
                    // added to the band.
                    ExternalColumnHeadersCount = dgv_objects.Columns.Count - 1;
                }
                else
                {
                    ExternalColumnHeadersCount = dgv_objects.Columns.Count;
                }

                for (int i = idx + 1; i < ExternalColumnHeadersCount; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                        width += dgv_objects.GetCellDisplayRectangle(i, -1, true).Width;
                }
                cr.Width += width;
                // A 46 px header gives 46 / 2 - 2 = 21 px, the same height as the internal band.
                cr.Height = cr.Height / 2 - 2;

                // If nothing remains to cover, the external band is skipped.
                if (cr.Width == 0)
                {
                    return;
                }

                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), cr);

                format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisWord;
                format.FormatFlags = StringFormatFlags.LineLimit;

                e.Graphics.DrawString(externalTextTab, dgv_objects.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor), cr, format);
            }
        }

        /// <summary>
        /// Returns the first visible column at or after offset, or 0 when there is none.
        /// </summary>
        private int GetFirstColumnVisible(int offset)
        {
            // For example, with offset 3, columns 3 and 4 hidden and column 5 visible, the result
            // is 5.
            for (int i = offset; i < dgv_objects.ColumnCount; i++)
            {
                if (dgv_objects.Columns[i].Visible)
                    return i;
            }
            return 0;
        }

        private void dgv_objects_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells paint only their lower half and mark the event handled. This leaves the
            // upper half free for the band drawn in dgv_objects_Paint.
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                // For a 46 px header cell, r1 starts 23 px down and is 23 px tall.
                Rectangle r1 = e.CellBounds;
                r1.Y += e.CellBounds.Height / 2;
                r1.Height = e.CellBounds.Height / 2;
                // Background and content are painted only inside r1, so the band area above is not
                // overwritten.
                e.PaintBackground(r1, true);
                e.PaintContent(r1);                
                e.Handled = true;
            }

            // The last visible internal column gets a right border, which separates the two column
            // groups.
            bool lastColumnInternalTab = true;
            // Column index -1 is the row header, which is excluded here.
            if ((e.ColumnIndex != -1) && (e.ColumnIndex < _mProject.mInternal.GetInternalCols().Count))
            {
                // For example, with 5 internal columns where 3 and 4 are hidden, column 2 is the
                // last visible one and gets the border.
                for (int i = e.ColumnIndex + 1; i < _mProject.mInternal.GetInternalCols().Count; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                    {
                        lastColumnInternalTab = false;
                        break;
                    }
                }
                if (lastColumnInternalTab)
                {
                    // Header cells were already marked as handled above, so this border shows on
                    // the data cells of that column.
                    e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                }
            }
        }        

        /// <summary>
        /// Repaint only the top half of the header so the group band follows the scroll.
        /// </summary>
        private void dgv_objects_Scroll(object sender, ScrollEventArgs e)
        {
            // DisplayRectangle covers the grid's client area, and only its top half-header strip
            // is invalidated.
            Rectangle rtHeader = dgv_objects.DisplayRectangle;
            rtHeader.Height = dgv_objects.ColumnHeadersHeight / 2;
            dgv_objects.Invalidate(rtHeader);
        }

        /// <summary>
        /// The band widths come from column widths, so the band must be redrawn when they change.
        /// </summary>
        private void dgv_objects_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            Rectangle rtHeader = dgv_objects.DisplayRectangle;
            rtHeader.Height = dgv_objects.ColumnHeadersHeight / 2;
            dgv_objects.Invalidate(rtHeader);
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // The name check is exact and case-sensitive. It runs before anything in the template
            // is changed.
            foreach (var d in _LONdevicesList)
            {
                // The current name is checked too. A loaded name that matches an existing device
                // must be changed before saving.
                if(tb_devName.Text == d.name)
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            // The device is copied with its new name instead of renaming the template's existing
            // instance.
            if (tb_devName.Text != _template.LONDevice.name)
            {
                LonDevice ld = new LonDevice(_template.LONDevice);
                ld.name = tb_devName.Text;
                _template.LONDevice = ld;
            }

            // Grid row and template object indexes are the same here. ModifyNameObj may set
            // askTruncateName through the ref, so all rows are applied before the prompt below.
            // Cancelling that prompt keeps the dialog open with these changes already made to the
            // template.
            for (int row = 0; row < dgv_objects.Rows.Count; row++)
            {
                // A null Enabled cell converts to false, so that object is saved as disabled.
                _template.ModifyEnabledObjStatus(row, Convert.ToBoolean(dgv_objects.Rows[row].Cells[EnabledColumnIndex].Value));
                // The grid has no new-row placeholder (AllowUserToAddRows is false), so Rows.Count
                // equals the number of loaded objects.
                _template.ModifyNameObj(row, ref askTruncateName);
            }

            // The check box starts checked in InitializeComponent.
            _template.ImportDisabled = cb_importDisabled.Checked;

            // 64 is passed as the format argument of the length warning.
            if (askTruncateName && MetroMessageBox.Show(TopLevelControl, String.Format(Properties.Resources.message_BACnetNameExceeds64char, 64), "", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
            {
                return;
            }

            // OK is returned only when the template reports it is initialized. Otherwise the
            // caller sees Cancel.
            if (_template.Initialized)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            // Close runs after DialogResult is set, so a modal caller receives the chosen result.
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void frmXifTemplates_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Escape before child controls do. Escape with a modifier
            // is ignored.
            if ((e.KeyCode == Keys.Escape) && (e.Modifiers == Keys.None))
            {
                // The cancel handler ignores its arguments, so nulls are passed.
                b_cancel_Click(null, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls, and wires the event handlers that the rest of the form
        /// relies on. These include Load, KeyDown with KeyPreview on, and the grid's Paint,
        /// CellPainting, Scroll and ColumnWidthChanged handlers. It also turns off adding and
        /// deleting rows by the user and hides row headers. Most sizes and texts come from the
        /// form's resources through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmXifTemplates));
            DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
            this.tt_mbmTemplates = new MetroToolTip();
            this.p_templates = new TransparentPanel();
            this.p_devInfo = new Panel();
            this.l_devName = new MetroLabel();
            this.tb_devName = new MetroTextBox();
            this.l_emptyTable = new MetroLabel();
            this.cb_importDisabled = new MetroCheckBox();
            this.b_browse = new MetroButton();
            this.dgv_objects = new DataGridView();
            this.l_exploreTemplate = new MetroLabel();
            this.panel1 = new Panel();
            this.label1 = new MetroLabel();
            this.b_cancel = new MetroButton();
            this.b_save = new MetroButton();
            this.panel3 = new Panel();
            this.label6 = new MetroLabel();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.p_templates.SuspendLayout();
            this.p_devInfo.SuspendLayout();
            ((ISupportInitialize)(this.dgv_objects)).BeginInit();
            this.SuspendLayout();
            // 
            // tt_mbmTemplates
            // 
            this.tt_mbmTemplates.StyleManager = null;
            // 
            // p_templates
            // 
            resources.ApplyResources(this.p_templates, "p_templates");
            this.p_templates.Controls.Add(this.p_devInfo);
            this.p_templates.Controls.Add(this.l_emptyTable);
            this.p_templates.Controls.Add(this.cb_importDisabled);
            this.p_templates.Controls.Add(this.b_browse);
            this.p_templates.Controls.Add(this.dgv_objects);
            this.p_templates.Controls.Add(this.l_exploreTemplate);
            this.p_templates.Controls.Add(this.panel1);
            this.p_templates.Controls.Add(this.label1);
            this.p_templates.Controls.Add(this.b_cancel);
            this.p_templates.Controls.Add(this.b_save);
            this.p_templates.Controls.Add(this.panel3);
            this.p_templates.Controls.Add(this.label6);
            this.p_templates.Name = "p_templates";
            // 
            // p_devInfo
            // 
            resources.ApplyResources(this.p_devInfo, "p_devInfo");
            this.p_devInfo.Controls.Add(this.l_devName);
            this.p_devInfo.Controls.Add(this.tb_devName);
            this.p_devInfo.Name = "p_devInfo";
            // 
            // l_devName
            // 
            resources.ApplyResources(this.l_devName, "l_devName");
            this.l_devName.FontSize = MetroLabelSize.Medium;
            this.l_devName.FontWeight = MetroLabelWeight.Light;
            this.l_devName.ForeColor = Color.Black;
            this.l_devName.Name = "l_devName";
            // 
            // tb_devName
            // 
            resources.ApplyResources(this.tb_devName, "tb_devName");
            this.tb_devName.CustomButton.Image = ((Image)(resources.GetObject("resource.Image")));
            this.tb_devName.CustomButton.ImeMode = ((ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devName.CustomButton.Location = ((Point)(resources.GetObject("resource.Location")));
            this.tb_devName.CustomButton.Name = "";
            this.tb_devName.CustomButton.Size = ((Size)(resources.GetObject("resource.Size")));
            this.tb_devName.CustomButton.Style = MetroColorStyle.Blue;
            this.tb_devName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devName.CustomButton.UseSelectable = true;
            this.tb_devName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_devName.ForeColor = Color.DimGray;
            this.tb_devName.Lines = new string[0];
            this.tb_devName.MaxLength = 32767;
            this.tb_devName.Name = "tb_devName";
            this.tb_devName.PasswordChar = '\0';
            this.tb_devName.ScrollBars = ScrollBars.None;
            this.tb_devName.SelectedText = "";
            this.tb_devName.SelectionLength = 0;
            this.tb_devName.SelectionStart = 0;
            this.tb_devName.ShortcutsEnabled = true;
            this.tb_devName.Style = MetroColorStyle.Teal;
            this.tb_devName.UseSelectable = true;
            this.tb_devName.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_devName.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            // 
            // l_emptyTable
            // 
            resources.ApplyResources(this.l_emptyTable, "l_emptyTable");
            this.l_emptyTable.FontSize = MetroLabelSize.Medium;
            this.l_emptyTable.FontWeight = MetroLabelWeight.Light;
            this.l_emptyTable.ForeColor = Color.Black;
            this.l_emptyTable.Name = "l_emptyTable";
            // 
            // cb_importDisabled
            // 
            resources.ApplyResources(this.cb_importDisabled, "cb_importDisabled");
            this.cb_importDisabled.Checked = true;
            this.cb_importDisabled.CheckState = CheckState.Checked;
            this.cb_importDisabled.Name = "cb_importDisabled";
            this.cb_importDisabled.Style = MetroColorStyle.Teal;
            this.cb_importDisabled.UseSelectable = true;
            // 
            // b_browse
            // 
            this.b_browse.BackColor = Color.FromArgb(224, 236, 224);
            this.b_browse.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_browse, "b_browse");
            this.b_browse.Name = "b_browse";
            this.b_browse.UseSelectable = true;
            this.b_browse.UseVisualStyleBackColor = false;
            this.b_browse.Click += new EventHandler(this.b_browse_Click);
            // 
            // dgv_objects
            // 
            this.dgv_objects.AllowUserToAddRows = false;
            this.dgv_objects.AllowUserToDeleteRows = false;
            this.dgv_objects.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_objects, "dgv_objects");
            this.dgv_objects.BackgroundColor = Color.White;
            this.dgv_objects.BorderStyle = BorderStyle.Fixed3D;
            this.dgv_objects.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_objects.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = SystemColors.Control;
            columnHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F);
            columnHeadersStyle.ForeColor = SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = SystemColors.ControlLight;
            columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = DataGridViewTriState.False;
            this.dgv_objects.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this.dgv_objects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_objects.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgv_objects.EnableHeadersVisualStyles = false;
            this.dgv_objects.GridColor = SystemColors.ControlLight;
            this.dgv_objects.Name = "dgv_objects";
            this.dgv_objects.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = Color.White;
            rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F);
            rowHeadersStyle.ForeColor = SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.dgv_objects.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.dgv_objects.RowHeadersVisible = false;
            this.dgv_objects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_objects.RowTemplate.Height = 25;
            this.dgv_objects.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgv_objects_CellPainting);
            this.dgv_objects.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.dgv_objects_ColumnWidthChanged);
            this.dgv_objects.Scroll += new ScrollEventHandler(this.dgv_objects_Scroll);
            this.dgv_objects.Paint += new PaintEventHandler(this.dgv_objects_Paint);
            // 
            // l_exploreTemplate
            // 
            resources.ApplyResources(this.l_exploreTemplate, "l_exploreTemplate");
            this.l_exploreTemplate.FontSize = MetroLabelSize.Medium;
            this.l_exploreTemplate.FontWeight = MetroLabelWeight.Light;
            this.l_exploreTemplate.ForeColor = Color.Black;
            this.l_exploreTemplate.Name = "l_exploreTemplate";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = Color.LightGray;
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroLabelSize.Tall;
            this.label1.FontWeight = MetroLabelWeight.Light;
            this.label1.ForeColor = Color.DimGray;
            this.label1.Name = "label1";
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
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackColor = Color.LightGray;
            this.panel3.Name = "panel3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroLabelSize.Tall;
            this.label6.FontWeight = MetroLabelWeight.Light;
            this.label6.ForeColor = Color.DimGray;
            this.label6.Name = "label6";
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // frmXifTemplates
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_templates);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmXifTemplates";
            this.ShadowType = MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Load += new EventHandler(this.frmXIFTemplates_Load);
            this.KeyDown += new KeyEventHandler(this.frmXifTemplates_KeyDown);
            this.p_templates.ResumeLayout(false);
            this.p_templates.PerformLayout();
            this.p_devInfo.ResumeLayout(false);
            this.p_devInfo.PerformLayout();
            ((ISupportInitialize)(this.dgv_objects)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
