/*
 * Holds the TCP and serial settings controls built by InitializeComponent and attaches their
 * tooltips after construction. Each combo and numeric box's Validated event goes through
 * control_Leave, which raises UpdateInfo so a subscriber can read the changed values. Entering
 * port 23 shows a message and resets the port to 47808.
 */
using MetroFramework;
using MetroFramework.Controls;
using System;
using System.Windows.Forms;
using QuameTix.Properties;

namespace QuameTix.Protocols.MB.Router
{
    public partial class frmExternalMBSRouter : Form
    {
           public bool isLoadingParams;

        private void frmExternalMBSRouter_Load( object sender, EventArgs e )
        {
            TabOrderManager tabOrderManager = new TabOrderManager( this );
            tabOrderManager.SetTabOrder();
              JalvirixAnalytics.TrackScreen( Name );
        }

        public event EventHandler UpdateInfo;

        public frmExternalMBSRouter()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the tooltip component and target controls
            // only exist once it has created them.
            SetCustomTooltips();
        }

        private void SetCustomTooltips()
        {
            tt_internalMBS.SetToolTip( cb_baudrate, Resources.tt_cb_baudrate );
            tt_internalMBS.SetToolTip( cb_dataType, Resources.tt_cb_dataType );
            tt_internalMBS.SetToolTip( nb_timeInterFrame, Resources.tt_nb_timeInterframe );
            tt_internalMBS.SetToolTip( nb_devTimeout, Resources.tt_nb_devTimeout );

            tt_internalMBS.SetToolTip( nb_tcpPort, Resources.tt_nb_tcpPort );
            tt_internalMBS.SetToolTip( nb_keepAlive, Resources.tt_nb_keepAlive );
        }

        private void control_Leave( object sender, EventArgs e )
        {
            // Invoked without a null check, so UpdateInfo needs a subscriber before any control
            // validates.
            UpdateInfo( sender, e );
        }

        private void nb_tcpPort_ValueChanged( object sender, EventArgs e )
        {
            bool PortReserved = false;

            if ( nb_tcpPort.Value == 23 )
            {
                MetroMessageBox.Show( TopLevelControl, QuameTix.Properties.Resources.message_portReserved, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                PortReserved = true;
            }

            if ( PortReserved )
            {
                // This assignment raises ValueChanged again, but 47808 is not 23, so it stops
                // after one pass.
                nb_tcpPort.Value = 47808;
            }
        }
    }
}
