namespace QuameTix.Protocols.SM
{
    partial class frmExternalSM
    {
        protected internal System.ComponentModel.IContainer components;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalSM));
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.nb_delayInterframe = new NumericBoxEx();
            this.nb_ansTout = new NumericBoxEx();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.b_discoverUnits = new MetroFramework.Controls.MetroButton();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.dgv_units = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_port = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_mask = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_desc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tt_sm = new MetroFramework.Components.MetroToolTip();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.l_availableUnits = new MetroFramework.Controls.MetroLabel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckAndTextColumn1 = new DataGridViewCheckAndTextColumn();
            ((System.ComponentModel.ISupportInitialize)(this.nb_delayInterframe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ansTout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_units)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Location = new System.Drawing.Point(17, 27);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(367, 1);
            this.panel2.TabIndex = 84;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Location = new System.Drawing.Point(13, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(176, 25);
            this.label3.TabIndex = 83;
            this.label3.Text = "Advanced Parameters";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Location = new System.Drawing.Point(20, 43);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(367, 1);
            this.panel1.TabIndex = 82;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(17, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(159, 25);
            this.label1.TabIndex = 81;
            this.label1.Text = "Units Configuration";
            // 
            // nb_delayInterframe
            // 
            this.nb_delayInterframe.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.nb_delayInterframe.Location = new System.Drawing.Point(220, 61);
            this.nb_delayInterframe.Maximum = new decimal(new int[] { 2500, 0, 0, 0 });
            this.nb_delayInterframe.Name = "nb_delayInterframe";
            this.nb_delayInterframe.Size = new System.Drawing.Size(63, 29);
            this.nb_delayInterframe.TabIndex = 132;
            this.nb_delayInterframe.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // nb_ansTout
            // 
            this.nb_ansTout.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.nb_ansTout.Location = new System.Drawing.Point(220, 34);
            this.nb_ansTout.Maximum = new decimal(new int[] { 2500, 0, 0, 0 });
            this.nb_ansTout.Name = "nb_ansTout";
            this.nb_ansTout.Size = new System.Drawing.Size(63, 29);
            this.nb_ansTout.TabIndex = 131;
            this.nb_ansTout.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(14, 65);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(106, 19);
            this.label6.TabIndex = 130;
            this.label6.Text = "Delay Interframe";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(14, 38);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(103, 19);
            this.label5.TabIndex = 129;
            this.label5.Text = "Answer Timeout";
            // 
            // b_discoverUnits
            // 
            this.b_discoverUnits.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_discoverUnits.ForeColor = System.Drawing.Color.DimGray;
            this.b_discoverUnits.Location = new System.Drawing.Point(215, 50);
            this.b_discoverUnits.Name = "b_discoverUnits";
            this.b_discoverUnits.Size = new System.Drawing.Size(62, 23);
            this.b_discoverUnits.TabIndex = 135;
            this.b_discoverUnits.Text = "Scan";
            this.b_discoverUnits.UseSelectable = true;
            this.b_discoverUnits.Click += new System.EventHandler(this.b_discoverUnits_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(17, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 19);
            this.label2.TabIndex = 137;
            this.label2.Text = "Autodiscover";
            // 
            // dgv_units
            // 
            this.dgv_units.AllowUserToAddRows = false;
            this.dgv_units.AllowUserToDeleteRows = false;
            this.dgv_units.AllowUserToResizeRows = false;
            this.dgv_units.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgv_units.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv_units.BackgroundColor = System.Drawing.Color.White;
            this.dgv_units.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_units.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_units.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_units.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_units.ColumnHeadersHeight = 25;
            this.dgv_units.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_units.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.col_port,
            this.col_mask,
            this.col_desc,
            this.Column2,
            this.col_IP});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(50, 100, 200);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_units.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_units.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_units.EnableHeadersVisualStyles = false;
            this.dgv_units.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_units.Location = new System.Drawing.Point(21, 88);
            this.dgv_units.Name = "dgv_units";
            this.dgv_units.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_units.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_units.RowHeadersVisible = false;
            this.dgv_units.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgv_units.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_units.RowTemplate.Height = 25;
            this.dgv_units.ShowCellToolTips = false;
            this.dgv_units.Size = new System.Drawing.Size(669, 259);
            this.dgv_units.TabIndex = 138;
            this.dgv_units.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_units_CellMouseDown);
            this.dgv_units.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_units_CellMouseEnter);
            this.dgv_units.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_units_CellMouseLeave);
            this.dgv_units.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_units_CellValidated);
            this.dgv_units.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_units_CellValidating);
            this.dgv_units.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_units_CurrentCellDirtyStateChanged);
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Column1.HeaderText = "Unit ID";
            this.Column1.Name = "Column1";
            this.Column1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column1.ToolTipText = "Unit ID";
            this.Column1.Width = 80;
            // 
            // col_port
            // 
            this.col_port.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.col_port.HeaderText = "Unit Type";
            this.col_port.Name = "col_port";
            this.col_port.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.col_port.ToolTipText = "Unit ID";
            this.col_port.Width = 120;
            // 
            // col_mask
            // 
            this.col_mask.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.col_mask.HeaderText = "IU";
            this.col_mask.Name = "col_mask";
            this.col_mask.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.col_mask.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_mask.ToolTipText = "Unit ID";
            this.col_mask.Width = 45;
            // 
            // col_desc
            // 
            this.col_desc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.col_desc.HeaderText = "OU";
            this.col_desc.Name = "col_desc";
            this.col_desc.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.col_desc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_desc.ToolTipText = "Unit ID";
            this.col_desc.Width = 45;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Optional Temp Sensor";
            this.Column2.Name = "Column2";
            this.Column2.Width = 183;
            // 
            // col_IP
            // 
            this.col_IP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.col_IP.HeaderText = "Description";
            this.col_IP.Name = "col_IP";
            this.col_IP.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.col_IP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_IP.ToolTipText = "Unit ID";
            this.col_IP.Width = 200;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel3.Controls.Add(this.nb_delayInterframe);
            this.panel3.Controls.Add(this.nb_ansTout);
            this.panel3.Controls.Add(this.label6);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.panel2);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Location = new System.Drawing.Point(4, 383);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(686, 107);
            this.panel3.TabIndex = 139;
            this.panel3.Visible = false;
            // 
            // tt_sm
            // 
            this.tt_sm.StyleManager = null;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(17, 360);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(150, 19);
            this.label4.TabIndex = 140;
            this.label4.Text = "Supported Active Units: ";
            // 
            // l_availableUnits
            // 
            this.l_availableUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.l_availableUnits.AutoSize = true;
            this.l_availableUnits.ForeColor = System.Drawing.Color.Black;
            this.l_availableUnits.Location = new System.Drawing.Point(190, 360);
            this.l_availableUnits.Name = "l_availableUnits";
            this.l_availableUnits.Size = new System.Drawing.Size(15, 19);
            this.l_availableUnits.TabIndex = 141;
            this.l_availableUnits.Text = "-";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn1.HeaderText = "Description";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.ToolTipText = "Unit ID";
            this.dataGridViewTextBoxColumn1.Width = 80;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn2.HeaderText = "IU";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.ToolTipText = "Unit ID";
            this.dataGridViewTextBoxColumn2.Width = 200;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn3.HeaderText = "OU";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.ToolTipText = "Unit ID";
            this.dataGridViewTextBoxColumn3.Width = 35;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn4.HeaderText = "OU";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.ToolTipText = "Unit ID";
            this.dataGridViewTextBoxColumn4.Width = 35;
            // 
            // dataGridViewCheckAndTextColumn1
            // 
            this.dataGridViewCheckAndTextColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewCheckAndTextColumn1.HeaderText = "Unit";
            this.dataGridViewCheckAndTextColumn1.Name = "dataGridViewCheckAndTextColumn1";
            this.dataGridViewCheckAndTextColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCheckAndTextColumn1.Width = 80;
            // 
            // frmExternalSM
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(789, 477);
            this.Controls.Add(this.l_availableUnits);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.dgv_units);
            this.Controls.Add(this.b_discoverUnits);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmExternalSM";
            this.Text = "frmExternalSM";
            this.Load += new System.EventHandler(this.frmExternalSM_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nb_delayInterframe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ansTout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_units)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroFramework.Controls.MetroLabel label3;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal MetroFramework.Controls.MetroLabel label1;
        public NumericBoxEx nb_delayInterframe;
        public NumericBoxEx nb_ansTout;
        protected internal MetroFramework.Controls.MetroLabel label6;
        protected internal MetroFramework.Controls.MetroLabel label5;
        protected internal MetroFramework.Controls.MetroButton b_discoverUnits;
        protected internal MetroFramework.Controls.MetroLabel label2;
        public System.Windows.Forms.DataGridView dgv_units;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewCheckAndTextColumn dataGridViewCheckAndTextColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal System.Windows.Forms.Panel panel3;
        protected internal MetroFramework.Components.MetroToolTip tt_sm;
        protected internal MetroFramework.Controls.MetroLabel label4;
        protected internal MetroFramework.Controls.MetroLabel l_availableUnits;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        protected internal System.Windows.Forms.DataGridViewComboBoxColumn col_port;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn col_mask;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn col_desc;
        protected internal System.Windows.Forms.DataGridViewComboBoxColumn Column2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn col_IP;
    }
}
