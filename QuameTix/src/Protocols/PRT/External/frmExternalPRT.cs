/*
 * Settings form that raises public events for its owner to handle: UpdateInfo on control changes
 * and the three export events on button clicks. Its only local logic shows or hides the advanced
 * panel.
 */
using System;
using System.Windows.Forms;

namespace QuameTix.Protocols.PRT.External
{
    public partial class frmExternalPrt : Form
    {
        public event EventHandler UpdateInfo;
        public event EventHandler GenerateProfinetReportFile;
        public event EventHandler GenerateProfinetTAGFile;
        public event EventHandler GenerateProfinetGSDFile;
      

        /// <summary>
        /// Sets the tab order through TabOrderManager and passes the form name to
        /// JalvirixAnalytics.
        /// </summary>
        private void frmExternalPRT_Load(object sender, EventArgs e)
        {
            TabOrderManager formTabOrderEvaluator = new TabOrderManager(this);
            formTabOrderEvaluator.SetTabOrder();
            JalvirixAnalytics.TrackScreen(Name);
        }

        public frmExternalPrt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to the three checkboxes' CheckedChanged and cb_alignment's Leave; handlers here
        /// raise events without a null check, so an event with no subscriber throws
        /// NullReferenceException.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            UpdateInfo(sender, e);
        }

        private void b_exportReport_Click(object sender, EventArgs e)
        {
            GenerateProfinetReportFile(sender, e);
        }

        private void b_exportTAG_Click(object sender, EventArgs e)
        {
            GenerateProfinetTAGFile(sender, e);
        }
        
        private void b_exportGSD_Click(object sender, EventArgs e)
        {
            GenerateProfinetGSDFile(sender, e);
        }

        /// <summary>
        /// Checked shows p_advanced and sets p_extraParameters to 300 pixels high; unchecked hides
        /// it and shrinks to 20.
        /// </summary>
        private void cb_advancedConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_advancedConfig.Checked)
            {
                p_advanced.Visible = true;
                p_extraParameters.Height = 300;
            }
            else
            {
                p_advanced.Visible = false;
                p_extraParameters.Height = 20;
            }

        }  
    }
}
