/*
 * Maintains a KNX-to-DALI gateway project as two lists kept side by side: KNX communication
 * objects on the internal side and DALI objects on the external side. Position n in each list
 * forms grid row n, and both objects carry the same config ID. Editor events from the DALI form
 * enable, remove or rebuild gear, group and broadcast blocks. Each rebuild deletes rows from the
 * highest ID down, makes room, inserts a paired block and re-sorts both lists. Default KNX group
 * addresses come from port, gear, group and signal, with user overrides kept in a list saved to
 * XML. PreXBLActions later filters enabled pairs for export.
 */
using QuameTix.Enums;
using QuameTix.Properties;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SelroTor;
using System.Xml;
using QuameTix.Common;
using QuameTix.Protocols;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal;

namespace QuameTix.Projects
{
    /// <summary>
    /// Holds the KNX side in mInternal and the DALI side in mExternal, and pairs their object lists
    /// by position. Any method that inserts, removes or reorders objects must do the same to both
    /// lists. The grid, the export and the restore code all read object n of one list together with
    /// object n of the other, so a one-sided change pairs every later row with the wrong partner.
    /// </summary>
    public class JalvirixProjectKnxDali : JalvirixProject
    {
        /// <summary>
        /// Signal indices for a gear block. 0 and 4..30 are the general signals, 35 has texts and a
        /// DPT but no creation call, 42..73 are emergency-only and 80..93 are LED-only.
        /// GetDefaultGAValue subtracts a fixed offset from each gear-type range. The two ranges
        /// must therefore stay contiguous and in this order for their sub-addresses to stay packed
        /// right after the general block.
        /// </summary>
        public const int SIG_KNX_DALI_ERR = 0;
        public const int SIG_KNX_DALI_TRIGGER_MULTISTATUS = 4;
        public const int SIG_KNX_DALI_STATUS = 5;
        public const int SIG_KNX_DALI_ACTUAL_LVL = 6;
        public const int SIG_KNX_DALI_DEVICE_TYPE = 7;
        public const int SIG_KNX_DALI_PHYSICAL_MINIMUM = 8;
        public const int SIG_KNX_DALI_MIN_LVL = 9;
        public const int SIG_KNX_DALI_MAX_LVL = 10;
        public const int SIG_KNX_DALI_POWERON_LVL = 11;
        public const int SIG_KNX_DALI_SYSFAILURE_LVL = 12;
        public const int SIG_KNX_DALI_FADETIME = 13;
        public const int SIG_KNX_DALI_FADERATE = 14;
        public const int SIG_KNX_DALI_ARC_POWERLVL = 15;
        public const int SIG_KNX_DALI_ARC_POWERONOFF = 16;
        public const int SIG_KNX_DALI_STEP_UPDOWN = 17;
        public const int SIG_KNX_DALI_RECALL_MINLEVEL = 18;
        public const int SIG_KNX_DALI_RECALL_MAXLEVEL = 19;
        public const int SIG_KNX_DALI_GOTO_SCENE = 20;
        public const int SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE = 21;
        public const int SIG_KNX_DALI_CLEARREMOVE_SCENE = 22;
        public const int SIG_KNX_DALI_ADD_GROUP = 23;
        public const int SIG_KNX_DALI_DEL_GROUP = 24;
        public const int SIG_KNX_DALI_SET_FADETIME = 25;
        public const int SIG_KNX_DALI_SET_FADERATE = 26;
        public const int SIG_KNX_DALI_SET_MINLVL = 27;
        public const int SIG_KNX_DALI_SET_MAXLVL = 28;
        public const int SIG_KNX_DALI_SET_POWERON_LVL = 29;
        public const int SIG_KNX_DALI_SET_SYSFAILURE_LVL = 30;
        /// <summary>
        /// CreateSignalsWithParamsECG has no call for this index, so a gear block never contains
        /// it, even though its name, DPT and allowed values are defined further down.
        /// </summary>
        public const int SIG_KNX_DALI_BURNINTIME_PERIOD = 35;
        /// <summary>
        /// First emergency signal. These objects are built only for EMERGENCY gear, and every one
        /// of them is created with the active flag off, so they start disabled until the user
        /// enables them.
        /// </summary>
        public const int SIG_KNX_DALI_EMG_FAIL_STATUS = 42;
        public const int SIG_KNX_DALI_EMG_MODE = 43;
        public const int SIG_KNX_DALI_EMG_STATUS = 44;
        public const int SIG_KNX_DALI_EMG_BATTCHARGE = 45;
        public const int SIG_KNX_DALI_EMG_FUNCTEST_TIMING = 46;
        public const int SIG_KNX_DALI_EMG_DURTEST_TIMING = 47;
        public const int SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL = 48;
        public const int SIG_KNX_DALI_EMG_DURTEST_INTERVAL = 49;
        public const int SIG_KNX_DALI_EMG_TESTEXEC_TOUT = 50;
        public const int SIG_KNX_DALI_EMG_PROLONGTIME = 51;
        public const int SIG_KNX_DALI_EMG_DURATIONTEST_RES = 52;
        public const int SIG_KNX_DALI_EMG_OPERATIONTIME = 53;
        public const int SIG_KNX_DALI_EMG_EMERGENCY_LEVEL = 54;
        public const int SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL = 55;
        public const int SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL = 56;
        public const int SIG_KNX_DALI_EMG_RATED_DURATION = 57;
        public const int SIG_KNX_DALI_EMG_FEATURES = 58;
        public const int SIG_KNX_DALI_EMG_EMERGENCY_TIME = 59;
        public const int SIG_KNX_DALI_EMG_REST = 60;
        public const int SIG_KNX_DALI_EMG_INHIBIT = 61;
        public const int SIG_KNX_DALI_EMG_RESET_INHIBIT = 62;
        public const int SIG_KNX_DALI_EMG_START_FUNC_TEST = 63;
        public const int SIG_KNX_DALI_EMG_START_DURATION_TEST = 64;
        public const int SIG_KNX_DALI_EMG_STOP_TEST = 65;
        public const int SIG_KNX_DALI_EMG_RESET_FUNC_TEST = 66;
        public const int SIG_KNX_DALI_EMG_RESET_DURATION_TEST = 67;
        public const int SIG_KNX_DALI_EMG_RESET_LAMPTIME = 68;
        public const int SIG_KNX_DALI_EMG_STORE_TEST_TOUT = 69;
        public const int SIG_KNX_DALI_EMG_STORE_PROLONGTIME = 70;
        public const int SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL = 71;
        public const int SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL = 72;
        public const int SIG_KNX_DALI_EMG_STORE_EMG_LEVEL = 73;
        /// <summary>
        /// First LED signal. LED objects are built only for LED gear and are also created inactive.
        /// Their range 80..93 maps to sub-addresses 31..44 in GetDefaultGAValue, the same range the
        /// emergency signals start from, because any one gear has only one type.
        /// </summary>
        public const int SIG_KNX_DALI_LED_FAIL_STATUS = 80;
        public const int SIG_KNX_DALI_LED_GEARTYPE = 81;
        public const int SIG_KNX_DALI_LED_DIMCURVE = 82;
        public const int SIG_KNX_DALI_LED_ALLOWED_OPMODES = 83;
        public const int SIG_KNX_DALI_LED_FEATURES = 84;
        public const int SIG_KNX_DALI_LED_REFRUNNING = 85;
        public const int SIG_KNX_DALI_LED_CURPROTECTOR = 86;
        public const int SIG_KNX_DALI_LED_OPMODE = 87;
        public const int SIG_KNX_DALI_LED_FAST_FADETIME = 88;
        public const int SIG_KNX_DALI_LED_MINFAST_FADETIME = 89;
        public const int SIG_KNX_DALI_LED_REF_SYSPOWER = 90;
        public const int SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT = 91;
        public const int SIG_KNX_DALI_LED_SELECT_DIMCURVE = 92;
        public const int SIG_KNX_DALI_LED_STORE_FASTFADETIME = 93;
        /// <summary>
        /// Group signals begin at 6400, so they never overlap gear indices. GetDefaultGAValue
        /// subtracts 6400, which gives sub-addresses 0..13 for the fourteen signals
        /// CreateSignalsWithParamsGroup creates.
        /// </summary>
        public const int SIG_KNX_DALI_GROUP_ARCPOWER_LVL = 6400;
        public const int SIG_KNX_DALI_GROUP_ARC_POWERONOFF = 6401;
        public const int SIG_KNX_DALI_GROUP_STEP_UPDOWN = 6402;
        public const int SIG_KNX_DALI_GROUP_RECALL_MINLEVEL = 6403;
        public const int SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL = 6404;
        public const int SIG_KNX_DALI_GROUP_GOTO_SCENE = 6405;
        public const int SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE = 6406;
        public const int SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE = 6407;
        public const int SIG_KNX_DALI_GROUP_SET_FADETIME = 6408;
        public const int SIG_KNX_DALI_GROUP_SET_FADERATE = 6409;
        public const int SIG_KNX_DALI_GROUP_SET_MINLVL = 6410;
        public const int SIG_KNX_DALI_GROUP_SET_MAXLVL = 6411;
        public const int SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME = 6412;
        public const int SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL = 6413;
        public const int SIG_KNX_DALI_GROUP_BURNINTIME_STATUS = 6414;
        public const int SIG_KNX_DALI_GROUP_BURNINTIME = 6415;
        /// <summary>
        /// Broadcast signals begin at 6800 and map to sub-addresses 0..15 under main group 11. Only
        /// 6800..6813 are created by CreateSignalsWithParamsBroadcast.
        /// </summary>
        public const int SIG_KNX_DALI_BDCAST_ARCPOWER_LVL = 6800;
        public const int SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF = 6801;
        public const int SIG_KNX_DALI_BDCAST_STEP_UPDOWN = 6802;
        public const int SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL = 6803;
        public const int SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL = 6804;
        public const int SIG_KNX_DALI_BDCAST_GOTO_SCENE = 6805;
        public const int SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE = 6806;
        public const int SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE = 6807;
        public const int SIG_KNX_DALI_BDCAST_SET_FADERATE = 6808;
        public const int SIG_KNX_DALI_BDCAST_SET_FADETIME = 6809;
        public const int SIG_KNX_DALI_BDCAST_SET_MINLVL = 6810;
        public const int SIG_KNX_DALI_BDCAST_SET_MAXLVL = 6811;
        public const int SIG_KNX_DALI_BDCAST_SET_POWERON_LVL = 6812;
        public const int SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL = 6813;
        public const int SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS = 6814;
        public const int SIG_KNX_DALI_BDCAST_BURNINTIME = 6815;

        /// <summary>
        /// KNX side. It holds _knxObjects, the export list _enabledKnxObjects, the column layout
        /// and the extended-address flag. GetDefaultGAValue reads that flag every time it formats
        /// an address.
        /// </summary>
        private InternalKnx mInternal;
        /// <summary>
        /// DALI side. It holds _dlObjects, the ports with their gear and group lists, the licence
        /// limits maxECG and maxPorts, and the export lists _enabledDlbjects and _enabledDLECG.
        /// </summary>
        private ExternalDali mExternal;
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// One saved group address override, keyed by gear, group, port and signal index. An index
        /// of -1 means the signal is not tied to that kind of owner.
        /// </summary>
        private struct GroupAddressDALI
        {
            /// <summary>
            /// Address text stored exactly as entered, and written back to XML unchanged.
            /// </summary>
            public string groupAddress;
            /// <summary>
            /// Gear idx as carried by DALI objects, or -1 when the row belongs to a group or
            /// broadcast block.
            /// </summary>
            public int ecgIdx;
            /// <summary>
            /// Group index, or -1 when the row belongs to a gear or broadcast block.
            /// </summary>
            public int groupIdx;
            /// <summary>
            /// Port index taken from the DALI object. Entries for different ports never match each
            /// other, even when gear, group and signal agree.
            /// </summary>
            public int portIdx;
            /// <summary>
            /// Signal index such as 6 or 6405. Lookups compare it exactly, so an entry applies only
            /// to that signal in that position on that port.
            /// </summary>
            public int signalIdx;
        }
        
        /// <summary>
        /// UpdateProjectLicense writes its limits only while this is 0. The field starts at 0.
        /// </summary>
        private int licenseType;
        private List<KnxComObject> knxObjectsForRestore;
        /// <summary>
        /// Host-facing events. Most forwarders below raise them with an empty string as sender, so
        /// host handlers cannot depend on the sender for these.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;
        /// <summary>
        /// Raised by AutoEnumKNXGroupAddress with the KNX side's original sender and arguments
        /// passed through unchanged.
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;
        /// <summary>
        /// Connection received through InitializeExternalComms and later handed to the DALI form by
        /// LoadExternalConfigOptions. It is null until InitializeExternalComms has run.
        /// </summary>
        private V6CommObject _mComm;
        /// <summary>
        /// User group-address overrides. ParseDefaultGANode replaces the whole list,
        /// UpdateGADefaultCollection adds or edits entries, GetKNXAddressInOrder consults it
        /// whenever a KNX object is created, and GetInternalXMLNode writes it out. The lookup
        /// happens at creation, so a change here reaches a row only after that row's block is
        /// rebuilt.
        /// </summary>
        private List<GroupAddressDALI> defaultGAList;
        
        public override CompId CompatibilityID => CompId.IBOX_KNX_DALI;

        /// <summary>
        /// Builds both protocol sides with the same form flag and wires the KNX side's events to
        /// local handlers. The base constructor has already run with the original protocol
        /// arguments by the time these lines execute.
        /// </summary>
        public JalvirixProjectKnxDali(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalKnx(initializeForm, DPTSpecificSelection.COMMON);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            // The KNX side raises this event with an XmlNode as sender. The handler turns that
            // node's children into override entries.
            mInternal.ParseDefaultGANode += ParseDefaultGANode;
            knxObjectsForRestore = new List<KnxComObject>();

            // The DALI side is created after the KNX side and is told that its internal peer
            // protocol is KNX.
            mExternal = new ExternalDali(Internal_Protocol.KNX,initializeForm);

            defaultGAList = new List<GroupAddressDALI>();
            // Adds 0 to the inherited OemCodes list.
            OemCodes.Add(0);
        }

        /// <summary>
        /// Relays the KNX side's auto-enumerate request to the host, keeping the original sender
        /// and arguments.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender,e);
        }

        /// <summary>
        /// Replaces the whole override list with the entries under the DefaultGA node. Each child
        /// must carry ECGIdx, GroupIdx, PortIdx, SignalIdx and GA attributes; a missing one throws.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            // A fresh list means a second load replaces the entries read earlier instead of
            // merging with them.
            defaultGAList = new List<GroupAddressDALI>();
            XmlNode xmlNode = (XmlNode)sender;
            // Enumerating an XmlNode walks its child nodes. A child with no attributes, or without
            // one of the five names, throws at the indexer or at the .Value access.
            foreach (XmlNode node in xmlNode)
            {
                var defaultGA = new GroupAddressDALI();
                // Convert.ToInt32 throws on text that is not an integer. Entries read before the
                // bad one stay in the new list, so a failed load leaves a partial override set in
                // place.
                defaultGA.ecgIdx = Convert.ToInt32(node.Attributes["ECGIdx"].Value);
                defaultGA.groupIdx = Convert.ToInt32(node.Attributes["GroupIdx"].Value);
                defaultGA.portIdx = Convert.ToInt32(node.Attributes["PortIdx"].Value);
                defaultGA.signalIdx = Convert.ToInt32(node.Attributes["SignalIdx"].Value);
                // The address text is taken as read, with no check. GetKNXAddressInOrder later
                // passes it straight to CreateKNXObject when a matching row is built.
                defaultGA.groupAddress = node.Attributes["GA"].Value;

                defaultGAList.Add(defaultGA);
            }
        }

        /// <summary>
        /// Keeps a record of group addresses that differ from the computed default, so they survive
        /// signal rebuilds and saving. A value equal to the default adds no entry, and an existing
        /// entry is then left unchanged. The sender is the new text and Args[0] is the zero-based
        /// config ID.
        /// </summary>
        private void UpdateGADefaultCollection(object sender, EventArgs e)
        {
            // The sender is the new address text. A non-string sender throws InvalidCastException
            // before anything is changed.
            string newGVValue = (string)sender;
            int cfgID = (int)((MyEventArgs)e).Args[0];
            // All four keys come from the DALI object at the same position, because that object
            // carries the row's port, gear, group and signal.
            int portIdx = mExternal._dlObjects[cfgID].portIndex;
            int ecgIdx = mExternal._dlObjects[cfgID].ecgIndex;
            int groupIdx = mExternal._dlObjects[cfgID].groupIndex;
            int signalIdx = mExternal._dlObjects[cfgID].signalIndex;
            // Example: a row for gear 10 with signal 6 has the default 2/2/6 in three-level form.
            // Entering 2/2/6 leaves the list as it is. Entering 3/0/1 stores, or updates, an
            // override for that port, gear 10, group -1 and signal 6.
            if (newGVValue != GetDefaultGAValue(portIdx, ecgIdx, groupIdx, signalIdx))
            {
                // GetKNXAddressInOrder and the XML attributes use these same four keys. Changing
                // the key here without changing those would leave saved overrides unreachable.
                var indexDefaultGA = defaultGAList.FindIndex(x => x.ecgIdx == ecgIdx &&
                                           x.portIdx == portIdx &&
                                           x.signalIdx == signalIdx &&
                                           x.groupIdx == groupIdx);
                if (indexDefaultGA != -1)
                {
                    // GroupAddressDALI is a struct. The list returns a copy, so the edited copy
                    // must be written back into the same slot.
                    var defaultGA = defaultGAList[indexDefaultGA];
                    defaultGA.groupAddress = newGVValue;
                    defaultGAList[indexDefaultGA] = defaultGA;
                }
                else
                {
                    // New entries are appended. Lookups scan the whole list, so their cost grows
                    // with the number of overrides.
                    var defaultGA = new GroupAddressDALI();
                    defaultGA.ecgIdx = ecgIdx;
                    defaultGA.portIdx = portIdx;
                    defaultGA.groupIdx = groupIdx;
                    defaultGA.signalIdx = signalIdx;
                    defaultGA.groupAddress = newGVValue;
                    defaultGAList.Add(defaultGA);
                }
            }
        }
        /// <summary>
        /// Builds the default KNX group address for one signal from where it sits. Control gear use
        /// main groups 1 to 8, eight gear per main group: unit 10 with signal 6 gives "2/2/6".
        /// Groups use main groups 9 and 10, and broadcast uses 11/0. The sub-address is the signal
        /// index, shifted so each family starts low.
        /// </summary>
        private string GetDefaultGAValue(int portIdx, int unitIdx, int groupIdx, int signalIdx)
        {
            // The address is built as text, parsed into a number, then formatted back. That round
            // trip lets the extended-address flag decide the final text. ConvertStringToKNXAddress
            // fills result through its out parameter.
            ushort result;
            // Gear is tested first, so a row with both a gear and a group index is addressed as
            // gear. Example: unit 63 with ACTUAL_LVL (6) gives 8/7/6. Unit 64 or above builds no
            // string and takes the raw value 1.
            if (unitIdx != -1)
            {
                // Emergency indices 42..73 minus 11 become 31..62, and LED indices 80..93 minus 49
                // become 31..44. Both sit just above the general block 0..30, so the two gear
                // types share the same sub-address range.
                if (signalIdx >= SIG_KNX_DALI_EMG_FAIL_STATUS && signalIdx <= SIG_KNX_DALI_EMG_STORE_EMG_LEVEL)
                    signalIdx -= SIG_KNX_DALI_POWERON_LVL;
                else if (signalIdx >= SIG_KNX_DALI_LED_FAIL_STATUS && signalIdx <= SIG_KNX_DALI_LED_STORE_FASTFADETIME)
                    signalIdx -= SIG_KNX_DALI_EMG_DURTEST_INTERVAL;
                // Each main group holds eight gear. The middle group is the unit index within its
                // block of eight: unit 17 gives "3/1/x".
                if (unitIdx < 8)
                    JalvirixKnx.ConvertStringToKNXAddress($"1/{unitIdx}/{signalIdx}", out result);
                else if (unitIdx < 16)
                    JalvirixKnx.ConvertStringToKNXAddress($"2/{unitIdx - 8}/{signalIdx}", out result);
                else if (unitIdx < 24)
                    JalvirixKnx.ConvertStringToKNXAddress($"3/{unitIdx - 16}/{signalIdx}", out result);
                else if (unitIdx < 32)
                    JalvirixKnx.ConvertStringToKNXAddress($"4/{unitIdx - 24}/{signalIdx}", out result);
                else if (unitIdx < 40)
                    JalvirixKnx.ConvertStringToKNXAddress($"5/{unitIdx - 32}/{signalIdx}", out result);
                else if (unitIdx < 48)
                    JalvirixKnx.ConvertStringToKNXAddress($"6/{unitIdx - 40}/{signalIdx}", out result);
                else if (unitIdx < 56)
                    JalvirixKnx.ConvertStringToKNXAddress($"7/{unitIdx - 48}/{signalIdx}", out result);
                else if (unitIdx < 64)
                    JalvirixKnx.ConvertStringToKNXAddress($"8/{unitIdx - 56}/{signalIdx}", out result);
                else
                    result = 1;
            }
            else if (groupIdx != -1)
            {
                // Group signals are numbered from 6400, so the sub-address runs 0..15. Group 9
                // with the arc power level signal gives "10/1/0".
                signalIdx -= SIG_KNX_DALI_GROUP_ARCPOWER_LVL;
                // Example: group 3 with SET_MINLVL (6410) gives 9/3/10, and group 12 with
                // ARC_POWERONOFF (6401) gives 10/4/1.
                if (groupIdx < 8)
                    JalvirixKnx.ConvertStringToKNXAddress($"9/{groupIdx}/{signalIdx}", out result);
                else
                    JalvirixKnx.ConvertStringToKNXAddress($"10/{groupIdx - 8}/{signalIdx}", out result);
            }
            else
            {
                // Broadcast signals are numbered from 6800. Every port's broadcast block gets the
                // same "11/0/n" defaults.
                signalIdx -= SIG_KNX_DALI_BDCAST_ARCPOWER_LVL;
                // Example: STEP_UPDOWN (6802) gives 11/0/2 on any port, because portIdx is not
                // part of the built string.
                JalvirixKnx.ConvertStringToKNXAddress($"11/0/{signalIdx}", out result);
            }
            // Three-level output. The extended-address setting decides how the address is
            // formatted.
            return JalvirixKnx.ConvertKNXAddressToString(result,3,mInternal.useExtendedAddresses);
        }

        /// <summary>
        /// Parsing of the KNX node is delegated entirely. Override entries arrive through the
        /// ParseDefaultGANode event wired in the constructor.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// The ref node is never reassigned here. DefaultGA is appended to it, while the return
        /// value is the element the KNX side produced.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            XmlElement nodeInt = mInternal.GetXMLProtocol(node, xDoc);

            // The DefaultGA node is written only when overrides exist. It goes under the node
            // passed in, next to the internal protocol element, and is read back by
            // ParseDefaultGANode.
            if (defaultGAList.Count != 0)
            {
                var defaultGA_xml = xDoc.CreateElement("DefaultGA");

                // Attribute names must match the ones ParseDefaultGANode reads: ECGIdx, GroupIdx,
                // PortIdx, SignalIdx and GA. Entries are written in list order, and reloading
                // reads them back in the same order, so the first-match rule in
                // GetKNXAddressInOrder behaves the same after a round trip.
                foreach (var item in defaultGAList)
                {
                    var defaultGAElement_xml = xDoc.CreateElement("DefaultGAElement");

                    defaultGAElement_xml.SetAttribute("ECGIdx", item.ecgIdx.ToString());
                    defaultGAElement_xml.SetAttribute("GroupIdx", item.groupIdx.ToString());
                    defaultGAElement_xml.SetAttribute("PortIdx", item.portIdx.ToString());
                    defaultGAElement_xml.SetAttribute("SignalIdx", item.signalIdx.ToString());
                    defaultGAElement_xml.SetAttribute("GA", item.groupAddress);
                    defaultGA_xml.AppendChild(defaultGAElement_xml);
                }

                // DefaultGA is added only after the KNX side has produced its element. An empty
                // override list writes no DefaultGA node at all, and loading such a project leaves
                // the list as it was.
                node.AppendChild(defaultGA_xml);
            }

            return nodeInt;
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            XmlElement nodeExt = mExternal.GetXMLProtocol(node, xDoc);

            return nodeExt;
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
        /// Builds the enabled-only object lists that are sent to the device. Steps run in order.
        /// First, a row is kept only when it is enabled on the KNX side and the DALI side reports a
        /// valid device. Next, conversion IDs are assigned. Then gear indices are renumbered per
        /// port. Last, the KNX external IDs are rewritten. Any exception aborts with a generic
        /// error.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            // messageError is set before the try. It stays empty on success and is replaced with
            // the resource text only on failure.
            messageError = "";
            try
            {
                // All three export lists are created fresh on every call, so repeated exports
                // never pick up objects from earlier runs.
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                mExternal._enabledDlbjects = new List<DaliObject>();
                mExternal._enabledDLECG = new List<List<DaliEcg>>();

                // The KNX and DALI lists are index-aligned, so row h of one pairs with row h of
                // the other.
                for (int h = 0; h < mInternal._knxObjects.Count; h++)
                {
                    // IsValidDevice is evaluated only for rows whose KNX side is enabled. Example:
                    // with rows 0..4 where rows 1 and 3 fail, the KNX entries get temporary
                    // ExternalID 0, 1 and 2. They are paired with DALI copies of rows 0, 2 and 4.
                    if (mInternal._knxObjects[h].Enabled && mExternal.IsValidDevice(mExternal._dlObjects[h]))
                    {
                        // The export entry is a new object built from the row, and only that new
                        // object receives the temporary ID.
                        KnxComObject knxTemp = new KnxComObject(mInternal._knxObjects[h]);
                        // For now ExternalID holds the position of the paired DALI object in the
                        // enabled list. The last loop below relies on this to find its partner.
                        knxTemp.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                        // The ID is set before the Add, so it equals the new entry's own position
                        // in the enabled list.
                        mInternal._enabledKnxObjects.Add(knxTemp);

                        DaliObject dlTemp = new DaliObject(mExternal._dlObjects[h]);
                        // The DALI entry's externalID is its own position in the enabled list.
                        // That is the same number just given to its KNX partner.
                        dlTemp.externalID = (short)mExternal._enabledDlbjects.Count;
                        mExternal._enabledDlbjects.Add(dlTemp);
                    }
                }

                // Runs on the freshly filled export lists, before any renumbering. It writes each
                // object back to the same position, so the pairing order is unchanged.
                CreateConversionsTable();

                // Example: port 0 has gear idx 0 (enabled, addr 5), idx 1 (disabled) and idx 2
                // (enabled, addr 7). Objects of gear 0 keep ecgIndex 0, objects of gear 2 get
                // ecgIndex 1, and _enabledDLECG[0] holds those two gear.
                for (int p = 0; p < mExternal._portsList.Count; p++)
                {
                    List<DaliEcg> tempEcgList = new List<DaliEcg>();
                    for (int i = 0; i < mExternal._portsList[p].ecgList.Count; i++)
                    {
                        // Only enabled gear that already have a DALI short address (addr not -1)
                        // are counted. Their objects get an ecgIndex equal to their position among
                        // such gear on that port: the third counted gear on a port gets 2.
                        if (mExternal._portsList[p].ecgList[i].enabled && mExternal._portsList[p].ecgList[i].addr != -1)
                        {
                            for (int j = 0; j < mExternal._enabledDlbjects.Count; j++)
                            {
                                // Objects are matched on the gear's idx and the port's index
                                // field. Every match for the gear is renumbered, whatever its
                                // signal.
                                if (mExternal._enabledDlbjects[j].ecgIndex == mExternal._portsList[p].ecgList[i].idx && mExternal._enabledDlbjects[j].portIndex == mExternal._portsList[p].index)
                                {
                                    DaliObject temp = new DaliObject(mExternal._enabledDlbjects[j]);
                                    temp.ecgIndex = tempEcgList.Count;
                                    // The renumbered object replaces the entry at j, so the order
                                    // set in the first loop is kept for the ExternalID lookup
                                    // below.
                                    mExternal._enabledDlbjects[j] = temp;
                                }
                            }
                            // A gear is added only after its objects are renumbered, so
                            // tempEcgList.Count is still that gear's new index while the loop
                            // runs.
                            tempEcgList.Add(mExternal._portsList[p].ecgList[i]);
                        }
                    }
                    // One list per port, in port order. A list is added even when the port has no
                    // counted gear, so the outer list has one entry per port.
                    mExternal._enabledDLECG.Add(tempEcgList);
                }

                // Runs after renumbering, so the ID built below sees the per-port ecgIndex rather
                // than the gear's idx.
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    KnxComObject knxTmp = new KnxComObject(mInternal._enabledKnxObjects[i]);
                    // The enabled DALI objects must keep their order from the first loop, because
                    // ExternalID is used here as an index into them.
                    DaliObject dlTmp = new DaliObject(mExternal._enabledDlbjects[knxTmp.ExternalID]);

                    // Replaces the temporary position with an ID built from the DALI object and
                    // its port's channel.
                    knxTmp.ExternalID = JalvirixDali.ConstructDaliExternalID(dlTmp, mExternal._portsList[dlTmp.portIndex].channelID);
                    // The KNX export entry is replaced at the same position, which keeps both
                    // export lists in their original order.
                    mInternal._enabledKnxObjects[i] = knxTmp;
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the log. The export lists are left as far as they got
                // before the failure.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Conversion ID 255 marks an object with no filters or operations. Any other ID points
        /// into activeConversions, which is rebuilt from scratch on every call.
        /// </summary>
        private void CreateConversionsTable()
        {
            // activeConversions and activeMappings are inherited. Mappings are not rebuilt:
            // activeMappings is set to the mRemappings list itself, so later changes to either are
            // seen through both.
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;

            // KNX objects are handled before DALI objects, and both add to the same
            // activeConversions list.
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                // An object whose filter and operation lists are both empty never calls
                // CreateConversionList and keeps 255.
                int conversionId = 255;
                if (mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                    conversionId = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);

                // The conversion ID is stored as a short in a new object, which is written back to
                // the same position.
                KnxComObject knxTmp = new KnxComObject(mInternal._enabledKnxObjects[i]);
                knxTmp.ConversionID = (short)conversionId;
                mInternal._enabledKnxObjects[i] = knxTmp;
            }

            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
                int conversionId = 255;
                // Same rule on the DALI side, reading its lower-case filterIDs and operationIDs
                // lists.
                if (mExternal._enabledDlbjects[i].filterIDs.Count > 0 || mExternal._enabledDlbjects[i].operationIDs.Count > 0)
                {
                    conversionId = JalvirixConversion.CreateConversionList(mExternal._enabledDlbjects[i].filterIDs, mExternal._enabledDlbjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                DaliObject dlTmp = new DaliObject(mExternal._enabledDlbjects[i]);
                dlTmp.conversionID = (short)conversionId;
                mExternal._enabledDlbjects[i] = dlTmp;
            }
        }

        /// <summary>
        /// No follow-up work after export. Always succeeds with an empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Device parameters are not read into this project. The XBL information is ignored and
        /// true is returned.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// Sets limits from the device licence code: 128 allows two ports, 64 allows one, and
        /// anything else leaves maxPorts unchanged. The limits apply only while licenseType is 0.
        /// maxECG takes the value of SIG_KNX_DALI_EMG_START_DURATION_TEST, which is 64.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // A licence string that is not a number throws here.
            switch (System.Convert.ToInt32(appLicense))
            {
                // Example: licence text '128' with licenseType 0 sets the KNX object, group
                // address and association caps to 10000. It sets the DALI object cap to 10000,
                // gear to 64 and ports to two.
                case 128:
                    if (licenseType == 0)
                    {
                        mInternal.maxObjects = 10000;
                        mInternal.maxGAddress = 10000;
                        mInternal.maxAssociations = 10000;

                        mExternal.maxObjects = 10000;
                        mExternal.maxECG = SIG_KNX_DALI_EMG_START_DURATION_TEST;
                        mExternal.maxPorts = 2;
                    }
                    break;
                // '64' sets the same caps and one port. Only maxPorts differs between the three
                // branches.
                case 64:
                    if (licenseType == 0)
                    {
                        mInternal.maxObjects = 10000;
                        mInternal.maxGAddress = 10000;
                        mInternal.maxAssociations = 10000;

                        mExternal.maxObjects = 10000;
                        mExternal.maxECG = SIG_KNX_DALI_EMG_START_DURATION_TEST;
                        mExternal.maxPorts = 1;
                    }
                    break;
                // Code 0 and any unknown code share this branch. It sets the caps but keeps
                // whatever maxPorts already held, so a smaller licence applied after a larger one
                // leaves the larger port count.
                case 0:
                default:
                    if (licenseType == 0)
                    {
                        mInternal.maxObjects = 10000;
                        mInternal.maxGAddress = 10000;
                        mInternal.maxAssociations = 10000;

                        mExternal.maxObjects = 10000;
                        mExternal.maxECG = SIG_KNX_DALI_EMG_START_DURATION_TEST;
                    }
                    break;
            }
        }

        /// <summary>
        /// Manual selections 1 to 3 cap only the object count. Any other selection sets the cap to
        /// -1 and then applies the device licence when one is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Example: selection 2 caps both sides at 500 objects and leaves group addresses,
            // associations, gear and ports as they were.
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;

                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;

                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;

                // -1 is written first. When a licence text is given, UpdateProjectLicense then
                // overwrites maxObjects with 10000 while licenseType is 0. With a null licence the
                // cap stays -1. A non-numeric licence throws out of this method.
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        /// <summary>
        /// Counts enabled KNX objects only. Unlike PreXBLActions it does not consult the DALI
        /// device, so it can be higher than the number of pairs actually exported.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (var knx in mInternal._knxObjects)
                if (knx.Enabled)
                    count++;
            return count;
        }

        /// <summary>
        /// Returns the KNX side's object cap, which may be -1 after SetManualLicense's default
        /// branch.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Text shown for a licence code: 64 maps to one channel and 128 to two. A non-numeric code
        /// throws.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            switch (System.Convert.ToInt32(appLicense))
            {
                case 64:
                    return "Channel B";

                case 128:
                    return "Channel A + Channel B";

                default:
                    return "-";
            }
        }

        /// <summary>
        /// Forwards the KNX side's refresh request with an empty sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The KNX side passes a CellModificationModel as sender, and it becomes the host
            // event's sender. Any other sender type throws InvalidCastException.
            var args = (CellModificationModel)sender;
            UpdateThisSignalGridView(args, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Fixes the flag columns by signal kind. Signal index 1 keeps W. Command rows clear T and
        /// set W. Status rows clear W, U and RI and set R. Identity, description, DPT, priority and
        /// the DALI index, gear and trigger/poll cells are always read-only.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Cell 0 shows the config ID counted from 1, while the object lists are counted from
            // 0.
            int cfgId = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            // Only signalIndex and isStatus are read from the DALI object at that position.
            DaliObject dlTemp = new DaliObject(mExternal._dlObjects[cfgId]);

            // The three cases are exclusive and checked in order. A row with signal index 1
            // therefore has only W forced, whatever its status flag, and its other flag cells stay
            // as they were.
            if (dlTemp.signalIndex == 1)
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else if (!dlTemp.isStatus)
            {
                // Two spaces is the blank flag text. GetButtonValue returns the same value for a
                // column it does not handle.
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                // Status rows end up with only R set among these cells. T is not touched in this
                // branch.
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
            }

            // These four KNX cells are locked on every call, whatever the kind of row.
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_PRIORITY].ReadOnly = true;


            // DALI cells come after all KNX cells, so each DALI column index is offset by
            // mInternal.columnsCount. Example: with 10 KNX columns, DALI column 2 is cell 12.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ECG].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TRIGPOLL].ReadOnly = true;

            // The same row object is returned. PopulateSignalsGridView ignores the result and
            // relies on the changes made in place.
            return dataGridViewRow;
        }

        /// <summary>
        /// Method called every time there's a Signal or Project update
        /// to redraw everything on the Grid
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // Rows are collected locally and handed out only on success. On failure rows is null,
            // so callers get all rows or none.
            List<DataGridViewRow> rowsV = new List<DataGridViewRow>();

            try
            {
                // Row i of the grid is built from KNX object i and DALI object i. Both lists must
                // have the same length and order.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempDataRow = new DataGridViewRow();

                    // KNX cells are added before DALI cells. GetListVisibleCols, ValidateCell,
                    // ColumnAllowMultiChange and the offsets in CheckThisRowSpecific all assume
                    // this order.
                    mInternal.PopulateRow(ref tempDataRow, i);

                    mExternal.PopulateRow(ref tempDataRow, i);

                    if (ConversionsEnabled())
                        PopulateExtraParameters(ref tempDataRow, i);

                    Color fColor;

                    // Rows whose DALI device is not enabled get the disabled fore colour on every
                    // cell.
                    if (!mExternal.IsEnabledDevice(mExternal._dlObjects[i]))
                        fColor = JalvirixColors.FORE_CELL_DISABLED;
                    else
                        fColor = JalvirixColors.FORE_CELL_ENABLED;

                    // A row that is neither general nor virtual, and whose cell 1 is false, keeps
                    // each cell's default back colour. Cell 1 goes through Convert.ToBoolean: null
                    // gives false, and text other than true or false throws, which fails the whole
                    // population.
                    foreach (DataGridViewCell cell in tempDataRow.Cells)
                    {
                        // The first matching style wins: general, then virtual, then the default
                        // colour when cell 1 is true.
                        if (mInternal._knxObjects[i].IsGeneral)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (mInternal._knxObjects[i].IsVirtual)
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else if (Convert.ToBoolean(tempDataRow.Cells[1].Value))
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;

                        cell.Style.ForeColor = fColor;
                    }

                    rowsV.Add(tempDataRow);

                    // The visibility and flag fix-ups run after the row is added to rowsV. They
                    // change the same row object, so the returned list sees the changes.
                    ApplyRowVisualization(tempDataRow, i);
                    CheckThisRowSpecific(tempDataRow, i);
                }
            }
            catch (Exception ex)
            {
                // The exception message is appended to the grid error text. Nothing is logged
                // here, unlike the export and parse paths.
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = rowsV;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Adds a conversion text cell and a button cell to the end of the row. The button opens
        /// one conversion dialog for this row's KNX and DALI objects together.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell textButtonCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();
            textCell.Value = "";

            // The click handler captures i and reassigns it on each click from the selected row.
            // Later clicks therefore never use the value from when the cell was created.
            textButtonCell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The cast assumes the clicked control's grandparent is the DataGridView. Any
                    // other nesting throws InvalidCastException inside the click.
                    DataGridView secondaryDataGridView = (DataGridView)((Control)o).Parent.Parent;
                    DataGridViewCell cellB_2 = secondaryDataGridView.SelectedCells[0];

                    // The row to edit is taken again from the selected cell when the button is
                    // clicked. The i captured when the cell was created is not used for this.
                    i = Convert.ToInt32(cellB_2.OwningRow.Cells[0].Value) - 1;
                    // The conversion text cell sits one column left of its button.
                    DataGridViewCell cellA_2 = secondaryDataGridView.Rows[i].Cells[cellB_2.ColumnIndex - 1];

                    // Both sides' current filters and operations go into one dialog, so a single
                    // edit covers the pair.
                    ConversionObject knxConversionObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                    ConversionObject dlConversionObject = JalvirixConversion.GetConversionObject(mExternal._dlObjects[i]);

                    using (var frmSelectConversion = new frmSelectConversion(mFilters, mOperations, knxConversionObject, dlConversionObject, Internal_Protocol.KNX, External_Protocol.DALI))
                    {
                        frmSelectConversion.ShowDialog();
                        // Only when saveResults is true are both objects written back, both cells
                        // updated and the project flagged for saving. Cancelling leaves everything
                        // as it was.
                        if (frmSelectConversion.saveResults)
                        {
                            mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], frmSelectConversion.InternalObject);
                            mExternal._dlObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._dlObjects[i], frmSelectConversion.ExternalObject);

                            if (frmSelectConversion.InternalObject.filterIDs.Count != 0 || frmSelectConversion.InternalObject.operationIDs.Count != 0 || frmSelectConversion.ExternalObject.filterIDs.Count != 0 || frmSelectConversion.ExternalObject.operationIDs.Count != 0)
                            {
                                cellA_2.Value = JalvirixConversion.CreateStringFromConversions(frmSelectConversion.InternalObject.filterIDs, frmSelectConversion.InternalObject.operationIDs, frmSelectConversion.ExternalObject.filterIDs, frmSelectConversion.ExternalObject.operationIDs, -1);
                                // e.Text becomes the button label. It reads "Enabled" when any of
                                // the four lists is non-empty and a dash otherwise, the same rule
                                // used for the initial label below.
                                e.Text = "Enabled";
                            }
                            else
                            {
                                cellA_2.Value = "";
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }

                    // Handled is set whether or not the dialog saved.
                    e.Handled = true;
                }
            };

            // The initial state comes from the stored objects. The text cell stays empty when
            // neither side has filters or operations.
            if (mInternal._knxObjects[i].FilterIDs.Count != 0 || mInternal._knxObjects[i].OperationIDs.Count != 0 || mExternal._dlObjects[i].filterIDs.Count != 0 || mExternal._dlObjects[i].operationIDs.Count != 0)
            {
                textCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._dlObjects[i].filterIDs, mExternal._dlObjects[i].operationIDs, -1);
                textButtonCell.Value = "Enabled";
            }
            else
                textButtonCell.Value = "-";

            row.Cells.Add(textCell);
            row.Cells.Add(textButtonCell);
            // Virtual rows get a read-only button cell, but their conversion text is still shown.
            if (mInternal._knxObjects[i].IsVirtual)
            {
                textButtonCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Copies the row's cells back into the models. The first GetInternalCols().Count cells go
        /// to the KNX side and the next GetExternalCols().Count cells go to the DALI side, both at
        /// the same index.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            var InternalRow = new DataGridViewRow();
            // The model index comes from cell 0, where config IDs are shown counted from 1.
            // rowIndex is not used to find the objects.
            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Each cell is cloned into a new detached row, and its Value is copied explicitly
                // after cloning.
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                InternalRow.Cells.Add(newCell);
            }
            mInternal.SaveThisRow(InternalRow, index);
            InternalRow = new DataGridViewRow();
            // Example: with 10 KNX and 6 DALI columns, cells 0..9 go to the KNX side and cells
            // 10..15 to the DALI side, each starting at its own cell 0. Cells after that, such as
            // conversion cells, are not saved.
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;             
                InternalRow.Cells.Add(newCell);               
            }
            mExternal.SaveThisRow(InternalRow, index);
        }

        /// <summary>
        /// Removes the paired objects at the same index from both lists. It then renumbers ConfigID
        /// and ExternalID to match list positions, so every ID above the removed one drops by one.
        /// For this reason, callers that delete several objects go from the highest config ID down.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both removals must happen together. Removing from one list only would pair every
            // later row with the wrong object.
            mInternal._knxObjects.RemoveAt(index);
            mExternal._dlObjects.RemoveAt(index);

            // objectsCount is refreshed here because PopulateSignalsGridView loops up to
            // mInternal.objectsCount.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            // Example: deleting index 2 from five pairs turns old IDs 3 and 4 into 2 and 3. Each
            // call walks both whole lists, so removing a 60-object block does 60 full
            // renumberings.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject knxTemp = new KnxComObject(mInternal._knxObjects[i]);
                knxTemp.ConfigID = (short)i;
                // ExternalID is reset to the position as well. PreXBLActions later gives the
                // export copies their own ExternalID.
                knxTemp.ExternalID = (short)i;
                mInternal._knxObjects[i] = knxTemp;
            }

            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject dlTemp = new DaliObject(mExternal._dlObjects[i]);
                dlTemp.configID = (short)i;
                dlTemp.externalID = (short)i;
                mExternal._dlObjects[i] = dlTemp;
            }
        }

        /// <summary>
        /// No row can be removed on its own from the grid. Rows here disappear through the gear,
        /// group and broadcast handlers.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // Each gear's error row and every broadcast row are created virtual.
            if (mInternal._knxObjects[index].IsVirtual)
                return true;
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            // Only broadcast rows are created general.
            if (mInternal._knxObjects[index].IsGeneral)
                return true;
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows for a disabled device get the disabled colour, all others plain black.
            if (!mExternal.IsEnabledDevice(mExternal._dlObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            return Color.Black;
        }

        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            // A project with no enabled KNX object fails at once with NO_SIGNALS, before any
            // per-object check runs.
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            // Success depends on firstError being -1 after the check, not on the returned text.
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
        
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject knxTemp = new KnxComObject(mInternal._knxObjects[i]);
                // Counting down lets RemoveAt run without skipping entries. Example: with three
                // filters, an object that refers to filters 0, 5 and 2 loses only the entry for 5.
                for (int j = knxTemp.FilterIDs.Count; j > 0; j--)
                {
                    if (knxTemp.FilterIDs[j-1].ConversionIndex > mFilters.Count - 1)
                        knxTemp.FilterIDs.RemoveAt(j-1);
                }
                for (int j = knxTemp.OperationIDs.Count; j > 0; j--)
                {
                    if (knxTemp.OperationIDs[j-1].ConversionIndex > mOperations.Count - 1)
                        knxTemp.OperationIDs.RemoveAt(j-1);
                }
                mInternal._knxObjects[i] = knxTemp;
            }
            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                // No new object is built on the DALI side. The edited object is written back to
                // the same slot.
                DaliObject eibTemp = mExternal._dlObjects[i];
                for (int j = eibTemp.filterIDs.Count; j > 0; j--)
                {
                    if (eibTemp.filterIDs[j-1].ConversionIndex > mFilters.Count - 1)
                    {
                        eibTemp.filterIDs.RemoveAt(j-1);
                    }
                }
                for (int j = eibTemp.operationIDs.Count; j > 0; j--)
                {
                    if (eibTemp.operationIDs[j-1].ConversionIndex > mOperations.Count - 1)
                    {
                        eibTemp.operationIDs.RemoveAt(j-1);
                    }
                }
                mExternal._dlObjects[i] = eibTemp;
            }
        }
        
        public override Form LoadInternalForm()
        {
            var _form = (frmInternalKNX)GetInternalForm();
            // The form sends the changed control as sender to UpdateInfoInternal.
            _form.UpdateInfo += UpdateInfoInternal;

            // TopLevel false lets the form sit inside another control, where it fills the parent
            // and scrolls.
            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            return _form;
        }

        public override Form LoadExternalForm()
        { 
            var _form = (frmExternalDali)GetExternalForm();
            // These events are how the DALI form's port, gear and group edits reach the project's
            // lists and rows.
            _form.ModifyECG += ModifyDevice;
            _form.ModifyPort += ModifyPort;
            _form.CreateECG += CreateECG;
            _form.EnableECG += EnableDevice;
            _form.RemoveECG += RemoveECG;
            _form.EnableGroup += EnableGroup;
            _form.ModifyECGUpdate += ModifyDeviceUpdate;
            _form.InitializePorts += InitializePorts;
            _form.InitializeSinglePort += InitializeSinglePort;
            _form.StopUpdate += StopUpdate;
            _form.FailSignalModeChanged += UpdateFailSignalMode;
            _form.CloneECG += CloneECG;

            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            return _form;
        }

        #region Check Project specific
        private string CheckObjects(ref int firstError)
        {
            // Only enabled KNX objects are checked, in list order. The first code other than "0"
            // is returned and the remaining objects are skipped.
            var ActiveObjects = mInternal._knxObjects.Where(x => x.Enabled).ToList();

            for (int i = 0; i < ActiveObjects.Count; i++)
            {
                string errorID = mInternal.CheckProjectObjects(ActiveObjects[i], ref firstError);

                if (errorID != "0")
                    return errorID;
            }

            return "0";
        }
        #endregion

        /// <summary>
        /// A leading "0" sends the line to the KNX parser, and anything else goes to DALI. Up to
        /// two trailing CR or LF characters are removed first, so "\r\n" is fully stripped. On
        /// failure, id and value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Example: a line ending in CR LF loses the LF and then the CR. A third trailing
                // CR or LF is kept.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                // Any other first character, including an empty line, goes to the DALI parser.
                if (line.StartsWith("0"))
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                else
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // id -1 tells the caller the line could not be parsed. optParam is left as it was.
                id = -1;
                value = -1;
            }
        }

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectIndex, string priority = "16")
        {
            // columnIndex 1 sends the value to the KNX builder together with rowIndex. Every other
            // column goes to the DALI builder with only the value and the object index.
            string response = "";
            try
            {
                // Column 1 is the KNX value column. Any other column index is treated as the DALI
                // side.
                if (columnIndex == 1)
                    response = mInternal.CreateInternalUpdateValueLine(value, objectIndex, rowIndex);
                else
                    response = mExternal.CreateExternalUpdateValueLine(value, objectIndex);
                return response;
            }
            catch (Exception _ex)
            {
                // Errors are logged and yield an empty line instead of an exception.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + _ex.Message, 0);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                // Same column rule as CreateUpdateValueLine.
                if (columnIndex == 1)
                    return mInternal.CreateInternalAskValueLine(objConfigID);
                else
                    return mExternal.CreateExternalAskValueLine(objConfigID);
            }
            catch (Exception _ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + _ex.Message, 0);
                return "";
            }
        }
        /// <summary>
        /// Returns the ASK due value  associated with the objConfigID passed as a string for the internal interface and external interface respectively (KNX and DALI)
        /// </summary>
        /// <param name="objConfigID"> Configuration ID of the object</param>
        /// <returns>A string array containing the two strings corresponding to the update query on the internal and external interface respectively</returns>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                return new string[] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };

            }
            catch (Exception _ex)
            {
                // If either builder throws, both lines come back empty, even when the KNX line had
                // already been built.
                string[] res = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + _ex.Message, 0);
                return res;
            }
        }


        /// <summary>
        /// Marks the project as needing a save only when the physical address or the
        /// extended-address flag actually changed. The new value is stored either way.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            var ctrl = (Control)sender;
            bool updated = false;

            // Controls are told apart by Name. Renaming one in the form means its changes are no
            // longer recorded.
            switch (ctrl.Name)
            {
                case "tb_physicalAddress":
                    // A changed physical address marks the project as needing a save. An unchanged
                    // converted value does not.
                    var knxAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(ctrl.Text);
                    if (mInternal.physicalAddress != knxAddress)
                        updated = true;
                    mInternal.physicalAddress = knxAddress;
                    break;

                case "cb_useExtAddresses":
                    var chk = (CheckBox)ctrl;
                    // GetDefaultGAValue reads this flag each time it formats an address.
                    if (mInternal.useExtendedAddresses != chk.Checked)
                        updated = true;
                    mInternal.useExtendedAddresses = chk.Checked;
                    break;
            }

            // The sender control is passed on to UpdateNeedSave.
            if (updated)
                UpdateNeedSave(sender, e);
        }

        public override List<int> GetListVisibleCols()
        {
            var returnCols = new List<int>();
            // KNX columns are numbered from 0 and DALI columns from mInternal.columnsCount, the
            // same layout PopulateSignalsGridView builds.
            int startingCols = 0;
            mInternal.GetVisibleColumns(returnCols, startingCols);
            startingCols += mInternal.columnsCount;
            mExternal.GetVisibleColumns(returnCols, startingCols);
            return returnCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> temp = new List<DataGridViewColumn>();
            // Conversion column headers are added only when ConversionsEnabled is true.
            if (ConversionsEnabled())
                temp.AddRange(JalvirixConversion.GetColumnHeaders());
            return temp;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            var frm = (frmInternalKNX)_form;
            // Fills the form from the stored physical address and extended-address flag.
            frm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            frm.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            var frm = (frmExternalDali)_form;
            // _mComm is passed as it is held, so it is null until InitializeExternalComms has run.
            mExternal.LoadFormOptions(frm, _mComm);
        }

        public override string GetButtonValue(object value, int columnIndex)
        {
            string newValue = "  ";
            string prevValue = (string)value;
            // Flag buttons exist only on the KNX side. For a DALI column the blank two-space value
            // is returned.
            if (columnIndex < mInternal.columnsCount)
            {
                newValue = mInternal.GetNextFlagValue(prevValue, columnIndex);
            }
            return newValue;
        }

        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            // Stores the connection for later form loads. It then passes maxECG, the port count
            // and maxPorts to the form as they stand at this call.
            _mComm = commObject;
            var frm = (frmExternalDali)_form;
            frm.InitializeComms(_mComm);
            frm.InitializeLicense(mExternal.maxECG,mExternal._portsCount,mExternal.maxPorts);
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
            // Hides cb_autoBacName, b_autoEnumBacInstance and b_enum, and routes the KNX
            // auto-enumerate request to AutoEnumKNX.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.b_enum.Visible = false;

            control.AutoEnumKNX += AutoEnumKNX;

            return control;
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            // The sender carries start address, increment and level. Args[0] must be the selected
            // grid cells.
            var autoEnumStruct = (KnxAutoEnumStruct)sender;
            var selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // Nothing is marked as changed when the enumeration does not succeed.
            if (!mInternal.AutoEnumGroupAddresses(autoEnumStruct.StartAddress, autoEnumStruct.Increment, autoEnumStruct.Level, selectedCells, mInternal.columnsCount)) return;
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            var autoEnumStruct = (AutoEnumStruct)sender;
            var selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Over TCP, the device is found by the IP part of "ip:port". Otherwise the first
        /// discovered device is checked, and an empty or null list passes. Licence divided by 64
        /// gives the port count: 128 gives 2 and 64 gives 1. A result of 0 matches any project. Any
        /// exception, such as no device at that IP, counts as a match.
        /// </summary>
        public override bool CheckDeviceMatches(List<DiscoveredDevice> devices, SelroTor.Enums.ConnMode connMode, string connectDevice)
        {
            try
            {
                if (connMode == SelroTor.Enums.ConnMode.TCP)
                {
                    // Only the text before the first colon is compared with each device's ip. A
                    // string with no colon is used whole.
                    var ip = connectDevice.Split(':')[0];
                    string devName = devices.Find(x => x.ip == ip).appName;
                    // Both Find calls use the same predicate, so name and licence come from the
                    // same first matching device.
                    int licenseDevice = Convert.ToInt32(devices.Find(x => x.ip == ip).appLicense);
                    // Integer division: 128 gives 2, 64 gives 1, 192 would give 3 and 100 gives 1.
                    licenseDevice = licenseDevice / SIG_KNX_DALI_EMG_START_DURATION_TEST;
                    // The derived count is compared with mExternal._portsCount. A result of 0
                    // skips the port check but not the name check.
                    if (devName != "IBOX-KNX-DALI" || (licenseDevice != mExternal._portsCount && licenseDevice != 0))
                        return false;
                }
                else
                {
                    string devName;
                    int licenseDevice;
                    if (devices != null && devices.Count > 0)
                    {
                        devName = devices[0].appName;
                        // Only the first discovered device is checked, with the same licence
                        // arithmetic as the TCP branch.
                        licenseDevice = Convert.ToInt32(devices[0].appLicense);
                        licenseDevice = licenseDevice / SIG_KNX_DALI_EMG_START_DURATION_TEST;
                        // On non-TCP connections the name can end with '\r', which is trimmed
                        // before comparing.
                        if (devName.Trim('\r') != "IBOX-KNX-DALI" || (licenseDevice != mExternal._portsCount && licenseDevice != 0))
                            return false;
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return true;
            }
        }

        /// <summary>
        /// Columns past both protocol sides allow multi-change by default.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowed = true;
            // Example: with 10 KNX and 6 DALI columns, column 12 asks the DALI side about its
            // column 2, and column 17 is allowed.
            if (columnIndex < mInternal.columnsCount)
            {
                allowed = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex >= mInternal.columnsCount && columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                allowed = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allowed;
        }

        public override bool IsEnabledObject(int configID)
        {
            // Uses only the DALI device check. The KNX Enabled flag is not consulted.
            if (mExternal.IsValidDevice(mExternal._dlObjects[configID]))
                return true;
            return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the KNX side validates here. DALI columns are passed to the same KNX check with
            // their grid index.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            return true;
        }

        public override bool IsFixedRows()
        {
            return true;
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
            // Returns the KNX side itself, so callers can change its object lists directly.
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version minCompatibleApp = new Version("1.0.1.0");
                if (new Version(connectedDevice.appVersion) < minCompatibleApp)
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
 
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Args are port index, gear index and a refresh flag. Enabling a gear builds its signal
        /// block, and disabling it removes every object for that gear on the port.
        /// </summary>
        private void EnableDevice(object sender, EventArgs e)
        {
            MyEventArgs myEvent = (MyEventArgs)e;
            // Args[0] is the port's list position, Args[1] the gear's list position and Args[2]
            // the refresh flag.
            int portIndex = (int)myEvent.Args[0];
            int ecgIndex = (int)myEvent.Args[1];
            bool updateGridView = (bool)myEvent.Args[2];


            DaliEcg newDevice = new DaliEcg((DaliEcg)sender);
            // The new gear object replaces the entry at that list position.
            mExternal._portsList[portIndex].ecgList[ecgIndex] = newDevice;


            if (newDevice.enabled)
            {
                // The list position is passed as enabledIndex. CreateDeviceSignals uses it only to
                // skip negatives and places the block by the gear's idx.
                CreateDeviceSignals(portIndex, newDevice, ecgIndex);
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                // Rows are found by the gear's idx on this port. DeleteObject keeps objectsCount
                // current, so no refresh is needed afterwards.
                DeleteECGSignals(portIndex, newDevice);
            }

            // With the flag false, neither the save flag nor the grid is touched.
            if (updateGridView)
            {
                UpdateNeedSave("",e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// After the gear is removed, each enabled gear on the port with idx at or above the
        /// removed one has its block rebuilt. The old block is looked up at idx + 1, and the new
        /// one is built from the gear's current list position.
        /// </summary>
        private void RemoveECG(object sender, MyEventArgs e)
        {
            DaliEcg remDevice = new DaliEcg((DaliEcg)sender);
            MyEventArgs args = (MyEventArgs)e;
            int portIndex = (int)args.Args[0];
            bool updateGridView = (bool)args.Args[1];

            // Rows are deleted while remDevice.idx still matches them, before the gear leaves the
            // list.
            DeleteECGSignals(portIndex, remDevice);

            mExternal.DeleteDevice(portIndex, remDevice);

            // Gear at or above the removed idx are handled in list order. Disabled gear are
            // skipped.
            for (int i = 0; i < mExternal._portsList[portIndex].ecgList.Count; i++)
            {
                if (mExternal._portsList[portIndex].ecgList[i].idx >= remDevice.idx && mExternal._portsList[portIndex].ecgList[i].enabled)
                {
                    DeleteECGSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], mExternal._portsList[portIndex].ecgList[i].idx + 1);
                    CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], i);
                    // CreateDeviceSignals does not update objectsCount, so each rebuild is
                    // followed by a refresh.
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            if (updateGridView)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }

        }

        private void CreateECG(object sender, EventArgs e)
        {
            DaliEcg newDevice = new DaliEcg((DaliEcg)sender);
            MyEventArgs myArgs = (MyEventArgs)e;
            int portIndex = (int)myArgs.Args[0];
            bool updateGridView = (bool)myArgs.Args[1];

            // Adding a gear creates no rows. Rows appear when the gear is enabled through
            // EnableDevice or a port reinitialisation.
            mExternal._portsList[portIndex].ecgList.Add(newDevice);
            
            if (updateGridView)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        private void CloneECG(object sender, EventArgs e)
        {
            DaliEcg newDevice = new DaliEcg((DaliEcg)sender);
            MyEventArgs myArgs = (MyEventArgs)e;
            int portIndex = (int)myArgs.Args[0];
            bool updateGridView = (bool)myArgs.Args[1];

            // Same as CreateECG: the clone is appended with no rows, whatever its enabled flag.
            mExternal._portsList[portIndex].ecgList.Add(newDevice);

            if (updateGridView)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Copies the port list and each port's gear and group lists, so later edits do not change
        /// the caller's lists. Each port's gear signals are then rebuilt.
        /// </summary>
        private void InitializePorts(object sender, EventArgs e)
        {
            List<DaliPort> portsList = (List<DaliPort>)sender;
            // ToList gives a new list holding the same port objects. Each entry is then replaced
            // by a new port with copied gear and group lists.
            mExternal._portsList = portsList.ToList();

            for (int i = 0; i < portsList.Count; i++)
            {
                // The new port gets list copies of its own, so adding or removing gear in the
                // sender's lists afterwards does not change the project's lists.
                DaliPort tmp = new DaliPort(portsList[i]);
                tmp.ecgList = portsList[i].ecgList.ToList();
                tmp.groupList = portsList[i].groupList.ToList();
                mExternal._portsList[i] = tmp;
                // Only gear rows are rebuilt here, once per port, and each call raises the save
                // and refresh events. Group and broadcast rows are left as they were.
                InitializeECGs(mExternal._portsList[i].ecgList, new MyEventArgs(i));
            }
        }

        private void InitializeSinglePort(object sender, EventArgs e)
        {
            DaliPort newPort = new DaliPort((DaliPort)sender);
            MyEventArgs argT = (MyEventArgs)e;
            // Args[0] is used as a list position. RecreateSignals and UpdateFailSignalMode pass
            // the port's index field, so that index must equal the port's position.
            int selectedIndex = (int)argT.Args[0];
            // Args[1] true also rebuilds the gear rows after the groups.
            bool updateECGs = (bool)argT.Args[1];


            // Only the second copy is kept. The port is rebuilt entirely from the sender, with
            // copied group and gear lists.
            DaliPort @new = new DaliPort(mExternal._portsList[selectedIndex]);
            @new = new DaliPort(newPort);
            @new.groupList = newPort.groupList.ToList();
            @new.ecgList = newPort.ecgList.ToList();

            mExternal._portsList[selectedIndex] = @new;
            
            // Group signals are always rebuilt. Gear signals are rebuilt only when Args[1] is
            // true.
            InitializeGroups(mExternal._portsList[selectedIndex].groupList, new MyEventArgs(selectedIndex));
            
            if(updateECGs)
                InitializeECGs(mExternal._portsList[selectedIndex].ecgList, new MyEventArgs(selectedIndex));
        }

        /// <summary>
        /// Removes every gear-owned object on the port (ecgIndex not -1), from the highest config
        /// ID down, then creates blocks for enabled gear in list order. Group and broadcast objects
        /// are left untouched.
        /// </summary>
        private void InitializeECGs(object sender, MyEventArgs e)
        {
            // The sender list is copied, and the port receives another copy, so the port's list is
            // not the caller's list.
            var ecgList = ((List<DaliEcg>)sender).ToList();
            int portIndex = (int)e.Args[0];
            DaliPort aux = new DaliPort(mExternal._portsList[portIndex]);
            aux.ecgList = ecgList.ToList();
            mExternal._portsList[portIndex] = aux;

            // Deleting the highest config ID first keeps the IDs still to delete valid, because
            // DeleteObject renumbers everything after the removed position.
            foreach (DaliObject item in mExternal._dlObjects.Where(x => x.ecgIndex != -1 && x.portIndex == portIndex).ToList().OrderByDescending(x=>x.configID).ToList())
            {
                DeleteObject(item.configID);
            }

            foreach (var item in mExternal._portsList[portIndex].ecgList)
            {
                if (item.enabled)
                {
                    // Blocks are built in list order, but each is placed by idx. A later gear with
                    // a lower idx still lands before the blocks built earlier.
                    CreateDeviceSignals(portIndex, item, item.idx);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            // Save and redraw are raised every time, even when no gear changed.
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Every group's objects on the port are removed first, then blocks are created for enabled
        /// groups, so disabled groups end up with no rows.
        /// </summary>
        private void InitializeGroups(object sender, EventArgs e)
        {
            List<DaliGroup> groupList = ((List<DaliGroup>)sender).ToList();
            int portIndex = (int)((MyEventArgs)e).Args[0];

            DaliPort aux = new DaliPort(mExternal._portsList[portIndex]);
            aux.groupList = groupList.ToList();
            mExternal._portsList[portIndex] = aux;

            // Only groups in the new list have their rows removed. Rows for a group index missing
            // from the list stay.
            foreach (var item in mExternal._portsList[portIndex].groupList)
            {
                DeleteGroupSignals(portIndex, item);
            }

            foreach (var item in mExternal._portsList[portIndex].groupList)
            {
                if (item.enabled)
                {
                    // item.index is passed as enabledIndex, but CreateGroupSignals places the
                    // block from the group itself and does not use that argument.
                    CreateGroupSignals(portIndex, item, item.index);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The broadcast block is removed and recreated at the end of the port's objects.
        /// </summary>
        private void InitializeBroadcastSignals(DaliPort port)
        {
            // Deletion matches the BDCAST type and the port, so it does not depend on gear or
            // group indices.
            DeleteBroadcastSignals(port.index);
            CreateBroadcastSignals(port.index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
            // New EventArgs are sent because this method has no incoming event to pass on.
            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        private void EnableGroup(object sender, EventArgs e)
        {

            MyEventArgs myEvent = (MyEventArgs)e;
            int portIndex = (int)myEvent.Args[0];
            int groupIndex = (int)myEvent.Args[1]; 
            bool updateGridView = (bool)myEvent.Args[2];
            DaliGroup newGroup = new DaliGroup((DaliGroup)sender);
            // The new group replaces the entry at that list position, and Args[1] is that
            // position.
            mExternal._portsList[portIndex].groupList[groupIndex] = newGroup;

            if (newGroup.enabled)
            {
                // CreateGroupSignals already refreshes objectsCount, so the next two lines repeat
                // that step.
                CreateGroupSignals(portIndex, newGroup, groupIndex);
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                // Rows are found by the group's index on this port.
                DeleteGroupSignals(portIndex, newGroup);
            }

            if (updateGridView)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        private void ModifyDeviceUpdate(object sender, EventArgs e)
        {
            DaliEcg newDevice = new DaliEcg((DaliEcg)sender);
            MyEventArgs myArgs = (MyEventArgs)e;
            int portIndex = (int)myArgs.Args[0];
            int selectedDevice = (int)myArgs.Args[1];

            // The gear is stored before the enabled check, so a disabled gear's new settings are
            // kept even though its rows are not touched.
            mExternal._portsList[portIndex].ecgList[selectedDevice] = newDevice;

            // A disabled gear is stored but its rows are not rebuilt here.
            if (!mExternal._portsList[portIndex].ecgList[selectedDevice].enabled)
                return;

            // Matches objects by gear index on this port only.
            foreach (DaliObject item in mExternal._dlObjects.Where(x => x.ecgIndex == selectedDevice && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(item.configID);
            }

            CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[selectedDevice],
                selectedDevice);
            // CreateDeviceSignals does not refresh objectsCount, which is why these two lines
            // follow it.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;


            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// The fail-signal mode changes the error signal's name and allowed values. So every port
        /// and broadcast block is rebuilt, and then the user's enable flags, group addresses and
        /// U/T/Ri flags are copied back from the snapshot taken before the rebuild.
        /// </summary>
        private void UpdateFailSignalMode(object sender, EventArgs e)
        {
            DALIFailSignalMode mode = (DALIFailSignalMode)sender;
            int portIndex = (int)((MyEventArgs)e).Args[0];
            // sender is the new mode and Args[0] the port's list position. Only that port's mode
            // changes, but every port is rebuilt below.
            mExternal._portsList[portIndex].failSignalMode = mode;

            // Both snapshots are shallow copies of the lists taken at the same moment. Position i
            // in each therefore still forms a pair for RestoreUserConfig.
            List<KnxComObject> tempKnxObjs = mInternal._knxObjects.ToList();
            List<DaliObject> tempDlObjs = mExternal._dlObjects.ToList();

            // Each port gets its groups and gear rebuilt. Passing true forces the gear rebuild.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(mExternal._portsList[i].index, true));
            }
            // Broadcast rows are rebuilt after all ports, so their texts are refreshed too. Each
            // block lands after its port's other rows.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }

            // Restore runs last, once the final row positions are known.
            RestoreUserConfig(tempKnxObjs, tempDlObjs);

            UpdateNeedSave("", e);
        }

        private void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs myArgs = (MyEventArgs)e;
            DaliEcg newDevice = new DaliEcg((DaliEcg)sender);
            int portIndex = (int)myArgs.Args[0];
            int selectedDevice = (int)myArgs.Args[1];
            // Stores the edited gear without touching any rows.
            mExternal._portsList[portIndex].ecgList[selectedDevice] = newDevice;
            UpdateNeedSave("", e);
        }

        private void ModifyPort(object sender, EventArgs e)
        {
            int index = (int)((MyEventArgs)e).Args[0];
            DaliPort newPort = new DaliPort((DaliPort)sender);
            // The port is replaced with copied gear and group lists. Rows are not rebuilt.
            newPort.ecgList = ((DaliPort)sender).ecgList.ToList();
            newPort.groupList = ((DaliPort)sender).groupList.ToList();
            mExternal._portsList[index] = newPort;
            UpdateNeedSave("", e);
        }
        #region Signals Name & Allowed Values Functions 
        /// <summary>
        /// Inserts a gear's block so each port's rows stay ordered as gear by index, then groups,
        /// then broadcast. An enabledIndex below 0 creates nothing.
        /// </summary>
        private void CreateDeviceSignals(int portIndex, DaliEcg device, int enabledIndex)
        {
            // Only the sign of enabledIndex is used.
            if (enabledIndex < 0)
                return;

            // Example: port 0 has gear idx 0 at IDs 0..27 and gear idx 5 at 28..55. Enabling gear
            // idx 2 gives idToInsert 28, so the new block takes 28..55 and the idx 5 block moves
            // to 56..83.
            int idToInsert = CalculteIdToInsertECG(portIndex,device);
            // This count must equal the number of objects CreateSignalsWithParamsECG makes for the
            // gear type, or the config IDs after the block will overlap or leave gaps.
            int signalsToAdd = GetSignalsToAddECG(portIndex,device);

            // Room for the new block is made at idToInsert on both sides before the objects are
            // created there. Both lists are then sorted by config ID so that list position equals
            // config ID again.
            mInternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);

            CreateSignalsWithParamsECG(portIndex, device,idToInsert);

            // OrderBy is stable, so objects with equal config IDs keep their relative order.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            

            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateBroadcastSignals(int portIndex)
        {
            // Example: if the last object on this and earlier ports has ID 97, the fourteen
            // broadcast rows take 98..111 and any later port's rows move down by fourteen.
            int idToInsert = CalculteIdToInsertBroadcast(portIndex);
            int signalsToAdd = GetSignalsToAddBroadcast();

            // Unlike CreateGroupSignals, the broadcast builder leaves objectsCount to its caller.
            mInternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);

            CreateSignalsWithParamsBroadcast(portIndex, idToInsert);

            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();


            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateGroupSignals(int portIndex, DaliGroup newGroup, int enabledIndex)
        {
            // Placement depends on the group's index, not on enabledIndex.
            int idToInsert = CalculteIdToInsertGroup(portIndex, newGroup);
            int signalsToAdd = GetSignalsToAddGroup(newGroup);

            mInternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);

            CreateSignalsWithParamsGroup(portIndex, newGroup, idToInsert);

            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();


            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();

            // This builder refreshes objectsCount itself. The gear and broadcast builders leave
            // that to their callers.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

        }
        /// <summary>
        /// The same signal index drives the KNX DPT, name, allowed values and default address. The
        /// port's fail-signal mode affects only the error signal's text.
        /// </summary>
        private void CreateDALIKNXObject(int idxECG, int idxGroup, int idxSignal, int idxPort, int configID, bool active, bool U, bool T, bool Ri, bool W, bool R, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // GetAllowedValues is called twice: once appended to the name after a space to form
            // the description, and once passed on alone. configID fills both leading ID arguments.
            // The address comes from GetKNXAddressInOrder, so a saved override replaces the
            // default at creation time.
            mInternal.CreateKNXObject(configID, configID, GetDPTString(idxSignal), GetSignalName(idxSignal, mExternal._portsList[idxPort].failSignalMode) + " " + GetAllowedValues(idxSignal, mExternal._portsList[idxPort].failSignalMode), U, T, Ri, W, R, active, 0, 0, GetKNXAddressInOrder(idxECG, idxGroup, idxPort, idxSignal), "", true, isVirtual, isGeneral, GetAllowedValues(idxSignal, mExternal._portsList[idxPort].failSignalMode), conversionID, conversionInverted);
        }

        /**
         * INTERNAL
         * GENERAL ECG
         */
        private string GetDPTString(int signalSpecIndex)
        {
            // Returns the DPT text stored on each KNX object. Group and broadcast families repeat
            // the general choices, and an unknown index gives an empty string.
            switch (signalSpecIndex)
            {
                case SIG_KNX_DALI_ERR:
                    return "1.005: alarm";

                case SIG_KNX_DALI_TRIGGER_MULTISTATUS:
                    return "1.001: switch";

                case SIG_KNX_DALI_STATUS:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_ACTUAL_LVL:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_DEVICE_TYPE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_PHYSICAL_MINIMUM:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_MIN_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_MAX_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_POWERON_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_SYSFAILURE_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_FADETIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_FADERATE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_ARC_POWERLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_ARC_POWERONOFF:
                    return "1.001: switch";

                case SIG_KNX_DALI_STEP_UPDOWN:
                    return "1.007: step";

                case SIG_KNX_DALI_RECALL_MINLEVEL:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_RECALL_MAXLEVEL:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_GOTO_SCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_CLEARREMOVE_SCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_ADD_GROUP:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_DEL_GROUP:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_SET_FADETIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_SET_FADERATE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_SET_MINLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_SET_MAXLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_SET_POWERON_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_SET_SYSFAILURE_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_BURNINTIME_PERIOD:
                    return "5.x: (8-bit, Unsigned Value)";


                /**
                 * EMERGENCY ECG
                 */
                case SIG_KNX_DALI_EMG_FAIL_STATUS:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_MODE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_STATUS:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_BATTCHARGE:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_EMG_FUNCTEST_TIMING:
                    // The two test timings, the test result, operation time and rated duration are
                    // the only signals given the 2-byte signed type.
                    return "8.x: (2-byte, Signed Value)";

                case SIG_KNX_DALI_EMG_DURTEST_TIMING:
                    return "8.x: (2-byte, Signed Value)";

                case SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_DURTEST_INTERVAL:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_TESTEXEC_TOUT:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_PROLONGTIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_DURATIONTEST_RES:
                    return "8.x: (2-byte, Signed Value)";

                case SIG_KNX_DALI_EMG_OPERATIONTIME:
                    return "8.x: (2-byte, Signed Value)";

                case SIG_KNX_DALI_EMG_EMERGENCY_LEVEL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_EMG_RATED_DURATION:
                    return "8.x: (2-byte, Signed Value)";

                case SIG_KNX_DALI_EMG_FEATURES:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_EMERGENCY_TIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_REST:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_INHIBIT:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_RESET_INHIBIT:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_START_FUNC_TEST:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_START_DURATION_TEST:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_STOP_TEST:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_RESET_FUNC_TEST:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_RESET_DURATION_TEST:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_RESET_LAMPTIME:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_EMG_STORE_TEST_TOUT:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_STORE_PROLONGTIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_EMG_STORE_EMG_LEVEL:
                    return "5.001: percentage (0..100%)";



                /**
                 * LED ECG
                 */
                case SIG_KNX_DALI_LED_FAIL_STATUS:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_GEARTYPE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_DIMCURVE:
                    // Dimming curve status and selection use the generic 1-bit type.
                    return "1.x: (1-bit)";

                case SIG_KNX_DALI_LED_ALLOWED_OPMODES:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_FEATURES:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_REFRUNNING:
                    return "1.002: boolean";

                case SIG_KNX_DALI_LED_CURPROTECTOR:
                    return "1.003: enable";

                case SIG_KNX_DALI_LED_OPMODE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_FAST_FADETIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_MINFAST_FADETIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_LED_REF_SYSPOWER:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return "1.003: enable";

                case SIG_KNX_DALI_LED_SELECT_DIMCURVE:
                    return "1.x: (1-bit)";

                case SIG_KNX_DALI_LED_STORE_FASTFADETIME:
                    return "5.x: (8-bit, Unsigned Value)";



                /**
                 * GROUP
                 */
                case SIG_KNX_DALI_GROUP_ARCPOWER_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_GROUP_ARC_POWERONOFF:
                    return "1.001: switch";

                case SIG_KNX_DALI_GROUP_STEP_UPDOWN:
                    return "1.007: step";

                case SIG_KNX_DALI_GROUP_RECALL_MINLEVEL:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_GROUP_GOTO_SCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_GROUP_SET_FADETIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_GROUP_SET_FADERATE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_GROUP_SET_MINLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_GROUP_SET_MAXLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_GROUP_BURNINTIME_STATUS:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_GROUP_BURNINTIME:
                    return "1.010: start/stop";


                /**
                 * BROADCAST
                 */
                case SIG_KNX_DALI_BDCAST_ARCPOWER_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF:
                    return "1.001: switch";

                case SIG_KNX_DALI_BDCAST_STEP_UPDOWN:
                    return "1.007: step";

                case SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_BDCAST_GOTO_SCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_BDCAST_SET_FADERATE:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_BDCAST_SET_FADETIME:
                    return "5.x: (8-bit, Unsigned Value)";

                case SIG_KNX_DALI_BDCAST_SET_MINLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_BDCAST_SET_MAXLVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_BDCAST_SET_POWERON_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return "5.001: percentage (0..100%)";

                case SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS:
                    return "1.010: start/stop";

                case SIG_KNX_DALI_BDCAST_BURNINTIME:
                    return "1.010: start/stop";


                default:
                    return "";
            }
        }

        /// <summary>
        /// Creates 28 common objects, plus 32 for emergency or 14 for LED gear, on both sides with
        /// the same config IDs. The KNX and DALI call sequences must stay in the same order,
        /// because row n pairs object n of each list. With configID -1, the block is appended at
        /// the end.
        /// </summary>
        private void CreateSignalsWithParamsECG(int portIndex, DaliEcg newECG, int configID = -1)
        {
            //KNX
            int iKnxObjectId;

            // With a given configID, the caller must already have made room, as
            // CreateDeviceSignals does. With -1 the block starts at the KNX list count.
            if (configID == -1)
                iKnxObjectId = mInternal._knxObjects.Count;
            else
                iKnxObjectId = configID;

            //Error default
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ERR, portIndex, iKnxObjectId++, true, false, true, false, false, true, true, false);

            //General ECG
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_TRIGGER_MULTISTATUS, portIndex, iKnxObjectId++, true, true, true, false, true, false, false,false);
            // The flags after the config ID are: active, U, T, Ri, W, R, virtual, general. Read
            // rows like this one are active with T and R. The trigger row above sets U, T and W,
            // and the error row is virtual.
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_STATUS, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ACTUAL_LVL, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_DEVICE_TYPE, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_PHYSICAL_MINIMUM, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_MIN_LVL, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_MAX_LVL, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_POWERON_LVL, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SYSFAILURE_LVL, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_FADETIME, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_FADERATE, portIndex, iKnxObjectId++, true, false, true, false, false, true, false, false);
            // Command rows from here on are active with U and W, and have no T or R.
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ARC_POWERLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false,false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ARC_POWERONOFF, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_STEP_UPDOWN, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_RECALL_MINLEVEL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_RECALL_MAXLEVEL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_GOTO_SCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_CLEARREMOVE_SCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ADD_GROUP, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_DEL_GROUP, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_FADETIME, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_FADERATE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_MINLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_MAXLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_POWERON_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_SYSFAILURE_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            // Gear types other than emergency and LED get only the common block, which matches the
            // counts in GetSignalsToAddECG.
            switch (newECG.type)
            {
                // Emergency rows are created inactive. Reads carry T and R and commands carry U
                // and W, as in the common block.
                case DaliTypeEcg.EMERGENCY:
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FAIL_STATUS, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_MODE, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STATUS, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_BATTCHARGE, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FUNCTEST_TIMING, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_DURTEST_TIMING, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_DURTEST_INTERVAL, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_TESTEXEC_TOUT, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_PROLONGTIME, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_DURATIONTEST_RES, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_OPERATIONTIME, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_LEVEL, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RATED_DURATION, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FEATURES, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_TIME, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);

                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_REST, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_INHIBIT, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_INHIBIT, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_START_FUNC_TEST, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_START_DURATION_TEST, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STOP_TEST, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_FUNC_TEST, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_DURATION_TEST, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_LAMPTIME, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);

                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_TEST_TOUT, portIndex, iKnxObjectId++, false, true, false, false, true, false, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_PROLONGTIME, portIndex, iKnxObjectId++, false, true, false, false, true, false, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_EMG_LEVEL, portIndex, iKnxObjectId++, false, true, false, false, true, false, false, false);
                    break;
                case DaliTypeEcg.LED:
                    // LED rows are also created inactive, with the same flag split between reads
                    // and commands.
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_FAIL_STATUS, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_GEARTYPE, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_DIMCURVE, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_ALLOWED_OPMODES, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_FEATURES, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_REFRUNNING, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_CURPROTECTOR, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_OPMODE, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_FAST_FADETIME, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_MINFAST_FADETIME, portIndex, iKnxObjectId++, false, false, true, false, false, true, false, false);

                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_REF_SYSPOWER, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_SELECT_DIMCURVE, portIndex, iKnxObjectId++, false, true, false, false, true, false, false,false);
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_STORE_FASTFADETIME, portIndex, iKnxObjectId++, false, true, false, false, true, false, false, false);
                    break;
            }

            //External
            int iDaliObjectId;
            // The DALI block starts at the same ID as the KNX block, so each pair shares a config
            // ID. With -1 it starts at the DALI list count, which matches only when both lists are
            // the same length.
            if (configID == -1)
                iDaliObjectId = mExternal._dlObjects.Count;
            else
                iDaliObjectId = configID;

            //Error default
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, true, true, true, 0, SIG_KNX_DALI_ERR, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);

            //General ECG
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 1, SIG_KNX_DALI_TRIGGER_MULTISTATUS, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            // Read types: the error, status and actual level rows are TRIGGER_POLL, the reads from
            // device type on are TRIGGER, and the trigger row and all commands are NONE. The third
            // flag is true on rows numbered 0..11 and false on commands numbered 128 and up. The
            // first flag is true only on the error row.
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 2, SIG_KNX_DALI_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 3, SIG_KNX_DALI_ACTUAL_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 4, SIG_KNX_DALI_DEVICE_TYPE, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 5, SIG_KNX_DALI_PHYSICAL_MINIMUM, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 6, SIG_KNX_DALI_MIN_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 7, SIG_KNX_DALI_MAX_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 8, SIG_KNX_DALI_POWERON_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 9, SIG_KNX_DALI_SYSFAILURE_LVL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 10, SIG_KNX_DALI_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 11, SIG_KNX_DALI_FADERATE, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
            // Each DALI call mirrors the KNX call at the same step above. Adding, removing or
            // reordering a call on one side without the other breaks the pairing for every row
            // after it.
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 128, SIG_KNX_DALI_ARC_POWERLVL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 129, SIG_KNX_DALI_ARC_POWERONOFF, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 130, SIG_KNX_DALI_STEP_UPDOWN, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 131, SIG_KNX_DALI_RECALL_MINLEVEL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 132, SIG_KNX_DALI_RECALL_MAXLEVEL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 133, SIG_KNX_DALI_GOTO_SCENE, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 134, SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 135, SIG_KNX_DALI_CLEARREMOVE_SCENE, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            // Group add and remove use command numbers 160 and 161, placed between 135 and 136.
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 160, SIG_KNX_DALI_ADD_GROUP, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 161, SIG_KNX_DALI_DEL_GROUP, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 136, SIG_KNX_DALI_SET_FADETIME, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 137, SIG_KNX_DALI_SET_FADERATE, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 138, SIG_KNX_DALI_SET_MINLVL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 139, SIG_KNX_DALI_SET_MAXLVL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 140, SIG_KNX_DALI_SET_POWERON_LVL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 141, SIG_KNX_DALI_SET_SYSFAILURE_LVL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
            switch (newECG.type)
            {
                case DaliTypeEcg.EMERGENCY:
                    // Seven emergency rows pass a number from 0 to 4, with true, in the last two
                    // arguments. Every other DALI row built in this class passes -1 and false
                    // there.
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 12, SIG_KNX_DALI_EMG_FAIL_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 13, SIG_KNX_DALI_EMG_MODE, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 14, SIG_KNX_DALI_EMG_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 15, SIG_KNX_DALI_EMG_BATTCHARGE, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 3, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 16, SIG_KNX_DALI_EMG_FUNCTEST_TIMING, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 4, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 17, SIG_KNX_DALI_EMG_DURTEST_TIMING, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, 4, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 18, SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 19, SIG_KNX_DALI_EMG_DURTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 20, SIG_KNX_DALI_EMG_TESTEXEC_TOUT, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 21, SIG_KNX_DALI_EMG_PROLONGTIME, DaliSignalType.ECG, DaliReadType.TRIGGER, 0, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 22, SIG_KNX_DALI_EMG_DURATIONTEST_RES, DaliSignalType.ECG, DaliReadType.TRIGGER, 1, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 23, SIG_KNX_DALI_EMG_OPERATIONTIME, DaliSignalType.ECG, DaliReadType.TRIGGER, 2, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 24, SIG_KNX_DALI_EMG_EMERGENCY_LEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 25, SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 26, SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 27, SIG_KNX_DALI_EMG_RATED_DURATION, DaliSignalType.ECG, DaliReadType.TRIGGER, 1, true);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 28, SIG_KNX_DALI_EMG_FEATURES, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 29, SIG_KNX_DALI_EMG_EMERGENCY_TIME, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);

                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 142, SIG_KNX_DALI_EMG_REST, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 143, SIG_KNX_DALI_EMG_INHIBIT, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 144, SIG_KNX_DALI_EMG_RESET_INHIBIT, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 145, SIG_KNX_DALI_EMG_START_FUNC_TEST, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 146, SIG_KNX_DALI_EMG_START_DURATION_TEST, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 147, SIG_KNX_DALI_EMG_STOP_TEST, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 148, SIG_KNX_DALI_EMG_RESET_FUNC_TEST, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 149, SIG_KNX_DALI_EMG_RESET_DURATION_TEST, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 150, SIG_KNX_DALI_EMG_RESET_LAMPTIME, DaliSignalType.ECG, DaliReadType.NONE, -1, false);

                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 151, SIG_KNX_DALI_EMG_STORE_TEST_TOUT, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 152, SIG_KNX_DALI_EMG_STORE_PROLONGTIME, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 153, SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 154, SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 155, SIG_KNX_DALI_EMG_STORE_EMG_LEVEL, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    break;

                case DaliTypeEcg.LED:
                    // LED reads are numbered 30..39, after the emergency reads' 12..29. LED
                    // commands are 156..159, after the emergency commands' 142..155, so the
                    // numbers of the two gear types never overlap.
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 30, SIG_KNX_DALI_LED_FAIL_STATUS, DaliSignalType.ECG, DaliReadType.TRIGGER_POLL, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 31, SIG_KNX_DALI_LED_GEARTYPE, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 32, SIG_KNX_DALI_LED_DIMCURVE, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 33, SIG_KNX_DALI_LED_ALLOWED_OPMODES, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 34, SIG_KNX_DALI_LED_FEATURES, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 35, SIG_KNX_DALI_LED_REFRUNNING, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 36, SIG_KNX_DALI_LED_CURPROTECTOR, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 37, SIG_KNX_DALI_LED_OPMODE, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 38, SIG_KNX_DALI_LED_FAST_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, true, 39, SIG_KNX_DALI_LED_MINFAST_FADETIME, DaliSignalType.ECG, DaliReadType.TRIGGER, -1, false);

                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 156, SIG_KNX_DALI_LED_REF_SYSPOWER, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 157, SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 158, SIG_KNX_DALI_LED_SELECT_DIMCURVE, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    mExternal.CreateDaliObject(iDaliObjectId++, portIndex, newECG.idx, -1, -1, false, true, false, 159, SIG_KNX_DALI_LED_STORE_FASTFADETIME, DaliSignalType.ECG, DaliReadType.NONE, -1, false);
                    break;
            }
        }
        /// <summary>
        /// Creates 14 objects per group. The burn-in group signals have texts but are not created
        /// here.
        /// </summary>
        private void CreateSignalsWithParamsGroup(int portIndex, DaliGroup group, int configID)
        {
            int iKnxObjectId;
            // CreateGroupSignals always passes a computed ID. With -1 the block would be appended
            // at the end of the list.
            if (configID == -1)
                iKnxObjectId = mInternal._knxObjects.Count;
            else
                iKnxObjectId = configID;

            //General Group

            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_ARCPOWER_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            // Group rows are active command rows with U and W and gear index -1, and are neither
            // virtual nor general.
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_ARC_POWERONOFF, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_STEP_UPDOWN, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_RECALL_MINLEVEL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_GOTO_SCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_FADETIME, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_FADERATE, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_MINLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_MAXLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, false, false);

            //External
            int iDaliObjectId;
            if (configID == -1)
                iDaliObjectId = mExternal._dlObjects.Count;
            else
                iDaliObjectId = configID;

            //General Group

            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 128, SIG_KNX_DALI_GROUP_ARCPOWER_LVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            // Group rows reuse the gear command numbers 128..141, with type GROUP and the group
            // index set.
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 129, SIG_KNX_DALI_GROUP_ARC_POWERONOFF, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 130, SIG_KNX_DALI_GROUP_STEP_UPDOWN, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 131, SIG_KNX_DALI_GROUP_RECALL_MINLEVEL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 132, SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 133, SIG_KNX_DALI_GROUP_GOTO_SCENE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 134, SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 135, SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 136, SIG_KNX_DALI_GROUP_SET_FADETIME, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 137, SIG_KNX_DALI_GROUP_SET_FADERATE, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 138, SIG_KNX_DALI_GROUP_SET_MINLVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 139, SIG_KNX_DALI_GROUP_SET_MAXLVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 140, SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, group.index, -1, false, true, false, 141, SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL, DaliSignalType.GROUP, DaliReadType.NONE, -1, false);
        }

        /// <summary>
        /// Creates 14 objects per port, flagged as virtual and general. They use the port's
        /// broadcast addresses, with gear and group set to -1.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast( int portIndex, int configID)
        {
            //KNX
            int iKnxObjectId;
            if (configID == -1)
                iKnxObjectId = mInternal._knxObjects.Count;
            else
                iKnxObjectId = configID;

            //General Broadcast
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_ARCPOWER_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            // Broadcast rows are active, virtual and general command rows with U and W. Both their
            // gear and group indices are -1.
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_STEP_UPDOWN, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_GOTO_SCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_FADERATE, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_FADETIME, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_MINLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_MAXLVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_POWERON_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL, portIndex, iKnxObjectId++, true, true, false, false, true, false, true, true);

            //External
            int iDaliObjectId;
            if (configID == -1)
                iDaliObjectId = mExternal._dlObjects.Count;
            else
                iDaliObjectId = configID;
            //General Broadcast
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 128, SIG_KNX_DALI_BDCAST_ARCPOWER_LVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            // DeleteBroadcastSignals matches on the BDCAST type.
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 129, SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 130, SIG_KNX_DALI_BDCAST_STEP_UPDOWN, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 131, SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 132, SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 133, SIG_KNX_DALI_BDCAST_GOTO_SCENE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 134, SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 135, SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 136, SIG_KNX_DALI_BDCAST_SET_FADERATE, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 137, SIG_KNX_DALI_BDCAST_SET_FADETIME, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 138, SIG_KNX_DALI_BDCAST_SET_MINLVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 139, SIG_KNX_DALI_BDCAST_SET_MAXLVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 140, SIG_KNX_DALI_BDCAST_SET_POWERON_LVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
            mExternal.CreateDaliObject(iDaliObjectId++, portIndex, -1, -1, -1, false, true, false, 141, SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL, DaliSignalType.BDCAST, DaliReadType.NONE, -1, false);
        }

        private string GetSignalName(int signalSpecIndex, DALIFailSignalMode mode)
        {
            switch (signalSpecIndex)
            {
                // For the error signal, ONLY_COMM gives the short name and any other mode the long
                // one.
                case SIG_KNX_DALI_ERR:
                    return mode == DALIFailSignalMode.ONLY_COMM ? "DALI Comm. Error" : "DALI Comm. Error, Ballast / Lamp Failure";

                case SIG_KNX_DALI_TRIGGER_MULTISTATUS:
                    return "Update All ECG Status";

                case SIG_KNX_DALI_STATUS:
                    return "Ballast Status";

                case SIG_KNX_DALI_ACTUAL_LVL:
                    return "Actual Level";

                case SIG_KNX_DALI_DEVICE_TYPE:
                    return "Device Type";

                case SIG_KNX_DALI_PHYSICAL_MINIMUM:
                    return "Physical Minimum Level";

                case SIG_KNX_DALI_MIN_LVL:
                    return "Min Level";

                case SIG_KNX_DALI_MAX_LVL:
                    return "Max Level";

                case SIG_KNX_DALI_POWERON_LVL:
                    return "Power On Level";

                case SIG_KNX_DALI_SYSFAILURE_LVL:
                    return "System Failure Level";

                case SIG_KNX_DALI_FADETIME:
                    return "Fade Time";

                case SIG_KNX_DALI_FADERATE:
                    return "Fade Rate";

                case SIG_KNX_DALI_ARC_POWERLVL:
                    return "Arc Power Level";

                case SIG_KNX_DALI_ARC_POWERONOFF:
                    return "Arc Power Off / On";

                case SIG_KNX_DALI_STEP_UPDOWN:
                    return "Step Down / Up";

                case SIG_KNX_DALI_RECALL_MINLEVEL:
                    return "Recall Min Level";

                case SIG_KNX_DALI_RECALL_MAXLEVEL:
                    return "Recall Max Level";

                case SIG_KNX_DALI_GOTO_SCENE:
                    return "Go to Scene";

                case SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE:
                    return "Store Current Lvl as Scene";

                case SIG_KNX_DALI_CLEARREMOVE_SCENE:
                    return "Clear/Remove Scene";

                case SIG_KNX_DALI_ADD_GROUP:
                    return "Add to DALI Group";

                case SIG_KNX_DALI_DEL_GROUP:
                    return "Remove from DALI Group";

                case SIG_KNX_DALI_SET_FADETIME:
                    return "Set Fade Time";

                case SIG_KNX_DALI_SET_FADERATE:
                    return "Set Fade Rate";

                case SIG_KNX_DALI_SET_MINLVL:
                    return "Set Min Level";

                case SIG_KNX_DALI_SET_MAXLVL:
                    return "Set Max Level";

                case SIG_KNX_DALI_SET_POWERON_LVL:
                    return "Set Power-on Level";

                case SIG_KNX_DALI_SET_SYSFAILURE_LVL:
                    return "Set System-failure Level";

                case SIG_KNX_DALI_BURNINTIME_PERIOD:
                    return "Burn-in time period";

                case SIG_KNX_DALI_EMG_FAIL_STATUS:
                    return "Failure Status";

                case SIG_KNX_DALI_EMG_MODE:
                    return "Emergency Mode";

                case SIG_KNX_DALI_EMG_STATUS:
                    return "Emergency Status";

                case SIG_KNX_DALI_EMG_BATTCHARGE:
                    return "Emergency Battery Charge";

                case SIG_KNX_DALI_EMG_FUNCTEST_TIMING:
                    return "Next Function Test";

                case SIG_KNX_DALI_EMG_DURTEST_TIMING:
                    return "Next Duration Test";

                case SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL:
                    return "Function Test Interval";

                case SIG_KNX_DALI_EMG_DURTEST_INTERVAL:
                    return "Duration Test Interval";

                case SIG_KNX_DALI_EMG_TESTEXEC_TOUT:
                    return "Test Execution Timeout";

                case SIG_KNX_DALI_EMG_PROLONGTIME:
                    return "Prolong Time";

                case SIG_KNX_DALI_EMG_DURATIONTEST_RES:
                    return "Duration Test Result";

                case SIG_KNX_DALI_EMG_OPERATIONTIME:
                    return "Lamp Total Operation Time";

                case SIG_KNX_DALI_EMG_EMERGENCY_LEVEL:
                    return "Emergency Level";

                case SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL:
                    return "Emergency Min Level";

                case SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return "Emergency Max Level";

                case SIG_KNX_DALI_EMG_RATED_DURATION:
                    return "Rated Duration";

                case SIG_KNX_DALI_EMG_FEATURES:
                    return "Features";

                case SIG_KNX_DALI_EMG_EMERGENCY_TIME:
                    return "Lamp Emergency Time";

                case SIG_KNX_DALI_EMG_REST:
                    return "Rest";

                case SIG_KNX_DALI_EMG_INHIBIT:
                    return "Inhibit";

                case SIG_KNX_DALI_EMG_RESET_INHIBIT:
                    return "Re-Light/Reset Inhibit";

                case SIG_KNX_DALI_EMG_START_FUNC_TEST:
                    return "Start Function Test";

                case SIG_KNX_DALI_EMG_START_DURATION_TEST:
                    return "Start Duration Test";

                case SIG_KNX_DALI_EMG_STOP_TEST:
                    return "Stop Test";

                case SIG_KNX_DALI_EMG_RESET_FUNC_TEST:
                    return "Reset Function T. Done Fl.";

                case SIG_KNX_DALI_EMG_RESET_DURATION_TEST:
                    return "Reset Duration T. Done Fl.";

                case SIG_KNX_DALI_EMG_RESET_LAMPTIME:
                    return "Reset Lamp Time";

                case SIG_KNX_DALI_EMG_STORE_TEST_TOUT:
                    return "Store T. Execution Timeout";

                case SIG_KNX_DALI_EMG_STORE_PROLONGTIME:
                    return "Store Prolong Time";

                case SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return "Store Function T. Interval";

                case SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return "Store Duration T. Interval";

                case SIG_KNX_DALI_EMG_STORE_EMG_LEVEL:
                    return "Store Emergency Level";

                case SIG_KNX_DALI_LED_FAIL_STATUS:
                    return "Failure Status";

                case SIG_KNX_DALI_LED_GEARTYPE:
                    return "Gear Type";

                case SIG_KNX_DALI_LED_DIMCURVE:
                    return "Dimming Curve";

                case SIG_KNX_DALI_LED_ALLOWED_OPMODES:
                    return "Possible Operating Modes";

                case SIG_KNX_DALI_LED_FEATURES:
                    return "Features";

                case SIG_KNX_DALI_LED_REFRUNNING:
                    return "Reference Running";

                case SIG_KNX_DALI_LED_CURPROTECTOR:
                    return "Current Protector";

                case SIG_KNX_DALI_LED_OPMODE:
                    return "Operating Mode";

                case SIG_KNX_DALI_LED_FAST_FADETIME:
                    return "Fast Fade Time";

                case SIG_KNX_DALI_LED_MINFAST_FADETIME:
                    return "Min Fast Fade Time";

                case SIG_KNX_DALI_LED_REF_SYSPOWER:
                    return "Reference System Power";

                case SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return "Enable/Disable Curr. Prot.";

                case SIG_KNX_DALI_LED_SELECT_DIMCURVE:
                    return "Select Dimming Curve";

                case SIG_KNX_DALI_LED_STORE_FASTFADETIME:
                    return "Store Fast Fade Time";

                case SIG_KNX_DALI_GROUP_ARCPOWER_LVL:
                    return "Arc Power Level";

                case SIG_KNX_DALI_GROUP_ARC_POWERONOFF:
                    return "Arc Power Off / On";

                case SIG_KNX_DALI_GROUP_STEP_UPDOWN:
                    return "Step Down / Up";

                case SIG_KNX_DALI_GROUP_RECALL_MINLEVEL:
                    return "Recall Min Level";

                case SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL:
                    return "Recall Max Level";

                case SIG_KNX_DALI_GROUP_GOTO_SCENE:
                    return "Go to Scene";

                case SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return "Store Current Lvl as Scene";

                case SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE:
                    return "Clear/Remove Scene";

                case SIG_KNX_DALI_GROUP_SET_FADETIME:
                    return "Set Fade Time";

                case SIG_KNX_DALI_GROUP_SET_FADERATE:
                    return "Set Fade Rate";

                case SIG_KNX_DALI_GROUP_SET_MINLVL:
                    return "Set Min Level";

                case SIG_KNX_DALI_GROUP_SET_MAXLVL:
                    return "Set Max Level";

                case SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME:
                    return "Set Power-on Level";

                case SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return "Set System-failure Level";

                case SIG_KNX_DALI_GROUP_BURNINTIME_STATUS:
                    return "Burn-in time Status";

                case SIG_KNX_DALI_GROUP_BURNINTIME:
                    return "Burn-in time";

                case SIG_KNX_DALI_BDCAST_ARCPOWER_LVL:
                    return "Arc Power Level";

                case SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF:
                    return "Arc Power Off / On";

                case SIG_KNX_DALI_BDCAST_STEP_UPDOWN:
                    return "Step Up / Down";

                case SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL:
                    return "Recall Min Level";

                case SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL:
                    return "Recall Max Level";

                case SIG_KNX_DALI_BDCAST_GOTO_SCENE:
                    return "Go to Scene";

                case SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return "Store Current Level as Scene";

                case SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return "Clear/Remove Scene";

                case SIG_KNX_DALI_BDCAST_SET_FADERATE:
                    return "Set Fade Time";

                case SIG_KNX_DALI_BDCAST_SET_FADETIME:
                    return "Set Fade Rate";

                case SIG_KNX_DALI_BDCAST_SET_MINLVL:
                    return "Set Min Level";

                case SIG_KNX_DALI_BDCAST_SET_MAXLVL:
                    return "Set Max Level";

                case SIG_KNX_DALI_BDCAST_SET_POWERON_LVL:
                    return "Set Power-on Level";

                case SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return "Set System-failure Level";

                case SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS:
                    return "Burn-in time Status";

                case SIG_KNX_DALI_BDCAST_BURNINTIME:
                    return "Burn-in time";

                // An unknown index gives an empty name. CreateDALIKNXObject still appends a space
                // and the allowed-values text.
                default:
                    return "";
            }
        }

        /// <summary>
        /// A user override saved in defaultGAList for the same gear, group, port and signal wins
        /// over the computed default.
        /// </summary>
        private string GetKNXAddressInOrder(int ecgIndex, int groupIdx,  int portIndex, int signalIdx)
        {
            // The first match wins. UpdateGADefaultCollection edits an existing entry in place, so
            // duplicate keys can only come from XML.
            var index = defaultGAList.FindIndex(x => x.ecgIdx == ecgIndex &&
                                         x.groupIdx == groupIdx &&
                                         x.portIdx == portIndex &&
                                         x.signalIdx == signalIdx );
            if (index != -1)
                return defaultGAList[index].groupAddress;          

            // Argument order differs here: GetDefaultGAValue takes the port first, then gear,
            // group and signal.
            return GetDefaultGAValue(portIndex, ecgIndex, groupIdx, signalIdx);
        }

        /// <summary>
        /// Number of Knx/Dali objects CREATED uppon device enable
        /// </summary>
        private int GetSignalsToAddECG(int portIndex, DaliEcg unit)
        {
            int returningVal = 0;
            returningVal += 28;
            switch (unit.type)
            {
                // FLUORESCENT and OTHER add nothing to the common 28, and any type not listed also
                // gives 28. Example: EMERGENCY gives 60 and LED gives 42.
                case DaliTypeEcg.FLUORESCENT:
                    returningVal += 0;
                    break;

                case DaliTypeEcg.EMERGENCY:
                    returningVal += 32;
                    break;

                case DaliTypeEcg.LED:
                    returningVal += 14;
                    break;

                case DaliTypeEcg.OTHER:
                    break;
            }
            return returningVal;
        }

        private int GetSignalsToAddGroup(DaliGroup group)
        {
            // Must equal the fourteen calls per side in CreateSignalsWithParamsGroup.
            int returningVal = 0;
            returningVal += 14;
            return returningVal;
        }

        private int GetSignalsToAddBroadcast()
        {
            // Must equal the fourteen calls per side in CreateSignalsWithParamsBroadcast.
            int returningVal = 0;
            returningVal += 14;
            return returningVal;
        }

        /// <summary>
        /// The new gear block goes right after the highest config ID among objects of earlier ports
        /// and of lower-numbered gear on the same port. It returns 0 when nothing comes before it.
        /// </summary>
        private int CalculteIdToInsertECG(int portIndex, DaliEcg ecg)
        {
            // Every object on an earlier port counts, including its groups and broadcast. Example:
            // with port 0 ending at ID 111 and gear idx 0 of port 1 at 112..139, gear idx 3 of
            // port 1 is inserted at 140.
            var previousArray = mExternal._dlObjects.Where(x => x.portIndex < portIndex ||
                                                                (x.groupIndex == -1 && x.portIndex == portIndex &&
                                                                 x.ecgIndex < ecg.idx && x.ecgIndex != -1)).ToList();

            if (previousArray.Count == 0)
                return 0;

            // The result is the highest earlier config ID plus one. This holds only while config
            // IDs match list positions.
            return previousArray.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// A group goes after all earlier ports, all gear on its port, and lower-numbered groups on
        /// its port.
        /// </summary>
        private int CalculteIdToInsertGroup(int portIndex, DaliGroup group)
        {
            // Example: port 0 has gear rows up to ID 59 and group 0 at 60..73. Group 4 is inserted
            // at 74. If group 4 already sits at 74..87, group 2 also gets 74 and so lands before
            // it.
            var previousArray = mExternal._dlObjects.Where(x => (x.portIndex < portIndex || (x.portIndex == portIndex && x.ecgIndex != -1)) ||
                                                             (x.portIndex == portIndex && x.groupIndex < group.index && x.groupIndex != -1)).ToList();
            if (previousArray.Count == 0)
                return 0;
            return previousArray.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Broadcast goes after every object on this and earlier ports, so it is the last block of
        /// the port.
        /// </summary>
        private int CalculteIdToInsertBroadcast(int portIndex)
        {
            // Everything on this and earlier ports counts, so the block lands at the end of the
            // port even if gear or groups were added after it.
            var previousArray = mExternal._dlObjects.Where(x => x.portIndex <= portIndex).ToList();
            if (previousArray.Count == 0)
                return 0;
            return previousArray.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// The index parameter allows deleting by a gear index other than the device's current idx,
        /// as RemoveECG does after renumbering. The deletion runs from the highest config ID down,
        /// so DeleteObject's renumbering does not shift IDs that have not been deleted yet.
        /// </summary>
        private void DeleteECGSignals(int portIndex, DaliEcg newECG, int index = -1)
        {
            // Only newECG.idx is read from the device, and only when index is -1.
            if (index == -1)
                index = newECG.idx;

            // Matches gear index and port only, so every row of that gear is removed regardless of
            // signal or type.
            foreach (DaliObject item in mExternal._dlObjects.Where(x=>x.ecgIndex == index && x.portIndex == portIndex).ToList().OrderByDescending(x=>x.configID).ToList())
            {
                DeleteObject(item.configID);
            }
        }

        private void DeleteBroadcastSignals(int portIndex)
        {
            foreach (var item in mExternal._dlObjects.Where(x=>x.type == DaliSignalType.BDCAST && x.portIndex == portIndex).ToList().OrderByDescending(x=>x.configID).ToList())
            {
                DeleteObject(item.configID);
            }
        }

        private void DeleteGroupSignals(int portIndex, DaliGroup group)
        {
            // Matches group index and port. Gear and broadcast rows have group -1, so a real group
            // index never removes them.
            foreach (var item in mExternal._dlObjects.Where(x => x.groupIndex == group.index && x.portIndex == portIndex).ToList().OrderByDescending(x=>x.configID).ToList())
            {
                DeleteObject(item.configID);
            }
        }
        #region Allowed Values

        private string GetAllowedValues(int signalSpecIndex, DALIFailSignalMode failSignalMode = DALIFailSignalMode.COMM_BALLAST)
        {
            // Text appended to the signal name and also passed on as the object's allowed-values
            // text. The default mode picks the long error text.
            switch (signalSpecIndex)
            {
                case SIG_KNX_DALI_ERR:
                    return failSignalMode == DALIFailSignalMode.ONLY_COMM ? "[0-OK, 1-Comm. Error]" : "[0-OK, 1-Comm. Error or Ballast/Lamp Failure]";

                case SIG_KNX_DALI_TRIGGER_MULTISTATUS:
                    return "[0-Update Finished, 1-Trigger Update]";

                case SIG_KNX_DALI_STATUS:
                    // Bit lists are written from bit 7 down to bit 0.
                    return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";

                case SIG_KNX_DALI_ACTUAL_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_DEVICE_TYPE:
                    return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";

                case SIG_KNX_DALI_PHYSICAL_MINIMUM:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_MIN_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_MAX_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_POWERON_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_SYSFAILURE_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_FADETIME:
                    return "[0 to 15]";

                case SIG_KNX_DALI_FADERATE:
                    return "[1 to 15]";

                case SIG_KNX_DALI_ARC_POWERLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_ARC_POWERONOFF:
                    return "[0-Off; 1-100 %]";

                case SIG_KNX_DALI_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";

                case SIG_KNX_DALI_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";

                case SIG_KNX_DALI_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";

                case SIG_KNX_DALI_GOTO_SCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_CLEARREMOVE_SCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_ADD_GROUP:
                    return "[0 to 15]";

                case SIG_KNX_DALI_DEL_GROUP:
                    return "[0 to 15]";

                case SIG_KNX_DALI_SET_FADETIME:
                    return "[0 to 15]";

                case SIG_KNX_DALI_SET_FADERATE:
                    return "[1 to 15]";

                case SIG_KNX_DALI_SET_MINLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_SET_MAXLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_SET_POWERON_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_BURNINTIME_PERIOD:
                    return "[1 to 254 hours]";

                case SIG_KNX_DALI_EMG_FAIL_STATUS:
                    return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";

                case SIG_KNX_DALI_EMG_MODE:
                    return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";

                case SIG_KNX_DALI_EMG_STATUS:
                    return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";

                case SIG_KNX_DALI_EMG_BATTCHARGE:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_EMG_FUNCTEST_TIMING:
                    return "[0 to 16384 hours]";

                case SIG_KNX_DALI_EMG_DURTEST_TIMING:
                    return "[0 to 16384 hours]";

                case SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL:
                    return "[0-Disabled, 1 to 255 days]";

                case SIG_KNX_DALI_EMG_DURTEST_INTERVAL:
                    return "[0-Disabled, 1 to 97 weeks]";

                case SIG_KNX_DALI_EMG_TESTEXEC_TOUT:
                    return "[0 to 255 days]";

                case SIG_KNX_DALI_EMG_PROLONGTIME:
                    return "[0 to 127,5 minutes]";

                case SIG_KNX_DALI_EMG_DURATIONTEST_RES:
                    return "[0 to 510 minutes]";

                case SIG_KNX_DALI_EMG_OPERATIONTIME:
                    return "[0 to 1016 hours]";

                case SIG_KNX_DALI_EMG_EMERGENCY_LEVEL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_EMG_RATED_DURATION:
                    return "[0 to 510 minutes]";

                case SIG_KNX_DALI_EMG_FEATURES:
                    return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";

                case SIG_KNX_DALI_EMG_EMERGENCY_TIME:
                    return "[0 to 254 hours]";

                case SIG_KNX_DALI_EMG_REST:
                    return "[1-Extinguish Lamp]";

                case SIG_KNX_DALI_EMG_INHIBIT:
                    return "[1-Start Inhibit mode]";

                case SIG_KNX_DALI_EMG_RESET_INHIBIT:
                    return "[1-Cancel Inhibit Mode]";

                case SIG_KNX_DALI_EMG_START_FUNC_TEST:
                    return "[1-Start Function Test]";

                case SIG_KNX_DALI_EMG_START_DURATION_TEST:
                    return "[1-Start Duration Test]";

                case SIG_KNX_DALI_EMG_STOP_TEST:
                    return "[1-Stop Function/Duration Test]";

                case SIG_KNX_DALI_EMG_RESET_FUNC_TEST:
                    return "[1-Reset Function Flag]";

                case SIG_KNX_DALI_EMG_RESET_DURATION_TEST:
                    return "[1-Reset Duration Flag]";

                case SIG_KNX_DALI_EMG_RESET_LAMPTIME:
                    return "[1-Lamp Emergency Time Reset]";

                case SIG_KNX_DALI_EMG_STORE_TEST_TOUT:
                    return "[0 to 255 days]";

                case SIG_KNX_DALI_EMG_STORE_PROLONGTIME:
                    return "[0 to 127,5 minutes]";

                case SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return "[0-Disabled, 1 to 255 days]";

                case SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return "[0-Disabled, 1 to 97 weeks]";

                case SIG_KNX_DALI_EMG_STORE_EMG_LEVEL:
                    return "[0 to 100 %]";



                case SIG_KNX_DALI_LED_FAIL_STATUS:
                    return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";

                case SIG_KNX_DALI_LED_GEARTYPE:
                    return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";

                case SIG_KNX_DALI_LED_DIMCURVE:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";

                case SIG_KNX_DALI_LED_ALLOWED_OPMODES:
                    return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";

                case SIG_KNX_DALI_LED_FEATURES:
                    return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";

                case SIG_KNX_DALI_LED_REFRUNNING:
                    return "[0-No, 1-Yes]";

                case SIG_KNX_DALI_LED_CURPROTECTOR:
                    return "[0-Disabled, 1-Enabled]";

                case SIG_KNX_DALI_LED_OPMODE:
                    return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";

                case SIG_KNX_DALI_LED_FAST_FADETIME:
                    return "[0 to 27]";

                case SIG_KNX_DALI_LED_MINFAST_FADETIME:
                    return "[0 to 27]";

                case SIG_KNX_DALI_LED_REF_SYSPOWER:
                    return "[1-Trigger DALI Power Referencing]";

                case SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return "[0-Disable, 1-Enable]";

                case SIG_KNX_DALI_LED_SELECT_DIMCURVE:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";

                case SIG_KNX_DALI_LED_STORE_FASTFADETIME:
                    return "[0 to 27]";



                case SIG_KNX_DALI_GROUP_ARCPOWER_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_GROUP_ARC_POWERONOFF:
                    return "[0-Off; 1-100 %]";

                case SIG_KNX_DALI_GROUP_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";

                case SIG_KNX_DALI_GROUP_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";

                case SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";

                case SIG_KNX_DALI_GROUP_GOTO_SCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_GROUP_SET_FADETIME:
                    return "[0 to 15]";

                case SIG_KNX_DALI_GROUP_SET_FADERATE:
                    return "[1 to 15]";

                case SIG_KNX_DALI_GROUP_SET_MINLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_GROUP_SET_MAXLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_GROUP_BURNINTIME_STATUS:
                    return "[0-Stopped, 1-Running]";

                case SIG_KNX_DALI_GROUP_BURNINTIME:
                    return "[0-Stop, 1-Start]";



                case SIG_KNX_DALI_BDCAST_ARCPOWER_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF:
                    return "[0-Off; 1-100 %]";

                case SIG_KNX_DALI_BDCAST_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";

                case SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";

                case SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";

                case SIG_KNX_DALI_BDCAST_GOTO_SCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_BDCAST_SET_FADERATE:
                    return "[0 to 15]";

                case SIG_KNX_DALI_BDCAST_SET_FADETIME:
                    return "[1 to 15]";

                case SIG_KNX_DALI_BDCAST_SET_MINLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_BDCAST_SET_MAXLVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_BDCAST_SET_POWERON_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";

                case SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS:
                    return "[0-Stopped, 1-Running]";

                case SIG_KNX_DALI_BDCAST_BURNINTIME:
                    return "[0-Stop, 1-Start]";

                // An unknown index gives an empty text.
                default:
                    return "";
            }
        }
        #endregion
        #endregion


        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // The tooltip comes from the DALI helper's table, looked up by the object's signal
            // index and type, not from GetAllowedValues.
            DaliObject dlTemp = new DaliObject(mExternal._dlObjects[objIndex]);
            return JalvirixDali.GetSignalAllowedValues(dlTemp.signalIndex, dlTemp.type);
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if(projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets conversions, keeps a copy of the current objects, and clears both lists. It then
        /// rebuilds every port's gear and group blocks followed by each port's broadcast block, and
        /// finally copies the user settings back.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Conversions are reset to the five fixed operations, with no filters or remappings,
            // before any row is rebuilt.
            InitializeConversions();
            // The snapshots are separate lists, so clearing the live lists below does not empty
            // them.
            var knxObjectForRestore = mInternal._knxObjects.ToList();
            var daliObjectForRestore = mExternal._dlObjects.ToList();
            mInternal._knxObjects.Clear();
            mExternal._dlObjects.Clear();

            // Passing true forces each port's gear rebuild after its groups.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(mExternal._portsList[i].index, true));
            }
            // Broadcast blocks come after all ports are rebuilt, and each is placed at the end of
            // its port.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }
            // Only enable flags, addresses and U/T/Ri come back. Filters and operations on the old
            // objects are not restored.
            RestoreUserConfig(knxObjectForRestore,daliObjectForRestore);
        }

        /// <summary>
        /// The two snapshot lists must be index-aligned. Each old pair is matched to its new row by
        /// port, gear, group, signal index and type. Only the enable flag, group addresses and
        /// U/T/Ri are restored, and rows with no match are dropped.
        /// </summary>
        private void RestoreUserConfig(List<KnxComObject> _userKNXObjects, List<DaliObject> _userDALIObjects)
        {
            for (int i = 0; i < _userKNXObjects.Count; i++)
            {
                // The DALI position found is also used as the KNX position, which relies on the
                // rebuilt lists being aligned. Example: an old row for port 0, gear 2, ACTUAL_LVL
                // at old position 60 is found wherever it now sits, say 34, and its settings go
                // there.
                int newConfID = mExternal._dlObjects.FindIndex(x => x.ecgIndex== _userDALIObjects[i].ecgIndex && x.groupIndex == _userDALIObjects[i].groupIndex && x.portIndex == _userDALIObjects[i].portIndex && x.signalIndex == _userDALIObjects[i].signalIndex && x.type == _userDALIObjects[i].type);

                if (newConfID != -1)
                {
                    // Only the KNX object receives the restored settings. The DALI object at that
                    // position stays as rebuilt.
                    KnxComObject knxTemp = new KnxComObject(mInternal._knxObjects[newConfID]);
                    knxTemp.Enabled = _userKNXObjects[i].Enabled;
                    knxTemp.SendingGA = _userKNXObjects[i].SendingGA;
                    knxTemp.ListeningGAList = _userKNXObjects[i].ListeningGAList;
                    knxTemp.Ri = _userKNXObjects[i].Ri;
                    knxTemp.U = _userKNXObjects[i].U;
                    knxTemp.T = _userKNXObjects[i].T;
                    mInternal._knxObjects[newConfID] = knxTemp;
                }
            }
        }

        private void InitializeConversions()
        {
            // Filters are emptied and five operations are added at positions 0 to 4 in a fixed
            // order. Anything that refers to an operation by position depends on that order.
            mOperations.Clear();
            mFilters.Clear();
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 0, 2, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, 0, 0.5f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.ARITH, 0, 0.25f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.SCALE, 0, 100, 0, 254));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.ARITH, 0, 4, 0, 0));

            // mRemappings is the list that CreateConversionsTable hands to activeMappings.
            mRemappings.Clear();
        }
        
        /// <summary>
        /// A border is drawn where the gear, group or bi index changes from the previous row. Index
        /// Count marks the end of the table, which gets no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // A cfgID equal to Count is the position after the last row.
                if (cfgID == mExternal._dlObjects.Count)
                    return false;
                // Example: row 28 starts gear 1 after gear 0 ends at row 27, so cfgID 28 with
                // lastIndex 27 gets a border. An index out of range is logged and gets no border.
                if (mExternal._dlObjects[cfgID].ecgIndex != mExternal._dlObjects[lastIndex].ecgIndex
                    || mExternal._dlObjects[cfgID].groupIndex != mExternal._dlObjects[lastIndex].groupIndex
                    || mExternal._dlObjects[cfgID].biIndex != mExternal._dlObjects[lastIndex].biIndex)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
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
        /// Column indices at or above the KNX column count are shifted down so the DALI side
        /// receives its own column index. Columns past both sides are accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation returnValue;
            // Example: with 10 KNX columns and 6 DALI columns, column 12 is checked as DALI column
            // 2. returnValue is discarded.
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out returnValue,null);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out returnValue,null);
            }

            return true;
        }

        /// <summary>
        /// With HideDisabledRows set, rows whose DALI device is not enabled are hidden.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            // Visibility uses IsEnabledDevice, the same test that picks the disabled fore colour
            // in PopulateSignalsGridView.
            if (HideDisabledRows)
                row.Visible = mExternal.IsEnabledDevice(mExternal._dlObjects[objCfgId]);
            else
                row.Visible = true;
        }
    }
}
