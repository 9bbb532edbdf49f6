namespace QuameTix
{
    partial class frmConversions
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
            this.dgv_filters = new System.Windows.Forms.DataGridView();
            this.ch_filterIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_filterDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_filterType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_filterParam1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_filterParam2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_filterParam3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_filterParam4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_operations = new System.Windows.Forms.DataGridView();
            this.ch_operationIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_operationDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_operationType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ch_operationParam1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_operationParam2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_operationParam3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_operationParam4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.l_filters = new MetroFramework.Controls.MetroLabel();
            this.l_operations = new MetroFramework.Controls.MetroLabel();
            this.b_addFilter = new MetroFramework.Controls.MetroButton();
            this.b_deleteFilter = new MetroFramework.Controls.MetroButton();
            this.b_addOperation = new MetroFramework.Controls.MetroButton();
            this.b_deleteOperation = new MetroFramework.Controls.MetroButton();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // dgv_filters
            // 
            ((System.ComponentModel.ISupportInitialize)(this.dgv_filters)).BeginInit();
            this.dgv_filters.AllowUserToAddRows = false;
            this.dgv_filters.AllowUserToDeleteRows = false;
            this.dgv_filters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_filters.BackgroundColor = System.Drawing.Color.White;
            this.dgv_filters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_filters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.ch_filterIndex, this.ch_filterDescription, this.ch_filterType, this.ch_filterParam1, this.ch_filterParam2, this.ch_filterParam3, this.ch_filterParam4 });
            this.dgv_filters.Location = new System.Drawing.Point(20, 85);
            this.dgv_filters.Name = "dgv_filters";
            this.dgv_filters.RowHeadersWidth = 25;
            this.dgv_filters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_filters.Size = new System.Drawing.Size(680, 170);
            this.dgv_filters.TabIndex = 0;
            this.dgv_filters.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_filters)).EndInit();
            this.ch_filterIndex.HeaderText = "Index";
            this.ch_filterIndex.Name = "ch_filterIndex";
            this.ch_filterIndex.ReadOnly = true;
            this.ch_filterDescription.HeaderText = "Description";
            this.ch_filterDescription.Name = "ch_filterDescription";
            this.ch_filterDescription.ReadOnly = false;
            this.ch_filterType.HeaderText = "Type";
            this.ch_filterType.Name = "ch_filterType";
            this.ch_filterType.ReadOnly = true;
            this.ch_filterParam1.HeaderText = "Param 1";
            this.ch_filterParam1.Name = "ch_filterParam1";
            this.ch_filterParam1.ReadOnly = false;
            this.ch_filterParam2.HeaderText = "Param 2";
            this.ch_filterParam2.Name = "ch_filterParam2";
            this.ch_filterParam2.ReadOnly = false;
            this.ch_filterParam3.HeaderText = "Param 3";
            this.ch_filterParam3.Name = "ch_filterParam3";
            this.ch_filterParam3.ReadOnly = false;
            this.ch_filterParam4.HeaderText = "Param 4";
            this.ch_filterParam4.Name = "ch_filterParam4";
            this.ch_filterParam4.ReadOnly = false;
            // 
            // dgv_operations
            // 
            ((System.ComponentModel.ISupportInitialize)(this.dgv_operations)).BeginInit();
            this.dgv_operations.AllowUserToAddRows = false;
            this.dgv_operations.AllowUserToDeleteRows = false;
            this.dgv_operations.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_operations.BackgroundColor = System.Drawing.Color.White;
            this.dgv_operations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_operations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.ch_operationIndex, this.ch_operationDescription, this.ch_operationType, this.ch_operationParam1, this.ch_operationParam2, this.ch_operationParam3, this.ch_operationParam4 });
            this.dgv_operations.Location = new System.Drawing.Point(20, 325);
            this.dgv_operations.Name = "dgv_operations";
            this.dgv_operations.RowHeadersWidth = 25;
            this.dgv_operations.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_operations.Size = new System.Drawing.Size(680, 170);
            this.dgv_operations.TabIndex = 1;
            this.dgv_operations.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_operations)).EndInit();
            this.ch_operationIndex.HeaderText = "Index";
            this.ch_operationIndex.Name = "ch_operationIndex";
            this.ch_operationIndex.ReadOnly = true;
            this.ch_operationDescription.HeaderText = "Description";
            this.ch_operationDescription.Name = "ch_operationDescription";
            this.ch_operationDescription.ReadOnly = false;
            this.ch_operationType.HeaderText = "Type";
            this.ch_operationType.Name = "ch_operationType";
            this.ch_operationType.ReadOnly = false;
            this.ch_operationParam1.HeaderText = "Param 1";
            this.ch_operationParam1.Name = "ch_operationParam1";
            this.ch_operationParam1.ReadOnly = false;
            this.ch_operationParam2.HeaderText = "Param 2";
            this.ch_operationParam2.Name = "ch_operationParam2";
            this.ch_operationParam2.ReadOnly = false;
            this.ch_operationParam3.HeaderText = "Param 3";
            this.ch_operationParam3.Name = "ch_operationParam3";
            this.ch_operationParam3.ReadOnly = false;
            this.ch_operationParam4.HeaderText = "Param 4";
            this.ch_operationParam4.Name = "ch_operationParam4";
            this.ch_operationParam4.ReadOnly = false;
            // 
            // l_filters
            // 
            this.l_filters.Location = new System.Drawing.Point(20, 60);
            this.l_filters.Name = "l_filters";
            this.l_filters.Size = new System.Drawing.Size(300, 20);
            this.l_filters.Text = "Filters";
            // 
            // l_operations
            // 
            this.l_operations.Location = new System.Drawing.Point(20, 300);
            this.l_operations.Name = "l_operations";
            this.l_operations.Size = new System.Drawing.Size(300, 20);
            this.l_operations.Text = "Operations";
            // 
            // b_addFilter
            // 
            this.b_addFilter.Location = new System.Drawing.Point(20, 260);
            this.b_addFilter.Name = "b_addFilter";
            this.b_addFilter.Size = new System.Drawing.Size(85, 28);
            this.b_addFilter.TabIndex = 2;
            this.b_addFilter.Text = "Add";
            this.b_addFilter.Click += new System.EventHandler(this.b_addFilter_Click);
            // 
            // b_deleteFilter
            // 
            this.b_deleteFilter.Location = new System.Drawing.Point(110, 260);
            this.b_deleteFilter.Name = "b_deleteFilter";
            this.b_deleteFilter.Size = new System.Drawing.Size(85, 28);
            this.b_deleteFilter.TabIndex = 3;
            this.b_deleteFilter.Text = "Delete";
            this.b_deleteFilter.Click += new System.EventHandler(this.b_deleteFilter_Click);
            // 
            // b_addOperation
            // 
            this.b_addOperation.Location = new System.Drawing.Point(20, 500);
            this.b_addOperation.Name = "b_addOperation";
            this.b_addOperation.Size = new System.Drawing.Size(85, 28);
            this.b_addOperation.TabIndex = 4;
            this.b_addOperation.Text = "Add";
            this.b_addOperation.Click += new System.EventHandler(this.b_addOperation_Click);
            // 
            // b_deleteOperation
            // 
            this.b_deleteOperation.Location = new System.Drawing.Point(110, 500);
            this.b_deleteOperation.Name = "b_deleteOperation";
            this.b_deleteOperation.Size = new System.Drawing.Size(85, 28);
            this.b_deleteOperation.TabIndex = 5;
            this.b_deleteOperation.Text = "Delete";
            this.b_deleteOperation.Click += new System.EventHandler(this.b_deleteOperation_Click);
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(520, 545);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 6;
            this.b_ok.Text = "OK";
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(615, 545);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 7;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmConversions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(720, 590);
            this.Controls.Add(this.dgv_filters);
            this.Controls.Add(this.dgv_operations);
            this.Controls.Add(this.l_filters);
            this.Controls.Add(this.l_operations);
            this.Controls.Add(this.b_addFilter);
            this.Controls.Add(this.b_deleteFilter);
            this.Controls.Add(this.b_addOperation);
            this.Controls.Add(this.b_deleteOperation);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConversions";
            this.ShowInTaskbar = false;
            this.Text = "Conversions";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dgv_filters;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterParam1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterParam2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterParam3;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_filterParam4;
        private System.Windows.Forms.DataGridView dgv_operations;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_operationIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_operationDescription;
        private System.Windows.Forms.DataGridViewComboBoxColumn ch_operationType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_operationParam1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_operationParam2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_operationParam3;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_operationParam4;
        private MetroFramework.Controls.MetroLabel l_filters;
        private MetroFramework.Controls.MetroLabel l_operations;
        private MetroFramework.Controls.MetroButton b_addFilter;
        private MetroFramework.Controls.MetroButton b_deleteFilter;
        private MetroFramework.Controls.MetroButton b_addOperation;
        private MetroFramework.Controls.MetroButton b_deleteOperation;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
