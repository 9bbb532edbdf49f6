namespace QuameTix
{
    partial class frmDiagnosticSignals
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDiagnosticSignals));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgv_signals = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tt_signalViewer = new MetroFramework.Components.MetroToolTip();
            this.cm_update = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.b_clearValues = new MetroFramework.Controls.MetroButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.b_editCols = new MetroFramework.Controls.MetroButton();
            this.p_diagnostic = new System.Windows.Forms.Panel();
            this.b_refreshValues = new MetroFramework.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_signals)).BeginInit();
            this.cm_update.SuspendLayout();
            this.panel1.SuspendLayout();
            this.p_diagnostic.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgv_signals
            // 
            this.dgv_signals.AllowUserToAddRows = false;
            this.dgv_signals.AllowUserToDeleteRows = false;
            this.dgv_signals.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(226)))), ((int)(((byte)(226)))));
            this.dgv_signals.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.dgv_signals, "dgv_signals");
            this.dgv_signals.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgv_signals.BackgroundColor = System.Drawing.Color.White;
            this.dgv_signals.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgv_signals.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_signals.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_signals.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dgv_signals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_signals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.dgv_signals.EnableHeadersVisualStyles = false;
            this.dgv_signals.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgv_signals.Name = "dgv_signals";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(128)))), ((int)(((byte)(126)))));
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.MenuHighlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_signals.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgv_signals.RowHeadersVisible = false;
            this.dgv_signals.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Segoe UI", 9F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(80)))), ((int)(((byte)(179)))));
            this.dgv_signals.RowsDefaultCellStyle = dataGridViewCellStyle8;
            this.dgv_signals.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_signals.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_signals_CellMouseDown);
            this.dgv_signals.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_signals_CellValidated);
            this.dgv_signals.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_signals_DataError);
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            // 
            // Column3
            // 
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            // 
            // tt_signalViewer
            // 
            this.tt_signalViewer.StyleManager = null;
            // 
            // cm_update
            // 
            this.cm_update.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem});
            this.cm_update.Name = "cm_update";
            resources.ApplyResources(this.cm_update, "cm_update");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // b_clearValues
            // 
            this.b_clearValues.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(128)))), ((int)(((byte)(126)))));
            this.b_clearValues.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.b_clearValues, "b_clearValues");
            this.b_clearValues.Name = "b_clearValues";
            this.b_clearValues.UseSelectable = true;
            this.b_clearValues.UseVisualStyleBackColor = false;
            this.b_clearValues.Click += new System.EventHandler(this.b_clearValues_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(80)))), ((int)(((byte)(179)))));
            this.panel1.Controls.Add(this.b_refreshValues);
            this.panel1.Controls.Add(this.b_editCols);
            this.panel1.Controls.Add(this.b_clearValues);
            this.panel1.Name = "panel1";
            // 
            // b_editCols
            // 
            this.b_editCols.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(128)))), ((int)(((byte)(126)))));
            this.b_editCols.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.b_editCols, "b_editCols");
            this.b_editCols.Name = "b_editCols";
            this.b_editCols.UseSelectable = true;
            this.b_editCols.UseVisualStyleBackColor = false;
            this.b_editCols.Click += new System.EventHandler(this.b_editCols_Click);
            // 
            // p_diagnostic
            // 
            resources.ApplyResources(this.p_diagnostic, "p_diagnostic");
            this.p_diagnostic.Controls.Add(this.dgv_signals);
            this.p_diagnostic.Name = "p_diagnostic";
            // 
            // b_refreshValues
            // 
            this.b_refreshValues.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(128)))), ((int)(((byte)(126)))));
            this.b_refreshValues.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.b_refreshValues, "b_refreshValues");
            this.b_refreshValues.Name = "b_refreshValues";
            this.b_refreshValues.UseSelectable = true;
            this.b_refreshValues.UseVisualStyleBackColor = false;
            this.b_refreshValues.Click += new System.EventHandler(this.b_refreshValues_Click);
            // 
            // frmDiagnosticSignals
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.p_diagnostic);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Movable = false;
            this.Name = "frmDiagnosticSignals";
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.None;
            this.Load += new System.EventHandler(this.frmDiagnosticSignals_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmDiagnosticSignals_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmDiagnosticSignals_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_signals)).EndInit();
            this.cm_update.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.p_diagnostic.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        public System.Windows.Forms.DataGridView dgv_signals;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        protected internal System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        protected internal MetroFramework.Components.MetroToolTip tt_signalViewer;
        protected internal System.Windows.Forms.ContextMenuStrip cm_update;
        protected internal System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private MetroFramework.Controls.MetroButton b_clearValues;
        protected internal System.Windows.Forms.Panel panel1;
        private MetroFramework.Controls.MetroButton b_editCols;
        private System.Windows.Forms.Panel p_diagnostic;
        private MetroFramework.Controls.MetroButton b_refreshValues;
    }
}
