/*
 * Lets the user edit two sets of six timeouts, one value per rate from 300 to 9600, plus one
 * inter-frame time. The constructor keeps the caller's lists and value, then copies them into the
 * numeric boxes. Save rebuilds the public fields from the boxes, sets needSave and closes the
 * form. Cancel clears needSave and closes, leaving the fields as passed in. The caller reads
 * needSave and the public fields once the form has closed.
 */
using QuameTix.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Calendar;


namespace QuameTix
{
    public partial class frmAdvTimeouts : MetroFramework.Forms.MetroForm
    {
        /// <summary>
        /// Index 0 to 5 holds the 300, 600, 1200, 2400, 4800 and 9600 values, in that order;
        /// timeoutsUser uses the same layout.
        /// </summary>
        public List<int> timeoutsReset;
        public List<int> timeoutsUser;
        public int timeInterFrame;

        /// <summary>
        /// True only after Save; Cancel sets it false.
        /// </summary>
        public bool needSave;

        public frmAdvTimeouts(List<int> toutsReset, List<int> toutsUser, int tInterFrame)
        {
            // These store the caller's list references; Save later replaces them with new lists
            // rather than changing these ones.
            timeoutsReset = toutsReset;
            timeoutsUser = toutsUser;
            timeInterFrame = tInterFrame;

            // Must run before LoadTimeouts, because the numeric boxes it fills are created here.
            InitializeComponent();
            //Setting custom TabOrder, it set up accross first because the component MetroForm inherits from ContainerControl.
            TabOrderManager tomSecondary = new TabOrderManager(this);
            tomSecondary.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            LoadTimeouts();
            //Set-up all the tooltips from the resource file.
            SetCustomTooltips();
        }

        /// <summary>
        /// Attaches one tooltip from the resources to each of the thirteen numeric boxes and the
        /// two buttons.
        /// </summary>
        private void SetCustomTooltips()
        {
            //MBus timeouts.
            this.tt_MBUStimeouts.SetToolTip(this.nb_300ToutReset, Resources.tooltip_nb_300ToutReset);
            this.tt_MBUStimeouts.SetToolTip(this.nb_600ToutReset, Resources.tooltip_nb_600ToutReset);
            this.tt_MBUStimeouts.SetToolTip(this.nb_1200ToutReset, Resources.tooltip_nb_1200ToutReset);
            this.tt_MBUStimeouts.SetToolTip(this.nb_2400ToutReset, Resources.tooltip_nb_2400ToutReset);
            this.tt_MBUStimeouts.SetToolTip(this.nb_4800ToutReset, Resources.tooltip_nb_4800ToutReset);
            this.tt_MBUStimeouts.SetToolTip(this.nb_9600ToutReset, Resources.tooltip_nb_9600ToutReset);
            this.tt_MBUStimeouts.SetToolTip(this.nb_300ToutUser, Resources.tooltip_nb_300ToutUser);
            this.tt_MBUStimeouts.SetToolTip(this.nb_600ToutUser, Resources.tooltip_nb_600ToutUser);
            this.tt_MBUStimeouts.SetToolTip(this.nb_1200ToutUser, Resources.tooltip_nb_1200ToutUser);
            this.tt_MBUStimeouts.SetToolTip(this.nb_2400ToutUser, Resources.tooltip_nb_2400ToutUser);
            this.tt_MBUStimeouts.SetToolTip(this.nb_4800ToutUser, Resources.tooltip_nb_4800ToutUser);
            this.tt_MBUStimeouts.SetToolTip(this.nb_9600ToutUser, Resources.tooltip_nb_9600ToutUser);
            this.tt_MBUStimeouts.SetToolTip(this.nb_timeInterframe, Resources.tooltip_mbus_nb_timeInterframe);
            this.tt_MBUStimeouts.SetToolTip(this.b_save, Resources.tooltip_b_save);
            this.tt_MBUStimeouts.SetToolTip(this.b_cancel, Resources.tooltip_b_cancel);
        }

        private void LoadTimeouts()
        {
            nb_timeInterframe.Value = timeInterFrame;
            // A list shorter than six is not loaded at all; those boxes keep their designer
            // default of 254 and an error is logged. Any items past the sixth are ignored.
            if (timeoutsReset.Count >= 6)
            {
                nb_300ToutReset.Value = timeoutsReset[0];
                nb_600ToutReset.Value = timeoutsReset[1];
                nb_1200ToutReset.Value = timeoutsReset[2];
                nb_2400ToutReset.Value = timeoutsReset[3];
                nb_4800ToutReset.Value = timeoutsReset[4];
                nb_9600ToutReset.Value = timeoutsReset[5];
            } else
            {
                JalvirixLog.WriteError("Unable to load values. Timeouts array is too short.", 0);
            }
                

            // Same rule as the reset list: under six items leaves all six user boxes at 254.
            if (timeoutsUser.Count >= 6)
            {
                nb_300ToutUser.Value = timeoutsUser[0];
                nb_600ToutUser.Value = timeoutsUser[1];
                nb_1200ToutUser.Value = timeoutsUser[2];
                nb_2400ToutUser.Value = timeoutsUser[3];
                nb_4800ToutUser.Value = timeoutsUser[4];
                nb_9600ToutUser.Value = timeoutsUser[5];
            } else
            {
                JalvirixLog.WriteError("Unable to load values. Timeouts array is too short.", 0);
            }
                
        }

        private void SaveChanges()
        {
            // Building new lists, instead of clearing the old ones, leaves the lists first passed
            // to the constructor unchanged.
            timeoutsReset = new List<int>();
            timeoutsUser = new List<int>();

            // The decimal box value is cast to int, so any fractional part is dropped, e.g. 12.7
            // becomes 12.
            timeoutsReset.Add( (int)nb_300ToutReset.Value );
            timeoutsReset.Add( (int)nb_600ToutReset.Value );
            timeoutsReset.Add( (int)nb_1200ToutReset.Value );
            timeoutsReset.Add( (int)nb_2400ToutReset.Value );
            timeoutsReset.Add( (int)nb_4800ToutReset.Value );
            timeoutsReset.Add( (int)nb_9600ToutReset.Value );

            timeoutsUser.Add((int)nb_300ToutUser.Value);
            timeoutsUser.Add((int)nb_600ToutUser.Value);
            timeoutsUser.Add((int)nb_1200ToutUser.Value);
            timeoutsUser.Add((int)nb_2400ToutUser.Value);
            timeoutsUser.Add((int)nb_4800ToutUser.Value);
            timeoutsUser.Add((int)nb_9600ToutUser.Value);

            timeInterFrame = (int)nb_timeInterframe.Value;
        }

        private void b_save_Click(object sender, EventArgs e)
        {
            // The fields are filled before Close, so the caller sees the new values as soon as the
            // form has closed.
            needSave = true;
            SaveChanges();
            this.Close();
        }

        private void b_cancel_Click(object sender, EventArgs e)
        {
            needSave = false;
            this.Close();
        }
    }
}
