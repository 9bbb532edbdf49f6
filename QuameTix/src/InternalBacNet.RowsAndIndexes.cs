/*
 * Builds and maintains the grid rows that show the `_bacObjects` list. `PopulateRow` fills one row
 * with cells in the same order as the columns from `GetInternalCols`, makes cells read-only
 * according to the object's kind and the force flags, and wires two button cells that open the
 * notification-class and state-text pickers. The index methods rewrite `nc` or `lutIndex` on each
 * object after the NC list or a state-text table changes, store the object back into
 * `_bacObjects`, and push the new cell text through `UpdateObjectInDataGridView` keyed by
 * `configID`. `FillBacOnbjectAuxTable` collects object identifiers from several lists into one
 * table sorted by `objectID`. `InitializeDataColumns` must run before `GetInternalCols`, which
 * only returns the column fields it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Splits a slash-separated string into day, month, year and an optional fourth weekday
        /// field; for example "1/2/3/4" gives day 1, month 2, year 3, weekDay 4, and "1/2/3" gives
        /// weekDay 0xFF. Fewer than three fields throw `IndexOutOfRangeException`, and a
        /// non-numeric or empty field throws `FormatException` from `Convert.ToInt32`.
        /// </summary>
        private DateEntry GetDateEntryFromString(string xmlNode)
        {
            DateEntry tmpDateEntry = new DateEntry();
            string[] fields = xmlNode.Split(new char[] { '/' });
            tmpDateEntry.day = Convert.ToInt32(fields[0]);
            tmpDateEntry.month = Convert.ToInt32(fields[1]);
            tmpDateEntry.year = Convert.ToInt32(fields[2]);
            if (fields.Length > 3)
            {
                tmpDateEntry.weekDay = Convert.ToInt32(fields[3]);
            }
            else //means the weekday is undefined
            {
                tmpDateEntry.weekDay = 0xFF;
            }
            return tmpDateEntry;
        }

        /// <summary>
        /// Plain integer conversion: a null string yields 0, and non-numeric text throws
        /// `FormatException`.
        /// </summary>
        private int ParseValidDaysFromString(string innerText)
        {
            return Convert.ToInt32(innerText);
        }

        /// <summary>
        /// Populates the given row loading all fields from BACnetObject list
        /// </summary>
        /// <param name="row">The reference to the row to work with</param>
        /// <param name="i">The index to the BACnet object in the BACnet object list</param>
        /// <param name="externalProtocol">The external protocol to know the external driver to use.</param>
        /// <param name="forceName">If the BACnet name is forced.</param>
        /// <param name="forceInstance">If the BACnet instance is forced.</param>
        /// <param name="forceType">If the BACnet type is forced to a specific one, for error signals</param>
        /// <param name="forcedName">If the bacnet name is forced to a specific one.</param>

        internal void PopulateRow(ref DataGridViewRow row, int i, EXTERNAL_PROTOCOLS externalProtocol, bool forceName = false,
            bool forceInstance = false, bool forceType = false, string forcedName = "")
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell textboxCell = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell comboboxCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell checkboxCell = new DataGridViewCheckBoxCell();
            DataGridViewTextButtonCell textbuttonCell = new DataGridViewTextButtonCell();
            GroupedComboBoxCell groupedCell = new GroupedComboBoxCell();
            

            // First column shows the one-based position, so `configID` 0 is displayed as "1"; this
            // cell is always read-only.
            cell.Value = (_bacObjects[i].configID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;

            // active column
            checkboxCell = new DataGridViewCheckBoxCell();
            // The active flag is shown as a checkbox, centred in its column.
            checkboxCell.Value = _bacObjects[i].active;
            checkboxCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(checkboxCell);

            // description column
            textboxCell = new DataGridViewTextBoxCell();
            textboxCell.Value = _bacObjects[i].description;
            // The description shares the BACnet name length limit, and like the name it is locked
            // while names are generated automatically.
            textboxCell.MaxInputLength = maxBacNameLength;
            row.Cells.Add(textboxCell);
            textboxCell.ReadOnly = autoBacName;
            
            //BACNET name column
            textboxCell = new DataGridViewTextBoxCell();
            // Name precedence: a non-empty `forcedName` wins, then `forceName` shows the raw name,
            // then `autoBacName` shows `prefix` + `name`, and otherwise the raw name. For example,
            // `prefix` "AI_" and `name` "Temp" with `autoBacName` set and no forcing shows
            // "AI_Temp", while `forceName` shows "Temp".
            if (forcedName != "")
            {
                textboxCell.Value = forcedName;
            }
            else if (forceName)
            {
                textboxCell.Value = _bacObjects[i].name;
            }
            else if (autoBacName)
            {
                textboxCell.Value = _bacObjects[i].prefix + _bacObjects[i].name;
            }
            else
            {
                textboxCell.Value = _bacObjects[i].name;
            }
            textboxCell.MaxInputLength = maxBacNameLength;
            row.Cells.Add(textboxCell);
            textboxCell.ReadOnly = autoBacName;

            // BACNET type column
            comboboxCell = new DataGridViewComboBoxCell();
            // The combo list is filled by `JalvirixBACnet.PopulateTypesComboBox`; its last
            // argument is true for every external protocol except PROFINET. `FlatStyle.Flat`
            // together with `DisplayStyle.Nothing` hides the drop-down button until the cell is
            // edited.
            comboboxCell = JalvirixBACnet.PopulateTypesComboBox(comboboxCell, false, externalProtocol != EXTERNAL_PROTOCOLS.PROFINET);
            comboboxCell.FlatStyle = FlatStyle.Flat;
            comboboxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            comboboxCell.Value = JalvirixBACnet.ParseBacTypeString(_bacObjects[i].typeIndex);
            row.Cells.Add(comboboxCell);
            comboboxCell.ReadOnly = false;
            // The type can be changed only when the object is not fixed and `forceType` is false.
            if ((_bacObjects[i].isFixed) || (forceType))
            {
                comboboxCell.ReadOnly = true;
            }

            cell = new DataGridViewTextBoxCell();
            // Instance number, right-aligned; locked when `forceInstance` is set.
            cell.Value = _bacObjects[i].bacInstance.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = false;
            if (forceInstance)
            {
                cell.ReadOnly = true;
            }


            // disable drop down view
            comboboxCell.FlatStyle = FlatStyle.Flat;

            //BACNET units column
            groupedCell = (GroupedComboBoxCell)this.unitsComboBox.Clone();
            // Each row receives its own clone of the `unitsComboBox` template cell, because a
            // single cell instance cannot sit in several rows. The stored value is the units
            // index.
            groupedCell.Value = _bacObjects[i].units.index;
            row.Cells.Add(groupedCell);
            // Units are editable only for analog objects, and the `isFixed` check afterwards locks
            // them again for fixed objects whatever their kind.
            if (JalvirixBACnet.ObjectIsAnalog(_bacObjects[i]))
            {
                groupedCell.ReadOnly = false;
            }
            else
            {
                groupedCell.ReadOnly = true;
            }
            if (_bacObjects[i].isFixed)
            {
                groupedCell.ReadOnly = true;
            }

            // Notification Class literal column
            textbuttonCell = new DataGridViewTextButtonCell()
                {
                    ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) =>
                        {
                            // get a pointer to the row
                            // load the object ID from pointer
                            // retrieve/edit data in the NC window class
                            // return data to the new Object variable and copy to the list
                            // update the DataGrid
                            Control myDataGridView = (Control)o;

                            // we check if multiple objects are selected
                            DataGridViewSelectedCellCollection cells = ((DataGridView)myDataGridView.Parent.Parent).SelectedCells;

                            // The grid is reached as the parent of the parent of the sender, and
                            // its first selected cell picks the active object. That cell's row
                            // index is used directly as the position in `_bacObjects`, so this
                            // relies on grid rows being in list order.
                            DataGridViewCell mycell = ((DataGridView)myDataGridView.Parent.Parent).SelectedCells[0];

                            // object pointer
                            int rowIndex = mycell.RowIndex;
                            // The new instance is replaced immediately by the list entry; only the
                            // list entry is used afterwards.
                            BACNetSrvObject bActiveObject = new BACNetSrvObject();
                            bActiveObject = _bacObjects[rowIndex];

                            // Collects the objects of every selected cell so one dialog can apply
                            // the same notification settings to all of them.
                            List<BACNetSrvObject> bSelectedObjects = new List<BACNetSrvObject>();

                            // iterate in the selected cells
                            foreach (DataGridViewCell item in cells)
                            {
                                // stop if the column is different to nc
                                if (item.ColumnIndex != COL_NC)
                                {
                                    // A selection that reaches outside the NC column ends the
                                    // handler without a dialog and without setting `e.Handled`.
                                    return; //we don't want to create thousand of issues
                                }

                                bSelectedObjects.Add(_bacObjects[item.RowIndex]);
                            }

                            // iterate over this task in other types of objecs
                            foreach (BACNetSrvObject item in bSelectedObjects)
                            {
                                // stop if the objects are different to active object
                                if (item.typeIndex != bActiveObject.typeIndex)
                                {
                                    // Every selected object must have the same `typeIndex` as the
                                    // active one; otherwise nothing happens.
                                    return; //we don't want to mess with different kind of bacobjects
                                }
                            }

                            // object was taken from pointer
                            using (frmNCSelection ncSelectionForm = new frmNCSelection(bActiveObject, _NCList))
                            {
                                // Modal dialog that edits the active object against the current
                                // `_NCList`; the result is read from `ModifiedObject` after it
                                // closes.
                                ncSelectionForm.ShowDialog();

                                // An `nc` of -2 on the returned object means no change is applied,
                                // and the cell text stays as it was.
                                if (ncSelectionForm.ModifiedObject.nc != -2)
                                {
                                    // The active row takes the whole edited object. The other
                                    // selected objects get only the notification fields, via
                                    // `CopyNCParams`, so their names, types and instances are
                                    // kept.
                                    _bacObjects[rowIndex] = ncSelectionForm.ModifiedObject;

                                    // replicate to other selected objecs
                                    for (int ii = 0; ii < bSelectedObjects.Count; ii++)
                                    {
                                        // `configID` is used as the list position, so this relies
                                        // on `configID` matching each object's index in
                                        // `_bacObjects`.
                                        int actualRow = bSelectedObjects[ii].configID;
                                        _bacObjects[actualRow] = CopyNCParams(ncSelectionForm.ModifiedObject, bSelectedObjects[ii]);
                                    }
                                    // An `nc` of -1 means no notification class and is shown as
                                    // "-", the same convention used when the row is first built.
                                    if (ncSelectionForm.ModifiedObject.nc == -1)
                                    {
                                        e.Text = "-";
                                    }
                                    else
                                    {
                                        e.Text = ncSelectionForm.ModifiedObject.nc.ToString();
                                    }
                                    // Marks the configuration as changed, passing the edited
                                    // button args through.
                                    UpdateNeedSave("", e);

                                }
                            }
                            // Set both when the dialog result was applied and when it was
                            // discarded with -2; only the two early returns skip it.
                            e.Handled = true;
                        }
                };

            // The initial NC text follows the same rule as the handler: -1 shows "-", otherwise
            // the number.
            if (_bacObjects[i].nc == -1)
            {
                textbuttonCell.Value = "-";
            }
            else
            {
                textbuttonCell.Value = _bacObjects[i].nc.ToString();
            }

            row.Cells.Add(textbuttonCell);

            // State Literals column
            textbuttonCell = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) =>
                {

                    // get a pointer to the row
                    // load the object ID from pointer
                    // select the state texts in the selector window
                    // update the DataGrid
                    Control myDataGridView = (Control)o;

                    // Same row lookup as the NC handler: the first selected cell's row index is
                    // the position in `_bacObjects`. Only one object is handled here, and only
                    // `e.Text` is changed; `_bacObjects` is not written in this handler.
                    DataGridViewCell mycell = ((DataGridView)myDataGridView.Parent.Parent).SelectedCells[0];
                    // object pointer
                    int rowIndex = mycell.RowIndex;
                    // object was taken from pointer
                    BACNetSrvObject bActiveObject = new BACNetSrvObject();
                    bActiveObject = _bacObjects[rowIndex];

                    // The object's kind decides which table is offered. The dialog gets a list
                    // copy of the table and the current index parsed back out of the cell text by
                    // `ParseLutIndex`. Analog objects open nothing and leave `e.Handled` unset.
                    if (JalvirixBACnet.ObjectIsMultistate(bActiveObject))
                    {
                        using (frmMultiStateSelectorText frm = new frmMultiStateSelectorText(_multiStateValues.ToList(),
                                    ParseLutIndex(e.Text)))
                        {
                            frm.ShowDialog();

                            // `SelectedIndex` -1 leaves the text unchanged, and 255 clears the
                            // assignment to "-".
                            if (frm.SelectedIndex != -1)
                            {
                                if (frm.SelectedIndex == 255)
                                {
                                    e.Text = "-";
                                }
                                else
                                {
                                    // Text format is "index: first text; second text", with
                                    // "(...)" appended when the entry has more than two texts. For
                                    // example, index 3 with texts "Off", "On" and three elements
                                    // gives "3: Off; On(...)".
                                    e.Text = frm.SelectedIndex.ToString() + ": " + _multiStateValues[frm.SelectedIndex].texts[0] + "; " + _multiStateValues[frm.SelectedIndex].texts[1];
                                    if (_multiStateValues[frm.SelectedIndex].numberOfElements > 2)
                                    {
                                        e.Text += "(...)";
                                    }
                                }
                            }
                            e.Handled = true;
                        }
                    }
                    else if (JalvirixBACnet.ObjectIsBinary(bActiveObject))
                    {
                        using (frmBinaryStateSelector frm = new frmBinaryStateSelector(_binaryStateValues.ToList(), ParseLutIndex(e.Text)))
                        {
                            frm.ShowDialog();

                            if (frm.SelectedIndex != -1)
                            {
                                if (frm.SelectedIndex == 255)
                                {
                                    e.Text = "-";
                                }
                                else
                                {
                                    // Binary entries show "index: active text; inactive text",
                                    // with no ellipsis because they always have exactly these two
                                    // texts.
                                    e.Text = frm.SelectedIndex.ToString() + ": " + _binaryStateValues[frm.SelectedIndex].activeText + "; " + _binaryStateValues[frm.SelectedIndex].inactiveText;
                                }
                            }
                            e.Handled = true;
                        }
                    }
                }
            };
            // Builds the initial state-text label in the same format the handlers and
            // `GetLutDisplayText` use, with -1 shown as "-".
            if (_bacObjects[i].lutIndex == -1)
            {
                textbuttonCell.Value = "-";
            }
            else if (JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]))
            {
                textbuttonCell.Value = _bacObjects[i].lutIndex + ": " + _multiStateValues[_bacObjects[i].lutIndex].texts[0] + "; " + _multiStateValues[_bacObjects[i].lutIndex].texts[1];
                if (_multiStateValues[_bacObjects[i].lutIndex].numberOfElements > 2)
                {
                    textbuttonCell.Value += "(...)";
                }
            }
            else if (JalvirixBACnet.ObjectIsBinary(_bacObjects[i]))
            {
                textbuttonCell.Value = _bacObjects[i].lutIndex + ": " + _binaryStateValues[_bacObjects[i].lutIndex].activeText + "; " + _binaryStateValues[_bacObjects[i].lutIndex].inactiveText;
            }

            row.Cells.Add(textbuttonCell);

            // Analog objects have no state texts, so the button cell is locked for them;
            // `forceName` locks it for every kind.
            if (JalvirixBACnet.ObjectIsAnalog(_bacObjects[i]))
            {
                textbuttonCell.ReadOnly = true;
            }
            else
            {
                textbuttonCell.ReadOnly = false;
            }

            if (forceName)
            {
                textbuttonCell.ReadOnly = true;
            }

            // number of states column
            cell = new DataGridViewTextBoxCell();
            // Number of states, with -1 shown as "-" by `ParseNumOfstatesFromString`.
            cell.Value = ParseNumOfstatesFromString(_bacObjects[i].numOfStates);
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            // Editable only for objects that are neither binary nor analog and have no state-text
            // table assigned (the state cell shows "-"), because an assigned table already
            // determines the states; `forceName` then locks it in all cases.
            if (JalvirixBACnet.ObjectIsBinary(_bacObjects[i]) ||
                JalvirixBACnet.ObjectIsAnalog(_bacObjects[i]) ||
                (textbuttonCell.Value.ToString() != "-"))
            {
                cell.ReadOnly = true;
            }
            else
            {
                cell.ReadOnly = false;
            }

            if (forceName)
            {
                cell.ReadOnly = true;
            }

            // relinquish default
            cell = new DataGridViewTextBoxCell();
            // The relinquish default is locked for value and input objects and editable for the
            // rest; -1 is shown as "-".
            cell.Value = ParseRDFromString(_bacObjects[i].relinquishDefault);
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            if (JalvirixBACnet.ObjectIsValue(_bacObjects[i]) || JalvirixBACnet.ObjectIsInput(_bacObjects[i]))
            {
                cell.ReadOnly = true;
            }
            else
            {
                cell.ReadOnly = false;
            }
            // COV INCREMENT COLUMN
            cell = new DataGridViewTextBoxCell();
            // The COV increment is editable only for analog objects; -1 is shown as "-".
            cell.Value = ParseCOVFromString(_bacObjects[i].cov);
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            if (JalvirixBACnet.ObjectIsAnalog(_bacObjects[i]))
            {
                cell.ReadOnly = false;
            }
            else
            {
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// This function will copy notification class parameters from srcObject to dstObject
        /// </summary>
        private BACNetSrvObject CopyNCParams(BACNetSrvObject srcObject, BACNetSrvObject dstObject)
        {
            // Copies only the notification-class, event, limit, alarm, fault and feedback fields
            // onto `dstObject`; identity fields such as `name`, `typeIndex`, `bacInstance` and
            // `configID` stay as in `dstObject`. The returned value is what callers store back in
            // the list.
            dstObject.nc = srcObject.nc;
            dstObject.isEvent = srcObject.isEvent;
            dstObject.timeDelay = srcObject.timeDelay;
            dstObject.eventEnable = srcObject.eventEnable;
            dstObject.highLimit = srcObject.highLimit;
            dstObject.lowLimit = srcObject.lowLimit;
            dstObject.deadBand = srcObject.deadBand;
            dstObject.lowLimitEnabled = srcObject.lowLimitEnabled;
            dstObject.highLimitEnabled = srcObject.highLimitEnabled;
            dstObject.alarmValueActive = srcObject.alarmValueActive;
            dstObject.alarmValuesId = srcObject.alarmValuesId;
            dstObject.faultValuesId = srcObject.faultValuesId;
            dstObject.alarmValues = srcObject.alarmValues;
            dstObject.faultValues = srcObject.faultValues;
            dstObject.feedbackValue = srcObject.feedbackValue;
            return dstObject;
        }

        /// <summary>
        /// One or several Notification Classes has been deleted from Notification Classes tab.
        /// Now update the index of those objects which have these Notification Classes asigned.
        /// </summary>
        public void DeleteNCIdx(List<int> deletedNC)
        {
            // Visits every object, clears `nc` to -1 for objects whose class was deleted, and
            // refreshes every row's NC cell even when nothing changed. Remaining values are not
            // shifted: with `deletedNC` {5, 7}, nc 7 becomes -1 and nc 6 stays 6.
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                BACNetSrvObject myObject = _bacObjects[i];
                myObject.nc = CalculateNCTIndexAfterDeleting(myObject.nc, deletedNC);

                _bacObjects[i] = myObject; // Update change in main BACnet Server list

                // The cell is addressed by `configID` and the NC column, with -1 shown as "-".
                CellModification modification = new CellModification()
                {
                    colIndex = COL_NC,
                    objIndex = myObject.configID,
                    newValue = myObject.nc == -1 ? "-" : myObject.nc.ToString()
                };
                UpdateObjectInDataGridView(modification, new EventArgs());
            }
        }

        internal void UpdateAllNCIndexes()
        {
            // Revalidates every object's `nc` against the current `_NCList` and rewrites the NC
            // cell of every row. A class no longer present becomes -1 and is shown as "-".
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                BACNetSrvObject myObject = _bacObjects[i];
                myObject.nc = GetNCIndex(myObject.nc);

                _bacObjects[i] = myObject; // Update change in main BACnet Server list

                CellModification modification = new CellModification()
                {
                    colIndex = COL_NC,
                    objIndex = myObject.configID,
                    newValue = myObject.nc == -1 ? "-" : myObject.nc.ToString()
                };
                UpdateObjectInDataGridView(modification, new EventArgs());
            }

        }

        internal void UpdateAllMAPIndexes()
        {
            // Revalidates every `lutIndex` against the size of its matching state table and
            // rewrites the state-text cell of every row with `GetLutDisplayText`.
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                BACNetSrvObject myObject = _bacObjects[i];
                myObject.lutIndex = GetValidLutIndex(myObject);

                _bacObjects[i] = myObject; // Update change in main BACnet Server list

                CellModification modification = new CellModification()
                {
                    colIndex = COL_MAPVALUE,
                    objIndex = myObject.configID,
                    newValue = GetLutDisplayText(myObject)
                };
                UpdateObjectInDataGridView(modification, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the state-text index if it exists in the table matching the object kind.
        /// If not exists it returns -1
        /// </summary>
        private int GetValidLutIndex(BACNetSrvObject myObject)
        {
            // Index 0 is valid, so only negative values are rejected up front. With four
            // multistate entries, `lutIndex` 3 is kept and 4 becomes -1. Objects that are neither
            // multistate nor binary always get -1.
            if (myObject.lutIndex < 0)
                return -1;
            if (JalvirixBACnet.ObjectIsMultistate(myObject) && myObject.lutIndex < _multiStateValues.Count())
                return myObject.lutIndex;
            if (JalvirixBACnet.ObjectIsBinary(myObject) && myObject.lutIndex < _binaryStateValues.Count())
                return myObject.lutIndex;
            return -1;
        }

        /// <summary>
        /// Returns the state-text column text for the given object, or "-" when none is assigned.
        /// </summary>
        private string GetLutDisplayText(BACNetSrvObject myObject)
        {
            // Produces the same label as `PopulateRow`; the index must already be valid for the
            // object's table, which `UpdateAllMAPIndexes` ensures by calling `GetValidLutIndex`
            // first.
            if (myObject.lutIndex == -1)
                return "-";
            if (JalvirixBACnet.ObjectIsMultistate(myObject))
            {
                string text = myObject.lutIndex + ": " + _multiStateValues[myObject.lutIndex].texts[0] + "; " + _multiStateValues[myObject.lutIndex].texts[1];
                if (_multiStateValues[myObject.lutIndex].numberOfElements > 2)
                    text += "(...)";
                return text;
            }
            if (JalvirixBACnet.ObjectIsBinary(myObject))
                return myObject.lutIndex + ": " + _binaryStateValues[myObject.lutIndex].activeText + "; " + _binaryStateValues[myObject.lutIndex].inactiveText;
            return "-";
        }

        /// <summary>
        /// Returns the current NC index if it exists in list.
        /// If not exists it returns -1
        /// </summary>
        private int GetNCIndex(int currentNC)
        {
            // `nc` holds a notification class's `bacInstance`, not its position in `_NCList`, so
            // the lookup compares against `bacInstance`.
            if (currentNC == -1)
                return -1;
            if (_NCList.FindIndex(x => x.bacInstance == currentNC) > -1) // found it
                return currentNC;

            return -1;
        }

        private int CalculateNCTIndexAfterDeleting(int ncIndex, List<int> deletedNC)
        {
            // Returns -1 when the index is unset or listed as deleted; any other value is returned
            // unchanged. An empty `deletedNC` returns the input as it is, including -1.
            for (int i = 0; i < deletedNC.Count; i++)
            {
                if ((ncIndex == -1) || (ncIndex == deletedNC[i])) //deleted, or not set... do nothing
                {
                    return -1; // no more loops, no more problems...
                }
            }

            return ncIndex;
        }

        private int CalculateLUTIndexAfterDeleting(int lutIndex, List<int> rowsDeleted)
        {
            // Unlike NC indexes, state-table indexes are positions, so each deleted row below the
            // index shifts it down by one. Each comparison uses the value already shifted by
            // earlier entries: with `rowsDeleted` {3, 1} and `lutIndex` 4, 4 > 3 gives 3, then 3 >
            // 1 gives 2.
            for (int i = 0; i < rowsDeleted.Count; i++)
            {
                if ((lutIndex == -1) || (lutIndex == rowsDeleted[i]))
                {
                    return -1;
                }
                if (lutIndex > rowsDeleted[i])
                {
                    lutIndex--;
                }
            }
            return lutIndex;
        }

        /// <summary>
        /// This function will extract identifiers and build the index table for object identifiers.
        /// </summary>
        internal void FillBacOnbjectAuxTable()
        {
            // Rebuilt from scratch on each call, so the table only reflects the current lists.
            // Only `_enabledBacObjects` are included, not all of `_bacObjects`.
            _bacObjectIdTable = new List<BACNetObjectIDStruct>();
            // add the bacnet objects here
            foreach (BACNetSrvObject item in _enabledBacObjects)
            {
                BACNetObjectIDStruct bStruct = new BACNetObjectIDStruct()
                {
                    objectID = item.objectID,
                    externalID = item.externalID,
                    isVirtual = false,
                    isGeneral = false
                };

                _bacObjectIdTable.Add(bStruct);
            }
            // add the virtual signals here
            foreach (BACNetSrvObject item in _errorSignals)
            {
                // Error signals are marked `isVirtual`, which separates them from the real objects
                // with the same fields.
                BACNetObjectIDStruct bStruct = new BACNetObjectIDStruct()
                {
                    objectID = item.objectID,
                    externalID = item.externalID,
                    isVirtual = true,
                    isGeneral = false
                };

                _bacObjectIdTable.Add(bStruct);
            }

            // add the NC objects WITHOUT external ID
            foreach (NotificationClassObject item in _NCList)
            {
                // NC, calendar, scheduler and trend-log entries carry `externalID` -1 and leave
                // `isGeneral` at its default.
                BACNetObjectIDStruct bStruct = new BACNetObjectIDStruct()
                {
                    objectID = item.objectID,
                    externalID = -1,
                    isVirtual = false
                };
                _bacObjectIdTable.Add(bStruct);
            }

            // add the calendar objects WITHOUT external ID
            foreach (BACCalendar item in _calendars)
            {
                BACNetObjectIDStruct bStruct = new BACNetObjectIDStruct()
                {
                    objectID = item.objectID,
                    externalID = -1,
                    isVirtual = false
                };
                _bacObjectIdTable.Add(bStruct);
            }

            // add the scheduler objects WITHOUT external ID
            foreach (BACScheduler item in _schedulers)
            {
                BACNetObjectIDStruct bStruct = new BACNetObjectIDStruct()
                {
                    objectID = item.objectID,
                    externalID = -1,
                    isVirtual = false
                };
                _bacObjectIdTable.Add(bStruct);
            }
            
            // add the trend log objects WITHOUT external ID
            foreach (BACTrendLog item in _trendLogs)
            {
                BACNetObjectIDStruct bStruct = new BACNetObjectIDStruct()
                {
                    objectID = item.objectID,
                    externalID = -1,
                    isVirtual = false
                };
                _bacObjectIdTable.Add(bStruct);
            }

            // The final sort by `objectID` puts entries from all lists into one ascending order;
            // `OrderBy` keeps the insertion order for equal IDs.
            _bacObjectIdTable = _bacObjectIdTable.OrderBy(x => x.objectID).ToList();
        }

        public void DeleteStateIndex(List<int> rowsDeleted, bool isBinary = false)
        {
            // `isBinary` says which table lost rows. Only objects of the matching kind are
            // remapped with `CalculateLUTIndexAfterDeleting` and have their state-text cell
            // rewritten. Objects of the other kinds are left alone.
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                if ((!isBinary) && (JalvirixBACnet.ObjectIsMultistate(_bacObjects[i])))
                {
                    BACNetSrvObject myObject = _bacObjects[i];
                    myObject.lutIndex = CalculateLUTIndexAfterDeleting(myObject.lutIndex, rowsDeleted);

                    _bacObjects[i] = myObject; // Update change in main BACnet Server list

                    CellModification modification = new CellModification()
                    {
                        colIndex = COL_MAPVALUE,
                        objIndex = myObject.configID,
                        newValue = myObject.lutIndex == -1 ? "-" : ((myObject.lutIndex).ToString() + ": " +
                                            _multiStateValues[myObject.lutIndex].texts[0].ToString() + "; " +
                                            _multiStateValues[myObject.lutIndex].texts[1].ToString())
                    };
                    // The "(...)" suffix is checked only after the null case, because
                    // `_multiStateValues[-1]` cannot be indexed.
                    if (myObject.lutIndex != -1 && _multiStateValues[myObject.lutIndex].numberOfElements > 2)
                    {
                        modification.newValue += "(...)";
                    }
                    UpdateObjectInDataGridView(modification, new EventArgs());
                }
                else if ((isBinary) && (JalvirixBACnet.ObjectIsBinary(_bacObjects[i])))
                {
                    BACNetSrvObject myObject = _bacObjects[i];
                    myObject.lutIndex = CalculateLUTIndexAfterDeleting(myObject.lutIndex, rowsDeleted);

                    _bacObjects[i] = myObject; // Update change in main BACnet Server list

                    CellModification modification = new CellModification()
                    {
                        colIndex = COL_MAPVALUE,
                        objIndex = myObject.configID,
                        newValue = myObject.lutIndex == -1 ? "-" : ((myObject.lutIndex).ToString() + ": " +
                                            _binaryStateValues[myObject.lutIndex].activeText + "; " +
                                            _binaryStateValues[myObject.lutIndex].inactiveText)
                    };
                    
                    UpdateObjectInDataGridView(modification, new EventArgs());
                }
            }
        }


        /// <summary>
        /// Builds an eight-character bit string with the low-limit flag in the most significant
        /// position and the high-limit flag next to it, then parses it as base 2. Low only gives
        /// "10000000" = 128, high only gives 64, and both give 192. `BitConverter.GetBytes` returns
        /// the four bytes of that int in the platform's byte order.
        /// </summary>
        internal byte[] GetLimitEnableByte(bool highLimitEnabled, bool lowLimitEnabled)
        {
            char[] tmpChar;
            tmpChar = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };
            if (lowLimitEnabled)
                tmpChar[0] = '1';
            if (highLimitEnabled)
                tmpChar[1] = '1';
            return BitConverter.GetBytes(Convert.ToInt32(new string(tmpChar), 2));
        }

        /// <summary>
        /// Returns the given COV increment as a string if not undefined.
        /// </summary>
        private object ParseCOVFromString(float cov)
        {
            // -1 marks an undefined COV increment and is shown as "-". Other values use
            // `float.ToString()`, which follows the current culture's decimal separator.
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
        /// Returns the given relinquish default number as a string if not undefined.
        /// </summary>
        private object ParseRDFromString(float rd)
        {
            // Same sentinel rule as the COV column: -1 shows "-", otherwise the culture-formatted
            // number.
            if (rd == -1)
            {
                return "-";
            }
            else
            {
                return rd.ToString();
            }
        }

        private string ParseNumOfstatesFromString(int numstates)
        {
            // -1 marks an unknown number of states and is shown as "-".
            if (numstates == -1)
            {
                return "-";
            }
            else
            {
                return numstates.ToString();
            }
        }

        #region Inherited Methods
        /// <summary>
        /// Returns the handled form.
        /// </summary>
        /// <returns></returns>
        public override Form GetMyForm()
        {
            // Creates a new form on every call and replaces the reference kept in `_myForm`.
            _myForm = new frmInternalBacnet();
            return _myForm;
        }

        /// <summary>
        /// Returns the list of columns.
        /// </summary>
        /// <returns></returns>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            // Column order must match the order in which `PopulateRow` adds cells, since the grid
            // pairs them by position. The fields are null until `InitializeDataColumns` has run.
            return new List<DataGridViewColumn>()
            {
                ch_number, ch_active, ch_description, ch_bacName, 
                ch_bacType, ch_bacID, ch_units, ch_nc, 
                ch_map, ch_numStates, ch_relDefault, ch_covIncrement
            };
        }

        public void InitializeDataColumns()
        {
            // The three template cells are shared as `CellTemplate` by several columns. The units
            // column uses a plain combo-box template, while `PopulateRow` adds
            // `GroupedComboBoxCell` clones.
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            DataGridViewCell comboboxCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell checkboxCell = new DataGridViewCheckBoxCell();

            ch_number = new DataGridViewColumn();
            ch_number.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_number.Name = Properties.Resources.bacnet_index;
            ch_number.Width = 35;
            ch_number.ReadOnly = true;
            ch_number.CellTemplate = cell;
            ch_number.ToolTipText = Properties.Resources.bacnet_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = checkboxCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.bacnet_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            // Description, NC, state text, number of states, relinquish default and COV increment
            // start hidden; only number, active, name, type, instance and units are visible at
            // first.
            ch_description.Visible = false;
            ch_description.CellTemplate = cell;
            ch_description.ToolTipText = Properties.Resources.bacnet_descriptionTooltip;

            ch_bacID = new DataGridViewColumn();
            ch_bacID.Name = Properties.Resources.bacnet_instance;
            ch_bacID.Width = 70;
            ch_bacID.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacID.ReadOnly = false;
            ch_bacID.CellTemplate = cell;
            ch_bacID.ToolTipText = Properties.Resources.bacnet_instanceTooltip;

            ch_bacName = new DataGridViewColumn();
            ch_bacName.Name = Properties.Resources.bacnet_name;
            ch_bacName.Width = 120;
            ch_bacName.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacName.CellTemplate = cell;
            ch_bacName.ReadOnly = false;
            ch_bacName.ToolTipText = Properties.Resources.bacnet_nameTooltip;
            // With automatic names the whole column is locked, matching the per-cell `ReadOnly`
            // set in `PopulateRow`.
            if (autoBacName)
            {
                ch_bacName.ReadOnly = true;
            }

            ch_bacType = new DataGridViewColumn();
            ch_bacType.Name = Properties.Resources.bacnet_type;
            ch_bacType.Width = 65;
            ch_bacType.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacType.CellTemplate = cell;
            ch_bacType.ReadOnly = false;
            ch_bacType.ToolTipText = Properties.Resources.bacnet_typeTooltip;

            ch_units = new GroupedComboBoxColumn();
            ch_units.Name = Properties.Resources.bacnet_units;
            ch_units.Width = 150;
            ch_units.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_units.CellTemplate = comboboxCell;
            ch_units.ReadOnly = false;
            ch_units.ToolTipText = Properties.Resources.bacnet_unitsTooltip;

            // The NC and state-text columns are button-text columns, but their template is the
            // shared text box cell; `PopulateRow` supplies the real `DataGridViewTextButtonCell`
            // for each row.
            ch_nc = new DataGridViewTextButtonColumn();
            ch_nc.Name = Properties.Resources.bacnet_nc;
            ch_nc.Width = 100;
            ch_nc.Visible = false;
            ch_nc.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_nc.ReadOnly = false;
            ch_nc.CellTemplate = cell;
            ch_nc.ToolTipText = Properties.Resources.bacnet_ncTooltip;

            ch_map = new DataGridViewTextButtonColumn();
            ch_map.Name = Properties.Resources.bacnet_stateText;
            ch_map.Width = 100;
            ch_map.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_map.CellTemplate = cell;
            ch_map.ReadOnly = false;
            ch_map.Visible = false;
            ch_map.ToolTipText = Properties.Resources.bacnet_stateTextTooltip;

            ch_numStates = new DataGridViewColumn();
            ch_numStates.Name = Properties.Resources.bacnet_numStates;
            ch_numStates.Width = 80;
            ch_numStates.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_numStates.ReadOnly = false;
            ch_numStates.CellTemplate = cell;
            ch_numStates.Visible = false;
            ch_numStates.ToolTipText = Properties.Resources.bacnet_numStates_tooltip;


            ch_relDefault = new DataGridViewColumn();
            ch_relDefault.Name = Properties.Resources.bacnet_relinquish;
            ch_relDefault.Width = 80;
            ch_relDefault.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_relDefault.ReadOnly = false;
            ch_relDefault.CellTemplate = cell;
            ch_relDefault.Visible = false;
            ch_relDefault.ToolTipText = Properties.Resources.bacnet_relinquish_tooltip;

            ch_covIncrement = new DataGridViewColumn();
            ch_covIncrement.Name = Properties.Resources.bacnet_covIncrement;
            ch_covIncrement.Width = 80;
            ch_covIncrement.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_covIncrement.ReadOnly = false;
            ch_covIncrement.CellTemplate = cell;
            ch_covIncrement.Visible = false;
            ch_covIncrement.ToolTipText = Properties.Resources.bacnet_covIncrement_tooltip;
        }

        public override string GetTabName()
        {
            // Returns the stored tab name as is.
            return _myTabName;
        }

        public override string GetPrefix()
        {
            // Returns the stored prefix as is.
            return _myPrefix;
        }
        #endregion
    }
    
}
