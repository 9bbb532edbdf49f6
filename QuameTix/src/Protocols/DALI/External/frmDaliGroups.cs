/*
 * Edits group settings and group membership in two grids. The group grid has one row per group:
 * index, enabled, description. The member grid has one row per unit, with a checkbox column for
 * each of the 16 groups added at runtime. Both lists are new lists holding the caller's objects.
 * SaveConfiguration replaces an entry with a copy-constructed object only when its values changed,
 * so the caller's objects are never edited. Row i of each grid matches entry i, since rows cannot
 * be added or deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.DALI.External
{
    /// <summary>
    /// Edits the groups of a port (enabled, description) and which units belong to each group.
    /// It works on copies: groups and ecgList hold the result once the dialog closes with OK, and
    /// only the groups and units that changed are new objects.
    /// </summary>
    public class frmDaliGroups : MetroFramework.Forms.MetroForm
    {
        private const int COL_GROUP_INDEX = 0;
        private const int COL_GROUP_ENABLED = 1;
        private const int COL_GROUP_DESCRIPTION = 2;
        /// <summary>
        /// Unit names sit in column 0, so group g uses column g + 1.
        /// </summary>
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

            // ToList builds new lists, so replacing entries here does not change the caller's
            // lists.
            ecgList = ecgs.ToList();
            groups = portGroups.ToList();

            dgv_groups.Rows.Clear();
            foreach (DaliGroup group in groups)
            {
                dgv_groups.Rows.Add(group.index.ToString(), group.enabled, group.description);
            }

            // These columns follow col_unit from InitializeComponent, so column G0 is index 1.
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
                    // A unit with null groups shows no boxes checked. Example: groups {0, 3}
                    // checks G0 and G3.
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
                // An empty description cell is compared as the empty string.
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
                // memberOf is filled in ascending order, so the old list is sorted before the
                // comparison. Example: old {3, 0} with G0 and G3 checked gives {0, 3} on both
                // sides, so the unit is kept unchanged.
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
                    // The copy gets the new list, and the original unit object is left as it was.
                    DaliEcg changed = new DaliEcg(ecgList[i]);
                    changed.groups = memberOf;
                    ecgList[i] = changed;
                }
            }
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // Saving cannot fail, so the dialog always closes with OK.
            SaveConfiguration();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.l_groups = new MetroFramework.Controls.MetroLabel();
            this.dgv_groups = new System.Windows.Forms.DataGridView();
            this.col_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_enabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.l_members = new MetroFramework.Controls.MetroLabel();
            this.dgv_members = new System.Windows.Forms.DataGridView();
            this.col_unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_members)).BeginInit();
            this.SuspendLayout();
            // 
            // l_groups
            // 
            this.l_groups.Location = new System.Drawing.Point(23, 64);
            this.l_groups.Name = "l_groups";
            this.l_groups.Size = new System.Drawing.Size(300, 23);
            this.l_groups.Text = "Groups";
            // 
            // dgv_groups
            // 
            this.dgv_groups.AllowUserToAddRows = false;
            this.dgv_groups.AllowUserToDeleteRows = false;
            this.dgv_groups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_index,
            this.col_enabled,
            this.col_description});
            this.dgv_groups.Location = new System.Drawing.Point(23, 90);
            this.dgv_groups.Name = "dgv_groups";
            this.dgv_groups.RowHeadersVisible = false;
            this.dgv_groups.Size = new System.Drawing.Size(354, 230);
            this.dgv_groups.TabIndex = 0;
            // 
            // col_index
            // 
            this.col_index.HeaderText = "Group";
            this.col_index.Name = "col_index";
            this.col_index.ReadOnly = true;
            this.col_index.Width = 60;
            // 
            // col_enabled
            // 
            this.col_enabled.HeaderText = "Enabled";
            this.col_enabled.Name = "col_enabled";
            this.col_enabled.Width = 70;
            // 
            // col_description
            // 
            this.col_description.HeaderText = "Description";
            this.col_description.Name = "col_description";
            this.col_description.Width = 200;
            // 
            // l_members
            // 
            this.l_members.Location = new System.Drawing.Point(23, 330);
            this.l_members.Name = "l_members";
            this.l_members.Size = new System.Drawing.Size(300, 23);
            this.l_members.Text = "Units in each group";
            // 
            // dgv_members
            // 
            this.dgv_members.AllowUserToAddRows = false;
            this.dgv_members.AllowUserToDeleteRows = false;
            this.dgv_members.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_unit});
            this.dgv_members.Location = new System.Drawing.Point(23, 356);
            this.dgv_members.Name = "dgv_members";
            this.dgv_members.RowHeadersVisible = false;
            this.dgv_members.Size = new System.Drawing.Size(660, 230);
            this.dgv_members.TabIndex = 1;
            // 
            // col_unit
            // 
            this.col_unit.HeaderText = "Unit";
            this.col_unit.Name = "col_unit";
            this.col_unit.ReadOnly = true;
            this.col_unit.Width = 120;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(503, 600);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 28);
            this.b_save.TabIndex = 2;
            this.b_save.Text = "Save";
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(598, 600);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 3;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDaliGroups
            // 
            this.ClientSize = new System.Drawing.Size(706, 648);
            this.Controls.Add(this.l_groups);
            this.Controls.Add(this.dgv_groups);
            this.Controls.Add(this.l_members);
            this.Controls.Add(this.dgv_members);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDaliGroups";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALI Groups";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_groups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_members)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_groups;
        internal System.Windows.Forms.DataGridView dgv_groups;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_index;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_enabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_description;
        private MetroFramework.Controls.MetroLabel l_members;
        internal System.Windows.Forms.DataGridView dgv_members;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_unit;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
