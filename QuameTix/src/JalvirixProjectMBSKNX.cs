/*
 * Pairs a Modbus-side object list (mInternal) with a KNX-side one (mExternal) and keeps them
 * aligned index for index: grid row n is _mbsObjects[n] together with _knxObjects[n], and several
 * methods rely on an object's configID equalling its list position. Row creation, insertion,
 * deletion, moves and imports change both lists together and resync each objectsCount. Before
 * export, PreXBLActions builds enabled-only lists, links each side to its partner through
 * externalID and assigns conversion IDs. CheckProject first applies license limits on objects,
 * group addresses and associations, then runs the per-object checks. The class also formats "0MS:"
 * and "1KX:" value request and update lines and parses incoming change-of-value lines, which index
 * into the enabled lists built earlier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Devices;
using MetroFramework;
using QuameTix.Properties;

namespace QuameTix
{
    internal partial class JalvirixProjectMBSKNX : JalvirixProject
    {
        /// <summary>
        /// These events are raised with Invoke from the forwarding handlers and methods below, so
        /// the host must subscribe to each one before anything can fire it.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler AutoEnumKNXColMainHandler;


        /// <summary>
        /// Fixed for this project type; the setter ignores the assigned value.
        /// </summary>
        public override CompID CompatibilityID
        {
            get => CompID.IBOX_MBS_KNX;
            set { }
        }

        /// <summary>
        /// The two objects hold parallel lists in which _mbsObjects[i] and _knxObjects[i] describe
        /// the same signal. The methods here that add, remove or reorder objects work on both lists
        /// together.
        /// </summary>
        private InternalMBS mInternal;
        private ExternalKNX mExternal;
        /// <summary>
        /// Sentinel codes returned by CheckLicense, which CheckProject turns into localized
        /// messages that include the exceeded limit.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";
        /// <summary>
        /// UpdateProjectLicense applies its license tiers only while this is 0.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Creates both protocol objects and routes their events through the private forwarding
        /// handlers to this class's public events; both sides' UpdateObjectInDataGridView events
        /// share UpdateThisSignal. Code 0 is added to the inherited oemCodes list.
        /// </summary>
        public JalvirixProjectMBSKNX(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            //Internal protocol MBS
            mInternal = new InternalMBS(false);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
            //External protocol KNX
            mExternal = new ExternalKNX();
            mExternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            oemCodes.Add(0);
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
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
        /// Reads the legacy settings from keys of the MODBUS section; only the baud-rate read
        /// passes true to ExtractV4Value. The objects are parsed from signalsFile after the
        /// settings, with externalName passed along.
        /// </summary>
        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            //Parse Internal ini file fields
            mInternal.baudRate = Convert.ToInt32(JalvirixUtils.ExtractV4Value(true, iniFile.IniReadValue("MODBUS", "Baudios", "")));
            mInternal.media = Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "RS_TCP", "")));
            mInternal.connectionType = Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "RS485", "")));
            mInternal.slaveNumber = Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "Slave", "")));
            mInternal.tcpPort = Convert.ToInt32(JalvirixUtils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "Port", "")));
            mInternal.ParseMBSObjectsFromV4(signalsFile, externalName);
        }

        /// <summary>
        /// The physical address text is converted to its integer form. The three key fields get
        /// fixed values instead of values from the file, and the KNX objects are then parsed from
        /// the same signals file.
        /// </summary>
        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            //Parse External ini file fields
            mExternal.physicalAddress = JalvirixKNX.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("KNX", "PhyAdd", ""));
            mExternal.key1 = "0001";
            mExternal.key2 = "0002";
            mExternal.key3 = "0003";
            mExternal.ParseKNXObjectsFromMBSV4(signalsFile);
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
        /// Prepares the export data in three steps. First, the enabled objects of both sides are
        /// copied into the enabled lists in the same order, and each Modbus copy's externalID is
        /// set to its position, which is also the position of its KNX partner. Second, the Modbus
        /// list is sorted by bit and then by address; because OrderBy is stable, the result is
        /// ordered by address with bit breaking ties. Third, each KNX partner gets its Modbus
        /// object's new position as its externalID, so each side points at the other.
        /// </summary>
        public override void PreXBLActions()
        {
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mExternal._enabledKnxObjects = new List<KNXComObject>();
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                if(mInternal._mbsObjects[i].isEnabled)
                {
                    MBSObject temp_mbsObj = mInternal._mbsObjects[i];
                    temp_mbsObj.externalID = (short)mInternal._enabledMbsObjects.Count;
                    mInternal._enabledMbsObjects.Add(temp_mbsObj);
                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                }
            }
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.address).ToList();
            // Example: enabled objects A (address 5) and B (address 2) start at positions 0 and 1.
            // After sorting, B is at 0 and A at 1, so KNX object 1 gets externalID 0 and KNX
            // object 0 gets externalID 1.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int knxIndex = mInternal._enabledMbsObjects[i].externalID;
                if (knxIndex != -1)
                {
                    KNXComObject tempKnxObj = mExternal._enabledKnxObjects[knxIndex];
                    tempKnxObj.externalID = (short)i;
                    mExternal._enabledKnxObjects[knxIndex] = tempKnxObj;
                }
            }
            // Runs last because the KNX loop in CreateConversionsTable finds each Modbus partner
            // through the externalID links set above.
            CreateConversionsTable();
        }

        /// <summary>
        /// Gives each enabled object a conversion ID, leaving 255 when no conversion list is built
        /// for it. A Modbus object gets a list when it has any filter or operation. A KNX object
        /// also gets one when its Modbus partner, found through externalID, has filters, although
        /// the list is still built from the KNX object's own filters and operations.
        /// activeConversions and activeMappings are recreated on each call, and activeConversions
        /// is passed to every CreateConversionList call.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
            //Internal Virtual Objects
            for (int i=0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int conversionId = 255;
                if (mInternal._enabledMbsObjects[i].filterIDs.Count > 0 || mInternal._enabledMbsObjects[i].operationIDs.Count > 0)
                {
                    conversionId = JalvirixConversion.CreateConversionList(mInternal._enabledMbsObjects[i].filterIDs, mInternal._enabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MBSObject tempObject = mInternal._enabledMbsObjects[i];
                tempObject.conversionID = (short)conversionId;
                mInternal._enabledMbsObjects[i] = tempObject;
            }
            //External Real Objects
            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                int conversionId = 255;
                int mbsID = mExternal._enabledKnxObjects[i].externalID;
                if (mExternal._enabledKnxObjects[i].filterIDs.Count > 0 || mExternal._enabledKnxObjects[i].operationIDs.Count > 0
                    || mInternal._enabledMbsObjects[mbsID].filterIDs.Count > 0)
                {
                    conversionId = JalvirixConversion.CreateConversionList(mExternal._enabledKnxObjects[i].filterIDs, mExternal._enabledKnxObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                KNXComObject tempObject = mExternal._enabledKnxObjects[i];
                tempObject.conversionID = (short)conversionId;
                mExternal._enabledKnxObjects[i] = tempObject;
            }
        }

        public override void PostXBLActions()
        {
        }

        /// <summary>
        /// Parses the license number and applies the matching tier: object limits on both sides, a
        /// group-address limit, and an association limit of twice the group-address count. Example:
        /// 600 sets 600 objects per side, 600 group addresses and 1200 associations; tier 100
        /// differs by allowing 250 KNX objects. Any other number sets every limit to -1, which
        /// CheckLicense treats as no limit. A non-numeric string throws in Convert.ToInt32.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (license)
                {
                    //MBS-KNX License
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxGAddress = 100;
                        mExternal.maxAssociations = 200;
                        mExternal.maxObjects = 250;
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxGAddress = 250;
                        mExternal.maxAssociations = 500;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxGAddress = 600;
                        mExternal.maxAssociations = 1200;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxGAddress = 1200;
                        mExternal.maxAssociations = 2400;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxGAddress = 3000;
                        mExternal.maxAssociations = 6000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxGAddress = -1;
                        mExternal.maxAssociations = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Indexes 1 to 3 set only the object limits on both sides and leave the group-address and
        /// association limits as they were. Any other index sets the object limits to -1 and, when
        /// a device license string is given, runs UpdateProjectLicense, which can set them again.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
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
                    mInternal.maxObjects = -1; //No limit
                    mExternal.maxObjects = -1; //No limit
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled Modbus objects only; the KNX list is not consulted.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (MBSObject temp_obj in mInternal._mbsObjects)
            {
                if (temp_obj.isEnabled)
                {
                    count++;
                }
            }
            return count;
        }

        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns the text for the same license tiers as UpdateProjectLicense. An unknown number
        /// gives "-", and non-numeric text throws in Convert.ToInt32.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            // MBS-KNX Licenses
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
            }
            return "-";
        }

        /// <summary>
        /// Forwards the event with an empty string as the sender instead of the original sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// The sender must be a CellModification or the cast throws; it is passed on as the sender.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification modifs = (CellModification)sender;
            UpdateThisSignalGridView.Invoke(modifs, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler.Invoke(sender, e);
        }

        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Cell 0 holds the 1-based object number, so 1 is subtracted to index _mbsObjects. For a
        /// fixed object, the listed internal and external cells and the cell at index 19 are made
        /// read-only, with external indexes offset by mInternal.columnsCount. Other rows are
        /// returned untouched, so this never clears ReadOnly.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int indexObj = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            if (mInternal._mbsObjects[indexObj].isFixed)
            {
                //Internal columns
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;
                //External columns
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DPT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_LISTENING].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_U].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_T].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_RI].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_W].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_R].ReadOnly = true;
                //Global
                dataGridViewRow.Cells[19].ReadOnly = true;
            }
            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per object with the internal cells first, then the KNX cells, then the
        /// conversions button cell, matching the global column order. Virtual objects get the
        /// virtual back color on every cell. Other rows are painted white only when cell 1 converts
        /// to true; otherwise the default style stays. Any exception empties the list and shows a
        /// message, so a partial grid is never returned.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            //Init vars
            //Create a list of all data grid rows that we need to add to our data grid view component
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            try
            {
                //Go thought the complete list of signals
                for (int n = 0; n < mInternal.objectsCount; n++)
                {
                    //Create Row object
                    DataGridViewRow row = new DataGridViewRow();
                    mInternal.PopulateRow(ref row, n, false);
                    mExternal.PopulateRow(ref row, n);
                    //Extra parameters
                    PopulateExtraParameters(ref row, n);
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (mInternal._mbsObjects[n].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else
                        {
                            if (Convert.ToBoolean(row.Cells[1].Value))
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                    }
                    rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                rows.Clear();
                // Application.OpenForms[0] is used as the owner, so at least one form must be
                // open.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return rows;
        }


        /// <summary>
        /// Adds the conversions button cell. Its text is "Enabled" when either side of the object
        /// has any filter or operation and "-" otherwise, and virtual objects get a read-only cell.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int objIndex)
        {
            DataGridViewTextButtonCell cel_more = new DataGridViewTextButtonCell();
            //Init vars
            cel_more = new DataGridViewTextButtonCell();

            cel_more.ButtonClickHandler = (o, e) =>
            {
                // The clicked cell is taken as the first selected cell of the grid two parents
                // above the button control, so the click must already have selected it.
                var cell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                // The object index is recomputed from the row's cell 0 at click time, so the
                // dialog edits the object the row shows now even if rows moved after the cell was
                // created.
                objIndex = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                ConversionObject tempInternalObject = JalvirixConversion.GetConversionObject(mInternal._mbsObjects[objIndex]);
                ConversionObject tempExternalObject = JalvirixConversion.GetConversionObject(mExternal._knxObjects[objIndex]);
                // The dialog works on conversion copies of both objects. They are written back
                // only when saveResults is set, and the cell text then follows the same "Enabled"
                // or "-" rule as at creation.
                using (var f = new frmSelectConversion(mFilters, mOperations, tempInternalObject, tempExternalObject, INTERNAL_PROTOCOLS.MBS, EXTERNAL_PROTOCOLS.KNX))
                {
                    f.ShowDialog();
                    if (f.saveResults)
                    {
                        mInternal._mbsObjects[objIndex] = JalvirixConversion.ReplaceConversions(mInternal._mbsObjects[objIndex], f.InternalObject);
                        mExternal._knxObjects[objIndex] = JalvirixConversion.ReplaceConversions(mExternal._knxObjects[objIndex], f.ExternalObject);
                        if (f.InternalObject.filterIDs.Count > 0 || f.InternalObject.operationIDs.Count > 0)
                        {
                            e.Text = "Enabled";
                        }
                        else if (f.ExternalObject.filterIDs.Count > 0 || f.ExternalObject.operationIDs.Count > 0)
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
                // Marks the click as handled whether or not the dialog was saved.
                e.Handled = true;
            };

            //More value
            if (mInternal._mbsObjects[objIndex].filterIDs.Count > 0 || mInternal._mbsObjects[objIndex].operationIDs.Count > 0)
            {
                cel_more.Value = "Enabled";
            }
            else if (mExternal._knxObjects[objIndex].filterIDs.Count > 0 || mExternal._knxObjects[objIndex].operationIDs.Count > 0)
            {
                cel_more.Value = "Enabled";
            }
            else
            {
                cel_more.Value = "-";
            }

            //Add cell to the row
            row.Cells.Add(cel_more);
            if (mInternal._mbsObjects[objIndex].isVirtual)
            {
                cel_more.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits the row into its internal cells, [0, columnsInternal), and its external cells,
        /// [columnsInternal, columnsInternal + columnsExternal), and saves each part through its
        /// own protocol object. Cells are cloned because a cell already in one row cannot be added
        /// to another, and the value is set on each clone explicitly. The object index comes from
        /// cell 0 minus one, as elsewhere.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            //Internal part
            DataGridViewRow newDataRow = new DataGridViewRow();
            int expectedConfigId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < columnsInternal; ++i)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }
            mInternal.SaveThisRow(newDataRow, expectedConfigId);

            //External part
            newDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; ++i)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(newDataRow, expectedConfigId);
        }

        /// <summary>
        /// Appends a new pair when indexRow is -1 or no objects exist: a default Modbus object and
        /// a default KNX object are created with the current list count as their IDs, both counts
        /// are raised, and a populated row is returned. Otherwise both sides run
        /// IncrementIdxConfig(indexRow, 1), and the new pair gets one more than the configID the
        /// object at indexRow has afterwards. Both lists are then re-sorted by configID and an
        /// empty row is returned, so the inserted object is not shown through the return value.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();

            if (indexRow == -1 || mInternal._mbsObjects.Count == 0)
            {
                mInternal.CreateMBSObject(mInternal._mbsObjects.Count, mInternal._mbsObjects.Count, "", false, 16, 0, 0, 0xFF, 2, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateKNXObject(mExternal._knxObjects.Count, mExternal._knxObjects.Count, "7.x", "", true, true, false, true, true, true, 3, 0, 0, null, "");
                mExternal.objectsCount++;
                row = new DataGridViewRow();
                // After both increments the two counts are equal, so the crossed count arguments
                // both point to the new last object.
                mInternal.PopulateRow(ref row, mExternal.objectsCount - 1, false);
                mExternal.PopulateRow(ref row, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref row, mInternal.objectsCount - 1);
            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                int registerAddr = mInternal._mbsObjects[indexRow].configID + 1;
                mInternal.CreateMBSObject(registerAddr, registerAddr, "", false, 16, 0, 0, 0xFF, 2, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateKNXObject(registerAddr, registerAddr, "7.x", "", true, true, false, true, true, true, 3, 0, 0, null, "");
                mExternal.objectsCount++;
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.configID).ToList();
                row = new DataGridViewRow();
            }
            return row;
        }
        /// <summary>
        /// Inserts count default pairs after indexRow with consecutive IDs, then re-sorts both
        /// lists; with indexRow -1 nothing happens. Example: if the object at indexRow has configID
        /// 7 after IncrementIdxConfig, count 3 creates pairs with IDs 8, 9 and 10.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int initialValue = mInternal._mbsObjects[indexRow].configID + 1;
                for (int i = initialValue; i < initialValue + count; ++i)
                {
                    mInternal.CreateMBSObject(i, i, "", false, 16, 0, 0, 0xFF, 2, false, false, false, -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateKNXObject(i, i, "7.x", "", true, true, false, true, true, true, 3, 0, 0, null, "");
                    mExternal.objectsCount++;
                }
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index from both lists, resyncs both counts and renumbers configID
        /// and externalID to each object's new position. Example: deleting index 1 of three objects
        /// gives the former index 2 the IDs 1.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._mbsObjects.RemoveAt(index);
            mExternal._knxObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._knxObjects.Count;

            // Update config and external id
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject temp_mbsObj = mInternal._mbsObjects[i];
                temp_mbsObj.configID = (short)i;  //Update object config ID
                temp_mbsObj.externalID = (short)i; //Update object external ID
                mInternal._mbsObjects[i] = temp_mbsObj;
            }
            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KNXComObject tempKnxObj = mExternal._knxObjects[i];
                tempKnxObj.configID = (short)i;  //Update object config ID
                tempKnxObj.externalID = (short)i; //Update object external ID
                mExternal._knxObjects[i] = tempKnxObj;
            }
        }

        /// <summary>
        /// Fixed objects cannot be removed, and only the Modbus side decides this.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._mbsObjects[index].isFixed)
                return false;
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._mbsObjects[index].isVirtual)
                return true;
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            return Color.Black;
        }

        //Move rows up/down
        public override void MoveRow(int index, bool moveDown)
        {
            // Swaps the pair at index with its neighbour below or above in both lists, adjusting
            // configID by one in each direction so IDs keep matching positions; externalID is
            // copied from configID. Example: moving index 2 down gives the old index-2 object
            // configID 3 at position 3, and the old index-3 object configID 2 at position 2. The
            // neighbour must exist: index + 1 past the end or index - 1 below 0 throws
            // ArgumentOutOfRangeException.
            MBSObject cur_obj = mInternal._mbsObjects[index];
            KNXComObject cur_obj_ext = mExternal._knxObjects[index];

            if (moveDown)
            {
                MBSObject next_obj = mInternal._mbsObjects[index + 1];
                cur_obj.configID += 1;
                cur_obj.externalID = cur_obj.configID; // Internal and external id are the same
                next_obj.configID -= 1;
                next_obj.externalID = next_obj.configID;
                KNXComObject next_obj_ext = mExternal._knxObjects[index + 1];
                cur_obj_ext.configID += 1;
                cur_obj_ext.externalID = cur_obj_ext.configID;
                next_obj_ext.configID -= 1;
                next_obj_ext.externalID = next_obj_ext.configID;

                mInternal._mbsObjects[index] = next_obj;
                mInternal._mbsObjects[index + 1] = cur_obj;
                mExternal._knxObjects[index] = next_obj_ext;
                mExternal._knxObjects[index + 1] = cur_obj_ext;

            }
            else
            {
                MBSObject prev_obj = mInternal._mbsObjects[index - 1];
                cur_obj.configID -= 1;
                cur_obj.externalID = cur_obj.configID;
                prev_obj.configID += 1;
                prev_obj.externalID = prev_obj.configID;
                KNXComObject prev_obj_ext = mExternal._knxObjects[index - 1];
                cur_obj_ext.configID -= 1;
                cur_obj_ext.externalID = cur_obj_ext.configID;
                prev_obj_ext.configID += 1;
                prev_obj_ext.externalID = prev_obj_ext.configID;

                mInternal._mbsObjects[index] = prev_obj;
                mInternal._mbsObjects[index - 1] = cur_obj;
                mExternal._knxObjects[index] = prev_obj_ext;
                mExternal._knxObjects[index - 1] = cur_obj_ext;
            }
        }

        /// <summary>
        /// Runs the license check first and returns its localized message plus the exceeded limit;
        /// the "OK" result falls through to the object checks. The result is "0" whenever
        /// firstError is still -1 afterwards, and otherwise the text from CheckObjects.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            //Go through our complete list and create the simple representation used for the device
            string exitCode = CheckLicense();
            if (exitCode == ERROR_MAXOBJECTS)
            {
                return Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            else if (exitCode == ERROR_MAXGA)
            {
                return Resources.error_maxGA + mExternal.maxGAddress.ToString();
            }
            else if (exitCode == ERROR_MAXASSOCIATIONS)
            {
                return Resources.error_maxAssociations + mExternal.maxAssociations.ToString();
            }
            exitCode = CheckObjects(ref firstError);
            if (firstError == -1)
                return "0";
            else
                return exitCode;
        }

        /// <summary>
        /// Drops, on both sides, filter and operation references whose id is past the end of the
        /// current mFilters or mOperations list. The loops run backwards so RemoveAt does not shift
        /// entries not yet visited. Example: with three filters, ids 0 to 2 stay and id 3 is
        /// removed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject temp_mbsObj = mInternal._mbsObjects[i];
                for (int iFilter = temp_mbsObj.filterIDs.Count; iFilter > 0; iFilter--)
                {
                    if (temp_mbsObj.filterIDs[iFilter - 1].id > mFilters.Count - 1)
                    {
                        temp_mbsObj.filterIDs.RemoveAt(iFilter - 1);
                    }
                }
                for (int iOp = temp_mbsObj.operationIDs.Count; iOp > 0; iOp--)
                {
                    if (temp_mbsObj.operationIDs[iOp - 1].id > mOperations.Count - 1)
                    {
                        temp_mbsObj.operationIDs.RemoveAt(iOp - 1);
                    }
                }
                mInternal._mbsObjects[i] = temp_mbsObj;
            }
            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                KNXComObject temp_knxObj = mExternal._knxObjects[i];
                for (int iFilter = temp_knxObj.filterIDs.Count; iFilter > 0; iFilter--)
                {
                    if (temp_knxObj.filterIDs[iFilter - 1].id > mFilters.Count - 1)
                    {
                        temp_knxObj.filterIDs.RemoveAt(iFilter - 1);
                    }
                }
                for (int iOp = temp_knxObj.operationIDs.Count; iOp > 0; iOp--)
                {
                    if (temp_knxObj.operationIDs[iOp - 1].id > mOperations.Count - 1)
                    {
                        temp_knxObj.operationIDs.RemoveAt(iOp - 1);
                    }
                }
                mExternal._knxObjects[i] = temp_knxObj;
            }
        }

        /// <summary>
        /// Embeds the form as a child control; TopLevel must be false before a Form can be placed
        /// inside another control. Each call subscribes UpdateInfoInternal again.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS frm = (frmInternalMBS)GetInternalForm();
            frm.UpdateInfo += UpdateInfoInternal;
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;
            return frm;
        }

        public override Form LoadExternalForm()
        {
            frmExternalKNX frm = (frmExternalKNX)GetExternalForm();
            frm.UpdateInfo += UpdateInfoExternal;
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;
            return frm;
        }

        /// <summary>
        /// Checks enabled objects only. KNX objects are picked by looking up their Modbus partner
        /// through configID, which relies on configID matching the list position. Modbus objects
        /// are checked together first, then KNX objects one at a time, stopping at the first result
        /// other than "0". The loop bound is the Modbus count but it indexes the KNX list, so both
        /// selections must be the same length.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // Get the pack of signals
            System.Collections.Generic.List<MBSObject> array = mInternal._mbsObjects.Where(x => x.isEnabled == true).ToList();
            System.Collections.Generic.List<KNXComObject> arrayKNX = mExternal._knxObjects.Where(x => mInternal._mbsObjects[x.configID].isEnabled == true).ToList();

            string temp = mInternal.CheckProjectObjects(array, ref firstError);
            if (temp != "0")
                return temp;

            //Create the objects
            for (int i = 0; i < array.Count; i++)
            {
                temp = mExternal.CheckProjectObjects(arrayKNX[i], ref firstError);
                if (temp != "0")
                    return temp;
            }

            return "0";
        }

        /// <summary>
        /// Rebuilds the enabled lists the same way the first step of PreXBLActions does. It then
        /// checks, in order, the object limits, the number of distinct group addresses and the
        /// number of associations, and returns the first exceeded code. The object limits are
        /// checked only when mInternal.maxObjects is not -1, and in that case the KNX count is also
        /// compared with mExternal.maxObjects. On success the KNX lists are cleared again but
        /// _enabledMbsObjects stays filled, which the value-line methods below look up; an early
        /// return leaves all of them filled.
        /// </summary>
        private string CheckLicense()
        {
            //EXTERNAL (Configurator) - License check
            {
                //Enabled signals
                mInternal._enabledMbsObjects = new List<MBSObject>();
                mExternal._enabledKnxObjects = new List<KNXComObject>(); ;
                for (int i = 0; i < mInternal._mbsObjects.Count; i++)
                {
                    if (mInternal._mbsObjects[i].isEnabled)
                    {
                        MBSObject temp_mbsObj = mInternal._mbsObjects[i];
                        temp_mbsObj.externalID = (short)mInternal._enabledMbsObjects.Count;
                        mInternal._enabledMbsObjects.Add(temp_mbsObj);
                        mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                    }
                }

                //Rules check
                if (mInternal.maxObjects != -1)
                {
                    // Example: with maxObjects 100 on both sides, 101 enabled objects return
                    // ERROR_MAXOBJECTS before any group address is counted.
                    if (mInternal._enabledMbsObjects.Count > mInternal.maxObjects || mExternal._enabledKnxObjects.Count > mExternal.maxObjects)
                    {
                        return ERROR_MAXOBJECTS;
                    }
                }

                //External signals
                MountGroupAddressesObject();
                if (mExternal.maxGAddress != -1)
                {
                    if (mExternal._groupAddresses.Count > mExternal.maxGAddress)
                    {
                        return ERROR_MAXGA;
                    }
                }
                //External signals
                MountAssociationsObject();
                if (mExternal.maxAssociations != -1)
                {
                    if (mExternal._associations.Count > mExternal.maxAssociations)
                    {
                        return ERROR_MAXASSOCIATIONS;
                    }
                }
                mExternal._enabledKnxObjects.Clear();
                mExternal._groupAddresses.Clear();
                mExternal._associations.Clear();


            }
            return "OK";
        }

        /// <summary>
        /// Collects each enabled KNX object's sending address and listening addresses, keeping the
        /// first entry seen for each address value, and stores them sorted ascending by address.
        /// Associations refer to the positions in this sorted list.
        /// </summary>
        private void MountGroupAddressesObject()
        {
            List<GroupAddress> tempGroupList = new List<GroupAddress>();
            //External signals
            foreach (KNXComObject knxObject in mExternal._enabledKnxObjects)
            {
                if (!tempGroupList.Exists(x => x.address == knxObject.sendingAddress.address))
                {
                    tempGroupList.Add(knxObject.sendingAddress);
                }
                foreach (GroupAddress ga in knxObject.listeningAddresses)
                {
                    if (!tempGroupList.Exists(x => x.address == ga.address))
                    {
                        tempGroupList.Add(ga);
                    }
                }
            }
            mExternal._groupAddresses = tempGroupList.OrderBy(o => o.address).ToList(); ;
        }

        /// <summary>
        /// For each enabled KNX object, adds an association for its sending address and one for
        /// every listening address. It must run after MountGroupAddressesObject, because
        /// CreateAssociation looks up positions in _groupAddresses.
        /// </summary>
        private void MountAssociationsObject()
        {
            //External signals
            mExternal._associations = new List<Association>();
            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                //Sendings
                CreateAssociation((Int16)i, mExternal._enabledKnxObjects[i].sendingAddress.address);
                foreach (GroupAddress ga in mExternal._enabledKnxObjects[i].listeningAddresses)
                {
                    //Listenings
                    CreateAssociation((Int16)i, ga.address);
                }
            }
        }

        /// <summary>
        /// Both stored indexes are 1-based: addressIndex is the address's position in
        /// _groupAddresses plus one, and goIndex is the object's position plus one. Example: an
        /// address at position 2 for object 0 gives addressIndex 3 and goIndex 1. An address that
        /// is not found gives FindIndex -1 and so addressIndex 0. A pair already present is not
        /// added again, so an address one object uses for both sending and listening counts once.
        /// </summary>
        private void CreateAssociation(Int16 configID, UInt16 address)
        {
            Association asc;
            Int16 index = 0;
            index = (Int16)mExternal._groupAddresses.FindIndex(x => x.address == address);
            asc = new Association();
            asc.addressIndex = (Int16)(index + 1);
            asc.goIndex = (Int16)(configID + 1);
            if (!mExternal._associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex))
            {
                mExternal._associations.Add(asc);
            }
        }

        private bool CheckMBMParams()
        {
            return true;
        }

        /// <summary>
        /// Parses one incoming change-of-value line; in both branches up to two trailing CR or LF
        /// characters are removed first, so a CR LF ending is stripped. A line starting with "0" is
        /// Modbus: the text between ':' and '=' is a hex index into _enabledMbsObjects, which
        /// CheckLicense or PreXBLActions must have filled, and id becomes that object's configID.
        /// For example, "0MS:0000000A=12.5;x" gives index 10 and value 12.5. Any other line is KNX:
        /// after ':', four hex digits give a 1-based index that is stored in id minus one, so
        /// "1KX:00030A01=1" gives id 2, and the next four hex digits are read into groupAddr.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.StartsWith("0")) //Internal MBS Object
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    string[] splitAddr = line.Split('=');
                    int valIndex = int.Parse(splitAddr[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    id = mInternal._enabledMbsObjects[valIndex].configID;
                    // In both branches, "f" or an empty value gives 0xFF. "inf" returns early with
                    // id already set and value left as passed in. Any other text up to ';' is
                    // parsed with invariant culture, so a dot is the decimal separator.
                    if (splitAddr[1] == "f" || splitAddr[1] == "")
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        string valueString = splitAddr[1].Split(';')[0];
                        if (valueString == "inf")
                        {
                            return;
                        }
                        value = float.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else //External KNX Object
                {
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    string[] splitAddr = line.Split('=');
                    string valueString = splitAddr[0].Split(':')[1];
                    int xblIndex = int.Parse(valueString.Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
                    int groupAddr = int.Parse(valueString.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
                    id = xblIndex - 1;
                    if (splitAddr[1] == "f" || splitAddr[1] == "") value = 0xFF;
                    else
                    {
                        string valString = splitAddr[1].Split(';')[0];
                        if (valString == "inf") return;
                        value = float.Parse(valString, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }

                }

            }
            catch (Exception ex)
            {
                // Any parse failure is logged and reported as id -1 and value -1.
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 builds a Modbus line, with the object's position in the enabled list found by
        /// configID; other columns build a KNX line using rowIndex. An empty result from the
        /// builder is returned without a prefix, and exceptions are logged and give "".
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                if (columnIndex == 1)
                {
                    line = JalvirixModbus.CreateSignalViewerLineNoPrefix(mInternal._mbsObjects[id], mInternal._enabledMbsObjects.FindIndex(x => x.configID == mInternal._mbsObjects[id].configID), value);
                    if (line == "")
                    {
                        return "";
                    }
                    line = "0MS:" + line;
                }
                else
                {
                    line = JalvirixKNX.CreateSignalViewerLineNoPrefix(mExternal._knxObjects[id], rowIndex, value);
                    if (line == "")
                    {
                        return "";
                    }
                    line = "1KX:" + line;
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Column 1 asks for a Modbus value by the object's position in _enabledMbsObjects, written
        /// as 8 hex digits, so position 31 gives "0MS:0000001F?". An object missing from that list
        /// gives -1, which formats as FFFFFFFF. Other columns use xblRealIndex plus one and the
        /// object's sending group address, each as 4 hex digits, so index 2 with address 0x0A01
        /// gives "1KX:00030A01?".
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string line;
                if (columnIndex == 1)
                {

                    string mbsIndex = mInternal._enabledMbsObjects.FindIndex(x => x.configID == objectIndex).ToString("X");
                    mbsIndex = mbsIndex.PadLeft(8, '0');
                    line = "0MS:" + mbsIndex + "?";
                }
                else
                {
                    string knxIndex = (xblRealIndex + 1).ToString("X");
                    knxIndex = knxIndex.PadLeft(4, '0');
                    KNXComObject tempGA = mExternal._knxObjects[objectIndex];
                    string groupAddr = tempGA.sendingAddress.address.ToString("X");
                    groupAddr = groupAddr.PadLeft(4, '0');
                    line = "1KX:" + knxIndex + groupAddr + "?";
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds both request lines at once in the same formats as CreateAskValueLine, Modbus
        /// first. On any exception both entries are empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] lines = new string[2];
                //0MS:XXXXXXXX? Dev.->Int (Asks for address X value)
                string mbsIndex = mInternal._enabledMbsObjects.FindIndex(x => x.configID == id).ToString("X");
                mbsIndex = mbsIndex.PadLeft(8, '0');
                lines[0] = "0MS:" + mbsIndex + "?";
                //1KX:r.groupAddr? Dev.->Int(Requests the state of group address “groupAddr”. r specifies the GroupAddress configuration slot.
                string knxIndex = (xblRealIndex + 1).ToString("X");
                knxIndex = knxIndex.PadLeft(4, '0');
                KNXComObject tempGA = mExternal._knxObjects[id];
                string groupAddr = tempGA.sendingAddress.address.ToString("X");
                groupAddr = groupAddr.PadLeft(4, '0');
                lines[1] = "1KX:" + knxIndex + groupAddr + "?";
                return lines;
            }
            catch (Exception ex)
            {
                string[] lines = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return lines;
            }
        }

        /// <summary>
        /// Imports rows from a spreadsheet grid. The current lists are copied first so that a
        /// failure can restore them. With addSignals true the rows are appended after the existing
        /// objects; otherwise both lists are cleared and rebuilt. Each row gives a Modbus object
        /// from the cells starting at column 0 and a KNX object from the cells starting at
        /// mInternal.columnsCount, with each extractor given the current object count. The
        /// grid-refresh event is raised only on success.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {

            // Save actual objects in case of mistake
            mInternal._mbsObjectsForRestore = new List<MBSObject>();
            mInternal._mbsObjectsForRestore = mInternal._mbsObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KNXComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            // The row number reported on failure is the 0-based row when appending and the 1-based
            // row when replacing; -1 means the failure happened before any row was read.
            int errObj = -1;    //Debug info
            try
            {
                //Replace signals
                if (addSignals == true)    //If the Excel operation is not to restore, signals are set at the end
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; ++i)
                    {
                        errObj = i;
                        bool OEM = false;
                        MBSObject temp_mbsObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, OEM, false);
                        mInternal._mbsObjects.Add(temp_mbsObj);
                        mInternal.objectsCount++;
                        KNXComObject temp_knxObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._knxObjects.Add(temp_knxObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._mbsObjects.Clear();  //Remove current signals
                    mExternal._knxObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; ++i)
                    {
                        errObj = i + 1;
                        bool OEM = false;
                        MBSObject temp_mbsObj = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, OEM, false);
                        mInternal._mbsObjects.Add(temp_mbsObj);
                        mInternal.objectsCount++;
                        KNXComObject temp_knxObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._knxObjects.Add(temp_knxObj);
                        mExternal.objectsCount++;
                    }

                }

                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;
                UpdateSignalsGridView.Invoke("", new EventArgs());

                //Clear objects for restore
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (errObj == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + errObj.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Restores the copies taken at the start and resyncs both counts, so a failed
                // import leaves the object lists as they were.
                mInternal._mbsObjects = mInternal._mbsObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;
                //Clear objects for restore
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates the internal cells first and checks the external cells only when that result
        /// is not ERROR. The larger RowValidation value of the two is returned, and the external
        /// check overwrites errorMessage whenever it runs. Cells are cloned with their values and
        /// made editable before checking.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            //Parse data
            RowValidation rowVal = RowValidation.OK;

            //Internal part
            DataGridViewRow newDataRow = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; ++i)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                newDataRow.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            rowVal = mInternal.CheckThisExcelRow(newDataRow, out errorMessage);

            if (rowVal != RowValidation.ERROR)
            {
                //External part
                newDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; ++i)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    newDataRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                RowValidation rowValExternal = mExternal.CheckThisExcelRow(newDataRow, out errorMessage);

                if (rowValExternal > rowVal)
                {
                    return rowValExternal;
                }
            }


            return rowVal;
        }

        /// <summary>
        /// Imports the selected rows, those whose cell 0 is true, from a KNX project grid. Mode 0
        /// extracts a new pair per row, and mode 1 clears both lists first. Mode 2 looks for
        /// existing objects whose group address matches the text in cell 4 for ESF data, or cell 5
        /// otherwise; it extracts a new pair when none match and replaces every match on both sides
        /// when some do. The Modbus description is built by mExternal from the chosen parts joined
        /// with separator. Any other mode changes no objects, and on failure the saved lists are
        /// restored and the row index is reported.
        /// </summary>
        public override void PopulateProjectFromKNXDataGridView(DataGridView dgv, int replaceMode, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, bool isESF)
        {
            // Save actual objects in case of mistake
            mInternal._mbsObjectsForRestore = new List<MBSObject>();
            mInternal._mbsObjectsForRestore = mInternal._mbsObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KNXComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            int errObj = -1;    //Debug info
            try
            {
                //Create new signals from KNX configurator
                if (replaceMode == 0)
                {
                    for (int i = 0; i < dgv.Rows.Count; ++i)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value))
                        {
                            errObj = i;
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._mbsObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], 
                                descGP, descGS, descGA, descObjName, separator, -1));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                    
                }
                else if (replaceMode == 1)    //If the KNX operation is to replace the complete project
                {
                    mInternal._mbsObjects.Clear();  //Remove current signals
                    mExternal._knxObjects.Clear();  //Remove current signals
                    for (int i = 0; i < dgv.Rows.Count; ++i)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value))
                        {
                            errObj = i;
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._mbsObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i],
                                descGP, descGS, descGA, descObjName, separator, -1));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                else if (replaceMode == 2)    //Replace signals with same address/DPT
                {
                    for (int i = 0; i < dgv.Rows.Count; ++i)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value))
                        {
                            errObj = i;
                            List<int> indexes;
                            if (isESF)
                                indexes = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[4].Value.ToString());
                            else
                                indexes = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[5].Value.ToString());
                            if (indexes.Count == 0)
                            {
                                mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal._mbsObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, -1));
                                mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                            }
                            else
                            {
                                foreach (var index in indexes)
                                {
                                    mInternal.ReplaceObjectFromESFRow(dgv.Rows[i], index, isESF);
                                    mExternal.ReplaceObjectFromESFRow(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, index, isESF);
                                }
                            }
                        }
                    }
                }

                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;
                UpdateSignalsGridView.Invoke("", new EventArgs());

                //Clear objects for restore
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (errObj == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + errObj.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                mInternal._mbsObjects = mInternal._mbsObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                //Clear objects for restore
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }
    }
}
