/*
 * Combines a KNX protocol side (mInternal) and a BACnet client side (mExternal) into one project.
 * The two sides are kept as two parallel lists, _knxObjects and _bacObjects, where position i of
 * each list holds the two halves of the same signal. The class routes XML load and save and the V4
 * import to each side. It also applies licence limits, builds and reads the signal grid, imports
 * spreadsheet rows, and handles the device events raised by the BACnet form. Before the binary is
 * built, PreXBLActions turns the editing lists into enabled lists with cross-linked IDs and a
 * conversion table. PostXBLActions then restores ConfigID order in the KNX editing list. Almost
 * every method relies on both lists having the same length and order, so any insert, delete or
 * move must be made on both sides together.
 */
using QuameTix.Common;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal;
using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type whose signals each pair one KNX communication object with one BACnet client
    /// object. The pairing is by list position and ConfigID, so most methods index both lists with
    /// the same number. Grid columns are laid out as the KNX columns first, then the BACnet columns
    /// offset by mInternal.columnsCount, then the conversion columns added by
    /// PopulateExtraParameters.
    /// </summary>
    public class JalvirixProjectKnxBacnet : JalvirixProject
    {
        /// <summary>
        /// KNX side. Its _knxObjects list is the master list for row count and ConfigIDs, and the
        /// constructor subscribes to its grid and auto-enumeration events.
        /// </summary>
        private InternalKnx mInternal;
        /// <summary>
        /// BACnet side. Its _bacObjects list must stay aligned with mInternal._knxObjects, and it
        /// also owns the device list that decides whether a row counts as enabled.
        /// </summary>
        private ExternalBacNet mExternal;

        //License errors
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Communication object stored by InitializeExternalComms and passed to the BACnet side in
        /// LoadExternalConfigOptions. It stays null until InitializeExternalComms has run.
        /// </summary>
        private SelroTor.V6CommObject _mComm;

        /// <summary>
        /// These events pass notifications up to the editor that hosts the project: a full grid
        /// refresh, a single-cell refresh, the unsaved-changes flag and the two auto-enumeration
        /// column handlers. The private handlers below raise them by calling Invoke directly.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler AutoEnumKNXColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Fixed identifier that marks this project as the KNX-to-BACnet combination.
        /// </summary>
        public override CompId CompatibilityID { get { return CompId.IBOX_KNX_BAC; } }
        /// <summary>
        /// Gate for UpdateProjectLicense, which applies its tiers only while this value is 0.
        /// Within this class it is only set where it is declared.
        /// </summary>
        private int licenseType = 0;

        /// <summary>
        /// Passes the protocol pair to the base class, then builds its own KNX side (with the
        /// COMMON DPT selection) and BACnet side and subscribes to their events. Both sides get the
        /// same initializeForm flag, and the BACnet side is told that its internal partner is KNX.
        /// OEM codes 0 and 2 are added to the inherited OemCodes list.
        /// </summary>
        public JalvirixProjectKnxBacnet(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) :
            base(_internal, _external, initializeForm)
        {
            mInternal = new InternalKnx(initializeForm, DPTSpecificSelection.COMMON);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mExternal = new ExternalBacNet(Internal_Protocol.KNX, initializeForm);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            OemCodes.Add(0);
            OemCodes.Add(2);
        }

        /// <summary>
        /// Relays the KNX side's group-address auto-enumeration request to
        /// AutoEnumKNXColMainHandler, keeping the original sender.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Loads the KNX part of a project file from the given XML node; the BACnet part is loaded
        /// separately by ParseExternalProtocol.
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
        /// The node is received by reference but is passed to the KNX side as a plain argument; the
        /// element the KNX side returns is the result.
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
        /// Imports the KNX side from a V4 project. The physical address is read from the EIB
        /// section's PhyAdd key (default ""), the three keys are set to fixed values, and the
        /// signal objects are then parsed. Any exception in these steps, including a malformed
        /// address, ends the import with false. Because the address is converted first, a bad
        /// address means no objects are parsed at all.
        /// </summary>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            try
            {
                mInternal.physicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("EIB", "PhyAdd", ""));
                mInternal.key1 = "0001";
                mInternal.key2 = "0002";
                mInternal.key3 = "0003";
                mInternal.ParseKNXObjectsFromV4(signalsFile, externalName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The BACnet side is not imported from V4 here: conversions is always null and the result
        /// is always false.
        /// </summary>
        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            conversions = null;
            bool retValue = false;
            return retValue;
        }

        /// <summary>
        /// Serialises the KNX side into its binary node; any message from the KNX side is passed
        /// back to the caller unchanged.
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
        /// Prepares the export data in order: the enabled lists are paired, the links are fixed,
        /// the devices are mounted and sorted, the KNX IDs are rebuilt, the device error indexes
        /// are set, and the conversion table is built. The enabled lists are recreated at the
        /// start, which discards anything left in them by CheckLicense. Any exception is logged and
        /// reported as error_preXBLActions with false.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {                
                //Populate ExternalID for 2 protocols
                mInternal._enabledKnxObjects = new List<KnxComObject>();
                // Three BACnet lists are filled: real objects, virtual (device error) objects, and
                // the enabled devices that MountDevicesArray fills later.
                mExternal._enabledBacObjects = new List<BACNetClientObject>();
                mExternal._enabledVirtualBacObjects = new List<BACNetClientObject>();
                mExternal._enabledBacDevices = new List<BACnetDevice>();
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    // An object is exported only when it is enabled and its BACnet device is
                    // enabled; the KNX list and the BACnet list are walked by the same index, so
                    // both lists must stay the same length and in the same order.
                    if (mInternal._knxObjects[i].Enabled && !mInternal._knxObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        KnxComObject tempObj = new KnxComObject(mInternal._knxObjects[i]);
                        BACNetClientObject tempObjBAC = new BACNetClientObject(mExternal._bacObjects[i]);
                        // Each side first records the other side's next free slot, read before
                        // either Add, so the pair points at each other. For example, with three
                        // pairs already exported the fourth KNX object gets ExternalID 3 and its
                        // BACnet partner gets externalID 3.
                        tempObjBAC.externalID = (short)mInternal._enabledKnxObjects.Count;
                        tempObj.ExternalID = (short)mExternal._enabledBacObjects.Count;
                        mExternal._enabledBacObjects.Add(tempObjBAC);
                        mInternal._enabledKnxObjects.Add(tempObj);
                    }
                    else if (mInternal._knxObjects[i].Enabled && mInternal._knxObjects[i].IsVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        KnxComObject tempObj = new KnxComObject(mInternal._knxObjects[i]);
                        tempObj.ExternalID = (short)mExternal._enabledVirtualBacObjects.Count;
                        mInternal._enabledKnxObjects.Add(tempObj);

                        BACNetClientObject tempObjBAC = new BACNetClientObject(mExternal._bacObjects[i]);
                        // The KNX object was added just above, so Count - 1 is its own position in
                        // the enabled KNX list.
                        tempObjBAC.externalID = (short)mInternal._enabledKnxObjects.Count - 1;
                        mExternal._enabledVirtualBacObjects.Add(tempObjBAC);
                    }
                }

                // Second pass: every BACnet entry is re-pointed at the final position of its KNX
                // partner, so the links stay right after the first pass.
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    // ExternalID is -1 only for entries that have no BACnet partner; those entries
                    // are skipped. For example, a virtual KNX object at enabled position 0 with
                    // ExternalID 0 makes virtual BACnet entry 0 point at 0, and its own ExternalID
                    // becomes -1.
                    int idExtObj = mInternal._enabledKnxObjects[i].ExternalID;
                    if (idExtObj != -1 && !mInternal._enabledKnxObjects[i].IsVirtual)
                    {
                        BACNetClientObject tempObjBAC = new BACNetClientObject(mExternal._enabledBacObjects[idExtObj]);
                        tempObjBAC.externalID = (short)i;
                        mExternal._enabledBacObjects[idExtObj] = tempObjBAC;
                    }
                    else if (idExtObj != -1 && mInternal._enabledKnxObjects[i].IsVirtual)
                    {
                        BACNetClientObject tempObjBAC = new BACNetClientObject(mExternal._enabledVirtualBacObjects[idExtObj]);
                        tempObjBAC.externalID = (short)i;
                        mExternal._enabledVirtualBacObjects[idExtObj] = tempObjBAC;

                        // Once the virtual BACnet entry has been linked, the KNX side drops its
                        // link (-1). The next passes then treat it as having no BACnet partner in
                        // the main list.
                        KnxComObject tempObj = new KnxComObject(mInternal._enabledKnxObjects[i]);
                        tempObj.ExternalID = -1;
                        mInternal._enabledKnxObjects[i] = tempObj;
                    }
                }

                // Mounting and sorting can reorder the enabled BACnet list, so KNX ExternalIDs
                // must be rebuilt afterwards from the new BACnet positions.
                mExternal.MountDevicesArray();
                mExternal.SortBACObjectsArray();

                // Third pass: after sorting, each KNX partner takes the BACnet object's new
                // position as its ExternalID. Entries with externalID -1 are skipped.
                for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
                {
                    // For example, if sorting moves a BACnet object whose externalID is 7 to
                    // position 2, _enabledKnxObjects[7].ExternalID becomes 2.
                    int idConfig = mExternal._enabledBacObjects[i].externalID;
                    if (idConfig != -1)
                    {
                        KnxComObject tempObjKNX = new KnxComObject(mInternal._enabledKnxObjects[idConfig]);
                        tempObjKNX.ExternalID = (short)i;
                        mInternal._enabledKnxObjects[idConfig] = tempObjKNX;
                    }
                }

                // Each virtual object's KNX position is stored on its device as ErrExternalID;
                // devIndex must be valid in the enabled device list filled by MountDevicesArray.
                for (int i = 0; i < mExternal._enabledVirtualBacObjects.Count; i++)
                {
                    int idDevice = mExternal._enabledVirtualBacObjects[i].devIndex;
                    BACnetDevice tempDev = new BACnetDevice(mExternal._enabledBacDevices[idDevice]);
                    tempDev.ErrExternalID = mExternal._enabledVirtualBacObjects[i].externalID;
                    mExternal._enabledBacDevices[idDevice] = tempDev;
                }

                // Conversions are built last because they read the final positions set by the
                // passes above.
                CreateConversionsTable();
            }
            catch(Exception ex)
            {
                // The exception is written to the log before the resource message is returned, so
                // the caller only sees the generic text.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds activeConversions from scratch and resets activeMappings, which this method
        /// does not fill. Each enabled object gets the ID that CreateConversionList returns for its
        /// filter and operation lists, and each call may append to activeConversions. Objects with
        /// no conversion keep 255. It must run after PreXBLActions has fixed the enabled lists,
        /// because the IDs are written into those lists in place.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();

            // KNX objects are handled first, so their entries are created in activeConversions
            // before any BACnet entries.
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                // 255 stands for "no conversion" when an object has no filters and no operations.
                int conversionID = 255;
                if (mInternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mInternal._enabledKnxObjects[i].OperationIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].FilterIDs, mInternal._enabledKnxObjects[i].OperationIDs, mFilters, mOperations, activeConversions);
                }
                KnxComObject tempKnxObject = new KnxComObject(mInternal._enabledKnxObjects[i]);
                tempKnxObject.ConversionID = (short)conversionID;
                mInternal._enabledKnxObjects[i] = tempKnxObject;
                
            }
            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                int conversionID = 255;
                // externalID here is the enabled KNX position written in PreXBLActions. It is used
                // to check whether the KNX partner has filters, so it must be a valid index into
                // _enabledKnxObjects.
                int idInternal = mExternal._enabledBacObjects[i].externalID;
                // A BACnet object also gets a conversion list when only its KNX partner has
                // filters, so the entry is created even if its own lists are empty.
                if (mExternal._enabledBacObjects[i].filterIDs.Count > 0 || mExternal._enabledBacObjects[i].operationIDs.Count > 0 || mInternal._enabledKnxObjects[idInternal].FilterIDs.Count > 0)
                {
                    // Only the BACnet object's own filters and operations are passed to
                    // CreateConversionList, even when the KNX partner's filters are what caused
                    // this branch to be taken.
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledBacObjects[i].filterIDs, mExternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                BACNetClientObject tempBacObject = new BACNetClientObject(mExternal._enabledBacObjects[i]);
                tempBacObject.conversionID = (short)conversionID;
                mExternal._enabledBacObjects[i] = tempBacObject;
            }
        }

        /// <summary>
        /// Runs after the binary is built. Any exception during the re-sort is logged and returned
        /// as error_postXBLActions.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                // Restores ConfigID order in the editing list once the binary has been built.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_postXBLActions;
                return false;
            }
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                // The BACnet parameters are read from the fourth XBL element. With fewer than four
                // elements, the exception is logged and false is returned.
                mExternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[3]);                
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: "600" sets KNX to 600 objects, 600 group addresses and 1200 associations, and
        /// BACnet to 600 objects. "100" sets KNX to 100/100/200 and BACnet to 250.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Throws on text that is not a number; only the listed tiers set limits, and any other
            // value removes the object limit (-1).
            int licenseValue = Convert.ToInt32(appLicense);
            // Limits are applied only while licenseType is 0.
            if (licenseType == 0)
            {
                switch (licenseValue)
                {
                    case 100:
                        mInternal.maxObjects = 100;
                        mInternal.maxGAddress = 100;
                        mInternal.maxAssociations = 200;
                        mExternal.maxObjects = 250;
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mInternal.maxGAddress = 250;
                        mInternal.maxAssociations = 500;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mInternal.maxGAddress = 600;
                        mInternal.maxAssociations = 1200;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mInternal.maxGAddress = 1200;
                        mInternal.maxAssociations = 2400;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mInternal.maxGAddress = 3000;
                        mInternal.maxAssociations = 6000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        // The default branch clears only the object limits; the group-address and
                        // association limits keep whatever they held before.
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Indexes 1 to 3 set the same object limit on both sides (100, 500 or 3000) and leave the
        /// group-address and association limits as they were. For any other index with a non-null
        /// deviceLicense, the limits are first cleared to -1 and UpdateProjectLicense then applies
        /// the device tier on top.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Index 0 or any unlisted index clears the manual limits and falls back to the device
            // licence when one is given.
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
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if(deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts every KNX object flagged Enabled, including virtual ones and objects whose BACnet
        /// device is disabled. It therefore can differ from the count checked in CheckLicense.
        /// </summary>
        public override int GetActiveSignals()
        {
            int actives = 0;
            foreach (KnxComObject knxObject in mInternal._knxObjects)
            {
                if (knxObject.Enabled)
                {
                    actives++;
                }
            }
            return actives;
        }

        /// <summary>
        /// Reports the KNX object limit only. -1 means no limit was set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns the text shown for a licence value. The conversion throws on non-numeric text,
        /// and any unlisted number gives "-".
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            // Must list the same tiers as UpdateProjectLicense so the text matches the limits
            // applied.
            switch (Convert.ToInt32(license))
            {
                case 100:
                    return "Max GA=100 / Max Associations=200";
                case 250:
                    return "Max GA=250 / Max Associations=500";
                case 600:
                    return "Max GA=600 / Max Associations=1200";
                case 1200:
                    return "Max GA=1200 / Max Associations=2400";
                case 3000:
                    return "Max GA=3000 / Max Associations=6000";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Re-raises the KNX side's grid refresh with an empty string as sender, so subscribers do
        /// not see the original source.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// The sender is expected to be a CellModificationModel describing the changed cell; any
        /// other sender type throws InvalidCastException here.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel info = (CellModificationModel)sender;
            UpdateThisSignalGridView.Invoke(info, e);
        }

        /// <summary>
        /// Relays the BACnet side's register auto-enumeration to AutoEnumColMainHandler with the
        /// original sender.
        /// </summary>
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Builds one grid row per object, up to mInternal.objectsCount. Each row has the KNX
        /// cells, then the BACnet cells, then the conversion text and button cells. Rows are
        /// coloured by device state and virtual flag, then visibility and read-only rules are
        /// applied. Any exception aborts the whole build: rows is null and the message contains the
        /// exception text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> dataRows = new List<DataGridViewRow>();

            try
            {
                // The KNX list and the BACnet list share a row index; row i joins both halves of
                // the same signal.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    PopulateExtraParameters(ref row, i);
                    Color textColor;
                    // Text colour follows the BACnet device: objects on a disabled device are
                    // drawn with the disabled fore colour on every cell.
                    if (!mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                        textColor = JalvirixColors.FORE_CELL_DISABLED;
                    else
                        textColor = JalvirixColors.FORE_CELL_ENABLED;
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        // The virtual background wins over every other rule. For a non-virtual
                        // row, a true value in cell 1 gives a white background, and otherwise the
                        // cell's default back colour is kept.
                        if (mInternal._knxObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(row.Cells[1].Value))
                        {
                            cell.Style.BackColor = Color.White;
                        }
                        cell.Style.ForeColor = textColor;
                    }
                    dataRows.Add(row);
                    // The row is added before it is checked, so Count - 1 is its own index.
                    ApplyRowVisualization(row, i);
                    row = CheckThisRowSpecific(row, -1, dataRows.Count - 1);
                }

            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }
            rows = dataRows;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Sets read-only state for one row based on its KNX object. indexChanged is not read here.
        /// The BACnet column indexes are shifted by the KNX column count, and the last locked cell
        /// is the first one past both protocol blocks.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Cell 0 holds the 1-based ConfigID, so subtracting 1 gives the list index; for
            // example a row showing 5 maps to _knxObjects[4].
            int groupIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            if (mInternal._knxObjects[groupIndex].IsFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;

                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVINDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            // The group-address columns stay editable even on fixed rows.
            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;
            return dataGridViewRow;
        }

        /// <summary>
        /// Appends two cells to the row: a text cell with the combined conversion description and a
        /// button cell showing "-" or "Enabled". The button's click handler opens the conversion
        /// editor for the pair at the row's ConfigID. It writes the chosen lists back to both sides
        /// and refreshes both cells.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell cell2 = new DataGridViewTextBoxCell();
            cell2.Value = "";

            // The button cell created on the previous lines is replaced here by one that has the
            // click handler attached.
            cell = new DataGridViewTextButtonCell {
                ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) => {
                    Control ctrol = (Control)o;
                    // The button is two parents below the grid. The row index is read again from
                    // the selected cell on each click, because the i captured when the row was
                    // built goes stale after rows move.
                    DataGridViewCell c = ((DataGridView)ctrol.Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(c.OwningRow.Cells[0].Value) - 1;
                    // The conversion text cell sits just left of the button column.
                    DataGridViewCell celdaCoDeSys = ((DataGridView)ctrol.Parent.Parent).Rows[i].Cells[c.ColumnIndex - 1];
                    // Both halves of the signal are read at the same index, so the editor shows
                    // the KNX and BACnet conversions of one signal together.
                    ConversionObject internalC = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                    ConversionObject externalC = JalvirixConversion.GetConversionObject(mExternal._bacObjects[i]);
                    using (frmSelectConversion form = new frmSelectConversion(mFilters, mOperations, internalC, externalC, Internal_Protocol.KNX, External_Protocol.BACNET))
                    {
                        // The dialog is modal. Its results are applied only when saveResults is
                        // set, so cancelling leaves both objects and both cells unchanged.
                        form.ShowDialog();
                        if (form.saveResults)
                        {
                            mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], form.InternalObject);
                            mExternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._bacObjects[i], form.ExternalObject);
                            // When all four conversion lists are empty, the row shows "-" with
                            // blank text; otherwise it shows the combined description.
                            if (form.InternalObject.filterIDs.Count == 0 && form.InternalObject.operationIDs.Count == 0
                                && form.ExternalObject.filterIDs.Count == 0 && form.ExternalObject.operationIDs.Count == 0)
                            {
                                celdaCoDeSys.Value = "";
                                e.Text = "-";
                            }
                            else{
                                celdaCoDeSys.Value = JalvirixConversion.CreateStringFromConversions(form.InternalObject.filterIDs, form.InternalObject.operationIDs, form.ExternalObject.filterIDs, form.ExternalObject.operationIDs);
                                e.Text = "Enabled";
                            }
                            // The project is marked as needing a save only after a confirmed
                            // change.
                            UpdateNeedSave.Invoke("", e);
                        }
                    }
                    // The click is marked handled whether or not the dialog saved.
                    e.Handled = true;
                }
            };
            
            // The first display uses the same rule as the click handler: "-" when all four lists
            // are empty, otherwise "Enabled" with the description.
            if (mInternal._knxObjects[i].FilterIDs.Count == 0 && mInternal._knxObjects[i].OperationIDs.Count == 0
                && mExternal._bacObjects[i].filterIDs.Count == 0 && mExternal._bacObjects[i].operationIDs.Count == 0)
            {
                cell2.Value = "";                
                cell.Value = "-";
            }
            else
            {
                cell2.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._bacObjects[i].filterIDs, mExternal._bacObjects[i].operationIDs);
                cell.Value = "Enabled";
            }
            row.Cells.Add(cell2);
            row.Cells.Add(cell);
            if (mInternal._knxObjects[i].IsVirtual)
            {
                // Virtual rows cannot open the conversion editor.
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Copies an edited grid row back into both object lists. Each cell is cloned and its value
        /// copied explicitly, which gives a detached row per side. The KNX block is saved first,
        /// then the BACnet block taken from the next GetExternalCols().Count cells. rowIndex is not
        /// read; cell 0 decides which object is written.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow dataRow = new DataGridViewRow();
            // The row is split by column counts: the first part goes to the KNX side, the rest to
            // the BACnet side, both saved under the same ConfigID.
            int cfgId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                dataRow.Cells.Add(cell);
            }
            mInternal.SaveThisRow(dataRow, cfgId);

            dataRow = new DataGridViewRow();
            // The BACnet block starts right after the KNX block. For example, with 12 KNX columns
            // and 8 BACnet columns it spans cells 12 to 19.
            for (int j = mInternal.GetInternalCols().Count; j < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; j++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                cell.Value = oldDataRow.Cells[j].Value;
                dataRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(dataRow, cfgId);
        }

        /// <summary>
        /// Adds one new signal with fixed defaults: a "1.001: switch" KNX object with an empty
        /// description, and a BACnet AI with no device and instance -1. Both objectsCount fields
        /// are increased so they match the list sizes.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow dataRow = new DataGridViewRow();
            // With no index, or with an empty list, the new pair is appended at the end and a
            // filled row is returned. Otherwise an empty row is returned and the caller has to
            // redraw.
            if (indexRow == -1 || mInternal._knxObjects.Count == 0)
            {
                //GroupAddress
                mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.001: switch", "",
                    false, true, false, false, true, true, 3, 0, null, "", false, false);
                mInternal.objectsCount++;
                //BACnet Object
                mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, -1, BacnetType.AI, -1);
                mExternal.objectsCount++;
                dataRow = new DataGridViewRow();
                mInternal.PopulateRow(ref dataRow, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref dataRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref dataRow, mInternal.objectsCount - 1);
            }
            else
            {
                // Later ConfigIDs are shifted up by one to open a gap just after indexRow; both
                // lists are then re-sorted so they stay aligned.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // The new pair takes ConfigID k, one past the ConfigID of the object at indexRow,
                // for example 5 when that object's ConfigID is 4.
                int k = mInternal._knxObjects[indexRow].ConfigID + 1;
                //GroupAddress
                mInternal.CreateKNXObject(k, k, "1.001: switch", "",
                    false, true, false, false, true, true, 3, 0, null, "", false, false);
                mInternal.objectsCount++;
                //BACnet Object
                mExternal.CreateBACnetObject(k, k, -1, BacnetType.AI, -1);
                mExternal.objectsCount++;
                // Sorting by ConfigID puts the new pair at position k in both lists, so position
                // equals ConfigID again.
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
                dataRow = new DataGridViewRow();
            }
            return dataRow;
        }

        /// <summary>
        /// Inserts count default signals after indexRow, with the description "New Object". With
        /// indexRow -1 nothing is created.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                // For example, inserting 3 rows after the row with ConfigID 4 shifts the later
                // ones by 3 and fills ConfigIDs 5, 6 and 7.
                int k = mInternal._knxObjects[indexRow].ConfigID + 1;
                for (int i = k; i < k + count; i++)
                {
                    //GroupAddress
                    mInternal.CreateKNXObject(i, i, "1.001: switch", "New Object", 
                        false, true, false, false, true, true, 3, 0, null, "", false, false);
                    mInternal.objectsCount++;
                    //BACnet Object
                    mExternal.CreateBACnetObject(i, i, -1, BacnetType.AI, -1);
                    mExternal.objectsCount++;
                }
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// After renumbering, ExternalID equals ConfigID in the editing lists. PreXBLActions
        /// recalculates ExternalIDs for export, so these values only keep the editing lists
        /// consistent.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both lists must lose the same index; every ConfigID and ExternalID is then
            // renumbered to match its new position.
            mInternal._knxObjects.RemoveAt(index);
            mExternal._bacObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject tempObjKNX = new KnxComObject(mInternal._knxObjects[i]);
                tempObjKNX.ConfigID = (short)i;
                tempObjKNX.ExternalID = (short)i;
                mInternal._knxObjects[i] = tempObjKNX;
            }
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject tempObjBAC = new BACNetClientObject(mExternal._bacObjects[i]);
                tempObjBAC.configID = (short)i;
                tempObjBAC.externalID = (short)i;
                mExternal._bacObjects[i] = tempObjBAC;
            }
        }

        /// <summary>
        /// Rows whose KNX object is fixed cannot be removed; all others can.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._knxObjects[index].IsFixed)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A row is virtual when its KNX object is; the BACnet flag is not consulted here.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enabled rows get black here, while PopulateSignalsGridView uses FORE_CELL_ENABLED for
        /// them.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// The move is always by a single position, and the method always reports 1.
        /// </summary>
        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            MoveRowByOne(index, move);
            return 1;
        }

        /// <summary>
        /// Both sides move the same index in the same direction, which keeps the KNX and BACnet
        /// lists aligned.
        /// </summary>
        private void MoveRowByOne(int index, SignalsMove move)
        {
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure: at least one enabled
        /// object, KNX parameters, BACnet parameters (with the DHCP flag), licence limits, then
        /// per-object checks. The final result depends on firstError still being -1 when no object
        /// check failed. A caller therefore has to pass -1 in, or the project is reported as having
        /// a SIGNAL error.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            //Al menos un objeto habilitado-
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!mInternal.CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }
            if (!mExternal.CheckBACnetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }
            // CheckLicense fills the enabled lists for counting and clears them on success;
            // errorMessage comes from it.
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            // CheckObjects returns "0" when every object passes, but its text is stored in
            // errorMessage either way. So a successful check leaves "0" in errorMessage.
            errorMessage = CheckObjects(ref firstError);
            if (firstError != -1)
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
            else
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
        }

        /// <summary>
        /// Removes filter and operation references that point past the end of mFilters or
        /// mOperations, on both sides. For example, with 3 filters an entry with ConversionIndex 3
        /// is removed. Each list is walked backwards, so RemoveAt does not shift entries that are
        /// still to be checked.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject tempObject = new KnxComObject(mInternal._knxObjects[i]);
                for (int j = tempObject.FilterIDs.Count; j > 0; j--)
                {
                    if(tempObject.FilterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        tempObject.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempObject.OperationIDs.Count; j > 0; j--)
                {
                    if (tempObject.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        tempObject.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._knxObjects[i] = tempObject;
            }

            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject tempObject = new BACNetClientObject(mExternal._bacObjects[i]);
                for (int j = tempObject.filterIDs.Count; j > 0; j--)
                {
                    if (tempObject.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        tempObject.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempObject.operationIDs.Count; j > 0; j--)
                {
                    if (tempObject.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        tempObject.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._bacObjects[i] = tempObject;
            }
        }

        /// <summary>
        /// Prepares the KNX settings form to be embedded in another control (not top-level,
        /// scrolling, filling its parent) and connects its changes to UpdateInfoInternal.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalKNX form = (frmInternalKNX)GetInternalForm();
            form.UpdateInfo += UpdateInfoInternal;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        /// <summary>
        /// Prepares the BACnet settings form in the same way and connects its device and object
        /// events: modify, create, remove, update, add objects and the full discovery import.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalBacnet form = (frmExternalBacnet)GetExternalForm();
            form.UpdateInfo += UpdateInfoExternal;
            form.ModifyDevice += ModifyDevice;
            form.CreateDevice += CreateDevice;
            form.RemoveDevice += RemoveDevice;
            form.ModifyDeviceUpdate += ModifyDeviceUpdate;
            form.AddObjects += AddObjects;
            form.IntializeAllDevices += IntializeAllDevices;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        #region IntegrityActions
        /// <summary>
        /// Checks each enabled non-virtual signal, first on the KNX side, then on the BACnet side,
        /// then for matching flags. It returns the first message, or "0" when all pass. The BACnet
        /// filter looks up _knxObjects by configID, so configID must equal list position.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // The two filtered lists are paired by position, which relies on both lists having the
            // same length and order.
            List<KnxComObject> enabledObj = mInternal._knxObjects.Where(x => x.Enabled && !x.IsVirtual).ToList();
            List<BACNetClientObject> enabledExternalObj = mExternal._bacObjects.Where(x => mInternal._knxObjects[x.configID].Enabled && !x.isVirtual).ToList();
            
            for (int i = 0; i < enabledObj.Count; i++)
            {
                string term = mInternal.CheckProjectObjects(enabledObj[i], ref firstError);
                if (term != "0")
                {
                    return term;
                }

                term = mExternal.CheckProjectObjects(enabledExternalObj[i], ref firstError);
                if (term != "0")
                {
                    return term;
                }

                // BACnet inputs need the KNX R or T flag, and outputs need W or U, so the signal
                // can be read or written.
                if (JalvirixBACnet.ObjectIsInput(enabledExternalObj[i]) && enabledObj[i].R == false && enabledObj[i].T == false)
                {
                    firstError = enabledObj[i].ConfigID;
                    return "Set Flag R or T for read functions ";
                }
                if (JalvirixBACnet.ObjectIsOutput(enabledExternalObj[i]) && enabledObj[i].W == false && enabledObj[i].U == false)
                {
                    firstError = enabledObj[i].ConfigID;
                    return "Set Flag W or U for write functions";
                }
            }
            return "0";
        }

        /// <summary>
        /// Checks the enabled-object, group-address and association counts against the limits.
        /// Objects count when their KNX object is enabled and their BACnet device is enabled;
        /// virtual objects are counted too. For example, with maxObjects 100 and 101 such objects,
        /// the message is error_maxObjects followed by "100".
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            // The enabled lists are built only for counting and are cleared again on success. On a
            // failed check they are left filled until PreXBLActions rebuilds them.
            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled && IsEnabledObject(i))
                {
                    KnxComObject kco = new KnxComObject(mInternal._knxObjects[i]);
                    kco.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(kco);
                    mExternal._enabledBacObjects.Add(mExternal._bacObjects[i]);
                }
            }
            // A limit of -1 means unlimited. The BACnet limit is compared only when the KNX limit
            // is set.
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects || mExternal._enabledBacObjects.Count > mExternal.maxObjects)
                {
                    errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }

            // The group-address count is read from _groupAddresses right after
            // MountGroupAddressesObject, which runs while the enabled lists are filled.
            mInternal.MountGroupAddressesObject();
            if (mInternal.maxGAddress != -1 && mInternal._groupAddresses.Count > mInternal.maxGAddress)
            {
                errorMessage = Properties.Resources.error_maxGA + mInternal.maxGAddress.ToString();
                return false;
            }
            // Associations are mounted only after the group-address check has passed.
            mInternal.MountAssociationsObject();
            if (mInternal.maxAssociations != -1 && mInternal._associations.Count > mInternal.maxAssociations)
            {
                errorMessage = Properties.Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                return false;
            }
            mInternal._enabledKnxObjects.Clear();
            mInternal._groupAddresses.Clear();
            mInternal._associations.Clear();
            mExternal._enabledBacObjects.Clear();
            errorMessage = "";
            return true;
        }
        #endregion

        #region Run-Time communication

        /// <summary>
        /// Parses one runtime change-of-value line into id and value, sending it to the KNX or
        /// BACnet side by its first character. Only the BACnet side receives optParam1. idProtocol
        /// is not read.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                // Up to two trailing line-break characters are removed, which covers a "\r\n"
                // ending.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);
                // Lines starting with "0" belong to the KNX side; all others go to BACnet.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, ref optParam1);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // On a failed parse, id and value are set to -1 for the caller.
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds the line that writes a value from the grid. rowIndex is used only on the KNX
        /// side, and priority (default "16") only on the BACnet side. Any exception is logged and
        /// gives an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string result = "";
            try
            {                
                // Column 1 addresses the KNX side; every other column addresses BACnet.
                if (columnIndex == 1)
                {
                    result = mInternal.CreateInternalUpdateValueLine(value, id, rowIndex);
                }
                else
                {
                    result = mExternal.CreateExternalUpdateValueLine(value, id, priority);
                }
                return result;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Uses the same column rule as CreateUpdateValueLine to build a single read request for
        /// one side. On failure it logs and returns an empty string.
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
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Returns two read requests for the same ConfigID: KNX at index 0 and BACnet at index 1.
        /// If either throws, both entries come back empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] lineas = new string[2];                
                lineas[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                lineas[1] = mExternal.CreateExternalAskValueLine(objConfigID);
                return lineas;
            }
            catch (Exception ex)
            {
                string[] lineas = new string[2]{"",""};
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return lineas;
            }
        }

        #endregion

        #region DataGridView from Excel

        /// <summary>
        /// Imports rows from a spreadsheet grid, either appending them (addSignals) or replacing
        /// all non-virtual signals. i records the row being processed for the error message; -1
        /// means the failure happened before any row. On success the grid is refreshed; on failure
        /// both lists and counts are restored from the saved copies.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // A shallow copy of both lists is kept so a failed import can restore the lists as
            // they were.
            mInternal._knxObjectsForRestore = new List<KnxComObject>();
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
            
            mExternal._bacObjectsForRestore = new List<BACNetClientObject>();
            mExternal._bacObjectsForRestore = mExternal._bacObjects.ToList();
            int i = -1;
            try
            {
                if (addSignals)
                {
                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        i = j;
                        ManageRowFromDataGridView(dgv_excel.Rows[j]);
                    }
                }
                else
                {
                    // When replacing, only virtual (device error) signals are kept, renumbered
                    // from 0 before the imported rows are appended.
                    mInternal._knxObjects = mInternal._knxObjects.Where(x => x.IsVirtual).ToList();
                    mExternal._bacObjects = mExternal._bacObjects.Where(x => x.isVirtual).ToList();
                    int configId = 0;
                    mInternal._knxObjects.ForEach(x => { x.ConfigID = (short)configId++; x.ExternalID = x.ConfigID; });
                    configId = 0;
                    mExternal._bacObjects.ForEach(x => { x.configID = (short)configId++; x.externalID = x.configID; });
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._bacObjects.Count;
                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        // i is only used in the error message and is 1-based here, while the add
                        // branch reports a 0-based row.
                        i = j + 1;
                        ManageRowFromDataGridView(dgv_excel.Rows[j]);
                    }
                }
                // The counts are set from the final list sizes, because rows that update existing
                // virtual signals add nothing to the lists.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                UpdateSignalsGridView.Invoke("", new EventArgs());
                mInternal._knxObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // The message names the failing row only when a row had been reached.
                if (i == -1)
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + i, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // New lists are built from the saved copies, so clearing the restore lists right
                // after does not empty the project.
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._bacObjects = mExternal._bacObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Turns one spreadsheet row into a signal pair. The BACnet object is extracted first, with
        /// the current BACnet count as its ID, and then the KNX object with the KNX count. Rows
        /// marked "-" update an existing signal instead of being appended. A null cell value in the
        /// instance column throws and is handled by the caller's restore.
        /// </summary>
        private void ManageRowFromDataGridView(DataGridViewRow dataGridViewRow)
        {
            bool isExistingObject = false;
            int virtualDevIdx = -1;
            // "-" in the instance column marks a row that updates a device's existing virtual
            // signal instead of adding a new one.
            if (dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].Value.ToString() == "-")
            {
                isExistingObject = true;
            }
            BACNetClientObject newBac = mExternal.ExtractObjectInfoFromRow(dataGridViewRow, mInternal.columnsCount, mExternal.objectsCount, isExistingObject);
            if (isExistingObject)
            {
                // Takes the first BACnet object with the same devIndex, which may be virtual or
                // not, and its index is used directly on the KNX list.
                virtualDevIdx = mExternal._bacObjects.FindIndex(x => x.devIndex == newBac.devIndex);
            }
            else
            {
                mExternal._bacObjects.Add(newBac);
                mExternal.objectsCount++;
            }
            KnxComObject newKnx = new KnxComObject(mInternal.ExtractObjectInfoFromRow(dataGridViewRow, 0, mInternal.objectsCount, isExistingObject));
            // If an existing-signal row finds no object with that devIndex (virtualDevIdx -1),
            // nothing is added or updated and the row is ignored.
            if (isExistingObject && virtualDevIdx > -1)
            {
                // Only these five KNX fields are taken from the row; the rest of the existing
                // signal is kept.
                mInternal._knxObjects[virtualDevIdx].Enabled = newKnx.Enabled;
                mInternal._knxObjects[virtualDevIdx].Description = newKnx.Description;
                mInternal._knxObjects[virtualDevIdx].ListeningGAList = newKnx.ListeningGAList;
                mInternal._knxObjects[virtualDevIdx].SendingGA = newKnx.SendingGA;
                mInternal._knxObjects[virtualDevIdx].Priority = newKnx.Priority;
            }
            else if (!isExistingObject)
            {
                mInternal._knxObjects.Add(newKnx);
                mInternal.objectsCount++;
            }
        }

        /// <summary>
        /// Validates one spreadsheet row by splitting it into the KNX block and the BACnet block,
        /// in the same way as UpdateObjectsFromRowInfo. A KNX ERROR returns at once with the KNX
        /// message. If neither the BACnet nor the conversion result ranks above the result it is
        /// compared with, the KNX result and its message are returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation rowIntegrity = RowValidation.OK;
            DataGridViewRow dataRow = new DataGridViewRow();
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[j].Clone();
                cell.Value = row.Cells[j].Value;
                dataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            int Rtype;
            rowIntegrity = mInternal.CheckThisExcelRow(dataRow, out errorMessage, out Rtype);
            if (rowIntegrity != RowValidation.ERROR)
            {
                dataRow = new DataGridViewRow();
                for (int j = mInternal.GetInternalCols().Count; j < (mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count); j++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[j].Clone();
                    cell.Value = row.Cells[j].Value;
                    dataRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                string externalMessage;
                RowValidation ri = mExternal.CheckThisExcelRow(dataRow, out externalMessage);
                // RowValidation is compared by order, so the most severe result among the KNX,
                // BACnet and conversion checks is returned.
                if (ri > rowIntegrity)
                {
                    errorMessage = externalMessage;
                    return ri;
                }
                // The conversion columns are checked only when the BACnet result did not rank
                // above the KNX result. The comparison is against the BACnet result, and
                // errorMessage is not updated here.
                RowValidation ri2 = CheckConversionRowIntegrity(row);
                if (ri2 > ri)
                {
                    return ri2;
                }
            }
            return rowIntegrity;
        }
        #endregion

        #region Update Form Info

        /// <summary>
        /// Applies a change from the KNX settings form, chosen by the control's name. Names not
        /// listed are ignored. Unsaved changes are signalled only when the stored value actually
        /// changed.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool entradaOK = false;
            switch (control.Name)
            {
                case "tb_physicalAddress":
                    int tmpphysicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(control.Text);
                    // The project is marked as changed only when a value really differs.
                    if (mInternal.physicalAddress != tmpphysicalAddress)
                        entradaOK = true;
                    mInternal.physicalAddress = tmpphysicalAddress;
                    break;
                case "cb_useExtAddresses":
                    CheckBox tmp = (CheckBox)control;
                    if (mInternal.useExtendedAddresses != tmp.Checked)
                        entradaOK = true;
                    mInternal.useExtendedAddresses = tmp.Checked;
                    break;
                default:
                    break;
            }
            if (entradaOK)
                UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// The BACnet side decides from the control whether the project needs saving and whether
        /// the grid must be redrawn; this handler only raises the matching events.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            bool saveProject = false;
            bool updateGrid = false;

            mExternal.UpdateInfoExternal(sender, e, ref saveProject, ref updateGrid);

            if (saveProject)
                UpdateNeedSave.Invoke(sender, e);
            if (updateGrid)
                UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Adds the device sent by the form and inserts its error signal at dev.Index. The error
        /// signal is created even when saveProject is false; the flag in Args[0] only controls the
        /// save and refresh events.
        /// </summary>
        private void CreateDevice(object sender, EventArgs e)
        {
            BACnetDevice dev = new BACnetDevice((BACnetDevice)sender);
            bool saveProject = (bool)((MyEventArgs)e).Args[0];
            mExternal._bacDevices.Add(dev);
            CreateDeviceVirtualSignals(dev, dev.Index);

            if (saveProject)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Replaces the device list with the discovered devices. For each device it rebuilds the
        /// single error signal, then appends that device's discovered objects sorted by instance.
        /// Each object's DPT and KNX flags are derived from its BACnet type. Discovered objects
        /// whose devIndex matches no device in the list are not added.
        /// </summary>
        private void IntializeAllDevices(object sender, EventArgs e)
        {
            List<BACnetDevice> allDevices = (List<BACnetDevice>)sender;
            MyEventArgs combined = (MyEventArgs)e;
            List<BACNetClientObject> objects = (List<BACNetClientObject>)combined.Args[0];
            BacnetDiscoverImportMode mode = (BacnetDiscoverImportMode)combined.Args[1];

            // In DiscoverNewProject mode all signals are removed; in other modes existing ones
            // stay and the discovered objects are appended.
            mExternal._bacDevices.Clear();
            if (mode == BacnetDiscoverImportMode.DiscoverNewProject)
            {
                mInternal._knxObjects.Clear();
                mExternal._bacObjects.Clear();
            }
            for (int i = 0; i < allDevices.Count; i++)
            {
                mExternal._bacDevices.Add(allDevices[i]);
                // Any old error signal is removed before a new one is created, so each device
                // keeps exactly one.
                DeleteDeviceVirtualSignals(allDevices[i]);
                CreateDeviceVirtualSignals(allDevices[i], allDevices[i].Index);
                List<BACNetClientObject> objectsFromDevice = objects.Where(x => x.devIndex == allDevices[i].Index).OrderBy(x => x.bacInstance).ToList();
                for (int j = 0; j < objectsFromDevice.Count; j++)
                {
                    // Using the current count as ConfigID appends the pair at the end, so list
                    // position and ConfigID stay equal.
                    int idx = mInternal._knxObjects.Count;
                    string dptStr = JalvirixKnx.GetDPTStringFromBACType(objectsFromDevice[j].typeIndex);
                    //GroupAddress
                    mInternal.CreateKNXObject(idx, idx, dptStr, objectsFromDevice[j].description,
                        JalvirixKnx.GetFlagFromBACnetClient("U", objectsFromDevice[j].typeIndex),
                        JalvirixKnx.GetFlagFromBACnetClient("T", objectsFromDevice[j].typeIndex),
                        JalvirixKnx.GetFlagFromBACnetClient("Ri", objectsFromDevice[j].typeIndex),
                        JalvirixKnx.GetFlagFromBACnetClient("W", objectsFromDevice[j].typeIndex),
                        JalvirixKnx.GetFlagFromBACnetClient("R", objectsFromDevice[j].typeIndex),
                        true, 3, 0, null, "", false, false);
                    mInternal.objectsCount++;
                    //BACnet Object
                    mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, objectsFromDevice[j].devIndex,
                        objectsFromDevice[j].typeIndex, objectsFromDevice[j].bacInstance);
                    mExternal.objectsCount++;
                }
            }

            UpdateNeedSave.Invoke("", e);
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Removes a device's virtual (error) signals. index defaults to the device's own Index.
        /// configID is passed to DeleteObject as a list position, which requires configID to equal
        /// position.
        /// </summary>
        private void DeleteDeviceVirtualSignals(BACnetDevice newDevice, int index = -1)
        {
            if (index == -1)
                index = newDevice.Index;
            // Objects are deleted from the highest ConfigID down, because DeleteObject renumbers
            // everything after the removed index.
            foreach (var item in mExternal._bacObjects.Where(x => x.devIndex == index && x.isVirtual).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(item.configID);
            }
        }

        /// <summary>
        /// Appends one signal pair per EDE object, sorted by instance. Unlike discovery, the KNX
        /// DPT is always "1.001: switch"; only the flags follow the BACnet type. New pairs take the
        /// current KNX count as ConfigID.
        /// </summary>
        private void AddObjects(object sender, EventArgs e)
        {
            foreach (EdeObject tempObj in ((List<EdeObject>)sender).OrderBy(x => x.Instance).ToList())
            {
                int idx = mInternal._knxObjects.Count;
                //GroupAddress
                mInternal.CreateKNXObject(idx, idx, "1.001: switch", tempObj.Name, 
                    JalvirixKnx.GetFlagFromBACnetClient("U", tempObj.Type),
                    JalvirixKnx.GetFlagFromBACnetClient("T", tempObj.Type),
                    JalvirixKnx.GetFlagFromBACnetClient("Ri", tempObj.Type),
                    JalvirixKnx.GetFlagFromBACnetClient("W", tempObj.Type),
                    JalvirixKnx.GetFlagFromBACnetClient("R", tempObj.Type),
                    true, 3, 0, null, "", false, false);
                mInternal.objectsCount++;
                //BACNetObject
                mExternal.CreateBACnetObject(idx, idx, tempObj.DeviceIndex, tempObj.Type, tempObj.Instance);
                mExternal.objectsCount++;
            }
            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Replaces the device at Args[0] with a copy of the sender, and raises refresh and save
        /// events only when Args[1] is true.
        /// </summary>
        private void ModifyDeviceUpdate(object sender, MyEventArgs e)
        {
            MyEventArgs combinedArgs = e;
            BACnetDevice dev = new BACnetDevice((BACnetDevice)sender);
            int devIndex = (int)combinedArgs.Args[0];
            bool saveProject = (bool)combinedArgs.Args[1];
            // Out-of-range device indexes are ignored.
            if(devIndex >= mExternal._bacDevices.Count)
            {
                return;
            }
            mExternal._bacDevices[devIndex] = dev;

            if (saveProject)
            {
                UpdateSignalsGridView.Invoke("", e);
                UpdateNeedSave.Invoke("", e);
            }
        }

        /// <summary>
        /// Inserts one error signal for the device into both lists and re-sorts them by ConfigID.
        /// For example, with error signals at ConfigIDs 0 and 1, the new one gets ConfigID 2 and
        /// IncrementIdxConfig(1, 1) shifts the objects after 1. A negative enabledIndex adds
        /// nothing.
        /// </summary>
        private void CreateDeviceVirtualSignals(BACnetDevice device, int enabledIndex)
        {
            if (enabledIndex < 0)
                return;
            // Error signals are kept together at the top of the table; the new one goes just after
            // the last virtual object, or at 0 if there is none.
            int configID = CalculteIdToInsertSignal(device);
            
            //Move all signals to have an empty space for the error status
            int count = 1;
            // Everything after configID - 1 is shifted up by one to free configID for the error
            // signal.
            mInternal.IncrementIdxConfig(configID - 1, count);
            mExternal.IncrementIdxConfig(configID - 1, count);

            CreateErrorSignal(device, configID);
            
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.ConfigID).ToList();
            mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
        }

        /// <summary>
        /// Looks only at BACnet objects flagged virtual; the highest virtual ConfigID plus one is
        /// the insert point.
        /// </summary>
        private int CalculteIdToInsertSignal(BACnetDevice device)
        {
            List<BACNetClientObject> virtualObjs =  mExternal._bacObjects.Where(x => x.isVirtual).ToList();
            if (virtualObjs.Count == 0)
                return 0;
            else
                return virtualObjs.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Creates the pair that reports a device's communication error: a KNX "Comm Error" object
        /// and a BACnet BI with instance -1 on that device. With configID -1 each half is appended
        /// at the end of its own list. Both objectsCount fields are then set from the list sizes.
        /// </summary>
        private void CreateErrorSignal(BACnetDevice device, int configID = -1)
        {
            //ERROR Signal KNX:External Config Index 
            int id = -1;
            if (configID == -1)
                id = mInternal._knxObjects.Count;
            else
                id = configID;
            mInternal.CreateKNXObject(id, id, "1.001: switch", "Comm Error", 
                false, true, false, false, true, true, 3, 0, null, "", true, true);
            if (configID == -1)
                id = mExternal._bacObjects.Count;
            else
                id = configID;
            // The error signal is a BI with instance -1 on the device.
            mExternal.CreateBACnetObject(id, id, device.Index, BacnetType.BI, -1, true,true,true,false); 
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
        }

        /// <summary>
        /// Replaces the device at Args[0] with a copy of the sender and marks the project unsaved.
        /// The objects on that device are left unchanged.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs combined = (MyEventArgs)e;
            BACnetDevice dev = new BACnetDevice((BACnetDevice)sender);
            int devIndex = (int)combined.Args[0];
            mExternal._bacDevices[devIndex] = dev;
            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// The device's error signals are deleted first, while dev.Index still identifies them, and
        /// then the device itself is removed. For example, removing device 2 leaves its objects
        /// with devIndex -1 and moves device 3's objects to 2. Args[0] only decides whether the
        /// save and refresh events are raised.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            BACnetDevice dev = new BACnetDevice((BACnetDevice)sender);
            bool isSendedDeviceType = (bool)((MyEventArgs)e).Args[0];
            DeleteDeviceVirtualSignals(dev);
            mExternal.DeleteDevice(dev);
            // Objects of the removed device lose their device (-1), and higher device indexes
            // shift down by one to follow the device list.
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject tempObject = new BACNetClientObject(mExternal._bacObjects[i]);
                if (tempObject.devIndex != -1)
                {
                    if (tempObject.devIndex == dev.Index)
                    {
                        tempObject.devIndex = -1;
                    }
                    else if (tempObject.devIndex > dev.Index)
                    {
                        tempObject.devIndex--;
                    }
                }
                mExternal._bacObjects[i] = tempObject;
            }

            if (isSendedDeviceType)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        #endregion

        #region Visualization methods

        /// <summary>
        /// Collects the visible column indexes from both sides, with the BACnet indexes offset by
        /// the KNX column count. For example, with 12 KNX columns, BACnet column 0 is reported as
        /// 12.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> cols = new List<int>();
            int col = 0;
            mInternal.GetVisibleColumns(cols, col);
            col += mInternal.columnsCount;
            mExternal.GetVisibleColumns(cols, col);
            return cols;
        }

        /// <summary>
        /// Conversion column headers are added only when conversions are enabled for the project.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
            {
                cols.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return cols;
        }

        /// <summary>
        /// Fills the KNX form with the physical address as text and the extended-address option.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX tempForm = (frmInternalKNX)_form;
            tempForm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            tempForm.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalBacnet tempForm = (frmExternalBacnet)_form;
            mExternal.LoadFormOptions(tempForm, _mComm);            
        }

        /// <summary>
        /// Stores the communication object for later LoadExternalConfigOptions calls and passes the
        /// BACnet device limit to the form.
        /// </summary>
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            frmExternalBacnet tempForm = (frmExternalBacnet)_form;
            _mComm = commObject;
            tempForm.InitializeComms(_mComm);
            tempForm.InitializeLicense(mExternal.maxDevices);
        }

        /// <summary>
        /// Only KNX columns cycle to a next flag value; any other column gets two spaces.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)
        {
            string retValue = "  ";
            string tempValue = (string)value;
            //Internal - KNX flags
            if (columnIndex < mInternal.columnsCount)
                retValue = mInternal.GetNextFlagValue(tempValue, columnIndex);
            return retValue;
        }

        #endregion

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Hides the BACnet auto-name and auto-instance controls, which this project does not use,
        /// and connects the two auto-enumeration buttons.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumKNX += AutoEnumKNX;
            control.AutoEnumRegister += AutoEnumRegister;

            return control;
        }

        /// <summary>
        /// Auto-numbers the BACnet registers of the selected cells from StartIndex by Increment.
        /// The project is marked unsaved only when the BACnet side reports success.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct arguments = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mExternal.AutoEnumRegisters(arguments.StartIndex, arguments.Increment, cells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Auto-numbers group addresses of the selected cells from StartAddress by Increment at the
        /// given Level. The project is marked unsaved only on success.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KnxAutoEnumStruct arguments = (KnxAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mInternal.AutoEnumGroupAddresses(arguments.StartAddress, arguments.Increment, arguments.Level, cells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Swaps the IDs of two rows being exchanged. The moved row gets prevRow's original cell
        /// value, while prevRow gets the moved row's ID as a string.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int tempIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            // The ID is shown both in column 0 and in the first BACnet column, so both are
            // swapped.
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = tempIndex.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = tempIndex.ToString();
        }

        /// <summary>
        /// KNX columns ask the KNX side and BACnet columns ask the BACnet side; any column past
        /// both blocks allows multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool retVal = true;
            if (columnIndex < mInternal.columnsCount)
            {
                retVal = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if(columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                retVal = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return retVal;
        }

        /// <summary>
        /// A signal is enabled here when its BACnet object's device is enabled; the KNX Enabled
        /// flag is not checked.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (mExternal.IsEnabledDevice(mExternal._bacObjects[objectID]))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Both sides check every column. The BACnet side gets the index minus the KNX column
        /// count, which is negative for KNX columns.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
            {
                return false;
            }
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// Passes the new IP to the BACnet side for its BBMD setting and always reports true.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mExternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // A cfgID equal to the count is past the end, so it gets no border; a border marks
                // a change of device between rows.
                if (cfgID == mExternal._bacObjects.Count)
                {
                    return false;
                }

                if (mExternal._bacObjects[cfgID].devIndex != mExternal._bacObjects[lastIndex].devIndex)
                {
                    return true;
                }
                else
                {
                    return false;
                }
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
        /// Each side validates its own columns with a local index. Columns past both blocks, such
        /// as the conversion columns, are always accepted.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation ret;

            if(colIndex < mInternal.columnsCount)
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out ret);
            else if(colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out ret);
            return true;
        }

        /// <summary>
        /// Only the KNX DPT column uses the custom combo-box drawing.
        /// </summary>
        internal override bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            if (columnIndex == mInternal.COL_DPT) return true;
            else
                return false;
        }

        /// <summary>
        /// With HideDisabledRows set, rows on disabled devices are hidden. objCfgId indexes
        /// _bacObjects directly, so it must be the row's list position.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._bacObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
