namespace QuameTix
{
    partial class frmFirmware
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        protected internal System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFirmware));
            this.tt_firmware = new MetroFramework.Components.MetroToolTip();
            this.p_firmware = new QuameTix.TransparentPanel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.l_infoConnected = new MetroFramework.Controls.MetroLabel();
            this.p_progress = new System.Windows.Forms.Panel();
            this.pb_transferFIRM = new MetroFramework.Controls.MetroProgressBar();
            this.l_transfering = new MetroFramework.Controls.MetroLabel();
            this.l_bytesSent = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.l_newFilename = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.l_currentName = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.l_newVersion = new MetroFramework.Controls.MetroLabel();
            this.l_newLicense = new MetroFramework.Controls.MetroLabel();
            this.l_newModel = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.l_modelNameUpdate = new MetroFramework.Controls.MetroLabel();
            this.l_currentVersion = new MetroFramework.Controls.MetroLabel();
            this.l_currentLicense = new MetroFramework.Controls.MetroLabel();
            this.l_currentModel = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.l_modelName = new MetroFramework.Controls.MetroLabel();
            this.b_checkFirmwareUpdate = new MetroFramework.Controls.MetroButton();
            this.b_close = new MetroFramework.Controls.MetroButton();
            this.b_sendFirmware = new MetroFramework.Controls.MetroButton();
            this.b_browseFirmware = new MetroFramework.Controls.MetroButton();
            this.p_firmware.SuspendLayout();
            this.p_progress.SuspendLayout();
            this.SuspendLayout();
            // 
            // tt_firmware
            // 
            this.tt_firmware.StyleManager = null;
            // 
            // p_firmware
            // 
            resources.ApplyResources(this.p_firmware, "p_firmware");
            this.p_firmware.Controls.Add(this.panel4);
            this.p_firmware.Controls.Add(this.l_infoConnected);
            this.p_firmware.Controls.Add(this.p_progress);
            this.p_firmware.Controls.Add(this.label10);
            this.p_firmware.Controls.Add(this.label5);
            this.p_firmware.Controls.Add(this.l_newFilename);
            this.p_firmware.Controls.Add(this.label6);
            this.p_firmware.Controls.Add(this.l_currentName);
            this.p_firmware.Controls.Add(this.label4);
            this.p_firmware.Controls.Add(this.l_newVersion);
            this.p_firmware.Controls.Add(this.l_newLicense);
            this.p_firmware.Controls.Add(this.l_newModel);
            this.p_firmware.Controls.Add(this.label7);
            this.p_firmware.Controls.Add(this.label8);
            this.p_firmware.Controls.Add(this.l_modelNameUpdate);
            this.p_firmware.Controls.Add(this.l_currentVersion);
            this.p_firmware.Controls.Add(this.l_currentLicense);
            this.p_firmware.Controls.Add(this.l_currentModel);
            this.p_firmware.Controls.Add(this.label3);
            this.p_firmware.Controls.Add(this.label2);
            this.p_firmware.Controls.Add(this.l_modelName);
            this.p_firmware.Controls.Add(this.b_checkFirmwareUpdate);
            this.p_firmware.Controls.Add(this.b_close);
            this.p_firmware.Controls.Add(this.b_sendFirmware);
            this.p_firmware.Controls.Add(this.b_browseFirmware);
            this.p_firmware.Name = "p_firmware";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Name = "panel4";
            // 
            // l_infoConnected
            // 
            resources.ApplyResources(this.l_infoConnected, "l_infoConnected");
            this.l_infoConnected.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_infoConnected.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_infoConnected.ForeColor = System.Drawing.Color.Black;
            this.l_infoConnected.Name = "l_infoConnected";
            // 
            // p_progress
            // 
            this.p_progress.Controls.Add(this.pb_transferFIRM);
            this.p_progress.Controls.Add(this.l_transfering);
            this.p_progress.Controls.Add(this.l_bytesSent);
            resources.ApplyResources(this.p_progress, "p_progress");
            this.p_progress.Name = "p_progress";
            // 
            // pb_transferFIRM
            // 
            resources.ApplyResources(this.pb_transferFIRM, "pb_transferFIRM");
            this.pb_transferFIRM.MarqueeAnimationSpeed = 300;
            this.pb_transferFIRM.Name = "pb_transferFIRM";
            // 
            // l_transfering
            // 
            resources.ApplyResources(this.l_transfering, "l_transfering");
            this.l_transfering.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_transfering.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_transfering.ForeColor = System.Drawing.Color.Black;
            this.l_transfering.Name = "l_transfering";
            // 
            // l_bytesSent
            // 
            resources.ApplyResources(this.l_bytesSent, "l_bytesSent");
            this.l_bytesSent.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_bytesSent.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_bytesSent.ForeColor = System.Drawing.Color.Black;
            this.l_bytesSent.Name = "l_bytesSent";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // l_newFilename
            // 
            resources.ApplyResources(this.l_newFilename, "l_newFilename");
            this.l_newFilename.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_newFilename.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_newFilename.ForeColor = System.Drawing.Color.Black;
            this.l_newFilename.Name = "l_newFilename";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // l_currentName
            // 
            resources.ApplyResources(this.l_currentName, "l_currentName");
            this.l_currentName.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_currentName.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_currentName.ForeColor = System.Drawing.Color.Black;
            this.l_currentName.Name = "l_currentName";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // l_newVersion
            // 
            resources.ApplyResources(this.l_newVersion, "l_newVersion");
            this.l_newVersion.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_newVersion.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_newVersion.ForeColor = System.Drawing.Color.Black;
            this.l_newVersion.Name = "l_newVersion";
            // 
            // l_newLicense
            // 
            resources.ApplyResources(this.l_newLicense, "l_newLicense");
            this.l_newLicense.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_newLicense.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_newLicense.ForeColor = System.Drawing.Color.Black;
            this.l_newLicense.Name = "l_newLicense";
            // 
            // l_newModel
            // 
            resources.ApplyResources(this.l_newModel, "l_newModel");
            this.l_newModel.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_newModel.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_newModel.ForeColor = System.Drawing.Color.Black;
            this.l_newModel.Name = "l_newModel";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // l_modelNameUpdate
            // 
            resources.ApplyResources(this.l_modelNameUpdate, "l_modelNameUpdate");
            this.l_modelNameUpdate.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_modelNameUpdate.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_modelNameUpdate.ForeColor = System.Drawing.Color.Black;
            this.l_modelNameUpdate.Name = "l_modelNameUpdate";
            // 
            // l_currentVersion
            // 
            resources.ApplyResources(this.l_currentVersion, "l_currentVersion");
            this.l_currentVersion.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_currentVersion.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_currentVersion.ForeColor = System.Drawing.Color.Black;
            this.l_currentVersion.Name = "l_currentVersion";
            // 
            // l_currentLicense
            // 
            resources.ApplyResources(this.l_currentLicense, "l_currentLicense");
            this.l_currentLicense.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_currentLicense.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_currentLicense.ForeColor = System.Drawing.Color.Black;
            this.l_currentLicense.Name = "l_currentLicense";
            // 
            // l_currentModel
            // 
            resources.ApplyResources(this.l_currentModel, "l_currentModel");
            this.l_currentModel.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_currentModel.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_currentModel.ForeColor = System.Drawing.Color.Black;
            this.l_currentModel.Name = "l_currentModel";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // l_modelName
            // 
            resources.ApplyResources(this.l_modelName, "l_modelName");
            this.l_modelName.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_modelName.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_modelName.ForeColor = System.Drawing.Color.Black;
            this.l_modelName.Name = "l_modelName";
            // 
            // b_checkFirmwareUpdate
            // 
            resources.ApplyResources(this.b_checkFirmwareUpdate, "b_checkFirmwareUpdate");
            this.b_checkFirmwareUpdate.Name = "b_checkFirmwareUpdate";
            this.b_checkFirmwareUpdate.TabStop = false;
            this.b_checkFirmwareUpdate.UseSelectable = true;
            this.b_checkFirmwareUpdate.Click += new System.EventHandler(this.b_checkFirmwareUpdate_Click);
            // 
            // b_close
            // 
            resources.ApplyResources(this.b_close, "b_close");
            this.b_close.Name = "b_close";
            this.b_close.TabStop = false;
            this.b_close.UseSelectable = true;
            this.b_close.Click += new System.EventHandler(this.b_close_Click);
            // 
            // b_sendFirmware
            // 
            resources.ApplyResources(this.b_sendFirmware, "b_sendFirmware");
            this.b_sendFirmware.Name = "b_sendFirmware";
            this.b_sendFirmware.UseSelectable = true;
            this.b_sendFirmware.Click += new System.EventHandler(this.b_send_Click);
            // 
            // b_browseFirmware
            // 
            resources.ApplyResources(this.b_browseFirmware, "b_browseFirmware");
            this.b_browseFirmware.Name = "b_browseFirmware";
            this.b_browseFirmware.TabStop = false;
            this.b_browseFirmware.UseSelectable = true;
            this.b_browseFirmware.Click += new System.EventHandler(this.b_browse_Click);
            // 
            // frmFirmware
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_firmware);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFirmware";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmFirmware_FormClosing);
            this.Load += new System.EventHandler(this.frmFirmware_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmFirmware_KeyDown);
            this.p_firmware.ResumeLayout(false);
            this.p_firmware.PerformLayout();
            this.p_progress.ResumeLayout(false);
            this.p_progress.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected internal MetroFramework.Components.MetroToolTip tt_firmware;
        private TransparentPanel p_firmware;
        protected internal System.Windows.Forms.Panel p_progress;
        private MetroFramework.Controls.MetroButton b_browseFirmware;
        private MetroFramework.Controls.MetroProgressBar pb_transferFIRM;
        private MetroFramework.Controls.MetroButton b_sendFirmware;
        private MetroFramework.Controls.MetroLabel l_transfering;
        private MetroFramework.Controls.MetroButton b_close;
        private MetroFramework.Controls.MetroLabel l_bytesSent;
        protected internal System.Windows.Forms.Panel panel4;
        private MetroFramework.Controls.MetroButton b_checkFirmwareUpdate;
        private MetroFramework.Controls.MetroLabel l_currentVersion;
        private MetroFramework.Controls.MetroLabel l_currentLicense;
        private MetroFramework.Controls.MetroLabel l_currentModel;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroLabel label2;
        private MetroFramework.Controls.MetroLabel l_modelName;
        private MetroFramework.Controls.MetroLabel l_newVersion;
        private MetroFramework.Controls.MetroLabel l_newLicense;
        private MetroFramework.Controls.MetroLabel l_newModel;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel l_modelNameUpdate;
        private MetroFramework.Controls.MetroLabel l_newFilename;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel l_currentName;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel label10;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel l_infoConnected;
    }
}
