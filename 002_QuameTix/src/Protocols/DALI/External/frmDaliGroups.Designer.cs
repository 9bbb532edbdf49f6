namespace QuameTix.Protocols.DALI.External
{
    partial class frmDaliGroups
    {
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
