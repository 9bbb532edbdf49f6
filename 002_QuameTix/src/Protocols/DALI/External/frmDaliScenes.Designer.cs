namespace QuameTix.Protocols.DALI.External
{
    partial class frmDaliScenes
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
            this.l_scenes = new MetroFramework.Controls.MetroLabel();
            this.dgv_scenes = new System.Windows.Forms.DataGridView();
            this.col_unit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_scenes)).BeginInit();
            this.SuspendLayout();
            // 
            // l_scenes
            // 
            this.l_scenes.Location = new System.Drawing.Point(23, 64);
            this.l_scenes.Name = "l_scenes";
            this.l_scenes.Size = new System.Drawing.Size(660, 23);
            this.l_scenes.Text = "Scene levels in % (empty: the unit is not in the scene)";
            // 
            // dgv_scenes
            // 
            this.dgv_scenes.AllowUserToAddRows = false;
            this.dgv_scenes.AllowUserToDeleteRows = false;
            this.dgv_scenes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_unit});
            this.dgv_scenes.Location = new System.Drawing.Point(23, 90);
            this.dgv_scenes.Name = "dgv_scenes";
            this.dgv_scenes.RowHeadersVisible = false;
            this.dgv_scenes.Size = new System.Drawing.Size(720, 400);
            this.dgv_scenes.TabIndex = 0;
            this.dgv_scenes.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_scenes_CellValidating);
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
            this.b_save.Location = new System.Drawing.Point(563, 505);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 28);
            this.b_save.TabIndex = 1;
            this.b_save.Text = "Save";
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(658, 505);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDaliScenes
            // 
            this.ClientSize = new System.Drawing.Size(766, 553);
            this.Controls.Add(this.l_scenes);
            this.Controls.Add(this.dgv_scenes);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDaliScenes";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALI Scenes";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_scenes)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_scenes;
        internal System.Windows.Forms.DataGridView dgv_scenes;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_unit;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
