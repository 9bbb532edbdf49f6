/*
 * Builds the rows of a BACnet server signals grid and reads them back, and keeps each object's
 * indexes in step with the tables they point into. PopulateRow turns one entry of _bacObjects into
 * cells in the column order that InitializeDataColumns and GetInternalCols define, showing -1
 * values as "-". SaveThisRow, ParseLutIndex and ReadNumber turn that text back into the object.
 * The notification-class and state-text cells open selection dialogs from button handlers. When
 * classes or state rows are deleted or reloaded, each affected object is replaced with a copy and
 * its cell text is pushed through UpdateObjectInDataGridView. The rest reads device settings from
 * an XBL node, builds a sorted object-id table and an Excel sheet, and formats or parses
 * signal-viewer lines keyed by hex object ids.
 */
using QuameTix.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Appends one cell per grid column to row for _bacObjects[i], in the same order
        /// GetInternalCols lists the columns, so cell n of the row belongs to column n. Every cell
        /// ends up read-only here; CheckThisRow sets editability by object type. Only the name and
        /// type cells react to forcedName, forceName and forceType.
        /// </summary>
        internal void PopulateRow(ref DataGridViewRow row, int i, External_Protocol externalProtocol, bool forceName = false, bool forceInstance = false, bool forceType = false, string forcedName = "")
        {
            DataGridViewCell newCell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell newTextCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell newComboCell = new DataGridViewComboBoxCell();
            GroupedComboBoxCell newGroupedComboCell = new GroupedComboBoxCell();
            DataGridViewCheckBoxCell newCheckCell = new DataGridViewCheckBoxCell();
            DataGridViewTextButtonCell newTextButtonCell;
            GroupedComboBoxCell newUnitsComboCell;

            // The index column shows ConfigID + 1, and the button handlers subtract 1 from this
            // text to find the object again, so the value doubles as the object's position in
            // _bacObjects. For example, ConfigID 0 shows as "1".
            newCell.Value = (_bacObjects[i].ConfigID + 1).ToString();
            newCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(newCell);
            newCell.ReadOnly = true;

            newCheckCell = new DataGridViewCheckBoxCell();
            newCheckCell.Value = _bacObjects[i].Active;
            newCheckCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(newCheckCell);
            newCheckCell.ReadOnly = true;

            newTextCell = new DataGridViewTextBoxCell();
            newTextCell.Value = _bacObjects[i].Description;
            newTextCell.MaxInputLength = maxBacNameLength;
            row.Cells.Add(newTextCell);
            newTextCell.ReadOnly = autoBacName;
            newTextCell.ReadOnly = true;

            newTextCell = new DataGridViewTextBoxCell();
            // The first matching name wins: a non-empty forcedName, then the bare Name when
            // forceName is set, then Prefix + Name when autoBacName is on, else Name. With Prefix
            // "AV_" and Name "Temp", autoBacName shows "AV_Temp" unless forceName is set.
            if (forcedName != "")
            {
                newTextCell.Value = forcedName;
            }
            else if (forceName)
            {
                newTextCell.Value = _bacObjects[i].Name;
            }
            else if (autoBacName)
            {
                newTextCell.Value = _bacObjects[i].Prefix + _bacObjects[i].Name;
            }
            else
            {
                newTextCell.Value = _bacObjects[i].Name;
            }

            newTextCell.MaxInputLength = maxBacNameLength;
            row.Cells.Add(newTextCell);
            newTextCell.ReadOnly = autoBacName;
            newTextCell.ReadOnly = true;

            newComboCell = new DataGridViewComboBoxCell();
            // The combo is filled with the type list, and its value is the display string of
            // TypeIndex, which CheckThisRow and SaveThisRow parse back with ParseBacType.
            newComboCell = JalvirixBACnet.PopulateTypesComboBox(newComboCell);
            newComboCell.FlatStyle = FlatStyle.Flat;
            newComboCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            newComboCell.Value = JalvirixBACnet.ParseBacTypeString(_bacObjects[i].TypeIndex);
            row.Cells.Add(newComboCell);
            newComboCell.ReadOnly = false;
            if ((_bacObjects[i].IsFixed | forceType))
            {
                newComboCell.ReadOnly = true;
            }
            newComboCell.ReadOnly = true;
            newComboCell.FlatStyle = FlatStyle.Flat;

            newTextCell = new DataGridViewTextBoxCell();
            newTextCell.Value = _bacObjects[i].BacInstance.ToString();
            newTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(newTextCell);
            newTextCell.ReadOnly = false;
            newTextCell.ReadOnly = true;

            // Each row gets its own clone of the shared unitsComboBox cell, so all rows start from
            // the same template and differ only in the value set next.
            newUnitsComboCell = (GroupedComboBoxCell)this.unitsComboBox.Clone();
            newUnitsComboCell.Value = _bacObjects[i].BacUnits.index;
            row.Cells.Add(newUnitsComboCell);
            newUnitsComboCell.ReadOnly = true;

            newTextButtonCell = new DataGridViewTextButtonCell();
            // Notification-class button. The lambda captures the parameter i, which is shared with
            // the state-text handler below. It is reassigned here from the index cell of the first
            // selected cell's row, so after sorting the handler works on the selected object and
            // not on the row it was built for.
            newTextButtonCell.ButtonClickHandler = new EventHandler<TextButton.TextButtonEventArgs>((o, e) =>
            {
                Control ctBox = (Control)o;

                // The clicked control is taken to sit two levels below the grid, so its
                // grandparent is cast to DataGridView.
                DataGridView senderGrid = (DataGridView)ctBox.Parent.Parent;

                // The object that opens the dialog is the row of whichever cell the grid lists
                // first in SelectedCells.
                DataGridViewCell selectedCell = senderGrid.SelectedCells[0];
                DataGridViewRow selectedRow = senderGrid.Rows[selectedCell.RowIndex];

                i = Convert.ToInt32(selectedRow.Cells[0].Value.ToString()) - 1;

                BACNetSrvObject tempBACNetSrvObject = new BACNetSrvObject();
                tempBACNetSrvObject = _bacObjects[i];

                List<BACNetSrvObject> tempBACNetSrvObjectCollection = new List<BACNetSrvObject>();


                //Multiple selection of cells
                foreach (DataGridViewCell dataGridViewCell in senderGrid.SelectedCells)
                {
                    // The dialog opens only when every selected cell is in the notification-class
                    // column. Otherwise the handler returns without setting Handled.
                    if (dataGridViewCell.ColumnIndex != COL_NC)
                    {
                        return;
                    }
                    // The row's index label is turned back into a position in _bacObjects, so the
                    // grid may be sorted in any order.
                    tempBACNetSrvObjectCollection.Add(_bacObjects[Convert.ToInt32(senderGrid.Rows[dataGridViewCell.RowIndex].Cells[0].Value.ToString()) - 1]);
                }
                // Every selected object must have the same type as the first one. A mismatch
                // returns before the dialog opens, so settings are applied only across objects of
                // one type.
                foreach (BACNetSrvObject item in tempBACNetSrvObjectCollection)
                {
                    if (item.TypeIndex != tempBACNetSrvObject.TypeIndex)
                    {
                        return;
                    }
                }

                // The dialog receives the first selected object and _NCList, and only a
                // DialogResult of OK writes anything back.
                using (frmNCSelection frmNCSelection = new frmNCSelection(tempBACNetSrvObject, _NCList))
                {
                    frmNCSelection.ShowDialog();
                    if (frmNCSelection.DialogResult == DialogResult.OK)
                    {
                        _bacObjects[i] = frmNCSelection.ModifiedObject;

                        //Impose NC parameters to the rest of the selection
                        for (int indexOfCells = 0; indexOfCells < tempBACNetSrvObjectCollection.Count; indexOfCells++)
                        {
                            // ConfigID is used as the list position here, the same position the
                            // index column encodes as ConfigID + 1. CopyNCParams changes each
                            // selected object in place and stores it back. Each object keeps its
                            // own name, type and instance and takes the dialog's notification,
                            // limit and alarm settings.
                            int storedObjectArrayPosition = tempBACNetSrvObjectCollection[indexOfCells].ConfigID;
                            _bacObjects[storedObjectArrayPosition] = CopyNCParams(frmNCSelection.ModifiedObject, tempBACNetSrvObjectCollection[indexOfCells]);
                        }                        

                        // The cell text follows the rule used across the grid: -1 means no
                        // notification class and shows as "-", and any other value shows as its
                        // number, which ParseLutIndex reads back on save.
                        if (frmNCSelection.ModifiedObject.NotificationIndex == -1)
                        {
                            e.Text = "-";
                        }
                        else
                        {
                            e.Text = frmNCSelection.ModifiedObject.NotificationIndex.ToString();
                        }

                        UpdateNeedSave("", e);
                    }
                }
                // Handled is set whether or not OK was pressed, but not on the early returns
                // above.
                e.Handled = true;
            });

            if (_bacObjects[i].NotificationIndex == -1)
            {
                newTextButtonCell.Value = "-";
            }
            else
            {
                newTextButtonCell.Value = _bacObjects[i].NotificationIndex.ToString();
            }

            row.Cells.Add(newTextButtonCell);
            newTextButtonCell.ReadOnly = true;

            //Text mapping button
            newTextButtonCell = new DataGridViewTextButtonCell();
            // State-text button. Multistate objects choose from _multiStateValues and binary
            // objects from _binaryStateValues. For any other type nothing happens and Handled
            // stays unset.
            newTextButtonCell.ButtonClickHandler = new EventHandler<TextButton.TextButtonEventArgs>((o, e) =>
            {
                Control ctBox = (Control)o;

                DataGridView senderGrid = (DataGridView)ctBox.Parent.Parent;

                DataGridViewCell selectedCell = senderGrid.SelectedCells[0];
                DataGridViewRow selectedRow = senderGrid.Rows[selectedCell.RowIndex];

                i = Convert.ToInt32(selectedRow.Cells[0].Value.ToString()) - 1;

                BACNetSrvObject tempBACNetSrvObject = new BACNetSrvObject();
                tempBACNetSrvObject = _bacObjects[i];

                if (JalvirixBACnet.ObjectIsMultistate(tempBACNetSrvObject))
                {
                    // The dialog gets a list made from the state table, plus the current position
                    // parsed from the cell text. "2: Off; On" preselects 2, and "-" passes -1.
                    using (frmMultiStateSelectorText frmMultiStateSelectorText = new frmMultiStateSelectorText(_multiStateValues.ToList(), ParseLutIndex(e.Text)))
                    {
                        frmMultiStateSelectorText.ShowDialog();
                        if (frmMultiStateSelectorText.SelectedIndex != -1)   //Enter index selected in the form
                        {
                            // A result of 255 clears the selection to "-". A result of -1 (nothing
                            // chosen) leaves the text as it was.
                            if (frmMultiStateSelectorText.SelectedIndex == 255)
                            {
                                e.Text = "-";
                            }
                            else
                            {
                                // The text is "index: first text; second text", with "(...)"
                                // appended when the entry has more than two states, as in "3: Low;
                                // Medium(...)". Only the cell text changes in this handler;
                                // _bacObjects is not touched, and SaveThisRow recovers LutIndex
                                // from the number before the colon.
                                e.Text = frmMultiStateSelectorText.SelectedIndex.ToString() + ": " + this._multiStateValues[frmMultiStateSelectorText.SelectedIndex].TextsList[0] + "; " + this._multiStateValues[frmMultiStateSelectorText.SelectedIndex].TextsList[1];
                                if (_multiStateValues[frmMultiStateSelectorText.SelectedIndex].ElementsCount > 2)
                                {
                                    e.Text += "(...)";
                                }
                            }
                        }
                        e.Handled = true;
                    }

                }

                else if (JalvirixBACnet.ObjectIsBinary(tempBACNetSrvObject))
                {
                    using (frmBinaryStateSelector frmBinaryStateSelector = new frmBinaryStateSelector(_binaryStateValues.ToList(), ParseLutIndex(e.Text)))
                    {
                        frmBinaryStateSelector.ShowDialog();
                        if (frmBinaryStateSelector.SelectedIndex != -1)   //Enter index selected in the form
                        {
                            if (frmBinaryStateSelector.SelectedIndex == 255)
                            {
                                e.Text = "-";
                            }
                            else
                            {
                                // Binary entries always show their active and inactive texts, with
                                // no "(...)" suffix.
                                e.Text = frmBinaryStateSelector.SelectedIndex.ToString() + ": " + this._binaryStateValues[frmBinaryStateSelector.SelectedIndex].ActiveText + "; " + this._binaryStateValues[frmBinaryStateSelector.SelectedIndex].InactiveText;
                            }
                        }
                        e.Handled = true;
                    }
                }
            });


            // The initial text uses the same format the handlers produce. An object that is
            // neither multistate nor binary, with an index other than -1, gets no value here.
            if (_bacObjects[i].LutIndex == -1)
            {
                newTextButtonCell.Value = "-";
            }
            else if (JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]))
            {
                newTextButtonCell.Value = _bacObjects[i].LutIndex.ToString() + ": " + _multiStateValues[_bacObjects[i].LutIndex].TextsList[0] + "; " + _multiStateValues[_bacObjects[i].LutIndex].TextsList[1];
                if (_multiStateValues[_bacObjects[i].LutIndex].ElementsCount > 2)
                {
                    newTextButtonCell.Value += "(...)";
                }
            }
            else if (JalvirixBACnet.ObjectIsBinary(_bacObjects[i]))
            {
              newTextButtonCell.Value  = _bacObjects[i].LutIndex.ToString() + ": " + _binaryStateValues[_bacObjects[i].LutIndex].ActiveText + "; " + _binaryStateValues[_bacObjects[i].LutIndex].InactiveText;
            }

            row.Cells.Add(newTextButtonCell);
            newTextButtonCell.ReadOnly = true;

            //Number of states
            newTextCell = new DataGridViewTextBoxCell();
            // Number of states, relinquish default and COV increment all show -1 as "-", and
            // ReadNumber maps "-" or empty text back to -1 in SaveThisRow.
            newTextCell.Value = ParseNumOfstatesFromString(_bacObjects[i].StatesCount);
            newTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(newTextCell);
            newTextCell.ReadOnly = true;


            //Relinquish default
            newTextCell = new DataGridViewTextBoxCell();
            newTextCell.Value = ParseRDFromString(_bacObjects[i].RelinquishDefault);
            newTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(newTextCell);
            newTextCell.ReadOnly = true;

            //COV increment
            newTextCell = new DataGridViewTextBoxCell();
            newTextCell.Value = ParseCOVFromString(_bacObjects[i].Cov);
            newTextCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(newTextCell);
            newTextCell.ReadOnly = true;

            
        }

        /// <summary>
        /// Copies the notification, event, limit, alarm, fault and feedback fields from srcObject
        /// onto dstObject and returns dstObject itself, not a copy, so every holder of that
        /// reference sees the change. Name, type, instance, LutIndex and the other fields are left
        /// as they were.
        /// </summary>
        private BACNetSrvObject CopyNCParams(BACNetSrvObject srcObject, BACNetSrvObject dstObject)
        {
            dstObject.NotificationIndex = srcObject.NotificationIndex;
            dstObject.IsEvent = srcObject.IsEvent;
            dstObject.NotificationTimeDelay = srcObject.NotificationTimeDelay;
            dstObject.EventEnabled = srcObject.EventEnabled;
            dstObject.HighLimit = srcObject.HighLimit;
            dstObject.LowLimit = srcObject.LowLimit;
            dstObject.DeadBand = srcObject.DeadBand;
            dstObject.LowLimitEnabled = srcObject.LowLimitEnabled;
            dstObject.HighLimitEnabled = srcObject.HighLimitEnabled;
            dstObject.AlarmValueActive = srcObject.AlarmValueActive;
            dstObject.AlarmValuesId = srcObject.AlarmValuesId;
            dstObject.FaultValuesId = srcObject.FaultValuesId;
            dstObject.AlarmValues = srcObject.AlarmValues;
            dstObject.FaultValues = srcObject.FaultValues;
            dstObject.FeedbackValue = srcObject.FeedbackValue;

            return dstObject;
        }

        /// <summary>
        /// Sets the notification class to -1 for each object whose NotificationIndex appears in
        /// deletedNC, keeps all other values, and refreshes the NC cell of every object. These
        /// values are not shifted like state-text indexes, because GetNCIndex matches them against
        /// each class's bacInstance: they are instance numbers, not list positions.
        /// </summary>
        public void DeleteNCIdx(List<int> deletedNC)
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                // The entry is replaced with a new object built by the copy constructor and then
                // changed, so the old object's NotificationIndex stays as it was.
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                tempobj.NotificationIndex = CalculateNCTIndexAfterDeleting(tempobj.NotificationIndex, deletedNC);
                _bacObjects[index] = tempobj;

                // The grid is updated through UpdateObjectInDataGridView. A CellModificationModel
                // is passed as the sender, carrying the column, the object's ConfigID and the new
                // text.
                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_NC;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                if (tempobj.NotificationIndex == -1)
                {
                    cellModificationModel.NewValue = "-";
                }
                else
                {
                    cellModificationModel.NewValue = tempobj.NotificationIndex.ToString();
                }
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }

        /// <summary>
        /// After _NCList changes, keeps each object's notification class only if some class still
        /// has that bacInstance, otherwise sets it to -1, and refreshes every NC cell the same way
        /// DeleteNCIdx does. For example, NotificationIndex 4 with classes of instance 1 and 2
        /// becomes -1 and shows "-".
        /// </summary>
        internal void UpdateAllNCIndexes()
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                tempobj.NotificationIndex = GetNCIndex(tempobj.NotificationIndex);
                _bacObjects[index] = tempobj;

                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_NC;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                if (tempobj.NotificationIndex == -1)
                {
                    cellModificationModel.NewValue = "-";
                }
                else
                {
                    cellModificationModel.NewValue = tempobj.NotificationIndex.ToString();
                }
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }

        /// <summary>
        /// Revalidates every LutIndex against the current state tables through GetMapIndex and
        /// rewrites the state-text cell. An object that is neither multistate nor binary, with an
        /// index other than -1, gets an empty string rather than "-".
        /// </summary>
        internal void UpdateAllMAPIndexes()
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                tempobj.LutIndex = GetMapIndex(tempobj);
                _bacObjects[index] = tempobj;

                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_MAPVALUE;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                if (tempobj.LutIndex == -1)
                {
                    cellModificationModel.NewValue = "-";
                }
                else if (JalvirixBACnet.ObjectIsMultistate(tempobj))
                {
                    cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _multiStateValues[tempobj.LutIndex].TextsList[0].ToString() + "; " + _multiStateValues[tempobj.LutIndex].TextsList[1].ToString();
                    if (_multiStateValues[tempobj.LutIndex].ElementsCount > 2)
                    {
                        cellModificationModel.NewValue += "(...)";
                    }
                }
                else if (JalvirixBACnet.ObjectIsBinary(tempobj))
                {
                    cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _binaryStateValues[tempobj.LutIndex].ActiveText + "; " + _binaryStateValues[tempobj.LutIndex].InactiveText;
                }
                else
                {
                    cellModificationModel.NewValue = "";
                }
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }

        /// <summary>
        /// -1 passes straight through. A state-text index is kept only if the matching state table
        /// has that position, and otherwise becomes -1.
        /// </summary>
        private int GetMapIndex(BACNetSrvObject obj)
        {
            if (obj.LutIndex == -1) return -1;
            if (JalvirixBACnet.ObjectIsMultistate(obj))
            {
                return obj.LutIndex < _multiStateValues.Count() ? obj.LutIndex : -1;
            }
            if (JalvirixBACnet.ObjectIsBinary(obj))
            {
                return obj.LutIndex < _binaryStateValues.Count() ? obj.LutIndex : -1;
            }
            return obj.LutIndex;
        }

        /// <summary>
        /// Returns currentNC if some entry of _NCList has that bacInstance, else -1. A value of -1
        /// returns at once without a search, and an empty _NCList turns every value into -1.
        /// </summary>
        private int GetNCIndex(int currentNC)
        {
            if (currentNC == -1) return -1;

            if (_NCList.FindIndex(x => x.bacInstance == currentNC) > -1)
            {
                return currentNC;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 when ncIndex is -1 or equals any deleted value, and otherwise returns ncIndex
        /// unchanged; an empty list returns the input as is. For example, with deletedNC [1, 3], an
        /// index of 3 gives -1 and an index of 2 gives 2.
        /// </summary>
        private int CalculateNCTIndexAfterDeleting(int ncIndex, List<int> deletedNC)
        {
            for (int i = 0; i < deletedNC.Count; i++)
            {
                if (ncIndex == -1 || ncIndex == deletedNC[i])
                {
                    return -1;
                }
            }
            return ncIndex;
        }

        /// <summary>
        /// Maps a position in a state table to its position after rows are removed: -1 or a deleted
        /// position gives -1, and each deleted row below it moves it down by one. Each comparison
        /// uses the index already shifted by earlier entries, so rowsDeleted must be in descending
        /// order. With [3, 1], an index of 4 goes to 3 and then to 2, its new place once rows 1 and
        /// 3 are gone, and an index of 3 gives -1.
        /// </summary>
        private int CalculateLUTIndexAfterDeleting(int lutIndex, List<int> rowsDeleted)
        {
            for (int i = 0; i < rowsDeleted.Count; i++)
            {
                if (lutIndex == -1 || lutIndex == rowsDeleted[i])
                {
                    return -1;
                }
                else if (lutIndex > rowsDeleted[i])
                {
                    lutIndex--;
                }
            }
            return lutIndex;
        }

        /// <summary>
        /// Rebuilds _bacObjectIdTable from scratch with one entry per enabled object, error signal,
        /// notification class, calendar, schedule and trend log, then sorts it by objectID. Only
        /// enabled objects and error signals carry an external id, and only error signals are
        /// marked virtual; the other four kinds use -1 as external id.
        /// </summary>
        internal void FillBacOnbjectAuxTable()
        {
            _bacObjectIdTable = new List<BACNetObjectIDStruct>();

            foreach (BACNetSrvObject bacnetObject in _enabledBacObjects)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = bacnetObject.ObjectID;
                tempStruct.externalID = bacnetObject.ExternalID;
                tempStruct.isVirtual = false;
                tempStruct.isGeneral = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BACNetSrvObject bacnetObject in _errorSignals)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = bacnetObject.ObjectID;
                tempStruct.externalID = bacnetObject.ExternalID;
                tempStruct.isVirtual = true;
                tempStruct.isGeneral = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (NotificationClassObject item in _NCList)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.objectID;
                tempStruct.externalID = -1; 
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BACCalendar item in _calendars)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectID;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BacSchedule item in _schedulers)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectID;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BacTrendLog item in _trendLogs)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectId;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            // OrderBy is a stable sort, so entries with equal objectID keep the order in which
            // they were added.
            _bacObjectIdTable = _bacObjectIdTable.OrderBy(x => x.objectID).ToList();
        }

        /// <summary>
        /// After rows are removed from one state table, shifts the LutIndex of the objects that use
        /// that table and refreshes their state-text cells. isBinary picks the table: false
        /// re-indexes multistate objects against _multiStateValues, and true re-indexes binary
        /// objects against _binaryStateValues. Objects of the other kind are left untouched. The
        /// table must already have lost its rows, since the shifted index is used to read the new
        /// text from it, and rowsDeleted follows the ordering rule of
        /// CalculateLUTIndexAfterDeleting.
        /// </summary>
        public void DeleteStateIndex(List<int> rowsDeleted, bool isBinary = false)
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                if (!isBinary && JalvirixBACnet.ObjectIsMultistate(_bacObjects[index]))
                {
                    BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                    tempobj.LutIndex = CalculateLUTIndexAfterDeleting(tempobj.LutIndex, rowsDeleted);
                    _bacObjects[index] = tempobj;

                    EventHandler eventHandler = UpdateObjectInDataGridView;
                    CellModificationModel cellModificationModel = new CellModificationModel();
                    cellModificationModel.ColIndex = COL_MAPVALUE;
                    cellModificationModel.ObjIndex = tempobj.ConfigID;
                    if (tempobj.LutIndex == -1)
                    {
                        cellModificationModel.NewValue = "-";
                    }
                    else
                    {
                        cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _multiStateValues[tempobj.LutIndex].TextsList[0].ToString() + "; " + _multiStateValues[tempobj.LutIndex].TextsList[1].ToString();
                        if (_multiStateValues[tempobj.LutIndex].ElementsCount > 2)
                        {
                            cellModificationModel.NewValue += "(...)";
                        }
                    }
                    eventHandler.Invoke(cellModificationModel, new EventArgs());
                }
                else if (isBinary && JalvirixBACnet.ObjectIsBinary(_bacObjects[index]))
                {
                    BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                    tempobj.LutIndex = CalculateLUTIndexAfterDeleting(tempobj.LutIndex, rowsDeleted);
                    _bacObjects[index] = tempobj;

                    EventHandler eventHandler = UpdateObjectInDataGridView;
                    CellModificationModel cellModificationModel = new CellModificationModel();
                    cellModificationModel.ColIndex = COL_MAPVALUE;
                    cellModificationModel.ObjIndex = tempobj.ConfigID;
                    if (tempobj.LutIndex == -1)
                    {
                        cellModificationModel.NewValue = "-";
                    }
                    else
                    {
                        cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _binaryStateValues[tempobj.LutIndex].ActiveText + "; " + _binaryStateValues[tempobj.LutIndex].InactiveText;
                    }
                    eventHandler.Invoke(cellModificationModel, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Builds an eight-character binary string whose first character is the most significant
        /// bit: the low limit gives "10000000" (128), the high limit "01000000" (64), and both give
        /// 192. The int comes back as the four bytes from BitConverter in the machine's byte order,
        /// so on a little-endian machine the flags sit in the first byte.
        /// </summary>
        internal byte[] GetLimitEnableByte(bool highLimitEnabled, bool lowLimitEnabled)
        {
            char[] bitmask = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };
            if (lowLimitEnabled)
            {
                bitmask[0] = '1';
            }
            if (highLimitEnabled)
            {
                bitmask[1] = '1';
            }

            return BitConverter.GetBytes(Convert.ToInt32(new string(bitmask), 2));
        }

        /// <summary>
        /// A value of -1 is the not-set marker and shows as "-". Other values use ToString in the
        /// current culture, which ReadNumber parses back the same way.
        /// </summary>
        private object ParseCOVFromString(float cov)
        {
            if (cov == -1)
            {
                return "-";
            }
            else
            {
                return cov.ToString();
            }
        }

        /// <summary>
        /// Uses the same "-" rule as ParseCOVFromString, applied to the relinquish default.
        /// </summary>
        private object ParseRDFromString(float rd)
        {
            if (rd == -1)
            {
                return "-";
            }
            else
            {
                return rd.ToString();
            }
        }

        /// <summary>
        /// Uses the same -1 to "-" rule as the float columns; ReadNumber(int) reads it back.
        /// </summary>
        private string ParseNumOfstatesFromString(int numstates)
        {
            if(numstates == -1)
            {
                return "-";
            }
            else
            {
                return numstates.ToString();
            }
        }

        /// <summary>
        /// Creates a new form on every call and keeps it in _myForm, replacing any earlier one.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalBacnetRouter();

            return _myForm;
        }

        /// <summary>
        /// The column order here matches the order in which PopulateRow adds cells. The fields are
        /// created in InitializeDataColumns, which has to run before this list is built.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            var colList = new List<DataGridViewColumn>
            {
                ch_number,
                ch_active,
                ch_description,
                ch_bacName,
                ch_bacType,
                ch_bacID,
                ch_units,
                ch_nc,
                ch_map,
                ch_numStates,
                ch_relDefault,
                ch_covIncrement
        };

            return colList;
        }


        public void InitializeDataColumns()
        {
            // Three template cells are shared: newCell serves every text-like column including the
            // two button columns, newComboCell serves units, and newCheckCell serves the active
            // column.
            DataGridViewCell newCell = new DataGridViewTextBoxCell();
            DataGridViewCell newComboCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell newCheckCell = new DataGridViewCheckBoxCell();

            //--------- Create Columns-----------

            ch_number = new DataGridViewColumn();
            ch_number.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_number.Name = Properties.Resources.bacnet_index;
            ch_number.Width = 35;
            ch_number.ReadOnly = true;
            ch_number.CellTemplate = newCell;
            ch_number.ToolTipText = Properties.Resources.bacnet_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = newCheckCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.bacnet_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            // Description, notification class, state text, number of states, relinquish default
            // and COV increment start hidden. The index, active, name, type, instance and units
            // columns start visible.
            ch_description.Visible = false;
            ch_description.CellTemplate = newCell;
            ch_description.ToolTipText = Properties.Resources.bacnet_descriptionTooltip;

            ch_bacID = new DataGridViewColumn();
            ch_bacID.Name = Properties.Resources.bacnet_instance;
            ch_bacID.Width = 70;
            ch_bacID.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacID.ReadOnly = false;
            ch_bacID.CellTemplate = newCell;
            ch_bacID.ToolTipText = Properties.Resources.bacnet_instanceTooltip;

            ch_bacName = new DataGridViewColumn();
            ch_bacName.Name = Properties.Resources.bacnet_name;
            ch_bacName.Width = 120;
            ch_bacName.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacName.CellTemplate = newCell;
            ch_bacName.ReadOnly = false;
            ch_bacName.ToolTipText = Properties.Resources.bacnet_nameTooltip;
            // With autoBacName the name is built from the prefix, so the whole column is
            // read-only; CheckThisRow applies the same flag to each name cell.
            if (autoBacName) { ch_bacName.ReadOnly = true; }

            ch_bacType = new DataGridViewColumn();
            ch_bacType.Name = Properties.Resources.bacnet_type;
            ch_bacType.Width = 65;
            ch_bacType.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacType.CellTemplate = newCell;
            ch_bacType.ReadOnly = false;
            ch_bacType.ToolTipText = Properties.Resources.bacnet_typeTooltip;

            ch_units = new GroupedComboBoxColumn();

            ch_units.Name = Properties.Resources.bacnet_units;
            ch_units.Width = 150;
            ch_units.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_units.CellTemplate = newComboCell;
            ch_units.ReadOnly = false;
            ch_units.ToolTipText = Properties.Resources.bacnet_unitsTooltip;

            ch_nc = new DataGridViewTextButtonColumn();
            ch_nc.Name = Properties.Resources.bacnet_nc;
            ch_nc.Width = 100;
            ch_nc.Visible = false;
            ch_nc.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_nc.ReadOnly = false;
            ch_nc.CellTemplate = newCell;
            ch_nc.ToolTipText = Properties.Resources.bacnet_ncTooltip;

            ch_map = new DataGridViewTextButtonColumn();
            ch_map.Name = Properties.Resources.bacnet_stateText;
            ch_map.Width = 100;
            ch_map.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_map.CellTemplate = newCell;
            ch_map.ReadOnly = false;
            ch_map.Visible = false;
            ch_map.ToolTipText = Properties.Resources.bacnet_stateTextTooltip;

            ch_numStates = new DataGridViewColumn();
            ch_numStates.Name = Properties.Resources.bacnet_numStates;
            ch_numStates.Width = 80;
            ch_numStates.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_numStates.ReadOnly = false;
            ch_numStates.Visible = false;
            ch_numStates.CellTemplate = newCell;
            ch_numStates.ToolTipText = Properties.Resources.bacnet_numStates_tooltip;

            ch_relDefault = new DataGridViewColumn();
            ch_relDefault.Name = Properties.Resources.bacnet_relinquish;
            ch_relDefault.Width = 80;
            ch_relDefault.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_relDefault.ReadOnly = false;
            ch_relDefault.Visible = false;
            ch_relDefault.CellTemplate = newCell;
            ch_relDefault.ToolTipText = Properties.Resources.bacnet_relinquish_tooltip;

            ch_covIncrement = new DataGridViewColumn();
            ch_covIncrement.Name = Properties.Resources.bacnet_covIncrement;
            ch_covIncrement.Width = 80;
            ch_covIncrement.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_covIncrement.ReadOnly = false;
            ch_covIncrement.Visible = false;
            ch_covIncrement.CellTemplate = newCell;
            ch_covIncrement.ToolTipText = Properties.Resources.bacnet_covIncrement_tooltip;
        }


        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }

        /// <summary>
        /// Returns the same _myPrefix as GetPrefix.
        /// </summary>
        public string GetSecondaryPrefix()
        {
            return _myPrefix;
        }
    }
}

namespace QuameTix.Protocols.BAC.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using ClosedXML.Excel;
    using System.Windows.Forms;

    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Input objects can't be written and every other type can; index is a position in
        /// _bacObjects.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (JalvirixBACnet.ObjectIsInput(_bacObjects[index]))
                    return false;
            return true;
        }

        /// <summary>
        /// Returns true for the columns whose text is a number or "-": index, instance, COV
        /// increment, relinquish default and number of states.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_CONFIGID)
                return true;
            if (index == COL_BACID)
                return true;
            if (index == COL_COVINCREMENT)
                return true;
            if (index == COL_RELDEFAULT)
                return true;
            if (index == COL_NUMSTATES)
                return true;
            return false;

        }

        /// <summary>
        /// Turns cell text back into an index: "-" gives -1, and otherwise the part before the
        /// first colon is read as an integer. So "2: Off; On" gives 2, and a plain "5" from the
        /// notification-class cell gives 5. Text with no leading number makes Convert.ToInt32 throw
        /// a FormatException.
        /// </summary>
        private Int32 ParseLutIndex(string v)
        {
            if (v == "-")
                return -1;
            else
                return Convert.ToInt32(v.Split(':')[0]);
        }

        /// <summary>
        /// Sets which cells of an edited row can be typed in, by the row's object type, the way
        /// PopulateRow builds them. Values are checked cell by cell in CheckAllowedValue.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // The type cell holds the type's display text, which is parsed back to a BacnetType.
            // The index cell stays read-only, since its text is how the handlers find the object
            // again.
            BacnetType type = (BacnetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[COL_BACTYPE].Value.ToString());
            dataGridViewRow.Cells[COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[COL_BACNAME].ReadOnly = autoBacName;
            // Units belong to analog objects, state texts to binary and multistate ones.
            dataGridViewRow.Cells[COL_UNITS].ReadOnly = !JalvirixBACnet.TypeIsAnalog(type);
            dataGridViewRow.Cells[COL_MAPVALUE].ReadOnly = JalvirixBACnet.TypeIsAnalog(type);
            return dataGridViewRow;
        }

        /// <summary>
        /// Stores the internal cells of a signals row into the object at index. The object's own
        /// config id, map and conversions are kept; the object id follows the new type and
        /// instance.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // The method works on a copy and swaps it in at the end, so _bacObjects[rowIndex] is
            // replaced only once every cell has parsed. A failing conversion throws and leaves the
            // stored object as it was.
            BACNetSrvObject temp = new BACNetSrvObject(_bacObjects[rowIndex]);

            temp.Active = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);
            temp.Description = tempDataRow.Cells[COL_DESCRIPTION].Value == null ? "" : tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            // With autoBacName the cell shows Prefix + Name, so reading it back would add the
            // prefix a second time; the stored Name is kept instead.
            if (!autoBacName)
                temp.Name = tempDataRow.Cells[COL_BACNAME].Value == null ? "" : tempDataRow.Cells[COL_BACNAME].Value.ToString();
            temp.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(tempDataRow.Cells[COL_BACTYPE].Value.ToString());
            temp.BacInstance = Convert.ToInt32(tempDataRow.Cells[COL_BACID].Value.ToString());
            temp.BacUnits = JalvirixBACnet.GetUnitsFromFullString(Convert.ToString(tempDataRow.Cells[COL_UNITS].Value));
            // The NC and state-text cells both go through ParseLutIndex: "-" becomes -1 and "2:
            // Off; On" becomes 2.
            temp.NotificationIndex = ParseLutIndex(tempDataRow.Cells[COL_NC].Value.ToString());
            temp.LutIndex = ParseLutIndex(tempDataRow.Cells[COL_MAPVALUE].Value.ToString());
            temp.StatesCount = ReadNumber(tempDataRow.Cells[COL_NUMSTATES].Value, -1);
            temp.RelinquishDefault = ReadNumber(tempDataRow.Cells[COL_RELDEFAULT].Value, -1f);
            temp.Cov = ReadNumber(tempDataRow.Cells[COL_COVINCREMENT].Value, -1f);
            // ObjectID is recomputed so that it follows any change of type or instance.
            temp.ObjectID = JalvirixBACnet.GetObjectID(temp.TypeIndex, temp.BacInstance);

            _bacObjects[rowIndex] = temp;
        }

        /// <summary>
        /// A grid number cell: "-" (not set) gives notSet, anything else is read in the current
        /// culture, as the grid shows it.
        /// </summary>
        private static int ReadNumber(object cellValue, int notSet)
        {
            // A null cell converts to "" and so also gives notSet.
            string text = Convert.ToString(cellValue);
            return (text == "-" || text == "") ? notSet : Convert.ToInt32(text);
        }

        /// <summary>
        /// Float version of ReadNumber: "-" and empty text give notSet, and text that is not a
        /// number in the current culture throws.
        /// </summary>
        private static float ReadNumber(object cellValue, float notSet)
        {
            string text = Convert.ToString(cellValue);
            return (text == "-" || text == "") ? notSet : Convert.ToSingle(text);
        }

        /// <summary>
        /// Reads back the router's device settings from its XBL node, the tags CreateInternalXBLNode
        /// writes: name, instance, the BACnet/IP, MS/TP and router children.
        /// </summary>
        internal void UpdateBACNetParametersFromXBL(XblNode bacXBL)
        {
            // Only tags 1, 4, 5, 6 and 7 are read. Any setting whose tag is absent from the node
            // keeps its previous value.
            foreach (XblElement e in bacXBL.Items)
            {
                switch (e.tagId)
                {
                    case 1: //Device Name
                        devName = XBLParser.ConvertByteArrayFixedToString(e.rawContent);
                        break;

                    case 4: //Device instance, big-endian
                        // The content is cloned before Array.Reverse so the node's own bytes stay
                        // in stored order. BitConverter reads in machine order, so on a
                        // little-endian machine the stored bytes 00 00 01 00 reverse to 00 01 00
                        // 00 and give 256.
                        byte[] inst = (byte[])e.rawContent.Clone();
                        Array.Reverse(inst);
                        devInstance = (int)BitConverter.ToUInt32(inst, 0);
                        break;

                    case 5: //BACnet/IP
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            if (p.tagId == 1)
                                udpPort = BitConverter.ToUInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0);
                            else if (p.tagId == 5)
                                isBBMD = BitConverter.ToBoolean(p.rawContent, 0);
                            else if (p.tagId == 6)
                                _BDTTable = JalvirixBACnet.ExtractBDTInfoFromXBL(p.rawContent);
                        }
                        break;

                    case 6: //MS/TP
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            // Each MS/TP setting is a single byte, taken from the first byte of
                            // its tag.
                            if (p.tagId == 1)
                                maxMasters = p.rawContent[0];
                            else if (p.tagId == 2)
                                maxInfoFrames = p.rawContent[0];
                            else if (p.tagId == 3)
                                macAddress = p.rawContent[0];
                            else if (p.tagId == 4)
                                baudRate = p.rawContent[0];
                        }
                        break;

                    case 7: //Router: network numbers, big-endian
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            // Every child of the router node is read as a two-byte big-endian
                            // number before its tag is checked, so each child needs at least two
                            // bytes of content.
                            ushort number = BitConverter.ToUInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0);
                            if (p.tagId == 1)
                                mstpNetNumber = number;
                            else if (p.tagId == 2)
                                ipNetNumber = number;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the grid positions of the index, description, name, type and instance columns, each
        /// shifted by offset, to the caller's list.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_BACNAME + offset);
            visibleCols.Add(COL_BACTYPE + offset);
            visibleCols.Add(COL_BACID + offset);
        }

        /// <summary>
        /// Adds a "BACnet Server" sheet listing every unit name. The bold header "Units" goes in
        /// A1, then the combo items run from row 2 down, so n units fill rows 2 to n + 1.
        /// </summary>
        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            IXLWorksheet wsGlobal = wb.Worksheets.Add("BACnet Server");
            wsGlobal.Cell(1, 1).Value = "Units";
            wsGlobal.Cell(1, 1).Style.Font.Bold = true;
            wsGlobal.Cell(1, 1).WorksheetColumn().Width = 100;

            DataGridViewComboBoxCell comboUnitsCell = new DataGridViewComboBoxCell();
            comboUnitsCell = JalvirixBACnet.PopulateUnitsComboBox(comboUnitsCell);
            for(int i = 0; i < comboUnitsCell.Items.Count; i++)
                wsGlobal.Cell(i + 2, 1).Value = comboUnitsCell.Items[i];

            return wsGlobal;
        }

        /// <summary>
        /// Reads a value line of the form prefix:hexid=value;...;extra. The hex id after the first
        /// colon is looked up among enabled objects and then error signals, and id receives the
        /// matching object's ConfigID; with no match, id is left as it was. A value of "f" becomes
        /// 255; otherwise the text before the first ';' is read with the invariant culture.
        /// optParam1 is set only when there are exactly three ';' parts, so "x:0000000A=21.5;a;7"
        /// gives object id 10, value 21.5 and optParam1 7.
        /// </summary>
        internal void ParseInternalChangeOfValue(string line, ref double value, ref int id, ref Int32 optParam1)
        {

            string[] tokens = line.Split('=');
            int objectID = int.Parse(tokens[0].Split(':')[1], NumberStyles.HexNumber);
            BACNetSrvObject obj = _enabledBacObjects.FirstOrDefault(x => x.ObjectID == objectID);

            if (obj != null)
            {
                id = obj.ConfigID;
            }
            else if (_errorSignals != null)
            {
                obj = _errorSignals.FirstOrDefault(x => x.ObjectID == objectID);
                if(obj!=null)
                    id = obj.ConfigID;
            }

            if (tokens[1] == "f")
            {
                value = 255;
            }
            else
            {
                value = float.Parse(tokens[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
            }

            if (tokens[1].Split(';').Length == 3)
            {
                optParam1 = Convert.ToInt32(tokens[1].Split(';')[2]);
            }
        }

        /// <summary>
        /// Builds an update line for the object whose ConfigID is objConfigID, looked up among
        /// enabled objects and then error signals. The line is "0", then the prefix, a colon, and
        /// the text from CreateSignalViewerLineNoPrefix.
        /// </summary>
        internal string CreateInternalUpdateValueLine(string value, int objConfigID, string priority)
        {

            string aux = "";

            BACNetSrvObject objectSignal = _enabledBacObjects.FirstOrDefault(x => x.ConfigID == objConfigID);

            if (objectSignal != null)
                aux = JalvirixBACnet.CreateSignalViewerLineNoPrefix(objectSignal, value, priority);
            else if (_errorSignals != null)
            {
                objectSignal = _errorSignals.FirstOrDefault(x => x.ConfigID == objConfigID);
                if (objectSignal != null)
                    aux = JalvirixBACnet.CreateSignalViewerLineNoPrefix(objectSignal, value, priority);
            }
            // An empty result means no matching object, and no prefix is added.
            if (aux == "")
                return ("");

            return ("0" + _myPrefix + ":" + aux);
        }

        /// <summary>
        /// Builds a value request from the object's ObjectID in uppercase hex, padded to eight
        /// digits: ObjectID 10 gives "0" + prefix + ":0000000A?". This is the same hex form that
        /// ParseInternalChangeOfValue reads back with NumberStyles.HexNumber.
        /// </summary>
        internal string CreateInternalAskValueLine(int objConfigID)
        {
            string aux = null;
            BACNetSrvObject objectSignal = _enabledBacObjects.Find(x => x.ConfigID == objConfigID);

            if(objectSignal == null && _errorSignals != null)
                objectSignal = _errorSignals.Find(x => x.ConfigID == objConfigID);

            if (objectSignal != null)
            {
                aux = objectSignal.ObjectID.ToString("X");
                aux = aux.PadLeft(8, '0');
            }
            // With no matching object aux stays null, giving the prefix and "?".
            return ("0" + _myPrefix + ":" + aux + "?");
        }

        /// <summary>
        /// Every column allows changing several selected cells at once, since the switch has only a
        /// default case.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            switch (columnIndex)
            {
                default:
                    return true;
            }
        }

        /// <summary>
        /// A fixed object's type and units can't be changed (PopulateRow shows them read-only), so
        /// a multiple change skips them there.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (columnIndex == COL_BACTYPE || columnIndex == COL_UNITS)
                return !_bacObjects[rowIndex].IsFixed;
            return true;
        }
    }
}
