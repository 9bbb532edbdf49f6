/*
 * Flags and a selected DPT for air conditioning mode control, with no logic of its own.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// AC control mode parameters
    /// </summary>
    public struct OperatingMode
    {
        public Base_DPT_HVAC selDPT;
        public bool dpt1100Enabled;
        public bool dpt5001Enabled;
        public bool bitControl;
        public bool bitStatus;
        public bool enableSetback;
    }
}
