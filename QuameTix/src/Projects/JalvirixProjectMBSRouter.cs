/*
 * Sets up a gateway project that pairs a Modbus server side (mInternal) with a Modbus router side
 * (mExternal), and hands grid, XML, XBL and gateway-console work to one side or the other. The two
 * sides keep parallel object lists in which position i on each side is the same signal, and the
 * delete and rebuild methods change both lists together. Form controls raise UpdateInfo; the
 * matching setting is stored, and UpdateNeedSave fires only when the value changed. Before XBL
 * nodes are built, PreXBLActions makes sorted copies of the enabled objects, links each internal
 * copy to its router partner through externalID, and then builds the conversion table from those
 * links. The signal set is fixed at eight counters per side; InitializeSignals creates them and
 * RecreateSignals rebuilds them, keeping only each signal's enabled flag.
 */
using System;
using QuameTix.Protocols;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Router;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using static QuameTix.JalvirixConversion;
using QuameTix.Protocols.MB.Internal;
using System.Xml;
using QuameTix.Properties;

namespace QuameTix.Projects
{
    /// <summary>
    /// Rows are fixed and most definition columns are locked, so users mainly toggle signals and
    /// set protocol parameters; each grid row holds the internal columns first, then the router
    /// columns.
    /// </summary>
    public class JalvirixProjectMBSRouter : JalvirixProject
    {
        /// <summary>
        /// Server-side model: owns MbsObjects, the enabled copies, the TCP port and serial
        /// settings, and defines the first columnsCount cells of every grid row.
        /// </summary>
        private InternalMbs mInternal;
        /// <summary>
        /// Router-side model: owns _mbsObjects and their enabled copies; its grid columns start at
        /// index mInternal.columnsCount.
        /// </summary>
        private ExternalMBSRouter mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        /// <summary>
        /// Passed as the length argument of every internal counter that InitializeSignals creates.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// These events are raised with Invoke directly, so the host must attach handlers before
        /// any model or form change reaches the forwarding methods below.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override CompId CompatibilityID { get { return CompId.IBOX_MBS_ROUTER; } }

        /// <summary>
        /// The base gets the protocol pair; both models are then built with the same initializeForm
        /// flag so their forms are created, or left out, consistently.
        /// </summary>
        public JalvirixProjectMBSRouter(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalMbs(false, initializeForm);
            // Internal grid refreshes, single-cell updates and register auto-enumeration are
            // forwarded to the project's own events; the router model forwards only single-cell
            // updates.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            mExternal = new ExternalMBSRouter(initializeForm);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;

            // Registers the standard OEM code in the base OemCodes list.
            OemCodes.Add((int)OEMcodesMBS.JALVIRIX_STANDARD);
        }

        #region Parse/Get XML protocol
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// The ref node is passed on by value and is never reassigned here; the caller uses the
        /// returned element.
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

        #region Create XBL node
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }
        #endregion

        #region Actions XBL
        /// <summary>
        /// Must run before XBL generation: it rebuilds both enabled lists from the full lists,
        /// sorts the internal copies, cross-links them, and then fills the conversion table, which
        /// relies on those links.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                //generate list of enabled objects
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                // The router list is filled in the same loop so that, before sorting, position k
                // in both enabled lists refers to the same signal.
                mExternal._enabledMbsObjects = new List<MbsRouterObject>();
                for (int i = 0; i < mInternal.MbsObjects.Count; i++)
                {
                    if (mInternal.MbsObjects[i].isEnabled)
                    {
                        // A copy is stored so MbsObjects keeps its own externalID; here externalID
                        // is the position of the partner in the router's enabled list. Example: if
                        // objects 0, 2 and 3 are enabled, the copies get externalID 0, 1, 2 and
                        // the router list holds objects 0, 2, 3.
                        MbsObject aux1 = new MbsObject(mInternal.MbsObjects[i])
                        {
                            externalID = (short)mInternal.EnabledMbsObjects.Count
                        };
                        mInternal.EnabledMbsObjects.Add(aux1);
                        mExternal._enabledMbsObjects.Add(mExternal._mbsObjects[i]);
                    }
                }

                // LINQ OrderBy is a stable sort, so sorting by bit and then by address yields
                // address order, with bit order inside one address. Example: (5,1), (3,0), (5,0)
                // as (address, bit) becomes (3,0), (5,0), (5,1).
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();

                // After sorting, i is each internal copy's final position; it is written into the
                // router partner as that partner's externalID, so each side points at the other.
                // Example: if the copy with externalID 2 lands at position 0, router entry 2 gets
                // externalID 0.
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    int auxEx = mInternal.EnabledMbsObjects[i].externalID;
                    if (auxEx != -1)
                    {
                        // Router entries are replaced by copies rather than changed in place,
                        // which leaves the object in _mbsObjects untouched.
                        MbsRouterObject aux1 = new MbsRouterObject(mExternal._enabledMbsObjects[auxEx])
                        {
                            externalID = (short)i
                        };
                        mExternal._enabledMbsObjects[auxEx] = aux1;
                    }
                }

                // Needs the externalID links made above, because the router pass looks up its
                // internal partner through them.
                CreateConversionsTable();
            }
            catch (Exception err)
            {
                JalvirixLog.WriteError(err);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the base activeConversions and activeMappings lists from empty, then gives
        /// every enabled object on both sides a conversionID; mappings are not added here, so
        /// activeMappings stays empty.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
            {
                // 255 is the conversionID kept when the object has no filter and no operation.
                int opConversion = 255;
                if (mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                {
                    int exID = mInternal.EnabledMbsObjects[i].externalID;
                    // CreateConversionList appends the entries for this object to
                    // activeConversions and returns the identifier that is stored as conversionID.
                    opConversion = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[i].filterIDs,
                                                                            mInternal.EnabledMbsObjects[i].operationIDs,
                                                                            mFilters, mOperations, activeConversions);
                }

                // The object is replaced by a copy that carries the new conversionID.
                MbsObject auxIn = new MbsObject(mInternal.EnabledMbsObjects[i]);
                auxIn.conversionID = (short)opConversion;
                mInternal.EnabledMbsObjects[i] = auxIn;
            }

            for (int i = 0; i < mExternal._enabledMbsObjects.Count; i++)
            {
                int opConversion = 255;
                // externalID on a router copy is its internal partner's position in the sorted
                // internal list, as set in PreXBLActions.
                int indexInt = mExternal._enabledMbsObjects[i].externalID;
                // A router object also gets a conversion entry when only its internal partner has
                // filters; that entry is built from the router object's own, possibly empty,
                // filter and operation lists.
                if (mExternal._enabledMbsObjects[i].filterIDs.Count > 0 ||
                    mExternal._enabledMbsObjects[i].operationIDs.Count > 0 ||
                    mInternal.EnabledMbsObjects[indexInt].filterIDs.Count > 0)
                {
                    opConversion = JalvirixConversion.CreateConversionList(mExternal._enabledMbsObjects[i].filterIDs,
                                                                            mExternal._enabledMbsObjects[i].operationIDs,
                                                                            mFilters, mOperations, activeConversions);
                }

                MbsRouterObject aux = new MbsRouterObject(mExternal._enabledMbsObjects[i]);
                aux.conversionID = (short)opConversion;
                mExternal._enabledMbsObjects[i] = aux;
            }
        }

        /// <summary>
        /// No work is done after XBL generation.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }
        #endregion

        #region Toolbar actions
        /// <summary>
        /// Licensing is not handled for this project type; both license methods leave the project
        /// unchanged.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
        }

        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
        }
        #endregion

        #region Others
        /// <summary>
        /// Counts over the full MbsObjects list, so the result does not depend on PreXBLActions
        /// having run.
        /// </summary>
        public override int GetActiveSignals()
        {
            int active = 0;

            foreach (MbsObject obj in mInternal.MbsObjects)
            {
                if (obj.isEnabled) { active++; }
            }

            return active;
        }

        /// <summary>
        /// The signal limit comes from the internal model.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }

        /// <summary>
        /// Updates Signals gridview using indexes
        /// </summary>
        /// <param name="sender">From frm_main</param>
        /// <param name="e"></param>
        private void UpdateSignals(object sender, EventArgs e)
        {
            // Relays an internal grid refresh to the host with an empty string as sender.
            UpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Updates an object in the signals datagridview. The change generator is the Project form.
        /// </summary>
        /// <param name="sender">From project </param>
        /// <param name="e"></param>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // Both models raise this event with a CellModificationModel as sender; any other
            // sender type makes the cast throw.
            CellModificationModel eventCell = (CellModificationModel)sender;
            UpdateThisSignalGridView.Invoke(eventCell, e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Locks the seven internal definition columns on every row it is given; all other cells
        /// keep their current ReadOnly state.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Fills the datagridview with all the signals information.
        /// </summary>
        /// <returns>Returns all the rows fields to fill the datagridview rows.</returns>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<string[]> signalsList = new List<string[]>();
            List<DataGridViewRow> rowSignals = new List<DataGridViewRow>();
            string[] objParameters = new string[mInternal.columnsCount];

            try
            {
                // One row per internal object, up to ObjectsCount; PopulateRow fills both protocol
                // parts of the row.
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    DataGridViewRow newDataRow = new DataGridViewRow();
                    mInternal.PopulateRow(ref newDataRow, i);

                    // Columns are locked before styling so that each row added to the list is
                    // already restricted.
                    CheckThisRowSpecific(newDataRow, -1);

                    //cells conditional background colors
                    foreach (DataGridViewCell c in newDataRow.Cells)
                    {
                        // Virtual objects get the virtual background; otherwise cell 1 is read as
                        // a boolean and, when true, the cell is painted white; in any other case
                        // the default color stays.
                        if (mInternal.MbsObjects[i].isVirtual)
                        {
                            c.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(newDataRow.Cells[1].Value))
                        {
                            c.Style.BackColor = System.Drawing.Color.White;
                        }
                    }
                    rowSignals.Add(newDataRow);
                    // The base visualization is applied after the row is added to the list; the
                    // list holds a reference, so later style changes still show.
                    ApplyRowVisualization(newDataRow, i);
                }
            }
            catch (Exception e)
            {
                // On any failure no partial list is returned: rows is null and the message carries
                // the exception text.
                errorMessage = Properties.Resources.message_errorDataGrid + e.Message;
                rows = null;
                return false;
            }
            rows = rowSignals;
            errorMessage = "";
            return true;

        }

        /// <summary>
        /// Builds the conversions cell for row i; it shows "Enabled" when either side has a filter
        /// or an operation, and "-" otherwise.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell conversions_cell = new DataGridViewTextButtonCell();

            // The click handler does not rely on the i passed in. It reads the row's 1-based ID
            // from cell 0 and takes 1 from it, so the right objects are found even after rows are
            // moved. Example: cell 0 holds "3", so index 2 is used.
            conversions_cell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (o, e) =>
                {
                    // On main button click handler
                    DataGridViewCell c = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                    i = Convert.ToInt32(c.OwningRow.Cells[0].Value) - 1;

                    ConversionObject inObj = GetConversionObject(mInternal.MbsObjects[i]);
                    ConversionObject outObj = GetConversionObject(mExternal._mbsObjects[i]);

                    // The dialog gets both sides' conversion objects; the results are written back
                    // only when the dialog reports saveResults.
                    using (frmSelectConversion frm = new frmSelectConversion(mFilters, mOperations, inObj, outObj, Internal_Protocol.MBS, External_Protocol.MBSROUTER))
                    {
                        frm.ShowDialog();
                        if (frm.saveResults)
                        {
                            // ReplaceConversions returns updated objects, which replace the
                            // entries at index i in both lists.
                            mInternal.MbsObjects[i] = ReplaceConversions(mInternal.MbsObjects[i], frm.InternalObject);
                            mExternal._mbsObjects[i] = ReplaceConversions(mExternal._mbsObjects[i], frm.ExternalObject);

                            // The label follows the same rule as the initial value: "Enabled" if
                            // either side now has a filter or an operation.
                            if (frm.InternalObject.filterIDs.Count != 0 || frm.InternalObject.operationIDs.Count != 0)
                            {
                                e.Text = "Enabled";
                            }
                            else if (frm.ExternalObject.filterIDs.Count != 0 || frm.ExternalObject.operationIDs.Count != 0)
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

                    // Marks the click as handled so the grid does not process it further.
                    e.Handled = true;
                    return;
                }
            };


            if (mInternal.MbsObjects[i].filterIDs.Count != 0 || mInternal.MbsObjects[i].operationIDs.Count != 0)
            {
                conversions_cell.Value = "Enabled";
            }
            else if (mExternal._mbsObjects[i].filterIDs.Count != 0 || mExternal._mbsObjects[i].operationIDs.Count != 0)
            {
                conversions_cell.Value = "Enabled";
            }
            else
            {
                conversions_cell.Value = "-";
            }

            row.Cells.Add(conversions_cell);

            // Virtual objects can't open the conversion dialog because their cell is read-only.
            if (mInternal.MbsObjects[i].isVirtual)
            {
                conversions_cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Updates the internal and external objects list using the datagridview row content after a
        /// modification of the values.
        /// </summary>
        /// <param name="oldDataRow">Current datagridview row.</param>
        /// <param name="rowIndex">Index of the row that contains the row information</param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            // Splits one grid row into two rows by column count and saves each half to its model.
            // Example: with 8 internal and 3 router columns, cells 0–7 go to mInternal and cells
            // 8–10 go to mExternal.
            DataGridViewRow dataRow = new DataGridViewRow();
            int configId = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;//index 1-max to 0-max

            //Internal
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Each cell is cloned and its Value is then set explicitly, so the saved row holds
                // the current values.
                DataGridViewCell auxCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value;
                dataRow.Cells.Add(auxCell);
            }

            // The 0-based configId from cell 0 selects the object to overwrite on both sides.
            mInternal.SaveThisRow(dataRow, configId);

            dataRow = new DataGridViewRow();
            //External
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell auxCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                auxCell.Value = oldDataRow.Cells[i].Value;
                dataRow.Cells.Add(auxCell);
            }

            mExternal.SaveThisRow(dataRow, configId);
        }

        /// <summary>
        /// Removes the signal at the same index from both lists, syncs the count fields, then
        /// renumbers configID and externalID to each object's new position. Example: deleting index
        /// 1 of 4 moves the old objects 2 and 3 to IDs 1 and 2.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._mbsObjects.RemoveAt(index);

            //Update ObjectsCount
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._mbsObjects.Count;

            //Sort configid
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject aux = new MbsObject(mInternal.MbsObjects[i]);
                aux.configID = (short)i;
                aux.externalID = (short)i;
                mInternal.MbsObjects[i] = aux;
            }

            for (int i = 0; i < mExternal._mbsObjects.Count; i++)
            {
                MbsRouterObject aux = new MbsRouterObject(mExternal._mbsObjects[i]);
                aux.configID = (short)i;
                aux.externalID = (short)i;
                mExternal._mbsObjects[i] = aux;
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure returns: internal parameters, router
        /// parameters, distinct TCP ports, then the signal objects.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            if (!mInternal.CheckMBSParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBS parameters";
                return false;
            }

            if (!mExternal.CheckMBSParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking MBS Router parameters";
                return false;
            }

            // Both sides listen on TCP, so the same port number on both is rejected.
            if (mInternal.TcpPort == mExternal.tcpPort)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Please, ensure TCP port in Modbus Server / Modbus Router are not equal";
                return false;
            }

            // CheckObjects returns "0" when nothing is wrong, so on success errorMessage holds
            // "0"; firstError stays -1 only when no object failed.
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
        /// Updates indexes having into account the number of conversions.
        /// Used after a possible manual deletion of conversions
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                // Works on a copy and stores it back, as the rest of this class does when changing
                // objects.
                MbsObject objAux = new MbsObject(mInternal.MbsObjects[i]);
                //FILTERS
                for (int j = objAux.filterIDs.Count; j > 0; j--)
                {
                    if (objAux.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        objAux.filterIDs.RemoveAt(j - 1);
                    }
                }

                //OPERATIONS
                for (int j = objAux.operationIDs.Count; j > 0; j--)
                {
                    if (objAux.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        objAux.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal.MbsObjects[i] = objAux;
            }

            for (int i = 0; i < mExternal._mbsObjects.Count; i++)
            {
                MbsRouterObject objAux = new MbsRouterObject(mExternal._mbsObjects[i]);
                //FILTERS
                for (int j = objAux.filterIDs.Count; j > 0; j--)
                {
                    if (objAux.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        objAux.filterIDs.RemoveAt(j - 1);
                    }
                }

                //OPERATIONS
                for (int j = objAux.operationIDs.Count; j > 0; j--)
                {
                    if (objAux.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        objAux.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._mbsObjects[i] = objAux;
            }
        }
        #endregion

        #region Forms load
        /// <summary>
        /// GetInternalForm returns the cached form or loads it; on this project the byte order,
        /// address mode, comm loss and update mode controls are disabled.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalMBS auxForm = (frmInternalMBS)GetInternalForm(); //if form is not null, it will return it, otherwise it will load form.

            // The handler is added on every call to this method.
            auxForm.UpdateInfo += UpdateInfoInternal;
            auxForm.SetByteOrderEnabled(false);
            auxForm.SetAddressModeEnabled(false);
            auxForm.SetCommLossEnabled(false);
            auxForm.SetUpdateModeEnabled(false);
            return auxForm;
        }

        /// <summary>
        /// The router form is made a child control that fills its host and scrolls.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMBSRouter auxForm = (frmExternalMBSRouter)GetExternalForm();
            auxForm.UpdateInfo += UpdateInfoExternal;
            auxForm.TopLevel = false;
            auxForm.AutoScroll = true;
            auxForm.Dock = DockStyle.Fill;
            return auxForm;
        }

        #endregion

        #region Checks
        #region Check signals gridview
        /// <summary>
        /// Only enabled internal objects are checked; mInternal returns "0" when they pass and
        /// otherwise sets firstError and returns a message.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<MbsObject> enabledMBSObjects = mInternal.MbsObjects.Where(x => x.isEnabled == true).ToList();
            List<MbsRouterObject> filteredEnabledMbsObjects = mExternal._mbsObjects.Where(x => mInternal.MbsObjects[x.configID].isEnabled == true).ToList();

            string dupResult;
            if ((dupResult = mInternal.CheckProjectObjects(enabledMBSObjects, ref firstError)) != "0") return dupResult;

            return "0";
        }
        #endregion

        #endregion

        #region Gateway Interface
        /// <summary>
        /// Parses Jalvirix serial string and obtains the new value in a double format, along with the index and error detection
        /// </summary>
        /// <param name="line">Serial string from the gateway console</param>
        /// <param name="id">By reference, signal index grabbed from the string</param>
        /// <param name="value">By reference, value grabbed from the string</param>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            // Strips up to two trailing line-break characters, so both "\n" and "\r\n" endings are
            // removed. A line starting with "0" goes to the server model and any other line to the
            // router model. On any exception, both id and value are set to -1.
            try
            {
                // Example: "x\r\n" loses "\n" on the first check and "\r" on the second, leaving
                // "x".
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                //02,4,32,1050,25  *  TEST,3,32,1000,12 *  TEST,4,33,1,1

                //Indexes of protocol
                if (line.StartsWith("0"))
                {//internal
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {//external
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                id = -1; value = -1;
            }
        }

        /// <summary>
        /// Only column 1, the internal value column, gives a command line; any other column returns
        /// an empty string, and errors are logged and also return an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                if (columnIndex == 1)
                {//internal
                    line = mInternal.CreateInternalUpdateValueLine(value, id);
                }

                return line;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Column 1 asks the internal model for the object's value; the router side returns an
        /// empty line.
        /// </summary>
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string line;
                if (columnIndex == 1)
                {//internal
                    line = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    //external
                    line = "";
                }
                return line;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns one internal ask line for the object; if building it throws, the result is two
        /// empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int objectIndex)
        {
            try
            {
                return new[] { mInternal.CreateInternalAskValueLine(objectIndex) };
            }
            catch (Exception e)
            {
                string[] lines = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return lines;
            }
        }
        #endregion

        #region Excel Import

        #region Populate signals datagridview
        /// <summary>
        /// Spreadsheet import is not offered; ImportAvailable returns false to match.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            //not available
        }
        #endregion
        #endregion

        #region Forms events
        /// <summary>
        /// The sender's control Name selects the setting. Each case compares the stored value with
        /// the control before assigning it, so needUpdate is true only for a real change.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control auxControl = (Control)sender;
            bool needUpdate = false;
            switch (auxControl.Name)
            {
                //CHECK PARAMETERS
                case "cb_byteOrder":
                    ComboBox cb_byteOrder = (ComboBox)auxControl;
                    // Index-based combo boxes store SelectedIndex; byte order, media and
                    // connection type are cast to short.
                    if (mInternal.ByteOrder != cb_byteOrder.SelectedIndex) needUpdate = true;
                    mInternal.ByteOrder = (short)cb_byteOrder.SelectedIndex;
                    break;
                case "cb_media":
                    ComboBox cb_media = (ComboBox)auxControl;
                    if (mInternal.Media != cb_media.SelectedIndex) needUpdate = true;
                    mInternal.Media = (short)cb_media.SelectedIndex;
                    break;
                case "cb_conType":
                    ComboBox cb_conType = (ComboBox)auxControl;
                    if (mInternal.ConnectionType != cb_conType.SelectedIndex) needUpdate = true;
                    mInternal.ConnectionType = (short)cb_conType.SelectedIndex;
                    break;
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)auxControl;
                    // Baud rate, data bits and stop bits are parsed from the combo box text rather
                    // than from its index.
                    if (mInternal.BaudRate != Convert.ToInt32(cb_baudrate.Text)) needUpdate = true;
                    mInternal.BaudRate = Convert.ToInt32(cb_baudrate.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)auxControl;
                    if (mInternal.DataBits != Convert.ToInt32(cb_dataBits.Text)) needUpdate = true;
                    mInternal.DataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)auxControl;
                    if (mInternal.Parity != cb_parity.SelectedIndex) needUpdate = true;
                    mInternal.Parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)auxControl;
                    if (mInternal.StopBits != Convert.ToInt32(cb_stopBits.Text)) needUpdate = true;
                    mInternal.StopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                // One selection sets data bits, stop bits and parity together. The earlier values
                // are kept so that a change in any of the three marks the project as needing a
                // save; an index outside the four known types leaves all three unchanged.
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)auxControl;
                    int oldDataBits = mInternal.DataBits, oldStopBits = mInternal.StopBits, oldParity = mInternal.Parity;
                    //8/N/1, 8/E/1, 8/O, 8/N/2
                    if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DNP_8N1)
                    {
                        mInternal.DataBits = (int)InternalMbs.RtuDataBits.DNP;
                        mInternal.StopBits = (int)InternalMbs.RtuStopBits.DNP;
                        mInternal.Parity = (int)InternalMbs.DataParity.NP;
                    }
                    else if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DEP_8E1)
                    {
                        mInternal.DataBits = (int)InternalMbs.RtuDataBits.DEP;
                        mInternal.StopBits = (int)InternalMbs.RtuStopBits.DEP;
                        mInternal.Parity = (int)InternalMbs.DataParity.EP;
                    }
                    else if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DOP_8O1)
                    {
                        mInternal.DataBits = (int)InternalMbs.RtuDataBits.DOP;
                        mInternal.StopBits = (int)InternalMbs.RtuStopBits.DOP;
                        mInternal.Parity = (int)InternalMbs.DataParity.OP;
                    }
                    else if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DN2_8N2)
                    {
                        mInternal.DataBits = (int)InternalMbs.RtuDataBits.DN2;
                        mInternal.StopBits = (int)InternalMbs.RtuStopBits.DN2;
                        mInternal.Parity = (int)InternalMbs.DataParity.NP;
                    }
                    if (mInternal.DataBits != oldDataBits || mInternal.StopBits != oldStopBits || mInternal.Parity != oldParity) needUpdate = true;
                    break;
                case "nb_slaveNumber":
                    NumericUpDown nb_slaveNumber = (NumericUpDown)auxControl;
                    // NumericUpDown.Value is a decimal; the int field is promoted for the
                    // comparison, and the cast when storing drops any fraction.
                    if (mInternal.SlaveNumber != nb_slaveNumber.Value) needUpdate = true;
                    mInternal.SlaveNumber = (int)nb_slaveNumber.Value;
                    break;

                case "nb_tcpPort":
                    NumericUpDown nb_tcpPort = (NumericUpDown)auxControl;
                    if (mInternal.TcpPort != nb_tcpPort.Value) needUpdate = true;
                    mInternal.TcpPort = (int)nb_tcpPort.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown nb_keepAlive = (NumericUpDown)auxControl;
                    if (mInternal.KeepAlive != nb_keepAlive.Value) needUpdate = true;
                    mInternal.KeepAlive = (int)nb_keepAlive.Value;
                    break;
                case "rb_updateCOV":
                    // The COV flag follows this radio button's Checked state; the sender is cast
                    // straight to RadioButton.
                    RadioButton rb_updateCOV = (RadioButton)sender;
                    if (mInternal.IsUpdateCOV != rb_updateCOV.Checked) needUpdate = true;
                    mInternal.IsUpdateCOV = rb_updateCOV.Checked;
                    break;
            }

            // Only real changes raise UpdateNeedSave, so a control set to its current value does
            // not mark the project dirty.
            if (needUpdate)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Same dispatch as the internal handler, but it writes router fields; the data-type
        /// presets reuse the InternalMbs enums.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control auxControl = (Control)sender;
            bool needUpdate = false;

            switch (auxControl.Name)
            {
                //CHECK PARAMETERS
                case "cb_baudrate":
                    ComboBox cb_baudrate = (ComboBox)auxControl;
                    if (mExternal.baudRate != Convert.ToInt32(cb_baudrate.Text)) needUpdate = true;
                    mExternal.baudRate = Convert.ToInt32(cb_baudrate.Text);
                    break;
                case "cb_dataBits":
                    ComboBox cb_dataBits = (ComboBox)auxControl;
                    if (mExternal.dataBits != Convert.ToInt32(cb_dataBits.Text)) needUpdate = true;
                    mExternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case "cb_parity":
                    ComboBox cb_parity = (ComboBox)auxControl;
                    if (mExternal.parity != cb_parity.SelectedIndex) needUpdate = true;
                    mExternal.parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    ComboBox cb_stopBits = (ComboBox)auxControl;
                    if (mExternal.stopBits != Convert.ToInt32(cb_stopBits.Text)) needUpdate = true;
                    mExternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                case "cb_dataType":
                    ComboBox cb_dataType = (ComboBox)auxControl;
                    int oldDataBits = mExternal.dataBits, oldStopBits = mExternal.stopBits, oldParity = mExternal.parity;
                    //8/N/1, 8/E/1, 8/O, 8/N/2
                    if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DNP_8N1)
                    {
                        mExternal.dataBits = (int)InternalMbs.RtuDataBits.DNP;
                        mExternal.stopBits = (int)InternalMbs.RtuStopBits.DNP;
                        mExternal.parity = (int)InternalMbs.DataParity.NP;
                    }
                    else if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DEP_8E1)
                    {
                        mExternal.dataBits = (int)InternalMbs.RtuDataBits.DEP;
                        mExternal.stopBits = (int)InternalMbs.RtuStopBits.DEP;
                        mExternal.parity = (int)InternalMbs.DataParity.EP;
                    }
                    else if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DOP_8O1)
                    {
                        mExternal.dataBits = (int)InternalMbs.RtuDataBits.DOP;
                        mExternal.stopBits = (int)InternalMbs.RtuStopBits.DOP;
                        mExternal.parity = (int)InternalMbs.DataParity.OP;
                    }
                    else if (cb_dataType.SelectedIndex == (int)InternalMbs.DataType.DN2_8N2)
                    {
                        mExternal.dataBits = (int)InternalMbs.RtuDataBits.DN2;
                        mExternal.stopBits = (int)InternalMbs.RtuStopBits.DN2;
                        mExternal.parity = (int)InternalMbs.DataParity.NP;
                    }
                    // As on the internal side, a change in any of the three serial fields raises
                    // the save flag.
                    if (mExternal.dataBits != oldDataBits || mExternal.stopBits != oldStopBits || mExternal.parity != oldParity) needUpdate = true;
                    break;
                case "nb_timeInterFrame":
                    NumericUpDown nb_timeInterFrame = (NumericUpDown)auxControl;
                    if (mExternal.timeInterFrame != nb_timeInterFrame.Value) needUpdate = true;
                    mExternal.timeInterFrame = (int)nb_timeInterFrame.Value;
                    break;
                case "nb_devTimeout":
                    NumericUpDown nb_devTimeout = (NumericUpDown)auxControl;
                    if (mExternal.timeout != nb_devTimeout.Value) needUpdate = true;
                    mExternal.timeout = (int)nb_devTimeout.Value;
                    break;
                case "nb_tcpPort":
                    NumericUpDown nb_tcpPort = (NumericUpDown)auxControl;
                    if (mExternal.tcpPort != nb_tcpPort.Value) needUpdate = true;
                    mExternal.tcpPort = (int)nb_tcpPort.Value;
                    break;
                case "nb_keepAlive":
                    NumericUpDown nb_keepAlive = (NumericUpDown)auxControl;
                    if (mExternal.keepAlive != nb_keepAlive.Value) needUpdate = true;
                    mExternal.keepAlive = (int)nb_keepAlive.Value;
                    break;
            }

            if (needUpdate)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Only the internal model's visible columns are listed, from offset 0; no router columns
        /// are added.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> allowedChanges = new List<int>();
            mInternal.GetVisibleColumns(allowedChanges, 0);

            return allowedChanges;
        }
        /// <summary>
        /// Rows come from InitializeSignals, so the grid does not add or remove them.
        /// </summary>
        public override bool IsFixedRows()
        {
            return true;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        /// <summary>
        /// Because this returns false, GetSpecificColumnHeaders always returns an empty list and no
        /// conversion columns are shown.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> newHeaders = new List<DataGridViewColumn>();
            
            if (ConversionsEnabled())
            {
                newHeaders.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return newHeaders;
        }

        /// <summary>
        /// RtuEnabled is cleared before LoadFormOptions so the form loads with that state.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS frm = (frmInternalMBS)_form;
            mInternal.RtuEnabled = false;
            mInternal.LoadFormOptions(frm);
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            var frm = (frmExternalMBSRouter)_form;
            mExternal.LoadFormOptions(frm);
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
        /// Hides the two BACnet auto-naming controls and hooks register auto-enumeration to this
        /// project.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            return control;
        }

        /// <summary>
        /// The sender carries the start index and increment, and e.Args[0] holds the selected
        /// cells; the save flag is raised only when AutoEnumRegisters reports a change.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            Common.AutoEnumStruct autoEnum = (Common.AutoEnumStruct)sender;
            if (mInternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, (DataGridViewSelectedCellCollection)e.Args[0], 0))
            {
                UpdateNeedSave(sender, e);
            }
        }

        /// <summary>
        /// Swaps the row IDs of two adjacent rows and writes each new ID into both cell 0 and the
        /// first router cell at index columnsCount. Example: rows "2" and "3" become "3" and "2" in
        /// both cells.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow)
        {
            //Modify configIDs and sortID
            int sortID = Convert.ToInt32(thisRow.Cells[0].Value);

            thisRow.Cells[0].Value = nextRow.Cells[0].Value;
            thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;

            nextRow.Cells[0].Value = sortID.ToString();
            nextRow.Cells[mInternal.columnsCount].Value = sortID.ToString();
        }

        /// <summary>
        /// Internal columns are checked by the internal model; router columns get the absolute
        /// column index; anything past both ranges allows multi-edit.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool modifyMultiple = true;

            if (columnIndex < mInternal.columnsCount)
            {
                modifyMultiple = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                modifyMultiple = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return modifyMultiple;
        }

        /// <summary>
        /// Every object ID is reported as enabled.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            return true;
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
        /// Exposes the server model as the project's internal protocol.
        /// </summary>
        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        public override void RecreateSignals(Version projVersion)
        {
            // ToList makes snapshots, which are needed because InitializeSignals clears these same
            // lists.
            List<MbsObject> userObjects = mInternal.MbsObjects.ToList();
            List<MbsRouterObject> userRouterObject = mExternal._mbsObjects.ToList();

            InitializeSignals();
            RestoreUserConfig(userObjects, userRouterObject);
        }

        /// <summary>
        /// Clears both lists and creates eight counters on each side. In each call the first
        /// argument reads counter and the second reads counter++, which C# evaluates left to right,
        /// so the calls receive (0,0), (1,1) and so on. The internal counters use addresses 1, 3, 5
        /// through 15.
        /// </summary>
        private void InitializeSignals()
        {
            mInternal.MbsObjects.Clear();
            mExternal._mbsObjects.Clear();
            int counter = 0;

            mInternal.CreateMBSObject(counter, counter++, "Active MBTCP connections", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 1, -1, 0, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus TCP Tx Packets", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 3, -1, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus TCP Rx Packets", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 5, -1, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus RTU Tx packets", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 7, -1, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus RTU Rx packets", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 9, -1, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus RTU CRC Errors", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 11, -1, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus RTU Serial Timeouts", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 13, -1, 2, true, false, false, -1, false);
            mInternal.CreateMBSObject(counter, counter++, "Modbus RTU Exception Responses", true, MAX_LENGTH_STRING, (int)InternalMbs.DataType.DNP_8N1, 15, -1, 2, true, false, false, -1, false);

            // Counter is reset so router configIDs also start at 0 and line up with the internal
            // objects.
            counter = 0;
            mExternal.CreateMBSObject(counter, counter++, true, false, false, 0, 0, -1, false);
            mExternal.CreateMBSObject(counter, counter++, true, false, false, 1, 1, -1, false);

            mExternal.CreateMBSObject(counter, counter++, true, false, false, 2, 2, -1, false);
            mExternal.CreateMBSObject(counter, counter++, true, false, false, 3, 3, -1, false);
            mExternal.CreateMBSObject(counter, counter++, true, false, false, 4, 4, -1, false);

            mExternal.CreateMBSObject(counter, counter++, true, false, false, 5, 5, -1, false);
            mExternal.CreateMBSObject(counter, counter++, true, false, false, 6, 6, -1, false);
            mExternal.CreateMBSObject(counter, counter++, true, false, false, 7, 7, -1, false);

            // Both lists are ordered by configID and the count fields are updated to match the new
            // lists.
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._mbsObjects = mExternal._mbsObjects.OrderBy(x => x.configID).ToList();
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._mbsObjects.Count;
        }

        /// <summary>
        /// For each snapshot entry i, the position of the router object with the same signalIndex
        /// as router snapshot i is looked up in the new list, and only the old isEnabled is copied
        /// to the internal object at that position. Example: snapshot router 3 has signalIndex 3,
        /// so the new internal object 3 gets the old enabled flag.
        /// </summary>
        private void RestoreUserConfig(List<MbsObject> _userMBSObjects, List<MbsRouterObject> _userMBSRouterObjects)
        {
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                int aux = mExternal._mbsObjects.FindIndex(x => x.signalIndex == _userMBSRouterObjects[i].signalIndex);
                // A signalIndex that no longer exists gives -1, and that entry is skipped.
                if (aux != -1)
                {
                    MbsObject auxObj = new MbsObject(mInternal.MbsObjects[aux]);
                    auxObj.isEnabled = _userMBSObjects[i].isEnabled;
                    mInternal.MbsObjects[aux] = auxObj;
                }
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
        /// Routes validation by column: internal columns use their own index, and router columns
        /// get an index offset by the internal column count. Example: with 8 internal columns,
        /// column 9 is router column 1; columns past both ranges pass.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            RowValidation auxVal;
            errorMessage = "";

            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out auxVal);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < (mInternal.columnsCount + mExternal.columnsCount))
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out auxVal);
            }
            return true;
        }
    }
}
