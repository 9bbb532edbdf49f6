using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClosedXML.Excel;
using MetroFramework;
using MetroFramework.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Projects;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.External;

namespace QuameTix
{
    /// <summary>
    /// Imports signals into the project from one of three sources, each read into its own grid:
    /// an Excel file written by the export (dgv_excel, one column per column of the signals
    /// table), a KNX ESF file (dgv_knxESF) or a KNX project (dgv_knxPROJ). The KNX sources are
    /// offered when the project joins BACnet or Modbus to KNX. After OK, frmMain passes the grid
    /// that holds rows to the project, with the options chosen here.
    /// </summary>
    public partial class frmImport : MetroForm
    {
        /// <summary>
        /// The Excel export writes six header rows, the column titles in row 7 and the signals
        /// from row 8 on.
        /// </summary>
        private const int EXCEL_TITLES_ROW = 7;
        private const int EXCEL_FIRST_ROW = 8;

        private readonly DataGridView _signals;
        private readonly string _internalPrefix;
        private readonly string _externalPrefix;
        private readonly JalvirixProject _project;

        /// <summary>
        /// How the KNX rows enter the project: 0 adds them at the end, 1 replaces every signal,
        /// 2 replaces the signals that use the same group address and adds the others.
        /// </summary>
        public int exportMode;
        public bool useGPName;
        public bool useGSName;
        public bool useGAName;
        public bool useObjectName;
        public string separator;

        public frmImport(DataGridView signals, string internalPrefix, string externalPrefix, JalvirixProject project)
        {
            Owner = Program.GetMainForm();
            _signals = signals;
            _internalPrefix = internalPrefix;
            _externalPrefix = externalPrefix;
            _project = project;
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(Name);
        }

        private void frmImport_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();

            // Only the BACnet and Modbus projects with KNX read KNX sources. Pages are removed
            // rather than hidden.
            if (_externalPrefix != "KX" || (_internalPrefix != "BS" && _internalPrefix != "MS"))
            {
                tc_import.TabPages.Remove(tp_knxESF);
                tc_import.TabPages.Remove(tp_knxPROJ);
            }
            UpdateOptions();
        }

        #region Excel

        private void b_openExcel_Click(object sender, EventArgs e)
        {
            string path = FileUtils.OpenFileDialog(JalvirixPaths._PATH_IMPORTFILE, FileUtils.EDialogFilter.Excel, "Open file", true);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            JalvirixPaths._PATH_IMPORTFILE = Path.GetDirectoryName(path);

            string error;
            Cursor.Current = Cursors.WaitCursor;
            bool read = ReadExcelFile(path, out error);
            Cursor.Current = Cursors.Default;
            if (!read)
            {
                MetroMessageBox.Show(this, error, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            l_excelFile.Text = path;
            UpdateOptions();
        }

        /// <summary>
        /// Fills dgv_excel from the "Signals" sheet. The sheet must have as many columns as the
        /// signals table. Every row is checked by the project; rows with errors are shown red,
        /// rows with warnings yellow.
        /// </summary>
        internal bool ReadExcelFile(string path, out string error)
        {
            error = "";
            ClearGrids();

            try
            {
                using (XLWorkbook workbook = new XLWorkbook(path))
                {
                    IXLWorksheet sheet;
                    if (!workbook.TryGetWorksheet("Signals", out sheet))
                    {
                        sheet = workbook.Worksheets.First();
                    }

                    int columns = _signals.Columns.Count;
                    int sheetColumns = sheet.Row(EXCEL_TITLES_ROW).LastCellUsed() == null ? 0 : sheet.Row(EXCEL_TITLES_ROW).LastCellUsed().Address.ColumnNumber;
                    if (sheetColumns != columns)
                    {
                        error = string.Format("The file has {0} columns and the signals table {1}. The file was not exported from a project of this type.", sheetColumns, columns);
                        return false;
                    }

                    for (int col = 0; col < columns; col++)
                    {
                        DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                        column.Name = _signals.Columns[col].Name;
                        column.HeaderText = _signals.Columns[col].HeaderText;
                        column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        dgv_excel.Columns.Add(column);
                    }

                    int lastRow = sheet.LastRowUsed() == null ? 0 : sheet.LastRowUsed().RowNumber();
                    for (int rowNumber = EXCEL_FIRST_ROW; rowNumber <= lastRow; rowNumber++)
                    {
                        string[] values = new string[columns];
                        bool empty = true;
                        for (int col = 0; col < columns; col++)
                        {
                            values[col] = ReadExcelText(sheet.Cell(rowNumber, col + 1));
                            if (values[col].Length > 0)
                            {
                                empty = false;
                            }
                        }
                        // The export also writes the grid's empty new-row line.
                        if (empty)
                        {
                            continue;
                        }
                        dgv_excel.Rows.Add(values);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to import the Excel file " + path, ex);
                ClearGrids();
                error = "Unable to read the file: " + ex.Message;
                return false;
            }

            return CheckExcelRows(out error);
        }

        /// <summary>
        /// The export writes every value as text behind an apostrophe.
        /// </summary>
        private static string ReadExcelText(IXLCell cell)
        {
            string text = cell.GetFormattedString() ?? "";
            if (text.StartsWith("'"))
            {
                text = text.Substring(1);
            }
            return text;
        }

        private bool CheckExcelRows(out string error)
        {
            error = "";
            int errors = 0;
            foreach (DataGridViewRow row in dgv_excel.Rows)
            {
                string message;
                RowValidation result = _project.CheckExcelRowIntegrity(row, out message);
                if (result == RowValidation.OK)
                {
                    continue;
                }
                row.ErrorText = message;
                if (result == RowValidation.WARNING || result == RowValidation.WARNING_WITH_OPTIONS)
                {
                    row.DefaultCellStyle.BackColor = Color.LightYellow;
                }
                else
                {
                    row.DefaultCellStyle.BackColor = Color.LightCoral;
                    if (errors == 0)
                    {
                        error = string.Format("Row {0}: {1}", row.Index + 1, message);
                    }
                    errors++;
                }
            }
            if (errors > 0)
            {
                error = string.Format("{0} rows have errors and cannot be imported.{1}{2}", errors, Environment.NewLine, error);
                return false;
            }
            return true;
        }

        #endregion Excel

        #region KNX

        private void b_openESF_Click(object sender, EventArgs e)
        {
            string path = FileUtils.OpenFileDialog(JalvirixPaths._PATH_KNXESF, FileUtils.EDialogFilter.EsfFile, "Open file", true);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            JalvirixPaths._PATH_KNXESF = Path.GetDirectoryName(path);

            Cursor.Current = Cursors.WaitCursor;
            ClearGrids();
            CreateKnxColumns(dgv_knxESF, false);
            List<DataGridViewRow> rows = ExtractRowsFromESF(path);
            Cursor.Current = Cursors.Default;
            if (rows == null || rows.Count == 0)
            {
                ClearGrids();
                MetroMessageBox.Show(this, "No group address could be read from the file.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                dgv_knxESF.Rows.AddRange(rows.ToArray());
            }
            l_esfFile.Text = path;
            UpdateOptions();
        }

        private void b_openKnxProj_Click(object sender, EventArgs e)
        {
            string path = FileUtils.OpenFileDialog(JalvirixPaths._PATH_KNXPROJ, FileUtils.EDialogFilter.KnxProjectFile, "Open file", true);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            JalvirixPaths._PATH_KNXPROJ = Path.GetDirectoryName(path);

            ClearGrids();
            CreateKnxColumns(dgv_knxPROJ, true);

            ExternalKnx knx = new ExternalKnx(false);
            knx.ResetProgressBarAndSetText += (s, args) =>
            {
                l_progress.Text = Convert.ToString(s);
                pb_import.Value = 0;
                Application.DoEvents();
            };
            knx.IncrementImportData += (s, args) =>
            {
                // Progress arrives as "done;total;...".
                string[] parts = Convert.ToString(s).Split(';');
                int done, total;
                if (parts.Length > 1 && int.TryParse(parts[0], out done) && int.TryParse(parts[1], out total) && total > 0)
                {
                    pb_import.Value = Math.Min(100, done * 100 / total);
                }
                Application.DoEvents();
            };

            Cursor.Current = Cursors.WaitCursor;
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            bool read = knx.ExtractRowsFromKnxProj(path, _internalPrefix, ref rows);
            Cursor.Current = Cursors.Default;
            l_progress.Text = "";
            pb_import.Value = 0;

            if (!read || rows.Count == 0)
            {
                ClearGrids();
                MetroMessageBox.Show(this, "No communication object could be read from the KNX project.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                dgv_knxPROJ.Rows.AddRange(rows.ToArray());
            }
            l_knxProjFile.Text = path;
            UpdateOptions();
        }

        /// <summary>
        /// Columns in the order the project reads the KNX rows: import, main group, middle group,
        /// name, [description,] address, DPT, listening addresses, BACnet type (or an empty
        /// Modbus column), U, T, Ri, W, R. The KNX project rows have the extra description.
        /// </summary>
        private void CreateKnxColumns(DataGridView dgv, bool isProject)
        {
            dgv.Columns.Clear();
            dgv.Columns.Add(new DataGridViewCheckBoxColumn { Name = "ch_import", HeaderText = "Import", Width = 50 });
            List<string> titles = new List<string> { "Main group", "Middle group", "Name" };
            if (isProject)
            {
                titles.Add("Description");
            }
            titles.AddRange(new string[] { "Address", "DPT", "Listening", _internalPrefix == "BS" ? "BACnet type" : "", "U", "T", "Ri", "W", "R" });
            for (int i = 0; i < titles.Count; i++)
            {
                DataGridViewColumn column = new DataGridViewTextBoxColumn();
                column.Name = "ch_knx" + i;
                column.HeaderText = titles[i];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                dgv.Columns.Add(column);
            }
        }

        /// <summary>
        /// Each line of an ESF file is "Main.Middle.Address", name and EIS type separated by tabs.
        /// Lines that cannot be read (the project name on the first line, for one) are skipped.
        /// </summary>
        private List<DataGridViewRow> ExtractRowsFromESF(string filename)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            try
            {
                foreach (string line in File.ReadLines(filename, Encoding.Default))
                {
                    DataGridViewRow row = CreateESFRow(line);
                    if (row != null)
                    {
                        rows.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return null;
            }
            return rows;
        }

        private DataGridViewRow CreateESFRow(string line)
        {
            try
            {
                string[] lineVals = line.Split('\t');
                if (lineVals.Length < 3)
                {
                    return null;
                }
                string[] groupFields = lineVals[0].Split('.');
                Array.Reverse(groupFields);
                ushort address;
                if (!JalvirixKnx.ConvertStringToKNXAddress(groupFields[0], out address))
                {
                    return null;
                }

                DataGridViewRow row = new DataGridViewRow();
                DataGridViewCheckBoxCell cellEnabled = new DataGridViewCheckBoxCell();
                cellEnabled.Value = true;
                row.Cells.Add(cellEnabled);

                AddTextCell(row, groupFields.Length > 2 ? groupFields[2] : "");
                AddTextCell(row, groupFields.Length > 1 ? groupFields[1] : "");
                AddTextCell(row, lineVals[1]);
                AddTextCell(row, groupFields[0]);

                DataGridViewComboBoxCell cellDpt = JalvirixKnx.AddSpecificDPTItemsToCombo(new DataGridViewComboBoxCell(), lineVals[2]);
                cellDpt.FlatStyle = FlatStyle.Flat;
                if (cellDpt.Value == null && cellDpt.Items.Count > 0)
                {
                    cellDpt.Value = cellDpt.Items[0];
                }
                row.Cells.Add(cellDpt);

                AddTextCell(row, lineVals.Length > 4 ? lineVals[4] : "");

                string type = "";
                if (_internalPrefix == "BS" && cellDpt.Value != null)
                {
                    type = JalvirixBACnet.ParseBacTypeString(JalvirixKnx.GetBACTypeFromKNXEIS(cellDpt.Value.ToString()));
                }
                AddTextCell(row, type);

                // A type ending in "O" (an output) is not written from KNX, one ending in "I" (an
                // input) is not sent to KNX.
                AddTextCell(row, JalvirixKnx.ReturnFlag(!type.EndsWith("O"), "U", " "));
                AddTextCell(row, JalvirixKnx.ReturnFlag(!type.EndsWith("I"), "T", " "));
                AddTextCell(row, " ");
                AddTextCell(row, JalvirixKnx.ReturnFlag(!type.EndsWith("O"), "W", " "));
                AddTextCell(row, JalvirixKnx.ReturnFlag(!type.EndsWith("I"), "R", " "));

                // An EIS type with no known DPT cannot be imported: the row is greyed and locked.
                if (cellDpt.Value == null)
                {
                    row.DefaultCellStyle.ForeColor = Color.DarkGray;
                    row.DefaultCellStyle.BackColor = Color.LightGray;
                    cellEnabled.Value = false;
                    row.ReadOnly = true;
                }
                return row;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return null;
            }
        }

        private static void AddTextCell(DataGridViewRow row, string value)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = value;
            row.Cells.Add(cell);
        }

        #endregion KNX

        private void ClearGrids()
        {
            foreach (DataGridView dgv in new DataGridView[] { dgv_excel, dgv_knxESF, dgv_knxPROJ })
            {
                dgv.Rows.Clear();
                dgv.Columns.Clear();
            }
            l_excelFile.Text = "";
            l_esfFile.Text = "";
            l_knxProjFile.Text = "";
        }

        private void UpdateOptions()
        {
            bool knxRows = dgv_knxESF.RowCount > 0 || dgv_knxPROJ.RowCount > 0;
            p_excelOptions.Visible = !knxRows;
            p_knxOptions.Visible = knxRows;
            b_ok.Enabled = (dgv_excel.RowCount > 0 && !dgv_excel.Rows.Cast<DataGridViewRow>().Any(r => r.DefaultCellStyle.BackColor == Color.LightCoral)) || knxRows;
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            if (rb_knxReplaceAll.Checked)
            {
                exportMode = 1;
            }
            else if (rb_knxReplaceGA.Checked)
            {
                exportMode = 2;
            }
            else
            {
                exportMode = 0;
            }
            useGPName = cb_useGPName.Checked;
            useGSName = cb_useGSName.Checked;
            useGAName = cb_useGAName.Checked;
            useObjectName = cb_useObjectName.Checked;
            separator = tb_separator.Text;

            // Pending edits (an unticked import box) must reach the grid before it is read.
            dgv_knxESF.EndEdit();
            dgv_knxPROJ.EndEdit();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Keeps the grid from showing its default data-error dialog.
            e.Cancel = true;
        }
    }
}
