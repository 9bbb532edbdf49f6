/*
 * Keeps an InternalMbs signal list and an ExternalMbus signal list in step as one project:
 * position i in mInternal.MbsObjects and position i in mExternal._mbusObjects make up the same
 * grid row, so row creation, insertion, deletion, moves and imports edit both lists together, and
 * much of the code indexes one list by the other's position or ConfigID. Device events from the
 * external form add, clone, remove or rebuild M-Bus devices together with three virtual signals
 * per device, then raise UpdateNeedSave and UpdateSignalsGridView to the host. Before XBL output,
 * PreXBLActions builds the enabled-object lists, cross-links their IDs, builds the conversion
 * table and assigns the virtual signal slots, in that order. License tiers set object and device
 * limits, and CheckProject enforces them through CheckLicense.
 */
using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using System.Xml;


using System.Management;
using QuameTix.Common;

using System.ServiceModel;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.MBUS;
using QuameTix.Protocols.MBUS.External;

using Ookii.Dialogs;
using Microsoft.VisualBasic.PowerPacks;
using System.Xml.Schema;
using QuameTix.Protocols;
using SelroTor;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type that pairs the InternalMbs side with the ExternalMbus side. It forwards XML,
    /// XBL, grid and form work to the matching half, and it owns the logic that must touch both
    /// halves at once.
    /// </summary>
    public class JalvirixProjectMbsMbus : JalvirixProject
    {
        /// <summary>
        /// Internal half of the project. Its MbsObjects list must stay index-aligned with
        /// mExternal._mbusObjects.
        /// </summary>
        private InternalMbs mInternal = null;
        /// <summary>
        /// External half of the project. It holds the M-Bus objects, the devices and the enabled
        /// lists that PreXBLActions and CheckLicense rebuild.
        /// </summary>
        private ExternalMbus mExternal = null;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";

        /// <summary>
        /// Compared with JalvirixLicenseType.AUTOMATIC in UpdateProjectLicense. A license string
        /// changes the limits only when this field holds that value.
        /// </summary>
        private int licenseType;

        /// <summary>
        /// Raised, always with an empty string as sender, whenever the signal list changes shape,
        /// for example after device or template edits. Invoke is called on it directly, so the host
        /// must subscribe before any such change happens.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// Raised from UpdateThisSignal with a CellModificationModel as sender, so that a single
        /// grid row can be refreshed.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        /// <summary>
        /// Raised whenever a project setting or signal changes in a way that must be saved.
        /// </summary>
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Carries the auto-enumerate notifications of both protocol halves on to the host.
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler;

        /// <summary>
        /// Raised by the external form's StopUpdate event through the StopUpdate handler.
        /// </summary>
        public override event EventHandler StopUpdateSignalsGridView;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeExternalComms and passed again to the external
        /// form by LoadExternalConfigOptions. If that load runs first, the form receives null.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// Compatibility ID of this project type. CheckBWCompatibility applies its version floor to
        /// the same ID.
        /// </summary>
        public override CompId CompatibilityID => CompId.IBOX_MBS_MBUS;

        /// <summary>
        /// Builds both protocol halves with the same initializeForm flag and routes their events
        /// into this class's forwarders. Both halves send AutoEnumRegistersHandler to one handler.
        /// Only mInternal feeds UpdateSignalsGridViewInternal. The two OEM codes appended at the
        /// end are added to the base class's OemCodes list.
        /// </summary>
        public JalvirixProjectMbsMbus(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalMbs(false, initializeForm);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);


            mExternal = new ExternalMbus(this, initializeForm);
            mExternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);
            mExternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);

            OemCodes.Add((int)OEM_CODES.GENERIC);
            OemCodes.Add((int)OEM_CODES.JALVIRIX);
        }

        /// <summary>
        /// Passes the internal protocol XML node straight to InternalMbs, which parses it.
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
        /// Returns the internal protocol's XML element, built from the given node by InternalMbs.
        /// The ref node itself is passed on unchanged.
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
        /// Delegates XBL node creation to the internal half. It relies on PreXBLActions having
        /// filled the enabled lists first.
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
        /// Prepares the enabled lists that XBL creation reads. A signal takes part only if its
        /// internal object is enabled and its M-Bus device is enabled. Non-virtual signals go to
        /// _enabledMbusObjects, and virtual signals go to _enabledMbusErrorObjects. The internal
        /// list is then sorted, the M-Bus objects are linked back to their sorted positions, the
        /// conversion table is built, and virtual signals are mapped to their device or global
        /// slots. Any exception is logged, and the method then returns false with a resource
        /// message.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {

            messageError = "";
            try
            {
                // Create Enabled Objects list
                // Need to call this function before any Xbl file creation, otherwise, there is no info of the objects.
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                mExternal._enabledMbusObjects = new List<MbusObject>();
                mExternal._enabledDevices = new List<MbusDevice>();
                mExternal._enabledMbusErrorObjects = new List<MbusObject>();
                // Walks both full lists with one index i. This depends on MbsObjects and
                // _mbusObjects holding the same signal at the same position.
                for (int i = 0; i < mInternal.MbsObjects.Count; i++)
                {
                    if (mInternal.MbsObjects[i].isEnabled && mExternal.IsEnabledDevice(mExternal._mbusObjects[i]))
                    {
                        // Each added object is a new instance built from the stored one, so that
                        // changing externalID or ExternalID here leaves the editable project lists
                        // untouched.
                        MbsObject mbsObject = new MbsObject(mInternal.MbsObjects[i]);
                        //check if object is virtual
                        if (!mInternal.MbsObjects[i].isVirtual)
                        {
                            MbusObject mbusObject = new MbusObject(mExternal._mbusObjects[i]);
                            // The current count gives a dense running ID. For example, the third
                            // non-virtual signal that gets enabled receives ID 2 on both sides,
                            // pointing into _enabledMbusObjects.
                            mbusObject.ExternalID = (short)mExternal._enabledMbusObjects.Count;
                            mbsObject.externalID = (short)mExternal._enabledMbusObjects.Count;
                            mExternal._enabledMbusObjects.Add(mbusObject);
                            mInternal.EnabledMbsObjects.Add(mbsObject);
                        }
                        else
                        {
                            MbusObject mbusObject = new MbusObject(mExternal._mbusObjects[i]);
                            // Virtual signals are numbered separately, by their position in the
                            // error list. The later switch depends on externalID meaning an index
                            // into _enabledMbusErrorObjects for these objects.
                            mbusObject.ExternalID = (short)mExternal._enabledMbusErrorObjects.Count;
                            mbsObject.externalID = mExternal._enabledMbusErrorObjects.Count;
                            mExternal._enabledMbusErrorObjects.Add(mbusObject);
                            mInternal.EnabledMbsObjects.Add(mbsObject);
                        }
                    }
                }
                // LINQ OrderBy is a stable sort, so sorting by bit and then by address leaves the
                // list ordered by address, with bit breaking ties. Address 5 bit 2 therefore comes
                // before address 5 bit 7, and both come after address 4.
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();
                // After sorting, each non-virtual internal object still holds its index into
                // _enabledMbusObjects. This loop writes the object's new sorted position i back
                // into that M-Bus entry's ExternalID. For example, if the M-Bus entry at index 0
                // now belongs to sorted position 3, its ExternalID becomes 3.
                // CreateConversionsTable and UpdateMBSIndexes read ExternalID as an internal
                // index, so this loop must run before them.
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    int t_extID = mInternal.EnabledMbsObjects[i].externalID;
                    if (t_extID != -1 && !mInternal.EnabledMbsObjects[i].isVirtual)
                    {
                        MbusObject myMbusObj = new MbusObject(mExternal._enabledMbusObjects[t_extID]);
                        myMbusObj.ExternalID = (short)i;
                        mExternal._enabledMbusObjects[t_extID] = myMbusObj;
                    }
                }
                // The enabled device list has to exist before the virtual-signal loop below,
                // because that loop looks devices up in it by Index.
                mExternal.CreateEnabledDevicesList();
                CreateConversionsTable();
                //reassign error signals
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    // Handles only virtual signals that still carry an error-list index.
                    // tempDevErrIndex is -1 when the signal's device is not in the enabled device
                    // list.
                    if (mInternal.EnabledMbsObjects[i].isVirtual && mInternal.EnabledMbsObjects[i].externalID != -1)
                    {
                        MbsObject tempObj = new MbsObject(mInternal.EnabledMbsObjects[i]);
                        MbusObject tempErrObj = new MbusObject(mExternal._enabledMbusErrorObjects[tempObj.externalID]);
                        int DevIndex = tempErrObj.DeviceIndex;
                        int tempDevErrIndex = mExternal._enabledDevices.FindIndex(x => x.Index == DevIndex);
                        switch (tempErrObj.Code)
                        {
                            // A communication error signal without an enabled device fills the
                            // global idxCommErr slot. With a device, it fills that device's
                            // IdxCommError. In both cases the value stored is the signal's sorted
                            // position i. externalID keeps its error-list index.
                            case MbusCode.COMM_ERR:
                                if (tempDevErrIndex == -1)
                                {
                                    mExternal.idxCommErr = i;
                                }
                                else
                                {//assign extra Communications Errror 
                                    MbusDevice tempDevice = new MbusDevice(mExternal._enabledDevices[tempDevErrIndex]);
                                    tempDevice.IdxCommError = i;
                                    mExternal._enabledDevices[tempDevErrIndex] = tempDevice;
                                }
                                break;
                            // The force bus read and continuous polling signals each record their
                            // sorted position in a global slot. Their externalID is replaced with
                            // the value that JalvirixMbus.GetExternalIdx computes from the code
                            // and the device index.
                            case MbusCode.FORCE_BUS_READ:
                                mExternal.idxForceBusReading = i;
                                tempObj.externalID = JalvirixMbus.GetExternalIdx(tempErrObj.Code, tempErrObj.DeviceIndex);
                                break;
                            case MbusCode.CONT_POLLING:
                                mExternal.idxContPolling = i;
                                tempObj.externalID = JalvirixMbus.GetExternalIdx(tempErrObj.Code, tempErrObj.DeviceIndex);
                                break;
                            // A bus activity signal records its position, and its externalID
                            // becomes -1. UpdateMBSIndexes only touches objects referenced from
                            // _enabledMbusObjects, so this -1 is left as it is.
                            case MbusCode.BUS_ACTIVITY:
                                mExternal.idxBusActivity = i;
                                tempObj.externalID = -1;
                                break;
                            // The device slot is filled only when the device is enabled, but
                            // externalID is recomputed in either case. For DEV_STATUS below, both
                            // the slot and the externalID change happen only when the device is
                            // found.
                            case MbusCode.DEV_FORCE_READ:
                                if (tempDevErrIndex != -1)
                                {
                                    MbusDevice tempDevice = new MbusDevice(mExternal._enabledDevices[tempDevErrIndex]);
                                    tempDevice.IdxForceDevReading = i;
                                    mExternal._enabledDevices[tempDevErrIndex] = tempDevice;
                                }
                                tempObj.externalID = JalvirixMbus.GetExternalIdx(tempErrObj.Code, tempErrObj.DeviceIndex);
                                break;
                            case MbusCode.DEV_STATUS:
                                if (tempDevErrIndex != -1)
                                {
                                    MbusDevice tempDevice = new MbusDevice(mExternal._enabledDevices[tempDevErrIndex]);
                                    tempDevice.IdxStatus = i;
                                    mExternal._enabledDevices[tempDevErrIndex] = tempDevice;
                                    tempObj.externalID = JalvirixMbus.GetExternalIdx(tempErrObj.Code, tempErrObj.DeviceIndex);
                                }
                                break;
                        }
                        // Writes the modified instance back at the same sorted position, so the
                        // edits made in the switch take effect in EnabledMbsObjects.
                        mInternal.EnabledMbsObjects[i] = tempObj;
                    }
                }

                // Sorting the M-Bus arrays comes after all back-links and slots have been set, and
                // UpdateMBSIndexes then runs on the sorted result.
                mExternal.SortMBUSArray();
                //update Internal Objects with MBUS Indexes
                UpdateMBSIndexes();
            }
            catch (Exception error)
            {
                JalvirixLog.WriteError(error);
                messageError = Resources.error_preXBLActions;
                return false;
            }
            return true;

        }

        /// <summary>
        /// For each enabled M-Bus object with an ExternalID other than -1, the internal object at
        /// that sorted position gets externalID 65535. Virtual signals never appear in
        /// _enabledMbusObjects, so their externalID values from PreXBLActions are kept.
        /// </summary>
        private void UpdateMBSIndexes()
        {
            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int MBSIdx = mExternal._enabledMbusObjects[i].ExternalID;
                if (MBSIdx != -1)
                {
                    // MBSIdx must be a valid index into EnabledMbsObjects. The back-link loop in
                    // PreXBLActions ensures this by writing sorted positions into ExternalID.
                    MbsObject updateMBS = new MbsObject(mInternal.EnabledMbsObjects[MBSIdx]);
                    updateMBS.externalID = 65535;
                    mInternal.EnabledMbsObjects[MBSIdx] = updateMBS;
                }
            }
        }

        /// <summary>
        /// Rebuilds activeConversions and activeMappings from scratch. Each enabled object gets the
        /// ID returned by JalvirixConversion.CreateConversionList, or 0xFF when it has no filters
        /// or operations. Internal objects are handled first, then M-Bus objects, and both write
        /// into the same activeConversions list.
        /// </summary>
        private void CreateConversionsTable()
        {

            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
            {
                int ConvID = 0xFF;
                // An internal object with no filter IDs and no operation IDs keeps 0xFF and adds
                // nothing to activeConversions.
                if (mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                {
                    ConvID = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[i].filterIDs, mInternal.EnabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                // The stored ID is cast to short, so 0xFF becomes 255.
                MbsObject tempInt = new MbsObject(mInternal.EnabledMbsObjects[i]);
                tempInt.conversionID = (short)ConvID;
                mInternal.EnabledMbsObjects[i] = tempInt;
            }

            for (int i = 0; i < mExternal._enabledMbusObjects.Count; i++)
            {
                int ConvID = 0xFF;
                // ExternalID here is the sorted internal position set in PreXBLActions. The third
                // condition below uses it to read the linked internal object's filters.
                int intIndex = mExternal._enabledMbusObjects[i].ExternalID;
                // An M-Bus object also gets a conversion list when only its linked internal object
                // has filters. The list is still built from the M-Bus object's own FilterIDs and
                // OperationIDs.
                if (mExternal._enabledMbusObjects[i].FilterIDs.Count > 0 || mExternal._enabledMbusObjects[i].OperationIDs.Count > 0 ||
                    mInternal.EnabledMbsObjects[intIndex].filterIDs.Count > 0)
                {
                    ConvID = JalvirixConversion.CreateConversionList(mExternal._enabledMbusObjects[i].FilterIDs, mExternal._enabledMbusObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }

                MbusObject temp = new MbusObject(mExternal._enabledMbusObjects[i]);
                temp.ConversionID = (short)ConvID;
                mExternal._enabledMbusObjects[i] = temp;
            }
        }

        /// <summary>
        /// Nothing to do after XBL creation. It always succeeds with an empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Converts the license string to a number and maps it to limits through a fixed table, but
        /// only when licenseType is AUTOMATIC. The tiers are 10, 20, 50, 60 and 120 devices, and
        /// each allows 25 objects per device, so tier 50 gives 50 devices and 1250 objects. Any
        /// other number sets all limits to -1, which CheckLicense reads as no limit.
        /// Convert.ToInt32 throws on text that is not numeric and returns 0 for null, and 0 falls
        /// into the default case.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int licenseInt = Convert.ToInt32(appLicense);
            if (licenseType == (int)JalvirixLicenseType.AUTOMATIC)
            {
                switch (licenseInt)
                {
                    case 10:
                        mExternal.maxDevices = 10;
                        mInternal.MaxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 20:
                        mExternal.maxDevices = 20;
                        mInternal.MaxObjects = 500;
                        mExternal.maxObjects = 500;
                        break;
                    case 50:
                        mExternal.maxDevices = 50;
                        mInternal.MaxObjects = 1250;
                        mExternal.maxObjects = 1250;
                        break;
                    case 60:
                        mExternal.maxDevices = 60;
                        mInternal.MaxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    case 120:
                        mExternal.maxDevices = 120;
                        mInternal.MaxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        // A limit of -1 makes CheckLicense skip the matching count check.
                        mExternal.maxDevices = -1;
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }

            }
        }

        /// <summary>
        /// Applies the same tier table from a manual selection, using selectedIndex as the tier
        /// number rather than as a list position. Any other value clears the limits to -1 and, when
        /// a device license string is given, falls back to UpdateProjectLicense. That fallback
        /// changes nothing unless licenseType is AUTOMATIC.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 10:
                    mExternal.maxDevices = 10;
                    mInternal.MaxObjects = 250;
                    mExternal.maxObjects = 250;
                    break;
                case 20:
                    mExternal.maxDevices = 20;
                    mInternal.MaxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 50:
                    mExternal.maxDevices = 50;
                    mInternal.MaxObjects = 1250;
                    mExternal.maxObjects = 1250;
                    break;
                case 60:
                    mExternal.maxDevices = 60;
                    mInternal.MaxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;
                case 120:
                    mExternal.maxDevices = 120;
                    mInternal.MaxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mExternal.maxDevices = -1;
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
        /// Counts the enabled internal objects, whatever the state of their M-Bus device. This
        /// differs from PreXBLActions, which also requires the device to be enabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int activeSignals = 0;
            foreach (MbsObject obj in mInternal.MbsObjects)
            {
                if (obj.isEnabled)
                    activeSignals++;
            }
            return activeSignals;
        }

        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }

        /// <summary>
        /// Text for the same tiers as UpdateProjectLicense, for example "Max Obj=500 / Max MBUS
        /// Meters=20" for 20. Any other number gives "-". Text that is not numeric throws from
        /// Convert.ToInt32.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 10:
                    return "Max Obj=250 / Max MBUS Meters=10";
                case 20:
                    return "Max Obj=500 / Max MBUS Meters=20";
                case 50:
                    return "Max Obj=1250 / Max MBUS Meters=50";
                case 60:
                    return "Max Obj=1500 / Max MBUS Meters=60";
                case 120:
                    return "Max Obj=3000 / Max MBUS Meters=120";
            }
            return "-";
        }

        /// <summary>
        /// Forwards the internal half's grid refresh to the host with an empty string as sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel. Anything else throws
            // InvalidCastException here.
            CellModificationModel mod = (CellModificationModel)sender;
            UpdateThisSignalGridView.Invoke(mod, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Locks cells of fixed objects so they cannot be edited. rowIndex, when not -1, chooses
        /// the object instead of the row's own Index, which lets rows that are not yet in a grid be
        /// checked. External columns are addressed with the internal column count as offset. The
        /// cell just past the external columns is the first extra cell added by
        /// PopulateExtraParameters.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int colIndexChanged, int rowIndex = -1)
        {
            int changedRowIndex;
            if (rowIndex != -1)
            {
                changedRowIndex = rowIndex;
            }
            else
            {
                changedRowIndex = dataGridViewRow.Index;
            }
            if (mInternal.MbsObjects[changedRowIndex].isFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CODE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_REGISTER].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }

            //Set read only PriorityCellMBS
            dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;
            // The read/write column is set read-only for every row, fixed or not, before the row
            // is returned.
            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per internal object. Each row holds the internal cells, the external
        /// cells, then the conversion text cell and its button cell. Fore color comes from the
        /// device's enabled state, and back color from the object kind. On any exception the method
        /// returns false with rows set to null and an error message that includes the exception
        /// text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> listRow = new List<DataGridViewRow>();
            try
            {
                for (int indexObj = 0; indexObj < mInternal.ObjectsCount; indexObj++)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    mInternal.PopulateRow(ref row, indexObj, false);

                    mExternal.PopulateRow(ref row, indexObj);
                    PopulateExtraParameters(ref row, indexObj);

                    Color rowColor;
                    // The lookup into _mbusObjects uses the internal index, relying on both lists
                    // being aligned.
                    if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[indexObj]))
                    {
                        rowColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        rowColor = JalvirixColors.FORE_CELL_ENABLED;
                    }
                    // Back color priority is general, then virtual, then default. Default applies
                    // only when the second cell's value converts to true. Any other row keeps the
                    // cell's unset back color. Fore color is applied to every cell.
                    foreach (DataGridViewCell dgvc in row.Cells)
                    {
                        if (mInternal.MbsObjects[indexObj].isGeneral)
                        {
                            dgvc.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal.MbsObjects[indexObj].isVirtual)
                        {
                            dgvc.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value))
                        {
                            dgvc.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        dgvc.Style.ForeColor = rowColor;
                    }
                    listRow.Add(row);
                    ApplyRowVisualization(row, indexObj);
                    // listRow.Count - 1 equals indexObj at this point, so the fixed-object check
                    // looks at the same object that filled the row.
                    row = CheckThisRowSpecific(row, -1, listRow.Count - 1);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }
            rows = listRow;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Appends two cells to the row: a text cell with the conversion summary, and a button cell
        /// showing "Enabled" or "-". Clicking the button opens the conversion dialog for the
        /// clicked row's signal.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell text_cell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell error_cell = new DataGridViewTextBoxCell();
            error_cell.Value = "";
            text_cell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The handler does not use the captured i. It finds the row from the grid's
                    // first selected cell, whose row's first cell holds the one-based config ID.
                    // For example, 7 becomes index 6. The summary cell to update is the cell one
                    // column to the left of the button.
                    Control ctrl = (Control)o;
                    // The control's grandparent is cast to DataGridView, so this depends on the
                    // button being hosted two levels below the grid.
                    DataGridViewCell ClickedCell = ((DataGridView)ctrl.Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(ClickedCell.OwningRow.Cells[0].Value) - 1;
                    DataGridViewCell usedCell = ((DataGridView)ctrl.Parent.Parent).Rows[i].Cells[ClickedCell.ColumnIndex - 1];
                    ConversionObject IntObjects = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[i]);
                    ConversionObject ExtObjects = JalvirixConversion.GetConversionObject(mExternal._mbusObjects[i]);
                    using (frmSelectConversion frm = new frmSelectConversion(mFilters, mOperations, IntObjects, ExtObjects, Internal_Protocol.MBS, External_Protocol.MBUS))
                    {
                        frm.ShowDialog();
                        // Changes are applied only when the dialog reports saveResults. Closing
                        // without saving leaves both objects and the cells unchanged.
                        if (frm.saveResults == true)
                        {
                            mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[i], frm.InternalObject);
                            mExternal._mbusObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._mbusObjects[i], frm.ExternalObject);

                            // The summary text is rebuilt from the dialog's four ID lists. If all
                            // four are empty, the summary is cleared and the button shows "-".
                            if (frm.InternalObject.filterIDs.Count != 0 || frm.InternalObject.operationIDs.Count != 0 ||
                                frm.ExternalObject.filterIDs.Count != 0 || frm.ExternalObject.operationIDs.Count != 0)
                            {
                                usedCell.Value = JalvirixConversion.CreateStringFromConversions(
                                    frm.InternalObject.filterIDs,
                                    frm.InternalObject.operationIDs,
                                    frm.ExternalObject.filterIDs,
                                    frm.ExternalObject.operationIDs,
                                    -1
                                );
                                e.Text = "Enabled";
                            }
                            else
                            {
                                usedCell.Value = "";
                                e.Text = "-";
                            }

                            UpdateNeedSave.Invoke("", e);
                        }
                    }
                    e.Handled = true;
                }
            };

            // The first branch already covers any M-Bus filters or operations, so the else-if
            // branch only runs when both internal and external lists are empty, and its condition
            // is then false. In practice the outcome is "Enabled" with a summary, or "-" with an
            // empty summary.
            if ((mInternal.MbsObjects[i].filterIDs.Count != 0 || mInternal.MbsObjects[i].operationIDs.Count != 0) ||
                    (mExternal._mbusObjects[i].FilterIDs.Count != 0 || mExternal._mbusObjects[i].OperationIDs.Count != 0))
            {
                error_cell.Value = JalvirixConversion.CreateStringFromConversions(
                     mInternal.MbsObjects[i].filterIDs,
                     mInternal.MbsObjects[i].operationIDs,
                     mExternal._mbusObjects[i].FilterIDs,
                     mExternal._mbusObjects[i].OperationIDs,
                     -1
                 );
                text_cell.Value = "Enabled";
            }
            else if (mExternal._mbusObjects[i].FilterIDs.Count != 0 || mExternal._mbusObjects[i].OperationIDs.Count != 0)
            {
                text_cell.Value = "Enabled";
            }
            else
            {
                text_cell.Value = "-";
            }

            row.Cells.Add(error_cell);
            row.Cells.Add(text_cell);

            // Virtual signals get a read-only button, so their conversions cannot be edited from
            // the grid.
            if (mInternal.MbsObjects[i].isVirtual)
            {
                text_cell.ReadOnly = true;
            }

        }

        /// <summary>
        /// Saves an edited grid row back into both halves. The first internal-column-count cells go
        /// to mInternal, and the next external-column-count cells go to mExternal. Each half
        /// receives its own row built from cloned cells. The target object is chosen by the
        /// one-based config ID in cell 0, minus one.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempRow = new DataGridViewRow();
            int iConfigID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int col = 0; col < mInternal.GetInternalCols().Count; col++)
            {
                DataGridViewCell tempDataCell = ((DataGridViewCell)oldDataRow.Cells[col].Clone());
                tempDataCell.Value = oldDataRow.Cells[col].Value;
                tempRow.Cells.Add(tempDataCell);
            }

            mInternal.SaveThisRow(tempRow, iConfigID);
            tempRow = new DataGridViewRow();
            for (int col = mInternal.GetInternalCols().Count; col < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; col++)
            {
                DataGridViewCell tempDataCell = ((DataGridViewCell)oldDataRow.Cells[col].Clone());
                tempDataCell.Value = oldDataRow.Cells[col].Value;
                tempRow.Cells.Add(tempDataCell);
            }
            mExternal.SaveThisRow(tempRow, iConfigID);
        }

        /// <summary>
        /// Without a position, or with an empty project, a new object pair is appended and a
        /// populated row is returned. Otherwise the pair is inserted after indexRow and an empty
        /// row is returned. A new object is disabled, with data length 16, format 0, address 0, bit
        /// 255 and read/write 0. Its M-Bus side has code MEASURE, register 0, and device index 255,
        /// the same value RemoveDevice gives to objects of a removed device.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            if (indexRow == -1 || mInternal.MbsObjects.Count == 0)
            {
                mInternal.CreateMBSObject(mInternal.MbsObjects.Count, mInternal.MbsObjects.Count, "", false, 16, 0, 0, 255, 0);
                mInternal.ObjectsCount++;
                mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, 255, MbusCode.MEASURE, 0);
                mExternal.objectsCount++;
                tempDataRow = new DataGridViewRow();
                // Both counts were just incremented together, so mExternal.objectsCount - 1 and
                // mInternal.ObjectsCount - 1 both index the new object.
                mInternal.PopulateRow(ref tempDataRow, mExternal.objectsCount - 1, false);
                mExternal.PopulateRow(ref tempDataRow, mInternal.ObjectsCount - 1);
                PopulateExtraParameters(ref tempDataRow, mInternal.ObjectsCount - 1);
            }
            else
            {
                // The new pair takes the configID of the object at indexRow plus one. Re-sorting
                // both lists by config ID then puts it right after that row, keeping the lists
                // aligned.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                int newConfigID = mInternal.MbsObjects[indexRow].configID + 1;
                mInternal.CreateMBSObject(newConfigID, newConfigID, "", false, 16, 0, 0, 255, 0);
                mInternal.ObjectsCount++;
                mExternal.CreateMBUSObject(newConfigID, newConfigID, 255, MbusCode.MEASURE, 0);
                mExternal.objectsCount++;
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.ConfigID).ToList();

                tempDataRow = new DataGridViewRow();
            }

            return tempDataRow;
        }

        /// <summary>
        /// Inserts count object pairs after indexRow. For example, with count 3 and a row whose
        /// configID is 4, the new pairs get config IDs 5, 6 and 7. An indexRow of -1 does nothing.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if(indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int cfg = mInternal.MbsObjects[indexRow].configID + 1;
                for (int i = cfg; i < cfg + count; i++)
                {
                    mInternal.CreateMBSObject(i, i, "", false, 16, 0, 0, 255, 0);
                    mInternal.ObjectsCount++;
                    mExternal.CreateMBUSObject(i, i, 255, MbusCode.MEASURE, 0);
                    mExternal.objectsCount++;
                }
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._mbusObjects = mExternal._mbusObjects.OrderBy(o => o.ConfigID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index from both lists and renumbers configID and externalID of every
        /// remaining object to its position. Deleting index 2 from five objects makes the old 3 and
        /// 4 into 2 and 3. Because of this renumbering, callers that delete several objects must go
        /// in descending config ID order, as RemoveDevice and InitializeDevices do.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._mbusObjects.RemoveAt(index);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._mbusObjects.Count;
            //Update configID
            for (int indexrow = 0; indexrow < mInternal.MbsObjects.Count; indexrow++)
            {
                MbsObject tempInt = new MbsObject(mInternal.MbsObjects[indexrow]);
                tempInt.configID = (short)indexrow;
                tempInt.externalID = (short)indexrow;
                mInternal.MbsObjects[indexrow] = tempInt;
            }
            for (int indexrow = 0; indexrow < mExternal._mbusObjects.Count; indexrow++)
            {
                MbusObject tempMBus = new MbusObject(mExternal._mbusObjects[indexrow]);
                tempMBus.ConfigID = (short)indexrow;
                tempMBus.ExternalID = (short)indexrow;
                mExternal._mbusObjects[indexrow] = tempMBus;
            }
        }

        /// <summary>
        /// Fixed objects cannot be removed, and every other object can. An index outside the list
        /// throws.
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
        /// A row is drawn in the disabled fore color when its M-Bus device is not enabled. The
        /// object index is used directly on _mbusObjects.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return JalvirixColors.FORE_CELL_ENABLED;
        }

        /// <summary>
        /// Moves the pair one step in both halves and always reports a move of one position.
        /// </summary>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: at least one enabled internal object,
        /// the M-Bus parameters, the license limits, then per-object checks. Only the last step
        /// sets firstError, and -1 there means no object error.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            if (!CheckMBUSParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBUS parameters";
                return false;
            }
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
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
        /// Always reports the M-Bus parameters as valid.
        /// </summary>
        private bool CheckMBUSParams()
        {
            return true;
        }

        /// <summary>
        /// Drops filter and operation references whose ConversionIndex is past the end of mFilters
        /// or mOperations, in both halves. For example, with three filters an ID with index 3 is
        /// removed. The loops run backwards so that RemoveAt does not shift entries that have not
        /// been checked yet.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject tempInt = new MbsObject(mInternal.MbsObjects[i]);
                for (int j = tempInt.filterIDs.Count - 1; j >= 0; j--)
                {
                    if (tempInt.filterIDs[j].ConversionIndex > mFilters.Count - 1)
                    {
                        tempInt.filterIDs.RemoveAt(j);
                    }
                }
                for (int j = tempInt.operationIDs.Count - 1; j >= 0; j--)
                {
                    if (tempInt.operationIDs[j].ConversionIndex > mOperations.Count - 1)
                    {
                        tempInt.operationIDs.RemoveAt(j);
                    }
                }
                mInternal.MbsObjects[i] = tempInt;
            }

            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MbusObject tempMBus = new MbusObject(mExternal._mbusObjects[i]);
                for (int j = tempMBus.FilterIDs.Count - 1; j >= 0; j--)
                {
                    if (tempMBus.FilterIDs[j].ConversionIndex > mFilters.Count - 1)
                    {
                        tempMBus.FilterIDs.RemoveAt(j);
                    }
                }
                for (int j = tempMBus.OperationIDs.Count - 1; j >= 0; j--)
                {
                    if (tempMBus.OperationIDs[j].ConversionIndex > mOperations.Count - 1)
                    {
                        tempMBus.OperationIDs.RemoveAt(j);
                    }
                }
                mExternal._mbusObjects[i] = tempMBus;
            }
        }

        /// <summary>
        /// Casts the base form to frmInternalMBS and subscribes UpdateInfoInternal to its
        /// UpdateInfo event.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS frm_internal = (frmInternalMBS)GetInternalForm();
            frm_internal.UpdateInfo += new EventHandler(UpdateInfoInternal);
            return frm_internal;
        }

        /// <summary>
        /// Wires every device and settings event of the M-Bus form to this class, then prepares the
        /// form to be embedded by turning off TopLevel, enabling scrolling and filling its parent.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMbus frm_external = (frmExternalMbus)GetExternalForm();
            frm_external.UpdateInfo += new EventHandler(UpdateInfoExternal);
            frm_external.ModifyDevice += new EventHandler<MyEventArgs>(ModifyDevice);
            frm_external.RemoveDevice += new EventHandler<MyEventArgs>(RemoveDevice);
            frm_external.AddDevice += new EventHandler<MyEventArgs>(AddDevice);
            frm_external.CloneDevice += new EventHandler<MyEventArgs>(CloneDevice);
            frm_external.InitializeDevices += new EventHandler<MyEventArgs>(InitializeDevices);
            frm_external.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);
            frm_external.ManageTimeouts += new EventHandler(ManageTimeouts);
            frm_external.CreateTemplate += new EventHandler<MyEventArgs>(CreateTemplate);
            frm_external.AddTemplate += new EventHandler<MyEventArgs>(AddTemplate);
            frm_external.TopLevel = false;
            frm_external.AutoScroll = true;
            frm_external.Dock = DockStyle.Fill;
            return frm_external;
        }

        /// <summary>
        /// Builds the enabled internal list and an external list filtered by the internal object at
        /// each M-Bus object's ConfigID, which relies on ConfigID equalling list position. Both
        /// filters select the same signals, so position i in one list matches position i in the
        /// other. The internal check runs first. "0" means no error, and any other string is
        /// returned at once.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<MbsObject> _ListEnabledInternal = mInternal.MbsObjects.Where(x => x.isEnabled).ToList();
            List<MbusObject> _ListEnabledExternal = mExternal._mbusObjects.Where(x => mInternal.MbsObjects[x.ConfigID].isEnabled).ToList();

            string error = mInternal.CheckProjectObjects(_ListEnabledInternal, ref firstError);

            if (error != "0")
            {
                return error;
            }

            for (int i = 0; i < _ListEnabledInternal.Count; i++)
            {
                error = mExternal.CheckProjectObjects(_ListEnabledExternal[i], ref firstError);
                if (error != "0")
                {
                    return error;
                }
            }

            return "0";
        }



        /// <summary>
        /// Counts enabled objects, and devices that have at least one enabled object, against the
        /// tier limits. Unlike PreXBLActions, it ignores whether a device is enabled. A device is
        /// counted when some enabled object's DeviceIndex equals the device's list position. For
        /// example, with a limit of 10 and enabled objects on 11 devices, the check fails with the
        /// device message plus "10". The external enabled lists are cleared again at the end, while
        /// EnabledMbsObjects keeps this run's contents.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            // Check number of Objects
            mInternal.EnabledMbsObjects = new List<MbsObject>();
            mExternal._enabledMbusObjects = new List<MbusObject>();
            mExternal._enabledDevices = new List<MbusDevice>();
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                if (mInternal.MbsObjects[i].isEnabled)
                {
                    MbsObject temp = new MbsObject(mInternal.MbsObjects[i]);
                    temp.externalID = (short)mInternal.EnabledMbsObjects.Count;
                    mInternal.EnabledMbsObjects.Add(temp);
                    mExternal._enabledMbusObjects.Add(mExternal._mbusObjects[i]);
                }
            }

            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                if (mExternal._enabledMbusObjects.FindIndex(x => x.DeviceIndex == i) != -1)
                {
                    mExternal._enabledDevices.Add(mExternal._mbusDevices[i]);
                }
            }
            if (mInternal.MaxObjects != -1)
            {
                // If either half exceeds its object limit, the message shows the internal limit.
                if (mInternal.EnabledMbsObjects.Count > mInternal.MaxObjects || mExternal._enabledMbusObjects.Count > mExternal.maxObjects)
                {
                    errorMessage = Resources.error_maxObjects + mInternal.MaxObjects.ToString();
                    return false;
                }
            }


            if (mExternal.maxDevices != -1)
            {
                if (mExternal._enabledDevices.Count > mExternal.maxDevices)
                {
                    errorMessage = Resources.error_mbus_maxDevices + mExternal.maxDevices.ToString();
                    return false;
                }
            }

            mExternal._enabledMbusObjects.Clear();
            mExternal._enabledDevices.Clear();
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Removes up to two trailing line-break characters, so "…\r\n" loses both. Then it routes
        /// the line to the internal parser if it starts with "0", and to the external parser
        /// otherwise. On any exception, id and value both become -1. optParam and idProtocol are
        /// not touched.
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
                    // This second check removes the remaining character of a CRLF ending.
                    line = line.Substring(0, line.Length - 1);
                }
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
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
                return;
            }
        }

        /// <summary>
        /// Column index 1 selects the internal protocol, and every other column index selects the
        /// external one. On failure the error is logged and an empty string is returned.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            //0:<intobjid>,upd,<value>,<internal untis>,<priority>;
            string message = "";
            try
            {
                if (columnIndex == 1)
                {
                    message = mInternal.CreateInternalUpdateValueLine(value, id);
                }
                else
                {
                    message = mExternal.CreateExternalUpdateValueLine(value, id);
                }
                return message;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Uses the same column routing as CreateUpdateValueLine. On failure the error is logged
        /// and an empty string is returned.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string message;
                if (columnIndex == 1)
                {
                    message = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    message = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return message;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the internal line and then the external line for one object. If either builder
        /// throws, both entries come back empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] message = new string[2] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
                return message;
            }
            catch (Exception ex)
            {
                string[] message = new[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return message;
            }
        }

        /// <summary>
        /// Loads signals from an imported grid, appending them when addSignals is true or replacing
        /// the whole project otherwise. Both lists are copied first, so any exception restores them
        /// and shows a message, including the row number when one is known. The counts are then
        /// recomputed from the list sizes, and the copies are cleared.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            // ToList makes a new list, so later Add or Clear calls on the live lists do not affect
            // this restore copy.
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();

            mExternal._mbusObjectsForRestore = new List<MbusObject>();
            mExternal._mbusObjectsForRestore = mExternal._mbusObjects.ToList();

            int rowIndex = -1;
            try
            {
                if (addSignals)
                {
                    //ADD NEW SIGNALS
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In append mode the row number shown in an error message is zero-based.
                        rowIndex = i;
                        bool isGeneral = false;
                        bool isVirtual = false;
                        string code = dgv_excel.Rows[i].Cells[(mInternal.columnsCount + mExternal.COL_CODE)].Value.ToString();
                        string device = dgv_excel.Rows[i].Cells[(mInternal.columnsCount + mExternal.COL_DEVICE)].Value.ToString();

                        // Because && binds tighter than ||, this reads as (code starts with "0"
                        // and device is "-") or code starts with "1", "2" or "3". For example,
                        // code "2…" on any device is virtual. Code "0…" with device "3" falls to
                        // the next branch and is general, as are codes starting with "4" or "5".
                        if (code.StartsWith("0") && device == "-" || code.StartsWith("1") || code.StartsWith("2") || code.StartsWith("3"))
                        {
                            isVirtual = true;
                        }
                        else if (code.StartsWith("0") && device != "-" || code.StartsWith("4") || code.StartsWith("5"))
                        {
                            isGeneral = true;
                        }

                        MbsObject internalObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isGeneral, isVirtual);
                        MbusObject externalObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);

                        // The flags from the code check only guide ExtractObjectInfoFromRow. After
                        // that, the internal object's general, virtual and fixed flags are
                        // overwritten with the values the M-Bus object reports.
                        internalObj.isGeneral = externalObj.IsGeneral;
                        internalObj.isVirtual = externalObj.IsVirtual;
                        internalObj.isFixed = externalObj.IsFixed;

                        mInternal.MbsObjects.Add(internalObj);
                        mInternal.ObjectsCount++;
                        mExternal._mbusObjects.Add(externalObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    //2. REPLACE PROJECT
                    mInternal.MbsObjects.Clear();
                    // In replace mode both lists and counts are emptied before any row is read. On
                    // failure the catch block restores the copies taken above.
                    mExternal._mbusObjects.Clear();
                    mInternal.ObjectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In replace mode the row number shown in an error message is one-based.
                        rowIndex = i + 1;
                        bool isGeneral = false;
                        bool isVirtual = false;
                        string code = dgv_excel.Rows[i].Cells[(mInternal.columnsCount + mExternal.COL_CODE)].Value.ToString();
                        string device = dgv_excel.Rows[i].Cells[(mInternal.columnsCount + mExternal.COL_DEVICE)].Value.ToString();

                        if (code.StartsWith("0") && device == "-" || code.StartsWith("1") || code.StartsWith("2") || code.StartsWith("3"))
                        {
                            isVirtual = true;
                        }
                        else if (code.StartsWith("0") && device != "-" || code.StartsWith("4") || code.StartsWith("5"))
                        {
                            isGeneral = true;
                        }

                        MbsObject internalObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, isGeneral, isVirtual);
                        MbusObject externalObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);

                        internalObj.isGeneral = externalObj.IsGeneral;
                        internalObj.isVirtual = externalObj.IsVirtual;
                        internalObj.isFixed = externalObj.IsFixed;

                        mInternal.MbsObjects.Add(internalObj);
                        mInternal.ObjectsCount++;
                        mExternal._mbusObjects.Add(externalObj);
                        mExternal.objectsCount++;
                    }
                }

                // The counts are taken from the actual list sizes, so they match even if the loops
                // and the lists ever disagree.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (rowIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + rowIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._mbusObjects = mExternal._mbusObjectsForRestore.ToList();
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._mbusObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._mbusObjectsForRestore.Clear();
            }

        }

        /// <summary>
        /// Checks an imported row in stages: internal cells, then external cells, then conversions.
        /// Each stage runs only if the internal check is not ERROR. The larger RowValidation value
        /// from the comparisons below is returned, so the message shown belongs to the stage that
        /// produced it.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            errorMessage = "";
            RowValidation result = RowValidation.OK;


            DataGridViewRow tempRow = new DataGridViewRow();
            for (int col = 0; col < mInternal.GetInternalCols().Count; col++)
            {
                // Cells are cloned and made editable before the check, so that the checks do not
                // change the caller's row.
                DataGridViewCell tempDataCell = ((DataGridViewCell)row.Cells[col].Clone());
                tempDataCell.Value = row.Cells[col].Value;
                tempRow.Cells.Add(tempDataCell);
                tempDataCell.ReadOnly = false;
            }

            result = mInternal.CheckThisExcelRow(tempRow, out errorMessage, out int idxMaxValue);

            if (result != RowValidation.ERROR)
            {
                tempRow = new DataGridViewRow();
                for (int col = mInternal.GetInternalCols().Count; col < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; col++)
                {
                    DataGridViewCell tempDataCell = ((DataGridViewCell)row.Cells[col].Clone());
                    tempDataCell.Value = row.Cells[col].Value;
                    tempRow.Cells.Add(tempDataCell);
                    tempDataCell.ReadOnly = false;
                }

                RowValidation resultExternal = mExternal.CheckThisExcelRow(tempRow, out string errorMessage1);
                // The external result replaces the internal one only when it is larger, and then
                // its message is used.
                if (resultExternal > result)
                {
                    errorMessage = errorMessage1;
                    return resultExternal;
                }

                RowValidation resultConversions = CheckConversionRowIntegrity(row, null);
                // The conversion result is compared with the external result, not the internal
                // one, and it is returned without changing errorMessage.
                if (resultConversions > resultExternal)
                {
                    return resultConversions;
                }
            }
            return result;
        }

        /// <summary>
        /// Lets the internal half apply a form change and report whether it needs saving and
        /// whether the signal list must be redrawn. Each flag raises its own event.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needUpdate = false;
            bool deviceListUpdate = false;
            mInternal.UpdateInfoInternal(sender, e, ref needUpdate, ref deviceListUpdate);
            if (needUpdate)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
            if (deviceListUpdate)
            {
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Replaces the device at the list position equal to its Index, which relies on Index
        /// matching position. The events are raised only when Args[0] is true.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MbusDevice device = new MbusDevice((MbusDevice)sender);
            bool forceUpdate = (bool)((MyEventArgs)e).Args[0];
            mExternal._mbusDevices[device.Index] = device;
            if (forceUpdate)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }
        /// <summary>
        /// Forwards the form's stop request to the host with an empty string as sender.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Appends a copy of the device and creates its three virtual signals. Save and refresh
        /// events are raised only when Args[0] is true.
        /// </summary>
        private void AddDevice(object sender, EventArgs e)
        {
            bool forceUpdate = (bool)((MyEventArgs)e).Args[0];

            MbusDevice device = new MbusDevice((MbusDevice)sender);
            mExternal._mbusDevices.Add(device);
            int newIndex = device.Index;
            //Create Virtual Signals
            CreateVirtualErrorSignals(newIndex);
            // When forceUpdate is false the new objects exist but the host is not told, so the
            // caller must trigger a refresh itself.
            if (forceUpdate)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// The sender is the new device and Args[1] is the device to copy from. After adding the
        /// new device and its virtual signals, each non-virtual object of the source device is
        /// copied as a new pair at the end of both lists. The pair keeps the source's internal
        /// fields, code, register, filters and operations, but gets the new device index and a
        /// config ID equal to its position.
        /// </summary>
        private void CloneDevice(object sender, EventArgs e)
        {
            MbusDevice device = new MbusDevice((MbusDevice)sender);
            MyEventArgs args = (MyEventArgs)e;
            bool forceUpdate = (bool)args.Args[0];
            MbusDevice cloned_device = new MbusDevice((MbusDevice)args.Args[1]);

            mExternal._mbusDevices.Add(device);
            int newIndex = device.Index;
            //Create Virtual Signals
            CreateVirtualErrorSignals(newIndex);

            //Clone objects
            List<MbusObject> list = mExternal._mbusObjects.Where(x => x.DeviceIndex == cloned_device.Index && !x.IsVirtual).ToList();
            // item.ConfigID is used as an index into MbsObjects, which relies on ConfigID
            // equalling list position.
            foreach (MbusObject item in list)
            {
                MbsObject mbsObj = new MbsObject(mInternal.MbsObjects[item.ConfigID]);
                int idx = mInternal.MbsObjects.Count;
                mInternal.CreateMBSObject(
                        idx,
                        idx,
                        mbsObj.description,
                        mbsObj.isEnabled,
                        mbsObj.dataLength,
                        (int)mbsObj.format,
                        mbsObj.address,
                        mbsObj.bit,
                        (int)mbsObj.readWrite
                    );
                // CreateMBSObject appends to the list, so the last entry is the object just made.
                // It is rebuilt with the copied filter and operation IDs and stored back.
                MbsObject tempmbs = new MbsObject(mInternal.MbsObjects[mInternal.MbsObjects.Count - 1]);
                tempmbs.filterIDs = mbsObj.filterIDs;
                tempmbs.operationIDs = mbsObj.operationIDs;
                mInternal.MbsObjects[mInternal.MbsObjects.Count - 1] = tempmbs;
                mInternal.ObjectsCount++;
                mExternal.CreateMBUSObject(idx, idx, newIndex, item.Code, item.Register);
                MbusObject tempmbus = new MbusObject(mExternal._mbusObjects[mExternal._mbusObjects.Count - 1]);
                tempmbus.FilterIDs = item.FilterIDs;
                tempmbus.OperationIDs = item.OperationIDs;
                mExternal._mbusObjects[mExternal._mbusObjects.Count - 1] = tempmbus;
                mExternal.objectsCount++;
            }

            if (forceUpdate)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Adds a device from a template, creates its virtual signals, then merges the template's
        /// conversions so that their IDs point into this project's filter and operation lists. Only
        /// after that are the objects copied. Disabled template objects are skipped unless
        /// ImportDisabled is set. The M-Bus side always gets code MEASURE, and each template object
        /// keeps its register. Save and refresh events are always raised.
        /// </summary>
        public override void AddTemplate(object sender, EventArgs e)
        {
            MbusTemplate template = (MbusTemplate)sender;
            MbusDevice device = new MbusDevice((MbusDevice)((MyEventArgs)e).Args[0]);
            mExternal._mbusDevices.Add(device);
            int newIndex = device.Index;
            //Create Virtual Signals
            CreateVirtualErrorSignals(newIndex);

            List<MbusObject> tempMBUSObjects = template.MBUSObjects();
            List<MbsObject> tempMBSObjects = template.MBSObjects;

            AddTemplateConversionsToProject(template, tempMBUSObjects, tempMBSObjects);

            // The loop indexes both template lists with one i, so the template's MBS and M-Bus
            // lists must have equal length and order.
            for (int i = 0; i < tempMBUSObjects.Count; i++)
            {

                // idx is the next free position, so the config ID matches the new object's list
                // position.
                int idx = mInternal.MbsObjects.Count;
                if (tempMBSObjects[i].isEnabled || template.ImportDisabled == true)
                {
                    mInternal.CreateMBSObject(
                        idx,
                        idx,
                        tempMBSObjects[i].description,
                        tempMBSObjects[i].isEnabled,
                        tempMBSObjects[i].dataLength,
                        (int)tempMBSObjects[i].format,
                        tempMBSObjects[i].address,
                        tempMBSObjects[i].bit,
                        (int)tempMBSObjects[i].readWrite
                    );
                    MbsObject temp = new MbsObject(mInternal.MbsObjects[mInternal.MbsObjects.Count - 1]);
                    temp.filterIDs = tempMBSObjects[i].filterIDs;
                    temp.operationIDs = tempMBSObjects[i].operationIDs;
                    mInternal.MbsObjects[mInternal.MbsObjects.Count - 1] = temp;
                    mInternal.ObjectsCount++;
                    mExternal.CreateMBUSObject(idx, idx, newIndex, MbusCode.MEASURE, tempMBUSObjects[i].Register);
                    MbusObject tempmbus = new MbusObject(mExternal._mbusObjects[mExternal._mbusObjects.Count - 1]);
                    tempmbus.FilterIDs = tempMBUSObjects[i].FilterIDs;
                    tempmbus.OperationIDs = tempMBUSObjects[i].OperationIDs;
                    mExternal._mbusObjects[mExternal._mbusObjects.Count - 1] = tempmbus;
                    mExternal.objectsCount++;
                }
            }

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// For each template filter, reuses an equal filter already in mFilters or appends it.
        /// Then, through UpdateConversionIdxObjects, template index i is remapped to the project
        /// index in both template object lists. Operations follow the same path with the last
        /// argument false. The int_mod and ext_mod lists are shared across every call of one pass
        /// and cleared between the filter pass and the operation pass.
        /// </summary>
        private void AddTemplateConversionsToProject(MbusTemplate template, List<MbusObject> tempMBUSObjects, List<MbsObject> tempMBSObjects)
        {
            List<int> int_mod = new List<int>();
            List<int> ext_mod = new List<int>();

            for (int i = 0; i < template.Filters.Count; i++)
            {
                int convIndex = -1;
                if (JalvirixConversion.ConversionContained(template.Filters[i], mFilters, out convIndex))
                {
                    JalvirixMb.UpdateConversionIdxObjects(i, convIndex, tempMBSObjects, int_mod, true);
                    JalvirixMbus.UpdateConversionIdxObjects(i, convIndex, tempMBUSObjects, ext_mod, true);
                }
                else
                {
                    mFilters.Add(template.Filters[i]);
                    // An appended filter's project index is the new last position. For example, if
                    // mFilters held 4 entries, template filter i maps to 4.
                    convIndex = mFilters.Count - 1;
                    JalvirixMb.UpdateConversionIdxObjects(i, convIndex, tempMBSObjects, int_mod, true);
                    JalvirixMbus.UpdateConversionIdxObjects(i, convIndex, tempMBUSObjects, ext_mod, true);
                }
            }

            int_mod.Clear();
            ext_mod.Clear();

            for (int i = 0; i < template.Operations.Count; i++)
            {
                int convIndex = -1;
                if (JalvirixConversion.ConversionContained(template.Operations[i], mOperations, out convIndex))
                {
                    JalvirixMb.UpdateConversionIdxObjects(i, convIndex, tempMBSObjects, int_mod, false);
                    JalvirixMbus.UpdateConversionIdxObjects(i, convIndex, tempMBUSObjects, ext_mod, false);
                }
                else
                {
                    mOperations.Add(template.Operations[i]);
                    convIndex = mOperations.Count - 1;
                    JalvirixMb.UpdateConversionIdxObjects(i, convIndex, tempMBSObjects, int_mod, false);
                    JalvirixMbus.UpdateConversionIdxObjects(i, convIndex, tempMBUSObjects, ext_mod, false);
                }
            }
        }

        /// <summary>
        /// Builds a template from copies of the project lists for the given device, and shows a
        /// success message only when generation succeeds. A failure shows nothing here.
        /// </summary>
        private void CreateTemplate(object sender, EventArgs e)
        {
            MbusDevice device = new MbusDevice((MbusDevice)sender);
            MbusTemplate template = new MbusTemplate();
            if (template.GenerateTemplate(this, device, mInternal.MbsObjects.ToList(), mExternal._mbusObjects.ToList(), mFilters.ToList(), mOperations.ToList()))
            {
                MetroMessageBox.Show(Application.OpenForms[0], Protocols.MB.External.Resources.export_template_success, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Appends three virtual pairs for device idxCreated, in this order: communication error,
        /// force reading and status. All three are enabled, with data length 16, bit -1, and
        /// address equal to the object count at creation time. The force reading object uses
        /// read/write TRIGGER. Every internal append is paired with an M-Bus append, so both lists
        /// stay aligned and grow by three.
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {
            mInternal.CreateMBSObject(mInternal.MbsObjects.Count, mInternal.MbsObjects.Count, "Comm Error Device " + idxCreated, true, 16, 0, mInternal.ObjectsCount, -1, 0, true, true);
            mInternal.ObjectsCount++;
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MbusCode.COMM_ERR, 0, true, true);
            mExternal.objectsCount++;

            mInternal.CreateMBSObject(mInternal.MbsObjects.Count, mInternal.MbsObjects.Count, "Force reading Device " + idxCreated, true, 16, 0, mInternal.ObjectsCount, -1, (int)MbsReadWrite.TRIGGER, true, true);
            mInternal.ObjectsCount++;
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MbusCode.DEV_FORCE_READ, 0, true, true);
            mExternal.objectsCount++;

            mInternal.CreateMBSObject(mInternal.MbsObjects.Count, mInternal.MbsObjects.Count, "Status M-BUS Device " + idxCreated, true, 16, 0, mInternal.ObjectsCount, -1, 0, true, true);
            mInternal.ObjectsCount++;
            mExternal.CreateMBUSObject(mExternal._mbusObjects.Count, mExternal._mbusObjects.Count, idxCreated, MbusCode.DEV_STATUS, 0, true, true);
            mExternal.objectsCount++;
        }

        /// <summary>
        /// Deletes the removed device's virtual pairs, removes the device, then fixes the device
        /// index of the remaining M-Bus objects. Its non-virtual objects are kept but set to 255.
        /// Objects on higher devices shift down by one. Objects already at 255 are left alone. For
        /// example, removing device 2 of devices 0 to 4 moves objects on 3 to 2 and objects on 4 to
        /// 3.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            MbusDevice deletedDevice = new MbusDevice((MbusDevice)sender);
            bool forceUpdate = (bool)((MyEventArgs)e).Args[0];

            //Remove associated signals
            foreach (var item in mExternal._mbusObjects.Where(x => x.IsVirtual && x.DeviceIndex == deletedDevice.Index).ToList().OrderByDescending(x => x.ConfigID).ToList())
            {
                // The descending order matters because DeleteObject renumbers config IDs. Deleting
                // a lower ID first would shift the pending ones.
                DeleteObject(item.ConfigID);
            }


            mExternal.DeleteDevice(deletedDevice);

            //Update ObjList Indexes
            for (int i = 0; i < mExternal._mbusObjects.Count; i++)
            {
                MbusObject temp = new MbusObject(mExternal._mbusObjects[i]);
                if (temp.DeviceIndex != 255)
                {
                    if (temp.DeviceIndex == deletedDevice.Index)
                    {
                        temp.DeviceIndex = 255;
                    }
                    else if (temp.DeviceIndex > deletedDevice.Index)
                    {
                        temp.DeviceIndex--;
                    }
                }
                mExternal._mbusObjects[i] = temp;
            }


            if (forceUpdate)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Replaces the device list with the given devices, deletes the virtual non-general pairs,
        /// and then handles the other non-general pairs by deleting them, detaching them with
        /// device index -1 when startIndex is 0, or leaving them untouched. It then creates three
        /// virtual pairs for every device and appends one enabled MEASURE pair per register, whose
        /// device index is meterIndex + startIndex. Args must hold the delete flag, the register
        /// list and the start index, in that order.
        /// </summary>
        private void InitializeDevices(object sender, EventArgs e)
        {
            List<MbusDevice> deviceList = (List<MbusDevice>)sender;
            MyEventArgs args = (MyEventArgs)e;
            bool deleteExisting = (bool)args.Args[0];
            List<MbusRegister> registerList = (List<MbusRegister>)args.Args[1];
            int startIndex = (int)args.Args[2];
            mExternal._mbusDevices = deviceList.ToList();

            //Remove virtual ones
            List<MbusObject> list = mExternal._mbusObjects.Where(x => x.DeviceIndex != -1 && x.IsVirtual && !x.IsGeneral).ToList();
            // Descending config ID order keeps DeleteObject's renumbering from changing the
            // indexes still waiting in the list.
            list = list.OrderByDescending(x => x.ConfigID).ToList();
            foreach (MbusObject item in list)
            {
                DeleteObject(item.ConfigID);
            }
            //Remove nonvirtual ones
            list = mExternal._mbusObjects.Where(x => x.DeviceIndex != -1 && !x.IsVirtual && !x.IsGeneral).ToList();

            // This list is built after the virtual deletions, so its config IDs are current
            // positions and can index _mbusObjects in the detach loop.
            list = list.OrderByDescending(x => x.ConfigID).ToList();

            if (deleteExisting)
            {
                foreach (MbusObject item in list)
                {
                    DeleteObject(item.ConfigID);
                }
            }
            else if (startIndex == 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    MbusObject tempMBus = new MbusObject(mExternal._mbusObjects[list[i].ConfigID]);
                    tempMBus.DeviceIndex = -1;
                    mExternal._mbusObjects[list[i].ConfigID] = tempMBus;
                }
            }


            // Virtual pairs are created for every device in the new list, numbered by list
            // position.
            for (int i = 0; i < mExternal._mbusDevices.Count; i++)
            {
                CreateVirtualErrorSignals(i);
            }

            foreach (MbusRegister item in registerList)
            {
                int idx = mInternal.MbsObjects.Count;
                mInternal.CreateMBSObject(idx, idx, item.description, true, 16, 0, 0, -1, 0, false, false);
                mInternal.ObjectsCount++;
                mExternal.CreateMBUSObject(idx, idx, item.meterIndex + startIndex, MbusCode.MEASURE, item.regNum);
                mExternal.objectsCount++;
            }

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Lets the external half show its timeout form, and marks the project as needing a save
        /// only when that form reports a change.
        /// </summary>
        private void ManageTimeouts(object sender, EventArgs e)
        {
            if (mExternal.ManageTimeoutsForm())
            {
                UpdateNeedSave.Invoke("", e);
            }
        }

        /// <summary>
        /// Copies one settings control into the external half, chosen by the control's Name. A name
        /// that matches no case changes nothing. Only a value that differs from the stored one
        /// raises UpdateNeedSave.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool needUpdate = false;
            switch (ctrl.Name)
            {
                case "nb_pollPeriod":
                    {
                        NumericUpDown nb = (NumericUpDown)ctrl;
                        if (mExternal.timePolling != nb.Value)
                        { needUpdate = true; }
                        // NumericUpDown.Value is a decimal, and the cast to int drops any
                        // fractional part.
                        mExternal.timePolling = (int)nb.Value;
                    }
                    break;
                case "cb_contPolling":
                    {
                        CheckBox ch = (CheckBox)ctrl;
                        if (mExternal.continousPoll != ch.Checked)
                        {
                            needUpdate = true;
                        }
                        mExternal.continousPoll = ch.Checked;
                    }
                    break;
                case "cb_readOnStart":
                    {
                        CheckBox ch = (CheckBox)ctrl;
                        if (mExternal.readOnStart != ch.Checked)
                        {
                            needUpdate = true;
                        }
                        mExternal.readOnStart = ch.Checked;
                    }
                    break;
                case "cb_resetOnStart":
                    {
                        CheckBox ch = (CheckBox)ctrl;
                        if (mExternal.resetOnStart != ch.Checked)
                        {
                            needUpdate = true;
                        }
                        mExternal.resetOnStart = ch.Checked;
                    }
                    break;
                case "cb_resetSubcode":
                    {
                        CheckBox ch = (CheckBox)ctrl;
                        if (mExternal.enableResetSubcode != ch.Checked)
                        {
                            needUpdate = true;
                        }
                        mExternal.enableResetSubcode = ch.Checked;
                    }
                    break;
                case "cb_baudrate":
                    {
                        ComboBox ch = (ComboBox)ctrl;
                        // Convert.ToInt32 throws on text that is not numeric, so the combo box
                        // text must be a whole number.
                        if (mExternal.baudrate != Convert.ToInt32(ch.Text))
                        {
                            needUpdate = true;
                        }
                        mExternal.baudrate = Convert.ToInt32(ch.Text);
                    }
                    break;
            }
            if (needUpdate)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Collects visible column indexes from both halves. External indexes are offset by the
        /// internal column count, so together they match the combined grid layout.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visible = new List<int>();
            int startIndex = 0;
            mInternal.GetVisibleColumns(visible, startIndex);

            startIndex += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visible, startIndex);
            return visible;
        }

        /// <summary>
        /// Adds the conversion column headers only when conversions are enabled for the project.
        /// Otherwise the list is empty.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> list = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
            {
                list.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return list;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS frm_internal = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(frm_internal);
        }

        /// <summary>
        /// Fills the M-Bus form from the stored settings and rebuilds the device tree under one
        /// root node. Each device node's check state is mirrored through SetChecked. autoCheckNode
        /// is true while the form is filled and is set back to false at the end.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalMbus frm_external = (frmExternalMbus)_form;
            frm_external.InitializeDevicesArray(mExternal._mbusDevices);
            frm_external.InitializeInternalProtocol(_internalProtocol);
            frm_external.autoCheckNode = true;
            frm_external.cb_contPolling.Checked = mExternal.continousPoll;
            frm_external.cb_readOnStart.Checked = mExternal.readOnStart;
            frm_external.cb_resetOnStart.Checked = mExternal.resetOnStart;
            frm_external.cb_resetSubcode.Checked = mExternal.enableResetSubcode;
            frm_external.nb_pollPeriod.Value = mExternal.timePolling;
            frm_external.cb_baudrate.Text = mExternal.baudrate.ToString();

            frm_external.tv_devices.Nodes.Clear();
            frm_external.tv_devices.Nodes.Add("M-Bus Devices");
            foreach (MbusDevice device in mExternal._mbusDevices)
            {
                TreeNode tmp = mExternal.GetDeviceTreeNode(device);
                frm_external.tv_devices.Nodes[0].Nodes.Add(tmp);
                if (tmp.Checked)
                {
                    frm_external.tv_devices.SetChecked(tmp, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    frm_external.tv_devices.SetChecked(tmp, TriStateTreeView.CheckState.Unchecked);
                }
            }

            frm_external.tv_devices.ExpandAll();
            
            // Passes the stored communication object. It is null until InitializeExternalComms has
            // run.
            frm_external.InitializeComms(_mComm);
            frm_external.autoCheckNode = false;
        }

        /// <summary>
        /// Stores the communication object for later form loads and hands it to the given form
        /// right away.
        /// </summary>
        public override void InitializeExternalComms(V6CommObject commObject,Control _form)
        {
            frmExternalMbus frm_external = (frmExternalMbus)_form;
            _mComm = commObject;
            frm_external.InitializeComms(_mComm);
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
        /// Hides cb_autoBacName and b_autoEnumBacInstance and subscribes AutoEnumRegister to the
        /// control's auto-enumerate event.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;

            control.AutoEnumRegister += new EventHandler<MyEventArgs>(AutoEnumRegister);
            return control;
        }

        /// <summary>
        /// Asks the internal half to auto-number the selected cells first. Because &amp;&amp;
        /// short-circuits, the external half is tried, with the internal column count as offset,
        /// only when the internal half returns false. A save is requested whenever either half
        /// returns true.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct sample = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumRegisters(sample.StartIndex, sample.Increment, selectedCells, 0) && !mExternal.AutoEnumRegisters(sample.StartIndex, sample.Increment, selectedCells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Swaps the first-cell values of two rows and writes the same value into the first
        /// external column, at the internal column count, so both halves of each row show matching
        /// IDs.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow)
        {
            int idx = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = nextRow.Cells[0].Value;
            thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
            nextRow.Cells[0].Value = idx.ToString();
            nextRow.Cells[mInternal.columnsCount].Value = idx.ToString();
        }

        /// <summary>
        /// Asks the half that owns the column, passing external indexes relative to their own first
        /// column. Columns past both halves allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool res = true;
            if (columnIndex < mInternal.columnsCount)
            {
                res = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                res = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return res;
        }

        /// <summary>
        /// An object counts as enabled when its M-Bus device is enabled. The object's own enabled
        /// flag is not checked here.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (!mExternal.IsEnabledDevice(mExternal._mbusObjects[objectID]))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the internal half validates this value. External columns are not checked here.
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
        /// Returns the internal half as the shared InternalProtocol type.
        /// </summary>
        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version appVersion = new Version(connectedDevice.appVersion);
                switch (JalvirixLicense.GetCompIdFromAppName(connectedDevice.appName))
                {
                    case CompId.IBOX_MBS_MBUS:
                        if (appVersion < new Version("1.0.3.0"))
                        {
                            return false;
                        }
                        break;
                    case CompId.IBOX_MBTCP_MBUS:
                        return true;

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
        /// Draws a border between two rows when their M-Bus objects belong to different devices. A
        /// cfgID equal to the list count means one past the last row, and then no border is drawn.
        /// Out-of-range indexes are logged and give false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._mbusObjects.Count)
                {
                    return false;
                }
                if (mExternal._mbusObjects[cfgID].DeviceIndex != mExternal._mbusObjects[lastIndex].DeviceIndex)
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
        /// <summary>
        /// Lets the internal half check the edited row and set isCorrect, and returns the row it
        /// produces.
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
        /// Routes cell validation to the half that owns the column, with external indexes made
        /// relative to the first external column. Columns past both halves are accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";

            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out RowValidation result);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out RowValidation result);
            }

            return true;
        }

        /// <summary>
        /// Reports a limitation message when the connected device is of this project's type and the
        /// internal Media is not SOCKET_SLAVE. A null device never triggers it.
        /// </summary>
        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            if (connectedDevice != null && Convert.ToInt32(connectedDevice.compID) == (int)CompId.IBOX_MBS_MBUS && mInternal.Media != (int)JalvirixMediaTypeMbs.SOCKET_SLAVE)
            {
                message = Resources.message_low_mbs;
                return true;
            }

            return false;
        }

        /// <summary>
        /// When HideDisabledRows is set, a row is shown only if its M-Bus device is enabled.
        /// Otherwise every row is shown. objCfgId is used directly as an index into _mbusObjects.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._mbusObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
