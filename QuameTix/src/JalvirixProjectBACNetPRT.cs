/*
 * Pairs a BACnet server object list with a PRT signal list row for row, and drives the shared
 * signals grid, row validation, licence limits, export preparation and signal-viewer text lines
 * for that pair. Two side objects hold the data: mInternal owns the BACnet objects, device
 * settings and helper tables, and mExternal owns the PRT objects with their byte and bit offsets,
 * so row i of one list is read together with row i of the other. Grid edits reach both lists
 * through cloned half-rows, and changes made inside the side objects come back through their
 * events, which this class raises again as its own. Before an export, PreXBLActions builds
 * enabled, sorted and cross-linked copies of both lists, and PostXBLActions puts _bacObjects back
 * into row order afterwards. The editor dialogs are given copies, or keep a copy to put back, for
 * when they return a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MetroFramework;
using System.Drawing;
using System.Xml;
using System.Globalization;
using static QuameTix.JalvirixConversion;
using static QuameTix.frmMultiStateText;

namespace QuameTix
{
    /// <summary>
    /// Project type that glues the BACnet side and the PRT side together. Most public members
    /// either forward to one side or walk both lists with the same index, so anything that adds,
    /// removes or reorders rows must do it on both lists at once.
    /// </summary>
    class JalvirixProjectBACNetPRT : JalvirixProject
    {
        /// <summary>
        /// Owns _bacObjects, the enabled and auxiliary tables built for export, and the BACnet
        /// device settings edited in the internal form. The external side, mExternal, holds
        /// _prtObjects, which must stay index-aligned with _bacObjects.
        /// </summary>
        InternalBacNet mInternal;
        ExternalPRT mExternal;

        /// <summary>
        /// These events are invoked directly, without a null check, so a subscriber must be
        /// attached before any grid, form or side-object change triggers the handlers below.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;

        /// <summary>
        /// The getter always reports IBOX_BAC_PRT, and the setter accepts a value but ignores it.
        /// </summary>
        public override CompID CompatibilityID { get { return CompID.IBOX_BAC_PRT; } set { } }

        /// <summary>
        /// Sentinel returned by CheckLicense and compared by CheckProject. It is returned for a
        /// count over the licence limit and also for a PRT byte offset past the blob size.
        /// </summary>
        const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        const string ERROR_MAXINPUTBLOB = "MAX_INPUT_BLOB";
        const string ERROR_MAXOUTPUTBLOB = "MAX_OUTPUT_BLOB";
        /// <summary>
        /// Defaults to 0, which is the value that lets UpdateProjectLicense turn a licence code
        /// into object limits.
        /// </summary>
        int licenseType;

        /// <summary>
        /// Snapshot of _bacObjects, taken just before the multistate and binary state editors are
        /// opened.
        /// </summary>
        List<BACNetSrvObject> bacObjectsForRestore;

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// The protocol enums go to the base class and are also stored in the inherited type
        /// fields. The side objects are created here, so a project starts with both lists empty.
        /// </summary>
        public JalvirixProjectBACNetPRT(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalBacNet();
            // Internal-side notifications are routed through the private handlers below, which
            // re-raise them as this project's events with a neutral sender.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            this._internalType = _internal;
            this._externalType = _external;

            mExternal = new ExternalPRT();

            this.bacObjectsForRestore = new List<BACNetSrvObject>();

            this.oemCodes.Add(0);
        }


        #region MappingConfig


        //BACNET-PRT

        public override void ParseInternalProtocol(XmlNode node)
        {
            // XML parsing and writing go straight to the side objects, and this class adds no node
            // handling of its own.
            mInternal.ParseProtocol(node);
        }
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }
        public override void ParseExtraProtocol(XmlNode node)
        {
            

        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The ref parameter is passed on by value, so the caller's node variable is not
            // reassigned here; the element is returned instead.
            return mInternal.GetXMLProtocol(node, xDoc);
        }
        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }
        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        public override bool ExtraProtocolEnabled()
        {
            // No third protocol is paired with this project type.
            return false;
        }
        /// <summary>
        /// Builds the enabled lists the XBL export uses. Internal and external lists stay
        /// index-aligned with each other and with _bacObjects/_prtObjects, so index i in one list
        /// is the matching signal in the other.
        /// </summary>
        public override void PreXBLActions()
        {
            // Both enabled lists are rebuilt from scratch on each call, so repeated exports do not
            // pile up entries from earlier runs.
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledPRTObjects = new List<PRTObject>();
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if ((mInternal._bacObjects[i]).active)
                {
                    // mObj is a copy, so the externalID set next is stored only in the enabled
                    // list; the entry in _bacObjects keeps its previous externalID.
                    BACNetSrvObject mObj = mInternal._bacObjects[i];
                    // Temporary externalID: the object's position in the enabled PRT list before
                    // any sorting. It is used again through _bacObjectIdTable below.
                    mObj.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(mObj);

                    // Relies on _prtObjects having at least as many entries as _bacObjects, with
                    // the same row order.
                    PRTObject pObj = mExternal._prtObjects[i];
                    // The PRT entry added to the enabled list carries the same name as its BACnet
                    // partner.
                    pObj.name = mObj.name;

                    mExternal._enabledPRTObjects.Add(pObj);
                }
            }
            // Sorting by objectID breaks the index pairing with _enabledPRTObjects. The externalID
            // set above is what links them afterwards.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();
            // _bacObjectIdTable is read right after this call; its entries carry objectID and
            // externalID, and externalID -1 marks an entry with no PRT partner.
            mInternal.FillBacOnbjectAuxTable();

            // Entries in _bacObjectIdTable with externalID -1 have no PRT partner and are skipped.
            // For the others, the PRT object stores the table position i as its back-link.
            for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                // Example: if table entry 0 holds the object whose temporary externalID is 2, then
                // _enabledPRTObjects[2] gets externalID 0, pointing back at that table entry.
                int eID = mInternal._bacObjectIdTable[i].externalID;
                if (eID != -1)
                {
                    PRTObject pObj = mExternal._enabledPRTObjects[eID];
                    pObj.externalID = (short)i;
                    // Written back by index, in the same way as the BACnet objects, so the new
                    // externalID lands in the list and not just in the local copy.
                    mExternal._enabledPRTObjects[eID] = pObj;
                }
            }

            // SortPRTArray reorders the PRT list, so each BACnet object's externalID is rewritten
            // to its partner's new position in the pass below.
            mExternal.SortPRTArray();
            for (int i = 0; i < mExternal._enabledPRTObjects.Count; i++)
            {
                // Example continued: after SortPRTArray moves that PRT object to position 5, its
                // externalID is still 0, so table entry 0 is used to find the BACnet object, and
                // that object's externalID becomes 5.
                int mID = mExternal._enabledPRTObjects[i].externalID;
                if (mID != -1)
                {
                    // The PRT externalID is a _bacObjectIdTable index, resolved here to a BACnet
                    // objectID. Find and FindIndex assume objectIDs are unique among enabled
                    // objects; CheckObjects reports duplicates.
                    int bID = mInternal._bacObjectIdTable[mID].objectID;
                    BACNetSrvObject mObj = mInternal._enabledBacObjects.Find(x => x.objectID == bID);
                    // After this loop, each linked BACnet object's externalID is the final
                    // position of its partner in the sorted PRT list.
                    mObj.externalID = (short)i;
                    int mIdx = mInternal._enabledBacObjects.FindIndex(x => x.objectID == bID);
                    // BACNetSrvObject is written back by index because the change made to the
                    // local copy would not reach the list otherwise.
                    mInternal._enabledBacObjects[mIdx] = mObj;
                }
            }

            // The reset must come before CreateAlarmFaultTables, which is the step that uses this
            // generator.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();
            // Conversions are built after externalIDs are final and before the states table. It
            // fills activeConversions and each object's conversionID.
            CreateConversionsTable();
            mInternal.CreateStatesTable();
        }

        /// <summary>
        /// Each object gets two link entries. The externalID is then replaced with the index of its
        /// first entry, so this must run only after PreXBLActions has fixed the externalIDs.
        /// </summary>
        private void CreateLinkTables()
        {

            this.mLinkTable.ClearTable();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                BACNetSrvObject obj = mInternal._enabledBacObjects[i];
                obj.useLinkTables = true;
                int tableEntry = mLinkTable.CreateNewLinkItem(1, obj.externalID, obj.conversionID);
                // The second entry for BACnet objects always uses conversion 0xFF, whereas the PRT
                // side passes its own conversionID.
                mLinkTable.CreateNewLinkItem(2, obj.externalID, 0xFF, true);
                obj.externalID = tableEntry;
                mInternal._enabledBacObjects[i] = obj;
            }

            for (int i = 0; i < mExternal._enabledPRTObjects.Count; i++)
            {
                PRTObject obj = mExternal._enabledPRTObjects[i];
                obj.useLinkTables = true;
                int tableEntry = (short)mLinkTable.CreateNewLinkItem(0, obj.externalID, obj.conversionID);
                mLinkTable.CreateNewLinkItem(2, obj.externalID, obj.conversionID,  true);
                obj.externalID = (short)tableEntry;
                mExternal._enabledPRTObjects[i] = obj;
            }
        }

        /// <summary>
        /// 0xFF means "no conversion". BACnet input objects always keep 0xFF even when they carry
        /// filters or operations; PRT objects get a conversion whenever they have any.
        /// </summary>
        private void CreateConversionsTable()
        {
            // Both lists are replaced on each call, so conversion indexes count from 0 for every
            // export.
            this.activeConversions = new List<Conversion>();
            this.activeMappings = new List<RemapLUT>();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                int conversionIndex = 0xFF;

                // Input objects are skipped by this test, so their conversionID stays 0xFF even
                // when they have filters or operations.
                if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]))
                {
                    if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                    {
                        // The same activeConversions list is passed for both sides, so BACnet and
                        // PRT objects take their conversionID from one shared table.
                        conversionIndex = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs,
                                                                                 mInternal._enabledBacObjects[i].operationIDs,
                                                                                                        mFilters,
                                                                                                        mOperations,
                                                                                                        this.activeConversions);
                    }
                }

                BACNetSrvObject obj = mInternal._enabledBacObjects[i];
                // 0xFF is 255, which fits in a short, so the no-conversion marker survives the
                // cast unchanged.
                obj.conversionID = (short)conversionIndex;
                mInternal._enabledBacObjects[i] = obj;
            }

            for (int i = 0; i < mExternal._enabledPRTObjects.Count; i++)
            {
                int conversionIndex = 0xFF;

                // Here the test has no input check, so any PRT object with at least one filter or
                // operation gets a conversion.
                if (mExternal._enabledPRTObjects[i].filterIDs.Count > 0 || mExternal._enabledPRTObjects[i].operationIDs.Count > 0)
                {
                    
                    conversionIndex = JalvirixConversion.CreateConversionList(mExternal._enabledPRTObjects[i].filterIDs,
                                                                             mExternal._enabledPRTObjects[i].operationIDs,
                                                                                                    mFilters,
                                                                                                    mOperations,
                                                                                                    this.activeConversions);
                }

                PRTObject obj = mExternal._enabledPRTObjects[i];
                obj.conversionID = (short)conversionIndex;
                mExternal._enabledPRTObjects[i] = obj;
            }
        }

        /// <summary>
        /// Compacts multistate text tables to the ones used by enabled objects and renumbers
        /// lutIndex to match. For example, if only tables 2 and 5 are used, they become 0 and 1.
        /// </summary>
        private void CreateStatesTable()
        {
            List<int> activeObjectIndexes = new List<int>();
            mInternal._enabledmultiStateValues = new List<MultiStatesConfigObject>();
            for(int i = 0; i < mInternal._multiStateValues.Count; i++)
            {
                for (int j = 0; j < mInternal._enabledBacObjects.Count; j++)
                {
                    // Tables are added in ascending index order, so the IndexOf below gives each
                    // object its new position in _enabledmultiStateValues.
                    if (mInternal._enabledBacObjects[j].lutIndex == i)
                    {
                        activeObjectIndexes.Add(i);
                        break;
                    }
                }
            }

            foreach (int index in activeObjectIndexes)
            {
                mInternal._enabledmultiStateValues.Add(mInternal._multiStateValues[index]);
            }

            for(int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                if (activeObjectIndexes.Contains(mInternal._enabledBacObjects[i].lutIndex))
                {
                    BACNetSrvObject obj = mInternal._enabledBacObjects[i];
                    obj.lutIndex = activeObjectIndexes.IndexOf(mInternal._enabledBacObjects[i].lutIndex);
                    mInternal._enabledBacObjects[i] = obj;
                }   
            }
        }

        /// <summary>
        /// Undoes ordering changes made for export by putting _bacObjects back into row (configID)
        /// order.
        /// </summary>
        public override void PostXBLActions()
        {
            // OrderBy is stable, so objects that share a configID keep their current relative
            // order.
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The sender is replaced with an empty string, so subscribers do not receive the
            // internal side object.
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The internal side passes the changed cell description as the sender; a sender of any
            // other type makes this cast throw.
            CellModification info = (CellModification)sender;
            UpdateThisSignalGridView(info, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Same pattern as UpdateSignals: the side object is not passed on as the sender.
            UpdateNeedSave("", e);
        }

        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {

            // Column content decides the PRT data type and direction. Analog maps to FLOAT, binary
            // to BIT1 and multistate to UINT16. A BACnet input becomes a PRT output, and a BACnet
            // output becomes a PRT input.
            BACNetType type = (BACNetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[mInternal.COL_BACTYPE].Value.ToString());
            if (JalvirixBACnet.TypeIsAnalog(type))
            {
                // External cell indexes are shifted by mInternal.columnsCount, because the grid
                // row holds the BACnet columns first and the PRT columns after them.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].Value = JalvirixAB.ConvertDataTypeToString(ABDataType.ABP_FLOAT);
            }
            else if (JalvirixBACnet.TypeIsBinary(type))
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].Value = JalvirixAB.ConvertDataTypeToString(ABDataType.ABP_BIT1);
            }
            else if (JalvirixBACnet.TypeIsMultistate(type))
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].Value = JalvirixAB.ConvertDataTypeToString(ABDataType.ABP_UINT16);
            }

            // A type that is neither input nor output leaves the direction cell as it was; the
            // same holds for the type cell when no branch above matches.
            if (JalvirixBACnet.TypeIsInput(type))
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DIRECTION].Value = JalvirixPRT.ConvertDirectionToString(PRTDirection.OUTPUT);

            }
            else if (JalvirixBACnet.TypeIsOutput(type))
            {
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DIRECTION].Value = JalvirixPRT.ConvertDirectionToString(PRTDirection.INPUT);

            }

            // These PRT columns are derived from the BACnet side or computed by CalculateOffsets,
            // so the user cannot edit them.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DIRECTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_I_BYTEOFSSET].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_I_BITOFSSET].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_O_BYTEOFSSET].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_O_BITOFSSET].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_MIN].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_MAX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEFAULT].ReadOnly = true;

            return dataGridViewRow;
        }

        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            // The enabled flag on the PRT side mirrors the BACnet "active" flag and must be synced
            // before offsets are computed, because the offsets depend on which objects are
            // enabled.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Relies on _prtObjects being at least as long as _bacObjects; a shorter PRT list
                // throws here, outside the try block below.
                PRTObject prtObject = mExternal._prtObjects[i];
                prtObject.isEnabled = mInternal._bacObjects[i].active;
                mExternal._prtObjects[i] = prtObject;
            }

            // Offsets are computed over the whole PRT list with the current alignment mode, so one
            // row's enabled flag can move the offsets of the rows after it.
            JalvirixPRT.CalculateOffsets(mExternal._prtObjects, mExternal.alignmentMode);

            List<DataGridViewRow> inOutDataRow = new List<DataGridViewRow>();

            try
            {
                // The loop bound is objectsCount, not the list length, so the counters must match
                // the list sizes or rows are missed or an index fails.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow dataRow = new DataGridViewRow();

                    // Cell order in the row is BACnet columns, then PRT columns, then the
                    // conversions button. The column arithmetic elsewhere depends on this order.
                    mInternal.PopulateRow(ref dataRow, i, _externalType);

                    mExternal.PopulateRow(ref dataRow, i);

                    PopulateExtraParameters(ref dataRow, i);

                    // The active test is repeated for every cell, but it reads the same row cell
                    // each time, so a row is either fully white or left as styled.
                    foreach (DataGridViewCell dSquareCell in dataRow.Cells)
                    {
                        // Cells[1] holds the row's active flag. Only active rows have their
                        // background forced to white.
                        if (Convert.ToBoolean(dataRow.Cells[1].Value))
                        {
                            dSquareCell.Style.BackColor = Color.White;
                        }
                    }

                    inOutDataRow.Add(dataRow);
                }

            }
            catch (Exception err)
            {
                JalvirixLog.WriteLog(Properties.Resources.message_errorDataGrid + err.Message);
                // The first open form is used as the owner of the message box.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + err.Message,
                    "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // On any failure the grid gets no rows rather than a partial set.
                inOutDataRow.Clear();
            }
            return inOutDataRow;
        }

        /// <summary>
        /// Adds the conversions button cell. Its label is "Enabled" when either side has filters or
        /// operations, or when a MAP table is assigned.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            // Each call makes a new button cell whose click handler captures this project and the
            // row index argument.
            DataGridViewTextButtonCell buttonCell = new DataGridViewTextButtonCell();

            buttonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The sender is taken to be a control hosted two levels inside the grid; its
                    // grandparent is cast to DataGridView, and the first selected cell decides
                    // which row is edited.
                    DataGridViewCell selectedCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    // The row index captured at creation is stale after moves or sorting, so it is
                    // recomputed from the 1-based number in the selected row's first cell.
                    i = Convert.ToInt32((selectedCell.OwningRow.Cells[0].Value)) - 1;
                    // Both sides' current filters and operations are packed into conversion
                    // objects, so the dialog can show and edit them together.
                    ConversionObject internalConversion = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                    ConversionObject externalConversion = JalvirixConversion.GetConversionObject(mExternal._prtObjects[i]);

                    // The dialog receives the MAP tables and the object's current MAP index, so it
                    // can edit the BACnet side's map assignment as well.
                    using (frmSelectConversion myForm = new frmSelectConversion(mFilters, mOperations, internalConversion, externalConversion,
                                INTERNAL_PROTOCOLS.BACNET, EXTERNAL_PROTOCOLS.PROFINET, mInternal._MAPTables, mInternal._bacObjects[i].mapIndex))
                    {
                        myForm.ShowDialog();
                        // When saveResults is false, both objects and the button label stay as
                        // they were.
                        if (myForm.saveResults)
                        {
                            // Only the BACnet side takes the MAP index; the PRT side gets filters
                            // and operations only.
                            mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], myForm.InternalObject, myForm.MAPIndex);
                            mExternal._prtObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._prtObjects[i], myForm.ExternalObject);
                            if (myForm.InternalObject.filterIDs.Count != 0 || myForm.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (myForm.ExternalObject.filterIDs.Count != 0 || myForm.ExternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (myForm.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i]))
                            {
                                e.Text = "Enabled";
                            }
                            else
                            {
                                e.Text = "-";
                            }
                            // The cell event data is passed as the EventArgs, with an empty
                            // sender, in the same way as the other save notifications.
                            UpdateNeedSave("", e);
                        }
                    }
                    e.Handled = true;
                    return;
                }
            };


            // The initial label is chosen from the stored objects: filters or operations on either
            // side, then any assigned MAP index.
            if (mInternal._bacObjects[i].filterIDs.Count != 0 || mInternal._bacObjects[i].operationIDs.Count != 0)
            {
                buttonCell.Value = "Enabled";
            }
            else if (mExternal._prtObjects[i].filterIDs.Count != 0 || mExternal._prtObjects[i].operationIDs.Count != 0)
            {
                buttonCell.Value = "Enabled";
            }
            else if(mInternal._bacObjects[i].mapIndex != -1)
            {
                buttonCell.Value = "Enabled";
            }
            else
            {
                buttonCell.Value = "-";
            }
            row.Cells.Add(buttonCell);
        }

        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow internalRow = new DataGridViewRow();
            // Cells[0] holds a 1-based row number, hence the -1. Internal columns come first, then
            // external columns. Both halves are cloned into separate rows before saving.
            int objIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < columnsInternal; i++)
            {
                // A cell can belong to only one row, so clones are added; Value is set afterwards
                // because Clone copies the cell's settings but not its value.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(cell);
            }
            // The BACnet half is saved before the PRT half, both with the same object index.
            mInternal.SaveThisRow(internalRow, objIndex);

            DataGridViewRow externalRow = new DataGridViewRow();
            // Column indexes columnsInternal and up form the PRT half, so the external row starts
            // again at cell 0 for mExternal.
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                externalRow.Cells.Add(cell);
            }
            mExternal.SaveThisRow(externalRow, objIndex);
        }

        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();
            // Appends at the end when no insert position is given or the list is empty. Otherwise
            // the later configIDs are shifted up by one and the new object takes configID
            // indexRow+1.
            if (indexRow == -1 || mInternal._bacObjects.Count == 0)
            {
                // The new object gets the current list count as both trailing ids; for example, a
                // 3-row list gives 3 and 3, so the object sits at the end in row order.
                mInternal.CreateBacNetObject("", BACNetType.BI, false, -1, 0xFF, -1, "", mInternal._bacObjects.Count, mInternal._bacObjects.Count);
                mInternal.objectsCount++;
                // The default PRT object is BIT1 with OUTPUT direction, which is what
                // CheckThisRowSpecific derives for the default BI type, since binary maps to BIT1
                // and input maps to OUTPUT.
                mExternal.CreatePRTObject(mExternal._prtObjects.Count, mExternal._prtObjects.Count, ABDataType.ABP_BIT1, PRTDirection.OUTPUT, 0, 1, 0);
                mExternal.objectsCount++;
                row = new DataGridViewRow();
                // After the two increments above, both counts are equal, so either count minus one
                // is the new row's index.
                mInternal.PopulateRow(ref row, mExternal.objectsCount - 1, _externalType);
                mExternal.PopulateRow(ref row, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref row, mInternal.objectsCount - 1);

            }
            else
            {
                // Both sides shift by the same amount, so configIDs stay equal row for row.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // pId is one past the selected row's configID, so after re-sorting the new object
                // lands directly below the selected row.
                int pId = mInternal._bacObjects[indexRow].configID + 1;
                mInternal.CreateBacNetObject("", BACNetType.BI, false, -1, 0xFF, -1, "", pId, pId);
                mInternal.objectsCount++;
                mExternal.CreatePRTObject(pId, pId, ABDataType.ABP_BIT1, PRTDirection.OUTPUT, 0, 1, 0);
                mExternal.objectsCount++;

                // Both lists are re-sorted by configID so the object inserted at the end moves
                // into its slot and the two lists stay index-aligned.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._prtObjects = mExternal._prtObjects.OrderBy(o => o.configID).ToList();

                // When inserting, an empty row is returned. The caller is expected to repopulate
                // the grid.
                row = new DataGridViewRow();
            }
            return row;
        }

        public override void CreateRows(int count, int indexRow = -1)
        {
            // With indexRow -1 no rows are created.
            if (indexRow != -1)
            {
                // Shifts existing configIDs up by count, then fills the gap pId..pId+count-1 on
                // both sides with default BI / BIT1 output objects.
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);

                int pId = mInternal._bacObjects[indexRow].configID + 1;
                // Example: with pId 5 and count 3, objects with ids 5, 6 and 7 are created on both
                // sides.
                for (int i = pId; i < pId + count; i++)
                {
                    mInternal.CreateBacNetObject("", BACNetType.BI, false, -1, 0xFF, -1, "", i, i);
                    mInternal.objectsCount++;
                    mExternal.CreatePRTObject(i, i, ABDataType.ABP_BIT1, PRTDirection.OUTPUT, 0, 1, 0);
                    mExternal.objectsCount++;
                }

                // The re-sort moves the objects appended at the end into the gap opened by
                // IncrementIdxConfig.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
                mExternal._prtObjects = mExternal._prtObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the same index from both lists and then renumbers configID and externalID to
        /// 0..n-1 so they match the list positions again.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // An invalid index throws from RemoveAt, on the BACnet list first, so the PRT list is
            // left unchanged in that case.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._prtObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._prtObjects.Count;
            // Example: deleting row 1 from rows 0 to 3 leaves three objects, renumbered 0, 1 and 2
            // on both sides.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject bObj = mInternal._bacObjects[i];
                bObj.configID = (short)i;
                // Outside export, externalID is kept equal to configID; PreXBLActions replaces it
                // with export-specific links on its own enabled copies.
                bObj.externalID = (short)i;
                mInternal._bacObjects[i] = bObj;
            }
            for (int i = 0; i < mExternal._prtObjects.Count; i++)
            {
                PRTObject prtObj = mExternal._prtObjects[i];
                prtObj.configID = (short)i;
                prtObj.externalID = (short)i;
                mExternal._prtObjects[i] = prtObj;
            }
        }

        /// <summary>
        /// Swaps the row with its neighbour on both sides, exchanging configIDs and keeping
        /// externalID equal to configID. The caller must not move the first row up or the last row
        /// down.
        /// </summary>
        public override void MoveRow(int index, bool isDown)
        {
            // The objects are copied out, changed, and written back crossed over, because editing
            // a copy does not change the list entry.
            BACNetSrvObject thisBacRow = mInternal._bacObjects[index];
            PRTObject thisPrtRow = mExternal._prtObjects[index];
            BACNetSrvObject altBacRow;
            PRTObject altPrtRow;

            if (isDown)
            {
                // An index of the last row makes index + 1 out of range, which throws before any
                // list entry is changed.
                altBacRow = mInternal._bacObjects[index + 1];
                thisBacRow.configID = (short)(thisBacRow.configID + 1);
                thisBacRow.externalID = thisBacRow.configID;
                altBacRow.configID = (short)(altBacRow.configID - 1);
                altBacRow.externalID = altBacRow.configID;

                altPrtRow = mExternal._prtObjects[index + 1];
                thisPrtRow.configID = (short)(thisPrtRow.configID + 1);
                thisPrtRow.externalID = thisPrtRow.configID;
                altPrtRow.configID = (short)(altPrtRow.configID - 1);
                altPrtRow.externalID = altPrtRow.configID;

                // Example moving index 2 down: the object from slot 2 gets configID 3 and goes
                // into slot 3, and the neighbour gets configID 2 and goes into slot 2.
                mInternal._bacObjects[index] = altBacRow;
                mInternal._bacObjects[index + 1] = thisBacRow;
                mExternal._prtObjects[index] = altPrtRow;
                mExternal._prtObjects[index + 1] = thisPrtRow;
            }
            else
            {
                // An index of 0 makes index - 1 out of range, which throws before any list entry
                // is changed.
                altBacRow = mInternal._bacObjects[index - 1];
                thisBacRow.configID = (short)(thisBacRow.configID - 1);
                thisBacRow.externalID = thisBacRow.configID;
                altBacRow.configID = (short)(altBacRow.configID + 1);
                altBacRow.externalID = altBacRow.configID;

                altPrtRow = mExternal._prtObjects[index - 1];
                thisPrtRow.configID = (short)(thisPrtRow.configID - 1);
                thisPrtRow.externalID = thisPrtRow.configID;
                altPrtRow.configID = (short)(altPrtRow.configID + 1);
                altPrtRow.externalID = altPrtRow.configID;

                mInternal._bacObjects[index] = altBacRow;
                mInternal._bacObjects[index - 1] = thisBacRow;
                mExternal._prtObjects[index] = altPrtRow;
                mExternal._prtObjects[index - 1] = thisPrtRow;
            }
        }

        /// <summary>
        /// Returns "0" when no error was found (firstError stays -1). Only ERROR_MAXOBJECTS from
        /// CheckLicense is reported here; any other result lets the checks continue.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Checks run in a fixed order, and the first failure returns its message: BACnet
            // parameters, PRT parameters, licence and blob limits, then per-object checks.
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                return "Error checking BacNet parameters";
            }
            if (!CheckPRTParams())
            {
                return "Error checking PRT parameters";
            }
            string retLicense = CheckLicense();
            // The licence check also returns this code for PRT blob overflow, so an overflow shows
            // the same message, followed by mInternal.maxObjects.
            if (retLicense == ERROR_MAXOBJECTS)
            {
                return Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            // firstError is set by CheckObjects to the configID of the first offending object.
            string error = CheckObjects(ref firstError);
            return firstError == -1 ? "0" : error;
        }

        private string CheckLicense()
        {
            // The enabled lists are rebuilt here in the same way as in PreXBLActions, including
            // temporary externalIDs taken from the enabled position.
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledPRTObjects = new List<PRTObject>();
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if ((mInternal._bacObjects[i]).active)
                {
                    BACNetSrvObject mObj = mInternal._bacObjects[i];
                    mObj.externalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(mObj);
                    mExternal._enabledPRTObjects.Add(mExternal._prtObjects[i]);
                }
            }
            // A maxObjects of -1 means no object limit.
            if (mInternal.maxObjects != -1)
            {
                // The PRT count is compared with mExternal.maxObjects; the licence setters below
                // always give both sides the same limit.
                if (mInternal._enabledBacObjects.Count > mInternal.maxObjects || mExternal._enabledPRTObjects.Count > mExternal.maxObjects)
                {
                    return ERROR_MAXOBJECTS;
                }
            }

            // First() throws when no object is enabled.
            if (mExternal._enabledPRTObjects.OrderByDescending(x => x.inputByteOffset).First().inputByteOffset > mExternal.MAX_INPUT_BLOB_VALUE)
            {
                return ERROR_MAXOBJECTS;
            }
            if (mExternal._enabledPRTObjects.OrderByDescending(x => x.outputByteOffset).First().outputByteOffset > mExternal.MAX_OUTPUT_BLOB_VALUE)
            {
                return ERROR_MAXOBJECTS;
            }
            // Only the PRT enabled list is cleared here. _enabledBacObjects keeps the result of
            // this check.
            mExternal._enabledPRTObjects.Clear();
            return "OK";
        }

        /// <summary>
        /// Write permission is answered by the side that owns the column.
        /// </summary>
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
            // Each call subscribes the handlers again, so the same control should be passed once,
            // or the handlers run more than once per event.
            control.b_autoEnumBacInstance.Visible = true;
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.AutoEnumBacInstance += AutoEnumBacInstance;
            // The checkbox is set from the stored flag, so the project's naming mode shows when
            // the signals tab is set up.
            control.cb_autoBacName.Checked = mInternal.autoBacName;
            return control;
        }

        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            // The sender must be the auto-name checkbox; its Checked state is stored and then used
            // to rename objects.
            CheckBox cb = (CheckBox)sender;
            mInternal.autoBacName = cb.Checked;

            if (cb.Checked)
            {
                mInternal.UpdateBacName(true);
            }
            else
            {
                mInternal.UpdateBacName(false);
            }
            // The checkbox is passed on as the sender of the save notification.
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            // The sender carries the start index and step for renumbering; a sender of another
            // type makes this unboxing throw.
            AutoEnumStruct aeInfo = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(aeInfo.startIndex, aeInfo.increment);
            UpdateNeedSave(sender, e);
        }

        public override int GetActiveSignals()
        {
            // Counts active BACnet objects only; the PRT enabled flags are copied from these in
            // other methods.
            int retVal = 0;
            foreach (BACNetSrvObject obj in mInternal._bacObjects)
            {
                if (obj.active)
                {
                    retVal++;
                }
            }
            return retVal;
        }

        public override int GetMaxSignals()
        {
            // -1 here means no object limit, as set by the licence methods.
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Both branches do the same thing: they exchange the row numbers in column 0 and in the
        /// first external column (index columnsCount).
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            if (move_down)
            {
                // Example moving down from rows "3" and "4": thisRow shows 4 in column 0 and in
                // the first PRT column, and nextRow shows "3" in both.
                int originalIndex = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = originalIndex.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = originalIndex.ToString();
            }
            else
            {
                int originalIndex = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = originalIndex.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = originalIndex.ToString();
            }
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            // Any exception in the update is logged and turned into a false result.
            try
            {
                // XBLInfo[2] is expected to be the BACnet node of the XBL layout.
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            // The hidden button column uses a text box cell as its template.
            DataGridViewCell templateCell = new DataGridViewTextBoxCell();

            // Without conversions enabled no extra column is added, which shifts the column
            // arithmetic used in CreateUpdateValueLine and CreateAskValueLine.
            if (!ConversionsEnabled())
            {
                return columns;
            }

            DataGridViewTextButtonColumn btn = new DataGridViewTextButtonColumn();
            btn.Name = Properties.Resources.column_conversions;
            btn.ReadOnly = false;
            btn.Width = 80;
            btn.SortMode = DataGridViewColumnSortMode.Automatic;
            // The column is created hidden, but it still counts in
            // GetSpecificColumnHeaders().Count, which the signal-viewer methods use for column
            // arithmetic.
            btn.Visible = false;
            btn.CellTemplate = templateCell;
            btn.ToolTipText = Properties.Resources.column_conversionTooltip;
            columns.Add(btn);
            return columns;
        }

        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            // Example: with 10 BACnet columns, PRT visible column 2 is reported as grid column 12.
            int offset = 0;
            mInternal.GetVisibleColumns(visibleCols, offset);
            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, offset);
            return visibleCols;
        }

        /// <summary>
        /// After filters or operations are deleted, references to ids that are now out of range are
        /// dropped. The list is walked backwards so RemoveAt does not shift entries still to be
        /// visited.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i =0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject obj = mInternal._bacObjects[i];
                // Example: with 3 filters left, ids 0 to 2 are kept and an id of 3 or more is
                // removed; the remaining ids are not renumbered.
                for (int j = obj.filterIDs.Count; j > 0; j--)
                {
                    if (obj.filterIDs[j - 1].id > (mFilters.Count - 1))
                        obj.filterIDs.RemoveAt(j - 1);
                }
                for (int j = obj.operationIDs.Count; j > 0; j--)
                {
                    if (obj.operationIDs[j - 1].id > (mOperations.Count - 1))
                        obj.operationIDs.RemoveAt(j - 1);
                }

                // The object is written back so the change reaches the list, as with the other
                // object updates.
                mInternal._bacObjects[i] = obj;
            }

            // The PRT side gets the same pruning against the same shared filter and operation
            // lists.
            for (int i = 0; i < mExternal._prtObjects.Count; i++)
            {
                PRTObject obj = mExternal._prtObjects[i];
                for (int j = obj.filterIDs.Count; j > 0; j--)
                {
                    if (obj.filterIDs[j - 1].id > (mFilters.Count - 1))
                        obj.filterIDs.RemoveAt(j - 1);
                }
                for (int j = obj.operationIDs.Count; j > 0; j--)
                {
                    if (obj.operationIDs[j - 1].id > (mOperations.Count - 1))
                        obj.operationIDs.RemoveAt(j - 1);
                }

                mExternal._prtObjects[i] = obj;
            }
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            // The control must be the internal BACnet form, or the cast throws.
            frmInternalBacnet form = (frmInternalBacnet)_form;
            form.tb_deviceName.Text = mInternal.devName;
            form.tb_pwd.Text = mInternal.password;

            // Numbers are shown with the current culture's formatting, through ToString.
            form.tb_devInstance.Text = mInternal.devInstance.ToString();
            form.tb_udpPort.Text = mInternal.udpPort.ToString();

            // Network role combo: 0 = normal, 1 = foreign device, 2 = BBMD. Foreign device takes
            // precedence if both flags are set.
            if (mInternal.foreignDevice)
            {
                form.cb_networkRole.SelectedIndex = 1;
            }
            else if (mInternal.isBBMD)
            {
                form.cb_networkRole.SelectedIndex = 2;
            }
            else
            {
                form.cb_networkRole.SelectedIndex = 0;
            }

            form.tb_bbmdIP.Text = mInternal.bbmdIP;
            form.tb_registrationTTL.Text = mInternal.registrationTTL.ToString();

            List<DataGridViewRow> bdtRows = mInternal.CreateBDTRows();
            // The BDT grid is cleared first, so reopening the options does not duplicate rows.
            form.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in bdtRows)
            {
                form.dgv_bdt.Rows.Add(row);
            }

            form.tb_maxMasters.Text = mInternal.maxMasters.ToString();
            form.tb_maxInfoFrames.Text = mInternal.maxInfoFrames.ToString();
            form.tb_mac.Text = mInternal.macAddress.ToString();
            // The stored baud rate is the combo box index itself, not a rate value.
            form.cb_baudrate.SelectedIndex = mInternal.baudRate;

            // media true means BACnet/IP and false means MS/TP. On MS/TP the panel is moved into
            // the IP panel's place.
            if (mInternal.media)
            {
                form.rb_MSTP.Checked = false;
                form.rb_IP.Checked = true;
                form.p_IP.Visible = true;
                form.p_MSTP.Visible = false;
            }
            else
            {
                form.rb_MSTP.Checked = true;
                form.rb_IP.Checked = false;
                form.p_MSTP.Visible = true;
                form.p_IP.Visible = false;
                form.p_MSTP.Location = form.p_IP.Location;
            }
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalPRT form = (frmExternalPRT)_form;
            // The alignment enum value is used directly as the combo index, so the enum order must
            // match the list order.
            form.cb_alignment.SelectedIndex = (int)mExternal.alignmentMode;
        }

        public override Form LoadInternalForm()
        {
            // Each call subscribes the handlers again, so a form returned here should be set up
            // once.
            frmInternalBacnet form = (frmInternalBacnet)GetInternalForm();
            form.UpdateInfo += UpdateInfoInternal;
            form.ManageMultistateValues += ManageMultistateValues;
            form.ManageBinaryValues += ManageBinaryValues;
            form.ManageNotificationClass += ManageNotificationClass;
            form.ManageCalendars += ManageCalendars;
            form.ManageSchedulers += ManageSchedulers;
            form.ManageTrendLogs += ManageTrendLogs;
            form.ShowObjectsInfo += ShowObjectsInfo;
            // A Form must have TopLevel set to false before it can be placed inside another
            // control, which is how this form is embedded.
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        public override Form LoadExternalForm()
        {
            frmExternalPRT form = (frmExternalPRT)GetExternalForm();
            form.UpdateInfo += UpdateInfoExternal;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control textBox = (Control)sender;
            bool changes = false;

            // Controls are told apart by Name; names with no case here are ignored and do not flag
            // a save.
            switch (textBox.Name)
            {
                case "cb_alignment":
                    ComboBoxEx combo = (ComboBoxEx)textBox;
                    // The old value is compared before it is overwritten, so the save flag is
                    // raised only on a real change.
                    if (mExternal.alignmentMode != (PRTOffsetMode)combo.SelectedIndex)
                    {
                        changes = true;
                    }
                    mExternal.alignmentMode = (PRTOffsetMode)combo.SelectedIndex;
                    break;
                default:
                    break;
            }
            if (changes)
            {
                UpdateNeedSave(sender, e);
            }
        }

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control textBox = (Control)sender;
            bool changes = false;

            // Same pattern as UpdateInfoExternal: each case compares with the stored value, stores
            // the new one, and flags a save if they differ.
            switch (textBox.Name)
            {
                case "tb_udpPort":
                    // Convert.ToInt32 throws on non-numeric text. The casts to ushort and short
                    // truncate out-of-range values silently; for example, 70000 becomes 4464 as a
                    // ushort.
                    if (mInternal.udpPort != (ushort)Convert.ToInt32(textBox.Text))
                    {
                        changes = true;
                    }
                    mInternal.udpPort = (ushort)Convert.ToInt32(textBox.Text);
                    // The BBMD table port follows the device UDP port.
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;

                case "tb_bbmdIP":
                    // String fields are compared with ordinal equality, so a change in letter case
                    // alone counts as a change.
                    if (mInternal.bbmdIP != textBox.Text)
                    {
                        changes = true;
                    }
                    mInternal.bbmdIP = textBox.Text;
                    break;

                case "tb_registrationTTL":
                    if (mInternal.registrationTTL != (short)Convert.ToInt32(textBox.Text))
                    {
                        changes = true;
                    }
                    mInternal.registrationTTL = (short)Convert.ToInt32(textBox.Text);
                    break;

                case "tb_deviceName":
                    if (mInternal.devName != textBox.Text)
                    {
                        changes = true;
                    }
                    mInternal.devName = textBox.Text;
                    break;

                case "tb_maxMasters":
                    if (mInternal.maxMasters != (short)Convert.ToInt32(textBox.Text))
                    {
                        changes = true;
                    }
                    mInternal.maxMasters = (short)Convert.ToInt32(textBox.Text);
                    break;

                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (short)Convert.ToInt32(textBox.Text))
                    {
                        changes = true;
                    }
                    mInternal.maxInfoFrames = (short)Convert.ToInt32(textBox.Text);
                    break;

                case "tb_mac":
                    // The MAC address is stored as an int, so unlike the short fields it is not
                    // truncated here.
                    if (mInternal.macAddress != Convert.ToInt32(textBox.Text))
                    {
                        changes = true;
                    }
                    mInternal.macAddress = Convert.ToInt32(textBox.Text);
                    break;

                case "cb_baudrate":
                    ComboBox baudRateCB = (ComboBox)textBox;
                    // As in LoadInternalConfigOptions, the combo index is stored as the baud rate.
                    if (mInternal.baudRate != (short)baudRateCB.SelectedIndex)
                    {
                        changes = true;
                    }
                    mInternal.baudRate = (short)baudRateCB.SelectedIndex;
                    break;

                case "tb_pwd":
                    if (mInternal.password != textBox.Text)
                    {
                        changes = true;
                    }
                    mInternal.password = textBox.Text;
                    break;

                case "rb_IP":
                    RadioButton ipRB = (RadioButton)textBox;
                    if (mInternal.media != ipRB.Checked)
                    {
                        changes = true;
                    }
                    mInternal.media = ipRB.Checked;
                    break;

                // Both radio buttons report changes. Each one sets media, so the last event
                // received wins.
                case "rb_MSTP":
                    RadioButton mstpRB = (RadioButton)textBox;
                    if (mInternal.media != !mstpRB.Checked)
                    {
                        changes = true;
                    }
                    mInternal.media = !mstpRB.Checked;
                    break;

                case "tb_devInstance":
                    if (mInternal.devInstance != Convert.ToInt32(textBox.Text))
                    {
                        changes = true;
                    }
                    mInternal.devInstance = Convert.ToInt32(textBox.Text);
                    break;

                case "cb_networkRole":
                    ComboBox networkRoleCB = (ComboBox)textBox;

                    // Index 2 selects BBMD, index 1 foreign device, and index 0 neither; each
                    // branch clears the other flag, so both flags are never set by this handler.
                    if (networkRoleCB.SelectedIndex == 2)
                    {
                        if (!mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            changes = true;
                        }
                        mInternal.isBBMD = true;
                        mInternal.foreignDevice = false;
                    }
                    else if (networkRoleCB.SelectedIndex == 1)
                    {
                        // Example: switching from BBMD to foreign device flags a change, because
                        // isBBMD was true.
                        if (mInternal.isBBMD || !mInternal.foreignDevice)
                        {
                            changes = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = true;

                    }
                    else
                    {
                        if (mInternal.isBBMD || mInternal.foreignDevice)
                        {
                            changes = true;
                        }
                        mInternal.isBBMD = false;
                        mInternal.foreignDevice = false;
                    }
                    break;

                // BDT edits are stored but do not mark the project as needing a save here.
                case "dgv_bdt":
                    DataGridView dGrid = (DataGridView)textBox;
                    // The whole grid is passed on, so the BDT update reads all rows, not only the
                    // edited cell.
                    mInternal.UpdateBDTValues(dGrid);
                    break;
                default:
                    break;
            }

            if (changes)
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// The form edits copies of the lists. A null result means cancel and leaves the model
        /// untouched.
        /// </summary>
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // ToList makes a new list holding the same elements, so removing or reordering tables
            // in the form does not touch the stored lists until the results are assigned.
            List<MultiStatesConfigObject> multiStateValuesTemp = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> mapStateTemp = mInternal._MAPTables.ToList();

            //Scoped declaration
            using (frmMultiStateText myForm = new frmMultiStateText(multiStateValuesTemp, mapStateTemp))
            {
                // Taken before the dialog opens, so the object state before any state-table
                // deletion is kept.
                this.bacObjectsForRestore = mInternal._bacObjects.ToList();
                myForm.ShowDialog();
                // A null table list means the dialog was cancelled, and the stored multistate
                // tables stay as they were.
                if (myForm.multiStateTables != null)
                {
                    mInternal._multiStateValues = myForm.multiStateTables;
                    UpdateNeedSave(sender, e);

                    if(myForm.deletedRows.Count > 0)
                    {
                        // Deleted state tables must be removed from objects before
                        // UpdateNumOfStates recalculates the counts.
                        mInternal.DeleteStateIndex(myForm.deletedRows);
                    }

                    mInternal.UpdateNumOfStates();
                }

                // The MAP tables are checked separately from the state tables, so either result
                // can be saved by itself.
                if(myForm.mapStateTables != null)
                {
                    mInternal._MAPTables = myForm.mapStateTables;
                    UpdateNeedSave(sender, e);
                }
            }
            //End of:scoped declaration


            UpdateSignalsGridView("", e);
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {

            // As with multistate values, the form works on a new list, and the stored one is
            // replaced only when the result is not null.
            List<BinaryStatesConfigObject> binaryStateValuesTemp = mInternal._binaryStateValues.ToList();
            //Scoped declaration
            using (frmBinaryStateText myForm = new frmBinaryStateText(binaryStateValuesTemp))
            {
                this.bacObjectsForRestore = mInternal._bacObjects.ToList();
                myForm.ShowDialog();
                if (myForm.binaryStateTables != null)
                {
                    mInternal._binaryStateValues = myForm.binaryStateTables;
                    UpdateNeedSave(sender, e);

                    if (myForm.deletedRows.Count > 0)
                    {
                        // The extra true argument sets this call apart from the multistate one,
                        // which passes only the deleted rows.
                        mInternal.DeleteStateIndex(myForm.deletedRows, true);
                    }
                }
            }
            //End of:scoped declaration
            UpdateSignalsGridView("", e);
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            // Deep copy, including the destination lists, because frmNC receives the live _NCList
            // and may change it in place. On cancel the copy is put back.
            List<NotificationClassObject> ncTemp = new List<NotificationClassObject>(mInternal._NCList.ToList());
            for(int i = 0; i < ncTemp.Count; i++)
            {
                NotificationClassObject ncObj = ncTemp[i];
                // Each element's destination list is copied again, so changes made in place by the
                // form to destination lists do not reach the backup.
                ncObj.bacDestinationArray = new List<BACnetDestination>(mInternal._NCList[i].bacDestinationArray.ToList());
                ncTemp[i] = ncObj;
            }

            using (frmNC myForm = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                myForm.ShowDialog();
                if (myForm._ncList != null)
                {
                    mInternal._NCList = myForm._ncList;
                    // Indexes are renumbered before deletions are applied.
                    mInternal.UpdateAllNCIndexes();

                    if (myForm.deletedNC.Count > 0)
                    {
                        // Deleted notification classes are handed to the internal side after the
                        // remaining classes have been given their indexes.
                        mInternal.DeleteNCIdx(myForm.deletedNC);
                    }   

                    UpdateNeedSave(sender, e);
                }
                else
                {
                    // On cancel, the deep copy replaces whatever the form did to the live list.
                    mInternal._NCList = ncTemp;
                }
                UpdateSignalsGridView("", e);
            }
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            // Only the list is copied, not its elements, so the restore puts back the original set
            // and order of calendars.
            List<BACCalendar> bcTemp = new List<BACCalendar>(mInternal._calendars.ToList());
            // The form works on the live list, so on save nothing is reassigned; on cancel the
            // shallow copy is restored.
            using (frmCalendars myForm = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();
                if (myForm._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._calendars = bcTemp;
                }
            }
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            List<BACScheduler> scTemp = new List<BACScheduler>(mInternal._schedulers.ToList());
            // The form also receives the live object and calendar lists, which schedulers can
            // refer to; only the scheduler list has a backup.
            using (frmSchedulers myForm = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects, mInternal._calendars, mInternal.maxBacNameLength))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();
                if (myForm._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    // On cancel, the shallow copy taken before the dialog becomes the scheduler
                    // list again.
                    mInternal._schedulers = scTemp;
                }
            }
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            List<BACTrendLog> tlTemp = new List<BACTrendLog>(mInternal._trendLogs.ToList());
            using (frmTrendLogs myForm = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();
                if (myForm._trendLogsArray != null)
                {
                    // Unlike calendars and schedulers, the trend log result is assigned back from
                    // the form's own array.
                    mInternal._trendLogs = myForm._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._trendLogs = tlTemp;
                }
            }
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // The form gets the whole internal side, and nothing is read back from it afterwards.
            using (frmObjectsInfo myForm = new frmObjectsInfo(mInternal))
            {
                myForm.StartPosition = FormStartPosition.CenterParent;
                myForm.ShowDialog();
            }
        }

        /// <summary>
        /// Called with a deleted table index. Objects using it go to -1, and higher indexes shift
        /// down by one to close the gap.
        /// </summary>
        private void UpdateLUTIdx(object sender, EventArgs e)
        {
            int idx = Convert.ToInt32(sender.ToString());
            for(int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if(mInternal._bacObjects[i].lutIndex >= idx)
                {
                    BACNetSrvObject temp = mInternal._bacObjects[i];
                    if (temp.lutIndex == idx)
                    {
                        temp.lutIndex = -1;
                    }
                    else if(temp.lutIndex != -1)
                    {
                        temp.lutIndex -= 1;
                    }
                    mInternal._bacObjects[i] = temp;
                }
            }
        }
        /// <summary>
        /// Checks names, then objectIDs, then each object on both sides. It assumes enabled BACnet
        /// and PRT objects pair up by position; a mismatch throws and is reported as an ordering
        /// problem.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // The two enabled lists are built from separate flags; isEnabled is copied from active
            // in PopulateSignalsGridView and RowModificationPostActions, so position i in both
            // lists refers to the same row once those have run.
            List<BACNetSrvObject> enObjects = mInternal._bacObjects.Where(x => x.active).ToList();
            List<PRTObject> pObjs = mExternal._prtObjects.Where(x => x.isEnabled).ToList();

            // Skip(1) keeps every entry after the first in each name group; for example, names A,
            // A, B give one extra A.
            IEnumerable<BACNetSrvObject> duplicateName = enObjects.GroupBy(s => s.name).SelectMany(grp => grp.Skip(1));

            if (duplicateName.Count() > 0)
            {
                // With automatic naming, a duplicate name is only an error when the duplicates
                // also share a prefix.
                if (mInternal.autoBacName)
                {
                    // The anonymous type compares name and prefix together, so two objects named A
                    // are accepted when their prefixes differ.
                    IEnumerable<BACNetSrvObject> duplicateNamePrefix = enObjects.GroupBy(s => new { s.name, s.prefix }).SelectMany(grp => grp.Skip(1));

                    if (duplicateNamePrefix.Count() > 0)
                    {
                        firstError = duplicateNamePrefix.ElementAt(0).configID;
                        return ("Duplicated BAC name");
                    }
                }
                else
                {
                    firstError = duplicateName.ElementAt(0).configID;
                    return ("Duplicated BAC name");
                }
            }

            // Take(1) reports one extra per duplicated objectID. The first offender's configID is
            // given back as firstError.
            duplicateName = enObjects.GroupBy(s => s.objectID).SelectMany(grp => grp.Skip(1).Take(1));
            if (duplicateName.Count() > 0)
            {
                firstError = duplicateName.ElementAt(0).configID;
                return ("Duplicated ObjectId");
            }

            try
            {
                for (int i = 0; i < enObjects.Count; i++)
                {
                    // "0" is the success value from both side checks; the first other string stops
                    // the loop and is returned.
                    string mError = mInternal.CheckProjectObjects(enObjects[i], ref firstError);
                    if (mError != "0") { return mError; }

                    // A PRT enabled list shorter than the BACnet one makes pObjs[i] throw, which
                    // lands in the catch below.
                    mError = mExternal.CheckProjectObjects(pObjs[i], ref firstError);
                    if (mError != "0") { return mError; }
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }

            return "0";
        }

        private bool CheckPRTParams()
        {
            return true;
        }

        #endregion

        #region Main

        /// <summary>
        /// Line format is "&lt;side&gt;...:&lt;hex id&gt;=&lt;value&gt;[;...;&lt;param&gt;]". "0"
        /// is the BACnet side, where the id is an objectID; otherwise the id is an index into the
        /// enabled PRT list.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // The first character selects the side: "0" lines come from the BACnet side and any
            // other leading character is treated as a PRT line.
            if (line.StartsWith("0"))
            {
                // Strips one trailing newline character, then one more, so a "\r\n" ending is
                // fully removed.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - (1));
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - (1));
                }
                string[] pars = line.Split('=');
                // The text after ':' and before '=' is read as hexadecimal; for example, "1A"
                // gives objectID 26.
                int objectID = int.Parse(pars[0].Split(':')[1], NumberStyles.HexNumber);
                // Find returns a default struct when no objectID matches, so id becomes that
                // default's configID.
                BACNetSrvObject bObj = mInternal._bacObjects.Find(x => x.objectID == objectID);
                id = bObj.configID;

                // "f" is reported as 255.
                if (pars[1] == "f")
                {
                    value = 255;
                }
                else
                {
                    // The invariant culture makes '.' the decimal separator whatever the PC's
                    // locale, so "21.5" reads as 21.5.
                    value = float.Parse(pars[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
                }

                // A third ';' field, when present, is returned as optParam1.
                if (pars[1].Split(';').Length == 3)
                {
                    // Example: a value part of "21.5;x;3" sets value to 21.5 and optParam1 to 3;
                    // with only two fields optParam1 keeps its incoming value.
                    optParam1 = Convert.ToInt32(pars[1].Split(';')[2]);
                }
            }
            else
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - (1));
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - (1));
                }
                
                string[] pars = line.Split('=');
                int objectID = int.Parse(pars[0].Split(':')[1], NumberStyles.HexNumber);
                // The hex number indexes the enabled PRT list built by the last export or licence
                // check; a number out of range throws from this method.
                id = mExternal._enabledPRTObjects[objectID].configID;

                // An empty value is treated like "f" and reported as 255.
                if (pars[1] == "f" || pars[1] == "")
                {
                    value = 255;
                }
                else if (pars[1].Split(';')[0] == "inf")
                {

                }
                else
                {
                    // PRT values use the same invariant parsing as the BACnet branch, and any
                    // extra ';' fields are not read.
                    value = (float.Parse(pars[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat));
                }
            }
        }

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                // The column just after the internal, external and specific columns is taken as
                // the BACnet value column; any other column writes to the PRT side.
                if (columnIndex == mInternal.columnsCount + mExternal.columnsCount + GetSpecificColumnHeaders().Count + 1)
                {
                    // id is used as a position in _bacObjects, which matches configID while rows
                    // stay numbered 0 to n-1.
                    line = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                    if (line == "") { return ""; }
                    // The line is "0", the BACnet prefix, ':' and the body; an empty body is
                    // returned as "" without a prefix.
                    line = "0" + mInternal.GetPrefix() + ":" + line;

                }
                else
                {
                    // PRT lines use the position in the enabled PRT list, not configID. That is -1
                    // if the object is not enabled.
                    line = JalvirixPRT.CreateSignalViewerLineNoPrefix(mExternal._prtObjects[id], mExternal._enabledPRTObjects.FindIndex(x => x.configID == mExternal._prtObjects[id].configID), value);
                    if (line == "") { return ""; }
                    // PRT lines start with "1", which is the side ParseChangeOfValue does not
                    // treat as BACnet.
                    line = "1" + mExternal.GetPrefix() + ":" + line;
                }
                return line;
            }
            catch (Exception e)
            {
                // Failures, such as an index out of range, are logged and give an empty line
                // rather than an exception.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string line;
                // The same column test as CreateUpdateValueLine decides which side is asked.
                if (columnIndex == mInternal.columnsCount + mExternal.columnsCount + GetSpecificColumnHeaders().Count + 1)
                {
                    // objectIndex is a position in _bacObjects here, while the PRT branch compares
                    // it with configID; both match while configIDs equal list positions.
                    BACNetSrvObject bObj = mInternal._bacObjects[objectIndex];
                    // The id is sent as 8 uppercase hex digits; for example, objectID 255 becomes
                    // "000000FF".
                    string asHex = bObj.objectID.ToString("X");
                    asHex = asHex.PadLeft(8, '0');
                    line = "0" + mInternal.GetPrefix() + ":" + asHex + "?";
                }
                else
                {
                    // When the object is not enabled, FindIndex gives -1, whose hex form is
                    // "FFFFFFFF".
                    string asHex = mExternal._enabledPRTObjects.FindIndex(x => x.configID == objectIndex).ToString("X");
                    asHex = asHex.PadLeft(8, '0');
                    line = "1" + mExternal.GetPrefix() + ":" + asHex + "?";
                }
                return line;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                // Both sides are asked at once: element 0 holds the BACnet request and element 1
                // the PRT request.
                string[] lines = new string[2];
                string asHex;
                BACNetSrvObject bObj = mInternal._bacObjects[id];
                asHex = bObj.objectID.ToString("X");
                asHex = asHex.PadLeft(8, '0');
                lines[0] = "0" + mInternal.GetPrefix() + ":" + asHex + "?";

                // id is matched against configID in the enabled PRT list, so an object that is not
                // enabled produces "FFFFFFFF".
                asHex = mExternal._enabledPRTObjects.FindIndex(x => x.configID == id).ToString("X");
                asHex = asHex.PadLeft(8, '0');
                lines[1] = "1" + mExternal.GetPrefix() + ":" + asHex + "?";

                return lines;
            }
            catch (Exception e)
            {
                // On failure, both lines are empty, so callers can index both elements without a
                // length check.
                string[] lines = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return lines;
            }
        }

        #endregion

        #region Project

        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshot of both lists so a failed import can be rolled back fully.
            this.mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            this.mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();

            this.mExternal._prtObjectsForRestore = new List<PRTObject>();
            this.mExternal._prtObjectsForRestore = mExternal._prtObjects.ToList();

            int errorIndex = -1;

            try
            {
                if (addSignals)
                {
                    // Add mode appends the imported rows after the existing objects, with ids
                    // continuing from the current counts.
                    for (int row = 0; row < dgv_excel.Rows.Count; row++)
                    {
                        errorIndex = row;
                        // The BACnet half is read from column 0 and the PRT half from column
                        // mInternal.columnsCount of the same sheet row.
                        BACNetSrvObject bObj = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], 0, mInternal.objectsCount);
                        mInternal._bacObjects.Add(bObj);
                        mInternal.objectsCount++;

                        PRTObject pObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._prtObjects.Add(pObj);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    // Replace mode empties both lists and resets both counts before importing, so
                    // imported objects are numbered from 0.
                    mInternal._bacObjects.Clear();
                    mExternal._prtObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int row = 0; row < dgv_excel.Rows.Count; row++)
                    {
                        // Error rows are reported 1-based in replace mode and 0-based in add mode.
                        errorIndex = row + 1;
                        BACNetSrvObject bObj = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], 0, mInternal.objectsCount);
                        mInternal._bacObjects.Add(bObj);
                        mInternal.objectsCount++;

                        PRTObject pObj = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[row], mInternal.columnsCount, mExternal.objectsCount);
                        mExternal._prtObjects.Add(pObj);
                        mExternal.objectsCount++;
                    }

                }
                // The counts are resynced from the actual list sizes.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._prtObjects.Count;

                // The grid is refreshed only on success; the restore lists are cleared afterwards
                // so they do not hold on to the old objects.
                UpdateSignalsGridView("", new EventArgs());
                this.mInternal._bacObjectsForRestore.Clear();
                this.mExternal._prtObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                if (errorIndex == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate,
                        "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + errorIndex.ToString(),
                                        "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                
                // Both lists and both counts go back to the snapshot, so a partly imported sheet
                // leaves no rows behind.
                mInternal._bacObjects = this.mInternal._bacObjectsForRestore.ToList();
                mExternal._prtObjects = this.mExternal._prtObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._prtObjects.Count;

                this.mInternal._bacObjectsForRestore.Clear();
                this.mExternal._prtObjectsForRestore.Clear();
            }
        }

        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retVal = RowValidation.OK;
            DataGridViewRow newRow = new DataGridViewRow();
            // The sheet row is split the same way as in UpdateObjectsFromRowInfo: clones with
            // copied values, BACnet half first.
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                newRow.Cells.Add(cell);
                // The cloned cells are made editable, whatever their source cells were set to.
                cell.ReadOnly = false;
            }
            // The internal message is kept unless the external check returns a more severe result.
            retVal = mInternal.CheckThisExcelRow(newRow, out errorMessage);
            if (retVal != RowValidation.ERROR)
            {
                newRow = new DataGridViewRow();
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    newRow.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                string externalErrorMessage;
                RowValidation retExternalError = mExternal.CheckThisExcelRow(newRow, out externalErrorMessage);

                // RowValidation values are compared by order, so the more severe external result
                // replaces the internal one. External checks run only when the internal row is not
                // ERROR.
                if (retExternalError > retVal)
                {
                    errorMessage = externalErrorMessage;
                    return retExternalError;
                }
            }
            
            return retVal;
        }

        public override bool UploadXMLValuesFromXBL(XmlDocument projectFile, List<XBLElement> XBLInfo, XmlDocument xDoc)
        {
            try
            {
                // Fixed node path: second document child, fourth child under it.
                mInternal.UpdateXMLNodeFromXBL(projectFile.ChildNodes[1].ChildNodes[3], (XBLNode)XBLInfo[2], xDoc);
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        public override void UpdateProjectLicense(string appLicense)
        {
            // A non-numeric licence throws here, before licenseType is looked at.
            int licenseId = Convert.ToInt32(appLicense);
            // The automatic licence only applies when licenseType is 0. Codes not listed here mean
            // no limit (-1).
            if (this.licenseType == 0)
            {
                // Example: "600" sets both sides to 600 objects, while "601" removes the limit.
                switch (licenseId)
                {
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 100;
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Index 0, like any index other than 1 to 3, falls to the default branch.
            switch (selectedIndex)
            {
                case 1: // 100 points
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                // These manual limits (100/500/3000) differ from the automatic licence codes.
                case 2: // 500 points
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3: // 3000 points
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    // For a selection other than 1–3, the device licence is applied if one is
                    // given; otherwise there is no limit.
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Known licence codes give an empty comment and any other code gives "-". Non-numeric
        /// input throws.
        /// </summary>
        internal static string GetLicenseComment(string license)
        {
            // A non-numeric licence string throws from Convert.ToInt32.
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
        #endregion

        #region USER
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            // Columns past both sides, such as the conversions column, allow multi-change by
            // default.
            bool allowMultiChange = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowMultiChange = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // The absolute column index is passed to the external side, unlike ValidateCell,
                // which subtracts columnsCount.
                allowMultiChange = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return allowMultiChange;
        }

        public override bool CheckThisValue(Int32 firstRowIndex, Int32 rowIndex, Int32 columnIndex)
        {
            // Only the BACnet side is asked; the result is returned unchanged.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // The new address is passed to the BBMD settings, and the method reports true whatever
            // the update does.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";

            // Example: with 10 BACnet columns, grid column 13 is checked as PRT column 3.
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            // Columns past both sides, such as the conversions column, are accepted without a
            // check.
            return true;
        }
        /// <summary>
        /// After any row edit, the enabled flags are resynced, offsets recomputed, and the four
        /// offset cells of every row pushed to the grid as read-only.
        /// </summary>
        public override void RowModificationPostActions()
        {
            // Same enabled-flag sync as in PopulateSignalsGridView, so the offsets below reflect
            // the latest active flags.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                PRTObject prtObject = mExternal._prtObjects[i];
                prtObject.isEnabled = mInternal._bacObjects[i].active;
                mExternal._prtObjects[i] = prtObject;
            }
            JalvirixPRT.CalculateOffsets(mExternal._prtObjects, mExternal.alignmentMode);

            // Four cell updates are sent per PRT object; for example, 50 rows give 200 updates,
            // even for rows whose offsets did not change.
            for (int i = 0; i < mExternal._prtObjects.Count; i++)
            {
                CellModification cModif;
                cModif = new CellModification();
                cModif.colIndex = mInternal.columnsCount + mExternal.COL_I_BYTEOFSSET;
                // The grid row is addressed by configID, not by list position.
                cModif.objIndex = mExternal._prtObjects[i].configID;
                cModif.newValue = JalvirixPRT.GetStringFromValue(mExternal._prtObjects[i].inputByteOffset);
                cModif.readOnnly = true;
                // Each update goes through UpdateThisSignal, so subscribers of
                // UpdateThisSignalGridView receive it in the same way as changes coming from the
                // internal side.
                UpdateThisSignal(cModif, new EventArgs());

                cModif = new CellModification();
                cModif.colIndex = mInternal.columnsCount + mExternal.COL_I_BITOFSSET;
                cModif.objIndex = mExternal._prtObjects[i].configID;
                cModif.newValue = JalvirixPRT.GetStringFromValue(mExternal._prtObjects[i].inputBitOffset);
                cModif.readOnnly = true;
                UpdateThisSignal(cModif, new EventArgs());

                cModif = new CellModification();
                cModif.colIndex = mInternal.columnsCount + mExternal.COL_O_BYTEOFSSET;
                cModif.objIndex = mExternal._prtObjects[i].configID;
                cModif.newValue = JalvirixPRT.GetStringFromValue(mExternal._prtObjects[i].outputByteOffset);
                cModif.readOnnly = true;
                UpdateThisSignal(cModif, new EventArgs());

                cModif = new CellModification();
                cModif.colIndex = mInternal.columnsCount + mExternal.COL_O_BITOFSSET;
                cModif.objIndex = mExternal._prtObjects[i].configID;
                cModif.newValue = JalvirixPRT.GetStringFromValue(mExternal._prtObjects[i].outputBitOffset);
                cModif.readOnnly = true;
                UpdateThisSignal(cModif, new EventArgs());
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // Row checks go straight to the side that owns the half-row; enabledRow is passed only
            // to the PRT side.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }
    }
}
