namespace QuameTix
{
    partial class frmAbout_OBRATEC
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout_OBRATEC));
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.l_version = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.b_close = new MetroFramework.Controls.MetroButton();
            this.pb_logoJalvirix = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_logoJalvirix)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Controls.Add(this.linkLabel1);
            this.panel1.Controls.Add(this.b_close);
            this.panel1.Controls.Add(this.pb_logoJalvirix);
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.l_version, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // l_version
            // 
            resources.ApplyResources(this.l_version, "l_version");
            this.l_version.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_version.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_version.ForeColor = System.Drawing.Color.DimGray;
            this.l_version.Name = "l_version";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // b_close
            // 
            resources.ApplyResources(this.b_close, "b_close");
            this.b_close.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            this.b_close.ForeColor = System.Drawing.Color.DimGray;
            this.b_close.Name = "b_close";
            this.b_close.UseSelectable = true;
            this.b_close.UseVisualStyleBackColor = false;
            this.b_close.Click += new System.EventHandler(this.b_close_Click);
            // 
            // pb_logoJalvirix
            // 
            this.pb_logoJalvirix.BackColor = System.Drawing.Color.White;
            this.pb_logoJalvirix.BackgroundImage = QuameTix.Properties.Resources.Logo_Dalletro;
            resources.ApplyResources(this.pb_logoJalvirix, "pb_logoJalvirix");
            this.pb_logoJalvirix.Name = "pb_logoJalvirix";
            this.pb_logoJalvirix.TabStop = false;
            // 
            // frmAbout_OBRATEC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Name = "frmAbout_OBRATEC";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmAbout_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_logoJalvirix)).EndInit();
            this.ResumeLayout(false);
        }

        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.PictureBox pb_logoJalvirix;
        protected internal MetroFramework.Controls.MetroLabel label1;
        protected internal MetroFramework.Controls.MetroLabel l_version;
        protected internal MetroFramework.Controls.MetroButton b_close;
        protected internal MetroFramework.Controls.MetroLabel label2;
        protected internal System.Windows.Forms.LinkLabel linkLabel1;
        protected internal System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
