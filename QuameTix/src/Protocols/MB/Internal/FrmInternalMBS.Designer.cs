using System.Windows.Forms;
using QuameTix.Properties;
using MetroFramework.Controls;

namespace QuameTix.Protocols.MB.Internal
{
    public partial class frmInternalMBS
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

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternalMBS));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.p_RTUConfig = new System.Windows.Forms.Panel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.cb_stopBits = new QuameTix.ComboBoxEx();
            this.cb_parity = new QuameTix.ComboBoxEx();
            this.cb_dataBits = new QuameTix.ComboBoxEx();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.nb_slaveNumber = new QuameTix.NumericBoxEx();
            this.cb_dataType = new QuameTix.ComboBoxEx();
            this.cb_baudrate = new QuameTix.ComboBoxEx();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.cb_conType = new QuameTix.ComboBoxEx();
            this.p_TCPConfig = new System.Windows.Forms.Panel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.nb_keepAlive = new QuameTix.NumericBoxEx();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.nb_tcpPort = new QuameTix.NumericBoxEx();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.rb_updateAlways = new MetroFramework.Controls.MetroRadioButton();
            this.rb_updateCOV = new MetroFramework.Controls.MetroRadioButton();
            this.tt_internalMBS = new MetroFramework.Components.MetroToolTip();
            this.p_notification = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.p_byteOrder = new System.Windows.Forms.Panel();
            this.cb_byteOrder = new QuameTix.ComboBoxEx();
            this.p_addressMode = new System.Windows.Forms.Panel();
            this.cb_addressMode = new QuameTix.ComboBoxEx();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.p_commLossTout = new System.Windows.Forms.Panel();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.nb_commLossTout = new QuameTix.NumericBoxEx();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.p_mbsSummary = new System.Windows.Forms.Panel();
            this.cb_analogFormat = new QuameTix.ComboBoxEx();
            this.b_summary = new MetroFramework.Controls.MetroButton();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.cb_media = new QuameTix.ComboBoxEx();
            this.p_RTUConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_slaveNumber)).BeginInit();
            this.p_TCPConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_keepAlive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpPort)).BeginInit();
            this.p_notification.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.p_byteOrder.SuspendLayout();
            this.p_addressMode.SuspendLayout();
            this.p_commLossTout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_commLossTout)).BeginInit();
            this.p_mbsSummary.SuspendLayout();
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
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Name = "label20";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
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
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // p_RTUConfig
            // 
            this.p_RTUConfig.Controls.Add(this.label10);
            this.p_RTUConfig.Controls.Add(this.label11);
            this.p_RTUConfig.Controls.Add(this.label12);
            this.p_RTUConfig.Controls.Add(this.cb_stopBits);
            this.p_RTUConfig.Controls.Add(this.cb_parity);
            this.p_RTUConfig.Controls.Add(this.cb_dataBits);
            this.p_RTUConfig.Controls.Add(this.label8);
            this.p_RTUConfig.Controls.Add(this.label7);
            this.p_RTUConfig.Controls.Add(this.label6);
            this.p_RTUConfig.Controls.Add(this.nb_slaveNumber);
            this.p_RTUConfig.Controls.Add(this.cb_dataType);
            this.p_RTUConfig.Controls.Add(this.cb_baudrate);
            this.p_RTUConfig.Controls.Add(this.label5);
            this.p_RTUConfig.Controls.Add(this.cb_conType);
            this.p_RTUConfig.Controls.Add(this.panel2);
            this.p_RTUConfig.Controls.Add(this.label3);
            resources.ApplyResources(this.p_RTUConfig, "p_RTUConfig");
            this.p_RTUConfig.Name = "p_RTUConfig";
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
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // nb_slaveNumber
            // 
            resources.ApplyResources(this.nb_slaveNumber, "nb_slaveNumber");
            this.nb_slaveNumber.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_slaveNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_slaveNumber.Name = "nb_slaveNumber";
            this.nb_slaveNumber.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_slaveNumber.Validated += new System.EventHandler(this.control_Leave);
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
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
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
            47808,
            0,
            0,
            0});
            this.nb_tcpPort.ValueChanged += new System.EventHandler(this.nb_tcpPort_ValueChanged);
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
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // rb_updateAlways
            // 
            resources.ApplyResources(this.rb_updateAlways, "rb_updateAlways");
            this.rb_updateAlways.Name = "rb_updateAlways";
            this.rb_updateAlways.UseSelectable = true;
            this.rb_updateAlways.CheckedChanged += new System.EventHandler(this.rb_updateAlways_CheckedChanged);
            // 
            // rb_updateCOV
            // 
            resources.ApplyResources(this.rb_updateCOV, "rb_updateCOV");
            this.rb_updateCOV.Name = "rb_updateCOV";
            this.rb_updateCOV.UseSelectable = true;
            this.rb_updateCOV.CheckedChanged += new System.EventHandler(this.rb_updateCOV_CheckedChanged);
            // 
            // tt_internalMBS
            // 
            this.tt_internalMBS.StyleManager = null;
            // 
            // p_notification
            // 
            this.p_notification.Controls.Add(this.rb_updateAlways);
            this.p_notification.Controls.Add(this.rb_updateCOV);
            this.p_notification.Controls.Add(this.label13);
            resources.ApplyResources(this.p_notification, "p_notification");
            this.p_notification.Name = "p_notification";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.p_byteOrder);
            this.flowLayoutPanel1.Controls.Add(this.p_notification);
            this.flowLayoutPanel1.Controls.Add(this.p_addressMode);
            this.flowLayoutPanel1.Controls.Add(this.p_commLossTout);
            this.flowLayoutPanel1.Controls.Add(this.p_TCPConfig);
            this.flowLayoutPanel1.Controls.Add(this.p_RTUConfig);
            this.flowLayoutPanel1.Controls.Add(this.p_mbsSummary);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // p_byteOrder
            // 
            this.p_byteOrder.Controls.Add(this.cb_byteOrder);
            this.p_byteOrder.Controls.Add(this.label20);
            resources.ApplyResources(this.p_byteOrder, "p_byteOrder");
            this.p_byteOrder.Name = "p_byteOrder";
            // 
            // cb_byteOrder
            // 
            this.cb_byteOrder.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_byteOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_byteOrder, "cb_byteOrder");
            this.cb_byteOrder.FormattingEnabled = true;
            this.cb_byteOrder.Items.AddRange(new object[] {
            resources.GetString("cb_byteOrder.Items"),
            resources.GetString("cb_byteOrder.Items1"),
            resources.GetString("cb_byteOrder.Items2"),
            resources.GetString("cb_byteOrder.Items3")});
            this.cb_byteOrder.Name = "cb_byteOrder";
            this.cb_byteOrder.Validated += new System.EventHandler(this.control_Leave);
            // 
            // p_addressMode
            // 
            this.p_addressMode.Controls.Add(this.cb_addressMode);
            this.p_addressMode.Controls.Add(this.metroLabel1);
            resources.ApplyResources(this.p_addressMode, "p_addressMode");
            this.p_addressMode.Name = "p_addressMode";
            // 
            // cb_addressMode
            // 
            this.cb_addressMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_addressMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_addressMode, "cb_addressMode");
            this.cb_addressMode.FormattingEnabled = true;
            this.cb_addressMode.Items.AddRange(new object[] {
            resources.GetString("cb_addressMode.Items"),
            resources.GetString("cb_addressMode.Items1"),
            resources.GetString("cb_addressMode.Items2")});
            this.cb_addressMode.Name = "cb_addressMode";
            this.cb_addressMode.SelectedIndexChanged += new System.EventHandler(this.cb_addressMode_SelectedIndexChanged);
            this.cb_addressMode.Validating += new System.ComponentModel.CancelEventHandler(this.cb_addressMode_Validating);
            this.cb_addressMode.Validated += new System.EventHandler(this.cb_addressMode_Validated);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // p_commLossTout
            // 
            this.p_commLossTout.Controls.Add(this.metroLabel3);
            this.p_commLossTout.Controls.Add(this.nb_commLossTout);
            this.p_commLossTout.Controls.Add(this.metroLabel2);
            resources.ApplyResources(this.p_commLossTout, "p_commLossTout");
            this.p_commLossTout.Name = "p_commLossTout";
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // nb_commLossTout
            // 
            resources.ApplyResources(this.nb_commLossTout, "nb_commLossTout");
            this.nb_commLossTout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nb_commLossTout.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.nb_commLossTout.Name = "nb_commLossTout";
            this.nb_commLossTout.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nb_commLossTout.Validated += new System.EventHandler(this.control_Leave);
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // p_mbsSummary
            // 
            this.p_mbsSummary.Controls.Add(this.cb_analogFormat);
            this.p_mbsSummary.Controls.Add(this.b_summary);
            this.p_mbsSummary.Controls.Add(this.label15);
            this.p_mbsSummary.Controls.Add(this.label16);
            this.p_mbsSummary.Controls.Add(this.panel5);
            this.p_mbsSummary.Controls.Add(this.label17);
            resources.ApplyResources(this.p_mbsSummary, "p_mbsSummary");
            this.p_mbsSummary.Name = "p_mbsSummary";
            // 
            // cb_analogFormat
            // 
            this.cb_analogFormat.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_analogFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_analogFormat, "cb_analogFormat");
            this.cb_analogFormat.FormattingEnabled = true;
            this.cb_analogFormat.Items.AddRange(new object[] {
            resources.GetString("cb_analogFormat.Items"),
            resources.GetString("cb_analogFormat.Items1")});
            this.cb_analogFormat.Name = "cb_analogFormat";
            this.cb_analogFormat.Validated += new System.EventHandler(this.control_Leave);
            // 
            // b_summary
            // 
            resources.ApplyResources(this.b_summary, "b_summary");
            this.b_summary.Name = "b_summary";
            this.b_summary.UseSelectable = true;
            this.b_summary.Click += new System.EventHandler(this.b_summary_Click);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label17.ForeColor = System.Drawing.Color.DimGray;
            this.label17.Name = "label17";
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
            // frmInternalMBS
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
            this.Name = "frmInternalMBS";
            this.Load += new System.EventHandler(this.frmInternalMBS_Load);
            this.p_RTUConfig.ResumeLayout(false);
            this.p_RTUConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_slaveNumber)).EndInit();
            this.p_TCPConfig.ResumeLayout(false);
            this.p_TCPConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_keepAlive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_tcpPort)).EndInit();
            this.p_notification.ResumeLayout(false);
            this.p_notification.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.p_byteOrder.ResumeLayout(false);
            this.p_byteOrder.PerformLayout();
            this.p_addressMode.ResumeLayout(false);
            this.p_addressMode.PerformLayout();
            this.p_commLossTout.ResumeLayout(false);
            this.p_commLossTout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_commLossTout)).EndInit();
            this.p_mbsSummary.ResumeLayout(false);
            this.p_mbsSummary.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected internal System.Windows.Forms.Panel p_addressMode;
        public QuameTix.ComboBoxEx cb_addressMode;
        protected internal System.Windows.Forms.Panel p_commLossTout;
        public QuameTix.NumericBoxEx nb_commLossTout;
        protected internal MetroFramework.Controls.MetroLabel metroLabel2;
        protected internal MetroFramework.Controls.MetroLabel metroLabel3;
        protected internal MetroFramework.Controls.MetroLabel metroLabel1;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal MetroFramework.Controls.MetroLabel label1;
        public QuameTix.ComboBoxEx cb_byteOrder;
        protected internal MetroFramework.Controls.MetroLabel label20;
        public QuameTix.ComboBoxEx cb_media;
        protected internal MetroFramework.Controls.MetroLabel label2;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroFramework.Controls.MetroLabel label3;
        protected internal System.Windows.Forms.Panel p_RTUConfig;
        public QuameTix.ComboBoxEx cb_conType;
        protected internal System.Windows.Forms.Panel p_TCPConfig;
        protected internal System.Windows.Forms.Panel panel4;
        protected internal MetroFramework.Controls.MetroLabel label4;
        public QuameTix.ComboBoxEx cb_dataType;
        public QuameTix.ComboBoxEx cb_baudrate;
        protected internal MetroFramework.Controls.MetroLabel label5;
        public QuameTix.NumericBoxEx nb_slaveNumber;
        protected internal MetroFramework.Controls.MetroLabel label8;
        protected internal MetroFramework.Controls.MetroLabel label7;
        protected internal MetroFramework.Controls.MetroLabel label6;
        protected internal MetroFramework.Controls.MetroLabel label9;
        public QuameTix.NumericBoxEx nb_tcpPort;
        public QuameTix.ComboBoxEx cb_stopBits;
        public QuameTix.ComboBoxEx cb_parity;
        public QuameTix.ComboBoxEx cb_dataBits;
        protected internal MetroFramework.Controls.MetroLabel label10;
        protected internal MetroFramework.Controls.MetroLabel label11;
        protected internal MetroFramework.Controls.MetroLabel label12;
        protected internal MetroFramework.Controls.MetroLabel label13;
        protected internal MetroFramework.Components.MetroToolTip tt_internalMBS;
        protected internal MetroFramework.Controls.MetroLabel label14;
        public QuameTix.NumericBoxEx nb_keepAlive;
        protected internal System.Windows.Forms.Panel p_notification;
        protected internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected internal System.Windows.Forms.Panel p_byteOrder;
        protected internal System.Windows.Forms.Panel p_mbsSummary;
        protected internal MetroFramework.Controls.MetroLabel label16;
        protected internal System.Windows.Forms.Panel panel5;
        protected internal MetroFramework.Controls.MetroLabel label17;
        protected internal MetroFramework.Controls.MetroButton b_summary;
        public QuameTix.ComboBoxEx cb_analogFormat;
        protected internal MetroFramework.Controls.MetroLabel label15;
        public MetroFramework.Controls.MetroRadioButton rb_updateAlways;
        public MetroFramework.Controls.MetroRadioButton rb_updateCOV;
    }
}
