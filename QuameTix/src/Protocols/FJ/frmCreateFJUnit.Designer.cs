using QuameTix.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuameTix.Protocols.FJ
{
    public partial class frmCreateFjUnit
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmCreateFjUnit));
            p_createUnit = new Panel();
            nb_unitNo = new NumericBoxEx();
            nb_refrigNo = new NumericBoxEx();
            b_save = new MetroFramework.Controls.MetroButton();
            rb_typeOutdoor = new MetroFramework.Controls.MetroRadioButton();
            rb_typeIndoor = new MetroFramework.Controls.MetroRadioButton();
            b_cancel = new MetroFramework.Controls.MetroButton();
            label17 = new MetroFramework.Controls.MetroLabel();
            l_devID = new MetroFramework.Controls.MetroLabel();
            label12 = new MetroFramework.Controls.MetroLabel();
            label10 = new MetroFramework.Controls.MetroLabel();
            tb_unitDescription = new MetroFramework.Controls.MetroTextBox();
            label9 = new MetroFramework.Controls.MetroLabel();
            label11 = new MetroFramework.Controls.MetroLabel();
            tt_newUnit = new MetroFramework.Components.MetroToolTip();
            p_createUnit.SuspendLayout();
            ((ISupportInitialize)nb_unitNo).BeginInit();
            ((ISupportInitialize)nb_refrigNo).BeginInit();
            SuspendLayout();
            // 
            // p_createUnit
            // 
            resources.ApplyResources(p_createUnit, "p_createUnit");
            p_createUnit.Controls.Add(nb_unitNo);
            p_createUnit.Controls.Add(nb_refrigNo);
            p_createUnit.Controls.Add(b_save);
            p_createUnit.Controls.Add(rb_typeOutdoor);
            p_createUnit.Controls.Add(rb_typeIndoor);
            p_createUnit.Controls.Add(b_cancel);
            p_createUnit.Controls.Add(label17);
            p_createUnit.Controls.Add(l_devID);
            p_createUnit.Controls.Add(label12);
            p_createUnit.Controls.Add(label10);
            p_createUnit.Controls.Add(tb_unitDescription);
            p_createUnit.Controls.Add(label9);
            p_createUnit.Controls.Add(label11);
            p_createUnit.Name = "p_createUnit";
            // 
            // nb_unitNo
            // 
            resources.ApplyResources(nb_unitNo, "nb_unitNo");
            nb_unitNo.Name = "nb_unitNo";
            // 
            // nb_refrigNo
            // 
            resources.ApplyResources(nb_refrigNo, "nb_refrigNo");
            nb_refrigNo.Name = "nb_refrigNo";
            // 
            // b_save
            // 
            resources.ApplyResources(b_save, "b_save");
            b_save.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            b_save.ForeColor = System.Drawing.Color.DimGray;
            b_save.Name = "b_save";
            b_save.UseSelectable = true;
            b_save.UseVisualStyleBackColor = false;
            b_save.Click += new System.EventHandler(b_save_Click);
            // 
            // rb_typeOutdoor
            // 
            resources.ApplyResources(rb_typeOutdoor, "rb_typeOutdoor");
            rb_typeOutdoor.ForeColor = System.Drawing.Color.Black;
            rb_typeOutdoor.Name = "rb_typeOutdoor";
            rb_typeOutdoor.UseSelectable = true;
            rb_typeOutdoor.CheckedChanged += new System.EventHandler(rb_typeOutdoor_CheckedChanged);
            // 
            // rb_typeIndoor
            // 
            resources.ApplyResources(rb_typeIndoor, "rb_typeIndoor");
            rb_typeIndoor.Checked = true;
            rb_typeIndoor.ForeColor = System.Drawing.Color.Black;
            rb_typeIndoor.Name = "rb_typeIndoor";
            rb_typeIndoor.TabStop = true;
            rb_typeIndoor.UseSelectable = true;
            // 
            // b_cancel
            // 
            resources.ApplyResources(b_cancel, "b_cancel");
            b_cancel.BackColor = System.Drawing.Color.FromArgb(224, 236, 224);
            b_cancel.ForeColor = System.Drawing.Color.DimGray;
            b_cancel.Name = "b_cancel";
            b_cancel.UseSelectable = true;
            b_cancel.UseVisualStyleBackColor = false;
            b_cancel.Click += new System.EventHandler(b_cancel_Click);
            // 
            // label17
            // 
            resources.ApplyResources(label17, "label17");
            label17.FontSize = MetroFramework.MetroLabelSize.Medium;
            label17.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label17.ForeColor = System.Drawing.Color.Black;
            label17.Name = "label17";
            // 
            // l_devID
            // 
            resources.ApplyResources(l_devID, "l_devID");
            l_devID.FontSize = MetroFramework.MetroLabelSize.Medium;
            l_devID.FontWeight = MetroFramework.MetroLabelWeight.Light;
            l_devID.ForeColor = System.Drawing.Color.Black;
            l_devID.Name = "l_devID";
            // 
            // label12
            // 
            resources.ApplyResources(label12, "label12");
            label12.FontSize = MetroFramework.MetroLabelSize.Medium;
            label12.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label12.ForeColor = System.Drawing.Color.Black;
            label12.Name = "label12";
            // 
            // label10
            // 
            resources.ApplyResources(label10, "label10");
            label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label10.ForeColor = System.Drawing.Color.Black;
            label10.Name = "label10";
            // 
            // tb_unitDescription
            // 
            tb_unitDescription.CustomButton.Image = (System.Drawing.Image)resources.GetObject("resource.Image");
            tb_unitDescription.CustomButton.ImeMode = (ImeMode)resources.GetObject("resource.ImeMode");
            tb_unitDescription.CustomButton.Location = (System.Drawing.Point)resources.GetObject("resource.Location");
            tb_unitDescription.CustomButton.Name = "";
            tb_unitDescription.CustomButton.Size = (System.Drawing.Size)resources.GetObject("resource.Size");
            tb_unitDescription.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            tb_unitDescription.CustomButton.TabIndex = (int)resources.GetObject("resource.TabIndex");
            tb_unitDescription.CustomButton.UseSelectable = true;
            tb_unitDescription.CustomButton.Visible = (bool)resources.GetObject("resource.Visible");
            tb_unitDescription.ForeColor = System.Drawing.Color.DimGray;
            tb_unitDescription.Lines = new string[0];
            resources.ApplyResources(tb_unitDescription, "tb_unitDescription");
            tb_unitDescription.MaxLength = 32767;
            tb_unitDescription.Name = "tb_unitDescription";
            tb_unitDescription.PasswordChar = '\0';
            tb_unitDescription.ScrollBars = ScrollBars.None;
            tb_unitDescription.SelectedText = "";
            tb_unitDescription.SelectionLength = 0;
            tb_unitDescription.SelectionStart = 0;
            tb_unitDescription.ShortcutsEnabled = true;
            tb_unitDescription.Style = MetroFramework.MetroColorStyle.Teal;
            tb_unitDescription.UseSelectable = true;
            tb_unitDescription.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            tb_unitDescription.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // label9
            // 
            resources.ApplyResources(label9, "label9");
            label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label9.ForeColor = System.Drawing.Color.Black;
            label9.Name = "label9";
            // 
            // label11
            // 
            resources.ApplyResources(label11, "label11");
            label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            label11.ForeColor = System.Drawing.Color.Black;
            label11.Name = "label11";
            // 
            // tt_newUnit
            // 
            tt_newUnit.StyleManager = null;
            // 
            // frmCreateFjUnit
            // 
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            ControlBox = false;
            Controls.Add(p_createUnit);
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmCreateFjUnit";
            Resizable = false;
            ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            ShowInTaskbar = false;
            Load += new System.EventHandler(frmCreateFJUnit_Load);
            KeyDown += new KeyEventHandler(frmCreateFJUnit_KeyDown);
            p_createUnit.ResumeLayout(false);
            p_createUnit.PerformLayout();
            ((ISupportInitialize)nb_unitNo).EndInit();
            ((ISupportInitialize)nb_refrigNo).EndInit();
            ResumeLayout(false);
        }
    }
}
