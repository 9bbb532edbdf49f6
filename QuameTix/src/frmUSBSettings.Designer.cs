namespace QuameTix
{
    partial class frmUSBSettings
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUSBSettings));
            this.p_usb = new System.Windows.Forms.Panel();
            this.p_logAdvanced = new System.Windows.Forms.Panel();
            this.p_verbose = new System.Windows.Forms.Panel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.nb_verboseLevel = new NumericBoxEx();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.nb_debugLevel = new NumericBoxEx();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.cb_commsEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.cb_sponsEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cb_saveFirmEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.cb_saveProjEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.cb_getProjEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.cb_getLogsEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.label33 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn2 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tt_usbHost = new MetroFramework.Components.MetroToolTip();
            this.p_usb.SuspendLayout();
            this.p_logAdvanced.SuspendLayout();
            this.p_verbose.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_verboseLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_debugLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // p_usb
            // 
            resources.ApplyResources(this.p_usb, "p_usb");
            this.p_usb.Controls.Add(this.p_logAdvanced);
            this.p_usb.Controls.Add(this.panel3);
            this.p_usb.Controls.Add(this.cb_saveFirmEnabled);
            this.p_usb.Controls.Add(this.cb_saveProjEnabled);
            this.p_usb.Controls.Add(this.label3);
            this.p_usb.Controls.Add(this.label4);
            this.p_usb.Controls.Add(this.label1);
            this.p_usb.Controls.Add(this.label15);
            this.p_usb.Controls.Add(this.panel1);
            this.p_usb.Controls.Add(this.label2);
            this.p_usb.Controls.Add(this.panel2);
            this.p_usb.Controls.Add(this.label11);
            this.p_usb.Controls.Add(this.cb_getProjEnabled);
            this.p_usb.Controls.Add(this.cb_getLogsEnabled);
            this.p_usb.Controls.Add(this.label33);
            this.p_usb.Controls.Add(this.b_cancel);
            this.p_usb.Controls.Add(this.b_save);
            this.p_usb.Name = "p_usb";
            // 
            // p_logAdvanced
            // 
            this.p_logAdvanced.Controls.Add(this.p_verbose);
            this.p_logAdvanced.Controls.Add(this.label8);
            this.p_logAdvanced.Controls.Add(this.nb_debugLevel);
            this.p_logAdvanced.Controls.Add(this.label6);
            this.p_logAdvanced.Controls.Add(this.cb_commsEnabled);
            this.p_logAdvanced.Controls.Add(this.label5);
            this.p_logAdvanced.Controls.Add(this.cb_sponsEnabled);
            resources.ApplyResources(this.p_logAdvanced, "p_logAdvanced");
            this.p_logAdvanced.Name = "p_logAdvanced";
            // 
            // p_verbose
            // 
            this.p_verbose.Controls.Add(this.label7);
            this.p_verbose.Controls.Add(this.nb_verboseLevel);
            resources.ApplyResources(this.p_verbose, "p_verbose");
            this.p_verbose.Name = "p_verbose";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // nb_verboseLevel
            // 
            resources.ApplyResources(this.nb_verboseLevel, "nb_verboseLevel");
            this.nb_verboseLevel.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_verboseLevel.Name = "nb_verboseLevel";
            this.nb_verboseLevel.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // nb_debugLevel
            // 
            resources.ApplyResources(this.nb_debugLevel, "nb_debugLevel");
            this.nb_debugLevel.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_debugLevel.Name = "nb_debugLevel";
            this.nb_debugLevel.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // cb_commsEnabled
            // 
            resources.ApplyResources(this.cb_commsEnabled, "cb_commsEnabled");
            this.cb_commsEnabled.Name = "cb_commsEnabled";
            this.cb_commsEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_commsEnabled.UseSelectable = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // cb_sponsEnabled
            // 
            resources.ApplyResources(this.cb_sponsEnabled, "cb_sponsEnabled");
            this.cb_sponsEnabled.Name = "cb_sponsEnabled";
            this.cb_sponsEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_sponsEnabled.UseSelectable = true;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // cb_saveFirmEnabled
            // 
            resources.ApplyResources(this.cb_saveFirmEnabled, "cb_saveFirmEnabled");
            this.cb_saveFirmEnabled.Name = "cb_saveFirmEnabled";
            this.cb_saveFirmEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_saveFirmEnabled.UseSelectable = true;
            // 
            // cb_saveProjEnabled
            // 
            resources.ApplyResources(this.cb_saveProjEnabled, "cb_saveProjEnabled");
            this.cb_saveProjEnabled.Name = "cb_saveProjEnabled";
            this.cb_saveProjEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_saveProjEnabled.UseSelectable = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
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
            // cb_getProjEnabled
            // 
            resources.ApplyResources(this.cb_getProjEnabled, "cb_getProjEnabled");
            this.cb_getProjEnabled.Name = "cb_getProjEnabled";
            this.cb_getProjEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_getProjEnabled.UseSelectable = true;
            // 
            // cb_getLogsEnabled
            // 
            resources.ApplyResources(this.cb_getLogsEnabled, "cb_getLogsEnabled");
            this.cb_getLogsEnabled.Name = "cb_getLogsEnabled";
            this.cb_getLogsEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_getLogsEnabled.UseSelectable = true;
            this.cb_getLogsEnabled.CheckedChanged += new System.EventHandler(this.cb_getLogsEnabled_CheckedChanged);
            // 
            // label33
            // 
            this.label33.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label33.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label33.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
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
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewButtonColumn1
            // 
            this.dataGridViewButtonColumn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
            this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewButtonColumn2
            // 
            this.dataGridViewButtonColumn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.dataGridViewButtonColumn2, "dataGridViewButtonColumn2");
            this.dataGridViewButtonColumn2.Name = "dataGridViewButtonColumn2";
            // 
            // tt_usbHost
            // 
            this.tt_usbHost.StyleManager = null;
            // 
            // frmUSBSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_usb);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUSBSettings";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmUSBSettings_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmUSBSettings_KeyDown);
            this.p_usb.ResumeLayout(false);
            this.p_usb.PerformLayout();
            this.p_logAdvanced.ResumeLayout(false);
            this.p_logAdvanced.PerformLayout();
            this.p_verbose.ResumeLayout(false);
            this.p_verbose.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_verboseLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_debugLevel)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        protected internal System.Windows.Forms.Panel p_usb;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn2;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal System.Windows.Forms.Panel panel3;
        private NumericBoxEx nb_verboseLevel;
        private NumericBoxEx nb_debugLevel;
        protected internal System.Windows.Forms.Panel p_logAdvanced;
        protected internal System.Windows.Forms.Panel p_verbose;
        protected internal MetroFramework.Components.MetroToolTip tt_usbHost;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroLabel label33;
        private MetroFramework.Controls.MetroCheckBox cb_getProjEnabled;
        private MetroFramework.Controls.MetroCheckBox cb_getLogsEnabled;
        private MetroFramework.Controls.MetroLabel label2;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Controls.MetroCheckBox cb_saveFirmEnabled;
        private MetroFramework.Controls.MetroCheckBox cb_saveProjEnabled;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel label15;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroCheckBox cb_commsEnabled;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroCheckBox cb_sponsEnabled;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label7;
    }
}
