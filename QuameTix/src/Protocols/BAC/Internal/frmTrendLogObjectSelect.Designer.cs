namespace QuameTix.Protocols.BAC.Internal
{

    partial class frmTrendLogObjectSelect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgv_objects = new System.Windows.Forms.DataGridView();
            this.ch_select = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ch_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_instance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.l_count = new MetroFramework.Controls.MetroLabel();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_objects
            // 
            this.dgv_objects.AllowUserToAddRows = false;
            this.dgv_objects.AllowUserToDeleteRows = false;
            this.dgv_objects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_objects.BackgroundColor = System.Drawing.Color.White;
            this.dgv_objects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_objects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_select,
            this.ch_index,
            this.ch_name,
            this.ch_type,
            this.ch_instance});
            this.dgv_objects.Location = new System.Drawing.Point(23, 63);
            this.dgv_objects.Name = "dgv_objects";
            this.dgv_objects.RowHeadersVisible = false;
            this.dgv_objects.Size = new System.Drawing.Size(454, 300);
            this.dgv_objects.TabIndex = 0;
            this.dgv_objects.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_objects_CellValueChanged);
            this.dgv_objects.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_objects_CurrentCellDirtyStateChanged);
            // 
            // ch_select
            // 
            this.ch_select.HeaderText = "";
            this.ch_select.Name = "ch_select";
            this.ch_select.Width = 30;
            // 
            // ch_index
            // 
            this.ch_index.HeaderText = "#";
            this.ch_index.Name = "ch_index";
            this.ch_index.ReadOnly = true;
            this.ch_index.Width = 45;
            // 
            // ch_name
            // 
            this.ch_name.HeaderText = "Name";
            this.ch_name.Name = "ch_name";
            this.ch_name.ReadOnly = true;
            this.ch_name.Width = 180;
            // 
            // ch_type
            // 
            this.ch_type.HeaderText = "Type";
            this.ch_type.Name = "ch_type";
            this.ch_type.ReadOnly = true;
            this.ch_type.Width = 100;
            // 
            // ch_instance
            // 
            this.ch_instance.HeaderText = "Instance";
            this.ch_instance.Name = "ch_instance";
            this.ch_instance.ReadOnly = true;
            this.ch_instance.Width = 80;
            // 
            // l_count
            // 
            this.l_count.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.l_count.Location = new System.Drawing.Point(23, 375);
            this.l_count.Name = "l_count";
            this.l_count.Size = new System.Drawing.Size(150, 23);
            this.l_count.TabIndex = 1;
            // 
            // b_ok
            // 
            this.b_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.b_ok.Location = new System.Drawing.Point(296, 372);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 2;
            this.b_ok.Text = "OK";
            this.b_ok.UseSelectable = true;
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.b_cancel.Location = new System.Drawing.Point(392, 372);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 3;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmTrendLogObjectSelect
            // 
            this.ClientSize = new System.Drawing.Size(500, 420);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.l_count);
            this.Controls.Add(this.dgv_objects);
            this.Name = "frmTrendLogObjectSelect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgv_objects;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ch_select;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_type;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_instance;
        private MetroFramework.Controls.MetroLabel l_count;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
