/*
 * Pairs KNX communication objects held by mInternal with M-Bus objects held by mExternal, matched
 * one-to-one by list position, so that row i of the signals grid is _knxObjects[i] and
 * _mbusObjects[i]. Any operation that adds, deletes, moves or imports rows changes both lists
 * together, keeps configID equal to list position, and sets both objectsCount fields. License
 * tiers set the limits that CheckProject enforces through CheckLicense. PreXBLActions then builds
 * the enabled lists, the conversion table and the per-device indices held in mInternal and
 * mExternal. The KNX and M-Bus configuration forms report changes through private handlers that
 * update the project and raise UpdateNeedSave or UpdateSignalsGridView, and signal-viewer lines
 * are built and parsed with "0KX:" and "1MU:" prefixes.
 */
using FileDlgExtenders;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using MetroFramework;
using System.Globalization;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Project type for the KNX to M-Bus pairing. Grid columns are laid out as the KNX columns,
    /// then the M-Bus columns, then one conversions button cell, and every column offset below
    /// depends on that order.
    /// </summary>
    internal class JalvirixProjectKNXMBUS : JalvirixProject
    {
        /// <summary>
        /// KNX side: its objects list, limits, group addresses and enabled lists. The objects list
        /// must stay the same length and order as mExternal._mbusObjects.
        /// </summary>
        InternalKNX mInternal;
        /// <summary>
        /// M-Bus side: its objects, devices, limits and polling settings. It is given this project
        /// in its constructor.
        /// </summary>
        ExternalMBUS mExternal;

        /// <summary>
        /// Raised with an empty string as sender when the whole grid must be rebuilt.
        /// UpdateThisSignalGridView instead passes the CellModification for a single cell.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;

        // Specific controls event handlers
        public override event EventHandler UpdateNeedSave;
        /// <summary>
        /// Relays register auto-enumeration requests raised by mExternal. Like the other events, it
        /// is invoked without a null check.
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler;  // Event handler from auto incremental procedure in AddSignal object
        // Event specific for stopping updates in Viewer
        public override event EventHandler StopUpdateSignalsGridView;
        /// <summary>
        /// Relays KNX group-address auto-enumeration requests raised by mInternal through
        /// AutoEnumKNXGroupAddress.
        /// </summary>
        public override event EventHandler AutoEnumKNXColMainHandler;

        /// <summary>
        /// Internal tokens returned by CheckLicense. CheckProject turns each one into a resource
        /// message followed by the limit that was exceeded, so these strings are never shown to the
        /// user directly.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// UpdateProjectLicense applies tier limits only when this equals MATERIAL_TYPE.HARDWARE.
        /// For any other value the existing limits are left untouched.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeComms and passed again to the M-Bus form by
        /// LoadExternalConfigOptions.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// Fixed for this project type. The setter discards any value assigned to it.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                return CompID.IBOX_KNX_MBUS;
            }
            set
            {
            }
        }

        /// <summary>
        /// Wires the protocol events to this project's relays before any parsing or editing
        /// happens. Both UpdateObjectInDataGridView events share UpdateThisSignal, so both must
        /// send a CellModification as sender. The default OEM code is then added to the inherited
        /// oemCodes list.
        /// </summary>
        public JalvirixProjectKNXMBUS(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external)
            : base(_internal, _external)
        {
            this.mInternal = new InternalKNX();
            this.mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            this.mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            this.mInternal.AutoEnumKNXGroupAddress += new EventHandler(AutoEnumKNXGroupAddress);

            this.mExternal = new ExternalMBUS(this);
            this.mExternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);
            this.mExternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);

            oemCodes.Add((int)OEM_CODES.DEFAULT);
        }

        /// <summary>
        /// Forwards the request unchanged. A subscriber must be attached to
        /// AutoEnumKNXColMainHandler before mInternal raises its event, because invoking an event
        /// with no handlers throws NullReferenceException.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler(sender, e);
        }

        /// <summary>
        /// XML parsing, XML writing and XBL node creation below are passed straight to the protocol
        /// objects, with no cross-checking between the two sides.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            this.mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            this.mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// node is passed to GetXMLProtocol by value, so the callee can fill it but cannot replace
        /// the caller's reference; the result comes back through the return value.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return this.mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XBLNode CreateInternalXBLNode()
        {
            return this.mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return this.mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Initialize some structures for exporting
        /// </summary>
        public override void PreXBLActions()
        {
            // Fresh lists on every call, so repeated exports never keep objects from an earlier
            // run. Virtual objects go to _enabledMbusErrorObjects instead of _enabledMbusObjects.
            this.mInternal._enabledKnxObjects = new List<KNXComObject>();
            this.mExternal._enabledMbusObjects = new List<MBUSObject>();
            this.mExternal._enabledDevices = new List<MBUSDevice>();
            this.mExternal._enabledMbusErrorObjects = new List<MBUSObject>();
            
            // Keeps a row only when KNX communication is enabled and its M-Bus device is enabled.
            // Each KNX externalID is the position its partner will take in the M-Bus list. For
            // example, enabled rows real, virtual, real give KNX externalIDs 0, 0, 1. The real
            // M-Bus list then holds externalIDs 0 and 2, and the error list holds 1.
            for (int i = 0; i < this.mInternal._knxObjects.Count; i++)
            {
                if (this.mInternal._knxObjects[i].commEnabled && this.mExternal.IsEnabledDevice(this.mExternal._mbusObjects[i]))
                {
                    if (!this.mInternal._knxObjects[i].isVirtual)
                    {
                        KNXComObject temp = this.mInternal._knxObjects[i];
                        // Read before tempM is added, so the count equals the index tempM is about
                        // to get in _enabledMbusObjects.
                        temp.externalID = (short)this.mExternal._enabledMbusObjects.Count;
                        this.mInternal._enabledKnxObjects.Add(temp);

                        MBUSObject tempM = this.mExternal._mbusObjects[i];
                        // After the KNX add, Count minus one is the partner's index in
                        // _enabledKnxObjects, which links the M-Bus object back to its KNX object.
                        tempM.externalID = (short)this.mInternal._enabledKnxObjects.Count - 1;
                        this.mExternal._enabledMbusObjects.Add(tempM);
                    }
                    else
                    {
                        KNXComObject temp = this.mInternal._knxObjects[i];
                        // For virtual rows the index is into _enabledMbusErrorObjects. The second
                        // pass below depends on this to find the matching M-Bus entry.
                        temp.externalID = (short)this.mExternal._enabledMbusErrorObjects.Count;
                        this.mInternal._enabledKnxObjects.Add(temp);

                        MBUSObject tempM = this.mExternal._mbusObjects[i];
                        tempM.externalID = (short)this.mInternal._enabledKnxObjects.Count - 1;
                        this.mExternal._enabledMbusErrorObjects.Add(tempM);
                    }
                }
            }

            // Both calls need the enabled lists that were just built. _enabledDevices must exist
            // before the next loop, which looks devices up by their index field.
            this.mExternal.CreateEnabledDevicesList();
            this.CreateConversionsTable();
            // We need to recalculate some indices including virtual objects, devices, FORCE READ, POLLING...
            for (int i = 0; i < this.mInternal._enabledKnxObjects.Count; i++)
			{
                // Second pass, over virtual objects only. At this point externalID still holds the
                // error-list index from the first pass, and i is the object's position in
                // _enabledKnxObjects, which is what gets stored as the device and global indices.
                if (this.mInternal._enabledKnxObjects[i].isVirtual)
                {
                    if (this.mInternal._enabledKnxObjects[i].externalID == -1)
                    {
                        continue;
                    }
                    KNXComObject temp = this.mInternal._enabledKnxObjects[i];
                    MBUSObject mTemp = this.mExternal._enabledMbusErrorObjects[temp.externalID];
                    int idxDevice = mTemp.deviceIndex;
                    // -1 when no enabled device has this index, for example a signal with no
                    // device of its own or one whose device is disabled.
                    int index = this.mExternal._enabledDevices.FindIndex(x => x.index == idxDevice);
                    switch (mTemp.code)
                    {
                        // A COMM_ERR signal with no matching enabled device becomes the single
                        // global idxCommErr. Otherwise the position is stored on that device as
                        // idxCommError. In both cases externalID keeps its error-list index.
                        case MBUSCode.COMM_ERR:
                            if (index == -1)
                            {
                                this.mExternal.idxCommErr = i;
                            }
                            else
                            {
                                // The device is read, changed and assigned back, so the stored
                                // list entry gets the new index.
                                MBUSDevice temp2 = this.mExternal._enabledDevices[index];
                                temp2.idxCommError = i;
                                this.mExternal._enabledDevices[index] = temp2;
                            }                            
                            break;
                        // Bus-wide signals record their position globally, and externalID is
                        // replaced by the value GetExternalIdx computes from code and device.
                        case MBUSCode.FORCE_BUS_READ:
                            this.mExternal.idxForceBusReading = i;
                            temp.externalID = (short)JalvirixMBUS.GetExternalIdx(mTemp.code, mTemp.deviceIndex);
                            break;
                        case MBUSCode.CONT_POLLING:
                            this.mExternal.idxContPolling = i;
                            temp.externalID = (short)JalvirixMBUS.GetExternalIdx(mTemp.code, mTemp.deviceIndex);
                            break;
                        // BUS_ACTIVITY records its position but gets externalID -1.
                        case MBUSCode.BUS_ACTIVITY:
                            this.mExternal.idxBusActivity = i;
                            temp.externalID = -1;
                            break;
                        // The device index is stored only when the device is enabled, but
                        // externalID is recomputed either way.
                        case MBUSCode.DEV_FORCE_READ:
                            if (index != -1)
                            {
                                MBUSDevice temp2 = this.mExternal._enabledDevices[index];
                                temp2.idxForceDevReading = i;
                                this.mExternal._enabledDevices[index] = temp2;
                            }
                            temp.externalID = (short)JalvirixMBUS.GetExternalIdx(mTemp.code, mTemp.deviceIndex);
                            break;
                        // Both the device status index and the new externalID are set only when
                        // the device is found. Otherwise externalID remains the error-list index.
                        case MBUSCode.DEV_STATUS:
                            if (index != -1)
                            {
                                MBUSDevice temp2 = this.mExternal._enabledDevices[index];
                                temp2.idxStatus = i;
                                this.mExternal._enabledDevices[index] = temp2;
                                temp.externalID = (short)JalvirixMBUS.GetExternalIdx(mTemp.code, mTemp.deviceIndex);
                            }                            
                            break;
                        default:
                            break;
                    }
                    // Written back for every virtual object, including codes handled by default,
                    // so the externalID changes above reach the list.
                    this.mInternal._enabledKnxObjects[i] = temp;
                }
			}
            this.mExternal.SortMBUSArray();
        }

        private void CreateConversionsTable()
        {
            // Rebuilt on each export. One activeConversions list is shared by both sides, so a
            // conversion index can point at an entry created for either a KNX or an M-Bus object.
            // activeMappings is only reset here.
            this.activeConversions = new List<Conversion>();
            this.activeMappings = new List<RemapLUT>();
            for (int i = 0; i < this.mInternal._enabledKnxObjects.Count; i++)
            {
                // Objects with no filters and no operations keep DEFAULT_INDEX_VALUE. Otherwise
                // CreateConversionList appends to activeConversions and returns the index of the
                // entry to use.
                int indexConvertion = (int)Jalvirix.DEFAULTS.DEFAULT_INDEX_VALUE;
                if ((this.mInternal._enabledKnxObjects[i].filterIDs.Count > 0) || (this.mInternal._enabledKnxObjects[i].operationIDs.Count > 0))
                {
                    indexConvertion = JalvirixConversion.CreateConversionList(this.mInternal._enabledKnxObjects[i].filterIDs,
                        this.mInternal._enabledKnxObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }
                KNXComObject temp0 = this.mInternal._enabledKnxObjects[i];
                temp0.conversionID = (short)indexConvertion;
                this.mInternal._enabledKnxObjects[i] = temp0;
            }

            // Same treatment for the real M-Bus objects. The virtual objects in
            // _enabledMbusErrorObjects get no conversion index here.
            for (int i = 0; i < this.mExternal._enabledMbusObjects.Count; i++)
            {
                int indexConvertion = (int)Jalvirix.DEFAULTS.DEFAULT_INDEX_VALUE;
                if ((this.mExternal._enabledMbusObjects[i].filterIDs.Count > 0) || (this.mExternal._enabledMbusObjects[i].operationIDs.Count > 0))
                {
                    indexConvertion = JalvirixConversion.CreateConversionList(this.mExternal._enabledMbusObjects[i].filterIDs,
                        this.mExternal._enabledMbusObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }
                MBUSObject temp2 = this.mExternal._enabledMbusObjects[i];
                temp2.conversionID = (short)indexConvertion;
                this.mExternal._enabledMbusObjects[i] = temp2;
            }
        }
        /// <summary>
        /// Needed actions after exportation
        /// </summary>
        public override void PostXBLActions()
        { }
        /// <summary>
        /// Look for material license from application -v
        /// </summary>
        /// <param name="appLicense">application license string</param>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Parsed before the license type is checked, so a non-numeric string throws
            // FormatException even when no limits would change.
            int auxLicenseType = Convert.ToInt32(appLicense);

            // Each known tier sets all five limits. For example, KNX_MBUS_10 allows 250 objects,
            // 250 group addresses, the 250-tier association count and 10 devices. An unknown tier
            // sets every limit to -1, which CheckLicense treats as no limit.
            if (this.licenseType == (int)MATERIAL_TYPE.HARDWARE)
            {
                switch (auxLicenseType)
                {
                    case (int)IBOX_KNX_MBUS_LICENSE.KNX_MBUS_10:
                        this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250;
                        this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250;
                        this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_250;
                        this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_10;
                        this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250;
                        break;
                    case (int)IBOX_KNX_MBUS_LICENSE.KNX_MBUS_20:
                        this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500;
                        this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500;
                        this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_500;
                        this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_20;
                        this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500;
                        break;
                    case (int)IBOX_KNX_MBUS_LICENSE.KNX_MBUS_60:
                        this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500;
                        this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500;
                        this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_1500;
                        this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_60;
                        this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500;
                        break;
                    case (int)IBOX_KNX_MBUS_LICENSE.KNX_MBUS_120:
                        this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000;
                        this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000;
                        this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_3000;
                        this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000;
                        this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_120;
                        break;
                    default:
                        this.mInternal.maxObjects = -1;
                        this.mInternal.maxGAddress = -1;
                        this.mInternal.maxAssociations = -1;
                        this.mExternal.maxObjects = -1;
                        this.mExternal.maxDevices = -1;
                        break;
                }
            }
        }
        /// <summary>
        /// Set own license from combo box selection
        /// </summary>
        /// <param name="selectedIndex">selected index</param>
        /// <param name="deviceLicense">Optional device license</param>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Combo indexes 1 to 4 choose the same four tiers as KNX_MBUS_10, _20, _60 and _120.
            // Index 0 or any other value clears every limit. If a device license is then supplied,
            // UpdateProjectLicense may restore limits, but only when licenseType is HARDWARE.
            switch (selectedIndex)
            {
                case 1:
                    this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250;
                    this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250;
                    this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_250;
                    this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_10;
                    this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250;
                    break;
                case 2:
                    this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500;
                    this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500;
                    this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_500;
                    this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_20;
                    this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500;
                    break;
                case 3:
                    this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500;
                    this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500;
                    this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_1500;
                    this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_60;
                    this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500;
                    break;
                case 4:
                    this.mInternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000;
                    this.mInternal.maxGAddress = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000;
                    this.mInternal.maxAssociations = (int)IBOX_KNX_MBUS_ASSOCIATIONS.IBOX_KNX_MBUS_3000;
                    this.mExternal.maxObjects = (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000;
                    this.mExternal.maxDevices = (int)IBOX_KNX_MBUS_UNITS.IBOX_KNX_MBUS_120;
                    break;
                default:
                    this.mInternal.maxObjects = -1;
                    this.mInternal.maxGAddress = -1;
                    this.mInternal.maxAssociations = -1;
                    this.mExternal.maxObjects = -1;
                    this.mExternal.maxDevices = -1;
                    if (deviceLicense != null)
                    {
                        this.UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        public override int GetActiveSignals()
        {
            // Counts every KNX object with commEnabled, including virtual and general ones. Unlike
            // PreXBLActions, it ignores whether the M-Bus device is enabled.
            int count = 0;
            foreach (var item in this.mInternal._knxObjects)
            {
                if (item.commEnabled)
                {
                    count += 1;
                }
            }
            return count;
        }

        public override int GetMaxSignals()
        {
            // Returns -1 when no license limit applies.
            return this.mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string license)
        {
            // Keys here are IBOX_KNX_MBUS_SIGNALS values, not the IBOX_KNX_MBUS_LICENSE values
            // that UpdateProjectLicense switches on. Non-numeric text throws FormatException, and
            // an unmatched number gives "-".
            switch (Convert.ToInt32(license))
            {
                case (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_100:
                    return "Max GA=100 / Max Associations=200";
                case (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_250:
                    return "Max GA=250 / Max MBUS Meters=10";
                case (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_500:
                    return "Max GA=600 / Max MBUS Meters=20";
                case (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_1500:
                    return "Max GA=1200 / Max MBUS Meters=60";
                case (int)IBOX_KNX_MBUS_SIGNALS.IBOX_KNX_MBUS_3000:
                    return "Max GA=3000 /  Max MBUS Meters=120";
                default:
                    return "-";
            }
        }

        private void UpdateSignals(object sender, EventArgs e) {
            // Replaces the sender with an empty string. Subscribers get no reference to the KNX
            // protocol object.
            this.UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // Throws InvalidCastException if a protocol raises its cell-update event with anything
            // other than a CellModification.
            CellModification cm = (CellModification)sender;
            this.UpdateThisSignalGridView(cm, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e) {
            AutoEnumColMainHandler(sender, e);
        }
        /// <summary>
        /// Additional checkings of data grid view rows
        /// </summary>
        /// <param name="dataGridViewRow">selected row</param>
        /// <param name="colIndexChanged">column indexhcange</param>
        /// <param name="rowIndex">row index</param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int colIndexChanged, int rowIndex = -1)
        {
            // The INDEX cell holds a 1-based object number. Subtracting one gives the position in
            // _knxObjects, which stays correct even when the grid is sorted or filtered and the
            // visual row differs.
            int rowIndexFiltered = Convert.ToInt32(dataGridViewRow.Cells[(int)SIGNALS_COLS.INDEX].Value) - 1;

            // The five KNX flag cells are locked on every row. Their values are changed through
            // GetButtonValue and accepted or refused by CheckThisValue, not by typing.
            dataGridViewRow.Cells[this.mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.COL_R].ReadOnly = true;

            dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_CODE].ReadOnly = true;

            // Virtual rows also lock the device and register cells, and the cell just past the
            // M-Bus columns, which is the conversions button added by PopulateExtraParameters.
            if (this.mInternal._knxObjects[rowIndexFiltered].isVirtual)
            {
                dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_REGISTER].ReadOnly = true;
                dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.columnsCount].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            
            try
            {
                // Builds rows by position: KNX cells, then M-Bus cells, then the conversions cell,
                // so cell indexes match columnsInternal plus columnsExternal plus one.
                for (int i = 0; i < this.mInternal.objectsCount; i++)
                {
                    DataGridViewRow datarow = new DataGridViewRow();

                    this.mInternal.PopulateRow(ref datarow, i);
                    this.mExternal.PopulateRow(ref datarow, i);
                    this.PopulateExtraParameters(ref datarow, i);

                    Color color2paint;
                    // Text colour depends only on whether the row's M-Bus device is enabled.
                    if (this.mExternal.IsEnabledDevice(this.mExternal._mbusObjects[i]))
                    {
                        color2paint = JalvirixColors.FORE_CELL_ENABLED;
                    }
                    else
                    {
                        color2paint = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    foreach (DataGridViewCell item in datarow.Cells)
                    {
                        // Background priority is general, then virtual, then a true value in cell
                        // 1. If none of these applies, the cell keeps its default style.
                        if (this.mInternal._knxObjects[i].isGeneral)
                        {
                            item.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (this.mInternal._knxObjects[i].isVirtual)
                        {
                            item.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(datarow.Cells[1].Value))
                        {
                            item.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        item.Style.ForeColor = color2paint;
                    }
                    
                    // The row is added before CheckThisRowSpecific runs. Because DataGridViewRow
                    // is a reference type, the read-only flags set there still apply to the row
                    // held in the list.
                    rows.Add(datarow); 
                    datarow = CheckThisRowSpecific(datarow, -1, rows.Count - 1);                   
                }
            }
            catch (Exception ex)
            {
                // Any failure on any row discards every row built so far, so the grid shows
                // nothing rather than a partial list. Application.OpenForms must contain at least
                // one form for the message box owner.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                rows.Clear();
            }
            return rows;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell c = new DataGridViewTextButtonCell();
            // Runs on click, long after this method has returned. It overwrites the captured i
            // with the number in cell 0 of the selected row, so it edits whichever object is
            // selected at that time. The sender's grandparent must be the DataGridView.
            c = new DataGridViewTextButtonCell()
            {
                /* This event handler is raised after the DataGridView internally responds to the ButtonClick or KeyDown event. These events occur when:
                 * A cell in the TextButtonColumn has focus and the user clicks its button with the mouse
                 * A cell in the TextButtonColumn has focus, the cell is in edit mode, the button has focus and the user types a ‘space’ or ‘enter’ key
                 * A cell in the TextButtonColumn has focus and the user types a ‘space’ or ‘enter’ key*/
                ButtonClickHandler = (o, e) => {
                    DataGridViewCell selectedCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(selectedCell.OwningRow.Cells[0].Value) - 1;
                    // The dialog works on ConversionObject copies. The real objects change only
                    // when saveResults is true, and then both sides are replaced together.
                    ConversionObject temp1 = JalvirixConversion.GetConversionObject(this.mInternal._knxObjects[i]);
                    ConversionObject temp2 = JalvirixConversion.GetConversionObject(this.mExternal._mbusObjects[i]);
                    using (frmSelectConversion fscform = new frmSelectConversion(this.mFilters, this.mOperations, temp1, temp2,
                        INTERNAL_PROTOCOLS.KNX, EXTERNAL_PROTOCOLS.MBUS))
                    {
                        fscform.ShowDialog();
                        if (fscform.saveResults)
                        {
                            this.mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(this.mInternal._knxObjects[i], fscform.InternalObject);
                            this.mExternal._mbusObjects[i] = JalvirixConversion.ReplaceConversions(this.mExternal._mbusObjects[i], fscform.ExternalObject);
                            // Same labelling rule as when the cell is created: "Enabled" if either
                            // side has any filter or operation, otherwise "-".
                            if ((fscform.InternalObject.filterIDs.Count != 0) || (fscform.InternalObject.operationIDs.Count != 0))
                            {
                                e.Text = "Enabled";
                            }
                            else if ((fscform.ExternalObject.filterIDs.Count != 0) || (fscform.ExternalObject.operationIDs.Count != 0))
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            this.UpdateNeedSave("", e);
                        }
                    }
                    // Set whether or not the dialog saved, so the grid does no further processing
                    // of the click.
                    e.Handled = true;
                }
            };
            // Initial label, using the rule the click handler reapplies after each save.
            if ((this.mInternal._knxObjects[i].filterIDs.Count != 0) || (this.mInternal._knxObjects[i].operationIDs.Count != 0))
            {
                c.Value = "Enabled";
            }
            else if ((this.mExternal._mbusObjects[i].filterIDs.Count != 0) || (this.mExternal._mbusObjects[i].operationIDs.Count != 0))
            {
                c.Value = "Enabled";
            }
            else
            {
                c.Value = "-";
            }

            row.Cells.Add(c);

            // Virtual rows cannot open the conversions dialog.
            if (this.mInternal._knxObjects[i].isVirtual)
            {
                c.ReadOnly = true;
            }
        }

        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempWrapKNX = new DataGridViewRow();
            // Uses the INDEX cell, not rowIndex, to find the objects, so a sorted grid still
            // updates the right pair.
            int rowIndexFiltered = Convert.ToInt32(oldDataRow.Cells[(int)SIGNALS_COLS.INDEX].Value) - 1;
            for (int i = 0; i < this.columnsInternal; i++)
            {
                // Each cell is cloned and then its Value is copied explicitly. Each protocol gets
                // a row whose cell 0 is its own first column, matching what SaveThisRow expects.
                DataGridViewCell cellIrow = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cellIrow.Value = oldDataRow.Cells[i].Value;
                tempWrapKNX.Cells.Add(cellIrow);
            }
            this.mInternal.SaveThisRow(tempWrapKNX, rowIndexFiltered);
            
            DataGridViewRow tempWrapExt = new DataGridViewRow();
            for (int i = this.columnsInternal; i < (this.columnsInternal + this.columnsExternal); i++)
            {
                DataGridViewCell cellIrow = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cellIrow.Value = oldDataRow.Cells[i].Value;
                tempWrapExt.Cells.Add(cellIrow);
            }
            this.mExternal.SaveThisRow(tempWrapExt, rowIndexFiltered);
        }

        /// <summary>
        /// Creates a DataGridViewRow with initial values
        /// </summary>
        /// <param name="indexRow">row index whom insert after, -1 for not</param>
        /// <returns></returns>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();

            // Append path. The new pair takes configID equal to the current count, with KNX type
            // "9.x", M-Bus device 255 and code MEASURE, and a populated row is returned. An insert
            // index is ignored when the list is empty.
            if ((indexRow == -1) || (this.mInternal._knxObjects.Count == 0))
            {
                this.mInternal.CreateKNXObject(this.mInternal._knxObjects.Count, this.mInternal._knxObjects.Count, "9.x", "", false, true, false, false, true, true, 3, 0, null, "");
                this.mInternal.objectsCount++;
                this.mExternal.CreateMBUSObject(this.mExternal._mbusObjects.Count, this.mExternal._mbusObjects.Count, 255, MBUSCode.MEASURE, 0, false, false, false);
                this.mExternal.objectsCount++;

                // Initial creation
                row = new DataGridViewRow();
                this.mInternal.PopulateRow(ref row, this.mExternal.objectsCount - 1);
                this.mExternal.PopulateRow(ref row, this.mInternal.objectsCount - 1);
                this.PopulateExtraParameters(ref row, this.mInternal.objectsCount - 1);
            }
            else
            {
                // Insert path. Later configIDs are shifted first so newConfigID, one past the
                // configID at indexRow, is free. The new pair is appended and then moved into
                // place by the sort. This path returns an empty row, so the caller must rebuild
                // the grid.
                this.mInternal.IncrementIdxConfig(indexRow, 1);
                this.mExternal.IncrementIdxConfig(indexRow, 1);

                int newConfigID = this.mInternal._knxObjects[indexRow].configID + 1;
                this.mInternal.CreateKNXObject(newConfigID, newConfigID, "9.x", "", false, true, false, false, true, true, 3, 0, null, "");
                this.mInternal.objectsCount++;
                this.mExternal.CreateMBUSObject(newConfigID, newConfigID, 255, MBUSCode.MEASURE, 0, false, false, false);
                this.mExternal.objectsCount++;
                // OrderBy to make sure the indexes match the order of the objects lists
                this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.configID).ToList();
                this.mExternal._mbusObjects = this.mExternal._mbusObjects.OrderBy(o => o.configID).ToList();
                                
                row = new DataGridViewRow();
            }
            return row;
        }

        public override void CreateRows(int count, int indexRow = -1)
        {
            // "indexRow" is the row on which to create after
            if (indexRow != -1)
            {
                // Does nothing when indexRow is -1. For example, if the object at indexRow has
                // configID 1 and count is 3, the shift makes room and the new pairs take configIDs
                // 2, 3 and 4, placed by the sorts below.
                this.mInternal.IncrementIdxConfig(indexRow, count);
                this.mExternal.IncrementIdxConfig(indexRow, count);

                int startConfigID = this.mInternal._knxObjects[indexRow].configID + 1;
                for (int i = startConfigID; i < (startConfigID + count); i++)
                {
                    this.mInternal.CreateKNXObject(i, i, "9.x", "", false, true, false, false, true, true, 3, 0, null, "");
                    this.mInternal.objectsCount++;
                    this.mExternal.CreateMBUSObject(i, i, 255, MBUSCode.MEASURE, 0, false, false, false);
                    this.mExternal.objectsCount++;
                }
                this.mInternal._knxObjects = this.mInternal._knxObjects.OrderBy(x => x.configID).ToList();
                this.mExternal._mbusObjects = this.mExternal._mbusObjects.OrderBy(o => o.configID).ToList();
            }
        }
        /// <summary>
        /// Delete signal of the specified index
        /// </summary>
        /// <param name="index">configID index</param>
        public override void DeleteObject(int index)
        {
            // index is a list position and is removed from both lists. configID and externalID are
            // then set to list position on both sides, so the ids stay contiguous. For example,
            // deleting 1 from 0..3 renumbers the old 2 and 3 to 1 and 2.
            this.mInternal._knxObjects.RemoveAt(index);
            this.mExternal._mbusObjects.RemoveAt(index);
            this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
            this.mExternal.objectsCount = this.mExternal._mbusObjects.Count;
            for (int i = 0; i < this.mInternal._knxObjects.Count; i++)
            {
                KNXComObject temp = this.mInternal._knxObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                this.mInternal._knxObjects[i] = temp;
            }
            for (int i = 0; i < this.mExternal._mbusObjects.Count; i++)
            {
                MBUSObject temp = this.mExternal._mbusObjects[i];
                temp.configID = (short)i;
                temp.externalID = (short)i;
                this.mExternal._mbusObjects[i] = temp;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // Only the KNX object's flag is checked. The import copies isFixed, isVirtual and
            // isGeneral from the M-Bus object onto the KNX object, which keeps the two in
            // agreement.
            if (this.mInternal._knxObjects[index].isFixed)
            {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (this.mInternal._knxObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (this.mInternal._knxObjects[index].isGeneral)
            {
                return true;
            }
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Returns black for enabled devices, whereas PopulateSignalsGridView paints enabled
            // rows with JalvirixColors.FORE_CELL_ENABLED.
            if (!this.mExternal.IsEnabledDevice(this.mExternal._mbusObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }
        /// <summary>
        /// Swap two objects without changing the external indexes
        /// </summary>
        /// <param name="index">Object to swap</param>
        /// <param name="moveDown">direction of moving</param>
        public override void MoveRow(int index, bool moveDown)
        {
            // Swaps a pair with its neighbour on both sides and sets configID and externalID to
            // each object's new position. For example, moving index 2 down gives it 3 and gives
            // the old row 3 the value 2. The neighbour must exist, because index 0 moving up or
            // the last index moving down throws ArgumentOutOfRangeException.
            KNXComObject currentObjectK = this.mInternal._knxObjects[index];
            MBUSObject currentObjectM = this.mExternal._mbusObjects[index];

            KNXComObject nextObjectK;
            MBUSObject nextObjectM;
            // We have to change the order but not the externalID's
            if (moveDown)
            {
                nextObjectK = this.mInternal._knxObjects[index + 1];
                currentObjectK.configID += 1;
                currentObjectK.externalID = currentObjectK.configID;
                nextObjectK.configID -= 1;
                nextObjectK.externalID = nextObjectK.configID;

                nextObjectM = this.mExternal._mbusObjects[index + 1];
                currentObjectM.configID += 1;
                currentObjectM.externalID = (short)currentObjectM.configID;
                nextObjectM.configID -= 1;
                nextObjectM.externalID = (short)nextObjectM.configID;

                this.mInternal._knxObjects[index] = nextObjectK;
                this.mInternal._knxObjects[index + 1] = currentObjectK;

                this.mExternal._mbusObjects[index] = nextObjectM;
                this.mExternal._mbusObjects[index + 1] = currentObjectM;
            }
            else
            {
                nextObjectK = this.mInternal._knxObjects[index - 1];
                currentObjectK.configID -= 1;
                currentObjectK.externalID = currentObjectK.configID;
                nextObjectK.configID += 1;
                nextObjectK.externalID = nextObjectK.configID;

                nextObjectM = this.mExternal._mbusObjects[index - 1];
                currentObjectM.configID -= 1;
                currentObjectM.externalID = (short)currentObjectM.configID;
                nextObjectM.configID += 1;
                nextObjectM.externalID = (short)nextObjectM.configID;

                this.mInternal._knxObjects[index] = nextObjectK;
                this.mInternal._knxObjects[index - 1] = currentObjectK;

                this.mExternal._mbusObjects[index] = nextObjectM;
                this.mExternal._mbusObjects[index - 1] = currentObjectM;
            }
        }
        /// <summary>
        /// Checks for the project is ok to proceed with exportation
        /// </summary>
        /// <param name="firstError">First error index on the project</param>
        /// <returns>Error type</returns>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Runs parameter checks, then license limits, then per-object checks, and returns at
            // the first failure. License messages append the limit that was exceeded, for example
            // error_maxGA followed by 250.
            if (!this.CheckMBUSParams())
            {
                return "Error checking MBUS parameters";
            }
            string check = this.CheckLicense();
            if (check == ERROR_MAXOBJECTS)
            {
                return Properties.Resources.error_maxObjects + this.mInternal.maxObjects.ToString();
            }
            if (check == ERROR_MAXDEVICES)
            {
                return Properties.Resources.error_mbus_maxDevices + this.mExternal.maxDevices.ToString();
            }
            if (check == ERROR_MAXGA)
            {
                return Properties.Resources.error_maxGA + this.mInternal.maxGAddress.ToString();
            }
            if (check == ERROR_MAXASSOCIATIONS)
            {
                return Properties.Resources.error_maxAssociations + this.mInternal.maxAssociations.ToString();
            }

            // Success depends on firstError, not on the string: "0" is returned when firstError is
            // still -1 after the checks. Callers should therefore pass -1 in.
            check = this.CheckObjects(ref firstError);
            if (firstError == -1)
            {
                return "0";
            }
            else
            {
                return check;
            }
        }

        private bool CheckMBUSParams()
        {
            return true;
        }

        /// <summary>
        /// Drops filter and operation references whose id is beyond the last index of mFilters or
        /// mOperations. Loops run backwards so RemoveAt does not shift entries still to be visited.
        /// For example, with three filters, ids [1, 4, 2] become [1, 2]. The remaining ids are not
        /// renumbered.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            // First the internal objects
            for (int i = 0; i < this.mInternal._knxObjects.Count; i++)
            {
                KNXComObject temp = this.mInternal._knxObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > (this.mFilters.Count - 1))
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].id > (this.mOperations.Count - 1))
                    {
                        temp.operationIDs.RemoveAt(j - 1);
                    }
                }
                this.mInternal._knxObjects[i] = temp;
            }

            // Second the external objects
            for (int i = 0; i < this.mExternal._mbusObjects.Count; i++)
            {
                MBUSObject temp = this.mExternal._mbusObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > (this.mFilters.Count - 1))
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.operationIDs.Count; j > 0; j--)
                {
                    if (temp.operationIDs[j - 1].id > (this.mOperations.Count - 1))
                    {
                        temp.operationIDs.RemoveAt(j - 1);
                    }
                }
                this.mExternal._mbusObjects[i] = temp;
            }
        }
        
        public override Form LoadInternalForm()
        {
            // The base class supplies the form. Clearing TopLevel lets it be hosted inside another
            // control, and Dock Fill makes it take the host's whole area.
            frmInternalKNX internalForm = (frmInternalKNX)GetInternalForm();
            internalForm.UpdateInfo += new EventHandler(UpdateInfoInternal);
            // internalForm settings
            internalForm.TopLevel = false;
            internalForm.AutoScroll = true;
            internalForm.Dock = DockStyle.Fill;

            return internalForm;
        }
        public override Form LoadExternalForm()
        {
            // Device changes, register additions, timeouts and update stops from the M-Bus form
            // all come back to the handlers below, which keep the object lists in step with the
            // device list.
            frmExternalMBUS externalForm = (frmExternalMBUS)GetExternalForm();
            externalForm.UpdateInfo += new EventHandler(UpdateInfoExternal);
            externalForm.ModifyDevice += new EventHandler<MyEventArgs>(ModifyDevice);
            externalForm.RemoveDevice += new EventHandler<MyEventArgs>(RemoveDevice);
            externalForm.AddDevice += new EventHandler<MyEventArgs>(AddDevice);
            externalForm.InitializeDevices += new EventHandler<MyEventArgs>(InitializeDevices);
            externalForm.AddRegisters += new EventHandler<MyEventArgs>(AddRegisters);
            externalForm.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);
            externalForm.ManageTimeouts += ManageTimeouts;
            // externalForm settings
            externalForm.TopLevel = false;
            externalForm.AutoScroll = true;
            externalForm.Dock = DockStyle.Fill;

            return externalForm;
        }

        /// <summary>
        /// Checks the CheckProject service
        /// </summary>
        /// <param name="firstError">First detected error</param>
        /// <returns>Error code</returns>
        private string CheckObjects(ref int firstError)
        {
            // Checks only objects whose KNX side has commEnabled, and it does not check device
            // enable state. M-Bus objects are matched through _knxObjects[x.configID], which
            // requires configID to equal list position.
            List<KNXComObject> objectsK = this.mInternal._knxObjects.Where(x => x.commEnabled).ToList();
            List<MBUSObject> objectsM = this.mExternal._mbusObjects
                .Where(x => this.mInternal._knxObjects[x.configID].commEnabled).ToList();
            for (int i = 0; i < objectsK.Count; i++)
            {
                // KNX objects are checked before M-Bus objects, and the first result that is not
                // "0" is returned.
                string error = this.mInternal.CheckProjectObjects(objectsK[i], ref firstError);
                if (error != "0")
                {
                    return error;
                }
            }
            for (int i = 0; i < objectsM.Count; i++)
            {
                string error = this.mExternal.CheckProjectObjects(objectsM[i], ref firstError);
                if (error != "0")
                {
                    return error;
                }
            }
            return "0";
        }

        private string CheckLicense()
        {
            // Rebuilds the enabled lists without regard to device state. Here a KNX externalID is
            // its own enabled position, unlike PreXBLActions. Group addresses and associations are
            // mounted after this rebuild so they reflect enabled objects.
            this.mInternal._enabledKnxObjects = new List<KNXComObject>();
            this.mExternal._enabledMbusObjects = new List<MBUSObject>();
            this.mExternal._enabledDevices = new List<MBUSDevice>();
            for (int i = 0; i < this.mInternal._knxObjects.Count; i++)
            { 
                if (this.mInternal._knxObjects[i].commEnabled)
                {
                    KNXComObject temp = this.mInternal._knxObjects[i];
                    temp.externalID = (short)this.mInternal._enabledKnxObjects.Count;
                    this.mInternal._enabledKnxObjects.Add(temp);
                    this.mExternal._enabledMbusObjects.Add(this.mExternal._mbusObjects[i]);
                }
            }
            this.mInternal.MountGroupAddressesObject();
            // Limits are checked in a fixed order: group addresses, associations, objects,
            // devices. -1 disables a check. For example, with maxGAddress 250 and 251 addresses,
            // MAXGA is returned before associations are even mounted.
            if (this.mInternal.maxGAddress != -1)
            {
                if (this.mInternal._groupAddresses.Count > this.mInternal.maxGAddress)
                {
                    return ERROR_MAXGA;
                }
            }
            this.mInternal.MountAssociationsObject();
            if (this.mInternal.maxAssociations != -1)
            {
                if (this.mInternal._associations.Count > this.mInternal.maxAssociations)
                {
                    return ERROR_MAXASSOCIATIONS;
                }
            }

            // Look for enabled devices
            for (int i = 0; i < this.mExternal._mbusDevices.Count; i++)
            {
                // A device counts only if it is enabled and at least one enabled object has
                // deviceIndex equal to the device's list position i.
                if ((this.mExternal._enabledMbusObjects.FindIndex(x => x.deviceIndex == i) != -1) && this.mExternal._mbusDevices[i].enabled)
                {
                    this.mExternal._enabledDevices.Add(this.mExternal._mbusDevices[i]);
                }
            }

            if (this.mInternal.maxObjects != -1)
            {
                // Compares both object counts against their own limits, but the test runs only
                // when mInternal.maxObjects is set.
                if (this.mInternal._enabledKnxObjects.Count > this.mInternal.maxObjects || this.mExternal._enabledMbusObjects.Count > this.mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }
            if (this.mExternal.maxDevices != -1 && this.mExternal._enabledDevices.Count > this.mExternal.maxDevices)
            {
                return ERROR_MAXDEVICES;
            }

            // Only after every limit passes are the M-Bus lists cleared. _enabledKnxObjects,
            // _groupAddresses and _associations keep what was built, and an early return leaves
            // all lists filled.
            this.mExternal._enabledMbusObjects.Clear();
            this.mExternal._enabledDevices.Clear();
            this.mExternal._enabledDevices.Clear();

            return "OK";
        }
        /// <summary>
        /// Outside called from Send command of the application Widget
        /// </summary>
        /// <param name="line">new value of the signal</param>
        /// <param name="id">configID index</param>
        /// <param name="value">new value</param>
        /// <param name="idProtocol">id of the Protocol</param>
        /// <param name="optParam1">optional parameter depending on the Protocol: index for MDM-DL, priority for KNX</param>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // Lines starting with "0" are KNX and all others M-Bus. For example,
            // "0KX:000A0C01=21.5\r\n" gives object number 0x000A, which is _enabledKnxObjects[9],
            // and the value 21.5. That list must already be filled by PreXBLActions or
            // CheckLicense. Any exception logs and sets id and value to -1.
            try
            {
                if (line.StartsWith("0"))
                {
                    // Runs twice so a "\r\n" ending loses both characters.
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    string[] subs = line.Split('=');
                    string[] firstSplit = subs[0].Split(':');
                    // we need to get the information from the header of the command
                    string cadena = firstSplit[1];
                    // Text after the first ':' and before '=' must be at least eight hex digits.
                    // The first four give the 1-based enabled position.
                    int idTemp1 = Int32.Parse(cadena.Substring(0, 4), NumberStyles.HexNumber);    // Object index
                    int idTemp2 = Int32.Parse(cadena.Substring(4, 4), NumberStyles.HexNumber);    // Object value (value, time in seconds, etc.)
                    idTemp1--;
                    id = this.mInternal._enabledKnxObjects[idTemp1].configID;
                    // "f" or an empty value gives DEFAULT_NUMERIC_VALUE, per the existing comment
                    // avoiding a group write.
                    if ((subs[1] == "f") || (subs[1] == ""))
                    {
                        value = (float)Jalvirix.DEFAULTS.DEFAULT_NUMERIC_VALUE;   // This avoids the group write
                    }
                    else
                    {
                        // We may get something like subs[1] = "69;203.0.113.18;44014"
                        string value2put = subs[1].Split(';')[0];
                        // For "inf" the method returns with id already set and value unchanged, so
                        // the caller receives the configID with whatever value it passed in.
                        if (value2put == "inf")
                        {
                            return;
                        }
                        // Only the text before the first ';' is parsed, using the invariant
                        // culture so '.' is the decimal separator whatever the machine's locale.
                        value = float.Parse(value2put, CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                // M-Bus Object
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
                    string[] subs = line.Split('=');
                    string[] firstSplit = subs[0].Split(':');
                    // The whole header after ':' must parse as hex. Text that is not hex throws
                    // and is handled like any other failure, id and value -1.
                    int devIdx = Int32.Parse(firstSplit[1], NumberStyles.HexNumber) - 1;
                    // we need to get the information from the header of the command
                    id = this.mExternal.GetConfigIndexFromDiagnostic(firstSplit[1]);
                    // We need to look for if is an error or a value
                    if ((subs[1] == "f") || (subs[1] == ""))
                    {
                        value = (float)Jalvirix.DEFAULTS.DEFAULT_NUMERIC_VALUE;   // This avoids the group write
                    }
                    else
                    {
                        // We may get something like subs[1] = "69;203.0.113.18;44014"
                        string value2put = subs[1].Split(';')[0];
                        if (value2put == "inf")
                        {
                            return;
                        }
                        value = float.Parse(value2put, CultureInfo.InvariantCulture.NumberFormat);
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
        
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string result = "";
            try
            {
                // KNX TYPES
                if (columnIndex == (int)SIGNALS_COLS.STATUS)
                {
                    // The STATUS column produces a KNX line for _knxObjects[id]. Any other column
                    // produces an M-Bus line addressed by the diagnostic index of the object's
                    // configID. An empty result from either builder returns "" without a prefix.
                    string restOfLine = JalvirixKNX.CreateSignalViewerLineNoPrefix(this.mInternal._knxObjects[id], rowIndex, value);
                    if (restOfLine == "")      // Could occur
                    {
                        return "";
                    }
                    result = "0KX:" + restOfLine;
                }
                else
                {
                    result = JalvirixMBUS.CreateSignalViewerLineNoPrefix(this.mExternal._mbusObjects[id], this.mExternal.GetDiagnosticIndex(this.mExternal._mbusObjects[id]
                        .configID), value);
                    if (result == "")      // Could occur
                    {
                        return "";
                    }
                    result = "1MU:" + result;
                }
                return result;
            }
            catch (Exception e)
            {
                // Errors are logged and "" is returned, so callers must treat an empty line as
                // nothing to send.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            string line;

            try
            {
                if (columnIndex == (int)SIGNALS_COLS.STATUS)
                {
                    // Builds "0KX:" followed by xblRealIndex plus one as 4 hex digits, then the
                    // sending group address as 4 hex digits, then "?". For example, 9 and 0x0C01
                    // give "0KX:000A0C01?". PadLeft never truncates, so values above 0xFFFF give
                    // more digits.
                    string indexCom = (xblRealIndex + 1).ToString("X");
                    indexCom = indexCom.PadLeft(4, '0');

                    string group;
                    KNXComObject knxObj = this.mInternal._knxObjects[objectIndex];
                    group = knxObj.sendingAddress.address.ToString("X");
                    group = group.PadLeft(4, '0');
                    line = "0KX:" + indexCom + group + "?";
                }
                else
                {
                    // M-Bus queries use the diagnostic index for objectIndex in place of the grid
                    // position.
                    string indexCom = this.mExternal.GetDiagnosticIndex((int)objectIndex);
                    line = "1MU:" + indexCom + "?";
                }
                return line;
            }
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // Element 0 is the KNX query and element 1 the M-Bus query for the same object. On
                // any failure both are "".
                string[] lines = new string[2];
                // KNX Object
                string indexCom = (xblRealIndex + 1).ToString("X");
                indexCom = indexCom.PadLeft(4, '0');
                string group;
                KNXComObject knxObj = this.mInternal._knxObjects[id];
                group = knxObj.sendingAddress.address.ToString("X");
                group = group.PadLeft(4, '0');

                lines[0] = "0KX:" + indexCom + group + "?";

                // M-BUS Object
                string indexCom2 = this.mExternal.GetDiagnosticIndex(id);

                lines[1] = "1MU:" + indexCom2 + "?";
                return lines;
            }
            catch (Exception e)
            {
                string[] lines = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return lines;
            }
        }

        /// <summary>
        /// Populates the project objects from the rows of an imported grid
        /// </summary>
        /// <param name="dgv_excel">DataGridView with the grid view</param>
        /// <param name="addSignals">True for add, false for replace</param>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Shallow snapshots of both lists are kept so a failure can restore the project
            // exactly as it was.
            this.mInternal._knxObjectsForRestore = new List<KNXComObject>();
            this.mInternal._knxObjectsForRestore = this.mInternal._knxObjects.ToList();
            this.mExternal._mbusObjectsForRestore = new List<MBUSObject>();
            this.mExternal._mbusObjectsForRestore = this.mExternal._mbusObjects.ToList();
            int rowIndex = -1;
            try
            {
                // Add mode appends after the existing objects, with new indexes continuing from
                // objectsCount. Replace mode clears both lists first.
                if (addSignals)
                {
                    // Populate other signals only
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowIndex = i;
                        bool isGeneral = false;
                        // A blank code or device cell makes Value.ToString() throw, which aborts
                        // the whole import and restores the snapshot.
                        string code = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_CODE].Value.ToString();
                        string device = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_DEVICE].Value.ToString();
                        // A row is general when the code starts with "4" or "5", or starts with
                        // "0" with a device other than "-". Codes starting with "1", "2" or "3"
                        // are never general. This flag only goes into ExtractObjectInfoFromRow,
                        // because the flags stored on the KNX object are then copied from the
                        // M-Bus object.
                        if (!((code.StartsWith("0")) && (device == "-")) && !(code.StartsWith("1") || code.StartsWith("2") || code.StartsWith("3")) && (((code.StartsWith("0")) && (device != "-")) || code.StartsWith("4") || code.StartsWith("5")))
                        {
                            isGeneral = true;
                        }
                        KNXComObject knxObject = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, isGeneral);
                        MBUSObject mbusObject = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount);
                        // General is only for non KNX objects
                        knxObject.isGeneral = mbusObject.isGeneral;
                        knxObject.isVirtual = mbusObject.isVirtual;
                        knxObject.isFixed = mbusObject.isFixed;
                        this.mInternal._knxObjects.Add(knxObject);
                        this.mInternal.objectsCount += 1;
                        this.mExternal._mbusObjects.Add(mbusObject);
                        this.mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    this.mInternal._knxObjects.Clear();
                    this.mExternal._mbusObjects.Clear();
                    this.mInternal.objectsCount = 0;
                    this.mExternal.objectsCount = 0;
                    // Populate other signals only
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // Here rowIndex is i + 1, so the error message gives a 1-based row. The
                        // add branch reports i.
                        rowIndex = (i + 1);
                        bool isGeneral = false;
                        string code = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_CODE].Value.ToString();
                        string device = dgv_excel.Rows[i].Cells[this.mInternal.columnsCount + this.mExternal.COL_DEVICE].Value.ToString();
                        if (!((code.StartsWith("0")) && (device == "-")) && !(code.StartsWith("1") || code.StartsWith("2") || code.StartsWith("3")) && (((code.StartsWith("0")) && (device != "-")) || code.StartsWith("4") || code.StartsWith("5")))
                        {
                            isGeneral = true;
                        }
                        KNXComObject knxObject = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, isGeneral);
                        MBUSObject mbusObject = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount);
                        // General is only for non KNX objects
                        knxObject.isGeneral = mbusObject.isGeneral;
                        knxObject.isVirtual = mbusObject.isVirtual;
                        knxObject.isFixed = mbusObject.isFixed;
                        this.mInternal._knxObjects.Add(knxObject);
                        this.mInternal.objectsCount += 1;
                        this.mExternal._mbusObjects.Add(mbusObject);
                        this.mExternal.objectsCount += 1;
                    }
                }               
                // Counts are reset from list sizes before the grid is told to rebuild, and the
                // snapshots are emptied only on success.
                this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
                this.mExternal.objectsCount = this.mExternal._mbusObjects.Count;
                this.UpdateSignalsGridView("", new EventArgs());
                this.mInternal._knxObjectsForRestore.Clear();
                this.mExternal._mbusObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (rowIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + rowIndex.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Restores both lists from the snapshots and resets the counts, so a half-imported
                // table never remains.
                this.mInternal._knxObjects = this.mInternal._knxObjectsForRestore.ToList();
                this.mExternal._mbusObjects = this.mExternal._mbusObjectsForRestore.ToList();
                this.mInternal.objectsCount = this.mInternal._knxObjects.Count;
                this.mExternal.objectsCount = this.mExternal._mbusObjects.Count;
                this.mInternal._knxObjectsForRestore.Clear();
                this.mExternal._mbusObjectsForRestore.Clear();
            }
        }

        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation result = RowValidation.OK;
            // The row is split at columnsInternal, and each protocol validates only its own cells.
            DataGridViewRow rowD = new DataGridViewRow();
            for (int i = 0; i < this.columnsInternal; i++)
            {
                DataGridViewCell dcT = (DataGridViewCell)row.Cells[i].Clone();
                dcT.Value = row.Cells[i].Value;
                rowD.Cells.Add(dcT);
                dcT.ReadOnly = false;
            }
            result = mInternal.CheckThisExcelRow(rowD, out errorMessage);
            // The M-Bus side is validated only when the KNX side did not return ERROR. The larger
            // RowValidation value is returned. errorMessage holds the text of the last check run,
            // which is the M-Bus one whenever it runs.
            if (result != RowValidation.ERROR)
            {
                rowD = new DataGridViewRow();
                for (int i = this.columnsInternal; i < (this.columnsExternal + this.columnsInternal); i++)
                {
                    DataGridViewCell dcT = (DataGridViewCell)row.Cells[i].Clone();
                    dcT.Value = row.Cells[i].Value;
                    rowD.Cells.Add(dcT);
                    dcT.ReadOnly = false;
                }
                RowValidation resExt = mExternal.CheckThisExcelRow(rowD, out errorMessage);
                if (resExt > result)
                {
                    return resExt;
                }
            }
            return result;
        }

        // Handler of the event concerning internal protocol communications parameters
        private void UpdateInfoInternal(object sender, EventArgs e) 
        {
            Control sent = (Control)sender;
            bool needUpdate = false;
            // Dispatches on the control's Name, so renaming a control on the form silently stops
            // its updates. UpdateNeedSave is raised only when the stored value actually changes.
            switch (sent.Name)
            {
                case "tb_physicalAddress":
                    int newValue = JalvirixKNX.ConvertStringToPhysicalKNXAddress(sent.Text);
                    if (this.mInternal.physicalAddress != newValue)
                    {
                        needUpdate = true;
                        this.mInternal.physicalAddress = newValue;
                    }
                    break;
                case "cb_useExtAddresses":
                    CheckBox cb = (CheckBox)sent;

                    if (this.mInternal.useExtendedAddresses != cb.Checked)
                    {
                        needUpdate = true;
                        this.mInternal.useExtendedAddresses = cb.Checked;
                    }
                    break;
                default:
                    break;
            }

            if (needUpdate)
            {
                this.UpdateNeedSave(sender, e);
            }
        }

        private void ModifyDevice(object sender, EventArgs e) 
        {
            // Replaces the device at temp.index, so a device's index must equal its list position.
            // Args[0] decides whether save and refresh are requested.
            MBUSDevice temp = (MBUSDevice)sender;
            bool updateSave = (bool)((MyEventArgs)e).Args[0];
            this.mExternal._mbusDevices[temp.index] = temp;
            if (updateSave)
            {
                this.UpdateNeedSave("", e);
                this.UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Handler to stop updates in the signal viewer
        /// </summary>
        private void StopUpdate(object sender, EventArgs e) {
            // Relays the form's stop request as an empty-sender event.
            this.StopUpdateSignalsGridView("", e);
        }

        private void AddDevice(object sender, EventArgs e) { 
            bool updateSave;
            // The new device is appended and gets three virtual signals tied to temp.index before
            // the grid may be refreshed.
            MBUSDevice temp = (MBUSDevice)sender;
            this.mExternal._mbusDevices.Add(temp);
            updateSave = (bool)((MyEventArgs)e).Args[0];
            int idxCreated = temp.index;
            this.CreateVirtualErrorSignals(idxCreated);
            if (updateSave)
            {
                this.UpdateNeedSave("", e);
                this.UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Appends three pairs at the end of both lists, each KNX configID equal to the current
        /// count. They are a COMM_ERR alarm, a DEV_FORCE_READ start/stop and a DEV_STATUS counter,
        /// all bound to device idxCreated and marked virtual. Each pair raises both counts by one.
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {
            // Create Virtual signals for the COMM ERR events
            this.mInternal.CreateKNXObject(this.mInternal._knxObjects.Count, this.mInternal._knxObjects.Count, "1.005: alarm",
                "Comm Error Device " + idxCreated.ToString(), false, true, false, false, true, true, 3, 0, null, "", true, true);
            this.mInternal.objectsCount++;
            this.mExternal.CreateMBUSObject(this.mExternal._mbusObjects.Count, this.mExternal._mbusObjects.Count, idxCreated, MBUSCode.COMM_ERR, 0, true, true, false);
            this.mExternal.objectsCount++;

            // Create Virtual signals for the FORCE DEVICE READING events
            this.mInternal.CreateKNXObject(this.mInternal._knxObjects.Count, this.mInternal._knxObjects.Count, "1.010: start/stop",
                "Force reading Device " + idxCreated.ToString(), true, true, false, true, true, true, 3, 0, null, "", true, true);
            this.mInternal.objectsCount++;
            this.mExternal.CreateMBUSObject(this.mExternal._mbusObjects.Count, this.mExternal._mbusObjects.Count, idxCreated, MBUSCode.DEV_FORCE_READ, 0, true, true, false);
            this.mExternal.objectsCount++;

            // Create Virtual signals for the DEVICE STATUS events
            this.mInternal.CreateKNXObject(this.mInternal._knxObjects.Count, this.mInternal._knxObjects.Count, "5.010: counter pulses (0..255)",
                "Status M-BUS Device " + idxCreated.ToString(), false, true, false, false, true, true, 3, 0, null, "", true, true);
            this.mInternal.objectsCount++;
            this.mExternal.CreateMBUSObject(this.mExternal._mbusObjects.Count, this.mExternal._mbusObjects.Count, idxCreated, MBUSCode.DEV_STATUS, 0, true, true, false);
            this.mExternal.objectsCount++;
        }

        private void RemoveDevice(object sender, EventArgs e) {
            bool updateSave;
            MBUSDevice temp = (MBUSDevice)sender;
            updateSave = (bool)((MyEventArgs)e).Args[0];
            // "ToList" to avoid collection modification!
            List<MBUSObject> results = this.mExternal._mbusObjects.Where(x => x.isVirtual && (x.deviceIndex == temp.index)).ToList().OrderByDescending(y => y.configID).ToList();
            foreach (MBUSObject item in results)
            {
                this.DeleteObject(item.configID);
            }
            // Update Device indexes to every object after that
            this.mExternal.DeleteDevice(temp);
            // Remaining objects of the removed device lose their device binding. Higher device
            // indexes drop by one to match the shortened list. For example, removing device 1
            // moves objects on 2 to 1 and objects on 3 to 2.
            for (int i = 0; i < this.mExternal._mbusObjects.Count; i++)
            {
                MBUSObject temp2 = this.mExternal._mbusObjects[i];
                if (temp2.deviceIndex != (int)Jalvirix.DEFAULTS.DEFAULT_INDEX_VALUE)
                {
                    if (temp2.deviceIndex == temp.index)
                    {
                        temp2.deviceIndex = (int)Jalvirix.DEFAULTS.DEFAULT_INDEX_VALUE;
                    }
                    else
                    {
                        if (temp2.deviceIndex > temp.index)
                        {
                            temp2.deviceIndex -= 1;
                        }
                    }
                }
                this.mExternal._mbusObjects[i] = temp2;
            }
            if (updateSave)
            {
                this.UpdateNeedSave("", e);
                this.UpdateSignalsGridView("", e);
            }
        }

        private void InitializeDevices(object sender, EventArgs e) {
            // Args carry a mode flag, the registers that were read, and a count of devices read.
            // The device list is replaced by a copy of the sender's.
            List<MBUSDevice> devices = (List<MBUSDevice>)sender;
            MyEventArgs c = (MyEventArgs)e;
            bool mode = (bool)c.Args[0];
            List<MBUSRegister> readRegs = (List<MBUSRegister>)c.Args[1];
            int devicesRead = (int)c.Args[2];
            // Replace previous devices
            this.mExternal._mbusDevices = devices.ToList();

            // All virtual, non-general device signals are deleted, highest configID first, before
            // new ones are created for the new device list.
            List<MBUSObject> res = this.mExternal._mbusObjects.Where(x => (x.deviceIndex != -1)
                && x.isVirtual && !x.isGeneral).ToList();
                res = res.OrderByDescending(x => x.configID).ToList();
                foreach (MBUSObject item in res)
                {
                    this.DeleteObject(item.configID);
                }
            
            // Remove All regs from device
            res = this.mExternal._mbusObjects.Where(x => (x.deviceIndex != -1)
                && !x.isVirtual && !x.isGeneral).ToList();
            res = res.OrderByDescending(x => x.configID).ToList();

            // Remove previous registers from known devices
            if (mode)
            {
                foreach (MBUSObject item in res)
                {
                    this.DeleteObject(item.configID);
                }
            }
            else
            {
                if (devicesRead == 0)
                {
                    for (int i = 0; i < res.Count; i++)
                    {
                        MBUSObject temp = this.mExternal._mbusObjects[res[i].configID];
                        temp.deviceIndex = -1;
                        this.mExternal._mbusObjects[res[i].configID] = temp;
                    }
                }
            }
            // Create new devices
            for (int i = 0; i < this.mExternal._mbusDevices.Count; i++)
            {
                this.CreateVirtualErrorSignals(i);
            }
            // Populate new registers
            foreach (MBUSRegister item in readRegs)
            {
                // New registers are appended and bound to meterIndex plus devicesRead. For
                // example, meter 0 with devicesRead 2 goes to device 2.
                int newConfigID = this.mInternal._knxObjects.Count;
                this.mInternal.CreateKNXObject(newConfigID, newConfigID, "9.x", item.description, isCounter: false, commEnabled: true);
                this.mInternal.objectsCount++;
                this.mExternal.CreateMBUSObject(newConfigID, newConfigID, item.meterIndex + devicesRead, MBUSCode.MEASURE, item.regNum, false, false, false);
                this.mExternal.objectsCount++;
            }
            this.UpdateNeedSave("", e); // always save
            this.UpdateSignalsGridView("", e);
        }        

        private void ManageTimeouts(object sender, EventArgs e)
        {
            // Only a reported change marks the project as needing save.
            if (this.mExternal.ManageTimeoutsForm())
            {
                this.UpdateNeedSave("", e);
            }
        }

        private void AddRegisters(object sender, EventArgs e) {
            List<MBUSRegister> result = (List<MBUSRegister>)sender;
            // Registers are appended in ascending regNum order, with configIDs continuing from the
            // current count. Only UpdateNeedSave is raised here.
            foreach (MBUSRegister item in result.OrderBy(x => x.regNum).ToList())
            {
                int newConfigID = this.mInternal._knxObjects.Count;
                this.mInternal.CreateKNXObject(newConfigID, newConfigID, "9.x", item.description, isCounter: false, commEnabled: true);
                this.mInternal.objectsCount++;
                this.mExternal.CreateMBUSObject(newConfigID, newConfigID, item.meterIndex, MBUSCode.MEASURE, item.regNum, false, false, false);
                this.mExternal.objectsCount++;
            }
            this.UpdateNeedSave("", e); // always save
        }

        // Handler of the event concerning external protocol communications parameters
        private void UpdateInfoExternal(object sender, EventArgs e) 
        {
            Control sent = (Control)sender;
            bool needUpdate = false;
            // Each value is stored even when unchanged, and UpdateNeedSave is raised only when it
            // differs.
            switch (sent.Name)
            {
                case "nb_pollPeriod":
                    NumericUpDown nup = (NumericUpDown)sent;
                    if ((decimal)this.mExternal.timePolling != nup.Value)
                    {
                        needUpdate = true;
                    }
                    // The cast truncates the decimal, so 2.9 is stored as 2.
                    this.mExternal.timePolling = (int)nup.Value;
                    break;
                case "cb_contPolling":
                    CheckBox cb = (CheckBox)sent;
                    if (this.mExternal.continousPoll != cb.Checked)
                    {
                        needUpdate = true;
                    }
                    this.mExternal.continousPoll = cb.Checked;
                    break;
                case "cb_readOnStart":
                    CheckBox cb1 = (CheckBox)sent;
                    if (this.mExternal.readOnStart != cb1.Checked)
                    {
                        needUpdate = true;
                    }
                    this.mExternal.readOnStart = cb1.Checked;
                    break;
                case "cb_resetOnStart":
                    CheckBox cb2 = (CheckBox)sent;
                    if (this.mExternal.resetOnStart != cb2.Checked)
                    {
                        needUpdate = true;
                    }
                    this.mExternal.resetOnStart = cb2.Checked;
                    break;
                case "cb_resetSubcode":
                    CheckBox cb3 = (CheckBox)sent;
                    if (this.mExternal.enableResetSubcode != cb3.Checked)
                    {
                        needUpdate = true;
                    }
                    this.mExternal.enableResetSubcode = cb3.Checked;
                    break;
                case "cb_baudrate":
                    ComboBox cb4 = (ComboBox)sent;
                    // Non-numeric combo text throws FormatException here, because this handler has
                    // no catch.
                    if (this.mExternal.baudrate != Convert.ToInt32(cb4.Text))
                    {
                        needUpdate = true;
                    }
                    this.mExternal.baudrate = Convert.ToInt32(cb4.Text);
                    break;
                default:
                    break;
            }

            if (needUpdate)
            {
                this.UpdateNeedSave(sender, e);
            }
        }


        public override List<int> GetListVisibleCols()
        {
            List<int> listVisibles = new List<int>();
            int c = 0;
            // KNX visible indexes are added first, and M-Bus indexes are offset by the KNX column
            // count so they match the combined grid.
            this.mInternal.GetVisibleColumns(listVisibles, c);
            c += this.mInternal.columnsCount;
            this.mExternal.GetVisibleColumns(listVisibles, c);
            return listVisibles;
        }

        /// <summary>
        /// Get specific columns headers for the DataGridView
        /// </summary>
        /// <returns>Columns headers</returns>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> auxColumnHeaders = new List<DataGridViewColumn>();
            DataGridViewCell cell2 = new DataGridViewTextBoxCell();

            // With conversions disabled no extra column is added, and rows still get their
            // conversions cell from PopulateExtraParameters.
            if (!this.ConversionsEnabled()) return auxColumnHeaders;

            DataGridViewTextButtonColumn dataGridViewColumn = new DataGridViewTextButtonColumn();
            dataGridViewColumn.Name = Properties.Resources.column_conversions;
            dataGridViewColumn.ReadOnly = false;
            dataGridViewColumn.Width = 80;
            dataGridViewColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            dataGridViewColumn.Visible = false;
            dataGridViewColumn.CellTemplate = cell2;
            dataGridViewColumn.ToolTipText = Properties.Resources.column_conversionTooltip;
            auxColumnHeaders.Add(dataGridViewColumn);

            return auxColumnHeaders;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX internalForm = (frmInternalKNX)_form;
            // The stored physical address is converted back to its text form for the box.
            internalForm.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(this.mInternal.physicalAddress);
            internalForm.cb_useExtAddresses.Checked = this.mInternal.useExtendedAddresses;
        }
        /// <summary>
        /// Loads this specific Protocol values to the form
        /// </summary>
        /// <param name="_form">open Protocol form</param>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalMBUS externalForm = (frmExternalMBUS)_form;
            // The existing comment's flag stays true while checkboxes, the period, the baud rate
            // and the tree are filled. It is cleared only at the end.
            externalForm.InitializeDevicesArray(this.mExternal._mbusDevices);
            // Do not update the Save Label when setting checkbox
            externalForm.autoCheckNode = true;
            externalForm.cb_contPolling.Checked = this.mExternal.continousPoll;
            externalForm.cb_readOnStart.Checked = this.mExternal.readOnStart;
            externalForm.cb_resetOnStart.Checked = this.mExternal.resetOnStart;
            externalForm.cb_resetSubcode.Checked = this.mExternal.enableResetSubcode;
            externalForm.nb_pollPeriod.Value = this.mExternal.timePolling;
            externalForm.cb_baudrate.Text = this.mExternal.baudrate.ToString();

            // The tree is rebuilt under one root node. Each device node's check state is set from
            // its own Checked value through the tri-state tree.
            externalForm.tv_devices.Nodes.Clear();
            externalForm.tv_devices.Nodes.Add("M-Bus Devices");

            foreach (MBUSDevice item in this.mExternal._mbusDevices)
            {
                TreeNode temp = this.mExternal.GetDeviceTreeNode(item);
                externalForm.tv_devices.Nodes[0].Nodes.Add(temp);
                if (temp.Checked)
                {
                    externalForm.tv_devices.SetChecked(temp, TriStateTreeView.CheckState.Checked);
                }
                else
                {
                    externalForm.tv_devices.SetChecked(temp, TriStateTreeView.CheckState.Unchecked);
                }
            }

            externalForm.tv_devices.ExpandAll();
            externalForm.InitializeComms(this._mComm);
            externalForm.autoCheckNode = false;
        }

        public override string GetButtonValue(object value, int columnIndex)
        {
            // Only KNX columns cycle their flag value. Any other column returns two spaces. value
            // must be a string or null, or the cast throws.
            string cellValue = "  ";
            string oldFlags = (string)value;

            if (columnIndex < this.mInternal.columnsCount)
            {
                cellValue = this.mInternal.GetNextFlagValue(oldFlags, columnIndex);
            }

            return cellValue;
        }

        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalMBUS _extForm = (frmExternalMBUS)_form;
            // Stores the object so LoadExternalConfigOptions can pass it again when the form is
            // reloaded.
            _mComm = commObject;
            _extForm.InitializeComms(_mComm);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return this.mInternal.GetWriteEnabled(index);
        }
        public override bool CheckWriteEnabledExternal(int index)
        {
            return this.mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Hides two controls on the shared signals toolbar and subscribes the M-Bus register
            // and KNX group-address auto-enumeration.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;

            control.AutoEnumRegister += new EventHandler<MyEventArgs>(AutoEnumRegister);
            control.AutoEnumKNX += new EventHandler<MyEventArgs>(AutoEnumKNX);

            return control;
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct ret = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            // The KNX column count is passed so the selected cells can be mapped to M-Bus columns.
            // Save is requested only when something changed.
            bool changes = this.mExternal.AutoEnumRegisters(ret.startIndex, ret.increment, cells, this.mInternal.columnsCount);
            if (!changes)
            {
                return;
            }
            this.UpdateNeedSave(sender, e);
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KNXAutoEnumStruct ret = (KNXAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            // Enumerates group addresses over the selected cells from startAddress by increment at
            // the given level. Save is requested only when a change was made.
            bool changes = this.mInternal.AutoEnumGroupAddresses(ret.startAddress, ret.increment, ret.level, cells, this.mInternal.columnsCount);
            if (!changes)
            {
                return;
            }
            this.UpdateNeedSave(sender, e);
        }

        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                // Update configIDs
                int auxCellValue = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[this.mInternal.columnsCount].Value = nextRow.Cells[0].Value;    // CONFIGID COL
                nextRow.Cells[0].Value = auxCellValue.ToString();
                nextRow.Cells[this.mInternal.columnsCount].Value = auxCellValue.ToString();    // CONFIGID COL
            }
            else
            {
                // Update configIDs
                int auxCellValue = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[this.mInternal.columnsCount].Value = nextRow.Cells[0].Value;    // CONFIGID COL
                nextRow.Cells[0].Value = auxCellValue.ToString();
                nextRow.Cells[this.mInternal.columnsCount].Value = auxCellValue.ToString();    // CONFIGID COL
            }
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool res = true;

            // Indexes below the KNX count go to the KNX check and the next range to the M-Bus
            // check. Any column beyond both, such as conversions, allows multi-change.
            if (columnIndex < this.mInternal.columnsCount)
            {
                res = this.mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (this.mInternal.columnsCount + this.mExternal.columnsCount))
            {
                res = this.mExternal.CheckColumnMultiselect(columnIndex);
            }

            return res;
        }

        public override bool IsEnabledObject(int objectID)
        {
            // Every object is treated as enabled, whatever objectID is given.
            return true;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // For the five KNX flag columns: on a CONT_POLLING row, COL_RI and COL_U are accepted
            // at once and the other three go on to the protocol checks. On any other code, all
            // five are refused.
            if (columnIndex == this.mInternal.COL_U || columnIndex == this.mInternal.COL_T || columnIndex == this.mInternal.COL_RI ||
                columnIndex == this.mInternal.COL_W || columnIndex == this.mInternal.COL_R)
            {
                if (this.mExternal._mbusObjects[rowIndex].code == MBUSCode.CONT_POLLING)
                {
                    if (columnIndex == this.mInternal.COL_RI || columnIndex == this.mInternal.COL_U)
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            if (!this.mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false; 
            }
            // The index is shifted to the M-Bus numbering, so for a KNX column the M-Bus check
            // receives a negative index.
            if (!this.mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - this.mInternal.columnsCount))
            {
                return false;
            }
            return true;
        }

        public override bool IsFixedFlags()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                // Specific from KNXMBUS since changed from v1.0.0.0
                System.Version thisVersion = new System.Version(connectedDevice.appVersion);
                if (thisVersion <= new System.Version("1.0.0.0"))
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

        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // A border goes between consecutive rows on different devices. cfgID equal to the
                // count means past the last row and gives no border, and other out-of-range ids
                // are logged and also give false.
                if (cfgID == this.mExternal._mbusObjects.Count)
                {
                    return false;
                }
                else if (this.mExternal._mbusObjects[cfgID].deviceIndex != this.mExternal._mbusObjects[lastIndex].deviceIndex)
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

        // Use for detecting unsupported rows by the programmed firmware
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return this.mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return this.mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            // Each protocol validates only its own columns, with M-Bus indexes shifted to start at
            // 0. Columns beyond both, such as conversions, always pass with an empty message.
            if (colIndex < this.mInternal.columnsCount)
            {
                return this.mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if ((colIndex >= this.mInternal.columnsCount) && (colIndex < (this.mInternal.columnsCount + this.mExternal.columnsCount)))
            {
                return this.mExternal.CheckAllowedValue(colIndex - this.mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
