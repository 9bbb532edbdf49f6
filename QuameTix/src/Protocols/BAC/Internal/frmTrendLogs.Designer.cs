using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    partial class frmTrendLogs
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTrendLogs));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_main = new System.Windows.Forms.Panel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.b_removeTrendLog = new MetroFramework.Controls.MetroButton();
            this.b_addTrendLog = new MetroFramework.Controls.MetroButton();
            this.p_trendLog = new System.Windows.Forms.Panel();
            this.l_datetime = new MetroFramework.Controls.MetroLabel();
            this.lGenConfig = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.nb_COVIncrement = new NumericBoxEx();
            this.lCOV = new MetroFramework.Controls.MetroLabel();
            this.p_validTimeRange = new System.Windows.Forms.Panel();
            this.lStop = new MetroFramework.Controls.MetroLabel();
            this.dtp_stopTime = new System.Windows.Forms.DateTimePicker();
            this.lStart = new MetroFramework.Controls.MetroLabel();
            this.dtp_startTime = new System.Windows.Forms.DateTimePicker();
            this.rb_trendLogRange = new MetroFramework.Controls.MetroRadioButton();
            this.rb_trendLogAlways = new MetroFramework.Controls.MetroRadioButton();
            this.lValidTimeRange = new MetroFramework.Controls.MetroLabel();
            this.lSec = new MetroFramework.Controls.MetroLabel();
            this.b_deleteObject = new MetroFramework.Controls.MetroButton();
            this.b_addObjects = new MetroFramework.Controls.MetroButton();
            this.cb_trendLogStopFull = new MetroFramework.Controls.MetroCheckBox();
            this.nb_trendLogInterval = new NumericBoxEx();
            this.lInterval = new MetroFramework.Controls.MetroLabel();
            this.lSelObjects = new MetroFramework.Controls.MetroLabel();
            this.dgv_BACObjects = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cb_trendLogEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.cb_trendMode = new ComboBoxEx();
            this.nb_trendLogInstance = new NumericBoxEx();
            this.lInstsance = new MetroFramework.Controls.MetroLabel();
            this.lname = new MetroFramework.Controls.MetroLabel();
            this.tb_trendLogName = new MetroFramework.Controls.MetroTextBox();
            this.lb_trendLogs = new System.Windows.Forms.ListBox();
            this.p_TrendLogEmpty = new CustomPanel();
            this.label35 = new MetroFramework.Controls.MetroLabel();
            this.tt_trendLogs = new MetroFramework.Components.MetroToolTip();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_main.SuspendLayout();
            this.p_trendLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_COVIncrement)).BeginInit();
            this.p_validTimeRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_trendLogInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_BACObjects)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_trendLogInstance)).BeginInit();
            this.p_TrendLogEmpty.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_main
            // 
            resources.ApplyResources(this.p_main, "p_main");
            this.p_main.Controls.Add(this.b_cancel);
            this.p_main.Controls.Add(this.b_save);
            this.p_main.Controls.Add(this.label8);
            this.p_main.Controls.Add(this.b_removeTrendLog);
            this.p_main.Controls.Add(this.b_addTrendLog);
            this.p_main.Controls.Add(this.p_trendLog);
            this.p_main.Controls.Add(this.lb_trendLogs);
            this.p_main.Controls.Add(this.p_TrendLogEmpty);
            this.p_main.Name = "p_main";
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
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // b_removeTrendLog
            // 
            resources.ApplyResources(this.b_removeTrendLog, "b_removeTrendLog");
            this.b_removeTrendLog.Name = "b_removeTrendLog";
            this.b_removeTrendLog.UseSelectable = true;
            this.b_removeTrendLog.Click += new System.EventHandler(this.b_removeTrendLog_Click);
            // 
            // b_addTrendLog
            // 
            resources.ApplyResources(this.b_addTrendLog, "b_addTrendLog");
            this.b_addTrendLog.Name = "b_addTrendLog";
            this.b_addTrendLog.UseSelectable = true;
            this.b_addTrendLog.Click += new System.EventHandler(this.b_addTrendLog_Click);
            // 
            // p_trendLog
            // 
            this.p_trendLog.Controls.Add(this.l_datetime);
            this.p_trendLog.Controls.Add(this.lGenConfig);
            this.p_trendLog.Controls.Add(this.panel2);
            this.p_trendLog.Controls.Add(this.panel1);
            this.p_trendLog.Controls.Add(this.nb_COVIncrement);
            this.p_trendLog.Controls.Add(this.lCOV);
            this.p_trendLog.Controls.Add(this.p_validTimeRange);
            this.p_trendLog.Controls.Add(this.rb_trendLogRange);
            this.p_trendLog.Controls.Add(this.rb_trendLogAlways);
            this.p_trendLog.Controls.Add(this.lValidTimeRange);
            this.p_trendLog.Controls.Add(this.lSec);
            this.p_trendLog.Controls.Add(this.b_deleteObject);
            this.p_trendLog.Controls.Add(this.b_addObjects);
            this.p_trendLog.Controls.Add(this.cb_trendLogStopFull);
            this.p_trendLog.Controls.Add(this.nb_trendLogInterval);
            this.p_trendLog.Controls.Add(this.lInterval);
            this.p_trendLog.Controls.Add(this.lSelObjects);
            this.p_trendLog.Controls.Add(this.dgv_BACObjects);
            this.p_trendLog.Controls.Add(this.cb_trendLogEnabled);
            this.p_trendLog.Controls.Add(this.label1);
            this.p_trendLog.Controls.Add(this.cb_trendMode);
            this.p_trendLog.Controls.Add(this.nb_trendLogInstance);
            this.p_trendLog.Controls.Add(this.lInstsance);
            this.p_trendLog.Controls.Add(this.lname);
            this.p_trendLog.Controls.Add(this.tb_trendLogName);
            resources.ApplyResources(this.p_trendLog, "p_trendLog");
            this.p_trendLog.Name = "p_trendLog";
            // 
            // l_datetime
            // 
            resources.ApplyResources(this.l_datetime, "l_datetime");
            this.l_datetime.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.l_datetime.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_datetime.ForeColor = System.Drawing.Color.DimGray;
            this.l_datetime.Name = "l_datetime";
            // 
            // lGenConfig
            // 
            resources.ApplyResources(this.lGenConfig, "lGenConfig");
            this.lGenConfig.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.lGenConfig.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lGenConfig.ForeColor = System.Drawing.Color.DimGray;
            this.lGenConfig.Name = "lGenConfig";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Name = "panel2";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Name = "panel1";
            // 
            // nb_COVIncrement
            // 
            this.nb_COVIncrement.DecimalPlaces = 2;
            resources.ApplyResources(this.nb_COVIncrement, "nb_COVIncrement");
            this.nb_COVIncrement.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nb_COVIncrement.Name = "nb_COVIncrement";
            this.nb_COVIncrement.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_COVIncrement.Validated += new System.EventHandler(this.TextBoxChanged);
            // 
            // lCOV
            // 
            resources.ApplyResources(this.lCOV, "lCOV");
            this.lCOV.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lCOV.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lCOV.ForeColor = System.Drawing.Color.Black;
            this.lCOV.Name = "lCOV";
            // 
            // p_validTimeRange
            // 
            this.p_validTimeRange.Controls.Add(this.lStop);
            this.p_validTimeRange.Controls.Add(this.dtp_stopTime);
            this.p_validTimeRange.Controls.Add(this.lStart);
            this.p_validTimeRange.Controls.Add(this.dtp_startTime);
            resources.ApplyResources(this.p_validTimeRange, "p_validTimeRange");
            this.p_validTimeRange.Name = "p_validTimeRange";
            // 
            // lStop
            // 
            resources.ApplyResources(this.lStop, "lStop");
            this.lStop.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lStop.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lStop.ForeColor = System.Drawing.Color.Black;
            this.lStop.Name = "lStop";
            // 
            // dtp_stopTime
            // 
            resources.ApplyResources(this.dtp_stopTime, "dtp_stopTime");
            this.dtp_stopTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtp_stopTime.Name = "dtp_stopTime";
            this.dtp_stopTime.ValueChanged += new System.EventHandler(this.dtp_stopTime_ValueChanged);
            this.dtp_stopTime.Validating += new System.ComponentModel.CancelEventHandler(this.dtp_startTime_Validating);
            // 
            // lStart
            // 
            resources.ApplyResources(this.lStart, "lStart");
            this.lStart.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lStart.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lStart.ForeColor = System.Drawing.Color.Black;
            this.lStart.Name = "lStart";
            // 
            // dtp_startTime
            // 
            resources.ApplyResources(this.dtp_startTime, "dtp_startTime");
            this.dtp_startTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtp_startTime.Name = "dtp_startTime";
            this.dtp_startTime.ValueChanged += new System.EventHandler(this.dtp_startTime_ValueChanged);
            this.dtp_startTime.Validating += new System.ComponentModel.CancelEventHandler(this.dtp_startTime_Validating);
            // 
            // rb_trendLogRange
            // 
            resources.ApplyResources(this.rb_trendLogRange, "rb_trendLogRange");
            this.rb_trendLogRange.ForeColor = System.Drawing.Color.Black;
            this.rb_trendLogRange.Name = "rb_trendLogRange";
            this.rb_trendLogRange.UseSelectable = true;
            // 
            // rb_trendLogAlways
            // 
            resources.ApplyResources(this.rb_trendLogAlways, "rb_trendLogAlways");
            this.rb_trendLogAlways.Checked = true;
            this.rb_trendLogAlways.ForeColor = System.Drawing.Color.Black;
            this.rb_trendLogAlways.Name = "rb_trendLogAlways";
            this.rb_trendLogAlways.TabStop = true;
            this.rb_trendLogAlways.UseSelectable = true;
            this.rb_trendLogAlways.CheckedChanged += new System.EventHandler(this.rb_trendLogAlways_CheckedChanged);
            // 
            // lValidTimeRange
            // 
            resources.ApplyResources(this.lValidTimeRange, "lValidTimeRange");
            this.lValidTimeRange.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lValidTimeRange.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lValidTimeRange.ForeColor = System.Drawing.Color.Black;
            this.lValidTimeRange.Name = "lValidTimeRange";
            // 
            // lSec
            // 
            resources.ApplyResources(this.lSec, "lSec");
            this.lSec.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lSec.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lSec.ForeColor = System.Drawing.Color.Black;
            this.lSec.Name = "lSec";
            // 
            // b_deleteObject
            // 
            resources.ApplyResources(this.b_deleteObject, "b_deleteObject");
            this.b_deleteObject.Name = "b_deleteObject";
            this.b_deleteObject.UseSelectable = true;
            this.b_deleteObject.Click += new System.EventHandler(this.b_deleteObject_Click);
            // 
            // b_addObjects
            // 
            resources.ApplyResources(this.b_addObjects, "b_addObjects");
            this.b_addObjects.Name = "b_addObjects";
            this.b_addObjects.UseSelectable = true;
            this.b_addObjects.Click += new System.EventHandler(this.b_addObjects_Click);
            // 
            // cb_trendLogStopFull
            // 
            resources.ApplyResources(this.cb_trendLogStopFull, "cb_trendLogStopFull");
            this.cb_trendLogStopFull.Name = "cb_trendLogStopFull";
            this.cb_trendLogStopFull.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_trendLogStopFull.UseSelectable = true;
            this.cb_trendLogStopFull.CheckedChanged += new System.EventHandler(this.TextBoxChanged);
            // 
            // nb_trendLogInterval
            // 
            resources.ApplyResources(this.nb_trendLogInterval, "nb_trendLogInterval");
            this.nb_trendLogInterval.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_trendLogInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_trendLogInterval.Name = "nb_trendLogInterval";
            this.nb_trendLogInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_trendLogInterval.Validated += new System.EventHandler(this.TextBoxChanged);
            // 
            // lInterval
            // 
            resources.ApplyResources(this.lInterval, "lInterval");
            this.lInterval.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lInterval.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lInterval.ForeColor = System.Drawing.Color.Black;
            this.lInterval.Name = "lInterval";
            // 
            // lSelObjects
            // 
            resources.ApplyResources(this.lSelObjects, "lSelObjects");
            this.lSelObjects.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lSelObjects.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lSelObjects.ForeColor = System.Drawing.Color.Black;
            this.lSelObjects.Name = "lSelObjects";
            // 
            // dgv_BACObjects
            // 
            this.dgv_BACObjects.AllowUserToAddRows = false;
            this.dgv_BACObjects.AllowUserToDeleteRows = false;
            this.dgv_BACObjects.AllowUserToResizeRows = false;
            this.dgv_BACObjects.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgv_BACObjects.BackgroundColor = System.Drawing.Color.White;
            this.dgv_BACObjects.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_BACObjects.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            resources.ApplyResources(this.dgv_BACObjects, "dgv_BACObjects");
            this.dgv_BACObjects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_BACObjects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.Column1});
            this.dgv_BACObjects.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_BACObjects.EnableHeadersVisualStyles = false;
            this.dgv_BACObjects.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_BACObjects.Name = "dgv_BACObjects";
            this.dgv_BACObjects.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_BACObjects.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_BACObjects.RowHeadersVisible = false;
            this.dgv_BACObjects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_BACObjects.RowTemplate.Height = 25;
            this.dgv_BACObjects.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // cb_trendLogEnabled
            // 
            resources.ApplyResources(this.cb_trendLogEnabled, "cb_trendLogEnabled");
            this.cb_trendLogEnabled.Name = "cb_trendLogEnabled";
            this.cb_trendLogEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_trendLogEnabled.UseSelectable = true;
            this.cb_trendLogEnabled.CheckedChanged += new System.EventHandler(this.TextBoxChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // cb_trendMode
            // 
            this.cb_trendMode.BackColor = System.Drawing.SystemColors.Window;
            this.cb_trendMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_trendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_trendMode.DropDownWidth = 181;
            resources.ApplyResources(this.cb_trendMode, "cb_trendMode");
            this.cb_trendMode.FormattingEnabled = true;
            this.cb_trendMode.Items.AddRange(new object[] {
            resources.GetString("cb_trendMode.Items"),
            resources.GetString("cb_trendMode.Items1"),
            resources.GetString("cb_trendMode.Items2")});
            this.cb_trendMode.Name = "cb_trendMode";
            this.cb_trendMode.SelectedIndexChanged += new System.EventHandler(this.cb_trendMode_SelectedIndexChanged);
            this.cb_trendMode.Validating += new System.ComponentModel.CancelEventHandler(this.cb_trendMode_Validating);
            // 
            // nb_trendLogInstance
            // 
            resources.ApplyResources(this.nb_trendLogInstance, "nb_trendLogInstance");
            this.nb_trendLogInstance.Maximum = new decimal(new int[] { 4194303, 0, 0, 0 });
            this.nb_trendLogInstance.Name = "nb_trendLogInstance";
            this.nb_trendLogInstance.Validating += new System.ComponentModel.CancelEventHandler(this.nb_trendLogInstance_Validating);
            this.nb_trendLogInstance.Validated += new System.EventHandler(this.nb_trendLogInstance_Validated);
            // 
            // lInstsance
            // 
            resources.ApplyResources(this.lInstsance, "lInstsance");
            this.lInstsance.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lInstsance.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lInstsance.ForeColor = System.Drawing.Color.Black;
            this.lInstsance.Name = "lInstsance";
            // 
            // lname
            // 
            resources.ApplyResources(this.lname, "lname");
            this.lname.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.lname.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.lname.ForeColor = System.Drawing.Color.Black;
            this.lname.Name = "lname";
            // 
            // tb_trendLogName
            // 
            this.tb_trendLogName.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_trendLogName.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_trendLogName.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_trendLogName.CustomButton.Name = "";
            this.tb_trendLogName.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_trendLogName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_trendLogName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_trendLogName.CustomButton.UseSelectable = true;
            this.tb_trendLogName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_trendLogName.ForeColor = System.Drawing.Color.DimGray;
            this.tb_trendLogName.Lines = new string[0];
            resources.ApplyResources(this.tb_trendLogName, "tb_trendLogName");
            this.tb_trendLogName.MaxLength = 32;
            this.tb_trendLogName.Name = "tb_trendLogName";
            this.tb_trendLogName.PasswordChar = '\0';
            this.tb_trendLogName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_trendLogName.SelectedText = "";
            this.tb_trendLogName.SelectionLength = 0;
            this.tb_trendLogName.SelectionStart = 0;
            this.tb_trendLogName.ShortcutsEnabled = true;
            this.tb_trendLogName.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_trendLogName.UseSelectable = true;
            this.tb_trendLogName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_trendLogName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            this.tb_trendLogName.TextChanged += new System.EventHandler(this.TextBoxChanged);
            this.tb_trendLogName.Leave += new System.EventHandler(this.tb_trendLogName_Leave);
            this.tb_trendLogName.Validating += new System.ComponentModel.CancelEventHandler(this.tb_trendLogName_Validating);
            // 
            // lb_trendLogs
            // 
            this.lb_trendLogs.FormattingEnabled = true;
            resources.ApplyResources(this.lb_trendLogs, "lb_trendLogs");
            this.lb_trendLogs.Name = "lb_trendLogs";
            this.lb_trendLogs.SelectedIndexChanged += new System.EventHandler(this.lb_trendLogs_SelectedIndexChanged);
            // 
            // p_TrendLogEmpty
            // 
            this.p_TrendLogEmpty.BorderColor = System.Drawing.Color.Transparent;
            this.p_TrendLogEmpty.Controls.Add(this.label35);
            resources.ApplyResources(this.p_TrendLogEmpty, "p_TrendLogEmpty");
            this.p_TrendLogEmpty.Name = "p_TrendLogEmpty";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label35.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label35.ForeColor = System.Drawing.Color.DarkGray;
            this.label35.Name = "label35";
            // 
            // tt_trendLogs
            // 
            this.tt_trendLogs.StyleManager = null;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // frmTrendLogs
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_main);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTrendLogs";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmCalendars_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmTrendLogs_KeyDown);
            this.p_main.ResumeLayout(false);
            this.p_main.PerformLayout();
            this.p_trendLog.ResumeLayout(false);
            this.p_trendLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_COVIncrement)).EndInit();
            this.p_validTimeRange.ResumeLayout(false);
            this.p_validTimeRange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_trendLogInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_BACObjects)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_trendLogInstance)).EndInit();
            this.p_TrendLogEmpty.ResumeLayout(false);
            this.p_TrendLogEmpty.PerformLayout();
            this.ResumeLayout(false);
        }

        protected internal System.Windows.Forms.Panel p_main;
        protected internal System.Windows.Forms.ListBox lb_trendLogs;
        protected internal System.Windows.Forms.Panel p_trendLog;
        protected internal MetroFramework.Components.MetroToolTip tt_trendLogs;
        private NumericBoxEx nb_trendLogInstance;
        public ComboBoxEx cb_trendMode;
        protected internal System.Windows.Forms.DateTimePicker dtp_startTime;
        public System.Windows.Forms.DataGridView dgv_BACObjects;
        protected internal System.Windows.Forms.DateTimePicker dtp_stopTime;
        private NumericBoxEx nb_trendLogInterval;
        protected internal System.Windows.Forms.Panel p_validTimeRange;
        private NumericBoxEx nb_COVIncrement;
        private CustomPanel p_TrendLogEmpty;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        protected internal System.Windows.Forms.Panel panel2;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private MetroFramework.Controls.MetroTextBox tb_trendLogName;
        private MetroFramework.Controls.MetroButton b_removeTrendLog;
        private MetroFramework.Controls.MetroButton b_addTrendLog;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroCheckBox cb_trendLogEnabled;
        private MetroFramework.Controls.MetroCheckBox cb_trendLogStopFull;
        private MetroFramework.Controls.MetroLabel lGenConfig;
        private MetroFramework.Controls.MetroButton b_deleteObject;
        private MetroFramework.Controls.MetroButton b_addObjects;
        private MetroFramework.Controls.MetroRadioButton rb_trendLogRange;
        private MetroFramework.Controls.MetroRadioButton rb_trendLogAlways;
        private MetroFramework.Controls.MetroLabel l_datetime;
        private MetroFramework.Controls.MetroLabel label35;
        private MetroFramework.Controls.MetroLabel lname;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel lInstsance;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel lStart;
        private MetroFramework.Controls.MetroLabel lSelObjects;
        private MetroFramework.Controls.MetroLabel lStop;
        private MetroFramework.Controls.MetroLabel lInterval;
        private MetroFramework.Controls.MetroLabel lSec;
        private MetroFramework.Controls.MetroLabel lValidTimeRange;
        private MetroFramework.Controls.MetroLabel lCOV;
    }
}
