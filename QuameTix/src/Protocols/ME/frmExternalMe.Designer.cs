using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using QuameTix.Properties;
using SelroTor;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;


namespace QuameTix.Protocols.ME
{
    partial class frmExternalMe : Form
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalMe));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.tt_me = new MetroFramework.Components.MetroToolTip();
            this.nb_conTout = new QuameTix.NumericBoxEx();
            this.nb_ansTout = new QuameTix.NumericBoxEx();
            this.nb_pollPeriod = new QuameTix.NumericBoxEx();
            this.p_group = new QuameTix.CustomPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.p_unitOptions = new System.Windows.Forms.Panel();
            this.cb_groupFanSpeed = new QuameTix.ComboBoxEx();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.cb_g50Setpoint = new QuameTix.ComboBoxEx();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.p_urc = new System.Windows.Forms.Panel();
            this.cb_g50URC = new QuameTix.ComboBoxEx();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.p_groupNotAllowed = new QuameTix.CustomPanel();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.tb_groupDescription = new MetroFramework.Controls.MetroTextBox();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.cb_groupType = new QuameTix.ComboBoxEx();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.p_controller = new QuameTix.CustomPanel();
            this.tb_gp50Description = new MetroFramework.Controls.MetroTextBox();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.cb_g50Type = new QuameTix.ComboBoxEx();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.tb_ip = new MetroFramework.Controls.MetroTextBox();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.cb_g50Compatibility = new QuameTix.ComboBoxEx();
            this.b_scanGroups = new MetroFramework.Controls.MetroButton();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.cb_g50Model = new QuameTix.ComboBoxEx();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.tv_g50 = new QuameTix.TriStateTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.nb_conTout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ansTout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_pollPeriod)).BeginInit();
            this.p_group.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.p_unitOptions.SuspendLayout();
            this.p_urc.SuspendLayout();
            this.p_groupNotAllowed.SuspendLayout();
            this.p_controller.SuspendLayout();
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
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // tt_me
            // 
            this.tt_me.StyleManager = null;
            // 
            // nb_conTout
            // 
            resources.ApplyResources(this.nb_conTout, "nb_conTout");
            this.nb_conTout.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_conTout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_conTout.Name = "nb_conTout";
            this.nb_conTout.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_conTout.Validated += new System.EventHandler(this.control_leave);
            // 
            // nb_ansTout
            // 
            resources.ApplyResources(this.nb_ansTout, "nb_ansTout");
            this.nb_ansTout.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nb_ansTout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_ansTout.Name = "nb_ansTout";
            this.nb_ansTout.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.nb_ansTout.Validated += new System.EventHandler(this.control_leave);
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
            this.nb_pollPeriod.Validated += new System.EventHandler(this.control_leave);
            // 
            // p_group
            // 
            this.p_group.BorderColor = System.Drawing.Color.Transparent;
            this.p_group.Controls.Add(this.flowLayoutPanel1);
            this.p_group.Controls.Add(this.tb_groupDescription);
            this.p_group.Controls.Add(this.label18);
            this.p_group.Controls.Add(this.cb_groupType);
            this.p_group.Controls.Add(this.label16);
            resources.ApplyResources(this.p_group, "p_group");
            this.p_group.Name = "p_group";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.p_unitOptions);
            this.flowLayoutPanel1.Controls.Add(this.p_urc);
            this.flowLayoutPanel1.Controls.Add(this.p_groupNotAllowed);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // p_unitOptions
            // 
            this.p_unitOptions.Controls.Add(this.cb_groupFanSpeed);
            this.p_unitOptions.Controls.Add(this.label2);
            this.p_unitOptions.Controls.Add(this.cb_g50Setpoint);
            this.p_unitOptions.Controls.Add(this.label9);
            resources.ApplyResources(this.p_unitOptions, "p_unitOptions");
            this.p_unitOptions.Name = "p_unitOptions";
            // 
            // cb_groupFanSpeed
            // 
            this.cb_groupFanSpeed.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_groupFanSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_groupFanSpeed, "cb_groupFanSpeed");
            this.cb_groupFanSpeed.FormattingEnabled = true;
            this.cb_groupFanSpeed.Items.AddRange(new object[] {
            resources.GetString("cb_groupFanSpeed.Items"),
            resources.GetString("cb_groupFanSpeed.Items1"),
            resources.GetString("cb_groupFanSpeed.Items2"),
            resources.GetString("cb_groupFanSpeed.Items3")});
            this.cb_groupFanSpeed.Name = "cb_groupFanSpeed";
            this.cb_groupFanSpeed.Validated += new System.EventHandler(this.cb_groupFanSpeed_Validated);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // cb_g50Setpoint
            // 
            this.cb_g50Setpoint.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_g50Setpoint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_g50Setpoint, "cb_g50Setpoint");
            this.cb_g50Setpoint.FormattingEnabled = true;
            this.cb_g50Setpoint.Items.AddRange(new object[] {
            resources.GetString("cb_g50Setpoint.Items"),
            resources.GetString("cb_g50Setpoint.Items1")});
            this.cb_g50Setpoint.Name = "cb_g50Setpoint";
            this.cb_g50Setpoint.Validated += new System.EventHandler(this.cb_g50Setpoint_Validated);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // p_urc
            // 
            this.p_urc.Controls.Add(this.cb_g50URC);
            this.p_urc.Controls.Add(this.label17);
            resources.ApplyResources(this.p_urc, "p_urc");
            this.p_urc.Name = "p_urc";
            // 
            // cb_g50URC
            // 
            this.cb_g50URC.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_g50URC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_g50URC, "cb_g50URC");
            this.cb_g50URC.FormattingEnabled = true;
            this.cb_g50URC.Items.AddRange(new object[] {
            resources.GetString("cb_g50URC.Items"),
            resources.GetString("cb_g50URC.Items1")});
            this.cb_g50URC.Name = "cb_g50URC";
            this.cb_g50URC.Validated += new System.EventHandler(this.cb_g50URC_Validated);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // p_groupNotAllowed
            // 
            this.p_groupNotAllowed.BorderColor = System.Drawing.Color.Transparent;
            this.p_groupNotAllowed.Controls.Add(this.metroLabel2);
            resources.ApplyResources(this.p_groupNotAllowed, "p_groupNotAllowed");
            this.p_groupNotAllowed.Name = "p_groupNotAllowed";
            // 
            // metroLabel2
            // 
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.WrapToLine = true;
            // 
            // tb_groupDescription
            // 
            this.tb_groupDescription.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_groupDescription.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_groupDescription.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_groupDescription.CustomButton.Name = "";
            this.tb_groupDescription.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_groupDescription.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_groupDescription.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_groupDescription.CustomButton.UseSelectable = true;
            this.tb_groupDescription.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_groupDescription.ForeColor = System.Drawing.Color.DimGray;
            this.tb_groupDescription.Lines = new string[0];
            resources.ApplyResources(this.tb_groupDescription, "tb_groupDescription");
            this.tb_groupDescription.MaxLength = 32767;
            this.tb_groupDescription.Name = "tb_groupDescription";
            this.tb_groupDescription.PasswordChar = '\0';
            this.tb_groupDescription.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_groupDescription.SelectedText = "";
            this.tb_groupDescription.SelectionLength = 0;
            this.tb_groupDescription.SelectionStart = 0;
            this.tb_groupDescription.ShortcutsEnabled = true;
            this.tb_groupDescription.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_groupDescription.UseSelectable = true;
            this.tb_groupDescription.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_groupDescription.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_groupDescription.Validated += new System.EventHandler(this.tb_groupDescription_Validated);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // cb_groupType
            // 
            this.cb_groupType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_groupType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_groupType, "cb_groupType");
            this.cb_groupType.FormattingEnabled = true;
            this.cb_groupType.Items.AddRange(new object[] {
            resources.GetString("cb_groupType.Items"),
            resources.GetString("cb_groupType.Items1"),
            resources.GetString("cb_groupType.Items2"),
            resources.GetString("cb_groupType.Items3"),
            resources.GetString("cb_groupType.Items4"),
            resources.GetString("cb_groupType.Items5"),
            resources.GetString("cb_groupType.Items6")});
            this.cb_groupType.Name = "cb_groupType";
            this.cb_groupType.SelectedIndexChanged += new System.EventHandler(this.cb_groupType_SelectedIndexChanged);
            this.cb_groupType.Validated += new System.EventHandler(this.cb_groupType_Validated);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // p_controller
            // 
            this.p_controller.BorderColor = System.Drawing.Color.Transparent;
            this.p_controller.Controls.Add(this.tb_gp50Description);
            this.p_controller.Controls.Add(this.label19);
            this.p_controller.Controls.Add(this.cb_g50Type);
            this.p_controller.Controls.Add(this.label13);
            this.p_controller.Controls.Add(this.tb_ip);
            this.p_controller.Controls.Add(this.label7);
            this.p_controller.Controls.Add(this.cb_g50Compatibility);
            this.p_controller.Controls.Add(this.b_scanGroups);
            this.p_controller.Controls.Add(this.label4);
            this.p_controller.Controls.Add(this.cb_g50Model);
            this.p_controller.Controls.Add(this.label10);
            this.p_controller.Controls.Add(this.label11);
            resources.ApplyResources(this.p_controller, "p_controller");
            this.p_controller.Name = "p_controller";
            // 
            // tb_gp50Description
            // 
            this.tb_gp50Description.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image1")));
            this.tb_gp50Description.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_gp50Description.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.tb_gp50Description.CustomButton.Name = "";
            this.tb_gp50Description.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.tb_gp50Description.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_gp50Description.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_gp50Description.CustomButton.UseSelectable = true;
            this.tb_gp50Description.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_gp50Description.ForeColor = System.Drawing.Color.DimGray;
            this.tb_gp50Description.Lines = new string[0];
            resources.ApplyResources(this.tb_gp50Description, "tb_gp50Description");
            this.tb_gp50Description.MaxLength = 32767;
            this.tb_gp50Description.Name = "tb_gp50Description";
            this.tb_gp50Description.PasswordChar = '\0';
            this.tb_gp50Description.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_gp50Description.SelectedText = "";
            this.tb_gp50Description.SelectionLength = 0;
            this.tb_gp50Description.SelectionStart = 0;
            this.tb_gp50Description.ShortcutsEnabled = true;
            this.tb_gp50Description.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_gp50Description.UseSelectable = true;
            this.tb_gp50Description.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_gp50Description.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_gp50Description.Validated += new System.EventHandler(this.NoUpdate_Validated);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // cb_g50Type
            // 
            this.cb_g50Type.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_g50Type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_g50Type, "cb_g50Type");
            this.cb_g50Type.FormattingEnabled = true;
            this.cb_g50Type.Items.AddRange(new object[] {
            resources.GetString("cb_g50Type.Items"),
            resources.GetString("cb_g50Type.Items1"),
            resources.GetString("cb_g50Type.Items2"),
            resources.GetString("cb_g50Type.Items3")});
            this.cb_g50Type.Name = "cb_g50Type";
            this.cb_g50Type.Validated += new System.EventHandler(this.NoUpdate_Validated);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // tb_ip
            // 
            this.tb_ip.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image2")));
            this.tb_ip.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_ip.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.tb_ip.CustomButton.Name = "";
            this.tb_ip.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.tb_ip.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_ip.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_ip.CustomButton.UseSelectable = true;
            this.tb_ip.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_ip.ForeColor = System.Drawing.Color.DimGray;
            this.tb_ip.Lines = new string[0];
            resources.ApplyResources(this.tb_ip, "tb_ip");
            this.tb_ip.MaxLength = 32767;
            this.tb_ip.Name = "tb_ip";
            this.tb_ip.PasswordChar = '\0';
            this.tb_ip.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_ip.SelectedText = "";
            this.tb_ip.SelectionLength = 0;
            this.tb_ip.SelectionStart = 0;
            this.tb_ip.ShortcutsEnabled = true;
            this.tb_ip.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_ip.UseSelectable = true;
            this.tb_ip.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_ip.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_ip.Validating += new System.ComponentModel.CancelEventHandler(this.tb_tcpIP_Validating);
            this.tb_ip.Validated += new System.EventHandler(this.NoUpdate_Validated);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // cb_g50Compatibility
            // 
            this.cb_g50Compatibility.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_g50Compatibility.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_g50Compatibility, "cb_g50Compatibility");
            this.cb_g50Compatibility.FormattingEnabled = true;
            this.cb_g50Compatibility.Items.AddRange(new object[] {
            resources.GetString("cb_g50Compatibility.Items"),
            resources.GetString("cb_g50Compatibility.Items1")});
            this.cb_g50Compatibility.Name = "cb_g50Compatibility";
            this.cb_g50Compatibility.Validated += new System.EventHandler(this.ControllerParam_Validated);
            // 
            // b_scanGroups
            // 
            this.b_scanGroups.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_scanGroups.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_scanGroups, "b_scanGroups");
            this.b_scanGroups.Name = "b_scanGroups";
            this.b_scanGroups.UseSelectable = true;
            this.b_scanGroups.Click += new System.EventHandler(this.b_scanGroups_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // cb_g50Model
            // 
            this.cb_g50Model.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_g50Model.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_g50Model, "cb_g50Model");
            this.cb_g50Model.FormattingEnabled = true;
            this.cb_g50Model.Items.AddRange(new object[] {
            resources.GetString("cb_g50Model.Items"),
            resources.GetString("cb_g50Model.Items1"),
            resources.GetString("cb_g50Model.Items2"),
            resources.GetString("cb_g50Model.Items3")});
            this.cb_g50Model.Name = "cb_g50Model";
            this.cb_g50Model.SelectedIndexChanged += new System.EventHandler(this.cb_g50Model_SelectedIndexChanged);
            this.cb_g50Model.Validated += new System.EventHandler(this.ControllerParam_Validated);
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
            // tv_g50
            // 
            this.tv_g50.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tv_g50.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            resources.ApplyResources(this.tv_g50, "tv_g50");
            this.tv_g50.ItemHeight = 22;
            this.tv_g50.Name = "tv_g50";
            this.tv_g50.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_g50.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tv_g50.Nodes1")))});
            this.tv_g50.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("tv_g50.SelectedNodes")));
            this.tv_g50.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_g50_AfterCheck);
            this.tv_g50.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_g50_BeforeExpand);
            this.tv_g50.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.tv_g50_DrawNode);
            this.tv_g50.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_g50_BeforeSelect);
            this.tv_g50.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_g50_AfterSelect);
            this.tv_g50.Validating += new System.ComponentModel.CancelEventHandler(this.tv_g50_Validating);
            // 
            // frmExternalMe
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.nb_conTout);
            this.Controls.Add(this.nb_ansTout);
            this.Controls.Add(this.nb_pollPeriod);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.p_group);
            this.Controls.Add(this.p_controller);
            this.Controls.Add(this.tv_g50);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalMe";
            this.Load += new System.EventHandler(this.frmExternalME_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nb_conTout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_ansTout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_pollPeriod)).EndInit();
            this.p_group.ResumeLayout(false);
            this.p_group.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.p_unitOptions.ResumeLayout(false);
            this.p_unitOptions.PerformLayout();
            this.p_urc.ResumeLayout(false);
            this.p_urc.PerformLayout();
            this.p_groupNotAllowed.ResumeLayout(false);
            this.p_controller.ResumeLayout(false);
            this.p_controller.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public event EventHandler UpdateInfo;
        public event EventHandler ModifyGroupUpdate;
        public event EventHandler ModifyController;
        public event EventHandler EnableGroup;
        public event EventHandler ModifyGroup;
        public event EventHandler ModifyControllerNoUpdate;
        public event EventHandler<MyEventArgs> StopUpdate;

        protected internal System.Windows.Forms.Panel panel1;
        public QuameTix.TriStateTreeView tv_g50;
        private CustomPanel p_controller;
        public QuameTix.ComboBoxEx cb_g50Model;
        private CustomPanel p_group;
        public QuameTix.ComboBoxEx cb_groupType;
        protected internal System.Windows.Forms.Panel panel2;
        public QuameTix.NumericBoxEx nb_pollPeriod;
        public QuameTix.NumericBoxEx nb_ansTout;
        public QuameTix.NumericBoxEx nb_conTout;
        public QuameTix.ComboBoxEx cb_g50Type;
        public QuameTix.ComboBoxEx cb_g50URC;
        public QuameTix.ComboBoxEx cb_g50Compatibility;
        public QuameTix.ComboBoxEx cb_g50Setpoint;
        public QuameTix.ComboBoxEx cb_groupFanSpeed;
        protected internal MetroFramework.Components.MetroToolTip tt_me;
        protected internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected internal System.Windows.Forms.Panel p_unitOptions;
        protected internal System.Windows.Forms.Panel p_urc;
        private CustomPanel p_groupNotAllowed;
        private MetroLabel label1;
        private MetroLabel label17;
        private MetroLabel label10;
        private MetroLabel label9;
        private MetroLabel label11;
        private MetroButton b_scanGroups;
        private MetroLabel label4;
        private MetroLabel label16;
        private MetroLabel label3;
        private MetroLabel label5;
        private MetroLabel label6;
        private MetroLabel label8;
        private MetroLabel label13;
        private MetroTextBox tb_ip;
        private MetroLabel label7;
        private MetroLabel label2;
        private MetroTextBox tb_gp50Description;
        private MetroLabel label19;
        private MetroTextBox tb_groupDescription;
        private MetroLabel label18;
        private MetroLabel metroLabel2;
    }
}
