/*
 * Pairs a BACnet server object list with a DALI object list for one gateway project, keeping entry
 * i on each side at configID i so the two lists act as one table of signal pairs. Events from the
 * DALI form for ports, ECGs and groups delete and recreate blocks of paired signals at computed
 * slots, shifting configIDs so that list position keeps equalling configID. Grid rows are split
 * into internal and external cells, and each protocol object checks or saves its own part. Before
 * export, PreXBLActions filters the enabled pairs, builds the index and conversion tables, and
 * rewrites externalID into the packed DALI identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using Newtonsoft.Json;

namespace QuameTix
{
    /// <summary>
    /// Derives from JalvirixProject and overrides its project hooks. BACnet-side state lives in
    /// mInternal and DALI-side state in mExternal, and this class mostly coordinates the two: it
    /// keeps their object lists aligned, routes form events to signal rebuilds, and merges both
    /// sides into one grid row and one device file.
    /// </summary>
    class JalvirixProjectBACnetDALI : JalvirixProject
    {
        // Internal signals
        public const int SIG_BAC_DALI_ERR = 0;
        /// <summary>
        /// The SIG_ values are signal indices shared by three switches: GetBACInstanceFromECG,
        /// GetBACNameFromIndex and GetAllowedValues each map the same index, so a new signal needs
        /// a matching case in all three. These indices are separate from the DALI signal numbers
        /// passed to CreateDaliObject, which follow their own numbering.
        /// </summary>
        public const int SIG_BAC_DALI_TRIGGER_MULTISTATUS = 1;
        public const int SIG_BAC_DALI_STATUS = 2;
        public const int SIG_BAC_DALI_ACTUAL_LVL = 3;
        public const int SIG_BAC_DALI_DEVICE_TYPE = 4;
        public const int SIG_BAC_DALI_PHYSICAL_MINIMUM = 5;
        public const int SIG_BAC_DALI_MIN_LVL = 6;
        public const int SIG_BAC_DALI_MAX_LVL = 7;
        public const int SIG_BAC_DALI_POWERON_LVL = 8;
        public const int SIG_BAC_DALI_SYSFAILURE_LVL = 9;
        public const int SIG_BAC_DALI_FADETIME = 10;
        public const int SIG_BAC_DALI_FADERATE = 11;
        public const int SIG_BAC_DALI_ARC_POWERLVL = 12;
        public const int SIG_BAC_DALI_ARC_POWERONOFF = 13;
        public const int SIG_BAC_DALI_STEP_UPDOWN = 14;
        public const int SIG_BAC_DALI_RECALL_MINLEVEL = 15;
        public const int SIG_BAC_DALI_RECALL_MAXLEVEL = 16;
        public const int SIG_BAC_DALI_GOTO_SCENE = 17;
        public const int SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE = 18;
        public const int SIG_BAC_DALI_CLEARREMOVE_SCENE = 19;
        public const int SIG_BAC_DALI_SET_FADETIME = 20;
        public const int SIG_BAC_DALI_SET_FADERATE = 21;
        public const int SIG_BAC_DALI_SET_MINLVL = 22;
        public const int SIG_BAC_DALI_SET_MAXLVL = 23;
        public const int SIG_BAC_DALI_SET_POWERON_LVL = 24;
        public const int SIG_BAC_DALI_SET_SYSFAILURE_LVL = 25;
        public const int SIG_BAC_DALI_BURNINTIME_PERIOD = 26;
        public const int SIG_BAC_DALI_EMG_FAIL_STATUS = 27;
        public const int SIG_BAC_DALI_EMG_MODE = 28;
        public const int SIG_BAC_DALI_EMG_STATUS = 29;
        public const int SIG_BAC_DALI_EMG_BATTCHARGE = 30;
        public const int SIG_BAC_DALI_EMG_FUNCTEST_TIMING = 31;
        public const int SIG_BAC_DALI_EMG_DURTEST_TIMING = 32;
        public const int SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL = 33;
        public const int SIG_BAC_DALI_EMG_DURTEST_INTERVAL = 34;
        public const int SIG_BAC_DALI_EMG_TESTEXEC_TOUT = 35;
        public const int SIG_BAC_DALI_EMG_PROLONGTIME = 36;
        public const int SIG_BAC_DALI_EMG_DURATIONTEST_RES = 37;
        public const int SIG_BAC_DALI_EMG_OPERATIONTIME = 38;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_LEVEL = 39;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL = 40;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL = 41;
        public const int SIG_BAC_DALI_EMG_RATED_DURATION = 42;
        public const int SIG_BAC_DALI_EMG_FEATURES = 43;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_TIME = 44;
        public const int SIG_BAC_DALI_EMG_REST = 45;
        public const int SIG_BAC_DALI_EMG_INHIBIT = 46;
        public const int SIG_BAC_DALI_EMG_RESET_INHIBIT = 47;
        public const int SIG_BAC_DALI_EMG_START_FUNC_TEST = 48;
        public const int SIG_BAC_DALI_EMG_START_DURATION_TEST = 49;
        public const int SIG_BAC_DALI_EMG_STOP_TEST = 50;
        public const int SIG_BAC_DALI_EMG_RESET_FUNC_TEST = 51;
        public const int SIG_BAC_DALI_EMG_RESET_DURATION_TEST = 52;
        public const int SIG_BAC_DALI_EMG_RESET_LAMPTIME = 53;
        public const int SIG_BAC_DALI_EMG_STORE_TEST_TOUT = 54;
        public const int SIG_BAC_DALI_EMG_STORE_PROLONGTIME = 55;
        public const int SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL = 56;
        public const int SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL = 57;
        public const int SIG_BAC_DALI_EMG_STORE_EMG_LEVEL = 58;
        public const int SIG_BAC_DALI_LED_FAIL_STATUS = 59;
        public const int SIG_BAC_DALI_LED_GEARTYPE = 60;
        public const int SIG_BAC_DALI_LED_DIMCURVE = 61;
        public const int SIG_BAC_DALI_LED_ALLOWED_OPMODES = 62;
        public const int SIG_BAC_DALI_LED_FEATURES = 63;
        public const int SIG_BAC_DALI_LED_REFRUNNING = 64;
        public const int SIG_BAC_DALI_LED_CURPROTECTOR = 65;
        public const int SIG_BAC_DALI_LED_OPMODE = 66;
        public const int SIG_BAC_DALI_LED_FAST_FADETIME = 67;
        public const int SIG_BAC_DALI_LED_MINFAST_FADETIME = 68;
        public const int SIG_BAC_DALI_LED_REF_SYSPOWER = 69;
        public const int SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT = 70;
        public const int SIG_BAC_DALI_LED_SELECT_DIMCURVE = 71;
        public const int SIG_BAC_DALI_LED_STORE_FASTFADETIME = 72;

        /// <summary>
        /// Group signal indices continue after the per-unit ones, so each index still maps to
        /// exactly one case in the name, instance and allowed-value switches. The instance switch
        /// adds 6400 to every group case, which keeps group instances apart from unit instances on
        /// the same port.
        /// </summary>
        public const int SIG_BAC_DALI_GROUP_ARCPOWER_LVL = 73;
        public const int SIG_BAC_DALI_GROUP_ARC_POWERONOFF = 74;
        public const int SIG_BAC_DALI_GROUP_STEP_UPDOWN = 75;
        public const int SIG_BAC_DALI_GROUP_RECALL_MINLEVEL = 76;
        public const int SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL = 77;
        public const int SIG_BAC_DALI_GROUP_GOTO_SCENE = 78;
        public const int SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE = 79;
        public const int SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE = 80;
        public const int SIG_BAC_DALI_GROUP_SET_FADETIME = 81;
        public const int SIG_BAC_DALI_GROUP_SET_FADERATE = 82;
        public const int SIG_BAC_DALI_GROUP_SET_MINLVL = 83;
        public const int SIG_BAC_DALI_GROUP_SET_MAXLVL = 84;
        public const int SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME = 85;
        public const int SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL = 86;
        public const int SIG_BAC_DALI_GROUP_BURNINTIME_STATUS = 87;
        public const int SIG_BAC_DALI_GROUP_BURNINTIME = 88;

        /// <summary>
        /// Broadcast signal indices follow the group ones. GetBACNameFromIndex gives these names a
        /// "B" prefix with no device number, and GetBACInstanceFromECG adds 6800 on top of the port
        /// base, so a port's broadcast instances sit above its group instances.
        /// </summary>
        public const int SIG_BAC_DALI_BDCAST_ARCPOWER_LVL = 89;
        public const int SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF = 90 ;
        public const int SIG_BAC_DALI_BDCAST_STEP_UPDOWN = 91;
        public const int SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL = 92;
        public const int SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL = 93;
        public const int SIG_BAC_DALI_BDCAST_GOTO_SCENE = 94;
        public const int SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE = 95;
        public const int SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE = 96;
        public const int SIG_BAC_DALI_BDCAST_SET_FADERATE = 97;
        public const int SIG_BAC_DALI_BDCAST_SET_FADETIME = 98;
        public const int SIG_BAC_DALI_BDCAST_SET_MINLVL = 99;
        public const int SIG_BAC_DALI_BDCAST_SET_MAXLVL = 100;
        public const int SIG_BAC_DALI_BDCAST_SET_POWERON_LVL = 101;
        public const int SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL = 102;
        public const int SIG_BAC_DALI_BDCAST_BURNINTIME_STATUS = 103;
        public const int SIG_BAC_DALI_BDCAST_BURNINTIME = 104;

        /// <summary>
        /// mInternal holds the BACnet server objects and mExternal the DALI objects and ports. Most
        /// methods here index both lists with the same position, so any insert, removal, move or
        /// reorder must be applied to both lists in the same way or the pairs drift apart.
        /// </summary>
        InternalBacNet mInternal;
        ExternalDALI mExternal;
        /// <summary>
        /// CheckProject compares the text returned by CheckLicense with this constant to decide
        /// whether to report the object limit instead of checking the objects.
        /// </summary>
        const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        // InfoBox variables
        public override event EventHandler UpdateSignalsGridView;
        /// <summary>
        /// These events are raised toward the host form. The private handlers below forward the
        /// protocol objects' and the DALI form's notifications through them, usually with an empty
        /// string as sender; UpdateThisSignal passes the CellModification it received instead.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        /// <summary>
        /// Raised from StopUpdate, which is subscribed to the DALI form's StopUpdate event in
        /// LoadExternalConfigOptions' sibling LoadExternalForm.
        /// </summary>
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// UpdateProjectLicense applies limits only while this field is still 0; it is compared
        /// there against 0 and read nowhere else in this class.
        /// </summary>
        int licenseType = 0; // We will wait for the box to return active license to proceed
        /// <summary>
        /// ManageBinaryValues stores a copy of the BACnet object list here each time before its
        /// dialog opens, replacing any earlier copy.
        /// </summary>
        List<BACNetSrvObject> bacObjectsForRestore = new List<BACNetSrvObject>();

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Set by InitializeComms. LoadExternalConfigOptions passes whatever object was last stored
        /// here to the DALI side, so InitializeComms has to run first for the form options to get
        /// the comms object.
        /// </summary>
        SelroTor _mComm;

        #region USER SIGNALS DEFINITION

        /// <summary>
        /// The setter ignores any assignment, so reading this property always yields IBOX_BAC_DALI
        /// no matter what a caller tried to set.
        /// </summary>
        public override CompID CompatibilityID
        {
            set { }
            get
            {
                return CompID.IBOX_BAC_DALI;
            }
        }

        /// <summary>
        /// The BACnet object's events are wired to this class's handlers right after it is built,
        /// so later grid, cell and save notifications from it reach the host. The DALI object is
        /// created for the BACnet internal protocol whatever _internal says, and OEM code 0 is
        /// added to the base class list.
        /// </summary>
        public JalvirixProjectBACnetDALI(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalBacNet();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;

            _internalType = _internal;
            _externalType = _external;
            bacObjectsForRestore = new List<BACNetSrvObject>();
            mExternal = new ExternalDALI(INTERNAL_PROTOCOLS.BACNET);
            oemCodes.Add(0);
        }

        /// <summary>
        /// Loading is delegated per side: the BACnet object reads the internal node and the DALI
        /// object reads the external node. This class adds no fields of its own to either node, so
        /// everything it later uses must come from these two parsers.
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
        /// Saving mirrors loading: each side writes its own element. The node passed by ref is
        /// handed on to the protocol object, and the element that object returns is what the caller
        /// receives.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Device-file nodes are built per side by the protocol objects; PreXBLActions prepares the
        /// enabled lists and tables those nodes are expected to draw on.
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {          
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Builds the enabled-only object lists and index tables used to generate the device file.
        /// Only objects that are active on the BACnet side and whose DALI device is valid are
        /// exported.
        /// </summary>
        public override void PreXBLActions()
        {
            // All four lists are rebuilt from scratch on every call, so PreXBLActions can run
            // repeatedly without leftovers from an earlier export or from objects that have since
            // been disabled.
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mInternal._errorSignals = new List<BACNetSrvObject>();
            mExternal._enabledDlbjects = new List<DaliObject>();
            mExternal._enabledDLECG = new List<List<DaliECG>>();

            // The loop pairs _bacObjects[i] with _dlObjects[i] by position, which holds only while
            // both lists are in the same order; the DALI list must be at least as long as the
            // BACnet list for every index to exist. A pair is kept only when the BACnet side is
            // active and the DALI side reports a valid device.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].active && mExternal.IsValidDevice(mExternal._dlObjects[i]))
                {
                    BACNetSrvObject temp = mInternal._bacObjects[i];
                    // externalID temporarily holds the index into _enabledDlbjects, which is
                    // filled in the same order; later steps look up the DALI object by this index.
                    temp.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(temp);
                    mExternal._enabledDlbjects.Add(mExternal._dlObjects[i]);
                }
            }

            // Sorting by BACnet objectID reorders only the BACnet list; the DALI list keeps its
            // enabled order, which is why externalID was set to the DALI position before the sort.
            // For example, enabled objects with objectIDs 30, 10 and 20 get externalIDs 0, 1 and
            // 2, and after the sort the order is 10 (1), 20 (2), 30 (0).
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            // Called between the sort and the loop that reads _bacObjectIdTable, so that loop sees
            // entries in objectID order.
            mInternal.FillBacOnbjectAuxTable();

            // For each entry that points at a DALI object, the DALI object's externalID is set to
            // the aux-table position, so both sides can find each other after the sort.
            for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                // An externalID of -1 in the aux table is skipped; any other value is used as a
                // position in _enabledDlbjects, as stored by the first loop. The DALI object at
                // that position then gets the aux-table position i, linking both directions.
                int index = mInternal._bacObjectIdTable[i].externalID;
                if (index != -1)
                {
                    DaliObject temp = mExternal._enabledDlbjects[index];
                    temp.externalID = (short)i;
                    mExternal._enabledDlbjects[index] = temp;
                }
            }
            // Conversions are built after the index tables, so conversionID is stored on objects
            // that already have their final enabled order.
            CreateConversionsTable();

            // Only enabled ECGs with an assigned address (addr != -1) are kept, and each enabled
            // DALI object's ecgIndex is renumbered to the ECG's position in that compacted
            // per-port list.
            for (int i = 0; i < mExternal._portsList.Count; i++)
            {
                // tempECG collects this port's enabled, addressed ECGs in list order. Its current
                // Count, read before the ECG is added, is the compacted index given to every
                // enabled DALI object of that ECG on this port.
                List<DaliECG> tempECG = new List<DaliECG>();
                for (int j = 0; j < mExternal._portsList[i].ecgList.Count; j++)
                {
                    if (mExternal._portsList[i].ecgList[j].enabled && mExternal._portsList[i].ecgList[j].addr != -1)
                    {
                        for (int k = 0; k < mExternal._enabledDlbjects.Count; k++)
                        {
                            // Each kept ECG is matched against every enabled DALI object, so the
                            // work grows with the product of ECGs and enabled objects per port.
                            // The port test uses the port's index field, not the loop position i.
                            if (mExternal._enabledDlbjects[k].ecgIndex == mExternal._portsList[i].ecgList[j].idx && mExternal._enabledDlbjects[k].portIndex == mExternal._portsList[i].index)
                            {
                                DaliObject tempEdlo = mExternal._enabledDlbjects[k];
                                tempEdlo.ecgIndex = tempECG.Count;
                                // For example, if port 0 has ECGs idx 0 and 2 enabled and idx 1
                                // disabled, objects of idx 2 get ecgIndex 1.
                                mExternal._enabledDlbjects[k] = tempEdlo; // edlo is a copy, so must replace
                            }
                        }
                        tempECG.Add(mExternal._portsList[i].ecgList[j]);
                    }
                }
                // One list is added per port even when it is empty, so _enabledDLECG position i
                // always corresponds to _portsList position i.
                mExternal._enabledDLECG.Add(tempECG);             
            }
            // Get index values
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // At this point externalID on the BACnet copy still holds the enabled DALI
                // position set in the first loop, because the aux-table loop changed only DALI
                // objects. It is now replaced by the packed id from ConstructDaliExternalID, which
                // combines the DALI object with its port's channelID.
                BACNetSrvObject tempBOTemp = mInternal._enabledBacObjects[i];
                DaliObject temp = mExternal._enabledDlbjects[tempBOTemp.externalID];
                tempBOTemp.externalID = JalvirixDALI.ConstructDaliExternalID(temp, mExternal._portsList[temp.portIndex].channelID);
 
                mInternal._enabledBacObjects[i] = tempBOTemp;
            }
            // The counter is reset to 0 right before the alarm/fault and state tables are built,
            // so each export starts it from the same value.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();
            mInternal.CreateStatesTable();
        }

        /// <summary>
        /// Gives each enabled object the index of its conversion list in activeConversions, or 0xFF
        /// when it has none.
        /// </summary>
        void CreateConversionsTable()
        {
            // activeConversions starts empty on every call, so the conversion indexes written
            // below are positions in this call's list only and must be recomputed whenever the
            // project is exported again.
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 0xFF (255) is the value written to conversionID when an object has no
                // conversion; it fits in the short cast below.
                int conversionIndex = 0xFF;
                // Input objects on the BACnet side never get a conversion, even if they have
                // filters or operations configured.
                if (JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]) == false)
                {
                    if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                    {
                        // Both sides pass the same activeConversions list, mFilters and
                        // mOperations, so BACnet and DALI conversion indexes are positions in one
                        // shared list.
                        conversionIndex = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs, mInternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                    }
                }

                BACNetSrvObject tempObject = mInternal._enabledBacObjects[i];
                tempObject.conversionID = (short)conversionIndex;
                mInternal._enabledBacObjects[i] = tempObject;
            }

            // DALI objects get a conversion whenever they have filters or operations; there is no
            // input check here as there is on the BACnet side.
            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
                int conversionIndex = 0xFF;
                DaliObject tempObject = mExternal._enabledDlbjects[i];
                if (mExternal._enabledDlbjects[i].filterIDs.Count > 0 || mExternal._enabledDlbjects[i].operationIDs.Count > 0)
                {
                    conversionIndex = JalvirixConversion.CreateConversionList(mExternal._enabledDlbjects[i].filterIDs, mExternal._enabledDlbjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                tempObject.conversionID = (short)conversionIndex;
                mExternal._enabledDlbjects[i] = tempObject;
            }

        }

        public override void PostXBLActions()
        {

        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                // XBLInfo[2] is taken as the BACnet node. A list with fewer than three entries, or
                // an element of another type at that index, throws and is caught below, giving
                // false.
                XBLNode XBLInternalInfo = (XBLNode)XBLInfo[2];             
                // mExternal is updated in PreXBL Actions since device is not known yet
                mInternal.UpdateBACNetParametersFromXBL(XBLInternalInfo);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }

        }

        /// <summary>
        /// License 128 gives 2 ports and 64 gives 1. Any other value sets the object and ECG limits
        /// but leaves maxPorts as it was.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // A non-numeric license string throws here; it is not handled.
            int _licenseType = Convert.ToInt32(appLicense);
            // The field licenseType is tested, not the parsed _licenseType, so the limits are
            // applied only while the field is still 0.
            if (licenseType == 0)
            { //First call
                if (_licenseType == 128)
                { //IBOX-BAC-DALI 2p
                    mInternal.maxObjects = 10000; //No preset value for BacNet boxes
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = 64;
                    mExternal.maxPorts = 2;
                }
                else if (_licenseType == 64)
                { //IBOX-BAC-DALI 1p
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = 64;
                    mExternal.maxPorts = 1;
                }
                else
                {
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = 64;
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Choices 1 to 3 fix the object limit. Any other choice sets -1 and then takes the limits
        /// from the device license when one is known.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // For example, selectedIndex 2 gives both sides a limit of 500. Index 0, and any index
            // above 3, falls to the default branch.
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
                // Default, as defined by the gateway
                default:
                    // Both limits are set to -1 first, so when deviceLicense is null they stay at
                    // -1 and GetMaxSignals then reports -1.
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        public override int GetActiveSignals()
        {
            // Counts only the BACnet active flag; a pair's DALI state does not affect the count,
            // whereas PreXBLActions also requires a valid DALI device before exporting a pair.
            int activeSignals = 0;
            foreach (BACNetSrvObject o in mInternal._bacObjects)
            {
                if (o.active)
                    activeSignals++;
            }
            return activeSignals;
        }

        public override int GetMaxSignals()
        {
            // Reports the BACnet limit only; the DALI limit, which the license methods set
            // alongside it, is not consulted.
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Uses the same 64 and 128 license codes as UpdateProjectLicense.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            // A non-numeric string throws FormatException from Convert.ToInt32, while a null
            // string converts to 0 and yields "-".
            switch (Convert.ToInt32(appLicense))
            {
                case 64:
                    return "Channel A";
                case 128:
                    return "Channel A + Channel B";
                default:
                    return "-";
            }
        }

        #endregion USER SIGNALS DEFINITION

        #region USER INTERFACE HANDLING

        /// <summary>
        /// Cells are cloned into a separate row per protocol, because a cell cannot belong to two
        /// rows. Results are copied back into the caller's row, so the same instance is returned. A
        /// failed check on either side returns null.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            DataGridViewRow oldDataRowOriginal = oldDataRow; // We will return the same row instance with modified cell values and readonly property
            DataGridViewRow tempDataRow = new DataGridViewRow(); // row must be cloned to avoid readonly issues                                                         

            // Isolate internal cells
            bool mAuto = Convert.ToBoolean(oldDataRow.Cells[1].Value);
            // mAuto is read from column 1 before any cell is touched; it is later passed to the
            // DALI check as its enabled flag. Column 1 is also the column PopulateSignalsGridView
            // reads to choose the active colour.
            for (int i = 0; i < columnsInternal; i++)
            {
                // ReadOnly is cleared on the caller's cell before cloning so the clone starts
                // writable; the caller's flag is overwritten again from the checked row once the
                // BACnet check succeeds.
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell temp = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                temp.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(temp);
                temp.ReadOnly = false;
            }
            // The BACnet checker sees only its own columns, which start at 0 in the combined row,
            // so indexChanged is passed unchanged. A failure returns null before any external cell
            // is touched, leaving the caller's internal cells as they were apart from their
            // cleared ReadOnly flags.
            tempDataRow = mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            if (!isCorrect)
            {
                return null;
            }
            for (int i = 0; i < columnsInternal; i++)
            {
                oldDataRowOriginal.Cells[i].Value = tempDataRow.Cells[i].Value;
                oldDataRowOriginal.Cells[i].ReadOnly = tempDataRow.Cells[i].ReadOnly;
            }
            // Isolate external cells
            tempDataRow = new DataGridViewRow();
            // External cells occupy columns columnsInternal up to columnsInternal +
            // columnsExternal - 1 of the caller's row; they are copied into a new row starting at
            // column 0.
            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell temp = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                temp.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(temp);
                temp.ReadOnly = false;
            }
            // This method has to know if this is automatically filled or not
            tempDataRow = mExternal.CheckThisRow(tempDataRow, indexChanged - columnsInternal, ref isCorrect, mAuto);
            // indexChanged was shifted by columnsInternal for the DALI check; with 12 internal
            // columns, for example, an edit in grid column 14 reaches the DALI checker as column
            // 2. If this check fails, the internal cells have already been written back to the
            // caller's row.
            if (!isCorrect)
            {
                return null;
            }
            // Mapped external columns as required
            for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
            {
                // i - columnsInternal maps each combined-row column back to the column of the
                // checked DALI row.
                oldDataRowOriginal.Cells[i].Value = tempDataRow.Cells[i - columnsInternal].Value;
                oldDataRowOriginal.Cells[i].ReadOnly = tempDataRow.Cells[i - columnsInternal].ReadOnly;
            }

            // Fixed-row locking runs last, so it overrides any ReadOnly state set by the protocol
            // checks.
            oldDataRowOriginal = CheckThisRowSpecific(oldDataRowOriginal, indexChanged);
            return oldDataRowOriginal;

        }

        /// <summary>
        /// Forwards the BACnet object's request for a full grid refresh to the host, with an empty
        /// string as sender.
        /// </summary>
        void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView((string)"", e);
        }
        /// <summary>
        /// The BACnet object sends a CellModification as sender; any other sender type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification cellModif = (CellModification)sender;

            UpdateThisSignalGridView(cellModif, e);
        }

        void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave((string)"", e);
        }

        /// <summary>
        /// Column 0 holds the 1-based object number, so objectIndex is that value minus 1.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {   
            int objectIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            // Fixed objects get the listed internal columns and three DALI columns locked; the
            // DALI column indexes are offset by mInternal.columnsCount to address the combined
            // row. Non-fixed rows are returned unchanged, so locks set earlier are not cleared
            // here.
            if (mInternal._bacObjects[objectIndex].isFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;

                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ECG].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TRIGPOLL].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        /// <summary>
        /// Populates GridView after loading XBL
        /// </summary>
        /// <returns></returns>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<string[]> vals = new List<string[]>();
            List<DataGridViewRow> returnValue = new List<DataGridViewRow>();

            try
            {
                // Now we populate the DataGridView
                for (int i = 0; i < mInternal.objectsCount; i++)
                {                    
                    string[] internalValues = new string[mInternal.columnsCount];
                    string[] externalValues = new string[mExternal.columnsCount];

                    // The loop runs up to objectsCount rather than the list length, so
                    // objectsCount must already match _bacObjects.Count; a larger count throws
                    // into the catch below. Each row is filled by the BACnet side first and the
                    // DALI side second, giving the column order CheckThisRow splits on.
                    DataGridViewRow temp = new DataGridViewRow();
                    // Populate Internal info in the grid
                    mInternal.PopulateRow(ref temp, i, _externalType, true, false, false, "");
                    mExternal.PopulateRow(ref temp, i);

                    // ConversionsEnabled returns false in this class, so rows carry no extra
                    // conversions cell and the column list from GetSpecificColumnHeaders stays
                    // empty to match.
                    if (ConversionsEnabled()) { PopulateExtraParameters(ref temp, i); }

                    // Colour priority is general, then virtual, then active (column 1). Inactive
                    // rows keep the default style.
                    foreach (DataGridViewCell cell in temp.Cells)
                    {
                        if (mInternal._bacObjects[i].isGeneral) { cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL; }
                        else if (mInternal._bacObjects[i].isVirtual) { cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL; }
                        else if (Convert.ToBoolean(temp.Cells[1].Value)) { cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT; }
                    }

                    // We add in all cases or an exception is thrown when comparing ReadOnly values with not enough columns
                    returnValue.Add(temp);
                }
            }
            catch (Exception ex)
            {                
                // The message box is parented to the first open form, which requires at least one
                // open form at this point.
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // Any failure while building empties the whole result instead of returning a
                // partial grid.
                returnValue.Clear();
            }

            return returnValue;
        }

        void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell etbc = new DataGridViewTextButtonCell();
            etbc = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = new EventHandler<TextButton.TextButtonEventArgs>((s, e) =>
                {
                    // The handler reads the object index from the selected row at click time, not
                    // from the captured i, because rows can be reordered after the cell is
                    // created.
                    DataGridViewCell selectedCell = ((DataGridView)((Control)s).Parent.Parent).SelectedCells[0]; // DataGridView->Controls.Panel->TextButton
                    i = Convert.ToInt32(selectedCell.OwningRow.Cells[0].Value) - 1;
                    // Both conversion objects are read from the full lists at the same index,
                    // relying on the BACnet and DALI lists staying paired by position.
                    ConversionObject co = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject eto = JalvirixConversion.GetConversionObject(mExternal._dlObjects[i]);

                    // The dialog is modal; the objects are replaced only when saveResults is set,
                    // otherwise both sides keep their stored conversions.
                    using (frmSelectConversion fsc = new frmSelectConversion(mFilters, mOperations, co, eto, INTERNAL_PROTOCOLS.BACNET, EXTERNAL_PROTOCOLS.DALI))
                    {
                        fsc.ShowDialog();
                        if (fsc.saveResults)
                        {
                            // MAPIndex from the dialog is applied only on the BACnet side.
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], fsc.InternalObject, fsc.MAPIndex);
                            mExternal._dlObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._dlObjects[i], fsc.ExternalObject);

                            // The cell shows "Enabled" when either side has a filter or operation,
                            // and "-" otherwise.
                            if (fsc.InternalObject.filterIDs.Count != 0 || fsc.InternalObject.operationIDs.Count != 0)
                                e.Text = "Enabled";
                            else if (fsc.ExternalObject.filterIDs.Count != 0 || fsc.ExternalObject.operationIDs.Count != 0)
                                e.Text = "Enabled";
                            else
                                e.Text = "-";

                            // e is the TextButton event args, passed on as the EventArgs of the
                            // save notification.
                            UpdateNeedSave((string)"", e);
                        }
                    }

                    // Handled is set whether or not the user saved, so the click is consumed
                    // either way.
                    e.Handled = true;
                })
            };

            // The initial text is computed from the stored objects at index i when the cell is
            // built, before any click.
            if (mInternal._bacObjects[i].filterIDs.Count != 0 || mInternal._bacObjects[i].operationIDs.Count != 0)
                etbc.Value = "Enabled";
            else if (mExternal._dlObjects[i].filterIDs.Count != 0 || mExternal._dlObjects[i].operationIDs.Count != 0)
                etbc.Value = "Enabled";
            else
                etbc.Value = "-";

            row.Cells.Add(etbc);

            // ReadOnly is set after the cell is added, and only for virtual objects.
            if (mInternal._bacObjects[i].isVirtual) { etbc.ReadOnly = true; }
        }

        /// <summary>
        /// Procedure called after user has changed some values in the database
        /// We update both protocol databases
        /// </summary>
        /// <param name="oldDataRow"></param>
        /// <param name="rowIndex"></param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow(); // row has to be cloned to avoid readonly issues
            // The object index comes from the row's column 0 value minus 1, not from rowIndex, so
            // the save targets the pair whose number the row shows.
            int objectIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            // Isolate internal cells
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell temp = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                temp.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(temp);
            }

            // Both sides save to the same objectIndex, which keeps the pair in step.
            mInternal.SaveThisRow(tempDataRow, objectIndex);

            // Isolate external cells
            tempDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell temp = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                temp.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(temp);
            }

            mExternal.SaveThisRow(tempDataRow, objectIndex);
        }

        /// <summary>
        /// Removes the object pair at one position and renumbers all remaining configID and
        /// externalID values to equal their new positions. Callers that delete several objects go
        /// in descending configID order, so earlier deletes do not shift the positions still to be
        /// deleted.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Removing the same index from both lists before renumbering keeps the renumbered
            // configIDs equal on both sides. For example, deleting index 2 of 5 leaves configIDs 0
            // to 3, where the old 3 and 4 become 2 and 3.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._dlObjects.RemoveAt(index);

            // objectsCount is kept equal to the list length because PopulateSignalsGridView loops
            // on it.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            // Both lists are renumbered separately. They stay aligned only because the same index
            // was removed from each.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject temp = mInternal._bacObjects[i];
                // externalID is set equal to configID here; PreXBLActions later overwrites it on
                // the objects it puts in the enabled lists.
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mInternal._bacObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject temp = mExternal._dlObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mExternal._dlObjects[i] = temp;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // IBOX-BAC-DALI has fixed rows
            return false;
        }

        /// <summary>
        /// index is a position in _bacObjects; an out-of-range index throws.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._bacObjects[index].isGeneral)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rows whose DALI device is not enabled are drawn in the disabled colour whatever their
        /// BACnet active flag is.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._dlObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }

            return Color.Black;
        }

        /// <summary>
        /// Swaps an object pair with its neighbour and adjusts configID and externalID so they keep
        /// equalling the list position. The neighbour (index + 1 or index - 1) must exist.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            // Both objects are read before the swap, and each has its own configID shifted by one
            // rather than taking the neighbour's, which assumes configID equals position on entry.
            BACNetSrvObject tempInternal = mInternal._bacObjects[index];
            DaliObject tempDALI = mExternal._dlObjects[index];

            if (moveDown == true)
            {
                // configID +1 and -1 mirror the swap: for example, objects at 4 and 5 become 5 and
                // 4.
                BACNetSrvObject tempInternalPlusOne = mInternal._bacObjects[index + 1];
                tempInternal.configID = (short)(tempInternal.configID + 1);
                tempInternal.externalID = tempInternal.configID;
                tempInternalPlusOne.configID = (short)(tempInternalPlusOne.configID - 1);
                tempInternalPlusOne.externalID = tempInternalPlusOne.configID;

                DaliObject tempDALIPlusOne = mExternal._dlObjects[index + 1];
                tempDALI.configID = (short)(tempDALI.configID + 1);
                tempDALI.externalID = (short)tempDALI.configID;
                tempDALIPlusOne.configID = tempDALIPlusOne.configID - 1;
                tempDALIPlusOne.externalID = (short)tempDALIPlusOne.configID;


                // The adjusted copies are written to each other's positions, so list order and
                // configIDs stay in agreement on both sides.
                mInternal._bacObjects[index] = tempInternalPlusOne;
                mInternal._bacObjects[index + 1] = tempInternal;

                mExternal._dlObjects[index] = tempDALIPlusOne;
                mExternal._dlObjects[index + 1] = tempDALI;


            }
            else
            {
                // Moving up mirrors moving down: for example, objects at 5 and 4 become 4 and 5.
                // Index 0 has no neighbour above and makes the read throw.
                BACNetSrvObject tempInternalMinusOne = mInternal._bacObjects[index - 1];
                tempInternal.configID = (short)(tempInternal.configID - 1);
                tempInternal.externalID = tempInternal.configID;

                tempInternalMinusOne.configID = (short)(tempInternalMinusOne.configID + 1);
                tempInternalMinusOne.externalID = tempInternalMinusOne.configID;

                DaliObject tempDALIMinusOne = mExternal._dlObjects[index - 1];
                tempDALI.configID = (short)(tempDALI.configID - 1);
                tempDALI.externalID = (short)tempDALI.configID;

                tempDALIMinusOne.configID = tempDALIMinusOne.configID + 1;
                tempDALIMinusOne.externalID = (short)tempDALIMinusOne.configID;

                mInternal._bacObjects[index] = tempInternalMinusOne;
                mInternal._bacObjects[index - 1] = tempInternal;

                mExternal._dlObjects[index] = tempDALIMinusOne;
                mExternal._dlObjects[index - 1] = tempDALI;


            }


        }

        /// <summary>
        /// Checks the values introduced by the user thorough the database
        /// There must be no duplicates in any field
        /// </summary>
        /// <returns> The error message with expected values +MAXOBJECTS if the project has too many objects </returns>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Checks stop at the first failure in a fixed order: BACnet parameters, DALI
            // parameters, license, then objects. Only the object check writes firstError.
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                return "Error checking BacNet parameters";
            }

            if (!CheckDaliParams())
            {
                return "Max ECG number reached!";
            }

            string result = CheckLicense();
            if (result == ERROR_MAXOBJECTS)
            {
                return Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }

            // CheckObjects writes firstError only on an error, so the caller must pass firstError
            // as -1 for the test below to mean success.
            result = CheckObjects(ref firstError);
            // The result is "0" only when no object error set firstError; otherwise the object
            // error text is returned.
            if (firstError == -1)
            {
                return "0";
            }
            return result;
        }

        /// <summary>
        /// Drops filter and operation references whose id no longer fits the current mFilters or
        /// mOperations list. Iterating from the end keeps RemoveAt from skipping the element that
        /// slides into the freed slot.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            // An id equal to or above the list's Count no longer points at an entry; for example,
            // with 3 filters, ids 0 to 2 stay and id 3 is removed.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject tempBacNET = mInternal._bacObjects[i];

                for (int j = tempBacNET.filterIDs.Count; j > 0; j--)
                {
                    if (tempBacNET.filterIDs[j - 1].id > (mFilters.Count - 1))
                        tempBacNET.filterIDs.RemoveAt(j - 1);
                }
                for (int j = tempBacNET.operationIDs.Count; j > 0; j--)
                {
                    if (tempBacNET.operationIDs[j - 1].id > (mOperations.Count - 1))
                        tempBacNET.operationIDs.RemoveAt(j - 1);
                }

                // The object is written back because the list returns a copy; the removals above
                // act on its list fields.
                mInternal._bacObjects[i] = tempBacNET;
            }
            // The DALI side uses the same rule against the same filter and operation lists.
            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject tempDali = mExternal._dlObjects[i];

                for (int j = tempDali.filterIDs.Count; j > 0; j--)
                {
                    if (tempDali.filterIDs[j - 1].id > (mFilters.Count - 1))
                        tempDali.filterIDs.RemoveAt(j - 1);
                }
                for (int j = tempDali.operationIDs.Count; j > 0; j--)
                {
                    if (tempDali.operationIDs[j - 1].id > (mOperations.Count - 1))
                        tempDali.operationIDs.RemoveAt(j - 1);
                }

                mExternal._dlObjects[i] = tempDali;
            }
        }

        public override Form LoadInternalForm()
        {
            // The form becomes a child control, docked to fill, and is wired to the dialog
            // handlers below. The state manager is switched off for this project, and the
            // name-length option follows MaxLength64Available for this project.
            frmInternalBacnet _form = (frmInternalBacnet)GetInternalForm();
            _form.UpdateInfo += UpdateInfoInternal;
            _form.ManageMultistateValues += ManageMultistateValues;
            _form.ManageBinaryValues += ManageBinaryValues;
            _form.ManageNotificationClass += ManageNotificationClass;
            _form.ManageCalendars += ManageCalendars;
            _form.ManageSchedulers += ManageSchedulers;
            _form.ManageTrendLogs += ManageTrendLogs;
            _form.ShowObjectsInfo += ShowObjectsInfo;

            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;

            _form.enabled_stateManager = false;
            _form.EnableBACNameLength(JalvirixBACnet.MaxLength64Available(this));

            return _form;
        }
        public override Form LoadExternalForm()
        {
            // The DALI form's ECG, group and port events map to handlers that store the change
            // and, for most of them, rebuild the paired signals; ModifyECG only stores the device
            // while ModifyECGUpdate also rebuilds its signals.
            frmExternalDALI _form = (frmExternalDALI)GetExternalForm();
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

            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;

            return _form;
        }

        #region NORMAL PROJECT CHECKING

        private bool CheckDaliParams()
        {
            return true; //checked in external interface
        }

        /// <summary>
        /// Checks only active objects. It returns the first problem found and puts the offending
        /// configID in firstError, or returns "0".
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Bad parameters check
            List<BACNetSrvObject> vals = mInternal._bacObjects.Where(x => x.active).ToList();

            // Duplicated bacName
            IEnumerable<BACNetSrvObject> duplicates = vals.GroupBy(s => s.name).SelectMany(grp => grp.Skip(1));
            // GroupBy followed by Skip(1) keeps every entry after the first in each name group, so
            // any item means a name occurs at least twice. For example, names A, B, A, A give two
            // duplicates, both named A.
            if (duplicates.Count() > 0)
            {
                // With automatic naming, a repeated name counts as an error only when the repeats
                // also share a prefix.
                if (mInternal.autoBacName)
                {
                    // Grouping by name and prefix together: A with prefix P1 and A with prefix P2
                    // fall into separate groups and pass.
                    IEnumerable<BACNetSrvObject> allElements = vals.GroupBy(s => new { s.name, s.prefix }).SelectMany(grp => grp.Skip(1));
                    if (allElements.Count() > 0)
                    {
                        // firstError is set to the configID of the second occurrence of the name,
                        // not the first.
                        firstError = allElements.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    // As above, the reported configID is that of a repeat, not of the first object
                    // with the name.
                    firstError = duplicates.ElementAt(0).configID;
                    return "Duplicated BAC name";
                }

            }

            // BacNetId
            duplicates = vals.GroupBy(s => s.objectID).SelectMany(grp => grp.Skip(1).Take(1));
            // Take(1) keeps one repeat per duplicated objectID; only the first of these is
            // reported.
            if (duplicates.Count() > 0)
            {
                firstError = duplicates.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }

            // A failure inside the per-object check is reported as an ordering problem rather than
            // thrown.
            try
            {
                // Per-object checks run in list order over active objects only and stop at the
                // first result other than "0"; the callee may set firstError itself.
                for (int i = 0; i < vals.Count; i++)
                {
                    string err = mInternal.CheckProjectObjects(vals[i], ref firstError);
                    if (err != "0")
                    {
                        return err;
                    }
                }

                return "0";
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        private string CheckLicense()
        {
            return "OK";
        }

        #endregion NORMAL PROJECT CHECKING

        #region SIGNAL VIEWER FUNCTIONS

        /// <summary>
        /// Updates the coresponding variable on Signal Viewer COV message
        /// </summary>
        /// <param name="line"> Line received in COV </param>
        /// <param name="id"> Object identifier </param>
        /// <param name="value"> Object float value</param>
        /// <returns></returns>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                // Lines beginning with "0" are handled as BACnet updates, matching the "0BS:"
                // prefix that the update and query builders below produce; every other line goes
                // to the DALI parser.
                if (line.StartsWith("0"))
                {
                    // Two passes strip up to two trailing line-end characters, so a "\r\n" ending
                    // is fully removed.
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    // The line is split on '=': the part before holds the prefix and, after ':',
                    // the hex id; the part after holds the value. For example "0BS:0000000A=12.5"
                    // gives objectID 10 and value 12.5.
                    string[] data = line.Split(new char[] { '=' });
                    int iD = int.Parse(data[0].Split(new char[] { ':' })[1], System.Globalization.NumberStyles.HexNumber);             

                    // If no object has that id, Find returns a default and the result depends on
                    // that default. Parse failures land in the catch, which sets id and value to
                    // -1.
                    BACNetSrvObject temp = mInternal._bacObjects.Find(x => x.objectID == iD);
                    // id receives the object's configID, its grid position, not the BACnet
                    // objectID that arrived in the line.
                    id = (int)temp.configID;
                    // The value text "f" is reported as 0xFF (255).
                    if (data[1] == "f") {
                        value = 0xFF;
                    }
                    else {
                        // Only the text before the first ';' is the value; it is parsed with the
                        // invariant culture, so a dot is the decimal separator on any system.
                        value = float.Parse(data[1].Split(new char[] { ';' })[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                    // When the value part has exactly three ';'-separated fields, the third
                    // becomes optParam1; for example "5;x;2" sets it to 2. Otherwise optParam1
                    // keeps the caller's value.
                    if (data[1].Split(new char[] { ';' }).Length == 3) { optParam1 = Convert.ToInt32(data[1].Split(new char[] { ';' })[2]); }
                }
                else
                {
                    // Any other prefix is treated as a DALI line. An unmatched line is reported as
                    // id -1 and value -1.
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    if (line.EndsWith("\n") || line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); }
                    // The DALI parser searches the enabled DALI list and port list that
                    // PreXBLActions builds, so matches depend on those lists having been built.
                    if (!JalvirixDALI.ParseCOV(line, ref id, ref value, mExternal._enabledDlbjects, mExternal._portsList))
                    {
                        id = -1; value = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Function to build the line for updating values via Signal Viewer
        /// </summary>
        /// <param name="value"> Value to update </param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"> The column that has been tried to be updated </param>
        /// <param name="objectIndex"></param>
        /// <param name="priority"> For Bacnet commands </param>
        /// <returns></returns>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectIndex, string priority = "16")
        {
            string finalLine = "";

            try
            {
                // Column 2 selects the BACnet object and a "0BS:" line; any other column builds a
                // "1DL:" line for the DALI object at the same objectIndex.
                if (columnIndex == 2)
                {
                    finalLine = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[objectIndex], value, priority);
                    // An empty result from the builder means no line could be made for this value,
                    // and "" is returned without a prefix.
                    if (finalLine == "")
                    {
                        return "";
                    }
                    finalLine = "0BS:" + finalLine;
                }
                else
                {
                    try
                    {
                        // The DALI object is taken from its sorted form, so the port's channelID
                        // used in the line matches the exported layout.
                        DaliObject temp = mExternal.GetSortedObject(mExternal._dlObjects[objectIndex]);

                        // The DALI line is built once to test for "" and again to use it, from the
                        // same inputs.
                        if (JalvirixDALI.CreateSignalViewerLineNoPrefix(temp, mExternal._portsList[temp.portIndex].channelID, value) == "")
                        {
                            return "";
                        }
                        finalLine = "1DL:" + JalvirixDALI.CreateSignalViewerLineNoPrefix(temp, mExternal._portsList[temp.portIndex].channelID, value);
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // If the DALI line cannot be built, the fixed id FFFFFFFF is sent instead
                        // of an empty string.
                        finalLine = "1DL:FFFFFFFF=0;";
                    }
                }


                return finalLine;
            }
            catch (Exception e)
            {
                // The outer catch handles failures outside the DALI branch, for example an
                // objectIndex past the end of _bacObjects.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Gets the string to ask to Signal Viewer
        /// </summary>
        /// <param name="xblRealIndex"></param>
        /// <param name="columnIndex">0 for gets, 2 for sets</param>
        /// <param name="objectIndex"></param>
        /// <returns></returns>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string finalLine;
                // The BACnet query is the objectID in upper-case hex, padded to 8 digits, then
                // "?"; for example objectID 26 gives "0BS:0000001A?".
                if (columnIndex == 2)
                {
                    string hexIndex;
                    BACNetSrvObject temp = mInternal._bacObjects[objectIndex];
                    hexIndex = (temp.objectID).ToString("X");
                    hexIndex = hexIndex.PadLeft(8, '0');
                    finalLine = "0BS:" + hexIndex + "?";
                }
                else
                {
                    try
                    {
                        DaliObject temp = mExternal.GetSortedObject(mExternal._dlObjects[objectIndex]);
                        // The DALI query uses the packed id from ConstructDaliExternalID, the same
                        // function PreXBLActions uses for externalID, formatted in the same
                        // 8-digit hex form.
                        string hexIndex = (JalvirixDALI.ConstructDaliExternalID(temp, mExternal._portsList[temp.portIndex].channelID)).ToString("X");
                        hexIndex = hexIndex.PadLeft(8, '0');
                        finalLine = "1DL:" + hexIndex + "?";
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // If the id cannot be built, a query for FFFFFFFF is returned instead of
                        // an empty string.
                        finalLine = "1DL:FFFFFFFF?;";
                    }


                }

                return finalLine;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] finalLines = new string[1];
                string hexIndex;
                // Only a BACnet query is built; id is a position in _bacObjects, and an
                // out-of-range id is caught below.
                BACNetSrvObject temp = mInternal._bacObjects[id];
                hexIndex = (temp.objectID).ToString("X");
                hexIndex = hexIndex.PadLeft(8, '0');
                finalLines[0] = "0BS:" + hexIndex + "?";


                return finalLines;
            }
            catch (Exception e)
            {
                // The error result has two empty entries while the success result has one; callers
                // see the length difference.
                string[] errorReturn = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return errorReturn;
            }
        }
        #endregion SIGNAL VIEWER FUNCTIONS

        #region CONFIGURATION FUNCTIONS
        /// <summary>
        /// Function launched when you change a controlk value on the Project Info Tab
        /// </summary>
        /// <param name="sender"> Object sender</param>
        /// <param name="e"> EventArgs e</param>
        void UpdateInfoInternal(object sender, EventArgs e)
        {
            // Each control updates its field, and needSave is raised only when the value actually
            // changes. Unknown controls return without raising anything.
            Control _control = (Control)sender;
            bool needSave = false;
            bool truncateConfigParam = false;
            switch (_control.Name)
            {
                case "tb_udpPort":
                    // Convert.ToInt32 throws on non-numeric text, and the casts to UInt16 or short
                    // wrap values out of their range.
                    if (mInternal.udpPort != (UInt16)Convert.ToInt32(_control.Text))
                    {
                        needSave = true;
                    }
                    // The port is written and UpdateBBMDPort is called on every edit of this box,
                    // whether or not the value changed.
                    mInternal.udpPort = (UInt16)Convert.ToInt32(_control.Text);
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (mInternal.bbmdIP != _control.Text)
                    {
                        needSave = true;
                    }
                    mInternal.bbmdIP = _control.Text;
                    break;
                case "tb_registrationTTL":
                    if (mInternal.registrationTTL != (short)Convert.ToInt32(_control.Text))
                    {
                        needSave = true;
                    }
                    mInternal.registrationTTL = (short)Convert.ToInt32(_control.Text);
                    break;
                case "tb_deviceName":
                    if (mInternal.devName != _control.Text)
                    {
                        needSave = true;
                    }
                    mInternal.devName = _control.Text;
                    break;
                case "tb_maxMasters":
                    if (mInternal.maxMasters != (short)Convert.ToInt32(_control.Text))
                    {
                        needSave = true;
                    }
                    mInternal.maxMasters = (short)Convert.ToInt32(_control.Text);
                    break;
                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (short)Convert.ToInt32(_control.Text))
                    {
                        needSave = true;
                    }
                    mInternal.maxInfoFrames = (short)Convert.ToInt32(_control.Text);
                    break;
                // macAddress and devInstance are stored as int without a narrowing cast, unlike
                // the short fields above.
                case "tb_mac":
                    if (mInternal.macAddress != Convert.ToInt32(_control.Text))
                    {
                        needSave = true;
                    }
                    mInternal.macAddress = Convert.ToInt32(_control.Text);
                    break;
                // The combo's SelectedIndex is stored, not a baud rate; no selection stores -1.
                case "cb_baudrate":
                    ComboBox _cb = (ComboBox)_control;
                    if (mInternal.baudRate != (short)_cb.SelectedIndex)
                    {
                        needSave = true;
                    }
                    mInternal.baudRate = (short)_cb.SelectedIndex;
                    break;
                case "tb_pwd":
                    if (mInternal.password != _control.Text)
                    {
                        needSave = true;
                    }
                    mInternal.password = _control.Text;
                    break;
                case "rb_IP":
                    RadioButton rb_IPChecked = (RadioButton)_control;
                    if (mInternal.media != rb_IPChecked.Checked)
                    {
                        needSave = true;
                    }
                    mInternal.media = rb_IPChecked.Checked;
                    break;
                case "rb_MSTP":
                    RadioButton rb_MSTPChecked = (RadioButton)_control;
                    // rb_IP and rb_MSTP drive the same flag with opposite sense: true means IP.
                    if (mInternal.media != !rb_MSTPChecked.Checked)
                    {
                        needSave = true;
                    }
                    mInternal.media = !rb_MSTPChecked.Checked;
                    break;
                case "tb_devInstance":
                    if (mInternal.devInstance != Convert.ToInt32(_control.Text))
                    {
                        needSave = true;
                    }
                    mInternal.devInstance = Convert.ToInt32(_control.Text);
                    break;
                // SelectedIndex 2 sets BBMD, 1 sets foreign device, and any other value clears
                // both; after this case the two flags are never both true.
                case "cb_networkRole":
                    ComboBox _cb_nr = (ComboBox)_control;
                    //BBMD
                    if (_cb_nr.SelectedIndex == 2)
                    {
                        if (!mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            needSave = true;
                        }
                        mInternal.isBBMD = true;
                        mInternal.foreignDevice = false;
                    }
                    else if (_cb_nr.SelectedIndex == 1)
                    {
                        if (mInternal.isBBMD || !mInternal.foreignDevice)
                        {
                            needSave = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = true;
                    }
                    else
                    {
                        if (mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            needSave = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = false;
                    }
                    break;

                // BDT grid edits go straight to the BACnet object and do not set needSave here.
                case "dgv_bdt":
                    DataGridView _dgv_bdt = (DataGridView)_control;
                    mInternal.UpdateBDTValues(_dgv_bdt);
                    break;
                case "cb_maxNameLength":
                    // The combo position is cast directly to BACnetNameSizeMode, so the item order
                    // must match that enum's values.
                    int length = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)((ComboBox)_control).SelectedIndex);
                    if (length != mInternal.maxBacNameLength)
                    {
                        needSave = true;
                        truncateConfigParam = true;
                    }
                    // Names are truncated on every selection, and the grid is refreshed only when
                    // the length changed.
                    mInternal.maxBacNameLength = length;
                    mInternal.TruncateObjectsName();
                    break;
                default:
                    return;
            }

            if (needSave) { UpdateNeedSave(sender, e); }
            // The refresh is raised with an empty string as sender.
            if (truncateConfigParam) { UpdateSignalsGridView((string)("" as object), e); }
        }

        /// <summary>
        /// A null table from the dialog means cancel. Deleted state rows are removed from objects
        /// before the state counts are recomputed.
        /// </summary>
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // The dialog receives new lists built by ToList, so cancelling leaves the stored ones
            // untouched; the multistate and MAP tables are accepted independently of each other.
            List<MultiStatesConfigObject> currentMs = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> currentMap = mInternal._MAPTables.ToList();
            using (frmMultiStateText fmst = new frmMultiStateText(currentMs, currentMap))
            {
                fmst.ShowDialog();
                if (fmst.multiStateTables != null)
                {
                    mInternal._multiStateValues = fmst.multiStateTables;
                    UpdateNeedSave(sender, e);
                    if (fmst.deletedRows.Count > 0)
                    {
                        // false selects the multistate tables here, where ManageBinaryValues
                        // passes true.
                        mInternal.DeleteStateIndex(fmst.deletedRows, false);
                    }
                    mInternal.UpdateNumOfStates();
                }
                if (fmst.mapStateTables != null)
                {
                    mInternal._MAPTables = fmst.mapStateTables;
                    UpdateNeedSave(sender, e);
                }
            }
            // The grid is refreshed even when the dialog was cancelled.
            UpdateSignalsGridView((string)("" as object), e);
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            using (frmBinaryStateText fmst = new frmBinaryStateText(mInternal._binaryStateValues.ToList()))
            {
                // The object list is copied before the dialog opens, so there is a snapshot of it.
                this.bacObjectsForRestore = mInternal._bacObjects.ToList();
                fmst.ShowDialog();
                if (fmst.binaryStateTables != null)
                {
                    mInternal._binaryStateValues = fmst.binaryStateTables;
                    UpdateNeedSave(sender, e);
                    if (fmst.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(fmst.deletedRows, true);
                    }
                    mInternal.UpdateNumOfStates();
                }
            }
            UpdateSignalsGridView((string)("" as object), e);
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            // The destination arrays are copied as well, because the dialog receives the live list
            // and may change them; on cancel the deep copy is put back.
            List<NotificationClassObject> cachedNCList = new List<NotificationClassObject>(mInternal._NCList.ToList());
            for (int i = 0; i < cachedNCList.Count; i++)
            {
                NotificationClassObject temp = cachedNCList[i];
                temp.bacDestinationArray = new List<BACnetDestination>(mInternal._NCList[i].bacDestinationArray.ToList());
                cachedNCList[i] = temp;
            }

            using (frmNC fnc = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                fnc.ShowDialog();
                if (fnc._ncList != null)
                {
                    mInternal._NCList = fnc._ncList;
                    // Indexes are renumbered before deleted classes are removed from objects.
                    mInternal.UpdateAllNCIndexes();
                    if (fnc.deletedNC.Count > 0)
                    {
                        mInternal.DeleteNCIdx(fnc.deletedNC);
                    }
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._NCList = cachedNCList;
                }

                UpdateSignalsGridView((string)("" as object), e);
            }
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            // The dialog edits the live list, so on cancel (null) the copy taken here is restored.
            // The schedule and trend log handlers work the same way.
            List<BACCalendar> cachedCalendarObjs = new List<BACCalendar>(mInternal._calendars.ToList());
            using (frmCalendars fcsd = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                // The returned _calendars is only tested for null; on save the project keeps the
                // list the dialog edited.
                fcsd.StartPosition = FormStartPosition.CenterParent;
                fcsd.ShowDialog();
                // On save the list edited in place is kept; only the save flag is raised.
                if (fcsd._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._calendars = cachedCalendarObjs;
                }
            }
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            // The schedule dialog also receives the object list and the calendars, and edits the
            // live schedule list, which is why the copy is restored on cancel.
            List<BACScheduler> cachedScheduleObjs = new List<BACScheduler>(mInternal._schedulers.ToList());
            using (frmSchedulers fscds = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                fscds.StartPosition = FormStartPosition.CenterParent;
                fscds.ShowDialog();
                if (fscds._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._schedulers = cachedScheduleObjs;
                }
            }
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            List<BACTrendLog> cachedTrendLogs = new List<BACTrendLog>(mInternal._trendLogs.ToList());
            using (frmTrendLogs ftl = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                ftl.StartPosition = FormStartPosition.CenterParent;
                ftl.ShowDialog();
                if (ftl._trendLogsArray != null)
                {
                    // Unlike calendars and schedules, the trend log dialog's own array replaces
                    // the stored list on save.
                    mInternal._trendLogs = ftl._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._trendLogs = cachedTrendLogs;
                }
            }
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // No save flag or grid refresh follows this dialog.
            using (frmObjectsInfo fsc = new frmObjectsInfo(this.mInternal))
            {
                fsc.StartPosition = FormStartPosition.CenterParent;
                fsc.ShowDialog();
            }
        }
        #endregion CONFIGURATION FUNCTIONS

        public override List<int> GetListVisibleCols()
        {
            // External columns are reported with an offset equal to the internal column count,
            // matching the combined row layout.
            List<int> visibleCols = new List<int>();
            int colsCounter = 0;
            ///INTERNAL PRTOCOL
            mInternal.GetVisibleColumns(visibleCols, colsCounter);
            colsCounter += mInternal.columnsCount;
            ///EXTERNAL PRTOCOL
            mExternal.GetVisibleColumns(visibleCols, colsCounter);
            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> _dgvColumns = new List<DataGridViewColumn>();
            DataGridViewCell defaultCell = new DataGridViewTextBoxCell();

            // With ConversionsEnabled returning false, an empty list is returned and no
            // conversions column is added.
            if (!ConversionsEnabled()) { return _dgvColumns; }

            DataGridViewTextButtonColumn _dgvtbc = new DataGridViewTextButtonColumn();
            _dgvtbc.Name = Properties.Resources.column_conversions;
            _dgvtbc.ReadOnly = false;
            _dgvtbc.Width = 80;
            _dgvtbc.SortMode = DataGridViewColumnSortMode.Automatic;
            _dgvtbc.Visible = false;
            _dgvtbc.CellTemplate = defaultCell;
            _dgvtbc.ToolTipText = Properties.Resources.column_conversionTooltip;

            _dgvColumns.Add(_dgvtbc);

            return _dgvColumns;
        }
        public override void LoadInternalConfigOptions(Control _form)
        {
            // A port count of 1 passes false; any other count passes true.
            frmInternalBacnet _f = (frmInternalBacnet)_form;
            // A single-port project loads the form with the second-port options off.
            if (mExternal._portsCount == 1) { mInternal.LoadFormOptions(_f, false); }
            else { mInternal.LoadFormOptions(_f, true); }
        }
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalDALI _f = (frmExternalDALI)_form;
            mExternal.LoadFormOptions(_f, _mComm);
        }
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalDALI _f = (frmExternalDALI)_form;

            // The comms object is stored before the form is initialised, so a later
            // LoadExternalConfigOptions passes the same object. The ECG and port limits set by the
            // license methods reach the form here.
            _mComm = commObject;
            _f.InitializeComms(_mComm);
            _f.InitializeLicense(mExternal.maxECG, mExternal._portsCount, mExternal.maxPorts);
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
            // The auto-naming checkbox and auto-enumeration button are hidden for this project.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }

        /// <summary>
        /// Only raises the save flag; the casts throw if sender or the first argument has another
        /// type.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnum = (AutoEnumStruct)(sender);
            DataGridViewSelectedCellCollection dgvsc = (DataGridViewSelectedCellCollection)e.Args[0];
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// The device's appLicense divided by 64 gives its port count (64 gives 1 and 128 gives 2).
        /// A result of 0 is accepted for any project.
        /// </summary>
        public override bool CheckDeviceMatches(List<DiscoveredDevice> devices, ConnMode connMode, string connectDevice)
        {
            try
            {
                if (connMode == ConnMode.IP)
                {
                    DiscoveredDevice connectedDevice = devices.Find(x => x.ip == connectDevice);
                    int tempPortNumber = Convert.ToInt32(devices.Find(x => x.ip == connectDevice).appLicense);
                    // Integer division: 64 gives 1, 128 gives 2, 100 gives 1, and anything below
                    // 64 gives 0, which is accepted.
                    tempPortNumber = tempPortNumber / 64;
                    // Over IP the device is matched by its address. Otherwise only the first
                    // discovered device is checked, with a trailing '\r' stripped from its name.
                    if (devices.Find(x => x.ip == connectDevice).appName != "IBOX-BAC-DALI" || (tempPortNumber != mExternal._portsCount && tempPortNumber != 0))
                    {
                        return false;
                    }
                }
                else
                {
                    // A null or empty device list passes the check.
                    if (devices != null && devices.Count > 0)
                    {
                        string appName = devices[0].appName;
                        int tempPortNumber = Convert.ToInt32(devices[0].appLicense);
                        tempPortNumber = tempPortNumber / 64;
                        if (appName.Trim(new char[] { '\r' }) != "IBOX-BAC-DALI" || (tempPortNumber != mExternal._portsCount && tempPortNumber != 0))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                // A failed check, for example a missing device or a non-numeric license, lets the
                // connection proceed.
                return true;
            }
        }

        /// <summary>
        /// Columns beyond both protocols allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool returnAllowed = true;
            // The column index is passed to the DALI checker unchanged, in combined-row numbering.
            if (columnIndex < mInternal.columnsCount)
            {
                returnAllowed = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                returnAllowed = mExternal.CheckColumnMultiselect(columnIndex);
            }


            return returnAllowed;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the BACnet side is consulted.
            if (mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex) == false)
            {
                return false;
            }

            return true;
        }

        #endregion USER INTERFACE HANDLING

        /// <summary>
        /// Rows are fixed, in line with IsRemovableRow returning false.
        /// </summary>
        public override bool IsFixedRows() { return true; }

        public override bool ImportAvailable()
        {
            return false;
        }

        /// <summary>
        /// Returning false leaves out the conversions column in GetSpecificColumnHeaders and the
        /// conversions cell in PopulateSignalsGridView.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // Passes the new address to the BBMD settings and reports true.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) <= new Version("1.0.1.0") && JalvirixBACnet.MaxLength64Available(this))
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + e.Message, 0);
                return true;
            }
        }

        void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView((string)"", e);
        }
        /// <summary>
        /// Args hold the port index, device index and refresh flag. Enabling creates the device's
        /// signal block, and disabling deletes it.
        /// </summary>
        void EnableDevice(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            int portIndex = (int)args.Args[0];
            int deviceIndex = (int)args.Args[1];
            bool refreshUI = (bool)args.Args[2];
            DaliECG tempDev = (DaliECG)sender;
            // The device is stored before its signals change, so CreateDeviceSignals reads the
            // updated type and index.
            mExternal._portsList[portIndex].ecgList[deviceIndex] = tempDev;
            if (tempDev.enabled)
            {
                // deviceIndex arrives as enabledIndex, which CreateDeviceSignals only tests for
                // being negative.
                CreateDeviceSignals(portIndex, tempDev, deviceIndex);
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                // Deleting by the device's own idx; DeleteObject keeps objectsCount current
                // itself.
                DeleteECGSignals(portIndex, tempDev);
            }
            if (refreshUI)
            {
                UpdateNeedSave((string)("" as object), (EventArgs)e);
                UpdateSignalsGridView((string)("" as object), (EventArgs)e);
            }

        }

        /// <summary>
        /// After the removal, every enabled ECG at or above the removed index has its signals
        /// deleted (looked up by idx + 1) and created again, so their configIDs close the gap.
        /// </summary>
        void RemoveECG(object sender, MyEventArgs seee)
        {
            DaliECG tempDev = (DaliECG)sender;
            MyEventArgs args = seee;
            int portIndex = (int)args.Args[0];
            bool refresh = (bool)args.Args[1];
            // Signals are deleted while the device is still in the list, and only then is the
            // device removed by DeleteDevice.
            DeleteECGSignals(portIndex, tempDev);
            mExternal.DeleteDevice(portIndex, tempDev);
            for (int i = 0; i < mExternal._portsList[portIndex].ecgList.Count; i++)
            {
                if (mExternal._portsList[portIndex].ecgList[i].idx >= tempDev.idx && mExternal._portsList[portIndex].ecgList[i].enabled)
                {
                    DeleteECGSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], mExternal._portsList[portIndex].ecgList[i].idx + 1);
                    // The list position i is passed as enabledIndex, which is only tested for
                    // being negative.
                    CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[i], i);
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }
            if (refresh)
            {
                UpdateNeedSave((string)("" as object), (EventArgs)seee);
                UpdateSignalsGridView((string)("" as object), (EventArgs)seee);
            }

        }

        /// <summary>
        /// Only adds the ECG to the port list. Signals are created when it is enabled.
        /// </summary>
        void CreateECG(object sender, EventArgs e)
        {
            DaliECG tempDev = (DaliECG)sender;
            MyEventArgs args = (MyEventArgs)e;
            int portIndex = (int)args.Args[0];
            bool refresh = (bool)args.Args[1];
            // The ECG is appended with no signals; EnableDevice creates them once it is enabled.
            mExternal._portsList[portIndex].ecgList.Add(tempDev);
            if (refresh)
            {
                UpdateNeedSave((string)("" as object), e);
                UpdateSignalsGridView((string)("" as object), e);
            }

        }

        /// <summary>
        /// The port, ECG and group lists are copied so later edits in the form do not change the
        /// project's lists.
        /// </summary>
        void InitializePorts(object sender, EventArgs e)
        {
            List<DaliPort> newPortList = (List<DaliPort>)sender;
            mExternal._portsList = newPortList.ToList();
            for (int i = 0; i < newPortList.Count; i++)
            {
                DaliPort dp = newPortList[i];
                dp.ecgList = newPortList[i].ecgList.ToList();
                dp.groupList = newPortList[i].groupList.ToList();
                mExternal._portsList[i] = dp;
                // Each port's ECGs are initialised in turn, which deletes and rebuilds that port's
                // ECG signals and raises the save and refresh events once per port; groups and
                // broadcasts are not rebuilt here.
                InitializeECGs(mExternal._portsList[i].ecgList, new MyEventArgs(new object[1] { i }));
            }
        }
        /// <summary>
        /// Args hold the port index and whether the ECG list should be rebuilt too. Groups are
        /// always rebuilt.
        /// </summary>
        void InitializeSinglePort(object sender, EventArgs e)
        {
            DaliPort newPort = (DaliPort)sender;
            MyEventArgs args = (MyEventArgs)e;
            int portIndex = (int)args.Args[0];
            bool includesEcgList = (bool)args.Args[1];
            DaliPort dp = mExternal._portsList[portIndex];
            dp = newPort;
            dp.groupList = newPort.groupList.ToList();
            dp.ecgList = newPort.ecgList.ToList();
            mExternal._portsList[portIndex] = dp;
            // Groups are rebuilt before ECGs. Group blocks sit after a port's ECG objects, so ECG
            // blocks inserted afterwards shift the group configIDs up by the block size.
            InitializeGroups(mExternal._portsList[portIndex].groupList, new MyEventArgs(new object[1] { portIndex }));
            if (includesEcgList)
            {
                InitializeECGs(mExternal._portsList[portIndex].ecgList, new MyEventArgs(new object[1] { portIndex }));
            }
        }
        void InitializeECGs(object sender, MyEventArgs e)
        {
            // Replaces a port's ECG list and rebuilds all its ECG signals. Every object with an
            // ECG index on this port is deleted, highest configID first, and then each enabled ECG
            // is created again.
            List<DaliECG> ecgList = ((List<DaliECG>)sender).ToList();
            int portIndex = (int)e.Args[0];
            DaliPort dp = mExternal._portsList[portIndex];
            dp.ecgList = ecgList.ToList();
            mExternal._portsList[portIndex] = dp;
            List<DaliObject> objects = mExternal._dlObjects.Where(x => x.ecgIndex != -1 && x.portIndex == portIndex).ToList();
            foreach (DaliObject dObj in objects.OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(dObj.configID);
            }
            foreach (DaliECG dev in mExternal._portsList[portIndex].ecgList)
            {
                if (dev.enabled)
                {
                    // dev.idx is passed as enabledIndex, so a negative idx creates no signals.
                    CreateDeviceSignals(portIndex, dev, dev.idx);
                    //Update objects to BAC
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }

            // The MyEventArgs received here is passed on as the EventArgs of both notifications.
            UpdateNeedSave((string)("" as object), (EventArgs)e);
            UpdateSignalsGridView((string)("" as object), (EventArgs)e);
        }
        void InitializeGroups(object sender, EventArgs e)
        {
            // All signals of the listed groups are removed before any are created again, so
            // insertion slots are computed on a port without stale group blocks.
            List<DaliGroup> groupList = ((List<DaliGroup>)sender).ToList();
            int portIndex = (int)((MyEventArgs)e).Args[0];
            DaliPort dp = mExternal._portsList[portIndex];
            dp.groupList = groupList.ToList();
            mExternal._portsList[portIndex] = dp;
            foreach (DaliGroup group in mExternal._portsList[portIndex].groupList)
            {

                DeleteGroupSignals(portIndex, group);
            }
            foreach (DaliGroup group in mExternal._portsList[portIndex].groupList)
            {
                if (group.enabled)
                {
                    // group.index is used both to place the block and to name and number its
                    // signals.
                    CreateGroupSignals(portIndex, group, group.index);
                    //Update objects to BAC
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._dlObjects.Count;
                }
            }
            UpdateNeedSave((string)("" as object), (EventArgs)e);
            UpdateSignalsGridView((string)("" as object), (EventArgs)e);
        }
        /// <summary>
        /// Broadcast signals are deleted and recreated so they sit after the port's ECG and group
        /// blocks.
        /// </summary>
        void InitializeBroadcastSignals(DaliPort port)
        {
            // Uses port.index, not the port's position in _portsList, for both deletion and
            // creation.
            DeleteBroadcastSignals(port.index);
            CreateBroadcastSignals(port.index);
            //Update objects to BAC
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
            UpdateNeedSave((string)("" as object), new EventArgs());
            UpdateSignalsGridView((string)("" as object), new EventArgs());
        }
        void EnableGroup(object sender, EventArgs see)
        {
            MyEventArgs args = (MyEventArgs)see;
            int portIndex = (int)args.Args[0];
            int groupIndex = (int)args.Args[1];
            bool refresh = (bool)args.Args[2];
            DaliGroup tempGroup = (DaliGroup)sender;
            // The group is stored at its list position before its signals are created or deleted.
            mExternal._portsList[portIndex].groupList[groupIndex] = tempGroup;
            if (tempGroup.enabled)
            {
                CreateGroupSignals(portIndex, tempGroup, groupIndex);
                //Update objects to BAC
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                DeleteGroupSignals(portIndex, tempGroup);
            }
            if (refresh)
            {
                UpdateNeedSave((string)("" as object), (EventArgs)see);
                UpdateSignalsGridView((string)("" as object), (EventArgs)see);
            }
        }

        /// <summary>
        /// A disabled device keeps no signals, so nothing is rebuilt. Otherwise its block is
        /// deleted highest configID first and created again from the updated device.
        /// </summary>
        void ModifyDeviceUpdate(object sender, EventArgs see)
        {
            DaliECG dev = (DaliECG)sender;
            MyEventArgs args = (MyEventArgs)see;
            int portIndex = (int)args.Args[0];
            int selectedDevice = (int)args.Args[1];
            mExternal._portsList[portIndex].ecgList[selectedDevice] = dev;
            if (!mExternal._portsList[portIndex].ecgList[selectedDevice].enabled) { return; }
            // Objects are matched with selectedDevice as the ECG index, so the list position is
            // compared with each object's ecgIndex.
            List<DaliObject> objects = mExternal._dlObjects.Where(x => x.ecgIndex == selectedDevice && x.portIndex == portIndex).ToList();
            foreach (DaliObject dObj in objects.OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(dObj.configID);
            }
            CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[selectedDevice], selectedDevice);
            //Update objects to BAC
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
            // Here the refresh is raised before the save flag, the reverse of the other handlers.
            UpdateSignalsGridView((string)("" as object), (EventArgs)see);
            UpdateNeedSave((string)("" as object), see);

        }

        /// <summary>
        /// Stores the device without touching its signals. ModifyDeviceUpdate is the variant that
        /// rebuilds them.
        /// </summary>
        void ModifyDevice(object sender, EventArgs see)
        {
            MyEventArgs args = (MyEventArgs)see;
            DaliECG dev = (DaliECG)sender;
            int portIndex = (int)args.Args[0];
            int selectedDevice = (int)args.Args[1];
            mExternal._portsList[portIndex].ecgList[selectedDevice] = dev;
            UpdateNeedSave((string)("" as object), see);
        }

        void ModifyPort(object sender, EventArgs see)
        {
            int portIndex = (int)((MyEventArgs)see).Args[0];
            DaliPort dp = (DaliPort)sender;
            dp.ecgList = ((DaliPort)sender).ecgList;
            dp.groupList = ((DaliPort)sender).groupList;
            // The port is replaced whole, including its ECG and group lists, without touching any
            // signals.
            mExternal._portsList[portIndex] = dp;
            UpdateNeedSave((string)("" as object), see);
        }

        /// <summary>
        /// Insertion sequence: find the slot, shift the configIDs at or after it by the block size,
        /// create the block with consecutive configIDs from the slot, then re-sort. After this,
        /// list position equals configID again.
        /// </summary>
        private void CreateDeviceSignals(int portIndex, DaliECG device, int enabledIndex)
        {
            // A negative index means the ECG has no valid slot, so no signals are made.
            if (enabledIndex < 0) //0 is a correct index
            {
                return;
            }
            // For example, with 10 existing objects and a slot of 4 for a fluorescent ECG, 26
            // signals are needed: configIDs 4 to 9 move to 30 to 35, and the new block takes 4 to
            // 29.
            int idToInsert = CalculteIdToInsertECG(portIndex, device);
            int numberOfAdditionalSignals = GetSignalsToAddECG(portIndex, device);
            // The gap is opened on both sides before creation, since the new objects take
            // configIDs starting at idToInsert on each side.
            mInternal.IncrementIdxConfig(idToInsert - 1, numberOfAdditionalSignals);
            mExternal.IncrementIdxConfig(idToInsert - 1, numberOfAdditionalSignals);
            CreateSignalsWithParamsECG(portIndex, device, idToInsert);
            // The new objects were appended with configIDs in the middle of the range. Sorting
            // restores position == configID, which DeleteObject and the grid rely on.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateBroadcastSignals(int portIndex)
        {
            // Broadcasts follow the same slot, shift, create and sort steps as device blocks, and
            // the block holds 14 objects per side.
            int idToInsert = CalculteIdToInsertBroadcast(portIndex);
            int numberOfAdditionalSignals = GetSignalsToAddBroadcast();
            mInternal.IncrementIdxConfig(idToInsert - 1, numberOfAdditionalSignals);
            mExternal.IncrementIdxConfig(idToInsert - 1, numberOfAdditionalSignals);
            CreateSignalsWithParamsBroadcast(portIndex,idToInsert);
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateGroupSignals(int portIndex, DaliGroup newGroup , int enabledIndex)
        {
            int idToInsert = CalculteIdToInsertGroup(portIndex, newGroup);
            int numberOfAdditionalSignals = GetSignalsToAddGroup(newGroup);
            mInternal.IncrementIdxConfig(idToInsert - 1, numberOfAdditionalSignals);
            mExternal.IncrementIdxConfig(idToInsert - 1, numberOfAdditionalSignals);
            CreateSignalsWithParamsGroup(portIndex, newGroup, idToInsert);
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
            // Unlike the ECG and broadcast versions, this method refreshes objectsCount itself.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }

        private void CreateDALIBacNetObject(int idxECG, int idxSignal, int idxPort, int idxConfigOffset, DALISignalType signalType, BACNetType type, bool active, int units, int stateIndex,
                                            bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // The name, BACnet instance and allowed-values text are all derived from idxSignal, so
            // the three switches must agree on each index. idxPort is cast to DALIPortType for the
            // name but used as a plain number for the instance.
            mInternal.CreateBacNetObject(GetBACNameFromIndex(idxECG, idxSignal, (DALIPortType)idxPort, signalType), type, active, units, stateIndex, -1, "",
                idxConfigOffset, idxConfigOffset, isVirtual, true,
                GetBACInstanceFromECG(idxPort,idxECG,idxSignal, signalType), -1, isGeneral, GetAllowedValues(idxSignal), conversionID, conversionInverted);
        }

        /// <summary>
        /// BACnet and DALI objects are created in the same order with the same configIDs, so entry
        /// i on one side always pairs with entry i on the other. Any signal added here must be
        /// added on both sides at the same position.
        /// </summary>
        private void CreateSignalsWithParamsECG(int portIndex, DaliECG newECG, int configID = -1)
        {
            #region BACNETOBJECTS
            int idxBnO;
            // A configID of -1 appends at the end of the current list.
            if (configID == -1)
            {
                idxBnO = mInternal._bacObjects.Count;
            }
            else
            {
                idxBnO = configID;
            }
            // ERROR is used only for the first object; the rest of the block uses CG, which gives
            // the same 100-per-ECG instance base.
            DALISignalType sT = DALISignalType.ERROR;
            // The error object is virtual; the others are not.
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ERR, portIndex, idxBnO++, sT, BACNetType.BI, true, -1, 0, true, false);

            sT = DALISignalType.CG;
            // The arguments after the port are configID, signal type, BACnet type, active, units,
            // stateIndex, isVirtual and isGeneral. Binary types pass units -1 and a stateIndex
            // into _binaryStateValues; analog types pass stateIndex 255.
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_TRIGGER_MULTISTATUS, portIndex, idxBnO++, sT, BACNetType.BV, true, -1, 1, false, false);
            // For port 0 and ECG 3, Ballast Status gets instance 300, Actual Level 301 and Device
            // Type 302: 100 × 3 plus each signal's offset.
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_STATUS, portIndex, idxBnO++, sT, BACNetType.AI, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ACTUAL_LVL, portIndex, idxBnO++, sT, BACNetType.AI, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_DEVICE_TYPE, portIndex, idxBnO++, sT, BACNetType.AI, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_PHYSICAL_MINIMUM, portIndex, idxBnO++, sT, BACNetType.AI, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_MIN_LVL, portIndex, idxBnO++, sT, BACNetType.AI, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_MAX_LVL, portIndex, idxBnO++, sT, BACNetType.AI, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_POWERON_LVL, portIndex, idxBnO++, sT, BACNetType.AI, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SYSFAILURE_LVL, portIndex, idxBnO++, sT, BACNetType.AI, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_FADETIME, portIndex, idxBnO++, sT, BACNetType.AI, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_FADERATE, portIndex, idxBnO++, sT, BACNetType.AI, true, 95, 255, false, false);
            // Output offsets restart at 0, so for ECG 3 on port 0 Arc Power Level (AO) shares
            // instance 300 with Ballast Status (AI).
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ARC_POWERLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_ARC_POWERONOFF, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 2, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_STEP_UPDOWN, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 3, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_RECALL_MINLEVEL, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 4, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_RECALL_MAXLEVEL, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 5, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_GOTO_SCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_CLEARREMOVE_SCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_FADETIME, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_FADERATE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_MINLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_MAXLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_POWERON_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            // These 26 calls, the error object plus indices 1 to 25, are the common block that
            // GetSignalsToAddECG counts.
            CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_SET_SYSFAILURE_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            // Type-specific signals follow the 26 common ones. BACnet objects in these blocks are
            // created inactive (active = false), while the common ones are active.
            switch (newECG.type)
            {
                case DALITypeECG.FLUORESCENT:
                    break;
                case DALITypeECG.EMERGENCY:
                    // Emergency adds 32 BACnet objects, indices 27 to 58; the DALI switch below
                    // adds 32 as well, matching GetSignalsToAddECG.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FAIL_STATUS, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_MODE, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STATUS, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_BATTCHARGE, portIndex, idxBnO++, sT, BACNetType.AI, false, 98, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FUNCTEST_TIMING, portIndex, idxBnO++, sT, BACNetType.AI, false, 71, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_DURTEST_TIMING, portIndex, idxBnO++, sT, BACNetType.AI, false, 71, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL, portIndex, idxBnO++, sT, BACNetType.AI, false, 70, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_DURTEST_INTERVAL, portIndex, idxBnO++, sT, BACNetType.AI, false, 69, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_TESTEXEC_TOUT, portIndex, idxBnO++, sT, BACNetType.AI, false, 70, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_PROLONGTIME, portIndex, idxBnO++, sT, BACNetType.AI, false, 72, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_DURATIONTEST_RES, portIndex, idxBnO++, sT, BACNetType.AI, false, 72, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_OPERATIONTIME, portIndex, idxBnO++, sT, BACNetType.AI, false, 71, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_LEVEL, portIndex, idxBnO++, sT, BACNetType.AI, false, 98, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL, portIndex, idxBnO++, sT, BACNetType.AI, false, 98, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL, portIndex, idxBnO++, sT, BACNetType.AI, false, 98, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RATED_DURATION, portIndex, idxBnO++, sT, BACNetType.AI, false, 72, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_FEATURES, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_EMERGENCY_TIME, portIndex, idxBnO++, sT, BACNetType.AI, false, 71, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_REST, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 6, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_INHIBIT, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 7, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_INHIBIT, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 8, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_START_FUNC_TEST, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 9, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_START_DURATION_TEST, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 10, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STOP_TEST, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 11, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_FUNC_TEST, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 12, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_DURATION_TEST, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 13, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_RESET_LAMPTIME, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 14, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_TEST_TOUT, portIndex, idxBnO++, sT, BACNetType.AO, false, 70, 255, false, false);
                    // This object passes conversionID 0; every other call here keeps the default
                    // -1.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_PROLONGTIME, portIndex, idxBnO++, sT, BACNetType.AO, false, 72, 255, false, false,0);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL, portIndex, idxBnO++, sT, BACNetType.AO, false, 70, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL, portIndex, idxBnO++, sT, BACNetType.AO, false, 69, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_EMG_STORE_EMG_LEVEL, portIndex, idxBnO++, sT, BACNetType.AO, false, 98, 255, false, false);
                    break;
                case DALITypeECG.LED:
                    // LED adds 14 objects per side: indices 59 to 72 here, and DALI signals 30 to
                    // 39 plus 156 to 159 below.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_FAIL_STATUS, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_GEARTYPE, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_DIMCURVE, portIndex, idxBnO++, sT, BACNetType.BI, false, -1, 15, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_ALLOWED_OPMODES, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_FEATURES, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_REFRUNNING, portIndex, idxBnO++, sT, BACNetType.BI, false, -1, 16, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_CURPROTECTOR, portIndex, idxBnO++, sT, BACNetType.BI, false, -1, 17, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_OPMODE, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_FAST_FADETIME, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_MINFAST_FADETIME, portIndex, idxBnO++, sT, BACNetType.AI, false, 95, 255, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_REF_SYSPOWER, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 18, false, false);
                    // The two LED commands reuse state texts 17 and 15, the same as the matching
                    // read objects.
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 17, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_SELECT_DIMCURVE, portIndex, idxBnO++, sT, BACNetType.BO, false, -1, 15, false, false);
                    CreateDALIBacNetObject(newECG.idx, SIG_BAC_DALI_LED_STORE_FASTFADETIME, portIndex, idxBnO++, sT, BACNetType.AO, false, -1, 255, false, false);
                    break;
            }
            #endregion BACNETOBJECTS
            #region DALIOBJECTS
            int idxDlObj;
            if (configID == -1)
            {
                idxDlObj = mExternal._dlObjects.Count;
            }
            else
            {
                idxDlObj = configID;
            }
            // Only the first DALI object of each ECG is created with the flag in that position set
            // to true.
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, true, true, true, 0, DALISignalType.CG, DALIReadType.TRIGGER_POLL);

            // The eighth argument is true for objects read with TRIGGER or TRIGGER_POLL and false
            // for those with NONE, except signal 1, which is true with NONE. The first twelve DALI
            // objects, signals 0 to 11, pair by position with the error object and the eleven
            // BACnet objects that follow it.
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 1, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 2, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 3, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 4, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 5, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 6, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 7, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 8, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 9, DALISignalType.CG, DALIReadType.TRIGGER);

            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 10, DALISignalType.CG, DALIReadType.TRIGGER);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 11, DALISignalType.CG, DALIReadType.TRIGGER);

            // Signals 128 to 141 pair by position with the 14 BACnet outputs from Arc Power Level
            // to Set System-failure Level; group and broadcast blocks use the same 128 to 141
            // numbers.
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 128, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 129, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 130, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 131, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 132, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 133, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 134, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 135, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 136, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 137, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 138, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 139, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 140, DALISignalType.CG, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 141, DALISignalType.CG, DALIReadType.NONE);

            switch (newECG.type)
            {
                case DALITypeECG.FLUORESCENT:
                    break;
                case DALITypeECG.EMERGENCY:
                    // Signals 12 to 29 pair with the 18 emergency inputs, Failure Status to Lamp
                    // Emergency Time, and 142 to 155 with the 14 emergency outputs.
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 12, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 13, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 14, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    // The two trailing arguments start with an operation id that refers to the
                    // entries InitializeConversions creates: signal 15 uses entry 3, the SCALE
                    // entry, and signals 16 and 17 use entry 4.
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 15, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 3, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 16, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 4, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 17, DALISignalType.CG, DALIReadType.TRIGGER_POLL, 4, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 18, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 19, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 20, DALISignalType.CG, DALIReadType.TRIGGER);
                    // Signals 21 to 23 use operation entries 0, 1 and 2, and signal 27 uses entry
                    // 1.
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 21, DALISignalType.CG, DALIReadType.TRIGGER, 0, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 22, DALISignalType.CG, DALIReadType.TRIGGER, 1, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 23, DALISignalType.CG, DALIReadType.TRIGGER, 2, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 24, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 25, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 26, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 27, DALISignalType.CG, DALIReadType.TRIGGER, 1, true);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 28, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 29, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 142, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 143, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 144, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 145, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 146, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 147, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 148, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 149, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 150, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 151, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 152, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 153, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 154, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 155, DALISignalType.CG, DALIReadType.NONE);
                    break;
                case DALITypeECG.LED:
                    // Signals 30 to 39 pair in order with BACnet indices 59 to 68, and 156 to 159
                    // with the four LED outputs, 69 to 72.
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 30, DALISignalType.CG, DALIReadType.TRIGGER_POLL);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 31, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 32, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 33, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 34, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 35, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 36, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 37, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 38, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, true, 39, DALISignalType.CG, DALIReadType.TRIGGER);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 156, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 157, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 158, DALISignalType.CG, DALIReadType.NONE);
                    mExternal.CreateDaliObject(idxDlObj++, portIndex, newECG.idx, -1, -1, false, true, false, 159, DALISignalType.CG, DALIReadType.NONE);
                    break;
            }
            #endregion DALIOBJECTS
        }

        /// <summary>
        /// BACnet instance number: 7000 per port, plus 100 per ECG or 20 per group, plus a
        /// per-signal offset. Groups add 6400 more and broadcasts add 6800.
        /// </summary>
        int GetBACInstanceFromECG(int idxPort, int idxECGOrGroup, int idxSignal, DALISignalType signalType)
        {
            // For example, port 1, ECG 2, Actual Level gives 7000 + 200 + 1 = 7201; group 3 on
            // port 0, Set Min Level gives 60 + 6 + 6400 = 6466.
            int portIdAdder = 7000 * idxPort;
            int returnValue;
            if (signalType == DALISignalType.ERROR || signalType == DALISignalType.CG)
            {
                returnValue = portIdAdder + 100 * idxECGOrGroup;
            }
            else if (signalType == DALISignalType.GROUP)
            {
                returnValue = portIdAdder
                    + 20 * idxECGOrGroup;
            }
            else
            {
                // Broadcasts get only the port base and ignore idxECGOrGroup; port 0, broadcast
                // Set Max Level gives 0 + 7 + 6800 = 6807.
                returnValue = portIdAdder;
            }

            // Offsets repeat across object types, for example Actual Level and Go to Scene both
            // add 1, so uniqueness depends on the type as well as the instance. Changing any
            // offset changes the instance numbers written for existing projects.
            switch (idxSignal)
            {
                case SIG_BAC_DALI_ERR:            
                    returnValue += 0;
                    break;
                case SIG_BAC_DALI_TRIGGER_MULTISTATUS:
                    returnValue += 0;
                    break;
                case SIG_BAC_DALI_STATUS:
                    returnValue += 0;
                    break;
                case SIG_BAC_DALI_ACTUAL_LVL:
                    returnValue += 1;
                    break;
                case SIG_BAC_DALI_DEVICE_TYPE:
                    returnValue += 2;
                    break;
                case SIG_BAC_DALI_PHYSICAL_MINIMUM:
                    returnValue += 3;
                    break;
                case SIG_BAC_DALI_MIN_LVL:
                    returnValue += 4;
                    break;
                case SIG_BAC_DALI_MAX_LVL:
                    returnValue += 5;
                    break;
                case SIG_BAC_DALI_POWERON_LVL:
                    returnValue += 6;
                    break;
                case SIG_BAC_DALI_SYSFAILURE_LVL:
                    returnValue += 7;
                    break;
                case SIG_BAC_DALI_FADETIME:
                    returnValue += 8;
                    break;
                case SIG_BAC_DALI_FADERATE:
                    returnValue += 9;
                    break;
                case SIG_BAC_DALI_ARC_POWERLVL:
                    returnValue += 0;
                    break;
                case SIG_BAC_DALI_ARC_POWERONOFF:
                    returnValue += 0;
                    break;
                case SIG_BAC_DALI_STEP_UPDOWN:
                    returnValue += 1;
                    break;
                case SIG_BAC_DALI_RECALL_MINLEVEL:
                    returnValue += 2;
                    break;
                case SIG_BAC_DALI_RECALL_MAXLEVEL:
                    returnValue += 3;
                    break;
                case SIG_BAC_DALI_GOTO_SCENE:
                    returnValue += 1;
                    break;
                case SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE:
                    returnValue += 2;
                    break;
                case SIG_BAC_DALI_CLEARREMOVE_SCENE:
                    returnValue += 3;
                    break;
                case SIG_BAC_DALI_SET_FADETIME:
                    returnValue += 4;
                    break;
                case SIG_BAC_DALI_SET_FADERATE:
                    returnValue += 5;
                    break;
                case SIG_BAC_DALI_SET_MINLVL:
                    returnValue += 6;
                    break;
                case SIG_BAC_DALI_SET_MAXLVL:
                    returnValue += 7;
                    break;
                case SIG_BAC_DALI_SET_POWERON_LVL:
                    returnValue += 8;
                    break;
                case SIG_BAC_DALI_SET_SYSFAILURE_LVL:
                    returnValue += 9;
                    break;
                case SIG_BAC_DALI_BURNINTIME_PERIOD:
                    returnValue += 15;
                    break;
                case SIG_BAC_DALI_EMG_FAIL_STATUS:
                    returnValue += 15;
                    break;
                case SIG_BAC_DALI_EMG_MODE:
                    returnValue += 16;
                    break;
                case SIG_BAC_DALI_EMG_STATUS: 
                    returnValue += 17;
                    break;
                case SIG_BAC_DALI_EMG_BATTCHARGE:
                    returnValue += 18;
                    break;
                case SIG_BAC_DALI_EMG_FUNCTEST_TIMING:
                    returnValue += 19;
                    break;
                case SIG_BAC_DALI_EMG_DURTEST_TIMING:
                    returnValue += 20;
                    break;
                case SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL:
                    returnValue += 21;
                    break;
                case SIG_BAC_DALI_EMG_DURTEST_INTERVAL:
                    returnValue += 22;
                    break;
                case SIG_BAC_DALI_EMG_TESTEXEC_TOUT:
                    returnValue += 23;
                    break;
                case SIG_BAC_DALI_EMG_PROLONGTIME:
                    returnValue += 24;
                    break;
                case SIG_BAC_DALI_EMG_DURATIONTEST_RES:
                    returnValue += 25;
                    break;
                case SIG_BAC_DALI_EMG_OPERATIONTIME:
                    returnValue += 26;
                    break;
                case SIG_BAC_DALI_EMG_EMERGENCY_LEVEL:
                    returnValue += 27;
                    break;
                case SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL:
                    returnValue += 28;
                    break;
                case SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL:
                    returnValue += 29;
                    break;
                case SIG_BAC_DALI_EMG_RATED_DURATION:
                    returnValue += 30;
                    break;
                case SIG_BAC_DALI_EMG_FEATURES:
                    returnValue += 31;
                    break;
                case SIG_BAC_DALI_EMG_EMERGENCY_TIME:
                    returnValue += 32;
                    break;
                case SIG_BAC_DALI_EMG_REST:
                    // Emergency binary outputs take offsets 9 to 17 and its analog outputs 21 to
                    // 25, on top of the ECG base.
                    returnValue += 9;
                    break;
                case SIG_BAC_DALI_EMG_INHIBIT:
                    returnValue += 10;
                    break;
                case SIG_BAC_DALI_EMG_RESET_INHIBIT:
                    returnValue += 11;
                    break;
                case SIG_BAC_DALI_EMG_START_FUNC_TEST:
                    returnValue += 12;
                    break;
                case SIG_BAC_DALI_EMG_START_DURATION_TEST:
                    returnValue += 13;
                    break;
                case SIG_BAC_DALI_EMG_STOP_TEST:
                    returnValue += 14;
                    break;
                case SIG_BAC_DALI_EMG_RESET_FUNC_TEST:
                    returnValue += 15;
                    break;
                case SIG_BAC_DALI_EMG_RESET_DURATION_TEST:
                    returnValue += 16;
                    break;
                case SIG_BAC_DALI_EMG_RESET_LAMPTIME:
                    returnValue += 17;
                    break;
                case SIG_BAC_DALI_EMG_STORE_TEST_TOUT:
                    returnValue += 21;
                    break;
                case SIG_BAC_DALI_EMG_STORE_PROLONGTIME:
                    returnValue += 22;
                    break;
                case SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    returnValue += 23;
                    break;
                case SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    returnValue += 24;
                    break;
                case SIG_BAC_DALI_EMG_STORE_EMG_LEVEL:
                    returnValue += 25;
                    break;
                case SIG_BAC_DALI_LED_FAIL_STATUS:
                    // LED analog inputs take 38 to 44 and binary inputs 1 to 3; LED binary outputs
                    // take 23 to 25 and the analog output 31.
                    returnValue += 38;
                    break;
                case SIG_BAC_DALI_LED_GEARTYPE:
                    returnValue += 39;
                    break;
                case SIG_BAC_DALI_LED_DIMCURVE:
                    returnValue += 1;
                    break;
                case SIG_BAC_DALI_LED_ALLOWED_OPMODES:
                    returnValue += 40;
                    break;
                case SIG_BAC_DALI_LED_FEATURES:
                    returnValue += 41;
                    break;
                case SIG_BAC_DALI_LED_REFRUNNING:
                    returnValue += 2;
                    break;
                case SIG_BAC_DALI_LED_CURPROTECTOR:
                    returnValue += 3;
                    break;
                case SIG_BAC_DALI_LED_OPMODE:
                    returnValue += 42;
                    break;
                case SIG_BAC_DALI_LED_FAST_FADETIME:
                    returnValue += 43;
                    break;
                case SIG_BAC_DALI_LED_MINFAST_FADETIME:
                    returnValue += 44;
                    break;
                case SIG_BAC_DALI_LED_REF_SYSPOWER:
                    returnValue += 23;
                    break;
                case SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    returnValue += 24;
                    break;
                case SIG_BAC_DALI_LED_SELECT_DIMCURVE:
                    returnValue += 25;
                    break;
                case SIG_BAC_DALI_LED_STORE_FASTFADETIME:
                    returnValue += 31;
                    break;
                // GROUPS
                case SIG_BAC_DALI_GROUP_ARCPOWER_LVL:
                    // Group g on port p spans 7000p + 6400 + 20g up to 7000p + 6409 + 20g, since
                    // offsets here go up to 9.
                    returnValue += 6400;
                    break;
                case SIG_BAC_DALI_GROUP_ARC_POWERONOFF:
                    returnValue += 6400 ;
                    break;
                case SIG_BAC_DALI_GROUP_STEP_UPDOWN:
                    returnValue += 1 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_RECALL_MINLEVEL:
                    returnValue += 2 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL:
                    returnValue += 3 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_GOTO_SCENE:
                    returnValue += 1 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    returnValue += 2 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE:
                    returnValue += 3 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_SET_FADETIME:
                    returnValue += 4 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_SET_FADERATE:
                    returnValue += 5 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_SET_MINLVL:
                    returnValue += 6 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_SET_MAXLVL:
                    returnValue += 7 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME:
                    returnValue += 8 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL:
                    returnValue += 9 + 6400;
                    break;
                case SIG_BAC_DALI_GROUP_BURNINTIME_STATUS:
                    returnValue += 6400;
                    break;
                case SIG_BAC_DALI_GROUP_BURNINTIME:
                    returnValue += 4 + 6400;
                    break;
                //BDCAST
                case SIG_BAC_DALI_BDCAST_ARCPOWER_LVL:
                    // Broadcasts on port p span 7000p + 6800 to 7000p + 6809.
                    returnValue += 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF:
                    returnValue += 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_STEP_UPDOWN:
                    returnValue += 1 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL:
                    returnValue += 2 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL:
                    returnValue += 3 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_GOTO_SCENE:
                    returnValue += 1 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    returnValue += 2 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE:
                    returnValue += 3 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_SET_FADERATE:
                    returnValue += 4 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_SET_FADETIME:
                    returnValue += 5 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_SET_MINLVL:
                    returnValue += 6 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_SET_MAXLVL:
                    returnValue += 7 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_SET_POWERON_LVL:
                    returnValue += 8 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    returnValue += 9 + 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_BURNINTIME_STATUS:
                    returnValue += 6800;
                    break;
                case SIG_BAC_DALI_BDCAST_BURNINTIME:
                    returnValue += 4 + 6800;
                    break;

                default:
                    // An unknown signal index yields instance 0, not just the port or device base.
                    returnValue = 0;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the BACnet object name. Units start with "U", groups with "G" and broadcasts with
        /// "B". The ECG or group index is zero-padded to 2 digits, and broadcast names have no
        /// index.
        /// </summary>
        private string GetBACNameFromIndex(int ecgIndex, int signalSpecIndex, DALIPortType port, DALISignalType signalType)
        {
            // For ECG 5 the index becomes "05" and 12 stays "12"; PadLeft never truncates, so 123
            // stays "123".
            string beginString = "U" + JalvirixDALI.GetPortTypeString(port) + ecgIndex.ToString().PadLeft(2, '0');
            if (signalType == DALISignalType.ERROR || signalType == DALISignalType.CG)
            { beginString = "U" + JalvirixDALI.GetPortTypeString(port) + ecgIndex.ToString().PadLeft(2, '0') + "_"; }

            else if (signalType == DALISignalType.GROUP)
            { beginString = "G" + JalvirixDALI.GetPortTypeString(port) + ecgIndex.ToString().PadLeft(2, '0') + "_"; }
            else { beginString = "B" + JalvirixDALI.GetPortTypeString(port) + "_"; }

            // An unknown index returns "" without the prefix.
            switch (signalSpecIndex)
            {
                case SIG_BAC_DALI_ERR:
                    return beginString + "Ballast / Lamp Failure";
                case SIG_BAC_DALI_TRIGGER_MULTISTATUS:
                    return beginString + "Update All ECG Status";
                case SIG_BAC_DALI_STATUS:
                    return beginString + "Ballast Status";
                case SIG_BAC_DALI_ACTUAL_LVL:
                    return beginString + "Actual Level";
                case SIG_BAC_DALI_DEVICE_TYPE:
                    return beginString + "Device Type";
                case SIG_BAC_DALI_PHYSICAL_MINIMUM:
                    return beginString + "Physical Minimum Level";
                case SIG_BAC_DALI_MIN_LVL:
                    return beginString + "Min Level";
                case SIG_BAC_DALI_MAX_LVL:
                    return beginString + "Max Level";
                case SIG_BAC_DALI_POWERON_LVL:
                    return beginString + "Power On Level";
                case SIG_BAC_DALI_SYSFAILURE_LVL:
                    return beginString + "System Failure Level";
                case SIG_BAC_DALI_FADETIME:
                    return beginString + "Fade Time";
                case SIG_BAC_DALI_FADERATE:
                    return beginString + "Fade Rate";
                case SIG_BAC_DALI_ARC_POWERLVL:
                    return beginString + "Arc Power Level";
                case SIG_BAC_DALI_ARC_POWERONOFF:
                    return beginString + "Arc Power Off / On";
                case SIG_BAC_DALI_STEP_UPDOWN:
                    return beginString + "Step Down / Up";
                case SIG_BAC_DALI_RECALL_MINLEVEL:
                    return beginString + "Recall Min Level";
                case SIG_BAC_DALI_RECALL_MAXLEVEL:
                    return beginString + "Recall Max Level";
                case SIG_BAC_DALI_GOTO_SCENE:
                    return beginString + "Go to Scene";
                case SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE:
                    return beginString + "Store Current Lvl as Scene";
                case SIG_BAC_DALI_CLEARREMOVE_SCENE:
                    return beginString + "Clear/Remove Scene";
                case SIG_BAC_DALI_SET_FADETIME:
                    return beginString + "Set Fade Time";
                case SIG_BAC_DALI_SET_FADERATE:
                    return beginString + "Set Fade Rate";
                case SIG_BAC_DALI_SET_MINLVL:
                    return beginString + "Set Min Level";
                case SIG_BAC_DALI_SET_MAXLVL:
                    return beginString + "Set Max Level";
                case SIG_BAC_DALI_SET_POWERON_LVL:
                    return beginString + "Set Power-on Level";
                case SIG_BAC_DALI_SET_SYSFAILURE_LVL:
                    return beginString + "Set System-failure Level";
                case SIG_BAC_DALI_BURNINTIME_PERIOD:
                    return beginString + "Burn-in time period";
                case SIG_BAC_DALI_EMG_FAIL_STATUS:
                    return beginString + "Failure Status";
                case SIG_BAC_DALI_EMG_MODE:
                    return beginString + "Emergency Mode";
                case SIG_BAC_DALI_EMG_STATUS:
                    return beginString + "Emergency Status";
                case SIG_BAC_DALI_EMG_BATTCHARGE:
                    return beginString + "Emergency Battery Charge";
                case SIG_BAC_DALI_EMG_FUNCTEST_TIMING:
                    return beginString + "Next Function Test";
                case SIG_BAC_DALI_EMG_DURTEST_TIMING:
                    return beginString + "Next Duration Test";
                case SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL:
                    return beginString + "Function Test Interval";
                case SIG_BAC_DALI_EMG_DURTEST_INTERVAL:
                    return beginString + "Duration Test Interval";
                case SIG_BAC_DALI_EMG_TESTEXEC_TOUT:
                    return beginString + "Test Execution Timeout";
                case SIG_BAC_DALI_EMG_PROLONGTIME:
                    return beginString + "Prolong Time";
                case SIG_BAC_DALI_EMG_DURATIONTEST_RES:
                    return beginString + "Duration Test Result";
                case SIG_BAC_DALI_EMG_OPERATIONTIME:
                    return beginString + "Lamp Total Operation Time";
                case SIG_BAC_DALI_EMG_EMERGENCY_LEVEL:
                    return beginString + "Emergency Level";
                case SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL:
                    return beginString + "Emergency Min Level";
                case SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return beginString + "Emergency Max Level";
                case SIG_BAC_DALI_EMG_RATED_DURATION:
                    return beginString + "Rated Duration";
                case SIG_BAC_DALI_EMG_FEATURES:
                    return beginString + "Features";
                case SIG_BAC_DALI_EMG_EMERGENCY_TIME:
                    return beginString + "Lamp Emergency Time";
                case SIG_BAC_DALI_EMG_REST:
                    return beginString + "Rest";
                case SIG_BAC_DALI_EMG_INHIBIT:
                    return beginString + "Inhibit";
                case SIG_BAC_DALI_EMG_RESET_INHIBIT:
                    return beginString + "Re-Light/Reset Inhibit";
                case SIG_BAC_DALI_EMG_START_FUNC_TEST:
                    return beginString + "Start Function Test";
                case SIG_BAC_DALI_EMG_START_DURATION_TEST:
                    return beginString + "Start Duration Test";
                case SIG_BAC_DALI_EMG_STOP_TEST:
                    return beginString + "Stop Test";
                case SIG_BAC_DALI_EMG_RESET_FUNC_TEST:
                    return beginString + "Reset Function T. Done Fl.";
                case SIG_BAC_DALI_EMG_RESET_DURATION_TEST:
                    return beginString + "Reset Duration T. Done Fl.";
                case SIG_BAC_DALI_EMG_RESET_LAMPTIME:
                    return beginString + "Reset Lamp Time";
                case SIG_BAC_DALI_EMG_STORE_TEST_TOUT:
                    return beginString + "Store T. Execution Timeout";
                case SIG_BAC_DALI_EMG_STORE_PROLONGTIME:
                    return beginString + "Store Prolong Time";
                case SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return beginString + "Store Function T. Interval";
                case SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return beginString + "Store Duration T. Interval";
                case SIG_BAC_DALI_EMG_STORE_EMG_LEVEL:
                    return beginString + "Store Emergency Level";
                case SIG_BAC_DALI_LED_FAIL_STATUS:
                    return beginString + "Failure Status";
                case SIG_BAC_DALI_LED_GEARTYPE:
                    return beginString + "Gear Type";
                case SIG_BAC_DALI_LED_DIMCURVE:
                    return beginString + "Dimming Curve";
                case SIG_BAC_DALI_LED_ALLOWED_OPMODES:
                    return beginString + "Possible Operating Modes";
                case SIG_BAC_DALI_LED_FEATURES:
                    return beginString + "Features";
                case SIG_BAC_DALI_LED_REFRUNNING:
                    return beginString + "Reference Running";
                case SIG_BAC_DALI_LED_CURPROTECTOR:
                    return beginString + "Current Protector";
                case SIG_BAC_DALI_LED_OPMODE:
                    return beginString + "Operating Mode";
                case SIG_BAC_DALI_LED_FAST_FADETIME:
                    return beginString + "Fast Fade Time";
                case SIG_BAC_DALI_LED_MINFAST_FADETIME:
                    return beginString + "Min Fast Fade Time";
                case SIG_BAC_DALI_LED_REF_SYSPOWER:
                    return beginString + "Reference System Power";
                case SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return beginString + "Enable/Disable Curr. Prot.";
                case SIG_BAC_DALI_LED_SELECT_DIMCURVE:
                    return beginString + "Select Dimming Curve";
                case SIG_BAC_DALI_LED_STORE_FASTFADETIME:
                    return beginString + "Store Fast Fade Time";


                //GROUPS
                case SIG_BAC_DALI_GROUP_ARCPOWER_LVL:
                    return beginString + "Arc Power Level";
                case SIG_BAC_DALI_GROUP_ARC_POWERONOFF:
                    return beginString + "Arc Power Off / On";
                case SIG_BAC_DALI_GROUP_STEP_UPDOWN:
                    return beginString + "Step Down / Up";
                case SIG_BAC_DALI_GROUP_RECALL_MINLEVEL:
                    return beginString + "Recall Min Level";
                case SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL:
                    return beginString + "Recall Max Level";
                case SIG_BAC_DALI_GROUP_GOTO_SCENE:
                    return beginString + "Go to Scene";
                case SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return beginString + "Store Current Lvl as Scene";
                case SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE:
                    return beginString + "Clear/Remove Scene";
                case SIG_BAC_DALI_GROUP_SET_FADETIME:
                    return beginString + "Set Fade Time";
                case SIG_BAC_DALI_GROUP_SET_FADERATE:
                    return beginString + "Set Fade Rate";
                case SIG_BAC_DALI_GROUP_SET_MINLVL:
                    return beginString + "Set Min Level";
                case SIG_BAC_DALI_GROUP_SET_MAXLVL:
                    return beginString + "Set Max Level";
                case SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME:
                    return beginString + "Set Power-on Level";
                case SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return beginString + "Set System-failure Level";
                case SIG_BAC_DALI_GROUP_BURNINTIME_STATUS:
                    return beginString + "Burn-in time Status";
                case SIG_BAC_DALI_GROUP_BURNINTIME:
                    return beginString + "Burn-in time";
                // BDCAST
                case SIG_BAC_DALI_BDCAST_ARCPOWER_LVL:
                    return beginString + "Arc Power Level";
                case SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF:
                    return beginString + "Arc Power Off / On";
                case SIG_BAC_DALI_BDCAST_STEP_UPDOWN:
                    return beginString + "Step Up / Down";
                case SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL:
                    return beginString + "Recall Min Level";
                case SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL:
                    return beginString + "Recall Max Level";
                case SIG_BAC_DALI_BDCAST_GOTO_SCENE:
                    return beginString + "Go to Scene";
                case SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return beginString + "Store Current Level as Scene";
                case SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return beginString + "Clear/Remove Scene";
                case SIG_BAC_DALI_BDCAST_SET_FADERATE:
                    return beginString + "Set Fade Time";
                case SIG_BAC_DALI_BDCAST_SET_FADETIME:
                    return beginString + "Set Fade Rate";
                case SIG_BAC_DALI_BDCAST_SET_MINLVL:
                    return beginString + "Set Min Level";
                case SIG_BAC_DALI_BDCAST_SET_MAXLVL:
                    return beginString + "Set Max Level";
                case SIG_BAC_DALI_BDCAST_SET_POWERON_LVL:
                    return beginString + "Set Power-on Level";
                case SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return beginString + "Set System-failure Level";
                case SIG_BAC_DALI_BDCAST_BURNINTIME_STATUS:
                    return beginString + "Burn-in time Status";
                case SIG_BAC_DALI_BDCAST_BURNINTIME:
                    return beginString + "Burn-in time";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Creates the 14 paired BACnet/DALI objects for one group. Groups have no ECG index (-1)
        /// and use the group index for naming and instances.
        /// </summary>
        private void CreateSignalsWithParamsGroup(int portIndex, DaliGroup group, int configID)
        {
            #region BACNETOBJECTS
            int idxBnO;
            if (configID == -1)
            {
                idxBnO = mInternal._bacObjects.Count;
            }
            else
            {
                idxBnO = configID;
            }

            // Groups pass group.index where ECGs pass their idx, and the name and instance code
            // read it as the group number when the type is GROUP. All 14 objects are active,
            // non-virtual and non-general.
            DALISignalType sT = DALISignalType.GROUP;
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_ARCPOWER_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_ARC_POWERONOFF, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 2, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_STEP_UPDOWN, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 3, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_RECALL_MINLEVEL, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 4, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 5, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_GOTO_SCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_FADETIME, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_FADERATE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_MINLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_MAXLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            CreateDALIBacNetObject(group.index, SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, false, false);
            #endregion BACNETOBJECTS
            #region DALIOBJECTS
            int idxDlObj;
            if (configID == -1)
            {
                idxDlObj = mExternal._dlObjects.Count;
            }
            else
            {
                idxDlObj = configID;
            }


            // The third argument is -1 and the fourth is group.index, the reverse of ECG blocks,
            // which pass the ECG idx third and -1 fourth.
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 128, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 129, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 130, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 131, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 132, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 133, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 134, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 135, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 136, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 137, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 138, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 139, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 140, DALISignalType.GROUP, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, group.index, -1, false, true, false, 141, DALISignalType.GROUP, DALIReadType.NONE);
  
            #endregion DALIOBJECTS
        }

        /// <summary>
        /// Creates the 14 paired objects for one port's broadcast. These BACnet objects are both
        /// virtual and general, which colours them differently in the grid.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int portIndex, int configID)
        {
            #region BACNETOBJECTS
            int idxBnO;
            if (configID == -1)
            {
                idxBnO = mInternal._bacObjects.Count;
            }
            else
            {
                idxBnO = configID;
            }

            DALISignalType sT = DALISignalType.BDCAST;
            // -1 is passed as the ECG or group index; for BDCAST the name and instance code do not
            // use it.
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_ARCPOWER_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 2, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_STEP_UPDOWN, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 3, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 4, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL, portIndex, idxBnO++, sT, BACNetType.BO, true, -1, 5, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_GOTO_SCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_FADERATE, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_FADETIME, portIndex, idxBnO++, sT, BACNetType.AO, true, 95, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_MINLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_MAXLVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_POWERON_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, true, true);
            CreateDALIBacNetObject(-1, SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL, portIndex, idxBnO++, sT, BACNetType.AO, true, 98, 255, true, true);
            #endregion BACNETOBJECTS
            #region DALIOBJECTS
            int idxDlObj;
            if (configID == -1)
            {
                idxDlObj = mExternal._dlObjects.Count;
            }
            else
            {
                idxDlObj = configID;
            }

            // Broadcast DALI objects have -1 in both index positions, so deletion has to match
            // them by type and port.
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 128, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 129, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 130, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 131, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 132, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 133, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 134, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 135, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 136, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 137, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 138, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 139, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 140, DALISignalType.BDCAST, DALIReadType.NONE);
            mExternal.CreateDaliObject(idxDlObj++, portIndex, -1, -1, -1, false, true, false, 141, DALISignalType.BDCAST, DALIReadType.NONE);

            #endregion DALIOBJECTS
        }

        /// <summary>
        /// This count must match exactly the number of objects CreateSignalsWithParamsECG creates
        /// on each side (26 common, plus 32 emergency or 14 LED). IncrementIdxConfig opens a gap of
        /// this size, and a mismatch would leave gaps or duplicate configIDs.
        /// </summary>
        int GetSignalsToAddECG(int portIndex, DaliECG unit)
        {
            int signals = 0;

            signals += 26; // Common signals

            // ECG
            switch (unit.type)
            {
                case DALITypeECG.FLUORESCENT:
                    signals += 0;
                    break;
                case DALITypeECG.EMERGENCY:
                    signals += 32;
                    break;
                case DALITypeECG.LED:
                    signals += 14;
                    break;
                // OTHER adds nothing extra, the same as FLUORESCENT, which matches the creation
                // switch having no case for it.
                case DALITypeECG.OTHER:
                    break;
            }
            return signals;
        }

        /// <summary>
        /// Must match the 14 objects CreateSignalsWithParamsGroup creates per side.
        /// </summary>
        int GetSignalsToAddGroup(DaliGroup group)
        {
            return 14;
        }

        /// <summary>
        /// Must match the 14 objects CreateSignalsWithParamsBroadcast creates per side.
        /// </summary>
        int GetSignalsToAddBroadcast()
        {
            return 14;
        }

        /// <summary>
        /// An ECG block goes right after the last object of any lower port, or of a lower ECG on
        /// the same port. It returns 0 when nothing precedes it, which puts the block first.
        /// </summary>
        int CalculteIdToInsertECG(int portIndex, DaliECG ecg)
        {

            // For example, port 0 holds ECGs 0 and 2 with configIDs 0–25 and 26–51; inserting ECG
            // 1 finds ECG 0's objects, whose highest configID is 25, so the block starts at 26 and
            // ECG 2 moves up. Objects with ecgIndex -1 or with a groupIndex other than -1 do not
            // count.
            List<DaliObject> tempList = mExternal._dlObjects.Where(x =>
            x.portIndex < portIndex
            || (x.groupIndex == -1 && x.portIndex == portIndex && x.ecgIndex < ecg.idx && x.ecgIndex != -1)).ToList();
            if (tempList.Count == 0)
            {
                return 0;
            }

            // OrderByDescending followed by First gives the highest configID, and adding 1 gives
            // the slot just after it.
            return tempList.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// A group block goes after all ECG objects of its port and after lower-numbered groups of
        /// that port, so each port's groups follow its units.
        /// </summary>
        int CalculteIdToInsertGroup(int portIndex, DaliGroup group)
        {
            // For example, port 0 has ECG objects up to configID 51 and group 0 at 52–65; group 2
            // counts the ECG objects and group 0, so it starts at 66. Group 1 would also start at
            // 66 and push group 2 up.
            List<DaliObject> tempList = mExternal._dlObjects.Where(x =>
            x.portIndex < portIndex
            || (x.portIndex == portIndex && x.ecgIndex != -1)
            || (x.portIndex == portIndex && x.groupIndex < group.index && x.groupIndex != -1)).ToList();

            if (tempList.Count == 0)
            {
                return 0;
            }
            return tempList.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// A broadcast block goes after every object of this and lower ports, so it closes the
        /// port's section.
        /// </summary>
        int CalculteIdToInsertBroadcast(int portIndex)
        {
            // Counts every object of this and lower ports, including an existing broadcast block
            // of this port, which is why InitializeBroadcastSignals deletes the old block first.
            List<DaliObject> tempList = mExternal._dlObjects.Where(x =>
            x.portIndex <= portIndex).ToList();

            if (tempList.Count == 0)
            {
                return 0;
            }
            return tempList.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// With no explicit index the ECG's own idx is used. Objects are deleted from the highest
        /// configID down, because DeleteObject renumbers everything after the removed one.
        /// </summary>
        void DeleteECGSignals(int portIndex, DaliECG newECG, int index = -1)
        {
            if (index == -1) { index = newECG.idx; }
            // The matches are collected with ToList before deleting, since DeleteObject changes
            // _dlObjects during the loop; the collected configIDs stay valid because deletion runs
            // from the highest down.
            foreach (DaliObject dObj in mExternal._dlObjects.Where(x => (x.ecgIndex == index && x.portIndex == portIndex)).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(dObj.configID);
            }
        }

        void DeleteBroadcastSignals(int portIndex)
        {
            // Matches by type BDCAST, since broadcast objects have no ECG or group index.
            foreach (DaliObject dObj in mExternal._dlObjects.Where(x => (x.type == DALISignalType.BDCAST && x.portIndex == portIndex)).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(dObj.configID);
            }
        }

        void DeleteGroupSignals(int portIndex, DaliGroup group)
        {
            // Objects of other ports with the same group index are kept, because the port is
            // matched as well.
            foreach (DaliObject dObj in mExternal._dlObjects.Where(x => (x.groupIndex == group.index && x.portIndex == portIndex)).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(dObj.configID);
            }
        }

        /// <summary>
        /// Text of the allowed values for each BACnet signal, stored with the object when it is
        /// created.
        /// </summary>
        string GetAllowedValues(int signalSpecIndex)
        {
            switch (signalSpecIndex)
            {
                case SIG_BAC_DALI_ERR:
                    return "[0-OK, 1-Ballast / Lamp Failure]";
                case SIG_BAC_DALI_TRIGGER_MULTISTATUS:
                    return "[0-Update Finished, 1-Trigger Update]";
                case SIG_BAC_DALI_STATUS:
                    // Bit-field signals list each bit from b7 down to b0.
                    return "[b7-PwrCycle, b6-MissShAdd, b5-ResetSt, b4-FadeRun, b3-BallLimErr, b2-LampPwrOn, b1-LampFail, b0-BallFail]";
                case SIG_BAC_DALI_ACTUAL_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_DEVICE_TYPE:
                    return "[0-Fluorescent, 1-Emergency, 2 Discharge, 3-Halogen, 4-Incandescent, 5-Digital signal, 6-LED, 7-Switching, 8-Colour Control]";
                case SIG_BAC_DALI_PHYSICAL_MINIMUM:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_MIN_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_MAX_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_POWERON_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_FADETIME:
                    return "[0 to 15]";
                case SIG_BAC_DALI_FADERATE:
                    return "[1 to 15]";
                case SIG_BAC_DALI_ARC_POWERLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_ARC_POWERONOFF:
                    return "[0-Off; 1-100 %]";
                case SIG_BAC_DALI_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_BAC_DALI_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";
                case SIG_BAC_DALI_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";
                case SIG_BAC_DALI_GOTO_SCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_CLEARREMOVE_SCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_SET_FADETIME:
                    return "[0 to 15]";
                case SIG_BAC_DALI_SET_FADERATE:
                    return "[1 to 15]";
                case SIG_BAC_DALI_SET_MINLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_SET_MAXLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_SET_POWERON_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_BURNINTIME_PERIOD:
                    return "[1 to 254 hours]";
                case SIG_BAC_DALI_EMG_FAIL_STATUS:
                    return "[b7-FunctFail, b6-DurFail, b5-DurTestDelay, b4-FunctTestDelay, b3-EmLampFail, b2-BattFail, b1-BattDurFail, b0-CircFail]";
                case SIG_BAC_DALI_EMG_MODE:
                    return "[b7-HardSwOn, b6-HardInhibit, b5-DurTestProg, b4-FunctTestProg, b3-ExtdEmMode, b2-EmMode, b1-NormMode, b0-RestMode]";
                case SIG_BAC_DALI_EMG_STATUS:
                    return "[b7-PhysicSel, b6-Ident, b5-DurTestPend, b4-FunctTestPend, b3-BattFull, b2-DurTestDone, b1-FunctTestDone, b0-InhibitMode]";
                case SIG_BAC_DALI_EMG_BATTCHARGE:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_EMG_FUNCTEST_TIMING:
                    return "[0 to 16384 hours]";
                case SIG_BAC_DALI_EMG_DURTEST_TIMING:
                    return "[0 to 16384 hours]";
                case SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL:
                    return "[0-Disabled, 1 to 255 days]";
                case SIG_BAC_DALI_EMG_DURTEST_INTERVAL:
                    return "[0-Disabled, 1 to 97 weeks]";
                case SIG_BAC_DALI_EMG_TESTEXEC_TOUT:
                    return "[0 to 255 days]";
                case SIG_BAC_DALI_EMG_PROLONGTIME:
                    return "[0 to 127,5 minutes]";
                case SIG_BAC_DALI_EMG_DURATIONTEST_RES:
                    return "[0 to 510 minutes]";
                case SIG_BAC_DALI_EMG_OPERATIONTIME:
                    return "[0 to 1016 hours]";
                case SIG_BAC_DALI_EMG_EMERGENCY_LEVEL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_EMG_RATED_DURATION:
                    return "[0 to 510 minutes]";
                case SIG_BAC_DALI_EMG_FEATURES:
                    return "[b7-RelightRestSup, b6-PhysicSelSup, b5-HardInSup, b4-AdjsEmLvl, b3-AutoTestCap, b2-SwitchMainCG, b1-MainCG, b0-IntegralEmCG]";
                case SIG_BAC_DALI_EMG_EMERGENCY_TIME:
                    return "[0 to 254 hours]";
                case SIG_BAC_DALI_EMG_REST:
                    return "[1-Extinguish Lamp]";
                case SIG_BAC_DALI_EMG_INHIBIT:
                    return "[1-Start Inhibit mode]";
                case SIG_BAC_DALI_EMG_RESET_INHIBIT:
                    return "[1-Cancel Inhibit Mode]";
                case SIG_BAC_DALI_EMG_START_FUNC_TEST:
                    return "[1-Start Function Test]";
                case SIG_BAC_DALI_EMG_START_DURATION_TEST:
                    return "[1-Start Duration Test]";
                case SIG_BAC_DALI_EMG_STOP_TEST:
                    return "[1-Stop Function/Duration Test]";
                case SIG_BAC_DALI_EMG_RESET_FUNC_TEST:
                    return "[1-Reset Function Flag]";
                case SIG_BAC_DALI_EMG_RESET_DURATION_TEST:
                    return "[1-Reset Duration Flag]";
                case SIG_BAC_DALI_EMG_RESET_LAMPTIME:
                    return "[1-Lamp Emergency Time Reset]";
                case SIG_BAC_DALI_EMG_STORE_TEST_TOUT:
                    return "[0 to 255 days]";
                case SIG_BAC_DALI_EMG_STORE_PROLONGTIME:
                    return "[0 to 127,5 minutes]";
                case SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL:
                    return "[0-Disabled, 1 to 255 days]";
                case SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL:
                    return "[0-Disabled, 1 to 97 weeks]";
                case SIG_BAC_DALI_EMG_STORE_EMG_LEVEL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_LED_FAIL_STATUS:
                    return "[b7-RefMeasurFail, b6-ThermLightLvl, b5-ThermShut, b4-CurrProtAct, b3-LoadInc, b2-LoadDec, b1-OpenC, b0-ShortC]";
                case SIG_BAC_DALI_LED_GEARTYPE:
                    return "[b3-dcSuppPoss, b2-acSuppPoss, b1-LEDModInt, b0-LEDPowerSInt]";
                case SIG_BAC_DALI_LED_DIMCURVE:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case SIG_BAC_DALI_LED_ALLOWED_OPMODES:
                    return "[b3-HighCurrPulMod, b2-OutCurrContr, b1-AMModePoss, b0-PWMModePoss]";
                case SIG_BAC_DALI_LED_FEATURES:
                    return "[b7-PhysicSelSupp, b6-LightLvlRedReq, b5-ThermShutReq, b4-CurrProtActReq, b3-LoadIncReq, b2-LoadDecReq, b1-OpenCQ, b0-ShortCQ]";
                case SIG_BAC_DALI_LED_REFRUNNING:
                    return "[0-No, 1-Yes]";
                case SIG_BAC_DALI_LED_CURPROTECTOR:
                    return "[0-Disabled, 1-Enabled]";
                case SIG_BAC_DALI_LED_OPMODE:
                    return "[b4-NonLogDimCurveAct, b3-HighCurrPulModeAct, b2-OutCurrContr, b1-AMModeAct, b0-PWMModeAct]";
                case SIG_BAC_DALI_LED_FAST_FADETIME:
                    return "[0 to 27]";
                case SIG_BAC_DALI_LED_MINFAST_FADETIME:
                    return "[0 to 27]";
                case SIG_BAC_DALI_LED_REF_SYSPOWER:
                    return "[1-Trigger DALI Power Referencing]";
                case SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT:
                    return "[0-Disable, 1-Enable]";
                case SIG_BAC_DALI_LED_SELECT_DIMCURVE:
                    return "[0-Standard Logarithmic Dim Curve, 1-Linear Dim Curve]";
                case SIG_BAC_DALI_LED_STORE_FASTFADETIME:
                    return "[0 to 27]";

                // GROUPS
                case SIG_BAC_DALI_GROUP_ARCPOWER_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_GROUP_ARC_POWERONOFF:
                    return "[0-Off; 1-100 %]";
                case SIG_BAC_DALI_GROUP_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_BAC_DALI_GROUP_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";
                case SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";
                case SIG_BAC_DALI_GROUP_GOTO_SCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_GROUP_SET_FADETIME:
                    return "[0 to 15]";
                case SIG_BAC_DALI_GROUP_SET_FADERATE:
                    return "[1 to 15]";
                case SIG_BAC_DALI_GROUP_SET_MINLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_GROUP_SET_MAXLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_GROUP_BURNINTIME_STATUS:
                    return "[0-Stopped, 1-Running]";
                case SIG_BAC_DALI_GROUP_BURNINTIME:
                    return "[0-Stop, 1-Start]";
                //BDCAST
                case SIG_BAC_DALI_BDCAST_ARCPOWER_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF:
                    return "[0-Off; 1-100 %]";
                case SIG_BAC_DALI_BDCAST_STEP_UPDOWN:
                    return "[0-Step Down, 1-Step Up]";
                case SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL:
                    return "[1-Recall Min Level]";
                case SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL:
                    return "[1-Recall Max Level]";
                case SIG_BAC_DALI_BDCAST_GOTO_SCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_BDCAST_SET_FADERATE:
                    return "[0 to 15]";
                case SIG_BAC_DALI_BDCAST_SET_FADETIME:
                    return "[1 to 15]";
                case SIG_BAC_DALI_BDCAST_SET_MINLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_BDCAST_SET_MAXLVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_BDCAST_SET_POWERON_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL:
                    return "[0 to 100 %]";
                case SIG_BAC_DALI_BDCAST_BURNINTIME_STATUS:
                    return "[0-Stopped, 1-Running]";
                case SIG_BAC_DALI_BDCAST_BURNINTIME:
                    return "[0-Stop, 1-Start]";
                default:
                    return "";
            }
        }

        /// <summary>
        /// External signland tooltip
        /// </summary>
        /// <param name="objIndex"></param>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // The tooltip depends only on the DALI signal index and type.
            DaliObject tempObj = mExternal._dlObjects[objIndex];
            // The row's DALI object, not its BACnet pair, supplies the tooltip.
            return JalvirixDALI.GetSignalAllowedValues(tempObj.signalIndex, tempObj.type);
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
        /// Rebuilds every signal from the port definitions, then copies the user settings back.
        /// Conversions and state texts are reset to their defaults first.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Conversions and state texts are reset before rebuilding, since the new objects refer
            // to them by fixed index.
            InitializeConversions();
            InitializeStateTexts();
            // The user lists are copied before clearing, so RestoreUserConfig can still read the
            // old settings.
            List<BACNetSrvObject> _userBACObjects = mInternal._bacObjects.ToList();
            List<DaliObject> _userDALIObjects = mExternal._dlObjects.ToList();
            mInternal._bacObjects.Clear();
            mExternal._dlObjects.Clear();

            for (int i=0;i<mExternal._portsCount; i++)
            {
                // The port's index field is passed as portIndex, and InitializeSinglePort uses it
                // as a position in _portsList, so the two must agree.
                InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(new object[2] { mExternal._portsList[i].index, true }));

            }

            // Broadcasts are added after all ports are initialised, so each goes after its port's
            // ECG and group blocks.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }


            RestoreUserConfig(_userBACObjects, _userDALIObjects);
        }

        /// <summary>
        /// Old and new objects are matched by ECG, group, port, signal index and type, so settings
        /// follow a signal even if its position changed. The old BACnet and DALI lists are used as
        /// parallel lists, index for index.
        /// </summary>
        void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<DaliObject> _userDALIObjects)
        {
            // Old objects with no match in the rebuilt list are dropped with their settings;
            // matched ones keep the new type, instance, configID and allowed values and take back
            // only the fields copied below.
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                // The loop runs over the BACnet count and reads the DALI list at the same i, so
                // both old lists must be the same length.
                int idx = mExternal._dlObjects.FindIndex(x =>
                x.ecgIndex == _userDALIObjects[i].ecgIndex && x.groupIndex == _userDALIObjects[i].groupIndex && x.portIndex == _userDALIObjects[i].portIndex
                 && x.signalIndex == _userDALIObjects[i].signalIndex && x.type == _userDALIObjects[i].type);
                if (idx != -1)
                {
                    // The new BACnet object at the DALI match's position is its pair, because both
                    // lists share configIDs.
                    BACNetSrvObject configObject = mInternal._bacObjects[idx];
                    configObject.active = _userBACObjects[i].active;
                    configObject.name = _userBACObjects[i].name;
                    configObject.nc = _userBACObjects[i].nc;
                    configObject.relinquishDefault = _userBACObjects[i].relinquishDefault;
                    configObject.cov = _userBACObjects[i].cov;
                    configObject.isEvent = _userBACObjects[i].isEvent;
                    configObject.timeDelay = _userBACObjects[i].timeDelay;
                    configObject.eventEnable = _userBACObjects[i].eventEnable;
                    configObject.highLimit = _userBACObjects[i].highLimit;
                    configObject.lowLimit = _userBACObjects[i].lowLimit;
                    configObject.deadBand = _userBACObjects[i].deadBand;
                    configObject.highLimitEnabled = _userBACObjects[i].highLimitEnabled;
                    configObject.lowLimitEnabled = _userBACObjects[i].lowLimitEnabled;
                    configObject.alarmValueActive = _userBACObjects[i].alarmValueActive;
                    configObject.alarmValuesId = _userBACObjects[i].alarmValuesId;
                    configObject.faultValuesId = _userBACObjects[i].faultValuesId;
                    // The alarm and fault lists are copied so the rebuilt object does not share
                    // them with the old one.
                    configObject.alarmValues = _userBACObjects[i].alarmValues.ToList();
                    configObject.faultValues = _userBACObjects[i].faultValues.ToList();
                    configObject.feedbackValue = _userBACObjects[i].feedbackValue;

                    mInternal._bacObjects[idx] = configObject; //edl is a copy, must replace
                }
            }
        }
        void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();

            // Operation ids 0 to 4 are referenced by index from CreateDaliObject (for example, 3
            // and 4 in the emergency block), so their order must stay fixed.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 0, 2, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, 0, 0.5f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.ARITH, 0, 0.25f, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.SCALE, 0, 100, 0, 254));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.ARITH, 0, 4, 0, 0));

            // Remappings are cleared as well, and CreateConversionsTable later sets activeMappings
            // from mRemappings.
            mRemappings.Clear();
        }

        void InitializeStateTexts()
        {
            // Multistate texts are cleared and none are added back; only the binary texts are
            // recreated.
            mInternal._multiStateValues.Clear();
            mInternal._binaryStateValues.Clear();

            // The index of each state text is the stateIndex passed when objects are created (for
            // example, 2 for Arc Power Off / On), so entries must keep these positions.
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(0, "OK", "Ballast / Lamp Failure"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(1, "Update Finished", "Trigger Update"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(2, "Off", "100 %"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(3, "Step Down", "Step Up"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(4, "", "Recall Min Level"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(5, "", "Recall Max Level"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(6, "", "Extinguish Lamp"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(7, "", "Start Inhibit Mode"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(8, "", "Cancel Inhibit Mode"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(9, "", "Start Function Test"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(10, "", "Start Duration Test"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(11, "", "Stop Func/Dur Test"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(12, "", "Reset Function Flag"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(13, "", "Reset Duration Flag"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(14, "", "Lamp Emg Time Reset"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(15, "Std Log Dim Curve", "Linear Dim Curve"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(16, "No", "Yes"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(17, "Disabled", "Enabled"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(18, "", "Trigger Pwr Ref"));
        }

        /// <summary>
        /// Draws a border between rows whose ECG, group or biIndex differ, separating device
        /// blocks. A cfgID equal to the count (past the last row) returns false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._dlObjects.Count) { return false; }

                // cfgID and lastIndex are positions in _dlObjects; an out-of-range value lands in
                // the catch and gives no border.
                if (mExternal._dlObjects[cfgID].ecgIndex != mExternal._dlObjects[lastIndex].ecgIndex
                    || mExternal._dlObjects[cfgID].groupIndex != mExternal._dlObjects[lastIndex].groupIndex
                    || mExternal._dlObjects[cfgID].biIndex != mExternal._dlObjects[lastIndex].biIndex)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // These two pass a row already split by the caller straight to one side's checker,
            // without the cloning and write-back that CheckThisRow does.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// The column index picks the side, and the external checker receives it relative to its
        /// own columns. Columns beyond both sides are always accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            // For example, with 12 internal and 5 external columns, column 14 goes to the DALI
            // checker as 2, and column 20 is accepted without any check.
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {

                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            else { return true; }
        }
    }
}
