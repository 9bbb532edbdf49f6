/*
 * Builds and maintains a project that pairs a BACnet server object list with a unit-bus object
 * list for indoor and outdoor air-conditioning units. mInternal owns the BACnet objects and device
 * settings, and mExternal owns the units and the bus objects. Entry i of mInternal._bacObjects and
 * entry i of mExternal._hiObjects describe the same signal, and both carry configID i. Unit events
 * from the bus form create or delete fixed blocks of signals: five broadcast objects, eight per
 * outdoor unit and 38 per indoor unit. Creating or deleting a block shifts the configIDs of the
 * objects after it. Before export, PreXBLActions builds the enabled lists, cross-links their IDs
 * and builds the tables. The rest fills and validates the grid, applies license limits, and builds
 * and parses signal viewer lines.
 */
namespace QuameTix
{
    using MetroFramework;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using TextButton;

    /// <summary>
    /// Every list operation in this class moves, inserts or removes objects in
    /// mInternal._bacObjects and mExternal._hiObjects together. It then renumbers or re-sorts both
    /// lists so that each object's configID equals its list index. Many methods use configID
    /// directly as a list index, so code that breaks this pairing makes rows, names and exported
    /// IDs point at the wrong partner.
    /// </summary>
    internal class JalvirixProjectBACnetHS : JalvirixProject
    {
        /// <summary>
        /// The BACnet side holds the object list, the state texts, the notification classes,
        /// calendars, schedules, trend logs and device parameters. The constructor subscribes to
        /// its refresh, single-cell and save events, which are re-raised through this class's
        /// public events.
        /// </summary>
        private InternalBacNet mInternal;
        /// <summary>
        /// The bus side holds the unit list, the outdoor units and the bus object list that
        /// parallels the BACnet list. PreXBLActions uses its enabled lists, and ParseChangeOfValue
        /// and the viewer line builders read them.
        /// </summary>
        private ExternalHS mExternal;

        #region CONSTANTS

        /// <summary>
        /// Result code that CheckProject compares with CheckLicense's return value. When they are
        /// equal, the project check fails with the object-limit message and the BACnet maximum.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        /// <summary>
        /// Nothing in this class assigns this field, so it keeps its default of 0 and
        /// UpdateProjectLicense always applies its limits.
        /// </summary>
        private int licenseType;
        /// <summary>
        /// ManageBinaryValues fills this with a copy of the BACnet list just before the binary
        /// state dialog opens.
        /// </summary>
        private List<BACNetSrvObject> bacObjectsForRestore;
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        /// <summary>
        /// Communication object received in InitializeComms. LoadExternalConfigOptions passes it to
        /// the bus side, and until InitializeComms has run it is null.
        /// </summary>
        private SelroTor _mComm;
        /// <summary>
        /// Set once in the constructor from the external protocol. It selects the CompatibilityID,
        /// and the same value goes to ExternalHS and to the bus form's license setup.
        /// </summary>
        private bool _isHitachi;

        #region SIGNAL INDEXES

        //Global Signals
        private const int SIG_BAC_HI_GLOBAL_ONOFF = 0;
        /// <summary>
        /// Broadcast signal indexes 0..4. CreateSignalsWithParamsBroadcast creates the five
        /// broadcast objects in this order, and GetBACNameFromIndex, GetAllowedValues and
        /// GetBACInstanceFromHIUnit switch on these values when both unit indexes are -1.
        /// </summary>
        private const int SIG_BAC_HI_GLOBAL_MODE = 1;
        private const int SIG_BAC_HI_GLOBAL_FANSPEED = 2;
        private const int SIG_BAC_HI_GLOBAL_VANEPOS = 3;
        private const int SIG_BAC_HI_GLOBAL_SETPOINT = 4;

        //OU SIGNALS
        private const int SIG_BAC_HI_OU_AIRTEMP_S = 0;
        /// <summary>
        /// Outdoor-unit signal indexes 0..7 overlap the broadcast and indoor values. A constant
        /// only has meaning together with the unitID and OUid stored beside it, so every lookup
        /// first tests which of the two indexes is -1.
        /// </summary>
        private const int SIG_BAC_HI_OU_TOPTEMP_S = 1;
        private const int SIG_BAC_HI_OU_REALFREQ_S = 2;
        private const int SIG_BAC_HI_OU_CURRENT_S = 3;
        private const int SIG_BAC_HI_OU_VALVEOPEN_S = 4;
        private const int SIG_BAC_HI_OU_DISCHPRESS_S = 5;
        private const int SIG_BAC_HI_OU_SUCTPRESS_S = 6;
        private const int SIG_BAC_HI_OU_COMERROR = 7;

        //IU SIGNALS
        private const int SIG_BAC_HI_ONOFF_S = 0;
        /// <summary>
        /// Indoor signal indexes 0..37. Status (_S) and command (_C) entries sit next to each
        /// other, and the 38 values match the count that GetSignalsToAdd returns for one unit
        /// block.
        /// </summary>
        private const int SIG_BAC_HI_ONOFF_C = 1;
        private const int SIG_BAC_HI_MODE_S = 2;
        private const int SIG_BAC_HI_MODE_C = 3;
        private const int SIG_BAC_HI_SETPOINT_S = 4;
        private const int SIG_BAC_HI_SETPOINT_C = 5;
        private const int SIG_BAC_HI_FANSPEED_S = 6;
        private const int SIG_BAC_HI_FANSPEED_C = 7;
        private const int SIG_BAC_HI_VANEPOS_S = 8;
        private const int SIG_BAC_HI_VANEPOS_C = 9;
        private const int SIG_BAC_HI_REMOTETEMP = 10;
        private const int SIG_BAC_HI_INLETTEMP = 11;
        private const int SIG_BAC_HI_OUTLETTEMP = 12;
        private const int SIG_BAC_HI_GASPIPE = 13;
        private const int SIG_BAC_HI_LIQUIDPIPE = 14;
        private const int SIG_BAC_HI_ERRORCODE = 15;
        private const int SIG_BAC_HI_FILTERSIGN = 16;
        private const int SIG_BAC_HI_FILTERRESET = 17;
        private const int SIG_BAC_HI_COMMSTATUS = 18;
        private const int SIG_BAC_HI_ALLOW_ONOFF_RC_S = 19;
        private const int SIG_BAC_HI_ALLOW_ONOFF_RC_C = 20;
        private const int SIG_BAC_HI_ALLOW_MODE_RC_S = 21;
        private const int SIG_BAC_HI_ALLOW_MODE_RC_C = 22;
        private const int SIG_BAC_HI_ALLOW_SETPOINT_RC_S = 23;
        private const int SIG_BAC_HI_ALLOW_SETPOINT_RC_C = 24;
        private const int SIG_BAC_HI_ALLOW_FAN_RC_S = 25;
        private const int SIG_BAC_HI_ALLOW_FAN_RC_C = 26;
        private const int SIG_BAC_HI_TYPE = 27;
        private const int SIG_BAC_HI_ADDRESS = 28;
        private const int SIG_BAC_HI_SYSADDRESS = 29;
        private const int SIG_BAC_HI_DEHUM = 30;
        private const int SIG_BAC_HI_DEHUM_CORRECT_S = 31;
        private const int SIG_BAC_HI_DEHUM_CORRECT_C = 32;
        private const int SIG_BAC_HI_COMP_STOPCAUSE = 33;
        private const int SIG_BAC_HI_VALVE_OPEN = 34;
        private const int SIG_BAC_HI_OPCONDITION = 35;
        private const int SIG_BAC_HI_SW_TEMP = 36;
        private const int SIG_BAC_HI_SW_CONFIG = 37;

        #endregion

        #endregion

        /// <summary>
        /// The value comes only from the flag fixed in the constructor, so it always matches the
        /// external protocol the project was created with.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                if (_isHitachi)
                    return CompID.HI_AC_BAC;
                else
                    return CompID.HS_AC_BAC;
            }
            // Assigned values are discarded, so the compatibility ID cannot be changed from
            // outside after construction.
            set { }
        }

        /// <summary>
        /// Both sides are created here, and the BACnet side's refresh, single-cell and save events
        /// are routed to private handlers that re-raise them. Only the external protocol argument
        /// is compared, and only an exact match sets the flag that picks the compatibility ID and
        /// the bus-side variant. OEM code 0 is added to the inherited list.
        /// </summary>
        public JalvirixProjectBACnetHS(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            this.mInternal = new InternalBacNet();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            this.bacObjectsForRestore = new List<BACNetSrvObject>();
            _isHitachi = _external == EXTERNAL_PROTOCOLS.HITACHI;
            mExternal = new ExternalHS(_isHitachi);
            oemCodes.Add(0);
        }
        /// <summary>
        /// These events are invoked directly, without a null check, so each one needs a subscriber
        /// before any code that raises it runs, including the forwarding handlers below.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        #region PARSE PROTOCOLS

        /// <summary>
        /// Each side parses only its own XML node. The index pairing between the two lists
        /// therefore depends on both nodes listing their objects in the same order.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            this.mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            this.mExternal.ParseProtocol(node);
        }

        #endregion

        #region RETRIEVE XMLNODES

        /// <summary>
        /// The ref parameter is passed on as a plain value, and the element the side returns is
        /// what the caller receives.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }

        #endregion

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }
        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// This rebuilds the enabled lists from the active objects. _bacObjects and _hiObjects are
        /// parallel: index j in one belongs with index j in the other.
        /// </summary>
        public override void PreXBLActions()
        {
            // The enabled BACnet list and the error list are replaced by empty lists on every
            // call, so repeated exports rebuild them from scratch instead of adding to them.
            this.mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            this.mInternal._errorSignals = new List<BACNetSrvObject>();
            
            //mExternal
            mExternal._enabledUnitList = new List<HSUnit>();
            mExternal._enabledOUUnits = new List<HS_OUUnit>();
            mExternal._enabledHIObjects = new List<HSObject>();

            // Only active objects are exported. An inactive row is skipped on both sides at once,
            // so position k in the enabled BACnet list and position k in _enabledHIObjects stay
            // partners until the sort below.
            for (int j = 0; j < this.mInternal._bacObjects.Count; j++)
            {
                if (this.mInternal._bacObjects[j].active == true)
                {
                    BACNetSrvObject bacObject = this.mInternal._bacObjects[j];
                    // The provisional externalID is the object's position in _enabledHIObjects. It
                    // is needed below, after the list is sorted by objectID, to find the matching
                    // bus object again.
                    bacObject.externalID = (short)this.mInternal._enabledBacObjects.Count;
                    // With automatic naming, the exported name is regenerated from the paired bus
                    // object at this point instead of being taken from the stored name.
                    if (this.mInternal.autoBacName)
                    {
                        bacObject.name = GetBACNameFromIndex(mExternal._hiObjects[j].unitID, mExternal._hiObjects[j].signalSpecIndex, mExternal._hiObjects[j].OUid);
                    }
                    this.mInternal._enabledBacObjects.Add(bacObject);
                    mExternal._enabledHIObjects.Add(mExternal._hiObjects[j]);
                }
            }

            //Order the list by BACnet ObjectID
            this.mInternal._enabledBacObjects = this.mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            // The aux ID table is built from the sorted enabled list. The next loop reads each
            // row's externalID, which at this point is still the provisional position assigned in
            // the first loop.
            this.mInternal.FillBacOnbjectAuxTable();

            // Each bus object is given the row of its BACnet object in the auxiliary ID table, so
            // the two sides point at each other.
            for (int j = 0; j < this.mInternal._bacObjectIdTable.Count; j++)
            {
                int externalID = this.mInternal._bacObjectIdTable[j].externalID;
                // Rows whose externalID is -1 have no bus partner and are left as they are.
                if (externalID != -1)
                {
                    // The element is read, changed and written back, because struct elements are
                    // copied when read and a change to the copy alone would not reach the list.
                    HSObject aux = mExternal._enabledHIObjects[externalID];
                    aux.externalID = (short)j;
                    mExternal._enabledHIObjects[externalID] = aux;
                }
            }

            mExternal.MountUnitsArray();
            // Conversion IDs are assigned once both enabled lists are final, and before the loop
            // below overwrites externalID with packed values.
            CreateConversionsTable();
            // This runs after MountUnitsArray because the relative IU and OU indexes are computed
            // against the enabled unit lists that call builds.
            for (int j = 0; j < this.mInternal._enabledBacObjects.Count; j++)
            {
                BACNetSrvObject bacObject = this.mInternal._enabledBacObjects[j];
                // bacObject.externalID still holds the provisional position here, so it indexes
                // _enabledHIObjects directly. Once this loop writes the packed value, that meaning
                // is gone, so any lookup that needs the position has to come before this point.
                HSObject extObject = mExternal._enabledHIObjects[bacObject.externalID];

                int iuIndex= -1;
                int ouIndex= -1;

                // An indoor object gets only an indoor-relative index, and an outdoor object only
                // an outdoor-relative index. A broadcast object keeps both at -1, and
                // ConstructHSExternalID receives them in that state.
                if (extObject.unitID != -1)
                {
                    iuIndex = JalvirixHS.GetRelativeIUIndex(extObject, mExternal._enabledUnitList);
                }
                else if (extObject.OUid != -1)
                {
                    ouIndex = JalvirixHS.GetRelativeOUIndex(extObject, mExternal._enabledOUUnits);
                }

                // externalID is replaced by the packed bus identifier built from the unit-relative
                // indexes.
                bacObject.externalID = JalvirixHS.ConstructHSExternalID(extObject, iuIndex, ouIndex);
                mInternal._enabledBacObjects[j] = bacObject;
            }

            // Find on a struct list returns a default element when nothing matches, so without an
            // enabled broadcast object with signalSpecIndex 7 this reads that default's
            // externalID.
            mExternal.idxAddressingErr = mExternal._enabledHIObjects.Find(x => x.unitID == -1 && x.signalSpecIndex == 7 && x.OUid == -1).externalID;

            // The generator is reset so notification-class process IDs are numbered from zero on
            // every export.
            this.mInternal.ncProcIdGenerator = 0;

            // The alarm, fault and state tables are built last, from the enabled list in its final
            // objectID order with packed externalIDs and conversion IDs already set.
            this.mInternal.CreateAlarmFaultTables();
            this.mInternal.CreateStatesTable();

        }

        /// <summary>
        /// Each enabled object gets the ID of its entry in the conversion list. Objects with no
        /// filters and no operations get 255.
        /// </summary>
        private void CreateConversionsTable()
        {
            // activeConversions is recreated on each call, and both loops append to this one list,
            // with the BACnet objects first and the bus objects after them. An object's
            // conversionID is whatever CreateConversionList returns for its filters and operations
            // within this shared list.
            activeConversions = new List<Conversion>();
            // activeMappings is assigned the same list object as mRemappings, not a copy, so later
            // changes to either one are seen through both.
            activeMappings = mRemappings;
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 255 marks an object with no conversion, and the value is stored unchanged by the
                // short cast below.
                int conversionID = 255;

                if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs,
                        mInternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                // The object is copied out, given its conversionID and stored back at the same
                // index, so its position in the sorted list does not change.
                BACNetSrvObject binObj = mInternal._enabledBacObjects[i];
                binObj.conversionID = (short)conversionID;
                mInternal._enabledBacObjects[i] = binObj;

            }

            // This loop reads _enabledHIObjects as PreXBLActions built it, so this method has to
            // run after those lists exist.
            for (int i = 0; i < mExternal._enabledHIObjects.Count; i++)
            {
                int conversionID = 255;

                if (mExternal._enabledHIObjects[i].filterIDs.Count > 0 || mExternal._enabledHIObjects[i].operationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledHIObjects[i].filterIDs,
                        mExternal._enabledHIObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                HSObject hiObj = mExternal._enabledHIObjects[i];
                hiObj.conversionID = (short)conversionID;
                mExternal._enabledHIObjects[i] = hiObj;
            }
        }




        //Funciones que se ejcutan tras leer archivo XBL
        public override void PostXBLActions()
        {
            // After loading from XBL, the list is put back in configID order, because rows are
            // addressed by list index elsewhere.
            this.mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Only the third element of XBLInfo is read, cast to XBLNode and passed to the BACnet
        /// side. A list with fewer than three elements, an element of another type, or a failure
        /// inside the update is logged and makes the method return false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a device license string to unit and object limits for both sides. For example, "64"
        /// sets mExternal.maxUnits to 64 and both maxObjects fields to 3000, while "16" gives 16
        /// units and 1500 objects. A value such as "32" falls to the default and clears all three
        /// limits to -1.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // A license value that is not numeric throws here. The limits are applied only while
            // licenseType is 0.
            int herLicense = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (herLicense)
                {
                    case 16:
                        mExternal.maxUnits = 16;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    case 64:
                        mExternal.maxUnits = 64;
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        // Any other license size sets the limits to -1.
                        mExternal.maxUnits = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// selectedIndex is read as a unit count: 4, 8, 32 or 64. Any other value clears the limits
        /// and falls back to the device license when one is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                // Manual selection also offers 4 and 8 units, which UpdateProjectLicense does not
                // handle. Its 32-unit entry gets the same 1500-object limit that
                // UpdateProjectLicense gives a 16-unit license.
                case 4:
                    mExternal.maxUnits = 4;
                    mInternal.maxObjects = 250;
                    mExternal.maxObjects = 250;
                    break;
                case 8:
                    mExternal.maxUnits = 8;
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 32:
                    mExternal.maxUnits = 32;
                    mInternal.maxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;
                case 64:
                    mExternal.maxUnits = 64;
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                // When a device license string is given, UpdateProjectLicense runs next and
                // overwrites the -1 limits just set. When it is null, the limits stay at -1.
                default:
                    mExternal.maxUnits = -1;
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }


        /// <summary>
        /// Counts active entries in the full BACnet list, including virtual and general rows, not
        /// in the enabled list. It therefore works before any export has built the enabled list.
        /// </summary>
        public override int GetActiveSignals()
        {
            int nactiveSignals = 0;
            foreach (var sig in mInternal._bacObjects)
            {
                if (sig.active)
                    nactiveSignals++;
            }
            return nactiveSignals;
        }

        /// <summary>
        /// Returns the BACnet-side object limit, which is -1 after a license value that matched no
        /// case.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// The license string is ignored, and the comment is always "-" for this protocol.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            return "-";
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Forwards a BACnet-side refresh request, replacing the original sender with an empty
        /// string.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The inner event's sender is the CellModification that describes the changed cell, and it
        /// becomes the sender of UpdateThisSignalGridView. A sender of any other type throws
        /// InvalidCastException here.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification mod = (CellModification)sender;
            UpdateThisSignalGridView(mod, e);
        }

        /// <summary>
        /// Forwards a BACnet-side save request with an empty string as sender.
        /// </summary>
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Sets which cells of a combined grid row can be edited and returns the same row object.
        /// BACnet columns come first, and bus columns follow at an offset of
        /// mInternal.columnsCount. rowId, indexChanged and rowIndex do not affect the result.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int rowId = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            if (mInternal.autoBacName)
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            else
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;

            // Unlike the name cell, these cells and the four bus cells below are set read-only on
            // every call, whatever the row contains.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;

            //HS
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;
            return dataGridViewRow;
        }
        #endregion

        /// <summary>
        /// Builds one row per BACnet object, indexes 0 to objectsCount - 1. Each row holds the
        /// BACnet cells followed by the bus cells of the paired object at the same index. Any
        /// exception shows a message and returns an empty list, never a partial one.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            try
            {

                for (int i = 0; i < this.mInternal.objectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // With automatic naming, the displayed name is generated from the bus object
                    // at the same index, so the grid shows the generated name instead of the
                    // stored one.
                    if (this.mInternal.autoBacName)
                        mInternal.PopulateRow(ref row, i, _externalType, false, false, true, GetBACNameFromIndex(mExternal._hiObjects[i].unitID, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid));
                    else
                        mInternal.PopulateRow(ref row, i, _externalType, false, false, true);
                    mExternal.PopulateRow(ref row, i);

                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref row, i);
                    }

                    CheckThisRowSpecific(row, -1);

                    Color cellColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);

                    // Back color priority per cell: general rows first, then virtual rows, then
                    // the default color when cell 1 converts to true. Cells in other rows keep
                    // their style's back color. Every cell gets the fore color from
                    // GetRowForeColor.
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (mInternal._bacObjects[i].isGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._bacObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = foreColor;
                    }

                    rows.Add(row);
                }
                return rows;
            }
            catch (Exception ex)
            {
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_errorDataGrid + ex.Message,
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rows.Clear();
                return rows;
            }
        }

        /// <summary>
        /// Adds a text-button cell that reads "Enabled" when either side of object i has filters or
        /// operations, or when the BACnet object has a map index, and "-" otherwise. A click opens
        /// the conversion dialog for the clicked row.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell enableMapCell = new DataGridViewTextButtonCell();
            //Asignamos el Handler al clic
            enableMapCell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (object o, TextButtonEventArgs e) =>
                {
                    DataGridViewCell Cell = ((DataGridView)(o as Control).Parent.Parent).SelectedCells[0];
                    // The handler recomputes i from the selected cell's 1-based row ID and
                    // overwrites the captured variable. The dialog therefore edits the row that
                    // was clicked, even if the grid order changed after the cell was built.
                    i = Convert.ToInt32(Cell.OwningRow.Cells[0].Value) - 1;

                    ConversionObject iuConv = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject hiConv = JalvirixConversion.GetConversionObject(mExternal._hiObjects[i]);
                    using (frmSelectConversion frm = new frmSelectConversion(mFilters, mOperations, iuConv, hiConv, INTERNAL_PROTOCOLS.BACNET, EXTERNAL_PROTOCOLS.HISENSE))
                    {
                        frm.ShowDialog();
                        if (frm.saveResults)
                        {
                            // Both sides are replaced only when the dialog reports a save. The
                            // label is then recomputed with the same priority as when the cell is
                            // built, except that a map index counts only for multistate objects.
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], frm.InternalObject, frm.MAPIndex);
                            mExternal._hiObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._hiObjects[i], frm.ExternalObject);
                            if (frm.InternalObject.filterIDs.Count != 0 || frm.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (frm.ExternalObject.filterIDs.Count != 0 || frm.ExternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (frm.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i]))
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }

                    // The click is marked handled whether or not the dialog was saved.
                    e.Handled = true;
                }
            };

            // The initial label checks BACnet filters and operations first, then bus filters and
            // operations, then the map index, so any one of them is enough to show "Enabled".
            if (mInternal._bacObjects[i].filterIDs.Count != 0 || mInternal._bacObjects[i].operationIDs.Count != 0)
            {
                enableMapCell.Value = "Enabled";
            }
            else if (mExternal._hiObjects[i].filterIDs.Count != 0 || mExternal._hiObjects[i].operationIDs.Count != 0)
            {
                enableMapCell.Value = "Enabled";
            }
            else if (mInternal._bacObjects[i].mapIndex != -1)
            {
                enableMapCell.Value = "Enabled";
            }
            else
            {
                enableMapCell.Value = "-";
            }

            row.Cells.Add(enableMapCell);
            // Virtual rows still get the cell, but it is marked read-only.
            if (mInternal._bacObjects[i].isVirtual)
            {
                enableMapCell.ReadOnly = true;
            }
        }
        /// <summary>
        /// The first columnsInternal cells go to the BACnet side and the next columnsExternal cells
        /// go to the bus side. The first cell holds the 1-based row ID.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow internalRow = new DataGridViewRow();
            // The grid's first cell holds a 1-based ID, so subtracting one gives the list index
            // that both SaveThisRow calls use.
            int rowId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < columnsInternal; i++)
            {
                // A cell that already belongs to oldDataRow cannot be added to a second row. A
                // clone is added instead, with the value assigned to it from the original.
                DataGridViewCell miceldaNueva = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                miceldaNueva.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(miceldaNueva);
            }
            this.mInternal.SaveThisRow(internalRow, rowId);


            internalRow = new DataGridViewRow();

            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell miceldaNueva = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                miceldaNueva.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(miceldaNueva);
            }
            this.mExternal.SaveThisRow(internalRow, rowId);
        }

        /// <summary>
        /// Removing from both lists at the same index keeps them parallel. Afterwards, configID and
        /// externalID are renumbered to match list positions again.
        /// </summary>
        public override void DeleteObject(int index)
        {
            //Delete Entry in mInternal and mExternal from index
            //Redo the configID and extID references
            mInternal._bacObjects.RemoveAt(index);
            // index must be valid on both sides. The two lists are expected to have the same
            // length, so an index valid on one side is also valid on the other.
            mExternal._hiObjects.RemoveAt(index);

            // objectsCount is kept equal to the list counts, because PopulateSignalsGridView loops
            // up to mInternal.objectsCount and indexes both lists with it.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            // Callers that delete several objects go in descending configID order, because this
            // renumbering shifts every later object down by one.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject auxObj = mInternal._bacObjects[i];
                auxObj.configID = (short)i;
                // Before an export, externalID equals the list position on both sides.
                // PreXBLActions later writes packed values, but only into its enabled list.
                auxObj.externalID= (short)i;
                mInternal._bacObjects[i] = auxObj;
            }

            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                HSObject auxObj = mExternal._hiObjects[i];
                auxObj.configID = (short)i;
                auxObj.externalID = (short)i;
                mExternal._hiObjects[i] = auxObj;
            }
        }

        /// <summary>
        /// Fixed objects cannot be removed, and every other row can.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._bacObjects[index].isFixed)
                return false;
            else
                return true;
        }

        /// <summary>
        /// The virtual and general flags are read from the BACnet side, so for these checks row
        /// index and BACnet list index must be the same.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].isVirtual)
                return true;
            else
                return false;
        }
        public override bool IsGeneralRow(int index)
        {
            if (mInternal._bacObjects[index].isGeneral)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A row whose bus object belongs to a device that ExternalHS reports as not enabled is
        /// drawn in the disabled fore color. Every other row is drawn in black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._hiObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            else
                return Color.Black;
        }

        /// <summary>
        /// The move swaps the neighbours in both lists and keeps each object's configID and
        /// externalID equal to its new list position. index must have a neighbour in the direction
        /// of the move.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            BACNetSrvObject objectA = mInternal._bacObjects[index];
            HSObject extA= mExternal._hiObjects[index];
            BACNetSrvObject objectB;
            HSObject extB;

            // Example of moving down from index 3: A's configID becomes 4 and B's becomes 3, then
            // B is stored at index 3 and A at index 4 on both sides. The arithmetic assumes both
            // objects' configIDs equaled their indexes before the call.
            if (moveDown)
            {
                objectB = mInternal._bacObjects[index + 1];
                objectA.configID = (short)(objectA.configID + 1);
                objectA.externalID = objectA.configID;
                objectB.configID = (short)(objectB.configID - 1);
                objectB.externalID = objectB.configID;

                extB= mExternal._hiObjects[index + 1];
                extA.configID = (short)(extA.configID + 1);
                extA.externalID = (short)extA.configID;
                extB.configID = (short)(extB.configID - 1);
                extB.externalID = (short)extB.configID;

                mInternal._bacObjects[index] = objectB;
                mInternal._bacObjects[index + 1] = objectA;
                mExternal._hiObjects[index] = extB;
                mExternal._hiObjects[index + 1] = extA;
            }
            else
            {
                // Moving up mirrors the downward case: the object at index 3 goes to index 2 with
                // configID 2, and its former neighbour goes to index 3 with configID 3.
                objectB = mInternal._bacObjects[index - 1];
                objectA.configID = (short)(objectA.configID - 1);
                objectA.externalID = objectA.configID;
                objectB.configID = (short)(objectB.configID + 1);
                objectB.externalID = objectB.configID;

                extB = mExternal._hiObjects[index - 1];
                extA.configID = (short)(extA.configID - 1);
                extA.externalID = (short)extA.configID;
                extB.configID = (short)(extB.configID + 1);
                extB.externalID = (short)extB.configID;

                mInternal._bacObjects[index] = objectB;
                mInternal._bacObjects[index - 1] = objectA;
                mExternal._hiObjects[index] = extB;
                mExternal._hiObjects[index - 1] = extA;

            }
        }

        /// <summary>
        /// Checks run in order and the first failure is returned. A "0" from CheckObjects means no
        /// error, and a firstError of -1 is also reported as "0".
        /// </summary>
        public override string CheckProject(ref int firstError ,bool isDHCP)
        {
            // BACnet device parameters are checked first. A failure returns a fixed message and
            // leaves firstError as the caller passed it.
            if (!this.mInternal.CheckBacNetParams(isDHCP))
                return "Error checking BacNet parameters";

            // Any result from the bus check other than "0" stops the project check here, and
            // firstError holds whatever that check set.
            string res = this.mExternal.CheckHIParams(ref firstError);
            if (res != "0")
            {
                return res;
            }

            // The license check runs after the bus check and before the object checks. Only the
            // ERROR_MAXOBJECTS result stops the project check.
            res = this.CheckLicense();
            if (res == ERROR_MAXOBJECTS)
            {
                return QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }

            res=CheckObjects(ref firstError);
            if (firstError== -1)
            {
                return "0";
            }
            return res;

        }

        /// <summary>
        /// Checks only active objects, in this order: duplicate names, duplicate object IDs, then
        /// each object's own validity. It returns at the first problem, with firstError set to that
        /// object's configID when this method or the per-object check sets it.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            //Get enabled objects
            List<BACNetSrvObject> allEnabledProjsignals = mInternal._bacObjects.Where(x => x.active == true).ToList();

            // Duplicate Names error management
            IEnumerable<BACNetSrvObject> duplicatedList = allEnabledProjsignals.GroupBy(s => s.name).SelectMany(grp => grp.Skip(1));
            // Skip(1) keeps every member of a name group after its first, so the first object
            // reported is the second one carrying a repeated name, in list order. For example,
            // with names A, B, A in that order, the third object is reported.
            if (duplicatedList.Count() > 0)
            {
                // With automatic names, a repeated name is reported only when its prefix is
                // repeated too.
                if (this.mInternal.autoBacName)
                {
                    IEnumerable<BACNetSrvObject> duplicatedListPleca = allEnabledProjsignals.GroupBy(s => new { s.name, s.prefix }).SelectMany(grp => grp.Skip(1));
                    if (duplicatedListPleca.Count() > 0)
                    {
                        firstError = duplicatedListPleca.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = duplicatedList.ElementAt(0).configID;
                    return "Duplicated BAC name";
                }
            }

            // Duplicated BacID Errors

            duplicatedList = (from s in allEnabledProjsignals
                              group s by s.objectID into grp
                              from g in grp.Skip(1).Take(1)
                              select g);
            // For each repeated objectID, only the second object with that ID is kept. The first
            // group in list order that has a repeat decides firstError.
            if (duplicatedList.Count() > 0)
            {
                firstError = duplicatedList.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }

            // An exception from any per-object check is logged and replaced by a fixed message
            // instead of a partial result.
            try
            {
                //Check errors in Objects Validity
                for (int i = 0; i < allEnabledProjsignals.Count; i++)
                {
                    // CheckProjectObjects returns "0" for a valid object, and any other text ends
                    // the loop and becomes this method's result.
                    string res = this.mInternal.CheckProjectObjects(allEnabledProjsignals[i], ref firstError);
                    if (res != "0")
                        return res;
                }
                return "0";
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Filter and operation references beyond the current list sizes are removed. Iterating
        /// backwards keeps the remaining indexes valid while removing.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject crIU = mInternal._bacObjects[i];
                for (int j = crIU.filterIDs.Count; j > 0; j--)
                {
                    // An ID equal to or greater than the list count is out of range. For example,
                    // with three filters, an ID of 3 is removed and an ID of 2 is kept.
                    if (crIU.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        crIU.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = crIU.operationIDs.Count; j > 0; j--)
                {
                    if (crIU.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        crIU.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._bacObjects[i] = crIU;
            }

            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                HSObject crHI = mExternal._hiObjects[i];
                // The bus objects are cleaned against the same filter and operation counts as the
                // BACnet objects, because both sides refer to the shared mFilters and mOperations
                // lists.
                for (int j = crHI.filterIDs.Count; j > 0; j--)
                {
                    if (crHI.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        crHI.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = crHI.operationIDs.Count; j > 0; j--)
                {
                    if (crHI.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        crHI.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._hiObjects[i] = crHI;
            }
        }
        #region PRIVATE FUNCTIONS

        /// <summary>
        /// The result is always "OK", so CheckProject never takes its object-limit branch through
        /// this method.
        /// </summary>
        private string CheckLicense()
        {
            return "OK";
        }
        #endregion

        #region THINGS RELATED TO ORGANIZE CONTROLS IN TABS signals_tab.cs

        //BAC name change mechanism
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Hides the instance auto-enumeration button, shows the current auto-name state in the
            // checkbox, and keeps useDefaultName equal to the auto-name flag.
            control.b_autoEnumBacInstance.Visible = false;

            // Each call adds another subscription to the same control event, so the handler runs
            // once for every time this method has been called on that control.
            control.AutoBacNameEnabledChanged += new EventHandler(UpdateAutoBacName);
            control.cb_autoBacName.Checked = this.mInternal.autoBacName;
            if (this.mInternal.autoBacName)
                this.mInternal.useDefaultName = true;
            else
                this.mInternal.useDefaultName = false;
            return control;
        }

        /// <summary>
        /// Every object's name is recomputed from its unit position. The last argument of
        /// SetThisBACName is the opposite of the checkbox state.
        /// </summary>
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            // sender must be the checkbox itself, and any other sender type throws here before any
            // state changes.
            CheckBox thisCheckbox = (CheckBox)sender;
            mInternal.autoBacName = thisCheckbox.Checked;
            if (mInternal.autoBacName)
                this.mInternal.useDefaultName = true;
            else
                this.mInternal.useDefaultName = false;

            //Update all Bac names
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {

                // When an object has no unit, FindIndex returns -1, so its name is built as an
                // outdoor or broadcast name.
                int unitIndex = mExternal._unitList.FindIndex(x => x.idx == mExternal._hiObjects[i].unitID);
                if (thisCheckbox.Checked)
                {
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unitIndex, mExternal._hiObjects[i].signalSpecIndex,mExternal._hiObjects[i].OUid), false);
                }
                else
                {
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unitIndex, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid), true);
                }
            }
            // The save event is raised with the checkbox as sender, even if no name actually
            // changed.
            UpdateNeedSave(sender, e);
        }

        #endregion

        /// <summary>
        /// The first cell and the first external cell both hold the row ID, so both are swapped to
        /// keep the two halves of each row consistent.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            //Primero cambiamos los ObjectID de las filas
            int thisObjectId;
            int nextObjectId;
            if (move_down == true)
            {
                // Example of moving down: row IDs 4 and 5 become 5 and 4, in both the first cell
                // and the first external cell at mInternal.columnsCount. The external cell takes
                // its new value from nextRow's first cell.
                thisObjectId = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = thisObjectId.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = thisObjectId.ToString();
            }
            else
            {
                // The upward branch performs the same swap, and only the name of the temporary
                // variable differs.
                nextObjectId = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = nextObjectId.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = nextObjectId.ToString();
            }
        }

        #region PopulateInfoForm
        /// <summary>
        /// Gets the BACnet settings form from the base class and routes its requests to this
        /// class's dialog handlers. It is set up to be embedded as a child control that fills its
        /// parent instead of a top-level window. State management is switched off, and
        /// JalvirixBACnet.MaxLength64Available decides whether the longer name option is allowed.
        /// </summary>
        public override Form LoadInternalForm()
        {

            frmInternalBacnet tempForm = (frmInternalBacnet)GetInternalForm();
            tempForm.UpdateInfo += this.UpdateInfoInternal;
            tempForm.ManageMultistateValues += this.ManageMultistateValues;
            tempForm.ManageBinaryValues += this.ManageBinaryValues;
            tempForm.ManageNotificationClass += this.ManageNotificationClass;
            tempForm.ManageCalendars += this.ManageCalendars;
            tempForm.ManageSchedulers += this.ManageSchedulers;
            tempForm.ManageTrendLogs += this.ManageTrendLogs;
            tempForm.ShowObjectsInfo += this.ShowObjectsInfo;
            tempForm.TopLevel = false;
            tempForm.AutoScroll = true;
            tempForm.Dock = DockStyle.Fill;
            tempForm.enabled_stateManager = false;
            tempForm.EnableBACNameLength(JalvirixBACnet.MaxLength64Available(this));
            return tempForm;
        }

        /// <summary>
        /// Gets the bus form and routes its unit events to the handlers that create, rebuild and
        /// delete signal blocks. It is embedded the same way as the BACnet form.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalHS tempForm = (frmExternalHS)GetExternalForm();
            tempForm.ModifyUnitNoUpdate += this.ModifyUnitNoUpdate;
            tempForm.AddRemoveUnit += this.AddRemoveUnit;
            tempForm.ModifyUnit += this.ModifyUnit;
            tempForm.InitializeUnits += this.InitializeUnits;
            tempForm.StopUpdate += StopUpdate;
            tempForm.TopLevel = false;
            tempForm.AutoScroll = true;
            tempForm.Dock = DockStyle.Fill;
            return tempForm;
        }

        /// <summary>
        /// Copies the BACnet device parameters into the form controls. The network role combo uses
        /// 0 for none, 1 for foreign device and 2 for BBMD, the same indexes that
        /// UpdateInfoInternal reads back.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnet frm = (frmInternalBacnet)_form;
            frm.tb_deviceName.Text = this.mInternal.devName;
            frm.tb_pwd.Text = this.mInternal.password;
            frm.tb_devInstance.Text = this.mInternal.devInstance.ToString();
            // A stored name length of 32 selects the first option. Every other length shows the
            // second option.
            if (this.mInternal.maxBacNameLength == 32)
                frm.cb_maxNameLength.SelectedIndex = 0;
            else
                frm.cb_maxNameLength.SelectedIndex = 1;

            frm.tb_udpPort.Text = this.mInternal.udpPort.ToString();
            // When both flags are set, foreign device is checked first and wins, so the combo
            // shows index 1.
            if (this.mInternal.foreignDevice)
            {
                frm.cb_networkRole.SelectedIndex = 1;
            }
            else if (this.mInternal.isBBMD)
            {
                frm.cb_networkRole.SelectedIndex = 2;
            }
            else
            {
                frm.cb_networkRole.SelectedIndex = 0; //None selected
            }
            frm.tb_bbmdIP.Text = this.mInternal.bbmdIP;
            frm.tb_registrationTTL.Text = this.mInternal.registrationTTL.ToString();
            // The BDT grid is cleared before the rows are added, so reloading the form does not
            // duplicate entries.
            List<DataGridViewRow> bdtRows = this.mInternal.CreateBDTRows();
            frm.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in bdtRows)
            {
                frm.dgv_bdt.Rows.Add(row);
            }

            frm.tb_maxMasters.Text = this.mInternal.maxMasters.ToString();
            frm.tb_maxInfoFrames.Text = this.mInternal.maxInfoFrames.ToString();
            frm.tb_mac.Text = this.mInternal.macAddress.ToString();
            // baudRate is stored and shown as a combo index, not as a rate.
            frm.cb_baudrate.SelectedIndex = mInternal.baudRate;

            // media set to true means BACnet/IP and false means MS/TP. The MS/TP panel takes the
            // IP panel's position so that both occupy the same spot.
            if (this.mInternal.media)
            {
                frm.rb_MSTP.Checked = false;
                frm.rb_IP.Checked = true;

                frm.p_IP.Visible = true;
                frm.p_MSTP.Visible = false;
            }
            else
            {
                frm.rb_MSTP.Checked = true;
                frm.rb_IP.Checked = false;

                frm.p_MSTP.Visible = true;
                frm.p_IP.Visible = false;
                frm.p_MSTP.Location = frm.p_IP.Location;
            }
        }

        /// <summary>
        /// Option loading is handed to the bus side together with the communication object, which
        /// is null until InitializeComms has run.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalHS frm = (frmExternalHS)_form;

            mExternal.LoadFormOptions(frm, _mComm);

        }

        /// <summary>
        /// Stores the communication object for later option loads and gives it to the bus form,
        /// together with the unit limit from the last license call (-1 if none matched) and the
        /// flag.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalHS frm = (frmExternalHS)_form;
            _mComm = commObject;
            frm.InitializeComms(_mComm);
            frm.InitializeLicense(mExternal.maxUnits, _isHitachi);
        }
        #endregion

        #region COV DETECTION
        /// <summary>
        /// Turns one change-of-value line of the form "text:HEX=value", optionally followed by
        /// further ';' fields, into a configID and a value. BACnet lines are matched by objectID in
        /// the enabled BACnet list, and bus lines by the fields decoded from the hex id in
        /// _enabledHIObjects. A missing ':' or '=' or a non-numeric value throws, is logged, and
        /// returns id -1 and value -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {

            try
            {
                // Lines beginning with "0" come from the BACnet side and hold a hex object ID. All
                // other lines come from the unit bus and hold a packed id.
                if (line.StartsWith("0"))
                {
                    #region BACNETPARSE
                    //Quitamos el /n y el checksum
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    // The strip runs twice so that both characters of a "\r\n" ending are removed.
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);

                    string[] lineSettings = line.Split(new Char[] { '=' });
                    string[] cfginst = lineSettings[0].Split(new Char[] { ':' });
                    // The text after ':' is read as hex. For example, "0BS:000000C8=21.5" gives
                    // object 200 and value 21.5.
                    int bacobject = int.Parse(cfginst[1], System.Globalization.NumberStyles.HexNumber);

                    //Buscamos el ObjectId
                    BACNetSrvObject objeto = this.mInternal._enabledBacObjects.Find(x => x.objectID == bacobject);
                    // When no enabled object has this objectID, Find returns the default element
                    // without throwing, and that element's configID is returned as the id.
                    id = objeto.configID;

                    // A value of "f" is reported as 255. Any other value is the text before the
                    // first ';', parsed with the invariant culture so that '.' is the decimal
                    // separator.
                    if (lineSettings[1] == "f")
                        value = (float)255; //0xFF //SHORT
                    else
                        value = float.Parse(lineSettings[1].Split(new Char[] { ';' })[0], CultureInfo.InvariantCulture.NumberFormat);

                    // A third ';'-separated field, when present, is returned in optParam1. Lines
                    // with fewer fields leave optParam1 unchanged.
                    if (lineSettings[1].Split(new Char[] { ';' }).Length == 3)
                        optParam1 = Convert.ToInt32(lineSettings[1].Split(new Char[] { ';' })[2]);
                    #endregion
                }
                else
                {
                    #region HSPARSE

                    //Quitamos el /n y el checksum
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);

                    string[] lineSettings = line.Split(new Char[] { '=' });
                    string[] cfginst = lineSettings[0].Split(new Char[] { ':' });
                    int idHSPI = int.Parse(cfginst[1], System.Globalization.NumberStyles.HexNumber);

                    // The id packs four fields: bit 15 error flag, bit 14 read flag, bit 13 clear
                    // for an indoor unit and set for an outdoor unit, bits 12..6 the unit index
                    // and bits 5..0 the signal index. The shift amounts reuse the signal constants
                    // 15, 14 and 13 only because they equal the bit positions. For example, 0x4085
                    // gives isRead true, isStop true (indoor), unit index 2 and signal 5.
                    bool isError = (idHSPI & 0x8000) >> SIG_BAC_HI_ERRORCODE==1;
                    bool isRead = (idHSPI & 0x4000) >> SIG_BAC_HI_LIQUIDPIPE==1;
                    bool isStop = ((idHSPI & 0x2000)>> SIG_BAC_HI_GASPIPE) ==0? true:false;
                    int unitIndex = (idHSPI & 0x1FC0) >> 6;//BIN= 0001111111000000-
                    int signalIndex = (idHSPI & 0x003F);//BIN= 0000000000111111


                    // The unit index on the wire is the position among enabled units, so it is
                    // translated to the unit's idx here. The translation is skipped when the
                    // position is past the end of the enabled list, and the raw value is then
                    // matched as it is.
                    if ((isError == false && unitIndex!=-1) && isStop && this.mExternal._enabledUnitList.Count > unitIndex)
                    {
                        unitIndex = this.mExternal._enabledUnitList[unitIndex].idx;
                    }

                    HSObject sigHS;
                    if (isError)
                    {
                        // Error lines carry no unit, so only objects with neither a unit nor an
                        // outdoor unit can match.
                        sigHS = this.mExternal._enabledHIObjects.Find(o => o.unitID == -1 && o.OUid == -1 && o.signalIndex == signalIndex);
                    }
                    else
                    {
                        if (isStop)
                        {
                            // An indoor signal is chosen by unit, signal index and direction,
                            // because a status object and its command object share a signal index.
                            // The read flag picks the command side, so a read line matches the
                            // object whose isStatus is false.
                            sigHS = this.mExternal._enabledHIObjects.Find(o => o.unitID == unitIndex && o.signalIndex == signalIndex && o.isStatus==!isRead);
                        }
                        else
                        {
                            // For an outdoor line, the decoded index is a position in
                            // _enabledOUUnits, and that unit's address is what HSObject.OUid
                            // holds.
                            int ouIndex = mExternal._enabledOUUnits[unitIndex].address;
                            // _enabledOUUnits[unitIndex] throws when the decoded position is past
                            // the end of the enabled outdoor list, and the catch then returns id
                            // -1.
                            sigHS = this.mExternal._enabledHIObjects.Find(o => (o.OUid ==  ouIndex && o.signalIndex == signalIndex));
                        }
                    }

                    id = sigHS.configID;
                    id = sigHS.configID;

                    // Bus lines use only the first ';' field, and optParam1 is never set on this
                    // path.
                    if (lineSettings[1] == "f")
                        value = (float)255; //0xFF //SHORT
                    else
                        value = float.Parse(lineSettings[1].Split(new Char[] { ';' })[0], CultureInfo.InvariantCulture.NumberFormat);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to ParseChangeOfValue", ex);
                id = -1;
                value = (float)-1;
            }
            
        }

        #endregion

        //Signal Viewer Function
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority="16")
        {
            // Builds a write line for the signal viewer. id indexes the full object lists, not the
            // enabled ones. An empty result means nothing is to be sent, both when the
            // object-specific builder returns "" and when any exception occurs.
            string line = "";
            try
            {
                if (columnIndex == 2)
                {
                    if (JalvirixBACnet.CreateSignalViewerLineNoPrefix(this.mInternal._bacObjects[id], value, priority) == "")
                    {
                        return "";
                    }
                    // Column 2 is the BACnet value column. Any other column writes to the bus side
                    // with the "1" plus prefix form.
                    line = "0BS:" + JalvirixBACnet.CreateSignalViewerLineNoPrefix(this.mInternal._bacObjects[id], value, priority);

                }
                else
                {
                    // The bus line is built from the sorted copy of the object, with indexes
                    // relative to the enabled units.
                    HSObject extObject = mExternal.GetSortedObject(this.mExternal._hiObjects[id]);

                    int iuIndex = -1;
                    int ouIndex = -1;

                    if (extObject.unitID != -1)
                    {
                        iuIndex = JalvirixHS.GetRelativeIUIndex(extObject, mExternal._enabledUnitList);
                    }
                    else if (extObject.OUid != -1)
                    {
                        ouIndex = JalvirixHS.GetRelativeOUIndex(extObject, mExternal._enabledOUUnits);
                    }

                    line = JalvirixHS.CreateSignalViewerLineNoPrefix(extObject, value, iuIndex, ouIndex);
                    if(line=="")
                        return "";

                    // Bus lines start with "1", followed by the prefix that GetHSHIPrefix returns
                    // for the flag and then ':', so that they can be told apart from BACnet "0BS:"
                    // lines.
                    line = "1" + JalvirixHS.GetHSHIPrefix(mExternal._isHitachi) + ":" + line;
                }

                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Builds a read request ending in '?'. Column 2 asks the BACnet side by objectID, and any
        /// other column asks the bus side by the packed id of the sorted copy of the object. Any
        /// failure outside the inner catch returns "".
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string line;
                if (columnIndex == 2)
                {
                    string dataToComm;
                    BACNetSrvObject sig = this.mInternal._bacObjects[objectIndex];
                    // The BACnet objectID is sent as 8 hex digits. For example, objectID 200
                    // becomes "000000C8".
                    dataToComm = sig.objectID.ToString("X");
                    dataToComm = dataToComm.PadLeft(8, '0');

                    line = "0BS:" + dataToComm + "?";
                }
                else
                {
                    try
                    {
                        HSObject extObject = mExternal.GetSortedObject(this.mExternal._hiObjects[objectIndex]);
                        int iuIndex = -1;
                        int ouIndex = -1;

                        if (extObject.unitID != -1)
                        {
                            iuIndex = JalvirixHS.GetRelativeIUIndex(extObject, mExternal._enabledUnitList);
                        }
                        else if (extObject.OUid != -1)
                        {
                            ouIndex = JalvirixHS.GetRelativeOUIndex(extObject, mExternal._enabledOUUnits);
                        }

                        // The packed id is sent as eight hex digits. For example, a packed value
                        // of 0x4085 becomes "00004085".
                        string dataToComm = JalvirixHS.ConstructHSExternalID(extObject, iuIndex, ouIndex).ToString("X");
                        dataToComm = dataToComm.PadLeft(8, '0');
                        line = "1" + JalvirixHS.GetHSHIPrefix(mExternal._isHitachi) + ":" + dataToComm + "?";

                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // When the packed id cannot be built, a fixed all-F query line is sent in
                        // its place.
                        line = "1ME:FFFFFFFF?;";
                    }
                    
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }

        }

        /// <summary>
        /// Always builds a single BACnet read request for object index id, and this method never
        /// asks the bus side.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string dataToComm2;
                string[] lines = new string[1];

                BACNetSrvObject sig = this.mInternal._bacObjects[id];
                dataToComm2 = sig.objectID.ToString("X");
                dataToComm2 = dataToComm2.PadLeft(8, '0');
                lines[0] = "0BS:" + dataToComm2 + "?";


                return lines;
                
            }
            catch (Exception ex)
            {
                // The failure result has two empty entries, while a success has one.
                string[] lines = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return lines;
            }
        }

        /// <summary>
        /// Write permission is asked from each side separately, using the same object index on
        /// both.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);

        }
        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }


        /// <summary>
        /// The current lists are copied first so that any failure partway through the import puts
        /// both sides back exactly as they were.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            this.mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            this.mInternal._bacObjectsForRestore = this.mInternal._bacObjects.ToList();
            this.mExternal._hiObjectsForRestore = new List<HSObject>();
            this.mExternal._hiObjectsForRestore = this.mExternal._hiObjects.ToList();

            int dgvRowIndex = -1;
            try
            {
                // With addSignals, the sheet rows are appended after the existing objects. Without
                // it, both lists and counts are cleared first and rebuilt from the sheet alone.
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        dgvRowIndex = i;
                        bool isVirtual = false;
                        bool isGeneral = false;
                        // A unit cell of "-" marks a row as virtual.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }

                        // BACnet cells start at column 0 and bus cells at mInternal.columnsCount.
                        // Each side receives its current object count, which is also the new
                        // entry's position, so both halves of a pair get the same index.
                        BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual, isGeneral);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;
                        HSObject extObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._hiObjects.Add(extObject);
                        mExternal.objectsCount = mExternal.objectsCount + 1;
                    }
                }
                else
                {
                    this.mInternal._bacObjects.Clear();
                    this.mExternal._hiObjects.Clear();
                    this.mInternal.objectsCount = 0;
                    this.mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In this branch the reported row number is 1-based, while in the add
                        // branch it is 0-based.
                        dgvRowIndex = i + 1;
                        bool isVirtual = false;
                        bool isGeneral = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isVirtual = true;
                        }
                        BACNetSrvObject bacObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtual, isGeneral);
                        mInternal._bacObjects.Add(bacObject);
                        mInternal.objectsCount++;
                        HSObject extObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtual);
                        mExternal._hiObjects.Add(extObject);
                        mExternal.objectsCount = mExternal.objectsCount + 1;
                    }
                }
                // The counts are set again from the lists, so they stay correct even if an
                // extraction changed a list in an unexpected way.
                this.mInternal.objectsCount = mInternal._bacObjects.Count;
                this.mExternal.objectsCount = mExternal._hiObjects.Count;

                // On success the grid is refreshed, and the backups are emptied after that.
                this.UpdateSignalsGridView("", new EventArgs());
                this.mInternal._bacObjectsForRestore.Clear();
                this.mExternal._hiObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if(dgvRowIndex==-1)
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + dgvRowIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The backups are copied again when restored, so clearing them right afterwards
                // does not empty the restored lists.
                this.mInternal._bacObjects = this.mInternal._bacObjectsForRestore.ToList();
                this.mExternal._hiObjects = this.mExternal._hiObjectsForRestore.ToList();
                this.mInternal.objectsCount = mInternal._bacObjects.Count;
                this.mExternal.objectsCount = mExternal._hiObjects.Count;
                this.mInternal._bacObjectsForRestore.Clear();
                this.mExternal._hiObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Splits the sheet row into its BACnet half and its bus half, the same way
        /// UpdateObjectsFromRowInfo does, and checks each half on its side. The bus half is checked
        /// only when the BACnet half is not ERROR, and the worse of the two results is returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {

            RowValidation res = RowValidation.OK;
            DataGridViewRow internalRow = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell miceldaNueva = (DataGridViewCell)row.Cells[i].Clone();
                miceldaNueva.Value = row.Cells[i].Value;
                internalRow.Cells.Add(miceldaNueva);
                // ReadOnly is cleared on each clone, so the checks always see the cells as
                // editable, whatever the sheet row had.
                miceldaNueva.ReadOnly = false;
            }
            res = this.mInternal.CheckThisExcelRow(internalRow, out errorMessage);
            if (res != RowValidation.ERROR)
            {
                internalRow = new DataGridViewRow();

                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    DataGridViewCell miceldaNueva = (DataGridViewCell)row.Cells[i].Clone();
                    miceldaNueva.Value = row.Cells[i].Value;
                    internalRow.Cells.Add(miceldaNueva);
                    miceldaNueva.ReadOnly = false;
                }
                RowValidation res2 = this.mExternal.CheckThisExcelRow(internalRow, out errorMessage);
                // RowValidation values are ordered by severity, so the worse of the two results is
                // returned. Only the external side's message is kept when it runs.
                if (res2 > res)
                {
                    return res2;
                }
            }
            return res;
        }

        #region INTERNAL FORM HANDLERS
        /// <summary>
        /// Applies one edited control to the BACnet device settings, chosen by the control's Name.
        /// edited is set only when the stored value actually changes, so the save flag is raised
        /// only for real edits. The grid refresh runs only after a change of name length.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool edited = false;
            bool causalSizeUpdate = false;
            switch (control.Name)
            {
                case "tb_udpPort":
                    // Convert.ToInt32 throws on text that is not numeric, and the cast wraps
                    // values outside the 16-bit range.
                    if (this.mInternal.udpPort != (UInt16)Convert.ToInt32(control.Text))
                        edited = true;
                    this.mInternal.udpPort = (UInt16)Convert.ToInt32(control.Text);
                    // The new port is also passed to UpdateBBMDPort, so the BBMD data follows the
                    // current UDP port.
                    this.mInternal.UpdateBBMDPort(this.mInternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (this.mInternal.bbmdIP != control.Text)
                        edited = true;
                    this.mInternal.bbmdIP = control.Text;
                    break;
                case "tb_registrationTTL":
                    // The short casts on this and the next fields wrap values outside
                    // -32768..32767 the same way the port cast does.
                    if (this.mInternal.registrationTTL != (short)Convert.ToInt32(control.Text))
                        edited = true;
                    this.mInternal.registrationTTL = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_deviceName":
                    if (this.mInternal.devName != control.Text)
                        edited = true;
                    this.mInternal.devName = control.Text;
                    break;
                case "tb_maxMasters":
                    if (this.mInternal.maxMasters != (short)Convert.ToInt32(control.Text))
                        edited = true;
                    this.mInternal.maxMasters = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_maxInfoFrames":
                    if (this.mInternal.maxInfoFrames != (short)Convert.ToInt32(control.Text))
                        edited = true;
                    this.mInternal.maxInfoFrames = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_mac":
                    if (this.mInternal.macAddress != Convert.ToInt32(control.Text))
                        edited = true;
                    this.mInternal.macAddress = Convert.ToInt32(control.Text);
                    break;
                case "cb_baudrate":
                    ComboBox bdCB = (ComboBox)control;
                    if (this.mInternal.baudRate != (short)(bdCB.SelectedIndex))
                        edited = true;
                    this.mInternal.baudRate = (short)(bdCB.SelectedIndex);
                    break;
                case "tb_pwd":
                    if (this.mInternal.password != control.Text)
                        edited = true;
                    this.mInternal.password = control.Text;
                    break;
                case "rb_IP":
                    RadioButton rbIP = (RadioButton)control;
                    if (this.mInternal.media != rbIP.Checked)
                        edited = true;
                    this.mInternal.media = rbIP.Checked;
                    break;
                case "rb_MSTP":
                    RadioButton rbMSTP = (RadioButton)control;
                    // The MS/TP button sets media to the inverse of its checked state, matching
                    // the IP button's meaning.
                    if (this.mInternal.media != !rbMSTP.Checked)
                        edited = true;
                    this.mInternal.media = !rbMSTP.Checked;
                    break;
                case "tb_devInstance":
                    if (this.mInternal.devInstance != Convert.ToInt32(control.Text))
                        edited = true;
                    this.mInternal.devInstance = Convert.ToInt32(control.Text);
                    break;
                case "cb_networkRole":
                    ComboBox cb = (ComboBox)control;
                    // Index 2 sets BBMD and clears foreign device, 1 does the reverse, and 0
                    // clears both. Every branch sets both flags, so after this case they are never
                    // both true.
                    if (cb.SelectedIndex == 2) //BBMD
                    {
                        if (!this.mInternal.isBBMD || this.mInternal.foreignDevice)
                            edited = true;
                        this.mInternal.isBBMD = true;
                        this.mInternal.foreignDevice = false;
                    }
                    else if (cb.SelectedIndex == 1) //Foreign Device
                    {
                        if (this.mInternal.isBBMD || !this.mInternal.foreignDevice)
                            edited = true;
                        this.mInternal.isBBMD = false;
                        this.mInternal.foreignDevice = true;
                    }
                    else //Neither
                    {
                        if (this.mInternal.isBBMD || this.mInternal.foreignDevice) // Si alguno no es false
                            edited = true;
                        this.mInternal.isBBMD = false;
                        this.mInternal.foreignDevice = false;
                    }
                    break;
                // BDT edits are always passed to the BACnet side, but this case never sets edited,
                // so no save event is raised for them here.
                case "dgv_bdt":
                    DataGridView dgv = (DataGridView)control;
                    this.mInternal.UpdateBDTValues(dgv);
                    break;
                case "cb_maxNameLength":
                    // Shrinking the limit truncates existing names, so the grid is reloaded
                    // whenever the length changes.
                    int nameLength = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)(((ComboBox)control).SelectedIndex));
                    if (nameLength != this.mInternal.maxBacNameLength)
                    {
                        edited = true;
                        causalSizeUpdate = true;
                    }
                    this.mInternal.maxBacNameLength = nameLength;
                    // Names are truncated on every selection, even when the length did not change.
                    this.mInternal.TruncateObjectsName();
                    break;
            }
            if (edited)
            {
                UpdateNeedSave(sender, e);
            }

            if (causalSizeUpdate)
            {
                UpdateSignalsGridView("", e);
            }

        }

        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // Copies are passed in, so a cancelled dialog leaves the stored tables untouched.
            List<MultiStatesConfigObject> multistatesOriginal = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> mapstatesOriginal = mInternal._MAPTables.ToList();
            using (frmMultiStateText frm = new frmMultiStateText(multistatesOriginal, mapstatesOriginal))
            {
                frm.ShowDialog();
                // A null result table means the dialog did not save that table. Otherwise the
                // table replaces the stored one and the deleted rows go to DeleteStateIndex, with
                // false for multistate and true in the binary handler. The state counts are then
                // recomputed.
                if (frm.multiStateTables != null)
                {
                    mInternal._multiStateValues = frm.multiStateTables;
                    UpdateNeedSave(sender, e);
                    if (frm.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(frm.deletedRows, false);
                    }
                    mInternal.UpdateNumOfStates();
                }
                if (frm.mapStateTables != null)
                {
                    mInternal._MAPTables = frm.mapStateTables;
                    UpdateNeedSave(sender, e);
                }
            }
            // The grid is refreshed even when both results are null.
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// Same flow as for multistate texts, using the binary tables and passing true to
        /// DeleteStateIndex. The state counts are not recomputed afterwards.
        /// </summary>
        private void ManageBinaryValues(object sender, EventArgs e)
        {
            List<BinaryStatesConfigObject> binaryteOriginal = mInternal._binaryStateValues.ToList();
            using (frmBinaryStateText frm = new frmBinaryStateText(binaryteOriginal))
            {
                // The copy of the BACnet list is taken while the dialog is being set up, before it
                // is shown.
                bacObjectsForRestore = mInternal._bacObjects.ToList();
                frm.ShowDialog();
                if (frm.binaryStateTables != null)
                {
                    mInternal._binaryStateValues = frm.binaryStateTables;
                    UpdateNeedSave(sender, e);
                    if (frm.deletedRows.Count > 0)
                    {
                        mInternal.DeleteStateIndex(frm.deletedRows, true);
                    }
                }
            }
            UpdateSignalsGridView("", e);
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            // The destination lists are copied one level deep, because the dialog edits _NCList
            // directly and a cancel has to restore the earlier contents.
            List<NotificationClassObject> ncOriginal = new List<NotificationClassObject>(mInternal._NCList.ToList());
            for (int i = 0; i < ncOriginal.Count; i++)
            {
                NotificationClassObject auxNC = ncOriginal[i];
                auxNC.bacDestinationArray = new List<BACnetDestination>(mInternal._NCList[i].bacDestinationArray.ToList());
                ncOriginal[i] = auxNC;
            }

            using (frmNC frm = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                frm.ShowDialog();
                // On save, UpdateAllNCIndexes runs before DeleteNCIdx handles the deleted classes.
                // On cancel, the copy taken above replaces whatever the dialog changed in place.
                if (frm._ncList != null)
                {
                    mInternal._NCList = frm._ncList;
                    mInternal.UpdateAllNCIndexes();
                    if (frm.deletedNC.Count > 0)
                    {
                        mInternal.DeleteNCIdx(frm.deletedNC);
                    }
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._NCList = ncOriginal;

                }
                // The grid is refreshed after both outcomes, while the dialog is still in its
                // using block.
                UpdateSignalsGridView("", e);
            }
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            List<BACCalendar> originalCalendarList = new List<BACCalendar>(mInternal._calendars.ToList());
            // The dialog edits _calendars directly. The copy taken before opening it is restored
            // when the result is null.
            using (frmCalendars frm = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
                // A save keeps the in-place edits and raises only the save event. Unlike the
                // notification class handler, no grid refresh follows.
                if (frm._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._calendars = originalCalendarList;
                }
            }
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {

            // Same pattern as for calendars: the dialog edits _schedulers in place, and the copy
            // is put back when _schedulers comes back null.
            List<BACScheduler> originalSchedulerList = new List<BACScheduler>(mInternal._schedulers.ToList());
            using (frmSchedulers frm = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
                if (frm._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._schedulers = originalSchedulerList;
                }
            }
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            // Unlike calendars and schedules, a saved trend log list replaces _trendLogs with the
            // dialog's list.
            List<BACTrendLog> originalTLArray = new List<BACTrendLog>(mInternal._trendLogs.ToList());
            using (frmTrendLogs frm = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
                if (frm._trendLogsArray != null)
                {
                    mInternal._trendLogs = frm._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._trendLogs = originalTLArray;
                }
            }
        }

        /// <summary>
        /// Opens the objects information dialog on the BACnet side. Neither a save event nor a
        /// refresh follows.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (frmObjectsInfo frm = new frmObjectsInfo(mInternal))
            {
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Forwards the bus form's stop request with an empty string as sender.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        #endregion

        #region EXTERNAL FORM HANDLERS
        /// <summary>
        /// Args holds the unit position, an add flag and a last-unit flag. The grid and the save
        /// flag are refreshed only on an add, and an unchanged last unit still triggers the
        /// refresh.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            // e must be a MyEventArgs with at least three entries. With any other type, `as`
            // yields null and the next reads throw.
            MyEventArgs args = e as MyEventArgs;

            HSUnit newUnit = (HSUnit)sender;
            int unitIndex = (int)args.Args[0];
            bool isAdd = (bool)args.Args[1];
            bool lastUnit = (bool)args.Args[2];

            // The old outdoor unit and enable state are read before the stored unit is replaced,
            // because UpdateOUSignals needs the previous outdoor index.
            int previousOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = newUnit.outdoorUnit;
            bool wasEnabled = mExternal._unitList[unitIndex].enabled;
            bool nowEnabled = newUnit.enabled;
            //If no changes detected

            if (JalvirixHS.HSUnitsEqual(newUnit, mExternal._unitList[unitIndex]))
            {
                if (isAdd && lastUnit)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }
            // From this point the list holds the new unit record, and the signal methods below
            // read it.
            this.mExternal._unitList[unitIndex] = newUnit;

            //De-enable IU Objects
            if (!mExternal._unitList[unitIndex].enabled)
            {
                // Disabling removes the unit's objects first. UpdateOUSignals then skips this unit
                // when it counts which outdoor units are still in use.
                DeleteUnitSignals(mExternal._unitList[unitIndex]);
                UpdateOUSignals(previousOUIndex, newOUIndex, unitIndex);
            }
            else if (nowEnabled && !wasEnabled)
            {
                UpdateOUSignals(previousOUIndex, newOUIndex, unitIndex);
                CreateUnitSignals(mExternal._unitList[unitIndex]);
            }

            this.mInternal.objectsCount = mInternal._bacObjects.Count;
            this.mExternal.objectsCount = mExternal._hiObjects.Count;

            // A unit that stays enabled with other fields changed only has its record replaced.
            // Its signals are not rebuilt on this path.
            if (isAdd)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }
        }
        /// <summary>
        /// For an enabled unit whose settings changed, the unit's block is deleted and rebuilt and
        /// the outdoor blocks are adjusted, so names and instance numbers follow the new record.
        /// The save event is raised after every rebuild, and the grid refresh only when isAdd is
        /// set.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs args = e as MyEventArgs;

            HSUnit newUnit = (HSUnit)sender;
            int unitIndex = (int)args.Args[0];
            bool isAdd = (bool)args.Args[1];
            int previousOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = newUnit.outdoorUnit;

            //If no changes detected
            if (JalvirixHS.HSUnitsEqual(newUnit, mExternal._unitList[unitIndex]))
                return;

            this.mExternal._unitList[unitIndex] = newUnit;

            // Disabling a unit here only stores it. Its signals are not removed on this path.
            if (!newUnit.enabled)
            {
                return;
            }

            // The old block is deleted before the new one is created at the position
            // CalculteIdToInsert picks, so a unit that moves between outdoor units takes its new
            // position.
            DeleteUnitSignals(mExternal._unitList[unitIndex]);
            UpdateOUSignals(previousOUIndex, newOUIndex, unitIndex);
            CreateUnitSignals(mExternal._unitList[unitIndex]);


            this.mInternal.objectsCount = mInternal._bacObjects.Count;
            this.mExternal.objectsCount = mExternal._hiObjects.Count;

            if (isAdd)
                UpdateSignalsGridView("", e);

            UpdateNeedSave("", e);
        }

        /// <summary>
        /// The names are swapped relative to their effect. mustCreate, when true, deletes the old
        /// outdoor unit's signals because no other enabled unit uses it. mustDelete, when true,
        /// adds the new outdoor unit's signals because no other enabled unit shares it.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool mustDelete = true;
            bool mustCreate = true;
            // When the current unit is disabled, the branch that creates a block for the new
            // outdoor unit is switched off.
            if (!mExternal._unitList[currentUnit].enabled)
            {
                mustDelete = false;
            }

            foreach (HSUnit crUnit in mExternal._unitList)
            {
                // This compares idx with the list position, so it assumes a unit's idx equals its
                // position in _unitList.
                if (crUnit.idx == currentUnit) continue;

                // Any other enabled unit on the old outdoor unit keeps that block alive, and any
                // other enabled unit on the new outdoor unit means its block already exists.
                if (crUnit.enabled)
                {
                    if (crUnit.outdoorUnit == oldOUIndex)
                    {
                        mustCreate = false;
                    }
                    if (crUnit.outdoorUnit == newOUIndex)
                    {
                        mustDelete = false;
                    }
                }
            }

            // When the old and new outdoor units are the same and no other enabled unit uses it,
            // both flags stay true. The block is then deleted and immediately recreated.
            if (mustCreate)
            {
                List<HSObject> auxIUList = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList();
                foreach (var thisObject in auxIUList.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID))
                {
                    DeleteObject(thisObject.configID);
                }

            }
            if (mustDelete)
            {
                //Wee need to find first OU configId that is lower you the one
                //we have to add. If there is no Previous OU,we add it after Signals_Tab. If There is no prvious IU, we add before IUs.
                List<HSObject> auxOUList = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < newOUIndex).ToList();
                // The new block goes right after the last object of the nearest lower outdoor
                // unit. For example, with blocks for outdoor units 0 and 2 and a new unit 1, it
                // starts one past unit 0's highest configID.
                if (auxOUList.Count > 0)
                {
                    HSObject prevOUItem = auxOUList.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < newOUIndex).ToList().OrderByDescending(x => x.configID).First();
                    CreateOUSignals(newOUIndex, prevOUItem.configID + 1);
                }
                else
                {
                    // When no earlier outdoor unit exists, the block starts at configID 5, right
                    // after the five broadcast signals.
                    CreateOUSignals(newOUIndex, 5);
                }

            }
        }

        /// <summary>
        /// Later objects are shifted up by 8 first to open a gap of 8 configIDs starting at
        /// configIDOffset. Both lists are then re-sorted so that list index equals configID again.
        /// </summary>
        private int CreateOUSignals(int ouIndex,int configIDOffset)
        {
            int objectsToCreate = 8;
            // IncrementIdxConfig is given configIDOffset - 1 as the boundary.
            mInternal.IncrementIdxConfig(configIDOffset-1, objectsToCreate);
            mExternal.IncrementIdxConfig(configIDOffset - 1, objectsToCreate);
            CreateThisOUSignals(ouIndex, configIDOffset);

            //Ordenamos Lista por configId
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();

            // Returns the first configID after the new block, for example 13 for an offset of 5.
            return (configIDOffset + objectsToCreate);
        }

        /// <summary>
        /// The BACnet object and the bus object for each signal must be created in the same order,
        /// so the two lists line up by configID.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex,int configID = -1)
        {
            int crConfigID;
            // With -1 the block is appended at the end of each list, and otherwise it is written
            // into the gap that starts at configID.
            if (configID == -1)
                crConfigID = mInternal._bacObjects.Count;
            else
                crConfigID = configID;

            // Outdoor objects are AI, except the communication status, which is BI with binary
            // state text 2. All of them are created active and virtual.
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_AIRTEMP_S, crConfigID++, BACNetType.AI, true, 62, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_TOPTEMP_S, crConfigID++, BACNetType.AI, true, 62, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_REALFREQ_S, crConfigID++, BACNetType.AI, true, SIG_BAC_HI_TYPE, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_CURRENT_S, crConfigID++, BACNetType.AI, true, 3, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_VALVEOPEN_S, crConfigID++, BACNetType.AI, true, 98, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_DISCHPRESS_S, crConfigID++, BACNetType.AI, true, 54, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_SUCTPRESS_S, crConfigID++, BACNetType.AI, true, 54, -1, true, false);
            CreateHSBacNetObject(-1, ouIndex, SIG_BAC_HI_OU_COMERROR, crConfigID++, BACNetType.BI, true, -1, 2, true, false);

            if (configID == -1)
                crConfigID = mExternal._hiObjects.Count;
            else
                crConfigID = configID;

            // Both configID arguments receive the same value: C# evaluates arguments from left to
            // right, and crConfigID++ yields the value before it increments. The number just
            // before each spec constant differs from it; for example, discharge pressure has 2
            // there and spec index 5.
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 0, SIG_BAC_HI_OU_AIRTEMP_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 1, SIG_BAC_HI_OU_TOPTEMP_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 4, SIG_BAC_HI_OU_REALFREQ_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 5, SIG_BAC_HI_OU_CURRENT_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 6, SIG_BAC_HI_OU_VALVEOPEN_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 2, SIG_BAC_HI_OU_DISCHPRESS_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 3, SIG_BAC_HI_OU_SUCTPRESS_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, ouIndex, true, true, true, 7, SIG_BAC_HI_OU_COMERROR);
        }

        /// <summary>
        /// Every unit and outdoor signal is dropped and rebuilt from the new unit list. Deleting in
        /// descending configID keeps the remaining configIDs valid while the renumbering runs.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            // sender is the complete new unit list, and it is copied so that later changes to the
            // sender's list do not reach _unitList.
            List<HSUnit> newUnits = (List<HSUnit>)sender;

            mExternal._unitList = newUnits.ToList();

            //Remove all signals from unit
            foreach (var thisObject in mExternal._hiObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID))
            {
                // Broadcast objects, which have both unitID and OUid at -1, are not deleted and
                // keep configIDs 0..4.
                DeleteObject(thisObject.configID);
            }

            //Add Objects from every unit
            InitializeOUSignals();
            // Outdoor blocks are created before any indoor block, so indoor insert positions land
            // after them. Disabled units get no objects.
            foreach (HSUnit crUnit in mExternal._unitList)
            {
                if (crUnit.enabled)
                {
                    CreateUnitSignals(crUnit);
                    this.mInternal.objectsCount = mInternal._bacObjects.Count;
                    this.mExternal.objectsCount = mExternal._hiObjects.Count;
                }
            }
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Replaces the broadcast objects with fresh ones at the start of both lists, resets the
        /// counts, and raises the save and refresh events.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            
            DeleteBroadcastSignals();

            CreateBroadcastSignals();

            this.mInternal.objectsCount = mInternal._bacObjects.Count;
            this.mExternal.objectsCount = mExternal._hiObjects.Count;
            UpdateNeedSave("", new EventArgs());

            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Five broadcast signals are inserted at configID 0, shifting all existing objects up by
        /// five.
        /// </summary>
        private void CreateBroadcastSignals()
        {
            //Position to create the objects in Signal List
            int insertID = CalculteIdToInsertBroadcast();
            //How much signals to create
            int numSignalsToAdd = GetSignalsToAddBroadcast();
            // With insertID 0, the boundary passed is -1.
            mInternal.IncrementIdxConfig(insertID - 1, numSignalsToAdd);
            mExternal.IncrementIdxConfig(insertID - 1, numSignalsToAdd);

            CreateSignalsWithParamsBroadcast(insertID);

            //Ordenamos Lista
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }

        private int GetSignalsToAddBroadcast()
        {
            return 5;
        }
        private int CalculteIdToInsertBroadcast()
        {
            return 0;
        }

        /// <summary>
        /// Removes every object that has neither a unit nor an outdoor unit, highest configID
        /// first, so each DeleteObject renumbering leaves the remaining targets at their indexes.
        /// </summary>
        private void DeleteBroadcastSignals()
        {
            //Deleting any signal already in the list that belongs to the unit we want to delete
            foreach (var thisObject in mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID))
            {
                DeleteObject(thisObject.configID);
            }
        }

        private void InitializeOUSignals()
        {
            //1st:Find all diferent OU indexes, then it will create 8 signals for every OU
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();
            // Outdoor indexes are taken in unit-list order, not sorted, and each block is placed
            // after the nearest lower block already created. For example, with the order 2 then 0,
            // block 2 goes to 5..12 first, and then block 0 goes to 5..12 and shifts block 2 to
            // 13..20.
            for (int i = 0; i < ouIndexes.Count; i++)
            {
                List<HSObject> auxOUList = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < ouIndexes[i]).ToList();
                if (auxOUList.Count > 0)
                {
                    HSObject prevOUItem = auxOUList.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < ouIndexes[i]).ToList().OrderByDescending(x => x.configID).First();
                    CreateOUSignals(ouIndexes[i], prevOUItem.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouIndexes[i], 5);
                }
            }
        }

        /// <summary>
        /// Stores a changed unit record and raises only the save event. No signals are created,
        /// deleted or renamed.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs args = e as MyEventArgs;

            HSUnit newUnit = (HSUnit)sender;
            int unitIndex = (int)args.Args[0];

            //If no changes detected
            if (JalvirixHS.HSUnitsEqual(newUnit, mExternal._unitList[unitIndex]))
                return;
            this.mExternal._unitList[unitIndex] = newUnit;
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Matches on unitID only, so outdoor and broadcast objects, which have unitID -1, are left
        /// in place.
        /// </summary>
        private void DeleteUnitSignals(HSUnit unit)
        {
            //Deleting any signal already in the list that belongs to the unit we want to delete
            foreach (var thisObject in mExternal._hiObjects.Where(x => x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID))
            {
                DeleteObject(thisObject.configID);
            }
        }

        /// <summary>
        /// A gap of 38 configIDs is opened after the last object of any lower-indexed unit, and the
        /// unit's signals are written into it. The count has to match the 38 objects that
        /// CreateSignalsWithParams creates.
        /// </summary>
        private void CreateUnitSignals(HSUnit unit)
        {

            //Position to create the objects in Signal List
            int insertID = CalculteIdToInsert(unit.idx);
            //How much signals to create
            int numSignalsToAdd = GetSignalsToAdd(unit);

            // Example: with broadcast objects at 0..4, one outdoor block at 5..12 and no lower
            // indoor unit, insertID is 13 and the new unit occupies 13..50.
            mInternal.IncrementIdxConfig(insertID - 1, numSignalsToAdd);
            mExternal.IncrementIdxConfig(insertID - 1, numSignalsToAdd);

            CreateSignalsWithParams(unit, insertID);
            //Ordenamos Lista
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }


        /// <summary>
        /// The 38 BACnet objects and the 38 bus objects have to stay in the same signal order,
        /// because the two lists are paired by index.
        /// </summary>
        private void CreateSignalsWithParams(HSUnit unit, int configID = -1)
        {
            int crConfigID;
            if (configID == -1)
                crConfigID = mInternal._bacObjects.Count;
            else
                crConfigID = configID;

            // Indoor objects are active and not virtual. The multistate outputs carry a last
            // argument of 0 for mode, 2 for fan and 1 for vane, matching the numbers of the
            // operations and remaps that InitializeConversions creates. Each of those remaps has
            // as many entries as the state text set of the same signal.
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ONOFF_S, crConfigID++, BACNetType.BI, true, -1, 0, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ONOFF_C, crConfigID++, BACNetType.BO, true, -1, 0, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_MODE_S, crConfigID++, BACNetType.MI, true, -1, 0, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_MODE_C, crConfigID++, BACNetType.MO, true, -1, 0, false, false, 0);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_SETPOINT_S, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_SETPOINT_C, crConfigID++, BACNetType.AO, true, -1, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_FANSPEED_S, crConfigID++, BACNetType.MI, true, -1, 1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_FANSPEED_C, crConfigID++, BACNetType.MO, true, -1, 1, false, false, 2);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_VANEPOS_S, crConfigID++, BACNetType.MI, true, -1, 2, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_VANEPOS_C, crConfigID++, BACNetType.MO, true, -1, 2, false, false, 1);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_REMOTETEMP, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_INLETTEMP, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_OUTLETTEMP, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_GASPIPE, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_LIQUIDPIPE, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ERRORCODE, crConfigID++, BACNetType.AI, true, 92, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_FILTERSIGN, crConfigID++, BACNetType.BI, true, -1, 1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_FILTERRESET, crConfigID++, BACNetType.BO, true, -1, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_COMMSTATUS, crConfigID++, BACNetType.BI, true, -1, 2, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_ONOFF_RC_S, crConfigID++, BACNetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_ONOFF_RC_C, crConfigID++, BACNetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_MODE_RC_S, crConfigID++, BACNetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_MODE_RC_C, crConfigID++, BACNetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_SETPOINT_RC_S, crConfigID++, BACNetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_SETPOINT_RC_C, crConfigID++, BACNetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_FAN_RC_S, crConfigID++, BACNetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ALLOW_FAN_RC_C, crConfigID++, BACNetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_TYPE, crConfigID++, BACNetType.MI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_ADDRESS, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_SYSADDRESS, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_DEHUM, crConfigID++, BACNetType.BI, true, -1, 4, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_DEHUM_CORRECT_S, crConfigID++, BACNetType.MI, true, -1, 4, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_DEHUM_CORRECT_C, crConfigID++, BACNetType.MO, true, -1, 4, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_COMP_STOPCAUSE, crConfigID++, BACNetType.AI, true, 92, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_VALVE_OPEN, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_OPCONDITION, crConfigID++, BACNetType.MI, true, -1, 5, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_SW_TEMP, crConfigID++, BACNetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit.idx, -1, SIG_BAC_HI_SW_CONFIG, crConfigID++, BACNetType.BI, true, -1, 7, false, false);

            if (configID == -1)
                crConfigID = mExternal._hiObjects.Count;
            else
                crConfigID = configID;

            // The seventh argument is true for each status (_S) entry and false for each command
            // (_C) entry. The mode, fan and vane status entries also carry the same conversion
            // numbers as their BACnet outputs, followed by true.
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 0, SIG_BAC_HI_ONOFF_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 0, SIG_BAC_HI_ONOFF_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 1, SIG_BAC_HI_MODE_S, 0, true);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 1, SIG_BAC_HI_MODE_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 2, SIG_BAC_HI_SETPOINT_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 2, SIG_BAC_HI_SETPOINT_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 3, SIG_BAC_HI_FANSPEED_S, 2, true);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 3, SIG_BAC_HI_FANSPEED_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 4, SIG_BAC_HI_VANEPOS_S, 1, true);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 4, SIG_BAC_HI_VANEPOS_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 5, SIG_BAC_HI_REMOTETEMP);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 6, SIG_BAC_HI_INLETTEMP);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 7, SIG_BAC_HI_OUTLETTEMP);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 8, SIG_BAC_HI_GASPIPE);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 9, SIG_BAC_HI_LIQUIDPIPE);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 10, SIG_BAC_HI_ERRORCODE);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 11, SIG_BAC_HI_FILTERSIGN);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 12, SIG_BAC_HI_FILTERRESET);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 13, SIG_BAC_HI_COMMSTATUS);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 14, SIG_BAC_HI_ALLOW_ONOFF_RC_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 14, SIG_BAC_HI_ALLOW_ONOFF_RC_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 15, SIG_BAC_HI_ALLOW_MODE_RC_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 15, SIG_BAC_HI_ALLOW_MODE_RC_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 16, SIG_BAC_HI_ALLOW_SETPOINT_RC_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 16, SIG_BAC_HI_ALLOW_SETPOINT_RC_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 17, SIG_BAC_HI_ALLOW_FAN_RC_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 17, SIG_BAC_HI_ALLOW_FAN_RC_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 18, SIG_BAC_HI_TYPE);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 19, SIG_BAC_HI_ADDRESS);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 20, SIG_BAC_HI_SYSADDRESS);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 21, SIG_BAC_HI_DEHUM);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 22, SIG_BAC_HI_DEHUM_CORRECT_S);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, false, 22, SIG_BAC_HI_DEHUM_CORRECT_C);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 23, SIG_BAC_HI_COMP_STOPCAUSE);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 24, SIG_BAC_HI_VALVE_OPEN);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 25, SIG_BAC_HI_OPCONDITION);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 26, SIG_BAC_HI_SW_TEMP);
            mExternal.CreateHIObject(crConfigID, crConfigID++, unit.idx, -1, false, true, true, 27, SIG_BAC_HI_SW_CONFIG);
        }

        /// <summary>
        /// Creates the five broadcast outputs, marked virtual and general, and their bus partners
        /// at the same configIDs starting at position. With -1, both start at the BACnet list
        /// count.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
           
            int crConfigID;
            if (position == -1)
                crConfigID = mInternal._bacObjects.Count;
            else
                crConfigID = position;

            //BacNet

            CreateHSBacNetObject(-1, -1, SIG_BAC_HI_GLOBAL_ONOFF, crConfigID++, BACNetType.BO, true, -1, -1, true, true);
            // The mode, fan and vane outputs use the same conversion numbers as the indoor command
            // objects: 0, 2 and 1.
            CreateHSBacNetObject(-1, -1, SIG_BAC_HI_GLOBAL_MODE, crConfigID++, BACNetType.MO, true, -1, -1, true, true, 0);
            CreateHSBacNetObject(-1, -1, SIG_BAC_HI_GLOBAL_FANSPEED, crConfigID++, BACNetType.MO, true, -1, -1, true, true, 2);
            CreateHSBacNetObject(-1, -1, SIG_BAC_HI_GLOBAL_VANEPOS, crConfigID++, BACNetType.MO, true, -1, -1, true, true, 1);
            CreateHSBacNetObject(-1, -1, SIG_BAC_HI_GLOBAL_SETPOINT, crConfigID++, BACNetType.AO, true, 62, -1, true, true);

            //HS
            if (position == -1)
                crConfigID = mInternal._bacObjects.Count;
            else
                crConfigID = position;

            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, -1, true, true, false, 0, SIG_BAC_HI_GLOBAL_ONOFF);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, -1, true, true, false, 1, SIG_BAC_HI_GLOBAL_MODE);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, -1, true, true, false, 2, SIG_BAC_HI_GLOBAL_FANSPEED);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, -1, true, true, false, 3, SIG_BAC_HI_GLOBAL_VANEPOS);
            mExternal.CreateHIObject(crConfigID, crConfigID++, -1, -1, true, true, false, 4, SIG_BAC_HI_GLOBAL_SETPOINT);
        }
        /// <summary>
        /// Derives the instance number, the default name and the allowed-values text from the unit,
        /// outdoor unit and signal, then has the BACnet side create the object with cfgID in both
        /// of its ID arguments.
        /// </summary>
        private void CreateHSBacNetObject(int unitIdx, int ouIndex, int idxSignal, int cfgID,
            BACNetType type, bool active, int units, int stateIndex, bool isVirtual, bool isGeneral, int conversionID=-1,bool conversionInverted=false)
        {

            int bacInstance = GetBACInstanceFromHIUnit(unitIdx, idxSignal, ouIndex);
            mInternal.CreateBacNetObject(GetBACNameFromIndex(unitIdx, idxSignal, ouIndex),  type,  active,  units,  stateIndex,  -1, "",  cfgID,  cfgID,  isVirtual,  true,  bacInstance,  -1, isGeneral,GetAllowedValues(unitIdx,ouIndex,idxSignal),conversionID,conversionInverted);
        }

        /// <summary>
        /// Instance numbers: broadcast signals use 0..2; indoor signals use (unit + 1) * 100 plus
        /// an offset, so unit 2's inlet temperature is 302; outdoor signals use 20000 + outdoor
        /// unit * 25 plus an offset, so outdoor unit 1's suction pressure is 20031. Offsets are
        /// reused across signals of different object types.
        /// </summary>
        private int GetBACInstanceFromHIUnit(int unitIndex, int signalIndex = 0, int ouIndex = -1)
        {
            int retObj;
            // Broadcast on/off, mode and setpoint all use instance 0, and fan and vane use 1 and
            // 2. These are different object types (BO, MO and AO), so the numbers repeat across
            // types.
            if (ouIndex == -1 && unitIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_BAC_HI_GLOBAL_ONOFF:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_GLOBAL_MODE:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_GLOBAL_FANSPEED:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_GLOBAL_VANEPOS:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_GLOBAL_SETPOINT:
                        retObj = 0;
                        break;
                    default:
                        retObj = 0;
                        break;
                }
                return retObj;
            }
            else if (ouIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_BAC_HI_ONOFF_S:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_ONOFF_C:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_MODE_S:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_MODE_C:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_SETPOINT_S:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_SETPOINT_C:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_FANSPEED_S:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_FANSPEED_C:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_VANEPOS_S:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_VANEPOS_C:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_REMOTETEMP:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_INLETTEMP:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_OUTLETTEMP:
                        retObj = 3;
                        break;
                    case SIG_BAC_HI_GASPIPE:
                        retObj = 4;
                        break;
                    case SIG_BAC_HI_LIQUIDPIPE:
                        retObj = 5;
                        break;
                    case SIG_BAC_HI_ERRORCODE:
                        retObj = 6;
                        break;
                    case SIG_BAC_HI_FILTERSIGN:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_FILTERRESET:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_COMMSTATUS:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_ALLOW_ONOFF_RC_S:
                        retObj = 3;
                        break;
                    case SIG_BAC_HI_ALLOW_ONOFF_RC_C:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_ALLOW_MODE_RC_S:
                        retObj = 4;
                        break;
                    case SIG_BAC_HI_ALLOW_MODE_RC_C:
                        retObj = 3;
                        break;
                    case SIG_BAC_HI_ALLOW_SETPOINT_RC_S:
                        retObj = 5;
                        break;
                    case SIG_BAC_HI_ALLOW_SETPOINT_RC_C:
                        retObj = 4;
                        break;
                    case SIG_BAC_HI_ALLOW_FAN_RC_S:
                        retObj = 6;
                        break;
                    case SIG_BAC_HI_ALLOW_FAN_RC_C:
                        retObj = 5;
                        break;
                    case SIG_BAC_HI_TYPE:
                        retObj = 3;
                        break;
                    case SIG_BAC_HI_ADDRESS:
                        retObj = 7;
                        break;
                    case SIG_BAC_HI_SYSADDRESS:
                        retObj = 8;
                        break;
                    case SIG_BAC_HI_DEHUM:
                        retObj = 7;
                        break;
                    case SIG_BAC_HI_DEHUM_CORRECT_S:
                        retObj = 4;
                        break;
                    case SIG_BAC_HI_DEHUM_CORRECT_C:
                        retObj = 3;
                        break;
                    case SIG_BAC_HI_COMP_STOPCAUSE:
                        retObj = 9;
                        break;
                    case SIG_BAC_HI_VALVE_OPEN:
                        retObj = 10;
                        break;
                    case SIG_BAC_HI_OPCONDITION:
                        retObj = 5;
                        break;
                    case SIG_BAC_HI_SW_TEMP:
                        retObj = 11;
                        break;
                    case SIG_BAC_HI_SW_CONFIG:
                        retObj = 8;
                        break;
                    default:
                        retObj = 0;
                        break;
                }
                // unitIndex is 0-based, so the first unit starts at instance 100.
                return (((unitIndex + 1) * 100) + retObj);
            }
            else if (unitIndex == -1)
            {
                // Example: outdoor unit 2, discharge pressure: 2 * 25 = 50, plus offset 5, gives
                // 20055.
                int ouInstance = ouIndex * 25;
                switch (signalIndex)
                {
                    case SIG_BAC_HI_OU_AIRTEMP_S:
                        retObj = 0;
                        break;
                    case SIG_BAC_HI_OU_TOPTEMP_S:
                        retObj = 1;
                        break;
                    case SIG_BAC_HI_OU_REALFREQ_S:
                        retObj = 2;
                        break;
                    case SIG_BAC_HI_OU_CURRENT_S:
                        retObj = 3;
                        break;
                    case SIG_BAC_HI_OU_VALVEOPEN_S:
                        retObj = 4;
                        break;
                    case SIG_BAC_HI_OU_DISCHPRESS_S:
                        retObj = 5;
                        break;
                    case SIG_BAC_HI_OU_SUCTPRESS_S:
                        retObj = 6;
                        break;
                    case SIG_BAC_HI_OU_COMERROR:
                        retObj = 0;
                        break;
                    default:
                        retObj = 0;
                        break;
                }

                return 20000 + ouInstance + retObj;
            }

            // Reached only when both indexes are set, and it returns the outdoor index unchanged.
            return ouIndex;
        }

        /// <summary>
        /// Indoor names follow "OxxUyy_" plus the signal name, with 1-based two-digit numbers. For
        /// example, outdoor 0 and indoor 4 give "O01U05_". Outdoor names have no separator before
        /// the signal text. Unknown signals give "".
        /// </summary>
        private string GetBACNameFromIndex(int unitIdx, int signalSpecIndex, int outdoorIndex=-1)
        {
            if (unitIdx != -1)
            {
                // unitIdx is used as a position in _unitList.
                HSUnit unit = mExternal._unitList[unitIdx];
                string defTempName = "O" + (unit.outdoorUnit + 1).ToString("00") + "U" + (unit.indoorUnit + 1).ToString("00") +"_";
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_ONOFF_S):
                        return defTempName + "On/Off_S";
                    case (SIG_BAC_HI_ONOFF_C):
                        return defTempName + "On/Off_C";
                    case (SIG_BAC_HI_MODE_S):
                        return defTempName + "Mode_S";
                    case (SIG_BAC_HI_MODE_C):
                        return defTempName + "Mode_C";
                    case (SIG_BAC_HI_SETPOINT_S):
                        return defTempName + "Setpoint_S";
                    case (SIG_BAC_HI_SETPOINT_C):
                        return defTempName + "Setpoint_C";
                    case (SIG_BAC_HI_FANSPEED_S):
                        return defTempName + "FanSpeed_S";
                    case (SIG_BAC_HI_FANSPEED_C):
                        return defTempName + "FanSpeed_C";
                    case (SIG_BAC_HI_VANEPOS_S):
                        return defTempName + "Vane Position_S";
                    case (SIG_BAC_HI_VANEPOS_C):
                        return defTempName + "Vane Position_C";
                    case (SIG_BAC_HI_REMOTETEMP):
                        return defTempName + "Remote Sensor Temp.";
                    case (SIG_BAC_HI_INLETTEMP):
                        return defTempName + "Inlet Temp.";
                    case (SIG_BAC_HI_OUTLETTEMP):
                        return defTempName + "Outlet Temp.";
                    case (SIG_BAC_HI_GASPIPE):
                        return defTempName + "GasPipe Temp.";
                    case (SIG_BAC_HI_LIQUIDPIPE):
                        return defTempName + "LiquidPipe Temp.";
                    case (SIG_BAC_HI_ERRORCODE):
                        return defTempName + "Unit Error code";
                    case (SIG_BAC_HI_FILTERSIGN):
                        return defTempName + "FilterSign";
                    case (SIG_BAC_HI_FILTERRESET):
                        return defTempName + "FilterReset";
                    case (SIG_BAC_HI_COMMSTATUS):
                        return defTempName + "Communication Status";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_S):
                        return defTempName + "Allow On/Off from RC_S";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_C):
                        return defTempName + "Allow On/Off from RC_C";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_S):
                        return defTempName + "Allow Mode from RC_S";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_C):
                        return defTempName + "Allow Mode from RC_C";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_S):
                        return defTempName + "Allow Setpoint from RC_S";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_C):
                        return defTempName + "Allow Setpoint from RC_C";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_S):
                        return defTempName + "Allow Fan from RC_S";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_C):
                        return defTempName + "Allow Fan from RC_C";
                    case (SIG_BAC_HI_TYPE):
                        return defTempName + "Unit type";
                    case (SIG_BAC_HI_ADDRESS):
                        return defTempName + "Unit Address";
                    case (SIG_BAC_HI_SYSADDRESS):
                        return defTempName + "System Address";
                    case (SIG_BAC_HI_DEHUM):
                        return defTempName + "Dehumidification";
                    case (SIG_BAC_HI_DEHUM_CORRECT_S):
                        return defTempName + "Dehum. Correction_S";
                    case (SIG_BAC_HI_DEHUM_CORRECT_C):
                        return defTempName + "Dehum. Correction_C";
                    case (SIG_BAC_HI_COMP_STOPCAUSE):
                        return defTempName + "Comp. Stop Cause";
                    case (SIG_BAC_HI_VALVE_OPEN):
                        return defTempName + "Exp. Valve Open";
                    case (SIG_BAC_HI_OPCONDITION):
                        return defTempName + "Operat. Condition";
                    case (SIG_BAC_HI_SW_TEMP):
                        return defTempName + "RC SW Temp.";
                    case (SIG_BAC_HI_SW_CONFIG):
                        return defTempName + "RC SW Config";
                    default:
                        break;
                }
            }
            else if (outdoorIndex != -1)
            {
                string defTempName = "O" + (outdoorIndex + 1).ToString("00");
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_OU_AIRTEMP_S):
                        return defTempName + "Outdoor Air Temp.";
                    case (SIG_BAC_HI_OU_TOPTEMP_S):
                        return defTempName + "Comp.Top Temp.";
                    case (SIG_BAC_HI_OU_REALFREQ_S):
                        return defTempName + "Total Real Comp. Freq.";
                    case (SIG_BAC_HI_OU_CURRENT_S):
                        return defTempName + "Total Comp. Current";
                    case (SIG_BAC_HI_OU_VALVEOPEN_S):
                        return defTempName + "Out Exp. Valve 1 Open";
                    case (SIG_BAC_HI_OU_DISCHPRESS_S):
                        return defTempName + "Discharge Pressure";
                    case (SIG_BAC_HI_OU_SUCTPRESS_S):
                        return defTempName + "Suction Pressure";
                    case (SIG_BAC_HI_OU_COMERROR):
                        return defTempName + "Communication Status";
                    default:
                        break;
                }
            }

            //Broadcast
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_GLOBAL_ONOFF):
                        return "On/Off (all units)";
                    case (SIG_BAC_HI_GLOBAL_MODE):
                        return "Mode (all units)";
                    case (SIG_BAC_HI_GLOBAL_FANSPEED):
                        return "FanSpeed (all units)";
                    case (SIG_BAC_HI_GLOBAL_VANEPOS):
                        return "Vane Position (all units)";
                    case (SIG_BAC_HI_GLOBAL_SETPOINT):
                        return "Temperature Setpoint (all units)";
                    default:
                        break;
                }
            }
            return "";

        }
        #endregion

        /// <summary>
        /// This count must equal the number of objects CreateSignalsWithParams creates. Changing
        /// one without the other breaks the configID gap.
        /// </summary>
        private int GetSignalsToAdd(HSUnit unit)
        {
            return 38;
        }


        /// <summary>
        /// The insert point is one past the highest configID of any object whose unitID is below
        /// the selected unit. Broadcast and outdoor objects have unitID -1, so they always count as
        /// lower.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            //We have to relocate configID of all HSObjects prior to them
            List<HSObject> auxIUList = mExternal._hiObjects.Where(x => x.unitID < selectedUnit).ToList();
            if (auxIUList.Count == 0)
            {
                // An empty result means there are no broadcast, outdoor or lower indoor objects,
                // so the unit's block starts at configID 0.
                return 0;
            }
            else
            {

                HSObject lastHSObject = auxIUList.Where(x => x.unitID < selectedUnit).ToList().OrderByDescending(x => x.configID).First();
                return lastHSObject.configID + 1;
            }
        }

        /// <summary>
        /// BACnet visible columns are added with their own indexes, then the bus columns shifted by
        /// the BACnet column count, matching the layout of the combined grid.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {

            List<int> ret = new List<int>();
            int firstIndex = 0;
            mInternal.GetVisibleColumns(ret, firstIndex);

            firstIndex += mInternal.columnsCount;
            mExternal.GetVisibleColumns(ret, firstIndex);

            return ret;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> list = new List<DataGridViewColumn>();
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            // Conversions are switched off for this protocol, so no extra column is added.
            if (!ConversionsEnabled())
                return list;

            DataGridViewTextButtonColumn iuColumn = new DataGridViewTextButtonColumn();

            iuColumn.Name = QuameTix.Properties.Resources.column_conversions;
            iuColumn.ReadOnly = false;
            iuColumn.Width = 80;
            iuColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            iuColumn.Visible = false;
            iuColumn.CellTemplate = cell;
            iuColumn.ToolTipText = QuameTix.Properties.Resources.column_conversionTooltip;

            list.Add(iuColumn);
            return list;
        }

        /// <summary>
        /// Columns past both blocks allow multi-change. The bus check receives the combined-grid
        /// index as it is, not an index relative to its own block.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool retVal = true;
            if (columnIndex < mInternal.columnsCount)
            {
                retVal = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                retVal = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return retVal;
        }


        //Check if object is enabled to know color of Row
        public override bool IsEnabledObject(int objectID)
        {
            // objectID is used as an index into the full bus list, not as a BACnet object ID.
            if (mExternal.IsEnabledDevice(mExternal._hiObjects[objectID]))
                return true;
            return false;
        }

        /// <summary>
        /// Only the BACnet side is asked, so bus columns always pass this check.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;
            return true;
        }

        //Runtime options related to unique protocols
        public override bool IsFixedRows()
        {
            return true;
        }

        //Elementos específicos de cada uno de los protocolos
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
            return mInternal;
        }

        /// <summary>
        /// The new address is passed to the BACnet side's BBMD data, and the method returns true in
        /// every case.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// Uses the bus object's unit, outdoor unit and spec index to pick the BACnet-side
        /// allowed-values text for that row.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            HSObject crObject = mExternal._hiObjects[objIndex];
            return GetAllowedValues(crObject.unitID, crObject.OUid, crObject.signalSpecIndex);
        }

        /// <summary>
        /// The bus tooltip is keyed on the bus signal index, not the spec index, so its text comes
        /// from JalvirixHS's own table.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            HSObject crObject = mExternal._hiObjects[objIndex];
            return JalvirixHS.GetSignalAllowedValues(crObject.signalIndex, crObject.OUid, crObject.unitID);
        }


        /// <summary>
        /// Same three-way split as the naming code: both indexes at -1 means broadcast, any outdoor
        /// index selects the outdoor texts, and everything else is indoor. The argument order here
        /// is unit, outdoor unit, signal, unlike GetBACNameFromIndex.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_GLOBAL_ONOFF):
                        return "0-Off,1-On";
                    case (SIG_BAC_HI_GLOBAL_MODE):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_BAC_HI_GLOBAL_FANSPEED):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_BAC_HI_GLOBAL_VANEPOS):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_BAC_HI_GLOBAL_SETPOINT):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    default:
                        return "";
                }
            }
            else if (ouIndex != -1)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_OU_AIRTEMP_S):
                        return "-50..99 ºC";
                    case (SIG_BAC_HI_OU_TOPTEMP_S):
                        return "0..200 ºC";
                    case (SIG_BAC_HI_OU_REALFREQ_S):
                        return "0..255 Hz";
                    case (SIG_BAC_HI_OU_CURRENT_S):
                        return "0..255 A";
                    case (SIG_BAC_HI_OU_VALVEOPEN_S):
                        return "0..100 %";
                    case (SIG_BAC_HI_OU_DISCHPRESS_S):
                        return "-5.0..9.9 MPa";
                    case (SIG_BAC_HI_OU_SUCTPRESS_S):
                        return "-5.0..9.9 MPa";
                    case (SIG_BAC_HI_OU_COMERROR):
                        return "0-Not Exist, 1-Exist";
                    default:
                        return "";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_ONOFF_S):
                        return "0-Off,1-On";
                    case (SIG_BAC_HI_ONOFF_C):
                        return "0-Off,1-On";
                    case (SIG_BAC_HI_MODE_S):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_BAC_HI_MODE_C):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_BAC_HI_SETPOINT_S):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    case (SIG_BAC_HI_SETPOINT_C):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    case (SIG_BAC_HI_FANSPEED_S):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_BAC_HI_FANSPEED_C):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_BAC_HI_VANEPOS_S):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_BAC_HI_VANEPOS_C):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_BAC_HI_REMOTETEMP):
                        return "-63..63ºC";
                    case (SIG_BAC_HI_INLETTEMP):
                        return "-63..63ºC";
                    case (SIG_BAC_HI_OUTLETTEMP):
                        return "-63..63ºC";
                    case (SIG_BAC_HI_GASPIPE):
                        return "-63..63ºC";
                    case (SIG_BAC_HI_LIQUIDPIPE):
                        return "-63..63ºC";
                    case (SIG_BAC_HI_ERRORCODE):
                        return "Error code";
                    case (SIG_BAC_HI_FILTERSIGN):
                        return "0-Normal, 1-Alarm";
                    case (SIG_BAC_HI_FILTERRESET):
                        return "1-Reset";
                    case (SIG_BAC_HI_COMMSTATUS):
                        return "0-Not Exit, 1-Exist";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_S):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_C):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_S):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_C):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_S):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_C):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_S):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_C):
                        return "0-Allow, 1-Not allow";
                    case (SIG_BAC_HI_TYPE):
                        return "1:Not Defined,2-SS,3-FC,4-VRF,5-IU,6-ES";
                    case (SIG_BAC_HI_ADDRESS):
                        return "0..63";
                    case (SIG_BAC_HI_SYSADDRESS):
                        return "0..63";
                    case (SIG_BAC_HI_DEHUM):
                        return "0-Disabled, 1-Enabled";
                    case (SIG_BAC_HI_DEHUM_CORRECT_S):
                        return "1-0, 2-(-1), 3-(-2)";
                    case (SIG_BAC_HI_DEHUM_CORRECT_C):
                        return "1-0, 2-(-1), 3-(-2)";
                    case (SIG_BAC_HI_COMP_STOPCAUSE):
                        return "255-Operation Off, Other-See manual";
                    case (SIG_BAC_HI_VALVE_OPEN):
                        return "0..100";
                    case (SIG_BAC_HI_OPCONDITION):
                        return "1-Off, 2-Thermo Off, 3-Thermo On, 4-Alarm";
                    case (SIG_BAC_HI_SW_TEMP):
                        return "-63..63ºC";
                    case (SIG_BAC_HI_SW_CONFIG):
                        return "0-Without RCS, 1-With RCS";
                    default:
                        return "";
                }
            }
        }


        #region MULTIPLATFORM SUPPORT
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
                return true;
            return false;
        }
        /// <summary>
        /// State texts and conversions are reset to the defaults first, because the recreated
        /// objects refer to their indexes.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();
            InitializeStateTexts();
            //Backup signals.
            List<BACNetSrvObject> _userBACObjects = mInternal._bacObjects.ToList();
            // Copies of both lists are kept so that the user's settings can be matched to the
            // rebuilt objects afterwards.
            List<HSObject> _userHIObjects = mExternal._hiObjects.ToList();

            //Recreate signals
            InitializeUnits(mExternal._unitList, new EventArgs());
            // Broadcast objects are rebuilt after the units and inserted at configID 0, shifting
            // every unit and outdoor object up by five.
            InitializeBroadcastSignals();
            // User edits are copied back onto the rebuilt objects that have the same unit, outdoor
            // unit and signal indexes. Objects with no match lose their edits.
            RestoreUserConfig(_userBACObjects, _userHIObjects);
        }
        /// <summary>
        /// The two backup lists are paired by index, so entry i of each describes the same old
        /// object. The rebuilt BACnet object at the matching bus position takes the user's
        /// settings, while its type, instance number and configID come from the rebuild.
        /// </summary>
        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<HSObject> _userHIObjects)
        {
            // FindIndex returns the first match. If two backup entries share all four indexes,
            // both write to the same rebuilt object, and the later entry's settings remain.
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                //Buscamos coincidencia en objeto HI y anotamos su objectId
                int coincidenceId = mExternal._hiObjects.FindIndex(x => (x.unitID == _userHIObjects[i].unitID) && (x.OUid == _userHIObjects[i].OUid) && (x.signalSpecIndex == _userHIObjects[i].signalSpecIndex)&&(x.signalIndex == _userHIObjects[i].signalIndex));
                if (coincidenceId != -1)
                {
                    BACNetSrvObject crObj = mInternal._bacObjects[coincidenceId];
                    crObj.active = _userBACObjects[i].active;
                    crObj.name= _userBACObjects[i].name;
                    crObj.nc = _userBACObjects[i].nc;
                    crObj.relinquishDefault = _userBACObjects[i].relinquishDefault;
                    crObj.cov = _userBACObjects[i].cov;
                    crObj.isEvent = _userBACObjects[i].isEvent;
                    crObj.timeDelay = _userBACObjects[i].timeDelay;
                    crObj.eventEnable = _userBACObjects[i].eventEnable;
                    crObj.highLimit = _userBACObjects[i].highLimit;
                    crObj.lowLimit = _userBACObjects[i].lowLimit;
                    crObj.deadBand = _userBACObjects[i].deadBand;
                    crObj.highLimitEnabled = _userBACObjects[i].highLimitEnabled;
                    crObj.lowLimitEnabled = _userBACObjects[i].lowLimitEnabled;
                    crObj.alarmValueActive = _userBACObjects[i].alarmValueActive;
                    crObj.alarmValuesId = _userBACObjects[i].alarmValuesId;
                    crObj.faultValuesId = _userBACObjects[i].faultValuesId;


                    // The alarm and fault value lists are copied, so the rebuilt object does not
                    // share list instances with the backup.
                    crObj.alarmValues = _userBACObjects[i].alarmValues.ToList();
                    crObj.faultValues = _userBACObjects[i].faultValues.ToList();
                    crObj.feedbackValue = _userBACObjects[i].feedbackValue;

                    mInternal._bacObjects[coincidenceId] = crObj;
                }
            }
            
        }
        /// <summary>
        /// Clears operations, filters and remaps, then adds three LUT remap operations. Operation n
        /// is created with n as both its first and third argument.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));

            mRemappings.Clear();
            // Each table maps device values to state positions. For example, in remap 0 value 1
            // becomes 3, and in remap 1 value 0 becomes 7, which matches "Auto" as the last vane
            // state.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0,
                new float[] { 0, 1, 2, 3, 4 },
                new float[] { 0, 3, 2, 1, 4 }
            ));
            // Remap 1 has eight entries, one for each of the eight vane states. In remap 2, device
            // value 0 goes to position 4, which is "Auto" in fan text set 1.
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 8, 0, 0,
                new float[] { 0, 1, 2, 3, 4, 5, 6, 7 },
                new float[] { 7, 0, 1, 2, 3, 4, 5, 6 }
            ));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 5, 0, 0,
                new float[] { 0, 1, 2, 3, 4 },
                new float[] { 4, 0, 1, 2, 3 }
            ));
        }

        /// <summary>
        /// Replaces all state texts with six multistate sets, numbered 0..5, and eight binary sets,
        /// numbered 0..7.
        /// </summary>
        private void InitializeStateTexts()
        {
            mInternal._multiStateValues.Clear();
            mInternal._binaryStateValues.Clear();
            // Index order must match the stateIndex arguments used when the signals are created,
            // such as 0 for mode and 2 for vane position.
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(0, 5, new string[] { "Heat", "Dry", "Fan", "Cool", "Auto" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(1, 5, new string[] { "Low", "Mid", "High", "High+", "Auto" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(2, 8, new string[] { "Pos1", "Pos2", "Pos3", "Pos4", "Pos5", "Pos6", "Pos7", "Auto" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(3, 6, new string[] { "Not Defined", "SS", "FC", "VRF", "IU", "ES" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(4, 3, new string[] { "0", "-1", "-2" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(5, 4, new string[] { "Off", "Thermo Off", "Thermo On", "Alarm" }));
            // Binary set 2 serves both the indoor and the outdoor communication status objects.
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(0, "Off", "On"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(1, "Normal", "Alarm"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(2, "Not Exist", "Exist"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(3, "Allow", "Not Allow"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(4, "Disabled", "Enabled"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(5, "Stop", "Running"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(6, "Master", "Slave"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(7, "Without RCS", "With RCS"));
        }


        #endregion

        //For the Grid View Table maker
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            // cfgID and lastIndex are list positions. Any position outside the list, other than
            // cfgID equal to Count, throws, is logged and returns false.
            try
            {
                // No border is drawn after the last row. Otherwise a border starts wherever the
                // unit or outdoor unit changes between rows.
                if(cfgID== mExternal._hiObjects.Count)
                    return false;
                else if ((mExternal._hiObjects[cfgID].unitID != mExternal._hiObjects[lastIndex].unitID))
                {
                    return true;
                }
                else if(mExternal._hiObjects[cfgID].OUid != mExternal._hiObjects[lastIndex].OUid)
                {
                    return true;
                }
                else
                    return false;
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            
        }

        /// <summary>
        /// Row checks are passed on to each side unchanged, and the external check also receives
        /// whether the row is enabled.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue,out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // External column indexes are passed relative to the start of the external block.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            // Columns past both blocks always pass validation, with an empty message.
            return true;
        }
    }
}
