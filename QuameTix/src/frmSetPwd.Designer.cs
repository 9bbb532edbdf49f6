namespace QuameTix
{
    partial class frmSetPwd
    {
        private System.ComponentModel.IContainer components = null;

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
            this.l_password = new MetroFramework.Controls.MetroLabel();
            this.tb_password = new MetroFramework.Controls.MetroTextBox();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // l_password
            // 
            this.l_password.Location = new System.Drawing.Point(20, 70);
            this.l_password.Name = "l_password";
            this.l_password.Size = new System.Drawing.Size(90, 23);
            this.l_password.Text = "Password:";
            // 
            // tb_password
            // 
            this.tb_password.Location = new System.Drawing.Point(115, 70);
            this.tb_password.Name = "tb_password";
            this.tb_password.PasswordChar = '*';
            this.tb_password.Size = new System.Drawing.Size(200, 23);
            this.tb_password.TabIndex = 0;
            this.tb_password.UseSelectable = true;
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(134, 110);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 25);
            this.b_ok.TabIndex = 1;
            this.b_ok.Text = "OK";
            this.b_ok.UseSelectable = true;
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(230, 110);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 25);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmSetPwd
            // 
            this.AcceptButton = this.b_ok;
            this.CancelButton = this.b_cancel;
            this.ClientSize = new System.Drawing.Size(340, 155);
            this.Controls.Add(this.l_password);
            this.Controls.Add(this.tb_password);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetPwd";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.Text = "KNX project password";
            this.Shown += new System.EventHandler(this.frmSetPwd_Shown);
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_password;
        private MetroFramework.Controls.MetroTextBox tb_password;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
