namespace QuameTix {
    partial class frmMain {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.flp_startMenu = new System.Windows.Forms.FlowLayoutPanel();
            this.b_back = new System.Windows.Forms.Button();
            this.l_started = new MetroFramework.Controls.MetroLabel();
            this.p_moduleNews = new System.Windows.Forms.Panel();
            this.label32 = new MetroFramework.Controls.MetroLabel();
            this.link_news = new System.Windows.Forms.LinkLabel();
            this.p_moduleStart = new System.Windows.Forms.Panel();
            this.link_ImportUSB = new System.Windows.Forms.LinkLabel();
            this.label28 = new MetroFramework.Controls.MetroLabel();
            this.link_donwloadProject = new System.Windows.Forms.LinkLabel();
            this.link_NewProject = new System.Windows.Forms.LinkLabel();
            this.link_LoadProject = new System.Windows.Forms.LinkLabel();
            this.p_moduleRecent = new System.Windows.Forms.Panel();
            this.link_recent5 = new System.Windows.Forms.LinkLabel();
            this.link_recent4 = new System.Windows.Forms.LinkLabel();
            this.link_recent3 = new System.Windows.Forms.LinkLabel();
            this.link_recent2 = new System.Windows.Forms.LinkLabel();
            this.link_recent1 = new System.Windows.Forms.LinkLabel();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.p_moduleImport = new System.Windows.Forms.Panel();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.link_ImportV4 = new System.Windows.Forms.LinkLabel();
            this.b_wizardNext = new MetroFramework.Controls.MetroButton();
            this.p_news = new System.Windows.Forms.Panel();
            this.p_rssNews = new System.Windows.Forms.Panel();
            this.l_news = new MetroFramework.Controls.MetroLabel();
            this.wb_news = new System.Windows.Forms.WebBrowser();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.l_connected = new MetroFramework.Controls.MetroLabel();
            this.ms_generalMenu = new QuameTix.MyMenuStrip();
            this.lINKBOXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.projectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_newProject = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_load = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_save = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_saveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_projFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_openLogFldr = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_import = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_export = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_close = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.españolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rusoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.francesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alemanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polacoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_firmware = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.p_welcomePanel = new QuameTix.TransparentPanel();
            this.p_connected = new QuameTix.TransparentPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.l_timeClock = new MetroFramework.Controls.MetroLabel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.l_subExternalName = new MetroFramework.Controls.MetroLabel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.l_subInternalName = new MetroFramework.Controls.MetroLabel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.b_subConnect = new System.Windows.Forms.PictureBox();
            this.mpb_loadProject = new MetroFramework.Controls.MetroProgressBar();
            this.tt_common = new MetroFramework.Components.MetroToolTip();
            this.b_connect = new MetroFramework.Controls.MetroButton();
            this.b_disconnect = new MetroFramework.Controls.MetroButton();
            this.b_Check = new MetroFramework.Controls.MetroButton();
            this.b_insertMultipleRows = new MetroFramework.Controls.MetroButton();
            this.b_insertRow = new MetroFramework.Controls.MetroButton();
            this.b_deleteRow = new MetroFramework.Controls.MetroButton();
            this.b_Receive = new MetroFramework.Controls.MetroButton();
            this.tb_connectionPwd = new MetroFramework.Controls.MetroTextBox();
            this.tb_configName = new MetroFramework.Controls.MetroTextBox();
            this.tb_configPwd = new MetroFramework.Controls.MetroTextBox();
            this.tb_configGateway = new MetroFramework.Controls.MetroTextBox();
            this.tb_configNetMask = new MetroFramework.Controls.MetroTextBox();
            this.tb_configIP = new MetroFramework.Controls.MetroTextBox();
            this.cb_configDHCP = new MetroFramework.Controls.MetroCheckBox();
            this.tb_projectDescription = new MetroFramework.Controls.MetroTextBox();
            this.ct_mainControlTab = new QuameTix.CustomControlTabTop();
            this.tp_mainTab = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tb_projectName = new MetroFramework.Controls.MetroTextBox();
            this.tlp_connection = new System.Windows.Forms.TableLayoutPanel();
            this.rb_connectionUSB = new MetroFramework.Controls.MetroRadioButton();
            this.l_connectDevice = new MetroFramework.Controls.MetroLabel();
            this.b_refresh = new MetroFramework.Controls.MetroButton();
            this.tb_connectionDevice = new MetroFramework.Controls.MetroTextBox();
            this.rb_connectionIP = new MetroFramework.Controls.MetroRadioButton();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label29 = new MetroFramework.Controls.MetroLabel();
            this.dgv_deviceInfo = new System.Windows.Forms.DataGridView();
            this.ch_description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lb_devices = new QuameTix.FlickerFreeListBox();
            this.l_connectionPwd = new MetroFramework.Controls.MetroLabel();
            this.label27 = new MetroFramework.Controls.MetroLabel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.tp_configTab = new System.Windows.Forms.TabPage();
            this.ct_configControlTab = new QuameTix.CustomTabControlLeft();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.p_configGeneral = new System.Windows.Forms.Panel();
            this.p_internalExtra = new System.Windows.Forms.Panel();
            this.label36 = new MetroFramework.Controls.MetroLabel();
            this.b_internalExtraSummary = new MetroFramework.Controls.MetroButton();
            this.panel12 = new System.Windows.Forms.Panel();
            this.label34 = new MetroFramework.Controls.MetroLabel();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.b_internalExtra = new MetroFramework.Controls.MetroButton();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.p_conversions = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.b_configConversions = new MetroFramework.Controls.MetroButton();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.p_usbHost = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.label33 = new MetroFramework.Controls.MetroLabel();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.b_usbSettings = new MetroFramework.Controls.MetroButton();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.tb_compatibilityID = new MetroFramework.Controls.MetroTextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.l_configFactory = new MetroFramework.Controls.MetroLabel();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.cb_configLicense = new MetroFramework.Controls.MetroComboBox();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.b_configFactory = new MetroFramework.Controls.MetroButton();
            this.tb_compatibleDevice = new MetroFramework.Controls.MetroTextBox();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.cb_configEndianness = new System.Windows.Forms.CheckBox();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.tb_configTimeStamp = new MetroFramework.Controls.MetroTextBox();
            this.tb_configCompatibility = new MetroFramework.Controls.MetroTextBox();
            this.tb_configVersion = new MetroFramework.Controls.MetroTextBox();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.p_configInternal = new System.Windows.Forms.Panel();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.p_configExternal = new System.Windows.Forms.Panel();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.p_configExtra = new System.Windows.Forms.Panel();
            this.tp_signalsTab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.p_signals = new QuameTix.SignalsPanel();
            this.mps_loading = new MetroFramework.Controls.MetroProgressSpinner();
            this.dgv_signals = new System.Windows.Forms.DataGridView();
            this.fl_specific_controls = new System.Windows.Forms.FlowLayoutPanel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.l_signalsCounter = new MetroFramework.Controls.MetroLabel();
            this.fl_signals = new System.Windows.Forms.FlowLayoutPanel();
            this.n_rowsAdd = new NumericBoxEx();
            this.b_moveDown = new MetroFramework.Controls.MetroButton();
            this.b_moveUp = new MetroFramework.Controls.MetroButton();
            this.b_signalsFontSize = new System.Windows.Forms.PictureBox();
            this.b_export = new MetroFramework.Controls.MetroButton();
            this.b_import = new MetroFramework.Controls.MetroButton();
            this.b_signalsConfig = new MetroFramework.Controls.MetroButton();
            this.cb_signalsHideDisabled = new MetroFramework.Controls.MetroCheckBox();
            this.tp_uploadDownload = new System.Windows.Forms.TabPage();
            this.ct_sendReceiveTab = new QuameTix.CustomTabControlLeft();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel6 = new System.Windows.Forms.Panel();
            this.p_send = new System.Windows.Forms.Panel();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.rb_sendComplete = new MetroFramework.Controls.MetroRadioButton();
            this.rb_sendProject = new MetroFramework.Controls.MetroRadioButton();
            this.rb_sendXBL = new MetroFramework.Controls.MetroRadioButton();
            this.b_saveXBL = new MetroFramework.Controls.MetroButton();
            this.b_loadXBL = new MetroFramework.Controls.MetroButton();
            this.b_send = new MetroFramework.Controls.MetroButton();
            this.label23 = new MetroFramework.Controls.MetroLabel();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.p_receive = new System.Windows.Forms.Panel();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.rb_receiveXBL = new MetroFramework.Controls.MetroRadioButton();
            this.rb_receiveProject = new MetroFramework.Controls.MetroRadioButton();
            this.rb_receiveComplete = new MetroFramework.Controls.MetroRadioButton();
            this.panel7 = new System.Windows.Forms.Panel();
            this.p_status = new System.Windows.Forms.Panel();
            this.pb_checkSending = new System.Windows.Forms.PictureBox();
            this.pb_checkGeneration = new System.Windows.Forms.PictureBox();
            this.pb_checkProject = new System.Windows.Forms.PictureBox();
            this.pb_checkConnected = new System.Windows.Forms.PictureBox();
            this.l_checkSending = new MetroFramework.Controls.MetroLabel();
            this.l_bytesSent = new MetroFramework.Controls.MetroLabel();
            this.l_checkGeneration = new MetroFramework.Controls.MetroLabel();
            this.l_transfering = new MetroFramework.Controls.MetroLabel();
            this.l_checkProject = new MetroFramework.Controls.MetroLabel();
            this.l_checkConnected = new MetroFramework.Controls.MetroLabel();
            this.pb_transferXBL = new MetroFramework.Controls.MetroProgressBar();
            this.tp_diagnosticTab = new System.Windows.Forms.TabPage();
            this.p_diagnostic = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.pb_logoJalvirix = new System.Windows.Forms.PictureBox();
            this.p_welcomePanel2 = new QuameTix.TransparentPanel();
            this.b_shrink = new System.Windows.Forms.PictureBox();
            this.tt_signals = new MetroFramework.Components.MetroToolTip();
            this.t_clock = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.flp_startMenu.SuspendLayout();
            this.p_moduleNews.SuspendLayout();
            this.p_moduleStart.SuspendLayout();
            this.p_moduleRecent.SuspendLayout();
            this.p_moduleImport.SuspendLayout();
            this.p_news.SuspendLayout();
            this.ms_generalMenu.SuspendLayout();
            this.p_welcomePanel.SuspendLayout();
            this.p_connected.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.b_subConnect)).BeginInit();
            this.ct_mainControlTab.SuspendLayout();
            this.tp_mainTab.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tlp_connection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_deviceInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.tp_configTab.SuspendLayout();
            this.ct_configControlTab.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.p_configGeneral.SuspendLayout();
            this.p_internalExtra.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.p_conversions.SuspendLayout();
            this.p_usbHost.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tp_signalsTab.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.p_signals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_signals)).BeginInit();
            this.fl_specific_controls.SuspendLayout();
            this.fl_signals.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.n_rowsAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.b_signalsFontSize)).BeginInit();
            this.tp_uploadDownload.SuspendLayout();
            this.ct_sendReceiveTab.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.p_send.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.p_receive.SuspendLayout();
            this.p_status.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkSending)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkGeneration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkProject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkConnected)).BeginInit();
            this.tp_diagnosticTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_logoJalvirix)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.b_shrink)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerMain
            // 
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.splitContainerMain.Panel1.Controls.Add(this.flp_startMenu);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.AllowDrop = true;
            this.splitContainerMain.Panel2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.splitContainerMain.Panel2, "splitContainerMain.Panel2");
            this.splitContainerMain.Panel2.Controls.Add(this.b_wizardNext);
            this.splitContainerMain.Panel2.Controls.Add(this.p_news);
            this.splitContainerMain.Panel2.Controls.Add(this.wb_news);
            // 
            // flp_startMenu
            // 
            resources.ApplyResources(this.flp_startMenu, "flp_startMenu");
            this.flp_startMenu.Controls.Add(this.b_back);
            this.flp_startMenu.Controls.Add(this.l_started);
            this.flp_startMenu.Controls.Add(this.p_moduleNews);
            this.flp_startMenu.Controls.Add(this.p_moduleStart);
            this.flp_startMenu.Controls.Add(this.p_moduleRecent);
            this.flp_startMenu.Controls.Add(this.p_moduleImport);
            this.flp_startMenu.Name = "flp_startMenu";
            // 
            // b_back
            // 
            this.b_back.BackgroundImage = global::QuameTix.Properties.Resources.left;
            resources.ApplyResources(this.b_back, "b_back");
            this.b_back.FlatAppearance.BorderSize = 0;
            this.b_back.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.b_back.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.b_back.Name = "b_back";
            this.b_back.UseVisualStyleBackColor = true;
            this.b_back.Click += new System.EventHandler(this.b_back_Click);
            this.b_back.MouseEnter += new System.EventHandler(this.b_back_MouseEnter);
            this.b_back.MouseLeave += new System.EventHandler(this.b_back_MouseLeave);
            // 
            // l_started
            // 
            resources.ApplyResources(this.l_started, "l_started");
            this.l_started.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_started.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.l_started.ForeColor = System.Drawing.Color.DimGray;
            this.l_started.Name = "l_started";
            this.l_started.UseCustomBackColor = true;
            // 
            // p_moduleNews
            // 
            this.p_moduleNews.Controls.Add(this.label32);
            this.p_moduleNews.Controls.Add(this.link_news);
            resources.ApplyResources(this.p_moduleNews, "p_moduleNews");
            this.p_moduleNews.Name = "p_moduleNews";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label32.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label32.ForeColor = System.Drawing.Color.DimGray;
            this.label32.Name = "label32";
            this.label32.UseCustomBackColor = true;
            // 
            // link_news
            // 
            this.link_news.ActiveLinkColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.link_news, "link_news");
            this.link_news.LinkColor = System.Drawing.Color.DimGray;
            this.link_news.Name = "link_news";
            this.link_news.TabStop = true;
            this.link_news.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_news_LinkClicked);
            // 
            // p_moduleStart
            // 
            this.p_moduleStart.Controls.Add(this.link_ImportUSB);
            this.p_moduleStart.Controls.Add(this.label28);
            this.p_moduleStart.Controls.Add(this.link_donwloadProject);
            this.p_moduleStart.Controls.Add(this.link_NewProject);
            this.p_moduleStart.Controls.Add(this.link_LoadProject);
            resources.ApplyResources(this.p_moduleStart, "p_moduleStart");
            this.p_moduleStart.Name = "p_moduleStart";
            // 
            // link_ImportUSB
            // 
            this.link_ImportUSB.ActiveLinkColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.link_ImportUSB, "link_ImportUSB");
            this.link_ImportUSB.LinkColor = System.Drawing.Color.DimGray;
            this.link_ImportUSB.Name = "link_ImportUSB";
            this.link_ImportUSB.TabStop = true;
            this.link_ImportUSB.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_ImportUSB_LinkClicked);
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label28.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label28.ForeColor = System.Drawing.Color.DimGray;
            this.label28.Name = "label28";
            this.label28.UseCustomBackColor = true;
            // 
            // link_donwloadProject
            // 
            this.link_donwloadProject.ActiveLinkColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.link_donwloadProject, "link_donwloadProject");
            this.link_donwloadProject.LinkColor = System.Drawing.Color.DimGray;
            this.link_donwloadProject.Name = "link_donwloadProject";
            this.link_donwloadProject.TabStop = true;
            this.link_donwloadProject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_donwloadProject_LinkClicked);
            // 
            // link_NewProject
            // 
            this.link_NewProject.ActiveLinkColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.link_NewProject, "link_NewProject");
            this.link_NewProject.LinkColor = System.Drawing.Color.DimGray;
            this.link_NewProject.Name = "link_NewProject";
            this.link_NewProject.TabStop = true;
            this.link_NewProject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_NewProject_LinkClicked);
            // 
            // link_LoadProject
            // 
            this.link_LoadProject.ActiveLinkColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.link_LoadProject, "link_LoadProject");
            this.link_LoadProject.LinkColor = System.Drawing.Color.DimGray;
            this.link_LoadProject.Name = "link_LoadProject";
            this.link_LoadProject.TabStop = true;
            this.link_LoadProject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // p_moduleRecent
            // 
            this.p_moduleRecent.Controls.Add(this.link_recent5);
            this.p_moduleRecent.Controls.Add(this.link_recent4);
            this.p_moduleRecent.Controls.Add(this.link_recent3);
            this.p_moduleRecent.Controls.Add(this.link_recent2);
            this.p_moduleRecent.Controls.Add(this.link_recent1);
            this.p_moduleRecent.Controls.Add(this.label19);
            resources.ApplyResources(this.p_moduleRecent, "p_moduleRecent");
            this.p_moduleRecent.Name = "p_moduleRecent";
            // 
            // link_recent5
            // 
            this.link_recent5.ActiveLinkColor = System.Drawing.Color.Black;
            this.link_recent5.AutoEllipsis = true;
            resources.ApplyResources(this.link_recent5, "link_recent5");
            this.link_recent5.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.link_recent5.LinkColor = System.Drawing.Color.DimGray;
            this.link_recent5.Name = "link_recent5";
            this.link_recent5.TabStop = true;
            this.link_recent5.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_OpenRecent);
            // 
            // link_recent4
            // 
            this.link_recent4.ActiveLinkColor = System.Drawing.Color.Black;
            this.link_recent4.AutoEllipsis = true;
            resources.ApplyResources(this.link_recent4, "link_recent4");
            this.link_recent4.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.link_recent4.LinkColor = System.Drawing.Color.DimGray;
            this.link_recent4.Name = "link_recent4";
            this.link_recent4.TabStop = true;
            this.link_recent4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_OpenRecent);
            // 
            // link_recent3
            // 
            this.link_recent3.ActiveLinkColor = System.Drawing.Color.Black;
            this.link_recent3.AutoEllipsis = true;
            resources.ApplyResources(this.link_recent3, "link_recent3");
            this.link_recent3.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.link_recent3.LinkColor = System.Drawing.Color.DimGray;
            this.link_recent3.Name = "link_recent3";
            this.link_recent3.TabStop = true;
            this.link_recent3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_OpenRecent);
            // 
            // link_recent2
            // 
            this.link_recent2.ActiveLinkColor = System.Drawing.Color.Black;
            this.link_recent2.AutoEllipsis = true;
            resources.ApplyResources(this.link_recent2, "link_recent2");
            this.link_recent2.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.link_recent2.LinkColor = System.Drawing.Color.DimGray;
            this.link_recent2.Name = "link_recent2";
            this.link_recent2.TabStop = true;
            this.link_recent2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_OpenRecent);
            // 
            // link_recent1
            // 
            this.link_recent1.ActiveLinkColor = System.Drawing.Color.Black;
            this.link_recent1.AutoEllipsis = true;
            resources.ApplyResources(this.link_recent1, "link_recent1");
            this.link_recent1.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.link_recent1.LinkColor = System.Drawing.Color.DimGray;
            this.link_recent1.Name = "link_recent1";
            this.link_recent1.TabStop = true;
            this.link_recent1.VisitedLinkColor = System.Drawing.Color.DimGray;
            this.link_recent1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClicked_OpenRecent);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label19.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label19.ForeColor = System.Drawing.Color.DimGray;
            this.label19.Name = "label19";
            this.label19.UseCustomBackColor = true;
            // 
            // p_moduleImport
            // 
            this.p_moduleImport.Controls.Add(this.label31);
            this.p_moduleImport.Controls.Add(this.link_ImportV4);
            resources.ApplyResources(this.p_moduleImport, "p_moduleImport");
            this.p_moduleImport.Name = "p_moduleImport";
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label31.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label31.ForeColor = System.Drawing.Color.DimGray;
            this.label31.Name = "label31";
            this.label31.UseCustomBackColor = true;
            // 
            // link_ImportV4
            // 
            this.link_ImportV4.ActiveLinkColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.link_ImportV4, "link_ImportV4");
            this.link_ImportV4.LinkColor = System.Drawing.Color.DimGray;
            this.link_ImportV4.Name = "link_ImportV4";
            this.link_ImportV4.TabStop = true;
            this.link_ImportV4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_Import_LinkClicked);
            // 
            // b_wizardNext
            // 
            resources.ApplyResources(this.b_wizardNext, "b_wizardNext");
            this.b_wizardNext.Name = "b_wizardNext";
            this.b_wizardNext.UseSelectable = true;
            this.b_wizardNext.Click += new System.EventHandler(this.b_wizardNext_Click);
            // 
            // p_news
            // 
            resources.ApplyResources(this.p_news, "p_news");
            this.p_news.Controls.Add(this.p_rssNews);
            this.p_news.Controls.Add(this.l_news);
            this.p_news.Name = "p_news";
            // 
            // p_rssNews
            // 
            resources.ApplyResources(this.p_rssNews, "p_rssNews");
            this.p_rssNews.Name = "p_rssNews";
            // 
            // l_news
            // 
            resources.ApplyResources(this.l_news, "l_news");
            this.l_news.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_news.FontWeight = MetroFramework.MetroLabelWeight.Bold;
            this.l_news.ForeColor = System.Drawing.Color.DimGray;
            this.l_news.Name = "l_news";
            // 
            // wb_news
            // 
            resources.ApplyResources(this.wb_news, "wb_news");
            this.wb_news.Name = "wb_news";
            this.wb_news.ScriptErrorsSuppressed = true;
            this.wb_news.Url = new System.Uri(JalvirixServer.ServiceAddress, System.UriKind.Absolute);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // l_connected
            // 
            resources.ApplyResources(this.l_connected, "l_connected");
            this.l_connected.BackColor = System.Drawing.Color.Transparent;
            this.l_connected.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_connected.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_connected.ForeColor = System.Drawing.Color.White;
            this.l_connected.Name = "l_connected";
            this.l_connected.UseCustomBackColor = true;
            this.l_connected.UseCustomForeColor = true;
            // 
            // ms_generalMenu
            // 
            this.ms_generalMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(80)))), ((int)(((byte)(179)))));
            resources.ApplyResources(this.ms_generalMenu, "ms_generalMenu");
            this.ms_generalMenu.GripMargin = new System.Windows.Forms.Padding(2);
            this.ms_generalMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.ms_generalMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lINKBOXToolStripMenuItem,
            this.projectToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.ms_generalMenu.Name = "ms_generalMenu";
            // 
            // lINKBOXToolStripMenuItem
            // 
            resources.ApplyResources(this.lINKBOXToolStripMenuItem, "lINKBOXToolStripMenuItem");
            this.lINKBOXToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.lINKBOXToolStripMenuItem.Name = "lINKBOXToolStripMenuItem";
            this.lINKBOXToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.lINKBOXToolStripMenuItem.Click += new System.EventHandler(this.lINKBOXToolStripMenuItem_Click);
            // 
            // projectToolStripMenuItem
            // 
            this.projectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ts_newProject,
            this.ts_load,
            this.ts_save,
            this.ts_saveAs,
            this.ts_projFolder,
            this.ts_openLogFldr,
            this.ts_import,
            this.ts_export,
            this.ts_close});
            resources.ApplyResources(this.projectToolStripMenuItem, "projectToolStripMenuItem");
            this.projectToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.projectToolStripMenuItem.Name = "projectToolStripMenuItem";
            // 
            // ts_newProject
            // 
            this.ts_newProject.BackColor = System.Drawing.Color.White;
            this.ts_newProject.ForeColor = System.Drawing.Color.Black;
            this.ts_newProject.Name = "ts_newProject";
            resources.ApplyResources(this.ts_newProject, "ts_newProject");
            this.ts_newProject.Click += new System.EventHandler(this.ts_newProject_Click);
            // 
            // ts_load
            // 
            this.ts_load.BackColor = System.Drawing.Color.White;
            this.ts_load.ForeColor = System.Drawing.Color.Black;
            this.ts_load.Name = "ts_load";
            resources.ApplyResources(this.ts_load, "ts_load");
            this.ts_load.Click += new System.EventHandler(this.ts_load_Click);
            // 
            // ts_save
            // 
            this.ts_save.BackColor = System.Drawing.Color.White;
            this.ts_save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ts_save, "ts_save");
            this.ts_save.ForeColor = System.Drawing.Color.Black;
            this.ts_save.Name = "ts_save";
            this.ts_save.Click += new System.EventHandler(this.ts_save_Click);
            // 
            // ts_saveAs
            // 
            this.ts_saveAs.BackColor = System.Drawing.Color.White;
            this.ts_saveAs.ForeColor = System.Drawing.Color.Black;
            this.ts_saveAs.Name = "ts_saveAs";
            resources.ApplyResources(this.ts_saveAs, "ts_saveAs");
            this.ts_saveAs.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // ts_projFolder
            // 
            this.ts_projFolder.BackColor = System.Drawing.Color.White;
            this.ts_projFolder.ForeColor = System.Drawing.Color.Black;
            this.ts_projFolder.Name = "ts_projFolder";
            resources.ApplyResources(this.ts_projFolder, "ts_projFolder");
            this.ts_projFolder.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // ts_openLogFldr
            // 
            this.ts_openLogFldr.BackColor = System.Drawing.Color.White;
            this.ts_openLogFldr.Name = "ts_openLogFldr";
            resources.ApplyResources(this.ts_openLogFldr, "ts_openLogFldr");
            this.ts_openLogFldr.Click += new System.EventHandler(this.ts_openLogFldr_Click);
            // 
            // ts_import
            // 
            this.ts_import.BackColor = System.Drawing.Color.White;
            this.ts_import.Name = "ts_import";
            resources.ApplyResources(this.ts_import, "ts_import");
            this.ts_import.Click += new System.EventHandler(this.ts_import_Click);
            // 
            // ts_export
            // 
            this.ts_export.BackColor = System.Drawing.Color.White;
            this.ts_export.Name = "ts_export";
            resources.ApplyResources(this.ts_export, "ts_export");
            this.ts_export.Click += new System.EventHandler(this.ts_exportUSBHost_Click);
            // 
            // ts_close
            // 
            this.ts_close.BackColor = System.Drawing.Color.White;
            this.ts_close.Name = "ts_close";
            resources.ApplyResources(this.ts_close, "ts_close");
            this.ts_close.Click += new System.EventHandler(this.ts_close_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.languageToolStripMenuItem,
            this.ts_firmware});
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.españolToolStripMenuItem,
            this.chineseToolStripMenuItem,
            this.rusoToolStripMenuItem,
            this.francesToolStripMenuItem,
            this.alemanToolStripMenuItem,
            this.polacoToolStripMenuItem});
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            resources.ApplyResources(this.languageToolStripMenuItem, "languageToolStripMenuItem");
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // españolToolStripMenuItem
            // 
            this.españolToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.españolToolStripMenuItem.Name = "españolToolStripMenuItem";
            resources.ApplyResources(this.españolToolStripMenuItem, "españolToolStripMenuItem");
            this.españolToolStripMenuItem.Click += new System.EventHandler(this.españolToolStripMenuItem_Click);
            // 
            // chineseToolStripMenuItem
            // 
            this.chineseToolStripMenuItem.Name = "chineseToolStripMenuItem";
            resources.ApplyResources(this.chineseToolStripMenuItem, "chineseToolStripMenuItem");
            this.chineseToolStripMenuItem.Click += new System.EventHandler(this.chineseToolStripMenuItem_Click);
            // 
            // rusoToolStripMenuItem
            // 
            this.rusoToolStripMenuItem.Name = "rusoToolStripMenuItem";
            resources.ApplyResources(this.rusoToolStripMenuItem, "rusoToolStripMenuItem");
            this.rusoToolStripMenuItem.Click += new System.EventHandler(this.rusoToolStripMenuItem_Click);
            // 
            // francesToolStripMenuItem
            // 
            this.francesToolStripMenuItem.Name = "francesToolStripMenuItem";
            resources.ApplyResources(this.francesToolStripMenuItem, "francesToolStripMenuItem");
            this.francesToolStripMenuItem.Click += new System.EventHandler(this.francesToolStripMenuItem_Click);
            // 
            // alemanToolStripMenuItem
            // 
            this.alemanToolStripMenuItem.Name = "alemanToolStripMenuItem";
            resources.ApplyResources(this.alemanToolStripMenuItem, "alemanToolStripMenuItem");
            this.alemanToolStripMenuItem.Click += new System.EventHandler(this.alemanToolStripMenuItem_Click);
            // 
            // polacoToolStripMenuItem
            // 
            this.polacoToolStripMenuItem.Name = "polacoToolStripMenuItem";
            resources.ApplyResources(this.polacoToolStripMenuItem, "polacoToolStripMenuItem");
            this.polacoToolStripMenuItem.Click += new System.EventHandler(this.polacoToolStripMenuItem_Click);
            // 
            // ts_firmware
            // 
            this.ts_firmware.BackColor = System.Drawing.Color.White;
            this.ts_firmware.Name = "ts_firmware";
            resources.ApplyResources(this.ts_firmware, "ts_firmware");
            this.ts_firmware.Click += new System.EventHandler(this.firmwareToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            this.viewToolStripMenuItem.Click += new System.EventHandler(this.viewToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userGuideToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.checkForUpdatesToolStripMenuItem});
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.ForeColor = System.Drawing.Color.White;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            // 
            // userGuideToolStripMenuItem
            // 
            this.userGuideToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.userGuideToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.userGuideToolStripMenuItem.Name = "userGuideToolStripMenuItem";
            resources.ApplyResources(this.userGuideToolStripMenuItem, "userGuideToolStripMenuItem");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.aboutToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.checkForUpdatesToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            resources.ApplyResources(this.checkForUpdatesToolStripMenuItem, "checkForUpdatesToolStripMenuItem");
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // p_welcomePanel
            // 
            resources.ApplyResources(this.p_welcomePanel, "p_welcomePanel");
            this.p_welcomePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.p_welcomePanel.Controls.Add(this.splitContainerMain);
            this.p_welcomePanel.Name = "p_welcomePanel";
            // 
            // p_connected
            // 
            this.p_connected.BackColor = System.Drawing.Color.Brown;
            this.p_connected.Controls.Add(this.flowLayoutPanel1);
            this.p_connected.Controls.Add(this.splitter2);
            this.p_connected.Controls.Add(this.b_subConnect);
            this.p_connected.Controls.Add(this.l_connected);
            resources.ApplyResources(this.p_connected, "p_connected");
            this.p_connected.Name = "p_connected";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.l_timeClock);
            this.flowLayoutPanel1.Controls.Add(this.panel9);
            this.flowLayoutPanel1.Controls.Add(this.l_subExternalName);
            this.flowLayoutPanel1.Controls.Add(this.panel5);
            this.flowLayoutPanel1.Controls.Add(this.l_subInternalName);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // l_timeClock
            // 
            resources.ApplyResources(this.l_timeClock, "l_timeClock");
            this.l_timeClock.BackColor = System.Drawing.Color.Transparent;
            this.l_timeClock.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_timeClock.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_timeClock.ForeColor = System.Drawing.Color.White;
            this.l_timeClock.Name = "l_timeClock";
            this.l_timeClock.UseCustomBackColor = true;
            this.l_timeClock.UseCustomForeColor = true;
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // l_subExternalName
            // 
            resources.ApplyResources(this.l_subExternalName, "l_subExternalName");
            this.l_subExternalName.BackColor = System.Drawing.Color.Transparent;
            this.l_subExternalName.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_subExternalName.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_subExternalName.ForeColor = System.Drawing.Color.White;
            this.l_subExternalName.Name = "l_subExternalName";
            this.l_subExternalName.UseCustomBackColor = true;
            this.l_subExternalName.UseCustomForeColor = true;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // l_subInternalName
            // 
            resources.ApplyResources(this.l_subInternalName, "l_subInternalName");
            this.l_subInternalName.BackColor = System.Drawing.Color.Transparent;
            this.l_subInternalName.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_subInternalName.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_subInternalName.ForeColor = System.Drawing.Color.White;
            this.l_subInternalName.Name = "l_subInternalName";
            this.l_subInternalName.UseCustomBackColor = true;
            this.l_subInternalName.UseCustomForeColor = true;
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // b_subConnect
            // 
            this.b_subConnect.BackColor = System.Drawing.Color.Brown;
            this.b_subConnect.BackgroundImage = global::QuameTix.Properties.Resources.disabled_white;
            resources.ApplyResources(this.b_subConnect, "b_subConnect");
            this.b_subConnect.Name = "b_subConnect";
            this.b_subConnect.TabStop = false;
            this.b_subConnect.Click += new System.EventHandler(this.b_subConnect_Click);
            this.b_subConnect.MouseEnter += new System.EventHandler(this.b_subConnect_MouseEnter);
            this.b_subConnect.MouseLeave += new System.EventHandler(this.b_subConnect_MouseLeave);
            // 
            // mpb_loadProject
            // 
            resources.ApplyResources(this.mpb_loadProject, "mpb_loadProject");
            this.mpb_loadProject.Name = "mpb_loadProject";
            // 
            // tt_common
            // 
            this.tt_common.StyleManager = null;
            // 
            // b_connect
            // 
            this.b_connect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_connect.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_connect, "b_connect");
            this.b_connect.Name = "b_connect";
            this.b_connect.UseSelectable = true;
            this.b_connect.UseVisualStyleBackColor = false;
            this.b_connect.Click += new System.EventHandler(this.b_connect_Click);
            // 
            // b_disconnect
            // 
            this.b_disconnect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.b_disconnect, "b_disconnect");
            this.b_disconnect.ForeColor = System.Drawing.Color.DimGray;
            this.b_disconnect.Name = "b_disconnect";
            this.b_disconnect.UseSelectable = true;
            this.b_disconnect.UseVisualStyleBackColor = false;
            this.b_disconnect.Click += new System.EventHandler(this.b_disconnect_Click);
            // 
            // b_Check
            // 
            resources.ApplyResources(this.b_Check, "b_Check");
            this.b_Check.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_Check.ForeColor = System.Drawing.Color.DimGray;
            this.b_Check.Name = "b_Check";
            this.b_Check.UseSelectable = true;
            this.b_Check.UseVisualStyleBackColor = false;
            this.b_Check.Click += new System.EventHandler(this.b_Check_Click);
            // 
            // b_insertMultipleRows
            // 
            resources.ApplyResources(this.b_insertMultipleRows, "b_insertMultipleRows");
            this.b_insertMultipleRows.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_insertMultipleRows.ForeColor = System.Drawing.Color.DimGray;
            this.b_insertMultipleRows.Name = "b_insertMultipleRows";
            this.b_insertMultipleRows.UseSelectable = true;
            this.b_insertMultipleRows.UseVisualStyleBackColor = false;
            this.b_insertMultipleRows.Click += new System.EventHandler(this.b_insertMultipleRows_Click);
            // 
            // b_insertRow
            // 
            resources.ApplyResources(this.b_insertRow, "b_insertRow");
            this.b_insertRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_insertRow.ForeColor = System.Drawing.Color.DimGray;
            this.b_insertRow.Name = "b_insertRow";
            this.b_insertRow.UseSelectable = true;
            this.b_insertRow.UseVisualStyleBackColor = false;
            this.b_insertRow.Click += new System.EventHandler(this.b_insertRow_Click);
            // 
            // b_deleteRow
            // 
            resources.ApplyResources(this.b_deleteRow, "b_deleteRow");
            this.b_deleteRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_deleteRow.ForeColor = System.Drawing.Color.DimGray;
            this.b_deleteRow.Name = "b_deleteRow";
            this.b_deleteRow.UseSelectable = true;
            this.b_deleteRow.UseVisualStyleBackColor = false;
            this.b_deleteRow.Click += new System.EventHandler(this.b_deleteRow_Click);
            // 
            // b_Receive
            // 
            this.b_Receive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.b_Receive, "b_Receive");
            this.b_Receive.ForeColor = System.Drawing.Color.DimGray;
            this.b_Receive.Name = "b_Receive";
            this.b_Receive.UseSelectable = true;
            this.b_Receive.UseVisualStyleBackColor = false;
            this.b_Receive.Click += new System.EventHandler(this.b_receive_Click);
            // 
            // tb_connectionPwd
            // 
            this.tb_connectionPwd.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            ((System.Windows.Forms.ButtonBase)(this.tb_connectionPwd.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_connectionPwd.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_connectionPwd.CustomButton.Name = "";
            this.tb_connectionPwd.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_connectionPwd.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_connectionPwd.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_connectionPwd.CustomButton.UseSelectable = true;
            this.tb_connectionPwd.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_connectionPwd.ForeColor = System.Drawing.Color.DimGray;
            this.tb_connectionPwd.Lines = new string[0];
            resources.ApplyResources(this.tb_connectionPwd, "tb_connectionPwd");
            this.tb_connectionPwd.MaxLength = 32767;
            this.tb_connectionPwd.Name = "tb_connectionPwd";
            this.tb_connectionPwd.PasswordChar = '*';
            this.tb_connectionPwd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_connectionPwd.SelectedText = "";
            this.tb_connectionPwd.SelectionLength = 0;
            this.tb_connectionPwd.SelectionStart = 0;
            this.tb_connectionPwd.ShortcutsEnabled = true;
            this.tb_connectionPwd.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_connectionPwd.UseSelectable = true;
            this.tb_connectionPwd.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_connectionPwd.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_configName
            // 
            this.tb_configName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configName.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_configName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_configName.CustomButton.Name = "";
            this.tb_configName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_configName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_configName.CustomButton.UseSelectable = true;
            this.tb_configName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_configName.FontSize = MetroFramework.MetroTextBoxSize.Medium;
            this.tb_configName.FontWeight = MetroFramework.MetroTextBoxWeight.Light;
            this.tb_configName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configName.Lines = new string[0];
            resources.ApplyResources(this.tb_configName, "tb_configName");
            this.tb_configName.MaxLength = MAX_LENGHT_CAPTION;
            this.tb_configName.Name = "tb_configName";
            this.tb_configName.PasswordChar = '\0';
            this.tb_configName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configName.SelectedText = "";
            this.tb_configName.SelectionLength = 0;
            this.tb_configName.SelectionStart = 0;
            this.tb_configName.ShortcutsEnabled = true;
            this.tb_configName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configName.UseSelectable = true;
            this.tb_configName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_configName.TabStopChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configName.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_configName_Validating);
            // 
            // tb_configPwd
            // 
            this.tb_configPwd.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configPwd.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_configPwd.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_configPwd.CustomButton.Name = "";
            this.tb_configPwd.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_configPwd.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configPwd.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_configPwd.CustomButton.UseSelectable = true;
            this.tb_configPwd.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_configPwd.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configPwd.Lines = new string[0];
            resources.ApplyResources(this.tb_configPwd, "tb_configPwd");
            this.tb_configPwd.MaxLength = 8;
            this.tb_configPwd.Name = "tb_configPwd";
            this.tb_configPwd.PasswordChar = '\0';
            this.tb_configPwd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configPwd.SelectedText = "";
            this.tb_configPwd.SelectionLength = 0;
            this.tb_configPwd.SelectionStart = 0;
            this.tb_configPwd.ShortcutsEnabled = true;
            this.tb_configPwd.Style = MetroFramework.MetroColorStyle.Red;
            this.tb_configPwd.UseSelectable = true;
            this.tb_configPwd.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configPwd.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_configPwd.TabStopChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configPwd.TextChanged += new System.EventHandler(this.tb_configPwd_TextChanged);
            // 
            // tb_configGateway
            // 
            this.tb_configGateway.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image3")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configGateway.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
            this.tb_configGateway.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
            this.tb_configGateway.CustomButton.Name = "";
            this.tb_configGateway.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
            this.tb_configGateway.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configGateway.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
            this.tb_configGateway.CustomButton.UseSelectable = true;
            this.tb_configGateway.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible3")));
            this.tb_configGateway.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configGateway.Lines = new string[0];
            resources.ApplyResources(this.tb_configGateway, "tb_configGateway");
            this.tb_configGateway.MaxLength = 32767;
            this.tb_configGateway.Name = "tb_configGateway";
            this.tb_configGateway.PasswordChar = '\0';
            this.tb_configGateway.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configGateway.SelectedText = "";
            this.tb_configGateway.SelectionLength = 0;
            this.tb_configGateway.SelectionStart = 0;
            this.tb_configGateway.ShortcutsEnabled = true;
            this.tb_configGateway.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configGateway.UseSelectable = true;
            this.tb_configGateway.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configGateway.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_configGateway.TabStopChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configGateway.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configGateway.Validating += new System.ComponentModel.CancelEventHandler(this.tb_configGateway_Validating);
            // 
            // tb_configNetMask
            // 
            this.tb_configNetMask.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image4")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configNetMask.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode4")));
            this.tb_configNetMask.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location4")));
            this.tb_configNetMask.CustomButton.Name = "";
            this.tb_configNetMask.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size4")));
            this.tb_configNetMask.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configNetMask.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex4")));
            this.tb_configNetMask.CustomButton.UseSelectable = true;
            this.tb_configNetMask.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible4")));
            this.tb_configNetMask.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configNetMask.Lines = new string[0];
            resources.ApplyResources(this.tb_configNetMask, "tb_configNetMask");
            this.tb_configNetMask.MaxLength = 32767;
            this.tb_configNetMask.Name = "tb_configNetMask";
            this.tb_configNetMask.PasswordChar = '\0';
            this.tb_configNetMask.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configNetMask.SelectedText = "";
            this.tb_configNetMask.SelectionLength = 0;
            this.tb_configNetMask.SelectionStart = 0;
            this.tb_configNetMask.ShortcutsEnabled = true;
            this.tb_configNetMask.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configNetMask.UseSelectable = true;
            this.tb_configNetMask.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configNetMask.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_configNetMask.TabStopChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configNetMask.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configNetMask.Validating += new System.ComponentModel.CancelEventHandler(this.tb_configNetMask_Validating);
            // 
            // tb_configIP
            // 
            this.tb_configIP.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image5")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configIP.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode5")));
            this.tb_configIP.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location5")));
            this.tb_configIP.CustomButton.Name = "";
            this.tb_configIP.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size5")));
            this.tb_configIP.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configIP.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex5")));
            this.tb_configIP.CustomButton.UseSelectable = true;
            this.tb_configIP.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible5")));
            this.tb_configIP.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configIP.Lines = new string[0];
            resources.ApplyResources(this.tb_configIP, "tb_configIP");
            this.tb_configIP.MaxLength = 32767;
            this.tb_configIP.Name = "tb_configIP";
            this.tb_configIP.PasswordChar = '\0';
            this.tb_configIP.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configIP.SelectedText = "";
            this.tb_configIP.SelectionLength = 0;
            this.tb_configIP.SelectionStart = 0;
            this.tb_configIP.ShortcutsEnabled = true;
            this.tb_configIP.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configIP.UseSelectable = true;
            this.tb_configIP.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configIP.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_configIP.TabStopChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configIP.TextChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_configIP.Validating += new System.ComponentModel.CancelEventHandler(this.tb_configIP_Validating);
            this.tb_configIP.Validated += new System.EventHandler(this.tb_configIP_Validated);
            // 
            // cb_configDHCP
            // 
            resources.ApplyResources(this.cb_configDHCP, "cb_configDHCP");
            this.cb_configDHCP.ForeColor = System.Drawing.Color.Black;
            this.cb_configDHCP.Name = "cb_configDHCP";
            this.cb_configDHCP.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_configDHCP.UseSelectable = true;
            this.cb_configDHCP.CheckedChanged += new System.EventHandler(this.cb_configDHCP_CheckedChanged);
            // 
            // tb_projectDescription
            // 
            this.tb_projectDescription.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image6")));
            ((System.Windows.Forms.ButtonBase)(this.tb_projectDescription.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode6")));
            this.tb_projectDescription.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location6")));
            this.tb_projectDescription.CustomButton.Name = "";
            this.tb_projectDescription.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size6")));
            this.tb_projectDescription.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_projectDescription.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex6")));
            this.tb_projectDescription.CustomButton.UseSelectable = true;
            this.tb_projectDescription.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible6")));
            this.tb_projectDescription.FontSize = MetroFramework.MetroTextBoxSize.Medium;
            this.tb_projectDescription.FontWeight = MetroFramework.MetroTextBoxWeight.Light;
            this.tb_projectDescription.ForeColor = System.Drawing.Color.DimGray;
            this.tb_projectDescription.Lines = new string[0];
            resources.ApplyResources(this.tb_projectDescription, "tb_projectDescription");
            this.tb_projectDescription.MaxLength = 128;
            this.tb_projectDescription.Multiline = true;
            this.tb_projectDescription.Name = "tb_projectDescription";
            this.tb_projectDescription.PasswordChar = '\0';
            this.tb_projectDescription.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_projectDescription.SelectedText = "";
            this.tb_projectDescription.SelectionLength = 0;
            this.tb_projectDescription.SelectionStart = 0;
            this.tb_projectDescription.ShortcutsEnabled = true;
            this.tb_projectDescription.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_projectDescription.UseSelectable = true;
            this.tb_projectDescription.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_projectDescription.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_projectDescription.TabStopChanged += new System.EventHandler(this.ControlTextChanged);
            this.tb_projectDescription.TextChanged += new System.EventHandler(this.ControlTextChanged);
            // 
            // ct_mainControlTab
            // 
            resources.ApplyResources(this.ct_mainControlTab, "ct_mainControlTab");
            this.ct_mainControlTab.Controls.Add(this.tp_mainTab);
            this.ct_mainControlTab.Controls.Add(this.tp_configTab);
            this.ct_mainControlTab.Controls.Add(this.tp_signalsTab);
            this.ct_mainControlTab.Controls.Add(this.tp_uploadDownload);
            this.ct_mainControlTab.Controls.Add(this.tp_diagnosticTab);
            this.ct_mainControlTab.Multiline = true;
            this.ct_mainControlTab.Name = "ct_mainControlTab";
            this.ct_mainControlTab.SelectedIndex = 0;
            this.ct_mainControlTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.ct_mainControlTab.SelectedIndexChanged += new System.EventHandler(this.ct_mainControlTab_SelectedIndexChange);
            this.ct_mainControlTab.MouseLeave += new System.EventHandler(this.customControlTabTop1_MouseLeave);
            this.ct_mainControlTab.MouseMove += new System.Windows.Forms.MouseEventHandler(this.customControlTabTop1_MouseEnter);
            // 
            // tp_mainTab
            // 
            this.tp_mainTab.AllowDrop = true;
            this.tp_mainTab.BackColor = System.Drawing.Color.White;
            this.tp_mainTab.Controls.Add(this.panel1);
            this.tp_mainTab.Controls.Add(this.pictureBox6);
            this.tp_mainTab.Controls.Add(this.pictureBox5);
            resources.ApplyResources(this.tp_mainTab, "tp_mainTab");
            this.tp_mainTab.Name = "tp_mainTab";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tb_projectName);
            this.panel1.Controls.Add(this.tlp_connection);
            this.panel1.Controls.Add(this.label27);
            this.panel1.Controls.Add(this.panel8);
            this.panel1.Name = "panel1";
            // 
            // tb_projectName
            // 
            this.tb_projectName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image7")));
            ((System.Windows.Forms.ButtonBase)(this.tb_projectName.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode7")));
            this.tb_projectName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location7")));
            this.tb_projectName.CustomButton.Name = "";
            this.tb_projectName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size7")));
            this.tb_projectName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_projectName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex7")));
            this.tb_projectName.CustomButton.UseSelectable = true;
            this.tb_projectName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible7")));
            this.tb_projectName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_projectName.Lines = new string[0];
            resources.ApplyResources(this.tb_projectName, "tb_projectName");
            this.tb_projectName.MaxLength = 32767;
            this.tb_projectName.Name = "tb_projectName";
            this.tb_projectName.PasswordChar = '\0';
            this.tb_projectName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_projectName.SelectedText = "";
            this.tb_projectName.SelectionLength = 0;
            this.tb_projectName.SelectionStart = 0;
            this.tb_projectName.ShortcutsEnabled = true;
            this.tb_projectName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_projectName.UseSelectable = true;
            this.tb_projectName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_projectName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tlp_connection
            // 
            resources.ApplyResources(this.tlp_connection, "tlp_connection");
            this.tlp_connection.Controls.Add(this.rb_connectionUSB, 1, 1);
            this.tlp_connection.Controls.Add(this.l_connectDevice, 0, 4);
            this.tlp_connection.Controls.Add(this.b_refresh, 1, 3);
            this.tlp_connection.Controls.Add(this.tb_connectionDevice, 1, 4);
            this.tlp_connection.Controls.Add(this.rb_connectionIP, 1, 0);
            this.tlp_connection.Controls.Add(this.label1, 0, 0);
            this.tlp_connection.Controls.Add(this.label29, 0, 2);
            this.tlp_connection.Controls.Add(this.dgv_deviceInfo, 2, 2);
            this.tlp_connection.Controls.Add(this.lb_devices, 1, 2);
            this.tlp_connection.Controls.Add(this.b_disconnect, 2, 4);
            this.tlp_connection.Controls.Add(this.b_connect, 3, 4);
            this.tlp_connection.Controls.Add(this.l_connectionPwd, 4, 4);
            this.tlp_connection.Controls.Add(this.tb_connectionPwd, 5, 4);
            this.tlp_connection.Name = "tlp_connection";
            // 
            // rb_connectionUSB
            // 
            resources.ApplyResources(this.rb_connectionUSB, "rb_connectionUSB");
            this.rb_connectionUSB.ForeColor = System.Drawing.Color.Black;
            this.rb_connectionUSB.Name = "rb_connectionUSB";
            this.rb_connectionUSB.UseSelectable = true;
            this.rb_connectionUSB.CheckedChanged += new System.EventHandler(this.rb_connectionUSB_CheckedChanged);
            // 
            // l_connectDevice
            // 
            resources.ApplyResources(this.l_connectDevice, "l_connectDevice");
            this.l_connectDevice.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_connectDevice.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_connectDevice.ForeColor = System.Drawing.Color.Black;
            this.l_connectDevice.Name = "l_connectDevice";
            // 
            // b_refresh
            // 
            this.b_refresh.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_refresh.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_refresh, "b_refresh");
            this.b_refresh.Name = "b_refresh";
            this.b_refresh.UseSelectable = true;
            this.b_refresh.UseVisualStyleBackColor = false;
            this.b_refresh.Click += new System.EventHandler(this.b_refresh_Click);
            // 
            // tb_connectionDevice
            // 
            this.tb_connectionDevice.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image8")));
            ((System.Windows.Forms.ButtonBase)(this.tb_connectionDevice.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode8")));
            this.tb_connectionDevice.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location8")));
            this.tb_connectionDevice.CustomButton.Name = "";
            this.tb_connectionDevice.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size8")));
            this.tb_connectionDevice.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_connectionDevice.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex8")));
            this.tb_connectionDevice.CustomButton.UseSelectable = true;
            this.tb_connectionDevice.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible8")));
            this.tb_connectionDevice.ForeColor = System.Drawing.Color.DimGray;
            this.tb_connectionDevice.Lines = new string[0];
            resources.ApplyResources(this.tb_connectionDevice, "tb_connectionDevice");
            this.tb_connectionDevice.MaxLength = 32767;
            this.tb_connectionDevice.Name = "tb_connectionDevice";
            this.tb_connectionDevice.PasswordChar = '\0';
            this.tb_connectionDevice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_connectionDevice.SelectedText = "";
            this.tb_connectionDevice.SelectionLength = 0;
            this.tb_connectionDevice.SelectionStart = 0;
            this.tb_connectionDevice.ShortcutsEnabled = true;
            this.tb_connectionDevice.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_connectionDevice.UseSelectable = true;
            this.tb_connectionDevice.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_connectionDevice.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_connectionDevice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tb_connectionDevice_KeyDown);
            // 
            // rb_connectionIP
            // 
            resources.ApplyResources(this.rb_connectionIP, "rb_connectionIP");
            this.rb_connectionIP.ForeColor = System.Drawing.Color.Black;
            this.rb_connectionIP.Name = "rb_connectionIP";
            this.rb_connectionIP.UseSelectable = true;
            this.rb_connectionIP.CheckedChanged += new System.EventHandler(this.rb_connectionIP_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label29.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label29.ForeColor = System.Drawing.Color.Black;
            this.label29.Name = "label29";
            // 
            // dgv_deviceInfo
            // 
            this.dgv_deviceInfo.AllowUserToAddRows = false;
            this.dgv_deviceInfo.AllowUserToResizeRows = false;
            this.dgv_deviceInfo.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.dgv_deviceInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_deviceInfo.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_deviceInfo.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            resources.ApplyResources(this.dgv_deviceInfo, "dgv_deviceInfo");
            this.dgv_deviceInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_deviceInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_description,
            this.ch_value});
            this.tlp_connection.SetColumnSpan(this.dgv_deviceInfo, 4);
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(100)))), ((int)(((byte)(200)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_deviceInfo.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_deviceInfo.EnableHeadersVisualStyles = false;
            this.dgv_deviceInfo.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_deviceInfo.Name = "dgv_deviceInfo";
            this.dgv_deviceInfo.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(170)))), ((int)(((byte)(173)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_deviceInfo.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_deviceInfo.RowHeadersVisible = false;
            this.dgv_deviceInfo.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_deviceInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            this.ch_description.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ch_description, "ch_description");
            this.ch_description.Name = "ch_description";
            this.ch_description.ReadOnly = true;
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Black;
            this.ch_value.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ch_value, "ch_value");
            this.ch_value.Name = "ch_value";
            this.ch_value.ReadOnly = true;
            // 
            // lb_devices
            // 
            this.lb_devices.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.lb_devices, "lb_devices");
            this.lb_devices.FormattingEnabled = true;
            this.lb_devices.Name = "lb_devices";
            this.lb_devices.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lb_devices_DrawItem);
            this.lb_devices.SelectedIndexChanged += new System.EventHandler(this.lb_devices_SelectedIndexChanged);
            // 
            // l_connectionPwd
            // 
            resources.ApplyResources(this.l_connectionPwd, "l_connectionPwd");
            this.l_connectionPwd.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_connectionPwd.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_connectionPwd.ForeColor = System.Drawing.Color.Black;
            this.l_connectionPwd.Name = "l_connectionPwd";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label27.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label27.ForeColor = System.Drawing.Color.DimGray;
            this.label27.Name = "label27";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox5
            // 
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // tp_configTab
            // 
            this.tp_configTab.BackColor = System.Drawing.Color.White;
            this.tp_configTab.Controls.Add(this.ct_configControlTab);
            resources.ApplyResources(this.tp_configTab, "tp_configTab");
            this.tp_configTab.Name = "tp_configTab";
            // 
            // ct_configControlTab
            // 
            resources.ApplyResources(this.ct_configControlTab, "ct_configControlTab");
            this.ct_configControlTab.Controls.Add(this.tabPage2);
            this.ct_configControlTab.Controls.Add(this.tabPage3);
            this.ct_configControlTab.Controls.Add(this.tabPage7);
            this.ct_configControlTab.Controls.Add(this.tabPage5);
            this.ct_configControlTab.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.ct_configControlTab.Multiline = true;
            this.ct_configControlTab.Name = "ct_configControlTab";
            this.ct_configControlTab.SelectedIndex = 0;
            this.ct_configControlTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.ct_configControlTab.SelectedIndexChanged += new System.EventHandler(this.ct_configControlTab_SelectedIndexChanged);
            this.ct_configControlTab.MouseLeave += new System.EventHandler(this.customTabControlLeft1_MouseLeave);
            this.ct_configControlTab.MouseMove += new System.Windows.Forms.MouseEventHandler(this.customTabControlLeft1_MouseEnter);
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.BackColor = System.Drawing.Color.White;
            this.tabPage2.Controls.Add(this.p_configGeneral);
            this.tabPage2.Name = "tabPage2";
            // 
            // p_configGeneral
            // 
            resources.ApplyResources(this.p_configGeneral, "p_configGeneral");
            this.p_configGeneral.Controls.Add(this.p_internalExtra);
            this.p_configGeneral.Controls.Add(this.flowLayoutPanel2);
            this.p_configGeneral.Controls.Add(this.label11);
            this.p_configGeneral.Controls.Add(this.tb_compatibilityID);
            this.p_configGeneral.Controls.Add(this.panel3);
            this.p_configGeneral.Controls.Add(this.panel2);
            this.p_configGeneral.Controls.Add(this.label21);
            this.p_configGeneral.Controls.Add(this.label20);
            this.p_configGeneral.Controls.Add(this.l_configFactory);
            this.p_configGeneral.Controls.Add(this.label16);
            this.p_configGeneral.Controls.Add(this.cb_configLicense);
            this.p_configGeneral.Controls.Add(this.label14);
            this.p_configGeneral.Controls.Add(this.b_configFactory);
            this.p_configGeneral.Controls.Add(this.tb_compatibleDevice);
            this.p_configGeneral.Controls.Add(this.tb_projectDescription);
            this.p_configGeneral.Controls.Add(this.label12);
            this.p_configGeneral.Controls.Add(this.tb_configPwd);
            this.p_configGeneral.Controls.Add(this.label13);
            this.p_configGeneral.Controls.Add(this.cb_configDHCP);
            this.p_configGeneral.Controls.Add(this.cb_configEndianness);
            this.p_configGeneral.Controls.Add(this.label10);
            this.p_configGeneral.Controls.Add(this.label9);
            this.p_configGeneral.Controls.Add(this.label4);
            this.p_configGeneral.Controls.Add(this.label8);
            this.p_configGeneral.Controls.Add(this.label7);
            this.p_configGeneral.Controls.Add(this.tb_configTimeStamp);
            this.p_configGeneral.Controls.Add(this.tb_configCompatibility);
            this.p_configGeneral.Controls.Add(this.tb_configVersion);
            this.p_configGeneral.Controls.Add(this.tb_configGateway);
            this.p_configGeneral.Controls.Add(this.tb_configNetMask);
            this.p_configGeneral.Controls.Add(this.tb_configIP);
            this.p_configGeneral.Controls.Add(this.label6);
            this.p_configGeneral.Controls.Add(this.label5);
            this.p_configGeneral.Controls.Add(this.tb_configName);
            this.p_configGeneral.Name = "p_configGeneral";
            // 
            // p_internalExtra
            // 
            this.p_internalExtra.Controls.Add(this.label36);
            this.p_internalExtra.Controls.Add(this.b_internalExtraSummary);
            this.p_internalExtra.Controls.Add(this.panel12);
            this.p_internalExtra.Controls.Add(this.label34);
            this.p_internalExtra.Controls.Add(this.label35);
            this.p_internalExtra.Controls.Add(this.b_internalExtra);
            resources.ApplyResources(this.p_internalExtra, "p_internalExtra");
            this.p_internalExtra.Name = "p_internalExtra";
            // 
            // label36
            // 
            resources.ApplyResources(this.label36, "label36");
            this.label36.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label36.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label36.ForeColor = System.Drawing.Color.Black;
            this.label36.Name = "label36";
            // 
            // b_internalExtraSummary
            // 
            this.b_internalExtraSummary.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_internalExtraSummary.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_internalExtraSummary, "b_internalExtraSummary");
            this.b_internalExtraSummary.Name = "b_internalExtraSummary";
            this.b_internalExtraSummary.UseSelectable = true;
            this.b_internalExtraSummary.UseVisualStyleBackColor = false;
            this.b_internalExtraSummary.Click += new System.EventHandler(this.b_internalExtraSummary_Click);
            // 
            // panel12
            // 
            this.panel12.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label34.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label34.ForeColor = System.Drawing.Color.Black;
            this.label34.Name = "label34";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label35.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label35.ForeColor = System.Drawing.Color.DimGray;
            this.label35.Name = "label35";
            // 
            // b_internalExtra
            // 
            this.b_internalExtra.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_internalExtra.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_internalExtra, "b_internalExtra");
            this.b_internalExtra.Name = "b_internalExtra";
            this.b_internalExtra.UseSelectable = true;
            this.b_internalExtra.UseVisualStyleBackColor = false;
            this.b_internalExtra.Click += new System.EventHandler(this.b_internalExtra_Click);
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this.p_conversions);
            this.flowLayoutPanel2.Controls.Add(this.p_usbHost);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // p_conversions
            // 
            this.p_conversions.Controls.Add(this.panel4);
            this.p_conversions.Controls.Add(this.label22);
            this.p_conversions.Controls.Add(this.b_configConversions);
            this.p_conversions.Controls.Add(this.label18);
            resources.ApplyResources(this.p_conversions, "p_conversions");
            this.p_conversions.Name = "p_conversions";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label22.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label22.ForeColor = System.Drawing.Color.DimGray;
            this.label22.Name = "label22";
            // 
            // b_configConversions
            // 
            this.b_configConversions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_configConversions.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_configConversions, "b_configConversions");
            this.b_configConversions.Name = "b_configConversions";
            this.b_configConversions.UseSelectable = true;
            this.b_configConversions.UseVisualStyleBackColor = false;
            this.b_configConversions.Click += new System.EventHandler(this.b_configConversions_Click);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label18.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // p_usbHost
            // 
            this.p_usbHost.Controls.Add(this.panel11);
            this.p_usbHost.Controls.Add(this.label33);
            this.p_usbHost.Controls.Add(this.label26);
            this.p_usbHost.Controls.Add(this.b_usbSettings);
            resources.ApplyResources(this.p_usbHost, "p_usbHost");
            this.p_usbHost.Name = "p_usbHost";
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label33.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label33.ForeColor = System.Drawing.Color.Black;
            this.label33.Name = "label33";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label26.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label26.ForeColor = System.Drawing.Color.DimGray;
            this.label26.Name = "label26";
            // 
            // b_usbSettings
            // 
            this.b_usbSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_usbSettings.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_usbSettings, "b_usbSettings");
            this.b_usbSettings.Name = "b_usbSettings";
            this.b_usbSettings.UseSelectable = true;
            this.b_usbSettings.UseVisualStyleBackColor = false;
            this.b_usbSettings.Click += new System.EventHandler(this.b_usbSettings_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Name = "label11";
            // 
            // tb_compatibilityID
            // 
            this.tb_compatibilityID.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image9")));
            ((System.Windows.Forms.ButtonBase)(this.tb_compatibilityID.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode9")));
            this.tb_compatibilityID.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location9")));
            this.tb_compatibilityID.CustomButton.Name = "";
            this.tb_compatibilityID.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size9")));
            this.tb_compatibilityID.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_compatibilityID.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex9")));
            this.tb_compatibilityID.CustomButton.UseSelectable = true;
            this.tb_compatibilityID.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible9")));
            this.tb_compatibilityID.ForeColor = System.Drawing.Color.DimGray;
            this.tb_compatibilityID.Lines = new string[0];
            resources.ApplyResources(this.tb_compatibilityID, "tb_compatibilityID");
            this.tb_compatibilityID.MaxLength = 32767;
            this.tb_compatibilityID.Name = "tb_compatibilityID";
            this.tb_compatibilityID.PasswordChar = '\0';
            this.tb_compatibilityID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_compatibilityID.SelectedText = "";
            this.tb_compatibilityID.SelectionLength = 0;
            this.tb_compatibilityID.SelectionStart = 0;
            this.tb_compatibilityID.ShortcutsEnabled = true;
            this.tb_compatibilityID.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_compatibilityID.UseSelectable = true;
            this.tb_compatibilityID.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_compatibilityID.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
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
            this.label21.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label21.ForeColor = System.Drawing.Color.DimGray;
            this.label21.Name = "label21";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label20.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label20.ForeColor = System.Drawing.Color.DimGray;
            this.label20.Name = "label20";
            this.label20.UseCustomBackColor = true;
            // 
            // l_configFactory
            // 
            resources.ApplyResources(this.l_configFactory, "l_configFactory");
            this.l_configFactory.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_configFactory.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_configFactory.ForeColor = System.Drawing.Color.Black;
            this.l_configFactory.Name = "l_configFactory";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label16.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // cb_configLicense
            // 
            this.cb_configLicense.DropDownWidth = 214;
            resources.ApplyResources(this.cb_configLicense, "cb_configLicense");
            this.cb_configLicense.FormattingEnabled = true;
            this.cb_configLicense.Items.AddRange(new object[] {
            resources.GetString("cb_configLicense.Items"),
            resources.GetString("cb_configLicense.Items1"),
            resources.GetString("cb_configLicense.Items2"),
            resources.GetString("cb_configLicense.Items3")});
            this.cb_configLicense.Name = "cb_configLicense";
            this.cb_configLicense.UseSelectable = true;
            this.cb_configLicense.SelectedIndexChanged += new System.EventHandler(this.cb_configLicense_SelectedIndexChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label14.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label14.ForeColor = System.Drawing.Color.DimGray;
            this.label14.Name = "label14";
            // 
            // b_configFactory
            // 
            this.b_configFactory.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_configFactory.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_configFactory, "b_configFactory");
            this.b_configFactory.Name = "b_configFactory";
            this.b_configFactory.UseSelectable = true;
            this.b_configFactory.UseVisualStyleBackColor = false;
            // 
            // tb_compatibleDevice
            // 
            this.tb_compatibleDevice.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image10")));
            ((System.Windows.Forms.ButtonBase)(this.tb_compatibleDevice.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode10")));
            this.tb_compatibleDevice.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location10")));
            this.tb_compatibleDevice.CustomButton.Name = "";
            this.tb_compatibleDevice.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size10")));
            this.tb_compatibleDevice.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_compatibleDevice.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex10")));
            this.tb_compatibleDevice.CustomButton.UseSelectable = true;
            this.tb_compatibleDevice.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible10")));
            this.tb_compatibleDevice.ForeColor = System.Drawing.Color.DimGray;
            this.tb_compatibleDevice.Lines = new string[0];
            resources.ApplyResources(this.tb_compatibleDevice, "tb_compatibleDevice");
            this.tb_compatibleDevice.MaxLength = 32767;
            this.tb_compatibleDevice.Name = "tb_compatibleDevice";
            this.tb_compatibleDevice.PasswordChar = '\0';
            this.tb_compatibleDevice.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_compatibleDevice.SelectedText = "";
            this.tb_compatibleDevice.SelectionLength = 0;
            this.tb_compatibleDevice.SelectionStart = 0;
            this.tb_compatibleDevice.ShortcutsEnabled = true;
            this.tb_compatibleDevice.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_compatibleDevice.UseSelectable = true;
            this.tb_compatibleDevice.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_compatibleDevice.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // cb_configEndianness
            // 
            resources.ApplyResources(this.cb_configEndianness, "cb_configEndianness");
            this.cb_configEndianness.ForeColor = System.Drawing.Color.DimGray;
            this.cb_configEndianness.Name = "cb_configEndianness";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.DimGray;
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.DimGray;
            this.label9.Name = "label9";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // tb_configTimeStamp
            // 
            this.tb_configTimeStamp.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image11")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configTimeStamp.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode11")));
            this.tb_configTimeStamp.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location11")));
            this.tb_configTimeStamp.CustomButton.Name = "";
            this.tb_configTimeStamp.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size11")));
            this.tb_configTimeStamp.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configTimeStamp.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex11")));
            this.tb_configTimeStamp.CustomButton.UseSelectable = true;
            this.tb_configTimeStamp.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible11")));
            this.tb_configTimeStamp.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configTimeStamp.Lines = new string[0];
            resources.ApplyResources(this.tb_configTimeStamp, "tb_configTimeStamp");
            this.tb_configTimeStamp.MaxLength = 32767;
            this.tb_configTimeStamp.Name = "tb_configTimeStamp";
            this.tb_configTimeStamp.PasswordChar = '\0';
            this.tb_configTimeStamp.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configTimeStamp.SelectedText = "";
            this.tb_configTimeStamp.SelectionLength = 0;
            this.tb_configTimeStamp.SelectionStart = 0;
            this.tb_configTimeStamp.ShortcutsEnabled = true;
            this.tb_configTimeStamp.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configTimeStamp.UseSelectable = true;
            this.tb_configTimeStamp.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configTimeStamp.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_configCompatibility
            // 
            this.tb_configCompatibility.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image12")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configCompatibility.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode12")));
            this.tb_configCompatibility.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location12")));
            this.tb_configCompatibility.CustomButton.Name = "";
            this.tb_configCompatibility.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size12")));
            this.tb_configCompatibility.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configCompatibility.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex12")));
            this.tb_configCompatibility.CustomButton.UseSelectable = true;
            this.tb_configCompatibility.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible12")));
            this.tb_configCompatibility.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configCompatibility.Lines = new string[0];
            resources.ApplyResources(this.tb_configCompatibility, "tb_configCompatibility");
            this.tb_configCompatibility.MaxLength = 32767;
            this.tb_configCompatibility.Name = "tb_configCompatibility";
            this.tb_configCompatibility.PasswordChar = '\0';
            this.tb_configCompatibility.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configCompatibility.SelectedText = "";
            this.tb_configCompatibility.SelectionLength = 0;
            this.tb_configCompatibility.SelectionStart = 0;
            this.tb_configCompatibility.ShortcutsEnabled = true;
            this.tb_configCompatibility.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configCompatibility.UseSelectable = true;
            this.tb_configCompatibility.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configCompatibility.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tb_configVersion
            // 
            this.tb_configVersion.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image13")));
            ((System.Windows.Forms.ButtonBase)(this.tb_configVersion.CustomButton)).ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode13")));
            this.tb_configVersion.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location13")));
            this.tb_configVersion.CustomButton.Name = "";
            this.tb_configVersion.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size13")));
            this.tb_configVersion.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_configVersion.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex13")));
            this.tb_configVersion.CustomButton.UseSelectable = true;
            this.tb_configVersion.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible13")));
            this.tb_configVersion.ForeColor = System.Drawing.Color.DimGray;
            this.tb_configVersion.Lines = new string[0];
            resources.ApplyResources(this.tb_configVersion, "tb_configVersion");
            this.tb_configVersion.MaxLength = 32767;
            this.tb_configVersion.Name = "tb_configVersion";
            this.tb_configVersion.PasswordChar = '\0';
            this.tb_configVersion.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_configVersion.SelectedText = "";
            this.tb_configVersion.SelectionLength = 0;
            this.tb_configVersion.SelectionStart = 0;
            this.tb_configVersion.ShortcutsEnabled = true;
            this.tb_configVersion.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_configVersion.UseSelectable = true;
            this.tb_configVersion.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_configVersion.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // tabPage3
            // 
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.BackColor = System.Drawing.Color.White;
            this.tabPage3.Controls.Add(this.p_configInternal);
            this.tabPage3.Name = "tabPage3";
            // 
            // p_configInternal
            // 
            resources.ApplyResources(this.p_configInternal, "p_configInternal");
            this.p_configInternal.ForeColor = System.Drawing.SystemColors.ControlText;
            this.p_configInternal.Name = "p_configInternal";
            // 
            // tabPage7
            // 
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.BackColor = System.Drawing.Color.White;
            this.tabPage7.Controls.Add(this.p_configExternal);
            this.tabPage7.Name = "tabPage7";
            // 
            // p_configExternal
            // 
            resources.ApplyResources(this.p_configExternal, "p_configExternal");
            this.p_configExternal.Name = "p_configExternal";
            // 
            // tabPage5
            // 
            this.tabPage5.BackColor = System.Drawing.Color.White;
            this.tabPage5.Controls.Add(this.p_configExtra);
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Name = "tabPage5";
            // 
            // p_configExtra
            // 
            resources.ApplyResources(this.p_configExtra, "p_configExtra");
            this.p_configExtra.Name = "p_configExtra";
            // 
            // tp_signalsTab
            // 
            this.tp_signalsTab.BackColor = System.Drawing.Color.White;
            this.tp_signalsTab.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.tp_signalsTab, "tp_signalsTab");
            this.tp_signalsTab.ForeColor = System.Drawing.Color.Black;
            this.tp_signalsTab.Name = "tp_signalsTab";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.p_signals, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.fl_specific_controls, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.fl_signals, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // p_signals
            // 
            resources.ApplyResources(this.p_signals, "p_signals");
            this.tableLayoutPanel1.SetColumnSpan(this.p_signals, 2);
            this.p_signals.Controls.Add(this.mps_loading);
            this.p_signals.Controls.Add(this.dgv_signals);
            this.p_signals.Name = "p_signals";
            // 
            // mps_loading
            // 
            resources.ApplyResources(this.mps_loading, "mps_loading");
            this.mps_loading.Maximum = 100;
            this.mps_loading.Name = "mps_loading";
            this.mps_loading.Speed = 5F;
            this.mps_loading.UseSelectable = true;
            this.mps_loading.Value = 50;
            // 
            // dgv_signals
            // 
            this.dgv_signals.AllowUserToAddRows = false;
            this.dgv_signals.AllowUserToResizeRows = false;
            this.dgv_signals.BackgroundColor = System.Drawing.Color.White;
            this.dgv_signals.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_signals.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_signals.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_signals.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dgv_signals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(80)))), ((int)(((byte)(179)))));
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_signals.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dgv_signals, "dgv_signals");
            this.dgv_signals.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_signals.EnableHeadersVisualStyles = false;
            this.dgv_signals.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_signals.Name = "dgv_signals";
            this.dgv_signals.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.HotTrack;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_signals.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgv_signals.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(80)))), ((int)(((byte)(179)))));
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.White;
            this.dgv_signals.RowsDefaultCellStyle = dataGridViewCellStyle8;
            this.dgv_signals.RowTemplate.DividerHeight = 1;
            this.dgv_signals.RowTemplate.Height = 25;
            this.dgv_signals.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_signals_CellContentClick);
            this.dgv_signals.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_signals_CellDoubleClick);
            this.dgv_signals.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_signals_CellEnter);
            this.dgv_signals.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_signals_CellMouseDown);
            this.dgv_signals.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_signals_CellMouseEnter);
            this.dgv_signals.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_signals_CellMouseLeave);
            this.dgv_signals.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgv_signals_CellPainting);
            this.dgv_signals.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_signals_CellValidating);
            this.dgv_signals.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgv_signals_ColumnWidthChanged);
            this.dgv_signals.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_signals_DataError);
            this.dgv_signals.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_signals_EditingControlShowing);
            this.dgv_signals.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_signals_Scroll);
            this.dgv_signals.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dgv_signals_SortCompare);
            this.dgv_signals.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgv_signals_UserDeletingRow);
            this.dgv_signals.Paint += new System.Windows.Forms.PaintEventHandler(this.dgv_signals_Paint);
            this.dgv_signals.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_signals_KeyDown);
            this.dgv_signals.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dgv_signals_MouseClick);
            this.dgv_signals.MouseLeave += new System.EventHandler(this.dgv_signals_MouseLeave);
            // 
            // fl_specific_controls
            // 
            resources.ApplyResources(this.fl_specific_controls, "fl_specific_controls");
            this.fl_specific_controls.BackColor = System.Drawing.Color.White;
            this.fl_specific_controls.Controls.Add(this.label3);
            this.fl_specific_controls.Controls.Add(this.l_signalsCounter);
            this.fl_specific_controls.Name = "fl_specific_controls";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // l_signalsCounter
            // 
            resources.ApplyResources(this.l_signalsCounter, "l_signalsCounter");
            this.l_signalsCounter.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_signalsCounter.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_signalsCounter.ForeColor = System.Drawing.Color.Black;
            this.l_signalsCounter.Name = "l_signalsCounter";
            // 
            // fl_signals
            // 
            resources.ApplyResources(this.fl_signals, "fl_signals");
            this.fl_signals.BackColor = System.Drawing.Color.White;
            this.fl_signals.Controls.Add(this.b_Check);
            this.fl_signals.Controls.Add(this.b_deleteRow);
            this.fl_signals.Controls.Add(this.n_rowsAdd);
            this.fl_signals.Controls.Add(this.b_insertMultipleRows);
            this.fl_signals.Controls.Add(this.b_moveDown);
            this.fl_signals.Controls.Add(this.b_moveUp);
            this.fl_signals.Controls.Add(this.b_signalsFontSize);
            this.fl_signals.Controls.Add(this.b_export);
            this.fl_signals.Controls.Add(this.b_import);
            this.fl_signals.Controls.Add(this.b_insertRow);
            this.fl_signals.Controls.Add(this.b_signalsConfig);
            this.fl_signals.Controls.Add(this.cb_signalsHideDisabled);
            this.fl_signals.Name = "fl_signals";
            // 
            // n_rowsAdd
            // 
            resources.ApplyResources(this.n_rowsAdd, "n_rowsAdd");
            this.n_rowsAdd.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.n_rowsAdd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.n_rowsAdd.Name = "n_rowsAdd";
            this.n_rowsAdd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // b_moveDown
            // 
            resources.ApplyResources(this.b_moveDown, "b_moveDown");
            this.b_moveDown.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_moveDown.ForeColor = System.Drawing.Color.DimGray;
            this.b_moveDown.Name = "b_moveDown";
            this.b_moveDown.UseSelectable = true;
            this.b_moveDown.UseVisualStyleBackColor = false;
            this.b_moveDown.Click += new System.EventHandler(this.b_moveDown_Click);
            // 
            // b_moveUp
            // 
            resources.ApplyResources(this.b_moveUp, "b_moveUp");
            this.b_moveUp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_moveUp.ForeColor = System.Drawing.Color.DimGray;
            this.b_moveUp.Name = "b_moveUp";
            this.b_moveUp.UseSelectable = true;
            this.b_moveUp.UseVisualStyleBackColor = false;
            this.b_moveUp.Click += new System.EventHandler(this.b_moveUp_Click);
            // 
            // b_signalsFontSize
            // 
            resources.ApplyResources(this.b_signalsFontSize, "b_signalsFontSize");
            this.b_signalsFontSize.BackgroundImage = global::QuameTix.Properties.Resources.fontSize;
            this.b_signalsFontSize.Name = "b_signalsFontSize";
            this.b_signalsFontSize.TabStop = false;
            this.b_signalsFontSize.Click += new System.EventHandler(this.b_signalsFontSize_Click);
            this.b_signalsFontSize.MouseEnter += new System.EventHandler(this.b_signalsFontSize_MouseEnter);
            this.b_signalsFontSize.MouseLeave += new System.EventHandler(this.b_signalsFontSize_MouseLeave);
            // 
            // b_export
            // 
            resources.ApplyResources(this.b_export, "b_export");
            this.b_export.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_export.ForeColor = System.Drawing.Color.DimGray;
            this.b_export.Name = "b_export";
            this.b_export.UseSelectable = true;
            this.b_export.UseVisualStyleBackColor = false;
            this.b_export.Click += new System.EventHandler(this.b_Export_Click);
            // 
            // b_import
            // 
            resources.ApplyResources(this.b_import, "b_import");
            this.b_import.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_import.ForeColor = System.Drawing.Color.DimGray;
            this.b_import.Name = "b_import";
            this.b_import.UseSelectable = true;
            this.b_import.UseVisualStyleBackColor = false;
            this.b_import.Click += new System.EventHandler(this.b_import_Click);
            // 
            // b_signalsConfig
            // 
            resources.ApplyResources(this.b_signalsConfig, "b_signalsConfig");
            this.b_signalsConfig.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_signalsConfig.ForeColor = System.Drawing.Color.DimGray;
            this.b_signalsConfig.Name = "b_signalsConfig";
            this.b_signalsConfig.UseSelectable = true;
            this.b_signalsConfig.UseVisualStyleBackColor = false;
            this.b_signalsConfig.Click += new System.EventHandler(this.b_signalsConfig_Click);
            // 
            // cb_signalsHideDisabled
            // 
            resources.ApplyResources(this.cb_signalsHideDisabled, "cb_signalsHideDisabled");
            this.cb_signalsHideDisabled.ForeColor = System.Drawing.Color.Black;
            this.cb_signalsHideDisabled.Name = "cb_signalsHideDisabled";
            this.cb_signalsHideDisabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_signalsHideDisabled.UseSelectable = true;
            this.cb_signalsHideDisabled.CheckedChanged += new System.EventHandler(this.cb_signalsHideDisabled_CheckedChanged);
            // 
            // tp_uploadDownload
            // 
            this.tp_uploadDownload.BackColor = System.Drawing.Color.White;
            this.tp_uploadDownload.Controls.Add(this.ct_sendReceiveTab);
            this.tp_uploadDownload.Controls.Add(this.p_status);
            resources.ApplyResources(this.tp_uploadDownload, "tp_uploadDownload");
            this.tp_uploadDownload.Name = "tp_uploadDownload";
            // 
            // ct_sendReceiveTab
            // 
            resources.ApplyResources(this.ct_sendReceiveTab, "ct_sendReceiveTab");
            this.ct_sendReceiveTab.Controls.Add(this.tabPage1);
            this.ct_sendReceiveTab.Controls.Add(this.tabPage4);
            this.ct_sendReceiveTab.Multiline = true;
            this.ct_sendReceiveTab.Name = "ct_sendReceiveTab";
            this.ct_sendReceiveTab.SelectedIndex = 0;
            this.ct_sendReceiveTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.ct_sendReceiveTab.SelectedIndexChanged += new System.EventHandler(this.ct_sendReceiveTab_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.White;
            this.tabPage1.Controls.Add(this.panel6);
            this.tabPage1.Controls.Add(this.p_send);
            this.tabPage1.Controls.Add(this.label23);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // p_send
            // 
            this.p_send.Controls.Add(this.label17);
            this.p_send.Controls.Add(this.rb_sendComplete);
            this.p_send.Controls.Add(this.rb_sendProject);
            this.p_send.Controls.Add(this.rb_sendXBL);
            this.p_send.Controls.Add(this.b_saveXBL);
            this.p_send.Controls.Add(this.b_loadXBL);
            this.p_send.Controls.Add(this.b_send);
            resources.ApplyResources(this.p_send, "p_send");
            this.p_send.Name = "p_send";
            // 
            // label17
            // 
            this.label17.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label17.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label17.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            this.label17.WrapToLine = true;
            // 
            // rb_sendComplete
            // 
            resources.ApplyResources(this.rb_sendComplete, "rb_sendComplete");
            this.rb_sendComplete.Checked = true;
            this.rb_sendComplete.Name = "rb_sendComplete";
            this.rb_sendComplete.TabStop = true;
            this.rb_sendComplete.UseSelectable = true;
            // 
            // rb_sendProject
            // 
            resources.ApplyResources(this.rb_sendProject, "rb_sendProject");
            this.rb_sendProject.Name = "rb_sendProject";
            this.rb_sendProject.UseSelectable = true;
            // 
            // rb_sendXBL
            // 
            resources.ApplyResources(this.rb_sendXBL, "rb_sendXBL");
            this.rb_sendXBL.Name = "rb_sendXBL";
            this.rb_sendXBL.UseSelectable = true;
            // 
            // b_saveXBL
            // 
            this.b_saveXBL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.b_saveXBL, "b_saveXBL");
            this.b_saveXBL.ForeColor = System.Drawing.Color.DimGray;
            this.b_saveXBL.Name = "b_saveXBL";
            this.b_saveXBL.UseSelectable = true;
            this.b_saveXBL.UseVisualStyleBackColor = false;
            this.b_saveXBL.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_loadXBL
            // 
            this.b_loadXBL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_loadXBL.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_loadXBL, "b_loadXBL");
            this.b_loadXBL.Name = "b_loadXBL";
            this.b_loadXBL.UseSelectable = true;
            this.b_loadXBL.UseVisualStyleBackColor = false;
            this.b_loadXBL.Click += new System.EventHandler(this.b_loadXBL_Click);
            // 
            // b_send
            // 
            this.b_send.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.b_send, "b_send");
            this.b_send.ForeColor = System.Drawing.Color.DimGray;
            this.b_send.Name = "b_send";
            this.b_send.UseSelectable = true;
            this.b_send.UseVisualStyleBackColor = false;
            this.b_send.Click += new System.EventHandler(this.b_send_Click);
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label23.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label23.ForeColor = System.Drawing.Color.DimGray;
            this.label23.Name = "label23";
            // 
            // tabPage4
            // 
            this.tabPage4.BackColor = System.Drawing.Color.White;
            this.tabPage4.Controls.Add(this.label15);
            this.tabPage4.Controls.Add(this.p_receive);
            this.tabPage4.Controls.Add(this.panel7);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label15.ForeColor = System.Drawing.Color.DimGray;
            this.label15.Name = "label15";
            // 
            // p_receive
            // 
            this.p_receive.Controls.Add(this.label24);
            this.p_receive.Controls.Add(this.b_Receive);
            this.p_receive.Controls.Add(this.rb_receiveXBL);
            this.p_receive.Controls.Add(this.rb_receiveProject);
            this.p_receive.Controls.Add(this.rb_receiveComplete);
            resources.ApplyResources(this.p_receive, "p_receive");
            this.p_receive.Name = "p_receive";
            // 
            // label24
            // 
            this.label24.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label24.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label24.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            this.label24.WrapToLine = true;
            // 
            // rb_receiveXBL
            // 
            resources.ApplyResources(this.rb_receiveXBL, "rb_receiveXBL");
            this.rb_receiveXBL.Name = "rb_receiveXBL";
            this.rb_receiveXBL.UseSelectable = true;
            // 
            // rb_receiveProject
            // 
            resources.ApplyResources(this.rb_receiveProject, "rb_receiveProject");
            this.rb_receiveProject.Name = "rb_receiveProject";
            this.rb_receiveProject.UseSelectable = true;
            // 
            // rb_receiveComplete
            // 
            resources.ApplyResources(this.rb_receiveComplete, "rb_receiveComplete");
            this.rb_receiveComplete.Checked = true;
            this.rb_receiveComplete.Name = "rb_receiveComplete";
            this.rb_receiveComplete.TabStop = true;
            this.rb_receiveComplete.UseSelectable = true;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // p_status
            // 
            this.p_status.Controls.Add(this.pb_checkSending);
            this.p_status.Controls.Add(this.pb_checkGeneration);
            this.p_status.Controls.Add(this.pb_checkProject);
            this.p_status.Controls.Add(this.pb_checkConnected);
            this.p_status.Controls.Add(this.l_checkSending);
            this.p_status.Controls.Add(this.l_bytesSent);
            this.p_status.Controls.Add(this.l_checkGeneration);
            this.p_status.Controls.Add(this.l_transfering);
            this.p_status.Controls.Add(this.l_checkProject);
            this.p_status.Controls.Add(this.l_checkConnected);
            this.p_status.Controls.Add(this.pb_transferXBL);
            resources.ApplyResources(this.p_status, "p_status");
            this.p_status.Name = "p_status";
            // 
            // pb_checkSending
            // 
            resources.ApplyResources(this.pb_checkSending, "pb_checkSending");
            this.pb_checkSending.Name = "pb_checkSending";
            this.pb_checkSending.TabStop = false;
            // 
            // pb_checkGeneration
            // 
            resources.ApplyResources(this.pb_checkGeneration, "pb_checkGeneration");
            this.pb_checkGeneration.Name = "pb_checkGeneration";
            this.pb_checkGeneration.TabStop = false;
            // 
            // pb_checkProject
            // 
            resources.ApplyResources(this.pb_checkProject, "pb_checkProject");
            this.pb_checkProject.Name = "pb_checkProject";
            this.pb_checkProject.TabStop = false;
            // 
            // pb_checkConnected
            // 
            resources.ApplyResources(this.pb_checkConnected, "pb_checkConnected");
            this.pb_checkConnected.Name = "pb_checkConnected";
            this.pb_checkConnected.TabStop = false;
            // 
            // l_checkSending
            // 
            resources.ApplyResources(this.l_checkSending, "l_checkSending");
            this.l_checkSending.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_checkSending.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_checkSending.ForeColor = System.Drawing.Color.Black;
            this.l_checkSending.Name = "l_checkSending";
            // 
            // l_bytesSent
            // 
            resources.ApplyResources(this.l_bytesSent, "l_bytesSent");
            this.l_bytesSent.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_bytesSent.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_bytesSent.ForeColor = System.Drawing.Color.Black;
            this.l_bytesSent.Name = "l_bytesSent";
            // 
            // l_checkGeneration
            // 
            resources.ApplyResources(this.l_checkGeneration, "l_checkGeneration");
            this.l_checkGeneration.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_checkGeneration.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_checkGeneration.ForeColor = System.Drawing.Color.Black;
            this.l_checkGeneration.Name = "l_checkGeneration";
            // 
            // l_transfering
            // 
            resources.ApplyResources(this.l_transfering, "l_transfering");
            this.l_transfering.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_transfering.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_transfering.ForeColor = System.Drawing.Color.Black;
            this.l_transfering.Name = "l_transfering";
            // 
            // l_checkProject
            // 
            resources.ApplyResources(this.l_checkProject, "l_checkProject");
            this.l_checkProject.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_checkProject.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_checkProject.ForeColor = System.Drawing.Color.Black;
            this.l_checkProject.Name = "l_checkProject";
            // 
            // l_checkConnected
            // 
            resources.ApplyResources(this.l_checkConnected, "l_checkConnected");
            this.l_checkConnected.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_checkConnected.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_checkConnected.ForeColor = System.Drawing.Color.Black;
            this.l_checkConnected.Name = "l_checkConnected";
            // 
            // pb_transferXBL
            // 
            resources.ApplyResources(this.pb_transferXBL, "pb_transferXBL");
            this.pb_transferXBL.Name = "pb_transferXBL";
            // 
            // tp_diagnosticTab
            // 
            this.tp_diagnosticTab.BackColor = System.Drawing.Color.White;
            this.tp_diagnosticTab.Controls.Add(this.p_diagnostic);
            resources.ApplyResources(this.tp_diagnosticTab, "tp_diagnosticTab");
            this.tp_diagnosticTab.Name = "tp_diagnosticTab";
            // 
            // p_diagnostic
            // 
            resources.ApplyResources(this.p_diagnostic, "p_diagnostic");
            this.p_diagnostic.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.p_diagnostic.Name = "p_diagnostic";
            // 
            // pb_logoJalvirix
            // 
            resources.ApplyResources(this.pb_logoJalvirix, "pb_logoJalvirix");
            this.pb_logoJalvirix.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pb_logoJalvirix.Name = "pb_logoJalvirix";
            this.pb_logoJalvirix.TabStop = false;
            // 
            // p_welcomePanel2
            // 
            resources.ApplyResources(this.p_welcomePanel2, "p_welcomePanel2");
            this.p_welcomePanel2.Name = "p_welcomePanel2";
            // 
            // b_shrink
            // 
            resources.ApplyResources(this.b_shrink, "b_shrink");
            this.b_shrink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(80)))), ((int)(((byte)(179)))));
            this.b_shrink.BackgroundImage = global::QuameTix.Properties.Resources.compress_up;
            this.b_shrink.Name = "b_shrink";
            this.b_shrink.TabStop = false;
            this.b_shrink.Click += new System.EventHandler(this.b_shrink_Click);
            this.b_shrink.MouseEnter += new System.EventHandler(this.b_shrink_MouseEnter);
            this.b_shrink.MouseLeave += new System.EventHandler(this.b_shrink_MouseLeave);
            // 
            // tt_signals
            // 
            this.tt_signals.StyleManager = null;
            // 
            // frmMain
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mpb_loadProject);
            this.Controls.Add(this.pb_logoJalvirix);
            this.Controls.Add(this.p_welcomePanel2);
            this.Controls.Add(this.b_shrink);
            this.Controls.Add(this.p_connected);
            this.Controls.Add(this.ms_generalMenu);
            this.Controls.Add(this.ct_mainControlTab);
            this.Controls.Add(this.p_welcomePanel);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.KeyPreview = true;
            this.MainMenuStrip = this.ms_generalMenu;
            this.Name = "frmMain";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onClose);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.flp_startMenu.ResumeLayout(false);
            this.flp_startMenu.PerformLayout();
            this.p_moduleNews.ResumeLayout(false);
            this.p_moduleNews.PerformLayout();
            this.p_moduleStart.ResumeLayout(false);
            this.p_moduleStart.PerformLayout();
            this.p_moduleRecent.ResumeLayout(false);
            this.p_moduleRecent.PerformLayout();
            this.p_moduleImport.ResumeLayout(false);
            this.p_moduleImport.PerformLayout();
            this.p_news.ResumeLayout(false);
            this.p_news.PerformLayout();
            this.ms_generalMenu.ResumeLayout(false);
            this.ms_generalMenu.PerformLayout();
            this.p_welcomePanel.ResumeLayout(false);
            this.p_connected.ResumeLayout(false);
            this.p_connected.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.b_subConnect)).EndInit();
            this.ct_mainControlTab.ResumeLayout(false);
            this.tp_mainTab.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tlp_connection.ResumeLayout(false);
            this.tlp_connection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_deviceInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.tp_configTab.ResumeLayout(false);
            this.ct_configControlTab.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.p_configGeneral.ResumeLayout(false);
            this.p_configGeneral.PerformLayout();
            this.p_internalExtra.ResumeLayout(false);
            this.p_internalExtra.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.p_conversions.ResumeLayout(false);
            this.p_conversions.PerformLayout();
            this.p_usbHost.ResumeLayout(false);
            this.p_usbHost.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tp_signalsTab.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.p_signals.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_signals)).EndInit();
            this.fl_specific_controls.ResumeLayout(false);
            this.fl_specific_controls.PerformLayout();
            this.fl_signals.ResumeLayout(false);
            this.fl_signals.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.n_rowsAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.b_signalsFontSize)).EndInit();
            this.tp_uploadDownload.ResumeLayout(false);
            this.ct_sendReceiveTab.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.p_send.ResumeLayout(false);
            this.p_send.PerformLayout();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            this.p_receive.ResumeLayout(false);
            this.p_receive.PerformLayout();
            this.p_status.ResumeLayout(false);
            this.p_status.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkSending)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkGeneration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkProject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_checkConnected)).EndInit();
            this.tp_diagnosticTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_logoJalvirix)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.b_shrink)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

}
