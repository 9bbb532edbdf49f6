/*
 * Shows a small dialog that asks for a start value and an increment, and hands both back through
 * Increment once the form closes. The constructor sets the owner, builds the controls, creates an
 * empty result and reports the screen by name. OK copies the two boxes into the result. Cancel, or
 * Escape routed through the form's key handler, stores the -1 markers instead, and each path then
 * closes the form. Callers should read Increment only after the form has closed.
 */
using QuameTix.Protocols.ASCII;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Auto enum form.
    /// </summary>
    public class frmAutoEnumASCII : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Holds the dialog's result. Cancel and Escape set both fields to -1. OK copies the two
        /// boxes.
        /// </summary>
        private AsciiAutoEnumStruct _incr;
        /// <summary>
        /// Read-only view of the result; until OK or Cancel runs, it holds the value built in the
        /// constructor.
        /// </summary>
        public AsciiAutoEnumStruct Increment { get => _incr; }

        protected internal IContainer components;
        protected internal Panel panel1;
        private NumericBoxEx nb_increment;
        private NumericBoxEx nb_startValue;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroLabel label1;
        private MetroFramework.Controls.MetroLabel label7;


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="frmAutoEnumASCII"/> class.
        /// </summary>
        public frmAutoEnumASCII()
        {
            this.Owner = Program.GetMainForm();

            InitializeComponent();
            _incr = new AsciiAutoEnumStruct();
            // Runs after InitializeComponent because that is where Name is set, so the screen is
            // reported under the form's name.
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        #endregion
        #region

        private void b_cancel_Click(object sender, EventArgs e)
        {
            // -1 is the cancel marker. OK can never return it as an increment because nb_increment
            // has a minimum of 1.
            _incr.StartIndex = -1;
            _incr.Increment = -1;
            this.Close();
        }

        private void frmAutoEnumASCII_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form gets Escape even when a numeric box has focus. Escape
            // with Shift, Ctrl or Alt held is ignored.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
                b_cancel_Click(null, null);
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // The casts from decimal cannot overflow, because the box maximums are 4194303 and
            // 255.
            _incr.StartIndex = (int)nb_startValue.Value;
            _incr.Increment = (int)nb_increment.Value;
            this.Close();
        }

        private void frmAutoEnumASCII_Load(object sender, EventArgs e)
        {
            // Set the tab order of the controls
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the panel with the two numeric boxes, the labels and the buttons. The increment
        /// box accepts 1 to 255 and starts at 1, and the start box tops out at 4194303. KeyPreview
        /// is turned on so Escape reaches the form's KeyDown handler, and the Load and KeyDown
        /// handlers are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.nb_startValue = new NumericBoxEx();
            this.nb_increment = new NumericBoxEx();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.nb_startValue).BeginInit();
            ((ISupportInitialize)this.nb_increment).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Controls.Add(this.nb_startValue);
            this.panel1.Controls.Add(this.nb_increment);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.b_save);
            this.panel1.Controls.Add(this.b_cancel);
            this.panel1.Location = new Point(0, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(250, 114);
            this.panel1.TabIndex = 1;
            // 
            // nb_startValue
            // 
            this.nb_startValue.Font = new Font("Segoe UI", 8.75f);
            this.nb_startValue.Location = new Point(162, 17);
            this.nb_startValue.Maximum = new decimal(new int[] { 4194303, 0, 0, 0 });
            this.nb_startValue.Name = "nb_startValue";
            this.nb_startValue.Size = new Size(75, 31);
            this.nb_startValue.TabIndex = 76;
            // 
            // nb_increment
            // 
            this.nb_increment.Font = new Font("Segoe UI", 8.75f);
            this.nb_increment.Location = new Point(162, 46);
            this.nb_increment.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_increment.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_increment.Name = "nb_increment";
            this.nb_increment.Size = new Size(75, 31);
            this.nb_increment.TabIndex = 57;
            this.nb_increment.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(13, 46);
            this.label1.Name = "label1";
            this.label1.Size = new Size(61, 15);
            this.label1.TabIndex = 58;
            this.label1.Text = "Increment";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = Color.Black;
            this.label7.Location = new Point(13, 17);
            this.label7.Name = "label7";
            this.label7.Size = new Size(62, 15);
            this.label7.TabIndex = 75;
            this.label7.Text = "Start Value";
            // 
            // b_save
            // 
            this.b_save.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.b_save.Location = new Point(81, 75);
            this.b_save.Name = "b_save";
            this.b_save.TabIndex = 72;
            this.b_save.Text = "OK";
            this.b_save.UseSelectable = true;
            this.b_save.Click += new EventHandler(this.b_save_Click);
            // 
            // b_cancel
            // 
            this.b_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.b_cancel.Location = new Point(162, 75);
            this.b_cancel.Name = "b_cancel";
            this.b_cancel.TabIndex = 73;
            this.b_cancel.Text = "Cancel";
            this.b_cancel.UseSelectable = true;
            this.b_cancel.Click += new EventHandler(this.b_cancel_Click);
            // 
            // frmAutoEnumASCII
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(250, 144);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAutoEnumASCII";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowInTaskbar = false;
            this.Text = "Auto ASCII String";
            this.Load += new EventHandler(this.frmAutoEnumASCII_Load);
            this.KeyDown += new KeyEventHandler(this.frmAutoEnumASCII_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)this.nb_startValue).EndInit();
            ((ISupportInitialize)this.nb_increment).EndInit();
            this.ResumeLayout(false);
        }
    }
}
