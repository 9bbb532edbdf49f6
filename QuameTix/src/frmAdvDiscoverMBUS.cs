/*
 * Works as a settings dialog for timeouts and scan flags. The constructor stores the caller's
 * timeout list, inter-frame time and two flags, builds the controls, sets tab order and tooltips,
 * then copies the stored values into the controls. Save reads the controls back into a new timeout
 * list and the backing fields, sets needSave and closes. Cancel clears needSave and closes,
 * leaving everything as passed in. The caller reads timeouts, TimeInterFrame, DeepScan,
 * ResetSubcode and needSave after the form closes.
 */
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Advanced discovery settings form for MBUS
    /// </summary>
    public partial class frmAdvDiscoverMBUS : MetroForm
    {
        #region Public members

        /// <summary>
        /// Use to store the timeouts
        /// </summary>
        public List<int> timeouts;

        /// <summary>
        /// Flag set on true when settings must be saved to adapter
        /// </summary>
        public bool needSave;

        /// <summary>
        /// TimeInterframe
        /// </summary>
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

        /// <summary>
        /// Deep scan checkbox state
        /// </summary>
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

        /// <summary>
        /// Reset subcode checkbox state
        /// </summary>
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

        #endregion Public members

        #region Simple variables

        /// <summary>
        /// These fields are not linked to the controls while the form is open. The properties
        /// return the constructor's values until SaveChanges copies the control states into them.
        /// </summary>
        private int _timeInterFrame;
        private bool _deepScan;
        private bool _resetSubcode;
        #endregion

        #region Constructor 

        /// <summary>
        /// The arguments are stored first, so LoadTimeouts can read them once InitializeComponent
        /// has created the controls. LoadTimeouts must come after InitializeComponent, because the
        /// controls do not exist before it runs. It also replaces the designer defaults (254 in
        /// each box, all boxes checked).
        /// </summary>
        public frmAdvDiscoverMBUS(List<int> touts, int tInterFrame, bool deepScan, bool resetSubcode)
        {
            timeouts = touts;
            _timeInterFrame = tInterFrame;
            _deepScan = deepScan;
            _resetSubcode = resetSubcode;
            
            InitializeComponent();

            // This runs after InitializeComponent, so the new tab order covers every control the
            // designer created.
            TabOrderManager tom = new TabOrderManager(this);
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            SetCustomTooltips();

            LoadTimeouts(touts);
        }



        #endregion

        #region Supporting methods

        /// <summary>
        /// Sets up the tooltips on the required labels
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_MBUSTimeouts.SetToolTip(nb_300Tout, Properties.Resources.tooltip_mbus_nb_300Tout);
            tt_MBUSTimeouts.SetToolTip(nb_600Tout, Properties.Resources.tooltip_mbus_nb_600Tout);
            tt_MBUSTimeouts.SetToolTip(nb_1200Tout, Properties.Resources.tooltip_mbus_nb_1200Tout);
            tt_MBUSTimeouts.SetToolTip(nb_2400Tout, Properties.Resources.tooltip_mbus_nb_2400Tout);
            tt_MBUSTimeouts.SetToolTip(nb_4800Tout, Properties.Resources.tooltip_mbus_nb_4800Tout);
            tt_MBUSTimeouts.SetToolTip(nb_9600Tout, Properties.Resources.tooltip_mbus_nb_9600Tout);
            tt_MBUSTimeouts.SetToolTip(nb_timeInterframe, Properties.Resources.tooltip_mbus_nb_timeInterframe);
            tt_MBUSTimeouts.SetToolTip(cb_deepScan, Properties.Resources.tooltip_mbus_cb_deepScan);

            tt_MBUSTimeouts.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
            tt_MBUSTimeouts.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
        }


        /// <summary>
        /// Loads timeouts list into form controls
        /// </summary>
        /// <param name="touts">Timeouts list</param>
        private void LoadTimeouts(List<int> touts)
        {
            nb_timeInterframe.Value = _timeInterFrame;
            cb_deepScan.Checked = _deepScan;
            cb_resetSubcode.Checked = _resetSubcode;
            // Entries are read by position in the order 300, 600, 1200, 2400, 4800, 9600 baud, and
            // any entries past the sixth are ignored. With a five-entry list, all six boxes keep
            // the designer value 254 and an error is logged. The inter-frame time and both
            // checkboxes above are still loaded.
            if (touts.Count >= 6)
            {
                nb_300Tout.Value = touts[0];
                nb_600Tout.Value = touts[1];
                nb_1200Tout.Value = touts[2];
                nb_2400Tout.Value = touts[3];
                nb_4800Tout.Value = touts[4];
                nb_9600Tout.Value = touts[5];
            }
            else
            {
                JalvirixLog.WriteError("Unable to load values. Timeouts array is too short.", 0);
            }
        }

        /// <summary>
        /// Saves form controls to list
        /// </summary>
        private void SaveChanges()
        {
            // A new list is assigned, so the list passed to the constructor is never changed. The
            // result always holds six entries in baud order.
            timeouts = new List<int>();
            timeouts.Add((int)nb_300Tout.Value);
            timeouts.Add((int)nb_600Tout.Value);
            timeouts.Add((int)nb_1200Tout.Value);
            timeouts.Add((int)nb_2400Tout.Value);
            timeouts.Add((int)nb_4800Tout.Value);
            timeouts.Add((int)nb_9600Tout.Value);
            _timeInterFrame = (int)nb_timeInterframe.Value;
            _deepScan = cb_deepScan.Checked;
            _resetSubcode = cb_resetSubcode.Checked;
        }

        #endregion

        #region Events

        /// <summary>
        /// Handler of b_save onClick
        /// Saves the changes done an closes form
        /// </summary>
        private void b_save_Click(object sender, EventArgs e)
        {
            // needSave is set and the fields are refreshed before Close. A caller that checks
            // after the form closes therefore sees the saved state.
            needSave = true;
            SaveChanges();
            Close();
        }

        /// <summary>
        /// Handler of b_cancel onClick
        /// Closes form without any other action
        /// </summary>
        private void b_cancel_Click(object sender, EventArgs e)
        {
            // Nothing is copied back, so timeouts still refers to the caller's original list.
            needSave = false;
            Close();
        }

        #endregion
    }
}
