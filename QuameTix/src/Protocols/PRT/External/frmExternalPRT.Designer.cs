namespace QuameTix.Protocols.PRT.External
{
    partial class frmExternalPrt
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExternalPrt));
            this.tt_external = new MetroFramework.Components.MetroToolTip();
            this.panel1 = new System.Windows.Forms.Panel();
            this.l_profinetTitle = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel6 = new MetroFramework.Controls.MetroLabel();
            this.b_exportReport = new MetroFramework.Controls.MetroButton();
            this.metroLabel7 = new MetroFramework.Controls.MetroLabel();
            this.p_extraParameters = new TransparentPanel();
            this.p_advanced = new System.Windows.Forms.FlowLayoutPanel();
            this.p_advancedTrendLogs = new System.Windows.Forms.Panel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.cb_wsEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.cb_hicpEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.cb_ftpEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.cb_advancedConfig = new MetroFramework.Controls.MetroCheckBox();
            this.cb_alignment = new ComboBoxEx();
            this.b_exportTAG = new MetroFramework.Controls.MetroButton();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.b_exportGSD = new MetroFramework.Controls.MetroButton();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.p_extraParameters.SuspendLayout();
            this.p_advanced.SuspendLayout();
            this.p_advancedTrendLogs.SuspendLayout();
            this.SuspendLayout();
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
            // l_profinetTitle
            // 
            resources.ApplyResources(this.l_profinetTitle, "l_profinetTitle");
            this.l_profinetTitle.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_profinetTitle.ForeColor = System.Drawing.Color.DimGray;
            this.l_profinetTitle.Name = "l_profinetTitle";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.metroLabel1.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // metroLabel6
            // 
            resources.ApplyResources(this.metroLabel6, "metroLabel6");
            this.metroLabel6.ForeColor = System.Drawing.Color.Black;
            this.metroLabel6.Name = "metroLabel6";
            // 
            // b_exportReport
            // 
            resources.ApplyResources(this.b_exportReport, "b_exportReport");
            this.b_exportReport.Name = "b_exportReport";
            this.b_exportReport.UseSelectable = true;
            this.b_exportReport.Click += new System.EventHandler(this.b_exportReport_Click);
            // 
            // metroLabel7
            // 
            resources.ApplyResources(this.metroLabel7, "metroLabel7");
            this.metroLabel7.ForeColor = System.Drawing.Color.Black;
            this.metroLabel7.Name = "metroLabel7";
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
            this.p_advanced.Controls.Add(this.p_advancedTrendLogs);
            this.p_advanced.Name = "p_advanced";
            // 
            // p_advancedTrendLogs
            // 
            this.p_advancedTrendLogs.Controls.Add(this.label6);
            this.p_advancedTrendLogs.Controls.Add(this.label7);
            this.p_advancedTrendLogs.Controls.Add(this.label8);
            this.p_advancedTrendLogs.Controls.Add(this.cb_wsEnabled);
            this.p_advancedTrendLogs.Controls.Add(this.cb_hicpEnabled);
            this.p_advancedTrendLogs.Controls.Add(this.cb_ftpEnabled);
            resources.ApplyResources(this.p_advancedTrendLogs, "p_advancedTrendLogs");
            this.p_advancedTrendLogs.Name = "p_advancedTrendLogs";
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
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // cb_wsEnabled
            // 
            resources.ApplyResources(this.cb_wsEnabled, "cb_wsEnabled");
            this.cb_wsEnabled.Checked = true;
            this.cb_wsEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_wsEnabled.Name = "cb_wsEnabled";
            this.cb_wsEnabled.UseSelectable = true;
            this.cb_wsEnabled.CheckedChanged += new System.EventHandler(this.control_Leave);
            // 
            // cb_hicpEnabled
            // 
            resources.ApplyResources(this.cb_hicpEnabled, "cb_hicpEnabled");
            this.cb_hicpEnabled.Checked = true;
            this.cb_hicpEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_hicpEnabled.Name = "cb_hicpEnabled";
            this.cb_hicpEnabled.UseSelectable = true;
            this.cb_hicpEnabled.CheckedChanged += new System.EventHandler(this.control_Leave);
            // 
            // cb_ftpEnabled
            // 
            resources.ApplyResources(this.cb_ftpEnabled, "cb_ftpEnabled");
            this.cb_ftpEnabled.Checked = true;
            this.cb_ftpEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_ftpEnabled.Name = "cb_ftpEnabled";
            this.cb_ftpEnabled.UseSelectable = true;
            this.cb_ftpEnabled.CheckedChanged += new System.EventHandler(this.control_Leave);
            // 
            // cb_advancedConfig
            // 
            resources.ApplyResources(this.cb_advancedConfig, "cb_advancedConfig");
            this.cb_advancedConfig.Name = "cb_advancedConfig";
            this.cb_advancedConfig.UseSelectable = true;
            this.cb_advancedConfig.CheckedChanged += new System.EventHandler(this.cb_advancedConfig_CheckedChanged);
            // 
            // cb_alignment
            // 
            this.cb_alignment.BackColor = System.Drawing.Color.White;
            this.cb_alignment.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_alignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_alignment.DropDownWidth = 134;
            resources.ApplyResources(this.cb_alignment, "cb_alignment");
            this.cb_alignment.FormattingEnabled = true;
            this.cb_alignment.Items.AddRange(new object[] {
            resources.GetString("cb_alignment.Items"),
            resources.GetString("cb_alignment.Items1"),
            resources.GetString("cb_alignment.Items2")});
            this.cb_alignment.Name = "cb_alignment";
            this.cb_alignment.Leave += new System.EventHandler(this.control_Leave);
            // 
            // b_exportTAG
            // 
            resources.ApplyResources(this.b_exportTAG, "b_exportTAG");
            this.b_exportTAG.Name = "b_exportTAG";
            this.b_exportTAG.UseSelectable = true;
            this.b_exportTAG.Click += new System.EventHandler(this.b_exportTAG_Click);
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // b_exportGSD
            // 
            resources.ApplyResources(this.b_exportGSD, "b_exportGSD");
            this.b_exportGSD.Name = "b_exportGSD";
            this.b_exportGSD.UseSelectable = true;
            this.b_exportGSD.Click += new System.EventHandler(this.b_exportGSD_Click);
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.ForeColor = System.Drawing.Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // frmExternalPRT
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.b_exportGSD);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.b_exportTAG);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.p_extraParameters);
            this.Controls.Add(this.metroLabel7);
            this.Controls.Add(this.cb_alignment);
            this.Controls.Add(this.b_exportReport);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.l_profinetTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalPrt";
            this.Load += new System.EventHandler(this.frmExternalPRT_Load);
            this.p_extraParameters.ResumeLayout(false);
            this.p_extraParameters.PerformLayout();
            this.p_advanced.ResumeLayout(false);
            this.p_advancedTrendLogs.ResumeLayout(false);
            this.p_advancedTrendLogs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MetroFramework.Components.MetroToolTip tt_external;
        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel l_profinetTitle;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label8;
        public MetroFramework.Controls.MetroCheckBox cb_wsEnabled;
        public MetroFramework.Controls.MetroCheckBox cb_hicpEnabled;
        public MetroFramework.Controls.MetroCheckBox cb_ftpEnabled;
        private System.Windows.Forms.Panel panel3;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private MetroFramework.Controls.MetroLabel metroLabel6;
        private MetroFramework.Controls.MetroButton b_exportReport;
        public ComboBoxEx cb_alignment;
        private MetroFramework.Controls.MetroLabel metroLabel7;
        public TransparentPanel p_extraParameters;
        public System.Windows.Forms.FlowLayoutPanel p_advanced;
        public System.Windows.Forms.Panel p_advancedTrendLogs;
        public MetroFramework.Controls.MetroCheckBox cb_advancedConfig;
        private MetroFramework.Controls.MetroButton b_exportTAG;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        private MetroFramework.Controls.MetroButton b_exportGSD;
        private MetroFramework.Controls.MetroLabel metroLabel3;
    }
}
