/*
 * Shows a project's summary table in a grid whose columns come in three groups: internal first,
 * then external, then extra. On load the form clones the project's column definitions into the
 * grid, sets each column's visibility from the project, adds the project's rows and makes them
 * read-only. The column header is twice its normal height: CellPainting draws each header's text
 * in the lower half, and Paint draws one caption band per group across the upper half. The three
 * checkboxes show or hide a group by index range, and export writes the visible columns to an
 * Excel workbook. Every handler reads the single project passed to the constructor and relies on
 * that fixed column order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;

namespace QuameTix
{
    public partial class frmExtraSummary : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Assigned once in the constructor and read by every handler for columns, rows, visibility
        /// rules, group counts and caption texts.
        /// </summary>
        JalvirixProject _mProject = null;

        public frmExtraSummary(JalvirixProject project)
        {

            this.Owner = Program.GetMainForm();
            _mProject = project;
            InitializeComponent();

            // Name is assigned inside InitializeComponent, so the screen is tracked only after
            // that call.
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void frmExtraSummary_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();

            //Use reflection to change the "DoubleBuffered" property to True. This will prevent flickering and the grid will be painted faster
            this.dgv_summary.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this.dgv_summary, true, null);

            // Doubling the height splits the header into two bands of equal height. For example,
            // 23 px becomes 46, with a 23 px caption band on top and 23 px of column text below.
            // Resizing is disabled so the user cannot change this split.
            dgv_summary.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv_summary.ColumnHeadersHeight = dgv_summary.ColumnHeadersHeight * 2;


            // -> Step 1 - Create the columns for the datagridview object
            CreateSummaryTableColumns();

            // -> Step 2 - Populate the table
            PopulateSummaryTable();

            // The grid uses EditOnEnter, so without this, clicking a cell would open it for
            // editing.
            foreach (DataGridViewRow r in dgv_summary.Rows)
            {
                r.ReadOnly = true;
            }
        }

        private void PopulateSummaryTable()
        {
            // Rows are added as the project returns them, so each row's cells must follow the
            // column order built in CreateSummaryTableColumns.
            foreach (DataGridViewRow item in _mProject.PopulateSummaryGridView())
            {
                dgv_summary.Rows.Add(item);
            }
        }

        private void CreateSummaryTableColumns()
        {
            // The order of these three lists fixes the column indexes. With 4 internal, 3 external
            // and 2 extra columns, internal takes 0–3, external 4–6 and extra 7–8. The checkbox
            // handlers and Paint compute their ranges from this layout.
            List<DataGridViewColumn> colInternal = _mProject.GetInternalColumnHeaders().ToList();
            List<DataGridViewColumn> colExternal = _mProject.GetExternalColumnHeaders().ToList();
            List<DataGridViewColumn> colExtra = _mProject.GetExtraColumnHeaders().ToList();

            foreach (DataGridViewColumn column in colInternal)
            {
                // The clone is added rather than the project's column, because a
                // DataGridViewColumn can belong to only one grid at a time. Mono's clone keeps
                // the same header cell, so the clone gets a copy of its own.
                DataGridViewColumn clone = (DataGridViewColumn)column.Clone();
                clone.HeaderCell = (DataGridViewColumnHeaderCell)column.HeaderCell.Clone();
                dgv_summary.Columns.Add(clone);
            }

            // External columns take the same clone-and-copy-header step, so they follow directly
            // after the internal ones.
            foreach (DataGridViewColumn column in colExternal)
            {
                DataGridViewColumn clone = (DataGridViewColumn)column.Clone();
                clone.HeaderCell = (DataGridViewColumnHeaderCell)column.HeaderCell.Clone();
                dgv_summary.Columns.Add(clone);
            }

            foreach (DataGridViewColumn column in colExtra)
            {
                DataGridViewColumn clone = (DataGridViewColumn)column.Clone();
                clone.HeaderCell = (DataGridViewColumnHeaderCell)column.HeaderCell.Clone();
                dgv_summary.Columns.Add(clone);
            }

            // Visibility is applied only after all three groups are added, because
            // VisibleSummaryCol is asked by each column's final index in the grid.
            foreach (DataGridViewColumn column in dgv_summary.Columns)
            {
                //This overrides any Project Switch
                if (_mProject.VisibleSummaryCol(column.Index))
                {
                    column.Visible = true;
                }
                else
                {
                    column.Visible = false;
                }

                // The alignment applies inside the lower-half rectangle that CellPainting paints
                // the header into, so the text sits at the bottom of the header.
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomLeft;
            }
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When checked, columns 0 up to the internal column count are shown only if the project
        /// allows each one, so a column the project hides stays hidden. When unchecked, the whole
        /// range is hidden without asking the project.
        /// </summary>
        private void cb_viewInternal_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_viewInternal.Checked == true)
            {
                // Here Columns[index].Index equals index, so the project is asked about the same
                // position the loop is visiting.
                for (int index = 0; index < _mProject.mInternal.GetInternalCols().Count; index++)
                {
                    if (_mProject.VisibleSummaryCol(dgv_summary.Columns[index].Index))
                    {
                        dgv_summary.Columns[index].Visible = true;
                    }

                }
            }
            else
            {
                for (int index = 0; index < _mProject.mInternal.GetInternalCols().Count; index++)
                {
                    dgv_summary.Columns[index].Visible = false;
                }
            }
        }

        private void cb_viewExternal_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_viewExternal.Checked == true)
            {
                // The range starts after the internal columns and covers the external count. With
                // 4 internal and 3 external columns, it touches indexes 4, 5 and 6.
                for (int index = _mProject.mInternal.GetInternalCols().Count; index < _mProject.mExternal.GetExternalCols().Count + _mProject.mInternal.GetInternalCols().Count; index++)
                {
                    if (_mProject.VisibleSummaryCol(dgv_summary.Columns[index].Index))
                    {
                        dgv_summary.Columns[index].Visible = true;
                    }
                }
            }
            else
            {
                for (int index = _mProject.mInternal.GetInternalCols().Count; index < _mProject.mExternal.GetExternalCols().Count + _mProject.mInternal.GetInternalCols().Count; index++)
                {
                    dgv_summary.Columns[index].Visible = false;
                }
            }
        }

        private void cb_viewExtra_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_viewExtra.Checked == true)
            {
                // The extra range runs from internal plus external count to the grid's last
                // column. With 4 + 3, it starts at index 7.
                for (int index = _mProject.mExternal.GetExternalCols().Count + _mProject.mInternal.GetInternalCols().Count; index < dgv_summary.Columns.Count; index++)
                {
                    if (_mProject.VisibleSummaryCol(dgv_summary.Columns[index].Index))
                    {
                        dgv_summary.Columns[index].Visible = true;
                    }
                }
            }
            else
            {
                for (int index = _mProject.mExternal.GetExternalCols().Count + _mProject.mInternal.GetInternalCols().Count; index < dgv_summary.Columns.Count; index++)
                {
                    dgv_summary.Columns[index].Visible = false;
                }
            }
        }

        /// <summary>
        /// For header cells only (row −1, excluding the top-left corner cell at column −1),
        /// background and content are painted into the lower half. The upper half is left for the
        /// group captions drawn in Paint. With a 46 px header, r2 starts 23 px down and is 23 px
        /// tall.
        /// </summary>
        private void dgv_summary_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                Rectangle r2 = e.CellBounds;
                r2.Y += e.CellBounds.Height / 2;
                r2.Height = e.CellBounds.Height / 2;
                e.PaintBackground(r2, true);
                e.PaintContent(r2);
                e.Handled = true;
            }

            // Check if this is the last visible column.
            // If so, make it single instead of none, to add the right border back to the original column.
            bool lastColumn = true;
            // Scans the columns to the right of this cell. If none of them is visible, this cell
            // gets a single right border. For example, in a grid with columns 0–5 where 4 and 5
            // are hidden, cells in column 3 get that border.
            if (e.ColumnIndex != -1)
            {
                for (int i = e.ColumnIndex + 1; i < dgv_summary.Columns.Count; ++i)
                {
                    if (dgv_summary.Columns[i].Visible == true)
                    {
                        lastColumn = false;
                        break;
                    }
                }
                if (lastColumn)
                {
                    e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                }
            }
        }

        /// <summary>
        /// Draws each group's caption as a filled band over the top half of the header. Each band
        /// starts at the group's first visible, on-screen column and spans the displayed widths of
        /// that group's later visible columns.
        /// </summary>
        private void dgv_summary_Paint(object sender, PaintEventArgs e)
        {

            string tabInternal = _mProject.GetInternalTabName();
            string tabExternal = _mProject.GetExternalTabName();
            string tabExtra = _mProject.GetExtraTabName();

            if (dgv_summary.ColumnCount > 0)
            {
                int countInternal = _mProject.GetInternalColumnHeaders().Count;
                int countExternal = _mProject.GetExternalColumnHeaders().Count;
                int countExtra = _mProject.GetExtraColumnHeaders().Count;

                // The search for the internal band's start begins at index 3 and stops before the
                // internal count. A band is drawn only if a visible, on-screen column exists in
                // that range.
                int firstIndex = GetFirstColumnVisible(3, countInternal);
                if (firstIndex != -1)
                {
                    Rectangle r1 = this.dgv_summary.GetCellDisplayRectangle(firstIndex, -1, true);

                    int w2 = 0;

                    // GetCellDisplayRectangle with cutOverflow true returns only the displayed
                    // part, so columns scrolled out of view add nothing to the width.
                    for (int i = firstIndex + 1; i < _mProject.GetInternalColumnHeaders().Count; i++)
                    {
                        if (dgv_summary.Columns[i].Visible == true)
                        {
                            w2 += this.dgv_summary.GetCellDisplayRectangle(i, -1, true).Width;
                        }
                    }

                    // If the first column sits at x = 0 while row headers are visible, the band is
                    // moved to start just after the row headers. It is then nudged one pixel off
                    // the top and left edges.
                    if (r1.X == 0 && dgv_summary.RowHeadersVisible == true)
                    {
                        r1.X = dgv_summary.RowHeadersWidth;
                    }
                    if (r1.Y == 0)
                    {
                        r1.Y = r1.Y + 1;
                    }
                    if (r1.X == 0)
                    {
                        r1.X = r1.X + 1;
                    }
                    // The −1 leaves a one-pixel gap before the next band. The height is half the
                    // header minus 2, so a 46 px header gives a 21 px band.
                    r1.Width = r1.Width + w2 - 1;
                    r1.Height = dgv_summary.ColumnHeadersHeight / 2 - 2;

                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r1);
                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisWord;
                    format.FormatFlags = StringFormatFlags.LineLimit;

                    // Text is drawn only when the band has a non-zero width and height.
                    if (r1.Width != 0 && r1.Height != 0)
                    {
                        e.Graphics.DrawString(tabInternal, this.dgv_summary.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(this.dgv_summary.ColumnHeadersDefaultCellStyle.ForeColor), r1, format);
                    }
                }

                // The external band covers indexes from the internal count up to the internal plus
                // external count.
                int secondIndex = GetFirstColumnVisible(countInternal, countInternal + countExternal);
                if (secondIndex != -1)
                {
                    Rectangle r2 = this.dgv_summary.GetCellDisplayRectangle(secondIndex, -1, true);

                    int w3 = 0;
                    int countTotal = 0;

                    countTotal = _mProject.GetExternalColumnHeaders().Count + _mProject.GetInternalColumnHeaders().Count;
                    for (int i = secondIndex + 1; i < countTotal; i++)
                    {
                        if (dgv_summary.Columns[i].Visible == true)
                        {
                            w3 += this.dgv_summary.GetCellDisplayRectangle(i, -1, true).Width;
                        }
                    }

                    r2.Width = r2.Width + w3 - 1;
                    // r2 is the full header cell, so halving its height and moving it down one
                    // pixel gives the same band size as the internal caption.
                    r2.Height = r2.Height / 2 - 2;
                    r2.Y = r2.Y + 1;

                    // Returning here ends the whole Paint handler, so the extra band is not drawn
                    // on this pass either.
                    if (r2.Width == 0)
                    {
                        return;
                    }
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r2);

                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisWord;
                    format.FormatFlags = StringFormatFlags.LineLimit;

                    e.Graphics.DrawString(tabExternal, this.dgv_summary.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(this.dgv_summary.ColumnHeadersDefaultCellStyle.ForeColor), r2, format);
                }

                int thirdIndex = GetFirstColumnVisible(countInternal + countExternal, countInternal + countExternal + countExtra);
                if (thirdIndex != -1)
                {
                    Rectangle r3 = this.dgv_summary.GetCellDisplayRectangle(thirdIndex, -1, true);
                    if (dgv_summary.Columns[thirdIndex].Visible == false)
                    {
                        r3.Width = 0;
                    }

                    int w4 = 0;
                    int countTotal2 = 0;

                    countTotal2 = countInternal + countExternal + countExtra;
                    for (int i = thirdIndex + 1; i < countTotal2; i++)
                    {
                        if (dgv_summary.Columns[i].Visible == true)
                        {
                            w4 += this.dgv_summary.GetCellDisplayRectangle(i, -1, true).Width;
                        }
                    }

                    // This band has no −1 because no band follows it.
                    r3.Width = r3.Width + w4;
                    r3.Height = r3.Height / 2 - 2;
                    r3.Y = r3.Y + 1;

                    if (r3.Width == 0)
                    {
                        return;
                    }
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.ControlDark), r3);

                    StringFormat format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    format.Trimming = StringTrimming.EllipsisWord;
                    format.FormatFlags = StringFormatFlags.LineLimit;

                    e.Graphics.DrawString(tabExtra, this.dgv_summary.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(this.dgv_summary.ColumnHeadersDefaultCellStyle.ForeColor), r3, format);
                }
            }
        }

        /// <summary>
        /// Returns the first index in [offset, maxColumn) whose column is visible and whose header
        /// has a non-zero displayed height, meaning it is at least partly on screen. Otherwise it
        /// returns −1. For example, with offset 4, maxColumn 7 and column 4 hidden, the result is 5
        /// if column 5 is displayed.
        /// </summary>
        private int GetFirstColumnVisible(int offset, int maxColumn)
        {
            for (int i = offset; i < maxColumn; i++)
            {
                if (dgv_summary.Columns[i].Visible == true)
                {
                    if (dgv_summary.GetCellDisplayRectangle(i, -1, true).Height != 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }


        /// <summary>
        /// Scrolling moves the columns under the caption bands, so the top half of the header is
        /// invalidated to make Paint redraw the bands at their new positions.
        /// </summary>
        private void dgv_summary_Scroll(object sender, ScrollEventArgs e)
        {
            Rectangle rtHeader = dgv_summary.DisplayRectangle;

            rtHeader.Height = dgv_summary.ColumnHeadersHeight / 2;

            dgv_summary.Invalidate(rtHeader);
        }

        /// <summary>
        /// A width change alters the band spans, so the same top-half area is repainted.
        /// </summary>
        private void dgv_summary_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            Rectangle rtHeader = dgv_summary.DisplayRectangle;

            rtHeader.Height = dgv_summary.ColumnHeadersHeight / 2;

            dgv_summary.Invalidate(rtHeader);
        }

        /// <summary>
        /// Exports what the user currently sees. Row 1 holds the headers of visible columns, and
        /// the rows below hold their cell values. Hidden columns are skipped, and the remaining
        /// ones are packed leftward.
        /// </summary>
        private void b_export_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                // An empty file name is treated as a cancelled dialog, and nothing is written.
                string filename = JalvirixUtils.FileUtils.SaveFileDialog("", JalvirixUtils.FileUtils.GetFilter(JalvirixUtils.FileUtils.EDialogFilter.Excel), "Save file", "", true);
                if (!string.IsNullOrEmpty(filename))
                {
                    var workbook = new ClosedXML.Excel.XLWorkbook();
                    var worksheet = workbook.Worksheets.Add("Signals");
                    worksheet.Name = "Signals";

                    // -> Step 1 - Headers
                    int position = 1;
                    // position advances only for visible columns. With columns 0–3 and column 1
                    // hidden, the headers land in columns 1, 2 and 3 of the sheet.
                    for (int i = 0; i < dgv_summary.Columns.Count; i++)
                    {
                        if (dgv_summary.Columns[i].Visible == true)
                        {
                            worksheet.Cell(1, position).Value = dgv_summary.Columns[i].HeaderText;
                            position++;
                        }
                    }

                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    // -> Step 2 - Contents
                    position = 1;
                    // Data starts at sheet row 2 (i + 2), below the headers. Convert.ToString
                    // turns a null cell value into an empty string.
                    for (int i = 0; i < dgv_summary.Rows.Count; i++)
                    {
                        position = 1;
                        for (int j = 0; j < dgv_summary.Columns.Count; j++)
                        {
                            if (dgv_summary.Columns[j].Visible == true)
                            {
                                worksheet.Cell(i + 2, position).Value = Convert.ToString(dgv_summary.Rows[i].Cells[j].Value);
                                position++;
                            }
                        }
                    }

                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    workbook.SaveAs(filename);

                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();

                    // The success message is shown over Application.OpenForms[0], while the error
                    // message below is owned by this form.
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_XLSExportedOK, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // On failure the cursor is reset, and the exception text is appended to the
                // resource message.
                Cursor.Current = Cursors.Default;
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_errorXLSExport + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Because KeyPreview is set, the form sees Escape even when the grid has focus. Escape
        /// with no modifiers closes the form the same way the cancel button does.
        /// </summary>
        private void frmExtraSummary_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                b_cancel_Click(null, null);
            }
        }
    }
}
