/*
 * Configures a project that links Modbus registers to objects on an air-conditioning line, using
 * two parallel lists held by mInternal and mExternal. The unit, line and occupancy editors raise
 * events here that delete and recreate blocks of signals by configID. Each insert opens a gap with
 * IncrementIdxConfig, fills it and re-sorts both lists, so that list position, configID and
 * pairing stay equal. Modbus addresses come from a fixed register layout unless CUSTOM address
 * mode finds a user entry in AddressesStorer. Before the gateway file is built, PreXBLActions
 * keeps only the enabled pairs, sorts them by register, builds the conversion table and rewrites
 * each Modbus externalID to the protocol ID of its partner. The licence methods set line, unit and
 * object limits, and CheckProject enforces them.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using QuameTix.Common;
using QuameTix.Protocols;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.PA;
using QuameTix.Protocols.PA.Models;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type that pairs the Modbus slave side (mInternal) with the air-conditioning line
    /// side (mExternal). Row i of the grid is MbsObjects[i] together with _paObjects[i], so every
    /// insert, delete and reorder must touch both lists the same way or the pairs drift apart.
    /// </summary>
    public class JalvirixProjectMBSPA : JalvirixProject
    {
        //A
        private const int SIG_MBS_PA_ALL_OCC_COOLSETP = 0;
        private const int SIG_MBS_PA_ALL_OCC_HEATSETP = 1;
        private const int SIG_MBS_PA_ALL_UNOCC_COOLSETP = 2;
        private const int SIG_MBS_PA_ALL_UNOCC_HEATSETP = 3;
        private const int SIG_MBS_PA_ALL_OCC_CONTCHECK = 4;
        private const int SIG_MBS_PA_ALL_OCC_DEADBAND = 5;
        private const int SIG_MBS_PA_ALL_ON = 6;
        private const int SIG_MBS_PA_ALL_OFF = 7;
        private const int SIG_MBS_PA_ALL_MODE_AUTO = 8;
        private const int SIG_MBS_PA_ALL_MODE_HEAT= 9;
        private const int SIG_MBS_PA_ALL_MODE_DRY = 10;
        private const int SIG_MBS_PA_ALL_MODE_FAN = 11;
        private const int SIG_MBS_PA_ALL_MODE_COOL = 12;
        private const int SIG_MBS_PA_ALL_FANSPEED_AUTO = 13;
        private const int SIG_MBS_PA_ALL_FANSPEED_LOW = 14;
        private const int SIG_MBS_PA_ALL_FANSPEED_MED = 15;
        private const int SIG_MBS_PA_ALL_FANSPEED_HIGH = 16;
        private const int SIG_MBS_PA_ALL_VANE_STOP = 17;
        private const int SIG_MBS_PA_ALL_VANE_POS1 = 18;
        private const int SIG_MBS_PA_ALL_VANE_POS2 = 19;
        private const int SIG_MBS_PA_ALL_VANE_POS3 = 20;
        private const int SIG_MBS_PA_ALL_VANE_POS4 = 21;
        private const int SIG_MBS_PA_ALL_VANE_POS5 = 22;
        private const int SIG_MBS_PA_ALL_VANE_SWING = 23;
        private const int SIG_MBS_PA_ALL_SETPOINT = 24;

        //OU
        private const int SIG_MBS_PA_OU_COMMERROR_S = 0;
        private const int SIG_MBS_PA_OU_DEMANDLIMIT_S = 1;
        private const int SIG_MBS_PA_OU_HIGHPRESSURE_S = 2;
        private const int SIG_MBS_PA_OU_LOWPRESSURE_S = 3;
        private const int SIG_MBS_PA_OU_COMPRESS1 = 4;
        private const int SIG_MBS_PA_OU_COMPRESS2 = 5;
        private const int SIG_MBS_PA_OU_COMPRESS3 = 6;
        private const int SIG_MBS_PA_OU_KWH = 7;

        //IU
        private const int SIG_MBS_PA_IU_ONOFF = 0;
        private const int SIG_MBS_PA_IU_MODE = 1;
        private const int SIG_MBS_PA_IU_FANSPEED = 2;
        private const int SIG_MBS_PA_IU_VANEPOS = 3;
        private const int SIG_MBS_PA_IU_SETPOINT = 4;
        private const int SIG_MBS_PA_IU_AMBTEMP_S = 5;
        private const int SIG_MBS_PA_IU_REMOTECONTROL = 6;
        private const int SIG_MBS_PA_IU_DISCH_SETP_COOL = 7;
        private const int SIG_MBS_PA_IU_DISCH_SETP_HEAT = 8;
        private const int SIG_MBS_PA_IU_DISCH_CURRTEMP_S = 9;
        private const int SIG_MBS_PA_IU_HEAT_EXCHANGTEMP_S = 10;
        private const int SIG_MBS_PA_IU_HEAT_SETP_UPLIMIT_S = 11;
        private const int SIG_MBS_PA_IU_HEAT_SETP_LOWLIMIT_S = 12;
        private const int SIG_MBS_PA_IU_COOL_SETP_UPLIMIT_S = 13;
        private const int SIG_MBS_PA_IU_COOL_SETP_LOWLIMIT_S = 14;
        private const int SIG_MBS_PA_IU_DRY_SETP_UPLIMIT_S = 15;
        private const int SIG_MBS_PA_IU_DRY_SETP_LOWLIMIT_S = 16;
        private const int SIG_MBS_PA_IU_AUTO_SETP_UPLIMIT_S = 17;
        private const int SIG_MBS_PA_IU_AUTO_SETP_LOWLIMIT_S = 18;
        private const int SIG_MBS_PA_IU_UNIT_ERRORCODE_S = 19;
        private const int SIG_MBS_PA_IU_FILTERALARM_S = 20;
        private const int SIG_MBS_PA_IU_FILTERRESET = 21;
        private const int SIG_MBS_PA_IU_COMMERROR_S = 22;
        private const int SIG_MBS_PA_IU_ALLOW_ONOFF = 23;
        private const int SIG_MBS_PA_IU_ALLOW_MODE = 24;
        private const int SIG_MBS_PA_IU_ALLOW_SETPOINT = 25;
        private const int SIG_MBS_PA_IU_UNITTYPE_S = 26;
        private const int SIG_MBS_PA_IU_OCCUPANCY = 27;
        private const int SIG_MBS_PA_IU_CONSUMP_YESTERDAY_S = 28;
        private const int SIG_MBS_PA_IU_CONSUMP_TODAY_S = 29;
        private const int SIG_MBS_PA_IU_CONSUMP_TOTAL_S = 30;

        /// <summary>
        /// Owns the Modbus objects and the first columnsCount grid columns. Every external column
        /// in this class is found by adding that count to the external half's own column index.
        /// </summary>
        public InternalMbs mInternal;
        /// <summary>
        /// Holds the line list (_linesList, with each line's units and their outdoor-unit numbers),
        /// the paired line objects and the licence limits maxLines, maxUnits and maxObjects that
        /// the licence methods write.
        /// </summary>
        public ExternalPA mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";

        #region Variables
        private int licenseType;
        public const int GLOBAL_SIGNALS_COUNT = 21;

        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;
        #endregion

        /// <summary>
        /// Reports the compatibility identifier for this project kind. The value is fixed and does
        /// not depend on licence or content.
        /// </summary>
        public override CompId CompatibilityID
        {
            get { return CompId.PA_AC_MBS; }
        }
        /// <summary>
        /// Set by InitializeExternalComms and handed to the external form by
        /// LoadExternalConfigOptions. It stays null until InitializeExternalComms has run, so the
        /// order of those two calls decides what the form receives.
        /// </summary>
        private SelroTor.V6CommObject _mComm;

        #region Constructors
        /// <summary>
        /// Builds both protocol halves and wires three Modbus-side events to handlers that re-raise
        /// them as this project's own events. AddressesStorer starts empty, so no custom address
        /// exists yet and CUSTOM mode falls through to the fixed layout until the user enters
        /// addresses.
        /// </summary>
        public JalvirixProjectMBSPA(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {

            this.AddressesStorer = new StoredHvacAddresses();

            this.mInternal = new InternalMbs(false, initializeForm);
            // Those handlers invoke the project's events with no null check, so the grid must
            // subscribe to the project's events before the Modbus half raises any of these.
            this.mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            this.mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            this.mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            this.mExternal = new ExternalPA(initializeForm);

            this.OemCodes.Add(0);
        }
        #endregion

        #region abstract functions implemented
        /// <summary>
        /// These are raised directly from the handlers and editor callbacks below, each without a
        /// null check, so a subscriber is required before any editor or grid action reaches this
        /// class.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Each half reads and writes its own XML section, and this class only passes the node
        /// through. Both lists must come back the same length and in pairs, because every grid and
        /// edit method indexes them together.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            this.mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            this.mExternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Each half builds its own section of the gateway file. PreXBLActions runs first, so the
        /// enabled lists and their externalIDs are already in place when these nodes are made.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError) 
        {
            return this.mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return this.mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Replaces generic MBS/PA objects with specific MBS/PA objects to prepare for XBL creation.
        /// Example: generic 26 with specific 26 (unit 1).
        /// </summary>
        /// <param name="messageError"></param>
        /// <returns></returns>
        public override bool PreXBLActions(out string messageError)
        {
            // Starts empty so that a successful run reports no message. Only the catch block fills
            // it.
            messageError = "";

            try
            {
                #region DOUBLE FILTERING
                // Fresh lists on each call, so a second build does not carry over enabled objects
                // from a previous one.
                this.mInternal.EnabledMbsObjects = new List<MbsObject>();
                this.mExternal._enabledPAObjects = new List<PAObject>();
                // first filter: disabled objects
                for (int i = 0; i < this.mInternal.MbsObjects.Count; i++)
                {
                    // A pair is kept only when the Modbus object is enabled and the line device
                    // counts as enabled. Both lists receive the pair at the same time, so their
                    // positions still match before sorting. Reading _paObjects[i] requires that
                    // list to be at least as long as MbsObjects.
                    if (this.mInternal.MbsObjects[i].isEnabled && this.mExternal.IsEnabledDevice(this.mExternal._paObjects[i]))
                    {
                        // The object passes through the MbsObject constructor before externalID is
                        // changed, and only the result goes into EnabledMbsObjects.
                        MbsObject mbsObj = new MbsObject(this.mInternal.MbsObjects[i]);
                        // The temporary externalID records the position in _enabledPAObjects, so
                        // the objects can be matched up again after sorting.
                        mbsObj.externalID = (short)this.mInternal.EnabledMbsObjects.Count;
                        this.mInternal.EnabledMbsObjects.Add(mbsObj);
                        this.mExternal._enabledPAObjects.Add(this.mExternal._paObjects[i]);
                    }
                }
                // Sort Objects by Bit
                this.mInternal.EnabledMbsObjects = this.mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                // Sort Objects by Address
                this.mInternal.EnabledMbsObjects = this.mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();

                // Once sorted, each PA object is pointed back at the row its Modbus partner moved
                // to, so each side can find the other by index.
                for (int i = 0; i < this.mInternal.EnabledMbsObjects.Count; i++)
                {
                    // idx is the partner's position in _enabledPAObjects, as recorded by the
                    // filtering loop before sorting moved the Modbus object.
                    int idx = this.mInternal.EnabledMbsObjects[i].externalID;
                    if (idx != -1)
                    {
                        PAObject auxPA = this.mExternal._enabledPAObjects[idx];
                        // After this loop the cross-links point in both directions. Each line
                        // object's externalID is its Modbus partner's sorted row, and each Modbus
                        // object's externalID is still the line object's filter position.
                        // CreateConversionsTable reads both.
                        auxPA.externalID = (short)i;
                        // PAObject is read, changed and written back, which the code does wherever
                        // a PAObject is edited. If it is a value type, changing the copy alone
                        // would have no effect.
                        this.mExternal._enabledPAObjects[idx] = auxPA;
                    }
                }
                // Create Tables for Conversions
                this.CreateConversionsTable();

                #endregion
                #region Map Units to (indoorUnit, outdoorUnit) Array
                // The units array has to exist before GetRelativeIUIndex / GetRelativeOUIndex read
                // _enabledUnitList and _enabledOUUnits below.
                this.mExternal.MountUnitsArray();
                #endregion

                #region Map Signal Specific Index
                // Second pass: each enabled Modbus object gets the protocol ID of its partner.
                // That ID is computed from the partner's position among the enabled indoor or
                // outdoor units of its line.
                for (int index = 0; index < this.mInternal.EnabledMbsObjects.Count; index++)
                {
                    MbsObject mbsObject = new MbsObject(this.mInternal.EnabledMbsObjects[index]);
                    // At this point externalID still holds the cross-index set above, so it
                    // selects the partner PA object.
                    PAObject paObject = this.mExternal._enabledPAObjects[mbsObject.externalID];
                    // A global object has lineIdx -1, but it also has unitID and ouID at -1, so
                    // neither branch below indexes _linesList with it.
                    int lineIdx = paObject.lineIdx;
                    int iuIdx = -1;
                    int ouIdx = -1;
                    // An indoor unit takes priority; an outdoor index is only worked out for
                    // objects that have no unit. Global objects keep both indices at -1.
                    if (paObject.unitID != -1)
                    {
                        iuIdx = JalvirixPA.GetRelativeIUIndex(paObject, this.mExternal._linesList[lineIdx]._enabledUnitList);
                    }
                    else if (paObject.ouID != -1)
                    {
                        ouIdx = JalvirixPA.GetRelativeOUIndex(paObject, this.mExternal._linesList[lineIdx]._enabledOUUnits);
                    }

                    // Replaces the cross-index with the final protocol ID that the gateway file
                    // uses.
                    mbsObject.externalID = JalvirixPA.ConstructPAExternalID(this.mExternal._enabledPAObjects[mbsObject.externalID], iuIdx, ouIdx, false);
                    // The loop changes a new object, not the list element, so the result is
                    // written back by index.
                    this.mInternal.EnabledMbsObjects[index] = mbsObject;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception in either pass lands here and leaves the enabled lists partly
                // rebuilt. The caller sees only false and a generic resource message, and the
                // exception itself goes to the log.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives every enabled object a conversionID: 255 when it has no filters or operations,
        /// otherwise the ID that CreateConversionList returns while it appends to
        /// activeConversions. Both loops share that one table, so Modbus conversions take the lower
        /// IDs and line-side conversions follow.
        /// </summary>
        private void CreateConversionsTable()
        {
            // A new table on each build, so conversion IDs are handed out from an empty list every
            // time.
            this.activeConversions = new List<Conversion>();
            // Conversions built from this point on are checked against the project's current
            // remapping list.
            this.activeMappings = this.mRemappings;
            #region Internal Conversions
            for (int i = 0; i < this.mInternal.EnabledMbsObjects.Count; i++)
            {
                // 255 means the object has no conversion.
                int conversionID = 255;
                if (this.mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || this.mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                {
                    int externalID = this.mInternal.EnabledMbsObjects[i].externalID;
                    conversionID = JalvirixConversion.CreateConversionList(this.mInternal.EnabledMbsObjects[i].filterIDs, this.mInternal.EnabledMbsObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }

                // The read, change and write-back by index keeps the list element in step with the
                // copy that holds the new ID.
                MbsObject auxMBS = new MbsObject(this.mInternal.EnabledMbsObjects[i]);
                auxMBS.conversionID = (short)conversionID;
                this.mInternal.EnabledMbsObjects[i] = auxMBS;
            }
            #endregion
            #region External Conversions
            for (int i = 0; i < this.mExternal._enabledPAObjects.Count; i++)
            {
                int conversionID = 255;
                int prevIndex = this.mExternal._enabledPAObjects[i].externalID;
                // An external conversion is also built when only the Modbus partner has filters;
                // prevIndex is the row in EnabledMbsObjects that was set during the double
                // filtering.
                if (this.mExternal._enabledPAObjects[i].filterIDs.Count > 0 || this.mExternal._enabledPAObjects[i].operationIDs.Count > 0 || this.mInternal.EnabledMbsObjects[prevIndex].filterIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(this.mExternal._enabledPAObjects[i].filterIDs, this.mExternal._enabledPAObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }

                // The line-side loop reads prevIndex from the same element before replacing it, so
                // the cross-index stays available for this whole iteration.
                PAObject auxPA = this.mExternal._enabledPAObjects[i];
                auxPA.conversionID = (short)conversionID;
                this.mExternal._enabledPAObjects[i] = auxPA;
            }
            #endregion
        }

        /// <summary>
        /// No work is needed after the gateway file is built, so this always reports success with
        /// an empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Gateway data is not read back into this project. Any input, null included, returns true
        /// without changes.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// Throws FormatException if appLicense is not numeric.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int licenseSelected = Convert.ToInt32(appLicense);
            // Licenses are applied only while licenseType is 0. licenseType is never assigned in
            // this class, so it keeps its default of 0.
            if (this.licenseType == 0)
            {
                // Example: "64" sets one line, 64 units and 3000 objects on both halves. "32"
                // falls to the default branch and sets all four limits to -1. A non-numeric string
                // throws before this check is reached.
                switch (licenseSelected)
                {
                    // Keys are the licensed indoor-unit count. Only the 128 license allows a
                    // second line. Any other value sets every limit to -1, which CheckLicense
                    // treats as "no unit limit".
                    case 16:
                        #region Licence License MBS-BB-IU-16-PA
                        mExternal.maxLines = 1;
                        mExternal.maxUnits = 16;
                        mInternal.MaxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        #endregion
                        break;
                    case 64:
                        #region Licence License MBS-BB-IU-64-PA
                        mExternal.maxLines = 1;
                        mExternal.maxUnits = 64;
                        mInternal.MaxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        #endregion
                        break;
                    case 128:
                        #region Licence License MBS-BB-IU-128-PA
                        mExternal.maxLines = 2;
                        mExternal.maxUnits = 128;
                        mInternal.MaxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        #endregion
                        break;
                    default:
                        #region Unknown License
                        mExternal.maxLines = -1;
                        mExternal.maxUnits = -1;
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        #endregion
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same limits table as UpdateProjectLicense but skips the licenseType check;
        /// deviceLicense is not used.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // selectedIndex is compared with unit counts, not list positions, so a caller must
            // pass 16, 64 or 128 to get a limited licence. Any other number, including 0, 1 or 2,
            // sets all four limits to -1.
            switch (selectedIndex)
            {
                case 16:
                    #region Licence License MBS-BB-IU-16-PA
                    mExternal.maxLines = 1;
                    mExternal.maxUnits = 16;
                    mInternal.MaxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    #endregion
                    break;
                case 64:
                    #region Licence License MBS-BB-IU-64-PA
                    mExternal.maxLines = 1;
                    mExternal.maxUnits = 64;
                    mInternal.MaxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    #endregion
                    break;
                case 128:
                    #region Licence License MBS-BB-IU-128-PA
                    mExternal.maxLines = 2;
                    mExternal.maxUnits = 128;
                    mInternal.MaxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    #endregion
                    break;
                default:
                    #region Unknown License
                    mExternal.maxLines = -1;
                    mExternal.maxUnits = -1;
                    mInternal.MaxObjects = -1;
                    mExternal.maxObjects = -1;
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Returns "-" whatever license holds, null included.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            return "-";
        }


        /// <summary>
        /// Counts enabled Modbus objects only. A row whose line device is disabled still counts
        /// here if its Modbus object is enabled, unlike the grid colouring and PreXBLActions, which
        /// also look at the device.
        /// </summary>
        public override int GetActiveSignals()
        {
            int signalsEnabled = 0;

            foreach (MbsObject auxObject in this.mInternal.MbsObjects)
            {
                if (auxObject.isEnabled)
                {
                    signalsEnabled += 1;
                }
            }
            return signalsEnabled;
        }

        /// <summary>
        /// The licence's Modbus object limit. It is -1 after an unknown licence and keeps its
        /// initial value if no licence method has run.
        /// </summary>
        public override int GetMaxSignals()
        {
            return this.mInternal.MaxObjects;
        }

        #endregion

        #region event handlers
        /// <summary>
        /// Re-raises with an empty string as sender, so grid handlers cannot tell from the sender
        /// where the refresh came from.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The Modbus half raises this event with the cell change as its sender. Any other sender
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel cellModification = (CellModificationModel)sender;
            UpdateThisSignalGridView(cellModification, e);
        }

        /// <summary>
        /// Passes sender and arguments through unchanged, so the grid receives whatever the Modbus
        /// half supplied.
        /// </summary>
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }
        #endregion

        /// <summary>
        /// Sets the editable state of one grid row in place and returns the same row object.
        /// Identity columns on both halves are locked, and only the address column depends on the
        /// address mode. indexChanged and rowIndex are not read, so every row gets the same
        /// treatment.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            #region Checking Allowed Cells

            // External cells are reached as columnsCount plus their own index. Example: with 8
            // internal columns, external column 2 is cell 10.
            int columnsCount = this.mInternal.columnsCount;

            // address is read but not used below.
            int address = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            // Block allowed cells - Description
            dataGridViewRow.Cells[this.mInternal.COL_DESCRIPTION].ReadOnly = true;
            // Block allowed cells - LenBits
            dataGridViewRow.Cells[this.mInternal.COL_LENBITS].ReadOnly = true;
            // Block allowed cells - Format
            dataGridViewRow.Cells[this.mInternal.COL_FORMAT].ReadOnly = true;
            // Block allowed cells - Bit
            dataGridViewRow.Cells[this.mInternal.COL_BIT].ReadOnly = true;
            // Block allowed cells - R/W
            dataGridViewRow.Cells[this.mInternal.COL_RW].ReadOnly = true;

            // Addresses can be edited only in CUSTOM mode; FIXED mode computes them.
            if ((MBSAddressMode)this.mInternal.AddressMode == MBSAddressMode.FIXED)
            {
                dataGridViewRow.Cells[this.mInternal.COL_ADDRESS].ReadOnly = true;

            }
            else
            {
                dataGridViewRow.Cells[this.mInternal.COL_ADDRESS].ReadOnly = false;
            }

            // Block allowed cells - Index
            dataGridViewRow.Cells[columnsCount + this.mExternal.COL_INDEX].ReadOnly = true;
            // Block allowed cells - Unit
            dataGridViewRow.Cells[columnsCount + this.mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[columnsCount + this.mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[columnsCount + this.mExternal.COL_OU].ReadOnly = true;
            // Block allowed cells - Line
            dataGridViewRow.Cells[columnsCount + this.mExternal.COL_LINE].ReadOnly = true;

            #endregion
            return dataGridViewRow;
        }

        /// <summary>
        /// Populates the signals gridView
        /// </summary>
        /// <param name="rows">List of all rows to fill</param>
        /// <param name="errorMessage">Error message if fail</param>
        /// <returns>True if successful, False otherwise</returns>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<string[]> auxList = new List<string[]>();
            List<DataGridViewRow> auxRowList = new List<DataGridViewRow>();
            try
            {
                // Rows run from 0 to ObjectsCount - 1, so ObjectsCount must not exceed the length
                // of either list. The editor handlers set it again from MbsObjects.Count after
                // each change for that reason.
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    string[] parameters = new string[mInternal.columnsCount];
                    string[] genParameters = new string[mExternal.columnsCount];

                    DataGridViewRow dataRow = new DataGridViewRow();
                    // The internal half fills its cells first and the external half appends after
                    // them, giving the layout that every columnsCount offset in this class
                    // assumes.
                    mInternal.PopulateRow(ref dataRow, i, false);

                    mExternal.PopulateRow(ref dataRow, i);

                    // ConversionsEnabled returns false in this class, so the two conversion cells
                    // are not added and rows end after the external columns.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref dataRow, i);
                    }

                    Color rowBackColor = GetRowBackColor(i);
                    Color rowForeColor = GetRowForeColor(i);
                    foreach (DataGridViewCell auxCell in dataRow.Cells)
                    {
                        // Color priority is general, then virtual, then enabled (cell 1). Other
                        // rows keep their default back color. The fore color always follows
                        // whether the device is enabled.
                        if (this.mInternal.MbsObjects[i].isGeneral)
                        {
                            // Globals are created as both general and virtual, so they take this
                            // colour. Outdoor-unit rows are virtual only and take the next colour,
                            // and indoor-unit rows are neither.
                            auxCell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (this.mInternal.MbsObjects[i].isVirtual)
                        {
                            auxCell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(dataRow.Cells[1].Value))
                        {
                            auxCell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        auxCell.Style.ForeColor = rowForeColor;
                    }

                    auxRowList.Add(dataRow);
                    // Hidden rows stay in the returned list, so row positions still match object
                    // indices when disabled rows are hidden.
                    ApplyRowVisualization(dataRow, i);

                    // The returned row has already been added, and CheckThisRowSpecific changes
                    // that same row object in place, so the ReadOnly flags still apply.
                    dataRow = CheckThisRowSpecific(dataRow, -1);
                }
            }
            catch (Exception ex)
            {
                // A failure on any row discards every row built so far and returns null, so the
                // caller gets either the full set or nothing.
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }
            rows = auxRowList;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Adds two cells to a row: a text cell with the joined conversion IDs of both halves, and
        /// a text-button cell whose click opens the conversion dialog for that row's pair. The
        /// click handler writes the result into both objects and updates the text cell beside the
        /// button.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cell2 = new DataGridViewTextButtonCell();

            DataGridViewTextBoxCell cellText = new DataGridViewTextBoxCell();
            cellText.Value = "";

            cell2 = new DataGridViewTextButtonCell { ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) =>
            {
                Form auxform;
                Control auxControl = (Control)o;
                // The grid is reached as the button's parent's parent, so the handler depends on
                // the button being hosted two levels below the DataGridView. The clicked cell is
                // taken to be the first selected cell of that grid.
                DataGridViewCell cell = ((DataGridView)auxControl.Parent.Parent).SelectedCells[0];
                // The row index is taken again from the clicked cell when the button is clicked,
                // not from the i captured when the row was built, so it stays correct after rows
                // are reordered.
                i = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;

                // The conversion text cell is the column just to the left of the button.
                DataGridViewCell dataGridViewCellText = ((DataGridView)auxControl.Parent.Parent).Rows[i].Cells[cell.ColumnIndex - 1];

                ConversionObject internalConversion = JalvirixConversion.GetConversionObject(this.mInternal.MbsObjects[i]);
                ConversionObject externalConversion = JalvirixConversion.GetConversionObject(this.mExternal._paObjects[i]);

                // The dialog receives the current conversions of both halves. Nothing is written
                // unless saveResults is set, so closing the dialog any other way leaves both
                // objects and the cells as they were.
                using (frmSelectConversion form = new frmSelectConversion(this.mFilters, this.mOperations, internalConversion, externalConversion, Internal_Protocol.MBS, External_Protocol.PA))
                {
                    auxform = (Form)form;
                    auxform.ShowDialog();
                    if (form.saveResults)
                    {
                        // Both halves are replaced in the same step, keeping the pair consistent.
                        // The displayed text is then rebuilt from the dialog's objects rather than
                        // read back from the lists.
                        this.mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(this.mInternal.MbsObjects[i], form.InternalObject);
                        this.mExternal._paObjects[i] = JalvirixConversion.ReplaceConversions(this.mExternal._paObjects[i], form.ExternalObject);
                        if (form.InternalObject.filterIDs.Count != 0 || form.InternalObject.operationIDs.Count != 0 || form.ExternalObject.filterIDs.Count != 0 || form.ExternalObject.operationIDs.Count != 0)
                        {
                            dataGridViewCellText.Value = JalvirixConversion.CreateStringFromConversions(form.InternalObject.filterIDs, form.InternalObject.operationIDs, form.ExternalObject.filterIDs, form.ExternalObject.operationIDs);
                            // Setting e.Text changes the button caption, following the same
                            // Enabled or "-" rule used when the row was first built.
                            e.Text = "Enabled";
                        }
                        else
                        {
                            dataGridViewCellText.Value = "";
                            e.Text = "-";
                        }

                        UpdateNeedSave("", (EventArgs)e);
                    }
                }
                // The click is marked handled whether or not the dialog saved.
                e.Handled = true;
            } };

            // The row starts with "Enabled" and the joined IDs when either half has any filter or
            // operation. Otherwise it shows "-" and an empty text cell.
            if (this.mInternal.MbsObjects[i].filterIDs.Count != 0 || this.mInternal.MbsObjects[i].operationIDs.Count != 0 || this.mExternal._paObjects[i].filterIDs.Count != 0 || this.mExternal._paObjects[i].operationIDs.Count != 0)
            {
                cellText.Value = JalvirixConversion.CreateStringFromConversions(this.mInternal.MbsObjects[i].filterIDs, this.mInternal.MbsObjects[i].operationIDs, this.mExternal._paObjects[i].filterIDs, this.mExternal._paObjects[i].operationIDs);
                cell2.Value = "Enabled";
            }
            else
            {
                cell2.Value = "-";
            }

            row.Cells.Add(cellText);
            row.Cells.Add(cell2);

            // Virtual rows, which include globals and outdoor-unit signals, get a read-only
            // button, so their conversions cannot be edited from the grid.
            if (this.mInternal.MbsObjects[i].isVirtual)
            {
                cell2.ReadOnly = true;
            }
        }

        /// <summary>
        /// Updates the Lists of Objects from the info in the GridViewRow
        /// </summary>
        /// <param name="oldDataRow">DataGridViewRow with the information</param>
        /// <param name="rowIndex">Index of the row from GridView</param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            // Cell 0 holds the 1-based row number, so subtracting 1 gives the object index.
            int idxConfig = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;


            #region Internal
            // The grid row holds the internal columns first and then the external ones. Each half
            // is copied into its own row so each protocol reads its own column indices from 0.
            for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
            {
                // The value is copied explicitly because DataGridViewCell.Clone does not copy
                // Value. Without this line each half would save empty cells.
                DataGridViewCell auxCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(auxCell);
            }
            // idxConfig comes from the row number in cell 0, not from rowIndex, so a row that is
            // hidden or drawn in another place still saves into its own pair.
            mInternal.SaveThisRow(tempDataRow, idxConfig);
            #endregion
            #region External
            tempDataRow = new DataGridViewRow();
            // Example: with 8 internal and 6 external columns, cells 8 to 13 are copied into
            // positions 0 to 5 of the new row.
            for (int i = this.mInternal.GetInternalCols().Count; i < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell auxCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(auxCell);
            }
            mExternal.SaveThisRow(tempDataRow, idxConfig);
            #endregion
            #region Storer
            // Runs after both halves have saved, so the store records the address and enabled flag
            // the user just entered.
            StoreUserAddress(idxConfig);
            #endregion
        }

        /// <summary>
        /// Records a pair's current address and enabled state under its line, unit, outdoor unit
        /// and signal index. CreatePAMBSObject later reads the enabled flag back when signals are
        /// rebuilt, and GetAddressFromSignal reads the custom entry.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            AddressesStorer.AddItem(
                this.mExternal._paObjects[idxConfig].signalSpecIndex,
                this.mInternal.MbsObjects[idxConfig].address.ToString(),
                this.mInternal.MbsObjects[idxConfig].isEnabled,
                this.mExternal._paObjects[idxConfig].unitID,
                this.mExternal._paObjects[idxConfig].ouID,
                this.mExternal._paObjects[idxConfig].lineIdx
            );
            // In CUSTOM mode the address is stored a second time with the custom flag.
            // GetAddressFromSignal reads only that entry, so hand-entered addresses survive when
            // signals are rebuilt.
            if (this.mInternal.AddressMode == MBSAddressMode.CUSTOM)
            {
                AddressesStorer.AddItem(
                this.mExternal._paObjects[idxConfig].signalSpecIndex,
                this.mInternal.MbsObjects[idxConfig].address.ToString(),
                this.mInternal.MbsObjects[idxConfig].isEnabled,
                this.mExternal._paObjects[idxConfig].unitID,
                this.mExternal._paObjects[idxConfig].ouID,
                this.mExternal._paObjects[idxConfig].lineIdx,
                true);
            }
        }

        #region DataGridView Controlling Methods

        /// <summary>
        /// Deletes object from List of signals
        /// </summary>
        /// <param name="index">Index of the element to remove</param>
        public override void DeleteObject(int index)
        {
            // Both lists drop the same position, so every later pair stays together.
            this.mInternal.MbsObjects.RemoveAt(index);
            this.mExternal._paObjects.RemoveAt(index);

            this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
            this.mExternal.objectsCount = this.mExternal._paObjects.Count;

            // Renumbering sets configID and externalID to the new position on both sides. This is
            // why callers that delete several objects go from the highest configID down. Example:
            // deleting 10 and then 12 would remove what used to be 13. Deleting index 3 from six
            // rows turns configIDs 4 and 5 into 3 and 4.
            for(int i=0; i<this.mInternal.MbsObjects.Count; i++)
            {
                MbsObject auxObject= new MbsObject(this.mInternal.MbsObjects[i]);
                auxObject.configID = (short)i;
                auxObject.externalID = (short)i;
                this.mInternal.MbsObjects[i] = auxObject;
            }
            for(int i = 0; i < this.mExternal._paObjects.Count; i++)
            {
                PAObject auxObject = this.mExternal._paObjects[i];
                auxObject.configID = (short)i;
                auxObject.externalID = (short)i;
                this.mExternal._paObjects[i]=auxObject;
            }
        }

        /// <summary>
        /// Check if the selected row is able to be deleted
        /// </summary>
        /// <param name="index">Index of the element to check</param>
        /// <returns>True if the row is not fixed</returns>
        public override bool IsRemovableRow(int index)
        {
            // Every signal made by the Create methods in this class passes isFixed as true, so
            // generated rows cannot be deleted from the grid.
            if (this.mInternal.MbsObjects[index].isFixed)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the row is virtual
        /// </summary>
        /// <param name="index">Index of the element to check</param>
        /// <returns>True if is virtual</returns>
        public override bool IsVirtualRow(int index)
        {
            // Globals and outdoor-unit signals are created as virtual, and indoor-unit signals are
            // not.
            if (this.mInternal.MbsObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if the row is generic
        /// </summary>
        /// <param name="index">Index of the element to check</param>
        /// <returns>True if is generic</returns>
        public override bool IsGeneralRow(int index)
        {
            if (this.mInternal.MbsObjects[index].isGeneral)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return proper color for the Object
        /// </summary>
        /// <param name="objectIndex"></param>
        /// <returns></returns>
        public override Color GetRowForeColor(int objectIndex)
        {
            // Depends only on the line device's state, so a disabled unit's rows are drawn in the
            // disabled colour even when their Modbus objects are enabled.
            if (!mExternal.IsEnabledDevice(this.mExternal._paObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }


        /// <summary>
        /// Checks the project in order to show detected errors to the user
        /// </summary>
        /// <param name="firstError">Index of first error if exist</param>
        /// <param name="error">TypeOfError if exist</param>
        /// <returns>True if correct, False if error</returns>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            // The checks run in order and stop at the first failure: at least one enabled signal,
            // Modbus parameters, line parameters, licence limits, then per-signal checks. Only the
            // last step writes firstError, so an earlier failure leaves it as the caller passed
            // it. isDHCP is not read.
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
            if (!mExternal.CheckPAParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            errorMessage = this.CheckObjects(ref firstError);
            // Success is judged from firstError after CheckObjects, not from the string it
            // returns. That string becomes errorMessage in both outcomes, "0" included.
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
        /// Runs the Modbus half's per-object checks on the enabled Modbus objects and returns its
        /// result string, where "0" means no error.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<MbsObject> enabledMBSObjects = this.mInternal.MbsObjects.Where(x => x.isEnabled).ToList();
            // Assumes each PA object's configID equals its row index in MbsObjects, which
            // DeleteObject and the Create* methods maintain.
            List<PAObject> enabledPAObjects = this.mExternal._paObjects.Where(x => this.mInternal.MbsObjects[x.configID].isEnabled).ToList();


            string result = this.mInternal.CheckProjectObjects(enabledMBSObjects, ref firstError);
            if (result != "0")
            {
                return result;
            }
            return "0";
        }

        /// <summary>
        /// Update Convrsion Indexes when a conversion is removed from List
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            // Drops every filter or operation reference whose ConversionIndex is past the end of
            // the current lists. The loops run backwards so RemoveAt does not shift entries still
            // to be checked. Example: with three filters left, references 0, 4, 2 become 0, 2.
            // Indexes below the limit are kept as they are and are not shifted down.
            for (int i = 0; i < this.mInternal.MbsObjects.Count; i++)
            {
                MbsObject aux_uutem = new MbsObject(this.mInternal.MbsObjects[i]);
                for (int j = aux_uutem.filterIDs.Count; j > 0; j--)
                {
                    if (aux_uutem.filterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        aux_uutem.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = aux_uutem.operationIDs.Count; j > 0; j--)
                {
                    if (aux_uutem.operationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        aux_uutem.operationIDs.RemoveAt(j - 1);
                    }
                }
                this.mInternal.MbsObjects[i] = aux_uutem;
            }
            for (int i = 0; i < this.mExternal._paObjects.Count; i++)
            {
                PAObject aux_uutem = new PAObject(this.mExternal._paObjects[i]);
                for (int j = aux_uutem.filterIDs.Count; j > 0; j--)
                {
                    if (aux_uutem.filterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
                    {
                        aux_uutem.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = aux_uutem.operationIDs.Count; j > 0; j--)
                {
                    if (aux_uutem.operationIDs[j - 1].ConversionIndex > this.mOperations.Count - 1)
                    {
                        aux_uutem.operationIDs.RemoveAt(j - 1);
                    }
                }
                this.mExternal._paObjects[i] = aux_uutem;
            }
        }

        private bool CheckLicense(out string errorMessage)
        {
            // With a one-line license, enabling the second line fails the check. The code indexes
            // _linesList[1] directly, so at least two lines must exist.
            if (this.mExternal.maxLines == 1 && this.mExternal._linesList[1].enabled == true)
            {
                errorMessage = Protocols.PA.Resources.license_maxLines;
                return false;
            }
            // Only units on line 0 are counted against maxUnits. A limit of -1 (unknown license)
            // disables this check.
            if (this.mExternal._linesList[0].unitsList.Count(x => x.enabled == true) > this.mExternal.maxUnits && this.mExternal.maxUnits != -1)
            {
                errorMessage = string.Format(Protocols.PA.Resources.license_maxUnits, this.mExternal.maxUnits);
                return false;
            }
            errorMessage = "";
            return true;
        }
        #endregion

        /// <summary>
        /// Hides cb_autoBacName and b_autoEnumBacInstance and subscribes AutoEnumRegister to
        /// register auto-enumeration. Calling this twice on the same control subscribes the handler
        /// twice.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += this.AutoEnumRegister;

            return control;
        }

        /// <summary>
        /// The Modbus half assigns addresses from StartIndex in steps of Increment to the selected
        /// cells. Each affected row is then stored, so CUSTOM-mode rebuilds keep the new addresses.
        /// If the Modbus half reports failure, nothing is stored and no save is requested.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct parameters = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mInternal.AutoEnumRegisters(parameters.StartIndex, parameters.Increment, selectedCells, 0))
            {
                return;
            }

            foreach (DataGridViewCell cell in selectedCells)
            {
                // The row number in cell 0 is 1-based, so 1 is subtracted. A row with several
                // selected cells is stored once per selected cell.
                StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            }

            UpdateNeedSave(sender, (EventArgs)e);
        }

        /// <summary>
        /// Swaps the displayed row numbers of two grid rows, in both the internal number cell and
        /// the external one at columnsCount. Example: thisRow 5 and prevRow 4 end as 4 and 5. The
        /// object lists are not reordered here.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow prevRow)
        {
            int thisRowIndex = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = prevRow.Cells[0].Value;
            // The external section's first cell (at columnsCount) also holds the row number and
            // must be swapped together with cell 0.
            thisRow.Cells[this.mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = thisRowIndex.ToString();
            prevRow.Cells[this.mInternal.columnsCount].Value = thisRowIndex.ToString();
        }

        /// <summary>
        /// Takes the form from GetInternalForm and subscribes to its info and address-mode events.
        /// Byte order and update mode are disabled, and address mode is the only one of those
        /// options left enabled. Each call adds the handlers again.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS internalForm = (frmInternalMBS)this.GetInternalForm();
            internalForm.UpdateInfo += UpdateInfoInternal;
            internalForm.AddressModeChanged += AddressModeChanged;

            internalForm.SetByteOrderEnabled(false);
            internalForm.SetUpdateModeEnabled(false);
            internalForm.SetAddressModeEnabled(true, false);
            return internalForm;
        }

        /// <summary>
        /// Subscribes the unit, line, occupancy and temperature events of the line editor to this
        /// project's handlers, which rebuild signal blocks or store edits. The form is then set up
        /// to be embedded as a child that fills its host.
        /// </summary>
        public override Form LoadExternalForm()
        {
            Protocols.PA.frmExternalPA externalForm = (Protocols.PA.frmExternalPA)this.GetExternalForm();

            externalForm.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            externalForm.UpdateOccupancyConfig += UpdateOccupancyConfig;
            externalForm.ModifyLineNoUpdate += ModifyLineNoUpdate;
            externalForm.AddRemoveUnit += AddRemoveUnit;
            externalForm.ModifyUnit += ModifyUnit;
            externalForm.InitializePALine += InitializePALine;
            externalForm.UpdateTemperatureMode += UpdateTemperatureMode;
            externalForm.StopUpdate += StopUpdate;

            // A Form must have TopLevel set to false before it can be placed inside another
            // control.
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;

            return externalForm;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS auxForm = (frmInternalMBS)_form;
            this.mInternal.LoadFormOptions(auxForm);
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            Protocols.PA.frmExternalPA auxForm = (Protocols.PA.frmExternalPA)_form;
            // _mComm is null here unless InitializeExternalComms has already run.
            this.mExternal.LoadFormOptions(auxForm, this._mComm);
        }

        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            Protocols.PA.frmExternalPA auxForm = (Protocols.PA.frmExternalPA)_form;

            // Kept for later LoadExternalConfigOptions calls. The form receives the licence limits
            // as they stand at this call, so they must be set before it.
            this._mComm = commObject;
            auxForm.InitializeComms(this._mComm);
            auxForm.InitializeLicense(this.mExternal.maxLines, this.mExternal.maxUnits);
        }

        /// <summary>
        /// Parses one console line reporting a changed value into id and value. idProtocol and
        /// optParam1 are not read. Example: a line ending in "\r\n" loses both characters, while
        /// one ending in "\n\n\n" keeps one. An empty result does not start with "0", so it goes to
        /// the line-side parser.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            // Trims one trailing CR or LF and then a second one; each cut removes one
            // character.
            if (line.EndsWith("\n") || line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }
            if (line.EndsWith("\n") || line.EndsWith("\r"))
            {
                line = line.Substring(0, line.Length - 1);
            }

            try
            {
                // Lines that start with "0" come from the Modbus side; anything else is treated as
                // a line-side change of value. If parsing fails, id and value are both set to -1.
                if (line.StartsWith("0"))
                {
                    this.mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    this.mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + ex.Message);
                id = -1;
                value = -1;
                return;
            }
        }

        /// <summary>
        /// Builds the console command that writes value to one object, choosing the half by grid
        /// column. rowIndex and priority are not read. Any exception is logged and "" is returned,
        /// so callers must treat an empty string as failure.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objConfigId, string priority = "16")
        {
            string data = "";
            try
            {
                // Column 1 holds the internal value; any other column is sent to the line side.
                if (columnIndex == 1)
                {
                    data = this.mInternal.CreateInternalUpdateValueLine(value, objConfigId);
                }
                else
                {
                    data = this.mExternal.CreateExternalUpdateValueLine(value, objConfigId);
                }
                return data;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Uses the same column rule as CreateUpdateValueLine: column 1 asks the Modbus side and
        /// any other column asks the line side, both by objConfigID.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string data;
                if (columnIndex == 1)
                {
                    data = this.mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    data = this.mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return data;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Asks both halves about the same objConfigID. If either call throws, both entries come
        /// back empty, even when the first call succeeded.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string lineInt = this.mInternal.CreateInternalAskValueLine(objConfigID);
                string lineExt = this.mExternal.CreateExternalAskValueLine(objConfigID);

                return new string[2] { lineInt, lineExt };
            }
            catch (Exception ex)
            {
                string[] returnStringArr = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return returnStringArr;
            }
        }

        /// <summary>
        /// Write permission is asked of each half separately, by object index.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return this.mInternal.GetWriteEnabled(index);
        }
        public override bool CheckWriteEnabledExternal(int index)
        {
            return this.mExternal.GetWriteEnabled(index);
        }

        #region Import Methods
        /// <summary>
        /// Populates the internal and external protocol from a DataGridView (Excel)
        /// </summary>
        /// <param name="dgv_excel">DataGridView with the Excel file info</param>
        /// <param name="addSignals">True to add, False for rewrite</param>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots both lists before importing. If a row fails, both are restored so the
            // pairs never end up half imported.
            this.mInternal.MbsObjectsForRestore = new List<MbsObject>();
            // ToList makes a separate list with the same elements, so the Add and Clear calls
            // below on MbsObjects do not change the snapshot.
            this.mInternal.MbsObjectsForRestore = this.mInternal.MbsObjects.ToList();
            this.mExternal._paObjectsForRestore = new List<PAObject>();
            this.mExternal._paObjectsForRestore = this.mExternal._paObjects.ToList();
            // Stays -1 until the first row is reached, which selects the generic message when the
            // failure comes before any row is read.
            int auxRow = -1;
            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        auxRow = i;
                        bool isGeneralObject = false;
                        // A "-" in the unit column marks a general object. A null cell throws here
                        // and is reported through the restore path.
                        if (dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isGeneralObject = true;
                        }
                        //GET INTERNAL
                        MbsObject object_i = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.ObjectsCount, isGeneralObject, false);
                        this.mInternal.MbsObjects.Add(object_i);
                        this.mInternal.ObjectsCount += 1;
                        PAObject object_e = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount, isGeneralObject);
                        this.mExternal._paObjects.Add(object_e);
                        this.mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Rewrite mode empties both lists and counts before reading, and relies on the
                    // snapshot taken above for recovery.
                    this.mInternal.MbsObjects.Clear();
                    this.mExternal._paObjects.Clear();
                    this.mInternal.ObjectsCount = 0;
                    this.mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // Rewrite mode reports 1-based row numbers while add mode reports 0-based
                        // ones, so the same failing row shows different numbers.
                        auxRow = i + 1;
                        bool isGeneralObject = false;
                        if (dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isGeneralObject = true;
                        }
                        //GET INTERNAL
                        MbsObject object_i = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.ObjectsCount, isGeneralObject, false);
                        this.mInternal.MbsObjects.Add(object_i);
                        this.mInternal.ObjectsCount += 1;
                        PAObject object_e = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount, isGeneralObject);
                        this.mExternal._paObjects.Add(object_e);
                        this.mExternal.objectsCount += 1;
                    }
                }

                // Counts are set from the lists once more, so they match the lists whatever the
                // per-row increments produced.
                this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
                this.mExternal.objectsCount = this.mExternal._paObjects.Count;

                // The snapshots are not needed after a successful import. The next import replaces
                // them.
                this.mInternal.MbsObjectsForRestore.Clear();
                this.mExternal._paObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                if (auxRow == -1)
                {
                    // Application.OpenForms[0] is used as the owner window, so at least one form
                    // must be open when an import fails.
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + auxRow.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // The snapshots are copied with ToList before the Clear calls below, so restoring
                // and then clearing does not empty the restored lists.
                this.mInternal.MbsObjects = this.mInternal.MbsObjectsForRestore.ToList();
                this.mExternal._paObjects = this.mExternal._paObjectsForRestore.ToList();
                this.mInternal.ObjectsCount = this.mInternal.MbsObjects.Count;
                this.mExternal.objectsCount = this.mExternal._paObjects.Count;

                this.mInternal.MbsObjectsForRestore.Clear();
                this.mExternal._paObjectsForRestore.Clear();
            }
        }
        /// <summary>
        /// Check the integrity and consistency of the given info
        /// </summary>
        /// <param name="row">DataGridViewRow containing the row info</param>
        /// <param name="errorMessage">Error message if exception</param>
        /// <returns>Validation status of row</returns>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation result = RowValidation.OK;

            #region Internal
            DataGridViewRow tempDataRow = new DataGridViewRow();
            RowValidation tempValidation;
            for (int j = 0; j < this.mInternal.GetInternalCols().Count; j++)
            {
                DataGridViewCell auxCell = (DataGridViewCell)row.Cells[j].Clone();
                auxCell.Value = row.Cells[j].Value;
                tempDataRow.Cells.Add(auxCell);
                // Only the copy is made editable, so the check sees every cell as editable while
                // the source row keeps its flags.
                auxCell.ReadOnly = false;
            }
            // An internal ERROR skips the line-side and conversion checks and is returned at once
            // with the internal message.
            result = this.mInternal.CheckThisExcelRow(tempDataRow, out errorMessage, out int errorColIndex);
            #endregion
            #region External
            if (result != RowValidation.ERROR)
            {
                tempDataRow = new DataGridViewRow();
                for (int j = this.mInternal.GetInternalCols().Count; j < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; j++)
                {
                    DataGridViewCell auxCell = (DataGridViewCell)row.Cells[j].Clone();
                    auxCell.Value = row.Cells[j].Value;
                    tempDataRow.Cells.Add(auxCell);
                    auxCell.ReadOnly = false;
                }
                tempValidation = this.mExternal.CheckThisExcelRow(tempDataRow, out string externalMessage);
                // RowValidation is compared by its ordering, so a more severe external result
                // replaces the internal one.
                if (tempValidation > result)
                {
                    errorMessage = externalMessage;
                    return tempValidation;
                }

                #region Converions
                // Uses null for errorMessage, so a conversion problem returns its severity without
                // a message.
                RowValidation conversionValidation = this.CheckConversionRowIntegrity(row, null);
                // Compared with the line-side result, not the internal one. When it wins,
                // errorMessage still holds the internal check's text.
                if (conversionValidation > tempValidation)
                {
                    return conversionValidation;
                }
                #endregion
            }
            #endregion

            return result;
        }
        #endregion

        #region ExternalEventHandlers
        /// <summary>
        /// Lets the Modbus half apply a change from its form and report, through two flags, whether
        /// the project needs saving and whether the grid must be redrawn. Each event is raised only
        /// when its flag was set.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false;
            bool updateDGV = false;
            mInternal.UpdateInfoInternal(sender, e, ref needSave, ref updateDGV);


            if (needSave)
            {
                UpdateNeedSave(sender, e);
            }
            if (updateDGV)
            {
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// The form sends the new mode as the sender. Switching to FIXED discards stored addresses
        /// and recomputes every address, then a save is requested.
        /// </summary>
        private void AddressModeChanged(object sender, EventArgs e)
        {
            MBSAddressMode auxMode = (MBSAddressMode)sender;
            this.mInternal.AddressMode = auxMode;

            UpdateSignalsWithReadMode();
            UpdateNeedSave(sender, e);
        }

        private void UpdateSignalsWithReadMode()
        {
            // CUSTOM and any other mode keep the current addresses and the store. Only the grid
            // refresh after the switch runs for them.
            switch (this.mInternal.AddressMode)
            {
                case MBSAddressMode.FIXED:
                    #region Fixed
                    // Going back to FIXED mode discards every stored user address, so all rows get
                    // their computed addresses again.
                    this.AddressesStorer = new StoredHvacAddresses();
                    ChangeObjectAddresses();
                    #endregion
                    break;
                case MBSAddressMode.CUSTOM:
                    break;
                default:
                    break;
            }
            // A null sender is accepted because UpdateSignals ignores it and re-raises with "".
            this.UpdateSignals(null, new EventArgs());
        }

        /// <summary>
        /// Recomputes every Modbus address from its partner's line, unit, outdoor unit and signal
        /// index, and pushes each value into the grid's address cell. The mode is FIXED whenever
        /// this runs, so GetAddressFromSignal skips the store and uses the fixed layout.
        /// </summary>
        private void ChangeObjectAddresses()
        {
            for (int i = 0; i < this.mInternal.MbsObjects.Count; i++)
            {
                MbsObject aux_uutem = new MbsObject(this.mInternal.MbsObjects[i]);
                PAObject paObj = new PAObject(this.mExternal._paObjects[i]);
                // Arguments follow GetAddressFromSignal's own order: line, unit, signal index,
                // then outdoor unit last.
                aux_uutem.address = GetAddressFromSignal(paObj.lineIdx, paObj.unitID, paObj.signalSpecIndex, paObj.ouID);
                this.mInternal.MbsObjects[i] = aux_uutem;
                // RowIndex uses the object's configID, which matches its row because configIDs are
                // kept equal to list positions.
                this.UpdateThisSignalGridView(new CellModificationModel { ColIndex = this.mInternal.COL_ADDRESS, NewValue = aux_uutem.address.ToString(), ObjIndex = -1, RowIndex = aux_uutem.configID }, new EventArgs());
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            this.StopUpdateSignalsGridView("", e);
        }
        /// <summary>
        /// Handles a unit being enabled, disabled or changed from the line editor. The editor
        /// passes the edited unit as sender and the line index, unit index, update flag and
        /// needSave flag in Args[0] to Args[3]. A unit equal to the stored one changes nothing
        /// except an optional refresh.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs auxArgs = (MyEventArgs)e;
            PAUnit selected_unit = new PAUnit((PAUnit)sender);
            int selected_line = (int)auxArgs.Args[0];
            int unitIndex = (int)auxArgs.Args[1];
            bool update = (bool)auxArgs.Args[2];
            bool needSave = (bool)auxArgs.Args[3];

            // These are read before the stored unit is replaced below. Afterwards
            // unitsList[unitIndex] holds the new unit, and the old outdoor-unit number would be
            // lost.
            int unit_ou = mExternal._linesList[selected_line].unitsList[unitIndex].outdoorUnit;
            int unit_new_ou = selected_unit.outdoorUnit;
            bool wasEnabledUnit = mExternal._linesList[selected_line].unitsList[unitIndex].enabled;
            bool isEnabledUnit = selected_unit.enabled;

            // A unit that has not changed causes no signal changes; the grid is refreshed only
            // when both update and needSave are set.
            if (JalvirixPA.PAUnitsEqual(selected_unit, mExternal._linesList[selected_line].unitsList[unitIndex]))
            {
                if (update && needSave)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }
            mExternal._linesList[selected_line].unitsList[unitIndex] = selected_unit;
            // When the line or the unit is disabled, the unit's signals are removed and its OU
            // block is updated. A unit that was already enabled and stays enabled is left as it is
            // here.
            if (!mExternal._linesList[selected_line].enabled || !selected_unit.enabled)
            {
                DeleteUnitSignals(selected_line, mExternal._linesList[selected_line].unitsList[unitIndex]);
                UpdateOUSignals(selected_line, unit_ou, unit_new_ou, unitIndex);
            }
            else
            {
                // Only a change from disabled to enabled creates signals. The outdoor-unit block
                // is handled before the unit's own block is inserted.
                if (isEnabledUnit && !wasEnabledUnit)
                {
                    UpdateOUSignals(selected_line, unit_ou, unit_new_ou, unitIndex);
                    CreateUnitSignals(selected_line, mExternal._linesList[selected_line].unitsList[unitIndex]);
                }
            }

            // Counts are set again from the lists, so PopulateSignalsGridView walks exactly the
            // current pairs after the deletes and inserts.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;

            if (update)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }
        }
        /// <summary>
        /// Handles an edit to an enabled unit by rebuilding its block, which is how a new outdoor
        /// unit or type takes effect. Unlike AddRemoveUnit, it stores the sender object itself and
        /// raises UpdateNeedSave whenever the edit reaches the rebuild.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs auxArgs = (MyEventArgs)e;
            PAUnit selected_unit = (PAUnit)sender;
            int selected_line = (int)auxArgs.Args[0];
            int unitIndex = (int)auxArgs.Args[1];
            bool update = (bool)auxArgs.Args[2];

            int unit_ou = mExternal._linesList[selected_line].unitsList[unitIndex].outdoorUnit;
            int unit_new_ou = selected_unit.outdoorUnit;

            if (JalvirixPA.PAUnitsEqual(selected_unit, mExternal._linesList[selected_line].unitsList[unitIndex]))
            {
                return;
            }
            mExternal._linesList[selected_line].unitsList[unitIndex] = selected_unit;
            // The new state is stored before this check, but a disabled unit does not rebuild any
            // signals here. Signals are removed only through AddRemoveUnit.
            if (!selected_unit.enabled)
            {
                return;
            }

            // Changing a unit means delete, then update the OU, then create: deleting first frees
            // the unit's configIDs before the OU block may move, and the unit block is then
            // inserted at the new position.
            DeleteUnitSignals(selected_line, mExternal._linesList[selected_line].unitsList[unitIndex]);
            UpdateOUSignals(selected_line, unit_ou, unit_new_ou, unitIndex);
            CreateUnitSignals(selected_line, mExternal._linesList[selected_line].unitsList[unitIndex]);

            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;
            if (update)
            {
                UpdateSignalsGridView("", e);
            }
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Keeps outdoor-unit signal blocks in line with unit edits: only a unit that is the last
        /// enabled user of its old OU deletes that OU's signals, and only one that is the first
        /// enabled user of its new OU creates them.
        /// </summary>
        private void UpdateOUSignals(int lineIdx, int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool canDelete = true;
            bool createNewOU = true;

            // If the line is disabled, the old OU block is always removed and no new one is
            // created.
            if (!mExternal._linesList[lineIdx].enabled)
            {
                // A disabled line keeps canDelete true, so the old outdoor-unit block is removed
                // even if other units on the line still name it.
                createNewOU = false;
                canDelete = true;
            }
            else
            {
                if (!mExternal._linesList[lineIdx].unitsList[currentUnit].enabled)
                {
                    createNewOU = false;
                }
                // The old OU's signals stay while another enabled unit still uses it. A new OU
                // block is skipped when another enabled unit already has one.
                foreach (PAUnit auxUnit in mExternal._linesList[lineIdx].unitsList)
                {
                    // auxUnit.idx is compared with currentUnit, which also indexes unitsList
                    // above, so each unit's idx must equal its position in the list.
                    if (auxUnit.idx != currentUnit && auxUnit.enabled)
                    {
                        if (auxUnit.outdoorUnit == oldOUIndex)
                        {
                            canDelete = false;
                        }
                        if (auxUnit.outdoorUnit == newOUIndex)
                        {
                            createNewOU = false;
                        }
                    }
                }
            }

            if (canDelete)
            {
                // Sorted by descending configID because every DeleteObject call renumbers the rows
                // after it.
                List<PAObject> OUObjects = this.mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == -1 && x.ouID == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                foreach (PAObject ou_object in OUObjects)
                {
                    DeleteObject(ou_object.configID);
                }
            }
            if (createNewOU)
            {
                // The insert position is looked up with unit -1 and the new outdoor-unit number on
                // this line, the same call shape InitializeOUSignals uses.
                int position = this.mExternal.GetIdToInsert(-1, newOUIndex, lineIdx);
                CreateOUSignals(lineIdx, newOUIndex, position);
            }
        }
        /// <summary>
        /// Creates the OU signals in a determined line and OU Index
        /// </summary>
        /// <param name="lineIdx"></param>
        /// <param name="ouIndex"></param>
        /// <param name="configIDOffset"></param>
        /// <returns>Config ID following the created signals</returns>
        public int CreateOUSignals(int lineIdx, int ouIndex, int configIDOffset)
        {
            // All units on this outdoor unit are counted, enabled or not, so a disabled PAC unit
            // still cuts the block to 5 signals.
            List<PAUnit> auxUnitList = this.mExternal._linesList[lineIdx].unitsList.Where(x => x.outdoorUnit == ouIndex).ToList();

            bool containsPACUnit = false;
            if (auxUnitList.Exists(o => o.type == PAUnitType.PAC))
            {
                containsPACUnit = true;
            }
            // A line that contains a PAC unit gets 5 OU signals and leaves out compressors 2 and
            // 3; otherwise it gets 7. This count must equal the number of objects
            // CreateThisOUSignals adds, or configIDs will overlap.
            int sigToAdd = containsPACUnit ? 5 : 7;
            // Moves every existing configID from configIDOffset onward up by sigToAdd to free a
            // gap. The new objects are then placed into that gap and both lists are sorted by
            // configID again.
            this.mInternal.IncrementIdxConfig(configIDOffset - 1, sigToAdd);
            this.mExternal.IncrementIdxConfig(configIDOffset - 1, sigToAdd);
            CreateThisOUSignals(lineIdx, ouIndex, configIDOffset, containsPACUnit);

            // Re-sorting restores position equal to configID, which DeleteObject renumbering and
            // every index lookup in this class rely on.
            this.mInternal.MbsObjects = this.mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            this.mExternal._paObjects = this.mExternal._paObjects.OrderBy(x => x.configID).ToList();

            // Returns the first configID after the new block, for example offset 40 with 7 signals
            // returns 47.
            return configIDOffset + sigToAdd;
        }

        /// <summary>
        /// Creates one outdoor-unit block in both halves at consecutive configIDs starting at
        /// position. Only signal indices 0 to 6 are created, so the kWh index has a name, an
        /// address and allowed values but no object in this block.
        /// </summary>
        private void CreateThisOUSignals(int lineIdx, int ouIndex, int position, bool containsPACUnit)
        {
            int configID;
            if (position == -1)
            {
                // A position of -1 appends the block at the end of the current list.
                configID = this.mInternal.MbsObjects.Count;
            }
            else
            {
                configID = position;
            }

            #region internal
            // All seven Modbus objects share the same settings: 16 bits, format 0, bit -1, access
            // code 0, fixed and virtual but not general. Only the signal index changes, and it
            // sets the offset within the outdoor unit's 25 registers.
            CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_COMMERROR_S, configID++,16, 0, -1, 0, true, true, false);
            CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_DEMANDLIMIT_S, configID++, 16, 0, -1, 0, true, true, false);
            CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_HIGHPRESSURE_S, configID++, 16, 0, -1, 0, true, true, false);
            CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_LOWPRESSURE_S, configID++, 16, 0, -1, 0, true, true, false);
            CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_COMPRESS1, configID++, 16, 0, -1, 0, true, true, false);
            if (!containsPACUnit)
            {
                CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_COMPRESS2, configID++, 16, 0, -1, 0, true, true, false);
                CreatePAMBSObject(lineIdx, -1, ouIndex, SIG_MBS_PA_OU_COMPRESS3, configID++, 16, 0, -1, 0, true, true, false);
            }
            // configID is reset so the external objects use the same configIDs as the internal
            // ones just created. Both halves must create the same number of objects.
            if (position == -1)
            {
                configID = this.mInternal.MbsObjects.Count;
            }
            else
            {
                configID = position;
            }
            #endregion
            #region external
            // Both ID arguments get the same value because C# evaluates arguments left to right:
            // the first reads configID, and the second reads it before incrementing. Each line
            // object's externalID therefore starts equal to its position, the same value
            // DeleteObject keeps.
            mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 4, 0);
            mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 0, 1);
            // The two pressure signals carry conversion 9 with the last flag true on the line
            // side, matching the (x10) bar text shown for them.
            mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 1, 2, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 2, 3, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 3, 4);
            if (!containsPACUnit)
            {
                mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 5, 5);
                mExternal.CreatePAObject(configID, configID++, lineIdx, -1, ouIndex, true, true, true, 6, 6);
            }
            #endregion
        }

        /// <summary>
        /// Full rebuild: the global block first, then every line. The sender must be the
        /// List&lt;PALine&gt; that InitializePALines casts it to.
        /// </summary>
        private void InitializeSignals(object sender, EventArgs e)
        {
            InitializeGlobalSignals();
            InitializePALines(sender, e);
        }

        private void InitializeGlobalSignals()
        {
            // Deleting before creating leaves exactly one global block, even when the project
            // already had one.
            DeleteGlobalSignals();
            CreateGlobalSignals();

            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._paObjects.Count;

            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Opens a 25-slot gap at the global insert position and fills it. Example: if
        /// GetIdToInsert returns 0, every existing object moves up by 25 and the globals take
        /// configIDs 0 to 24.
        /// </summary>
        public void CreateGlobalSignals()
        {
            int position = this.mExternal.GetIdToInsert(-1, -1, -1);
            // SIG_MBS_PA_IU_ALLOW_SETPOINT is 25, used here as the count of the 25 global signals
            // (0..24). GLOBAL_SIGNALS_COUNT (21) is not what is used.
            int sigToAdd = SIG_MBS_PA_IU_ALLOW_SETPOINT;
            this.mInternal.IncrementIdxConfig(position - 1, sigToAdd);
            this.mExternal.IncrementIdxConfig(position - 1, sigToAdd);
            CreateGlobalSignalsWithParams(position);

            this.mInternal.MbsObjects = this.mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            this.mExternal._paObjects = this.mExternal._paObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Writes the 25 global pairs so that each Modbus object and line object share a configID,
        /// in the same order on both sides.
        /// </summary>
        private void CreateGlobalSignalsWithParams(int position)
        {
            int configID;
            if (position == -1)
            {
                configID = mInternal.MbsObjects.Count;
            }
            else
            {
                configID = position;
            }

            //MBS
            #region internal
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_OCC_COOLSETP, configID++, 16, 1, -1, 2, true, true, true, 9);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_OCC_HEATSETP, configID++, 16, 1, -1, 2, true, true, true, 9);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_UNOCC_COOLSETP, configID++, 16, 1, -1, 2, true, true, true, 9);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_UNOCC_HEATSETP, configID++, 16, 1, -1, 2, true, true, true, 9);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_OCC_CONTCHECK, configID++, 16, 0, -1, 2, true, true, true);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_OCC_DEADBAND, configID++, 16, 0, -1, 2, true, true, true);
            // The trailing argument is an operation index from InitializeConversions. 0..6 remap a
            // written value to a fixed mode, fan or vane value; 9 is the arithmetic ×10 scaling
            // used on temperatures.
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_ON, configID++, 16, 0, -1, 1, true, true, true, 0);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_OFF, configID++, 16, 0, -1, 1, true, true, true, 1);
            // Worked example: writing 1 to Mode Cool runs remap 4 and sends 4 on line signal 1,
            // the same number the per-unit mode register uses for Cool. Mode Heat uses remap 0 and
            // sends 1, and Mode Auto uses remap 1 and sends 0.
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_MODE_AUTO, configID++, 16, 0, -1, 1, true, true, true, 1);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_MODE_HEAT, configID++, 16, 0, -1, 1, true, true, true, 0);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_MODE_DRY, configID++, 16, 0, -1, 1, true, true, true, 2);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_MODE_FAN, configID++, 16, 0, -1, 1, true, true, true, 3);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_MODE_COOL, configID++, 16, 0, -1, 1, true, true, true, 4);
            // Fan commands follow the per-unit fan numbering: Auto sends 0, Low sends 1, Med sends
            // 3 and High sends 5, all on line signal 2.
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_FANSPEED_AUTO, configID++, 16, 0, -1, 1, true, true, true, 1);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_FANSPEED_LOW, configID++, 16, 0, -1, 1, true, true, true, 0);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_FANSPEED_MED, configID++, 16, 0, -1, 1, true, true, true, 3);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_FANSPEED_HIGH, configID++, 16, 0, -1, 1, true, true, true, 5);
            // Vane commands send the line-side numbering on signal 3: Stop sends 0, Pos1 to Pos5
            // send 2 to 6, and Swing sends 1. These are the values that remap 7 produces from the
            // per-unit register.
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_STOP, configID++, 16, 0, -1, 1, true, true, true, 1);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_POS1, configID++, 16, 0, -1, 1, true, true, true, 2);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_POS2, configID++, 16, 0, -1, 1, true, true, true, 3);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_POS3, configID++, 16, 0, -1, 1, true, true, true, 4);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_POS4, configID++, 16, 0, -1, 1, true, true, true, 5);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_POS5, configID++, 16, 0, -1, 1, true, true, true, 6);
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_VANE_SWING, configID++, 16, 0, -1, 1, true, true, true, 0);
            // The all-units setpoint uses format 1 and conversion 9 like the per-unit setpoint,
            // and it goes to line signal 4.
            CreatePAMBSObject(-1, -1, -1, SIG_MBS_PA_ALL_SETPOINT, configID++, 16, 1, -1, 1, true, true, true, 9);

            if (position == -1)
            {
                configID = mInternal.MbsObjects.Count;
            }
            else
            {
                configID = position;
            }
            #endregion
            #region external

            // The second-to-last argument is the line-side signal index and the last is
            // signalSpecIndex. Groups such as all-on/all-off share one line-side signal, and the
            // Modbus conversion chosen in CreateGlobalSignalsWithParams picks the value.
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 5, 0);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 6, 1);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 7, 2);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 8, 3);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 9, 4);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 10, 5);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 0, 6);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 0, 7);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 1, 8);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 1, 9);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 1, 10);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 1, 11);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 1, 12);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 2, 13);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 2, 14);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 2, 15);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 2, 16);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 17);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 18);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 19);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 20);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 21);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 22);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 3, 23);
            mExternal.CreatePAObject(configID, configID++, -1, -1, -1, true, true, false, 4, 24);
            #endregion
        }

        /// <summary>
        /// Globals are found by line, unit and outdoor unit all being -1. They are removed from the
        /// highest configID down, so the renumbering in DeleteObject does not shift the remaining
        /// targets.
        /// </summary>
        private void DeleteGlobalSignals()
        {
            List<PAObject> globalObjects = this.mExternal._paObjects.Where(x => x.lineIdx == -1 && x.unitID == -1 && x.ouID == -1).ToList().OrderByDescending(x => x.configID).ToList();

            foreach (PAObject global_object in globalObjects)
            {
                DeleteObject(global_object.configID);
            }
        }

        private void InitializePALines(object sender, EventArgs e)
        {
            List<PALine> auxLines = (List<PALine>)sender;
            // Copies the list and each line's unit list, so later edits here do not change the
            // caller's objects.
            mExternal._linesList = auxLines.ToList();

            for (int i = 0; i < auxLines.Count; i++)
            {
                PALine auxLine = auxLines[i];
                auxLine.unitsList = auxLines[i].unitsList.ToList();
                mExternal._linesList[i] = auxLine;
                // InitializePALine takes the line's idx from the object, not from i, so each
                // line's idx must equal its position in the list.
                InitializePALine(mExternal._linesList[i], new MyEventArgs(new object[] { i }));
            }
        }

        /// <summary>
        /// Rebuilds one line from scratch: every object on that line is deleted, highest configID
        /// first, and then OU blocks and the blocks for each enabled unit are created again.
        /// </summary>
        private void InitializePALine(object sender, EventArgs e)
        {
            PALine newLine = new PALine((PALine)sender);
            MyEventArgs auxArgs = (MyEventArgs)e;
            // Relies on newLine.idx being a valid position in _linesList.
            mExternal._linesList[newLine.idx] = newLine;

            // Every object with this lineIdx is removed, unit and outdoor-unit blocks alike.
            // Globals have lineIdx -1 and stay.
            List<PAObject> lineObjects = this.mExternal._paObjects.Where(x => x.lineIdx == newLine.idx).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (PAObject line_object in lineObjects)
            {
                DeleteObject(line_object.configID);
            }

            if (mExternal._linesList[newLine.idx].enabled)
            {
                // Outdoor-unit blocks are created before the unit blocks of the line. Units are
                // then added in list order, and only enabled units get a block.
                InitializeOUSignals(newLine.idx);

                foreach (PAUnit auxUnit in mExternal._linesList[newLine.idx].unitsList)
                {
                    if (auxUnit.enabled)
                    {
                        CreateUnitSignals(newLine.idx, auxUnit);
                        mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                        mExternal.objectsCount = mExternal._paObjects.Count;
                    }
                }
            }
            // The refresh and save request also run for a disabled line, because its objects were
            // just deleted.
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Not used anywhere in this class.
        /// </summary>
        private int GetSignalsToAddBroadcast()
        {
            return 5;
        }

        private int CalculteIdToInsertBroadcast(int lineIdx)
        {
            List<PAObject> indexPopulatedSignals = this.mExternal._paObjects.Where(x => x.lineIdx < lineIdx).ToList();
            if (indexPopulatedSignals.Count == 0)
            {
                return 0;
            }
            return indexPopulatedSignals.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Returns 0 whatever the lists hold.
        /// </summary>
        private int CalculteIdToInsertGeneral()
        {
            return 0;
        }

        /// <summary>
        /// Removes objects on the given line that have neither a unit nor an outdoor unit, highest
        /// configID first. With lineIdx -1 it matches the same objects as DeleteGlobalSignals.
        /// </summary>
        private void DeleteBroadcastSignals(int lineIdx)
        {
            List<PAObject> broadcastObjects = this.mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == -1 && x.ouID == -1).ToList().OrderByDescending(x => x.configID).ToList();

            foreach (PAObject broad_object in broadcastObjects)
            {
                DeleteObject(broad_object.configID);
            }
        }

        private void InitializeOUSignals(int lineIdx)
        {
            // Each distinct OU that an enabled unit uses gets exactly one signal block.
            List<int> ouIndexes = this.mExternal._linesList[lineIdx].unitsList.Where(x => x.enabled).Select(x => x.outdoorUnit).Distinct().ToList();

            for (int i = 0; i < ouIndexes.Count; i++)
            {
                // The position is computed with the loop counter i, not ouIndexes[i]; the two
                // differ when OU numbers are not consecutive from 0.
                int position = this.mExternal.GetIdToInsert(-1, i, lineIdx);
                List<PAObject> testList = this.mExternal._paObjects.Where(x => x.lineIdx == -1 || (x.lineIdx == lineIdx && x.unitID == -1 && x.ouID < ouIndexes[i])).ToList();
                // Each call opens its own gap and re-sorts, so the next iteration's position
                // already accounts for the block just added.
                CreateOUSignals(lineIdx, ouIndexes[i], position);
            }
        }

        /// <summary>
        /// Stores a changed unit without touching any signals, and requests a save only when the
        /// unit really differs from the stored one.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs auxArgs = (MyEventArgs)e;
            PAUnit selected_unit = (PAUnit)sender;
            int selected_line = (int)auxArgs.Args[0];
            int unitIndex = (int)auxArgs.Args[1];


            if (JalvirixPA.PAUnitsEqual(selected_unit, mExternal._linesList[selected_line].unitsList[unitIndex]))
            {
                return;
            }
            mExternal._linesList[selected_line].unitsList[unitIndex] = selected_unit;
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Keeps a new PAOccupancyConfig built from the editor's object and requests a save. No
        /// signals are rebuilt.
        /// </summary>
        private void UpdateOccupancyConfig(object sender, EventArgs e)
        {
            mExternal.occupConfig = new PAOccupancyConfig((PAOccupancyConfig)sender);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Accepts the event with no effect. temperatureMode, which GetExternalDiagnosticTooltip
        /// reads, is not changed here.
        /// </summary>
        private void UpdateTemperatureMode(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces the stored line at the sender's idx without rebuilding its signals. Enabling a
        /// line this way creates no blocks, because only InitializePALine does that.
        /// </summary>
        private void ModifyLineNoUpdate(object sender, EventArgs e)
        {
            mExternal._linesList[((PALine)sender).idx] = new PALine((PALine)sender);
            UpdateNeedSave("", e);
        }
        #endregion

        /// <summary>
        /// The unit is matched by line and unitID, so outdoor-unit and global objects stay. Removal
        /// goes from the highest configID down, for the renumbering reason given in DeleteObject.
        /// </summary>
        private void DeleteUnitSignals(int lineIdx, PAUnit unit)
        {
            List<PAObject> unitsToDelete = this.mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (PAObject unit_object in unitsToDelete)
            {
                DeleteObject(unit_object.configID);
            }
        }

        public void CreateUnitSignals(int lineIdx, PAUnit unit)
        {
            // Finds the insertion point from the unit index and line, so unit blocks stay grouped
            // by line and unit order.
            int position = this.mExternal.GetIdToInsert(unit.idx, -1, lineIdx);
            int signalsToAdd = GetSignalsToAdd(unit);
            // Example: a VRF unit needs 28 slots. If the position is 60, objects from 60 move to
            // 88 and above, and the new block takes 60 to 87.
            this.mInternal.IncrementIdxConfig(position - 1, signalsToAdd);
            this.mExternal.IncrementIdxConfig(position - 1, signalsToAdd);
            CreateSignalsWithParams(lineIdx, unit, position);

            // Re-sorting puts the new block at its configIDs, so position and configID match
            // again.
            this.mInternal.MbsObjects = this.mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            this.mExternal._paObjects = this.mExternal._paObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates one indoor-unit block in both halves from configID onward, or appends it when
        /// configID is -1. PAC units skip the three discharge signals on both sides, giving 25
        /// objects per half instead of 28, which keeps the halves the same length. The consumption
        /// indices have names and addresses but are not created here.
        /// </summary>
        private void CreateSignalsWithParams(int lineIdx, PAUnit unit, int configID = -1)
        {
            int startConfigID = configID;
            if (configID == -1)
            {
                configID = this.mInternal.MbsObjects.Count;
            }

            int unitIdx = unit.idx;
            PAUnitType type = unit.type;
            //MBS
            #region internal
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_ONOFF, configID++, 16, 0, -1, 2, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_MODE, configID++, 16, 0, -1, 2, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_FANSPEED, configID++, 16, 0, -1, 2, true, false, false);
            // Vane position uses remap 7 and occupancy uses remap 8, so Modbus values are
            // renumbered into line values as set up in InitializeConversions.
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_VANEPOS, configID++, 16, 0, -1, 2, true, false, false, 7);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_SETPOINT, configID++, 16, 1, -1, 2, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_AMBTEMP_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_REMOTECONTROL, configID++, 16, 0, -1, 1, true, false, false);

            //ONLY VRF UNITS
            if (type != PAUnitType.PAC)
            {
                CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_DISCH_SETP_COOL, configID++, 16, 1, -1, 2, true, false, false, 9);
                CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_DISCH_SETP_HEAT, configID++, 16, 1, -1, 2, true, false, false, 9);
                CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_DISCH_CURRTEMP_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            }

            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_HEAT_EXCHANGTEMP_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_HEAT_SETP_UPLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_HEAT_SETP_LOWLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_COOL_SETP_UPLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_COOL_SETP_LOWLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_DRY_SETP_UPLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_DRY_SETP_LOWLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_AUTO_SETP_UPLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_AUTO_SETP_LOWLIMIT_S, configID++, 16, 1, -1, 0, true, false, false, 9);

            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_UNIT_ERRORCODE_S, configID++, 16, 0, -1, 0, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_FILTERALARM_S, configID++, 16, 0, -1, 0, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_FILTERRESET, configID++, 16, 0, -1, 1, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_COMMERROR_S, configID++, 16, 0, -1, 0, true, false, false);

            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_ALLOW_ONOFF, configID++, 16, 0, -1, 2, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_ALLOW_MODE, configID++, 16, 0, -1, 2, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_ALLOW_SETPOINT, configID++, 16, 0, -1, 2, true, false, false);

            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_UNITTYPE_S, configID++, 16, 0, -1, 0, true, false, false);
            CreatePAMBSObject(lineIdx, unitIdx, -1, SIG_MBS_PA_IU_OCCUPANCY, configID++, 16, 0, -1, 2, true, false, false, 8);
            // Here the reset reads _paObjects.Count, while the start uses MbsObjects.Count. For an
            // append (-1), both lists must have had the same length before the internal objects
            // were added.
            if (startConfigID == -1)
            {
                configID = mExternal._paObjects.Count;
            }
            else
            {
                configID = startConfigID;
            }
            #endregion
            #region external
            // Line objects pair with Modbus objects by creation order, so the nth line call
            // belongs to the nth Modbus call above. Example: the fifth Modbus object (setpoint)
            // pairs with line signal 2 and spec 4, whose conversion 9 mirrors the Modbus side's
            // ten-times scaling.
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 0, 0);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 1, 1);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 3, 2);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 4, 3, 7, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 2, 4, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 5, 5, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, false, 6, 6);
            //ONLY VRF UNITS
            if (type != PAUnitType.PAC)
            {
                // These three are created only for non-PAC units, in step with the three discharge
                // objects on the Modbus side, so the pairing after them stays aligned.
                mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 7, 7, 9, true);
                mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 8, 8, 9, true);
                mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 9, 9, 9, true);
            }
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 10, 10, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 11, 11, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 12, 12, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 13, 13, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 14, 14, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 15, 15, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 16, 16, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 17, 17, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 18, 18, 9, true);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 19, 19);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 20, 20);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, false, 21, 21);
            // Positions 22..27 deliberately reuse the IU constants as plain numbers (26 = 26, 25 =
            // 25) so that the unit-type, comm-error and allow signals pair up with the Modbus
            // order above.
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, SIG_MBS_PA_IU_UNITTYPE_S, 22);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 22, 23);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 23, 24);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, 24, SIG_MBS_PA_IU_ALLOW_SETPOINT);
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, SIG_MBS_PA_IU_ALLOW_SETPOINT, SIG_MBS_PA_IU_UNITTYPE_S);
            // Occupancy carries conversion 8 with the last flag true on the line side, just as
            // vane position carries 7 and temperatures carry 9.
            mExternal.CreatePAObject(configID, configID++, lineIdx, unitIdx, -1, false, true, true, SIG_MBS_PA_IU_OCCUPANCY, SIG_MBS_PA_IU_OCCUPANCY, 8, true);
            #endregion
        }

        /// <summary>
        /// Creates one Modbus object whose configID and external ID are both idxConfig. Its enabled
        /// state, text, and register all come from the line, unit, outdoor unit and signal index,
        /// so rebuilding with the same keys gives the same address. Example: a unit setpoint is
        /// described as "Temperature Setpoint ((x10) ºC/ºF)".
        /// </summary>
        private void CreatePAMBSObject(int lineIdx, int unitIdx, int ouIndex, int idxSignal, int idxConfig, int lenBits, int format, int bit, int readWrite, bool isFixed, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // A signal starts enabled if the address store says so, which keeps the user's on/off
            // choice when signals are recreated.
            bool save = AddressesStorer.GetActiveFromUnit(true, idxSignal, unitIdx, ouIndex, lineIdx);
            // The description shown is the signal name followed by its allowed values in
            // parentheses.
            this.mInternal.CreateMBSObject(idxConfig, idxConfig, GetSignalName(lineIdx, unitIdx, ouIndex, idxSignal) + " (" + GetAllowedValues(unitIdx, ouIndex, idxSignal) + ")", save,
                    lenBits, format, GetAddressFromSignal(lineIdx, unitIdx, idxSignal, ouIndex), bit, readWrite, isFixed, isVirtual, isGeneral, conversionID: conversionID, conversionInverted: conversionInverted);
        }

        /// <summary>
        /// Returns the register for a signal. In CUSTOM mode a stored user address takes
        /// precedence. Otherwise the address comes from the fixed layout, and -1 is returned for an
        /// index that the matching block does not know.
        /// </summary>
        private int GetAddressFromSignal(int lineIdx, int IUIdx, int signalSpecIndex = 0, int OUIdx = -1)
        {
            // Only addresses stored with the custom flag (the last argument, true) are used here;
            // StoreUserAddress writes that entry only in CUSTOM mode.
            if (this.mInternal.AddressMode == MBSAddressMode.CUSTOM && AddressesStorer.Contains(signalSpecIndex, IUIdx, OUIdx, lineIdx, true))
            {
                return Convert.ToInt32(AddressesStorer.GetAddress(signalSpecIndex, IUIdx, OUIdx, lineIdx, true));
            }
            int index;
            // The branch is chosen by unit and outdoor unit only. lineIdx adds 10000 per line to
            // unit and outdoor-unit signals but is ignored for globals.
            if (IUIdx == -1 && OUIdx == -1)
            {
                switch (signalSpecIndex)
                { // GLOBALS                
                    case SIG_MBS_PA_ALL_OCC_COOLSETP:
                        index = 0;
                        break;
                    case SIG_MBS_PA_ALL_OCC_HEATSETP:
                        index = 1;
                        break;
                    case SIG_MBS_PA_ALL_UNOCC_COOLSETP:
                        index = 2;
                        break;
                    case SIG_MBS_PA_ALL_UNOCC_HEATSETP:
                        index = 3;
                        break;
                    case SIG_MBS_PA_ALL_OCC_CONTCHECK:
                        index = 4;
                        break;
                    case SIG_MBS_PA_ALL_OCC_DEADBAND:
                        index = 5;
                        break;
                    case SIG_MBS_PA_ALL_ON:
                        index = 6;
                        break;
                    case SIG_MBS_PA_ALL_OFF:
                        index = 7;
                        break;
                    case SIG_MBS_PA_ALL_MODE_AUTO:
                        index = 8;
                        break;
                    case SIG_MBS_PA_ALL_MODE_HEAT:
                        index = 9;
                        break;
                    case SIG_MBS_PA_ALL_MODE_DRY:
                        index = 10;
                        break;
                    case SIG_MBS_PA_ALL_MODE_FAN:
                        index = 11;
                        break;
                    case SIG_MBS_PA_ALL_MODE_COOL:
                        index = 12;
                        break;
                    case SIG_MBS_PA_ALL_FANSPEED_AUTO:
                        index = 13;
                        break;
                    case SIG_MBS_PA_ALL_FANSPEED_LOW:
                        index = 14;
                        break;
                    case SIG_MBS_PA_ALL_FANSPEED_MED:
                        index = 15;
                        break;
                    case SIG_MBS_PA_ALL_FANSPEED_HIGH:
                        index = 16;
                        break;
                    case SIG_MBS_PA_ALL_VANE_STOP:
                        index = 17;
                        break;
                    case SIG_MBS_PA_ALL_VANE_POS1:
                        index = 18;
                        break;
                    case SIG_MBS_PA_ALL_VANE_POS2:
                        index = 19;
                        break;
                    case SIG_MBS_PA_ALL_VANE_POS3:
                        index = 20;
                        break;
                    case SIG_MBS_PA_ALL_VANE_POS4:
                        index = 21;
                        break;
                    case SIG_MBS_PA_ALL_VANE_POS5:
                        index = 22;
                        break;
                    case SIG_MBS_PA_ALL_VANE_SWING:
                        index = 23;
                        break;
                    case SIG_MBS_PA_ALL_SETPOINT:
                        index = 24;
                        break;
                    default:
                        return -1;
                }
                // Global signals sit at registers 0..24 with no line or unit offset, matching the
                // order of the SIG_MBS_PA_ALL_* constants.
                return index;
            }
            if (OUIdx != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_OU_COMMERROR_S:
                        index = 0;
                        break;
                    case SIG_MBS_PA_OU_DEMANDLIMIT_S:
                        index = 1;
                        break;
                    case SIG_MBS_PA_OU_HIGHPRESSURE_S:
                        index = 2;
                        break;
                    case SIG_MBS_PA_OU_LOWPRESSURE_S:
                        index = 3;
                        break;
                    case SIG_MBS_PA_OU_COMPRESS1:
                        index = 4;
                        break;
                    case SIG_MBS_PA_OU_COMPRESS2:
                        index = 5;
                        break;
                    case SIG_MBS_PA_OU_COMPRESS3:
                        index = 6;
                        break;
                    // Index 7 is mapped here, although CreateThisOUSignals creates only 0 to 6. It
                    // would land at offset 7 of the outdoor unit's 25 registers.
                    case SIG_MBS_PA_OU_KWH:
                        index = 7;
                        break;
                    default:
                        return -1;
                }
                // Outdoor-unit register: 7000 + 25 per OU (counting from 1) + 10000 per line +
                // signal index. Example: line 0, OU 2, low pressure (index 3) gives 3*25 + 7000 +
                // 3 = 7078. Each OU owns 25 registers, so OU indices up to 79 stay below 9000 in
                // line 0.
                return ((OUIdx + 1) * 25) + (lineIdx * 10000) + 7000 + index;
            }
            if (IUIdx != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_IU_ONOFF:
                        index = 0;
                        break;
                    case SIG_MBS_PA_IU_MODE:
                        index = 1;
                        break;
                    case SIG_MBS_PA_IU_FANSPEED:
                        index = 2;
                        break;
                    case SIG_MBS_PA_IU_VANEPOS:
                        index = 3;
                        break;
                    case SIG_MBS_PA_IU_SETPOINT:
                        index = 4;
                        break;
                    case SIG_MBS_PA_IU_AMBTEMP_S:
                        index = 5;
                        break;
                    case SIG_MBS_PA_IU_REMOTECONTROL:
                        index = 6;
                        break;
                    case SIG_MBS_PA_IU_DISCH_SETP_COOL:
                        index = 7;
                        break;
                    case SIG_MBS_PA_IU_DISCH_SETP_HEAT:
                        index = 8;
                        break;
                    case SIG_MBS_PA_IU_DISCH_CURRTEMP_S:
                        index = 9;
                        break;
                    case SIG_MBS_PA_IU_HEAT_EXCHANGTEMP_S:
                        index = 10;
                        break;
                    case SIG_MBS_PA_IU_HEAT_SETP_UPLIMIT_S:
                        index = 11;
                        break;
                    case SIG_MBS_PA_IU_HEAT_SETP_LOWLIMIT_S:
                        index = 12;
                        break;
                    case SIG_MBS_PA_IU_COOL_SETP_UPLIMIT_S:
                        index = 13;
                        break;
                    case SIG_MBS_PA_IU_COOL_SETP_LOWLIMIT_S:
                        index = 14;
                        break;
                    case SIG_MBS_PA_IU_DRY_SETP_UPLIMIT_S:
                        index = 15;
                        break;
                    case SIG_MBS_PA_IU_DRY_SETP_LOWLIMIT_S:
                        index = 16;
                        break;
                    case SIG_MBS_PA_IU_AUTO_SETP_UPLIMIT_S:
                        index = 17;
                        break;
                    case SIG_MBS_PA_IU_AUTO_SETP_LOWLIMIT_S:
                        index = 18;
                        break;
                    case SIG_MBS_PA_IU_UNIT_ERRORCODE_S:
                        index = 19;
                        break;
                    case SIG_MBS_PA_IU_FILTERALARM_S:
                        index = 20;
                        break;
                    case SIG_MBS_PA_IU_FILTERRESET:
                        index = 21;
                        break;
                    case SIG_MBS_PA_IU_COMMERROR_S:
                        index = 22;
                        break;
                    case SIG_MBS_PA_IU_ALLOW_ONOFF:
                        index = 23;
                        break;
                    case SIG_MBS_PA_IU_ALLOW_MODE:
                        index = 24;
                        break;
                    case SIG_MBS_PA_IU_ALLOW_SETPOINT:
                        index = 25;
                        break;
                    case SIG_MBS_PA_IU_UNITTYPE_S:
                        index = 26;
                        break;
                    case SIG_MBS_PA_IU_OCCUPANCY:
                        index = 27;
                        break;

                    // Offsets 28 to 30 fit inside each unit's 100 registers.
                    // CreateSignalsWithParams does not create these signals.
                    case SIG_MBS_PA_IU_CONSUMP_YESTERDAY_S:
                        index = 28;
                        break;
                    case SIG_MBS_PA_IU_CONSUMP_TODAY_S:
                        index = 29;
                        break;
                    case SIG_MBS_PA_IU_CONSUMP_TOTAL_S:
                        index = 30;
                        break;
                    default:
                        return -1;
                }
                // Indoor-unit register: 100 per unit (counting from 1) + 10000 per line + signal
                // index. Example: line 1, unit 5, setpoint (index 4) gives 600 + 10000 + 4 =
                // 10604. Unit 0 starts at 100, so the global block 0..24 never overlaps it. With
                // 100 registers per unit, unit 69 reaches 7000 and runs into the OU block at 7025
                // and above.
                return ((IUIdx + 1) * 100) + (lineIdx * 10000) + index;
            }
            // Reached only when IUIdx is -1 but OUIdx is not, which the earlier branches already
            // catch, so in practice this returns for no input.
            return 0;
        }

        /// <summary>
        /// Returns how many slots one unit block needs, using signal-index constants whose values
        /// equal those counts.
        /// </summary>
        private int GetSignalsToAdd(PAUnit unit)
        {
            if (unit.type != PAUnitType.PAC)
            {
                // Counts used to open the gap for a unit: 28 for VRF units and 25 for PAC units,
                // which leave out the three discharge signals. These must match the objects
                // CreateSignalsWithParams adds: 28 Modbus and 28 line objects, or 25 of each.
                return SIG_MBS_PA_IU_CONSUMP_YESTERDAY_S;
            }
            return SIG_MBS_PA_IU_ALLOW_SETPOINT;
        }

        /// <summary>
        /// Returns one past the highest configID among objects on the same line whose unitID is
        /// below selectedUnit, or 0 when there are none. Outdoor-unit objects have unitID -1 and
        /// count as below any unit. Example: an OU block at 25 to 31 and unit 0 at 32 to 59 give 60
        /// for unit 1.
        /// </summary>
        private int CalculteIdToInsert(int lineIdx, int selectedUnit)
        {
            List<PAObject> indexPopulatedSignals = this.mExternal._paObjects.Where(x => x.lineIdx == lineIdx && x.unitID < selectedUnit).ToList();
            if (indexPopulatedSignals.Count == 0)
            {
                return 0;
            }
            return indexPopulatedSignals.OrderByDescending(x => x.configID).First().configID + 1;
        }
        #region specificFunctions
        public override List<int> GetListVisibleCols()
        {
            // Internal columns are reported first from 0, then external ones shifted by the
            // internal column count, the same offset used for every cell index in this class.
            List<int> values = new List<int>();
            int startIndex = 0;
            this.mInternal.GetVisibleColumns(values, startIndex);
            startIndex += this.mInternal.columnsCount;
            this.mExternal.GetVisibleColumns(values, startIndex);
            return values;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            // ConversionsEnabled returns false here, so the list comes back empty.
            if (ConversionsEnabled())
            {
                columns.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return columns;
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            // Columns past both halves, such as conversion columns, allow multi-change by default.
            bool res = true;
            if (columnIndex < this.mInternal.columnsCount)
            {
                res = this.mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < this.mInternal.columnsCount + this.mExternal.columnsCount)
            {
                res = this.mExternal.CheckColumnMultiselect(columnIndex - this.mInternal.columnsCount);
            }
            return res;
        }
        public override bool IsEnabledObject(int objectID)
        {
            // objectID is used as a position in _paObjects, so it must be a pair index, not a grid
            // row number.
            if (this.mExternal.IsEnabledDevice(this.mExternal._paObjects[objectID]))
            {
                return true;
            }
            return false;
        }
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the Modbus half is asked, whatever the column, and its answer is returned
            // unchanged.
            if (!this.mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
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
            return this.mInternal;
        }

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            // The text depends on the line signal index, outdoor unit, unit and the current
            // temperatureMode, which UpdateTemperatureMode leaves unchanged.
            PAObject auxPAObject = this.mExternal._paObjects[objIndex];
            return JalvirixPA.GetSignalAllowedValues(auxPAObject.signalIndex, auxPAObject.ouID, auxPAObject.unitID, this.mExternal.temperatureMode);
        }

        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            // The Modbus tooltip is looked up through the paired line object, because it holds the
            // unit, outdoor unit and signalSpecIndex. Example: unit 3, outdoor unit -1, spec 0
            // gives "0-Off, 1-On".
            PAObject auxPAObject = this.mExternal._paObjects[objIndex];
            return GetAllowedValues(auxPAObject.unitID, auxPAObject.ouID, auxPAObject.signalSpecIndex);
        }

        private string GetAllowedValues(int IUIdx, int OUIdx, int signalSpecIndex)
        {
            // Uses the same three-way branching as GetAddressFromSignal: both -1 means global,
            // then outdoor unit, then indoor unit. An unknown index gives "". The parameter order
            // is unit, outdoor unit, signal index, unlike GetSignalName.
            if (IUIdx == -1 && OUIdx == -1)
            { // GLOBALS                
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_ALL_OCC_COOLSETP:
                        return "(x10) -15..60ºC/4..140ºF";
                    case SIG_MBS_PA_ALL_OCC_HEATSETP:
                        return "(x10) -15..60ºC/4..140ºF";
                    case SIG_MBS_PA_ALL_UNOCC_COOLSETP:
                        return "(x10) -15..60ºC/4..140ºF";
                    case SIG_MBS_PA_ALL_UNOCC_HEATSETP:
                        return "(x10) -15..60ºC/4..140ºF";
                    case SIG_MBS_PA_ALL_OCC_CONTCHECK:
                        return "0-Disabled, 1-Enabled";
                    case SIG_MBS_PA_ALL_OCC_DEADBAND:
                        return "0-Off,1-Current mode";
                    case SIG_MBS_PA_ALL_ON:
                        return "1-Set the units On";
                    case SIG_MBS_PA_ALL_OFF:
                        return "1-Set the units Off";
                    case SIG_MBS_PA_ALL_MODE_AUTO:
                        return "1-Set Auto Mode";
                    case SIG_MBS_PA_ALL_MODE_HEAT:
                        return "1-Set Heat Mode";
                    case SIG_MBS_PA_ALL_MODE_DRY:
                        return "1-Set Dry Mode";
                    case SIG_MBS_PA_ALL_MODE_FAN:
                        return "1-Set Fan Mode";
                    case SIG_MBS_PA_ALL_MODE_COOL:
                        return "1-Set Cool Mode";
                    case SIG_MBS_PA_ALL_FANSPEED_AUTO:
                        return "1-Set Fan Speed Auto";
                    case SIG_MBS_PA_ALL_FANSPEED_LOW:
                        return "1-Set Fan Speed Low";
                    case SIG_MBS_PA_ALL_FANSPEED_MED:
                        return "1-Set Fan Speed Med";
                    case SIG_MBS_PA_ALL_FANSPEED_HIGH:
                        return "1-Set Fan Speed High";
                    case SIG_MBS_PA_ALL_VANE_STOP:
                        return "1-Set Vanes Stop";
                    case SIG_MBS_PA_ALL_VANE_POS1:
                        return "1-Set Vanes Pos1";
                    case SIG_MBS_PA_ALL_VANE_POS2:
                        return "1-Set Vanes Pos2";
                    case SIG_MBS_PA_ALL_VANE_POS3:
                        return "1-Set Vanes Pos3";
                    case SIG_MBS_PA_ALL_VANE_POS4:
                        return "1-Set Vanes Pos4";
                    case SIG_MBS_PA_ALL_VANE_POS5:
                        return "1-Set Vanes Pos5";
                    case SIG_MBS_PA_ALL_VANE_SWING:
                        return "1-Set Vanes Swing";
                    case SIG_MBS_PA_ALL_SETPOINT:
                        return "x10ºC/ºF";
                    default:
                        return "";
                }
            }
            if (OUIdx != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_OU_COMMERROR_S:
                        return "0-No error,1-Error";
                    case SIG_MBS_PA_OU_DEMANDLIMIT_S:
                        return "0..200 % - 255-No limit";
                    case SIG_MBS_PA_OU_HIGHPRESSURE_S:
                        return "(x10) bar";
                    case SIG_MBS_PA_OU_LOWPRESSURE_S:
                        return "(x10) bar";
                    case SIG_MBS_PA_OU_COMPRESS1:
                        return "0..16777215 hours";
                    case SIG_MBS_PA_OU_COMPRESS2:
                        return "0..16777215 hours";
                    case SIG_MBS_PA_OU_COMPRESS3:
                        return "0..16777215 hours";
                    case SIG_MBS_PA_OU_KWH:
                        return "kWh";
                    default:
                        return "";
                }
            }
            if (IUIdx != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_IU_ONOFF:
                        return "0-Off, 1-On";
                    case SIG_MBS_PA_IU_MODE:
                        return "0-Auto,1-Heat,2-Dry,3-Fan,4-Cool,5-AutoHeat,6-AutoCool";
                    case SIG_MBS_PA_IU_FANSPEED:
                        return "0-Auto,1-Low,2-Low+,3-Med,4-Med+,5-High";
                    case SIG_MBS_PA_IU_VANEPOS:
                        return "0-Stop,1-Pos1,2-Pos2,3-Pos3,4-Pos4,5-Pos5,10-Swing";
                    case SIG_MBS_PA_IU_SETPOINT:
                        return "(x10) ºC/ºF";
                    case SIG_MBS_PA_IU_AMBTEMP_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_REMOTECONTROL:
                        return "0-Body sensor,1-Remote control sensor";
                    case SIG_MBS_PA_IU_DISCH_SETP_COOL:
                        return "(x10) -10..10ºC/13..50ºF";
                    case SIG_MBS_PA_IU_DISCH_SETP_HEAT:
                        return "(x10) -10..10ºC/13..50ºF";
                    case SIG_MBS_PA_IU_DISCH_CURRTEMP_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_HEAT_EXCHANGTEMP_S:
                        return "(x10) -1..26ºC/30..79ºF";
                    case SIG_MBS_PA_IU_HEAT_SETP_UPLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_HEAT_SETP_LOWLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_COOL_SETP_UPLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_COOL_SETP_LOWLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_DRY_SETP_UPLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_DRY_SETP_LOWLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_AUTO_SETP_UPLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_AUTO_SETP_LOWLIMIT_S:
                        return "(x10) -35..92,5ºC/-31..198,5ºF";
                    case SIG_MBS_PA_IU_UNIT_ERRORCODE_S:
                        return "0-No Error,X-Error(0..255)";
                    case SIG_MBS_PA_IU_FILTERALARM_S:
                        return "0-Normal,1-Alarm";
                    case SIG_MBS_PA_IU_FILTERRESET:
                        return "0-No reset,1-Reset";
                    case SIG_MBS_PA_IU_COMMERROR_S:
                        return "0-No error,1-Error";
                    case SIG_MBS_PA_IU_ALLOW_ONOFF:
                        return "0-Allow,1-Not allow";
                    case SIG_MBS_PA_IU_ALLOW_MODE:
                        return "0-Allow,1-Not allow";
                    case SIG_MBS_PA_IU_ALLOW_SETPOINT:
                        return "0-Allow,1-Not allow";
                    case SIG_MBS_PA_IU_UNITTYPE_S:
                        return "0-Not Defined,1-TBD,2-GHP,3-PAC,4-VRF";
                    case SIG_MBS_PA_IU_OCCUPANCY:
                        return "1-Occupied, 2-Unoccupied, 3-Disable";

                    case SIG_MBS_PA_IU_CONSUMP_YESTERDAY_S:
                        return "kWh";
                    case SIG_MBS_PA_IU_CONSUMP_TODAY_S:
                        return "kWh";
                    case SIG_MBS_PA_IU_CONSUMP_TOTAL_S:
                        return "kWh";
                    default:
                        return "";
                }
            }
            return "";
        }

        private string GetSignalName(int lineIdx, int IUIdx, int OUIndex, int signalSpecIndex)
        {
            // Chooses the name with the same global, outdoor and indoor branching. lineIdx is not
            // read, so names are the same on every line.
            if (IUIdx == -1 && OUIndex == -1)
            { // GLOBALS                
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_ALL_OCC_COOLSETP:
                        return "Occupancy Cool Setpoint";
                    case SIG_MBS_PA_ALL_OCC_HEATSETP:
                        return "Occupancy Heat Setpoint";
                    case SIG_MBS_PA_ALL_UNOCC_COOLSETP:
                        return "Unoccupancy Cool Setpoint)";
                    case SIG_MBS_PA_ALL_UNOCC_HEATSETP:
                        return "Unoccupancy Heat Setpoint";
                    case SIG_MBS_PA_ALL_OCC_CONTCHECK:
                        return "Occupancy Continuous Check";
                    case SIG_MBS_PA_ALL_OCC_DEADBAND:
                        return "Unoccupancy Deadband Action";
                    case SIG_MBS_PA_ALL_ON:
                        return "On (all the units)";
                    case SIG_MBS_PA_ALL_OFF:
                        return "Off (all the units)";
                    case SIG_MBS_PA_ALL_MODE_AUTO:
                        return "Operation Mode Auto (all the units)";
                    case SIG_MBS_PA_ALL_MODE_HEAT:
                        return "Operation Mode Heat (all the units";
                    case SIG_MBS_PA_ALL_MODE_DRY:
                        return "Operation Mode Dry (all the units)";
                    case SIG_MBS_PA_ALL_MODE_FAN:
                        return "Operation Mode Fan (all the units)";
                    case SIG_MBS_PA_ALL_MODE_COOL:
                        return "Operation Mode Cool (all the units)";
                    case SIG_MBS_PA_ALL_FANSPEED_AUTO:
                        return "Fan Speed Auto (all the units)";
                    case SIG_MBS_PA_ALL_FANSPEED_LOW:
                        return "Fan Speed Low (all the units)";
                    case SIG_MBS_PA_ALL_FANSPEED_MED:
                        return "Fan Speed Med (all the units)";
                    case SIG_MBS_PA_ALL_FANSPEED_HIGH:
                        return "Fan Speed High (all the units)";
                    case SIG_MBS_PA_ALL_VANE_STOP:
                        return "Vanes Stop (all the units)";
                    case SIG_MBS_PA_ALL_VANE_POS1:
                        return "Vanes Position 1 (all the units)";
                    case SIG_MBS_PA_ALL_VANE_POS2:
                        return "Vanes Position 2 (all the units)";
                    case SIG_MBS_PA_ALL_VANE_POS3:
                        return "Vanes Position 3 (all the units)";
                    case SIG_MBS_PA_ALL_VANE_POS4:
                        return "Vanes Position 4 (all the units)";
                    case SIG_MBS_PA_ALL_VANE_POS5:
                        return "Vanes Position 5 (all the units)";
                    case SIG_MBS_PA_ALL_VANE_SWING:
                        return "Vanes Swing (all the units)";
                    case SIG_MBS_PA_ALL_SETPOINT:
                        return "Temperature Setpoint (all units)";
                    default:
                        return "";
                }
            }
            if (OUIndex != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_OU_COMMERROR_S:
                        return "Communication Error OU";
                    case SIG_MBS_PA_OU_DEMANDLIMIT_S:
                        return "Demand Limit. Ratio";
                    case SIG_MBS_PA_OU_HIGHPRESSURE_S:
                        return "High Pressure Sensor";
                    case SIG_MBS_PA_OU_LOWPRESSURE_S:
                        return "Low Pressure Sensor";
                    case SIG_MBS_PA_OU_COMPRESS1:
                        return "Compressor 1 Operation Time";
                    case SIG_MBS_PA_OU_COMPRESS2:
                        return "Compressor 2 Operation Time";
                    case SIG_MBS_PA_OU_COMPRESS3:
                        return "Compressor 3 Operation Time";
                    case SIG_MBS_PA_OU_KWH:
                        return "kWh";
                    default:
                        return "";
                }
            }
            if (IUIdx != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_MBS_PA_IU_ONOFF:
                        return "On/Off";
                    case SIG_MBS_PA_IU_MODE:
                        return "Operation Mode";
                    case SIG_MBS_PA_IU_FANSPEED:
                        return "Fan Speed";
                    case SIG_MBS_PA_IU_VANEPOS:
                        return "Vane Position";
                    case SIG_MBS_PA_IU_SETPOINT:
                        return "Temperature Setpoint";
                    case SIG_MBS_PA_IU_AMBTEMP_S:
                        return "Ambient Temperature";
                    case SIG_MBS_PA_IU_REMOTECONTROL:
                        return "Wired Remote Controller";
                    case SIG_MBS_PA_IU_DISCH_SETP_COOL:
                        return "Discharge Setpoint Temp. Cool";
                    case SIG_MBS_PA_IU_DISCH_SETP_HEAT:
                        return "Discharge Setpoint Temp. Heat";
                    case SIG_MBS_PA_IU_DISCH_CURRTEMP_S:
                        return "Discharge Current Temp.";
                    case SIG_MBS_PA_IU_HEAT_EXCHANGTEMP_S:
                        return "Heat Exchanger Temp.";
                    case SIG_MBS_PA_IU_HEAT_SETP_UPLIMIT_S:
                        return "Heat Setpoint Up Limit";
                    case SIG_MBS_PA_IU_HEAT_SETP_LOWLIMIT_S:
                        return "Heat Setpoint Low Limit";
                    case SIG_MBS_PA_IU_COOL_SETP_UPLIMIT_S:
                        return "Cool Setpoint Up Limit";
                    case SIG_MBS_PA_IU_COOL_SETP_LOWLIMIT_S:
                        return "Cool Setpoint Low Limit";
                    case SIG_MBS_PA_IU_DRY_SETP_UPLIMIT_S:
                        return "Dry Setpoint Up Limit";
                    case SIG_MBS_PA_IU_DRY_SETP_LOWLIMIT_S:
                        return "Dry Setpoint Low Limit";
                    case SIG_MBS_PA_IU_AUTO_SETP_UPLIMIT_S:
                        return "Auto Setpoint Up Limit";
                    case SIG_MBS_PA_IU_AUTO_SETP_LOWLIMIT_S:
                        return "Auto Setpoint Low Limit";
                    case SIG_MBS_PA_IU_UNIT_ERRORCODE_S:
                        return "Unit Error code";
                    case SIG_MBS_PA_IU_FILTERALARM_S:
                        return "Filter Alarm";
                    case SIG_MBS_PA_IU_FILTERRESET:
                        return "Filter Alarm Reset";
                    case SIG_MBS_PA_IU_COMMERROR_S:
                        return "Communication Error IU";
                    case SIG_MBS_PA_IU_ALLOW_ONOFF:
                        return "Allow On/Off from RC";
                    case SIG_MBS_PA_IU_ALLOW_MODE:
                        return "Allow Mode from RC";
                    case SIG_MBS_PA_IU_ALLOW_SETPOINT:
                        return "Allow Setpoint from RC";
                    case SIG_MBS_PA_IU_UNITTYPE_S:
                        return "Unit Type";
                    case SIG_MBS_PA_IU_OCCUPANCY:
                        return "Occupancy";
                    case SIG_MBS_PA_IU_CONSUMP_YESTERDAY_S:
                        return "Consumption Yesterday";
                    case SIG_MBS_PA_IU_CONSUMP_TODAY_S:
                        return "Consumption Today";
                    case SIG_MBS_PA_IU_CONSUMP_TOTAL_S:
                        return "Consumption Total";
                    default:
                        return "";
                }
            }
            return "";
        }
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        public override void RecreateSignals(Version projVersion)
        {
            // Conversions are reset first because the rebuilt signals refer to operation indices
            // 0..9 by position.
            InitializeConversions();
            // Taken before InitializeSignals replaces the lists, so the old enabled flags can be
            // matched afterwards.
            List<MbsObject> backupMBSObjects = mInternal.MbsObjects.ToList();
            List<PAObject> backupPAObjects = mExternal._paObjects.ToList();

            // The stored line list is passed as sender, so the current lines and units decide
            // which blocks exist after the rebuild.
            InitializeSignals(mExternal._linesList, new EventArgs());
            // Only the enabled flag is carried over, by matching line, unit, OU and both signal
            // indices. Old signals that no longer match are dropped.
            RestoreUserConfig(backupMBSObjects, backupPAObjects);
            return;
        }

        private void RestoreUserConfig(List<MbsObject> _userMBSObjects, List<PAObject> _userPAObjects)
        {
            // Each old pair is looked up in the rebuilt line list, and its enabled flag is copied
            // onto the Modbus object at the same position. This relies on the new lists being
            // aligned. When several old entries match one new object, the last one processed wins.
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                // Assumes the backup lists are paired and the same length, with _userPAObjects[i]
                // belonging to _userMBSObjects[i].
                int newID = mExternal._paObjects.FindIndex(x => x.lineIdx == _userPAObjects[i].lineIdx
                                                                && x.unitID == _userPAObjects[i].unitID
                                                                && x.ouID == _userPAObjects[i].ouID
                                                                && x.signalSpecIndex == _userPAObjects[i].signalSpecIndex
                                                                && x.signalIndex == _userPAObjects[i].signalIndex);
                if (newID != -1)
                {
                    MbsObject aux = new MbsObject(mInternal.MbsObjects[newID]);
                    aux.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal.MbsObjects[newID] = aux;
                }

            }
        }

        private void InitializeConversions()
        {
            this.mOperations.Clear();
            this.mFilters.Clear();
            // The position in mOperations is the conversion ID used by CreatePAMBSObject and
            // CreatePAObject, so the order must stay the same: 0..8 are lookup remaps with the
            // same number, and 9 is arithmetic.
            this.mOperations.Add(JalvirixConversion.CreateConversion(0, Enums.ConversionType.LUT_REMAP, 0, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(1, Enums.ConversionType.LUT_REMAP, 1, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(2, Enums.ConversionType.LUT_REMAP, 2, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(3, Enums.ConversionType.LUT_REMAP, 3, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(4, Enums.ConversionType.LUT_REMAP, 4, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(5, Enums.ConversionType.LUT_REMAP, 5, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(6, Enums.ConversionType.LUT_REMAP, 6, 4, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(7, Enums.ConversionType.LUT_REMAP, 7, 0, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(8, Enums.ConversionType.LUT_REMAP, 8, 0, 0, 0));
            this.mOperations.Add(JalvirixConversion.CreateConversion(9, Enums.ConversionType.ARITH, -1, 1, 0, 0));

            // Each remap is created with the same number that the matching LUT_REMAP operation
            // passes as its third argument. CreateConversionsTable points activeMappings at this
            // list.
            this.mRemappings.Clear();
            // Remaps 0..6 each turn an input of 1 into one fixed output (1, 0, 2..6). This lets a
            // global "set" register write a single mode, fan or vane value.
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(0, 1, 0, 0, new float[] { 1.0f }, new float[] { 1.0f }));
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(1, 1, 0, 0, new float[] { 1.0f }, new float[] { 0f }));
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(2, 1, 0, 0, new float[] { 1.0f }, new float[] { 2f }));
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1.0f }, new float[] { 3f }));
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0, 0, new float[] { 1.0f }, new float[] { 4f }));
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1.0f }, new float[] { 5f }));
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1.0f }, new float[] { 6f }));
            // Translates vane positions between the two numberings: 0..5 map to 0,2..6 and swing
            // (10) maps to 1, matching the allowed values shown for vane position.
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(7, 7, 0, 0, new float[] {0,1,2,3,4,5,10 }, new float[] {0,2,3,4,5,6,1 }));
            // Translates occupancy 1, 2, 3 to 1, 2, 0, so "Disable" (3) becomes 0.
            this.mRemappings.Add(JalvirixConversion.CreateRemapping(8, 3, 0, 0, new float[] {1,2,3 }, new float[] {1,2,0}));
        }

        #endregion
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            // Example: rows 30 and 31 of one unit get no border between them, while row 32,
            // starting the next unit, gets one. An index past the end is caught, logged and
            // answered with false.
            try
            {
                // No border after the last row; otherwise a border is drawn wherever the unit or
                // OU changes between lastIndex and cfgID.
                if (cfgID == mExternal._paObjects.Count)
                {
                    return false;
                }
                if (mExternal._paObjects[cfgID].unitID != mExternal._paObjects[lastIndex].unitID || mExternal._paObjects[cfgID].ouID != mExternal._paObjects[lastIndex].ouID)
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
            tempDataRow = this.mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            return tempDataRow;
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            tempDataRow = this.mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
            return tempDataRow;
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            // Columns beyond both halves are accepted without checks. The isCorrect result from
            // either half is discarded.
            errorMessage = "";
            RowValidation isCorrect;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out isCorrect);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                // External column indices are relative to the start of the external section.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out isCorrect);
            }
            else
            {
                return true;
            }
        }

        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            // Shows a warning when the connected device reports compatibility ID 42, Media is not
            // 1, and the project allows two lines.
            if (connectedDevice != null && Convert.ToInt32(connectedDevice.compID) == 42 && this.mInternal.Media != 1 && mExternal.maxLines == 2)
            {
                // Returning true only asks the caller to show the message, and nothing in the
                // project is changed.
                message = Properties.Resources.message_low_mbs;
                return true;
            }
            return false;
        }

        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            // objCfgId is used as a position in _paObjects, so it must be the row's pair index.
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._paObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
