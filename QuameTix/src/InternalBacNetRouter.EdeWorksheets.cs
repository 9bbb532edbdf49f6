/*
 * Exports the router's BACnet configuration as an Engineering Data Exchange workbook, validates
 * imported grid rows, decodes one exception record from a byte buffer and shows the BDT table in a
 * grid. WriteEDEHeader fills rows 1 to 6 of the main sheet. WriteEDETable then writes row 7, the
 * column headers in row 8 and the data from row 9. AddEDEWorksheets adds the State-Texts,
 * Unit-Texts and Object-Types sheets. The main sheet's state-text and unit columns refer to the
 * first two of these sheets, so FillBACnetData, SetStateTextWorksheet and SetUnitsWorksheet must
 * pick and order the objects' lutIndex and unit values in the same way. All of them read the
 * shared lists _bacObjects, _multiStateValues, _binaryStateValues, _NCList, _calendars,
 * _schedulers and _trendLogs.
 */
using Ionic.Zip;
using Ionic.Zlib;
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;

namespace QuameTix
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Builds one ExceptionEvent from a fixed-layout record. Byte 0 is the type. Bytes 1 to 8
        /// hold type-specific data. Bytes 9 to 92 hold the time values and byte 93 holds the
        /// priority, so rawContent needs at least 94 bytes. Fields the type does not use get a new
        /// DateEntry or 255. A type byte that matches no case skips the switch and leaves those
        /// fields at their defaults, but the time values and priority are still read.
        /// </summary>
        private ExceptionEvent GetNewExceptionFromXBL(byte[] rawContent, int index)
        {
            ExceptionEvent retVal = new ExceptionEvent();
            byte[] temp;
            // The name comes only from the caller's index, so index 3 gives "Exception_3".
            retVal.name = "Exception_" + index.ToString();

            temp = new byte[1];
            Buffer.BlockCopy(rawContent, 0, temp, 0, 1);
            // The first byte is cast straight to the enum with no range check.
            retVal.type = (ExceptionType)temp[0];
            //If the calendar is a date type, we fill the datetime needed
            switch (retVal.type)
            {
                case ExceptionType.DATE:

                    temp = new byte[4];
                    Buffer.BlockCopy(rawContent, 1, temp, 0, 4);
                    // A single date uses only bytes 1 to 4.
                    retVal.date = GetDateEntryFromArrayXBL(temp);
                    //We set the rest of fiels for date entry to zero
                    retVal.dateFrom = new DateEntry();
                    retVal.dateTo = new DateEntry();
                    retVal.month = 255;
                    retVal.weekDay = 255;
                    retVal.weekMonth = 255;

                    break;
                case ExceptionType.DATERANGE:
                    temp = new byte[4];
                    Buffer.BlockCopy(rawContent, 1, temp, 0, 4);
                    // A range stores its start date in bytes 1 to 4 and its end date in bytes 5 to
                    // 8.
                    retVal.dateFrom = GetDateEntryFromArrayXBL(temp);
                    temp = new byte[4];
                    Buffer.BlockCopy(rawContent, 5, temp, 0, 4);
                    retVal.dateTo = GetDateEntryFromArrayXBL(temp);
                    //We set the rest of fiels for date entry to zero
                    retVal.date = new DateEntry();
                    retVal.month = 255;
                    retVal.weekDay = 255;
                    retVal.weekMonth = 255;

                    break;
                case ExceptionType.WEEKNDAYS:
                    temp = new byte[1];
                    Buffer.BlockCopy(rawContent, 1, temp, 0, 1);
                    // The three one-byte fields are read in a fixed order: byte 1 is month, byte 2
                    // is weekMonth and byte 3 is weekDay.
                    retVal.month = temp[0];
                    temp = new byte[1];
                    Buffer.BlockCopy(rawContent, 2, temp, 0, 1);
                    retVal.weekMonth = temp[0];
                    temp = new byte[1];
                    Buffer.BlockCopy(rawContent, 3, temp, 0, 1);
                    retVal.weekDay = temp[0];
                    //We set the rest of fiels for date entry to zero
                    retVal.date = new DateEntry();
                    retVal.dateFrom = new DateEntry();
                    retVal.dateTo = new DateEntry();
                    break;

                case ExceptionType.CALENDARREF:
                    temp = new byte[4];
                    Buffer.BlockCopy(rawContent, 1, temp, 0, 4);
                    // BitConverter reads the four bytes in the machine's own byte order.
                    // calendarID is assigned only in this case.
                    retVal.calendarID = BitConverter.ToInt32(temp, 0);
                    //We set the rest of fiels for date entry to zero
                    retVal.date = new DateEntry();
                    retVal.dateFrom = new DateEntry();
                    retVal.dateTo = new DateEntry();
                    retVal.month = 255;
                    retVal.weekDay = 255;
                    retVal.weekMonth = 255;
                    break;
            }
            // The time block always starts at byte 9, whatever the type, so every type reserves
            // eight bytes of type data.
            temp = new byte[84];
            Buffer.BlockCopy(rawContent, 9, temp, 0, 84);
            retVal.timeValues = GetTimeValueListFromXBL(temp);

            temp = new byte[1];
            Buffer.BlockCopy(rawContent, 93, temp, 0, 1);
            // The priority is read from byte 93, the byte right after the 84-byte time block.
            retVal.exceptionPriority = temp[0];

            return retVal;

        }

        /// <summary>
        /// Validates one imported row column by column and returns at the first error found.
        /// ERROR means the row cannot be used. WARNING means only the name may be shortened. Every
        /// cell must hold a non-null Value, because each check calls ToString on it.
        /// </summary>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage)
        {
            // bacEnumValue is set by the BACtype checks and reused later for the map-value and
            // reliability rules, so those checks must stay ahead of them.
            int tempInt = 0, bacEnumValue;
            bool tempBool = false;
            bool nameTooLong = false;

            errorMessage = "";

            // A row with a different cell count is rejected before any cell is indexed, so the
            // column constants below are within range.
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }
            if (!int.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out tempInt))
            {
                return RowValidation.ERROR;
            }
            if (!bool.TryParse(tempRow.Cells[COL_ENABLED].Value.ToString(), out tempBool))
            {
                return RowValidation.ERROR;
            }
            // A name that is too long only yields WARNING, and only once the columns after the
            // name have been checked too.
            if (!JalvirixUtils.CheckByteLength(tempRow.Cells[COL_BACNAME].Value.ToString(), maxBacNameLength))
            {
                // The flag is only recorded here. The method returns WARNING at the end, and only
                // if every later check passes.
                nameTooLong = true;
            }
            // A purely numeric type must map to a known type string. A number with no matching
            // type gives ERROR here.
            if(int.TryParse(tempRow.Cells[COL_BACTYPE].Value.ToString(), out bacEnumValue))
            {
                if (JalvirixBACnet.GetStringFromBacType((BACNetType)bacEnumValue) == null)
                {
                    return RowValidation.ERROR;
                }
            }
            //BACtype supports two types of entry, long description or index, so:
            if (!int.TryParse(tempRow.Cells[COL_BACTYPE].Value.ToString(), out bacEnumValue))
            {
                try
                {
                    // Convert.ToInt32 throws when the part before the colon is not a number. The
                    // catch logs it and turns it into ERROR.
                    bacEnumValue = Convert.ToInt32(tempRow.Cells[COL_BACTYPE].Value.ToString().Split(':')[0]);
                    //We check if the description matches the index
                    if (JalvirixBACnet.ParseBacTypeString((BACNetType)bacEnumValue) != tempRow.Cells[COL_BACTYPE].Value.ToString())
                    {
                        //Description does not match the index, so we error out
                        return RowValidation.ERROR;
                    }
                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError(ex);
                    return RowValidation.ERROR;
                }
            }
            // The units cell is turned into a units entry, and the description "unknown" counts as
            // not found.
            if (JalvirixBACnet.GetUnitsFromFullString(tempRow.Cells[COL_UNITS].Value.ToString()).description == "unknown")
            {
                return RowValidation.ERROR;
            }
            //NC
            if (tempRow.Cells[COL_NC].Value.ToString() != "-")
            {
                //We need to check if not -, the value point to a correct NC
                if (!int.TryParse(tempRow.Cells[COL_NC].Value.ToString(), out tempInt))
                {
                    return RowValidation.ERROR;
                }
                // The NC number is used as an index into _NCList, so it must be less than the
                // list's count.
                if (tempInt >= _NCList.Count)
                {
                    return RowValidation.ERROR;
                }
            }
            //MapValue
            if (tempRow.Cells[COL_MAPVALUE].Value.ToString() != "-")
            {
                //We need to check if not -, the value point to the correct value in the correct table
                if (!int.TryParse(tempRow.Cells[COL_MAPVALUE].Value.ToString().Split(':')[0], out tempInt))
                {
                    return RowValidation.ERROR;
                }
                //We select our temptable depending on the bactype
                
                if ((bacEnumValue == (int)BACNetType.analogInput) || (bacEnumValue == (int)BACNetType.analogOutput) || (bacEnumValue == (int)BACNetType.analogValue))
                {
                    //These types do not use the map value
                    return RowValidation.ERROR;
                }
                // Binary types check the index against the binary state tables and multistate
                // types against the multistate tables. Other types get no range check.
                if ((bacEnumValue == (int)BACNetType.binaryInput) || (bacEnumValue == (int)BACNetType.binaryOutput) || (bacEnumValue == (int)BACNetType.binaryValue))
                {
                    if (tempInt >= _binaryStateValues.Count)
                    {
                        return RowValidation.ERROR;
                    }
                }
                if ((bacEnumValue == (int)BACNetType.multiStateInput) || (bacEnumValue == (int)BACNetType.multiStateOutput) || (bacEnumValue == (int)BACNetType.multiStateValue))
                {
                    if (tempInt >= _multiStateValues.Count)
                    {
                        return RowValidation.ERROR;
                    }
                }
            }
            //Number of states
            if (tempRow.Cells[COL_NUMSTATES].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_NUMSTATES].Value.ToString(), out tempInt))
                {
                    return RowValidation.ERROR;
                }
            }
            //Reliability default
            if (tempRow.Cells[COL_RELDEFAULT].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_RELDEFAULT].Value.ToString(), out tempInt))
                {
                    return RowValidation.ERROR;
                }
            }
            // The reliability default is tied to the type. Output types must give a value and all
            // other types must leave "-". The numeric check above has already run, so this step
            // only tests whether the cell is present or "-".
            if (JalvirixBACnet.TypeIsOutput((BACNetType)bacEnumValue))
            {
                if(tempRow.Cells[COL_RELDEFAULT].Value.ToString()=="-")
                {
                    return RowValidation.ERROR;
                }
            }
            else
            {
                if (tempRow.Cells[COL_RELDEFAULT].Value.ToString() != "-")
                {
                    return RowValidation.ERROR;
                }
            }
            //COV
            if (tempRow.Cells[COL_COVINCREMENT].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_COVINCREMENT].Value.ToString(), out tempInt))
                {
                    return RowValidation.ERROR;
                }
            }

            // The warning is reached only when every other column passed.
            if (nameTooLong)
            {
                errorMessage = "The length of some text strings might change in order to adapt them at JalvirixBox MAPS format";
                return RowValidation.WARNING;
            }

            return RowValidation.OK;

        }

        /// <summary>
        /// Writes the key/value block of the export in rows 1 to 6, with keys in column A and
        /// values in column B. The timestamp is the current date in the current culture's short
        /// format, taken at export time. The author is the OEM manufacturer name. The fixed strings
        /// "1" and "2.1" are written as text.
        /// </summary>
        internal void WriteEDEHeader(IXLWorksheet worksheet, string _projectName)
        {

            //We create the first rows with the EDE data

            worksheet.Cell(1, 1).Value = "# Proposal_Engineering-Data-Exchange - B.I.G.-EU";
            worksheet.Cell(2, 1).Value = "PROJECT_NAME";
            worksheet.Cell(2, 2).Value = _projectName;
            worksheet.Cell(2, 2).Style
                .Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
            worksheet.Cell(3, 1).Value = "VERSION_OF_REFERENCEFILE";
            worksheet.Cell(3, 2).Value = "1";
            worksheet.Cell(4, 1).Value = "TIMESTAMP_OF_LAST_CHANGE";
            worksheet.Cell(4, 2).Value = DateTime.Now.ToShortDateString();
            worksheet.Cell(5, 1).Value = "AUTHOR_OF_LAST_CHANGE";
            worksheet.Cell(5, 2).Value = JalvirixOEM.ManufacturerName;
            worksheet.Cell(5, 2).Style
                .Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
            worksheet.Cell(6, 1).Value = "VERSION_OF_LAYOUT";
            worksheet.Cell(6, 2).Value = "2.1";


            // One gray fill and one outer border cover the whole block A2:B6. Row 1 stays
            // unstyled.
            worksheet.Range("A2:A6").Style.Font.Bold = true;
            worksheet.Range("A2:B6").Style.Fill.SetBackgroundColor(XLColor.LightGray);
            worksheet.Range("A2:B6").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);

        }

        /// <summary>
        /// Writes the requirement row 7, then the column headers in row 8, then the data from row
        /// 9. The calls must stay in that order, because FillBACnetData assumes rows 7 and 8 are
        /// already taken.
        /// </summary>
        internal void WriteEDETable(IXLWorksheet worksheet)
        {
            //We create the third row with the data stating requirements
            worksheet.Cell(7, 1).Value = "#mandatory";
            // Columns A to E are marked mandatory and shown in red.
            worksheet.Cell(7, 2).Value = "mandatory";
            worksheet.Cell(7, 3).Value = "mandatory";
            worksheet.Cell(7, 4).Value = "mandatory";
            worksheet.Cell(7, 5).Value = "mandatory";
            worksheet.Range("A7:E7").Style.Fill.SetBackgroundColor(XLColor.Red);
            // The loop bound MAX_EXCEPTIONS sets how many columns from F onward get the "optional"
            // label. The green fill on the next line always spans F to P, whatever that bound is.
            for (int i = 6; i <= MAX_EXCEPTIONS; i++)
            {
                worksheet.Cell(7, i).Value = "optional";
            }
            worksheet.Range("F7:P7").Style.Fill.SetBackgroundColor(XLColor.MediumSeaGreen);
            // Borders for rows 7 and 8 are set here, before FillColumnHeader writes row 8. The
            // styles stay on the cells when values are written later.
            worksheet.Range("A7:P8").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A7:P8").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A7:P7").Style.Font.Bold = true;

            //We create fifth row with the column headers
            FillColumnHeader(worksheet);

            //We start filling data
            FillBACnetData(worksheet);

        }

        /// <summary>
        /// Changes only the first BDT entry, which holds the local BBMD. An empty table is left
        /// unchanged.
        /// </summary>
        internal void UpdateBBMDIP(string ip)
        {
            if(_BDTTable.Count > 0)
            {
                BDTObject tempMAPS = _BDTTable[0];//Local BBMD, index 0
                tempMAPS.ipAddress = ip;
                // The changed entry is stored back into the list, so the list holds the new IP.
                _BDTTable[0] = tempMAPS;
            }
        }

        /// <summary>
        /// Same pattern as UpdateBBMDIP, but it changes the port of entry 0.
        /// </summary>
        internal void UpdateBBMDPort(int port)
        {
            if (_BDTTable.Count > 0)
            {
                BDTObject tempMAPS = _BDTTable[0];//Local BBMD, index 0
                tempMAPS.port = port;
                _BDTTable[0] = tempMAPS;
            }
        }

        /// <summary>
        /// Writes the 16 column headers in row 8, in the column order FillBACnetData and
        /// SetDeviceRow write data. The fills on object-type (gold), state-text (light green) and
        /// unit-code (sky blue) match the colors used for those cells in the data rows and on the
        /// State-Texts and Unit-Texts sheets.
        /// </summary>
        private void FillColumnHeader(IXLWorksheet worksheet)
        {
            worksheet.Cell(8, 1).Value = "# keyname";
            worksheet.Cell(8, 2).Value = "device-obj-instance";
            worksheet.Cell(8, 3).Value = "object-name";
            worksheet.Cell(8, 4).Value = "object-type";
            worksheet.Cell(8, 5).Value = "object-instance";
            worksheet.Cell(8, 6).Value = "description";
            worksheet.Cell(8, 7).Value = "present-value-default";
            worksheet.Cell(8, 8).Value = "min-present-value";
            worksheet.Cell(8, 9).Value = "max-present-value";
            worksheet.Cell(8, 10).Value = "settable";
            worksheet.Cell(8, 11).Value = "supports COV";
            worksheet.Cell(8, 12).Value = "hi-limit";
            worksheet.Cell(8, 13).Value = "low-limit";
            worksheet.Cell(8, 14).Value = "state-text-refrence";
            worksheet.Cell(8, 15).Value = "unit-code";
            worksheet.Cell(8, 16).Value = "vendor-specific-address";
            worksheet.Range("A8:E8").Style.Fill.SetBackgroundColor(XLColor.Red);
            worksheet.Range("F8:P8").Style.Fill.SetBackgroundColor(XLColor.MediumSeaGreen);
            worksheet.Cell(8, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
            worksheet.Cell(8, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            worksheet.Cell(8, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
        }
        /// <summary>
        /// Writes the device row in row 9, then one row per BACnet object, NC, calendar, scheduler
        /// and trend log, in that order. Only the BACnet objects get settable, COV, state-text and
        /// unit values. The other lists write key name, device instance, name, type and instance.
        /// </summary>
        private void FillBACnetData(IXLWorksheet worksheet)
        {
            int row = 9;//First row for the data
            int endRow;

            //We need to fill first the device data
            SetDeviceRow(worksheet);

            // The device row is row 9, so object rows start at row 10.
            row++;

            //Then the other rows
            // We need to create the states and units lists for multi and
            // binary items
            //multistates
            List<int> indexesList = new List<int>();
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                if(_bacObjects[i].lutIndex!=-1)
                {
                    if (JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]))
                    {
                        if (!indexesList.Contains(_bacObjects[i].lutIndex))
                        {
                            indexesList.Add(_bacObjects[i].lutIndex);
                        }
                    }
                    else if (JalvirixBACnet.ObjectIsBinary(_bacObjects[i]))
                    {
                        if(!indexesList.Contains(_bacObjects[i].lutIndex+100))
                        {
                            //Overflow buffer of lutIndex for differenciating multistate values from binary
                            indexesList.Add(_bacObjects[i].lutIndex + 100);
                        }
                    }
                }

            }
            //We iterate accross the BAC Objects
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                worksheet.Cell(row, 1).Value = _bacObjects[i].name;
                // Every object row repeats the device instance, so all objects are tied to the
                // single device in row 9.
                worksheet.Cell(row, 2).Value = devInstance.ToString();
                worksheet.Cell(row, 3).Value = _bacObjects[i].name;
                worksheet.Cell(row, 4).Value = ((int)_bacObjects[i].typeIndex).ToString();
                worksheet.Cell(row, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(row, 5).Value = _bacObjects[i].bacInstance.ToString();//No description for now
                // Inputs are marked not settable ("N") and all other objects settable ("Y"). COV
                // support is written as "Y" for every object.
                if(JalvirixBACnet.ObjectIsInput(_bacObjects[i]))
                {
                    //The object is an input
                    worksheet.Cell(row, 10).Value = "N";
                }
                else
                {
                    worksheet.Cell(row, 10).Value = "Y";
                }
                worksheet.Cell(row, 11).Value = "Y";
                //We need now to write the multistate values entry in the array
                if (_bacObjects[i].lutIndex != -1)
                {
                    //Is this object multistate or binary?
                    if (JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]))
                    {
                         // The written reference is the object's position in indexesList, not its
                         // lutIndex. For example, multistate lut 2, then binary lut 0, then
                         // multistate lut 2 give the list [2, 100]. So the first and third objects
                         // write "0" and the second writes "1".
                         int tempIndex = indexesList.FindIndex(x => x == _bacObjects[i].lutIndex);
                        worksheet.Cell(row, 14).Value = tempIndex.ToString();
                    }
                    else if (JalvirixBACnet.ObjectIsBinary(_bacObjects[i]))
                    {
                        int tempIndex = indexesList.FindIndex(x => x == _bacObjects[i].lutIndex + 100);//Overflow buffer for differenciating multistate values from binary
                        worksheet.Cell(row, 14).Value = tempIndex.ToString();
                    }
                }
                
                // The fill is applied even when no reference is written, so the column keeps its
                // color on every row.
                worksheet.Cell(row, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                //Units will appear only if its BACType does not have multistate or binary
                if (_bacObjects[i].units.index != -1)
                {
                    // Unit codes -1 and 95 leave the cell empty. SetUnitsWorksheet skips the same
                    // two codes, so every code written here also appears on the Unit-Texts sheet.
                    if (_bacObjects[i].units.index != 95)
                    {
                        //Unit code 95 is for no units in BAC protocol. ' '
                        worksheet.Cell(row, 15).Value = _bacObjects[i].units.index.ToString();
                    }
                }
                worksheet.Cell(row, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }

            //We proceed now with NCClassList
            for (int i = 0; i < _NCList.Count; i++)
            {
                worksheet.Cell(row, 1).Value = _NCList[i].name;
                worksheet.Cell(row, 2).Value = devInstance.ToString();
                worksheet.Cell(row, 3).Value = _NCList[i].name;
                worksheet.Cell(row, 4).Value = ((int)_NCList[i].typeIndex).ToString();
                worksheet.Cell(row, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(row, 5).Value = _NCList[i].bacInstance.ToString();//No description for now
                worksheet.Cell(row, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(row, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            //We proceed now with calendar list
            for (int i = 0; i < _calendars.Count; i++)
            {
                worksheet.Cell(row, 1).Value = _calendars[i].name;
                worksheet.Cell(row, 2).Value = devInstance.ToString();
                worksheet.Cell(row, 3).Value = _calendars[i].name;
                worksheet.Cell(row, 4).Value = ((int)_calendars[i].typeIndex).ToString();
                worksheet.Cell(row, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(row, 5).Value = _calendars[i].bacInstance.ToString();//No description for now
                worksheet.Cell(row, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(row, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            //We proceed now with scheduler list
            for (int i = 0; i < _schedulers.Count; i++)
            {
                worksheet.Cell(row, 1).Value = _schedulers[i].name;
                worksheet.Cell(row, 2).Value = devInstance.ToString();
                worksheet.Cell(row, 3).Value = _schedulers[i].name;
                worksheet.Cell(row, 4).Value = ((int)_schedulers[i].typeIndex).ToString();
                worksheet.Cell(row, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(row, 5).Value = _schedulers[i].bacInstance.ToString();//No description for now
                worksheet.Cell(row, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(row, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }

            //We proceed now with trendLogs list
            for (int i = 0; i < _trendLogs.Count; i++)
            {
                worksheet.Cell(row, 1).Value = _trendLogs[i].name;
                worksheet.Cell(row, 2).Value = devInstance.ToString();
                worksheet.Cell(row, 3).Value = _trendLogs[i].name;
                worksheet.Cell(row, 4).Value = ((int)_trendLogs[i].typeIndex).ToString();
                worksheet.Cell(row, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(row, 5).Value = _trendLogs[i].bacInstance.ToString();//No description for now
                worksheet.Cell(row, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell(row, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }


            // row has already moved past the last written row. With no objects at all, endRow is 9
            // and the border covers only the device row.
            endRow = row - 1;
            worksheet.Range("A9:P" + endRow.ToString()).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A9:P" + endRow.ToString()).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
        }

        /// <summary>
        /// Fills the fixed row 9 with the device object itself. The object type is written as the
        /// number 8, the BACnet object type for a device. Unlike the other rows, it is written as a
        /// number rather than a string.
        /// </summary>
        private void SetDeviceRow(IXLWorksheet worksheet)
        {
            worksheet.Cell(9, 1).Value = devName;//Ex.:Black_Gateway;
            worksheet.Cell(9, 2).Value = devInstance.ToString();//Ex.:31000
            worksheet.Cell(9, 3).Value = devName;//Ex.:Black_Gateway;
            worksheet.Cell(9, 4).Value = 8;//Ex.:DEVICE
            worksheet.Cell(9, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
            worksheet.Cell(9, 5).Value = devInstance.ToString();// Ex.:31000
            // Only the device row writes a description, and it reuses the device name.
            worksheet.Cell(9, 6).Value = devName;//Ex.:Black_Gateway;
            worksheet.Cell(9, 10).Value = "N";//Device object should be not settable
            worksheet.Cell(9, 11).Value = "N";//COV Not supported
            worksheet.Cell(9, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            worksheet.Cell(9, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
        }

        /// <summary>
        /// Adds the three reference sheets after the main one. Each sheet is filled completely
        /// before AdjustToContents runs, so column widths fit the written text.
        /// </summary>
        internal void AddEDEWorksheets(XLWorkbook workBookClosed)
        {
            //First worksheet: state Texts
            IXLWorksheet worksheet = workBookClosed.Worksheets.Add("State-Texts");
            SetStateTextWorksheet(worksheet);
            worksheet.Columns().AdjustToContents();

            //Second worksheet: Units Texts
            worksheet = workBookClosed.Worksheets.Add("Unit-Texts");
            SetUnitsWorksheet(worksheet);
            worksheet.Columns().AdjustToContents();

            //Third worksheet: Object types:
            worksheet = workBookClosed.Worksheets.Add("Object-Types");
            SetObjectTypesWorksheet(worksheet);
            worksheet.Columns().AdjustToContents();

        }

        /// <summary>
        /// Builds the table that column 14 of the main sheet refers to. Row i + 3 holds reference
        /// number i. A multistate entry lists its texts from column B onward, and a binary entry
        /// puts its inactive text in B and its active text in C.
        /// </summary>
        private void SetStateTextWorksheet(IXLWorksheet worksheet)
        {
            worksheet.Cell(1, 1).Value = "#State Text Reference";

            // Starts at two text columns so binary pairs always fit. It grows to the largest
            // numberOfElements among the referenced multistate entries.
            int numColumns = 2;
            List<int> indexesList = new List<int>();
 
            //First, the header is created, set of columns depend on highest state number

            //List of multistate objects
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                if (_bacObjects[i].lutIndex != -1)
                {
                    if (JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]))
                    {
                        if (!indexesList.Contains(_bacObjects[i].lutIndex))
                        {
                            indexesList.Add(_bacObjects[i].lutIndex);
                        }
                    }
                    else if(JalvirixBACnet.ObjectIsBinary(_bacObjects[i]))
                    {
                        if (!indexesList.Contains(_bacObjects[i].lutIndex+100))
                        {
                            //100 is the buffer overflow for differenciating multimode values from binary
                            indexesList.Add(_bacObjects[i].lutIndex+100);
                        }
                    }
                }
            }
            for(int i=0; i<indexesList.Count; i++)
            {
                // The Count check keeps the lookup inside _multiStateValues. It is how binary
                // entries, stored at 100 or more, are usually kept out of the column count.
                if(_multiStateValues.Count>indexesList[i])
                {
                    //This is for the multimode items
                    if (_multiStateValues[indexesList[i]].numberOfElements > numColumns)
                    {
                        numColumns = _multiStateValues[indexesList[i]].numberOfElements;
                    }
                }
                
            }
            
            
            //Number of columns needed
            worksheet.Cell(2, 1).Value = "#Reference Number";
            worksheet.Cell(2, 2).Value = "Text 1 or Inactive-Text";
            worksheet.Cell(2, 3).Value = "Text 2 or Active-Text";
            worksheet.Range("A2:C2").Style.Font.Bold = true;
            worksheet.Range("A2:C2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:C2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:C2").Style.Fill.SetBackgroundColor(XLColor.LightGreen);

            //We create the cells in the loop
            for(int i=4;i<numColumns+2;i++)
            {
                worksheet.Cell(2,i).Value = "Text " + (i-1).ToString();
                worksheet.Cell(2, i).Style.Font.Bold = true;
                worksheet.Cell(2, i).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(2, i).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(2, i).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            }

            //Second, the data is filled, depending on the bacobjects list;
            for (int i = 0; i < indexesList.Count; i++)
            {
                worksheet.Cell(i + 3, 1).Value = i.ToString();
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.LightGreen);

                // Values under 100 are multistate lutIndex entries. Values of 100 or more are
                // binary entries, and subtracting 100 gives their index in _binaryStateValues.
                if(indexesList[i]<100)
                {
                    //We cover the mode items
                    for (int j = 0; j < _multiStateValues[indexesList[i]].texts.Count; j++)
                    {
                        worksheet.Cell(i + 3, j + 2).Value = _multiStateValues[indexesList[i]].texts[j];
                        worksheet.Cell(i + 3, j + 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                        worksheet.Cell(i + 3, j + 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                    }
                }
                else
                {
                    //We cover the binary items
                    worksheet.Cell(i + 3, 2).Value = _binaryStateValues[indexesList[i]-100].inactiveText;//Inside char limit
                    worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 3).Value = _binaryStateValues[indexesList[i]-100].activeText;//Inside char limit
                    worksheet.Cell(i + 3, 3).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 3).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                }
            }
            
        }

        /// <summary>
        /// Turns each BDT entry into an unattached grid row with five cells, in this order: enabled
        /// checkbox, IP, port, mask and description. The caller's grid columns must follow the same
        /// order.
        /// </summary>
        internal List<DataGridViewRow> CreateBDTRows()
        {
            List<DataGridViewRow> rowList = new List<DataGridViewRow>();

            //We get the rows one by one and we create them
            foreach (BDTObject obj in _BDTTable)
            {
                DataGridViewRow row = new DataGridViewRow();

                DataGridViewCheckBoxCell tempBoolCell = new DataGridViewCheckBoxCell();
                DataGridViewTextBoxCell tempTextCell = new DataGridViewTextBoxCell();

                tempBoolCell.Value = obj.isEnabled;
                row.Cells.Add(tempBoolCell);
                // For a fixed entry, the enabled, IP and port cells are made read-only. Mask and
                // description stay editable.
                if(obj.fixedBDT)
                {
                    tempBoolCell.ReadOnly = true;
                }

                tempTextCell.Value = obj.ipAddress;
                row.Cells.Add(tempTextCell);
                if (obj.fixedBDT)
                {
                    tempTextCell.ReadOnly = true;
                }

                // A new cell object is made for each column. Adding the same cell to a row twice
                // is not allowed.
                tempTextCell = new DataGridViewTextBoxCell();
                // The port is shown as text, so reading it back from the grid needs parsing.
                tempTextCell.Value = obj.port.ToString();
                row.Cells.Add(tempTextCell);
                if (obj.fixedBDT)
                {
                    tempTextCell.ReadOnly = true;
                }

                tempTextCell = new DataGridViewTextBoxCell();
                tempTextCell.Value = obj.mask;
                row.Cells.Add(tempTextCell);

                tempTextCell = new DataGridViewTextBoxCell();
                tempTextCell.Value = obj.description;
                row.Cells.Add(tempTextCell);

                rowList.Add(row);
            }

            return rowList;
        }


        /// <summary>
        /// Lists each unit code used by the BACnet objects once, sorted ascending from row 3, next
        /// to its description. These are the codes column 15 of the main sheet refers to.
        /// </summary>
        private void SetUnitsWorksheet(IXLWorksheet worksheet)
        {
            worksheet.Cell(1,1).Value = "#Encoding of BACnet Engineering Units";
            worksheet.Cell(2, 1).Value = "#Code";
            worksheet.Cell(2, 2).Value = "Unit Text";
            worksheet.Range("A2:B2").Style.Font.Bold = true;
            worksheet.Range("A2:B2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);

            List<int> unitsList = new List<int>();
            //We parse all bacobjects, putting in a list every unit that should be written in the table
            foreach(BACNetSrvObject obj in _bacObjects)
            {
                // The -1 and 95 exclusions match FillBACnetData, so this sheet lists exactly the
                // codes the main sheet writes.
                if ((obj.units.index != -1)&&(obj.units.index != 95)&& (!unitsList.Exists(x => x == obj.units.index)))
                {
                    unitsList.Add(obj.units.index);
                }
            }
            // Sorting happens after duplicates are removed, so the sheet does not follow the
            // objects' order. For example, codes 62, 98, 62 and 17 become 17, 62, 98.
            unitsList = unitsList.OrderBy(x => x).ToList();

            for (int i=0; i < unitsList.Count;i++)
            {
                worksheet.Cell(i + 3, 1).Value = unitsList[i];
                worksheet.Cell(i + 3, 2).Value = JalvirixBACnet.GetUnitsDescriptionFromIndex(unitsList[i]);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            }
        }

    }
}
