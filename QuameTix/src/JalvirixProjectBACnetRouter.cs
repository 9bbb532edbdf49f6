/*
 * Adapts a BACnet router configuration to the project's generic protocol interface. Most work is
 * forwarded to an InternalBacNetRouter held in mInternal, which owns the object list, device
 * settings and grid-row logic; an ExternalDummy covers the external side. Events raised by
 * mInternal are passed on through this class's own events, so the hosting form sees edits made
 * inside the protocol object. PreXBLActions must run before XBL generation, because it rebuilds
 * the sorted list of active objects and the tables derived from it. Grid edits reach the object
 * list through UpdateObjectsFromRowInfo, DeleteObject and MoveRow, and signal-viewer traffic uses
 * lines prefixed "0BR:" that carry hexadecimal object IDs.
 */
using FileDlgExtenders;
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Forms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    class JalvirixProjectBACNetRouter : JalvirixProject
    {
        /// <summary>
        /// Holds the BACnet router objects and device settings; most overrides below forward
        /// straight to it.
        /// </summary>
        private InternalBacNetRouter mInternal;
        /// <summary>
        /// Handles the external side: external XBL node, row population, saving, validation and the
        /// write-enabled check for external columns.
        /// </summary>
        private ExternalDummy mExternal;
        /// <summary>
        /// Source of the extra XBL node, the extra column headers and the extra cells in summary
        /// rows.
        /// </summary>
        private InternalMBS mExtraMBS;

        public override event System.EventHandler UpdateSignalsGridView;
        public override event System.EventHandler UpdateThisSignalGridView;
        public override event System.EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumKNXColMainHandler;

        /// <summary>
        /// Codes returned by the license check in place of "OK" when a limit is exceeded.
        /// </summary>
        private const String ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const String ERROR_MAXGA = "MAXGA";
        private const String ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

        private int licenseType;

        //Protocol compatibility ID
        public override CompID CompatibilityID
        {
            // The ID is fixed, and the setter ignores any value assigned to it.
            get { return CompID.IBOX_BAC_RTR; }
            set { }
        }
        private List<BACNetSrvObject> bacObjectsForRestore;

        public const Int32 MAX_LENGTH_STATETEXT = 24;
        public const Int32 MAX_LENGTH_STRING = 32;
        public const Int32 MAX_LENGTH_PWD = 20;

        //Constructor
        public JalvirixProjectBACNetRouter(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            // These subscriptions relay mInternal's grid and need-save notifications to this
            // project's public events through the private handlers below.
            mInternal = new InternalBacNetRouter();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;

            mExternal = new ExternalDummy();

            bacObjectsForRestore = new List<BACNetSrvObject>();

            //Default values with no OEM_ code needs to be included.
            //This code must be included in this structure to be used in JalvirixBox.CheckOEM()
            oemCodes.Add(0);
        }

        /// <summary>
        /// Parsing of the protocol XML section is done entirely by mInternal.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            //We do not need external protocol config 
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Returns null, so no external XML section is produced for this protocol.
        /// </summary>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return null;
        }

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        public override XBLNode CreateExtraXBLNode()
        {
            // Builds the extra XBL node with mExtraMBS's internal-node builder.
            return mExtraMBS.CreateInternalXBLNode();
        }

        public override bool ExtraProtocolEnabled()
        {
            // Reports the extra protocol as off.
            return false;
        }

        /// <summary>
        /// Prepares generation tables in a fixed order: the enabled object list is rebuilt first,
        /// and the auxiliary, conversion, alarm/fault and states tables are created only after it
        /// has been replaced.
        /// </summary>
        public override void PreXBLActions()
        {
            //Select the BACnet objects that are enabled
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();

            // Reset on every run, so error entries from a previous generation do not carry over.
            mInternal._errorSignals = new List<BACNetSrvObject>();

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].active)
                {
                    BACNetSrvObject bo = mInternal._bacObjects[i];
                    // Each enabled object's externalID is set to -1 here. CheckLicense, by
                    // contrast, sets it to the object's position in the enabled list.
                    bo.externalID = -1;
                    mInternal._enabledBacObjects.Add(bo);
                }
            }

            // Sorts the enabled objects by objectID. For example, active objects with objectIDs 5,
            // 2 and 9 become 2, 5, 9. OrderBy is stable, so objects with equal objectIDs keep
            // their list order.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            mInternal.FillBacOnbjectAuxTable();

            //We prepare new tables
              CreateConversionsTable();

            // The counter is reset before CreateAlarmFaultTables, so any IDs it draws from this
            // counter start at zero on every run.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();

            mInternal.CreateStatesTable();
        }
        /// <summary>
        /// Starts with empty conversion and mapping lists. ConversionsEnabled returns false for
        /// this protocol.
        /// </summary>
        private void CreateConversionsTable()
        {

            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLUT>();
        }


        /// <summary>
        /// Shrinks the multistate list to the entries that enabled objects reference, then
        /// renumbers each object's lutIndex to point into the shrunk list. Example: with four
        /// multistate entries and enabled objects using lutIndex 1 and 3, the list becomes [1, 3];
        /// an object with lutIndex 3 gets 1 and one with lutIndex 1 gets 0.
        /// </summary>
        private void CreateStatesTable()
        {

            //Get StateTexts for each mStateValues

            List<int> mvLUTIndexList = new List<int>();

            mInternal._enabledmultiStateValues = new List<MultiStatesConfigObject>();

            //Collect indexes of multistates defined by enabled signals
            for (int index=0; index <  mInternal._multiStateValues.Count; index++)
            {
              
                // The outer loop walks the indexes in ascending order and breaks after the first
                // match, so mvLUTIndexList is sorted and holds no duplicates.
                for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
                {
                    if (mInternal._enabledBacObjects[i].lutIndex == index) { 
                        mvLUTIndexList.Add(index);
                        break;
                    }
                }
            }

            //Copy each MultiStateValue to _enabledmultiStateValues
            foreach(int index in mvLUTIndexList)
            {
              // The enabled list keeps the same order as mvLUTIndexList, which makes a position in
              // that list the new lutIndex.
              mInternal._enabledmultiStateValues.Add(mInternal._multiStateValues[index]);

            }

            //Update MV index in _enabledBacObjects
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // Only lutIndex values that matched an existing entry are remapped; values outside
                // the multistate range stay unchanged.
                if (mvLUTIndexList.Contains(mInternal._enabledBacObjects[i].lutIndex))
                {
                    BACNetSrvObject obj = mInternal._enabledBacObjects[i];
                    obj.lutIndex = mvLUTIndexList.IndexOf(mInternal._enabledBacObjects[i].lutIndex);

                    // The modified copy is written back into the list so the new lutIndex is kept.
                    mInternal._enabledBacObjects[i] = obj;
                }
            }
        }
        public override void PostXBLActions()
        {
            //Nothing to do here
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The relayed event carries an empty string as its sender.
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModification; any other sender makes this cast throw.
            CellModification cellChanged = (CellModification)sender;
            UpdateThisSignalGridView(cellChanged, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Locks every listed column for editing, whatever indexChanged and rowIndex are, and
        /// returns the same row instance.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_ENABLED].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true ;
            dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NC].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RELDEFAULT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_COVINCREMENT].ReadOnly = true;
            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per object through mInternal.PopulateRow. If any row throws, the
        /// error is logged and shown over the first open form, and an empty list is returned.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<string[]> rows = new List<string[]>();
            List<DataGridViewRow> dataGridViewRows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] row = new string[mInternal.columnsCount];
                    DataGridViewRow newDataRow = new DataGridViewRow();

                    string externalType = _externalType;

                    mInternal.PopulateRow(ref newDataRow, i, externalType, false);


                    //Add DataGridViewCells to the row.
                    PopulateExtraParameters(ref newDataRow, i);

                    //Create style for the newDataRow
                    foreach (DataGridViewCell cell in newDataRow.Cells)
                    {
                        // The second cell is evaluated for each cell in the loop; when it converts
                        // to true, every cell in the row gets a white background.
                        if (Convert.ToBoolean(newDataRow.Cells[1].Value) == true)
                        {
                            cell.Style.BackColor = Color.White;
                        }
                    }

                    dataGridViewRows.Add(newDataRow);
                }
            }
            catch (Exception Ex)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + Ex.Message);
                MetroMessageBox.Show(
                   Application.OpenForms[0],
                   Resources.message_errorDataGrid + Ex.Message,
                   "",
                   MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Cleared so the caller never receives a partly built grid.
                dataGridViewRows.Clear();
            }

            return dataGridViewRows;
        }

        /// <summary>
        /// Each summary row joins internal, external and extra cells in that order. Rows whose cell
        /// count differs from the sum of the three column counts are skipped without any message.
        /// </summary>
        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            List<string[]> rows = new List<string[]>();
            List<DataGridViewRow> dataGridViewRows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] row = new string[mInternal.columnsCount];
                    string[] rowExternal = new string[mExternal.columnsCount];
                    string[] rowExtra = new string[mExtraMBS.columnsCount];
                    DataGridViewRow newDataRow = new DataGridViewRow();
                    
                    mInternal.PopulateRow(ref newDataRow, i, _externalType, false);
                    mExternal.PopulateRow(ref newDataRow, i);
                    mExtraMBS.PopulateExtraRow(ref newDataRow, i);
                    
                    // Example: with column counts of 10, 0 and 4, only rows holding exactly 14
                    // cells are added.
                    if (newDataRow.Cells.Count != mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount)
                    {
                        continue;
                    }

                    //Create style for the newDataRow
                    foreach (DataGridViewCell cell in newDataRow.Cells)
                    {
                        if (Convert.ToBoolean(newDataRow.Cells[1].Value) == true)
                        {
                            cell.Style.BackColor = Color.White;
                        }
                    }

                    dataGridViewRows.Add(newDataRow);
                }
            }
            catch (Exception Ex)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + Ex.Message);
                MetroMessageBox.Show(
                   Application.OpenForms[0],
                   Resources.message_errorDataGrid + Ex.Message,
                   "",
                   MessageBoxButtons.OK, MessageBoxIcon.Information);

                dataGridViewRows.Clear();
            }

            return dataGridViewRows;
        }


        /*
         * Populate row with configuration parameters
         */
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //Nothing to do with BACNet
        }

        /// <summary>
        /// Splits an edited grid row into two slices. The first columnsInternal cells go to
        /// mInternal and the next columnsExternal cells go to mExternal, and both are saved under
        /// the same object index.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            //Get manual config signals
            DataGridViewRow newDataRow = new DataGridViewRow();

            // Cell 0 holds a 1-based identifier, so a displayed value of 5 gives index 4.
            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1; //As first identifier is number 1
            for (int i = 0; i < this.columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                // The value is assigned explicitly to each cloned cell before the cell is added to
                // the new row.
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }

            mInternal.SaveThisRow(newDataRow, index);

            // A fresh row collects the external slice, which starts right after the internal
            // columns.
            newDataRow = new DataGridViewRow();

            for (int i = this.columnsInternal; i < this.columnsInternal + this.columnsExternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(newDataRow, index);
        }

        /// <summary>
        /// Removes the object, then renumbers configID and externalID of every remaining object to
        /// match its list position. Example: deleting index 1 from objects numbered 0, 1, 2 leaves
        /// them numbered 0, 1. Convert.ToInt16 throws for positions above 32767.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._bacObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._bacObjects.Count;

            //Restore configId for all
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject bo = mInternal._bacObjects[i];
                bo.configID = Convert.ToInt16(i);
                bo.externalID = Convert.ToInt16(i);
                mInternal._bacObjects[i] = bo;
            }
        }

        /// <summary>
        /// Swaps the object with its neighbour and shifts both IDs by one. The neighbour must
        /// exist: index + 1 when moving down, index - 1 when moving up. Example: objects with
        /// configID 3 and 4 at positions 3 and 4; moving 3 down puts the former 3 at position 4
        /// with configID 4.
        /// </summary>
        public override void MoveRow(int index, bool isDown)
        {


            var temp = mInternal._bacObjects[index];

            if (isDown)
            {
                BACNetSrvObject tempDown = mInternal._bacObjects[index + 1];
                temp.configID = (Int16)(temp.configID + 1);
                // externalID is kept equal to configID for each moved object.
                temp.externalID = temp.configID;
                tempDown.configID = (Int16)(tempDown.configID - 1);
                tempDown.externalID = tempDown.configID;
                mInternal._bacObjects[index] = tempDown;
                mInternal._bacObjects[index + 1] = temp;
            }
            else
            {
                BACNetSrvObject tempUp = mInternal._bacObjects[index - 1];
                temp.configID = (Int16)(temp.configID - 1);
                temp.externalID = temp.configID;
                tempUp.configID = (Int16)(tempUp.configID + 1);
                tempUp.externalID = tempUp.configID;
                mInternal._bacObjects[index] = tempUp;
                mInternal._bacObjects[index - 1] = temp;
            }

        }

        /// <summary>
        /// Returns "0" when mInternal accepts the BACnet parameters, otherwise the message it wrote
        /// into result. firstError is not touched here.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            String result = "";

            if (!mInternal.CheckBacNetParams(isDHCP, ref result))
            {
                return result;
            }

            return "0";
        }

        /// <summary>
        /// Rebuilds the enabled list, numbering externalID by position among active objects. For
        /// example, active objects at positions 0, 2 and 3 get 0, 1 and 2. A maxObjects value of -1
        /// means no limit.
        /// </summary>
        private string CheckLicense()
        {
            //We calculate license needed
            //Select the BACnet objects that are enabled
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].active)
                {
                    //Update external ID as external index in BACNet SRV element
                    BACNetSrvObject bo = mInternal._bacObjects[i];
                    bo.externalID = (Int16)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(bo);
                }
            }

            //At the moment only evaluate maxObjects
            if (mInternal.maxObjects != -1 && mInternal._enabledBacObjects.Count > mInternal.maxObjects)
            {
                return ERROR_MAXOBJECTS;
            }

            return "OK";
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Returns null: this protocol provides no specific signal-tab handlers.
            return null;
        }

        /*
         * Returns the number of enabled signals.
         */
        public override int GetActiveSignals()
        {
            int count = 0;
            foreach (BACNetSrvObject bo in mInternal._bacObjects)
            {
                if (bo.active == true) count++;
            }

            return count;
        }

        /*
         * Returns the maximum number of signals allowed.
         */
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Swaps the displayed identifier between two rows in cell 0 and in the cell at index
        /// columnsCount, the first cell after the internal columns. Both directions do the same
        /// swap. Example: rows showing 3 and 4 end up showing 4 and "3".
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                int prevIndex = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = (object)nextRow.Cells[0].Value;
                thisRow.Cells[this.mInternal.columnsCount].Value = (object)nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = (object)prevIndex.ToString();
                nextRow.Cells[this.mInternal.columnsCount].Value = (object)prevIndex.ToString();
            }
            else
            {
                int prevIndex = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = (object)nextRow.Cells[0].Value;
                thisRow.Cells[this.mInternal.columnsCount].Value = (object)nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = (object)prevIndex.ToString();
                nextRow.Cells[this.mInternal.columnsCount].Value = (object)prevIndex.ToString();
            }
        }

        /// <summary>
        /// Reads device parameters from the third XBL element cast to XBLNode. A list with fewer
        /// than three elements or a different element type throws, which is logged and reported as
        /// false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {

                mInternal.UpdateBACNetParametersFromXBL((XBLNode)(object)XBLInfo[2]);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false; //Some problems with the XBL (unexpected case)
            }
        }

        /*
         * Returns the specific column headers list
         */
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();

            //Add cell to be used as template.
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            if (!ConversionsEnabled())
            {
                return columns;
            }


            // The conversions column starts hidden and uses a plain text cell as its template.
            DataGridViewTextButtonColumn col_conv = new DataGridViewTextButtonColumn();
            col_conv.Name = Resources.column_conversions;
            col_conv.ReadOnly = false;
            col_conv.Width = 80; 
            col_conv.SortMode = DataGridViewColumnSortMode.Automatic;
            col_conv.Visible = false;
            col_conv.CellTemplate = cell;
            col_conv.ToolTipText = Resources.column_conversionTooltip;
            columns.Add(col_conv);

            return columns;
        }

        /*
         * Returns the complete Extra protocol column headers list
         */
        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }

        /*
         * Get the list of columns to set visible
         */
        public override List<int> GetListVisibleCols()
        {
            List<int> internalCols = new List<int>();
            int startCol = 0;

            mInternal.GetVisibleColumns(internalCols, startCol);
            startCol += mInternal.columnsCount;

            return internalCols;
        }
        


        /// <summary>
        /// Removes filter and operation references whose id points past the end of mFilters or
        /// mOperations. Example: with three filters, ids 0 to 2 are kept and id 3 is dropped. The
        /// loops run backwards so RemoveAt does not shift entries that have not been checked yet.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject bo = mInternal._bacObjects[i];

                //remove non existing filters from each object (list)
                for (int j = bo.filterIDs.Count; j > 0; j--)
                {

                    if (bo.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        bo.filterIDs.RemoveAt(j - 1);
                    }

                }

                for (int j = bo.operationIDs.Count; j > 0; j--)
                {

                    if (bo.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        bo.operationIDs.RemoveAt(j - 1);
                    }
                }

                // The object is written back after its lists change, keeping the list entry in
                // step with the edited copy.
                mInternal._bacObjects[i] = bo;
            }
        }

        /*
         * Loads the internal protocol options form (Called by clicking on the internal options tree)
         */
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnetRouter form = (frmInternalBacnetRouter)_form;
            form.tb_deviceName.Text = mInternal.devName;
            form.tb_pwd.Text = mInternal.password;
            form.tb_devInstance.Text = mInternal.devInstance.ToString();
            form.nb_udpPort.Value = mInternal.udpPort;
            form.nb_ipNetNumber.Value = mInternal.ipNetNumber;
            // Role index 1 stands for BBMD and 0 for any other role, matching the cb_networkRole
            // handling in UpdateInfoInternal.
            if (mInternal.isBBMD) form.cb_networkRole.SelectedIndex = 1; else form.cb_networkRole.SelectedIndex = 0;
            //Create rows
            List<DataGridViewRow> rows = mInternal.CreateBDTRows();
            // Existing rows are cleared first, so reloading the form does not duplicate the BDT
            // table.
            form.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in rows) {
                form.dgv_bdt.Rows.Add(row);
            }

            form.nb_maxMasters.Value = mInternal.maxMasters;
            form.nb_maxFrames.Value = mInternal.maxInfoFrames;
            form.nb_macAddress.Value = mInternal.macAddress;
            // The baud rate is stored as a combo-box index, not as a rate.
            form.cb_baudrate.SelectedIndex = mInternal.baudRate;
            form.nb_mstpNetNumber.Value = mInternal.mstpNetNumber;
        }

        /*
         * Loads the external protocol options form (Called by clicking on the external options tree)
         */
        public override void LoadExternalConfigOptions(Control _form)
        {
        }

        /*
         * Get the specific form to handle configuration (IP)
         */
        public override Form LoadInternalForm()
        {
            frmInternalBacnetRouter form = (frmInternalBacnetRouter)GetInternalForm();
            form.UpdateInfo += UpdateInfoInternal;
            form.ShowObjectsInfo += ShowObjectsInfo;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }


        public override Form LoadExternalForm()
        {
            return null;
        }

        /*
         * Updates the information inside the signal table if the internal info changes.
         * 
         */
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false;
            bool needDataGridUpdate = false;

            Control c = (Control)sender;
            switch (c.Name)
            {
                case "tb_deviceName":
                    {
                        if (mInternal.devName != c.Text) needSave = true; ;
                        mInternal.devName = c.Text;
                        break;
                    }
                case "tb_devInstance":
                    {
                        // Convert.ToInt32 throws on non-numeric text, and nothing in this method
                        // catches it.
                        if (mInternal.devInstance != Convert.ToInt32(c.Text)) needSave = true; ;
                        mInternal.devInstance = Convert.ToInt32(c.Text);
                        break;
                    }

                case "tb_pwd":
                    {
                        if (mInternal.password != c.Text) needSave = true;
                        mInternal.password = c.Text;
                        break;
                    }

                case "nb_udpPort":
                    {
                        NumericUpDown nb = (NumericUpDown)c;
                        if ((decimal)mInternal.udpPort != nb.Value) needSave = true;
                        mInternal.udpPort = (ushort)nb.Value;
                        // A port change is also passed to the BBMD settings through
                        // UpdateBBMDPort.
                        mInternal.UpdateBBMDPort(mInternal.udpPort);
                        break;
                    }
                case "cb_networkRole":
                    {
                        // Index 1 turns BBMD on; any other index turns it off.
                        if (((ComboBox)c).SelectedIndex == 1)
                        {
                            if (!mInternal.isBBMD) needSave = true;
                            mInternal.isBBMD = true;
                        }
                        else
                        {
                            if (mInternal.isBBMD) needSave = true;
                            mInternal.isBBMD = false;
                        }
                        break;
                    }
                case "nb_ipNetNumber":
                    {
                        NumericUpDown nb = (NumericUpDown)c;
                        if ((decimal)mInternal.ipNetNumber != nb.Value) needSave = true;
                        mInternal.ipNetNumber = (ushort)nb.Value;
                        break;
                    }
                case "cb_baudrate":
                    {
                        ComboBox cb = (ComboBox)c;
                        if (mInternal.baudRate != cb.SelectedIndex) needSave = true;
                        mInternal.baudRate = (short)(cb.SelectedIndex);
                        break;
                    }

                case "nb_maxMasters":
                    {
                        NumericUpDown nb = (NumericUpDown)c;
                        if ((decimal)mInternal.maxMasters != nb.Value) needSave = true;
                        mInternal.maxMasters = (short)nb.Value;
                        break;
                    }

                case "nb_maxFrames":
                    {
                        NumericUpDown nb = (NumericUpDown)c;
                        if ((decimal)mInternal.maxInfoFrames != nb.Value) needSave = true;
                        mInternal.maxInfoFrames = (short)nb.Value;
                        break;
                    }

                case "nb_macAddress":
                    {
                        NumericUpDown nb = (NumericUpDown)c;
                        if ((decimal)mInternal.macAddress != nb.Value) needSave = true;
                        mInternal.macAddress = (int)nb.Value;
                        break;
                    }

                case "nb_mstpNetNumber":
                    {
                        NumericUpDown nb = (NumericUpDown)c;
                        if ((decimal)mInternal.mstpNetNumber != nb.Value) needSave = true;
                        mInternal.mstpNetNumber = (ushort)nb.Value;
                        break;
                    }
                case "dgv_bdt":
                    {
                        DataGridView dgv = (DataGridView)c;
                        // The BDT entries are copied from the grid without setting needSave.
                        mInternal.UpdateBDTValues(dgv);

                        break;
                    }


            }

            // The need-save event is raised with the editing control as sender.
            if (needSave) UpdateNeedSave(sender, e);
            if (needDataGridUpdate) UpdateSignalsGridView("", e);
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            
            // Shows a modal dialog over mInternal's data; the using block disposes it after it
            // closes.
            using (frmObjectsInfo objectsInfo = new frmObjectsInfo(mInternal))
            {
                objectsInfo.StartPosition = FormStartPosition.CenterParent;
                objectsInfo.ShowDialog();
            }
            

        }


        /// <summary>
        /// Checks active objects in a fixed order: duplicate names, then duplicate object IDs, then
        /// per-object checks. The first failure sets firstError to the offending object's configID
        /// and returns a message; "0" means no error was found.
        /// </summary>
        private String CheckObjects(ref int firstError)
        {

            //First check for enabled objects
            List<BACNetSrvObject> ebo = mInternal._bacObjects.Where(x => x.active == true).ToList();

            //Find duplicated objects:
            var duplicated = ebo
                .GroupBy(s => s.name)
                .SelectMany(grp => grp.Skip(1));

            if (duplicated.Count() > 0)
            {
                // With automatic naming, a repeated name is an error only if the repeats also
                // share a prefix.
                if (mInternal.autoBacName)
                {
                    // With automatic naming, "Pump" with prefix X and "Pump" with prefix Y pass,
                    // while two "Pump" objects with the same prefix fail. If the names repeat but
                    // the prefixes differ, checking continues with object IDs.
                    var duplicated_with_prefix = ebo.GroupBy(s => new { s.name, s.prefix })
                    .SelectMany(grp => grp.Skip(1));
                    if (duplicated_with_prefix.Count() > 0)
                    {
                        firstError = duplicated_with_prefix.ElementAt(0).configID;
                        return "Duplicated BAC name";
                    }
                }
                else { 
                //Return the first error (having more than one dup, only show the second in the dup listat the moment)
                firstError = duplicated.ElementAt(0).configID;
                return "Duplicated BAC name";
                }
            }

            // Take(1) yields one repeat for each duplicated objectID.
            duplicated = ebo.GroupBy(s => s.objectID).SelectMany(grp => grp.Skip(1).Take(1));

            if (duplicated.Count() > 0)
            {
                //Return the first error 
                firstError = duplicated.ElementAt(0).configID;
                return "Duplicated ObjectId";
            }

            //Check for out of range objects
            try
            {
                // The loop stops at the first object that mInternal.CheckProjectObjects rejects.
                for (int i = 0; i < ebo.Count; i++)
                {
                    String result = mInternal.CheckProjectObjects(ebo[i], ref firstError);
                    if (result != "0")
                    {
                        return result;
                    }
                }

                return "0";
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                //Error generating enabled objects table: This means that the indexes are not properly ordered. Nothing we can do here.                
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Handles only lines starting with "0". The hex text after the first ':' is an objectID,
        /// which is mapped to that object's configID. Example: "0BR:0000000A=21.5;x;8\r\n" gives
        /// objectID 10, value 21.5 and optParam1 8. Lines not starting with "0" leave id and value
        /// unchanged.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {
               
                    //Need to parse line and change id and value to the appropriate values.
                    if (line.StartsWith("0"))
                    {
                        // Each check removes a single trailing character, so two checks remove a
                        // "\r\n" pair.
                        if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                        if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                        string[] lineValues = line.Split('=');

                        int objectID = Int32.Parse((lineValues[0].Split(':'))[1], System.Globalization.NumberStyles.HexNumber);

                        BACNetSrvObject bo = mInternal._bacObjects.Find(x => x.objectID == objectID);
                        id = bo.configID;

                        // A value of "f" is reported as 255.
                        if (lineValues[1] == "f")
                        {
                            value = 0xFF;
                        }
                        else
                        {
                            // Only the part before the first ';' is the value, parsed with
                            // invariant culture so '.' is the decimal separator.
                            value = float.Parse(lineValues[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                        }

                        // it could be a value and the priority array

                        if (lineValues[1].Split(';').Length == 3)
                        {
                            // The third ';'-separated part is read into optParam1 only when there
                            // are exactly three parts.
                            optParam1 = Convert.ToInt32(lineValues[1].Split(';')[2]);
                        }
                    }          
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseChangeOfValue", ex);
                // If parsing or the lookup throws, both id and value are set to -1.
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds a write line only for column 2; any other column returns "". The id argument is a
        /// list index into _bacObjects, not a BACnet objectID.
        /// </summary>
        public override String CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16") 
        {
        
            String result = "";
            try
            {               
                if (columnIndex == 2) { //column _SIGNAL_VALUE
                    //Line is BR:<BacnetType>:<InstanceID>:<ObjectName>=<Value>
                    result = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                    // An empty result from the helper is returned as empty, without the "0BR:"
                    // prefix.
                    if (result == "") return "";

                    result = "0BR:"+result;
                }
                return result;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                String result = "";
                // Only column 1 produces a request; any other column returns "".
                if (columnIndex == 1) //column _SIGNAL_VALUE
                {
                    string id;
                    
                    BACNetSrvObject bo = mInternal._bacObjects[objectIndex];
                    // The objectID is written as uppercase hex padded to eight digits, so objectID
                    // 26 gives "0BR:0000001A?".
                    id = bo.objectID.ToString("X");
                    id = id.PadLeft(8, '0');

                    result = "0BR:" + id+"?";
                }
                return result;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Builds the same value request for one object, chosen by its list position. On failure it
        /// logs and returns an array of two empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                String[] result = new String[1];
                string idTxt;

                BACNetSrvObject bo = mInternal._bacObjects[id];
                idTxt = bo.objectID.ToString("X");
                idTxt = idTxt.PadLeft(8, '0');

                result[0] = "0BR:" + idTxt + "?";
                return result;
            }
            catch (Exception ex)
            {
                String[] result = new String[]{"", ""};

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return result;
            }
        }

        public override String GetExternalPrefix()
        {
            // The prefix is supplied by mInternal.
            return mInternal.GetSecondaryPrefix();
        }
        public override String GetDiagnosticInternalName()
        {
            // Fixed labels used for the two sides in diagnostics.
            return "BACnet Router IP";
        }
        public override String GetDiagnosticExternalName()
        {
            return "BACnet Router MSTP";
        }

        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            //Not required.
        }

        public override void UpdateProjectLicense(string appLicense)
        {
            //No license mandatory
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            return mInternal.CheckColumnMultiselect(columnIndex);
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            //Check extra parameters in this row and this value
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) return false;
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
            return mInternal;
        }

        public override bool ChangedIPDetected(String ip)
        {
            // The new IP is passed to the BBMD settings, and the method always returns true.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        /// <summary>
        /// Sends each column to the side that owns it. Columns below the internal count go to
        /// mInternal unchanged, the next block goes to mExternal shifted to start at 0, and
        /// anything beyond is accepted. Example: with 10 internal and 3 external columns, column 11
        /// is checked as external column 1.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out String errorMessage )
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
            else return true;//Don't care, not checked
        }

        public override void SetManualLicense(int selectedIndex, String deviceLicense)
        {
            //Manual license not available
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // Row validation for internal cells is done by mInternal, which sets isCorrect through
            // the ref argument.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            // Row validation for external cells is done by mExternal, which also receives the
            // enabledRow flag.
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }
    }
}
