namespace DatePicker
{
    partial class frmDatePicker
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.pnl_header = new System.Windows.Forms.Panel();
            this.lbl_title = new System.Windows.Forms.Label();
            this.chk_day = new System.Windows.Forms.CheckBox();
            this.chk_month = new System.Windows.Forms.CheckBox();
            this.chk_year = new System.Windows.Forms.CheckBox();
            this.chk_weekDay = new System.Windows.Forms.CheckBox();
            this.cmb_weekDays = new System.Windows.Forms.ComboBox();
            this.b_save = new System.Windows.Forms.Button();
            this.b_cancel = new System.Windows.Forms.Button();
            this.pnl_header.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_header
            // 
            this.pnl_header.Controls.Add(this.lbl_title);
            this.pnl_header.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnl_header.Location = new System.Drawing.Point(0, 0);
            this.pnl_header.Name = "pnl_header";
            this.pnl_header.Size = new System.Drawing.Size(260, 30);
            this.pnl_header.TabIndex = 0;
            // 
            // lbl_title
            // 
            this.lbl_title.AutoSize = true;
            this.lbl_title.Location = new System.Drawing.Point(9, 8);
            this.lbl_title.Name = "lbl_title";
            this.lbl_title.Size = new System.Drawing.Size(30, 13);
            this.lbl_title.TabIndex = 0;
            this.lbl_title.Text = "Date";
            // 
            // chk_day
            // 
            this.chk_day.AutoSize = true;
            this.chk_day.Location = new System.Drawing.Point(12, 68);
            this.chk_day.Name = "chk_day";
            this.chk_day.Size = new System.Drawing.Size(45, 17);
            this.chk_day.TabIndex = 1;
            this.chk_day.Text = "Day";
            this.chk_day.UseVisualStyleBackColor = true;
            // 
            // chk_month
            // 
            this.chk_month.AutoSize = true;
            this.chk_month.Location = new System.Drawing.Point(72, 68);
            this.chk_month.Name = "chk_month";
            this.chk_month.Size = new System.Drawing.Size(56, 17);
            this.chk_month.TabIndex = 2;
            this.chk_month.Text = "Month";
            this.chk_month.UseVisualStyleBackColor = true;
            // 
            // chk_year
            // 
            this.chk_year.AutoSize = true;
            this.chk_year.Location = new System.Drawing.Point(142, 68);
            this.chk_year.Name = "chk_year";
            this.chk_year.Size = new System.Drawing.Size(48, 17);
            this.chk_year.TabIndex = 3;
            this.chk_year.Text = "Year";
            this.chk_year.UseVisualStyleBackColor = true;
            // 
            // chk_weekDay
            // 
            this.chk_weekDay.AutoSize = true;
            this.chk_weekDay.Location = new System.Drawing.Point(12, 98);
            this.chk_weekDay.Name = "chk_weekDay";
            this.chk_weekDay.Size = new System.Drawing.Size(70, 17);
            this.chk_weekDay.TabIndex = 4;
            this.chk_weekDay.Text = "Weekday";
            this.chk_weekDay.UseVisualStyleBackColor = true;
            // 
            // cmb_weekDays
            // 
            this.cmb_weekDays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_weekDays.FormattingEnabled = true;
            this.cmb_weekDays.Location = new System.Drawing.Point(92, 96);
            this.cmb_weekDays.Name = "cmb_weekDays";
            this.cmb_weekDays.Size = new System.Drawing.Size(156, 21);
            this.cmb_weekDays.TabIndex = 5;
            // 
            // b_save
            // 
            this.b_save.Location = new System.Drawing.Point(92, 130);
            this.b_save.Name = "b_save";
            this.b_save.Size = new System.Drawing.Size(75, 23);
            this.b_save.TabIndex = 6;
            this.b_save.Text = "Save";
            this.b_save.UseVisualStyleBackColor = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.b_cancel.Location = new System.Drawing.Point(173, 130);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.Size = new System.Drawing.Size(75, 23);
            this.b_cancel.TabIndex = 7;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.UseVisualStyleBackColor = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmDatePicker
            // 
            this.AcceptButton = this.b_save;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.b_cancel;
            this.ClientSize = new System.Drawing.Size(260, 165);
            this.Controls.Add(this.b_cancel);
            this.Controls.Add(this.b_save);
            this.Controls.Add(this.cmb_weekDays);
            this.Controls.Add(this.chk_weekDay);
            this.Controls.Add(this.chk_year);
            this.Controls.Add(this.chk_month);
            this.Controls.Add(this.chk_day);
            this.Controls.Add(this.pnl_header);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDatePicker";
            this.Text = "Date";
            this.Load += new System.EventHandler(this.frmDatePicker_Load);
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel pnl_header;
        private System.Windows.Forms.Label lbl_title;
        private System.Windows.Forms.CheckBox chk_day;
        private System.Windows.Forms.CheckBox chk_month;
        private System.Windows.Forms.CheckBox chk_year;
        private System.Windows.Forms.CheckBox chk_weekDay;
        public System.Windows.Forms.ComboBox cmb_weekDays;
        private System.Windows.Forms.Button b_save;
        private System.Windows.Forms.Button b_cancel;
    }
}
