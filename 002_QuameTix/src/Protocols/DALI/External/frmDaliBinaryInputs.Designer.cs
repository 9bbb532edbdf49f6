namespace QuameTix.Protocols.DALI.External
{
    partial class frmDaliBinaryInputs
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
            this.l_inputs = new MetroFramework.Controls.MetroLabel();
            this.dgv_inputs = new System.Windows.Forms.DataGridView();
            this.col_input = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_mode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_switchMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_level = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_scene = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_dimmerMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_target = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_group = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_address = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_cyclic = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_cyclicTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_inputs)).BeginInit();
            this.SuspendLayout();
            // 
            // l_inputs
            // 
            this.l_inputs.Location = new System.Drawing.Point(23, 64);
            this.l_inputs.Name = "l_inputs";
            this.l_inputs.Size = new System.Drawing.Size(600, 23);
            this.l_inputs.Text = "Binary inputs of the channel";
            // 
            // dgv_inputs
            // 
            this.dgv_inputs.AllowUserToAddRows = false;
            this.dgv_inputs.AllowUserToDeleteRows = false;
            this.dgv_inputs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_input,
            this.col_mode,
            this.col_switchMode,
            this.col_level,
            this.col_scene,
            this.col_dimmerMode,
            this.col_time,
            this.col_target,
            this.col_group,
            this.col_address,
            this.col_cyclic,
            this.col_cyclicTime});
            this.dgv_inputs.Location = new System.Drawing.Point(23, 90);
            this.dgv_inputs.Name = "dgv_inputs";
            this.dgv_inputs.RowHeadersVisible = false;
            this.dgv_inputs.Size = new System.Drawing.Size(940, 200);
            this.dgv_inputs.TabIndex = 0;
            // 
            // columns
            // 
            this.col_input.HeaderText = "Input";
            this.col_input.Name = "col_input";
            this.col_input.ReadOnly = true;
            this.col_input.Width = 50;
            this.col_mode.HeaderText = "Mode";
            this.col_mode.Name = "col_mode";
            this.col_mode.Width = 90;
            this.col_switchMode.HeaderText = "Switch";
            this.col_switchMode.Name = "col_switchMode";
            this.col_switchMode.Width = 70;
            this.col_level.HeaderText = "Level (%)";
            this.col_level.Name = "col_level";
            this.col_level.Width = 70;
            this.col_scene.HeaderText = "Scene";
            this.col_scene.Name = "col_scene";
            this.col_scene.Width = 60;
            this.col_dimmerMode.HeaderText = "Dimmer";
            this.col_dimmerMode.Name = "col_dimmerMode";
            this.col_dimmerMode.Width = 90;
            this.col_time.HeaderText = "Step time (ms)";
            this.col_time.Name = "col_time";
            this.col_time.Width = 90;
            this.col_target.HeaderText = "Target";
            this.col_target.Name = "col_target";
            this.col_target.Width = 100;
            this.col_group.HeaderText = "Group";
            this.col_group.Name = "col_group";
            this.col_group.Width = 60;
            this.col_address.HeaderText = "Short address";
            this.col_address.Name = "col_address";
            this.col_address.Width = 80;
            this.col_cyclic.HeaderText = "Cyclic";
            this.col_cyclic.Name = "col_cyclic";
            this.col_cyclic.Width = 50;
            this.col_cyclicTime.HeaderText = "Cyclic time (s)";
            this.col_cyclicTime.Name = "col_cyclicTime";
            this.col_cyclicTime.Width = 90;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(783, 305);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 28);
            this.b_save.TabIndex = 1;
            this.b_save.Text = "Save";
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(878, 305);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDaliBinaryInputs
            // 
            this.ClientSize = new System.Drawing.Size(986, 353);
            this.Controls.Add(this.l_inputs);
            this.Controls.Add(this.dgv_inputs);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDaliBinaryInputs";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DALI Binary Inputs";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_inputs)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_inputs;
        internal System.Windows.Forms.DataGridView dgv_inputs;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_input;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_mode;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_switchMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_level;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_scene;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_dimmerMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_time;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_target;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_group;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_address;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_cyclic;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_cyclicTime;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
