using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using QuameTix.JalvirixUtils;


namespace QuameTix.Protocols.MBUS.External
{
    public partial class frmAdvDiscoverMbus : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Variable to store information regarding unsaved / saved changes in the form.
        /// </summary>
        private bool formModified;

        /// <summary>
        /// List containing timeouts
        /// </summary>
        public List<int> timeouts;

        /// <summary>
        /// Set to true only by the save button and to false by cancel or Escape. The caller reads
        /// it after the dialog closes to decide whether to apply timeouts, TimeInterFrame, DeepScan
        /// and ResetSubcode.
        /// </summary>
        public bool needSave;

        private int _timeInterFrame;
        private bool _deepScan;
        private bool _resetSubcode;

        public bool DeepScan
        {
            get
            {
                return _deepScan;
            }
            set
            {
                _deepScan = value;
            }
        }

        public bool ResetSubcode
        {
            get
            {
                return _resetSubcode;
            }
            set
            {
                _resetSubcode = value;
            }
        }

        public int TimeInterFrame
        {
            get
            {
                return _timeInterFrame;
            }
            set
            {
                _timeInterFrame = value;
            }
        }

        #region Event handlers
        /// <summary>
        /// On-load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmAdvDiscoverMBUS_Load(object sender, EventArgs e)
        {
            // set custom tab order
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder();

            // custom tooltip
            SetCustomTooltips();

            // assign events to check for non-saved changes
            CommonUtils.EventsChangedOnForm(this, new EventHandler(InputControls_OnChange));

            // Cleared after the change handlers are attached, so only edits the user makes from
            // now on count as unsaved changes for the Escape prompt.
            formModified = false;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Class constructor. Needs list of timeouts and the scan settings
        /// </summary>
        /// <param name="touts">List of 6 timeout values</param>
        /// <param name="tInterFrame">Time between frames</param>
        /// <param name="deepScan">Deep scan enabled</param>
        /// <param name="resetSubcode">Reset subcode enabled</param>
        public frmAdvDiscoverMbus(List<int> touts, int tInterFrame, bool deepScan, bool resetSubcode)
        {
            this.Owner = (Form)Program.GetMainForm(null);
            // The caller's list is only read here. SaveChanges replaces this field with a new
            // list, so the list passed in is never changed.
            timeouts = touts;
            _timeInterFrame = tInterFrame;
            _deepScan = deepScan;
            _resetSubcode = resetSubcode;

            // The controls exist only after this call, so LoadTimeouts must come after it. The
            // three scan fields must already be set, because LoadTimeouts reads them.
            InitializeComponent();

            JalvirixAnalytics.TrackScreen(this.Name);

            LoadTimeouts(touts);
        }

        /// <summary>
        /// Assigns custom tooltips
        /// </summary>
        private void SetCustomTooltips()
        {
            this.tt_MBUSTimeouts.SetToolTip(this.nb_300Tout, Properties.Resources.tooltip_mbus_nb_300Tout);
            this.tt_MBUSTimeouts.SetToolTip(this.nb_600Tout, Properties.Resources.tooltip_mbus_nb_600Tout);
            this.tt_MBUSTimeouts.SetToolTip(this.nb_1200Tout, Properties.Resources.tooltip_mbus_nb_1200Tout);
            this.tt_MBUSTimeouts.SetToolTip(this.nb_2400Tout, Properties.Resources.tooltip_mbus_nb_2400Tout);
            this.tt_MBUSTimeouts.SetToolTip(this.nb_4800Tout, Properties.Resources.tooltip_mbus_nb_4800Tout);
            this.tt_MBUSTimeouts.SetToolTip(this.nb_9600Tout, Properties.Resources.tooltip_mbus_nb_9600Tout);
            this.tt_MBUSTimeouts.SetToolTip(this.nb_timeInterframe, Properties.Resources.tooltip_mbus_nb_timeInterframe);
            this.tt_MBUSTimeouts.SetToolTip(this.cb_deepScan, Properties.Resources.tooltip_mbus_cb_deepScan);

            this.tt_MBUSTimeouts.SetToolTip(this.b_save, Properties.Resources.tooltip_b_save);
            this.tt_MBUSTimeouts.SetToolTip(this.b_cancel, Properties.Resources.tooltip_b_cancel);
        }

        /// <summary>
        /// Loads the provided timeouts into the controls
        /// </summary>
        /// <param name="touts"></param>
        private void LoadTimeouts(List<int> touts)
        {
            this.nb_timeInterframe.Value = _timeInterFrame;
            this.cb_deepScan.Checked = _deepScan;
            this.cb_resetSubcode.Checked = _resetSubcode;

            // Entries are in baud order: 300, 600, 1200, 2400, 4800, 9600. With fewer than six,
            // the boxes keep their designer value of 254, and a later save writes those six
            // values. Entries past the sixth are ignored.
            if (touts.Count >= 6) // Have to have 6 entries
            {
                this.nb_300Tout.Value = touts[0];
                this.nb_600Tout.Value = touts[1];
                this.nb_1200Tout.Value = touts[2];
                this.nb_2400Tout.Value = touts[3];
                this.nb_4800Tout.Value = touts[4];
                this.nb_9600Tout.Value = touts[5];
            }
            else
            {
                JalvirixLog.WriteError("Unable to load values. Timeouts array is too short.", 0);
            }
            
        }

        /// <summary>
        /// Save the changes from the form
        /// </summary>
        private void SaveChanges()
        {
            // Always six entries, in the same baud order that LoadTimeouts reads.
            timeouts = new List<int>();

            // Each box has a maximum of 32000, so the cast from decimal fits in an int.
            timeouts.Add((int)nb_300Tout.Value);
            timeouts.Add((int)nb_600Tout.Value);
            timeouts.Add((int)nb_1200Tout.Value);
            timeouts.Add((int)nb_2400Tout.Value);
            timeouts.Add((int)nb_4800Tout.Value);
            timeouts.Add((int)nb_9600Tout.Value);

            _timeInterFrame = (int)nb_timeInterframe.Value;
            _deepScan = this.cb_deepScan.Checked;
            _resetSubcode = this.cb_resetSubcode.Checked;
        }

        private void InputControls_OnChange(object sender, EventArgs e)
        {
            formModified = true;
        }

        /// <summary>
        /// Accepts the input values and closes this form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_save_Click(object sender, EventArgs e)
        {
            // The flag is set before the values are copied and the form closes, so a caller
            // reacting to the close sees both.
            this.needSave = true;
            SaveChanges();
            this.Close();
        }

        /// <summary>
        /// Cancels the input and closes this form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            // The timeouts and scan fields keep their constructor values, so the caller gets back
            // exactly what it passed in.
            this.needSave = false;
            this.Close();
        }

        /// <summary>
        /// Event assigned when user presses "ESC" key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmAdvDiscoverMbus_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // KeyPreview is on, so the form sees Escape before the focused control. Escape
                // with Shift, Ctrl or Alt held does nothing.
                if (e.Modifiers == Keys.None)
                {
                    if (formModified)
                    {
                        // OK discards the edits. Cancel leaves the dialog open with the edits
                        // intact.
                        if (MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_closeForm, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.OK)
                        {
                            // Passing null is fine because the handler uses neither argument.
                            b_cancel_Click(null, null);
                        }
                    }
                    else
                    {
                        b_cancel_Click(null, null);
                    }
                }
            }
        }

        #endregion

    }
}
