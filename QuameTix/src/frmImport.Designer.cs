namespace QuameTix
{
    partial class frmImport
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
            this.tc_import = new System.Windows.Forms.TabControl();
            this.tp_excel = new System.Windows.Forms.TabPage();
            this.b_openExcel = new MetroFramework.Controls.MetroButton();
            this.l_excelFile = new MetroFramework.Controls.MetroLabel();
            this.dgv_excel = new System.Windows.Forms.DataGridView();
            this.tp_knxESF = new System.Windows.Forms.TabPage();
            this.b_openESF = new MetroFramework.Controls.MetroButton();
            this.l_esfFile = new MetroFramework.Controls.MetroLabel();
            this.dgv_knxESF = new System.Windows.Forms.DataGridView();
            this.tp_knxPROJ = new System.Windows.Forms.TabPage();
            this.b_openKnxProj = new MetroFramework.Controls.MetroButton();
            this.l_knxProjFile = new MetroFramework.Controls.MetroLabel();
            this.dgv_knxPROJ = new System.Windows.Forms.DataGridView();
            this.p_excelOptions = new System.Windows.Forms.Panel();
            this.rb_addAtTheEnd = new MetroFramework.Controls.MetroRadioButton();
            this.rb_replaceAll = new MetroFramework.Controls.MetroRadioButton();
            this.p_knxOptions = new System.Windows.Forms.Panel();
            this.rb_knxAdd = new MetroFramework.Controls.MetroRadioButton();
            this.rb_knxReplaceAll = new MetroFramework.Controls.MetroRadioButton();
            this.rb_knxReplaceGA = new MetroFramework.Controls.MetroRadioButton();
            this.cb_useGPName = new MetroFramework.Controls.MetroCheckBox();
            this.cb_useGSName = new MetroFramework.Controls.MetroCheckBox();
            this.cb_useGAName = new MetroFramework.Controls.MetroCheckBox();
            this.cb_useObjectName = new MetroFramework.Controls.MetroCheckBox();
            this.l_separator = new MetroFramework.Controls.MetroLabel();
            this.tb_separator = new MetroFramework.Controls.MetroTextBox();
            this.l_progress = new MetroFramework.Controls.MetroLabel();
            this.pb_import = new MetroFramework.Controls.MetroProgressBar();
            this.b_ok = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_excel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_knxESF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_knxPROJ)).BeginInit();
            this.tc_import.SuspendLayout();
            this.tp_excel.SuspendLayout();
            this.tp_knxESF.SuspendLayout();
            this.tp_knxPROJ.SuspendLayout();
            this.p_excelOptions.SuspendLayout();
            this.p_knxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tc_import
            // 
            this.tc_import.Controls.Add(this.tp_excel);
            this.tc_import.Controls.Add(this.tp_knxESF);
            this.tc_import.Controls.Add(this.tp_knxPROJ);
            this.tc_import.Location = new System.Drawing.Point(20, 60);
            this.tc_import.Size = new System.Drawing.Size(770, 375);
            this.tc_import.Name = "tc_import";
            this.tc_import.TabIndex = 0;
            // 
            // tp_excel
            // 
            this.tp_excel.Controls.Add(this.b_openExcel);
            this.tp_excel.Controls.Add(this.l_excelFile);
            this.tp_excel.Controls.Add(this.dgv_excel);
            this.tp_excel.Name = "tp_excel";
            this.tp_excel.Text = "Excel";
            // 
            // b_openExcel
            // 
            this.b_openExcel.Location = new System.Drawing.Point(5, 6);
            this.b_openExcel.Size = new System.Drawing.Size(110, 28);
            this.b_openExcel.Name = "b_openExcel";
            this.b_openExcel.Text = "Open file...";
            this.b_openExcel.TabIndex = 1;
            this.b_openExcel.Click += new System.EventHandler(this.b_openExcel_Click);
            // 
            // l_excelFile
            // 
            this.l_excelFile.Location = new System.Drawing.Point(125, 10);
            this.l_excelFile.Size = new System.Drawing.Size(620, 20);
            this.l_excelFile.Name = "l_excelFile";
            this.l_excelFile.Text = "";
            // 
            // dgv_excel
            // 
            this.dgv_excel.Location = new System.Drawing.Point(5, 40);
            this.dgv_excel.Size = new System.Drawing.Size(750, 300);
            this.dgv_excel.Name = "dgv_excel";
            this.dgv_excel.TabIndex = 2;
            this.dgv_excel.AllowUserToAddRows = false;
            this.dgv_excel.AllowUserToDeleteRows = false;
            this.dgv_excel.BackgroundColor = System.Drawing.Color.White;
            this.dgv_excel.RowHeadersWidth = 25;
            this.dgv_excel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_excel.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // tp_knxESF
            // 
            this.tp_knxESF.Controls.Add(this.b_openESF);
            this.tp_knxESF.Controls.Add(this.l_esfFile);
            this.tp_knxESF.Controls.Add(this.dgv_knxESF);
            this.tp_knxESF.Name = "tp_knxESF";
            this.tp_knxESF.Text = "KNX ESF";
            // 
            // b_openESF
            // 
            this.b_openESF.Location = new System.Drawing.Point(5, 6);
            this.b_openESF.Size = new System.Drawing.Size(110, 28);
            this.b_openESF.Name = "b_openESF";
            this.b_openESF.Text = "Open file...";
            this.b_openESF.TabIndex = 3;
            this.b_openESF.Click += new System.EventHandler(this.b_openESF_Click);
            // 
            // l_esfFile
            // 
            this.l_esfFile.Location = new System.Drawing.Point(125, 10);
            this.l_esfFile.Size = new System.Drawing.Size(620, 20);
            this.l_esfFile.Name = "l_esfFile";
            this.l_esfFile.Text = "";
            // 
            // dgv_knxESF
            // 
            this.dgv_knxESF.Location = new System.Drawing.Point(5, 40);
            this.dgv_knxESF.Size = new System.Drawing.Size(750, 300);
            this.dgv_knxESF.Name = "dgv_knxESF";
            this.dgv_knxESF.TabIndex = 4;
            this.dgv_knxESF.AllowUserToAddRows = false;
            this.dgv_knxESF.AllowUserToDeleteRows = false;
            this.dgv_knxESF.BackgroundColor = System.Drawing.Color.White;
            this.dgv_knxESF.RowHeadersWidth = 25;
            this.dgv_knxESF.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_knxESF.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // tp_knxPROJ
            // 
            this.tp_knxPROJ.Controls.Add(this.b_openKnxProj);
            this.tp_knxPROJ.Controls.Add(this.l_knxProjFile);
            this.tp_knxPROJ.Controls.Add(this.dgv_knxPROJ);
            this.tp_knxPROJ.Name = "tp_knxPROJ";
            this.tp_knxPROJ.Text = "KNX project";
            // 
            // b_openKnxProj
            // 
            this.b_openKnxProj.Location = new System.Drawing.Point(5, 6);
            this.b_openKnxProj.Size = new System.Drawing.Size(110, 28);
            this.b_openKnxProj.Name = "b_openKnxProj";
            this.b_openKnxProj.Text = "Open file...";
            this.b_openKnxProj.TabIndex = 5;
            this.b_openKnxProj.Click += new System.EventHandler(this.b_openKnxProj_Click);
            // 
            // l_knxProjFile
            // 
            this.l_knxProjFile.Location = new System.Drawing.Point(125, 10);
            this.l_knxProjFile.Size = new System.Drawing.Size(620, 20);
            this.l_knxProjFile.Name = "l_knxProjFile";
            this.l_knxProjFile.Text = "";
            // 
            // dgv_knxPROJ
            // 
            this.dgv_knxPROJ.Location = new System.Drawing.Point(5, 40);
            this.dgv_knxPROJ.Size = new System.Drawing.Size(750, 300);
            this.dgv_knxPROJ.Name = "dgv_knxPROJ";
            this.dgv_knxPROJ.TabIndex = 6;
            this.dgv_knxPROJ.AllowUserToAddRows = false;
            this.dgv_knxPROJ.AllowUserToDeleteRows = false;
            this.dgv_knxPROJ.BackgroundColor = System.Drawing.Color.White;
            this.dgv_knxPROJ.RowHeadersWidth = 25;
            this.dgv_knxPROJ.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_knxPROJ.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            // 
            // p_excelOptions
            // 
            this.p_excelOptions.Controls.Add(this.rb_addAtTheEnd);
            this.p_excelOptions.Controls.Add(this.rb_replaceAll);
            this.p_excelOptions.Location = new System.Drawing.Point(20, 440);
            this.p_excelOptions.Size = new System.Drawing.Size(770, 60);
            this.p_excelOptions.Name = "p_excelOptions";
            // 
            // rb_addAtTheEnd
            // 
            this.rb_addAtTheEnd.Location = new System.Drawing.Point(5, 5);
            this.rb_addAtTheEnd.Size = new System.Drawing.Size(300, 20);
            this.rb_addAtTheEnd.Name = "rb_addAtTheEnd";
            this.rb_addAtTheEnd.Text = "Add the signals at the end";
            this.rb_addAtTheEnd.TabIndex = 7;
            this.rb_addAtTheEnd.AutoSize = true;
            this.rb_addAtTheEnd.Checked = true;
            // 
            // rb_replaceAll
            // 
            this.rb_replaceAll.Location = new System.Drawing.Point(5, 30);
            this.rb_replaceAll.Size = new System.Drawing.Size(300, 20);
            this.rb_replaceAll.Name = "rb_replaceAll";
            this.rb_replaceAll.Text = "Replace all the signals";
            this.rb_replaceAll.TabIndex = 8;
            this.rb_replaceAll.AutoSize = true;
            // 
            // p_knxOptions
            // 
            this.p_knxOptions.Controls.Add(this.rb_knxAdd);
            this.p_knxOptions.Controls.Add(this.rb_knxReplaceAll);
            this.p_knxOptions.Controls.Add(this.rb_knxReplaceGA);
            this.p_knxOptions.Controls.Add(this.cb_useGPName);
            this.p_knxOptions.Controls.Add(this.cb_useGSName);
            this.p_knxOptions.Controls.Add(this.cb_useGAName);
            this.p_knxOptions.Controls.Add(this.cb_useObjectName);
            this.p_knxOptions.Controls.Add(this.l_separator);
            this.p_knxOptions.Controls.Add(this.tb_separator);
            this.p_knxOptions.Location = new System.Drawing.Point(20, 440);
            this.p_knxOptions.Size = new System.Drawing.Size(770, 60);
            this.p_knxOptions.Name = "p_knxOptions";
            // 
            // rb_knxAdd
            // 
            this.rb_knxAdd.Location = new System.Drawing.Point(5, 5);
            this.rb_knxAdd.Size = new System.Drawing.Size(200, 20);
            this.rb_knxAdd.Name = "rb_knxAdd";
            this.rb_knxAdd.Text = "Add at the end";
            this.rb_knxAdd.TabIndex = 9;
            this.rb_knxAdd.AutoSize = true;
            this.rb_knxAdd.Checked = true;
            // 
            // rb_knxReplaceAll
            // 
            this.rb_knxReplaceAll.Location = new System.Drawing.Point(5, 22);
            this.rb_knxReplaceAll.Size = new System.Drawing.Size(200, 20);
            this.rb_knxReplaceAll.Name = "rb_knxReplaceAll";
            this.rb_knxReplaceAll.Text = "Replace all the signals";
            this.rb_knxReplaceAll.TabIndex = 10;
            this.rb_knxReplaceAll.AutoSize = true;
            // 
            // rb_knxReplaceGA
            // 
            this.rb_knxReplaceGA.Location = new System.Drawing.Point(5, 39);
            this.rb_knxReplaceGA.Size = new System.Drawing.Size(250, 20);
            this.rb_knxReplaceGA.Name = "rb_knxReplaceGA";
            this.rb_knxReplaceGA.Text = "Replace signals with the same address";
            this.rb_knxReplaceGA.TabIndex = 11;
            this.rb_knxReplaceGA.AutoSize = true;
            // 
            // cb_useGPName
            // 
            this.cb_useGPName.Location = new System.Drawing.Point(290, 5);
            this.cb_useGPName.Size = new System.Drawing.Size(150, 20);
            this.cb_useGPName.Name = "cb_useGPName";
            this.cb_useGPName.Text = "Main group name";
            this.cb_useGPName.TabIndex = 12;
            this.cb_useGPName.AutoSize = true;
            // 
            // cb_useGSName
            // 
            this.cb_useGSName.Location = new System.Drawing.Point(290, 30);
            this.cb_useGSName.Size = new System.Drawing.Size(150, 20);
            this.cb_useGSName.Name = "cb_useGSName";
            this.cb_useGSName.Text = "Middle group name";
            this.cb_useGSName.TabIndex = 13;
            this.cb_useGSName.AutoSize = true;
            // 
            // cb_useGAName
            // 
            this.cb_useGAName.Location = new System.Drawing.Point(450, 5);
            this.cb_useGAName.Size = new System.Drawing.Size(150, 20);
            this.cb_useGAName.Name = "cb_useGAName";
            this.cb_useGAName.Text = "Address name";
            this.cb_useGAName.TabIndex = 14;
            this.cb_useGAName.AutoSize = true;
            this.cb_useGAName.Checked = true;
            // 
            // cb_useObjectName
            // 
            this.cb_useObjectName.Location = new System.Drawing.Point(450, 30);
            this.cb_useObjectName.Size = new System.Drawing.Size(150, 20);
            this.cb_useObjectName.Name = "cb_useObjectName";
            this.cb_useObjectName.Text = "Object name";
            this.cb_useObjectName.TabIndex = 15;
            this.cb_useObjectName.AutoSize = true;
            // 
            // l_separator
            // 
            this.l_separator.Location = new System.Drawing.Point(610, 5);
            this.l_separator.Size = new System.Drawing.Size(80, 20);
            this.l_separator.Name = "l_separator";
            this.l_separator.Text = "Separator";
            // 
            // tb_separator
            // 
            this.tb_separator.Location = new System.Drawing.Point(690, 3);
            this.tb_separator.Size = new System.Drawing.Size(40, 23);
            this.tb_separator.Name = "tb_separator";
            this.tb_separator.Text = "_";
            this.tb_separator.TabIndex = 16;
            // 
            // l_progress
            // 
            this.l_progress.Location = new System.Drawing.Point(20, 510);
            this.l_progress.Size = new System.Drawing.Size(300, 20);
            this.l_progress.Name = "l_progress";
            this.l_progress.Text = "";
            // 
            // pb_import
            // 
            this.pb_import.Location = new System.Drawing.Point(330, 512);
            this.pb_import.Size = new System.Drawing.Size(250, 16);
            this.pb_import.Name = "pb_import";
            this.pb_import.Maximum = 100;
            // 
            // b_ok
            // 
            this.b_ok.Location = new System.Drawing.Point(610, 505);
            this.b_ok.Size = new System.Drawing.Size(85, 28);
            this.b_ok.Name = "b_ok";
            this.b_ok.Text = "Import";
            this.b_ok.TabIndex = 17;
            this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Location = new System.Drawing.Point(705, 505);
            this.b_cancel.Size = new System.Drawing.Size(85, 28);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Text = "Cancel";
            this.b_cancel.TabIndex = 18;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmImport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(810, 550);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_ok);
            this.Controls.Add(this.pb_import);
            this.Controls.Add(this.l_progress);
            this.Controls.Add(this.p_knxOptions);
            this.Controls.Add(this.p_excelOptions);
            this.Controls.Add(this.tc_import);
            this.Name = "frmImport";
            this.Text = "Import signals";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmImport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_excel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_knxESF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_knxPROJ)).EndInit();
            this.tc_import.ResumeLayout(false);
            this.tp_excel.ResumeLayout(false);
            this.tp_knxESF.ResumeLayout(false);
            this.tp_knxPROJ.ResumeLayout(false);
            this.p_excelOptions.ResumeLayout(false);
            this.p_knxOptions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tc_import;
        private System.Windows.Forms.TabPage tp_excel;
        private MetroFramework.Controls.MetroButton b_openExcel;
        private MetroFramework.Controls.MetroLabel l_excelFile;
        public System.Windows.Forms.DataGridView dgv_excel;
        private System.Windows.Forms.TabPage tp_knxESF;
        private MetroFramework.Controls.MetroButton b_openESF;
        private MetroFramework.Controls.MetroLabel l_esfFile;
        public System.Windows.Forms.DataGridView dgv_knxESF;
        private System.Windows.Forms.TabPage tp_knxPROJ;
        private MetroFramework.Controls.MetroButton b_openKnxProj;
        private MetroFramework.Controls.MetroLabel l_knxProjFile;
        public System.Windows.Forms.DataGridView dgv_knxPROJ;
        private System.Windows.Forms.Panel p_excelOptions;
        public MetroFramework.Controls.MetroRadioButton rb_addAtTheEnd;
        private MetroFramework.Controls.MetroRadioButton rb_replaceAll;
        private System.Windows.Forms.Panel p_knxOptions;
        private MetroFramework.Controls.MetroRadioButton rb_knxAdd;
        private MetroFramework.Controls.MetroRadioButton rb_knxReplaceAll;
        private MetroFramework.Controls.MetroRadioButton rb_knxReplaceGA;
        private MetroFramework.Controls.MetroCheckBox cb_useGPName;
        private MetroFramework.Controls.MetroCheckBox cb_useGSName;
        private MetroFramework.Controls.MetroCheckBox cb_useGAName;
        private MetroFramework.Controls.MetroCheckBox cb_useObjectName;
        private MetroFramework.Controls.MetroLabel l_separator;
        private MetroFramework.Controls.MetroTextBox tb_separator;
        private MetroFramework.Controls.MetroLabel l_progress;
        private MetroFramework.Controls.MetroProgressBar pb_import;
        private MetroFramework.Controls.MetroButton b_ok;
        private MetroFramework.Controls.MetroButton b_cancel;
    }
}
