namespace QuameTix.Protocols.MBUS.External
{
    partial class frmDiscoverMbus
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiscoverMbus));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_discover = new System.Windows.Forms.Panel();
            this.cb_baudrate9600 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_baudrate4800 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_baudrate2400 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_baudrate1200 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_baudrate600 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_baudrate300 = new MetroFramework.Controls.MetroCheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.b_advParams = new MetroFramework.Controls.MetroButton();
            this.rb_singleAddress = new MetroFramework.Controls.MetroRadioButton();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rb_saveReplaceSignals = new MetroFramework.Controls.MetroRadioButton();
            this.rb_saveAdd = new MetroFramework.Controls.MetroRadioButton();
            this.rb_saveReplace = new MetroFramework.Controls.MetroRadioButton();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.l_scanInfo = new MetroFramework.Controls.MetroLabel();
            this.nb_endRange = new NumericBoxEx();
            this.nb_startRange = new NumericBoxEx();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.p_meterInfo = new System.Windows.Forms.Panel();
            this.l_foundBaudrates = new MetroFramework.Controls.MetroLabel();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.tb_mediumMeter = new MetroFramework.Controls.MetroTextBox();
            this.tb_versionMeter = new MetroFramework.Controls.MetroTextBox();
            this.tb_addressMeter = new MetroFramework.Controls.MetroTextBox();
            this.tb_manufacturerMeter = new MetroFramework.Controls.MetroTextBox();
            this.tb_serialMeter = new MetroFramework.Controls.MetroTextBox();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.dgv_registers = new System.Windows.Forms.DataGridView();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clb_meters = new System.Windows.Forms.CheckedListBox();
            this.b_scanStop = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.l_percentScan = new MetroFramework.Controls.MetroLabel();
            this.pb_scan = new MetroFramework.Controls.MetroProgressBar();
            this.b_scanStart = new MetroFramework.Controls.MetroButton();
            this.rb_secondary = new MetroFramework.Controls.MetroRadioButton();
            this.rb_primary = new MetroFramework.Controls.MetroRadioButton();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.cb_autoSelectUnits = new MetroFramework.Controls.MetroCheckBox();
            this.tt_scanMBUS = new MetroFramework.Components.MetroToolTip();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_discover.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_endRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_startRange)).BeginInit();
            this.p_meterInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_registers)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.cb_baudrate9600);
            this.p_discover.Controls.Add(this.cb_baudrate4800);
            this.p_discover.Controls.Add(this.cb_baudrate2400);
            this.p_discover.Controls.Add(this.cb_baudrate1200);
            this.p_discover.Controls.Add(this.cb_baudrate600);
            this.p_discover.Controls.Add(this.cb_baudrate300);
            this.p_discover.Controls.Add(this.panel2);
            this.p_discover.Controls.Add(this.label15);
            this.p_discover.Controls.Add(this.label12);
            this.p_discover.Controls.Add(this.label14);
            this.p_discover.Controls.Add(this.b_advParams);
            this.p_discover.Controls.Add(this.rb_singleAddress);
            this.p_discover.Controls.Add(this.panel4);
            this.p_discover.Controls.Add(this.label11);
            this.p_discover.Controls.Add(this.panel1);
            this.p_discover.Controls.Add(this.label10);
            this.p_discover.Controls.Add(this.l_scanInfo);
            this.p_discover.Controls.Add(this.nb_endRange);
            this.p_discover.Controls.Add(this.nb_startRange);
            this.p_discover.Controls.Add(this.label4);
            this.p_discover.Controls.Add(this.label3);
            this.p_discover.Controls.Add(this.p_meterInfo);
            this.p_discover.Controls.Add(this.clb_meters);
            this.p_discover.Controls.Add(this.b_scanStop);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.l_percentScan);
            this.p_discover.Controls.Add(this.pb_scan);
            this.p_discover.Controls.Add(this.b_scanStart);
            this.p_discover.Controls.Add(this.rb_secondary);
            this.p_discover.Controls.Add(this.rb_primary);
            this.p_discover.Controls.Add(this.label5);
            this.p_discover.Controls.Add(this.panel3);
            this.p_discover.Controls.Add(this.label6);
            this.p_discover.Controls.Add(this.cb_autoSelectUnits);
            this.p_discover.Name = "p_discover";
            // 
            // cb_baudrate9600
            // 
            resources.ApplyResources(this.cb_baudrate9600, "cb_baudrate9600");
            this.cb_baudrate9600.Name = "cb_baudrate9600";
            this.cb_baudrate9600.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_baudrate9600.UseSelectable = true;
            // 
            // cb_baudrate4800
            // 
            resources.ApplyResources(this.cb_baudrate4800, "cb_baudrate4800");
            this.cb_baudrate4800.Name = "cb_baudrate4800";
            this.cb_baudrate4800.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_baudrate4800.UseSelectable = true;
            // 
            // cb_baudrate2400
            // 
            resources.ApplyResources(this.cb_baudrate2400, "cb_baudrate2400");
            this.cb_baudrate2400.Checked = true;
            this.cb_baudrate2400.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_baudrate2400.Name = "cb_baudrate2400";
            this.cb_baudrate2400.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_baudrate2400.UseSelectable = true;
            // 
            // cb_baudrate1200
            // 
            resources.ApplyResources(this.cb_baudrate1200, "cb_baudrate1200");
            this.cb_baudrate1200.Name = "cb_baudrate1200";
            this.cb_baudrate1200.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_baudrate1200.UseSelectable = true;
            // 
            // cb_baudrate600
            // 
            resources.ApplyResources(this.cb_baudrate600, "cb_baudrate600");
            this.cb_baudrate600.Name = "cb_baudrate600";
            this.cb_baudrate600.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_baudrate600.UseSelectable = true;
            // 
            // cb_baudrate300
            // 
            resources.ApplyResources(this.cb_baudrate300, "cb_baudrate300");
            this.cb_baudrate300.Name = "cb_baudrate300";
            this.cb_baudrate300.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_baudrate300.UseSelectable = true;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Name = "panel2";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label15.ForeColor = System.Drawing.Color.DimGray;
            this.label15.Name = "label15";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // b_advParams
            // 
            this.b_advParams.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_advParams.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_advParams, "b_advParams");
            this.b_advParams.Name = "b_advParams";
            this.b_advParams.UseSelectable = true;
            this.b_advParams.UseVisualStyleBackColor = false;
            this.b_advParams.Click += new System.EventHandler(this.b_advParams_Click);
            // 
            // rb_singleAddress
            // 
            resources.ApplyResources(this.rb_singleAddress, "rb_singleAddress");
            this.rb_singleAddress.ForeColor = System.Drawing.Color.Black;
            this.rb_singleAddress.Name = "rb_singleAddress";
            this.rb_singleAddress.UseSelectable = true;
            this.rb_singleAddress.CheckedChanged += new System.EventHandler(this.rb_singleAddress_CheckedChanged);
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Name = "panel4";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Name = "label11";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.rb_saveReplaceSignals);
            this.panel1.Controls.Add(this.rb_saveAdd);
            this.panel1.Controls.Add(this.rb_saveReplace);
            this.panel1.Name = "panel1";
            // 
            // rb_saveReplaceSignals
            // 
            resources.ApplyResources(this.rb_saveReplaceSignals, "rb_saveReplaceSignals");
            this.rb_saveReplaceSignals.Checked = true;
            this.rb_saveReplaceSignals.ForeColor = System.Drawing.Color.Black;
            this.rb_saveReplaceSignals.Name = "rb_saveReplaceSignals";
            this.rb_saveReplaceSignals.TabStop = true;
            this.rb_saveReplaceSignals.UseSelectable = true;
            // 
            // rb_saveAdd
            // 
            resources.ApplyResources(this.rb_saveAdd, "rb_saveAdd");
            this.rb_saveAdd.ForeColor = System.Drawing.Color.Black;
            this.rb_saveAdd.Name = "rb_saveAdd";
            this.rb_saveAdd.UseSelectable = true;
            // 
            // rb_saveReplace
            // 
            resources.ApplyResources(this.rb_saveReplace, "rb_saveReplace");
            this.rb_saveReplace.ForeColor = System.Drawing.Color.Black;
            this.rb_saveReplace.Name = "rb_saveReplace";
            this.rb_saveReplace.UseSelectable = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // l_scanInfo
            // 
            resources.ApplyResources(this.l_scanInfo, "l_scanInfo");
            this.l_scanInfo.ForeColor = System.Drawing.Color.Black;
            this.l_scanInfo.Name = "l_scanInfo";
            // 
            // nb_endRange
            // 
            resources.ApplyResources(this.nb_endRange, "nb_endRange");
            this.nb_endRange.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
            this.nb_endRange.Name = "nb_endRange";
            this.nb_endRange.Value = new decimal(new int[] { 250, 0, 0, 0 });
            // 
            // nb_startRange
            // 
            resources.ApplyResources(this.nb_startRange, "nb_startRange");
            this.nb_startRange.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this.nb_startRange.Name = "nb_startRange";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // p_meterInfo
            // 
            resources.ApplyResources(this.p_meterInfo, "p_meterInfo");
            this.p_meterInfo.Controls.Add(this.l_foundBaudrates);
            this.p_meterInfo.Controls.Add(this.label16);
            this.p_meterInfo.Controls.Add(this.tb_mediumMeter);
            this.p_meterInfo.Controls.Add(this.tb_versionMeter);
            this.p_meterInfo.Controls.Add(this.tb_addressMeter);
            this.p_meterInfo.Controls.Add(this.tb_manufacturerMeter);
            this.p_meterInfo.Controls.Add(this.tb_serialMeter);
            this.p_meterInfo.Controls.Add(this.label13);
            this.p_meterInfo.Controls.Add(this.label17);
            this.p_meterInfo.Controls.Add(this.label18);
            this.p_meterInfo.Controls.Add(this.label9);
            this.p_meterInfo.Controls.Add(this.label8);
            this.p_meterInfo.Controls.Add(this.label7);
            this.p_meterInfo.Controls.Add(this.dgv_registers);
            this.p_meterInfo.Name = "p_meterInfo";
            // 
            // l_foundBaudrates
            // 
            resources.ApplyResources(this.l_foundBaudrates, "l_foundBaudrates");
            this.l_foundBaudrates.ForeColor = System.Drawing.Color.Black;
            this.l_foundBaudrates.Name = "l_foundBaudrates";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // tb_mediumMeter
            // 
            this.tb_mediumMeter.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_mediumMeter.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_mediumMeter.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_mediumMeter.CustomButton.Name = "";
            this.tb_mediumMeter.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_mediumMeter.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_mediumMeter.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_mediumMeter.CustomButton.UseSelectable = true;
            this.tb_mediumMeter.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            resources.ApplyResources(this.tb_mediumMeter, "tb_mediumMeter");
            this.tb_mediumMeter.ForeColor = System.Drawing.Color.DimGray;
            this.tb_mediumMeter.Lines = new string[0];
            this.tb_mediumMeter.MaxLength = 8;
            this.tb_mediumMeter.Name = "tb_mediumMeter";
            this.tb_mediumMeter.PasswordChar = '\0';
            this.tb_mediumMeter.ReadOnly = true;
            this.tb_mediumMeter.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_mediumMeter.SelectedText = "";
            this.tb_mediumMeter.SelectionLength = 0;
            this.tb_mediumMeter.SelectionStart = 0;
            this.tb_mediumMeter.ShortcutsEnabled = true;
            this.tb_mediumMeter.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_mediumMeter.UseSelectable = true;
            this.tb_mediumMeter.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_mediumMeter.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_versionMeter
            // 
            this.tb_versionMeter.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_versionMeter.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_versionMeter.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_versionMeter.CustomButton.Name = "";
            this.tb_versionMeter.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_versionMeter.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_versionMeter.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_versionMeter.CustomButton.UseSelectable = true;
            this.tb_versionMeter.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            resources.ApplyResources(this.tb_versionMeter, "tb_versionMeter");
            this.tb_versionMeter.ForeColor = System.Drawing.Color.DimGray;
            this.tb_versionMeter.Lines = new string[0];
            this.tb_versionMeter.MaxLength = 8;
            this.tb_versionMeter.Name = "tb_versionMeter";
            this.tb_versionMeter.PasswordChar = '\0';
            this.tb_versionMeter.ReadOnly = true;
            this.tb_versionMeter.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_versionMeter.SelectedText = "";
            this.tb_versionMeter.SelectionLength = 0;
            this.tb_versionMeter.SelectionStart = 0;
            this.tb_versionMeter.ShortcutsEnabled = true;
            this.tb_versionMeter.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_versionMeter.UseSelectable = true;
            this.tb_versionMeter.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_versionMeter.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_addressMeter
            // 
            this.tb_addressMeter.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_addressMeter.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_addressMeter.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_addressMeter.CustomButton.Name = "";
            this.tb_addressMeter.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_addressMeter.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_addressMeter.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_addressMeter.CustomButton.UseSelectable = true;
            this.tb_addressMeter.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            resources.ApplyResources(this.tb_addressMeter, "tb_addressMeter");
            this.tb_addressMeter.ForeColor = System.Drawing.Color.DimGray;
            this.tb_addressMeter.Lines = new string[0];
            this.tb_addressMeter.MaxLength = 8;
            this.tb_addressMeter.Name = "tb_addressMeter";
            this.tb_addressMeter.PasswordChar = '\0';
            this.tb_addressMeter.ReadOnly = true;
            this.tb_addressMeter.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_addressMeter.SelectedText = "";
            this.tb_addressMeter.SelectionLength = 0;
            this.tb_addressMeter.SelectionStart = 0;
            this.tb_addressMeter.ShortcutsEnabled = true;
            this.tb_addressMeter.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_addressMeter.UseSelectable = true;
            this.tb_addressMeter.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_addressMeter.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_manufacturerMeter
            // 
            this.tb_manufacturerMeter.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image3")));
            this.tb_manufacturerMeter.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
            this.tb_manufacturerMeter.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
            this.tb_manufacturerMeter.CustomButton.Name = "";
            this.tb_manufacturerMeter.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
            this.tb_manufacturerMeter.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_manufacturerMeter.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
            this.tb_manufacturerMeter.CustomButton.UseSelectable = true;
            this.tb_manufacturerMeter.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible3")));
            resources.ApplyResources(this.tb_manufacturerMeter, "tb_manufacturerMeter");
            this.tb_manufacturerMeter.ForeColor = System.Drawing.Color.DimGray;
            this.tb_manufacturerMeter.Lines = new string[0];
            this.tb_manufacturerMeter.MaxLength = 8;
            this.tb_manufacturerMeter.Name = "tb_manufacturerMeter";
            this.tb_manufacturerMeter.PasswordChar = '\0';
            this.tb_manufacturerMeter.ReadOnly = true;
            this.tb_manufacturerMeter.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_manufacturerMeter.SelectedText = "";
            this.tb_manufacturerMeter.SelectionLength = 0;
            this.tb_manufacturerMeter.SelectionStart = 0;
            this.tb_manufacturerMeter.ShortcutsEnabled = true;
            this.tb_manufacturerMeter.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_manufacturerMeter.UseSelectable = true;
            this.tb_manufacturerMeter.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_manufacturerMeter.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_serialMeter
            // 
            this.tb_serialMeter.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image4")));
            this.tb_serialMeter.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode4")));
            this.tb_serialMeter.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location4")));
            this.tb_serialMeter.CustomButton.Name = "";
            this.tb_serialMeter.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size4")));
            this.tb_serialMeter.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_serialMeter.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex4")));
            this.tb_serialMeter.CustomButton.UseSelectable = true;
            this.tb_serialMeter.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible4")));
            resources.ApplyResources(this.tb_serialMeter, "tb_serialMeter");
            this.tb_serialMeter.ForeColor = System.Drawing.Color.DimGray;
            this.tb_serialMeter.Lines = new string[0];
            this.tb_serialMeter.MaxLength = 8;
            this.tb_serialMeter.Name = "tb_serialMeter";
            this.tb_serialMeter.PasswordChar = '\0';
            this.tb_serialMeter.ReadOnly = true;
            this.tb_serialMeter.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_serialMeter.SelectedText = "";
            this.tb_serialMeter.SelectionLength = 0;
            this.tb_serialMeter.SelectionStart = 0;
            this.tb_serialMeter.ShortcutsEnabled = true;
            this.tb_serialMeter.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_serialMeter.UseSelectable = true;
            this.tb_serialMeter.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_serialMeter.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // dgv_registers
            // 
            this.dgv_registers.AllowUserToAddRows = false;
            this.dgv_registers.AllowUserToDeleteRows = false;
            this.dgv_registers.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_registers, "dgv_registers");
            this.dgv_registers.BackgroundColor = System.Drawing.Color.White;
            this.dgv_registers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_registers.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_registers.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgv_registers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1,
            this.Column1,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4,
            this.Column2});
            this.dgv_registers.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_registers.EnableHeadersVisualStyles = false;
            this.dgv_registers.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_registers.Name = "dgv_registers";
            this.dgv_registers.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_registers.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_registers.RowHeadersVisible = false;
            this.dgv_registers.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_registers.RowTemplate.Height = 25;
            this.dgv_registers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_registers.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_registers_CellMouseUp);
            this.dgv_registers.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_registers_CellValueChanged);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // clb_meters
            // 
            resources.ApplyResources(this.clb_meters, "clb_meters");
            this.clb_meters.FormattingEnabled = true;
            this.clb_meters.Name = "clb_meters";
            this.clb_meters.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clb_meters_ItemCheck);
            this.clb_meters.SelectedIndexChanged += new System.EventHandler(this.clb_meters_SelectedIndexChanged);
            // 
            // b_scanStop
            // 
            this.b_scanStop.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            resources.ApplyResources(this.b_scanStop, "b_scanStop");
            this.b_scanStop.ForeColor = System.Drawing.Color.DimGray;
            this.b_scanStop.Name = "b_scanStop";
            this.b_scanStop.UseSelectable = true;
            this.b_scanStop.UseVisualStyleBackColor = false;
            this.b_scanStop.Click += new System.EventHandler(this.b_scanStop_Click);
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // l_percentScan
            // 
            resources.ApplyResources(this.l_percentScan, "l_percentScan");
            this.l_percentScan.ForeColor = System.Drawing.Color.Black;
            this.l_percentScan.Name = "l_percentScan";
            // 
            // pb_scan
            // 
            resources.ApplyResources(this.pb_scan, "pb_scan");
            this.pb_scan.Name = "pb_scan";
            // 
            // b_scanStart
            // 
            this.b_scanStart.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_scanStart.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_scanStart, "b_scanStart");
            this.b_scanStart.Name = "b_scanStart";
            this.b_scanStart.UseSelectable = true;
            this.b_scanStart.UseVisualStyleBackColor = false;
            this.b_scanStart.Click += new System.EventHandler(this.b_scanStart_Click);
            // 
            // rb_secondary
            // 
            resources.ApplyResources(this.rb_secondary, "rb_secondary");
            this.rb_secondary.ForeColor = System.Drawing.Color.Black;
            this.rb_secondary.Name = "rb_secondary";
            this.rb_secondary.UseSelectable = true;
            this.rb_secondary.CheckedChanged += new System.EventHandler(this.rb_secondary_CheckedChanged);
            // 
            // rb_primary
            // 
            resources.ApplyResources(this.rb_primary, "rb_primary");
            this.rb_primary.Checked = true;
            this.rb_primary.ForeColor = System.Drawing.Color.Black;
            this.rb_primary.Name = "rb_primary";
            this.rb_primary.TabStop = true;
            this.rb_primary.UseSelectable = true;
            this.rb_primary.CheckedChanged += new System.EventHandler(this.rb_primary_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            this.panel3.Name = "panel3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            // 
            // cb_autoSelectUnits
            // 
            resources.ApplyResources(this.cb_autoSelectUnits, "cb_autoSelectUnits");
            this.cb_autoSelectUnits.Checked = true;
            this.cb_autoSelectUnits.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_autoSelectUnits.Name = "cb_autoSelectUnits";
            this.cb_autoSelectUnits.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_autoSelectUnits.UseSelectable = true;
            // 
            // tt_scanMBUS
            // 
            this.tt_scanMBUS.StyleManager = null;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // frmDiscoverMbus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_discover);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmDiscoverMbus";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmDiscoverMBUS_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDiscoverMbus_KeyDown);
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_endRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_startRange)).EndInit();
            this.p_meterInfo.ResumeLayout(false);
            this.p_meterInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_registers)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected internal System.Windows.Forms.Panel p_discover;
        protected internal MetroFramework.Components.MetroToolTip tt_scanMBUS;
        protected internal System.Windows.Forms.Panel panel3;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroRadioButton rb_secondary;
        private MetroFramework.Controls.MetroRadioButton rb_primary;
        private MetroFramework.Controls.MetroLabel l_percentScan;
        private MetroFramework.Controls.MetroProgressBar pb_scan;
        private MetroFramework.Controls.MetroButton b_scanStart;
        private MetroFramework.Controls.MetroLabel label2;
        public System.Windows.Forms.DataGridView dgv_registers;
        protected internal System.Windows.Forms.CheckedListBox clb_meters;
        private MetroFramework.Controls.MetroLabel label13;
        private MetroFramework.Controls.MetroLabel label17;
        private MetroFramework.Controls.MetroLabel label18;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroRadioButton rb_saveAdd;
        private MetroFramework.Controls.MetroRadioButton rb_saveReplace;
        private MetroFramework.Controls.MetroButton b_scanStop;
        protected internal System.Windows.Forms.Panel p_meterInfo;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        public MetroFramework.Controls.MetroTextBox tb_mediumMeter;
        public MetroFramework.Controls.MetroTextBox tb_versionMeter;
        public MetroFramework.Controls.MetroTextBox tb_addressMeter;
        public MetroFramework.Controls.MetroTextBox tb_manufacturerMeter;
        public MetroFramework.Controls.MetroTextBox tb_serialMeter;
        public MetroFramework.Controls.MetroCheckBox cb_autoSelectUnits;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal MetroFramework.Controls.MetroLabel label4;
        protected internal MetroFramework.Controls.MetroLabel label3;
        private NumericBoxEx nb_endRange;
        private NumericBoxEx nb_startRange;
        protected internal System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private MetroFramework.Controls.MetroLabel l_scanInfo;
        private MetroFramework.Controls.MetroRadioButton rb_saveReplaceSignals;
        protected internal System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel label10;
        protected internal System.Windows.Forms.Panel panel4;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Controls.MetroRadioButton rb_singleAddress;
        private MetroFramework.Controls.MetroButton b_advParams;
        private MetroFramework.Controls.MetroLabel label12;
        private MetroFramework.Controls.MetroLabel label14;
        protected internal System.Windows.Forms.Panel panel2;
        private MetroFramework.Controls.MetroLabel label15;
        private MetroFramework.Controls.MetroCheckBox cb_baudrate9600;
        private MetroFramework.Controls.MetroCheckBox cb_baudrate4800;
        private MetroFramework.Controls.MetroCheckBox cb_baudrate2400;
        private MetroFramework.Controls.MetroCheckBox cb_baudrate1200;
        private MetroFramework.Controls.MetroCheckBox cb_baudrate600;
        private MetroFramework.Controls.MetroCheckBox cb_baudrate300;
        private MetroFramework.Controls.MetroLabel label16;
        private MetroFramework.Controls.MetroLabel l_foundBaudrates;
    }
}
