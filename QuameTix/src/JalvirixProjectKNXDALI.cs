/*
 * Joins KNX communication objects (mInternal) and DALI objects (mExternal) into one signal table.
 * Row n is KNX object n plus DALI object n, and the two lists are kept aligned by list position
 * and configID. Enabling an ECG, a group or a port's broadcast set through the DALI form shifts
 * later IDs and inserts a fixed block of paired rows at a computed position. Disabling deletes
 * that block, highest ID first. Each new KNX row gets a computed default group address unless
 * defaultGAList holds an override, which is saved as DefaultGA XML. Before a download,
 * PreXBLActions keeps the enabled, valid rows and packs the external IDs that the value lines use.
 */
using FileDlgExtenders;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Project type reported as CompID.IBOX_KNX_DALI. It holds no signal rows of its own. It
    /// coordinates the KNX half and the DALI half and turns events from the DALI configuration form
    /// into row insertions and deletions. Every override that indexes both halves with one number
    /// assumes _knxObjects and _dlObjects have the same length and order.
    /// </summary>
    class JalvirixProjectKNXDALI : JalvirixProject
    {
        #region DALI KNX objects
        /// <summary>
        /// Signal numbers for KNX rows, grouped in bands: 0..35 are common ECG signals, 42..73
        /// emergency, 80..93 LED, 6400 and up group, 6800 and up broadcast. They are switch keys in
        /// the name, DPT and allowed-values tables. GetDefaultGAValue also does arithmetic on them,
        /// so renumbering one changes default group addresses as well as labels.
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
        public const int SIG_KNX_DALI_BURNINTIME_PERIOD = 35;
        /// <summary>
        /// The emergency band is 32 consecutive values, the same count GetSignalsToAddECG adds for
        /// an emergency ECG and the same count CreateSignalsWithParamsECG creates for one.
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
        /// The LED band is 14 consecutive values, matching the LED count in GetSignalsToAddECG and
        /// the LED rows created for each LED ECG.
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
        /// Group constants run contiguously from 6400. GetDefaultGAValue subtracts the base to get
        /// the third address level, so a new group signal has to take the next free number to keep
        /// its address in line.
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
        /// Broadcast constants run contiguously from 6800. The offset from 6800 becomes the third
        /// level of the broadcast default address, so the order of these values fixes those
        /// addresses.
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
        #endregion

        /// <summary>
        /// KNX half. It holds the full row list (_knxObjects), the download list
        /// (_enabledKnxObjects), the grid column layout of the KNX columns and the extended-address
        /// flag read when default addresses are formatted.
        /// </summary>
        private InternalKNX mInternal;
        /// <summary>
        /// DALI half. It holds _dlObjects aligned with _knxObjects, the port list with each port's
        /// ECGs and groups, and the enabled lists that PreXBLActions builds for a download.
        /// </summary>
        private ExternalDALI mExternal;

        /// <summary>
        /// These are raised with Invoke and no null check. The host must subscribe to all five
        /// before any form or protocol event reaches this class, or the relays throw
        /// NullReferenceException.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;
        public override event EventHandler AutoEnumKNXColMainHandler;

        /// <summary>
        /// Error codes that CheckProject compares with the text returned by CheckLicense to pick a
        /// limit message.
        /// </summary>
        const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        const string ERROR_MAXGA = "MAXGA";
        const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";
        
        /// <summary>
        /// UpdateProjectLicense changes limits only while this field is 0.
        /// </summary>
        int licenseType = 0;

        List<KNXComObject> knxObjectsForRestore;

        /// <summary>
        /// Fixed project kind. The setter discards any assigned value, so the ID cannot be changed
        /// from outside.
        /// </summary>
        public override CompID CompatibilityID { get
            {
                return CompID.IBOX_KNX_DALI;
            }
            set { }
        }

        /// <summary>
        /// Communication object stored by InitializeComms and forwarded to the DALI form in
        /// LoadExternalConfigOptions. It stays null until InitializeComms has run.
        /// </summary>
        SelroTor _mComm;

        /// <summary>
        /// Both protocol enums are passed on to the base class, but the halves created below are
        /// KNX and DALI whatever values arrive.
        /// </summary>
        public JalvirixProjectKNXDALI(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalKNX();
            // mInternal's events are routed to this class's relays and to ParseDefaultGANode. That
            // event is the only path by which stored DefaultGA overrides reach defaultGAList.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mInternal.ParseDefaultGANode += ParseDefaultGANode;

            knxObjectsForRestore = new List<KNXComObject>();

            // The DALI half is told that its counterpart protocol is KNX.
            mExternal = new ExternalDALI(INTERNAL_PROTOCOLS.KNX);

            // The list starts empty, so GetKNXAddressInOrder returns computed defaults until
            // ParseDefaultGANode replaces it.
            defaultGAList = new List<GroupAddressDALI>();

            // Registers code 0 in the base class's oemCodes list.
            oemCodes.Add(0);
        }

        void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            // Passes sender and arguments through unchanged to the host's handler.
            AutoEnumKNXColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Replaces the whole override list with the children of the DefaultGA node. All five
        /// attributes must be present: a missing one throws a NullReferenceException, and a
        /// non-numeric index throws a FormatException.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            // The new list is assigned before anything is read. An empty DefaultGA node therefore
            // clears every override, and an exception part way through leaves only the entries
            // read so far.
            defaultGAList = new List<GroupAddressDALI>();

            XmlNode itemNode = (XmlNode)sender;
            // Each child node is read as one entry, whatever its element name, in document order.
            // Duplicate keys are all kept, and GetKNXAddressInOrder uses the first.
            foreach (XmlNode unitNode in itemNode)
            {
                GroupAddressDALI gaAux = new GroupAddressDALI();
                // Example: an element with ECGIdx 3, GroupIdx -1, PortIdx 0, SignalIdx 6 and GA
                // 1/3/7 overrides signal 6 of ECG 3 on port 0 with the text 1/3/7.
                gaAux.ecgIdx = Convert.ToInt32(unitNode.Attributes["ECGIdx"].Value);
                gaAux.groupIdx = Convert.ToInt32(unitNode.Attributes["GroupIdx"].Value);
                gaAux.portIdx = Convert.ToInt32(unitNode.Attributes["PortIdx"].Value);
                gaAux.signalIdx = Convert.ToInt32(unitNode.Attributes["SignalIdx"].Value);
                // The GA text is kept exactly as stored, with no parsing or validation. It reaches
                // new rows unchanged through GetKNXAddressInOrder.
                gaAux.groupAddress = unitNode.Attributes["GA"].Value;
                defaultGAList.Add(gaAux);
            }
        }

        /// <summary>
        /// Records a manually entered group address only when it differs from the computed default,
        /// so the DefaultGA list holds overrides only. An existing entry for the same key is
        /// replaced rather than duplicated. Nothing removes an entry when the user types the
        /// default back in.
        /// </summary>
        private void UpdateGADefaultCollection(object sender, EventArgs e)
        {
            // sender carries the typed address text, and Args[0] the row's index in the full
            // object lists.
            var sndAddress = (string)sender;
            var objectIndex = (int)((MyEventArgs)e).Args[0];
            // Args[0] indexes _dlObjects. This assumes the DALI list is aligned with the KNX row
            // being edited.
            int portIdx = mExternal._dlObjects[objectIndex].portIndex;
            int unitIdx = mExternal._dlObjects[objectIndex].ecgIndex;
            int groupIdx = mExternal._dlObjects[objectIndex].groupIndex;
            int signalIdx = mExternal._dlObjects[objectIndex].signalIndex;

            // The comparison is an exact string match, so an address written in another notation
            // still counts as an override. Example: for ECG 3, signal 6, whose default text is
            // 1/3/6, typing 1/3/6 stores nothing and typing 1/3/7 stores an override.
            if(sndAddress != GetDefaultGAValue(portIdx, unitIdx, groupIdx, signalIdx))
            {
                // All four indices form the key. The same signal on two ports, or on an ECG and a
                // group with equal numbers, gets separate entries.
                int indexInList = defaultGAList.FindIndex(x => (x.ecgIdx == unitIdx && x.portIdx == portIdx && x.signalIdx == signalIdx && x.groupIdx == groupIdx));
                if (indexInList != -1)
                {
                    GroupAddressDALI aux = defaultGAList[indexInList];
                    aux.groupAddress = sndAddress;
                    defaultGAList[indexInList] = aux;
                }
                else
                {
                    // The first override for a key appends a new entry. GetInternalXMLNode writes
                    // it out on the next save.
                    GroupAddressDALI aux = new GroupAddressDALI();
                    aux.ecgIdx = unitIdx;
                    aux.portIdx = portIdx;
                    aux.groupIdx = groupIdx;
                    aux.signalIdx = signalIdx;
                    aux.groupAddress = sndAddress;
                    defaultGAList.Add(aux);
                }
            }
        }

        /// <summary>
        /// User overrides of default group addresses. They are saved under DefaultGA by
        /// GetInternalXMLNode and consulted by GetKNXAddressInOrder each time a row is created.
        /// </summary>
        List<GroupAddressDALI> defaultGAList;

        /// <summary>
        /// Builds the default group address for a signal from its ECG or group index and its signal
        /// constant. The port index does not enter the address. ECGs come first (unitIdx != -1),
        /// then groups (groupIdx != -1); anything else is a broadcast signal.
        /// </summary>
        string GetDefaultGAValue(int portIdx, int unitIdx, int groupIdx, int signalIdx)
        {
            // Receives the numeric address from ConvertStringToKNXAddress in each branch, and is
            // then formatted back to text at the end.
            ushort knxAux;
            // The 28 common ECG signals keep their own number as the third level. Example: ECG 2
            // with LED signal 85 gives 85 - 49 = 36 and the text 1/2/36. ECG 20 with signal 6
            // falls in the 16..23 band and gives 3/4/6.
            if (unitIdx != -1)
            {
                // The SIG_ constants are used here as plain numbers. Subtracting POWERON_LVL (11)
                // maps emergency signals 42..73 to sub-addresses 31..62. Subtracting
                // EMG_DURTEST_INTERVAL (49) maps LED signals 80..93 to 31..44. Both type-specific
                // ranges therefore start right after the 28 common signals 0..30.
                if ((signalIdx >= SIG_KNX_DALI_EMG_FAIL_STATUS) && (signalIdx <= SIG_KNX_DALI_EMG_STORE_EMG_LEVEL))
                    signalIdx -= SIG_KNX_DALI_POWERON_LVL;
                else if ((signalIdx >= SIG_KNX_DALI_LED_FAIL_STATUS) && (signalIdx <= SIG_KNX_DALI_LED_STORE_FASTFADETIME))
                    signalIdx -= SIG_KNX_DALI_EMG_DURTEST_INTERVAL;

                // Eight ECGs per main group, with the limits again written as signal constants: 8,
                // 16, 24, 32, 40, 48, 56, 64. Example: ECG 10, emergency signal 42 gives "2/2/31".
                // ECG 64 and above falls back to the raw address 1.
                if (unitIdx < 8) JalvirixKNX.ConvertStringToKNXAddress("1/" + (unitIdx) + "/" + signalIdx, out knxAux);
                else if (unitIdx < SIG_KNX_DALI_ARC_POWERONOFF) JalvirixKNX.ConvertStringToKNXAddress("2/" + (unitIdx - 8) + "/" + signalIdx, out knxAux);
                else if (unitIdx < SIG_KNX_DALI_DEL_GROUP) JalvirixKNX.ConvertStringToKNXAddress("3/" + (unitIdx - SIG_KNX_DALI_ARC_POWERONOFF) + "/" + signalIdx, out knxAux);
                else if (unitIdx < 32) JalvirixKNX.ConvertStringToKNXAddress("4/" + (unitIdx - SIG_KNX_DALI_DEL_GROUP) + "/" + signalIdx, out knxAux);
                else if (unitIdx < 40) JalvirixKNX.ConvertStringToKNXAddress("5/" + (unitIdx - 32) + "/" + signalIdx, out knxAux);
                else if (unitIdx < SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL) JalvirixKNX.ConvertStringToKNXAddress("6/" + (unitIdx - 40) + "/" + signalIdx, out knxAux);
                else if (unitIdx < SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL) JalvirixKNX.ConvertStringToKNXAddress("7/" + (unitIdx - SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL) + "/" + signalIdx, out knxAux);
                else if (unitIdx < SIG_KNX_DALI_EMG_START_DURATION_TEST) JalvirixKNX.ConvertStringToKNXAddress("8/" + (unitIdx - SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL) + "/" + signalIdx, out knxAux);
                else knxAux = 1;
            }
            else if (groupIdx != -1)
            {
                // Group signals start at 6400, so the sub-address runs 0..15. Groups 0..7 go to
                // main group 9 and groups 8..15 to main group 10. Example: group 9, SET_MINLVL
                // (6410) gives "10/1/10".
                signalIdx -= SIG_KNX_DALI_GROUP_ARCPOWER_LVL;

                // Example: group 3 with ARC_POWERONOFF (6401) gives 6401 - 6400 = 1 and the text
                // 9/3/1.
                if (groupIdx < 8)
                    JalvirixKNX.ConvertStringToKNXAddress("9/" + groupIdx + "/" + signalIdx, out knxAux);
                else
                    JalvirixKNX.ConvertStringToKNXAddress("10/" + (groupIdx - 8) + "/" + signalIdx, out knxAux);
            }
            else
            {
                // Broadcast signals start at 6800 and all share "11/0/x", so two ports would get
                // the same default broadcast addresses.
                signalIdx -= SIG_KNX_DALI_BDCAST_ARCPOWER_LVL;
                // Example: SET_MINLVL (6810) gives 6810 - 6800 = 10 and the text 11/0/10.
                JalvirixKNX.ConvertStringToKNXAddress("11/0/" + signalIdx, out knxAux);
            }
            // The address is formatted as three levels, and the extended-address flag of the KNX
            // side decides the format, so toggling that flag changes every default string.
            return JalvirixKNX.ConvertKNXAddressToString(knxAux, 3, mInternal.useExtendedAddresses);
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            // The DefaultGA overrides are not read here. They arrive through mInternal's
            // ParseDefaultGANode event, handled above.
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            // All DALI-side XML handling, ports and ECGs included, is delegated to ExternalDALI.
            mExternal.ParseProtocol(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // mInternal builds its element first. The DefaultGA element is then appended to the
            // node passed by reference, not to the element returned to the caller.
            var entityInfo = mInternal.GetXMLProtocol(node, xDoc);
            // The DefaultGA element is written only when overrides exist. Its attribute names must
            // stay the same as those read back in ParseDefaultGANode.
            if (defaultGAList.Count != 0)
            {
                // Created through xDoc so that the element belongs to the same document as node
                // and can be appended to it.
                var defaultGAsInfo = xDoc.CreateElement("DefaultGA");
                foreach (var row in defaultGAList)
                {
                    XmlElement unitItem = xDoc.CreateElement("DefaultGAElement");
                    unitItem.SetAttribute("ECGIdx", row.ecgIdx.ToString());
                    unitItem.SetAttribute("GroupIdx", row.groupIdx.ToString());
                    unitItem.SetAttribute("PortIdx", row.portIdx.ToString());
                    unitItem.SetAttribute("SignalIdx", row.signalIdx.ToString());
                    unitItem.SetAttribute("GA", row.groupAddress);
                    defaultGAsInfo.AppendChild(unitItem);
                }
                node.AppendChild(defaultGAsInfo);
            }
            return entityInfo;
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // Only the DALI half writes here. DefaultGA overrides are stored with the internal
            // node alone.
            var entityInfo = mExternal.GetXMLProtocol(node, xDoc);

            return entityInfo;
        }
        
        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Builds the lists sent to the device. Only rows that are both commEnabled and valid on
        /// the DALI side are kept. The KNX and DALI lists are filled in the same order, so index x
        /// in one matches index x in the other.
        /// </summary>
        public override void PreXBLActions()
        {
            //Fill knx object list and dali object list with devices enabled
            mInternal._enabledKnxObjects = new List<KNXComObject>();

            // Both enabled lists are recreated on each call, so repeated downloads start from
            // empty lists instead of adding to earlier ones.
            mExternal._enabledDlbjects = new List<DaliObject>();
            mExternal._enabledDLECG = new List<List<DaliECG>>();

            // The loop bound is the KNX list, and _dlObjects is indexed with the same x. Both
            // lists must therefore have the same length and order, or the wrong DALI object is
            // paired or the index runs out of range.
            for (int x = 0; x < mInternal._knxObjects.Count; x++ )
            {
                // Example: rows 0..4 with rows 1 and 3 disabled give enabled lists holding rows 0,
                // 2 and 4, with temporary externalIDs 0, 1 and 2 on both sides.
                if (mInternal._knxObjects[x].commEnabled && mExternal.IsValidDevice(mExternal._dlObjects[x]))
                {
                    var auxObject = mInternal._knxObjects[x];
                    // externalID temporarily holds the position in the enabled lists. The last
                    // loop of this method reads it back to find the paired DALI object and then
                    // overwrites it.
                    auxObject.externalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(auxObject);

                    var auxDaliObject = mExternal._dlObjects[x];
                    auxDaliObject.externalID = (short)mExternal._enabledDlbjects.Count;
                    mExternal._enabledDlbjects.Add(auxDaliObject);
                }
            }

            // Must run after the enabled lists are built and before externalID is overwritten,
            // because conversions are attached to the enabled copies.
            CreateConversionsTable();

            //Create ECG enabled list here
            for (int j = 0; j < mExternal._portsList.Count; j++)
            {
                // Built for each port. An ECG's position in this list becomes the ecgIndex of its
                // enabled DALI objects.
                var auxECGList = new List<DaliECG>();

                for (var k = 0; k < mExternal._portsList[j].ecgList.Count; ++k)
                {
                    DaliECG ecg = mExternal._portsList[j].ecgList[k];

                    // ECGs that are disabled or have no short address (addr -1) are left out.
                    // ecgIndex on each enabled DALI object is renumbered to the ECG's position in
                    // this compacted per-port list, so the device sees gapless ECG indices.
                    if (ecg.enabled && ecg.addr != -1)
                    {
                        for (int l = 0; l < mExternal._enabledDlbjects.Count; ++l)
                        {
                            // The port is compared by its index field, not by list position j.
                            if (mExternal._enabledDlbjects[l].ecgIndex == ecg.idx && mExternal._enabledDlbjects[l].portIndex == mExternal._portsList[j].index)
                            {
                                var auxDLObj = mExternal._enabledDlbjects[l];
                                // Example: ECGs idx 0 (enabled, addr 5), 1 (disabled) and 2
                                // (enabled, addr 7) give a two-entry list, and the objects of ECG
                                // 2 get ecgIndex 1. Renumbering in place relies on idx growing
                                // along ecgList. The new value never exceeds the current idx, so a
                                // later, larger idx cannot match an object already renumbered.
                                auxDLObj.ecgIndex = auxECGList.Count;
                                mExternal._enabledDlbjects[l] = auxDLObj;
                            }
                        }
                        auxECGList.Add(ecg);
                    }
                }
                // One entry is added per port even when the port has no enabled ECG, so
                // _enabledDLECG stays indexed by port position.
                mExternal._enabledDLECG.Add(auxECGList);
            }

            //Change external ID from knx object so that it contains ECGID, COLUMNID and CHANNELID
            //Doesn't have to check IsValidDevice or commEnabled because if external ID is correcly generated, then device is valid
            for (int x = 0; x < mInternal._enabledKnxObjects.Count; x++)
            {                
                var obj = mInternal._enabledKnxObjects[x];
                // obj.externalID still holds the position set in the first loop. That position
                // pairs this KNX object with its DALI object in _enabledDlbjects.
                var daliObj = mExternal._enabledDlbjects[obj.externalID];
                // The final externalID packs the DALI object and the port's channel into one ID
                // through ConstructDaliExternalID. ParseChangeOfValue and CreateAskValueLine
                // depend on that same encoding.
                obj.externalID = JalvirixDALI.ConstructDaliExternalID(daliObj, mExternal._portsList[daliObj.portIndex].channelID);
                // Written back so that the download carries the packed ID rather than the
                // temporary position.
                mInternal._enabledKnxObjects[x] = obj;
            }
        }

        /// <summary>
        /// Conversion ID 255 means the object has no filter or operation. Otherwise it is the ID
        /// returned by CreateConversionList, which builds activeConversions. The value is stored as
        /// a short.
        /// </summary>
        void CreateConversionsTable()
        {
            // Rebuilt from scratch on each download. Conversion IDs are found against this fresh
            // list, and no entry from an earlier run carries over.
            activeConversions = new List<Conversion>();
            // This assigns the same List instance, so later changes to mRemappings also show
            // through activeMappings.
            activeMappings = mRemappings;

            //Create conversion list from knx objects
            for (int x = 0; x < mInternal._enabledKnxObjects.Count; x++)
            {
                int conversionID = 255;
                // An object with neither filters nor operations keeps the ID 255.
                if(mInternal._enabledKnxObjects[x].filterIDs.Count > 0 || mInternal._enabledKnxObjects[x].operationIDs.Count > 0)
                {
                    // KNX objects are handled first, then DALI objects, and both calls pass the
                    // same activeConversions list with the same filter and operation pools.
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[x].filterIDs, mInternal._enabledKnxObjects[x].operationIDs, mFilters, mOperations, activeConversions);
                }

                var aux = mInternal._enabledKnxObjects[x];
                // 255 and other small IDs fit in the short field without loss.
                aux.conversionID = (short)conversionID;
                mInternal._enabledKnxObjects[x] = aux;
            }

            //Create conversion list from dali objects
            for (int x = 0; x < mExternal._enabledDlbjects.Count; ++x)
            {
                int conversionID = 255;
                if (mExternal._enabledDlbjects[x].filterIDs.Count > 0 || mExternal._enabledDlbjects[x].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledDlbjects[x].filterIDs, mExternal._enabledDlbjects[x].operationIDs, mFilters, mOperations, activeConversions);
                }

                var aux = mExternal._enabledDlbjects[x];
                aux.conversionID = (short)conversionID;
                mExternal._enabledDlbjects[x] = aux;
            }
        }

        /// <summary>
        /// Nothing is done after a download for this project type.
        /// </summary>
        public override void PostXBLActions()
        {
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            // Returns success without reading the XBL elements, so no project value is changed
            // from them.
            return true;
        }

        /// <summary>
        /// Only applies when licenseType is 0. License 64 allows one port and 128 allows two. Any
        /// other value keeps the current port limit, and all other limits are set to 10000 with 64
        /// ECGs. A non-numeric license throws a FormatException.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            if(licenseType == 0)
            {
                // A null license converts to 0 and takes the last branch.
                var receivedLicense = Convert.ToInt32(appLicense);
                if (receivedLicense == 64)
                {
                    // The three branches set identical object, group address, association and ECG
                    // limits. Only maxPorts differs.
                    mInternal.maxObjects = 10000;
                    mInternal.maxGAddress = 10000;
                    mInternal.maxAssociations = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = 64;
                    mExternal.maxPorts = 1;
                }
                else if (receivedLicense == 128)
                {
                    mInternal.maxObjects = 10000;
                    mInternal.maxGAddress = 10000;
                    mInternal.maxAssociations = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = 64;
                    mExternal.maxPorts = 2;
                }
                else
                {
                    // Example: a license of 32 leaves maxPorts at whatever it was, so the project
                    // keeps its existing port limit.
                    mInternal.maxObjects = 10000;
                    mInternal.maxGAddress = 10000;
                    mInternal.maxAssociations = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = 64;
                }
            }
        }

        /// <summary>
        /// Manual choices 1..3 cap the objects at 100, 500 or 3000. Any other choice clears the cap
        /// (-1) and, when a device license is known, re-applies it.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Index 0, negative values and values above 3 all take the default branch.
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
                default:
                    // -1 is the uncapped value. GetMaxSignals reports it as it stands.
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    // Example: choice 0 with license 128 first sets -1, then UpdateProjectLicense
                    // raises both caps to 10000 while licenseType is 0. With a null license the
                    // caps stay at -1.
                    if(deviceLicense != null)
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        public override int GetActiveSignals()
        {
            // Counts every commEnabled KNX row without the DALI validity test that PreXBLActions
            // applies, so the count can exceed the number of rows actually downloaded.
            int activeSignals = 0;
            foreach (KNXComObject x in mInternal._knxObjects)
            {
                if (x.commEnabled)
                    activeSignals++;
            }
            return activeSignals;
        }

        public override int GetMaxSignals()
        {
            // Reports the KNX object limit only. It can be -1 after SetManualLicense's default
            // branch.
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Same license values as UpdateProjectLicense. This only produces a label.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            string comment;
            // Null converts to 0 and yields "-". Non-numeric text throws FormatException.
            var valueInt = Convert.ToInt32(appLicense);
            if (valueInt == 64)
            {
                comment = "Channel B";
            }
            else if (valueInt == 128)
            {
                comment = "Channel A + Channel B";
            }
            else
            {
                comment = "-";
            }

            return comment;
        }

        void UpdateSignals(object sender, EventArgs e)
        {
            // The sender is replaced by an empty string, so host handlers do not receive
            // mInternal.
            UpdateSignalsGridView.Invoke("", e);
        }

        void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModification. Any other type throws InvalidCastException
            // before the host is notified.
            CellModification edit = (CellModification)sender;
            UpdateThisSignalGridView.Invoke(edit, e);
        }

        void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Relays a save-needed notice with an empty sender, like the other relays.
            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Cell 0 holds the 1-based config ID. Status rows show R only, command rows W only, and
        /// signal 1 always shows W.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Example: cell 0 holding 5 gives configID 4 and reads _dlObjects[4]. A non-numeric
            // cell throws FormatException.
            int configID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            var currentObject = mExternal._dlObjects[configID];
            // Signal 1 only gets W forced. Its other flag cells stay as PopulateRow set them.
            if (currentObject.signalIndex == 1)
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                // The two-space string is the blank flag value, the same text GetButtonValue
                // returns by default.
                if (!currentObject.isStatus)
                {
                    dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                    dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
                }
                else
                {
                    dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                    dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                    dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                    dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
                }
            }
            // These columns are locked on every row, whatever its type, so description, DPT and
            // priority come only from the row generator.
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_PRIORITY].ReadOnly = true;

            //Dali properties
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            // DALI columns sit after the KNX ones, so their cell index is the KNX column count
            // plus the DALI column number.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ECG].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TRIGPOLL].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Any exception while filling rows shows a message and returns an empty list rather than a
        /// partial grid.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            try
            {
                // Bounded by objectsCount, not by the list length. Every path that adds or deletes
                // rows must refresh objectsCount, or rows are skipped or indexing runs past the
                // end.
                for (var i = 0; i < mInternal.objectsCount; i++)
                {
                    var row = new DataGridViewRow();

                    // KNX cells are added before DALI cells. That order sets the offset of
                    // mInternal.columnsCount used by ValidateCell, ColumnAllowMultiChange and
                    // CheckThisRowSpecific.
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);

                    if (ConversionsEnabled())
                        PopulateExtraParameters(ref row, i);
                    
                    // Colour precedence is general, then virtual, then the default colour when
                    // cell 1 converts to true. Cells matching none keep their inherited style.
                    foreach (DataGridViewCell viewCell in row.Cells)
                    {
                        if (mInternal._knxObjects[i].isGeneral)
                        {
                            viewCell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._knxObjects[i].isVirtual)
                        {
                            viewCell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value))
                        {
                            // Convert.ToBoolean reads a null cell value as false, so such a row
                            // keeps its inherited style.
                            viewCell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                    }
                    rows.Add(row);

                    // Called after the row is added. DataGridViewRow is a reference type, so the
                    // cell changes apply to the listed row and the return value can be ignored.
                    CheckThisRowSpecific(row, i);
                }
            }
            catch (Exception e)
            {
                // Application.OpenForms[0] needs at least one open form, since the box is shown
                // over it.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + e.Message, "",
                     MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The partial list is discarded, so the caller receives either every row or none.
                rows.Clear();
            }
            return rows;
        }

        void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //Add edit button to each sr object
            DataGridViewTextButtonCell convButton = new DataGridViewTextButtonCell();
            convButton = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The handler walks two parents up from the clicked control to reach the grid
                    // and reads its first selected cell. The row comes from that cell's config ID,
                    // not from i, so it still finds the right objects after the grid is sorted.
                    DataGridViewCell activeCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    int index = Convert.ToInt32(activeCell.OwningRow.Cells[0].Value) - 1;

                    var internalObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[index]);
                    var externalObject = JalvirixConversion.GetConversionObject(mExternal._dlObjects[index]);

                    // The dialog edits conversion copies of both objects. using disposes it once
                    // the choice has been read.
                    using (frmSelectConversion dialog = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, INTERNAL_PROTOCOLS.KNX, EXTERNAL_PROTOCOLS.DALI))
                    {
                        dialog.ShowDialog();
                        // A cancelled dialog leaves both objects, the button text and the save
                        // state unchanged.
                        if (dialog.saveResults)
                        {
                            mInternal._knxObjects[index] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[index], dialog.InternalObject);
                            mExternal._dlObjects[index] = JalvirixConversion.ReplaceConversions(mExternal._dlObjects[index], dialog.ExternalObject);
                            // The label becomes Enabled when either side has at least one filter
                            // or operation after the edit.
                            if (dialog.InternalObject.filterIDs.Count > 0 || dialog.InternalObject.operationIDs.Count > 0)
                                e.Text = "Enabled";
                            else if (dialog.ExternalObject.filterIDs.Count > 0 || dialog.ExternalObject.operationIDs.Count > 0)
                                e.Text = "Enabled";
                            else
                                e.Text = "-";

                        // The save notice is raised only after a saved edit, and it is passed the
                        // button event args.
                        UpdateNeedSave.Invoke("", e);
                        }
                    }
                    // Marked handled whether the dialog was saved or cancelled, so the grid does
                    // no further processing of the click.
                    e.Handled = true;
                }
            };

            // The initial text follows the same either-side rule as the click handler.
            if (mInternal._knxObjects[i].filterIDs.Count > 0 || mInternal._knxObjects[i].operationIDs.Count > 0)
                convButton.Value = "Enabled";
            else if (mExternal._dlObjects[i].filterIDs.Count > 0 || mExternal._dlObjects[i].operationIDs.Count > 0)
                convButton.Value = "Enabled";
            else
                convButton.Value = "-";

            row.Cells.Add(convButton);

            // Virtual rows get a read-only button, so their conversions cannot be edited from the
            // grid.
            if (mInternal._knxObjects[i].isVirtual)
            {
                convButton.ReadOnly = true;
            }
        }

        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            // Splits one grid row into a KNX-only row and a DALI-only row, so each half can save
            // its own columns by zero-based position.
            DataGridViewRow auxOldRow = new DataGridViewRow();
            // Cell 0 holds the 1-based config ID, so the object index is one less.
            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (var j = 0; j < columnsInternal; j++)
            {
                // A cell can belong to only one row, so each is cloned, and its Value is set
                // explicitly on the clone.
                var cellInit = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cellInit.Value = oldDataRow.Cells[j].Value;
                auxOldRow.Cells.Add(cellInit);
            }
            mInternal.SaveThisRow(auxOldRow, index);
            auxOldRow = new DataGridViewRow();
            // External cells start at columnsInternal and are numbered from 0 again in the new
            // row, as ExternalDALI expects.
            for (int j = columnsInternal; j < columnsInternal + columnsExternal; j++)
            {
                var cellInit = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cellInit.Value = oldDataRow.Cells[j].Value;
                auxOldRow.Cells.Add(cellInit);
            }
            mExternal.SaveThisRow(auxOldRow, index);
        }
        
        /// <summary>
        /// After removal, configID and externalID are renumbered to the list position on both
        /// sides, so the two lists stay aligned by index. Callers delete in descending configID
        /// order so the IDs still to delete are not shifted.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Removing at the same index on both sides keeps row n paired.
            mInternal._knxObjects.RemoveAt(index);
            mExternal._dlObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            // Example: deleting index 2 from five rows renumbers the old rows 3 and 4 to configID
            // 2 and 3. Each call renumbers the whole list, so deleting k rows takes k full passes.
            for (int j = 0; j < mInternal._knxObjects.Count; j++)
            {
                var aux = mInternal._knxObjects[j];
                aux.configID = (short)j;
                // externalID is reset to the position too. PreXBLActions replaces it with the
                // packed ID on the next download.
                aux.externalID = (short)j;
                mInternal._knxObjects[j] = aux;
            }
            for (int j = 0; j < mExternal._dlObjects.Count; j++)
            {
                var aux = mExternal._dlObjects[j];
                aux.configID = j;
                aux.externalID = (short)j;
                mExternal._dlObjects[j] = aux;
            }
        }
        
        public override bool IsRemovableRow(int index)
        {
            // No row can be deleted by the user. Rows appear and disappear only through the ECG,
            // group and broadcast handlers below.
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            // Reads the KNX half only. The DALI object at the same index is not consulted.
            if (mInternal._knxObjects[index].isVirtual)
                return true;
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._knxObjects[index].isGeneral)
                return true;
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows whose DALI object is not an enabled device are drawn in the disabled colour, so
            // they stay visible but greyed.
            if (mExternal.IsEnabledDevice(mExternal._dlObjects[objectIndex]))
                return Color.Black;
            else
                return JalvirixColors.FORE_CELL_DISABLED;
        }

        /// <summary>
        /// Swaps a row with its neighbour on both sides while keeping configID equal to list
        /// position. Moving down from the last row or up from row 0 is out of range and throws.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            // Copies of the row and its neighbour are edited and then written back at swapped
            // positions in both lists.
            var tmpKNX = mInternal._knxObjects[index];
            var tmpDL = mExternal._dlObjects[index];

            KNXComObject tmpKNXInc; //KNX object in position index + 1
            DaliObject tmpDLInc; //DALI object in position index + 1

            if (moveDown)
            {
                tmpKNXInc = mInternal._knxObjects[index + 1];
                // configID and position are assumed equal before the swap. Example: moving row 3
                // down gives it configID 4 at position 4, and the old row 4 becomes configID 3 at
                // position 3. externalID follows configID on both sides.
                tmpKNX.configID = (short)(tmpKNX.configID + 1);
                tmpKNX.externalID = tmpKNX.configID;
                tmpKNXInc.configID = (short)(tmpKNXInc.configID - 1);
                tmpKNXInc.externalID = tmpKNXInc.configID;

                tmpDLInc = mExternal._dlObjects[index + 1];
                tmpDL.configID = tmpDL.configID + 1;
                tmpDL.externalID = (short)tmpDL.configID;
                tmpDLInc.configID = tmpDLInc.configID - 1;
                tmpDLInc.externalID = (short)tmpDLInc.configID;

                mInternal._knxObjects[index] = tmpKNXInc;
                mInternal._knxObjects[index + 1] = tmpKNX;

                mExternal._dlObjects[index] = tmpDLInc;
                mExternal._dlObjects[index + 1] = tmpDL;
            }
            else
            {
                // Moving up mirrors the downward case using index - 1.
                var tmpKNXDec = mInternal._knxObjects[index - 1];
                tmpKNX.configID = (short)(tmpKNX.configID - 1);
                tmpKNX.externalID = tmpKNX.configID;
                tmpKNXDec.configID = (short)(tmpKNXDec.configID + 1);
                tmpKNXDec.externalID = tmpKNXDec.configID;

                var tmpDLDec = mExternal._dlObjects[index - 1];
                tmpDL.configID = tmpDL.configID - 1;
                tmpDL.externalID = (short)tmpDL.configID;
                tmpDLDec.configID = tmpDLDec.configID + 1;
                tmpDLDec.externalID = (short)tmpDLDec.configID;

                mInternal._knxObjects[index] = tmpKNXDec;
                mInternal._knxObjects[index - 1] = tmpKNX;

                mExternal._dlObjects[index] = tmpDLDec;
                mExternal._dlObjects[index - 1] = tmpDL;
            }            
        }

        /// <summary>
        /// Returns "0" when the project is valid, otherwise an error text. CheckDaliParams and
        /// CheckLicense always pass, so only the object checks can fail.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            //Only DALI ECG number
            if (!CheckDaliParams())
            {
                // Returned as plain text, not through the resource strings the other messages use.
                return "Max ECG number reached!";
            }

            var resObjectsVz = CheckLicense();
            if (resObjectsVz == ERROR_MAXOBJECTS)
            {
                // Each message is the resource text followed by the relevant limit, for example
                // the object message followed by 10000.
                return Properties.Resources.error_maxObjects + mInternal.maxObjects;
            }
            if (resObjectsVz == ERROR_MAXGA)
            {
                return Properties.Resources.error_maxGA + mInternal.maxGAddress;
            }
            if (resObjectsVz == ERROR_MAXASSOCIATIONS)
            {
                return Properties.Resources.error_maxAssociations + mInternal.maxAssociations;
            }

            // firstError is set by CheckProjectObjects. -1 means no error, and in that case "0" is
            // returned whatever text came back.
            resObjectsVz = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                return "0";
            }
            // Returns the message of the first enabled object that failed, as reported by
            // CheckObjects.
            return resObjectsVz;
        }
        
        /// <summary>
        /// Removes conversion references that point past the end of the current filter and
        /// operation lists, on both halves, for example after InitializeConversions has shrunk
        /// them.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            //Remove filters and operations over internal or external objects if id is invalid
            for (var i = 0; i < mInternal._knxObjects.Count; ++i)
            {
                var tmp = mInternal._knxObjects[i];
                // Walking backwards lets RemoveAt run without skipping the entry after a removed
                // one. Example: with three filters, the IDs 0, 4 and 2 become 0 and 2.
                for(int j = tmp.filterIDs.Count; j > 0; j--)
                {
                    if(tmp.filterIDs[j - 1].id > (mFilters.Count - 1))
                    {
                        tmp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tmp.operationIDs.Count; j > 0; j--)
                {
                    if (tmp.operationIDs[j - 1].id > (mOperations.Count - 1))
                    {
                        tmp.operationIDs.RemoveAt(j - 1);
                    }
                }
                // The edited copy is written back to the list.
                mInternal._knxObjects[i] = tmp;
            }
            // The same pruning is applied to the DALI objects.
            for (var i = 0; i < mExternal._dlObjects.Count; ++i)
            {
                var tmp = mExternal._dlObjects[i];
                for (int j = tmp.filterIDs.Count; j > 0; j--)
                {
                    if (tmp.filterIDs[j - 1].id > (mFilters.Count - 1))
                    {
                        tmp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tmp.operationIDs.Count; j > 0; j--)
                {
                    if (tmp.operationIDs[j - 1].id > (mOperations.Count - 1))
                    {
                        tmp.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._dlObjects[i] = tmp;
            }
        }

        public override Form LoadInternalForm()
        {
            // The base class's form must be a frmInternalKNX, or the cast throws.
            var internalForm = (frmInternalKNX)GetInternalForm();
            // Edits to the physical address box or the extended-address box flow back through
            // UpdateInfoInternal.
            internalForm.UpdateInfo += UpdateInfoInternal;
            // TopLevel is set false so the form can be docked inside another control. A top-level
            // form cannot be added as a child control.
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;
            return internalForm;
        }

        public override Form LoadExternalForm()
        {
            var externalForm = (frmExternalDALI)GetExternalForm();
            // Every ECG, group and port action on the DALI form is routed to the handlers below.
            // They rebuild signal rows and raise the grid and save events.
            externalForm.ModifyECG += ModifyDevice;
            externalForm.ModifyPort += ModifyPort;
            externalForm.CreateECG += CreateECG;
            externalForm.EnableECG += EnableDevice;
            externalForm.RemoveECG += RemoveECG;
            externalForm.EnableGroup += EnableGroup;
            externalForm.ModifyECGUpdate += ModifyDeviceUpdate;
            externalForm.InitializePorts += InitializePorts;
            externalForm.InitializeSinglePort += InitializeSinglePort;
            externalForm.StopUpdate += StopUpdate;
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;

            return externalForm;
        }

        bool CheckDaliParams()
        {
            //No max ECG X port is enforced, only max ECG over all 2 ports
            return true;
        }

        /// <summary>
        /// Stops at the first enabled object that fails and returns its message.
        /// </summary>
        string CheckObjects(ref int firstError)
        {
            // Only rows with communication enabled are checked. The filter builds a new list, so
            // the rows are only read here.
            var enabledKnxObjects = mInternal._knxObjects.Where(x => x.commEnabled).ToList();
            for (var i = 0; i < enabledKnxObjects.Count; i++)
            {
                // firstError is handed on so that CheckProjectObjects can record which object
                // failed.
                var res = mInternal.CheckProjectObjects(enabledKnxObjects[i], ref firstError);
                if (res != "0")
                {
                    return res;
                }
            }

            return "0";
        }

        String CheckLicense()
        {
            // The text matches none of the three error codes, so CheckProject passes this stage.
            return "OK";
        }

        /// <summary>
        /// A line starting with "0" is a KNX change of value in the form "&lt;prefix&gt;:&lt;4 hex
        /// object index&gt;&lt;4 hex address&gt;=&lt;value&gt;;...". Any other line is handed to
        /// the DALI parser. On any failure, id and value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // Every failure path lands in the catch and reports -1. That includes bad hex, a
            // missing separator and an index past the enabled list.
            try
            {
                //Check if received line is KNX or DALI
                if (line.StartsWith("0"))
                {
                    //WORKAROUND FOR NOT RECEIVING PROPERLY FORMATED COV
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    // Trailing line ends are trimmed in two passes, so a "\r\n" ending is removed.
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }

                    // Example: 0KX:00030A01=42.5; splits into 0KX:00030A01 and 42.5;. The object
                    // part gives 0003, so index 3 becomes enabled position 2, id becomes that
                    // row's configID, and value becomes 42.5. A line without '=' throws when the
                    // value part is read.
                    string[] splittedLineSimple = line.Split(new char[] { '=' });

                    // A line without ':' has no tst[1] and throws IndexOutOfRangeException.
                    string[] tst = splittedLineSimple[0].Split(new char[] { ':' });

                    // The part after ':' must be at least eight characters long, since two
                    // four-character slices are taken from it.
                    string appIndex_str = tst[1].Substring(0, 4);

                    // Parsed as hexadecimal, so 000A means object 10.
                    int knxExtID = Int32.Parse(appIndex_str, System.Globalization.NumberStyles.HexNumber);
                    // The address part is parsed only so that malformed hex throws into the catch.
                    // Its value is not used.
                    Int32.Parse(tst[1].Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
                    // The device's object index is 1-based, while _enabledKnxObjects is 0-based.
                    // CreateAskValueLine adds the same 1 when sending.
                    knxExtID--;

                    //Get KNX indexarray
                    id = mInternal._enabledKnxObjects[knxExtID].configID;

                    // An "f" or empty value reads as 255.
                    if (splittedLineSimple[1] == "f" || splittedLineSimple[1] == "")
                    {
                        value = 255;
                    }
                    else
                    {
                        // Any text after the first ';' is ignored.
                        string[] chars = splittedLineSimple[1].Split(new char[] { ';' });
                        string v2 = chars[0];
                        // "inf" returns without touching id's meaning or value. id has already
                        // been set, and value keeps whatever the caller passed in.
                        if (v2 == "inf")
                        {
                            return;
                        }
                        // The invariant culture is used so that a '.' decimal separator parses the
                        // same on every Windows locale.
                        value = float.Parse(v2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    // DALI lines are matched using the enabled DALI objects and the ports that
                    // PreXBLActions builds.
                    if (!JalvirixDALI.ParseCOV(line, ref id, ref value, mExternal._enabledDlbjects, mExternal._portsList))
                    {
                        // A false result from ParseCOV is treated the same as an exception.
                        id = -1;
                        value = -1;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown. The caller sees only the -1 values.
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Returns a "0KX:" line for the DPT column (1) and a "1DL:" line for any other column. An
        /// empty string means nothing to send. A DALI build failure yields a placeholder all-F
        /// target instead of an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectIndex, string priority = "16")
        {
            //Local
            string strVal = "";     //returned value

            // Only the DALI branch has its own catch. KNX failures fall to the outer catch and
            // give an empty string.
            try
            {
                //Create string with KNX telegram
                if (columnIndex == 1) //DPT column, KNX line            
                {
                    // rowIndex goes to the KNX builder, while objectIndex picks the object from
                    // the full list, not from the enabled list.
                    strVal = JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[objectIndex], rowIndex, value);  //Create KNX telegram
                    if(strVal == "")
                    {
                        return "";
                    }
                    // The 0KX: prefix starts with the same '0' that ParseChangeOfValue uses to
                    // recognise KNX lines.
                    strVal = "0KX:" + JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[objectIndex], rowIndex, value);  //Create KNX telegram
                }
                else //Value column, Dali Line
                { 
                    try
                    {
                        // The object goes through GetSortedObject before its port's channel is
                        // looked up. portIndex is used as a position in _portsList.
                        var daliObject = mExternal.GetSortedObject(mExternal._dlObjects[objectIndex]);
                        if(JalvirixDALI.CreateSignalViewerLineNoPrefix(daliObject, mExternal._portsList[daliObject.portIndex].channelID, value) == "")
                        {
                            return "";
                        }
                        // The 1DL: prefix marks a DALI telegram. An empty builder result returns
                        // before the prefix is added.
                        strVal = "1DL:" + JalvirixDALI.CreateSignalViewerLineNoPrefix(daliObject, mExternal._portsList[daliObject.portIndex].channelID, value); //Create DALI telegram                 
                    }
                    catch (Exception e)
                    {
                        JalvirixLog.WriteError(e);
                        strVal = "1DL:FFFFFFFF=0;";
                    }
                }

                return strVal;
            }
            catch (Exception e)
            {
                // Logs the failure with a fixed prefix.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message, 0);
                return "";
            }
        }

        public override String CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string strVal;   //returned value

                // Column 1 reads the KNX object. Any other column reads the DALI object.
                if (columnIndex == 1)
                {
                    // The index is sent 1-based as 4 hex digits, followed by the 4-hex-digit
                    // sending address and "?". Example: real index 0, address 0x0A01 gives
                    // "0KX:00010A01?".
                    string appIndex_str = (xblRealIndex + 1).ToString("X");
                    // PadLeft does not truncate. Example: real index 65535 gives 65536, sent as
                    // 10000 with five digits.
                    appIndex_str = appIndex_str.PadLeft(4, '0');
                    // The address comes from objectIndex in the full list, while the sent index
                    // comes from xblRealIndex in the downloaded list. The two differ whenever
                    // earlier rows are disabled.
                    var objectConfg = mInternal._knxObjects[objectIndex];
                    string knxAD_str = objectConfg.sendingAddress.address.ToString("X");
                    knxAD_str = knxAD_str.PadLeft(4, '0');
                    strVal = "0KX:" + appIndex_str + knxAD_str + "?";
                }
                else
                {
                    // The inner try catches a DALI failure, so a DALI read returns the placeholder
                    // line rather than the outer empty string.
                    try
                    {
                        var daliObject = mExternal.GetSortedObject(mExternal._dlObjects[objectIndex]);
                        // Same ID encoding that PreXBLActions stores in externalID for the
                        // download. Example: an ID of 0x1234 is sent as 1DL:00001234?.
                        var externalId = JalvirixDALI.ConstructDaliExternalID(daliObject,
                            mExternal._portsList[daliObject.portIndex].channelID).ToString("X");
                        // The DALI ID is padded to 8 hex digits, the same width as the all-F
                        // fallback below.
                        externalId = externalId.PadLeft(8, '0');
                        strVal = "1DL:" + externalId + "?";
                    }
                    catch (Exception e)
                    {
                        JalvirixLog.WriteError(e);
                        // Fallback used when the DALI object or its port cannot be resolved.
                        strVal = "1DL:FFFFFFFF?;";
                    }
                }
                return strVal;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                // Any other failure returns an empty string.
                return "";
            }
        }

        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // Only a KNX read is built here. The error path returns two empty strings.
                string[] strVal = new String[1];
                
                // Same format as the KNX branch of CreateAskValueLine. Example: xblRealIndex 4 and
                // address 0x1203 give 0KX:00051203?.
                string appIndex_str = (xblRealIndex + 1).ToString("X").PadLeft(4, '0');
                string knxAD_str = "";
                // id indexes the full KNX list, not the enabled one.
                var objectConfg = mInternal._knxObjects[id];
                knxAD_str = objectConfg.sendingAddress.address.ToString("X").PadLeft(4, '0');
                strVal[0] = "0KX:" + appIndex_str + knxAD_str + "?";

                // A one-element array is returned on success.
                return strVal;
            }
            catch (Exception e)
            {
                string[] strErr = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return strErr;
            }
        }
        
        void UpdateInfoInternal (object sender, EventArgs e)
        {
            Control auxControl = (Control)sender;
            bool changed = false;
            // Dispatches on the control's Name. Any other name changes nothing and raises no save
            // notice.
            switch (auxControl.Name)
            {
                case "tb_physicalAddress":
                    // The text is converted to a number before the comparison, so only a different
                    // address marks the project as changed.
                    int phyAddressInt = JalvirixKNX.ConvertStringToPhysicalKNXAddress(auxControl.Text);
                    if (mInternal.physicalAddress != phyAddressInt)
                        changed = true;
                    mInternal.physicalAddress = phyAddressInt;
                    break;
                case "cb_useExtAddresses":
                    // The cast goes through object so the control can be treated as a CheckBox.
                    CheckBox extendedEnabled = (CheckBox)(object)auxControl;
                    if (mInternal.useExtendedAddresses != extendedEnabled.Checked)
                        changed = true;
                    // GetDefaultGAValue reads this flag, so default addresses computed afterwards
                    // use the new notation.
                    mInternal.useExtendedAddresses = extendedEnabled.Checked;
                    break;
            }
            // At most one save notice is raised per event.
            if(changed)
                UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// External visible columns are offset by the internal column count.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> selectedIndexes = new List<int>();
            var totalColumns = 0;
            // totalColumns is passed by value. KNX columns are collected with offset 0 and DALI
            // columns with offset mInternal.columnsCount.
            mInternal.GetVisibleColumns(selectedIndexes, totalColumns);
            totalColumns += mInternal.columnsCount;
            mExternal.GetVisibleColumns(selectedIndexes, totalColumns);
            return selectedIndexes;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            var specificColumnsList = new List<DataGridViewColumn>();

            DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();
            if (!ConversionsEnabled())
                return specificColumnsList;

            DataGridViewTextButtonColumn colName = new DataGridViewTextButtonColumn();
            colName.Name = QuameTix.Properties.Resources.column_conversions;
            colName.ReadOnly = false;
            colName.Width = 80;
            colName.SortMode = DataGridViewColumnSortMode.Automatic;
            colName.Visible = false;
            colName.CellTemplate = cellTemplate;
            colName.ToolTipText = QuameTix.Properties.Resources.column_conversionTooltip;
            specificColumnsList.Add(colName);

            return specificColumnsList;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            // The form must be a frmInternalKNX. Values flow from mInternal into the controls, the
            // reverse of UpdateInfoInternal, which compares with stored values and so stays quiet
            // if these round-trip unchanged.
            frmInternalKNX frmInternalKNX = (frmInternalKNX)_form;
            frmInternalKNX.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(this.mInternal.physicalAddress);
            frmInternalKNX.cb_useExtAddresses.Checked = this.mInternal.useExtendedAddresses;
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalDALI frmExternalDALI = (frmExternalDALI)_form;
            // Passes _mComm, which stays null until InitializeComms has run.
            mExternal.LoadFormOptions(frmExternalDALI, this._mComm);
        }

        public override string GetButtonValue(object value, int columnIndex)
        {
            // Two spaces is the blank flag value, and columns outside the KNX range return it as
            // it stands.
            string res = "  ";
            string strValue = (string)value;
            if (columnIndex < mInternal.columnsCount)
            {
                res = mInternal.GetNextFlagValue(strValue, columnIndex);
            }

            return res;
        }

        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalDALI frmExternalDALI = (frmExternalDALI)_form;
            // The comm object is stored before the form receives it, so LoadExternalConfigOptions
            // can pass it again later.
            _mComm = commObject;
            frmExternalDALI.InitializeComms(_mComm);
            // The form receives the current ECG limit, port count and port limit. Limits from a
            // later license update reach it only through another call.
            frmExternalDALI.InitializeLicense(mExternal.maxECG, mExternal._portsCount, mExternal.maxPorts);
        }

        #region GetRulesInformation
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }
        #endregion

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // cb_autoBacName and b_autoEnumBacInstance are hidden for this project type.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            // Enumeration requests from the signals tab arrive in AutoEnumKNX.
            control.AutoEnumKNX += AutoEnumKNX;
            return control;
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            // sender must be a KNXAutoEnumStruct and Args[0] the grid's selected cells, or the
            // casts throw.
            KNXAutoEnumStruct enumStruct = (KNXAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // A false result leaves the save state untouched.
            bool result = mInternal.AutoEnumGroupAddresses(enumStruct.startAddress, enumStruct.increment, enumStruct.level, selectedCells, mInternal.columnsCount); //Columns count will be the offset in the selected cell to find the column where we must start enumerate adresses
            if (result) UpdateNeedSave.Invoke(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct enumStruct = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // Marks the project as changed. The casts above throw if sender or Args[0] have other
            // types.
            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// The device's license divided by 64 gives its port count: 64 gives 1 and 128 gives 2. A
        /// result of 0 matches any project. Any exception, including a device not found by IP,
        /// counts as a match.
        /// </summary>
        public override bool CheckDeviceMatches(List<DiscoveredDevice> devices, ConnMode connMode, string connectDevice)
        {
            try
            {
                // Over IP the device is looked up by address. In any other mode the first listed
                // device is used.
                if (connMode == ConnMode.IP)
                {
                    // Example: license 128 divided by 64 gives 2 ports, and a project with one
                    // port then fails the test.
                    var portsCont = Convert.ToInt32(devices.Find(x => x.ip == connectDevice).appLicense);
                    portsCont /= 64;
                    if (devices.Find(x => x.ip == connectDevice).appName != "IBOX-KNX-DALI" || (portsCont != mExternal._portsCount && portsCont != 0))
                    {
                        return false;
                    }
                }
                else
                {
                    // A null or empty device list skips the test and counts as a match.
                    if (devices != null && devices.Count > 0)
                    {
                        var devName = devices[0].appName;
                        var portsCont = Convert.ToInt32(devices[0].appLicense);
                        // Integer division, so a license of 100 also gives one port.
                        portsCont /= 64;

                        // Over serial the name may carry a trailing '\r', so it is trimmed before
                        // comparing.
                        if (devName.Trim('\r') != "IBOX-KNX-DALI" || portsCont != mExternal._portsCount && portsCont != 0)
                        {
                            // Reached when the name differs, or when a nonzero port count differs
                            // from the project's. && binds tighter than ||, so this is the same
                            // test as the IP branch.
                            return false;
                        }
                    }
                }
                return true;
                
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return true;
            }

        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            // Columns beyond both halves allow changing several cells at once.
            bool res = true;
            if (columnIndex < mInternal.columnsCount)
            {
                res = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // DALI columns are checked with the KNX column count subtracted.
                res = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return res;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the KNX half validates values. The DALI half is not consulted.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            return true;
        }

        public override bool IsFixedRows()
        {
            // Reports fixed rows, in line with IsRemovableRow refusing to delete any row.
            return true;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            // With false, GetSpecificColumnHeaders returns no conversion column and
            // PopulateSignalsGridView adds no conversion button.
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        void StopUpdate(object sender, EventArgs e)
        {
            // Relays the form's stop request to the host with an empty sender.
            StopUpdateSignalsGridView.Invoke("", e);
        }

        void EnableDevice(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            // Args layout: port position, ECG position in that port's list, and whether to refresh
            // the grid and save state.
            var portIndex = (int)args.Args[0];
            var deviceIndex = (int)args.Args[1];
            bool generateSignals = (bool)args.Args[2];

            var dev = (DaliECG)sender;

            // The ECG is stored before rows are built or removed, so later lookups in the port
            // list see the new enabled state.
            mExternal._portsList[portIndex].ecgList[deviceIndex] = dev;

            if (dev.enabled)
            {
                // deviceIndex only serves as the enabledIndex gate. Rows are keyed by dev.idx
                // inside CreateSignalsWithParamsECG.
                CreateDeviceSignals(portIndex, dev, deviceIndex);
                
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else //Remove associated signal objects here
            {
                // DeleteObject refreshes both counts itself, so this branch needs no extra update.
                DeleteECGSignals(portIndex, dev);
            }

            // Passing false skips the save notice and the grid refresh and leaves them to the
            // caller.
            if (generateSignals)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e); //Update grid here to compare shown values
            }
        }

        /// <summary>
        /// After deleting the ECG, the signals of every later enabled ECG are rebuilt. They are
        /// still keyed by the old index (idx + 1), so they are deleted under that index and
        /// recreated at the new position.
        /// </summary>
        void RemoveECG(object sender, MyEventArgs e)
        {
            var dev = (DaliECG)sender;
            // Args layout: port position, and whether to refresh afterwards.
            MyEventArgs args = (MyEventArgs)e;
            var portIndex = (int)args.Args[0];
            bool generateSignals = (bool)args.Args[1];

            //Remove device here
            DeleteECGSignals(portIndex, dev);
            // Runs after the ECG's rows are deleted, while its idx still matched them.
            mExternal.DeleteDevice(portIndex, dev);

            // Ascending order matters. Example: removing ECG 2 of five leaves the former ECGs 3
            // and 4 as idx 2 and 3. The loop first deletes rows tagged 3 and recreates them as 2,
            // then deletes rows tagged 4 and recreates them as 3. Walked in descending order, the
            // second step would delete the rows tagged 3 that the first step had just created.
            for (int i = 0; i < mExternal._portsList[portIndex].ecgList.Count; ++i)
            {
                //Remove device signals, deviceIDx will be reordered automatically after device has been removed
                if (mExternal._portsList[portIndex].ecgList[i].idx >= dev.idx)
                {
                    // Disabled ECGs own no rows, so they need no rebuild.
                    if (mExternal._portsList[portIndex].ecgList[i].enabled)
                    {
                        //Remove signals from object i, current idx - 1
                        int aux = mExternal._portsList[portIndex].ecgList[i].idx;
                        DeleteECGSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], aux + 1);

                        //Create signals from object i with current idx
                        CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], i);

                        mInternal.objectsCount = mInternal._knxObjects.Count;
                        mExternal.objectsCount = mExternal._dlObjects.Count;
                    }
                }
            }
            if (generateSignals)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e); //Update grid here to compare shown values
            }
        }

        void CreateECG(object sender, EventArgs e)
        {
            DaliECG dev = (DaliECG)sender;
            MyEventArgs args = (MyEventArgs)e;
            var portIndex = (int)args.Args[0];
            bool generateSignals = (bool)args.Args[1];

            // Only adds the ECG to the port. No rows are created, so it has no signals until
            // EnableDevice or InitializeECGs builds them.
            mExternal._portsList[portIndex].ecgList.Add(dev);

            if (generateSignals)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e); //Update grid here to compare shown values
            }
        }

        /// <summary>
        /// The port and its ECG and group lists are copied, so later edits in the form do not alias
        /// the project's lists.
        /// </summary>
        void InitializePorts(object sender, EventArgs e)
        {
            // sender must be the form's full port list.
            List<DaliPort> _portList = (List<DaliPort>)sender;
            mExternal._portsList = _portList.ToList();

            for (int i = 0; i < _portList.Count; ++i)
            {
                DaliPort aux;
                aux = _portList[i];
                aux.ecgList = _portList[i].ecgList.ToList();
                aux.groupList = _portList[i].groupList.ToList();
                mExternal._portsList[i] = aux;
                // Only ECG rows are rebuilt here. Group and broadcast rows are left to
                // InitializeSinglePort and InitializeBroadcastSignals. Each call raises its own
                // save and grid events.
                InitializeECGs(mExternal._portsList[i].ecgList, new MyEventArgs(new object[] { i }));
            }
        }

        void InitializeSinglePort(object sender, EventArgs e)
        {
            // sender is the replacement port. Its ECG and group lists are copied before it is
            // stored.
            DaliPort _port = (DaliPort)sender;
            MyEventArgs args = (MyEventArgs)e;
            // Args[0] is used as a list position. RecreateSignals passes the port's index field,
            // so that field must equal the port's position.
            var index = (int)args.Args[0];
            var generateSignals = (bool)args.Args[1];

            var auxPort = mExternal._portsList[index];
            auxPort = _port;
            auxPort.groupList = _port.groupList.ToList();
            auxPort.ecgList = _port.ecgList.ToList();
            mExternal._portsList[index] = auxPort;
            // Groups are rebuilt first, but the order does not change the layout. ECG insertion
            // counts lower ports and lower ECGs of the port, while group insertion counts all of
            // the port's ECGs, so ECG rows end up before group rows either way.
            InitializeGroups(mExternal._portsList[index].groupList, new MyEventArgs(new object[] { index }));

            // Without generateSignals the ECG list is replaced, but its rows keep their current
            // state.
            if (generateSignals)
            {
                InitializeECGs(mExternal._portsList[index].ecgList, new MyEventArgs(new object[] { index }));
            }
        }

        /// <summary>
        /// Replaces this port's ECG list with a copy, removes all of its ECG objects (highest
        /// configID first), then recreates the enabled ones. Groups and broadcast rows of the port
        /// stay in place.
        /// </summary>
        void InitializeECGs(object sender, MyEventArgs e)
        {
            // The stored ECG list is a different List instance from the sender's, so later edits
            // on the form do not alter it.
            List<DaliECG> ecgList = ((List<DaliECG>)sender).ToList();
            var portIndex = (int)e.Args[0];
            var auxPort = mExternal._portsList[portIndex];
            auxPort.ecgList = ecgList.ToList();
            mExternal._portsList[portIndex] = auxPort;

            //First remove all existing objects
            var sortedObjects = mExternal._dlObjects.Where(x => x.ecgIndex != -1 && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (var x in sortedObjects)
            {
                DeleteObject(x.configID);
            }

            foreach (var x in mExternal._portsList[portIndex].ecgList)
            {
                if (x.enabled)
                {
                    // x.idx is the enabledIndex gate, so an ECG whose idx is below 0 gets no rows.
                    CreateDeviceSignals(portIndex, x, x.idx);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }
            // Raised once per call, after all ECGs are rebuilt.
            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Every group's rows are deleted first and the enabled ones recreated, so toggling a group
        /// twice cannot leave duplicate rows.
        /// </summary>
        void InitializeGroups(object sender, EventArgs e)
        {
            List<DaliGroup> groupList = ((List<DaliGroup>)sender).ToList();
            // Args[0] is the port position.
            var portIndex = (int)((MyEventArgs)e).Args[0];
            var auxPort = mExternal._portsList[portIndex];
            auxPort.groupList = groupList.ToList();
            mExternal._portsList[portIndex] = auxPort;

            //First remove all existing objects
            foreach (var group in mExternal._portsList[portIndex].groupList)
            {
                // Every group in the new list has its rows removed, enabled or not.
                DeleteGroupSignals(portIndex, group);
            }

            foreach (var group in mExternal._portsList[portIndex].groupList)
            {               
                // Only enabled groups get rows back.
                if (group.enabled)
                {
                    CreateGroupSignals(portIndex, group, group.index);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }
            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        void InitializeBroadcastSignals(DaliPort port)
        {
            // Deleting first makes the call repeatable without duplicating the 14 broadcast rows.
            // port.index, not list position, keys these rows.
            DeleteBroadcastSignals(port.index);
            CreateBroadcastSignals(port.index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
            // Fresh EventArgs are used because this method receives none.
            UpdateNeedSave.Invoke("", new EventArgs());
            UpdateSignalsGridView.Invoke("", new EventArgs()); //Update grid here to compare shown values
        }

        void EnableGroup(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            // Args layout matches EnableDevice: port position, group position and the refresh
            // flag.
            var portIndex = (int)args.Args[0];
            var deviceIndex = (int)args.Args[1];
            bool generateSignals = (bool)args.Args[2];

            var dev = (DaliGroup)sender;

            mExternal._portsList[portIndex].groupList[deviceIndex] = dev;

            if (dev.enabled)
            {
                CreateGroupSignals(portIndex, dev, deviceIndex);
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                // Rows are matched by dev.index, not by the group's position in groupList.
                DeleteGroupSignals(portIndex, dev);
            }
            if (generateSignals)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e); //Update grid here to compare shown values
            }
        }

        /// <summary>
        /// Only an enabled ECG is rebuilt. Objects are matched by ecgIndex within the same port.
        /// </summary>
        void ModifyDeviceUpdate(object sender, EventArgs e)
        {
            DaliECG aux = (DaliECG)sender;
            MyEventArgs args = (MyEventArgs)e;
            var portIndex = (int)args.Args[0];
            var selectedDevice = (int)args.Args[1];

            mExternal._portsList[portIndex].ecgList[selectedDevice] = aux;

            // A disabled ECG is stored, but its rows are not touched and no events are raised.
            if (!mExternal._portsList[portIndex].ecgList[selectedDevice].enabled)
                return;

            // This lookup filters by port, so an ECG with the same index on another port keeps
            // its rows.
            var idList = mExternal._dlObjects.Where(x => x.ecgIndex == selectedDevice && x.portIndex == portIndex).OrderByDescending(x => x.configID).ToList();
            // selectedDevice, a list position, is compared with ecgIndex, so position and idx must
            // agree for the old rows to be found.
            foreach (var x in idList)
            {
                DeleteObject(x.configID);
            }
            // The block is recreated at its computed position, so a type change resizes it.
            // Example: an LED ECG's 42 rows become 60 when it is switched to emergency (28 + 32).
            CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[selectedDevice], selectedDevice);

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
            UpdateSignalsGridView.Invoke("", e); //Update grid here to compare shown values
            UpdateNeedSave.Invoke("", e);
        }

        void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            DaliECG aux = (DaliECG)sender;
            var portIndex = (int)args.Args[0];
            var selectedDevice = (int)args.Args[1];

            // Only the stored ECG changes. Its rows are not rebuilt until ModifyDeviceUpdate or
            // InitializeECGs runs.
            mExternal._portsList[portIndex].ecgList[selectedDevice] = aux;
            UpdateNeedSave.Invoke("", e);
        }

        void ModifyPort(object sender, EventArgs e)
        {
            var portIndex = (int)((MyEventArgs)e).Args[0];
            var aux = (DaliPort)sender;
            // Unlike InitializePorts, the lists are not copied, so the stored port shares its ECG
            // and group lists with the sender.
            aux.ecgList = ((DaliPort)sender).ecgList;
            aux.groupList = ((DaliPort)sender).groupList;
            mExternal._portsList[portIndex] = aux;
            UpdateNeedSave.Invoke("", e);
        }

        #region Signals
        /// <summary>
        /// Order matters: the IDs from insertID on are shifted by the new count first, then the
        /// objects are created at the gap, then both lists are re-sorted by configID so that
        /// position equals configID again. enabledIndex below 0 skips creation.
        /// </summary>
        private void CreateDeviceSignals(int portIndex, DaliECG device, int enabledIndex)
        {
            // A negative enabledIndex returns before any ID shift, so no gap is left in the
            // numbering.
            if (enabledIndex < 0)
                return;
            // Example: ECG 0 on port 0 owns rows 0..41, and group rows follow. Adding fluorescent
            // ECG 1 gives insertID 42 and 28 rows. The old rows from 42 move up by 28, and the new
            // rows take 42..69.
            int insertID = CalculteIdToInsertECG(portIndex, device);
            int signalsToAdd = GetSignalsToAddECG(portIndex, device);
            // The shift starts after insertID - 1, which keeps insertID and everything above it
            // free for the new objects.
            mInternal.IncrementIdxConfig(insertID - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(insertID - 1, signalsToAdd);
            CreateSignalsWithParamsECG(portIndex, device, insertID);
            // These are new List instances. A reference to a previous list taken before this call
            // does not see the new rows.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateBroadcastSignals(int portIndex)
        {
            // Same shift, create and sort sequence as CreateDeviceSignals, with a fixed count of
            // 14.
            int insertID = CalculteIdToInsertBroadcast(portIndex);
            int signalsToAdd = GetSignalsToAddBroadcast();
            mInternal.IncrementIdxConfig(insertID - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(insertID - 1, signalsToAdd);
            CreateSignalsWithParamsBroadcast(portIndex, insertID);
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateGroupSignals(int portIndex, DaliGroup newGroup, int enabledIndex)
        {
            int insertID = CalculteIdToInsertGroup(portIndex, newGroup);
            int signalsToAdd = GetSignalsToAddGroup(newGroup);
            mInternal.IncrementIdxConfig(insertID - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(insertID - 1, signalsToAdd);
            CreateSignalsWithParamsGroup(portIndex, newGroup, insertID);
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
            // Unlike the ECG and broadcast versions, this method refreshes both counts itself.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }

        private void CreateDALIKNXObject(int idxECG, int idxGroup, int idxSignal, int idxPort, int configID, bool active, bool U, bool T, bool Ri, bool W, bool R,
            bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // The description joins the signal name and its allowed values, for example Actual
            // Level [0 to 100 %]. The address comes from GetKNXAddressInOrder, so an override wins
            // over the computed default.
            mInternal.CreateKNXObject(configID, configID, GetDPTString(idxSignal), GetSignalName(idxSignal) + " " + GetAllowedValues(idxSignal), U, T, Ri, W, R,
                true, 0, 0, GetKNXAddressInOrder(idxECG, idxGroup, idxPort, idxSignal), "", true, isVirtual, isGeneral, GetAllowedValues(idxSignal), conversionID, conversionInverted);
        }

        private string GetDPTString(int signalSpecIndex)
        {
            // The text is stored as the KNX object's DPT. An unlisted signal gets an empty string.
            switch(signalSpecIndex)
            {
                case (SIG_KNX_DALI_ERR):
                    return "1.005: alarm";
                case (SIG_KNX_DALI_TRIGGER_MULTISTATUS):
                    return "1.001: switch";
                case (SIG_KNX_DALI_STATUS): //Multistatus
                    return "5.x";
                case (SIG_KNX_DALI_ACTUAL_LVL): //Actual level
                    return "5.x";
                case (SIG_KNX_DALI_DEVICE_TYPE): //Device type
                    return "5.x";
                case (SIG_KNX_DALI_PHYSICAL_MINIMUM): //Physical minimum level
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_MIN_LVL): //Min level
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_MAX_LVL): //Max level
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_POWERON_LVL): //Power on level
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_SYSFAILURE_LVL): //System Failure level
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_FADETIME): //Fade time
                    return "5.x";
                case (SIG_KNX_DALI_FADERATE): //Fade rate
                    return "5.x";
                case (SIG_KNX_DALI_ARC_POWERLVL): //Arc Power Level
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_ARC_POWERONOFF): //Arc Power ON/OFF
                    return "1.001: switch";
                case (SIG_KNX_DALI_STEP_UPDOWN): //Step Up/Down
                    return "1.007: step";
                case (SIG_KNX_DALI_RECALL_MINLEVEL): //Recall min level
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_RECALL_MAXLEVEL): //Recall max level
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_GOTO_SCENE):
                    return "5.x";
                case (SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE):
                    return "5.x";
                case (SIG_KNX_DALI_CLEARREMOVE_SCENE):
                    return "5.x";
                case (SIG_KNX_DALI_ADD_GROUP):
                    return "5.x";
                case (SIG_KNX_DALI_DEL_GROUP):
                    return "5.x";
                case (SIG_KNX_DALI_SET_FADETIME):
                    return "5.x";
                case (SIG_KNX_DALI_SET_FADERATE):
                    return "5.x";
                case (SIG_KNX_DALI_SET_MINLVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_SET_MAXLVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_SET_POWERON_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_SET_SYSFAILURE_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_BURNINTIME_PERIOD):
                    return "5.x";

                // Emergency entries use 8.x for timings and results, 5.x for counters and bit
                // sets, and 1.010 for test and mode commands.
                case (SIG_KNX_DALI_EMG_FAIL_STATUS): //Failure Status
                    return "5.x";
                case (SIG_KNX_DALI_EMG_MODE): //Emergency Mode
                    return "5.x";
                case (SIG_KNX_DALI_EMG_STATUS): //Emergency Status
                    return "5.x";
                case (SIG_KNX_DALI_EMG_BATTCHARGE):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_EMG_FUNCTEST_TIMING):
                    return "8.x";
                case (SIG_KNX_DALI_EMG_DURTEST_TIMING):
                    return "8.x";
                case (SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_DURTEST_INTERVAL):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_TESTEXEC_TOUT):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_PROLONGTIME):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_DURATIONTEST_RES):
                    return "8.x";
                case (SIG_KNX_DALI_EMG_OPERATIONTIME):
                    return "8.x";
                case (SIG_KNX_DALI_EMG_EMERGENCY_LEVEL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_EMG_RATED_DURATION):
                    return "8.x";
                case (SIG_KNX_DALI_EMG_FEATURES):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_EMERGENCY_TIME):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_REST):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_INHIBIT):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_RESET_INHIBIT):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_START_FUNC_TEST):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_START_DURATION_TEST):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_STOP_TEST):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_RESET_FUNC_TEST):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_RESET_DURATION_TEST):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_RESET_LAMPTIME):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_EMG_STORE_TEST_TOUT):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_STORE_PROLONGTIME):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL):
                    return "5.x";
                case (SIG_KNX_DALI_EMG_STORE_EMG_LEVEL):
                    return "5.001: percentage (0..100%)";

                case (SIG_KNX_DALI_LED_FAIL_STATUS): //Failure Status
                    return "5.x";
                case (SIG_KNX_DALI_LED_GEARTYPE): //Gear Type
                    return "5.x";
                case (SIG_KNX_DALI_LED_DIMCURVE): //Dimming Curve
                    return "1.x";
                case (SIG_KNX_DALI_LED_ALLOWED_OPMODES): //Possible Operating Modes
                    return "5.x";
                case (SIG_KNX_DALI_LED_FEATURES): //Features
                    return "5.x";
                case (SIG_KNX_DALI_LED_REFRUNNING): //Ref Running - switch
                    return "1.002: boolean";
                case (SIG_KNX_DALI_LED_CURPROTECTOR): //Current Protector
                    return "1.003: enable";
                case (SIG_KNX_DALI_LED_OPMODE): //Operating Mode
                    return "5.x";
                case (SIG_KNX_DALI_LED_FAST_FADETIME): //Fast Fade Time
                    return "5.x";
                case (SIG_KNX_DALI_LED_MINFAST_FADETIME): //Min Fast Fade Time
                    return "5.x";
                case (SIG_KNX_DALI_LED_REF_SYSPOWER): //Reference System Power
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT): //Enable/Disable Current Protection
                    return "1.003: enable";
                case (SIG_KNX_DALI_LED_SELECT_DIMCURVE): //Select Dimming Curve
                    return "1.x";
                case (SIG_KNX_DALI_LED_STORE_FASTFADETIME): //Store Fast Fade Time
                    return "5.x";

                // Group and broadcast entries mirror the common ECG command entries with the same
                // DPTs.
                case (SIG_KNX_DALI_GROUP_ARCPOWER_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_GROUP_ARC_POWERONOFF):
                    return "1.001: switch";
                case (SIG_KNX_DALI_GROUP_STEP_UPDOWN):
                    return "1.007: step";
                case (SIG_KNX_DALI_GROUP_RECALL_MINLEVEL):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_GROUP_GOTO_SCENE):
                    return "5.x";
                case (SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE):
                    return "5.x";
                case (SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE):
                    return "5.x";
                case (SIG_KNX_DALI_GROUP_SET_FADETIME):
                    return "5.x";
                case (SIG_KNX_DALI_GROUP_SET_FADERATE):
                    return "5.x";
                case (SIG_KNX_DALI_GROUP_SET_MINLVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_GROUP_SET_MAXLVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_GROUP_BURNINTIME_STATUS):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_GROUP_BURNINTIME):
                    return "1.010: start/stop";

                case (SIG_KNX_DALI_BDCAST_ARCPOWER_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF):
                    return "1.001: switch";
                case (SIG_KNX_DALI_BDCAST_STEP_UPDOWN):
                    return "1.007: step";
                case (SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_BDCAST_GOTO_SCENE):
                    return "5.x";
                case (SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE):
                    return "5.x";
                case (SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE):
                    return "5.x";
                case (SIG_KNX_DALI_BDCAST_SET_FADERATE):
                    return "5.x";
                case (SIG_KNX_DALI_BDCAST_SET_FADETIME):
                    return "5.x";
                case (SIG_KNX_DALI_BDCAST_SET_MINLVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_BDCAST_SET_MAXLVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_BDCAST_SET_POWERON_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL):
                    return "5.001: percentage (0..100%)";
                case (SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS):
                    return "1.010: start/stop";
                case (SIG_KNX_DALI_BDCAST_BURNINTIME):
                    return "1.010: start/stop";

                default:
                    return "";
            }
        }

        /// <summary>
        /// The KNX objects and DALI objects are created with the same starting ID and in step, so
        /// row n pairs a KNX signal with its DALI signal. Reordering either list breaks that
        /// pairing. configID -1 appends at the end of each list.
        /// </summary>
        private void CreateSignalsWithParamsECG(int portIndex, DaliECG newECG, int configID = -1)
        {
            int id;
            if (configID == -1)
            {
                id = mInternal._knxObjects.Count;
            }
            else
            {
                id = configID;
            }
            // The flags after the port are configID, active, U, T, Ri, W, R, isVirtual, isGeneral,
            // in that order. Status rows set T and R, command rows set U and W, and only the
            // failure row is marked general.
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ERR, portIndex, id++, true, false, true, false, false, true, true, false); //General Failure
            // The update-status row is the only common row with U, T and W all set, so it both
            // reports and accepts writes.
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_TRIGGER_MULTISTATUS, portIndex, id++, true, true, true, false, true, false, false, false); //Update Multi status
            // Rows 2..11 of the block are status rows with T and R. Rows 12..27 are command rows
            // with U and W.
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_STATUS, portIndex, id++, true, false, true, false, false, true, false, false); //Multistatus info
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ACTUAL_LVL, portIndex, id++, true, false, true, false, false, true, false, false); //Actual Level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_DEVICE_TYPE, portIndex, id++, true, false, true, false, false, true, false, false); //Device type
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_PHYSICAL_MINIMUM, portIndex, id++, true, false, true, false, false, true, false, false); //Physical min level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_MIN_LVL, portIndex, id++, true, false, true, false, false, true, false, false); //Min level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_MAX_LVL, portIndex, id++, true, false, true, false, false, true, false, false); //Max level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_POWERON_LVL, portIndex, id++, true, false, true, false, false, true, false, false); //Power on level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SYSFAILURE_LVL, portIndex, id++, true, false, true, false, false, true, false, false); //System failure level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_FADETIME, portIndex, id++, true, false, true, false, false, true, false, false); //fade time
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_FADERATE, portIndex, id++, true, false, true, false, false, true, false, false); //fade rate
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ARC_POWERLVL, portIndex, id++, true, true, false, false, true, false, false, false); //Arc Power Level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ARC_POWERONOFF, portIndex, id++, true, true, false, false, true, false, false, false); //Arc Power ON/OFF
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_STEP_UPDOWN, portIndex, id++, true, true, false, false, true, false, false, false); //Step Up/Down
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_RECALL_MINLEVEL, portIndex, id++, true, true, false, false, true, false, false, false); //Recall Min Level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_RECALL_MAXLEVEL, portIndex, id++, true, true, false, false, true, false, false, false); //Recall Max level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_GOTO_SCENE, portIndex, id++, true, true, false, false, true, false, false, false); //GO TO SCENE
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE, portIndex, id++, true, true, false, false, true, false, false, false); //Store scene
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_CLEARREMOVE_SCENE, portIndex, id++, true, true, false, false, true, false, false, false); //Clear/remove scene from memory
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_ADD_GROUP, portIndex, id++, true, true, false, false, true, false, false, false); //Add to dali group
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_DEL_GROUP, portIndex, id++, true, true, false, false, true, false, false, false); //Remove from DALI group
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_FADETIME, portIndex, id++, true, true, false, false, true, false, false, false); //Set fade time
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_FADERATE, portIndex, id++, true, true, false, false, true, false, false, false); //Set fade rate
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_MINLVL, portIndex, id++, true, true, false, false, true, false, false, false); //Set min level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_MAXLVL, portIndex, id++, true, true, false, false, true, false, false, false); //Set max level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_POWERON_LVL, portIndex, id++, true, true, false, false, true, false, false, false); //Set power on level
            CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_SET_SYSFAILURE_LVL, portIndex, id++, true, true, false, false, true, false, false, false); //Set system failure level

            // Fluorescent and any unlisted type add no rows beyond the 28 common ones, matching
            // GetSignalsToAddECG.
            switch (newECG.type)
            {
                case DALITypeECG.FLUORESCENT:
                    break;
                case DALITypeECG.EMERGENCY:
                    // Emergency adds 18 status rows and then 14 command rows, 32 in all.
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FAIL_STATUS, portIndex, id++, true, false, true, false, false, true, false, false); //Failure status
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_MODE, portIndex, id++, true, false, true, false, false, true, false, false); //Emergency mode
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STATUS, portIndex, id++, true, false, true, false, false, true, false, false); //Emergency status
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_BATTCHARGE, portIndex, id++, true, false, true, false, false, true, false, false); //Emergency battery charge
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FUNCTEST_TIMING, portIndex, id++, true, false, true, false, false, true, false, false); //Next function test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_DURTEST_TIMING, portIndex, id++, true, false, true, false, false, true, false, false); //Next duration test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL, portIndex, id++, true, false, true, false, false, true, false, false); //Function test interval
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_DURTEST_INTERVAL, portIndex, id++, true, false, true, false, false, true, false, false); //Duration test interval
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_TESTEXEC_TOUT, portIndex, id++, true, false, true, false, false, true, false, false); //Test execution timeout
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_PROLONGTIME, portIndex, id++, true, false, true, false, false, true, false, false); //Prolong time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_DURATIONTEST_RES, portIndex, id++, true, false, true, false, false, true, false, false); //Duration test result
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_OPERATIONTIME, portIndex, id++, true, false, true, false, false, true, false, false); //Lamp total operation time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_LEVEL, portIndex, id++, true, false, true, false, false, true, false, false); //Emergency level
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL, portIndex, id++, true, false, true, false, false, true, false, false); //Emergency min level
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL, portIndex, id++, true, false, true, false, false, true, false, false); //Emergency max level
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RATED_DURATION, portIndex, id++, true, false, true, false, false, true, false, false); //Rated duration
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_FEATURES, portIndex, id++, true, false, true, false, false, true, false, false); //Features
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_EMERGENCY_TIME, portIndex, id++, true, false, true, false, false, true, false, false); //Lamp emergency time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_REST, portIndex, id++, true, true, false, false, true, false, false, false); //Rest
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_INHIBIT, portIndex, id++, true, true, false, false, true, false, false, false); //Inhibit
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_INHIBIT, portIndex, id++, true, true, false, false, true, false, false, false); //Reset inhibit
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_START_FUNC_TEST, portIndex, id++, true, true, false, false, true, false, false, false); //Start function test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_START_DURATION_TEST, portIndex, id++, true, true, false, false, true, false, false, false); //Start duration test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STOP_TEST, portIndex, id++, true, true, false, false, true, false, false, false); //Stop test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_FUNC_TEST, portIndex, id++, true, true, false, false, true, false, false, false); //Reset function test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_DURATION_TEST, portIndex, id++, true, true, false, false, true, false, false, false); //Reset duration test
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_RESET_LAMPTIME, portIndex, id++, true, true, false, false, true, false, false, false); //Reset lamp time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_TEST_TOUT, portIndex, id++, true, true, false, false, true, false, false, false); //Store test timeout interval
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_PROLONGTIME, portIndex, id++, true, true, false, false, true, false, false, false); //Store prolong time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL, portIndex, id++, true, true, false, false, true, false, false, false); //Store function test interval
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL, portIndex, id++, true, true, false, false, true, false, false, false); //Store duration test interval
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_EMG_STORE_EMG_LEVEL, portIndex, id++, true, true, false, false, true, false, false, false); //Store Emergency Level
                    break;
                case DALITypeECG.LED:
                    // LED adds 10 status rows and then 4 command rows, 14 in all.
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_FAIL_STATUS, portIndex, id++, true, false, true, false, false, true, false, false); //Failure Status
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_GEARTYPE, portIndex, id++, true, false, true, false, false, true, false, false); //Gear Type
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_DIMCURVE, portIndex, id++, true, false, true, false, false, true, false, false); //Dimming Curve
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_ALLOWED_OPMODES, portIndex, id++, true, false, true, false, false, true, false, false); //Allowed operating modes
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_FEATURES, portIndex, id++, true, false, true, false, false, true, false, false); //Features
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_REFRUNNING, portIndex, id++, true, false, true, false, false, true, false, false); //Reference running
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_CURPROTECTOR, portIndex, id++, true, false, true, false, false, true, false, false); //Current protector
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_OPMODE, portIndex, id++, true, false, true, false, false, true, false, false); //Operating mode
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_FAST_FADETIME, portIndex, id++, true, false, true, false, false, true, false, false); //Fast fade time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_MINFAST_FADETIME, portIndex, id++, true, false, true, false, false, true, false, false); //Minimum fast fade time
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_REF_SYSPOWER, portIndex, id++, true, true, false, false, true, false, false, false); //Reference system power
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT, portIndex, id++, true, true, false, false, true, false, false, false); //Enable/Disable Curr Protector
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_SELECT_DIMCURVE, portIndex, id++, true, true, false, false, true, false, false, false); //Select Dimming curve
                    CreateDALIKNXObject(newECG.idx, -1, SIG_KNX_DALI_LED_STORE_FASTFADETIME, portIndex, id++, true, true, false, false, true, false, false, false); //Store fast fade time
                    break;
                default:
                    break;
            }

            if (configID == -1)
            {
                id = mExternal._dlObjects.Count;
            }
            else
            {
                id = configID;
            }
            // The DALI arguments are signal numbers passed to ExternalDALI. The first row is the
            // only active one. The 128+ entries are the write rows matching the KNX command rows
            // above, in the same order, so 160/161 sit between 135 and 136 to line up with the add
            // and remove group rows.
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, true, true, true, 0, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
            // The second row has read type NONE, the only read row in the block that neither
            // triggers nor polls.
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 1, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 2, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 3, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 4, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 5, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 6, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 7, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 8, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 9, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 10, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 11, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 128, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 129, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 130, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 131, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 132, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 133, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 134, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 135, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 160, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 161, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 136, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 137, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 138, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 139, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 140, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 141, DALISignalType.CG, DALIReadType.NONE);

            switch (newECG.type)
            {
                case DALITypeECG.FLUORESCENT:
                    break;
                case DALITypeECG.EMERGENCY:
                    // Emergency reads 12..29 (18 rows) face the 18 emergency status rows. Writes
                    // 142..155 face the 14 emergency commands.
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 12, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 13, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 14, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    // The extra trailing arguments are passed through to CreateDaliObject. The
                    // same values appear paired with the conversion operations set up in
                    // InitializeConversions.
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 15, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 3, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 16, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 4, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 17, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 4, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 18, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 19, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 20, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 21, DALISignalType.CG, DALIReadType.TRIGGER, 0, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 22, DALISignalType.CG, DALIReadType.TRIGGER, 1, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 23, DALISignalType.CG, DALIReadType.TRIGGER, 2, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 24, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 25, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 26, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 27, DALISignalType.CG, DALIReadType.TRIGGER, 1, true);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 28, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 29, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 142, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 143, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 144, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 145, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 146, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 147, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 148, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 149, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 150, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 151, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 152, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 153, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 154, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 155, DALISignalType.CG, DALIReadType.NONE);
                    break;
                case DALITypeECG.LED:
                    // LED reads 30..39 face the 10 LED status rows. Writes 156..159 face the 4 LED
                    // commands.
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 30, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 31, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 32, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 33, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 34, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 35, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 36, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 37, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 38, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, true, 39, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 156, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 157, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 158, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(id++, portIndex, newECG.idx, -1, -1, false, true, false, 159, DALISignalType.CG, DALIReadType.NONE);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates the 14 write-only rows of one DALI group on both sides. ecgIndex is -1 and
        /// groupIndex is set, which is how DeleteGroupSignals and the insert-position queries
        /// recognise them.
        /// </summary>
        private void CreateSignalsWithParamsGroup(int portIndex, DaliGroup group, int configID)
        {
            int id;
            if (configID == -1)
            {
                id = mInternal._knxObjects.Count;
            }
            else
            {
                id = configID;
            }

            //Knx object signals
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_ARCPOWER_LVL, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_ARC_POWERONOFF, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_STEP_UPDOWN, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_RECALL_MINLEVEL, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_GOTO_SCENE, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_FADETIME, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_FADERATE, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_MINLVL, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_MAXLVL, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME, portIndex, id++, true, true, false, false, true, false, false, false);
            CreateDALIKNXObject(-1, group.index, SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL, portIndex, id++, true, true, false, false, true, false, false, false);

            //Dali Object signals
            if (configID == -1)
            {
                id = mExternal._dlObjects.Count;
            }
            else
            {
                id = configID;
            }

            // DALI group rows are writes 128..141 only, the same numbers as an ECG's common writes
            // without 160 and 161, and they have no reads.
            DALISignalType signalType = DALISignalType.GROUP;
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 128, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 129, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 130, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 131, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 132, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 133, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 134, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 135, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 136, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 137, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 138, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 139, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 140, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, group.index, -1, false, true, false, 141, signalType, DALIReadType.NONE);
        }

        /// <summary>
        /// Creates the 14 broadcast rows of one port on both sides, with ecgIndex and groupIndex -1
        /// and type BDCAST.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int portIndex, int configID)
        {
            int id;
            DALISignalType signalType = DALISignalType.BDCAST;
            if (configID == -1)
            {
                id = mInternal._knxObjects.Count;
            }
            else
            {
                id = configID;
            }

            //Knx object signals
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_ARCPOWER_LVL, portIndex, id++, true, true, false, false, true, false, true, true);
            // Broadcast KNX rows are flagged both virtual and general. General wins the row
            // colour, and virtual makes any conversion button read-only.
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_STEP_UPDOWN, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_GOTO_SCENE, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_FADERATE, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_FADETIME, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_MINLVL, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_MAXLVL, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_POWERON_LVL, portIndex, id++, true, true, false, false, true, false, true, true);
            CreateDALIKNXObject(-1, -1, SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL, portIndex, id++, true, true, false, false, true, false, true, true);

            //Dali Object signals
            if (configID == -1)
            {
                id = mExternal._dlObjects.Count;
            }
            else
            {
                id = configID;
            }
            
            // DeleteBroadcastSignals finds these rows by type BDCAST and port.
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 128, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 129, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 130, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 131, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 132, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 133, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 134, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 135, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 136, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 137, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 138, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 139, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 140, signalType, DALIReadType.NONE);
            mExternal.CreateDaliObject(id++, portIndex, -1, -1, -1, false, true, false, 141, signalType, DALIReadType.NONE);
        }

        private string GetSignalName(int signalSpecIndex)
        {
            // The name forms the start of the KNX object's description.
            switch (signalSpecIndex)
            {
                case (SIG_KNX_DALI_ERR):
                    return "Ballast / Lamp Failure";
                case (SIG_KNX_DALI_TRIGGER_MULTISTATUS):
                    return "Update All ECG Status";
                case (SIG_KNX_DALI_STATUS): //Multistatus
                    return "Ballast Status";
                case (SIG_KNX_DALI_ACTUAL_LVL): //Actual level
                    return "Actual Level";
                case (SIG_KNX_DALI_DEVICE_TYPE): //Device type
                    return "Device Type";
                case (SIG_KNX_DALI_PHYSICAL_MINIMUM): //Physical minimum level
                    return "Physical Minimum Level";
                case (SIG_KNX_DALI_MIN_LVL): //Min level
                    return "Min Level";
                case (SIG_KNX_DALI_MAX_LVL): //Max level
                    return "Max Level";
                case (SIG_KNX_DALI_POWERON_LVL): //Power on level
                    return "Power On Level";
                case (SIG_KNX_DALI_SYSFAILURE_LVL): //System Failure level
                    return "System Failure Level";
                case (SIG_KNX_DALI_FADETIME): //Fade time
                    return "Fade Time";
                case (SIG_KNX_DALI_FADERATE): //Fade rate
                    return "Fade Rate";
                case (SIG_KNX_DALI_ARC_POWERLVL): //Arc Power Level
                    return "Arc Power Level";
                case (SIG_KNX_DALI_ARC_POWERONOFF): //Arc Power ON/OFF
                    return "Arc Power Off / On";
                case (SIG_KNX_DALI_STEP_UPDOWN): //Step Up/Down
                    return "Step Down / Up";
                case (SIG_KNX_DALI_RECALL_MINLEVEL): //Recall min level
                    return "Recall Min Level";
                case (SIG_KNX_DALI_RECALL_MAXLEVEL): //Recall max level
                    return "Recall Max Level";
                case (SIG_KNX_DALI_GOTO_SCENE):
                    return "Go to Scene";
                case (SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE):
                    return "Store Current Lvl as Scene";
                case (SIG_KNX_DALI_CLEARREMOVE_SCENE):
                    return "Clear/Remove Scene";
                case (SIG_KNX_DALI_ADD_GROUP):
                    return "Add to DALI Group";
                case (SIG_KNX_DALI_DEL_GROUP):
                    return "Remove from DALI Group";
                case (SIG_KNX_DALI_SET_FADETIME):
                    return "Set Fade Time";
                case (SIG_KNX_DALI_SET_FADERATE):
                    return "Set Fade Rate";
                case (SIG_KNX_DALI_SET_MINLVL):
                    return "Set Min Level";
                case (SIG_KNX_DALI_SET_MAXLVL):
                    return "Set Max Level";
                case (SIG_KNX_DALI_SET_POWERON_LVL):
                    return "Set Power-on Level";
                case (SIG_KNX_DALI_SET_SYSFAILURE_LVL):
                    return "Set System-failure Level";
                case (SIG_KNX_DALI_BURNINTIME_PERIOD):
                    return "Burn-in time period";
                    
                case (SIG_KNX_DALI_EMG_FAIL_STATUS): //Failure Status
                    return "Failure Status";
                case (SIG_KNX_DALI_EMG_MODE): //Emergency Mode
                    return "Emergency Mode";
                case (SIG_KNX_DALI_EMG_STATUS): //Emergency Status
                    return "Emergency Status";
                case (SIG_KNX_DALI_EMG_BATTCHARGE):
                    return "Emergency Battery Charge";
                case (SIG_KNX_DALI_EMG_FUNCTEST_TIMING):
                    return "Next Function Test";
                case (SIG_KNX_DALI_EMG_DURTEST_TIMING):
                    return "Next Duration Test";
                case (SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL):
                    return "Function Test Interval";
                case (SIG_KNX_DALI_EMG_DURTEST_INTERVAL):
                    return "Duration Test Interval";
                case (SIG_KNX_DALI_EMG_TESTEXEC_TOUT):
                    return "Test Execution Timeout";
                case (SIG_KNX_DALI_EMG_PROLONGTIME):
                    return "Prolong Time";
                case (SIG_KNX_DALI_EMG_DURATIONTEST_RES):
                    return "Duration Test Result";
                case (SIG_KNX_DALI_EMG_OPERATIONTIME):
                    return "Lamp Total Operation Time";
                case (SIG_KNX_DALI_EMG_EMERGENCY_LEVEL):
                    return "Emergency Level";
                case (SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL):
                    return "Emergency Min Level";
                case (SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL):
                    return "Emergency Max Level";
                case (SIG_KNX_DALI_EMG_RATED_DURATION):
                    return "Rated Duration";
                case (SIG_KNX_DALI_EMG_FEATURES):
                    return "Features";
                case (SIG_KNX_DALI_EMG_EMERGENCY_TIME):
                    return "Lamp Emergency Time";
                case (SIG_KNX_DALI_EMG_REST):
                    return "Rest";
                case (SIG_KNX_DALI_EMG_INHIBIT):
                    return "Inhibit";
                case (SIG_KNX_DALI_EMG_RESET_INHIBIT):
                    return "Re-Light/Reset Inhibit";
                case (SIG_KNX_DALI_EMG_START_FUNC_TEST):
                    return "Start Function Test";
                case (SIG_KNX_DALI_EMG_START_DURATION_TEST):
                    return "Start Duration Test";
                case (SIG_KNX_DALI_EMG_STOP_TEST):
                    return "Stop Test";
                case (SIG_KNX_DALI_EMG_RESET_FUNC_TEST):
                    return "Reset Function T. Done Fl.";
                case (SIG_KNX_DALI_EMG_RESET_DURATION_TEST):
                    return "Reset Duration T. Done Fl.";
                case (SIG_KNX_DALI_EMG_RESET_LAMPTIME):
                    return "Reset Lamp Time";
                case (SIG_KNX_DALI_EMG_STORE_TEST_TOUT):
                    return "Store T. Execution Timeout";
                case (SIG_KNX_DALI_EMG_STORE_PROLONGTIME):
                    return "Store Prolong Time";
                case (SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL):
                    return "Store Function T. Interval";
                case (SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL):
                    return "Store Duration T. Interval";
                case (SIG_KNX_DALI_EMG_STORE_EMG_LEVEL):
                    return "Store Emergency Level";

                case (SIG_KNX_DALI_LED_FAIL_STATUS): //Failure Status
                    return "Failure Status";
                case (SIG_KNX_DALI_LED_GEARTYPE): //Gear Type
                    return "Gear Type";
                case (SIG_KNX_DALI_LED_DIMCURVE): //Dimming Curve
                    return "Dimming Curve";
                case (SIG_KNX_DALI_LED_ALLOWED_OPMODES): //Possible Operating Modes
                    return "Possible Operating Modes";
                case (SIG_KNX_DALI_LED_FEATURES): //Features
                    return "Features";
                case (SIG_KNX_DALI_LED_REFRUNNING): //Ref Running - switch
                    return "Reference Running";
                case (SIG_KNX_DALI_LED_CURPROTECTOR): //Current Protector
                    return "Current Protector";
                case (SIG_KNX_DALI_LED_OPMODE): //Operating Mode
                    return "Operating Mode";
                case (SIG_KNX_DALI_LED_FAST_FADETIME): //Fast Fade Time
                    return "Fast Fade Time";
                case (SIG_KNX_DALI_LED_MINFAST_FADETIME): //Min Fast Fade Time
                    return "Min Fast Fade Time";
                case (SIG_KNX_DALI_LED_REF_SYSPOWER): //Reference System Power
                    return "Reference System Power";
                case (SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT): //Enable/Disable Current Protection
                    return "Enable/Disable Curr. Prot.";
                case (SIG_KNX_DALI_LED_SELECT_DIMCURVE): //Select Dimming Curve
                    return "Select Dimming Curve";
                case (SIG_KNX_DALI_LED_STORE_FASTFADETIME): //Store Fast Fade Time
                    return "Store Fast Fade Time";

                case (SIG_KNX_DALI_GROUP_ARCPOWER_LVL):
                    return "Arc Power Level";
                case (SIG_KNX_DALI_GROUP_ARC_POWERONOFF):
                    return "Arc Power Off / On";
                case (SIG_KNX_DALI_GROUP_STEP_UPDOWN):
                    return "Step Down / Up";
                case (SIG_KNX_DALI_GROUP_RECALL_MINLEVEL):
                    return "Recall Min Level";
                case (SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL):
                    return "Recall Max Level";
                case (SIG_KNX_DALI_GROUP_GOTO_SCENE):
                    return "Go to Scene";
                case (SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE):
                    return "Store Current Lvl as Scene";
                case (SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE):
                    return "Clear/Remove Scene";
                case (SIG_KNX_DALI_GROUP_SET_FADETIME):
                    return "Set Fade Time";
                case (SIG_KNX_DALI_GROUP_SET_FADERATE):
                    return "Set Fade Rate";
                case (SIG_KNX_DALI_GROUP_SET_MINLVL):
                    return "Set Min Level";
                case (SIG_KNX_DALI_GROUP_SET_MAXLVL):
                    return "Set Max Level";
                case (SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME):
                    return "Set Power-on Level";
                case (SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL):
                    return "Set System-failure Level";
                case (SIG_KNX_DALI_GROUP_BURNINTIME_STATUS):
                    return "Burn-in time Status";
                case (SIG_KNX_DALI_GROUP_BURNINTIME):
                    return "Burn-in time";

                case (SIG_KNX_DALI_BDCAST_ARCPOWER_LVL):
                    return "Arc Power Level";
                case (SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF):
                    return "Arc Power Off / On";
                case (SIG_KNX_DALI_BDCAST_STEP_UPDOWN):
                    return "Step Up / Down";
                case (SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL):
                    return "Recall Min Level";
                case (SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL):
                    return "Recall Max Level";
                case (SIG_KNX_DALI_BDCAST_GOTO_SCENE):
                    return "Go to Scene";
                case (SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE):
                    return "Store Current Level as Scene";
                case (SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE):
                    return "Clear/Remove Scene";
                case (SIG_KNX_DALI_BDCAST_SET_FADERATE):
                    return "Set Fade Time";
                case (SIG_KNX_DALI_BDCAST_SET_FADETIME):
                    return "Set Fade Rate";
                case (SIG_KNX_DALI_BDCAST_SET_MINLVL):
                    return "Set Min Level";
                case (SIG_KNX_DALI_BDCAST_SET_MAXLVL):
                    return "Set Max Level";
                case (SIG_KNX_DALI_BDCAST_SET_POWERON_LVL):
                    return "Set Power-on Level";
                case (SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL):
                    return "Set System-failure Level";
                case (SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS):
                    return "Burn-in time Status";
                case (SIG_KNX_DALI_BDCAST_BURNINTIME):
                    return "Burn-in time";

                default:
                    return "";
            }
        }
        
        /// <summary>
        /// One user-edited group address, keyed by ECG, group, port and signal index. An ECG entry
        /// has groupIdx -1, and a group entry has ecgIdx -1. It is a struct, so changing a list
        /// entry means copying it out, editing the copy and writing it back.
        /// </summary>
        struct GroupAddressDALI
        {
            /// <summary>
            /// Address text as entered. GetKNXAddressInOrder hands it to new rows without
            /// reformatting.
            /// </summary>
            public string groupAddress;
            public int ecgIdx, groupIdx, portIdx, signalIdx;
        };

        /// <summary>
        /// A stored user address wins over the computed default. The lookup key must use the same
        /// -1 conventions that CreateSignalsWithParams* pass in.
        /// </summary>
        private string GetKNXAddressInOrder(int ecgIndex, int groupIdx, int portIndex, int signalIdx)
        {
            // A linear search runs for each created row, and the first matching entry wins.
            var index = defaultGAList.FindIndex(x => x.ecgIdx == ecgIndex && x.groupIdx == groupIdx && x.portIdx == portIndex && x.signalIdx == signalIdx);
            if (index != -1)
            {
                return defaultGAList[index].groupAddress;
            }

            // The parameter order differs here: GetDefaultGAValue takes the port first, then the
            // ECG and the group.
            return GetDefaultGAValue(portIndex, ecgIndex, groupIdx, signalIdx);
        }

        /// <summary>
        /// Must equal the number of objects that CreateSignalsWithParamsECG creates on each side.
        /// SET_MAXLVL (28) stands for the 28 common signals, plus 32 for emergency, 14 for LED, and
        /// 0 for fluorescent and other types. Example: an LED ECG adds 28 + 14 = 42 objects.
        /// </summary>
        private int GetSignalsToAddECG(int portIndex, DaliECG unit)
        {
            int sig = 0;
            sig += (SIG_KNX_DALI_SET_MAXLVL);
            switch (unit.type)
            {
                case DALITypeECG.FLUORESCENT:
                    sig += 0;
                    break;
                case DALITypeECG.EMERGENCY:
                    sig += 32;
                    break;
                case DALITypeECG.LED:
                    sig += 14;
                    break;
                // OTHER adds nothing, and a type missing from the switch also leaves the count at
                // 28.
                case DALITypeECG.OTHER:
                    break;
            }
            return sig;
        }

        /// <summary>
        /// Matches the 14 objects per side created by CreateSignalsWithParamsGroup. The burn-in
        /// signals are not created.
        /// </summary>
        private int GetSignalsToAddGroup(DaliGroup group)
        {
            return 14;
        }

        /// <summary>
        /// Matches the 14 objects per side created by CreateSignalsWithParamsBroadcast.
        /// </summary>
        private int GetSignalsToAddBroadcast()
        {
            return 14;
        }

        //Calculate objects position with driver and channel order
        private int CalculteIdToInsertECG(int portIndex, DaliECG ecg)
        {
            //Get all DALI objects from device driver id with less number so that they will come first in external ID order or share same driver
            var objectsSameChanStartID = mExternal._dlObjects.Where(x => x.portIndex < portIndex || (x.groupIndex == -1 && x.portIndex == portIndex && x.ecgIndex < ecg.idx && x.ecgIndex != -1)).ToList();

            // Example: for port 1, ECG 3, every row of port 0 and the rows of ECGs 0..2 on port 1
            // qualify. If the highest of these has configID 180, insertion is at 181. With nothing
            // before it, the ECG starts at 0.
            if (objectsSameChanStartID.Count == 0)
                return 0;

            //Then calculate externalID list, sort descending and add new object one place after the first (biggest) element
            return (objectsSameChanStartID.OrderByDescending(x => x.configID).First().configID + 1);
        }

        /// <summary>
        /// A group goes after lower ports, after all ECGs of its own port and after its lower
        /// groups.
        /// </summary>
        private int CalculteIdToInsertGroup(int portIndex, DaliGroup group)
        {
            // Example: port 0 has ECG rows up to 83 and group 0 at 84..97. Group 2 then inserts at
            // 98, after group 0 and before any group above 2.
            var objectSameChanSameDevStartID = mExternal._dlObjects.Where
                (x => (x.portIndex < portIndex) || (x.portIndex == portIndex && x.ecgIndex != -1) || (x.portIndex == portIndex && x.groupIndex < group.index && x.groupIndex != -1)
                ).ToList();

            if (objectSameChanSameDevStartID.Count == 0)
                return 0;

            return (objectSameChanSameDevStartID.OrderByDescending(x => x.configID).First().configID + 1);
        }

        /// <summary>
        /// Broadcast goes after everything on this port and on lower ports, so it is the last block
        /// of the port.
        /// </summary>
        private int CalculteIdToInsertBroadcast(int portIndex)
        {
            // Every row of this port counts, broadcast rows included, so a second call without
            // deleting appends after the first block.
            var objectSameChanSameDevStartID = mExternal._dlObjects.Where(x => x.portIndex <= portIndex).ToList();

            if (objectSameChanSameDevStartID.Count == 0)
                return 0;

            return (objectSameChanSameDevStartID.OrderByDescending(x => x.configID).First().configID + 1);
        }

        private void DeleteECGSignals(int portIndex, DaliECG newECG, int index = -1)
        {
            // RemoveECG passes an explicit index to reach rows still tagged with an ECG's former
            // idx.
            if (index == -1)
                index = newECG.idx;
            // Group and broadcast rows carry ecgIndex -1 and do not match, provided index itself
            // is not -1.
            var lstSorted = mExternal._dlObjects.Where(x => x.ecgIndex == index && x.portIndex == portIndex).OrderByDescending(x => x.configID).ToList();
            foreach (var x in lstSorted)
            {
                DeleteObject(x.configID);
            }
        }

        private void DeleteBroadcastSignals(int portIndex)
        {
            // Matched by type and port, so the port's group and ECG rows stay.
            var lstSorted = mExternal._dlObjects.Where(x => x.type == DALISignalType.BDCAST && x.portIndex == portIndex).OrderByDescending(x => x.configID).ToList();
            foreach (var x in lstSorted)
            {
                DeleteObject(x.configID);
            }
        }

        private void DeleteGroupSignals(int portIndex, DaliGroup group)
        {
            // Matched by groupIndex and port. ECG and broadcast rows carry groupIndex -1 and do
            // not match a real group index.
            var lstSorted = mExternal._dlObjects.Where(x => x.groupIndex == group.index && x.portIndex == portIndex).OrderByDescending(x => x.configID).ToList();
            foreach (var x in lstSorted)
            {
                DeleteObject(x.configID);
            }
        }
        
        private string GetAllowedValues(int signalSpecIndex)
        {
            // Bracketed text appended to the description. Bit lists read from b7 down to b0.
            switch (signalSpecIndex)
            {
                case (SIG_KNX_DALI_ERR):
                    return "[0-OK, 1-Ballast / Lamp Failure]";
                case (SIG_KNX_DALI_TRIGGER_MULTISTATUS):
                    return "[0-Update Finished, 1-Trigger Update]";
                case (SIG_KNX_DALI_STATUS):
                    return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";
                case (SIG_KNX_DALI_ACTUAL_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_DEVICE_TYPE):
                    return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";
                case (SIG_KNX_DALI_PHYSICAL_MINIMUM):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_MIN_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_MAX_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_POWERON_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_SYSFAILURE_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_FADETIME):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_FADERATE):
                    return "[1 to 15]";
                case (SIG_KNX_DALI_ARC_POWERLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_ARC_POWERONOFF):
                    return "[0-Off; 1-100 %]";
                case (SIG_KNX_DALI_STEP_UPDOWN):
                    return "[0-Step Down, 1-Step Up]";
                case (SIG_KNX_DALI_RECALL_MINLEVEL):
                    return "[1-Recall Min Level]";
                case (SIG_KNX_DALI_RECALL_MAXLEVEL):
                    return "[1-Recall Max Level]";
                case (SIG_KNX_DALI_GOTO_SCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_STORE_CURRLEVEL_ASSCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_CLEARREMOVE_SCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_ADD_GROUP):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_DEL_GROUP):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_SET_FADETIME):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_SET_FADERATE):
                    return "[1 to 15]";
                case (SIG_KNX_DALI_SET_MINLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_SET_MAXLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_SET_POWERON_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_SET_SYSFAILURE_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_BURNINTIME_PERIOD):
                    return "[1 to 254 hours]";

                case (SIG_KNX_DALI_EMG_FAIL_STATUS): //Failure Status
                    return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";
                case (SIG_KNX_DALI_EMG_MODE): //Emergency Mode
                    return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";
                case (SIG_KNX_DALI_EMG_STATUS): //Emergency Status
                    return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";
                case (SIG_KNX_DALI_EMG_BATTCHARGE):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_EMG_FUNCTEST_TIMING):
                    return "[0 to 16384 hours]";
                case (SIG_KNX_DALI_EMG_DURTEST_TIMING):
                    return "[0 to 16384 hours]";
                case (SIG_KNX_DALI_EMG_FUNCTEST_INTERVAL):
                    return "[0-Disabled, 1 to 255 days]";
                case (SIG_KNX_DALI_EMG_DURTEST_INTERVAL):
                    return "[0-Disabled, 1 to 97 weeks]";
                case (SIG_KNX_DALI_EMG_TESTEXEC_TOUT):
                    return "[0 to 255 days]";
                case (SIG_KNX_DALI_EMG_PROLONGTIME):
                    return "[0 to 127,5 minutes]";
                case (SIG_KNX_DALI_EMG_DURATIONTEST_RES):
                    return "[0 to 510 minutes]";
                case (SIG_KNX_DALI_EMG_OPERATIONTIME):
                    return "[0 to 1016 hours]";
                case (SIG_KNX_DALI_EMG_EMERGENCY_LEVEL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_EMG_EMERGENCY_MINLEVEL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_EMG_EMERGENCY_MAXLEVEL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_EMG_RATED_DURATION):
                    return "[0 to 510 minutes]";
                case (SIG_KNX_DALI_EMG_FEATURES):
                    return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";
                case (SIG_KNX_DALI_EMG_EMERGENCY_TIME):
                    return "[0 to 254 hours]";
                case (SIG_KNX_DALI_EMG_REST):
                    return "[1-Extinguish Lamp]";
                case (SIG_KNX_DALI_EMG_INHIBIT):
                    return "[1-Start Inhibit mode]";
                case (SIG_KNX_DALI_EMG_RESET_INHIBIT):
                    return "[1-Cancel Inhibit Mode]";
                case (SIG_KNX_DALI_EMG_START_FUNC_TEST):
                    return "[1-Start Function Test]";
                case (SIG_KNX_DALI_EMG_START_DURATION_TEST):
                    return "[1-Start Duration Test]";
                case (SIG_KNX_DALI_EMG_STOP_TEST):
                    return "[1-Stop Function/Duration Test]";
                case (SIG_KNX_DALI_EMG_RESET_FUNC_TEST):
                    return "[1-Reset Function Flag]";
                case (SIG_KNX_DALI_EMG_RESET_DURATION_TEST):
                    return "[1-Reset Duration Flag]";
                case (SIG_KNX_DALI_EMG_RESET_LAMPTIME):
                    return "[1-Lamp Emergency Time Reset]";
                case (SIG_KNX_DALI_EMG_STORE_TEST_TOUT):
                    return "[0 to 255 days]";
                case (SIG_KNX_DALI_EMG_STORE_PROLONGTIME):
                    return "[0 to 127,5 minutes]";
                case (SIG_KNX_DALI_EMG_STORE_FUNCTEST_INTERVAL):
                    return "[0-Disabled, 1 to 255 days]";
                case (SIG_KNX_DALI_EMG_STORE_FUNCDUR_INTERVAL):
                    return "[0-Disabled, 1 to 97 weeks]";
                case (SIG_KNX_DALI_EMG_STORE_EMG_LEVEL):
                    return "[0 to 100 %]";

                case (SIG_KNX_DALI_LED_FAIL_STATUS): //Failure Status
                    return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";
                case (SIG_KNX_DALI_LED_GEARTYPE): //Gear Type
                    return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";
                case (SIG_KNX_DALI_LED_DIMCURVE): //Dimming Curve
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case (SIG_KNX_DALI_LED_ALLOWED_OPMODES): //Possible Operating Modes
                    return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";
                case (SIG_KNX_DALI_LED_FEATURES): //Features
                    return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";
                case (SIG_KNX_DALI_LED_REFRUNNING): //Ref Running - switch
                    return "[0-No, 1-Yes]";
                case (SIG_KNX_DALI_LED_CURPROTECTOR): //Current Protector
                    return "[0-Disabled, 1-Enabled]";
                case (SIG_KNX_DALI_LED_OPMODE): //Operating Mode
                    return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";
                case (SIG_KNX_DALI_LED_FAST_FADETIME): //Fast Fade Time
                    return "[0 to 27]";
                case (SIG_KNX_DALI_LED_MINFAST_FADETIME): //Min Fast Fade Time
                    return "[0 to 27]";
                case (SIG_KNX_DALI_LED_REF_SYSPOWER): //Reference System Power
                    return "[1-Trigger DALI Power Referencing]";
                case (SIG_KNX_DALI_LED_ENABLE_DISABLE_CURRPROTECT): //Enable/Disable Current Protection
                    return "[0-Disable, 1-Enable]";
                case (SIG_KNX_DALI_LED_SELECT_DIMCURVE): //Select Dimming Curve
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case (SIG_KNX_DALI_LED_STORE_FASTFADETIME): //Store Fast Fade Time
                    return "[0 to 27]";

                case (SIG_KNX_DALI_GROUP_ARCPOWER_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_GROUP_ARC_POWERONOFF):
                    return "[0-Off; 1-100 %]";
                case (SIG_KNX_DALI_GROUP_STEP_UPDOWN):
                    return "[0-Step Down, 1-Step Up]";
                case (SIG_KNX_DALI_GROUP_RECALL_MINLEVEL):
                    return "[1-Recall Min Level]";
                case (SIG_KNX_DALI_GROUP_RECALL_MAXLEVEL):
                    return "[1-Recall Max Level]";
                case (SIG_KNX_DALI_GROUP_GOTO_SCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_GROUP_STORE_CURRLEVAN_ASSCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_GROUP_CLEARREMOVE_SCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_GROUP_SET_FADETIME):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_GROUP_SET_FADERATE):
                    return "[1 to 15]";
                case (SIG_KNX_DALI_GROUP_SET_MINLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_GROUP_SET_MAXLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_GROUP_SET_POWERON_LVLTIME):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_GROUP_SET_SYSFAILURE_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_GROUP_BURNINTIME_STATUS):
                    return "[0-Stopped, 1-Running]";
                case (SIG_KNX_DALI_GROUP_BURNINTIME):
                    return "[0-Stop, 1-Start]";

                case (SIG_KNX_DALI_BDCAST_ARCPOWER_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_BDCAST_ARC_POWER_ONOFF):
                    return "[0-Off; 1-100 %]";
                case (SIG_KNX_DALI_BDCAST_STEP_UPDOWN):
                    return "[0-Step Down, 1-Step Up]";
                case (SIG_KNX_DALI_BDCAST_RECALL_MINLEVEL):
                    return "[1-Recall Min Level]";
                case (SIG_KNX_DALI_BDCAST_RECALL_MAXLEVEL):
                    return "[1-Recall Max Level]";
                case (SIG_KNX_DALI_BDCAST_GOTO_SCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_BDCAST_STORE_CURRLVL_ASSCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_BDCAST_CLEARREMOVE_SCENE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_BDCAST_SET_FADERATE):
                    return "[0 to 15]";
                case (SIG_KNX_DALI_BDCAST_SET_FADETIME):
                    return "[1 to 15]";
                case (SIG_KNX_DALI_BDCAST_SET_MINLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_BDCAST_SET_MAXLVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_BDCAST_SET_POWERON_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_BDCAST_SET_SYSFAILURE_LVL):
                    return "[0 to 100 %]";
                case (SIG_KNX_DALI_BDCAST_BURNINTIME_STATUS):
                    return "[0-Stopped, 1-Running]";
                case (SIG_KNX_DALI_BDCAST_BURNINTIME):
                    return "[0-Stop, 1-Start]";

                default:
                    return "";
            }
        }
        #endregion

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // The tooltip comes from the DALI signal number and type of the row at objIndex.
            var externalObject = mExternal._dlObjects[objIndex];
            return JalvirixDALI.GetSignalAllowedValues(externalObject.signalIndex, externalObject.type);
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            // The version test compares against the running application's version.
            if(projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))      
                return true;
            return false;
        }

        /// <summary>
        /// Conversions are reset, both lists are cleared and rebuilt port by port with broadcast
        /// last, and then user settings are copied back from the saved copies.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Operations and filters are reset first, because the rebuilt DALI rows refer to
            // operations by position.
            InitializeConversions();
            //Create a temp copy of both object lists
            List<KNXComObject> copyList = mInternal._knxObjects.ToList();
            // Copies of both lists. RestoreUserConfig reads them after the live lists are rebuilt.
            List<DaliObject> copyListB = mExternal._dlObjects.ToList();

            //Delete and recreate all signals
            mInternal._knxObjects.Clear();
            mExternal._dlObjects.Clear();

            // Ports are rebuilt in order 0.._portsCount-1, each with generateSignals true, so
            // groups and ECGs are recreated and save and grid events fire at each step.
            for(int port = 0; port < mExternal._portsCount; ++port)
            {
                InitializeSinglePort(mExternal._portsList[port], new MyEventArgs(new object[] { mExternal._portsList[port].index, true }));
            }
            // Broadcast rows are added after all ports. Each block still lands behind its own
            // port's rows and ahead of higher ports.
            for (int port = 0; port < mExternal._portsCount; ++port)
            {
                InitializeBroadcastSignals(mExternal._portsList[port]);
            }
            // Settings are copied back after every row exists, so matches are found at their final
            // positions.
            RestoreUserConfig(copyList, copyListB);
        }

        /// <summary>
        /// Old rows are matched to new rows by the identity of the DALI object (ECG, group, port,
        /// signal, type). The found index is used on the KNX list too, which relies on both lists
        /// being aligned. Rows with no match are dropped. Only the enable flag, addresses and the
        /// Ri, U and T flags carry over.
        /// </summary>
        private void RestoreUserConfig(List<KNXComObject> _userKNXObjects, List<DaliObject> _userDALIObjects)
        {
            // The KNX copy's length bounds the loop and the DALI copy is read at the same i, so
            // the saved lists must have been aligned.
            for (int i = 0; i < _userKNXObjects.Count; ++i)
            {
                //Look for the same objects in new version
                var searchIndex = mExternal._dlObjects.FindIndex(x => (x.ecgIndex == _userDALIObjects[i].ecgIndex && x.groupIndex == _userDALIObjects[i].groupIndex &&
                x.portIndex == _userDALIObjects[i].portIndex && x.signalIndex == _userDALIObjects[i].signalIndex && x.type == _userDALIObjects[i].type));

                // Example: a row for ECG 2, signal 6 saved at position 60 and rebuilt at 88 takes
                // its settings from old row 60. New rows that nothing matches keep their generated
                // defaults.
                if (searchIndex != -1)
                {
                    var obj = mInternal._knxObjects[searchIndex];
                    obj.commEnabled = _userKNXObjects[i].commEnabled;
                    obj.sendingAddress = _userKNXObjects[i].sendingAddress;
                    obj.listeningAddresses = _userKNXObjects[i].listeningAddresses;
                    obj.Ri = _userKNXObjects[i].Ri;
                    obj.U = _userKNXObjects[i].U;
                    obj.T = _userKNXObjects[i].T;
                    mInternal._knxObjects[searchIndex] = obj;
                }
            }
        }

        /// <summary>
        /// Operation IDs 0..4 are fixed by list position and are referenced by the DALI objects
        /// created above. ID 3 scales 0..100 onto 0..254.
        /// </summary>
        private void InitializeConversions()
        {
            // Clearing filters drops every user-defined filter as well.
            mOperations.Clear();
            mFilters.Clear();
            // Each operation's first argument equals its list position. UpdateConversionIndexes
            // treats IDs as positions and removes any past Count - 1.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 0.0f, 2.0f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, 0.0f, 0.5f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.ARITH, 0.0f, 0.25f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.SCALE, 0.0f, 100.0f, 0, 254)); //DALI percentage
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.ARITH, 0.0f, 4.0f, 0, 0));
            // Remappings are cleared along with the conversions.
            mRemappings.Clear();
        }

        /// <summary>
        /// A border is drawn where the ECG, group or bi index changes from the previous row. Past
        /// the last row, no border is drawn.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // cfgID equal to the row count means one past the last row.
                if(cfgID == mExternal._dlObjects.Count)
                {
                    return false;
                }
                // Example: with lastIndex 41 (ECG 0) and cfgID 42 (ECG 1), the ecgIndex values
                // differ and a border is drawn.
                if ((mExternal._dlObjects[cfgID].ecgIndex != mExternal._dlObjects[lastIndex].ecgIndex) ||
                        (mExternal._dlObjects[cfgID].groupIndex != mExternal._dlObjects[lastIndex].groupIndex) ||
                        (mExternal._dlObjects[cfgID].biIndex != mExternal._dlObjects[lastIndex].biIndex))
                {
                    return true;
                }
                return false;
            }
            catch(Exception e)
            {
                // Any other bad index, such as cfgID past the end or a negative lastIndex, is
                // logged and draws no border.
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// External columns follow the internal ones, so they are validated with the offset
        /// subtracted. Column indices beyond both ranges are accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, Object formattedValue, out string errorMessage)
        {
            // Example: with 12 KNX and 5 DALI columns, column 14 is checked as DALI column 2, and
            // column 17 is accepted unchecked.
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }

            if (colIndex < mInternal.columnsCount || colIndex >= (mInternal.columnsCount + mExternal.columnsCount))
            {
                return true;
            }

            return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
        }
    }
}
