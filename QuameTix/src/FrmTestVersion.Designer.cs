namespace QuameTix
{
    partial class frmTestVersion
    {
        /// <summary>
        /// Variable del diseñador requerida.
        /// </summary>
        protected internal System.ComponentModel.IContainer components;

        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.PictureBox pb_logoJalvirix;        
        protected internal MetroFramework.Controls.MetroLabel l_warnUpdate;
        protected internal MetroFramework.Controls.MetroLabel l_version;        
        protected internal MetroFramework.Controls.MetroButton b_close;
        protected internal MetroFramework.Controls.MetroLabel l_warnTestVersion;
        protected internal System.Windows.Forms.LinkLabel linkLabel1;
        protected internal System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        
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

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTestVersion));
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.l_warnUpdate = new MetroFramework.Controls.MetroLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.l_version = new MetroFramework.Controls.MetroLabel();
            this.l_warnTestVersion = new MetroFramework.Controls.MetroLabel();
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
            this.panel1.Controls.Add(this.b_close);
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.l_warnUpdate, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.l_version, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.l_warnTestVersion, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.linkLabel1, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.pb_logoJalvirix, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // l_warnUpdate
            // 
            resources.ApplyResources(this.l_warnUpdate, "l_warnUpdate");
            this.l_warnUpdate.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_warnUpdate.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_warnUpdate.ForeColor = System.Drawing.Color.DimGray;
            this.l_warnUpdate.Name = "l_warnUpdate";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // l_version
            // 
            resources.ApplyResources(this.l_version, "l_version");
            this.l_version.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_version.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_version.ForeColor = System.Drawing.Color.DimGray;
            this.l_version.Name = "l_version";
            // 
            // l_warnTestVersion
            // 
            resources.ApplyResources(this.l_warnTestVersion, "l_warnTestVersion");
            this.l_warnTestVersion.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_warnTestVersion.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_warnTestVersion.ForeColor = System.Drawing.Color.DimGray;
            this.l_warnTestVersion.Name = "l_warnTestVersion";
            this.l_warnTestVersion.WrapToLine = true;
            // 
            // b_close
            // 
            resources.ApplyResources(this.b_close, "b_close");
            this.b_close.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_close.ForeColor = System.Drawing.Color.DimGray;
            this.b_close.Name = "b_close";
            this.b_close.UseSelectable = true;
            this.b_close.Click += new System.EventHandler(this.b_close_Click);
            // 
            // pb_logoJalvirix
            // 
            resources.ApplyResources(this.pb_logoJalvirix, "pb_logoJalvirix");
            this.pb_logoJalvirix.BackColor = System.Drawing.Color.White;
            this.pb_logoJalvirix.Name = "pb_logoJalvirix";
            this.pb_logoJalvirix.TabStop = false;
            // 
            // frmTestVersion
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Name = "frmTestVersion";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmTestVersion_Load);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_logoJalvirix)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
