namespace QuameTix.Protocols.HS
{
    partial class frmExternalHs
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
            this.components = new System.ComponentModel.Container();
            this.l_title = new MetroFramework.Controls.MetroLabel();
            this.l_units = new MetroFramework.Controls.MetroLabel();
            this.l_availableUnitsText = new MetroFramework.Controls.MetroLabel();
            this.l_availableUnits = new MetroFramework.Controls.MetroLabel();
            this.b_discoverUnits = new MetroFramework.Controls.MetroButton();
            this.dgv_units = new System.Windows.Forms.DataGridView();
            this.col_unit = new DataGridViewCheckAndTextColumn();
            this.col_type = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_iu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ou = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_desc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tt_hs = new MetroFramework.Components.MetroToolTip();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_units)).BeginInit();
            this.SuspendLayout();
            //
            // l_title
            //
            this.l_title.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_title.Location = new System.Drawing.Point(17, 10);
            this.l_title.Name = "l_title";
            this.l_title.Size = new System.Drawing.Size(300, 25);
            this.l_title.Text = "Hisense";
            //
            // l_units
            //
            this.l_units.Location = new System.Drawing.Point(17, 50);
            this.l_units.Name = "l_units";
            this.l_units.Size = new System.Drawing.Size(120, 19);
            this.l_units.Text = "Units";
            //
            // l_availableUnitsText
            //
            this.l_availableUnitsText.Location = new System.Drawing.Point(300, 50);
            this.l_availableUnitsText.Name = "l_availableUnitsText";
            this.l_availableUnitsText.Size = new System.Drawing.Size(110, 19);
            this.l_availableUnitsText.Text = "Available units:";
            //
            // l_availableUnits
            //
            this.l_availableUnits.Location = new System.Drawing.Point(415, 50);
            this.l_availableUnits.Name = "l_availableUnits";
            this.l_availableUnits.Size = new System.Drawing.Size(40, 19);
            this.l_availableUnits.Text = "-";
            //
            // b_discoverUnits
            //
            this.b_discoverUnits.Location = new System.Drawing.Point(160, 48);
            this.b_discoverUnits.Name = "b_discoverUnits";
            this.b_discoverUnits.Size = new System.Drawing.Size(80, 23);
            this.b_discoverUnits.Text = "Scan";
            this.b_discoverUnits.UseSelectable = true;
            this.b_discoverUnits.Click += new System.EventHandler(this.b_discoverUnits_Click);
            //
            // col_unit
            //
            this.col_unit.HeaderText = "Unit";
            this.col_unit.Name = "col_unit";
            this.col_unit.Width = 90;
            //
            // col_type
            //
            this.col_type.HeaderText = "Type";
            this.col_type.Name = "col_type";
            this.col_type.Width = 90;
            //
            // col_iu
            //
            this.col_iu.HeaderText = "IU";
            this.col_iu.Name = "col_iu";
            this.col_iu.Width = 50;
            //
            // col_ou
            //
            this.col_ou.HeaderText = "OU";
            this.col_ou.Name = "col_ou";
            this.col_ou.Width = 50;
            //
            // col_desc
            //
            this.col_desc.HeaderText = "Description";
            this.col_desc.Name = "col_desc";
            this.col_desc.Width = 180;
            //
            // dgv_units
            //
            this.dgv_units.AllowUserToAddRows = false;
            this.dgv_units.AllowUserToDeleteRows = false;
            this.dgv_units.AllowUserToResizeRows = false;
            this.dgv_units.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_units.BackgroundColor = System.Drawing.Color.White;
            this.dgv_units.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_units.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_unit,
            this.col_type,
            this.col_iu,
            this.col_ou,
            this.col_desc});
            this.dgv_units.Location = new System.Drawing.Point(17, 80);
            this.dgv_units.Name = "dgv_units";
            this.dgv_units.RowHeadersVisible = false;
            this.dgv_units.Size = new System.Drawing.Size(480, 400);
            this.dgv_units.TabIndex = 1;
            this.dgv_units.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_units_CellValidated);
            this.dgv_units.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_units_CellValidating);
            this.dgv_units.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_units_CellValueChanged);
            this.dgv_units.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_units_CurrentCellDirtyStateChanged);
            //
            // frmExternalHs
            //
            this.ClientSize = new System.Drawing.Size(520, 500);
            this.Controls.Add(this.dgv_units);
            this.Controls.Add(this.b_discoverUnits);
            this.Controls.Add(this.l_availableUnits);
            this.Controls.Add(this.l_availableUnitsText);
            this.Controls.Add(this.l_units);
            this.Controls.Add(this.l_title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalHs";
            this.Text = "Hisense";
            this.Load += new System.EventHandler(this.frmExternalHs_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_units)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_title;
        private MetroFramework.Controls.MetroLabel l_units;
        private MetroFramework.Controls.MetroLabel l_availableUnitsText;
        private MetroFramework.Controls.MetroLabel l_availableUnits;
        private MetroFramework.Controls.MetroButton b_discoverUnits;
        private System.Windows.Forms.DataGridView dgv_units;
        private DataGridViewCheckAndTextColumn col_unit;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_type;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_iu;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_ou;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_desc;
        private MetroFramework.Components.MetroToolTip tt_hs;
    }
}
