/*
 * Adapts a BACnet router configuration to the base project framework, handing nearly every
 * operation to an InternalBacNetRouter that holds the BACnet objects and device parameters. Grid
 * rows are laid out with the internal columns first, then the ExternalDummy columns, then the
 * InternalMbs extra columns, so methods that take a column index or rebuild a row split it by each
 * part's columnsCount. Events raised by the internal protocol are raised again as this project's
 * grid and need-save events. Before XBL nodes are created, PreXBLActions rebuilds the list of
 * active objects and its tables. Edits on the embedded settings form flow through
 * UpdateInfoInternal into the internal protocol's fields.
 */
using ClosedXML.Excel;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.Dummy;
using QuameTix.Protocols.MB.Internal;
using SelroTor;
using MetroFramework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Projects
{
    /// <summary>
    /// Project type for the BACnet router, reported to the framework through CompatibilityID.
    /// </summary>
    public class JalvirixProjectBacNetRouter : JalvirixProject
    {
        /// <summary>
        /// Owns the BACnet object list and device settings; almost every override below forwards to
        /// it.
        /// </summary>
        private InternalBacNetRouter mInternal;
        /// <summary>
        /// Supplies the columns that follow the internal ones in a row, and the external XBL node.
        /// </summary>
        private ExternalDummy mExternal;
        /// <summary>
        /// Supplies the extra columns placed after the internal and external ones, and the extra
        /// XBL node.
        /// </summary>
        private InternalMbs mExtraMBS;

        /// <summary>
        /// Set by InitializeInternalComms and passed on to the internal protocol by
        /// LoadInternalConfigOptions, so that call order decides whether the form options get a
        /// comm object; until then the field holds null.
        /// </summary>
        V6CommObject _mComm;
        /// <summary>
        /// Returned by CheckLicense when more objects are active than the internal protocol's
        /// maxObjects allows.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        public override CompId CompatibilityID { get { return CompId.IBOX_BAC_RTR; } }

        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// Hooks the internal protocol's three events to private handlers that raise this project's
        /// events again, then registers OEM code 0 in the base class list.
        /// </summary>
        public JalvirixProjectBacNetRouter(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalBacNetRouter(initializeForm);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            mExternal = new ExternalDummy(initializeForm);

            OemCodes.Add(0);
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// No external XML node is written for this project type, so callers get null.
        /// </summary>
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return null;
        }

        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        public override bool CreateExtraXBLNode(out XblNode internalNode, out string messageError)
        {
            return mExtraMBS.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// Rebuilds the active object list and its tables ahead of XBL creation. Returns false with
        /// a resource message if any step throws, after logging the exception.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                // Both lists start empty on every call, so repeated exports do not pile up entries
                // from earlier runs.
                mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                mInternal._errorSignals = new List<BACNetSrvObject>();
                for (int i = 0; i < mInternal._bacObjects.Count; i++)
                {
                    if (mInternal._bacObjects[i].Active == true)
                    {
                        // A new object is built from each active one and its ExternalID set to -1
                        // before it joins the enabled list; inactive objects are left out.
                        BACNetSrvObject temp = new BACNetSrvObject(mInternal._bacObjects[i]);
                        temp.ExternalID = -1;
                        mInternal._enabledBacObjects.Add(temp);
                    }
                }
                // Sorts by ObjectID before the tables are built from the list; for example, active
                // objects with ObjectIDs 5, 2 and 9 end up in the order 2, 5, 9.
                mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();
                mInternal.FillBacOnbjectAuxTable();
                CreateConversionsTable();
                // The counter is set to zero before the alarm/fault and states tables are created,
                // so each run builds them from the same starting value.
                mInternal.ncProcIdGenerator = 0;
                mInternal.CreateAlarmFaultTables();
                mInternal.CreateStatesTable();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Conversions are turned off for this project (ConversionsEnabled returns false), so the
        /// base lists are only reset to empty.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
        }

        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// The grid refresh is raised with an empty string as sender instead of the internal
        /// protocol.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }

        /// <summary>
        /// The sender must be a CellModificationModel; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModificationModel cell = (CellModificationModel)sender;
            UpdateThisSignalGridView(cell, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Every listed column is made read-only whatever indexChanged or rowIndex hold; the same
        /// row instance is returned.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            newDataRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_ENABLED].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_BACID].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_NC].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_RELDEFAULT].ReadOnly = true;
            newDataRow.Cells[mInternal.COL_COVINCREMENT].ReadOnly = true;
            return newDataRow;
        }

        /// <summary>
        /// Builds one row per internal object with internal columns only. Any exception stops the
        /// loop and returns false with null rows and the exception message appended to a resource
        /// text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<DataGridViewRow> tempSignalsGroups = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempDataGridRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref tempDataGridRow, i, _externalType);
                    foreach (DataGridViewCell cell in tempDataGridRow.Cells)
                    {
                        // Convert.ToBoolean gives false for null and throws FormatException on
                        // text other than true/false; that exception is caught below and fails the
                        // whole populate.
                        if (Convert.ToBoolean(tempDataGridRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = System.Drawing.Color.White;
                        }
                    }
                    tempSignalsGroups.Add(tempDataGridRow);

                    // Row styling from the base class is applied after the row is in the list,
                    // using the object index as row index.
                    ApplyRowVisualization(tempDataGridRow, i);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }
            rows = tempSignalsGroups;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Builds summary rows from all three parts. On error the failure is logged, shown in a
        /// message box and an empty list is returned rather than a partial one.
        /// </summary>
        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            Exception error = null;
            List<DataGridViewRow> signalsRows = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow tempDataGridRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref tempDataGridRow, i, _externalType);
                    mExternal.PopulateRow(ref tempDataGridRow, i);
                    mExtraMBS.PopulateExtraRow(ref tempDataGridRow, i);
                    // Only complete rows are kept: if the parts report 10, 2 and 3 columns, only
                    // rows with exactly 15 cells are added and a shorter row is skipped without
                    // error.
                    if (tempDataGridRow.Cells.Count == mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount)
                    {
                        foreach (DataGridViewCell cell in tempDataGridRow.Cells)
                        {
                            if (Convert.ToBoolean(tempDataGridRow.Cells[1].Value))
                            {
                                cell.Style.BackColor = System.Drawing.Color.White;
                            }
                        }
                        signalsRows.Add(tempDataGridRow);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, error);
                // The message box is owned by the first open form, so at least one form must be
                // open when this runs.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + error.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                signalsRows.Clear();
            }
            return signalsRows;
        }

        /// <summary>
        /// Splits an edited grid row back into internal and external parts and saves each. The
        /// object index is cell 0 minus one, so a row whose cell 0 is "7" saves into index 6.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Each cell is cloned and its value copied, because a WinForms cell can belong to
                // only one row and the original still sits in the grid row.
                var oldCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                oldCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(oldCell);
            }
            mInternal.SaveThisRow(tempDataRow, index);

            tempDataRow = new DataGridViewRow();
            // External cells start right after the internal ones; with 12 internal and 4 external
            // columns, cells 12 to 15 are copied.
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                var oldCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                oldCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(oldCell);
            }
            mExternal.SaveThisRow(tempDataRow, index);
        }

        /// <summary>
        /// Removes one object, then renumbers every remaining object so ConfigID and ExternalID
        /// equal its new position. For example, deleting index 1 from objects 0, 1, 2, 3 leaves
        /// three objects numbered 0, 1, 2.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._bacObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._bacObjects.Count;
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject temp = new BACNetSrvObject(mInternal._bacObjects[i]);
                temp.ConfigID = (short)i;
                temp.ExternalID = (short)i;
                mInternal._bacObjects[i] = temp;
            }
        }

        /// <summary>
        /// Only the BACnet network parameters are checked; firstError is left untouched. On failure
        /// the error kind is GENERAL and the message comes from the internal check.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out String errorMessage)
        {
            errorMessage = "";
            error = ErrorCheckProject.NO_ERROR;
            if (!mInternal.CheckBacNetParams(isDHCP, ref errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the enabled list, this time giving each active object a running ExternalID (0,
        /// 1, 2, ...) in list order without sorting. A maxObjects of -1 disables the limit; with a
        /// limit of 50 and 51 active objects the result is ERROR_MAXOBJECTS, otherwise "OK".
        /// </summary>
        private string CheckLicense()
        {
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active == true)
                {
                    BACNetSrvObject temp = new BACNetSrvObject(mInternal._bacObjects[i]);
                    temp.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(temp);
                }
            }
            if ((mInternal.maxObjects != -1) && (mInternal._enabledBacObjects.Count > mInternal.maxObjects))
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

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            return null;
        }

        /// <summary>
        /// Counts active objects directly from the full list, so it does not depend on the enabled
        /// list having been rebuilt.
        /// </summary>
        public override int GetActiveSignals()
        {
            int enabledBacObjects = 0;
            foreach (BACNetSrvObject bacObject in mInternal._bacObjects)
            {
                if (bacObject.Active)
                {
                    enabledBacObjects++;
                }
            }
            return enabledBacObjects;
        }

        /// <summary>
        /// May be -1, which CheckLicense treats as no limit.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Swaps the IDs of two rows being reordered. The ID in cell 0 is also written into the
        /// cell at index columnsCount, the first column after the internal ones. Example: moving
        /// row 5 above row 4 gives it ID 4 and the previous row "5".
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int oldId = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = oldId.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = oldId.ToString();
        }

        /// <summary>
        /// Reads the BACnet parameters from the third XBL element, which must be an XblNode; a
        /// short list or a wrong element type throws, which is logged and reported as false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            try
            {
                mInternal.UpdateBACNetParametersFromXBL((XblNode)(xblInfo[2]));
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Conversions are disabled here, so this always yields an empty column list.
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

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return mExtraMBS.GetInternalCols();
        }

        /// <summary>
        /// Internal columns start the grid, so their visible indexes are counted from column 0.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int startCol = 0;
            mInternal.GetVisibleColumns(visibleCols, startCol);

            return visibleCols;
        }

        /// <summary>
        /// Drops filter and operation references whose ConversionIndex points past the end of the
        /// base mFilters or mOperations lists. Loops run backward so RemoveAt does not shift
        /// entries not yet checked. Example: with 3 filters, references with indexes 0, 4, 2 keep 0
        /// and 2.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject temp = new BACNetSrvObject(mInternal._bacObjects[i]);
                for (int j = temp.FilterIDs.Count; j > 0; j--)
                {
                    if (temp.FilterIDs[j - 1].ConversionIndex > (mFilters.Count - 1))
                    {
                        temp.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = temp.OperationIDs.Count; j > 0; j--)
                {
                    if (temp.OperationIDs[j - 1].ConversionIndex > (mOperations.Count - 1))
                    {
                        temp.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._bacObjects[i] = temp;
            }
        }

        /// <summary>
        /// Passes whatever comm object InitializeInternalComms stored to the internal form options.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            mInternal.LoadFormOptions((Form)_formInternal, _mComm);
        }

        /// <summary>
        /// The form must be the BACnet router internal form; another type makes the cast throw. The
        /// comm object is kept for later option loading.
        /// </summary>
        public override void InitializeInternalComms(V6CommObject commObject, Control _form)
        {
            Protocols.BAC.Internal.frmInternalBacnetRouter formInternal = (Protocols.BAC.Internal.frmInternalBacnetRouter)_form;
            _mComm = commObject;
            formInternal.InitializeComms(_mComm);
        }

        public override void LoadExternalConfigOptions(Control _formExternal)
        {

        }

        /// <summary>
        /// Subscribes to the form's settings and object-info events and prepares it for embedding.
        /// TopLevel is cleared because WinForms refuses to add a top-level form to another
        /// control's Controls.
        /// </summary>
        public override Form LoadInternalForm()
        {
            Protocols.BAC.Internal.frmInternalBacnetRouter _formInternal = (Protocols.BAC.Internal.frmInternalBacnetRouter)GetInternalForm();
            _formInternal.UpdateInfo += new EventHandler(UpdateInfoInternal);
            _formInternal.ShowObjectsInfo += new EventHandler(ShowObjectsInfo);

            _formInternal.TopLevel = false;
            _formInternal.AutoScroll = true;
            _formInternal.Dock = DockStyle.Fill;
            return _formInternal;
        }

        public override Form LoadExternalForm()
        {
            return null;
        }

        /// <summary>
        /// Dispatches on the sender's control name, stores the new value in the internal protocol
        /// and raises UpdateNeedSave only when the value differs from the stored one. Names not
        /// listed are ignored.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool changedValue = false;
            switch (control.Name)
            {
                case "tb_deviceName":
                    if (mInternal.devName != control.Text)
                    {
                        changedValue = true;
                    }
                    mInternal.devName = control.Text;
                    break;
                // Convert.ToInt32 throws FormatException on non-numeric text; nothing here catches
                // it, so it reaches the form's event code.
                case "tb_devInstance":
                    if (mInternal.devInstance != Convert.ToInt32(control.Text))
                    {
                        changedValue = true;
                    }
                    mInternal.devInstance = Convert.ToInt32(control.Text);
                    break;
                case "tb_pwd":
                    if (mInternal.password != control.Text)
                    {
                        changedValue = true;
                    }
                    mInternal.password = control.Text;
                    break;
                // The decimal Value is cast to ushort, which throws OverflowException outside 0 to
                // 65535. The new port is also passed to the BBMD settings, even when it is
                // unchanged.
                case "nb_udpPort":
                    NumericUpDown udpPort = (NumericUpDown)control;
                    if (mInternal.udpPort != udpPort.Value)
                    {
                        changedValue = true;
                    }
                    mInternal.udpPort = (ushort)udpPort.Value;
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;
                case "cb_networkRole":
                    ComboBox networkRole = (ComboBox)control;
                    // Selection index 1 means BBMD; any other index, including -1 for no
                    // selection, clears it.
                    if (networkRole.SelectedIndex == 1)
                    {
                        if (!mInternal.isBBMD)
                        {
                            changedValue = true;
                        }
                        mInternal.isBBMD = true;
                    }
                    else
                    {
                        if (mInternal.isBBMD)
                        {
                            changedValue = true;
                        }
                        mInternal.isBBMD = false;
                    }
                    break;
                case "nb_ipNetNumber":
                    NumericUpDown ipNetNumber = (NumericUpDown)control;
                    if (mInternal.ipNetNumber != ipNetNumber.Value)
                    {
                        changedValue = true;
                    }
                    mInternal.ipNetNumber = (ushort)ipNetNumber.Value;
                    break;
                case "cb_baudrate":
                    ComboBox baudRate = (ComboBox)control;
                    // The combo's selected index is stored, not a baud rate value, so the index
                    // order must match what the internal protocol expects.
                    if (mInternal.baudRate != (short)baudRate.SelectedIndex)
                    {
                        changedValue = true;
                    }
                    mInternal.baudRate = (short)baudRate.SelectedIndex;
                    break;
                case "nb_maxMasters":
                    NumericUpDown maxMasters = (NumericUpDown)control;
                    if (mInternal.maxMasters != maxMasters.Value)
                    {
                        changedValue = true;
                    }
                    mInternal.maxMasters = (short)maxMasters.Value;
                    break;
                case "nb_maxFrames":
                    NumericUpDown maxFrames = (NumericUpDown)control;
                    if (mInternal.maxInfoFrames != maxFrames.Value)
                    {
                        changedValue = true;
                    }
                    mInternal.maxInfoFrames = (short)maxFrames.Value;
                    break;
                case "nb_macAddress":
                    NumericUpDown macAddress = (NumericUpDown)control;
                    if (mInternal.macAddress != macAddress.Value)
                    {
                        changedValue = true;
                    }
                    mInternal.macAddress = (int)macAddress.Value;
                    break;
                case "nb_mstpNetNumber":
                    NumericUpDown mstpNetNumber = (NumericUpDown)control;
                    if (mInternal.mstpNetNumber != mstpNetNumber.Value)
                    {
                        changedValue = true;
                    }
                    mInternal.mstpNetNumber = (ushort)mstpNetNumber.Value;
                    break;
                // The whole BDT grid is handed over; this case never sets changedValue, so BDT
                // edits do not raise UpdateNeedSave from here.
                case "dgv_bdt":
                    DataGridView bdt = (DataGridView)control;
                    mInternal.UpdateBDTValues(bdt);
                    break;
                default:
                    break;
            }
            if (changedValue)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Shows object details as a modal dialog centered on its parent and disposes it when it
        /// closes.
        /// </summary>
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            using (Protocols.BAC.Internal.frmObjectsInfo _formObjectsInfo = new Protocols.BAC.Internal.frmObjectsInfo(mInternal))
            {
                _formObjectsInfo.StartPosition = FormStartPosition.CenterParent;
                _formObjectsInfo.ShowDialog();
            }
        }

        /// <summary>
        /// Trims at most two trailing CR or LF characters, so "...\r\n" loses the "\n" and then the
        /// "\r". Only lines starting with "0" are parsed; other lines leave id, value and optParam
        /// as passed in. Any exception sets id and value to -1.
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
                if (line.StartsWith("0"))
                {//BACnet answer
                    // The internal parser takes value before id, the reverse of this method's own
                    // parameter order.
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ParseChangeOfValue", ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Only column 2 produces a write line, built from an empty starting string, the object ID
        /// and the priority; other columns, and any exception, yield "".
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16")
        {
            string temp = "";
            try
            {
                if (columnIndex == 2)
                {
                    temp = mInternal.CreateInternalUpdateValueLine(temp, objectId, priority);
                }
                return temp;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return "";
            }
        }

        /// <summary>
        /// Only column 1 produces a read request; other columns and exceptions yield "".
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string temp = "";
                if (columnIndex == 1)
                {
                    temp = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                return temp;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// On success a single line is returned; on failure the result is two empty strings, so
        /// callers see a different array length.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            string[] tempLines = { "", "" };
            try
            {
                string temp = mInternal.CreateInternalAskValueLine(objConfigID);
                return new string[] { temp };
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return tempLines;
            }
        }

        /// <summary>
        /// The external prefix is taken from the internal protocol's secondary prefix.
        /// </summary>
        public override string GetExternalPrefix()
        {
            return mInternal.GetSecondaryPrefix();
        }

        public override string GetDiagnosticInternalName()
        {
            return "BACnet Router IP";
        }

        public override string GetDiagnosticExternalName()
        {
            return "BACnet Router MSTP";
        }

        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {

        }

        public override void UpdateProjectLicense(string appLicense)
        {

        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            return mInternal.CheckColumnMultiselect(columnIndex);
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rows are fixed for this project type, and import and conversions are switched off below.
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
            return mInternal;
        }

        /// <summary>
        /// Hands the new IP text to the BBMD settings and reports success without checking the
        /// text.
        /// </summary>
        public override bool ChangedIPDetected(string text)
        {
            mInternal.UpdateBBMDIP(text);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version boxVersion = new Version(connectedDevice.appVersion);
                Version minVersion = new Version("1.0.1.0");
                if (boxVersion < minVersion)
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
        /// Routes validation by column range. With 12 internal and 4 external columns, column 13 is
        /// checked as external column 1, and column 16 or beyond is accepted without a check.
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

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override string GetInternalTabName() { return "BACnet Server"; }

        public override string GetExternalTabName() { return "BACnet Router"; }

        /// <summary>
        /// Adds the internal protocol's worksheet to the exported workbook.
        /// </summary>
        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            mInternal.GetExcelSheet(_workBookClosed);
        }

        /// <summary>
        /// Columns 0 to 3 are reported as selectable internal columns.
        /// </summary>
        public override int[] GetInternalIdxSelectables()
        {
            return new int[] { 0, 1, 2, 3 };
        }
    }
}
