/*
 * Shows a read-only grid of the available projects, filled once when the form is built. The
 * constructor sets the owner, runs InitializeComponent, reports the screen by name and then loads
 * rows from JalvirixV4.GetAvailableProjectsRows into the grid. Cancel, or Escape caught by the
 * form-level key handler, closes the dialog, and nothing is returned to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Read-only list of the available projects. The only ways to close it are Cancel and Escape,
    /// because the control box is hidden.
    /// </summary>
    public class frmV4Information : MetroFramework.Forms.MetroForm
    {
        protected internal IContainer components;
        protected internal Panel p_importV4;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn2;
        public DataGridView dgv_availableProjects;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        protected internal DataGridViewTextBoxColumn ch_description;
        protected internal DataGridViewTextBoxColumn ch_value;
        protected internal DataGridViewTextBoxColumn Column5;
        protected internal DataGridViewTextBoxColumn Column6;
        private MetroFramework.Controls.MetroButton b_cancel;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="frmV4Information"/> class.
        /// </summary>
        public frmV4Information()
        {
            this.Owner = Program.GetMainForm();
            InitializeComponent();
            // Name is assigned in InitializeComponent, so this call must follow it to report the
            // right screen.
            JalvirixAnalytics.TrackScreen(this.Name);
            // This must run after InitializeComponent, because it fills dgv_availableProjects,
            // which that method creates.
            LoadAvailableV4Projects();
        }

        #endregion

        private void LoadAvailableV4Projects()
        {
            // Each string array becomes one row, filling the grid's columns in order:
            // ch_description, ch_value, Column5, Column6. If there are no rows, the grid is left
            // empty.
            foreach (string[] item in JalvirixV4.GetAvailableProjectsRows())
            {
                dgv_availableProjects.Rows.Add(item);
            }
            // Clears the first row that the grid selects by default, so no project appears picked
            // when the dialog opens.
            dgv_availableProjects.ClearSelection();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmV4Information_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape arrives here even when the grid has focus; Escape with
            // Shift, Ctrl or Alt held is ignored.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
                b_cancel_Click(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panel, the grid and the Cancel button, taking their text, sizes and positions
        /// from the form's resources by control name, with "$this" as the key for the form itself.
        /// Only ch_description, ch_value, Column5 and Column6 are added to the grid, in the order
        /// LoadAvailableV4Projects fills them. The grid blocks adding and resizing rows, selects
        /// whole rows and hides its row headers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmV4Information));
            DataGridViewCellStyle gridCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle descriptionStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle valueStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle column1Style = new DataGridViewCellStyle();
            DataGridViewCellStyle column2Style = new DataGridViewCellStyle();
            this.p_importV4 = new Panel();
            this.dgv_availableProjects = new DataGridView();
            this.ch_description = new DataGridViewTextBoxColumn();
            this.ch_value = new DataGridViewTextBoxColumn();
            this.Column5 = new DataGridViewTextBoxColumn();
            this.Column6 = new DataGridViewTextBoxColumn();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn2 = new DataGridViewButtonColumn();
            this.p_importV4.SuspendLayout();
            ((ISupportInitialize)this.dgv_availableProjects).BeginInit();
            this.SuspendLayout();
            // 
            // p_importV4
            // 
            resources.ApplyResources(this.p_importV4, "p_importV4");
            this.p_importV4.Controls.Add(this.dgv_availableProjects);
            this.p_importV4.Controls.Add(this.b_cancel);
            this.p_importV4.Name = "p_importV4";
            // 
            // dgv_availableProjects
            // 
            this.dgv_availableProjects.AllowUserToAddRows = false;
            this.dgv_availableProjects.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dgv_availableProjects, "dgv_availableProjects");
            this.dgv_availableProjects.BackgroundColor = Color.FromArgb(255, 255, 255);
            this.dgv_availableProjects.BorderStyle = BorderStyle.None;
            this.dgv_availableProjects.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgv_availableProjects.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.dgv_availableProjects.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_availableProjects.Columns.AddRange(new DataGridViewColumn[] { this.ch_description, this.ch_value, this.Column5, this.Column6 });
            gridCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            gridCellStyle.BackColor = Color.FromArgb(255, 255, 255);
            gridCellStyle.Font = new Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            gridCellStyle.ForeColor = SystemColors.ControlText;
            gridCellStyle.SelectionBackColor = Color.FromArgb(0, 100, 200);
            gridCellStyle.SelectionForeColor = Color.White;
            gridCellStyle.WrapMode = DataGridViewTriState.False;
            this.dgv_availableProjects.DefaultCellStyle = gridCellStyle;
            this.dgv_availableProjects.EnableHeadersVisualStyles = false;
            this.dgv_availableProjects.GridColor = SystemColors.ControlLight;
            this.dgv_availableProjects.Name = "dgv_availableProjects";
            this.dgv_availableProjects.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = Color.FromArgb(0, 170, 173);
            rowHeaderStyle.Font = new Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
            rowHeaderStyle.ForeColor = Color.FromArgb(64, 64, 64);
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dgv_availableProjects.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgv_availableProjects.RowHeadersVisible = false;
            this.dgv_availableProjects.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_availableProjects.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // ch_description
            // 
            descriptionStyle.ForeColor = Color.Black;
            this.ch_description.DefaultCellStyle = descriptionStyle;
            resources.ApplyResources(this.ch_description, "ch_description");
            this.ch_description.Name = "ch_description";
            this.ch_description.ReadOnly = true;
            // 
            // ch_value
            // 
            valueStyle.ForeColor = Color.Black;
            this.ch_value.DefaultCellStyle = valueStyle;
            resources.ApplyResources(this.ch_value, "ch_value");
            this.ch_value.Name = "ch_value";
            this.ch_value.ReadOnly = true;
            // 
            // Column5
            // 
            resources.ApplyResources(this.Column5, "Column5");
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            // 
            // Column6
            // 
            resources.ApplyResources(this.Column6, "Column6");
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new EventHandler(this.b_cancel_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            column1Style.ForeColor = Color.Black;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = column1Style;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            column2Style.ForeColor = Color.Black;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = column2Style;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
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
            // dataGridViewButtonColumn1
            // 
            this.dataGridViewButtonColumn1.FlatStyle = FlatStyle.Flat;
            resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
            this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridViewButtonColumn2
            // 
            this.dataGridViewButtonColumn2.FlatStyle = FlatStyle.Flat;
            resources.ApplyResources(this.dataGridViewButtonColumn2, "dataGridViewButtonColumn2");
            this.dataGridViewButtonColumn2.Name = "dataGridViewButtonColumn2";
            // 
            // frmV4Information
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_importV4);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmV4Information";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.KeyDown += new KeyEventHandler(this.frmV4Information_KeyDown);
            this.p_importV4.ResumeLayout(false);
            ((ISupportInitialize)this.dgv_availableProjects).EndInit();
            this.ResumeLayout(false);
        }
    }
}
