namespace QuameTix
{
    partial class frmExternalMBUS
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalMBUS));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.cb_contPolling = new MetroFramework.Controls.MetroCheckBox();
            this.cb_readOnStart = new MetroFramework.Controls.MetroCheckBox();
            this.cb_resetOnStart = new MetroFramework.Controls.MetroCheckBox();
            this.b_addDevice = new MetroFramework.Controls.MetroButton();
            this.b_scanDevices = new MetroFramework.Controls.MetroButton();
            this.b_deleteDevice = new MetroFramework.Controls.MetroButton();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.label25 = new MetroFramework.Controls.MetroLabel();
            this.cb_addTemplate = new MetroFramework.Controls.MetroCheckBox();
            this.tt_mbus = new MetroFramework.Components.MetroToolTip();
            this.p_advanced = new System.Windows.Forms.Panel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.b_advParams = new MetroFramework.Controls.MetroButton();
            this.cb_advancedConfig = new MetroFramework.Controls.MetroCheckBox();
            this.nb_pollPeriod = new QuameTix.NumericBoxEx();
            this.nb_devToAdd = new QuameTix.NumericBoxEx();
            this.cb_baudrate = new QuameTix.ComboBoxEx();
            this.p_device = new QuameTix.CustomPanel();
            this.nb_devMedia = new QuameTix.NumericBoxEx();
            this.nb_devVersion = new QuameTix.NumericBoxEx();
            this.nb_devIdentifier = new QuameTix.NumericBoxEx();
            this.cb_disableMedium = new MetroFramework.Controls.MetroCheckBox();
            this.cb_disableVersion = new MetroFramework.Controls.MetroCheckBox();
            this.cb_disableMan = new MetroFramework.Controls.MetroCheckBox();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.tb_devManufacturer = new MetroFramework.Controls.MetroTextBox();
            this.nb_deviceAddress = new QuameTix.NumericBoxEx();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.rb_devSecondary = new MetroFramework.Controls.MetroRadioButton();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.rb_devPrimary = new MetroFramework.Controls.MetroRadioButton();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.l_devID = new MetroFramework.Controls.MetroLabel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.tb_deviceName = new MetroFramework.Controls.MetroTextBox();
            this.p_devicesEmpty = new QuameTix.CustomPanel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.tv_devices = new QuameTix.TriStateTreeView();
            this.cb_resetSubcode = new MetroFramework.Controls.MetroCheckBox();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.p_resetSubcode = new System.Windows.Forms.Panel();
            this.p_advanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_pollPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devToAdd)).BeginInit();
            this.p_device.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devMedia)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devIdentifier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_deviceAddress)).BeginInit();
            this.p_devicesEmpty.SuspendLayout();
            this.p_resetSubcode.SuspendLayout();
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
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Name = "label11";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label20.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Name = "label20";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label22.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label22.ForeColor = System.Drawing.Color.DimGray;
            this.label22.Name = "label22";
            // 
            // cb_contPolling
            // 
            resources.ApplyResources(this.cb_contPolling, "cb_contPolling");
            this.cb_contPolling.Checked = true;
            this.cb_contPolling.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_contPolling.Name = "cb_contPolling";
            this.cb_contPolling.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_contPolling.UseSelectable = true;
            this.cb_contPolling.Validated += new System.EventHandler(this.control_Leave);
            // 
            // cb_readOnStart
            // 
            resources.ApplyResources(this.cb_readOnStart, "cb_readOnStart");
            this.cb_readOnStart.Checked = true;
            this.cb_readOnStart.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_readOnStart.Name = "cb_readOnStart";
            this.cb_readOnStart.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_readOnStart.UseSelectable = true;
            this.cb_readOnStart.Validated += new System.EventHandler(this.control_Leave);
            // 
            // cb_resetOnStart
            // 
            resources.ApplyResources(this.cb_resetOnStart, "cb_resetOnStart");
            this.cb_resetOnStart.Checked = true;
            this.cb_resetOnStart.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_resetOnStart.Name = "cb_resetOnStart";
            this.cb_resetOnStart.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_resetOnStart.UseSelectable = true;
            this.cb_resetOnStart.CheckedChanged += new System.EventHandler(this.cb_resetOnStart_CheckedChanged);
            this.cb_resetOnStart.Validated += new System.EventHandler(this.control_Leave);
            // 
            // b_addDevice
            // 
            this.b_addDevice.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_addDevice.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addDevice, "b_addDevice");
            this.b_addDevice.Name = "b_addDevice";
            this.b_addDevice.UseSelectable = true;
            this.b_addDevice.Click += new System.EventHandler(this.b_addDevice_Click);
            // 
            // b_scanDevices
            // 
            this.b_scanDevices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_scanDevices.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_scanDevices, "b_scanDevices");
            this.b_scanDevices.Name = "b_scanDevices";
            this.b_scanDevices.UseSelectable = true;
            this.b_scanDevices.Click += new System.EventHandler(this.b_scanDevices_Click);
            // 
            // b_deleteDevice
            // 
            this.b_deleteDevice.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.b_deleteDevice, "b_deleteDevice");
            this.b_deleteDevice.ForeColor = System.Drawing.Color.DimGray;
            this.b_deleteDevice.Name = "b_deleteDevice";
            this.b_deleteDevice.UseSelectable = true;
            this.b_deleteDevice.Click += new System.EventHandler(this.b_deleteDevice_Click);
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label24.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label24.ForeColor = System.Drawing.Color.Black;
            this.label24.Name = "label24";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label25.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label25.ForeColor = System.Drawing.Color.Black;
            this.label25.Name = "label25";
            // 
            // cb_addTemplate
            // 
            resources.ApplyResources(this.cb_addTemplate, "cb_addTemplate");
            this.cb_addTemplate.Name = "cb_addTemplate";
            this.cb_addTemplate.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_addTemplate.UseSelectable = true;
            // 
            // tt_mbus
            // 
            this.tt_mbus.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_mbus.StyleManager = null;
            this.tt_mbus.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // p_advanced
            // 
            this.p_advanced.Controls.Add(this.p_resetSubcode);
            this.p_advanced.Controls.Add(this.label2);
            this.p_advanced.Controls.Add(this.cb_resetOnStart);
            this.p_advanced.Controls.Add(this.b_advParams);
            this.p_advanced.Controls.Add(this.label10);
            this.p_advanced.Controls.Add(this.panel3);
            this.p_advanced.Controls.Add(this.label22);
            this.p_advanced.Controls.Add(this.label6);
            this.p_advanced.Controls.Add(this.nb_pollPeriod);
            this.p_advanced.Controls.Add(this.label7);
            resources.ApplyResources(this.p_advanced, "p_advanced");
            this.p_advanced.Name = "p_advanced";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // b_advParams
            // 
            this.b_advParams.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_advParams.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_advParams, "b_advParams");
            this.b_advParams.Name = "b_advParams";
            this.b_advParams.UseSelectable = true;
            this.b_advParams.Click += new System.EventHandler(this.b_advParams_Click);
            // 
            // cb_advancedConfig
            // 
            resources.ApplyResources(this.cb_advancedConfig, "cb_advancedConfig");
            this.cb_advancedConfig.Name = "cb_advancedConfig";
            this.cb_advancedConfig.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_advancedConfig.UseSelectable = true;
            this.cb_advancedConfig.CheckedChanged += new System.EventHandler(this.cb_advancedConfig_CheckedChanged);
            // 
            // nb_pollPeriod
            // 
            resources.ApplyResources(this.nb_pollPeriod, "nb_pollPeriod");
            this.nb_pollPeriod.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_pollPeriod.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_pollPeriod.Name = "nb_pollPeriod";
            this.nb_pollPeriod.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_pollPeriod.Validated += new System.EventHandler(this.control_Leave);
            // 
            // nb_devToAdd
            // 
            resources.ApplyResources(this.nb_devToAdd, "nb_devToAdd");
            this.nb_devToAdd.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_devToAdd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_devToAdd.Name = "nb_devToAdd";
            this.nb_devToAdd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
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
            resources.GetString("cb_baudrate.Items5")});
            this.cb_baudrate.Name = "cb_baudrate";
            this.cb_baudrate.Leave += new System.EventHandler(this.control_Leave);
            // 
            // p_device
            // 
            this.p_device.BorderColor = System.Drawing.Color.Transparent;
            this.p_device.Controls.Add(this.nb_devMedia);
            this.p_device.Controls.Add(this.nb_devVersion);
            this.p_device.Controls.Add(this.nb_devIdentifier);
            this.p_device.Controls.Add(this.cb_disableMedium);
            this.p_device.Controls.Add(this.cb_disableVersion);
            this.p_device.Controls.Add(this.cb_disableMan);
            this.p_device.Controls.Add(this.label26);
            this.p_device.Controls.Add(this.label19);
            this.p_device.Controls.Add(this.tb_devManufacturer);
            this.p_device.Controls.Add(this.nb_deviceAddress);
            this.p_device.Controls.Add(this.label18);
            this.p_device.Controls.Add(this.label21);
            this.p_device.Controls.Add(this.rb_devSecondary);
            this.p_device.Controls.Add(this.label17);
            this.p_device.Controls.Add(this.rb_devPrimary);
            this.p_device.Controls.Add(this.label16);
            this.p_device.Controls.Add(this.l_devID);
            this.p_device.Controls.Add(this.label14);
            this.p_device.Controls.Add(this.label15);
            this.p_device.Controls.Add(this.tb_deviceName);
            resources.ApplyResources(this.p_device, "p_device");
            this.p_device.Name = "p_device";
            // 
            // nb_devMedia
            // 
            resources.ApplyResources(this.nb_devMedia, "nb_devMedia");
            this.nb_devMedia.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_devMedia.Name = "nb_devMedia";
            this.nb_devMedia.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_devMedia.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // nb_devVersion
            // 
            resources.ApplyResources(this.nb_devVersion, "nb_devVersion");
            this.nb_devVersion.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_devVersion.Name = "nb_devVersion";
            this.nb_devVersion.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_devVersion.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // nb_devIdentifier
            // 
            resources.ApplyResources(this.nb_devIdentifier, "nb_devIdentifier");
            this.nb_devIdentifier.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.nb_devIdentifier.Name = "nb_devIdentifier";
            this.nb_devIdentifier.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_devIdentifier.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // cb_disableMedium
            // 
            resources.ApplyResources(this.cb_disableMedium, "cb_disableMedium");
            this.cb_disableMedium.Name = "cb_disableMedium";
            this.cb_disableMedium.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_disableMedium.UseSelectable = true;
            this.cb_disableMedium.CheckedChanged += new System.EventHandler(this.cb_disableMedium_CheckedChanged);
            this.cb_disableMedium.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // cb_disableVersion
            // 
            resources.ApplyResources(this.cb_disableVersion, "cb_disableVersion");
            this.cb_disableVersion.Name = "cb_disableVersion";
            this.cb_disableVersion.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_disableVersion.UseSelectable = true;
            this.cb_disableVersion.CheckedChanged += new System.EventHandler(this.cb_disableVersion_CheckedChanged);
            this.cb_disableVersion.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // cb_disableMan
            // 
            resources.ApplyResources(this.cb_disableMan, "cb_disableMan");
            this.cb_disableMan.Name = "cb_disableMan";
            this.cb_disableMan.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_disableMan.UseSelectable = true;
            this.cb_disableMan.CheckedChanged += new System.EventHandler(this.cb_disableMan_CheckedChanged);
            this.cb_disableMan.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label26.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label26.ForeColor = System.Drawing.Color.Black;
            this.label26.Name = "label26";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label19.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // tb_devManufacturer
            // 
            // 
            // 
            // 
            this.tb_devManufacturer.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_devManufacturer.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devManufacturer.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_devManufacturer.CustomButton.Name = "";
            this.tb_devManufacturer.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_devManufacturer.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_devManufacturer.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devManufacturer.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_devManufacturer.CustomButton.UseSelectable = true;
            this.tb_devManufacturer.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_devManufacturer.ForeColor = System.Drawing.Color.DimGray;
            this.tb_devManufacturer.Lines = new string[0];
            resources.ApplyResources(this.tb_devManufacturer, "tb_devManufacturer");
            this.tb_devManufacturer.MaxLength = 3;
            this.tb_devManufacturer.Name = "tb_devManufacturer";
            this.tb_devManufacturer.PasswordChar = '\0';
            this.tb_devManufacturer.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_devManufacturer.SelectedText = "";
            this.tb_devManufacturer.SelectionLength = 0;
            this.tb_devManufacturer.SelectionStart = 0;
            this.tb_devManufacturer.ShortcutsEnabled = true;
            this.tb_devManufacturer.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_devManufacturer.UseSelectable = true;
            this.tb_devManufacturer.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_devManufacturer.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_devManufacturer.Validating += new System.ComponentModel.CancelEventHandler(this.HexaValidation);
            this.tb_devManufacturer.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // nb_deviceAddress
            // 
            resources.ApplyResources(this.nb_deviceAddress, "nb_deviceAddress");
            this.nb_deviceAddress.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_deviceAddress.Name = "nb_deviceAddress";
            this.nb_deviceAddress.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_deviceAddress.Validated += new System.EventHandler(this.UpdateNoRefresh);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label18.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label21.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Name = "label21";
            // 
            // rb_devSecondary
            // 
            resources.ApplyResources(this.rb_devSecondary, "rb_devSecondary");
            this.rb_devSecondary.ForeColor = System.Drawing.Color.Black;
            this.rb_devSecondary.Name = "rb_devSecondary";
            this.rb_devSecondary.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_devSecondary.UseSelectable = true;
            this.rb_devSecondary.CheckedChanged += new System.EventHandler(this.rb_devPrimary_CheckedChanged);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label17.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // rb_devPrimary
            // 
            resources.ApplyResources(this.rb_devPrimary, "rb_devPrimary");
            this.rb_devPrimary.ForeColor = System.Drawing.Color.Black;
            this.rb_devPrimary.Name = "rb_devPrimary";
            this.rb_devPrimary.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_devPrimary.UseSelectable = true;
            this.rb_devPrimary.CheckedChanged += new System.EventHandler(this.rb_devPrimary_CheckedChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label16.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // l_devID
            // 
            resources.ApplyResources(this.l_devID, "l_devID");
            this.l_devID.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_devID.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_devID.ForeColor = System.Drawing.Color.Black;
            this.l_devID.Name = "l_devID";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label14.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // tb_deviceName
            // 
            // 
            // 
            // 
            this.tb_deviceName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_deviceName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_deviceName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_deviceName.CustomButton.Name = "";
            this.tb_deviceName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_deviceName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_deviceName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_deviceName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_deviceName.CustomButton.UseSelectable = true;
            this.tb_deviceName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_deviceName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_deviceName.Lines = new string[0];
            resources.ApplyResources(this.tb_deviceName, "tb_deviceName");
            this.tb_deviceName.MaxLength = 32767;
            this.tb_deviceName.Name = "tb_deviceName";
            this.tb_deviceName.PasswordChar = '\0';
            this.tb_deviceName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_deviceName.SelectedText = "";
            this.tb_deviceName.SelectionLength = 0;
            this.tb_deviceName.SelectionStart = 0;
            this.tb_deviceName.ShortcutsEnabled = true;
            this.tb_deviceName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_deviceName.UseSelectable = true;
            this.tb_deviceName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_deviceName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_deviceName.Validated += new System.EventHandler(this.tb_deviceName_Validated);
            // 
            // p_devicesEmpty
            // 
            this.p_devicesEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_devicesEmpty.Controls.Add(this.label12);
            resources.ApplyResources(this.p_devicesEmpty, "p_devicesEmpty");
            this.p_devicesEmpty.Name = "p_devicesEmpty";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label12.ForeColor = System.Drawing.Color.DarkGray;
            this.label12.Name = "label12";
            // 
            // tv_devices
            // 
            this.tv_devices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tv_devices.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            resources.ApplyResources(this.tv_devices, "tv_devices");
            this.tv_devices.ItemHeight = 22;
            this.tv_devices.Name = "tv_devices";
            this.tv_devices.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_devices.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_devices.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_devices.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_devices.Nodes3"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_devices.Nodes4")))});
            this.tv_devices.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tv_devices.SelectedNodes")));
            this.tv_devices.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterCheck);
            this.tv_devices.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_devices_DrawNode);
            this.tv_devices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterSelect);
            this.tv_devices.Validating += new System.ComponentModel.CancelEventHandler(this.tv_devices_Validating);
            // 
            // cb_resetSubcode
            // 
            resources.ApplyResources(this.cb_resetSubcode, "cb_resetSubcode");
            this.cb_resetSubcode.Checked = true;
            this.cb_resetSubcode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_resetSubcode.Name = "cb_resetSubcode";
            this.cb_resetSubcode.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_resetSubcode.UseSelectable = true;
            this.cb_resetSubcode.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // p_resetSubcode
            // 
            this.p_resetSubcode.Controls.Add(this.cb_resetSubcode);
            this.p_resetSubcode.Controls.Add(this.metroLabel1);
            resources.ApplyResources(this.p_resetSubcode, "p_resetSubcode");
            this.p_resetSubcode.Name = "p_resetSubcode";
            // 
            // frmExternalMBUS
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cb_advancedConfig);
            this.Controls.Add(this.p_advanced);
            this.Controls.Add(this.cb_addTemplate);
            this.Controls.Add(this.label25);
            this.Controls.Add(this.label24);
            this.Controls.Add(this.nb_devToAdd);
            this.Controls.Add(this.cb_contPolling);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cb_readOnStart);
            this.Controls.Add(this.b_deleteDevice);
            this.Controls.Add(this.cb_baudrate);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.p_device);
            this.Controls.Add(this.b_scanDevices);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.b_addDevice);
            this.Controls.Add(this.p_devicesEmpty);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.tv_devices);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalMBUS";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmExternalMBUS_MouseClick);
            this.p_advanced.ResumeLayout(false);
            this.p_advanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_pollPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devToAdd)).EndInit();
            this.p_device.ResumeLayout(false);
            this.p_device.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devMedia)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devIdentifier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_deviceAddress)).EndInit();
            this.p_devicesEmpty.ResumeLayout(false);
            this.p_devicesEmpty.PerformLayout();
            this.p_resetSubcode.ResumeLayout(false);
            this.p_resetSubcode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel label1;
        public NumericBoxEx nb_pollPeriod;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label10;
        public TriStateTreeView tv_devices;
        private System.Windows.Forms.Panel panel2;
        private MetroFramework.Controls.MetroLabel label11;
        private CustomPanel p_devicesEmpty;
        private MetroFramework.Controls.MetroLabel label12;
        private MetroFramework.Controls.MetroButton b_scanDevices;
        private MetroFramework.Controls.MetroLabel label13;
        private CustomPanel p_device;
        private MetroFramework.Controls.MetroLabel l_devID;
        private MetroFramework.Controls.MetroLabel label14;
        private MetroFramework.Controls.MetroLabel label15;
        private MetroFramework.Controls.MetroLabel label16;
        private MetroFramework.Controls.MetroLabel label21;
        private MetroFramework.Controls.MetroLabel label18;
        private MetroFramework.Controls.MetroLabel label17;
        private NumericBoxEx nb_deviceAddress;
        private MetroFramework.Controls.MetroLabel label20;
        public ComboBoxEx cb_baudrate;
        private System.Windows.Forms.Panel panel3;
        private MetroFramework.Controls.MetroLabel label22;
        private NumericBoxEx nb_devToAdd;
        private MetroFramework.Controls.MetroLabel label24;
        private MetroFramework.Controls.MetroLabel label25;
        private MetroFramework.Components.MetroToolTip tt_mbus;
        public MetroFramework.Controls.MetroCheckBox cb_contPolling;
        public MetroFramework.Controls.MetroCheckBox cb_readOnStart;
        public MetroFramework.Controls.MetroCheckBox cb_resetOnStart;
        public MetroFramework.Controls.MetroButton b_addDevice;
        public MetroFramework.Controls.MetroButton b_deleteDevice;
        public MetroFramework.Controls.MetroTextBox tb_deviceName;
        public MetroFramework.Controls.MetroRadioButton rb_devSecondary;
        public MetroFramework.Controls.MetroRadioButton rb_devPrimary;
        public MetroFramework.Controls.MetroTextBox tb_devManufacturer;
        public MetroFramework.Controls.MetroCheckBox cb_addTemplate;
        public MetroFramework.Controls.MetroCheckBox cb_disableMedium;
        public MetroFramework.Controls.MetroCheckBox cb_disableVersion;
        public MetroFramework.Controls.MetroCheckBox cb_disableMan;
        private System.Windows.Forms.Panel p_advanced;
        private MetroFramework.Controls.MetroCheckBox cb_advancedConfig;
        private MetroFramework.Controls.MetroButton b_advParams;
        private MetroFramework.Controls.MetroLabel label26;
        private MetroFramework.Controls.MetroLabel label19;
        private MetroFramework.Controls.MetroLabel label2;
        private NumericBoxEx nb_devMedia;
        private NumericBoxEx nb_devVersion;
        private NumericBoxEx nb_devIdentifier;
        public MetroFramework.Controls.MetroCheckBox cb_resetSubcode;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private System.Windows.Forms.Panel p_resetSubcode;
    }
}
