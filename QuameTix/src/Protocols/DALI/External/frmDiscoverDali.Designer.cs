namespace QuameTix.Protocols.DALI.External
{
    partial class frmDiscoverDali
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiscoverDali));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tt_discoverDALI = new MetroFramework.Components.MetroToolTip();
            this.p_discover = new TransparentPanel();
            this.b_deleteAddrAll = new MetroFramework.Controls.MetroButton();
            this.b_addrAll = new MetroFramework.Controls.MetroButton();
            this.p_channel = new System.Windows.Forms.Panel();
            this.cb_channelSelector = new ComboBoxEx();
            this.label66 = new MetroFramework.Controls.MetroLabel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.l_channelTitle = new MetroFramework.Controls.MetroLabel();
            this.l_countScanned = new MetroFramework.Controls.MetroLabel();
            this.l_countECG = new MetroFramework.Controls.MetroLabel();
            this.cb_hideLinkECGs = new MetroFramework.Controls.MetroCheckBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.l_statusECG = new MetroFramework.Controls.MetroLabel();
            this.l_statusScan = new MetroFramework.Controls.MetroLabel();
            this.b_linkMulti = new MetroFramework.Controls.MetroButton();
            this.b_allECGON = new MetroFramework.Controls.MetroButton();
            this.b_allECGOFF = new MetroFramework.Controls.MetroButton();
            this.b_resetALLECG = new MetroFramework.Controls.MetroButton();
            this.b_resetECG = new MetroFramework.Controls.MetroButton();
            this.b_ECGStatus = new MetroFramework.Controls.MetroButton();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.b_sendECGConfig = new MetroFramework.Controls.MetroButton();
            this.b_getECGConfig = new MetroFramework.Controls.MetroButton();
            this.b_scan = new MetroFramework.Controls.MetroButton();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_chgAddress = new MetroFramework.Controls.MetroButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dgv_ecgList = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dgv_scanList = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.b_link = new MetroFramework.Controls.MetroButton();
            this.b_unlink = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewButtonColumn2 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewButtonColumn3 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn4 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.p_discover.SuspendLayout();
            this.p_channel.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_ecgList)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_scanList)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.b_deleteAddrAll);
            this.p_discover.Controls.Add(this.b_addrAll);
            this.p_discover.Controls.Add(this.p_channel);
            this.p_discover.Controls.Add(this.panel6);
            this.p_discover.Controls.Add(this.l_channelTitle);
            this.p_discover.Controls.Add(this.l_countScanned);
            this.p_discover.Controls.Add(this.l_countECG);
            this.p_discover.Controls.Add(this.cb_hideLinkECGs);
            this.p_discover.Controls.Add(this.panel5);
            this.p_discover.Controls.Add(this.l_statusECG);
            this.p_discover.Controls.Add(this.l_statusScan);
            this.p_discover.Controls.Add(this.b_linkMulti);
            this.p_discover.Controls.Add(this.b_allECGON);
            this.p_discover.Controls.Add(this.b_allECGOFF);
            this.p_discover.Controls.Add(this.b_resetALLECG);
            this.p_discover.Controls.Add(this.b_resetECG);
            this.p_discover.Controls.Add(this.b_ECGStatus);
            this.p_discover.Controls.Add(this.panel4);
            this.p_discover.Controls.Add(this.label3);
            this.p_discover.Controls.Add(this.b_sendECGConfig);
            this.p_discover.Controls.Add(this.b_getECGConfig);
            this.p_discover.Controls.Add(this.b_scan);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.panel3);
            this.p_discover.Controls.Add(this.label11);
            this.p_discover.Controls.Add(this.label1);
            this.p_discover.Controls.Add(this.b_chgAddress);
            this.p_discover.Controls.Add(this.panel1);
            this.p_discover.Controls.Add(this.panel2);
            this.p_discover.Controls.Add(this.b_link);
            this.p_discover.Controls.Add(this.b_unlink);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Name = "p_discover";
            // 
            // b_deleteAddrAll
            // 
            resources.ApplyResources(this.b_deleteAddrAll, "b_deleteAddrAll");
            this.b_deleteAddrAll.Name = "b_deleteAddrAll";
            this.b_deleteAddrAll.UseSelectable = true;
            this.b_deleteAddrAll.Enabled = false;
            this.b_deleteAddrAll.Click += new System.EventHandler(this.b_deleteAddrAll_Click);
            // 
            // b_addrAll
            // 
            resources.ApplyResources(this.b_addrAll, "b_addrAll");
            this.b_addrAll.Name = "b_addrAll";
            this.b_addrAll.UseSelectable = true;
            this.b_addrAll.Enabled = false;
            this.b_addrAll.Click += new System.EventHandler(this.b_addrAll_Click);
            // 
            // p_channel
            // 
            this.p_channel.Controls.Add(this.cb_channelSelector);
            this.p_channel.Controls.Add(this.label66);
            resources.ApplyResources(this.p_channel, "p_channel");
            this.p_channel.Name = "p_channel";
            // 
            // cb_channelSelector
            // 
            this.cb_channelSelector.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_channelSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_channelSelector, "cb_channelSelector");
            this.cb_channelSelector.FormattingEnabled = true;
            this.cb_channelSelector.Items.AddRange(new object[] {
            resources.GetString("cb_channelSelector.Items"),
            resources.GetString("cb_channelSelector.Items1")});
            this.cb_channelSelector.Name = "cb_channelSelector";
            this.cb_channelSelector.SelectedIndexChanged += new System.EventHandler(this.cb_channelSelector_SelectedIndexChanged);
            // 
            // label66
            // 
            resources.ApplyResources(this.label66, "label66");
            this.label66.ForeColor = System.Drawing.Color.Black;
            this.label66.Name = "label66";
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
            this.l_channelTitle.ForeColor = System.Drawing.Color.DimGray;
            this.l_channelTitle.Name = "l_channelTitle";
            // 
            // l_countScanned
            // 
            resources.ApplyResources(this.l_countScanned, "l_countScanned");
            this.l_countScanned.ForeColor = System.Drawing.Color.Black;
            this.l_countScanned.Name = "l_countScanned";
            // 
            // l_countECG
            // 
            resources.ApplyResources(this.l_countECG, "l_countECG");
            this.l_countECG.ForeColor = System.Drawing.Color.Black;
            this.l_countECG.Name = "l_countECG";
            // 
            // cb_hideLinkECGs
            // 
            resources.ApplyResources(this.cb_hideLinkECGs, "cb_hideLinkECGs");
            this.cb_hideLinkECGs.Name = "cb_hideLinkECGs";
            this.cb_hideLinkECGs.UseSelectable = true;
            this.cb_hideLinkECGs.CheckedChanged += new System.EventHandler(this.cb_showAllECG_CheckedChanged);
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            this.panel5.Name = "panel5";
            // 
            // l_statusECG
            // 
            resources.ApplyResources(this.l_statusECG, "l_statusECG");
            this.l_statusECG.ForeColor = System.Drawing.Color.Black;
            this.l_statusECG.Name = "l_statusECG";
            // 
            // l_statusScan
            // 
            resources.ApplyResources(this.l_statusScan, "l_statusScan");
            this.l_statusScan.ForeColor = System.Drawing.Color.Black;
            this.l_statusScan.Name = "l_statusScan";
            // 
            // b_linkMulti
            // 
            resources.ApplyResources(this.b_linkMulti, "b_linkMulti");
            this.b_linkMulti.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_linkMulti.ForeColor = System.Drawing.Color.DimGray;
            this.b_linkMulti.Name = "b_linkMulti";
            this.b_linkMulti.UseSelectable = true;
            this.b_linkMulti.Click += new System.EventHandler(this.b_linkMulti_Click);
            // 
            // b_allECGON
            // 
            resources.ApplyResources(this.b_allECGON, "b_allECGON");
            this.b_allECGON.Name = "b_allECGON";
            this.b_allECGON.UseSelectable = true;
            this.b_allECGON.Click += new System.EventHandler(this.b_allECGON_Click);
            // 
            // b_allECGOFF
            // 
            resources.ApplyResources(this.b_allECGOFF, "b_allECGOFF");
            this.b_allECGOFF.Name = "b_allECGOFF";
            this.b_allECGOFF.UseSelectable = true;
            this.b_allECGOFF.Click += new System.EventHandler(this.b_allECGOFF_Click);
            // 
            // b_resetALLECG
            // 
            resources.ApplyResources(this.b_resetALLECG, "b_resetALLECG");
            this.b_resetALLECG.Name = "b_resetALLECG";
            this.b_resetALLECG.UseSelectable = true;
            this.b_resetALLECG.Click += new System.EventHandler(this.b_resetALLECG_Click);
            // 
            // b_resetECG
            // 
            resources.ApplyResources(this.b_resetECG, "b_resetECG");
            this.b_resetECG.Name = "b_resetECG";
            this.b_resetECG.UseSelectable = true;
            this.b_resetECG.Click += new System.EventHandler(this.b_resetECG_Click);
            // 
            // b_ECGStatus
            // 
            resources.ApplyResources(this.b_ECGStatus, "b_ECGStatus");
            this.b_ECGStatus.Name = "b_ECGStatus";
            this.b_ECGStatus.UseSelectable = true;
            this.b_ECGStatus.Click += new System.EventHandler(this.b_ECGStatus_Click);
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Name = "panel4";
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // b_sendECGConfig
            // 
            resources.ApplyResources(this.b_sendECGConfig, "b_sendECGConfig");
            this.b_sendECGConfig.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_sendECGConfig.ForeColor = System.Drawing.Color.DimGray;
            this.b_sendECGConfig.Name = "b_sendECGConfig";
            this.b_sendECGConfig.UseSelectable = true;
            this.b_sendECGConfig.Click += new System.EventHandler(this.b_sendECGConfig_Click);
            // 
            // b_getECGConfig
            // 
            resources.ApplyResources(this.b_getECGConfig, "b_getECGConfig");
            this.b_getECGConfig.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_getECGConfig.ForeColor = System.Drawing.Color.DimGray;
            this.b_getECGConfig.Name = "b_getECGConfig";
            this.b_getECGConfig.UseSelectable = true;
            this.b_getECGConfig.Click += new System.EventHandler(this.b_getECGConfig_Click);
            // 
            // b_scan
            // 
            resources.ApplyResources(this.b_scan, "b_scan");
            this.b_scan.Name = "b_scan";
            this.b_scan.UseSelectable = true;
            this.b_scan.Click += new System.EventHandler(this.b_refresh_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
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
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Name = "label11";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // b_chgAddress
            // 
            resources.ApplyResources(this.b_chgAddress, "b_chgAddress");
            this.b_chgAddress.Name = "b_chgAddress";
            this.b_chgAddress.UseSelectable = true;
            this.b_chgAddress.Click += new System.EventHandler(this.b_chgAddress_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.FromArgb(114, 114, 114);
            this.panel1.Controls.Add(this.dgv_ecgList);
            this.panel1.Name = "panel1";
            // 
            // dgv_ecgList
            // 
            this.dgv_ecgList.AllowUserToAddRows = false;
            this.dgv_ecgList.AllowUserToDeleteRows = false;
            this.dgv_ecgList.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_ecgList, "dgv_ecgList");
            this.dgv_ecgList.BackgroundColor = System.Drawing.Color.White;
            this.dgv_ecgList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_ecgList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgv_ecgList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_ecgList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn9,
            this.Column4,
            this.Column5,
            this.Column1,
            this.Column2});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(0, 114, 124);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_ecgList.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_ecgList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_ecgList.EnableHeadersVisualStyles = false;
            this.dgv_ecgList.GridColor = System.Drawing.Color.LightGray;
            this.dgv_ecgList.Name = "dgv_ecgList";
            this.dgv_ecgList.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_ecgList.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_ecgList.RowHeadersVisible = false;
            this.dgv_ecgList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_ecgList.RowTemplate.Height = 25;
            this.dgv_ecgList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_ecgList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_ecgList_CellContentClick);
            this.dgv_ecgList.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_ecgList_CellValidating);
            this.dgv_ecgList.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgv_ecgList_RowStateChanged);
            this.dgv_ecgList.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_ecgList_Scroll);
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn9, "dataGridViewTextBoxColumn9");
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            this.dataGridViewTextBoxColumn9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column4
            // 
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // Column5
            // 
            resources.ApplyResources(this.Column5, "Column5");
            this.Column5.Name = "Column5";
            // 
            // Column1
            // 
            this.Column1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(114, 114, 114);
            this.panel2.Controls.Add(this.dgv_scanList);
            this.panel2.Name = "panel2";
            // 
            // dgv_scanList
            // 
            this.dgv_scanList.AllowUserToAddRows = false;
            this.dgv_scanList.AllowUserToDeleteRows = false;
            this.dgv_scanList.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_scanList, "dgv_scanList");
            this.dgv_scanList.BackgroundColor = System.Drawing.Color.White;
            this.dgv_scanList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_scanList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgv_scanList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_scanList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn6,
            this.Column6,
            this.dataGridViewTextBoxColumn7,
            this.Column3});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(17, 17, 17);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(0, 114, 124);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_scanList.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_scanList.EnableHeadersVisualStyles = false;
            this.dgv_scanList.GridColor = System.Drawing.Color.LightGray;
            this.dgv_scanList.Name = "dgv_scanList";
            this.dgv_scanList.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_scanList.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgv_scanList.RowHeadersVisible = false;
            this.dgv_scanList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_scanList.RowTemplate.Height = 25;
            this.dgv_scanList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_scanList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_scanList_CellContentClick);
            this.dgv_scanList.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_scanList_CellValidating);
            this.dgv_scanList.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.dgv_scanList_RowStateChanged);
            this.dgv_scanList.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_scanList_Scroll);
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column6
            // 
            resources.ApplyResources(this.Column6, "Column6");
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column3
            // 
            this.Column3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            // 
            // b_link
            // 
            resources.ApplyResources(this.b_link, "b_link");
            this.b_link.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_link.ForeColor = System.Drawing.Color.DimGray;
            this.b_link.Name = "b_link";
            this.b_link.UseSelectable = true;
            this.b_link.Click += new System.EventHandler(this.b_link_Click);
            // 
            // b_unlink
            // 
            resources.ApplyResources(this.b_unlink, "b_unlink");
            this.b_unlink.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_unlink.ForeColor = System.Drawing.Color.DimGray;
            this.b_unlink.Name = "b_unlink";
            this.b_unlink.UseSelectable = true;
            this.b_unlink.Click += new System.EventHandler(this.b_unlink_Click);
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
            // frmDiscoverDali
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_discover);
            this.MinimizeBox = false;
            this.Name = "frmDiscoverDALI";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDiscoverDALI_FormClosing);
            this.Load += new System.EventHandler(this.frmDiscoverDALI_Load);
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            this.p_channel.ResumeLayout(false);
            this.p_channel.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_ecgList)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_scanList)).EndInit();
            this.ResumeLayout(false);
        }

        private TransparentPanel p_discover;
        protected internal MetroFramework.Controls.MetroButton b_cancel;
        protected internal MetroFramework.Controls.MetroButton b_save;
        protected internal MetroFramework.Controls.MetroButton b_link;
        protected internal MetroFramework.Controls.MetroButton b_unlink;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroFramework.Controls.MetroLabel label1;
        protected internal MetroFramework.Controls.MetroButton b_chgAddress;
        protected internal System.Windows.Forms.Panel panel3;
        protected internal MetroFramework.Controls.MetroLabel label11;
        protected internal MetroFramework.Controls.MetroLabel label2;
        protected internal MetroFramework.Controls.MetroButton b_scan;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal MetroFramework.Controls.MetroLabel label3;
        protected internal MetroFramework.Controls.MetroButton b_sendECGConfig;
        protected internal MetroFramework.Controls.MetroButton b_getECGConfig;
        protected internal System.Windows.Forms.Panel panel4;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal MetroFramework.Controls.MetroButton b_ECGStatus;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn2;
        protected internal MetroFramework.Controls.MetroButton b_allECGON;
        protected internal MetroFramework.Controls.MetroButton b_allECGOFF;
        protected internal MetroFramework.Controls.MetroButton b_resetALLECG;
        protected internal MetroFramework.Controls.MetroButton b_resetECG;
        protected internal MetroFramework.Controls.MetroButton b_linkMulti;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn3;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn4;
        protected internal MetroFramework.Controls.MetroLabel l_statusECG;
        protected internal MetroFramework.Controls.MetroLabel l_statusScan;
        protected internal System.Windows.Forms.Panel panel5;
        protected internal MetroFramework.Components.MetroToolTip tt_discoverDALI;
        protected internal MetroFramework.Controls.MetroLabel l_countECG;
        protected internal MetroFramework.Controls.MetroCheckBox cb_hideLinkECGs;
        protected internal MetroFramework.Controls.MetroLabel l_countScanned;
        protected internal System.Windows.Forms.Panel panel6;
        protected internal MetroFramework.Controls.MetroLabel l_channelTitle;
        public ComboBoxEx cb_channelSelector;
        protected internal MetroFramework.Controls.MetroLabel label66;
        protected internal System.Windows.Forms.Panel p_channel;
        private MetroFramework.Controls.MetroButton b_addrAll;
        public System.Windows.Forms.DataGridView dgv_ecgList;
        public System.Windows.Forms.DataGridView dgv_scanList;
        private MetroFramework.Controls.MetroButton b_deleteAddrAll;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        protected internal System.Windows.Forms.DataGridViewButtonColumn Column3;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        protected internal System.Windows.Forms.DataGridViewButtonColumn Column4;
        protected internal System.Windows.Forms.DataGridViewButtonColumn Column5;
        protected internal System.Windows.Forms.DataGridViewButtonColumn Column1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
    }
}
