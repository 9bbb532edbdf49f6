namespace QuameTix
{
    partial class frmAutoEnumKNX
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
            this.l_startAddress = new MetroFramework.Controls.MetroLabel();
            this.tb_startAddress = new MetroFramework.Controls.MetroTextBox();
            this.l_increment = new MetroFramework.Controls.MetroLabel();
            this.nb_increment = new NumericBoxEx();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.nb_increment)).BeginInit();
            this.SuspendLayout();
            // 
            // l_startAddress
            // 
            this.l_startAddress.Location = new System.Drawing.Point(20, 70);
            this.l_startAddress.Name = "l_startAddress";
            this.l_startAddress.Size = new System.Drawing.Size(110, 23);
            this.l_startAddress.Text = "Start address:";
            // 
            // tb_startAddress
            // 
            this.tb_startAddress.Location = new System.Drawing.Point(140, 70);
            this.tb_startAddress.Name = "tb_startAddress";
            this.tb_startAddress.Size = new System.Drawing.Size(110, 23);
            this.tb_startAddress.TabIndex = 0;
            this.tb_startAddress.Text = "1/1/1";
            this.tb_startAddress.UseSelectable = true;
            // 
            // l_increment
            // 
            this.l_increment.Location = new System.Drawing.Point(20, 105);
            this.l_increment.Name = "l_increment";
            this.l_increment.Size = new System.Drawing.Size(110, 23);
            this.l_increment.Text = "Increment:";
            // 
            // nb_increment
            // 
            this.nb_increment.Location = new System.Drawing.Point(140, 105);
            this.nb_increment.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_increment.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_increment.Name = "nb_increment";
            this.nb_increment.Size = new System.Drawing.Size(110, 23);
            this.nb_increment.TabIndex = 1;
            this.nb_increment.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(74, 145);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(85, 25);
            this.b_save.TabIndex = 2;
            this.b_save.Text = "OK";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(165, 145);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(85, 25);
            this.b_cancel.TabIndex = 3;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmAutoEnumKNX
            // 
            this.AcceptButton = this.b_save;
            this.CancelButton = this.b_cancel;
            this.ClientSize = new System.Drawing.Size(275, 190);
            this.Controls.Add(this.l_startAddress);
            this.Controls.Add(this.tb_startAddress);
            this.Controls.Add(this.l_increment);
            this.Controls.Add(this.nb_increment);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.b_cancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutoEnumKNX";
            this.Resizable = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Group address auto-enumeration";
            this.Load += new System.EventHandler(this.frmAutoEnumKNX_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nb_increment)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_startAddress;
        private MetroFramework.Controls.MetroTextBox tb_startAddress;
        private MetroFramework.Controls.MetroLabel l_increment;
        private NumericBoxEx nb_increment;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
