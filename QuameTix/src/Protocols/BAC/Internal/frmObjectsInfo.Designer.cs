namespace QuameTix.Protocols.BAC.Internal
{
    partial class frmObjectsInfo
    {
        protected internal System.ComponentModel.IContainer components = null;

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
            this.dgv_objectsInfo = new System.Windows.Forms.DataGridView();
            this.ch_type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_count = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_active = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.l_total = new MetroFramework.Controls.MetroLabel();
            this.b_close = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objectsInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_objectsInfo
            // 
            this.dgv_objectsInfo.AllowUserToAddRows = false;
            this.dgv_objectsInfo.AllowUserToDeleteRows = false;
            this.dgv_objectsInfo.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_objectsInfo.BackgroundColor = System.Drawing.Color.White;
            this.dgv_objectsInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_objectsInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_type,
            this.ch_count,
            this.ch_active});
            this.dgv_objectsInfo.Location = new System.Drawing.Point(23, 63);
            this.dgv_objectsInfo.Name = "dgv_objectsInfo";
            this.dgv_objectsInfo.ReadOnly = true;
            this.dgv_objectsInfo.RowHeadersVisible = false;
            this.dgv_objectsInfo.Size = new System.Drawing.Size(414, 300);
            this.dgv_objectsInfo.TabIndex = 0;
            // 
            // ch_type
            // 
            this.ch_type.HeaderText = "Object type";
            this.ch_type.Name = "ch_type";
            this.ch_type.ReadOnly = true;
            // 
            // ch_count
            // 
            this.ch_count.HeaderText = "Objects";
            this.ch_count.Name = "ch_count";
            this.ch_count.ReadOnly = true;
            // 
            // ch_active
            // 
            this.ch_active.HeaderText = "Active";
            this.ch_active.Name = "ch_active";
            this.ch_active.ReadOnly = true;
            // 
            // l_total
            // 
            this.l_total.Location = new System.Drawing.Point(23, 372);
            this.l_total.Name = "l_total";
            this.l_total.Size = new System.Drawing.Size(300, 20);
            this.l_total.Text = "Total objects:";
            // 
            // b_close
            // 
            this.b_close.Location = new System.Drawing.Point(352, 372);
            this.b_close.Name = "b_close";
            this.b_close.Size = new System.Drawing.Size(85, 28);
            this.b_close.TabIndex = 1;
            this.b_close.Text = "Close";
            this.b_close.Click += new System.EventHandler(this.b_close_Click);
            // 
            // frmObjectsInfo
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(460, 415);
            this.Controls.Add(this.b_close);
            this.Controls.Add(this.l_total);
            this.Controls.Add(this.dgv_objectsInfo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmObjectsInfo";
            this.ShowInTaskbar = false;
            this.Text = "BACnet objects";
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objectsInfo)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgv_objectsInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_type;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_count;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_active;
        private MetroFramework.Controls.MetroLabel l_total;
        private MetroFramework.Controls.MetroButton b_close;
    }
}
