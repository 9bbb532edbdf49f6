using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework.Forms;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Edits the groups of a port (enabled, description) and which units belong to each group.
    /// It works on copies: groups and ecgList hold the result once the dialog closes with OK, and
    /// only the groups and units that changed are new objects.
    /// </summary>
    public partial class frmDaliGroups : MetroForm
    {
        private const int COL_GROUP_INDEX = 0;
        private const int COL_GROUP_ENABLED = 1;
        private const int COL_GROUP_DESCRIPTION = 2;
        private const int COL_UNIT = 0;

        /// <summary>
        /// A DALI line has 16 groups (0 to 15).
        /// </summary>
        public const int MAX_GROUPS = 16;

        public List<DaliGroup> groups;
        public List<DaliEcg> ecgList;

        public frmDaliGroups(List<DaliEcg> ecgs, List<DaliGroup> portGroups)
        {
            InitializeComponent();

            ecgList = ecgs.ToList();
            groups = portGroups.ToList();

            dgv_groups.Rows.Clear();
            foreach (DaliGroup group in groups)
            {
                dgv_groups.Rows.Add(group.index.ToString(), group.enabled, group.description);
            }

            for (int g = 0; g < MAX_GROUPS; g++)
            {
                DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
                column.Name = "G" + g.ToString();
                column.HeaderText = "G" + g.ToString();
                column.Width = 32;
                dgv_members.Columns.Add(column);
            }
            foreach (DaliEcg ecg in ecgList)
            {
                object[] cells = new object[MAX_GROUPS + 1];
                cells[COL_UNIT] = ecg.description;
                for (int g = 0; g < MAX_GROUPS; g++)
                {
                    cells[g + 1] = ecg.groups != null && ecg.groups.Contains(g);
                }
                dgv_members.Rows.Add(cells);
            }
        }

        /// <summary>
        /// Takes the tables into groups and ecgList. A group or unit is replaced by a new object
        /// only when one of its values differs.
        /// </summary>
        internal void SaveConfiguration()
        {
            dgv_groups.EndEdit();
            dgv_members.EndEdit();

            for (int i = 0; i < groups.Count; i++)
            {
                bool enabled = Convert.ToBoolean(dgv_groups.Rows[i].Cells[COL_GROUP_ENABLED].Value);
                string description = Convert.ToString(dgv_groups.Rows[i].Cells[COL_GROUP_DESCRIPTION].Value) ?? "";
                if (groups[i].enabled != enabled || groups[i].description != description)
                {
                    DaliGroup changed = new DaliGroup(groups[i]);
                    changed.enabled = enabled;
                    changed.description = description;
                    groups[i] = changed;
                }
            }

            for (int i = 0; i < ecgList.Count; i++)
            {
                List<int> memberOf = new List<int>();
                for (int g = 0; g < MAX_GROUPS; g++)
                {
                    if (Convert.ToBoolean(dgv_members.Rows[i].Cells[g + 1].Value))
                    {
                        memberOf.Add(g);
                    }
                }
                List<int> oldGroups = ecgList[i].groups ?? new List<int>();
                if (!oldGroups.OrderBy(x => x).SequenceEqual(memberOf))
                {
                    DaliEcg changed = new DaliEcg(ecgList[i]);
                    changed.groups = memberOf;
                    ecgList[i] = changed;
                }
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            SaveConfiguration();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
