/*
 * Keeps two parallel object lists in step, KNX objects in mInternal._knxObjects and ME objects in
 * mExternal._meObjects, where index i of each list is one signal and one grid row. The grid is
 * built from both lists under updateSignalsMutex, and edits are written back by splitting each row
 * at the internal column count. Conversion cells, project checks, Excel import and the events from
 * the two settings forms all read or rewrite both lists together, then raise UpdateNeedSave or
 * UpdateSignalsGridView. Every path that adds or removes objects also resets both objectsCount
 * fields. Every path that removes objects also renumbers ConfigID and externalID to match list
 * positions, because later code uses those IDs as list indexes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

using Ookii.Dialogs;
using MetroFramework;
using MetroFramework.Controls;
using MetroFramework.Components;
using MetroFramework.Forms;


using Newtonsoft.Json;

using System.Security.AccessControl;
using System.Security.Principal;
using System.Resources;

using SelroTor;

using System.Net.NetworkInformation;

using System.Management; // Needed for managed code WMI
using IO = System.IO;
using QuameTix.Projects;
using QuameTix.Protocols.ME;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.KNX;


namespace QuameTix.Projects
{
    public partial class JalvirixProjectKnxMe : JalvirixProject
    {
        #region MainForm

        /// <summary>
        /// Builds one grid row per internal object. Each row holds the internal cells, then the
        /// external cells, then two conversion cells if conversions are enabled, with the colors
        /// applied to every cell. On success rows holds the list and errorMessage is empty. On any
        /// exception rows is null and errorMessage holds the resource prefix followed by the
        /// exception text. The same index i is used for the external list, so it must hold at least
        /// mInternal.objectsCount entries.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // The mutex is held for the whole build and released before each of the two returns,
            // so a failing row cannot leave it held.
            updateSignalsMutex.WaitOne();

            List<string[]> settingsOutput = new List<string[]>();
            List<DataGridViewRow> rowsList = new List<DataGridViewRow>();
            string[] valueInternal = new string[mInternal.columnsCount];
            string[] valueExternal = new string[mExternal.columnsCount];

            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    // The order here sets the column layout: internal cells come first and
                    // external cells follow. UpdateObjectsFromRowInfo and CheckExcelRowIntegrity
                    // split rows at GetInternalCols().Count on the basis of this order.
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    // The conversion text cell and button cell are appended after the external
                    // cells. The button handler therefore finds the text cell one column to its
                    // left.
                    if (ConversionsEnabled())
                        PopulateExtraParameters(ref row, i);


                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);




                    // The colors are set on every cell before ApplyRowVisualization runs, so that
                    // call can still override individual cells.
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        cell.Style.BackColor = backColor;
                        cell.Style.ForeColor = foreColor;
                    }

                    rowsList.Add(row);
                    ApplyRowVisualization(row, i);
                    // One row is added on each pass, so rowsList.Count - 1 equals i here.
                    row = CheckThisRowSpecific(row, -1, rowsList.Count - 1);

                }
            }
            catch (Exception e)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + e.Message;
                rows = null;
                updateSignalsMutex.ReleaseMutex();
                return false;
            }

            rows = rowsList;
            errorMessage = "";

            updateSignalsMutex.ReleaseMutex();

            return true;
        }

        /// <summary>
        /// Appends two cells to the row. The first is a text cell with the conversion summary
        /// string, or empty when there are none. The second is a button cell showing "Enabled" or
        /// "-". Clicking the button opens the conversion dialog, and a saved result updates both
        /// objects and both cells.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell dc = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell dc2 = new DataGridViewTextBoxCell();
            dc2.Value = "";

            dc = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    Control let = (Control)o;
                    DataGridViewCell mycell = ((DataGridView)let.Parent.Parent).SelectedCells[0];
                    // The handler does not use the i captured when the row was built. It rereads
                    // the index from column 0 of the selected cell's row, which holds a 1-based
                    // ID. For example, a value of 5 gives list index 4.
                    i = Convert.ToInt32(mycell.OwningRow.Cells[0].Value) - 1;
                    // The control two levels above the clicked control is cast to the grid. The
                    // target cell is the column just left of the button, which is the summary text
                    // cell added before it.
                    DataGridViewCell cellToModify = ((DataGridView)((Control)o).Parent.Parent).Rows[i].Cells[mycell.ColumnIndex - 1];
                    ConversionObject conversionobject_1 = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
                    ConversionObject conversionobject_2 = JalvirixConversion.GetConversionObject(mExternal._meObjects[i]);

                    using (frmSelectConversion frm = new frmSelectConversion(mFilters, mOperations, conversionobject_1, conversionobject_2, Internal_Protocol.KNX, External_Protocol.ME))
                    {
                        frm.ShowDialog();

                        // Objects and cells change only when the dialog reports saveResults, so
                        // cancelling leaves both lists untouched.
                        if (frm.saveResults)
                        {

                            // Both objects are rewritten through ReplaceConversions and stored
                            // back at the same index, which keeps the two lists aligned.
                            mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], frm.InternalObject);
                            mExternal._meObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._meObjects[i], frm.ExternalObject);

                            // The button and text cell show a summary if any of the four filter or
                            // operation lists is non-empty. When all four are empty, the text cell
                            // is cleared and the button shows "-".
                            if (frm.InternalObject.filterIDs.Count != 0 || frm.InternalObject.operationIDs.Count != 0 || frm.ExternalObject.filterIDs.Count != 0 || frm.ExternalObject.operationIDs.Count != 0)
                            {
                                cellToModify.Value = JalvirixConversion.CreateStringFromConversions(frm.InternalObject.filterIDs, frm.InternalObject.operationIDs, frm.ExternalObject.filterIDs, frm.ExternalObject.operationIDs, -1);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                cellToModify.Value = "";
                                e.Text = "-";
                            }

                            // A change of conversions marks the project as needing a save.
                            UpdateNeedSave.Invoke("", e);

                        }
                    }

                    e.Handled = true;
                    return;
                }
            };

            // This applies the same four-list rule as the click handler, so the initial cell state
            // matches what a later edit would produce.
            if (mInternal._knxObjects[i].FilterIDs.Count != 0 || mInternal._knxObjects[i].OperationIDs.Count != 0 || mExternal._meObjects[i].filterIDs.Count != 0 || mExternal._meObjects[i].operationIDs.Count != 0)
            {
                dc2.Value = JalvirixConversion.CreateStringFromConversions(mInternal._knxObjects[i].FilterIDs, mInternal._knxObjects[i].OperationIDs, mExternal._meObjects[i].filterIDs, mExternal._meObjects[i].operationIDs, -1);
                dc.Value = "Enabled";
            }
            else
            {
                dc.Value = "-";
            }
            row.Cells.Add(dc2);
            row.Cells.Add(dc);
            // Virtual objects get a read-only button, so their conversions cannot be opened from
            // the grid.
            if (mInternal._knxObjects[i].IsVirtual)
            {
                dc.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes a grid row back into both objects. The first GetInternalCols().Count cells go to
        /// the internal object and the next GetExternalCols().Count cells go to the external one.
        /// For example, with 6 internal and 5 external columns, cells 0–5 go to the internal side
        /// and cells 6–10 to the external side. The target index is column 0 minus one.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow rowInternal = new DataGridViewRow();
            int configID = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell dvc = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                // The value is copied separately after Clone, so the new row carries the current
                // cell value into SaveThisRow.
                dvc.Value = oldDataRow.Cells[i].Value;
                rowInternal.Cells.Add(dvc);
            }
            mInternal.SaveThisRow(rowInternal, configID);

            rowInternal = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; i++)
            {
                DataGridViewCell dvc = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                dvc.Value = oldDataRow.Cells[i].Value;
                rowInternal.Cells.Add(dvc);
            }

            mExternal.SaveThisRow(rowInternal, configID);

            // Runs after both SaveThisRow calls so it records the just-saved addresses and flags.
            StoreUserAddress(configID);
        }

        /// <summary>
        /// Passes one signal's data to AddressesStorer. It combines the KNX sending address, the
        /// enabled state, the listening addresses and the flags with the ME object's signal spec
        /// index, group and controller ID.
        /// </summary>
        private void StoreUserAddress(int idxConfig)
        {
            string eListeningGA = JalvirixKnx.GetListeningGAString(mInternal._knxObjects[idxConfig].ListeningGAList);
            string eFlags = JalvirixKnx.GetFlagsStringFromObject(mInternal._knxObjects[idxConfig]);

            AddressesStorer.AddItem(mExternal._meObjects[idxConfig].signalSpecIndex, mInternal._knxObjects[idxConfig].SendingGA.AddressString, mInternal._knxObjects[idxConfig].Enabled, mExternal._meObjects[idxConfig].groupID, -1, mExternal._meObjects[idxConfig].g50ID, false, eListeningGA, eFlags);
        }

        /// <summary>
        /// Removes the same index from both lists and then renumbers every remaining object so its
        /// IDs equal its new position. For example, deleting index 2 of 5 turns the former objects
        /// 3 and 4 into 2 and 3. Each object is copied, given new IDs and stored back in its slot.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._knxObjects.RemoveAt(index);
            mExternal._meObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KnxComObject obj = new KnxComObject(mInternal._knxObjects[i]);
                obj.ConfigID = (short)i;
                obj.ExternalID = (short)i;
                mInternal._knxObjects[i] = obj;
            }
            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MeObject obj = new MeObject(mExternal._meObjects[i]);
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mExternal._meObjects[i] = obj;
            }
        }

        /// <summary>
        /// Returns false for every index, so no row is reported as removable.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].IsVirtual)
                return true;
            return false;
        }

        /// <summary>
        /// An ME object counts as a control signal when it is not a status object.
        /// </summary>
        internal bool IsControl(int index)
        {
            if (!mExternal._meObjects[index].isStatus)
                return true;

            return false;
        }

        /// <summary>
        /// Colors are chosen in priority order: general rows, then virtual rows, then a shade based
        /// on the ME group number.
        /// </summary>
        public override Color GetRowBackColor(int objectIndex)
        {
            if (IsGeneralRow(objectIndex))
                return JalvirixColors.BACK_CELL_GENERAL;
            if (IsVirtualRow(objectIndex))
                return JalvirixColors.BACK_CELL_VIRTUAL;

            return GetColorTemplate(mExternal._meObjects[objectIndex].groupID, IsControl(objectIndex));
        }

        /// <summary>
        /// Only the parity of the group number matters. For example, groups 2 and 4 get
        /// GetBaseColor(5, false) and group 3 gets GetBaseColor(5, true), so adjacent groups
        /// alternate.
        /// </summary>
        private Color GetColorTemplate(int groupID, bool dark)
        {
            if (groupID % 2 == 0)
                return JalvirixColors.GetBaseColor(5, false);
            else
                return JalvirixColors.GetBaseColor(5, true);
        }

        /// <summary>
        /// Rows whose ME device is not enabled get the disabled text color. All other rows are
        /// black.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._meObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;

            return Color.Black;
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns at the first failure with its category. The
        /// order is: at least one enabled object, KNX parameters, ME parameters, license, then
        /// per-object checks. Success is decided by firstError still being -1 after CheckObjects,
        /// so the value passed in is what remains unless an object check changes it.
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
            if (!CheckMEParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking ME parameters";
                return false;
            }
            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
                return false;
            }

            // On success CheckObjects returns "0", and that string becomes errorMessage.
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
        /// Always returns true, so CheckProject never fails with the KNX parameter message.
        /// </summary>
        private bool CheckKNXParams()
        {
            return true;
        }

        /// <summary>
        /// Drops filter and operation references whose ConversionIndex points beyond the current
        /// mFilters or mOperations list, in both object lists. For example, with three filters,
        /// indexes 0–2 are kept and index 3 or higher is removed.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                // Each object is copied, pruned and then written back to its slot.
                KnxComObject knxCommObject = new KnxComObject(mInternal._knxObjects[i]);

                // The loop counts down so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int x = knxCommObject.FilterIDs.Count; x > 0; x--)
                {
                    if (knxCommObject.FilterIDs[x - 1].ConversionIndex > mFilters.Count - 1)
                        knxCommObject.FilterIDs.RemoveAt(x - 1);
                }

                for (int x = knxCommObject.OperationIDs.Count; x > 0; x--)
                {
                    if (knxCommObject.OperationIDs[x - 1].ConversionIndex > mOperations.Count - 1)
                        knxCommObject.OperationIDs.RemoveAt(x - 1);
                }

                mInternal._knxObjects[i] = knxCommObject;
            }

            for (int i = 0; i < mExternal._meObjects.Count; i++)
            {
                MeObject knxCommObject = new MeObject(mExternal._meObjects[i]);

                for (int x = knxCommObject.filterIDs.Count; x > 0; x--)
                {
                    if (knxCommObject.filterIDs[x - 1].ConversionIndex > mFilters.Count - 1)
                        knxCommObject.filterIDs.RemoveAt(x - 1);
                }

                for (int x = knxCommObject.operationIDs.Count; x > 0; x--)
                {
                    if (knxCommObject.operationIDs[x - 1].ConversionIndex > mOperations.Count - 1)
                        knxCommObject.operationIDs.RemoveAt(x - 1);
                }

                mExternal._meObjects[i] = knxCommObject;
            }
        }

        #endregion

        #region Forms

        /// <summary>
        /// Casts GetInternalForm() to the KNX HVAC form and subscribes the handlers for the info
        /// and HVAC events. TopLevel is set to false so the form can be placed inside another
        /// control, and it fills that host.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalKNX_HVAC frm = (frmInternalKNX_HVAC)GetInternalForm();

            frm.UpdateInfo += new EventHandler(UpdateInfoInternal);
            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;
            frm.UpdateOpMode += UpdateOpMode;
            frm.UpdateFanSpeed += UpdateFanSpeed;
            frm.UpdateVanePos += UpdateVanePos;
            frm.UpdateTempSensor += UpdateTempSensor;

            frm.SetVanesPosition(true);

            return frm;
        }

        /// <summary>
        /// Casts GetExternalForm() to the ME form and subscribes the group and controller handlers
        /// before configuring it for embedding. Those handlers add, remove or replace signals.
        /// </summary>
        public override Form LoadExternalForm()
        {
            frmExternalMe frm = (frmExternalMe)GetExternalForm();

            // event handling
            frm.UpdateInfo += new EventHandler(UpdateInfoExternal);
            frm.ModifyGroup += ModifyGroup;
            frm.ModifyControllerNoUpdate += ModifyControllerNoUpdate;
            frm.EnableGroup += EnableGroup;
            frm.ModifyGroupUpdate += new EventHandler(ModifyGroupType);
            frm.ModifyController += new EventHandler(ModifyController);
            frm.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);
            frm.SetURCVisible(false);


            frm.TopLevel = false;
            frm.AutoScroll = true;
            frm.Dock = DockStyle.Fill;
            return frm;
        }

        /// <summary>
        /// Counts controllers that have at least one enabled group, with the break stopping at the
        /// first one per controller. It fails when the count exceeds maxControllers. For example, a
        /// limit of 2 with three such controllers gives 3 and returns false.
        /// </summary>
        private bool CheckMEParams()
        {
            int count = 0;
            foreach (MeController g50 in mExternal._g50List)
            {
                foreach (MeGroup group in g50.groups)
                {
                    if (group.enabled)
                    {
                        count++;
                        break;
                    }
                }
            }
            if (count > mExternal.maxControllers)
                return false;

            return true;
        }

        #endregion

        #region Check

        /// <summary>
        /// Checks only enabled KNX objects and returns the first message that is not "0". It
        /// returns "0" when every object passes or when none are enabled.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<KnxComObject> enabledObjectList = mInternal._knxObjects.Where(x => x.Enabled).ToList();

            for (int i = 0; i < enabledObjectList.Count; i++)
            {
                string msgError = mInternal.CheckProjectObjects(enabledObjectList[i], ref firstError);
                if (msgError != "0")
                    return msgError;
            }
            return "0";
        }

        /// <summary>
        /// Always returns true, so the license error branch in CheckProject is not reached.
        /// </summary>
        private bool CheckLicense()
        {
            return true;
        }

        #endregion

        #region Communications

        /// <summary>
        /// Strips up to two trailing line-break characters, so "\r\n" loses "\n" and then "\r". A
        /// line starting with "0" is parsed as an internal value change, and any other line as an
        /// external one. On any exception the error is logged and id and value are set to -1, which
        /// tells the caller that the line was not used.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam1)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);

                if (line.EndsWith("\n") || line.EndsWith("\r"))
                    line = line.Substring(0, line.Length - 1);


                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, true);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1.0;
            }
        }

        /// <summary>
        /// Column index 1 selects the internal side, and every other column goes to the external
        /// builder. On failure the error is logged and an empty string is returned.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalUpdateValueLine(value, id, rowIndex);
                }
                else
                {
                    line = mExternal.CreateExternalUpdateValueLine(value, id);
                }
                return (line);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + e.Message);
                return ("");
            }
        }

        /// <summary>
        /// Uses the same column rule as CreateUpdateValueLine. On failure the result is an empty
        /// string.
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

                return (line);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return ("");
            }
        }

        /// <summary>
        /// Returns the internal ask line at index 0 and the external ask line at index 1. If either
        /// builder throws, both entries are empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                string[] lineOut = new string[2];
                string line1, line2;

                line1 = mInternal.CreateInternalAskValueLine(objConfigID);
                line2 = mExternal.CreateExternalAskValueLine(objConfigID);

                lineOut[0] = line1;
                lineOut[1] = line2;

                return (lineOut);
            }
            catch (Exception e)
            {
                string[] lineOut = new string[2] { "", "" };

                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + e.Message);
                return (lineOut);
            }
        }

        #endregion

        #region Excel

        /// <summary>
        /// Imports Excel rows into both lists. The add mode appends after the existing objects, and
        /// the replace mode clears the lists first. Each row gives one KNX object read from column
        /// 0 and one ME object read from column mInternal.columnsCount. Any exception rolls both
        /// lists back to the snapshots, shows the failing row index and clears the snapshots.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._knxObjectsForRestore = new List<KnxComObject>();
            // ToList makes a new list, so later Add or Clear calls on the live list leave the
            // snapshot intact for rollback.
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
            mExternal._meObjectsForRestore = new List<MeObject>();
            mExternal._meObjectsForRestore = mExternal._meObjects.ToList();

            // index stays -1 until the first row starts, which selects the message without a row
            // number if the failure comes earlier.
            int index = -1;

            try
            {
                if (addSignals) //Add new signals to existing ones
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        index = i;

                        bool deep = false;
                        // A "-" marker sets deep to true. The add mode reads the marker from
                        // column 12. A null value in this cell throws, which rolls back the whole
                        // import.
                        if (dgv_excel.Rows[i].Cells[12].Value.ToString() == "-")
                            deep = true;

                        // The new object's ID is the running objectsCount. For example, with 10
                        // existing objects the first imported row gets 10 and the next gets 11.
                        KnxComObject obj = new KnxComObject(mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, deep));
                        mInternal._knxObjects.Add(obj);
                        mInternal.objectsCount++;

                        MeObject objMe = new MeObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, deep));
                        mExternal._meObjects.Add(objMe);
                        mExternal.objectsCount++;
                    }
                }
                else //Delete existing signals and create the signals from the Excel
                {
                    mInternal._knxObjects.Clear();
                    mExternal._meObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        index = i;

                        bool deep = false;
                        // The replace mode reads the "-" marker from the external group column,
                        // whose offset is mInternal.columnsCount + COL_GROUP.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_GROUP].Value.ToString() == "-")
                            deep = true;

                        KnxComObject obj = new KnxComObject(mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, deep));
                        mInternal._knxObjects.Add(obj);
                        mInternal.objectsCount++;

                        MeObject objMe = new MeObject(mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, deep));
                        mExternal._meObjects.Add(objMe);
                        mExternal.objectsCount++;
                    }
                }

                // After a successful import the counts are resynced to the list sizes and the
                // snapshots are released.
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
                mInternal._knxObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);

                if (index == -1)
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + index.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                mExternal._meObjects = mExternal._meObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;

                mInternal._knxObjectsForRestore.Clear();
                mExternal._meObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates the internal part of the row, then the external part unless the internal part
        /// is ERROR, then the conversion columns. Results are compared by their enum order, with a
        /// larger value treated as more severe. The more severe external result is returned with
        /// its own message. The conversion result is returned only when it ranks above the external
        /// result, and otherwise the internal result stands.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation result = RowValidation.OK;

            DataGridViewRow rowInternal = new DataGridViewRow();
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell dvc = (DataGridViewCell)row.Cells[i].Clone();
                dvc.Value = row.Cells[i].Value;
                rowInternal.Cells.Add(dvc);
                // Each copied cell is made editable before it is handed to the row check.
                dvc.ReadOnly = false;
            }

            result = mInternal.CheckThisExcelRow(rowInternal, out errorMessage);
            if (result != RowValidation.ERROR)
            {
                rowInternal = new DataGridViewRow();
                for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell dvc = (DataGridViewCell)row.Cells[i].Clone();
                    dvc.Value = row.Cells[i].Value;
                    rowInternal.Cells.Add(dvc);
                    dvc.ReadOnly = false;
                }
                string errorMessageExternal;
                RowValidation result2 = mExternal.CheckThisExcelRow(rowInternal, out errorMessageExternal);
                if (result2 > result)
                {
                    errorMessage = errorMessageExternal;
                    return result2;
                }

                RowValidation result3 = CheckConversionRowIntegrity(row, null);
                if (result3 > result2)
                {
                    return result3;
                }
            }
            return result;
        }

        #endregion

        #region Events

        /// <summary>
        /// Chooses the setting by control name and compares the old value before storing the new
        /// one. UpdateNeedSave is raised only when the value actually changed, so retyping the same
        /// address does not mark the project dirty.
        /// </summary>
        void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control c = (Control)sender;

            bool NeedSave = false;

            switch (c.Name)
            {
                case "tb_physicalAddress":
                    // The address text is converted to its integer KNX physical address form
                    // before the comparison.
                    int address = QuameTix.Protocols.KNX.JalvirixKnx.ConvertStringToPhysicalKNXAddress(c.Text);
                    if (mInternal.physicalAddress != address)
                        NeedSave = true;
                    mInternal.physicalAddress = address;
                    break;
                case "cb_useExtAddresses":
                    CheckBox ch = (CheckBox)c;
                    if (mInternal.useExtendedAddresses != ch.Checked)
                        NeedSave = true;
                    mInternal.useExtendedAddresses = ch.Checked;
                    break;
                default:
                    break;
            }

            if (NeedSave)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Stores the poll period, answer timeout or controller timeout from the sending
        /// NumericUpDown. It compares the value before storing so that unchanged values do not
        /// raise UpdateNeedSave.
        /// </summary>
        void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control c = (Control)sender;

            bool NeedSave = false;

            switch (c.Name)
            {
                case "nb_pollPeriod":
                    NumericUpDown updown1 = (NumericUpDown)c;
                    if (mExternal.pollPeriod != updown1.Value)
                        NeedSave = true;
                    mExternal.pollPeriod = (int)updown1.Value;
                    break;
                case "nb_ansTout":
                    NumericUpDown updown2 = (NumericUpDown)c;
                    if (mExternal.ansTimeout != updown2.Value)
                        NeedSave = true;
                    mExternal.ansTimeout = (int)updown2.Value;
                    break;
                case "nb_conTout":
                    NumericUpDown updown3 = (NumericUpDown)c;
                    if (mExternal.controllerTimeout != updown3.Value)
                        NeedSave = true;
                    mExternal.controllerTimeout = (int)updown3.Value;
                    break;
                default:
                    break;
            }

            if (NeedSave)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Forwards the form's request to StopUpdateSignalsGridView with an empty string as sender.
        /// </summary>
        void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView.Invoke("", e);
        }

        /// <summary>
        /// Args carries the controller index, the 0-based group index and a refresh flag, and the
        /// sender is the updated controller. An enabled group stores the controller and creates
        /// controller signals, then group signals. Otherwise group signals are deleted before
        /// controller signals. The grid and save flag are refreshed only when the flag is set.
        /// </summary>
        private void EnableGroup(object sender, EventArgs e)
        {
            MyEventArgs ee = (MyEventArgs)e;
            int selectedController = (int)ee.Args[0];
            int selectedGroup = (int)ee.Args[1];
            bool updateSignalsGV = (bool)ee.Args[2];
            MeController g50result = (MeController)sender;



            if (g50result.groups[selectedGroup].enabled)    // Enable, initialize, populate
            {
                mExternal._g50List[selectedController] = g50result;

                int idToInsert;
                // Controller 0 inserts its signals at position 0. Any other controller inserts
                // them after the last existing ME object.
                if (selectedController == 0) // first controller
                    idToInsert = 0;
                else
                    idToInsert = mExternal._meObjects.Count; // always inserts at the end

                CreateControllerSignals(g50result, idToInsert);
                // Group numbers in the signals start at 1, so the 0-based selection is shifted up
                // by one.
                CreateGroupSignals(g50result, selectedController, selectedGroup + 1); //GROUP STARTS IN ONE
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._meObjects.Count;
            }
            else
            {
                DeleteGroupSignals(g50result, selectedGroup + 1);
                DeleteControllerSignals(g50result);
            }

            if (updateSignalsGV)
            {
                UpdateNeedSave.Invoke("", e);
                UpdateSignalsGridView.Invoke("", e);
            }
        }

        /// <summary>
        /// Finds the ME object with the highest configID among this controller's objects in lower
        /// groups and returns the position just after it. For example, if groups 1–2 end at
        /// configID 17, it returns 18. First() throws when no object matches.
        /// </summary>
        private int CalculteIdToInsert(int selectedController, int selectedGroup)
        {
            MeObject result = mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID < selectedGroup).ToList().OrderByDescending(x => x.configID).First();
            int idToInsert = result.configID + 1;

            return idToInsert;
        }

        /// <summary>
        /// Replaces the stored group and marks the project as needing a save, without rebuilding
        /// any signals or refreshing the grid.
        /// </summary>
        void ModifyGroup(object sender, EventArgs e)
        {
            MyEventArgs ee = (MyEventArgs)e;
            MeGroup meGroup = (MeGroup)sender;
            int selectedController = (int)ee.Args[0];
            int selectedGroup = (int)ee.Args[1];

            mExternal._g50List[selectedController].groups[selectedGroup] = meGroup;


            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Replaces the stored controller and marks the project as needing a save, without touching
        /// the signal lists.
        /// </summary>
        void ModifyControllerNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs ee = (MyEventArgs)e;
            MeController meController = (MeController)sender;
            int selectedController = (int)ee.Args[0];
            mExternal._g50List[selectedController] = meController;

            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Stores the changed group. If the group is disabled it returns before marking a save or
        /// refreshing. Otherwise it deletes this group's existing objects and recreates the group's
        /// signals. It then resyncs the counts and refreshes the grid before marking the save.
        /// </summary>
        void ModifyGroupType(object sender, EventArgs e)
        {
            MyEventArgs ee = (MyEventArgs)e;
            MeGroup meGroup = (MeGroup)sender;
            int selectedController = (int)ee.Args[0];
            int selectedGroup = (int)ee.Args[1];

            mExternal._g50List[selectedController].groups[selectedGroup] = meGroup;

            if (mExternal._g50List[selectedController].groups[selectedGroup].enabled == false) // If it is disabled, it doesn't make sense to keep filling data!
                return;

            // Deletion runs from the highest configID down because DeleteObject renumbers only the
            // entries after the removed one. The lower targets therefore keep their positions. For
            // example, configIDs 10, 9 and 8 are removed in that order.
            List<MeObject> byeList = mExternal._meObjects.Where(x => x.g50ID == selectedController && x.groupID == selectedGroup).ToList().OrderByDescending(x => x.configID).ToList();

            foreach (MeObject obj in byeList)
            {
                DeleteObject(obj.configID);
            }

            CreateGroupSignals(mExternal._g50List[selectedController], selectedController, selectedGroup + 1); //GROUP STARTS IN ONE
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._meObjects.Count;

            UpdateSignalsGridView.Invoke("", e);
            UpdateNeedSave.Invoke("", e);
        }

        #endregion
    }
}
