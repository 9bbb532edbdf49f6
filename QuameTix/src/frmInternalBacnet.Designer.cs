namespace QuameTix
{
    partial class frmInternalBacnet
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternalBacnet));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.l_registrationTTL = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.l_bbmdIP = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.p_IP = new System.Windows.Forms.Panel();
            this.cb_networkRole = new QuameTix.ComboBoxEx();
            this.tb_udpPort = new MetroFramework.Controls.MetroTextBox();
            this.tb_registrationTTL = new MetroFramework.Controls.MetroTextBox();
            this.tb_bbmdIP = new MetroFramework.Controls.MetroTextBox();
            this.dgv_bdt = new System.Windows.Forms.DataGridView();
            this.col_enabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_port = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_mask = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_desc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_MSTP = new System.Windows.Forms.Panel();
            this.cb_baudrate = new System.Windows.Forms.ComboBox();
            this.tb_maxMasters = new MetroFramework.Controls.MetroTextBox();
            this.tb_maxInfoFrames = new MetroFramework.Controls.MetroTextBox();
            this.tb_mac = new MetroFramework.Controls.MetroTextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.rb_MSTP = new MetroFramework.Controls.MetroRadioButton();
            this.rb_IP = new MetroFramework.Controls.MetroRadioButton();
            this.tb_devInstance = new MetroFramework.Controls.MetroTextBox();
            this.tb_pwd = new MetroFramework.Controls.MetroTextBox();
            this.tb_deviceName = new MetroFramework.Controls.MetroTextBox();
            this.tt_internal = new MetroFramework.Components.MetroToolTip();
            this.b_objInfo = new MetroFramework.Controls.MetroButton();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.p_foreignDev = new System.Windows.Forms.Panel();
            this.p_extraParameters = new QuameTix.TransparentPanel();
            this.p_advanced = new System.Windows.Forms.FlowLayoutPanel();
            this.p_advancedNC = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.b_notifClass = new MetroFramework.Controls.MetroButton();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.p_advancedBinary = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.b_binaryState = new MetroFramework.Controls.MetroButton();
            this.p_advancedMulti = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.b_multiState = new MetroFramework.Controls.MetroButton();
            this.p_advancedCalendars = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label23 = new MetroFramework.Controls.MetroLabel();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.b_calendars = new MetroFramework.Controls.MetroButton();
            this.p_advancedSchedules = new System.Windows.Forms.Panel();
            this.b_schedulers = new MetroFramework.Controls.MetroButton();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.label27 = new MetroFramework.Controls.MetroLabel();
            this.label25 = new MetroFramework.Controls.MetroLabel();
            this.label28 = new MetroFramework.Controls.MetroLabel();
            this.p_advancedTrendLogs = new System.Windows.Forms.Panel();
            this.b_trendLogs = new MetroFramework.Controls.MetroButton();
            this.panel11 = new System.Windows.Forms.Panel();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.label29 = new MetroFramework.Controls.MetroLabel();
            this.label30 = new MetroFramework.Controls.MetroLabel();
            this.cb_advancedConfig = new MetroFramework.Controls.MetroCheckBox();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cb_maxNameLength = new QuameTix.ComboBoxEx();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.p_IP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_bdt)).BeginInit();
            this.p_MSTP.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.p_foreignDev.SuspendLayout();
            this.p_extraParameters.SuspendLayout();
            this.p_advanced.SuspendLayout();
            this.p_advancedNC.SuspendLayout();
            this.p_advancedBinary.SuspendLayout();
            this.p_advancedMulti.SuspendLayout();
            this.p_advancedCalendars.SuspendLayout();
            this.panel7.SuspendLayout();
            this.p_advancedSchedules.SuspendLayout();
            this.panel9.SuspendLayout();
            this.p_advancedTrendLogs.SuspendLayout();
            this.panel11.SuspendLayout();
            this.SuspendLayout();
            // 
            // l_registrationTTL
            // 
            resources.ApplyResources(this.l_registrationTTL, "l_registrationTTL");
            this.l_registrationTTL.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_registrationTTL.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.l_registrationTTL.ForeColor = System.Drawing.Color.Black;
            this.l_registrationTTL.Name = "l_registrationTTL";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // l_bbmdIP
            // 
            resources.ApplyResources(this.l_bbmdIP, "l_bbmdIP");
            this.l_bbmdIP.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_bbmdIP.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.l_bbmdIP.ForeColor = System.Drawing.Color.Black;
            this.l_bbmdIP.Name = "l_bbmdIP";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label16.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // p_IP
            // 
            this.p_IP.Controls.Add(this.cb_networkRole);
            this.p_IP.Controls.Add(this.label16);
            this.p_IP.Controls.Add(this.tb_udpPort);
            this.p_IP.Controls.Add(this.label4);
            resources.ApplyResources(this.p_IP, "p_IP");
            this.p_IP.Name = "p_IP";
            // 
            // cb_networkRole
            // 
            this.cb_networkRole.BackColor = System.Drawing.Color.White;
            this.cb_networkRole.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_networkRole.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_networkRole, "cb_networkRole");
            this.cb_networkRole.FormattingEnabled = true;
            this.cb_networkRole.Items.AddRange(new object[] {
            resources.GetString("cb_networkRole.Items"),
            resources.GetString("cb_networkRole.Items1"),
            resources.GetString("cb_networkRole.Items2")});
            this.cb_networkRole.Name = "cb_networkRole";
            this.cb_networkRole.SelectedIndexChanged += new System.EventHandler(this.cb_networkRole_SelectedIndexChanged);
            this.cb_networkRole.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_udpPort
            // 
            this.tb_udpPort.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_udpPort.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_udpPort.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_udpPort.CustomButton.Name = "";
            this.tb_udpPort.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_udpPort.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_udpPort.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_udpPort.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_udpPort.CustomButton.UseSelectable = true;
            this.tb_udpPort.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_udpPort.ForeColor = System.Drawing.Color.DimGray;
            this.tb_udpPort.Lines = new string[0];
            resources.ApplyResources(this.tb_udpPort, "tb_udpPort");
            this.tb_udpPort.MaxLength = 32767;
            this.tb_udpPort.Name = "tb_udpPort";
            this.tb_udpPort.PasswordChar = '\0';
            this.tb_udpPort.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_udpPort.SelectedText = "";
            this.tb_udpPort.SelectionLength = 0;
            this.tb_udpPort.SelectionStart = 0;
            this.tb_udpPort.ShortcutsEnabled = true;
            this.tb_udpPort.Style = MetroFramework.MetroColorStyle.White;
            this.tb_udpPort.UseSelectable = true;
            this.tb_udpPort.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_udpPort.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_udpPort.Validating += new System.ComponentModel.CancelEventHandler(this.tb_udpPort_Validating);
            this.tb_udpPort.Validated += new System.EventHandler(this.tb_udpPort_Validated);
            // 
            // tb_registrationTTL
            // 
            this.tb_registrationTTL.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_registrationTTL.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_registrationTTL.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_registrationTTL.CustomButton.Name = "";
            this.tb_registrationTTL.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_registrationTTL.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_registrationTTL.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_registrationTTL.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_registrationTTL.CustomButton.UseSelectable = true;
            this.tb_registrationTTL.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_registrationTTL.ForeColor = System.Drawing.Color.DimGray;
            this.tb_registrationTTL.Lines = new string[0];
            resources.ApplyResources(this.tb_registrationTTL, "tb_registrationTTL");
            this.tb_registrationTTL.MaxLength = 32767;
            this.tb_registrationTTL.Name = "tb_registrationTTL";
            this.tb_registrationTTL.PasswordChar = '\0';
            this.tb_registrationTTL.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_registrationTTL.SelectedText = "";
            this.tb_registrationTTL.SelectionLength = 0;
            this.tb_registrationTTL.SelectionStart = 0;
            this.tb_registrationTTL.ShortcutsEnabled = true;
            this.tb_registrationTTL.Style = MetroFramework.MetroColorStyle.White;
            this.tb_registrationTTL.UseSelectable = true;
            this.tb_registrationTTL.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_registrationTTL.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_registrationTTL.Validating += new System.ComponentModel.CancelEventHandler(this.integerValidation);
            this.tb_registrationTTL.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_bbmdIP
            // 
            this.tb_bbmdIP.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_bbmdIP.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_bbmdIP.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_bbmdIP.CustomButton.Name = "";
            this.tb_bbmdIP.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_bbmdIP.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_bbmdIP.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_bbmdIP.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_bbmdIP.CustomButton.UseSelectable = true;
            this.tb_bbmdIP.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_bbmdIP.ForeColor = System.Drawing.Color.DimGray;
            this.tb_bbmdIP.Lines = new string[0];
            resources.ApplyResources(this.tb_bbmdIP, "tb_bbmdIP");
            this.tb_bbmdIP.MaxLength = 32767;
            this.tb_bbmdIP.Name = "tb_bbmdIP";
            this.tb_bbmdIP.PasswordChar = '\0';
            this.tb_bbmdIP.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_bbmdIP.SelectedText = "";
            this.tb_bbmdIP.SelectionLength = 0;
            this.tb_bbmdIP.SelectionStart = 0;
            this.tb_bbmdIP.ShortcutsEnabled = true;
            this.tb_bbmdIP.Style = MetroFramework.MetroColorStyle.White;
            this.tb_bbmdIP.UseSelectable = true;
            this.tb_bbmdIP.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_bbmdIP.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_bbmdIP.Validating += new System.ComponentModel.CancelEventHandler(this.tb_bbmdIP_Validating);
            this.tb_bbmdIP.Validated += new System.EventHandler(this.control_Leave);
            // 
            // dgv_bdt
            // 
            this.dgv_bdt.AllowUserToAddRows = false;
            this.dgv_bdt.AllowUserToDeleteRows = false;
            this.dgv_bdt.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_bdt, "dgv_bdt");
            this.dgv_bdt.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv_bdt.BackgroundColor = System.Drawing.Color.White;
            this.dgv_bdt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_bdt.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_bdt.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_bdt.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_bdt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_bdt.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_enabled,
            this.col_IP,
            this.col_port,
            this.col_mask,
            this.col_desc});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(100)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_bdt.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_bdt.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_bdt.EnableHeadersVisualStyles = false;
            this.dgv_bdt.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_bdt.Name = "dgv_bdt";
            this.dgv_bdt.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_bdt.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_bdt.RowHeadersVisible = false;
            this.dgv_bdt.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_bdt.RowTemplate.Height = 25;
            this.dgv_bdt.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_bdt_CellValidating);
            this.dgv_bdt.Validated += new System.EventHandler(this.control_Leave);
            // 
            // col_enabled
            // 
            this.col_enabled.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.col_enabled, "col_enabled");
            this.col_enabled.Name = "col_enabled";
            // 
            // col_IP
            // 
            this.col_IP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.col_IP, "col_IP");
            this.col_IP.Name = "col_IP";
            // 
            // col_port
            // 
            this.col_port.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.col_port, "col_port");
            this.col_port.Name = "col_port";
            // 
            // col_mask
            // 
            this.col_mask.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.col_mask, "col_mask");
            this.col_mask.Name = "col_mask";
            // 
            // col_desc
            // 
            this.col_desc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.col_desc, "col_desc");
            this.col_desc.Name = "col_desc";
            // 
            // p_MSTP
            // 
            this.p_MSTP.Controls.Add(this.cb_baudrate);
            this.p_MSTP.Controls.Add(this.tb_maxMasters);
            this.p_MSTP.Controls.Add(this.tb_maxInfoFrames);
            this.p_MSTP.Controls.Add(this.label10);
            this.p_MSTP.Controls.Add(this.label13);
            this.p_MSTP.Controls.Add(this.tb_mac);
            this.p_MSTP.Controls.Add(this.label11);
            this.p_MSTP.Controls.Add(this.label12);
            resources.ApplyResources(this.p_MSTP, "p_MSTP");
            this.p_MSTP.Name = "p_MSTP";
            // 
            // cb_baudrate
            // 
            resources.ApplyResources(this.cb_baudrate, "cb_baudrate");
            this.cb_baudrate.ForeColor = System.Drawing.Color.Black;
            this.cb_baudrate.FormattingEnabled = true;
            this.cb_baudrate.Items.AddRange(new object[] {
            resources.GetString("cb_baudrate.Items"),
            resources.GetString("cb_baudrate.Items1"),
            resources.GetString("cb_baudrate.Items2"),
            resources.GetString("cb_baudrate.Items3"),
            resources.GetString("cb_baudrate.Items4"),
            resources.GetString("cb_baudrate.Items5"),
            resources.GetString("cb_baudrate.Items6")});
            this.cb_baudrate.Name = "cb_baudrate";
            this.cb_baudrate.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_maxMasters
            // 
            this.tb_maxMasters.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image3")));
            this.tb_maxMasters.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
            this.tb_maxMasters.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
            this.tb_maxMasters.CustomButton.Name = "";
            this.tb_maxMasters.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
            this.tb_maxMasters.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_maxMasters.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
            this.tb_maxMasters.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_maxMasters.CustomButton.UseSelectable = true;
            this.tb_maxMasters.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible3")));
            this.tb_maxMasters.ForeColor = System.Drawing.Color.DimGray;
            this.tb_maxMasters.Lines = new string[0];
            resources.ApplyResources(this.tb_maxMasters, "tb_maxMasters");
            this.tb_maxMasters.MaxLength = 32767;
            this.tb_maxMasters.Name = "tb_maxMasters";
            this.tb_maxMasters.PasswordChar = '\0';
            this.tb_maxMasters.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_maxMasters.SelectedText = "";
            this.tb_maxMasters.SelectionLength = 0;
            this.tb_maxMasters.SelectionStart = 0;
            this.tb_maxMasters.ShortcutsEnabled = true;
            this.tb_maxMasters.Style = MetroFramework.MetroColorStyle.White;
            this.tb_maxMasters.UseSelectable = true;
            this.tb_maxMasters.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_maxMasters.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_maxMasters.Validating += new System.ComponentModel.CancelEventHandler(this.integerValidation);
            this.tb_maxMasters.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_maxInfoFrames
            // 
            this.tb_maxInfoFrames.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image4")));
            this.tb_maxInfoFrames.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode4")));
            this.tb_maxInfoFrames.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location4")));
            this.tb_maxInfoFrames.CustomButton.Name = "";
            this.tb_maxInfoFrames.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size4")));
            this.tb_maxInfoFrames.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_maxInfoFrames.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex4")));
            this.tb_maxInfoFrames.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_maxInfoFrames.CustomButton.UseSelectable = true;
            this.tb_maxInfoFrames.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible4")));
            this.tb_maxInfoFrames.ForeColor = System.Drawing.Color.DimGray;
            this.tb_maxInfoFrames.Lines = new string[0];
            resources.ApplyResources(this.tb_maxInfoFrames, "tb_maxInfoFrames");
            this.tb_maxInfoFrames.MaxLength = 32767;
            this.tb_maxInfoFrames.Name = "tb_maxInfoFrames";
            this.tb_maxInfoFrames.PasswordChar = '\0';
            this.tb_maxInfoFrames.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_maxInfoFrames.SelectedText = "";
            this.tb_maxInfoFrames.SelectionLength = 0;
            this.tb_maxInfoFrames.SelectionStart = 0;
            this.tb_maxInfoFrames.ShortcutsEnabled = true;
            this.tb_maxInfoFrames.Style = MetroFramework.MetroColorStyle.White;
            this.tb_maxInfoFrames.UseSelectable = true;
            this.tb_maxInfoFrames.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_maxInfoFrames.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_maxInfoFrames.Validating += new System.ComponentModel.CancelEventHandler(this.integerValidation);
            this.tb_maxInfoFrames.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_mac
            // 
            this.tb_mac.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image5")));
            this.tb_mac.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode5")));
            this.tb_mac.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location5")));
            this.tb_mac.CustomButton.Name = "";
            this.tb_mac.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size5")));
            this.tb_mac.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_mac.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex5")));
            this.tb_mac.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_mac.CustomButton.UseSelectable = true;
            this.tb_mac.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible5")));
            this.tb_mac.ForeColor = System.Drawing.Color.DimGray;
            this.tb_mac.Lines = new string[0];
            resources.ApplyResources(this.tb_mac, "tb_mac");
            this.tb_mac.MaxLength = 32767;
            this.tb_mac.Name = "tb_mac";
            this.tb_mac.PasswordChar = '\0';
            this.tb_mac.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_mac.SelectedText = "";
            this.tb_mac.SelectionLength = 0;
            this.tb_mac.SelectionStart = 0;
            this.tb_mac.ShortcutsEnabled = true;
            this.tb_mac.Style = MetroFramework.MetroColorStyle.White;
            this.tb_mac.UseSelectable = true;
            this.tb_mac.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_mac.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_mac.Validating += new System.ComponentModel.CancelEventHandler(this.tb_mac_Validating);
            this.tb_mac.Validated += new System.EventHandler(this.control_Leave);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label21.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label21.ForeColor = System.Drawing.Color.DimGray;
            this.label21.Name = "label21";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label14.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label14.ForeColor = System.Drawing.Color.DimGray;
            this.label14.Name = "label14";
            // 
            // rb_MSTP
            // 
            resources.ApplyResources(this.rb_MSTP, "rb_MSTP");
            this.rb_MSTP.ForeColor = System.Drawing.Color.Black;
            this.rb_MSTP.Name = "rb_MSTP";
            this.rb_MSTP.Style = MetroFramework.MetroColorStyle.White;
            this.rb_MSTP.UseSelectable = true;
            this.rb_MSTP.CheckedChanged += new System.EventHandler(this.rb_MSTP_CheckedChanged);
            this.rb_MSTP.Validated += new System.EventHandler(this.control_Leave);
            // 
            // rb_IP
            // 
            resources.ApplyResources(this.rb_IP, "rb_IP");
            this.rb_IP.ForeColor = System.Drawing.Color.Black;
            this.rb_IP.Name = "rb_IP";
            this.rb_IP.Style = MetroFramework.MetroColorStyle.White;
            this.rb_IP.UseSelectable = true;
            this.rb_IP.CheckedChanged += new System.EventHandler(this.rb_IP_CheckedChanged);
            this.rb_IP.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_devInstance
            // 
            this.tb_devInstance.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image6")));
            this.tb_devInstance.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode6")));
            this.tb_devInstance.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location6")));
            this.tb_devInstance.CustomButton.Name = "";
            this.tb_devInstance.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size6")));
            this.tb_devInstance.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_devInstance.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex6")));
            this.tb_devInstance.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_devInstance.CustomButton.UseSelectable = true;
            this.tb_devInstance.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible6")));
            this.tb_devInstance.ForeColor = System.Drawing.Color.DimGray;
            this.tb_devInstance.Lines = new string[0];
            resources.ApplyResources(this.tb_devInstance, "tb_devInstance");
            this.tb_devInstance.MaxLength = 32767;
            this.tb_devInstance.Name = "tb_devInstance";
            this.tb_devInstance.PasswordChar = '\0';
            this.tb_devInstance.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_devInstance.SelectedText = "";
            this.tb_devInstance.SelectionLength = 0;
            this.tb_devInstance.SelectionStart = 0;
            this.tb_devInstance.ShortcutsEnabled = true;
            this.tb_devInstance.Style = MetroFramework.MetroColorStyle.White;
            this.tb_devInstance.UseSelectable = true;
            this.tb_devInstance.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_devInstance.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_devInstance.Validating += new System.ComponentModel.CancelEventHandler(this.tb_devInstance_Validating);
            this.tb_devInstance.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_pwd
            // 
            this.tb_pwd.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image7")));
            this.tb_pwd.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode7")));
            this.tb_pwd.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location7")));
            this.tb_pwd.CustomButton.Name = "";
            this.tb_pwd.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size7")));
            this.tb_pwd.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_pwd.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex7")));
            this.tb_pwd.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_pwd.CustomButton.UseSelectable = true;
            this.tb_pwd.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible7")));
            this.tb_pwd.ForeColor = System.Drawing.Color.DimGray;
            this.tb_pwd.Lines = new string[0];
            resources.ApplyResources(this.tb_pwd, "tb_pwd");
            this.tb_pwd.MaxLength = 32767;
            this.tb_pwd.Name = "tb_pwd";
            this.tb_pwd.PasswordChar = '\0';
            this.tb_pwd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_pwd.SelectedText = "";
            this.tb_pwd.SelectionLength = 0;
            this.tb_pwd.SelectionStart = 0;
            this.tb_pwd.ShortcutsEnabled = true;
            this.tb_pwd.Style = MetroFramework.MetroColorStyle.White;
            this.tb_pwd.UseSelectable = true;
            this.tb_pwd.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_pwd.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_pwd.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_deviceName
            // 
            this.tb_deviceName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image8")));
            this.tb_deviceName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode8")));
            this.tb_deviceName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location8")));
            this.tb_deviceName.CustomButton.Name = "";
            this.tb_deviceName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size8")));
            this.tb_deviceName.CustomButton.Style = MetroFramework.MetroColorStyle.Silver;
            this.tb_deviceName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex8")));
            this.tb_deviceName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_deviceName.CustomButton.UseSelectable = true;
            this.tb_deviceName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible8")));
            this.tb_deviceName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_deviceName.Lines = new string[0];
            resources.ApplyResources(this.tb_deviceName, "tb_deviceName");
            this.tb_deviceName.MaxLength = 32;
            this.tb_deviceName.Name = "tb_deviceName";
            this.tb_deviceName.PasswordChar = '\0';
            this.tb_deviceName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_deviceName.SelectedText = "";
            this.tb_deviceName.SelectionLength = 0;
            this.tb_deviceName.SelectionStart = 0;
            this.tb_deviceName.ShortcutsEnabled = true;
            this.tb_deviceName.Style = MetroFramework.MetroColorStyle.White;
            this.tb_deviceName.UseSelectable = true;
            this.tb_deviceName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_deviceName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_deviceName.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tt_internal
            // 
            this.tt_internal.Style = MetroFramework.MetroColorStyle.Silver;
            this.tt_internal.StyleManager = null;
            this.tt_internal.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // b_objInfo
            // 
            resources.ApplyResources(this.b_objInfo, "b_objInfo");
            this.b_objInfo.Name = "b_objInfo";
            this.b_objInfo.UseSelectable = true;
            this.b_objInfo.Click += new System.EventHandler(this.b_objInfo_Click);
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label31.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label31.ForeColor = System.Drawing.Color.Black;
            this.label31.Name = "label31";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.p_IP);
            this.flowLayoutPanel1.Controls.Add(this.p_foreignDev);
            this.flowLayoutPanel1.Controls.Add(this.p_MSTP);
            this.flowLayoutPanel1.Controls.Add(this.dgv_bdt);
            this.flowLayoutPanel1.Controls.Add(this.p_extraParameters);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // p_foreignDev
            // 
            this.p_foreignDev.Controls.Add(this.l_bbmdIP);
            this.p_foreignDev.Controls.Add(this.tb_bbmdIP);
            this.p_foreignDev.Controls.Add(this.tb_registrationTTL);
            this.p_foreignDev.Controls.Add(this.l_registrationTTL);
            resources.ApplyResources(this.p_foreignDev, "p_foreignDev");
            this.p_foreignDev.Name = "p_foreignDev";
            // 
            // p_extraParameters
            // 
            resources.ApplyResources(this.p_extraParameters, "p_extraParameters");
            this.p_extraParameters.Controls.Add(this.p_advanced);
            this.p_extraParameters.Controls.Add(this.cb_advancedConfig);
            this.p_extraParameters.Name = "p_extraParameters";
            // 
            // p_advanced
            // 
            resources.ApplyResources(this.p_advanced, "p_advanced");
            this.p_advanced.Controls.Add(this.p_advancedNC);
            this.p_advanced.Controls.Add(this.p_advancedBinary);
            this.p_advanced.Controls.Add(this.p_advancedMulti);
            this.p_advanced.Controls.Add(this.p_advancedCalendars);
            this.p_advanced.Controls.Add(this.p_advancedSchedules);
            this.p_advanced.Controls.Add(this.p_advancedTrendLogs);
            this.p_advanced.Name = "p_advanced";
            // 
            // p_advancedNC
            // 
            this.p_advancedNC.Controls.Add(this.panel3);
            this.p_advancedNC.Controls.Add(this.b_notifClass);
            this.p_advancedNC.Controls.Add(this.label8);
            this.p_advancedNC.Controls.Add(this.label3);
            resources.ApplyResources(this.p_advancedNC, "p_advancedNC");
            this.p_advancedNC.Name = "p_advancedNC";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // b_notifClass
            // 
            resources.ApplyResources(this.b_notifClass, "b_notifClass");
            this.b_notifClass.Name = "b_notifClass";
            this.b_notifClass.UseSelectable = true;
            this.b_notifClass.Click += new System.EventHandler(this.b_notifClass_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // p_advancedBinary
            // 
            this.p_advancedBinary.Controls.Add(this.panel5);
            this.p_advancedBinary.Controls.Add(this.label15);
            this.p_advancedBinary.Controls.Add(this.label17);
            this.p_advancedBinary.Controls.Add(this.b_binaryState);
            resources.ApplyResources(this.p_advancedBinary, "p_advancedBinary");
            this.p_advancedBinary.Name = "p_advancedBinary";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label17.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label17.ForeColor = System.Drawing.Color.DimGray;
            this.label17.Name = "label17";
            // 
            // b_binaryState
            // 
            resources.ApplyResources(this.b_binaryState, "b_binaryState");
            this.b_binaryState.Name = "b_binaryState";
            this.b_binaryState.UseSelectable = true;
            this.b_binaryState.Click += new System.EventHandler(this.b_binaryState_Click);
            // 
            // p_advancedMulti
            // 
            this.p_advancedMulti.Controls.Add(this.panel6);
            this.p_advancedMulti.Controls.Add(this.label1);
            this.p_advancedMulti.Controls.Add(this.label5);
            this.p_advancedMulti.Controls.Add(this.b_multiState);
            resources.ApplyResources(this.p_advancedMulti, "p_advancedMulti");
            this.p_advancedMulti.Name = "p_advancedMulti";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            // 
            // b_multiState
            // 
            resources.ApplyResources(this.b_multiState, "b_multiState");
            this.b_multiState.Name = "b_multiState";
            this.b_multiState.UseSelectable = true;
            this.b_multiState.Click += new System.EventHandler(this.b_multiState_Click);
            // 
            // p_advancedCalendars
            // 
            this.p_advancedCalendars.Controls.Add(this.panel7);
            this.p_advancedCalendars.Controls.Add(this.label24);
            this.p_advancedCalendars.Controls.Add(this.label20);
            this.p_advancedCalendars.Controls.Add(this.b_calendars);
            resources.ApplyResources(this.p_advancedCalendars, "p_advancedCalendars");
            this.p_advancedCalendars.Name = "p_advancedCalendars";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.LightGray;
            this.panel7.Controls.Add(this.label22);
            this.panel7.Controls.Add(this.panel8);
            this.panel7.Controls.Add(this.label23);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label22.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label22.ForeColor = System.Drawing.Color.DimGray;
            this.label22.Name = "label22";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label23.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label23.ForeColor = System.Drawing.Color.Black;
            this.label23.Name = "label23";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label24.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label24.ForeColor = System.Drawing.Color.Black;
            this.label24.Name = "label24";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label20.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label20.ForeColor = System.Drawing.Color.DimGray;
            this.label20.Name = "label20";
            // 
            // b_calendars
            // 
            resources.ApplyResources(this.b_calendars, "b_calendars");
            this.b_calendars.Name = "b_calendars";
            this.b_calendars.UseSelectable = true;
            this.b_calendars.Click += new System.EventHandler(this.b_calendars_Click);
            // 
            // p_advancedSchedules
            // 
            this.p_advancedSchedules.Controls.Add(this.b_schedulers);
            this.p_advancedSchedules.Controls.Add(this.panel9);
            this.p_advancedSchedules.Controls.Add(this.label25);
            this.p_advancedSchedules.Controls.Add(this.label28);
            resources.ApplyResources(this.p_advancedSchedules, "p_advancedSchedules");
            this.p_advancedSchedules.Name = "p_advancedSchedules";
            // 
            // b_schedulers
            // 
            resources.ApplyResources(this.b_schedulers, "b_schedulers");
            this.b_schedulers.Name = "b_schedulers";
            this.b_schedulers.UseSelectable = true;
            this.b_schedulers.Click += new System.EventHandler(this.b_schedulers_Click);
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.LightGray;
            this.panel9.Controls.Add(this.label26);
            this.panel9.Controls.Add(this.panel10);
            this.panel9.Controls.Add(this.label27);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label26.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label26.ForeColor = System.Drawing.Color.DimGray;
            this.label26.Name = "label26";
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel10, "panel10");
            this.panel10.Name = "panel10";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label27.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label27.ForeColor = System.Drawing.Color.Black;
            this.label27.Name = "label27";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label25.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label25.ForeColor = System.Drawing.Color.DimGray;
            this.label25.Name = "label25";
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label28.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label28.ForeColor = System.Drawing.Color.Black;
            this.label28.Name = "label28";
            // 
            // p_advancedTrendLogs
            // 
            this.p_advancedTrendLogs.Controls.Add(this.b_trendLogs);
            this.p_advancedTrendLogs.Controls.Add(this.panel11);
            this.p_advancedTrendLogs.Controls.Add(this.label29);
            this.p_advancedTrendLogs.Controls.Add(this.label30);
            resources.ApplyResources(this.p_advancedTrendLogs, "p_advancedTrendLogs");
            this.p_advancedTrendLogs.Name = "p_advancedTrendLogs";
            // 
            // b_trendLogs
            // 
            resources.ApplyResources(this.b_trendLogs, "b_trendLogs");
            this.b_trendLogs.Name = "b_trendLogs";
            this.b_trendLogs.UseSelectable = true;
            this.b_trendLogs.Click += new System.EventHandler(this.b_trendLogs_Click);
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.LightGray;
            this.panel11.Controls.Add(this.label18);
            this.panel11.Controls.Add(this.panel12);
            this.panel11.Controls.Add(this.label19);
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label18.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label18.ForeColor = System.Drawing.Color.DimGray;
            this.label18.Name = "label18";
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label19.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label29.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label29.ForeColor = System.Drawing.Color.DimGray;
            this.label29.Name = "label29";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label30.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.label30.ForeColor = System.Drawing.Color.Black;
            this.label30.Name = "label30";
            // 
            // cb_advancedConfig
            // 
            resources.ApplyResources(this.cb_advancedConfig, "cb_advancedConfig");
            this.cb_advancedConfig.Name = "cb_advancedConfig";
            this.cb_advancedConfig.Style = MetroFramework.MetroColorStyle.White;
            this.cb_advancedConfig.UseSelectable = true;
            this.cb_advancedConfig.CheckedChanged += new System.EventHandler(this.cb_advancedConfig_CheckedChanged);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // cb_maxNameLength
            // 
            this.cb_maxNameLength.BackColor = System.Drawing.Color.White;
            this.cb_maxNameLength.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_maxNameLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_maxNameLength, "cb_maxNameLength");
            this.cb_maxNameLength.FormattingEnabled = true;
            this.cb_maxNameLength.Items.AddRange(new object[] {
            resources.GetString("cb_maxNameLength.Items"),
            resources.GetString("cb_maxNameLength.Items1")});
            this.cb_maxNameLength.Name = "cb_maxNameLength";
            this.cb_maxNameLength.SelectedIndexChanged += new System.EventHandler(this.cb_maxNameLength_SelectedIndexChanged);
            this.cb_maxNameLength.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Regular;
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // frmInternalBacnet
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cb_maxNameLength);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label31);
            this.Controls.Add(this.b_objInfo);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.rb_MSTP);
            this.Controls.Add(this.rb_IP);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.tb_devInstance);
            this.Controls.Add(this.tb_pwd);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.tb_deviceName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmInternalBacnet";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmInternalBacnet_MouseClick);
            this.p_IP.ResumeLayout(false);
            this.p_IP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_bdt)).EndInit();
            this.p_MSTP.ResumeLayout(false);
            this.p_MSTP.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.p_foreignDev.ResumeLayout(false);
            this.p_foreignDev.PerformLayout();
            this.p_extraParameters.ResumeLayout(false);
            this.p_extraParameters.PerformLayout();
            this.p_advanced.ResumeLayout(false);
            this.p_advancedNC.ResumeLayout(false);
            this.p_advancedNC.PerformLayout();
            this.p_advancedBinary.ResumeLayout(false);
            this.p_advancedBinary.PerformLayout();
            this.p_advancedMulti.ResumeLayout(false);
            this.p_advancedMulti.PerformLayout();
            this.p_advancedCalendars.ResumeLayout(false);
            this.p_advancedCalendars.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.p_advancedSchedules.ResumeLayout(false);
            this.p_advancedSchedules.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.p_advancedTrendLogs.ResumeLayout(false);
            this.p_advancedTrendLogs.PerformLayout();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region General variables
        public MetroFramework.Components.MetroToolTip tt_internal;

        public System.Windows.Forms.Panel p_IP;
        public System.Windows.Forms.Panel p_MSTP;

        public System.Windows.Forms.ComboBox cb_baudrate;
        public ComboBoxEx cb_networkRole;
        
        public System.Windows.Forms.DataGridView dgv_bdt;
        public System.Windows.Forms.DataGridViewCheckBoxColumn col_enabled;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_IP;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_port;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_mask;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_desc;

        public MetroFramework.Controls.MetroButton b_notifClass;

        public System.Windows.Forms.Panel panel2;
        public MetroFramework.Controls.MetroLabel label21;
        public System.Windows.Forms.Panel panel3;
        public MetroFramework.Controls.MetroLabel label3;
        public System.Windows.Forms.Panel panel4;
        public MetroFramework.Controls.MetroLabel label14;
        public System.Windows.Forms.Panel panel5;
        public MetroFramework.Controls.MetroLabel label17;
        public MetroFramework.Controls.MetroButton b_binaryState;
        public TransparentPanel p_extraParameters;
        public MetroFramework.Controls.MetroButton b_calendars;
        public MetroFramework.Controls.MetroLabel label20;
        public System.Windows.Forms.Panel panel7;
        public MetroFramework.Controls.MetroLabel label22;
        public System.Windows.Forms.Panel panel8;
        public System.Windows.Forms.Panel p_advancedNC;
        public System.Windows.Forms.Panel p_advancedBinary;
        public System.Windows.Forms.Panel p_advancedCalendars;
        public System.Windows.Forms.Panel p_advancedTrendLogs;
        public MetroFramework.Controls.MetroButton b_trendLogs;
        public System.Windows.Forms.Panel panel11;
        public MetroFramework.Controls.MetroLabel label18;
        public System.Windows.Forms.Panel panel12;
        public MetroFramework.Controls.MetroLabel label29;
        public MetroFramework.Controls.MetroButton b_objInfo;
        public System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        public System.Windows.Forms.FlowLayoutPanel p_advanced;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public System.Windows.Forms.Panel p_foreignDev;
        public System.Windows.Forms.Panel p_advancedSchedules;
        public MetroFramework.Controls.MetroButton b_schedulers;
        public System.Windows.Forms.Panel panel9;
        public MetroFramework.Controls.MetroLabel label26;
        public System.Windows.Forms.Panel panel10;
        public MetroFramework.Controls.MetroLabel label25;
        public System.Windows.Forms.Panel p_advancedMulti;
        public System.Windows.Forms.Panel panel6;
        public MetroFramework.Controls.MetroLabel label5;
        public MetroFramework.Controls.MetroButton b_multiState;
        public MetroFramework.Controls.MetroLabel l_registrationTTL;
        public MetroFramework.Controls.MetroLabel label6;
        public MetroFramework.Controls.MetroLabel label7;
        public MetroFramework.Controls.MetroLabel label10;
        public MetroFramework.Controls.MetroLabel label11;
        public MetroFramework.Controls.MetroLabel label12;
        public MetroFramework.Controls.MetroLabel label13;
        public MetroFramework.Controls.MetroLabel label2;
        public MetroFramework.Controls.MetroLabel label4;
        public MetroFramework.Controls.MetroLabel l_bbmdIP;
        public MetroFramework.Controls.MetroLabel label9;
        public MetroFramework.Controls.MetroLabel label16;
        public MetroFramework.Controls.MetroLabel label8;
        public MetroFramework.Controls.MetroLabel label15;
        public MetroFramework.Controls.MetroLabel label23;
        public MetroFramework.Controls.MetroLabel label24;
        public MetroFramework.Controls.MetroLabel label19;
        public MetroFramework.Controls.MetroLabel label30;
        public MetroFramework.Controls.MetroLabel label31;
        public MetroFramework.Controls.MetroLabel label27;
        public MetroFramework.Controls.MetroLabel label28;
        public MetroFramework.Controls.MetroLabel label1;
        public MetroFramework.Controls.MetroCheckBox cb_advancedConfig;
        public MetroFramework.Controls.MetroTextBox tb_udpPort;
        public MetroFramework.Controls.MetroTextBox tb_bbmdIP;
        public MetroFramework.Controls.MetroTextBox tb_registrationTTL;
        public MetroFramework.Controls.MetroTextBox tb_deviceName;
        public MetroFramework.Controls.MetroTextBox tb_maxMasters;
        public MetroFramework.Controls.MetroTextBox tb_maxInfoFrames;
        public MetroFramework.Controls.MetroTextBox tb_mac;
        public MetroFramework.Controls.MetroTextBox tb_pwd;
        public MetroFramework.Controls.MetroTextBox tb_devInstance;
        public MetroFramework.Controls.MetroRadioButton rb_IP;
        public MetroFramework.Controls.MetroRadioButton rb_MSTP;
        public ComboBoxEx cb_maxNameLength;
        public MetroFramework.Controls.MetroLabel metroLabel1;
        #endregion
    }
}
