namespace QuameTix
{
    partial class frmView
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
            this.lb_layouts = new System.Windows.Forms.ListBox();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // l_info
            // 
            this.l_info.Location = new System.Drawing.Point(20, 60);
            this.l_info.Name = "l_info";
            this.l_info.Size = new System.Drawing.Size(300, 20);
            this.l_info.Text = "Diagnostic layout:";
            // 
            // lb_layouts
            // 
            this.lb_layouts.Location = new System.Drawing.Point(20, 85);
            this.lb_layouts.Name = "lb_layouts";
            this.lb_layouts.Size = new System.Drawing.Size(300, 120);
            this.lb_layouts.TabIndex = 0;
            this.lb_layouts.SelectedIndexChanged += new System.EventHandler(this.lb_layouts_SelectedIndexChanged);
            this.lb_layouts.DoubleClick += new System.EventHandler(this.lb_layouts_DoubleClick);
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(140, 220);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 1;
            this.b_ok.Text = "OK";
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(235, 220);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(340, 265);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.lb_layouts);
            this.Controls.Add(this.l_info);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmView";
            this.ShowInTaskbar = false;
            this.Text = "View";
            this.Load += new System.EventHandler(this.frmView_Load);
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_info;
        private System.Windows.Forms.ListBox lb_layouts;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
