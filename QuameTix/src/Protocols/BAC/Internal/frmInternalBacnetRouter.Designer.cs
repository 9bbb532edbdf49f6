using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public class frmInternalBacnetRouter : System.Windows.Forms.Form
    {
        public event EventHandler UpdateInfo;

        public event EventHandler ShowObjectsInfo;

        private void frmInternalBacnetRouter_Load(object sender, EventArgs e)
        {
            var tot = new TabOrderManager(this);
            tot.SetTabOrder();

            SetOEMResources();
            SetCustomToolTips();

            //DoubleBuffered for dgv_bdt
            dgv_bdt.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(dgv_bdt, true, null);
        }

        public bool enabled_NC          = true;
        public bool enabled_stateManager = true;
        public bool enabled_calendars    = true;
        public bool enabled_schedules    = true;
        public bool enabled_trendLogs    = true;
        public bool enabled_length64Chars = true;

        public frmInternalBacnetRouter()
        {
            InitializeComponent();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void SetOEMResources()
        {
            dgv_bdt.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_bdt.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
        }

        private void SetCustomToolTips()
        {
            this.tt_internal.SetToolTip(this.tb_deviceName, Properties.Resources.tooltip_tb_deviceName);
            this.tt_internal.SetToolTip(this.tb_devInstance, Properties.Resources.tooltip_tb_devInstance);
            this.tt_internal.SetToolTip(this.tb_pwd, Properties.Resources.tooltip_tb_pwd);
            this.tt_internal.SetToolTip(this.nb_udpPort, Properties.Resources.tooltip_tb_udpPort);
            this.tt_internal.SetToolTip(this.cb_networkRole, Properties.Resources.tooltip_cb_networkRole);

            this.tt_internal.SetToolTip(this.nb_maxMasters, Properties.Resources.tooltip_tb_maxMasters);
            this.tt_internal.SetToolTip(this.nb_maxFrames, Properties.Resources.tooltip_tb_maxInfoFrames);
            this.tt_internal.SetToolTip(this.cb_baudrate, Properties.Resources.tooltip_cb_baudrate);
            this.tt_internal.SetToolTip(this.nb_macAddress, Properties.Resources.tooltip_tb_mac);
            this.tt_internal.SetToolTip(this.nb_mstpNetNumber, Properties.Resources.tooltip_bacrouter_nb_netnumber);            

            tt_internal.ShowAlways = true;
        }

        private SelroTor.V6CommObject _mComm;
        internal void InitializeComms(SelroTor.V6CommObject mComm)
        {
            _mComm = mComm;
        }

        private void control_Leave(object sender, EventArgs e)
        {
            // Mono validates the BDT grid on close before it takes the value still being edited:
            // the edit is ended (its cell checked) first, as the DALI tables do before they are read.
            if (sender == dgv_bdt) dgv_bdt.EndEdit();
            UpdateInfo(sender, e);
        }

        private void tb_devInstance_Validating(object sender, CancelEventArgs e)
        {
            int flag;
            if (!Int32.TryParse(((MetroFramework.Controls.MetroTextBox)sender).Text, out flag))
            {
                MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_validNumber, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            else if (flag < 0 || flag > 4194302)
            {
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_rangeBacInstance, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private void cb_networkRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Foreign device registration
            if (this.cb_networkRole.SelectedIndex == 0)
            {
                this.dgv_bdt.Visible = false;
            }
            //BBMD
            else if (this.cb_networkRole.SelectedIndex == 1)
            {
                this.dgv_bdt.Visible = true;
                return;
            }
        }

        private void dgv_bdt_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            bool flag1 = false;
            if (e.FormattedValue != null)
            {
                string str;
                bool current = (bool)this.dgv_bdt.Rows[e.RowIndex].Cells[0].Value;
                bool val = e.ColumnIndex == 0 && (bool)e.FormattedValue;
                bool rowSelected = ValidateRowSelected(e.RowIndex);

                JalvirixBACnet.ValidateCellsBBMD(e.ColumnIndex, current, val, e.FormattedValue.ToString(), rowSelected, out flag1, out str);
                e.Cancel = flag1;
                if (str != "")
                {
                    MetroFramework.MetroMessageBox.Show(this.TopLevelControl, str, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            if (!e.Cancel)
                this.UpdateInfo((object)sender, (EventArgs)e);
        }

        private bool ValidateRowSelected(int rowIndex)
        {
            return ((this.dgv_bdt.Rows[rowIndex].Cells[1].FormattedValue.ToString() != "") && (this.dgv_bdt.Rows[rowIndex].Cells[2].FormattedValue.ToString() != "")) && (this.dgv_bdt.Rows[rowIndex].Cells[3].FormattedValue.ToString() != "");
        }

        //Show objects member descritpion
        private void b_objInfo_Click(object sender, EventArgs e)
        {
            ShowObjectsInfo.Invoke(sender, e);
        }

        private void frmInternalBacnet_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus();
        }

        private void b_scanDevices_Click(object sender, EventArgs e)
        {
            //Scanning the whole network
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull, 0);
                MetroFramework.MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (var frm = new External.frmDiscoverBacnet(_mComm,Internal_Protocol.MBS,null,"0BR"))
            {
                frm.ShowDialog();
            }
        }

        #region Designer code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected internal System.ComponentModel.IContainer components = null;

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
        ///  Required method for Designer support - do not modify 
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternalBacnetRouter));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.cb_networkRole = new ComboBoxEx();
            this.dgv_bdt = new System.Windows.Forms.DataGridView();
            this.col_enabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.col_IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_port = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_mask = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_desc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cb_baudrate = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.tb_devInstance = new MetroFramework.Controls.MetroTextBox();
            this.tb_pwd = new MetroFramework.Controls.MetroTextBox();
            this.tb_deviceName = new MetroFramework.Controls.MetroTextBox();
            this.tt_internal = new MetroFramework.Components.MetroToolTip();
            this.b_objInfo = new MetroFramework.Controls.MetroButton();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.p_ipConfig = new System.Windows.Forms.Panel();
            this.nb_udpPort = new QuameTix.NumericBoxEx();
            this.nb_ipNetNumber = new QuameTix.NumericBoxEx();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.p_mstpConfig = new System.Windows.Forms.Panel();
            this.nb_mstpNetNumber = new QuameTix.NumericBoxEx();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.nb_macAddress = new QuameTix.NumericBoxEx();
            this.nb_maxFrames = new QuameTix.NumericBoxEx();
            this.nb_maxMasters = new QuameTix.NumericBoxEx();
            this.panel1 = new System.Windows.Forms.Panel();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.b_scanDevices = new MetroFramework.Controls.MetroButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel9 = new MetroFramework.Controls.MetroLabel();
            this.p_extraParameters = new QuameTix.TransparentPanel();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_bdt)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.p_ipConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_udpPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ipNetNumber)).BeginInit();
            this.p_mstpConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_mstpNetNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_macAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_maxFrames)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_maxMasters)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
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
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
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
            resources.GetString("cb_networkRole.Items1")});
            this.cb_networkRole.Name = "cb_networkRole";
            this.cb_networkRole.SelectedIndexChanged += new System.EventHandler(this.cb_networkRole_SelectedIndexChanged);
            this.cb_networkRole.Validated += new System.EventHandler(this.control_Leave);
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
            this.label14.ForeColor = System.Drawing.Color.DimGray;
            this.label14.Name = "label14";
            // 
            // tb_devInstance
            // 
            // 
            // 
            // 
            this.tb_devInstance.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_devInstance.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devInstance.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_devInstance.CustomButton.Name = "";
            this.tb_devInstance.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_devInstance.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_devInstance.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devInstance.CustomButton.UseSelectable = true;
            this.tb_devInstance.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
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
            this.tb_devInstance.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_devInstance.UseSelectable = true;
            this.tb_devInstance.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_devInstance.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_devInstance.Validating += new System.ComponentModel.CancelEventHandler(this.tb_devInstance_Validating);
            this.tb_devInstance.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_pwd
            // 
            // 
            // 
            // 
            this.tb_pwd.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_pwd.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_pwd.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_pwd.CustomButton.Name = "";
            this.tb_pwd.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_pwd.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_pwd.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_pwd.CustomButton.UseSelectable = true;
            this.tb_pwd.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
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
            this.tb_pwd.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_pwd.UseSelectable = true;
            this.tb_pwd.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_pwd.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_pwd.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tb_deviceName
            // 
            // 
            // 
            // 
            this.tb_deviceName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_deviceName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_deviceName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_deviceName.CustomButton.Name = "";
            this.tb_deviceName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_deviceName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_deviceName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_deviceName.CustomButton.UseSelectable = true;
            this.tb_deviceName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_deviceName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_deviceName.Lines = new string[0];
            resources.ApplyResources(this.tb_deviceName, "tb_deviceName");
            this.tb_deviceName.MaxLength = 64;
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
            this.tb_deviceName.Validated += new System.EventHandler(this.control_Leave);
            // 
            // tt_internal
            // 
            this.tt_internal.StyleManager = null;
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
            this.label31.ForeColor = System.Drawing.Color.Black;
            this.label31.Name = "label31";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.p_ipConfig);
            this.flowLayoutPanel1.Controls.Add(this.dgv_bdt);
            this.flowLayoutPanel1.Controls.Add(this.p_mstpConfig);
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Controls.Add(this.p_extraParameters);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // p_ipConfig
            // 
            this.p_ipConfig.Controls.Add(this.nb_udpPort);
            this.p_ipConfig.Controls.Add(this.nb_ipNetNumber);
            this.p_ipConfig.Controls.Add(this.metroLabel3);
            this.p_ipConfig.Controls.Add(this.cb_networkRole);
            this.p_ipConfig.Controls.Add(this.panel4);
            this.p_ipConfig.Controls.Add(this.label16);
            this.p_ipConfig.Controls.Add(this.label14);
            this.p_ipConfig.Controls.Add(this.label4);
            resources.ApplyResources(this.p_ipConfig, "p_ipConfig");
            this.p_ipConfig.Name = "p_ipConfig";
            // 
            // nb_udpPort
            // 
            resources.ApplyResources(this.nb_udpPort, "nb_udpPort");
            this.nb_udpPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_udpPort.Name = "nb_udpPort";
            this.nb_udpPort.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_udpPort.Validated += new System.EventHandler(this.control_Leave);
            // 
            // nb_ipNetNumber
            // 
            resources.ApplyResources(this.nb_ipNetNumber, "nb_ipNetNumber");
            this.nb_ipNetNumber.Maximum = new decimal(new int[] {
            65534,
            0,
            0,
            0});
            this.nb_ipNetNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_ipNetNumber.Name = "nb_ipNetNumber";
            this.nb_ipNetNumber.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ipNetNumber.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // p_mstpConfig
            // 
            this.p_mstpConfig.Controls.Add(this.nb_mstpNetNumber);
            this.p_mstpConfig.Controls.Add(this.metroLabel2);
            this.p_mstpConfig.Controls.Add(this.nb_macAddress);
            this.p_mstpConfig.Controls.Add(this.nb_maxFrames);
            this.p_mstpConfig.Controls.Add(this.nb_maxMasters);
            this.p_mstpConfig.Controls.Add(this.cb_baudrate);
            this.p_mstpConfig.Controls.Add(this.panel1);
            this.p_mstpConfig.Controls.Add(this.metroLabel1);
            this.p_mstpConfig.Controls.Add(this.label10);
            this.p_mstpConfig.Controls.Add(this.label12);
            this.p_mstpConfig.Controls.Add(this.label11);
            this.p_mstpConfig.Controls.Add(this.label13);
            resources.ApplyResources(this.p_mstpConfig, "p_mstpConfig");
            this.p_mstpConfig.Name = "p_mstpConfig";
            // 
            // nb_mstpNetNumber
            // 
            resources.ApplyResources(this.nb_mstpNetNumber, "nb_mstpNetNumber");
            this.nb_mstpNetNumber.Maximum = new decimal(new int[] {
            65534,
            0,
            0,
            0});
            this.nb_mstpNetNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_mstpNetNumber.Name = "nb_mstpNetNumber";
            this.nb_mstpNetNumber.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_mstpNetNumber.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // nb_macAddress
            // 
            resources.ApplyResources(this.nb_macAddress, "nb_macAddress");
            this.nb_macAddress.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this.nb_macAddress.Name = "nb_macAddress";
            this.nb_macAddress.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_macAddress.Validated += new System.EventHandler(this.control_Leave);
            // 
            // nb_maxFrames
            // 
            resources.ApplyResources(this.nb_maxFrames, "nb_maxFrames");
            this.nb_maxFrames.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_maxFrames.Name = "nb_maxFrames";
            this.nb_maxFrames.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_maxFrames.Validated += new System.EventHandler(this.control_Leave);
            // 
            // nb_maxMasters
            // 
            resources.ApplyResources(this.nb_maxMasters, "nb_maxMasters");
            this.nb_maxMasters.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this.nb_maxMasters.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_maxMasters.Name = "nb_maxMasters";
            this.nb_maxMasters.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_maxMasters.Validated += new System.EventHandler(this.control_Leave);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.metroLabel1.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.b_scanDevices);
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.metroLabel5);
            this.panel3.Controls.Add(this.metroLabel9);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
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
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // metroLabel5
            // 
            resources.ApplyResources(this.metroLabel5, "metroLabel5");
            this.metroLabel5.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.metroLabel5.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel5.Name = "metroLabel5";
            // 
            // metroLabel9
            // 
            resources.ApplyResources(this.metroLabel9, "metroLabel9");
            this.metroLabel9.ForeColor = System.Drawing.Color.Black;
            this.metroLabel9.Name = "metroLabel9";
            // 
            // p_extraParameters
            // 
            resources.ApplyResources(this.p_extraParameters, "p_extraParameters");
            this.p_extraParameters.Name = "p_extraParameters";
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
            // frmInternalBacnetRouter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label31);
            this.Controls.Add(this.b_objInfo);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.tb_devInstance);
            this.Controls.Add(this.tb_pwd);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.tb_deviceName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmInternalBacnetRouter";
            this.Load += new System.EventHandler(this.frmInternalBacnetRouter_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.frmInternalBacnet_MouseClick);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_bdt)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.p_ipConfig.ResumeLayout(false);
            this.p_ipConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_udpPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ipNetNumber)).EndInit();
            this.p_mstpConfig.ResumeLayout(false);
            this.p_mstpConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_mstpNetNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_macAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_maxFrames)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_maxMasters)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion

        public MetroFramework.Components.MetroToolTip tt_internal;
        #region variables

        public System.Windows.Forms.ComboBox cb_baudrate;
        public QuameTix.ComboBoxEx cb_networkRole;
        public System.Windows.Forms.DataGridView dgv_bdt;
        public System.Windows.Forms.DataGridViewCheckBoxColumn col_enabled;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_IP;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_port;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_mask;
        public System.Windows.Forms.DataGridViewTextBoxColumn col_desc;
        public System.Windows.Forms.Panel panel2;
        public MetroFramework.Controls.MetroLabel label21;
        public System.Windows.Forms.Panel panel4;
        public MetroFramework.Controls.MetroLabel label14;
        public TransparentPanel p_extraParameters ;
        public MetroFramework.Controls.MetroButton b_objInfo;
        public System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        public System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public MetroFramework.Controls.MetroLabel label6;
        public MetroFramework.Controls.MetroLabel label7;
        public MetroFramework.Controls.MetroLabel label10;
        public MetroFramework.Controls.MetroLabel label11;
        public MetroFramework.Controls.MetroLabel label12;
        public MetroFramework.Controls.MetroLabel label13;
        public MetroFramework.Controls.MetroLabel label2;
        public MetroFramework.Controls.MetroLabel label4;
        public MetroFramework.Controls.MetroLabel label16;
        public MetroFramework.Controls.MetroLabel label31;
        public MetroFramework.Controls.MetroTextBox tb_deviceName;
        public MetroFramework.Controls.MetroTextBox tb_pwd;
        public MetroFramework.Controls.MetroTextBox tb_devInstance;
        protected internal System.Windows.Forms.Panel p_ipConfig;
        protected internal System.Windows.Forms.Panel p_mstpConfig;
        public System.Windows.Forms.Panel panel1;
        public MetroFramework.Controls.MetroLabel metroLabel1;
        public NumericBoxEx nb_mstpNetNumber;
        public MetroFramework.Controls.MetroLabel metroLabel2;
        public NumericBoxEx nb_macAddress;
        public NumericBoxEx nb_maxFrames;
        public NumericBoxEx nb_maxMasters;
        public NumericBoxEx nb_udpPort;
        public NumericBoxEx nb_ipNetNumber;
        public MetroFramework.Controls.MetroLabel metroLabel3;
        protected internal System.Windows.Forms.Panel panel3;
        public System.Windows.Forms.Panel panel5;
        public MetroFramework.Controls.MetroLabel metroLabel5;
        public MetroFramework.Controls.MetroLabel metroLabel9;
        protected internal MetroFramework.Controls.MetroButton b_scanDevices;
        #endregion
    }
}
