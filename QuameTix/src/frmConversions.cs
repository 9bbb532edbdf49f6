using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Forms;
using QuameTix.Enums;

namespace QuameTix
{
    /// <summary>
    /// Edits the project's conversions: the filters and the operations (scale or arithmetic)
    /// that signals refer to by index. The grids work on copies; OK writes the changes into the
    /// lists given to the constructor, putting a new object in place of every changed, added or
    /// removed entry, so the caller can tell whether anything changed. Cancel leaves them as
    /// they were.
    /// </summary>
    public partial class frmConversions : MetroForm
    {
        private const int COL_INDEX = 0;
        private const int COL_DESCRIPTION = 1;
        private const int COL_TYPE = 2;
        private const int COL_PARAM1 = 3;

        private readonly List<Conversion> _filters;
        private readonly List<Conversion> _operations;

        /// <summary>
        /// Filters after OK: the list given to the constructor, with the changes written in.
        /// </summary>
        public List<Conversion> Filters
        {
            get { return _filters; }
        }

        /// <summary>
        /// Operations after OK: the list given to the constructor, with the changes written in.
        /// </summary>
        public List<Conversion> Operations
        {
            get { return _operations; }
        }

        public frmConversions(List<Conversion> filters, List<Conversion> operations)
        {
            Owner = Program.GetMainForm();
            _filters = filters;
            _operations = operations;
            InitializeComponent();

            ch_operationType.Items.Add(ConversionType.SCALE.ToString());
            ch_operationType.Items.Add(ConversionType.ARITH.ToString());
            // Types the editor does not offer still show for the entries that have them.
            foreach (Conversion operation in _operations)
            {
                if (!ch_operationType.Items.Contains(operation.Type.ToString()))
                {
                    ch_operationType.Items.Add(operation.Type.ToString());
                }
            }

            FillGrid(dgv_filters, _filters);
            FillGrid(dgv_operations, _operations);
            JalvirixAnalytics.TrackScreen(Name);
        }

        private static void FillGrid(DataGridView dgv, List<Conversion> conversions)
        {
            dgv.Rows.Clear();
            foreach (Conversion conv in conversions)
            {
                AddRow(dgv, conv);
            }
        }

        private static void AddRow(DataGridView dgv, Conversion conv)
        {
            int row = dgv.Rows.Add(conv.Index, conv.Description, conv.Type.ToString(),
                FormatParam(conv.Param1), FormatParam(conv.Param2), FormatParam(conv.Param3), FormatParam(conv.Param4));
            dgv.Rows[row].Tag = conv;
        }

        private static string FormatParam(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// New entries take the next free index, so the indexes that signals use stay valid.
        /// </summary>
        private static int NextIndex(DataGridView dgv)
        {
            int next = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                next = Math.Max(next, Convert.ToInt32(row.Cells[COL_INDEX].Value) + 1);
            }
            return next;
        }

        private void b_addFilter_Click(object sender, EventArgs e)
        {
            AddRow(dgv_filters, JalvirixConversion.CreateDefaultFilter(NextIndex(dgv_filters)));
        }

        private void b_addOperation_Click(object sender, EventArgs e)
        {
            AddRow(dgv_operations, JalvirixConversion.CreateDefaultOperation(NextIndex(dgv_operations)));
        }

        private void b_deleteFilter_Click(object sender, EventArgs e)
        {
            DeleteSelected(dgv_filters);
        }

        private void b_deleteOperation_Click(object sender, EventArgs e)
        {
            DeleteSelected(dgv_operations);
        }

        private static void DeleteSelected(DataGridView dgv)
        {
            foreach (DataGridViewRow row in dgv.SelectedRows.Cast<DataGridViewRow>().ToList())
            {
                dgv.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Reads the grid back into conversions. Returns false, with the row and column in the
        /// message, when a parameter is not a number.
        /// </summary>
        private bool ReadGrid(DataGridView dgv, out List<Conversion> result, out string error)
        {
            result = new List<Conversion>();
            error = "";
            foreach (DataGridViewRow row in dgv.Rows)
            {
                Conversion original = (Conversion)row.Tag;
                Conversion conv = new Conversion(original);
                conv.Description = Convert.ToString(row.Cells[COL_DESCRIPTION].Value);
                conv.Type = (ConversionType)Enum.Parse(typeof(ConversionType), Convert.ToString(row.Cells[COL_TYPE].Value));

                float[] values = new float[4];
                for (int i = 0; i < 4; i++)
                {
                    string text = Convert.ToString(row.Cells[COL_PARAM1 + i].Value).Replace(',', '.');
                    if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    {
                        error = string.Format("{0} {1}: invalid value of {2}", conv.Description, conv.Index, dgv.Columns[COL_PARAM1 + i].HeaderText);
                        return false;
                    }
                }
                conv.Param1 = values[0];
                conv.Param2 = values[1];
                conv.Param3 = values[2];
                conv.Param4 = values[3];

                // Unchanged entries keep their object, so the caller sees no change for them.
                result.Add(SameConversion(original, conv) ? original : conv);
            }
            return true;
        }

        private static bool SameConversion(Conversion a, Conversion b)
        {
            return a.Index == b.Index && a.Description == b.Description && a.Type == b.Type && a.Param1 == b.Param1
                && a.Param2 == b.Param2 && a.Param3 == b.Param3 && a.Param4 == b.Param4 && a.IsLastConversion == b.IsLastConversion;
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            dgv_filters.EndEdit();
            dgv_operations.EndEdit();

            List<Conversion> filters;
            List<Conversion> operations;
            string error;
            if (!ReadGrid(dgv_filters, out filters, out error) || !ReadGrid(dgv_operations, out operations, out error))
            {
                MetroMessageBox.Show(this, error, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            _filters.Clear();
            _filters.AddRange(filters);
            _operations.Clear();
            _operations.AddRange(operations);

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
