namespace QuameTix
{
	partial class frmDiscoverBacnet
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiscoverBacnet));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tt_discoverBACnet = new MetroFramework.Components.MetroToolTip();
			this.p_discover = new TransparentPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.b_cancel = new MetroFramework.Controls.MetroButton();
			this.b_save = new MetroFramework.Controls.MetroButton();
			this.rb_saveAdd = new MetroFramework.Controls.MetroRadioButton();
			this.rb_saveReplace = new MetroFramework.Controls.MetroRadioButton();
			this.b_advConfig = new MetroFramework.Controls.MetroButton();
			this.l_exploreStatus = new MetroFramework.Controls.MetroLabel();
			this.l_exploreMode = new MetroFramework.Controls.MetroLabel();
			this.b_discoverAll = new MetroFramework.Controls.MetroButton();
			this.metroLabel7 = new MetroFramework.Controls.MetroLabel();
			this.metroLabel4 = new MetroFramework.Controls.MetroLabel();
			this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
			this.p_deviceInfo = new System.Windows.Forms.Panel();
			this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
			this.b_devDiscover = new MetroFramework.Controls.MetroButton();
			this.tb_devVendor = new MetroFramework.Controls.MetroTextBox();
			this.l_foundBaudrates = new MetroFramework.Controls.MetroLabel();
			this.label16 = new MetroFramework.Controls.MetroLabel();
			this.tb_devName = new MetroFramework.Controls.MetroTextBox();
			this.l_scanInfo = new MetroFramework.Controls.MetroLabel();
			this.l_percentScan = new MetroFramework.Controls.MetroLabel();
			this.tb_devNetwork = new MetroFramework.Controls.MetroTextBox();
			this.tb_devInstance = new MetroFramework.Controls.MetroTextBox();
			this.label18 = new MetroFramework.Controls.MetroLabel();
			this.label8 = new MetroFramework.Controls.MetroLabel();
			this.pb_scan = new MetroFramework.Controls.MetroProgressBar();
			this.label7 = new MetroFramework.Controls.MetroLabel();
			this.dgv_bacObjects = new System.Windows.Forms.DataGridView();
			this.Column2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.l_channelTitle = new MetroFramework.Controls.MetroLabel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.b_scan = new MetroFramework.Controls.MetroButton();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label11 = new MetroFramework.Controls.MetroLabel();
			this.dgv_bacDevices = new System.Windows.Forms.DataGridView();
			this.dataGridViewTextBoxColumn6 = new DataGridViewCheckAndTextColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
			this.dataGridViewButtonColumn2 = new System.Windows.Forms.DataGridViewButtonColumn();
			this.dataGridViewButtonColumn3 = new System.Windows.Forms.DataGridViewButtonColumn();
			this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewButtonColumn4 = new System.Windows.Forms.DataGridViewButtonColumn();
			this.p_discover.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.p_deviceInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgv_bacObjects)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgv_bacDevices)).BeginInit();
			this.SuspendLayout();
			// 
			// tt_discoverBACnet
			// 
			this.tt_discoverBACnet.Style = MetroFramework.MetroColorStyle.Blue;
			this.tt_discoverBACnet.StyleManager = null;
			this.tt_discoverBACnet.Theme = MetroFramework.MetroThemeStyle.Light;
			// 
			// p_discover
			// 
			resources.ApplyResources(this.p_discover, "p_discover");
			this.p_discover.Controls.Add(this.flowLayoutPanel1);
			this.p_discover.Controls.Add(this.b_advConfig);
			this.p_discover.Controls.Add(this.l_exploreStatus);
			this.p_discover.Controls.Add(this.l_exploreMode);
			this.p_discover.Controls.Add(this.b_discoverAll);
			this.p_discover.Controls.Add(this.metroLabel7);
			this.p_discover.Controls.Add(this.metroLabel4);
			this.p_discover.Controls.Add(this.metroLabel3);
			this.p_discover.Controls.Add(this.p_deviceInfo);
			this.p_discover.Controls.Add(this.metroLabel1);
			this.p_discover.Controls.Add(this.panel6);
			this.p_discover.Controls.Add(this.l_channelTitle);
			this.p_discover.Controls.Add(this.panel4);
			this.p_discover.Controls.Add(this.b_scan);
			this.p_discover.Controls.Add(this.panel3);
			this.p_discover.Controls.Add(this.label11);
			this.p_discover.Controls.Add(this.dgv_bacDevices);
			this.p_discover.Name = "p_discover";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.b_cancel);
			this.flowLayoutPanel1.Controls.Add(this.b_save);
			this.flowLayoutPanel1.Controls.Add(this.rb_saveAdd);
			this.flowLayoutPanel1.Controls.Add(this.rb_saveReplace);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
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
			// rb_saveAdd
			// 
			resources.ApplyResources(this.rb_saveAdd, "rb_saveAdd");
			this.rb_saveAdd.ForeColor = System.Drawing.Color.Black;
			this.rb_saveAdd.Name = "rb_saveAdd";
			this.rb_saveAdd.Style = MetroFramework.MetroColorStyle.Teal;
			this.rb_saveAdd.UseSelectable = true;
			this.rb_saveAdd.CheckedChanged += new System.EventHandler(this.rb_saveAdd_CheckedChanged);
			// 
			// rb_saveReplace
			// 
			resources.ApplyResources(this.rb_saveReplace, "rb_saveReplace");
			this.rb_saveReplace.Checked = true;
			this.rb_saveReplace.ForeColor = System.Drawing.Color.Black;
			this.rb_saveReplace.Name = "rb_saveReplace";
			this.rb_saveReplace.Style = MetroFramework.MetroColorStyle.Teal;
			this.rb_saveReplace.TabStop = true;
			this.rb_saveReplace.UseSelectable = true;
			this.rb_saveReplace.CheckedChanged += new System.EventHandler(this.rb_saveReplace_CheckedChanged);
			// 
			// b_advConfig
			// 
			resources.ApplyResources(this.b_advConfig, "b_advConfig");
			this.b_advConfig.Name = "b_advConfig";
			this.b_advConfig.UseSelectable = true;
			this.b_advConfig.Click += new System.EventHandler(this.b_advConfig_Click);
			// 
			// l_exploreStatus
			// 
			resources.ApplyResources(this.l_exploreStatus, "l_exploreStatus");
			this.l_exploreStatus.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.l_exploreStatus.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.l_exploreStatus.ForeColor = System.Drawing.Color.Black;
			this.l_exploreStatus.Name = "l_exploreStatus";
			// 
			// l_exploreMode
			// 
			resources.ApplyResources(this.l_exploreMode, "l_exploreMode");
			this.l_exploreMode.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.l_exploreMode.FontWeight = MetroFramework.MetroLabelWeight.Bold;
			this.l_exploreMode.ForeColor = System.Drawing.Color.Black;
			this.l_exploreMode.Name = "l_exploreMode";
			// 
			// b_discoverAll
			// 
			resources.ApplyResources(this.b_discoverAll, "b_discoverAll");
			this.b_discoverAll.Name = "b_discoverAll";
			this.b_discoverAll.UseSelectable = true;
			this.b_discoverAll.Click += new System.EventHandler(this.b_discoverAll_Click);
			// 
			// metroLabel7
			// 
			resources.ApplyResources(this.metroLabel7, "metroLabel7");
			this.metroLabel7.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.metroLabel7.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.metroLabel7.ForeColor = System.Drawing.Color.Black;
			this.metroLabel7.Name = "metroLabel7";
			// 
			// metroLabel4
			// 
			resources.ApplyResources(this.metroLabel4, "metroLabel4");
			this.metroLabel4.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.metroLabel4.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.metroLabel4.ForeColor = System.Drawing.Color.Black;
			this.metroLabel4.Name = "metroLabel4";
			// 
			// metroLabel3
			// 
			resources.ApplyResources(this.metroLabel3, "metroLabel3");
			this.metroLabel3.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.metroLabel3.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.metroLabel3.ForeColor = System.Drawing.Color.Black;
			this.metroLabel3.Name = "metroLabel3";
			// 
			// p_deviceInfo
			// 
			resources.ApplyResources(this.p_deviceInfo, "p_deviceInfo");
			this.p_deviceInfo.Controls.Add(this.metroLabel2);
			this.p_deviceInfo.Controls.Add(this.b_devDiscover);
			this.p_deviceInfo.Controls.Add(this.tb_devVendor);
			this.p_deviceInfo.Controls.Add(this.l_foundBaudrates);
			this.p_deviceInfo.Controls.Add(this.label16);
			this.p_deviceInfo.Controls.Add(this.tb_devName);
			this.p_deviceInfo.Controls.Add(this.l_scanInfo);
			this.p_deviceInfo.Controls.Add(this.l_percentScan);
			this.p_deviceInfo.Controls.Add(this.tb_devNetwork);
			this.p_deviceInfo.Controls.Add(this.tb_devInstance);
			this.p_deviceInfo.Controls.Add(this.label18);
			this.p_deviceInfo.Controls.Add(this.label8);
			this.p_deviceInfo.Controls.Add(this.pb_scan);
			this.p_deviceInfo.Controls.Add(this.label7);
			this.p_deviceInfo.Controls.Add(this.dgv_bacObjects);
			this.p_deviceInfo.Name = "p_deviceInfo";
			// 
			// metroLabel2
			// 
			resources.ApplyResources(this.metroLabel2, "metroLabel2");
			this.metroLabel2.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.metroLabel2.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.metroLabel2.ForeColor = System.Drawing.Color.Black;
			this.metroLabel2.Name = "metroLabel2";
			// 
			// b_devDiscover
			// 
			resources.ApplyResources(this.b_devDiscover, "b_devDiscover");
			this.b_devDiscover.Name = "b_devDiscover";
			this.b_devDiscover.UseSelectable = true;
			this.b_devDiscover.Click += new System.EventHandler(this.b_devDiscover_Click);
			// 
			// tb_devVendor
			// 
			this.tb_devVendor.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
			this.tb_devVendor.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
			this.tb_devVendor.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
			this.tb_devVendor.CustomButton.Name = "";
			this.tb_devVendor.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
			this.tb_devVendor.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
			this.tb_devVendor.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
			this.tb_devVendor.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
			this.tb_devVendor.CustomButton.UseSelectable = true;
			this.tb_devVendor.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
			resources.ApplyResources(this.tb_devVendor, "tb_devVendor");
			this.tb_devVendor.ForeColor = System.Drawing.Color.DimGray;
			this.tb_devVendor.Lines = new string[0];
			this.tb_devVendor.MaxLength = 8;
			this.tb_devVendor.Name = "tb_devVendor";
			this.tb_devVendor.PasswordChar = '\0';
			this.tb_devVendor.ReadOnly = true;
			this.tb_devVendor.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.tb_devVendor.SelectedText = "";
			this.tb_devVendor.SelectionLength = 0;
			this.tb_devVendor.SelectionStart = 0;
			this.tb_devVendor.ShortcutsEnabled = true;
			this.tb_devVendor.Style = MetroFramework.MetroColorStyle.Teal;
			this.tb_devVendor.UseSelectable = true;
			this.tb_devVendor.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.tb_devVendor.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
			// 
			// l_foundBaudrates
			// 
			resources.ApplyResources(this.l_foundBaudrates, "l_foundBaudrates");
			this.l_foundBaudrates.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.l_foundBaudrates.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.l_foundBaudrates.ForeColor = System.Drawing.Color.Black;
			this.l_foundBaudrates.Name = "l_foundBaudrates";
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.label16.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.label16.ForeColor = System.Drawing.Color.Black;
			this.label16.Name = "label16";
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
			this.tb_devName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
			this.tb_devName.CustomButton.UseSelectable = true;
			this.tb_devName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
			resources.ApplyResources(this.tb_devName, "tb_devName");
			this.tb_devName.ForeColor = System.Drawing.Color.DimGray;
			this.tb_devName.Lines = new string[0];
			this.tb_devName.MaxLength = 8;
			this.tb_devName.Name = "tb_devName";
			this.tb_devName.PasswordChar = '\0';
			this.tb_devName.ReadOnly = true;
			this.tb_devName.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.tb_devName.SelectedText = "";
			this.tb_devName.SelectionLength = 0;
			this.tb_devName.SelectionStart = 0;
			this.tb_devName.ShortcutsEnabled = true;
			this.tb_devName.Style = MetroFramework.MetroColorStyle.Teal;
			this.tb_devName.UseSelectable = true;
			this.tb_devName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.tb_devName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
			// 
			// l_scanInfo
			// 
			resources.ApplyResources(this.l_scanInfo, "l_scanInfo");
			this.l_scanInfo.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.l_scanInfo.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.l_scanInfo.ForeColor = System.Drawing.Color.Black;
			this.l_scanInfo.Name = "l_scanInfo";
			// 
			// l_percentScan
			// 
			resources.ApplyResources(this.l_percentScan, "l_percentScan");
			this.l_percentScan.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.l_percentScan.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.l_percentScan.ForeColor = System.Drawing.Color.Black;
			this.l_percentScan.Name = "l_percentScan";
			// 
			// tb_devNetwork
			// 
			this.tb_devNetwork.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
			this.tb_devNetwork.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
			this.tb_devNetwork.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
			this.tb_devNetwork.CustomButton.Name = "";
			this.tb_devNetwork.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
			this.tb_devNetwork.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
			this.tb_devNetwork.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
			this.tb_devNetwork.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
			this.tb_devNetwork.CustomButton.UseSelectable = true;
			this.tb_devNetwork.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
			resources.ApplyResources(this.tb_devNetwork, "tb_devNetwork");
			this.tb_devNetwork.ForeColor = System.Drawing.Color.DimGray;
			this.tb_devNetwork.Lines = new string[0];
			this.tb_devNetwork.MaxLength = 8;
			this.tb_devNetwork.Name = "tb_devNetwork";
			this.tb_devNetwork.PasswordChar = '\0';
			this.tb_devNetwork.ReadOnly = true;
			this.tb_devNetwork.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.tb_devNetwork.SelectedText = "";
			this.tb_devNetwork.SelectionLength = 0;
			this.tb_devNetwork.SelectionStart = 0;
			this.tb_devNetwork.ShortcutsEnabled = true;
			this.tb_devNetwork.Style = MetroFramework.MetroColorStyle.Teal;
			this.tb_devNetwork.UseSelectable = true;
			this.tb_devNetwork.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.tb_devNetwork.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
			// 
			// tb_devInstance
			// 
			this.tb_devInstance.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image3")));
			this.tb_devInstance.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
			this.tb_devInstance.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
			this.tb_devInstance.CustomButton.Name = "";
			this.tb_devInstance.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
			this.tb_devInstance.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
			this.tb_devInstance.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
			this.tb_devInstance.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
			this.tb_devInstance.CustomButton.UseSelectable = true;
			this.tb_devInstance.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible3")));
			resources.ApplyResources(this.tb_devInstance, "tb_devInstance");
			this.tb_devInstance.ForeColor = System.Drawing.Color.DimGray;
			this.tb_devInstance.Lines = new string[0];
			this.tb_devInstance.MaxLength = 8;
			this.tb_devInstance.Name = "tb_devInstance";
			this.tb_devInstance.PasswordChar = '\0';
			this.tb_devInstance.ReadOnly = true;
			this.tb_devInstance.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.tb_devInstance.SelectedText = "";
			this.tb_devInstance.SelectionLength = 0;
			this.tb_devInstance.SelectionStart = 0;
			this.tb_devInstance.ShortcutsEnabled = true;
			this.tb_devInstance.Style = MetroFramework.MetroColorStyle.Teal;
			this.tb_devInstance.UseSelectable = true;
			this.tb_devInstance.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
			this.tb_devInstance.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
			// 
			// label18
			// 
			resources.ApplyResources(this.label18, "label18");
			this.label18.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.label18.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.label18.ForeColor = System.Drawing.Color.Black;
			this.label18.Name = "label18";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Name = "label8";
			// 
			// pb_scan
			// 
			resources.ApplyResources(this.pb_scan, "pb_scan");
			this.pb_scan.Name = "pb_scan";
			this.pb_scan.Style = MetroFramework.MetroColorStyle.Teal;
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.label7.ForeColor = System.Drawing.Color.Black;
			this.label7.Name = "label7";
			// 
			// dgv_bacObjects
			// 
			this.dgv_bacObjects.AllowUserToAddRows = false;
			this.dgv_bacObjects.AllowUserToDeleteRows = false;
			this.dgv_bacObjects.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgv_bacObjects, "dgv_bacObjects");
			this.dgv_bacObjects.BackgroundColor = System.Drawing.Color.White;
			this.dgv_bacObjects.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgv_bacObjects.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgv_bacObjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Column2,
			this.dataGridViewTextBoxColumn4,
			this.Column1,
			this.dataGridViewTextBoxColumn3});
			this.dgv_bacObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgv_bacObjects.EnableHeadersVisualStyles = false;
			this.dgv_bacObjects.GridColor = System.Drawing.SystemColors.ControlLight;
			this.dgv_bacObjects.Name = "dgv_bacObjects";
			this.dgv_bacObjects.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgv_bacObjects.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgv_bacObjects.RowHeadersVisible = false;
			this.dgv_bacObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			this.dgv_bacObjects.RowTemplate.Height = 25;
			this.dgv_bacObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgv_bacObjects.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_bacObjects_CellMouseDown);
			this.dgv_bacObjects.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_bacObjects_CurrentCellDirtyStateChanged);
			// 
			// Column2
			// 
			resources.ApplyResources(this.Column2, "Column2");
			this.Column2.Name = "Column2";
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.ReadOnly = true;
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
			// metroLabel1
			// 
			resources.ApplyResources(this.metroLabel1, "metroLabel1");
			this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
			this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.metroLabel1.ForeColor = System.Drawing.Color.Black;
			this.metroLabel1.Name = "metroLabel1";
			// 
			// panel6
			// 
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.BackColor = System.Drawing.Color.LightGray;
			this.panel6.Name = "panel6";
			// 
			// l_channelTitle
			// 
			resources.ApplyResources(this.l_channelTitle, "l_channelTitle");
			this.l_channelTitle.FontSize = MetroFramework.MetroLabelSize.Tall;
			this.l_channelTitle.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.l_channelTitle.ForeColor = System.Drawing.Color.DimGray;
			this.l_channelTitle.Name = "l_channelTitle";
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.BackColor = System.Drawing.Color.LightGray;
			this.panel4.Name = "panel4";
			// 
			// b_scan
			// 
			resources.ApplyResources(this.b_scan, "b_scan");
			this.b_scan.Name = "b_scan";
			this.b_scan.UseSelectable = true;
			this.b_scan.Click += new System.EventHandler(this.b_scan_Click);
			// 
			// panel3
			// 
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.BackColor = System.Drawing.Color.LightGray;
			this.panel3.Name = "panel3";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.FontSize = MetroFramework.MetroLabelSize.Tall;
			this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
			this.label11.ForeColor = System.Drawing.Color.DimGray;
			this.label11.Name = "label11";
			// 
			// dgv_bacDevices
			// 
			this.dgv_bacDevices.AllowUserToAddRows = false;
			this.dgv_bacDevices.AllowUserToDeleteRows = false;
			this.dgv_bacDevices.AllowUserToResizeColumns = false;
			this.dgv_bacDevices.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dgv_bacDevices, "dgv_bacDevices");
			this.dgv_bacDevices.BackgroundColor = System.Drawing.Color.White;
			this.dgv_bacDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgv_bacDevices.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgv_bacDevices.ColumnHeadersVisible = false;
			this.dgv_bacDevices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.dataGridViewTextBoxColumn6});
			this.dgv_bacDevices.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dgv_bacDevices.EnableHeadersVisualStyles = false;
			this.dgv_bacDevices.GridColor = System.Drawing.SystemColors.ControlLight;
			this.dgv_bacDevices.Name = "dgv_bacDevices";
			this.dgv_bacDevices.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgv_bacDevices.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgv_bacDevices.RowHeadersVisible = false;
			this.dgv_bacDevices.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			this.dgv_bacDevices.RowTemplate.Height = 25;
			this.dgv_bacDevices.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgv_bacDevices.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_bacDevices_CellMouseDown);
			this.dgv_bacDevices.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgv_bacDevices_CurrentCellDirtyStateChanged);
			this.dgv_bacDevices.SelectionChanged += new System.EventHandler(this.dgv_bacDevices_SelectionChanged);
			// 
			// dataGridViewTextBoxColumn6
			// 
			this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			dataGridViewCellStyle3.NullValue = false;
			dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle3;
			resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
			this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
			this.dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewTextBoxColumn2
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewButtonColumn1
			// 
			this.dataGridViewButtonColumn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
			this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
			this.dataGridViewButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			// 
			// dataGridViewButtonColumn2
			// 
			this.dataGridViewButtonColumn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.dataGridViewButtonColumn2, "dataGridViewButtonColumn2");
			this.dataGridViewButtonColumn2.Name = "dataGridViewButtonColumn2";
			// 
			// dataGridViewButtonColumn3
			// 
			this.dataGridViewButtonColumn3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.dataGridViewButtonColumn3, "dataGridViewButtonColumn3");
			this.dataGridViewButtonColumn3.Name = "dataGridViewButtonColumn3";
			// 
			// dataGridViewTextBoxColumn5
			// 
			this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
			this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
			this.dataGridViewTextBoxColumn5.ReadOnly = true;
			this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// dataGridViewButtonColumn4
			// 
			this.dataGridViewButtonColumn4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.dataGridViewButtonColumn4, "dataGridViewButtonColumn4");
			this.dataGridViewButtonColumn4.Name = "dataGridViewButtonColumn4";
			// 
			// frmDiscoverBacnet
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.p_discover);
			this.MinimizeBox = false;
			this.Name = "frmDiscoverBacnet";
			this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.frmDiscoverBacnet_Load);
			this.p_discover.ResumeLayout(false);
			this.p_discover.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.p_deviceInfo.ResumeLayout(false);
			this.p_deviceInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgv_bacObjects)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgv_bacDevices)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
		private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn2;
		private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn3;
		private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn4;
		private MetroFramework.Components.MetroToolTip tt_discoverBACnet;
		private MetroFramework.Controls.MetroButton b_save;
		private MetroFramework.Controls.MetroButton b_cancel;
		private MetroFramework.Controls.MetroLabel label11;
		private System.Windows.Forms.Panel panel3;
		private MetroFramework.Controls.MetroButton b_scan;
		private System.Windows.Forms.Panel panel4;
		private MetroFramework.Controls.MetroLabel l_channelTitle;
		private System.Windows.Forms.Panel panel6;
		private TransparentPanel p_discover;
		private MetroFramework.Controls.MetroLabel metroLabel1;
		private System.Windows.Forms.Panel p_deviceInfo;
		private MetroFramework.Controls.MetroLabel l_foundBaudrates;
		private MetroFramework.Controls.MetroLabel label16;
		private MetroFramework.Controls.MetroLabel label18;
		private MetroFramework.Controls.MetroLabel label8;
		private MetroFramework.Controls.MetroLabel label7;
		public System.Windows.Forms.DataGridView dgv_bacObjects;
		private MetroFramework.Controls.MetroTextBox tb_devName;
		private MetroFramework.Controls.MetroTextBox tb_devNetwork;
		private MetroFramework.Controls.MetroTextBox tb_devInstance;
		private MetroFramework.Controls.MetroTextBox tb_devVendor;
		private MetroFramework.Controls.MetroLabel metroLabel2;
		private MetroFramework.Controls.MetroButton b_devDiscover;
		private MetroFramework.Controls.MetroLabel metroLabel3;
		private MetroFramework.Controls.MetroLabel l_scanInfo;
		private MetroFramework.Controls.MetroLabel l_percentScan;
		private MetroFramework.Controls.MetroProgressBar pb_scan;
		private MetroFramework.Controls.MetroLabel metroLabel4;
		private MetroFramework.Controls.MetroLabel metroLabel7;
		private MetroFramework.Controls.MetroButton b_discoverAll;
		public System.Windows.Forms.DataGridView dgv_bacDevices;
		private System.Windows.Forms.DataGridViewCheckBoxColumn Column2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewCheckAndTextColumn dataGridViewTextBoxColumn6;
		private MetroFramework.Controls.MetroButton b_advConfig;
		private MetroFramework.Controls.MetroLabel l_exploreStatus;
		private MetroFramework.Controls.MetroLabel l_exploreMode;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		public MetroFramework.Controls.MetroRadioButton rb_saveAdd;
		public MetroFramework.Controls.MetroRadioButton rb_saveReplace;
	}
}
