/*
 * Builds and maintains a BACnet-to-HS project as two lists kept in lockstep. mInternal._bacObjects
 * holds the BACnet objects and mExternal._hiObjects the HS objects, and one list position, equal
 * to the configID, describes one signal on both sides. The lists are filled from a fixed catalog:
 * five broadcast signals, eight signals per outdoor unit in use and 38 per enabled indoor unit.
 * The unit-form events delete and insert whole blocks by shifting configIDs, appending and
 * re-sorting. Names, BACnet instances and allowed-value texts are derived from unit, outdoor index
 * and signal index, and AddressesStorer keeps user-chosen instances and Active flags. Before XBL
 * generation PreXBLActions copies active objects into enabled lists, cross-links their IDs and
 * builds conversion tables, while grid, Excel, license and live-value calls go to whichever side
 * owns the column or line.
 */
using ClosedXML.Excel;
using QuameTix.Enums;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Properties;
using QuameTix.Protocols.HS;
using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Resources = QuameTix.Properties.Resources;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type that overrides the JalvirixProject hooks for a BACnet server facing an HS or
    /// HITACHI external side. Nearly every method indexes mInternal._bacObjects and
    /// mExternal._hiObjects with the same position. Any change that adds, removes or reorders
    /// objects on one side must do the same on the other, or rows, names and conversions would pair
    /// the wrong signals.
    /// </summary>
    public class JalvirixProjectBacnetHs : JalvirixProject
    {

        #region Constants

        /// <summary>
        /// Broadcast signal indexes 0 to 4. They are used when both the unit and the outdoor index
        /// are absent, so their numbers may overlap those of the other two groups without conflict.
        /// </summary>
        private const int SIG_BAC_HI_GLOBAL_ONOFF = 0;
        private const int SIG_BAC_HI_GLOBAL_MODE = 1;
        private const int SIG_BAC_HI_GLOBAL_FANSPEED = 2;
        private const int SIG_BAC_HI_GLOBAL_VANEPOS = 3;
        private const int SIG_BAC_HI_GLOBAL_SETPOINT = 4;
        /// <summary>
        /// Outdoor-unit signal indexes 0 to 7. A signal index is read against this group only when
        /// an outdoor index is given and no unit, so these values may repeat the broadcast and
        /// indoor numbers.
        /// </summary>
        private const int SIG_BAC_HI_OU_AIRTEMP_S = 0;
        private const int SIG_BAC_HI_OU_TOPTEMP_S = 1;
        private const int SIG_BAC_HI_OU_REALFREQ_S = 2;
        private const int SIG_BAC_HI_OU_CURRENT_S = 3;
        private const int SIG_BAC_HI_OU_VALVEOPEN_S = 4;
        private const int SIG_BAC_HI_OU_DISCHPRESS_S = 5;
        private const int SIG_BAC_HI_OU_SUCTPRESS_S = 6;
        private const int SIG_BAC_HI_OU_COMERROR = 7;
        /// <summary>
        /// Indoor-unit signal indexes 0 to 37, one per object created in CreateSignalsWithParams.
        /// The 38 entries are the count GetSignalsToAdd must return. _S and _C pairs are the status
        /// input and the command output of the same value.
        /// </summary>
        private const int SIG_BAC_HI_ONOFF_S = 0;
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
        #region Variables

        /// <summary>
        /// BACnet side of the project. It owns _bacObjects, the column layout that comes first in
        /// every grid row, the instance mode and the object limits.
        /// </summary>
        public QuameTix.Protocols.BAC.Internal.InternalBacNet mInternal;
        /// <summary>
        /// HS side of the project. It owns _hiObjects, the unit list and the external columns,
        /// which follow the internal ones in each row.
        /// </summary>
        public QuameTix.Protocols.HS.ExternalHs mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";

        /// <summary>
        /// UpdateProjectLicense applies its limit table only while this is 0, which is the field's
        /// default value.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeExternalComms and later passed to the external
        /// form options. It is null until that call has run.
        /// </summary>
        private V6CommObject _mComm;
        /// <summary>
        /// Set once in the constructor from the external protocol. It selects CompatibilityID and
        /// is passed to ExternalHs and to the form's license setup.
        /// </summary>
        private bool _isHitachi;

        /// <summary>
        /// CreateBroadcastSignals reads this as the first configID of the broadcast block. This
        /// class never assigns it, so the block always starts at configID 0, ahead of the outdoor
        /// blocks that start at 5.
        /// </summary>
        private int CalculteIdToInsertBroadcast;

        #endregion

        #region Events

        /// <summary>
        /// These events are raised by the relay handlers further down, mostly with an empty string
        /// as sender, so subscribers cannot rely on the sender's type.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;


        #endregion

        /// <summary>
        /// Reports which compatibility ID this project has, chosen only by the flag fixed at
        /// construction.
        /// </summary>
        public override CompId CompatibilityID
        {
            get
            {
                if (_isHitachi)
                {
                    return CompId.HI_AC_BAC;
                }
                return CompId.HS_AC_BAC;
            }
        }

        #region Constructor 

        /// <summary>
        /// The address store is created empty, so names and Active flags come from defaults until
        /// rows are saved. The internal protocol's events are wired to relay handlers, so its grid
        /// and save notifications reach this class's public events. Both of its grid-refresh events
        /// go to the same handler.
        /// </summary>
        public JalvirixProjectBacnetHs(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            AddressesStorer = new StoredHvacAddresses();
            // initializeForm is passed through to both protocol objects.
            mInternal = new InternalBacNet(initializeForm);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            mInternal.UpdateSignalsGridView += UpdateSignals;
            // The Hitachi flag also selects the CompatibilityID.
            _isHitachi = _external == External_Protocol.HITACHI;
            // The HS side is told whether it runs in HITACHI mode before any object exists.
            mExternal = new ExternalHs(_isHitachi, initializeForm);
            // OEM code 0 is registered as the default.
            OemCodes.Add(0); //Default

        }

        #endregion

        #region XML methods

        /// <summary>
        /// The XML, XBL and node methods below hand their work to the side that owns the data and
        /// add nothing of their own.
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
        #endregion

        #region XBL methods

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Prepares the derived lists that XBL generation reads. It takes only Active objects,
        /// keeps each BACnet copy paired with its HS object, and sorts the BACnet copies by
        /// ObjectID. It then stores cross-references in both directions, builds conversion tables
        /// and rebuilds alarm, fault and state tables. The master lists are not reordered here.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                // The enabled and error lists are replaced with new empty lists, so a second run
                // does not keep entries from the first.
                mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                mInternal._errorSignals = new List<BACNetSrvObject>();
                mExternal._enabledUnitList = new List<HsUnit>();
                mExternal._enabledOUUnits = new List<Hs_OuUnit>();
                mExternal._enabledHIObjects = new List<HsObject>();

                // The loop runs over the BACnet list count and reads _hiObjects with the same
                // index.
                for (int i = 0; i < mInternal._bacObjects.Count; i++)
                {
                    if (mInternal._bacObjects[i].Active)
                    {
                        // A new BACNetSrvObject built from the master entry is modified and added,
                        // leaving _bacObjects[i] itself unchanged.
                        BACNetSrvObject insert = new BACNetSrvObject(mInternal._bacObjects[i]);
                        // The ExternalID is set temporarily to the object's position in the
                        // enabled lists. It is used below as an index into _enabledHIObjects
                        // before being replaced by the final ID.
                        insert.ExternalID = (short)mInternal._enabledBacObjects.Count;
                        // _hiObjects is indexed with the same i as _bacObjects, which relies on
                        // the two lists being parallel.
                        HsUnit unitAux = mExternal._unitList.Find(x => x.idx == mExternal._hiObjects[i].unitID);
                        // With auto-naming on, the name is recomputed from the unit, spec index
                        // and outdoor index, so a stale stored name is not used in generation.
                        if (mInternal.autoBacName)
                        {
                            insert.Name = GetBACNameFromIndex(unitAux, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid);
                        }
                        mInternal._enabledBacObjects.Add(insert);
                        // Both enabled lists are appended in the same step, so before the sort
                        // below position k in each refers to the same signal.
                        mExternal._enabledHIObjects.Add(mExternal._hiObjects[i]);
                    }
                }

                // Sorting by ObjectID changes the order of BACnet objects only. The temporary
                // ExternalID still points into _enabledHIObjects.
                mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

                // This fills _bacObjectIdTable from the sorted objects. The loop that follows
                // reads it.
                mInternal.FillBacOnbjectAuxTable();
                for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
                {
                    // A table entry's externalID is used as an index into _enabledHIObjects;
                    // entries holding -1 are skipped. The HS object found there gets the table
                    // position i as its externalID.
                    int hi_idx = mInternal._bacObjectIdTable[i].externalID;
                    if (hi_idx != -1)
                    {
                        // HsObject is copied, changed and written back, so the updated externalID
                        // lands in the list.
                        HsObject hiObj = mExternal._enabledHIObjects[hi_idx];
                        hiObj.externalID = (short)i;
                        mExternal._enabledHIObjects[hi_idx] = hiObj;
                    }
                }

                // The relative-index loop below reads _enabledUnitList and _enabledOUUnits, which
                // were emptied above; this call comes before that loop.
                mExternal.MountUnitsArray();

                // Conversion tables must be built after the enabled lists exist, because they
                // index _enabledBacObjects and _enabledHIObjects.
                CreateConversionsTable();

                // Each BACnet object's final ExternalID is built from its HS object and a relative
                // unit or outdoor index. The index counts only enabled units, so disabled units in
                // between do not leave gaps.
                for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
                {
                    BACNetSrvObject obj = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                    // This runs before ExternalID is overwritten on the next lines, while it still
                    // holds the position in _enabledHIObjects.
                    HsObject hsObj = mExternal._enabledHIObjects[obj.ExternalID];
                    int relativeIUIndex = -1;
                    int relativeOUIndex = -1;
                    // Unit signals use an index relative to enabled units, outdoor signals one
                    // relative to enabled outdoor units, and broadcast signals keep both at -1.
                    if (hsObj.unitID != -1)
                    {
                        relativeIUIndex = JalvirixHs.GetRelativeIUIndex(hsObj, mExternal._enabledUnitList);
                    }
                    else if (hsObj.OUid != -1)
                    {
                        relativeOUIndex = JalvirixHs.GetRelativeOUIndex(hsObj, mExternal._enabledOUUnits);
                    }
                    // After this assignment ExternalID no longer indexes _enabledHIObjects, so no
                    // code after this loop may use it that way.
                    obj.ExternalID = JalvirixHs.ConstructHSExternalID(hsObj, relativeIUIndex, relativeOUIndex);

                    mInternal._enabledBacObjects[i] = obj;
                }

                // This finds the broadcast object with spec index 7, taking both unit and OU as
                // -1.
                mExternal.idxAddressingErr = mExternal._enabledHIObjects.Find(x => x.unitID == -1 && x.signalSpecIndex == 7 && x.OUid == -1).externalID;

                // The counter is reset before the alarm and fault tables are rebuilt.
                mInternal.ncProcIdGenerator = 0;
                // The alarm, fault and state tables are built last, after names, IDs and
                // conversion IDs on the enabled objects are final.
                mInternal.CreateAlarmFaultTables();
                mInternal.CreateStatesTable();
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported with the localized preXBL message. Whatever
                // the enabled lists hold at that point is left as is.
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds activeConversions and points activeMappings at the same mRemappings list. The
        /// conversion lists of all enabled BACnet objects are appended first, then those of all
        /// enabled HS objects, all into one shared list. The ID each call returns is stored on its
        /// object. Objects with neither filters nor operations get 255.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            // activeMappings now refers to the mRemappings list object itself, so later edits to
            // mRemappings are visible through it.
            activeMappings = mRemappings;
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 255 means "no conversion" and is kept when an object has no filters and no
                // operations.
                int convId = 255;
                if (mInternal._enabledBacObjects[i].FilterIDs.Count > 0 || mInternal._enabledBacObjects[i].OperationIDs.Count > 0)
                {
                    // Conversion lists are appended into the shared activeConversions, and the
                    // returned ID is stored on the object.
                    convId = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].FilterIDs, mInternal._enabledBacObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }

                // The conversion ID is placed on a new object built from the enabled entry, and
                // that object replaces the entry at the same index.
                BACNetSrvObject internalAux = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                internalAux.ConversionID = (short)convId;
                mInternal._enabledBacObjects[i] = internalAux;
            }

            // HS objects follow the same rule, with 255 for no filters and no operations. Their
            // IDs continue in the shared activeConversions after the BACnet ones.
            for (int i = 0; i < mExternal._enabledHIObjects.Count; i++)
            {
                int convId = 255;
                if (mExternal._enabledHIObjects[i].filterIDs.Count > 0 || mExternal._enabledHIObjects[i].operationIDs.Count > 0)
                {
                    convId = JalvirixConversion.CreateConversionList(mExternal._enabledHIObjects[i].filterIDs, mExternal._enabledHIObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                HsObject externalAux = mExternal._enabledHIObjects[i];
                // The ID is cast to short. 255 and the IDs returned for the shared list are
                // expected to fit.
                externalAux.conversionID = (short)convId;           
                mExternal._enabledHIObjects[i] = externalAux;
            }
        }

        /// <summary>
        /// Sorts the master BACnet list back by ConfigID. The HS master list is not touched here.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                // The objects are returned to configID order after generation reordered the
                // enabled copies.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_postXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the BACnet parameters stored in an XBL file back into the project.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                // The BACnet parameters are read from the third XBL element; fewer than three
                // elements throw, which is caught and reported as false.
                mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
            }
            catch (Exception ex)
            {
                // Any failure, including a list shorter than three elements or a third element
                // that is not an XblNode, is logged and returns false.
                JalvirixLog.WriteError(ex);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Maps a license string to unit and object limits on both sides. "16" gives 16 units and
        /// 1500 objects, "64" gives 64 units and 3000 objects. Any other number sets all three
        /// limits to -1.
        /// </summary>
        public override void UpdateProjectLicense(String appLicense)
        {
            // Convert.ToInt32 throws on a non-numeric license string.
            Int32 licenseValue = Convert.ToInt32(appLicense);
            // The table is used only while licenseType is 0; otherwise the method returns without
            // changing any limit.
            if (licenseType == 0)
            {
                switch (licenseValue)
                {
                    case 16:
                        {
                            mExternal.maxUnits = 16;
                            // The BACnet and HS object limits are always set to the same value.
                            mInternal.maxObjects = 1500;
                            mExternal.maxObjects = 1500;
                            break;
                        }
                    case 64:
                        {
                            mExternal.maxUnits = 64;
                            mInternal.maxObjects = 3000;
                            mExternal.maxObjects = 3000;
                            break;
                        }
                    // An unrecognised license value stores -1 for all three limits.
                    default:
                        {
                            mExternal.maxUnits = -1;
                            mInternal.maxObjects = -1;
                            mExternal.maxObjects = -1;
                            break;
                        }
                }

                return;
            }
        }

        /// <summary>
        /// selectedIndex is matched against the unit counts 4, 8, 32 and 64 as case values, not as
        /// list positions. 32 units shares the 1500-object limit that UpdateProjectLicense gives to
        /// 16.
        /// </summary>
        public override void SetManualLicense(int selectedIndex,String deviceLicense)
        {
            switch(selectedIndex)
            {
                case 4:
                    {
                        mExternal.maxUnits = 4;
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    }
                case 8:
                    {
                        mExternal.maxUnits = 8;
                        mInternal.maxObjects = 500;
                        mExternal.maxObjects = 500;
                        break;
                    }
                case 32:
                    {
                        mExternal.maxUnits = 32;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    }
                case 64:
                    {
                        mExternal.maxUnits = 64;
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    }
                // Other selections store -1 and then apply the device license string when one is
                // given.
                default:
                    {
                        mExternal.maxUnits = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        // A null deviceLicense keeps the -1 limits.
                        if (deviceLicense != null) { UpdateProjectLicense(deviceLicense); }
                        break;
                    }
            }
        }

        /// <summary>
        /// Counts every Active object in the master list, including virtual outdoor and general
        /// broadcast rows, whether or not their device is enabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int nSignalsEnabled = 0;
            foreach (BACNetSrvObject bacObj in mInternal._bacObjects)
            {
                if (bacObj.Active)
                {
                    nSignalsEnabled++;
                }
            }
            return nSignalsEnabled;
        }

        /// <summary>
        /// Returns the BACnet object limit, which is -1 after an unknown license.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns "-" whatever license string is passed.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            return "-";
        }

        #endregion

        #region UI methods

        /// <summary>
        /// Relays the internal grid-refresh events with an empty-string sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender must be a CellModificationModel; any other sender makes the cast throw.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel celda = (CellModificationModel)sender;
            UpdateThisSignalGridView(celda, e);
        }
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Relays to AutoEnumColMainHandler with the original sender and arguments.
        /// </summary>
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Sets the read-only state of this project's columns on the given row and returns the same
        /// row object. Column indexes for the HS part are offset by mInternal.columnsCount, because
        /// each row holds the internal cells first.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Column 0 holds the row's object number.
            int objIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            // Automatic names are generated, so the name cell is editable only when auto-naming is
            // off.
            if (mInternal.autoBacName)
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            else
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;

            // Description, configID, state count, map value, BACnet type and units are always
            // locked, because they come from the signal catalog and are not edited per row.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            // Instances are calculated in FIXED mode, so the instance cell is editable only in
            // CUSTOM.
            if (mInternal.instanceMode == BACInstanceMode.FIXED)
                dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;
            else
                dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = false;

            // External columns come after all internal ones, so their indexes are offset by the
            // internal column count.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            // Unit, indoor and outdoor columns are locked because they identify which block a row
            // belongs to. Editing them would break the pairing used by the unit-rebuild methods.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per object up to mInternal.objectsCount, so that count must not
        /// exceed either list. Each row gets its internal cells, then its external cells, then the
        /// conversion cells when enabled. It then has its read-only rules, back and fore colours
        /// and visibility applied.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> rowsAux = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    // Broadcast and outdoor objects have unitID -1, so Find normally returns null
                    // for them. GetBACNameFromIndex then falls through to the outdoor or broadcast
                    // naming branch.
                    HsUnit unitAux = mExternal._unitList.Find(x => x.idx == mExternal._hiObjects[i].unitID);

                    DataGridViewRow tempRow = new DataGridViewRow();
                    if (mInternal.autoBacName)
                        mInternal.PopulateRow(ref tempRow, i, null, false, true, GetBACNameFromIndex(unitAux, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid));
                    else
                        mInternal.PopulateRow(ref tempRow, i, null, false, true, "");

                    // The external cells are appended after the internal ones, which matches the
                    // columnsCount offset used by the other row methods.
                    mExternal.PopulateRow(ref tempRow, i);

                    // ConversionsEnabled returns false in this class, so rows here never get the
                    // two conversion cells.
                    if (ConversionsEnabled()) { PopulateExtraParameters(ref tempRow, i); }

                    // -1 is passed as indexChanged because no cell has been edited on a freshly
                    // built row.
                    CheckThisRowSpecific(tempRow, -1);

                    // Back colour precedence is general, then virtual, then rows whose column 1 is
                    // true. Fore colour greys out rows of disabled devices.
                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);
                    foreach (DataGridViewCell cell in tempRow.Cells)
                    {
                        // Broadcast rows are created general and outdoor rows virtual, so
                        // broadcast rows take the general colour and outdoor rows the virtual
                        // colour. Indoor rows get the default colour only when column 1 converts
                        // to true.
                        if (mInternal._bacObjects[i].IsGeneral) cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (mInternal._bacObjects[i].IsVirtual) cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else if (Convert.ToBoolean(tempRow.Cells[1].Value)) cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;

                        // The fore colour is applied to every cell whatever the back colour, so
                        // disabled devices stay grey on any background.
                        cell.Style.ForeColor = foreColor;
                    }

                    rowsAux.Add(tempRow);
                    // Visibility is applied after colouring so hidden rows still carry the right
                    // style.
                    ApplyRowVisualization(tempRow, i);
                }
            }
            catch (Exception ex)
            {
                // On failure the exception text is appended to the localized grid error message,
                // and rows is null rather than a partly filled list.
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = rowsAux;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Appends two cells to the row: a text cell with the conversion summary and a button cell
        /// that opens the conversion dialog. The handler finds the summary cell one column to the
        /// left of the button, so the two cells must stay in this order.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell tempCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = "";
            // The button's click handler runs later from the grid. It must work out its row from
            // the clicked cell rather than from the i captured when the row was built.
            tempCell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The sender is the button's control, and the grid sits two parents up from
                    // it.
                    Control control = (Control)o;
                    // The first selected cell is taken as the clicked button cell.
                    DataGridViewCell currCell = ((DataGridView)control.Parent.Parent).SelectedCells[0];
                    // The grid shows 1-based numbers in column 0, so 1 is subtracted to get the
                    // list index. The captured i is overwritten because the row may have moved
                    // since the cell was built.
                    i = Convert.ToInt32(currCell.OwningRow.Cells[0].Value) - 1;
                    // The text cell holding the conversion summary sits directly left of the
                    // button cell.
                    DataGridViewCell cellToModify = (((DataGridView)control.Parent.Parent).Rows[i].Cells[currCell.ColumnIndex - 1]);
                    // The same index is used to read both master lists, so the dialog receives the
                    // BACnet and HS halves of one signal.
                    ConversionObject conversionInternal = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject conversionExternal = JalvirixConversion.GetConversionObject(mExternal._hiObjects[i]);

                    using (frmSelectConversion conversions = new frmSelectConversion(mFilters, mOperations, conversionInternal, conversionExternal, Internal_Protocol.BACNET, External_Protocol.HISENSE))
                    {
                        conversions.ShowDialog();
                        // Nothing is written back when the dialog closes without saveResults.
                        if (conversions.saveResults)
                        {
                            // The map index is passed only to the BACnet side; the HS side gets
                            // its filters and operations alone.
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], conversions.InternalObject, conversions.MAPIndex);
                            mExternal._hiObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._hiObjects[i], conversions.ExternalObject);

                            // The summary is shown when any filter or operation is set on either
                            // side, or when a multistate object has a map index.
                            if (conversions.InternalObject.filterIDs.Count != 0 || conversions.InternalObject.operationIDs.Count != 0  || conversions.ExternalObject.filterIDs.Count != 0 || conversions.ExternalObject.operationIDs.Count != 0 || (conversions.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i])))
                            {
                                cellToModify.Value = JalvirixConversion.CreateStringFromConversions(conversions.InternalObject.filterIDs,
                                                                                                   conversions.InternalObject.operationIDs,
                                                                                                   conversions.ExternalObject.filterIDs,
                                                                                                   conversions.ExternalObject.operationIDs,
                                                                                                   conversions.MAPIndex);

                                // The button text is set through the event arguments, showing
                                // "Enabled" when a conversion exists and "-" when none does.
                                e.Text = "Enabled";
                            }
                            else
                            {
                                cellToModify.Value = "";
                                e.Text = "-";
                            }
                            // The save flag is raised only after the dialog's results were stored.
                            UpdateNeedSave("", e);
                        }
                    }
                    // The click is marked handled whether or not the dialog saved.
                    e.Handled = true;

                }
            };

            


            // When the row is first built, any BACnet map index other than -1 also counts as a
            // conversion. The multistate check applies only after an edit in the dialog.
            if (mInternal._bacObjects[i].FilterIDs.Count != 0 || mInternal._bacObjects[i].OperationIDs.Count != 0 || mExternal._hiObjects[i].filterIDs.Count != 0 || mExternal._hiObjects[i].operationIDs.Count != 0 || mInternal._bacObjects[i].MapIndex != -1)
            {
                cell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._bacObjects[i].FilterIDs,
                                                                            mInternal._bacObjects[i].OperationIDs,
                                                                            mExternal._hiObjects[i].filterIDs,
                                                                            mExternal._hiObjects[i].operationIDs,
                                                                            mInternal._bacObjects[i].MapIndex);

                tempCell.Value = "Enabled";

            }
            else
            {
                tempCell.Value = "-";
            }

            // The summary cell is added first and the button second, which is the order the click
            // handler depends on.
            row.Cells.Add(cell);
            row.Cells.Add(tempCell);

            // Virtual rows keep their conversion button read-only.
            if (mInternal._bacObjects[i].IsVirtual) tempCell.ReadOnly = true;

        }

        /// <summary>
        /// Writes one edited grid row back to both sides, using the 1-based object number in column
        /// 0 as the list index rather than the grid row index. The address store is then updated
        /// from the saved values.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            
            // Each part is copied into a new row, so each side sees cells numbered from 0.
            DataGridViewRow row = new DataGridViewRow();
            // The 1-based object number from column 0 becomes a list index.
            int objIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            // The row is split into the internal part and the external part, in that order, each
            // saved by its own protocol object.
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                // A cloned DataGridViewCell does not carry its value, so the value is copied
                // across explicitly.
                var cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                row.Cells.Add(cell);
            }
            mInternal.SaveThisRow(row, objIndex);
            row = new DataGridViewRow();
            // The external part covers the columns after the internal ones, for example columns 14
            // to 18 when the internal side has 14 columns and the external side 5.
            for (int j = mInternal.GetInternalCols().Count; j < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; j++)
            {
                var cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                row.Cells.Add(cell);
            }
            mExternal.SaveThisRow(row, objIndex);
            // The address is saved after the row so the store sees the edited instance and Active
            // flag.
            StoreUserAddress(objIndex);
        }

        /// <summary>
        /// Called after each row save and after each auto-enumeration. It records the row's BACnet
        /// instance and Active flag, keyed by signal spec index, unit and outdoor unit.
        /// CreateHSBacNetObject and GetBACInstanceFromHIUnit can then restore them when blocks are
        /// deleted and recreated, which is when list positions change.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            // The position is recorded with the last flag false. In CUSTOM mode it is also
            // recorded with true, and only true entries are read back by GetBACInstanceFromHIUnit.
            AddressesStorer.AddItem(mExternal._hiObjects[idxConfig].signalSpecIndex,
                                                                      mInternal._bacObjects[idxConfig].BacInstance.ToString(),
                                                                      mInternal._bacObjects[idxConfig].Active,
                                                                      mExternal._hiObjects[idxConfig].unitID,
                                                                      mExternal._hiObjects[idxConfig].OUid,
                                                                      -1,
                                                                      false);
            if (mInternal.instanceMode == BACInstanceMode.CUSTOM)
            {
                AddressesStorer.AddItem(mExternal._hiObjects[idxConfig].signalSpecIndex,
                                                                      mInternal._bacObjects[idxConfig].BacInstance.ToString(),
                                                                      mInternal._bacObjects[idxConfig].Active,
                                                                      mExternal._hiObjects[idxConfig].unitID,
                                                                      mExternal._hiObjects[idxConfig].OUid,
                                                                      -1,
                                                                      true);
            }
        }

        /// <summary>
        /// Removes one object from both lists at the same position. Because every deletion
        /// renumbers ConfigID to the list position, callers pass a configID as the index. Deletions
        /// in a loop must go from the highest configID down.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._bacObjects.RemoveAt(index);
            // Removing from both lists here keeps their positions paired. Removing from only one
            // would shift every later row onto the wrong partner.
            mExternal._hiObjects.RemoveAt(index);
            // The counts are kept equal to the list sizes because other code loops to
            // objectsCount.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            // After a removal, ConfigID and ExternalID are reset to the list position in both
            // lists. The rest of the class indexes the two lists with the same position, so they
            // must stay the same length and order.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject insert = new BACNetSrvObject(mInternal._bacObjects[i]);
                insert.ConfigID = (short)i;
                insert.ExternalID = (short)i;
                mInternal._bacObjects[i] = insert;
            }

            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                // The HS entry is read into a local, renumbered, and written back to the same
                // index.
                var aux = mExternal._hiObjects[i];
                aux.configID = (short)i;
                aux.externalID = (short)i;
                mExternal._hiObjects[i] = aux;
            }
        }

        /// <summary>
        /// Fixed rows refuse removal; all others are removable.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            // Fixed rows cannot be removed.
            if (mInternal._bacObjects[index].IsFixed == true)
            { return false; }

            return true;
        }

        /// <summary>
        /// Outdoor and broadcast objects are created virtual, so this is true for both of those
        /// blocks and false for indoor-unit rows.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].IsVirtual == true)
                return true;
            return false;
        }

        /// <summary>
        /// Only the broadcast objects are created with the general flag.
        /// </summary>
        public override bool IsGeneralRow(int index)
        {
            if (mInternal._bacObjects[index].IsGeneral == true)
                return true;
            return false;
        }
        /// <summary>
        /// Rows whose HS device is not enabled are drawn in the disabled fore colour; all other
        /// rows are black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (mExternal.IsEnabledDevice(mExternal._hiObjects[objectIndex]) == false)
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Check if the project is correct.
        /// </summary>
        /// <returns>Returns 'true' if the project is correct and 'false' otherwise.</returns>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            // The checks run in a fixed order and the first failure returns. Minimum signals are
            // checked first, then BACnet parameters, HS parameters, license and finally each
            // object.
            errorMessage = "";

            // A project with no Active object fails with NO_SIGNALS and an empty message.
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }

            // On failure the HS side supplies its own message through errorMessage.
            if (!mExternal.CheckHIParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }

            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                // The license message ends with the BACnet object limit.
                errorMessage = Resources.error_maxObjects + mInternal.maxObjects.ToString();
                return false;
            }

            // Success depends on firstError being -1 on entry and left at -1 by CheckObjects. A
            // caller that passes another value gets SIGNAL even when every object passes.
            errorMessage = CheckObjects(ref firstError);
            if (firstError == (-1)) { error = ErrorCheckProject.NO_ERROR; return true; }
            error = ErrorCheckProject.SIGNAL;
            return false;

        }

        /// <summary>
        /// Returns "0" when all Active objects pass, or an error text with firstError set to the
        /// ConfigID of the first offending object. Duplicate names are checked first, then
        /// duplicate ObjectIDs, then each object through the internal check. Inactive objects are
        /// ignored by all three.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Checks if the BAC name is equal

            var activeRows = mInternal._bacObjects.Where(x => x.Active).ToList();

            // Skip(1) per group yields every occurrence after the first of each name, so it is
            // empty when all names are distinct.
            var duplicateBACNames = activeRows.GroupBy(s => s.Name)
                                 .SelectMany(grp => grp.Skip(1));

            // With names A, A and B the Skip(1) sequence holds only the second A, so Any is true.
            if (duplicateBACNames.Any())
            {
                if (mInternal.autoBacName)
                {
                    // With auto-naming, a repeated name is reported only when the prefix is
                    // repeated as well.
                    var duplicatedNames = activeRows.GroupBy(s => new { s.Name, s.Prefix })
                                 .SelectMany(grp => grp.Skip(1));

                    if (duplicatedNames.Any())
                    {
                        // firstError points at the second object of the first repeated
                        // name-and-prefix pair, not at the first one.
                        firstError = duplicatedNames.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = duplicateBACNames.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }
            }

            // Take(1) keeps at most one extra entry per ObjectID. If ObjectID 5 appears three
            // times, only the second of them is reported.
            var duplicateObjectID = activeRows.GroupBy(s => s.ObjectID)
                                 .SelectMany(grp => grp.Skip(1).Take(1));
            if (duplicateObjectID.Any())
            {
                firstError = duplicateObjectID.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }

            try
            {
                for (int i = 0; i < activeRows.Count; i++)
                {
                    // Each object is checked in list order, and the first result other than "0" is
                    // returned, so later errors are not reported in the same pass.
                    string errorAux = mInternal.CheckProjectObjects(activeRows[i], ref firstError);
                    // "0" is the no-error result of CheckProjectObjects.
                    if (errorAux != "0")
                        return errorAux;
                }
                return "0";
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                // If an exception is thrown, the first Active object is marked as the error row,
                // whichever object caused it.
                firstError = activeRows[0].ConfigID;
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Removes filter and operation references that point past the current mFilters or
        /// mOperations lists, on both sides, so every remaining index is valid. References below
        /// the end are kept even if the entry they point to has changed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Each BACnet object is rebuilt into a new object, trimmed, and stored back at the
                // same index.
                BACNetSrvObject protAux = new BACNetSrvObject(mInternal._bacObjects[i]);
                // The loop runs backwards so RemoveAt does not shift entries that have not been
                // visited yet. Indexes past the end of mFilters or mOperations are dropped, for
                // example index 3 when only 3 filters exist.
                for (int j = protAux.FilterIDs.Count; j > 0; j--)
                {
                    if (protAux.FilterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                    {
                        protAux.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = protAux.OperationIDs.Count; j > 0; j--)
                {
                    if (protAux.OperationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                    {
                        protAux.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._bacObjects[i] = protAux;
            }

            // The HS side gets the same trimming, read into a local and written back.
            for (int i = 0; i < mExternal._hiObjects.Count; i++)
            {
                var protAux = mExternal._hiObjects[i];
                for (int j = protAux.filterIDs.Count; j > 0; j--)
                {
                    if (protAux.filterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                    {
                        protAux.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = protAux.operationIDs.Count; j > 0; j--)
                {
                    if (protAux.operationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                    {
                        protAux.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._hiObjects[i] = protAux;
            }

        }

        private bool CheckLicense()
        {
            return true;
        }

        /// <summary>
        /// Adapts the signals tab to this project: the BACnet-instance auto-enumeration button is
        /// hidden, and the auto-name checkbox and register auto-enumeration are wired here. The
        /// checkbox is also set to the current auto-name flag.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.AutoBacNameEnabledChanged += UpdateAutoBacName;
            dgv.cb_autoBacName.Checked = mInternal.autoBacName;
            dgv.AutoEnumRegister += AutoEnumRegister;
            // The default-name flag follows the auto-name checkbox.
            mInternal.useDefaultName = mInternal.autoBacName;
            return dgv;
        }

        /// <summary>
        /// The sender carries the start value and increment, and e.Args[0] carries the selected
        /// cells.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            Common.AutoEnumStruct autoEnum = (Common.AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            // When the internal side rejects the enumeration, nothing is stored and the save flag
            // is not raised.
            if (!mInternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, cells, 0)) return;
            foreach (DataGridViewCell cell in cells)
                StoreUserAddress(Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1);
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// After row edits, trend logs and schedules are brought in line with the changed objects.
        /// Trend logs are checked first, and when they report a change the method returns, so
        /// schedules are not checked in that call.
        /// </summary>
        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";
            if (mInternal._trendLogs.Count > 0)
            {
                if (mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects))
                {
                    changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_trendLogsModified;
                    return true;
                }
            }
            if (mInternal._schedules.Count > 0)
            {
                if (mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects))
                {
                    changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_schedulesModified;
                    return true;
                }
            }
            return false;
        }

        //specific
        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            // The sender must be the checkbox, whose new state becomes the auto-name flag.
            CheckBox aux = (CheckBox)sender;
            mInternal.autoBacName = aux.Checked;
            mInternal.useDefaultName = mInternal.autoBacName;


            // Every object gets the generated name, whether Active or not. The last argument is
            // false when auto-naming is turned on and true when it is turned off.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {

                // unitAux is null for broadcast and outdoor rows, so the outdoor or broadcast
                // naming branch is used for them.
                HsUnit unitAux = mExternal._unitList.Find(x => x.idx == mExternal._hiObjects[i].unitID);

                // When auto-naming is turned off, the extra argument is passed along with the
                // generated name.
                if (aux.Checked)
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unitAux, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid), false);
                else
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unitAux, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid), true);

            }

            // The save flag is raised once after all names are set, not per row.
            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Swaps the object numbers of two rows being moved past each other. Example: a row
        /// numbered 7 moved above row 6 ends with 6, and the other row gets "7". Column
        /// mInternal.columnsCount is the first external column.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            // Moving a row swaps the numbers in column 0 and in the first external column, which
            // holds the same number.
            int configIDa = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;

            // The moved-past row gets the number as a string.
            prevRow.Cells[0].Value = configIDa.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = configIDa.ToString();
        }

        /// <summary>
        /// Casts the base form to frmInternalBacnet, wires its buttons to the handlers in this
        /// class, and prepares it for embedding as a child control filling its parent. Each call
        /// subscribes the handlers again on the returned form.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalBacnet internalForm = (frmInternalBacnet)GetInternalForm();
            internalForm.UpdateInfo += UpdateInfoInternal;
            internalForm.ManageMultistateValues += ManageMultistateValues;
            internalForm.ManageBinaryValues += ManageBinaryValues;
            internalForm.ManageNotificationClass += ManageNotificationClass;
            internalForm.ManageCalendars += ManageCalendars;
            internalForm.ManageSchedulers += ManageSchedulers;
            internalForm.ManageTrendLogs += ManageTrendLogs;
            internalForm.ShowObjectsInfo += ShowObjectsInfo;
            internalForm.InstanceModeChanged += InstanceModeChanged;
            // Instance mode selection is turned on, which lets the user switch between FIXED and
            // CUSTOM instances.
            internalForm.SetInstanceModeEnabled(true);
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;
            internalForm.enabled_stateManager = false;
            return internalForm;
        }

        /// <summary>
        /// Casts the base form to frmExternalHs and wires its unit events, which drive the block
        /// rebuilds below, then prepares it for embedding.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalHs aux = (frmExternalHs)GetExternalForm();
            aux.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            aux.AddRemoveUnit += AddRemoveUnit;
            aux.ModifyUnit += ModifyUnit;
            aux.InitializeUnits += InitializeUnits;
            aux.StopUpdate += StopUpdate;
            aux.TopLevel = false;
            aux.AutoScroll = true;
            aux.Dock = DockStyle.Fill;
            return aux;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            mInternal.LoadFormOptions((Form)_form);
        }

        /// <summary>
        /// _mComm is null here unless InitializeExternalComms has already run.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalHs _internaForm = (frmExternalHs)_form;
            mExternal.LoadFormOptions(_internaForm, _mComm);
        }

        /// <summary>
        /// Stores the communication object for later calls. The form also receives the unit limit,
        /// which is -1 after an unknown license, together with the HITACHI flag.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject, Control _form)
        {
            frmExternalHs _internaForm = (frmExternalHs)_form;
            _mComm = commObject;
            _internaForm.InitializeComms(_mComm);
            _internaForm.InitializeLicense(mExternal.maxUnits, _isHitachi);

        }

        /// <summary>
        /// Decodes one change-of-value line and writes the object id and value through the ref
        /// parameters. Lines starting with '0' go to the BACnet side, which can also set optParam;
        /// all other lines go to the HS side, which never touches optParam.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Up to two trailing newline characters are removed, for example "\r\n".
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                // Running the trim twice removes a two-character ending such as "\r\n". A third
                // trailing newline character would stay.
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                // Lines starting with '0' belong to the BACnet side; all others go to the external
                // side.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else
                {
                    // The HS parser always gets true as its last argument here.
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to ParseChangeOfValue", ex);
                // -1 in id and value marks a line that could not be parsed.
                id = -1; value = -1;
            }
        }

        /// <summary>
        /// Builds the command line that writes a value to one side. priority reaches only the
        /// BACnet side, and rowIndex is not used.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string result = "";

            try
            {
                // Column 2 is the BACnet value column; any other column writes the external value.
                if (columnIndex == 2)
                {
                    result = mInternal.CreateInternalUpdateValueLine(value, id, priority);
                }
                else
                {
                    // Any column other than 2 is sent to the HS side, including columns that are
                    // not value columns.
                    result = mExternal.CreateExternalUpdateValueLine(value, id);
                }

                return result;
            }
            catch (Exception ex)
            {
                // A failure returns an empty line after logging.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds the line that asks one side for an object's value, keyed by configID, with the
        /// same column rule as writes.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string result;

                // The same column split is used as for writes.
                if (columnIndex == 2)
                {
                    result = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    result = mExternal.CreateExternalAskValueLine(objConfigID);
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
        /// Always returns two entries, BACnet first and HS second. If the HS line throws after the
        /// BACnet one succeeded, both entries come back empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string internalResult;
                string externalResult;

                internalResult = mInternal.CreateInternalAskValueLine(objConfigID);
                externalResult = mExternal.CreateExternalAskValueLine(objConfigID);

                return new string[2] { internalResult, externalResult };
            }
            catch (Exception ex)
            {
                // On failure, both lines come back empty so callers still get two entries.
                string[] results = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return results;
            }
        }

        /// <summary>
        /// The write-permission checks go to the side that owns the column, with the same index.
        /// </summary>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }



        #endregion

        #region Excel methods

        /// <summary>
        /// Copy the data from the imported ExcelDataTable to the current project.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Imports grid rows either appended to the current signals or replacing them. On any
            // exception both master lists and their counts are restored from copies taken first,
            // and the user is told which row failed.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            // A copy of the current lists is kept so a failed import can be rolled back.
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();

            mExternal._hiObjectsForRestore = new List<HsObject>();
            mExternal._hiObjectsForRestore = mExternal._hiObjects.ToList();

            // This stays -1 until the first row starts, so a failure before any row gives the
            // message without a row number.
            int fileRowPos = -1;

            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In the append branch the reported position is the 0-based row index. In
                        // the replace branch below it is the 1-based row number.
                        fileRowPos = i;
                        bool disabled = false;
                        bool isEditing = false;

                        // "-" in the unit column marks a row whose objects are imported as
                        // disabled.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            disabled = true;
                        }

                        // The BACnet object is read from the row starting at column 0. The current
                        // count is passed in and then incremented, so consecutive rows receive
                        // consecutive values.
                        BACNetSrvObject auxInt = new BACNetSrvObject(mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, disabled, isEditing));
                        mInternal._bacObjects.Add(auxInt);
                        mInternal.objectsCount++;
                        // The HS object is read from the same row starting at the internal column
                        // count, so each row yields one paired object on each side.
                        HsObject aux = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, disabled);
                        mExternal._hiObjects.Add(aux);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Replacing signals clears both lists and counts first.
                    mInternal._bacObjects.Clear(); mExternal._hiObjects.Clear();
                    mInternal.objectsCount = 0; mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        fileRowPos = i + 1;
                        bool disabled = false;
                        bool isEditing = false;

                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            disabled = true;
                        }

                        BACNetSrvObject auxInt = new BACNetSrvObject(mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, disabled, isEditing));
                        mInternal._bacObjects.Add(auxInt);
                        mInternal.objectsCount++;
                        HsObject aux = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, disabled);
                        mExternal._hiObjects.Add(aux);
                        mExternal.objectsCount += 1;
                    }
                }

                // The counts are taken from the real list sizes after import.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._hiObjects.Count;
                // The backup lists are cleared after success so they do not hold a second copy of
                // the project.
                mInternal._bacObjectsForRestore.Clear();
                mExternal._hiObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (fileRowPos == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK,
                                         MessageBoxIcon.Asterisk);
                }
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + fileRowPos.ToString(), "", MessageBoxButtons.OK,
                                         MessageBoxIcon.Asterisk);

                // The restore replaces the lists with copies of the backups taken before the
                // import, so a partial import does not survive.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._hiObjects = mExternal._hiObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._hiObjects.Count;
                mInternal._bacObjectsForRestore.Clear();
                mExternal._hiObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates one imported row by splitting it into its internal and external parts, in the
        /// same way UpdateObjectsFromRowInfo does. The most severe result is returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation resultRow = RowValidation.OK;

            DataGridViewRow auxRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                var cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                auxRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            int objNumber = 0;
            // An internal ERROR returns right away with the internal message, and the external and
            // conversion checks are skipped.
            resultRow = mInternal.CheckThisExcelRow(auxRow, out errorMessage, out objNumber);
            if (resultRow != RowValidation.ERROR)
            {
                auxRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    var cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    auxRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                string externalErrorMessage;
                RowValidation resultRow2 = mExternal.CheckThisExcelRow(auxRow, out externalErrorMessage);
                // RowValidation values are compared by order, so the more severe of the BACnet and
                // external results is returned.
                if (resultRow2 > resultRow)
                {
                    errorMessage = externalErrorMessage;
                    return resultRow2;
                }

                // Conversion columns are checked only when neither side reported ERROR.
                RowValidation resultRow3 = CheckConversionRowIntegrity(row, mInternal._MAPTables);

                // The conversion result wins only when it is more severe than the external result.
                // The message then stays the one from the internal check. Example: internal OK,
                // external OK and conversion ERROR returns ERROR.
                if(resultRow3 > resultRow2)
                {
                    return resultRow3;
                }
            }

            return resultRow;
        }

        #endregion

        #region UI methods
        /// <summary>
        /// Lets the internal side apply a form change and report whether the project needs saving
        /// and whether the grid must be rebuilt.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool update = false;
            bool modify = false;
            mInternal.UpdateInfoInternal(sender, e, ref update, ref modify);
            // The save flag and grid refresh are raised separately, as the internal form reports
            // them.
            if (update) { UpdateNeedSave(sender, e); }
            if (modify) { UpdateSignalsGridView("", e); }
        }

        /// <summary>
        /// This handler and the ones below relay a form button to the matching manager on
        /// mInternal, with no extra logic.
        /// </summary>
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            mInternal.ManageMultistateValues();
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            mInternal.ManageBinaryValues();
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            mInternal.ManageNotificationClass();
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            mInternal.ManageCalendars();
        }
        private void ManageSchedulers(object sender, EventArgs e)
        {
            mInternal.ManageSchedules();
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            mInternal.ManageTrendLogs();
        }
        /// <summary>
        /// Opens the objects information dialog as a modal window centred on its parent.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // The form is disposed when the dialog closes.
            using (var form = new frmObjectsInfo(mInternal))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// The sender must be a boxed BACInstanceMode; any other sender makes the cast throw.
        /// </summary>
        private void InstanceModeChanged(object sender, EventArgs e)
        {
            // The sender carries the new instance mode.
            BACInstanceMode mode = (BACInstanceMode)sender;
            mInternal.instanceMode = mode;
            // The mode is stored before the instances are recomputed, because
            // GetBACInstanceFromHIUnit reads it.
            UpdateSignalsWithReadMode();
            UpdateNeedSave(sender, e);
        }


        /// <summary>
        /// Applies the current instance mode and then refreshes the grid. FIXED recalculates every
        /// instance; CUSTOM keeps the instances the objects already have.
        /// </summary>
        private void UpdateSignalsWithReadMode()
        {
            switch (mInternal.instanceMode)
            {
                case BACInstanceMode.FIXED:
                    // Switching to FIXED discards stored addresses, so every instance is
                    // recalculated from the unit and signal indexes.
                    AddressesStorer = new StoredHvacAddresses();
                    ChangeObjectAddresses();
                    break;
                case BACInstanceMode.CUSTOM:
                    break;
            }
            UpdateSignals(null, new EventArgs());
        }

        /// <summary>
        /// Recomputes the BACnet instance of every object from its unit, spec index and outdoor
        /// index, and reports each change to the grid. Inactive objects are included.
        /// </summary>
        private void ChangeObjectAddresses()
        {
            for(int i = 0;i<mInternal._bacObjects.Count;i++)
            {
                BACNetSrvObject aux = new BACNetSrvObject(mInternal._bacObjects[i]);
                // unitAux is null for broadcast and outdoor rows, which selects their instance
                // formulas.
                HsUnit unitAux = mExternal._unitList.Find(x => x.idx == mExternal._hiObjects[i].unitID);
                aux.BacInstance = GetBACInstanceFromHIUnit(unitAux, mExternal._hiObjects[i].signalSpecIndex, mExternal._hiObjects[i].OUid);
                mInternal._bacObjects[i] = aux;
                // The grid is told about each new instance by its configID, because ObjIndex is -1
                // here.
                UpdateThisSignalGridView(new CellModificationModel() { ColIndex = mInternal.COL_BACID, NewValue = aux.BacInstance.ToString(), ObjIndex = -1, RowIndex = aux.ConfigID }, new EventArgs());
            }
        }

        /// <summary>
        /// Relays the form's stop request to the grid.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        #region Add remove modify units

        /// <summary>
        /// Handles enabling or disabling one unit from the external form. e.Args holds the unit's
        /// list index, forceUpdate and onlyUpdateEnabled, in that order. An enabled unit that stays
        /// enabled falls through both branches below, so only its stored copy changes here.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs arg = (MyEventArgs)e;
            // A new HsUnit is built from the sender, and that object is what gets stored in the
            // unit list.
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];
            bool forceUpdate = (bool)arg.Args[1];
            bool onlyUpdateEnabled = (bool)arg.Args[2];

            // The old outdoor index and enabled flag are read before the unit is overwritten.
            // UpdateOUSignals needs the old value to remove a block nothing uses anymore.
            int oldUnitIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newUnitIndex = auxUnit.outdoorUnit;
            bool oldUnitEnabled = mExternal._unitList[unitIndex].enabled;
            bool newUnitEnabled = auxUnit.enabled;

            // Nothing changes for an identical unit. The grid and save flag are refreshed only
            // when both forceUpdate and onlyUpdateEnabled are set.
            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                if (forceUpdate && onlyUpdateEnabled)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }

            // The unit is stored before any signal work, because UpdateOUSignals reads
            // _unitList[unitIndex].enabled to decide whether outdoor signals may be added.
            mExternal._unitList[unitIndex] = auxUnit;


            // On disable, the unit's own signals are removed first and then its outdoor block is
            // dropped if no other enabled unit uses it.
            if (!mExternal._unitList[unitIndex].enabled)
            {
                // DeleteUnitSignals matches by unit.idx, so all 38 objects of this unit go,
                // whatever their position.
                DeleteUnitSignals(mExternal._unitList[unitIndex]);
                UpdateOUSignals(oldUnitIndex, newUnitIndex, unitIndex);
            }
            else
            {
                // On enable, the outdoor block is handled before the unit's signals.
                // CalculteIdToInsert then sees the outdoor objects as lower and places the unit
                // after them.
                if (newUnitEnabled && !oldUnitEnabled)
                {
                    UpdateOUSignals(oldUnitIndex, newUnitIndex, unitIndex);
                    CreateUnitSignals(mExternal._unitList[unitIndex]);
                }
            }
            // Each counter is set again from its list, because the block operations changed the
            // list sizes.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;
            // Without forceUpdate, neither the grid nor the save flag is raised here.
            if (forceUpdate)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }

            return;
        }

        /// <summary>
        /// Handles a changed setting of one unit. e.Args holds the list index and forceUpdate. An
        /// enabled unit has its whole block rebuilt, so a changed outdoor assignment moves it into
        /// place and the outdoor blocks follow.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            
            MyEventArgs arg = (MyEventArgs)e;
            HsUnit auxUnit = new HsUnit((HsUnit)sender);
            int unitIndex = (int)arg.Args[0];
            bool forceUpdate = (bool)arg.Args[1];


            // The previous outdoor index is captured before the unit is replaced, because
            // UpdateOUSignals must know which block may now be unused.
            int lastOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = auxUnit.outdoorUnit;

            if (JalvirixHs.HSUnitsEqual(auxUnit, mExternal._unitList[unitIndex]))
            {
                return;
            }
            // The new unit is stored even when it is disabled, so the form's state is kept without
            // touching signals.
            mExternal._unitList[unitIndex] = auxUnit;

            // A disabled unit is stored but its signals are not rebuilt.
            if (!auxUnit.enabled)
            {
                return;
            }
            // The unit's signals are deleted and recreated, with outdoor signals handled in
            // between, so a changed outdoor assignment moves the unit to its new position.
            DeleteUnitSignals(mExternal._unitList[unitIndex]);
            UpdateOUSignals(lastOUIndex, newOUIndex, unitIndex);
            CreateUnitSignals(mExternal._unitList[unitIndex]);
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            if (forceUpdate)
            {
                UpdateSignalsGridView("", e);
            }

            // The save flag is raised for every rebuild, even when the grid refresh is skipped.
            UpdateNeedSave("", e);

            return;
        }
        /// <summary>
        /// Keeps exactly one 8-signal block for each outdoor index used by an enabled unit.
        /// Example: units 0 and 1 both on OU 1, and unit 0 moves to OU 2. Unit 1 still uses OU 1,
        /// so that block stays, and no other enabled unit uses OU 2, so an OU 2 block is created.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool addNewOUSignals = true;
            bool deleteOldOUSignals = true;
            // A disabled unit never triggers creation of outdoor signals.
            if (!mExternal._unitList[currentUnit].enabled)
                addNewOUSignals = false;

            for (int i = 0; i < mExternal._unitList.Count; i++)
            {
                // An outdoor unit's signals are kept while any other enabled indoor unit still
                // uses it. They are added only if no other enabled unit already created them. The
                // comparison treats idx as the list position passed in.
                if (mExternal._unitList[i].idx != currentUnit && mExternal._unitList[i].enabled)
                {
                    // Broadcast objects never match here, because this loop looks at units, not
                    // objects.
                    if (mExternal._unitList[i].outdoorUnit == oldOUIndex) deleteOldOUSignals = false;
                    if (mExternal._unitList[i].outdoorUnit == newOUIndex) addNewOUSignals = false;
                }
            }
            if (deleteOldOUSignals)
            {
                // Deletion runs from the highest configID down because DeleteObject renumbers
                // every later object. Deleting in ascending order would make the stored configIDs
                // point at the wrong rows.
                var OUObjs = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                for (int i = 0; i < OUObjs.Count; i++)
                {
                    DeleteObject(OUObjs[i].configID);
                }
            }


            if (addNewOUSignals)
            {
                // The outdoor block is placed after the last existing outdoor object whose OU
                // index is below newOUIndex. When there is none, it starts at 5, right after the
                // five broadcast signals.
                List<HsObject> OUObjs = mExternal._hiObjects.Where(x => (x.unitID == -1 && x.OUid != -1) && x.OUid < newOUIndex).ToList();
                if (OUObjs.Count > 0)
                {
                    HsObject lastObject = OUObjs.OrderByDescending(x => x.configID).First();
                    // The return value of CreateOUSignals is not used here.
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
        /// Inserts one outdoor block at configIDOffset and returns the first configID after it. For
        /// example, offset 5 returns 13, with the block taking 5 to 12.
        /// </summary>
        public int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            // This must equal the eight objects created in CreateThisOUSignals.
            int signalsToAdd = 8;
            // This shifts the configIDs of existing objects at or after the offset up by
            // signalsToAdd, so the new block can take configIDOffset onwards without duplicates.
            // Both lists are shifted the same way to keep them aligned.
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            // The new objects get configIDs configIDOffset to configIDOffset + 7, which the shift
            // above has just freed.
            CreateThisOUSignals(ouIndex, configIDOffset);

            // The new objects are appended at the end of the lists. Sorting by configID puts them
            // at their slot, so list position and configID match again.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();

            return (configIDOffset + signalsToAdd);
        }

        /// <summary>
        /// Creates the eight outdoor objects on both sides with matching configIDs. On the BACnet
        /// side all eight are inputs, AI for the seven readings and BI for COMERROR. Each is
        /// created virtual and not general, which gives them the virtual row colour.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {

            int insertingConfigId;
            // A configID of -1 means the block is appended at the end of the current list.
            if (configID == -1) insertingConfigId = mInternal._bacObjects.Count;
            else insertingConfigId = configID;

            // Name, instance and allowed values for each object come from ouIndex with a null
            // unit.
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_AIRTEMP_S, insertingConfigId++, BacnetType.AI, true, 62, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_TOPTEMP_S, insertingConfigId++, BacnetType.AI, true, 62, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_REALFREQ_S, insertingConfigId++, BacnetType.AI, true, SIG_BAC_HI_TYPE, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_CURRENT_S, insertingConfigId++, BacnetType.AI, true, 3, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_VALVEOPEN_S, insertingConfigId++, BacnetType.AI, true, 98, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_DISCHPRESS_S, insertingConfigId++, BacnetType.AI, true, 54, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_SUCTPRESS_S, insertingConfigId++, BacnetType.AI, true, 54, -1, true, false);
            CreateHSBacNetObject(null, ouIndex, SIG_BAC_HI_OU_COMERROR, insertingConfigId++, BacnetType.BI, true, -1, 2, true, false);

            // The external objects restart from the same configID so each one pairs with the
            // BACnet object created at the same position.
            if (configID == -1) insertingConfigId = mExternal._hiObjects.Count;
            else insertingConfigId = configID;

            // The first two arguments both receive insertingConfigId, the second with
            // post-increment. C# evaluates arguments left to right, so both get the same value n,
            // and the next call gets n + 1.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 0, SIG_BAC_HI_OU_AIRTEMP_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 1, SIG_BAC_HI_OU_TOPTEMP_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 4, SIG_BAC_HI_OU_REALFREQ_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 5, SIG_BAC_HI_OU_CURRENT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 6, SIG_BAC_HI_OU_VALVEOPEN_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 2, SIG_BAC_HI_OU_DISCHPRESS_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 3, SIG_BAC_HI_OU_SUCTPRESS_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, ouIndex, true, true, true, 7, SIG_BAC_HI_OU_COMERROR, -1);
        }

        /// <summary>
        /// Rebuilds every unit and outdoor block from the list the form sends as sender. It deletes
        /// all objects except the broadcast block, creates the outdoor blocks for enabled units,
        /// then the 38-object block of each enabled unit in list order. It refreshes the grid and
        /// raises the save flag.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<HsUnit> unitsAux = (List<HsUnit>)sender;
            // A new list copied from the sender becomes the unit list, so the form's list object
            // is not the one stored.
            mExternal._unitList = unitsAux.ToList();
            // Every unit and outdoor object is removed. Only objects with both unitID and OUid
            // equal to -1, the broadcast signals, survive before the outdoor and unit blocks are
            // rebuilt.
            var toDeleteObjects = mExternal._hiObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList();
            // Deletion runs from the highest configID down, so each DeleteObject renumbers only
            // objects already past.
            foreach (HsObject obj in toDeleteObjects)
            {
                DeleteObject(obj.configID);
            }

            // Outdoor blocks are created before unit blocks. CalculteIdToInsert counts them as
            // lower than any unit, so the unit blocks land after them.
            InitializeOUSignals();
            foreach (HsUnit unit in mExternal._unitList)
            {
                if (unit.enabled == true)
                {
                    CreateUnitSignals(unit);
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._hiObjects.Count;
                }
            }

            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Replaces the broadcast block with a freshly created one and refreshes counts, save flag
        /// and grid.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            DeleteBroadcastSignals();
            CreateBroadcastSignals();
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._hiObjects.Count;

            UpdateNeedSave("", new EventArgs());
            UpdateSignalsGridView("", new EventArgs());
        }

        /// <summary>
        /// Inserts the five broadcast objects at CalculteIdToInsertBroadcast. Objects already at or
        /// after that configID are shifted by five, and both lists are sorted so list position
        /// equals configID again.
        /// </summary>
        public void CreateBroadcastSignals()
        {

            int insertConfigId = CalculteIdToInsertBroadcast;

            int signalsToAdd = GetSignalsToAddBroadcast();
            // With the start at 0 the threshold passed is -1, so every existing object is shifted
            // by five.
            mInternal.IncrementIdxConfig(insertConfigId - 1, signalsToAdd);

            mExternal.IncrementIdxConfig(insertConfigId - 1, signalsToAdd);
            CreateSignalsWithParamsBroadcast(insertConfigId);

            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }

        private int GetSignalsToAddBroadcast()
        {
            // This must equal the five broadcast objects created in
            // CreateSignalsWithParamsBroadcast.
            return 5;
        }

        /// <summary>
        /// Removes the current broadcast block from both lists, from the highest configID down.
        /// </summary>
        private void DeleteBroadcastSignals()
        {
            // Broadcast objects are exactly those with neither a unit nor an outdoor unit.
            var toDeleteObjects = mExternal._hiObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjects)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Creates one outdoor block for each distinct outdoor index used by an enabled unit, in
        /// unit-list order. Example: indexes [2, 0]. The OU 2 block goes to 5..12 first, then OU 0
        /// finds no lower outdoor objects and also goes to 5, which shifts the OU 2 block to
        /// 13..20. The blocks end up sorted by outdoor index.
        /// </summary>
        private void InitializeOUSignals()
        {
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();

            for (int i = 0; i < ouIndexes.Count; i++)
            {
                // Blocks are placed after the last outdoor object with a lower OU index, or at 5
                // behind the broadcast block. This keeps outdoor blocks ordered by OU index.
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
        /// Stores a changed unit without rebuilding any signal or refreshing the grid; only the
        /// save flag is raised. An identical unit changes nothing.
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
            // The unit is stored without touching signals or the grid; only the save flag is
            // raised.
            mExternal._unitList[unitIndex] = auxUnit;
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Removes every object whose unitID equals the unit's idx, from both lists.
        /// </summary>
        private void DeleteUnitSignals(HsUnit unit)
        {
            // Descending order here is for the same reason: each DeleteObject call renumbers the
            // objects that follow it.
            var toDeleteObjs = mExternal._hiObjects.Where(x => x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (HsObject obj in toDeleteObjs)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Inserts a unit's 38 objects after all objects of lower units. Example: the last lower
        /// object has configID 12, so insertId is 13. Objects from 13 upward move up by 38, the new
        /// block takes 13 to 50, and both lists are sorted back into configID order.
        /// </summary>
        public void CreateUnitSignals(HsUnit unit)
        {
            int insertId = CalculteIdToInsert(unit.idx);

            int signalsToAdd = GetSignalsToAdd(unit);
            mInternal.IncrementIdxConfig(insertId - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(insertId - 1, signalsToAdd);
            CreateSignalsWithParams(unit, insertId);

            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._hiObjects = mExternal._hiObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates one indoor unit's 38 BACnet objects, then the 38 paired HS objects with the same
        /// configIDs. The two sequences must stay in the same order and the same length, because
        /// each pair is joined only by position.
        /// </summary>
        private void CreateSignalsWithParams(HsUnit unit, int configID = -1)
        {
            int insertingConfigId;
            if (configID == -1) insertingConfigId = mInternal._bacObjects.Count;
            else insertingConfigId = configID;

            // The stateIndex argument selects the state-text set built in InitializeStateTexts.
            // For example, 0 is Off/On for binaries and Heat..Auto for multistates.
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ONOFF_S, insertingConfigId++, BacnetType.BI, true, -1, 0, false, false); // Onoff
            // Status and command of a value are created as neighbours, an input followed by its
            // output, for example BI then BO for on/off.
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ONOFF_C, insertingConfigId++, BacnetType.BO, true, -1, 0, false, false); // Onoff
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_MODE_S, insertingConfigId++, BacnetType.MI, true, -1, 0, false, false); //Mode
            // The trailing argument is the conversion ID, which links this MO to one of the
            // operations built in InitializeConversions.
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_MODE_C, insertingConfigId++, BacnetType.MO, true, -1, 0, false, false, 0);//Mode
            // The AI setpoint status passes units 62 while the AO command passes -1.
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_SETPOINT_S, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false); //Setpoint
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_SETPOINT_C, insertingConfigId++, BacnetType.AO, true, -1, -1, false, false); //Setpoint
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_FANSPEED_S, insertingConfigId++, BacnetType.MI, true, -1, 1, false, false); //FanSpeed
            // The command MOs use conversion IDs 0, 2 and 1 for mode, fan speed and vane position.
            // Those operations use remappings of 5, 5 and 8 entries, the same counts as state-text
            // sets 0, 1 and 2 used by these objects.
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_FANSPEED_C, insertingConfigId++, BacnetType.MO, true, -1, 1, false, false, 2); //FanSpeed
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_VANEPOS_S, insertingConfigId++, BacnetType.MI, true, -1, 2, false, false); //VanePos
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_VANEPOS_C, insertingConfigId++, BacnetType.MO, true, -1, 2, false, false, 1); //VanePos
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_REMOTETEMP, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_INLETTEMP, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_OUTLETTEMP, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_GASPIPE, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_LIQUIDPIPE, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ERRORCODE, insertingConfigId++, BacnetType.AI, true, 92, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_FILTERSIGN, insertingConfigId++, BacnetType.BI, true, -1, 1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_FILTERRESET, insertingConfigId++, BacnetType.BO, true, -1, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_COMMSTATUS, insertingConfigId++, BacnetType.BI, true, -1, 2, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_ONOFF_RC_S, insertingConfigId++, BacnetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_ONOFF_RC_C, insertingConfigId++, BacnetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_MODE_RC_S, insertingConfigId++, BacnetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_MODE_RC_C, insertingConfigId++, BacnetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_SETPOINT_RC_S, insertingConfigId++, BacnetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_SETPOINT_RC_C, insertingConfigId++, BacnetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_FAN_RC_S, insertingConfigId++, BacnetType.BI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ALLOW_FAN_RC_C, insertingConfigId++, BacnetType.BO, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_TYPE, insertingConfigId++, BacnetType.MI, true, -1, 3, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_ADDRESS, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_SYSADDRESS, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_DEHUM, insertingConfigId++, BacnetType.BI, true, -1, 4, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_DEHUM_CORRECT_S, insertingConfigId++, BacnetType.MI, true, -1, 4, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_DEHUM_CORRECT_C, insertingConfigId++, BacnetType.MO, true, -1, 4, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_COMP_STOPCAUSE, insertingConfigId++, BacnetType.AI, true, 92, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_VALVE_OPEN, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_OPCONDITION, insertingConfigId++, BacnetType.MI, true, -1, 5, false, false);
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_SW_TEMP, insertingConfigId++, BacnetType.AI, true, 62, -1, false, false);
            // SW_CONFIG is the 38th BACnet object, matching GetSignalsToAdd.
            CreateHSBacNetObject(unit, -1, SIG_BAC_HI_SW_CONFIG, insertingConfigId++, BacnetType.BI, true, -1, 7, false, false);



            // The counter is reset so the external list gets the same 38 configIDs as the BACnet
            // objects above, in the same order.
            if (configID == -1) insertingConfigId = mExternal._hiObjects.Count;
            else insertingConfigId = configID;

            // HS objects take the same configIDs in the same order as the BACnet objects above, so
            // each pair shares one position and configID.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 0, SIG_BAC_HI_ONOFF_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 0, SIG_BAC_HI_ONOFF_C, -1);
            // MODE_S, FANSPEED_S and VANEPOS_S pass extra arguments 0, 2 and 1 with true, the same
            // numbers the BACnet MO commands carry as conversion IDs.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 1, SIG_BAC_HI_MODE_S, 0, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 1, SIG_BAC_HI_MODE_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 2, SIG_BAC_HI_SETPOINT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 2, SIG_BAC_HI_SETPOINT_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 3, SIG_BAC_HI_FANSPEED_S, 2, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 3, SIG_BAC_HI_FANSPEED_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 4, SIG_BAC_HI_VANEPOS_S, 1, true);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, 4, SIG_BAC_HI_VANEPOS_C, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 5, SIG_BAC_HI_REMOTETEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 6, SIG_BAC_HI_INLETTEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 7, SIG_BAC_HI_OUTLETTEMP, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 8, SIG_BAC_HI_GASPIPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, 9, SIG_BAC_HI_LIQUIDPIPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_REMOTETEMP, SIG_BAC_HI_ERRORCODE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_INLETTEMP, SIG_BAC_HI_FILTERSIGN, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_BAC_HI_OUTLETTEMP, SIG_BAC_HI_FILTERRESET, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_GASPIPE, SIG_BAC_HI_COMMSTATUS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_LIQUIDPIPE, SIG_BAC_HI_ALLOW_ONOFF_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_BAC_HI_LIQUIDPIPE, SIG_BAC_HI_ALLOW_ONOFF_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ERRORCODE, SIG_BAC_HI_ALLOW_MODE_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_BAC_HI_ERRORCODE, SIG_BAC_HI_ALLOW_MODE_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_FILTERSIGN, SIG_BAC_HI_ALLOW_SETPOINT_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_BAC_HI_FILTERSIGN, SIG_BAC_HI_ALLOW_SETPOINT_RC_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_FILTERRESET, SIG_BAC_HI_ALLOW_FAN_RC_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_BAC_HI_FILTERRESET, SIG_BAC_HI_ALLOW_FAN_RC_C, -1);

            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_COMMSTATUS, SIG_BAC_HI_TYPE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_ONOFF_RC_S, SIG_BAC_HI_ADDRESS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_ONOFF_RC_C, SIG_BAC_HI_SYSADDRESS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_MODE_RC_S, SIG_BAC_HI_DEHUM, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_MODE_RC_C, SIG_BAC_HI_DEHUM_CORRECT_S, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, false, SIG_BAC_HI_ALLOW_MODE_RC_C, SIG_BAC_HI_DEHUM_CORRECT_C, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_SETPOINT_RC_S, SIG_BAC_HI_COMP_STOPCAUSE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_SETPOINT_RC_C, SIG_BAC_HI_VALVE_OPEN, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_FAN_RC_S, SIG_BAC_HI_OPCONDITION, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_ALLOW_FAN_RC_C, SIG_BAC_HI_SW_TEMP, -1);

            // This is the 38th HS object, so both sides have grown by the same count.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, unit.idx, -1, false, true, true, SIG_BAC_HI_TYPE, SIG_BAC_HI_SW_CONFIG, -1);
       }

        /// <summary>
        /// Creates the five broadcast objects on both sides, starting at position. On the BACnet
        /// side they are one BO, three MOs and one AO, all virtual and general. The MOs carry
        /// conversion IDs 0, 1 and 2 in the same order as the unit command MOs.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {
            int insertingConfigId;
            if (position == -1) insertingConfigId = mInternal._bacObjects.Count;
            else insertingConfigId = position;

            CreateHSBacNetObject(null, -1, SIG_BAC_HI_GLOBAL_ONOFF, insertingConfigId++, BacnetType.BO, true, -1, -1, true, true); // Onoff
            CreateHSBacNetObject(null, -1, SIG_BAC_HI_GLOBAL_MODE, insertingConfigId++, BacnetType.MO, true, -1, -1, true, true, 0); //Mode
            CreateHSBacNetObject(null, -1, SIG_BAC_HI_GLOBAL_FANSPEED, insertingConfigId++, BacnetType.MO, true, -1, -1, true, true, 2);//FanSpeed
            CreateHSBacNetObject(null, -1, SIG_BAC_HI_GLOBAL_VANEPOS, insertingConfigId++, BacnetType.MO, true, -1, -1, true, true, 1); //VanePos
            CreateHSBacNetObject(null, -1, SIG_BAC_HI_GLOBAL_SETPOINT, insertingConfigId++, BacnetType.AO, true, 62, -1, true, true); //Setpoint

            if (position == -1) insertingConfigId = mInternal._bacObjects.Count;
            else insertingConfigId = position;

            // All five broadcast HS objects use unit -1 and OU -1, which is how
            // DeleteBroadcastSignals and InitializeUnits recognise this block.
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 0, SIG_BAC_HI_GLOBAL_ONOFF, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 1, SIG_BAC_HI_GLOBAL_MODE, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 2, SIG_BAC_HI_GLOBAL_FANSPEED, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 3, SIG_BAC_HI_GLOBAL_VANEPOS, -1);
            mExternal.CreateHIObject(insertingConfigId, insertingConfigId++, -1, -1, true, true, false, 4, SIG_BAC_HI_GLOBAL_SETPOINT, -1);
        }

        /// <summary>
        /// Creates one BACnet object whose name, instance and allowed-values text are all derived
        /// from the same unit, outdoor index and signal index. Those three always agree with what
        /// the grid and the lookups compute later. The Active flag is looked up before creation.
        /// </summary>
        private void CreateHSBacNetObject(HsUnit unit, int ouIndex, int idxSignal, int cfgID, BacnetType type, bool enabled, int units, int stateIndex, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // An index of -1 marks "no unit", which is the form the address store and the name and
            // instance lookups expect.
            int unitIndexAux = unit != null ? unit.idx : -1;
            // The Active flag comes from the address store, so a signal the user disabled keeps
            // that choice when it is recreated.
            bool activeAux = AddressesStorer.GetActiveFromUnit(enabled, idxSignal, unitIndexAux, ouIndex, -1);
            // cfgID is passed in two argument positions of CreateBacNetObject.
            mInternal.CreateBacNetObject(GetBACNameFromIndex(unit, idxSignal, ouIndex), type, activeAux, units, stateIndex, -1, -1, cfgID, cfgID, isVirtual, true, GetBACInstanceFromHIUnit(unit, idxSignal, ouIndex), -1, isGeneral, GetAllowedValues(unit,ouIndex,idxSignal), conversionID, conversionInverted);

        }

        /// <summary>
        /// Returns the BACnet instance for a signal, either a value the user stored in CUSTOM mode
        /// or the calculated one. Broadcast signals get small instances starting at 0, indoor units
        /// blocks of 100 per unit, and outdoor units blocks of 25 starting at 20000.
        /// </summary>
        private int GetBACInstanceFromHIUnit(HsUnit unit, int signalIndex = 0, int ouIndex = -1)
        {
            int instanceStart;
            int unitIndex = unit == null ? -1 : unit.idx;
            // In CUSTOM mode, an address the user stored for this exact signal, unit and outdoor
            // unit wins over the calculated one. Without a stored entry, the calculated address is
            // used.
            if (mInternal.instanceMode == BACInstanceMode.CUSTOM && AddressesStorer.Contains(signalIndex, unitIndex, ouIndex, -1, true))
            {
                return Convert.ToInt32(AddressesStorer.GetAddress(signalIndex, unitIndex, ouIndex, -1, true));
            }

            #region Calculate address

            // The branch is chosen from what the caller passes: no unit and no OU is a broadcast
            // signal, a unit is an indoor signal, and an OU index alone is an outdoor signal.
            if (ouIndex == -1 && unit == null)
            {
                switch (signalIndex)
                {
                    // Broadcast objects are numbered per BACnet type: the BO on/off is 0, the
                    // three MOs are 0, 1 and 2, and the AO setpoint is 0.
                    case (SIG_BAC_HI_GLOBAL_ONOFF):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_GLOBAL_MODE):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_GLOBAL_FANSPEED):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_GLOBAL_VANEPOS):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_GLOBAL_SETPOINT):
                        instanceStart = 0;
                        break;
                    default:
                        instanceStart = 0;
                        break;

                }
                return instanceStart;
            }
            else if (ouIndex == -1 && unit != null)
            {
                // Indoor offsets run without gaps within each BACnet type: AI 0 to 11, BI 0 to 8,
                // BO 0 to 5, MI 0 to 5, MO 0 to 3 and AO 0. Adding a signal of one of these types
                // should take the next free offset of that type.
                switch (signalIndex)
                {
                    case (SIG_BAC_HI_ONOFF_S):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_ONOFF_C):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_MODE_S):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_MODE_C):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_SETPOINT_S):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_SETPOINT_C):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_FANSPEED_S):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_FANSPEED_C):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_VANEPOS_S):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_VANEPOS_C):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_REMOTETEMP):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_INLETTEMP):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_OUTLETTEMP):
                        instanceStart = 3;
                        break;
                    case (SIG_BAC_HI_GASPIPE):
                        instanceStart = 4;
                        break;
                    case (SIG_BAC_HI_LIQUIDPIPE):
                        instanceStart = 5;
                        break;
                    case (SIG_BAC_HI_ERRORCODE):
                        instanceStart = 6;
                        break;
                    case (SIG_BAC_HI_FILTERSIGN):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_FILTERRESET):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_COMMSTATUS):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_S):
                        instanceStart = 3;
                        break;
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_C):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_ALLOW_MODE_RC_S):
                        instanceStart = 4;
                        break;
                    case (SIG_BAC_HI_ALLOW_MODE_RC_C):
                        instanceStart = 3;
                        break;
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_S):
                        instanceStart = 5;
                        break;
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_C):
                        instanceStart = 4;
                        break;
                    case (SIG_BAC_HI_ALLOW_FAN_RC_S):
                        instanceStart = 6;
                        break;
                    case (SIG_BAC_HI_ALLOW_FAN_RC_C):
                        instanceStart = 5;
                        break;
                    case (SIG_BAC_HI_TYPE):
                        instanceStart = 3;
                        break;
                    case (SIG_BAC_HI_ADDRESS):
                        instanceStart = 7;
                        break;
                    case (SIG_BAC_HI_SYSADDRESS):
                        instanceStart = 8;
                        break;
                    case (SIG_BAC_HI_DEHUM):
                        instanceStart = 7;
                        break;
                    case (SIG_BAC_HI_DEHUM_CORRECT_S):
                        instanceStart = 4;
                        break;
                    case (SIG_BAC_HI_DEHUM_CORRECT_C):
                        instanceStart = 3;
                        break;
                    case (SIG_BAC_HI_COMP_STOPCAUSE):
                        instanceStart = 9;
                        break;
                    case (SIG_BAC_HI_VALVE_OPEN):
                        instanceStart = 10;
                        break;
                    case (SIG_BAC_HI_OPCONDITION):
                        instanceStart = 5;
                        break;
                    case (SIG_BAC_HI_SW_TEMP):
                        instanceStart = 11;
                        break;
                    case (SIG_BAC_HI_SW_CONFIG):
                        instanceStart = 8;
                        break;
                    default:
                        instanceStart = 0;
                        break;
                }

                // Indoor-unit instance numbers are (unit idx + 1) * 100 plus a per-signal offset.
                // For example, unit idx 2 with INLETTEMP (offset 2) gives 302. Offsets repeat
                // across BI, BO, AI, MI and MO because a BACnet instance only has to be unique
                // within its object type. So INLETTEMP (AI, 2) and COMMSTATUS (BI, 2) can share
                // 302. Any new offset must stay below 100 to avoid running into the next unit's
                // block.
                return (unit.idx + 1) * 100 + instanceStart;
            }
            else if (unit == null)
            {
                switch (signalIndex)
                {
                    case (SIG_BAC_HI_OU_AIRTEMP_S):
                        instanceStart = 0;
                        break;
                    case (SIG_BAC_HI_OU_TOPTEMP_S):
                        instanceStart = 1;
                        break;
                    case (SIG_BAC_HI_OU_REALFREQ_S):
                        instanceStart = 2;
                        break;
                    case (SIG_BAC_HI_OU_CURRENT_S):
                        instanceStart = 3;
                        break;
                    case (SIG_BAC_HI_OU_VALVEOPEN_S):
                        instanceStart = 4;
                        break;
                    case (SIG_BAC_HI_OU_DISCHPRESS_S):
                        instanceStart = 5;
                        break;
                    case (SIG_BAC_HI_OU_SUCTPRESS_S):
                        instanceStart = 6;
                        break;
                    case (SIG_BAC_HI_OU_COMERROR):
                        // COMERROR is a BI, so offset 0 does not clash with AIRTEMP, which is an
                        // AI at offset 0.
                        instanceStart = 0;
                        break;
                    default:
                        instanceStart = 0;
                        break;
                }

                // Outdoor-unit instance numbers are 20000 + ouIndex * 25 plus an offset. For
                // example, ouIndex 3 with SUCTPRESS (offset 6) gives 20081. Offsets must stay
                // below 25 or they overlap the next outdoor unit's block.
                return 20000 + ouIndex * 25 + instanceStart;
            }
            else
            {
                // A caller passing both a unit and an outdoor index gets the outdoor index itself
                // back.
                return ouIndex;
            }

            #endregion
        }

        /// <summary>
        /// Returns the automatic BACnet name for a signal. A non-null unit selects the indoor
        /// names, even when outdoorIndex is also set. Otherwise an outdoor index selects the
        /// outdoor names, and with neither the broadcast names are used. Example: outdoorUnit 0,
        /// indoorUnit 4 and INLETTEMP give "O01U05_Inlet Temp.".
        /// </summary>
        private string GetBACNameFromIndex(HsUnit unit, int signalSpecIndex, int outdoorIndex = -1)
        {
            if (unit != null)
            {
                // The name prefix is built from 1-based, two-digit outdoor and indoor numbers. For
                // example, outdoorUnit 0 and indoorUnit 4 give "O01U05_". CheckObjects compares
                // names, so this prefix is what keeps names of different units apart.
                string s = "O" + (unit.outdoorUnit + 1).ToString("00") + "U" + (unit.indoorUnit + 1).ToString("00") + "_";
                // Indoor COMMSTATUS and outdoor COMERROR both end in "Communication Status"; their
                // prefixes keep the full names apart.
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_ONOFF_S):
                        return s + "On/Off_S";
                    case (SIG_BAC_HI_ONOFF_C):
                        return s + "On/Off_C";
                    case (SIG_BAC_HI_MODE_S):
                        return s + "Mode_S";
                    case (SIG_BAC_HI_MODE_C):
                        return s + "Mode_C";
                    case (SIG_BAC_HI_SETPOINT_S):
                        return s + "Setpoint_S";
                    case (SIG_BAC_HI_SETPOINT_C):
                        return s + "Setpoint_C";
                    case (SIG_BAC_HI_FANSPEED_S):
                        return s + "FanSpeed_S";
                    case (SIG_BAC_HI_FANSPEED_C):
                        return s + "FanSpeed_C";
                    case (SIG_BAC_HI_VANEPOS_S):
                        return s + "Air louver Position_S";
                    case (SIG_BAC_HI_VANEPOS_C):
                        return s + "Air louver Position_C";
                    case (SIG_BAC_HI_REMOTETEMP):
                        return s + "Remote Sensor Temp.";
                    case (SIG_BAC_HI_INLETTEMP):
                        return s + "Inlet Temp.";
                    case (SIG_BAC_HI_OUTLETTEMP):
                        return s + "Outlet Temp.";
                    case (SIG_BAC_HI_GASPIPE):
                        return s + "GasPipe Temp.";
                    case (SIG_BAC_HI_LIQUIDPIPE):
                        return s + "LiquidPipe Temp.";
                    case (SIG_BAC_HI_ERRORCODE):
                        return s + "Unit Error code";
                    case (SIG_BAC_HI_FILTERSIGN):
                        return s + "FilterSign";
                    case (SIG_BAC_HI_FILTERRESET):
                        return s + "FilterReset";
                    case (SIG_BAC_HI_COMMSTATUS):
                        return s + "Communication Status";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_S):
                        return s + "Allow On/Off from RC_S";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_C):
                        return s + "Allow On/Off from RC_C";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_S):
                        return s + "Allow Mode from RC_S";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_C):
                        return s + "Allow Mode from RC_C";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_S):
                        return s + "Allow Setpoint from RC_S";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_C):
                        return s + "Allow Setpoint from RC_C";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_S):
                        return s + "Allow Fan from RC_S";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_C):
                        return s + "Allow Fan from RC_C";
                    case (SIG_BAC_HI_TYPE):
                        return s + "Unit type";
                    case (SIG_BAC_HI_ADDRESS):
                        return s + "Unit Address";
                    case (SIG_BAC_HI_SYSADDRESS):
                        return s + "System Address";
                    case (SIG_BAC_HI_DEHUM):
                        return s + "Dehumidification";
                    case (SIG_BAC_HI_DEHUM_CORRECT_S):
                        return s + "Dehum. Correction_S";
                    case (SIG_BAC_HI_DEHUM_CORRECT_C):
                        return s + "Dehum. Correction_C";
                    case (SIG_BAC_HI_COMP_STOPCAUSE):
                        return s + "Comp. Stop Cause";
                    case (SIG_BAC_HI_VALVE_OPEN):
                        return s + "IDU expansion valve";
                    case (SIG_BAC_HI_OPCONDITION):
                        return s + "Operat. Condition";
                    case (SIG_BAC_HI_SW_TEMP):
                        return s + "RC SW Temp.";
                    case (SIG_BAC_HI_SW_CONFIG):
                        return s + "RC SW Config";
                }
            }
            else if (outdoorIndex != -1)
            {
                // The outdoor prefix has no separator. For example, outdoorIndex 1 with AIRTEMP
                // gives "O02Outdoor Air Temp.".
                string s = "O" + (outdoorIndex + 1).ToString("00");
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_OU_AIRTEMP_S):
                        return s + "Outdoor Air Temp.";
                    case (SIG_BAC_HI_OU_TOPTEMP_S):
                        return s + "Comp.Top Temp.";
                    case (SIG_BAC_HI_OU_REALFREQ_S):
                        return s + "Total Real Comp. Freq.";
                    case (SIG_BAC_HI_OU_CURRENT_S):
                        return s + "Total Comp. Current";
                    case (SIG_BAC_HI_OU_VALVEOPEN_S):
                        return s + "Out Exp. Valve 1 Open";
                    case (SIG_BAC_HI_OU_DISCHPRESS_S):
                        return s + "Discharge Pressure";
                    case (SIG_BAC_HI_OU_SUCTPRESS_S):
                        return s + "Suction Pressure";
                    case (SIG_BAC_HI_OU_COMERROR):
                        return s + "Communication Status";
                }
            }
            else
            {
                // Broadcast names carry no prefix, and none of them starts with "O", so they
                // cannot match a unit or outdoor name.
                switch (signalSpecIndex)
                {
                    case (SIG_BAC_HI_GLOBAL_ONOFF):
                        return "On/Off (all units)";
                    case (SIG_BAC_HI_GLOBAL_MODE):
                        return "Mode (all units)";
                    case (SIG_BAC_HI_GLOBAL_FANSPEED):
                        return "FanSpeed (all units)";
                    case (SIG_BAC_HI_GLOBAL_VANEPOS):
                        return "Air louver Position (all units)";
                    case (SIG_BAC_HI_GLOBAL_SETPOINT):
                        return "Temperature Setpoint (all units)";
                }

            }
            // A signal index with no matching case gets an empty name.
            return "";

        }

        private int GetSignalsToAdd(HsUnit unit)
        {
            // This must equal the number of CreateHSBacNetObject calls in CreateSignalsWithParams
            // (38). IncrementIdxConfig uses it to open exactly that many configIDs.
            return 38;
        }

        /// <summary>
        /// Unit signals go right after the highest configID among objects whose unitID is lower
        /// than this unit's. Broadcast and outdoor objects have unitID -1, so they always count as
        /// lower. For example, if the last lower object has configID 12, the new block starts at
        /// 13. An empty list gives 0.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            List<HsObject> toModifyObjects = mExternal._hiObjects.Where(x => (x.unitID < selectedUnit)).ToList();
            if (toModifyObjects.Count == 0) return 0;
            return toModifyObjects.OrderByDescending(x => x.configID).First().configID + 1;
        }
        #endregion
        #endregion
        #region Grid methods

        /// <summary>
        /// Collects the visible columns of both sides into one list. External positions are shifted
        /// by the internal column count, so they match the combined row layout.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> listVisibleCols = new List<int>();
            int offset = 0;
            mInternal.GetVisibleColumns(listVisibleCols, offset);
            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(listVisibleCols, offset);
            return listVisibleCols;
        }

        /// <summary>
        /// Adds the conversion column headers only when conversions are enabled, which in this
        /// class they are not, so the list stays empty.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> dataGridViewColumns = new List<DataGridViewColumn>();
            if (ConversionsEnabled()) { dataGridViewColumns.AddRange(JalvirixConversion.GetColumnHeaders()); }
            return dataGridViewColumns;
        }

        /// <summary>
        /// Asks the side that owns a column whether several cells may be changed at once.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {

            bool columnAllowMultiChange = true;

            // Internal columns come first and external columns follow. Columns beyond both always
            // allow multi-change.
            if (columnIndex < mInternal.columnsCount)
            {
                columnAllowMultiChange = mInternal.CheckColumnMultiselect(columnIndex);

            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                // The external side receives the absolute column index here, while ValidateCell
                // subtracts the internal column count first.
                columnAllowMultiChange = mExternal.CheckColumnMultiselect(columnIndex);
            }


            return columnAllowMultiChange;
        }


        /// <summary>
        /// objectID is used as a position in the HS list, and the result is the HS side's device
        /// check for that object.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._hiObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the BACnet side checks values here; the result is its answer.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        public override bool IsFixedRows()
        {
            // Rows are fixed, so signals come only from units, not from adding rows.
            return true;
        }

        /// <summary>
        /// Import is not offered for this project type.
        /// </summary>
        public override bool ImportAvailable()
        {
            return false;
        }

        /// <summary>
        /// Conversion columns and extra row parameters are off for this project.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// Passes the new IP to the BACnet side's BBMD setting and always returns true.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// Tooltip for the BACnet cell of a row: the allowed-values text, derived as when the
        /// object was created.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            HsObject HiObj = mExternal._hiObjects[objIndex];
            // A missing unit makes Find return null, which GetAllowedValues treats as a broadcast
            // or outdoor signal.
            HsUnit unit = mExternal._unitList.Find(x => x.idx == mExternal._hiObjects[objIndex].unitID);
            return GetAllowedValues(unit, HiObj.OUid, HiObj.signalSpecIndex);
        }
        /// <summary>
        /// The HS tooltip is keyed by signalIndex, not signalSpecIndex, with the outdoor index and
        /// unit passed in that order.
        /// </summary>
        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            HsObject hiObj = mExternal._hiObjects[objIndex];
            return JalvirixHs.GetSignalAllowedValues(hiObj.signalIndex, hiObj.OUid, hiObj.unitID);
        }

        /// <summary>
        /// Returns the allowed-values text for a signal. The outdoor check runs before the unit
        /// check, so a call with both a unit and an outdoor index gets the outdoor text.
        /// </summary>
        private string GetAllowedValues(HsUnit unit, int ouIndex, int signalSpecIndex)
        {

            // The allowed-values text follows the same unit, outdoor and broadcast split as names
            // and instances; an unknown index gives an empty string.
            if (unit == null && ouIndex == -1)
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
                        // The broadcast texts repeat the texts of the matching indoor signals,
                        // because a broadcast command writes the same range to all units.
                        return "Cool:19..30 ºC; Heat:17..30 ºC";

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
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_ONOFF_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_MODE_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_SETPOINT_RC_C):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_S):
                        return "0-Allowed, 1-Not allowed";
                    case (SIG_BAC_HI_ALLOW_FAN_RC_C):
                        return "0-Allowed, 1-Not allowed";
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
                }
            }

            return "";

        }

        /// <summary>
        /// Application.ProductVersion must parse as a Version, or the Version constructor throws.
        /// </summary>
        public override bool NeedRecreateSignals(Version projVersion)
        {
            // Signals are rebuilt for projects with no recorded version or one older than the
            // running application.
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the whole signal catalog for an older project while keeping the user's
        /// settings. It resets conversions and state texts, saves copies of both lists, and
        /// rebuilds units, outdoor blocks and broadcast signals. It then copies the saved settings
        /// onto the new objects that match.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {

            // Conversions and state texts are rebuilt first, because the recreated objects refer
            // to them by index.
            InitializeConversions();
            // State texts must be rebuilt before the objects, because each new object refers to a
            // set by stateIndex.
            InitializeStateTexts();

            // Copies of the user's lists are taken before the signals are rebuilt, so the settings
            // can be copied back afterwards.
            List<BACNetSrvObject> userBACObjects = mInternal._bacObjects.ToList();
            List<HsObject> userHIObjects = mExternal._hiObjects.ToList();

            // Unit and outdoor signals are rebuilt, then the broadcast block is rebuilt in front
            // of them.
            InitializeUnits(mExternal._unitList, new EventArgs());

            // InitializeUnits keeps the broadcast block that already exists. This call replaces it
            // with a freshly built one.
            InitializeBroadcastSignals();

            // The copies were taken before the rebuild, so they still hold the old names, limits
            // and alarm settings.
            RestoreUserConfig(userBACObjects, userHIObjects);
        }

        /// <summary>
        /// Copies per-object user settings from the old lists onto the rebuilt objects whose unit,
        /// outdoor unit and signal indexes match. Old objects with no match are dropped. Instance,
        /// type, units and state-text set are not restored and keep their rebuilt values.
        /// </summary>
        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<HsObject> _userHIObjects)
        {
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                // Matching is done by unit, outdoor unit, spec index and signal index rather than
                // by position, because rebuilding can change positions. _userHIObjects is read
                // with the same i as _userBACObjects.
                int matchingRow = mExternal._hiObjects.FindIndex(x => x.unitID == _userHIObjects[i].unitID && x.OUid == _userHIObjects[i].OUid && x.signalSpecIndex == _userHIObjects[i].signalSpecIndex && x.signalIndex == _userHIObjects[i].signalIndex);
                if (matchingRow != -1)
                {
                    // Only BACnet settings are restored; the rebuilt HS objects keep their new
                    // values.
                    BACNetSrvObject aux = new BACNetSrvObject(mInternal._bacObjects[matchingRow]);
                    aux.Active = _userBACObjects[i].Active;
                    aux.Name = _userBACObjects[i].Name;
                    aux.NotificationIndex = _userBACObjects[i].NotificationIndex;
                    aux.RelinquishDefault = _userBACObjects[i].RelinquishDefault;
                    aux.Cov = _userBACObjects[i].Cov;
                    aux.IsEvent = _userBACObjects[i].IsEvent;
                    aux.NotificationTimeDelay = _userBACObjects[i].NotificationTimeDelay;
                    aux.EventEnabled = _userBACObjects[i].EventEnabled;
                    aux.HighLimit = _userBACObjects[i].HighLimit;
                    aux.LowLimit = _userBACObjects[i].LowLimit;
                    aux.DeadBand = _userBACObjects[i].DeadBand;
                    aux.HighLimitEnabled = _userBACObjects[i].HighLimitEnabled;
                    aux.LowLimitEnabled = _userBACObjects[i].LowLimitEnabled;
                    aux.AlarmValueActive = _userBACObjects[i].AlarmValueActive;
                    aux.AlarmValuesId = _userBACObjects[i].AlarmValuesId;
                    aux.FaultValuesId = _userBACObjects[i].FaultValuesId;
                    // The alarm and fault value lists are copied into new lists, so the rebuilt
                    // object does not share them with the old copy.
                    aux.AlarmValues = _userBACObjects[i].AlarmValues.ToList();
                    aux.FaultValues = _userBACObjects[i].FaultValues.ToList();
                    aux.FeedbackValue = _userBACObjects[i].FeedbackValue;
                    mInternal._bacObjects[matchingRow] = aux;
                }
            }
        }

        /// <summary>
        /// Rebuilds the three LUT remap operations and the three remappings that the mode, vane and
        /// fan MO objects refer to by conversion ID. Filters are cleared and not recreated.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear(); mFilters.Clear();
            // Each operation is a LUT remap whose parameter selects the remapping with the same
            // index (0, 1 or 2).
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1, 0, 0, 0));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2, 0, 0, 0));

            //Mappings
            mRemappings.Clear();
            // Each remapping lists input values and their output at the same position. For
            // example, in remapping 1, input 0 becomes 7 and input 1 becomes 0.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0, 0, new float[5] { 0, 1, 2, 3, 4 }, new float[5] { 0, 3, 2, 1, 4 }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 8, 0, 0, new float[8] { 0, 1, 2, 3, 4, 5, 6, 7 }, new float[8] { 7, 0, 1, 2, 3, 4, 5, 6 }));
            // Remapping 2 moves each input to the previous output position and wraps: input 0
            // becomes 4 and input 1 becomes 0.
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 5, 0, 0, new float[5] { 0, 1, 2, 3, 4 }, new float[5] { 4, 0, 1, 2, 3 }));
        }

        /// <summary>
        /// Rebuilds the multistate and binary state-text sets that objects refer to by stateIndex.
        /// Sets 0 to 5 are multistate and 0 to 7 binary.
        /// </summary>
        private void InitializeStateTexts()
        {
            mInternal._multiStateValues.Clear(); mInternal._binaryStateValues.Clear();
            // State-text sets are numbered from 0, matching the stateIndex values used when
            // signals are created, and the count must equal the number of texts.
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(0, 5, new string[] { "Heat", "Dry", "Fan", "Cool", "Auto" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(1, 5, new string[] { "Low", "Mid", "High", "High+", "Auto" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(2, 8, new string[] { "Pos1", "Pos2", "Pos3", "Pos4", "Pos5", "Pos6", "Pos7", "Auto" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(3, 6, new string[] { "Not Defined", "SS", "FC", "VRF", "IU", "ES" }));
            // Set 4 is used by DEHUM_CORRECT_S and DEHUM_CORRECT_C; the same number in the binary
            // sets is used by DEHUM.
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(4, 3, new string[] { "0", "-1", "-2" }));
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText(5, 4, new string[] { "Off", "Thermo Off","Thermo On", "Alarm" }));


            // The binary sets are numbered 0 to 7. The allow-from-RC signals use 3, and SW_CONFIG
            // uses 7.
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(0, "Off", "On"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(1, "Normal", "Alarm"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(2, "Not Exist", "Exist"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(3, "Allow", "Not Allow"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(4, "Disabled", "Enabled"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(5, "Stop", "Running"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(6, "Master", "Slave"));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(7, "Without RCS", "With RCS"));

        }

        /// <summary>
        /// Decides whether the grid draws a separator above row cfgID by comparing its unit and
        /// outdoor unit with row lastIndex. Any index error is logged and gives no border.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // A cfgID equal to the list count has no next row, so no border is drawn.
                if (cfgID == mExternal._hiObjects.Count) return false;
                // A border is drawn where the unit or outdoor unit changes between rows, which
                // separates each block in the grid.
                if (mExternal._hiObjects[cfgID].unitID != mExternal._hiObjects[lastIndex].unitID || mExternal._hiObjects[cfgID].OUid != mExternal._hiObjects[lastIndex].OUid) return true;
                return false;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        #endregion

        #region Check values methods

        /// <summary>
        /// Row checks go to the side that owns the row part, with the same arguments.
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
        /// Validates one cell value on the side owning the column. Columns past both sides, such as
        /// conversion columns, always pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, Object formattedValue, out String errorMessage)
        {
            errorMessage = "";
            RowValidation resultRow;
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out resultRow);
            }
            else if (colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                // External validation gets a column index relative to the external part.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out resultRow);
            }


            return true;

        }

        #endregion

        /// <summary>
        /// Adds the BACnet side's worksheet to the workbook; the HS side adds none here.
        /// </summary>
        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            mInternal.GetExcelSheet(_workBookClosed);

        }

        /// <summary>
        /// objCfgId is used as a position in the HS list. When HideDisabledRows is off, every row
        /// is shown.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if(HideDisabledRows){
                // With HideDisabledRows set, rows of disabled devices are hidden.
                row.Visible=mExternal.IsEnabledDevice(mExternal._hiObjects[objCfgId]);
            }
            else
            {
                row.Visible=true;
            }
            
        }
    }
}
