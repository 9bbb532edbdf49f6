namespace QuameTix.Protocols.PA
{
    partial class frmExternalPA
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
            this.l_tempMode = new MetroFramework.Controls.MetroLabel();
            this.cb_tempMode = new System.Windows.Forms.ComboBox();
            this.l_availableLinesText = new MetroFramework.Controls.MetroLabel();
            this.l_availableLines = new MetroFramework.Controls.MetroLabel();
            this.l_availableUnitsText = new MetroFramework.Controls.MetroLabel();
            this.l_availableUnits = new MetroFramework.Controls.MetroLabel();
            this.cb_occEnabled = new System.Windows.Forms.CheckBox();
            this.l_occCool = new MetroFramework.Controls.MetroLabel();
            this.tb_occCool = new System.Windows.Forms.TextBox();
            this.l_occHeat = new MetroFramework.Controls.MetroLabel();
            this.tb_occHeat = new System.Windows.Forms.TextBox();
            this.l_unoccCool = new MetroFramework.Controls.MetroLabel();
            this.tb_unoccCool = new System.Windows.Forms.TextBox();
            this.l_unoccHeat = new MetroFramework.Controls.MetroLabel();
            this.tb_unoccHeat = new System.Windows.Forms.TextBox();
            this.cb_contCheck = new System.Windows.Forms.CheckBox();
            this.cb_standbyUnocc = new System.Windows.Forms.CheckBox();
            this.cb_forceStartup = new System.Windows.Forms.CheckBox();
            this.tv_lines = new System.Windows.Forms.TreeView();
            this.l_lineName = new MetroFramework.Controls.MetroLabel();
            this.b_discoverUnits = new MetroFramework.Controls.MetroButton();
            this.l_baudrate = new MetroFramework.Controls.MetroLabel();
            this.tb_baudrate = new System.Windows.Forms.TextBox();
            this.l_dataBits = new MetroFramework.Controls.MetroLabel();
            this.tb_dataBits = new System.Windows.Forms.TextBox();
            this.l_parity = new MetroFramework.Controls.MetroLabel();
            this.tb_parity = new System.Windows.Forms.TextBox();
            this.dgv_units = new System.Windows.Forms.DataGridView();
            this.col_unit = new DataGridViewCheckAndTextColumn();
            this.col_type = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.col_iu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ou = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_master = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_desc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_units)).BeginInit();
            this.SuspendLayout();
            //
            // l_title
            //
            this.l_title.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_title.Location = new System.Drawing.Point(17, 10);
            this.l_title.Name = "l_title";
            this.l_title.Size = new System.Drawing.Size(300, 25);
            this.l_title.Text = "PA";
            //
            // l_tempMode
            //
            this.l_tempMode.Location = new System.Drawing.Point(17, 45);
            this.l_tempMode.Name = "l_tempMode";
            this.l_tempMode.Size = new System.Drawing.Size(130, 19);
            this.l_tempMode.Text = "Temperature mode";
            //
            // cb_tempMode
            //
            this.cb_tempMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_tempMode.Items.AddRange(new object[] { "Celsius", "Fahrenheit" });
            this.cb_tempMode.SelectedIndexChanged += new System.EventHandler(this.cb_tempMode_SelectedIndexChanged);
            this.cb_tempMode.Location = new System.Drawing.Point(160, 43);
            this.cb_tempMode.Name = "cb_tempMode";
            this.cb_tempMode.Size = new System.Drawing.Size(120, 21);
            //
            // l_availableLinesText
            //
            this.l_availableLinesText.Location = new System.Drawing.Point(300, 45);
            this.l_availableLinesText.Name = "l_availableLinesText";
            this.l_availableLinesText.Size = new System.Drawing.Size(110, 19);
            this.l_availableLinesText.Text = "Available lines:";
            //
            // l_availableLines
            //
            this.l_availableLines.Location = new System.Drawing.Point(415, 45);
            this.l_availableLines.Name = "l_availableLines";
            this.l_availableLines.Size = new System.Drawing.Size(40, 19);
            this.l_availableLines.Text = "-";
            //
            // l_availableUnitsText
            //
            this.l_availableUnitsText.Location = new System.Drawing.Point(470, 45);
            this.l_availableUnitsText.Name = "l_availableUnitsText";
            this.l_availableUnitsText.Size = new System.Drawing.Size(110, 19);
            this.l_availableUnitsText.Text = "Available units:";
            //
            // l_availableUnits
            //
            this.l_availableUnits.Location = new System.Drawing.Point(585, 45);
            this.l_availableUnits.Name = "l_availableUnits";
            this.l_availableUnits.Size = new System.Drawing.Size(40, 19);
            this.l_availableUnits.Text = "-";
            //
            // cb_occEnabled
            //
            this.cb_occEnabled.CheckedChanged += new System.EventHandler(this.Occupancy_Changed);
            this.cb_occEnabled.Location = new System.Drawing.Point(17, 75);
            this.cb_occEnabled.Name = "cb_occEnabled";
            this.cb_occEnabled.Size = new System.Drawing.Size(120, 20);
            this.cb_occEnabled.Text = "Occupancy";
            //
            // l_occCool
            //
            this.l_occCool.Location = new System.Drawing.Point(140, 77);
            this.l_occCool.Name = "l_occCool";
            this.l_occCool.Size = new System.Drawing.Size(70, 19);
            this.l_occCool.Text = "Occ. cool";
            //
            // tb_occCool
            //
            this.tb_occCool.Validated += new System.EventHandler(this.Occupancy_Changed);
            this.tb_occCool.Location = new System.Drawing.Point(210, 75);
            this.tb_occCool.Name = "tb_occCool";
            this.tb_occCool.Size = new System.Drawing.Size(45, 20);
            //
            // l_occHeat
            //
            this.l_occHeat.Location = new System.Drawing.Point(265, 77);
            this.l_occHeat.Name = "l_occHeat";
            this.l_occHeat.Size = new System.Drawing.Size(70, 19);
            this.l_occHeat.Text = "Occ. heat";
            //
            // tb_occHeat
            //
            this.tb_occHeat.Validated += new System.EventHandler(this.Occupancy_Changed);
            this.tb_occHeat.Location = new System.Drawing.Point(335, 75);
            this.tb_occHeat.Name = "tb_occHeat";
            this.tb_occHeat.Size = new System.Drawing.Size(45, 20);
            //
            // l_unoccCool
            //
            this.l_unoccCool.Location = new System.Drawing.Point(390, 77);
            this.l_unoccCool.Name = "l_unoccCool";
            this.l_unoccCool.Size = new System.Drawing.Size(80, 19);
            this.l_unoccCool.Text = "Unocc. cool";
            //
            // tb_unoccCool
            //
            this.tb_unoccCool.Validated += new System.EventHandler(this.Occupancy_Changed);
            this.tb_unoccCool.Location = new System.Drawing.Point(470, 75);
            this.tb_unoccCool.Name = "tb_unoccCool";
            this.tb_unoccCool.Size = new System.Drawing.Size(45, 20);
            //
            // l_unoccHeat
            //
            this.l_unoccHeat.Location = new System.Drawing.Point(525, 77);
            this.l_unoccHeat.Name = "l_unoccHeat";
            this.l_unoccHeat.Size = new System.Drawing.Size(80, 19);
            this.l_unoccHeat.Text = "Unocc. heat";
            //
            // tb_unoccHeat
            //
            this.tb_unoccHeat.Validated += new System.EventHandler(this.Occupancy_Changed);
            this.tb_unoccHeat.Location = new System.Drawing.Point(605, 75);
            this.tb_unoccHeat.Name = "tb_unoccHeat";
            this.tb_unoccHeat.Size = new System.Drawing.Size(45, 20);
            //
            // cb_contCheck
            //
            this.cb_contCheck.CheckedChanged += new System.EventHandler(this.Occupancy_Changed);
            this.cb_contCheck.Location = new System.Drawing.Point(140, 100);
            this.cb_contCheck.Name = "cb_contCheck";
            this.cb_contCheck.Size = new System.Drawing.Size(140, 20);
            this.cb_contCheck.Text = "Continuous check";
            //
            // cb_standbyUnocc
            //
            this.cb_standbyUnocc.CheckedChanged += new System.EventHandler(this.Occupancy_Changed);
            this.cb_standbyUnocc.Location = new System.Drawing.Point(285, 100);
            this.cb_standbyUnocc.Name = "cb_standbyUnocc";
            this.cb_standbyUnocc.Size = new System.Drawing.Size(180, 20);
            this.cb_standbyUnocc.Text = "Standby when unoccupied";
            //
            // cb_forceStartup
            //
            this.cb_forceStartup.CheckedChanged += new System.EventHandler(this.Occupancy_Changed);
            this.cb_forceStartup.Location = new System.Drawing.Point(470, 100);
            this.cb_forceStartup.Name = "cb_forceStartup";
            this.cb_forceStartup.Size = new System.Drawing.Size(130, 20);
            this.cb_forceStartup.Text = "Force start-up";
            //
            // tv_lines
            //
            this.tv_lines.CheckBoxes = true;
            this.tv_lines.HideSelection = false;
            this.tv_lines.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.tv_lines.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_lines_AfterCheck);
            this.tv_lines.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_lines_AfterSelect);
            this.tv_lines.Location = new System.Drawing.Point(17, 130);
            this.tv_lines.Name = "tv_lines";
            this.tv_lines.Size = new System.Drawing.Size(150, 350);
            //
            // l_lineName
            //
            this.l_lineName.Location = new System.Drawing.Point(180, 130);
            this.l_lineName.Name = "l_lineName";
            this.l_lineName.Size = new System.Drawing.Size(100, 19);
            this.l_lineName.Text = "Line";
            //
            // b_discoverUnits
            //
            this.b_discoverUnits.UseSelectable = true;
            this.b_discoverUnits.Click += new System.EventHandler(this.b_discoverUnits_Click);
            this.b_discoverUnits.Location = new System.Drawing.Point(290, 128);
            this.b_discoverUnits.Name = "b_discoverUnits";
            this.b_discoverUnits.Size = new System.Drawing.Size(80, 23);
            this.b_discoverUnits.Text = "Scan";
            //
            // l_baudrate
            //
            this.l_baudrate.Location = new System.Drawing.Point(180, 160);
            this.l_baudrate.Name = "l_baudrate";
            this.l_baudrate.Size = new System.Drawing.Size(70, 19);
            this.l_baudrate.Text = "Baud rate";
            //
            // tb_baudrate
            //
            this.tb_baudrate.Validated += new System.EventHandler(this.LineParam_Validated);
            this.tb_baudrate.Location = new System.Drawing.Point(250, 158);
            this.tb_baudrate.Name = "tb_baudrate";
            this.tb_baudrate.Size = new System.Drawing.Size(60, 20);
            //
            // l_dataBits
            //
            this.l_dataBits.Location = new System.Drawing.Point(320, 160);
            this.l_dataBits.Name = "l_dataBits";
            this.l_dataBits.Size = new System.Drawing.Size(70, 19);
            this.l_dataBits.Text = "Data bits";
            //
            // tb_dataBits
            //
            this.tb_dataBits.Validated += new System.EventHandler(this.LineParam_Validated);
            this.tb_dataBits.Location = new System.Drawing.Point(390, 158);
            this.tb_dataBits.Name = "tb_dataBits";
            this.tb_dataBits.Size = new System.Drawing.Size(40, 20);
            //
            // l_parity
            //
            this.l_parity.Location = new System.Drawing.Point(440, 160);
            this.l_parity.Name = "l_parity";
            this.l_parity.Size = new System.Drawing.Size(50, 19);
            this.l_parity.Text = "Parity";
            //
            // tb_parity
            //
            this.tb_parity.Validated += new System.EventHandler(this.LineParam_Validated);
            this.tb_parity.Location = new System.Drawing.Point(490, 158);
            this.tb_parity.Name = "tb_parity";
            this.tb_parity.Size = new System.Drawing.Size(40, 20);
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
            this.col_type.Width = 80;
            //
            // col_iu
            //
            this.col_iu.HeaderText = "IU";
            this.col_iu.Name = "col_iu";
            this.col_iu.Width = 45;
            //
            // col_ou
            //
            this.col_ou.HeaderText = "OU";
            this.col_ou.Name = "col_ou";
            this.col_ou.Width = 45;
            //
            // col_master
            //
            this.col_master.HeaderText = "Master";
            this.col_master.Name = "col_master";
            this.col_master.Width = 55;
            //
            // col_desc
            //
            this.col_desc.HeaderText = "Description";
            this.col_desc.Name = "col_desc";
            this.col_desc.Width = 150;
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
            this.col_master,
            this.col_desc});
            this.dgv_units.Location = new System.Drawing.Point(180, 190);
            this.dgv_units.Name = "dgv_units";
            this.dgv_units.RowHeadersVisible = false;
            this.dgv_units.Size = new System.Drawing.Size(480, 290);
            this.dgv_units.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_units_CellValidating);
            this.dgv_units.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_units_CellValueChanged);
            this.dgv_units.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_units_CurrentCellDirtyStateChanged);
            //
            // frmExternalPA
            //
            this.ClientSize = new System.Drawing.Size(680, 500);
            this.Controls.Add(this.dgv_units);
            this.Controls.Add(this.tb_parity);
            this.Controls.Add(this.l_parity);
            this.Controls.Add(this.tb_dataBits);
            this.Controls.Add(this.l_dataBits);
            this.Controls.Add(this.tb_baudrate);
            this.Controls.Add(this.l_baudrate);
            this.Controls.Add(this.b_discoverUnits);
            this.Controls.Add(this.l_lineName);
            this.Controls.Add(this.tv_lines);
            this.Controls.Add(this.cb_forceStartup);
            this.Controls.Add(this.cb_standbyUnocc);
            this.Controls.Add(this.cb_contCheck);
            this.Controls.Add(this.tb_unoccHeat);
            this.Controls.Add(this.l_unoccHeat);
            this.Controls.Add(this.tb_unoccCool);
            this.Controls.Add(this.l_unoccCool);
            this.Controls.Add(this.tb_occHeat);
            this.Controls.Add(this.l_occHeat);
            this.Controls.Add(this.tb_occCool);
            this.Controls.Add(this.l_occCool);
            this.Controls.Add(this.cb_occEnabled);
            this.Controls.Add(this.l_availableUnits);
            this.Controls.Add(this.l_availableUnitsText);
            this.Controls.Add(this.l_availableLines);
            this.Controls.Add(this.l_availableLinesText);
            this.Controls.Add(this.cb_tempMode);
            this.Controls.Add(this.l_tempMode);
            this.Controls.Add(this.l_title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalPA";
            this.Text = "PA";
            this.Load += new System.EventHandler(this.frmExternalPA_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_units)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_title;
        private MetroFramework.Controls.MetroLabel l_tempMode;
        private System.Windows.Forms.ComboBox cb_tempMode;
        private MetroFramework.Controls.MetroLabel l_availableLinesText;
        private MetroFramework.Controls.MetroLabel l_availableLines;
        private MetroFramework.Controls.MetroLabel l_availableUnitsText;
        private MetroFramework.Controls.MetroLabel l_availableUnits;
        private System.Windows.Forms.CheckBox cb_occEnabled;
        private MetroFramework.Controls.MetroLabel l_occCool;
        private System.Windows.Forms.TextBox tb_occCool;
        private MetroFramework.Controls.MetroLabel l_occHeat;
        private System.Windows.Forms.TextBox tb_occHeat;
        private MetroFramework.Controls.MetroLabel l_unoccCool;
        private System.Windows.Forms.TextBox tb_unoccCool;
        private MetroFramework.Controls.MetroLabel l_unoccHeat;
        private System.Windows.Forms.TextBox tb_unoccHeat;
        private System.Windows.Forms.CheckBox cb_contCheck;
        private System.Windows.Forms.CheckBox cb_standbyUnocc;
        private System.Windows.Forms.CheckBox cb_forceStartup;
        private System.Windows.Forms.TreeView tv_lines;
        private MetroFramework.Controls.MetroLabel l_lineName;
        private MetroFramework.Controls.MetroButton b_discoverUnits;
        private MetroFramework.Controls.MetroLabel l_baudrate;
        private System.Windows.Forms.TextBox tb_baudrate;
        private MetroFramework.Controls.MetroLabel l_dataBits;
        private System.Windows.Forms.TextBox tb_dataBits;
        private MetroFramework.Controls.MetroLabel l_parity;
        private System.Windows.Forms.TextBox tb_parity;
        private System.Windows.Forms.DataGridView dgv_units;
        private DataGridViewCheckAndTextColumn col_unit;
        private System.Windows.Forms.DataGridViewComboBoxColumn col_type;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_iu;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_ou;
        private System.Windows.Forms.DataGridViewCheckBoxColumn col_master;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_desc;
    }
}
