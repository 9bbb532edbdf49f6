/*
 * Keeps two index-aligned object lists, a Modbus list in mInternal and a BACnet client list in
 * mExternal, so that grid row i stands for _mbsObjects[i] together with _bacObjects[i], and every
 * add, insert, move, delete, import or device change edits both lists the same way. Rows for the
 * signals grid are built from both parts plus a conversions cell, and edited rows are split back
 * into the two column blocks. Before XBL output, PreXBLActions builds enabled sublists,
 * cross-links them through externalID and then builds the conversion tables. Live values travel as
 * text lines with a "0MS:" or "1BC:" prefix that carry hex positions in those enabled sublists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Most methods rely on configID matching the list position in both full lists. DeleteObject
    /// renumbers to restore this, and the insert paths re-sort by configID after creating objects.
    /// Code that indexes _mbsObjects or _bacObjects with a configID, such as CheckObjects,
    /// DeleteDeviceVirtualSignals and ModifyDeviceUpdate, depends on it.
    /// </summary>
    class JalvirixProjectMBSBACnet : JalvirixProject
    {
        /// <summary>
        /// Sentinel returned by CheckLicense and compared in CheckProject. It is never shown to the
        /// user: CheckProject turns it into the resource error text followed by the internal object
        /// limit.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// Modbus side of each row. The constructor subscribes to its grid refresh, single-cell
        /// update and auto-enumeration events.
        /// </summary>
        private InternalMBS mInternal;
        /// <summary>
        /// BACnet side of each row, holding the object list, the device list and the network
        /// settings. The constructor subscribes to its single-cell update and auto-enumeration
        /// events, but not to a grid refresh.
        /// </summary>
        private ExternalBacNet mExternal;

        /// <summary>
        /// The events below are raised directly from the private handlers and form callbacks in
        /// this class, mostly with string.Empty as sender.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;

        /// <summary>
        /// Stays null until InitializeComms stores the communication object. If
        /// LoadExternalConfigOptions runs before that, it passes null to LoadFormOptions.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// Private and not assigned anywhere in this class, so it keeps its default of 0 and the
        /// license switch in UpdateProjectLicense runs on every call.
        /// </summary>
        private int licenseType;

        private List<BACNetSrvObject> bacObjectsForRestore;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// The getter returns the same fixed ID every time, and the setter discards any value
        /// assigned to it.
        /// </summary>
        public override CompID CompatibilityID { get => CompID.IBOX_MBS_BAC; set {; } }

        /// <summary>
        /// Both protocol parts route UpdateObjectInDataGridView into UpdateThisSignal, which casts
        /// the sender to CellModification, so either part must raise that event with such a sender.
        /// The BACnet part is built for the Modbus internal protocol.
        /// </summary>
        public JalvirixProjectMBSBACnet(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalMBS(false);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            bacObjectsForRestore = new List<BACNetSrvObject>();

            mExternal = new ExternalBacNet(INTERNAL_PROTOCOLS.MBS);
            mExternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;


            oemCodes.Add(0);
        }

        /// <summary>
        /// Loading is delegated to the Modbus part, which reads its settings and objects from the
        /// XML node.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        /// <summary>
        /// Loading is delegated to the BACnet part in the same way.
        /// </summary>
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// The node passed by reference is handed on by value, so the method returns whatever
        /// element the Modbus part produces.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// The BACnet part produces the returned element in the same way.
        /// </summary>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// The V4 INI format is not read for this protocol pair, so the call leaves the project
        /// unchanged.
        /// </summary>
        public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            ;
        }

        /// <summary>
        /// Same as the internal case: no V4 import for the BACnet side.
        /// </summary>
        public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
        {
            ;
        }

        /// <summary>
        /// Relies on the enabled lists and conversion IDs that PreXBLActions prepared, if the
        /// Modbus part uses them.
        /// </summary>
        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        /// <summary>
        /// The BACnet counterpart of CreateInternalXBLNode.
        /// </summary>
        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Rebuilds all four enabled lists from scratch and cross-links them. In the enabled lists,
        /// externalID means "position of my partner in the other enabled list", while in the full
        /// lists it tracks the row index. The method runs four linking passes and must finish
        /// before CreateConversionsTable, which reads those links.
        /// </summary>
        public override void PreXBLActions()
        {
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();
            mExternal._enabledVirtualBacObjects = new List<BACNetClientObject>();
            mExternal._enabledBacDevices = new List<BACnetDevice>();

            // First pass. A row is taken only if its Modbus object is enabled and its BACnet
            // object's device is enabled. Non-virtual pairs go into the two regular enabled lists,
            // and each side records the position its partner is about to get. Virtual pairs put
            // the BACnet object into _enabledVirtualBacObjects instead, so the Modbus list and the
            // regular BACnet list can drift apart in length.
            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                //Check if ea is enabled and Device is enabled
                if (mInternal._mbsObjects[i].isEnabled && !mInternal._mbsObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                {
                    MBSObject tempMBSObject = mInternal._mbsObjects[i];
                    BACNetClientObject tempBACNetObject = mExternal._bacObjects[i];

                    // Both counts are read before either Add. For example, if 3 Modbus objects and
                    // 2 regular BACnet objects are already enabled, the new BACnet object records
                    // 3 and the new Modbus object records 2.
                    tempBACNetObject.externalID = (short)mInternal._enabledMbsObjects.Count;
                    tempMBSObject.externalID = (short)mExternal._enabledBacObjects.Count;

                    mExternal._enabledBacObjects.Add(tempBACNetObject);
                    mInternal._enabledMbsObjects.Add(tempMBSObject);

                }
                else if (mInternal._mbsObjects[i].isEnabled && mInternal._mbsObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                {
                    MBSObject tempMBSObject = mInternal._mbsObjects[i];
                    // For a virtual row, the Modbus object points into the virtual BACnet list
                    // rather than the regular one.
                    tempMBSObject.externalID = mExternal._enabledVirtualBacObjects.Count;
                    mInternal._enabledMbsObjects.Add(tempMBSObject);

                    BACNetClientObject tempBACNetObject = mExternal._bacObjects[i];
                    // The Modbus object was added just above, so Count - 1 is its own position.
                    // The cast applies to Count only, and the subtraction is done as int.
                    tempBACNetObject.externalID = (short)mInternal._enabledMbsObjects.Count - 1;
                    mExternal._enabledVirtualBacObjects.Add(tempBACNetObject);
                }
                
            }

            // LINQ OrderBy is stable, so sorting by bit first and then by address gives address
            // order with ties broken by bit. For example, (address 5, bit 2), (5, 0), (3, 1)
            // becomes (5, 0), (3, 1), (5, 2) after the first sort and (3, 1), (5, 0), (5, 2) after
            // the second.
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.bit).ToList();
            mInternal._enabledMbsObjects = mInternal._enabledMbsObjects.OrderBy(x => x.address).ToList();

            // Second pass. Sorting moved the Modbus objects, so each one uses its stored partner
            // position to tell its BACnet partner (regular or virtual) its new Modbus position.
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                int indexBacnet = mInternal._enabledMbsObjects[i].externalID;

                if (indexBacnet != -1 && !mInternal._enabledMbsObjects[i].isVirtual)
                {
                    BACNetClientObject bacTemp = mExternal._enabledBacObjects[indexBacnet];
                    bacTemp.externalID = (short)i;
                    mExternal._enabledBacObjects[indexBacnet] = bacTemp;
                } else if (indexBacnet != -1 && mInternal._enabledMbsObjects[i].isVirtual)
                {
                    BACNetClientObject bacTemp = mExternal._enabledVirtualBacObjects[indexBacnet];
                    bacTemp.externalID = (short)i;
                    mExternal._enabledVirtualBacObjects[indexBacnet] = bacTemp;

                    MBSObject objTemp = mInternal._enabledMbsObjects[i];
                    objTemp.externalID = -1;
                    mInternal._enabledMbsObjects[i] = objTemp;
                }
                
            }

            // The next loop rebuilds every Modbus externalID from the current position of its
            // BACnet partner, so the links stay consistent whatever order these two calls leave
            // _enabledBacObjects in.
            mExternal.MountDevicesArray();
            mExternal.SortBACObjectsArray();

            // Third pass. Each regular enabled BACnet object points to its Modbus position, and
            // that Modbus object now records the BACnet object's final position i.
            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                int indexMbs = mExternal._enabledBacObjects[i].externalID;
                if (indexMbs != -1)
                {
                    MBSObject mbsTemp = mInternal._enabledMbsObjects[indexMbs];
                    mbsTemp.externalID = (short)i;
                    mInternal._enabledMbsObjects[indexMbs] = mbsTemp;

                }
            }

            // Fourth pass. Each enabled virtual object stores its Modbus position as errExternalID
            // on its device. devIndex is used as an index into _enabledBacDevices, which was
            // emptied at the top, so MountDevicesArray must have filled it.
            for (int i = 0; i < mExternal._enabledVirtualBacObjects.Count; i++)
            {
                int indexDev = mExternal._enabledVirtualBacObjects[i].devIndex;
                BACnetDevice dev = mExternal._enabledBacDevices[indexDev];
                dev.errExternalID = mExternal._enabledVirtualBacObjects[i].externalID;
                mExternal._enabledBacDevices[indexDev] = dev;
            }

            // Must come last, because the external loop in CreateConversionsTable follows
            // externalID into the final Modbus order.
            CreateConversionsTable();

        }

        /// <summary>
        /// Function to create the conversions and mappings tables
        /// </summary>
        private void CreateConversionsTable()
        {
            // Both tables are rebuilt on every call. CreateConversionList adds entries to
            // activeConversions and returns the ID stored on the object.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();

            //First internal
            for (int i = 0; i < mInternal._enabledMbsObjects.Count; i++)
            {
                // 255 is the value kept when an object has neither filters nor operations, and it
                // is stored on the object in place of a conversion list ID.
                int internalConversion = 255;
                if (mInternal._enabledMbsObjects[i].filterIDs.Count > 0 || mInternal._enabledMbsObjects[i].operationIDs.Count > 0)
                {
                    internalConversion = JalvirixConversion.CreateConversionList(mInternal._enabledMbsObjects[i].filterIDs, mInternal._enabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MBSObject tempObj = mInternal._enabledMbsObjects[i];
                tempObj.conversionID = (short)internalConversion;
                mInternal._enabledMbsObjects[i] = tempObj;
            }

            //Secondly external
            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                // Same 255 default for the BACnet side. Only regular enabled BACnet objects are
                // visited, and virtual ones get no conversion ID here.
                int externalConversion = 255;
                // This is the Modbus position set by the third pass of PreXBLActions. A conversion
                // list is also built when that Modbus partner has filters, even if the BACnet
                // object's own filter and operation lists are empty.
                int indexObjMBS = mExternal._enabledBacObjects[i].externalID;
                if (mExternal._enabledBacObjects[i].filterIDs.Count > 0 || mExternal._enabledBacObjects[i].operationIDs.Count > 0 || mInternal._enabledMbsObjects[indexObjMBS].filterIDs.Count > 0)
                {
                    externalConversion = JalvirixConversion.CreateConversionList(mExternal._enabledBacObjects[i].filterIDs, mExternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                BACNetClientObject tempObj = mExternal._enabledBacObjects[i];
                tempObj.conversionID = (short)externalConversion;
                mExternal._enabledBacObjects[i] = tempObj;
            }
        }


        /// <summary>
        /// No post-processing is needed after XBL output for this protocol pair.
        /// </summary>
        public override void PostXBLActions()
        {
           
        }


        /// <summary>
        /// The BACnet parameters are read from the fourth XBL element, which must be an XBLNode. A
        /// short list, a wrong element type or an error inside the update is logged and reported as
        /// false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                mExternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[3]);
            } catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Convert.ToInt32 throws on a non-numeric string, and this method does not catch it. Each
        /// known license size sets both limits, for example 100 gives 100 Modbus objects and 250
        /// BACnet objects. Any other number sets -1, which CheckLicense treats as no limit.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {//Box License Object is 0
                switch (license)
                {
                    case 100:
                        mInternal.maxObjects = 100; mExternal.maxObjects = 250;
                        break;
                    case 250:
                        mInternal.maxObjects = 250; mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600; mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200; mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000; mExternal.maxObjects = 3000;
                        break;
                    default:
                        mInternal.maxObjects = -1; mExternal.maxObjects = -1;
                        break;

                }
            }
        }

        /// <summary>
        /// Indexes 1 to 3 select fixed limits for both sides. Any other index first clears the
        /// limits to -1 and then, if a device license string is given, lets UpdateProjectLicense
        /// overwrite them from it.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:
                    mInternal.maxObjects = 100; mExternal.maxObjects = 100;
                    break;
                case 2:
                    mInternal.maxObjects = 500; mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000; mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1; mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;

            }
        }

        /// <summary>
        /// Counts every enabled Modbus object, including virtual ones and those whose BACnet device
        /// is disabled. That is broader than the rule PreXBLActions uses.
        /// </summary>
        public override int GetActiveSignals()
        {
            int numEnabled = 0;
            foreach (MBSObject x in mInternal._mbsObjects)
            {
                if (x.isEnabled)
                {
                    numEnabled++;
                }
            }
            return numEnabled;
        }

        /// <summary>
        /// Reports only the Modbus limit. -1 means no limit has been set.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// The five sizes accepted by UpdateProjectLicense share one result, and any other number
        /// returns "-". A non-numeric string makes Convert.ToInt32 throw.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            switch (Convert.ToInt32(license))
            {
                case 100:
                    return "";
                case 250:
                    return "";
                case 600:
                    return "";
                case 1200:
                    return "";
                case 3000:
                    return "";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Forwards a refresh request from the Modbus part, replacing the original sender with
        /// string.Empty.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// The sender must be a CellModification, or the cast throws InvalidCastException.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification myResults = (CellModification)sender;
            UpdateThisSignalGridView(myResults, e);
        }

        /// <summary>
        /// Passes sender and arguments through unchanged to the owner of AutoEnumColMainHandler.
        /// </summary>
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Builds one row per object. The loop bound is mInternal.objectsCount, so that counter
        /// must equal the length of both object lists. Each row holds the Modbus columns, then the
        /// BACnet columns, then the conversions cell.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> dgvRowCollection = new List<DataGridViewRow>();

            try
            {
                for (int objIndex = 0; objIndex < mInternal.objectsCount; objIndex++)
                {
                    DataGridViewRow dataRow = new DataGridViewRow();

                    //Populate gridview
                    mInternal.PopulateRow(ref dataRow, objIndex, false);
                    mExternal.PopulateRow(ref dataRow, objIndex);

                    //All views
                    PopulateExtraParameters(ref dataRow, objIndex);

                    //PAINT ROW
                    Color foreColor;

                    // Rows whose BACnet device is disabled get the disabled text color across
                    // every cell.
                    if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objIndex]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }


                    foreach (DataGridViewCell cell in dataRow.Cells)
                    {

                        // Virtual rows get the virtual background. Other rows get white only when
                        // the second cell's value converts to true, and otherwise keep the default
                        // style. A null value converts to false.
                        if (mInternal._mbsObjects[objIndex].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        } else if (Convert.ToBoolean(dataRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = Color.White;
                        }

                        cell.Style.ForeColor = foreColor;

                    }

                    dgvRowCollection.Add(dataRow);

                    // The row is already in the list and CheckThisRowSpecific edits that same row
                    // object, so the listed row receives the read-only flags. The row index passed
                    // is the row's position in the list.
                    dataRow = CheckThisRowSpecific(dataRow, -1, dgvRowCollection.Count - 1);
                }
            }
            catch (Exception ex)
            {
                // Any failure shows a message box on the first open form and discards every row
                // built so far, so the grid receives either all rows or none.
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                dgvRowCollection.Clear();
            }
            return dgvRowCollection;
        }

        /// <summary>
        /// Cell 0 holds a 1-based object number, so "5" selects object index 4. Only virtual rows
        /// are changed. Their key Modbus and BACnet columns and the conversions cell, the first
        /// cell after both protocol blocks, become read-only. Non-virtual rows are returned as they
        /// are, and nothing here makes a cell editable again.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int objectID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            if (mInternal._mbsObjects[objectID].isVirtual)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;

                // BACnet column constants are relative to the BACnet block, so the Modbus column
                // count is added to reach the grid column.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVINDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;

            }
            return dataGridViewRow;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {

            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();

            // The click handler finds the grid as the grandparent of the clicked control and reads
            // the row from its first selected cell. The object index is therefore resolved at
            // click time from cell 0, not captured from i, so it stays correct after rows are
            // moved or renumbered.
            cell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) => {
                    DataGridViewCell sender = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    int index = Convert.ToInt32(sender.OwningRow.Cells[0].Value) - 1;
                    ConversionObject internalConversionOject = JalvirixConversion.GetConversionObject(mInternal._mbsObjects[index]);
                    ConversionObject externalConversioObject = JalvirixConversion.GetConversionObject(mExternal._bacObjects[index]);

                    // The dialog works on conversion objects taken from both sides of the row.
                    // Only when it reports saveResults are the two objects' filter and operation
                    // lists replaced.
                    using (frmSelectConversion cnv = new frmSelectConversion(mFilters, mOperations, internalConversionOject, externalConversioObject, INTERNAL_PROTOCOLS.MBS, EXTERNAL_PROTOCOLS.BACNET))
                    {
                        cnv.ShowDialog();
                        if (cnv.saveResults)
                        {
                            mInternal._mbsObjects[index] = JalvirixConversion.ReplaceConversions(mInternal._mbsObjects[index], cnv.InternalObject);
                            mExternal._bacObjects[index] = JalvirixConversion.ReplaceConversions(mExternal._bacObjects[index], cnv.ExternalObject);

                            // The cell shows "Enabled" when either side has at least one filter or
                            // operation, and "-" when both are empty. The same rule sets the
                            // initial value below.
                            if (cnv.InternalObject.filterIDs.Count != 0 || cnv.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (cnv.ExternalObject.filterIDs.Count != 0 || cnv.ExternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                           UpdateNeedSave(string.Empty, e);
                        }
                    }
                    // The click is marked handled whether or not the dialog saved anything.
                    e.Handled = true;
                }
            };

            if (mInternal._mbsObjects[i].filterIDs.Count != 0 || mInternal._mbsObjects[i].operationIDs.Count != 0)
            {
                cell.Value = "Enabled";
            }
            else if (mExternal._bacObjects[i].filterIDs.Count != 0 || mExternal._bacObjects[i].operationIDs.Count != 0)
            {
                cell.Value = "Enabled";
            }
            else
            {
                cell.Value = "-";
            }

            row.Cells.Add(cell);
            // Virtual rows cannot open the conversion dialog for editing, because their
            // conversions cell is read-only.
            if (mInternal._mbsObjects[i].isVirtual)
            {
                cell.ReadOnly = true;
            }

        }

        /// <summary>
        /// Splits an edited grid row into the Modbus column block and the BACnet column block and
        /// saves each into its protocol part. Cells past both blocks, such as the conversions cell,
        /// are not passed on.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();
            int indexChanged = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            
            //INTERNAL
            for (int i = 0; i < columnsInternal; i++)
            {
                // Fresh copies are built so the original row keeps its cells. Value is assigned
                // explicitly after Clone so the copy carries the edited content.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();

                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }
            mInternal.SaveThisRow(newDataRow, indexChanged);

            //EXTERNAL
            newDataRow = new DataGridViewRow();
            // The BACnet block starts right after the last Modbus column.
            for (int i = columnsInternal; i < columnsInternal + (columnsExternal); i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;

                newDataRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(newDataRow, indexChanged);
            
        }

        /// <summary>
        /// Appends at the end when no position is given or the list is empty. Otherwise it inserts
        /// right after indexRow. Both sides get default objects, and both counters are raised
        /// together to keep the two lists aligned.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            var newRow = new DataGridViewRow();

            if (indexRow == -1 || mInternal._mbsObjects.Count == 0)
            {
                mInternal.CreateMBSObject(mInternal._mbsObjects.Count, mInternal._mbsObjects.Count, string.Empty, false, 16, 0, 0, 255, 0, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, -1, BACNetType.AI, -1, false, false, false, false);
                mExternal.objectsCount++;

                newRow = new DataGridViewRow();

                // After both increments the counters are equal, so either one minus one is the
                // index of the object just appended.
                mInternal.PopulateRow(ref newRow, mExternal.objectsCount - 1, false);
                mExternal.PopulateRow(ref newRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref newRow, mInternal.objectsCount - 1);

            }
            else
            {
                //Update indexes before
                mInternal.IncrementIdxConfig(indexRow, 1);
                // Called before the new objects exist, so the configID one past the row at
                // indexRow can be handed out. For example, with configIDs 0 to 4 and indexRow 2,
                // the new pair gets configID 3 and moves to position 3 after the re-sort below.
                mExternal.IncrementIdxConfig(indexRow, 1);

                //Set next
                int indexToInsert = mInternal._mbsObjects[indexRow].configID + 1;
                mInternal.CreateMBSObject(indexToInsert, indexToInsert, string.Empty, false, 16, 0, 0, 255, 0, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateBACnetObject(indexToInsert, indexToInsert, -1, BACNetType.AI, -1, false, false, false, false);
                mExternal.objectsCount++;

                //SORT OBJECTS
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();

                // On the insert path the returned row has no cells; only the append path builds a
                // populated row.
                newRow = new DataGridViewRow();
            }

            return newRow;
        }

        /// <summary>
        /// Inserts count default pairs after indexRow, and an index of -1 does nothing. For
        /// example, indexRow 2 with configID 2 and count 3 creates configIDs 3, 4 and 5, and then
        /// both lists are re-sorted by configID.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow == -1)
            {
                return;
            } else
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int indexToInsert = mInternal._mbsObjects[indexRow].configID + 1;
                for (int i = indexToInsert; i < indexToInsert + count; i++)
                {
                    mInternal.CreateMBSObject(i, i, string.Empty, false, 16, 0, 0, 255, 0, false, false, false, -1, false);
                    mInternal.objectsCount++;
                    mExternal.CreateBACnetObject(i, i, -1, BACNetType.AI, -1, false, false, false, false);
                    mExternal.objectsCount++;
                }
                mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
            }
            
        }

        /// <summary>
        /// Removes the same index from both lists, then renumbers configID and externalID to each
        /// object's new position. This restores the rule that configID equals the list position.
        /// Any configID held before the call may be stale afterwards.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._mbsObjects.RemoveAt(index);
            mExternal._bacObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;

            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                MBSObject obj = mInternal._mbsObjects[i];
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mInternal._mbsObjects[i] = obj;
            }

            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject obj = mExternal._bacObjects[i];
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mExternal._bacObjects[i] = obj;
            }
        }

        /// <summary>
        /// Rows flagged as fixed on the Modbus side cannot be removed, and every other row can.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            if (mInternal._mbsObjects[index].isFixed)
            {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            return mInternal._mbsObjects[index].isVirtual;
        }

        /// <summary>
        /// Enabled rows get plain black here, while PopulateSignalsGridView uses the enabled color
        /// constant.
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
        /// Swaps a row with its lower or upper neighbour in both lists. configID moves by one and
        /// externalID follows it. There is no bounds check, so index + 1 must exist when moving
        /// down and index - 1 when moving up. For example, moving index 3 down gives the object at
        /// 3 configID 4 at position 4, and its neighbour configID 3 at position 3.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            MBSObject thisRow = mInternal._mbsObjects[index];
            BACNetClientObject thisRowExt = mExternal._bacObjects[index];

            MBSObject neighbourRow;
            BACNetClientObject neighbourRowExt;

            if (moveDown)
            {
                neighbourRow = mInternal._mbsObjects[index + 1];
                thisRow.configID = (short)(thisRow.configID + 1);
                thisRow.externalID = (short)thisRow.configID;
                neighbourRow.configID = (short)(neighbourRow.configID - 1);
                neighbourRow.externalID = (short)neighbourRow.configID;

                neighbourRowExt = mExternal._bacObjects[index + 1];
                thisRowExt.configID = (short)(thisRowExt.configID + 1);
                thisRowExt.externalID = thisRowExt.configID;
                neighbourRowExt.configID = (short)(neighbourRowExt.configID - 1);
                neighbourRowExt.externalID = neighbourRowExt.configID;

                mInternal._mbsObjects[index] = neighbourRow;
                mInternal._mbsObjects[index + 1] = thisRow;

                mExternal._bacObjects[index] = neighbourRowExt;
                mExternal._bacObjects[index + 1] = thisRowExt;
            }
            else
            {
                neighbourRow = mInternal._mbsObjects[index - 1];
                thisRow.configID = (short)(thisRow.configID - 1);
                thisRow.externalID = (short)thisRow.configID;
                neighbourRow.configID = (short)(neighbourRow.configID + 1);
                neighbourRow.externalID = (short)neighbourRow.configID;

                neighbourRowExt = mExternal._bacObjects[index - 1];
                thisRowExt.configID = (short)(thisRowExt.configID - 1);
                thisRowExt.externalID = thisRowExt.configID;
                neighbourRowExt.configID = (short)(neighbourRowExt.configID + 1);
                neighbourRowExt.externalID = neighbourRowExt.configID;

                mInternal._mbsObjects[index] = neighbourRow;
                mInternal._mbsObjects[index - 1] = thisRow;

                mExternal._bacObjects[index] = neighbourRowExt;
                mExternal._bacObjects[index - 1] = thisRowExt;
            }

        }

        /// <summary>
        /// Checks run in order: BACnet parameters, then license limits, then objects, and each
        /// returns on its first failure. Success of the object check is judged by firstError, not
        /// by the returned text. While firstError is -1 the method returns "0".
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            if (!mExternal.CheckBACnetParams(isDHCP))
            {
                return "Error checking BACnet parameters";
            }

            string ret = CheckLicense();
            if (ret == ERROR_MAXOBJECTS)
            {
                return QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
          
            ret = CheckObjects(ref firstError);
            if (firstError == -1){
                return "0";
            } else {
                return ret;
            }
        }

        /// <summary>
        /// Removes filter and operation references whose ID points past the end of the current
        /// mFilters or mOperations. Surviving IDs are not renumbered.
        /// </summary>
        public override void UpdateConversionIndexes()
        {

            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                //INTERNAL
                MBSObject tempObj = mInternal._mbsObjects[i];

                // The loop walks backwards so RemoveAt never shifts an entry that has not been
                // checked yet. For example, with 3 filters, IDs 0 to 2 stay and ID 3 is removed.
                for (int j = tempObj.filterIDs.Count; j > 0; j--)
                {
                    if (tempObj.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        tempObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempObj.operationIDs.Count; j > 0; j--)
                {
                    if (tempObj.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        tempObj.operationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._mbsObjects[i] = tempObj;
            }

            // The BACnet objects are pruned against the same filter and operation tables.
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                // EXTERNAL
                BACNetClientObject tempExtObj = mExternal._bacObjects[i];
                for (int j = tempExtObj.filterIDs.Count; j > 0; j--)
                {
                    if (tempExtObj.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        tempExtObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = tempExtObj.operationIDs.Count; j > 0; j--)
                {
                    if (tempExtObj.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        tempExtObj.operationIDs.RemoveAt(j - 1);
                    }
                }

                mExternal._bacObjects[i] = tempExtObj;
            }

        }

        /// <summary>
        /// The form must be a frmInternalMBS. TopLevel is turned off because a top-level form
        /// cannot be placed inside another control. Changes on the form come back through
        /// UpdateInfoInternal.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS form = (frmInternalMBS)GetInternalForm();
            form.UpdateInfo += new EventHandler(UpdateInfoInternal);
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = System.Windows.Forms.DockStyle.Fill;
            return form;
        }

        /// <summary>
        /// Connects the BACnet form's settings and device events to the handlers below. Each
        /// handler edits the device list and the object lists together.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalBacnet form = (frmExternalBacnet)GetExternalForm();
            form.UpdateInfo += new EventHandler(UpdateInfoExternal);

            form.ModifyDevice += new EventHandler(ModifyDevice);
            form.CreateDevice += new EventHandler<MyEventArgs>(CreateDevice);
            form.RemoveDevice += new EventHandler<MyEventArgs>(RemoveDevice);
            form.ModifyDeviceUpdate += new EventHandler<MyEventArgs>(ModifyDeviceUpdate);
            form.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);
            form.AddObjects += new EventHandler<MyEventArgs>(AddObjects);
            form.IntializeAllDevices += new EventHandler<MyEventArgs>(IntializeAllDevices);

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = System.Windows.Forms.DockStyle.Fill;

            return form;
        }

        /// <summary>
        /// An object is active when its Modbus side is enabled and its BACnet device is enabled.
        /// The BACnet filter looks up its Modbus partner by configID, which must equal the list
        /// position. The Modbus objects are checked as one list, then the BACnet objects one at a
        /// time, stopping at the first result other than "0".
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<MBSObject> activeMbsObjects = mInternal._mbsObjects.Where(x => x.isEnabled && IsEnabledObject(x.configID)).ToList();
            List<BACNetClientObject> activeBacObject = mExternal._bacObjects.Where(x => mInternal._mbsObjects[x.configID].isEnabled && IsEnabledObject(x.configID)).ToList();
            string ret = mInternal.CheckProjectObjects(activeMbsObjects, ref firstError);
            if (ret != "0")
            {
                return ret;
            }
            for (int i = 0; i < activeMbsObjects.Count; i++)
            {

                ret = mExternal.CheckProjectObjects(activeBacObject[i], ref firstError);
                if (ret != "0")
                {
                    return ret;
                }
            }
            return "0";
        }

        /// <summary>
        /// Counts enabled objects without regard to virtual rows or device state, and compares the
        /// counts with both limits. The limits are skipped entirely when the Modbus limit is -1.
        /// For example, a limit of 100 with 101 enabled rows returns the sentinel. On success both
        /// enabled lists are emptied again, so PreXBLActions has to rebuild them before they are
        /// used.
        /// </summary>
        private string CheckLicense()
        {
            mInternal._enabledMbsObjects = new List<MBSObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();

            for (int i = 0; i < mInternal._mbsObjects.Count; i++)
            {
                if (mInternal._mbsObjects[i].isEnabled )
                {
                    MBSObject tempMBSObject = mInternal._mbsObjects[i];

                    tempMBSObject.externalID = (short)mInternal._enabledMbsObjects.Count;

                    mInternal._enabledMbsObjects.Add(tempMBSObject);
                    mExternal._enabledBacObjects.Add(mExternal._bacObjects[i]);

                }
            }

            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledMbsObjects.Count > mInternal.maxObjects || mExternal._enabledBacObjects.Count > mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }
            mInternal._enabledMbsObjects.Clear(); mExternal._enabledBacObjects.Clear();
            return "OK";
        }

        /// <summary>
        /// Decodes a change-of-value line into a grid row ID and a value. A leading "0" means the
        /// Modbus side and anything else means BACnet. The hex number after ":" is a position in
        /// the enabled list, so the enabled lists from PreXBLActions must still be in place.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.StartsWith("0"))
                {
                    //RECEIVED CHANGE OF LINE FOR MBS
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }

                    string[] temp = line.Split('=');

                    // For example, "0MS:0000000A=12.5" gives enabled position 10 and value 12.5,
                    // and id becomes that object's configID.
                    int idMBS = int.Parse(temp[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    id = mInternal._enabledMbsObjects[idMBS].configID;
                    // "f" or an empty value becomes 255. "inf" returns early with id already set
                    // and value left as the caller passed it.
                    if (temp[1] == "f" || temp[1] == "")
                    {
                        value = 255;
                    }
                    else if (temp[1].Split(';')[0] == "inf")
                    {
                        return;
                    }
                    else
                    {
                        value = float.Parse(temp[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    //RECEIVED CHANGE OF LINE FOR BACNET
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                    {
                        line = line.Substring(0, line.Length - 1);
                    }
                    string[] temp = line.Split('=');
                    // The BACnet line works the same way. For example, "1BC:00000003=21.5;x;4"
                    // gives enabled position 3, value 21.5 and, because it has three ";" fields,
                    // optParam1 4.
                    int idBACCli = int.Parse(temp[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);
                    BACNetClientObject tempBACCli = mExternal._enabledBacObjects[idBACCli];
                    id = tempBACCli.configID;

                    // Only "f" maps to 255 here. An empty value makes float.Parse throw, which is
                    // handled by the catch below.
                    if (temp[1] == "f")
                    {
                        value = 255;
                    }
                    else
                    {
                        value =
                        float.Parse(temp[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }

                    //Get ValueCOV
                    if (temp[1].Split(';').Length == 3)
                    {
                        optParam1 = Convert.ToInt32(temp[1].Split(';')[2]);
                    }
                }

            }
            catch (Exception e)
            {
                // Any parse or index failure is logged and reported as id -1 and value -1.
                // optParam1 keeps whatever value it had.
                JalvirixLog.WriteError(e);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 selects the Modbus side and any other column selects BACnet. id indexes the
        /// full list, and the enabled-list position is looked up by configID, giving -1 when the
        /// object is not enabled. An empty result from the helper, or an exception, yields an empty
        /// line.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {

            string ret = "";

            try
            {
                if (columnIndex == 1)
                {
                    ret = JalvirixModbus.CreateSignalViewerLineNoPrefix(mInternal._mbsObjects[id], mInternal._enabledMbsObjects.FindIndex(x => x.configID == mInternal._mbsObjects[id].configID), value);
                    if (ret == "")
                    {
                        return "";
                    }
                    ret = "0MS:" + ret;
                }
                else
                {
                    ret = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mExternal._bacObjects[id], mExternal._enabledBacObjects.FindIndex(x => x.configID == mExternal._bacObjects[id].configID), value, priority);
                    if (ret == "")
                    {
                        return "";
                    }
                    ret = "1BC:" + ret;
                }
                return ret;



            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }

        }

        /// <summary>
        /// Builds a query line of prefix, eight-digit uppercase hex enabled position and "?". For
        /// example, position 26 gives "0MS:0000001A?". If the object is not in the enabled list,
        /// FindIndex returns -1, which formats as "FFFFFFFF".
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string hex1;
                if (columnIndex == 1)
                {
                    hex1 = mInternal._enabledMbsObjects.FindIndex(x => x.configID == objectIndex).ToString("X");
                    hex1 = hex1.PadLeft(8, '0');
                    return "0MS:" + hex1 + "?";
                }
                else
                {
                    hex1 = mExternal._enabledBacObjects.FindIndex(x => x.configID == objectIndex).ToString("X");
                    hex1 = hex1.PadLeft(8, '0');
                    return "1BC:" + hex1 + "?";
                }

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Returns the Modbus query first and the BACnet query second for one configID, using the
        /// same format as CreateAskValueLine. On failure both entries are empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] ret = new string[2];

                string hex1;
                hex1 = mInternal._enabledMbsObjects.FindIndex(x => x.configID == id).ToString("X");
                hex1 = hex1.PadLeft(8, '0');
                ret[0] = "0MS:" + hex1 + "?";

                hex1 = mExternal._enabledBacObjects.FindIndex(x => x.configID == id).ToString("X");
                hex1 = hex1.PadLeft(8, '0');
                ret[1] = "1BC:" + hex1 + "?";
                return ret;

            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return new string[] {"", ""};
            }
        }

        /// <summary>
        /// ToList makes new list objects holding the current entries, so later Add or Clear calls
        /// on the live lists do not touch the snapshots used for rollback.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._mbsObjectsForRestore = new List<MBSObject>();
            mInternal._mbsObjectsForRestore = mInternal._mbsObjects.ToList();
            mExternal._bacObjectsForRestore = new List<BACNetClientObject>();
            mExternal._bacObjectsForRestore = mExternal._bacObjects.ToList();

            // i records the row being read for the error message. It is 0-based in append mode and
            // 1-based in replace mode, and stays -1 if the failure happens before any row.
            int i = -1;

            try
            {
                if (addSignals)
                {
                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        i = j;
                        bool enable = false;

                        // In append mode a row is enabled when column 15's text starts with "99".
                        // A null cell value throws here and triggers the rollback.
                        if (dgv_excel.Rows[j].Cells[15].Value.ToString().StartsWith("99"))
                        {
                            enable = true;
                        }

                        MBSObject temp = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, enable, false);
                        mInternal._mbsObjects.Add(temp);
                        mInternal.objectsCount++;

                        // Modbus columns are read from offset 0 and BACnet columns from offset
                        // mInternal.columnsCount, the same block layout the signals grid uses.
                        BACNetClientObject temp2 = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount, enable, false);
                        mExternal._bacObjects.Add(temp2);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Replace mode drops every existing object before importing.
                    mInternal._mbsObjects.Clear();
                    mExternal._bacObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int j = 0; j < dgv_excel.Rows.Count; j++)
                    {
                        i = j + 1;
                        bool enable = false;
                        
                        // In replace mode a row is enabled when the BACnet instance cell reads
                        // exactly "-".
                        if (dgv_excel.Rows[j].Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].Value.ToString() == "-")
                        {
                            enable = true;
                        }

                        MBSObject temp = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, enable, false);
                        mInternal._mbsObjects.Add(temp);
                        mInternal.objectsCount++;

                        BACNetClientObject temp2 = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount, enable, false);
                        mExternal._bacObjects.Add(temp2);
                        mExternal.objectsCount += 1;
                    }

                }


                // On success the counters are synced to the list lengths, the grid is told to
                // refresh, and the snapshots are released.
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count; ;
                UpdateSignalsGridView(string.Empty, new EventArgs());
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);

                if (i == -1){
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                } else {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + i.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // Any failure restores both lists from the snapshots and resyncs the counters, so
                // a partial import never stays in the project.
                mInternal._mbsObjects = mInternal._mbsObjectsForRestore.ToList();
                mExternal._bacObjects = mExternal._bacObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._mbsObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count; ;
                mInternal._mbsObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();

            }

        }

        /// <summary>
        /// The row is split into Modbus and BACnet blocks as in UpdateObjectsFromRowInfo. The
        /// BACnet block is checked only when the Modbus result is not ERROR. The result is
        /// whichever RowValidation value compares greater.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation ret = RowValidation.OK;
            DataGridViewRow rowInternal = new DataGridViewRow();
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();

                cell.Value = row.Cells[i].Value;
                rowInternal.Cells.Add(cell);

                // The copies are made editable so the validators see the value even if the grid
                // cell was locked.
                cell.ReadOnly = false;
            }
            ret = mInternal.CheckThisExcelRow(rowInternal, out errorMessage);

            if (ret != RowValidation.ERROR)
            {
                DataGridViewRow rowExternal = new DataGridViewRow();
                //EXTERNAL
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;

                    rowExternal.Cells.Add(cell);
                    cell.ReadOnly = false;
                }

                var retRow = mExternal.CheckThisExcelRow(rowExternal, out errorMessage);
                if (retRow > ret)
                {
                    return retRow;
                }
            }
            return ret;

        }

        /// <summary>
        /// Dispatches on the control's Name. Each case stores the new setting and flags a change
        /// only when the stored value differs, and UpdateNeedSave is raised only when a change was
        /// flagged. Convert.ToInt32 on a combo's text throws on non-numeric input, and this method
        /// does not catch it.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            //If an info is changed, then internal/external is changed
            Control control = (Control)sender;

            bool changed = false;
            switch (control.Name)
            {
                case "cb_byteOrder":
                    ComboBox cb_byteOrder = (ComboBox)control;
                    if (mInternal.byteOrder != (short)cb_byteOrder.SelectedIndex)
                    {
                        changed = true;
                    }
                    mInternal.byteOrder = (short)cb_byteOrder.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox cb_media = (ComboBox)control;
                    if (mInternal.media != (short)cb_media.SelectedIndex)
                    {
                        changed = true;
                    }
                    mInternal.media = (short)cb_media.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox cb_conType = (ComboBox)control;
                    if (mInternal.connectionType != (short)cb_conType.SelectedIndex)
                    {
                        changed = true;
                    }
                    mInternal.connectionType = (short)cb_conType.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)control;
                    if (mInternal.baudRate != Convert.ToInt32(cb_baudrate.Text))
                    {
                        changed = true;
                    }
                    mInternal.baudRate = Convert.ToInt32(cb_baudrate.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)control;
                    if (mInternal.dataBits != Convert.ToInt32(cb_dataBits.Text))
                    {
                        changed = true;
                    }
                    mInternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)control;
                    if (mInternal.parity != cb_parity.SelectedIndex)
                    {
                        changed = true;
                    }
                    mInternal.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)control;
                    if (mInternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                    {
                        changed = true;
                    }
                    mInternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                // Each data-type index sets fixed data bits, stop bits and parity: 0 gives 8/1/0,
                // 1 gives 8/1/2, 2 gives 8/1/1 and 3 gives 8/2/0. Any other index leaves them
                // alone. This case flags a change even when nothing differs.
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)control;
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 0;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 2;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 1;
                    }
                    else if (cb_dataType.SelectedIndex == 3)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 2;
                        mInternal.parity = 0;
                    }
                    changed = true;

                    break;
                case "nb_slaveNumber":
                    NumericUpDown nb_slaveNumber = (NumericUpDown)control;
                    // NumericUpDown.Value is a decimal, so the comparison is done against the
                    // stored int widened to decimal before the cast on the next assignment.
                    if (mInternal.slaveNumber != nb_slaveNumber.Value)
                    {
                        changed = true;
                    }
                    mInternal.slaveNumber = (int)nb_slaveNumber.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown nb_tcpPort = (NumericUpDown)control;
                    if (mInternal.tcpPort != nb_tcpPort.Value)
                    {
                        changed = true;
                    }
                    mInternal.tcpPort = (int)nb_tcpPort.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown nb_keepAlive = (NumericUpDown)control;
                    if (mInternal.keepAlive != nb_keepAlive.Value)
                    {
                        changed = true;
                    }
                    mInternal.keepAlive = (int)nb_keepAlive.Value;
                    break;
                case "rb_updateCOV":
                    // This case reads the sender as a RadioButton. The stored flag follows the
                    // button's Checked state.
                    RadioButton rb_updateCOV = (RadioButton)sender;
                    if (mInternal.isUpdateCOV != rb_updateCOV.Checked)
                    {
                        changed = true;
                    }
                    mInternal.isUpdateCOV = rb_updateCOV.Checked;
                    break;

            }

            if (changed)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Same dispatch pattern for the BACnet settings form. Text fields are converted with
        /// Convert.ToInt32 and then narrowed, and that narrowing is unchecked: a UDP port of 70000
        /// becomes 4464 as a ushort.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            //If an info is changed, then internal/external is changed
            Control control = (Control)sender;
            bool changed = false;
            switch (control.Name)
            {
                case "tb_udpPort":
                    if (mExternal.udpPort != (ushort)Convert.ToInt32(control.Text))
                    {
                        changed = true;
                    }
                    mExternal.udpPort = (ushort)Convert.ToInt32(control.Text);
                    // The BBMD table is told about the new port every time, even when the port did
                    // not change.
                    mExternal.UpdateBBMDPort(mExternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (mExternal.bbmdIP != control.Text)
                    {
                        changed = true;
                    }
                    mExternal.bbmdIP = control.Text;

                    break;
                case "tb_registrationTTL":
                    if (mExternal.registrationTTL != (short)Convert.ToInt32(control.Text))
                    {
                        changed = true;
                    }
                    mExternal.registrationTTL = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_deviceName":
                    if (mExternal.devName != control.Text)
                    {
                        changed = true;
                    }
                    mExternal.devName = control.Text;
                    break;
                case "tb_maxMasters":
                    if (mExternal.maxMasters != (short)Convert.ToInt32(control.Text))
                    {
                        changed = true;
                    }
                    mExternal.maxMasters = (short)Convert.ToInt32(control.Text);
                    break;
                case "tb_maxInfoFrames":
                    if (mExternal.maxInfoFrames != (short)Convert.ToInt32(control.Text))
                    {
                        changed = true;
                    }
                    mExternal.maxInfoFrames = (short)Convert.ToInt32(control.Text);
                    break;
                case "nb_MAC":
                    if (mExternal.macAddress != Convert.ToInt32(control.Text))
                    {
                        changed = true;
                    }
                    mExternal.macAddress = Convert.ToInt32(control.Text);
                    break;
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)control;
                    if (mExternal.baudRate != (short)cb_baudrate.SelectedIndex)
                    {
                        changed = true;
                    }
                    mExternal.baudRate = (short)cb_baudrate.SelectedIndex;
                    break;
                case "tb_pwd":
                    if (mExternal.password != control.Text)
                    {
                        changed = true;
                    }
                    mExternal.password = control.Text;

                    break;
                case "rb_IP":
                    RadioButton rb_IP = (RadioButton)control;
                    // Both radio buttons drive the same media field. Checking IP stores 1, and
                    // checking MS/TP stores 0 through the negation.
                    if (mExternal.media != (MediaType)Convert.ToInt32(rb_IP.Checked))
                    {
                        changed = true;
                    }
                    mExternal.media = (MediaType)Convert.ToInt32(rb_IP.Checked);
                    break;
                case "rb_MSTP":
                    RadioButton rb_MSTP = (RadioButton)control;
                    if (mExternal.media != (MediaType)Convert.ToInt32(!rb_MSTP.Checked))
                    {
                        changed = true;
                    }
                    mExternal.media = (MediaType)Convert.ToInt32(!rb_MSTP.Checked);
                    break;
                case "nb_devInstance":
                    if (mExternal.devInstance != Convert.ToInt32(control.Text))
                    {
                        changed = true;
                    }
                    mExternal.devInstance = Convert.ToInt32(control.Text);
                    break;
                case "cb_networkRole":
                    ComboBox cb_networkRole = (ComboBox)control;
                    // Index 2 makes this device a BBMD and index 1 a foreign device. Any other
                    // index clears both flags, so the two roles are never set together.
                    if (cb_networkRole.SelectedIndex == 2)
                    {
                        //BBMD
                        if (mExternal.isBBMD == false || mExternal.foreignDevice == true) { changed = true; }
                        mExternal.isBBMD = true; mExternal.foreignDevice = false;
                    }
                    else if (cb_networkRole.SelectedIndex == 1)
                    {
                        //Foreign Device
                        if (mExternal.isBBMD == true || mExternal.foreignDevice == false) { changed = true; }
                        mExternal.isBBMD = false; mExternal.foreignDevice = true;
                    }
                    else
                    {
                        if (mExternal.isBBMD == true || mExternal.foreignDevice == true) { changed = true; }
                        mExternal.isBBMD = false; mExternal.foreignDevice = false;
                    }
                    break;
                case "dgv_bdt":
                    // The BDT grid updates its values but does not flag a change here.
                    DataGridView bdt = (DataGridView)control;
                    mExternal.UpdateBDTValues(bdt);
                    break;
                case "cb_seqComms":
                    CheckBox cb_seqComms = (CheckBox)control;
                    if (mExternal.seqComms != cb_seqComms.Checked)
                    {
                        changed = true;
                    }
                    mExternal.seqComms = cb_seqComms.Checked;
                    break;
            }

            if (changed)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// The sender is the new device, and Args[0] says whether to refresh and flag a save. The
        /// device is appended first so its virtual error signal can be created for it.
        /// </summary>
        private void CreateDevice(object sender, EventArgs e)
        {
            BACnetDevice newDevice = (BACnetDevice)sender;
            bool retUpdate = (bool)((MyEventArgs)(object)e).Args[0];
            mExternal._bacDevices.Add(newDevice);
            CreateDeviceVirtualSignals(newDevice, newDevice.index);

            if (retUpdate)
            {
                UpdateNeedSave(string.Empty, e);
                UpdateSignalsGridView(string.Empty, e);
            }
        }

        /// <summary>
        /// Replaces the whole device list with the discovered devices. REMOVE_PREVIOUS also drops
        /// every existing object, while other modes keep the current objects and append. For each
        /// device, any old virtual signals are removed and a fresh one is created, and then that
        /// device's discovered objects are appended in instance order. A save flag and a grid
        /// refresh are raised at the end on every path that does not throw.
        /// </summary>
        private void IntializeAllDevices(object sender, EventArgs e)
        {
            List<BACnetDevice> allDevices = (List<BACnetDevice>)sender;
            var args = (MyEventArgs)e;
            List<BACNetClientObject> allObjects = (List<BACNetClientObject>)args.Args[0];
            BACnetDiscoverImportMode discoverMode = (BACnetDiscoverImportMode)args.Args[1];

            mExternal._bacDevices.Clear();

            if (discoverMode == BACnetDiscoverImportMode.REMOVE_PREVIOUS)
            {
                mInternal._mbsObjects.Clear();
                mExternal._bacObjects.Clear();
            }

            for (int i = 0; i < allDevices.Count; i++)
            {
                mExternal._bacDevices.Add(allDevices[i]);
                DeleteDeviceVirtualSignals(allDevices[i]);
                CreateDeviceVirtualSignals(allDevices[i], allDevices[i].index);

                List<BACNetClientObject> objectsToImportList = allObjects.Where(x => x.devIndex == allDevices[i].index).OrderBy(x => x.bacInstance).ToList();
                for (int k = 0; k < objectsToImportList.Count; k++)
                {
                    //ADD SIGNALS TO ARRAYS
                    int indexToInsert = mInternal._mbsObjects.Count;
                    // The Modbus length, format and read/write setting are derived from the BACnet
                    // object type, and the Modbus object gets the same index as its position.
                    mInternal.CreateMBSObject(indexToInsert, indexToInsert, objectsToImportList[k].description, true, JalvirixModbus.GetLenBitsFromBACClient(objectsToImportList[k].typeIndex),
                        JalvirixModbus.GetFormatFromBACClient(objectsToImportList[k].typeIndex), indexToInsert, -1, JalvirixModbus.GetRWFromBACClient(objectsToImportList[k].typeIndex), false, false, false, -1, false);
                    mInternal.objectsCount++;

                    mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, objectsToImportList[k].devIndex, objectsToImportList[k].typeIndex,
                        objectsToImportList[k].bacInstance, false, false, false, false);
                    mExternal.objectsCount++;
                }
            }

            UpdateNeedSave(string.Empty, e);
            UpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// Appends one Modbus/BACnet pair per EDE object in instance order, each at the end of the
        /// lists. Only a save is flagged; no grid refresh is raised here.
        /// </summary>
        private void AddObjects(object sender, EventArgs e)
        {
            List<EDEObject> objectToAdd = ((List<EDEObject>)sender).OrderBy(x => x.instance).ToList();
            for (int i = 0; i < objectToAdd.Count; i++)
            {
                //INSERT NEW REGISTER
                int indexToInsert = mInternal._mbsObjects.Count;
                mInternal.CreateMBSObject(indexToInsert, indexToInsert, objectToAdd[i].bacName, true, 16, 0, 0, 0, 2, false, false, false, -1, false);
                mInternal.objectsCount++;
                mExternal.CreateBACnetObject(indexToInsert, indexToInsert, objectToAdd[i].devIndex, objectToAdd[i].type, objectToAdd[i].instance, false, false, false, false);
                mExternal.objectsCount++;

            }

            UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Args[0] is the device index and Args[1] says whether to refresh. An index past the end
        /// of the device list is ignored.
        /// </summary>
        private void ModifyDeviceUpdate(object sender, MyEventArgs e)
        {
            BACnetDevice newDevice = (BACnetDevice)sender;

            int selectedDevice = (int)e.Args[0];
            bool retUpdate = (bool)e.Args[1];

            if (selectedDevice >= mExternal._bacDevices.Count)
            {
                return;
            }

            mExternal._bacDevices[selectedDevice] = newDevice;

            // Virtual objects are deleted from the highest configID down. DeleteObject renumbers
            // everything after the removed position, so deleting in descending order keeps the
            // remaining configIDs in this list valid.
            List<BACNetClientObject> listOfObjects = mExternal._bacObjects.Where(x => x.devIndex == selectedDevice && x.isVirtual).ToList().OrderByDescending(x => x.configID).ToList();
            for (int k = 0; k < listOfObjects.Count; k++)
            {
                DeleteObject(listOfObjects[k].configID);
            }

            CreateDeviceVirtualSignals(mExternal._bacDevices[selectedDevice], selectedDevice);
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;

            if (retUpdate)
            {
                UpdateSignalsGridView(string.Empty, e);
                UpdateNeedSave(string.Empty, e);
            }

        }

        /// <summary>
        /// A negative index creates nothing. Otherwise one error signal pair is inserted right
        /// after the existing virtual rows, and both lists are re-sorted so the new pair lands at
        /// that position.
        /// </summary>
        private void CreateDeviceVirtualSignals(BACnetDevice device, int enabledIndex)
        {
            if (enabledIndex < 0)
            {
                return;
            }
            //CALCULATE WHERE TO INSERT VIRTUAL SIGNALS
            int indexToInsert = CalculteIdToInsertSignal(device);

            //UPDATE INDEXES
            int updateIdx = 1;
            // Called with the position before the insert point. When no virtual rows exist yet,
            // that position is -1.
            mInternal.IncrementIdxConfig(indexToInsert - 1, updateIdx); 
            mExternal.IncrementIdxConfig(indexToInsert - 1, updateIdx); 

            //INSERT Err Signals
            CreateErrorSignal(device, indexToInsert);

            mInternal._mbsObjects = mInternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
        }


        /// <summary>
        /// Returns one past the highest configID among virtual BACnet objects, or 0 when there are
        /// none. For example, virtual rows at configIDs 0 and 1 give 2.
        /// </summary>
        private int CalculteIdToInsertSignal(BACnetDevice device)
        {
            List<BACNetClientObject> extSignals = mExternal._bacObjects.Where(x => x.isVirtual).ToList();
            if (extSignals.Count == 0)
            {
                return 0;
            }
            return extSignals.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Creates a "Comm Error" Modbus object and a binary-input BACnet object tied to the
        /// device's index, both marked virtual. configID -1 appends each at the end of its own
        /// list, and any other value places both at that configID.
        /// </summary>
        private void CreateErrorSignal(BACnetDevice device, int configID = -1)
        {
            //Descr
            int indexToInsert;
            if (configID == -1)
            {
                indexToInsert = mInternal._mbsObjects.Count;
            }
            else
            {
                indexToInsert = configID;
            }
            mInternal.CreateMBSObject(indexToInsert, indexToInsert, "Comm Error", true, 1, -1, indexToInsert, -1, 0, true, true, false, -1, false);

            //Ext
            if (configID == -1)
            {
                indexToInsert = mExternal._bacObjects.Count;
            }
            else
            {
                indexToInsert = configID;
            }

            mExternal.CreateBACnetObject(indexToInsert, indexToInsert, device.index, BACNetType.BI, -1, true, true, true, false);

            //Count
            mInternal.objectsCount = mInternal._mbsObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
        }

        /// <summary>
        /// Replaces the stored device at the given index without touching its signals, and always
        /// flags a save.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)(object)e;
            BACnetDevice newDevice = (BACnetDevice)sender;
            int selectedDevice = (int)args.Args[0];

            mExternal._bacDevices[selectedDevice] = newDevice;
            UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Virtual signals are removed first, while their devIndex still matches the device. The
        /// device is then removed, and the remaining objects are re-pointed.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {

            BACnetDevice device = (BACnetDevice)sender;
            bool retUpdate = (bool)((MyEventArgs)(object)e).Args[0];

            DeleteDeviceVirtualSignals(device);

            mExternal.DeleteDevice(device);

            //UPDATE BAC SIGNALS INDEX
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject obj = mExternal._bacObjects[i];
                if (obj.devIndex != -1)
                {
                    // Objects of the removed device lose their link (-1), and objects of later
                    // devices shift down by one. For example, after removing device 1 of 0, 1 and
                    // 2, device 2's objects point to 1.
                    if (obj.devIndex == device.index)
                    {
                        obj.devIndex = -1;
                    }
                    else if (obj.devIndex > device.index)
                    {
                        obj.devIndex--;
                    }
                }
                mExternal._bacObjects[i] = obj;
            }

            if (retUpdate)
            {
                UpdateNeedSave(string.Empty, e);
                UpdateSignalsGridView(string.Empty, e);
            }
        }

        /// <summary>
        /// Forwards the form's stop request with string.Empty as sender.
        /// </summary>
        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// When no index is given, the device's own index is used. The descending configID order
        /// has the same reason as in ModifyDeviceUpdate.
        /// </summary>
        private void DeleteDeviceVirtualSignals(BACnetDevice newDevice, int index = -1)
        {
            if (index == -1)
            {
                index = newDevice.index;
            }
            List<BACNetClientObject> listOfObjects = mExternal._bacObjects.Where(x => x.devIndex == index && x.isVirtual).ToList().OrderByDescending(x => x.configID).ToList();
            for (int k = 0; k < listOfObjects.Count; k++)
            {
                DeleteObject(listOfObjects[k].configID);
            }

        }


        /// <summary>
        /// The BACnet columns come right after the Modbus columns, so their visible indexes are
        /// shifted by the Modbus column count.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int offset = 0;
            mInternal.GetVisibleColumns(visibleCols, offset);

            offset = offset + mInternal.columnsCount;

            mExternal.GetVisibleColumns(visibleCols, offset);

            return visibleCols;
        }

        /// <summary>
        /// Returns no extra column when conversions are disabled. Otherwise it returns one hidden
        /// conversions column that matches the cell PopulateExtraParameters appends after both
        /// protocol blocks.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> specificHeaders = new List<DataGridViewColumn>();

            DataGridViewCell textCell = new DataGridViewTextBoxCell();

            if (!ConversionsEnabled())
            {
                return specificHeaders;
            }

            DataGridViewTextButtonColumn column = new DataGridViewTextButtonColumn();
            column.Name = QuameTix.Properties.Resources.column_conversions;
            column.ReadOnly = false;
            column.Width = 80;
            column.SortMode = DataGridViewColumnSortMode.Automatic;


            column.Visible = false;
            column.CellTemplate = textCell;
            column.ToolTipText = QuameTix.Properties.Resources.column_conversionTooltip;
            specificHeaders.Add(column);
            return specificHeaders;

        }


        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS form = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(form, false);
        }

        /// <summary>
        /// Passes the stored communication object, which is null if InitializeComms has not run
        /// yet.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalBacnet form = (frmExternalBacnet)_form;
            mExternal.LoadFormOptions(form, _mComm);
        }

        /// <summary>
        /// Stores the communication object for later LoadExternalConfigOptions calls and gives the
        /// form the BACnet device limit.
        /// </summary>
        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalBacnet form = (frmExternalBacnet)_form;
            _mComm = commObject;
            form.InitializeComms(_mComm);
            form.InitializeLicense(mExternal.maxDevices);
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
        /// The BACnet name and instance auto-enumeration controls are hidden, and only register
        /// auto-enumeration is wired.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += new EventHandler<MyEventArgs>(AutoEnumRegister);
            return control;
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;

            DataGridViewSelectedCellCollection selectedCell = (DataGridViewSelectedCellCollection)e.Args[0];


            // Because of the short-circuit ||, the BACnet pass runs only when the Modbus pass
            // returns false. BACnet columns are offset by the Modbus column count. A save is
            // flagged when either pass returns true.
            if (mInternal.AutoEnumRegisters(autoEnum.startIndex, autoEnum.increment, selectedCell, 0) ||
                mExternal.AutoEnumRegisters(autoEnum.startIndex, autoEnum.increment, selectedCell, mInternal.columnsCount))
            {
                UpdateNeedSave(sender, e);
            }
            else
            {
                return;
            }




        }

        /// <summary>
        /// Swaps the object numbers of two rows in cell 0 and mirrors each into the first BACnet
        /// cell at mInternal.columnsCount. Both branches do the same swap. For example, rows
        /// numbered 4 and 5 become 5 and 4.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            int templeft;

            if (move_down)
            {
                templeft = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = templeft.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = templeft.ToString();
            }
            else
            {
                templeft = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = templeft.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = templeft.ToString();
            }

        }

        /// <summary>
        /// The column index is mapped to its protocol block before asking it. Columns past both
        /// blocks, such as the conversions column, allow multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowMulti = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowMulti = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                allowMulti = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }

            return allowMulti;

        }

        /// <summary>
        /// objectID is used as a list index into _bacObjects, and an object counts as enabled when
        /// its BACnet device is enabled.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectID]))
            {
                return false;
            }
            return true;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) { return false; }
            // The same column index is shifted by the Modbus column count for the BACnet check.
            // Both parts must accept the value.
            if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount)) { return false; }
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        /// <summary>
        /// The new IP is passed to the BBMD settings and the method reports true in every case.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mExternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// Draws a border between rows whose BACnet objects belong to different devices. cfgID
        /// equal to the list length (one past the last row) gives false, and any other out-of-range
        /// index is logged and also gives false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._bacObjects.Count) { return false; }

                if (mExternal._bacObjects[cfgID].devIndex != mExternal._bacObjects[lastIndex].devIndex)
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

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// Routes the check to the protocol block that owns the column, with BACnet columns made
        /// relative to their block. Columns past both blocks pass with an empty message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
