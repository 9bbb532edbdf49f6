using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.LON.External
{
    partial class frmExternalLon
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalLon));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.p_devInfo = new System.Windows.Forms.Panel();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel13 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel12 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel11 = new MetroFramework.Controls.MetroLabel();
            this.nb_devNode = new NumericBoxEx();
            this.nb_devSubnet = new NumericBoxEx();
            this.b_devClone = new MetroFramework.Controls.MetroButton();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.tb_devNeuronID = new MetroFramework.Controls.MetroTextBox();
            this.tb_devName = new MetroFramework.Controls.MetroTextBox();
            this.label25 = new MetroFramework.Controls.MetroLabel();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.b_deleteDevice = new MetroFramework.Controls.MetroButton();
            this.b_addDevice = new MetroFramework.Controls.MetroButton();
            this.metroLabel10 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel9 = new MetroFramework.Controls.MetroLabel();
            this.rb_typeNeuronID = new MetroFramework.Controls.MetroRadioButton();
            this.rb_typeSubnet = new MetroFramework.Controls.MetroRadioButton();
            this.metroLabel8 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel7 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel6 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.tt_externalLON = new MetroFramework.Components.MetroToolTip();
            this.nb_devToAdd = new NumericBoxEx();
            this.p_extraParameters = new TransparentPanel();
            this.p_advanced = new System.Windows.Forms.FlowLayoutPanel();
            this.p_advancedNC = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.b_editUNVT = new MetroFramework.Controls.MetroButton();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.cb_advancedConfig = new MetroFramework.Controls.MetroCheckBox();
            this.nb_pollPeriod = new NumericBoxEx();
            this.nb_node = new NumericBoxEx();
            this.nb_subnet = new NumericBoxEx();
            this.cb_domainLength = new ComboBoxEx();
            this.tv_devices = new TriStateTreeView();
            this.tb_domain = new MetroFramework.Controls.MetroTextBox();
            this.p_importXIF = new System.Windows.Forms.Panel();
            this.b_importXIF = new MetroFramework.Controls.MetroButton();
            this.metroLabel4 = new MetroFramework.Controls.MetroLabel();
            this.p_devInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devNode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devSubnet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devToAdd)).BeginInit();
            this.p_extraParameters.SuspendLayout();
            this.p_advanced.SuspendLayout();
            this.p_advancedNC.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_pollPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_node)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_subnet)).BeginInit();
            this.p_importXIF.SuspendLayout();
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
            // p_devInfo
            // 
            this.p_devInfo.Controls.Add(this.metroLabel2);
            this.p_devInfo.Controls.Add(this.metroLabel13);
            this.p_devInfo.Controls.Add(this.metroLabel12);
            this.p_devInfo.Controls.Add(this.metroLabel11);
            this.p_devInfo.Controls.Add(this.nb_devNode);
            this.p_devInfo.Controls.Add(this.nb_devSubnet);
            this.p_devInfo.Controls.Add(this.b_devClone);
            this.p_devInfo.Controls.Add(this.metroLabel5);
            this.p_devInfo.Controls.Add(this.tb_devNeuronID);
            this.p_devInfo.Controls.Add(this.tb_devName);
            resources.ApplyResources(this.p_devInfo, "p_devInfo");
            this.p_devInfo.Name = "p_devInfo";
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // metroLabel13
            // 
            resources.ApplyResources(this.metroLabel13, "metroLabel13");
            this.metroLabel13.ForeColor = System.Drawing.Color.Black;
            this.metroLabel13.Name = "metroLabel13";
            // 
            // metroLabel12
            // 
            resources.ApplyResources(this.metroLabel12, "metroLabel12");
            this.metroLabel12.ForeColor = System.Drawing.Color.Black;
            this.metroLabel12.Name = "metroLabel12";
            // 
            // metroLabel11
            // 
            resources.ApplyResources(this.metroLabel11, "metroLabel11");
            this.metroLabel11.ForeColor = System.Drawing.Color.Black;
            this.metroLabel11.Name = "metroLabel11";
            // 
            // nb_devNode
            // 
            resources.ApplyResources(this.nb_devNode, "nb_devNode");
            this.nb_devNode.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this.nb_devNode.Name = "nb_devNode";
            this.nb_devNode.Validated += new System.EventHandler(this.UpdateThisDevice);
            // 
            // nb_devSubnet
            // 
            resources.ApplyResources(this.nb_devSubnet, "nb_devSubnet");
            this.nb_devSubnet.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_devSubnet.Name = "nb_devSubnet";
            this.nb_devSubnet.Validated += new System.EventHandler(this.UpdateThisDevice);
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
            // tb_devNeuronID
            // 
            this.tb_devNeuronID.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_devNeuronID.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devNeuronID.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_devNeuronID.CustomButton.Name = "";
            this.tb_devNeuronID.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_devNeuronID.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_devNeuronID.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devNeuronID.CustomButton.UseSelectable = true;
            this.tb_devNeuronID.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_devNeuronID.ForeColor = System.Drawing.Color.DimGray;
            this.tb_devNeuronID.Lines = new string[0];
            resources.ApplyResources(this.tb_devNeuronID, "tb_devNeuronID");
            this.tb_devNeuronID.MaxLength = 12;
            this.tb_devNeuronID.Name = "tb_devNeuronID";
            this.tb_devNeuronID.PasswordChar = '\0';
            this.tb_devNeuronID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_devNeuronID.SelectedText = "";
            this.tb_devNeuronID.SelectionLength = 0;
            this.tb_devNeuronID.SelectionStart = 0;
            this.tb_devNeuronID.ShortcutsEnabled = true;
            this.tb_devNeuronID.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_devNeuronID.UseSelectable = true;
            this.tb_devNeuronID.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_devNeuronID.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_devNeuronID.Validating += new System.ComponentModel.CancelEventHandler(this.tb_devNeuronID_Validating);
            this.tb_devNeuronID.Validated += new System.EventHandler(this.UpdateThisDevice);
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
            this.tb_devName.Validated += new System.EventHandler(this.tb_devName_Validated);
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
            // b_deleteDevice
            // 
            this.b_deleteDevice.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            resources.ApplyResources(this.b_deleteDevice, "b_deleteDevice");
            this.b_deleteDevice.ForeColor = System.Drawing.Color.DimGray;
            this.b_deleteDevice.Name = "b_deleteDevice";
            this.b_deleteDevice.UseSelectable = true;
            this.b_deleteDevice.Click += new System.EventHandler(this.b_deleteDevice_Click);
            // 
            // b_addDevice
            // 
            this.b_addDevice.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_addDevice.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_addDevice, "b_addDevice");
            this.b_addDevice.Name = "b_addDevice";
            this.b_addDevice.UseSelectable = true;
            this.b_addDevice.Click += new System.EventHandler(this.b_addDevice_Click);
            // 
            // metroLabel10
            // 
            resources.ApplyResources(this.metroLabel10, "metroLabel10");
            this.metroLabel10.ForeColor = System.Drawing.Color.Black;
            this.metroLabel10.Name = "metroLabel10";
            // 
            // metroLabel9
            // 
            resources.ApplyResources(this.metroLabel9, "metroLabel9");
            this.metroLabel9.ForeColor = System.Drawing.Color.Black;
            this.metroLabel9.Name = "metroLabel9";
            // 
            // rb_typeNeuronID
            // 
            resources.ApplyResources(this.rb_typeNeuronID, "rb_typeNeuronID");
            this.rb_typeNeuronID.Name = "rb_typeNeuronID";
            this.rb_typeNeuronID.UseSelectable = true;
            this.rb_typeNeuronID.CheckedChanged += new System.EventHandler(this.rb_typeNeuronID_CheckedChanged);
            this.rb_typeNeuronID.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // rb_typeSubnet
            // 
            resources.ApplyResources(this.rb_typeSubnet, "rb_typeSubnet");
            this.rb_typeSubnet.Name = "rb_typeSubnet";
            this.rb_typeSubnet.UseSelectable = true;
            this.rb_typeSubnet.CheckedChanged += new System.EventHandler(this.rb_typeNeuronID_CheckedChanged);
            this.rb_typeSubnet.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // metroLabel8
            // 
            resources.ApplyResources(this.metroLabel8, "metroLabel8");
            this.metroLabel8.ForeColor = System.Drawing.Color.Black;
            this.metroLabel8.Name = "metroLabel8";
            // 
            // metroLabel7
            // 
            resources.ApplyResources(this.metroLabel7, "metroLabel7");
            this.metroLabel7.ForeColor = System.Drawing.Color.Black;
            this.metroLabel7.Name = "metroLabel7";
            // 
            // metroLabel6
            // 
            resources.ApplyResources(this.metroLabel6, "metroLabel6");
            this.metroLabel6.ForeColor = System.Drawing.Color.Black;
            this.metroLabel6.Name = "metroLabel6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // tt_externalLON
            // 
            this.tt_externalLON.StyleManager = null;
            // 
            // nb_devToAdd
            // 
            resources.ApplyResources(this.nb_devToAdd, "nb_devToAdd");
            this.nb_devToAdd.Maximum = new decimal(new int[] { 128, 0, 0, 0 });
            this.nb_devToAdd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_devToAdd.Name = "nb_devToAdd";
            this.nb_devToAdd.Value = new decimal(new int[] { 1, 0, 0, 0 });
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
            this.p_advanced.Name = "p_advanced";
            // 
            // p_advancedNC
            // 
            this.p_advancedNC.Controls.Add(this.panel5);
            this.p_advancedNC.Controls.Add(this.b_editUNVT);
            this.p_advancedNC.Controls.Add(this.label8);
            this.p_advancedNC.Controls.Add(this.label3);
            resources.ApplyResources(this.p_advancedNC, "p_advancedNC");
            this.p_advancedNC.Name = "p_advancedNC";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // b_editUNVT
            // 
            resources.ApplyResources(this.b_editUNVT, "b_editUNVT");
            this.b_editUNVT.Name = "b_editUNVT";
            this.b_editUNVT.UseSelectable = true;
            this.b_editUNVT.Click += new System.EventHandler(this.b_editUNVT_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // cb_advancedConfig
            // 
            resources.ApplyResources(this.cb_advancedConfig, "cb_advancedConfig");
            this.cb_advancedConfig.Name = "cb_advancedConfig";
            this.cb_advancedConfig.UseSelectable = true;
            this.cb_advancedConfig.CheckedChanged += new System.EventHandler(this.cb_advancedConfig_CheckedChanged);
            // 
            // nb_pollPeriod
            // 
            resources.ApplyResources(this.nb_pollPeriod, "nb_pollPeriod");
            this.nb_pollPeriod.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nb_pollPeriod.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_pollPeriod.Name = "nb_pollPeriod";
            this.nb_pollPeriod.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_pollPeriod.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // nb_node
            // 
            resources.ApplyResources(this.nb_node, "nb_node");
            this.nb_node.ForeColor = System.Drawing.SystemColors.WindowText;
            this.nb_node.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this.nb_node.Name = "nb_node";
            this.nb_node.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // nb_subnet
            // 
            resources.ApplyResources(this.nb_subnet, "nb_subnet");
            this.nb_subnet.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_subnet.Name = "nb_subnet";
            this.nb_subnet.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // cb_domainLength
            // 
            this.cb_domainLength.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_domainLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_domainLength, "cb_domainLength");
            this.cb_domainLength.FormattingEnabled = true;
            this.cb_domainLength.Items.AddRange(new object[] {
            resources.GetString("cb_domainLength.Items"),
            resources.GetString("cb_domainLength.Items1"),
            resources.GetString("cb_domainLength.Items2"),
            resources.GetString("cb_domainLength.Items3")});
            this.cb_domainLength.Name = "cb_domainLength";
            this.cb_domainLength.SelectedIndexChanged += new System.EventHandler(this.cb_domainLength_SelectedIndexChanged);
            this.cb_domainLength.Validated += new System.EventHandler(this.Control_Leave);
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
            this.tv_devices.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tv_devices.SelectedNodes")));
            this.tv_devices.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterCheck);
            this.tv_devices.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_devices_BeforeExpand);
            this.tv_devices.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_devices_DrawNode);
            this.tv_devices.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_devices_BeforeSelect);
            this.tv_devices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_devices_AfterSelect);
            // 
            // tb_domain
            // 
            this.tb_domain.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_domain.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_domain.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_domain.CustomButton.Name = "";
            this.tb_domain.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_domain.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_domain.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_domain.CustomButton.UseSelectable = true;
            this.tb_domain.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_domain.ForeColor = System.Drawing.Color.DimGray;
            this.tb_domain.Lines = new string[0];
            resources.ApplyResources(this.tb_domain, "tb_domain");
            this.tb_domain.MaxLength = 32767;
            this.tb_domain.Name = "tb_domain";
            this.tb_domain.PasswordChar = '\0';
            this.tb_domain.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_domain.SelectedText = "";
            this.tb_domain.SelectionLength = 0;
            this.tb_domain.SelectionStart = 0;
            this.tb_domain.ShortcutsEnabled = true;
            this.tb_domain.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_domain.UseSelectable = true;
            this.tb_domain.WaterMarkColor = System.Drawing.Color.FromArgb(109, 109, 109);
            this.tb_domain.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_domain.Validating += new System.ComponentModel.CancelEventHandler(this.tb_domain_Validating);
            this.tb_domain.Validated += new System.EventHandler(this.Control_Leave);
            // 
            // p_importXIF
            // 
            this.p_importXIF.Controls.Add(this.b_importXIF);
            this.p_importXIF.Controls.Add(this.metroLabel4);
            resources.ApplyResources(this.p_importXIF, "p_importXIF");
            this.p_importXIF.Name = "p_importXIF";
            // 
            // b_importXIF
            // 
            this.b_importXIF.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_importXIF.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_importXIF, "b_importXIF");
            this.b_importXIF.Name = "b_importXIF";
            this.b_importXIF.UseSelectable = true;
            this.b_importXIF.Click += new System.EventHandler(this.b_importXIF_Click);
            // 
            // metroLabel4
            // 
            resources.ApplyResources(this.metroLabel4, "metroLabel4");
            this.metroLabel4.ForeColor = System.Drawing.Color.Black;
            this.metroLabel4.Name = "metroLabel4";
            // 
            // frmExternalLon
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_importXIF);
            this.Controls.Add(this.tb_domain);
            this.Controls.Add(this.label25);
            this.Controls.Add(this.label24);
            this.Controls.Add(this.nb_devToAdd);
            this.Controls.Add(this.b_deleteDevice);
            this.Controls.Add(this.b_addDevice);
            this.Controls.Add(this.p_extraParameters);
            this.Controls.Add(this.metroLabel10);
            this.Controls.Add(this.nb_pollPeriod);
            this.Controls.Add(this.metroLabel9);
            this.Controls.Add(this.rb_typeNeuronID);
            this.Controls.Add(this.rb_typeSubnet);
            this.Controls.Add(this.metroLabel8);
            this.Controls.Add(this.nb_node);
            this.Controls.Add(this.metroLabel7);
            this.Controls.Add(this.nb_subnet);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.cb_domainLength);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.p_devInfo);
            this.Controls.Add(this.tv_devices);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalLon";
            this.Load += new System.EventHandler(this.frmExternalLON_Load);
            this.p_devInfo.ResumeLayout(false);
            this.p_devInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devNode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devSubnet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_devToAdd)).EndInit();
            this.p_extraParameters.ResumeLayout(false);
            this.p_extraParameters.PerformLayout();
            this.p_advanced.ResumeLayout(false);
            this.p_advancedNC.ResumeLayout(false);
            this.p_advancedNC.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_pollPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_node)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_subnet)).EndInit();
            this.p_importXIF.ResumeLayout(false);
            this.p_importXIF.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected internal System.Windows.Forms.Panel panel1;
        protected internal MetroFramework.Controls.MetroLabel label1;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroFramework.Controls.MetroLabel label2;
        public TriStateTreeView tv_devices;
        protected internal System.Windows.Forms.Panel p_devInfo;
        protected internal MetroFramework.Components.MetroToolTip tt_externalLON;
        protected internal MetroFramework.Controls.MetroButton b_devClone;
        protected internal MetroFramework.Controls.MetroLabel metroLabel5;
        public MetroFramework.Controls.MetroTextBox tb_devName;
        public MetroFramework.Controls.MetroTextBox tb_devNeuronID;
        protected internal MetroFramework.Controls.MetroLabel metroLabel3;
        public ComboBoxEx cb_domainLength;
        protected internal MetroFramework.Controls.MetroLabel metroLabel6;
        public NumericBoxEx nb_subnet;
        protected internal MetroFramework.Controls.MetroLabel metroLabel7;
        protected internal MetroFramework.Controls.MetroLabel metroLabel8;
        public NumericBoxEx nb_node;
        public MetroFramework.Controls.MetroRadioButton rb_typeNeuronID;
        public MetroFramework.Controls.MetroRadioButton rb_typeSubnet;
        protected internal MetroFramework.Controls.MetroLabel metroLabel9;
        protected internal MetroFramework.Controls.MetroLabel metroLabel10;
        public NumericBoxEx nb_pollPeriod;
        protected internal MetroFramework.Controls.MetroLabel metroLabel2;
        protected internal MetroFramework.Controls.MetroLabel metroLabel13;
        protected internal MetroFramework.Controls.MetroLabel metroLabel12;
        protected internal MetroFramework.Controls.MetroLabel metroLabel11;
        public NumericBoxEx nb_devNode;
        public NumericBoxEx nb_devSubnet;
        public TransparentPanel p_extraParameters;
        public System.Windows.Forms.FlowLayoutPanel p_advanced;
        public System.Windows.Forms.Panel p_advancedNC;
        public System.Windows.Forms.Panel panel5;
        public MetroFramework.Controls.MetroButton b_editUNVT;
        public MetroFramework.Controls.MetroLabel label8;
        public MetroFramework.Controls.MetroLabel label3;
        public MetroFramework.Controls.MetroCheckBox cb_advancedConfig;
        protected internal MetroFramework.Controls.MetroLabel label25;
        protected internal MetroFramework.Controls.MetroLabel label24;
        private NumericBoxEx nb_devToAdd;
        public MetroFramework.Controls.MetroButton b_deleteDevice;
        public MetroFramework.Controls.MetroButton b_addDevice;
        public MetroFramework.Controls.MetroTextBox tb_domain;
        private System.Windows.Forms.Panel p_importXIF;
        protected internal MetroFramework.Controls.MetroButton b_importXIF;
        protected internal MetroFramework.Controls.MetroLabel metroLabel4;
    }
}
