/*
 * Keeps a KNX object list and a PA object list paired row by row, so that row i of the signal grid
 * shows _knxObjects[i] beside _paObjects[i] and both carry the same configID. Enabled lines,
 * outdoor units and units each get a block of paired objects. The size of each block is counted
 * beforehand by GetSignalsToAdd or GetSignalsToAddGlobal, so the ids after the insert point can be
 * shifted first. Form handlers delete, insert and re-sort these blocks, then raise grid and save
 * events. Option changes rebuild all signals and copy user addresses back through
 * RestoreUserConfig. PreXBLActions prepares enabled lists, conversions and link tables for export.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using QuameTix.Enums;
using QuameTix.Protocols;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.PA;
using QuameTix.Protocols.PA.Models;
using SelroTor;
using QuameTix.Properties;

namespace QuameTix.Projects
{
    // Defines a JalvirixProjectKnxPA project
    public class JalvirixProjectKnxPA : JalvirixProject
    {
        #region Fields
        /// <summary>
        /// Default group address entry read from and written to the "DefaultGA" node. It is keyed
        /// by line, indoor unit, outdoor unit and signal index.
        /// </summary>
        private struct GroupAddressPA
        {
            /// <summary>
            /// Kept as the raw text of the GA attribute. It is not parsed or checked, and
            /// GetInternalXMLNode writes it back unchanged, so a malformed address survives a load
            /// and save cycle as it is.
            /// </summary>
            public string groupAddress;
            /// <summary>
            /// IU, OU, lineIdx and signalIdx are read with Convert.ToInt32 from the attributes of
            /// the same names. They are written back with ToString, so the numbers round-trip
            /// exactly.
            /// </summary>
            public int IU;
            public int OU;
            public int lineIdx;
            public int signalIdx;
        }

        //All signals indexes
        private const int SIG_KNX_PA_ALL_C_ONOFF = 0;
        /// <summary>
        /// Global command indexes describe objects with no line, unit or outdoor unit. The same
        /// small numbers come back in the outdoor and unit tables below, so an index only means
        /// something together with its location.
        /// </summary>
        private const int SIG_KNX_PA_ALL_C_OPMODE_HVAC = 1;
        private const int SIG_KNX_PA_ALL_C_OPMODE_1BYTE = 2;
        private const int SIG_KNX_PA_ALL_C_OPMODE_LEGACY = 3;
        private const int SIG_KNX_PA_ALL_C_FANSPEED = 4;
        private const int SIG_KNX_PA_ALL_C_FANSPEED_AUTO = 5;
        private const int SIG_KNX_PA_ALL_C_VANEPOS = 6;
        /// <summary>
        /// Index 7 is not assigned in this group. GetDefaultGAValue turns global indexes into raw
        /// addresses by adding one, so swing gets 9 and setpoint gets 10.
        /// </summary>
        private const int SIG_KNX_PA_ALL_C_VANEPOS_SWING = 8;
        private const int SIG_KNX_PA_ALL_C_SETPOINT = 9;
        //OU signals indexes
        private const int SIG_KNX_PA_OU_S_COMMERROR = 0;
        /// <summary>
        /// Outdoor indexes 0 to 6 follow the order in which CreateThisOUSignals creates the seven
        /// outdoor objects. With a PAC unit on the outdoor unit, the objects for 5 and 6 are not
        /// created.
        /// </summary>
        private const int SIG_KNX_PA_OU_S_DEMANDLIMIT = 1;
        private const int SIG_KNX_PA_OU_S_HIGHPRESSURE = 2;
        private const int SIG_KNX_PA_OU_S_LOWPRESSURE = 3;
        private const int SIG_KNX_PA_OU_S_WORKINGTIME1 = 4;
        private const int SIG_KNX_PA_OU_S_WORKINGTIME2 = 5;
        private const int SIG_KNX_PA_OU_S_WORKINGTIME3 = 6;
        //IU signals indexes
        private const int SIG_KNX_PA_C_ONOFF = 0;
        /// <summary>
        /// Unit signal indexes select the DPT, name and allowed-values text in the switch
        /// statements further down. Through GetDefaultGAValue they also set the default
        /// sub-address, so renumbering a constant also moves its generated address.
        /// </summary>
        private const int SIG_KNX_PA_S_ONOFF = 1;
        private const int SIG_KNX_PA_IU_C_OPMODE_HVAC = 2;
        private const int SIG_KNX_PA_IU_S_OPMODE_HVAC = 3;
        private const int SIG_KNX_PA_IU_C_OPMODE_1BYTE = 4;
        private const int SIG_KNX_PA_IU_S_OPMODE_1BYTE = 5;
        private const int SIG_KNX_PA_IU_C_OPMODE_LEGACY = 6;
        private const int SIG_KNX_PA_IU_S_OPMODE_LEGACY = 7;
        private const int SIG_KNX_PA_IU_C_MODE_COOLHEAT = 8;
        private const int SIG_KNX_PA_IU_S_MODE_COOLHEAT = 9;
        /// <summary>
        /// The heat and cool mode-on commands, 10 and 11, have no status partner. Both are created
        /// together, and only when the Dpt5001Enabled option is set.
        /// </summary>
        private const int SIG_KNX_PA_IU_C_MODEON_HEAT = 10;
        private const int SIG_KNX_PA_IU_C_MODEON_COOL = 11;
        private const int SIG_KNX_PA_IU_C_MODE_AUTO = 12;
        private const int SIG_KNX_PA_IU_S_MODE_AUTO = 13;
        private const int SIG_KNX_PA_IU_S_MODE_AUTOHEAT = 14;
        private const int SIG_KNX_PA_IU_S_MODE_AUTOCOOL = 15;
        /// <summary>
        /// Besides naming a signal, this constant is also used for its plain value 16 as a unit
        /// limit in the license code.
        /// </summary>
        private const int SIG_KNX_PA_IU_C_MODE_HEAT = 16;
        private const int SIG_KNX_PA_IU_S_MODE_HEAT = 17;
        private const int SIG_KNX_PA_IU_C_MODE_COOL = 18;
        private const int SIG_KNX_PA_IU_S_MODE_COOL = 19;
        private const int SIG_KNX_PA_IU_C_MODE_FAN = 20;
        private const int SIG_KNX_PA_IU_S_MODE_FAN = 21;
        private const int SIG_KNX_PA_IU_C_MODE_DRY = 22;
        private const int SIG_KNX_PA_IU_S_MODE_DRY = 23;
        private const int SIG_KNX_PA_IU_C_FANSPEED_ENUM = 24;
        private const int SIG_KNX_PA_IU_S_FANSPEED_ENUM = 25;
        private const int SIG_KNX_PA_IU_C_FANSPEED_SCALE = 26;
        private const int SIG_KNX_PA_IU_S_FANSPEED_SCALE = 27;
        private const int SIG_KNX_PA_IU_C_FANSPEED_LOW = 28;
        private const int SIG_KNX_PA_IU_S_FANSPEED_LOW = 29;
        /// <summary>
        /// Low+ at 30 and med+ at 33 exist only as status objects. The control side offers just
        /// low, med and high, so control and status counts differ whenever both bit options are on.
        /// </summary>
        private const int SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS = 30;
        private const int SIG_KNX_PA_IU_C_FANSPEED_MED = 31;
        private const int SIG_KNX_PA_IU_S_FANSPEED_MED = 32;
        private const int SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS = 33;
        private const int SIG_KNX_PA_IU_C_FANSPEED_HIGH = 34;
        private const int SIG_KNX_PA_IU_S_FANSPEED_HIGH = 35;
        private const int SIG_KNX_PA_IU_C_FANSPEED_MANAUTO = 36;
        private const int SIG_KNX_PA_IU_S_FANSPEED_MANAUTO = 37;
        private const int SIG_KNX_PA_IU_C_VANES_ENUM = 38;
        private const int SIG_KNX_PA_IU_S_VANES_ENUM = 39;
        private const int SIG_KNX_PA_IU_C_VANES_SCALING = 40;
        private const int SIG_KNX_PA_IU_S_VANES_SCALING = 41;
        /// <summary>
        /// Vane position constants start at 44, and the pairs go up to 57. The values 42 and 43 are
        /// not assigned to any signal here.
        /// </summary>
        private const int SIG_KNX_PA_IU_C_VANES_POS1 = 44;
        private const int SIG_KNX_PA_IU_S_VANES_POS1 = 45;
        private const int SIG_KNX_PA_IU_C_VANES_POS2 = 46;
        private const int SIG_KNX_PA_IU_S_VANES_POS2 = 47;
        private const int SIG_KNX_PA_IU_C_VANES_POS3 = 48;
        private const int SIG_KNX_PA_IU_S_VANES_POS3 = 49;
        private const int SIG_KNX_PA_IU_C_VANES_POS4 = 50;
        private const int SIG_KNX_PA_IU_S_VANES_POS4 = 51;
        private const int SIG_KNX_PA_IU_C_VANES_POS5 = 52;
        private const int SIG_KNX_PA_IU_S_VANES_POS5 = 53;
        private const int SIG_KNX_PA_IU_C_VANES_STOP = 54;
        private const int SIG_KNX_PA_IU_S_VANES_STOP = 55;
        private const int SIG_KNX_PA_IU_C_VANES_SWING = 56;
        private const int SIG_KNX_PA_IU_S_VANES_SWING = 57;
        private const int SIG_KNX_PA_IU_C_SETPOINT = 58;
        private const int SIG_KNX_PA_IU_S_SETPOINT = 59;
        /// <summary>
        /// The AC ambient temperature is status-only and the KNX ambient temperature is
        /// control-only. The KNX one is created only when the temperature sensor option is enabled.
        /// </summary>
        private const int SIG_KNX_PA_IU_S_AC_TEMP = 60;
        private const int SIG_KNX_PA_IU_C_KNX_TEMP = 61;
        private const int SIG_KNX_PA_IU_C_WIRED_RC = 62;
        private const int SIG_KNX_PA_IU_S_WIRED_RC = 63;
        /// <summary>
        /// The five discharge signals from 64 to 68 are created only for units whose type is not
        /// PAC. This constant is also used for its value 64 as a unit limit in the license code.
        /// </summary>
        private const int SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL = 64;
        private const int SIG_KNX_PA_IU_S_DISCH_SETPOINT_COOL = 65;
        private const int SIG_KNX_PA_IU_C_DISCH_SETPOINT_HEAT = 66;
        private const int SIG_KNX_PA_IU_S_DISCH_SETPOINT_HEAT = 67;
        private const int SIG_KNX_PA_IU_S_DISCH_CURRTEMP = 68;
        private const int SIG_KNX_PA_IU_S_EXCHG_TEMP = 69;
        private const int SIG_KNX_PA_IU_S_ERROR_UNIT = 70;
        private const int SIG_KNX_PA_IU_S_ERROR_CODE = 71;
        private const int SIG_KNX_PA_IU_S_FILTER_SIGN = 72;
        private const int SIG_KNX_PA_IU_C_FILTER_RESET = 73;
        private const int SIG_KNX_PA_IU_S_COMM_STATUS = 74;
        private const int SIG_KNX_PA_IU_C_RC_ONOFF_DISABLED = 75;
        private const int SIG_KNX_PA_IU_S_RC_ONOFF_DISABLED = 76;
        private const int SIG_KNX_PA_IU_C_RC_MODE_DISABLED = 77;
        private const int SIG_KNX_PA_IU_S_RC_MODE_DISABLED = 78;
        private const int SIG_KNX_PA_IU_C_RC_SETPOINT_DISABLED = 79;
        private const int SIG_KNX_PA_IU_S_RC_SETPOINT_DISABLED = 80;
        /// <summary>
        /// The unit type status is the highest unit index and the last object that
        /// CreateSignalsWithParams adds for each unit.
        /// </summary>
        private const int SIG_KNX_PA_IU_S_TYPE = 81;

        // InternalKnx_Hvac object
        public InternalKnx_Hvac mInternal;

        // ExternalControlPA object
        public ExternalPA mExternal;

        // Project specific default group address
        private List<GroupAddressPA> defaultGAList;

        #region "License management"
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";
        #endregion
        /// <summary>
        /// UpdateProjectLicense applies its limit table only while this equals 0, which is the
        /// default value of an int field.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Set by InitializeExternalComms and passed to the external form loader. Before comms are
        /// initialized, LoadExternalConfigOptions hands over null.
        /// </summary>
        private V6CommObject _mComm;
        #endregion

        #region "Events"
        /// <summary>
        /// The handlers in this class raise these events directly. Each event needs a subscriber
        /// before a handler that raises it runs, or raising it throws NullReferenceException.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumKNXColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;
        #endregion

        #region Constructor
        /// <summary>
        /// Reports the same fixed identifier for every instance of this project kind, whatever
        /// lines or units are configured.
        /// </summary>
        public override CompId CompatibilityID
        {
            get { return CompId.PA_AC_KNX; }
        }

        /// <summary>
        /// The base constructor runs first with the same three arguments. After that, this
        /// constructor builds the protocol objects and connects the internal object's events to
        /// local handlers.
        /// </summary>
        public JalvirixProjectKnxPA(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // The store keeps user addresses, flags and enabled states by signal and location.
            // Regenerated objects can then take these values back, see GetSendingGAFromPAUnit and
            // SetFlagsFromPAUnit.
            AddressesStorer = new StoredHvacAddresses();
            // initializeForm is passed through unchanged, so the internal and external objects are
            // built with the same choice.
            mInternal = new InternalKnx_Hvac(initializeForm, DPTSpecificSelection.COMMON);

            // Event initializations
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            // The default list is filled only when mInternal raises this event with the node as
            // sender. This class does not read the node by itself.
            mInternal.ParseDefaultGANode += ParseDefaultGANode;

            mExternal = new ExternalPA(initializeForm);

            // Project specific default group address
            defaultGAList = new List<GroupAddressPA>();

            // Adds the code 0 to the OEM code collection of the base class.
            OemCodes.Add(0);
        }
        #endregion

        #region "KNX comms implementation"
        #region "Default GA values"
        /// <summary>
        /// Relays the internal request to the project-level event. The original sender and
        /// arguments are kept.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        /// <summary>
        /// Replaces the whole default list with the children of the node passed as sender. Each
        /// child must carry OU, IU, LineIdx, SignalIdx and GA attributes, or the lookup or
        /// conversion throws.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            // A new list is created before reading, so entries from an earlier parse are gone. If
            // a conversion throws part way through, the list holds only the entries read so far.
            defaultGAList = new List<GroupAddressPA>();
            // The sender must be the XmlNode itself. Any other type makes this cast throw
            // InvalidCastException.
            XmlNode defaultGANode = (XmlNode)sender;

            // Each child becomes one entry, in document order, and duplicate keys are kept as
            // separate entries. A child that is not an element, such as an XML comment, has no
            // attributes, so the loop throws on it.
            foreach (XmlNode node in defaultGANode)
            {
                GroupAddressPA defGA = new GroupAddressPA();
                defGA.OU = Convert.ToInt32(node.Attributes["OU"].Value);
                defGA.IU = Convert.ToInt32(node.Attributes["IU"].Value);
                defGA.lineIdx = Convert.ToInt32(node.Attributes["LineIdx"].Value);
                defGA.signalIdx = Convert.ToInt32(node.Attributes["SignalIdx"].Value);
                // The address text is stored without any format check.
                defGA.groupAddress = node.Attributes["GA"].Value;
                defaultGAList.Add(defGA);
            }
        }


        /// <summary>
        /// Builds the fallback group address for a signal that has no stored user address. Index -1
        /// means "no unit" for both the indoor and the outdoor argument.
        /// </summary>
        private string GetDefaultGAValue(int lineIdx, int IUIndex, int OUIndex, int signalIdx)
        {
            // The signal index becomes 1-based here, so the first signal of any block never gets
            // sub-address 0.
            signalIdx++;
            // Exactly one of the branches below fills this through the out parameter of a
            // conversion call or by a cast.
            UInt16 KNXAddress;
            // Global commands (no indoor or outdoor unit) use the 1-based signal index itself as
            // the raw 16-bit address.
            if (IUIndex == -1 && OUIndex == -1)
            {
                // Global indexes 0 to 9 become raw addresses 1 to 10 here. These are plain 16-bit
                // numbers, not parsed group-address text.
                KNXAddress = (UInt16)signalIdx;
            }
            else
            {
                // The outdoor test comes before the unit tests, so a call with both indexes set is
                // treated as outdoor here. GetAllowedValues and GetSignalName check the unit first
                // instead.
                if (OUIndex != -1)
                {
                    // Outdoor signals are spread in blocks of SIG_KNX_PA_IU_C_MODEON_HEAT (10) per
                    // outdoor unit. Example: OUIndex 2, signal 3 gives 2*10+4 = 24.
                    int newSignalIdx = OUIndex * SIG_KNX_PA_IU_C_MODEON_HEAT + signalIdx;
                    // The middle group rolls over every 255 entries. Example: 24 gives middle
                    // group 1 and sub 24, so the text is "0/1/24"; 300 gives "0/2/45".
                    int newGA = newSignalIdx / 255 + 1;
                    newSignalIdx = newSignalIdx % 255;
                    // The text is parsed back into a 16-bit address, and the middle group starts
                    // at 1. Example: outdoor 0 with signals 0 to 6 gives 0/1/1 to 0/1/7, and
                    // outdoor 1 gives 0/1/11 to 0/1/17. An exact multiple of 255 gives sub-address
                    // 0, as in 0/2/0.
                    JalvirixKnx.ConvertStringToKNXAddress("0" + "/" + newGA.ToString() + "/" + newSignalIdx.ToString(), out KNXAddress);
                }
                else
                {
                    // The indoor branches compare IUIndex against signal constants used as plain
                    // numbers: 15, 30, 44 and 60. Each branch then offsets the main group so it
                    // restarts at 1.
                    if (IUIndex < SIG_KNX_PA_IU_S_MODE_AUTOCOOL)
                    { //Main group
                        // Example: IUIndex 0 with signal 2 becomes 1/1/3, because the signal index
                        // was already raised by one at the top.
                        JalvirixKnx.ConvertStringToKNXAddress((IUIndex + 1).ToString() + "/1/" + signalIdx, out KNXAddress);
                    }
                    else if (IUIndex < SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS)
                    { //Operating mode
                        // Example: IUIndex 20 with signal 0 gives main group 20-15+1 = 6 and sub
                        // 1, so the text is "6/2/1".
                        JalvirixKnx.ConvertStringToKNXAddress((IUIndex - SIG_KNX_PA_IU_S_MODE_AUTOCOOL + 1).ToString() + "/2/" + signalIdx, out KNXAddress);
                    }
                    else if (IUIndex < SIG_KNX_PA_IU_S_VANES_POS1)
                    { //Fan speed
                        // Example: IUIndex 30 with signal 4 becomes 1/3/5, since 30-30+1 gives
                        // main group 1.
                        JalvirixKnx.ConvertStringToKNXAddress((IUIndex - SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS + 1).ToString() + "/3/" + signalIdx, out KNXAddress);
                    }
                    else if (IUIndex < SIG_KNX_PA_IU_S_AC_TEMP)
                    { //Vane position
                        // Example: IUIndex 50 with signal 0 becomes 7/4/1, since 50-44+1 gives
                        // main group 7.
                        JalvirixKnx.ConvertStringToKNXAddress((IUIndex - SIG_KNX_PA_IU_S_VANES_POS1 + 1).ToString() + "/4/" + signalIdx, out KNXAddress);
                    }
                    else
                    { //Temperatures
                        // Example: IUIndex 60 with signal 1 becomes 1/5/2. Every index above 60
                        // keeps raising the main group under middle group 5.
                        JalvirixKnx.ConvertStringToKNXAddress((IUIndex - SIG_KNX_PA_IU_S_AC_TEMP + 1).ToString() + "/5/" + signalIdx, out KNXAddress);
                    }
                }
            }
            // Formatted as a three-level address. Whether extended addresses are used follows the
            // current internal setting, so changing it alters every default produced afterwards.
            return JalvirixKnx.ConvertKNXAddressToString(KNXAddress, 3, mInternal.useExtendedAddresses);
        }
        #endregion

        #region "Parent pure virtual methods implementation"
        /// <summary>
        /// Parsing is left entirely to the internal object. Project defaults reach this class only
        /// if that object raises ParseDefaultGANode.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The internal object writes its own content first. The DefaultGA element is then
            // appended to node, and the method returns tmp, not node.
            var tmp = mInternal.GetXMLProtocol(node, xDoc);
            // The DefaultGA node is written only when project-specific defaults were loaded. An
            // empty list leaves the saved file without the node.
            if (defaultGAList.Count != 0)
            {
                //Project specific default GAs
                XmlElement xdefaultGANode = xDoc.CreateElement("DefaultGA");
                // The attribute names are the ones ParseDefaultGANode reads, so a saved list loads
                // back into equal entries in the same order.
                foreach (GroupAddressPA tmpGA in defaultGAList)
                {
                    XmlElement xdefaultGANodeElem = xDoc.CreateElement("DefaultGAElement");
                    xdefaultGANodeElem.SetAttribute("OU", tmpGA.OU.ToString());
                    xdefaultGANodeElem.SetAttribute("IU", tmpGA.IU.ToString());
                    // Writes the IU attribute a second time with the same value, so the output is
                    // the same as with the line before alone.
                    xdefaultGANodeElem.SetAttribute("IU", tmpGA.IU.ToString());
                    xdefaultGANodeElem.SetAttribute("LineIdx", tmpGA.lineIdx.ToString());
                    xdefaultGANodeElem.SetAttribute("SignalIdx", tmpGA.signalIdx.ToString());
                    xdefaultGANodeElem.SetAttribute("GA", tmpGA.groupAddress);
                    xdefaultGANode.AppendChild(xdefaultGANodeElem);
                }
                // The element goes onto the node passed by reference, not onto the element that
                // the internal object returned.
                node.AppendChild(xdefaultGANode);
            }

            return tmp;
        }

        /// <summary>
        /// Reading the PA part of the project file is left to the external object, which keeps the
        /// results in its own fields.
        /// </summary>
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Writing the PA part is left entirely to the external object. This class adds nothing to
        /// that element.
        /// </summary>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Forwards to the internal object, which reports failure through its return value and
        /// message.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// Forwards to the external object in the same way as the internal node builder.
        /// </summary>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Builds the runtime tables before export. It rebuilds the link table and the enabled
        /// lists from scratch, so repeated calls do not accumulate entries.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            // Cleared first, so a successful run returns an empty message.
            messageError = "";
            try
            {
                //Initialize linkTable and enabled objects
                mLinkTable = new LinkTable();
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                // Both enabled lists start empty. Their positions are the numbers that the first
                // loop below writes into ExternalID and externalID.
                mExternal._enabledPAObjects = new List<PAObject>();

                // Internal and external lists are paired by position: object i in one describes
                // the same signal as object i in the other. Every step below relies on that
                // pairing.
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    // Only enabled objects on internal and external will be mapped between them
                    if (mInternal._knxObjects[i].Enabled && mExternal.IsEnabledDevice(mExternal._paObjects[i]))
                    {
                        KnxComObject internalObject = new KnxComObject(mInternal._knxObjects[i]);
                        // ExternalID is set to the object's position in the enabled list. The
                        // external object gets the same number, so enabled KNX object n maps to
                        // enabled PA object n.
                        internalObject.ExternalID = (Int16)mInternal._enabledKnxObjects.Count;
                        // The enabled KNX list and the enabled PA list grow together, one entry
                        // each per accepted row, so they stay the same length.
                        mInternal._enabledKnxObjects.Add(internalObject);

                        // The PA object is taken from the full list at the same row i as the KNX
                        // object, which is where the pairing by position is used.
                        PAObject externalObject = mExternal._paObjects[i];
                        // Example: if rows 0 and 2 pass and row 1 does not, both sides number them
                        // 0 and 1.
                        externalObject.externalID = (Int16)mExternal._enabledPAObjects.Count;
                        mExternal._enabledPAObjects.Add(externalObject);
                    }
                }

                // Must run while ExternalID still equals the enabled position, because
                // CreateConversionsTable uses it as an index into the enabled KNX list.
                CreateConversionsTable();


                //Status aggregation
                foreach (PALine line in mExternal._linesList)
                {
                    // Aggregation is grouped per line and per unit, so objects of different units
                    // or different lines never share a link table entry here.
                    foreach (PAUnit unit in line.unitsList)
                    {
                        // Aggregation only looks at enabled status objects of one indoor unit on
                        // one line. Outdoor and global objects have unitID -1 and fall outside any
                        // unit of the list.
                        List<PAObject> unitObjects = mExternal._enabledPAObjects.Where(x => x.isStatus == true && x.unitID == unit.idx && x.lineIdx == line.idx).ToList();
                        // Each distinct signalIndex among the unit's enabled status objects is
                        // handled once. The value -1 appears in this list but is removed by the
                        // next filter.
                        foreach (int signalIndex in unitObjects.Select(x => x.signalIndex).Distinct().ToList())
                        {
                            // The status and -1 checks repeat the earlier filters, so this keeps
                            // exactly the unit's status objects with this signalIndex.
                            List<PAObject> grouppedObjects = unitObjects.Where(x => x.signalIndex == signalIndex && x.isStatus && (x.signalIndex != -1)).ToList();
                            // Only a signal index shared by two or more status objects is
                            // aggregated. A single object keeps its direct mapping.
                            if (grouppedObjects.Count > 1)
                            {
                                // Both lists are filled in the same order, so position k in each
                                // one describes the same PA object.
                                List<int> externalIDs = new List<int>();
                                List<int> conversionIDs = new List<int>();
                                foreach (PAObject foundObject in grouppedObjects)
                                {
                                    externalIDs.Add(foundObject.externalID);
                                    conversionIDs.Add(foundObject.conversionID);
                                }

                                //Check for already existing linkTableCollections
                                int linktableID = mLinkTable.CreateLinkTableCollection(linkTableCondition.AGGREGATOR, externalIDs, conversionIDs);
                                for (int i = 0; i < grouppedObjects.Count; i++)
                                {
                                    // The condition inside is true for every member of
                                    // grouppedObjects, because the group was built with the same
                                    // test.
                                    if (grouppedObjects[i].signalIndex == signalIndex)
                                    {
                                        // Matches by configID rather than by position, because the
                                        // list entries are structs and must be written back by
                                        // index.
                                        int replaceObjIndex = mExternal._enabledPAObjects.FindIndex(x => x.configID == grouppedObjects[i].configID);
                                        if (replaceObjIndex != -1)
                                        {
                                            PAObject externalObject = mExternal._enabledPAObjects[replaceObjIndex];
                                            externalObject.useLinkTable = true;
                                            // The link table id is cast to short. useLinkTable set
                                            // to true marks that this externalID names a link
                                            // table entry, not a direct object.
                                            externalObject.externalID = (short)linktableID;
                                            // 255 is the value used throughout this class for "no
                                            // conversion".
                                            externalObject.conversionID = 255;
                                            mExternal._enabledPAObjects[replaceObjIndex] = externalObject;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Mounted after aggregation, so the units array sees the rewritten external IDs.
                mExternal.MountUnitsArray();
                // This pass walks the enabled KNX list in order. Each entry still holds the
                // position that the first loop gave it.
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    KnxComObject internalObject = new KnxComObject(mInternal._enabledKnxObjects[i]);
                    // Reads ExternalID before it is overwritten below. At this point it is still
                    // the enabled position assigned in the first loop.
                    PAObject externalObject = mExternal._enabledPAObjects[internalObject.ExternalID];
                    // Both indexes start at -1, and at most one of them is set below. Which one is
                    // set decides the kind of address ConstructPAExternalID builds.
                    int IUIndex = -1;
                    int OUIndex = -1;
                    // Global objects have lineIdx -1 but unitID and ouID -1 as well, so they skip
                    // both branches. The line list is then never indexed with -1.
                    int lineIndex = externalObject.lineIdx;

                    // A unit-level object takes precedence. An object with neither unit nor
                    // outdoor unit keeps both indexes at -1, which is a global command.
                    if (externalObject.unitID != -1)
                    {
                        // The relative index is taken against the line's enabled unit list, not
                        // the full one, so disabled units do not count.
                        IUIndex = JalvirixPA.GetRelativeIUIndex(externalObject, mExternal._linesList[lineIndex]._enabledUnitList);
                    }
                    else if (externalObject.ouID != -1)
                    {
                        // The outdoor index is relative to the line's enabled outdoor units, by
                        // the same rule as the unit branch above.
                        OUIndex = JalvirixPA.GetRelativeOUIndex(externalObject, mExternal._linesList[lineIndex]._enabledOUUnits);
                    }

                    // Replaces the positional ExternalID with the encoded PA address. After this
                    // line the positional pairing no longer holds for internal objects.
                    internalObject.ExternalID = JalvirixPA.ConstructPAExternalID(externalObject, IUIndex, OUIndex);
                    // Written back by index, so the enabled list holds the object with its new
                    // ExternalID.
                    mInternal._enabledKnxObjects[i] = internalObject;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above ends up here, for example when _paObjects is
                // shorter than _knxObjects. The enabled lists and the link table keep whatever
                // state they had reached.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Fills activeConversions and the ConversionID of every enabled object. 255 marks an
        /// object without filters or operations.
        /// </summary>
        private void CreateConversionsTable()
        {
            // activeConversions is replaced on every call, so the conversion indexes below count
            // from 0 for this export.
            activeConversions = new List<Conversion>();
            // The remapping table is used as it is, with no filtering by which objects refer to
            // it.
            activeMappings = mRemappings;

            //Create general conversion list between same signals
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                int conversionIndex = 255;
                KnxComObject knxobj = new KnxComObject(mInternal._enabledKnxObjects[i]);
                if ((knxobj.FilterIDs.Count > 0) || (knxobj.OperationIDs.Count > 0))
                {
                    // The index returned for this object's filters and operations becomes its
                    // ConversionID. It is cast to short when stored.
                    conversionIndex = JalvirixConversion.CreateConversionList(knxobj.FilterIDs, knxobj.OperationIDs, mFilters, mOperations, activeConversions);
                }
                knxobj.ConversionID = (short)conversionIndex;
                mInternal._enabledKnxObjects[i] = knxobj;
            }
            //Create extra conversion list for external protocol
            for (int i = 0; i < mExternal._enabledPAObjects.Count; i++)
            {
                int firstConversionIndex = 255;
                // externalID here is still the enabled position, so it indexes the enabled KNX
                // list at the same slot.
                int intObjIndex = mExternal._enabledPAObjects[i].externalID;
                // An external conversion list is also created when only the paired KNX object has
                // filters. In that case the external list may be built from empty filter and
                // operation lists.
                if ((mExternal._enabledPAObjects[i].filterIDs.Count > 0) || (mExternal._enabledPAObjects[i].operationIDs.Count > 0) || (mInternal._enabledKnxObjects[intObjIndex].FilterIDs.Count > 0))
                {
                    // This can add a second list for the same row, and the index returned here
                    // becomes the PA object's conversionID.
                    firstConversionIndex = JalvirixConversion.CreateConversionList(mExternal._enabledPAObjects[i].filterIDs, mExternal._enabledPAObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                // The updated object replaces entry i, so the new conversionID ends up in the
                // enabled list.
                PAObject knxobj = new PAObject(mExternal._enabledPAObjects[i]);
                knxobj.conversionID = (short)firstConversionIndex;
                mExternal._enabledPAObjects[i] = knxobj;
            }
        }

        /// <summary>
        /// Nothing remains to do after export for this project, so it reports success with an empty
        /// message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// The device information is not read, and the call reports success.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// Applies limits only when licenseType is 0. Example for 16: 25*2*30 = 1500 objects, 1500
        /// group addresses and 3000 associations.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // A non-numeric string makes Convert.ToInt32 throw before licenseType is checked. A
            // null string converts to 0 and reaches the default case.
            int license = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                // Only 16 and 64 set finite limits. Any other value removes the object limits and
                // sets the unit limit to 64.
                switch (license)
                {
                    case 16:
                        mInternal.maxObjects = 25 * 2 * 30; //=1500
                        mInternal.maxGAddress = 25 * 2 * 30; //=1500
                        mInternal.maxAssociations = 2 * (25 * 2 * 30); //=3000
                        //External limits
                        mExternal.maxLines = 1;
                        // SIG_KNX_PA_IU_C_MODE_HEAT is used for its value 16, the unit limit for
                        // this license.
                        mExternal.maxUnits = SIG_KNX_PA_IU_C_MODE_HEAT;
                        mExternal.maxObjects = 25 * 2 * 30; //=1500
                        break;
                    case 64:
                        mInternal.maxObjects = 6000;
                        mInternal.maxGAddress = 6000;
                        mInternal.maxAssociations = 12000;
                        //External limits
                        mExternal.maxLines = 1;
                        // SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL is used for its value 64.
                        mExternal.maxUnits = SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL;
                        mExternal.maxObjects = 6000;
                        break;
                    // maxGAddress, maxAssociations and maxLines are not assigned in this case, so
                    // they keep their earlier values.
                    default:
                        //Other values
                        mInternal.maxObjects = -1;
                        //External limits
                        mExternal.maxObjects = -1;
                        mExternal.maxUnits = SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL;
                        break;
                }
                // Group address and association limits always follow the object limit. Example:
                // 6000 objects gives 6000 addresses and 12000 associations.
                if (mInternal.maxObjects != -1)
                {
                    mInternal.maxGAddress = mInternal.maxObjects;
                    mInternal.maxAssociations = mInternal.maxObjects * 2;
                }
            }
        }

        /// <summary>
        /// Same limit table as UpdateProjectLicense, but without the post-step that derives
        /// addresses and associations. Any other index falls back to the device license string when
        /// one is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // selectedIndex is compared with the license numbers 16 and 64 directly, not with a
            // list position.
            switch (selectedIndex)
            {
                case 16:
                    mInternal.maxObjects = 25 * 2 * 30; //=1500
                    mInternal.maxGAddress = 25 * 2 * 30; //=1500
                    mInternal.maxAssociations = 2 * (25 * 2 * 30); //=3000
                    //External limits
                    mExternal.maxLines = 1;
                    mExternal.maxUnits = SIG_KNX_PA_IU_C_MODE_HEAT;
                    mExternal.maxObjects = 25 * 2 * 30; //=1500
                    break;
                case 64:
                    mInternal.maxObjects = 6000;
                    mInternal.maxGAddress = 6000;
                    mInternal.maxAssociations = 12000;
                    //External limits
                    mExternal.maxLines = 1;
                    mExternal.maxUnits = SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL;
                    mExternal.maxObjects = 6000;
                    break;
                default:
                    //Other values
                    mInternal.maxObjects = -1;
                    //External limits
                    mExternal.maxObjects = -1;
                    mExternal.maxUnits = SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL;
                    // Without a device license, the unlimited settings just made stay.
                    // UpdateProjectLicense changes them only while licenseType is 0.
                    if (deviceLicense != null)
                    {
                        // Convert.ToInt32 in the callee throws if the device license is not
                        // numeric.
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled objects across all rows, including rows whose external device is
        /// disabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (KnxComObject obj in mInternal._knxObjects)
            {
                if (obj.Enabled)
                {
                    count++;
                }
            }
            return count;
        }

        public override int GetMaxSignals()
        {
            // Returns the internal object limit, where -1 means no limit, as set by the license
            // methods above.
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // Returns the same placeholder text for any license value.
            return "-";
        }

        #endregion

        #region "Internal and external callbacks"
        //Used to update DGV from GA changes on internal KNX comms
        private void UpdateSignals(object sender, EventArgs e)
        {
            // Forwards with an empty string as sender, so the original sender is not passed on.
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel. It is passed on as the sender of the
            // project event.
            CellModificationModel cell = (CellModificationModel)sender;
            UpdateThisSignalGridView(cell, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }
        #endregion

        #region "DataGridView management"
        /// <summary>
        /// Column 0 holds a 1-based configuration id, hence the -1. Control rows show only W, and
        /// status rows show R and T with W, U and RI blanked.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Example: a row with 5 in column 0 refers to objects at index 4 in both lists. A
            // non-numeric id makes Convert.ToInt32 throw.
            int cellID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            // Control or status is decided from the PA object alone. The KNX object's flags are
            // not consulted.
            if (!mExternal._paObjects[cellID].isStatus)
            {
                // Two spaces are the blank value for flag cells, the same text GetButtonValue
                // returns for columns it does not cycle.
                dataGridViewRow.Cells[mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "T";
            }

            // Only the listening and sending address cells stay editable. Descriptive, flag and
            // external location cells are locked.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_VALUES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            // Only these two columns stay editable. UpdateObjectsFromRowInfo later saves what the
            // user typed there and stores it by signal and location.
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;

            // External cells are addressed after all internal columns, hence the columnsCount
            // offset.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            // Each external column index is offset by columnsCount, because every external cell
            // sits after all internal ones.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_LINE].ReadOnly = true;

            // The same row object is returned after it was changed in place.
            return dataGridViewRow;
        }

        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // Held while the row list is built, because line and unit handlers change the object
            // lists under the same mutex. It is released on both the success and the error path.
            updateSignalsMutex.WaitOne();
            List<DataGridViewRow> dataRows = new List<DataGridViewRow>();

            try
            {
                // objectsCount must match the list lengths here, or PopulateRow or the index into
                // _knxObjects below fails and the method returns false.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow dataRow = new DataGridViewRow();
                    // Internal cells are added first and external cells after them.
                    // UpdateObjectsFromRowInfo and CheckExcelRowIntegrity split rows in this
                    // column order.
                    mInternal.PopulateRow(ref dataRow, i);
                    mExternal.PopulateRow(ref dataRow, i);

                    // ConversionsEnabled returns false in this class, so the two extra conversion
                    // cells are not added to the rows.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref dataRow, i);
                    }

                    Color rowBackColor = GetRowBackColor(i);
                    // The fore color is greyed for rows whose PA device is disabled, see
                    // GetRowForeColor.
                    Color rowForeColor = GetRowForeColor(i);
                    foreach (DataGridViewCell cell in dataRow.Cells)
                    {
                        // General rows take precedence over virtual rows, which take precedence
                        // over rows whose cell 1 is true. Other rows keep the default cell style.
                        if (mInternal._knxObjects[i].IsGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._knxObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(dataRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        // Every cell gets the fore color, whichever back color branch it took.
                        cell.Style.ForeColor = rowForeColor;
                    }
                    dataRows.Add(dataRow);

                    // Visibility and flag cells are adjusted after the row is added. The argument
                    // passed as row index is the position just added.
                    ApplyRowVisualization(dataRow, i);
                    dataRow = CheckThisRowSpecific(dataRow, -1, dataRows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                // rows is set to null on failure, so callers must check the return value before
                // they use it.
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                updateSignalsMutex.ReleaseMutex();
                return false;
            }
            rows = dataRows;
            errorMessage = "";
            updateSignalsMutex.ReleaseMutex();

            return true;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell buttonCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell dataCell = new DataGridViewTextBoxCell();
            dataCell.Value = "";
            buttonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The sender is the button control, and its grandparent must be the
                    // DataGridView that hosts the cell, or the cast throws.
                    Control buttonControl = (Control)o;
                    // The clicked button belongs to the first selected cell. The row index comes
                    // from its 1-based id in column 0, not from the grid position.
                    DataGridViewCell owningCell = ((DataGridView)buttonControl.Parent.Parent).SelectedCells[0];
                    // The grid position of the row is not used. Example: a row whose id cell shows
                    // 12 edits the objects at index 11.
                    int rowIndex = Convert.ToInt32(owningCell.OwningRow.Cells[0].Value) - 1;
                    // The text cell showing the conversion summary sits directly left of the
                    // button column.
                    DataGridViewCell dataCellSelected = ((DataGridView)buttonControl.Parent.Parent).Rows[rowIndex].Cells[owningCell.ColumnIndex - 1];

                    // Both conversion objects come from the full lists at the same row index, not
                    // from the enabled export lists.
                    ConversionObject objIntConversion = JalvirixConversion.GetConversionObject(mInternal._knxObjects[rowIndex]);
                    ConversionObject objExtConversion = JalvirixConversion.GetConversionObject(mExternal._paObjects[rowIndex]);

                    //Open select filters and operations form
                    using (frmSelectConversion selectConvForm = new frmSelectConversion(mFilters, mOperations, objIntConversion, objExtConversion, Internal_Protocol.KNX, External_Protocol.PA))
                    {
                        // ShowDialog blocks until the form closes. The results are read before the
                        // using block disposes the form.
                        selectConvForm.ShowDialog();
                        // Both objects are replaced only when the dialog was confirmed. Cancelling
                        // leaves the row and the save state untouched.
                        if (selectConvForm.saveResults)
                        {
                            mInternal._knxObjects[rowIndex] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[rowIndex], selectConvForm.InternalObject);
                            mExternal._paObjects[rowIndex] = JalvirixConversion.ReplaceConversions(mExternal._paObjects[rowIndex], selectConvForm.ExternalObject);
                            // The text cell and the button text change together, depending on
                            // whether any of the four lists is non-empty.
                            if ((selectConvForm.InternalObject.filterIDs.Count > 0) || (selectConvForm.InternalObject.operationIDs.Count > 0) || (selectConvForm.ExternalObject.filterIDs.Count > 0) || (selectConvForm.ExternalObject.operationIDs.Count > 0))
                            {
                                dataCellSelected.Value = JalvirixConversion.CreateStringFromConversions(selectConvForm.InternalObject.filterIDs, selectConvForm.InternalObject.operationIDs, selectConvForm.ExternalObject.filterIDs, selectConvForm.ExternalObject.operationIDs);
                                // The button texts match the ones used when the row was first
                                // built below.
                                e.Text = "Enabled";
                            }
                            else
                            {
                                dataCellSelected.Value = "";
                                e.Text = "-";
                            }

                            UpdateNeedSave("", e);
                        }
                    }

                    // Marked as handled whether or not the dialog was saved.
                    e.Handled = true;
                }
            };
            // The first summary is built the same way as after the dialog, from both objects'
            // filter and operation lists.
            if ((mInternal._knxObjects[i].FilterIDs.Count > 0) || (mInternal._knxObjects[i].OperationIDs.Count > 0) || (mExternal._paObjects[i].filterIDs.Count > 0) || (mExternal._paObjects[i].operationIDs.Count > 0))
            {
                dataCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._paObjects[i].filterIDs, mExternal._paObjects[i].operationIDs);
                buttonCell.Value = "Enabled";
            }
            else
            {
                buttonCell.Value = "-";
            }
            // The text cell is added before the button cell. The click handler relies on this when
            // it reads the cell one column to the left.
            row.Cells.Add(dataCell);
            row.Cells.Add(buttonCell);

            // Virtual rows show their conversions but cannot open the editor.
            if (mInternal._knxObjects[i].IsVirtual)
            {
                // The conversion summary of a virtual row stays visible, but its button cannot be
                // used.
                buttonCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits the grid row into its internal and external halves by column count and lets each
        /// side save its half. Then it records the resulting address so later regenerations keep
        /// it.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tmpDataRow = new DataGridViewRow();
            int dgvConfigurationId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            // GetInternalCols().Count marks the border. Cells below it are KNX data, and the cells
            // from it up to the external count are PA data.
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                // Cells are cloned because a cell can belong to only one row. The value is copied
                // explicitly after cloning.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                tmpDataRow.Cells.Add(cell);
            }
            // Both halves are saved before StoreUserAddress runs, so the store receives the values
            // the user just edited.
            mInternal.SaveThisRow(tmpDataRow, dgvConfigurationId);

            tmpDataRow = new DataGridViewRow();
            for (int j = mInternal.GetInternalCols().Count; j < (mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count); j++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                tmpDataRow.Cells.Add(cell);
            }
            // The same configuration id goes to both sides, so the two objects of the row stay
            // paired.
            mExternal.SaveThisRow(tmpDataRow, dgvConfigurationId);
            StoreUserAddress(dgvConfigurationId);
        }



        /// <summary>
        /// Stores address, enabled state, listening addresses and flags by signal, unit, outdoor
        /// unit and line. Rebuilt signals look their values up with the same key.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            // The listening addresses and flags are turned into strings, so the store keeps one
            // text value for each.
            string listeningGA = JalvirixKnx.GetListeningGAString(mInternal._knxObjects[idxConfig].ListeningGAList);
            string flags = JalvirixKnx.GetFlagsStringFromObject(mInternal._knxObjects[idxConfig]);
            // The key is the PA object's signalSpecIndex, unitID, ouID and lineIdx. A later lookup
            // with a different combination does not find this entry.
            AddressesStorer.AddItem(mExternal._paObjects[idxConfig].signalSpecIndex, mInternal._knxObjects[idxConfig].SendingGA.AddressString, mInternal._knxObjects[idxConfig].Enabled,
                mExternal._paObjects[idxConfig].unitID, mExternal._paObjects[idxConfig].ouID, mExternal._paObjects[idxConfig].lineIdx, false, listeningGA, flags);
        }



        /// <summary>
        /// Removes the same index from both lists to keep them paired. Then it renumbers ConfigID
        /// and ExternalID to the new positions.
        /// </summary>
        public override void DeleteObject(int index)
        {
            //Keeps all consistent after remove one item
            mInternal._knxObjects.RemoveAt(index);
            // Both lists must have the same length and order, or removing the same index breaks
            // the pairing for every later row.
            mExternal._paObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;

            // Every remaining object is renumbered, so configIDs stay 0-based and without gaps.
            // Example: deleting index 3 of 10 turns ids 4 to 9 into 3 to 8.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject obj = new KnxComObject(mInternal._knxObjects[i]);
                obj.ConfigID = (short)i;
                // ExternalID is reset to the row position, the same pairing that PreXBLActions
                // builds on before it rewrites the ids.
                obj.ExternalID = (short)i;
                mInternal._knxObjects[i] = obj;
            }

            for (int i = 0; i < mExternal._paObjects.Count; i++)
            {
                // The PA side gets the same renumbering, so configID and externalID match the KNX
                // object in the same row.
                PAObject obj = new PAObject(mExternal._paObjects[i]);
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mExternal._paObjects[i] = obj;
            }
        }

        /// <summary>
        /// Rows are generated from the line and unit setup, so no row can be removed by hand.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // Read from the KNX object only. Outdoor and global objects are created as virtual.
            if (mInternal._knxObjects[index].IsVirtual)
            {
                return true;
            }
            return false;
        }

        internal bool IsControl(int index)
        {
            if (!mExternal._paObjects[index].isStatus)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            // Global command objects are created as general, which also gives them the general
            // back color in the grid.
            if (mInternal._knxObjects[index].IsGeneral)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Alternates between the two white shades by parity of the group id; dark is not used.
        /// </summary>
        private Color GetColorTemplate(int groupID, bool dark)
        {
            // Example: group 4 gets the first white shade and group 5 the second. A negative odd
            // id has remainder -1 and also gets the second shade.
            if ((groupID % 2) == 0)
            {
                return JalvirixColors.GetBaseColor((int)hueColors.White, false);
            }
            else
            {
                return JalvirixColors.GetBaseColor((int)hueColors.White, true);
            }
        }

        /// <summary>
        /// Rows of disabled lines or units are drawn greyed but still listed.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            // The enabled state comes from mExternal.IsEnabledDevice, not from the KNX object's
            // Enabled flag.
            if (!mExternal.IsEnabledDevice(mExternal._paObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }
        #endregion

        #region "Project specific methods"
        /// <summary>
        /// Checks run in this order, and the first failure decides the returned error kind. Object
        /// checks run last and set firstError to -1 when every object passes.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            // Set first, so failures that do not write a message return an empty one.
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                // This early return leaves firstError as the caller passed it.
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            if (!CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }

            // CheckPAParams writes errorMessage itself, so the error text comes from the external
            // side.
            if (!mExternal.CheckPAParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }

            // The license is checked before the objects, so a project that is too large reports
            // LICENSE even if some objects are also invalid.
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }

            // firstError is handed to the object checks, which decide its value, and the result
            // below follows it.
            errorMessage = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
            else
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
        }

        /// <summary>
        /// Always passes; KNX parameters carry no project-specific check here.
        /// </summary>
        private bool CheckKNXParams()
        {
            return true;
        }

        // Check internal conversions indexes to satisfy the range stored in the conversions arrays
        public override void UpdateConversionIndexes()
        {
            // Drops filter and operation references whose index lies beyond the current conversion
            // lists. Lists are walked from the end so RemoveAt does not skip entries.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                // Each object is worked on as a new value and written back by index once its lists
                // are trimmed.
                KnxComObject knxObj = new KnxComObject(mInternal._knxObjects[i]);
                for (int j = knxObj.FilterIDs.Count; j > 0; j--)
                {
                    // With an empty filter list the bound is -1, so every filter reference with an
                    // index of 0 or more is removed.
                    if (knxObj.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        knxObj.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = knxObj.OperationIDs.Count; j > 0; j--)
                {
                    // Example: InitializeConversions adds 21 operations, so the last valid index
                    // is 20 and a reference to 21 is removed.
                    if (knxObj.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        knxObj.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._knxObjects[i] = knxObj;
            }

            for (int i = 0; i < mExternal._paObjects.Count; i++)
            {
                PAObject paObj = new PAObject(mExternal._paObjects[i]);
                // The PA objects are trimmed against the same two bounds as the KNX objects.
                for (int j = paObj.filterIDs.Count; j > 0; j--)
                {
                    if (paObj.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        paObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = paObj.operationIDs.Count; j > 0; j--)
                {
                    if (paObj.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        paObj.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._paObjects[i] = paObj;
            }
        }

        /// <summary>
        /// Hooks the option handlers that rebuild the signal table, then embeds the form as a child
        /// control.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalKNX_HVAC _form;
            // GetInternalForm comes from the base class. The cast throws if it returns another
            // form type.
            _form = (frmInternalKNX_HVAC)GetInternalForm();
            // Handlers are added on each call, so loading the same form twice attaches every
            // handler twice and each option change then rebuilds the signals twice.
            _form.UpdateInfo += UpdateInfoInternal;
            _form.UpdateOpMode += UpdateOpMode;
            _form.UpdateFanSpeed += UpdateFanSpeed;
            _form.UpdateVanePos += UpdateVanePos;
            _form.UpdateTempSensor += UpdateTempSensor;

            // TopLevel false lets the form be hosted as a child control. Dock Fill makes it take
            // the host's whole area.
            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            // Vane position controls are shown, with the stop and swing text mode used by this
            // project.
            _form.SetVanesPosition(true);
            _form.SetVanesPositionText(KNXVanePositionTextMode.VANEPOS_STOPSWING);
            return _form;
        }
        public override Form LoadExternalForm()
        {
            frmExternalPA _form;
            _form = (frmExternalPA)GetExternalForm();

            // Both the no-update handlers and the full handlers are wired, and the form decides
            // which event it raises.
            _form.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            _form.UpdateOccupancyConfig += UpdateOccupancyConfig;
            _form.ModifyLineNoUpdate += ModifyLineNoUpdate;
            _form.AddRemoveUnit += AddRemoveUnit;

            _form.ModifyUnit += ModifyUnit;
            _form.InitializePALine += InitializePALine;
            _form.UpdateTemperatureMode += UpdateTemperatureMode;
            _form.StopUpdate += StopUpdate;

            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            // Occupancy settings are turned off on this form, although UpdateOccupancyConfig still
            // stores them if the form raises that event.
            _form.SetOccupancyEnabled(false);

            return _form;
        }

        /// <summary>
        /// Forwards the form's stop request so the grid stops refreshing during bulk edits.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", (EventArgs)e);
        }

        /// <summary>
        /// Rebuilds every signal of one line. It copies the line, drops all its objects, then
        /// recreates outdoor units first and indoor units after, under the signal mutex.
        /// </summary>
        private void InitializePALine(object sender, MyEventArgs e)
        {
            // The sender must be a PALine. Its idx, not the event arguments, picks the slot in
            // _linesList that is replaced.
            PALine newLine = new PALine((PALine)sender);

            // Held from the line replacement until the rebuild is finished, so
            // PopulateSignalsGridView, which waits on the same mutex, does not read a half-built
            // table.
            updateSignalsMutex.WaitOne();
            mExternal._linesList[newLine.idx] = newLine;

            //Delete old objects related to this line
            List<PAObject> objectsToRemove = mExternal._paObjects.Where(x => x.lineIdx == newLine.idx).ToList().OrderByDescending(x => x.configID).ToList();
            // Objects are deleted from the highest configID down, because DeleteObject renumbers
            // everything after the removed index. Ascending order would leave the later ids
            // pointing at wrong rows.
            foreach (PAObject removableObject in objectsToRemove)
            {
                this.DeleteObject(removableObject.configID);
            }

            // A disabled line ends with no objects at all.
            if (mExternal._linesList[newLine.idx].enabled)
            {
                //Insert OU related to this line
                InitializeOUSignals(newLine.idx);

                //Insert units of this line
                foreach (PAUnit unit in mExternal._linesList[newLine.idx].unitsList)
                {
                    // Disabled units add no signals. InitializeOUSignals has already left their
                    // outdoor units out.
                    if (unit.enabled)
                    {
                        CreateUnitSignals(newLine.idx, unit);
                        // Counts are refreshed after each unit, because the next unit's insert
                        // position depends on the current list sizes.
                        mInternal.objectsCount = mInternal._knxObjects.Count;
                        mExternal.objectsCount = mExternal._paObjects.Count;
                    }
                }
            }

            updateSignalsMutex.ReleaseMutex();

            // Grid and save notifications are sent after the mutex is released.
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Keeps outdoor unit signals in step with one indoor unit change. The old outdoor unit's
        /// signals go only if no other enabled unit still uses it. The new one is created only if
        /// the changed unit is enabled and no other enabled unit already provides it.
        /// </summary>
        private void UpdateOUSignals(int lineIdx, int oldOUIndex, int newOUIndex, int currentUnit)
        {
            // Both flags start true and are cleared by the checks below.
            bool createNewOUIfNeeded = true;
            bool cleanOldOUIfNeeded = true;

            if (!mExternal._linesList[lineIdx].enabled)
            {
                // A disabled line removes the old outdoor signals and never creates new ones.
                cleanOldOUIfNeeded = true;
                createNewOUIfNeeded = false;
            }
            else
            {
                // currentUnit is used here as a position in unitsList, while the loop compares it
                // with unit.idx, so position and idx must agree.
                if (!mExternal._linesList[lineIdx].unitsList[currentUnit].enabled)
                {
                    createNewOUIfNeeded = false;
                }
                

                foreach (PAUnit unit in mExternal._linesList[lineIdx].unitsList)
                {
                    // The changed unit is skipped. Only the other enabled units decide whether an
                    // outdoor unit is still needed.
                    if (unit.idx != currentUnit)
                    {
                        if (unit.enabled)
                        {
                            // Example: units 0 and 1 both use outdoor unit 2, and unit 0 moves to
                            // 3. Outdoor 2 keeps its signals because unit 1 still uses it.
                            if (unit.outdoorUnit == oldOUIndex)
                            {
                                cleanOldOUIfNeeded = false;
                            }
                            if (unit.outdoorUnit == newOUIndex)
                            {
                                createNewOUIfNeeded = false;
                            }
                        }
                    }
                }
            }

            // When the old and new outdoor unit are the same and no other enabled unit uses it,
            // the block is removed here and created again below.
            if (cleanOldOUIfNeeded)
            {
                // Outdoor objects are those with unitID -1 and a matching ouID on this line.
                List<PAObject> ouObjectsToRemove = mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == -1 && x.ouID == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                // Deleted from the highest configID down, for the same reason as in
                // InitializePALine.
                foreach (PAObject removableObject in ouObjectsToRemove)
                {
                    this.DeleteObject(removableObject.configID);
                }
            }

            if (createNewOUIfNeeded)
            {
                // The insert position comes from the external object, given unit -1, the new
                // outdoor index and the line.
                int position = mExternal.GetIdToInsert(-1, newOUIndex, lineIdx);
                CreateOUSignals(lineIdx, newOUIndex, position);
            }

        }

        /// <summary>
        /// Inserts the outdoor unit signals at configIDOffset and returns the position after them.
        /// Example: offset 10 without PAC units adds 7 signals and returns 17.
        /// </summary>
        public int CreateOUSignals(int lineIdx, int ouIndex, int configIDOffset)
        {
            // All units on this outdoor unit count for the PAC check, whether they are enabled or
            // not.
            List<PAUnit> thisOUUnits = mExternal._linesList[lineIdx].unitsList.Where(x => x.outdoorUnit == ouIndex).ToList();
            bool containsPACUnit = false;
            if (thisOUUnits.Exists(o => (o.type == PAUnitType.PAC)))
            {
                containsPACUnit = true;
            }

            // With any PAC unit on this outdoor unit, compressor times 2 and 3 are left out, so 5
            // signals are added instead of 7. CreateThisOUSignals must add exactly this many.
            int signalsToAdd = containsPACUnit ? 5 : 7;  //Number of signals that will be added

            // Existing objects at or after the offset are shifted by the count first, so the new
            // objects can take the freed configIDs.
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            // Both sides are shifted by the same count and from the same point, so the pairing by
            // configID still holds after the insert.
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            CreateThisOUSignals(lineIdx, ouIndex, configIDOffset, containsPACUnit);

            // The lists are re-sorted because the new objects were appended at the end with
            // configIDs in the middle.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._paObjects = mExternal._paObjects.OrderBy(x => x.configID).ToList();
            return configIDOffset + signalsToAdd;
        }

        //Used internally, internal & external comms must be disabled to call
        private void CreateThisOUSignals(int lineIdx, int ouIndex, int position, bool containsPACUnit)
        {
            int index;
            // -1 appends at the end of the list instead of inserting.
            if (position == -1)
            {
                index = mInternal._knxObjects.Count;
            }
            else
            {
                index = position;
            }
            // Outdoor objects are status, enabled and virtual but not general, so their rows get
            // the virtual back color. updateGA is 0 for all of them.
            CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_COMMERROR, index++, true, true, 0, true, false);
            CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_DEMANDLIMIT, index++, true, true, 0, true, false);
            CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_HIGHPRESSURE, index++, true, true, 0, true, false);
            CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_LOWPRESSURE, index++, true, true, 0, true, false);
            CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_WORKINGTIME1, index++, true, true, 0, true, false);
            // This condition must match the 5 or 7 count in CreateOUSignals, or the shifted ids
            // and the created ids fall out of step.
            if (!containsPACUnit)
            {
                CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_WORKINGTIME2, index++, true, true, 0, true, false);
                CreateKNXPAObject(lineIdx, -1, ouIndex, SIG_KNX_PA_OU_S_WORKINGTIME3, index++, true, true, 0, true, false);
            }

            // The index restarts at the same position for the PA side, so each PA object gets the
            // configID of its KNX twin.
            if (position == -1)
            {
                index = mExternal._paObjects.Count;
            }
            else
            {
                index = position;
            }
            // The external side repeats the same signal order. The two lists must line up by
            // configID object for object.
            mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 4, SIG_KNX_PA_OU_S_COMMERROR);
            mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 0, SIG_KNX_PA_OU_S_DEMANDLIMIT);
            // Only the two pressure objects pass the two extra trailing arguments to
            // CreatePAObject.
            mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 1, SIG_KNX_PA_OU_S_HIGHPRESSURE, 20, true);
            mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 2, SIG_KNX_PA_OU_S_LOWPRESSURE, 20, true);
            mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 3, SIG_KNX_PA_OU_S_WORKINGTIME1);
            // The PA side leaves out the same two objects for a PAC unit as the KNX side did
            // above.
            if (!containsPACUnit)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 5, SIG_KNX_PA_OU_S_WORKINGTIME2);
                mExternal.CreatePAObject(index, index++, lineIdx, -1, ouIndex, true, true, true, 6, SIG_KNX_PA_OU_S_WORKINGTIME3);
            }
        }

        /// <summary>
        /// Stores the unit without regenerating signals. An unchanged unit does not mark the
        /// project as modified.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            // Args[0] and Args[1] must be boxed ints, or the unboxing casts throw.
            MyEventArgs param = (MyEventArgs)e;
            PAUnit newUnit = (PAUnit)sender;
            int lineIdx = (int)param.Args[0];
            int unitIdx = (int)param.Args[1];

            if (JalvirixPA.PAUnitsEqual(newUnit, mExternal._linesList[lineIdx].unitsList[unitIdx]))
            {
                return;
            }
            // Only the unit entry is replaced. The object lists are left as they are, so the rows
            // still reflect the old unit settings until a rebuild.
            mExternal._linesList[lineIdx].unitsList[unitIdx] = newUnit;

            UpdateNeedSave("", e);
        }


        private void UpdateOccupancyConfig(object sender, EventArgs e)
        {
            // A new config object is built from the sender and stored. The save event follows even
            // if the settings did not change.
            mExternal.occupConfig = new PAOccupancyConfig((PAOccupancyConfig)sender);

            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Changing the temperature mode changes DPTs and value texts, so all signals are rebuilt.
        /// User addresses and flags are then copied back from a snapshot taken before.
        /// </summary>
        private void UpdateTemperatureMode(object sender, EventArgs e)
        {
            // The mode is stored before the rebuild, so GetDPTString, GetAllowedValues and the PA
            // side already see the new mode.
            mExternal.temperatureMode = (PATemperatureMode)sender;

            // ToList takes a shallow snapshot; InitializeSignals replaces the objects in the live
            // lists, so the snapshot keeps the old ones.
            List<KnxComObject> tmpKNXobjects = mInternal._knxObjects.ToList();
            List<PAObject> tmpPAobjects = mExternal._paObjects.ToList();
            // The current line list is passed as the sender. InitializePALines reads only the
            // sender, not the EventArgs.
            InitializeSignals(mExternal._linesList, new EventArgs());
            RestoreUserConfig(tmpKNXobjects, tmpPAobjects);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Global signals are rebuilt before the lines. The sender must be a List&lt;PALine&gt;, or
        /// the cast in InitializePALines throws.
        /// </summary>
        private void InitializeSignals(object sender, EventArgs e)
        {
            // Initializes global signals
            InitializeGlobalSignals();

            // Initializes PA Lines signals
            InitializePALines(sender, e);
        }

        // Initialices PA lines
        private void InitializePALines(object sender, EventArgs e)
        {
            // Works on a copy of the line list so the caller's list is not replaced. Each line is
            // then rebuilt in turn.
            List<PALine> newList = (List<PALine>)sender;
            mExternal._linesList = newList.ToList();
            for (int i = 0; i < newList.Count; i++)
            {
                PALine line = newList[i];
                line.unitsList = newList[i].unitsList.ToList();
                mExternal._linesList[i] = line;
                // InitializePALine takes the slot from the line's idx, not from i, so each line's
                // idx should equal its position.
                this.InitializePALine(mExternal._linesList[i], new MyEventArgs(i));
            }
        }

        // Initialices global signals
        private void InitializeGlobalSignals()
        {
            // Global signals are deleted and recreated under the mutex, with both object counts
            // refreshed before release.
            updateSignalsMutex.WaitOne();
            this.DeleteGlobalSignals();
            this.CreateGlobalSignals();
            // Counts are refreshed while the mutex is still held, so the next grid fill reads
            // counts that match the lists.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;
            updateSignalsMutex.ReleaseMutex();

            // The save and grid events follow after the release, each with a new EventArgs.
            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        // Delete all global signals from tables
        private void DeleteGlobalSignals()
        {
            // Delete old unit's objects (global object has lineIdx -1, so can't use that value for searching)
            List<PAObject> objectsToRemove = mExternal._paObjects.Where(x => x.lineIdx == -1 && x.unitID == -1 && x.ouID == -1).ToList().OrderByDescending(x => x.configID).ToList();
            // Deleted from the highest configID down, as in the line and unit paths, because
            // DeleteObject renumbers later rows.
            foreach (PAObject removableObject in objectsToRemove)
            {
                this.DeleteObject(removableObject.configID);
            }
        }

        //Used internally, internal & external comms must be disabled to call
        public void CreateGlobalSignals()
        {
            // Creates global signals
            int position = mExternal.GetIdToInsert(-1, -1, -1);
            // Must match the number of objects CreateGlobalSignalsWithParams adds, or the shifted
            // configIDs and the inserted ones will not line up.
            int signalsToAdd = GetSignalsToAddGlobal(mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig);
            // Both sides are shifted by the same count from the same point before the global
            // objects are created.
            mInternal.IncrementIdxConfig(position - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(position - 1, signalsToAdd);
            CreateGlobalSignalsWithParams(position, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig);

            // Re-sorted because the new objects were appended with ids inside the range already in
            // use.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._paObjects = mExternal._paObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates the global command objects in a fixed order. The global set holds only control
        /// objects, so no status flags are set.
        /// </summary>
        private void CreateGlobalSignalsWithParams(int position, OperatingMode opModeConfig, FanSpeed fanSpeedConfig, VanePosition vanePosConfig)
        {
            int index;
            if (position == -1)
            {
                index = mInternal._knxObjects.Count;
            }
            else
            {
                index = position;
            }

            // Global objects are control objects that are enabled, virtual and general. IsGeneral
            // decides their back color in the grid.
            CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_ONOFF, index++, false, true, 0, true, true);
            // At most one operating mode object is added, chosen by the base DPT. Any other DPT
            // value adds none.
            if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_1xx)
            {
                // Only the HVAC and legacy variants pass a conversion id, 0 and 1. The 1-byte
                // variant passes none and keeps the default -1.
                CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_OPMODE_HVAC, index++, false, true, 0, true, true, 0);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_OPMODE_1BYTE, index++, false, true, 0, true, true);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_OPMODE_LEGACY, index++, false, true, 0, true, true, 1);
            }
            // Fan speed, fan auto, vanes and swing pass conversion ids 2 to 5, in that order.
            CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_FANSPEED, index++, false, true, 0, true, true, 2);

            if(fanSpeedConfig.AutoEnabled)
            {
                CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_FANSPEED_AUTO, index++, false, true, 0, true, true, 3);
            }

            CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_VANEPOS, index++, false, true, 0, true, true, 4);

            if (vanePosConfig.AutoEnabled)
            {
                CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_VANEPOS_SWING, index++, false, true, 0, true, true, 5);
            }

            CreateKNXPAObject(-1, -1, -1, SIG_KNX_PA_ALL_C_SETPOINT, index++, false, true, 0, true, true);

            // The index restarts at the same position, so the PA globals line up with the KNX
            // globals by configID.
            if (position == -1)
            {
                index = mExternal._paObjects.Count;
            }
            else
            {
                index = position;
            }

            // PA globals use -1 for line, unit and outdoor unit. DeleteGlobalSignals finds them
            // again by this exact combination.
            mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 0, SIG_KNX_PA_ALL_C_ONOFF);

            // The PA side must follow the same option branches as the KNX side above, or the
            // configIDs of the two sides drift apart.
            if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_1xx)
            {
                mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 1, SIG_KNX_PA_ALL_C_OPMODE_HVAC);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 1, SIG_KNX_PA_ALL_C_OPMODE_1BYTE);
            }
            else if (opModeConfig.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 1, SIG_KNX_PA_ALL_C_OPMODE_LEGACY);
            }
            // Fan speed and its auto command pass the same number here, and the two vane objects
            // further down do as well.
            mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 2, SIG_KNX_PA_ALL_C_FANSPEED);

            if (fanSpeedConfig.AutoEnabled)
            {
                mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 2, SIG_KNX_PA_ALL_C_FANSPEED_AUTO);
            }

            mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 3, SIG_KNX_PA_ALL_C_VANEPOS);

            if (vanePosConfig.AutoEnabled)
            {
                mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 3, SIG_KNX_PA_ALL_C_VANEPOS_SWING);
            }

            mExternal.CreatePAObject(index, index++, -1, -1, -1, true, true, false, 4, SIG_KNX_PA_ALL_C_SETPOINT);
        }
        #endregion

        /// <summary>
        /// Returns "0" when every enabled object passes; otherwise it returns the first error text,
        /// and the callee sets firstError.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Only enabled KNX objects are checked, in list order, and the first object that fails
            // ends the loop.
            List<KnxComObject> _knxObjectsChecked = mInternal._knxObjects.Where(x => x.Enabled).ToList();
            for (int i = 0; i < _knxObjectsChecked.Count; i++)
            {
                //Check if any fields its well configured
                string error = mInternal.CheckProjectObjects(_knxObjectsChecked[i], ref firstError);
                // "0" is the success marker returned by CheckProjectObjects. Any other text is
                // returned as the error message.
                if (error != "0")
                {
                    return error;
                }
            }

            return "0";
        }

        /// <summary>
        /// Temporarily fills the enabled lists to count addresses and associations. Both lists are
        /// cleared again on success but stay filled when a limit fails.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            //Populate enabledObjects lists
            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledPAObjects = new List<PAObject>();
            // Unlike PreXBLActions, only the KNX Enabled flag is tested here, so objects of a
            // disabled line or unit still count toward the limits.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled)
                {
                    KnxComObject internalObject = new KnxComObject(mInternal._knxObjects[i]);
                    internalObject.ExternalID = (Int16)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(internalObject);

                    // The PA object is added as it is, without a new externalID.
                    mExternal._enabledPAObjects.Add(mExternal._paObjects[i]);
                }
            }

            //1 - check max group addresses
            mInternal.MountGroupAddressesObject();
            // -1 means no limit. Example: with license 16, 1501 group addresses fail.
            if (mInternal.maxGAddress != -1 && mInternal._groupAddresses.Count > mInternal.maxGAddress)
            {
                // The message ends with the limit. Example: license 16 gives 1500.
                errorMessage = Properties.Resources.error_maxGA + mInternal.maxGAddress.ToString();
                return false;
            }

            //2 - check max associations
            mInternal.MountAssociationsObject();
            // Example: license 64 allows 12000 associations, so 12001 fails.
            if (mInternal.maxAssociations != -1 && mInternal._associations.Count > mInternal.maxAssociations)
            {
                errorMessage = Properties.Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                return false;
            }

            //3 - check max objects
            if (mInternal.maxObjects != -1)
            {
                // Example: license 16 with 1501 enabled objects fails here, even when the address
                // and association checks passed.
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects)
                {
                    errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }
            mExternal._enabledPAObjects.Clear();
            mInternal._enabledKnxObjects.Clear();
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// A console line starting with "0" belongs to the internal side; any other line is parsed
        /// as external. On a parse error, id and value are both set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                // An empty line does not start with "0" and goes to the external side. A null line
                // throws inside the try and ends with id and value -1.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(String.Format("Error Parsing console COV. Error: {0}", ex.Message), 0);
                id = -1;
                value = -1;
            }
        }

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string updateValueLine = "";
            try
            {
                // Column 1 is treated as the internal side; every other column goes to the
                // external side.
                if (columnIndex == 1) // internal protocol
                {
                    // rowIndex is passed only to the internal side. The external call gets just
                    // the value and the id.
                    updateValueLine = mInternal.CreateInternalUpdateValueLine(value, id, rowIndex); //Value only used on actions
                }
                else
                {
                    updateValueLine = mExternal.CreateExternalUpdateValueLine(value, id); //Value only used on actions
                }
                return updateValueLine;
            }

            catch (Exception ee)
            {
                // Any failure is logged, and an empty line is returned instead of an exception.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ee.Message, 0);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string askValueLine;
                if (columnIndex == 1)
                {
                    askValueLine = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    askValueLine = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return askValueLine;
            }
            catch (Exception ee)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ee.Message, 0);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                // Both lines are built inside one try, so a failure on either side returns two
                // empty strings.
                return new string[] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
            }
            catch (Exception ee)
            {
                string[] aux = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ee.Message, 0);
                return aux;
            }
        }



        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots both lists so a failing import row can restore the table as it was.
            mInternal._knxObjectsForRestore = new List<KnxComObject>();
            // ToList makes a new list object, so clearing or adding to _knxObjects below does not
            // change the snapshot.
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();

            mExternal._paObjectsForRestore = new List<PAObject>();
            mExternal._paObjectsForRestore = mExternal._paObjects.ToList();

            int currentRow = -1;
            try
            {
                // With addSignals the imported rows are appended after the existing objects.
                // Otherwise both tables are emptied first and rebuilt from the sheet.
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentRow = i;

                        bool createdByUser = false;
                        // A "-" in the external unit column marks a row as created by the user.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            createdByUser = true;
                        }
                        // New ids continue from the current object count, so appended rows follow
                        // the existing ones.
                        KnxComObject knxObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, createdByUser);
                        mInternal._knxObjects.Add(knxObj);
                        mInternal.objectsCount++;

                        // The external half of a sheet row starts at columnsCount, the first
                        // column after the internal ones.
                        PAObject paObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, createdByUser);
                        mExternal._paObjects.Add(paObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._knxObjects.Clear();
                    mExternal._paObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentRow = i;

                        bool createdByUser = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            createdByUser = true;
                        }
                        KnxComObject knxObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, createdByUser);
                        mInternal._knxObjects.Add(knxObj);
                        mInternal.objectsCount++;

                        PAObject paObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, createdByUser);
                        mExternal._paObjects.Add(paObj);
                        mExternal.objectsCount++;
                    }
                }
                // Counts are taken from the list lengths again after either branch, so they match
                // even if the per-row increments drifted.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._paObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._paObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // currentRow stays -1 when the failure happens before any row is read.
                if (currentRow == -1)
                {
                    // The first open form is used as the owner of the message box.
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + currentRow.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // The snapshots replace the live lists, so rows added before the failure are
                // discarded and the counts are reset to match.
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._paObjects = mExternal._paObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._paObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._paObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks the internal half first and stops there on ERROR. Otherwise it returns the first
        /// later result that is worse than the one before.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation worstErrorLevel = RowValidation.OK;

            DataGridViewRow newRow = new DataGridViewRow();
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[j].Clone();
                cell.Value = row.Cells[j].Value;
                newRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            // errorMessage holds the internal result and is kept unless a worse external result
            // replaces it.
            worstErrorLevel = mInternal.CheckThisExcelRow(newRow, out errorMessage);
            if (worstErrorLevel != RowValidation.ERROR)
            {
                newRow = new DataGridViewRow();
                for (int j = mInternal.GetInternalCols().Count; j < (mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count); j++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[j].Clone();
                    cell.Value = row.Cells[j].Value;
                    newRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }

                RowValidation tmpErrorLevel = mExternal.CheckThisExcelRow(newRow, out string auxErrorMessage);
                // RowValidation values are compared as numbers, so the order of the enum members
                // decides which result counts as worse.
                if (tmpErrorLevel > worstErrorLevel)
                {
                    errorMessage = auxErrorMessage;
                    return tmpErrorLevel;
                }

                // The conversion check runs with null as its second argument.
                RowValidation tmpConvRowError = CheckConversionRowIntegrity(row, null);
                // The conversion result is compared with the external result, and no message is
                // returned with it.
                if (tmpConvRowError > tmpErrorLevel)
                {
                    return tmpConvRowError;
                }
            }
            return worstErrorLevel;
        }
        #endregion

        #region "Events from internal/external forms"

        #region "Internal events"
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            // The sender must be a Control. Its Name picks the setting to update, and any other
            // name changes nothing.
            Control _control = (Control)sender;
            bool needUpdate = false;
            string name = _control.Name;
            switch (name)
            {
                // The physical address is stored even when unchanged; only a real change marks the
                // project as modified.
                case "tb_physicalAddress":
                    // The text is turned into the stored integer form before it is compared with
                    // the current address.
                    int aux = JalvirixKnx.ConvertStringToPhysicalKNXAddress(_control.Text);
                    if (mInternal.physicalAddress != aux)
                    {
                        needUpdate = true;
                    }
                    mInternal.physicalAddress = aux;
                    break;
                case "cb_useExtAddresses":
                    CheckBox _checkbox = (CheckBox)_control;
                    if (mInternal.useExtendedAddresses != _checkbox.Checked)
                    {
                        needUpdate = true;
                    }
                    mInternal.useExtendedAddresses = _checkbox.Checked;
                    break;
            }
            if (needUpdate)
            {
                UpdateNeedSave(sender, e);
            }
        }
        #endregion

        #region "External events"
        //External fast mode
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            // Args must hold the line index, the unit index and two booleans, in that order, or
            // the unboxing casts throw.
            MyEventArgs param = (MyEventArgs)e;
            PAUnit newUnit = new PAUnit((PAUnit)sender);
            int lineIdx = (int)param.Args[0];
            int unitIdx = (int)param.Args[1];
            bool notifyDGVUpdate = (bool)param.Args[2];
            bool needSaveStatus = (bool)param.Args[3];
            // Old outdoor unit and enabled state are read before the unit is replaced, because the
            // update below needs both the old and the new values.
            int oldOUIndex = mExternal._linesList[lineIdx].unitsList[unitIdx].outdoorUnit;
            int newOUIndex = newUnit.outdoorUnit;
            bool oldEnabled = mExternal._linesList[lineIdx].unitsList[unitIdx].enabled;
            bool newEnabled = newUnit.enabled;
            // The comparison uses the new unit against the stored one, before the stored one is
            // replaced.
            if (JalvirixPA.PAUnitsEqual(newUnit, mExternal._linesList[lineIdx].unitsList[unitIdx]))
            {
                // An unchanged unit still refreshes the grid when the caller asked for both
                // notifications.
                if (notifyDGVUpdate && needSaveStatus)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }
            // The new unit is stored before the signal decisions, so the enabled checks below read
            // the new state.
            mExternal._linesList[lineIdx].unitsList[unitIdx] = newUnit;

            // If unit or its line is disabled, delete signals
            if (!mExternal._linesList[lineIdx].enabled || !mExternal._linesList[lineIdx].unitsList[unitIdx].enabled)
            {
                // The unit's signals are removed first, then its outdoor unit is checked. With the
                // unit disabled, UpdateOUSignals does not create a new outdoor block.
                DeleteUnitSignals(lineIdx, mExternal._linesList[lineIdx].unitsList[unitIdx]);
                UpdateOUSignals(lineIdx, oldOUIndex, newOUIndex, unitIdx);
            }
            else if (newEnabled && !oldEnabled)
            {
                // The outdoor signals are set up before the unit's own signals are inserted.
                UpdateOUSignals(lineIdx, oldOUIndex, newOUIndex, unitIdx);
                CreateUnitSignals(lineIdx, mExternal._linesList[lineIdx].unitsList[unitIdx]);
            }

            // A unit that stays enabled goes through neither branch and keeps its current signals.
            // The counts are refreshed in every case.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;

            // needSaveStatus is read only on the unchanged path above. Here one flag decides both
            // events.
            if (notifyDGVUpdate)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }
        }

        //External tab units and add/remove units on Main line
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs param = (MyEventArgs)e;
            PAUnit newUnit = (PAUnit)sender;
            int lineIdx = (int)param.Args[0];
            int unitIdx = (int)param.Args[1];
            // Args[2] controls only the grid refresh. Once a rebuild happens, the save event is
            // raised anyway.
            bool notifyDGVUpdate = (bool)param.Args[2];

            int oldOUIndex = mExternal._linesList[lineIdx].unitsList[unitIdx].outdoorUnit;
            int newOUIndex = newUnit.outdoorUnit;

            if (JalvirixPA.PAUnitsEqual(newUnit, mExternal._linesList[lineIdx].unitsList[unitIdx]))
            {
                return;
            }
            mExternal._linesList[lineIdx].unitsList[unitIdx] = newUnit;

            // A disabled unit is stored but its existing signals are left untouched here.
            if (newUnit.enabled == false)
            {
                return;
            }

            // Rebuilds the unit completely: delete, reconcile outdoor units, recreate.
            DeleteUnitSignals(lineIdx, mExternal._linesList[lineIdx].unitsList[unitIdx]);
            UpdateOUSignals(lineIdx, oldOUIndex, newOUIndex, unitIdx);
            // CreateUnitSignals reads the stored unit, which now holds the new type and outdoor
            // unit, so the counts and objects follow the new settings.
            CreateUnitSignals(lineIdx, mExternal._linesList[lineIdx].unitsList[unitIdx]);

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;

            if (notifyDGVUpdate)
            {
                UpdateSignalsGridView("", e);
            }
            UpdateNeedSave("", e);
        }

        //External fast mode
        private void ModifyLineNoUpdate(object sender, EventArgs e)
        {
            // The line is stored without rebuilding its signals, so rows of a line disabled here
            // stay until a later rebuild.
            PALine newLine = new PALine((PALine)sender);
            mExternal._linesList[newLine.idx] = newLine;

            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Removes every PA object of this line whose unitID equals the unit's idx, together with
        /// the paired KNX object. Removal goes from the highest configID down.
        /// </summary>
        private void DeleteUnitSignals(int lineIdx, PAUnit unit)
        {
            // Delete old unit's objects
            List<PAObject> objectsToRemove = mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (PAObject removableObject in objectsToRemove)
            {
                this.DeleteObject(removableObject.configID);
            }
        }

        /// <summary>
        /// Inserts the unit's signals at the position the external side reports for this unit. It
        /// shifts later objects, creates the new ones, then re-sorts both lists.
        /// </summary>
        public void CreateUnitSignals(int lineIdx, PAUnit unit)
        {
            // Creates unit's signals
            int position = mExternal.GetIdToInsert(unit.idx, -1, lineIdx);
            // Must equal the number of objects CreateSignalsWithParams creates for the same
            // options and unit type.
            int signalsToAdd = GetSignalsToAdd(unit, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig, mInternal.tempSensorConfig);
            // Both sides are shifted by the same count from the same point, so the next call can
            // place the new objects in the freed ids.
            mInternal.IncrementIdxConfig(position - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(position - 1, signalsToAdd);
            CreateSignalsWithParams(lineIdx, unit, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig, mInternal.tempSensorConfig, position);

            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._paObjects = mExternal._paObjects.OrderBy(x => x.configID).ToList();
        }

        //Used internally, internal & external comms must be disabled to call
        private void CreateSignalsWithParams(int lineIdx, PAUnit unit, OperatingMode opMode, FanSpeed fanSpeed, VanePosition vanePosition, KnxTempSensor knxTempSensor, int configID = -1)
        {
            int index;
            if (configID == -1)
            {
                index = mInternal._knxObjects.Count;
            }
            else
            {
                index = configID;
            }
            // unitIdx is the unit's idx, the same value that DeleteUnitSignals later compares with
            // unitID.
            int unitIdx = unit.idx;

            // Unit objects pass false for both virtual and general, unlike outdoor and global
            // objects, so their rows do not get those back colors.
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_C_ONOFF, index++, false, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_S_ONOFF, index++, true, true, 0, false, false);

            // The trailing number on control objects is passed as conversion ID; status objects
            // leave it at the default -1.
            if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_1xx)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_OPMODE_HVAC, index++, false, true, 0, false, false, 0);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_OPMODE_HVAC, index++, true, true, 0, false, false);
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_OPMODE_1BYTE, index++, false, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_OPMODE_1BYTE, index++, true, true, 0, false, false);
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_OPMODE_LEGACY, index++, false, true, 0, false, false, 1);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_OPMODE_LEGACY, index++, true, true, 0, false, false);
            }

            // These options add objects on top of the base DPT pair instead of replacing it.
            if (opMode.Dpt1100Enabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_COOLHEAT, index++, false, true, 0, false, false, 7);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_COOLHEAT, index++, true, true, 0, false, false);
            }

            if (opMode.Dpt5001Enabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODEON_HEAT, index++, false, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODEON_COOL, index++, false, true, 0, false, false);
            }

            // With both bit options, control and status objects alternate. With only one option,
            // just that side is created, and the status side also gets auto-heat and auto-cool.
            if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_AUTO, index++, false, true, 0, false, false, 8);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_AUTO, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_AUTOHEAT, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_AUTOCOOL, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_HEAT, index++, false, true, 0, false, false, 5);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_HEAT, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_COOL, index++, false, true, 0, false, false, 11);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_COOL, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_FAN, index++, false, true, 0, false, false, 12);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_FAN, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_DRY, index++, false, true, 0, false, false, 13);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_DRY, index++, true, true, 0, false, false);
            }
            else if (opMode.BitControlEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_AUTO, index++, false, true, 0, false, false, 8);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_HEAT, index++, false, true, 0, false, false, 5);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_COOL, index++, false, true, 0, false, false, 11);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_FAN, index++, false, true, 0, false, false, 12);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_MODE_DRY, index++, false, true, 0, false, false, 13);
            }
            else if (opMode.BitStatusEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_AUTO, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_AUTOHEAT, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_AUTOCOOL, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_HEAT, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_COOL, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_FAN, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_MODE_DRY, index++, true, true, 0, false, false);
            }

            // The enum and scaling checks are separate ifs. DptValue holds a single value, so at
            // most one of them adds objects.
            if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_ENUM, index++, false, true, 0, false, false, 2);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_ENUM, index++, true, true, 0, false, false);
            }

            if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_SCALE, index++, false, true, 0, false, false, 15);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_SCALE, index++, true, true, 0, false, false);
            }

            if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_LOW, index++, false, true, 0, false, false, 5);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_LOW, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_MED, index++, false, true, 0, false, false, 12);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_MED, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_HIGH, index++, false, true, 0, false, false, 9);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_HIGH, index++, true, true, 0, false, false);
            }
            else if (fanSpeed.BitControlEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_LOW, index++, false, true, 0, false, false, 5);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_MED, index++, false, true, 0, false, false, 12);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_HIGH, index++, false, true, 0, false, false, 9);
            }
            else if (fanSpeed.BitStatusEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_LOW, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_MED, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_HIGH, index++, true, true, 0, false, false);
            }

            if (fanSpeed.AutoEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FANSPEED_MANAUTO, index++, false, true, 0, false, false, 3);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FANSPEED_MANAUTO, index++, true, true, 0, false, false);
            }

            // The vane DPT choice adds at most one pair, enumerated or scaling.
            if (vanePosition.DptValue == DptVanePosition.DPT_VALUE1)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_ENUM, index++, false, true, 0, false, false, 4);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_ENUM, index++, true, true, 0, false, false);
            }
            else if (vanePosition.DptValue == DptVanePosition.DPT_5001)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_SCALING, index++, false, true, 0, false, false, 17);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_SCALING, index++, true, true, 0, false, false);
            }

            if (vanePosition.BitControlEnabled && vanePosition.BitStatusEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS1, index++, false, true, 0, false, false, 13);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS1, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS2, index++, false, true, 0, false, false, 12);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS2, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS3, index++, false, true, 0, false, false, 11);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS3, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS4, index++, false, true, 0, false, false, 9);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS4, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS5, index++, false, true, 0, false, false, 10);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS5, index++, true, true, 0, false, false);
            }
            else if (vanePosition.BitControlEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS1, index++, false, true, 0, false, false, 13);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS2, index++, false, true, 0, false, false, 12);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS3, index++, false, true, 0, false, false, 11);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS4, index++, false, true, 0, false, false, 9);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_POS5, index++, false, true, 0, false, false, 10);
            }
            else if (vanePosition.BitStatusEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS1, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS2, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS3, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS4, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_POS5, index++, true, true, 0, false, false);
            }

            // The stop and swing pairs are added together when the vane auto option is on.
            // GetSignalsToAdd counts them as four.
            if (vanePosition.AutoEnabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_STOP, index++, false, true, 0, false, false, 3);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_STOP, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_VANES_SWING, index++, false, true, 0, false, false, 5);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_VANES_SWING, index++, true, true, 0, false, false);
            }

            // Setpoint, AC temperature and wired remote-controller objects are added for every
            // unit, whatever the options.
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_SETPOINT, index++, false, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_SETPOINT, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_AC_TEMP, index++, true, true, 0, false, false);
            if (knxTempSensor.Enabled)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_KNX_TEMP, index++, false, true, 0, false, false);
            }
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_WIRED_RC, index++, false, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_WIRED_RC, index++, true, true, 0, false, false);

            //If unit is FCU, add these objects too
            if (unit.type != PAUnitType.PAC)
            {
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL, index++, false, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_DISCH_SETPOINT_COOL, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_DISCH_SETPOINT_HEAT, index++, false, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_DISCH_SETPOINT_HEAT, index++, true, true, 0, false, false);
                CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_DISCH_CURRTEMP, index++, true, true, 0, false, false);
            }

            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_EXCHG_TEMP, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_ERROR_UNIT, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_ERROR_CODE, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_FILTER_SIGN, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_FILTER_RESET, index++, false, true, 0, false, false);
            // The error, filter, communication and remote-disable objects are added for every unit
            // type.
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_COMM_STATUS, index++, true, true, 0, false, false);

            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_RC_ONOFF_DISABLED, index++, false, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_RC_ONOFF_DISABLED, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_RC_MODE_DISABLED, index++, false, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_RC_MODE_DISABLED, index++, true, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_C_RC_SETPOINT_DISABLED, index++, false, true, 0, false, false);
            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_RC_SETPOINT_DISABLED, index++, true, true, 0, false, false);

            CreateKNXPAObject(lineIdx, unitIdx, -1, SIG_KNX_PA_IU_S_TYPE, index++, true, true, 0, false, false);


            // The external side restarts at the same position, so each external object gets the
            // same configID as its internal twin.
            if (configID == -1)
            {
                index = mExternal._paObjects.Count;
            }
            else
            {
                index = configID;
            }

            // The PA objects must follow the KNX branches above in the same order. Any difference
            // shifts the pairing for every later object of this unit.
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 0, SIG_KNX_PA_C_ONOFF);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 0, SIG_KNX_PA_S_ONOFF);

            if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_1xx)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_OPMODE_HVAC);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_OPMODE_HVAC, 0, true);
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_OPMODE_1BYTE);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_OPMODE_1BYTE);
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_OPMODE_LEGACY);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_OPMODE_LEGACY, 6, true);
            }

            if (opMode.Dpt1100Enabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_COOLHEAT);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_COOLHEAT, 7, true);
            }

            if (opMode.Dpt5001Enabled)
            {
                // The mode-on heat and cool objects pass 32 and 33 in the position where the other
                // operation-mode objects pass 1.
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 32, SIG_KNX_PA_IU_C_MODEON_HEAT);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 33, SIG_KNX_PA_IU_C_MODEON_COOL);
            }

            if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_AUTO);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_AUTO, 8, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_AUTOHEAT, 9, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_AUTOCOOL, 10, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_HEAT);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_HEAT, 5, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_COOL);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_COOL, 11, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_FAN);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_FAN, 12, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_DRY);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_DRY, 13, true);
            }
            else if (opMode.BitControlEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_AUTO);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_HEAT);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_COOL);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_FAN);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 1, SIG_KNX_PA_IU_C_MODE_DRY);
            }
            else if (opMode.BitStatusEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_AUTO, 8, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_AUTOHEAT, 9, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_AUTOCOOL, 10, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_HEAT, 5, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_COOL, 11, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_FAN, 12, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 1, SIG_KNX_PA_IU_S_MODE_DRY, 13, true);
            }

            if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_ENUM);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_ENUM, 14, true);
            }

            if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_SCALE);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_SCALE, 16, true);
            }

            if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_LOW);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_LOW, 5, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS, 13, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_MED);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_MED, 12, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS, 11, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_HIGH);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_HIGH, 9, true);
            }
            else if (fanSpeed.BitControlEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_LOW);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_MED);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_HIGH);
            }
            else if (fanSpeed.BitStatusEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_LOW, 5, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS, 13, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_MED, 12, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS, 11, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_HIGH, 9, true);
            }

            if (fanSpeed.AutoEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 3, SIG_KNX_PA_IU_C_FANSPEED_MANAUTO);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 3, SIG_KNX_PA_IU_S_FANSPEED_MANAUTO, 3, true);
            }

            if (vanePosition.DptValue == DptVanePosition.DPT_VALUE1)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_ENUM);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_ENUM, 4, true);
            }
            else if (vanePosition.DptValue == DptVanePosition.DPT_5001)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_SCALING);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_SCALING, 18, true);
            }

            if (vanePosition.BitControlEnabled && vanePosition.BitStatusEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS1);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS1, 13, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS2);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS2, 12, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS3);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS3, 11, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS4);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS4, 9, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS5);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS5, 10, true);
            }
            else if (vanePosition.BitControlEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS1);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS2);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS3);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS4);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_POS5);
            }
            else if (vanePosition.BitStatusEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS1, 13, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS2, 12, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS3, 11, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS4, 9, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_POS5, 10, true);
            }

            if (vanePosition.AutoEnabled)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_STOP);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_STOP, 3, true);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 4, SIG_KNX_PA_IU_C_VANES_SWING);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 4, SIG_KNX_PA_IU_S_VANES_SWING, 5, true);
            }

            // The setpoint pair comes after the vane objects, matching the KNX order above.
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 2, SIG_KNX_PA_IU_C_SETPOINT);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 2, SIG_KNX_PA_IU_S_SETPOINT);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 5, SIG_KNX_PA_IU_S_AC_TEMP);
            if (knxTempSensor.Enabled)
            {
                // The KNX temperature object is created only when the sensor option is on, just
                // like its KNX twin.
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 28, SIG_KNX_PA_IU_C_KNX_TEMP);
            }
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 6, SIG_KNX_PA_IU_C_WIRED_RC);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 6, SIG_KNX_PA_IU_S_WIRED_RC);

            //If unit is FCU, add these objects too
            if (unit.type != PAUnitType.PAC)
            {
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 7, SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 7, SIG_KNX_PA_IU_S_DISCH_SETPOINT_COOL);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 8, SIG_KNX_PA_IU_C_DISCH_SETPOINT_HEAT);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 8, SIG_KNX_PA_IU_S_DISCH_SETPOINT_HEAT);
                mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 9, SIG_KNX_PA_IU_S_DISCH_CURRTEMP);
            }

            //Common status signals for both units
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 10, SIG_KNX_PA_IU_S_EXCHG_TEMP);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 19, SIG_KNX_PA_IU_S_ERROR_UNIT);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 19, SIG_KNX_PA_IU_S_ERROR_CODE);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 20, SIG_KNX_PA_IU_S_FILTER_SIGN);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 21, SIG_KNX_PA_IU_C_FILTER_RESET);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 26, SIG_KNX_PA_IU_S_COMM_STATUS);

            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 22, SIG_KNX_PA_IU_C_RC_ONOFF_DISABLED);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 22, SIG_KNX_PA_IU_S_RC_ONOFF_DISABLED);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 23, SIG_KNX_PA_IU_C_RC_MODE_DISABLED);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 23, SIG_KNX_PA_IU_S_RC_MODE_DISABLED);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, false, 24, SIG_KNX_PA_IU_C_RC_SETPOINT_DISABLED);
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 24, SIG_KNX_PA_IU_S_RC_SETPOINT_DISABLED);

            // The type status is the last PA object, matching the last KNX object of the unit.
            mExternal.CreatePAObject(index, index++, lineIdx, unitIdx, -1, false, true, true, 25, SIG_KNX_PA_IU_S_TYPE, 19, true);
        }

        /// <summary>
        /// Builds one KNX object from stored user data when present, falling back to defaults
        /// otherwise. The last two arguments are the conversion and its inversion.
        /// </summary>
        private void CreateKNXPAObject(int lineIdx, int unitIdx, int ouIndex, int signalIndex, int idxConfigOffset, bool isStatus, bool enabled, int updateGA, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // The enabled argument and the location key are handed to the store, and its answer
            // becomes the new object's active state.
            bool createViaDFrame = AddressesStorer.GetActiveFromUnit(enabled, signalIndex, unitIdx, ouIndex, lineIdx);
            string DPT = GetDPTString(unitIdx, ouIndex, signalIndex);
            // The name depends only on the location and the index, so outdoor and global objects
            // get their own texts.
            string name = GetSignalName(unitIdx, ouIndex, signalIndex, isStatus);
            string sendingGA = GetSendingGAFromPAUnit(unitIdx, signalIndex, ouIndex, lineIdx);
            string extraParams = AddressesStorer.GetAddressExtraFromUnit("", signalIndex, unitIdx, ouIndex, lineIdx);
            string allowedValues = GetAllowedValues(unitIdx, ouIndex, signalIndex);
            bool flagU, flagT, flagRI, flagW, flagR;
            // Stored user flags win over the defaults, by the same key as the stored address.
            SetFlagsFromPAUnit(isStatus, signalIndex, unitIdx, ouIndex, lineIdx, out flagU, out flagT, out flagRI, out flagW, out flagR);

            // idxConfigOffset fills both of the first two arguments. The values 3 and 0 are passed
            // unchanged for every object this class creates.
            mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset, DPT, name, flagU, flagT, flagRI, flagW, flagR, createViaDFrame, 3, 0, updateGA, sendingGA, extraParams, true, isVirtual, isGeneral, allowedValues, conversionID, conversionInverted);
        }

        /// <summary>
        /// A stored user address wins over the generated default.
        /// </summary>
        private string GetSendingGAFromPAUnit(int unitIndex, int signalIdx, int ouIndex, int lineIndex)
        {
            // The same four-part key as in StoreUserAddress is used, so only a value stored for
            // this exact signal and location is found.
            if (AddressesStorer.Contains(signalIdx, unitIndex, ouIndex, lineIndex))
            {
                return AddressesStorer.GetAddress(signalIdx, unitIndex, ouIndex, lineIndex);
            }
            else
            {
                return GetDefaultGAValue(lineIndex, unitIndex, ouIndex, signalIdx);
            }
        }

        /// <summary>
        /// Flags stored by the user are used when non-empty. Otherwise status objects get T and R,
        /// control objects get W, and U and RI stay off.
        /// </summary>
        private void SetFlagsFromPAUnit(bool isStatus, int signalIndex, int unitIndex, int ouIndex, int lineIndex, out bool u, out bool t, out bool ri, out bool w, out bool r)
        {
            // Stays null when the store has no entry, which selects the default flags below. A
            // stored empty string does the same.
            string flags = null;
            if (AddressesStorer.Contains(signalIndex, unitIndex, ouIndex, lineIndex))
            {
                flags = AddressesStorer.GetAddressFlags(signalIndex, unitIndex, ouIndex, lineIndex);
            }
            if (!String.IsNullOrEmpty(flags))
            {
                JalvirixKnx.GetFlagsFromString(flags, out u, out t, out ri, out w, out r);
            }
            else
            {
                u = false;
                t = isStatus;
                ri = false;
                w = !isStatus;
                r = isStatus;
            }
        }

        /// <summary>
        /// Display text only. Indoor units are checked first, then outdoor units, then global
        /// commands. An index outside the switch gives an empty string.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalIndex)
        {
            // A unit index other than -1 wins even when an outdoor index is also set.
            if (iuIndex != -1)
            { //IU
                switch (signalIndex)
                {
                    case SIG_KNX_PA_C_ONOFF:
                        return "0-Off,1-On";
                    case SIG_KNX_PA_S_ONOFF:
                        return "0-Off,1-On";
                    case SIG_KNX_PA_IU_C_OPMODE_HVAC:
                        return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case SIG_KNX_PA_IU_S_OPMODE_HVAC:
                        return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case SIG_KNX_PA_IU_C_OPMODE_1BYTE:
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";
                    case SIG_KNX_PA_IU_S_OPMODE_1BYTE:
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-AutoHeat, 6-AutoCool";
                    case SIG_KNX_PA_IU_C_OPMODE_LEGACY:
                        return "0-Cool, 1-Heat, 2-Fan, 3-Dry, 4-Auto";
                    case SIG_KNX_PA_IU_S_OPMODE_LEGACY:
                        return "0-Cool, 1-Heat, 2-Fan, 3-Dry, 4-Auto, 5-AutoHeat, 6-AutoCool";
                    case SIG_KNX_PA_IU_C_MODE_COOLHEAT:
                        return "0-Cool, 1-Heat";
                    case SIG_KNX_PA_IU_S_MODE_COOLHEAT:
                        return "0-Cool, 1-Heat";
                    case SIG_KNX_PA_IU_C_MODEON_HEAT:
                        return "0%-Off, 1%-100%-On+Heat";
                    case SIG_KNX_PA_IU_C_MODEON_COOL:
                        return "0%-Off, 1%-100%-On+Cool";
                    case SIG_KNX_PA_IU_C_MODE_AUTO:
                        return "1-Set auto mode";
                    case SIG_KNX_PA_IU_S_MODE_AUTO:
                        return "1-Auto mode active, 0-Auto mode not active";
                    case SIG_KNX_PA_IU_S_MODE_AUTOHEAT:
                        return "1-AutoHeat mode active, 0-AutoHeat mode not active";
                    case SIG_KNX_PA_IU_S_MODE_AUTOCOOL:
                        return "1-AutoCool mode active, 0-AutoCool mode not active";
                    case SIG_KNX_PA_IU_C_MODE_HEAT:
                        return "1-Set heat mode";
                    case SIG_KNX_PA_IU_S_MODE_HEAT:
                        return "1-Heat mode active, 0-Heat mode not active";
                    case SIG_KNX_PA_IU_C_MODE_COOL:
                        return "1-Set cool mode";
                    case SIG_KNX_PA_IU_S_MODE_COOL:
                        return "1-Cool mode active, 0-Cool mode not active";
                    case SIG_KNX_PA_IU_C_MODE_FAN:
                        return "1-Set fan mode";
                    case SIG_KNX_PA_IU_S_MODE_FAN:
                        return "1-Fan mode active, 0-Fan mode not active";
                    case SIG_KNX_PA_IU_C_MODE_DRY:
                        return "1-Set dry mode";
                    case SIG_KNX_PA_IU_S_MODE_DRY:
                        return "1-Dry mode active, 0-Dry mode not active";
                    case SIG_KNX_PA_IU_C_FANSPEED_ENUM:
                        return "1-Low, 2-Med, 3-High";
                    case SIG_KNX_PA_IU_S_FANSPEED_ENUM:
                        return "1-Low,2-Low+,3-Med,4-Med+,5-High";
                    case SIG_KNX_PA_IU_C_FANSPEED_SCALE:
                        return "Thersholds (0%..49%; 50%..82%; 83%..100%)";
                    case SIG_KNX_PA_IU_S_FANSPEED_SCALE:
                        return "Thersholds (20%; 40%; 60%; 80%; 100%)";
                    case SIG_KNX_PA_IU_C_FANSPEED_LOW:
                        return "1-Set fan speed low";
                    case SIG_KNX_PA_IU_S_FANSPEED_LOW:
                        return "1-Speed low active, 0-Speed low not active";
                    case SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS:
                        return "1-Speed low+ active, 0-Speed low+ not active";
                    case SIG_KNX_PA_IU_C_FANSPEED_MED:
                        return "1-Set fan speed med";
                    case SIG_KNX_PA_IU_S_FANSPEED_MED:
                        return "1-Speed med active, 0-Speed med not active";
                    case SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS:
                        return "1-Speed med+ active, 0-Speed med+ not active";
                    case SIG_KNX_PA_IU_C_FANSPEED_HIGH:
                        return "1-Set fan speed high";
                    case SIG_KNX_PA_IU_S_FANSPEED_HIGH:
                        return "1-Speed high active, 0-Speed high not active";
                    case SIG_KNX_PA_IU_C_FANSPEED_MANAUTO:
                        return "0-Manual; 1-Auto";
                    case SIG_KNX_PA_IU_S_FANSPEED_MANAUTO:
                        return "0-Manual; 1-Auto";
                    case SIG_KNX_PA_IU_C_VANES_ENUM:
                        return "1-Position 1..5-Position 5";
                    case SIG_KNX_PA_IU_S_VANES_ENUM:
                        return "1-Position 1..5-Position 5";
                    case SIG_KNX_PA_IU_C_VANES_SCALING:
                        return "Thersholds (0..29%; 30..49%; 50..69%; 70..89%; 90..100%)";
                    case SIG_KNX_PA_IU_S_VANES_SCALING:
                        return "Thersholds (20%; 40%; 60%; 80%; 100%)";
                    case SIG_KNX_PA_IU_C_VANES_POS1:
                        return "1-Set position-1 vanes";
                    case SIG_KNX_PA_IU_S_VANES_POS1:
                        return "1-Vanes position-1 active, 0-Vanes position-1 not active";
                    case SIG_KNX_PA_IU_C_VANES_POS2:
                        return "1-Set position-2 vanes";
                    case SIG_KNX_PA_IU_S_VANES_POS2:
                        return "1-Vanes position-2 active, 0-Vanes position-2 not active";
                    case SIG_KNX_PA_IU_C_VANES_POS3:
                        return "1-Set position-3 vanes";
                    case SIG_KNX_PA_IU_S_VANES_POS3:
                        return "1-Vanes position-3 active, 0-Vanes position-3 not active";
                    case SIG_KNX_PA_IU_C_VANES_POS4:
                        return "1-Set position-4 vanes";
                    case SIG_KNX_PA_IU_S_VANES_POS4:
                        return "1-Vanes position-4 active, 0-Vanes position-4 not active";
                    case SIG_KNX_PA_IU_C_VANES_POS5:
                        return "1-Set position-5 vanes";
                    case SIG_KNX_PA_IU_S_VANES_POS5:
                        return "1-Vanes position-5 active, 0-Vanes position-5 not active";
                    case SIG_KNX_PA_IU_C_VANES_STOP:
                        return "1-Set stop vanes";
                    case SIG_KNX_PA_IU_S_VANES_STOP:
                        return "1-Vanes stop active, 0-Vanes stop not active";
                    case SIG_KNX_PA_IU_C_VANES_SWING:
                        return "0-Swing off; 1-Swing on";
                    case SIG_KNX_PA_IU_S_VANES_SWING:
                        return "0-Swing off; 1-Swing on";
                    case SIG_KNX_PA_IU_C_SETPOINT:
                        // In Fahrenheit mode only the unit symbol is shown, without ranges.
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_SETPOINT:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_AC_TEMP:
                        // In ºC the AC ambient temperature shows a range.
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-35..92,5 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_C_KNX_TEMP:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_C_WIRED_RC:
                        return "0-Body sensor,1-Remote control sensor";
                    case SIG_KNX_PA_IU_S_WIRED_RC:
                        return "0-Body sensor,1-Remote control sensor";
                    case SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-10..10 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_DISCH_SETPOINT_COOL:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-10..10 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_C_DISCH_SETPOINT_HEAT:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-10..10 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_DISCH_SETPOINT_HEAT:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-10..10 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_DISCH_CURRTEMP:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-35..92,5 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_EXCHG_TEMP:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "-1..26 ºC";
                        else return "ºF";
                    case SIG_KNX_PA_IU_S_ERROR_UNIT:
                        return "0-No error, 1-Error";
                    case SIG_KNX_PA_IU_S_ERROR_CODE:
                        return "0-No Error, X-Error (0..255)";
                    case SIG_KNX_PA_IU_S_FILTER_SIGN:
                        return "0-Normal, 1-Alarm";
                    case SIG_KNX_PA_IU_C_FILTER_RESET:
                        return "0-No reset, 1-Reset";
                    case SIG_KNX_PA_IU_S_COMM_STATUS:
                        return "0-Not exist, 1-Exist";
                    case SIG_KNX_PA_IU_C_RC_ONOFF_DISABLED:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_PA_IU_S_RC_ONOFF_DISABLED:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_PA_IU_C_RC_MODE_DISABLED:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_PA_IU_S_RC_MODE_DISABLED:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_PA_IU_C_RC_SETPOINT_DISABLED:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_PA_IU_S_RC_SETPOINT_DISABLED:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_PA_IU_S_TYPE:
                        return "1-Not Defined, 2-TBD, 3-GHP, 4-PAC, 5-VRF";
                    default:
                        return "";
                }
            }
            else if (ouIndex != -1)
            { //OU
                // Outdoor texts are keyed by indexes 0 to 6, which overlap the unit and global
                // numbers, so the location check above decides which table is used.
                switch (signalIndex)
                {
                    case SIG_KNX_PA_OU_S_COMMERROR:
                        return "0-No error, 1-Error";
                    case SIG_KNX_PA_OU_S_DEMANDLIMIT:
                        return "0..200 % (255-No limit)";
                    case SIG_KNX_PA_OU_S_HIGHPRESSURE:
                        return "Pa";
                    case SIG_KNX_PA_OU_S_LOWPRESSURE:
                        return "Pa";
                    case SIG_KNX_PA_OU_S_WORKINGTIME1:
                        return "0..16777215 hours";
                    case SIG_KNX_PA_OU_S_WORKINGTIME2:
                        return "0..16777215 hours";
                    case SIG_KNX_PA_OU_S_WORKINGTIME3:
                        return "0..16777215 hours";
                    default:
                        return "";
                }
            }
            else
            { //Global
                // Reached only when both the unit and the outdoor index are -1.
                switch (signalIndex)
                {
                    case SIG_KNX_PA_ALL_C_ONOFF:
                        return "0-Off, 1-On";
                    case SIG_KNX_PA_ALL_C_OPMODE_HVAC:
                        return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case SIG_KNX_PA_ALL_C_OPMODE_1BYTE:
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";
                    case SIG_KNX_PA_ALL_C_OPMODE_LEGACY:
                        return "0-Cool, 1-Heat, 2-Fan, 3-Dry, 4-Auto";
                    case SIG_KNX_PA_ALL_C_FANSPEED:
                        return "1-Low, 2-Med, 3-High";
                    case SIG_KNX_PA_ALL_C_FANSPEED_AUTO:
                        return "1-Set auto fan; 0-Stop auto fan";
                    case SIG_KNX_PA_ALL_C_VANEPOS:
                        return "1-Position 1..5-Position 5";
                    case SIG_KNX_PA_ALL_C_VANEPOS_SWING:
                        return "1-Set swing vanes; 0-Stop swing vanes";
                    case SIG_KNX_PA_ALL_C_SETPOINT:
                        if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) return "ºC";
                        else return "ºF";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Same priority as GetAllowedValues: indoor, outdoor, then global. Setpoint names always
        /// say ºC whatever the temperature mode.
        /// </summary>
        private string GetSignalName(int iuIndex, int ouIndex, int signalSpecIndex, bool isStatus)
        {
            if (iuIndex != -1)
            { //IU
                // Several indexes share one name, such as the three operation-mode variants, so
                // the name alone does not identify a signal.
                switch (signalSpecIndex)
                {
                    case SIG_KNX_PA_C_ONOFF:
                        return "Control_On/Off";
                    case SIG_KNX_PA_S_ONOFF:
                        return "Status_On/Off";
                    case SIG_KNX_PA_IU_C_OPMODE_HVAC:
                        return "Control_Operation mode";
                    case SIG_KNX_PA_IU_S_OPMODE_HVAC:
                        return "Status_Operation mode";
                    case SIG_KNX_PA_IU_C_OPMODE_1BYTE:
                        return "Control_Operation mode";
                    case SIG_KNX_PA_IU_S_OPMODE_1BYTE:
                        return "Status_Operation mode";
                    case SIG_KNX_PA_IU_C_OPMODE_LEGACY:
                        return "Control_Operation mode";
                    case SIG_KNX_PA_IU_S_OPMODE_LEGACY:
                        return "Status_Operation mode";
                    case SIG_KNX_PA_IU_C_MODE_COOLHEAT:
                        return "Control_Mode Cool/Heat";
                    case SIG_KNX_PA_IU_S_MODE_COOLHEAT:
                        return "Status_Mode Cool/Heat";
                    case SIG_KNX_PA_IU_C_MODEON_HEAT:
                        return "Control_Heat mode&ON";
                    case SIG_KNX_PA_IU_C_MODEON_COOL:
                        return "Control_Cool mode&ON";
                    case SIG_KNX_PA_IU_C_MODE_AUTO:
                        return "Control_Auto mode";
                    case SIG_KNX_PA_IU_S_MODE_AUTO:
                        return "Status_Auto mode";
                    case SIG_KNX_PA_IU_S_MODE_AUTOHEAT:
                        return "Status_AutoHeat mode";
                    case SIG_KNX_PA_IU_S_MODE_AUTOCOOL:
                        return "Status_AutoCool mode";
                    case SIG_KNX_PA_IU_C_MODE_HEAT:
                        return "Control_Heat mode";
                    case SIG_KNX_PA_IU_S_MODE_HEAT:
                        return "Status_Heat mode";
                    case SIG_KNX_PA_IU_C_MODE_COOL:
                        return "Control_Cool mode";
                    case SIG_KNX_PA_IU_S_MODE_COOL:
                        return "Status_Cool mode";
                    case SIG_KNX_PA_IU_C_MODE_FAN:
                        return "Control_Fan mode";
                    case SIG_KNX_PA_IU_S_MODE_FAN:
                        return "Status_Fan mode";
                    case SIG_KNX_PA_IU_C_MODE_DRY:
                        return "Control_Dry mode";
                    case SIG_KNX_PA_IU_S_MODE_DRY:
                        return "Status_Dry mode";
                    case SIG_KNX_PA_IU_C_FANSPEED_ENUM:
                        return "Control_Fan speed enumerated";
                    case SIG_KNX_PA_IU_S_FANSPEED_ENUM:
                        return "Status_Fan speed enumerated";
                    case SIG_KNX_PA_IU_C_FANSPEED_SCALE:
                        return "Control_Fan speed scaling";
                    case SIG_KNX_PA_IU_S_FANSPEED_SCALE:
                        return "Status_Fan speed scaling";
                    case SIG_KNX_PA_IU_C_FANSPEED_LOW:
                        return "Control_Fan speed low";
                    case SIG_KNX_PA_IU_S_FANSPEED_LOW:
                        return "Status_Fan speed low";
                    case SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS:
                        return "Status_Fan speed low+";
                    case SIG_KNX_PA_IU_C_FANSPEED_MED:
                        return "Control_Fan speed med";
                    case SIG_KNX_PA_IU_S_FANSPEED_MED:
                        return "Status_Fan speed med";
                    case SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS:
                        return "Status_Fan speed med+";
                    case SIG_KNX_PA_IU_C_FANSPEED_HIGH:
                        return "Control_Fan speed high";
                    case SIG_KNX_PA_IU_S_FANSPEED_HIGH:
                        return "Status_Fan speed high";
                    case SIG_KNX_PA_IU_C_FANSPEED_MANAUTO:
                        return "Control_Fan speed Man/Auto";
                    case SIG_KNX_PA_IU_S_FANSPEED_MANAUTO:
                        return "Status_Fan speed Man/Auto";
                    case SIG_KNX_PA_IU_C_VANES_ENUM:
                        return "Control_Vanes position enumerated";
                    case SIG_KNX_PA_IU_S_VANES_ENUM:
                        return "Status_Vanes position enumerated";
                    case SIG_KNX_PA_IU_C_VANES_SCALING:
                        return "Control_Vanes position scaling";
                    case SIG_KNX_PA_IU_S_VANES_SCALING:
                        return "Status_Vanes position scaling";
                    case SIG_KNX_PA_IU_C_VANES_POS1:
                        return "Control_Vanes position-1";
                    case SIG_KNX_PA_IU_S_VANES_POS1:
                        return "Status_Vanes position-1";
                    case SIG_KNX_PA_IU_C_VANES_POS2:
                        return "Control_Vanes position-2";
                    case SIG_KNX_PA_IU_S_VANES_POS2:
                        return "Status_Vanes position-2";
                    case SIG_KNX_PA_IU_C_VANES_POS3:
                        return "Control_Vanes position-3";
                    case SIG_KNX_PA_IU_S_VANES_POS3:
                        return "Status_Vanes position-3";
                    case SIG_KNX_PA_IU_C_VANES_POS4:
                        return "Control_Vanes position-4";
                    case SIG_KNX_PA_IU_S_VANES_POS4:
                        return "Status_Vanes position-4";
                    case SIG_KNX_PA_IU_C_VANES_POS5:
                        return "Control_Vanes position-5";
                    case SIG_KNX_PA_IU_S_VANES_POS5:
                        return "Status_Vanes position-5";
                    case SIG_KNX_PA_IU_C_VANES_STOP:
                        return "Control_Vanes position stop";
                    case SIG_KNX_PA_IU_S_VANES_STOP:
                        return "Status_Vanes position stop";
                    case SIG_KNX_PA_IU_C_VANES_SWING:
                        return "Control_Vanes position swing";
                    case SIG_KNX_PA_IU_S_VANES_SWING:
                        return "Status_Vanes position swing";
                    case SIG_KNX_PA_IU_C_SETPOINT:
                        return "Control_Temperature setpoint (ºC)";
                    case SIG_KNX_PA_IU_S_SETPOINT:
                        return "Status_Temperature setpoint (ºC)";
                    case SIG_KNX_PA_IU_S_AC_TEMP:
                        return "Status_AC ambient temperature (ºC)";
                    case SIG_KNX_PA_IU_C_KNX_TEMP:
                        return "Control_KNX ambient temperature (ºC)";
                    case SIG_KNX_PA_IU_C_WIRED_RC:
                        return "Control_Wired remote controller";
                    case SIG_KNX_PA_IU_S_WIRED_RC:
                        return "Status_Wired remote controller";
                    case SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL:
                        return "Control_Disch. setpoint cool (ºC)";
                    case SIG_KNX_PA_IU_S_DISCH_SETPOINT_COOL:
                        return "Status_Disch. setpoint cool (ºC)";
                    case SIG_KNX_PA_IU_C_DISCH_SETPOINT_HEAT:
                        return "Control_Disch. setpoint heat (ºC)";
                    case SIG_KNX_PA_IU_S_DISCH_SETPOINT_HEAT:
                        return "Status_Disch. setpoint heat (ºC)";
                    case SIG_KNX_PA_IU_S_DISCH_CURRTEMP:
                        return "Status_Disch. current temperature (ºC)";
                    case SIG_KNX_PA_IU_S_EXCHG_TEMP:
                        return "Status_Heat exchanger temperature (ºC)";
                    case SIG_KNX_PA_IU_S_ERROR_UNIT:
                        return "Status_Unit error";
                    case SIG_KNX_PA_IU_S_ERROR_CODE:
                        return "Status_Unit error code";
                    case SIG_KNX_PA_IU_S_FILTER_SIGN:
                        return "Status_FilterSign";
                    case SIG_KNX_PA_IU_C_FILTER_RESET:
                        return "Control_FilterReset";
                    case SIG_KNX_PA_IU_S_COMM_STATUS:
                        return "Status_Communication status with IU";
                    case SIG_KNX_PA_IU_C_RC_ONOFF_DISABLED:
                        return "Control_On/Off Remote controll disablement";
                    case SIG_KNX_PA_IU_S_RC_ONOFF_DISABLED:
                        return "Status_On/Off Remote controll disablement";
                    case SIG_KNX_PA_IU_C_RC_MODE_DISABLED:
                        return "Control_Mode Remote controll disablement";
                    case SIG_KNX_PA_IU_S_RC_MODE_DISABLED:
                        return "Status_Mode Remote controll disablement";
                    case SIG_KNX_PA_IU_C_RC_SETPOINT_DISABLED:
                        return "Control_Setpoint Remote controll disablement";
                    case SIG_KNX_PA_IU_S_RC_SETPOINT_DISABLED:
                        return "Status_Setpoint Remote controll disablement";
                    case SIG_KNX_PA_IU_S_TYPE:
                        return "Status_Unit type";
                    default:
                        return "";
                }
            }
            else if (ouIndex != -1)
            { //OU
                // Outdoor names follow the same seven indexes as the outdoor allowed-value texts.
                switch (signalSpecIndex)
                {
                    case SIG_KNX_PA_OU_S_COMMERROR:
                        return "Status_Communication Error OU";
                    case SIG_KNX_PA_OU_S_DEMANDLIMIT:
                        return "Status_Demand Limit. Ratio";
                    case SIG_KNX_PA_OU_S_HIGHPRESSURE:
                        return "Status_High Pressure Sensor";
                    case SIG_KNX_PA_OU_S_LOWPRESSURE:
                        return "Status_Low Pressure Sensor";
                    case SIG_KNX_PA_OU_S_WORKINGTIME1:
                        return "Status_Compressor 1 operation time";
                    case SIG_KNX_PA_OU_S_WORKINGTIME2:
                        return "Status_Compressor 2 operation time";
                    case SIG_KNX_PA_OU_S_WORKINGTIME3:
                        return "Status_Compressor 3 operation time";
                    default:
                        return "";
                }
            }
            else
            { //Global
                switch (signalSpecIndex)
                {
                    // Global names are used only when both location indexes are -1, the same
                    // condition GetDPTString tests first.
                    case SIG_KNX_PA_ALL_C_ONOFF:
                        return "On/Off (all units)";
                    case SIG_KNX_PA_ALL_C_OPMODE_HVAC:
                        return "Operating Mode (all units)";
                    case SIG_KNX_PA_ALL_C_OPMODE_1BYTE:
                        return "Operating Mode (all units)";
                    case SIG_KNX_PA_ALL_C_OPMODE_LEGACY:
                        return "Operating Mode (all units)";
                    case SIG_KNX_PA_ALL_C_FANSPEED:
                        return "Fan Speed (all units)";
                    case SIG_KNX_PA_ALL_C_FANSPEED_AUTO:
                        return "Fan Speed AUTO (all units)";
                    case SIG_KNX_PA_ALL_C_VANEPOS:
                        return "Vanes position (all units)";
                    case SIG_KNX_PA_ALL_C_VANEPOS_SWING:
                        return "Vanes position Swing (all units)";
                    case SIG_KNX_PA_ALL_C_SETPOINT:
                        return "Temperature Setpoint (ºC) (all units)";
                    default:
                        return "";
                }
            }
        }
        #endregion

        #region "Overall project version check"
        public override bool NeedRecreateSignals(Version projVersion)
        {
            //Check if application wens through major/minor update
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets conversions, rebuilds all signals, and copies user settings back from a snapshot.
        /// projVersion is not read here.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Conversions are reset first, so the filter and operation lists hold only the fixed
            // entries of InitializeConversions during the rebuild.
            InitializeConversions();
            // The snapshots are taken before the rebuild, so RestoreUserConfig can match old
            // objects to the new ones.
            List<KnxComObject> tmpKNXObject = mInternal._knxObjects.ToList();
            List<PAObject> tmpPAObject = mExternal._paObjects.ToList();

            //Delete and re-initializes unit signals, keeping configured GA
            InitializeSignals(mExternal._linesList, new EventArgs());
            RestoreUserConfig(tmpKNXObject, tmpPAObject);
        }

        /// <summary>
        /// Finds each old object's new row by line, unit, outdoor unit and both signal indexes.
        /// Objects without a match are dropped.
        /// </summary>
        private void RestoreUserConfig(List<KnxComObject> _userKNXObjects, List<PAObject> _userPAObjects)
        {
            //GAs restore after delete all
            for (int i = 0; i < _userKNXObjects.Count; i++)
            {
                // The index found in the external list is used directly on the internal list,
                // relying on both lists being paired by position.
                int newKNXConfig = mExternal._paObjects.FindIndex(x => x.lineIdx == _userPAObjects[i].lineIdx && x.unitID == _userPAObjects[i].unitID
                && x.ouID == _userPAObjects[i].ouID && x.signalSpecIndex == _userPAObjects[i].signalSpecIndex && x.signalIndex == _userPAObjects[i].signalIndex);
                if (newKNXConfig != -1)
                {
                    KnxComObject restoredKNXObject = new KnxComObject(mInternal._knxObjects[newKNXConfig]);
                    // Only enabled state, addresses and the RI, U and T flags are carried over. W
                    // and R come from the new object.
                    restoredKNXObject.Enabled = _userKNXObjects[i].Enabled;
                    restoredKNXObject.SendingGA = _userKNXObjects[i].SendingGA;
                    restoredKNXObject.ListeningGAList = _userKNXObjects[i].ListeningGAList;
                    restoredKNXObject.Ri = _userKNXObjects[i].Ri;
                    restoredKNXObject.U = _userKNXObjects[i].U;
                    restoredKNXObject.T = _userKNXObjects[i].T;
                    mInternal._knxObjects[newKNXConfig] = restoredKNXObject;
                }
            }
        }
        #endregion

        #region "Inits"
        /// <summary>
        /// Rebuilds the fixed operation and remap tables; list positions are the indexes objects
        /// refer to. Remap 0 maps 0,1,3,9,14 to 0,1,4,3,2, and remap 15 maps the thresholds 49, 82
        /// and 100 to 1, 3 and 5.
        /// </summary>
        private void InitializeConversions()
        {
            // Both lists are cleared before the fixed entries are added, so repeated calls do not
            // make them grow.
            mOperations.Clear();
            mFilters.Clear();
            // For positions 0 to 19 the first and third arguments equal the list position. Only
            // the fourth argument varies, among 0, 1 and 4.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.LUT_REMAP, 7, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(8, ConversionType.LUT_REMAP, 8, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(9, ConversionType.LUT_REMAP, 9, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(10, ConversionType.LUT_REMAP, 10, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(11, ConversionType.LUT_REMAP, 11, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(12, ConversionType.LUT_REMAP, 12, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(13, ConversionType.LUT_REMAP, 13, 4, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(14, ConversionType.LUT_REMAP, 14, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(15, ConversionType.LUT_REMAP, 15, 1, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(16, ConversionType.LUT_REMAP, 16, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(17, ConversionType.LUT_REMAP, 17, 1, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(18, ConversionType.LUT_REMAP, 18, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(19, ConversionType.LUT_REMAP, 19, 0, 0, 0));
            // The last operation is arithmetic rather than a table lookup, with -5 and 1 as its
            // values.
            mOperations.Add(JalvirixConversion.CreateConversion(20, ConversionType.ARITH, -5, 1, 0, 0));

            // Remapping positions are the numbers that the operations above refer to.
            mRemappings.Clear();
            // In every remapping the second argument equals the length of its input and output
            // arrays.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[] { 0, 1, 3, 9, 14 }, new float[] { 0, 1, 4, 3, 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 5, 0, 0, new float[] { 1, 2, 3, 4, 5 }, new float[] { 4, 1, 3, 2, 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 3, 0, 0, new float[] { 1, 2, 3 }, new float[] { 1, 3, 5 }));
            // Several remappings have a single entry that maps the input 1 to one output. Example:
            // remap 9 gives 5 and remap 13 gives 2.
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 5, 0, 0, new float[] { 1, 2, 3, 4, 5 }, new float[] { 2, 3, 4, 5, 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 7, 0, 0, new float[] { 0, 1, 2, 3, 4, 5, 6 }, new float[] { 4, 1, 3, 2, 0, 5, 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 2, 0, 0, new float[] { 0, 1 }, new float[] { 4, 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(10, 1, 0, 0, new float[] { 1 }, new float[] { 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(11, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(12, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(13, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(14, 5, 0, 0, new float[] { 1, 2, 3, 4, 5 }, new float[] { 1, 2, 3, 4, 5 }));
            // Remaps 15 to 18 take percentage thresholds as inputs. 16 and 18 share their inputs
            // but map to 1 to 5 and 2 to 6.
            mRemappings.Add(JalvirixConversion.CreateRemapping(15, 3, 0, 0, new float[] { 49, 82, 100 }, new float[] { 1, 3, 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(16, 5, 0, 0, new float[] { 20, 40, 60, 80, 100 }, new float[] { 1, 2, 3, 4, 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(17, 5, 0, 0, new float[] { 29, 49, 69, 89, 100 }, new float[] { 2, 3, 4, 5, 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(18, 5, 0, 0, new float[] { 20, 40, 60, 80, 100 }, new float[] { 2, 3, 4, 5, 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(19, 5, 0, 0, new float[] { 1, 2, 3, 4, 5 }, new float[] { 0, 1, 2, 3, 4 }));
        }

        /// <summary>
        /// Checks global first, then outdoor, then indoor. Unknown global and outdoor indexes
        /// default to a 1.001 switch; unknown indoor indexes give an empty string.
        /// </summary>
        private string GetDPTString(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            string DPT;
            // The temperature DPT is chosen once from the mode, and every temperature case below
            // reuses it.
            if (mExternal.temperatureMode == PATemperatureMode.CENTIGRADES) DPT = "9.001: temperature (ºC)";
            else DPT = "9.027: temperature (ºF)";

            // Global is tested first here, while GetAllowedValues tests the unit first. With both
            // indexes set, this method takes the outdoor branch.
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_KNX_PA_ALL_C_ONOFF:
                        return "1.001: switch";
                    case SIG_KNX_PA_ALL_C_OPMODE_HVAC:
                        return "20.105: HVAC ContrMode";
                    case SIG_KNX_PA_ALL_C_OPMODE_1BYTE:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_ALL_C_OPMODE_LEGACY:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_ALL_C_FANSPEED:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_ALL_C_FANSPEED_AUTO:
                        return "1.001: switch";
                    case SIG_KNX_PA_ALL_C_VANEPOS:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_ALL_C_VANEPOS_SWING:
                        return "1.001: switch";
                    case SIG_KNX_PA_ALL_C_SETPOINT:
                        return DPT;
                    default:
                        return "1.001: switch";
                }
            }
            else if (ouIndex != -1)
            { //OU
                switch (signalSpecIndex)
                {
                    case SIG_KNX_PA_OU_S_COMMERROR:
                        return "1.005: alarm";
                    case SIG_KNX_PA_OU_S_DEMANDLIMIT:
                        return "5.004: percentage (0..255%)";
                    case SIG_KNX_PA_OU_S_HIGHPRESSURE:
                        return "14.058: pressure (Pa)";
                    case SIG_KNX_PA_OU_S_LOWPRESSURE:
                        return "14.058: pressure (Pa)";
                    case SIG_KNX_PA_OU_S_WORKINGTIME1:
                        return "7.007: time (h)";
                    case SIG_KNX_PA_OU_S_WORKINGTIME2:
                        return "7.007: time (h)";
                    case SIG_KNX_PA_OU_S_WORKINGTIME3:
                        return "7.007: time (h)";
                    default:
                        return "1.001: switch";
                }
            }
            else
            { //IU
                // Unknown unit indexes fall through to an empty string.
                switch (signalSpecIndex)
                {
                    case SIG_KNX_PA_C_ONOFF:
                        return "1.001: switch";
                    case SIG_KNX_PA_S_ONOFF:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_OPMODE_HVAC:
                        return "20.105: HVAC ContrMode";
                    case SIG_KNX_PA_IU_S_OPMODE_HVAC:
                        return "20.105: HVAC ContrMode";
                    case SIG_KNX_PA_IU_C_OPMODE_1BYTE:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_S_OPMODE_1BYTE:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_C_OPMODE_LEGACY:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_S_OPMODE_LEGACY:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_C_MODE_COOLHEAT:
                        return "1.100: cooling/heating";
                    case SIG_KNX_PA_IU_S_MODE_COOLHEAT:
                        return "1.100: cooling/heating";
                    case SIG_KNX_PA_IU_C_MODEON_HEAT:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_PA_IU_C_MODEON_COOL:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_PA_IU_C_MODE_AUTO:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_AUTO:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_AUTOHEAT:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_AUTOCOOL:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_MODE_HEAT:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_HEAT:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_MODE_COOL:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_COOL:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_MODE_FAN:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_FAN:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_MODE_DRY:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_MODE_DRY:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_FANSPEED_ENUM:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_S_FANSPEED_ENUM:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_C_FANSPEED_SCALE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_PA_IU_S_FANSPEED_SCALE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_PA_IU_C_FANSPEED_LOW:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_FANSPEED_LOW:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_FANSPEED_LOWPLUS:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_FANSPEED_MED:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_FANSPEED_MED:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_FANSPEED_MEDPLUS:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_FANSPEED_HIGH:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_FANSPEED_HIGH:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_FANSPEED_MANAUTO:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_FANSPEED_MANAUTO:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_ENUM:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_S_VANES_ENUM:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_PA_IU_C_VANES_SCALING:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_PA_IU_S_VANES_SCALING:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_PA_IU_C_VANES_POS1:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_POS1:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_POS2:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_POS2:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_POS3:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_POS3:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_POS4:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_POS4:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_POS5:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_POS5:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_STOP:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_STOP:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_VANES_SWING:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_VANES_SWING:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_SETPOINT:
                        return DPT;
                    case SIG_KNX_PA_IU_S_SETPOINT:
                        return DPT;
                    case SIG_KNX_PA_IU_S_AC_TEMP:
                        return DPT;
                    case SIG_KNX_PA_IU_C_KNX_TEMP:
                        return DPT;
                    case SIG_KNX_PA_IU_C_WIRED_RC:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_S_WIRED_RC:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_DISCH_SETPOINT_COOL:
                        return DPT;
                    case SIG_KNX_PA_IU_S_DISCH_SETPOINT_COOL:
                        return DPT;
                    case SIG_KNX_PA_IU_C_DISCH_SETPOINT_HEAT:
                        return DPT;
                    case SIG_KNX_PA_IU_S_DISCH_SETPOINT_HEAT:
                        return DPT;
                    case SIG_KNX_PA_IU_S_DISCH_CURRTEMP:
                        return DPT;
                    case SIG_KNX_PA_IU_S_EXCHG_TEMP:
                        return DPT;
                    case SIG_KNX_PA_IU_S_ERROR_UNIT:
                        return "1.005: alarm";
                    case SIG_KNX_PA_IU_S_ERROR_CODE:
                        return "8.x: (2-byte, Signed Value)";
                    case SIG_KNX_PA_IU_S_FILTER_SIGN:
                        return "1.005: alarm";
                    case SIG_KNX_PA_IU_C_FILTER_RESET:
                        return "1.015: reset";
                    case SIG_KNX_PA_IU_S_COMM_STATUS:
                        return "1.001: switch";
                    case SIG_KNX_PA_IU_C_RC_ONOFF_DISABLED:
                        return "1.002: boolean";
                    case SIG_KNX_PA_IU_S_RC_ONOFF_DISABLED:
                        return "1.002: boolean";
                    case SIG_KNX_PA_IU_C_RC_MODE_DISABLED:
                        return "1.002: boolean";
                    case SIG_KNX_PA_IU_S_RC_MODE_DISABLED:
                        return "1.002: boolean";
                    case SIG_KNX_PA_IU_C_RC_SETPOINT_DISABLED:
                        return "1.002: boolean";
                    case SIG_KNX_PA_IU_S_RC_SETPOINT_DISABLED:
                        return "1.002: boolean";
                    case SIG_KNX_PA_IU_S_TYPE:
                        return "5.x: (8-bit, Unsigned Value)";
                    default:
                        return "";
                }
            }
        }
        #endregion

        // Gets the number of signals that will be added when adding a new unit
        private int GetSignalsToAdd(PAUnit unit, OperatingMode opMode, FanSpeed fanSpeed, VanePosition vanePosition, KnxTempSensor knxTempSensor)
        {
            // Example: DPT_1xx operation mode, enumerated fan speed and vanes, no bit or auto
            // options, sensor off and a PAC unit give 2+2+2+2+3+2+13 = 26. A unit that is not PAC
            // adds 5, giving 31.
            int numSignals = 0;
            numSignals++;                   // Control ONOFF
            numSignals++;                   // Status ONOFF
            if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_1xx)
            {
                numSignals++;               // Control Operating Mode 1xx
                numSignals++;               // Status Operating Mode 1xx
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                numSignals++;               // Control Operating Mode 5X
                numSignals++;               // Status Operating Mode 5X
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                numSignals++;               // Control Operating Mode legacy
                numSignals++;               // Status Operating Mode legacy
            }
            if (opMode.Dpt1100Enabled)
            {
                numSignals++;               // Control cool/heat mode
                numSignals++;               // Status cool/heat mode
            }
            if (opMode.Dpt5001Enabled)
            {
                numSignals++;               // Control mode percent cool/heat
                numSignals++;               // Control mode percent cool/heat
            }
            if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
            {
                numSignals++;               // C auto mode
                numSignals++;               // S auto mode
                numSignals++;               // S autoheat mode
                numSignals++;               // S autocool mode
                numSignals++;               // C heat mode
                numSignals++;               // S heat mode
                numSignals++;               // C cool mode
                numSignals++;               // S cool mode
                numSignals++;               // C fan mode
                numSignals++;               // S fan mode
                numSignals++;               // C dry mode
                numSignals++;               // S dry mode
            }
            else if (opMode.BitControlEnabled)
            {
                numSignals++;               // C Long/short auto mode
                numSignals++;               // C Long/short heat mode
                numSignals++;               // C Long/short cool mode
                numSignals++;               // C Long/short fan mode
                numSignals++;               // C Long/short dry mode
            }
            else if (opMode.BitStatusEnabled)
            {
                numSignals++;               // S Long/short auto mode
                numSignals++;               // S Long/short autoheat mode
                numSignals++;               // S Long/short autocool mode
                numSignals++;               // S Long/short heat mode
                numSignals++;               // S Long/short cool mode
                numSignals++;               // S Long/short fan mode
                numSignals++;               // S Long/short dry mode
            }
            if (fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1)
            {
                numSignals++;           // Control fan speed enum
                numSignals++;           // Status fan speed enum
            }
            if (fanSpeed.DptValue == DptFanSpeed.DPT_5001)
            {
                numSignals++;           // Control fan speed scaling
                numSignals++;           // Status fan speed scaling
            }
            if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
            {
                numSignals++;           // Control fan speed low
                numSignals++;           // Status fan speed low
                numSignals++;           // Status fan speed low+
                numSignals++;           // Control fan speed med
                numSignals++;           // Status fan speed med
                numSignals++;           // Status fan speed med+
                numSignals++;           // Control fan speed high
                numSignals++;           // Status fan speed high
            }
            else if (fanSpeed.BitControlEnabled)
            {
                numSignals++;           // Control fan speed low
                numSignals++;           // Control fan speed med
                numSignals++;           // Control fan speed high
            }
            else if (fanSpeed.BitStatusEnabled)
            {
                numSignals++;           // Status fan speed low
                numSignals++;           // Status fan speed low+
                numSignals++;           // Status fan speed med
                numSignals++;           // Status fan speed med+
                numSignals++;           // Status fan speed high
            }
            if (fanSpeed.AutoEnabled)
            {
                numSignals++;           // Control fan speed Man/Auto
                numSignals++;           // Status fan speed Man/Auto
            }
            if (vanePosition.DptValue == DptVanePosition.DPT_VALUE1)
            {
                numSignals++;           // Control vanes position enum
                numSignals++;           // Status vanes position enum
            }
            else if (vanePosition.DptValue == DptVanePosition.DPT_5001)
            {
                numSignals++;           // Control vanes position scaling
                numSignals++;           // Status vanes position scaling
            }
            if (vanePosition.BitControlEnabled && vanePosition.BitStatusEnabled)
            {
                // Ten objects, five control and five status vane positions, as in
                // CreateSignalsWithParams.
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
            }
            else if (vanePosition.BitControlEnabled)
            {
                // Five control vane positions only.
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
            }
            else if (vanePosition.BitStatusEnabled)
            {
                // Five status vane positions only.
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
            }

            if (vanePosition.AutoEnabled)
            {
                // Stop and swing, each as a control and a status object.
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
            }

            numSignals++;   //Control setpoint
            numSignals++;   //Status setpoint
            numSignals++;   //Status AC sensor

            if (knxTempSensor.Enabled)
            {
                numSignals++;       //Control KNX sensor
            }

            numSignals++;   //Control Wired RC sensor
            numSignals++;   //Status Wired RC sensor

            //If unit is FCU, add these objects too
            if (unit.type != PAUnitType.PAC)
            {
                // The five discharge objects for units that are not PAC.
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
                numSignals++;
            }

            numSignals++;   //EXCHG SENSOR
            numSignals++;   //STATUS ERROR UNIT
            numSignals++;   //STATUS ERROR CODE
            numSignals++;   //STATUS FILTER SIGN
            numSignals++;   //CONTROL FILTER RESET
            numSignals++;   //STATUS COMM STATUS
            numSignals++;   //CONTROL ON/OFF DISABLED
            numSignals++;   //STATUS ON/OFF DISABLED
            numSignals++;   //CONTROL MODE DISABLED
            numSignals++;   //STATUS MODE DISABLED
            numSignals++;   //CONTROL SETPOINT DISABLED
            numSignals++;   //STATUS SETPOINT DISABLED
            numSignals++;   //STATUS UNIT TYPE
            return numSignals;
        }

        // Gets the number of signals that will be added when adding new objects with global command
        private int GetSignalsToAddGlobal(OperatingMode opMode, FanSpeed fanSpeed, VanePosition vanePosition)
        {
            // Example: DPT_5X with both auto options gives 1+1+1+1+1+1+1 = 7. Without the auto
            // options the count is 5. An operation-mode DPT outside the three tested values adds
            // nothing.
            int numSignals = 0;
            numSignals++;               //ONOFF
            if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_1xx)
            {
                numSignals++;           //OpMode HVAC
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X)
            {
                numSignals++;           //OpMode 1 byte
            }
            else if (opMode.OpmodeDpt == Base_Dpt_Hvac.DPT_5X_LEG_ME)
            {
                numSignals++;           //OpMode legacy
            }
            numSignals++;               //FanSpeed 5001
            if (fanSpeed.AutoEnabled)
            {
                numSignals++;           //Fan speed auto
            }
            numSignals++;               //VanePos 5001
            if (vanePosition.AutoEnabled)
            {
                numSignals++;           //Swing vane
            }
            numSignals++;               //Setpoint
            return numSignals;
        }

        //Operating mode update handler
        private void UpdateOpMode(object sender, EventArgs e)
        {
            // Each option handler stores the new setting and rebuilds all signals. The user
            // configuration from before the change is then copied back.
            mInternal.operatingModeConfig = (OperatingMode)sender;

            // The snapshots keep the objects from before the rebuild, and their positions match
            // because both lists are captured together.
            List<KnxComObject> tmpKNXObjects = mInternal._knxObjects.ToList();
            List<PAObject> tmpPAObjects = mExternal._paObjects.ToList();

            // The new option is stored before the rebuild, so every unit that is created again
            // follows it.
            InitializeUnitsConfig();
            RestoreUserConfig(tmpKNXObjects, tmpPAObjects);
        }

        //Fan speed update handler
        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            // Same sequence as UpdateOpMode: store the option, snapshot, rebuild, then restore.
            mInternal.fanSpeedConfig = (FanSpeed)sender;

            List<KnxComObject> tmpKNXObjects = mInternal._knxObjects.ToList();
            List<PAObject> tmpPAObjects = mExternal._paObjects.ToList();

            InitializeUnitsConfig();
            RestoreUserConfig(tmpKNXObjects, tmpPAObjects);
        }

        //Vane position update handler
        private void UpdateVanePos(object sender, EventArgs e)
        {
            // Same sequence for the vane position options.
            mInternal.vanePositionConfig = (VanePosition)sender;

            List<KnxComObject> tmpKNXObjects = mInternal._knxObjects.ToList();
            List<PAObject> tmpPAObjects = mExternal._paObjects.ToList();

            InitializeUnitsConfig();
            RestoreUserConfig(tmpKNXObjects, tmpPAObjects);
        }

        //Temperature sensor update handler
        private void UpdateTempSensor(object sender, EventArgs e)
        {
            // The temperature sensor option adds or removes the KNX temperature object of every
            // unit when the signals are rebuilt.
            mInternal.tempSensorConfig = (KnxTempSensor)sender;

            List<KnxComObject> tmpKNXObjects = mInternal._knxObjects.ToList();
            List<PAObject> tmpPAObjects = mExternal._paObjects.ToList();

            InitializeUnitsConfig();
            RestoreUserConfig(tmpKNXObjects, tmpPAObjects);
        }

        /// <summary>
        /// Delegates to a full rebuild; RecreateSignals also snapshots and restores on its own.
        /// </summary>
        private void InitializeUnitsConfig()
        {
            // null is passed as the version, which RecreateSignals does not read.
            RecreateSignals(null);
        }

        private void InitializeOUSignals(int lineIdx)
        {
            // One entry per distinct outdoor unit of the enabled indoor units. Units on a disabled
            // outdoor chain are not considered.
            List<int> ouIndexes = mExternal._linesList[lineIdx].unitsList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();
            for (int i = 0; i < ouIndexes.Count; i++)
            {
                // The insert position is asked for with the loop counter, while the signals are
                // created for the outdoor unit index in the list.
                int position = mExternal.GetIdToInsert(-1, i, lineIdx);
                CreateOUSignals(lineIdx, ouIndexes[i], position);
            }
        }
        #endregion

        #region "Lines handling"
        public override List<int> GetListVisibleCols()
        {
            List<int> cols = new List<int>();
            int position = 0;
            // Internal columns come first, so the external visible indexes are offset by
            // columnsCount.
            mInternal.GetVisibleColumns(cols, position);
            position += mInternal.columnsCount;
            mExternal.GetVisibleColumns(cols, position);
            return cols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            // ConversionsEnabled returns false here, so the list comes back empty.
            if(ConversionsEnabled())
            {
                cols.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return cols;
        }
        #endregion

        #region "Form events handlers"
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX_HVAC internalForm = (frmInternalKNX_HVAC)_form;
            // Set while the controls are filled so their change handlers can tell this is not a
            // user edit.
            internalForm.autocheckNode = true;

            // The physical address is shown in its text form and the extended-address box follows
            // the stored setting.
            internalForm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            internalForm.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
            // The setback checkbox and its label are hidden for this project, though the checkbox
            // is still filled below.
            internalForm.cb_opModeSetback.Visible = false;
            internalForm.label20.Visible = false;
            // Adds the legacy DPT as an extra choice before the index is set, so a stored legacy
            // mode can be selected.
            internalForm.cb_opModeBaseDPT.Items.Add(JalvirixPA.GetDPTDescription(Base_Dpt_Hvac.DPT_5X_LEG_ME));
            // SelectedIndex is the enum value cast to int, so the order of the enum must match the
            // order of the combo items, including the legacy item added just above.
            internalForm.cb_opModeBaseDPT.SelectedIndex = (int)mInternal.operatingModeConfig.OpmodeDpt;
            internalForm.cb_opModeDPT1001.Checked = mInternal.operatingModeConfig.Dpt1100Enabled;
            internalForm.cb_opModeDPT5001.Checked = mInternal.operatingModeConfig.Dpt5001Enabled;
            internalForm.cb_opModeSetback.Checked = mInternal.operatingModeConfig.EnableSetback;
            internalForm.cb_opModeBitControl.Checked = mInternal.operatingModeConfig.BitControlEnabled;
            internalForm.cb_opModeBitStatus.Checked = mInternal.operatingModeConfig.BitStatusEnabled;

            internalForm.cb_tempSensorEnabled.Checked = mInternal.tempSensorConfig.Enabled;
            // The fan speed and vane combos also take enum values as positions.
            internalForm.cb_fanSpeedDPT.SelectedIndex = (int)mInternal.fanSpeedConfig.DptValue;
            internalForm.cb_fanSpeedAutoEnabled.Checked = mInternal.fanSpeedConfig.AutoEnabled;
            internalForm.cb_fanSpeedBitControl.Checked = mInternal.fanSpeedConfig.BitControlEnabled;
            internalForm.cb_fanSpeedBitStatus.Checked = mInternal.fanSpeedConfig.BitStatusEnabled;

            internalForm.cb_vanePositionDPT.SelectedIndex = (int)mInternal.vanePositionConfig.DptValue;
            internalForm.cb_vanePosAutoEnabled.Checked = mInternal.vanePositionConfig.AutoEnabled;
            internalForm.cb_vanePositionBitControl.Checked = mInternal.vanePositionConfig.BitControlEnabled;
            internalForm.cb_vanePositionBitStatus.Checked = mInternal.vanePositionConfig.BitStatusEnabled;

            // Cleared only after every control has been filled.
            internalForm.autocheckNode = false;
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalPA externalForm = (frmExternalPA)_form;
            mExternal.LoadFormOptions(externalForm, _mComm);
        }

        public override string GetButtonValue(object value, int columnIndex)
        {
            string newString = "  ";
            // A value that is not a string makes this cast throw. Null passes and goes on to
            // GetNextFlagValue.
            string oldString = (string)value;

            // Only KNX flag columns cycle through values; other columns return blank.
            if (columnIndex < mInternal.columnsCount)
            { //KNX
                newString = mInternal.GetNextFlagValue(oldString, columnIndex);
            }
            return newString;
        }

        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            frmExternalPA externalForm = (frmExternalPA)_form;
            _mComm = commObject;
            externalForm.InitializeComms(_mComm);
            // The limits come from mExternal, so the form shows the limits of the last license
            // update.
            externalForm.InitializeLicense(mExternal.maxLines, mExternal.maxUnits);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Three controls of the shared signals panel are hidden, and only the KNX
            // auto-enumeration is wired.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;

            control.AutoEnumKNX += AutoEnumKNX;
            return control;
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KnxAutoEnumStruct enumStruct = (KnxAutoEnumStruct)sender;
            // Args[0] must be the grid's selected cell collection, or the cast throws.
            DataGridViewSelectedCellCollection selCells = (DataGridViewSelectedCellCollection)e.Args[0];

            // If enumeration reports failure, nothing is stored and no save event is raised.
            if (!mInternal.AutoEnumGroupAddresses(enumStruct.StartAddress, enumStruct.Increment, enumStruct.Level, selCells, this.mInternal.columnsCount))
            {
                return;
            }
            // The row of each selected cell is stored, so a row with several selected cells is
            // stored several times with the same values.
            foreach (DataGridViewCell cell in selCells)
            {
                StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            }
            UpdateNeedSave(sender, e);
        }
        #endregion

        /// <summary>
        /// Columns beyond internal and external ranges allow multi-change by default.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool multiChangeEnabled = true;
            if (columnIndex < mInternal.columnsCount)
            {
                // Internal columns are checked by the internal object and external ones by the
                // external object.
                multiChangeEnabled = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // The external check receives the grid column index as it is.
                multiChangeEnabled = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return multiChangeEnabled;
        }

        public override bool IsEnabledObject(int objectID)
        {
            // Every object counts as enabled here, whatever its flags.
            return true;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the internal side checks values. The external side is not consulted.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) return false;
            return true;
        }

        public override bool IsFixedRows()
        {
            // Rows are fixed, in line with IsRemovableRow returning false for every row.
            return true;
        }

        public override bool IsFixedFlags()
        {
            return false;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            // Keeps the conversion columns and the conversion editor out of
            // PopulateSignalsGridView and GetSpecificColumnHeaders.
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }

        /// <summary>
        /// A device version that cannot be parsed is logged and treated as compatible.
        /// </summary>
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) < new Version("1.0.0.0"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message, 0);
                return true;
            }
        }

        /// <summary>
        /// Reads the stored object without conversions applied, by signal index and unit location.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            //Original object unconverted first
            PAObject tmpPAObject = mExternal._paObjects[objIndex];

            // This lookup uses signalIndex, while the internal tooltip uses signalSpecIndex.
            return JalvirixPA.GetSignalAllowedValues(tmpPAObject.signalIndex, tmpPAObject.ouID, tmpPAObject.unitID, mExternal.temperatureMode);
        }

        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            PAObject tmpPAObject = new PAObject(mExternal._paObjects[objIndex]);
            // The KNX tooltip is looked up from the paired PA object's location and spec index,
            // with the same text as the grid's allowed values.
            return GetAllowedValues(tmpPAObject.unitID, tmpPAObject.ouID, tmpPAObject.signalSpecIndex);
        }

        /// <summary>
        /// Draws a border where the unit or outdoor unit changes between two rows. Reaching the end
        /// of the list gives no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // cfgID equal to the list count means there is no next row.
                if (cfgID == mExternal._paObjects.Count)
                {
                    return false;
                }
                else
                {
                    // Example: rows for unit 1 followed by unit 2 get a border, and two rows of
                    // the same unit do not.
                    if (mExternal._paObjects[cfgID].unitID != mExternal._paObjects[lastIndex].unitID || mExternal._paObjects[cfgID].ouID != mExternal._paObjects[lastIndex].ouID)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // An index out of range is logged and gives no border.
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // The row check is left entirely to the internal object.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// External columns are validated with their position relative to the first external
        /// column.
        /// </summary>
        public override bool ValidateCell(int colIndex, Object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation validation;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out validation, null);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // Example: with 15 internal columns, grid column 17 is checked as external column
                // 2.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out validation, null);
            }
            else
            {
                //Could happen if columns is disabled
                return true;
            }
        }

        /// <summary>
        /// With HideDisabledRows set, rows of disabled lines or units are hidden rather than
        /// removed.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                // The object index picks the PA object whose device state decides whether the row
                // is shown.
                row.Visible = mExternal.IsEnabledDevice(mExternal._paObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
