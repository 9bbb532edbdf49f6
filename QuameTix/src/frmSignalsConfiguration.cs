using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework.Controls;
using MetroFramework.Forms;

namespace QuameTix
{
    /// <summary>
    /// Lets the user choose which columns of the signals table are shown. The form works on
    /// copies of the columns: commonCols, internalCols and externalCols keep the order they were
    /// given in, and after OK the caller copies each Visible back to the grid column at the same
    /// position. Cancel leaves the grid as it was.
    /// </summary>
    public partial class frmSignalsConfiguration : MetroForm
    {
        public List<DataGridViewColumn> commonCols;
        public List<DataGridViewColumn> internalCols;
        public List<DataGridViewColumn> externalCols;

        private readonly List<KeyValuePair<MetroCheckBox, DataGridViewColumn>> _checks = new List<KeyValuePair<MetroCheckBox, DataGridViewColumn>>();

        /// <summary>
        /// internalIdxSelectables and externalIdxSelectables list the positions, in internalCols
        /// and externalCols, of the columns the user may show or hide. Null means every column.
        /// Columns not listed keep their visibility.
        /// </summary>
        public frmSignalsConfiguration(List<DataGridViewColumn> common, List<DataGridViewColumn> internalColumns, List<DataGridViewColumn> externalColumns,
            string internalName, string externalName, int[] internalIdxSelectables, int[] externalIdxSelectables, bool conversionsEnabled)
        {
            Owner = Program.GetMainForm();
            InitializeComponent();

            commonCols = CopyColumns(common);
            internalCols = CopyColumns(internalColumns);
            externalCols = CopyColumns(externalColumns);

            l_common.Text = conversionsEnabled ? "General and conversions" : "General";
            l_internal.Text = internalName;
            l_external.Text = externalName;

            AddChecks(flp_common, commonCols, null);
            AddChecks(flp_internal, internalCols, internalIdxSelectables);
            AddChecks(flp_external, externalCols, externalIdxSelectables);

            JalvirixAnalytics.TrackScreen(Name);
        }

        private static List<DataGridViewColumn> CopyColumns(List<DataGridViewColumn> columns)
        {
            List<DataGridViewColumn> copies = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in columns)
            {
                DataGridViewTextBoxColumn copy = new DataGridViewTextBoxColumn();
                copy.Name = column.Name;
                copy.HeaderText = column.HeaderText;
                copy.Visible = column.Visible;
                copies.Add(copy);
            }
            return copies;
        }

        private void AddChecks(FlowLayoutPanel panel, List<DataGridViewColumn> columns, int[] selectables)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                MetroCheckBox check = new MetroCheckBox();
                string text = columns[i].HeaderText;
                check.Text = string.IsNullOrEmpty(text) ? columns[i].Name : text.Replace(Environment.NewLine, " ").Replace("\n", " ");
                check.Checked = columns[i].Visible;
                check.Enabled = selectables == null || selectables.Contains(i);
                check.AutoSize = true;
                check.Margin = new Padding(3, 3, 12, 3);
                panel.Controls.Add(check);
                _checks.Add(new KeyValuePair<MetroCheckBox, DataGridViewColumn>(check, columns[i]));
            }
        }

        private void b_ok_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<MetroCheckBox, DataGridViewColumn> item in _checks)
            {
                item.Value.Visible = item.Key.Checked;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_all_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<MetroCheckBox, DataGridViewColumn> item in _checks)
            {
                if (item.Key.Enabled)
                {
                    item.Key.Checked = true;
                }
            }
        }
    }
}
