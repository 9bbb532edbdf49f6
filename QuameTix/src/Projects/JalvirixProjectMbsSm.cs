/*
 * Keeps two index-aligned signal lists, mInternal.MbsObjects and mExternal._smObjects, and fills
 * them from the SM unit list. The lists hold 21 broadcast signals at configIDs 0 to 20, then one
 * communication-error signal for each distinct OU index of the enabled units, then one block per
 * enabled unit, placed after every object with a lower unitID. Unit form events delete and
 * recreate the affected blocks, and the class's own deletions run from the highest configID down
 * because DeleteObject renumbers both lists after each removal. Grid code splits each row at
 * mInternal.columnsCount into an internal half and an external half. Fixed addresses are (unit +
 * 1) * 100 plus a per-signal offset unless CUSTOM mode finds a stored one, and PreXBLActions
 * builds sorted, cross-linked copies of the enabled objects.
 */
using QuameTix.Common;
using QuameTix.Enums;
using QuameTix.Protocols;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.SM;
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
    /// Both lists must change together, because code here takes a position found in one list and
    /// uses it in the other. RestoreUserConfig finds an index in _smObjects and writes MbsObjects
    /// at it, and IsEnabledObject indexes _smObjects with an MBS configID. configID is meant to
    /// equal the list position. DeleteObject renumbers to restore that, and each creator re-sorts
    /// by configID after inserting a block, so any new add or remove path has to do the same on
    /// both sides.
    /// </summary>
    public class JalvirixProjectMbsSm : JalvirixProject
    {
        //MBS SM CONSTANTS
        private const int SIG_MBS_SM_GLOBAL_ON = 20;
        /// <summary>
        /// Broadcast signal identifiers run from 20 to 39 here, with GLOBAL_ON above and
        /// OU_ADDR_ERR below at 16. GetAddressFromSignal returns the identifier itself as the
        /// address of a broadcast signal, so GLOBAL_OFF sits at address 21 unless CUSTOM mode has a
        /// stored address for it.
        /// </summary>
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
        /// Identifier values overlap between groups: 16 is both this and ERROR_SLAVE_CHILLER, and
        /// 20 is both GLOBAL_ON and COMMSTATUS. GetSignalName, GetAllowedValues and
        /// GetAddressFromSignal tell the groups apart only by whether the unit and OU indexes are
        /// -1. A lookup with the wrong indexes therefore returns the other group's text or address.
        /// </summary>
        private const int SIG_MBS_SM_GLOBAL_OU_ADDR_ERR = 16;

        /// <summary>
        /// Used only on the SM side of the per-OU signal. The MBS side of that signal is created
        /// with a literal 0 and takes its address from the OU index, not from this value.
        /// </summary>
        private const int SIG_MBS_SM_OU_COMMERR = 0;

        /// <summary>
        /// Per-unit identifiers use 0 and 2 to 44, and they are not addresses. GetAddressFromSignal
        /// maps each one to an offset from 0 to 40 within the unit's hundred, and the four mode
        /// variants share offset 1. Example: FANSPEED is 6 but sits at offset 2, so for unit index
        /// 0 its address is 102.
        /// </summary>
        private const int SIG_MBS_SM_ONOFF = 0;
        private const int SIG_MBS_SM_MODE_IUAHU = 2;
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
        private const int SIG_MBS_SM_WINDFREE = 42;
        private const int SIG_MBS_SM_AIR_CLEAN = 43;
        private const int SIG_MBS_SM_360CST_AIR_FLOW_DIRECTION = 44;

        //PROTOCOLS
        public InternalMbs mInternal;
        /// <summary>
        /// These are the two protocol halves of the project. mInternal owns the MBS objects,
        /// columns and object limit. mExternal owns the SM objects, the unit list, the unit limit
        /// and the enabled lists that PreXBLActions rebuilds.
        /// </summary>
        public ExternalSM mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        /// <summary>
        /// Its default value is 0, which is the value UpdateProjectLicense requires before it
        /// applies a license.
        /// </summary>
        private int licenseType;

        //GRIDVIEW EVENTS HANDLING
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// These events are raised by the forwarding handlers and by the unit and address-mode
        /// handlers below. Each one is invoked directly without a null check, so the grid code has
        /// to subscribe before any of those paths run.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        public override event EventHandler UpdateNeedSave;

        public override event EventHandler AutoEnumColMainHandler;

        //GENERAL CONSTANTS
        public const int GLOBAL_SIGNALS_COUNT = 21;
        /// <summary>
        /// GLOBAL_SIGNALS_COUNT, just above, is the number of objects built by
        /// CreateSignalsWithParamsBroadcast. It is also the configID where OU signals start when no
        /// OU with a lower index exists, because the broadcast block fills configIDs 0 to 20.
        /// </summary>
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// The communication object is set by InitializeExternalComms and handed to
        /// mExternal.LoadFormOptions. It stays null until InitializeExternalComms has run.
        /// </summary>
        private V6CommObject _mComm;

        public override CompId CompatibilityID
        {
            get
            {
                return CompId.SM_ACN_MBS;
            }
        }

        //CONSTRUCTOR
        public JalvirixProjectMbsSm(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // Holds the per-signal addresses and enabled flags written by StoreUserAddress.
            // CreateSMMBSObject reads active flags from it and GetAddressFromSignal reads custom
            // addresses from it. Switching to FIXED mode replaces it with an empty store.
            AddressesStorer = new StoredHvacAddresses();
            mInternal = new InternalMbs(false, initializeForm);
            // Internal protocol events are relayed through UpdateSignals, UpdateThisSignal and
            // AutoEnumRegistersHandler, which re-raise this project's own events for the grid.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            mExternal = new ExternalSM(initializeForm);
            OemCodes.Add(0);
        }

        /// <summary>
        /// The parse, XML and XBL node methods below pass straight to the matching protocol object
        /// and return its result unchanged.
        /// </summary>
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


        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Rebuilds the enabled-object lists on both sides, sorts the MBS side, cross-links the two
        /// sides and assigns conversion IDs. The full MbsObjects and _smObjects lists are only read
        /// here; every change goes to new objects in the enabled lists. If any step throws, it
        /// returns false with a resource message.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                //Create enabled versions of objects lists
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                mExternal._enabledUnitList = new List<SMUnit>();
                mExternal._enabledOUUnits = new List<SM_OUUnit>();
                mExternal._enabledSMObjects = new List<SMObject>();
                // Each enabled MBS object is copied, and its externalID is set to its position
                // among the enabled ones. The SM object at the same configuration index is
                // appended in the same step, so externalID is also the index of its SM partner in
                // _enabledSMObjects. Example: if objects 0, 3 and 5 are enabled, they get
                // externalIDs 0, 1 and 2, and _enabledSMObjects holds SM objects 0, 3 and 5.
                for (int idxConfig = 0; idxConfig < mInternal.MbsObjects.Count; idxConfig++)
                {
                    if (mInternal.MbsObjects[idxConfig].isEnabled)
                    {
                        var mbsObject = new MbsObject(mInternal.MbsObjects[idxConfig]);
                        mbsObject.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        mInternal.EnabledMbsObjects.Add(mbsObject);
                        mExternal._enabledSMObjects.Add(mExternal._smObjects[idxConfig]);
                    }
                }
                // LINQ OrderBy is stable, so sorting by bit and then by address orders the list by
                // address and keeps bit order within each address. Example: (address 10, bit 2),
                // (10, 0), (5, 1) become (5, 1), (10, 0), (10, 2). Swapping these two lines would
                // order by bit first.
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => (x.bit)).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => (x.address)).ToList();
                // After the sort, externalID still holds the pre-sort enabled index, which is the
                // SM partner's index. The partner is copied, and its externalID is set to the MBS
                // object's new sorted position, so each SM object now points back at its MBS
                // partner. In the example, the SM partner of the object at address 5 gets
                // externalID 0.
                for (int idxConfig = 0; idxConfig < mInternal.EnabledMbsObjects.Count; idxConfig++)
                {
                    int id = mInternal.EnabledMbsObjects[idxConfig].externalID;
                    if (id != -1)
                    {
                        var smObject = new SMObject(mExternal._enabledSMObjects[id]);
                        smObject.externalID = (short)idxConfig;
                        mExternal._enabledSMObjects[id] = smObject;
                    }
                }

                //refresh enabled versions of IU and OU
                CreateConversionsTable();
                mExternal.MountUnitsArray();

                // Each MBS object finds its SM partner through externalID, which is still the SM
                // index here. It takes a relative IU index when the partner has a unitID,
                // otherwise a relative OU index when it has an OUid; for broadcast signals both
                // stay -1. ConstructSMExternalID receives these indexes and the read-write flag
                // and returns the new externalID. After this loop, an MBS externalID is no longer
                // a list index.
                for (int idxConfig = 0; idxConfig < mInternal.EnabledMbsObjects.Count; idxConfig++)
                {
                    var mbsObject = new MbsObject(mInternal.EnabledMbsObjects[idxConfig]);
                    var smObject = new SMObject(mExternal._enabledSMObjects[mbsObject.externalID]);
                    int iuIndex = -1;
                    int ouIndex = -1;
                    if (smObject.unitID != -1)
                    {
                        iuIndex = JalvirixSM.GetRelativeIUIndex(smObject, mExternal._enabledUnitList);
                    }
                    else if (smObject.OUid != -1)
                    {
                        ouIndex = JalvirixSM.GetRelativeOUIndex(smObject, mExternal._enabledOUUnits);
                    }
                    mbsObject.externalID = JalvirixSM.ConstructSMExternalID(smObject, iuIndex, ouIndex, (mbsObject.readWrite == MbsReadWrite.READWRITE));
                    mInternal.EnabledMbsObjects[idxConfig] = mbsObject;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into the resource error text with a false
                // result. Enabled lists that were already built are left as they were when the
                // exception occurred.
                JalvirixLog.WriteError(ex);

                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives each enabled object a conversionID. activeConversions starts empty, and each
        /// object with filters or operations gets the ID returned by CreateConversionList, which is
        /// passed the shared activeConversions list. Objects with neither keep 255. Every MBS
        /// object is handled before any SM object.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            // activeMappings is pointed at the mRemappings list itself, not a copy, so later
            // changes to mRemappings show through it.
            activeMappings = mRemappings;
            for (int idxConfig = 0; idxConfig < mInternal.EnabledMbsObjects.Count; idxConfig++)
            {
                int newCombinationID = 255;
                if (mInternal.EnabledMbsObjects[idxConfig].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[idxConfig].operationIDs.Count > 0)
                {
                    newCombinationID = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[idxConfig].filterIDs, mInternal.EnabledMbsObjects[idxConfig].operationIDs,
                        mFilters, mOperations, activeConversions);
                }
                var mbsObject = new MbsObject(mInternal.EnabledMbsObjects[idxConfig]);
                mbsObject.conversionID = (short)newCombinationID;
                mInternal.EnabledMbsObjects[idxConfig] = mbsObject;
            }

            // mbsObjectIdx is the SM object's externalID, which PreXBLActions set to its MBS
            // partner's position in the sorted EnabledMbsObjects.
            for (int idxExt = 0; idxExt < mExternal._enabledSMObjects.Count; idxExt++)
            {
                int externalConvIndex = 255;


                int mbsObjectIdx = mExternal._enabledSMObjects[idxExt].externalID;

                if (mExternal._enabledSMObjects[idxExt].filterIDs.Count > 0
                    || mExternal._enabledSMObjects[idxExt].operationIDs.Count > 0
                    || mInternal.EnabledMbsObjects[mbsObjectIdx].filterIDs.Count > 0)
                {
                    externalConvIndex = JalvirixConversion
                        .CreateConversionList(mExternal._enabledSMObjects[idxExt].filterIDs,
                        mExternal._enabledSMObjects[idxExt].operationIDs,
                        mFilters, mOperations, activeConversions);
                }

                var newSmObject = new SMObject(mExternal._enabledSMObjects[idxExt]);
                newSmObject.conversionID = (short)externalConvIndex;
                mExternal._enabledSMObjects[idxExt] = newSmObject;
            }
        }

        /// <summary>
        /// Nothing is done after the XBL nodes are built; the method always returns true with an
        /// empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Nothing from the XBL data is applied to this project, and the result is always true.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            bool returnChecks = true;

            return returnChecks;
        }

        /// <summary>
        /// Maps a numeric license string to unit and object limits, but only while licenseType is
        /// 0. Values 4, 8, 16, 32 and 64 set maxUnits to the same number and the object limits to
        /// 250, 500, 1500, 1500 and 3000. The internal and external object limits always receive
        /// the same value. Example: "16" gives 16 units and 1500 objects on both sides.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Convert.ToInt32 throws FormatException for non-numeric text, and this method doesn't
            // catch it. A null string converts to 0 and falls into the default branch.
            int idxLicense = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (idxLicense)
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

                    case 16:
                        mExternal.maxUnits = 16;
                        mInternal.MaxObjects = 1500;
                        mExternal.maxObjects = 1500;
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

                    // Any other number, including 0, sets all three limits to -1.
                    default:
                        mExternal.maxUnits = -1;
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a license chosen by index, using the same table as UpdateProjectLicense for 4,
        /// 8, 32 and 64. Any other index sets all limits to -1. When deviceLicense is not null,
        /// that string is then passed to UpdateProjectLicense, which may replace the -1 values.
        /// Example: index 0 with deviceLicense "8" ends with 8 units and 500 objects, provided
        /// licenseType is 0.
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
        /// Counts isEnabled over the whole MbsObjects list, without the device check that
        /// CheckObjects applies.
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
        /// Returns the internal object limit set by the license methods. It is -1 after an
        /// unrecognised license.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }

        /// <summary>
        /// The switch has only a default branch, so every license string, null included, returns
        /// "-".
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (license)
            {
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Re-raises the internal grid refresh as this project's UpdateSignalsGridView, with an
        /// empty string as the sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView(String.Empty, e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The internal protocol sends the changed-cell description as the sender. The cast
            // throws InvalidCastException for any other type.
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
        /// Locks the columns the user may not edit on a grid row and returns the same row.
        /// Description, length, format, bit and read/write are always read-only. The external
        /// index, unit, IU and OU columns are read-only too, so only the address cell depends on
        /// the mode.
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
                // Addresses are editable in every mode except FIXED. In FIXED mode they come from
                // GetAddressFromSignal and are rewritten by ChangeObjectAddresses.
                newDataRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
            }
            else
            {
                newDataRow.Cells[mInternal.COL_ADDRESS].ReadOnly = false;
            }

            // External column constants count from the start of the external block, so
            // mInternal.columnsCount is added to reach the grid column. Example: with 10 internal
            // columns, an external column constant of 2 is grid column 12.
            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;

            newDataRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;

            return newDataRow;
        }

        /// <summary>
        /// Builds one grid row per object, from index 0 to ObjectsCount - 1. Each row holds the
        /// internal cells followed by the external cells, then gets its colours, its visibility and
        /// its locked columns. On any exception it returns false, sets rows to null and appends the
        /// exception text to the resource message, so the caller never receives a partial list.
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

                    // Internal cells come first, so the external half starts at
                    // mInternal.columnsCount, the split point that every other grid method here
                    // uses.
                    mInternal.PopulateRow(ref newDataRow, i, false);
                    mExternal.PopulateRow(ref newDataRow, i);
                    // ConversionsEnabled returns false in this class, so PopulateExtraParameters
                    // is not reached from here.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref newDataRow, i);
                    }

                    //BackColor
                    Color actualBackGround = GetRowBackColor(i);

                    //ForeColor
                    Color actualforeGround = GetRowForeColor(i);
                    // Background follows a fixed priority: general rows first, then virtual rows,
                    // then rows whose column 1 value converts to true get the default colour.
                    // Other rows keep their existing background, and a null column 1 value
                    // converts to false. Foreground comes from GetRowForeColor, so rows of
                    // disabled devices get the disabled fore colour whatever their background.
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
                    // The row is already in the list. DataGridViewRow is a reference type, so the
                    // visibility and read-only changes made after Add still reach the returned
                    // rows.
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
        /// Appends two conversion cells to a row: a hidden text cell holding the conversion summary
        /// string, and a text-button cell showing "-" or "Enabled". The button opens the conversion
        /// dialog for both objects of the clicked row. When the dialog saves, the handler writes
        /// the new lists into MbsObjects and _smObjects, updates both cells and raises
        /// UpdateNeedSave.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //LINK CONVERSION
            DataGridViewTextButtonCell convCell = new DataGridViewTextButtonCell();
            // The hidden cell is added just before the button cell. The click handler relies on
            // that order and reads ColumnIndex - 1 as the text cell.
            DataGridViewTextBoxCell hiddenTextParams = new DataGridViewTextBoxCell();
            hiddenTextParams.Value = "";
            convCell = new DataGridViewTextButtonCell();
            convCell.ButtonClickHandler += (object o, TextButtonEventArgs e) =>
            {
                // The button's control sits two parents below the DataGridView, so the handler
                // casts that ancestor to reach the grid and its selected cell.
                Control actualControl = (Control)o;
                DataGridViewCell currentCell = ((DataGridView)actualControl.Parent.Parent).SelectedCells[0];
                // This overwrites the captured i. The handler therefore uses the row clicked at
                // that moment, taken from column 0 minus 1, instead of the index the cell was
                // built for.
                i = Convert.ToInt32(currentCell.OwningRow.Cells[0].Value) - 1;
                DataGridViewCell currentCellConv = ((DataGridView)actualControl.Parent.Parent).Rows[i].Cells[currentCell.ColumnIndex - 1];

                ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[i]);
                ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._smObjects[i]);

                using (var frmSelectConversion = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.MBS, External_Protocol.SM))
                {
                    // ShowDialog blocks until the dialog closes. Changes are applied only when
                    // saveResults is set, and the using block disposes the form in either case.
                    frmSelectConversion.ShowDialog();
                    if (frmSelectConversion.saveResults)
                    {
                        mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[i], frmSelectConversion.InternalObject);
                        mExternal._smObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._smObjects[i], frmSelectConversion.ExternalObject);
                        // When all four lists are empty, the conversion is cleared: the text cell
                        // gets an empty string and the button shows "-", which matches the initial
                        // state built below.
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
                        UpdateNeedSave(String.Empty, e);
                    }
                }
                // Handled is set even when the dialog is cancelled.
                e.Handled = true;
            };
            // The initial cell values follow the same rule as the handler. They are "-" when
            // neither side has filters or operations, otherwise "Enabled" with the summary string.
            if (mInternal.MbsObjects[i].filterIDs.Count == 0 &&
                            mInternal.MbsObjects[i].operationIDs.Count == 0 &&
                            mExternal._smObjects[i].filterIDs.Count == 0 &&
                            mExternal._smObjects[i].operationIDs.Count == 0)
            {
                hiddenTextParams.Value = "";
                convCell.Value = "-";
            }
            else
            {
                hiddenTextParams.Value = JalvirixConversion.CreateStringFromConversions(mInternal.MbsObjects[i].filterIDs,
                                mInternal.MbsObjects[i].operationIDs,
                                mExternal._smObjects[i].filterIDs,
                                mExternal._smObjects[i].operationIDs);
                convCell.Value = "Enabled";
            }
            row.Cells.Add(hiddenTextParams);
            row.Cells.Add(convCell);

            // Virtual objects get a read-only conversion button; these include the broadcast and
            // OU signals created in this class.
            if (mInternal.MbsObjects[i].isVirtual)
            {
                convCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes an edited grid row back into object i, where i is column 0 minus 1. The row is
        /// split at the internal column count. Each half is rebuilt from cloned cells, with values
        /// copied, and handed to the matching SaveThisRow; then the address is recorded.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            var internalDataRow = new DataGridViewRow();
            int i = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                // The value is copied explicitly after Clone, so each new cell carries the row's
                // current value.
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

            // Runs after both saves, so the stored address and enabled flag are the ones just
            // written.
            StoreUserAddress(i);
        }

        /// <summary>
        /// Records the object's address and enabled flag in AddressesStorer, keyed by the SM
        /// signalSpecIndex, the unit and the OU. In CUSTOM mode a second entry is written with the
        /// extra true argument, which is the form GetAddressFromSignal looks up in that mode. This
        /// lets custom addresses carry over when signals are recreated.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            AddressesStorer.AddItem(mExternal._smObjects[idxConfig].signalSpecIndex, mInternal.MbsObjects[idxConfig].address.ToString(), mInternal.MbsObjects[idxConfig].isEnabled,
                                    mExternal._smObjects[idxConfig].unitID, mExternal._smObjects[idxConfig].OUid, -1);
            if (mInternal.AddressMode == MBSAddressMode.CUSTOM)
            {
                AddressesStorer.AddItem(mExternal._smObjects[idxConfig].signalSpecIndex, mInternal.MbsObjects[idxConfig].address.ToString(), mInternal.MbsObjects[idxConfig].isEnabled,
                                        mExternal._smObjects[idxConfig].unitID, mExternal._smObjects[idxConfig].OUid, -1, true);
            }
        }

        /// <summary>
        /// Removes the object at index from both lists, resets both counts, then renumbers configID
        /// and externalID to the list position on both sides. Every later object shifts down by
        /// one, so callers that remove several objects go from the highest configID down. Removing
        /// in ascending order goes wrong: deleting configID 5 and then 6 removes the original
        /// objects 5 and 7.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._smObjects.RemoveAt(index);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                var tempMBSObject = new MbsObject(mInternal.MbsObjects[i]);
                tempMBSObject.configID = (short)i;
                tempMBSObject.externalID = (short)i;
                mInternal.MbsObjects[i] = tempMBSObject;
            }
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                var tempSMObject = new SMObject(mExternal._smObjects[i]);
                tempSMObject.configID = (short)i;
                tempSMObject.externalID = (short)i;
                mExternal._smObjects[i] = tempSMObject;
            }
        }

        /// <summary>
        /// Every object this class creates passes isFixed true, so generated signals report as not
        /// removable.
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

        /// <summary>
        /// Returns black for objects whose SM device passes IsEnabledDevice and the disabled fore
        /// colour otherwise. objectIndex indexes _smObjects directly.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (mExternal.IsEnabledDevice(mExternal._smObjects[objectIndex]))
            {
                return Color.Black;
            }
            else
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. The order is: at least
        /// one enabled object, the MBS parameters, the SM parameters (whose message is passed on),
        /// the license, then the per-object checks. The result depends on firstError being -1 after
        /// CheckObjects. errorMessage then holds the string CheckObjects returned, which is "0"
        /// when the checks passed.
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
            if (!mExternal.CheckSMParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }

            // CheckLicense always returns true in this class, so this branch never produces the
            // LICENSE error here.
            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.MaxObjects.ToString();
                return false;
            }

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
        /// Checks only objects that are enabled and whose SM device is enabled. IsEnabledObject
        /// receives configID and uses it as an _smObjects index, so this relies on configID
        /// matching the list position. CheckProjectObjects returns "0" when there is no error, and
        /// its string is returned unchanged either way.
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
        /// Drops filter and operation references whose ConversionIndex is past the end of mFilters
        /// or mOperations, on both sides. The loops count down so that RemoveAt never shifts an
        /// unchecked entry into the slot being checked. Example: with 3 filters, a reference to
        /// index 3 is removed and a reference to index 2 stays. Each object is copied, trimmed and
        /// written back to its slot.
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
            for (int idxConfig = 0; idxConfig < mExternal._smObjects.Count; idxConfig++)
            {
                var tempObject = new SMObject(mExternal._smObjects[idxConfig]);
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
                mExternal._smObjects[idxConfig] = tempObject;
            }
        }

        /// <summary>
        /// Always passes; the limits in MaxObjects are not compared here.
        /// </summary>
        private bool CheckLicense()
        {
            return true;
        }


        /// <summary>
        /// Hides the two grid controls this project doesn't use, hooks the auto-enumeration event
        /// to AutoEnumRegister and returns the same dgv.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.cb_autoBacName.Visible = false;
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.AutoEnumRegister += this.AutoEnumRegister;
            return dgv;
        }

        /// <summary>
        /// Applies auto-numbered addresses to the selected cells. The sender carries the start and
        /// increment, and e.Args[0] holds the selected cells. If mInternal.AutoEnumRegisters
        /// refuses, nothing is stored or raised. Otherwise the new address of each selected cell's
        /// row (column 0 minus 1) is stored and UpdateNeedSave is raised. A row with several
        /// selected cells is stored once per cell.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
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
        /// Swaps the row numbers of a moved row and its neighbour, both in column 0 and in the
        /// first external column at mInternal.columnsCount. Example: moving row 5 above row 4
        /// leaves 4 in the moved row and 5 in the other. The objects in the lists are not moved.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int idxCfg = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[(mInternal.columnsCount)].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = idxCfg.ToString();
            prevRow.Cells[(mInternal.columnsCount)].Value = idxCfg.ToString();
        }

        /// <summary>
        /// Wires the internal form's info and address-mode events and sets its options. Byte order
        /// and update mode are disabled, and the address mode selector is enabled.
        /// </summary>
        public override System.Windows.Forms.Form LoadInternalForm()
        {
            var _internal = (frmInternalMBS)GetInternalForm();
            _internal.UpdateInfo += UpdateInfoInternal;
            _internal.AddressModeChanged += AddressModeChanged;
            _internal.SetByteOrderEnabled(false);
            _internal.SetUpdateModeEnabled(false);
            _internal.SetAddressModeEnabled(true, false);
            return _internal;
        }

        /// <summary>
        /// Subscribes the four unit events and prepares the form to be hosted inside another
        /// control: it is not top level, it scrolls, and it fills its parent.
        /// </summary>
        public override System.Windows.Forms.Form LoadExternalForm()
        {
            var _external = (frmExternalSM)GetExternalForm();
            _external.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            _external.AddRemoveUnit += AddRemoveUnit;
            _external.ModifyUnit += ModifyUnit;
            _external.InitializeUnits += InitializeUnits;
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

        /// <summary>
        /// _mComm comes from InitializeExternalComms; if this runs before that, LoadFormOptions
        /// receives null.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            var externalForm = (frmExternalSM)_formExternal;
            mExternal.LoadFormOptions(externalForm, _mComm);
        }

        /// <summary>
        /// Stores the communication object for later LoadExternalConfigOptions calls and gives the
        /// form the current maxUnits. The license should therefore be applied before this runs, or
        /// the form gets whatever limit is held at this moment.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control frmExternal)
        {
            var _extSMForm = (frmExternalSM)frmExternal;
            _mComm = commObject;
            _extSMForm.InitializeComms(_mComm);
            _extSMForm.InitializeLicense(mExternal.maxUnits);
        }

        /// <summary>
        /// Parses a console change-of-value line into id and value. Up to two trailing line-end
        /// characters are removed, which covers a CR LF pair. On any exception, including a null
        /// line, the error is logged and id and value are both set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                // A leading "0" marks an internal line. Any other line, including an empty one,
                // goes to the external parser.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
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
        /// Column 1 selects the internal protocol's update line, and every other column index goes
        /// to the external protocol. Exceptions are logged and return an empty string.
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
        /// Uses the same column rule as CreateUpdateValueLine: column 1 asks the internal side and
        /// any other column asks the external side. A failure returns an empty string.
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
        /// Returns the internal line first and the external line second. If either builder throws,
        /// both entries come back empty, because the array is built only after both calls succeed.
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
        /// Loads objects from an import grid, either by appending (addSignals) or by replacing both
        /// lists. Snapshots taken first let any exception roll both lists and counts back to their
        /// earlier state, with a message naming the failing row. Each row's internal cells start at
        /// column 0 and its external cells at mInternal.columnsCount.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            // ToList makes a new list with the same elements, so later Add and Clear calls on
            // MbsObjects leave the snapshot unchanged.
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();

            mExternal._smObjectsForRestore = new List<SMObject>();
            mExternal._smObjectsForRestore = mExternal._smObjects.ToList();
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
                        // A unit cell holding "-" marks a broadcast row. A null unit cell makes
                        // ToString throw, which lands in the catch and rolls back every row added
                        // so far.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isBroadcast = true;
                        }
                        var mbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isBroadcast);
                        mInternal.MbsObjects.Add(mbsObject);
                        // Counts are increased row by row, so the next ExtractObjectInfoFromRow
                        // call receives the updated count.
                        mInternal.ObjectsCount++;
                        var smObject = new SMObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isBroadcast));
                        mExternal._smObjects.Add(smObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal.MbsObjects.Clear();
                    mExternal._smObjects.Clear();
                    mInternal.ObjectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowIndex = i + 1;
                        var isBroadcast = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isBroadcast = true;
                        }
                        var mbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isBroadcast);
                        mInternal.MbsObjects.Add(mbsObject);
                        mInternal.ObjectsCount++;
                        var smObject = new SMObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isBroadcast));
                        mExternal._smObjects.Add(smObject);
                        mExternal.objectsCount++;
                    }
                }
                // Once every row is in, the counts are reset from the list sizes and the snapshots
                // are emptied.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // rowIndex is still -1 only when the failure happened before the first row was
                // reached, so the message then names no row.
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
                // Restores both lists from the snapshots as new list objects, resyncs the counts
                // and clears the snapshots.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._smObjects = mExternal._smObjectsForRestore.ToList();
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates one import row in stages and compares RowValidation values numerically. The
        /// internal half is checked first, and an ERROR result stops there. The external result is
        /// returned with its own message if it is greater than the internal one. Otherwise the
        /// conversion check is returned if it is greater than the external result, and failing that
        /// the internal result is returned. Example: internal OK, external OK and a conversion
        /// result above OK returns the conversion result with the internal message.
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
                // The copied cells are made writable. The checkers receive copies, so the import
                // row itself is not changed.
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

        /// <summary>
        /// mInternal decides from the form event whether the project needs saving and whether the
        /// grid needs refreshing, and each flag that is set raises its event.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            var updateFile = false;
            var updateInternal = false;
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

        /// <summary>
        /// The sender is the new MBSAddressMode value. The mode is stored first so that
        /// UpdateSignalsWithReadMode and GetAddressFromSignal see it; then the addresses are
        /// updated and a save is flagged.
        /// </summary>
        private void AddressModeChanged(object sender, EventArgs e)
        {
            var newMode = (MBSAddressMode)sender;
            mInternal.AddressMode = newMode;
            UpdateSignalsWithReadMode();
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Switching to FIXED replaces AddressesStorer with an empty store and recomputes every
        /// address from the formula; because the mode is already FIXED, GetAddressFromSignal skips
        /// the store. Switching to CUSTOM leaves the current addresses in place so they can be
        /// edited. The grid is refreshed in both cases.
        /// </summary>
        private void UpdateSignalsWithReadMode()
        {
            switch (mInternal.AddressMode)
            {
                case MBSAddressMode.FIXED:
                    AddressesStorer = new StoredHvacAddresses();
                    ChangeObjectAddresses();
                    break;

                case MBSAddressMode.CUSTOM:
                    break;
            }
            UpdateSignals(null, new EventArgs());
        }

        /// <summary>
        /// Sets each object's address from GetAddressFromSignal using its SM partner's
        /// signalSpecIndex, unit and OU. Each new value is pushed to the grid's address column at
        /// the row given by configID, with ObjIndex set to -1.
        /// </summary>
        private void ChangeObjectAddresses()
        {
            for (int idxConfig = 0; idxConfig < mInternal.MbsObjects.Count; idxConfig++)
            {
                var mbsObject = new MbsObject(mInternal.MbsObjects[idxConfig]);
                var smObject = new SMObject(mExternal._smObjects[idxConfig]);
                mbsObject.address = GetAddressFromSignal(smObject.signalSpecIndex, smObject.unitID, smObject.OUid);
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

        /// <summary>
        /// Handles the unit form's add/remove event; Args hold the unit index, refreshGrid and
        /// closed. An unchanged unit only forces a refresh and a save when refreshGrid and closed
        /// are both true. A unit that is now disabled loses its signals, and then its OU signal if
        /// no other enabled unit uses that OU. A unit that has just become enabled gets its OU
        /// signal first and then its block. An enabled unit that stays enabled is only stored, with
        /// no signal changes.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            var tempEvtArgs = (MyEventArgs)e;
            var newUnit = new SMUnit((SMUnit)sender);
            var idxUnit = (int)tempEvtArgs.Args[0];
            var refreshGrid = (bool)tempEvtArgs.Args[1];
            var closed = (bool)tempEvtArgs.Args[2];

            int oldOUIndex = mExternal._unitList[idxUnit].outdoorUnit;
            int newOUIndex = newUnit.outdoorUnit;

            bool wasEnabled = mExternal._unitList[idxUnit].enabled;
            bool hasBeenEnabled = newUnit.enabled;

            if (JalvirixSM.SMUnitsEqual(newUnit, mExternal._unitList[idxUnit]))
            {
                //If closed == true -> Force refresh
                if (refreshGrid && closed)
                {
                    UpdateSignalsGridView(String.Empty, e);
                    UpdateNeedSave(String.Empty, e);
                }
                return;
            }
            mExternal._unitList[idxUnit] = newUnit;
            // The unit block is deleted before UpdateOUSignals runs. UpdateOUSignals sees this
            // unit as disabled, so it creates nothing.
            if (!mExternal._unitList[idxUnit].enabled)
            {
                DeleteUnitSignals(mExternal._unitList[idxUnit]);
                UpdateOUSignals(oldOUIndex, newOUIndex, idxUnit);
            }
            else if (hasBeenEnabled && !wasEnabled)
            {
                // The OU signal is created before the unit block. The block then lands after it,
                // because OU objects have unitID -1 and CalculteIdToInsert counts every object
                // with a lower unitID.
                UpdateOUSignals(oldOUIndex, newOUIndex, idxUnit);
                CreateUnitSignals(mExternal._unitList[idxUnit]);
            }
            // The counts are resynced with the list sizes after the insertions and deletions.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            if (refreshGrid)
            {
                UpdateSignalsGridView(String.Empty, e);
            }
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Handles a unit edit from the form; Args hold the unit index and refreshGrid. An
        /// unchanged unit is ignored. The new unit is always stored, but for a disabled unit
        /// nothing else happens, not even a save flag. For an enabled unit the whole block is
        /// deleted, OU signals are updated for the old and new OU indexes, and the block is
        /// rebuilt. A type change therefore yields the new type's signal set; for example, an IU
        /// changed to an AHU goes from 20 signals to 12.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            var tempEvtArgs = (MyEventArgs)e;
            var newUnit = new SMUnit((SMUnit)sender);
            var idxUnit = (int)tempEvtArgs.Args[0];
            var refreshGrid = (bool)tempEvtArgs.Args[1];

            int oldOUIndex = mExternal._unitList[idxUnit].outdoorUnit;
            int newOUIndex = newUnit.outdoorUnit;

            if (JalvirixSM.SMUnitsEqual(newUnit, mExternal._unitList[idxUnit]))
            {
                return;
            }
            mExternal._unitList[idxUnit] = newUnit;

            if (!newUnit.enabled)
            {
                return;
            }
            DeleteUnitSignals(mExternal._unitList[idxUnit]);
            UpdateOUSignals(oldOUIndex, newOUIndex, idxUnit);
            CreateUnitSignals(mExternal._unitList[idxUnit]);

            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            if (refreshGrid)
            {
                UpdateSignalsGridView(String.Empty, e);
            }
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Replaces the unit list with a copy of the sender list and rebuilds every non-broadcast
        /// signal. All unit and OU objects are deleted highest configID first, OU signals are
        /// created for the OU indexes of the enabled units, and then each enabled unit gets its
        /// block in list order. Broadcast objects, whose unitID and OUid are both -1, are kept. The
        /// method ends by refreshing the grid and flagging a save.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            var units = (List<SMUnit>)sender;
            mExternal._unitList = units.ToList();
            foreach (var objectToRemove in mExternal._smObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(objectToRemove.configID);
            }
            InitializeOUSignals();
            foreach (var tmpUnit in mExternal._unitList)
            {
                if (tmpUnit.enabled)
                {
                    CreateUnitSignals(tmpUnit);
                    mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                    mExternal.objectsCount = mExternal._smObjects.Count;
                }
            }
            UpdateSignalsGridView(String.Empty, e);
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Replaces the broadcast block. Old broadcast objects are deleted, a new 21-signal block
        /// is inserted at configID 0 and the counts are resynced; then the save and refresh events
        /// are raised.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            DeleteBroadcastSignals();
            CreateBroadcastSignals();
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            UpdateNeedSave(String.Empty, new EventArgs());
            UpdateSignalsGridView(String.Empty, new EventArgs());
        }

        /// <summary>
        /// Inserts the broadcast block at configID 0. Existing objects first go through
        /// IncrementIdxConfig with the position before the insertion point and the block size. The
        /// new objects are then created from configID 0 upward, and the sort puts both lists back
        /// in configID order.
        /// </summary>
        public void CreateBroadcastSignals()
        {
            int idToInsert = CalculteIdToInsertBroadcast();
            int signalToAdd = GetSignalsToAddBroadcast();
            mInternal.IncrementIdxConfig(idToInsert - 1, signalToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalToAdd);
            CreateSignalsWithParamsBroadcast(idToInsert);
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Always GLOBAL_SIGNALS_COUNT, which is the number of objects
        /// CreateSignalsWithParamsBroadcast creates.
        /// </summary>
        private int GetSignalsToAddBroadcast()
        {
            int signalsToAdd = GLOBAL_SIGNALS_COUNT;
            return signalsToAdd;
        }

        /// <summary>
        /// The broadcast block always starts at configID 0.
        /// </summary>
        private int CalculteIdToInsertBroadcast()
        {
            return 0;
        }

        /// <summary>
        /// Selects the objects whose unitID and OUid are both -1 and deletes them highest configID
        /// first. That way, each DeleteObject renumbering leaves the configIDs of the remaining
        /// targets valid.
        /// </summary>
        private void DeleteBroadcastSignals()
        {
            var oldBroadcasts = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (var objectToRemove in oldBroadcasts)
            {
                DeleteObject(objectToRemove.configID);
            }
        }

        /// <summary>
        /// Stores a changed unit without touching any signal, then flags a save. An identical unit
        /// is ignored.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            var tempEvtArgs = (MyEventArgs)e;
            var newUnit = new SMUnit((SMUnit)sender);
            var idxUnit = (int)tempEvtArgs.Args[0];
            if (JalvirixSM.SMUnitsEqual(newUnit, mExternal._unitList[idxUnit]))
            {
                return;
            }
            mExternal._unitList[idxUnit] = newUnit;
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Deletes every object whose unitID equals the unit's idx, highest configID first, so
        /// DeleteObject's renumbering leaves the remaining targets' configIDs valid.
        /// </summary>
        private void DeleteUnitSignals(SMUnit unit)
        {
            var deleteSigns = mExternal._smObjects.Where(x => x.unitID == unit.idx).ToList();
            var OrderedList = deleteSigns.OrderByDescending(x => x.configID);
            var orderedByConfigIDObjectList = OrderedList.ToList();
            foreach (var objectToRemove in orderedByConfigIDObjectList)
            {
                DeleteObject(objectToRemove.configID);
            }
        }

        /// <summary>
        /// Inserts the unit's signal block after every object with a lower unitID. GetSignalsToAdd
        /// must return exactly the number of objects CreateSignalsWithParams will create for this
        /// unit, because that count goes to IncrementIdxConfig before the objects are made. Both
        /// lists are re-sorted by configID afterwards. Example: an IU unit adds 20 objects on each
        /// side.
        /// </summary>
        public void CreateUnitSignals(SMUnit unit)
        {
            //Calculate new Indexes
            int idToInsert = CalculteIdToInsert(unit.idx);

            //Calculate signals to add
            int signalToAdd = GetSignalsToAdd(unit);
            mInternal.IncrementIdxConfig(idToInsert - 1, signalToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalToAdd);
            CreateSignalsWithParams(unit, idToInsert);
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates one unit's objects on both sides. The MBS objects come first, with consecutive
        /// configIDs starting at configID, or at the list end when configID is -1. The offset then
        /// restarts, and the SM objects get the same configIDs in the same order with the same
        /// signal constants, which keeps the two lists aligned. Each branch has a twin in
        /// GetSignalsToAdd, so a new signal must be added in both places and on both sides.
        /// </summary>
        private void CreateSignalsWithParams(SMUnit unit, int configID = -1)
        {
            int idxConfigOffset;
            if (configID == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }
            // ERV units get no On/Off or mode signal. Every other type gets On/Off, and all of
            // them except HT also get one mode signal whose constant depends on the type; HT has
            // no mode branch.
            if (unit.type != SmUnitType.ERV)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_ONOFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_IUAHU, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                }
                else if (unit.type == SmUnitType.HE)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_HE, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                }
                else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_EHSERVPLUS, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_MODE_CHL, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                }
            }
            if (unit.type == SmUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_FANSPEED, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VANEPOSITION, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            }
            // Setpoint and ambient temperature are created for IU and AHU, and for EHS only when
            // its tempSensor is ENABLED. GetSignalsToAdd uses the same condition.
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                // The trailing SIG_MBS_SM_VANEPOSITION, whose value is 7, is passed as the
                // conversionID argument. 7 is the index InitializeConversions gives to its one
                // ARITH operation, and the same argument recurs on the setpoint signals below.
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_TEMPSETPOINT, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_AMBTEMP, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_COOL_IU, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }

            if (unit.type == SmUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            }

            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_UNITERRORCODE, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            if (unit.type == SmUnitType.CHILLER)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_ERROR_SLAVE_CHILLER, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_SLAVE_CHILLER_INERROR, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_FILTERALARM, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                // Filter reset is write-only and uses conversionID 1, one of the LUT_REMAP indexes
                // from InitializeConversions. The buzzer pair below uses 0 and 1 in the same
                // position.
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_FILTERRESET, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.WRITE, true, false, 1);
            }
            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_COMMSTATUS, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, false);

            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_RCDISABLEMENT, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            if (unit.type == SmUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_BUZZERSOUND_ON, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.WRITE, true, false, 0);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_BUZZERSOUND_OFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.WRITE, true, false, 1);
            }
            CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_UNIT_TYPE, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, false);
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_ONOFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_MODE_HEHT, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_MODE_EHS, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            }
            if (unit.type == SmUnitType.HE)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_SETPOINT_HE, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_SETPOINT_HT, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_SETPOINT_EHS, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_HOTWATER_CURRTEMP, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATERIN_TEMP, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_TEMP, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.HE)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_HE, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.HT)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_HT, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_EHS, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_SETPOINT_CHILL, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ_WRITE, true, false, SIG_MBS_SM_VANEPOSITION);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WATEROUT_AVERAGE_TEMP, idxConfigOffset++, 16, 1, 255, (int)ReadWriteMode.READ, true, false);
            }
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VENT_ONOFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VENT_MODE, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_VENT_FANSPEED, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            }
            if (unit.type == SmUnitType.IU)
            {
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_WINDFREE, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_AIR_CLEAN, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
                CreateSMMBSObject(unit.idx, -1, SIG_MBS_SM_360CST_AIR_FLOW_DIRECTION, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, false);
            }
            //SM STUFF
            if (configID == -1)
            {
                // The SM objects restart at the same starting configID, so each one matches the
                // MBS object created above for the same signal.
                idxConfigOffset = mExternal._smObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }
            if (unit.type != SmUnitType.ERV)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 0, SIG_MBS_SM_ONOFF, -1, -1, false);
                if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                {
                    mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_IUAHU, -1, -1, false);
                }
                else if (unit.type == SmUnitType.HE)
                {
                    mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_HE, -1, -1, false);
                }
                else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                {
                    mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_EHSERVPLUS, -1, -1, false);
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 1, SIG_MBS_SM_MODE_CHL, -1, -1, false);
                }
            }
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 3, SIG_MBS_SM_FANSPEED, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 4, SIG_MBS_SM_VANEPOSITION, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 2, SIG_MBS_SM_TEMPSETPOINT, -1, SIG_MBS_SM_VANEPOSITION, true);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 5, SIG_MBS_SM_AMBTEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 6, SIG_MBS_SM_DISCH_SETPOINT_COOL_IU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 6, SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }

            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 7, SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.AHU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 7, SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU, -1, SIG_MBS_SM_VANEPOSITION, true);
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 8, SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 9, SIG_MBS_SM_UNITERRORCODE, -1, -1, false);
            if (unit.type == SmUnitType.CHILLER)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 10, SIG_MBS_SM_ERROR_SLAVE_CHILLER, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 11, SIG_MBS_SM_SLAVE_CHILLER_INERROR, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 12, SIG_MBS_SM_FILTERALARM, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, false, 13, SIG_MBS_SM_FILTERRESET, -1, 1, true);
            }
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 14, SIG_MBS_SM_COMMSTATUS, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 15, SIG_MBS_SM_RCDISABLEMENT, -1, -1, false);
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, false, 16, SIG_MBS_SM_BUZZERSOUND_ON, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, false, 16, SIG_MBS_SM_BUZZERSOUND_OFF, -1, -1, false);
            }
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 17, SIG_MBS_SM_UNIT_TYPE, -1, -1, false);
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 18, SIG_MBS_SM_HOTWATER_ONOFF, -1, -1, false);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 19, SIG_MBS_SM_HOTWATER_MODE_HEHT, -1, -1, false);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 19, SIG_MBS_SM_HOTWATER_MODE_EHS, -1, -1, false);
            }
            if (unit.type == SmUnitType.HE)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 20, SIG_MBS_SM_HOTWATER_SETPOINT_HE, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.HT)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 20, SIG_MBS_SM_HOTWATER_SETPOINT_HT, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 20, SIG_MBS_SM_HOTWATER_SETPOINT_EHS, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 21, SIG_MBS_SM_HOTWATER_CURRTEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 22, SIG_MBS_SM_WATERIN_TEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 23, SIG_MBS_SM_WATEROUT_TEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SmUnitType.HE)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_HE, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.HT)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_HT, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.EHS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_EHS, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 24, SIG_MBS_SM_WATEROUT_SETPOINT_CHILL, -1, SIG_MBS_SM_VANEPOSITION, true);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 25, SIG_MBS_SM_WATEROUT_AVERAGE_TEMP, -1, SIG_MBS_SM_VANEPOSITION, true);
            }
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 26, SIG_MBS_SM_VENT_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 27, SIG_MBS_SM_VENT_MODE, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 28, SIG_MBS_SM_VENT_FANSPEED, -1, -1, false);
            }
            if (unit.type == SmUnitType.IU)
            {
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 33, SIG_MBS_SM_WINDFREE, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 32, SIG_MBS_SM_AIR_CLEAN, -1, -1, false);
                mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, unit.idx, false, true, true, 34, SIG_MBS_SM_360CST_AIR_FLOW_DIRECTION, -1, -1, false);
            }
        }

        /// <summary>
        /// Creates the 21 broadcast objects on both sides, starting at position, or at the list end
        /// when position is -1. Every MBS object here is fixed and virtual. The conversionID values
        /// passed are 1 and 0 for GLOBAL_ON and GLOBAL_OFF, 0 to 6 for the modes, 0 to 3 for the
        /// fan speeds, 1 and 0 for each on/off pair, and 7 for the setpoint. OU_ADDR_ERR is
        /// read-only and keeps the default. When a position is given, the SM objects restart at
        /// that same configID.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
            int idxConfigOffset;
            if (position == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = position;
            }

            // ==== All the units ====
            // SM_GLOBAL_ON | SM_GLOBAL_OFF | SM_GLOBAL_MODE_AUTO | SM_GLOBAL_MODE_HEAT | SM_GLOBAL_MODE_DRY, SM_GLOBAL_MODE_FAN,
            // SM_GLOBAL_MODE_COOL, SM_GLOBAL_MODE_COOLSTG,SM_GLOBAL_MODE_HEATSTG, SM_GLOBAL_FAN_AUTO,
            // SM_GLOBAL_FAN_LOW, SM_GLOBAL_FAN_MID, SM_GLOBAL_FAN_HIGH, SM_GLOBAL_VANES_ON
            // SM_GLOBAL_VANES_OFF, SM_GLOBAL_SETPOINT, SM_GLOBAL_VENT_ON, SM_GLOBAL_VENT_OFF,
            // SM_GLOBAL_HOTWATER_ON, SM_GLOBAL_HOTWATER_OFF, SM_GLOBAL_OU_ADDR_ERR
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_ON, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 1);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_OFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 0);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_AUTO, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 0);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_HEAT, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 1);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_DRY, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 2);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_FAN, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 3);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_COOL, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 4);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_COOLSTG, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 5);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_MODE_HEATSTG, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 6);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_AUTO, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 0);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_LOW, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 1);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_MID, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 2);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_FAN_HIGH, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 3);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VANES_ON, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 1);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VANES_OFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 0);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_SETPOINT, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 7);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VENT_ON, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 1);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_VENT_OFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 0);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_HOTWATER_ON, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 1);
            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_HOTWATER_OFF, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ_WRITE, true, true, 0);

            CreateSMMBSObject(-1, -1, SIG_MBS_SM_GLOBAL_OU_ADDR_ERR, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, true);
            if (position == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = position;
            }
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 1, SIG_MBS_SM_GLOBAL_ON, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 1, SIG_MBS_SM_GLOBAL_OFF, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_AUTO, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_HEAT, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_DRY, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_FAN, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_COOL, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_COOLSTG, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 2, SIG_MBS_SM_GLOBAL_MODE_HEATSTG, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_AUTO, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_LOW, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_MID, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 3, SIG_MBS_SM_GLOBAL_FAN_HIGH, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 4, SIG_MBS_SM_GLOBAL_VANES_ON, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 4, SIG_MBS_SM_GLOBAL_VANES_OFF, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 5, SIG_MBS_SM_GLOBAL_SETPOINT, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, SIG_MBS_SM_GLOBAL_VENT_ON, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 6, SIG_MBS_SM_GLOBAL_VENT_OFF, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 7, SIG_MBS_SM_GLOBAL_HOTWATER_ON, -1, -1, false);
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, false, 7, SIG_MBS_SM_GLOBAL_HOTWATER_OFF, -1, -1, false);

            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, true, 0, SIG_MBS_SM_GLOBAL_OU_ADDR_ERR, -1, -1, false);
        }

        /// <summary>
        /// Creates one MBS object at idxConfigOffset, which is passed for both of the first two
        /// arguments. Its description is the signal name followed by the allowed values in
        /// parentheses; for a unit's ONOFF this gives "On/Off (On/Off: 0-Off, 1-On)". The active
        /// flag comes from AddressesStorer and the address from GetAddressFromSignal, so recreated
        /// signals keep their stored flags and, in CUSTOM mode, their stored addresses.
        /// </summary>
        private void CreateSMMBSObject(int unitIdx, int OUIndex, int idxSignal, int idxConfigOffset, int lenBits, int format, int bit, int readWrite, bool isFixed, bool isVirtual, int conversionID = -1, bool conversionInverted = false)
        {
            bool isActive = AddressesStorer.GetActiveFromUnit(true, idxSignal, unitIdx, OUIndex, -1);
            mInternal.CreateMBSObject(idxConfigOffset, idxConfigOffset, GetSignalName(unitIdx, OUIndex, idxSignal) + " (" + GetAllowedValues(unitIdx, OUIndex, idxSignal) + ")", isActive, lenBits, format, GetAddressFromSignal(idxSignal, unitIdx, OUIndex), bit,
                                    readWrite, isFixed, isVirtual, false, conversionID, conversionInverted);
        }

        /// <summary>
        /// Returns the stored address in CUSTOM mode when one exists for this signal, unit and OU.
        /// Otherwise, and always in FIXED mode, it computes one. Unit signals get (unitIdx + 1) *
        /// 100 plus the offset listed below, OU signals get the OU index, and broadcast signals get
        /// the identifier itself. Examples: unit 2's TEMPSETPOINT is 300 + 4 = 304, OU 3 is 3, and
        /// GLOBAL_ON is 20.
        /// </summary>
        private int GetAddressFromSignal(int signalIndex, int unitIdx, int ouIndex)
        {
            if (mInternal.AddressMode == MBSAddressMode.CUSTOM)
            {
                if (AddressesStorer.Contains(signalIndex, unitIdx, ouIndex, -1, true))
                {
                    // Convert.ToInt32 parses the stored text, so a non-numeric stored entry throws
                    // here.
                    return Convert.ToInt32(AddressesStorer.GetAddress(signalIndex, unitIdx, ouIndex, -1, true));
                }
            }
            //100/200/300.. +0 ONOFF
            //100/200/300.. +1 OPERATING MODE
            //100/200/300.. +2 FANSPEED
            //100/200/300.. +3 VANEPOSITION
            //100/200/300.. +4 TEMP SETPOINT
            //100/200/300.. +5 AMBIENT TEMPERATURE
            //100/200/300.. +6 DISCHARGE TEMP SETPOINT (COOL IU)
            //100/200/300.. +7 DISCHARGE TEMP SETPOINT (COOL AHU)
            //100/200/300.. +8 DISCHARGE TEMP SETPOINT (HEAT IU)
            //100/200/300.. +9 DISCHARGE TEMP SETPOINT (HEAT AHU)
            //100/200/300..+10 DISCHARGE CURRENT TEMP
            //100/200/300..+11 UNIT ERROR CODE
            //100/200/300..+12 ERROR OF SLAVE CHILLER UNIT
            //100/200/300..+13 SLAVE CHILLER UNIT IN ERROR
            //100/200/300..+14 FILTER ALARM
            //100/200/300..+15 FILTER ALARM RESET
            //100/200/300..+16 COMMUNICATION STATUS
            //100/200/300..+17 REMOTE CONTROL DISABLEMENT
            //100/200/300..+18 BUZZER SOUND ON
            //100/200/300..+19 BUZZER SOUND OFF
            //100/200/300..+20 UNIT TYPE
            //100/200/300..+21 HOT WATER ON/OFF
            //100/200/300..+22 HOT WATER MODE HE/HT
            //100/200/300..+23 HOT WATER MODE EHS
            //100/200/300..+24 HOT WATER SETPOINT HE
            //100/200/300..+25 HOT WATER SETPOINT HT
            //100/200/300..+26 HOT WATER SETPOINT EHS
            //100/200/300..+27 HOT WATER CURRENT TEMP
            //100/200/300..+28 WATER TEMP IN
            //100/200/300..+29 WATER TEMP OUT
            //100/200/300..+30 WATER OUT SETPOINT HE
            //100/200/300..+31 WATER OUT SETPOINT HT
            //100/200/300..+32 WATER OUT SETPOINT EHS
            //100/200/300..+33 WATER OUT SETPOINT CHILLER
            //100/200/300..+34 WATER OUT AVERAGE TEMP
            //100/200/300..+35 VENT ON/OFF
            //100/200/300..+36 VENT MODE
            //100/200/300..+37 VENT FANSPEED
            //100/200/300..+38 WINDFREE
            //100/200/300..+39 AIR CLEAN
            //100/200/300..+40 360CST AIR FLOW DIRECTION

            //OU SIGNALS -> address is the OU index

            //GLOBAL SIGNALS -> address is the signal index
            int returnValue;
            // unitIdx is tested before ouIndex, so the unit formula wins when both are set. The
            // unit signals generated here always pass an OU index of -1.
            if (unitIdx != -1)
            {
                returnValue = (unitIdx + 1) * 100;
                switch (signalIndex)
                {
                    case SIG_MBS_SM_ONOFF:
                        returnValue += 0;
                        break;
                    case SIG_MBS_SM_MODE_IUAHU:
                    case SIG_MBS_SM_MODE_HE:
                    case SIG_MBS_SM_MODE_EHSERVPLUS:
                    case SIG_MBS_SM_MODE_CHL:
                        returnValue += 1;
                        break;
                    case SIG_MBS_SM_FANSPEED:
                        returnValue += 2;
                        break;
                    case SIG_MBS_SM_VANEPOSITION:
                        returnValue += 3;
                        break;
                    case SIG_MBS_SM_TEMPSETPOINT:
                        returnValue += 4;
                        break;
                    case SIG_MBS_SM_AMBTEMP:
                        returnValue += 5;
                        break;
                    case SIG_MBS_SM_DISCH_SETPOINT_COOL_IU:
                        returnValue += 6;
                        break;
                    case SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU:
                        returnValue += 7;
                        break;
                    case SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU:
                        returnValue += 8;
                        break;
                    case SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU:
                        returnValue += 9;
                        break;
                    case SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP:
                        returnValue += 10;
                        break;
                    case SIG_MBS_SM_UNITERRORCODE:
                        returnValue += 11;
                        break;
                    case SIG_MBS_SM_ERROR_SLAVE_CHILLER:
                        returnValue += 12;
                        break;
                    case SIG_MBS_SM_SLAVE_CHILLER_INERROR:
                        returnValue += 13;
                        break;
                    case SIG_MBS_SM_FILTERALARM:
                        returnValue += 14;
                        break;
                    case SIG_MBS_SM_FILTERRESET:
                        returnValue += 15;
                        break;
                    case SIG_MBS_SM_COMMSTATUS:
                        returnValue += 16;
                        break;
                    case SIG_MBS_SM_RCDISABLEMENT:
                        returnValue += 17;
                        break;
                    case SIG_MBS_SM_BUZZERSOUND_ON:
                        returnValue += 18;
                        break;
                    case SIG_MBS_SM_BUZZERSOUND_OFF:
                        returnValue += 19;
                        break;
                    case SIG_MBS_SM_UNIT_TYPE:
                        returnValue += 20;
                        break;
                    case SIG_MBS_SM_HOTWATER_ONOFF:
                        returnValue += 21;
                        break;
                    case SIG_MBS_SM_HOTWATER_MODE_HEHT:
                        returnValue += 22;
                        break;
                    case SIG_MBS_SM_HOTWATER_MODE_EHS:
                        returnValue += 23;
                        break;
                    case SIG_MBS_SM_HOTWATER_SETPOINT_HE:
                        returnValue += 24;
                        break;
                    case SIG_MBS_SM_HOTWATER_SETPOINT_HT:
                        returnValue += 25;
                        break;
                    case SIG_MBS_SM_HOTWATER_SETPOINT_EHS:
                        returnValue += 26;
                        break;
                    case SIG_MBS_SM_HOTWATER_CURRTEMP:
                        returnValue += 27;
                        break;
                    case SIG_MBS_SM_WATERIN_TEMP:
                        returnValue += 28;
                        break;
                    case SIG_MBS_SM_WATEROUT_TEMP:
                        returnValue += 29;
                        break;
                    case SIG_MBS_SM_WATEROUT_SETPOINT_HE:
                        returnValue += 30;
                        break;
                    case SIG_MBS_SM_WATEROUT_SETPOINT_HT:
                        returnValue += 31;
                        break;
                    case SIG_MBS_SM_WATEROUT_SETPOINT_EHS:
                        returnValue += 32;
                        break;
                    case SIG_MBS_SM_WATEROUT_SETPOINT_CHILL:
                        returnValue += 33;
                        break;
                    case SIG_MBS_SM_WATEROUT_AVERAGE_TEMP:
                        returnValue += 34;
                        break;
                    case SIG_MBS_SM_VENT_ONOFF:
                        returnValue += 35;
                        break;
                    case SIG_MBS_SM_VENT_MODE:
                        returnValue += 36;
                        break;
                    case SIG_MBS_SM_VENT_FANSPEED:
                        returnValue += 37;
                        break;
                    case SIG_MBS_SM_WINDFREE:
                        returnValue += 38;
                        break;
                    case SIG_MBS_SM_AIR_CLEAN:
                        returnValue += 39;
                        break;
                    case SIG_MBS_SM_360CST_AIR_FLOW_DIRECTION:
                        returnValue += 40;
                        break;
                    // An identifier without a case gets offset 0, which is the same address as the
                    // unit's On/Off.
                    default:
                        returnValue += 0;
                        break;
                }
            }
            else if (ouIndex != -1)
            {
                returnValue = ouIndex;
            }
            else
            {
                returnValue = signalIndex;
            }
            return returnValue;
        }

        /// <summary>
        /// Counts the objects CreateSignalsWithParams will make for this unit type, branch for
        /// branch in the same order. Resulting totals: IU 20, AHU 12, HE 13, HT 12, CHILLER 10, ERV
        /// 9, ERV_PLUS 11, and EHS 13, or 15 with its tempSensor ENABLED. A mismatch with the
        /// creator would shift configIDs by the wrong amount before insertion.
        /// </summary>
        private int GetSignalsToAdd(SMUnit unit)
        {
            int toReturn = 0;
            if (unit.type != SmUnitType.ERV)
            {
                toReturn++;
                if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
                {
                    toReturn++;
                }
                else if (unit.type == SmUnitType.HE)
                {
                    toReturn++;
                }
                else if (unit.type == SmUnitType.EHS || unit.type == SmUnitType.ERV_PLUS)
                {
                    toReturn++;
                }
                else if (unit.type == SmUnitType.CHILLER)
                {
                    toReturn++;
                }
            }
            if (unit.type == SmUnitType.IU)
            {
                toReturn++;
                toReturn++;
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || (unit.type == SmUnitType.EHS && unit.tempSensor == SmTempSensor.ENABLED))
            {
                toReturn++;
                toReturn++;
            }
            if (unit.type == SmUnitType.IU)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.AHU)
            {
                toReturn++;
            }

            if (unit.type == SmUnitType.IU)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.AHU)
            {
                toReturn++;
            }

            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU)
            {
                toReturn++;
            }
            toReturn++;
            if (unit.type == SmUnitType.CHILLER)
            {
                toReturn++;
                toReturn++;
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.AHU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.IU || unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                toReturn++;
            }
            toReturn++;

            toReturn++;
            if (unit.type == SmUnitType.IU)
            {
                toReturn++;
                toReturn++;
            }
            toReturn++;
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.HE)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.HT)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.HE || unit.type == SmUnitType.HT || unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            if (unit.type == SmUnitType.HE)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.HT)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.EHS)
            {
                toReturn++;
            }
            else if (unit.type == SmUnitType.CHILLER)
            {
                toReturn++;
                toReturn++;
            }
            if (unit.type == SmUnitType.ERV || unit.type == SmUnitType.ERV_PLUS)
            {
                toReturn++;
                toReturn++;
                toReturn++;
            }
            if (unit.type == SmUnitType.IU)
            {
                toReturn++;
                toReturn++;
                toReturn++;
            }
            return toReturn;
        }

        /// <summary>
        /// Returns the configID just after the last object whose unitID is below selectedUnit, or 0
        /// when there is none. Broadcast and OU objects have unitID -1, so they always count as
        /// lower and unit blocks land after them in unit order. Example: 21 broadcast objects, one
        /// OU object at 21 and unit 0's 20 objects at 22 to 41 give 42 for unit 1.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            var objectIUSameId = mExternal._smObjects.Where(x => x.unitID < selectedUnit).ToList();
            if (objectIUSameId.Count() == 0)
            {
                return 0;
            }
            else
            {
                return new SMObject(objectIUSameId.OrderByDescending(x => x.configID).First()).configID + 1;
            }
        }

        /// <summary>
        /// Keeps OU signals in step with one unit's change of OU or enabled state. The old OU's
        /// signal is deleted unless another enabled unit still uses that OU. The new OU's signal is
        /// created unless this unit is disabled or another enabled unit already has that OU. When
        /// the old and new index are the same and no other unit uses it, the signal is deleted and
        /// then created again.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool createFlag = true;
            bool deleteFlag = true;

            if (!mExternal._unitList[currentUnit].enabled)
            {
                createFlag = false; //If unit want to be deleted, don't create then OU
            }
            // The loop compares each unit's idx with currentUnit, which callers pass as a list
            // position. It therefore relies on idx matching the unit's position in _unitList.
            foreach (var unitInfo in mExternal._unitList)
            {
                if (unitInfo.idx != currentUnit && unitInfo.enabled)
                {
                    if (unitInfo.outdoorUnit == oldOUIndex)
                    {
                        deleteFlag = false;
                    }
                    if (unitInfo.outdoorUnit == newOUIndex)
                    {
                        createFlag = false;
                    }
                }
            }

            if (deleteFlag)
            {
                //Delete OU (only if is not in use by any other unit)
                foreach (var objectToRemove in mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    DeleteObject(objectToRemove.configID);
                }
            }
            // New OU signals go after the OU signals picked by the filter below. When the filter
            // finds none, they go at GLOBAL_SIGNALS_COUNT, right after the broadcast block.
            if (createFlag)
            {
                var toCreate = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < oldOUIndex).ToList();
                if (toCreate.Count > 0)
                {
                    //New OU signals are created after the last OU signals with a lower index
                    var createReference = new SMObject(toCreate.OrderByDescending(x => x.configID).First());
                    //Create OU
                    CreateOUSignals(newOUIndex, createReference.configID + 1);
                }
                else
                {
                    //New OU signals are created after the global signals
                    //Create OU
                    CreateOUSignals(newOUIndex, GLOBAL_SIGNALS_COUNT);
                }
            }
        }

        /// <summary>
        /// Inserts one OU object on each side at configIDOffset. IncrementIdxConfig gets the
        /// position before it and a count of 1, the objects are created, and both lists are
        /// re-sorted by configID.
        /// </summary>
        public void CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int signalToAdd = 1;
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalToAdd);
            CreateThisOUSignals(ouIndex, configIDOffset);
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates an OU signal for each distinct OU index of the enabled units, in order of first
        /// appearance in the unit list. Each one goes after the last existing OU signal with a
        /// lower index, or at GLOBAL_SIGNALS_COUNT when none exists. Example: enabled units on OU
        /// 2, 0 and 2 create signals for 2 and then 0, and both are placed at configID 21 when
        /// created.
        /// </summary>
        private void InitializeOUSignals()
        {
            var ouIndexes = mExternal._unitList.Where(x => x.enabled).Select(x => x.outdoorUnit).Distinct().ToList();
            for (int i = 0; i < ouIndexes.Count; i++)
            {
                var toCreate = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < ouIndexes[i]).ToList();
                if (toCreate.Count > 0)
                {
                    //New OU signals are created after the last OU signals with a lower index
                    var createReference = new SMObject(toCreate.OrderByDescending(x => x.configID).First());
                    //Create OU
                    CreateOUSignals(ouIndexes[i], createReference.configID + 1);
                }
                else
                {
                    //Create OU
                    CreateOUSignals(ouIndexes[i], GLOBAL_SIGNALS_COUNT);
                }
            }
        }

        /// <summary>
        /// Creates the single per-OU object pair. The MBS object is read-only, fixed and virtual,
        /// with the OU index as its address. The SM object carries SIG_MBS_SM_OU_COMMERR for that
        /// OU. When a configID is given, both sides use it.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {
            int idxConfigOffset;
            if (configID == -1)
            {
                idxConfigOffset = mInternal.MbsObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }
            CreateSMMBSObject(-1, ouIndex, 0, idxConfigOffset++, 16, 0, 255, (int)ReadWriteMode.READ, true, true);

            //SM_OU_COMMERROR
            if (configID == -1)
            {
                idxConfigOffset = mExternal._smObjects.Count;
            }
            else
            {
                idxConfigOffset = configID;
            }
            mExternal.CreateSMObject(idxConfigOffset, idxConfigOffset++, -1, true, true, true, 0, SIG_MBS_SM_OU_COMMERR, ouIndex, -1, false);
        }

        /// <summary>
        /// Internal visible columns are listed from 0 and external ones are offset by
        /// mInternal.columnsCount, which matches the row layout built in PopulateSignalsGridView.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            var returnedList = new List<int>();
            int col = 0;
            mInternal.GetVisibleColumns(returnedList, col);
            col += mInternal.columnsCount;
            mExternal.GetVisibleColumns(returnedList, col);
            return returnedList;
        }

        /// <summary>
        /// Conversion headers are added only when ConversionsEnabled is true. It returns false in
        /// this class, so the list comes back empty here.
        /// </summary>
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
        /// Defers to the protocol that owns the column, translating external column indexes to
        /// their own numbering. Columns past both blocks allow multi-change.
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
                returnValue = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }

            return returnValue;
        }

        //TO KNOW IF A SINGAL CAN BE MODIFIED BY THE USER - THIS IT'S TO AVOID FORCED CHANGES
        public override bool IsEnabledObject(int objectId)
        {

            // objectId is used as an _smObjects index, so it must be a configID that matches a
            // list position.
            if (mExternal.IsEnabledDevice(mExternal._smObjects[objectId]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every column, external ones included, is checked by mInternal.CheckThisValue.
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
        /// Rows are fixed, import is off and conversions are off in this project; each of these
        /// three answers is a constant.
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
            return (InternalProtocol)mInternal;
        }

        //TO FORCE OLD REVISIONS TO PICK UP BW CHANGES
        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                //Is used for checks at least App Version: 1.0.4.0
                if (new Version(connectedDevice.appVersion) < new Version("1.0.4.0"))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// The external tooltip text comes from JalvirixSM using the SM signalIndex. The internal
        /// tooltip below uses signalSpecIndex with this class's own texts.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            var toReturnObject = new SMObject(mExternal._smObjects[objIndex]);
            return JalvirixSM.GetSignalAllowedValues(toReturnObject.signalIndex, toReturnObject.OUid, toReturnObject.unitID);
        }

        /// <summary>
        /// Takes the unit, OU and signalSpecIndex from the SM partner at objIndex. It returns the
        /// same text that appears in parentheses in the MBS description.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            var smObject = new SMObject(mExternal._smObjects[objIndex]);

            return GetAllowedValues(smObject.unitID, smObject.OUid, smObject.signalSpecIndex);
        }

        /// <summary>
        /// Returns the value legend for a signal. Both indexes at -1 select the broadcast table, a
        /// set OU index selects the single OU text, and anything else selects the per-unit table.
        /// Unknown identifiers return an empty string. The choice is made by the indexes, not the
        /// identifier, because the same number means different signals in different tables.
        /// </summary>
        private string GetAllowedValues(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            if (iuIndex == -1 && ouIndex == -1)
            {
                //BROADCAST
                switch (signalSpecIndex)
                {
                    case SIG_MBS_SM_GLOBAL_ON: return "1-Set the units On";

                    case SIG_MBS_SM_GLOBAL_OFF: return "1-Set the units Off";

                    case SIG_MBS_SM_GLOBAL_MODE_AUTO: return "1-Set Auto Mode";

                    case SIG_MBS_SM_GLOBAL_MODE_HEAT: return "1-Set Heat Mode";

                    case SIG_MBS_SM_GLOBAL_MODE_DRY: return "1-Set Dry Mode";

                    case SIG_MBS_SM_GLOBAL_MODE_FAN: return "1-Set Fan Mode";

                    case SIG_MBS_SM_GLOBAL_MODE_COOL: return "1-Set Cool Mode";

                    case SIG_MBS_SM_GLOBAL_MODE_COOLSTG: return "1-Set Cool Storage Mode";

                    case SIG_MBS_SM_GLOBAL_MODE_HEATSTG: return "1-Set Heat Storage Mode";

                    case SIG_MBS_SM_GLOBAL_FAN_AUTO: return "1-Set Fan Speed Auto";

                    case SIG_MBS_SM_GLOBAL_FAN_LOW: return "1-Set Fan Speed Low";

                    case SIG_MBS_SM_GLOBAL_FAN_MID: return "1-Set Fan Speed Mid ";

                    case SIG_MBS_SM_GLOBAL_FAN_HIGH: return "1-Set Fan Speed High";

                    case SIG_MBS_SM_GLOBAL_VANES_ON: return "1-Set Swing On ";

                    case SIG_MBS_SM_GLOBAL_VANES_OFF: return "1-Set Swing Off";

                    case SIG_MBS_SM_GLOBAL_SETPOINT: return "Cool:18..30 ºC; Heat:16..30 ºC";

                    case SIG_MBS_SM_GLOBAL_VENT_ON: return "1-Set Vent. On";

                    case SIG_MBS_SM_GLOBAL_VENT_OFF: return "1-Set Vent. Off";

                    case SIG_MBS_SM_GLOBAL_HOTWATER_ON: return "1-Set Hot Water On";

                    case SIG_MBS_SM_GLOBAL_HOTWATER_OFF: return "1-Set Hot Water Off";

                    case SIG_MBS_SM_GLOBAL_OU_ADDR_ERR: return "0-OU Addressing OK; 1-Manual Addr in OU required";

                    default: return "";

                }

            }
            else if (ouIndex != -1)
            {
                return "0-No error,1-Error";
            }
            else
            {
                //PER UNIT
                switch (signalSpecIndex)
                {
                    case SIG_MBS_SM_ONOFF: return "On/Off: 0-Off, 1-On";

                    case SIG_MBS_SM_MODE_IUAHU: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool";

                    case SIG_MBS_SM_MODE_HE: return "1-Heat, 4-Cool";

                    case SIG_MBS_SM_MODE_EHSERVPLUS: return "0-Auto, 1-Heat, 4-Cool";

                    case SIG_MBS_SM_MODE_CHL: return "1-Heat, 4-Cool, 5-Cool Storage, 6-Hot Water";

                    case SIG_MBS_SM_WINDFREE: return "0-Disable, 1-Enable";

                    case SIG_MBS_SM_AIR_CLEAN: return "0-Disable, 1-Enable";

                    case SIG_MBS_SM_FANSPEED: return "0-Auto, 1-Low, 2-Mid 3-High";

                    case SIG_MBS_SM_VANEPOSITION: return "0-Swing Off, 1-Swing On ";

                    case SIG_MBS_SM_360CST_AIR_FLOW_DIRECTION: return "1-Pos1, 2-Pos2, 3-Pos3, 10-Swing";

                    case SIG_MBS_SM_TEMPSETPOINT: return "Cool:18..30 ºC; Heat:16..30 ºC";

                    case SIG_MBS_SM_AMBTEMP: return "-41..100 ºC";

                    case SIG_MBS_SM_DISCH_SETPOINT_COOL_IU: return "8..18 ºC";

                    case SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU: return "8..25 ºC";

                    case SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU: return "30..43 ºC";

                    case SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU: return "18..43 ºC";

                    case SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP: return "ºC";

                    case SIG_MBS_SM_UNITERRORCODE: return "0-No Error, X-Error (100..999)";

                    case SIG_MBS_SM_ERROR_SLAVE_CHILLER: return "0-No error, X-Error (100 to 999)";

                    case SIG_MBS_SM_SLAVE_CHILLER_INERROR: return "b0: 1-Error in Unit 0, ... b7: 1-Error in Unit 7; b8: 1-Error in Unit 8, ... b15: 1-Error in Unit 15";

                    case SIG_MBS_SM_FILTERALARM: return "0-Normal, 1-Alarm";

                    case SIG_MBS_SM_FILTERRESET: return "0-No reset, 1-Reset";

                    case SIG_MBS_SM_COMMSTATUS: return "b0-Exist, b1-Ready, b2-Data updated, b3-Type OK";

                    case SIG_MBS_SM_RCDISABLEMENT: return "0-No disabled, 1-Disabled";

                    case SIG_MBS_SM_BUZZERSOUND_ON: return "1-Set buzzer sound On";

                    case SIG_MBS_SM_BUZZERSOUND_OFF: return "1-Set buzzer sound Off";

                    case SIG_MBS_SM_UNIT_TYPE: return "0-Not Defined, 1-IU, 2-HE, 3-HT, 4-AHU, 5-ERV, 6-ERV+, 7-EHS, 8-MASTER CHILLER";

                    case SIG_MBS_SM_HOTWATER_ONOFF: return "0-Off, 1-On";

                    case SIG_MBS_SM_HOTWATER_MODE_HEHT: return "0-Eco; 1-Standby; 2-Power";

                    case SIG_MBS_SM_HOTWATER_MODE_EHS: return "0-Eco; 1-Standby; 2-Power; 3-Force";

                    case SIG_MBS_SM_HOTWATER_SETPOINT_HE: return "30..75 ºc";

                    case SIG_MBS_SM_HOTWATER_SETPOINT_HT: return "35..75 ºC";

                    case SIG_MBS_SM_HOTWATER_SETPOINT_EHS: return "30..70ºC";

                    case SIG_MBS_SM_HOTWATER_CURRTEMP: return "ºC";

                    case SIG_MBS_SM_WATERIN_TEMP: return "ºC";

                    case SIG_MBS_SM_WATEROUT_TEMP: return "ºC";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_HE: return "Cool (5..25 ºC) Heat(15..50 ºC)";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_HT: return "25..80 ºC";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_EHS: return "Cool(5..25 ºC) Heat(15..55ºC) ";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_CHILL: return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";

                    case SIG_MBS_SM_WATEROUT_AVERAGE_TEMP: return "ºC";

                    case SIG_MBS_SM_VENT_ONOFF: return "0-Off, 1-On";

                    case SIG_MBS_SM_VENT_MODE: return "0-Bypass, 1-HeatEx, 2-Sleep, 3-Auto";

                    case SIG_MBS_SM_VENT_FANSPEED: return "0-Low, 1-High, 2-Turbo";

                    default: return "";

                }

            }

        }

        /// <summary>
        /// Returns the display name, using the same three-way choice as GetAllowedValues. OU names
        /// embed the index padded to two digits, so OU 3 becomes "O03_Communication Error OU" and
        /// OU 12 starts with "O12". Unknown identifiers return an empty string.
        /// </summary>
        private string GetSignalName(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            //Doesn't care about the position of address just only the name is important
            if (iuIndex == -1 && ouIndex == -1)
            {
                // BROADCAST
                switch (signalSpecIndex)
                {
                    case SIG_MBS_SM_GLOBAL_ON: return "On (all the units)";

                    case SIG_MBS_SM_GLOBAL_OFF: return "Off (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_AUTO: return "Operation Mode Auto (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_HEAT: return "Operation Mode Heat (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_DRY: return "Operation Mode Dry (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_FAN: return "Operation Mode Fan (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_COOL: return "Operation Mode Cool (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_COOLSTG: return "Operation Mode Cool Storage (all the units)";

                    case SIG_MBS_SM_GLOBAL_MODE_HEATSTG: return "Operation Mode Heat Storage (all the units)";

                    case SIG_MBS_SM_GLOBAL_FAN_AUTO: return "Fan Speed Auto (all the units)";

                    case SIG_MBS_SM_GLOBAL_FAN_LOW: return "Fan Speed Low (all the units)";

                    case SIG_MBS_SM_GLOBAL_FAN_MID: return "Fan Speed Mid (all the units)";

                    case SIG_MBS_SM_GLOBAL_FAN_HIGH: return "Fan Speed High (all the units)";

                    case SIG_MBS_SM_GLOBAL_VANES_ON: return "Vane Position Swing On (all the units)";

                    case SIG_MBS_SM_GLOBAL_VANES_OFF: return "Vane Position Swing Off (all the units)";

                    case SIG_MBS_SM_GLOBAL_SETPOINT: return "Temperature Setpoint (all the units) (x10ºC)";

                    case SIG_MBS_SM_GLOBAL_VENT_ON: return "Vent. On (all the units)";

                    case SIG_MBS_SM_GLOBAL_VENT_OFF: return "Vent. Off (all the units)";

                    case SIG_MBS_SM_GLOBAL_HOTWATER_ON: return "Hot Water On (all the units)";

                    case SIG_MBS_SM_GLOBAL_HOTWATER_OFF: return "Hot Water Off (all the units)";

                    case SIG_MBS_SM_GLOBAL_OU_ADDR_ERR: return "OU Addressing Error";

                    default: return "";

                }

            }
            else if (ouIndex != -1)
            {
                // OU
                return "O" + ouIndex.ToString("00") + "_Communication Error OU";
            }
            else
            {
                // PER UNIT

                switch (signalSpecIndex)
                {
                    case SIG_MBS_SM_ONOFF: return "On/Off";

                    case SIG_MBS_SM_MODE_IUAHU: return "Operation Mode IU/AHU ";

                    case SIG_MBS_SM_MODE_HE: return "Operation Mode HE";

                    case SIG_MBS_SM_MODE_EHSERVPLUS: return "Operation Mode EHS/ERV+";

                    case SIG_MBS_SM_MODE_CHL: return "Operation Mode CHILLER";

                    case SIG_MBS_SM_WINDFREE: return "WindFree";

                    case SIG_MBS_SM_AIR_CLEAN: return "Air Clean";

                    case SIG_MBS_SM_FANSPEED: return "Fan Speed";

                    case SIG_MBS_SM_VANEPOSITION: return "Vane position swing";

                    case SIG_MBS_SM_360CST_AIR_FLOW_DIRECTION: return "360 CST Air Flow Direction";

                    case SIG_MBS_SM_TEMPSETPOINT: return "Temperature Setpoint (x10ºC)";

                    case SIG_MBS_SM_AMBTEMP: return "Ambient Temperature (x10ºC)";

                    case SIG_MBS_SM_DISCH_SETPOINT_COOL_IU: return "Discharge Setpoint Temp. Cool IU (x10ºC)";

                    case SIG_MBS_SM_DISCH_SETPOINT_COOL_AHU: return "Discharge Setpoint Temp.. Cool AHU (x10ºC)";

                    case SIG_MBS_SM_DISCH_SETPOINT_HEAT_IU: return "Discharge Setpoint Temp. Heat IU (x10ºC)";

                    case SIG_MBS_SM_DISCH_SETPOINT_HEAT_AHU: return "Discharge Setpoint Temp. Heat AHU (x10ºC)";

                    case SIG_MBS_SM_DISCH_SETPOINT_CURRTEMP: return "Discharge Current Temp. (x10ºC)";

                    case SIG_MBS_SM_UNITERRORCODE: return "Unit Error code";

                    case SIG_MBS_SM_ERROR_SLAVE_CHILLER: return "Error of Slave Chiller Unit";

                    case SIG_MBS_SM_SLAVE_CHILLER_INERROR: return "Slave Chiller Unit in Error";

                    case SIG_MBS_SM_FILTERALARM: return "Filter Alarm";

                    case SIG_MBS_SM_FILTERRESET: return "Filter Alarm Reset";

                    case SIG_MBS_SM_COMMSTATUS: return "Communication Status";

                    case SIG_MBS_SM_RCDISABLEMENT: return "Remote controll disablement";

                    case SIG_MBS_SM_BUZZERSOUND_ON: return "Buzzer Sound On";

                    case SIG_MBS_SM_BUZZERSOUND_OFF: return "Buzzer Sound Off";

                    case SIG_MBS_SM_UNIT_TYPE: return "Unit type";

                    case SIG_MBS_SM_HOTWATER_ONOFF: return "Hot Water On/Off";

                    case SIG_MBS_SM_HOTWATER_MODE_HEHT: return "Hot Water Mode HE/HT";

                    case SIG_MBS_SM_HOTWATER_MODE_EHS: return "Hot Water Mode EHS";

                    case SIG_MBS_SM_HOTWATER_SETPOINT_HE: return "Hot Water Setpoint Temp. HE (x10ºC)";

                    case SIG_MBS_SM_HOTWATER_SETPOINT_HT: return "Hot Water Setpoint Temp. HT (x10ºC)";

                    case SIG_MBS_SM_HOTWATER_SETPOINT_EHS: return "Hot Water Setpoint Temp. EHS (x10ºC)";

                    case SIG_MBS_SM_HOTWATER_CURRTEMP: return "Hot Water Current Temp. (x10ºC)";

                    case SIG_MBS_SM_WATERIN_TEMP: return "Water In Temp (x10ºC)";

                    case SIG_MBS_SM_WATEROUT_TEMP: return "Water Out Temp (x10ºC)";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_HE: return "Water Out Setpoint Temp. HE (x10ºC)";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_HT: return "Water Out Setpoint Temp. HT (x10ºC)";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_EHS: return "Water Out Setpoint Temp. EHS (x10ºC)";

                    case SIG_MBS_SM_WATEROUT_SETPOINT_CHILL: return "Water Out Setpoint Temp. CHILLER (x10ºC)";

                    case SIG_MBS_SM_WATEROUT_AVERAGE_TEMP: return "Water Out Average Temp. (x10ºC)";

                    case SIG_MBS_SM_VENT_ONOFF: return "Vent. On/Off";

                    case SIG_MBS_SM_VENT_MODE: return "Vent. Operating Mode";

                    case SIG_MBS_SM_VENT_FANSPEED: return "Vent. Fan Speed";

                    default: return "";

                }

            }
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
        /// Resets the conversion tables and takes snapshots of both lists. It then regenerates the
        /// unit and OU signals through InitializeUnits, then the broadcast block, and finally
        /// restores the user's enabled flags. The snapshots must be taken before InitializeUnits
        /// deletes objects, and the restore must run after every object exists.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();
            List<MbsObject> _userMBSObjects = new List<MbsObject>(mInternal.MbsObjects);
            List<SMObject> _userSMObjects = new List<SMObject>(mExternal._smObjects);
            InitializeUnits(mExternal._unitList, new EventArgs());
            InitializeBroadcastSignals();
            RestoreUserConfig(_userMBSObjects, _userSMObjects);
        }

        /// <summary>
        /// Copies only isEnabled back. Each snapshot entry is matched to a regenerated object by
        /// unitID, OUid, signalSpecIndex and signalIndex. The index found in _smObjects is used for
        /// MbsObjects, so both lists must be aligned, and both snapshots are walked with one index,
        /// so they must be the same length. Entries with no match are skipped.
        /// </summary>
        private void RestoreUserConfig(List<MbsObject> _userMBSObjects, List<SMObject> _userSMObjects)
        {
            //Restore user changed values about objects
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                var idx = mExternal._smObjects.FindIndex(x => x.unitID == _userSMObjects[i].unitID && x.OUid == _userSMObjects[i].OUid && x.signalSpecIndex == _userSMObjects[i].signalSpecIndex && x.signalIndex == _userSMObjects[i].signalIndex);
                if (idx != -1)
                {
                    var tempObject = new MbsObject(mInternal.MbsObjects[idx]);
                    tempObject.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal.MbsObjects[idx] = tempObject;
                }
            }
        }

        /// <summary>
        /// Rebuilds the fixed conversion set. Filters are emptied. Operations 0 to 6 are LUT_REMAP
        /// entries whose third argument equals their index, and operation 7 is the only ARITH
        /// entry. Remappings 0 to 6 each get the one-element arrays {1} and {index}. The
        /// conversionIDs passed by the signal creators fall in this 0 to 7 range.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.ARITH, -1, 1, 0, 0));
            mRemappings.Clear();
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 1, 0, 0, new float[] { 1 }, new float[] { 0 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 1, 0, 0, new float[] { 1 }, new float[] { 1 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 1, 0, 0, new float[] { 1 }, new float[] { 2 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0, 0, new float[] { 1 }, new float[] { 3 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0, 0, new float[] { 1 }, new float[] { 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0, 0, new float[] { 1 }, new float[] { 5 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0, 0, new float[] { 1 }, new float[] { 6 }));
        }

        //TO HIGHLIGHT THOSE RECORDS THAT STARTS A GROUP WHEN EXPORTING TO PDF
        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            // Returns true when objIndex starts a new unit or OU group compared with lastIndex. An
            // objIndex equal to the list size returns false. Any other out-of-range index throws,
            // is logged and returns false.
            try
            {
                if (objIndex == mExternal._smObjects.Count)
                {
                    return false;
                }
                if (mExternal._smObjects[objIndex].unitID != mExternal._smObjects[lastIndex].unitID || mExternal._smObjects[objIndex].OUid != mExternal._smObjects[lastIndex].OUid)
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
        /// Sends the value to the protocol that owns the column, converting external columns to
        /// their own numbering. Columns past both blocks are accepted, and the rowValidation output
        /// from the check is discarded.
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

        /// <summary>
        /// With HideDisabledRows set, rows whose SM device is disabled are hidden; otherwise every
        /// row is shown. objCfgId indexes _smObjects directly.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._smObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
