using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Forms.Controls;

namespace QuameTix
{
    public class frmFilterConfiguration : MetroFramework.Forms.MetroForm
    {
        private DiagnosticFilter _filter;

        public DiagnosticFilter Filter { get { return _filter; } }

        protected internal System.ComponentModel.IContainer components;
        protected internal Panel p_usb;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn2;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        protected internal System.Windows.Forms.Panel panel1;
        protected internal System.Windows.Forms.Panel panel2;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Controls.MetroLabel label2;
        protected internal MetroFramework.Components.MetroToolTip tt_filterConfig;
        private MetroFramework.Controls.MetroLabel label13;
        private MetroFramework.Controls.MetroRadioButton rb_typeRegex;
        private MetroFramework.Controls.MetroRadioButton rb_typePlain;
        private MetroFramework.Controls.MetroRadioButton rb_displayHighlight;
        private MetroFramework.Controls.MetroRadioButton rb_displayFilter;
        private Panel panel3;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        private MetroFramework.Controls.MetroTextBox tb_filterText;

        public frmFilterConfiguration(DiagnosticFilter filter)
        {
            Owner = Program.GetMainForm();
            this._filter = filter;
            InitializeComponent();
            LoadParams();
        }

        private void frmUSBSettings_Load(object sender, EventArgs e)
        {
            SetCustomTooltips();
        }

        // Loads the filter settings into the form
        private void LoadParams()
        {
            rb_typePlain.Checked = _filter.textMode == TextFilterMode.PLAIN;
            rb_typeRegex.Checked = _filter.textMode == TextFilterMode.REGEX;
            rb_displayFilter.Checked = _filter.filterType == TextFilterType.FILTER;
            rb_displayHighlight.Checked = _filter.filterType == TextFilterType.HIGHLIGHT;

            if (string.IsNullOrEmpty(_filter.filterText))
            {
                this.tb_filterText.Text = "";
            }
            else { this.tb_filterText.Text = _filter.filterText; }
            
        }

        private void SetCustomTooltips()
        {
            tt_filterConfig.SetToolTip(rb_typePlain, Forms.Diagnostic.Resources.tooltip_rb_typePlain);
            tt_filterConfig.SetToolTip(rb_typeRegex, Forms.Diagnostic.Resources.tooltip_rb_typeRegex);
            tt_filterConfig.SetToolTip(rb_displayFilter, Forms.Diagnostic.Resources.tooltip_rb_displayFilter);
            tt_filterConfig.SetToolTip(rb_displayHighlight, Forms.Diagnostic.Resources.tooltip_rb_displayHighlight);
            tt_filterConfig.SetToolTip(tb_filterText, Forms.Diagnostic.Resources.tooltip_tb_filterText);
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            SaveChanges();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void frmFilterConfiguration_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                b_cancel_Click(null, null);
            }
        }

        private void SaveChanges()
        {
            _filter.filterText = tb_filterText.Text;
            
            if (rb_typePlain.Checked)
            {
                _filter.textMode = TextFilterMode.PLAIN;
            }
            else
            {
                _filter.textMode = TextFilterMode.REGEX;
            }

            if (rb_displayFilter.Checked)
            {
                _filter.filterType = TextFilterType.FILTER;
            }
            else
            {
                _filter.filterType = TextFilterType.HIGHLIGHT;
            }
        }
        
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFilterConfiguration));
            this.p_usb = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.rb_displayHighlight = new MetroFramework.Controls.MetroRadioButton();
            this.rb_displayFilter = new MetroFramework.Controls.MetroRadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.tb_filterText = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.label13 = new MetroFramework.Controls.MetroLabel();
            this.rb_typeRegex = new MetroFramework.Controls.MetroRadioButton();
            this.rb_typePlain = new MetroFramework.Controls.MetroRadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn2 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tt_filterConfig = new MetroFramework.Components.MetroToolTip();
            this.p_usb.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // p_usb
            // 
            resources.ApplyResources(this.p_usb, "p_usb");
            this.p_usb.Controls.Add(this.panel3);
            this.p_usb.Controls.Add(this.tb_filterText);
            this.p_usb.Controls.Add(this.metroLabel1);
            this.p_usb.Controls.Add(this.label13);
            this.p_usb.Controls.Add(this.rb_typeRegex);
            this.p_usb.Controls.Add(this.rb_typePlain);
            this.p_usb.Controls.Add(this.panel2);
            this.p_usb.Controls.Add(this.label11);
            this.p_usb.Controls.Add(this.b_cancel);
            this.p_usb.Controls.Add(this.b_save);
            this.p_usb.Name = "p_usb";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.metroLabel2);
            this.panel3.Controls.Add(this.rb_displayHighlight);
            this.panel3.Controls.Add(this.rb_displayFilter);
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Controls.Add(this.label2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel2.ForeColor = System.Drawing.Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // rb_displayHighlight
            // 
            resources.ApplyResources(this.rb_displayHighlight, "rb_displayHighlight");
            this.rb_displayHighlight.Name = "rb_displayHighlight";
            this.rb_displayHighlight.UseSelectable = true;
            // 
            // rb_displayFilter
            // 
            resources.ApplyResources(this.rb_displayFilter, "rb_displayFilter");
            this.rb_displayFilter.Checked = true;
            this.rb_displayFilter.Name = "rb_displayFilter";
            this.rb_displayFilter.TabStop = true;
            this.rb_displayFilter.UseSelectable = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // tb_filterText
            // 
            // 
            // 
            // 
            this.tb_filterText.CustomButton.Image = ((System.Drawing.Image)(resources.GetObject("resource.Image")));
            this.tb_filterText.CustomButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_filterText.CustomButton.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.tb_filterText.CustomButton.Name = "";
            this.tb_filterText.CustomButton.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.tb_filterText.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tb_filterText.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_filterText.CustomButton.UseSelectable = true;
            this.tb_filterText.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_filterText.ForeColor = System.Drawing.Color.DimGray;
            this.tb_filterText.Lines = new string[0];
            resources.ApplyResources(this.tb_filterText, "tb_filterText");
            this.tb_filterText.MaxLength = 32;
            this.tb_filterText.Name = "tb_filterText";
            this.tb_filterText.PasswordChar = '\0';
            this.tb_filterText.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tb_filterText.SelectedText = "";
            this.tb_filterText.SelectionLength = 0;
            this.tb_filterText.SelectionStart = 0;
            this.tb_filterText.ShortcutsEnabled = true;
            this.tb_filterText.Style = MetroFramework.MetroColorStyle.Teal;
            this.tb_filterText.UseSelectable = true;
            this.tb_filterText.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tb_filterText.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.metroLabel1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.metroLabel1.ForeColor = System.Drawing.Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label13.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // rb_typeRegex
            // 
            resources.ApplyResources(this.rb_typeRegex, "rb_typeRegex");
            this.rb_typeRegex.Name = "rb_typeRegex";
            this.rb_typeRegex.UseSelectable = true;
            // 
            // rb_typePlain
            // 
            resources.ApplyResources(this.rb_typePlain, "rb_typePlain");
            this.rb_typePlain.Checked = true;
            this.rb_typePlain.Name = "rb_typePlain";
            this.rb_typePlain.TabStop = true;
            this.rb_typePlain.UseSelectable = true;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Name = "label11";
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
            // tt_filterConfig
            // 
            this.tt_filterConfig.StyleManager = null;
            // 
            // frmFilterConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_usb);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFilterConfiguration";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.frmUSBSettings_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmFilterConfiguration_KeyDown);
            this.p_usb.ResumeLayout(false);
            this.p_usb.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private static string PROJECT_EXTENSION = JalvirixOem.ProjectExtension;
    }
}
