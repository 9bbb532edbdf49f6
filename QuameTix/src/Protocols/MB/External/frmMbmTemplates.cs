/*
 * Shows a modal dialog where the user picks a Modbus device template, either from a local file or
 * through the template explorer, lists the template's objects in a grid, and returns the
 * configured template. Both ways of loading clear the grid and then call LoadTemplate.
 * LoadTemplate has the ModbusTemplate load the file, build the grid's columns and rows, and then
 * reveals the device panel. The column header row is doubled in height: CellPainting draws each
 * header in the lower half, and the Paint handler draws two group bands in the upper half, one
 * over the internal columns and one over the external columns. On save, the device name, each
 * row's enabled flag and the import option are written back into the same template, which the
 * caller reads through InitializedTemplate once DialogResult is OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuameTix.Projects;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Components;
using MetroFramework.Forms;
using Ookii.Dialogs;
using MetroFramework.Controls;

namespace QuameTix.Protocols.MB.External
{
	public class frmMbmTemplates : MetroForm
	{
        /// <summary>
        /// Supplies the internal column count that splits the grid into its two column groups, and
        /// the group names drawn in the header bands.
        /// </summary>
        private QuameTix.Projects.JalvirixProject _mProject;
		/// <summary>
		/// Created empty in the constructor and filled by LoadTemplate, so it is never null, even
		/// when no template was loaded.
		/// </summary>
		private ModbusTemplate _template;
		/// <summary>
		/// Used only in b_save_Click to reject a device name that already exists; the comparison is
		/// exact and case-sensitive.
		/// </summary>
		private List<MbmDevice> _MBMdevicesList;
		/// <summary>
		/// Selects the file filter in b_browse_Click and is passed to both the template loader and
		/// the template explorer.
		/// </summary>
		private Internal_Protocol _internalProtocol;
        /// <summary>
        /// ModifyNameObj sets this by reference when an object name needs truncating; LoadTemplate
        /// resets it to false after each successful load.
        /// </summary>
        private bool askTruncateName;

        protected internal System.ComponentModel.IContainer components;
        private TransparentPanel p_templates;
        private MetroLabel l_exploreTemplate;
        protected internal System.Windows.Forms.Panel panel1;
        private MetroLabel label1;
        private MetroButton b_cancel;
        private MetroButton b_save;
        protected internal System.Windows.Forms.Panel panel3;
        private MetroLabel label6;
        private MetroButton b_browse;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridView dgv_objects;
        private MetroTextBox tb_devName;
        private MetroLabel l_devName;
        private MetroCheckBox cb_importDisabled;
        private MetroLabel l_templateAuthor;
        private MetroLabel metroLabel5;
        private MetroLabel l_templateManufacturer;
        private MetroLabel metroLabel2;
        private MetroLabel l_emptyTable;
        protected internal System.Windows.Forms.Panel p_devInfo;
        protected internal MetroToolTip tt_mbmTemplates;
        private MetroButton b_download;

        /// <summary>
        /// Callers should check DialogResult first, because an empty or partly filled template is
        /// returned after Cancel as well.
        /// </summary>
        public ModbusTemplate InitializedTemplate
        {
            get
            {
                return (_template);
            }
        }

        private void frmMBMTemplates_Load(object sender, EventArgs e)
        {
            // Set specific control creation order for Tab order set correctly when add new controls
            TabOrderManager tomMginr = new TabOrderManager(this);
            tomMginr.SetTabOrder();

            // Enable double buffering for datagridView to prevent datagridview flickering
            dgv_objects.GetType().GetProperty("DoubleBuffered",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_objects, true, null);

            //Set ColumnHeaderHeightSizeMode property to DisableResizing
            dgv_objects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            //double the height of the column header row so that it can wrap the text of the column header.
            dgv_objects.ColumnHeadersHeight = dgv_objects.ColumnHeadersHeight * 2;

            SetCustomTooltips();
        }

        public frmMbmTemplates(QuameTix.Projects.JalvirixProject project, List<MbmDevice> devicesList, Internal_Protocol internalProtocol)
		{
			// The owner is set before InitializeComponent, so the form is created as a child of
			// the main window.
			this.Owner = (Form)Program.GetMainForm(null);
			_mProject = project;
			_template = new ModbusTemplate();
			_MBMdevicesList = devicesList;
			_internalProtocol = internalProtocol;

			InitializeComponent();

            // JalvirixAnalytics
            JalvirixAnalytics.TrackScreen(this.Name);
		}

        private void SetCustomTooltips()
        {
            tt_mbmTemplates.SetToolTip(this.b_save, QuameTix.Properties.Resources.tooltip_b_save);
            tt_mbmTemplates.SetToolTip(this.b_cancel, QuameTix.Properties.Resources.tooltip_b_cancel);
            tt_mbmTemplates.SetToolTip(this.b_browse, QuameTix.Properties.Resources.tooltip_mbm_b_browse);
            tt_mbmTemplates.SetToolTip(this.b_download, QuameTix.Properties.Resources.tooltip_mbm_b_download);

            tt_mbmTemplates.SetToolTip(this.cb_importDisabled, QuameTix.Properties.Resources.tooltip_mbm_cb_importDisabled);
            tt_mbmTemplates.SetToolTip(this.tb_devName, QuameTix.Properties.Resources.tooltip_mbm_tb_devName);
        }

		private void b_browse_Click(object sender, EventArgs e)
		{
			string filePath;

			// Create Custom filedialog object to manage Win32 Dialog exceptions
			CustomOpenTemplateFile dlg = new CustomOpenTemplateFile();

			switch (_internalProtocol)
			{
				case Internal_Protocol.BACNET:
					// Set the file dialog to filter .bacmbm files
					dlg.Extension = "bacmbm";
					dlg.FileDlgFilter = "Modbus Device Template(*.bacmbm)|*.bacmbm";
					break;
				case Internal_Protocol.KNX:
					// Set the file dialog to filter .knxmbm files
					dlg.Extension = "backnx";
					dlg.FileDlgFilter = "Modbus Device Template(*.knxmbm)|*.knxmbm";
					break;
				default:
					// BACnet by default
					dlg.Extension = "bacmbm";
					dlg.FileDlgFilter = "Modbus Device Template(*.bacmbm)|*.bacmbm";
					break;
			}

			dlg.FileDlgCaption = "Please, select a Modbus device template";
			dlg.FileDlgDefaultViewMode = Win32Types.FolderViewMode.List;
			// Set the initial directory
			dlg.FileDlgInitialDirectory = "C:";

			// Any result other than OK returns here, before the grid is cleared, so a cancelled
			// browse keeps the template already shown.
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				// Get the path of specified file in property MSDialog
				filePath = dlg.MSDialog.FileName;
			}
			else
				return;

			// Clear the grid before loading the template
			dgv_objects.Columns.Clear();
			// LoadTemplate adds new columns and rows to whatever the grid already holds, so the
			// grid must be emptied first.
			dgv_objects.Rows.Clear();

			//Open and load the template
			LoadTemplate(filePath);
		}

        private void LoadTemplate(string filePath)
		{
			// All three failure paths show the same message and return without showing the device
			// panel; the error code is not inspected.
			Modbus_Template_Error error = Modbus_Template_Error.LOAD;

			// Load all templates parameters and its objects
			if (!_template.Load(filePath, _internalProtocol, out error, true))
			{
				MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// Populate the table with the template specified
			List<DataGridViewColumn> columns = null;
			_template.PopulateTemplateColumns(ref columns, out error);
			// The rows-empty check below also means a template with no objects is rejected as
			// invalid.
			if (columns.Count == 0)
			{
				MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			List<DataGridViewRow> rows = null;
			_template.PopulateTemplateTable(ref rows, out error);
			if (rows.Count == 0)
			{
				MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			foreach (DataGridViewColumn col in columns)
			{
				// The column is added before its Visible property is read, because col.Index is -1
				// until the column belongs to the grid.
				dgv_objects.Columns.Add(col);
				col.Visible = IsVisibleCol(col.Index);
				// Only column 1 stays editable; b_save_Click reads that cell as the row's enabled
				// flag.
				if (col.Index != 1)
					col.ReadOnly = true;
			}

			foreach (DataGridViewRow row in rows)
			{
				dgv_objects.Rows.Add(row);
			}

			// Enable/disable controls
			p_devInfo.Visible = true;
			dgv_objects.Visible = true;
			l_emptyTable.Visible = false;
			cb_importDisabled.Visible = true;

			// Fill device name in textbox
            tb_devName.Text = _template.MBMDevice.Name;
            l_templateManufacturer.Text = (_template.MBMDevice.Manufacturer);

			// Fill template author
			l_templateAuthor.Text = JalvirixOem.GetManufacturerName(_template.AuthorOEM);

			// Clearing the flag here means only ModifyNameObj calls made during the next save can
			// trigger the truncation prompt.
			this.askTruncateName = false;
		}

        private void b_download_Click(object sender, EventArgs e)
		{
			// The explorer is disposed by the using block; its FilePath is loaded only when it
			// closes with OK.
			using (frmTemplateExplorer frm = new frmTemplateExplorer(_internalProtocol, External_Protocol.MBM))
			{
				frm.ShowDialog();

				if (frm.DialogResult == DialogResult.OK)
				{
					// Before Load, clear all columns and rows
					dgv_objects.Columns.Clear();
					dgv_objects.Rows.Clear();

					LoadTemplate(frm.FilePath);
				}
			}
		}

		/// <summary>
		/// The template keeps two separate visibility lists. For example, with 5 internal columns,
		/// grid index 3 maps to internal index 3, and grid index 7 maps to external index 7 - 5 =
		/// 2.
		/// </summary>
		private bool IsVisibleCol(int index)
		{
			if (index < _mProject.mInternal.GetInternalCols().Count)
				return _template.InternalVisibleColumn(index);
			else
			{
				index -= _mProject.mInternal.GetInternalCols().Count;
				return _template.ExternalVisibleColumn(index);
			}
		}

		private void dgv_objects_Paint(object sender, PaintEventArgs e)
		{
			string internalTabName = _mProject.GetInternalTabName();
			string externalTabName = _mProject.GetExternalTabName();

            if (dgv_objects.ColumnCount > 0)
            {
                // Update width
                int firstDisplayedCell = GetFirstColumnVisible(3);
                Rectangle r1 = dgv_objects.GetCellDisplayRectangle(firstDisplayedCell, -1, true);
                int w1 = 0;

                // The band is widened by every visible column after the first, up to the internal
                // column count, so it spans exactly the visible internal columns.
                for (int j = firstDisplayedCell + 1; j < _mProject.GetInternalColumnHeaders().Count; j++)
                {
                    if (dgv_objects.Columns[j].Visible)
                        w1 += dgv_objects.GetCellDisplayRectangle(j, -1, true).Width; //sum the celldisplayrectangles width starting from the second column
                }

                // With row headers hidden (the designer default), a band at x = 0 is only nudged
                // by one pixel below to stay inside the grid border.
                if (r1.X == 0 && dgv_objects.RowHeadersVisible)
                {
                    r1.X = dgv_objects.RowHeadersWidth;
                }
                if (r1.Y == 0)
                    r1.Y++;
                if (r1.X == 0)
                    r1.X++;
                r1.Width += w1 - 1; //sum width of the second rectangle and minus 1 to take the correct width of the 1st rectangle
                // The band takes the upper half of the header minus two pixels, and CellPainting
                // leaves that space unpainted. For example, a 40-pixel header gives an 18-pixel
                // band.
                r1.Height = (dgv_objects.ColumnHeadersHeight / 2) - 2;

                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);

                //calculate the format of the string
                StringFormat strFormat1 = new StringFormat();
                strFormat1.Alignment = StringAlignment.Center;
                strFormat1.LineAlignment = StringAlignment.Center;
                strFormat1.Trimming = StringTrimming.EllipsisWord;
                strFormat1.FormatFlags = StringFormatFlags.LineLimit;

                e.Graphics.DrawString(internalTabName, dgv_objects.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor), r1, strFormat1);

                //////////////////////
                //calculate the width of the second highest header
                int firstDisplayedCell1 = GetFirstColumnVisible(_mProject.GetInternalColumnHeaders().Count);
                // The external band starts at the first visible column at or after the internal
                // column count. GetFirstColumnVisible returns 0 when none is visible, so the band
                // then falls back to column 0.
                r1 = dgv_objects.GetCellDisplayRectangle(firstDisplayedCell1, -1, true);
                w1 = 0;

                int finishColIndex = 0;

                // When conversions are enabled, the last grid column is left out of the external
                // band.
                if (_mProject.ConversionsEnabled())
                {
                    finishColIndex = dgv_objects.Columns.Count - 1;
                }
                else
                {
                    finishColIndex = dgv_objects.Columns.Count;
                }
                for (int j = firstDisplayedCell1 + 1; j < finishColIndex; j++)
                {
                    if (dgv_objects.Columns[j].Visible)
                        w1 += dgv_objects.GetCellDisplayRectangle(j, -1, true).Width; //sum the celldisplayrectangles width starting from the second column
                }

                r1.Width += w1;
                // Here r1.Height is the full header cell height from GetCellDisplayRectangle, so
                // halving it gives the same band height as the internal band.
                r1.Height = (r1.Height / 2) - 2;

                // A zero width means the starting column is not on screen, so the external band
                // and its caption are skipped.
                if (r1.Width == 0)
                    return;
                else
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);

                //calculate the format of the string
                StringFormat strFormat2 = new StringFormat();
                strFormat2.Alignment = StringAlignment.Center;
                strFormat2.LineAlignment = StringAlignment.Center;
                strFormat2.Trimming = StringTrimming.EllipsisWord;
                strFormat2.FormatFlags = StringFormatFlags.LineLimit;

                e.Graphics.DrawString(externalTabName, dgv_objects.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor), r1, strFormat2);
            }
		}

		private int GetFirstColumnVisible(int offset)
		{
            for (int i = offset; i < dgv_objects.ColumnCount; i++)
            {
                if (dgv_objects.Columns[i].Visible)
                {
                    return i;
                }
            }

            return 0;
        }

		private void dgv_objects_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			bool visible;

			// Header cells, at row -1, get their background and text painted only in the lower
			// half. Setting Handled stops the default painting, which would otherwise cover the
			// group band above.
			if (e.RowIndex == -1 && e.ColumnIndex > -1)
			{
				Rectangle r2 = e.CellBounds;
				r2.Y += e.CellBounds.Height / 2;
				r2.Height = e.CellBounds.Height / 2;
				e.PaintBackground(r2, true);
				e.PaintContent(r2);
				e.Handled = true;
			}

			#region Last Column Separator
			visible = true;

			// For an internal column, the code checks whether any later internal column is
			// visible. If none is, this is the last visible internal column, and it gets a right
			// border separating the two groups.
			if (e.ColumnIndex != -1 && e.ColumnIndex < _mProject.mInternal.GetInternalCols().Count)
			{
                for (int j = e.ColumnIndex + 1; j < _mProject.mInternal.GetInternalCols().Count; j++)
				{
					if (dgv_objects.Columns[j].Visible == true)
					{
						visible = false;
						break;
					}
				}

				if (visible)
				{
					e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
				}
			}

			#endregion

		}

		/// <summary>
		/// Scrolling moves the columns under the group bands, so the upper half of the header is
		/// invalidated for dgv_objects_Paint to redraw the bands at their new positions.
		/// </summary>
		private void dgv_objects_Scroll(object sender, ScrollEventArgs e)
		{
			// Refresh all Header (Horizontal Scrool Event)
			Rectangle rtHeader = this.dgv_objects.DisplayRectangle;
			rtHeader.Height = this.dgv_objects.ColumnHeadersHeight / 2;

			this.dgv_objects.Invalidate(rtHeader);
		}

		/// <summary>
		/// A column width change alters the band widths summed in dgv_objects_Paint, so the band
		/// strip is redrawn in the same way.
		/// </summary>
		private void dgv_objects_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			// Refresh all Header (Column Width Changed Event)
			Rectangle rtHeader = this.dgv_objects.DisplayRectangle;
			rtHeader.Height = this.dgv_objects.ColumnHeadersHeight / 2;

			this.dgv_objects.Invalidate(rtHeader);
		}

		private void b_save_Click(object sender, EventArgs e)
		{
			// Name not repeated
            foreach (MbmDevice device in _MBMdevicesList)
            {
                // The check runs before any state is written, so a duplicate name leaves the
                // template unchanged and the dialog open.
                if (tb_devName.Text == device.Name)
                {
                    MetroMessageBox.Show(base.TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return; // If the name of device exists, don't continue
                }
            }

            // When user modifies the name of device
            // Save new device in template

            if (tb_devName.Text != _template.MBMDevice.Name)
            {
                // A new MbmDevice is built from the template's device and renamed, so the rename
                // is applied by replacing the template's device reference.
                MbmDevice dev = new MbmDevice(_template.MBMDevice);
                dev.Name = tb_devName.Text;
                _template.MBMDevice = dev;
            }

            // Save current state of objects in template object

            for (int i = 0; i < dgv_objects.Rows.Count; i++)
            {
                // Row i is assumed to match template object i, which holds because LoadTemplate
                // adds the rows in the order PopulateTemplateTable returns them. Cell 1 is the
                // editable column.
                _template.ModifyEnabledObjStatus(i, Convert.ToBoolean(dgv_objects.Rows[i].Cells[1].Value));
                _template.ModifyNameObj(i, ref this.askTruncateName);
            }

			_template.ImportDisabled = cb_importDisabled.Checked;

            // If the user declines truncation, the dialog stays open, but the enabled flags and
            // names above have already been written into the template.
            if (this.askTruncateName && MetroMessageBox.Show(base.TopLevelControl, string.Format(Properties.Resources.message_BACnetNameExceeds64char, 64), "", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
            {
                return;
            }

			// A template that never loaded closes as Cancel even after Save.
			if (_template.Initialized)
				DialogResult = DialogResult.OK;
			else
				DialogResult = DialogResult.Cancel;

			Close();
		}

		private void b_cancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview is enabled in InitializeComponent, so Escape reaches this handler even when a
        /// child control has focus.
        /// </summary>
        private void frmMbmTemplates_KeyDown(object sender, KeyEventArgs e)
        {
            //Cancel with "ESC" keyboard button.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                this.b_cancel_Click(null, null);
            }
        }

        /// <summary>
        /// Builds the controls and wires the event handlers. Most sizes, positions and texts come
        /// from the form's resource file. The import-disabled box starts checked, and the grid
        /// starts with row headers hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMbmTemplates));
            System.Windows.Forms.DataGridViewCellStyle headerCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeaderCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_templates = new TransparentPanel();
            this.b_download = new MetroFramework.Controls.MetroButton();
            this.p_devInfo = new System.Windows.Forms.Panel();
            this.l_templateAuthor = new MetroFramework.Controls.MetroLabel();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.l_devName = new MetroFramework.Controls.MetroLabel();
            this.l_templateManufacturer = new MetroFramework.Controls.MetroLabel();
            this.tb_devName = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.l_emptyTable = new MetroFramework.Controls.MetroLabel();
            this.cb_importDisabled = new MetroFramework.Controls.MetroCheckBox();
            this.b_browse = new MetroFramework.Controls.MetroButton();
            this.dgv_objects = new System.Windows.Forms.DataGridView();
            this.l_exploreTemplate = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tt_mbmTemplates = new MetroFramework.Components.MetroToolTip();
            this.p_templates.SuspendLayout();
            this.p_devInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).BeginInit();
            this.SuspendLayout();
            // 
            // p_templates
            // 
            resources.ApplyResources(this.p_templates, "p_templates");
            this.p_templates.Controls.Add(this.b_download);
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
            // b_download
            // 
            this.b_download.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_download.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_download, "b_download");
            this.b_download.Name = "b_download";
            this.b_download.UseSelectable = true;
            this.b_download.UseVisualStyleBackColor = false;
            this.b_download.Click += new System.EventHandler(this.b_download_Click);
            // 
            // p_devInfo
            // 
            resources.ApplyResources(this.p_devInfo, "p_devInfo");
            this.p_devInfo.Controls.Add(this.l_templateAuthor);
            this.p_devInfo.Controls.Add(this.metroLabel5);
            this.p_devInfo.Controls.Add(this.l_devName);
            this.p_devInfo.Controls.Add(this.l_templateManufacturer);
            this.p_devInfo.Controls.Add(this.tb_devName);
            this.p_devInfo.Controls.Add(this.metroLabel2);
            this.p_devInfo.Name = "p_devInfo";
            // 
            // l_templateAuthor
            // 
            resources.ApplyResources(this.l_templateAuthor, "l_templateAuthor");
            this.l_templateAuthor.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_templateAuthor.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.l_templateAuthor.ForeColor = System.Drawing.Color.Black;
            this.l_templateAuthor.Name = "l_templateAuthor";
            // 
            // metroLabel5
            // 
            resources.ApplyResources(this.metroLabel5, "metroLabel5");
            this.metroLabel5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel5.ForeColor = System.Drawing.Color.Black;
            this.metroLabel5.Name = "metroLabel5";
            // 
            // l_devName
            // 
            resources.ApplyResources(this.l_devName, "l_devName");
            this.l_devName.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_devName.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_devName.ForeColor = System.Drawing.Color.Black;
            this.l_devName.Name = "l_devName";
            // 
            // l_templateManufacturer
            // 
            resources.ApplyResources(this.l_templateManufacturer, "l_templateManufacturer");
            this.l_templateManufacturer.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_templateManufacturer.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.l_templateManufacturer.ForeColor = System.Drawing.Color.Black;
            this.l_templateManufacturer.Name = "l_templateManufacturer";
            // 
            // tb_devName
            // 
            resources.ApplyResources(this.tb_devName, "tb_devName");
            this.tb_devName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_devName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_devName.CustomButton.Name = "";
            this.tb_devName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_devName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_devName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devName.CustomButton.UseSelectable = true;
            this.tb_devName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_devName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_devName.Lines = new string[0];
            this.tb_devName.MaxLength = 32767;
            this.tb_devName.Name = "tb_devName";
            this.tb_devName.PasswordChar = '\0';
            this.tb_devName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_devName.SelectedText = "";
            this.tb_devName.SelectionLength = 0;
            this.tb_devName.SelectionStart = 0;
            this.tb_devName.ShortcutsEnabled = true;
            this.tb_devName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_devName.UseSelectable = true;
            this.tb_devName.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_devName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // l_emptyTable
            // 
            resources.ApplyResources(this.l_emptyTable, "l_emptyTable");
            this.l_emptyTable.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_emptyTable.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_emptyTable.ForeColor = System.Drawing.Color.Black;
            this.l_emptyTable.Name = "l_emptyTable";
            // 
            // cb_importDisabled
            // 
            resources.ApplyResources(this.cb_importDisabled, "cb_importDisabled");
            this.cb_importDisabled.Checked = true;
            this.cb_importDisabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_importDisabled.Name = "cb_importDisabled";
            this.cb_importDisabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_importDisabled.UseSelectable = true;
            // 
            // b_browse
            // 
            this.b_browse.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_browse.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_browse, "b_browse");
            this.b_browse.Name = "b_browse";
            this.b_browse.UseSelectable = true;
            this.b_browse.UseVisualStyleBackColor = false;
            this.b_browse.Click += new System.EventHandler(this.b_browse_Click);
            // 
            // dgv_objects
            // 
            this.dgv_objects.AllowUserToAddRows = false;
            this.dgv_objects.AllowUserToDeleteRows = false;
            this.dgv_objects.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_objects, "dgv_objects");
            this.dgv_objects.BackgroundColor = System.Drawing.Color.White;
            this.dgv_objects.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_objects.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_objects.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            headerCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = System.Drawing.SystemColors.Control;
            headerCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            headerCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            headerCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_objects.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.dgv_objects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_objects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_objects.EnableHeadersVisualStyles = false;
            this.dgv_objects.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_objects.Name = "dgv_objects";
            this.dgv_objects.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            rowHeaderCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeaderCellStyle.BackColor = System.Drawing.Color.White;
            rowHeaderCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            rowHeaderCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeaderCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeaderCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeaderCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_objects.RowHeadersDefaultCellStyle = rowHeaderCellStyle;
            this.dgv_objects.RowHeadersVisible = false;
            this.dgv_objects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_objects.RowTemplate.Height = 25;
            this.dgv_objects.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgv_objects_CellPainting);
            this.dgv_objects.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgv_objects_ColumnWidthChanged);
            this.dgv_objects.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_objects_Scroll);
            this.dgv_objects.Paint += new System.Windows.Forms.PaintEventHandler(this.dgv_objects_Paint);
            // 
            // l_exploreTemplate
            // 
            resources.ApplyResources(this.l_exploreTemplate, "l_exploreTemplate");
            this.l_exploreTemplate.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_exploreTemplate.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_exploreTemplate.ForeColor = System.Drawing.Color.Black;
            this.l_exploreTemplate.Name = "l_exploreTemplate";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            this.panel3.Name = "panel3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // tt_mbmTemplates
            // 
            this.tt_mbmTemplates.StyleManager = null;
            // 
            // frmMbmTemplates
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_templates);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmMbmTemplates";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmMBMTemplates_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMbmTemplates_KeyDown);
            this.p_templates.ResumeLayout(false);
            this.p_templates.PerformLayout();
            this.p_devInfo.ResumeLayout(false);
            this.p_devInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
