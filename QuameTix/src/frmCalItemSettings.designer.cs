using System;
using System.Collections.Generic;
using MetroFramework.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QuameTix.Properties;

namespace QuameTix
{
    partial class frmCalItemSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCalItemSettings));
            this.p_main = new System.Windows.Forms.Panel();
            this.p_tv = new System.Windows.Forms.Panel();
            this.nb_value = new QuameTix.NumericBoxEx();
            this.cb_isEndOfDay = new MetroFramework.Controls.MetroCheckBox();
            this.l_valueType = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.dtp_toTime = new System.Windows.Forms.DateTimePicker();
            this.dtp_fromTime = new System.Windows.Forms.DateTimePicker();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.b_addTV = new MetroFramework.Controls.MetroButton();
            this.lb_timeValues = new System.Windows.Forms.ListBox();
            this.b_deleteTV = new MetroFramework.Controls.MetroButton();
            this.p_exception = new System.Windows.Forms.Panel();
            this.rb_excCalendarID = new MetroFramework.Controls.MetroRadioButton();
            this.p_calendarID = new System.Windows.Forms.Panel();
            this.cb_calendarID = new QuameTix.ComboBoxEx();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.cb_priority = new QuameTix.ComboBoxEx();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.p_weekNDays = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label12 = new MetroFramework.Controls.MetroLabel();
            this.cb_weekDay = new QuameTix.ComboBoxEx();
            this.cb_week = new QuameTix.ComboBoxEx();
            this.cb_month = new QuameTix.ComboBoxEx();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.rb_excDateRange = new MetroFramework.Controls.MetroRadioButton();
            this.rb_excWeekNDay = new MetroFramework.Controls.MetroRadioButton();
            this.p_date = new System.Windows.Forms.Panel();
            this.label14 = new MetroFramework.Controls.MetroLabel();
            this.dtp_excDate = new DatePicker.advancedDatePicker();
            this.rb_excDate = new MetroFramework.Controls.MetroRadioButton();
            this.p_dateRange = new System.Windows.Forms.Panel();
            this.dtp_rangeTo = new DatePicker.advancedDatePicker();
            this.dtp_rangeFrom = new DatePicker.advancedDatePicker();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.tb_calItemName = new MetroFramework.Controls.MetroTextBox();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.tt_exception = new MetroFramework.Components.MetroToolTip();
            this.p_main.SuspendLayout();
            this.p_tv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_value)).BeginInit();
            this.p_exception.SuspendLayout();
            this.p_calendarID.SuspendLayout();
            this.p_weekNDays.SuspendLayout();
            this.p_date.SuspendLayout();
            this.p_dateRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.p_tv);
            this.p_main.Controls.Add(this.label8);
            this.p_main.Controls.Add(this.b_addTV);
            this.p_main.Controls.Add(this.lb_timeValues);
            this.p_main.Controls.Add(this.b_deleteTV);
            this.p_main.Controls.Add(this.p_exception);
            this.p_main.Controls.Add(this.label3);
            this.p_main.Controls.Add(this.tb_calItemName);
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Name = "p_main";
            // 
            // p_tv
            // 
            this.p_tv.Controls.Add(this.nb_value);
            this.p_tv.Controls.Add(this.cb_isEndOfDay);
            this.p_tv.Controls.Add(this.l_valueType);
            this.p_tv.Controls.Add(this.label6);
            this.p_tv.Controls.Add(this.dtp_toTime);
            this.p_tv.Controls.Add(this.dtp_fromTime);
            this.p_tv.Controls.Add(this.label5);
            this.p_tv.Controls.Add(this.label4);
            this.p_tv.Controls.Add(this.label2);
            resources.ApplyResources(this.p_tv, "p_tv");
            this.p_tv.Name = "p_tv";
            // 
            // nb_value
            // 
            this.nb_value.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_value, "nb_value");
            this.nb_value.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nb_value.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.nb_value.Name = "nb_value";
            this.nb_value.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.nb_value.Leave += new System.EventHandler(this.UpdateTVName);
            this.nb_value.Validating += new System.ComponentModel.CancelEventHandler(this.nb_value_Validating);
            // 
            // cb_isEndOfDay
            // 
            resources.ApplyResources(this.cb_isEndOfDay, "cb_isEndOfDay");
            this.cb_isEndOfDay.Name = "cb_isEndOfDay";
            this.cb_isEndOfDay.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_isEndOfDay.UseSelectable = true;
            this.cb_isEndOfDay.CheckedChanged += new System.EventHandler(this.cb_excHasEndTV_CheckedChanged);
            this.cb_isEndOfDay.Leave += new System.EventHandler(this.UpdateTVName);
            // 
            // l_valueType
            // 
            resources.ApplyResources(this.l_valueType, "l_valueType");
            this.l_valueType.ForeColor = System.Drawing.Color.Black;
            this.l_valueType.Name = "l_valueType";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // dtp_toTime
            // 
            resources.ApplyResources(this.dtp_toTime, "dtp_toTime");
            this.dtp_toTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_toTime.Name = "dtp_toTime";
            this.dtp_toTime.ShowUpDown = true;
            this.dtp_toTime.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.dtp_toTime.Leave += new System.EventHandler(this.UpdateTVName);
            // 
            // dtp_fromTime
            // 
            resources.ApplyResources(this.dtp_fromTime, "dtp_fromTime");
            this.dtp_fromTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_fromTime.Name = "dtp_fromTime";
            this.dtp_fromTime.ShowUpDown = true;
            this.dtp_fromTime.ValueChanged += new System.EventHandler(this.ValueChanged);
            this.dtp_fromTime.Leave += new System.EventHandler(this.UpdateTVName);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // b_addTV
            // 
            resources.ApplyResources(this.b_addTV, "b_addTV");
            this.b_addTV.Name = "b_addTV";
            this.b_addTV.UseSelectable = true;
            this.b_addTV.Click += new System.EventHandler(this.b_addTV_Click);
            // 
            // lb_timeValues
            // 
            this.lb_timeValues.FormattingEnabled = true;
            resources.ApplyResources(this.lb_timeValues, "lb_timeValues");
            this.lb_timeValues.Name = "lb_timeValues";
            this.lb_timeValues.SelectedIndexChanged += new System.EventHandler(this.lb_timeValues_SelectedIndexChanged);
            // 
            // b_deleteTV
            // 
            resources.ApplyResources(this.b_deleteTV, "b_deleteTV");
            this.b_deleteTV.Name = "b_deleteTV";
            this.b_deleteTV.UseSelectable = true;
            this.b_deleteTV.Click += new System.EventHandler(this.b_deleteTV_Click);
            // 
            // p_exception
            // 
            this.p_exception.Controls.Add(this.rb_excCalendarID);
            this.p_exception.Controls.Add(this.p_calendarID);
            this.p_exception.Controls.Add(this.cb_priority);
            this.p_exception.Controls.Add(this.label7);
            this.p_exception.Controls.Add(this.p_weekNDays);
            this.p_exception.Controls.Add(this.rb_excDateRange);
            this.p_exception.Controls.Add(this.rb_excWeekNDay);
            this.p_exception.Controls.Add(this.p_date);
            this.p_exception.Controls.Add(this.rb_excDate);
            this.p_exception.Controls.Add(this.p_dateRange);
            this.p_exception.Controls.Add(this.label1);
            resources.ApplyResources(this.p_exception, "p_exception");
            this.p_exception.Name = "p_exception";
            // 
            // rb_excCalendarID
            // 
            resources.ApplyResources(this.rb_excCalendarID, "rb_excCalendarID");
            this.rb_excCalendarID.ForeColor = System.Drawing.Color.Black;
            this.rb_excCalendarID.Name = "rb_excCalendarID";
            this.rb_excCalendarID.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_excCalendarID.UseCustomForeColor = false;
            this.rb_excCalendarID.UseSelectable = true;
            this.rb_excCalendarID.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            // 
            // p_calendarID
            // 
            this.p_calendarID.Controls.Add(this.cb_calendarID);
            this.p_calendarID.Controls.Add(this.label18);
            resources.ApplyResources(this.p_calendarID, "p_calendarID");
            this.p_calendarID.Name = "p_calendarID";
            // 
            // cb_calendarID
            // 
            this.cb_calendarID.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_calendarID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_calendarID, "cb_calendarID");
            this.cb_calendarID.FormattingEnabled = true;
            this.cb_calendarID.Name = "cb_calendarID";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // cb_priority
            // 
            this.cb_priority.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_priority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_priority, "cb_priority");
            this.cb_priority.FormattingEnabled = true;
            this.cb_priority.Items.AddRange(new object[] {
            resources.GetString("cb_priority.Items"),
            resources.GetString("cb_priority.Items1"),
            resources.GetString("cb_priority.Items2"),
            resources.GetString("cb_priority.Items3"),
            resources.GetString("cb_priority.Items4"),
            resources.GetString("cb_priority.Items5"),
            resources.GetString("cb_priority.Items6"),
            resources.GetString("cb_priority.Items7"),
            resources.GetString("cb_priority.Items8"),
            resources.GetString("cb_priority.Items9"),
            resources.GetString("cb_priority.Items10"),
            resources.GetString("cb_priority.Items11"),
            resources.GetString("cb_priority.Items12"),
            resources.GetString("cb_priority.Items13"),
            resources.GetString("cb_priority.Items14"),
            resources.GetString("cb_priority.Items15")});
            this.cb_priority.Name = "cb_priority";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // p_weekNDays
            // 
            this.p_weekNDays.Controls.Add(this.label11);
            this.p_weekNDays.Controls.Add(this.label12);
            this.p_weekNDays.Controls.Add(this.cb_weekDay);
            this.p_weekNDays.Controls.Add(this.cb_week);
            this.p_weekNDays.Controls.Add(this.cb_month);
            this.p_weekNDays.Controls.Add(this.label13);
            resources.ApplyResources(this.p_weekNDays, "p_weekNDays");
            this.p_weekNDays.Name = "p_weekNDays";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // cb_weekDay
            // 
            this.cb_weekDay.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_weekDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_weekDay, "cb_weekDay");
            this.cb_weekDay.FormattingEnabled = true;
            this.cb_weekDay.Name = "cb_weekDay";
            // 
            // cb_week
            // 
            this.cb_week.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_week.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_week, "cb_week");
            this.cb_week.FormattingEnabled = true;
            this.cb_week.Items.AddRange(new object[] {
            resources.GetString("cb_week.Items"),
            resources.GetString("cb_week.Items1"),
            resources.GetString("cb_week.Items2"),
            resources.GetString("cb_week.Items3"),
            resources.GetString("cb_week.Items4"),
            resources.GetString("cb_week.Items5")});
            this.cb_week.Name = "cb_week";
            // 
            // cb_month
            // 
            this.cb_month.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_month.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_month, "cb_month");
            this.cb_month.FormattingEnabled = true;
            this.cb_month.Name = "cb_month";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // rb_excDateRange
            // 
            resources.ApplyResources(this.rb_excDateRange, "rb_excDateRange");
            this.rb_excDateRange.ForeColor = System.Drawing.Color.Black;
            this.rb_excDateRange.Name = "rb_excDateRange";
            this.rb_excDateRange.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_excDateRange.UseCustomForeColor = false;
            this.rb_excDateRange.UseSelectable = true;
            this.rb_excDateRange.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            // 
            // rb_excWeekNDay
            // 
            resources.ApplyResources(this.rb_excWeekNDay, "rb_excWeekNDay");
            this.rb_excWeekNDay.ForeColor = System.Drawing.Color.Black;
            this.rb_excWeekNDay.Name = "rb_excWeekNDay";
            this.rb_excWeekNDay.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_excWeekNDay.UseCustomForeColor = false;
            this.rb_excWeekNDay.UseSelectable = true;
            this.rb_excWeekNDay.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            // 
            // p_date
            // 
            this.p_date.Controls.Add(this.label14);
            this.p_date.Controls.Add(this.dtp_excDate);
            resources.ApplyResources(this.p_date, "p_date");
            this.p_date.Name = "p_date";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Name = "label14";
            // 
            // dtp_excDate
            // 
            this.dtp_excDate.AllowCheckboxes = true;
            resources.ApplyResources(this.dtp_excDate, "dtp_excDate");
            this.dtp_excDate.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_excDate.Name = "dtp_excDate";
            this.dtp_excDate.ReadOnly = true;
            // 
            // rb_excDate
            // 
            resources.ApplyResources(this.rb_excDate, "rb_excDate");
            this.rb_excDate.ForeColor = System.Drawing.Color.Black;
            this.rb_excDate.Name = "rb_excDate";
            this.rb_excDate.Style = MetroFramework.MetroColorStyle.Teal;
            this.rb_excDate.UseCustomForeColor = false;
            this.rb_excDate.UseSelectable = true;
            this.rb_excDate.CheckedChanged += new System.EventHandler(this.ExceptionTypeChanged);
            // 
            // p_dateRange
            // 
            this.p_dateRange.Controls.Add(this.dtp_rangeTo);
            this.p_dateRange.Controls.Add(this.dtp_rangeFrom);
            this.p_dateRange.Controls.Add(this.label9);
            this.p_dateRange.Controls.Add(this.label10);
            resources.ApplyResources(this.p_dateRange, "p_dateRange");
            this.p_dateRange.Name = "p_dateRange";
            // 
            // dtp_rangeTo
            // 
            this.dtp_rangeTo.AllowCheckboxes = false;
            this.dtp_rangeTo.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.dtp_rangeTo, "dtp_rangeTo");
            this.dtp_rangeTo.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_rangeTo.Name = "dtp_rangeTo";
            // 
            // dtp_rangeFrom
            // 
            this.dtp_rangeFrom.AllowCheckboxes = false;
            this.dtp_rangeFrom.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.dtp_rangeFrom, "dtp_rangeFrom");
            this.dtp_rangeFrom.HeaderColor = System.Drawing.Color.Empty;
            this.dtp_rangeFrom.Name = "dtp_rangeFrom";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // tb_calItemName
            // 
            this.tb_calItemName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_calItemName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_calItemName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_calItemName.CustomButton.Name = "";
            this.tb_calItemName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_calItemName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_calItemName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_calItemName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tb_calItemName.CustomButton.UseSelectable = true;
            this.tb_calItemName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_calItemName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_calItemName.Lines = new string[0];
            resources.ApplyResources(this.tb_calItemName, "tb_calItemName");
            this.tb_calItemName.MaxLength = 32;
            this.tb_calItemName.Name = "tb_calItemName";
            this.tb_calItemName.PasswordChar = '\0';
            this.tb_calItemName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_calItemName.SelectedText = "";
            this.tb_calItemName.SelectionLength = 0;
            this.tb_calItemName.SelectionStart = 0;
            this.tb_calItemName.ShortcutsEnabled = true;
            this.tb_calItemName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_calItemName.UseSelectable = true;
            this.tb_calItemName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_calItemName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // tt_exception
            // 
            this.tt_exception.Style = MetroFramework.MetroColorStyle.Blue;
            this.tt_exception.StyleManager = null;
            this.tt_exception.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // frmCalItemSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.Name = "frmCalItemSettings";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.Load += new System.EventHandler(this.frmCalItemSettings_Load);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_tv.ResumeLayout(false);
            this.p_tv.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_value)).EndInit();
            this.p_exception.ResumeLayout(false);
            this.p_exception.PerformLayout();
            this.p_calendarID.ResumeLayout(false);
            this.p_calendarID.PerformLayout();
            this.p_weekNDays.ResumeLayout(false);
            this.p_weekNDays.PerformLayout();
            this.p_date.ResumeLayout(false);
            this.p_date.PerformLayout();
            this.p_dateRange.ResumeLayout(false);
            this.p_dateRange.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Panel p_main;
        private MetroButton b_cancel;
        private MetroButton b_save;
        public Label label3;
        public MetroTextBox tb_calItemName;

        private List<TimeValue> _timeValues = new List<TimeValue>();

        public Label label1;
        public Label label2;
        public Label label4;

        private Panel p_exception;
        public MetroRadioButton rb_excCalendarID;
        private Panel p_calendarID;
        private ComboBoxEx cb_calendarID;
        public Label label18;
        public MetroRadioButton rb_excDateRange;
        public MetroRadioButton rb_excWeekNDay;
        private Panel p_date;
        public Label label14;
        private DatePicker.advancedDatePicker dtp_excDate;
        public MetroRadioButton rb_excDate;
        private Panel p_dateRange;
        public Label label9;
        public Label label10;
        private Panel p_weekNDays;
        public Label label11;
        public Label label12;
        private ComboBoxEx cb_weekDay;
        private ComboBoxEx cb_week;
        private ComboBoxEx cb_month;
        public Label label13;
        private DatePicker.advancedDatePicker dtp_rangeTo;
        private DatePicker.advancedDatePicker dtp_rangeFrom;
        public Label label6;
        private DateTimePicker dtp_toTime;
        private DateTimePicker dtp_fromTime;
        public Label label5;
        public Label l_valueType;
        private ComboBoxEx cb_priority;
        public Label label7;
        private ListBox lb_timeValues;
        private MetroButton b_deleteTV;
        private MetroButton b_addTV;
        private MetroCheckBox cb_isEndOfDay;
        public Label label8;
        private Panel p_tv;
        private NumericBoxEx nb_value;
        private MetroFramework.Components.MetroToolTip tt_exception;
    }
}
