using QuameTix.Properties;

namespace QuameTix
{
    partial class frmExtraSummary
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExtraSummary));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.p_internalExtra = new QuameTix.TransparentPanel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.b_export = new MetroFramework.Controls.MetroButton();
            this.cb_viewExternal = new MetroFramework.Controls.MetroCheckBox();
            this.cb_viewExtra = new MetroFramework.Controls.MetroCheckBox();
            this.cb_viewInternal = new MetroFramework.Controls.MetroCheckBox();
            this.p_misspoll = new MetroFramework.Controls.MetroLabel();
            this.dgv_summary = new System.Windows.Forms.DataGridView();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn2 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.p_internalExtra.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_summary)).BeginInit();
            this.SuspendLayout();
            // 
            // p_internalExtra
            // 
            resources.ApplyResources(this.p_internalExtra, "p_internalExtra");
            this.p_internalExtra.Controls.Add(this.label1);
            this.p_internalExtra.Controls.Add(this.b_export);
            this.p_internalExtra.Controls.Add(this.cb_viewExternal);
            this.p_internalExtra.Controls.Add(this.cb_viewExtra);
            this.p_internalExtra.Controls.Add(this.cb_viewInternal);
            this.p_internalExtra.Controls.Add(this.p_misspoll);
            this.p_internalExtra.Controls.Add(this.dgv_summary);
            this.p_internalExtra.Controls.Add(this.b_cancel);
            this.p_internalExtra.Name = "p_internalExtra";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // b_export
            // 
            resources.ApplyResources(this.b_export, "b_export");
            this.b_export.Name = "b_export";
            this.b_export.UseSelectable = true;
            this.b_export.Click += new System.EventHandler(this.b_export_Click);
            // 
            // cb_viewExternal
            // 
            resources.ApplyResources(this.cb_viewExternal, "cb_viewExternal");
            this.cb_viewExternal.Checked = true;
            this.cb_viewExternal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_viewExternal.Name = "cb_viewExternal";
            this.cb_viewExternal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_viewExternal.UseSelectable = true;
            this.cb_viewExternal.CheckedChanged += new System.EventHandler(this.cb_viewExternal_CheckedChanged);
            // 
            // cb_viewExtra
            // 
            resources.ApplyResources(this.cb_viewExtra, "cb_viewExtra");
            this.cb_viewExtra.Checked = true;
            this.cb_viewExtra.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_viewExtra.Name = "cb_viewExtra";
            this.cb_viewExtra.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_viewExtra.UseSelectable = true;
            this.cb_viewExtra.CheckedChanged += new System.EventHandler(this.cb_viewExtra_CheckedChanged);
            // 
            // cb_viewInternal
            // 
            resources.ApplyResources(this.cb_viewInternal, "cb_viewInternal");
            this.cb_viewInternal.Checked = true;
            this.cb_viewInternal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_viewInternal.Name = "cb_viewInternal";
            this.cb_viewInternal.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_viewInternal.UseSelectable = true;
            this.cb_viewInternal.CheckedChanged += new System.EventHandler(this.cb_viewInternal_CheckedChanged);
            // 
            // p_misspoll
            // 
            resources.ApplyResources(this.p_misspoll, "p_misspoll");
            this.p_misspoll.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.p_misspoll.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.p_misspoll.ForeColor = System.Drawing.Color.Black;
            this.p_misspoll.Name = "p_misspoll";
            // 
            // dgv_summary
            // 
            this.dgv_summary.AllowUserToAddRows = false;
            this.dgv_summary.AllowUserToDeleteRows = false;
            this.dgv_summary.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.dgv_summary, "dgv_summary");
            this.dgv_summary.BackgroundColor = System.Drawing.Color.White;
            this.dgv_summary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_summary.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_summary.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_summary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_summary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_summary.Cursor = System.Windows.Forms.Cursors.Default;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_summary.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_summary.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgv_summary.EnableHeadersVisualStyles = false;
            this.dgv_summary.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_summary.Name = "dgv_summary";
            this.dgv_summary.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_summary.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_summary.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_summary.RowTemplate.Height = 25;
            this.dgv_summary.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgv_summary_CellPainting);
            this.dgv_summary.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgv_summary_ColumnWidthChanged);
            this.dgv_summary.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_summary_Scroll);
            this.dgv_summary.Paint += new System.Windows.Forms.PaintEventHandler(this.dgv_summary_Paint);
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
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
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewButtonColumn1
            // 
            this.dataGridViewButtonColumn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
            this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewButtonColumn2
            // 
            this.dataGridViewButtonColumn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.dataGridViewButtonColumn2, "dataGridViewButtonColumn2");
            this.dataGridViewButtonColumn2.Name = "dataGridViewButtonColumn2";
            // 
            // frmExtraSummary
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.p_internalExtra);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmExtraSummary";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmExtraSummary_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmExtraSummary_KeyDown);
            this.p_internalExtra.ResumeLayout(false);
            this.p_internalExtra.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_summary)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        protected internal QuameTix.TransparentPanel p_internalExtra;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn2;
        public System.Windows.Forms.DataGridView dgv_summary;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel p_misspoll;
        private MetroFramework.Controls.MetroCheckBox cb_viewExternal;
        private MetroFramework.Controls.MetroCheckBox cb_viewExtra;
        private MetroFramework.Controls.MetroCheckBox cb_viewInternal;
        private MetroFramework.Controls.MetroButton b_export;
        private MetroFramework.Controls.MetroLabel label1;
    }
}
