#region Using

// System always first
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// projects

#endregion

namespace QuameTix
{
    #region frmCloneCount

    /// <summary>
    /// Dialog that asks how many copies of a device to clone. NumOfDevices is meaningful only after
    /// the dialog closes with OK.
    /// </summary>
    public class frmCloneCount : MetroFramework.Forms.MetroForm
    {
        #region Attributes
            /// <summary>
            /// Written only by b_save_Click and never reset, so after a cancelled dialog it holds
            /// 0.
            /// </summary>
            int _devToAdd;
        #endregion

        #region Properties

        public int NumOfDevices
        {
            // Stays 0 unless Save was clicked, so a cancelled dialog reports 0 devices.
            get { return _devToAdd;  }
        }
        #endregion

        #region Constructor
        public frmCloneCount(int max)
        {
            // This must run first because it creates nb_devToAdd. Setting Maximum afterwards
            // replaces the designer value of 64.
            InitializeComponent();
            // The caller's limit replaces the designer Maximum of 64; the Minimum stays 1.
            nb_devToAdd.Maximum = max;

        }
        #endregion

        #region Event handlers

        #region Form events

        private void b_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // Read only here, so the value is within the box's Minimum and Maximum.
            _devToAdd = (int)nb_devToAdd.Value;
            // The count is stored before OK is set, so a caller that sees OK reads the saved
            // number.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void frmCloneCount_Load(object sender, EventArgs e)
        {
            // The tab order is built on Load, after InitializeComponent has added every control to
            // the panel and the form.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();
        }
        #endregion
        #endregion

        #region Designer

        protected internal IContainer components;
        protected internal Panel p_discover;
        protected internal MetroFramework.Controls.MetroButton b_cancel;
        protected internal MetroFramework.Controls.MetroButton b_save;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        protected internal DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn1;
        protected internal DataGridViewButtonColumn dataGridViewButtonColumn2;
        protected internal MetroFramework.Controls.MetroLabel label2;
        private NumericBoxEx nb_devToAdd;

        /// <summary>
        /// Only the components container is disposed here. The base Dispose handles the controls
        /// added to the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended until all controls are configured. The Minimum, Maximum and Value
        /// assignments for nb_devToAdd sit between BeginInit and EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmCloneCount));
            this.p_discover = new Panel();
            this.nb_devToAdd = new NumericBoxEx();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn1 = new DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            this.dataGridViewButtonColumn2 = new DataGridViewButtonColumn();
            this.p_discover.SuspendLayout();
            ((ISupportInitialize)(this.nb_devToAdd)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.nb_devToAdd);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Name = "p_discover";
            // 
            // nb_devToAdd
            // 
            resources.ApplyResources(this.nb_devToAdd, "nb_devToAdd");
            this.nb_devToAdd.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.nb_devToAdd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nb_devToAdd.Name = "nb_devToAdd";
            this.nb_devToAdd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = Color.Black;
            this.label2.Name = "label2";
            // 
            // b_cancel
            // 
            resources.ApplyResources(this.b_cancel, "b_cancel");
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new EventHandler(this.b_cancel_Click);
            // 
            // b_save
            // 
            resources.ApplyResources(this.b_save, "b_save");
            this.b_save.Name = "b_save";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new EventHandler(this.b_save_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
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
            // frmCloneCount
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_discover);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCloneCount";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.frmCloneCount_Load);
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            ((ISupportInitialize)(this.nb_devToAdd)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }

    #endregion
}
