namespace QuameTix.Protocols.KNX.External
{
    partial class frmExternalKnx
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
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.tb_physicalAddress = new MetroFramework.Controls.MetroTextBox();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.cb_useExtAddresses = new MetroFramework.Controls.MetroCheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 25);
            this.label1.Text = "KNX";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Location = new System.Drawing.Point(10, 38);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 1);
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(10, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(150, 23);
            this.label5.Text = "Physical address:";
            // 
            // tb_physicalAddress
            // 
            this.tb_physicalAddress.ForeColor = System.Drawing.Color.DimGray;
            this.tb_physicalAddress.Location = new System.Drawing.Point(170, 50);
            this.tb_physicalAddress.Name = "tb_physicalAddress";
            this.tb_physicalAddress.Size = new System.Drawing.Size(120, 23);
            this.tb_physicalAddress.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_physicalAddress.TabIndex = 0;
            this.tb_physicalAddress.UseSelectable = true;
            this.tb_physicalAddress.Validating += new System.ComponentModel.CancelEventHandler(this.tb_physicalAddress_Validating);
            this.tb_physicalAddress.Validated += new System.EventHandler(this.UpdateFormInfo);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(10, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 23);
            this.label2.Text = "Extended addresses:";
            // 
            // cb_useExtAddresses
            // 
            this.cb_useExtAddresses.Location = new System.Drawing.Point(170, 85);
            this.cb_useExtAddresses.Name = "cb_useExtAddresses";
            this.cb_useExtAddresses.Size = new System.Drawing.Size(200, 23);
            this.cb_useExtAddresses.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_useExtAddresses.TabIndex = 1;
            this.cb_useExtAddresses.Text = "Use extended addresses";
            this.cb_useExtAddresses.UseSelectable = true;
            this.cb_useExtAddresses.Validated += new System.EventHandler(this.UpdateFormInfo);
            // 
            // frmExternalKnx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(420, 130);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tb_physicalAddress);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cb_useExtAddresses);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmExternalKnx";
            this.Text = "KNX";
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel label1;
        private System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel label2;

        /// <summary>
        /// Gateway physical address, in "area.line.device" form.
        /// </summary>
        public MetroFramework.Controls.MetroTextBox tb_physicalAddress;
        public MetroFramework.Controls.MetroCheckBox cb_useExtAddresses;
    }
}
