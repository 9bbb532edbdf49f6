/*
 * Copies values between the internal and external configuration forms and mInternal and mExternal,
 * and maps the shared signals grid's column indexes onto those two protocol objects. Form handlers
 * store each new value and raise UpdateNeedSave only when a stored value actually changed. Grid
 * columns run internal first, from 0 to mInternal.columnsCount - 1, with the external columns
 * after them. Global indexes past the internal range are therefore shifted down by
 * mInternal.columnsCount before they are passed to mExternal. Auto-enumeration events from the
 * signals tab are forwarded, with the selected cells, to the matching protocol object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameTix.Properties;

namespace QuameTix
{
    internal partial class JalvirixProjectMBSKNX : JalvirixProject
    {
        /// <summary>
        /// Dispatches on the sending control's Name. Each case compares the stored value with the
        /// control's value before overwriting it, so modif is set only when something changed. A
        /// control whose name matches no case is ignored and raises nothing.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool modif = false;
            switch (ctrl.Name)
            {
                case "cb_byteOrder":   //Byte order
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        if (mInternal.byteOrder != comboBox.SelectedIndex)
                        {
                            modif = true;
                        }
                        // SelectedIndex is -1 when nothing is selected, and that value is stored
                        // as it is after the cast to Int16.
                        mInternal.byteOrder = (Int16)comboBox.SelectedIndex;
                    }
                    break;
                case "cb_media":    //Medium selection
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        if (mInternal.media != comboBox.SelectedIndex)
                        {
                            modif = true;
                        }
                        mInternal.media = comboBox.SelectedIndex;
                    }
                    break;
                case "cb_conType":  //Connection type 
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        if (mInternal.connectionType != comboBox.SelectedIndex)
                        {
                            modif = true;
                        }
                        mInternal.connectionType = comboBox.SelectedIndex;
                    }
                    break;
                case "cb_baudrate":  //Baud rate
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        // Baud rate, data bits and stop bits are read from the combo text rather
                        // than the index, so the text must be a plain integer. Otherwise
                        // Convert.ToInt32 throws FormatException, and the exception leaves this
                        // handler.
                        if (mInternal.baudRate != Convert.ToInt32(comboBox.Text))
                        {
                            modif = true;
                        }
                        mInternal.baudRate = Convert.ToInt32(comboBox.Text);
                    }
                    break;
                case "cb_dataBits": //Data bits
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        if (mInternal.dataBits != Convert.ToInt32(comboBox.Text))
                        {
                            modif = true;
                        }
                        mInternal.dataBits = Convert.ToInt32(comboBox.Text);
                    }
                    break;
                case "cb_parity":   //Parity
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        if (mInternal.parity != comboBox.SelectedIndex)
                        {
                            modif = true;
                        }
                        mInternal.parity = comboBox.SelectedIndex;
                    }
                    break;
                case "cb_stopBits": //Stop bits
                    {
                        ComboBox comboBox = (ComboBox)ctrl;
                        if (mInternal.stopBits != Convert.ToInt32(comboBox.Text))
                        {
                            modif = true;
                        }
                        mInternal.stopBits = Convert.ToInt32(comboBox.Text);
                    }
                    break;
                case "cb_dataType": // Data type
                    {
                        // Each preset writes dataBits, stopBits and parity together; for example,
                        // index 3 gives dataBits 8, stopBits 2 and parity 0. An index outside 0..3
                        // leaves all three unchanged.
                        ComboBox comboBox = (ComboBox)ctrl;
                        // 8E1 (Data bits = 8, Parity=Even, Stop bits=1)
                        if (comboBox.SelectedIndex == 0)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 0;
                        }
                        // 801 (Data bits = 8, Parity=None, Stop bits=1)
                        else if (comboBox.SelectedIndex == 1)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 2;
                        }
                        // 811 (Data bits = 8, Parity=Odd, Stop bits=1)
                        else if (comboBox.SelectedIndex == 2)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 1;
                            mInternal.parity = 1;
                        }
                        // 802 (Data bits = 8, Parity=None, Stop bits=2)
                        else if (comboBox.SelectedIndex == 3)
                        {
                            mInternal.dataBits = 8;
                            mInternal.stopBits = 2;
                            mInternal.parity = 0;
                        }
                        // Set unconditionally, so picking any preset raises UpdateNeedSave, even
                        // when it matches the stored values or when the index matched no preset.
                        modif = true;
                    }
                    break;
                case "nb_slaveNumber":   //Slave number
                    {
                        NumericUpDown nbBox = (NumericUpDown)ctrl;
                        // NumericUpDown.Value is a decimal, so the comparison is done in decimal.
                        // Any fractional part is dropped by the (int) cast when the value is
                        // stored.
                        if (mInternal.slaveNumber != nbBox.Value)
                        {
                            modif = true;
                        }
                        mInternal.slaveNumber = (int)nbBox.Value;
                    }
                    break;
                case "nb_tcpPort":   //TCP Port number
                    {
                        NumericUpDown nbBox = (NumericUpDown)ctrl;
                        if (mInternal.tcpPort != nbBox.Value)
                        {
                            modif = true;
                        }
                        mInternal.tcpPort = (int)nbBox.Value;
                    }
                    break;
                case "nb_keepAlive":   //Keep alive
                    {
                        NumericUpDown nbBox = (NumericUpDown)ctrl;
                        if (mInternal.keepAlive != nbBox.Value)
                        {
                            modif = true;
                        }
                        mInternal.keepAlive = (int)nbBox.Value;
                    }
                    break;
                case "rb_updateCOV":
                    {
                        // sender is the same object as ctrl, cast here to RadioButton. modif is
                        // set only when Checked differs from isUpdateCOV.
                        RadioButton rbtn = (RadioButton)sender;
                        if(mInternal.isUpdateCOV != rbtn.Checked)
                        {
                            modif = true;
                        }
                        mInternal.isUpdateCOV = rbtn.Checked;
                    }
                    break;
            }
            if (modif)
            {
                // Invoke is called directly on the event, so a handler must be attached to
                // UpdateNeedSave before any form change arrives. With none attached this throws
                // NullReferenceException.
                UpdateNeedSave.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Uses the same compare-then-store pattern as UpdateInfoInternal, for the external form.
        /// The physical-address text is converted to its integer form first, so two texts that
        /// convert to the same integer count as no change.
        /// </summary>
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control ctrl = (Control)sender;
            bool modif = false;
            switch (ctrl.Name)
            {
                case "tb_physicalAddress":  //Device physical address
                    int curPhyAddress = JalvirixKNX.ConvertStringToPhysicalKNXAddress(ctrl.Text);
                    if (mExternal.physicalAddress != curPhyAddress)
                    {
                        modif = true;
                    }
                    mExternal.physicalAddress = curPhyAddress;
                    break;
                case "cb_useExtAddresses":  //Use physical address as extended
                    CheckBox checkBox = (CheckBox)ctrl;
                    if (mExternal.useExtendedAddresses != checkBox.Checked)
                    {
                        modif = true;
                    }
                    mExternal.useExtendedAddresses = checkBox.Checked;
                    break;
            }
            if (modif)
            {
                UpdateNeedSave.Invoke(sender, e);
            }
        }


        /// <summary>
        /// Collects visible column indexes from both protocols into one list, giving each protocol
        /// the index its block starts at: 0 for internal and mInternal.columnsCount for external.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> list = new List<int>();
            //Internal columns
            int colIndex = 0;
            mInternal.GetVisibleColumns(list, colIndex);
            //External columns
            colIndex = mInternal.columnsCount;
            mExternal.GetVisibleColumns(list, colIndex);
            return list;
        }

        /// <summary>
        /// Returns an empty list when conversions are disabled. Otherwise it returns a single extra
        /// column for the conversions button cells, which starts hidden, editable, 80 pixels wide
        /// and automatically sortable.
        /// </summary>
        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> list = new List<DataGridViewColumn>();

            //Init var(s)
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            if (!ConversionsEnabled())
            {
                return list;
            }

            DataGridViewTextButtonColumn colum_more = new DataGridViewTextButtonColumn();
            //Name the column
            colum_more.Name = Resources.column_conversions;
            //Allow the column edition
            colum_more.ReadOnly = false;
            //Column default width
            colum_more.Width = 80;
            //Make it sortable
            colum_more.SortMode = DataGridViewColumnSortMode.Automatic;
            //Hide it
            colum_more.Visible = false;
            //Select the cell template
            colum_more.CellTemplate = cell;
            //Select the cell tool tip
            colum_more.ToolTipText = Resources.column_conversionTooltip;
            list.Add(colum_more);
            return list;
        }

        /// <summary>
        /// The control passed in must be a frmInternalMBS, or the cast throws InvalidCastException;
        /// mInternal then fills the form itself.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalMBS frmInt = (frmInternalMBS)_form;
            mInternal.LoadFormOptions(frmInt, false);
        }

        /// <summary>
        /// Does the reverse of UpdateInfoExternal: the stored integer physical address is turned
        /// back into text for the form, and the extended-address flag is copied to the checkbox.
        /// </summary>
        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalKNX frmExt = (frmExternalKNX)_form;
            frmExt.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(mExternal.physicalAddress);
            frmExt.cb_useExtAddresses.Checked = mExternal.useExtendedAddresses;
        }

        /// <summary>
        /// Returns two spaces by default. mExternal is asked for the next flag value only when
        /// columnIndex is strictly greater than mInternal.columnsCount, with the index made
        /// relative to the external block. Example: with 10 internal columns, column 13 asks
        /// mExternal about column 3, while columns up to 10 return the default.
        /// </summary>
        public override string GetButtonValue(object value, int columnIndex)    //Method for getting the value inside a button
        {
            string stateText = "  ";
            string originalValue = (string)value;

            if (columnIndex > mInternal.columnsCount)
            {
                stateText = mExternal.GetNextFlagValue(originalValue, columnIndex - mInternal.columnsCount);
            }
            return stateText;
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
        /// Hides cb_autoBacName and b_autoEnumBacInstance on the shared signals tab and subscribes
        /// to both auto-enumeration events. Each call adds another subscription, so passing the
        /// same control twice would run the handlers twice per event.
        /// </summary>
        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumRegister += AutoEnumRegister;
            control.AutoEnumKNX += AutoEnumKNX;
            return control;
        }

        /// <summary>
        /// sender carries the start index and increment, and e.Args[0] carries the selected grid
        /// cells. The last argument, 0, is the column offset of the internal block. UpdateNeedSave
        /// is raised only when AutoEnumRegisters returns true.
        /// </summary>
        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            //Auto enumerate the Modbus registers
            if (!mInternal.AutoEnumRegisters(autoEnum.startIndex, autoEnum.increment, cellCollection, 0))
                return;
            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Works like AutoEnumRegister, but for KNX group addresses. The offset passed is
        /// mInternal.columnsCount because the KNX columns sit after the internal ones, and the
        /// start address, increment and level come from the sender.
        /// </summary>
        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KNXAutoEnumStruct autoEnum = (KNXAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            //Auto enumerate the KNX GA
            if (!mExternal.AutoEnumGroupAddresses(autoEnum.startAddress, autoEnum.increment, autoEnum.level, cellCollection, mInternal.columnsCount))
                return;
            UpdateNeedSave.Invoke(sender, e);
        }

        /// <summary>
        /// Swaps the value in cell 0 between the two rows and also writes it into each row's first
        /// external column, at index mInternal.columnsCount. Both branches perform the same swap.
        /// Example: if this row holds 3 and the other holds 4, afterwards this row shows 4 in both
        /// cells and the other row shows "3" in both.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            int tempSRow;
            if (move_down)
            {
                tempSRow = Convert.ToInt32(thisRow.Cells[0].Value);
                //row update
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                //next update
                nextRow.Cells[0].Value = tempSRow.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tempSRow.ToString();
            }
            else
            {
                tempSRow = Convert.ToInt32(thisRow.Cells[0].Value);
                //row update
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                //previous update
                nextRow.Cells[0].Value = tempSRow.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = tempSRow.ToString();
            }
        }

        /// <summary>
        /// Columns beyond both blocks, such as the conversions column, allow multiple changes by
        /// default.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowMultiple = true;
            if (columnIndex < mInternal.columnsCount)
            {
                allowMultiple = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // The internal column count is subtracted before the external check, as ValidateCell
                // below does.
                allowMultiple = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allowMultiple;
        }

        /// <summary>
        /// Every object ID counts as enabled here.
        /// </summary>
        public override bool IsEnabledObject(int objectID)
        {
            return true;
        }

        /// <summary>
        /// Only the internal protocol's check is consulted, and a failing internal value returns
        /// false.
        /// </summary>
        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) return false;
            return true;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        /// <summary>
        /// errorMessage is set first, so it is empty whenever no check fills it. Columns beyond
        /// both blocks are accepted without any check, and external indexes are made relative to
        /// the external block, as in ColumnAllowMultiChange.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            else if(colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
