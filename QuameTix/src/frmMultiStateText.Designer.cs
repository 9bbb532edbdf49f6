namespace QuameTix
{
    partial class frmMultiStateText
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMultiStateText));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgv_stateText = new System.Windows.Forms.DataGridView();
            this.ch_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_count = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_Save = new MetroFramework.Controls.MetroButton();
            this.b_addStateTextRow = new MetroFramework.Controls.MetroButton();
            this.b_deleteStateTextRow = new MetroFramework.Controls.MetroButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.b_addMAP = new MetroFramework.Controls.MetroButton();
            this.b_deleteMAP = new MetroFramework.Controls.MetroButton();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.dgv_map = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.l_stateManagerDescription = new MetroFramework.Controls.MetroLabel();
            this.tt_LUT = new MetroFramework.Components.MetroToolTip();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_stateText)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_map)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_stateText
            // 
            this.dgv_stateText.AllowUserToAddRows = false;
            this.dgv_stateText.AllowUserToDeleteRows = false;
            this.dgv_stateText.AllowUserToResizeRows = false;
            this.dgv_stateText.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.dgv_stateText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_stateText.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgv_stateText.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_stateText.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_index,
            this.ch_count});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(124)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_stateText.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_stateText.EnableHeadersVisualStyles = false;
            resources.ApplyResources(this.dgv_stateText, "dgv_stateText");
            this.dgv_stateText.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_stateText.MultiSelect = false;
            this.dgv_stateText.Name = "dgv_stateText";
            this.dgv_stateText.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_stateText.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_stateText.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_stateText.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_selectLUT_CellEndEdit);
            this.dgv_stateText.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_selectLUT_CellValidating);
            this.dgv_stateText.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_selectLUT_CurrentCellDirtyStateChanged);
            // 
            // ch_index
            // 
            resources.ApplyResources(this.ch_index, "ch_index");
            this.ch_index.Name = "ch_index";
            this.ch_index.ReadOnly = true;
            this.ch_index.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ch_count
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ch_count.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ch_count, "ch_count");
            this.ch_count.Name = "ch_count";
            this.ch_count.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_Save
            // 
            resources.ApplyResources(this.b_Save, "b_Save");
            this.b_Save.Name = "b_Save";
            this.b_Save.UseSelectable = true;
            this.b_Save.Click += new System.EventHandler(this.b_Save_Click);
            // 
            // b_addStateTextRow
            // 
            this.b_addStateTextRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_addStateTextRow.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addStateTextRow, "b_addStateTextRow");
            this.b_addStateTextRow.Name = "b_addStateTextRow";
            this.b_addStateTextRow.UseSelectable = true;
            this.b_addStateTextRow.Click += new System.EventHandler(this.b_addStateTextRow_Click);
            // 
            // b_deleteStateTextRow
            // 
            this.b_deleteStateTextRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_deleteStateTextRow.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_deleteStateTextRow, "b_deleteStateTextRow");
            this.b_deleteStateTextRow.Name = "b_deleteStateTextRow";
            this.b_deleteStateTextRow.UseSelectable = true;
            this.b_deleteStateTextRow.Click += new System.EventHandler(this.b_deleteStateTextRow_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.b_addMAP);
            this.panel1.Controls.Add(this.b_deleteMAP);
            this.panel1.Controls.Add(this.b_Save);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.b_cancel);
            this.panel1.Controls.Add(this.b_addStateTextRow);
            this.panel1.Controls.Add(this.dgv_map);
            this.panel1.Controls.Add(this.b_deleteStateTextRow);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel5);
            this.panel1.Controls.Add(this.dgv_stateText);
            this.panel1.Controls.Add(this.l_stateManagerDescription);
            this.panel1.Name = "panel1";
            // 
            // b_addMAP
            // 
            this.b_addMAP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_addMAP.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addMAP, "b_addMAP");
            this.b_addMAP.Name = "b_addMAP";
            this.b_addMAP.UseSelectable = true;
            this.b_addMAP.Click += new System.EventHandler(this.b_addMAP_Click);
            // 
            // b_deleteMAP
            // 
            this.b_deleteMAP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_deleteMAP.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_deleteMAP, "b_deleteMAP");
            this.b_deleteMAP.Name = "b_deleteMAP";
            this.b_deleteMAP.UseSelectable = true;
            this.b_deleteMAP.Click += new System.EventHandler(this.b_deleteMAP_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // dgv_map
            // 
            this.dgv_map.AllowUserToAddRows = false;
            this.dgv_map.AllowUserToDeleteRows = false;
            this.dgv_map.AllowUserToResizeRows = false;
            this.dgv_map.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.dgv_map.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_map.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgv_map.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_map.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(17)))), ((int)(((byte)(17)))));
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(124)))));
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_map.DefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_map.EnableHeadersVisualStyles = false;
            resources.ApplyResources(this.dgv_map, "dgv_map");
            this.dgv_map.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_map.MultiSelect = false;
            this.dgv_map.Name = "dgv_map";
            this.dgv_map.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_map.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dgv_map.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_map.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_map_CellEndEdit);
            this.dgv_map.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_map_CellValidating);
            this.dgv_map.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_map_CurrentCellDirtyStateChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // l_stateManagerDescription
            // 
            resources.ApplyResources(this.l_stateManagerDescription, "l_stateManagerDescription");
            this.l_stateManagerDescription.ForeColor = System.Drawing.Color.Black;
            this.l_stateManagerDescription.Name = "l_stateManagerDescription";
            // 
            // tt_LUT
            // 
            this.tt_LUT.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_LUT.StyleManager = null;
            this.tt_LUT.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // frmMultiStateText
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMultiStateText";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmSelectValueLUT_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSelectValueLUT_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_stateText)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_map)).EndInit();
            this.ResumeLayout(false);

        }

        public System.Windows.Forms.DataGridView dgv_stateText;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_Save;
        private MetroFramework.Controls.MetroButton b_addStateTextRow;
        private MetroFramework.Controls.MetroButton b_deleteStateTextRow;
        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Components.MetroToolTip tt_LUT;
        private System.Windows.Forms.Panel panel5;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel l_stateManagerDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_count;
        private MetroFramework.Controls.MetroButton b_addMAP;
        private MetroFramework.Controls.MetroButton b_deleteMAP;
        private MetroFramework.Controls.MetroLabel label5;
        public System.Windows.Forms.DataGridView dgv_map;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private MetroFramework.Controls.MetroLabel label4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
    }
}
