
namespace QuameTix.Protocols.DALI.External
{
    partial class frmEcgScenes
    {
        protected internal System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEcgScenes));
            this.p_manageGroups = new System.Windows.Forms.Panel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.p_scenes = new System.Windows.Forms.Panel();
            this.nb_p0 = new NumericBoxEx();
            this.nb_p15 = new NumericBoxEx();
            this.nb_p10 = new NumericBoxEx();
            this.nb_p11 = new NumericBoxEx();
            this.nb_p1 = new NumericBoxEx();
            this.cb_s15 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s8 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s1 = new MetroFramework.Controls.MetroCheckBox();
            this.nb_p12 = new NumericBoxEx();
            this.nb_p13 = new NumericBoxEx();
            this.nb_p14 = new NumericBoxEx();
            this.nb_p9 = new NumericBoxEx();
            this.cb_s0 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s10 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s11 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s12 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s13 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s14 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s9 = new MetroFramework.Controls.MetroCheckBox();
            this.nb_p8 = new NumericBoxEx();
            this.nb_p7 = new NumericBoxEx();
            this.nb_p2 = new NumericBoxEx();
            this.nb_p3 = new NumericBoxEx();
            this.nb_p4 = new NumericBoxEx();
            this.nb_p5 = new NumericBoxEx();
            this.nb_p6 = new NumericBoxEx();
            this.cb_s2 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s3 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s4 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s5 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s6 = new MetroFramework.Controls.MetroCheckBox();
            this.cb_s7 = new MetroFramework.Controls.MetroCheckBox();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.p_manageGroups.SuspendLayout();
            this.p_scenes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p6)).BeginInit();
            this.SuspendLayout();
            // 
            // p_manageGroups
            // 
            resources.ApplyResources(this.p_manageGroups, "p_manageGroups");
            this.p_manageGroups.Controls.Add(this.label15);
            this.p_manageGroups.Controls.Add(this.p_scenes);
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
            // p_scenes
            // 
            resources.ApplyResources(this.p_scenes, "p_scenes");
            this.p_scenes.Controls.Add(this.nb_p0);
            this.p_scenes.Controls.Add(this.nb_p15);
            this.p_scenes.Controls.Add(this.nb_p10);
            this.p_scenes.Controls.Add(this.nb_p11);
            this.p_scenes.Controls.Add(this.nb_p1);
            this.p_scenes.Controls.Add(this.cb_s15);
            this.p_scenes.Controls.Add(this.cb_s8);
            this.p_scenes.Controls.Add(this.cb_s1);
            this.p_scenes.Controls.Add(this.nb_p12);
            this.p_scenes.Controls.Add(this.nb_p13);
            this.p_scenes.Controls.Add(this.nb_p14);
            this.p_scenes.Controls.Add(this.nb_p9);
            this.p_scenes.Controls.Add(this.cb_s0);
            this.p_scenes.Controls.Add(this.cb_s10);
            this.p_scenes.Controls.Add(this.cb_s11);
            this.p_scenes.Controls.Add(this.cb_s12);
            this.p_scenes.Controls.Add(this.cb_s13);
            this.p_scenes.Controls.Add(this.cb_s14);
            this.p_scenes.Controls.Add(this.cb_s9);
            this.p_scenes.Controls.Add(this.nb_p8);
            this.p_scenes.Controls.Add(this.nb_p7);
            this.p_scenes.Controls.Add(this.nb_p2);
            this.p_scenes.Controls.Add(this.nb_p3);
            this.p_scenes.Controls.Add(this.nb_p4);
            this.p_scenes.Controls.Add(this.nb_p5);
            this.p_scenes.Controls.Add(this.nb_p6);
            this.p_scenes.Controls.Add(this.cb_s2);
            this.p_scenes.Controls.Add(this.cb_s3);
            this.p_scenes.Controls.Add(this.cb_s4);
            this.p_scenes.Controls.Add(this.cb_s5);
            this.p_scenes.Controls.Add(this.cb_s6);
            this.p_scenes.Controls.Add(this.cb_s7);
            this.p_scenes.Name = "p_scenes";
            // 
            // nb_p0
            // 
            resources.ApplyResources(this.nb_p0, "nb_p0");
            this.nb_p0.Name = "nb_p0";
            this.nb_p0.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p15
            // 
            resources.ApplyResources(this.nb_p15, "nb_p15");
            this.nb_p15.Name = "nb_p15";
            this.nb_p15.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p10
            // 
            resources.ApplyResources(this.nb_p10, "nb_p10");
            this.nb_p10.Name = "nb_p10";
            this.nb_p10.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p11
            // 
            resources.ApplyResources(this.nb_p11, "nb_p11");
            this.nb_p11.Name = "nb_p11";
            this.nb_p11.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p1
            // 
            resources.ApplyResources(this.nb_p1, "nb_p1");
            this.nb_p1.Name = "nb_p1";
            this.nb_p1.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // cb_s15
            // 
            resources.ApplyResources(this.cb_s15, "cb_s15");
            this.cb_s15.Name = "cb_s15";
            this.cb_s15.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s15.UseSelectable = true;
            this.cb_s15.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s8
            // 
            resources.ApplyResources(this.cb_s8, "cb_s8");
            this.cb_s8.Name = "cb_s8";
            this.cb_s8.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s8.UseSelectable = true;
            this.cb_s8.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s1
            // 
            resources.ApplyResources(this.cb_s1, "cb_s1");
            this.cb_s1.Name = "cb_s1";
            this.cb_s1.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s1.UseSelectable = true;
            this.cb_s1.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // nb_p12
            // 
            resources.ApplyResources(this.nb_p12, "nb_p12");
            this.nb_p12.Name = "nb_p12";
            this.nb_p12.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p13
            // 
            resources.ApplyResources(this.nb_p13, "nb_p13");
            this.nb_p13.Name = "nb_p13";
            this.nb_p13.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p14
            // 
            resources.ApplyResources(this.nb_p14, "nb_p14");
            this.nb_p14.Name = "nb_p14";
            this.nb_p14.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p9
            // 
            resources.ApplyResources(this.nb_p9, "nb_p9");
            this.nb_p9.Name = "nb_p9";
            this.nb_p9.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // cb_s0
            // 
            resources.ApplyResources(this.cb_s0, "cb_s0");
            this.cb_s0.Name = "cb_s0";
            this.cb_s0.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s0.UseSelectable = true;
            this.cb_s0.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s10
            // 
            resources.ApplyResources(this.cb_s10, "cb_s10");
            this.cb_s10.Name = "cb_s10";
            this.cb_s10.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s10.UseSelectable = true;
            this.cb_s10.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s11
            // 
            resources.ApplyResources(this.cb_s11, "cb_s11");
            this.cb_s11.Name = "cb_s11";
            this.cb_s11.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s11.UseSelectable = true;
            this.cb_s11.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s12
            // 
            resources.ApplyResources(this.cb_s12, "cb_s12");
            this.cb_s12.Name = "cb_s12";
            this.cb_s12.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s12.UseSelectable = true;
            this.cb_s12.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s13
            // 
            resources.ApplyResources(this.cb_s13, "cb_s13");
            this.cb_s13.Name = "cb_s13";
            this.cb_s13.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s13.UseSelectable = true;
            this.cb_s13.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s14
            // 
            resources.ApplyResources(this.cb_s14, "cb_s14");
            this.cb_s14.Name = "cb_s14";
            this.cb_s14.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s14.UseSelectable = true;
            this.cb_s14.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s9
            // 
            resources.ApplyResources(this.cb_s9, "cb_s9");
            this.cb_s9.Name = "cb_s9";
            this.cb_s9.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s9.UseSelectable = true;
            this.cb_s9.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // nb_p8
            // 
            resources.ApplyResources(this.nb_p8, "nb_p8");
            this.nb_p8.Name = "nb_p8";
            this.nb_p8.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p7
            // 
            resources.ApplyResources(this.nb_p7, "nb_p7");
            this.nb_p7.Name = "nb_p7";
            this.nb_p7.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p2
            // 
            resources.ApplyResources(this.nb_p2, "nb_p2");
            this.nb_p2.Name = "nb_p2";
            this.nb_p2.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p3
            // 
            resources.ApplyResources(this.nb_p3, "nb_p3");
            this.nb_p3.Name = "nb_p3";
            this.nb_p3.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p4
            // 
            resources.ApplyResources(this.nb_p4, "nb_p4");
            this.nb_p4.Name = "nb_p4";
            this.nb_p4.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p5
            // 
            resources.ApplyResources(this.nb_p5, "nb_p5");
            this.nb_p5.Name = "nb_p5";
            this.nb_p5.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nb_p6
            // 
            resources.ApplyResources(this.nb_p6, "nb_p6");
            this.nb_p6.Name = "nb_p6";
            this.nb_p6.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // cb_s2
            // 
            resources.ApplyResources(this.cb_s2, "cb_s2");
            this.cb_s2.Name = "cb_s2";
            this.cb_s2.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s2.UseSelectable = true;
            this.cb_s2.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s3
            // 
            resources.ApplyResources(this.cb_s3, "cb_s3");
            this.cb_s3.Name = "cb_s3";
            this.cb_s3.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s3.UseSelectable = true;
            this.cb_s3.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s4
            // 
            resources.ApplyResources(this.cb_s4, "cb_s4");
            this.cb_s4.Name = "cb_s4";
            this.cb_s4.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s4.UseSelectable = true;
            this.cb_s4.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s5
            // 
            resources.ApplyResources(this.cb_s5, "cb_s5");
            this.cb_s5.Name = "cb_s5";
            this.cb_s5.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s5.UseSelectable = true;
            this.cb_s5.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s6
            // 
            resources.ApplyResources(this.cb_s6, "cb_s6");
            this.cb_s6.Name = "cb_s6";
            this.cb_s6.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s6.UseSelectable = true;
            this.cb_s6.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
            // 
            // cb_s7
            // 
            resources.ApplyResources(this.cb_s7, "cb_s7");
            this.cb_s7.Name = "cb_s7";
            this.cb_s7.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_s7.UseSelectable = true;
            this.cb_s7.CheckedChanged += new System.EventHandler(this.sceneCheckChanged);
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
            // frmEcgScenes
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_manageGroups);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "frmEcgScenes";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmECGGroups_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEcgScenes_KeyDown);
            this.p_manageGroups.ResumeLayout(false);
            this.p_scenes.ResumeLayout(false);
            this.p_scenes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_p6)).EndInit();
            this.ResumeLayout(false);
        }

        protected internal System.Windows.Forms.Panel p_manageGroups;
        protected internal System.Windows.Forms.Panel p_scenes;
        private NumericBoxEx nb_p0;
        private NumericBoxEx nb_p15;
        private NumericBoxEx nb_p10;
        private NumericBoxEx nb_p11;
        private NumericBoxEx nb_p12;
        private NumericBoxEx nb_p13;
        private NumericBoxEx nb_p14;
        private NumericBoxEx nb_p9;
        private NumericBoxEx nb_p8;
        private NumericBoxEx nb_p7;
        private NumericBoxEx nb_p2;
        private NumericBoxEx nb_p3;
        private NumericBoxEx nb_p4;
        private NumericBoxEx nb_p5;
        private NumericBoxEx nb_p6;
        private NumericBoxEx nb_p1;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel label15;
        private MetroFramework.Controls.MetroCheckBox cb_s8;
        private MetroFramework.Controls.MetroCheckBox cb_s2;
        private MetroFramework.Controls.MetroCheckBox cb_s3;
        private MetroFramework.Controls.MetroCheckBox cb_s4;
        private MetroFramework.Controls.MetroCheckBox cb_s5;
        private MetroFramework.Controls.MetroCheckBox cb_s6;
        private MetroFramework.Controls.MetroCheckBox cb_s7;
        private MetroFramework.Controls.MetroCheckBox cb_s1;
        private MetroFramework.Controls.MetroCheckBox cb_s0;
        private MetroFramework.Controls.MetroCheckBox cb_s10;
        private MetroFramework.Controls.MetroCheckBox cb_s11;
        private MetroFramework.Controls.MetroCheckBox cb_s12;
        private MetroFramework.Controls.MetroCheckBox cb_s13;
        private MetroFramework.Controls.MetroCheckBox cb_s14;
        private MetroFramework.Controls.MetroCheckBox cb_s15;
        private MetroFramework.Controls.MetroCheckBox cb_s9;
    }
}
