namespace QuameTix.Protocols.DALI.External
{
    using System;

    partial class frmEcgGroups
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        protected internal System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Límpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEcgGroups));
            this.p_manageGroups = new System.Windows.Forms.Panel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.p_groups = new System.Windows.Forms.Panel();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.p_manageGroups.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_manageGroups
            // 
            resources.ApplyResources(this.p_manageGroups, "p_manageGroups");
            this.p_manageGroups.Controls.Add(this.label15);
            this.p_manageGroups.Controls.Add(this.p_groups);
            this.p_manageGroups.Controls.Add(this.b_save);
            this.p_manageGroups.Controls.Add(this.b_cancel);
            this.p_manageGroups.Name = "p_manageGroups";
            // 
            // label15
            // 
            this.label15.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label15.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label15.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            this.label15.WrapToLine = true;
            // 
            // p_groups
            // 
            resources.ApplyResources(this.p_groups, "p_groups");
            this.p_groups.Name = "p_groups";
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new System.EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
            // 
            // frmEcgGroups
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_manageGroups);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "frmEcgGroups";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmECGGroups_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEcgGroups_KeyDown);
            this.p_manageGroups.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected internal System.Windows.Forms.Panel p_manageGroups;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel label15;
        protected internal System.Windows.Forms.Panel p_groups;
    }
}
