using SelroTor;
using MetroFramework.Controls;
using System.Windows.Forms;

namespace QuameTix.Protocols.FJ
{
    partial class frmDiscoverFj
    {

        #region Controls

        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true to dispose managed resources, false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeManager the Designer
        /// </summary>
        protected void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiscoverFj));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_discover = new System.Windows.Forms.Panel();
            this.l_selectedIU = new MetroFramework.Controls.MetroLabel();
            this.l_selectedOU = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.nb_endRange = new NumericBoxEx();
            this.nb_startRange = new NumericBoxEx();
            this.cb_priority = new MetroFramework.Controls.MetroCheckBox();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.rb_saveAdd = new MetroFramework.Controls.MetroRadioButton();
            this.rb_saveReplace = new MetroFramework.Controls.MetroRadioButton();
            this.b_scanStop = new MetroFramework.Controls.MetroButton();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.l_percentSent = new MetroFramework.Controls.MetroLabel();
            this.pb_scan = new MetroFramework.Controls.MetroProgressBar();
            this.dgv_airUnits = new System.Windows.Forms.DataGridView();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.b_scanStart = new MetroFramework.Controls.MetroButton();
            this.tt_scanFJ = new MetroFramework.Components.MetroToolTip();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.p_discover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_endRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_startRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_airUnits)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.l_selectedIU);
            this.p_discover.Controls.Add(this.l_selectedOU);
            this.p_discover.Controls.Add(this.label9);
            this.p_discover.Controls.Add(this.label8);
            this.p_discover.Controls.Add(this.nb_endRange);
            this.p_discover.Controls.Add(this.nb_startRange);
            this.p_discover.Controls.Add(this.cb_priority);
            this.p_discover.Controls.Add(this.label7);
            this.p_discover.Controls.Add(this.panel3);
            this.p_discover.Controls.Add(this.label6);
            this.p_discover.Controls.Add(this.rb_saveAdd);
            this.p_discover.Controls.Add(this.rb_saveReplace);
            this.p_discover.Controls.Add(this.b_scanStop);
            this.p_discover.Controls.Add(this.label4);
            this.p_discover.Controls.Add(this.label3);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Controls.Add(this.panel2);
            this.p_discover.Controls.Add(this.label1);
            this.p_discover.Controls.Add(this.l_percentSent);
            this.p_discover.Controls.Add(this.dgv_airUnits);
            this.p_discover.Controls.Add(this.label5);
            this.p_discover.Controls.Add(this.pb_scan);
            this.p_discover.Controls.Add(this.b_scanStart);
            this.p_discover.Name = "p_discover";
            // 
            // l_selectedIU
            // 
            resources.ApplyResources(this.l_selectedIU, "l_selectedIU");
            this.l_selectedIU.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_selectedIU.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_selectedIU.ForeColor = System.Drawing.Color.Black;
            this.l_selectedIU.Name = "l_selectedIU";
            // 
            // l_selectedOU
            // 
            resources.ApplyResources(this.l_selectedOU, "l_selectedOU");
            this.l_selectedOU.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_selectedOU.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_selectedOU.ForeColor = System.Drawing.Color.Black;
            this.l_selectedOU.Name = "l_selectedOU";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Name = "label8";
            // 
            // nb_endRange
            // 
            resources.ApplyResources(this.nb_endRange, "nb_endRange");
            this.nb_endRange.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nb_endRange.Name = "nb_endRange";
            this.nb_endRange.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // nb_startRange
            // 
            resources.ApplyResources(this.nb_startRange, "nb_startRange");
            this.nb_startRange.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nb_startRange.Name = "nb_startRange";
            // 
            // cb_priority
            // 
            resources.ApplyResources(this.cb_priority, "cb_priority");
            this.cb_priority.Checked = true;
            this.cb_priority.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_priority.Name = "cb_priority";
            this.cb_priority.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_priority.UseSelectable = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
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
            // rb_saveAdd
            // 
            resources.ApplyResources(this.rb_saveAdd, "rb_saveAdd");
            this.rb_saveAdd.ForeColor = System.Drawing.Color.Black;
            this.rb_saveAdd.Name = "rb_saveAdd";
            this.rb_saveAdd.UseSelectable = true;
            // 
            // rb_saveReplace
            // 
            resources.ApplyResources(this.rb_saveReplace, "rb_saveReplace");
            this.rb_saveReplace.Checked = true;
            this.rb_saveReplace.ForeColor = System.Drawing.Color.Black;
            this.rb_saveReplace.Name = "rb_saveReplace";
            this.rb_saveReplace.TabStop = true;
            this.rb_saveReplace.UseSelectable = true;
            // 
            // b_scanStop
            // 
            this.b_scanStop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.b_scanStop, "b_scanStop");
            this.b_scanStop.ForeColor = System.Drawing.Color.DimGray;
            this.b_scanStop.Name = "b_scanStop";
            this.b_scanStop.UseSelectable = true;
            this.b_scanStop.UseVisualStyleBackColor = false;
            this.b_scanStop.Click += new System.EventHandler(this.b_scanStop_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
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
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Name = "panel2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // l_percentSent
            // 
            resources.ApplyResources(this.l_percentSent, "l_percentSent");
            this.l_percentSent.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.l_percentSent.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.l_percentSent.ForeColor = System.Drawing.Color.Black;
            this.l_percentSent.Name = "l_percentSent";
            // 
            // pb_scan
            // 
            resources.ApplyResources(this.pb_scan, "pb_scan");
            this.pb_scan.Name = "pb_scan";
            // 
            // dgv_airUnits
            // 
            this.dgv_airUnits.AllowUserToAddRows = false;
            this.dgv_airUnits.AllowUserToDeleteRows = false;
            this.dgv_airUnits.AllowUserToResizeRows = false;
            this.dgv_airUnits.BackgroundColor = System.Drawing.Color.White;
            this.dgv_airUnits.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv_airUnits.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_airUnits.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            resources.ApplyResources(this.dgv_airUnits, "dgv_airUnits");
            this.dgv_airUnits.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4,
            this.Column1,
            this.Column2});
            this.dgv_airUnits.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_airUnits.EnableHeadersVisualStyles = false;
            this.dgv_airUnits.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_airUnits.Name = "dgv_airUnits";
            this.dgv_airUnits.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle17.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle17.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle17.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle17.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle17.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_airUnits.RowHeadersDefaultCellStyle = dataGridViewCellStyle17;
            this.dgv_airUnits.RowHeadersVisible = false;
            this.dgv_airUnits.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_airUnits.RowTemplate.Height = 25;
            this.dgv_airUnits.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_airUnits_CellMouseUp);
            this.dgv_airUnits.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_airUnits_CellValueChanged);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // b_scanStart
            // 
            this.b_scanStart.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(236)))), ((int)(((byte)(224)))));
            this.b_scanStart.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.b_scanStart, "b_scanStart");
            this.b_scanStart.Name = "b_scanStart";
            this.b_scanStart.UseSelectable = true;
            this.b_scanStart.UseVisualStyleBackColor = false;
            this.b_scanStart.Click += new System.EventHandler(this.b_scan_Click);
            // 
            // tt_scanFJ
            // 
            this.tt_scanFJ.StyleManager = null;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // frmDiscoverFj
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.p_discover);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDiscoverFj";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmDiscoverFJ_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDiscoverFj_KeyDown);
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_endRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_startRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_airUnits)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Methods

        #region GlobalVariables

        protected internal System.ComponentModel.IContainer components = null;
        protected internal Panel p_discover;
        public DataGridView dgv_airUnits;
        protected internal Panel panel2;
        protected internal Panel panel3;
        private NumericBoxEx nb_endRange;
        private NumericBoxEx nb_startRange;
        protected internal DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal DataGridViewTextBoxColumn Column1;
        protected internal DataGridViewTextBoxColumn Column2;
        protected internal MetroFramework.Components.MetroToolTip tt_scanFJ;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private MetroFramework.Controls.MetroButton b_scanStart;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel l_percentSent;
        private MetroFramework.Controls.MetroProgressBar pb_scan;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroButton b_scanStop;
        private MetroFramework.Controls.MetroRadioButton rb_saveAdd;
        private MetroFramework.Controls.MetroRadioButton rb_saveReplace;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label2;
        private MetroFramework.Controls.MetroCheckBox cb_priority;
        private MetroLabel l_selectedIU;
        private MetroLabel l_selectedOU;
        private MetroLabel label9;
        private MetroLabel label8;

        #endregion GlobalVariables
    }
}
