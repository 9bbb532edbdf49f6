/*
 * Keeps two parallel signal lists in step: Modbus-side objects in mInternal and SM-side objects in
 * mExternal. Position i in one list is treated as the same signal as position i in the other, and
 * each object's configID is kept equal to its list position. Signals are generated, not typed in:
 * 21 broadcast signals come first, then one communication-error signal per outdoor unit in use,
 * then a block for each enabled unit whose size depends on the unit type. Events from the external
 * form add, change or rebuild these blocks, and the grid learns of changes through the
 * UpdateSignalsGridView and UpdateNeedSave events. Before export, PreXBLActions builds enabled
 * subsets, links them both ways and fills the conversion table; the console helpers then use those
 * subsets to build "0MS:"/"1SM:" request lines and to map replies back to configIDs.
 */
using DataGridViewAutoFilter;
using FileDlgExtenders;
using MetroFramework;
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    class JalvirixProjectMBSSM : JalvirixProject
    {
        //event from project
        public override event EventHandler UpdateSignalsGridView;
        /// <summary>
        /// These events are raised with Invoke and no null check, so the hosting form must
        /// subscribe before internal list changes, unit edits or imports fire them.
        /// UpdateThisSignalGridView passes the CellModification it received from mInternal as its
        /// sender, so handlers can find the one cell that changed.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;
        /// <summary>
        /// Raised whenever project data changes: unit edits, imports, auto-enumeration, conversion
        /// edits and serial setting changes. Handlers get either an empty string or the original
        /// sender.
        /// </summary>
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// The getter always reports SM_ACN_MBS and the setter discards any value, so this project
        /// type cannot be reassigned to another compatibility ID.
        /// </summary>
        public override CompID CompatibilityID { get => CompID.SM_ACN_MBS; set { } }
        /// <summary>
        /// Owns the Modbus object list (_mbsObjects), its enabled subset, its column layout and its
        /// serial/TCP settings. Every index into _mbsObjects is also used as the index into
        /// mExternal._smObjects.
        /// </summary>
        private InternalMBS mInternal;
        /// <summary>
        /// Owns the SM object list (_smObjects), the indoor unit list (_unitList), the enabled unit
        /// and outdoor unit lists built for export, and the unit and object limits set by the
        /// license methods.
        /// </summary>
        private ExternalSM mExternal;

        /// <summary>
        /// Signal numbers for the broadcast block that is shared by all units. When an object has
        /// neither a unit nor an outdoor unit, GetAddressFromSignal uses the signal number itself
        /// as the Modbus address, so GLOBAL_SETPOINT lands at 35 and GLOBAL_OU_ADDR_ERR at 16.
        /// </summary>
        private const int SIG_MBS_SM_GLOBAL_ON = 20;
        private const int SIG_MBS_SM_GLOBAL_OFF = 21;
        private const int SIG_MBS_SM_GLOBAL_MODE_AUTO = 22;
        private const int SIG_MBS_SM_GLOBAL_MODE_HEAT = 23;
        private const int SIG_MBS_SM_GLOBAL_MODE_DRY = 24;
        private const int SIG_MBS_SM_GLOBAL_MODE_FAN = 25;
        private const int SIG_MBS_SM_GLOBAL_MODE_COOL = 26;
        private const int SIG_MBS_SM_GLOBAL_MODE_COOLSTG = 27;
        private const int SIG_MBS_SM_GLOBAL_MODE_HEATSTG = 28;
        private const int SIG_MBS_SM_GLOBAL_FAN_AUTO = 29;
        private const int SIG_MBS_SM_GLOBAL_FAN_LOW = 30;
        private const int SIG_MBS_SM_GLOBAL_FAN_MID = 31;
        private const int SIG_MBS_SM_GLOBAL_FAN_HIGH = 32;
        private const int SIG_MBS_SM_GLOBAL_VANES_ON = 33;
        private const int SIG_MBS_SM_GLOBAL_VANES_OFF = 34;
        private const int SIG_MBS_SM_GLOBAL_SETPOINT = 35;
        private const int SIG_MBS_SM_GLOBAL_VENT_ON = 36;
        private const int SIG_MBS_SM_GLOBAL_VENT_OFF = 37;
        private const int SIG_MBS_SM_GLOBAL_HOTWATER_ON = 38;
        private const int SIG_MBS_SM_GLOBAL_HOTWATER_OFF = 39;
        /// <summary>
        /// Numbered 16, outside the 20..39 run of the other broadcast signals, so it gets address
        /// 16. CreateSignalsWithParamsBroadcast still creates it last, which makes it configID 20
        /// when the block starts at 0.
        /// </summary>
        private const int SIG_MBS_SM_GLOBAL_OU_ADDR_ERR = 16;
        /// <summary>
        /// The single signal made for each outdoor unit. Its name and allowed values come from the
        /// outdoor unit branch of GetSignalName and GetAllowedValues, not from its number.
        /// </summary>
        private const int SIG_MBS_SM_OU_COMMERR = 0;

        /// <summary>
        /// Per-unit signal numbers. They overlap the broadcast numbers (20 is both COMMSTATUS and
        /// GLOBAL_ON), so GetSignalName and GetAllowedValues look first at whether a unit or
        /// outdoor unit index is set and only then switch on the number. The same constants are
        /// also used as plain integers elsewhere: ParseChangeOfValue shifts by UNITERRORCODE (15)
        /// and DISCH_SETPOINT_HEAT_AHU (13), and VANEPOSITION (7) is passed as a conversion
        /// argument.
        /// </summary>
        private const int SIG_MBS_SM_ONOFF = 0;
        private const int SIG_MBS_SM_MODE_IUAHU = 2;
        /// <summary>
        /// HE, EHS/ERV+ and CHILLER modes get their own signal numbers 3, 4 and 5, but
        /// GetAddressFromSignal adds 1 for all of 2..5. Whichever mode variant a unit has, it sits
        /// at register base+1.
        /// </summary>
        private const int SIG_MBS_SM_MODE_HE = 3;
        private const int SIG_MBS_SM_MODE_EHSERVPLUS = 4;
        private const int SIG_MBS_SM_MODE_CHL = 5;
        private const int SIG_MBS_SM_FANSPEED = 6;
        private const int SIG_MBS_SM_VANEPOSITION = 7;
        private const int SIG_MBS_SM_TEMPSETPOINT = 8;
        private const int SIG_MBS_SM_AMBTEMP = 9;
        private const int SIG_MBS_SM_DISCH_SETPOINT_COOL_IU = 10;
        private const int SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU = 11;
        private const int SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU = 12;
        private const int SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU = 13;
        private const int SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP = 14;
        private const int SIG_MBS_SM_UNITERRORCODE = 15;
        private const int SIG_MBS_SM_ERROR_SLAVE_CHILLER = 16;
        private const int SIG_MBS_SM_SLAVE_CHILLER_INERROR = 17;
        private const int SIG_MBS_SM_FILTERALARM = 18;
        private const int SIG_MBS_SM_FILTERRESET = 19;
        private const int SIG_MBS_SM_COMMSTATUS = 20;
        private const int SIG_MBS_SM_RCDISABLEMENT = 21;
        private const int SIG_MBS_SM_BUZZERSOUND_ON = 22;
        private const int SIG_MBS_SM_BUZZERSOUND_OFF = 23;
        private const int SIG_MBS_SM_UNIT_TYPE = 24;
        private const int SIG_MBS_SM_HOTWATER_ONOFF = 25;
        private const int SIG_MBS_SM_HOTWATER_MODE_HEHT = 26;
        private const int SIG_MBS_SM_HOTWATER_MODE_EHS = 27;
        private const int SIG_MBS_SM_HOTWATER_SETPOINT_HE = 28;
        private const int SIG_MBS_SM_HOTWATER_SETPOINT_HT = 29;
        private const int SIG_MBS_SM_HOTWATER_SETPOINT_EHS = 30;
        private const int SIG_MBS_SM_HOTWATER_CURRTEMP = 31;
        private const int SIG_MBS_SM_WATERIN_TEMP = 32;
        private const int SIG_MBS_SM_WATEROUT_TEMP = 33;
        private const int SIG_MBS_SM_WATEROUT_SETPOINT_HE = 34;
        private const int SIG_MBS_SM_WATEROUT_SETPOINT_HT = 35;
        private const int SIG_MBS_SM_WATEROUT_SETPOINT_EHS = 36;
        private const int SIG_MBS_SM_WATEROUT_SETPOINT_CHILL = 37;
        private const int SIG_MBS_SM_WATEROUT_AVERAGE_TEMP = 38;
        private const int SIG_MBS_SM_VENT_ONOFF = 39;
        private const int SIG_MBS_SM_VENT_MODE = 40;
        private const int SIG_MBS_SM_VENT_FANSPEED = 41;

        /// <summary>
        /// CheckProject compares the string returned by CheckLicense against these two codes to
        /// choose the object-limit or unit-limit message.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        /// <summary>
        /// Nothing in this class assigns licenseType, so it keeps its default of 0. That makes
        /// UpdateProjectLicense always take its AUTO branch.
        /// </summary>
        private int licenseType;
        /// <summary>
        /// Matches the 21 objects that CreateSignalsWithParamsBroadcast creates and the 21 returned
        /// by GetSignalsToAddBroadcast, which is also the default insertion point for outdoor unit
        /// signals.
        /// </summary>
        public const int GLOBAL_SIGNALS_COUNT = 21;
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        /// <summary>
        /// Set only by InitializeComms and then handed to mExternal in LoadExternalConfigOptions.
        /// InitializeComms has to run first, or the form options are loaded with a null link.
        /// </summary>
        private SelroTor _mComm;
        /// <summary>
        /// Base construction runs first. The Modbus side is then created with false and its two
        /// grid events are forwarded through UpdateSignals and UpdateThisSignal, so changes made
        /// inside mInternal reach this project's subscribers. 0x00 is added to the inherited
        /// oemCodes list.
        /// </summary>
        public JalvirixProjectMBSSM(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalMBS(false);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal = new ExternalSM();

            oemCodes.Add(0x00);
        }
        /// <summary>
        /// XML load and save, and XBL node creation, are delegated to the side that owns the data.
        /// This class adds no fields of its own to the protocol nodes.
        /// </summary>
        public override void ParseInternalProtocol(System.Xml.XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }
        public override void ParseExternalProtocol(System.Xml.XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }
        public override System.Xml.XmlElement GetInternalXMLNode(ref System.Xml.XmlElement node, System.Xml.XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }
        public override System.Xml.XmlElement GetExternalXMLNode(ref System.Xml.XmlElement node, System.Xml.XmlDocument xDoc)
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
        /// Must run before export. It rebuilds every enabled list from scratch, keeps only objects
        /// whose Modbus entry is enabled, sorts them by register, links each Modbus object to its
        /// SM partner and back, builds the conversion table, and finally replaces each Modbus
        /// externalID with the SM identifier from ConstructSMExternalID. Disabled objects never
        /// enter the enabled lists, so they get no conversion and no identifier.
        /// </summary>
        public override void PreXBLActions()
        {
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mInternal._errorSignals = new List<MBSObject>();

            mExternal._enabledUnitList = new List<SMUnit>();
            mExternal._enabledOUUnits = new List<SM_OUUnit>();
            mExternal._enabledSMObjects = new List<SMObject>();

            // Index i is used in both lists, so the SM object added for each enabled Modbus object
            // is its parallel partner. Each Modbus copy records its position in the enabled list
            // as externalID, so the partner can still be found after sorting.
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                if (mInternal._mbsObjects[i].isEnabled)
                {
                    MBSObject temp = mInternal._mbsObjects[i];
                    temp.externalID  = (short)mInternal._enabledMbsObjects.Count;
                    mInternal._enabledMbsObjects.Add(temp);
                    mExternal._enabledSMObjects.Add(mExternal._smObjects[i]);
                }
            }
            // LINQ OrderBy is stable, so sorting by bit and then by address leaves the list
            // ordered by address with bit as the tie-break. Example: (address 101, bit 3) comes
            // before (101, 5), and both come after anything at address 100.
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.address).ToList();

            // Points each enabled SM object at the sorted position of its Modbus partner. Example:
            // enabled addresses 300, 100, 200 get externalIDs 0, 1, 2; after sorting the order is
            // 100, 200, 300, so SM[1] gets 0, SM[2] gets 1 and SM[0] gets 2.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++) 
            {
                short codeID = mInternal._enabledMbsObjects[i].externalID;
                if (codeID != -1)
                {
                    SMObject tempExternalObject = mExternal._enabledSMObjects[codeID];
                    tempExternalObject.externalID = (short)i;
                    mExternal._enabledSMObjects[codeID] = tempExternalObject;
                }
            }
            // The order matters. CreateConversionsTable indexes _enabledMbsObjects through each SM
            // externalID just set above, and the loop below still needs the Modbus externalID to
            // hold the pre-sort position before it is overwritten.
            CreateConversionsTable();
            mExternal.MountUnitsArray();
            //Create External ID on each MBS Object
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                MBSObject temp = mInternal._enabledMbsObjects[i];
                SMObject tempExObject = mExternal._enabledSMObjects[temp.externalID];
                int iuIndexReferenced = -1;
                int ouIndexReferenced = -1;
                // Unit objects use an indoor unit relative index, outdoor unit objects an outdoor
                // unit relative index, and broadcast objects (both IDs -1) pass -1 for both.
                if (tempExObject.unitID != -1)
                {
                    iuIndexReferenced = JalvirixSM.GetRelativeIUIndex(tempExObject, mExternal._enabledUnitList);
                }
                else if (tempExObject.OUid != -1)
                {
                    ouIndexReferenced = JalvirixSM.GetRelativeOUIndex(tempExObject, mExternal._enabledOUUnits);
                }
                // After this assignment externalID no longer holds a list position. It holds the
                // SM identifier, with the read-write flag set only for READWRITE objects.
                temp.externalID = JalvirixSM.ConstructSMExternalID(tempExObject, iuIndexReferenced, ouIndexReferenced, (temp.readWrite == MBSReadWrite.READWRITE) ? true : false);
                mInternal._enabledMbsObjects[i] = temp;
            }
        }
        /// <summary>
        /// Fills activeConversions with one entry per enabled object that has filters or
        /// operations, and stores the resulting index as that object's conversionID. 255 marks an
        /// object with no conversion. It relies on _enabledSMObjects[i].externalID already pointing
        /// into the sorted _enabledMbsObjects.
        /// </summary>
        private void CreateConversionsTable()
        {
            //Internal Conversions
            activeConversions = new List<Conversion>();
            // The remapping list rebuilt by InitializeConversions becomes the active mapping set
            // for the export.
            activeMappings = mRemappings;

            for (short i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                // 255 is the value kept when the object has neither filters nor operations.
                int conversionIndex = 255;
                if (mInternal._enabledMbsObjects[i].filterIDs.Count > 0 || mInternal._enabledMbsObjects[i].operationIDs.Count > 0)
                {
                    conversionIndex = JalvirixConversion.CreateConversionList(mInternal._enabledMbsObjects[i].filterIDs, mInternal._enabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MBSObject temp = mInternal._enabledMbsObjects[i];
                temp.conversionID = (short)conversionIndex;
                mInternal._enabledMbsObjects[i] = temp;
            }

            //External Conversions
            for (int i = 0; i < mExternal._enabledSMObjects.Count; i++)
            {
                int conversionIndex = 255;
                // The sorted index of the Modbus partner, set in PreXBLActions. It is used only to
                // check whether the partner has filters.
                int extIntDevIndex = mExternal._enabledSMObjects[i].externalID;
                // An SM object also gets a conversion entry when only its Modbus partner has
                // filters. In that case CreateConversionList is called with the SM object's own,
                // possibly empty, lists.
                if (mExternal._enabledSMObjects[i].filterIDs.Count > 0 ||
                    mExternal._enabledSMObjects[i].operationIDs.Count > 0 ||
                    mInternal._enabledMbsObjects[extIntDevIndex].filterIDs.Count > 0)
                {
                    conversionIndex = JalvirixConversion.CreateConversionList(mExternal._enabledSMObjects[i].filterIDs, mExternal._enabledSMObjects[i].operationIDs, mFilters, mOperations, activeConversions);

                }
                SMObject temp = mExternal._enabledSMObjects[i];
                temp.conversionID = (short)conversionIndex;
                mExternal._enabledSMObjects[i] = temp;
            }
        }
        /// <summary>
        /// Nothing has to happen after export, and the project parameters from XBL are accepted
        /// without changes.
        /// </summary>
        public override void PostXBLActions()
        {
            return;
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// Sets the unit and object limits from a numeric license string. Convert.ToInt32 throws on
        /// non-numeric text, and a null string converts to 0, which falls into the default branch.
        /// Example: "16" allows 16 units and 1500 objects on both sides; "32" also allows 1500
        /// objects.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int tempIUType;
            tempIUType = System.Convert.ToInt32(appLicense);
            // licenseType is never changed in this class, so this branch runs on every call.
            if (licenseType == 0)//AUTO
            {
                switch (tempIUType)
                {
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
                    case 16:
                        mExternal.maxUnits = 16;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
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
                    // Any other count, including 0 from a null license, sets all three limits to
                    // -1. GetMaxSignals then reports -1.
                    default:
                        mExternal.maxUnits = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies limits chosen by hand. selectedIndex is compared with unit counts, not list
        /// positions. There is no case for 16, so 16 goes to the default branch, which clears the
        /// limits to -1 and then, if a device license string is given, lets UpdateProjectLicense
        /// set them from that string.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            //Manual
            switch (selectedIndex)
            {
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
        /// Counts every object in the full Modbus list whose isEnabled flag is set, whether or not
        /// PreXBLActions has run.
        /// </summary>
        public override int GetActiveSignals()
        {
            int resultNumber = 0;
            foreach (MBSObject ibusObject in mInternal._mbsObjects)
            {
                if (ibusObject.isEnabled)
                {
                    resultNumber++;
                }
            }
            return resultNumber;
        }
        /// <summary>
        /// Returns the object limit set by the license methods, which is -1 when the license was
        /// not recognised.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns "-" for any license string; the license is not examined.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            return "-";
        }

        /// <summary>
        /// Forwards mInternal's grid refresh with an empty string as sender, so subscribers cannot
        /// tell which side raised it.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// mInternal raises this event with a CellModification as sender. The cast throws if
        /// another sender type ever arrives.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification cellMod = (CellModification)sender;
            UpdateThisSignalGridView.Invoke(cellMod, e);
        }
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Locks the columns that are generated from the unit signal layout: the Modbus
        /// description, length, format, address, bit and read/write columns, and the SM index,
        /// unit, indoor unit and outdoor unit columns. External columns are offset by
        /// mInternal.columnsCount because external cells follow the internal ones in the same row.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int externalID = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;

            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;
            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per Modbus object. Each row is filled by mInternal, then mExternal,
        /// then the conversion cell when conversions are on, then the read-only locks. Row i
        /// therefore always pairs _mbsObjects[i] with _smObjects[i].
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempDataRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref tempDataRow, i, true);
                    mExternal.PopulateRow(ref tempDataRow, i);

                    if (ConversionsEnabled())
                    {
                        this.PopulateExtraParameters(ref tempDataRow, i);
                    }
                    CheckThisRowSpecific(tempDataRow, -1, -1);
                    Color colorBack = this.GetRowBackColor(i);
                    Color colorFore = this.GetRowForeColor(i);
                    // Background colours are chosen in priority order: general beats virtual, and
                    // virtual beats a row whose second cell is true. Other rows keep the default
                    // style. The fore colour is set on every cell and greys out rows whose SM
                    // device is disabled.
                    foreach (DataGridViewCell cell in tempDataRow.Cells)
                    {
                        if (mInternal._mbsObjects[i].isGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._mbsObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(tempDataRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = colorFore;
                    }
                    rows.Add(tempDataRow);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building rows shows the error and returns an empty list, not a
                // partial grid.
                MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rows.Clear();
            }
            return rows;
        }

        /// <summary>
        /// Adds the conversions button cell for row i. The cell shows "Enabled" when either side
        /// has filters or operations and "-" otherwise. It is read-only on virtual rows, so their
        /// conversions cannot be edited from the grid.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //Add Selector Filters
            DataGridViewTextButtonCell dataCell = new DataGridViewTextButtonCell();
            dataCell = new DataGridViewTextButtonCell();
            dataCell.ButtonClickHandler += delegate (object o, TextButton.TextButtonEventArgs e)
            {
                // The handler does not trust the captured i. It reads the row number from column 0
                // of the selected cell's row, which is 1-based, and subtracts 1. This way the
                // handler follows the row even after rows have been moved.
                DataGridViewCell cellOri = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                i = Convert.ToInt32(cellOri.OwningRow.Cells[0].Value) - 1;

                ConversionObject intObj = JalvirixConversion.GetConversionObject(mInternal._mbsObjects[i]);
                ConversionObject extObj = JalvirixConversion.GetConversionObject(mExternal._smObjects[i]);
                // The dialog edits copies of both objects' conversions. Nothing changes unless it
                // returns with saveResults set.
                using (frmSelectConversion testForm = new frmSelectConversion(mFilters, mOperations, intObj, extObj, INTERNAL_PROTOCOLS.MBS, EXTERNAL_PROTOCOLS.SM))
                {
                    testForm.ShowDialog();
                    if (testForm.saveResults)
                    {
                        mInternal._mbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._mbsObjects[i], testForm.InternalObject);
                        mExternal._smObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._smObjects[i], testForm.ExternalObject);
                        // The internal side is checked first, then the external side. One
                        // non-empty list on either side marks the cell "Enabled".
                        if (testForm.InternalObject.filterIDs.Count != 0 || testForm.InternalObject.operationIDs.Count != 0)
                        {
                            e.Text = "Enabled";
                        }
                        else if (testForm.ExternalObject.filterIDs.Count != 0 || testForm.ExternalObject.operationIDs.Count != 0)
                        {
                            e.Text = "Enabled";
                        }
                        else
                        {
                            e.Text = "-";
                        }
                        UpdateNeedSave.Invoke("", e);
                    }
                }
                // The click is marked handled whether the dialog was saved or cancelled.
                e.Handled = true;
            };
            if (mInternal._mbsObjects[i].filterIDs.Count != 0 || mInternal._mbsObjects[i].operationIDs.Count != 0)
            {
                dataCell.Value = "Enabled";
            }
            else if (mExternal._smObjects[i].filterIDs.Count != 0 || mExternal._smObjects[i].operationIDs.Count != 0)
            {
                dataCell.Value = "Enabled";
            }
            else
            {
                dataCell.Value = "-";
            }
            row.Cells.Add(dataCell);

            if (mInternal._mbsObjects[i].isVirtual)
            {
                dataCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes an edited grid row back to the model. The first columnsInternal cells go to
        /// mInternal and the rest of the external range goes to mExternal. Both use the same object
        /// index.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempRow = new DataGridViewRow();

            // Column 0 holds the 1-based row number, so 1 is subtracted to get the list index.
            // Example: a row showing 5 updates _mbsObjects[4] and _smObjects[4].
            int externalID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < columnsInternal; i++)
            {
                // The cell is cloned and its Value is then set explicitly, so the temporary row
                // carries the current value without being tied to the grid that owns the original
                // cell.
                DataGridViewCell dgvCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                dgvCell.Value = oldDataRow.Cells[i].Value;
                tempRow.Cells.Add(dgvCell);
            }
            mInternal.SaveThisRow(tempRow, externalID);

            tempRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell dataCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                dataCell.Value = oldDataRow.Cells[i].Value;

                tempRow.Cells.Add(dataCell);
            }
            mExternal.SaveThisRow(tempRow, externalID);
        }

        /// <summary>
        /// Removes the object at index from both lists at once, resyncs both counts, and renumbers
        /// configID and externalID to match each object's new position. The callers all rely on
        /// configID being the list position: they delete by passing configID as the index, and they
        /// delete in descending configID order so the IDs they collected beforehand stay valid.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._mbsObjects.RemoveAt(index);
            mExternal._smObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject temp = mInternal._mbsObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mInternal._mbsObjects[i] = temp;

            }
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject temp = mExternal._smObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mExternal._smObjects[i] = temp;
            }
        }

        /// <summary>
        /// Fixed objects cannot be removed. Every object made by CreateSMMBSObject is created with
        /// isFixed true.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._mbsObjects[index].isFixed)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._mbsObjects[index].isVirtual)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public override bool IsGeneralRow(int index)
        {
            if (mInternal._mbsObjects[index].isGeneral)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Greys out a row when mExternal says the SM device behind it is not enabled.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._smObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// Swaps the object at index with its neighbour in both lists. configIDs are adjusted by ±1
        /// so they keep matching their new positions. The caller must not move the last row down or
        /// the first row up, because index±1 would then fall outside the list.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            MBSObject tempMBS = mInternal._mbsObjects[index];
            SMObject tempSMServer = mExternal._smObjects[index];
            if (moveDown)
            {
                // Example of moving down from index 4: the object moving down goes from configID 4
                // to 5 and its neighbour from 5 to 4, then both swap places in both lists.
                MBSObject tempMBSAux = mInternal._mbsObjects[index + 1];
                tempMBS.configID++;
                tempMBSAux.configID--;
                SMObject tempSMServerAux = mExternal._smObjects[index + 1];
                tempSMServer.configID++;
                tempSMServerAux.configID--;

                mInternal._mbsObjects[index] = tempMBSAux;
                mInternal._mbsObjects[index + 1] = tempMBS;
                mExternal._smObjects[index] = tempSMServerAux;
                mExternal._smObjects[index + 1] = tempSMServer;
            }
            else
            {
                MBSObject tempMBSAux = mInternal._mbsObjects[index - 1];
                tempMBS.configID--;
                tempMBSAux.configID++;
                SMObject tempSMServerAux = mExternal._smObjects[index - 1];
                tempSMServer.configID--;
                tempSMServerAux.configID++;

                mInternal._mbsObjects[index] = tempMBSAux;
                mInternal._mbsObjects[index - 1] = tempMBS;
                mExternal._smObjects[index] = tempSMServerAux;
                mExternal._smObjects[index - 1] = tempSMServer;
            }
            return;
        }

        /// <summary>
        /// Checks run in order: Modbus parameters, then SM parameters, then the license limits,
        /// then the objects. The first failure returns its message. "0" means success, but only
        /// when firstError is still -1 after the checks.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!mInternal.CheckMBSParams())
            {
                return "Error checking MBS parameters";
            }
            string result;
            // mExternal returns "0" on success. Any other string is passed up as the error, and it
            // may have set firstError.
            if ((result = mExternal.CheckSMParams(ref firstError)) != "0")
            {
                return result;
            }
            // The object and unit limits appear in the messages exactly as set by the license
            // methods, including -1.
            result = CheckLicense();
            if (result == ERROR_MAXOBJECTS)
            {
                return QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            else if (result == ERROR_MAXUNITS)
            {
                return QuameTix.Properties.Resources.error_mbus_maxDevices + mExternal.maxUnits.ToString();
            }
            result = CheckObjects(ref firstError);
            // Success is decided by firstError, not by result, because CheckObjects returns "0"
            // without touching firstError.
            if (firstError == -1)
            {
                //No errors detected
                return "0";
            }
            else
            {
                return result;
            }
        }
        private string CheckObjects(ref int firstError)
        {
            return "0";
        }

        /// <summary>
        /// Drops filter and operation references whose id is past the end of the current filter or
        /// operation list, on both sides. Example: with 3 filters, an object referencing ids {0, 4,
        /// 2} keeps {0, 2}.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject temp = mInternal._mbsObjects[i];
                // The loops run from the end of each list so that RemoveAt does not shift entries
                // that have not been checked yet.
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > (mFilters.Count - 1))
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].id > (mOperations.Count - 1))
                    {
                        temp.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._mbsObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject temp = mExternal._smObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > (mFilters.Count - 1))
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].id > (mOperations.Count - 1))
                    {
                        temp.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._smObjects[i] = temp;
            }
        }

        private string CheckLicense()
        {
            return "OK";
        }
        /// <summary>
        /// Hides two controls in the signals toolbar and routes its auto-enumeration requests to
        /// AutoEnumRegister. The returned control is the same instance that was passed in.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }

        /// <summary>
        /// The sender must be an AutoEnumStruct and Args[0] the selected grid cells. The last
        /// argument passed to mInternal is 0. The save flag is raised only when mInternal reports
        /// that it changed something.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct chStruct = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection exCell = (DataGridViewSelectedCellCollection)e.Args[0];
            if (mInternal.AutoEnumRegisters(chStruct.startIndex, chStruct.increment, exCell, 0))
            {
                UpdateNeedSave.Invoke(sender, e);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Swaps the row numbers shown in column 0 and in the first external column (offset
        /// mInternal.columnsCount) between two adjacent grid rows. Both directions run the same
        /// steps, because the caller supplies the neighbour in nextRow. The numbers are written
        /// back as strings.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            int tempIndex;
            if (move_down)
            {
                tempIndex = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = tempIndex.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tempIndex.ToString();
            }
            else
            {
                tempIndex = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = tempIndex.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tempIndex.ToString();
            }
        }

        /// <summary>
        /// Prepares the Modbus settings form for embedding: it is made a non-top-level control that
        /// fills its host. Its setting changes go to UpdateInfoInternal, and the byte order and
        /// update mode controls are disabled.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS frmIntMBS = (frmInternalMBS)GetInternalForm();
            frmIntMBS.UpdateInfo += UpdateInfoInternal;
            frmIntMBS.TopLevel = false;
            frmIntMBS.AutoScroll = true;
            frmIntMBS.Dock = DockStyle.Fill;
            frmIntMBS.SetByteOrderEnabled(false);
            frmIntMBS.SetUpdateModeEnabled(false);
            return frmIntMBS;
        }
        /// <summary>
        /// Wires the four unit-related events of the SM form to the handlers that rebuild signal
        /// blocks, then prepares the form for embedding like the internal one.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalSM frmInt = (frmExternalSM)GetExternalForm();
            frmInt.ModifyUnitNoUpdate += new EventHandler<MyEventArgs>(ModifyUnitNoUpdate);
            frmInt.AddRemoveUnit += new EventHandler<MyEventArgs>(AddRemoveUnit);
            frmInt.ModifyUnit += new EventHandler<MyEventArgs>(ModifyUnit);
            frmInt.InitializeUnits += new EventHandler(InitializeUnits);
            frmInt.TopLevel = false;
            frmInt.AutoScroll = true;
            frmInt.Dock = DockStyle.Fill;
            return frmInt;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS form = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(form, false);
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalSM form = (frmExternalSM)_form;
            mExternal.LoadFormOptions(form, _mComm);
        }
        /// <summary>
        /// Stores the link for later use by LoadExternalConfigOptions and passes the current unit
        /// limit to the form. That value is -1 if no license has been applied.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalSM form = (frmExternalSM)_form;
            _mComm = commObject;
            form.InitializeComms(_mComm);
            form.InitializeLicense(mExternal.maxUnits);
        }
        /// <summary>
        /// Turns one console change-of-value line into a configID and a value. Lines beginning with
        /// "0" answer "0MS:" requests and carry a position in _enabledMbsObjects. Other lines carry
        /// a packed SM identifier. On any exception both id and value are set to -1. An "inf" value
        /// returns early and leaves them unchanged.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.StartsWith("0"))
                {
                    // The check runs twice so that a "\r\n" ending is fully removed.
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    // Example: "0MS:00000003=21.5;x" splits at '=' into "0MS:00000003" and
                    // "21.5;x". The hex part after ':' is 3, so id becomes the configID of the
                    // fourth enabled Modbus object, and the value before ';' parses as 21.5.
                    var valueSplit = line.Split('=');
                    int indexMbsObj = Int32.Parse(valueSplit[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    id = mInternal._enabledMbsObjects[indexMbsObj].configID;
                    // A value of "f", or an empty one, is reported as 255 instead of being parsed.
                    if (valueSplit[1] == "f" || valueSplit[1] == "")
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        if (valueSplit[1].Split(';')[0] == "inf")
                        {
                            return;
                        }
                        // The invariant culture is used so that a '.' decimal separator parses the
                        // same on any machine locale.
                        value = float.Parse(valueSplit[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    var valueSplit = line.Split('=');
                    int indexSMObj = Int32.Parse(valueSplit[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    // Bit 15 (the shift uses UNITERRORCODE, which is 15) marks a broadcast signal.
                    // Example: hex "8014" is 0x8014; bit 15 is set, so the object is general, and
                    // the signal is 0x14 = 20.
                    bool isGeneral = (((indexSMObj & 0x8000) >> SIG_MBS_SM_UNITERRORCODE) == 1) ? true : false;
                    // Bit 13 (DISCH_SETPOINT_HEAT_AHU is 13) clear means indoor unit. Bits 6..12
                    // hold the unit index and bits 0..5 the signal. Example: 0x0085 is an indoor
                    // unit with index (0x80 >> 6) = 2 and signal 5. Example: 0x2045 is an outdoor
                    // unit with index 1 and signal 5.
                    bool isIU = (((indexSMObj & 0x2000) >> SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU) == 0) ? true : false;
                    int unitIndex = (int)((indexSMObj & 0x1FC0) >> 6);
                    int signalIndex = (int)(indexSMObj & 0x003F);

                    // The packed unit index is a position among the enabled units, so it is turned
                    // back into the unit's own idx before the search. Example: index 2 becomes
                    // _enabledUnitList[2].idx.
                    if (!isGeneral && unitIndex != -1 && isIU && mExternal._enabledUnitList.Count > unitIndex)
                    {
                        unitIndex = mExternal._enabledUnitList[unitIndex].idx;
                    }
                    SMObject sMObject;
                    if (isGeneral)
                    {
                        sMObject = mExternal._enabledSMObjects.Find(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex);
                    }
                    else if (isIU)
                    {
                        sMObject = mExternal._enabledSMObjects.Find(x => x.unitID == unitIndex && x.signalIndex == signalIndex);
                    }
                    else
                    {
                        // For outdoor units the packed index selects an entry in _enabledOUUnits,
                        // and that entry's address is what SM objects store as OUid.
                        int ouIndex = mExternal._enabledOUUnits[unitIndex].address;
                        sMObject = mExternal._enabledSMObjects.Find(x => x.OUid == ouIndex && x.signalIndex == signalIndex);
                    }
                    id = sMObject.configID;
                    // Unlike the Modbus branch, only "f" is mapped to 255 here. An empty value
                    // goes on to float.Parse.
                    if (valueSplit[1] == "f")
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        value = float.Parse(valueSplit[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any parse or lookup failure the error is logged and -1 is returned for both
                // outputs, so callers can tell a failed line from a real value.
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + ex.Message);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds a write line for the console. Column 1 addresses the Modbus side by the object's
        /// position in the enabled list and gets the prefix "0MS:". Any other column addresses the
        /// SM side through its relative unit index and gets the prefix "1SM:". An empty builder
        /// result, or any exception, gives an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string msg = "";
            try
            {
                if (columnIndex == 1)
                {
                    // The position is found by configID in the enabled list built by
                    // PreXBLActions. If that list is out of date, FindIndex can return -1.
                    msg = JalvirixModbus.CreateSignalViewerLineNoPrefix(mInternal._mbsObjects[id], mInternal._enabledMbsObjects.FindIndex(x => x.configID == mInternal._mbsObjects[id].configID), value);
                    if (msg == "") 
                        return "";
                    msg = "0MS:" + msg;
                }
                else
                {
                    // The SM object is looked up through mExternal's sorted view, and then, as in
                    // PreXBLActions, its unit or outdoor unit is turned into an index relative to
                    // the enabled lists.
                    SMObject tempExObject = mExternal.GetSortedObject(mExternal._smObjects[id]);
                    int iuIndexReferenced = -1;
                    int ouIndexReferenced = -1;
                    if (tempExObject.unitID != -1)
                    {
                        iuIndexReferenced = JalvirixSM.GetRelativeIUIndex(tempExObject, mExternal._enabledUnitList);
                    }
                    else if (tempExObject.OUid != -1)
                    {
                        ouIndexReferenced = JalvirixSM.GetRelativeOUIndex(tempExObject, mExternal._enabledOUUnits);
                    }
                    msg = JalvirixSM.CreateSignalViewerLineNoPrefix(tempExObject, value, iuIndexReferenced, ouIndexReferenced);
                    if (msg == "") 
                        msg = "";
                    else
                        msg = "1SM:" + msg;
                }
                return msg;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds a read request for one object. Example: if the object is the tenth enabled Modbus
        /// object, its position 10 becomes "A", is padded to "0000000A" and gives "0MS:0000000A?".
        /// When the configID is not in the enabled list, FindIndex gives -1, which formats as
        /// "FFFFFFFF".
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string result;
                if (columnIndex == 1)
                {
                    string stringHex = mInternal._enabledMbsObjects.FindIndex(x => x.configID == objectIndex).ToString("X");
                    stringHex = stringHex.PadLeft(8, '0');
                    result = "0MS:" + stringHex + "?";
                }
                else
                {
                    try
                    {
                        // The SM request uses the same identifier as PreXBLActions, but the
                        // read-write flag is always false for a read.
                        SMObject tempExObject = mExternal.GetSortedObject(mExternal._smObjects[objectIndex]);
                        int iuIndexReferenced = -1;
                        int ouIndexReferenced = -1;
                        if (tempExObject.unitID != -1)
                        {
                            iuIndexReferenced = JalvirixSM.GetRelativeIUIndex(tempExObject, mExternal._enabledUnitList);
                        }
                        else if (tempExObject.OUid != -1)
                        {
                            ouIndexReferenced = JalvirixSM.GetRelativeOUIndex(tempExObject, mExternal._enabledOUUnits);
                        }
                        string stringHex = JalvirixSM.ConstructSMExternalID(tempExObject, iuIndexReferenced, ouIndexReferenced, false).ToString("X");
                        stringHex = stringHex.PadLeft(8, '0');
                        result = "1SM:" + stringHex + "?";
                    }
                    catch (Exception ex)
                    {
                        // A failure on the SM side is logged and replaced by a fixed request
                        // string without the "1" prefix. Failures outside this block return an
                        // empty string.
                        JalvirixLog.WriteError(ex);
                        result = "SM:FFFFFFFF?;";
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns a single Modbus read request for the object with configID id, in the same
        /// "0MS:xxxxxxxx?" format as CreateAskValueLine. On failure it returns two empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] msg;
                msg = new string[1];
                string stringHex = mInternal._enabledMbsObjects.FindIndex(x => x.configID == id).ToString("X");
                stringHex = stringHex.PadLeft(8, '0');
                msg[0] = "0MS:" + stringHex + "?";

                return msg;
            }
            catch (Exception ex)
            {
                var msg = new String[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return msg;
            }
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
        /// Loads objects from an imported grid, either appending (addSignals) or replacing
        /// everything. Copies of both lists are kept first, so any failure restores them and shows
        /// which row failed. A row whose SM unit column is "-" is imported as virtual on both
        /// sides.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // The copies are new lists of the current entries. Later Add and Clear calls on the
            // working lists leave them unchanged.
            mInternal._mbsObjectsForRestore = new List<MBSObject>();
            mInternal._mbsObjectsForRestore = mInternal._mbsObjects.ToList();
            mExternal._smObjectsForRestore = new List<SMObject>();
            mExternal._smObjectsForRestore = mExternal._smObjects.ToList();
            var index = -1;
            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        index = i;
                        bool isVirtualRow = false;
                        // Value.ToString() is called on the cell directly, so a row with an empty
                        // unit cell throws and causes a restore.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                            isVirtualRow = true;
                        var objTemp = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtualRow, false);
                        mInternal._mbsObjects.Add(objTemp);
                        mInternal.objectsCount++;
                        SMObject tempExObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtualRow);
                        mExternal._smObjects.Add(tempExObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    // Replace mode starts both lists and counts from zero, so the new objects get
                    // positions from 0 and the configIDs ExtractObjectInfoFromRow receives as
                    // objectsCount.
                    mInternal._mbsObjects.Clear();
                    mExternal._smObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In replace mode the reported index is 1-based (first row is 1). In
                        // append mode it is 0-based.
                        index = i + 1;
                        bool isVirtualRow = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                            isVirtualRow = true;
                        var objTemp = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isVirtualRow, false);
                        mInternal._mbsObjects.Add(objTemp);
                        mInternal.objectsCount++;
                        SMObject tempExObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isVirtualRow);
                        mExternal._smObjects.Add(tempExObj);
                        mExternal.objectsCount++;
                    }
                }
                // Both counts are resynced from the lists after the loop, then the grid is
                // refreshed and the copies are dropped.
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;

                UpdateSignalsGridView.Invoke("", new EventArgs());
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                // index stays -1 only if the failure happened before the first row was read.
                // Either way both lists and counts are restored from the copies.
                JalvirixLog.WriteError(ex);
                if (index == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + index.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                mInternal._mbsObjects = mInternal._mbsObjectsForRestore.ToList();
                mExternal._smObjects = mExternal._smObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
        }
        /// <summary>
        /// Validates an imported row in two halves, each cloned into its own temporary row with
        /// editing allowed. The external half is checked only if the internal half is not ERROR.
        /// The more severe result wins by enum order. errorMessage ends up holding the last check's
        /// message even when the internal result is kept.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retVal = RowValidation.OK;
            DataGridViewRow tempRow = new DataGridViewRow();
            for (int i = 0; i < this.columnsInternal; i++)
            {
                DataGridViewCell dgvCell = (DataGridViewCell)row.Cells[i].Clone();
                dgvCell.Value = row.Cells[i].Value;
                tempRow.Cells.Add(dgvCell);
                dgvCell.ReadOnly = false;

            }
            retVal = mInternal.CheckThisExcelRow(tempRow, out errorMessage);
            if (retVal != RowValidation.ERROR)
            {
                tempRow = new DataGridViewRow();
                for (int i = this.columnsInternal; i < this.columnsExternal + this.columnsInternal; i++)
                {
                    DataGridViewCell dgvCell = (DataGridViewCell)row.Cells[i].Clone();
                    dgvCell.Value = row.Cells[i].Value;
                    tempRow.Cells.Add(dgvCell);
                    dgvCell.ReadOnly = false;
                }
                RowValidation result = mExternal.CheckThisExcelRow(tempRow, out errorMessage);
                // A later RowValidation value is returned over an earlier one. For example, a
                // warning from the SM side replaces OK from the Modbus side.
                if (result > retVal)
                {
                    return result;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Copies a changed Modbus setting from the form into mInternal, using the control's Name
        /// to decide which field to set. The save flag is raised only if the value actually
        /// changed, except for cb_dataType, which always raises it. Controls with other names are
        /// ignored.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool needUpdate = false;
            switch (ctrl.Name)
            {
                case "cb_byteOrder":
                    ComboBox cb = (ComboBox)ctrl;
                    if (mInternal.byteOrder != (short)cb.SelectedIndex)
                        needUpdate = true;
                    mInternal.byteOrder = (short)cb.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox cbm = (ComboBox)ctrl;
                    if (mInternal.media != (short)cbm.SelectedIndex)
                        needUpdate = true;
                    mInternal.media = (short)cbm.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox cb1 = (ComboBox)ctrl;
                    if (mInternal.connectionType != (short)cb1.SelectedIndex)
                        needUpdate = true;
                    mInternal.connectionType = (short)cb1.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox cb2 = (ComboBox)ctrl;
                    // The text is parsed with Convert.ToInt32, so a non-numeric entry throws out
                    // of the handler. Fields from an index and fields from text differ on purpose:
                    // baud rate, data bits and stop bits are stored as the shown numbers.
                    if (mInternal.baudRate != Convert.ToInt32(cb2.Text))
                    {
                        needUpdate = true;
                    }
                    mInternal.baudRate = Convert.ToInt32(cb2.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb3 = (ComboBox)ctrl;
                    if (mInternal.dataBits != Convert.ToInt32(cb3.Text))
                    {
                        needUpdate = true;
                    }
                    mInternal.dataBits = Convert.ToInt32(cb3.Text);
                    break;
                case "cb_parity":
                    ComboBox cb4 = (ComboBox)ctrl;
                    if (mInternal.parity != cb4.SelectedIndex)
                    {
                        needUpdate = true;
                    }
                    mInternal.parity = cb4.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb5 = (ComboBox)ctrl;
                    if (mInternal.stopBits != Convert.ToInt32(cb5.Text))
                    {
                        needUpdate = true;
                    }
                    mInternal.stopBits = Convert.ToInt32(cb5.Text);
                    break;
                // Presets data bits, stop bits and parity together. Index 0 gives 8/1/parity 0, 1
                // gives 8/1/parity 2, 2 gives 8/1/parity 1 and 3 gives 8/2/parity 0. Other indexes
                // leave the fields as they are but still raise the save flag.
                case "cb_dataType":
                    ComboBox cb6 = (ComboBox)ctrl;
                    if (cb6.SelectedIndex == 0)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 0;
                    }
                    else if (cb6.SelectedIndex == 1)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 2;
                    }
                    else if (cb6.SelectedIndex == 2)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 1;
                    }
                    else if (cb6.SelectedIndex == 3)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 2;
                        mInternal.parity = 0;
                    }
                    needUpdate = true;
                    break;
                case "nb_slaveNumber":
                    NumericUpDown nb = (NumericUpDown)ctrl;
                    // The NumericUpDown decimal is compared with the stored int before being
                    // truncated into it, so a fractional value always counts as a change.
                    if (mInternal.slaveNumber != nb.Value)
                    {
                        needUpdate = true;
                    }
                    mInternal.slaveNumber = (int)nb.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown nb1 = (NumericUpDown)ctrl;
                    if (mInternal.tcpPort != nb1.Value)
                    {
                        needUpdate = true;
                    }
                    mInternal.tcpPort = (int)nb1.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown nb2 = (NumericUpDown)ctrl;
                    if (mInternal.keepAlive != nb2.Value)
                    {
                        needUpdate = true;
                    }
                    mInternal.keepAlive = (int)nb2.Value;
                    break;
                case "rb_updateCOV":
                    RadioButton rb = (RadioButton)sender;
                    if (mInternal.isUpdateCOV != rb.Checked)
                    {
                        needUpdate = true;
                    }
                    mInternal.isUpdateCOV = rb.Checked;
                    break;
                default:
                    break;
            }
            if (needUpdate)
                UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Handles enabling or disabling one indoor unit from the SM form. The new unit arrives as
        /// sender. Args carries the unit index, whether OK was pressed and whether the signals grid
        /// should be refreshed. Disabling removes the unit's signals; enabling a unit that was
        /// disabled creates them. An edit to a unit that stays enabled is only stored.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs myE = (MyEventArgs)e;
            SMUnit tempU = (SMUnit)sender;
            int unitIndex = (int)myE.Args[0];
            bool isOKPressed = (bool)myE.Args[1];
            bool updateConfSignals = (bool)myE.Args[2];
            int oldOU = mExternal._unitList[unitIndex].outdoorUnit;
            int newOU = tempU.outdoorUnit;
            bool oldEnabled = mExternal._unitList[unitIndex].enabled;
            bool newEnabled = tempU.enabled;
            // An unchanged unit only refreshes the grid and save flag, and only when OK was
            // pressed with a refresh requested.
            if (JalvirixSM.SMUnitsEqual(tempU, mExternal._unitList[unitIndex]))
            {
                if (isOKPressed && updateConfSignals)
                {
                    UpdateSignalsGridView(String.Empty, e);
                    UpdateNeedSave(String.Empty, e);
                }
                return;
            }
            // The new unit has to be stored before the deletions, because UpdateOUSignals reads
            // its enabled flag and outdoor unit from _unitList.
            mExternal._unitList[unitIndex] = tempU;
            if (!mExternal._unitList[unitIndex].enabled)
            {
                //DELETE IUUNIT
                DeleteUnitSignals(mExternal._unitList[unitIndex]);
                UpdateOUSignals(oldOU, newOU, unitIndex);
            }
            else
            {
                // A unit being enabled has its outdoor unit signal handled first, so that the
                // unit's block, placed by CalculteIdToInsert after every lower-unitID object,
                // lands after the outdoor unit block.
                if(newEnabled && !oldEnabled)
                {
                    UpdateOUSignals(oldOU, newOU, unitIndex);
                    //CREATE NEW OBJECTS
                    CreateUnitSignals(mExternal._unitList[unitIndex]);
                }
            }
            // The stored counts have to be resynced after every insertion or deletion, because
            // grid population loops on objectsCount.
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            if (isOKPressed)
            {
                UpdateSignalsGridView(String.Empty, e);
            }
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Applies an edit to a unit. A disabled unit is stored and nothing else happens. An
        /// enabled unit has its whole block deleted, its outdoor unit signals moved if needed, and
        /// the block recreated for its possibly new type. Args[1] decides whether the grid is
        /// refreshed.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs myE = (MyEventArgs)e;
            SMUnit tempU = (SMUnit)sender;
            int unitIndex = (int)myE.Args[0];
            bool updateConfSignals = (bool)myE.Args[1];
            int oldOU = mExternal._unitList[unitIndex].outdoorUnit;
            int newOU = tempU.outdoorUnit;
            if (JalvirixSM.SMUnitsEqual(tempU, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = tempU;
            // Returning here skips the save flag as well, so storing changes to a disabled unit
            // does not raise UpdateNeedSave.
            if (!tempU.enabled)
            {
                return;
            }
            DeleteUnitSignals(mExternal._unitList[unitIndex]);
            UpdateOUSignals(oldOU, newOU, unitIndex);
            CreateUnitSignals(mExternal._unitList[unitIndex]);
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            if (updateConfSignals)
            {
                UpdateSignalsGridView(String.Empty, e);
            }
            UpdateNeedSave(String.Empty, e);
        }
        /// <summary>
        /// Rebuilds every unit and outdoor unit signal from a new unit list that arrives as sender.
        /// Broadcast objects are kept. Old objects are removed, outdoor unit signals are created
        /// for each outdoor unit in use, and then one block is created per enabled unit in list
        /// order.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<SMUnit> tempUnitList = (List<SMUnit>)sender;
            mExternal._unitList = tempUnitList.ToList();
            // Any object with a unit or an outdoor unit is removed, which leaves only broadcast
            // objects (both IDs -1).
            List<SMObject> tempListObjects = mExternal._smObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList();
            // Deleting from the highest configID down keeps the collected configIDs valid, because
            // DeleteObject renumbers only the objects after the one removed.
            tempListObjects = tempListObjects.OrderByDescending(x => x.configID).ToList();
            foreach (SMObject smObj in tempListObjects)
            {
                DeleteObject(smObj.configID);
            }




            InitializeOUSignals();


            foreach (SMUnit smUnit in mExternal._unitList)
            {
                if (smUnit.enabled)
                {
                    CreateUnitSignals(smUnit);
                    mInternal.objectsCount = mInternal._mbsObjects.Count;
                    mExternal.objectsCount = mExternal._smObjects.Count;
                }
            }
            UpdateSignalsGridView(String.Empty, e);
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Replaces the broadcast block: it deletes every object with neither unit nor outdoor
        /// unit, then creates the 21 broadcast signals at configID 0. Counts are resynced and both
        /// refresh events are raised.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            DeleteBroadcastSignals();
            CreateBroadcastSignals();
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            UpdateNeedSave.Invoke(String.Empty, new EventArgs());
            UpdateSignalsGridView.Invoke(String.Empty, new EventArgs());
        }
        /// <summary>
        /// Makes room for the broadcast block at the start of both lists, creates it, and re-sorts
        /// both lists by configID so the new objects take their slots.
        /// </summary>
        private void CreateBroadcastSignals()
        {
            int idxConfigOffset = CalculteIdToInsertBroadcast();
            int signalsToAdd = GetSignalsToAddBroadcast();
            // The offset is 0, so IncrementIdxConfig receives -1 and 21 here.
            mInternal.IncrementIdxConfig(idxConfigOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idxConfigOffset - 1, signalsToAdd);
            CreateSignalsWithParamsBroadcast(idxConfigOffset);
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }
        /// <summary>
        /// Must equal the number of objects CreateSignalsWithParamsBroadcast makes on each side
        /// (21), and it is also the default position for the first outdoor unit signal.
        /// </summary>
        private int GetSignalsToAddBroadcast()
        {
            int result = 0;
            result += 21;
            return result;
        }
        private int CalculteIdToInsertBroadcast()
        {
            return 0;
        }

        /// <summary>
        /// Collects every object with no unit and no outdoor unit and deletes them from the highest
        /// configID down, for the same renumbering reason as in InitializeUnits.
        /// </summary>
        private void DeleteBroadcastSignals()
        {
            List<SMObject> tempListObjects = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList();
            tempListObjects = tempListObjects.OrderByDescending(x => x.configID).ToList();
            foreach (SMObject smObj in tempListObjects)
            {
                DeleteObject(smObj.configID);
            }
        }

        /// <summary>
        /// Stores an edited unit without touching any signals, and raises the save flag only if the
        /// unit differs from the stored one.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs myE = (MyEventArgs)e;
            SMUnit tempU = (SMUnit)sender;
            int unitIndex = (int)myE.Args[0];
            if (JalvirixSM.SMUnitsEqual(tempU, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = tempU;
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Removes every object whose unitID is this unit's idx, from the highest configID down.
        /// Outdoor unit and broadcast objects have unitID -1 and are not affected.
        /// </summary>
        private void DeleteUnitSignals(SMUnit unit)
        {
            List<SMObject> tempListObjects = mExternal._smObjects.Where(x => x.unitID == unit.idx).ToList();
            tempListObjects = tempListObjects.OrderByDescending(x => x.configID).ToList();
            foreach (SMObject smObj in tempListObjects)
            {
                DeleteObject(smObj.configID);
            }
        }

        /// <summary>
        /// Inserts a unit's block after all objects with a lower unitID. The slot is computed
        /// first, IncrementIdxConfig is given the slot before it and the block size, the objects
        /// are created from the slot upward, and both lists are re-sorted by configID.
        /// GetSignalsToAdd has to count exactly what CreateSignalsWithParams creates, or configIDs
        /// would collide or leave gaps.
        /// </summary>
        private void CreateUnitSignals(SMUnit unit)
        {
            int idxConfigOffset = CalculteIdToInsert(unit.idx);
            int signalsToAdd = this.GetSignalsToAdd(unit);
            mInternal.IncrementIdxConfig(idxConfigOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idxConfigOffset - 1, signalsToAdd);
            CreateSignalsWithParams(unit, idxConfigOffset);
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates one Modbus object and one SM object for each signal the unit type has, in the
        /// same order and with the same configIDs on both sides. Example: an IU gets 17 signals
        /// (on/off, mode, fan, vane, setpoint, ambient, two discharge setpoints, discharge
        /// temperature, error code, filter alarm, filter reset, comm status, remote disable, two
        /// buzzer signals, unit type). An ERV gets 9.
        /// </summary>
        private void CreateSignalsWithParams(SMUnit unit, int configID = -1)
        {
            int configIndex;
            // With no configID the block is appended at the end. Otherwise it starts at the slot
            // prepared by CreateUnitSignals.
            if (configID == -1)
            {
                configIndex = mInternal._mbsObjects.Count;
            }
            else
            {
                configIndex = configID;
            }
            // Every type except ERV has on/off. One mode signal is picked per type, and HT gets no
            // mode signal.
            if (unit.type != SMUnitType.ERV)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_ONOFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_IUAHU, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                }
                else if (unit.type == SMUnitType.HE)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_HE, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                }
                else if (unit.type == SMUnitType.EHS || unit.type == SMUnitType.ERV_PLUS)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_EHSERVPLUS, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                }
                else if (unit.type == SMUnitType.CHILLER)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_CHL, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_FANSPEED, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VANEPOSITION, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
            }
            // Setpoint and ambient temperature are added for IU and AHU, and for EHS only when its
            // temperature sensor is enabled. GetSignalsToAdd tests the same condition.
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_TEMPSETPOINT, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_AMBTEMP, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_COOL_IU, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            if (unit.type == SMUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_UNITERRORCODE, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            if (unit.type == SMUnitType.CHILLER)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_ERROR_SLAVE_CHILLER, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_SLAVE_CHILLER_INERROR, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_FILTERALARM, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                // Filter reset passes 1 for readWrite directly and 1 as its conversion, unlike the
                // other entries, which name an MBSReadWrite value.
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_FILTERRESET, configIndex++, 16, 0, 255, 1, true, false, 1, false);
            }
            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_COMMSTATUS, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_RCDISABLEMENT, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
            if (unit.type == SMUnitType.IU)
            {
                // The two buzzer signals differ only in the conversion argument passed, 0 for on
                // and 1 for off.
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_BUZZERSOUND_ON, configIndex++, 16, 0, 255, 1, true, false, 0, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_BUZZERSOUND_OFF, configIndex++, 16, 0, 255, 1, true, false, 1, false);
            }
            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_UNIT_TYPE, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_ONOFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_MODE_HEHT, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_MODE_EHS, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
            }
            if (unit.type == SMUnitType.HE)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_SETPOINT_HE, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_SETPOINT_HT, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_SETPOINT_EHS, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_CURRTEMP, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATERIN_TEMP, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_TEMP, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.HE)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_HE, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_HT, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_EHS, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_CHILL, configIndex++, 16, 1, 255, (int)MBSReadWrite.READWRITE, true, false, SIG_MBS_SM_VANEPOSITION, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_AVERAGE_TEMP, configIndex++, 16, 1, 255, (int)MBSReadWrite.READONLY, true, false, -1, false);
            }
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VENT_ONOFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VENT_MODE, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VENT_FANSPEED, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, false, -1, false);
            }




            // configIndex is reset so that the SM objects reuse the same configIDs as the Modbus
            // objects just created. This is what keeps position i in both lists pointing to the
            // same signal.
            if (configID == -1)
            {
                configIndex = mExternal._smObjects.Count;
            }
            else
            {
                configIndex = configID;
            }
            if (unit.type != SMUnitType.ERV)
            {
                // The SIG_ constant (second signal argument) is the same value the Modbus side
                // used. The number before it is passed as a separate argument, and several calls
                // reuse constants there as plain numbers.
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_ONOFF, SIG_MBS_SM_ONOFF, -1, -1, false);
                if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                {
                    mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_IUAHU, -1, -1, false);
                }
                else if (unit.type == SMUnitType.HE)
                {
                    mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_HE, -1, -1, false);
                }
                else if (unit.type == SMUnitType.EHS || unit.type == SMUnitType.ERV_PLUS)
                {
                    mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_EHSERVPLUS, -1, -1, false);
                }
                else if (unit.type == SMUnitType.CHILLER)
                {
                    mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_CHL, -1, -1, false);
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 3, SIG_MBS_SM_FANSPEED, -1, -1, false);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 4, SIG_MBS_SM_VANEPOSITION, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_TEMPSETPOINT, -1, SIG_MBS_SM_VANEPOSITION, true);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 5, SIG_MBS_SM_AMBTEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_FANSPEED, SIG_MBS_SM_DISCH_SETPOINT_COOL_IU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_FANSPEED, SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 7, SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 7, SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 8, SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 9, SIG_MBS_SM_UNITERRORCODE, -1, -1, false);
            if (unit.type == SMUnitType.CHILLER)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 10, SIG_MBS_SM_ERROR_SLAVE_CHILLER, -1, -1, false);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 11, SIG_MBS_SM_SLAVE_CHILLER_INERROR, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 12, SIG_MBS_SM_FILTERALARM, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, false, 13, SIG_MBS_SM_FILTERRESET, -1, 1, true);
            }
            mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 14, SIG_MBS_SM_COMMSTATUS, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 15, SIG_MBS_SM_RCDISABLEMENT, -1, -1, false);
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, false, 16, SIG_MBS_SM_BUZZERSOUND_ON, -1, -1, false);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, false, 16, SIG_MBS_SM_BUZZERSOUND_OFF, -1, -1, false);
            }
            mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_SLAVE_CHILLER_INERROR, SIG_MBS_SM_UNIT_TYPE, -1, -1, false);
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_FILTERALARM, SIG_MBS_SM_HOTWATER_ONOFF, -1, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_FILTERRESET, SIG_MBS_SM_HOTWATER_MODE_HEHT, -1, -1, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, SIG_MBS_SM_FILTERRESET, SIG_MBS_SM_HOTWATER_MODE_EHS, -1, -1, false);
            }
            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 20, SIG_MBS_SM_HOTWATER_SETPOINT_HE, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 20, SIG_MBS_SM_HOTWATER_SETPOINT_HT, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 20, SIG_MBS_SM_HOTWATER_SETPOINT_EHS, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 21, SIG_MBS_SM_HOTWATER_CURRTEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 22, SIG_MBS_SM_WATERIN_TEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 23, SIG_MBS_SM_WATEROUT_TEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_HE, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_HT, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_EHS, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_CHILL, -1, SIG_MBS_SM_VANEPOSITION, true);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 25, SIG_MBS_SM_WATEROUT_AVERAGE_TEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 26, SIG_MBS_SM_VENT_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 27, SIG_MBS_SM_VENT_MODE, -1, -1, false);
                mExternal.CreateSMObject(configIndex, configIndex++, unit.idx, false, true, true, 28, SIG_MBS_SM_VENT_FANSPEED, -1, -1, false);
            }
        }
        /// <summary>
        /// Creates the 21 broadcast objects, first on the Modbus side and then on the SM side with
        /// the same configIDs. Unit and outdoor unit are both -1. The Modbus objects are marked
        /// virtual, and each carries the number given as its last-but-one argument as its
        /// conversion ID. GLOBAL_OU_ADDR_ERR is the only read-only one.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
            int configIndex;
            if (position == -1)
            {
                configIndex = mInternal._mbsObjects.Count;
            }
            else
            {
                configIndex = position;
            }
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_ON, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x01, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_OFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x00, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_AUTO, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x00, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_HEAT, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x01, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_DRY, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x02, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_FAN, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x03, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_COOL, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x04, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_COOLSTG, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x05, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_HEATSTG, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x06, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_AUTO, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x00, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_LOW, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x01, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_MID, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x02, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_HIGH, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x03, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VANES_ON, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x01, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VANES_OFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x00, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_SETPOINT, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x07, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VENT_ON, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x01, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VENT_OFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x00, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_HOTWATER_ON, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x01, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_HOTWATER_OFF, configIndex++, 16, 0, 255, (int)MBSReadWrite.READWRITE, true, true, 0x00, false);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_OU_ADDR_ERR, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, true, -1, false);
            //EXTERNAL OBJECTS
            if (position == -1)
            {
                // The SM side restarts from the same slot. When position is -1 it counts from the
                // Modbus list size, which has just grown by 21.
                configIndex = mInternal._mbsObjects.Count;
            }
            else
            {
                configIndex = position;
            }
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 1, SIG_MBS_SM_GLOBAL_ON, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 1, SIG_MBS_SM_GLOBAL_OFF, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_AUTO, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_HEAT, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_DRY, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_FAN, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_COOL, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_COOLSTG, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, SIG_MBS_SM_MODE_IUAHU, SIG_MBS_SM_GLOBAL_MODE_HEATSTG, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_AUTO, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_LOW, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_MID, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_HIGH, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 4, SIG_MBS_SM_GLOBAL_VANES_ON, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 4, SIG_MBS_SM_GLOBAL_VANES_OFF, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 5, SIG_MBS_SM_GLOBAL_SETPOINT, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 6, SIG_MBS_SM_GLOBAL_VENT_ON, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 6, SIG_MBS_SM_GLOBAL_VENT_OFF, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 7, SIG_MBS_SM_GLOBAL_HOTWATER_ON, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, false, 7, SIG_MBS_SM_GLOBAL_HOTWATER_OFF, -1, -1, false);
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, true, 0, SIG_MBS_SM_GLOBAL_OU_ADDR_ERR, -1, -1, false);
        }
        /// <summary>
        /// Builds the Modbus object for one signal. The configID is used for both ID arguments, the
        /// description is the signal name followed by its allowed values in brackets, and the
        /// address comes from GetAddressFromSignal. Example: unit 2 with SIG_MBS_SM_ONOFF becomes
        /// "On/Off (On/Off: 0-Off, 1-On)" at address 300.
        /// </summary>
        private void CreateSMMBSObject(int unitIdx, int OUIndex, int idxSignal, int idxConfigOffset, int lenBits, int format, int bit, int readWrite, bool isFixed, bool isVirtual, int conversionID = -1, bool conversionInverted = false)
        {
            mInternal.CreateMBSObject(idxConfigOffset, idxConfigOffset, GetSignalName(unitIdx, OUIndex, idxSignal) + " (" + GetAllowedValues(unitIdx, OUIndex, idxSignal) + ")", true, lenBits, format, GetAddressFromSignal(idxSignal, unitIdx, OUIndex), bit, readWrite, isFixed, isVirtual, false, conversionID, conversionInverted);
        }

        /// <summary>
        /// Unit signals sit in a block of 100 registers per unit, starting at (unitIdx+1)*100.
        /// Outdoor unit signals use the outdoor unit number as their address, and broadcast signals
        /// use their signal number.
        /// </summary>
        private int GetAddressFromSignal(int signalIndex, int unitIdx, int ouIndex)
        {
            int address;
            if (unitIdx != -1)
            {
                address = (unitIdx + 1) * 100;
                switch (signalIndex)
                {
                    case 0: address += 0; break;
                    // The four mode variants (signals 2..5) share register base+1. From signal 6
                    // on, the offset is the signal number minus 4. Example: unit 0 temperature
                    // setpoint (8) is at 104, and unit 2 vane position (7) is at 303. An unlisted
                    // number adds nothing.
                    case 2: address++; break;
                    case 3: address++; break;
                    case 4: address++; break;
                    case 5: address++; break;
                    case 6: address += 2; break;
                    case 7: address += 3; break;
                    case 8: address += 4; break;
                    case 9: address += 5; break;
                    case 10: address += 6; break;
                    case 11: address += 7; break;
                    case 12: address += 8; break;
                    case 13: address += 9; break;
                    case 14: address += 10; break;
                    case 15: address += 11; break;
                    case 16: address += 12; break;
                    case 17: address += 13; break;
                    case 18: address += 14; break;
                    case 19: address += 15; break;
                    case 20: address += 16; break;
                    case 21: address += 17; break;
                    case 22: address += 18; break;
                    case 23: address += 19; break;
                    case 24: address += 20; break;
                    case 25: address += 21; break;
                    case 26: address += 22; break;
                    case 27: address += 23; break;
                    case 28: address += 24; break;
                    case 29: address += 25; break;
                    case 30: address += 26; break;
                    case 31: address += 27; break;
                    case 32: address += 28; break;
                    case 33: address += 29; break;
                    case 34: address += 30; break;
                    case 35: address += 31; break;
                    case 36: address += 32; break;
                    case 37: address += 33; break;
                    case 38: address += 34; break;
                    case 39: address += 35; break;
                    case 40: address += 36; break;
                    case 41: address += 37; break;
                }
            }
            else
            {
                if (ouIndex != -1)
                {
                    address = ouIndex;
                }
                else
                {
                    address = signalIndex;
                }
            }
            return address;
        }
        /// <summary>
        /// Counts the block CreateSignalsWithParams will create for this unit type, one condition
        /// per creation step in the same order. Changes to either method have to be made in both.
        /// </summary>
        private int GetSignalsToAdd(SMUnit unit)
        {
            int result = 0;
            if (unit.type != SMUnitType.ERV)
            {
                result++;
                if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.HE || unit.type == SMUnitType.EHS || unit.type == SMUnitType.ERV_PLUS || unit.type == SMUnitType.CHILLER)
                {
                    result++;
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                result++;
                result++;
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                result++;
                result++;
            }
            if (unit.type == SMUnitType.IU)
            {
                result++; ;
            }
            else if (unit.type == SMUnitType.AHU)
            {
                result++;
            }
            if (unit.type == SMUnitType.IU)
            {
                result++;
            }
            else if (unit.type == SMUnitType.AHU)
            {
                result++;
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                result++;
            }
            result++;
            if (unit.type == SMUnitType.CHILLER)
            {
                result++;
                result++;
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                result++;
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                result++;
            }
            result++;
            result++;
            if (unit.type == SMUnitType.IU)
            {
                result++;
                result++;
            }
            result++;
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                result++;
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                result++;
            }
            else if (unit.type == SMUnitType.EHS)
            {
                result++;
            }
            if (unit.type == SMUnitType.HE)
            {
                result++;
            }
            else if (unit.type == SMUnitType.HT)
            {
                result++;
            }
            else if (unit.type == SMUnitType.EHS)
            {
                result++;
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                result++;
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                result++;
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                result++;
            }
            if (unit.type == SMUnitType.HE)
            {
                result++;
            }
            else if (unit.type == SMUnitType.HT)
            {
                result++;
            }
            else if (unit.type == SMUnitType.EHS)
            {
                result++;
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                result++;
                result++;
            }
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                result++;
                result++;
                result++;
            }
            return result;
        }

        /// <summary>
        /// Returns the configID just after the last object whose unitID is below the selected unit.
        /// Outdoor unit and broadcast objects have unitID -1, so they always count. Example: 21
        /// broadcast objects at 0..20 and one outdoor unit object at 21 give 22 for unit 0. An
        /// empty list gives 0.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            List<SMObject> tempEx = mExternal._smObjects.Where(x => x.unitID < selectedUnit).ToList();
            if (tempEx.Count == 0)
            {
                return 0;
            }
            else
            {
                return tempEx.OrderByDescending(x => x.configID).First().configID + 1;
            }
        }
        /// <summary>
        /// Keeps one outdoor unit error signal for each outdoor unit used by at least one enabled
        /// unit. The old signal is removed when no other enabled unit still uses oldOUIndex. A new
        /// one is created when the current unit is enabled and no other enabled unit already uses
        /// newOUIndex. When old and new are the same and no other unit shares it, the signal is
        /// deleted and recreated.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool createOu = true;
            bool deleteOu = true;
            if (!mExternal._unitList[currentUnit].enabled)
            {
                createOu = false;
            }
            foreach (SMUnit ibusU in mExternal._unitList)
            {
                if (ibusU.idx != currentUnit && ibusU.enabled)
                {
                    if (ibusU.outdoorUnit == oldOUIndex)
                    {
                        deleteOu = false;
                    }
                    if (ibusU.outdoorUnit == newOUIndex)
                    {
                        createOu = false;
                    }
                }
            }
            if (deleteOu == true)
            {
                //Delete "oldOUIndex" signals
                List<SMObject> tempListObjects = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList();
                tempListObjects = tempListObjects.OrderByDescending(x => x.configID).ToList();
                foreach (SMObject smObj in tempListObjects)
                {
                    DeleteObject(smObj.configID);
                }
            }
            if (createOu == true)
            {
                // The slot follows the last outdoor unit object whose OUid is below oldOUIndex,
                // with OUid compared against the old index. With no such object, the slot is 21,
                // right after the broadcast block.
                List<SMObject> tempListObjects = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < oldOUIndex).ToList();
                if (tempListObjects.Count > 0)
                {
                    SMObject sMObject = tempListObjects.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(newOUIndex, sMObject.configID + 1);
                }
                else
                {
                    CreateOUSignals(newOUIndex, GetSignalsToAddBroadcast());
                }
            }
        }
        /// <summary>
        /// Inserts one outdoor unit error signal at configIDOffset, using the same make-room,
        /// create and re-sort steps as CreateUnitSignals, and returns the next free configID.
        /// </summary>
        private int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int signalsToAdd = 1;
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            CreateThisOUSignals(ouIndex, configIDOffset);
            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
            return configIDOffset + signalsToAdd;
        }
        /// <summary>
        /// Creates one error signal for each distinct outdoor unit among the enabled units, in
        /// order of first appearance in _unitList. Each one goes after the last existing outdoor
        /// unit object with a smaller OUid, or at 21 if there is none.
        /// </summary>
        private void InitializeOUSignals()
        {
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled).Select(x => x.outdoorUnit).Distinct().ToList() ;
            for (int i = 0; i < ouIndexes.Count; i++)
            {
                List<SMObject> listObjectsWithSmallerOU = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < ouIndexes[i]).ToList();
                if (listObjectsWithSmallerOU.Count > 0)
                {
                    SMObject maxObject = listObjectsWithSmallerOU.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(ouIndexes[i], maxObject.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouIndexes[i], GetSignalsToAddBroadcast());
                }
            }
        }
        /// <summary>
        /// Creates the Modbus and SM objects for one outdoor unit with the same configID. The
        /// Modbus object is virtual and read-only, its address is the outdoor unit number, and its
        /// name is formatted from that number, so outdoor unit 3 becomes "O03_Communication Error
        /// OU".
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {

            int configIndex;
            if (configID == -1)
            {
                configIndex = mInternal._mbsObjects.Count;
            }
            else
            {
                configIndex = configID;
            }
            CreateSMMBSObject(-1, ouIndex, SIG_MBS_SM_OU_COMMERR, configIndex++, 16, 0, 255, (int)MBSReadWrite.READONLY, true, true, -1, false);
            if (configID == -1)
            {
                configIndex = mExternal._smObjects.Count;
            }
            else
            {
                configIndex = configID;
            }
            mExternal.CreateSMObject(configIndex, configIndex++, -1, true, true, true, SIG_MBS_SM_OU_COMMERR, 0, ouIndex, -1, false);
        }
        /// <summary>
        /// Visible external columns are reported after the internal ones, so their indexes are
        /// shifted by mInternal.columnsCount.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> result = new List<int>();
            int _int = 0;
            mInternal.GetVisibleColumns(result, _int);
            _int += mInternal.columnsCount;
            mExternal.GetVisibleColumns(result, _int);
            return result;
        }
        /// <summary>
        /// Adds the hidden conversions column only when conversions are enabled. Since
        /// ConversionsEnabled returns false here, the list comes back empty.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> result = new List<DataGridViewColumn>();
            DataGridViewCell cellTemp = new DataGridViewTextBoxCell();
            if (!ConversionsEnabled())
                return result;
            DataGridViewTextButtonColumn columnConversions = new DataGridViewTextButtonColumn();
            columnConversions.Name = QuameTix.Properties.Resources.column_conversions;
            columnConversions.ReadOnly = false;
            columnConversions.Width = 80;
            columnConversions.SortMode = DataGridViewColumnSortMode.Automatic;
            columnConversions.Visible = false;
            columnConversions.CellTemplate = cellTemp;
            columnConversions.ToolTipText = QuameTix.Properties.Resources.column_conversionTooltip;
            result.Add(columnConversions);
            return result;
        }

        /// <summary>
        /// Routes the column to the side that owns it, moving external indexes back to their local
        /// range. Example: with 7 internal columns, column 9 asks mExternal about its column 2.
        /// Columns past both ranges allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool result = true;
            if (columnIndex < mInternal.columnsCount)
            {
                result = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                result = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return result;
        }

        /// <summary>
        /// Uses the same enabled-device test as GetRowForeColor, indexed by SM list position.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if(mExternal.IsEnabledDevice(mExternal._smObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the Modbus side takes part in this value check. The SM side is not consulted.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rows are fixed: signals come from unit definitions, not from free import or edits.
        /// </summary>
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
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if(new Version(connectedDevice.appVersion) <= new Version("1.0.0.0"))
                {
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
            
        }

        /// <summary>
        /// The external tooltip comes from JalvirixSM using the object's signalIndex. The internal
        /// one below uses signalSpecIndex through this class's own table, so the two can show
        /// different text for the same row.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            SMObject tempExObject = mExternal._smObjects[objIndex];
            int signalIndex = tempExObject.signalIndex;
            int ouIndex = tempExObject.OUid;
            int iuIndex = tempExObject.unitID;
            return JalvirixSM.GetSignalAllowedValues(signalIndex, ouIndex, iuIndex);
        }
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            SMObject tempExObject = mExternal._smObjects[objIndex];
            int signalIndex = tempExObject.signalIndex;
            int ouIndex = tempExObject.OUid;
            int unitIndex = tempExObject.unitID;
            int signalSpecIndex = tempExObject.signalSpecIndex;
            return GetAllowedValues(unitIndex, ouIndex, signalSpecIndex);
        }
        /// <summary>
        /// Returns the allowed-value text for a signal. Both indexes -1 selects the broadcast
        /// table, a set outdoor unit index always gives the error flag text, and otherwise the unit
        /// table is used. The unit or outdoor unit test must come first because the two tables
        /// reuse the same numbers. An unknown number gives an empty string.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_SM_GLOBAL_ON:
                        return "1-Set the units On";
                    case SIG_MBS_SM_GLOBAL_OFF:
                        return "1-Set the units Off";
                    case SIG_MBS_SM_GLOBAL_MODE_AUTO:
                        return "1-Set Auto Mode";
                    case SIG_MBS_SM_GLOBAL_MODE_HEAT:
                        return "1-Set Heat Mode";
                    case SIG_MBS_SM_GLOBAL_MODE_DRY:
                        return "1-Set Dry Mode";
                    case SIG_MBS_SM_GLOBAL_MODE_FAN:
                        return "1-Set Fan Mode";
                    case SIG_MBS_SM_GLOBAL_MODE_COOL:
                        return "1-Set Cool Mode";
                    case SIG_MBS_SM_GLOBAL_MODE_COOLSTG:
                        return "1-Set Cool Storage Mode";
                    case SIG_MBS_SM_GLOBAL_MODE_HEATSTG:
                        return "1-Set Heat Storage Mode";
                    case SIG_MBS_SM_GLOBAL_FAN_AUTO:
                        return "1-Set Fan Speed Auto";
                    case SIG_MBS_SM_GLOBAL_FAN_LOW:
                        return "1-Set Fan Speed Low";
                    case SIG_MBS_SM_GLOBAL_FAN_MID:
                        return "1-Set Fan Speed Mid ";
                    case SIG_MBS_SM_GLOBAL_FAN_HIGH:
                        return "1-Set Fan Speed High";
                    case SIG_MBS_SM_GLOBAL_VANES_ON:
                        return "1-Set Swing On ";
                    case SIG_MBS_SM_GLOBAL_VANES_OFF:
                        return "1-Set Swing Off";
                    case SIG_MBS_SM_GLOBAL_SETPOINT:
                        return "Cool:18..30 ºC; Heat:16..30 ºC";
                    case SIG_MBS_SM_GLOBAL_VENT_ON:
                        return "1-Set Vent. On";
                    case SIG_MBS_SM_GLOBAL_VENT_OFF:
                        return "1-Set Vent. Off";
                    case SIG_MBS_SM_GLOBAL_HOTWATER_ON:
                        return "1-Set Hot Water On";
                    case SIG_MBS_SM_GLOBAL_HOTWATER_OFF:
                        return "1-Set Hot Water Off";
                    case SIG_MBS_SM_GLOBAL_OU_ADDR_ERR:
                        return "0-OU Addressing OK; 1-Manual Addr in OU required";
                }
                return "";
            }
            else
            {
                if (ouIndex != -1)
                {
                    return "0-No error,1-Error";
                }
                else
                {
                    switch (signalSpecIndex)
                    {
                        case SIG_MBS_SM_ONOFF:
                            return "On/Off: 0-Off, 1-On";
                        case SIG_MBS_SM_MODE_IUAHU:
                            return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";
                        case SIG_MBS_SM_MODE_HE:
                            return "1-Heat, 4-Cool";
                        case SIG_MBS_SM_MODE_EHSERVPLUS:
                            return "0-Auto, 1-Heat, 4-Cool";
                        case SIG_MBS_SM_MODE_CHL:
                            return "1-Heat, 4-Cool, 5-Cool Storage, 6-Hot Water";
                        case SIG_MBS_SM_FANSPEED:
                            return "0-Auto, 1-Low, 2-Mid 3-High";
                        case SIG_MBS_SM_VANEPOSITION:
                            return "0-Swing Off, 1-Swing On ";
                        case SIG_MBS_SM_TEMPSETPOINT:
                            return "Cool:18..30 ºC; Heat:16..30 ºC";
                        case SIG_MBS_SM_AMBTEMP:
                            return "-41..100 ºC";
                        case SIG_MBS_SM_DISCH_SETPOINT_COOL_IU:
                            return "8..18 ºC";
                        case SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU:
                            return "8..25 ºC";
                        case SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU:
                            return "30..43 ºC";
                        case SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU:
                            return "18..43 ºC";
                        case SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP:
                            return "ºC";
                        case SIG_MBS_SM_UNITERRORCODE:
                            return "0-No Error, X-Error (100..999)";
                        case SIG_MBS_SM_ERROR_SLAVE_CHILLER:
                            return "0-No error, X-Error (100 to 999)";
                        case SIG_MBS_SM_SLAVE_CHILLER_INERROR:
                            return "b0: 1-Error in Unit 0, ... b7: 1-Error in Unit 7; b8: 1-Error in Unit 8, ... b15: 1-Error in Unit 15";
                        case SIG_MBS_SM_FILTERALARM:
                            return "0-Normal, 1-Alarm";
                        case SIG_MBS_SM_FILTERRESET:
                            return "0-No reset, 1-Reset";
                        case SIG_MBS_SM_COMMSTATUS:
                            return "b0-Exist, b1-Ready, b2-Data updated, b3-Type OK";
                        case SIG_MBS_SM_RCDISABLEMENT:
                            return "0-No disabled, 1-Disabled";
                        case SIG_MBS_SM_BUZZERSOUND_ON:
                            return "1-Set buzzer sound On";
                        case SIG_MBS_SM_BUZZERSOUND_OFF:
                            return "1-Set buzzer sound Off";
                        case SIG_MBS_SM_UNIT_TYPE:
                            return "0-Not Defined, 1-IU, 2-HE, 3-HT, 4-AHU, 5-ERV, 6-ERV+, 7-EHS, 8-MASTER CHILLER";
                        case SIG_MBS_SM_HOTWATER_ONOFF:
                            return "0-Off, 1-On";
                        case SIG_MBS_SM_HOTWATER_MODE_HEHT:
                            return "0-Eco; 1-Standby; 2-Power";
                        case SIG_MBS_SM_HOTWATER_MODE_EHS:
                            return "0-Eco; 1-Standby; 2-Power; 3-Force";
                        case SIG_MBS_SM_HOTWATER_SETPOINT_HE:
                            return "30..75 ºc";
                        case SIG_MBS_SM_HOTWATER_SETPOINT_HT:
                            return "35..75 ºC";
                        case SIG_MBS_SM_HOTWATER_SETPOINT_EHS:
                            return "30..70ºC";
                        case SIG_MBS_SM_HOTWATER_CURRTEMP:
                            return "ºC";
                        case SIG_MBS_SM_WATERIN_TEMP:
                            return "ºC";
                        case SIG_MBS_SM_WATEROUT_TEMP:
                            return "ºC";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_HE:
                            return "Cool (5..25 ºC) Heat(15..50 ºC)";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_HT:
                            return "25..80 ºC";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_EHS:
                            return "Cool(5..25 ºC) Heat(15..55ºC) ";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_CHILL:
                            return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";
                        case SIG_MBS_SM_WATEROUT_AVERAGE_TEMP:
                            return "ºC";
                        case SIG_MBS_SM_VENT_ONOFF:
                            return "0-Off, 1-On";
                        case SIG_MBS_SM_VENT_MODE:
                            return "0-Bypass, 1-HeatEx, 2-Sleep, 3-Auto";
                        case SIG_MBS_SM_VENT_FANSPEED:
                            return "0-Low, 1-High, 2-Turbo";
                    }
                    return "";
                }
            }
        }
        /// <summary>
        /// Builds a signal's display name with the same three-way branch as GetAllowedValues.
        /// Outdoor unit names embed the two-digit outdoor unit number, and an unknown number gives
        /// an empty string.
        /// </summary>
        private string GetSignalName(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_SM_GLOBAL_ON:
                        return "On (all the units)";
                    case SIG_MBS_SM_GLOBAL_OFF:
                        return "Off (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_AUTO:
                        return "Operation Mode Auto (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_HEAT:
                        return "Operation Mode Heat (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_DRY:
                        return "Operation Mode Dry (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_FAN:
                        return "Operation Mode Fan (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_COOL:
                        return "Operation Mode Cool (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_COOLSTG:
                        return "Operation Mode Cool Storage (all the units)";
                    case SIG_MBS_SM_GLOBAL_MODE_HEATSTG:
                        return "Operation Mode Heat Storage (all the units)";
                    case SIG_MBS_SM_GLOBAL_FAN_AUTO:
                        return "Fan Speed Auto (all the units)";
                    case SIG_MBS_SM_GLOBAL_FAN_LOW:
                        return "Fan Speed Low (all the units)";
                    case SIG_MBS_SM_GLOBAL_FAN_MID:
                        return "Fan Speed Mid (all the units)";
                    case SIG_MBS_SM_GLOBAL_FAN_HIGH:
                        return "Fan Speed High (all the units)";
                    case SIG_MBS_SM_GLOBAL_VANES_ON:
                        return "Vane Position Swing On (all the units)";
                    case SIG_MBS_SM_GLOBAL_VANES_OFF:
                        return "Vane Position Swing Off (all the units)";
                    case SIG_MBS_SM_GLOBAL_SETPOINT:
                        return "Temperature Setpoint (all the units) (x10ºC)";
                    case SIG_MBS_SM_GLOBAL_VENT_ON:
                        return "Vent. On (all the units)";
                    case SIG_MBS_SM_GLOBAL_VENT_OFF:
                        return "Vent. Off (all the units)";
                    case SIG_MBS_SM_GLOBAL_HOTWATER_ON:
                        return "Hot Water On (all the units)";
                    case SIG_MBS_SM_GLOBAL_HOTWATER_OFF:
                        return "Hot Water Off (all the units)";
                    case SIG_MBS_SM_GLOBAL_OU_ADDR_ERR:
                        return "OU Addressing Error";
                }
                return "";
            }
            else
            {
                if (ouIndex != -1)
                {
                    return "O" + ouIndex.ToString("00") + "_Communication Error OU";
                }
                else
                {
                    switch (signalSpecIndex)
                    {
                        case SIG_MBS_SM_ONOFF:
                            return "On/Off";
                        case SIG_MBS_SM_MODE_IUAHU:
                            return "Operation Mode IU/AHU ";
                        case SIG_MBS_SM_MODE_HE:
                            return "Operation Mode HE";
                        case SIG_MBS_SM_MODE_EHSERVPLUS:
                            return "Operation Mode EHS/ERV+";
                        case SIG_MBS_SM_MODE_CHL:
                            return "Operation Mode CHILLER";
                        case SIG_MBS_SM_FANSPEED:
                            return "Fan Speed";
                        case SIG_MBS_SM_VANEPOSITION:
                            return "Vane position swing";
                        case SIG_MBS_SM_TEMPSETPOINT:
                            return "Temperature Setpoint (x10ºC)";
                        case SIG_MBS_SM_AMBTEMP:
                            return "Ambient Temperature (x10ºC)";
                        case SIG_MBS_SM_DISCH_SETPOINT_COOL_IU:
                            return "Discharge Setpoint Temp. Cool IU (x10ºC)";
                        case SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU:
                            return "Discharge Setpoint Temp.. Cool AHU (x10ºC)";
                        case SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU:
                            return "Discharge Setpoint Temp. Heat IU (x10ºC)";
                        case SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU:
                            return "Discharge Setpoint Temp. Heat AHU (x10ºC)";
                        case SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP:
                            return "Discharge Current Temp. (x10ºC)";
                        case SIG_MBS_SM_UNITERRORCODE:
                            return "Unit Error code";
                        case SIG_MBS_SM_ERROR_SLAVE_CHILLER:
                            return "Error of Slave Chiller Unit";
                        case SIG_MBS_SM_SLAVE_CHILLER_INERROR:
                            return "Slave Chiller Unit in Error";
                        case SIG_MBS_SM_FILTERALARM:
                            return "Filter Alarm";
                        case SIG_MBS_SM_FILTERRESET:
                            return "Filter Alarm Reset";
                        case SIG_MBS_SM_COMMSTATUS:
                            return "Communication Status";
                        case SIG_MBS_SM_RCDISABLEMENT:
                            return "Remote controll disablement";
                        case SIG_MBS_SM_BUZZERSOUND_ON:
                            return "Buzzer Sound On";
                        case SIG_MBS_SM_BUZZERSOUND_OFF:
                            return "Buzzer Sound Off";
                        case SIG_MBS_SM_UNIT_TYPE:
                            return "Unit type";
                        case SIG_MBS_SM_HOTWATER_ONOFF:
                            return "Hot Water On/Off";
                        case SIG_MBS_SM_HOTWATER_MODE_HEHT:
                            return "Hot Water Mode HE/HT";
                        case SIG_MBS_SM_HOTWATER_MODE_EHS:
                            return "Hot Water Mode EHS";
                        case SIG_MBS_SM_HOTWATER_SETPOINT_HE:
                            return "Hot Water Setpoint Temp. HE (x10ºC)";
                        case SIG_MBS_SM_HOTWATER_SETPOINT_HT:
                            return "Hot Water Setpoint Temp. HT (x10ºC)";
                        case SIG_MBS_SM_HOTWATER_SETPOINT_EHS:
                            return "Hot Water Setpoint Temp. EHS (x10ºC)";
                        case SIG_MBS_SM_HOTWATER_CURRTEMP:
                            return "Hot Water Current Temp. (x10ºC)";
                        case SIG_MBS_SM_WATERIN_TEMP:
                            return "Water In Temp (x10ºC)";
                        case SIG_MBS_SM_WATEROUT_TEMP:
                            return "Water Out Temp (x10ºC)";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_HE:
                            return "Water Out Setpoint Temp. HE (x10ºC)";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_HT:
                            return "Water Out Setpoint Temp. HT (x10ºC)";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_EHS:
                            return "Water Out Setpoint Temp. EHS (x10ºC)";
                        case SIG_MBS_SM_WATEROUT_SETPOINT_CHILL:
                            return "Water Out Setpoint Temp. CHILLER (x10ºC)";
                        case SIG_MBS_SM_WATEROUT_AVERAGE_TEMP:
                            return "Water Out Average Temp. (x10ºC)";
                        case SIG_MBS_SM_VENT_ONOFF:
                            return "Vent. On/Off";
                        case SIG_MBS_SM_VENT_MODE:
                            return "Vent. Operating Mode";
                        case SIG_MBS_SM_VENT_FANSPEED:
                            return "Vent. Fan Speed";
                    }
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
        /// Resets the conversion tables and snapshots both lists. It then rebuilds the unit and
        /// outdoor unit signals and the broadcast block from the current unit list, and copies only
        /// the enabled flags back from the snapshot. Any other edits to the old objects are not
        /// carried over.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();
            List<MBSObject> userConfigMbs = mInternal._mbsObjects.ToList();
            List<SMObject> userConfigSm = mExternal._smObjects.ToList();
            // The current unit list is passed back in as the new one, so InitializeUnits keeps the
            // units but regenerates all their signals.
            InitializeUnits(mExternal._unitList, new EventArgs());
            InitializeBroadcastSignals();
            RestoreUserConfig(userConfigMbs, userConfigSm);
        }

        /// <summary>
        /// For each old object, finds the new SM object with the same unit, outdoor unit,
        /// signalSpecIndex and signalIndex, and copies the old Modbus enabled flag to the Modbus
        /// object at that position. The two snapshots are read at the same index i, and the SM
        /// match is used to index the Modbus list, so this depends on both lists staying parallel.
        /// </summary>
        private void RestoreUserConfig(List<MBSObject> _userMBSObjects, List<SMObject> _userSMObjects)
        {
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                int index = mExternal._smObjects.FindIndex(x => x.unitID == _userSMObjects[i].unitID &&
                                                                x.OUid == _userSMObjects[i].OUid &&
                                                                x.signalSpecIndex == _userSMObjects[i].signalSpecIndex &&
                                                                x.signalIndex == _userSMObjects[i].signalIndex);
                if (index != -1)
                {
                    MBSObject temp = mInternal._mbsObjects[index];
                    temp.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal._mbsObjects[index] = temp;
                }
            }
        }
        /// <summary>
        /// Replaces operations and remappings with a fixed set. Operations 0..6 are LUT_REMAP
        /// entries that take their own number as the first parameter, and operation 7 is an ARITH
        /// entry with parameters -1 and 1. Remappings 0..6 each map input 1 to the value equal to
        /// their id. Filters are cleared and none are added back.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();
            //UPDATE OPERATIONS
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6.0f, 0.0f, 0.0f, 0.0f));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.ARITH, -1.0f, 1.0f, 0.0f, 0.0f));





            mRemappings.Clear();
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 6 }));
        }

        /// <summary>
        /// Requests a border between rows when the object at cfgID belongs to a different unit or
        /// outdoor unit than the one at lastIndex. cfgID equal to the list size means past the end
        /// and gives no border. Any out-of-range index is logged and gives no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._smObjects.Count)
                {
                    return false;
                }
                if (mExternal._smObjects[cfgID].unitID != mExternal._smObjects[lastIndex].unitID ||
                    mExternal._smObjects[cfgID].OUid != mExternal._smObjects[lastIndex].OUid)
                {
                    return true;
                }
                return false;
            }
            catch(Exception exc)
            {
                JalvirixLog.WriteError(exc);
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
        /// Validates a cell on the side that owns its column. External columns are shifted back by
        /// mInternal.columnsCount, and columns past both ranges are accepted. Example: with 7
        /// internal and 5 external columns, column 9 is checked as external column 2 and column 12
        /// is accepted without a check.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else
            {
                if (colIndex < mInternal.columnsCount || colIndex >= mInternal.columnsCount + mExternal.columnsCount)
                {
                    return true;
                }
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
        }
    }




}
