using QuameTix.JalvirixUtils;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix.Protocols.MB.External
{
    partial class frmExternalMBM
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalMBM));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.p_slaveInfo = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.b_devClone = new MetroFramework.Controls.MetroButton();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.b_devExportTemplate = new MetroFramework.Controls.MetroButton();
            this.metroLabel4 = new MetroFramework.Controls.MetroLabel();
            this.b_deviceDelete = new MetroFramework.Controls.MetroButton();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.l_devID = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.p_devAdvanced = new System.Windows.Forms.Panel();
            this.nb_devTimeout = new NumericBoxEx();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.tb_devManufacturer = new MetroFramework.Controls.MetroTextBox();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.tb_devName = new MetroFramework.Controls.MetroTextBox();
            this.nb_devIndex = new NumericBoxEx();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.p_rtuConfig = new System.Windows.Forms.Panel();
            this.cb_addReadSignal = new MetroFramework.Controls.MetroCheckBox();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel6 = new MetroFramework.Controls.MetroLabel();
            this.b_templateRTU = new MetroFramework.Controls.MetroButton();
            this.cb_pollAfterWrite = new MetroFramework.Controls.MetroCheckBox();
            this.nb_timeInterFrame = new NumericBoxEx();
            this.metroLabel7 = new MetroFramework.Controls.MetroLabel();
            this.nb_RTUdevToAdd = new NumericBoxEx();
            this.b_addRTUDevice = new MetroFramework.Controls.MetroButton();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.cb_dataType = new ComboBoxEx();
            this.cb_baudrate = new ComboBoxEx();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.p_tcpConfig = new System.Windows.Forms.Panel();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.b_templateTCP = new MetroFramework.Controls.MetroButton();
            this.nb_TCPdevToAdd = new NumericBoxEx();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.b_addTCPDevice = new MetroFramework.Controls.MetroButton();
            this.cb_tcpAdvanced = new MetroFramework.Controls.MetroCheckBox();
            this.p_tcpAdvanced = new System.Windows.Forms.Panel();
            this.label29 = new MetroFramework.Controls.MetroLabel();
            this.nb_tcpRxTimeout = new NumericBoxEx();
            this.label30 = new MetroFramework.Controls.MetroLabel();
            this.nb_tcpConnTimeout = new NumericBoxEx();
            this.nb_tcpTimeInterFrame = new NumericBoxEx();
            this.nb_tcpRetryTimeout = new NumericBoxEx();
            this.label28 = new MetroFramework.Controls.MetroLabel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.l_tcpRxTimeout = new MetroFramework.Controls.MetroLabel();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.nb_tcpTimeInterFrameSlave = new NumericBoxEx();
            this.label27 = new MetroFramework.Controls.MetroLabel();
            this.label25 = new MetroFramework.Controls.MetroLabel();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.nb_tcpPort = new NumericBoxEx();
            this.label23 = new MetroFramework.Controls.MetroLabel();
            this.tb_tcpIP = new MetroFramework.Controls.MetroTextBox();
            this.tb_tcpName = new MetroFramework.Controls.MetroTextBox();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.p_devDeleteMultiple = new System.Windows.Forms.Panel();
            this.b_deviceDeleteMultiple = new MetroFramework.Controls.MetroButton();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.rb_typeBoth = new MetroFramework.Controls.MetroRadioButton();
            this.b_addTCPNode = new MetroFramework.Controls.MetroButton();
            this.b_deleteTCPNode = new MetroFramework.Controls.MetroButton();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.l_devicestitle = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.rb_typeTCP = new MetroFramework.Controls.MetroRadioButton();
            this.rb_typeRTU = new MetroFramework.Controls.MetroRadioButton();
            this.tt_mbm = new MetroFramework.Components.MetroToolTip();
            this.metroLabel8 = new MetroFramework.Controls.MetroLabel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.metroLabel10 = new MetroFramework.Controls.MetroLabel();
            this.nb_deadband = new NumericBoxEx();
            this.p_pollRecords = new TransparentPanel();
            this.b_pollRecords = new MetroFramework.Controls.MetroButton();
            this.label34 = new MetroFramework.Controls.MetroLabel();
            this.cb_enablePollRecords = new MetroFramework.Controls.MetroCheckBox();
            this.label33 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label32 = new MetroFramework.Controls.MetroLabel();
            this.cb_stopBits = new ComboBoxEx();
            this.tv_devices = new TriStateTreeView();
            this.cb_parity = new ComboBoxEx();
            this.cb_dataBits = new ComboBoxEx();
            this.p_slaveInfo.SuspendLayout();
            this.p_devAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devIndex)).BeginInit();
            this.p_rtuConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterFrame)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_RTUdevToAdd)).BeginInit();
            this.p_tcpConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_TCPdevToAdd)).BeginInit();
            this.p_tcpAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpRxTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpConnTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpTimeInterFrame)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpRetryTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpTimeInterFrameSlave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpPort)).BeginInit();
            this.p_devDeleteMultiple.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_deadband)).BeginInit();
            this.p_pollRecords.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // p_slaveInfo
            // 
            this.p_slaveInfo.Controls.Add(this.panel4);
            this.p_slaveInfo.Controls.Add(this.b_devClone);
            this.p_slaveInfo.Controls.Add(this.metroLabel5);
            this.p_slaveInfo.Controls.Add(this.b_devExportTemplate);
            this.p_slaveInfo.Controls.Add(this.metroLabel4);
            this.p_slaveInfo.Controls.Add(this.b_deviceDelete);
            this.p_slaveInfo.Controls.Add(this.label17);
            this.p_slaveInfo.Controls.Add(this.metroLabel2);
            this.p_slaveInfo.Controls.Add(this.l_devID);
            this.p_slaveInfo.Controls.Add(this.label12);
            this.p_slaveInfo.Controls.Add(this.p_devAdvanced);
            this.p_slaveInfo.Controls.Add(this.tb_devManufacturer);
            this.p_slaveInfo.Controls.Add(this.label10);
            this.p_slaveInfo.Controls.Add(this.tb_devName);
            this.p_slaveInfo.Controls.Add(this.nb_devIndex);
            this.p_slaveInfo.Controls.Add(this.label9);
            resources.ApplyResources(this.p_slaveInfo, "p_slaveInfo");
            this.p_slaveInfo.Name = "p_slaveInfo";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // b_devClone
            // 
            this.b_devClone.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_devClone.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_devClone, "b_devClone");
            this.b_devClone.Name = "b_devClone";
            this.b_devClone.UseSelectable = true;
            this.b_devClone.Click += new System.EventHandler(this.b_devClone_Click);
            // 
            // metroLabel5
            // 
            resources.ApplyResources(this.metroLabel5, "metroLabel5");
            this.metroLabel5.ForeColor = System.Drawing.Color.Black;
            this.metroLabel5.Name = "metroLabel5";
            // 
            // b_devExportTemplate
            // 
            this.b_devExportTemplate.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_devExportTemplate.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_devExportTemplate, "b_devExportTemplate");
            this.b_devExportTemplate.Name = "b_devExportTemplate";
            this.b_devExportTemplate.UseSelectable = true;
            this.b_devExportTemplate.Click += new System.EventHandler(this.b_devExportTemplate_Click);
            // 
            // metroLabel4
            // 
            resources.ApplyResources(this.metroLabel4, "metroLabel4");
            this.metroLabel4.ForeColor = System.Drawing.Color.Black;
            this.metroLabel4.Name = "metroLabel4";
            // 
            // b_deviceDelete
            // 
            this.b_deviceDelete.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_deviceDelete.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_deviceDelete, "b_deviceDelete");
            this.b_deviceDelete.Name = "b_deviceDelete";
            this.b_deviceDelete.UseSelectable = true;
            this.b_deviceDelete.Click += new System.EventHandler(this.b_deviceDelete_Click);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // l_devID
            // 
            resources.ApplyResources(this.l_devID, "l_devID");
            this.l_devID.ForeColor = System.Drawing.Color.Black;
            this.l_devID.Name = "l_devID";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // p_devAdvanced
            // 
            this.p_devAdvanced.Controls.Add(this.nb_devTimeout);
            this.p_devAdvanced.Controls.Add(this.label11);
            this.p_devAdvanced.Controls.Add(this.label14);
            resources.ApplyResources(this.p_devAdvanced, "p_devAdvanced");
            this.p_devAdvanced.Name = "p_devAdvanced";
            // 
            // nb_devTimeout
            // 
            resources.ApplyResources(this.nb_devTimeout, "nb_devTimeout");
            this.nb_devTimeout.Maximum = new decimal(new int[] { 30000, 0, 0, 0 });
            this.nb_devTimeout.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nb_devTimeout.Name = "nb_devTimeout";
            this.nb_devTimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nb_devTimeout.Validated += new System.EventHandler(this.UpdateThisDevice);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // tb_devManufacturer
            // 
            this.tb_devManufacturer.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_devManufacturer.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devManufacturer.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_devManufacturer.CustomButton.Name = "";
            this.tb_devManufacturer.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_devManufacturer.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_devManufacturer.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devManufacturer.CustomButton.UseSelectable = true;
            this.tb_devManufacturer.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_devManufacturer.ForeColor = System.Drawing.Color.DimGray;
            this.tb_devManufacturer.Lines = new string[0];
            resources.ApplyResources(this.tb_devManufacturer, "tb_devManufacturer");
            this.tb_devManufacturer.MaxLength = 32767;
            this.tb_devManufacturer.Name = "tb_devManufacturer";
            this.tb_devManufacturer.PasswordChar = '\0';
            this.tb_devManufacturer.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_devManufacturer.SelectedText = "";
            this.tb_devManufacturer.SelectionLength = 0;
            this.tb_devManufacturer.SelectionStart = 0;
            this.tb_devManufacturer.ShortcutsEnabled = true;
            this.tb_devManufacturer.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_devManufacturer.UseSelectable = true;
            this.tb_devManufacturer.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_devManufacturer.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_devManufacturer.Validated += new System.EventHandler(this.UpdateThisDevice);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // tb_devName
            // 
            this.tb_devName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_devName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_devName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_devName.CustomButton.Name = "";
            this.tb_devName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_devName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_devName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_devName.CustomButton.UseSelectable = true;
            this.tb_devName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_devName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_devName.Lines = new string[0];
            resources.ApplyResources(this.tb_devName, "tb_devName");
            this.tb_devName.MaxLength = 32767;
            this.tb_devName.Name = "tb_devName";
            this.tb_devName.PasswordChar = '\0';
            this.tb_devName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_devName.SelectedText = "";
            this.tb_devName.SelectionLength = 0;
            this.tb_devName.SelectionStart = 0;
            this.tb_devName.ShortcutsEnabled = true;
            this.tb_devName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_devName.UseSelectable = true;
            this.tb_devName.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_devName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_devName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_devName_Validating);
            this.tb_devName.Validated += new System.EventHandler(this.UpdateThisDevice);
            // 
            // nb_devIndex
            // 
            resources.ApplyResources(this.nb_devIndex, "nb_devIndex");
            this.nb_devIndex.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_devIndex.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_devIndex.Name = "nb_devIndex";
            this.nb_devIndex.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_devIndex.Validated += new System.EventHandler(this.UpdateThisDevice);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // p_rtuConfig
            // 
            this.p_rtuConfig.Controls.Add(this.cb_addReadSignal);
            this.p_rtuConfig.Controls.Add(this.metroLabel1);
            this.p_rtuConfig.Controls.Add(this.metroLabel6);
            this.p_rtuConfig.Controls.Add(this.b_templateRTU);
            this.p_rtuConfig.Controls.Add(this.cb_pollAfterWrite);
            this.p_rtuConfig.Controls.Add(this.nb_timeInterFrame);
            this.p_rtuConfig.Controls.Add(this.metroLabel7);
            this.p_rtuConfig.Controls.Add(this.nb_RTUdevToAdd);
            this.p_rtuConfig.Controls.Add(this.b_addRTUDevice);
            this.p_rtuConfig.Controls.Add(this.label16);
            this.p_rtuConfig.Controls.Add(this.label15);
            this.p_rtuConfig.Controls.Add(this.label13);
            this.p_rtuConfig.Controls.Add(this.cb_dataType);
            this.p_rtuConfig.Controls.Add(this.cb_baudrate);
            this.p_rtuConfig.Controls.Add(this.label3);
            this.p_rtuConfig.Controls.Add(this.label8);
            resources.ApplyResources(this.p_rtuConfig, "p_rtuConfig");
            this.p_rtuConfig.Name = "p_rtuConfig";
            // 
            // cb_addReadSignal
            // 
            resources.ApplyResources(this.cb_addReadSignal, "cb_addReadSignal");
            this.cb_addReadSignal.Name = "cb_addReadSignal";
            this.cb_addReadSignal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_addReadSignal.UseSelectable = true;
            this.cb_addReadSignal.CheckedChanged += new System.EventHandler(this.cb_addReadSignal_CheckedChanged);
            this.cb_addReadSignal.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // metroLabel6
            // 
            resources.ApplyResources(this.metroLabel6, "metroLabel6");
            this.metroLabel6.ForeColor = System.Drawing.Color.Black;
            this.metroLabel6.Name = "metroLabel6";
            // 
            // b_templateRTU
            // 
            this.b_templateRTU.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_templateRTU.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_templateRTU, "b_templateRTU");
            this.b_templateRTU.Name = "b_templateRTU";
            this.b_templateRTU.UseSelectable = true;
            this.b_templateRTU.Click += new System.EventHandler(this.b_template_Click);
            // 
            // cb_pollAfterWrite
            // 
            resources.ApplyResources(this.cb_pollAfterWrite, "cb_pollAfterWrite");
            this.cb_pollAfterWrite.Name = "cb_pollAfterWrite";
            this.cb_pollAfterWrite.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_pollAfterWrite.UseSelectable = true;
            this.cb_pollAfterWrite.Validated += new System.EventHandler(this.control_Leave);
            // 
            // nb_timeInterFrame
            // 
            resources.ApplyResources(this.nb_timeInterFrame, "nb_timeInterFrame");
            this.nb_timeInterFrame.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nb_timeInterFrame.Name = "nb_timeInterFrame";
            this.nb_timeInterFrame.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel7
            // 
            resources.ApplyResources(this.metroLabel7, "metroLabel7");
            this.metroLabel7.ForeColor = System.Drawing.Color.Black;
            this.metroLabel7.Name = "metroLabel7";
            // 
            // nb_RTUdevToAdd
            // 
            resources.ApplyResources(this.nb_RTUdevToAdd, "nb_RTUdevToAdd");
            this.nb_RTUdevToAdd.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_RTUdevToAdd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_RTUdevToAdd.Name = "nb_RTUdevToAdd";
            this.nb_RTUdevToAdd.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // b_addRTUDevice
            // 
            this.b_addRTUDevice.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_addRTUDevice.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addRTUDevice, "b_addRTUDevice");
            this.b_addRTUDevice.Name = "b_addRTUDevice";
            this.b_addRTUDevice.UseSelectable = true;
            this.b_addRTUDevice.Click += new System.EventHandler(this.b_addRTUDevice_Click);
            this.b_addRTUDevice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.b_addRTUDevice_KeyDown);
            this.b_addRTUDevice.KeyUp += new System.Windows.Forms.KeyEventHandler(this.b_addRTUDevice_KeyUp);
            this.b_addRTUDevice.MouseClick += new System.Windows.Forms.MouseEventHandler(this.b_addRTUDevice_MouseClick);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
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
            this.cb_dataType.SelectedIndexChanged += new System.EventHandler(this.cb_dataType_SelectedIndexChanged);
            this.cb_dataType.Validated += new System.EventHandler(this.control_Leave);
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // p_tcpConfig
            // 
            this.p_tcpConfig.Controls.Add(this.metroLabel3);
            this.p_tcpConfig.Controls.Add(this.b_templateTCP);
            this.p_tcpConfig.Controls.Add(this.nb_TCPdevToAdd);
            this.p_tcpConfig.Controls.Add(this.label18);
            this.p_tcpConfig.Controls.Add(this.b_addTCPDevice);
            this.p_tcpConfig.Controls.Add(this.cb_tcpAdvanced);
            this.p_tcpConfig.Controls.Add(this.p_tcpAdvanced);
            this.p_tcpConfig.Controls.Add(this.nb_tcpPort);
            this.p_tcpConfig.Controls.Add(this.label23);
            this.p_tcpConfig.Controls.Add(this.tb_tcpIP);
            this.p_tcpConfig.Controls.Add(this.tb_tcpName);
            this.p_tcpConfig.Controls.Add(this.label20);
            this.p_tcpConfig.Controls.Add(this.label21);
            resources.ApplyResources(this.p_tcpConfig, "p_tcpConfig");
            this.p_tcpConfig.Name = "p_tcpConfig";
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // b_templateTCP
            // 
            this.b_templateTCP.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_templateTCP.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_templateTCP, "b_templateTCP");
            this.b_templateTCP.Name = "b_templateTCP";
            this.b_templateTCP.UseSelectable = true;
            this.b_templateTCP.Click += new System.EventHandler(this.b_templateTCP_Click);
            // 
            // nb_TCPdevToAdd
            // 
            resources.ApplyResources(this.nb_TCPdevToAdd, "nb_TCPdevToAdd");
            this.nb_TCPdevToAdd.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_TCPdevToAdd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_TCPdevToAdd.Name = "nb_TCPdevToAdd";
            this.nb_TCPdevToAdd.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // b_addTCPDevice
            // 
            this.b_addTCPDevice.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_addTCPDevice.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addTCPDevice, "b_addTCPDevice");
            this.b_addTCPDevice.Name = "b_addTCPDevice";
            this.b_addTCPDevice.UseSelectable = true;
            this.b_addTCPDevice.Click += new System.EventHandler(this.b_addTCPDevice_Click);
            this.b_addTCPDevice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.b_addRTUDevice_KeyDown);
            this.b_addTCPDevice.KeyUp += new System.Windows.Forms.KeyEventHandler(this.b_addRTUDevice_KeyUp);
            this.b_addTCPDevice.MouseClick += new System.Windows.Forms.MouseEventHandler(this.b_addRTUDevice_MouseClick);
            // 
            // cb_tcpAdvanced
            // 
            resources.ApplyResources(this.cb_tcpAdvanced, "cb_tcpAdvanced");
            this.cb_tcpAdvanced.Checked = true;
            this.cb_tcpAdvanced.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_tcpAdvanced.Name = "cb_tcpAdvanced";
            this.cb_tcpAdvanced.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_tcpAdvanced.UseSelectable = true;
            this.cb_tcpAdvanced.CheckedChanged += new System.EventHandler(this.cb_tcpAdvanced_CheckedChanged);
            // 
            // p_tcpAdvanced
            // 
            this.p_tcpAdvanced.Controls.Add(this.label29);
            this.p_tcpAdvanced.Controls.Add(this.nb_tcpRxTimeout);
            this.p_tcpAdvanced.Controls.Add(this.label30);
            this.p_tcpAdvanced.Controls.Add(this.nb_tcpConnTimeout);
            this.p_tcpAdvanced.Controls.Add(this.nb_tcpTimeInterFrame);
            this.p_tcpAdvanced.Controls.Add(this.nb_tcpRetryTimeout);
            this.p_tcpAdvanced.Controls.Add(this.label28);
            this.p_tcpAdvanced.Controls.Add(this.label22);
            this.p_tcpAdvanced.Controls.Add(this.l_tcpRxTimeout);
            this.p_tcpAdvanced.Controls.Add(this.label19);
            this.p_tcpAdvanced.Controls.Add(this.label26);
            this.p_tcpAdvanced.Controls.Add(this.nb_tcpTimeInterFrameSlave);
            this.p_tcpAdvanced.Controls.Add(this.label27);
            this.p_tcpAdvanced.Controls.Add(this.label25);
            this.p_tcpAdvanced.Controls.Add(this.label24);
            resources.ApplyResources(this.p_tcpAdvanced, "p_tcpAdvanced");
            this.p_tcpAdvanced.Name = "p_tcpAdvanced";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.ForeColor = System.Drawing.Color.Black;
            this.label29.Name = "label29";
            // 
            // nb_tcpRxTimeout
            // 
            resources.ApplyResources(this.nb_tcpRxTimeout, "nb_tcpRxTimeout");
            this.nb_tcpRxTimeout.Maximum = new decimal(new int[] { 30000, 0, 0, 0 });
            this.nb_tcpRxTimeout.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nb_tcpRxTimeout.Name = "nb_tcpRxTimeout";
            this.nb_tcpRxTimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nb_tcpRxTimeout.Validated += new System.EventHandler(this.UpdateTCPNodeNoRefresh);
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.ForeColor = System.Drawing.Color.Black;
            this.label30.Name = "label30";
            // 
            // nb_tcpConnTimeout
            // 
            resources.ApplyResources(this.nb_tcpConnTimeout, "nb_tcpConnTimeout");
            this.nb_tcpConnTimeout.Maximum = new decimal(new int[] { 30000, 0, 0, 0 });
            this.nb_tcpConnTimeout.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nb_tcpConnTimeout.Name = "nb_tcpConnTimeout";
            this.nb_tcpConnTimeout.Value = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nb_tcpConnTimeout.Validated += new System.EventHandler(this.UpdateTCPNodeNoRefresh);
            // 
            // nb_tcpTimeInterFrame
            // 
            resources.ApplyResources(this.nb_tcpTimeInterFrame, "nb_tcpTimeInterFrame");
            this.nb_tcpTimeInterFrame.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nb_tcpTimeInterFrame.Name = "nb_tcpTimeInterFrame";
            this.nb_tcpTimeInterFrame.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.nb_tcpTimeInterFrame.Validated += new System.EventHandler(this.UpdateTCPNodeNoRefresh);
            // 
            // nb_tcpRetryTimeout
            // 
            resources.ApplyResources(this.nb_tcpRetryTimeout, "nb_tcpRetryTimeout");
            this.nb_tcpRetryTimeout.Maximum = new decimal(new int[] { 30000, 0, 0, 0 });
            this.nb_tcpRetryTimeout.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nb_tcpRetryTimeout.Name = "nb_tcpRetryTimeout";
            this.nb_tcpRetryTimeout.Value = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nb_tcpRetryTimeout.Validated += new System.EventHandler(this.UpdateTCPNodeNoRefresh);
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.ForeColor = System.Drawing.Color.Black;
            this.label28.Name = "label28";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.ForeColor = System.Drawing.Color.Black;
            this.label22.Name = "label22";
            // 
            // l_tcpRxTimeout
            // 
            resources.ApplyResources(this.l_tcpRxTimeout, "l_tcpRxTimeout");
            this.l_tcpRxTimeout.ForeColor = System.Drawing.Color.Black;
            this.l_tcpRxTimeout.Name = "l_tcpRxTimeout";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.ForeColor = System.Drawing.Color.Black;
            this.label26.Name = "label26";
            // 
            // nb_tcpTimeInterFrameSlave
            // 
            resources.ApplyResources(this.nb_tcpTimeInterFrameSlave, "nb_tcpTimeInterFrameSlave");
            this.nb_tcpTimeInterFrameSlave.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nb_tcpTimeInterFrameSlave.Name = "nb_tcpTimeInterFrameSlave";
            this.nb_tcpTimeInterFrameSlave.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.nb_tcpTimeInterFrameSlave.Validated += new System.EventHandler(this.UpdateTCPNodeNoRefresh);
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.ForeColor = System.Drawing.Color.Black;
            this.label27.Name = "label27";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.ForeColor = System.Drawing.Color.Black;
            this.label25.Name = "label25";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.ForeColor = System.Drawing.Color.Black;
            this.label24.Name = "label24";
            // 
            // nb_tcpPort
            // 
            resources.ApplyResources(this.nb_tcpPort, "nb_tcpPort");
            this.nb_tcpPort.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nb_tcpPort.Name = "nb_tcpPort";
            this.nb_tcpPort.Validated += new System.EventHandler(this.UpdateTCPNode);
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.ForeColor = System.Drawing.Color.Black;
            this.label23.Name = "label23";
            // 
            // tb_tcpIP
            // 
            this.tb_tcpIP.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_tcpIP.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_tcpIP.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_tcpIP.CustomButton.Name = "";
            this.tb_tcpIP.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_tcpIP.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_tcpIP.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_tcpIP.CustomButton.UseSelectable = true;
            this.tb_tcpIP.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_tcpIP.ForeColor = System.Drawing.Color.DimGray;
            this.tb_tcpIP.Lines = new string[0];
            resources.ApplyResources(this.tb_tcpIP, "tb_tcpIP");
            this.tb_tcpIP.MaxLength = 32767;
            this.tb_tcpIP.Name = "tb_tcpIP";
            this.tb_tcpIP.PasswordChar = '\0';
            this.tb_tcpIP.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_tcpIP.SelectedText = "";
            this.tb_tcpIP.SelectionLength = 0;
            this.tb_tcpIP.SelectionStart = 0;
            this.tb_tcpIP.ShortcutsEnabled = true;
            this.tb_tcpIP.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_tcpIP.UseSelectable = true;
            this.tb_tcpIP.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_tcpIP.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_tcpIP.Validating += new System.ComponentModel.CancelEventHandler(this.tb_tcpIP_Validating);
            this.tb_tcpIP.Validated += new System.EventHandler(this.UpdateTCPNode);
            // 
            // tb_tcpName
            // 
            this.tb_tcpName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image3")));
            this.tb_tcpName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
            this.tb_tcpName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
            this.tb_tcpName.CustomButton.Name = "";
            this.tb_tcpName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
            this.tb_tcpName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_tcpName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
            this.tb_tcpName.CustomButton.UseSelectable = true;
            this.tb_tcpName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible3")));
            this.tb_tcpName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_tcpName.Lines = new string[0];
            resources.ApplyResources(this.tb_tcpName, "tb_tcpName");
            this.tb_tcpName.MaxLength = 32767;
            this.tb_tcpName.Name = "tb_tcpName";
            this.tb_tcpName.PasswordChar = '\0';
            this.tb_tcpName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_tcpName.SelectedText = "";
            this.tb_tcpName.SelectionLength = 0;
            this.tb_tcpName.SelectionStart = 0;
            this.tb_tcpName.ShortcutsEnabled = true;
            this.tb_tcpName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_tcpName.UseSelectable = true;
            this.tb_tcpName.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_tcpName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_tcpName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_tcpName_Validating);
            this.tb_tcpName.Validated += new System.EventHandler(this.UpdateTCPNode);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Name = "label20";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Name = "label21";
            // 
            // p_devDeleteMultiple
            // 
            this.p_devDeleteMultiple.Controls.Add(this.b_deviceDeleteMultiple);
            this.p_devDeleteMultiple.Controls.Add(this.label31);
            resources.ApplyResources(this.p_devDeleteMultiple, "p_devDeleteMultiple");
            this.p_devDeleteMultiple.Name = "p_devDeleteMultiple";
            // 
            // b_deviceDeleteMultiple
            // 
            this.b_deviceDeleteMultiple.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_deviceDeleteMultiple.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_deviceDeleteMultiple, "b_deviceDeleteMultiple");
            this.b_deviceDeleteMultiple.Name = "b_deviceDeleteMultiple";
            this.b_deviceDeleteMultiple.UseSelectable = true;
            this.b_deviceDeleteMultiple.Click += new System.EventHandler(this.b_deviceDeleteMultiple_Click);
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.ForeColor = System.Drawing.Color.Black;
            this.label31.Name = "label31";
            // 
            // rb_typeBoth
            // 
            resources.ApplyResources(this.rb_typeBoth, "rb_typeBoth");
            this.rb_typeBoth.Name = "rb_typeBoth";
            this.rb_typeBoth.UseSelectable = true;
            this.rb_typeBoth.CheckedChanged += new System.EventHandler(this.rb_typeBoth_CheckedChanged);
            this.rb_typeBoth.Validated += new System.EventHandler(this.control_Leave);
            // 
            // b_addTCPNode
            // 
            this.b_addTCPNode.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_addTCPNode.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addTCPNode, "b_addTCPNode");
            this.b_addTCPNode.Name = "b_addTCPNode";
            this.b_addTCPNode.UseSelectable = true;
            this.b_addTCPNode.Click += new System.EventHandler(this.b_addTCPNode_Click);
            this.b_addTCPNode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.b_addTCPNode_KeyDown);
            this.b_addTCPNode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.b_addTCPNode_KeyUp);
            this.b_addTCPNode.MouseClick += new System.Windows.Forms.MouseEventHandler(this.b_addTCPNode_MouseClick);
            // 
            // b_deleteTCPNode
            // 
            this.b_deleteTCPNode.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            resources.ApplyResources(this.b_deleteTCPNode, "b_deleteTCPNode");
            this.b_deleteTCPNode.ForeColor = System.Drawing.Color.DimGray;
            this.b_deleteTCPNode.Name = "b_deleteTCPNode";
            this.b_deleteTCPNode.UseSelectable = true;
            this.b_deleteTCPNode.Click += new System.EventHandler(this.b_deleteTCPNode_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // l_devicestitle
            // 
            resources.ApplyResources(this.l_devicestitle, "l_devicestitle");
            this.l_devicestitle.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_devicestitle.ForeColor = System.Drawing.Color.DimGray;
            this.l_devicestitle.Name = "l_devicestitle";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // rb_typeTCP
            // 
            resources.ApplyResources(this.rb_typeTCP, "rb_typeTCP");
            this.rb_typeTCP.Name = "rb_typeTCP";
            this.rb_typeTCP.UseSelectable = true;
            this.rb_typeTCP.CheckedChanged += new System.EventHandler(this.rb_typeTCP_CheckedChanged);
            this.rb_typeTCP.Validated += new System.EventHandler(this.control_Leave);
            // 
            // rb_typeRTU
            // 
            resources.ApplyResources(this.rb_typeRTU, "rb_typeRTU");
            this.rb_typeRTU.Name = "rb_typeRTU";
            this.rb_typeRTU.UseSelectable = true;
            this.rb_typeRTU.CheckedChanged += new System.EventHandler(this.rb_typeRTU_CheckedChanged);
            this.rb_typeRTU.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tt_mbm
            // 
            this.tt_mbm.StyleManager = null;
            // 
            // metroLabel8
            // 
            resources.ApplyResources(this.metroLabel8, "metroLabel8");
            this.metroLabel8.ForeColor = System.Drawing.Color.Black;
            this.metroLabel8.Name = "metroLabel8";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // metroLabel10
            // 
            resources.ApplyResources(this.metroLabel10, "metroLabel10");
            this.metroLabel10.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.metroLabel10.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel10.Name = "metroLabel10";
            // 
            // nb_deadband
            // 
            this.nb_deadband.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_deadband, "nb_deadband");
            this.nb_deadband.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nb_deadband.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_deadband.Name = "nb_deadband";
            this.nb_deadband.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_pollRecords
            // 
            this.p_pollRecords.Controls.Add(this.b_pollRecords);
            this.p_pollRecords.Controls.Add(this.label34);
            this.p_pollRecords.Controls.Add(this.cb_enablePollRecords);
            this.p_pollRecords.Controls.Add(this.label33);
            this.p_pollRecords.Controls.Add(this.panel3);
            this.p_pollRecords.Controls.Add(this.label32);
            resources.ApplyResources(this.p_pollRecords, "p_pollRecords");
            this.p_pollRecords.Name = "p_pollRecords";
            // 
            // b_pollRecords
            // 
            this.b_pollRecords.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            resources.ApplyResources(this.b_pollRecords, "b_pollRecords");
            this.b_pollRecords.ForeColor = System.Drawing.Color.DimGray;
            this.b_pollRecords.Name = "b_pollRecords";
            this.b_pollRecords.UseSelectable = true;
            this.b_pollRecords.Click += new System.EventHandler(this.b_pollRecords_Click);
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.ForeColor = System.Drawing.Color.Black;
            this.label34.Name = "label34";
            // 
            // cb_enablePollRecords
            // 
            resources.ApplyResources(this.cb_enablePollRecords, "cb_enablePollRecords");
            this.cb_enablePollRecords.Name = "cb_enablePollRecords";
            this.cb_enablePollRecords.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_enablePollRecords.UseSelectable = true;
            this.cb_enablePollRecords.CheckedChanged += new System.EventHandler(this.cb_enablePollRecords_CheckedChanged);
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.ForeColor = System.Drawing.Color.Black;
            this.label33.Name = "label33";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label32.ForeColor = System.Drawing.Color.DimGray;
            this.label32.Name = "label32";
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
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_devices.Nodes3")))});
            this.tv_devices.SelectedNodes = ((List<TreeNode>)(resources.GetObject("tv_devices.SelectedNodes")));
            this.tv_devices.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterCheck);
            this.tv_devices.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_devices_BeforeExpand);
            this.tv_devices.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_devices_DrawNode);
            this.tv_devices.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_devices_BeforeSelect);
            this.tv_devices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterSelect);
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
            // frmExternalMBM
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.nb_deadband);
            this.Controls.Add(this.p_pollRecords);
            this.Controls.Add(this.metroLabel8);
            this.Controls.Add(this.p_devDeleteMultiple);
            this.Controls.Add(this.rb_typeBoth);
            this.Controls.Add(this.b_addTCPNode);
            this.Controls.Add(this.b_deleteTCPNode);
            this.Controls.Add(this.p_tcpConfig);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.p_rtuConfig);
            this.Controls.Add(this.cb_stopBits);
            this.Controls.Add(this.p_slaveInfo);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tv_devices);
            this.Controls.Add(this.cb_parity);
            this.Controls.Add(this.rb_typeRTU);
            this.Controls.Add(this.rb_typeTCP);
            this.Controls.Add(this.cb_dataBits);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.l_devicestitle);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.metroLabel10);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalMBM";
            this.Load += new System.EventHandler(this.frmExternalMBM_Load);
            this.p_slaveInfo.ResumeLayout(false);
            this.p_slaveInfo.PerformLayout();
            this.p_devAdvanced.ResumeLayout(false);
            this.p_devAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devIndex)).EndInit();
            this.p_rtuConfig.ResumeLayout(false);
            this.p_rtuConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterFrame)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_RTUdevToAdd)).EndInit();
            this.p_tcpConfig.ResumeLayout(false);
            this.p_tcpConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_TCPdevToAdd)).EndInit();
            this.p_tcpAdvanced.ResumeLayout(false);
            this.p_tcpAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpRxTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpConnTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpTimeInterFrame)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpRetryTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpTimeInterFrameSlave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpPort)).EndInit();
            this.p_devDeleteMultiple.ResumeLayout(false);
            this.p_devDeleteMultiple.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_deadband)).EndInit();
            this.p_pollRecords.ResumeLayout(false);
            this.p_pollRecords.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected internal System.Windows.Forms.Panel panel1;
        protected internal MetroFramework.Controls.MetroLabel label1;
        protected internal MetroFramework.Controls.MetroLabel label5;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroFramework.Controls.MetroLabel l_devicestitle;
        protected internal MetroFramework.Controls.MetroLabel label3;
        protected internal MetroFramework.Controls.MetroLabel label4;
        protected internal MetroFramework.Controls.MetroLabel label6;
        protected internal MetroFramework.Controls.MetroLabel label7;
        protected internal MetroFramework.Controls.MetroLabel label8;
        public ComboBoxEx cb_baudrate;
        public ComboBoxEx cb_dataBits;
        protected internal MetroFramework.Controls.MetroLabel label9;
        protected internal MetroFramework.Controls.MetroLabel label10;
        protected internal MetroFramework.Controls.MetroLabel label11;
        public ComboBoxEx cb_parity;
        public ComboBoxEx cb_stopBits;
        public TriStateTreeView tv_devices;
        protected internal System.Windows.Forms.Panel p_slaveInfo;
        protected internal System.Windows.Forms.Panel p_rtuConfig;
        protected internal System.Windows.Forms.Panel p_tcpConfig;
        protected internal MetroFramework.Controls.MetroLabel l_devID;
        protected internal MetroFramework.Controls.MetroLabel label12;
        protected internal MetroFramework.Controls.MetroLabel label13;
        public ComboBoxEx cb_dataType;
        protected internal MetroFramework.Controls.MetroLabel label14;
        protected internal MetroFramework.Controls.MetroLabel label15;
        protected internal MetroFramework.Controls.MetroLabel label16;
        protected internal MetroFramework.Controls.MetroButton b_deviceDelete;
        protected internal MetroFramework.Controls.MetroLabel label17;
        protected internal MetroFramework.Controls.MetroButton b_addRTUDevice;
        protected internal MetroFramework.Controls.MetroLabel label23;
        protected internal MetroFramework.Controls.MetroButton b_addTCPDevice;
        protected internal MetroFramework.Controls.MetroLabel label18;
        protected internal MetroFramework.Controls.MetroLabel label19;
        protected internal MetroFramework.Controls.MetroLabel label20;
        protected internal MetroFramework.Controls.MetroLabel label21;
        private NumericBoxEx nb_tcpTimeInterFrameSlave;
        private NumericBoxEx nb_tcpPort;
        protected internal MetroFramework.Controls.MetroLabel label22;
        protected internal MetroFramework.Controls.MetroLabel label28;
        protected internal MetroFramework.Controls.MetroLabel l_tcpRxTimeout;
        protected internal MetroFramework.Controls.MetroLabel label26;
        protected internal MetroFramework.Controls.MetroLabel label27;
        protected internal MetroFramework.Controls.MetroLabel label24;
        protected internal MetroFramework.Controls.MetroLabel label25;
        protected internal System.Windows.Forms.Panel p_tcpAdvanced;
        protected internal MetroFramework.Controls.MetroCheckBox cb_tcpAdvanced;
        private NumericBoxEx nb_tcpRxTimeout;
        private NumericBoxEx nb_tcpConnTimeout;
        private NumericBoxEx nb_tcpRetryTimeout;
        protected internal System.Windows.Forms.Panel p_devAdvanced;
        private NumericBoxEx nb_devTimeout;
        private NumericBoxEx nb_devIndex;
        protected internal MetroFramework.Controls.MetroLabel label29;
        protected internal MetroFramework.Controls.MetroLabel label30;
        private NumericBoxEx nb_tcpTimeInterFrame;
        private NumericBoxEx nb_RTUdevToAdd;
        private NumericBoxEx nb_TCPdevToAdd;
        protected internal System.Windows.Forms.Panel p_devDeleteMultiple;
        protected internal MetroFramework.Controls.MetroButton b_deviceDeleteMultiple;
        protected internal MetroFramework.Controls.MetroLabel label31;
        private System.Windows.Forms.Panel panel3;
        protected internal MetroFramework.Controls.MetroButton b_pollRecords;
        protected internal MetroFramework.Components.MetroToolTip tt_mbm;
        protected internal MetroFramework.Controls.MetroLabel label32;
        protected internal MetroFramework.Controls.MetroLabel label33;
        protected internal MetroFramework.Controls.MetroLabel label34;
        private TransparentPanel p_pollRecords;
        protected internal MetroFramework.Controls.MetroLabel metroLabel1;
        protected internal MetroFramework.Controls.MetroButton b_templateRTU;
        public NumericBoxEx nb_timeInterFrame;
        protected internal MetroFramework.Controls.MetroLabel metroLabel2;
        protected internal MetroFramework.Controls.MetroLabel metroLabel3;
        protected internal MetroFramework.Controls.MetroButton b_templateTCP;
        protected internal MetroFramework.Controls.MetroButton b_devExportTemplate;
        protected internal MetroFramework.Controls.MetroLabel metroLabel4;
        protected internal MetroFramework.Controls.MetroButton b_devClone;
        protected internal MetroFramework.Controls.MetroLabel metroLabel5;
        private System.Windows.Forms.Panel panel4;
        public MetroFramework.Controls.MetroRadioButton rb_typeTCP;
        public MetroFramework.Controls.MetroRadioButton rb_typeRTU;
        public MetroFramework.Controls.MetroTextBox tb_devName;
        public MetroFramework.Controls.MetroTextBox tb_tcpIP;
        public MetroFramework.Controls.MetroTextBox tb_tcpName;
        public MetroFramework.Controls.MetroButton b_deleteTCPNode;
        public MetroFramework.Controls.MetroButton b_addTCPNode;
        public MetroFramework.Controls.MetroRadioButton rb_typeBoth;
        public MetroFramework.Controls.MetroCheckBox cb_enablePollRecords;
        public MetroFramework.Controls.MetroTextBox tb_devManufacturer;
        public MetroFramework.Controls.MetroCheckBox cb_addReadSignal;
        protected internal MetroFramework.Controls.MetroLabel metroLabel6;
        public MetroFramework.Controls.MetroCheckBox cb_pollAfterWrite;
        protected internal MetroFramework.Controls.MetroLabel metroLabel7;
        public NumericBoxEx nb_deadband;
        protected internal MetroFramework.Controls.MetroLabel metroLabel8;
        private System.Windows.Forms.Panel panel5;
        protected internal MetroFramework.Controls.MetroLabel metroLabel10;
    }
}
