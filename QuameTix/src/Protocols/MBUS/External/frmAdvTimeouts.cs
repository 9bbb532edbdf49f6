/*
 * Runs a modal dialog for editing two sets of six timeouts, one value per baud rate from 300 to
 * 9600, plus one inter-frame time. The constructor stores the caller's values in public fields,
 * and the Load handler copies them into numeric boxes. Save copies the boxes back into new lists
 * and sets needSave. Cancel or Escape leaves the fields untouched, so after the form closes the
 * caller checks needSave and then reads timeoutsReset, timeoutsUser and timeInterFrame. The change
 * tracking only decides whether Escape asks for confirmation before closing.
 */
using Ookii.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Forms;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.MBUS.External
{
    public class frmAdvTimeouts : MetroForm
    {
        /// <summary>
        /// Set by any input change after Load has finished, and read only by the Escape handler to
        /// decide whether to ask for confirmation.
        /// </summary>
        private bool formModified = false;

        /// <summary>
        /// Index 0 to 5 map to the 300, 600, 1200, 2400, 4800 and 9600 boxes, in that order;
        /// SaveChanges fills this list in the same order.
        /// </summary>
        public List<int> timeoutsReset;
        public List<int> timeoutsUser;
        public int timeInterFrame;
        /// <summary>
        /// True only after Save is pressed; Cancel and Escape set it to false, so callers should
        /// read the lists only when it is true.
        /// </summary>
        public bool needSave;

        protected internal System.ComponentModel.IContainer components;
        protected internal System.Windows.Forms.Panel p_discover;
        private MetroFramework.Controls.MetroButton b_cancel;
        private MetroFramework.Controls.MetroButton b_save;
        private MetroFramework.Controls.MetroCheckBox cb_autoSelectUnits;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label5;
        private MetroFramework.Controls.MetroLabel label4;
        private MetroFramework.Controls.MetroLabel label3;
        private MetroFramework.Controls.MetroLabel label2;
        private NumericBoxEx nb_9600ToutReset;
        private NumericBoxEx nb_4800ToutReset;
        private NumericBoxEx nb_2400ToutReset;
        private NumericBoxEx nb_1200ToutReset;
        private NumericBoxEx nb_600ToutReset;
        private NumericBoxEx nb_300ToutReset;
        private MetroFramework.Controls.MetroLabel label8;
        private NumericBoxEx nb_9600ToutUser;
        private NumericBoxEx nb_4800ToutUser;
        private NumericBoxEx nb_2400ToutUser;
        private NumericBoxEx nb_1200ToutUser;
        private NumericBoxEx nb_600ToutUser;
        private NumericBoxEx nb_300ToutUser;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label1;
        protected internal System.Windows.Forms.Panel panel4;
        private NumericBoxEx nb_timeInterframe;
        private MetroFramework.Controls.MetroLabel label10;
        private MetroFramework.Controls.MetroLabel label11;
        protected internal MetroFramework.Components.MetroToolTip tt_MBUStimeouts;

        #region INITIALIZE
        
        /// <summary>
        /// Starting point of the class. Intialize the form with the given timeouts.
        /// </summary>
        /// <param name="toutsReset"></param>
        /// <param name="toutsUser"></param>
        /// <param name="tInterFrame"></param>
        public frmAdvTimeouts(List<int> toutsReset, List<int> toutsUser, int tInterFrame)
        {
            Owner = Program.GetMainForm(null);          // set main program window as owner (needed for scaling on DPI changes)
            timeoutsReset = toutsReset;
            timeoutsUser = toutsUser;
            timeInterFrame = tInterFrame;

            InitializeComponent();
            // Must follow InitializeComponent, because that is where Name gets its value.
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        private void frmAdvTimeouts_Load(object sender, EventArgs e)
        {
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();                              // Fix the Tab order of the controls.

            // Values are loaded before the change handler is attached, so filling the boxes here
            // does not count as a user edit.
            LoadTimeouts();
            SetCustomTooltips();

            QuameTix.JalvirixUtils.CommonUtils.EventsChangedOnForm(this, new System.EventHandler(InputControls_OnChange));
            // Clears the flag after the handler is attached, so the form always opens as
            // unmodified.
            formModified = false;
        }
        #endregion

        #region TOOLTIPS
        /// <summary>
        /// Create custom tooltips for the timeout fields and buttons
        /// </summary>
        private void SetCustomTooltips()
        {
            // Each box gets its own resource string, so every baud rate can show its own text.
            tt_MBUStimeouts.SetToolTip(nb_300ToutReset, Properties.Resources.tooltip_nb_300ToutReset);
            tt_MBUStimeouts.SetToolTip(nb_600ToutReset, Properties.Resources.tooltip_nb_600ToutReset);
            tt_MBUStimeouts.SetToolTip(nb_1200ToutReset, Properties.Resources.tooltip_nb_1200ToutReset);
            tt_MBUStimeouts.SetToolTip(nb_2400ToutReset, Properties.Resources.tooltip_nb_2400ToutReset);
            tt_MBUStimeouts.SetToolTip(nb_4800ToutReset, Properties.Resources.tooltip_nb_4800ToutReset);
            tt_MBUStimeouts.SetToolTip(nb_9600ToutReset, Properties.Resources.tooltip_nb_9600ToutReset);

            tt_MBUStimeouts.SetToolTip(nb_300ToutUser, Properties.Resources.tooltip_nb_300ToutUser);
            tt_MBUStimeouts.SetToolTip(nb_600ToutUser, Properties.Resources.tooltip_nb_600ToutUser);
            tt_MBUStimeouts.SetToolTip(nb_1200ToutUser, Properties.Resources.tooltip_nb_1200ToutUser);
            tt_MBUStimeouts.SetToolTip(nb_2400ToutUser, Properties.Resources.tooltip_nb_2400ToutUser);
            tt_MBUStimeouts.SetToolTip(nb_4800ToutUser, Properties.Resources.tooltip_nb_4800ToutUser);
            tt_MBUStimeouts.SetToolTip(nb_9600ToutUser, Properties.Resources.tooltip_nb_9600ToutUser);

            tt_MBUStimeouts.SetToolTip(nb_timeInterframe, Properties.Resources.tooltip_mbus_nb_timeInterframe);
            
            tt_MBUStimeouts.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_MBUStimeouts.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }
        #endregion

        #region LOAD SCREEN
        /// <summary>
        /// Fill the form with the timeouts given to the constructor
        /// </summary>
        private void LoadTimeouts()
        {
            // The inter-frame box is filled without a check, while each list is checked separately
            // below.
            nb_timeInterframe.Value = timeInterFrame;
             // With fewer than six entries, the whole set is skipped and the boxes keep the
             // designer value of 254. Entries past the sixth are ignored, and SaveChanges drops
             // them.
             if(timeoutsReset.Count >= 6)
            {
                nb_300ToutReset.Value = timeoutsReset[0];
                nb_600ToutReset.Value = timeoutsReset[1];
                nb_1200ToutReset.Value = timeoutsReset[2];
                nb_2400ToutReset.Value = timeoutsReset[3];
                nb_4800ToutReset.Value = timeoutsReset[4];
                nb_9600ToutReset.Value = timeoutsReset[5];
            }
            else
            {
                // Only logs the error; the dialog stays open and still works with the default
                // values.
                JalvirixLog.WriteError("Unable to load values. Timeouts array is too short.", 0);
            }

            // Same rule as the reset set: the list needs at least six entries or none of them is
            // loaded.
            if (timeoutsUser.Count >= 6)
            {
                nb_300ToutUser.Value = timeoutsUser[0];
                nb_600ToutUser.Value = timeoutsUser[1];
                nb_1200ToutUser.Value = timeoutsUser[2];
                nb_2400ToutUser.Value = timeoutsUser[3];
                nb_4800ToutUser.Value = timeoutsUser[4];
                nb_9600ToutUser.Value = timeoutsUser[5];
            }
            else
            {
                JalvirixLog.WriteError("Unable to load values. Timeouts array is too short.", 0);
            }

        }
        #endregion

        #region SAVE
        /// <summary>
        /// Save the current values back to the public fields
        /// </summary>
        private void SaveChanges()
        {
            // New lists replace the fields, so the list objects passed to the constructor are
            // never changed; callers must read the fields again after closing.
            timeoutsReset = new List<int>();
            timeoutsUser = new List<int>();

            // The decimal value is cast to int, which drops any fraction. With a Maximum of 32000
            // the result always fits in an int.
            timeoutsReset.Add((int)nb_300ToutReset.Value);
            timeoutsReset.Add((int)nb_600ToutReset.Value);
            timeoutsReset.Add((int)nb_1200ToutReset.Value);
            timeoutsReset.Add((int)nb_2400ToutReset.Value);
            timeoutsReset.Add((int)nb_4800ToutReset.Value);
            timeoutsReset.Add((int)nb_9600ToutReset.Value);

            timeoutsUser.Add((int)nb_300ToutUser.Value);
            timeoutsUser.Add((int)nb_600ToutUser.Value);
            timeoutsUser.Add((int)nb_1200ToutUser.Value);
            timeoutsUser.Add((int)nb_2400ToutUser.Value);
            timeoutsUser.Add((int)nb_4800ToutUser.Value);
            timeoutsUser.Add((int)nb_9600ToutUser.Value);

            // The inter-frame time is read back the same way as the list entries.
            timeInterFrame = (int)nb_timeInterframe.Value;
        }
        #endregion

        #region EVENTS ON CHANGE
        /// <summary>
        /// Used to track whether some values have been modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void InputControls_OnChange(object sender, EventArgs e)
        {
            // Wired to the controls through CommonUtils.EventsChangedOnForm in the Load handler.
            formModified = true;
        }
        #endregion

        #region BUTTON CLICK
        /// <summary>
        /// Event triggered when the save button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_save_Click(object sender, EventArgs e)
        {
            // The flag is set before SaveChanges and Close, so a caller reacting to the close
            // already sees needSave set to true.
            needSave = true;
            SaveChanges();
            Close();
        }

        /// <summary>
        /// Event triggered when the cancel button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Explicitly resets the flag, so a cancel always reports that nothing should be saved.
            needSave = false;
            Close();
        }
        #endregion

        #region KEY EVENTS
        /// <summary>
        /// Catches key inputs on the form (KeyPreview is set).
        /// Here is where we catch ESC to close the form, asking first if values were modified.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmAdvTimeouts_KeyDown(object sender, KeyEventArgs e)
        {
            // Responds only to a plain Escape; Shift+Escape or Ctrl+Escape does nothing.
            // KeyPreview lets the form see the key even while a numeric box has focus.
            if (e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
            {
                if (formModified)
                {
                    // If OK is chosen the form closes through the cancel path; any other answer
                    // keeps the form open with its edits.
                    if (MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        // The arguments are null because the cancel handler does not use them.
                        b_cancel_Click(null, null);
                    }
                }
                else
                {
                    // With nothing modified, Escape closes at once without asking.
                    b_cancel_Click(null, null);
                }
            }
        }
        #endregion

        #region DESIGNER
        /// <summary>
        /// On the disposing path, the designer container is released, but only if it exists, before
        /// the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control and applies text and layout from resources. Each numeric box gets a
        /// Maximum of 32000 and a starting value of 254. The form has no control box and is not
        /// resizable, and it hooks up Load and KeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdvTimeouts));
            this.p_discover = new System.Windows.Forms.Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.nb_timeInterframe = new NumericBoxEx();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label1 = new MetroFramework.Controls.MetroLabel();
            this.nb_9600ToutUser = new NumericBoxEx();
            this.nb_4800ToutUser = new NumericBoxEx();
            this.nb_2400ToutUser = new NumericBoxEx();
            this.nb_1200ToutUser = new NumericBoxEx();
            this.nb_600ToutUser = new NumericBoxEx();
            this.nb_300ToutUser = new NumericBoxEx();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label5 = new MetroFramework.Controls.MetroLabel();
            this.label4 = new MetroFramework.Controls.MetroLabel();
            this.label3 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.nb_9600ToutReset = new NumericBoxEx();
            this.nb_4800ToutReset = new NumericBoxEx();
            this.nb_2400ToutReset = new NumericBoxEx();
            this.nb_1200ToutReset = new NumericBoxEx();
            this.nb_600ToutReset = new NumericBoxEx();
            this.nb_300ToutReset = new NumericBoxEx();
            this.b_cancel = new MetroFramework.Controls.MetroButton();
            this.b_save = new MetroFramework.Controls.MetroButton();
            this.cb_autoSelectUnits = new MetroFramework.Controls.MetroCheckBox();
            this.tt_MBUStimeouts = new MetroFramework.Components.MetroToolTip();
            this.p_discover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterframe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutReset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutReset)).BeginInit();
            this.SuspendLayout();
            // 
            // p_discover
            // 
            resources.ApplyResources(this.p_discover, "p_discover");
            this.p_discover.Controls.Add(this.label11);
            this.p_discover.Controls.Add(this.panel4);
            this.p_discover.Controls.Add(this.nb_timeInterframe);
            this.p_discover.Controls.Add(this.label10);
            this.p_discover.Controls.Add(this.label9);
            this.p_discover.Controls.Add(this.label1);
            this.p_discover.Controls.Add(this.nb_9600ToutUser);
            this.p_discover.Controls.Add(this.nb_4800ToutUser);
            this.p_discover.Controls.Add(this.nb_2400ToutUser);
            this.p_discover.Controls.Add(this.nb_1200ToutUser);
            this.p_discover.Controls.Add(this.nb_600ToutUser);
            this.p_discover.Controls.Add(this.nb_300ToutUser);
            this.p_discover.Controls.Add(this.label8);
            this.p_discover.Controls.Add(this.label7);
            this.p_discover.Controls.Add(this.label6);
            this.p_discover.Controls.Add(this.label5);
            this.p_discover.Controls.Add(this.label4);
            this.p_discover.Controls.Add(this.label3);
            this.p_discover.Controls.Add(this.label2);
            this.p_discover.Controls.Add(this.nb_9600ToutReset);
            this.p_discover.Controls.Add(this.nb_4800ToutReset);
            this.p_discover.Controls.Add(this.nb_2400ToutReset);
            this.p_discover.Controls.Add(this.nb_1200ToutReset);
            this.p_discover.Controls.Add(this.nb_600ToutReset);
            this.p_discover.Controls.Add(this.nb_300ToutReset);
            this.p_discover.Controls.Add(this.b_cancel);
            this.p_discover.Controls.Add(this.b_save);
            this.p_discover.Controls.Add(this.cb_autoSelectUnits);
            this.p_discover.Name = "p_discover";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label11.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.Name = "panel4";
            // 
            // nb_timeInterframe
            // 
            resources.ApplyResources(this.nb_timeInterframe, "nb_timeInterframe");
            this.nb_timeInterframe.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_timeInterframe.Name = "nb_timeInterframe";
            this.nb_timeInterframe.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label10.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Name = "label10";
            // 
            // label9
            // 
            this.label9.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label9.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label9.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label1
            // 
            this.label1.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label1.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label1.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // nb_9600ToutUser
            // 
            resources.ApplyResources(this.nb_9600ToutUser, "nb_9600ToutUser");
            this.nb_9600ToutUser.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_9600ToutUser.Name = "nb_9600ToutUser";
            this.nb_9600ToutUser.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_4800ToutUser
            // 
            resources.ApplyResources(this.nb_4800ToutUser, "nb_4800ToutUser");
            this.nb_4800ToutUser.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_4800ToutUser.Name = "nb_4800ToutUser";
            this.nb_4800ToutUser.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_2400ToutUser
            // 
            resources.ApplyResources(this.nb_2400ToutUser, "nb_2400ToutUser");
            this.nb_2400ToutUser.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_2400ToutUser.Name = "nb_2400ToutUser";
            this.nb_2400ToutUser.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_1200ToutUser
            // 
            resources.ApplyResources(this.nb_1200ToutUser, "nb_1200ToutUser");
            this.nb_1200ToutUser.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_1200ToutUser.Name = "nb_1200ToutUser";
            this.nb_1200ToutUser.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_600ToutUser
            // 
            resources.ApplyResources(this.nb_600ToutUser, "nb_600ToutUser");
            this.nb_600ToutUser.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_600ToutUser.Name = "nb_600ToutUser";
            this.nb_600ToutUser.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_300ToutUser
            // 
            resources.ApplyResources(this.nb_300ToutUser, "nb_300ToutUser");
            this.nb_300ToutUser.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_300ToutUser.Name = "nb_300ToutUser";
            this.nb_300ToutUser.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // label8
            // 
            this.label8.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label8.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label8.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label7.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label6.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label5.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label4.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label3.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FontSize = MetroFramework.MetroLabelSize.Medium;
            this.label2.FontWeight = MetroFramework.MetroLabelWeight.Light;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // nb_9600ToutReset
            // 
            resources.ApplyResources(this.nb_9600ToutReset, "nb_9600ToutReset");
            this.nb_9600ToutReset.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_9600ToutReset.Name = "nb_9600ToutReset";
            this.nb_9600ToutReset.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_4800ToutReset
            // 
            resources.ApplyResources(this.nb_4800ToutReset, "nb_4800ToutReset");
            this.nb_4800ToutReset.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_4800ToutReset.Name = "nb_4800ToutReset";
            this.nb_4800ToutReset.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_2400ToutReset
            // 
            resources.ApplyResources(this.nb_2400ToutReset, "nb_2400ToutReset");
            this.nb_2400ToutReset.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_2400ToutReset.Name = "nb_2400ToutReset";
            this.nb_2400ToutReset.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_1200ToutReset
            // 
            resources.ApplyResources(this.nb_1200ToutReset, "nb_1200ToutReset");
            this.nb_1200ToutReset.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_1200ToutReset.Name = "nb_1200ToutReset";
            this.nb_1200ToutReset.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_600ToutReset
            // 
            resources.ApplyResources(this.nb_600ToutReset, "nb_600ToutReset");
            this.nb_600ToutReset.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_600ToutReset.Name = "nb_600ToutReset";
            this.nb_600ToutReset.Value = new decimal(new int[] { 254, 0, 0, 0 });
            // 
            // nb_300ToutReset
            // 
            resources.ApplyResources(this.nb_300ToutReset, "nb_300ToutReset");
            this.nb_300ToutReset.Maximum = new decimal(new int[] { 32000, 0, 0, 0 });
            this.nb_300ToutReset.Name = "nb_300ToutReset";
            this.nb_300ToutReset.Value = new decimal(new int[] { 254, 0, 0, 0 });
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
            // cb_autoSelectUnits
            // 
            resources.ApplyResources(this.cb_autoSelectUnits, "cb_autoSelectUnits");
            this.cb_autoSelectUnits.Checked = true;
            this.cb_autoSelectUnits.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cb_autoSelectUnits.Name = "cb_autoSelectUnits";
            this.cb_autoSelectUnits.Style = MetroFramework.MetroColorStyle.Teal;
            this.cb_autoSelectUnits.UseSelectable = true;
            // 
            // tt_MBUStimeouts
            // 
            this.tt_MBUStimeouts.StyleManager = null;
            // 
            // frmAdvTimeouts
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.p_discover);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdvTimeouts";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.AeroShadow;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmAdvTimeouts_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAdvTimeouts_KeyDown);
            this.p_discover.ResumeLayout(false);
            this.p_discover.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nb_timeInterframe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_9600ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_4800ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_2400ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_1200ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_600ToutReset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nb_300ToutReset)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
