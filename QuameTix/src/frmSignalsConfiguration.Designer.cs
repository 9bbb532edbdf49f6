namespace QuameTix
{
    partial class frmSignalsConfiguration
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

        /// <summary>
        /// Every control sits in the panel p_columns, because CommonUtils.EventsChangedOnForm
        /// walks the form's controls as panels.
        /// </summary>
        private void InitializeComponent()
        {
            this.p_columns = new System.Windows.Forms.Panel();
            this.l_common = new MetroFramework.Controls.MetroLabel();
            this.flp_common = new System.Windows.Forms.FlowLayoutPanel();
            this.l_internal = new MetroFramework.Controls.MetroLabel();
            this.flp_internal = new System.Windows.Forms.FlowLayoutPanel();
            this.l_external = new MetroFramework.Controls.MetroLabel();
            this.flp_external = new System.Windows.Forms.FlowLayoutPanel();
            this.b_all = new MetroFramework.Controls.MetroButton();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.p_columns.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_columns
            // 
            this.p_columns.Controls.Add(this.l_common);
            this.p_columns.Controls.Add(this.flp_common);
            this.p_columns.Controls.Add(this.l_internal);
            this.p_columns.Controls.Add(this.flp_internal);
            this.p_columns.Controls.Add(this.l_external);
            this.p_columns.Controls.Add(this.flp_external);
            this.p_columns.Controls.Add(this.b_all);
            this.p_columns.Controls.Add(this.b_ok);
            this.p_columns.Controls.Add(this.b_cancel);
            this.p_columns.Location = new System.Drawing.Point(20, 60);
            this.p_columns.Name = "p_columns";
            this.p_columns.Size = new System.Drawing.Size(620, 440);
            // 
            // l_common
            // 
            this.l_common.Location = new System.Drawing.Point(0, 0);
            this.l_common.Name = "l_common";
            this.l_common.Size = new System.Drawing.Size(600, 20);
            this.l_common.Text = "General";
            // 
            // flp_common
            // 
            this.flp_common.AutoScroll = true;
            this.flp_common.Location = new System.Drawing.Point(0, 22);
            this.flp_common.Name = "flp_common";
            this.flp_common.Size = new System.Drawing.Size(620, 60);
            // 
            // l_internal
            // 
            this.l_internal.Location = new System.Drawing.Point(0, 88);
            this.l_internal.Name = "l_internal";
            this.l_internal.Size = new System.Drawing.Size(600, 20);
            this.l_internal.Text = "Internal protocol";
            // 
            // flp_internal
            // 
            this.flp_internal.AutoScroll = true;
            this.flp_internal.Location = new System.Drawing.Point(0, 110);
            this.flp_internal.Name = "flp_internal";
            this.flp_internal.Size = new System.Drawing.Size(620, 120);
            // 
            // l_external
            // 
            this.l_external.Location = new System.Drawing.Point(0, 236);
            this.l_external.Name = "l_external";
            this.l_external.Size = new System.Drawing.Size(600, 20);
            this.l_external.Text = "External protocol";
            // 
            // flp_external
            // 
            this.flp_external.AutoScroll = true;
            this.flp_external.Location = new System.Drawing.Point(0, 258);
            this.flp_external.Name = "flp_external";
            this.flp_external.Size = new System.Drawing.Size(620, 130);
            // 
            // b_all
            // 
            this.b_all.Location = new System.Drawing.Point(0, 405);
            this.b_all.Name = "b_all";
            this.b_all.Size = new System.Drawing.Size(100, 28);
            this.b_all.TabIndex = 0;
            this.b_all.Text = "Show all";
            this.b_all.Click += new System.EventHandler(this.b_all_Click);
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(440, 405);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 1;
            this.b_ok.Text = "OK";
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(535, 405);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmSignalsConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(660, 520);
            this.Controls.Add(this.p_columns);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSignalsConfiguration";
            this.ShowInTaskbar = false;
            this.Text = "Signals configuration";
            this.p_columns.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel p_columns;
        private MetroFramework.Controls.MetroLabel l_common;
        private System.Windows.Forms.FlowLayoutPanel flp_common;
        private MetroFramework.Controls.MetroLabel l_internal;
        private System.Windows.Forms.FlowLayoutPanel flp_internal;
        private MetroFramework.Controls.MetroLabel l_external;
        private System.Windows.Forms.FlowLayoutPanel flp_external;
        private MetroFramework.Controls.MetroButton b_all;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
