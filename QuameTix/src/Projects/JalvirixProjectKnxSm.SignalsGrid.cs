/*
 * Builds and maintains the signal table of a project that pairs KNX objects with SM objects,
 * keeping the two object lists index-aligned so that entry i on one side always belongs with entry
 * i on the other. Grid rows are built from both sides plus optional conversion cells, and edited
 * or imported rows are split back by column count into each side's save and check routines.
 * Project checks run in a fixed order and stop at the first failure. Events from the embedded
 * internal and external forms change addresses or SM units, and unit changes delete and recreate
 * signals before the grid is refreshed and the project is marked as needing a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal.HVAC;
using System.Windows.Forms;
using System.Drawing;
using MetroFramework;
using QuameTix.Protocols;
using QuameTix.Protocols.SM;
using QuameTix.Properties;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxSm : JalvirixProject
    {
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // The mutex is held for the whole build and released on both the success and the
            // exception path, so any new early return must also release it or later grid updates
            // will block.
            updateSignalsMutex.WaitOne();
            List<DataGridViewRow> dgrows = new List<DataGridViewRow>();
            try
            {
                // Each row is laid out as internal cells, then external cells, then, only when
                // conversions are enabled, a conversion text cell followed by a button cell;
                // UpdateObjectsFromRowInfo and CheckExcelRowIntegrity rely on this column order.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow thisRow = new DataGridViewRow();
                    // Internal objects
                    mInternal.PopulateRow(ref thisRow, i);
                    // External objects
                    mExternal.PopulateRow(ref thisRow, i);
                    // Converters
                    if (ConversionsEnabled()) PopulateExtraParameters(ref thisRow, i);
                    //Colors
                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);
                    // One back and fore color is taken per object index and applied to every cell,
                    // so a whole row always shares one color pair.
                    foreach (DataGridViewCell c in thisRow.Cells)
                    {
                        c.Style.BackColor = backColor;
                        c.Style.ForeColor = foreColor;
                    }
                    //End colors
                    dgrows.Add(thisRow);
                    // Visualization and the row-specific check run after the row is added, and the
                    // list position Count - 1 is passed as the row index.
                    ApplyRowVisualization(thisRow, i);
                    thisRow = CheckThisRowSpecific(thisRow, -1, dgrows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                // On failure no partial list is returned: rows is null and the message is the
                // resource text followed by the exception text.
                errorMessage = QuameTix.Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                updateSignalsMutex.ReleaseMutex();
                return false;
            }
            rows = dgrows;
            errorMessage = "";

            updateSignalsMutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// Adds two cells to the row: a text cell showing the current conversion summary and a
        /// button cell that opens the conversion dialog for the object pair.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell dataCell = new DataGridViewTextBoxCell();
            dataCell.Value = "";
            cell = new DataGridViewTextButtonCell();
            // The handler finds its row again when clicked instead of trusting the captured i,
            // because rows can be rebuilt or reordered after this cell is created.
            cell.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                //Retrieving data...
                Control click_from = (Control)o;
                DataGridViewCell pressed = ((DataGridView)click_from.Parent.Parent).SelectedCells[0];
                // Cell 0 holds a 1-based ID, so subtracting 1 gives the index into both object
                // lists; for example an ID of 4 addresses _knxObjects[3] and _smObjects[3].
                i = Convert.ToInt32(pressed.OwningRow.Cells[0].Value) - 1;
                // The summary text cell sits immediately left of the button column, which matches
                // the order in which the two cells are added below.
                DataGridViewCell clickedDataCell = ((DataGridView)click_from.Parent.Parent).Rows[i].Cells[pressed.ColumnIndex - 1];

                //GET CONVERSION OBJECT
                ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._smObjects[i]);
                //OPEN CONVERSION FORM
                using (frmSelectConversion frm_select_conversion = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.KNX, External_Protocol.SM))
                {
                    frm_select_conversion.ShowDialog();
                    // Nothing is written back unless the dialog reports saveResults, so closing it
                    // any other way leaves both objects and the cells unchanged.
                    if (frm_select_conversion.saveResults)
                    {
                        //RETURN CONVERSION OBJECT
                        mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], frm_select_conversion.InternalObject);
                        mExternal._smObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._smObjects[i], frm_select_conversion.ExternalObject);
                        //END RETURN CONVERSION OBJECT
                        if (frm_select_conversion.InternalObject.filterIDs.Count != 0 || frm_select_conversion.InternalObject.operationIDs.Count != 0 || frm_select_conversion.ExternalObject.filterIDs.Count != 0 || frm_select_conversion.ExternalObject.operationIDs.Count != 0)
                        {
                            clickedDataCell.Value = JalvirixConversion.CreateStringFromConversions(frm_select_conversion.InternalObject.filterIDs, frm_select_conversion.InternalObject.operationIDs, frm_select_conversion.ExternalObject.filterIDs, frm_select_conversion.ExternalObject.operationIDs, -1);
                            e.Text = "Enabled";
                        }
                        else
                        {
                            clickedDataCell.Value = "";
                            e.Text = "-";
                        }
                        UpdateNeedSave("", e);
                    }
                }
                // Marking the event handled happens whether or not the dialog saved.
                e.Handled = true;
            };
            // Same four-list test as in the click handler, so a freshly built row shows the same
            // text the button would show after saving the same conversions.
            if (mInternal._knxObjects[i].FilterIDs.Count != 0 || mInternal._knxObjects[i].OperationIDs.Count != 0 ||
                mExternal._smObjects[i].filterIDs.Count != 0 || mExternal._smObjects[i].operationIDs.Count != 0)
            {
                dataCell.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._smObjects[i].filterIDs, mExternal._smObjects[i].operationIDs, -1);
                cell.Value = "Enabled";
            }
            else cell.Value = "-";

            row.Cells.Add(dataCell);
            row.Cells.Add(cell);

            // Virtual objects get a read-only button, so their conversions cannot be opened from
            // the grid.
            if (mInternal._knxObjects[i].IsVirtual)
                cell.ReadOnly = true;
        }
        //---------
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow internalRow = new DataGridViewRow();
            // Cell 0 holds a 1-based ID, so the index used for saving is that value minus 1.
            int ID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Cells are cloned into a new row because a grid cell can belong to only one row;
                // the original row stays intact.
                DataGridViewCell newcell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newcell.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(newcell);
            }
            mInternal.SaveThisRow(internalRow, ID);
            internalRow = new DataGridViewRow();
            // External columns begin right after the last internal column; with 5 internal and 4
            // external columns the loop reads cells 5 through 8.
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell newcell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newcell.Value = oldDataRow.Cells[i].Value;
                internalRow.Cells.Add(newcell);
            }
            mExternal.SaveThisRow(internalRow, ID);
            // Runs after both sides are saved, so the stored addresses reflect the edited values.
            StoreUserAddress(ID);
        }
        private void StoreUserAddress(int idxConfig)
        {
            // Gathers the object's listening group addresses and flags as strings and passes them,
            // with the sending address, enabled state and SM unit and outdoor unit IDs, to
            // AddressesStorer.
            string listeningAddr = JalvirixKnx.GetListeningGAString(mInternal._knxObjects[idxConfig].ListeningGAList);
            string flagsString = JalvirixKnx.GetFlagsStringFromObject(mInternal._knxObjects[idxConfig]);
            AddressesStorer.AddItem(mExternal._smObjects[idxConfig].signalSpecIndex, mInternal._knxObjects[idxConfig].SendingGA.AddressString, mInternal._knxObjects[idxConfig].Enabled, mExternal._smObjects[idxConfig].unitID, mExternal._smObjects[idxConfig].OUid, -1, false, listeningAddr, flagsString);
        }
        /// <summary>
        /// Removes one object pair and renumbers the survivors so that ConfigID and ExternalID
        /// equal list positions again; deleting index 1 of three pairs leaves the former index 2
        /// with both IDs set to 1.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._knxObjects.RemoveAt(index);
            mExternal._smObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                // Each survivor is rebuilt through the copy constructor and stored back in place,
                // not changed through the existing list entry.
                KnxComObject auxObj = new KnxComObject(mInternal._knxObjects[i]);
                auxObj.ConfigID = (short)i;
                auxObj.ExternalID = (short)i;
                mInternal._knxObjects[i] = auxObj;
            }
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject smAux = new SMObject(mExternal._smObjects[i]);
                smAux.configID = (short)i;
                smAux.externalID = (short)i;
                mExternal._smObjects[i] = smAux;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // No row of this project reports itself as removable.
            return false;
        }
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual) return true;
            return false;
        }
        internal bool IsControl(int index)
        {
            // Any SM object that is not a status object counts as a control.
            if (mExternal._smObjects[index].isStatus == false) return true;
            return false;
        }
        public override bool IsGeneralRow(int index)
        {
            if (mInternal._knxObjects[index].IsGeneral) return true;
            return false;
        }
        /// <summary>
        /// Even group IDs get one shade of base color 5 and odd group IDs the other, which
        /// alternates colors between neighbouring groups; the dark argument does not affect the
        /// result.
        /// </summary>
        private Color GetColorTemplate(int groupID, bool dark)
        {
            if ((groupID % 2) == 0)
                return JalvirixColors.GetBaseColor(5, false);
            else
                return JalvirixColors.GetBaseColor(5, true);
        }
        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows whose SM device is not enabled use the disabled fore color; every other row is
            // black.
            if (!mExternal.IsEnabledDevice(mExternal._smObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            return Color.Black;
        }
        /// <summary>
        /// Runs the checks in a fixed order (enabled signals, KNX parameters, SM parameters,
        /// license limits, per-object checks) and returns at the first failure with its error kind.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";

            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!CheckKNXParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking KNX parameters";
                return false;
            }
            // The SM check writes errorMessage directly, so its text is what the caller receives
            // on that failure.
            if (!mExternal.CheckSMParams(out errorMessage))
            {
                error = ErrorCheckProject.GENERAL;
                return false;
            }
            if (!CheckLicense(out errorMessage))
            {
                error = ErrorCheckProject.LICENSE;
                return false;
            }
            // Failure is detected through firstError rather than the returned text, so callers
            // must pass firstError as -1 for a clean project to pass.
            errorMessage = CheckObjects(ref firstError);
            if (firstError != -1)
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
            error = ErrorCheckProject.NO_ERROR;
            return true;
        }

        private bool CheckKNXParams()
        {
            return true;
        }
        public override void UpdateConversionIndexes()
        {
            // Drops every filter and operation reference whose index no longer points into
            // mFilters or mOperations, on both sides.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject newknxObj = new KnxComObject(mInternal._knxObjects[i]);
                // Walks backwards so that RemoveAt does not shift entries not yet visited; with
                // mFilters.Count of 3, any entry whose ConversionIndex is 3 or more is removed.
                for (int j = newknxObj.FilterIDs.Count; j > 0; j--)
                    if (newknxObj.FilterIDs[j - 1].ConversionIndex > (mFilters.Count - 1)) newknxObj.FilterIDs.RemoveAt(j - 1);
                for (int j = newknxObj.OperationIDs.Count; j > 0; j--)
                    if (newknxObj.OperationIDs[j - 1].ConversionIndex > (mOperations.Count - 1)) newknxObj.OperationIDs.RemoveAt(j - 1);
                mInternal._knxObjects[i] = newknxObj;
            }
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject newsmObj = new SMObject(mExternal._smObjects[i]);
                for (int j = newsmObj.filterIDs.Count; j > 0; j--)
                    if (newsmObj.filterIDs[j - 1].ConversionIndex > (mFilters.Count - 1)) newsmObj.filterIDs.RemoveAt(j - 1);
                for (int j = newsmObj.operationIDs.Count; j > 0; j--)
                    if (newsmObj.operationIDs[j - 1].ConversionIndex > (mOperations.Count - 1)) newsmObj.operationIDs.RemoveAt(j - 1);
                mExternal._smObjects[i] = newsmObj;
            }
        }

        public override Form LoadInternalForm()
        {
            // The internal form is embedded as a child control (TopLevel false, filling its host)
            // and its change events are wired to handlers in this class.
            frmInternalKNX_HVAC formInternal = (frmInternalKNX_HVAC)GetInternalForm();
            formInternal.UpdateInfo += UpdateInfoInternal;
            formInternal.TopLevel = false;
            formInternal.AutoScroll = true;
            formInternal.Dock = DockStyle.Fill;
            formInternal.SetVanesPosition(false);
            formInternal.UpdateOpMode += UpdateOpMode;
            formInternal.UpdateFanSpeed += UpdateFanSpeed;
            formInternal.UpdateVanePos += UpdateVanePos;
            formInternal.UpdateTempSensor += UpdateTempSensor;

            return formInternal;
        }
        public override Form LoadExternalForm()
        {
            // The external form's unit events are wired to the unit handlers below, which rebuild
            // signals when units change.
            frmExternalSM formExternal = (frmExternalSM)GetExternalForm();
            formExternal.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            formExternal.AddRemoveUnit += AddRemoveUnit;
            formExternal.ModifyUnit += ModifyUnit;
            formExternal.InitializeUnits += InitializeUnits;
            formExternal.TopLevel = false;
            formExternal.AutoScroll = true;
            formExternal.Dock = DockStyle.Fill;
            return formExternal;
        }
        private string CheckObjects(ref int firstError)
        {
            // Only enabled objects are checked, in list order; the first result that is not "0" is
            // returned and "0" means every enabled object passed.
            List<KnxComObject> enabledObjs = mInternal._knxObjects.Where(x => x.Enabled == true).ToList();
            for (int i = 0; i < enabledObjs.Count; i++)
            {
                string ret = mInternal.CheckProjectObjects(enabledObjs[i], ref firstError);
                if (ret != "0") return ret;
            }
            return "0";
        }
        /// <summary>
        /// Builds temporary lists of enabled objects and tests group-address, association and
        /// object counts against the limits; a limit of -1 disables that test.
        /// </summary>
        private bool CheckLicense(out string errorMessage)
        {
            mInternal._enabledKnxObjects = new List<KnxComObject>();
            mExternal._enabledSMObjects = new List<SMObject>();

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].Enabled)
                {
                    KnxComObject auxObj = new KnxComObject(mInternal._knxObjects[i]);
                    // Enabled KNX objects get ExternalID renumbered by their position among
                    // enabled objects, so with objects 0 and 2 enabled they get 0 and 1; the SM
                    // side keeps the same positions by being added in the same step.
                    auxObj.ExternalID = (short)mInternal._enabledKnxObjects.Count;
                    mInternal._enabledKnxObjects.Add(auxObj);

                    mExternal._enabledSMObjects.Add(mExternal._smObjects[i]);
                }
            }

            mInternal.MountGroupAddressesObject();
            if (mInternal.maxGAddress != -1)
            {
                if (mInternal._groupAddresses.Count > mInternal.maxGAddress)
                {
                    // On a limit failure the method returns before the clear below, so the enabled
                    // lists keep their contents.
                    errorMessage = QuameTix.Properties.Resources.error_maxGA + mInternal.maxGAddress.ToString();
                    return false;
                }
            }
            mInternal.MountAssociationsObject();
            if (mInternal.maxAssociations != -1)
            {
                if (mInternal._associations.Count > mInternal.maxAssociations)
                {
                    errorMessage = Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
                    return false;
                }
            }
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledKnxObjects.Count > mInternal.maxObjects)
                {
                    errorMessage = Resources.error_maxObjects + mInternal.maxObjects.ToString();
                    return false;
                }
            }
            // On success both temporary lists are emptied, leaving only the side effects of the
            // mount calls.
            mExternal._enabledSMObjects.Clear();
            mInternal._enabledKnxObjects.Clear();
            errorMessage = "";
            return true;
        }
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                // Lines starting with "0" go to the internal parser and all others to the external
                // one; any parse exception is logged and reported as id and value of -1.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + e.Message);
                id = -1;
                value = -1;
            }
        }
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string retLine = "";
            try
            {
                // Column 1 is treated as the internal value column; every other column index is
                // sent to the external side.
                if (columnIndex == 1)
                    retLine = mInternal.CreateInternalUpdateValueLine(value, id, rowIndex);
                else
                    retLine = mExternal.CreateExternalUpdateValueLine(value, id);
                return retLine;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return "";
            }
        }
        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                string retLine;
                if (columnIndex == 1)
                    retLine = mInternal.CreateInternalAskValueLine(objConfigID);
                else
                    retLine = mExternal.CreateExternalAskValueLine(objConfigID);
                return retLine;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return "";
            }
        }
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                // Slot 0 holds the internal request and slot 1 the external one; if either call
                // throws, both slots come back empty.
                string[] retLines = new string[2];
                retLines[0] = mInternal.CreateInternalAskValueLine(objConfigID);
                retLines[1] = mExternal.CreateExternalAskValueLine(objConfigID);
                return retLines;
            }
            catch (Exception e)
            {
                string[] errRet = { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return errRet;
            }
        }
        //-------------
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Snapshots both object lists before importing so the project can be restored if any
            // row fails.
            mInternal._knxObjectsForRestore = new List<KnxComObject>();
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
            mExternal._smObjectsForRestore = new List<SMObject>();
            mExternal._smObjectsForRestore = mExternal._smObjects.ToList();
            int currentCell = -1;
            try
            {
                // With addSignals the imported rows are appended after the existing objects;
                // otherwise both lists and counts are cleared first and the import replaces them.
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentCell = i;
                        bool general = false;
                        // A row whose unit column, offset by the internal column count, reads "-"
                        // is imported as a general object on both sides.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-") general = true;
                        // The current objectsCount is passed as the new object's index and
                        // incremented right after, so indexes stay aligned with list positions.
                        KnxComObject thisObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, general);
                        mInternal._knxObjects.Add(thisObject);
                        mInternal.objectsCount++;

                        SMObject thisObject2 = new SMObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, general));
                        mExternal._smObjects.Add(thisObject2);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    mInternal._knxObjects.Clear();
                    mExternal._smObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        currentCell = i;
                        bool general = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-") general = true;
                        KnxComObject thisObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, general);
                        mInternal._knxObjects.Add(thisObject);
                        mInternal.objectsCount++;

                        SMObject thisObject2 = new SMObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, general));
                        mExternal._smObjects.Add(thisObject2);
                        mExternal.objectsCount++;
                    }
                }
                // Counts are resynced from the list sizes and the snapshots dropped once every row
                // has been imported.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                // currentCell stays -1 only when the failure happens before the first row, so the
                // message names the failing row index whenever one was reached.
                if (currentCell == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + currentCell.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Restores both lists from the snapshots, which undoes any rows added before the
                // failing one.
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._smObjects = mExternal._smObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
        }
        /// <summary>
        /// Validates an imported row by checking its internal columns, then, unless they gave
        /// ERROR, its external columns and the conversion cells, returning the greatest
        /// RowValidation value found.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retRow = RowValidation.OK;
            DataGridViewRow currRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell newcell = (DataGridViewCell)row.Cells[i].Clone();
                newcell.Value = row.Cells[i].Value;
                currRow.Cells.Add(newcell);
                // The copies are made editable, presumably so the side checks can work on cells
                // the source row marks read-only.
                newcell.ReadOnly = false;
            }
            retRow = mInternal.CheckThisExcelRow(currRow, out errorMessage);
            if (retRow != RowValidation.ERROR)
            {
                currRow = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell newcell = (DataGridViewCell)row.Cells[i].Clone();
                    newcell.Value = row.Cells[i].Value;
                    currRow.Cells.Add(newcell);
                    newcell.ReadOnly = false;
                }
                RowValidation retRow2;
                string errMsg;
                retRow2 = mExternal.CheckThisExcelRow(currRow, out errMsg);
                // An external result greater than the internal one wins and brings its own
                // message; otherwise the internal message is kept.
                if (retRow2 > retRow)
                {
                    errorMessage = errMsg;
                    return retRow2;
                }
                RowValidation retRow3 = CheckConversionRowIntegrity(row, null);
                // The conversion result is compared against the external result and, when
                // returned, keeps the message already in errorMessage.
                if (retRow3 > retRow2)
                    return retRow3;
            }
            return retRow;
        }

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            bool update = false;
            // Which setting changed is identified by the control's name; update becomes true only
            // when the new value differs from the stored one, so unchanged input never marks the
            // project as needing a save.
            switch (control.Name)
            {
                case "tb_physicalAddress":
                    int physical = JalvirixKnx.ConvertStringToPhysicalKNXAddress(control.Text);
                    if (mInternal.physicalAddress != physical) update = true;
                    mInternal.physicalAddress = physical;
                    break;
                case "cb_useExtAddresses":
                    CheckBox checkBox = (CheckBox)control;
                    if (mInternal.useExtendedAddresses != checkBox.Checked) update = true;
                    mInternal.useExtendedAddresses = checkBox.Checked;
                    break;
            }
            if (update) UpdateNeedSave(sender, e);
        }
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            // The event arguments carry, in order, the unit index, whether to refresh the grid and
            // whether to refresh info.
            MyEventArgs eventArgs = (MyEventArgs)e;
            SMUnit mySMUnit = new SMUnit((SMUnit)sender);
            int index = (int)eventArgs.Args[0];
            bool updateGrid = (bool)eventArgs.Args[1];
            bool updateInfo = (bool)eventArgs.Args[2];
            int oldOu = mExternal._unitList[index].outdoorUnit;
            int newOu = mySMUnit.outdoorUnit;
            bool wasEnabled = mExternal._unitList[index].enabled;
            bool isEnabled = mySMUnit.enabled;
            // When the unit did not change, the grid is refreshed and the save flag set only if
            // both updateGrid and updateInfo are true.
            if (JalvirixSM.SMUnitsEqual(mySMUnit, mExternal._unitList[index]))
            {
                if (updateGrid && updateInfo)
                {
                    UpdateSignalsGridView("", e);
                    UpdateNeedSave("", e);
                }
                return;
            }
            mExternal._unitList[index] = mySMUnit;
            // A disabled unit loses its signals and the outdoor-unit signals are updated; a unit
            // that becomes enabled gets outdoor-unit signals updated first and its own signals
            // created.
            if (!mExternal._unitList[index].enabled)
            {
                DeleteUnitSignals(mExternal._unitList[index]);
                UpdateOUSignals(oldOu, newOu, index);
            }
            else
            {
                // A unit that was already enabled and stays enabled is stored but keeps its
                // existing signals.
                if (isEnabled && !wasEnabled)
                {
                    UpdateOUSignals(oldOu, newOu, index);
                    CreateUnitSignals(mExternal._unitList[index]);
                }
            }
            // Counts are resynced from the lists because the delete and create calls change list
            // sizes.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            if (updateGrid)
            {
                UpdateSignalsGridView("", e);
                UpdateNeedSave("", e);
            }
        }
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs eventArgs = (MyEventArgs)e;
            SMUnit mySMUnit = new SMUnit((SMUnit)sender);
            int index = (int)eventArgs.Args[0];
            bool updateGrid = (bool)eventArgs.Args[1];
            int oldOu = mExternal._unitList[index].outdoorUnit;
            int newOu = mySMUnit.outdoorUnit;
            if (JalvirixSM.SMUnitsEqual(mySMUnit, mExternal._unitList[index]))
            {
                return;
            }
            else
            {
                mExternal._unitList[index] = mySMUnit;
                // A disabled unit is stored and the method returns at once, with no signal
                // changes, count resync, grid refresh or save flag.
                if (!mySMUnit.enabled) return;
                // Signals of the modified enabled unit are deleted and created again, so they
                // match its new settings.
                DeleteUnitSignals(mExternal._unitList[index]);
                UpdateOUSignals(oldOu, newOu, index);
                CreateUnitSignals(mExternal._unitList[index]);
            }
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            if (updateGrid) UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }
        private void InitializeUnits(object sender, EventArgs e)
        {
            List<SMUnit> mUnits = (List<SMUnit>)sender;
            mExternal._unitList = mUnits.ToList();
            // Removes every SM object tied to a unit or an outdoor unit, in descending configID
            // order: because DeleteObject renumbers only entries after the removed one, deleting
            // from the highest index down keeps the remaining captured configIDs equal to their
            // positions.
            var smObjTodelete = mExternal._smObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList();
            foreach (var smO in smObjTodelete)
                DeleteObject(smO.configID);
            // Outdoor-unit signals are initialized before unit signals are created.
            InitializeOUSignals();
            foreach (SMUnit unit in mExternal._unitList)
            {
                // Only enabled units get signals, and counts are resynced after each creation.
                if (unit.enabled)
                {
                    CreateUnitSignals(unit);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._smObjects.Count;
                }
                
            }
            UpdateSignalsGridView("", e);
            UpdateNeedSave("", e);
        }
        /// <summary>
        /// Stores a changed unit and sets the save flag without touching signals, counts or the
        /// grid; an unchanged unit is ignored.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs eventArgs = (MyEventArgs)e;
            SMUnit mySMUnit = new SMUnit((SMUnit)sender);
            int index = (int)eventArgs.Args[0];

            if (JalvirixSM.SMUnitsEqual(mySMUnit, mExternal._unitList[index]))
            {
                return;
            }
            else
            {
                mExternal._unitList[index] = mySMUnit;
                UpdateNeedSave("", e);
            }
        }
    }
}
