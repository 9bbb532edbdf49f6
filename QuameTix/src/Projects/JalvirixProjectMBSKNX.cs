/*
 * Couples a Modbus-side object list (mInternal) with a KNX-side object list (mExternal) into one
 * project and keeps them index-aligned, so entry i of MbsObjects and entry i of _knxObjects form
 * one signal and one grid row. Each grid row holds the internal columns first, then the external
 * columns offset by mInternal.columnsCount, then two conversion cells. Editing, inserting,
 * deleting, moving and importing always act on both lists together and renumber their ids. Before
 * XBL output, CheckProject validates objects and license limits, and PreXBLActions builds sorted
 * enabled lists and the conversions table. Events from both protocol objects are relayed to the
 * grid through this class's own events.
 */
using ClosedXML.Excel;
using QuameTix.Properties;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using MetroFramework.Components;
using MetroFramework.Forms;
using WeifenLuo.WinFormsUI.Docking;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.MB;
using System.Text.RegularExpressions;
using QuameTix.Protocols;
using QuameTix.Common;
using QuameTix.Protocols.KNX.External;
using QuameTix.Protocols.KNX;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type pairing a Modbus internal protocol with a KNX external protocol; most members
    /// delegate to one side or to both in turn.
    /// </summary>
    public class JalvirixProjectMBSKNX : JalvirixProject
    {
        #region ATTRIBUTES

        /// <summary>
        /// Modbus-side state; its object list is kept index-aligned with the KNX list in mExternal.
        /// </summary>
        private InternalMbs mInternal;
        /// <summary>
        /// KNX-side state, including group addresses, associations and the license limits set by
        /// UpdateProjectLicense.
        /// </summary>
        private ExternalKnx mExternal;
        
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        /// <summary>
        /// Only a value of 0 lets UpdateProjectLicense apply limits; no code here assigns it.
        /// </summary>
        private int licenseType;        
        
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Raised, with an empty string as sender, when the whole signals grid must be rebuilt.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;

        /// <summary>
        /// Raised with a CellModificationModel as sender when one row must be refreshed.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;

        /// <summary>
        /// Raised whenever an edit leaves the project with unsaved changes.
        /// </summary>
        public override event EventHandler UpdateNeedSave;

        public override event EventHandler AutoEnumColMainHandler;

        public override event EventHandler AutoEnumKNXColMainHandler;

        /// <summary>
        /// Identifies this project as the Modbus-to-KNX combination.
        /// </summary>
        public override CompId CompatibilityID
        {
            get { return CompId.IBOX_MBS_KNX; }
        }
        #endregion

        /// <summary>
        /// The base constructor receives the protocol kinds, but the protocol objects used here are
        /// built below; only initializeForm is passed on to them.
        /// </summary>
        public JalvirixProjectMBSKNX(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalMbs(false, initializeForm);
            // Wire the protocol objects' events to the private relay methods, so the grid hears
            // about changes made on either side.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
            // KNX side is created with the COMMON DPT selection set.
            mExternal = new ExternalKnx(initializeForm, DPTSpecificSelection.COMMON);
            mExternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            // Registers OEM code 0 for this project.
            OemCodes.Add(0);
        }

        #region CONFIG PARSING
        /// <summary>
        /// The internal node is handed straight to the Modbus parser, which fills mInternal.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        #endregion

        #region XML GENERATED
        /// <summary>
        /// The node argument is passed by ref but only read; the returned element comes from
        /// mInternal.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        #endregion

        #region XML GENERATE FROM V4
        /// <summary>
        /// Parse the V4 configuration and create the internal protocol
        /// </summary>
        /// <param name="iniFile">V4 configuration file</param>
        /// <param name="signalsFile">V4 signals file</param>
        /// <param name="externalName">V4 external name</param>
        /// <returns></returns>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            // Any conversion or parse failure stops the import and returns false, leaving
            // mInternal partly filled up to the failing step.
            try
            {
                // Defaults are applied first so any field the import does not set keeps a known
                // value.
                mInternal.SetDefaultParams();
                // Each setting is read from the MODBUS section of the INI, unwrapped by V4Utils
                // and converted with Convert.ToInt32, which throws on text that is not a number.
                mInternal.BaudRate = Convert.ToInt32(JalvirixUtils.V4Utils.ExtractV4Value(true, iniFile.IniReadValue("MODBUS", "Baudios", "")));
                mInternal.Media = Convert.ToInt32(JalvirixUtils.V4Utils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "RS_TCP", "")));
                mInternal.ConnectionType = Convert.ToInt32(JalvirixUtils.V4Utils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "RS485", "")));
                mInternal.SlaveNumber = Convert.ToInt32(JalvirixUtils.V4Utils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "Slave", "")));
                mInternal.TcpPort = Convert.ToInt32(JalvirixUtils.V4Utils.ExtractV4Value(false, iniFile.IniReadValue("MODBUS", "Port", "")));
                // Objects are read from the signals file only after the connection settings have
                // been parsed.
                mInternal.ParseMBSObjectsFromV4(signalsFile, externalName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            // No conversions are produced for this protocol, so the out list is null on both
            // success and failure.
            conversions = null;
            try
            {
                // The KNX physical address text from the INI is converted to its numeric form.
                mExternal.physicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("KNX", "PhyAdd", ""));
                // The three key fields get fixed values on every V4 import.
                mExternal.key1 = "0001";
                mExternal.key2 = "0002";
                mExternal.key3 = "0003";

                // KNX objects are built from the same V4 signals file used for the Modbus objects.
                mExternal.ParseKNXObjectsFromMBSV4(signalsFile);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Create the internal XBL node (converted signals + XBL)
        /// </summary>
        /// <param name="internalNode"></param>
        /// <param name="messageError"></param>
        /// <returns></returns>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            // Delegates to mInternal, which is expected to use the enabled lists that
            // PreXBLActions builds.
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// Create the external XBL node (converted signals + XBL)
        /// </summary>
        /// <param name="externalNode"></param>
        /// <param name="messageError"></param>
        /// <returns></returns>
        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Sets the Internal and External lists before creating the XBL
        /// </summary>
        /// <param name="messageError"></param>
        /// <returns>True if OK, False if not</returns>
        public override bool PreXBLActions(out string messageError)
        {
            // Empty on success; set to a resource text on failure.
            messageError = "";
            try
            {
                #region MBS
                // Both enabled lists are rebuilt from scratch, so running this again replaces the
                // result of any earlier run.
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                mExternal._enabledKnxObjects = new List<KnxComObject>();
                // Only enabled objects are copied. externalID records the position in the enabled
                // list, and the KNX object at the same index goes into the KNX list at that same
                // position. Example: if objects 0 and 2 are enabled, they get externalID 0 and 1.
                for(int i = 0; i < mInternal.MbsObjects.Count; i++)
                {
                    if (mInternal.MbsObjects[i].isEnabled)
                    {
                        var mbs_obj = new MbsObject(mInternal.MbsObjects[i]);
                        mbs_obj.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        mInternal.EnabledMbsObjects.Add(mbs_obj);
                        mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                    }
                }

                // OrderBy is a stable sort, so sorting by bit and then by address leaves the list
                // ordered by address with bit order kept inside each address. Example: (addr 5,
                // bit 3), (addr 2, bit 1), (addr 5, bit 0) becomes (2,1), (5,0), (5,3).
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();

                #endregion

                #region KNX
                // After sorting, each Modbus object's externalID still holds its pre-sort enabled
                // position. This loop uses that position to find the paired KNX object and stores
                // the sorted index i in the KNX object's ExternalID. Example: if enabled object 1
                // sorts to position 0, the KNX object at slot 1 gets ExternalID 0.
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    int mbs_knx_id = mInternal.EnabledMbsObjects[i].externalID;
                    // An object whose link is -1 leaves the KNX list untouched.
                    if (mbs_knx_id != -1)
                    {
                        var knxObj = new KnxComObject(mExternal._enabledKnxObjects[mbs_knx_id]);
                        knxObj.ExternalID = (short)i;
                        mExternal._enabledKnxObjects[mbs_knx_id] = knxObj;
                    }
                }
                #endregion

                // Conversion IDs are assigned only after sorting, so each one is attached to an
                // object at its final position.
                CreateConversionsTable();
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported through the resource message instead of an
                // exception.
                JalvirixLog.WriteError(ex);
                messageError = QuameTix.Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Assigns a conversion ID to every enabled object on both sides. 255 is kept when an
        /// object has no filters or operations, and otherwise CreateConversionList returns the ID
        /// from the shared activeConversions list it fills.
        /// </summary>
        private void CreateConversionsTable()
        {
            // Both lists are started fresh on each call, so conversion IDs are renumbered every
            // time.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
            {
                int conversionID = 255;
                if (mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                {
                    int extID = mInternal.EnabledMbsObjects[i].externalID;

                    conversionID = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[i].filterIDs,
                                                                          mInternal.EnabledMbsObjects[i].operationIDs,
                                                                          mFilters, mOperations,
                                                                          activeConversions);
                }

                // A new object is built from the current one, given the conversion ID and written
                // back into the same slot.
                var mbsObj = new MbsObject(mInternal.EnabledMbsObjects[i]);
                mbsObj.conversionID = (short)conversionID;

                mInternal.EnabledMbsObjects[i] = mbsObj;
            }

            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                int conversionID = 255;
                // The KNX object's ExternalID is the sorted Modbus index set in PreXBLActions, so
                // it indexes EnabledMbsObjects directly.
                int mbsConfg = mExternal._enabledKnxObjects[i].ExternalID;
                // A KNX conversion is also built when only the paired Modbus object has filters,
                // but the lists passed in are always the KNX object's own filters and operations.
                if ((mExternal._enabledKnxObjects[i].FilterIDs.Count > 0 || mExternal._enabledKnxObjects[i].OperationIDs.Count > 0) || mInternal.EnabledMbsObjects[mbsConfg].filterIDs.Count > 0)
                {
                    conversionID = JalvirixConversion.CreateConversionList(mExternal._enabledKnxObjects[i].FilterIDs,
                                                                          mExternal._enabledKnxObjects[i].OperationIDs,
                                                                          mFilters, mOperations,
                                                                          activeConversions);
                }

                var knxObj = new KnxComObject(mExternal._enabledKnxObjects[i]);
                knxObj.ConversionID = (short)conversionID;

                mExternal._enabledKnxObjects[i] = knxObj;
            }
        }

        /// <summary>
        /// Actions after XBL generation
        /// </summary>
        /// <returns></returns>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        public override void UpdateProjectLicense(string appLicense)
        {
            // Convert.ToInt32 throws on text that is not a number, which the caller must handle.
            int license = Convert.ToInt32(appLicense);
            // Limits change only when licenseType is 0; for any other value every limit is left as
            // it was.
            if (licenseType == 0)
            {
                // Known license tiers set object, group address and association limits, with
                // associations at twice the group address limit. Example: "600" sets 600 objects
                // on each side, 600 group addresses and 1200 associations.
                switch (license)
                {
                    case 100:
                        mInternal.MaxObjects = 100;
                        mExternal.maxGAddress = 100;
                        mExternal.maxAssociations = 200;
                        mExternal.maxObjects = 250;
                        break;
                    case 250:
                        mInternal.MaxObjects = 250;
                        mExternal.maxGAddress = 250;
                        mExternal.maxAssociations = 500;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.MaxObjects = 600;
                        mExternal.maxGAddress = 600;
                        mExternal.maxAssociations = 1200;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.MaxObjects = 1200;
                        mExternal.maxGAddress = 1200;
                        mExternal.maxAssociations = 2400;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.MaxObjects = 3000;
                        mExternal.maxGAddress = 3000;
                        mExternal.maxAssociations = 6000;
                        mExternal.maxObjects = 3000;
                        break;
                    // Any other tier sets every limit to -1, which CheckLicense treats as no
                    // limit.
                    default:
                        mInternal.MaxObjects = -1;
                        mExternal.maxGAddress = -1;
                        mExternal.maxAssociations = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Manual indexes 1 to 3 set only the two object limits, leaving the group address and
            // association limits as they were.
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
                // Other indexes first clear the object limits and then, if a device license is
                // given, apply its tiers through UpdateProjectLicense.
                default:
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
        /// Get the count of current objects enabled
        /// </summary>
        /// <returns></returns>
        public override int GetActiveSignals()
        {
            // Counts enabled objects across the whole Modbus list, not the enabled list built for
            // XBL.
            int active = 0;
            foreach (MbsObject mbsObject in mInternal.MbsObjects)
            {
                if (mbsObject.isEnabled)
                    active++;
            }

            return active;
        }

        public override int GetMaxSignals()
        {
            // Returns -1 when no limit is in force.
            return mInternal.MaxObjects;
        }

        /// <summary>
        /// Returns the display text for a license tier, matching the limits set in
        /// UpdateProjectLicense; unknown tiers give "-". Text that is not a number throws.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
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

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The original sender is replaced with an empty string.
            UpdateSignalsGridView?.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel; any other sender type makes this cast
            // throw.
            var cellObject = (CellModificationModel)sender;
            UpdateThisSignalGridView?.Invoke(cellObject, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler?.Invoke(sender, e);
        }

        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            AutoEnumKNXColMainHandler?.Invoke(sender, e);
        }

        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Cell 0 holds the 1-based config ID, so subtracting 1 gives the index into
            // MbsObjects. Example: a row showing 7 maps to MbsObjects[6].
            int indexConfigID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
            // Fixed objects have their Modbus and KNX defining cells locked; other rows are
            // returned with their read-only flags unchanged.
            if (mInternal.MbsObjects[indexConfigID].isFixed)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;

                //EXT
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                // KNX column constants are relative to the external block, so the internal column
                // count is added to reach the grid column.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DPT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_LISTENING].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_U].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_T].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_RI].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_W].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_R].ReadOnly = true;

                dataGridViewRow.Cells[19].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        #region SM FUNCTIONS

        /// <summary>
        /// Gets all rows to be added to the Signals DataGridView
        /// </summary>
        /// <param name="rows">List of DataGridViewRow</param>
        /// <param name="errorMessage">Error message if any exception occurred</param>
        /// <returns></returns>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<string[]> array = new List<string[]>();
            List<DataGridViewRow> result = new List<DataGridViewRow>();
            try
            {
                // One row is built per Modbus object, assuming the KNX list holds at least as many
                // entries at matching indexes.
                for (int iRows = 0; iRows < mInternal.ObjectsCount; iRows++)
                {
                    var objRowInternal = new string[mInternal.columnsCount];
                    var objRowExternal = new string[mExternal.columnsCount];

                    DataGridViewRow row = new DataGridViewRow();
                    // Cell order matters: internal cells first, then KNX cells, then the two
                    // conversion cells, which the column offsets used elsewhere depend on.
                    mInternal.PopulateRow(ref row, iRows);
                    mExternal.PopulateRow(ref row, iRows);

                    PopulateExtraParameters(ref row, iRows);

                    // Virtual objects get the virtual back colour; other rows whose cell 1 is true
                    // get white, and the rest keep their default style.
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        if (mInternal.MbsObjects[iRows].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if(Convert.ToBoolean(row.Cells[1].Value))
                        {
                            cell.Style.BackColor = Color.White;
                        }
                    }

                    result.Add(row);
                    // Visual styling is applied after the row is added to the result list.
                    ApplyRowVisualization(row, iRows);
                }
            }
            catch (Exception exc)
            {
                // On any failure the partial list is discarded and rows is null.
                errorMessage = Properties.Resources.message_errorDataGrid + exc.Message;
                rows = null;
                return false;
            }

            rows = result;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Add to filters and operations columns
        /// </summary>
        /// <param name="row"></param>
        /// <param name="i"></param>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            // The text cell shows a summary of the conversions, and the button cell next to it
            // opens the conversion dialog.
            var filtersTButtonCell = new DataGridViewTextButtonCell();
            var filtersTCell = new DataGridViewTextBoxCell();
            filtersTCell.Value = "";

            // This replaces the button cell created above with one that carries the click handler.
            filtersTButtonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) => {
                    // The handler reads the row from the grid when clicked instead of capturing i,
                    // so the link stays valid after rows are moved or renumbered.
                    var mControl = (Control)o;
                    // The button control sits two parents below the DataGridView, which is reached
                    // through Parent.Parent.
                    var selCell = ((DataGridView)mControl.Parent.Parent).SelectedCells[0];
                    int indexConfigID = Convert.ToInt32(selCell.OwningRow.Cells[0].Value) - 1;

                    // The summary text cell is the column just left of the button. The row is
                    // looked up by config index, so this relies on grid rows being in config-ID
                    // order.
                    var calledCellText = ((DataGridView)mControl.Parent.Parent).Rows[indexConfigID].Cells[selCell.ColumnIndex - 1];
                    var InternalObject = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[indexConfigID]);
                    var ExternalObject = JalvirixConversion.GetConversionObject(mExternal._knxObjects[indexConfigID]);

                    // Both objects are handed to the dialog, and changes are written back only if
                    // the user saves.
                    using (var mFormSelectConversion = new frmSelectConversion(mFilters, mOperations, InternalObject, ExternalObject, Internal_Protocol.MBS, External_Protocol.KNX))
                    {
                        mFormSelectConversion.ShowDialog();
                        if (mFormSelectConversion.saveResults)
                        {
                            mInternal.MbsObjects[indexConfigID] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[indexConfigID], mFormSelectConversion.InternalObject);
                            mExternal._knxObjects[indexConfigID] = JalvirixConversion.ReplaceConversions(mExternal._knxObjects[indexConfigID], mFormSelectConversion.ExternalObject);

                            // After saving, the summary and the button label are set from whether
                            // any filter or operation remains on either side: "Enabled" if so, "-"
                            // if not.
                            if (mFormSelectConversion.InternalObject.filterIDs.Count != 0 ||
                                mFormSelectConversion.InternalObject.operationIDs.Count != 0 ||
                                mFormSelectConversion.ExternalObject.filterIDs.Count != 0 ||
                                mFormSelectConversion.ExternalObject.operationIDs.Count != 0)
                            {
                                calledCellText.Value = JalvirixConversion.CreateStringFromConversions(
                                    mFormSelectConversion.InternalObject.filterIDs,
                                    mFormSelectConversion.InternalObject.operationIDs,
                                    mFormSelectConversion.ExternalObject.filterIDs,
                                    mFormSelectConversion.ExternalObject.operationIDs, -1);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                calledCellText.Value = "";
                                e.Text = "-";
                            }

                            // Marks the project dirty only when the dialog results were saved.
                            UpdateNeedSave?.Invoke("", e);
                        }
                    }

                    // The click is always marked handled, even when the dialog was cancelled.
                    e.Handled = true;
                }
            };

            // Initial cell contents follow the same rule as the click handler, so freshly built
            // rows match rows updated from the dialog.
            if (mInternal.MbsObjects[i].filterIDs.Count != 0 ||
                mInternal.MbsObjects[i].operationIDs.Count != 0 ||
                mExternal._knxObjects[i].FilterIDs.Count != 0 ||
                mExternal._knxObjects[i].OperationIDs.Count != 0
                )
            {
                filtersTCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal.MbsObjects[i].filterIDs,
                                                                mInternal.MbsObjects[i].operationIDs,
                                                                mExternal._knxObjects[i].FilterIDs,
                                                                mExternal._knxObjects[i].OperationIDs, -1);    
                filtersTButtonCell.Value = "Enabled";
            }
            else
            {
                filtersTButtonCell.Value = "-";
            }

            row.Cells.Add(filtersTCell);
            row.Cells.Add(filtersTButtonCell);

            //Is a virtual object. Only can edit the value.
            if (mInternal.MbsObjects[i].isVirtual)
            {
                filtersTButtonCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Updates only the edited object in the grid view (not the whole)
        /// </summary>
        /// <param name="oldDataRow"></param>
        /// <param name="rowIndex"></param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow internalRow = new DataGridViewRow();
            // Cell 0 holds the 1-based config ID; the -1 gives the list index shared by both
            // sides.
            int cfgId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            // Internal cells are the first GetInternalCols().Count cells. Each is cloned and its
            // value copied explicitly before being handed to SaveThisRow.
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                var newCell = ((DataGridViewCell)oldDataRow.Cells[i].Clone());
                newCell.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(newCell);
            }

            mInternal.SaveThisRow(internalRow, cfgId);

            internalRow = new DataGridViewRow();

            // KNX cells follow immediately after the internal ones. Example: with 10 internal and
            // 8 external columns, cells 10 to 17 are saved to the KNX object.
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                var newCell = ((DataGridViewCell)oldDataRow.Cells[i].Clone());
                newCell.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(newCell);
            }
            mExternal.SaveThisRow(internalRow, cfgId);

        }

        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            // Appends at the end when no insert position is given or the list is empty, and
            // returns a fully populated row.
            if (indexRow == -1 || mInternal.MbsObjects.Count == 0)
            {
                // A new Modbus object gets config ID and second ID equal to the current count, so
                // IDs stay 0-based and contiguous; the remaining values are the defaults used by
                // every row-creation path here.
                mInternal.CreateMBSObject(mInternal.MbsObjects.Count, mInternal.MbsObjects.Count, "",  false, 16, 0, 0, 255, 2, false, false, false, -1, false);
                mInternal.ObjectsCount += 1;
                // The paired KNX object gets the same index and a 2-byte unsigned DPT by default.
                mExternal.CreateKNXObject(mExternal._knxObjects.Count, mExternal._knxObjects.Count, "7.x: (2-byte, Unsigned Value)", "", true, true, false, true, true, true, 3, 0, 0, null, "");
                mExternal.objectsCount += 1;
                dataGridViewRow = new DataGridViewRow();
                // Both counts were just increased by one, so both calls address the new last
                // index.
                mInternal.PopulateRow(ref dataGridViewRow, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref dataGridViewRow, mInternal.ObjectsCount - 1);
                PopulateExtraParameters(ref dataGridViewRow, mInternal.ObjectsCount - 1);
            }
            else
            {
                // Inserting shifts existing IDs on both sides by one, then creates the new objects
                // with an ID one above the object at indexRow.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                int inst = mInternal.MbsObjects[indexRow].configID + 1;
                mInternal.CreateMBSObject(inst, inst, "", false, 16, 0, 0, 255, 2, false, false, false, -1, false);
                mInternal.ObjectsCount += 1;
                mExternal.CreateKNXObject(inst, inst, "7.x: (2-byte, Unsigned Value)", "", true, true, false, true, true, true, 3, 0, 0, null, "");
                mExternal.objectsCount += 1;
                // Re-sorting by config ID places the new objects directly after indexRow in both
                // lists, keeping them aligned. In this path an empty row is returned and the
                // caller must rebuild the grid.
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.ConfigID).ToList();
                dataGridViewRow = new DataGridViewRow();
            }
           
            return dataGridViewRow;
        }

        /// <summary>
        /// Inserts count default objects after indexRow on both sides; with indexRow -1 nothing
        /// happens. Example: if the object at indexRow has configID 3 and count is 2, new objects
        /// get IDs 4 and 5 after the shift.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            //1. Increment id de configuracion donde indcie per encima de indexRow
            //2. Hacer tantos objetos MBSObject con todo por defecto y insertarlos a partin de indexRow + 1
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);

                mExternal.IncrementIdxConfig(indexRow, count);
                int initialPos = mInternal.MbsObjects[indexRow].configID + 1;
                for (int i = initialPos; i < initialPos + count; i++)
                {
                    mInternal.CreateMBSObject(i, i, "", false, 16, 0, 0, 255, 2, false, false, false, -1, false);
                    mInternal.ObjectsCount++;

                    mExternal.CreateKNXObject(i, i, "7.x: (2-byte, Unsigned Value)", "", true, true, false, true, true, true, 3, 0, 0, null, "");
                    mExternal.objectsCount++;
                }

                // Sorting both lists by config ID puts the new objects in place and keeps the two
                // sides index-aligned.
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._knxObjects = mExternal._knxObjects.OrderBy(o => o.ConfigID).ToList();
            }
        }

        public override void DeleteObject(int index)
        {
            // Removes the same index from both lists so the pairing stays intact, then
            // resynchronises the counts.
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._knxObjects.RemoveAt(index);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._knxObjects.Count;

            //Update IDS
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                var mbsObj = new MbsObject(mInternal.MbsObjects[i]);
                mbsObj.configID = (short)i;
                mbsObj.externalID = (short)i;
                mInternal.MbsObjects[i] = mbsObj;
            }

            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                var knxObj = new KnxComObject(mExternal._knxObjects[i]);
                knxObj.ConfigID = (short)i;
                knxObj.ExternalID = (short)i;
                mExternal._knxObjects[i] = knxObj;
            }
        }

        /// <summary>
        /// Define si aquest index es un row fixed i no eliminable
        /// </summary>
        /// <param name="index"></param>
        /// <returns>True si es un row DELETEABLE / FALSE sino</returns>
        public override bool IsRemovableRow(int index)
        {
            // Fixed objects cannot be deleted; every other object can.
            if (mInternal.MbsObjects[index].isFixed)
                return false;
            return true;
        }

        /// <summary>
        /// Define si aquest index es un row VIRTUAL.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>True si es un row VIRTUAL / FALSE sino</returns>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal.MbsObjects[index].isVirtual)
                return true;

            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            return Color.Black;
        }

        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            // Objects always move by one position, so 1 is always returned.
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            // Both sides move the same index so the pairing is preserved.
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            // Checks run in order and stop at the first failure: at least one enabled object,
            // Modbus parameters, license limits, then each object.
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
            // CheckLicense also rebuilds the enabled lists as a side effect.
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }

            // CheckObjects reports the failing object through firstError; the project passes only
            // if firstError is -1 afterwards.
            errorMessage = CheckObjects(ref firstError);
            if (firstError != -1)
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
            error = ErrorCheckProject.NO_ERROR;
            return true;
        }

        /// <summary>
        /// Drops any filter or operation reference whose index no longer exists in mFilters or
        /// mOperations, for example after entries were deleted. Example: with 3 filters, indexes 0
        /// to 2 stay and 3 is removed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                var mbsObj = new MbsObject(mInternal.MbsObjects[i]);
                // Walking backwards lets RemoveAt shrink the list without skipping the entry that
                // would slide into the removed slot.
                for (int j = mbsObj.filterIDs.Count; j > 0; j--)
                {
                    if (mbsObj.filterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                    {
                        mbsObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = mbsObj.operationIDs.Count; j > 0; j--)
                {
                    if (mbsObj.operationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                    {
                        mbsObj.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal.MbsObjects[i] = mbsObj;
            }
            
            for (int i = 0; i < mExternal._knxObjects.Count; i++)
            {
                var knxObj = new KnxComObject(mExternal._knxObjects[i]);
                for (int j = knxObj.FilterIDs.Count; j > 0; j--)
                {
                    if (knxObj.FilterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                    {
                        knxObj.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = knxObj.OperationIDs.Count; j > 0; j--)
                {
                    if (knxObj.OperationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                    {
                        knxObj.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._knxObjects[i] = knxObj;
            }                
        }

        /// <summary>
        /// Carrega el formulari de Protocol Intern MBS
        /// </summary>
        /// <returns>Form</returns>
        public override Form LoadInternalForm()
        {
            // The form returned by GetInternalForm must be a frmInternalMBS, or this cast throws;
            // its edits flow back through UpdateInfoInternal.
            var _form = (frmInternalMBS)GetInternalForm();
            _form.UpdateInfo += UpdateInfoInternal;
            return _form;
        }

        /// <summary>
        /// Carrega el formulari de Protocol Extern KNX
        /// </summary>
        /// <returns>Form</returns>
        public override Form LoadExternalForm()
        {
            var form = (frmExternalKnx)GetExternalForm();
            form.UpdateInfo += UpdateInfoExternal;
            // The KNX form is made non-top-level and docked to fill so it can be hosted inside
            // another control.
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }
        #endregion

        #region PRIVATE FUNCTIONS

        /// <summary>
        /// Check the editable objects (Internal & External)
        /// </summary>
        /// <returns>Error message or 0 if OK</returns>
        private string CheckObjects(ref int firstError)
        {
            // KNX objects are chosen through their ConfigID used as an index into MbsObjects, so
            // KNX config IDs must match Modbus list positions.
            List<MbsObject> objectsActives = mInternal.MbsObjects.Where(x => x.isEnabled == true).ToList();
            List<KnxComObject> extObjectsActives = mExternal._knxObjects.Where(x => mInternal.MbsObjects[x.ConfigID].isEnabled == true).ToList();

            string ret;

            // Returns "0" when everything passes; any other string is the first error message
            // found, with the Modbus side checked before the KNX side.
            ret = mInternal.CheckProjectObjects(objectsActives, ref firstError);
            if (ret != "0")
                return ret;

            // Walks the enabled KNX objects by the Modbus active count, relying on both filtered
            // lists having the same length.
            for(int i = 0; i < objectsActives.Count; i++)
            {
                ret = mExternal.CheckProjectObjects(extObjectsActives[i], ref firstError);
                if (ret != "0")
                    return ret;
            }
            return "0";
        }

        /// <summary>
        /// Check the license restrictions
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool CheckLicense(out string errorMessage)
        {
            // Rebuilds the enabled lists the same way PreXBLActions does, so license checks count
            // exactly what would be exported.
            mInternal.EnabledMbsObjects = new List<MbsObject>();
            mExternal._enabledKnxObjects = new List<KnxComObject>();
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                if (mInternal.MbsObjects[i].isEnabled)
                { 
                    var bacObj = new MbsObject(mInternal.MbsObjects[i]);
                    bacObj.externalID = (short)mInternal.EnabledMbsObjects.Count;
                    mInternal.EnabledMbsObjects.Add(bacObj);
                    mExternal._enabledKnxObjects.Add(mExternal._knxObjects[i]);
                }
            }

            // The Modbus object limit decides whether any object check runs; when it is not -1,
            // the KNX object count is also compared against the KNX limit.
            if (mInternal.MaxObjects != -1)
            {
                if (mInternal.EnabledMbsObjects.Count > mInternal.MaxObjects || mExternal._enabledKnxObjects.Count > mExternal.maxObjects)
                {
                    errorMessage = Properties.Resources.error_maxObjects + mInternal.MaxObjects.ToString();
                    return false;
                }
            }

            // Group addresses must be gathered before the group address check, and before
            // associations, whose indexes point into this list.
            MountGroupAddressesObject();

            if (mExternal.maxGAddress != -1)
            {
                if(mExternal._groupAddresses.Count > mExternal.maxGAddress)
                {
                    errorMessage = Properties.Resources.error_maxGA + mExternal.maxGAddress.ToString();
                    return false;
                }
            }

            // Each association is counted after group addresses are sorted, because
            // CreateAssociation looks up positions in that list.
            MountAssociationsObject();

            if (mExternal.maxAssociations != -1)
            {
                if (mExternal._associations.Count > mExternal.maxAssociations)
                {
                    errorMessage = Properties.Resources.error_maxAssociations + mExternal.maxAssociations.ToString();
                    return false;
                }
            }

            // Limpiamos las listas externas utilizadas para comprobar
            mExternal._enabledKnxObjects.Clear();
            mExternal._groupAddresses.Clear();
            mExternal._associations.Clear();

            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Mount the Group Addresses object only used on the license check
        /// </summary>
        private void MountGroupAddressesObject()
        {
            // Collects each distinct group address, both sending and listening, across enabled KNX
            // objects, keeping the first object seen for each address value. Example: sending 1
            // with listening 2 and 1, plus sending 2, gives {1, 2}.
            List<GroupAddress> addresses = new List<GroupAddress>();

            foreach (KnxComObject knxObject in mExternal._enabledKnxObjects)
            {
                if (!addresses.Exists(x => x.Address == knxObject.SendingGA.Address))
                    addresses.Add(knxObject.SendingGA);

                foreach (GroupAddress ga in knxObject.ListeningGAList)
                {
                    if (!addresses.Exists(x => x.Address == ga.Address))
                        addresses.Add(ga);
                }
            }

            // Sorting by address fixes the positions that associations refer to.
            mExternal._groupAddresses = addresses.OrderBy(o => o.Address).ToList();
        }
        /// <summary>
        /// Mount the Associations object only used on the license check
        /// </summary>
        private void MountAssociationsObject()
        {
            // One association is made for each object/address pair: the sending address plus every
            // listening address of that object.
            mExternal._associations = new List<Association>();

            for (int i = 0; i < mExternal._enabledKnxObjects.Count; i++)
            {
                CreateAssociation((short)i, mExternal._enabledKnxObjects[i].SendingGA.Address);
                foreach (GroupAddress ga in mExternal._enabledKnxObjects[i].ListeningGAList)
                {
                    CreateAssociation((short)i, ga.Address);
                }
            }
        }

        /// <summary>
        /// Create a single association item
        /// </summary>
        /// <param name="configID"></param>
        /// <param name="address"></param>
        private void CreateAssociation(short configID, ushort address)
        {
            short iGAAssoc = 0;
            // FindIndex returns -1 for an address not in the list, which gives addressIndex 0
            // after the +1 below.
            iGAAssoc = (short)mExternal._groupAddresses.FindIndex(x => x.Address == address);

            Association asc = new Association();
            // Both indexes are stored 1-based. Example: an object at enabled position 0 whose
            // address sits at sorted position 2 gives the pair (3, 1).
            asc.addressIndex = (short)(iGAAssoc + 1);
            asc.goIndex = (short)(configID + 1);
            // Duplicate pairs are skipped, so an address that is both sending and listening for
            // one object counts once.
            if (!mExternal._associations.Exists(x => x.addressIndex == asc.addressIndex && x.goIndex == asc.goIndex))
                mExternal._associations.Add(asc);
        }

        private bool CheckMBMParams()
        {
            
            return true;
        }

        #endregion
        #region JAVA
        /// <summary>
        /// Change of Value Parser, called from LogicEngine class (actually a LogicalBox)
        /// </summary>
        /// <param name="line">XML Document line with the Change of Value message</param>
        /// <param name="id">Object ID (OUT)</param>
        /// <param name="value">Object Value (OUT)</param>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                // Up to two trailing line-break characters are removed, which covers both "\n" and
                // "\r\n" endings.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                // Lines starting with "0" are treated as Modbus-side values and all others as
                // KNX-side values.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                // On any failure both outputs are set to -1 so the caller can tell the line was
                // not parsed.
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Creates an Update Value message
        /// </summary>
        /// <param name="value">Object Value</param>
        /// <param name="rowIndex">Index of the object to be modified</param>
        /// <param name="columnIndex">Index of the column being requested</param>
        /// <param name="priority">Priority selected in the Value form</param>
        /// <returns>XML Message BcuKnxMessage</returns>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string message = "";
            try
            {
                // Column 1 addresses the Modbus side; any other column goes to the KNX side, which
                // also needs the row index.
                if (columnIndex == 1)
                {
                    message = mInternal.CreateInternalUpdateValueLine(value, id);
                }
                else
                {
                    message = mExternal.CreateExternalUpdateValueLine(id, rowIndex, value);
                }
                return message;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                // Failures are logged and an empty message is returned instead of throwing.
                return "";
            }
        }

        /// <summary>
        /// Creates an Ask Value message
        /// </summary>
        /// <param name="columnIndex">Index of the column being requested</param>
        /// <param name="objConfigID">Configuration ID of the object</param>
        /// <returns>XML Message BcuKnxMessage</returns>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string message;
                // Same column rule as CreateUpdateValueLine: column 1 asks the Modbus side, any
                // other column asks the KNX side.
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
            catch(Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Create ask value lines
        /// </summary>
        /// <param name="objectIndex">Is non ConfigId Es a fijat</param>
        /// <returns></returns>
        public override string[] CreateAskValueLines(int objectIndex)
        {
            try
            {
                // Slot 0 holds the Modbus request and slot 1 the KNX request for the same object
                // index; on failure both are empty.
                var iret = new string[2];
                iret[0] = mInternal.CreateInternalAskValueLine(objectIndex);
                iret[1] = mExternal.CreateExternalAskValueLine(objectIndex);
                return iret;
            }
            catch (Exception e)
            {
                var ierr = new string[2];
                ierr[0] = "";
                ierr[1] = "";
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return ierr;
            }
        }
        #endregion
        #region EXCEL GENERATION
        /// <summary>
        /// Populate the protocol from an excel file
        /// </summary>
        /// <param name="dgv_excel">Auxiliar Data Grid View obtained from the excel loaded.</param>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots both lists so any failure during the import can roll back to the state
            // before it started.
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KnxComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            // Stays -1 until a row is read, which picks the generic error message instead of the
            // row-numbered one.
            int currentExcelRow = -1;
            try
            {
                if (addSignals)
                {
                    // Append mode adds each spreadsheet row as a new pair, with the KNX values
                    // read from the same row starting at the internal column count.
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentExcelRow = i;

                        bool errorBac = false;
                        MbsObject mbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, errorBac);
                        mInternal.MbsObjects.Add(mbsObject);
                        mInternal.ObjectsCount += 1;

                        KnxComObject knxObject = new KnxComObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount));
                        mExternal._knxObjects.Add(knxObject);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Replace mode empties both lists and counters first, so new IDs start from 0.
                    mInternal.MbsObjects.Clear();
                    mExternal._knxObjects.Clear();
                    mInternal.ObjectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In this mode the reported row number is i + 1, while append mode reports
                        // i.
                        currentExcelRow = i + 1;

                        bool errorBac = false;
                        var mbsObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.ObjectsCount, errorBac);
                        mInternal.MbsObjects.Add(mbsObject);
                        mInternal.ObjectsCount += 1;

                        var knxObject = new KnxComObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount));
                        mExternal._knxObjects.Add(knxObject);
                        mExternal.objectsCount += 1;
                    }
                }

                // Counts are resynchronised from the lists and the grid is rebuilt once, after all
                // rows are read.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;
                UpdateSignalsGridView?.Invoke("", new EventArgs());

                mInternal.MbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);

                if (currentExcelRow == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + currentExcelRow.ToString(), String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                
                // Rollback restores both lists from the snapshots and recomputes the counts.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;

                mInternal.MbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();

            }
        }

        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            // RowValidation values are compared with >, so a larger value is treated as the more
            // severe result.
            RowValidation result = RowValidation.OK;
            DataGridViewRow oRow = new DataGridViewRow();

            int internalInfo;
            // Only the internal cells are copied into a separate row, with read-only cleared, and
            // checked by the Modbus side first.
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                var newCell = ((DataGridViewCell)row.Cells[i].Clone());
                newCell.Value = row.Cells[i].Value;
                oRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }

            result = mInternal.CheckThisExcelRow(oRow, out errorMessage, out internalInfo);   //Check Excel Row integrity from Internal subclass
            // External and conversion checks run only if the internal check did not return ERROR.
            if (result != RowValidation.ERROR)
            {
                oRow = new DataGridViewRow();
                RowValidation priorResult;
                string priorErrorMessage;
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    var newCell = ((DataGridViewCell)row.Cells[i].Clone());
                    newCell.Value = row.Cells[i].Value;
                    oRow.Cells.Add(newCell);
                    newCell.ReadOnly = false;
                }

               
                 priorResult = mExternal.CheckThisExcelRow(oRow, out priorErrorMessage, out internalInfo);
                // The KNX result replaces the internal one, together with its message, only when
                // it is more severe.
                if (priorResult > result)
                {
                    errorMessage = priorErrorMessage;
                    return priorResult;
                }

                // The conversion check is compared against the KNX result rather than the internal
                // one.
                var conversionValidation = CheckConversionRowIntegrity(row);
                if(conversionValidation> priorResult)
                {
                    return conversionValidation;
                }
            }
            return result;
        }

        public override void PopulateProjectFromKNXDataGridView(DataGridView dgv, int replaceMode, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, bool isESF)
        {
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();
            mExternal._knxObjectsForRestore = new List<KnxComObject>();
            mExternal._knxObjectsForRestore = mExternal._knxObjects.ToList();

            int currentExcelRow = -1;
            try
            {
                // Mode 0 appends each checked row in the import grid as a new pair, with a
                // description built from the chosen group parts and separator.
                if (replaceMode == 0) //Adds new objects
                {
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value) == true)
                        {
                            currentExcelRow = i;
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal.MbsObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, -1));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                else if(replaceMode == 1) //Removes previous objects
                {
                    // Mode 1 empties both lists first, then adds each checked row.
                    mInternal.MbsObjects.Clear();
                    mExternal._knxObjects.Clear();

                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value) == true)
                        {
                            currentExcelRow = i;
                            mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal.MbsObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, -1));
                            mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                        }
                    }
                }
                else if (replaceMode == 2)
                {
                    // Mode 2 merges by group address: rows whose address matches no existing
                    // object are appended, and every matching object is updated in place.
                    for (int i = 0; i < dgv.Rows.Count; i++)
                    {
                        if (Convert.ToBoolean(dgv.Rows[i].Cells[0].Value) == true)
                        {
                            currentExcelRow = i;
                            List<int> indexes;
                            // The group address column is 4 for ESF imports and 5 for other
                            // imports.
                            if(isESF)
                                indexes = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[4].Value.ToString());
                            else
                                indexes = mExternal.CheckIfGAExist(dgv.Rows[i].Cells[5].Value.ToString());

                            if (indexes.Count == 0)
                            {
                                mInternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mInternal.MbsObjects.Count, isESF, mExternal.ExtractDescriptionFromESF(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, -1));
                                mExternal.ExtractObjectInfoFromESFRow(dgv.Rows[i], mExternal._knxObjects.Count, isESF);
                            }
                            else
                            {
                                foreach (int index in indexes)
                                {
                                    mInternal.ReplaceObjectFromESFRow(dgv.Rows[i], index, isESF);
                                    mExternal.ReplaceObjectFromESFRow(dgv.Rows[i], descGP, descGS, descGA, descObjName, separator, index, isESF);
                                }
                            }
                        }
                    }
                }

                // Counts are resynced from the lists once, after all modes.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._knxObjects.Count;
                UpdateSignalsGridView?.Invoke("", new EventArgs());

                mInternal.MbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);

                if (currentExcelRow == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + currentExcelRow.ToString(), String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Rollback restores both lists from the snapshots.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._knxObjects = mExternal._knxObjectsForRestore.ToList();

                mInternal.MbsObjectsForRestore.Clear();
                mExternal._knxObjectsForRestore.Clear();
            }
        }

        #endregion
        #region FORMS

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false;
            bool updateSignalsGrid = false;
            // The Modbus side applies the change and reports through two flags whether the project
            // became dirty and whether the grid needs rebuilding.
            mInternal.UpdateInfoInternal(sender, e, ref needSave, ref updateSignalsGrid);
            if (needSave)
                UpdateNeedSave?.Invoke(sender, e);

            if (updateSignalsGrid)
                UpdateSignalsGridView?.Invoke("", e);
                
        }

        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control control = ((Control)sender);
            bool needSave = false;
            // The sending control's Name chooses which KNX setting changed; need-save is raised
            // only if the stored value actually differs.
            switch (control.Name)
            {
                case "tb_physicalAddress":
                    int physicalAddress = JalvirixKnx.ConvertStringToPhysicalKNXAddress(control.Text);
                    if (mExternal.physicalAddress != physicalAddress)
                        needSave = true;
                    mExternal.physicalAddress = physicalAddress;
                    break;
                case "cb_useExtAddresses":
                    CheckBox cbExtAddress = (CheckBox)control;
                    if (mExternal.useExtendedAddresses != cbExtAddress.Checked)
                        needSave = true;
                    mExternal.useExtendedAddresses = cbExtAddress.Checked;
                    break;
            }

            if (needSave)
                UpdateNeedSave?.Invoke(sender, e);
        }

        #endregion

        #region USER INTERFACE UTILS
        public override List<int> GetListVisibleCols()
        {
            var visibleList = new List<int>();
            int offset = 0;
            // KNX visible column indexes are shifted by the internal column count so they match
            // grid positions.
            mInternal.GetVisibleColumns(visibleList, offset);
            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleList, offset);
            return visibleList;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            var res = new List<DataGridViewColumn>();
            // Conversion column headers are added only when conversions are enabled.
            if (ConversionsEnabled())
            {
                res.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return res;
        }
        #endregion

        #region FORMS LOADERS
        public override void LoadInternalConfigOptions(Control _form)
        {
            var mForm = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(mForm);
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            var mForm = (frmExternalKnx)_form;
            // The stored numeric physical address is shown in text form; the checkbox mirrors the
            // extended-address flag.
            mForm.tb_physicalAddress.Text = JalvirixKnx.ConvertKNXPhysicalAddressToString(mExternal.physicalAddress);
            mForm.cb_useExtAddresses.Checked = mExternal.useExtendedAddresses;
        }
        #endregion

        #region WRITEONLY

        public override string GetButtonValue(object value, int columnIndex)
        {
            // Columns up to and including the internal column count return two spaces; only later
            // columns are passed to the KNX side, shifted back to its own numbering.
            string res = "  ";
            string strValue = (string)value;
            if (columnIndex > mInternal.columnsCount)
            {
                res = mExternal.GetNextFlagValue(strValue, columnIndex - mInternal.columnsCount);
            }

            return res;
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }
        #endregion

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Controls for another protocol are hidden, and the auto-numbering events are wired to
            // this project.
            control.cb_autoBacName.Visible = false; ;
            control.b_autoEnumBacInstance.Visible = false;

            control.AutoEnumRegister += AutoEnumRegister;
            control.AutoEnumKNX += AutoEnumKNX;

            return control;
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            // The sender carries the start index and increment, and e.Args[0] holds the selected
            // cells; need-save is raised only when the Modbus side reports success.
            var autoEnumArgs = (AutoEnumStruct)sender;
            var cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            if (!mInternal.AutoEnumRegisters(autoEnumArgs.StartIndex, autoEnumArgs.Increment, cellCollection, 0))
                return;

            UpdateNeedSave?.Invoke(sender, e);
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            var autoEnumArgs = (KnxAutoEnumStruct)sender;
            var cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            // The internal column count is passed so the KNX side can locate its own columns among
            // the selected cells.
            if (!mExternal.AutoEnumGroupAddresses(autoEnumArgs.StartAddress, autoEnumArgs.Increment, autoEnumArgs.Level, cellCollection, mInternal.columnsCount))
                return;

            UpdateNeedSave?.Invoke(sender, e);
        }

        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow prevRow)
        {
            // Swaps the IDs shown in cell 0 and in the first KNX column between two rows. Example:
            // this row 5 and previous row 4 become 4 and 5 in both places.
            int thisValue = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = prevRow.Cells[0].Value;
            thisRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = (thisValue).ToString();
            prevRow.Cells[mInternal.columnsCount].Value = (thisValue).ToString();
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool res = true;
            // Internal columns are checked by the Modbus side, KNX columns by the KNX side with
            // the offset removed, and any column past both blocks allows multi-change.
            if(columnIndex < mInternal.columnsCount)
            {
                res = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                // The KNX side receives the index shifted by the internal column count, as in
                // ValidateCell below.
                res = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }

            return res;
        }

        public override bool IsEnabledObject(int objectID)
        {
            // Every object is reported as enabled.
            return true;
        }

        /// <summary>
        /// Check one value after order change between rows
        /// </summary>
        /// <param name="firstRowIndex">First index of changes row - 1</param>
        /// <param name="rowIndex">Row where  change  value - 1</param>
        /// <param name="columnIndex">Column where the value is  printed</param>
        /// <returns></returns>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the Modbus side takes part in this check.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
                return false;

            return true;
        }

        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);

        }

        #region HELPER

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation rowVal;
            // Columns are routed by block. Example: with 10 internal columns, column 12 is checked
            // as KNX column 2. Columns beyond both blocks always pass.
            if (colIndex < mInternal.columnsCount)
            {
                return (mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowVal));
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return (mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out rowVal));
            }

            return true;
        }
        #endregion

        internal override bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            // Custom combo drawing is used only for the KNX DPT column.
            if (columnIndex == mInternal.columnsCount + mExternal.COL_DPT)
                return true;
            return false;
        }
    }
}
