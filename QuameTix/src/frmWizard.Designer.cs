namespace QuameTix
{
    partial class frmWizard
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
            this.l_title = new MetroFramework.Controls.MetroLabel();
            this.dgv_templates = new System.Windows.Forms.DataGridView();
            this.ch_template = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_internal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_external = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_templates)).BeginInit();
            this.SuspendLayout();
            // 
            // l_title
            // 
            this.l_title.Location = new System.Drawing.Point(20, 20);
            this.l_title.Name = "l_title";
            this.l_title.Size = new System.Drawing.Size(600, 25);
            this.l_title.Text = "Select the template of the new project";
            // 
            // dgv_templates
            // 
            this.dgv_templates.AllowUserToAddRows = false;
            this.dgv_templates.AllowUserToDeleteRows = false;
            this.dgv_templates.AllowUserToResizeRows = false;
            this.dgv_templates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_templates.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_templates.BackgroundColor = System.Drawing.Color.White;
            this.dgv_templates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_templates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_template,
            this.ch_internal,
            this.ch_external,
            this.ch_description});
            this.dgv_templates.Location = new System.Drawing.Point(20, 55);
            this.dgv_templates.MultiSelect = false;
            this.dgv_templates.Name = "dgv_templates";
            this.dgv_templates.ReadOnly = true;
            this.dgv_templates.RowHeadersVisible = false;
            this.dgv_templates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_templates.Size = new System.Drawing.Size(760, 420);
            this.dgv_templates.TabIndex = 0;
            this.dgv_templates.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_templates_CellDoubleClick);
            this.dgv_templates.SelectionChanged += new System.EventHandler(this.dgv_templates_SelectionChanged);
            // 
            // ch_template
            // 
            this.ch_template.HeaderText = "Template";
            this.ch_template.Name = "ch_template";
            this.ch_template.ReadOnly = true;
            // 
            // ch_internal
            // 
            this.ch_internal.HeaderText = "Internal protocol";
            this.ch_internal.Name = "ch_internal";
            this.ch_internal.ReadOnly = true;
            // 
            // ch_external
            // 
            this.ch_external.HeaderText = "External protocol";
            this.ch_external.Name = "ch_external";
            this.ch_external.ReadOnly = true;
            // 
            // ch_description
            // 
            this.ch_description.HeaderText = "Description";
            this.ch_description.Name = "ch_description";
            this.ch_description.ReadOnly = true;
            // 
            // frmWizard
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.ControlBox = false;
            this.Controls.Add(this.dgv_templates);
            this.Controls.Add(this.l_title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard";
            this.ShowInTaskbar = false;
            this.Text = "New project";
            this.Load += new System.EventHandler(this.frmWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_templates)).EndInit();
            this.ResumeLayout(false);
        }

        private MetroFramework.Controls.MetroLabel l_title;
        public System.Windows.Forms.DataGridView dgv_templates;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_template;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_internal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_external;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_description;
    }
}
