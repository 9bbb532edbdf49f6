/*
 * Joins a KNX HVAC internal protocol (mInternal) and an FJ air-unit external protocol (mExternal)
 * into one gateway project. The two object lists, _knxObjects and _fjObjects, are kept in step:
 * position i on each side holds partner objects with configID i. Signals are generated, not typed
 * in. General signals (airUnitID -1) come first, then one block per enabled air unit, sized by the
 * operating-mode, fan-speed, vane and temperature-sensor settings. Each settings change rebuilds
 * the blocks and copies user choices back. Grid rows, XML, license limits, project checks and the
 * pre-XBL pass all work on these two lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FujitsuMessages;
using System.Xml;
using SelroTor;
using QuameTix.Protocols;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.FJ;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Enums;
using QuameTix.Properties;

namespace QuameTix.Projects
{
    public class JalvirixProjectKnxFj : JalvirixProject
    {
        #region CONSTANTS

        /// <summary>
        /// General signal indices 0..10, used when both the indoor and outdoor indexes are -1.
        /// GetSignalName, GetAllowedValues and GetDPTString switch on them. GetDefaultGAValue turns
        /// them into raw addresses 1..11.
        /// </summary>
        private const int SIG_KNX_FJ_ALL_C_GATEWAYES = 0;
        private const int SIG_KNX_FJ_ALL_S_GATEWAYES = 1;
        private const int SIG_KNX_FJ_ALL_S_ERROR = 2;
        private const int SIG_KNX_FJ_ALL_S_ERRORCODE = 3;
        private const int SIG_KNX_FJ_ALL_ONOFF = 4;
        private const int SIG_KNX_FJ_ALL_OPMODE_HVAC = 5;
        private const int SIG_KNX_FJ_ALL_OPMODE_ENUM = 6;
        private const int SIG_KNX_FJ_ALL_FANSPEED = 7;
        private const int SIG_KNX_FJ_ALL_FANSPEED_AUTO = 8;
        private const int SIG_KNX_FJ_ALL_SETPOINT = 9;
        private const int SIG_KNX_FJ_ALL_RC_DISABLE = 10;

        /// <summary>
        /// Outdoor-unit signal indices 0..5, selected when ouIndex is not -1. They restart at 0, so
        /// the same number means different signals in the general, outdoor and indoor tables.
        /// </summary>
        private const int SIG_KNX_FJ_OU_C_CAPACITYSAVE = 0;
        private const int SIG_KNX_FJ_OU_S_CAPACITYSAVE = 1;
        private const int SIG_KNX_FJ_OU_C_FORCEDOFF = 2;
        private const int SIG_KNX_FJ_OU_S_FORCEDOFF = 3;
        private const int SIG_KNX_FJ_OU_S_ERROR = 4;
        private const int SIG_KNX_FJ_OU_S_ERRORCODE = 5;
        /// <summary>
        /// GetSignalsToAdd returns this for every outdoor unit. It must equal the six pairs
        /// CreateOutdoorSignalsWithParams makes, or the count passed to IncrementIdxConfig will
        /// differ from the number of objects inserted.
        /// </summary>
        private const int COUNT_OU_SIGNALS = 6;

        /// <summary>
        /// Indoor-unit signal indices 0..91, paired as control (C) and status (S) where both exist.
        /// Only a subset is created per unit. The operating-mode variants 3..20 depend on
        /// OperatingMode, as decided in CreateIndoorSignalsWithParams and counted in
        /// GetSignalsToAdd.
        /// </summary>
        private const int SIG_KNX_FJ_IU_S_EXIST = 0;
        private const int SIG_KNX_FJ_IU_C_ONOFF = 1;
        private const int SIG_KNX_FJ_IU_S_ONOFF = 2;
        private const int SIG_KNX_FJ_IU_C_OPMODE_HVAC = 3;
        private const int SIG_KNX_FJ_IU_S_OPMODE_HVAC = 4;
        private const int SIG_KNX_FJ_IU_C_OPMODE_1BYTE = 5;
        private const int SIG_KNX_FJ_IU_S_OPMODE_1BYTE = 6;
        private const int SIG_KNX_FJ_IU_C_MODE_COOLHEAT = 7;
        private const int SIG_KNX_FJ_IU_S_MODE_COOLHEAT = 8;
        private const int SIG_KNX_FJ_IU_C_MODEON_HEAT = 9;
        private const int SIG_KNX_FJ_IU_C_MODEON_COOL = 10;
        private const int SIG_KNX_FJ_IU_C_MODE_AUTO = 11;
        private const int SIG_KNX_FJ_IU_S_MODE_AUTO = 12;
        private const int SIG_KNX_FJ_IU_C_MODE_HEAT = 13;
        private const int SIG_KNX_FJ_IU_S_MODE_HEAT = 14;
        private const int SIG_KNX_FJ_IU_C_MODE_COOL = 15;
        private const int SIG_KNX_FJ_IU_S_MODE_COOL = 16;
        private const int SIG_KNX_FJ_IU_C_MODE_FAN = 17;
        private const int SIG_KNX_FJ_IU_S_MODE_FAN = 18;
        private const int SIG_KNX_FJ_IU_C_MODE_DRY = 19;
        private const int SIG_KNX_FJ_IU_S_MODE_DRY = 20;

        /// <summary>
        /// Fan-speed indices 21..42. The four enumerated/scaling pairs 21..28 exclude each other
        /// and are chosen from DptValue and MedLowEnabled. The per-speed bit objects 29..40 follow
        /// the bit flags, and Man/Auto 41..42 follows AutoEnabled.
        /// </summary>
        private const int SIG_KNX_FJ_IU_C_FANSPEED_ENUM = 21;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_ENUM = 22;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_SCALE = 23;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_SCALE = 24;
        private const int SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM = 25;
        private const int SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM = 26;
        private const int SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE = 27;
        private const int SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE = 28;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_LOW = 29;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_LOW = 30;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW = 31;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW = 32;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_MED = 33;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_MED = 34;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH = 35;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH = 36;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_HIGH = 37;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_HIGH = 38;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_QUIET = 39;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_QUIET = 40;
        private const int SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO = 41;
        private const int SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO = 42;

        /// <summary>
        /// Up-down vane indices 43..56. Enum or scaling is picked from VanePosition.DptValue and
        /// the four position bits from the bit flags. The swing pair 55..56 is always created.
        /// </summary>
        private const int SIG_KNX_FJ_IU_C_VANES_UD_ENUM = 43;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_ENUM = 44;
        private const int SIG_KNX_FJ_IU_C_VANES_UD_SCALE = 45;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_SCALE = 46;
        private const int SIG_KNX_FJ_IU_C_VANES_UD_POS1 = 47;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_POS1 = 48;
        private const int SIG_KNX_FJ_IU_C_VANES_UD_POS2 = 49;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_POS2 = 50;
        private const int SIG_KNX_FJ_IU_C_VANES_UD_POS3 = 51;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_POS3 = 52;
        private const int SIG_KNX_FJ_IU_C_VANES_UD_POS4 = 53;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_POS4 = 54;
        private const int SIG_KNX_FJ_IU_C_VANES_UD_SWING = 55;
        private const int SIG_KNX_FJ_IU_S_VANES_UD_SWING = 56;

        /// <summary>
        /// Left-right vane indices 57..72, laid out like the up-down block but with five positions.
        /// The swing pair 71..72 is always created.
        /// </summary>
        private const int SIG_KNX_FJ_IU_C_VANES_LR_ENUM = 57;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_ENUM = 58;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_SCALE = 59;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_SCALE = 60;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_POS1 = 61;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_POS1 = 62;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_POS2 = 63;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_POS2 = 64;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_POS3 = 65;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_POS3 = 66;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_POS4 = 67;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_POS4 = 68;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_POS5 = 69;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_POS5 = 70;
        private const int SIG_KNX_FJ_IU_C_VANES_LR_SWING = 71;
        private const int SIG_KNX_FJ_IU_S_VANES_LR_SWING = 72;

        /// <summary>
        /// Fixed tail of every indoor block (73..91). All of these are always created except 76,
        /// which needs KnxTempSensor.Enabled.
        /// </summary>
        private const int SIG_KNX_FJ_IU_C_SETPOINT = 73;
        private const int SIG_KNX_FJ_IU_S_SETPOINT = 74;
        private const int SIG_KNX_FJ_IU_S_AMBTEMP = 75;
        private const int SIG_KNX_FJ_IU_C_KNXAMBTEMP = 76;
        private const int SIG_KNX_FJ_IU_S_ERROR = 77;
        private const int SIG_KNX_FJ_IU_S_ERRORCODE = 78;
        private const int SIG_KNX_FJ_IU_S_EMERGENCY = 79;
        private const int SIG_KNX_FJ_IU_S_FILTERSIGN = 80;
        private const int SIG_KNX_FJ_IU_C_FILTERRESET = 81;
        private const int SIG_KNX_FJ_IU_C_RC_ALL = 82;
        private const int SIG_KNX_FJ_IU_S_RC_ALL = 83;
        private const int SIG_KNX_FJ_IU_C_RC_ONOFF = 84;
        private const int SIG_KNX_FJ_IU_S_RC_ONOFF = 85;
        private const int SIG_KNX_FJ_IU_C_RC_MODE = 86;
        private const int SIG_KNX_FJ_IU_S_RC_MODE = 87;
        private const int SIG_KNX_FJ_IU_C_RC_SETPOINT = 88;
        private const int SIG_KNX_FJ_IU_S_RC_SETPOINT = 89;
        private const int SIG_KNX_FJ_IU_C_THERMOSTATOFF = 90;
        private const int SIG_KNX_FJ_IU_S_THERMOSTATOFF = 91;

        /// <summary>
        /// Ten general objects: five fixed ones, one operating-mode object when the DPT is HVAC
        /// control mode or 5.x, and four more. CreateBroadcastSignals passes the same figure as its
        /// count.
        /// </summary>
        private const int COUNT_GENERAL_SIGNALS = 10;

        #endregion

        /// <summary>
        /// KNX side. Its _knxObjects list is index-aligned with mExternal._fjObjects, so every
        /// insert, removal and sort here is applied to both lists.
        /// </summary>
        public InternalKnx_Hvac mInternal;
        /// <summary>
        /// FJ side. It holds the air-unit list (_airUnits) and the FJ objects, each tagged with the
        /// airUnitID of its unit, or -1 for general signals.
        /// </summary>
        public ExternalFj mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// UpdateProjectLicense acts only when this is 0, which it treats as automatic license
        /// selection.
        /// </summary>
        private int licenseType;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Comm object stored by InitializeExternalComms and handed to the external form by
        /// LoadExternalConfigOptions. It is null until the first of those calls.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// One override group address read from the project XML, keyed by indoor index, outdoor
        /// index and signal index. -1 in IU or OU follows the same convention as GetDefaultGAValue:
        /// the signal is not of that kind.
        /// </summary>
        private struct GroupAddressFJ
        {
            public string groupAddress;
            public int IU;
            public int OU;
            public int signalIdx;
        }

        /// <summary>
        /// GetKNXAddressInOrder consults these override addresses first. The list is empty unless
        /// ParseDefaultGANode filled it, and it is saved under DefaultGA only when non-empty.
        /// </summary>
        private List<GroupAddressFJ> defaultGAList;

        #region EVENTS

        /// <summary>
        /// These events are invoked without a null check throughout the class, so the host must
        /// subscribe before any handler here runs.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumKNXColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        #endregion

        /// <summary>
        /// Creates both protocol sides and hooks the KNX side's events to this class. No signals
        /// are generated here; that happens through InitializeUnits, RecreateSignals or the
        /// configuration-change handlers.
        /// </summary>
        public JalvirixProjectKnxFj(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalKnx_Hvac(initializeForm, DPTSpecificSelection.COMMON);

            // Grid refresh, single-cell refresh, auto-enumeration and default-GA parsing requests
            // from the KNX side are routed through this class. The first three are forwarded to
            // its own events; the last fills defaultGAList.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mInternal.ParseDefaultGANode += ParseDefaultGANode;

            mExternal = new ExternalFj(initializeForm);

            // Starts empty, so GetKNXAddressInOrder falls back to computed addresses until a
            // DefaultGA node is parsed.
            defaultGAList = new List<GroupAddressFJ>();


            OemCodes.Add(0);
        }

        /// <summary>
        /// Forwards the KNX side's auto-enumeration request, sender and args unchanged, to
        /// AutoEnumKNXColMainHandler.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        /// <summary>
        /// Rebuilds defaultGAList from the DefaultGA XML node passed as sender. Each child must
        /// carry OU, IU, SignalIdx and GA attributes; a missing one makes the indexer return null
        /// and the Value access throw.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            // A fresh list, so overrides from an earlier parse never mix with the new ones.
            defaultGAList = new List<GroupAddressFJ>();
            XmlNode configNodes = (XmlNode)sender;

            foreach (XmlNode childNode in configNodes)
            {
                GroupAddressFJ newDefaultGA;

                newDefaultGA.OU = Convert.ToInt32(childNode.Attributes["OU"].Value);
                newDefaultGA.IU = Convert.ToInt32(childNode.Attributes["IU"].Value);
                newDefaultGA.signalIdx = Convert.ToInt32(childNode.Attributes["SignalIdx"].Value);
                newDefaultGA.groupAddress = childNode.Attributes["GA"].Value;
                defaultGAList.Add(newDefaultGA);
            }

        }

        private void UpdateGADefaultCollection(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Computes the fallback KNX group address of a signal when no override matches. For indoor
        /// units, the main group comes from the unit index, the middle group from its band of 15,
        /// and the sub group is signal+1. Example: unit 20, signal 4 is in band 15..29, so main
        /// 20+1-15 = 6, middle 2, giving 6/2/5. The result is rendered at three levels, honouring
        /// useExtendedAddresses.
        /// </summary>
        private string GetDefaultGAValue(int unitIndex, int ouIndex, int signalIdx)
        {
            // Shifts to one-based so no signal lands on sub group or raw address 0; signal 0
            // becomes 1.
            signalIdx++;
            ushort address;

            // unitIndex -1 means the signal is not an indoor one. ouIndex then separates outdoor
            // (0 or more) from general (-1).
            if (unitIndex == -1)
            {
                // General signals use the raw 16-bit value signalIdx+1 with no group structure, so
                // general signal 4 becomes address value 5 before formatting.
                if (ouIndex == -1)
                {
                    //General signals
                    address = (ushort)signalIdx;
                }
                else
                {
                    //Outdoor units share the middle group 0/1
                    int subGroup = ouIndex * 7 + signalIdx;
                    // Each outdoor unit gets a block of seven sub groups in 0/1. Example: ouIndex
                    // 2, signal 3 gives 2*7+4 = 18, so 0/1/18. With six signals, unit 2 uses
                    // 15..20, sub group 21 stays free, and unit 3 starts at 22.
                    JalvirixKnx.ConvertStringToKNXAddress("0/1/" + subGroup.ToString(), out address);
                }
            }
            //Indoor units: 15 units for each middle group
            else if (unitIndex < 15)
            {
                // Units 0..14 take main groups 1..15 under middle group 1; unit 0, signal 0 gives
                // 1/1/1.
                JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1) + "/1/" + signalIdx, out address);
            }
            else if (unitIndex < 30)
            {
                // Units 15..29 reuse main groups 1..15 under middle group 2; unit 15 maps to
                // 1/2/x.
                JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - 15) + "/2/" + signalIdx, out address);
            }
            else if (unitIndex < 45)
            {
                // Units 30..44 repeat the pattern under middle group 3; unit 30 maps to 1/3/x.
                JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - 30) + "/3/" + signalIdx, out address);
            }
            else if (unitIndex < 60)
            {
                // Units 45..59 use middle group 4; unit 59 maps to 15/4/x.
                JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - 45) + "/4/" + signalIdx, out address);
            }
            else
            {
                // All units from 60 up use middle group 5 with main group unitIndex-59. Unit 60
                // gives 1/5/x and unit 70 gives 11/5/x.
                JalvirixKnx.ConvertStringToKNXAddress((unitIndex + 1 - 60) + "/5/" + signalIdx, out address);
            }

            // The parsed address is rendered back as a three-level string, so the output depends
            // on useExtendedAddresses at call time.
            return JalvirixKnx.ConvertKNXAddressToString(address, 3, mInternal.useExtendedAddresses);
        }

        #region JalvirixProject

        public override CompId CompatibilityID { get { return CompId.FJ_AC_KNX; } }

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// Writes the KNX side's XML first. If override addresses exist, it then appends a
        /// DefaultGA child to node with one DefaultGAElement per entry. The attribute names match
        /// those ParseDefaultGANode reads, so saved overrides load back unchanged. The return value
        /// is the KNX side's element, not the DefaultGA node.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            XmlElement lastNode = mInternal.GetXMLProtocol(node, xDoc);

            if (defaultGAList.Count != 0)
            {
                XmlElement defaultGANode = xDoc.CreateElement("DefaultGA");
                foreach (GroupAddressFJ defaultGA in defaultGAList) {
                    var defaultGAElement = xDoc.CreateElement("DefaultGAElement");
                    defaultGAElement.SetAttribute("OU", defaultGA.OU.ToString());
                    defaultGAElement.SetAttribute("IU", defaultGA.IU.ToString());
                    defaultGAElement.SetAttribute("SignalIdx", defaultGA.signalIdx.ToString());
                    defaultGAElement.SetAttribute("GA", defaultGA.groupAddress);
                    defaultGANode.AppendChild(defaultGAElement);
                }
                node.AppendChild(defaultGANode);
            }

            return lastNode;
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Prepares enabled-only copies for XBL output, in a fixed order: build the enabled lists,
        /// assign conversions, merge status objects sharing a signal into link-table entries, mount
        /// the units, and only then compute KNX external IDs from their FJ partners. Any exception
        /// is logged and reported as failure, leaving the lists partly rebuilt.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            //Re-Map objects in enabled only
            messageError = "";
            try
            {
                // A fresh link table for each run, so collections from an earlier generation are
                // not reused.
                mLinkTable = new LinkTable();  //Reset LinkTable
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                mExternal._enabledIndoorUnits = new List<FjAirUnit>();
                mExternal._enabledOutdoorUnits = new List<FjAirUnit>();
                mExternal._enabledFJObjects = new List<FJObject>();

                //Create protocol objects only with enabled objects
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    // Disabled objects are skipped on both sides together, so each enabled KNX
                    // object and its FJ partner get the same position in the enabled lists.
                    if (mInternal._knxObjects[i].Enabled)
                    {
                        KnxComObject newKnxObject = new KnxComObject(mInternal._knxObjects[i]);
                        // Holds the enabled position only for now. Until ConstructFJExternalID
                        // replaces it below, it indexes the partner in _enabledFJObjects.
                        newKnxObject.ExternalID = (Int16)mInternal._enabledKnxObjects.Count;
                        mInternal._enabledKnxObjects.Add(newKnxObject);

                        FJObject newFJObject = mExternal._fjObjects[i];
                        // The same position as the KNX partner. CreateConversionsTable uses it to
                        // find that partner, and the link pass collects it into link-table id
                        // lists.
                        newFJObject.externalID = (Int16)mExternal._enabledFJObjects.Count;
                        mExternal._enabledFJObjects.Add(newFJObject);
                    }
                }

                // Must run before the link pass, which copies each object's conversionID into a
                // collection before setting it to 255.
                CreateConversionsTable();


                // Per unit, enabled status objects that read the same signalIndex are merged.
                // Example: three such objects at enabled positions 7, 9 and 12 produce one
                // collection from ids {7,9,12} plus their conversions, and all three then point at
                // it.
                foreach (FjAirUnit unit in mExternal._airUnits)
                {
                    // Only status objects of this unit are considered; control objects keep their
                    // own IDs.
                    var filteredList = mExternal._enabledFJObjects.Where(x => x.isStatus && x.airUnitID == unit.idx).ToList();
                    foreach (int signalIndex in filteredList.Select(x => x.signalIndex).Distinct().ToList())
                    {
                        // signalIndex -1 is excluded, so objects without an external signal are
                        // never linked. A group of one keeps its own ID and conversion.
                        var grouppedObjects = filteredList.Where(x => x.signalIndex == signalIndex && x.isStatus && (x.signalIndex != -1)).ToList();
                        if (grouppedObjects.Count > 1)
                        {
                            List<int> idList = new List<int>();
                            List<int> conversionList = new List<int>();

                            foreach (FJObject obj in grouppedObjects)
                            {
                                idList.Add(obj.externalID);
                                conversionList.Add(obj.conversionID);
                            }
                            int linkID;
                            // The returned ID becomes the external ID of every object in the group
                            // below.
                            linkID = mLinkTable.CreateLinkTableCollection(0, idList, conversionList);

                            for (int i = 0; i < grouppedObjects.Count; i++)
                            {
                                if (grouppedObjects[i].signalIndex == signalIndex)
                                {
                                    // The object is found in _enabledFJObjects by configID so the
                                    // update lands in that list rather than the filtered one. The
                                    // changed value is then stored back by index assignment.
                                    int indexObject = mExternal._enabledFJObjects.FindIndex(x => x.configID == grouppedObjects[i].configID);
                                    if (indexObject != -1)
                                    {
                                        FJObject temp = mExternal._enabledFJObjects[indexObject];
                                        temp.useLinkTable = true;
                                        temp.externalID = (short)linkID;
                                        // 255 is the no-conversion marker also used by
                                        // CreateConversionsTable; the object's conversion is now
                                        // carried in the link-table collection instead.
                                        temp.conversionID = 255;

                                        mExternal._enabledFJObjects[indexObject] = temp;    //It's readOnly object
                                    }
                                }
                            }

                        }

                    }
                }


                mExternal.MountUnitsArray();


                // Replaces each KNX object's temporary ExternalID (its partner's enabled position)
                // with the value ConstructFJExternalID builds from that partner. This runs after
                // linking, so the partner's link-table state is already set.
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    KnxComObject tempKnxObj = new KnxComObject(mInternal._enabledKnxObjects[i]);
                    FJObject tempFjObj = mExternal._enabledFJObjects[tempKnxObj.ExternalID];
                    tempKnxObj.ExternalID = JalvirixFj.ConstructFJExternalID(tempFjObj, false);
                    mInternal._enabledKnxObjects[i] = tempKnxObj;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Assigns a conversion reference to every enabled object on both sides, adding entries to
        /// activeConversions; 255 means none. It needs the enabled lists built and must run before
        /// linking. Exceptions are swallowed: objects reached before a failure keep their new
        /// reference, the rest keep their old one.
        /// </summary>
        private void CreateConversionsTable()
        {
            int i = 0;
            try
            {
                activeConversions = new List<Conversion>();
                // activeMappings refers to the same mRemappings list that InitializeConversions
                // fills.
                activeMappings = mRemappings;

                for (i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    int conversionIDReference = 255;
                    // Only objects with filters or operations get a conversion list. An object
                    // with one filter and no operations gets the reference CreateConversionList
                    // returns; an object with neither keeps 255.
                    if ((mInternal._enabledKnxObjects[i].FilterIDs.Count > 0) || (mInternal._enabledKnxObjects[i].OperationIDs.Count > 0))
                    {
                        conversionIDReference = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                    }
                    KnxComObject temp = new KnxComObject(mInternal._enabledKnxObjects[i]);
                    temp.ConversionID = (short)conversionIDReference;
                    mInternal._enabledKnxObjects[i] = temp;
                }

                for (i = 0; i < mExternal._enabledFJObjects.Count; i++)
                {
                    int conversionIDReference = 255;
                    // The FJ object's externalID still holds its enabled position from
                    // PreXBLActions, which equals its KNX partner's index in _enabledKnxObjects.
                    int indexKnx = mExternal._enabledFJObjects[i].externalID;

                    // An FJ object also gets a conversion list when only its KNX partner has
                    // filters, even if its own lists are empty.
                    if ((mExternal._enabledFJObjects[i].filterIDs.Count > 0) || (mExternal._enabledFJObjects[i].operationIDs.Count > 0) || (mInternal._enabledKnxObjects[indexKnx].FilterIDs.Count > 0))
                    {
                        conversionIDReference = JalvirixConversion.CreateConversionList(mExternal._enabledFJObjects[i].filterIDs, mExternal._enabledFJObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                    }
                    FJObject temp = mExternal._enabledFJObjects[i];
                    temp.conversionID = (short)conversionIDReference;
                    mExternal._enabledFJObjects[i] = temp;
                }

            }
            catch (Exception)
            {

            }
        }

        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";

            return true;
        }

        #endregion

        #region LICENSE

        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            return true;
        }

        /// <summary>
        /// Applies license limits only when licenseType is 0. SIGNALTAGS_100 caps each side at
        /// 10000 objects and allows 16 indoor and 16 outdoor units. Any other code removes the
        /// object limit (-1) and allows 128 of each. Non-numeric text in appLicense makes
        /// Convert.ToInt32 throw to the caller.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int tempApp = Convert.ToInt32(appLicense);

            if (licenseType == 0) //AUTO
            {
                if (tempApp == (int)License.SIGNALTAGS_100)
                {
                    mExternal.maxIndoorUnits = 16;
                    mExternal.maxOutdoorUnits = 16;
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                }
                else
                {
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    mExternal.maxIndoorUnits = 128;
                    mExternal.maxOutdoorUnits = 128;
                }

                // With a finite limit, the group-address limit equals the object limit and the
                // association limit is double: 10000 objects allow 10000 group addresses and 20000
                // associations. With -1, both earlier limits stay as they were.
                if (mInternal.maxObjects != -1)
                {
                    mInternal.maxGAddress = mInternal.maxObjects;
                    mInternal.maxAssociations = (mInternal.maxObjects * 2);
                }

            }
        }

        /// <summary>
        /// Manual selection. SIGNALTAGS_100 sets 10000 objects and 128 units of each kind, and
        /// leaves the group-address and association limits untouched. Other choices clear the
        /// object limit; when a device license string is given, they pass it to
        /// UpdateProjectLicense, which can overwrite these values.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            if (selectedIndex == (int)License.SIGNALTAGS_100)
            {
                mExternal.maxIndoorUnits = 128;
                mExternal.maxOutdoorUnits = 128;
                mInternal.maxObjects = 10000;
                mExternal.maxObjects = 10000;
            }
            else
            {
                mExternal.maxIndoorUnits = 128;
                mExternal.maxOutdoorUnits = 128;
                mInternal.maxObjects = -1;
                mExternal.maxObjects = -1;

                if (deviceLicense != null)
                {
                    UpdateProjectLicense(deviceLicense);
                }
            }
        }

        /// <summary>
        /// Counts enabled objects in the full list, general and virtual ones included. CheckLicense
        /// compares the same enabled set against maxObjects.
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

        /// <summary>
        /// -1 means unlimited.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns the same placeholder text for every license.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            return ("-");
        }

        #endregion

        #region GridView

        /// <summary>
        /// Validates a grid row edit by splitting it. The first GetInternalCols().Count cells go to
        /// the KNX side and the next GetExternalCols().Count to the FJ side, each as cloned cells.
        /// Results are written into oldDataRow itself, since newRow is that same row. Returns null
        /// as soon as either side sets isCorrect false, skipping the later checks.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            DataGridViewRow newRow = oldDataRow;
            DataGridViewRow tempInt = new DataGridViewRow();
            bool enabled = Convert.ToBoolean(oldDataRow.Cells[1].Value);

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Both the source cell and its clone are made editable, so the side's checker
                // starts from writable cells and sets ReadOnly itself; its answer is copied back
                // afterwards.
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                // The value is assigned explicitly on each clone before it is handed to the
                // checker.
                cell.Value = oldDataRow.Cells[i].Value;
                tempInt.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            tempInt = mInternal.CheckThisRow(tempInt, indexChanged, ref isCorrect);
            if (!isCorrect)
            {
                return null;
            }
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                newRow.Cells[i].Value = tempInt.Cells[i].Value;
                newRow.Cells[i].ReadOnly = tempInt.Cells[i].ReadOnly;
            }

            tempInt = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < (mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count); i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempInt.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            // The changed column is shifted into external coordinates: with 12 internal columns,
            // column 14 becomes 2. An edit in an internal column gives a negative index here.
            tempInt = mExternal.CheckThisRow(tempInt, indexChanged - mInternal.GetInternalCols().Count, ref isCorrect);
            if (!isCorrect)
            {
                return null;
            }
            for (int i = mInternal.GetInternalCols().Count; i < (mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count); i++)
            {
                newRow.Cells[i].Value = tempInt.Cells[i - mInternal.GetInternalCols().Count].Value;
                newRow.Cells[i].ReadOnly = tempInt.Cells[i - mInternal.GetInternalCols().Count].ReadOnly;
            }

            // Flags and read-only rules for control versus status are applied last, so they
            // override what either side set.
            newRow = CheckThisRowSpecific(newRow, indexChanged, -1);

            return newRow;
        }

        /// <summary>
        /// Grid refresh requested by the KNX side; the sender is replaced by an empty string.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// sender must be a CellModificationModel; any other type throws InvalidCastException.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel temp = (CellModificationModel)sender;
            UpdateThisSignalGridView(temp, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Cell 0 holds the one-based object number, so a row showing 5 maps to _fjObjects[4].
        /// Control rows show only the W flag; status rows show R and T, with W, U and RI blanked.
        /// Description, values, DPT, the flag columns and the external index and unit description
        /// are then locked.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            int idx = Convert.ToInt32(newDataRow.Cells[0].Value) - 1;

            // Control versus status comes from the FJ partner's isStatus flag, not from any cell
            // in the row.
            if (!mExternal._fjObjects[idx].isStatus)
            {
                //Control
                newDataRow.Cells[mInternal.COL_R].Value = "  ";
                newDataRow.Cells[mInternal.COL_T].Value = "  ";
                newDataRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                // The two-space string is the blank flag value, the same default GetButtonValue
                // returns.
                newDataRow.Cells[mInternal.COL_W].Value = "  "; ;
                newDataRow.Cells[mInternal.COL_U].Value = "  ";
                newDataRow.Cells[mInternal.COL_RI].Value = "  ";
                newDataRow.Cells[mInternal.COL_R].Value = "R";
                newDataRow.Cells[mInternal.COL_T].Value = "T";
            }

            //Cells Read only:
            newDataRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_VALUES].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_U].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_T].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_RI].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_W].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_R].ReadOnly = true;
            // Listening and sending group-address columns are explicitly unlocked for every row,
            // control and status alike.
            newDataRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            newDataRow.Cells[mInternal.COL_SENDING].ReadOnly = false;
            // External column indexes are offset by mInternal.columnsCount because external cells
            // follow the internal ones in the row.
            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].ReadOnly = true;

            return newDataRow;
        }

        /// <summary>
        /// Builds one row per object under updateSignalsMutex, KNX cells first and FJ cells second,
        /// coloured per object. On any exception the mutex is released, rows is null and the
        /// message carries the exception text. On success rows holds one row per object, in object
        /// order.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            updateSignalsMutex.WaitOne();
            List<string[]> lines = new List<string[]>();
            string[] tempInternalLine = new string[mInternal.columnsCount];
            string[] tempExternalLine = new string[mExternal.columnsCount];

            List<DataGridViewRow> auxRow = new List<DataGridViewRow>();
            try
            {
                // The KNX object count drives both sides, which relies on the two lists having the
                // same length.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempRow = new DataGridViewRow();

                    // Both sides append cells to the same row, KNX first, giving the layout other
                    // methods split at mInternal.columnsCount.
                    mInternal.PopulateRow(ref tempRow, i);
                    mExternal.PopulateRow(ref tempRow, i);

                    // ConversionsEnabled returns false in this class, so these columns are skipped
                    // unless a subclass overrides it.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref tempRow, i);
                    }

                    // Back colour comes from the base class by object index; fore colour greys out
                    // objects of disabled devices.
                    Color tempColor = GetRowBackColor(i);
                    Color tempFontColor = GetRowForeColor(i);

                    foreach (DataGridViewCell cell in tempRow.Cells)
                    {
                        cell.Style.BackColor = tempColor;
                        cell.Style.ForeColor = tempFontColor;
                    }
                    // The row is added before CheckThisRowSpecific, which edits and returns the
                    // same row object, so the stored row carries its changes.
                    auxRow.Add(tempRow);
                    // Every object gets a row, hidden or not, so row i always belongs to object i.
                    ApplyRowVisualization(tempRow, i);
                    tempRow = CheckThisRowSpecific(tempRow, -1, auxRow.Count - 1);
                }
            }
            catch (Exception e)
            {
                errorMessage = Resources.message_errorDataGrid + e.Message;
                rows = null;
                updateSignalsMutex.ReleaseMutex();
                return false;
            }
            rows = auxRow;
            errorMessage = "";
            updateSignalsMutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// Adds two cells: a text cell listing the conversions and a button reading "Enabled" or
        /// "-". The button's handler opens frmSelectConversion for the clicked row. It stores the
        /// chosen filters and operations on both objects, updates the text cell to the button's
        /// left and raises UpdateNeedSave.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell columnTemp = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell cellParsed = new DataGridViewTextBoxCell();
            cellParsed.Value = "";

            columnTemp = new DataGridViewTextButtonCell();
            columnTemp.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                Control test = (Control)o;
                // The grid is reached as the button control's grandparent. The first selected cell
                // stands for the clicked row; with several cells selected, the first one decides.
                var parentRow = (DataGridViewCell)((DataGridView)test.Parent.Parent).SelectedCells[0];
                // The captured i is overwritten with the object number from cell 0 of the selected
                // row. The handler therefore edits the object of the row clicked, and that index
                // is also used as the grid row index below.
                i = Convert.ToInt32(parentRow.OwningRow.Cells[0].Value) - 1;
                DataGridViewCell cell = ((DataGridView)test.Parent.Parent).Rows[i].Cells[parentRow.ColumnIndex - 1];
                ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._fjObjects[i]);

                using (frmSelectConversion temp = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.KNX, External_Protocol.FUJITSU))
                {
                    temp.ShowDialog();
                    if (temp.saveResults)
                    {
                        // ReplaceConversions returns the updated object, which is stored back at
                        // the same index on each side.
                        mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], temp.InternalObject);
                        mExternal._fjObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._fjObjects[i], temp.ExternalObject);

                        // Any filter or operation on either side marks the row Enabled; an empty
                        // selection clears the text and shows "-".
                        if ((temp.InternalObject.filterIDs.Count != 0) || (temp.InternalObject.operationIDs.Count != 0) || (temp.ExternalObject.filterIDs.Count != 0) || (temp.ExternalObject.operationIDs.Count != 0))
                        {
                            cell.Value = JalvirixConversion.CreateStringFromConversions(temp.InternalObject.filterIDs, temp.InternalObject.operationIDs, temp.ExternalObject.filterIDs, temp.ExternalObject.operationIDs, -1);
                            e.Text = "Enabled";
                        }
                        else
                        {
                            cell.Value = "";
                            e.Text = "-";
                        }

                        UpdateNeedSave(string.Empty, e);
                    }
                }
                // Marked handled whether or not the dialog was saved.
                e.Handled = true;
            };

            // The initial state of both cells comes from the filters and operations already stored
            // on the two objects.
            if ((mInternal._knxObjects[i].FilterIDs.Count != 0) || (mInternal._knxObjects[i].OperationIDs.Count != 0) || (mExternal._fjObjects[i].filterIDs.Count != 0) || (mExternal._fjObjects[i].operationIDs.Count != 0))
            {
                cellParsed.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._fjObjects[i].filterIDs, mExternal._fjObjects[i].operationIDs);
                columnTemp.Value = "Enabled";
            }
            else
            {
                columnTemp.Value = "-";
            }

            // The text cell is added before the button; the handler relies on this order when it
            // writes to ColumnIndex - 1.
            row.Cells.Add(cellParsed);
            row.Cells.Add(columnTemp);

            //Not allowed to modify virtual signals from datagridview
            if (mInternal._knxObjects[i].IsVirtual)
            {
                // Virtual rows get a read-only button, so their conversions cannot be changed from
                // the grid.
                columnTemp.ReadOnly = true;
            }
        }

        /// <summary>
        /// Saves a grid row back into the objects. The KNX and FJ cell ranges are cloned into
        /// separate rows and saved by each side at the object index from cell 0, the same split
        /// CheckThisRow uses.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempInt = new DataGridViewRow();
            int idx = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempInt.Cells.Add(cell);
            }

            mInternal.SaveThisRow(tempInt, idx);
            tempInt = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < (mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count); i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempInt.Cells.Add(cell);
            }
            mExternal.SaveThisRow(tempInt, idx);
        }

        /// <summary>
        /// Removes the object at index from both lists, then renumbers every remaining object so
        /// ConfigID and ExternalID equal its position. Deleting index 3 of 10 turns former 4..9
        /// into 3..8. Callers that remove several objects go in descending configID, so each
        /// removal leaves the lower indexes valid.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._knxObjects.RemoveAt(index);
            mExternal._fjObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._fjObjects.Count;

            // Renumbering keeps configID usable as a list index, which ModifyThisUnitSignals and
            // CalculteIdToInsert rely on.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject temp = new KnxComObject(mInternal._knxObjects[i]);
                temp.ConfigID = (short)i;
                temp.ExternalID = (short)i;

                mInternal._knxObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject temp = mExternal._fjObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;

                mExternal._fjObjects[i] = temp;
            }
        }

        /// <summary>
        /// Rows are generated from the unit configuration, so no row can be removed on its own from
        /// the grid.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Control objects are those whose FJ partner is not a status object; CheckThisRowSpecific
        /// applies the same test.
        /// </summary>
        internal bool IsControl(int index)
        {
            if (!mExternal._fjObjects[index].isStatus)
            {
                return true;
            }

            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._knxObjects[index].IsGeneral)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// groupID parity picks between the two variants of base colour 5: even groups get one, odd
        /// groups the other.
        /// </summary>
        private Color GetColorTemplate(int groupID, bool dark)
        {
            if (groupID % 2 == 0)
            {
                return JalvirixColors.GetBaseColor(5, false);
            }
            else
            {
                return JalvirixColors.GetBaseColor(5, true);
            }
        }

        /// <summary>
        /// Rows whose FJ object belongs to a disabled device are greyed out; ApplyRowVisualization
        /// uses the same test to hide them.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._fjObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }

            return Color.Black;
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure: at least one enabled
        /// object, KNX parameters, FJ parameters, license limits, then each enabled object.
        /// firstError must come in as -1. Only CheckObjects changes it, and any other value is
        /// reported as a signal error.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            // No KNX objects enabled
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            //Check KNX Parameters. Error --> Go to Internal Protocol
            if (!this.CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }

            //Check FJ Parameters
            if (!mExternal.CheckFJParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }

            // If License has a commented error, we stop.
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }

            // CheckObjects returns "0" when every object passes, and that string becomes
            // errorMessage even then.
            errorMessage = CheckObjects(ref firstError);
            // Any value other than -1 after CheckObjects means an object failed.
            if (firstError != -1)
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }

            error = ErrorCheckProject.NO_ERROR;
            return true;
        }

        /// <summary>
        /// There are no KNX-specific parameter checks here; this always passes.
        /// </summary>
        private bool CheckKNXParams()
        {

            return true;
        }

        /// <summary>
        /// Drops filter and operation references whose ConversionIndex is past the end of mFilters
        /// or mOperations; with 3 filters, any reference to index 3 or higher is removed. Lists are
        /// walked backwards so RemoveAt never shifts entries still to be visited.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            //Change FilterID and ConversionID referneces that are simmilar to Conversion Indenxes
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject temp = new KnxComObject(mInternal._knxObjects[i]);

                for (int tempCount = temp.FilterIDs.Count; tempCount > 0; tempCount--)
                {
                    if (temp.FilterIDs[tempCount - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        temp.FilterIDs.RemoveAt(tempCount - 1);
                    }
                }

                for (int tempCount = temp.OperationIDs.Count; tempCount > 0; tempCount--)
                {
                    if (temp.OperationIDs[tempCount - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        temp.OperationIDs.RemoveAt(tempCount - 1);
                    }
                }

                // Stored back by index, so the list holds the pruned object.
                mInternal._knxObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._fjObjects.Count; i++)
            {
                FJObject temp = mExternal._fjObjects[i];

                for (int tempCount = temp.filterIDs.Count; tempCount > 0; tempCount--)
                {
                    if (temp.filterIDs[tempCount - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(tempCount - 1);
                    }
                }

                for (int tempCount = temp.operationIDs.Count; tempCount > 0; tempCount--)
                {
                    if (temp.operationIDs[tempCount - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(tempCount - 1);
                    }
                }
                mExternal._fjObjects[i] = temp;
            }

        }

        /// <summary>
        /// Prepares the KNX settings form for embedding and subscribes to its changes. General
        /// fields go to UpdateInfoInternal. Operating-mode, fan-speed, vane-position and
        /// temperature-sensor changes each regenerate every unit's signals.
        /// </summary>
        public override Form LoadInternalForm()
        {

            var internalForm = (frmInternalKNX_HVAC)GetInternalForm();
            internalForm.UpdateInfo += UpdateInfoInternal;
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;
            internalForm.SetVanesPosition(true);
            internalForm.UpdateOpMode += UpdateOpMode;
            internalForm.UpdateFanSpeed += UpdateFanSpeed;
            internalForm.UpdateVanePos += UpdateVanePos;
            internalForm.UpdateTempSensor += UpdateTempSensor;
            return internalForm;
        }
        /// <summary>
        /// Prepares the FJ form for embedding. Its add, remove, enable, modify and initialise
        /// events go to the handlers that keep the signal lists in step with the unit list.
        /// </summary>
        public override Form LoadExternalForm()
        {
            var externalForm = (frmExternalFj)GetExternalForm();
            externalForm.UpdateInfo += UpdateInfoExternal;
            externalForm.AddUnit += AddUnit;
            externalForm.RemoveUnit += RemoveUnit;
            externalForm.EnableUnit += EnableUnit;
            externalForm.ModifyUnit += ModifyUnit;
            externalForm.InitializeUnits += InitializeUnits;
            externalForm.StopUpdate += StopUpdate;
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;

            return externalForm;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks only enabled objects, in list order, and returns the first message other than
        /// "0". firstError is updated through CheckProjectObjects.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Disabled objects are not checked at all.
            var tempObjects = mInternal._knxObjects.Where(x => x.Enabled).ToList();


            for (int i = 0; i < tempObjects.Count; i++)
            {
                string publish = mInternal.CheckProjectObjects(tempObjects[i], ref firstError);
                if (publish != "0")
                {
                    return publish;
                }
            }
            return "0";
        }

        /// <summary>
        /// Builds temporary enabled lists so the KNX side can mount group addresses and
        /// associations from them, then compares those and the enabled count with the limits (-1
        /// means unlimited). Example: maxGAddress 10000 with 10001 mounted addresses fails with
        /// error_maxGA followed by 10000. The lists are cleared only on success; a failure returns
        /// with them still filled.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {

            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledFJObjects = new List<FJObject>();

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled)
                {
                    KnxComObject newKnxObject = new KnxComObject(mInternal._knxObjects[i]);
                    newKnxObject.ExternalID = (Int16)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(newKnxObject);

                    // FJ entries are added as they are, without the renumbering applied to the KNX
                    // copies.
                    mExternal._enabledFJObjects.Add(mExternal._fjObjects[i]);
                }
            }

            // Group addresses are mounted and checked before associations; the object count comes
            // last.
            mInternal.MountGroupAddressesObject();
            if (mInternal.maxGAddress != -1 && mInternal._groupAddresses.Count > mInternal.maxGAddress)
            {
                errorMessage = Resources.error_maxGA + mInternal.maxGAddress.ToString();
                return false;
            }

            mInternal.MountAssociationsObject();
            if (mInternal.maxAssociations != -1 && mInternal._associations.Count > mInternal.maxAssociations)
            {
                errorMessage = Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                return false;
            }

            if (mInternal.maxObjects != -1 && mInternal._enabledKnxObjects.Count > mInternal.maxObjects)
            {
                errorMessage = Resources.error_maxObjects + mInternal.maxObjects.ToString();
                return false;
            }

            // Emptied after a passing check; PreXBLActions rebuilds both lists with final IDs.
            mInternal._enabledKnxObjects.Clear();
            mExternal._enabledFJObjects.Clear();

            errorMessage = "";

            return true;
        }

        #endregion

        #region Com methods

        /// <summary>
        /// Routes a change-of-value line: lines starting with "0" go to the KNX side, anything else
        /// to the FJ side. On any exception the error is logged and id and value are both set to
        /// -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // The check runs twice so a CR LF pair is removed: "x\r\n" becomes "x\r", then
                // "x".
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.StartsWith("0"))
                {
                    //Internal
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.PraseExternalChangeOfValue(line, ref value, ref id);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + e.Message);
                id = -1;
                value = -1;
            }

        }

        /// <summary>
        /// Column 1 goes to the KNX side, which also receives the row index; any other column goes
        /// to the FJ side. Failures are logged and return an empty string.
        /// </summary>
        public override String CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16")
        {
            string newValue = "";

            try
            {
                if (columnIndex == 1)
                {
                    //Internal
                    newValue = mInternal.CreateInternalUpdateValueLine(value, objectId, rowIndex);
                }
                else
                {
                    newValue = mExternal.CreateExternalUpdateValueLine(value, objectId);
                }

                return newValue;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Same column rule as CreateUpdateValueLine: 1 asks the KNX side, any other value the FJ
        /// side. Failures return an empty string.
        /// </summary>
        public override String CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string temp;

                //Column = 1 Internal
                if (columnIndex == 1)
                {
                    temp = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                //Column = 2 External
                else
                {
                    temp = mExternal.CreateExternalAskValueLine(objConfigID);
                }

                return temp;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds both ask lines for one object, KNX at index 0 and FJ at index 1. If either
        /// throws, both come back empty.
        /// </summary>
        public override String[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] temp = new string[2];
                temp[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                temp[1] = mExternal.CreateExternalAskValueLine(objConfigID);
                return temp;
            }
            catch (Exception e)
            {
                string[] temp = new string[2] { "", "" };

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return temp;
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// Loads objects from an imported grid, appending when addSignals is true and replacing
        /// both lists otherwise. Both lists are snapshotted first. On any exception the snapshots
        /// are restored, counts reset and a message box names the failing row, so a partial import
        /// never remains.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._knxObjectsForRestore = new List<KnxComObject>();
            // ToList snapshots taken before any change; restored on failure and cleared on
            // success.
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();

            mExternal._fjObjectsForRestore = new List<FJObject>();
            mExternal._fjObjectsForRestore = mExternal._fjObjects.ToList();

            // Stays -1 until the first row starts; that value selects the message without a row
            // number.
            int i = -1;

            try
            {
                // Appending keeps existing objects and numbers new ones from the current counts.
                if (addSignals)
                {
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        bool isVirtual = false;

                        // A unit description of "-" marks the row virtual. A null cell value
                        // throws here, which triggers the restore path.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].Value.ToString() == "-") isVirtual = true;

                        // Each side reads its own column range, KNX from column 0 and FJ from
                        // mInternal.columnsCount. Each new object takes the current count as its
                        // index, keeping the two sides aligned.
                        KnxComObject knxObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual);
                        mInternal._knxObjects.Add(knxObj);
                        mInternal.objectsCount++;

                        FJObject fjObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._fjObjects.Add(fjObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    // Replacing starts both lists and counts from zero, so imported row n becomes
                    // object n.
                    mInternal._knxObjects.Clear();
                    mExternal._fjObjects.Clear();

                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        bool isVirtual = false;

                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNITDESC].Value.ToString() == "-") isVirtual = true;

                        KnxComObject knxObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual);
                        mInternal._knxObjects.Add(knxObj);
                        mInternal.objectsCount++;

                        FJObject fjObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._fjObjects.Add(fjObj);
                        mExternal.objectsCount++;
                    }
                }
                // Counts are re-read from the lists and the snapshots dropped once every row has
                // succeeded.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._fjObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._fjObjectsForRestore.Clear();

            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);

                if (i == -1)
                {
                    // Application.OpenForms[0] serves as the owner of the message box.
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + i.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Restored from the snapshots, so a failed import leaves both lists as they were
                // before the call.
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._fjObjects = mExternal._fjObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._fjObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._fjObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks an imported row: the KNX column range first, then, only if that is not ERROR, the
        /// FJ range and the conversion columns. RowValidation values are compared as ordered, and
        /// the larger one is returned. Example: internal OK and an external result with a higher
        /// value returns the external result and its message.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation _validation = RowValidation.OK;
            DataGridViewRow tempInt = new DataGridViewRow();

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                tempInt.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            _validation = mInternal.CheckThisExcelRow(tempInt, out errorMessage);

            if (_validation != RowValidation.ERROR)
            {
                DataGridViewRow tempExt = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < (mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count); i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    tempExt.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                string externalMessage;
                RowValidation externalValidation = mExternal.CheckThisExcelRow(tempExt, out externalMessage);
                // A larger external result wins and brings its own message.
                if (externalValidation > _validation)
                {
                    errorMessage = externalMessage;
                    return externalValidation;
                }

                RowValidation conversionValidation = CheckConversionRowIntegrity(row);
                // Compared with the external result, not the internal one; when it wins,
                // errorMessage still holds the internal message.
                if (conversionValidation > externalValidation)
                {
                    return conversionValidation;
                }
            }

            return _validation;
        }

        #endregion

        #region PRIVATE METHODS

        #region Update InternalBoxForm

        /// <summary>
        /// Applies KNX settings edits by control name: the physical address text and the
        /// extended-addresses checkbox. UpdateNeedSave is raised only when the stored value
        /// actually changes, so re-entering the same value leaves the project unchanged.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control updatedControl = (Control)sender;
            bool needForceSave = false;
            switch (updatedControl.Name)
            {
                case "tb_physicalAddress":
                    Int32 tempPhysicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(updatedControl.Text);
                    if (mInternal.physicalAddress != tempPhysicalAddress)
                    {
                        needForceSave = true;
                    }
                    mInternal.physicalAddress = tempPhysicalAddress;
                    break;
                case "cb_useExtAddresses":
                    CheckBox tempCheck = (CheckBox)sender;
                    if (mInternal.useExtendedAddresses != tempCheck.Checked)
                    {
                        needForceSave = true;
                    }
                    mInternal.useExtendedAddresses = tempCheck.Checked;
                    break;

            }

            if (needForceSave)
            {
                UpdateNeedSave(sender, e);
            }
        }

        #endregion

        #region Update external Form

        /// <summary>
        /// Applies FJ settings edits by control name: the source unit number and the temperature
        /// mode. Only real changes raise UpdateNeedSave.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control updatedControl = (Control)sender;
            bool needForceSave = false;
            switch (updatedControl.Name)
            {
                case "nb_sourceNumber":
                    NumericUpDown tempNumeric = (NumericUpDown)sender;
                    if (mExternal.sourceUnitNumber != (int)tempNumeric.Value)
                    {
                        needForceSave = true;
                    }
                    mExternal.sourceUnitNumber = (int)tempNumeric.Value;
                    break;
                case "cb_tempMode":
                    ComboBox tempCombobox = (ComboBox)sender;
                    // Convert.ToBoolean maps SelectedIndex 0 to false and any other index,
                    // including -1 when nothing is selected, to true.
                    if (mExternal.temperatureCelsius != Convert.ToBoolean(tempCombobox.SelectedIndex))
                    {
                        needForceSave = true;
                    }
                    mExternal.temperatureCelsius = Convert.ToBoolean(tempCombobox.SelectedIndex);
                    // A changed mode triggers a grid refresh through ModifyUnitsInSignals before
                    // the save flag is raised.
                    if (needForceSave) ModifyUnitsInSignals(mExternal.temperatureCelsius);
                    break;
            }

            if (needForceSave)
            {
                UpdateNeedSave(sender, e);
            }
        }

        private void ModifyUnitsInSignals(bool changeToCelsius)
        {
            UpdateSignalsGridView(string.Empty, new EventArgs());
        }

        /// <summary>
        /// sender is the edited unit, used as a template; Args[0] is its position in _airUnits and
        /// Args[1] says whether to redraw the grid. A copy replaces the stored unit. Signals are
        /// not regenerated here, and UpdateNeedSave is always raised.
        /// </summary>
        private void ModifyUnit(object sender, MyEventArgs e)    //Template Airunit and Index
        {
            var temp = e;
            FjAirUnit newAirUnit = new FjAirUnit((FjAirUnit)sender);
            int index = (int)temp.Args[0];
            bool updateGridView = (bool)temp.Args[1];
            mExternal._airUnits[index] = newAirUnit;

            if (updateGridView)
            {
                UpdateSignalsGridView(string.Empty, e);
            }

            UpdateNeedSave(string.Empty, e);
        }

        private void UpdateUnits(object sender, EventArgs e)
        {
            // sender must be a List<FjAirUnit>; that list object itself becomes the unit list. No
            // signals are created or removed.
            List<FjAirUnit> tempUnits = (List<FjAirUnit>)sender;
            mExternal._airUnits = tempUnits;

            UpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// Takes the new unit list from the event args, then rebuilds the signal block of the unit
        /// at e.unitIndex.
        /// </summary>
        private void ModifyUnitType(object sender, UnitModifiedEventArgs e)
        {
            mExternal._airUnits = e.airUnits;
            ChangeUnitType(e.unitIndex);

            UpdateSignalsGridView(string.Empty, e);

        }

        private void ModifyThisUnitSignals(int unitIndex)
        {
            // configID serves as an index into _knxObjects, which holds while IDs equal list
            // positions, as DeleteObject leaves them.
            var objectsToModify = mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).ToList();
            foreach (FJObject temp in objectsToModify)
            {
                mInternal._knxObjects[temp.configID] = ModifyThisObjectName(mInternal._knxObjects[temp.configID], mExternal._airUnits[unitIndex]);
            }
        }

        /// <summary>
        /// Deletes and recreates one unit's block, so its size follows the unit's new type: indoor
        /// units get the configurable block, outdoor units six signals. Both lists are then sorted
        /// by config ID to restore alignment.
        /// </summary>
        private void ChangeUnitType(int unitIndex)
        {
            //Delete objects of that unit:
            DeleteUnitSignals(unitIndex);

            //Create new objects:
            CreateUnitSignals(mExternal._airUnits[unitIndex]);

            //reorder both lists
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            // Sorting both lists by the same key keeps position i on each side pointing at partner
            // objects.
            mExternal._fjObjects = mExternal._fjObjects.OrderBy(o => o.configID).ToList();
        }

        /// <summary>
        /// Deletes the highest configID first, so each DeleteObject leaves the lower configIDs
        /// still waiting in the list unchanged.
        /// </summary>
        private void DeleteUnitSignals(int unitIndex)
        {
            var knxObjectsToRemove = mExternal._fjObjects.Where(x => x.airUnitID == unitIndex).OrderByDescending(x => x.configID).ToList();
            foreach (FJObject temp in knxObjectsToRemove)
            {
                DeleteObject(temp.configID);
            }
        }

        /// <summary>
        /// Inserts one unit's block right after the blocks of lower-index units. It finds the
        /// insertion ID, counts the objects the unit needs, passes the slot before it and that
        /// count to IncrementIdxConfig on both sides, creates the objects from that ID, then sorts
        /// both lists. Example: with ten general objects and a 33-object unit 0, unit 1 starts at
        /// ID 43.
        /// </summary>
        public void CreateUnitSignals(FjAirUnit unit)
        {
            int idxToIncrement = CalculteIdToInsert(unit.idx);
            int signalsToAdd = GetSignalsToAdd(unit.idx, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig, mInternal.tempSensorConfig);

            //Update Indexes
            mInternal.IncrementIdxConfig(idxToIncrement - 1, signalsToAdd);
            // Both sides get identical arguments, so their config IDs move together.
            // GetSignalsToAdd must return exactly the number of objects the create call below
            // makes.
            mExternal.IncrementIdxConfig(idxToIncrement - 1, signalsToAdd);

            // isIndoor picks the block type; GetSignalsToAdd tests the same flag through
            // _airUnits[unit.idx].
            if (unit.isIndoor)
            {
                CreateIndoorSignalsWithParams(unit, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig, mInternal.tempSensorConfig, idxToIncrement);
            }
            else
            {
                CreateOutdoorSignalsWithParams(unit, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.vanePositionConfig, mInternal.tempSensorConfig, idxToIncrement);
            }

            // Sorting by config ID moves the new block into place on both sides and restores the
            // index alignment the rest of the class depends on.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._fjObjects = mExternal._fjObjects.OrderBy(x => x.configID).ToList();
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._fjObjects.Count;
        }

        /// <summary>
        /// Predicts how many objects CreateIndoorSignalsWithParams or
        /// CreateOutdoorSignalsWithParams will make, and must follow the same branches. Outdoor
        /// units always need 6. An indoor unit always needs 25. With the HVAC control-mode DPT,
        /// enumerated fan speed without med-low, enumerated vanes, and no bits, auto or sensor, it
        /// needs 25+2+2+4 = 33. With every option on, it needs 80.
        /// </summary>
        private int GetSignalsToAdd(int unitIndex, OperatingMode opMode, FanSpeed fanSpeed, VanePosition vanePos, KnxTempSensor knxTempSensor)
        {

            // Reads the unit from _airUnits by index, so unitIndex must be a valid position there;
            // CreateUnitSignals passes unit.idx.
            if (!mExternal._airUnits[unitIndex].isIndoor) return COUNT_OU_SIGNALS;

            //IU COUNT
            int count = 0;

            //Count standard IU signals
            count++; //SIG_KNX_FJ_IU_S_EXIST
            count++; //SIG_KNX_FJ_IU_C_ONOFF
            count++; //SIG_KNX_FJ_IU_S_ONOFF


            //Count Operating Modes
            //---DPT 20.105
            if ((opMode.OpmodeDpt == DptOpmode.DPT_HVAC_CONTRMODE) || (opMode.OpmodeDpt == (Base_Dpt_Hvac.DPT_5X)))
            {
                // HVAC control mode and the 5.x base each add one control and one status object;
                // any other base DPT adds none.
                count++; //SIG_KNX_FJ_IU_C_OPMODE_HVAC
                count++; //SIG_KNX_FJ_IU_S_OPMODE_HVAC
            }
            //---DPT 1.100
            if (opMode.Dpt1100Enabled)
            {
                // The 1.100 cooling/heating pair is independent of the base DPT and of the bit
                // objects.
                count++; //SIG_KNX_FJ_IU_C_MODE_COOLHEAT
                count++; //SIG_KNX_FJ_IU_S_MODE_COOLHEAT;
            }
            //---DPT 5.001
            if (opMode.Dpt5001Enabled)
            {
                // The two 5.001 objects are control-only, so this adds two controls and no status.
                count++; //SIG_KNX_FJ_IU_C_MODEON_HEAT
                count++; //SIG_KNX_FJ_IU_C_MODEON_COOL
            }
            //---DPT 1.001
            if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
            {
                // With both bit directions, each of the five modes gets a control and a status
                // object (10). With only one direction, five objects are counted.
                count++; //SIG_KNX_FJ_IU_C_MODE_AUTO;
                count++; //SIG_KNX_FJ_IU_S_MODE_AUTO;
                count++; //SIG_KNX_FJ_IU_C_MODE_HEAT;
                count++; //SIG_KNX_FJ_IU_S_MODE_HEAT;
                count++; //SIG_KNX_FJ_IU_C_MODE_COOL;
                count++; //SIG_KNX_FJ_IU_S_MODE_COOL;
                count++; //SIG_KNX_FJ_IU_C_MODE_FAN;
                count++; //SIG_KNX_FJ_IU_S_MODE_FAN;
                count++; //SIG_KNX_FJ_IU_C_MODE_DRY;
                count++; //SIG_KNX_FJ_IU_S_MODE_DRY;
            }
            else if (opMode.BitControlEnabled || opMode.BitStatusEnabled)
            {
                count++; //SIG_KNX_FJ_IU_C_MODE_AUTO;
                count++; //SIG_KNX_FJ_IU_C_MODE_HEAT;
                count++; //SIG_KNX_FJ_IU_C_MODE_COOL;
                count++; //SIG_KNX_FJ_IU_C_MODE_FAN;
                count++; //SIG_KNX_FJ_IU_C_MODE_DRY;
            }

            //Fan Speed
            //---Enum 
            if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1) && !fanSpeed.MedLowEnabled)
            {
                // Exactly one of the four enumerated/scaling pairs is counted, chosen by DptValue
                // and MedLowEnabled; any other DptValue adds nothing.
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_ENUM
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_ENUM
            }
            //---Scale
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE3) && !fanSpeed.MedLowEnabled)
            {
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_SCALE
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_SCALE
            }
            //---Enum 
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1) && fanSpeed.MedLowEnabled)
            {
                count++; //SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM
                count++; //SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM
            }
            //---Scale  
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE3) && fanSpeed.MedLowEnabled)
            {
                count++; //SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM
                count++; //SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM
            }
            //---DPT 1.001
            if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
            {
                // Med-low and med-high add a pair each only with MedLowEnabled. Both bit
                // directions therefore give 8 objects without it and 12 with it.
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_LOW;
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_LOW;
                if (fanSpeed.MedLowEnabled)
                {
                    count++; //SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW;
                    count++; //SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW;
                }
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_MED;
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_MED;
                if (fanSpeed.MedLowEnabled)
                {
                    count++; //SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH;
                    count++; //SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH;
                }
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_HIGH;
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_HIGH;
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_QUIET;
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_QUIET;
            }
            else if (fanSpeed.BitControlEnabled)
            {
                // With one bit direction, one object per speed: 4 without med-low, 6 with it.
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_LOW;
                if (fanSpeed.MedLowEnabled)
                {
                    count++; //SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW;
                }
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_MED;
                if (fanSpeed.MedLowEnabled)
                {
                    count++; //SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH;
                }
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_HIGH;
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_QUIET;
            }
            else if (fanSpeed.BitStatusEnabled)
            {
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_LOW;
                if (fanSpeed.MedLowEnabled)
                {
                    count++; //SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW;
                }
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_MED;
                if (fanSpeed.MedLowEnabled)
                {
                    count++; //SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH;
                }
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_HIGH;
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_QUIET;
            }

            // The Man/Auto pair depends only on AutoEnabled, not on the DPT or bit choices.
            if (fanSpeed.AutoEnabled)
            {
                count++; //SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO
                count++; //SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO
            }

            //Vane Positions
            //---UD Enum 
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
            {
                // Up-down enumerated or scaling pair, by DptValue. The four position bits follow:
                // 8 objects with both directions, 4 with one.
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_ENUM
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_ENUM
            }
            //---UD Scale
            else if (vanePos.DptValue == DptVanePosition.DPT_VALUE3)
            {
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_SCALE
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_SCALE
            }
            //---DPT 1.001
            if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
            {
                //DPT1 vane 0
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS1
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS1
                //DPT1 vane 1
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS2
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS2
                //DPT1 vane 2
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS3
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS3
                //DPT1 vane 3
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS4
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS4
            }
            else if (vanePos.BitControlEnabled)
            {
                //DPT1 vane 0
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS1
                //DPT1 vane 1
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS2
                //DPT1 vane 2
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS3
                //DPT1 vane 3
                count++; //SIG_KNX_FJ_IU_C_VANES_UD_POS4
            }
            else if (vanePos.BitStatusEnabled)
            {
                //DPT1 vane 0
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS1
                //DPT1 vane 1
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS2
                //DPT1 vane 2
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS3
                //DPT1 vane 3
                count++; //SIG_KNX_FJ_IU_S_VANES_UD_POS4
            }

            // Swing pairs are counted unconditionally, matching the unconditional create calls.
            count++; //SIG_KNX_FJ_IU_C_VANES_UD_SWING
            count++; //SIG_KNX_FJ_IU_S_VANES_UD_SWING

            //---LR Enum
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
            {
                // Left-right mirrors up-down with five positions: 10 bit objects with both
                // directions, 5 with one.
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_ENUM;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_ENUM;
            }
            //---LR Scale
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE3)
            {
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_SCALE;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_SCALE;
            }
            //---DPT 1.001 LR
            if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
            {
                //DPT1 vane 0
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS1;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS1;
                //DPT1 vane 1
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS2;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS2;
                //DPT1 vane 2
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS3;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS3;
                //DPT1 vane 3
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS4;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS4;
                //DPT1 vane 4
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS5;
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS5;
            }
            else if (vanePos.BitControlEnabled)
            {
                //DPT1 vane 0
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS1;
                //DPT1 vane 1
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS2;
                //DPT1 vane 2
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS3;
                //DPT1 vane 3
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS4;
                //DPT1 vane 4
                count++; //SIG_KNX_FJ_IU_C_VANES_LR_POS5;
            }
            else if (vanePos.BitStatusEnabled)
            {
                //DPT1 vane 0
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS1;
                //DPT1 vane 1
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS2;
                //DPT1 vane 2
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS3;
                //DPT1 vane 3
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS4;
                //DPT1 vane 4
                count++; //SIG_KNX_FJ_IU_S_VANES_LR_POS5;
            }

            count++; //SIG_KNX_FJ_IU_C_VANES_LR_SWING;
            count++; //SIG_KNX_FJ_IU_S_VANES_LR_SWING;

            // The setpoint pair and the AC ambient temperature are always present; the KNX ambient
            // temperature object only when the sensor is enabled.
            count++; //SIG_KNX_FJ_IU_C_SETPOINT
            count++; //SIG_KNX_FJ_IU_S_SETPOINT
            count++; //SIG_KNX_FJ_IU_S_AMBTEMP
            if (knxTempSensor.Enabled)
            {
                count++; //SIG_KNX_FJ_IU_C_KNXAMBTEMP
            }

            // These 15 error, emergency, filter, remote-control and thermostat objects close every
            // indoor block.
            count++; //SIG_KNX_FJ_IU_S_ERROR
            count++; //SIG_KNX_FJ_IU_S_ERRORCODE
            count++; //SIG_KNX_FJ_IU_S_EMERGENCY
            count++; //SIG_KNX_FJ_IU_S_FILTERSIGN
            count++; //SIG_KNX_FJ_IU_C_FILTERRESET
            count++; //SIG_KNX_FJ_IU_C_RC_ALL
            count++; //SIG_KNX_FJ_IU_S_RC_ALL
            count++; //SIG_KNX_FJ_IU_C_RC_ONOFF
            count++; //SIG_KNX_FJ_IU_S_RC_ONOFF
            count++; //SIG_KNX_FJ_IU_C_RC_MODE
            count++; //SIG_KNX_FJ_IU_S_RC_MODE
            count++; //SIG_KNX_FJ_IU_C_RC_SETPOINT
            count++; //SIG_KNX_FJ_IU_S_RC_SETPOINT
            count++; //SIG_KNX_FJ_IU_C_THERMOSTATOFF
            count++; //SIG_KNX_FJ_IU_S_THERMOSTATOFF

            return count;
        }

        /// <summary>
        /// Returns the object unchanged; names stay as generated unless the user edits them.
        /// </summary>
        private KnxComObject ModifyThisObjectName(KnxComObject knxObject, FjAirUnit airUnit)
        {
            //Need to be disabled, we can clear description adn gives to the user the responsiblity of naming

            return knxObject;
        }

        #endregion

        #region External Form

        /// <summary>
        /// Appends a copy of the unit passed as sender; its signals are created only once it is
        /// enabled.
        /// </summary>
        private void AddUnit(object sender, EventArgs e)
        {
            FjAirUnit newAirUnit = new FjAirUnit((FjAirUnit)sender);
            mExternal._airUnits.Add(newAirUnit);
        }

        /// <summary>
        /// Args[0] is the unit's position and Args[1] whether to refresh. Enabling inserts the
        /// unit's block; disabling deletes every object with that airUnitID. UpdateNeedSave and the
        /// redraw happen only when Args[1] is true.
        /// </summary>
        private void EnableUnit(object sender, EventArgs e)
        {
            MyEventArgs temp = (MyEventArgs)e;
            int index = (int)temp.Args[0];
            bool updateGridView = (bool)temp.Args[1];

            FjAirUnit newAirUnit = new FjAirUnit((FjAirUnit)sender);

            // A position past the end leaves the list unchanged, but the unit's signals are still
            // created or deleted below.
            if (mExternal._airUnits.Count > index)
            {
                mExternal._airUnits[index] = newAirUnit;
            }

            if (newAirUnit.enabled)
            {
                CreateUnitSignals(newAirUnit);
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._fjObjects.Count;
            }
            else
            {
                //Modify Project Info
                DeleteUnitSignals(newAirUnit.idx);
            }

            if (updateGridView)
            {
                UpdateNeedSave(string.Empty, e);
                UpdateSignalsGridView(string.Empty, e);
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// sender is the removed unit's index. Its objects are deleted highest configID first. Then
        /// every object of a later unit has airUnitID lowered by one: after removing unit 2, unit
        /// 3's objects carry 2.
        /// </summary>
        private void RemoveUnit(object sender, EventArgs e)
        {
            int idxDeleted = (int)sender;

            mExternal.RemoveUnitFromList(idxDeleted);

            var knxObjectsToRemove = mExternal._fjObjects.Where(x => x.airUnitID == idxDeleted).OrderByDescending(x => x.configID).ToList();
            foreach (var objectTemp in knxObjectsToRemove)
            {
                DeleteObject(objectTemp.configID);
            }

            for (int tempIndex = 0; tempIndex < mExternal._fjObjects.Count; tempIndex++)
            {
                //Index - 1 
                FJObject temp = mExternal._fjObjects[tempIndex];
                // General objects (-1) and objects of lower units keep their airUnitID.
                if (temp.airUnitID > idxDeleted)
                    temp.airUnitID--;
                mExternal._fjObjects[tempIndex] = temp;
            }

            UpdateSignalsGridView(string.Empty, e);
            UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Takes the new unit list from the sender, deletes every unit signal (the general signals
        /// have airUnitID -1 and are kept), then creates signals for every enabled unit in the list.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<FjAirUnit> temp = (List<FjAirUnit>)sender;
            // Stores copies made with the FjAirUnit copy constructor rather than the objects from
            // sender.
            mExternal._airUnits = temp.ConvertAll(x => new FjAirUnit(x));
            // Every object except the general ones (-1) is deleted, in descending configID, so
            // DeleteObject's renumbering does not move objects still waiting.
            var tempObjectsUnits = mExternal._fjObjects.Where(x => x.airUnitID != -1).OrderByDescending(x => x.configID).ToList();
            foreach (var temp3 in tempObjectsUnits)
            {
                DeleteObject(temp3.configID);
            }

            // Units are processed in list order, and CreateUnitSignals places each block by unit
            // index; disabled units leave no block.
            foreach (FjAirUnit unit in mExternal._airUnits)
            {
                if (unit.enabled)
                    CreateUnitSignals(unit);
            }
            UpdateSignalsGridView(string.Empty, e);
        }

        #endregion

        #region Add external signals original by C

        /// <summary>
        /// Creates one indoor unit's block in two passes over the same branches: first the KNX
        /// objects, then the FJ objects. Both passes start at configID, or at the end of each list
        /// when it is -1. Because they take the same branches in the same order, the n-th KNX
        /// object and the n-th FJ object share a config ID. Any change to one pass must be made to
        /// the other and to GetSignalsToAdd.
        /// </summary>
        private void CreateIndoorSignalsWithParams(FjAirUnit newUnit, OperatingMode opMode, FanSpeed fanSpeed, VanePosition vanePos, KnxTempSensor knxTempSensor, int configID = -1)
        {
            //knxObjects            
            int objectsCount;

            // -1 appends at the current end of the list; CreateUnitSignals always passes an
            // explicit insertion ID.
            if (configID == -1)
            {
                objectsCount = mInternal._knxObjects.Count;
            }
            else
            {
                objectsCount = configID;
            }
            // The unit's idx is used as the indoor index for names, DPTs, allowed values and
            // default addresses.
            int iIdxUnit = newUnit.idx;

            // 0 - Exists
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_EXIST, true, true, 0, false, false);

            // 1 - ONOFF
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_ONOFF, false, true, 0, false, false);

            // 2 - ONOFFFB
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_ONOFF, true, true, 0, false, false);

            // At most one operating-mode pair is created: the 20.105 pair for HVAC control mode,
            // or the 1-byte pair for the 5.x base.
            if (opMode.OpmodeDpt == DptOpmode.DPT_HVAC_CONTRMODE)
            {
                // 3 - OPMODECONTROL_ENUM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_OPMODE_HVAC, false, true, 0, false, false, 1);

                // 4 - OPMODESTATUS_ENUM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_OPMODE_HVAC, true, true, 0, false, false);
            }
            else if (opMode.OpmodeDpt == (Base_Dpt_Hvac.DPT_5X))
            {

                // 5 - OPMODECONTROL_ENUM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_OPMODE_1BYTE, false, true, 0, false, false, 7);

                // 6 - OPMODESTATUS_ENUM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_OPMODE_1BYTE, true, true, 0, false, false);
            }
            //1.100
            if (opMode.Dpt1100Enabled)
            {
                // 7 OPMODE_COOLHEAT
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_COOLHEAT, false, true, 0, false, false, 8);

                // 8 OPMODE_COOLHEAT STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_COOLHEAT, true, true, 0, false, false);
            }
            //5.001
            if (opMode.Dpt5001Enabled)
            {
                // 9 OPMODE_HEAT
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODEON_HEAT, false, true, 0, false, false);

                // 10 OPMODE_COOL
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODEON_COOL, false, true, 0, false, false);
            }

            //1.001
            if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
            {
                // 11 OPMODE_AUTO
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_AUTO, false, true, 0, false, false, 9);
                // 12 OPMODE_AUTO STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_AUTO, true, true, 0, false, false);

                // 13 OPMODE_HEAT
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_HEAT, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 14 OPMODE_HEAT STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_HEAT, true, true, 0, false, false);

                // 15 OPMODE_COOL
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_COOL, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // 16 OPMODE_COOL STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_COOL, true, true, 0, false, false);

                // 17 OPMODE_FAN
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_FAN, false, true, 0, false, false, 10);
                // 18 OPMODE_FAN STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_FAN, true, true, 0, false, false);

                // 19 OPMODE_DRY
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_DRY, false, true, 0, false, false, 3);
                // 20 OPMODE_DRY STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_DRY, true, true, 0, false, false);
            }
            else if (opMode.BitControlEnabled)
            {
                // 11 OPMODE_AUTO
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_AUTO, false, true, 0, false, false, 9);

                // 13 OPMODE_HEAT
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_HEAT, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);

                // 15 OPMODE_COOL
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_COOL, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);

                // 17 OPMODE_FAN
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_FAN, false, true, 0, false, false, 10);

                // 19 OPMODE_DRY
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_MODE_DRY, false, true, 0, false, false, 3);

            }
            else if (opMode.BitStatusEnabled)
            {
                // 12 OPMODE_AUTO STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_AUTO, true, true, 0, false, false);

                // 14 OPMODE_HEAT STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_HEAT, true, true, 0, false, false);

                // 16 OPMODE_COOL STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_COOL, true, true, 0, false, false);

                // 18 OPMODE_FAN STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_FAN, true, true, 0, false, false);

                // 20 OPMODE_DRY STATUS
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_MODE_DRY, true, true, 0, false, false);
            }

            //FanSpeed

            //Enum
            if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1) && (!fanSpeed.MedLowEnabled))
            {
                // 21 SPEEDCONTROL_ENUM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_ENUM, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_HEAT);
                // 22 SPEEDSTATUS_ENUM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_ENUM, true, true, 0, false, false);
            }
            //Scaling
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE3) && (!fanSpeed.MedLowEnabled))
            {
                // 23 SPEEDCONTROL_SCALING
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_SCALE, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_HEAT);
                // 24 SPEEDSTATUS_SCALING
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_SCALE, true, true, 0, false, false);
            }
            //Enum
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1) && (fanSpeed.MedLowEnabled))
            {
                // 25 SPEEDCONTROL_ENUM_LM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM, false, true, 0, false, false, 2);
                // 26 SPEEDSTATUS_ENUM_LM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM, true, true, 0, false, false);
            }
            //Scaling
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE3) && (fanSpeed.MedLowEnabled))
            {
                // 27 SPEEDCONTROL_SCALING_LM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_COOL);
                // 28 SPEEDSTATUS_SCALING_LM
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE, true, true, 0, false, false);
            }

            //1.001
            if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
            {
                // 29 SPEEDCONTROL_LOW
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_LOW, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // 30 SPEEDSTATUS_LOW
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_LOW, true, true, 0, false, false);
                // Med-low and med-high bits are added only with MedLowEnabled, between low, med
                // and high, so the order matches the FJ pass and GetSignalsToAdd.
                if (fanSpeed.MedLowEnabled)
                {
                    // 31 SPEEDCONTROL_MEDLOW
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_FAN);
                    // 32 SPEEDSTATUS_MEDLOW
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW, true, true, 0, false, false);
                }
                // 33 SPEEDCONTROL_MED
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MED, false, true, 0, false, false, 10);
                // 34 SPEEDSTATUS_MED
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MED, true, true, 0, false, false);
                // Med-high sits between med and high, so enabling med-low shifts every later ID in
                // the block by the extra objects.
                if (fanSpeed.MedLowEnabled)
                {
                    // 35 SPEEDCONTROL_MEDHIGH
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_DRY);
                    // 36 SPEEDSTATUS_MEDHIGH
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH, true, true, 0, false, false);
                }
                // 37 SPEEDCONTROL_HIGH
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_HIGH, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 38 SPEEDSTATUS_HIGH
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_HIGH, true, true, 0, false, false);
                // 39 SPEEDCONTROL_QUIET
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_QUIET, false, true, 0, false, false, 9);
                // 40 SPEEDSTATUS_QUIET
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_QUIET, true, true, 0, false, false);
            }
            else if (fanSpeed.BitControlEnabled)
            {
                // 29 SPEEDCONTROL_LOW
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_LOW, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // Control-only variant: the same speeds in the same order, without status objects.
                if (fanSpeed.MedLowEnabled)
                {
                    // 31 SPEEDCONTROL_MEDLOW
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_FAN);
                }
                // 33 SPEEDCONTROL_MED
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MED, false, true, 0, false, false, 10);
                // The same med-low test as above, kept in step with the FJ control-only branch.
                if (fanSpeed.MedLowEnabled)
                {
                    // 35 SPEEDCONTROL_MEDHIGH
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_DRY);
                }
                // 37 SPEEDCONTROL_HIGH
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_HIGH, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 39 SPEEDCONTROL_QUIET
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_QUIET, false, true, 0, false, false, 9);
            }
            else if (fanSpeed.BitStatusEnabled)
            {              
                // 30 SPEEDSTATUS_LOW
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_LOW, true, true, 0, false, false);
                // Status-only variant, mirroring the control-only branch.
                if (fanSpeed.MedLowEnabled)
                {
                    // 32 SPEEDSTATUS_MEDLOW
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW, true, true, 0, false, false);
                }
                // 34 SPEEDSTATUS_MED
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MED, true, true, 0, false, false);
                // The same med-low test for the med-high status object.
                if (fanSpeed.MedLowEnabled)
                {
                    // 36 SPEEDSTATUS_MEDHIGH
                    CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH, true, true, 0, false, false);
                }
                // 38 SPEEDSTATUS_HIGH
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_HIGH, true, true, 0, false, false);
                // 40 SPEEDSTATUS_QUIET
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_QUIET, true, true, 0, false, false);
            }

            // The Man/Auto pair is created only with AutoEnabled; the FJ pass tests the same flag.
            if (fanSpeed.AutoEnabled)
            {
                // 41 SPEEDCONTROL_MANAUTO
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO, false, true, 0, false, false, SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE);
                // 42 SPEEDSTATUS_MANAUTO
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO, true, true, 0, false, false);
            }

            //Vanes position
            //UD Enumerated
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
            {
                //43
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_ENUM, false, true, 0, false, false, SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM);
                //44
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_ENUM, true, true, 0, false, false);
            }
            //UD Scaling
            else if (vanePos.DptValue == DptVanePosition.DPT_VALUE3)
            {
                //45
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_SCALE, false, true, 0, false, false, 20);
                //46
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_SCALE, true, true, 0, false, false);
            }
            //1.001
            if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
            {
                // 47
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS1, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // 48
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS1, true, true, 0, false, false);
                // 49
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS2, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 50
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS2, true, true, 0, false, false);
                // 51
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS3, false, true, 0, false, false, 10);
                // 52
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS3, true, true, 0, false, false);
                // 53
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS4, false, true, 0, false, false, 3);
                // 54
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS4, true, true, 0, false, false);
            }
            else if (vanePos.BitControlEnabled)
            {
                // 47
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS1, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // 49
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS2, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 51
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS3, false, true, 0, false, false, 10);
                // 53
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_POS4, false, true, 0, false, false, 3);
            }
            else if (vanePos.BitStatusEnabled)
            {
                // 48
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS1, true, true, 0, false, false);
                // 50
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS2, true, true, 0, false, false);
                // 52
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS3, true, true, 0, false, false);
                // 54
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_POS4, true, true, 0, false, false);
            }
            // 55
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_UD_SWING, false, true, 0, false, false, 0);
            // 56
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_UD_SWING, true, true, 0, false, false);

            //LR Enum
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
            {
                // 57
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_ENUM, false, true, 0, false, false, SIG_KNX_FJ_IU_S_FANSPEED_SCALE);
                // 58
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_ENUM, true, true, 0, false, false);
            }
            //LR Scaling
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE3)
            {
                // 59
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_SCALE, false, true, 0, false, false, SIG_KNX_FJ_IU_S_FANSPEED_ENUM);
                // 60
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_SCALE, true, true, 0, false, false);
            }
            //1.001
            if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
            {
                // 61
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS1, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // 62
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS1, true, true, 0, false, false);
                // 63
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS2, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 64
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS2, true, true, 0, false, false);
                // 65
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS3, false, true, 0, false, false, 10);
                // 66
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS3, true, true, 0, false, false);
                // 67
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS4, false, true, 0, false, false, 3);
                // 68
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS4, true, true, 0, false, false);
                // 69
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS5, false, true, 0, false, false, 9);
                // 70
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS5, true, true, 0, false, false);
            }
            else if (vanePos.BitControlEnabled)
            {
                // 61
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS1, false, true, 0, false, false, SIG_KNX_FJ_IU_S_MODE_AUTO);
                // 63
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS2, false, true, 0, false, false, SIG_KNX_FJ_IU_C_MODE_AUTO);
                // 65
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS3, false, true, 0, false, false, 10);
                // 67
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS4, false, true, 0, false, false, 3);
                // 69
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_POS5, false, true, 0, false, false, 9);
            }
            else if (vanePos.BitStatusEnabled)
            {
                // 62
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS1, true, true, 0, false, false);
                // 64
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS2, true, true, 0, false, false);
                // 66
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS3, true, true, 0, false, false);
                // 68
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS4, true, true, 0, false, false);
                // 70
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_POS5, true, true, 0, false, false);
            }
            // 71
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_VANES_LR_SWING, false, true, 0, false, false, SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE);
            // 72
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_VANES_LR_SWING, true, true, 0, false, false);

            // 73
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_SETPOINT, false, true, 0, false, false);
            // 74
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_SETPOINT, true, true, 0, false, false);
            // 75
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_AMBTEMP, true, true, 0, false, false);
            //76
            if(knxTempSensor.Enabled)
                CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_KNXAMBTEMP, false, true, 0, false, false);

            // 77
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_ERROR, true, true, 0, false, false);
            // 78
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_ERRORCODE, true, true, 0, false, false);
            // 79
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_EMERGENCY, true, true, 0, false, false);
            // 80
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_FILTERSIGN, true, true, 0, false, false);
            // 81
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_FILTERRESET, false, true, 0, false, false, SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM);
            // 82
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_RC_ALL, false, true, 0, false, false);
            // 83
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_RC_ALL, true, true, 0, false, false);
            // 84
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_RC_ONOFF, false, true, 0, false, false);
            // 85
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_RC_ONOFF, true, true, 0, false, false);
            // 86
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_RC_MODE, false, true, 0, false, false);
            // 87
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_RC_MODE, true, true, 0, false, false);
            // 88
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_RC_SETPOINT, false, true, 0, false, false);
            // 89
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_RC_SETPOINT, true, true, 0, false, false);
            // 90
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_C_THERMOSTATOFF, false, true, 0, false, false);
            // 91
            CreateKNXFJObject(iIdxUnit, -1, objectsCount++, SIG_KNX_FJ_IU_S_THERMOSTATOFF, true, true, 0, false, false);

            // The FJ pass restarts from the same ID, so its objects pair one to one with the KNX
            // objects just created.
            if (configID == -1)
            {
                // When appending, the FJ list length is used; it equals the KNX start point only
                // while the two lists have the same length.
                objectsCount = mExternal._fjObjects.Count;
            }
            else
            {
                objectsCount = configID;
            }

            // C# evaluates arguments left to right, so the first two arguments both receive the
            // count before the increment. With objectsCount 43, both are 43 and the next call gets
            // 44.
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_EXIST, SIG_KNX_FJ_IU_S_EXIST, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_ONOFF, SIG_KNX_FJ_IU_C_ONOFF, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_ONOFF, SIG_KNX_FJ_IU_S_ONOFF, true);

            // Same operating-mode choice as the KNX pass, with the same branch order, so positions
            // line up.
            if (opMode.OpmodeDpt == DptOpmode.DPT_HVAC_CONTRMODE)
            {

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_OPMODE_HVAC, 3, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_OPMODE_HVAC, 4, true, 1, true);
            }
            else if (opMode.OpmodeDpt == (Base_Dpt_Hvac.DPT_5X))
            {

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_OPMODE_1BYTE, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_OPMODE_1BYTE, true, 7, true);
            }
            //1.100
            if (opMode.Dpt1100Enabled)
            {

                // The 1.100 pair sits at the same place in the sequence as in the KNX pass: after
                // the base operating-mode pair and before the 5.001 objects.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, 7, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, 8, true, 8, true);
            }
            //5.001
            if (opMode.Dpt5001Enabled)
            {

                // Both 5.001 objects are created as controls, like their two KNX partners.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_S_FANSPEED_HIGH, 9, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_FANSPEED_HIGH, 10, true);
            }

            //1.001
            if (opMode.BitControlEnabled && opMode.BitStatusEnabled)
            {

                // Control and status objects alternate per mode when both bit directions are on,
                // in the same order as the KNX pass.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_AUTO, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_AUTO, true, 9, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_HEAT, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_HEAT, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_COOL, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_COOL, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_FAN, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_FAN, true, 10, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_DRY, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, 20, true, 3, true);
            }
            else if (opMode.BitControlEnabled)
            {
                // Control-only variant: five objects, one per mode.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_HEAT, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_COOL, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_FAN, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 3, SIG_KNX_FJ_IU_C_MODE_DRY, true);
            }
            else if (opMode.BitStatusEnabled)
            {
                // Status-only variant: five status objects in the same mode order.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_AUTO, true, 9, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_HEAT, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_COOL, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, SIG_KNX_FJ_IU_S_MODE_FAN, true, 10, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 4, 20, true, 3, true);
            }

            //FanSpeed

            //Enum
            if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1) && (!fanSpeed.MedLowEnabled))
            {
                // First of the two fan-speed if/else pairs; with the second pair below, they cover
                // the same four exclusive cases as the single KNX chain.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_ENUM, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_ENUM, true, SIG_KNX_FJ_IU_C_MODE_HEAT, true);
            }
            //Scaling
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE3) && (!fanSpeed.MedLowEnabled))
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_SCALE, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_SCALE, true, SIG_KNX_FJ_IU_C_MODE_COOL, true);
            }
            //Enum
            if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE1) && (fanSpeed.MedLowEnabled))
            {
                // A separate if rather than else-if, unlike the KNX pass. DptValue and
                // MedLowEnabled make the four conditions exclusive, so at most one fan-speed pair
                // is created either way.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM, true, 2, true);
            }
            //Scaling
            else if ((fanSpeed.DptValue == DptFanSpeed.DPT_VALUE3) && (fanSpeed.MedLowEnabled))
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM, true, SIG_KNX_FJ_IU_C_MODE_FAN, true);
            }

            //1.001
            if (fanSpeed.BitControlEnabled && fanSpeed.BitStatusEnabled)
            {
                // Low, optional med-low, med, optional med-high, high and quiet, the same order as
                // the KNX pass.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_LOW, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_LOW, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                if (fanSpeed.MedLowEnabled)
                {
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW, true);
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW, true, SIG_KNX_FJ_IU_S_MODE_FAN, true);
                }
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MED, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MED, true, 10, true);
                if (fanSpeed.MedLowEnabled)
                {
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH, true);
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH, true, SIG_KNX_FJ_IU_C_MODE_DRY, true);
                }
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_HIGH, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_HIGH, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_QUIET, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_QUIET, true, 9, true);
            }
            else if (fanSpeed.BitControlEnabled)
            {
                // Control-only fan bits, in the same order and with the same med-low tests as the
                // KNX control-only branch.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_LOW, true);

                if (fanSpeed.MedLowEnabled)
                {
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW, true);
                }
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MED, true);
                if (fanSpeed.MedLowEnabled)
                {
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH, true);
                }
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_HIGH, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_QUIET, true);
            }
            else if (fanSpeed.BitStatusEnabled)
            {
                // Status-only fan bits, mirroring the KNX status-only branch.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_LOW, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                if (fanSpeed.MedLowEnabled)
                {
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW, true, SIG_KNX_FJ_IU_S_MODE_FAN, true);
                }
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MED, true, 10, true);
                if (fanSpeed.MedLowEnabled)
                {
                    mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH, true, SIG_KNX_FJ_IU_C_MODE_DRY, true);
                }
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_HIGH, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_QUIET, true, 9, true);
            }

            // The same AutoEnabled test as the KNX pass keeps the Man/Auto pair aligned.
            if (fanSpeed.AutoEnabled)
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 5, SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO, true, SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE, true);
            }

            //Vanes
            //UD Enumerated
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
            {
                // Up-down enumerated or scaling pair, chosen by the same DptValue test as the KNX
                // pass.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_ENUM, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_ENUM, true, SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM, true);
            }
            //UD Scaling
            else if (vanePos.DptValue == DptVanePosition.DPT_VALUE3)
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_SCALE, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_SCALE, true, SIG_KNX_FJ_IU_C_FANSPEED_ENUM, true);
            }
            //1.001
            if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
            {
                // Four up-down position pairs in the KNX order, control before status.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS1, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS1, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS2, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS2, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS3, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS3, true, 10, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS4, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS4, true, 3, true);
            }
            else if (vanePos.BitControlEnabled)
            {
                // Control-only up-down positions.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS1, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS2, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS3, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_POS4, true);
            }
            else if (vanePos.BitStatusEnabled)
            {
                // Status-only up-down positions.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS1, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS2, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS3, true, 10, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_POS4, true, 3, true);
            }

            // Swing pair created unconditionally, as in the KNX pass.
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 7, SIG_KNX_FJ_IU_C_VANES_UD_SWING, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 8, SIG_KNX_FJ_IU_S_VANES_UD_SWING, true, 0, true);

            //LR Enum
            if (vanePos.DptValue == DptVanePosition.DPT_VALUE1)
            {
                // Left-right uses if/else-if here where the KNX pass uses two ifs. DptValue cannot
                // equal both values, so the same objects are created.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_ENUM, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_ENUM, true, SIG_KNX_FJ_IU_S_FANSPEED_SCALE, true);
            }
            //LR Scaling
            else if (vanePos.DptValue == DptVanePosition.DPT_VALUE3)
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_SCALE, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_SCALE, true, SIG_KNX_FJ_IU_C_FANSPEED_SCALE, true);
            }
            //1.001
            if (vanePos.BitControlEnabled && vanePos.BitStatusEnabled)
            {
                // Five left-right position pairs in the KNX order.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS1, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS1, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS2, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS2, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS3, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS3, true, 10, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS4, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS4, true, 3, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS5, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS5, true, 9, true);
            }
            else if (vanePos.BitControlEnabled)
            {
                // Control-only left-right positions.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS1, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS2, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS3, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS4, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_POS5, true);
            }
            else if (vanePos.BitStatusEnabled)
            {
                // Status-only left-right positions.
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS1, true, SIG_KNX_FJ_IU_S_MODE_AUTO, true);
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS2, true, SIG_KNX_FJ_IU_C_MODE_AUTO, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS3, true, 10, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS4, true, 3, true);

                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_POS5, true, 9, true);
            }

            // Left-right swing pair, unconditional as on the KNX side.
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 9, SIG_KNX_FJ_IU_C_VANES_LR_SWING, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 10, SIG_KNX_FJ_IU_S_VANES_LR_SWING, true, SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE, true);

            // Setpoint control and status are always created, keeping the fixed tail aligned.
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_MODE_AUTO, SIG_KNX_FJ_IU_C_SETPOINT, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_MODE_AUTO, SIG_KNX_FJ_IU_S_SETPOINT, true);

            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_C_MODE_HEAT, SIG_KNX_FJ_IU_S_AMBTEMP, true);
            // The same sensor test as the KNX pass, so the KNX ambient temperature object keeps
            // its partner.
            if (knxTempSensor.Enabled)
                mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_FANSPEED_QUIET, SIG_KNX_FJ_IU_C_KNXAMBTEMP, true);

            // The fixed tail is created in the same order as in the KNX pass.
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_C_FANSPEED_ENUM, SIG_KNX_FJ_IU_S_ERROR, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_FANSPEED_ENUM, SIG_KNX_FJ_IU_S_ERRORCODE, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 20, SIG_KNX_FJ_IU_S_EMERGENCY, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_C_MODE_DRY, SIG_KNX_FJ_IU_S_FILTERSIGN, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_S_MODE_FAN, SIG_KNX_FJ_IU_C_FILTERRESET, true);

            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_S_FANSPEED_QUIET, SIG_KNX_FJ_IU_C_RC_ALL, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_FANSPEED_QUIET, SIG_KNX_FJ_IU_S_RC_ALL, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO, SIG_KNX_FJ_IU_C_RC_ONOFF, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO, SIG_KNX_FJ_IU_S_RC_ONOFF, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO, SIG_KNX_FJ_IU_C_RC_MODE, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO, SIG_KNX_FJ_IU_S_RC_MODE, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_C_VANES_UD_ENUM, SIG_KNX_FJ_IU_C_RC_SETPOINT, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_C_VANES_UD_ENUM, SIG_KNX_FJ_IU_S_RC_SETPOINT, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, SIG_KNX_FJ_IU_S_MODE_COOL, SIG_KNX_FJ_IU_C_THERMOSTATOFF, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, SIG_KNX_FJ_IU_C_MODE_FAN, SIG_KNX_FJ_IU_S_THERMOSTATOFF, true);

        }

        /// <summary>
        /// Creates the six outdoor objects on each side, starting at configID or at each list's end
        /// when it is -1. The unit index is passed as ouIndex with idxUnit -1, which selects the
        /// outdoor tables and the 0/1 address block.
        /// </summary>
        private void CreateOutdoorSignalsWithParams(FjAirUnit newUnit, OperatingMode opMode, FanSpeed fanSpeed, VanePosition vanePos, KnxTempSensor knxTempSensor, int configID = -1)
        {
            //knxObjects
            int objectsCount;

            if (configID == -1)
            {
                objectsCount = mInternal._knxObjects.Count;
            }
            else
            {
                objectsCount = configID;
            }

            // The unit's idx doubles as the outdoor index, so default addresses depend on its
            // position in the shared unit list.
            int iIdxUnit = newUnit.idx;

            // 0 - Capacity save control
            CreateKNXFJObject(-1, iIdxUnit, objectsCount++, SIG_KNX_FJ_OU_C_CAPACITYSAVE, false, true, 0, false, false, 5);

            // 1 - Capacity save status variable
            CreateKNXFJObject(-1, iIdxUnit, objectsCount++, SIG_KNX_FJ_OU_S_CAPACITYSAVE, true, true, 0, false, false);

            // 2 - Forced off
            CreateKNXFJObject(-1, iIdxUnit, objectsCount++, SIG_KNX_FJ_OU_C_FORCEDOFF, false, true, 0, false, false);

            // 3 - Forced off status variable
            CreateKNXFJObject(-1, iIdxUnit, objectsCount++, SIG_KNX_FJ_OU_S_FORCEDOFF, true, true, 0, false, false);

            // 4 - Error
            CreateKNXFJObject(-1, iIdxUnit, objectsCount++, SIG_KNX_FJ_OU_S_ERROR, true, true, 0, false, false);

            // 5 - Error code
            CreateKNXFJObject(-1, iIdxUnit, objectsCount++, SIG_KNX_FJ_OU_S_ERRORCODE, true, true, 0, false, false);

            // Restarts for the FJ pass, so each FJ object shares the config ID of the KNX object
            // created at the same step.
            if (configID == -1)
            {
                objectsCount = mExternal._fjObjects.Count;
            }
            else
            {
                objectsCount = configID;
            }

            // Six FJ objects in the same order as the six KNX objects above; status and control
            // alternate exactly as on the KNX side.
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 0, 0, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 1, 1, false, 6, true);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, false, 2, 2, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 3, 3, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 6, 4, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, iIdxUnit, false, true, true, 7, 5, false);
        }

        /// <summary>
        /// Creates the general signals (both indexes -1). They are marked virtual and general on
        /// the KNX side and carry airUnitID -1 on the FJ side. There are ten objects when the
        /// operating-mode DPT is HVAC control mode or 5.x, and nine otherwise.
        /// </summary>
        private void CreateGeneralSignalsWithParams(OperatingMode opModeConfig, int configID = -1)
        {
            //knxObjects
            int objectsCount;

            if (configID == -1)
            {
                objectsCount = mInternal._knxObjects.Count;
            }
            else
            {
                objectsCount = configID;
            }

            // 0 - ES_ENABLE_C
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_C_GATEWAYES, false, true, 0, true, true);

            // 1 - ES_ENABLE_S
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_S_GATEWAYES, true, true, 0, true, true);

            // 2 - ERROR
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_S_ERROR, true, true, 0, true, true);

            // 3 - ERROR_CODE
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_S_ERRORCODE, true, true, 0, true, true);

            // 4 - ONOFF
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_ONOFF, false, true, 0, true, true);

            // Only one operating-mode object, 5 or 6, so the created general signal indexes skip
            // the other one.
            if (opModeConfig.OpmodeDpt == DptOpmode.DPT_HVAC_CONTRMODE)
            {
                // 5 - MODE
                CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_OPMODE_HVAC, false, true, 0, true, true, 1);
            }
            else if (opModeConfig.OpmodeDpt == (Base_Dpt_Hvac.DPT_5X))
            {
                // 6 - MODE
                CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_OPMODE_ENUM, false, true, 0, true, true, 7);
            }
            // 7 - FANSPEED
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_FANSPEED, false, true, 0, true, true, 2);

            // 8 - FANSPEED AUTO
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_FANSPEED_AUTO, false, true, 0, true, true, SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE);

            // 9 - SETPOINT
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_SETPOINT, false, true, 0, true, true, -1);

            // 10 - RC_DISABLING
            CreateKNXFJObject(-1, -1, objectsCount++, SIG_KNX_FJ_ALL_RC_DISABLE, false, true, 0, true, true, 4);

            // The FJ pass restarts from the same ID so general objects pair one to one.
            if (configID == -1)
            {
                objectsCount = mExternal._fjObjects.Count;
            }
            else
            {
                objectsCount = configID;
            }

            // The first boolean argument is true here and false in the unit creators, and the unit
            // argument is -1; the FJ side stores -1 as the airUnitID that marks general objects.
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 0, 0, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, true, 1, 1, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, true, 2, 2, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, true, 3, 3, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 4, 4, false);
            // Same operating-mode choice as the KNX pass, keeping the two lists aligned.
            if (opModeConfig.OpmodeDpt == DptOpmode.DPT_HVAC_CONTRMODE)
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 5, 5, false);
            }
            else if (opModeConfig.OpmodeDpt == (Base_Dpt_Hvac.DPT_5X))
            {
                mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 5, 6, false);
            }
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 6, 7, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 6, 8, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 7, 9, false);
            mExternal.CreateFJObject(objectsCount, objectsCount++, -1, true, true, false, 8, 10, false);
        }

        /// <summary>
        /// Creates one KNX object whose name, DPT, allowed values and group address are looked up
        /// from the unit indexes and signal index. The first two arguments to CreateKNXObject both
        /// get idxConfigOffset. Status and control objects differ only in the flag arguments.
        /// </summary>
        private void CreateKNXFJObject(int idxUnit, int ouIndex, int idxConfigOffset, int idxSignal, bool isStatus, bool enabled, int updateGA, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            if (isStatus)
            {
                // GetKNXAddressInOrder takes (unit, signal, outdoor), while the other helpers take
                // (unit, outdoor, signal); keep this order when editing.
                mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset, GetDPTString(idxUnit, ouIndex, idxSignal), GetSignalName(idxUnit, ouIndex, idxSignal), false, true, false, false, true, enabled, 3, 0, updateGA, GetKNXAddressInOrder(idxUnit, idxSignal, ouIndex), "", true, isVirtual, isGeneral, GetAllowedValues(idxUnit, ouIndex, idxSignal), conversionID, conversionInverted);
            }
            else
            {
                mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset, GetDPTString(idxUnit, ouIndex, idxSignal), GetSignalName(idxUnit, ouIndex, idxSignal), false, false, false, true, false, enabled, 3, 0, updateGA, GetKNXAddressInOrder(idxUnit, idxSignal, ouIndex), "", true, isVirtual, isGeneral, GetAllowedValues(idxUnit, ouIndex, idxSignal), conversionID, conversionInverted);
            }
        }

        /// <summary>
        /// Returns the allowed-values text for the grid and tooltips. Both indexes -1 select the
        /// general table, a non-negative ouIndex the outdoor table, and anything else the indoor
        /// table. Unknown signal indexes return an empty string.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalIndex)
        {
            // GENERAL 0-10
            if (iuIndex == -1 && ouIndex == -1)
            {
                // Cases are written as literals 0..10, the same values as the SIG_KNX_FJ_ALL_*
                // constants.
                switch (signalIndex)
                {
                    case 0:
                        return ("0-Disable energy saving, 1-Enable energy saving"); // C. Cont.
                    case 1:
                        return ("0-Disable energy saving, 1-Enable energy saving"); // S. Cont.
                    case 2:
                        return ("0-No error, 1-Error"); // Err.
                    case 3:
                        return ("0-No error, X-Error"); // ErrC
                    case 4:
                        return ("0-Off, 1-On"); // OO
                    case 5:
                        return ("0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry"); // OM
                    case 6:
                        return ("0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool"); // OM
                    case 7:
                        return ("1-Quiet, 2-Low, 3-Med-Low, 4-Med-High, 5-High "); // FS
                    case 8:
                        return ("1-Set auto fan; 0-Stop auto fan"); // FSA
                    case 9:
                        return ("Cool:19..30 ºC; Heat:17..30 ºC"); // SP
                    case 10:
                        return ("0-No disabled, 1-Disabled"); // RCD
                    default:
                        return "";
                }
            }
            // OU 0-5
            else if (ouIndex != -1)
            {
                // Outdoor table; the first case uses the constant and the rest literals, all
                // matching SIG_KNX_FJ_OU_* values 0..5.
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_OU_C_CAPACITYSAVE:
                        return ("Thersholds (0%; 1%..40%; 41%..50%; 51%..60%; 61%..70%; 71%..80%; 81%..90%; 91%..100%)");// C. Cont.
                    case 1:
                        return ("Thersholds (0%; 40%; 50%; 60%; 70%; 80%; 90%; 100%)"); // S. Cont.
                    case 2:
                        return ("0-Not forced, 1-Forced off");     // F. Off      
                    case 3:
                        return ("0-Not forced, 1-Forced off");     // F. Off S 
                    case 4:
                        return ("0-No error, 1-Error"); // Err.
                    case 5:
                        return ("0-No error, 1-Error"); // ErrC
                    default:
                        return "";
                }
            }
            // IU 0-91
            else
            {
                // Indoor table, keyed by the SIG_KNX_FJ_IU_* constants 0..91.
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_IU_S_EXIST: // 0
                        return "0-Not exist,1-Exists";
                    case SIG_KNX_FJ_IU_C_ONOFF: //1
                        return "0-Off,1-On";
                    case SIG_KNX_FJ_IU_S_ONOFF: //2
                        return "0-Off,1-On";
                    case SIG_KNX_FJ_IU_C_OPMODE_HVAC: //3
                        return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case SIG_KNX_FJ_IU_S_OPMODE_HVAC: //4
                        return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case SIG_KNX_FJ_IU_C_OPMODE_1BYTE: //5
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";
                    case SIG_KNX_FJ_IU_S_OPMODE_1BYTE: //6
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";
                    case SIG_KNX_FJ_IU_C_MODE_COOLHEAT: //7
                        return "0-Cool, 1-Heat";
                    case SIG_KNX_FJ_IU_S_MODE_COOLHEAT: //8
                        return "0-Cool, 1-Heat";
                    case SIG_KNX_FJ_IU_C_MODEON_HEAT: //9
                        return "0%-Off, 1%-100%-On+Heat";
                    case SIG_KNX_FJ_IU_C_MODEON_COOL: //10
                        return "0%-Off, 1%-100%-On+Cool";
                    case SIG_KNX_FJ_IU_C_MODE_AUTO: //11
                        return "1-Set auto mode";
                    case SIG_KNX_FJ_IU_S_MODE_AUTO: //12
                        return "1-Auto mode active, 0-Auto mode not active";
                    case SIG_KNX_FJ_IU_C_MODE_HEAT: //13
                        return "1-Set heat mode";
                    case SIG_KNX_FJ_IU_S_MODE_HEAT: //14
                        return "1-Heat mode active, 0-Heat mode not active";
                    case SIG_KNX_FJ_IU_C_MODE_COOL: //15
                        return "1-Set cool mode";
                    case SIG_KNX_FJ_IU_S_MODE_COOL: //16
                        return "1-Cool mode active, 0-Cool mode not active";
                    case SIG_KNX_FJ_IU_C_MODE_FAN: //17
                        return "1-Set fan mode";
                    case SIG_KNX_FJ_IU_S_MODE_FAN: //18
                        return "1-Fan mode active, 0-Fan mode not active";
                    case SIG_KNX_FJ_IU_C_MODE_DRY: //19
                        return "1-Set dry mode";
                    case SIG_KNX_FJ_IU_S_MODE_DRY: //20
                        return "1-Dry mode active, 0-Dry mode not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_ENUM: //21
                        return "1-Quiet, 2-Low, 3-Med, 4-High ";
                    case SIG_KNX_FJ_IU_S_FANSPEED_ENUM: //22
                        return "1-Quiet, 2-Low, 3-Med, 4-High ";
                    case SIG_KNX_FJ_IU_C_FANSPEED_SCALE: //23
                        return "Thersholds (0%..37%; 38%..62%; 63%..87%; 88%..100%)";
                    case SIG_KNX_FJ_IU_S_FANSPEED_SCALE: //24
                        return "Thersholds (25%; 50%; 75%; 100%)";
                    case SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM: //25
                        return "1-Quiet, 2-Low, 3-Med-Low, 4-Med-High, 5-High ";
                    case SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM: //26
                        return "1-Quiet, 2-Low, 3-Med-Low, 4-Med-High, 5-High ";
                    case SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE: //27
                        return "Thersholds (0%..29%; 30%..49%; 50%..69%; 70%..89%; 90%..100%)";
                    case SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE: //28
                        return "Thersholds (20%; 40%; 60%; 80%; 100%)";
                    case SIG_KNX_FJ_IU_C_FANSPEED_LOW: // 29
                        return "1-Set fan speed low";
                    case SIG_KNX_FJ_IU_S_FANSPEED_LOW: // 30
                        return "1-Speed low active, 0-Speed low not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW: // 31
                        return "1-Set fan speed med-low";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW: // 32
                        return "1-Speed med-low active, 0-Speed med-low not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MED: // 33
                        return "1-Set fan speed med";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MED: // 34
                        return "1-Speed med active, 0-Speed med not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH: // 35
                        return "1-Set fan speed med-high";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH: // 36
                        return "1-Speed med-high active, 0-Speed med-high not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_HIGH: // 37
                        return "1-Set fan speed high";
                    case SIG_KNX_FJ_IU_S_FANSPEED_HIGH: // 38
                        return "1-Speed high active, 0-Speed high not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_QUIET: // 39
                        return "1-Set fan speed quiet";
                    case SIG_KNX_FJ_IU_S_FANSPEED_QUIET: // 40
                        return "1-Speed quiet active, 0-Speed quiet not active";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO: // 41
                        return "0-Manual; 1-Auto";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO:
                        return "0-Manual; 1-Auto";
                    case SIG_KNX_FJ_IU_C_VANES_UD_ENUM:
                        return "1-Position 1..4-Position 4 ";
                    case SIG_KNX_FJ_IU_S_VANES_UD_ENUM:
                        return "1-Position 1..4-Position 4 ";
                    case SIG_KNX_FJ_IU_C_VANES_UD_SCALE:
                        return "Thersholds (0%..37%; 38%..62%; 63%..87%; 88%..100%)";
                    case SIG_KNX_FJ_IU_S_VANES_UD_SCALE:
                        return "Thersholds (25%; 50%; 75%; 100%)";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS1:
                        return "1-Set pos-1 vanes U-D";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS1:
                        return "1-Vanes U-D pos-1 active, 0-Vanes U-D pos-1 not active";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS2:
                        return "1-Set pos-2 vanes U-D";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS2:
                        return "1-Vanes U-D pos-2 active, 0-Vanes U-D pos-2 not active";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS3:
                        return "1-Set pos-3 vanes U-D";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS3:
                        return "1-Vanes U-D pos-3 active, 0-Vanes U-D pos-3 not active";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS4:
                        return "1-Set pos-4 vanes U-D";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS4:
                        return "1-Vanes U-D pos-4 active, 0-Vanes U-D pos-4 not active";
                    case SIG_KNX_FJ_IU_C_VANES_UD_SWING:
                        return "0-Swing off; 1-Swing on";
                    case SIG_KNX_FJ_IU_S_VANES_UD_SWING:
                        return "0-Swing off; 1-Swing on";
                    case SIG_KNX_FJ_IU_C_VANES_LR_ENUM:
                        return "1-Position 1..5-Position 5";
                    case SIG_KNX_FJ_IU_S_VANES_LR_ENUM:
                        return "1-Position 1..5-Position 5";
                    case SIG_KNX_FJ_IU_C_VANES_LR_SCALE:
                        return "Thersholds (0%..29%; 30%..49%; 50%..69%; 70%..89%; 90%..100%)";
                    case SIG_KNX_FJ_IU_S_VANES_LR_SCALE:
                        return "Thersholds (20%; 40%; 60%; 80%; 100%)";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS1:
                        return "1-Set pos-1 vanes L-R";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS1:
                        return "1-Vanes L-R pos-1 active, 0-Vanes L-R pos-1 not active";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS2:
                        return "1-Set pos-2 vanes L-R";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS2:
                        return "1-Vanes L-R pos-2 active, 0-Vanes L-R pos-2 not active";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS3:
                        return "1-Set pos-3 vanes L-R";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS3:
                        return "1-Vanes L-R pos-3 active, 0-Vanes L-R pos-3 not active";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS4:
                        return "1-Set pos-4 vanes L-R";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS4:
                        return "1-Vanes L-R pos-4 active, 0-Vanes L-R pos-4 not active";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS5:
                        return "1-Set pos-5 vanes L-R";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS5:
                        return "1-Vanes L-R pos-5 active, 0-Vanes L-R pos-5 not active";
                    case SIG_KNX_FJ_IU_C_VANES_LR_SWING:
                        return "0-Swing off; 1-Swing on";
                    case SIG_KNX_FJ_IU_S_VANES_LR_SWING:
                        return "0-Swing off; 1-Swing on";
                    case SIG_KNX_FJ_IU_C_SETPOINT:
                        return "0..63.5 ºC ";
                    case SIG_KNX_FJ_IU_S_SETPOINT:
                        return "0..63.5 ºC ";
                    case SIG_KNX_FJ_IU_S_AMBTEMP:
                        return "0..63.5 ºC ";
                    case SIG_KNX_FJ_IU_C_KNXAMBTEMP:
                        return "ºC";
                    case SIG_KNX_FJ_IU_S_ERROR:
                        return "0-No error, 1-Error";
                    case SIG_KNX_FJ_IU_S_ERRORCODE:
                        return "0-No Error, X-Error";
                    case SIG_KNX_FJ_IU_S_EMERGENCY:
                        return "0-Off,1-On";
                    case SIG_KNX_FJ_IU_S_FILTERSIGN:
                        return "0-Normal, 1-Alarm";
                    case SIG_KNX_FJ_IU_C_FILTERRESET:
                        return "0-No reset, 1-Reset";
                    case SIG_KNX_FJ_IU_C_RC_ALL:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_S_RC_ALL:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_C_RC_ONOFF:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_S_RC_ONOFF:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_C_RC_MODE:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_S_RC_MODE:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_C_RC_SETPOINT:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_S_RC_SETPOINT:
                        return "0-No disabled, 1-Disabled";
                    case SIG_KNX_FJ_IU_C_THERMOSTATOFF:
                        return "0 - Thermostat on, 1 - Thermostat off";
                    case SIG_KNX_FJ_IU_S_THERMOSTATOFF:
                        return "0 - Thermostat on, 1 - Thermostat off";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// An override from defaultGAList wins when it matches all three indexes exactly; otherwise
        /// the computed address is used. With an override for IU 3, OU -1, signal 1, only that
        /// object takes it; its neighbours keep computed addresses.
        /// </summary>
        private string GetKNXAddressInOrder(int iuIndex, int signalIdx, int ouIndex = -1)
        {
            int index = defaultGAList.FindIndex(x => x.IU == iuIndex && x.OU == ouIndex && x.signalIdx == signalIdx);
            if (index != -1) return defaultGAList[index].groupAddress;

            return GetDefaultGAValue(iuIndex, ouIndex, signalIdx);
        }

        /// <summary>
        /// Uses the same three-table selection as GetAllowedValues. Control names start with
        /// Control_, status names with Status_, and unknown indexes give an empty name.
        /// </summary>
        private string GetSignalName(int iuIndex, int ouIndex, int signalIndex)
        {
            // GENERAL 0-10
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_ALL_C_GATEWAYES:
                        return ("Control_Gateway ES");
                    case SIG_KNX_FJ_ALL_S_GATEWAYES:
                        return ("Status_Gateway ES");
                    case SIG_KNX_FJ_ALL_S_ERROR:
                        return ("Status_Gateway error");
                    case SIG_KNX_FJ_ALL_S_ERRORCODE:
                        return ("Status_Gateway error code");
                    case SIG_KNX_FJ_ALL_ONOFF:
                        return ("On/Off (all units)"); // ONOFF
                    case SIG_KNX_FJ_ALL_OPMODE_HVAC:
                        return ("Operating mode (all units)"); // OPMODECTRL
                    case SIG_KNX_FJ_ALL_OPMODE_ENUM:
                        return ("Operating mode (all units)"); // OPMODECTRL
                    case SIG_KNX_FJ_ALL_FANSPEED:
                        return ("Fan speed (all units)"); // SPEEDCTRL
                    case SIG_KNX_FJ_ALL_FANSPEED_AUTO:
                        return ("Fan speed AUTO (all units)"); // SPEEDCTRL
                    case SIG_KNX_FJ_ALL_SETPOINT:
                        return ("Temperature setpoint (ºC) (all units)"); // SETPOINT
                    case SIG_KNX_FJ_ALL_RC_DISABLE:
                        return ("Remote control disablement");
                    default:
                        return "";
                }
            }
            // OU 0-5
            else if (ouIndex != -1)
            {
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_OU_C_CAPACITYSAVE:
                        return ("Control_Capacity save");
                    case SIG_KNX_FJ_OU_S_CAPACITYSAVE:
                        return ("Status_Capacity save");
                    case SIG_KNX_FJ_OU_C_FORCEDOFF:
                        return ("Control_Forced off");
                    case SIG_KNX_FJ_OU_S_FORCEDOFF:
                        return ("Status_Forced off");
                    case SIG_KNX_FJ_OU_S_ERROR:
                        return ("Status_Error");
                    case SIG_KNX_FJ_OU_S_ERRORCODE:
                        return ("Status_Error code");
                    default:
                        return "";
                }
            }
            // IU 0-91
            else
            {
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_IU_S_EXIST: // 0
                        return "Status_Exists";
                    case SIG_KNX_FJ_IU_C_ONOFF: //1
                        return "Control_On/Off";
                    case SIG_KNX_FJ_IU_S_ONOFF: //2
                        return "Status_On/Off";
                    case SIG_KNX_FJ_IU_C_OPMODE_HVAC: //3
                        return "Control_Operation mode";
                    case SIG_KNX_FJ_IU_S_OPMODE_HVAC: //4
                        return "Status_Operation mode";
                    case SIG_KNX_FJ_IU_C_OPMODE_1BYTE: //5
                        return "Control_Operation mode";
                    case SIG_KNX_FJ_IU_S_OPMODE_1BYTE: //6
                        return "Status_Operation mode";
                    case SIG_KNX_FJ_IU_C_MODE_COOLHEAT: //7
                        return "Control_Mode Cool/Heat";
                    case SIG_KNX_FJ_IU_S_MODE_COOLHEAT: //8
                        return "Status_Mode Cool/Heat";
                    case SIG_KNX_FJ_IU_C_MODEON_HEAT: //9
                        return "Control_Heat mode&ON";
                    case SIG_KNX_FJ_IU_C_MODEON_COOL: //10
                        return "Control_Cool mode&ON";
                    case SIG_KNX_FJ_IU_C_MODE_AUTO: //11
                        return "Control_Auto mode";
                    case SIG_KNX_FJ_IU_S_MODE_AUTO: //12
                        return "Status_Auto mode";
                    case SIG_KNX_FJ_IU_C_MODE_HEAT: //13
                        return "Control_Heat mode";
                    case SIG_KNX_FJ_IU_S_MODE_HEAT: //14
                        return "Status_Heat mode";
                    case SIG_KNX_FJ_IU_C_MODE_COOL: //15
                        return "Control_Cool mode";
                    case SIG_KNX_FJ_IU_S_MODE_COOL: //16
                        return "Status_Cool mode";
                    case SIG_KNX_FJ_IU_C_MODE_FAN: //17
                        return "Control_Fan mode";
                    case SIG_KNX_FJ_IU_S_MODE_FAN: //18
                        return "Status_Fan mode";
                    case SIG_KNX_FJ_IU_C_MODE_DRY: //19
                        return "Control_Dry mode";
                    case SIG_KNX_FJ_IU_S_MODE_DRY: //20
                        return "Status_Dry mode";
                    case SIG_KNX_FJ_IU_C_FANSPEED_ENUM: //21
                        return "Control_Fan speed enumerated";
                    case SIG_KNX_FJ_IU_S_FANSPEED_ENUM: //22
                        return "Status_Fan speed enumerated";
                    case SIG_KNX_FJ_IU_C_FANSPEED_SCALE: //23
                        return "Control_Fan speed scaling";
                    case SIG_KNX_FJ_IU_S_FANSPEED_SCALE: //24
                        return "Status_Fan speed scaling";
                    case SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM: //25
                        return "Control_Fan speed enumerated";
                    case SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM: //26
                        return "Status_Fan speed enumerated";
                    case SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE: //27
                        return "Control_Fan speed scaling";
                    case SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE: //28
                        return "Status_Fan speed scaling";
                    case SIG_KNX_FJ_IU_C_FANSPEED_LOW: // 29
                        return "Control_Fan speed low";
                    case SIG_KNX_FJ_IU_S_FANSPEED_LOW: // 30
                        return "Status_Fan speed low";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW: // 31
                        return "Control_Fan speed med-low";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW: // 32
                        return "Status_Fan speed med-low";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MED: // 33
                        return "Control_Fan speed med";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MED: // 34
                        return "Status_Fan speed med";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH: // 35
                        return "Control_Fan speed med-high";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH: // 36
                        return "Status_Fan speed med-high";
                    case SIG_KNX_FJ_IU_C_FANSPEED_HIGH: // 37
                        return "Control_Fan speed high";
                    case SIG_KNX_FJ_IU_S_FANSPEED_HIGH: // 38
                        return "Status_Fan speed high";
                    case SIG_KNX_FJ_IU_C_FANSPEED_QUIET: // 39
                        return "Control_Fan speed quiet";
                    case SIG_KNX_FJ_IU_S_FANSPEED_QUIET: // 40
                        return "Status_Fan speed quiet";
                    case SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO: // 41
                        return "Control_Fan speed Man/Auto";
                    case SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO:
                        return "Status_Fan speed Man/Auto";
                    case SIG_KNX_FJ_IU_C_VANES_UD_ENUM:
                        return "Control_Vanes U-D enumerated";
                    case SIG_KNX_FJ_IU_S_VANES_UD_ENUM:
                        return "Status_Vanes U-D enumerated";
                    case SIG_KNX_FJ_IU_C_VANES_UD_SCALE:
                        return "Control_Vanes U-D scaling";
                    case SIG_KNX_FJ_IU_S_VANES_UD_SCALE:
                        return "Status_Vanes U-D scaling";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS1:
                        return "Control_Vanes U-D pos-1";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS1:
                        return "Status_Vanes U-D pos-1";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS2:
                        return "Control_Vanes U-D pos-2";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS2:
                        return "Status_Vanes U-D pos-2";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS3:
                        return "Control_Vanes U-D pos-3";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS3:
                        return "Status_Vanes U-D pos-3";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS4:
                        return "Control_Vanes U-D pos-4";
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS4:
                        return "Status_Vanes U-D pos-4";
                    case SIG_KNX_FJ_IU_C_VANES_UD_SWING:
                        return "Control_Vanes U-D swing";
                    case SIG_KNX_FJ_IU_S_VANES_UD_SWING:
                        return "Status_Vanes U-D swing";
                    case SIG_KNX_FJ_IU_C_VANES_LR_ENUM:
                        return "Control_Vanes L-R enumerated";
                    case SIG_KNX_FJ_IU_S_VANES_LR_ENUM:
                        return "Status_Vanes L-R enumerated";
                    case SIG_KNX_FJ_IU_C_VANES_LR_SCALE:
                        return "Control_Vanes L-R scaling";
                    case SIG_KNX_FJ_IU_S_VANES_LR_SCALE:
                        return "Status_Vanes L-R scaling";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS1:
                        return "Control_Vanes L-R pos-1";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS1:
                        return "Status_Vanes L-R pos-1";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS2:
                        return "Control_Vanes L-R pos-2";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS2:
                        return "Status_Vanes L-R pos-2";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS3:
                        return "Control_Vanes L-R pos-3";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS3:
                        return "Status_Vanes L-R pos-3";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS4:
                        return "Control_Vanes L-R pos-4";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS4:
                        return "Status_Vanes L-R pos-4";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS5:
                        return "Control_Vanes L-R pos-5";
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS5:
                        return "Status_Vanes L-R pos-5";
                    case SIG_KNX_FJ_IU_C_VANES_LR_SWING:
                        return "Control_Vanes L-R swing";
                    case SIG_KNX_FJ_IU_S_VANES_LR_SWING:
                        return "Status_Vanes L-R swing";
                    case SIG_KNX_FJ_IU_C_SETPOINT:
                        return "Control_Temperature setpoint (ºC)";
                    case SIG_KNX_FJ_IU_S_SETPOINT:
                        return "Status_Temperature setpoint (ºC)";
                    case SIG_KNX_FJ_IU_S_AMBTEMP:
                        return "Status_AC Ambient temperature (ºC)";
                    case SIG_KNX_FJ_IU_C_KNXAMBTEMP:
                        return "Control_KNX ambient temperature (ºC)";
                    case SIG_KNX_FJ_IU_S_ERROR:
                        return "Status_Unit error";
                    case SIG_KNX_FJ_IU_S_ERRORCODE:
                        return "Status_Unit error code";
                    case SIG_KNX_FJ_IU_S_EMERGENCY:
                        return "Status_Emergency";
                    case SIG_KNX_FJ_IU_S_FILTERSIGN:
                        return "Status_FilterSign";
                    case SIG_KNX_FJ_IU_C_FILTERRESET:
                        return "Control_FilterReset";
                    case SIG_KNX_FJ_IU_C_RC_ALL:
                        return "Control_Remote controll disablement (all)";
                    case SIG_KNX_FJ_IU_S_RC_ALL:
                        return "Status_Remote controll disablement (all)";
                    case SIG_KNX_FJ_IU_C_RC_ONOFF:
                        return "Control_On/Off Remote controll disablement";
                    case SIG_KNX_FJ_IU_S_RC_ONOFF:
                        return "Status_On/Off Remote controll disablement";
                    case SIG_KNX_FJ_IU_C_RC_MODE:
                        return "Control_Mode Remote controll disablement";
                    case SIG_KNX_FJ_IU_S_RC_MODE:
                        return "Status_Mode Remote controll disablement";
                    case SIG_KNX_FJ_IU_C_RC_SETPOINT:
                        return "Control_Setpoint Remote controll disablement";
                    case SIG_KNX_FJ_IU_S_RC_SETPOINT:
                        return "Status_Setpoint Remote controll disablement";
                    case SIG_KNX_FJ_IU_C_THERMOSTATOFF:
                        return "Control_Thermostat off";
                    case SIG_KNX_FJ_IU_S_THERMOSTATOFF:
                        return "Status_Thermostat off";
                    default:
                        return "";
                }
            }
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds conversions and all signals from the current unit and DPT settings. It then
        /// copies user settings from snapshots of the old lists onto the objects that still exist.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();
            // Snapshots are taken before InitializeUnitsConfig clears the lists, because
            // RestoreUserConfig needs the old objects.
            var tempKNXObjects = mInternal._knxObjects.ToList();
            var tempFjObjects = mExternal._fjObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(tempKNXObjects, tempFjObjects);
        }

        /// <summary>
        /// Replaces operations, filters and remappings with a fixed set. Operation i is a LUT remap
        /// created with i as both its first and third argument and operationTables[i] as its
        /// fourth. Remapping i pairs remapInputs[i] with remapOutputs[i].
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();

            //One LUT remap operation for each index, with its LUT table
            float[] operationTables = { 4, 4, 0, 4, 4, 1, 0, 0, 0, 4, 4, 4, 4, 0, 1, 0, 1, 0, 4, 4, 1, 0, 1, 0, 4, 0, 4, 4, 4 };
            // operationTables, remapInputs and remapOutputs all have 29 entries, so every
            // operation index has a remapping with the same index.
            for (int i = 0; i < operationTables.Length; i++)
            {
                mOperations.Add(JalvirixConversion.CreateConversion(i, ConversionType.LUT_REMAP, i, operationTables[i], 0, 0));
            }

            // Cleared before refilling, so repeated calls do not stack remappings.
            mRemappings.Clear();

            //Remapping input values
            float[][] remapInputs =
            {
                new float[] { 1, 0 },
                new float[] { 0, 1, 3, 9, 14 },
                new float[] { 1, 2, 3, 4, 5 },
                new float[] { 1 },
                new float[] { 0, 1 },
                new float[] { 0, 40, 50, 60, 70, 80, 90, 100 },
                new float[] { 0, 40, 50, 60, 70, 80, 90, 100 },
                new float[] { 0, 1, 2, 3, 4 },
                new float[] { 0, 1 },
                new float[] { 1 },
                new float[] { 1 },
                new float[] { 1 },
                new float[] { 1 },
                new float[] { 1, 2, 3, 4 },
                new float[] { 37, 62, 87, 100 },
                new float[] { 25, 50, 75, 100 },
                new float[] { 29, 49, 69, 89, 100 },
                new float[] { 20, 40, 60, 80, 100 },
                new float[] { 1 },
                new float[] { 1 },
                new float[] { 37, 62, 87, 100 },
                new float[] { 25, 50, 75, 100 },
                new float[] { 29, 49, 69, 89, 100 },
                new float[] { 20, 40, 60, 80, 100 },
                new float[] { 1, 2, 3, 4, 5 },
                new float[] { 0, 1 },
                new float[] { 1, 2, 3, 4 },
                new float[] { 1, 0 },
                new float[] { 1, 0 },
            };

            //Remapping output values
            float[][] remapOutputs =
            {
                new float[] { 4, 0 },
                new float[] { 4, 1, 0, 2, 3 },
                new float[] { 4, 0, 5, 6, 1 },
                new float[] { 3 },
                new float[] { 0, 64 },
                new float[] { 0, 7, 6, 5, 4, 3, 2, 1 },
                new float[] { 0, 7, 6, 5, 4, 3, 2, 1 },
                new float[] { 4, 1, 3, 2, 0 },
                new float[] { 0, 1 },
                new float[] { 4 },
                new float[] { 2 },
                new float[] { 1 },
                new float[] { 0 },
                new float[] { 4, 0, 2, 1 },
                new float[] { 4, 0, 2, 1 },
                new float[] { 4, 0, 2, 1 },
                new float[] { 4, 0, 5, 6, 1 },
                new float[] { 4, 0, 5, 6, 1 },
                new float[] { 5 },
                new float[] { 6 },
                new float[] { 0, 1, 2, 3 },
                new float[] { 0, 1, 2, 3 },
                new float[] { 0, 1, 2, 3, 4 },
                new float[] { 0, 1, 2, 3, 4 },
                new float[] { 0, 1, 2, 3, 4 },
                new float[] { 1, 0 },
                new float[] { 0, 1, 2, 3 },
                new float[] { 3, 0 },
                new float[] { 5, 0 },
            };

            // Only the input length is passed as the count, so each output array must match its
            // input array's length; all 29 pairs here do.
            for (int i = 0; i < remapInputs.Length; i++)
            {
                mRemappings.Add(JalvirixConversion.CreateRemapping(i, remapInputs[i].Length, 0, 0, remapInputs[i], remapOutputs[i]));
            }
        }

        /// <summary>
        /// Returns the DPT text for a signal, with the same general/outdoor/indoor selection as
        /// GetAllowedValues. Grouped cases share one DPT; for example, every per-speed fan bit is
        /// 1.001.
        /// </summary>
        private string GetDPTString(int iuIndex, int ouIndex, int signalIndex)
        {
            // GENERAL 0-10
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_ALL_C_GATEWAYES:
                    case SIG_KNX_FJ_ALL_S_GATEWAYES:
                        return "1.003: enable";
                    case SIG_KNX_FJ_ALL_S_ERROR:
                        return "1.005: alarm";
                    case SIG_KNX_FJ_ALL_S_ERRORCODE:
                        return "8.x: (2-byte, Signed Value)";
                    case SIG_KNX_FJ_ALL_ONOFF:
                        return "1.001: switch";
                    case SIG_KNX_FJ_ALL_OPMODE_HVAC:
                        return "20.105: HVAC ContrMode";
                    case SIG_KNX_FJ_ALL_OPMODE_ENUM:
                    case SIG_KNX_FJ_ALL_FANSPEED:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_FJ_ALL_FANSPEED_AUTO:
                        return "1.001: switch";
                    case SIG_KNX_FJ_ALL_SETPOINT:
                        return "9.001: temperature (ºC)";
                    case SIG_KNX_FJ_ALL_RC_DISABLE:
                        return "1.002: boolean";
                    default:
                        return "";
                }
            }
            // OU 0-5
            else if (ouIndex != -1)
            {
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_OU_C_CAPACITYSAVE:
                    case SIG_KNX_FJ_OU_S_CAPACITYSAVE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_FJ_OU_C_FORCEDOFF:
                    case SIG_KNX_FJ_OU_S_FORCEDOFF:
                        return "1.002: boolean";
                    case SIG_KNX_FJ_OU_S_ERROR:
                        return "1.005: alarm";
                    case SIG_KNX_FJ_OU_S_ERRORCODE:
                        return "8.x: (2-byte, Signed Value)";
                    default:
                        return "";
                }
            }
            // IU 0-91
            else
            {
                switch (signalIndex)
                {
                    case SIG_KNX_FJ_IU_S_EXIST:
                    case SIG_KNX_FJ_IU_C_ONOFF:
                    case SIG_KNX_FJ_IU_S_ONOFF:
                        return "1.001: switch";
                    case SIG_KNX_FJ_IU_C_OPMODE_HVAC:
                    case SIG_KNX_FJ_IU_S_OPMODE_HVAC:
                        return "20.105: HVAC ContrMode";
                    case SIG_KNX_FJ_IU_C_OPMODE_1BYTE:
                    case SIG_KNX_FJ_IU_S_OPMODE_1BYTE:
                        return "5.x: (8-bit, Unsigned Value)";
                    case SIG_KNX_FJ_IU_C_MODE_COOLHEAT:
                    case SIG_KNX_FJ_IU_S_MODE_COOLHEAT:
                        return "1.100: cooling/heating";
                    case SIG_KNX_FJ_IU_C_MODEON_HEAT:
                    case SIG_KNX_FJ_IU_C_MODEON_COOL:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_FJ_IU_C_MODE_AUTO:
                    case SIG_KNX_FJ_IU_S_MODE_AUTO:
                    case SIG_KNX_FJ_IU_C_MODE_HEAT:
                    case SIG_KNX_FJ_IU_S_MODE_HEAT:
                    case SIG_KNX_FJ_IU_C_MODE_COOL:
                    case SIG_KNX_FJ_IU_S_MODE_COOL:
                    case SIG_KNX_FJ_IU_C_MODE_FAN:
                    case SIG_KNX_FJ_IU_S_MODE_FAN:
                    case SIG_KNX_FJ_IU_C_MODE_DRY:
                    case SIG_KNX_FJ_IU_S_MODE_DRY:
                        return "1.001: switch";
                    case SIG_KNX_FJ_IU_C_FANSPEED_ENUM:
                    case SIG_KNX_FJ_IU_S_FANSPEED_ENUM:
                        return "5.010: counter pulses (0..255)";
                    case SIG_KNX_FJ_IU_C_FANSPEED_SCALE:
                    case SIG_KNX_FJ_IU_S_FANSPEED_SCALE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_FJ_IU_C_FANSPEEDMH_ENUM:
                    case SIG_KNX_FJ_IU_S_FANSPEEDMH_ENUM:
                        return "5.010: counter pulses (0..255)";
                    case SIG_KNX_FJ_IU_C_FANSPEEDMH_SCALE:
                    case SIG_KNX_FJ_IU_S_FANSPEEDMH_SCALE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_FJ_IU_C_FANSPEED_LOW:
                    case SIG_KNX_FJ_IU_S_FANSPEED_LOW:
                    case SIG_KNX_FJ_IU_C_FANSPEED_MEDLOW:
                    case SIG_KNX_FJ_IU_S_FANSPEED_MEDLOW:
                    case SIG_KNX_FJ_IU_C_FANSPEED_MED:
                    case SIG_KNX_FJ_IU_S_FANSPEED_MED:
                    case SIG_KNX_FJ_IU_C_FANSPEED_MEDHIGH:
                    case SIG_KNX_FJ_IU_S_FANSPEED_MEDHIGH:
                    case SIG_KNX_FJ_IU_C_FANSPEED_HIGH:
                    case SIG_KNX_FJ_IU_S_FANSPEED_HIGH:
                    case SIG_KNX_FJ_IU_C_FANSPEED_QUIET:
                    case SIG_KNX_FJ_IU_S_FANSPEED_QUIET:
                    case SIG_KNX_FJ_IU_C_FANSPEED_MANAUTO:
                    case SIG_KNX_FJ_IU_S_FANSPEED_MANAUTO:
                        return "1.001: switch";
                    case SIG_KNX_FJ_IU_C_VANES_UD_ENUM:
                    case SIG_KNX_FJ_IU_S_VANES_UD_ENUM:
                        return "5.010: counter pulses (0..255)";
                    case SIG_KNX_FJ_IU_C_VANES_UD_SCALE:
                    case SIG_KNX_FJ_IU_S_VANES_UD_SCALE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS1:
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS1:
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS2:
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS2:
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS3:
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS3:
                    case SIG_KNX_FJ_IU_C_VANES_UD_POS4:
                    case SIG_KNX_FJ_IU_S_VANES_UD_POS4:
                    case SIG_KNX_FJ_IU_C_VANES_UD_SWING:
                    case SIG_KNX_FJ_IU_S_VANES_UD_SWING:
                        return "1.001: switch";
                    case SIG_KNX_FJ_IU_C_VANES_LR_ENUM:
                    case SIG_KNX_FJ_IU_S_VANES_LR_ENUM:
                        return "5.010: counter pulses (0..255)";
                    case SIG_KNX_FJ_IU_C_VANES_LR_SCALE:
                    case SIG_KNX_FJ_IU_S_VANES_LR_SCALE:
                        return "5.001: percentage (0..100%)";
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS1:
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS1:
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS2:
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS2:
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS3:
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS3:
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS4:
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS4:
                    case SIG_KNX_FJ_IU_C_VANES_LR_POS5:
                    case SIG_KNX_FJ_IU_S_VANES_LR_POS5:
                    case SIG_KNX_FJ_IU_C_VANES_LR_SWING:
                    case SIG_KNX_FJ_IU_S_VANES_LR_SWING:
                        return "1.001: switch";
                    case SIG_KNX_FJ_IU_C_SETPOINT:
                    case SIG_KNX_FJ_IU_S_SETPOINT:
                    case SIG_KNX_FJ_IU_S_AMBTEMP:
                    case SIG_KNX_FJ_IU_C_KNXAMBTEMP:
                        return "9.001: temperature (ºC)";
                    case SIG_KNX_FJ_IU_S_ERROR:
                        return "1.005: alarm";
                    case SIG_KNX_FJ_IU_S_ERRORCODE:
                        return "8.x: (2-byte, Signed Value)";
                    case SIG_KNX_FJ_IU_S_EMERGENCY:
                        return "1.001: switch";
                    case SIG_KNX_FJ_IU_S_FILTERSIGN:
                        return "1.005: alarm";
                    case SIG_KNX_FJ_IU_C_FILTERRESET:
                        return "1.015: reset";
                    case SIG_KNX_FJ_IU_C_RC_ALL:
                    case SIG_KNX_FJ_IU_S_RC_ALL:
                    case SIG_KNX_FJ_IU_C_RC_ONOFF:
                    case SIG_KNX_FJ_IU_S_RC_ONOFF:
                    case SIG_KNX_FJ_IU_C_RC_MODE:
                    case SIG_KNX_FJ_IU_S_RC_MODE:
                    case SIG_KNX_FJ_IU_C_RC_SETPOINT:
                    case SIG_KNX_FJ_IU_S_RC_SETPOINT:
                        return "1.002: boolean";
                    case SIG_KNX_FJ_IU_C_THERMOSTATOFF:
                    case SIG_KNX_FJ_IU_S_THERMOSTATOFF:
                        return "1.001: switch";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns one past the highest configID among objects of units with a lower index, or 0
        /// when there are none. With general IDs 0..9 and unit 0 at 10..42, unit 0 gets 10 and unit
        /// 1 gets 43.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            // General objects have airUnitID -1, lower than any unit index, so they always count
            // as preceding.
            var tempList = mExternal._fjObjects.Where(x => x.airUnitID < selectedUnit).ToList();

            if (tempList.Count == 0)
            {
                return 0;
            }

            return tempList.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Stores the new operating-mode settings and rebuilds every signal, copying user settings
        /// onto the objects that survive. The snapshots must be taken before InitializeUnitsConfig
        /// clears the lists.
        /// </summary>
        private void UpdateOpMode(object sender, EventArgs e)
        {
            mInternal.operatingModeConfig = (OperatingMode)sender;
            var tempKNXObjects = mInternal._knxObjects.ToList();
            var tempFjObjects = mExternal._fjObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(tempKNXObjects, tempFjObjects);
        }

        /// <summary>
        /// Regenerates both lists from scratch: general signals first, then a block for each
        /// enabled unit. Events are raised only after the mutex is released.
        /// </summary>
        private void InitializeUnitsConfig()
        {
            // Held while the lists are empty or partly built, so a PopulateSignalsGridView call on
            // another thread waits until they are complete.
            updateSignalsMutex.WaitOne();
            mInternal._knxObjects.Clear();
            mExternal._fjObjects.Clear();

            // The lists were just cleared, so CreateBroadcastSignals always creates the general
            // signals here, starting at ID 0.
            CreateBroadcastSignals();

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._fjObjects.Count;

            // Disabled units get no block; their settings stay in _airUnits for when they are
            // enabled.
            for (int i = 0; i < mExternal._airUnits.Count; i++)
            {
                if (mExternal._airUnits[i].enabled)
                {
                    CreateUnitSignals(mExternal._airUnits[i]);
                }
            }

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._fjObjects.Count;
            updateSignalsMutex.ReleaseMutex();
            UpdateSignalsGridView(string.Empty, new EventArgs());
            UpdateNeedSave(string.Empty, new EventArgs());
        }

        /// <summary>
        /// Creates the general signals only when none exist (no object with airUnitID -1), so
        /// repeated calls add nothing. The count of ten and the slot before configIDOffset go to
        /// IncrementIdxConfig on both sides, and both lists are then sorted by config ID.
        /// </summary>
        public void CreateBroadcastSignals(int configIDOffset = 0)
        {
            if (mExternal._fjObjects.Where(x => x.airUnitID == -1).ToList().Count == 0)
            {
                int signalsToAdd = 0;
                signalsToAdd = 10;
                // With the default offset 0, the slot passed is -1.
                mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                CreateGeneralSignalsWithParams(mInternal.operatingModeConfig, configIDOffset);
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._fjObjects = mExternal._fjObjects.OrderBy(x => x.configID).ToList();
            }
        }

        /// <summary>
        /// Same rebuild-and-restore sequence as UpdateOpMode, triggered by a fan-speed settings
        /// change.
        /// </summary>
        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            mInternal.fanSpeedConfig = (FanSpeed)sender;
            var tempKNXObjects = mInternal._knxObjects.ToList();
            var tempFjObjects = mExternal._fjObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(tempKNXObjects, tempFjObjects);
        }

        /// <summary>
        /// Same sequence for a vane-position change; vane settings decide which up-down and
        /// left-right objects exist.
        /// </summary>
        private void UpdateVanePos(object sender, EventArgs e)
        {
            mInternal.vanePositionConfig = (VanePosition)sender;
            var tempKNXObjects = mInternal._knxObjects.ToList();
            var tempFjObjects = mExternal._fjObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(tempKNXObjects, tempFjObjects);
        }

        /// <summary>
        /// Same sequence for the temperature sensor, which adds or removes one object per indoor
        /// unit.
        /// </summary>
        private void UpdateTempSensor(object sender, EventArgs e)
        {
            mInternal.tempSensorConfig = (KnxTempSensor)sender;
            var tempKNXObjects = mInternal._knxObjects.ToList();
            var tempFjObjects = mExternal._fjObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(tempKNXObjects, tempFjObjects);
        }

        /// <summary>
        /// Copies user choices from the old lists onto the regenerated objects. An old object is
        /// matched by the airUnitID, signalSpecIndex and signalIndex of its FJ partner at the same
        /// position. The KNX object at the found position then takes its Enabled state, sending and
        /// listening addresses, and the Ri, U and T values. Old objects with no match are dropped;
        /// new ones keep their defaults.
        /// </summary>
        private void RestoreUserConfig(List<KnxComObject> _userKNXObjects, List<FJObject> _userFJObjects)
        {
            for (int i = 0; i < _userKNXObjects.Count; i++)        //Reassign values from previous config for each signal / Controls config saved in FjObjs
            {

                // Indexing _userFJObjects with the KNX loop counter relies on the old lists being
                // aligned and of equal length.
                int tempIndex = mExternal._fjObjects.FindIndex(x => x.airUnitID == _userFJObjects[i].airUnitID && x.signalSpecIndex == _userFJObjects[i].signalSpecIndex && x.signalIndex == _userFJObjects[i].signalIndex);

                if ((tempIndex != -1))
                {
                    KnxComObject temp = new KnxComObject(mInternal._knxObjects[tempIndex]);

                    // Only these six settings carry over; names, DPTs and allowed values come from
                    // the regenerated object.
                    temp.Enabled = _userKNXObjects[i].Enabled;
                    temp.SendingGA = _userKNXObjects[i].SendingGA;
                    temp.ListeningGAList = _userKNXObjects[i].ListeningGAList;

                    temp.Ri = _userKNXObjects[i].Ri;
                    temp.U = _userKNXObjects[i].U;
                    temp.T = _userKNXObjects[i].T;


                    mInternal._knxObjects[tempIndex] = temp;
                }
            }
        }

        #endregion

        #endregion

        #region MULTISELECT External COLUMNS

        /// <summary>
        /// Internal visible columns are listed from index 0 and external ones offset by
        /// mInternal.columnsCount, matching the row layout.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> listVisibleColums = new List<int>();
            int index = 0;
            mInternal.GetVisibleColumns(listVisibleColums, index);
            index += mInternal.columnsCount;
            mExternal.GetVisibleColumns(listVisibleColums, index);
            return listVisibleColums;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> Cols = new List<DataGridViewColumn>();

            if (ConversionsEnabled())
            {
                Cols.AddRange(JalvirixConversion.GetColumnHeaders());
            }

            return Cols;
        }

        /// <summary>
        /// Fills the KNX form from the stored settings with autocheckNode set true, and sets it
        /// back to false after the last control is filled.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            var internalForm = (frmInternalKNX_HVAC)_formInternal;
            internalForm.autocheckNode = true;
            internalForm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            internalForm.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;

            // Operating modes
            internalForm.cb_opModeSetback.Visible = false;
            // The setback controls are hidden, though their checked state is still loaded below.
            internalForm.label20.Visible = false;
            internalForm.cb_opModeBaseDPT.SelectedIndex = (int)mInternal.operatingModeConfig.OpmodeDpt;

            internalForm.cb_opModeDPT1001.Checked = mInternal.operatingModeConfig.Dpt1100Enabled;
            internalForm.cb_opModeDPT5001.Checked = mInternal.operatingModeConfig.Dpt5001Enabled;
            internalForm.cb_opModeSetback.Checked = mInternal.operatingModeConfig.EnableSetback;
            internalForm.cb_opModeBitControl.Checked = mInternal.operatingModeConfig.BitControlEnabled;
            internalForm.cb_opModeBitStatus.Checked = mInternal.operatingModeConfig.BitStatusEnabled;

            // Temperature sensor
            internalForm.cb_tempSensorEnabled.Checked = mInternal.tempSensorConfig.Enabled;

            // Fan speed
            internalForm.cb_fanSpeedDPT.SelectedIndex = (int)mInternal.fanSpeedConfig.DptValue;
            internalForm.cb_fanSpeedAutoEnabled.Checked = mInternal.fanSpeedConfig.AutoEnabled;
            internalForm.cb_fanSpeedBitControl.Checked = mInternal.fanSpeedConfig.BitControlEnabled;
            internalForm.cb_fanSpeedBitStatus.Checked = mInternal.fanSpeedConfig.BitStatusEnabled;

            // Vane position
            internalForm.cb_vanePositionDPT.SelectedIndex = (int)mInternal.vanePositionConfig.DptValue;
            internalForm.cb_vanePosAutoEnabled.Checked = mInternal.vanePositionConfig.AutoEnabled;
            internalForm.cb_vanePositionBitControl.Checked = mInternal.vanePositionConfig.BitControlEnabled;
            internalForm.cb_vanePositionBitStatus.Checked = mInternal.vanePositionConfig.BitStatusEnabled;

            internalForm.autocheckNode = false;
        }

        /// <summary>
        /// Passes the comm object stored by InitializeExternalComms, which is null if that has not
        /// run.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalFj externalForm = (frmExternalFj)_formExternal;
            mExternal.LoadFormOptions(externalForm, _mComm);
        }

        /// <summary>
        /// Only internal (KNX) flag columns cycle through values; external columns and anything
        /// past them return the blank two-space value.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string tempValue = "  ";
            string _totalFlag = (string)value;
            if (columnIndex < mInternal.columnsCount)
            {
                tempValue = mInternal.GetNextFlagValue(_totalFlag, columnIndex);
            }

            return tempValue;
        }

        /// <summary>
        /// Stores the comm object for later LoadExternalConfigOptions calls and gives the form the
        /// current indoor and outdoor unit limits.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control frmExternal)
        {
            frmExternalFj temp = (frmExternalFj)frmExternal;
            _mComm = commObject;
            temp.InitializeComms(_mComm);
            temp.InitializeLicense(mExternal.maxIndoorUnits, mExternal.maxOutdoorUnits);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Hides three controls of the shared signals tab and connects its KNX auto-enumeration
        /// request to AutoEnumKNX.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.cb_autoBacName.Visible = false;
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.b_enum.Visible = false;

            dgv.AutoEnumKNX += AutoEnumKNX;
            return dgv;
        }

        /// <summary>
        /// sender carries the start address, increment and level; Args[0] holds the selected cells.
        /// UpdateNeedSave is raised only when AutoEnumGroupAddresses reports success.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            var tempKNXStruct = (KnxAutoEnumStruct)sender;
            var tempSelectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumGroupAddresses(tempKNXStruct.StartAddress, tempKNXStruct.Increment, tempKNXStruct.Level, tempSelectedCells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Routes by column range: KNX columns first, then FJ columns shifted by
        /// mInternal.columnsCount. Columns past both ranges are allowed.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {

            bool allow = true;

            if (columnIndex < mInternal.columnsCount)
            {
                allow = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                allow = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allow;
        }

        public override bool IsEnabledObject(int objectId)
        {
            return true;
        }

        /// <summary>
        /// Only the KNX side validates values here.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }



        #endregion

        #region GridView Configuration

        /// <summary>
        /// Rows come from the unit configuration, so the grid's row set is fixed.
        /// </summary>
        public override bool IsFixedRows()
        {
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
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return (InternalProtocol)mInternal;
        }

        /// <summary>
        /// Diagnostic tooltip for the FJ side. The object's airUnitID becomes the indoor or outdoor
        /// ID according to the unit's isIndoor flag; general objects (-1) pass -1 for both.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            FJObject temp = mExternal._fjObjects[objIndex];
            int outdoorID = -1;
            int indoorID = -1;

            if (temp.airUnitID != -1)
            {
                if (mExternal._airUnits[temp.airUnitID].isIndoor)
                {
                    indoorID = temp.airUnitID;
                }
                else
                {
                    outdoorID = temp.airUnitID;
                }
            }

            return JalvirixFj.GetSignalAllowedValues(temp.signalIndex, indoorID, outdoorID);
        }

        /// <summary>
        /// Tooltip for the KNX side, keyed by the FJ partner's unit and signalSpecIndex. Indoor
        /// signals use the indoor table, others pass airUnitID as the outdoor index. A general
        /// object with airUnitID -1 lands on the general table either way.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            FJObject temp = mExternal._fjObjects[objIndex];

            if (temp.isIndoorSignal)
            {
                return GetAllowedValues(temp.airUnitID, -1, temp.signalSpecIndex);
            }
            else
            {
                return GetAllowedValues(-1, temp.airUnitID, temp.signalSpecIndex);
            }

        }

        /// <summary>
        /// Draws a border where airUnitID changes between two rows, so each unit's block is framed.
        /// objIndex equal to the list count returns false; any other out-of-range index is caught,
        /// logged and returns false.
        /// </summary>
        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            try
            {
                if (objIndex == mExternal._fjObjects.Count) return false;
                if (mExternal._fjObjects[objIndex].airUnitID != mExternal._fjObjects[lastIndex].airUnitID)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Routes by column range like ColumnAllowMultiChange; columns past both ranges are
        /// accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation validation;

            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out validation);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out validation);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// With HideDisabledRows set, rows of disabled devices are hidden, using the same test
        /// GetRowForeColor uses to grey them; otherwise every row is shown.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._fjObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }

        #endregion
    }
}
