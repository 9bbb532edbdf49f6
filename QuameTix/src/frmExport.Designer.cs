namespace QuameTix
{
    partial class frmExport
    {
        protected internal System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExport));
            this.p_export = new TransparentPanel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.tc_exportMode = new CustomTabControlLeft();
            this.tp_excel = new System.Windows.Forms.TabPage();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_export = new MetroFramework.Controls.MetroButton();
            this.tp_edeBacnet = new System.Windows.Forms.TabPage();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.b_exportEDE = new MetroFramework.Controls.MetroButton();
            this.tp_gsdPRT = new System.Windows.Forms.TabPage();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.b_exportGSD = new MetroFramework.Controls.MetroButton();
            this.p_export.SuspendLayout();
            this.tc_exportMode.SuspendLayout();
            this.tp_excel.SuspendLayout();
            this.tp_edeBacnet.SuspendLayout();
            this.tp_gsdPRT.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_export
            // 
            resources.ApplyResources(this.p_export, "p_export");
            this.p_export.Controls.Add(this.b_cancel);
            this.p_export.Controls.Add(this.tc_exportMode);
            this.p_export.Name = "p_export";
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_cancel.ForeColor = System.Drawing.Color.DimGray;
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.UseVisualStyleBackColor = false;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // tc_exportMode
            // 
            resources.ApplyResources(this.tc_exportMode, "tc_exportMode");
            this.tc_exportMode.Controls.Add(this.tp_excel);
            this.tc_exportMode.Controls.Add(this.tp_edeBacnet);
            this.tc_exportMode.Controls.Add(this.tp_gsdPRT);
            this.tc_exportMode.Multiline = true;
            this.tc_exportMode.Name = "tc_exportMode";
            this.tc_exportMode.SelectedIndex = 0;
            this.tc_exportMode.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // tp_excel
            // 
            this.tp_excel.BackColor = System.Drawing.Color.White;
            this.tp_excel.Controls.Add(this.label1);
            this.tp_excel.Controls.Add(this.b_export);
            resources.ApplyResources(this.tp_excel, "tp_excel");
            this.tp_excel.Name = "tp_excel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // b_export
            // 
            this.b_export.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_export.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_export, "b_export");
            this.b_export.Name = "b_export";
            this.b_export.UseSelectable = true;
            this.b_export.UseVisualStyleBackColor = false;
            this.b_export.Click += new System.EventHandler(this.b_export_Click);
            // 
            // tp_edeBacnet
            // 
            this.tp_edeBacnet.BackColor = System.Drawing.Color.White;
            this.tp_edeBacnet.Controls.Add(this.label2);
            this.tp_edeBacnet.Controls.Add(this.b_exportEDE);
            resources.ApplyResources(this.tp_edeBacnet, "tp_edeBacnet");
            this.tp_edeBacnet.Name = "tp_edeBacnet";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // b_exportEDE
            // 
            this.b_exportEDE.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_exportEDE.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_exportEDE, "b_exportEDE");
            this.b_exportEDE.Name = "b_exportEDE";
            this.b_exportEDE.UseSelectable = true;
            this.b_exportEDE.UseVisualStyleBackColor = false;
            this.b_exportEDE.Click += new System.EventHandler(this.b_exportEDE_Click);
            // 
            // tp_gsdPRT
            // 
            this.tp_gsdPRT.BackColor = System.Drawing.Color.White;
            this.tp_gsdPRT.Controls.Add(this.metroLabel1);
            this.tp_gsdPRT.Controls.Add(this.b_exportGSD);
            resources.ApplyResources(this.tp_gsdPRT, "tp_gsdPRT");
            this.tp_gsdPRT.Name = "tp_gsdPRT";
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = System.Drawing.Color.DimGray;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // b_exportGSD
            // 
            this.b_exportGSD.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_exportGSD.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_exportGSD, "b_exportGSD");
            this.b_exportGSD.Name = "b_exportGSD";
            this.b_exportGSD.UseSelectable = true;
            this.b_exportGSD.UseVisualStyleBackColor = false;
            this.b_exportGSD.Click += new System.EventHandler(this.b_exportGSD_Click);
            // 
            // frmExport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_export);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmExport";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmExport_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmExport_KeyDown);
            this.p_export.ResumeLayout(false);
            this.tc_exportMode.ResumeLayout(false);
            this.tp_excel.ResumeLayout(false);
            this.tp_excel.PerformLayout();
            this.tp_edeBacnet.ResumeLayout(false);
            this.tp_edeBacnet.PerformLayout();
            this.tp_gsdPRT.ResumeLayout(false);
            this.tp_gsdPRT.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TransparentPanel p_export;
        private CustomTabControlLeft tc_exportMode;
        protected internal System.Windows.Forms.TabPage tp_excel;
        protected internal System.Windows.Forms.TabPage tp_edeBacnet;
        protected internal System.Windows.Forms.TabPage tp_gsdPRT;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroButton b_export;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel label2;
        private MetroFramework.Controls.MetroButton b_exportEDE;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private MetroFramework.Controls.MetroButton b_exportGSD;
    }
}
