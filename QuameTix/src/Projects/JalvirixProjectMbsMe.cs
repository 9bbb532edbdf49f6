using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Xml.Schema;
using QuameTix.Common;
using QuameTix.Protocols;
using MetroFramework;//metroMessageBox
using QuameTix.Enums;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.MB.External;
using QuameTix.Protocols.ME;
using SelroTor;

namespace QuameTix.Projects
{
    /// <summary>
    /// Keeps mInternal.MbsObjects and mExternal._meObjects the same length and in the same order:
    /// nearly every method reads both lists at one index i, and configID is kept equal to the list
    /// position so that a configID can be passed straight to DeleteObject or used as a grid row
    /// index.
    /// </summary>
    public class JalvirixProjectMbsMe : JalvirixProject
    {
        /// <summary>
        /// Internal side of every row pair; its three grid events are forwarded to this project's
        /// events in the constructor, so grid refreshes requested by the internal protocol reach
        /// the host through this class.
        /// </summary>
        public InternalMbs mInternal;
        /// <summary>
        /// External side of every row pair; besides _meObjects it holds _g50List, the controller
        /// and group settings from which rows are generated, and the license limits maxObjects,
        /// maxControllers and maxGroups.
        /// </summary>
        public ExternalME mExternal;
        /// <summary>
        /// General controller signals, numbered 0 to 27. They are the signalSpecIndex of rows whose
        /// groupID is -1, the loop bounds in CreateThisControllerSignals and the offsets in the
        /// general address formula of GetAddressFromSignal, so renumbering them moves registers.
        /// </summary>
        public const int SIG_MBS_ME_ALL_COMERR = 0;
        public const int SIG_MBS_ME_ALL_W_RESET = 1;
        public const int SIG_MBS_ME_ALL_W_ON = 2;
        public const int SIG_MBS_ME_ALL_W_OFF = 3;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_AUTO = 4;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_HEAT = 5;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_DRY = 6;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_FAN = 7;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_COOL = 8;
        public const int SIG_MBS_ME_ALL_W_MODE_IC_SETBACK = 9;
        public const int SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO = 10;
        public const int SIG_MBS_ME_ALL_W_MODE_LC_HEATREC = 11;
        public const int SIG_MBS_ME_ALL_W_MODE_LC_BYPASS = 12;
        public const int SIG_MBS_ME_ALL_W_FS_IC_AUTO = 13;
        public const int SIG_MBS_ME_ALL_W_FS_IC_LOW = 14;
        public const int SIG_MBS_ME_ALL_W_FS_IC_MID1 = 15;
        public const int SIG_MBS_ME_ALL_W_FS_IC_MID2 = 16;
        public const int SIG_MBS_ME_ALL_W_FS_IC_HIGH = 17;
        public const int SIG_MBS_ME_ALL_W_FS_LC_LOW = 18;
        public const int SIG_MBS_ME_ALL_W_FS_LC_HIGH = 19;
        public const int SIG_MBS_ME_ALL_W_VANES_AUTO = 20;
        public const int SIG_MBS_ME_ALL_W_VANES_HORIZ = 21;
        public const int SIG_MBS_ME_ALL_W_VANES_POS2 = 22;
        public const int SIG_MBS_ME_ALL_W_VANES_POS3 = 23;
        public const int SIG_MBS_ME_ALL_W_VANES_POS4 = 24;
        public const int SIG_MBS_ME_ALL_W_VANES_VERT = 25;
        public const int SIG_MBS_ME_ALL_W_VANES_SWING = 26;
        public const int SIG_MBS_ME_ALL_W_SETPOINT = 27;
        /// <summary>
        /// Group signals, numbered 0 to 46. These numbers overlap the general ones above, so every
        /// lookup that takes a signal index also has to know whether the row is general (groupID or
        /// unitIdx -1) to choose the right table; GetAddressFromSignal also turns these values into
        /// register offsets, so their order matters.
        /// </summary>
        public const int SIG_MBS_ME_ONOFF = 0;
        public const int SIG_MBS_ME_OPMODE_IC = 1;
        public const int SIG_MBS_ME_OPMODE_LOSS = 2;
        public const int SIG_MBS_ME_OPMODE_ATW = 3;
        public const int SIG_MBS_ME_FANSPEED_IC = 4;
        public const int SIG_MBS_ME_FANSPEED_LOSS = 5;
        public const int SIG_MBS_ME_VANEPOS = 6;
        public const int SIG_MBS_ME_SETPOINT_FU = 7;
        public const int SIG_MBS_ME_SETPOINT_OTHER = 8;
        public const int SIG_MBS_ME_AMBTEMP = 9;
        public const int SIG_MBS_ME_OPSTATUS_LOSS = 10;
        public const int SIG_MBS_ME_OPTIME_X100 = 11;
        public const int SIG_MBS_ME_OPTIME_100 = 12;
        public const int SIG_MBS_ME_ERRORSTATUS = 13;
        public const int SIG_MBS_ME_ERRORCODE = 14;
        public const int SIG_MBS_ME_ERRORRESET = 15;
        public const int SIG_MBS_ME_MODEL = 16;
        public const int SIG_MBS_ME_DRIVEITEM = 17;
        public const int SIG_MBS_ME_MODEITEM = 18;
        public const int SIG_MBS_ME_SETTEMPITEM = 19;
        public const int SIG_MBS_ME_FILTERITEM = 20;
        public const int SIG_MBS_ME_AIRDIRITEM = 21;
        public const int SIG_MBS_ME_FANSPEEDITEM = 22;
        public const int SIG_MBS_ME_TIMERITEM = 23;
        public const int SIG_MBS_ME_SETBACKCTRL = 24;
        public const int SIG_MBS_ME_COOLMIN = 25;
        public const int SIG_MBS_ME_COOLMAX = 26;
        public const int SIG_MBS_ME_HEATMIN = 27;
        public const int SIG_MBS_ME_HEATMAX = 28;
        public const int SIG_MBS_ME_AUTOMIN = 29;
        public const int SIG_MBS_ME_AUTOMAX = 30;
        public const int SIG_MBS_ME_SETTEMP1 = 31;
        public const int SIG_MBS_ME_SETTEMP1_ATW = 32;
        public const int SIG_MBS_ME_SETTEMP2 = 33;
        public const int SIG_MBS_ME_SETTEMP2_ATW = 34;
        public const int SIG_MBS_ME_SETTEMP3 = 35;
        public const int SIG_MBS_ME_SETTEMP3_ATW = 36;
        public const int SIG_MBS_ME_SETTEMP4 = 37;
        public const int SIG_MBS_ME_SETTEMP4_ATW = 38;
        public const int SIG_MBS_ME_SETTEMP5 = 39;
        public const int SIG_MBS_ME_SETTEMP5_ATW = 40;
        public const int SIG_MBS_ME_ROOMHUMIDTY = 41;
        public const int SIG_MBS_ME_BRIGHTNESS = 42;
        public const int SIG_MBS_ME_OCCUPANCY = 43;
        public const int SIG_MBS_ME_OUTDOORTEMP = 44;
        public const int SIG_MBS_ME_FILTERSIGN = 45;
        public const int SIG_MBS_ME_FILTERSIGN_TGR = 46;
        public const int SIG_MBS_ME_NOINDEX = -1;
        const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        /// <summary>
        /// Gates UpdateProjectLicense: license numbers are applied only while this is 0. No code in
        /// this class assigns it, so it keeps the default 0 that C# gives an int field.
        /// </summary>
        private int licenseType;
        //Data limits
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        //Counts
        public const int COUNT_IU_SIGNALS = 37;
        /// <summary>
        /// Communication object handed over by InitializeExternalComms and later passed to
        /// mExternal.LoadFormOptions; it is null until InitializeExternalComms has run.
        /// </summary>
        private SelroTor.V6CommObject _mComm;
        /// <summary>
        /// These overriding events are raised with direct calls and no null check, so the host has
        /// to subscribe to each one before any handler in this class raises it; otherwise the call
        /// throws NullReferenceException.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;
        public override event EventHandler AutoEnumColMainHandler;
        /// <summary>
        /// Identifies this project type as the MBS and ME combination; the value is constant and
        /// does not depend on any loaded settings.
        /// </summary>
        public override CompId CompatibilityID => CompId.ME_AC_MBS;

        /// <summary>
        /// Builds both protocol sides after the base constructor has run with the two protocol
        /// enums. The internal side gets false as its first argument and the same initializeForm
        /// flag, and its grid events are wired here, before anything can raise them. A fresh
        /// StoredHvacAddresses means no stored addresses exist until rows are edited or a project
        /// is loaded.
        /// </summary>
        public JalvirixProjectMbsMe(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            AddressesStorer = new StoredHvacAddresses();
            mInternal = new InternalMbs(false, initializeForm);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
            mExternal = new ExternalME(initializeForm);

            OemCodes.Add(0);

        }
        /// <summary>
        /// Forwards the node unchanged to mInternal; this class adds no parsing of its own, and the
        /// external parse below works the same way for mExternal.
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
        /// The node parameter is received by ref but passed on as a plain argument; the element
        /// returned by mInternal is the result, and the external method below follows the same
        /// pattern.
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
        /// Both XBL builders are plain forwards; any validation and the error text come from
        /// mInternal and mExternal.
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
        /// This rebuilds the enabled lists from scratch on every export, so stale IDs from an
        /// earlier run are discarded.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            // An empty messageError goes with a true result; any exception in the steps below is
            // logged, the resource error text is returned and the method reports false, leaving
            // the enabled lists in whatever state the failing step reached.
            messageError = "";
            try
            {
                //Update objects before create the xbl
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                // Both enabled lists are emptied together so that, until the sort below, entry k
                // of the internal enabled list and entry k of the external enabled list came from
                // the same row.
                mExternal._enabledMEObjects = new List<MeObject>();
                // The same index i reads MbsObjects and _meObjects, so this loop relies on the two
                // full lists having equal length; a disabled internal object excludes its external
                // partner too, whatever the partner's own state.
                for (int i = 0; i < mInternal.MbsObjects.Count; i ++)
                {
                    if(mInternal.MbsObjects[i].isEnabled)
                    {
                        //Add to enabled list
                        MbsObject newInternalObject = new MbsObject(mInternal.MbsObjects[i]);
                        // externalID temporarily holds the position in the enabled external list,
                        // so the pairing survives the sort below.
                        newInternalObject.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        mInternal.EnabledMbsObjects.Add(newInternalObject);
                        // The external object is added as it is; only the internal one is rebuilt
                        // here, because only its externalID changes at this stage.
                        mExternal._enabledMEObjects.Add(mExternal._meObjects[i]);
                    }
                }
                // The second OrderBy is stable, so rows are ordered by address and then by bit
                // within the same address.
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                // After this line the internal enabled list no longer lines up with the external
                // enabled list by index; externalID is the only link between them.
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();
                //update External ids
                for(int i = 0; i < mInternal.EnabledMbsObjects.Count; i ++)
                {
                    // Example: enabled rows A (address 30), B (address 5, bit 3) and C (address 5,
                    // bit 1) get externalIDs 0, 1 and 2 and sort to C, B, A. This loop then sets
                    // external entry 2's externalID to 0, entry 1's to 1 and entry 0's to 2, so
                    // each external object holds the position of its partner in the sorted
                    // internal list, while the internal objects still hold the external positions.
                    int externalId = mInternal.EnabledMbsObjects[i].externalID;
                    if(externalId != -1)
                    {
                        // The external object is rebuilt and written back at the same position, so
                        // the external enabled list keeps its original row order; only its
                        // externalID changes.
                        MeObject newMEObject = new MeObject(mExternal._enabledMEObjects[externalId]);
                        newMEObject.externalID = (short)i;
                        mExternal._enabledMEObjects[externalId] = newMEObject;
                    }
                }
                // Conversions are built while externalID still holds list positions, since the
                // external loop there indexes the internal list with it.
                CreateConversionsTable();
                mExternal.UpdateG50CommError();
                // Once this loop has run, any code that indexes _enabledMEObjects with an internal
                // externalID, as CreateConversionsTable does, would read the wrong entry, so
                // conversion building has to stay before this loop.
                for (int i = 0;i < mInternal.EnabledMbsObjects.Count;i ++)
                {
                    MbsObject newInternalObject = new MbsObject(mInternal.EnabledMbsObjects[i]);
                    MeObject newExternalObject = new MeObject(mExternal._enabledMEObjects[newInternalObject.externalID]);
                    // Only now is externalID replaced by the encoded ME identifier, after every
                    // position-based lookup is done.
                    newInternalObject.externalID = JalvirixMe.ConstructMEExternalID(newExternalObject);
                    mInternal.EnabledMbsObjects[i] = newInternalObject;

                }
                 }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds activeConversions from nothing and stamps each enabled internal and external
        /// object with a conversionID: the index returned by
        /// JalvirixConversion.CreateConversionList, or 255 when the object gets no conversion. Both
        /// sides append to the one shared activeConversions list, internal objects first, and
        /// resolve their filter and operation indexes against the same mFilters and mOperations. It
        /// has to run inside PreXBLActions after the enabled lists are built and before externalIDs
        /// are encoded.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            // activeMappings is taken from mRemappings as it stands, so the remappings built by
            // InitializeConversions are what the export sees.
            activeMappings = mRemappings;
            //Internal
            for(int i = 0; i < mInternal.EnabledMbsObjects.Count; i ++)
            {
                // 255 marks no conversion.
                int conversionIndex = 255;
                // Only objects with at least one filter or operation ask for a conversion list;
                // the others keep 255.
                if(mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                { 
                    conversionIndex = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[i].filterIDs, mInternal.EnabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MbsObject newInternalObject = new MbsObject(mInternal.EnabledMbsObjects[i]);
                // The index is stored as a short, which holds 255 and ordinary list indexes; the
                // object is rebuilt and stored back at the same position instead of being edited
                // inside the list.
                newInternalObject.conversionID = (short)conversionIndex;
                mInternal.EnabledMbsObjects[i] = newInternalObject;
            }
            //External
            for (int i = 0; i < mExternal._enabledMEObjects.Count; i++)
            {
                int conversionIndex = 255;
                // externalID here is the partner's position in the sorted internal enabled list,
                // set in PreXBLActions, so mInternal.EnabledMbsObjects[externalID] below reads the
                // internal object of the same row.
                int externalID = mExternal._enabledMEObjects[i].externalID;
                // An internal filter also forces an external conversion entry for the paired
                // object.
                if ( mExternal._enabledMEObjects[i].filterIDs.Count > 0 || mExternal._enabledMEObjects[i].operationIDs.Count > 0 || mInternal.EnabledMbsObjects[externalID].filterIDs.Count > 0)
                {
                    // When only the internal partner has filters, this still passes the external
                    // object's own filter and operation lists, which may both be empty.
                    conversionIndex = JalvirixConversion.CreateConversionList(mExternal._enabledMEObjects[i].filterIDs, mExternal._enabledMEObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MeObject newExternalObject = new MeObject(mExternal._enabledMEObjects[i]);
                newExternalObject.conversionID = (short)conversionIndex;
                mExternal._enabledMEObjects[i] = newExternalObject;
            }
        }
        /// <summary>
        /// Nothing is undone or cleaned up after export; the call succeeds with an empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }
        /// <summary>
        /// Parameters read back from an XBL are not applied to this project type; the list is
        /// ignored and true is returned.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            return true;
        }
        /// <summary>
        /// Convert.ToInt32 throws FormatException for text that is not an integer and
        /// OverflowException beyond the int range, and turns null into 0, which lands in the
        /// default branch. Example: "100" gives 10000 objects on both sides, 2 controllers and 100
        /// groups.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int intAppLicense = Convert.ToInt32(appLicense);
            // License numbers only apply when licenseType is 0. Values 50 and 100 set the
            // controller and group limits, and any other value sets the object limits to -1.
            if (licenseType == 0)
            {
                switch (intAppLicense)
                {
                    case 50:
                        mInternal.MaxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxControllers = 1;
                        mExternal.maxGroups = 50;
                        break;
                    case 100:
                        mInternal.MaxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxControllers = 2;
                        mExternal.maxGroups = 100;
                        break;
                    // The default branch sets only the object limits; maxControllers and maxGroups
                    // keep whatever values they had.
                    default:
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }
        /// <summary>
        /// Manual choices 1, 2 and 3 set the object limit on both sides to 100, 500 or 3000 and
        /// leave the controller and group limits alone. Any other index sets -1 and then, when a
        /// device license string is supplied, re-applies it through UpdateProjectLicense, so index
        /// 0 with "50" ends with 10000 objects, 1 controller and 50 groups.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.MaxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case 2:
                    mInternal.MaxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.MaxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.MaxObjects = -1;
                    mExternal.maxObjects = -1;
                    // if license is modified manually and reload project,
                    // license index = -1
                    // updates license value and max objects
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }
        /// <summary>
        /// Counts enabled objects in the full internal list, not the enabled list built by
        /// PreXBLActions, so the result is current even before an export; an empty list gives 0.
        /// </summary>
        public override int GetActiveSignals()
        {
            int activeSignal = 0;
            foreach (MbsObject mbsObj in mInternal.MbsObjects)
            {
                if (mbsObj.isEnabled)
                    activeSignal++;
            }
            return activeSignal;
            
        }
        /// <summary>
        /// Returns the internal limit only; the license branches may have set it to -1, and the
        /// external maxObjects is not consulted.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }
        /// <summary>
        /// The license text is ignored; every license is described by the same "-".
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            return "-";
        }
        #region Events
        /// <summary>
        /// Forwards the internal protocol's request for a full grid refresh, replacing the sender
        /// with an empty string.
        /// </summary>
        void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }
        void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender has to be a CellModificationModel, as ChangeObjectAddresses builds; any
            // other sender type throws InvalidCastException here.
            var m = (CellModificationModel)sender;
            UpdateThisSignalGridView(m, e);
        }
        void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            // Passes the original sender and arguments unchanged to the host's auto-enumeration
            // handler.
            AutoEnumColMainHandler(sender, e);
        }
        void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }
        #endregion

        /// <summary>
        /// Sets which cells of a grid row the user may edit. The row holds internal cells first and
        /// external cells after them, so external column indexes are shifted by
        /// mInternal.columnsCount. Description, length, format, bit and read/write are locked, and
        /// the address is editable only while the address mode is not FIXED. The same row instance
        /// is returned.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            newDataRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_BIT].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_RW].ReadOnly = true;
            if (mInternal.AddressMode == Protocols.MB.MBSAddressMode.FIXED)
            {
                newDataRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
            }
            else
            {
                newDataRow.Cells[mInternal.COL_ADDRESS].ReadOnly = false;
            }
            // The external index, group and controller cells are locked in every row, whatever the
            // address mode.
            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_GROUP].ReadOnly = true;
            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_CONTROLLER].ReadOnly = true;
            return newDataRow;
        }
        /// <summary>
        /// Builds one grid row per object index from 0 to mInternal.ObjectsCount - 1, filling
        /// internal cells and then external cells from the same index, so both lists have to hold
        /// at least that many objects. Conversion cells are added only when ConversionsEnabled
        /// returns true, which it does not in this class. On any exception the whole result is
        /// dropped: rows is null, the method returns false and errorMessage carries the exception
        /// text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> dataRows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // Internal cells go first so that the external cells start at
                    // mInternal.columnsCount, the offset every other method here assumes.
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);

                    if(ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref row, i);
                    }

                    // Each cell gets the row colour from GetRowBackColor, so general, virtual and
                    // group rows are told apart in the grid.
                    Color cellBackcolor = GetRowBackColor(i);
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        cell.Style.BackColor = cellBackcolor;
                    }
                    // The row is listed before its visibility and read-only flags are set;
                    // DataGridViewRow is a reference type, so those later changes still reach the
                    // listed row.
                    dataRows.Add(row);
                    ApplyRowVisualization(row, i);
                    row = CheckThisRowSpecific(row, -1, -1);
                }
            }
            catch (Exception e)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + e.Message;
                rows = null;
                return false;
            }
            rows = dataRows;
            errorMessage = "";
            return true;
        }
        /// <summary>
        /// Appends two cells to the row: a text cell summarising the conversions of both sides and
        /// a button cell that opens the conversion editor. The button shows "Enabled" when either
        /// side has any filter or operation and "-" otherwise; on virtual rows it is read-only.
        /// </summary>
        void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell buttonConv = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell textConversions = new DataGridViewTextBoxCell();
            textConversions.Value = "";
            buttonConv = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) =>
                {
                    // The clicked control's grandparent is cast to the DataGridView, and its first
                    // selected cell is taken as the clicked button cell.
                    Control asd = (Control)o;
                    DataGridViewCell cell = ((DataGridView)asd.Parent.Parent).SelectedCells[0];
                    // The row number is read from column 0 at click time, as that value is
                    // one-based. The captured i is not reused.
                    i = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                    // The summary text cell is taken one column to the left of the button, which
                    // holds because textConversions is added to the row just before buttonConv.
                    DataGridViewCell conversionCell = ((DataGridView)asd.Parent.Parent).Rows[i].Cells[cell.ColumnIndex - 1];
                    // Both sides' current conversions for the same index go into the dialog, so
                    // the user edits the pair together.
                    ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[i]);
                    ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._meObjects[i]);
                    using (var form = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.MBS, External_Protocol.ME))
                    {
                        form.ShowDialog();
                        // Objects change only when the dialog reports saveResults; closing without
                        // saving still marks the click as handled.
                        if (form.saveResults)
                        {
                            mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[i], form.InternalObject);
                            mExternal._meObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._meObjects[i], form.ExternalObject);
                            // The cell text and button label are recomputed from what the dialog
                            // returned, using the same test as the initial label below.
                            if (form.InternalObject.filterIDs.Count > 0 || form.InternalObject.operationIDs.Count > 0 || form.ExternalObject.filterIDs.Count > 0 || form.ExternalObject.operationIDs.Count > 0)
                            {
                                conversionCell.Value = JalvirixConversion.CreateStringFromConversions(form.InternalObject.filterIDs, form.InternalObject.operationIDs, form.ExternalObject.filterIDs, form.ExternalObject.operationIDs);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                conversionCell.Value = "";
                                e.Text = "-";
                            }
                            // Only a saved dialog result raises UpdateNeedSave.
                            UpdateNeedSave("", e);
                        }
                    }
                    e.Handled = true;
                }
            };

            if (mInternal.MbsObjects[i].filterIDs.Count > 0 ||
                mInternal.MbsObjects[i].operationIDs.Count > 0 ||
                mExternal._meObjects[i].filterIDs.Count > 0 ||
                mExternal._meObjects[i].operationIDs.Count > 0)
            {
                textConversions.Value = JalvirixConversion.CreateStringFromConversions(
                    mInternal.MbsObjects[i].filterIDs,
                    mInternal.MbsObjects[i].operationIDs,
                    mExternal._meObjects[i].filterIDs,
                    mExternal._meObjects[i].operationIDs);
                buttonConv.Value = "Enabled";
            }
            else
            {

                buttonConv.Value = "-";
            }
            row.Cells.Add(textConversions);
            row.Cells.Add(buttonConv);
            // Virtual rows, such as the general controller rows, cannot open the conversion
            // editor.
            if (mInternal.MbsObjects[i].isVirtual)
            {
                buttonConv.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes one edited grid row back into the pair of objects it shows. The row is split into
        /// an internal part (the first GetInternalCols().Count cells) and an external part (the
        /// next GetExternalCols().Count cells); each cell is cloned and its Value copied
        /// explicitly. The object index comes from column 0, which is one-based, so a value of 5
        /// updates index 4.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newInternalRow = new DataGridViewRow();
            int objectId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newInternalRow.Cells.Add(cell);
            }
            // The internal object is saved before the external one; both receive the same
            // objectId, keeping the pair together.
            mInternal.SaveThisRow(newInternalRow, objectId);

            DataGridViewRow newRow = new DataGridViewRow();

            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(newRow, objectId);
            // The address is stored after both saves, so AddressesStorer records the values just
            // edited, keyed by the external object's signal, group and controller.
            StoreUserAddress(objectId);
        }
        /// <summary>
        /// Records the row's current address and enabled flag in AddressesStorer under the external
        /// signalSpecIndex, groupID and g50ID. CreateMEMBSObject later asks
        /// AddressesStorer.GetActiveFromUnit with the same signal, group and controller, and
        /// GetAddressFromSignal reads the custom copy, so an edit carries over when the same signal
        /// is regenerated.
        /// </summary>
        void StoreUserAddress(int idxConfig)
        {
            AddressesStorer.AddItem(mExternal._meObjects[idxConfig].signalSpecIndex,
                                    mInternal.MbsObjects[idxConfig].address.ToString(),
                                    mInternal.MbsObjects[idxConfig].isEnabled,
                                    mExternal._meObjects[idxConfig].groupID,
                                    requiresCustom: false,
                                    port: mExternal._meObjects[idxConfig].g50ID);
            // In custom mode the address is also stored a second time, flagged as custom, so
            // GetAddressFromSignal can look it up.
            if (mInternal.AddressMode == MBSAddressMode.CUSTOM)
            {
                AddressesStorer.AddItem(mExternal._meObjects[idxConfig].signalSpecIndex,
                                        mInternal.MbsObjects[idxConfig].address.ToString(),
                                        mInternal.MbsObjects[idxConfig].isEnabled,
                                        mExternal._meObjects[idxConfig].groupID,
                                        requiresCustom: true,
                                        port: mExternal._meObjects[idxConfig].g50ID);
            }
        }
        /// <summary>
        /// index has to be valid in both lists. Because every later row moves down by one, callers
        /// that delete several rows go from the highest configID to the lowest, so each configID
        /// they still hold stays correct. Example: deleting index 3 of six rows leaves five, and
        /// the old rows 4 and 5 become 3 and 4.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // The two lists are removed in step, and then configID and externalID are renumbered
            // 0..n-1 so they match list positions again.
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._meObjects.RemoveAt(index);
            // Both counts are reset from the list lengths instead of being decremented, so they
            // match the lists after the removal.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject newObj = new MbsObject(mInternal.MbsObjects[i]);
                newObj.configID = (short)i;
                // externalID is set equal to configID, so in the full lists each object's
                // externalID names its partner's position.
                newObj.externalID = (short)i;
                mInternal.MbsObjects[i] = newObj;
            }
            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MeObject newObj = new MeObject(mExternal._meObjects[i]);
                newObj.configID = (short)i;
                newObj.externalID = (short)i;
                mExternal._meObjects[i] = newObj;
            }
        }
        /// <summary>
        /// Every row is reported as not removable; rows are removed in this class through the group
        /// and controller handlers that call DeleteObject.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }
        /// <summary>
        /// A row is virtual exactly when its internal object says so; general controller rows are
        /// created virtual, group rows are not.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal.MbsObjects[index].isVirtual)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Colour priority: general rows first, then virtual rows, then a shade chosen by the
        /// external object's group.
        /// </summary>
        public override Color GetRowBackColor(int objectIndex)
        {
            if (IsGeneralRow(objectIndex))
                return JalvirixColors.BACK_CELL_GENERAL;
            else if (IsVirtualRow(objectIndex))
                return JalvirixColors.BACK_CELL_VIRTUAL;
            else
                return GetColorTemplate(mExternal._meObjects[objectIndex].groupID);
        }
        /// <summary>
        /// Example: group 2 gives false, group 3 gives true, and the general group -1 gives true
        /// because -1 % 2 is -1 in C#.
        /// </summary>
        private Color GetColorTemplate(int groupID)
        {
            // Odd and even groups alternate shades so adjacent groups are visually separated.
            bool alterColor = groupID % 2 != 0;
            return JalvirixColors.GetBaseColor(5, alterColor);
        }
        /// <summary>
        /// Rows whose external device mExternal reports as disabled are drawn in the disabled
        /// colour; all others in black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._meObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            else
                return Color.Black;
        }

        /// <summary>
        /// Checks if the whole signal list configuration is correct
        /// </summary>
        /// <param name="firstError">First mdb row with the error</param>
        /// <param name="isDHCP">Indicates if the IP is asigned by DHCP</param>
        /// <param name="error">Indicates the error type</param>
        /// <param name="errorMessage">Specific error message indicating the reason of the first error</param>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            // Checks run in a fixed order and the first failure decides the error type and
            // message; later checks are not run.
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                //Cant save the protocol if there are no enabled objects
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!mInternal.CheckMBSParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBS parameters";
                return false;
            }
            if (!CheckMEParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Max Groups number reached";
                return false;
            }
            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.MaxObjects.ToString();
                return false;
            }
            // CheckObjects returns "0" and does not change firstError, so the outcome here depends
            // on the value the caller passed in: -1 yields NO_ERROR with errorMessage "0", any
            // other value yields SIGNAL.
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
        /// Drops filter and operation references that point past the current mFilters and
        /// mOperations lists, on both sides, so later conversion building does not index beyond
        /// them. Each object is rebuilt, pruned and stored back at its index.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject newObj = new MbsObject(mInternal.MbsObjects[i]);
                // Iterating backwards keeps the indexes valid during RemoveAt. Entries that point
                // past the current filter or operation lists are dropped.
                for (int j = newObj.filterIDs.Count; j > 0; j--)
                {
                    // Example: with three filters, IDs with ConversionIndex 0, 4 and 2 become 0
                    // and 2; with an empty mFilters every non-negative index is removed, since
                    // Count - 1 is -1.
                    if (newObj.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        newObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = newObj.operationIDs.Count; j > 0; j--)
                {
                    if (newObj.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        newObj.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal.MbsObjects[i] = newObj;
            }
            // The external objects are pruned by the same rules against the same shared filter and
            // operation lists.
            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MeObject newObj = new MeObject(mExternal._meObjects[i]);
                for (int j = newObj.filterIDs.Count; j > 0; j--)
                {
                    if (newObj.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        newObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = newObj.operationIDs.Count; j > 0; j--)
                {
                    if (newObj.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        newObj.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._meObjects[i] = newObj;
            }
        }

        /// <summary>
        /// Gets the base class's internal form as frmInternalMBS, subscribes this project's
        /// handlers for setting changes and address mode changes, turns off the byte order and
        /// update mode controls and enables the address mode control. Each call adds the handlers
        /// again.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS frm = (frmInternalMBS)GetInternalForm();
            frm.UpdateInfo += UpdateInfoInternal;
            frm.AddressModeChanged += AddressModeChanged;
            frm.SetByteOrderEnabled(false);
            frm.SetUpdateModeEnabled(false);
            frm.SetAddressModeEnabled(true, false);
            return frm;
        }
        /// <summary>
        /// Subscribes the seven controller and group handlers of this class to the external form,
        /// then makes the form embeddable: a Form with TopLevel false can be placed inside another
        /// control, and DockStyle.Fill makes it fill its parent.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMe frm = (frmExternalMe)GetExternalForm();
            frm.UpdateInfo += UpdateInfoExternal;
            frm.ModifyGroup += ModifyGroup;
            frm.ModifyControllerNoUpdate += ModifyControllerNoUpdate;
            frm.EnableGroup += EnableGroup;
            frm.ModifyGroupUpdate += ModifyGroupUpdate;
            frm.ModifyController += ModifyController;
            frm.StopUpdate += StopUpdate;
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;
            return frm;
        }
        /// <summary>
        /// Counts controllers that have at least one enabled group, and fails when there are more
        /// than the licensed maxControllers.
        /// </summary>
        bool CheckMEParams()
        {
            int enabledCount = 0;
            foreach (MeController g50 in mExternal._g50List)
            {
                foreach (var g in g50.groups)
                {
                    if (g.enabled)
                    {
                        enabledCount++;
                        // break stops at the first enabled group, so a controller counts once
                        // however many of its groups are enabled. Example: maxControllers 1 with
                        // two controllers that each have an enabled group gives 2 and fails.
                        break;
                    }
                }
            }
            if (enabledCount > mExternal.maxControllers)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns "0" and leaves firstError as given; CheckProject uses the returned string as its
        /// error message.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            string errorMessage = "0";

            return errorMessage;
        }
        private bool CheckLicense()
        {
            return true;
        }
        /// <summary>
        /// Routes one change-of-value line to the side that produced it and lets that side fill id
        /// and value. A null line throws inside the try, so it ends like any other failure.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol,ref int optParam)
        {
            try
            {
                // Strips up to two trailing line-end characters, so "\r\n" is removed.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                // Lines starting with "0" belong to the internal side. All others go to the
                // external side.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }

            }
            catch (Exception e)
            {
                // Both outputs are set to -1 after the error is logged, whatever partial values
                // the parser may have written.
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
            }
        }
        /// <summary>
        /// Column 1 selects the internal update line and any other column the external one;
        /// objectId identifies the object on either side. Errors are logged and give an empty
        /// string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId,string priority = "16")
        {
            string line = "";
            try
            {
                // Column 1 is the internal value. Every other column is treated as external.
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalUpdateValueLine(value, objectId);
                }
                else
                {
                    line = mExternal.CreateExternalUpdateValueLine(value, objectId);
                }
                return line;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message, 0);
                return "";
            }
        }
        /// <summary>
        /// Same column rule and error handling as CreateUpdateValueLine, building an ask line for
        /// objConfigID.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string line;
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    line = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return line;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return "";
            }
        }
        /// <summary>
        /// Returns two entries, internal at index 0 and external at index 1. If either call throws,
        /// a new array of two empty strings is returned, so a successful internal line is discarded
        /// too.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] lines = new string[2];
                lines[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                lines[1] = mExternal.CreateExternalAskValueLine(objConfigID);
                return lines;
            }
            catch (Exception e)
            {
                string[] lines = new string[]{"", ""};
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message, 0);
                return lines;
            }
        }
        /// <summary>
        /// Loads rows from an imported sheet. With addSignals true the rows are appended after the
        /// existing pairs; otherwise both lists are emptied first. Each sheet row yields one
        /// internal object from the cells starting at column 0 and one external object from the
        /// cells starting at mInternal.columnsCount, both given the current count as configID so
        /// the pair and the position stay in step.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots both lists so a failure at any row restores the project as it was.
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            // ToList makes a separate list, so the Add and Clear calls below do not change the
            // snapshot.
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();
            mExternal._meObjectsForRestore = new List<MeObject>();
            mExternal._meObjectsForRestore = mExternal._meObjects.ToList();
            int i = -1;
            try
            {
                if (addSignals)
                {
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // A "-" in the group column marks the row as fixed, and both extractors
                        // receive the same flag.
                        bool fixedObject = false;
                        // On append, the group column is read from the fixed index 12. On replace,
                        // it is computed from the column counts.
                        if (dgv_excel.Rows[i].Cells[12].Value.ToString() == "-")
                        {
                            fixedObject = true;
                        }
                        // Example: with 40 pairs already present, the first appended row gets
                        // configID 40 and the second 41.
                        MbsObject newMbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, fixedObject,false);
                        mInternal.MbsObjects.Add(newMbsObject);
                        mInternal.ObjectsCount++;
                        MeObject newMEObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, fixedObject);
                        mExternal._meObjects.Add(newMEObject);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Both lists and counts are reset before the loop, so imported configIDs start
                    // at 0.
                    mInternal.MbsObjects.Clear();
                    mExternal._meObjects.Clear();
                    mInternal.ObjectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        bool fixedObject = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_GROUP].Value.ToString() == "-")
                        {
                            fixedObject = true;
                        }
                        MbsObject newMbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, fixedObject,false);
                        mInternal.MbsObjects.Add(newMbsObject);
                        mInternal.ObjectsCount++;
                        MeObject newMEObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, fixedObject);
                        mExternal._meObjects.Add(newMEObject);
                        mExternal.objectsCount += 1;
                    }
                }
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
                // On success the snapshots are emptied; they are needed only while an import is in
                // progress.
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // i is still -1 only when the failure came before a row loop started, such as in
                // the Clear calls; otherwise the message names the zero-based row that failed, and
                // every row added before it is discarded by the restore below.
                if (i == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + i.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The lists are replaced with copies of the snapshots and the counts reset, so the
                // project returns to its state before the import.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._meObjects = mExternal._meObjectsForRestore.ToList();
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
        }
        /// <summary>
        /// Validates one imported row by splitting it the same way as UpdateObjectsFromRowInfo:
        /// internal cells from 0, external cells after them. The external and conversion checks run
        /// only when the internal check did not return ERROR. Results are compared as enum values,
        /// and the larger one is returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation error = RowValidation.OK;
            DataGridViewRow newDataRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                newDataRow.Cells.Add(cell);
                // for manual mode
                cell.ReadOnly = false;
            }
            int rowId;
            // errorMessage comes from the internal check and stays the reported message unless the
            // external result is larger.
            error = mInternal.CheckThisExcelRow(newDataRow, out errorMessage, out rowId);
            if (error != RowValidation.ERROR)
            {
                newDataRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    newDataRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                string externalErrorMessage;
                RowValidation errorExternal = mExternal.CheckThisExcelRow(newDataRow, out externalErrorMessage);
                // The external result and its message win only when larger than the internal
                // result.
                if (errorExternal > error)
                {
                    errorMessage = externalErrorMessage;
                    return errorExternal;
                }
                // The conversion check gets the full row and null; if its result is larger than
                // the external one it is returned, with the internal message still in
                // errorMessage.
                RowValidation errorConversion = CheckConversionRowIntegrity(row, null);
                if (errorConversion > errorExternal)
                {
                    return errorConversion;
                }
            }
            return error;
        }
        /// <summary>
        /// mInternal decides, from the control that changed, whether the project needs saving and
        /// whether the grid has to be rebuilt; this method only raises the matching events.
        /// </summary>
        void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false;
            bool needUpdateSignals = false;
            mInternal.UpdateInfoInternal(sender, e, ref needSave, ref needUpdateSignals);
            if (needSave)
            {
                UpdateNeedSave(sender, e);
            }
            if (needUpdateSignals)
            {
                UpdateSignalsGridView("", e);
            }
        }
        /// <summary>
        /// The sender carries the new MBSAddressMode value itself, not a control. The mode is
        /// stored before UpdateSignalsWithReadMode runs, because address recalculation reads
        /// mInternal.AddressMode.
        /// </summary>
        void AddressModeChanged(object sender, EventArgs e)
        {
            MBSAddressMode addressMode = (MBSAddressMode)sender;
            mInternal.AddressMode = addressMode;
            UpdateSignalsWithReadMode();
            UpdateNeedSave(sender, e);
        }
        /// <summary>
        /// In CUSTOM mode the current addresses and stored entries are kept; in both modes the grid
        /// is refreshed afterwards.
        /// </summary>
        void UpdateSignalsWithReadMode()
        {
            switch (mInternal.AddressMode)
            {
                case MBSAddressMode.FIXED:
                    // Switching to fixed mode discards stored custom addresses and recomputes
                    // every address from the formula.
                    AddressesStorer = new StoredHvacAddresses();
                    ChangeObjectAddresses();
                    break;
                case MBSAddressMode.CUSTOM:
                    break;
            }
            UpdateSignals(null, new EventArgs());
        }
        /// <summary>
        /// Recomputes every internal address from its external partner's controller, group and
        /// signal index and pushes each new value to the grid as a single-cell update. It is called
        /// in FIXED mode, so GetAddressFromSignal uses the formula and ignores stored custom
        /// addresses. RowIndex is set to configID, which relies on configID matching the grid row.
        /// </summary>
        void ChangeObjectAddresses()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject newMbsObject = new MbsObject(mInternal.MbsObjects[i]);
                MeObject meObject = new MeObject(mExternal._meObjects[i]);
                newMbsObject.address = GetAddressFromSignal(meObject.g50ID, meObject.groupID, meObject.signalSpecIndex);
                mInternal.MbsObjects[i] = newMbsObject;
                CellModificationModel modification = new CellModificationModel
                {
                    ColIndex = mInternal.COL_ADDRESS,
                    NewValue = newMbsObject.address.ToString(),
                    ObjIndex = -1,
                    RowIndex = newMbsObject.configID
                };
                UpdateThisSignalGridView(modification, new EventArgs());
            }
        }
        /// <summary>
        /// Dispatches on the control's Name; names other than the three timing fields are ignored.
        /// NumericUpDown.Value is a decimal, so the change test compares it with the stored int,
        /// and the cast to int truncates toward zero, so 2.7 would be stored as 2.
        /// </summary>
        void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool needSave = false;
            switch (control.Name)
            {
                case "nb_pollPeriod":
                    {
                        NumericUpDown pollPeriod = (NumericUpDown)control;
                        if (mExternal.pollPeriod != pollPeriod.Value)
                        {
                            needSave = true;
                        }
                        mExternal.pollPeriod = (int)pollPeriod.Value;
                        break;
                    }
                case "nb_ansTout":
                    {
                        NumericUpDown answerTimeout = (NumericUpDown)control;
                        if (mExternal.ansTimeout != answerTimeout.Value)
                        {
                            needSave = true;
                        }
                        mExternal.ansTimeout = (int)answerTimeout.Value;
                        break;
                    }
                case "nb_conTout":
                    {
                        NumericUpDown controllerTimeout = (NumericUpDown)control;
                        if (mExternal.controllerTimeout != controllerTimeout.Value)
                        {
                            needSave = true;
                        }
                        mExternal.controllerTimeout = (int)controllerTimeout.Value;
                        break;
                    }
            }
            if (needSave)
            {
                UpdateNeedSave(sender, e);
            }
        }
        /// <summary>
        /// Handles a group being switched on or off in the external form. Args holds the controller
        /// index, the zero-based group index and whether to refresh the grid, and the sender is the
        /// MeController.
        /// </summary>
        void EnableGroup(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            int selectedController = (int)args.Args[0];
            int selectedGroup = (int)args.Args[1];
            bool updateGrid = (bool)args.Args[2];
            MeController g50 = (MeController)sender;
            if (g50.groups[selectedGroup].enabled)
            {
                // The controller is written into _g50List before any rows are made, because
                // CreateGroupSignals sizes the insert from _g50List but creates rows from the g50
                // passed in.
                mExternal._g50List[selectedController] = g50;
                int configIDOffSet;
                // Controller 0's signals always go first. Any other controller's signals are
                // appended at the end of the list.
                if (selectedController == 0)
                {
                    configIDOffSet = 0;
                }
                else
                {
                    // Example: with 100 rows already present, enabling a first group on controller
                    // 1 puts its general rows at configIDs 100 to 127; on controller 0 they go to
                    // 0 to 27 and every existing row moves up by 28.
                    configIDOffSet = mExternal._meObjects.Count;
                }
                CreateControllerSignals(g50, configIDOffSet);
                // The group index is passed plus one, since CreateGroupSignals treats 0 as no
                // group.
                CreateGroupSignals(g50, selectedController, selectedGroup + 1);
                // Counts are reset from the list lengths, because the creators set them to the end
                // of the inserted block, not to the list size.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
            }
            else
            {
                // The group's rows go first, and the controller's general rows are removed only
                // when no group remains enabled.
                DeleteGroupSignals(g50, selectedGroup + 1);
                DeleteControllerSignals(g50);
            }
            if (updateGrid)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        int CalculteIdToInsert(int selectedController, int selectedGroup)
        {
            // First() throws when nothing matches, so the controller's general signals (groupID
            // -1) must already exist. CreateControllerSignals is always called first for this
            // reason.
            MeObject lastObject = mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID < selectedGroup).ToList().OrderByDescending(x => x.configID).First();
            // Example: controller 0 has general rows at configIDs 0 to 27 and group 0 at 28 to 56;
            // inserting group 2 picks rows with groupID below 2, the latest is 56, so the new rows
            // start at 57 and any group 3 rows already there are shifted up. The general rows have
            // groupID -1, which is why they match every selectedGroup of 0 or more.
            return lastObject.configID + 1;
        }
        /// <summary>
        /// Stores new group settings without touching rows; the grid keeps the old rows until
        /// another handler rebuilds them.
        /// </summary>
        void ModifyGroup(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            MeGroup group = (MeGroup)sender;
            int selectedController = (int)args.Args[0];
            int selectedGroup = (int)args.Args[1];
            mExternal._g50List[selectedController].groups[selectedGroup] = group;
            UpdateNeedSave("", e);
        }
        /// <summary>
        /// Same as ModifyGroup at controller level: settings stored, project marked unsaved, rows
        /// unchanged.
        /// </summary>
        void ModifyControllerNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            MeController g50 = (MeController)sender;
            int selectedController = (int)args.Args[0];
            mExternal._g50List[selectedController] = g50;
            UpdateNeedSave("", e);
        }
        /// <summary>
        /// Rebuilds one group's rows after its settings change, so the number and kind of rows
        /// follow the settings just stored.
        /// </summary>
        void ModifyGroupUpdate(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            MeGroup group = (MeGroup)sender;
            int selectedController = (int)args.Args[0];
            int selectedGroup = (int)args.Args[1];
            mExternal._g50List[selectedController].groups[selectedGroup] = group;
            // A disabled group keeps its rows unchanged here.
            if (!mExternal._g50List[selectedController].groups[selectedGroup].enabled)
            {
                return;
            }
            // Rows are deleted from the highest configID down, because DeleteObject renumbers the
            // rows after the one removed.
            foreach (MeObject obj in mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID == selectedGroup).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(obj.configID);
            }
            // The deletion filter above uses the zero-based selectedGroup while CreateGroupSignals
            // receives selectedGroup + 1; both name the same group.
            CreateGroupSignals(mExternal._g50List[selectedController], selectedController, selectedGroup + 1);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }
        void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }
        /// <summary>
        /// Rebuilds every row of one controller after its settings change: all its rows, general
        /// and group, are deleted highest configID first, then the general rows and each enabled
        /// group's rows are created again in group order.
        /// </summary>
        void ModifyController(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            MeController g50 = (MeController)sender;
            int selectedController = (int)args.Args[0];
            mExternal._g50List[selectedController] = g50;
            bool enabled = false;
            foreach (MeGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    enabled = true;
                }
            }
            // With no enabled group the controller's rows are left unchanged.
            if (!enabled)
            {
                return;
            }
            // All of this controller's rows are removed and then rebuilt from the current group
            // settings.
            foreach (MeObject obj in mExternal._meObjects.Where(x => x.g50ID == selectedController).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(obj.configID);
            }
            int configIDOffSet;
            // The offset is taken after the deletion, so for controllers other than 0 the rebuilt
            // block goes at the end of the remaining list.
            if (selectedController == 0)
            {
                configIDOffSet = 0;
            }
            else
            {
                configIDOffSet = mExternal._meObjects.Count;
            }
            // The general rows have to be recreated here because the deletion removed them too;
            // CreateControllerSignals creates them only when no row of this controller is left.
            CreateControllerSignals(g50, configIDOffSet);
            for (int j = 0; j < mExternal._g50List[selectedController].groups.Count; j++)
            {
                if (mExternal._g50List[selectedController].groups[j].enabled)
                {
                    CreateGroupSignals(mExternal._g50List[selectedController], selectedController, j + 1);
                }
            }
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }
        /// <summary>
        /// General rows stay while any group of the controller is enabled; they are removed only
        /// once the last enabled group is gone.
        /// </summary>
        void DeleteControllerSignals(MeController g50)
        {
            bool noGroupEnabled = true;
            foreach (MeGroup group in g50.groups)
            {
                if (group.enabled)
                {
                    noGroupEnabled = false;
                }
            }
            if (noGroupEnabled)
            {
                DeleteThisControllerSignals(g50);
            }
        }
        /// <summary>
        /// The 28 general rows are created only once per controller, on its first enabled group.
        /// </summary>
        public void CreateControllerSignals(MeController g50, int configIDOffset)
        {
            // Any existing row of this controller, even a single group row, skips the whole block.
            if (mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().Count == 0)
            {
                // This is the count of SIG_MBS_ME_ALL_* signals, 0..27, and must match the loop
                // and both arrays in CreateThisControllerSignals.
                int controllerSignals = 28;
                // Shifts existing rows at or after configIDOffset by 28 to make room before the
                // new rows are inserted.
                mInternal.IncrementIdxConfig(configIDOffset - 1, controllerSignals);
                mExternal.IncrementIdxConfig(configIDOffset - 1, controllerSignals);
                // CreateThisControllerSignals appends the 28 pairs to the ends of both lists with
                // configIDs from configIDOffset upward; the sorts below move them into position.
                // Example: 60 existing rows with offset 0 become configIDs 28 to 87, and the new
                // rows 0 to 27 sort to the front.
                CreateThisControllerSignals(g50, configIDOffset);
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._meObjects = mExternal._meObjects.OrderBy(x => x.configID).ToList();
            }
        }
        /// <summary>
        /// Deletes every row of the controller, general and group alike, from the highest configID
        /// down so that DeleteObject's renumbering does not disturb the configIDs still to be
        /// deleted.
        /// </summary>
        void DeleteThisControllerSignals(MeController g50)
        {
            foreach (MeObject obj in mExternal._meObjects.Where(x => x.g50ID == g50.index).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(obj.configID);
            }
        }
        /// <summary>
        /// enabledIndex is the group index plus one, and 0 means no group. System-component groups
        /// get no signals.
        /// </summary>
        public void CreateGroupSignals(MeController g50, int selectedController, int enabledIndex)
        {
            if (enabledIndex == 0)
            {
                return;
            }
            int groupIndex = enabledIndex - 1;
            // System-component groups return before any configIDs are shifted, so nothing in
            // either list changes.
            if (g50.groups[groupIndex].type == MEGroupType.SYS_COMPONENT)
            {
                return;
            }
            // New group rows go right after the last row of this controller's lower-numbered
            // groups. The existing rows are first shifted up by signalsToAdd, then everything is
            // re-sorted by configID.
            int idToInsert = CalculteIdToInsert(selectedController, groupIndex);
            // GetSignalsToAdd reads the group from _g50List while the rows are built from the g50
            // argument; the two have to describe the same settings, which is why the callers store
            // the controller in _g50List first.
            int signalsToAdd = GetSignalsToAdd(mExternal._g50List[selectedController], groupIndex);
            mInternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            CreateSignalsWithParams(g50.index, g50.model, g50.compatibility, g50.groups[groupIndex], idToInsert);
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._meObjects = mExternal._meObjects.OrderBy(x => x.configID).ToList();
        }
        /// <summary>
        /// This must count exactly the objects CreateSignalsWithParams creates for the same group.
        /// The result shifts the configIDs of later rows, so a mismatch leaves gaps or duplicate
        /// IDs. Example: an IC group on an AE_200 controller in NEW_MODEL mode without dual
        /// setpoint or urc gives 1+1+1+1+1+1+1+8+1+1+3+1+6+2 = 29.
        /// </summary>
        internal int GetSignalsToAdd(MeController meG50, int selectedGroup)
        {
            // Second example: an LC group on a controller for which isNewController is false gives
            // On/Off 1, operation mode 1, fan speed 1, the fixed 8, filter item 1 and the two
            // filter signs, 14 in all, the same rows CreateSignalsWithParams makes for LC.
            int signalsCount = 0;
            MEGroupType groupType = meG50.groups[selectedGroup].type;
            bool urc = meG50.groups[selectedGroup].urc;
            bool dualSetPoint = meG50.groups[selectedGroup].dualSetPoint;
            bool isIcOrFu = groupType == MEGroupType.IC || groupType == MEGroupType.FU;
            bool isLc = groupType == MEGroupType.LC;
            bool isAtw = groupType == MEGroupType.BU || groupType == MEGroupType.WH || groupType == MEGroupType.CEH;
            // These flags have to be computed exactly as in CreateSignalsWithParams; a different
            // definition in either place breaks the count.
            bool isNewController = meG50.model == ControllerModel.AE_200 || meG50.model == ControllerModel.EB_50GU;
            bool isNewModel = meG50.compatibility == CompatibilityMode.NEW_MODEL;
            //On/Off
            signalsCount++;
            //Operation mode
            if (isIcOrFu || isLc || isAtw)
                signalsCount++;
            //Fan speed
            if (isIcOrFu || isLc)
                signalsCount++;
            //Vane position
            if (groupType == MEGroupType.IC)
                signalsCount++;
            //Setpoint
            if (isIcOrFu || isAtw)
                signalsCount++;
            //Ambient temperature
            if (!isLc)
                signalsCount++;
            //Operational status
            if (groupType == MEGroupType.IC)
                signalsCount++;
            //Operation time, errors, model, ON/OFF and mode items
            signalsCount += 8;
            //Setpoint item
            if (!isLc)
                signalsCount++;
            //Filter item
            if (isIcOrFu || isLc)
                signalsCount++;
            // These three increments match AIRDIRITEM, FANSPEEDITEM and TIMERITEM in
            // CreateSignalsWithParams.
            if (isNewController && isNewModel)
            {
                if (groupType == MEGroupType.IC)
                    signalsCount++;
                if (isIcOrFu || isLc)
                    signalsCount++;
                if (isIcOrFu)
                    signalsCount++;
            }
            // For IC and FU groups: setback control on controllers where isNewController is true,
            // then the six cool, heat and auto minimum and maximum restrictions.
            if (isIcOrFu)
            {
                if (isNewController)
                    signalsCount++;
                //Setpoint restrictions
                signalsCount += 6;
            }
            //Dual setpoints
            if (isNewController && dualSetPoint)
            {
                // This matches SETTEMP1 and SETTEMP2, which exist only for IC/FU in new-model mode
                // or for ATW groups.
                if ((isIcOrFu && isNewModel) || isAtw)
                    signalsCount += 2;
                // This matches SETTEMP3..SETTEMP5 or their ATW variants.
                if (isIcOrFu || isAtw)
                    signalsCount += 3;
            }
            // Room humidity, brightness and occupancy, added only for IC or FU groups with urc on
            // controllers where isNewController is true.
            if (isIcOrFu && isNewController && urc)
                signalsCount += 3;
            // The outdoor temperature row exists only for CEH groups on AE_200 controllers,
            // matching hasCeh in CreateSignalsWithParams.
            if (meG50.model == ControllerModel.AE_200 && groupType == MEGroupType.CEH)
                signalsCount++;
            // This matches FILTERSIGN and FILTERSIGN_TGR.
            if (isIcOrFu || isLc)
                signalsCount += 2;
            return signalsCount;
        }
        /// <summary>
        /// enabledIndex 0 removes nothing; otherwise the group's rows on this controller are
        /// deleted highest configID first. General rows are left for DeleteControllerSignals.
        /// </summary>
        void DeleteGroupSignals(MeController g50, int enabledIndex)
        {
            if (enabledIndex != 0)
            {
                int groupIndex = enabledIndex - 1;
                foreach (MeObject obj in mExternal._meObjects.Where(x => x.groupID == groupIndex && x.g50ID == g50.index).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    DeleteObject(obj.configID);
                }
            }
        }
        /// <summary>
        /// Creates the 28 general pairs of one controller. The internal loop runs over the
        /// SIG_MBS_ME_ALL_* range and the external loop over meSignals; both restart idxConfig from
        /// the same start, so internal and external rows with equal configIDs belong together. With
        /// configID -1 each side appends at its own list's count instead.
        /// </summary>
        void CreateThisControllerSignals(MeController g50, int configID = -1)
        {
            int idxConfig;
            if (configID == -1)
            {
                idxConfig = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfig = configID;
            }
            // This array is indexed by general signal number and must keep 28 entries, one per
            // SIG_MBS_ME_ALL_* value.
            int[] conversionIDs = { -1, -1, 3, 2, 2, 3, 4, 5, 6, 9, 2, 3, 4, 2, 3, 5, 4, 6, 3, 4, 2, 3, 4, 5, 6, 7, 8, 0 };
            // The loop includes SIG_MBS_ME_ALL_W_SETPOINT, so it runs 28 times, matching
            // controllerSignals in CreateControllerSignals.
            for (int signal = SIG_MBS_ME_ALL_COMERR; signal <= SIG_MBS_ME_ALL_W_SETPOINT; signal++)
            {
                // Only the communication error signal is read-only. Every other general signal is
                // a write command.
                int readWrite = signal == SIG_MBS_ME_ALL_COMERR ? 0 : 1;
                // General rows are created with unitIdx -1, which makes CreateMEMBSObject treat
                // them as general, and with isFixed and isVirtual both true; only the setpoint row
                // passes conversionInverted true.
                CreateMEMBSObject(g50.index, -1, signal, idxConfig++, 16, 0, 255, readWrite, true, true, conversionIDs[signal], signal == SIG_MBS_ME_ALL_W_SETPOINT);
            }
            if (configID == -1)
            {
                idxConfig = mExternal._meObjects.Count;
            }
            else
            {
                idxConfig = configID;
            }
            // This array gives the external signal index for each general signal and must also
            // have 28 entries, in SIG_MBS_ME_ALL_* order.
            int[] meSignals = { 9, 11, 0, 0, 41, 41, 41, 41, 41, 41, 42, 42, 42, 44, 44, 44, 44, 44, 45, 45, 3, 3, 3, 3, 3, 3, 3, 4 };
            for (int signal = 0; signal < meSignals.Length; signal++)
            {
                // The third argument is -1 where group rows pass group.idx, and the ninth is the
                // general signal number, in the place where group rows pass their SIG_MBS_ME_*
                // value.
                mExternal.CreateMEObject(idxConfig, idxConfig + 1, -1, g50.index, true, true, signal == SIG_MBS_ME_ALL_COMERR, meSignals[signal], signal, -1, false);
                idxConfig++;
            }
        }
        /// <summary>
        /// Creates all pairs of one group: first the internal objects, then the external ones,
        /// under the same conditions and in the same order, so the k-th internal row of the block
        /// pairs with the k-th external row. The row set also has to match GetSignalsToAdd, which
        /// sized the gap that configID points into. With configID -1 both sides append at their
        /// list counts.
        /// </summary>
        void CreateSignalsWithParams(int g50Index, ControllerModel controllerModel, CompatibilityMode compatibility, MeGroup group, int configID = -1)
        {
            bool isIc = group.type == MEGroupType.IC;
            bool isIcOrFu = isIc || group.type == MEGroupType.FU;
            bool isLc = group.type == MEGroupType.LC;
            bool isIcLcOrFu = isIcOrFu || isLc;
            bool isAtw = group.type == MEGroupType.BU || group.type == MEGroupType.WH || group.type == MEGroupType.CEH;
            bool isNewController = controllerModel == ControllerModel.EB_50GU || controllerModel == ControllerModel.AE_200;
            bool isNewModel = compatibility == CompatibilityMode.NEW_MODEL;
            // Dual setpoints need a controller where isNewController is true and the group's
            // dualSetPoint flag.
            bool isDual = isNewController && group.dualSetPoint;
            bool hasCeh = controllerModel == ControllerModel.AE_200 && group.type == MEGroupType.CEH;
            int idxConfig;
            if (configID == -1)
            {
                idxConfig = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfig = configID;
            }
            //Internal signals
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_ONOFF, idxConfig++, 16, 0, 255, 2, true, false);
            if (isIcOrFu)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OPMODE_IC, idxConfig++, 16, 0, 255, 2, true, false);
            else if (isLc)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OPMODE_LOSS, idxConfig++, 16, 0, 255, 2, true, false);
            else if (isAtw)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OPMODE_ATW, idxConfig++, 16, 0, 255, 2, true, false);
            if (isIcOrFu)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_FANSPEED_IC, idxConfig++, 16, 0, 255, 2, true, false);
            else if (isLc)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_FANSPEED_LOSS, idxConfig++, 16, 0, 255, 2, true, false);
            if (isIc)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_VANEPOS, idxConfig++, 16, 0, 255, 2, true, false);
            // Setpoint-type rows, here and in the restriction and dual-setpoint blocks, pass
            // format 1 together with conversionID 0 and conversionInverted true; other format 1
            // rows, such as ambient temperature and error code, pass no conversion.
            if (isIcOrFu)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETPOINT_FU, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
            else if (isAtw)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETPOINT_OTHER, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
            if (!isLc)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_AMBTEMP, idxConfig++, 16, 1, 255, 0, true, false);
            if (isIc)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OPSTATUS_LOSS, idxConfig++, 16, 0, 255, 2, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OPTIME_X100, idxConfig++, 16, 0, 255, 0, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OPTIME_100, idxConfig++, 16, 0, 255, 0, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_ERRORSTATUS, idxConfig++, 16, 0, 255, 0, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_ERRORCODE, idxConfig++, 16, 1, 255, 0, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_ERRORRESET, idxConfig++, 16, 0, 255, 1, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_MODEL, idxConfig++, 16, 0, 255, 0, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_DRIVEITEM, idxConfig++, 16, 0, 255, 2, true, false);
            CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_MODEITEM, idxConfig++, 16, 0, 255, 2, true, false);
            if (!isLc)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMPITEM, idxConfig++, 16, 0, 255, 2, true, false);
            if (isIcLcOrFu)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_FILTERITEM, idxConfig++, 16, 0, 255, 2, true, false);
            // The three local-panel items below need both a controller where isNewController is
            // true and NEW_MODEL compatibility.
            if (isNewController && isNewModel)
            {
                if (isIc)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_AIRDIRITEM, idxConfig++, 16, 0, 255, 2, true, false);
                if (isIcLcOrFu)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_FANSPEEDITEM, idxConfig++, 16, 0, 255, 2, true, false);
                if (isIcOrFu)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_TIMERITEM, idxConfig++, 16, 0, 255, 2, true, false);
            }
            if (isIcOrFu)
            {
                if (isNewController)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETBACKCTRL, idxConfig++, 16, 0, 255, 2, true, false);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_COOLMIN, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_COOLMAX, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_HEATMIN, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_HEATMAX, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_AUTOMIN, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_AUTOMAX, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
            }
            //Dual setpoints
            if (isDual)
            {
                if (isIcOrFu && isNewModel)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP1, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                else if (isAtw)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP1_ATW, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                if (isIcOrFu && isNewModel)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP2, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                else if (isAtw)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP2_ATW, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                if (isIcOrFu)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP3, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                else if (isAtw)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP3_ATW, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                if (isIcOrFu)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP4, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                else if (isAtw)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP4_ATW, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                if (isIcOrFu)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP5, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
                else if (isAtw)
                    CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_SETTEMP5_ATW, idxConfig++, 16, 1, 255, 2, true, false, 0, true);
            }
            if (isIcOrFu && isNewController && group.urc)
            {
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_ROOMHUMIDTY, idxConfig++, 16, 0, 255, 0, true, false);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_BRIGHTNESS, idxConfig++, 16, 0, 255, 0, true, false);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OCCUPANCY, idxConfig++, 16, 0, 255, 0, true, false);
            }
            if (hasCeh)
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_OUTDOORTEMP, idxConfig++, 16, 1, 255, 0, true, false);
            if (isIcLcOrFu)
            {
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_FILTERSIGN, idxConfig++, 16, 0, 255, 0, true, false);
                CreateMEMBSObject(g50Index, group.idx, SIG_MBS_ME_FILTERSIGN_TGR, idxConfig++, 16, 0, 255, 1, true, false);
            }
            // The internal and external lists must end up with equal counts, because row i of one
            // pairs with row i of the other.
            mInternal.ObjectsCount = idxConfig;

            //External signals
            if (configID == -1)
            {
                // The external block restarts from the same configID as the internal block, so
                // each external row gets the ID of its internal partner.
                idxConfig = mExternal._meObjects.Count;
            }
            else
            {
                idxConfig = configID;
            }
            // Group external rows pass idxConfig as both of their first two arguments, while the
            // eighth argument follows a fixed per-signal table from 0 to 37.
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 0, SIG_MBS_ME_ONOFF, -1, false);
            idxConfig++;
            if (isIcOrFu)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 1, SIG_MBS_ME_OPMODE_IC, -1, false);
                idxConfig++;
            }
            else if (isLc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 1, SIG_MBS_ME_OPMODE_LOSS, -1, false);
                idxConfig++;
            }
            else if (isAtw)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 1, SIG_MBS_ME_OPMODE_ATW, -1, false);
                idxConfig++;
            }
            if (isIcOrFu)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 2, SIG_MBS_ME_FANSPEED_IC, -1, false);
                idxConfig++;
            }
            else if (isLc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 2, SIG_MBS_ME_FANSPEED_LOSS, -1, false);
                idxConfig++;
            }
            if (isIc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 3, SIG_MBS_ME_VANEPOS, -1, false);
                idxConfig++;
            }
            if (isIcOrFu)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 4, SIG_MBS_ME_SETPOINT_FU, 0, false);
                idxConfig++;
            }
            else if (isAtw)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 4, SIG_MBS_ME_SETPOINT_OTHER, 0, false);
                idxConfig++;
            }
            if (!isLc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 5, SIG_MBS_ME_AMBTEMP, 0, false);
                idxConfig++;
            }
            if (isIc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 6, SIG_MBS_ME_OPSTATUS_LOSS, -1, false);
                idxConfig++;
            }
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 8, SIG_MBS_ME_OPTIME_X100, 1, false);
            idxConfig++;
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 48, SIG_MBS_ME_OPTIME_100, -1, false);
            idxConfig++;
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 9, SIG_MBS_ME_ERRORSTATUS, -1, false);
            idxConfig++;
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 10, SIG_MBS_ME_ERRORCODE, -1, false);
            idxConfig++;
            // ERRORRESET passes false in the seventh argument, as FILTERSIGN_TGR does below; these
            // are also the two group rows created with readWrite 1 on the internal side.
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, false, 11, SIG_MBS_ME_ERRORRESET, -1, false);
            idxConfig++;
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 12, SIG_MBS_ME_MODEL, -1, false);
            idxConfig++;
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 13, SIG_MBS_ME_DRIVEITEM, -1, false);
            idxConfig++;
            mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 14, SIG_MBS_ME_MODEITEM, -1, false);
            idxConfig++;
            if (!isLc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 15, SIG_MBS_ME_SETTEMPITEM, -1, false);
                idxConfig++;
            }
            if (isIcLcOrFu)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 16, SIG_MBS_ME_FILTERITEM, -1, false);
                idxConfig++;
            }
            if (isNewController && isNewModel)
            {
                if (isIc)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 17, SIG_MBS_ME_AIRDIRITEM, -1, false);
                    idxConfig++;
                }
                if (isIcLcOrFu)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 18, SIG_MBS_ME_FANSPEEDITEM, -1, false);
                    idxConfig++;
                }
                if (isIcOrFu)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 19, SIG_MBS_ME_TIMERITEM, -1, false);
                    idxConfig++;
                }
            }
            if (isIcOrFu)
            {
                if (isNewController)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 20, SIG_MBS_ME_SETBACKCTRL, -1, false);
                    idxConfig++;
                }
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 21, SIG_MBS_ME_COOLMIN, 0, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 22, SIG_MBS_ME_COOLMAX, 0, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 23, SIG_MBS_ME_HEATMIN, 0, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 24, SIG_MBS_ME_HEATMAX, 0, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 25, SIG_MBS_ME_AUTOMIN, 0, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 26, SIG_MBS_ME_AUTOMAX, 0, false);
                idxConfig++;
            }
            //Dual setpoints
            if (isDual)
            {
                if (isIcOrFu && isNewModel)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 27, SIG_MBS_ME_SETTEMP1, 0, false);
                    idxConfig++;
                }
                else if (isAtw)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 27, SIG_MBS_ME_SETTEMP1_ATW, 0, false);
                    idxConfig++;
                }
                if (isIcOrFu && isNewModel)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 28, SIG_MBS_ME_SETTEMP2, 0, false);
                    idxConfig++;
                }
                else if (isAtw)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 28, SIG_MBS_ME_SETTEMP2_ATW, 0, false);
                    idxConfig++;
                }
                if (isIcOrFu)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 29, SIG_MBS_ME_SETTEMP3, 0, false);
                    idxConfig++;
                }
                else if (isAtw)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 29, SIG_MBS_ME_SETTEMP3_ATW, 0, false);
                    idxConfig++;
                }
                if (isIcOrFu)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 30, SIG_MBS_ME_SETTEMP4, 0, false);
                    idxConfig++;
                }
                else if (isAtw)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 30, SIG_MBS_ME_SETTEMP4_ATW, 0, false);
                    idxConfig++;
                }
                if (isIcOrFu)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 31, SIG_MBS_ME_SETTEMP5, 0, false);
                    idxConfig++;
                }
                else if (isAtw)
                {
                    mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 31, SIG_MBS_ME_SETTEMP5_ATW, 0, false);
                    idxConfig++;
                }
            }
            if (isIcOrFu && isNewController && group.urc)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 32, SIG_MBS_ME_ROOMHUMIDTY, -1, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 33, SIG_MBS_ME_BRIGHTNESS, -1, false);
                idxConfig++;
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 34, SIG_MBS_ME_OCCUPANCY, -1, false);
                idxConfig++;
            }
            if (hasCeh)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 35, SIG_MBS_ME_OUTDOORTEMP, 0, false);
                idxConfig++;
            }
            if (isIcLcOrFu)
            {
                mExternal.CreateMEObject(idxConfig, idxConfig, group.idx, g50Index, false, true, true, 36, SIG_MBS_ME_FILTERSIGN, -1, false);
                idxConfig++;
                // Unlike the other calls, the second ID is taken from the list count here and not
                // from idxConfig.
                mExternal.CreateMEObject(idxConfig, mExternal._meObjects.Count, group.idx, g50Index, false, true, false, 37, SIG_MBS_ME_FILTERSIGN_TGR, -1, false);
                idxConfig++;
            }
            // objectsCount, like ObjectsCount after the internal block, ends as the position after
            // the inserted block and not the list size when configID was given; every caller of
            // CreateGroupSignals in this class resets both counts from the list lengths
            // afterwards.
            mExternal.objectsCount = idxConfig;
        }
        /// <summary>
        /// Builds one internal object. unitIdx -1 marks a general signal and selects the general
        /// description and value tables; the enabled state comes from AddressesStorer for the same
        /// signal, unit and controller, and the address from GetAddressFromSignal. The same
        /// idxConfigOffset is used as both of the first two IDs.
        /// </summary>
        void CreateMEMBSObject(int g50Index, int unitIdx, int signalIdx, int idxConfigOffset, int lenBits, int format, int bit, int readWrite, bool isFixed, bool isVirtual, int conversionID = -1, bool conversionInverted = false)
        {
            bool isGeneral = unitIdx == -1;
            bool isActive = AddressesStorer.GetActiveFromUnit(true, signalIdx, unitIdx, -1, g50Index);
            // Each description text ends in a space and another is added here, so the text and the
            // bracketed values are separated by two spaces.
            string description = GetSignalDescription(signalIdx, isGeneral) + " " + GetAllowedValues(signalIdx, isGeneral);
            mInternal.CreateMBSObject(idxConfigOffset, idxConfigOffset, description, isActive, lenBits, format, GetAddressFromSignal(g50Index, unitIdx, signalIdx), bit, readWrite, isFixed, isVirtual, isGeneral, conversionID, conversionInverted);
        }
        /// <summary>
        /// Returns the description text of a signal. Numbers mean different signals in the general
        /// and group tables: 1 is SIG_MBS_ME_ALL_W_RESET when general and SIG_MBS_ME_OPMODE_IC
        /// otherwise. Unknown numbers give an empty string.
        /// </summary>
        string GetSignalDescription(int signalSpecIndex, bool isGeneralSignal = false)
        {
            if (isGeneralSignal)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_ME_ALL_COMERR: return "Centralized controller communication error ";
                    case SIG_MBS_ME_ALL_W_RESET: return "Reset errors for all the groups ";
                    case SIG_MBS_ME_ALL_W_ON: return "On (all the groups) ";
                    case SIG_MBS_ME_ALL_W_OFF: return "Off (all the groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_IC_AUTO: return "Operation Mode Auto (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_IC_HEAT: return "Operation Mode Heat (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_IC_DRY: return "Operation Mode Dry (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_IC_FAN: return "Operation Mode Fan (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_IC_COOL: return "Operation Mode Cool (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_IC_SETBACK: return "Operation Mode Setback (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO: return "Operation Mode LC_Auto (all the LOSSNAY groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_LC_HEATREC: return "Operation Mode Heat Recovery (all the LOSSNAY groups) ";
                    case SIG_MBS_ME_ALL_W_MODE_LC_BYPASS: return "Operation Mode Bypass (all the LOSSNAY groups) ";
                    // All fan speed commands share one description per group type, as do the vane
                    // commands; the specific choice appears only in the text from
                    // GetAllowedValues.
                    case SIG_MBS_ME_ALL_W_FS_IC_AUTO:
                    case SIG_MBS_ME_ALL_W_FS_IC_LOW:
                    case SIG_MBS_ME_ALL_W_FS_IC_MID1:
                    case SIG_MBS_ME_ALL_W_FS_IC_MID2:
                    case SIG_MBS_ME_ALL_W_FS_IC_HIGH:
                        return "Fan Speed (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_FS_LC_LOW:
                    case SIG_MBS_ME_ALL_W_FS_LC_HIGH:
                        return "Fan Speed (all the LOSSNAY groups) ";
                    case SIG_MBS_ME_ALL_W_VANES_AUTO:
                    case SIG_MBS_ME_ALL_W_VANES_HORIZ:
                    case SIG_MBS_ME_ALL_W_VANES_POS2:
                    case SIG_MBS_ME_ALL_W_VANES_POS3:
                    case SIG_MBS_ME_ALL_W_VANES_POS4:
                    case SIG_MBS_ME_ALL_W_VANES_VERT:
                    case SIG_MBS_ME_ALL_W_VANES_SWING:
                        return "Vane position (all the IC groups) ";
                    case SIG_MBS_ME_ALL_W_SETPOINT: return "Individual Temperature Setpoint(ºC)(all the groups) ";
                    default: return "";
                }
            }
            switch (signalSpecIndex)
            {
                case SIG_MBS_ME_ONOFF: return "On/Off ";
                case SIG_MBS_ME_OPMODE_IC: return "Operation Mode IC ";
                case SIG_MBS_ME_OPMODE_LOSS: return "Operation Mode LOSSNAY ";
                case SIG_MBS_ME_OPMODE_ATW: return "Operation Mode ATW & HWHP ";
                case SIG_MBS_ME_FANSPEED_IC: return "Fan Speed IC ";
                case SIG_MBS_ME_FANSPEED_LOSS: return "Fan Speed LOSSNAY ";
                case SIG_MBS_ME_VANEPOS: return "Vane position ";
                case SIG_MBS_ME_SETPOINT_FU:
                case SIG_MBS_ME_SETPOINT_OTHER:
                    return "Temperature Setpoint (ºC) ";
                case SIG_MBS_ME_AMBTEMP: return "Ambient Temperature (ºC/x10ºC) ";
                case SIG_MBS_ME_OPSTATUS_LOSS: return "Operational Status for Lossnay or OA ";
                case SIG_MBS_ME_OPTIME_X100: return "Group operation time (x100 hours) ";
                case SIG_MBS_ME_OPTIME_100: return "Group operation time (%100 hours) ";
                case SIG_MBS_ME_ERRORSTATUS: return "Group error status ";
                case SIG_MBS_ME_ERRORCODE: return "Group error code ";
                case SIG_MBS_ME_ERRORRESET: return "Group error reset ";
                case SIG_MBS_ME_MODEL: return "Group model ";
                case SIG_MBS_ME_DRIVEITEM: return "Allow ON/OFF control from the local panel ";
                case SIG_MBS_ME_MODEITEM: return "Allow operation mode control from the local panel ";
                case SIG_MBS_ME_SETTEMPITEM: return "Allow set point control from the local panel ";
                case SIG_MBS_ME_FILTERITEM: return "Allow filter reset control from the local panel ";
                case SIG_MBS_ME_AIRDIRITEM: return "Allow air direction control from the local panel ";
                case SIG_MBS_ME_FANSPEEDITEM: return "Allow fan speed control from the local panel ";
                case SIG_MBS_ME_TIMERITEM: return "Allow timer control from the local panel ";
                case SIG_MBS_ME_SETBACKCTRL: return "Setback control ";
                case SIG_MBS_ME_COOLMIN: return "Minimum cool setpoint restriction ";
                case SIG_MBS_ME_COOLMAX: return "Maximum cool setpoint restriction ";
                case SIG_MBS_ME_HEATMIN: return "Minimum heat setpoint restriction ";
                case SIG_MBS_ME_HEATMAX: return "Maximum heat setpoint restriction ";
                case SIG_MBS_ME_AUTOMIN: return "Minimum auto setpoint restriction ";
                case SIG_MBS_ME_AUTOMAX: return "Maximum auto setpoint restriction ";
                case SIG_MBS_ME_SETTEMP1: return "Cool/dry/auto(upper) dual temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP1_ATW: return "Heating ATW & HWHP temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP2: return "Heat/auto(lower) dual temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP2_ATW: return "Heating ECO ATW temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP3: return "Auto single temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP3_ATW: return "Hot water ATW & HWHP temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP4: return "Setback upper temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP4_ATW: return "Anti-Freeze ATW temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP5: return "Setback lower temperature setpoint (ºC) ";
                case SIG_MBS_ME_SETTEMP5_ATW: return "Cooling ATW temperature setpoint (ºC) ";
                case SIG_MBS_ME_ROOMHUMIDTY: return "Room Humidity ";
                case SIG_MBS_ME_BRIGHTNESS: return "Brightness status ";
                case SIG_MBS_ME_OCCUPANCY: return "Occupancy ";
                case SIG_MBS_ME_OUTDOORTEMP: return "Outdoor temperature ";
                case SIG_MBS_ME_FILTERSIGN: return "Filter status ";
                case SIG_MBS_ME_FILTERSIGN_TGR: return "Dirty filter indication reset ";
                default: return "";
            }
        }
        /// <summary>
        /// Returns the bracketed allowed-value text, with the same general and group split as
        /// GetSignalDescription; CreateMEMBSObject appends it to the description and
        /// GetInternalDiagnosticTooltip returns it. Unknown numbers give an empty string.
        /// </summary>
        string GetAllowedValues(int signalSpecIndex, bool isGeneral = false)
        {
            if (isGeneral)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_ME_ALL_COMERR: return "[0-Ok, 1-Communication error]";
                    case SIG_MBS_ME_ALL_W_RESET: return "[1-Reset the errors]";
                    case SIG_MBS_ME_ALL_W_ON: return "[1-Set the groups On]";
                    case SIG_MBS_ME_ALL_W_OFF: return "[1-Set the groups Off]";
                    case SIG_MBS_ME_ALL_W_MODE_IC_AUTO: return "[1-Set Auto Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_IC_HEAT: return "[1-Set Heat Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_IC_DRY: return "[1-Set Dry Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_IC_FAN: return "[1-Set Fan Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_IC_COOL: return "[1-Set Cool Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_IC_SETBACK: return "[1-Set Setback Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_LC_LCAUTO: return "[1-Set LC_Auto Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_LC_HEATREC: return "[1-Set Heat Recovery Mode]";
                    case SIG_MBS_ME_ALL_W_MODE_LC_BYPASS: return "[1-Set Bypass Mode]";
                    case SIG_MBS_ME_ALL_W_FS_IC_AUTO: return "[1-Set Fan Speed Auto]";
                    case SIG_MBS_ME_ALL_W_FS_IC_LOW: return "[1-Set Fan Speed Low]";
                    case SIG_MBS_ME_ALL_W_FS_IC_MID1: return "[1-Set Fan Speed Mid-1]";
                    case SIG_MBS_ME_ALL_W_FS_IC_MID2: return "[1-Set Fan Speed Mid-2]";
                    case SIG_MBS_ME_ALL_W_FS_IC_HIGH: return "[1-Set Fan Speed High]";
                    case SIG_MBS_ME_ALL_W_FS_LC_LOW: return "[1-Set Fan Speed Low]";
                    case SIG_MBS_ME_ALL_W_FS_LC_HIGH: return "[1-Set Fan Speed High]";
                    case SIG_MBS_ME_ALL_W_VANES_AUTO: return "[1-Set Vanes Auto]";
                    case SIG_MBS_ME_ALL_W_VANES_HORIZ: return "[1-Set Vanes Horizontal]";
                    case SIG_MBS_ME_ALL_W_VANES_POS2: return "[1-Set Vanes Position-2]";
                    case SIG_MBS_ME_ALL_W_VANES_POS3: return "[1-Set Vanes Position-3]";
                    case SIG_MBS_ME_ALL_W_VANES_POS4: return "[1-Set Vanes Position-4]";
                    case SIG_MBS_ME_ALL_W_VANES_VERT: return "[1-Set Vanes Vertical]";
                    case SIG_MBS_ME_ALL_W_VANES_SWING: return "[1-Set Vanes Swing]";
                    case SIG_MBS_ME_ALL_W_SETPOINT: return "[5..90 ºC]";
                    default: return "";
                }
            }
            switch (signalSpecIndex)
            {
                case SIG_MBS_ME_ONOFF: return "[0-Off, 1-On]";
                case SIG_MBS_ME_OPMODE_IC: return "[0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Auto Heat, 6-Auto Cool, 7-Setback, 8-Setbackheat, 9-Setbackcool]";
                case SIG_MBS_ME_OPMODE_LOSS: return "[0-LC_Auto, 1-Heat Recovery, 2-Bypass]";
                case SIG_MBS_ME_OPMODE_ATW: return "[0-Hot_Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling]";
                case SIG_MBS_ME_FANSPEED_IC: return "[0-Auto, 1-Low, 2-Mid2, 3-Mid1, 4-High]";
                case SIG_MBS_ME_FANSPEED_LOSS: return "[1-Mid2, 2-High]";
                case SIG_MBS_ME_VANEPOS: return "[0-Auto, 1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical, 6-Swing]";
                case SIG_MBS_ME_SETPOINT_FU: return "[Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC]";
                case SIG_MBS_ME_SETPOINT_OTHER: return "[5..90 ºC]";
                case SIG_MBS_ME_AMBTEMP: return "[0.0..99.9]";
                case SIG_MBS_ME_OPSTATUS_LOSS: return "[0-Off, 1-Low, 2-High]";
                case SIG_MBS_ME_OPTIME_X100: return "[0..9999]";
                case SIG_MBS_ME_OPTIME_100: return "[0..99]";
                case SIG_MBS_ME_ERRORSTATUS: return "[0-No error; 1-Group error]";
                case SIG_MBS_ME_ERRORCODE: return "[Number of the error code (XXXX)]";
                case SIG_MBS_ME_ERRORRESET: return "[1-Reset the error]";
                case SIG_MBS_ME_MODEL: return "[Model of units connected to group ]";
                case SIG_MBS_ME_DRIVEITEM:
                case SIG_MBS_ME_MODEITEM:
                case SIG_MBS_ME_SETTEMPITEM:
                case SIG_MBS_ME_FILTERITEM:
                case SIG_MBS_ME_AIRDIRITEM:
                case SIG_MBS_ME_FANSPEEDITEM:
                case SIG_MBS_ME_TIMERITEM:
                    return "[0-Allow, 1-Not allow]";
                case SIG_MBS_ME_SETBACKCTRL: return "[0-Disable, 1-Enable]";
                case SIG_MBS_ME_COOLMIN:
                case SIG_MBS_ME_COOLMAX:
                case SIG_MBS_ME_HEATMIN:
                case SIG_MBS_ME_HEATMAX:
                case SIG_MBS_ME_AUTOMIN:
                case SIG_MBS_ME_AUTOMAX:
                    return "[4.5..35ºC]";
                case SIG_MBS_ME_SETTEMP1:
                case SIG_MBS_ME_SETTEMP1_ATW:
                case SIG_MBS_ME_SETTEMP2:
                case SIG_MBS_ME_SETTEMP2_ATW:
                case SIG_MBS_ME_SETTEMP3:
                case SIG_MBS_ME_SETTEMP3_ATW:
                case SIG_MBS_ME_SETTEMP4:
                case SIG_MBS_ME_SETTEMP4_ATW:
                case SIG_MBS_ME_SETTEMP5:
                case SIG_MBS_ME_SETTEMP5_ATW:
                    return "[4.5..90ºC]";
                case SIG_MBS_ME_ROOMHUMIDTY: return "[0..100%]";
                case SIG_MBS_ME_BRIGHTNESS: return "[0: Dark, 1: Bright]";
                case SIG_MBS_ME_OCCUPANCY: return "[0: Absence, 1:Occupancy]";
                case SIG_MBS_ME_OUTDOORTEMP: return "[0.0..99.9]";
                case SIG_MBS_ME_FILTERSIGN: return "[0-Ok, 1-Dirty]";
                case SIG_MBS_ME_FILTERSIGN_TGR: return "[1: Reset the filter]";
                default: return "";
            }
        }
        /// <summary>
        /// Gives the register address of a signal. General rows use one block of 30 per controller;
        /// group rows use the block formula at the end. Further offset examples: SETTEMP1 and
        /// SETTEMP1_ATW both give 27; integer division pairs SETTEMP2 with SETTEMP2_ATW at 28, up
        /// to SETTEMP5 and SETTEMP5_ATW at 31; the last six signals map from 41 to 32 up to
        /// FILTERSIGN_TGR at 37.
        /// </summary>
        int GetAddressFromSignal(int g50Idx, int groupIdx, int signalSpecIndex)
        {
            // In custom mode a stored user address overrides the computed one. In fixed mode the
            // stored address is ignored.
            if (mInternal.AddressMode == MBSAddressMode.CUSTOM && AddressesStorer.Contains(signalSpecIndex, groupIdx, -1, g50Idx, true))
            {
                // The stored address is text, so Convert.ToInt32 parses it and throws
                // FormatException if it is not an integer. The lookup uses requiresCustom true,
                // matching the second entry that StoreUserAddress adds in custom mode.
                return Convert.ToInt32(AddressesStorer.GetAddress(signalSpecIndex, groupIdx, -1, g50Idx, true));
            }
            // Example: controller 2, general signal 27 gives 2 * 30 + 27 = 87.
            if (groupIdx == -1)
            {
                //General signals of the controller
                return g50Idx * 30 + signalSpecIndex;
            }
            // Several signal indexes share one offset, because the alternatives for different
            // group types use the same register. All OPMODE variants map to 1, both FANSPEED
            // variants to 2 and both SETPOINT variants to 4.
            int registerOffset;
            // An unknown signal index yields offset -1, which points into the previous group's
            // block.
            if (signalSpecIndex < SIG_MBS_ME_ONOFF || signalSpecIndex > SIG_MBS_ME_FILTERSIGN_TGR)
                registerOffset = -1;
            else if (signalSpecIndex == SIG_MBS_ME_ONOFF)
                registerOffset = 0;
            else if (signalSpecIndex <= SIG_MBS_ME_OPMODE_ATW)
                registerOffset = 1;
            else if (signalSpecIndex <= SIG_MBS_ME_FANSPEED_LOSS)
                registerOffset = 2;
            else if (signalSpecIndex == SIG_MBS_ME_VANEPOS)
                registerOffset = 3;
            else if (signalSpecIndex <= SIG_MBS_ME_SETPOINT_OTHER)
                registerOffset = 4;
            else if (signalSpecIndex <= SIG_MBS_ME_SETTEMP1)
                registerOffset = signalSpecIndex - 4;
            else if (signalSpecIndex == SIG_MBS_ME_SETTEMP1_ATW)
                registerOffset = 27;
            else if (signalSpecIndex <= SIG_MBS_ME_SETTEMP5_ATW)
                registerOffset = 28 + (signalSpecIndex - SIG_MBS_ME_SETTEMP2) / 2;
            else
                registerOffset = signalSpecIndex - 9;
            // Group signal register = (controller * 50 + group + 1) * 100 + offset, so each group
            // gets a block of 100 registers and each controller 50 groups. Example: controller 1,
            // group 2, SIG_MBS_ME_AMBTEMP (offset 5) gives (50 + 3) * 100 + 5 = 5305.
            return (g50Idx * 50 + (groupIdx + 1)) * 100 + registerOffset;
        }
        /// <summary>
        /// Collects visible column indexes from both sides into one list, the external ones shifted
        /// by mInternal.columnsCount to match the combined grid row.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleColumns = new List<int>();
            mInternal.GetVisibleColumns(visibleColumns, 0);
            int columnsOffset = mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleColumns, columnsOffset);
            return visibleColumns;
        }
        /// <summary>
        /// Specific Columns
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> generalColumns = new List<DataGridViewColumn>();
            // ConversionsEnabled returns false in this class, so the list comes back empty.
            if (ConversionsEnabled())
            {
                generalColumns.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return generalColumns;
        }
        /// <summary>
        /// The control has to be a frmInternalMBS; mInternal fills its options from its own
        /// settings.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            frmInternalMBS formInternal = (frmInternalMBS)_formInternal;
            mInternal.LoadFormOptions(formInternal);
        }
        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalMe formInternal = (frmExternalMe)_formExternal;
            // _mComm is null here unless InitializeExternalComms has already run.
            mExternal.LoadFormOptions(formInternal, _mComm);
        }
        /// <summary>
        /// Stores the communication object before passing it to the form, then hands the form the
        /// current maxControllers and maxGroups; these come from the last license call, so
        /// licensing has to be applied before this for the form to see it.
        /// </summary>
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control frmExternal)
        {
            frmExternalMe frmExternalME = (frmExternalMe)frmExternal;
            _mComm = commObject;
            frmExternalME.InitializeComms(_mComm);
            frmExternalME.InitializeLicense(mExternal.maxControllers, mExternal.maxGroups);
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
        /// Hides cb_autoBacName and b_autoEnumBacInstance on the signals tab and subscribes
        /// AutoEnumRegister to its auto-enumeration event. Each call adds the subscription again.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.cb_autoBacName.Visible = false;
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.AutoEnumRegister += AutoEnumRegister;
            return dgv;
        }
        /// <summary>
        /// Numbers the addresses of the selected cells from enumStructure.StartIndex in steps of
        /// enumStructure.Increment through mInternal. If mInternal reports failure nothing is
        /// stored or saved; otherwise each selected cell's row, identified by its one-based column
        /// 0, has its address recorded by StoreUserAddress, so the new addresses are kept in
        /// AddressesStorer.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct enumStructure = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection _cells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumRegisters(enumStructure.StartIndex, enumStructure.Increment, _cells, 0))
                return;
            foreach (DataGridViewCell cell in _cells)
            {
                StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            }
            UpdateNeedSave(sender, e);
        }
        /// <summary>
        /// Columns of the internal part ask mInternal and columns of the external part ask
        /// mExternal with the index shifted back; any column beyond both, such as appended
        /// conversion columns, allows multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowMultichange = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowMultichange = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if(columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                allowMultichange = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allowMultichange;
        }
        /// <summary>
        /// Every object is reported as enabled here, whatever its own flag.
        /// </summary>
        public override bool IsEnabledObject(int objectId)
        {
            return true;
        }
        /// <summary>
        /// Only mInternal.CheckThisValue is consulted, with the indexes as given.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (! mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports fixed rows: the row set is produced by the controller and group handlers, not
        /// typed in.
        /// </summary>
        public override bool IsFixedRows()
        {
            return true;
        }
        public override bool AllowCheckProject()
        {
            return true;
        }
        public override bool ImportAvailable()
        {
            return false;
        }
        /// <summary>
        /// Returning false here keeps the conversion columns and cells out of
        /// PopulateSignalsGridView and GetSpecificColumnHeaders.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }
        public override Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }
        /// <summary>
        /// The allowed values depend on the group's type, looked up through the controller and
        /// group indexes stored on the external object; objIndex has to be a valid position in
        /// _meObjects.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            MeObject IndexInfo = new MeObject(mExternal._meObjects[objIndex]);
            MEGroupType groupType;
            if (IndexInfo.groupID != -1)
            {
                // General signals have no group, so IC is used for their tooltip.
                groupType = mExternal._g50List[IndexInfo.g50ID].groups[IndexInfo.groupID].type;
            }
            else
            {
                groupType = MEGroupType.IC;
            }
            return JalvirixMe.GetSignalAllowedValues(IndexInfo.signalIndex, groupType);
        }
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            // The internal tooltip is taken from the external object's signal indexes, since both
            // lists share positions.
            MeObject IndexInfo = new MeObject(mExternal._meObjects[objIndex]);
            return GetAllowedValues(IndexInfo.signalSpecIndex, IndexInfo.groupID == -1);
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            // A project with no version, or one saved by an older build, gets its signals
            // recreated.
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Rebuilds every signal from the controller settings and then reapplies only the enabled
        /// flags from the old rows.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // Conversions are reset to the built-in set first, then the old rows are copied with
            // ToList before both lists are cleared, so the copies survive the Clear.
            InitializeConversions();
            List<MbsObject> _userMBSObjects = mInternal.MbsObjects.ToList();
            List<MeObject> _userMEObjects = mExternal._meObjects.ToList();
            mInternal.MbsObjects.Clear();
            mExternal._meObjects.Clear();
            // The lists are empty at this point, so InitializeControllers deletes nothing and
            // rebuilds every controller with an enabled group from _g50List.
            InitializeControllers();
            RestoreUserConfig(_userMBSObjects, _userMEObjects);
        }
        /// <summary>
        /// _userMBSObjects and _userMEObjects have to be the same length, since one index reads
        /// both. A match found in the external list is applied to the internal list at the same
        /// index, which relies on the rebuilt lists being aligned. Only isEnabled is carried over;
        /// addresses and all other fields come from the rebuild.
        /// </summary>
        private void RestoreUserConfig(List<MbsObject> _userMBSObjects, List<MeObject> _userMEObjects)
        {
            // Old rows are matched to new ones by controller, group and both signal indexes,
            // because configIDs change on rebuild. Old rows with no match are dropped.
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                //find corresponding Object in mEObject list by signalSpecIndex && groupID && control ID
                int foundIndex = mExternal._meObjects.FindIndex(x => x.groupID == _userMEObjects[i].groupID &&
                                                                                        x.signalIndex == _userMEObjects[i].signalIndex &&
                                                                                        x.signalSpecIndex == _userMEObjects[i].signalSpecIndex &&
                                                                                        x.g50ID == _userMEObjects[i].g50ID);
                if (foundIndex != -1)
                {
                    MbsObject newMBSObject = new MbsObject(mInternal.MbsObjects[foundIndex]);
                    newMBSObject.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal.MbsObjects[foundIndex] = newMBSObject;
                }
            }
        }
        /// <summary>
        /// Rebuilds rows for every controller with at least one enabled group, in controller order:
        /// its old rows are deleted, then its general rows and each enabled group's rows are
        /// created. Controllers with no enabled group keep whatever rows they have, which after
        /// RecreateSignals has cleared the lists is none.
        /// </summary>
        void InitializeControllers()
        {
            for (int i = 0; i < mExternal._g50List.Count; i++)
            {
                bool enabled = false;
                foreach (var g in mExternal._g50List[i].groups)
                {
                    if (g.enabled)
                    {
                        enabled = true;
                    }
                }                
                if (enabled)
                {
                    foreach (MeObject obj in mExternal._meObjects.Where(x => x.g50ID == i).ToList().OrderByDescending(x => x.configID).ToList())
                    {
                        DeleteObject(obj.configID);
                    }
                    int selectedController = i;
                    int configIDOffSet;
                    if (i == 0)
                    {
                        configIDOffSet = 0;
                    }
                    else
                    {
                        configIDOffSet = mExternal._meObjects.Count;
                    }
                    CreateControllerSignals(mExternal._g50List[i], configIDOffSet);
                    for (int j = 0; j < mExternal._g50List[selectedController].groups.Count; j++)
                    {
                        if (mExternal._g50List[selectedController].groups[j].enabled)
                        {
                            CreateGroupSignals(mExternal._g50List[selectedController], selectedController, j + 1);
                        }
                    }
                    mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                    mExternal.objectsCount = mExternal._meObjects.Count;
                }
            }
        }
        /// <summary>
        /// Replaces the operations, filters and remappings with a built-in set: twelve operations
        /// with IDs 0 to 11 and ten remappings with IDs 0 to 9, while mFilters is left empty. The
        /// LUT_REMAP operations carry 0 to 9 in their third argument, the same range as the
        /// remapping IDs.
        /// </summary>
        void InitializeConversions()
        {
            // With mFilters emptied, UpdateConversionIndexes would drop every filter reference
            // with a non-negative index still held by an object.
            mOperations.Clear();
            mFilters.Clear();
            //offset 
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 1, 1, 0, 0));
            //Offset - Substract no->reserve
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, -2, 1, 0, 0));
            //OneBitOperations
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 2, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 3, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 4, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.LUT_REMAP, 5, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(8, ConversionType.LUT_REMAP, 6, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(9, ConversionType.LUT_REMAP, 7, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(10, ConversionType.LUT_REMAP, 8, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(11, ConversionType.LUT_REMAP, 9, 0, 0, 0));


            //Remappings
            mRemappings.Clear();
            // Remapping n maps input 1 to output n. For example, remapping 3 turns 1 into 3.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 1, 0, 0, new float[] { 1 }, new float[1]));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 6 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 1, 0, 0, new float[] { 1 }, new float[] { 7 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0, 0, new float[] { 1 }, new float[] { 8 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0, 0, new float[] { 1 }, new float[] { 9 }));

        }
        /// <summary>
        /// Decides whether a border belongs between objIndex and lastIndex: it does when they
        /// differ in controller or group. Example: the last general row (groupID -1) followed by
        /// the first row of group 0 gives true. An index out of range is caught, logged and gives
        /// false.
        /// </summary>
        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            try
            {
                // objIndex equal to the count means past the last row, so no border is drawn.
                if (objIndex == mExternal._meObjects.Count)
                {
                    return false;
                }
                if (mExternal._meObjects[objIndex].g50ID != mExternal._meObjects[lastIndex].g50ID ||
                    mExternal._meObjects[objIndex].groupID != mExternal._meObjects[lastIndex].groupID)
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
        /// <summary>
        /// Row checks are forwarded unchanged to the side that owns the row, internal here and
        /// external below.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        /// <summary>
        /// Validates one cell by the column ranges used throughout: internal columns first, then
        /// external columns shifted back to their own index; columns past both are accepted. The
        /// last argument is null in both calls.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation validation;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out validation, null);
            }
            if (colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out validation, null);
            }
            return true;
        }
        /// <summary>
        /// With HideDisabledRows set, a row is shown only while its external device is enabled.
        /// objCfgId indexes _meObjects directly, so it has to equal the object's position.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._meObjects[objCfgId]);
                return;
            }
            row.Visible = true;
        }
    }
}
