/*
 * Lets the user pick a Modbus device template, either from a file dialog or from the template
 * explorer, and loads it into one ModbusTemplate. The template's objects are shown in a grid with
 * a two-level header. On save, the device name and the per-row enabled flags are written back into
 * that template. Browse and download both clear the grid before calling LoadTemplate, which adds
 * columns first and then rows. The Paint and CellPainting handlers share the header: the grid's
 * own cells use the bottom half, and protocol group bands are drawn in the top half. Scroll and
 * ColumnWidthChanged redraw that top half. Save checks the name against existing devices and
 * returns OK only when the template is Initialized, after which the caller reads
 * InitializedTemplate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class frmMBMTemplates : MetroFramework.Forms.MetroForm
    {
        #region Variables
        /// <summary>
        /// The project supplies the internal column count, the tab names and the conversions flag,
        /// which split the grid columns into an internal group and an external group.
        /// </summary>
        private JalvirixProject _mProject;
        /// <summary>
        /// Created once in the constructor and reused by every browse or download load; it is also
        /// the object that InitializedTemplate returns.
        /// </summary>
        private ModbusTemplate _template;
        /// <summary>
        /// Devices that already exist; save refuses any device name that equals one of theirs.
        /// </summary>
        private List<MBMDevice> _MBMdevicesList;
        /// <summary>
        /// Chooses the template file extension and is passed to both the template Load and the
        /// template explorer.
        /// </summary>
        private INTERNAL_PROTOCOLS _internalProtocol;
        #endregion

        #region Properties
        public ModbusTemplate InitializedTemplate
        {
            // Only meaningful when the dialog returned OK, which b_save_Click sets only if the
            // template reports Initialized.
            get { return _template; }
        }
        #endregion

        public frmMBMTemplates(JalvirixProject project, List<MBMDevice> devicesList, INTERNAL_PROTOCOLS internalProtocol)
        {
            _mProject = project;
            _template = new ModbusTemplate();
            _MBMdevicesList = devicesList;
            _internalProtocol = internalProtocol;

            InitializeComponent();

            // Runs after InitializeComponent because tab order can only be assigned to controls
            // that already exist.
            TabOrderManager tab = new TabOrderManager(this);
            tab.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            // Set DGV Double buffered
            dgv_objects.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_objects, true, null);
            // Disable columns resizing and add more height to headers for grouping headers
            dgv_objects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Doubles the header height so the top half can hold the group bands drawn in
            // dgv_objects_Paint and the bottom half the column titles drawn in CellPainting; for
            // example 25 becomes 50, giving a 23 px band (50/2 - 2).
            dgv_objects.ColumnHeadersHeight = dgv_objects.ColumnHeadersHeight * 2;

            SetCustomTooltips();
        }

        #region Methods
        private void SetCustomTooltips()
        {
            tt_mbmTemplates.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_mbmTemplates.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
            tt_mbmTemplates.SetToolTip(b_browse, Properties.Resources.tooltip_mbm_b_browse);
            tt_mbmTemplates.SetToolTip(b_download, Properties.Resources.tooltip_mbm_b_download);
            tt_mbmTemplates.SetToolTip(cb_importDisabled, Properties.Resources.tooltip_mbm_cb_importDisabled);
            tt_mbmTemplates.SetToolTip(tb_devName, Properties.Resources.tooltip_mbm_tb_devName);
        }

        private void b_browse_Click(object sender, EventArgs e)
        {
            string templatePath;
            var dlg = new CustomOpenTemplateFile();

            //Set default extension
            switch (_internalProtocol)
            {
                // KNX uses the backnx extension; BACNET and any other protocol use bacmbm.
                case INTERNAL_PROTOCOLS.BACNET:
                    dlg.Extension = "bacmbm";
                    dlg.FileDlgFilter = "Modbus Device Template(*.bacmbm)|*.bacmbm";
                    break;
                case INTERNAL_PROTOCOLS.KNX:
                    dlg.Extension = "backnx";
                    dlg.FileDlgFilter = "Modbus Device Template(*.backnx)|*.backnx";
                    break;
                default:
                    dlg.Extension = "bacmbm";
                    dlg.FileDlgFilter = "Modbus Device Template(*.bacmbm)|*.bacmbm";
                    break;
            }

            //Set dialog default settings
            dlg.FileDlgCaption = "Please, select a Modbus device template";
            dlg.FileDlgDefaultViewMode = Win32Types.FolderViewMode.List;
            dlg.FileDlgInitialDirectory = @"C:";

            // Open selected file
            if (dlg.ShowDialog(this) == DialogResult.OK)
                templatePath = dlg.MSDialog.FileName;
            else return;

            //Clear out tables
            dgv_objects.Columns.Clear();
            // LoadTemplate only adds to the grid, so the columns and rows of a previous template
            // must be removed here first; if the new load then fails, the grid is left empty.
            dgv_objects.Rows.Clear();

            LoadTemplate(templatePath);
        }

        /// <summary>
        /// Three checks share one error message: the file must load, and it must yield at least one
        /// column and at least one row. Any failure returns before the grid or the labels are
        /// touched.
        /// </summary>
        private void LoadTemplate(string filePath)
        {
            //Create the template and populate with the result
            if (!_template.Load(filePath, _internalProtocol))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            List<DataGridViewColumn> templateColumns = _template.PopulateTemplateColumns();
            if (templateColumns.Count == 0)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            List<DataGridViewRow> templateRows = _template.PopulateTemplateTable();
            if (templateRows.Count == 0)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            foreach (DataGridViewColumn col in templateColumns)
            {
                // The column is added before Visible is set because its Index is -1 until it
                // belongs to the grid, and IsVisibleCol needs the real index.
                dgv_objects.Columns.Add(col);
                col.Visible = IsVisibleCol(col.Index);
                // Only column 1 stays editable; b_save_Click reads it as each object's enabled
                // flag.
                if (col.Index != 1) col.ReadOnly = true;
            }

            foreach (DataGridViewRow row in templateRows)
            {
                // Rows are added after all columns exist, so each row's cells line up with the
                // template's column layout.
                dgv_objects.Rows.Add(row);
            }

            // Makes visible the tables
            p_devInfo.Visible = true;
            dgv_objects.Visible = true;
            l_emptyTable.Visible = false;

            //Make visible checkbox for import disabled objects
            cb_importDisabled.Visible = true;

            // Set template device name/manufacturer inputs
            tb_devName.Text = _template.MBMDevice.name;
            l_templateManufacturer.Text = _template.MBMDevice.manufacturer;
            l_templateAuthor.Text = JalvirixOEM.GetManufacturerName(_template.AuthorOEM);
        }

        private void b_download_Click(object sender, EventArgs e)
        {
            // The explorer is disposed when the using block ends, so its FilePath is read inside
            // the block.
            using (var frm = new frmTemplateExplorer(_internalProtocol, EXTERNAL_PROTOCOLS.MBM))
            {
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK)
                {
                    //Clear out tables
                    dgv_objects.Columns.Clear();
                    dgv_objects.Rows.Clear();
                    LoadTemplate(frm.FilePath);
                }
            }
        }

        /// <summary>
        /// Indices below the project's internal column count ask for the template's internal
        /// visibility, and the rest are rebased onto the external range; with 5 internal columns,
        /// index 7 becomes ExternalVisibleColumn(2).
        /// </summary>
        private bool IsVisibleCol(int index)
        {
            //Get if Internal/External DGVs are visible
            if (index < _mProject.mInternal.GetInternalCols().Count)
                return _template.InternalVisibleColumn(index);
            else
            {
                index -= _mProject.mInternal.GetInternalCols().Count;
                return _template.ExternalVisibleColumn(index);
            }
        }

        /// <summary>
        /// Draws a filled band with a protocol name over the internal columns and another over the
        /// external columns, both in the top half of the header row.
        /// </summary>
        private void dgv_objects_Paint(object sender, PaintEventArgs e)
        {
            //Get Internal/External headers
            string internal_protocol = _mProject.GetInternalTabName();
            string external_protocol = _mProject.GetExternalTabName();

            // Headers
            if (dgv_objects.ColumnCount > 0)
            {
                //Measure Internal protocol header divider rectangle
                int start = GetFirstColumnVisible(3);
                // The internal band starts at the first visible column from index 3 on, so columns
                // 0 to 2 are never covered, and it widens by each later visible column up to the
                // internal header count.
                Rectangle rectangle1 = dgv_objects.GetCellDisplayRectangle(start, -1, true);
                int net_width = 0;

                for (int i = start + 1; i < _mProject.GetInternalColumnHeaders().Count; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                        net_width += dgv_objects.GetCellDisplayRectangle(i, -1, true).Width;
                }

                // GetCellDisplayRectangle returns an empty rectangle for a column that is not on
                // screen, so X and Y are pushed past the row headers or the grid edge to keep the
                // band inside the header.
                if (rectangle1.X == 0 && dgv_objects.RowHeadersVisible)
                    rectangle1.X = dgv_objects.RowHeadersWidth;

                if (rectangle1.Y == 0)
                    rectangle1.Y += 1;

                if (rectangle1.X == 0)
                    rectangle1.X += 1;

                // The width is one pixel short to leave a gap before the external band, and the
                // height is half the header minus 2 so the band does not touch the column titles
                // below it.
                rectangle1.Width = rectangle1.Width + net_width - 1;
                rectangle1.Height = dgv_objects.ColumnHeadersHeight / 2 - 2;

                //Draw divider for Internal protocol
                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), rectangle1);

                StringFormat format1 = new StringFormat();
                format1.Alignment = StringAlignment.Center;
                format1.LineAlignment = StringAlignment.Center;
                format1.Trimming = StringTrimming.EllipsisWord;
                format1.FormatFlags = StringFormatFlags.LineLimit;

                e.Graphics.DrawString(
                    internal_protocol,
                    dgv_objects.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor),
                    rectangle1,
                    format1);

                //Measure External protocol header divider rectangle
                int start2 = GetFirstColumnVisible(_mProject.GetInternalColumnHeaders().Count);
                rectangle1 = dgv_objects.GetCellDisplayRectangle(start2, -1, true);
                net_width = 0;

                int limit;
                //Limit the external header grouping depending on Conversions enabled or not
                if (_mProject.ConversionsEnabled()) { limit = dgv_objects.Columns.Count - 1; } else { limit = dgv_objects.Columns.Count; }

                for (int i = start2 + 1; i < limit; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                        net_width += dgv_objects.GetCellDisplayRectangle(i, -1, true).Width;
                }

                rectangle1.Width = rectangle1.Width + net_width;
                // This rectangle comes from a full-height header cell, so halving its own height
                // matches the internal band's height.
                rectangle1.Height = rectangle1.Height / 2 - 2;

                // A zero width means the starting column is not displayed and no later visible
                // column added width, so nothing is drawn.
                if (rectangle1.Width == 0) return;

                //Draw divider for External protocol
                e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), rectangle1);

                format1 = new StringFormat();
                format1.Alignment = StringAlignment.Center;
                format1.LineAlignment = StringAlignment.Center;
                format1.Trimming = StringTrimming.EllipsisWord;
                format1.FormatFlags = StringFormatFlags.LineLimit;

                e.Graphics.DrawString(
                    external_protocol,
                    dgv_objects.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor),
                    rectangle1,
                    format1);
            }
        }

        /// <summary>
        /// Function to get the first visible column. Returns 0 if not found.
        /// </summary>
        /// <param name="offset"> The column to begin the search</param>
        /// <returns> An integer containing the first visible column index</returns>
        private int GetFirstColumnVisible(int offset)
        {
            for (int i = offset; i < dgv_objects.ColumnCount; i++)
            {
                if (dgv_objects.Columns[i].Visible)
                    return i;
            }

            return 0;
        }

        /// <summary>
        /// For header cells, only the bottom half is painted and Handled stops the default
        /// painting, which would otherwise cover the bands drawn in the top half by Paint.
        /// </summary>
        private void dgv_objects_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //Remove borders between Internal and External headers, change border style in the separators
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                Rectangle rectangle1 = e.CellBounds;
                // With a 50 px header, the title is painted from Y+25 with a height of 25.
                rectangle1.Y = e.CellBounds.Y + e.CellBounds.Height / 2;
                rectangle1.Height = e.CellBounds.Height / 2;

                e.PaintBackground(rectangle1, true);
                e.PaintContent(rectangle1);
                e.Handled = true;
            }

            bool allNonVisible = true;

            // For an internal column, a single right border is drawn when no later internal column
            // is visible, which marks the boundary with the external group.
            if (e.ColumnIndex != -1 && e.ColumnIndex < _mProject.columnsInternal)
            {
                for (int i= e.ColumnIndex+1; i < _mProject.columnsInternal; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                    {
                        allNonVisible = false;
                        break;
                    }
                }

                if (allNonVisible)
                {
                    e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                }
            }
        }

        private void dgv_objects_Scroll(object sender, ScrollEventArgs e)
        {
            //Repaint headers
            Rectangle rectangle = dgv_objects.DisplayRectangle;
            // The band positions depend on the scroll offset and the column widths, so only the
            // top half of the header is invalidated to make Paint recompute them.
            rectangle.Height = dgv_objects.ColumnHeadersHeight / 2;
            dgv_objects.Invalidate(rectangle);
        }

        private void dgv_objects_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            //Repaint headers
            Rectangle rectangle = dgv_objects.DisplayRectangle;
            rectangle.Height = dgv_objects.ColumnHeadersHeight / 2;
            dgv_objects.Invalidate(rectangle);
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // The case-sensitive match runs even when the name is unchanged, so a template whose
            // name equals an existing device's name cannot be saved until it is renamed.
            foreach (var dev in _MBMdevicesList)
            {
                if (tb_devName.Text == dev.name)
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            if (tb_devName.Text != _template.MBMDevice.name)
            {
                // The whole MBMDevice is read through the property, changed and assigned back, so
                // the template receives the new name through its setter.
                MBMDevice tmpMBMDev = _template.MBMDevice;
                tmpMBMDev.name = tb_devName.Text;
                _template.MBMDevice = tmpMBMDev;
            }

            //Modify each object enabled status
            for (int i=0; i < dgv_objects.Rows.Count; i++)
            {
                // Row i maps to template object i, so this relies on the rows staying in the order
                // PopulateTemplateTable returned them; a null cell converts to false.
                _template.ModifyEnabledObjStatus(i, Convert.ToBoolean(dgv_objects.Rows[i].Cells[1].Value));
            }

            //Check if Import disabled objects is checked
            _template.ImportDisabled = cb_importDisabled.Checked;

            // When the template is not Initialized, saving behaves like cancel, so the caller does
            // not use InitializedTemplate.
            if (_template.Initialized)
                DialogResult = DialogResult.OK;
            else
                DialogResult = DialogResult.Cancel;

            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // The template is left as it is; the caller tells this result apart by the Cancel
            // DialogResult.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion
    }
}
