namespace QuameTix
{
    partial class frmAdminMode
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
            this.l_serialNumber = new MetroFramework.Controls.MetroLabel();
            this.tb_serialNumber = new MetroFramework.Controls.MetroTextBox();
            this.l_key = new MetroFramework.Controls.MetroLabel();
            this.tb_key = new MetroFramework.Controls.MetroTextBox();
            this.l_password = new MetroFramework.Controls.MetroLabel();
            this.tb_password = new MetroFramework.Controls.MetroTextBox();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.SuspendLayout();
            // 
            // l_serialNumber
            // 
            this.l_serialNumber.Location = new System.Drawing.Point(20, 65);
            this.l_serialNumber.Name = "l_serialNumber";
            this.l_serialNumber.Size = new System.Drawing.Size(110, 20);
            this.l_serialNumber.Text = "Serial number";
            // 
            // tb_serialNumber
            // 
            this.tb_serialNumber.Location = new System.Drawing.Point(140, 63);
            this.tb_serialNumber.Name = "tb_serialNumber";
            this.tb_serialNumber.ReadOnly = true;
            this.tb_serialNumber.Size = new System.Drawing.Size(200, 23);
            this.tb_serialNumber.TabStop = false;
            // 
            // l_key
            // 
            this.l_key.Location = new System.Drawing.Point(20, 97);
            this.l_key.Name = "l_key";
            this.l_key.Size = new System.Drawing.Size(110, 20);
            this.l_key.Text = "Key";
            // 
            // tb_key
            // 
            this.tb_key.Location = new System.Drawing.Point(140, 95);
            this.tb_key.Name = "tb_key";
            this.tb_key.ReadOnly = true;
            this.tb_key.Size = new System.Drawing.Size(200, 23);
            this.tb_key.TabStop = false;
            // 
            // l_password
            // 
            this.l_password.Location = new System.Drawing.Point(20, 129);
            this.l_password.Name = "l_password";
            this.l_password.Size = new System.Drawing.Size(110, 20);
            this.l_password.Text = "Password";
            // 
            // tb_password
            // 
            this.tb_password.Location = new System.Drawing.Point(140, 127);
            this.tb_password.Name = "tb_password";
            this.tb_password.Size = new System.Drawing.Size(200, 23);
            this.tb_password.TabIndex = 0;
            this.tb_password.UseSystemPasswordChar = true;
            this.tb_password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tb_password_KeyDown);
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(160, 170);
            this.b_ok.Name = "b_ok";
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.TabIndex = 1;
            this.b_ok.Text = "OK";
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(255, 170);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.TabIndex = 2;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmAdminMode
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(360, 215);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.tb_password);
            this.Controls.Add(this.l_password);
            this.Controls.Add(this.tb_key);
            this.Controls.Add(this.l_key);
            this.Controls.Add(this.tb_serialNumber);
            this.Controls.Add(this.l_serialNumber);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdminMode";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Admin mode";
            this.Load += new System.EventHandler(this.frmAdminMode_Load);
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_serialNumber;
        private MetroFramework.Controls.MetroTextBox tb_serialNumber;
        private MetroFramework.Controls.MetroLabel l_key;
        private MetroFramework.Controls.MetroTextBox tb_key;
        private MetroFramework.Controls.MetroLabel l_password;
        private MetroFramework.Controls.MetroTextBox tb_password;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
