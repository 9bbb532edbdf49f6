/*
 * Keeps two object lists in step while the user edits units, rows and address modes: Modbus
 * registers in mInternal and air-conditioner signals in mExternal. It also turns those lists into
 * device files. Unit events from the external form delete and insert blocks of objects by
 * configID, then re-sort both lists so a list position stays equal to the object's configID. Grid
 * rows show both lists side by side, internal cells first, and edited rows are split back into
 * each side by column count. Before export, PreXBLActions filters, sorts and cross-links enabled
 * copies and builds conversion lists. RecreateSignals rebuilds every generated signal and then
 * restores the user's enabled flags.
 */
using QuameTix.Common;
using QuameTix.Enums;
using QuameTix.Protocols;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.HS;
using SelroTor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TextButton;
using Version = System.Version;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type that pairs a Modbus slave (mInternal) with the Hisense / Hitachi air-conditioning
    /// network (mExternal). Both object lists are kept index-aligned: entry i of mInternal.MbsObjects
    /// and entry i of mExternal._hiObjects describe the same signal and share the same configID.
    /// The Hisense signal set is the one of the BACnet-Hisense project; the Modbus side follows the
    /// other Modbus slave HVAC projects.
    /// </summary>
    public class JalvirixProjectMbsHs : JalvirixProject
    {
        #region Constants

        /// <summary>
        /// Signal numbers form three groups, and each group restarts at 0: five broadcast signals
        /// (GLOBAL), eight outdoor-unit signals (OU) and 38 indoor-unit signals. A number on its
        /// own is ambiguous. Whether an object has a unit index, an outdoor index or neither
        /// decides its group, and GetSignalName, GetAllowedValues and GetAddressFromSignal all
        /// branch on that first.
        /// </summary>
        private const int SIG_MBS_HI_GLOBAL_ONOFF = 0;
        private const int SIG_MBS_HI_GLOBAL_MODE = 1;
        private const int SIG_MBS_HI_GLOBAL_FANSPEED = 2;
        private const int SIG_MBS_HI_GLOBAL_VANEPOS = 3;
        private const int SIG_MBS_HI_GLOBAL_SETPOINT = 4;
        /// <summary>
        /// Outdoor group: CreateThisOUSignals creates these eight in this order, and
        /// CreateOUSignals reserves exactly eight configIDs for them.
        /// </summary>
        private const int SIG_MBS_HI_OU_AIRTEMP_S = 0;
        private const int SIG_MBS_HI_OU_TOPTEMP_S = 1;
        private const int SIG_MBS_HI_OU_REALFREQ_S = 2;
        private const int SIG_MBS_HI_OU_CURRENT_S = 3;
        private const int SIG_MBS_HI_OU_VALVEOPEN_S = 4;
        private const int SIG_MBS_HI_OU_DISCHPRESS_S = 5;
        private const int SIG_MBS_HI_OU_SUCTPRESS_S = 6;
        private const int SIG_MBS_HI_OU_COMERROR = 7;
        /// <summary>
        /// Indoor group: each value from 0 to 37 is also the register offset inside a unit's block
        /// of 100, so renumbering one of them moves that signal's default Modbus address.
        /// </summary>
        private const int SIG_MBS_HI_ONOFF_S = 0;
        private const int SIG_MBS_HI_ONOFF_C = 1;
        private const int SIG_MBS_HI_MODE_S = 2;
        private const int SIG_MBS_HI_MODE_C = 3;
        private const int SIG_MBS_HI_SETPOINT_S = 4;
        private const int SIG_MBS_HI_SETPOINT_C = 5;
        private const int SIG_MBS_HI_FANSPEED_S = 6;
        private const int SIG_MBS_HI_FANSPEED_C = 7;
        private const int SIG_MBS_HI_VANEPOS_S = 8;
        private const int SIG_MBS_HI_VANEPOS_C = 9;
        private const int SIG_MBS_HI_REMOTETEMP = 10;
        private const int SIG_MBS_HI_INLETTEMP = 11;
        private const int SIG_MBS_HI_OUTLETTEMP = 12;
        private const int SIG_MBS_HI_GASPIPE = 13;
        private const int SIG_MBS_HI_LIQUIDPIPE = 14;
        private const int SIG_MBS_HI_ERRORCODE = 15;
        private const int SIG_MBS_HI_FILTERSIGN = 16;
        private const int SIG_MBS_HI_FILTERRESET = 17;
        private const int SIG_MBS_HI_COMMSTATUS = 18;
        private const int SIG_MBS_HI_ALLOW_ONOFF_RC_S = 19;
        private const int SIG_MBS_HI_ALLOW_ONOFF_RC_C = 20;
        private const int SIG_MBS_HI_ALLOW_MODE_RC_S = 21;
        private const int SIG_MBS_HI_ALLOW_MODE_RC_C = 22;
        private const int SIG_MBS_HI_ALLOW_SETPOINT_RC_S = 23;
        private const int SIG_MBS_HI_ALLOW_SETPOINT_RC_C = 24;
        private const int SIG_MBS_HI_ALLOW_FAN_RC_S = 25;
        private const int SIG_MBS_HI_ALLOW_FAN_RC_C = 26;
        private const int SIG_MBS_HI_TYPE = 27;
        private const int SIG_MBS_HI_ADDRESS = 28;
        private const int SIG_MBS_HI_SYSADDRESS = 29;
        private const int SIG_MBS_HI_DEHUM = 30;
        private const int SIG_MBS_HI_DEHUM_CORRECT_S = 31;
        private const int SIG_MBS_HI_DEHUM_CORRECT_C = 32;
        private const int SIG_MBS_HI_COMP_STOPCAUSE = 33;
        private const int SIG_MBS_HI_VALVE_OPEN = 34;
        private const int SIG_MBS_HI_OPCONDITION = 35;
        private const int SIG_MBS_HI_SW_TEMP = 36;
        private const int SIG_MBS_HI_SW_CONFIG = 37;

        #endregion
        //PROTOCOLS
        public InternalMbs mInternal;
        /// <summary>
        /// External side, built in the constructor with the same flag that picks CompatibilityID.
        /// Its _hiObjects list is reassigned after each insertion, as mInternal.MbsObjects is.
        /// </summary>
        public ExternalHs mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        private int licenseType;

        //GRIDVIEW EVENTS HANDLING
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// UpdateSignals, UpdateThisSignal and the unit handlers raise these events without a null
        /// check. A subscriber must be attached before those handlers run, or the call throws
        /// NullReferenceException.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        public override event EventHandler UpdateNeedSave;

        public override event EventHandler AutoEnumColMainHandler;

        public override event EventHandler StopUpdateSignalsGridView;

        //GENERAL CONSTANTS
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Set only in InitializeExternalComms and passed on by LoadExternalConfigOptions; until
        /// InitializeExternalComms runs it holds null.
        /// </summary>
        private V6CommObject _mComm;
        /// <summary>
        /// Assigned once in the constructor and not changed elsewhere in this class; it selects
        /// CompatibilityID and is passed to the external form's license setup.
        /// </summary>
        private bool _isHitachi;

        public override CompId CompatibilityID
        {
            get
            {
                // Only this flag decides which of the two compatibility IDs the project reports.
                if (_isHitachi)
                {
                    return CompId.HI_AC_MBS;
                }
                return CompId.HS_AC_MBS;
            }
        }

        //CONSTRUCTOR
        public JalvirixProjectMbsHs(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // A new, empty address store. Until StoreUserAddress adds entries,
            // GetAddressFromSignal finds nothing stored and uses its computed addresses.
            AddressesStorer = new StoredHvacAddresses();
            mInternal = new InternalMbs(false, initializeForm);
            // These three subscriptions forward the Modbus side's grid events to this project's
            // own events through the private handlers below.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            // The flag is true for one external protocol value only, and ExternalHs receives the
            // same flag.
            _isHitachi = _external == External_Protocol.HITACHI;
            mExternal = new ExternalHs(_isHitachi, initializeForm);
            OemCodes.Add(0);
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }


        /// <summary>
        /// Each side builds its own XBL node and fills its own error message; the project adds no
        /// checks of its own here.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Builds the enabled-only lists that are written to the device, and links them to each
        /// other. The steps run in a fixed order. The Modbus list is filtered and sorted first.
        /// Then the Hisense objects learn their position in the sorted list. Then the conversion table
        /// is built, which reads that position. Last, the final external IDs are computed, which
        /// needs the rebuilt unit arrays.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            // Stays empty on success; only the catch block sets a message.
            messageError = "";

            try
            {
                //Create enabled versions of objects lists
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                // All four enabled lists are built anew on each call, so a second export starts
                // from the full lists again instead of appending.
                mExternal._enabledUnitList = new List<HsUnit>();
                mExternal._enabledOUUnits = new List<Hs_OuUnit>();
                mExternal._enabledHIObjects = new List<HsObject>();
                // Walks the full lists by position and relies on entry idxConfig of both lists
                // being the same signal. A disabled Modbus object leaves its partner out too, so
                // the enabled lists stay aligned.
                for (int idxConfig = 0; idxConfig < mInternal.MbsObjects.Count; idxConfig++)
                {
                    if (mInternal.MbsObjects[idxConfig].isEnabled)
                    {
                        // The change is made on a new object built from the entry, and only that
                        // object goes into the enabled list.
                        var mbsObject = new MbsObject(mInternal.MbsObjects[idxConfig]);
                        // For now externalID holds the index into _enabledHIObjects, which is
                        // filled in step. This lets the pairing survive the sort below.
                        mbsObject.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        mInternal.EnabledMbsObjects.Add(mbsObject);
                        mExternal._enabledHIObjects.Add(mExternal._hiObjects[idxConfig]);
                    }
                }
                // OrderBy keeps the existing order of equal keys, so sorting by bit and then by
                // address gives a list ordered by address, with ties in bit order. For example
                // (address 300, bit 2), (300, 0) and (200, 5) come out as (200, 5), (300, 0),
                // (300, 2).
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => (x.bit)).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => (x.address)).ToList();
                for (int idxConfig = 0; idxConfig < mInternal.EnabledMbsObjects.Count; idxConfig++)
                {
                    // After sorting, each Hisense object is told the position of its Modbus partner in
                    // the sorted list. CreateConversionsTable uses that position as an index.
                    int id = mInternal.EnabledMbsObjects[idxConfig].externalID;
                    // Example: suppose the first enabled Modbus object (temporary index 0) sorts
                    // to position 3. Then _enabledHIObjects[0].externalID becomes 3, so the
                    // external object now points at its partner's sorted position.
                    if (id != -1)
                    {
                        var hsObject = mExternal._enabledHIObjects[id];
                        hsObject.externalID = (short)idxConfig;
                        // The entry is read out, changed and stored back at the same index, the
                        // pattern every list update in this class follows.
                        mExternal._enabledHIObjects[id] = hsObject;
                    }
                }

                //refresh enabled versions of IU and OU
                CreateConversionsTable();
                mExternal.MountUnitsArray();

                for (int idxConfig = 0; idxConfig < mInternal.EnabledMbsObjects.Count; idxConfig++)
                {
                    // At this point externalID still holds the temporary index from the first
                    // loop. It is read to find the partner before it is overwritten below.
                    var mbsObject = new MbsObject(mInternal.EnabledMbsObjects[idxConfig]);
                    var hsObject = mExternal._enabledHIObjects[mbsObject.externalID];
                    int iuIndex = -1;
                    int ouIndex = -1;
                    // Indoor signals get a position among the enabled indoor units, and outdoor
                    // signals a position among the enabled outdoor units. Broadcast signals have
                    // neither ID and keep both indexes at -1.
                    if (hsObject.unitID != -1)
                    {
                        iuIndex = JalvirixHs.GetRelativeIUIndex(hsObject, mExternal._enabledUnitList);
                    }
                    else if (hsObject.OUid != -1)
                    {
                        ouIndex = JalvirixHs.GetRelativeOUIndex(hsObject, mExternal._enabledOUUnits);
                    }
                    // Replaces the temporary index with the device-side ID. Status and command are
                    // separate Hisense objects here, as in the BACnet-Hisense project, so the ID is
                    // built from the object's own status flag: a read-write command register must
                    // not take the ID of its status.
                    mbsObject.externalID = JalvirixHs.ConstructHSExternalID(hsObject, iuIndex, ouIndex);
                    mInternal.EnabledMbsObjects[idxConfig] = mbsObject;
                }

                mExternal.idxAddressingErr = mExternal._enabledHIObjects.Find(x => x.unitID == -1 && x.signalSpecIndex == 7 && x.OUid == -1).externalID;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above ends here. The partly built enabled lists stay
                // as they are, the details go to the log, and the caller gets false with a generic
                // resource message.
                JalvirixLog.WriteError(ex);

                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills activeConversions and gives each enabled object the index of its conversion list,
        /// with 255 meaning none. Modbus objects are handled first. The external pass then reads
        /// its partner's filters through the sorted position that PreXBLActions stored in
        /// externalID. activeMappings is set to the same list object as mRemappings, not to a copy.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;
            for (int idxConfig = 0; idxConfig < mInternal.EnabledMbsObjects.Count; idxConfig++)
            {
                int newCombinationID = 255;
                if (mInternal.EnabledMbsObjects[idxConfig].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[idxConfig].operationIDs.Count > 0)
                {
                    // Only objects with filters or operations get a list. CreateConversionList
                    // appends to activeConversions and returns the ID that is stored here.
                    newCombinationID = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[idxConfig].filterIDs, mInternal.EnabledMbsObjects[idxConfig].operationIDs,
                        mFilters, mOperations, activeConversions);
                }
                var mbsObject = new MbsObject(mInternal.EnabledMbsObjects[idxConfig]);
                // Cast to short; 255 and any list index below 32768 fit.
                mbsObject.conversionID = (short)newCombinationID;
                mInternal.EnabledMbsObjects[idxConfig] = mbsObject;
            }

            for (int idxExt = 0; idxExt < mExternal._enabledHIObjects.Count; idxExt++)
            {
                int externalConvIndex = 255;


                // Used as an index into EnabledMbsObjects. It is the partner's position only after
                // PreXBLActions has rewritten externalID to the sorted position.
                int mbsObjectIdx = mExternal._enabledHIObjects[idxExt].externalID;

                // An Hisense object also gets a list when its Modbus partner has filters, even if the
                // Hisense object has none of its own.
                if (mExternal._enabledHIObjects[idxExt].filterIDs.Count > 0
                    || mExternal._enabledHIObjects[idxExt].operationIDs.Count > 0
                    || mInternal.EnabledMbsObjects[mbsObjectIdx].filterIDs.Count > 0)
                {
                    externalConvIndex = JalvirixConversion
                        .CreateConversionList(mExternal._enabledHIObjects[idxExt].filterIDs,
                        mExternal._enabledHIObjects[idxExt].operationIDs,
                        mFilters, mOperations, activeConversions);
                }

                var newHsObject = mExternal._enabledHIObjects[idxExt];
                newHsObject.conversionID = (short)externalConvIndex;
                mExternal._enabledHIObjects[idxExt] = newHsObject;
            }
        }

        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            bool returnChecks = true;

            return returnChecks;
        }

        /// <summary>
        /// Maps a numeric license (number of units) to unit and object limits, with the Hisense
        /// tiers of the BACnet-Hisense project. Any value not listed sets all limits to -1.
        /// Convert.ToInt32 throws on a non-numeric string. The limits apply only while licenseType
        /// is 0.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int idxLicense = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (idxLicense)
                {
                    // 16 units allow 1500 objects and 64 units allow 3000. Both sides always get
                    // the same object limit.
                    case 16:
                        mExternal.maxUnits = 16;
                        mInternal.MaxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;

                    case 64:
                        mExternal.maxUnits = 64;
                        mInternal.MaxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;

                    default:
                        mExternal.maxUnits = -1;
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// selectedIndex is matched as a unit count. 4, 8, 32 and 64 set the limits directly, with
        /// 250, 500, 1500 and 3000 objects. Any other value first sets all limits to -1 and then,
        /// if a device license string is given, applies it through UpdateProjectLicense. For
        /// example, 16 with deviceLicense "16" ends at 16 units and 1500 objects. A null
        /// deviceLicense leaves every limit at -1.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 4:
                    mExternal.maxUnits = 4;
                    mInternal.MaxObjects = 250;
                    mExternal.maxObjects = 250;
                    break;

                case 8:
                    mExternal.maxUnits = 8;
                    mInternal.MaxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;

                case 32:
                    mExternal.maxUnits = 32;
                    mInternal.MaxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;

                case 64:
                    mExternal.maxUnits = 64;
                    mInternal.MaxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;

                default:
                    mExternal.maxUnits = -1;
                    mInternal.MaxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled Modbus objects in the full list, including objects whose unit is
        /// disabled; the external list is not read.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (var mbsObject in mInternal.MbsObjects)
            {
                if (mbsObject.isEnabled)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Reports the Modbus object limit, which is -1 when no license tier matched.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }

        /// <summary>
        /// The switch holds only a default, so every license string gives "-".
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (license)
            {
                default:
                    return "-";
            }
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // Forwards the event with an empty string as sender, so subscribers do not get the
            // original sender.
            UpdateSignalsGridView(String.Empty, e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel; any other sender makes this cast throw
            // InvalidCastException.
            var sendInfo = (CellModificationModel)sender;
            UpdateThisSignalGridView(sendInfo, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Locks description, length, format, bit and read/write on every row, and also the
        /// external index, unit, indoor and outdoor columns. Only the Modbus address column depends
        /// on the address mode: it is fixed in FIXED mode and editable in any other mode. External
        /// column indexes are offset by mInternal.columnsCount because each row holds the internal
        /// cells first.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            int idxConfig = Convert.ToInt32(newDataRow.Cells[0].Value);

            newDataRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;

            newDataRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;

            newDataRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;

            newDataRow.Cells[mInternal.COL_BIT].ReadOnly = true;

            newDataRow.Cells[mInternal.COL_RW].ReadOnly = true;

            //Mode dependant fields
            if (mInternal.AddressMode == MBSAddressMode.FIXED)
            {
                newDataRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
            }
            else
            {
                newDataRow.Cells[mInternal.COL_ADDRESS].ReadOnly = false;
            }

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;

            return newDataRow;
        }

        /// <summary>
        /// Builds one row per object index, internal cells first and external cells after, so
        /// external cell k sits at mInternal.columnsCount + k. Any exception discards the rows
        /// built so far, sets rows to null and returns the message.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out String errorMessage)
        {
            var rowsGridView = new List<DataGridViewRow>();

            try
            {
                // Data Population
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    var newDataRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref newDataRow, i, false);
                    mExternal.PopulateRow(ref newDataRow, i);
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref newDataRow, i);
                    }

                    //BackColor
                    Color actualBackGround = GetRowBackColor(i);

                    //ForeColor
                    Color actualforeGround = GetRowForeColor(i);
                    // Back colors follow a priority: general rows first, then virtual rows, then
                    // rows whose second cell reads as true. A row matching none keeps its default
                    // style. Every cell gets the fore color, which depends on whether the object's
                    // device is enabled.
                    foreach (DataGridViewCell cell in newDataRow.Cells)
                    {
                        if (mInternal.MbsObjects[i].isGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal.MbsObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(newDataRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = actualforeGround;
                    }

                    //Add to rows of DataGridView
                    rowsGridView.Add(newDataRow);
                    // Visibility and read-only flags are set after the row is added to the list.
                    // The list holds the same row object, so these changes still reach it.
                    ApplyRowVisualization(newDataRow, i);

                    newDataRow = CheckThisRowSpecific(newDataRow, -1, -1);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = rowsGridView;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Adds a hidden text cell with the conversion summary and a button cell showing "-" or
        /// "Enabled". The button opens the conversion dialog for its own row. The two cells must
        /// stay next to each other, because the click handler finds the hidden cell one column to
        /// the left of the clicked one.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //LINK CONVERSION
            DataGridViewTextButtonCell convCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell hiddenTextParams = new DataGridViewTextBoxCell();
            hiddenTextParams.Value = "";
            convCell = new DataGridViewTextButtonCell();
            convCell.ButtonClickHandler += (object o, TextButtonEventArgs e) =>
            {
                Control actualControl = (Control)o;
                DataGridViewCell currentCell = ((DataGridView)actualControl.Parent.Parent).SelectedCells[0];
                // The captured i is overwritten with the clicked row's first cell minus one. The
                // handler therefore uses the row's current number rather than the one it had when
                // built, and ModifyMoveRow swaps those numbers.
                i = Convert.ToInt32(currentCell.OwningRow.Cells[0].Value) - 1;
                DataGridViewCell currentCellConv = ((DataGridView)actualControl.Parent.Parent).Rows[i].Cells[currentCell.ColumnIndex - 1];

                ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[i]);
                ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._hiObjects[i]);

                using (var frmSelectConversion = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.MBS, External_Protocol.HISENSE))
                {
                    frmSelectConversion.ShowDialog();
                    if (frmSelectConversion.saveResults)
                    {
                        mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[i], frmSelectConversion.InternalObject);
                        mExternal._hiObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._hiObjects[i], frmSelectConversion.ExternalObject);
                        // If the filter and operation lists on both sides are empty, the summary
                        // is cleared and "-" is shown. A conversion on either side shows
                        // "Enabled".
                        if (frmSelectConversion.InternalObject.filterIDs.Count == 0 &&
                            frmSelectConversion.InternalObject.operationIDs.Count == 0 &&
                            frmSelectConversion.ExternalObject.filterIDs.Count == 0 &&
                            frmSelectConversion.ExternalObject.operationIDs.Count == 0)
                        {
                            currentCellConv.Value = "";
                            e.Text = "-";
                        }
                        else
                        {
                            currentCellConv.Value = JalvirixConversion.CreateStringFromConversions(frmSelectConversion.InternalObject.filterIDs,
                                frmSelectConversion.InternalObject.operationIDs,
                                frmSelectConversion.ExternalObject.filterIDs,
                                frmSelectConversion.ExternalObject.operationIDs);
                            e.Text = "Enabled";
                        }
                        // Only a saved dialog flags the project as changed. Closing without saving
                        // changes nothing, but the click is still marked handled.
                        UpdateNeedSave(String.Empty, e);
                    }
                }
                e.Handled = true;
            };
            if (mInternal.MbsObjects[i].filterIDs.Count == 0 &&
                            mInternal.MbsObjects[i].operationIDs.Count == 0 &&
                            mExternal._hiObjects[i].filterIDs.Count == 0 &&
                            mExternal._hiObjects[i].operationIDs.Count == 0)
            {
                hiddenTextParams.Value = "";
                convCell.Value = "-";
            }
            else
            {
                hiddenTextParams.Value = JalvirixConversion.CreateStringFromConversions(mInternal.MbsObjects[i].filterIDs,
                                mInternal.MbsObjects[i].operationIDs,
                                mExternal._hiObjects[i].filterIDs,
                                mExternal._hiObjects[i].operationIDs);
                convCell.Value = "Enabled";
            }
            row.Cells.Add(hiddenTextParams);
            row.Cells.Add(convCell);

            // Virtual rows show their conversion state but cannot edit it.
            if (mInternal.MbsObjects[i].isVirtual)
            {
                convCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits an edited grid row back into its two halves by column count. Each half is saved
        /// into the object at the row's number minus one, and then the Modbus address is recorded
        /// in the address store. Cells are cloned because a grid cell can belong to only one row,
        /// and each clone gets its value set explicitly.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            var internalDataRow = new DataGridViewRow();
            int i = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                var celda = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                celda.Value = oldDataRow.Cells[j].Value;
                internalDataRow.Cells.Add(celda);
            }
            mInternal.SaveThisRow(internalDataRow, i);

            var externalDataRow = new DataGridViewRow();
            for (int j = mInternal.GetInternalCols().Count; j < (mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count); j++)
            {
                var celda = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                celda.Value = oldDataRow.Cells[j].Value;
                externalDataRow.Cells.Add(celda);
            }
            mExternal.SaveThisRow(externalDataRow, i);

            // Runs after both saves, so the store records the address and enabled state just
            // saved.
            StoreUserAddress(i);
        }

        /// <summary>
        /// Writes the object's current address and enabled state into the store, keyed by spec
        /// index, unit and outdoor unit. In CUSTOM mode a second entry is written with the trailing
        /// flag set. GetAddressFromSignal reads that flagged entry in CUSTOM mode, so the address
        /// is reused when the signal is created again.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            AddressesStorer.AddItem(mExternal._hiObjects[idxConfig].signalSpecIndex, mInternal.MbsObjects[idxConfig].address.ToString(), mInternal.MbsObjects[idxConfig].isEnabled,
                                    mExternal._hiObjects[idxConfig].unitID, mExternal._hiObjects[idxConfig].OUid, -1);
            if (mInternal.AddressMode == MBSAddressMode.CUSTOM)
            {
                AddressesStorer.AddItem(mExternal._hiObjects[idxConfig].signalSpecIndex, mInternal.MbsObjects[idxConfig].address.ToString(), mInternal.MbsObjects[idxConfig].isEnabled,
                                        mExternal._hiObjects[idxConfig].unitID, mExternal._hiObjects[idxConfig].OUid, -1, true);
            }
        }

        /// <summary>
        /// Removes the entry at index from both lists and renumbers the configID and externalID of
        /// the remaining objects to their list positions. Callers pass a configID as the index,
        /// which is right only while configID equals position, and the renumbering restores that
        /// after each removal. Each object after the removed one moves down by one. Callers
        /// deleting several objects therefore go in descending configID order, so the IDs they
        /// collected beforehand stay valid.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._hiObjects.RemoveAt(index);
            // The counters are reset from the lists, because other methods loop on them.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                var tempMBSObject = new MbsObject(mInternal.MbsObjects[i]);
                tempMBSObject.configID = (short)i;
                tempMBSObject.externalID = (short)i;
                mInternal.MbsObjects[i] = tempMBSObject;
            }
            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                var tempHsObject = mExternal._hiObjects[i];
                tempHsObject.configID = (short)i;
                tempHsObject.externalID = (short)i;
                mExternal._hiObjects[i] = tempHsObject;
            }
        }

        /// <summary>
        /// Every row created by the unit, outdoor and broadcast builders here has isFixed set, so
        /// none of those rows is removable.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal.MbsObjects[index].isFixed)
            {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal.MbsObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal.MbsObjects[index].isGeneral)
            {
                return true;
            }
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // The device check runs on the external object at the same index as the row.
            if (mExternal.IsEnabledDevice(mExternal._hiObjects[objectIndex]))
            {
                return Color.Black;
            }
            else
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
        }

        /// <summary>
        /// Checks run in this order: at least one enabled signal, Modbus parameters, Hisense parameters,
        /// license, then per-object checks. The first failure decides the error kind. firstError is
        /// -1 when no object failed.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out String errorMessage)
        {
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!mInternal.CheckMBSParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBS parameters";
                return false;
            }
            // CheckHIParams sets errorMessage itself, so on this path the message comes from the
            // external side.
            if (!mExternal.CheckHIParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }

            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.MaxObjects.ToString();
                return false;
            }

            // CheckObjects sets firstError, and success depends only on that value; the returned
            // string is just passed on as the message.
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
        /// Checks only objects that are enabled and whose device is enabled. IsEnabledObject
        /// receives the configID and uses it as an index into the external list, so configID must
        /// equal position.
        /// </summary>
        private String CheckObjects(ref int firstError)
        {
            //It doesn't check disabled objects
            List<MbsObject> enabledObjects = mInternal.MbsObjects
                .Where(x => x.isEnabled && IsEnabledObject(x.configID)).ToList();
            string res = mInternal.CheckProjectObjects(enabledObjects, ref firstError);
            if (res != "0")
            {
                return res;
            }
            return "0";
        }

        /// <summary>
        /// Drops filter and operation references whose index no longer exists in mFilters or
        /// mOperations, on both lists. The loops run from the end so RemoveAt does not shift
        /// entries not yet checked. Example: with two filters left, a reference to index 2 is
        /// removed while references to 0 and 1 stay. Indexes are not renumbered.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int idxConfig = 0; idxConfig < mInternal.MbsObjects.Count; idxConfig++)
            {
                var tempObject = new MbsObject(mInternal.MbsObjects[idxConfig]);
                for (int stepFilter = tempObject.filterIDs.Count; stepFilter > 0; stepFilter--)
                {
                    if (tempObject.filterIDs[stepFilter - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        tempObject.filterIDs.RemoveAt(stepFilter - 1);
                    }
                }
                for (int stepOp = tempObject.operationIDs.Count; stepOp > 0; stepOp--)
                {
                    if (tempObject.operationIDs[stepOp - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        tempObject.operationIDs.RemoveAt(stepOp - 1);
                    }
                }
                mInternal.MbsObjects[idxConfig] = tempObject;
            }
            for (int idxConfig = 0; idxConfig < mExternal._hiObjects.Count; idxConfig++)
            {
                var tempObject = mExternal._hiObjects[idxConfig];
                for (int stepFilter = tempObject.filterIDs.Count; stepFilter > 0; stepFilter--)
                {
                    if (tempObject.filterIDs[stepFilter - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        tempObject.filterIDs.RemoveAt(stepFilter - 1);
                    }
                }
                for (int stepOp = tempObject.operationIDs.Count; stepOp > 0; stepOp--)
                {
                    if (tempObject.operationIDs[stepOp - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        tempObject.operationIDs.RemoveAt(stepOp - 1);
                    }
                }
                mExternal._hiObjects[idxConfig] = tempObject;
            }
        }

        private bool CheckLicense()
        {
            return true;
        }


        /// <summary>
        /// Hides two controls of the signals tab and hooks register auto-numbering to
        /// AutoEnumRegister.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.cb_autoBacName.Visible = false;
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.AutoEnumRegister += this.AutoEnumRegister;
            return dgv;
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            // The sender carries the start value and increment, and the first event argument is
            // the collection of selected cells. If the Modbus side refuses the numbering, nothing
            // else happens. Otherwise each selected row's new address is stored so CUSTOM mode
            // keeps it, and the project is flagged as changed.
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cols = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, cols, 0))
            {
                return;
            }
            foreach (DataGridViewCell cell in cols)
            {
                int idxConfig = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                StoreUserAddress(idxConfig);
            }
            UpdateNeedSave(sender, (EventArgs)e);
        }

        /// <summary>
        /// Swaps the numbers of two rows in the first cell and in the first external cell, at
        /// mInternal.columnsCount; the objects themselves are not moved. Example: rows numbered 7
        /// and 6 become 6 and 7.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int idxCfg = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[(mInternal.columnsCount)].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = idxCfg.ToString();
            prevRow.Cells[(mInternal.columnsCount)].Value = idxCfg.ToString();
        }

        public override System.Windows.Forms.Form LoadInternalForm()
        {
            // Disables byte order and update mode on the Modbus form and enables address mode. The
            // two subscriptions route form changes to UpdateInfoInternal and AddressModeChanged.
            var _internal = (frmInternalMBS)GetInternalForm();
            _internal.UpdateInfo += UpdateInfoInternal;
            _internal.AddressModeChanged += AddressModeChanged;
            _internal.SetByteOrderEnabled(false);
            _internal.SetUpdateModeEnabled(false);
            _internal.SetAddressModeEnabled(true, false);
            return _internal;
        }

        public override System.Windows.Forms.Form LoadExternalForm()
        {
            // Wires the five unit events of the external form to the unit handlers below, then
            // embeds the form as a child control that fills its container.
            var _external = (frmExternalHs)GetExternalForm();
            _external.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            _external.AddRemoveUnit += AddRemoveUnit;
            _external.ModifyUnit += ModifyUnit;
            _external.InitializeUnits += InitializeUnits;
            _external.StopUpdate += StopUpdate;
            _external.TopLevel = false;
            _external.AutoScroll = true;
            _external.Dock = DockStyle.Fill;
            return _external;
        }

        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            var internalForm = (frmInternalMBS)_formInternal;
            mInternal.LoadFormOptions(internalForm);
        }

        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            var externalForm = (frmExternalHs)_formExternal;
            // Passes whatever _mComm holds, and only InitializeExternalComms sets that field.
            mExternal.LoadFormOptions(externalForm, _mComm);
        }

        /// <summary>
        /// Keeps the communication object for LoadExternalConfigOptions and gives the form the unit
        /// limit, which is -1 when no license tier matched.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control frmExternal)
        {
            var _extHsForm = (frmExternalHs)frmExternal;
            _mComm = commObject;
            _extHsForm.InitializeComms(_mComm);
            _extHsForm.InitializeLicense(mExternal.maxUnits, _isHitachi);
        }

        /// <summary>
        /// Console lines starting with "0" come from the Modbus side. All others are handed to the
        /// Hisense parser. On any parse error, id and value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Two identical checks strip at most two trailing line-break characters, so a line
                // ending in "\r\n" loses both, while a third break would remain.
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
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + ex.Message);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 selects the Modbus side and every other column index goes to the external side.
        /// A failure is logged and gives an empty line.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, String priority = "16")
        {
            string returnLine = "";
            try
            {
                if (columnIndex == 1)
                {
                    returnLine = mInternal.CreateInternalUpdateValueLine(value, objectId);
                }
                else
                {
                    returnLine = mExternal.CreateExternalUpdateValueLine(value, objectId);
                }
                return returnLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Uses the same column split as CreateUpdateValueLine and passes objConfigID unchanged to
        /// either side.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string returnLine;

                if (columnIndex == 1)
                {
                    returnLine = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    returnLine = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return returnLine;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the Modbus line first and the external line second. If either side throws, both
        /// entries are empty, even when the first line was already built.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                return new string[] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
            }
            catch (Exception ex)
            {
                string[] toReturn = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return toReturn;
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
        /// Loads objects from an imported grid, either appending them after the current objects or
        /// replacing them. Both lists are copied first. If any row fails, the copies are put back
        /// and the counters reset, so a failed import leaves the objects as they were. A unit cell
        /// reading "-" marks the row as broadcast for both sides.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();

            mExternal._hiObjectsForRestore = new List<HsObject>();
            mExternal._hiObjectsForRestore = mExternal._hiObjects.ToList();
            int i = -1;
            int rowIndex = -1;
            try
            {
                if (addSignals)
                {
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowIndex = i;
                        var isBroadcast = false;
                        // A null unit cell makes ToString throw, which leads to the restore path
                        // below.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isBroadcast = true;
                        }
                        // The number passed is the current count, so appended objects continue the
                        // numbering after the existing ones.
                        var mbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isBroadcast);
                        mInternal.MbsObjects.Add(mbsObject);
                        mInternal.ObjectsCount++;
                        var hsObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isBroadcast);
                        mExternal._hiObjects.Add(hsObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal.MbsObjects.Clear();
                    mExternal._hiObjects.Clear();
                    mInternal.ObjectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // The row number reported on failure counts from 1 in this branch; a
                        // failure on the first row reports 1.
                        rowIndex = i + 1;
                        var isBroadcast = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isBroadcast = true;
                        }
                        var mbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isBroadcast);
                        mInternal.MbsObjects.Add(mbsObject);
                        mInternal.ObjectsCount++;
                        var hsObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isBroadcast);
                        mExternal._hiObjects.Add(hsObject);
                        mExternal.objectsCount++;
                    }
                }
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._hiObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._hiObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // rowIndex is still -1 only if the failure happened before the first row, and then
                // no row number is shown.
                if (rowIndex == -1)
                {
                    MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0],
                                                            Properties.Resources.message_unableUpdate,
                                                            "",
                                                            MessageBoxButtons.OK,
                                                            MessageBoxIcon.Information);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0],
                                                            Properties.Resources.message_unableUpdateIndex + rowIndex.ToString(),
                                                            "",
                                                            MessageBoxButtons.OK,
                                                            MessageBoxIcon.Information);
                }
                // Restores from the copies taken at the start, then clears the restore lists so no
                // old snapshot remains.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._hiObjects = mExternal._hiObjectsForRestore.ToList();
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._hiObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._hiObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Checks an imported row in three stages: Modbus cells, external cells, then conversion
        /// cells. A Modbus ERROR ends the check at once. The external result is returned only when
        /// its RowValidation value is greater than the Modbus one. The conversion result is
        /// returned only when greater than the external one; otherwise the Modbus result is
        /// returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation returnCheck = RowValidation.OK;
            DataGridViewRow internalRow = new DataGridViewRow();

            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                var celda = (DataGridViewCell)row.Cells[j].Clone();
                celda.Value = row.Cells[j].Value;
                internalRow.Cells.Add(celda);
                celda.ReadOnly = false;

            }
            int indexChanged;
            returnCheck = mInternal.CheckThisExcelRow(internalRow, out errorMessage, out indexChanged);

            if (returnCheck == RowValidation.ERROR)
            {
                return returnCheck;
            }
            internalRow = new DataGridViewRow();
            for (int j = mInternal.GetInternalCols().Count; j < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; j++)
            {
                var celda = (DataGridViewCell)row.Cells[j].Clone();
                celda.Value = row.Cells[j].Value;
                internalRow.Cells.Add(celda);
                celda.ReadOnly = false;
            }
            string externalErrorMessage;
            RowValidation returnExternalChecks = mExternal.CheckThisExcelRow(internalRow, out externalErrorMessage);
            if (returnExternalChecks > returnCheck)
            {
                errorMessage = externalErrorMessage;
                return returnExternalChecks;
            }
            var returnConversionChecks = CheckConversionRowIntegrity(row, null);
            if (returnConversionChecks > returnExternalChecks)
            {
                return returnConversionChecks;
            }
            return returnCheck;
        }

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            var updateFile = false;
            var updateInternal = false;
            // The Modbus side reports through two flags whether the file needs saving and whether
            // the grid must be rebuilt. Each flag raises its own event, save first.
            mInternal.UpdateInfoInternal(sender, e, ref updateFile, ref updateInternal);

            if (updateFile)
            {
                UpdateNeedSave(sender, e);
            }
            if (updateInternal)
            {
                UpdateSignalsGridView(String.Empty, e);
            }
        }

        private void AddressModeChanged(object sender, EventArgs e)
        {
            // The sender is the new mode and must be an MBSAddressMode. The mode is set before the
            // signals are updated because UpdateSignalsWithReadMode branches on it.
            var newMode = (MBSAddressMode)sender;
            mInternal.AddressMode = newMode;
            UpdateSignalsWithReadMode();
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Switching to FIXED discards all stored addresses and recomputes every address from the
        /// formula. Switching to CUSTOM keeps the current addresses. The grid is refreshed in both
        /// cases.
        /// </summary>
        private void UpdateSignalsWithReadMode()
        {
            switch (mInternal.AddressMode)
            {
                case MBSAddressMode.FIXED:
                    // The store is replaced before ChangeObjectAddresses runs. This also drops the
                    // flagged entries that a later switch back to CUSTOM would otherwise read.
                    AddressesStorer = new StoredHvacAddresses();
                    ChangeObjectAddresses();
                    break;

                case MBSAddressMode.CUSTOM:
                    break;
            }
            UpdateSignals(null, new EventArgs());
        }

        /// <summary>
        /// Gives each Modbus object the address the formula yields for its partner's signal, unit
        /// and outdoor unit, and sends each new value to the grid. The row index sent is the
        /// object's configID, so the grid's row order must match the configIDs.
        /// </summary>
        private void ChangeObjectAddresses()
        {
            for (int idxConfig = 0; idxConfig < mInternal.MbsObjects.Count; idxConfig++)
            {
                var mbsObject = new MbsObject(mInternal.MbsObjects[idxConfig]);
                var hsObject = mExternal._hiObjects[idxConfig];
                mbsObject.address = GetAddressFromSignal(hsObject.signalSpecIndex, hsObject.unitID, hsObject.OUid);
                mInternal.MbsObjects[idxConfig] = mbsObject;
                //Update DataGridView
                UpdateThisSignalGridView(new CellModificationModel()
                {
                    ColIndex = mInternal.COL_ADDRESS,
                    NewValue = mbsObject.address.ToString(),
                    ObjIndex = -1,
                    RowIndex = mbsObject.configID
                },
                    new EventArgs());
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        #region Add remove modify units

        /// <summary>
        /// Handles a unit being enabled, disabled or otherwise edited on the external form. The
        /// sender is the new unit and is copied. The arguments hold the unit's list index, a
        /// force-refresh flag and an only-enabled flag. If the unit is unchanged the method returns
        /// early, and it refreshes only when both flags are set.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];
            bool forceUpdate = (bool)arg.Args[1];
            bool onlyUpdateEnabled = (bool)arg.Args[2];

            // The old outdoor index and enabled state are read before the list entry is replaced,
            // because the branches below need both the old and the new values.
            int oldUnitIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newUnitIndex = auxUnit.outdoorUnit;
            bool oldUnitEnabled = mExternal._unitList[unitIndex].enabled;
            bool newUnitEnabled = auxUnit.enabled;

            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                if (forceUpdate && onlyUpdateEnabled)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }

            mExternal._unitList[unitIndex] = auxUnit;


            // Disabling removes the unit's 38 signals and then lets UpdateOUSignals drop the
            // outdoor signals if no other enabled unit shares them. Enabling runs in the other
            // order: outdoor signals first, so CalculteIdToInsert places the unit after them, then
            // the unit's own signals. For a unit that was already enabled, no signal changes on
            // this path.
            if (!mExternal._unitList[unitIndex].enabled)
            {
                DeleteUnitSignals(mExternal._unitList[unitIndex]);
                UpdateOUSignals(oldUnitIndex, newUnitIndex, unitIndex);
            }
            else
            {
                if (newUnitEnabled && !oldUnitEnabled)
                {
                    UpdateOUSignals(oldUnitIndex, newUnitIndex, unitIndex);
                    CreateUnitSignals(mExternal._unitList[unitIndex]);
                }
            }
            // The counters are refreshed from the lists after the insertions or deletions above.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;
            if (forceUpdate)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }

            return;
        }

        /// <summary>
        /// Applies an edit to a unit. A disabled unit is stored and nothing else happens, not even
        /// the save flag. An enabled unit has its signals deleted and rebuilt, so names, addresses
        /// and positions come from its new numbers, with the outdoor signals adjusted in between.
        /// The save flag is raised even without forceUpdate.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];
            bool forceUpdate = (bool)arg.Args[1];


            // Read before the entry is replaced, because UpdateOUSignals needs the previous
            // outdoor index.
            int lastOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = auxUnit.outdoorUnit;

            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = auxUnit;

            if (!auxUnit.enabled)
            {
                return;
            }
            DeleteUnitSignals(mExternal._unitList[unitIndex]);
            UpdateOUSignals(lastOUIndex, newOUIndex, unitIndex);
            CreateUnitSignals(mExternal._unitList[unitIndex]);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            if (forceUpdate)
            {
                UpdateSignalsGridView("", e);
            }

            UpdateNeedSave("", e);

            return;
        }
        /// <summary>
        /// Uses the other enabled units to decide whether outdoor signals must be removed or added.
        /// Old outdoor signals are deleted only if no other enabled unit still uses that outdoor
        /// index. New ones are added only if the current unit is enabled and no other enabled unit
        /// already uses the new index. If both indexes are equal and no other unit shares them,
        /// both steps run: the block is deleted and created again.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool addNewOUSignals = true;
            bool deleteOldOUSignals = true;
            if (!mExternal._unitList[currentUnit].enabled)
                addNewOUSignals = false;

            for (int i = 0; i < mExternal._unitList.Count; i++)
            {
                if (mExternal._unitList[i].idx != currentUnit && mExternal._unitList[i].enabled)
                {
                    if (mExternal._unitList[i].outdoorUnit == oldOUIndex) deleteOldOUSignals = false;
                    if (mExternal._unitList[i].outdoorUnit == newOUIndex) addNewOUSignals = false;
                }
            }
            if (deleteOldOUSignals)
            {
                // Deleted highest configID first, because DeleteObject renumbers every entry after
                // the removed one.
                var OUObjs = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                for (int i = 0; i < OUObjs.Count; i++)
                {
                    DeleteObject(OUObjs[i].configID);
                }
            }


            if (addNewOUSignals)
            {
                // The new block goes after the last outdoor object whose index is below
                // oldOUIndex. If there is none, it starts at configID 5, right after the five
                // broadcast signals at 0 to 4.
                List<HsObject> OUObjs = mExternal._hiObjects.Where(x => (x.unitID == -1 && x.OUid != -1) && x.OUid < oldOUIndex).ToList();
                if (OUObjs.Count > 0)
                {
                    HsObject lastObject = OUObjs.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(newOUIndex, lastObject.configID + 1);

                }
                else
                {
                    CreateOUSignals(newOUIndex, 5);

                }
            }
            return;
        }

        /// <summary>
        /// Inserts the eight outdoor signals at configIDOffset and returns the first configID after
        /// them; offset 5 returns 13. The Increment calls run first with the position just before
        /// the insert. Then objects with configIDs offset to offset + 7 are created, and both lists
        /// are re-sorted by configID so the new objects sit in place.
        /// </summary>
        public int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int signalsToAdd = 8;
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            CreateThisOUSignals(ouIndex, configIDOffset);

            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();

            return (configIDOffset + signalsToAdd);
        }

        /// <summary>
        /// Creates the eight outdoor objects on both sides with matching configIDs. With configID
        /// -1 the block is appended at the end of each list. On the Modbus side all eight are
        /// fixed, virtual, read-only and not general.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {

            int insertingConfigId;
            if (configID == -1) insertingConfigId = mInternal.MbsObjects.Count;
            else insertingConfigId = configID;

            // No unit is passed, so the name, allowed-values and address lookups take their
            // outdoor branch. For outdoor index 0 this first signal gets register 7000 + 25 + 0 =
            // 7025.
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_AIRTEMP_S, insertingConfigId++, 16, 1, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_TOPTEMP_S, insertingConfigId++, 16, 1, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_REALFREQ_S, insertingConfigId++, 16, 0, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_CURRENT_S, insertingConfigId++, 16, 0, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_VALVEOPEN_S, insertingConfigId++, 16, 0, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_DISCHPRESS_S, insertingConfigId++, 16, 1, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_SUCTPRESS_S, insertingConfigId++, 16, 1, -1, 0, true, true, false);
            CreateHSMBSObject(null, ouIndex, SIG_MBS_HI_OU_COMERROR, insertingConfigId++, 16, 0, -1, 0, true, true, false);

            // The external objects restart from the same configID so each one pairs with the
            // Modbus object created at the same position.
            if (configID == -1) insertingConfigId = mExternal._hiObjects.Count;
            else insertingConfigId = configID;

            // Both of the first two arguments receive the current counter. C# evaluates arguments
            // left to right, and the post-increment in the second argument yields the old value.
            // For counter 5, both get 5 and the counter moves to 6.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 0, SIG_MBS_HI_OU_AIRTEMP_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 1, SIG_MBS_HI_OU_TOPTEMP_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 4, SIG_MBS_HI_OU_REALFREQ_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 5, SIG_MBS_HI_OU_CURRENT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 6, SIG_MBS_HI_OU_VALVEOPEN_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 2, SIG_MBS_HI_OU_DISCHPRESS_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 3, SIG_MBS_HI_OU_SUCTPRESS_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 7, SIG_MBS_HI_OU_COMERROR, -1);
        }

        /// <summary>
        /// Replaces the unit list with a copy of the sender's list and rebuilds all unit and
        /// outdoor signals from it. Broadcast objects have neither index and are kept. Outdoor
        /// signals are created before any unit signals, and then each enabled unit gets its 38
        /// signals in list order. Disabled units get none.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<HsUnit> unitsAux = (List<HsUnit>)sender;
            mExternal._unitList = unitsAux.ToList();
            // Selects every object tied to a unit or an outdoor unit. They are ordered so the
            // highest configID goes first and the renumbering in DeleteObject leaves the rest
            // valid.
            var toDeleteObjects = mExternal._hiObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjects)
            {
                DeleteObject(obj.configID);
            }

            InitializeOUSignals();
            foreach (HsUnit unit in mExternal._unitList)
            {
                if (unit.enabled == true)
                {
                    CreateUnitSignals(unit);
                    mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                    mExternal.objectsCount = mExternal._hiObjects.Count;
                }
            }

            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Replaces the five broadcast signals. The old ones are removed, the new ones are inserted
        /// at configID 0 ahead of all others, and the counters are refreshed. Then the save event
        /// is raised, followed by the grid event.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            DeleteBroadcastSignals();
            CreateBroadcastSignals();
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Follows the same insert steps as CreateUnitSignals, with position 0 and a count of 5
        /// taken from the two helpers below.
        /// </summary>
        public void CreateBroadcastSignals()
        {

            int insertConfigId = CalculteIdToInsertBroadcast();

            int signalsToAdd = GetSignalsToAddBroadcast();
            mInternal.IncrementIdxConfig(insertConfigId - 1, signalsToAdd);

            mExternal.IncrementIdxConfig(insertConfigId - 1, signalsToAdd);
            CreateSignalsWithParamsBroadcast(insertConfigId);

            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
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

        private void DeleteBroadcastSignals()
        {
            // Broadcast objects are those with neither a unit index nor an outdoor index.
            var toDeleteObjects = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjects)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Each distinct outdoor index used by an enabled unit gets one block of eight, in order of
        /// first appearance in the unit list. Example: units on outdoor 1, 0, 1 give index 1 first,
        /// placed at configID 5 because no outdoor objects exist yet. Index 0 then also finds no
        /// lower outdoor object and goes in at 5, which moves block 1 to 13 to 20.
        /// </summary>
        private void InitializeOUSignals()
        {
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();

            for (int i = 0; i < ouIndexes.Count; i++)
            {
                List<HsObject> OUObjs = mExternal._hiObjects.Where(x => (x.unitID == -1 && x.OUid != -1) && x.OUid < ouIndexes[i]).ToList();
                if (OUObjs.Count > 0)
                {
                    HsObject lastObject = OUObjs.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(ouIndexes[i], lastObject.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouIndexes[i], 5);
                }
            }
        }

        /// <summary>
        /// Stores an edited unit and flags the project as changed, without touching any signal.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];

            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = auxUnit;
            UpdateNeedSave("", e);
        }

        private void DeleteUnitSignals(HsUnit unit)
        {
            // Matches objects whose unitID equals the unit's idx. Outdoor and broadcast objects
            // have unitID -1 and are kept.
            var toDeleteObjs = mExternal._hiObjects.Where(x => x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjs)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Inserts the unit's 38 signals after the last object with a lower unitID. It opens the
        /// configIDs first and re-sorts afterwards, the same steps as CreateOUSignals.
        /// </summary>
        public void CreateUnitSignals(HsUnit unit)
        {
            int insertId = CalculteIdToInsert(unit.idx);

            int signalsToAdd = GetSignalsToAdd(unit);
            mInternal.IncrementIdxConfig(insertId - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(insertId - 1, signalsToAdd);
            CreateSignalsWithParams(unit, insertId);

            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates the 38 indoor objects on both sides in the same order, so objects with the same
        /// configID pair up. The Modbus description is the signal name followed by the allowed
        /// values in brackets, and the address comes from the unit's block of 100.
        /// </summary>
        private void CreateSignalsWithParams(HsUnit unit, int configID = -1)
        {
            int insertingConfigId;
            if (configID == -1) insertingConfigId = mInternal.MbsObjects.Count;
            else insertingConfigId = configID;

            // Status signals are read-only registers and commands are read-write ones; the filter
            // reset is a trigger.
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ONOFF_S, insertingConfigId++, 16, 0, -1, 0, true, false, false); // Onoff
            // For a unit with idx 0 this command register is 101, right after its status register
            // at 100.
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ONOFF_C, insertingConfigId++, 16, 0, -1, 2, true, false, false); // Onoff
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_MODE_S, insertingConfigId++, 16, 0, -1, 0, true, false, false); //Mode
            // The trailing argument is the conversion ID, which links this command to one of the
            // operations built in InitializeConversions.
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_MODE_C, insertingConfigId++, 16, 0, -1, 2, true, false, false, 0);//Mode
            // The setpoint and the temperature signals pass format 1 and the other signals format
            // 0; the value goes to the Modbus object unchanged.
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_SETPOINT_S, insertingConfigId++, 16, 1, -1, 0, true, false, false); //Setpoint
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_SETPOINT_C, insertingConfigId++, 16, 1, -1, 2, true, false, false); //Setpoint
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_FANSPEED_S, insertingConfigId++, 16, 0, -1, 0, true, false, false); //FanSpeed
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_FANSPEED_C, insertingConfigId++, 16, 0, -1, 2, true, false, false, 2); //FanSpeed
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_VANEPOS_S, insertingConfigId++, 16, 0, -1, 0, true, false, false); //VanePos
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_VANEPOS_C, insertingConfigId++, 16, 0, -1, 2, true, false, false, 1); //VanePos
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_REMOTETEMP, insertingConfigId++, 16, 1, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_INLETTEMP, insertingConfigId++, 16, 1, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_OUTLETTEMP, insertingConfigId++, 16, 1, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_GASPIPE, insertingConfigId++, 16, 1, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_LIQUIDPIPE, insertingConfigId++, 16, 1, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ERRORCODE, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_FILTERSIGN, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_FILTERRESET, insertingConfigId++, 16, 0, -1, 1, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_COMMSTATUS, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_ONOFF_RC_S, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_ONOFF_RC_C, insertingConfigId++, 16, 0, -1, 2, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_MODE_RC_S, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_MODE_RC_C, insertingConfigId++, 16, 0, -1, 2, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_SETPOINT_RC_S, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_SETPOINT_RC_C, insertingConfigId++, 16, 0, -1, 2, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_FAN_RC_S, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ALLOW_FAN_RC_C, insertingConfigId++, 16, 0, -1, 2, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_TYPE, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_ADDRESS, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_SYSADDRESS, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_DEHUM, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_DEHUM_CORRECT_S, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_DEHUM_CORRECT_C, insertingConfigId++, 16, 0, -1, 2, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_COMP_STOPCAUSE, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_VALVE_OPEN, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_OPCONDITION, insertingConfigId++, 16, 0, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_SW_TEMP, insertingConfigId++, 16, 1, -1, 0, true, false, false);
            CreateHSMBSObject(unit, -1, SIG_MBS_HI_SW_CONFIG, insertingConfigId++, 16, 0, -1, 0, true, false, false);



            // The counter is reset so the external list gets the same 38 configIDs as the Modbus
            // objects above, in the same order.
            if (configID == -1) insertingConfigId = mExternal._hiObjects.Count;
            else insertingConfigId = configID;

            // From here the external objects get the unit's idx and -1 as outdoor index, matching
            // the unit passed to the Modbus objects above.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 0, SIG_MBS_HI_ONOFF_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 0, SIG_MBS_HI_ONOFF_C, -1);
            // The status objects for mode, fan speed and air louver position get conversion IDs 0,
            // 2 and 1 with a trailing true. Their Modbus command partners above got the same IDs.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 1, SIG_MBS_HI_MODE_S, 0, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 1, SIG_MBS_HI_MODE_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 2, SIG_MBS_HI_SETPOINT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 2, SIG_MBS_HI_SETPOINT_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 3, SIG_MBS_HI_FANSPEED_S, 2, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 3, SIG_MBS_HI_FANSPEED_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 4, SIG_MBS_HI_VANEPOS_S, 1, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 4, SIG_MBS_HI_VANEPOS_C, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 5, SIG_MBS_HI_REMOTETEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 6, SIG_MBS_HI_INLETTEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 7, SIG_MBS_HI_OUTLETTEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 8, SIG_MBS_HI_GASPIPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 9, SIG_MBS_HI_LIQUIDPIPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_REMOTETEMP, SIG_MBS_HI_ERRORCODE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_INLETTEMP, SIG_MBS_HI_FILTERSIGN, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_MBS_HI_OUTLETTEMP, SIG_MBS_HI_FILTERRESET, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_GASPIPE, SIG_MBS_HI_COMMSTATUS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_LIQUIDPIPE, SIG_MBS_HI_ALLOW_ONOFF_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_MBS_HI_LIQUIDPIPE, SIG_MBS_HI_ALLOW_ONOFF_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ERRORCODE, SIG_MBS_HI_ALLOW_MODE_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_MBS_HI_ERRORCODE, SIG_MBS_HI_ALLOW_MODE_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_FILTERSIGN, SIG_MBS_HI_ALLOW_SETPOINT_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_MBS_HI_FILTERSIGN, SIG_MBS_HI_ALLOW_SETPOINT_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_FILTERRESET, SIG_MBS_HI_ALLOW_FAN_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_MBS_HI_FILTERRESET, SIG_MBS_HI_ALLOW_FAN_RC_C, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_COMMSTATUS, SIG_MBS_HI_TYPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_ONOFF_RC_S, SIG_MBS_HI_ADDRESS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_ONOFF_RC_C, SIG_MBS_HI_SYSADDRESS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_MODE_RC_S, SIG_MBS_HI_DEHUM, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_MODE_RC_C, SIG_MBS_HI_DEHUM_CORRECT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_MBS_HI_ALLOW_MODE_RC_C, SIG_MBS_HI_DEHUM_CORRECT_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_SETPOINT_RC_S, SIG_MBS_HI_COMP_STOPCAUSE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_SETPOINT_RC_C, SIG_MBS_HI_VALVE_OPEN, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_FAN_RC_S, SIG_MBS_HI_OPCONDITION, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_ALLOW_FAN_RC_C, SIG_MBS_HI_SW_TEMP, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_MBS_HI_TYPE, SIG_MBS_HI_SW_CONFIG, -1);
       }

        /// <summary>
        /// Creates the five broadcast objects on both sides. On the Modbus side they are fixed,
        /// virtual and general, with a register equal to the spec index, so 0 to 4. On/off, mode,
        /// fan speed and louver position pass read/write 1 and the setpoint passes 2. Mode, fan
        /// speed and louver position get conversion IDs 0, 2 and 1.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
            int insertingConfigId;
            if (position == -1) insertingConfigId = mInternal.MbsObjects.Count;
            else insertingConfigId = position;

            CreateHSMBSObject(null, -1, SIG_MBS_HI_GLOBAL_ONOFF, insertingConfigId++, 16, 0, -1, 1, true, true, true); // Onoff
            CreateHSMBSObject(null, -1, SIG_MBS_HI_GLOBAL_MODE, insertingConfigId++, 16, 0, -1, 1, true, true, true, 0); //Mode
            CreateHSMBSObject(null, -1, SIG_MBS_HI_GLOBAL_FANSPEED, insertingConfigId++, 16, 0, -1, 1, true, true, true, 2);//FanSpeed
            CreateHSMBSObject(null, -1, SIG_MBS_HI_GLOBAL_VANEPOS, insertingConfigId++, 16, 0, -1, 1, true, true, true, 1); //VanePos
            CreateHSMBSObject(null, -1, SIG_MBS_HI_GLOBAL_SETPOINT, insertingConfigId++, 16, 1, -1, 2, true, true, true); //Setpoint

            if (position == -1) insertingConfigId = mInternal.MbsObjects.Count;
            else insertingConfigId = position;

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 0, SIG_MBS_HI_GLOBAL_ONOFF, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 1, SIG_MBS_HI_GLOBAL_MODE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 2, SIG_MBS_HI_GLOBAL_FANSPEED, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 3, SIG_MBS_HI_GLOBAL_VANEPOS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 4, SIG_MBS_HI_GLOBAL_SETPOINT, -1);
        }

        /// <summary>
        /// Creates one Modbus object whose first two IDs are both cfgID. Its enabled state comes
        /// from the address store, its description from GetSignalName and GetAllowedValues, and its
        /// register from GetAddressFromSignal. A stored state or CUSTOM address therefore survives
        /// deletion and re-creation of the object. Example description for outdoor 0, indoor 0,
        /// ONOFF_S: "O01U01_On/Off_S (0-Off,1-On)".
        /// </summary>
        private void CreateHSMBSObject(HsUnit unit, int ouIndex, int idxSignal, int cfgID, int lenBits, int format, int bit, int readWrite, bool isFixed, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // An index of -1 marks "no unit", which is the form the address store and the name and
            // address lookups expect.
            int unitIndexAux = unit != null ? unit.idx : -1;
            bool activeAux = AddressesStorer.GetActiveFromUnit(true, idxSignal, unitIndexAux, ouIndex, -1);
            mInternal.CreateMBSObject(cfgID, cfgID, GetSignalName(unit, idxSignal, ouIndex) + " (" + GetAllowedValues(unit, ouIndex, idxSignal) + ")", activeAux, lenBits, format,
                                    GetAddressFromSignal(idxSignal, unitIndexAux, ouIndex), bit, readWrite, isFixed, isVirtual, isGeneral, conversionID, conversionInverted);
        }

        /// <summary>
        /// Returns the Modbus register for a signal. In CUSTOM mode a stored address wins.
        /// Otherwise an indoor-unit signal is (unit index + 1) * 100 plus its spec index, for
        /// example unit 2's INLETTEMP (11) is 311. An outdoor-unit signal is 7000 + (OU index + 1) *
        /// 25 plus its spec index, and a broadcast signal uses its spec index, so Global On/Off is
        /// register 0. The 38 indoor offsets fit in each block of 100 and the 8 outdoor offsets in
        /// each block of 25.
        /// </summary>
        private int GetAddressFromSignal(int signalIndex, int unitIdx, int ouIndex)
        {
            if (mInternal.AddressMode == MBSAddressMode.CUSTOM)
            {
                // Only entries written with the trailing flag set are read here, and
                // StoreUserAddress adds those in CUSTOM mode. The stored address is a string and
                // is parsed back with Convert.ToInt32.
                if (AddressesStorer.Contains(signalIndex, unitIdx, ouIndex, -1, true))
                {
                    return Convert.ToInt32(AddressesStorer.GetAddress(signalIndex, unitIdx, ouIndex, -1, true));
                }
            }

            if (unitIdx != -1)
            {
                return (unitIdx + 1) * 100 + signalIndex;
            }
            else if (ouIndex != -1)
            {
                // Example: outdoor index 0 and signal 5 give 7000 + 25 + 5 = 7030.
                return 7000 + (ouIndex + 1) * 25 + signalIndex;
            }
            return signalIndex;
        }

        /// <summary>
        /// Chooses the name by the same unit, outdoor and broadcast split used for the address,
        /// testing the unit first. A number outside its group gives an empty string.
        /// </summary>
        private string GetSignalName(HsUnit unit, int signalSpecIndex, int outdoorIndex = -1)
        {
            if (unit != null)
            {
                // The name prefix is built from 1-based, two-digit outdoor and indoor numbers. For
                // example, outdoorUnit 0 and indoorUnit 4 give "O01U05_". The name is the start of
                // the Modbus signal's description, so this prefix tells the units' signals apart.
                string s = "O" + (unit.outdoorUnit + 1).ToString("00") + "U" + (unit.indoorUnit + 1).ToString("00") + "_";
                switch (signalSpecIndex)
                {
                    case (SIG_MBS_HI_ONOFF_S):
                        return s + "On/Off_S";
                    case (SIG_MBS_HI_ONOFF_C):
                        return s + "On/Off_C";
                    case (SIG_MBS_HI_MODE_S):
                        return s + "Mode_S";
                    case (SIG_MBS_HI_MODE_C):
                        return s + "Mode_C";
                    case (SIG_MBS_HI_SETPOINT_S):
                        return s + "Setpoint_S";
                    case (SIG_MBS_HI_SETPOINT_C):
                        return s + "Setpoint_C";
                    case (SIG_MBS_HI_FANSPEED_S):
                        return s + "FanSpeed_S";
                    case (SIG_MBS_HI_FANSPEED_C):
                        return s + "FanSpeed_C";
                    case (SIG_MBS_HI_VANEPOS_S):
                        return s + "Air louver Position_S";
                    case (SIG_MBS_HI_VANEPOS_C):
                        return s + "Air louver Position_C";
                    case (SIG_MBS_HI_REMOTETEMP):
                        return s + "Remote Sensor Temp.";
                    case (SIG_MBS_HI_INLETTEMP):
                        return s + "Inlet Temp.";
                    case (SIG_MBS_HI_OUTLETTEMP):
                        return s + "Outlet Temp.";
                    case (SIG_MBS_HI_GASPIPE):
                        return s + "GasPipe Temp.";
                    case (SIG_MBS_HI_LIQUIDPIPE):
                        return s + "LiquidPipe Temp.";
                    case (SIG_MBS_HI_ERRORCODE):
                        return s + "Unit Error code";
                    case (SIG_MBS_HI_FILTERSIGN):
                        return s + "FilterSign";
                    case (SIG_MBS_HI_FILTERRESET):
                        return s + "FilterReset";
                    case (SIG_MBS_HI_COMMSTATUS):
                        return s + "Communication Status";
                    case (SIG_MBS_HI_ALLOW_ONOFF_RC_S):
                        return s + "Allow On/Off from RC_S";
                    case (SIG_MBS_HI_ALLOW_ONOFF_RC_C):
                        return s + "Allow On/Off from RC_C";
                    case (SIG_MBS_HI_ALLOW_MODE_RC_S):
                        return s + "Allow Mode from RC_S";
                    case (SIG_MBS_HI_ALLOW_MODE_RC_C):
                        return s + "Allow Mode from RC_C";
                    case (SIG_MBS_HI_ALLOW_SETPOINT_RC_S):
                        return s + "Allow Setpoint from RC_S";
                    case (SIG_MBS_HI_ALLOW_SETPOINT_RC_C):
                        return s + "Allow Setpoint from RC_C";
                    case (SIG_MBS_HI_ALLOW_FAN_RC_S):
                        return s + "Allow Fan from RC_S";
                    case (SIG_MBS_HI_ALLOW_FAN_RC_C):
                        return s + "Allow Fan from RC_C";
                    case (SIG_MBS_HI_TYPE):
                        return s + "Unit type";
                    case (SIG_MBS_HI_ADDRESS):
                        return s + "Unit Address";
                    case (SIG_MBS_HI_SYSADDRESS):
                        return s + "System Address";
                    case (SIG_MBS_HI_DEHUM):
                        return s + "Dehumidification";
                    case (SIG_MBS_HI_DEHUM_CORRECT_S):
                        return s + "Dehum. Correction_S";
                    case (SIG_MBS_HI_DEHUM_CORRECT_C):
                        return s + "Dehum. Correction_C";
                    case (SIG_MBS_HI_COMP_STOPCAUSE):
                        return s + "Comp. Stop Cause";
                    case (SIG_MBS_HI_VALVE_OPEN):
                        return s + "IDU expansion valve";
                    case (SIG_MBS_HI_OPCONDITION):
                        return s + "Operat. Condition";
                    case (SIG_MBS_HI_SW_TEMP):
                        return s + "RC SW Temp.";
                    case (SIG_MBS_HI_SW_CONFIG):
                        return s + "RC SW Config";
                }
            }
            else if (outdoorIndex != -1)
            {
                // Outdoor names start with the "O" number only, followed directly by the signal
                // text; outdoor index 2 gives "O03Outdoor Air Temp." for the first signal.
                string s = "O" + (outdoorIndex + 1).ToString("00");
                switch (signalSpecIndex)
                {
                    case (SIG_MBS_HI_OU_AIRTEMP_S):
                        return s + "Outdoor Air Temp.";
                    case (SIG_MBS_HI_OU_TOPTEMP_S):
                        return s + "Comp.Top Temp.";
                    case (SIG_MBS_HI_OU_REALFREQ_S):
                        return s + "Total Real Comp. Freq.";
                    case (SIG_MBS_HI_OU_CURRENT_S):
                        return s + "Total Comp. Current";
                    case (SIG_MBS_HI_OU_VALVEOPEN_S):
                        return s + "Out Exp. Valve 1 Open";
                    case (SIG_MBS_HI_OU_DISCHPRESS_S):
                        return s + "Discharge Pressure";
                    case (SIG_MBS_HI_OU_SUCTPRESS_S):
                        return s + "Suction Pressure";
                    case (SIG_MBS_HI_OU_COMERROR):
                        return s + "Communication Status";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_MBS_HI_GLOBAL_ONOFF):
                        return "On/Off (all units)";
                    case (SIG_MBS_HI_GLOBAL_MODE):
                        return "Mode (all units)";
                    case (SIG_MBS_HI_GLOBAL_FANSPEED):
                        return "FanSpeed (all units)";
                    case (SIG_MBS_HI_GLOBAL_VANEPOS):
                        return "Air louver Position (all units)";
                    case (SIG_MBS_HI_GLOBAL_SETPOINT):
                        return "Temperature Setpoint (all units)";
                }

            }
            return "";

        }

        private int GetSignalsToAdd(HsUnit unit)
        {
            // This must equal the number of CreateHSMBSObject calls in CreateSignalsWithParams
            // (38). IncrementIdxConfig uses it to open exactly that many configIDs.
            return 38;
        }

        /// <summary>
        /// Returns the configID just after the last object whose unitID is below selectedUnit.
        /// Outdoor and broadcast objects have unitID -1, so they count as lower for any unit idx of
        /// 0 or more. Example: broadcast objects at 0 to 4 and one outdoor block at 5 to 12 give 13
        /// for unit 0. Unit 0's signals then occupy 13 to 50, which gives 51 for unit 1. An empty
        /// list gives 0.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            List<HsObject> toModifyObjects = mExternal._hiObjects.Where(x => (x.unitID < selectedUnit)).ToList();
            if (toModifyObjects.Count == 0) return 0;
            return toModifyObjects.OrderByDescending(x => x.configID).First().configID + 1;
        }
        #endregion

        public override List<int> GetListVisibleCols()
        {
            var returnedList = new List<int>();
            int col = 0;
            // The external columns start after the internal ones, so mInternal.columnsCount is
            // passed as their offset.
            mInternal.GetVisibleColumns(returnedList, col);
            col += mInternal.columnsCount;
            mExternal.GetVisibleColumns(returnedList, col);
            return returnedList;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> specificHeaders = new List<DataGridViewColumn>();
            //Check wich columns are enabled and add them
            if (ConversionsEnabled())
            {
                specificHeaders.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return specificHeaders;
        }

        /// <summary>
        /// Columns below mInternal.columnsCount are checked by the Modbus side and the next
        /// mExternal.columnsCount by the external side. Any later column allows multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool returnValue = true;
            if (columnIndex < mInternal.columnsCount)
            {
                returnValue = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                returnValue = mExternal.CheckColumnMultiselect(columnIndex);
            }

            return returnValue;
        }

        //TO KNOW IF A SINGAL CAN BE MODIFIED BY THE USER - THIS IT'S TO AVOID FORCED CHANGES
        public override bool IsEnabledObject(int objectId)
        {

            // objectId is used as a position in the external list. The result is the enabled state
            // of that object's unit or outdoor device as the external side reports it.
            if (mExternal.IsEnabledDevice(mExternal._hiObjects[objectId]))
            {
                return true;
            }
            return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the Modbus side is consulted.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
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
            return (InternalProtocol)mInternal;
        }


        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            // The object's unit is looked up by idx. Outdoor and broadcast objects find none and
            // get null, which sends GetAllowedValues to its outdoor or broadcast branch according
            // to OUid. This is the same text that appears in brackets in the Modbus description.
            HsObject HiObj = mExternal._hiObjects[objIndex];
            HsUnit unit = mExternal._unitList.Find(x => x.idx == mExternal._hiObjects[objIndex].unitID);
            return GetAllowedValues(unit, HiObj.OUid, HiObj.signalSpecIndex);
        }
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            HsObject hiObj = mExternal._hiObjects[objIndex];
            return JalvirixHs.GetSignalAllowedValues(hiObj.signalIndex, hiObj.OUid, hiObj.unitID);
        }

        private string GetAllowedValues(HsUnit unit, int ouIndex, int signalSpecIndex)
        {

            // The allowed-values text follows the same unit, outdoor and broadcast split as names
            // and addresses; an unknown index gives an empty string.
            if (unit == null && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case (SIG_MBS_HI_GLOBAL_ONOFF):
                        return "0-Off,1-On";
                    case (SIG_MBS_HI_GLOBAL_MODE):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_MBS_HI_GLOBAL_FANSPEED):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_MBS_HI_GLOBAL_VANEPOS):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_MBS_HI_GLOBAL_SETPOINT):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";

                }
            }
            else if (ouIndex != -1)
            {
                // This branch is reached whenever ouIndex is set, even together with a unit,
                // whereas GetSignalName tests the unit first. The unit builders pass -1 as
                // ouIndex, so their signals reach the indoor branch.
                switch (signalSpecIndex)
                {
                    case (SIG_MBS_HI_OU_AIRTEMP_S):
                        return "-50..99 ºC";
                    case (SIG_MBS_HI_OU_TOPTEMP_S):
                        return "0..200 ºC";
                    case (SIG_MBS_HI_OU_REALFREQ_S):
                        return "0..255 Hz";
                    case (SIG_MBS_HI_OU_CURRENT_S):
                        return "0..255 A";
                    case (SIG_MBS_HI_OU_VALVEOPEN_S):
                        return "0..100 %";
                    case (SIG_MBS_HI_OU_DISCHPRESS_S):
                        return "-5.0..9.9 MPa";
                    case (SIG_MBS_HI_OU_SUCTPRESS_S):
                        return "-5.0..9.9 MPa";
                    case (SIG_MBS_HI_OU_COMERROR):
                        return "0-Not Exist, 1-Exist";
                }
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case (SIG_MBS_HI_ONOFF_S):
                        return "0-Off,1-On";
                    case (SIG_MBS_HI_ONOFF_C):
                        return "0-Off,1-On";
                    case (SIG_MBS_HI_MODE_S):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_MBS_HI_MODE_C):
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case (SIG_MBS_HI_SETPOINT_S):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    case (SIG_MBS_HI_SETPOINT_C):
                        return "Cool:19..30 ºC; Heat:17..30 ºC";
                    case (SIG_MBS_HI_FANSPEED_S):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_MBS_HI_FANSPEED_C):
                        return "1-Auto,2-Low,3-Mid,4-High,5-High+";
                    case (SIG_MBS_HI_VANEPOS_S):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_MBS_HI_VANEPOS_C):
                        return "1-Auto,2-Pos1..8-Pos7";
                    case (SIG_MBS_HI_REMOTETEMP):
                        return "-63..63ºC";
                    case (SIG_MBS_HI_INLETTEMP):
                        return "-63..63ºC";
                    case (SIG_MBS_HI_OUTLETTEMP):
                        return "-63..63ºC";
                    case (SIG_MBS_HI_GASPIPE):
                        return "-63..63ºC";
                    case (SIG_MBS_HI_LIQUIDPIPE):
                        return "-63..63ºC";
                    case (SIG_MBS_HI_ERRORCODE):
                        return "Error code";
                    case (SIG_MBS_HI_FILTERSIGN):
                        return "0-Normal, 1-Alarm";
                    case (SIG_MBS_HI_FILTERRESET):
                        return "1-Reset";
                    case (SIG_MBS_HI_COMMSTATUS):
                        return "0-Not Exit, 1-Exist";
                    case (SIG_MBS_HI_ALLOW_ONOFF_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_ONOFF_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_MODE_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_MODE_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_SETPOINT_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_SETPOINT_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_FAN_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_ALLOW_FAN_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_MBS_HI_TYPE):
                        return "1:Not Defined,2-SS,3-FC,4-VRF,5-IU,6-ES";
                    case (SIG_MBS_HI_ADDRESS):
                        return "0..63";
                    case (SIG_MBS_HI_SYSADDRESS):
                        return "0..63";
                    case (SIG_MBS_HI_DEHUM):
                        return "0-Disabled, 1-Enabled";
                    case (SIG_MBS_HI_DEHUM_CORRECT_S):
                        return "1-0, 2-(-1), 3-(-2)";
                    case (SIG_MBS_HI_DEHUM_CORRECT_C):
                        return "1-0, 2-(-1), 3-(-2)";
                    case (SIG_MBS_HI_COMP_STOPCAUSE):
                        return "255-Operation Off, Other-See manual";
                    case (SIG_MBS_HI_VALVE_OPEN):
                        return "0..100";
                    case (SIG_MBS_HI_OPCONDITION):
                        return "1-Off, 2-Thermo Off, 3-Thermo On, 4-Alarm";
                    case (SIG_MBS_HI_SW_TEMP):
                        return "-63..63ºC";
                    case (SIG_MBS_HI_SW_CONFIG):
                        return "0-Without RCS, 1-With RCS";
                }
            }

            return "";

        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            //ASSUMPTIONS IN THIS INTERFACE: FIXED SIGNALS ARE THE SAME FOR ALL VERSIONS - SIGNALS ORDER IS UNALTERABLE
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds every generated signal while keeping the user's enabled flags. Conversions are
        /// reset and both lists are copied. Unit and outdoor signals are rebuilt from the current
        /// unit list and the broadcast signals are replaced. The enabled flags are then copied back
        /// by matching signals. The copies are taken before any rebuild so the old pairs are still
        /// aligned.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();
            List<MbsObject> _userMBSObjects = new List<MbsObject>(mInternal.MbsObjects);
            List<HsObject> _userHIObjects = new List<HsObject>(mExternal._hiObjects);
            InitializeUnits(mExternal._unitList, new EventArgs());
            InitializeBroadcastSignals();
            RestoreUserConfig(_userMBSObjects, _userHIObjects);
        }

        /// <summary>
        /// For each old pair, finds the new external object with the same unit, outdoor unit, spec
        /// index and signal index. The old Modbus enabled flag is then copied to the new Modbus
        /// object at that index. This relies on both snapshots and both new lists being
        /// index-aligned. Signals without a match keep the state they were created with, and
        /// isEnabled is the only value restored.
        /// </summary>
        private void RestoreUserConfig(List<MbsObject> _userMBSObjects, List<HsObject> _userHIObjects)
        {
            //Restore user changed values about objects
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                var idx = mExternal._hiObjects.FindIndex(x => x.unitID == _userHIObjects[i].unitID && x.OUid == _userHIObjects[i].OUid && x.signalSpecIndex == _userHIObjects[i].signalSpecIndex && x.signalIndex == _userHIObjects[i].signalIndex);
                if (idx != -1)
                {
                    var tempObject = new MbsObject(mInternal.MbsObjects[idx]);
                    tempObject.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal.MbsObjects[idx] = tempObject;
                }
            }
        }

        /// <summary>
        /// Resets the operation, filter and remapping lists to three remap operations and three
        /// tables, numbered 0, 1 and 2 like the conversion IDs given to the mode, louver and fan
        /// speed objects.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear(); mFilters.Clear();
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));

            //Mappings
            mRemappings.Clear();
            // Each table pairs entry k of the first array with entry k of the second. In table 0,
            // 1 pairs with 3 and 3 with 1, while 0, 2 and 4 pair with themselves. Table 1 has
            // eight entries that shift by one with wrap-around (0 with 7, 1 with 0). Table 2 has
            // five (0 with 4, 1 with 0).
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[5] { 0, 1, 2, 3, 4 }, new float[5] { 0, 3, 2, 1, 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 8, 0, 0, new float[8] { 0, 1, 2, 3, 4, 5, 6, 7 }, new float[8] { 7, 0, 1, 2, 3, 4, 5, 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 5, 0, 0, new float[5] { 0, 1, 2, 3, 4 }, new float[5] { 4, 0, 1, 2, 3 }));
        }
        //TO HIGHLIGHT THOSE RECORDS THAT STARTS A GROUP WHEN EXPORTING TO PDF
        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            // True when the row's unit or outdoor unit differs from the previous row's, which
            // starts a new group. The index one past the last object gives false. Any other index
            // error is logged and gives false.
            try
            {
                if (objIndex == mExternal._hiObjects.Count)
                {
                    return false;
                }
                if (mExternal._hiObjects[objIndex].unitID != mExternal._hiObjects[lastIndex].unitID || mExternal._hiObjects[objIndex].OUid != mExternal._hiObjects[lastIndex].OUid)
                {
                    return true;
                }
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
        /// External columns are shifted back by mInternal.columnsCount before checking, so the
        /// external side sees its own column numbers. Columns beyond both sides pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation rowValidation;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowValidation);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out rowValidation);
            }
            return true;
        }

        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            // When hiding is on, only rows whose device is enabled stay visible; objCfgId is used
            // as a position in the external list.
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._hiObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
