using System.ComponentModel;
using System.Windows.Forms;

namespace QuameTix.Protocols.FJ
{
    public partial class frmAdvancedUnit
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            p_createUnit = new Panel();
            dgv_airUnits = new DataGridView();
            Column1 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            label1 = new MetroFramework.Controls.MetroLabel();
            b_close = new MetroFramework.Controls.MetroButton();
            l_type = new MetroFramework.Controls.MetroLabel();
            p_createUnit.SuspendLayout();
            ((ISupportInitialize)dgv_airUnits).BeginInit();
            SuspendLayout();
            // 
            // p_createUnit
            // 
            p_createUnit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            p_createUnit.Controls.Add(dgv_airUnits);
            p_createUnit.Controls.Add(label1);
            p_createUnit.Controls.Add(b_close);
            p_createUnit.Controls.Add(l_type);
            p_createUnit.Location = new System.Drawing.Point(0, 30);
            p_createUnit.Name = "p_createUnit";
            p_createUnit.Size = new System.Drawing.Size(332, 479);
            p_createUnit.TabIndex = 1;
            // 
            // dgv_airUnits
            // 
            dgv_airUnits.AllowUserToAddRows = false;
            dgv_airUnits.AllowUserToDeleteRows = false;
            dgv_airUnits.AllowUserToResizeRows = false;
            dgv_airUnits.BackgroundColor = System.Drawing.Color.White;
            dgv_airUnits.BorderStyle = BorderStyle.Fixed3D;
            dgv_airUnits.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv_airUnits.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgv_airUnits.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgv_airUnits.ColumnHeadersHeight = 25;
            dgv_airUnits.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2 });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 8F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgv_airUnits.DefaultCellStyle = dataGridViewCellStyle2;
            dgv_airUnits.EditMode = DataGridViewEditMode.EditOnEnter;
            dgv_airUnits.EnableHeadersVisualStyles = false;
            dgv_airUnits.GridColor = System.Drawing.SystemColors.ControlLight;
            dgv_airUnits.Location = new System.Drawing.Point(17, 42);
            dgv_airUnits.Name = "dgv_airUnits";
            dgv_airUnits.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgv_airUnits.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgv_airUnits.RowHeadersVisible = false;
            dgv_airUnits.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dgv_airUnits.RowTemplate.Height = 25;
            dgv_airUnits.Size = new System.Drawing.Size(301, 397);
            dgv_airUnits.TabIndex = 125;
            // 
            // Column1
            // 
            Column1.HeaderText = "Property Name";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.Width = 200;
            // 
            // Column2
            // 
            Column2.HeaderText = "Value";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.Width = 80;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(14, 13);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(32, 15);
            label1.TabIndex = 124;
            label1.Text = "Type";
            // 
            // b_close
            // 
            b_close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            b_close.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            b_close.ForeColor = System.Drawing.Color.DimGray;
            b_close.Location = new System.Drawing.Point(266, 445);
            b_close.Name = "b_close";
            b_close.Size = new System.Drawing.Size(52, 23);
            b_close.TabIndex = 7;
            b_close.Text = "Close";
            b_close.UseSelectable = true;
            b_close.UseVisualStyleBackColor = false;
            b_close.Click += new System.EventHandler(b_close_Click);
            // 
            // l_type
            // 
            l_type.AutoSize = true;
            l_type.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_type.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_type.ForeColor = System.Drawing.Color.Black;
            l_type.Location = new System.Drawing.Point(123, 13);
            l_type.Name = "l_type";
            l_type.Size = new System.Drawing.Size(13, 15);
            l_type.TabIndex = 122;
            l_type.Text = "0";
            // 
            // frmAdvancedUnit
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(332, 509);
            ControlBox = false;
            Controls.Add(p_createUnit);
            KeyPreview = true;
            Name = "frmAdvancedUnit";
            ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            ShowInTaskbar = false;
            Text = "Unit Advanced Information";
            Load += new System.EventHandler(frmAdvancedUnit_Load);
            KeyDown += new KeyEventHandler(frmAdvancedUnit_KeyDown);
            p_createUnit.ResumeLayout(false);
            p_createUnit.PerformLayout();
            ((ISupportInitialize)dgv_airUnits).EndInit();
            ResumeLayout(false);
        }
    }
}
