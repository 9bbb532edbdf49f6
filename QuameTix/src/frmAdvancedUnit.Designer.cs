namespace QuameTix
{
    partial class frmAdvancedUnit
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_createUnit = new System.Windows.Forms.Panel();
            this.dgv_airUnits = new System.Windows.Forms.DataGridView();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_close = new MetroFramework.Controls.MetroButton();
            this.l_type = new MetroFramework.Controls.MetroLabel();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_createUnit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_airUnits)).BeginInit();
            this.SuspendLayout();
            // 
            // p_createUnit
            // 
            this.p_createUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.p_createUnit.Controls.Add(this.dgv_airUnits);
            this.p_createUnit.Controls.Add(this.label1);
            this.p_createUnit.Controls.Add(this.b_close);
            this.p_createUnit.Controls.Add(this.l_type);
            this.p_createUnit.Location = new System.Drawing.Point(0, 30);
            this.p_createUnit.Name = "p_createUnit";
            this.p_createUnit.Size = new System.Drawing.Size(332, 479);
            this.p_createUnit.TabIndex = 1;
            // 
            // dgv_airUnits
            // 
            this.dgv_airUnits.AllowUserToAddRows = false;
            this.dgv_airUnits.AllowUserToDeleteRows = false;
            this.dgv_airUnits.AllowUserToResizeRows = false;
            this.dgv_airUnits.BackgroundColor = System.Drawing.Color.White;
            this.dgv_airUnits.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_airUnits.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_airUnits.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_airUnits.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_airUnits.ColumnHeadersHeight = 25;
            this.dgv_airUnits.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_airUnits.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_airUnits.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_airUnits.EnableHeadersVisualStyles = false;
            this.dgv_airUnits.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_airUnits.Location = new System.Drawing.Point(17, 42);
            this.dgv_airUnits.Name = "dgv_airUnits";
            this.dgv_airUnits.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_airUnits.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_airUnits.RowHeadersVisible = false;
            this.dgv_airUnits.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_airUnits.RowTemplate.Height = 25;
            this.dgv_airUnits.Size = new System.Drawing.Size(301, 397);
            this.dgv_airUnits.TabIndex = 125;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(14, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 15);
            this.label1.TabIndex = 124;
            this.label1.Text = "Type";
            // 
            // b_close
            // 
            this.b_close.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.b_close.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_close.ForeColor = System.Drawing.Color.DimGray;
            this.b_close.Location = new System.Drawing.Point(266, 445);
            this.b_close.Name = "b_close";
            this.b_close.Size = new System.Drawing.Size(52, 23);
            this.b_close.TabIndex = 7;
            this.b_close.Text = "Close";
            this.b_close.UseSelectable = true;
            this.b_close.Click += new System.EventHandler(this.b_close_Click);
            // 
            // l_type
            // 
            this.l_type.AutoSize = true;
            this.l_type.ForeColor = System.Drawing.Color.Black;
            this.l_type.Location = new System.Drawing.Point(123, 13);
            this.l_type.Name = "l_type";
            this.l_type.Size = new System.Drawing.Size(14, 15);
            this.l_type.TabIndex = 122;
            this.l_type.Text = "0";
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Property Name";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 200;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Value";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Width = 80;
            // 
            // frmAdvancedUnit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(332, 509);
            this.ControlBox = false;
            this.Controls.Add(this.p_createUnit);
            this.Name = "frmAdvancedUnit";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Text = "Unit Advanced Information";
            this.p_createUnit.ResumeLayout(false);
            this.p_createUnit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_airUnits)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel p_createUnit;
        private MetroFramework.Controls.MetroButton b_close;
        private MetroFramework.Controls.MetroLabel l_type;
        private MetroFramework.Controls.MetroLabel label1;
        public System.Windows.Forms.DataGridView dgv_airUnits;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
    }
}
