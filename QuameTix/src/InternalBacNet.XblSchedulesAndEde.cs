/*
 * Turns packed binary schedule data into BACnet time-value and exception-event lists, checks grid
 * rows before a points table is imported, and writes an Engineering Data Exchange workbook.
 * GetExceptionEventsFromXBL cuts the raw buffer into fixed 94-byte exception slots.
 * GetNewExceptionFromXBL decodes each slot and passes its 84-byte time-value block to
 * GetTimeValueListFromXBL. That method hands its entries to MountTimeValueListFromXBLItems, which
 * gives each value an end time. On the spreadsheet side, WriteEDEHeader, then WriteEDETable, then
 * AddEDEWorksheets fill a ClosedXML workbook from the shared object lists _bacObjects, _NCList,
 * _calendars, _schedulers and _trendLogs.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using ClosedXML.Excel;
using Ionic.Zip;
using JalvirixBox;
using QuameTix;
using static QuameTix.JalvirixBACnet;
using static QuameTix.JalvirixUtils;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        #region xml parsing

        /// <summary>
        /// Reads MAX_TIMEVALUES fixed 7-byte records from rawContent: a type byte, a start hour, a
        /// start minute and a 4-byte float. rawContent must hold at least 7 * MAX_TIMEVALUES bytes,
        /// or Buffer.BlockCopy throws. The 84-byte block taken from an exception slot fits exactly
        /// 12 records.
        /// </summary>
        private List<JalvirixBACnet.TimeValue> GetTimeValueListFromXBL(byte[] rawContent)
        {
            List<ShortTimeValue> xblTimeValueList = new List<ShortTimeValue>();

            // Record ii starts at byte 7 * ii; for example, record 2 spans bytes 14 to 20.
            for (int ii = 0; ii < MAX_TIMEVALUES; ii++)
            {
                int type;
                byte[] item = new byte[1];
                byte[] subitem = new byte[4];

                Buffer.BlockCopy(rawContent,
                                 7 * ii,
                                 item,
                                 0,
                                 1);
                type = (int)item[0];
                // A type byte of 0xFF marks an empty record; it is skipped, so the list holds only
                // filled records, in slot order.
                if (type != 0xFF)
                {
                    ShortTimeValue stv = new ShortTimeValue();
                    stv.type = type;
                    item = new byte[1];
                    Buffer.BlockCopy(rawContent,
                                     7 * ii + 1,
                                     item,
                                     0,
                                     1);
                    stv.startHour = (int)item[0];


                    item = new byte[1];
                    Buffer.BlockCopy(rawContent,
                                     7 * ii + 2,
                                     item,
                                     0,
                                     1);
                    stv.startMinute = (int)item[0];

                    subitem = new byte[4];
                    Buffer.BlockCopy(rawContent,
                                     7 * ii + 3,
                                     subitem,
                                     0,
                                     4);

                    // The float is stored most significant byte first, so the bytes are reversed
                    // on little-endian hosts before BitConverter reads them.
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(subitem);
                    }
                    stv.value = BitConverter.ToSingle(subitem, 0);

                    xblTimeValueList.Add(stv);

                }
            }
            // The raw records carry only start times; the next method pairs each one with an end
            // time.
            return MountTimeValueListFromXBLItems(xblTimeValueList);
        }

        /// <summary>
        /// Builds TimeValue entries from the decoded records. First it drops records whose start
        /// time does not rise. Then it walks from the latest record to the earliest, so each value
        /// ends where the next later record starts. The list passed in is changed in place: records
        /// are removed and the order is reversed.
        /// </summary>
        private List<JalvirixBACnet.TimeValue> MountTimeValueListFromXBLItems(List<ShortTimeValue> xblTimeValueList)
        {
            List<JalvirixBACnet.TimeValue> resultList = new List<JalvirixBACnet.TimeValue>();

            // Walks backwards from the last record and compares each record with the one before
            // it. When the later record starts in an earlier hour, the earlier record is removed,
            // and the index steps back two in total. Example: [08:00, 07:30] becomes [07:30].
            for (int ii = xblTimeValueList.Count - 1; ii < xblTimeValueList.Count && ii > 0; ii--)
            {
                if (ii != 0 && xblTimeValueList[ii].startHour < xblTimeValueList[ii - 1].startHour)
                {
                    xblTimeValueList.RemoveAt(ii - 1);
                    ii--;
                    continue;
                }
                // In the same hour, an earlier record whose minute is greater than or equal to the
                // later one's is removed, so only the later record of a tie is kept.
                if (ii != 0 &&
                    xblTimeValueList[ii].startHour == xblTimeValueList[ii - 1].startHour &&
                    xblTimeValueList[ii].startMinute <= xblTimeValueList[ii - 1].startMinute)
                {
                    xblTimeValueList.RemoveAt(ii - 1);
                    ii--;
                }
            }

            // Invert List
            xblTimeValueList.Reverse();

            // After the reversal the list runs from the latest start to the earliest. currentHour
            // and currentMinute then hold the start of the record handled just before, which
            // becomes the end time of the current record.
            bool isSpan = false;
            var currentHour = 23;
            var currentMinute = 59;

            for (int ii = 0; ii < xblTimeValueList.Count; ii++)
            {
                // A type 1 record produces no output entry. It only sets the end time for the
                // next, earlier record. Example: reversed [12:00 type 1, 08:00 value 21] gives one
                // entry, 08:00–12:00 with value 21.
                if (xblTimeValueList[ii].type == 1)
                {
                    isSpan = true;

                    currentHour = xblTimeValueList[ii].startHour;
                    currentMinute = xblTimeValueList[ii].startMinute;
                    continue;
                }
                // isSpan is true once a later record has been seen, so this record's end is that
                // record's start.
                if (isSpan)
                {
                    var timeValue = new JalvirixBACnet.TimeValue
                    {
                        hasEndTime = true,
                        startHour = xblTimeValueList[ii].startHour,
                        startMinute = xblTimeValueList[ii].startMinute,
                        value = xblTimeValueList[ii].value,
                        endHour = currentHour,
                        endMinute = currentMinute,
                        endSecond = 0
                    };
                    resultList.Add(timeValue);
                }
                else
                {
                    // Only the latest record, when no type 1 record comes after it, lands here; it
                    // is marked as having no end time, with end fields 23:29:00.
                    var timeValue = new JalvirixBACnet.TimeValue
                    {
                        hasEndTime = false,
                        startHour = xblTimeValueList[ii].startHour,
                        startMinute = xblTimeValueList[ii].startMinute,
                        value = xblTimeValueList[ii].value,
                        endHour = 23,
                        endMinute = 29,
                        endSecond = 0
                    };
                    resultList.Add(timeValue);
                }
                // From here on, every earlier record ends at this record's start.
                isSpan = true;
                currentHour = xblTimeValueList[ii].startHour;
                currentMinute = xblTimeValueList[ii].startMinute;
            }

            // OrderBy is stable, so sorting by minute and then by hour leaves the list ordered by
            // hour, with ties broken by minute.
            resultList = resultList.OrderBy(x => x.startMinute).ToList();
            resultList = resultList.OrderBy(x => x.startHour).ToList();

            return resultList;
        }

        /// <summary>
        /// Splits rawContent into MAX_EXCEPTIONS slots of exSize bytes. rawContent must hold at
        /// least exSize * MAX_EXCEPTIONS bytes, or Buffer.BlockCopy throws.
        /// </summary>
        private List<JalvirixBACnet.ExceptionEvent> GetExceptionEventsFromXBL(byte[] rawContent)
        {
            List<JalvirixBACnet.ExceptionEvent> resultList = new List<JalvirixBACnet.ExceptionEvent>();
            // 1 + 4 + 4 + 84 + 1 = 94 bytes per slot; the 84-byte part is the time-value block of
            // 12 seven-byte records.
            int exSize = 1 + // Type
                         4 + // 1st Date
                         4 + // 2nd Date
                         84 + // Min Max List
                         1; // Priority
            for (int ii = 0; ii < MAX_EXCEPTIONS; ii++)
            {
                byte[] item = new byte[1];

                Buffer.BlockCopy(rawContent,
                                 exSize * ii,
                                 item,
                                 0,
                                 1);
                // A first byte of 0xFF marks an unused slot, which is skipped.
                if ((int)item[0] != 0xFF)
                {
                    item = new byte[exSize];

                    Buffer.BlockCopy(rawContent,
                                     exSize * ii,
                                     item,
                                     0,
                                     exSize);
                    // The slot index, not the position in the result, is passed in, so names
                    // follow the slots: a filled slot 3 after an empty slot 2 is still named
                    // Exception_3.
                    var ex = GetNewExceptionFromXBL(item, ii);
                    resultList.Add(ex);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Decodes one 94-byte slot. Byte 0 is the type. Bytes 1 to 8 hold type-specific data.
        /// Bytes 9 to 92 hold the time values, and byte 93 holds the priority. Fields that the type
        /// does not use are set to an empty DateEntry or to 0xFF, so later code finds set values
        /// rather than nulls.
        /// </summary>
        private JalvirixBACnet.ExceptionEvent GetNewExceptionFromXBL(byte[] rawContent, int index)
        {
            var newEx = new JalvirixBACnet.ExceptionEvent();
            newEx.name = "Exception_" + index.ToString();

            byte[] item = new byte[1];
            Buffer.BlockCopy(rawContent,
                             0,
                             item,
                             0,
                             1);
            newEx.type = (JalvirixBACnet.ExceptionType)item[0];
            // A type byte that matches none of these cases skips the switch, leaving the date,
            // month and week fields at their defaults, but the time values and priority are still
            // read.
            switch (newEx.type)
            {
                // A single date: bytes 1 to 4.
                case JalvirixBACnet.ExceptionType.DATE:
                    item = new byte[4];
                    Buffer.BlockCopy(rawContent,
                                     1,
                                     item,
                                     0,
                                     4);
                    newEx.date = GetDateEntryFromArrayXBL(item);
                    newEx.dateFrom = new JalvirixBACnet.DateEntry();
                    newEx.dateTo = new JalvirixBACnet.DateEntry();
                    newEx.month = 0xFF;
                    newEx.weekDay = 0xFF;
                    newEx.weekMonth = 0xFF;
                    break;
                // A date range: start date in bytes 1 to 4, end date in bytes 5 to 8.
                case JalvirixBACnet.ExceptionType.DATERANGE:
                    item = new byte[4];
                    Buffer.BlockCopy(rawContent,
                                     1,
                                     item,
                                     0,
                                     4);
                    newEx.dateFrom = GetDateEntryFromArrayXBL(item);
                    item = new byte[4];
                    Buffer.BlockCopy(rawContent,
                                     5,
                                     item,
                                     0,
                                     4);
                    newEx.dateTo = GetDateEntryFromArrayXBL(item);
                    newEx.date = new JalvirixBACnet.DateEntry();
                    newEx.month = 0xFF;
                    newEx.weekDay = 0xFF;
                    newEx.weekMonth = 0xFF;
                    break;
                // Three single bytes: month at byte 1, week of month at byte 2, day of week at
                // byte 3.
                case JalvirixBACnet.ExceptionType.WEEKNDAYS:
                    item = new byte[1];
                    Buffer.BlockCopy(rawContent,
                                     1,
                                     item,
                                     0,
                                     1);
                    newEx.month = (int)item[0];
                    item = new byte[1];
                    Buffer.BlockCopy(rawContent,
                                     2,
                                     item,
                                     0,
                                     1);
                    newEx.weekMonth = (int)item[0];
                    item = new byte[1];
                    Buffer.BlockCopy(rawContent,
                                     3,
                                     item,
                                     0,
                                     1);
                    newEx.weekDay = (int)item[0];
                    newEx.date = new JalvirixBACnet.DateEntry();
                    newEx.dateFrom = new JalvirixBACnet.DateEntry();
                    newEx.dateTo = new JalvirixBACnet.DateEntry();
                    break;
                case JalvirixBACnet.ExceptionType.CALENDARREF:
                    item = new byte[4];
                    Buffer.BlockCopy(rawContent,
                                     1,
                                     item,
                                     0,
                                     4);
                    // Unlike the time-value floats, these four bytes are not reversed, so
                    // BitConverter reads them in the host's own byte order.
                    newEx.calendarID = BitConverter.ToInt32(item, 0);
                    newEx.date = new JalvirixBACnet.DateEntry();
                    newEx.dateFrom = new JalvirixBACnet.DateEntry();
                    newEx.dateTo = new JalvirixBACnet.DateEntry();
                    newEx.month = 0xFF;
                    newEx.weekDay = 0xFF;
                    newEx.weekMonth = 0xFF;
                    break;
            }
            // Offset 9 is 1 type byte plus two 4-byte date fields; the block is read whatever the
            // type is.
            item = new byte[84];
            Buffer.BlockCopy(rawContent,
                             9,
                             item,
                             0,
                             84);
            newEx.timeValues = GetTimeValueListFromXBL(item);
            // The priority is the last byte of the slot, at offset 93 = 9 + 84.
            item = new byte[1];
            Buffer.BlockCopy(rawContent,
                             93,
                             item,
                             0,
                             1);
            newEx.exceptionPriority = (int)item[0];
            return newEx;
        }
        #endregion
        #region Excel

        /// <summary>
        /// Checks one grid row and returns the first problem found, so a row with several faults
        /// reports only the earliest. A "-" in an optional column means the column is empty.
        /// WARNING is returned only for an over-long BACnet name, and it returns at once, so the
        /// checks after it are not run for that row.
        /// </summary>
        internal RowValidation CheckThisExcelRow(System.Windows.Forms.DataGridViewRow tempRow, out string errorMessage)
        {
            int intVal = 0;
            int bacType;
            bool boolVal = false;
            errorMessage = "";

            // A row with the wrong number of cells fails before any cell is read by its column
            // index.
            if (tempRow.Cells.Count != columnsCount)
            {
                return RowValidation.ERROR;
            }
            if (!int.TryParse(tempRow.Cells[COL_CONFIGID].Value.ToString(), out intVal))
            {
                return RowValidation.ERROR;
            }
            if (!bool.TryParse(tempRow.Cells[COL_ENABLED].Value.ToString(), out boolVal))
            {
                return RowValidation.ERROR;
            }
            // An over-long name is not an error: the returned message says the text may be
            // shortened to fit the format.
            if (!JalvirixUtils.CheckByteLength(tempRow.Cells[COL_BACNAME].Value.ToString(), maxBacNameLength))
            {
                errorMessage = "The length of some text strings might change in order to adapt them at JalvirixBox MAPS format";

                return RowValidation.WARNING;
            }
            // A numeric type cell must map to a known type string.
            if (int.TryParse(tempRow.Cells[COL_BACTYPE].Value.ToString(), out bacType))
            {
                if (GetStringFromBacType((BACNetType)bacType) == null)
                {
                    return RowValidation.ERROR;
                }
            }
            // A type cell that is not a plain number must look like "N:..." and must match
            // ParseBacTypeString(N) exactly; a malformed prefix throws, and the exception is
            // logged and turned into ERROR.
            if (!int.TryParse(tempRow.Cells[COL_BACTYPE].Value.ToString(), out bacType))
            {
                try
                {
                    bacType = Convert.ToInt32(tempRow.Cells[COL_BACTYPE].Value.ToString().Split(':')[0]);
                    if (ParseBacTypeString((BACNetType)bacType) != tempRow.Cells[COL_BACTYPE].Value.ToString())
                    {
                        return RowValidation.ERROR;
                    }
                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError(ex);
                    return RowValidation.ERROR;
                }
            }
            // Unit text that resolves to the "unknown" description is rejected.
            if (JalvirixBACnet.GetUnitsFromFullString(tempRow.Cells[COL_UNITS].Value.ToString()).description == "unknown")
            {
                return RowValidation.ERROR;
            }
            // When set, the column must be an index below _NCList.Count.
            if (tempRow.Cells[COL_NC].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_NC].Value.ToString(), out intVal) || intVal >= _NCList.Count)
                {
                    return RowValidation.ERROR;
                }
            }
            // A map value is read from the number before ':'. Analog types may not have one at
            // all. For binary and multistate types it must be an index below the size of the
            // matching state list.
            if (tempRow.Cells[COL_MAPVALUE].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_MAPVALUE].Value.ToString().Split(':')[0], out intVal))
                {
                    return RowValidation.ERROR;
                }
                if (bacType == (int)BACNetType.analogInput ||
                    bacType == (int)BACNetType.analogOutput ||
                    bacType == (int)BACNetType.analogValue)
                {
                    return RowValidation.ERROR;
                }
                if (bacType == (int)BACNetType.binaryOutput ||
                    bacType == (int)BACNetType.binaryInput ||
                    bacType == (int)BACNetType.binaryValue)
                {
                    if (intVal >= _binaryStateValues.Count)
                    {
                        return RowValidation.ERROR;
                    }
                }
                if (bacType == (int)BACNetType.multiStateOutput ||
                    bacType == (int)BACNetType.multiStateInput ||
                    bacType == (int)BACNetType.multiStateValue)
                {
                    if (intVal >= _multiStateValues.Count)
                    {
                        return RowValidation.ERROR;
                    }
                }
            }
            if (tempRow.Cells[COL_NUMSTATES].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_NUMSTATES].Value.ToString(), out intVal))
                {
                    return RowValidation.ERROR;
                }
            }
            if (tempRow.Cells[COL_RELDEFAULT].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_RELDEFAULT].Value.ToString(), out intVal))
                {
                    return RowValidation.ERROR;
                }
            }
            // Output types must have a COL_RELDEFAULT value, and all other types must leave it as
            // "-"; together, these two checks require it exactly for outputs.
            if (TypeIsOutput((BACNetType)bacType))
            {
                if (tempRow.Cells[COL_RELDEFAULT].Value.ToString() == "-")
                {

                    return RowValidation.ERROR;
                }
            }
            if (!TypeIsOutput((BACNetType)bacType))
            {
                if (tempRow.Cells[COL_RELDEFAULT].Value.ToString() != "-")
                {

                    return RowValidation.ERROR;
                }
            }
            if (tempRow.Cells[COL_COVINCREMENT].Value.ToString() != "-")
            {
                if (!int.TryParse(tempRow.Cells[COL_COVINCREMENT].Value.ToString(), out intVal))
                {
                    return RowValidation.ERROR;
                }
            }
            // All checks passed.
            return RowValidation.OK;
        }

        /// <summary>
        /// Fills A1:B6 with the file title and name/value pairs for project, reference version,
        /// change date, author and layout version. The date uses the current culture's short date
        /// format.
        /// </summary>
        internal void WriteEDEHeader(IXLWorksheet worksheet, string _projectName)
        {
            worksheet.Cell("A1").Value = "# Proposal_Engineering-Data-Exchange - B.I.G.-EU";
            worksheet.Cell("A2").Value = "PROJECT_NAME";
            worksheet.Cell("B2").Value = _projectName;
            worksheet.Cell("B2").Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
            worksheet.Cell("A3").Value = "VERSION_OF_REFERENCEFILE";
            worksheet.Cell("B3").Value = "1";
            worksheet.Cell("A4").Value = "TIMESTAMP_OF_LAST_CHANGE";
            worksheet.Cell("B4").Value = DateTime.Now.ToShortDateString();
            worksheet.Cell("A5").Value = "AUTHOR_OF_LAST_CHANGE";
            worksheet.Cell("B5").Value = JalvirixOEM.ManufacturerName;
            worksheet.Cell("B5").Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
            worksheet.Cell("A6").Value = "VERSION_OF_LAYOUT";
            worksheet.Cell("B6").Value = "2.1";
            worksheet.Range("A2:A6").Style.Font.Bold = true;
            worksheet.Range("A2:B6").Style.Fill.SetBackgroundColor(XLColor.LightGray);
            worksheet.Range("A2:B6").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
        }
        /// <summary>
        /// Writes row 7, which marks columns as mandatory or optional. It then calls
        /// FillColumnHeader for row 8 and FillBACnetData for row 9 onward, so it must run after
        /// WriteEDEHeader has filled rows 1 to 6.
        /// </summary>
        internal void WriteEDETable(IXLWorksheet worksheet)
        {
            worksheet.Cell("A7").Value = "#mandatory";
            worksheet.Cell("B7").Value = "mandatory";
            worksheet.Cell("C7").Value = "mandatory";
            worksheet.Cell("D7").Value = "mandatory";
            worksheet.Cell("E7").Value = "mandatory";
            worksheet.Range("A7:E7").Style.Fill.SetBackgroundColor(XLColor.Red);
            // Writes "optional" from column 6 (F) up to column MAX_EXCEPTIONS; the green fill and
            // borders below always cover F to P.
            for (int ii = 6; ii <= MAX_EXCEPTIONS; ii++)
            {
                worksheet.Cell(7, ii).Value = "optional";
            }
            worksheet.Range("F7:P7").Style.Fill.SetBackgroundColor(XLColor.MediumSeaGreen);
            worksheet.Range("A7:P8").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A7:P8").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A7:P7").Style.Font.Bold = true;
            FillColumnHeader(worksheet);
            FillBACnetData(worksheet);
        }

        /// <summary>
        /// Changes only the first entry of _BDTTable and does nothing when the table is empty.
        /// </summary>
        internal void UpdateBBMDIP(string ip)
        {
            if (_BDTTable.Count > 0)
            {
                // The entry is read, changed and stored back, so the change is kept even if the
                // entry type is a struct.
                var temp = _BDTTable[0];
                temp.ipAddress = ip;
                _BDTTable[0] = temp;
            }
        }

        /// <summary>
        /// Same pattern as UpdateBBMDIP, for the port of the first entry.
        /// </summary>
        internal void UpdateBBMDPort(int port)
        {
            if (_BDTTable.Count > 0)
            {
                var temp = _BDTTable[0];
                temp.port = port;
                _BDTTable[0] = temp;
            }
        }

        /// <summary>
        /// Writes the 16 column names A to P in row 8. The gold, light green and sky blue fills on
        /// D, N and O match the fills FillBACnetData gives those columns in every data row.
        /// </summary>
        private void FillColumnHeader(IXLWorksheet worksheet)
        {
            worksheet.Cell("A8").Value = "# keyname";
            worksheet.Cell("B8").Value = "device-obj-instance";
            worksheet.Cell("C8").Value = "object-name";
            worksheet.Cell("D8").Value = "object-type";
            worksheet.Cell("E8").Value = "object-instance";
            worksheet.Cell("F8").Value = "description";
            worksheet.Cell("G8").Value = "present-value-default";
            worksheet.Cell("H8").Value = "min-present-value";
            worksheet.Cell("I8").Value = "max-present-value";
            worksheet.Cell("J8").Value = "settable";
            worksheet.Cell("K8").Value = "supports COV";
            worksheet.Cell("L8").Value = "hi-limit";
            worksheet.Cell("M8").Value = "low-limit";
            worksheet.Cell("N8").Value = "state-text-refrence";
            worksheet.Cell("O8").Value = "unit-code";
            worksheet.Cell("P8").Value = "vendor-specific-address";
            worksheet.Range("A8:E8").Style.Fill.SetBackgroundColor(XLColor.Red);
            worksheet.Range("F8:P8").Style.Fill.SetBackgroundColor(XLColor.MediumSeaGreen);

            worksheet.Cell("D8").Style.Fill.SetBackgroundColor(XLColor.Gold);
            worksheet.Cell("N8").Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            worksheet.Cell("O8").Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
        }

        /// <summary>
        /// Writes the device row at row 9, then one row per object from row 10: first _bacObjects,
        /// then _NCList, _calendars, _schedulers and _trendLogs. Only _bacObjects rows get
        /// settable, COV, state-text and unit values; the other lists get name, device instance,
        /// type and instance only.
        /// </summary>
        private void FillBACnetData(IXLWorksheet worksheet)
        {
            int row = 0;

            SetDeviceRow(worksheet);
            row++;

            // Get relevant objects' LUT in order of appearance

            List<int> LUT = new List<int>();
            // Builds the state-text list in order of first appearance. Binary lookup indexes are
            // stored with 100 added, so a binary and a multistate object with the same lutIndex
            // get separate entries.
            for (int ii = 0; ii < _bacObjects.Count; ii++)
            {
                if (_bacObjects[ii].lutIndex != -1 && ObjectIsMultistate(_bacObjects[ii]) && !LUT.Contains(_bacObjects[ii].lutIndex))
                {
                    LUT.Add(_bacObjects[ii].lutIndex);
                }
                else if (_bacObjects[ii].lutIndex != -1 && ObjectIsBinary(_bacObjects[ii]) && !LUT.Contains(_bacObjects[ii].lutIndex + 100))
                {
                    LUT.Add(_bacObjects[ii].lutIndex + 100);
                }
            }

            // row goes from 1 to 10, the first row after the device row.
            row += 9;  // Adding standard objects first
            for (int ii = 0; ii < _bacObjects.Count; ii++)
            {
                worksheet.Cell("A" + row).Value = _bacObjects[ii].name;
                worksheet.Cell("B" + row).Value = devInstance.ToString();
                worksheet.Cell("C" + row).Value = _bacObjects[ii].name;
                worksheet.Cell("D" + row).Value = ((int)_bacObjects[ii].typeIndex).ToString();
                worksheet.Cell("D" + row).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell("E" + row).Value = _bacObjects[ii].bacInstance.ToString();
                // Input objects are marked not settable; every other object is marked settable.
                if (JalvirixBACnet.ObjectIsInput(_bacObjects[ii]))
                {
                    worksheet.Cell("J" + row).Value = "N";
                }
                else
                {
                    worksheet.Cell("J" + row).Value = "Y";
                }
                worksheet.Cell("K" + row).Value = "Y";
                // Column N holds the position in LUT, not the raw lutIndex. Example: objects
                // multistate 3, binary 3, multistate 0 give LUT [3, 103, 0], so their N values are
                // 0, 1 and 2.
                if (_bacObjects[ii].lutIndex != -1 && ObjectIsMultistate(_bacObjects[ii]))
                {
                    int index = LUT.FindIndex(x => x == _bacObjects[ii].lutIndex);
                    worksheet.Cell("N" + row).Value = index.ToString();
                }
                else if (_bacObjects[ii].lutIndex != -1 && ObjectIsBinary(_bacObjects[ii]))
                {
                    int index = LUT.FindIndex(x => x == _bacObjects[ii].lutIndex + 100);
                    worksheet.Cell("N" + row).Value = index.ToString();
                }
                worksheet.Cell("N" + row).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                // The unit code is left blank when there are no units or the index is -1.
                if (_bacObjects[ii].units.index != -1 && _bacObjects[ii].units.index != (int)BACUnits.NOUNITS)
                {
                    worksheet.Cell("O" + row).Value = _bacObjects[ii].units.index.ToString();
                }
                worksheet.Cell("O" + row).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            for (int ii = 0; ii < _NCList.Count; ii++)
            {
                worksheet.Cell("A" + row).Value = _NCList[ii].name;
                worksheet.Cell("B" + row).Value = devInstance.ToString();
                worksheet.Cell("C" + row).Value = _NCList[ii].name;
                worksheet.Cell("D" + row).Value = ((int)_NCList[ii].typeIndex).ToString();
                worksheet.Cell("D" + row).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell("E" + row).Value = _NCList[ii].bacInstance.ToString();
                worksheet.Cell("N" + row).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell("O" + row).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            for (int ii = 0; ii < _calendars.Count; ii++)
            {
                worksheet.Cell("A" + row).Value = _calendars[ii].name;
                worksheet.Cell("B" + row).Value = devInstance.ToString();
                worksheet.Cell("C" + row).Value = _calendars[ii].name;
                worksheet.Cell("D" + row).Value = ((int)_calendars[ii].typeIndex).ToString();
                worksheet.Cell("D" + row).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell("E" + row).Value = _calendars[ii].bacInstance.ToString();
                worksheet.Cell("N" + row).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell("O" + row).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            for (int ii = 0; ii < _schedulers.Count; ii++)
            {
                worksheet.Cell("A" + row).Value = _schedulers[ii].name;
                worksheet.Cell("B" + row).Value = devInstance.ToString();
                worksheet.Cell("C" + row).Value = _schedulers[ii].name;
                worksheet.Cell("D" + row).Value = ((int)_schedulers[ii].typeIndex).ToString();
                worksheet.Cell("D" + row).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell("E" + row).Value = _schedulers[ii].bacInstance.ToString();
                worksheet.Cell("N" + row).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell("O" + row).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            for (int ii = 0; ii < _trendLogs.Count; ii++)
            {
                worksheet.Cell("A" + row).Value = _trendLogs[ii].name;
                worksheet.Cell("B" + row).Value = devInstance.ToString();
                worksheet.Cell("C" + row).Value = _trendLogs[ii].name;
                worksheet.Cell("D" + row).Value = ((int)_trendLogs[ii].typeIndex).ToString();
                worksheet.Cell("D" + row).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell("E" + row).Value = _trendLogs[ii].bacInstance.ToString();
                worksheet.Cell("N" + row).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                worksheet.Cell("O" + row).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                row++;
            }
            // row has moved one past the last written row, so the borders run from the device row
            // to the last object row; with no objects, only row 9 is framed.
            worksheet.Range("A9:P" + (row - 1)).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A9:P" + (row - 1)).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
        }

        /// <summary>
        /// Fills row 9 with the device itself. The name is repeated as the key, the object name and
        /// the description, and the device is marked as neither settable nor supporting COV.
        /// </summary>
        private void SetDeviceRow(IXLWorksheet worksheet)
        {
            // Device Row
            worksheet.Cell("A9").Value = devName;
            worksheet.Cell("B9").Value = devInstance.ToString();
            worksheet.Cell("C9").Value = devName;
            // The object type is written as the number 8, while the object rows store their type
            // as text.
            worksheet.Cell("D9").Value = 8;
            worksheet.Cell("D9").Style.Fill.SetBackgroundColor(XLColor.Gold);
            worksheet.Cell("E9").Value = devInstance.ToString();
            worksheet.Cell("F9").Value = devName;
            worksheet.Cell("J9").Value = "N";
            worksheet.Cell("K9").Value = "N";
            worksheet.Cell("N9").Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            worksheet.Cell("O9").Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
        }

        /// <summary>
        /// Adds the three lookup sheets after the main sheet. Each sheet is filled before
        /// AdjustToContents, because column widths are measured from the content already present.
        /// </summary>
        internal void AddEDEWorksheets(XLWorkbook workBookClosed)
        {
            var wksht = workBookClosed.Worksheets.Add("State-Texts");
            SetStateTextWorksheet(wksht);
            wksht.Columns().AdjustToContents();

            wksht = workBookClosed.Worksheets.Add("Unit-Texts");
            SetUnitsWorksheet(wksht);
            wksht.Columns().AdjustToContents();

            wksht = workBookClosed.Worksheets.Add("Object-Types");
            SetObjectTypesWorksheet(wksht);
            wksht.Columns().AdjustToContents();
        }
        #endregion
    }
}
