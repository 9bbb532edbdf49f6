using MetroFramework.Controls;

namespace QuameTix.Protocols.KNX.Internal.HVAC
{
    partial class frmInternalKNX_HVAC
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        protected internal System.ComponentModel.IContainer components = null;
        protected internal MetroLabel label5;
        public MetroTextBox tb_physicalAddress;
        protected internal MetroFramework.Components.MetroToolTip tt_external;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal MetroLabel label1;
        protected internal MetroLabel label2;
        public MetroCheckBox cb_useExtAddresses;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal MetroLabel label3;
        public MetroCheckBox cb_opModeDPT1001;
        public MetroCheckBox cb_opModeDPT5001;
        protected internal System.Windows.Forms.Panel panel3;
        protected internal MetroLabel label4;
        protected internal MetroLabel label6;
        protected internal MetroLabel label7;
        public MetroCheckBox cb_tempSensorEnabled;
        protected internal System.Windows.Forms.Panel panel4;
        protected internal MetroLabel label9;
        protected internal MetroLabel label10;
        public ComboBoxEx cb_fanSpeedDPT;
        protected internal MetroLabel label11;
        public MetroCheckBox cb_opModeBitControl;
        public MetroCheckBox cb_opModeBitStatus;
        public MetroCheckBox cb_fanSpeedBitStatus;
        public MetroCheckBox cb_fanSpeedBitControl;
        protected internal MetroLabel label12;
        public ComboBoxEx cb_vanePositionDPT;
        protected internal MetroLabel label13;
        protected internal System.Windows.Forms.Panel panel5;
        protected internal MetroLabel label14;
        public MetroCheckBox cb_vanePositionBitStatus;
        public MetroCheckBox cb_vanePositionBitControl;
        protected internal MetroLabel label15;
        public MetroCheckBox cb_vanePosAutoEnabled;
        protected internal MetroLabel label16;
        public MetroCheckBox cb_fanSpeedAutoEnabled;
        protected internal MetroLabel label17;
        public ComboBoxEx cb_opModeBaseDPT;
        protected internal MetroLabel label18;
        protected internal MetroLabel label19;
        public MetroCheckBox cb_opModeSetback;
        public MetroLabel label20;
        protected internal System.Windows.Forms.Panel p_vanesPosition;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInternalKNX_HVAC));
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.tb_physicalAddress = new MetroFramework.Controls.MetroTextBox();
            this.tt_external = new MetroFramework.Components.MetroToolTip();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.cb_useExtAddresses = new MetroFramework.Controls.MetroCheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.cb_opModeDPT1001 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_opModeDPT5001 = new MetroFramework.Controls.MetroCheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.cb_tempSensorEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.cb_opModeBitControl = new MetroFramework.Controls.MetroCheckBox();
            this.cb_opModeBitStatus = new MetroFramework.Controls.MetroCheckBox();
            this.cb_fanSpeedBitStatus = new MetroFramework.Controls.MetroCheckBox();
            this.cb_fanSpeedBitControl = new MetroFramework.Controls.MetroCheckBox();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.cb_vanePositionBitStatus = new MetroFramework.Controls.MetroCheckBox();
            this.cb_vanePositionBitControl = new MetroFramework.Controls.MetroCheckBox();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.cb_vanePosAutoEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.cb_fanSpeedAutoEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.cb_opModeSetback = new MetroFramework.Controls.MetroCheckBox();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.cb_opModeBaseDPT = new ComboBoxEx();
            this.cb_vanePositionDPT = new ComboBoxEx();
            this.cb_fanSpeedDPT = new ComboBoxEx();
            this.p_vanesPosition = new System.Windows.Forms.Panel();
            this.p_vanesPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // tb_physicalAddress
            // 
            this.tb_physicalAddress.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_physicalAddress.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_physicalAddress.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_physicalAddress.CustomButton.Name = "";
            this.tb_physicalAddress.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_physicalAddress.CustomButton.Style = MetroFramework.MetroColorStyle.Orange;
            this.tb_physicalAddress.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_physicalAddress.CustomButton.UseSelectable = true;
            this.tb_physicalAddress.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_physicalAddress.ForeColor = System.Drawing.Color.DimGray;
            this.tb_physicalAddress.Lines = new string[0];
            resources.ApplyResources(this.tb_physicalAddress, "tb_physicalAddress");
            this.tb_physicalAddress.MaxLength = 32767;
            this.tb_physicalAddress.Name = "tb_physicalAddress";
            this.tb_physicalAddress.PasswordChar = '\0';
            this.tb_physicalAddress.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_physicalAddress.SelectedText = "";
            this.tb_physicalAddress.SelectionLength = 0;
            this.tb_physicalAddress.SelectionStart = 0;
            this.tb_physicalAddress.ShortcutsEnabled = true;
            this.tb_physicalAddress.UseSelectable = true;
            this.tb_physicalAddress.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_physicalAddress.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_physicalAddress.Validating += new System.ComponentModel.CancelEventHandler(this.tb_physicalAddress_Validating);
            this.tb_physicalAddress.Validated += new System.EventHandler(this.UpdateFormInfo);
            // 
            // tt_external
            // 
            this.tt_external.StyleManager = null;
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
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // cb_useExtAddresses
            // 
            resources.ApplyResources(this.cb_useExtAddresses, "cb_useExtAddresses");
            this.cb_useExtAddresses.Name = "cb_useExtAddresses";
            this.cb_useExtAddresses.UseSelectable = true;
            this.cb_useExtAddresses.Validated += new System.EventHandler(this.UpdateFormInfo);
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
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // cb_opModeDPT1001
            // 
            resources.ApplyResources(this.cb_opModeDPT1001, "cb_opModeDPT1001");
            this.cb_opModeDPT1001.Name = "cb_opModeDPT1001";
            this.cb_opModeDPT1001.UseSelectable = true;
            this.cb_opModeDPT1001.CheckedChanged += new System.EventHandler(this.OpMode_Validated);
            // 
            // cb_opModeDPT5001
            // 
            resources.ApplyResources(this.cb_opModeDPT5001, "cb_opModeDPT5001");
            this.cb_opModeDPT5001.Name = "cb_opModeDPT5001";
            this.cb_opModeDPT5001.UseSelectable = true;
            this.cb_opModeDPT5001.CheckedChanged += new System.EventHandler(this.OpMode_Validated);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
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
            // cb_tempSensorEnabled
            // 
            resources.ApplyResources(this.cb_tempSensorEnabled, "cb_tempSensorEnabled");
            this.cb_tempSensorEnabled.Name = "cb_tempSensorEnabled";
            this.cb_tempSensorEnabled.UseSelectable = true;
            this.cb_tempSensorEnabled.CheckedChanged += new System.EventHandler(this.TempSensor_Validated);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.ForeColor = System.Drawing.Color.DimGray;
            this.label9.Name = "label9";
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
            // cb_opModeBitControl
            // 
            resources.ApplyResources(this.cb_opModeBitControl, "cb_opModeBitControl");
            this.cb_opModeBitControl.Name = "cb_opModeBitControl";
            this.cb_opModeBitControl.UseSelectable = true;
            this.cb_opModeBitControl.CheckedChanged += new System.EventHandler(this.OpMode_Validated);
            // 
            // cb_opModeBitStatus
            // 
            resources.ApplyResources(this.cb_opModeBitStatus, "cb_opModeBitStatus");
            this.cb_opModeBitStatus.Name = "cb_opModeBitStatus";
            this.cb_opModeBitStatus.UseSelectable = true;
            this.cb_opModeBitStatus.CheckedChanged += new System.EventHandler(this.OpMode_Validated);
            // 
            // cb_fanSpeedBitStatus
            // 
            resources.ApplyResources(this.cb_fanSpeedBitStatus, "cb_fanSpeedBitStatus");
            this.cb_fanSpeedBitStatus.Name = "cb_fanSpeedBitStatus";
            this.cb_fanSpeedBitStatus.UseSelectable = true;
            this.cb_fanSpeedBitStatus.CheckedChanged += new System.EventHandler(this.FanSpeed_Validated);
            // 
            // cb_fanSpeedBitControl
            // 
            resources.ApplyResources(this.cb_fanSpeedBitControl, "cb_fanSpeedBitControl");
            this.cb_fanSpeedBitControl.Name = "cb_fanSpeedBitControl";
            this.cb_fanSpeedBitControl.UseSelectable = true;
            this.cb_fanSpeedBitControl.CheckedChanged += new System.EventHandler(this.FanSpeed_Validated);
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
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label14.ForeColor = System.Drawing.Color.DimGray;
            this.label14.Name = "label14";
            // 
            // cb_vanePositionBitStatus
            // 
            resources.ApplyResources(this.cb_vanePositionBitStatus, "cb_vanePositionBitStatus");
            this.cb_vanePositionBitStatus.Name = "cb_vanePositionBitStatus";
            this.cb_vanePositionBitStatus.UseSelectable = true;
            this.cb_vanePositionBitStatus.CheckedChanged += new System.EventHandler(this.VanePos_Validated);
            // 
            // cb_vanePositionBitControl
            // 
            resources.ApplyResources(this.cb_vanePositionBitControl, "cb_vanePositionBitControl");
            this.cb_vanePositionBitControl.Name = "cb_vanePositionBitControl";
            this.cb_vanePositionBitControl.UseSelectable = true;
            this.cb_vanePositionBitControl.CheckedChanged += new System.EventHandler(this.VanePos_Validated);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // cb_vanePosAutoEnabled
            // 
            resources.ApplyResources(this.cb_vanePosAutoEnabled, "cb_vanePosAutoEnabled");
            this.cb_vanePosAutoEnabled.Name = "cb_vanePosAutoEnabled";
            this.cb_vanePosAutoEnabled.UseSelectable = true;
            this.cb_vanePosAutoEnabled.CheckedChanged += new System.EventHandler(this.VanePos_Validated);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // cb_fanSpeedAutoEnabled
            // 
            resources.ApplyResources(this.cb_fanSpeedAutoEnabled, "cb_fanSpeedAutoEnabled");
            this.cb_fanSpeedAutoEnabled.Name = "cb_fanSpeedAutoEnabled";
            this.cb_fanSpeedAutoEnabled.UseSelectable = true;
            this.cb_fanSpeedAutoEnabled.CheckedChanged += new System.EventHandler(this.FanSpeed_Validated);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // cb_opModeSetback
            // 
            resources.ApplyResources(this.cb_opModeSetback, "cb_opModeSetback");
            this.cb_opModeSetback.Name = "cb_opModeSetback";
            this.cb_opModeSetback.UseSelectable = true;
            this.cb_opModeSetback.CheckedChanged += new System.EventHandler(this.OpMode_Validated);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.ForeColor = System.Drawing.Color.Black;
            this.label20.Name = "label20";
            // 
            // cb_opModeBaseDPT
            // 
            this.cb_opModeBaseDPT.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_opModeBaseDPT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_opModeBaseDPT, "cb_opModeBaseDPT");
            this.cb_opModeBaseDPT.FormattingEnabled = true;
            this.cb_opModeBaseDPT.Items.AddRange(new object[] {
            resources.GetString("cb_opModeBaseDPT.Items"),
            resources.GetString("cb_opModeBaseDPT.Items1")});
            this.cb_opModeBaseDPT.Name = "cb_opModeBaseDPT";
            this.cb_opModeBaseDPT.SelectedIndexChanged += new System.EventHandler(this.OpMode_Validated);
            // 
            // cb_vanePositionDPT
            // 
            this.cb_vanePositionDPT.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_vanePositionDPT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_vanePositionDPT, "cb_vanePositionDPT");
            this.cb_vanePositionDPT.FormattingEnabled = true;
            this.cb_vanePositionDPT.Items.AddRange(new object[] {
            resources.GetString("cb_vanePositionDPT.Items"),
            resources.GetString("cb_vanePositionDPT.Items1")});
            this.cb_vanePositionDPT.Name = "cb_vanePositionDPT";
            this.cb_vanePositionDPT.SelectedIndexChanged += new System.EventHandler(this.VanePos_Validated);
            // 
            // cb_fanSpeedDPT
            // 
            this.cb_fanSpeedDPT.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_fanSpeedDPT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_fanSpeedDPT, "cb_fanSpeedDPT");
            this.cb_fanSpeedDPT.FormattingEnabled = true;
            this.cb_fanSpeedDPT.Items.AddRange(new object[] {
            resources.GetString("cb_fanSpeedDPT.Items"),
            resources.GetString("cb_fanSpeedDPT.Items1")});
            this.cb_fanSpeedDPT.Name = "cb_fanSpeedDPT";
            this.cb_fanSpeedDPT.SelectedIndexChanged += new System.EventHandler(this.FanSpeed_Validated);
            // 
            // p_vanesPosition
            // 
            this.p_vanesPosition.Controls.Add(this.panel5);
            this.p_vanesPosition.Controls.Add(this.label14);
            this.p_vanesPosition.Controls.Add(this.label13);
            this.p_vanesPosition.Controls.Add(this.cb_vanePositionDPT);
            this.p_vanesPosition.Controls.Add(this.label15);
            this.p_vanesPosition.Controls.Add(this.cb_vanePositionBitControl);
            this.p_vanesPosition.Controls.Add(this.cb_vanePositionBitStatus);
            this.p_vanesPosition.Controls.Add(this.label16);
            this.p_vanesPosition.Controls.Add(this.cb_vanePosAutoEnabled);
            resources.ApplyResources(this.p_vanesPosition, "p_vanesPosition");
            this.p_vanesPosition.Name = "p_vanesPosition";
            // 
            // frmInternalKNX_HVAC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.p_vanesPosition);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.cb_opModeSetback);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.cb_opModeBaseDPT);
            this.Controls.Add(this.cb_fanSpeedAutoEnabled);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.cb_fanSpeedBitStatus);
            this.Controls.Add(this.cb_fanSpeedBitControl);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.cb_opModeBitStatus);
            this.Controls.Add(this.cb_opModeBitControl);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cb_fanSpeedDPT);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cb_tempSensorEnabled);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cb_opModeDPT5001);
            this.Controls.Add(this.cb_opModeDPT1001);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cb_useExtAddresses);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tb_physicalAddress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmInternalKNX_HVAC";
            this.Load += new System.EventHandler(this.frmInternalKNX_HVAC_Load);
            this.p_vanesPosition.ResumeLayout(false);
            this.p_vanesPosition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
