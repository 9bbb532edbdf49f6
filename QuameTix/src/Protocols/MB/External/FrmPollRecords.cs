/*
 * A modal dialog for two poll settings of an ExternalMbm protocol: the maximum registers per poll
 * record, and whether missing registers are included. It previews the poll records that those
 * settings produce. The constructor copies the current settings from the protocol into the public
 * fields. Load raises the maximum to a floor set by the enabled objects' data lengths, fills the
 * preview, and only then starts change tracking. Each change to the checkbox or the numeric box
 * rebuilds the whole grid through GenerateAllPollRecords. Save writes the control values back into
 * the public fields and sets DialogResult OK, while Escape and Cancel leave the fields as loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.MB.External
{
    public class frmPollRecords : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Set by any tracked input change and cleared at the end of Load; only the Escape handler
        /// reads it, to decide whether to ask before closing.
        /// </summary>
        private bool formModified;

        public bool missing_registers;
        /// <summary>
        /// The 255 default matches the designer's nb_max_data Maximum, but the constructor replaces
        /// it with the protocol's value.
        /// </summary>
        public int max_data = 255;

        private int _baudrate;
        private int _RTUInterFrame;

        private DataGridViewTextBoxColumn col_index;
        private DataGridViewTextBoxColumn col_dev;
        private DataGridViewTextBoxColumn col_func;
        private DataGridViewTextBoxColumn col_regStart;
        private DataGridViewTextBoxColumn col_regCount;
        private DataGridViewTextBoxColumn col_idxFirst;
        private DataGridViewTextBoxColumn col_idxLast;
        private ExternalMbm _protocol;

        protected internal System.ComponentModel.IContainer components;
        protected internal System.Windows.Forms.Panel p_pollRecords;
        protected internal MetroFramework.Controls.MetroLabel label6;
        protected internal System.Windows.Forms.Panel panel3;
        protected internal MetroFramework.Controls.MetroButton b_save;
        protected internal MetroFramework.Controls.MetroButton b_cancel;
        protected internal MetroFramework.Controls.MetroLabel label1;
        protected internal System.Windows.Forms.Panel panel1;
        public MetroFramework.Controls.MetroCheckBox cb_missRegEnabled;
        protected internal MetroFramework.Controls.MetroLabel p_misspoll;
        public System.Windows.Forms.DataGridView dgv_pollRecords;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal MetroFramework.Controls.MetroLabel l_maxPollRecords;
        private NumericBoxEx nb_max_data;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        protected internal MetroFramework.Components.MetroToolTip tt_pollRecords;

        public frmPollRecords(ExternalMbm prot)
        {
            Owner = Program.GetMainForm();

            _protocol = prot;
            // These fields hold the starting values until Save overwrites them from the controls.
            max_data = prot.pollRecordMaxReg;
            missing_registers = prot.pollRecordMissReg;
            _baudrate = prot.baudRate;
            _RTUInterFrame = prot.timeInterFrame;
            // Must come after the fields are set, because Load later pushes them into the controls
            // that this call creates.
            InitializeComponent();

            JalvirixAnalytics.TrackScreen(Name);

        }

        private void SetCustomTooltips()
        {
            tt_pollRecords.SetToolTip(cb_missRegEnabled, Properties.Resources.tooltip_poll_cb_missRegEnabled);
            tt_pollRecords.SetToolTip(nb_max_data, Properties.Resources.tooltip_poll_nb_max_data);

            tt_pollRecords.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_pollRecords.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        #region CP_Events
        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            // Read from the control rather than from the preview, so the saved value is whatever
            // the box shows at click time.
            max_data = (int)nb_max_data.Value;
            missing_registers = cb_missRegEnabled.Checked;
            Close();
        }

        private void b_preview_Click(object sender, EventArgs e)
        {
            GeneratePollRecordsPreview();
        }

        private void GeneratePollRecordsPreview()
        {

            // Uses the live control values, not the fields, so the grid reflects unsaved edits.
            List<PollRecord> pollRecords = _protocol.GenerateAllPollRecords((int)nb_max_data.Value, cb_missRegEnabled.Checked);

            // Each call rebuilds the grid from scratch, so rows never pile up across repeated
            // previews.
            dgv_pollRecords.Rows.Clear();

            for (int j = 0; j < pollRecords.Count; j++)
            {

                // j is the record's position in the generated list and is shown as the first
                // column.
                DataGridViewRow row = GeneratePollRecordRow(pollRecords[j], j);

                dgv_pollRecords.Rows.Add(row);

            }
        }

        private DataGridViewRow GeneratePollRecordRow(PollRecord pollRecord, int index)
        {

            DataGridViewRow row = new DataGridViewRow();

            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            // Cells are added by position, so their order must stay in step with the column order
            // col_index through col_idxLast.
            cell.Value = index.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            cell.Value = pollRecord.device.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            // No alignment is set here, so this cell keeps the column's MiddleLeft default.
            cell.Value = pollRecord.func.ToString();
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            cell.Value = pollRecord.regStart.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            // Inclusive register count: regStart 10 and regStop 13 give 4.
            cell.Value = (pollRecord.regStop - pollRecord.regStart + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            cell.Value = pollRecord.indexFirst.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            cell = new DataGridViewTextBoxCell();
            cell.Value = pollRecord.indexLast.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;


            return row;
        }
        #endregion

        #region MF_Events 
        private void frmPollRecords_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();

            SetCustomTooltips();

            // Setting the checkbox here can already fire its CheckedChanged preview; the call at
            // 180 covers the case where nothing changed.
            cb_missRegEnabled.Checked = missing_registers;

            int minSize = GetMinimumSize();
            // Example: an enabled object with dataLength 48 and a stored maximum of 2 gives
            // minSize 3, so max_data becomes 3.
            if (max_data < minSize) max_data = minSize;

            // Minimum is set before Value so that the assigned value is never below the control's
            // floor.
            nb_max_data.Minimum = minSize;
            nb_max_data.Value = max_data;

            GeneratePollRecordsPreview();

            // Hooked after the programmatic updates above, so loading does not count as a user
            // change.
            CommonUtils.EventsChangedOnForm(this, InputControls_OnChange);

            formModified = false;
        }

        /// <summary>
        /// Checks lengths from largest to smallest, so the largest length present wins: 64 gives 4,
        /// 48 gives 3, 32 gives 2, and anything else, including no enabled objects, gives 1.
        /// </summary>
        private int GetMinimumSize()
        {
            int result;

            if (_protocol._enabledMbmObjects.Any(x => x.dataLength == 64))
            {
                result = 4;
            }
            else if (_protocol._enabledMbmObjects.Any(x => x.dataLength == 48))
            {
                result = 3;
            }
            else if (_protocol._enabledMbmObjects.Any(x => x.dataLength == 32))
            {
                result = 2;
            }
            else
            {
                result = 1;
            }

            return result;
        }

        #endregion

        #region WF_Designer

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPollRecords));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_pollRecords = new System.Windows.Forms.Panel();
            this.l_maxPollRecords = new MetroFramework.Controls.MetroLabel();
            this.dgv_pollRecords = new System.Windows.Forms.DataGridView();
            this.p_misspoll = new MetroFramework.Controls.MetroLabel();
            this.cb_missRegEnabled = new MetroFramework.Controls.MetroCheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.tt_pollRecords = new MetroFramework.Components.MetroToolTip();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nb_max_data = new QuameTix.NumericBoxEx();
            this.col_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_func = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_regStart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_regCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_idxFirst = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_idxLast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_pollRecords.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_pollRecords)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_max_data)).BeginInit();
            this.SuspendLayout();
            // 
            // p_pollRecords
            // 
            resources.ApplyResources(this.p_pollRecords, "p_pollRecords");
            this.p_pollRecords.Controls.Add(this.l_maxPollRecords);
            this.p_pollRecords.Controls.Add(this.nb_max_data);
            this.p_pollRecords.Controls.Add(this.dgv_pollRecords);
            this.p_pollRecords.Controls.Add(this.p_misspoll);
            this.p_pollRecords.Controls.Add(this.cb_missRegEnabled);
            this.p_pollRecords.Controls.Add(this.panel1);
            this.p_pollRecords.Controls.Add(this.label1);
            this.p_pollRecords.Controls.Add(this.b_cancel);
            this.p_pollRecords.Controls.Add(this.b_save);
            this.p_pollRecords.Controls.Add(this.panel3);
            this.p_pollRecords.Controls.Add(this.label6);
            this.p_pollRecords.Name = "p_pollRecords";
            this.p_pollRecords.Paint += new System.Windows.Forms.PaintEventHandler(this.p_pollRecords_Paint);
            // 
            // l_maxPollRecords
            // 
            resources.ApplyResources(this.l_maxPollRecords, "l_maxPollRecords");
            this.l_maxPollRecords.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_maxPollRecords.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_maxPollRecords.ForeColor = System.Drawing.Color.Black;
            this.l_maxPollRecords.Name = "l_maxPollRecords";
            // 
            // dgv_pollRecords
            // 
            this.dgv_pollRecords.AllowUserToAddRows = false;
            this.dgv_pollRecords.AllowUserToDeleteRows = false;
            this.dgv_pollRecords.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_pollRecords, "dgv_pollRecords");
            this.dgv_pollRecords.BackgroundColor = System.Drawing.Color.White;
            this.dgv_pollRecords.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_pollRecords.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_pollRecords.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgv_pollRecords.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_pollRecords.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_index,
            this.col_dev,
            this.col_func,
            this.col_regStart,
            this.col_regCount,
            this.col_idxFirst,
            this.col_idxLast});
            this.dgv_pollRecords.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_pollRecords.EnableHeadersVisualStyles = false;
            this.dgv_pollRecords.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_pollRecords.Name = "dgv_pollRecords";
            this.dgv_pollRecords.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_pollRecords.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_pollRecords.RowHeadersVisible = false;
            this.dgv_pollRecords.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_pollRecords.RowTemplate.Height = 25;
            // 
            // p_misspoll
            // 
            resources.ApplyResources(this.p_misspoll, "p_misspoll");
            this.p_misspoll.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.p_misspoll.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.p_misspoll.ForeColor = System.Drawing.Color.Black;
            this.p_misspoll.Name = "p_misspoll";
            // 
            // cb_missRegEnabled
            // 
            resources.ApplyResources(this.cb_missRegEnabled, "cb_missRegEnabled");
            this.cb_missRegEnabled.Checked = true;
            this.cb_missRegEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_missRegEnabled.Name = "cb_missRegEnabled";
            this.cb_missRegEnabled.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_missRegEnabled.UseSelectable = true;
            this.cb_missRegEnabled.CheckedChanged += new System.EventHandler(this.cb_missRegEnabled_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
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
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackColor = System.Drawing.Color.LightGray;
            this.panel3.Name = "panel3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            // 
            // tt_pollRecords
            // 
            this.tt_pollRecords.StyleManager = null;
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
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn6
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn7
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            // 
            // nb_max_data
            // 
            resources.ApplyResources(this.nb_max_data, "nb_max_data");
            this.nb_max_data.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_max_data.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_max_data.Name = "nb_max_data";
            this.nb_max_data.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nb_max_data.ValueChanged += new System.EventHandler(this.nb_max_data_ValueChanged);
            // 
            // col_index
            // 
            resources.ApplyResources(this.col_index, "col_index");
            this.col_index.Name = "col_index";
            this.col_index.ReadOnly = true;
            // 
            // col_dev
            // 
            resources.ApplyResources(this.col_dev, "col_dev");
            this.col_dev.Name = "col_dev";
            this.col_dev.ReadOnly = true;
            // 
            // col_func
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.col_func.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.col_func, "col_func");
            this.col_func.Name = "col_func";
            this.col_func.ReadOnly = true;
            // 
            // col_regStart
            // 
            resources.ApplyResources(this.col_regStart, "col_regStart");
            this.col_regStart.Name = "col_regStart";
            this.col_regStart.ReadOnly = true;
            // 
            // col_regCount
            // 
            resources.ApplyResources(this.col_regCount, "col_regCount");
            this.col_regCount.Name = "col_regCount";
            this.col_regCount.ReadOnly = true;
            // 
            // col_idxFirst
            // 
            resources.ApplyResources(this.col_idxFirst, "col_idxFirst");
            this.col_idxFirst.Name = "col_idxFirst";
            this.col_idxFirst.ReadOnly = true;
            // 
            // col_idxLast
            // 
            resources.ApplyResources(this.col_idxLast, "col_idxLast");
            this.col_idxLast.Name = "col_idxLast";
            this.col_idxLast.ReadOnly = true;
            // 
            // frmPollRecords
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.p_pollRecords);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmPollRecords";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmPollRecords_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPollRecords_KeyDown);
            this.p_pollRecords.ResumeLayout(false);
            this.p_pollRecords.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_pollRecords)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_max_data)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion WF_Designer

        #region Outside Events

        /// <summary>
        /// Attached to the form's input controls by CommonUtils.EventsChangedOnForm during Load.
        /// </summary>
        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }
        #endregion

        private void cb_missRegEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // A checkbox change immediately regenerates the preview, before anything is saved.
            GeneratePollRecordsPreview();
        }

        private void nb_max_data_ValueChanged(object sender, EventArgs e)
        {
            GeneratePollRecordsPreview();
        }

        private void frmPollRecords_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+D toggles both index columns; they start visible together, so they stay in
            // step. The form's KeyPreview lets it see this before child controls do.
            if (e.Control && e.Alt && e.KeyCode == Keys.D)
            {
                col_idxFirst.Visible = !col_idxFirst.Visible;
                col_idxLast.Visible = !col_idxLast.Visible;
            }
            else if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
            {

                if (formModified)
                {
                    // Only OK discards and closes; choosing Cancel in the prompt keeps the dialog
                    // open with its edits.
                    if (MetroFramework.MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // b_cancel_Click ignores its arguments, so passing nulls is enough to set
                        // DialogResult Cancel and close.
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    b_cancel_Click(null, null);
                }

            }

        }

        private void p_pollRecords_Paint(object sender, PaintEventArgs e)
        {

        }
    }

}
