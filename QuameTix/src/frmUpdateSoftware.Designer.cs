namespace QuameTix
{
    partial class frmUpdateSoftware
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
            this.l_title = new MetroFramework.Controls.MetroLabel();
            this.l_versions = new MetroFramework.Controls.MetroLabel();
            this.tb_changelog = new System.Windows.Forms.TextBox();
            this.b_update = new MetroFramework.Controls.MetroButton();
            this.b_skip = new MetroFramework.Controls.MetroButton();
            this.b_remindLater = new MetroFramework.Controls.MetroButton();
            this.cb_remindLater = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // l_title
            // 
            this.l_title.Location = new System.Drawing.Point(20, 60);
            this.l_title.Name = "l_title";
            this.l_title.Size = new System.Drawing.Size(500, 22);
            this.l_title.Text = "A new version is available";
            // 
            // l_versions
            // 
            this.l_versions.Location = new System.Drawing.Point(20, 85);
            this.l_versions.Name = "l_versions";
            this.l_versions.Size = new System.Drawing.Size(500, 22);
            this.l_versions.Text = "Version";
            // 
            // tb_changelog
            // 
            this.tb_changelog.BackColor = System.Drawing.Color.White;
            this.tb_changelog.Location = new System.Drawing.Point(20, 115);
            this.tb_changelog.Multiline = true;
            this.tb_changelog.Name = "tb_changelog";
            this.tb_changelog.ReadOnly = true;
            this.tb_changelog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_changelog.Size = new System.Drawing.Size(500, 180);
            this.tb_changelog.TabStop = false;
            // 
            // b_update
            // 
            this.b_update.Location = new System.Drawing.Point(20, 310);
            this.b_update.Name = "b_update";
            this.b_update.Size = new System.Drawing.Size(110, 28);
            this.b_update.TabIndex = 0;
            this.b_update.Text = "Update";
            this.b_update.Click += new System.EventHandler(this.b_update_Click);
            // 
            // b_skip
            // 
            this.b_skip.Location = new System.Drawing.Point(140, 310);
            this.b_skip.Name = "b_skip";
            this.b_skip.Size = new System.Drawing.Size(110, 28);
            this.b_skip.TabIndex = 1;
            this.b_skip.Text = "Skip this version";
            this.b_skip.Click += new System.EventHandler(this.b_skip_Click);
            // 
            // cb_remindLater
            // 
            this.cb_remindLater.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_remindLater.Location = new System.Drawing.Point(270, 314);
            this.cb_remindLater.Name = "cb_remindLater";
            this.cb_remindLater.Size = new System.Drawing.Size(130, 21);
            this.cb_remindLater.TabIndex = 2;
            // 
            // b_remindLater
            // 
            this.b_remindLater.Location = new System.Drawing.Point(410, 310);
            this.b_remindLater.Name = "b_remindLater";
            this.b_remindLater.Size = new System.Drawing.Size(110, 28);
            this.b_remindLater.TabIndex = 3;
            this.b_remindLater.Text = "Remind me later";
            this.b_remindLater.Click += new System.EventHandler(this.b_remindLater_Click);
            // 
            // frmUpdateSoftware
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(540, 355);
            this.Controls.Add(this.b_remindLater);
            this.Controls.Add(this.cb_remindLater);
            this.Controls.Add(this.b_skip);
            this.Controls.Add(this.b_update);
            this.Controls.Add(this.tb_changelog);
            this.Controls.Add(this.l_versions);
            this.Controls.Add(this.l_title);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUpdateSoftware";
            this.ShowInTaskbar = false;
            this.Text = "Software update";
            this.Load += new System.EventHandler(this.frmUpdateSoftware_Load);
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_title;
        private MetroFramework.Controls.MetroLabel l_versions;
        private System.Windows.Forms.TextBox tb_changelog;
        private MetroFramework.Controls.MetroButton b_update;
        private MetroFramework.Controls.MetroButton b_skip;
        private MetroFramework.Controls.MetroButton b_remindLater;
        private System.Windows.Forms.ComboBox cb_remindLater;
    }
}
