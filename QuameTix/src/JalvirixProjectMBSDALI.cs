/*
 * Keeps a Modbus slave side and a DALI side as two parallel object lists, so entry i of one always
 * pairs with entry i of the other. It turns port, ECG, group, broadcast and binary-input edits
 * from the DALI form into matching row blocks on both lists. Each block is placed in four steps:
 * find its slot, shift later configIDs, create the rows, then re-sort by configID, so list
 * position equals configID again. DeleteObject removes an entry from both sides and renumbers
 * them. PreXBLActions builds sorted, cross-linked enabled lists, and the 0MS and 1DL value lines
 * are resolved against those lists.
 */
using MetroFramework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// All signal rows live in two lists owned by the side objects, mInternal._mbsObjects and
    /// mExternal._dlObjects, and every method here keeps them the same length and in the same
    /// order. Ports, ECGs, groups and binary inputs live in mExternal._portsList. When the DALI
    /// form changes them, a handler here adds or removes whole row blocks, so the grid always shows
    /// one row per pair. Many lookups index the lists with a configID directly, which only works
    /// while configID equals position.
    /// </summary>
    class JalvirixProjectMBSDALI : JalvirixProject
    {
        /// <summary>
        /// These four events are how the project reports back to the grid and to the save
        /// indicator. Each is invoked as a plain delegate call, so the owner must subscribe to all
        /// four before forms are loaded or the internal side fires. The grid, dirty and stop events
        /// are raised with an empty string as sender. Only UpdateThisSignalGridView carries a real
        /// object: the CellModification sent by the internal side.
        /// </summary>
        public override event System.EventHandler UpdateSignalsGridView;
        public override event System.EventHandler UpdateThisSignalGridView;
        public override event System.EventHandler UpdateNeedSave;
        public override event System.EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Control gear signal ids. GetRegisterFromSpecIndex turns each one into the offset of a
        /// Modbus row inside its ECG's 100-register slice, and the description and allowed-value
        /// switches turn it into the row text. Several of these constants are also passed elsewhere
        /// for their number alone: 16 as a CreateMBSObject argument and as the short-address
        /// modulus, 14 and 19 as block sizes, 20 and 25 as register strides, and 10, 11, 12 and up
        /// as DALI signal indexes. Changing a value here changes all of those uses.
        /// </summary>
        public const int SIG_DALI_ERR = 1;
        public const int SIG_DALI_TRIGGER_MULTISTATUS = 4;
        public const int SIG_DALI_STATUS = 5;
        public const int SIG_DALI_ACTUAL_LVL = 6;
        public const int SIG_DALI_DEVICE_TYPE = 7;
        public const int SIG_DALI_PHYSICAL_MINIMUM = 8;
        public const int SIG_DALI_MIN_LVL = 9;
        public const int SIG_DALI_MAX_LVL = 10;
        public const int SIG_DALI_POWERON_LVL = 11;
        public const int SIG_DALI_SYSFAILURE_LVL = 12;
        public const int SIG_DALI_FADETIME = 13;
        public const int SIG_DALI_FADERATE = 14;
        public const int SIG_DALI_ARC_POWERLVL = 15;
        public const int SIG_DALI_ARC_POWERONOFF = 16;
        public const int SIG_DALI_STEP_UPDOWN = 17;
        public const int SIG_DALI_RECALL_MINLEVEL = 18;
        public const int SIG_DALI_RECALL_MAXLEVEL = 19;
        public const int SIG_DALI_GOTO_SCENE = 20;
        public const int SIG_DALI_STORE_CURRLEVEL_ASSCENE = 21;
        public const int SIG_DALI_CLEARREMOVE_SCENE = 22;
        public const int SIG_DALI_SET_FADETIME = 23;
        public const int SIG_DALI_SET_FADERATE = 24;
        public const int SIG_DALI_SET_MINLVL = 25;
        public const int SIG_DALI_SET_MAXLVL = 26;
        public const int SIG_DALI_SET_POWERON_LVL = 27;
        public const int SIG_DALI_SET_SYSFAILURE_LVL = 28;
        public const int SIG_DALI_ADD_GROUP = 29;
        public const int SIG_DALI_DEL_GROUP = 30;
        public const int SIG_DALI_BURNINTIME_PERIOD = 35;
        public const int SIG_DALI_EMG_FAIL_STATUS = 42;
        public const int SIG_DALI_EMG_MODE = 43;
        public const int SIG_DALI_EMG_STATUS = 44;
        public const int SIG_DALI_EMG_BATTCHARGE = 45;
        public const int SIG_DALI_EMG_FUNCTEST_TIMING = 46;
        public const int SIG_DALI_EMG_DURTEST_TIMING = 47;
        public const int SIG_DALI_EMG_FUNCTEST_INTERVAL = 48;
        public const int SIG_DALI_EMG_DURTEST_INTERVAL = 49;
        public const int SIG_DALI_EMG_TESTEXEC_TOUT = 50;
        public const int SIG_DALI_EMG_PROLONGTIME = 51;
        public const int SIG_DALI_EMG_DURATIONTEST_RES = 52;
        public const int SIG_DALI_EMG_OPERATIONTIME = 53;
        public const int SIG_DALI_EMG_EMERGENCY_LEVEL = 54;
        public const int SIG_DALI_EMG_EMERGENCY_MINLEVEL = 55;
        public const int SIG_DALI_EMG_EMERGENCY_MAXLEVEL = 56;
        public const int SIG_DALI_EMG_RATED_DURATION = 57;
        public const int SIG_DALI_EMG_FEATURES = 58;
        public const int SIG_DALI_EMG_EMERGENCY_TIME = 59;
        public const int SIG_DALI_EMG_REST = 60;
        public const int SIG_DALI_EMG_INHIBIT = 61;
        public const int SIG_DALI_EMG_RESET_INHIBIT = 62;
        public const int SIG_DALI_EMG_START_FUNC_TEST = 63;
        public const int SIG_DALI_EMG_START_DURATION_TEST = 64;
        public const int SIG_DALI_EMG_STOP_TEST = 65;
        public const int SIG_DALI_EMG_RESET_FUNC_TEST = 66;
        public const int SIG_DALI_EMG_RESET_DURATION_TEST = 67;
        public const int SIG_DALI_EMG_RESET_LAMPTIME = 68;
        public const int SIG_DALI_EMG_STORE_TEST_TOUT = 69;
        public const int SIG_DALI_EMG_STORE_PROLONGTIME = 70;
        public const int SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL = 71;
        public const int SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL = 72;
        public const int SIG_DALI_EMG_STORE_EMG_LEVEL = 73;
        public const int SIG_DALI_LED_FAIL_STATUS = 80;
        public const int SIG_DALI_LED_GEARTYPE = 81;
        public const int SIG_DALI_LED_DIMCURVE = 82;
        public const int SIG_DALI_LED_ALLOWED_OPMODES = 83;
        public const int SIG_DALI_LED_FEATURES = 84;
        public const int SIG_DALI_LED_REFRUNNING = 85;
        public const int SIG_DALI_LED_CURPROTECTOR = 86;
        public const int SIG_DALI_LED_OPMODE = 87;
        public const int SIG_DALI_LED_FAST_FADETIME = 88;
        public const int SIG_DALI_LED_MINFAST_FADETIME = 89;
        public const int SIG_DALI_LED_REF_SYSPOWER = 90;
        public const int SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT = 91;
        public const int SIG_DALI_LED_SELECT_DIMCURVE = 92;
        public const int SIG_DALI_LED_STORE_FASTFADETIME = 93;

        /// <summary>
        /// Group ids start at 6400. GetRegisterFromSpecIndex adds 20 for each group index, and the
        /// fourteen group rows use ids 6400 to 6413, so every group's registers fit inside its own
        /// 20-wide stride. The ids must stay below the broadcast range at 6800 for the families to
        /// stay apart within a port.
        /// </summary>
        public const int SIG_DALI_GROUP_ARCPOWER_LVL = 6400;
        public const int SIG_DALI_GROUP_ARC_POWERONOFF = 6401;
        public const int SIG_DALI_GROUP_STEP_UPDOWN = 6402;
        public const int SIG_DALI_GROUP_RECALL_MINLEVEL = 6403;
        public const int SIG_DALI_GROUP_RECALL_MAXLEVEL = 6404;
        public const int SIG_DALI_GROUP_GOTO_SCENE = 6405;
        public const int SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE = 6406;
        public const int SIG_DALI_GROUP_CLEARREMOVE_SCENE = 6407;
        public const int SIG_DALI_GROUP_SET_FADETIME = 6408;
        public const int SIG_DALI_GROUP_SET_FADERATE = 6409;
        public const int SIG_DALI_GROUP_SET_MINLVL = 6410;
        public const int SIG_DALI_GROUP_SET_MAXLVL = 6411;
        public const int SIG_DALI_GROUP_SET_POWERON_LVLTIME = 6412;
        public const int SIG_DALI_GROUP_SET_SYSFAILURE_LVL = 6413;
        public const int SIG_DALI_GROUP_BURNINTIME_STATUS = 6414;
        public const int SIG_DALI_GROUP_BURNINTIME = 6415;

        /// <summary>
        /// Broadcast ids are used unchanged as offsets inside the port's 7000-register block,
        /// because each port holds a single broadcast block and needs no per-index stride. The
        /// fourteen rows built by CreateSignalsWithParamsBroadcast take 6800 to 6813, which keeps
        /// them between the group range and the binary-input range that starts at 6900.
        /// </summary>
        public const int SIG_DALI_BDCAST_ARCPOWER_LVL = 6800;
        public const int SIG_DALI_BDCAST_ARC_POWER_ONOFF = 6801;
        public const int SIG_DALI_BDCAST_STEP_UPDOWN = 6802;
        public const int SIG_DALI_BDCAST_RECALL_MINLEVEL = 6803;
        public const int SIG_DALI_BDCAST_RECALL_MAXLEVEL = 6804;
        public const int SIG_DALI_BDCAST_GOTO_SCENE = 6805;
        public const int SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE = 6806;
        public const int SIG_DALI_BDCAST_CLEARREMOVE_SCENE = 6807;
        public const int SIG_DALI_BDCAST_SET_FADERATE = 6808;
        public const int SIG_DALI_BDCAST_SET_FADETIME = 6809;
        public const int SIG_DALI_BDCAST_SET_MINLVL = 6810;
        public const int SIG_DALI_BDCAST_SET_MAXLEVEL = 6811;
        public const int SIG_DALI_BDCAST_SET_POWERON_LVL = 6812;
        public const int SIG_DALI_BDCAST_SET_SYSFAILURE_LVL = 6813;
        public const int SIG_DALI_BDCAST_BURNINTIME_STATUS = 6814;
        public const int SIG_DALI_BDCAST_BURNINTIME = 6815;

        /// <summary>
        /// Binary input read ids. Together with the nine SET ids below, they make 19 rows per
        /// input, which is the count GetSignalsToAddBI returns. GetRegisterFromSpecIndex spaces
        /// inputs 25 apart, so offsets 0 to 18 of one input never reach the registers of the next.
        /// </summary>
        public const int SIG_DALI_BI_STATUS = 6900;
        public const int SIG_DALI_BI_MODE = 6901;
        public const int SIG_DALI_BI_SWITCH_CONFIG = 6902;
        public const int SIG_DALI_BI_SWITCH_LEVEL = 6903;
        public const int SIG_DALI_BI_SWITCH_SCENE = 6904;
        public const int SIG_DALI_BI_DIMMER_STEPMODE = 6905;
        public const int SIG_DALI_BI_DIMMER_STEPTIME = 6906;
        public const int SIG_DALI_BI_TARGET_MODE = 6907;
        public const int SIG_DALI_BI_TARGET_GROUP = 6908;
        public const int SIG_DALI_BI_TARGET_SA = 6909;

        /// <summary>
        /// Each SET id is its read id plus nine, from mode (6901 becomes 6910) to target short
        /// address (6909 becomes 6918). The status id 6900 has no SET partner. That is why each
        /// input has ten read rows and nine SET rows.
        /// </summary>
        public const int SIG_DALI_BI_SET_MODE = 6910;
        public const int SIG_DALI_BI_SET_SWITCH_CONFIG = 6911;
        public const int SIG_DALI_BI_SET_SWITCH_LEVEL = 6912;
        public const int SIG_DALI_BI_SET_SWITCH_SCENE = 6913;
        public const int SIG_DALI_BI_SET_DIMMER_STEPMODE = 6914;
        public const int SIG_DALI_BI_SET_DIMMER_STEPTIME = 6915;
        public const int SIG_DALI_BI_SET_TARGET_MODE = 6916;
        public const int SIG_DALI_BI_SET_TARGET_GROUP = 6917;
        public const int SIG_DALI_BI_SET_TARGET_SA = 6918;

        /// <summary>
        /// Modbus side. It holds the slave settings, the full row list _mbsObjects shown in the
        /// grid, and the enabled, sorted export list _enabledMbsObjects that PreXBLActions
        /// rebuilds. Its maxObjects is set by the license methods, and its objectsCount is
        /// refreshed by every create and delete path here.
        /// </summary>
        private InternalMBS mInternal;
        /// <summary>
        /// DALI side. It holds the port list with each port's ECGs, groups and binary inputs, the
        /// row list _dlObjects that runs parallel to _mbsObjects, and the enabled export lists. Its
        /// limits maxECG and maxPorts come from UpdateProjectLicense, and InitializeComms hands
        /// them to the DALI form.
        /// </summary>
        private ExternalDALI mExternal;

        // errors used when checking project
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        private int licenseType;

        /// <summary>
        /// Set by InitializeComms and passed to mExternal.LoadFormOptions by
        /// LoadExternalConfigOptions. It holds null until InitializeComms has run, so if the calls
        /// come in the other order, the external options are loaded with a null communication
        /// object.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// Only OEMCode.DALLETRO maps to IBOX_MBTCP_DALI_i. IBC and every other OEM code fall
        /// through to IBOX_MBS_DALI, because the test is a single equality with an else.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                // The compatibility id depends only on the OEM code, not on the project contents.
                if (JalvirixOEM.Code == OEMCode.DALLETRO)
                    return CompID.IBOX_MBTCP_DALI_i;
                else
                    return CompID.IBOX_MBS_DALI;
            }

            set
            {
                // Assignments are ignored. The value is always derived from the OEM.
                return;
            }
        }

        /// <summary>
        /// The protocol enums go to the base class, but the two sides built here are fixed: an
        /// InternalMBS, and an ExternalDALI that is told its partner is MBS. The internal side's
        /// two grid events are wired to UpdateSignals and UpdateThisSignal, which re-raise them as
        /// this project's own events. The OEM code that is current at construction is added to
        /// oemCodes.
        /// </summary>
        public JalvirixProjectMBSDALI(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external)
            : base(_internal, _external)
        {
            mInternal = new InternalMBS(false);
            mInternal.UpdateSignalsGridViewInternal += new System.EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new System.EventHandler(UpdateThisSignal);
            mExternal = new ExternalDALI(INTERNAL_PROTOCOLS.MBS);
            oemCodes.Add((int)JalvirixOEM.Code);
        }

        /// <summary>
        /// Loading and saving are forwarded unchanged to the side that owns the data. The XML
        /// layout of each side is therefore defined by InternalMBS or ExternalDALI, not by this
        /// class.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// The node is received by reference but passed on by value. The caller gets back the
        /// element returned by GetXMLProtocol; the node variable is not changed here.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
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
        /// Prepares the export in stages, each reading ids left by the one before. First it
        /// collects enabled rows whose DALI devices are valid. Then it sorts the MBS copies and
        /// relinks DALI externalIDs to the sorted positions. Next it stamps conversion ids and
        /// compacts ECG indexes per port. Last, it replaces MBS externalIDs with built DALI
        /// identifiers. Running these stages in another order breaks the links between the two
        /// enabled lists.
        /// </summary>
        public override void PreXBLActions()
        {
            // The enabled lists are rebuilt from scratch on every XBL export. Until the lists are
            // re-sorted, each MBS externalID temporarily holds its position in the DALI enabled
            // list.
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mExternal._enabledDlbjects = new List<DaliObject>();
            mExternal._enabledDLECG = new List<List<DaliECG>>();

            // Reading _dlObjects[i] for each _mbsObjects[i] relies on both lists having the same
            // length and order. DeleteObject and the block builders keep this, because each of
            // them adds or removes the same number of entries on both sides.
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                if (mInternal._mbsObjects[i].isEnabled)
                {
                    // MBS and DALI lists are parallel: entry i of one always pairs with entry i of
                    // the other. An enabled row is exported only when its DALI device is also
                    // valid.
                    if (mExternal.IsValidDevice(mExternal._dlObjects[i]))
                    {
                        MBSObject tempMBS = mInternal._mbsObjects[i];
                        // Example: if rows 0, 3 and 4 are enabled and have valid devices, they get
                        // externalIDs 0, 1 and 2. These are the positions their DALI partners take
                        // in _enabledDlbjects, so the id links the two enabled lists until the
                        // sort.
                        tempMBS.externalID = (Int16)mInternal._enabledMbsObjects.Count;
                        mInternal._enabledMbsObjects.Add(tempMBS);
                        mExternal._enabledDlbjects.Add(mExternal._dlObjects[i]);
                    }
                }
            }

            //P0018 sort MBS and DALI list
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            // OrderBy is a stable sort, so sorting by bit and then by address leaves rows ordered
            // by address, with rows of equal address kept in bit order. Example: (address 5, bit
            // 2), (5, 0), (3, 1) becomes (3, 1), (5, 0), (5, 2). Swapping the two calls would
            // order the rows by bit first.
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.address).ToList();

            // The DALI objects keep their order. Only their externalID is pointed back at the new
            // sorted MBS position, so either side can find its partner after the sort.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                // extID still holds the row's position in the DALI enabled list from the
                // collection loop. Example: if the MBS row collected second moves to sorted
                // position 0, DALI entry 1 gets externalID 0. The DALI side can then find its
                // sorted MBS partner.
                int extID = mInternal._enabledMbsObjects[i].externalID;

                if (extID != -1)
                {
                    DaliObject tempDALI = mExternal._enabledDlbjects[extID];
                    tempDALI.externalID = (Int16)i;
                    mExternal._enabledDlbjects[extID] = tempDALI;
                }
            }
            //end P0018

            CreateConversionsTable();

            // One entry is added to _enabledDLECG for each port, in _portsList order, even when
            // the port has no enabled, addressed ECG. Its index therefore lines up with the port's
            // position in _portsList.
            for (int p = 0; p < mExternal._portsList.Count; p++)
            { 
                List<DaliECG> portECG = new List<DaliECG>();
                // ecgIndex is rewritten from the configured ECG index to the ECG's position among
                // the enabled, addressed ECGs of its port. This must match the index order of
                // _enabledDLECG.
                for (int i = 0; i < mExternal._portsList[p].ecgList.Count; i++)
                {
                    // ECGs with address -1 are treated as unassigned and left out of the exported
                    // ECG list.
                    if (mExternal._portsList[p].ecgList[i].enabled && mExternal._portsList[p].ecgList[i].addr != -1)
                    {
                        // Every enabled DALI object of this ECG on this port is retargeted, not
                        // only the first one found. The port is matched here by its index field,
                        // while the last stage uses portIndex as a position in _portsList. The two
                        // are expected to agree.
                        for (int j = 0; j < mExternal._enabledDlbjects.Count; j++)
                        {
                            if (mExternal._enabledDlbjects[j].ecgIndex == mExternal._portsList[p].ecgList[i].idx &&
                                mExternal._enabledDlbjects[j].portIndex == mExternal._portsList[p].index)
                            {
                                DaliObject tempDALI = mExternal._enabledDlbjects[j];
                                // Example: on a port whose enabled, addressed ECGs have idx 2, 5
                                // and 9, their DALI objects get ecgIndex 0, 1 and 2. These match
                                // where each ECG lands in portECG.
                                tempDALI.ecgIndex = portECG.Count;
                                mExternal._enabledDlbjects[j] = tempDALI;
                            }
                        }
                        
                        // The ECG record is added unchanged. It keeps its configured idx, while
                        // its DALI objects now refer to its position in this port's list.
                        portECG.Add(mExternal._portsList[p].ecgList[i]);
                    }
                }
                mExternal._enabledDLECG.Add(portECG);
            }

            // This runs last because it needs both the sorted positions and the compacted
            // ecgIndex. After it, the MBS externalID holds the constructed DALI identifier instead
            // of a list position.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                //S0014 ignore errors at the beginning
                MBSObject tempMBS = mInternal._enabledMbsObjects[i];
                // The MBS externalID still holds the DALI enabled-list position set during
                // collection, because the sort step rewrote only the DALI side. That is why this
                // lookup lands on the row's own partner.
                DaliObject tempOBJ = mExternal._enabledDlbjects[tempMBS.externalID];
                // The identifier is built from the DALI object, using its compacted ecgIndex, and
                // from the channelID of the port found by treating portIndex as a list position.
                // CreateAskValueLine builds the DALI ask id with the same call.
                tempMBS.externalID = JalvirixDALI.ConstructDaliExternalID(tempOBJ, mExternal._portsList[tempOBJ.portIndex].channelID);
                mInternal._enabledMbsObjects[i] = tempMBS;
            }
        }

        /// <summary>
        /// Rebuilds activeConversions from an empty list on each export. It stamps every enabled
        /// row, MBS side first and DALI side after, with the id CreateConversionList returns. A row
        /// with neither filters nor operations gets 255 instead. Both passes append to the same
        /// activeConversions list, and each row is written back at its own position.
        /// </summary>
        void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            // activeMappings refers to the same list object as mRemappings, not to a copy. A later
            // change to mRemappings, such as the Clear in InitializeConversions, therefore shows
            // up in activeMappings too.
            activeMappings = mRemappings;

            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int conversionID = 255;
                if (mInternal._enabledMbsObjects[i].filterIDs.Count > 0 || mInternal._enabledMbsObjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledMbsObjects[i].filterIDs, mInternal._enabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                MBSObject temp = mInternal._enabledMbsObjects[i];
                temp.conversionID = (Int16)conversionID;
                mInternal._enabledMbsObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
                int conversionID = 255;

                if (mExternal._enabledDlbjects[i].filterIDs.Count > 0 || mExternal._enabledDlbjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledDlbjects[i].filterIDs, mExternal._enabledDlbjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                DaliObject temp = mExternal._enabledDlbjects[i];
                temp.conversionID = (Int16)conversionID;
                mExternal._enabledDlbjects[i] = temp;
            }
        }

        public override void PostXBLActions()
        {
            // nothing here
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                // Element 3 of the XBL info is expected to be an XBLNode holding the external
                // parameters. Any failure is logged and reported as false.
                mExternal.UpdateParametersFromXBL((XBLNode)XBLInfo[3]);
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        /// <summary>
        /// Called with the device's license string, and also from SetManualLicense when the manual
        /// choice is cleared and a device license is known. Every branch sets both sides to 10000
        /// objects, so the two object limits never differ after this call.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // The license string must be numeric, or Convert.ToInt32 throws.
            // SIG_DALI_EMG_START_DURATION_TEST is used for its value 64: 64 gives one port and 128
            // gives two. Every case caps ECGs at 64.
            Int32 lic = Convert.ToInt32(appLicense);
            // Limits are applied only while licenseType is 0.
            if (licenseType == 0)   //compatibility
            {
                if (lic == SIG_DALI_EMG_START_DURATION_TEST)     //64
                {
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = SIG_DALI_EMG_START_DURATION_TEST;
                    mExternal.maxPorts = 1;
                }
                else if (lic == 128)
                {
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = SIG_DALI_EMG_START_DURATION_TEST;
                    mExternal.maxPorts = 2;
                }
                else
                {
                    // For any other license, the object and ECG limits are set, but maxPorts keeps
                    // whatever value it had before.
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = SIG_DALI_EMG_START_DURATION_TEST;
                }
            }
        }

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Indexes 1 to 3 fix the object limit at 100, 500 or 3000. Any other index clears the
            // limit to -1 and, when a device license is known, applies it again.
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
                    // After this, GetMaxSignals reports -1 unless the device license call below
                    // sets 10000 again. With a null device license the limit stays at -1.
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                        UpdateProjectLicense(deviceLicense);
                    break;
            }
        }

        public override int GetActiveSignals()
        {
            int activeSignalsCount = 0;
            // All rows marked enabled are counted, including those whose DALI device is invalid.
            foreach (var element in mInternal._mbsObjects)
                if (element.isEnabled)
                    activeSignalsCount++;
            return activeSignalsCount;
        }

        /// <summary>
        /// Only the MBS limit is reported. This is enough because UpdateProjectLicense and
        /// SetManualLicense always set both sides to the same value.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Text shown next to a license value: 64 gives one channel, 128 gives two, and anything
        /// else gives a dash. Convert.ToInt32 throws on a non-numeric string and turns null into 0,
        /// which falls to the dash.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            switch (Convert.ToInt32(appLicense))
            {
                case SIG_DALI_EMG_START_DURATION_TEST:
                    return "Channel A";
                case 128:
                    return "Channel A + Channel B";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Re-raises the internal side's request for a full grid rebuild. The empty-string sender
        /// means subscribers cannot tell which part asked.
        /// </summary>
        private void UpdateSignals(Object sender, System.EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The internal side sends a CellModification as the sender. It is cast and forwarded as
        /// the sender of UpdateThisSignalGridView, so a sender of any other type throws
        /// InvalidCastException here.
        /// </summary>
        private void UpdateThisSignal(Object sender, System.EventArgs e)
        {
            var tempMod = (CellModification)sender;
            UpdateThisSignalGridView(tempMod, e);
        }

        private void UpdateNeedSaveProtocol(Object sender, System.EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Only fixed rows are changed, and only by locking cells. No branch clears ReadOnly, so
        /// the cells of other rows keep whatever state the grid gave them.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Cell 0 holds the 1-based object number, so 1 is subtracted to get the list index.
            int objectIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;

            // signal is a fixed one
            if (mInternal._mbsObjects[objectIndex].isFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;
                // External cells sit after all internal cells in a grid row. Their column numbers
                // are therefore mInternal.columnsCount plus the external side's own column
                // constant.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_PORT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ECG].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TRIGPOLL].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per object, for i from 0 to mInternal.objectsCount - 1. The internal
        /// side fills its cells first and the DALI side appends its own, so the cell order matches
        /// the column offsets used by GetListVisibleCols, ColumnAllowMultiChange and ValidateCell.
        /// objectsCount must equal the list lengths, which is why every create and delete path
        /// refreshes it.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> listToDGV = new List<DataGridViewRow>();

            try
            {
                int numObjects = mInternal.objectsCount;

                for (int i = 0; i < numObjects; i++)
                {
                    DataGridViewRow tempRow = new DataGridViewRow();

                    // Both sides fill the same row for the same i. This only makes sense because
                    // _mbsObjects[i] and _dlObjects[i] describe one signal.
                    mInternal.PopulateRow(ref tempRow, i, true);
                    mExternal.PopulateRow(ref tempRow, i);

                    // ConversionsEnabled returns false in this class, so each row ends after the
                    // DALI cells.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref tempRow, i);
                    }

                    // set background color
                    foreach (DataGridViewCell dataGridCell in tempRow.Cells)
                    {
                        // General takes precedence over virtual. Rows that are neither keep their
                        // default color only when cell 1 is true.
                        if (mInternal._mbsObjects[i].isGeneral)
                            dataGridCell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (mInternal._mbsObjects[i].isVirtual)
                            dataGridCell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else if (Convert.ToBoolean(tempRow.Cells[1].Value))
                            dataGridCell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                    }

                    listToDGV.Add(tempRow);
                }
            }
            catch (Exception e)
            {
                // If any row fails, an empty list is returned rather than a partial grid.
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_errorDataGrid + e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                listToDGV.Clear();
            }

            return listToDGV;
        }

        /// <summary>
        /// Adds a button for editing filters and operations
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            // create a DataGridView TextButton cell
            DataGridViewTextButtonCell textButtonCellForParameter = new DataGridViewTextButtonCell();
            
            // manage button click
            textButtonCellForParameter.ButtonClickHandler += delegate (object o, TextButton.TextButtonEventArgs e)
            {
                // The button sits two controls below the grid, and the first selected cell is
                // taken as the edited row.
                var currentCell = ((DataGridView)((TextButton)o).Parent.Parent).SelectedCells[0];
                // Example: if the selected cell is in a row whose cell 0 reads 12, the click edits
                // object 11 on both sides.
                int objectIndex = Convert.ToInt32(currentCell.OwningRow.Cells[0].Value) - 1;

                // Both sides' conversions are edited in one dialog, because the two rows describe
                // a single signal. The dialog receives the shared mFilters and mOperations lists
                // and each row's current selection.
                ConversionObject tempMBS = JalvirixConversion.GetConversionObject(mInternal._mbsObjects[objectIndex]);
                ConversionObject tempDLI = JalvirixConversion.GetConversionObject(mExternal._dlObjects[objectIndex]);

                using (var form = new frmSelectConversion(mFilters, mOperations, tempMBS, tempDLI, INTERNAL_PROTOCOLS.MBS, EXTERNAL_PROTOCOLS.DALI))
                {
                    form.ShowDialog();
                    
                    // If the dialog closes without saving, both rows keep their conversions, the
                    // cell text stays the same and the project is not marked dirty.
                    if (form.saveResults)
                    {
                        mInternal._mbsObjects[objectIndex] = JalvirixConversion.ReplaceConversions(mInternal._mbsObjects[objectIndex], form.InternalObject);
                        mExternal._dlObjects[objectIndex] = JalvirixConversion.ReplaceConversions(mExternal._dlObjects[objectIndex], form.ExternalObject);

                        // The cell reads "Enabled" when either side has at least one filter or
                        // operation.
                        if (form.InternalObject.filterIDs.Count != 0 || form.InternalObject.operationIDs.Count != 0)
                            e.Text = "Enabled";
                        else if(form.ExternalObject.filterIDs.Count != 0 || form.ExternalObject.operationIDs.Count != 0)
                            e.Text = "Enabled";
                        else
                            e.Text = "-";
                        UpdateNeedSave("", e);
                    }
                }
                e.Handled = true;
                return;
            };

            // The first cell text uses the same rule as the dialog result: Enabled when either
            // side has a filter or an operation, and a dash otherwise.
            if (mInternal._mbsObjects[i].filterIDs.Count != 0 || mInternal._mbsObjects[i].operationIDs.Count != 0)
                textButtonCellForParameter.Value = "Enabled";
            else if (mExternal._dlObjects[i].filterIDs.Count != 0 || mExternal._dlObjects[i].operationIDs.Count != 0)
                textButtonCellForParameter.Value = "Enabled";
            else
                textButtonCellForParameter.Value = "-";
            
            // The cell is appended after every internal and DALI cell, which is the position of
            // the hidden column added by GetSpecificColumnHeaders.
            row.Cells.Add(textButtonCellForParameter);

            // Virtual rows show the conversion state, but it cannot be edited.
            if (mInternal._mbsObjects[i].isVirtual)
                textButtonCellForParameter.ReadOnly = true;
        }

        /// <summary>
        /// Writes an edited grid row back into both lists. The object index comes from cell 0,
        /// which is 1-based. Each side receives only its own cells, renumbered from 0, so the
        /// sides' column constants apply without any offset.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();

            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            // The row is split at columnsInternal: the cells before it go to the Modbus side and
            // the rest go to the DALI side, both under the same index.
            for (int i = 0; i < columnsInternal; i++)
            {
                // A cell that already belongs to oldDataRow cannot be added to another row, so
                // each cell is cloned. The Value is then assigned explicitly, so the new cell
                // carries the edited content.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }
            mInternal.SaveThisRow(tempDataRow, index);
            
            tempDataRow = new DataGridViewRow();

            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(tempDataRow, index);
        }

        /// <summary>
        /// Every delete helper in this class calls this with a configID, which relies on configID
        /// being equal to list position. Example: with rows 0 to 4, DeleteObject(1) leaves four
        /// rows numbered 0 to 3 on both sides, and the old row 4 now has configID and externalID 3.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both lists must lose the same index to stay parallel. Afterwards configID and
            // externalID are renumbered to list position on both sides, so every index after the
            // removed one moves down by one.
            mInternal._mbsObjects.RemoveAt(index);
            mExternal._dlObjects.RemoveAt(index);

            // objectsCount drives the row loop in PopulateSignalsGridView, so it is refreshed
            // right after the removal.
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject tempINT = mInternal._mbsObjects[i];
                DaliObject tempEXT = mExternal._dlObjects[i];

                tempINT.configID = (Int16)i;
                tempINT.externalID = (Int16)i;
                tempEXT.configID = (Int16)i;
                tempEXT.externalID = (Int16)i;

                mInternal._mbsObjects[i] = tempINT;
                mExternal._dlObjects[i] = tempEXT;
            }
        }

        /// <summary>
        /// Rows cannot be removed one at a time from the grid. They appear and disappear only as
        /// whole blocks when ECGs, groups, broadcast or binary inputs change, which matches
        /// IsFixedRows returning true.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._mbsObjects[index].isVirtual)
                return true;
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._mbsObjects[index].isGeneral)
                return true;
            return false;
        }

        /// <summary>
        /// The colour follows the DALI object at the same index, checked through IsEnabledDevice,
        /// not the MBS row's isEnabled flag.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._dlObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;

            return Color.Black;
        }

        /// <summary>
        /// Example: MoveRow(2, true) gives the row at position 2 configID 3 and the row at position
        /// 3 configID 2, then swaps them. This happens on both sides in step, so positions and ids
        /// still agree afterwards.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            MBSObject tempObjectInt = mInternal._mbsObjects[index];
            DaliObject tempObjectExt = mExternal._dlObjects[index];

            if (moveDown)
            {
                // Callers must not move the last row down or the first row up, because index ± 1
                // is read without a bounds check.
                MBSObject tempDownObjectInt = mInternal._mbsObjects[index + 1];
                // After the swap, configID and externalID are equal to the list position on both
                // sides.
                tempObjectInt.configID++;
                tempObjectInt.externalID = tempObjectInt.configID;
                tempDownObjectInt.configID--;
                tempDownObjectInt.externalID = tempDownObjectInt.configID;

                DaliObject tempDownObjectExt = mExternal._dlObjects[index + 1];
                tempObjectExt.configID++;
                tempObjectExt.externalID = tempObjectExt.configID;
                tempDownObjectExt.configID--;
                tempDownObjectExt.externalID = tempDownObjectExt.configID;

                mInternal._mbsObjects[index] = tempDownObjectInt;
                mInternal._mbsObjects[index + 1] = tempObjectInt;

                mExternal._dlObjects[index] = tempDownObjectExt;
                mExternal._dlObjects[index + 1] = tempObjectExt;
            }
            else
            {
                MBSObject tempUpObjectInt = mInternal._mbsObjects[index - 1];
                tempObjectInt.configID--;
                tempObjectInt.externalID = tempObjectInt.configID;
                tempUpObjectInt.configID++;
                tempUpObjectInt.externalID = tempUpObjectInt.configID;

                DaliObject tempUpObjectExt = mExternal._dlObjects[index - 1];
                tempObjectExt.configID--;
                tempObjectExt.externalID = tempObjectExt.configID;
                tempUpObjectExt.configID++;
                tempUpObjectExt.externalID = tempUpObjectExt.configID;

                mInternal._mbsObjects[index] = tempUpObjectInt;
                mInternal._mbsObjects[index - 1] = tempObjectInt;

                mExternal._dlObjects[index] = tempUpObjectExt;
                mExternal._dlObjects[index - 1] = tempObjectExt;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the message of the first one that fails:
        /// MBS parameters, then DALI parameters, then license, then rows. A result of 0 means the
        /// project passed. firstError is handed to CheckObjects and read afterwards to decide
        /// between success and its message.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!mInternal.CheckMBSParams())
                return "Error checking MBS parameters";

            if (!CheckDaliParams())
                return "Max ECG number reached!";

            string errors = CheckLicense();
            // Only ERROR_MAXOBJECTS leads to a message here. The "MAXPORTS" result is not reported
            // by this check.
            if (errors == ERROR_MAXOBJECTS)
                return QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();

            // check the rows of the data grid view
            errors = CheckObjects(ref firstError);
            // firstError -1 means no row failed, and "0" is the success result for the caller.
            if (firstError == -1)
                return "0";

            // When CheckObjects has set firstError to a row index, its string is returned as the
            // message.
            return errors;
        }

        /// <summary>
        /// Drops references beyond the current filter and operation lists, on both sides. Example:
        /// with three filters, a row holding filter ids 0, 2 and 5 keeps 0 and 2. Operation ids are
        /// checked against mOperations in the same way, independently of the filters.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject tempMBSObject = mInternal._mbsObjects[i];
                // The loop runs backwards so that RemoveAt does not skip the element that moves
                // into the removed slot.
                for (int j = tempMBSObject.filterIDs.Count; j > 0; j--)
                {
                    // A filter id is valid only while it is below mFilters.Count. Larger ids are
                    // removed, for example after filters were deleted.
                    if (tempMBSObject.filterIDs[j-1].id > mFilters.Count - 1)
                        tempMBSObject.filterIDs.RemoveAt(j-1);
                }
                for (int j = tempMBSObject.operationIDs.Count; j > 0; j--)
                {
                    if (tempMBSObject.operationIDs[j-1].id > mOperations.Count - 1)
                        tempMBSObject.operationIDs.RemoveAt(j-1);
                }
                mInternal._mbsObjects[i] = tempMBSObject;
            }

            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject tempDaliObject = mExternal._dlObjects[i];
                for (int j = tempDaliObject.filterIDs.Count; j > 0; j--)
                {
                    if (tempDaliObject.filterIDs[j-1].id > mFilters.Count - 1)
                        tempDaliObject.filterIDs.RemoveAt(j-1);
                }
                for (int j = tempDaliObject.operationIDs.Count; j > 0; j--)
                {
                    if (tempDaliObject.operationIDs[j-1].id > mOperations.Count - 1)
                        tempDaliObject.operationIDs.RemoveAt(j-1);
                }
                mExternal._dlObjects[i] = tempDaliObject;
            }
        }

        /// <summary>
        /// GetInternalForm comes from the base class and must return a frmInternalMBS, or the cast
        /// throws. TopLevel false lets the form be placed inside another control. Dock Fill with
        /// AutoScroll makes it fill its host and scroll when it does not fit.
        /// </summary>
        public override Form LoadInternalForm()
        {
            // initialize form
            frmInternalMBS frmInternal = (frmInternalMBS)GetInternalForm();
            // Every settings change on the form reaches UpdateInfoInternal, with the changed
            // control as the sender.
            frmInternal.UpdateInfo += new System.EventHandler(UpdateInfoInternal);
            frmInternal.TopLevel = false;
            frmInternal.AutoScroll = true;
            frmInternal.Dock = DockStyle.Fill;

            return frmInternal;
        }

        /// <summary>
        /// Routes each ECG, port, group and initialization action of the DALI form to a handler
        /// here. Those handlers turn form edits into changes of the row blocks and raise the grid
        /// and dirty events. The cast requires GetExternalForm to return a frmExternalDALI.
        /// </summary>
        public override Form LoadExternalForm()
        {
            // initialize form
            frmExternalDALI frmDALI = (frmExternalDALI)GetExternalForm();
            frmDALI.ModifyECG += new System.EventHandler<MyEventArgs>(ModifyDevice);
            frmDALI.ModifyPort += new System.EventHandler<MyEventArgs>(ModifyPort);
            frmDALI.CreateECG += new System.EventHandler<MyEventArgs>(CreateECG);
            frmDALI.EnableECG += new System.EventHandler<MyEventArgs>(EnableDevice);
            frmDALI.RemoveECG += new System.EventHandler<MyEventArgs>(RemoveECG);
            frmDALI.EnableGroup += new System.EventHandler<MyEventArgs>(EnableGroup);
            frmDALI.ModifyECGUpdate += new System.EventHandler<MyEventArgs>(ModifyDeviceUpdate);
            // InitializePorts receives the whole port list and rebuilds the ECG blocks of every
            // port. InitializeSinglePort receives one port, its position and a flag that says
            // whether the ECG blocks are rebuilt as well.
            frmDALI.InitializePorts += new System.EventHandler(InitializePorts);
            frmDALI.InitializeSinglePort += new System.EventHandler<MyEventArgs>(InitializeSinglePort);
            frmDALI.StopUpdate += new System.EventHandler<MyEventArgs>(StopUpdate);

            frmDALI.TopLevel = false;
            frmDALI.AutoScroll = true;
            frmDALI.Dock = DockStyle.Fill;

            return frmDALI;
        }

        // METHODS USED ON CHECKING PROJECT

        private bool CheckDaliParams()
        {
            return true;
        }

        private string CheckObjects(ref int firstError)
        {
            return "0";
        }

        /// <summary>
        /// Returns MAXPORTS when more ports are configured than the license allows, for example two
        /// ports with license 64, where maxPorts is 1. Otherwise it returns OK.
        /// </summary>
        private string CheckLicense()
        {
            if (mExternal._portsCount > mExternal.maxPorts)
                return "MAXPORTS";

            return "OK";
        }

        // Called from infoProtocol
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // Any exception while parsing is logged and reported like a parse failure, with id and
            // value set to -1, so the caller only has to handle one failure case.
            try
            {
                // Lines starting with "0" belong to the Modbus side. All others are DALI
                // change-of-value lines.
                if (line.StartsWith("0"))
                {
                    // Up to two trailing line-end characters are removed, which covers "\r\n".
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);

                    // The Modbus line is matched against _enabledMbsObjects, the list
                    // PreXBLActions builds, so the results depend on the last export.
                    if (!JalvirixModbus.ParseCOVMBS(line, ref id, ref value, mInternal._enabledMbsObjects))
                    {
                        // id -1 and value -1 tell the caller that the line could not be parsed.
                        id = -1;
                        value = -1.0f;
                    }
                }
                else
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);

                    // DALI lines are resolved against the enabled DALI list together with the port
                    // list, because DALI identifiers are built from a port's channelID.
                    if (!JalvirixDALI.ParseCOV(line, ref id, ref value, mExternal._enabledDlbjects, mExternal._portsList))
                    {
                        id = -1;
                        value = -1.0f;
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1.0f;
            } 
        }

        // Called from ProtocolInterpreter
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectIndex, string priority = "16")
        {
            // There are three possible outcomes: a prefixed line, an empty string when there is
            // nothing to send, or a prefixed line with the all-F identifier when building fails
            // inside one of the branches. The outer catch only handles failures outside both inner
            // blocks, and it returns an empty string.
            string updateValueLine = "";

            try
            {
                // Column 1 is the Modbus value. Every other column addresses the DALI side.
                if (columnIndex == 1)//internal value
                {
                    try
                    {
                        // The row is addressed by its position in the enabled, sorted list, not by
                        // its grid index.
                        updateValueLine = JalvirixModbus.CreateSignalViewerLineNoPrefix(mInternal._mbsObjects[objectIndex], mInternal._enabledMbsObjects.FindIndex(x => x.configID == mInternal._mbsObjects[objectIndex].configID), value);

                        // An empty line means there is nothing to send.
                        if (updateValueLine == "")
                            return "";
                        // The leading digit matches the split in ParseChangeOfValue: 0 marks the
                        // Modbus side, and anything else marks the DALI side.
                        updateValueLine = "0MS:" + updateValueLine;
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // When building the line fails, a line with the all-F identifier is still
                        // returned. Only the outer failure returns empty.
                        updateValueLine = "0MS:FFFFFFFF=0;";
                    }
                }
                else//external value
                {
                    try
                    {
                        // The object returned by GetSortedObject, not the grid row itself,
                        // supplies the portIndex that selects the port. That port's channelID is
                        // passed to the line builder.
                        DaliObject tempOBJ = mExternal.GetSortedObject(mExternal._dlObjects[objectIndex]);

                        // The line is built once to test for empty and then built again to send.
                        // Both calls must stay deterministic.
                        if (JalvirixDALI.CreateSignalViewerLineNoPrefix(tempOBJ, mExternal._portsList[tempOBJ.portIndex].channelID, value) == "")
                            return "";
                        updateValueLine = "1DL:" + JalvirixDALI.CreateSignalViewerLineNoPrefix(tempOBJ, mExternal._portsList[tempOBJ.portIndex].channelID, value);
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        updateValueLine = "1DL:FFFFFFFF=0;";
                    }
                }
                return updateValueLine;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string askValueLine;
                // Column 1 asks the Modbus side. There, objectIndex itself is compared with
                // configID, while CreateUpdateValueLine first reads the configID of
                // _mbsObjects[objectIndex]. Both find the same row as long as configID equals list
                // position. Any other column asks the DALI side.
                if (columnIndex == 1)//internal value
                {
                    // The object is found by configID in the enabled list. If it is absent,
                    // FindIndex gives -1, and "X" formats that as FFFFFFFF.
                    var configId = mInternal._enabledMbsObjects.FindIndex(x => x.configID == objectIndex);
                    // The position is sent as 8 hex digits with zero padding. Example: 26 becomes
                    // "0000001A".
                    string objIDString = configId.ToString("X");
                    objIDString = objIDString.PadLeft(8, '0');
                    askValueLine = "0MS:" + objIDString + "?";
                }
                else//external value
                {
                    try
                    {
                        // The DALI ask id is built with the same ConstructDaliExternalID call that
                        // PreXBLActions uses for MBS externalIDs, then printed as 8 upper-case hex
                        // digits.
                        DaliObject tempOBJ = mExternal.GetSortedObject(mExternal._dlObjects[objectIndex]);
                        int tempIdx = JalvirixDALI.ConstructDaliExternalID(tempOBJ, mExternal._portsList[tempOBJ.portIndex].channelID);

                        string objIDString = tempIdx.ToString("X");
                        objIDString = objIDString.PadLeft(8, '0');
                        askValueLine = "1DL:" + objIDString + "?";
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        askValueLine = "1DL:FFFFFFFF?;";
                    }
                }

                return askValueLine;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        // called from ProtocolInterpreter
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // On success the array holds one Modbus ask line, for the enabled row whose
                // configID equals id. Example: if that row sits at position 2 of the enabled list,
                // the line is 0MS:00000002?.
                string[] askValueLines = new string[1];
                
                var configId = mInternal._enabledMbsObjects.FindIndex(x => x.configID == id);

                string objIDString = configId.ToString("X");
                objIDString = objIDString.PadLeft(8, '0');
                askValueLines[0] = "0MS:" + objIDString + "?";

                return askValueLines;
            }
            catch (Exception e)
            {
                // On failure two empty lines are returned, while success returns one.
                string[] askValueLines = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return askValueLines;
            }
        }

        // on internal config form updates
        private void UpdateInfoInternal(object sender, System.EventArgs e)
        {
            // The sender must be a Control. Its Name selects the Modbus setting to update, and any
            // name not listed falls to the default case without marking the project dirty.
            Control tempControl = (Control)sender;
            bool needSave = false;

            switch (tempControl.Name)
            {
                case "cb_byteOrder":
                    ComboBox tempComboByte = (ComboBox)tempControl;
                    // Byte order, media and connection type store the combo index as Int16, while
                    // parity stores it as a plain int.
                    if (mInternal.byteOrder != (Int16)tempComboByte.SelectedIndex)
                        needSave = true;
                    mInternal.byteOrder = (Int16)tempComboByte.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox tempComboMedia = (ComboBox)tempControl;
                    if (mInternal.media != (Int16)tempComboMedia.SelectedIndex)
                        needSave = true;
                    mInternal.media = (Int16)tempComboMedia.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox tempComboCon = (ComboBox)tempControl;
                    if (mInternal.connectionType != (Int16)tempComboCon.SelectedIndex)
                        needSave = true;
                    mInternal.connectionType = (Int16)tempComboCon.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox tempComboBaud = (ComboBox)tempControl;
                    // Baud rate, data bits and stop bits are parsed from the combo text, so those
                    // items must be numeric strings. Otherwise Convert.ToInt32 throws, and the
                    // exception leaves this handler before the dirty flag is raised.
                    if (mInternal.baudRate != Convert.ToInt32(tempComboBaud.Text))
                        needSave = true;
                    mInternal.baudRate = Convert.ToInt32(tempComboBaud.Text);
                    break;
                case "cb_dataBits":
                    ComboBox tempComboDB = (ComboBox)tempControl;
                    if (mInternal.dataBits != Convert.ToInt32(tempComboDB.Text))
                        needSave = true;
                    mInternal.dataBits = Convert.ToInt32(tempComboDB.Text);
                    break;
                case "cb_parity":
                    ComboBox tempComboP = (ComboBox)tempControl;
                    if (mInternal.parity != tempComboP.SelectedIndex)
                        needSave = true;
                    mInternal.parity = tempComboP.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox tempComboSB = (ComboBox)tempControl;
                    if (mInternal.stopBits != Convert.ToInt32(tempComboSB.Text))
                        needSave = true;
                    mInternal.stopBits = Convert.ToInt32(tempComboSB.Text);
                    break;
                case "cb_dataType":
                    ComboBox tempComboDataType = (ComboBox)tempControl;
                    // Indexes 0 to 3 preset 8 data bits with parity 0, 2 or 1 and 1 stop bit, or
                    // with parity 0 and 2 stop bits. Any selection marks the project dirty, even
                    // if nothing changed.
                    if (tempComboDataType.SelectedIndex == 0)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 0;
                    }
                    else if (tempComboDataType.SelectedIndex == 1)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 2;
                    }
                    else if (tempComboDataType.SelectedIndex == 2)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 1;
                    }
                    else if (tempComboDataType.SelectedIndex == 3)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 2;
                        mInternal.parity = 0;
                    }
                    needSave = true;
                    break;
                case "nb_slaveNumber":
                    NumericUpDown tempNBid = (NumericUpDown)tempControl;
                    // Each setting marks the project dirty only when its value actually changes.
                    if (mInternal.slaveNumber != tempNBid.Value)
                        needSave = true;
                    // NumericUpDown.Value is a decimal. The comparison above uses it as it is,
                    // while the stored value is cast to Int32, which drops any fraction.
                    mInternal.slaveNumber = (Int32)tempNBid.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown tempNBtcp = (NumericUpDown)tempControl;
                    if (mInternal.tcpPort != tempNBtcp.Value)
                        needSave = true;
                    mInternal.tcpPort = (Int32)tempNBtcp.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown tempNBka = (NumericUpDown)tempControl;
                    if (mInternal.keepAlive != tempNBka.Value)
                        needSave = true;
                    mInternal.keepAlive = (Int32)tempNBka.Value;
                    break;
                case "rb_updateCOV":
                    // Only rb_updateCOV is handled by name, so isUpdateCOV mirrors its Checked
                    // state. Other radio buttons reach the default case.
                    RadioButton tempRB = (RadioButton)sender;
                    if (mInternal.isUpdateCOV != tempRB.Checked)
                        needSave = true;
                    mInternal.isUpdateCOV = tempRB.Checked;
                    break;
                default:
                    break;
            }

            // Here UpdateNeedSave receives the original sender and arguments, unlike the grid
            // events elsewhere, which are raised with an empty string.
            if (needSave)
                UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// The internal columns are collected first and the external ones after, with the start
        /// index advanced by the internal column count. This is the same order in which
        /// PopulateSignalsGridView fills the cells.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> temp = new List<int>();
            int current_index = 0;

            mInternal.GetVisibleColumns(temp, current_index);
            current_index += mInternal.columnsCount;

            mExternal.GetVisibleColumns(temp, current_index);

            return temp;
        }

        /// <summary>
        /// With ConversionsEnabled returning false, this gives an empty list, so the grid gets no
        /// columns beyond those of the two sides.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columnHeaders = new List<DataGridViewColumn>();
            
            if (ConversionsEnabled())
            {
                DataGridViewCell tempCell = new DataGridViewTextBoxCell();
                DataGridViewTextButtonColumn columnConversion = new DataGridViewTextButtonColumn();
                columnConversion.Name = Properties.Resources.column_conversions;
                columnConversion.ReadOnly = false;
                columnConversion.Width = 80;
                columnConversion.SortMode = DataGridViewColumnSortMode.Automatic;
                // The column starts hidden and its template is a plain text cell. The cells that
                // PopulateExtraParameters actually places in it are text-button cells.
                columnConversion.Visible = false;
                columnConversion.CellTemplate = tempCell;
                columnConversion.ToolTipText = Properties.Resources.column_conversionTooltip;
                columnHeaders.Add(columnConversion);
            }
            return columnHeaders;
        }

        /// <summary>
        /// Only IBC and DALLETRO load options; for any other OEM code the form is left as it is.
        /// The flag passed to LoadFormOptions is false only for IBC with exactly one port.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            var internalForm = (frmInternalMBS)_form;

            if (JalvirixOEM.Code == OEMCode.IBC)
            {
                // For this OEM, the option flag depends on whether the project has exactly one
                // port.
                if (mExternal._portsCount == 1)
                    mInternal.LoadFormOptions(internalForm, false);
                else
                    mInternal.LoadFormOptions(internalForm, true);
            }
            else if (JalvirixOEM.Code == OEMCode.DALLETRO)
            {
                mInternal.LoadFormOptions(internalForm, true);
            }
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            var extForm = (frmExternalDALI)_form;
            // _mComm is null here unless InitializeComms has already run.
            mExternal.LoadFormOptions(extForm, _mComm);
        }

        /// <summary>
        /// Stores the communication object for later LoadExternalConfigOptions calls. It also hands
        /// the DALI form the license limits it needs: maxECG, the current port count and maxPorts.
        /// The form must be a frmExternalDALI.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            var extForm = (frmExternalDALI)_form;
            _mComm = commObject;

            extForm.InitializeComms(_mComm);
            extForm.InitializeLicense(mExternal.maxECG, mExternal._portsCount, mExternal.maxPorts);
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
        /// Hides the form's cb_autoBacName and b_autoEnumBacInstance controls and subscribes
        /// AutoEnumRegister to the form's AutoEnumRegister event.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            
            return control;
        }

        /// <summary>
        /// The sender carries the start index and increment, and Args[0] carries the selected
        /// cells. When AutoEnumRegisters reports failure, nothing is marked dirty.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnumStruct = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mInternal.AutoEnumRegisters(autoEnumStruct.startIndex, autoEnumStruct.increment, cellCollection, 0))
                return;

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Decides whether a discovered device fits this project. In IP mode it checks the device
        /// with the connect address; otherwise it checks the first device in the list. The
        /// application name must be the one expected for the OEM, and for IBC the license divided
        /// by 64 must equal the project's port count or be 0. Any OEM other than IBC and DALLETRO
        /// never matches.
        /// </summary>
        public override bool CheckDeviceMatches(List<DiscoveredDevice> devices, ConnMode connMode, string connectDevice)
        {
            try
            {
                if (connMode == ConnMode.IP)
                {
                    var appName = devices.Find(x => x.ip == connectDevice).appName;
                    var appLicense = Convert.ToInt32(devices.Find(x => x.ip == connectDevice).appLicense);
                    // The device license is divided by 64 to get a port count. Example: 128 gives
                    // 2, which must equal the project's port count. A result of 0 is accepted for
                    // any count.
                    appLicense = appLicense / 64;

                    // P0070
                    if (JalvirixOEM.Code == OEMCode.IBC)
                    {
                        // Example: an IBC project with two ports accepts license 128 (which gives
                        // 2) or any license below 64 (which gives 0), but rejects license 64
                        // (which gives 1).
                        if (appName != "IBOX-MBS-DALI" ||
                        (appLicense != mExternal._portsCount && appLicense != 0))
                            return false;
                    }
                    else if (JalvirixOEM.Code == OEMCode.DALLETRO)
                    {
                        // For DALLETRO only the application name is compared.
                        if (appName != "IBOX-MBTCP-DALI-i")
                            return false;
                    }
                    else
                        return false;
                    
                }
                else
                {
                    // An empty or null device list in serial mode counts as a match.
                    if (devices != null && devices.Count > 0)
                    {
                        // In serial mode only the first entry of the list is checked.
                        var appName = devices[0].appName;
                        var appLicense = Convert.ToInt32(devices[0].appLicense);
                        appLicense = appLicense / 64;

                        // P0070
                        if (JalvirixOEM.Code == OEMCode.IBC)
                        {
                            // Serial replies can end with a carriage return, which is trimmed
                            // before the name is compared.
                            if (appName.Trim(new char[] { '\r' }) != "IBOX-MBS-DALI" ||
                            (appLicense != mExternal._portsCount && appLicense != 0))
                                return false;
                        }
                        else if (JalvirixOEM.Code == OEMCode.DALLETRO)
                        {
                            if (appName.Trim(new char[] { '\r' }) != "IBOX-MBTCP-DALI-i")
                                return false;
                        }
                        else
                            return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                // A lookup failure, such as no device with that IP, is logged and still counts as
                // a match.
                return true;
            }
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool res = true;

            // Column ranges are internal first, then external. Columns past both ranges allow
            // multi-change.
            if (columnIndex < mInternal.columnsCount)
                res = mInternal.CheckColumnMultiselect(columnIndex);
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
                res = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);

            return res;
        }

        public override bool IsEnabledObject(int configID)
        {
            // configID is used directly as the list index, which relies on list position equal to
            // configID.
            if (mExternal.IsValidDevice(mExternal._dlObjects[configID]))
                return true;

            return false;
        }

        /// <summary>
        /// Only the internal side checks values. DALI columns pass this check unchanged.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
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

        /// <summary>
        /// Returning false hides the conversion column in GetSpecificColumnHeaders and keeps
        /// PopulateSignalsGridView from appending conversion cells.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Forwards the DALI form's stop request as StopUpdateSignalsGridView, with an empty-string
        /// sender.
        /// </summary>
        private void StopUpdate(object sender, System.EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Args are the port position, the ECG's position in ecgList and a refresh flag. The ECG
        /// record is written back first. Enabling then builds its block in the slot its idx calls
        /// for. Disabling removes every DALI object with that idx on the port, through
        /// DeleteObject.
        /// </summary>
        private void EnableDevice(object sender, System.EventArgs e)
        {
            MyEventArgs myargs = (MyEventArgs)e;
            int portIndex = (int)myargs.Args[0];
            int deviceIndex = (int)myargs.Args[1];
            bool needUpdate = (bool)myargs.Args[2];

            DaliECG tempDev = (DaliECG)sender;
            // The record is stored at deviceIndex, a position in ecgList, while the signal blocks
            // are keyed by the ECG's idx field.
            mExternal._portsList[portIndex].ecgList[deviceIndex] = tempDev;

            // create
            if (tempDev.enabled)
            {
                // objectsCount is refreshed after creating signals. The delete branch does not
                // need this, because DeleteObject already updates it.
                CreateDeviceSignals(portIndex, tempDev, deviceIndex);
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else//delete
            {
                // Deletion matches objects by tempDev.idx and port, so the ECG's idx must still be
                // the one its block was built with.
                DeleteECGSignals(portIndex, tempDev);
            }


            // With needUpdate false the rows still change, but neither the dirty flag nor the grid
            // is refreshed.
            if (needUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Args[0] is the port position and Args[1] is the refresh flag. The removed ECG's rows go
        /// first, while its idx still identifies them. After DeleteDevice, the ECGs from that idx
        /// onward have their blocks rebuilt.
        /// </summary>
        private void RemoveECG(object sender, MyEventArgs e)
        {
            DaliECG tempDev = (DaliECG)sender;
            MyEventArgs myargs = (MyEventArgs)e;
            int portIndex = (int)myargs.Args[0];
            bool isNeedUpdate = (bool)myargs.Args[1];

            // delete created ecgs, groups, have to be done before
            DeleteECGSignals(portIndex, tempDev);

            // delete port
            mExternal.DeleteDevice(portIndex, tempDev);

            // update rest of signals, from first signal of removed unit
            for (int i = 0; i < mExternal._portsList[portIndex].ecgList.Count; i++)
            {
                // The ECGs from the removed one onward have their old signal blocks removed
                // (matched by idx + 1) and then rebuilt at their new position i.
                if (mExternal._portsList[portIndex].ecgList[i].idx >= tempDev.idx && mExternal._portsList[portIndex].ecgList[i].enabled)
                {
                    DeleteECGSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], mExternal._portsList[portIndex].ecgList[i].idx + 1);
                    // The list position i is passed as enabledIndex, which CreateDeviceSignals
                    // only checks for being non-negative. The insert slot still comes from the ECG
                    // record's idx.
                    CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], i);
                    mInternal.objectsCount = mInternal._mbsObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            if (isNeedUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Only the ECG record is appended to the port. No rows are created until EnableDevice or
        /// InitializeECGs sees the ECG enabled.
        /// </summary>
        private void CreateECG(object sender, System.EventArgs e)
        {
            DaliECG tempDev = (DaliECG)sender;
            MyEventArgs myargs = (MyEventArgs)e;
            int portIndex = (int)myargs.Args[0];
            bool isNeedUpdate = (bool)myargs.Args[1];

            mExternal._portsList[portIndex].ecgList.Add(tempDev);

            if (isNeedUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        private void InitializePorts(object sender, System.EventArgs e)
        {
            List<DaliPort> portList = (List<DaliPort>)sender;
            // The port and its ECG and group lists are copied, so later edits in the form do not
            // change the project through shared list references.
            mExternal._portsList = portList.ToList();

            for (int i = 0; i < portList.Count; i++)
            {
                DaliPort tempPort = portList[i];
                tempPort.ecgList = portList[i].ecgList.ToList();
                tempPort.groupList = portList[i].groupList.ToList();
                mExternal._portsList[i] = tempPort;

                // The ECG list is passed with the port's list index, so the signal blocks are
                // rebuilt for each port in turn.
                InitializeECGs(mExternal._portsList[i].ecgList, new MyEventArgs(new object[] { i }));
            }
        }

        /// <summary>
        /// Args[0] is used as a position in _portsList. RecreateSignals passes the port's index
        /// field there, so the two are expected to agree.
        /// </summary>
        private void InitializeSinglePort(object sender, System.EventArgs e)
        {
            DaliPort port = (DaliPort)sender;
            MyEventArgs myargs = (MyEventArgs)e;
            int index = (int)myargs.Args[0];
            bool deleteDev = (bool)myargs.Args[1];

            // The incoming port replaces the stored one completely. Groups are always rebuilt,
            // while ECG signals are rebuilt only when deleteDev is set.
            DaliPort tempPort = mExternal._portsList[index];

            tempPort = port;
            tempPort.groupList = port.groupList;
            tempPort.ecgList = port.ecgList;

            mExternal._portsList[index] = tempPort;

            // initialize groups
            InitializeGroups(mExternal._portsList[index].groupList, new MyEventArgs(new object[] { index }));

            // initialize ecgs
            if (deleteDev)
                InitializeECGs(mExternal._portsList[index].ecgList, new MyEventArgs(new object[] { index }));
        }

        /// <summary>
        /// Rebuilds every ECG block of one port. All objects on the port that have an ECG index are
        /// removed, highest configID first, and then each enabled ECG gets a fresh block. Group,
        /// broadcast and binary-input objects carry ECG index -1, so they are kept.
        /// </summary>
        private void InitializeECGs(object sender, System.EventArgs e)
        {
            // The two ToList calls keep the port's stored ecgList separate from the list the
            // caller passed in.
            List<DaliECG> ecgList = ((List<DaliECG>)sender).ToList();
            MyEventArgs myargs = (MyEventArgs)e;
            int portIndex = (int)myargs.Args[0];

            DaliPort tempPort = mExternal._portsList[portIndex];
            tempPort.ecgList = ecgList.ToList();
            mExternal._portsList[portIndex] = tempPort;

            // delete all objects from this port
            List<DaliObject> objectsToDelete = mExternal._dlObjects.Where(x => x.ecgIndex != -1 && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (DaliObject ecg in objectsToDelete)
            {
                DeleteObject(ecg.configID);
            }

            // create new signals
            foreach (DaliECG ecg in mExternal._portsList[portIndex].ecgList)
            {
                if (ecg.enabled)
                {
                    // Blocks are created in ecgList order, but each slot comes from
                    // CalculteIdToInsertECG, which looks at lower idx values on the port, so the
                    // final row order follows idx. Example: creating idx 5 and then idx 2 still
                    // puts idx 2's block first, because inserting it shifts idx 5's block up.
                    CreateDeviceSignals(portIndex, ecg, ecg.idx);
                    mInternal.objectsCount = mInternal._mbsObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            // update all
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Args[0] is the port position. Each group in the incoming list has its old rows removed,
        /// and the enabled ones are then rebuilt. Each create call also refreshes objectsCount.
        /// </summary>
        private void InitializeGroups(object sender, System.EventArgs e)
        {
            List<DaliGroup> groupList = ((List<DaliGroup>)sender).ToList();
            int index = (int)((MyEventArgs)e).Args[0];

            DaliPort tempPort = mExternal._portsList[index];
            tempPort.groupList = groupList.ToList();
            mExternal._portsList[index] = tempPort;

            // delete all groups currently
            foreach (DaliGroup group in mExternal._portsList[index].groupList)
            {
                // DeleteGroupSignals matches on group index and port, so a group's rows are
                // removed whether or not it was enabled before.
                DeleteGroupSignals(index, group);
            }

            foreach (DaliGroup group in mExternal._portsList[index].groupList)
            {
                if (group.enabled)
                {
                    CreateGroupSignals(index, group);
                    mInternal.objectsCount = mInternal._mbsObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Takes the port itself and uses port.index both as the port key and as the port argument
        /// for the new rows. Unlike the form handlers, it raises its events with a new EventArgs.
        /// </summary>
        private void InitializeBroadcastSignals(DaliPort port)
        {
            // The existing broadcast block is removed before the new one is inserted, so a port
            // never holds two.
            DeleteBroadcastSignals(port.index);
            CreateBroadcastSignals(port.index);
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            UpdateNeedSave("", new System.EventArgs());
            UpdateSignalsGridView("", new System.EventArgs());
        }

        /// <summary>
        /// Uses the same slot, shift, create and re-sort steps as CreateDeviceSignals, with a block
        /// of 14 rows on each side.
        /// </summary>
        private void CreateBroadcastSignals(int portIndex)
        {
            int indexConfigToAdd = CalculteIdToInsertBroadcast(portIndex);
            int numberOfSignalsToIncrement = GetSignalsToAddBroadcast();

            mInternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);
            mExternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);

            CreateSignalsWithParamsBroadcast(portIndex, indexConfigToAdd);
            // The new rows were added with configIDs inside the existing range, so sorting
            // restores position equal to configID. Without the sort, DeleteObject, MoveRow and
            // IsEnabledObject would reach the wrong rows.
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Example: if port 0's objects hold configIDs 0 to 99 and port 1's hold 100 to 150, port
        /// 1's broadcast block is inserted at 151, after every object already in that port.
        /// </summary>
        private int CalculteIdToInsertBroadcast(int portIndex)
        {
            // get the objects lesser than this port index
            List<DaliObject> thisPortObjects = mExternal._dlObjects.Where(x => x.portIndex <= portIndex).ToList();
            
            // check if there are any signals yet
            if (thisPortObjects.Count == 0)
                return 0;

            // get highest ID from previous ecgs
            int ligherPortIndex = thisPortObjects.OrderByDescending(x => x.configID).First().configID;

            // return next number
            return ++ligherPortIndex;
        }

        private int GetSignalsToAddBroadcast()
        {
            // The broadcast block shift is SIG_DALI_FADERATE, used for its value 14.
            return SIG_DALI_FADERATE;
        }

        private void DeleteBroadcastSignals(int portIndex)
        {
            // The objects are deleted from highest configID down, because each deletion renumbers
            // the rows after it.
            List<DaliObject> objectsToDelete = mExternal._dlObjects.Where(x => x.type == DALISignalType.BDCAST && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList();

            foreach (DaliObject ecg in objectsToDelete)
                DeleteObject(ecg.configID);
        }

        /// <summary>
        /// Args[0] is the port position. The rows of the inputs currently stored on the port are
        /// removed before the incoming list replaces it, so inputs dropped from the list lose their
        /// rows. Every input in the new list then gets a block, with no test for enabled.
        /// </summary>
        private void InitializeBinaryInputs(object sender, System.EventArgs e)
        {
            List<DALIBinaryInput> binaryInputs = ((List<DALIBinaryInput>)sender).ToList();
            int index = (int)((MyEventArgs)e).Args[0];

            // tempPort is read before the deletions. Those only change the object lists, so
            // tempPort is still current when the new inputs are written into it.
            DaliPort tempPort = mExternal._portsList[index];

            // delete all Binary Inputs currently
            foreach (DALIBinaryInput bi in mExternal._portsList[index].binaryInputs)
                DeleteBISignals(index, bi);

            tempPort.binaryInputs = binaryInputs.ToList();
            mExternal._portsList[index] = tempPort;

            foreach (DALIBinaryInput bi in mExternal._portsList[index].binaryInputs)
            {
                CreateBISignals(index, bi);

                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }

            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Args mirror EnableDevice: port position, position in groupList and refresh flag. An
        /// enabled group gets a 14-row block after the port's control gear and any lower groups. A
        /// disabled group loses every object with its group index.
        /// </summary>
        private void EnableGroup(object sender, System.EventArgs e)
        {
            MyEventArgs myargs = (MyEventArgs)e;
            int portIndex = (int)myargs.Args[0];
            int deviceIndex = (int)myargs.Args[1];
            bool needUpdate = (bool)myargs.Args[2];

            DaliGroup tempDev = (DaliGroup)sender;
            mExternal._portsList[portIndex].groupList[deviceIndex] = tempDev;

            // create
            if (tempDev.enabled)
            {
                CreateGroupSignals(portIndex, tempDev);
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else//delete
            {
                DeleteGroupSignals(portIndex, tempDev);
            }

            if (needUpdate)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Args[0] is the port position and Args[1] is the ECG's position in ecgList.
        /// </summary>
        private void ModifyDeviceUpdate(object sender, System.EventArgs e)
        {
            // called when updating from on the go
            DaliECG updatedECG = (DaliECG)sender;
            MyEventArgs myargs = (MyEventArgs)e;
            int portIndex = (int)myargs.Args[0];
            int selectedDevice = (int)myargs.Args[1];

            // If the device type is unchanged, only the ECG record is replaced. A type change
            // rebuilds the signal block, because the emergency and LED sets differ in size.
            if (mExternal._portsList[portIndex].ecgList[selectedDevice].type == updatedECG.type)
            {
                mExternal._portsList[portIndex].ecgList[selectedDevice] = updatedECG;
            }
            else
            {
                mExternal._portsList[portIndex].ecgList[selectedDevice] = updatedECG;

                // A disabled device keeps its record but gets no rebuild, and this path also skips
                // the grid refresh.
                if (!mExternal._portsList[portIndex].ecgList[selectedDevice].enabled)
                {
                    return;
                }

                // deleta all bef device signals
                List<DaliObject> deleteObjects = mExternal._dlObjects.Where(x => x.ecgIndex == selectedDevice && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList();
                // The old block is found by ecgIndex equal to selectedDevice, which is a position
                // in ecgList. This relies on that position matching the ECG's idx.
                foreach (DaliObject ecg in deleteObjects)
                {
                    DeleteObject(ecg.configID);
                }

                CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[selectedDevice], selectedDevice);

                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }

            // update the datagridview signals and dirty icon
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Replaces the ECG record only. The rows stay as they are and the grid is not refreshed,
        /// unlike in ModifyDeviceUpdate.
        /// </summary>
        private void ModifyDevice(object sender, System.EventArgs e)
        {
            // called when updating from on the go
            MyEventArgs myargs = (MyEventArgs)e;
            DaliECG updatedECG = (DaliECG)sender;
            int portIndex = (int)myargs.Args[0];
            int selectedDevice = (int)myargs.Args[1];

            mExternal._portsList[portIndex].ecgList[selectedDevice] = updatedECG;

            // dirty icon
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Stores the port record at Args[0] and marks the project dirty. Existing row blocks are
        /// left as they are.
        /// </summary>
        private void ModifyPort(object sender, System.EventArgs e)
        {
            int portIndex = (int)((MyEventArgs)e).Args[0];
            DaliPort tempPort = (DaliPort)sender;
            tempPort.ecgList = ((DaliPort)sender).ecgList;
            tempPort.groupList = ((DaliPort)sender).groupList;
            mExternal._portsList[portIndex] = tempPort;

            // dirty icon
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// enabledIndex only guards the call. The block's slot, registers and DALI objects all use
        /// device.idx.
        /// </summary>
        private void CreateDeviceSignals(int portIndex, DaliECG device, int enabledIndex)
        {
            // deleted adress is -1
            if (enabledIndex < 0)
                return;

            // An insert has four steps, and they must stay in this order. First find the slot
            // after the preceding objects. Then shift every later configID by the block size. Then
            // create the block. Then re-sort both lists by configID so that list index equals
            // configID again.
            int indexConfigToAdd = CalculteIdToInsertECG(portIndex, device);
            // The shift size depends on the device type, so a type change needs the old block
            // removed first, as ModifyDeviceUpdate does.
            int numberOfSignalsToIncrement = GetSignalsToAddECG(portIndex, device);
            mInternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);
            mExternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);

            CreateSignalsWithParamsECG(portIndex, device, indexConfigToAdd);
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Example: on port 0, with control gear ending at configID 59 and group 1 at 60 to 73,
        /// group 4 is inserted at 74 and every later object moves up by 14.
        /// </summary>
        private void CreateGroupSignals(int portIndex, DaliGroup newGroup)
        {
            // calculate index to add group
            int indexConfigToAdd = CalculteIdToInsertGroup(portIndex, newGroup);
            // get how many signals will be added
            int numberOfSignalsToIncrement = GetSignalsToAddGroup(newGroup);
            // increment idx config
            mInternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);
            mExternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);

            // create the new signals
            CreateSignalsWithParamsGroup(portIndex, newGroup, indexConfigToAdd);
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();

            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }

        /// <summary>
        /// Binary inputs go after every ERROR, CG, GROUP and BDCAST object of the port and after
        /// lower-numbered inputs, so they sit at the end of the port's rows. Example: with the port
        /// ending at configID 200 and no inputs yet, input 0 starts at 201.
        /// </summary>
        private void CreateBISignals(int portIndex, DALIBinaryInput binaryInput)
        {
            // calculate index to add group
            int indexConfigToAdd = CalculteIdToInsertBI(portIndex, binaryInput);
            // get how many signals will be added
            int numberOfSignalsToIncrement = GetSignalsToAddBI(binaryInput);
            // increment idx config
            mInternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);
            mExternal.IncrementIdxConfig(indexConfigToAdd - 1, numberOfSignalsToIncrement);

            // create the new signals
            CreateSignalsWithParamsBI(portIndex, binaryInput, indexConfigToAdd);
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();

            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }

        // create signals with default parameters
        private void CreateSignalsWithParamsECG(int portIndex, DaliECG newECG, int configID = -1)
        {
            // mbs
            int id_config;
            // A configID of -1 would append at the end of each list. The callers in this class
            // always pass a computed slot.
            if (configID == -1)
                id_config = mInternal._mbsObjects.Count;
            else
                id_config = configID;
            // The short address is the ECG index modulo 16 (SIG_DALI_ARC_POWERONOFF is used for
            // its value here). Example: idx 35 gives 3, the bit position inside its error
            // register.
            int shortAdress = newECG.idx % SIG_DALI_ARC_POWERONOFF;

            // P0064 - full register range, 100 signals for each ECG

            #region Shared signals
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_ERR) + " " + GetAllowedValues(SIG_DALI_ERR), true, SIG_DALI_ARC_POWERONOFF, 4, GetRegisterFromSpecIndex(portIndex, SIG_DALI_ERR, newECG.idx, DALISignalType.ERROR), shortAdress, 0, true, true, false);
            // Rows pair by position with the DALI objects created below, so their order must
            // match. This trigger row pairs with DALI signal 1 and uses read/write mode 2, like
            // the SET rows. The status rows after it use mode 0.
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_TRIGGER_MULTISTATUS) + " " + GetAllowedValues(SIG_DALI_TRIGGER_MULTISTATUS), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_TRIGGER_MULTISTATUS, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_STATUS) + " " + GetAllowedValues(SIG_DALI_STATUS), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_STATUS, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_ACTUAL_LVL) + " " + GetAllowedValues(SIG_DALI_ACTUAL_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_ACTUAL_LVL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_DEVICE_TYPE) + " " + GetAllowedValues(SIG_DALI_DEVICE_TYPE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_DEVICE_TYPE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_PHYSICAL_MINIMUM) + " " + GetAllowedValues(SIG_DALI_PHYSICAL_MINIMUM), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_PHYSICAL_MINIMUM, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_MIN_LVL) + " " + GetAllowedValues(SIG_DALI_MIN_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_MIN_LVL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_MAX_LVL) + " " + GetAllowedValues(SIG_DALI_MAX_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_MAX_LVL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_POWERON_LVL) + " " + GetAllowedValues(SIG_DALI_POWERON_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_POWERON_LVL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SYSFAILURE_LVL) + " " + GetAllowedValues(SIG_DALI_SYSFAILURE_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SYSFAILURE_LVL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_FADETIME) + " " + GetAllowedValues(SIG_DALI_FADETIME), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_FADETIME, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            // Each call passes id_config++ and then id_config. C# evaluates arguments left to
            // right, so the first argument gets n and the second gets n+1. Every MBS row therefore
            // stores an id one above its own config slot.
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_FADERATE) + " " + GetAllowedValues(SIG_DALI_FADERATE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_FADERATE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
            // The command rows pair with DALI signals 128 to 135 in this order: arc power level
            // 128, off/on 129, step 130, recall min 131, recall max 132, go to scene 133, store
            // scene 134, clear scene 135.
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_ARC_POWERLVL) + " " + GetAllowedValues(SIG_DALI_ARC_POWERLVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_ARC_POWERLVL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_ARC_POWERONOFF) + " " + GetAllowedValues(SIG_DALI_ARC_POWERONOFF), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_ARC_POWERONOFF, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_STEP_UPDOWN) + " " + GetAllowedValues(SIG_DALI_STEP_UPDOWN), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_STEP_UPDOWN, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_RECALL_MINLEVEL) + " " + GetAllowedValues(SIG_DALI_RECALL_MINLEVEL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_RECALL_MINLEVEL, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_RECALL_MAXLEVEL) + " " + GetAllowedValues(SIG_DALI_RECALL_MAXLEVEL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_RECALL_MAXLEVEL, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GOTO_SCENE) + " " + GetAllowedValues(SIG_DALI_GOTO_SCENE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GOTO_SCENE, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_STORE_CURRLEVEL_ASSCENE) + " " + GetAllowedValues(SIG_DALI_STORE_CURRLEVEL_ASSCENE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_STORE_CURRLEVEL_ASSCENE, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_CLEARREMOVE_SCENE) + " " + GetAllowedValues(SIG_DALI_CLEARREMOVE_SCENE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_CLEARREMOVE_SCENE, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            // Add and remove group pair with DALI signals 160 and 161, which the DALI list places
            // between 135 and 136. Both lists must keep this pair at the same position.
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_ADD_GROUP) + " " + GetAllowedValues(SIG_DALI_ADD_GROUP), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_ADD_GROUP, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_DEL_GROUP) + " " + GetAllowedValues(SIG_DALI_DEL_GROUP), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_DEL_GROUP, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            // The six SET rows pair with DALI signals 136 to 141: fade time, fade rate, min, max,
            // power-on and system failure.
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SET_FADETIME) + " " + GetAllowedValues(SIG_DALI_SET_FADETIME), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SET_FADETIME, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SET_FADERATE) + " " + GetAllowedValues(SIG_DALI_SET_FADERATE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SET_FADERATE, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SET_MINLVL) + " " + GetAllowedValues(SIG_DALI_SET_MINLVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SET_MINLVL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SET_MAXLVL) + " " + GetAllowedValues(SIG_DALI_SET_MAXLVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SET_MAXLVL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SET_POWERON_LVL) + " " + GetAllowedValues(SIG_DALI_SET_POWERON_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SET_POWERON_LVL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_SET_SYSFAILURE_LVL) + " " + GetAllowedValues(SIG_DALI_SET_SYSFAILURE_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_SET_SYSFAILURE_LVL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            #endregion

            #region Emergency signals. If emergency device only
            // Only EMERGENCY and LED add rows. FLUORESCENT, OTHER and any other type keep just the
            // 28 shared rows on each side.
            var typeECG = newECG.type;
            if (typeECG == DALITypeECG.EMERGENCY)
            {
                // The 18 emergency status and setting rows, from failure status to lamp emergency
                // time, pair with DALI signals 12 to 29. The 14 command and store rows from Rest
                // onward pair with 142 to 155. Emergency and LED rows pass false as the fourth
                // argument, where the shared rows pass true.
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_FAIL_STATUS) + " " + GetAllowedValues(SIG_DALI_EMG_FAIL_STATUS), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_FAIL_STATUS, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_MODE) + " " + GetAllowedValues(SIG_DALI_EMG_MODE), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_MODE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STATUS) + " " + GetAllowedValues(SIG_DALI_EMG_STATUS), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STATUS, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                // Battery charge pairs with DALI signal 15, the object built with conversion
                // operation 3.
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_BATTCHARGE) + " " + GetAllowedValues(SIG_DALI_EMG_BATTCHARGE), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_BATTCHARGE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_FUNCTEST_TIMING) + " " + GetAllowedValues(SIG_DALI_EMG_FUNCTEST_TIMING), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_FUNCTEST_TIMING, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_DURTEST_TIMING) + " " + GetAllowedValues(SIG_DALI_EMG_DURTEST_TIMING), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_DURTEST_TIMING, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_FUNCTEST_INTERVAL) + " " + GetAllowedValues(SIG_DALI_EMG_FUNCTEST_INTERVAL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_FUNCTEST_INTERVAL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_DURTEST_INTERVAL) + " " + GetAllowedValues(SIG_DALI_EMG_DURTEST_INTERVAL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_DURTEST_INTERVAL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_TESTEXEC_TOUT) + " " + GetAllowedValues(SIG_DALI_EMG_TESTEXEC_TOUT), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_TESTEXEC_TOUT, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                // Prolong time, duration test result and operation time pair with DALI objects
                // that use operations 0, 1 and 2. The next function test and next duration test
                // rows use operation 4, and rated duration uses operation 1.
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_PROLONGTIME) + " " + GetAllowedValues(SIG_DALI_EMG_PROLONGTIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_PROLONGTIME, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_DURATIONTEST_RES) + " " + GetAllowedValues(SIG_DALI_EMG_DURATIONTEST_RES), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_DURATIONTEST_RES, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_OPERATIONTIME) + " " + GetAllowedValues(SIG_DALI_EMG_OPERATIONTIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_OPERATIONTIME, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_EMERGENCY_LEVEL) + " " + GetAllowedValues(SIG_DALI_EMG_EMERGENCY_LEVEL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_EMERGENCY_LEVEL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_EMERGENCY_MINLEVEL) + " " + GetAllowedValues(SIG_DALI_EMG_EMERGENCY_MINLEVEL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_EMERGENCY_MINLEVEL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_EMERGENCY_MAXLEVEL) + " " + GetAllowedValues(SIG_DALI_EMG_EMERGENCY_MAXLEVEL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_EMERGENCY_MAXLEVEL, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_RATED_DURATION) + " " + GetAllowedValues(SIG_DALI_EMG_RATED_DURATION), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_RATED_DURATION, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_FEATURES) + " " + GetAllowedValues(SIG_DALI_EMG_FEATURES), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_FEATURES, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_EMERGENCY_TIME) + " " + GetAllowedValues(SIG_DALI_EMG_EMERGENCY_TIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_EMERGENCY_TIME, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_REST) + " " + GetAllowedValues(SIG_DALI_EMG_REST), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_REST, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_INHIBIT) + " " + GetAllowedValues(SIG_DALI_EMG_INHIBIT), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_INHIBIT, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_RESET_INHIBIT) + " " + GetAllowedValues(SIG_DALI_EMG_RESET_INHIBIT), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_RESET_INHIBIT, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_START_FUNC_TEST) + " " + GetAllowedValues(SIG_DALI_EMG_START_FUNC_TEST), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_START_FUNC_TEST, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_START_DURATION_TEST) + " " + GetAllowedValues(SIG_DALI_EMG_START_DURATION_TEST), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_START_DURATION_TEST, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STOP_TEST) + " " + GetAllowedValues(SIG_DALI_EMG_STOP_TEST), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STOP_TEST, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_RESET_FUNC_TEST) + " " + GetAllowedValues(SIG_DALI_EMG_RESET_FUNC_TEST), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_RESET_FUNC_TEST, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_RESET_DURATION_TEST) + " " + GetAllowedValues(SIG_DALI_EMG_RESET_DURATION_TEST), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_RESET_DURATION_TEST, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_RESET_LAMPTIME) + " " + GetAllowedValues(SIG_DALI_EMG_RESET_LAMPTIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_RESET_LAMPTIME, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STORE_TEST_TOUT) + " " + GetAllowedValues(SIG_DALI_EMG_STORE_TEST_TOUT), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STORE_TEST_TOUT, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
                // This call passes one extra trailing 0, in the position CreateDALIMBSObject uses
                // for conversionID.
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STORE_PROLONGTIME) + " " + GetAllowedValues(SIG_DALI_EMG_STORE_PROLONGTIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STORE_PROLONGTIME, newECG.idx, DALISignalType.CG), 255, 2, true, false, false, 0);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL) + " " + GetAllowedValues(SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL) + " " + GetAllowedValues(SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_EMG_STORE_EMG_LEVEL) + " " + GetAllowedValues(SIG_DALI_EMG_STORE_EMG_LEVEL), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_EMG_STORE_EMG_LEVEL, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
            }
            #endregion

            #region Led signals. If led device only
            if (typeECG == DALITypeECG.LED)
            {
                // The 14 LED rows pair with DALI signals 30 to 39 and then 156 to 159, in the same
                // order. The ten status and setting rows come first, then reference running,
                // current protector, dimming curve and store fast fade time.
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_FAIL_STATUS) + " " + GetAllowedValues(SIG_DALI_LED_FAIL_STATUS), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_FAIL_STATUS, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_GEARTYPE) + " " + GetAllowedValues(SIG_DALI_LED_GEARTYPE), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_GEARTYPE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_DIMCURVE) + " " + GetAllowedValues(SIG_DALI_LED_DIMCURVE), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_DIMCURVE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_ALLOWED_OPMODES) + " " + GetAllowedValues(SIG_DALI_LED_ALLOWED_OPMODES), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_ALLOWED_OPMODES, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_FEATURES) + " " + GetAllowedValues(SIG_DALI_LED_FEATURES), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_FEATURES, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_REFRUNNING) + " " + GetAllowedValues(SIG_DALI_LED_REFRUNNING), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_REFRUNNING, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_CURPROTECTOR) + " " + GetAllowedValues(SIG_DALI_LED_CURPROTECTOR), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_CURPROTECTOR, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_OPMODE) + " " + GetAllowedValues(SIG_DALI_LED_OPMODE), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_OPMODE, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_FAST_FADETIME) + " " + GetAllowedValues(SIG_DALI_LED_FAST_FADETIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_FAST_FADETIME, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_MINFAST_FADETIME) + " " + GetAllowedValues(SIG_DALI_LED_MINFAST_FADETIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_MINFAST_FADETIME, newECG.idx, DALISignalType.CG), 255, 0, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_REF_SYSPOWER) + " " + GetAllowedValues(SIG_DALI_LED_REF_SYSPOWER), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_REF_SYSPOWER, newECG.idx, DALISignalType.CG), 255, 1, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT) + " " + GetAllowedValues(SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_SELECT_DIMCURVE) + " " + GetAllowedValues(SIG_DALI_LED_SELECT_DIMCURVE), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_SELECT_DIMCURVE, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
                mInternal.CreateMBSObject(id_config++, id_config, GetSignalDescriptionFromIndex(SIG_DALI_LED_STORE_FASTFADETIME) + " " + GetAllowedValues(SIG_DALI_LED_STORE_FASTFADETIME), false, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_LED_STORE_FASTFADETIME, newECG.idx, DALISignalType.CG), 255, 2, true, false, false);
                id_config++;
            }
            #endregion

            // external
            if (configID == -1)
                id_config = mExternal._dlObjects.Count;
            else
                id_config = configID;

            #region Shared signals
            // The first control gear object has its first flag set, unlike the rest of the block.
            // The signal index follows the per-ECG layout used by the device.
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, true, true, true, 0, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
            // The DALI block restarts at the same configID as the MBS block, so each object gets
            // exactly the configID of the row it pairs with.
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 1, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 2, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 3, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 4, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 5, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 6, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 7, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 8, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 9, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_MAX_LVL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_POWERON_LVL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
            // From signal 128 on, the objects use DALIReadType.NONE and pass false as the eighth
            // argument. Lower indexes pass true.
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 128, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 129, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 130, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 131, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 132, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 133, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 134, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 135, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 160, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 161, DALISignalType.CG, DALIReadType.NONE, -1, false);

            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 136, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 137, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 138, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 139, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 140, DALISignalType.CG, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 141, DALISignalType.CG, DALIReadType.NONE, -1, false);
            #endregion

            #region Emergency signals. If emergency device only
            if (typeECG == DALITypeECG.EMERGENCY)
            {
                // Emergency signal indexes 12 to 29 continue the numbering after 11. The constants
                // here only spell out those numbers.
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SYSFAILURE_LVL, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_FADETIME, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_FADERATE, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
                // The last two arguments choose conversion operation 3 and its inverted flag. The
                // ids refer to the entries built in InitializeConversions.
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_ARC_POWERLVL, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 3, true);
                // Every emergency object with a conversion operation also passes true as the
                // inverted flag. Every object without one passes -1 and false.
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_ARC_POWERONOFF, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 4, true);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_STEP_UPDOWN, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 4, true);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_RECALL_MINLEVEL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_RECALL_MAXLEVEL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_GOTO_SCENE, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_STORE_CURRLEVEL_ASSCENE, DALISignalType.CG, DALIReadType.TRIGGER, 0, true);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_CLEARREMOVE_SCENE, DALISignalType.CG, DALIReadType.TRIGGER, 1, true);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_FADETIME, DALISignalType.CG, DALIReadType.TRIGGER, 2, true);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_FADERATE, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_MINLVL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_MAXLVL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_POWERON_LVL, DALISignalType.CG, DALIReadType.TRIGGER, 1, true);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_SET_SYSFAILURE_LVL, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_ADD_GROUP, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                // Indexes 142 to 155 follow the shared block's 128 to 141, so the shared,
                // emergency and LED command indexes never overlap.
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 142, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 143, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 144, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 145, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 146, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 147, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 148, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 149, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 150, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 151, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 152, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 153, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 154, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 155, DALISignalType.CG, DALIReadType.NONE, -1, false);
            }
            #endregion

            #region Led signals. If led device only
            if (typeECG == DALITypeECG.LED)
            {
                // LED objects use 30 to 39 and 156 to 159, after the emergency ranges, so each set
                // of indexes is distinct even though an ECG has a single type.
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_DEL_GROUP, DALISignalType.CG, DALIReadType.TRIGGER_POLL, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 31, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 32, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 33, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 34, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, SIG_DALI_BURNINTIME_PERIOD, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 36, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 37, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 38, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, true, 39, DALISignalType.CG, DALIReadType.TRIGGER, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 156, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 157, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 158, DALISignalType.CG, DALIReadType.NONE, -1, false);
                mExternal.CreateDaliObject(id_config++, portIndex, newECG.idx, -1, -1, false, true, false, 159, DALISignalType.CG, DALIReadType.NONE, -1, false);
            }
            #endregion
        }

        /// <summary>
        /// Builds a group block: 14 Modbus rows with registers at a stride of 20 per group, and 14
        /// DALI objects with ECG index -1 and the group's index.
        /// </summary>
        private void CreateSignalsWithParamsGroup(int portIndex, DaliGroup group, int configID)
        {
            // mbs
            int id_config;
            if (configID == -1)
                id_config = mInternal._mbsObjects.Count;
            else
                id_config = configID;

            // P0064 - full register range, 100 signals for each group
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_ARCPOWER_LVL) + " " + GetAllowedValues(SIG_DALI_GROUP_ARCPOWER_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_ARCPOWER_LVL, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            // Both id arguments get the same value here, because id_config advances on its own
            // line after each call. The ECG block passes n and n + 1 instead.
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_ARC_POWERONOFF) + " " + GetAllowedValues(SIG_DALI_GROUP_ARC_POWERONOFF), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_ARC_POWERONOFF, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_STEP_UPDOWN) + " " + GetAllowedValues(SIG_DALI_GROUP_STEP_UPDOWN), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_STEP_UPDOWN, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            // Recall min and max use read/write mode 1, as the ECG recall rows do. The other group
            // rows use mode 2.
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_RECALL_MINLEVEL) + " " + GetAllowedValues(SIG_DALI_GROUP_RECALL_MINLEVEL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_RECALL_MINLEVEL, group.index, DALISignalType.GROUP), 255, 1, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_RECALL_MAXLEVEL) + " " + GetAllowedValues(SIG_DALI_GROUP_RECALL_MAXLEVEL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_RECALL_MAXLEVEL, group.index, DALISignalType.GROUP), 255, 1, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_GOTO_SCENE) + " " + GetAllowedValues(SIG_DALI_GROUP_GOTO_SCENE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_GOTO_SCENE, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE) + " " + GetAllowedValues(SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_CLEARREMOVE_SCENE) + " " + GetAllowedValues(SIG_DALI_GROUP_CLEARREMOVE_SCENE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_CLEARREMOVE_SCENE, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_SET_FADETIME) + " " + GetAllowedValues(SIG_DALI_GROUP_SET_FADETIME), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_SET_FADETIME, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_SET_FADERATE) + " " + GetAllowedValues(SIG_DALI_GROUP_SET_FADERATE), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_SET_FADERATE, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_SET_MINLVL) + " " + GetAllowedValues(SIG_DALI_GROUP_SET_MINLVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_SET_MINLVL, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_SET_MAXLVL) + " " + GetAllowedValues(SIG_DALI_GROUP_SET_MAXLVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_SET_MAXLVL, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_SET_POWERON_LVLTIME) + " " + GetAllowedValues(SIG_DALI_GROUP_SET_POWERON_LVLTIME), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_SET_POWERON_LVLTIME, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;
            mInternal.CreateMBSObject(id_config, id_config, GetSignalDescriptionFromIndex(SIG_DALI_GROUP_SET_SYSFAILURE_LVL) + " " + GetAllowedValues(SIG_DALI_GROUP_SET_SYSFAILURE_LVL), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(portIndex, SIG_DALI_GROUP_SET_SYSFAILURE_LVL, group.index, DALISignalType.GROUP), 255, 2, true, false, false);
            id_config++;

            // external
            if (configID == -1)
                id_config = mExternal._dlObjects.Count;
            else
                id_config = configID;

            // Group DALI objects carry ECG index -1 and the group index. This is how the group
            // delete and insert-slot queries recognize them.
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 128, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            // Group objects use 128 to 141 in the same command order as the shared ECG block. Add
            // and remove group, which are 160 and 161 there, have no group counterpart.
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 129, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 130, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 131, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 132, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 133, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 134, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 135, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 136, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 137, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 138, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 139, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 140, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, group.index, -1, false, true, false, 141, DALISignalType.GROUP, DALIReadType.NONE, -1, false);
        }

        /// <summary>
        /// Builds the port's broadcast block: 14 Modbus rows and 14 DALI objects that have no ECG,
        /// group or input index.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int portIndex, int configID)
        {
            // mbs
            int id_config;
            if (configID == -1)
                id_config = mInternal._mbsObjects.Count;
            else
                id_config = configID;

            // Broadcast rows are created as virtual and general, which gives them the general
            // background and makes their conversions read-only.
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_ARCPOWER_LVL, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_ARC_POWER_ONOFF, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_STEP_UPDOWN, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            // Recall min and max again use mode 1, and the rest use mode 2, as for groups.
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_RECALL_MINLEVEL, portIndex, id_config++, DALISignalType.BDCAST, 1, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_RECALL_MAXLEVEL, portIndex, id_config++, DALISignalType.BDCAST, 1, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_GOTO_SCENE, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_CLEARREMOVE_SCENE, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_FADETIME, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_FADERATE, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_MINLVL, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_MAXLEVEL, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_POWERON_LVL, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);
            CreateDALIMBSObject(-1, SIG_DALI_BDCAST_SET_SYSFAILURE_LVL, portIndex, id_config++, DALISignalType.BDCAST, 2, true, true, true);

            // external
            if (configID == -1)
                id_config = mExternal._dlObjects.Count;
            else
                id_config = configID;
            
            // Broadcast objects have no ECG, group or input index. They are identified by port and
            // the BDCAST type.
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 128, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            // Broadcast objects reuse 128 to 141 in the same command order. They are told apart
            // from group objects by the BDCAST type and a group index of -1.
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 129, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 130, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 131, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 132, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 133, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 134, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 135, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 136, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 137, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 138, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 139, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 140, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, -1, false, true, false, 141, DALISignalType.BDCAST, DALIReadType.NONE, -1, false);
        }

        /// <summary>
        /// Builds one input's block of 19 rows per side. Every Modbus row is virtual but not
        /// general.
        /// </summary>
        private void CreateSignalsWithParamsBI(int portIndex, DALIBinaryInput bi, int configID)
        {
            // mbs
            int id_config;
            if (configID == -1)
                id_config = mInternal._mbsObjects.Count;
            else
                id_config = configID;

            // Status and configuration rows use read/write mode 0. The matching SET rows below use
            // mode 2.
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_STATUS, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            // The read rows pair with DALI signals 11, 0, 1, 2, 3, 6, 7, 8, 9 and 10. Status pairs
            // with 11; then come mode, switch configuration, level, scene, step mode, step time,
            // target mode, target group and target short address.
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_MODE, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SWITCH_CONFIG, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SWITCH_LEVEL, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SWITCH_SCENE, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_DIMMER_STEPMODE, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_DIMMER_STEPTIME, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_TARGET_MODE, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_TARGET_GROUP, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_TARGET_SA, portIndex, id_config++, DALISignalType.BININPUTS, 0, true, true, false);

            // Each SET row pairs with its read row's DALI index plus 128: mode 128, switch
            // configuration 129, level 130, scene 131, step mode 134, step time 135, target mode
            // 136, group 137, short address 138.
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_MODE, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_SWITCH_CONFIG, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_SWITCH_LEVEL, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_SWITCH_SCENE, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_DIMMER_STEPMODE, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_DIMMER_STEPTIME, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_TARGET_MODE, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_TARGET_GROUP, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);
            CreateDALIMBSObject(bi.index, SIG_DALI_BI_SET_TARGET_SA, portIndex, id_config++, DALISignalType.BININPUTS, 2, true, true, false);

            // external
            if (configID == -1)
                id_config = mExternal._dlObjects.Count;
            else
                id_config = configID;
            
            // Binary input objects carry only the input index. DeleteBISignals matches them on
            // port and biIndex.
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, SIG_DALI_POWERON_LVL, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 0, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 1, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 2, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 3, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 6, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 7, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 8, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, 9, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, true, SIG_DALI_MAX_LVL, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);

            // Skipping 132 and 133 mirrors skipping 4 and 5 in the read set, which keeps every SET
            // index 128 above its read index.
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 128, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 129, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 130, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 131, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 134, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 135, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 136, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 137, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
            mExternal.CreateDaliObject(id_config++, portIndex, -1, -1, bi.index, false, true, false, 138, DALISignalType.BININPUTS, DALIReadType.NONE, -1, false);
        }

        /// <summary>
        /// Builds one Modbus row with the fixed arguments that broadcast and binary-input rows
        /// share. idxECG is the per-family index passed to GetRegisterFromSpecIndex. Broadcast
        /// passes -1, which that method ignores for BDCAST.
        /// </summary>
        private void CreateDALIMBSObject(int idxECG, int idxSignal, int idxPort, int idxConfigOffset, DALISignalType signalType, int readWrite, bool active, bool isVirtual, bool isGeneral, Int32 conversionID = -1, bool conversionInverted = false)
        {
            // P0064 - full register range, 100 signals for each port
            mInternal.CreateMBSObject(idxConfigOffset, idxConfigOffset, GetSignalDescriptionFromIndex(idxSignal) + " " + GetAllowedValues(idxSignal), true, SIG_DALI_ARC_POWERONOFF, 0, GetRegisterFromSpecIndex(idxPort, idxSignal, idxECG, signalType), 255, readWrite, true, isVirtual, isGeneral, conversionID, conversionInverted);
        }

        private int GetSignalsToAddECG(int portIndex, DaliECG unit)
        {
            int returnVal = 0;

            // The count is the number of configIDs later objects are shifted by. It is
            // SIG_DALI_SET_SYSFAILURE_LVL (12) for every ECG, plus 32 for emergency and
            // SIG_DALI_FADERATE (14) for LED.
            returnVal += SIG_DALI_SET_SYSFAILURE_LVL;

            switch (unit.type)
            {
                case DALITypeECG.FLUORESCENT:
                    returnVal += 0;     // no need for incrementing
                    break;
                // 32 equals the number of emergency rows CreateSignalsWithParamsECG adds on each
                // side.
                case DALITypeECG.EMERGENCY:
                    returnVal += 32;
                    break;
                // 14 equals the number of LED rows added on each side.
                case DALITypeECG.LED:
                    returnVal += SIG_DALI_FADERATE;
                    break;
                case DALITypeECG.OTHER:
                    break;
                default:
                    break;
            }

            return returnVal;
        }

        /// <summary>
        /// 14 matches the rows CreateSignalsWithParamsGroup adds on each side.
        /// </summary>
        private int GetSignalsToAddGroup(DaliGroup group)
        {
            // all have same signals to increment
            return SIG_DALI_FADERATE;
        }

        /// <summary>
        /// 19 matches the ten read rows and nine SET rows per input.
        /// </summary>
        private int GetSignalsToAddBI(DALIBinaryInput bi)
        {
            // all have same signals to increment
            return SIG_DALI_RECALL_MAXLEVEL;
        }

        /// <summary>
        /// Example: if port 0 uses configIDs 0 to 99, and port 1 has ECG idx 0 at 100 to 127 and
        /// idx 5 at 128 to 155, then ECG idx 3 is inserted at 128, ahead of idx 5. The groupIndex
        /// test leaves group objects out.
        /// </summary>
        private int CalculteIdToInsertECG(int portIndex, DaliECG ecg)
        {
            // get the objects an ecgs with index igual than
            List<DaliObject> sameEcgObjects = mExternal._dlObjects.Where(x => (x.portIndex < portIndex) || (x.groupIndex == -1 && x.portIndex == portIndex && x.ecgIndex < ecg.idx && x.ecgIndex != -1)).ToList();

            // check if there are any signals yet
            if (sameEcgObjects.Count == 0)
                return 0;

            // get highest ID from previous ecgs
            int biggerEcg = sameEcgObjects.OrderByDescending(x => x.configID).First().configID;

            // return next number
            return ++biggerEcg;
        }

        /// <summary>
        /// Every CG object of the port counts, whatever its ECG index, so group blocks always
        /// follow all control gear of the port and sit in group-index order.
        /// </summary>
        private int CalculteIdToInsertGroup(int portIndex, DaliGroup group)
        {
            // get the objects an ecgs with index igual than
            List<DaliObject> sameEcgObjects = mExternal._dlObjects.Where(x => x.portIndex < portIndex || (x.portIndex == portIndex && (x.type == DALISignalType.CG || (x.type == DALISignalType.GROUP && x.groupIndex < group.index)))).ToList();

            // check if there are any signals yet
            if (sameEcgObjects.Count == 0)
                return 0;

            // get highest ID from previous ecgs
            int biggerEcg = sameEcgObjects.OrderByDescending(x => x.configID).First().configID;

            // return next number
            return ++biggerEcg;
        }

        /// <summary>
        /// Example: on port 0, with control gear, groups and broadcast ending at configID 300 and
        /// input 0 at 301 to 319, input 1 is inserted at 320.
        /// </summary>
        private int CalculteIdToInsertBI(int portIndex, DALIBinaryInput bi)
        {
            // get the objects an ecgs with index igual than
            List<DaliObject> sameEcgObjects = mExternal._dlObjects.Where(x => x.portIndex < portIndex || (x.portIndex == portIndex && (x.type == DALISignalType.ERROR || x.type == DALISignalType.CG || x.type == DALISignalType.GROUP || x.type == DALISignalType.BDCAST || (x.type == DALISignalType.BININPUTS && x.biIndex < bi.index)))).ToList();

            // check if there are any signals yet
            if (sameEcgObjects.Count == 0)
                return 0;

            // get highest ID from previous ecgs
            int biggerEcg = sameEcgObjects.OrderByDescending(x => x.configID).First().configID;

            // return next number
            return ++biggerEcg;
        }

        /// <summary>
        /// index overrides the ECG's idx as the key. RemoveECG uses it to reach a block that is
        /// still keyed by the older idx + 1.
        /// </summary>
        private void DeleteECGSignals(int portIndex, DaliECG newECG, int index = -1)
        {
            int auxIndex = index;

            if (auxIndex == -1)
                auxIndex = newECG.idx;

            // delete all ECG signals
            List<DaliObject> deleteObjects = mExternal._dlObjects.Where(x => x.ecgIndex == auxIndex && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (DaliObject ecg in deleteObjects)
            {
                DeleteObject(ecg.configID);
            }
        }

        /// <summary>
        /// ECG and broadcast objects carry group index -1, so only this group's block on this port
        /// matches.
        /// </summary>
        private void DeleteGroupSignals(int portIndex, DaliGroup group)
        {
            // delete all ECG signals
            List<DaliObject> deleteObjects = mExternal._dlObjects.Where(x => x.groupIndex == group.index && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (DaliObject ecg in deleteObjects)
            {
                DeleteObject(ecg.configID);
            }
        }

        /// <summary>
        /// Only binary-input objects set biIndex; the others pass -1, so port and input index
        /// select exactly one block.
        /// </summary>
        private void DeleteBISignals(int portIndex, DALIBinaryInput bi)
        {
            // delete all ECG signals
            List<DaliObject> deleteObjects = mExternal._dlObjects.Where(x => x.portIndex == portIndex && x.biIndex == bi.index).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (DaliObject ecg in deleteObjects)
            {
                DeleteObject(ecg.configID);
            }
        }

        /// <summary>
        /// An unknown index gives an empty description, so the text is just the allowed-values
        /// suffix.
        /// </summary>
        private string GetSignalDescriptionFromIndex(int signalSpecIndex)
        {
            // The ECG, group, broadcast and binary-input constants occupy separate ranges (below
            // 100, 64xx, 68xx, 69xx), so one switch serves all of them without duplicate case
            // labels, which would not compile.
            switch (signalSpecIndex)
            {
                case SIG_DALI_ERR:
                    return "Ballast / Lamp Failure";
                case SIG_DALI_TRIGGER_MULTISTATUS:
                    return "Update All ECG Status";
                case SIG_DALI_STATUS:
                    return "Ballast Status";
                case SIG_DALI_ACTUAL_LVL:
                    return "Actual Level";
                case SIG_DALI_DEVICE_TYPE:
                    return "Device Type";
                case SIG_DALI_PHYSICAL_MINIMUM:
                    return "Physical Minimum Level";
                case SIG_DALI_MIN_LVL:
                    return "Min Level";
                case SIG_DALI_MAX_LVL:
                    return "Max Level";
                case SIG_DALI_POWERON_LVL:
                    return "Power On Level";
                case SIG_DALI_SYSFAILURE_LVL:
                    return "System Failure Level";
                case SIG_DALI_FADETIME:
                    return "Fade Time";
                case SIG_DALI_FADERATE:
                    return "Fade Rate";
                case SIG_DALI_ARC_POWERLVL:
                    return "Arc Power Level";
                case SIG_DALI_ARC_POWERONOFF:
                    return "Arc Power Off / On";
                case SIG_DALI_STEP_UPDOWN:
                    return "Step Up / Down";
                case SIG_DALI_RECALL_MINLEVEL:
                    return "Recall Min Level";
                case SIG_DALI_RECALL_MAXLEVEL:
                    return "Recall Max Level";
                case SIG_DALI_GOTO_SCENE:
                    return "Go to Scene";
                case SIG_DALI_STORE_CURRLEVEL_ASSCENE:
                    return "Store Current Level as Scene";
                case SIG_DALI_CLEARREMOVE_SCENE:
                    return "Clear/Remove Scene";
                case SIG_DALI_SET_FADERATE:
                    return "Set Fade Rate";
                case SIG_DALI_SET_FADETIME:
                    return "Set Fade Time";
                case SIG_DALI_SET_MINLVL:
                    return "Set Min Level";
                case SIG_DALI_SET_MAXLVL:
                    return "Set Max Level";
                case SIG_DALI_SET_POWERON_LVL:
                    return "Set Power-on Level";
                case SIG_DALI_SET_SYSFAILURE_LVL:
                    return "Set System-failure Level";
                case SIG_DALI_ADD_GROUP:
                    return "Add to DALI Group";
                case SIG_DALI_DEL_GROUP:
                    return "Remove from DALI Group";
                case SIG_DALI_BURNINTIME_PERIOD:
                    return "Burn-in time period";
                case SIG_DALI_EMG_FAIL_STATUS:
                    return "Failure Status";
                case SIG_DALI_EMG_MODE:
                    return "Emergency Mode";
                case SIG_DALI_EMG_STATUS:
                    return "Emergency Status";
                case SIG_DALI_EMG_BATTCHARGE:
                    return "Emergency Battery Charge";
                case SIG_DALI_EMG_FUNCTEST_TIMING:
                    return "Next Function Test";
                case SIG_DALI_EMG_DURTEST_TIMING:
                    return "Next Duration Test";
                case SIG_DALI_EMG_FUNCTEST_INTERVAL:
                    return "Function Test Interval";
                case SIG_DALI_EMG_DURTEST_INTERVAL:
                    return "Duration Test Interval";
                case SIG_DALI_EMG_TESTEXEC_TOUT:
                    return "Test Execution Timeout";
                case SIG_DALI_EMG_PROLONGTIME:
                    return "Prolong Time";
                case SIG_DALI_EMG_DURATIONTEST_RES:
                    return "Duration Test Result";
                case SIG_DALI_EMG_OPERATIONTIME:
                    return "Lamp Total Operation Time";
                case SIG_DALI_EMG_EMERGENCY_LEVEL:
                    return "Emergency Level";
                case SIG_DALI_EMG_EMERGENCY_MINLEVEL:
                    return "Emergency Min Level";
                case SIG_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return "Emergency Max Level";
                case SIG_DALI_EMG_RATED_DURATION:
                    return "Rated Duration";
                case SIG_DALI_EMG_FEATURES:
                    return "Features";
                case SIG_DALI_EMG_EMERGENCY_TIME:
                    return "Lamp Emergency Time";
                case SIG_DALI_EMG_REST:
                    return "Rest";
                case SIG_DALI_EMG_INHIBIT:
                    return "Inhibit";
                case SIG_DALI_EMG_RESET_INHIBIT:
                    return "Re-Light/Reset Inhibit";
                case SIG_DALI_EMG_START_FUNC_TEST:
                    return "Start Function Test";
                case SIG_DALI_EMG_START_DURATION_TEST:
                    return "Start Duration Test";
                case SIG_DALI_EMG_STOP_TEST:
                    return "Stop Test";
                case SIG_DALI_EMG_RESET_FUNC_TEST:
                    return "Reset Function Test Done Flag";
                case SIG_DALI_EMG_RESET_DURATION_TEST:
                    return "Reset Duration Test Done Flag";
                case SIG_DALI_EMG_RESET_LAMPTIME:
                    return "Reset Lamp Time";
                case SIG_DALI_EMG_STORE_TEST_TOUT:
                    return "Store Test Execution Timeout";
                case SIG_DALI_EMG_STORE_PROLONGTIME:
                    return "Store Prolong Time";
                case SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return "Store Function Test Interval";
                case SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return "Store Duration Test Interval";
                case SIG_DALI_EMG_STORE_EMG_LEVEL:
                    return "Store Emergency Level";
                case SIG_DALI_LED_FAIL_STATUS:
                    return "LED Failure Status";
                case SIG_DALI_LED_GEARTYPE:
                    return "Gear Type";
                case SIG_DALI_LED_DIMCURVE:
                    return "Dimming Curve";
                case SIG_DALI_LED_ALLOWED_OPMODES:
                    return "Possible Operating Modes";
                case SIG_DALI_LED_FEATURES:
                    return "Features";
                case SIG_DALI_LED_REFRUNNING:
                    return "Reference Running";
                case SIG_DALI_LED_CURPROTECTOR:
                    return "Current Protector";
                case SIG_DALI_LED_OPMODE:
                    return "Operating Mode";
                case SIG_DALI_LED_FAST_FADETIME:
                    return "Fast Fade Time";
                case SIG_DALI_LED_MINFAST_FADETIME:
                    return "Min Fast Fade Time";
                case SIG_DALI_LED_REF_SYSPOWER:
                    return "Reference System Power";
                case SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return "Enable/Disable Current Protector";
                case SIG_DALI_LED_SELECT_DIMCURVE:
                    return "Select Dimming Curve";
                case SIG_DALI_LED_STORE_FASTFADETIME:
                    return "Store Fast Fade Time";
                case SIG_DALI_GROUP_ARCPOWER_LVL:
                    return "Arc Power Level";
                case SIG_DALI_GROUP_ARC_POWERONOFF:
                    return "Arc Power Off / On";
                case SIG_DALI_GROUP_STEP_UPDOWN:
                    return "Step Down / Up";
                case SIG_DALI_GROUP_RECALL_MINLEVEL:
                    return "Recall Min Level";
                case SIG_DALI_GROUP_RECALL_MAXLEVEL:
                    return "Recall Max Level";
                case SIG_DALI_GROUP_GOTO_SCENE:
                    return "Go to Scene";
                case SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return "Store Current Level as Scene";
                case SIG_DALI_GROUP_CLEARREMOVE_SCENE:
                    return "Clear/Remove Scene";
                case SIG_DALI_GROUP_SET_FADERATE:
                    return "Set Fade Rate";
                case SIG_DALI_GROUP_SET_FADETIME:
                    return "Set Fade Time";
                case SIG_DALI_GROUP_SET_MINLVL:
                    return "Set Min Level";
                case SIG_DALI_GROUP_SET_MAXLVL:
                    return "Set Max Level";
                case SIG_DALI_GROUP_SET_POWERON_LVLTIME:
                    return "Set Power-on Level Time";
                case SIG_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return "Set System-failure Level";
                case SIG_DALI_GROUP_BURNINTIME_STATUS:
                    return "Burn-in time Status";
                case SIG_DALI_GROUP_BURNINTIME:
                    return "Burn-in time";
                case SIG_DALI_BDCAST_ARCPOWER_LVL:
                    return "Broadcast Arc Power Level";
                case SIG_DALI_BDCAST_ARC_POWER_ONOFF:
                    return "Broadcast Arc Power Off / On";
                case SIG_DALI_BDCAST_STEP_UPDOWN:
                    return "Broadcast Step Up / Down";
                case SIG_DALI_BDCAST_RECALL_MINLEVEL:
                    return "Broadcast Recall Min Level";
                case SIG_DALI_BDCAST_RECALL_MAXLEVEL:
                    return "Broadcast Recall Max Level";
                case SIG_DALI_BDCAST_GOTO_SCENE:
                    return "Broadcast Go to Scene";
                case SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return "Broadcast Store Current Level as Scene";
                case SIG_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return "Broadcast Clear/Remove Scene";
                case SIG_DALI_BDCAST_SET_FADERATE:
                    return "Broadcast Set Fade Rate";
                case SIG_DALI_BDCAST_SET_FADETIME:
                    return "Broadcast Set Fade Time";
                case SIG_DALI_BDCAST_SET_MINLVL:
                    return "Broadcast Set Min Level";
                case SIG_DALI_BDCAST_SET_MAXLEVEL:
                    return "Broadcast Set Max Level";
                case SIG_DALI_BDCAST_SET_POWERON_LVL:
                    return "Broadcast Set Power-on Level Time";
                case SIG_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return "Broadcast Set System-failure Level";
                case SIG_DALI_BDCAST_BURNINTIME_STATUS:
                    return "Broadcast Burn-in time Status";
                case SIG_DALI_BDCAST_BURNINTIME:
                    return "Broadcast Burn-in time";
                case SIG_DALI_BI_STATUS:
                    return "Binary Input Status";
                case SIG_DALI_BI_MODE:
                    return "Binary Input Mode";
                case SIG_DALI_BI_SWITCH_CONFIG:
                    return "Switch Configuration";
                case SIG_DALI_BI_SWITCH_LEVEL:
                    return "Switch Level";
                case SIG_DALI_BI_SWITCH_SCENE:
                    return "Switch Scene";
                case SIG_DALI_BI_DIMMER_STEPMODE:
                    return "Dimmer Step Mode";
                case SIG_DALI_BI_DIMMER_STEPTIME:
                    return "Dimmer Step Time";
                case SIG_DALI_BI_TARGET_MODE:
                    return "Binary Input Target";
                case SIG_DALI_BI_TARGET_GROUP:
                    return "Target Group";
                case SIG_DALI_BI_TARGET_SA:
                    return "Target Short Address";
                case SIG_DALI_BI_SET_MODE:
                    return "Set Binary Input Mode";
                case SIG_DALI_BI_SET_SWITCH_CONFIG:
                    return "Set Switch Configuration";
                case SIG_DALI_BI_SET_SWITCH_LEVEL:
                    return "Set Switch Level";
                case SIG_DALI_BI_SET_SWITCH_SCENE:
                    return "Set Switch Scene";
                case SIG_DALI_BI_SET_DIMMER_STEPMODE:
                    return "Set Dimmer Step Mode";
                case SIG_DALI_BI_SET_DIMMER_STEPTIME:
                    return "Set Dimmer Step Time";
                case SIG_DALI_BI_SET_TARGET_MODE:
                    return "Set Binary Input Target";
                case SIG_DALI_BI_SET_TARGET_GROUP:
                    return "Set Target Group";
                case SIG_DALI_BI_SET_TARGET_SA:
                    return "Set Target Short Address";
                default:
                    return "";
            }
        }

        /// <summary>
        /// An unknown index gives an empty suffix.
        /// </summary>
        private string GetAllowedValues(int signalSpecIndex)
        {
            // group and ecg signals are the same

            switch (signalSpecIndex)
            {
                // Bit-field signals list their bits from b7 down to b0.
                case SIG_DALI_ERR:
                    return "[0-OK, 1-Ballast / Lamp Failure]";
                case SIG_DALI_TRIGGER_MULTISTATUS:
                    return "[0-Update Finished, 1-Trigger Update]";
                case SIG_DALI_STATUS:
                    return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";
                case SIG_DALI_ACTUAL_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_DEVICE_TYPE:
                    return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";
                case SIG_DALI_PHYSICAL_MINIMUM:
                    return "[0 to 100 %]";
                case SIG_DALI_MIN_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_MAX_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_POWERON_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_FADETIME:
                    return "[0 to 15]";
                case SIG_DALI_FADERATE:
                    return "[1 to 15]";
                case SIG_DALI_ARC_POWERLVL:
                    return "[0 to 100 %]";
                case SIG_DALI_ARC_POWERONOFF:
                    return "[0-Off; 1-100 %]";
                case SIG_DALI_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_DALI_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";
                case SIG_DALI_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";
                case SIG_DALI_GOTO_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_STORE_CURRLEVEL_ASSCENE:
                    return "[0 to 15]";
                case SIG_DALI_CLEARREMOVE_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_SET_FADERATE:
                    return "[1 to 15]";
                case SIG_DALI_SET_FADETIME:
                    return "[0 to 15]";
                case SIG_DALI_SET_MINLVL:
                    return "[0 to 100 %]";
                case SIG_DALI_SET_MAXLVL:
                    return "[0 to 100 %]";
                case SIG_DALI_SET_POWERON_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_ADD_GROUP:
                    return "[0 to 15]";
                case SIG_DALI_DEL_GROUP:
                    return "[0 to 15]";
                case SIG_DALI_BURNINTIME_PERIOD:
                    return "[1 to 254 hours]";
                case SIG_DALI_EMG_FAIL_STATUS:
                    return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";
                case SIG_DALI_EMG_MODE:
                    return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";
                case SIG_DALI_EMG_STATUS:
                    return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";
                case SIG_DALI_EMG_BATTCHARGE:
                    return "[0 to 100 %]";
                case SIG_DALI_EMG_FUNCTEST_TIMING:
                    return "[0 to 16384 hours]";
                case SIG_DALI_EMG_DURTEST_TIMING:
                    return "[0 to 16384 weeks]";
                case SIG_DALI_EMG_FUNCTEST_INTERVAL:
                    return "[0-Disabled, 1 to 255 days]";
                case SIG_DALI_EMG_DURTEST_INTERVAL:
                    return "[0-Disabled, 1 to 97 days]";
                case SIG_DALI_EMG_TESTEXEC_TOUT:
                    return "[0 to 255 days]";
                case SIG_DALI_EMG_PROLONGTIME:
                    return "[0 to 127,5 minutes]";
                case SIG_DALI_EMG_DURATIONTEST_RES:
                    return "[0 to 510 minutes]";
                case SIG_DALI_EMG_OPERATIONTIME:
                    return "[0 to 1016 hours]";
                case SIG_DALI_EMG_EMERGENCY_LEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_EMG_EMERGENCY_MINLEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_EMG_RATED_DURATION:
                    return "[0 to 510 minutes]";
                case SIG_DALI_EMG_FEATURES:
                    return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";
                case SIG_DALI_EMG_EMERGENCY_TIME:
                    return "[0 to 254 hours]";
                case SIG_DALI_EMG_REST:
                    return "[1-Extinguish Lamp]";
                case SIG_DALI_EMG_INHIBIT:
                    return "[1-Start Inhibit mode]";
                case SIG_DALI_EMG_RESET_INHIBIT:
                    return "[1-Cancel Inhibit Mode]";
                case SIG_DALI_EMG_START_FUNC_TEST:
                    return "[1-Start Function Test]";
                case SIG_DALI_EMG_START_DURATION_TEST:
                    return "[1-Start Duration Test]";
                case SIG_DALI_EMG_STOP_TEST:
                    return "[1-Stop Function/Duration Test]";
                case SIG_DALI_EMG_RESET_FUNC_TEST:
                    return "[1-Reset Function Flag]";
                case SIG_DALI_EMG_RESET_DURATION_TEST:
                    return "[1-Reset Duration Flag]";
                case SIG_DALI_EMG_RESET_LAMPTIME:
                    return "[1-Lamp Emergency Time Reset]";
                case SIG_DALI_EMG_STORE_TEST_TOUT:
                    return "[0 to 255 days]";
                case SIG_DALI_EMG_STORE_PROLONGTIME:
                    return "[0 to 127,5 minutes]";
                case SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return "[0-Disabled, 1 to 255 days]";
                case SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return "[0-Disabled, 1 to 97 weeks]";
                case SIG_DALI_EMG_STORE_EMG_LEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_LED_FAIL_STATUS:
                    return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";
                case SIG_DALI_LED_GEARTYPE:
                    return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";
                case SIG_DALI_LED_DIMCURVE:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case SIG_DALI_LED_ALLOWED_OPMODES:
                    return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";
                case SIG_DALI_LED_FEATURES:
                    return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";
                case SIG_DALI_LED_REFRUNNING:
                    return "[0-No, 1-Yes]";
                case SIG_DALI_LED_CURPROTECTOR:
                    return "[0-Disabled, 1-Enabled]";
                case SIG_DALI_LED_OPMODE:
                    return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";
                case SIG_DALI_LED_FAST_FADETIME:
                    return "[0 to 27]";
                case SIG_DALI_LED_MINFAST_FADETIME:
                    return "[0 to 27]";
                case SIG_DALI_LED_REF_SYSPOWER:
                    return "[1-Trigger DALI Power Referencing]";
                case SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return "[0-Disable, 1-Enable]";
                case SIG_DALI_LED_SELECT_DIMCURVE:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case SIG_DALI_LED_STORE_FASTFADETIME:
                    return "[0 to 27]";
                case SIG_DALI_GROUP_ARCPOWER_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_GROUP_ARC_POWERONOFF:
                    return "[0-Off; 1-100 %]";
                case SIG_DALI_GROUP_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_DALI_GROUP_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";
                case SIG_DALI_GROUP_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";
                case SIG_DALI_GROUP_GOTO_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return "[0 to 15]";
                case SIG_DALI_GROUP_CLEARREMOVE_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_GROUP_SET_FADERATE:
                    return "[1 to 15]";
                case SIG_DALI_GROUP_SET_FADETIME:
                    return "[0 to 15]";
                case SIG_DALI_GROUP_SET_MINLVL:
                    return "[0 to 100 %]";
                case SIG_DALI_GROUP_SET_MAXLVL:
                    return "[0 to 100 %]";
                case SIG_DALI_GROUP_SET_POWERON_LVLTIME:
                    return "[0 to 100 %]";
                case SIG_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_GROUP_BURNINTIME_STATUS:
                    return "[0-Stopped, 1-Running]";
                case SIG_DALI_GROUP_BURNINTIME:
                    return "[0-Stop, 1-Start]";
                case SIG_DALI_BDCAST_ARCPOWER_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_BDCAST_ARC_POWER_ONOFF:
                    return "[0-Off; 1-100 %]";
                case SIG_DALI_BDCAST_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_DALI_BDCAST_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";
                case SIG_DALI_BDCAST_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";
                case SIG_DALI_BDCAST_GOTO_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return "[0 to 15]";
                case SIG_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_BDCAST_SET_FADERATE:
                    return "[1 to 15]";
                case SIG_DALI_BDCAST_SET_FADETIME:
                    return "[0 to 15]";
                case SIG_DALI_BDCAST_SET_MINLVL:
                    return "[0 to 100 %]";
                case SIG_DALI_BDCAST_SET_MAXLEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_BDCAST_SET_POWERON_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_DALI_BDCAST_BURNINTIME_STATUS:
                    return "[0-Stopped, 1-Running]";
                case SIG_DALI_BDCAST_BURNINTIME:
                    return "[0-Stop, 1-Start]";
                case SIG_DALI_BI_STATUS:
                    return "[0-Open, 1-Closed]";
                case SIG_DALI_BI_MODE:
                    return "[0-Disabled, 1-Switching, 2-Dimmer]";
                case SIG_DALI_BI_SWITCH_CONFIG:
                    return "[0-Level, 1-Scene]";
                case SIG_DALI_BI_SWITCH_LEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_BI_SWITCH_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_BI_DIMMER_STEPMODE:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_DALI_BI_DIMMER_STEPTIME:
                    return "[500 to 2000 ms]";
                case SIG_DALI_BI_TARGET_MODE:
                    return "[0-Broadcast, 1-Group, 2-Short Address]";
                case SIG_DALI_BI_TARGET_GROUP:
                    return "[0 to 15]";
                case SIG_DALI_BI_TARGET_SA:
                    return "[0 to 63]";
                case SIG_DALI_BI_SET_MODE:
                    return "[0-Disabled, 1-Switching, 2-Dimmer]";
                case SIG_DALI_BI_SET_SWITCH_CONFIG:
                    return "[0-Level, 1-Scene]";
                case SIG_DALI_BI_SET_SWITCH_LEVEL:
                    return "[0 to 100 %]";
                case SIG_DALI_BI_SET_SWITCH_SCENE:
                    return "[0 to 15]";
                case SIG_DALI_BI_SET_DIMMER_STEPMODE:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_DALI_BI_SET_DIMMER_STEPTIME:
                    return "[500 to 2000 ms]";
                case SIG_DALI_BI_SET_TARGET_MODE:
                    return "[0-Broadcast, 1-Group, 2-Short Address]";
                case SIG_DALI_BI_SET_TARGET_GROUP:
                    return "[0 to 15]";
                case SIG_DALI_BI_SET_TARGET_SA:
                    return "[0 to 63]";
                default:
                    return "";
            }
        }

        // global internal register for all ecg and groups and broadcast and BI
        private int GetRegisterFromSpecIndex(int portIndex, int signalIndex, int idx, DALISignalType type)
        {
            // The register layout per port is 7000 * port plus an offset that depends on the
            // signal family. An unknown type yields -1.
            switch (type)
            {
                // ECG 0's control gear rows start at offset 4, so error registers 0 to 3, which
                // cover ECG indexes 0 to 63, never collide with them.
                case DALISignalType.ERROR:
                    // The error bit registers pack 16 ECGs per register. Example: ECG 35 on port 0
                    // gives 35 / 16 = register 2, and the short address 35 % 16 = 3 picks the bit.
                    return 7000 * portIndex + (idx / 16);
                case DALISignalType.CG:
                    // Control gear registers get a 7000-wide block per port and 100 per ECG.
                    // Example: port 1, ECG 2, signal 6 (actual level) gives 7000 + 200 + 6 = 7206.
                    return 7000 * portIndex + (100 * idx + signalIndex);
                // Group index 15 reaches at most 6400 + 300 + 13 = 6713, below the broadcast range
                // at 6800.
                case DALISignalType.GROUP:
                    // Group signals use a stride of SIG_DALI_GOTO_SCENE (20) per group on top of
                    // their 64xx index. Example: port 0, group 3, signal 6400 gives 60 + 6400 =
                    // 6460.
                    return 7000 * portIndex + (SIG_DALI_GOTO_SCENE * idx + signalIndex);
                case DALISignalType.BDCAST:
                    // There is one broadcast set per port, so the register depends only on the
                    // port and the 68xx index. Example: port 1 arc power level gives 7000 + 6800 =
                    // 13800.
                    return 7000 * portIndex + signalIndex;
                // Input 3 ends at 75 + 6918 = 6993, still inside the 7000-wide port block.
                case DALISignalType.BININPUTS:
                    // Binary input signals use a stride of SIG_DALI_SET_MINLVL (25) per input.
                    // Example: port 0, input 2, signal 6900 gives 50 + 6900 = 6950.
                    return 7000 * portIndex + (SIG_DALI_SET_MINLVL * idx + signalIndex);
                default:
                    return -1;
            }
        }

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            DaliObject databit = mExternal._dlObjects[objIndex];
            // The tooltip comes from the DALI signal index and type, not from the row's
            // description.
            return JalvirixDALI.GetSignalAllowedValues(databit.signalIndex, databit.type);
        }

        /// <summary>
        /// A project whose version is lower than the running application's, or is the all-zero
        /// version, is rebuilt. An equal or higher version is not.
        /// </summary>
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") ||
                projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds every generated block for the current version while keeping each row's enabled
        /// flag. Both lists are snapshotted, ports are rebuilt, then broadcast and binary inputs,
        /// and RestoreUserConfig copies isEnabled back by identity.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // The conversion table is reset to the five fixed operations, because the emergency
            // signals refer to them by id 0 to 4.
            InitializeConversions();

            // S0008 do not delete BI, maintain user config
            
            List<MBSObject> _userMBSObjects = mInternal._mbsObjects.ToList();
            List<DaliObject> _userDALIObjects = mExternal._dlObjects.ToList();

            // Ports, then broadcast, then binary inputs are rebuilt in this order, because each
            // later family's insert position depends on the blocks already present in the port.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                // Passing true rebuilds the ECG blocks as well as the groups, and each call raises
                // the dirty and grid events.
                InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(new object[] { mExternal._portsList[i].index, true }));
            }
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }

            // Binary input signals exist only when the OEM enables them. Without this flag their
            // blocks are never created.
            if (JalvirixOEM.DALIBinaryInputsEnabled)
            {
                for (int i = 0; i < mExternal._portsCount; i++)
                {
                    InitializeBinaryInputs(mExternal._portsList[i].binaryInputs, new MyEventArgs(new object[] { i }));
                }
            }

            RestoreUserConfig(_userMBSObjects, _userDALIObjects);
        }

        /// <summary>
        /// Matches old and new rows by port, family type, ECG, group and input indexes and signal
        /// index, so a row is found again after renumbering. Old rows with no match are skipped,
        /// and new rows keep the flag they were created with. Only isEnabled is carried over.
        /// </summary>
        private void RestoreUserConfig(List<MBSObject> _userMBSObjects, List<DaliObject> _userDALIObjects)
        {
            // _userMBSObjects[i] and _userDALIObjects[i] are read as a pair. This holds because
            // both snapshots were taken from the parallel lists at the same moment.
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                // find the equivalent object first
                int index = mExternal._dlObjects.FindIndex(x => 
                    x.ecgIndex == _userDALIObjects[i].ecgIndex && 
                    x.groupIndex == _userDALIObjects[i].groupIndex && 
                    x.biIndex == _userDALIObjects[i].biIndex && 
                    x.portIndex == _userDALIObjects[i].portIndex && 
                    x.signalIndex == _userDALIObjects[i].signalIndex && 
                    x.type == _userDALIObjects[i].type);
                if (index != -1)
                {
                    // The position found in the DALI list is used on the MBS list, which relies on
                    // the rebuilt lists being parallel.
                    MBSObject temp = mInternal._mbsObjects[index];
                    temp.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal._mbsObjects[index] = temp;
                }
            }
        }

        void InitializeConversions()
        {
            mOperations.Clear();
            // With mFilters empty, UpdateConversionIndexes treats every filter id as out of range.
            mFilters.Clear();

            // The ids must equal the list positions. UpdateConversionIndexes drops any reference
            // whose id is greater than or equal to the count.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 0.0f, 2.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, 0.0f, 0.5f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.ARITH, 0.0f, 0.25f, 0.0f, 0.0f));
            // Operation 3 scales 0..100 onto 0..254. The emergency arc power level signal refers
            // to it by id 3.
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.SCALE, 0.0f, 100.0f, 0.0f, 254.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.ARITH, 0.0f, 4.0f, 0.0f, 0.0f));

            mRemappings.Clear();
        }

        /// <summary>
        /// Example: if position 27 is the last row of ECG 0's block and 28 starts ECG 1's, calling
        /// with cfgID 28 and lastIndex 27 returns true.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // A configID equal to the list length is past the end and never gets a border.
                if (cfgID == mExternal._dlObjects.Count)
                {
                    return false;
                }
                else
                {
                    // check that description has changed
                    if (mExternal._dlObjects[cfgID].ecgIndex != mExternal._dlObjects[lastIndex].ecgIndex || mExternal._dlObjects[cfgID].groupIndex != mExternal._dlObjects[lastIndex].groupIndex || mExternal._dlObjects[cfgID].biIndex != mExternal._dlObjects[lastIndex].biIndex)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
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

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// Columns past both sides, such as the conversion column, return true with an empty
        /// message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";

            // internal columns
            if (colIndex < mInternal.columnsCount)
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            // external columns
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);

            return true;
        }
    }
}
