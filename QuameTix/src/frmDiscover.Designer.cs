namespace QuameTix
{
    partial class frmDiscover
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
            this.l_info = new MetroFramework.Controls.MetroLabel();
            this.p_connection = new System.Windows.Forms.Panel();
            this.rb_connectionIP = new MetroFramework.Controls.MetroRadioButton();
            this.rb_connectionUSB = new MetroFramework.Controls.MetroRadioButton();
            this.l_device = new MetroFramework.Controls.MetroLabel();
            this.tb_device = new MetroFramework.Controls.MetroTextBox();
            this.l_password = new MetroFramework.Controls.MetroLabel();
            this.tb_password = new MetroFramework.Controls.MetroTextBox();
            this.cb_applyConfiguration = new MetroFramework.Controls.MetroCheckBox();
            this.b_create = new MetroFramework.Controls.MetroButton();
            this.pb_receive = new MetroFramework.Controls.MetroProgressBar();
            this.l_status = new MetroFramework.Controls.MetroLabel();
            this.p_connection.SuspendLayout();
            this.SuspendLayout();
            // 
            // l_title
            // 
            this.l_title.Location = new System.Drawing.Point(30, 30);
            this.l_title.Size = new System.Drawing.Size(600, 25);
            this.l_title.Name = "l_title";
            this.l_title.Text = "Create a project from a device";
            // 
            // l_info
            // 
            this.l_info.Location = new System.Drawing.Point(30, 60);
            this.l_info.Size = new System.Drawing.Size(600, 40);
            this.l_info.Name = "l_info";
            this.l_info.Text = "The project and the configuration are received from the gateway and saved as a new project file.";
            // 
            // p_connection
            // 
            this.p_connection.Controls.Add(this.rb_connectionIP);
            this.p_connection.Controls.Add(this.rb_connectionUSB);
            this.p_connection.Controls.Add(this.l_device);
            this.p_connection.Controls.Add(this.tb_device);
            this.p_connection.Controls.Add(this.l_password);
            this.p_connection.Controls.Add(this.tb_password);
            this.p_connection.Location = new System.Drawing.Point(30, 130);
            this.p_connection.Size = new System.Drawing.Size(600, 110);
            this.p_connection.Name = "p_connection";
            // 
            // rb_connectionIP
            // 
            this.rb_connectionIP.Location = new System.Drawing.Point(0, 0);
            this.rb_connectionIP.Size = new System.Drawing.Size(80, 20);
            this.rb_connectionIP.Name = "rb_connectionIP";
            this.rb_connectionIP.Text = "IP";
            this.rb_connectionIP.TabIndex = 0;
            this.rb_connectionIP.AutoSize = true;
            this.rb_connectionIP.Checked = true;
            // 
            // rb_connectionUSB
            // 
            this.rb_connectionUSB.Location = new System.Drawing.Point(90, 0);
            this.rb_connectionUSB.Size = new System.Drawing.Size(80, 20);
            this.rb_connectionUSB.Name = "rb_connectionUSB";
            this.rb_connectionUSB.Text = "USB";
            this.rb_connectionUSB.TabIndex = 1;
            this.rb_connectionUSB.AutoSize = true;
            this.rb_connectionUSB.CheckedChanged += new System.EventHandler(this.rb_connectionUSB_CheckedChanged);
            // 
            // l_device
            // 
            this.l_device.Location = new System.Drawing.Point(0, 35);
            this.l_device.Size = new System.Drawing.Size(140, 20);
            this.l_device.Name = "l_device";
            this.l_device.Text = "IP address[:port]";
            // 
            // tb_device
            // 
            this.tb_device.Location = new System.Drawing.Point(150, 33);
            this.tb_device.Size = new System.Drawing.Size(220, 23);
            this.tb_device.Name = "tb_device";
            this.tb_device.Text = "";
            this.tb_device.TabIndex = 2;
            // 
            // l_password
            // 
            this.l_password.Location = new System.Drawing.Point(0, 70);
            this.l_password.Size = new System.Drawing.Size(140, 20);
            this.l_password.Name = "l_password";
            this.l_password.Text = "Password";
            // 
            // tb_password
            // 
            this.tb_password.Location = new System.Drawing.Point(150, 68);
            this.tb_password.Size = new System.Drawing.Size(220, 23);
            this.tb_password.Name = "tb_password";
            this.tb_password.Text = "";
            this.tb_password.TabIndex = 3;
            this.tb_password.UseSystemPasswordChar = true;
            // 
            // cb_applyConfiguration
            // 
            this.cb_applyConfiguration.Location = new System.Drawing.Point(30, 250);
            this.cb_applyConfiguration.Size = new System.Drawing.Size(400, 20);
            this.cb_applyConfiguration.Name = "cb_applyConfiguration";
            this.cb_applyConfiguration.Text = "Apply the device's configuration to the project";
            this.cb_applyConfiguration.TabIndex = 4;
            this.cb_applyConfiguration.AutoSize = true;
            this.cb_applyConfiguration.Checked = true;
            // 
            // b_create
            // 
            this.b_create.Location = new System.Drawing.Point(30, 285);
            this.b_create.Size = new System.Drawing.Size(140, 30);
            this.b_create.Name = "b_create";
            this.b_create.Text = "Create project";
            this.b_create.TabIndex = 5;
            this.b_create.Click += new System.EventHandler(this.b_create_Click);
            // 
            // pb_receive
            // 
            this.pb_receive.Location = new System.Drawing.Point(180, 292);
            this.pb_receive.Size = new System.Drawing.Size(250, 16);
            this.pb_receive.Name = "pb_receive";
            this.pb_receive.Maximum = 100;
            this.pb_receive.Visible = false;
            // 
            // l_status
            // 
            this.l_status.Location = new System.Drawing.Point(30, 325);
            this.l_status.Size = new System.Drawing.Size(600, 20);
            this.l_status.Name = "l_status";
            this.l_status.Text = "";
            // 
            // frmDiscover
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.l_status);
            this.Controls.Add(this.pb_receive);
            this.Controls.Add(this.b_create);
            this.Controls.Add(this.cb_applyConfiguration);
            this.Controls.Add(this.p_connection);
            this.Controls.Add(this.l_info);
            this.Controls.Add(this.l_title);
            this.Name = "frmDiscover";
            this.Text = "Create a project from a device";
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmDiscover_Load);
            this.p_connection.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_title;
        private MetroFramework.Controls.MetroLabel l_info;
        private System.Windows.Forms.Panel p_connection;
        private MetroFramework.Controls.MetroRadioButton rb_connectionIP;
        private MetroFramework.Controls.MetroRadioButton rb_connectionUSB;
        private MetroFramework.Controls.MetroLabel l_device;
        private MetroFramework.Controls.MetroTextBox tb_device;
        private MetroFramework.Controls.MetroLabel l_password;
        private MetroFramework.Controls.MetroTextBox tb_password;
        private MetroFramework.Controls.MetroCheckBox cb_applyConfiguration;
        private MetroFramework.Controls.MetroButton b_create;
        private MetroFramework.Controls.MetroProgressBar pb_receive;
        private MetroFramework.Controls.MetroLabel l_status;
    }
}
