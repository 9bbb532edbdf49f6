namespace QuameTix
{
    partial class frmDiagnosticBox
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        protected internal System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiagnosticBox));
            this.p_DiagnosticBox = new System.Windows.Forms.Panel();
            this.ts_barMenu = new System.Windows.Forms.ToolStrip();
            this.b_testHW = new System.Windows.Forms.ToolStripButton();
            this.b_autoLogs = new System.Windows.Forms.ToolStripSplitButton();
            this.enableLogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.b_supportMode = new System.Windows.Forms.ToolStripButton();
            this.b_adminMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.b_sendCMD = new System.Windows.Forms.ToolStripSplitButton();
            this.sendINFOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendRESETToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableCOMMSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableDEBUGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.b_preset = new System.Windows.Forms.ToolStripSplitButton();
            this.b_preset1 = new System.Windows.Forms.ToolStripMenuItem();
            this.b_preset2 = new System.Windows.Forms.ToolStripMenuItem();
            this.b_preset3 = new System.Windows.Forms.ToolStripMenuItem();
            this.b_preset4 = new System.Windows.Forms.ToolStripMenuItem();
            this.b_preset5 = new System.Windows.Forms.ToolStripMenuItem();
            this.tt_diagnostic = new MetroFramework.Components.MetroToolTip();
            this.p_DiagnosticBox.SuspendLayout();
            this.ts_barMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_DiagnosticBox
            // 
            resources.ApplyResources(this.p_DiagnosticBox, "p_DiagnosticBox");
            this.p_DiagnosticBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.p_DiagnosticBox.Controls.Add(this.ts_barMenu);
            this.p_DiagnosticBox.Name = "p_DiagnosticBox";
            // 
            // ts_barMenu
            // 
            this.ts_barMenu.AllowItemReorder = true;
            resources.ApplyResources(this.ts_barMenu, "ts_barMenu");
            this.ts_barMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.ts_barMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ts_barMenu.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.ts_barMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.b_testHW,
            this.b_autoLogs,
            this.b_supportMode,
            this.b_adminMode,
            this.toolStripSeparator1,
            this.b_sendCMD,
            this.b_preset});
            this.ts_barMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.ts_barMenu.Name = "ts_barMenu";
            // 
            // b_testHW
            // 
            this.b_testHW.AutoToolTip = false;
            resources.ApplyResources(this.b_testHW, "b_testHW");
            this.b_testHW.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.b_testHW.Image = global::QuameTix.Properties.Resources.diag_hardware;
            this.b_testHW.Name = "b_testHW";
            this.b_testHW.Click += new System.EventHandler(this.b_testHW_Click);
            // 
            // b_autoLogs
            // 
            this.b_autoLogs.AutoToolTip = false;
            resources.ApplyResources(this.b_autoLogs, "b_autoLogs");
            this.b_autoLogs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.b_autoLogs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableLogsToolStripMenuItem,
            this.saveProjectToolStripMenuItem});
            this.b_autoLogs.Image = global::QuameTix.Properties.Resources.diag_log;
            this.b_autoLogs.Name = "b_autoLogs";
            // 
            // enableLogsToolStripMenuItem
            // 
            this.enableLogsToolStripMenuItem.Name = "enableLogsToolStripMenuItem";
            resources.ApplyResources(this.enableLogsToolStripMenuItem, "enableLogsToolStripMenuItem");
            this.enableLogsToolStripMenuItem.Click += new System.EventHandler(this.enableLogsToolStripMenuItem_Click);
            // 
            // saveProjectToolStripMenuItem
            // 
            this.saveProjectToolStripMenuItem.Checked = true;
            this.saveProjectToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.saveProjectToolStripMenuItem.Name = "saveProjectToolStripMenuItem";
            resources.ApplyResources(this.saveProjectToolStripMenuItem, "saveProjectToolStripMenuItem");
            this.saveProjectToolStripMenuItem.Click += new System.EventHandler(this.saveProjectToolStripMenuItem_Click);
            // 
            // b_supportMode
            // 
            this.b_supportMode.AutoToolTip = false;
            resources.ApplyResources(this.b_supportMode, "b_supportMode");
            this.b_supportMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.b_supportMode.Image = global::QuameTix.Properties.Resources.diag_support;
            this.b_supportMode.Name = "b_supportMode";
            this.b_supportMode.Click += new System.EventHandler(this.b_supportMode_Click);
            // 
            // b_adminMode
            // 
            this.b_adminMode.AutoToolTip = false;
            resources.ApplyResources(this.b_adminMode, "b_adminMode");
            this.b_adminMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.b_adminMode.Image = global::QuameTix.Properties.Resources.diag_admin;
            this.b_adminMode.Name = "b_adminMode";
            this.b_adminMode.Click += new System.EventHandler(this.b_adminMode_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // b_sendCMD
            // 
            this.b_sendCMD.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.b_sendCMD.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendINFOToolStripMenuItem,
            this.sendRESETToolStripMenuItem,
            this.enableCOMMSToolStripMenuItem,
            this.enableDEBUGToolStripMenuItem});
            this.b_sendCMD.Image = global::QuameTix.Properties.Resources.diag_cmd;
            resources.ApplyResources(this.b_sendCMD, "b_sendCMD");
            this.b_sendCMD.Name = "b_sendCMD";
            // 
            // sendINFOToolStripMenuItem
            // 
            resources.ApplyResources(this.sendINFOToolStripMenuItem, "sendINFOToolStripMenuItem");
            this.sendINFOToolStripMenuItem.Name = "sendINFOToolStripMenuItem";
            this.sendINFOToolStripMenuItem.Click += new System.EventHandler(this.sendINFOToolStripMenuItem_Click);
            // 
            // sendRESETToolStripMenuItem
            // 
            resources.ApplyResources(this.sendRESETToolStripMenuItem, "sendRESETToolStripMenuItem");
            this.sendRESETToolStripMenuItem.Name = "sendRESETToolStripMenuItem";
            this.sendRESETToolStripMenuItem.Click += new System.EventHandler(this.sendRESETToolStripMenuItem_Click);
            // 
            // enableCOMMSToolStripMenuItem
            // 
            resources.ApplyResources(this.enableCOMMSToolStripMenuItem, "enableCOMMSToolStripMenuItem");
            this.enableCOMMSToolStripMenuItem.CheckOnClick = true;
            this.enableCOMMSToolStripMenuItem.Name = "enableCOMMSToolStripMenuItem";
            this.enableCOMMSToolStripMenuItem.Click += new System.EventHandler(this.enableCOMMSToolStripMenuItem_Click);
            // 
            // enableDEBUGToolStripMenuItem
            // 
            resources.ApplyResources(this.enableDEBUGToolStripMenuItem, "enableDEBUGToolStripMenuItem");
            this.enableDEBUGToolStripMenuItem.CheckOnClick = true;
            this.enableDEBUGToolStripMenuItem.Name = "enableDEBUGToolStripMenuItem";
            this.enableDEBUGToolStripMenuItem.Click += new System.EventHandler(this.enableDEBUGToolStripMenuItem_Click);
            // 
            // b_preset
            // 
            this.b_preset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.b_preset.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.b_preset1,
            this.b_preset2,
            this.b_preset3,
            this.b_preset4,
            this.b_preset5});
            this.b_preset.Image = global::QuameTix.Properties.Resources.diag_preset;
            resources.ApplyResources(this.b_preset, "b_preset");
            this.b_preset.Name = "b_preset";
            // 
            // b_preset1
            // 
            this.b_preset1.Name = "b_preset1";
            resources.ApplyResources(this.b_preset1, "b_preset1");
            this.b_preset1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // b_preset2
            // 
            this.b_preset2.Name = "b_preset2";
            resources.ApplyResources(this.b_preset2, "b_preset2");
            this.b_preset2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // b_preset3
            // 
            this.b_preset3.Name = "b_preset3";
            resources.ApplyResources(this.b_preset3, "b_preset3");
            this.b_preset3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // b_preset4
            // 
            this.b_preset4.Name = "b_preset4";
            resources.ApplyResources(this.b_preset4, "b_preset4");
            this.b_preset4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // b_preset5
            // 
            this.b_preset5.Name = "b_preset5";
            resources.ApplyResources(this.b_preset5, "b_preset5");
            this.b_preset5.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // 
            // frmDiagnosticBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_DiagnosticBox);
            this.Name = "frmDiagnosticBox";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;
            this.Load += new System.EventHandler(this.frmDiagnosticBox_Load);
            this.SizeChanged += new System.EventHandler(this.frmDiagnosticBox_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDiagnosticBox_KeyDown);
            this.p_DiagnosticBox.ResumeLayout(false);
            this.ts_barMenu.ResumeLayout(false);
            this.ts_barMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        protected internal System.Windows.Forms.Panel p_DiagnosticBox;
        protected internal MetroFramework.Components.MetroToolTip tt_diagnostic;
        protected internal System.Windows.Forms.ToolStrip ts_barMenu;
        protected internal System.Windows.Forms.ToolStripSplitButton b_autoLogs;
        protected internal System.Windows.Forms.ToolStripButton b_adminMode;
        protected internal System.Windows.Forms.ToolStripButton b_testHW;
        protected internal System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        protected internal System.Windows.Forms.ToolStripButton b_supportMode;
        protected internal System.Windows.Forms.ToolStripSplitButton b_sendCMD;
        protected internal System.Windows.Forms.ToolStripMenuItem sendINFOToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem sendRESETToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem enableCOMMSToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripSplitButton b_preset;
        protected internal System.Windows.Forms.ToolStripMenuItem b_preset1;
        protected internal System.Windows.Forms.ToolStripMenuItem b_preset2;
        protected internal System.Windows.Forms.ToolStripMenuItem b_preset3;
        protected internal System.Windows.Forms.ToolStripMenuItem b_preset4;
        protected internal System.Windows.Forms.ToolStripMenuItem b_preset5;
        protected internal System.Windows.Forms.ToolStripMenuItem enableDEBUGToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem saveProjectToolStripMenuItem;
        protected internal System.Windows.Forms.ToolStripMenuItem enableLogsToolStripMenuItem;
    }
}
