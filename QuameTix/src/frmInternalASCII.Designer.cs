namespace QuameTix
{
    partial class frmInternalAscii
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternalAscii));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.p_RTUConfig = new System.Windows.Forms.Panel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.cb_dataType = new ComboBoxEx();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.cb_stopBits = new ComboBoxEx();
            this.cb_parity = new ComboBoxEx();
            this.cb_dataBits = new ComboBoxEx();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.cb_baudrate = new ComboBoxEx();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.cb_conType = new ComboBoxEx();
            this.p_TCPConfig = new System.Windows.Forms.Panel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.nb_keepAlive = new NumericBoxEx();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.nb_tcpPort = new NumericBoxEx();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.rb_updateAlways = new MetroFramework.Controls.MetroRadioButton();
            this.rb_updateCOV = new MetroFramework.Controls.MetroRadioButton();
            this.tt_internalMBS = new MetroFramework.Components.MetroToolTip();
            this.p_notification = new System.Windows.Forms.Panel();
            this.p_customStrings = new System.Windows.Forms.Panel();
            this.tb_writeCmd = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.tb_readCmd = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.cb_ansRequired = new MetroFramework.Controls.MetroCheckBox();
            this.cb_useCustomStrings = new MetroFramework.Controls.MetroCheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cb_media = new ComboBoxEx();
            this.p_RTUConfig.SuspendLayout();
            this.p_TCPConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_keepAlive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpPort)).BeginInit();
            this.p_notification.SuspendLayout();
            this.p_customStrings.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // p_RTUConfig
            // 
            this.p_RTUConfig.Controls.Add(this.label7);
            this.p_RTUConfig.Controls.Add(this.cb_dataType);
            this.p_RTUConfig.Controls.Add(this.label10);
            this.p_RTUConfig.Controls.Add(this.label11);
            this.p_RTUConfig.Controls.Add(this.label12);
            this.p_RTUConfig.Controls.Add(this.cb_stopBits);
            this.p_RTUConfig.Controls.Add(this.cb_parity);
            this.p_RTUConfig.Controls.Add(this.cb_dataBits);
            this.p_RTUConfig.Controls.Add(this.label6);
            this.p_RTUConfig.Controls.Add(this.cb_baudrate);
            this.p_RTUConfig.Controls.Add(this.label5);
            this.p_RTUConfig.Controls.Add(this.cb_conType);
            this.p_RTUConfig.Controls.Add(this.panel2);
            this.p_RTUConfig.Controls.Add(this.label3);
            resources.ApplyResources(this.p_RTUConfig, "p_RTUConfig");
            this.p_RTUConfig.Name = "p_RTUConfig";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // cb_dataType
            // 
            this.cb_dataType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_dataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_dataType, "cb_dataType");
            this.cb_dataType.FormattingEnabled = true;
            this.cb_dataType.Items.AddRange(new object[] {
            resources.GetString("cb_dataType.Items"),
            resources.GetString("cb_dataType.Items1"),
            resources.GetString("cb_dataType.Items2"),
            resources.GetString("cb_dataType.Items3")});
            this.cb_dataType.Name = "cb_dataType";
            this.cb_dataType.Validated += new System.EventHandler(this.control_Leave);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // cb_stopBits
            // 
            this.cb_stopBits.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_stopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_stopBits, "cb_stopBits");
            this.cb_stopBits.FormattingEnabled = true;
            this.cb_stopBits.Items.AddRange(new object[] {
            resources.GetString("cb_stopBits.Items"),
            resources.GetString("cb_stopBits.Items1")});
            this.cb_stopBits.Name = "cb_stopBits";
            this.cb_stopBits.Validated += new System.EventHandler(this.control_Leave);
            // 
            // cb_parity
            // 
            this.cb_parity.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_parity, "cb_parity");
            this.cb_parity.FormattingEnabled = true;
            this.cb_parity.Items.AddRange(new object[] {
            resources.GetString("cb_parity.Items"),
            resources.GetString("cb_parity.Items1"),
            resources.GetString("cb_parity.Items2")});
            this.cb_parity.Name = "cb_parity";
            this.cb_parity.Validated += new System.EventHandler(this.control_Leave);
            // 
            // cb_dataBits
            // 
            this.cb_dataBits.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_dataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_dataBits, "cb_dataBits");
            this.cb_dataBits.FormattingEnabled = true;
            this.cb_dataBits.Items.AddRange(new object[] {
            resources.GetString("cb_dataBits.Items"),
            resources.GetString("cb_dataBits.Items1")});
            this.cb_dataBits.Name = "cb_dataBits";
            this.cb_dataBits.Validated += new System.EventHandler(this.control_Leave);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // cb_baudrate
            // 
            this.cb_baudrate.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_baudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_baudrate, "cb_baudrate");
            this.cb_baudrate.FormattingEnabled = true;
            this.cb_baudrate.Items.AddRange(new object[] {
            resources.GetString("cb_baudrate.Items"),
            resources.GetString("cb_baudrate.Items1"),
            resources.GetString("cb_baudrate.Items2"),
            resources.GetString("cb_baudrate.Items3"),
            resources.GetString("cb_baudrate.Items4"),
            resources.GetString("cb_baudrate.Items5"),
            resources.GetString("cb_baudrate.Items6"),
            resources.GetString("cb_baudrate.Items7")});
            this.cb_baudrate.Name = "cb_baudrate";
            this.cb_baudrate.Validated += new System.EventHandler(this.control_Leave);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // cb_conType
            // 
            this.cb_conType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_conType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_conType, "cb_conType");
            this.cb_conType.FormattingEnabled = true;
            this.cb_conType.Items.AddRange(new object[] {
            resources.GetString("cb_conType.Items"),
            resources.GetString("cb_conType.Items1")});
            this.cb_conType.Name = "cb_conType";
            this.cb_conType.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_TCPConfig
            // 
            this.p_TCPConfig.Controls.Add(this.label14);
            this.p_TCPConfig.Controls.Add(this.nb_keepAlive);
            this.p_TCPConfig.Controls.Add(this.label9);
            this.p_TCPConfig.Controls.Add(this.nb_tcpPort);
            this.p_TCPConfig.Controls.Add(this.panel4);
            this.p_TCPConfig.Controls.Add(this.label4);
            resources.ApplyResources(this.p_TCPConfig, "p_TCPConfig");
            this.p_TCPConfig.Name = "p_TCPConfig";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label14.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // nb_keepAlive
            // 
            resources.ApplyResources(this.nb_keepAlive, "nb_keepAlive");
            this.nb_keepAlive.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this.nb_keepAlive.Name = "nb_keepAlive";
            this.nb_keepAlive.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nb_keepAlive.Validated += new System.EventHandler(this.control_Leave);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // nb_tcpPort
            // 
            resources.ApplyResources(this.nb_tcpPort, "nb_tcpPort");
            this.nb_tcpPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_tcpPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_tcpPort.Name = "nb_tcpPort";
            this.nb_tcpPort.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_tcpPort.Validated += new System.EventHandler(this.control_Leave);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // rb_updateAlways
            // 
            resources.ApplyResources(this.rb_updateAlways, "rb_updateAlways");
            this.rb_updateAlways.Name = "rb_updateAlways";
            this.rb_updateAlways.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_updateAlways.UseSelectable = true;
            this.rb_updateAlways.CheckedChanged += new System.EventHandler(this.rb_updateAlways_CheckedChanged);
            this.rb_updateAlways.Validated += new System.EventHandler(this.control_Leave);
            // 
            // rb_updateCOV
            // 
            resources.ApplyResources(this.rb_updateCOV, "rb_updateCOV");
            this.rb_updateCOV.Name = "rb_updateCOV";
            this.rb_updateCOV.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_updateCOV.UseSelectable = true;
            this.rb_updateCOV.CheckedChanged += new System.EventHandler(this.rb_updateCOV_CheckedChanged);
            this.rb_updateCOV.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tt_internalMBS
            // 
            this.tt_internalMBS.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_internalMBS.StyleManager = null;
            this.tt_internalMBS.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // p_notification
            // 
            this.p_notification.Controls.Add(this.p_customStrings);
            this.p_notification.Controls.Add(this.cb_ansRequired);
            this.p_notification.Controls.Add(this.cb_useCustomStrings);
            this.p_notification.Controls.Add(this.rb_updateAlways);
            this.p_notification.Controls.Add(this.rb_updateCOV);
            this.p_notification.Controls.Add(this.label13);
            resources.ApplyResources(this.p_notification, "p_notification");
            this.p_notification.Name = "p_notification";
            // 
            // p_customStrings
            // 
            this.p_customStrings.Controls.Add(this.tb_writeCmd);
            this.p_customStrings.Controls.Add(this.metroLabel2);
            this.p_customStrings.Controls.Add(this.tb_readCmd);
            this.p_customStrings.Controls.Add(this.metroLabel1);
            resources.ApplyResources(this.p_customStrings, "p_customStrings");
            this.p_customStrings.Name = "p_customStrings";
            // 
            // tb_writeCmd
            // 
            this.tb_writeCmd.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_writeCmd.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_writeCmd.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_writeCmd.CustomButton.Name = "";
            this.tb_writeCmd.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_writeCmd.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_writeCmd.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_writeCmd.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_writeCmd.CustomButton.UseSelectable = true;
            this.tb_writeCmd.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_writeCmd.ForeColor = System.Drawing.Color.DimGray;
            this.tb_writeCmd.Lines = new string[0];
            resources.ApplyResources(this.tb_writeCmd, "tb_writeCmd");
            this.tb_writeCmd.MaxLength = 3;
            this.tb_writeCmd.Name = "tb_writeCmd";
            this.tb_writeCmd.PasswordChar = '\0';
            this.tb_writeCmd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_writeCmd.SelectedText = "";
            this.tb_writeCmd.SelectionLength = 0;
            this.tb_writeCmd.SelectionStart = 0;
            this.tb_writeCmd.ShortcutsEnabled = true;
            this.tb_writeCmd.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_writeCmd.UseSelectable = true;
            this.tb_writeCmd.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_writeCmd.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_writeCmd.Validating += new System.ComponentModel.CancelEventHandler(this.NotNumericValidation);
            this.tb_writeCmd.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // tb_readCmd
            // 
            this.tb_readCmd.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_readCmd.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_readCmd.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_readCmd.CustomButton.Name = "";
            this.tb_readCmd.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_readCmd.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_readCmd.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_readCmd.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_readCmd.CustomButton.UseSelectable = true;
            this.tb_readCmd.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_readCmd.ForeColor = System.Drawing.Color.DimGray;
            this.tb_readCmd.Lines = new string[0];
            resources.ApplyResources(this.tb_readCmd, "tb_readCmd");
            this.tb_readCmd.MaxLength = 3;
            this.tb_readCmd.Name = "tb_readCmd";
            this.tb_readCmd.PasswordChar = '\0';
            this.tb_readCmd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_readCmd.SelectedText = "";
            this.tb_readCmd.SelectionLength = 0;
            this.tb_readCmd.SelectionStart = 0;
            this.tb_readCmd.ShortcutsEnabled = true;
            this.tb_readCmd.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_readCmd.UseSelectable = true;
            this.tb_readCmd.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_readCmd.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_readCmd.Validating += new System.ComponentModel.CancelEventHandler(this.NotNumericValidation);
            this.tb_readCmd.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // cb_ansRequired
            // 
            resources.ApplyResources(this.cb_ansRequired, "cb_ansRequired");
            this.cb_ansRequired.Name = "cb_ansRequired";
            this.cb_ansRequired.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_ansRequired.UseSelectable = true;
            this.cb_ansRequired.Validated += new System.EventHandler(this.control_Leave);
            // 
            // cb_useCustomStrings
            // 
            resources.ApplyResources(this.cb_useCustomStrings, "cb_useCustomStrings");
            this.cb_useCustomStrings.Name = "cb_useCustomStrings";
            this.cb_useCustomStrings.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_useCustomStrings.UseSelectable = true;
            this.cb_useCustomStrings.CheckedChanged += new System.EventHandler(this.cb_useCustomStrings_CheckedChanged);
            this.cb_useCustomStrings.Validated += new System.EventHandler(this.control_Leave);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.p_notification);
            this.flowLayoutPanel1.Controls.Add(this.p_TCPConfig);
            this.flowLayoutPanel1.Controls.Add(this.p_RTUConfig);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // cb_media
            // 
            this.cb_media.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_media.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_media, "cb_media");
            this.cb_media.FormattingEnabled = true;
            this.cb_media.Items.AddRange(new object[] {
            resources.GetString("cb_media.Items"),
            resources.GetString("cb_media.Items1"),
            resources.GetString("cb_media.Items2")});
            this.cb_media.Name = "cb_media";
            this.cb_media.SelectedIndexChanged += new System.EventHandler(this.cb_media_SelectedIndexChanged);
            this.cb_media.Validated += new System.EventHandler(this.control_Leave);
            // 
            // frmInternalASCII
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cb_media);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmInternalASCII";
            this.p_RTUConfig.ResumeLayout(false);
            this.p_RTUConfig.PerformLayout();
            this.p_TCPConfig.ResumeLayout(false);
            this.p_TCPConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_keepAlive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpPort)).EndInit();
            this.p_notification.ResumeLayout(false);
            this.p_notification.PerformLayout();
            this.p_customStrings.ResumeLayout(false);
            this.p_customStrings.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel label1;
        public ComboBoxEx cb_media;
        private MetroFramework.Controls.MetroLabel label2;
        private System.Windows.Forms.Panel panel2;
        private MetroFramework.Controls.MetroLabel label3;
        private System.Windows.Forms.Panel p_RTUConfig;
        public ComboBoxEx cb_conType;
        private System.Windows.Forms.Panel p_TCPConfig;
        private System.Windows.Forms.Panel panel4;
        private MetroFramework.Controls.MetroLabel label4;
        public ComboBoxEx cb_baudrate;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label9;
        public NumericBoxEx nb_tcpPort;
        public ComboBoxEx cb_stopBits;
        public ComboBoxEx cb_parity;
        public ComboBoxEx cb_dataBits;
        private MetroFramework.Controls.MetroLabel label10;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Controls.MetroLabel label12;
        private MetroFramework.Controls.MetroLabel label13;
        public MetroFramework.Controls.MetroRadioButton rb_updateAlways;
        public MetroFramework.Controls.MetroRadioButton rb_updateCOV;
        private MetroFramework.Components.MetroToolTip tt_internalMBS;
        private MetroFramework.Controls.MetroLabel label14;
        public NumericBoxEx nb_keepAlive;
        private System.Windows.Forms.Panel p_notification;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public MetroFramework.Controls.MetroCheckBox cb_useCustomStrings;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        public MetroFramework.Controls.MetroTextBox tb_writeCmd;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        public MetroFramework.Controls.MetroTextBox tb_readCmd;
        public MetroFramework.Controls.MetroCheckBox cb_ansRequired;
        private System.Windows.Forms.Panel p_customStrings;
        private MetroFramework.Controls.MetroLabel label7;
        public ComboBoxEx cb_dataType;
    }
}
