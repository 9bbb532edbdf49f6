namespace QuameTix.Forms.Modals
{
    partial class frmFirmwareUpdate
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
            this.l_version = new MetroFramework.Controls.MetroLabel();
            this.tb_changelog = new System.Windows.Forms.TextBox();
            this.b_download = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // l_version
            // 
            this.l_version.Location = new System.Drawing.Point(20, 60);
            this.l_version.Name = "l_version";
            this.l_version.Size = new System.Drawing.Size(440, 22);
            this.l_version.Text = "Firmware version";
            // 
            // tb_changelog
            // 
            this.tb_changelog.BackColor = System.Drawing.Color.White;
            this.tb_changelog.Location = new System.Drawing.Point(20, 90);
            this.tb_changelog.Multiline = true;
            this.tb_changelog.Name = "tb_changelog";
            this.tb_changelog.ReadOnly = true;
            this.tb_changelog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_changelog.Size = new System.Drawing.Size(440, 180);
            this.tb_changelog.TabStop = false;
            // 
            // b_download
            // 
            this.b_download.Location = new System.Drawing.Point(280, 285);
            this.b_download.Name = "b_download";
            this.b_download.Size = new System.Drawing.Size(85, 28);
            this.b_download.TabIndex = 0;
            this.b_download.Text = "Download";
            this.b_download.Click += new System.EventHandler(this.b_download_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(375, 285);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 1;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmFirmwareUpdate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(480, 330);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_download);
            this.Controls.Add(this.tb_changelog);
            this.Controls.Add(this.l_version);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFirmwareUpdate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Firmware update";
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_version;
        private System.Windows.Forms.TextBox tb_changelog;
        private MetroFramework.Controls.MetroButton b_download;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
