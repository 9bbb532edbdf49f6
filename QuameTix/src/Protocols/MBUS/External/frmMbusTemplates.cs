/*
 * Lets the user pick an M-BUS device template, either from a local file or from a template
 * explorer dialog, then shows its objects in a grid and returns the configured template. Browsing
 * or downloading clears the grid and calls LoadTemplate, which loads the template, fills the
 * columns and rows, and reveals the device info panel. The grid header is split in two halves:
 * CellPainting draws each column's header in the lower half, and Paint draws internal and external
 * group banners across the upper half. Scroll and column resizing repaint that upper strip. Saving
 * rejects a duplicate device name, writes the name, enabled flags and import option into the
 * template, and closes with OK only if the template reports it is initialized.
 */
using QuameTix.Projects;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuameTix.Common;

namespace QuameTix.Protocols.MBUS.External
{
    public partial class frmMbusTemplates : MetroForm
    {
        /// <summary>
        /// Supplies the internal column count, the header names and the conversions flag that
        /// decide column visibility and banner spans.
        /// </summary>
        JalvirixProject _mProject;
        /// <summary>
        /// One instance is created in the constructor, and each Load call fills it, so
        /// InitializedTemplate returns an object even when nothing was loaded.
        /// </summary>
        MbusTemplate _template;
        /// <summary>
        /// Existing devices, used only by b_save_Click to reject a name already taken.
        /// </summary>
        List<MbusDevice> _MBUSdevicesList;
        /// <summary>
        /// Chooses the template file extension and is passed to both Load and the template
        /// explorer.
        /// </summary>
        Internal_Protocol _internalProtocol;

        /// <summary>
        /// Reset to false on each load and passed by ref to ModifyNameObj while saving; if it ends
        /// up true, the user must confirm truncation before the dialog closes.
        /// </summary>
        bool askTruncateName;
        #region "Methods"

        /// <summary>
        /// Callers should check DialogResult, because this never returns null, even after Cancel.
        /// </summary>
        public MbusTemplate InitializedTemplate
        {
            get { return _template; }
        }

        #endregion
        #region "Form events"

        private void frmMBUSTemplates_Load(object sender, EventArgs e)
        {
            var manager = new TabOrderManager(this);
            manager.SetTabOrder();


            // DoubleBuffered is non-public on DataGridView, so it is set through reflection to
            // reduce flicker from the custom header painting.
            typeof(DataGridView)
            .GetProperty("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(dgv_objects, true, null);

            dgv_objects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Doubles the header height so the upper half can hold the group banner and the lower
            // half the column text; for example, 23 pixels becomes 46.
            dgv_objects.ColumnHeadersHeight = dgv_objects.ColumnHeadersHeight * 2;

            SetCustomTooltips();
        }

        public frmMbusTemplates(JalvirixProject project, List<MbusDevice> devicesList, Internal_Protocol internalProtocol)
        {
            // The owner is taken from the main form, so the dialog is tied to it even when
            // ShowDialog is called without an owner.
            this.Owner = Program.GetMainForm() as Form;
            _mProject = project;
            _template = new MbusTemplate();
            _MBUSdevicesList = devicesList;
            _internalProtocol = internalProtocol;

            InitializeComponent();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void SetCustomTooltips()
        {
            tt_mbmTemplates.SetToolTip(b_save, Resources.tooltip_b_save);
            tt_mbmTemplates.SetToolTip(b_cancel, Resources.tooltip_b_cancel);
            tt_mbmTemplates.SetToolTip(b_browse, Resources.tooltip_mbm_b_browse);
            tt_mbmTemplates.SetToolTip(b_download, Resources.tooltip_mbm_b_download);
            tt_mbmTemplates.SetToolTip(cb_importDisabled, Resources.tooltip_mbm_cb_importDisabled);
            tt_mbmTemplates.SetToolTip(tb_devName, Resources.tooltip_mbm_tb_devName);
        }

        private void b_browse_Click(object sender, EventArgs e)
        {
            string selectedFile;
            CustomOpenTemplateFile customOpenFile = new CustomOpenTemplateFile();
            // Each internal protocol has its own template extension; any unlisted protocol falls
            // back to the bacmbus filter.
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    customOpenFile.Extension = "bacmbus";
                    customOpenFile.FileDlgFilter = "M-BUS Device Template(*.bacmbus)|*.bacmbus";
                    break;
                case Internal_Protocol.KNX:
                    customOpenFile.Extension = "knxmbus";
                    customOpenFile.FileDlgFilter = "M-BUS Device Template(*.knxmbus)|*.knxmbus";
                    break;
                case Internal_Protocol.MBS:
                    customOpenFile.Extension = "mbsmbus";
                    customOpenFile.FileDlgFilter = "M-BUS Device Template(*.mbsmbus)|*.mbsmbus";
                    break;
                default:
                    customOpenFile.Extension = "bacmbus";
                    customOpenFile.FileDlgFilter = "M-BUS Device Template(*.bacmbus)|*.bacmbus";
                    break;
            }
            customOpenFile.FileDlgCaption = "Please, select a M-BUS device template";
            customOpenFile.FileDlgDefaultViewMode = Win32Types.FolderViewMode.List;
            customOpenFile.FileDlgInitialDirectory = "C:";
            // On cancel the method returns before clearing, so any template already shown stays in
            // the grid.
            if (customOpenFile.ShowDialog(this) == DialogResult.OK)
            {
                selectedFile = customOpenFile.MSDialog.FileName;
            }
            else
            {
                return;
            }
            // LoadTemplate only adds columns and rows, so the grid must be emptied first or the
            // old entries would stay.
            dgv_objects.Columns.Clear();
            dgv_objects.Rows.Clear();
            LoadTemplate(selectedFile);
        }

        private void LoadTemplate(string filePath)
        {
            // The initial value is only a placeholder, because each call below overwrites it
            // through out.
            MbusTemplateError templateError = MbusTemplateError.LOAD;

            // On failure a message is shown and the grid stays empty, since the callers have
            // already cleared it.
            if (!_template.Load(filePath, _internalProtocol, _mProject, out templateError, true))
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            List<DataGridViewColumn> templateCols = null;
            // The template fills the list through ref; no columns at all is treated as an invalid
            // file.
            _template.PopulateTemplateColumns(ref templateCols, out templateError);
            if (templateCols.Count == 0)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            List<DataGridViewRow> templateRows = null;
            // A template with no object rows is rejected the same way as one with no columns.
            _template.PopulateTemplateTable(ref templateRows, out templateError);
            if (templateRows.Count == 0)
            {
                MetroMessageBox.Show(Application.OpenForms[0], "Unable to open template. Please, ensure is a valid template file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Visible is set only after Add, because col.Index is -1 until the column belongs to
            // the grid. Every column except index 1 is read-only, so only the per-object enable
            // cell that b_save_Click reads can be edited.
            foreach (DataGridViewColumn col in templateCols)
            {
                dgv_objects.Columns.Add(col);
                col.Visible = IsVisibleCol(col.Index);
                if (col.Index != 1) { col.ReadOnly = true; }
            }

            foreach (DataGridViewRow row in templateRows)
            {
                dgv_objects.Rows.Add(row);
            }
            p_devInfo.Visible = true;
            dgv_objects.Visible = true;
            l_emptyTable.Visible = false;
            cb_importDisabled.Visible = true;
            tb_devName.Text = _template.MBUSDevice.Name;
            l_templateManufacturer.Text = _template.MBUSDevice.Manufacturer;
            l_templateAuthor.Text = JalvirixOem.GetManufacturerName(_template.AuthorOEM);            
            // A freshly loaded template has not yet asked about truncating names.
            askTruncateName = false;
        }

        private void b_download_Click(object sender, EventArgs e)
        {
            // The explorer is disposed after use; the grid is cleared and reloaded only when it
            // returns OK with a chosen file path.
            using (frmTemplateExplorer tmpltExp = new frmTemplateExplorer(_internalProtocol, External_Protocol.MBUS))
            {
                tmpltExp.ShowDialog();
                if (tmpltExp.DialogResult == DialogResult.OK)
                {
                    dgv_objects.Columns.Clear();
                    dgv_objects.Rows.Clear();
                    LoadTemplate(tmpltExp.FilePath);
                }
            }
        }

        /// <summary>
        /// Grid indices below the internal column count map straight to internal columns; later
        /// ones are shifted into the external range. For example, with 5 internal columns, index 7
        /// becomes external column 2.
        /// </summary>
        bool IsVisibleCol(int index)
        {
            if (index < _mProject.mInternal.GetInternalCols().Count)
            {
                return _template.InternalVisibleColumn(index); //internal
            }
            else
            {
                index -= _mProject.mInternal.GetInternalCols().Count;
                return _template.ExternalVisibleColumn(index);  //external
            }
        }

        /// <summary>
        /// Draws two banners in the upper half of the header: the internal tab name over the
        /// visible internal columns, and the external tab name over the columns that follow.
        /// </summary>
        private void dgv_objects_Paint(object sender, PaintEventArgs e)
        {
            //string header text and alignment
            string internalHeader = _mProject.GetInternalTabName();
            string externalHeader = _mProject.GetExternalTabName();

            if (dgv_objects.ColumnCount > 0)
            {
                // The internal banner starts at the first visible column at or after index 3 and
                // widens by each later visible internal column; it takes half the header height
                // minus 2, leaving room for the border.
                int startColIndex = GetFirstColumnVisible(3);
                Rectangle r1 = dgv_objects.GetCellDisplayRectangle(startColIndex, -1, true);
                int w2 = 0;
                for (int j = startColIndex + 1; j < _mProject.GetInternalColumnHeaders().Count; j++)
                {
                    if (dgv_objects.Columns[j].Visible)
                    {
                        w2 += dgv_objects.GetCellDisplayRectangle(j, -1, true).Width;
                    }
                }
                // Nudges a zero origin off the grid edge, and past the row headers when they are
                // shown, so the fill does not cover the border.
                if (r1.X == 0 && dgv_objects.RowHeadersVisible)
                    r1.X = dgv_objects.RowHeadersWidth;
                if (r1.Y == 0)
                    r1.Y++;
                if (r1.X == 0)
                    r1.X++;
                r1.Width = r1.Width + w2 - 1;
                r1.Height = dgv_objects.ColumnHeadersHeight / 2 - 2;

                e.Graphics.FillRectangle(new SolidBrush(System.Drawing.SystemColors.ControlDark), r1);
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Trimming = StringTrimming.EllipsisWord;
                stringFormat.FormatFlags = StringFormatFlags.LineLimit;
                e.Graphics.DrawString(internalHeader, dgv_objects.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor), r1, stringFormat);


                // The external banner starts at the first visible column after the internal
                // headers; when conversions are enabled, the last column is left out of its span.
                int startColIndex2 = GetFirstColumnVisible(_mProject.GetInternalColumnHeaders().Count);
                r1 = dgv_objects.GetCellDisplayRectangle(startColIndex2, -1, true);
                w2 = 0;

                int FinishColIndex;
                if (_mProject.ConversionsEnabled())
                {
                    FinishColIndex = dgv_objects.Columns.Count - 1;
                }
                else
                {
                    FinishColIndex = dgv_objects.Columns.Count;
                }
                for (int j = startColIndex2 + 1; j < FinishColIndex; j++)
                {
                    if (dgv_objects.Columns[j].Visible)
                    {
                        w2 += dgv_objects.GetCellDisplayRectangle(j, -1, true).Width;
                    }
                }
                r1.Width = r1.Width + w2;
                // The display rectangle of a header cell is as tall as the doubled header, so
                // halving it matches the upper strip.
                r1.Height = r1.Height / 2 - 2;
                // A start column scrolled out of view gives a zero-width rectangle, so the
                // external banner is skipped.
                if (r1.Width == 0)
                    return;

                e.Graphics.FillRectangle(new SolidBrush(System.Drawing.SystemColors.ControlDark), r1);
                stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Trimming = StringTrimming.EllipsisWord;
                stringFormat.FormatFlags = StringFormatFlags.LineLimit;
                e.Graphics.DrawString(externalHeader, dgv_objects.ColumnHeadersDefaultCellStyle.Font,
                    new SolidBrush(dgv_objects.ColumnHeadersDefaultCellStyle.ForeColor), r1, stringFormat);

            }
        }

        /// <summary>
        /// Returns the first visible column index at or after offset, or 0 when none is visible, so
        /// a banner then anchors at column 0.
        /// </summary>
        int GetFirstColumnVisible(int offset)
        {
            for (int j = offset; j < dgv_objects.ColumnCount; j++)
            {
                if (dgv_objects.Columns[j].Visible)
                {
                    return j;
                }
            }
            return 0;
        }
        private void dgv_objects_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells paint only their lower half and set Handled, which suppresses default
            // painting and leaves the upper half for the banner drawn in Paint.
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                Rectangle border = e.CellBounds;
                border.Y = border.Y + e.CellBounds.Height / 2;
                border.Height = e.CellBounds.Height / 2;

                e.PaintBackground(border, true);
                e.PaintContent(border);
                e.Handled = true;
            }

            // The last visible internal column gets a single right border as a separator between
            // the internal and external groups.
            bool lastVisbleCol = true;
            if (e.ColumnIndex != -1 && e.ColumnIndex < _mProject.mInternal.GetInternalCols().Count)
            {
                for (int i = e.ColumnIndex + 1; i < _mProject.mInternal.GetInternalCols().Count; i++)
                {
                    if (dgv_objects.Columns[i].Visible)
                    {
                        lastVisbleCol = false;
                        break;
                    }
                }
                if (lastVisbleCol)                
                    e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;                              
            }
        }

        /// <summary>
        /// Banner positions depend on horizontal scroll and column widths, so only the upper header
        /// strip is invalidated to redraw them.
        /// </summary>
        private void dgv_objects_Scroll(object sender, ScrollEventArgs e)
        {
            Rectangle r = dgv_objects.DisplayRectangle;
            r.Height = dgv_objects.ColumnHeadersHeight / 2;
            dgv_objects.Invalidate(r);
        }

        private void dgv_objects_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            Rectangle r = dgv_objects.DisplayRectangle;
            r.Height = dgv_objects.ColumnHeadersHeight / 2;
            dgv_objects.Invalidate(r);
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // Exact, case-sensitive match against existing device names; a clash keeps the dialog
            // open.
            foreach (MbusDevice dev in _MBUSdevicesList)
            {
                if (tb_devName.Text == dev.Name)
                {
                    MetroMessageBox.Show(this.TopLevelControl, Resources.message_MBMDeviceNameInvalid, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            // A renamed copy replaces the template's device instead of renaming the loaded
            // instance in place.
            if (tb_devName.Text != _template.MBUSDevice.Name)
            {
                MbusDevice tmpDevice = new MbusDevice(_template.MBUSDevice);
                tmpDevice.Name = tb_devName.Text;
                _template.MBUSDevice = tmpDevice;
            }

            // Row i is assumed to match template object i, and cell 1 holds its enabled flag;
            // ModifyNameObj may set askTruncateName.
            for (int i = 0; i < dgv_objects.Rows.Count; i++) 
            {
                _template.ModifyEnabledObjStatus(i, Convert.ToBoolean(dgv_objects.Rows[i].Cells[1].Value));
                _template.ModifyNameObj(i, ref askTruncateName);
            }

            _template.ImportDisabled = cb_importDisabled.Checked;

            // If the user declines the 64-character truncation, the method returns and the dialog
            // stays open with the changes already written into the template.
            if (askTruncateName)
            {
                if (MetroMessageBox.Show(this.TopLevelControl, string.Format(Resources.message_BACnetNameExceeds64char,64), "", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                {
                    return;
                }
            }

            // Saving without a successfully initialized template, for example before any load,
            // closes with Cancel.
            if (_template.Initialized)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion
    }
}
