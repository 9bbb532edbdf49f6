/*
 * Pairs an internal MBS protocol object with an external BACnet protocol object so that each grid
 * row is one signal: position i in mInternal.MbsObjects and position i in mExternal._bacObjects
 * describe the same signal. Every add, insert, delete, move, import and device event below changes
 * both lists together to keep that pairing. Grid rows are filled by each side in turn, internal
 * columns first and external columns offset by mInternal.columnsCount, followed by a conversion
 * value cell and a button cell. Before the binary configuration is built, PreXBLActions copies the
 * enabled pairs into separate lists, sorts them and rewrites each externalID so it points at its
 * partner's new position; CreateConversionsTable then assigns conversion ids. Change-of-value
 * lines and value requests go to one side, chosen by the first character of the line or by the
 * grid column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Protocols;
using QuameTix.Protocols.MB;
using QuameTix.Common;
using QuameTix.Protocols.BAC.External;
using QuameTix.Protocols.MB.Internal;
using WeifenLuo.WinFormsUI.Docking;
using QuameTix.Protocols.BAC;
using Ookii.Dialogs;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project for the IBOX_MBS_BAC combination; it keeps no signal data of its own and forwards
    /// most work to the two protocol objects built in the constructor.
    /// </summary>
    public class JalvirixProjectMbsBacnet : JalvirixProject
    {
        /// <summary>
        /// Internal side; its MbsObjects list must stay the same length and order as
        /// mExternal._bacObjects, because most methods use one index for both.
        /// </summary>
        private Protocols.MB.Internal.InternalMbs mInternal;
        /// <summary>
        /// External side; holds the BACnet objects, the devices, and the enabled copies that
        /// PreXBLActions rebuilds.
        /// </summary>
        private ExternalBacNet mExternal;

        /// <summary>
        /// These events are invoked directly without a null check, so the host must subscribe to
        /// each of them before any handler that raises it can run.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;
        /// <summary>
        /// Result string of CheckLicense when the enabled pairs exceed a license limit.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// UpdateProjectLicense applies a license value only while this is 0.
        /// </summary>
        private int licenseType;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        public override CompId CompatibilityID => CompId.IBOX_MBS_BAC;



        /// <summary>
        /// Communication object stored by InitializeExternalComms and passed to the external form
        /// options; it is null until that call.
        /// </summary>
        private SelroTor.V6CommObject _mComm;

        /// <summary>
        /// Builds both sides with the given form flag and forwards their grid events to this
        /// project's events; the external side is told its partner is MBS. Only the external side's
        /// UpdateObjectInDataGridView and AutoEnumRegistersHandler are wired, not a full-refresh
        /// event. OEM code 0 is added to the base list.
        /// </summary>
        public JalvirixProjectMbsBacnet(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) :base(_internal,  _external, initializeForm)
        {
            mInternal = new Protocols.MB.Internal.InternalMbs(false, initializeForm);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            mExternal = new ExternalBacNet(Internal_Protocol.MBS, initializeForm);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            OemCodes.Add(0);
        }

        /// <summary>
        /// Each side reads and writes its own XML section, and this class adds nothing around the
        /// calls.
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

        /// <summary>
        /// Importing from V4 files is not supported for this pair: both V4 parsers report failure
        /// without reading their input.
        /// </summary>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            return false;
        }

        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            // Callers get null rather than an empty list, so they must check before using
            // conversions.
            conversions = null;
            return false;
        }

        /// <summary>
        /// Each side builds its own XBL node from its own state and reports its own error text.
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
        /// Rebuilds the enabled lists that the XBL nodes are made from. The steps must run in this
        /// order: collect enabled pairs and cross-link them, sort the internal list, repoint the
        /// external entries at the sorted positions, let the external side mount devices and sort,
        /// repoint the internal entries back, tell each device where its virtual signal is, then
        /// build conversions. Each step depends on the externalID values left by the step before
        /// it.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                // All four enabled lists start empty on every call, so results of an earlier call
                // never carry over.
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                mExternal._enabledBacObjects = new List<BACNetClientObject>();
                mExternal._enabledVirtualBacObjects = new List<BACNetClientObject>();
                mExternal._enabledBacDevices = new List<BACnetDevice>();

                // Index i is used on both sides, so _bacObjects must hold at least as many entries
                // as MbsObjects; a pair is skipped when it is disabled or when its device is not
                // enabled.
                for (int i = 0; i < mInternal.MbsObjects.Count; i++)
                {
                    // A real signal gets a pair of entries that point at each other: with three
                    // pairs already collected, the BAC entry gets externalID 3, the position its
                    // MB partner is about to take, and the MB entry gets the BAC list's current
                    // count, 3.
                    if (mInternal.MbsObjects[i].isEnabled && !mInternal.MbsObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        MbsObject enabledMB = new MbsObject(mInternal.MbsObjects[i]);
                        BACNetClientObject enabledBAC = new BACNetClientObject(mExternal._bacObjects[i]);
                        enabledBAC.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        enabledMB.externalID = (short)mExternal._enabledBacObjects.Count;
                        mExternal._enabledBacObjects.Add(enabledBAC);
                        mInternal.EnabledMbsObjects.Add(enabledMB);
                    }
                    else if (mInternal.MbsObjects[i].isEnabled && mInternal.MbsObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i])) // if its a virtual signal, does not enter in BACnet devices
                    {
                        MbsObject enabledMB = new MbsObject(mInternal.MbsObjects[i]);
                        // Here the MB entry points into the virtual list rather than into
                        // _enabledBacObjects.
                        enabledMB.externalID = mExternal._enabledVirtualBacObjects.Count;
                        mInternal.EnabledMbsObjects.Add(enabledMB);

                        BACNetClientObject enabledBAC = new BACNetClientObject(mExternal._bacObjects[i]);
                        // Count minus one is the position of the MB entry just added above.
                        enabledBAC.externalID = (short)mInternal.EnabledMbsObjects.Count - 1;
                        mExternal._enabledVirtualBacObjects.Add(enabledBAC);
                    }
                }
                // LINQ OrderBy is stable, so sorting by bit and then by address gives address
                // order with bit order inside equal addresses: (5,1),(3,0),(5,0) as (address,bit)
                // ends as (3,0),(5,0),(5,1).
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();

                // The sort moved MB entries, but each still holds its partner's position, so the
                // partner is told the MB entry's new position i.
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count(); i++)
                {
                    int idExt = mInternal.EnabledMbsObjects[i].externalID;
                    if (idExt != -1 && !mInternal.EnabledMbsObjects[i].isVirtual)
                    {
                        BACNetClientObject temp = new BACNetClientObject(mExternal._enabledBacObjects[idExt]);
                        temp.externalID = (short)i;
                        mExternal._enabledBacObjects[idExt] = temp;
                    }
                    else if (idExt!= -1 && mInternal.EnabledMbsObjects[i].isVirtual)
                    {
                        // A virtual partner in the virtual list is repointed in the same way as a
                        // real one.
                        BACNetClientObject temp = new BACNetClientObject(mExternal._enabledVirtualBacObjects[idExt]);
                        temp.externalID = (short)i;
                        mExternal._enabledVirtualBacObjects[idExt] = temp;

                        MbsObject tempMBS = new MbsObject(mInternal.EnabledMbsObjects[i]);
                        // After linking, the virtual MB entry stops referring to any BAC list, so
                        // the repointing loop below never touches it.
                        tempMBS.externalID = -1;
                        mInternal.EnabledMbsObjects[i] = tempMBS;
                    }
                }
                // The external side rebuilds its enabled device array and sorts its enabled
                // objects, so BAC positions can change; the loop below uses each BAC entry's
                // externalID to point its MB partner at the BAC entry's current index.
                mExternal.MountDevicesArray();
                mExternal.SortBACObjectsArray();

                for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
                {
                    int idExt = mExternal._enabledBacObjects[i].externalID;
                    if (idExt != -1)
                    {
                        MbsObject temp = new MbsObject(mInternal.EnabledMbsObjects[idExt]);
                        temp.externalID = (short)i;
                        mInternal.EnabledMbsObjects[idExt] = temp;
                    }
                }
                // Each enabled device whose virtual signal was collected gets ErrExternalID set to
                // that signal's internal position. devIndex must be a valid index in
                // _enabledBacDevices once MountDevicesArray has run, or the indexer throws and the
                // whole method fails.
                for (int i = 0; i < mExternal._enabledVirtualBacObjects.Count; i++)
                {
                    int iDev = mExternal._enabledVirtualBacObjects[i].devIndex;
                    BACnetDevice temp = new BACnetDevice(mExternal._enabledBacDevices[iDev]);
                    temp.ErrExternalID = mExternal._enabledVirtualBacObjects[i].externalID;
                    mExternal._enabledBacDevices[iDev] = temp;
                }

                // Runs last because it reads the final positions and cross references.
                CreateConversionsTable();
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into the resource message; the enabled lists
                // keep whatever state they had reached.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the base activeConversions list and gives every enabled entry a conversionID. An
        /// entry without filters or operations keeps 255; otherwise CreateConversionList returns
        /// the id for its filter and operation lists and may add to activeConversions.
        /// activeMappings is only reset here.
        /// </summary>
        private void CreateConversionsTable()
        {

            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i< mInternal.EnabledMbsObjects.Count; i++)
            {
                int idConversion = 255;

                // The internal side needs a list only when the object has filters or operations of
                // its own.
                if (mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                {
                    idConversion = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[i].filterIDs, mInternal.EnabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                MbsObject temp = new MbsObject(mInternal.EnabledMbsObjects[i]);
                temp.conversionID = (short)idConversion;
                mInternal.EnabledMbsObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                int idConversion = 255;
                // externalID must be a valid index into EnabledMbsObjects, which PreXBLActions
                // guarantees for non-virtual entries.
                int idIntExt = mExternal._enabledBacObjects[i].externalID;
                // A BAC entry also gets a list when its MB partner has filters, but the list is
                // built only from the BAC entry's own filter and operation lists.
                if ((mExternal._enabledBacObjects[i].filterIDs.Count > 0 || mExternal._enabledBacObjects[i].operationIDs.Count > 0 || mInternal.EnabledMbsObjects[idIntExt].filterIDs.Count > 0))
                {
                    idConversion = JalvirixConversion.CreateConversionList(mExternal._enabledBacObjects[i].filterIDs, mExternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }

                BACNetClientObject temp = new BACNetClientObject(mExternal._enabledBacObjects[i]);
                temp.conversionID = (short)idConversion;
                mExternal._enabledBacObjects[i] = temp;
            }
        }

        /// <summary>
        /// Nothing to do after the XBL nodes are built; always succeeds with an empty message.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Only the fourth XBL element is used, cast to XblNode; a shorter list or an element of
        /// another type throws, is logged, and yields false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                mExternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[3]);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert.ToInt32 throws on a non-numeric string and nothing here catches it. Values map
        /// as: 100 gives internal 100 and external 250; 250, 600, 1200 and 3000 give the same limit
        /// on both sides; any other number, such as 500, sets both to -1, which makes CheckLicense
        /// skip the limit test.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int tempLic = Convert.ToInt32(appLicense);

            if (this.licenseType == 0)
            {
                switch (tempLic)
                {
                    case 100:
                        mInternal.MaxObjects = 100;
                        mExternal.maxObjects = 250;
                        break;
                    case 250:
                        mInternal.MaxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.MaxObjects = 600;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.MaxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.MaxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Index 1, 2 and 3 set both limits to 100, 500 and 3000. Any other index first clears both
        /// limits to -1 and then, when a device license string is given, applies it through
        /// UpdateProjectLicense, which also honors the licenseType condition.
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
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts every enabled internal object, virtual ones and those on disabled devices
        /// included, so it can be larger than the set PreXBLActions keeps.
        /// </summary>
        public override int GetActiveSignals()
        {
            int activeCount = 0;

            foreach (MbsObject obj in mInternal.MbsObjects)
            {
                if (obj.isEnabled)
                    activeCount ++;
            }

            return activeCount;
        }

        /// <summary>
        /// Reports only the internal limit, which is -1 when no known license was applied.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }

        #region UPDATE INFO EXTERNAL / INTERNAL

        /// <summary>
        /// Known license values 100, 250, 600, 1200 and 3000 yield an empty string and any other
        /// number yields "-"; a non-numeric string throws from Convert.ToInt32.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            int auxLice = Convert.ToInt32(license);
            string comment;
            switch (auxLice)
            {
                case 100:
                    comment = "";
                    break;
                case 250:
                    comment = "";
                    break;
                case 600:
                    comment = "";
                    break;
                case 1200:
                    comment = "";
                    break;
                case 3000:
                    comment = "";
                    break;
                default:
                    comment = "-";
                    break;
            }

            return comment;
        }


        #region ExternalEvents Handler

        /// <summary>
        /// The internal side's full-refresh request is passed on with an empty string as sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView((object)"", e);
        }

        /// <summary>
        /// The sender must be a CellModificationModel, otherwise the cast throws; both sides raise
        /// this event.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {            
            CellModificationModel modCell = (CellModificationModel)sender;
            UpdateThisSignalGridView((object)modCell, e);
        }
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler((object)sender, e);
        }

        /// <summary>
        /// Builds one row per signal: internal cells, external cells, then the conversion value and
        /// button cells, so column indexes in other methods depend on this order. The loop runs to
        /// mInternal.ObjectsCount, which must not exceed either list's length. Any exception yields
        /// null rows and a message with the exception text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> gridRows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    DataGridViewRow tempDataGridViewRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref tempDataGridViewRow, i, false);
                    mExternal.PopulateRow(ref tempDataGridViewRow, i);

                    PopulateExtraParameters(ref tempDataGridViewRow, i);

                    Color rowColor;
                    // Text color shows whether the signal's BACnet device is enabled.
                    if (!mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        rowColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        rowColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    foreach (DataGridViewCell dataGridViewCell in tempDataGridViewRow.Cells)
                    {
                        // Virtual rows get the virtual background even when enabled; disabled real
                        // rows keep whatever background PopulateRow set.
                        if(mInternal.MbsObjects[i].isVirtual)
                        {
                            dataGridViewCell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(tempDataGridViewRow.Cells[1].Value)) //IsEnabled
                        {
                            dataGridViewCell.Style.BackColor = Color.White;
                        }
                        dataGridViewCell.Style.ForeColor = rowColor;
                    }

                    // The row is added first; ApplyRowVisualization and CheckThisRowSpecific
                    // change the same row object, so their changes show in the returned list.
                    gridRows.Add(tempDataGridViewRow);

                    ApplyRowVisualization(tempDataGridViewRow, i);

                    tempDataGridViewRow = CheckThisRowSpecific(tempDataGridViewRow, -1, gridRows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = gridRows;
            errorMessage = "";
            return true;
        }
        /// <summary>
        /// Locks the cells of virtual rows that define the signal: config id, description, bit
        /// length, format, bit, external index, device index, instance and type, plus the first
        /// cell after both sides, the conversion value cell. The object is found from the 1-based
        /// config id cell, so the row must carry a config id between 1 and the object count.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int objConfigId = Convert.ToInt32(dataGridViewRow.Cells[InternalMbs._COL_CONFIGID].Value) - 1;
            if (mInternal.MbsObjects[objConfigId].isVirtual)
            {
                dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVINDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            return dataGridViewRow;
        }

        /// <summary>
        /// Adds the conversion value cell and the conversion button cell to a row. The button's
        /// click handler opens the conversion dialog for the pair and writes the result back into
        /// both sides and into the value cell.
        /// </summary>
        void PopulateExtraParameters(ref DataGridViewRow row, int indexRow)
        {
            DataGridViewTextButtonCell parametersCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell valueCell = new DataGridViewTextBoxCell();
            
            valueCell.Value = "";

            parametersCell = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The grid is reached through the parent of the parent of the clicked control,
                    // and the pair through the first selected cell's 1-based id in column 0, read
                    // at click time so the handler follows the row's current id rather than its id
                    // when the row was built.
                    DataGridView dg = (DataGridView)(((Control)o).Parent.Parent);
                    DataGridViewCell dgvCell = dg.SelectedCells[0];                    
                    indexRow = Convert.ToInt32(dgvCell.OwningRow.Cells[0].Value) - 1;
                    // The pair's index is also used as a grid row index, and the cell to the left
                    // of the button is the value cell, so grid row order must match object order
                    // here.
                    DataGridViewCell cell = dg.Rows[indexRow].Cells[dgvCell.ColumnIndex - 1];
                    ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[indexRow]);
                    ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._bacObjects[indexRow]);

                    using (frmSelectConversion frm = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.MBS, External_Protocol.BACNET))
                    {
                        frm.ShowDialog();
                        // Nothing changes unless the dialog reports that its results are to be
                        // saved.
                        if (frm.saveResults)
                        {
                            mInternal.MbsObjects[indexRow] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[indexRow], frm.InternalObject);
                            mExternal._bacObjects[indexRow] = JalvirixConversion.ReplaceConversions(mExternal._bacObjects[indexRow], frm.ExternalObject);
                            // The button text reads "Enabled" when any filter or operation remains
                            // on either side, and "-" with an empty value cell when none remain.
                            if (frm.InternalObject.filterIDs.Count != 0 || frm.InternalObject.operationIDs.Count != 0 || frm.ExternalObject.filterIDs.Count != 0 || frm.ExternalObject.operationIDs.Count != 0)
                            {
                                cell.Value = JalvirixConversion.CreateStringFromConversions(frm.InternalObject.filterIDs, frm.InternalObject.operationIDs, frm.ExternalObject.filterIDs, frm.ExternalObject.operationIDs);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                cell.Value = "";
                                e.Text = "-";
                            }
                            UpdateNeedSave((object)"", e);
                        }
                    }
                    // The click is marked handled whether or not the dialog was saved.
                    e.Handled = true;
                },
            };

            // The starting texts use the same rule as the click handler, taken from the stored
            // objects.
            if (mInternal.MbsObjects[indexRow].filterIDs.Count != 0 || mInternal.MbsObjects[indexRow].operationIDs.Count != 0 || mExternal._bacObjects[indexRow].filterIDs.Count != 0 || mExternal._bacObjects[indexRow].operationIDs.Count != 0)
            {
                valueCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal.MbsObjects[indexRow].filterIDs, mInternal.MbsObjects[indexRow].operationIDs, mExternal._bacObjects[indexRow].filterIDs, mExternal._bacObjects[indexRow].operationIDs);
                parametersCell.Value = "Enabled";
            }
            else
            {
                parametersCell.Value = "-";
            }

            row.Cells.Add(valueCell);
            row.Cells.Add(parametersCell);

            // Virtual rows cannot open the conversion dialog.
            if (mInternal.MbsObjects[indexRow].isVirtual)
            {
                parametersCell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Splits an edited grid row into its internal and external cell ranges and saves each into
        /// the object at the row's 1-based config id minus one, not at rowIndex, so the save
        /// reaches the right pair even if grid order differs from object order.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newRow = new DataGridViewRow();
            int safeIndex = Convert.ToInt32(oldDataRow.Cells[InternalMbs._COL_CONFIGID].Value) - 1;

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // DataGridViewCell.Clone does not copy the cell value, so the value is set on the
                // copy explicitly.
                DataGridViewCell tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                newRow.Cells.Add(tempCell);
            }
            mInternal.SaveThisRow(newRow, safeIndex);

            newRow = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                tempCell.Value = oldDataRow.Cells[i].Value;
                newRow.Cells.Add(tempCell);
            }
            mExternal.SaveThisRow(newRow, safeIndex);
        }

        /// <summary>
        /// Without an index, or when the list is empty, a default pair is appended at the end with
        /// id equal to the current count, and a full row is built for it. With an index, ids are
        /// shifted through IncrementIdxConfig, a default pair is created with an id one past the
        /// config id of the object at that index, and both lists are re-sorted by config id so the
        /// new pair lands there; that branch returns a row with no cells.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();

            if (indexRow == -1 || mInternal.MbsObjects.Count == 0)
            {
                mInternal.CreateMBSObject(mInternal.MbsObjects.Count, mInternal.MbsObjects.Count,"", false, 16, 0, 0, 255, 0, false, false, false, -1, false);
                mInternal.ObjectsCount++;

                mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, -1, BacnetType.AI, -1, false, false, false, false);
                mExternal.objectsCount++;

                row = new DataGridViewRow();

                // Both counters were just raised together, so either count minus one is the new
                // pair's position.
                mInternal.PopulateRow(ref row, mExternal.objectsCount - 1, false);
                mExternal.PopulateRow(ref row, mInternal.ObjectsCount - 1);

                PopulateExtraParameters(ref row, mInternal.ObjectsCount - 1);
            }
            else
            {
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);

                int indexAux = mInternal.MbsObjects[indexRow].configID + 1;

                mInternal.CreateMBSObject(indexAux, indexAux, "", false, 16, 0, 0, 255, 0, false, false, false, -1, false);
                mInternal.ObjectsCount++;

                mExternal.CreateBACnetObject(indexAux, indexAux, -1, BacnetType.AI, -1, false, false, false, false);
                mExternal.objectsCount++;                

                // Both lists are sorted by the same key so the shared index still pairs the right
                // objects.
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();

                row = new DataGridViewRow();
            }

            return row;
        }
        /// <summary>
        /// Inserts count default pairs with consecutive ids after the object at indexRow; with
        /// indexRow -1 nothing is created.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);

                int indexAux = mInternal.MbsObjects[indexRow].configID + 1;

                for (int i = indexAux; i < indexAux + count; i++)
                {
                    mInternal.CreateMBSObject(i, i, "", false, 16, 0, 0, 255, 0, false, false, false, -1, false);
                    mInternal.ObjectsCount++;

                    mExternal.CreateBACnetObject(i, i, -1, BacnetType.AI, -1, false, false, false, false);
                    mExternal.objectsCount++;

                }
                mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the pair at index from both lists, then renumbers configID and externalID on
        /// every remaining object to its position, so removing item 1 from ids 0,1,2,3 leaves the
        /// former 0,2,3 numbered 0,1,2. Other methods rely on configID equal to list position.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._bacObjects.RemoveAt(index);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;

            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject temp = new MbsObject(mInternal.MbsObjects[i]);
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mInternal.MbsObjects[i] = temp;
            }
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject temp = new BACNetClientObject(mExternal._bacObjects[i]);
                temp.configID = (short)i;
                temp.externalID = (short)i;
                mExternal._bacObjects[i] = temp;
            }
        }

        /// <summary>
        /// Fixed internal objects cannot be removed; every other row can.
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
            if(mInternal.MbsObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }


        #endregion

        /// <summary>
        /// Rows whose BACnet device is not enabled use the disabled color, all others black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED; 
            }
            return Color.Black;
        }

        /// <summary>
        /// Moves the pair one step on both sides and always reports that one row moved.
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
        /// Checks run in order: at least one enabled internal object, then the BACnet parameters,
        /// then every signal. The result counts as success only when firstError is -1 after
        /// CheckObjects, and errorMessage then holds CheckObjects' result, "0" when every check
        /// passed.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            if(!mExternal.CheckBACnetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }

            if (!mExternal.CheckBACnetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }
            
            errorMessage = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }

            error = ErrorCheckProject.SIGNAL;
            return false;
        }

        /// <summary>
        /// Removes filter and operation references whose ConversionIndex points past the current
        /// mFilters or mOperations list. Walking each list from the end keeps RemoveAt from
        /// shifting entries not yet visited: with three filters, references 1,4,2 become 1,2.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject temp = new MbsObject(mInternal.MbsObjects[i]);
                for (int index = temp.filterIDs.Count; index > 0; index--)
                {
                    if (temp.filterIDs[index - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(index - 1);
                    }
                }
                for (int index = temp.operationIDs.Count; index > 0; index--)
                {
                    if (temp.operationIDs[index - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(index - 1);
                    }
                }
                mInternal.MbsObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject temp = new BACNetClientObject(mExternal._bacObjects[i]);
                for (int index = temp.filterIDs.Count; index > 0; index--)
                {
                    if (temp.filterIDs[index - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(index - 1);
                    }
                }
                for (int index = temp.operationIDs.Count; index > 0; index--)
                {
                    if (temp.operationIDs[index - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(index - 1);
                    }
                }
                mExternal._bacObjects[i] = temp;
            }
        }

        /// <summary>
        /// The form returned by GetInternalForm must be a frmInternalMBS, and its updates are
        /// routed through UpdateInfoInternal.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS frm = (frmInternalMBS)GetInternalForm();
            frm.UpdateInfo += UpdateInfoInternal;
            return frm;
        }

        /// <summary>
        /// Wires all device and object events of the BACnet form to the handlers below, then makes
        /// it a non-top-level, scrolling, fill-docked form so it can be hosted inside another
        /// control.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalBacnet frm = (frmExternalBacnet)GetExternalForm();
            frm.UpdateInfo += UpdateInfoExternal;

            frm.ModifyDevice += ModifyDevice;
            frm.CreateDevice += CreateDevice;
            frm.RemoveDevice += RemoveDevice;

            frm.ModifyDeviceUpdate += ModifyDeviceUpdate;
            frm.AddObjects += AddObjects;
            frm.IntializeAllDevices += IntializeAllDevices;
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;
            return frm;
        }

        /// <summary>
        /// Checks only enabled signals whose device is enabled. The external filter reads
        /// mInternal.MbsObjects[x.configID], so configID must equal list position. Internal objects
        /// are checked in one call and external ones one at a time; the first result other than "0"
        /// is returned, and the external loop uses the internal count, which matches when both
        /// filters keep the same pairs.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<MbsObject> internalObjectsToCheck = mInternal.MbsObjects.Where(x => (x.isEnabled && IsEnabledObject(x.configID))).ToList();
            List<BACNetClientObject> externalObjectsToCheck = mExternal._bacObjects.Where(x => (mInternal.MbsObjects[x.configID].isEnabled && IsEnabledObject(x.configID))).ToList();

            string retVal = mInternal.CheckProjectObjects(internalObjectsToCheck, ref firstError);
            if (retVal != "0")
            {
                return retVal;
            }
            for (int i = 0; i < internalObjectsToCheck.Count; i++)
            {
                retVal = mExternal.CheckProjectObjects(externalObjectsToCheck[i], ref firstError);
                if (retVal != "0")
                {
                    return retVal;
                }              
            }
            return "0";
        }

        /// <summary>
        /// Collects the enabled pairs and compares their counts with the limits; when the internal
        /// limit is -1 neither limit is tested. The enabled lists are cleared only when the check
        /// passes, so PreXBLActions-style state is not left behind on success.
        /// </summary>
        private string CheckLicense()
        {
            mInternal.EnabledMbsObjects = new List<MbsObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();

            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                if (mInternal.MbsObjects[i].isEnabled)
                {
                    MbsObject enabledMB = new MbsObject(mInternal.MbsObjects[i]);

                    // Here externalID is just the entry's own position in the enabled list.
                    enabledMB.externalID = (short)mInternal.EnabledMbsObjects.Count;
                    mInternal.EnabledMbsObjects.Add(enabledMB);
                    mExternal._enabledBacObjects.Add(mExternal._bacObjects[i]);
                }
            }

            if (mInternal.MaxObjects != -1)
            {
                if (mInternal.EnabledMbsObjects.Count > mInternal.MaxObjects || mExternal._enabledBacObjects.Count > mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }

            mInternal.EnabledMbsObjects.Clear();
            mExternal._enabledBacObjects.Clear();
            return "OK";
        }
        #endregion

        #region COV and update value implementation
        /// <summary>
        /// Strips a trailing newline, then a second one, one character at a time.
        /// Lines starting with "0" are Modbus-side values, and all other lines go to the BACnet
        /// side. On any failure id and value are set to -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            // A null line throws inside the try, so it ends in id and value of -1 like any other
            // failure.
            try
            {
                // Two separate checks are needed for a "\r\n" ending: "abc\r\n" loses "\n" in the
                // first check and "\r" in the second.
                if(line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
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
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 writes through the internal side and every other column through the external
        /// side with the given priority, "16" by default. Failures are logged and give an empty
        /// command.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string lineCommand = "";
            try
            {
                if (columnIndex == 1)
                {
                    lineCommand = mInternal.CreateInternalUpdateValueLine(value, id);
                }
                else
                {
                    lineCommand = mExternal.CreateExternalUpdateValueLine(value, id, priority);
                }

                return lineCommand;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Same column rule as CreateUpdateValueLine: column 1 asks the internal side and any other
        /// column the external side; failures give an empty string.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string lineCommand;
                if (columnIndex == 1)
                {
                    lineCommand = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    lineCommand = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return lineCommand;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Returns the internal request first and the external second; if either call throws, both
        /// entries are empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                return new string[]
                {
                mInternal.CreateInternalAskValueLine(objConfigID),
                mExternal.CreateExternalAskValueLine(objConfigID)
                };
            }
            catch (Exception ex)
            {
                string[] lines = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return lines;
            }
        }

        #endregion

        #region XLS Interface
        /// <summary>
        /// Imports spreadsheet rows. Both lists are snapshotted first so a failure can restore
        /// them. With addSignals every row is added or merged into the current signals; otherwise
        /// only virtual signals are kept, renumbered from 0, and the rows are imported after them.
        /// The error position shown is the 0-based row number when adding and the row number plus
        /// one when replacing.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal.MbsObjectsForRestore = new List<MbsObject>();
            // ToList makes a new list with the same elements, so restoring it brings back list
            // membership and order.
            mInternal.MbsObjectsForRestore = mInternal.MbsObjects.ToList();

            mExternal._bacObjectsForRestore = new List<BACNetClientObject>();
            mExternal._bacObjectsForRestore = mExternal._bacObjects.ToList();

            int indexError = -1;
            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        indexError = i;
                        ManageRowFromDataGridView(dgv_excel.Rows[i]);                        
                    }
                }
                else
                {
                    mInternal.MbsObjects = mInternal.MbsObjects.Where(x => x.isVirtual).ToList();
                    mExternal._bacObjects = mExternal._bacObjects.Where(x => x.isVirtual).ToList();
                    int configId = 0;
                    // Renumbering keeps configID equal to position and externalID equal to
                    // configID, as DeleteObject does.
                    mInternal.MbsObjects.ForEach(x => { x.configID = configId++; x.externalID = x.configID; });
                    configId = 0;
                    mExternal._bacObjects.ForEach(x => { x.configID = (short)configId++; x.externalID = x.configID; });
                    mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                    mExternal.objectsCount = mExternal._bacObjects.Count;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        indexError = i + 1;
                        ManageRowFromDataGridView(dgv_excel.Rows[i]);
                    }
                }


                // Counters are synced to the list lengths before the grid refresh is raised.
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                UpdateSignalsGridView((object)"", new EventArgs());
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (indexError == -1)
                {
                    // Application.OpenForms[0] is used as owner, so at least one form must be
                    // open.
                    MetroFramework.MetroMessageBox.Show((IWin32Window)System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show((IWin32Window)System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + indexError.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Restoring also resets both counters to the restored lengths and empties the
                // snapshots.
                mInternal.MbsObjects = mInternal.MbsObjectsForRestore.ToList();
                mExternal._bacObjects = mExternal._bacObjectsForRestore.ToList();
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                mInternal.MbsObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
        }
        /// <summary>
        /// A "-" in the external instance column means the row edits an existing signal instead of
        /// adding one. The existing pair is the first BAC object with the same devIndex as the
        /// row's extracted object; its internal partner then takes the row's enabled flag,
        /// description and address. When no such object exists, an edit row changes nothing. A null
        /// instance cell throws from ToString.
        /// </summary>
        private void ManageRowFromDataGridView(DataGridViewRow dataGridViewRow)
        {
            bool modifyExistingSignal = false;
            int existingIndex = -1;

            if (dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].Value.ToString() == "-")
            {
                modifyExistingSignal = true;
            }

            // External cells start after the internal columns, and the current external count is
            // passed before a new object is appended.
            BACNetClientObject newBACObject = mExternal.ExtractObjectInfoFromRow(dataGridViewRow, mInternal.columnsCount, mExternal.objectsCount, modifyExistingSignal);
            if (modifyExistingSignal)
            {
                existingIndex = mExternal._bacObjects.FindIndex(x => (x.devIndex == newBACObject.devIndex));
            }
            else
            {
                mExternal._bacObjects.Add(newBACObject);
                mExternal.objectsCount++;
            }

            // The internal object is read after the external one, with the internal count from
            // before it is appended.
            MbsObject newMBSObject = new MbsObject(mInternal.ExtractObjectInfoFromRow(dataGridViewRow, 0, mInternal.ObjectsCount, modifyExistingSignal));

            if (modifyExistingSignal && existingIndex > -1)
            {
                mInternal.MbsObjects[existingIndex].isEnabled = newMBSObject.isEnabled;
                mInternal.MbsObjects[existingIndex].description = newMBSObject.description;
                mInternal.MbsObjects[existingIndex].address = newMBSObject.address;
            }
            else if (!modifyExistingSignal)
            {
                mInternal.MbsObjects.Add(newMBSObject);
                mInternal.ObjectsCount++;
            }
        }
        /// <summary>
        /// Validates the internal cell range, and unless it is ERROR, the external range and then
        /// the conversion cells. Results compare with &gt;, so the higher RowValidation value wins.
        /// The external result replaces the message; a higher conversion result is returned with
        /// the internal message left as it is.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation isCorrect = RowValidation.OK;
            DataGridViewRow tempDataRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell tempCell = (DataGridViewCell)row.Cells[i].Clone();
                tempCell.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(tempCell);
                // ReadOnly is cleared on each copy after it is added to the temporary row.
                tempCell.ReadOnly = false;
            }
            isCorrect = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage, out int configId);

            if (isCorrect != RowValidation.ERROR)
            {
                tempDataRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell tempCell = (DataGridViewCell)row.Cells[i].Clone();
                    tempCell.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(tempCell);
                    tempCell.ReadOnly = false;
                }

                RowValidation isCorrectExternal = mExternal.CheckThisExcelRow(tempDataRow, out string errorMessageExternal);

                if (isCorrectExternal > isCorrect)
                {
                    errorMessage = errorMessageExternal;
                    return isCorrectExternal;
                }
                else
                {
                    RowValidation converisonIsCorrect = CheckConversionRowIntegrity(row, null);
                    if (converisonIsCorrect > isCorrectExternal)
                    {
                        return converisonIsCorrect;
                    }
                }
            }
            return isCorrect;
        }
        #endregion

        #region External Form communication

        /// <summary>
        /// The internal side decides whether the change needs saving and whether the grid must be
        /// rebuilt; this method raises the matching events.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false, needUpdate = false;

            mInternal.UpdateInfoInternal(sender, e, ref needSave, ref needUpdate);

            if (needSave)
                UpdateNeedSave(sender, e);

            if (needUpdate)
            {
                UpdateSignalsGridView((object)"", e);
            }
        }

        /// <summary>
        /// Same as UpdateInfoInternal, with the external side making the decisions.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            bool needSave = false, needUpdate = false;

            mExternal.UpdateInfoExternal(sender, e, ref needSave, ref needUpdate);

            if (needSave)
                UpdateNeedSave(sender, e);

            if (needUpdate)
            {
                UpdateSignalsGridView((object)"", e);
            }
        }
        #region BACnet external devices events

        /// <summary>
        /// The sender is the new device and Args[0] says whether to mark the project changed. The
        /// device is appended and gets one virtual "Comm Error" signal; a negative device Index
        /// creates none.
        /// </summary>
        private void CreateDevice(object sender, EventArgs e)
        {
            BACnetDevice newDevice = new BACnetDevice((BACnetDevice)sender);
            bool saveNeeded = (bool)((MyEventArgs)e).Args[0];
            mExternal._bacDevices.Add(newDevice);

            CreateDeviceVirtualSignals(newDevice, newDevice.Index);

            if (saveNeeded)
            {
                UpdateNeedSave((object)"", e);
                UpdateSignalsGridView((object)"", e);
            }

        }

        /// <summary>
        /// Replaces the device list with the form's list. In FULLCONFIG mode every signal is
        /// cleared first; in other modes existing signals stay. Each device's old virtual signals
        /// are removed and a fresh one added, then one pair is appended per enabled object of that
        /// device, in instance order, with the internal bit length, format and read/write setting
        /// derived from the BACnet type. Save and refresh are always raised.
        /// </summary>
        private void IntializeAllDevices(object sender, EventArgs e)
        {
            List<BACnetDevice> allDevices = (List <BACnetDevice>)sender;
            List<BACNetClientObject> enabledObjects = (List <BACNetClientObject>)((MyEventArgs)e).Args[0];
            BacnetDiscoverImportMode mode = (BacnetDiscoverImportMode)((MyEventArgs)e).Args[1];

            mExternal._bacDevices.Clear();
            if(mode == BacnetDiscoverImportMode.FULLCONFIG)
            {
                mInternal.MbsObjects.Clear();
                mExternal._bacObjects.Clear();
            }

            for (int i = 0; i < allDevices.Count; i++)
            {
                mExternal._bacDevices.Add(allDevices[i]);
            
                DeleteDeviceVirtualSignals(allDevices[i]);
                CreateDeviceVirtualSignals(allDevices[i], allDevices[i].Index);

                List<BACNetClientObject> tempList = enabledObjects.Where(x => x.devIndex == allDevices[i].Index).OrderBy(x => x.bacInstance).ToList();

                for (int j = 0; j < tempList.Count; j++)
                {

                    int indexInternal = mInternal.MbsObjects.Count;
                    // The new internal object takes the next position as its id.
                    mInternal.CreateMBSObject(indexInternal, indexInternal, tempList[j].description, true, (int)(JalvirixMb.GetLenBitsFromBACClient(tempList[j].typeIndex)), (int)(JalvirixMb.GetFormatFromBACClient(tempList[j].typeIndex)), indexInternal, -1, JalvirixMb.GetRWFromBACClient(tempList[j].typeIndex), false, false, false, -1);
                    mInternal.ObjectsCount++;

                    mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, tempList[j].devIndex, tempList[j].typeIndex, tempList[j].bacInstance, false, false, false, false);
                    mExternal.objectsCount++;
                }
            }
            UpdateNeedSave((object)"", e);
            UpdateSignalsGridView((object)"", e);
        }

        /// <summary>
        /// Appends one enabled pair per imported object, in instance order, with the object's name,
        /// device, type and instance. Only the save flag is raised; the grid is not refreshed here.
        /// </summary>
        private void AddObjects(object sender, EventArgs e)
        {
            List<EdeObject> ObjectsToAdd = ((List<EdeObject>)sender).OrderBy(x => x.Instance).ToList();

            for (int i = 0; i < ObjectsToAdd.Count; i++)
            {
                int indexAux = mInternal.MbsObjects.Count;
                mInternal.CreateMBSObject(indexAux, indexAux, ObjectsToAdd[i].Name, true, 16, 0, 0, 0, 2, false, false, false, -1, false);
                mInternal.ObjectsCount++;

                mExternal.CreateBACnetObject(indexAux, indexAux, ObjectsToAdd[i].DeviceIndex, ObjectsToAdd[i].Type, ObjectsToAdd[i].Instance, false, false, false, false);
                mExternal.objectsCount++;
            }
            UpdateNeedSave((object)"", e);
        }

        /// <summary>
        /// A position at or past the end of the device list is ignored; a negative one throws from
        /// the list indexer. The device is replaced and, when flagged, the grid and save events are
        /// raised.
        /// </summary>
        private void ModifyDeviceUpdate(object sender, MyEventArgs e)
        {
            BACnetDevice newDevice = new BACnetDevice((BACnetDevice)sender);
            int position = (int)e.Args[0];
            bool saveNeeded = (bool)e.Args[1];
            if(position >= mExternal._bacDevices.Count)
            {
                return;
            }
            mExternal._bacDevices[position] = newDevice;

            if (saveNeeded)
            {
                UpdateSignalsGridView((object)"", e);
                UpdateNeedSave((object)"", e);
            }
        }

        /// <summary>
        /// Places the device's virtual signal right after the last existing virtual signal, so
        /// virtual signals stay grouped at the front. With virtual signals at ids 0 and 1, the new
        /// id is 2, ids from there on are shifted by one on both sides, the "Comm Error" pair is
        /// created at 2, and both lists are re-sorted by id.
        /// </summary>
        private void CreateDeviceVirtualSignals(BACnetDevice device, int enabledIndex)
        {
            if (enabledIndex < 0)
            {
                return;
            }
            int newId = CalculteIdToInsertSignal(device);
            int iterationsToIncrement = 1;
            mInternal.IncrementIdxConfig(newId - 1, iterationsToIncrement);
            mExternal.IncrementIdxConfig(newId - 1, iterationsToIncrement);

            CreateErrorSignal(device, newId);

            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
        }

        /// <summary>
        /// Returns one past the highest configID among virtual BAC objects, or 0 when there are
        /// none.
        /// </summary>
        private int CalculteIdToInsertSignal(BACnetDevice device)
        {
            List<BACNetClientObject> virtualObjects = mExternal._bacObjects.Where(x => x.isVirtual).ToList();
            if (virtualObjects.Count == 0)
            {
                return 0;
            }
            return virtualObjects.OrderByDescending(x => x.configID).First().configID+1;
        }

        /// <summary>
        /// Creates the internal "Comm Error" object and the external BI object tied to the device,
        /// both at the end of their lists when configID is -1 and otherwise at configID. Counters
        /// are then reset to the list lengths, which keeps them right even after lists were
        /// cleared.
        /// </summary>
        private void CreateErrorSignal(BACnetDevice device, int configID = -1)
        {
            int position;
            if (configID == -1)
            {
                position = mInternal.MbsObjects.Count;
            }
            else
            {
                position = configID;
            }
            mInternal.CreateMBSObject(position, position, "Comm Error", true, 16, 0, position, -1, 0, true, true, false, -1);

            if (configID == -1)
            {
                position = mExternal._bacObjects.Count;
            }
            else
            {
                position = configID;
            }
            mExternal.CreateBACnetObject(position, position, device.Index, BacnetType.BI, -1, true, true, true, false);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
        }

        /// <summary>
        /// The sender is the edited device and Args[0] its position; an out-of-range position
        /// throws ArgumentOutOfRangeException from the list indexer. The save flag is always
        /// raised.
        /// </summary>
        private void ModifyDevice(object sender, EventArgs e)
        {
            BACnetDevice newDevice = new BACnetDevice((BACnetDevice)sender);
            int position = (int)((MyEventArgs)e).Args[0];
            mExternal._bacDevices[position] = newDevice;
            UpdateNeedSave((object)"", e);
        }

        /// <summary>
        /// Virtual signals are deleted while their devIndex still names the device; then the device
        /// is removed and the remaining objects are relinked. Objects of the removed device get
        /// devIndex -1 and higher indices move down by one: removing device 1 turns 1 into -1 and 2
        /// into 1, while 0 stays.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            BACnetDevice deviceToRemove = new BACnetDevice((BACnetDevice)sender);
            bool saveNeeded = (bool)((MyEventArgs)e).Args[0];
            
            DeleteDeviceVirtualSignals(deviceToRemove);
            
            mExternal.DeleteDevice(deviceToRemove);
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject temp = new BACNetClientObject(mExternal._bacObjects[i]);
                if (temp.devIndex != -1)
                {
                    if (temp.devIndex == deviceToRemove.Index)
                    {
                        temp.devIndex = -1;
                    }
                    else if (temp.devIndex > deviceToRemove.Index)
                    {
                        temp.devIndex--;
                    }
                }
                mExternal._bacObjects[i] = temp;
            }
            if (saveNeeded)
            {
                UpdateNeedSave((object)"", e);
                UpdateSignalsGridView((object)"", e);
            }
        }


        /// <summary>
        /// Deletes the device's virtual signals from the highest configID down, because
        /// DeleteObject uses configID as the list position and renumbers the rest. Working downward
        /// means no pending id is shifted; the snapshot from ToList keeps the loop off the list it
        /// changes.
        /// </summary>
        private void DeleteDeviceVirtualSignals(BACnetDevice newDevice, int index = -1)
        {
            if (index == -1)
            {
                index = newDevice.Index;
            }
            foreach (BACNetClientObject obj in mExternal._bacObjects.Where(x => x.devIndex == index && x.isVirtual).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(obj.configID);
            }
        }

        #endregion

        #endregion

        #region External form loaders
        /// <summary>
        /// Internal visible columns are numbered from 0 and external ones from the internal column
        /// count, matching the row layout.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int id = 0;
            mInternal.GetVisibleColumns(visibleCols, id);
            id += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, id);

            return visibleCols;
        }

        /// <summary>
        /// Conversion columns are added only when conversions are enabled; otherwise the list is
        /// empty.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> SpecificPropertiesCols = new List<DataGridViewColumn>();
            if (ConversionsEnabled())
            {
                SpecificPropertiesCols.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return SpecificPropertiesCols;
        }

        /// <summary>
        /// The control must be a frmInternalMBS, or the cast throws.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS frm = (frmInternalMBS)_form;

            mInternal.LoadFormOptions(frm);
        }

        /// <summary>
        /// The external form receives the stored communication object, which is null before
        /// InitializeExternalComms runs.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalBacnet frm = (frmExternalBacnet)_form;
            mExternal.LoadFormOptions(frm, _mComm);
        }

        /// <summary>
        /// Stores the communication object for later form loads, then passes it and the external
        /// device limit to the form.
        /// </summary>
        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
        {
            frmExternalBacnet frm = (frmExternalBacnet)_form;
            _mComm = commObject;
            frm.InitializeComms(_mComm);
            frm.InitializeLicense(mExternal.maxDevices);            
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
        /// Hides the BACnet auto-name and instance auto-number controls and routes register
        /// auto-numbering to AutoEnumRegister.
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
            AutoEnumStruct data = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // The || short-circuits, so the external side is not tried when the internal side
            // reports a change; the external side receives the internal column count as its column
            // offset.
            if (mInternal.AutoEnumRegisters(data.StartIndex, data.Increment, selectedCells, 0) || mExternal.AutoEnumRegisters(data.StartIndex, data.Increment, selectedCells, mInternal.columnsCount))
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Swaps the id in column 0 between the two rows and copies it into the first external
        /// column, so both sides show the same id; the previous row receives the id as a string.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int tempId = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = tempId.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = tempId.ToString();
        }

        /// <summary>
        /// Columns are routed to the side that owns them by offset; columns after both sides, such
        /// as the conversion cells, allow multiple changes.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool checkColumnMultiselect = true;
            if (columnIndex < mInternal.columnsCount)
            {
                checkColumnMultiselect = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                checkColumnMultiselect = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return checkColumnMultiselect;
        }

        /// <summary>
        /// objectID is used as a position in _bacObjects, so it must be a valid index; the result
        /// is the device's enabled state.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectID]))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A value passes only if both sides accept it; the external side receives the column
        /// shifted by the internal column count.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            else if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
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
        /// Passes the new IP to the external BBMD settings and always reports success.
        /// </summary>
        public override bool ChangedIPDetected(string ip)
        {
            mExternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// A border is drawn where the device changes between lastIndex and objectIndex. An
        /// objectIndex equal to the object count returns false, and any other bad index is caught,
        /// logged and also returns false.
        /// </summary>
        public override bool IncludeTableBorder(int objectIndex, int lastIndex)
        {

            try
            {
                if (objectIndex == mExternal._bacObjects.Count)
                {
                    return false;
                }
                if (mExternal._bacObjects[objectIndex].devIndex != mExternal._bacObjects[lastIndex].devIndex)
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
        /// Validates the value with the side that owns the column; a column outside both sides is
        /// accepted with an empty message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return (mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out RowValidation err));
            }
            if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount+mExternal.columnsCount)
            {
                return (mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out RowValidation err));
            }

            return true;
        }

        /// <summary>
        /// With HideDisabledRows set, rows whose device is not enabled are hidden; objCfgId is used
        /// as a position in _bacObjects.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
                row.Visible = mExternal.IsEnabledDevice(mExternal._bacObjects[objCfgId]);
            else
                row.Visible = true;
        }
        #endregion
    }
}
