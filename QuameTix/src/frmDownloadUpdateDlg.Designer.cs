namespace QuameTix
{
    partial class frmDownloadUpdateDlg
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
            this.l_info = new MetroFramework.Controls.MetroLabel();
            this.l_file = new MetroFramework.Controls.MetroLabel();
            this.pb_download = new MetroFramework.Controls.MetroProgressBar();
            this.l_percent = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // l_info
            // 
            this.l_info.Location = new System.Drawing.Point(20, 60);
            this.l_info.Name = "l_info";
            this.l_info.Size = new System.Drawing.Size(380, 20);
            this.l_info.Text = "Downloading...";
            // 
            // l_file
            // 
            this.l_file.Location = new System.Drawing.Point(20, 82);
            this.l_file.Name = "l_file";
            this.l_file.Size = new System.Drawing.Size(380, 20);
            this.l_file.Text = "";
            // 
            // pb_download
            // 
            this.pb_download.Location = new System.Drawing.Point(20, 110);
            this.pb_download.Maximum = 100;
            this.pb_download.Name = "pb_download";
            this.pb_download.Size = new System.Drawing.Size(320, 20);
            // 
            // l_percent
            // 
            this.l_percent.Location = new System.Drawing.Point(348, 110);
            this.l_percent.Name = "l_percent";
            this.l_percent.Size = new System.Drawing.Size(52, 20);
            this.l_percent.Text = "0 %";
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(315, 145);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 0;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDownloadUpdateDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(420, 190);
            this.ControlBox = false;
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.l_percent);
            this.Controls.Add(this.pb_download);
            this.Controls.Add(this.l_file);
            this.Controls.Add(this.l_info);
            this.Name = "frmDownloadUpdateDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Download";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDownloadUpdateDlg_FormClosing);
            this.Shown += new System.EventHandler(this.frmDownloadUpdateDlg_Shown);
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_info;
        private MetroFramework.Controls.MetroLabel l_file;
        private MetroFramework.Controls.MetroProgressBar pb_download;
        private MetroFramework.Controls.MetroLabel l_percent;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
