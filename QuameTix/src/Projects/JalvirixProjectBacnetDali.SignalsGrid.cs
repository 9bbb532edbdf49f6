/*
 * Joins a BACnet server side (mInternal) and a DALI side (mExternal) into one signals grid. Object
 * i of mInternal._bacObjects and object i of mExternal._dlObjects make up grid row i. The BACnet
 * columns come first, then the DALI columns, then two conversion columns when conversions are
 * enabled. Edited rows are split into the two column slices: each slice is checked or saved by its
 * own protocol, and the fixed columns are locked again afterwards. Licensing sets the object, ECG
 * and port limits; CheckProject validates the whole project before use. Incoming change-of-value
 * lines and outgoing request lines are routed to one side or the other.
 */
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using QuameTix.Properties;
using QuameTix.Protocols.MB.Internal;
using System.Drawing;
using System.Windows.Forms;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.BAC;
using MetroFramework;
using System.Linq.Expressions;
using QuameTix.Protocols;
using System.Data;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {
        #region Licensing

        /// <summary>
        /// Sets the limits from the numeric license string. Convert.ToInt32 returns 0 for null,
        /// which falls into default, and throws on non-numeric text. For example, "128" matches
        /// twice the base value and allows two DALI ports.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            switch (Convert.ToInt32(appLicense))
            {
                case SIG_BAC_DALI_LED_REFRUNNING: // 64
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = SIG_BAC_DALI_LED_REFRUNNING; // 64
                    mExternal.maxPorts = 1;
                    break;
                // Doubling the base value doubles the port count, while maxECG stays at the base
                // value.
                case SIG_BAC_DALI_LED_REFRUNNING * 2: // 128
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = SIG_BAC_DALI_LED_REFRUNNING; // 64
                    mExternal.maxPorts = 2;
                    break;
                // Any other license keeps maxPorts at whatever value it already had.
                default:
                    mInternal.maxObjects = 10000;
                    mExternal.maxObjects = 10000;
                    mExternal.maxECG = SIG_BAC_DALI_LED_REFRUNNING; // 64
                    break;
            }
        }
        /// <summary>
        /// Indexes 1 to 3 give both sides the same fixed object limit and leave maxECG and maxPorts
        /// untouched. Every other index, 0 included, falls to the device branch.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1: // 100 points
                    mInternal.maxObjects = SIG_BAC_DALI_BDCAST_SET_MAXLVL;
                    mExternal.maxObjects = SIG_BAC_DALI_BDCAST_SET_MAXLVL;
                    break;
                case 2: // 500 points
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default: // From Device
                    // Both sides stay at -1 when deviceLicense is null; otherwise
                    // UpdateProjectLicense immediately replaces these values with its own limits.
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts only the BACnet objects flagged Active; the DALI list is not consulted.
        /// </summary>
        public override int GetActiveSignals()
        {
            int cont = 0;
            foreach (BACNetSrvObject sob in mInternal._bacObjects)
            {
                if (sob.Active)
                {
                    cont++;
                }
            }

            return cont;
        }

        /// <summary>
        /// May return -1 after SetManualLicense took the device branch with a null license.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Uses the same numeric mapping as UpdateProjectLicense: one port is labelled with one
        /// channel and two ports with both channels.
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            switch (Convert.ToInt32(appLicense))
            {
                case SIG_BAC_DALI_LED_REFRUNNING: //64
                    return "Channel A";
                case SIG_BAC_DALI_LED_REFRUNNING * 2: //128
                    return "Channel A + Channel B";
                default:
                    return "-";
            }
        }

        #endregion
        #region Object Mangment

        /// <summary>
        /// Validates one edited row in two slices: BACnet cells [0, nInt) and DALI cells [nInt,
        /// nInt+nExt). Each slice is copied into a standalone row with ReadOnly cleared and passed
        /// to that protocol's CheckThisRow; the results are then written back. A failed BACnet
        /// check returns null before the DALI slice is examined. The fixed columns are locked again
        /// at the end.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {

            //Internal
            DataGridViewRow intSigRow = oldDataRow;
            DataGridViewRow dataRowToCheck = new DataGridViewRow();
            bool before = Convert.ToBoolean(oldDataRow.Cells[1].Value);
            for (int i = 0; i < mInternal.GetInternalCols().Count; ++i)
            {

                //new: Important. All columns for checking are always Read Only = false. otherwise it cannot get the cell.Value
                //for example Bacname that is usually readOnly=true.
                oldDataRow.Cells[i].ReadOnly = false;
                // The cell is cloned rather than moved, because a DataGridView cell that already
                // belongs to one row cannot be added to another. The value is then copied
                // explicitly onto the clone.
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                dataRowToCheck.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            // call internalbacnet to check it.
            dataRowToCheck = mInternal.CheckThisRow(dataRowToCheck, indexChanged, ref isCorrect);
            if (!isCorrect)
            {
                return null; //do not continue checking other cells in row; return null
            }
            
            // Then bring back changes to intSigRow, they are not checked yet
            for (int i = 0; i < mInternal.GetInternalCols().Count; ++i)
            {
                intSigRow.Cells[i].Value = dataRowToCheck.Cells[i].Value;
                intSigRow.Cells[i].ReadOnly = dataRowToCheck.Cells[i].ReadOnly;
            }

            //External - same as above
            dataRowToCheck = new DataGridViewRow();
            // DALI columns start right after the BACnet ones; with 10 BACnet and 6 DALI columns, i
            // runs from 10 to 15.
            for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; ++i)
            {

                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                dataRowToCheck.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            // Turns the changed column into a DALI-local index. A change in grid column 12 with 10
            // BACnet columns becomes 2; a change in a BACnet column gives a negative value.
            dataRowToCheck = mExternal.CheckThisRow(dataRowToCheck, indexChanged - mInternal.GetInternalCols().Count, ref isCorrect);
            if (!isCorrect)
            {
                return null; //do not continue checking other cells in row; return null
            }

            for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; ++i)
            {
                // Maps each local cell back to its grid position, e.g. local cell 2 returns to
                // grid cell 12 when there are 10 BACnet columns.
                intSigRow.Cells[i].Value = dataRowToCheck.Cells[i - mInternal.GetInternalCols().Count].Value;
                intSigRow.Cells[i].ReadOnly = dataRowToCheck.Cells[i - mInternal.GetInternalCols().Count].ReadOnly;
            }


            // Runs after both checkers, because they may have reset ReadOnly on cells that must
            // stay locked.
            intSigRow = CheckThisRowSpecific(intSigRow, indexChanged);
            return intSigRow;
        }

        /// <summary>
        /// Adapts a protocol event to the grid refresh, passing an empty string as sender.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }


        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The event's sender must be a CellModificationModel; any other sender throws
            // InvalidCastException here.
            CellModificationModel cellInfo = (CellModificationModel)sender;
            UpdateThisSignalGridView(cellInfo, e);
        }
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        /// <summary>
        /// Forces the fixed BACnet and DALI columns of the row to read only.
        /// </summary>
        /// <param name="dataGridViewRow"></param>
        /// <param name="indexChanged"></param>
        /// <param name="rowIndex"></param>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int objConfigId = Convert.ToInt32(dataGridViewRow.Cells[0].Value);

            //Many inbuilt cells inside dataGridViewRow shall be FORCE readOnly 
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;

            // The mExternal column constants count from the start of the DALI slice, so they are
            // offset by the BACnet column count to address the combined row.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ECG].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TRIGPOLL].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one grid row per object. It fills the BACnet cells, then the DALI cells, then, if
        /// conversions are enabled, the two conversion cells; after that it colours the row,
        /// applies visualization and locks the fixed columns. Any exception discards every row
        /// built so far: rows becomes null and the message carries the exception text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            List<string[]> rowsInternal = new List<string[]>();
            List<DataGridViewRow> dgrows = new List<DataGridViewRow>();
            try
            {
                // Both _bacObjects and _dlObjects are indexed by the same i, so the DALI list must
                // be at least objectsCount long and in the same order.
                for (int i = 0; i < mInternal.objectsCount; ++i)
                {
                    string[] iSig = new string[mInternal.columnsCount];
                    string[] eSig = new string[mExternal.columnsCount];

                    DataGridViewRow extendedRow = new DataGridViewRow();

                    mInternal.PopulateRow(ref extendedRow, i); //step 1 of populate.
                    // Populate External row - particularly adds columns for dali
                    mExternal.PopulateRow(ref extendedRow, i); //DaliParams 

                    // If we have conversions enabled
                    if (ConversionsEnabled())
                    {
                        // We add extra columns and the values/params.
                        PopulateExtraParameters(ref extendedRow, i);
                    }

                    // The text colour depends on whether the DALI device behind the row is
                    // enabled.
                    Color foreCellColor;
                    if (!mExternal.IsEnabledDevice(mExternal._dlObjects[i]))
                    {
                        foreCellColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreCellColor = JalvirixColors.FORE_CELL_ENABLED;
                    }
                    // Back colour precedence is general, then virtual, then a true value in column
                    // 1. A row that matches none of these keeps its existing back colour.
                    foreach (DataGridViewCell cell in extendedRow.Cells)
                    {
                        if (mInternal._bacObjects[i].IsGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._bacObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(extendedRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = foreCellColor;
                    }
                    // The row is added before visualization and locking; both change this same
                    // object, so the list entry reflects them. dgrows.Count - 1 here equals i.
                    dgrows.Add(extendedRow);

                    ApplyRowVisualization(extendedRow, i);

                    extendedRow = CheckThisRowSpecific(extendedRow, -1, dgrows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = dgrows;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Builds read-only summary rows made of BACnet, DALI and extra Modbus cells. On an
        /// exception, it logs the error, shows a message box over the first open form and returns
        /// an empty list, even if some rows were already built.
        /// </summary>
        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            List<string[]> rowsInternal = new List<string[]>();
            Exception ex = null;
            string[] iSig = new string[mInternal.columnsCount];
            string[] eSig = new string[mExternal.columnsCount];
            string[] mbsSig = new string[mExtraMBS.columnsCount];
            
            List<DataGridViewRow> dgrows = new List<DataGridViewRow>();

            try
            {
                for (int i = 0; i < mInternal.objectsCount; ++i)
                {
                    DataGridViewRow row = new DataGridViewRow();

                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    mExtraMBS.PopulateExtraRow(ref row, i, false);

                    // Rows whose cell count differs from the expected total are skipped without
                    // notice; with 10 + 6 + 4 columns, only 20-cell rows are kept.
                    if (row.Cells.Count == (mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount))
                    {
                        foreach (DataGridViewCell cell in row.Cells)
                        {
                            if (Convert.ToBoolean(row.Cells[1].Value))
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                        dgrows.Add(row);
                    }
                }
            }
            catch (Exception aex)
            {
                ex = aex;
            }
            if (ex != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorDataGrid, ex);
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                dgrows.Clear();
            }
            return dgrows;
        }

        /// <summary>
        /// Appends two cells to the row: a text cell that holds the conversion summary string, and
        /// a button cell that shows "-" or "Enabled" and opens the conversion editor when clicked.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            #region OperationsAndTranslationColumns
            DataGridViewTextButtonCell filtersButtonCell = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell textCell = new DataGridViewTextBoxCell();

            textCell.Value = "";

            // The lambda captures i and reassigns it on each click, taking the object index from
            // the selected row's column 0 value minus one rather than from the row that built the
            // cell.
            EventHandler<TextButton.TextButtonEventArgs> clickEvent = new EventHandler<TextButton.TextButtonEventArgs>((o, e) =>
            {
                Control button = (Control)o;
                // This should be simple, but there is a known bug in XML->deserialize that causes redundant indexes in IdentifiersConversions list
                // i.e: 1 -> 2, 7 -> 8, 8 -> 9 and it cannot distinguish between deserialising a relation in array/list inside class
                // The workaround is to get the current selected row
                DataGridViewCell dataGridCell = ((DataGridView)button.Parent.Parent).SelectedCells[0];
                i = Convert.ToInt32(dataGridCell.OwningRow.Cells[0].Value) - 1;
                // Takes the cell to the left of the clicked column, the summary text cell added
                // just before the button. It uses Rows[i], so the grid row order must match the
                // object index.
                DataGridViewCell cella = ((DataGridView)button.Parent.Parent).Rows[i].Cells[dataGridCell.ColumnIndex - 1];
                
                // The editor receives conversion snapshots of the current BACnet and DALI objects;
                // results are only written back when the user saves.
                ConversionObject intCO = JalvirixConversion.GetConversionObject(mInternal._bacObjects[i]);
                ConversionObject extCO = JalvirixConversion.GetConversionObject(mExternal._dlObjects[i]);


                using (var form = new frmSelectConversion(mFilters, mOperations, intCO, extCO, Internal_Protocol.BACNET, External_Protocol.DALI))
                    {
                    form.ShowDialog();

                    if (form.saveResults)
                    {
                        // The stored objects are replaced with the values that ReplaceConversions
                        // returns, so the lists must be assigned again rather than edited in
                        // place.
                        mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[i], form.InternalObject, form.MAPIndex);
                        mExternal._dlObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._dlObjects[i], form.ExternalObject);
                        // When all four ID lists are empty, the summary is cleared and the button
                        // shows "-", the same rule used for the initial render below.
                        if (form.InternalObject.filterIDs.Count == 0 &&
                            form.InternalObject.operationIDs.Count == 0 &&
                            form.ExternalObject.filterIDs.Count == 0 &&
                            form.ExternalObject.operationIDs.Count == 0)
                        {
                            cella.Value = "";
                            e.Text = "-";
                        }
                        else
                        {
                            cella.Value = JalvirixConversion.CreateStringFromConversions(
                                form.InternalObject.filterIDs,
                                form.InternalObject.operationIDs,
                                form.ExternalObject.filterIDs,
                                form.ExternalObject.operationIDs, -1);
                            e.Text = "Enabled";
                        }
                        UpdateNeedSave("", e);
                    }

                    }
                    // Marks the click as handled whether or not the dialog saved anything.
                    e.Handled = true;
                });

            filtersButtonCell = new DataGridViewTextButtonCell() { ButtonClickHandler = clickEvent };
            // Sets the initial cell state from the stored conversion IDs, using the same
            // empty-lists rule as the click handler.
            if (mInternal._bacObjects[i].FilterIDs.Count == 0 &&
                mInternal._bacObjects[i].OperationIDs.Count == 0 &&
                mExternal._dlObjects[i].filterIDs.Count == 0 &&
                mExternal._dlObjects[i].operationIDs.Count == 0)
            {
                textCell.Value = "";
                filtersButtonCell.Value = "-";
            }
            else
            {
                textCell.Value = JalvirixConversion.CreateStringFromConversions(
                    mInternal._bacObjects[i].FilterIDs,
                    mInternal._bacObjects[i].OperationIDs,
                    mExternal._dlObjects[i].filterIDs,
                    mExternal._dlObjects[i].operationIDs, -1);
                filtersButtonCell.Value = "Enabled";
            }

            row.Cells.Add(textCell);
            row.Cells.Add(filtersButtonCell);
            // Virtual rows get a read-only button, so their conversions cannot be edited; the
            // summary text cell is still shown.
            if (mInternal._bacObjects[i].IsVirtual) { filtersButtonCell.ReadOnly = true; }
            #endregion
        }

        /// <summary>
        /// Saves an edited grid row back into both object lists. The object index comes from column
        /// 0 minus one, not from rowIndex; a row showing 5 in column 0 updates object 4. The BACnet
        /// and DALI slices are each copied into a fresh row and handed to that side's SaveThisRow.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {

            DataGridViewRow dgrow = new DataGridViewRow();
            int indexChanged = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int i = 0; i < mInternal.GetInternalCols().Count; ++i)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;   //copy values. Specially important to make a copy, as option #1.
                dgrow.Cells.Add(cell); //assign cell to dgrow.
            }

            // And the Extra BACnet signals
            mInternal.SaveThisRow(dgrow, indexChanged);
            
            // Do the extra external signals.
            dgrow = new DataGridViewRow();
            for (int i = mInternal.GetInternalCols().Count; i < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; ++i)
            {
                DataGridViewCell cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;   //copy values. Specially important to make a copy, as option #1.
                dgrow.Cells.Add(cell); //assign cell to dgrow.
            }
            mExternal.SaveThisRow(dgrow, indexChanged);

        }

        
        /// <summary>
        /// call when you need to delete one object.
        /// </summary>        
        public override void DeleteObject(int index)
        {

            // Removes the same index from both lists to keep them aligned, then refreshes both
            // counts and renumbers the IDs to match positions. Deleting index 2 of 5 objects
            // leaves IDs 0 to 3.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._dlObjects.RemoveAt(index);

            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Each object is rebuilt through its copy constructor and then gets both IDs set
                // to its new position; the Int16 cast wraps in the default unchecked context for
                // positions above 32767.
                BACNetSrvObject sob = new BACNetSrvObject(mInternal._bacObjects[i]);
                sob.ConfigID = (Int16)i;
                sob.ExternalID = (Int16)i;

                mInternal._bacObjects[i] = sob;
            }

            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject sob = new DaliObject(mExternal._dlObjects[i]);
                sob.configID = (Int16)i;
                sob.externalID = (Int16)i;

                mExternal._dlObjects[i] = sob;
            }

        }

        /// <summary>
        /// This project reports every row as not removable.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return false;
        }

        /// <summary>
        /// Whether a row is virtual is decided only by the BACnet object.
        /// </summary>
        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].IsVirtual)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._bacObjects[index].IsGeneral)
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike PopulateSignalsGridView, an enabled device gets Color.Black here rather than
        /// JalvirixColors.FORE_CELL_ENABLED.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            Color foreCellColor;
            if (!mExternal.IsEnabledDevice(mExternal._dlObjects[objectIndex]))
            {
                foreCellColor = JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                foreCellColor = Color.Black;
            }
            return foreCellColor;
        }

        #endregion
        #region Protocol Managment

        /// <summary>
        /// Runs the checks in this order: at least one enabled object, BACnet parameters, DALI
        /// parameters, license, then the per-object checks. The first failure sets error and
        /// returns false. Success is decided only by firstError still being -1 after CheckObjects,
        /// so the caller must pass -1 in; otherwise a clean project is reported as a SIGNAL error.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }
            if (!CheckDaliParams)
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Max ECG number reached";
                return false;
            }
            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects;
                return false;
            }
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
        /// Drops filter and operation references whose ConversionIndex is not below the current
        /// count of mFilters or mOperations. With 3 filters, index 3 is removed and 0 to 2 are
        /// kept. The loops run backwards so that RemoveAt does not shift entries not yet visited.
        /// Each object is edited as a copy and then stored back.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject nobo = new BACNetSrvObject(mInternal._bacObjects[i]);
                for (int j = nobo.FilterIDs.Count; j > 0; j--)
                {
                    if (nobo.FilterIDs[j - 1].ConversionIndex > mFilters.Count -1)
                    {
                        nobo.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = nobo.OperationIDs.Count; j > 0; j--)
                {
                    if (nobo.OperationIDs[j - 1].ConversionIndex > mOperations.Count -1)
                    {
                        nobo.OperationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._bacObjects[i] = nobo;
            }
            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject nobo = new DaliObject(mExternal._dlObjects[i]);
                for (int j = nobo.filterIDs.Count; j > 0; j--)
                {
                    if (nobo.filterIDs[j - 1].ConversionIndex > mFilters.Count-1 )
                    {
                        nobo.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = nobo.operationIDs.Count; j > 0; j--)
                {
                    if (nobo.operationIDs[j - 1].ConversionIndex > mOperations.Count -1 )
                    {
                        nobo.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._dlObjects[i] = nobo;
            }
        }


        #region UserControls

        /// <summary>
        /// Configures the BACnet form to be embedded as a docked child rather than a top-level
        /// window, and subscribes this project's handlers to its events.
        /// </summary>
        public override System.Windows.Forms.Form LoadInternalForm()
        {
            frmInternalBacnet form = (frmInternalBacnet)GetInternalForm();
            //Lets populate data grid view with the saved objects in protocol components.
            form.UpdateInfo += new EventHandler(UpdateInfoInternal);
            form.ManageMultistateValues += new EventHandler(ManageMultistateValues);
            form.ManageBinaryValues += new EventHandler(ManageBinaryValues);
            form.ManageNotificationClass += new EventHandler(ManageNotificationClass);
            form.ManageCalendars += new EventHandler(ManageCalendars);
            form.ManageSchedulers += new EventHandler(ManageSchedulers);
            form.ManageTrendLogs += new EventHandler(ManageTrendLogs);           
            form.ShowObjectsInfo += new EventHandler(ShowObjectsInfo);
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            form.enabled_stateManager = false;
            return form;
        }

        /// <summary>
        /// Same embedding for the DALI form, whose ECG, port and group events are routed to this
        /// project's handlers.
        /// </summary>
        public override System.Windows.Forms.Form LoadExternalForm()
        {
            frmExternalDali form = (frmExternalDali)GetExternalForm();
            form.ModifyECG += new EventHandler<MyEventArgs>(ModifyDevice);
            form.ModifyPort += new EventHandler<MyEventArgs>(ModifyPort);
            form.CreateECG += new EventHandler<MyEventArgs>(CreateECG);
            form.EnableECG += new EventHandler<MyEventArgs>(EnableDevice);
            form.RemoveECG += new EventHandler<MyEventArgs>(RemoveECG);
            form.EnableGroup += new EventHandler<MyEventArgs>(EnableGroup);
            form.ModifyECGUpdate += new EventHandler<MyEventArgs>(ModifyDeviceUpdate);
            form.InitializePorts += new EventHandler(InitializePorts);
            form.InitializeSinglePort += new EventHandler<MyEventArgs>(InitializeSinglePort);
            form.StopUpdate += new EventHandler<MyEventArgs>(StopUpdate);
            form.FailSignalModeChanged += new EventHandler<MyEventArgs>(UpdateFailSignalMode);
            form.CloneECG += new EventHandler<MyEventArgs>(CloneECG);
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }
        public override System.Windows.Forms.Form LoadExtraMBSForm()
        {
            // The form from mExtraMBS must be a frmInternalBacnet's Modbus counterpart,
            // frmInternalMBS, or this cast throws.
            QuameTix.Protocols.MB.Internal.frmInternalMBS form = (QuameTix.Protocols.MB.Internal.frmInternalMBS)GetExtraForm();
            form.UpdateInfo += new EventHandler(UpdateInfoExtraMBS);
            form.ViewSummary += new EventHandler(ViewMBSSummary);

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            form.ApplyExtraOptions(1, mExtraMBS.FormatExtra);
            return form;
        }
        #endregion
        
        private System.Windows.Forms.Form GetExtraForm()
        {
            return mExtraMBS.GetMyForm();
        }
        #region Checking

        /// <summary>
        /// called this from CheckObjects
        /// Checks the enabled objects for duplicated BAC names and object ids,
        /// then runs the per object check of the BACnet protocol.
        /// </summary>
        /// <param name="firstError"></param>
        /// <returns></returns>
        private string CheckObjects(ref int firstError)
        {
            // Only Active objects take part in the duplicate and per-object checks.
            List<BACNetSrvObject> enobj = mInternal._bacObjects.Where(x => x.Active).ToList();
            IEnumerable<BACNetSrvObject> repeated1;
            IEnumerable<BACNetSrvObject> repeated2;

            //name, type, index, bacId
            repeated1 = enobj.GroupBy(s => s.Name).SelectMany(grp => grp.Skip(1));

            // With autoBacName, a repeated name only fails when the Prefix also matches, so two
            // objects named "Temp" with prefixes "A" and "B" pass. Without autoBacName, any
            // repeated name fails. firstError receives the ConfigID of the second occurrence.
            if (repeated1.Any())
            {
                if (mInternal.autoBacName)
                {
                    repeated2 = enobj.GroupBy(s => new { s.Name, s.Prefix }).SelectMany(grp => grp.Skip(1));
                    if (repeated2.Any())
                    {
                        firstError = repeated2.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = repeated1.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }

            }

            // Skip(1).Take(1) picks the second object of each repeated ObjectID; the first such
            // object found provides firstError.
            repeated1 = enobj.GroupBy(s => s.ObjectID).SelectMany(grp => grp.Skip(1).Take(1));
            if (repeated1.Any())
            {
                firstError = repeated1.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }
            // i is declared outside the try block so that the catch block knows which object was
            // being checked when the exception was thrown.
            int i = 0;
            try
            {
                for (; i < enobj.Count; i++)
                {
                    // "0" means the object passed; any other string is the error text and is
                    // returned at once.
                    string chk = mInternal.CheckProjectObjects(enobj[i], ref firstError);
                    if (chk != "0")
                    {
                        return chk;
                    }
                }
                return "0";
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // Exceptions from the per object check are logged and reported as a message.
                // firstError keeps any value set before the throw, otherwise it points to the
                // object being checked.
                if (firstError == -1 && i < enobj.Count)
                {
                    firstError = enobj[i].ConfigID;
                }
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        private bool CheckLicense()
        {
            return true;
        }



        #endregion

        #endregion

        #region External Communicaion

        /// <summary>
        /// Strips up to two trailing line-end characters, so "abc\r\n" becomes "abc". It then sends
        /// lines that start with "0" to the BACnet parser and all other lines to the DALI parser.
        /// On an exception, id and value are set to -1 and optParam is left as it was.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                if (line.EndsWith("\n") || line.EndsWith("\r")) //Needed because this is also called on data received, where the line ending chars are not removed.
                {
                    line = line.Substring(0, line.Length - 1);
                }
                // The second pass removes the other character of a two-character ending.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }



                if (line.StartsWith("0"))
                {
                    // The BACnet parser takes value before id, the reverse of this method's own
                    // parameter order.
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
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
        /// Column 2 selects the BACnet side and every other column selects DALI; priority is only
        /// passed to the BACnet side. A failure is logged and returns an empty string.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectIndex, string priority = "16")
        {
            string line = "";
            try
            {
                if (columnIndex == 2)
                {
                    line = mInternal.CreateInternalUpdateValueLine(value, objectIndex, priority);
                }
                else
                {
                    line = mExternal.CreateExternalUpdateValueLine(value, objectIndex);
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                // Uses the same column rule as CreateUpdateValueLine: column 2 goes to BACnet,
                // anything else to DALI.
                string line = columnIndex == 2 ? mInternal.CreateInternalAskValueLine(objConfigID) : mExternal.CreateExternalAskValueLine(objConfigID);
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the BACnet request first and the DALI request second. If either one throws, both
        /// entries come back as empty strings.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                return new string[] { mInternal.CreateInternalAskValueLine(objConfigID), mExternal.CreateExternalAskValueLine(objConfigID) };
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return new string[] { "", "" };
            }
        }
        /// <summary>
        /// mInternal reports through two flags what the BACnet form change requires; the needs-save
        /// mark and the grid refresh are raised independently, so both can happen together.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool updateInfo = false;
            bool updateGridView = false;

            mInternal.UpdateInfoInternal(sender, e, ref updateInfo, ref updateGridView);

            if (updateInfo)
            {
                UpdateNeedSave(sender, e);
            }
            if (updateGridView)
            {
                UpdateSignalsGridView("", e);
            }
        }

        #endregion


    }
}
