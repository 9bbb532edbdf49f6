/*
 * Converts BACnet trend log, schedule and exception settings into big-endian XBL byte blocks, and
 * reads calendar, notification class and schedule blocks back into the router's local lists. On
 * the write side, the node builders fill a fixed-size buffer through the Populate helpers, and
 * each helper takes a starting offset and writes a fixed-size record there. On the read side,
 * ExtractObjectsInfoFromXBL reads each object ID and hands the raw block to the matching Update
 * method. Each Update method decodes the block and writes a rebuilt entry back into _calendars,
 * _NCList or _schedulers at the same index. Entries already in those lists are reused by position,
 * so fields the byte blocks do not carry, such as names and descriptions, survive a read.
 */
using System;
using System.Linq;
using System.Collections.Generic;


using Newtonsoft.Json;
using Ookii.Dialogs;
using SelroTor;
using CSharpAnalytics;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;

using QuameTix.Protocols.BAC;
using System.Net;
using System.IO.Ports;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Data;
using QuameTix.JalvirixUtils;
using MetroFramework.Forms;
using System.Net.NetworkInformation;
using Timer = System.Windows.Forms.Timer;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.ServiceModel.Configuration;

using MetroFramework.Controls;
using MetroFramework;
using QuameTix.Forms;
using QuameTix.Protocols.BAC.Internal;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Builds the 23-byte trend log configuration record. Byte 0 is the mode and byte 1 the
        /// enabled flag. Bytes 2–8 hold the start date and time and bytes 9–15 the stop date and
        /// time. Bytes 16–17 hold the interval, byte 18 the stop-when-full flag and bytes 19–22 the
        /// COV increment. The record is returned wrapped in an XblNode with tag 2.
        /// </summary>
        private XblNode GetSpecialConfigStruct(BacTrendLog trendLog)
        {
            // 1 + 1 + 14 + 2 + 1 + 4 = 23 bytes, and every offset below must stay inside this
            // length.
            byte[] trendLogSpec = new byte[1 + 1 + 14 + 2 + 1 + 4]; //struct length Object information
            // Copying one byte of BitConverter output keeps only the lowest byte on a
            // little-endian host, so each field here is truncated to 0–255.
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.TrendMode), 0, trendLogSpec, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.Enabled), 0, trendLogSpec, 1, 1);
            int weekDay;
            // DayOfWeek counts Sunday as 0 and Monday as 1, so only Sunday needs remapping to get
            // the 1 (Monday) to 7 (Sunday) range. For example, a Saturday start stays 6 and a
            // Sunday start becomes 7.
            if (trendLog.StartTime.DayOfWeek == DayOfWeek.Sunday) //sunday
                weekDay = 7;
            else
                weekDay = (int)trendLog.StartTime.DayOfWeek;
            int weekDayStop;
            // Start and stop times are written only for a log with a limited validity window. An
            // always-valid log gets both windows filled with 0xFF instead.
            if (!trendLog.AlwaysValid)
            {
                if (trendLog.StopTime.DayOfWeek == DayOfWeek.Sunday) //sunday
                    weekDayStop = 7;
                else
                    weekDayStop = (int)trendLog.StopTime.DayOfWeek;
                //Start Time Date
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Year - 1900), 0, trendLogSpec, 2, 1);  // year-1900
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Month), 0, trendLogSpec, 3, 1); // month
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Day), 0, trendLogSpec, 4, 1);  // day of month
                Buffer.BlockCopy(BitConverter.GetBytes(weekDay), 0, trendLogSpec, 5, 1); // dayOfWeek ( 0x01 (day 1) Monday - 0x07 (day 7) Sunday)
                                                                                          //Start Time Hour
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Hour), 0, trendLogSpec, 6, 1);  // hour
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Minute), 0, trendLogSpec, 7, 1);  // minute
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Second), 0, trendLogSpec, 8, 1);  // seconds
                //Stop Time Date
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Year - 1900), 0, trendLogSpec, 9, 1);  // year-1900
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Month), 0, trendLogSpec, 10, 1); // month
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Day), 0, trendLogSpec, 11, 1);  // day of month
                Buffer.BlockCopy(BitConverter.GetBytes(weekDayStop), 0, trendLogSpec, 12, 1); // dayOfWeek ( 0x01 (day 1) Monday - 0x07 (day 7) Sunday)
                                                                                              //Stop Time Hour
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Hour), 0, trendLogSpec, 13, 1);  // hour
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Minute), 0, trendLogSpec, 14, 1);  // minute
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Second), 0, trendLogSpec, 15, 1);  // seconds
            }
            else
            {
                // All 14 date and time bytes (offsets 2–15) are set to 0xFF, covering both the
                // start and the stop block.
                Buffer.BlockCopy(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0, trendLogSpec, 2, 14);
            }
            // The interval is only meaningful in mode 0, so any other mode writes zero to bytes
            // 16–17.
            if (trendLog.TrendMode != 0)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, trendLogSpec, 16, 2);
            }
            else
            {
                // The interval is cast to 16 bits and byte-swapped so it lands big-endian. A
                // 60-second interval becomes 0x00 0x3C.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)trendLog.Interval)), 0, trendLogSpec, 16, 2); // Bytes 17-18	  Unsigned 16 Log Interval Log interval in seconds  (0x0F to 0xFF) 000F - 00FF)
            }
            // BitConverter.GetBytes(bool) yields a single 0 or 1 byte.
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopWhenFull), 0, trendLogSpec, 18, 1); //Boolean (0x00 – False, 0x01 – True)
            Byte[] covIncrement = BitConverter.GetBytes(trendLog.CovIncrement);
            // BitConverter emits the float little-endian on this host, so the bytes are reversed
            // to store it big-endian like the other multi-byte fields.
            Array.Reverse(covIncrement);
            Buffer.BlockCopy(covIncrement, 0, trendLogSpec, 19, 4); //	Bytes 20-23 Real COV Increment  (Valid values >0.0)

            XblNode trendLogSpecConfig = new XblNode(2, (UInt32)trendLogSpec.Length, trendLogSpec, false);

            return trendLogSpecConfig;
        }
        #region Update localLists

        /// <summary>
        /// Checks Object Names lengths and update the truncated names in localList
        /// </summary>
        internal void TruncateObjectsName()
        {
            // Truncation runs only when the configured limit is exactly 32, and any other value
            // leaves all names unchanged. When it runs, it walks the object, notification class,
            // calendar, schedule and trend log lists in turn.
            if (maxBacNameLength == 32)
            {
                for (int i = 0; i < _bacObjects.Count; i++)
                {
                    // A copy of the entry gets the truncated name and is written back at the same
                    // index, so the list slot itself is replaced rather than edited through an
                    // indexer result.
                    BACNetSrvObject aux = new BACNetSrvObject(_bacObjects[i]);
                    aux.Name = TypeUtils.GetStringWithTruncate(aux.Name, maxBacNameLength);
                    _bacObjects[i] = aux;
                }
                for (int i = 0; i < _NCList.Count; i++)
                {
                    NotificationClassObject aux = new NotificationClassObject(_NCList[i]);
                    aux.name = TypeUtils.GetStringWithTruncate(aux.name, maxBacNameLength);
                    _NCList[i] = aux;
                }
                for (int i = 0; i < _calendars.Count; i++)
                {
                    BACCalendar aux = new BACCalendar(_calendars[i]);
                    aux.Name = TypeUtils.GetStringWithTruncate(aux.Name, maxBacNameLength);
                    _calendars[i] = aux;
                }
                for (int i = 0; i < _schedulers.Count; i++)
                {
                    BacSchedule aux = new BacSchedule(_schedulers[i]);
                    aux.Name = TypeUtils.GetStringWithTruncate(aux.Name, maxBacNameLength);
                    _schedulers[i] = aux;
                }
                for (int i = 0; i < _trendLogs.Count; i++)
                {
                    BacTrendLog aux = new BacTrendLog(_trendLogs[i]);
                    aux.Name = TypeUtils.GetStringWithTruncate(aux.Name, maxBacNameLength);
                    _trendLogs[i] = aux;
                }
            }
        }
        #endregion

        #region XBLNodeConversion
        /// <summary>
        /// Packs the schedule's referenced object IDs into a tag-7 XblNode, four big-endian bytes
        /// per ID.
        /// </summary>
        private XblNode GetLOPRNode(BacSchedule scheduler)
        {
            // The buffer is sized for every listed ID. IDs skipped by PopulateObjIdsXBLArray leave
            // their four bytes at the array's zero initial value at the tail.
            byte[] objectIDs = new byte[scheduler.ObjIds.Count * 4];
            int offset = 0;

            PopulateObjIdsXBLArray(scheduler.ObjIds, objectIDs, offset);

            XblNode LOPRContent = new XblNode(7, (UInt32)objectIDs.Length, objectIDs, false);

            return LOPRContent;

        }

        /// <summary>
        /// Same packing as the schedule overload, taken from the trend log's ObjectIdList.
        /// </summary>
        private XblNode GetLOPRNode(BacTrendLog trendLog)
        {
            byte[] objectIDs = new byte[trendLog.ObjectIdList.Count * 4];
            int offset = 0;

            PopulateObjIdsXBLArray(trendLog.ObjectIdList, objectIDs, offset);

            XblNode LOPRContent = new XblNode(7, (UInt32)objectIDs.Length, objectIDs, false);

            return LOPRContent;

        }
        #endregion

        #region XBLWritingHelpers
        /// <summary>
        /// Writes seven day blocks of 84 bytes each (12 slots × 7 bytes), 588 bytes in total,
        /// starting at offset. weekScheduler must hold at least seven lists, with index 0 as Monday
        /// and index 6 as Sunday.
        /// </summary>
        private void PopulateWeekSchedulerXBLArray(List<List<BacTimeValue>> weekScheduler, byte[] specArray, int offset, int type)
        {
            // monday
            PopulateTimeValueArrayXBL(weekScheduler[0], specArray, offset, type);
            // tuesday
            offset += 84;
            PopulateTimeValueArrayXBL(weekScheduler[1], specArray, offset, type);
            // wednesday
            offset += 84;
            PopulateTimeValueArrayXBL(weekScheduler[2], specArray, offset, type);
            // thuersday
            offset += 84;
            PopulateTimeValueArrayXBL(weekScheduler[3], specArray, offset, type);
            // friday
            offset += 84;
            PopulateTimeValueArrayXBL(weekScheduler[4], specArray, offset, type);
            // saturday
            offset += 84;
            PopulateTimeValueArrayXBL(weekScheduler[5], specArray, offset, type);
            // sunday
            offset += 84;
            PopulateTimeValueArrayXBL(weekScheduler[6], specArray, offset, type);
        }
        /// <summary>
        /// Only IDs found in _enabledBacObjects are written, and offset advances just for those.
        /// Listing IDs 5, 9 and 12 with only 9 enabled writes 9 at bytes 0–3 and nothing else.
        /// </summary>
        private void PopulateObjIdsXBLArray(List<int> objectIDs, byte[] specArray, int offset)
        {
            foreach (int id in objectIDs)
            {
                // Skip objects that are not enabled in the HW
                if (_enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ObjectID == id) == -1)
                {
                    continue;
                }
                // Each ID is cast to 32 bits and byte-swapped into big-endian order.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)id)), 0, specArray, offset, 4);
                offset += 4;
            }
        }

        /// <summary>
        /// Fills one 94-byte record per exception, then pads with empty records until
        /// MAX_EXCEPTIONS records have been written. A list of 3 therefore produces 3 filled
        /// records followed by MAX_EXCEPTIONS − 3 empty ones.
        /// </summary>
        private void PopulateExceptionListXBLArray(List<BacExceptionEvent> exceptionEventList, byte[] specArray, int offset, int type)
        {
            // 94 = 9 bytes of type and date fields + 84 bytes of time values + 1 priority byte,
            // matching the layout PopulateExceptionXBLArray writes.
            int dimensionArray = 94;
            foreach (BacExceptionEvent exceptionEvent in exceptionEventList)
            {
                PopulateExceptionXBLArray(exceptionEvent, specArray, offset, type);
                offset += dimensionArray;
            }

            // in case ObjectList contains less configured objects than MAX, we need to fill the others with not configured
            for (int i = exceptionEventList.Count; i < MAX_EXCEPTIONS; i++)
            {
                byte[] aux = new byte[dimensionArray];
                // An empty record is marked by 0xFF in its type byte, with the remaining 93 bytes
                // left zero.
                aux[0] = 0xFF;
                Buffer.BlockCopy(aux, 0, specArray, offset, dimensionArray);
                offset += dimensionArray;
            }
        }

        /// <summary>
        /// Writes one 94-byte exception record at offset. Byte 0 is the type and bytes 1–8 are
        /// type-specific. Bytes 9–92 hold the time values and byte 93 the priority. offset is a
        /// local copy, so the caller must advance its own offset by 94.
        /// </summary>
        private void PopulateExceptionXBLArray(BacExceptionEvent exceptionEvent, byte[] specArray, int offset, int type)
        {
            // Only the low byte of the enum value is stored as the type code.
            Buffer.BlockCopy(BitConverter.GetBytes((int) exceptionEvent.Type), 0, specArray, offset, 1);

            switch (exceptionEvent.Type)
            {
                case ExceptionType.DATE:
                    // A year of 255 is written as-is. Any other year is stored as an offset from
                    // 1900, so year 1900 + 24 becomes 24.
                    if(exceptionEvent.SingleDate.Year == 255)
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Year), 0, specArray, 1 + offset, 1);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Year - 1900), 0, specArray, 1 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Month), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Day), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.WeekDay), 0, specArray, 4 + offset, 1);
                    // A single date only fills bytes 1–4, so bytes 5–8 are zeroed to keep the
                    // record at a fixed size.
                    Buffer.BlockCopy(new byte[] { 0, 0, 0, 0 }, 0, specArray, 5 + offset, 4);
                    break;
                case ExceptionType.DATERANGE:
                    if (exceptionEvent.DateFrom.Year == 255)
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Year), 0, specArray, 1 + offset, 1);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Year - 1900), 0, specArray, 1 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Month), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Day), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.WeekDay), 0, specArray, 4 + offset, 1);

                    if (exceptionEvent.DateTo.Year == 255)
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Year), 0, specArray, 5 + offset, 1);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Year - 1900), 0, specArray, 5 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Month), 0, specArray, 6 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Day), 0, specArray, 7 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.WeekDay), 0, specArray, 8 + offset, 1);
                    break;
                // Month, week-of-month and weekday fill bytes 1–3 and the rest of the 9-byte
                // header is zeroed.
                case ExceptionType.WEEKNDAYS:
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.Month), 0, specArray, 1 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.WeekMonth), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.WeekDay), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(new byte[] { 0, 0, 0, 0, 0 }, 0, specArray, 4 + offset, 5);
                    break;
                case ExceptionType.CALENDARREF:
                    int objectID = 0;
                    // CalendarId is treated as an index into _calendars. An index at or past the
                    // list's end writes object ID 0 instead of a calendar's ID.
                    if (exceptionEvent.CalendarId < _calendars.Count)
                    {
                        objectID = JalvirixBACnet.GetObjectID(BacnetType.CAL, _calendars[exceptionEvent.CalendarId].BacInstance);
                    }
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)objectID)), 0, specArray, 1 + offset, 4);
                    Buffer.BlockCopy(new byte[] { 0, 0, 0, 0 }, 0, specArray, 5 + offset, 4);
                    break;
            }
            // Date fields take 9 bytes, followed by 12 time values of 7 bytes each
            offset += 9;
            PopulateTimeValueArrayXBL(exceptionEvent.TimeValues, specArray, offset, type);
            offset += 84;
            // The priority sits right after the 84 time-value bytes, at byte 93 of the record.
            Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.ExceptionPriority), 0, specArray, offset, 1);
        }

        /// <summary>
        /// Validates the relinquish default of a binary or multistate object. On success it returns
        /// "0". On failure it returns a message and stores the object's ConfigID in firstError.
        /// Other object kinds always pass.
        /// </summary>
        internal string CheckProjectObjects(BACNetSrvObject checkObject, ref int firstError)
        {
            // RD validity check
            if (JalvirixBACnet.ObjectIsBinary(checkObject))
            {
                // For binary objects −1 means no relinquish default is set and is accepted. Any
                // other value must parse to 0 or 1.
                if (checkObject.RelinquishDefault != -1)
                {
                    int aux;
                    // The value is round-tripped through its text, so a value holding a fraction
                    // fails int.TryParse and is reported as invalid.
                    if (!int.TryParse(checkObject.RelinquishDefault.ToString(), out aux) || (aux < 0 || aux > 1))
                    {
                        firstError = checkObject.ConfigID;
                        return "Set a valid RD binary value";
                    }
                }
            }
            else if (JalvirixBACnet.ObjectIsMultistate(checkObject))
            {
                int aux;
                // Multistate outputs must have a relinquish default of at least 1, so −1 is
                // rejected for them.
                if (JalvirixBACnet.ObjectIsOutput(checkObject) && (!int.TryParse(checkObject.RelinquishDefault.ToString(), out aux) || aux <= 0))
                {
                    firstError = checkObject.ConfigID;
                    return "Set a valid RD multistate value";
                }
                // Multistate inputs and values may leave it at −1, but any value that is set must
                // also be at least 1.
                if (!JalvirixBACnet.ObjectIsOutput(checkObject) && checkObject.RelinquishDefault != -1)
                {
                    if (!int.TryParse(checkObject.RelinquishDefault.ToString(), out aux) || aux <= 0)
                    {
                        firstError = checkObject.ConfigID;
                        return "Set a valid RD multistate value";
                    }
                }
            }

            // Callers test for the literal "0" to mean no error.
            return "0";
        }

        #endregion

        #region XBLDataHelpers
        /// <summary>
        /// Writes up to MAX_TIMEVALUES 7-byte slots at offset and pads the rest with 0xFF. Each
        /// slot is a kind byte (0 = start with value, 1 = end), hour, minute and a 4-byte
        /// big-endian value.
        /// </summary>
        private void PopulateTimeValueArrayXBL(List<BacTimeValue> timeValueList, byte[] specArray, int offset, int type)
        {
            // The list is copied and sorted by StartHour and StartMinute, so the caller's list
            // stays in its order.
            List<BacTimeValue> auxTimeValueList = new List<BacTimeValue>(timeValueList.ToList());

            // Ordering is by hour, then minute. LINQ ordering is stable, so entries with equal
            // start times keep their input order.
            auxTimeValueList = auxTimeValueList.OrderBy(x => x.StartHour).ThenBy(x => x.StartMinute).ToList();

            int timeValuesPopulated = 0;
            for (int i = 0; i < auxTimeValueList.Count; i++)
            {
                // Kind byte 0 marks a slot that starts a value at the given hour and minute.
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, offset, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(auxTimeValueList[i].StartHour), 0, specArray, 1 + offset, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(auxTimeValueList[i].StartMinute), 0, specArray, 2 + offset, 1);
                // Type 0 stores the value as a big-endian float. Other types store it as a
                // big-endian 32-bit integer.
                if (type == 0) // value written with its bytes reversed
                {
                    Byte[] castedFloat = BitConverter.GetBytes(auxTimeValueList[i].Value);
                    Array.Reverse(castedFloat);
                    Buffer.BlockCopy(castedFloat, 0, specArray, 3 + offset, 4);
                }
                else
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)Convert.ToInt32(auxTimeValueList[i].Value))), 0, specArray, 3 + offset, 4);
                offset += 7;
                if (auxTimeValueList[i].HasEndTime)
                {
                    // When an entry ends exactly where the next one starts, the end slot is left
                    // out because the next start slot already marks that boundary. For 08:00–12:00
                    // followed by 12:00–18:00, the slots written are 08:00, 12:00 and an end at
                    // 18:00, which is 3 slots.
                    if ((auxTimeValueList.Count > i + 1) && (auxTimeValueList[i].FinishHour == auxTimeValueList[i + 1].StartHour) && (auxTimeValueList[i].FinishMinute == auxTimeValueList[i + 1].StartMinute))
                    {
                        // Only the start slot of this entry is counted.
                        timeValuesPopulated++;
                    }
                    else
                    {
                        // Kind byte 1 marks an end slot, and its value bytes are zeroed.
                        Buffer.BlockCopy(BitConverter.GetBytes(1), 0, specArray, offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(auxTimeValueList[i].FinishHour), 0, specArray, 1 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(auxTimeValueList[i].FinishMinute), 0, specArray, 2 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, 3 + offset, 4);
                        offset += 7;
                        timeValuesPopulated += 2;
                    }
                }
                else
                    timeValuesPopulated++;
            }

            // in case ObjectList contains less configured objects than MAX, we need to fill the others with not configured
            for (int i = timeValuesPopulated; i < MAX_TIMEVALUES; i++)
            {
                Buffer.BlockCopy(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0, specArray, offset, 7);
                offset += 7;
            }
        }

        /// <summary>
        /// Takes the first child of the node as an array of rows. Column 0 holds a 4-byte
        /// big-endian object ID and column 1 the object's raw configuration block. Calendars,
        /// notification classes and schedules are decoded, and rows of any other type are ignored.
        /// </summary>
        private void ExtractObjectsInfoFromXBL(XblNode objectsNode)
        {
            XblArray objectsArray = (XblArray)objectsNode.Items[0];

            for (int index = 0; index < objectsArray.items.Count(); index++)
            {
                byte[] auxArray = new byte[4];
                // The four ID bytes are reversed before BitConverter reads them, which converts
                // big-endian wire order to the host's little-endian order.
                Buffer.BlockCopy(objectsArray.items[index][0].rawContent, 0, auxArray, 0, 4);
                Array.Reverse(auxArray);
                int instance = BitConverter.ToInt32(auxArray, 0);
                // The object type is taken from the object ID, and that type picks the decoder for
                // the raw block.
                switch ((BacnetType)JalvirixBACnet.GetTypeIndexFromObjectID(instance))
                {
                    case BacnetType.CAL:
                        UpdateCalendarSpecConfigFromXBL(instance, objectsArray.items[index][1].rawContent);
                        break;
                    case BacnetType.NC:
                        UpdateNCSpecConfigFromXBL(instance, objectsArray.items[index][1].rawContent);
                        break;
                    case BacnetType.SCH:
                        UpdateSchedulerSpecConfigFromXBL(instance, objectsArray.items[index][1].rawContent);
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes 32 calendar entries of 9 bytes each (a type byte plus 8 data bytes) into the
        /// calendar whose ObjectID matches. Entries with unknown types are dropped, and an
        /// unmatched ID changes nothing.
        /// </summary>
        private void UpdateCalendarSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int calendarLength = 32;
            int calendarIndex = _calendars.FindIndex((BACCalendar x) => x.ObjectID == objectID);
            if (calendarIndex >= 0)
            {
                BACCalendar auxConfigCalendar = _calendars[calendarIndex];
                // The old entries are kept so that slot i of the block can reuse entry i, keeping
                // fields such as Description that the bytes do not carry.
                List<CalendarEntry> aux = auxConfigCalendar.CalEntries.ToList();
                auxConfigCalendar.CalEntries = new List<CalendarEntry>();
                for (int i = 0; i < calendarLength; i++)
                {
                    CalendarEntry calEntry;
                    if (aux.Count > i)
                        calEntry = aux[i];
                    else
                        calEntry = new CalendarEntry();

                    byte[] buffArray = new byte[1];
                    // Entry i starts at i × 9, so entry 3 reads its type at byte 27 and its data
                    // from byte 28.
                    Buffer.BlockCopy(rawContent, i * 9, buffArray, 0, 1);
                    calEntry.Type = buffArray[0];
                    switch (calEntry.Type)
                    {
                        // Type 0 is a single date in bytes 1–4. The range and week fields are
                        // reset, with 255 marking the unused numeric ones.
                        case 0:
                            buffArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, buffArray, 0, 4);
                            calEntry.SingleDate = GetDateEntryFromArrayXBL(buffArray);
                            calEntry.DateFrom = new BacnetDateEntry();
                            calEntry.DateTo = new BacnetDateEntry();
                            calEntry.Month = 255;
                            calEntry.DayOfWeek = 255;
                            calEntry.WeekMonth = 255;
                            break;
                        // Type 1 is a date range, with the start date in bytes 1–4 and the end
                        // date in bytes 5–8.
                        case 1:
                            buffArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, buffArray, 0, 4);
                            calEntry.DateFrom = GetDateEntryFromArrayXBL(buffArray);
                            buffArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 5, buffArray, 0, 4);
                            calEntry.DateTo = GetDateEntryFromArrayXBL(buffArray);
                            calEntry.SingleDate = new BacnetDateEntry();
                            calEntry.Month = 255;
                            calEntry.DayOfWeek = 255;
                            calEntry.WeekMonth = 255;
                            break;
                        // Type 2 stores month, week-of-month and day-of-week in bytes 1–3.
                        case 2:
                            buffArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, buffArray, 0, 1);
                            calEntry.Month = Convert.ToInt32(buffArray[0]);
                            buffArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 2, buffArray, 0, 1);
                            calEntry.WeekMonth = Convert.ToInt32(buffArray[0]);
                            buffArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 3, buffArray, 0, 1);
                            calEntry.DayOfWeek = Convert.ToInt32(buffArray[0]);
                            calEntry.SingleDate = new BacnetDateEntry();
                            calEntry.DateFrom = new BacnetDateEntry();
                            calEntry.DateTo = new BacnetDateEntry();
                            break;
                        // Any other type byte, including the 0xFF padding of empty slots, becomes
                        // 255 so the entry is skipped below.
                        default:
                            calEntry.Type = 255;
                            break;
                    }
                    // Kept entries are renumbered densely, so the first kept entry without a
                    // description is named Entry_0 even if earlier slots were dropped.
                    if (calEntry.Type != 255)
                    {
                        if (calEntry.Description == null)
                        {
                            CalendarEntry obj = calEntry;
                            obj.Description = "Entry_" + auxConfigCalendar.CalEntries.Count;
                        }
                        auxConfigCalendar.CalEntries.Add(calEntry);
                    }
                }
                _calendars[calendarIndex] = auxConfigCalendar;
            }
        }

        /// <summary>
        /// Decodes a notification class block into the entry whose objectID matches. Bytes 0–2 hold
        /// priorities and byte 3 the ack-required flags. Byte 4 holds the destination count,
        /// followed by that many destinations. An unmatched ID changes nothing.
        /// </summary>
        private void UpdateNCSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int NCIndex = _NCList.FindIndex((NotificationClassObject x) => x.objectID == objectID);
            if (NCIndex >= 0)
            {
                NotificationClassObject auxNotificationObject = new NotificationClassObject(_NCList[NCIndex]);
                /*****************************************************
                * PRIORITY
                *****************************************************/
                byte[] auxArray = new byte[3];
                // The three priority bytes are reversed, so priority[0] comes from byte 2 and
                // priority[2] from byte 0.
                Buffer.BlockCopy(rawContent, 0, auxArray, 0, 3);
                Array.Reverse(auxArray);
                auxNotificationObject.priority[0] = auxArray[0];
                auxNotificationObject.priority[1] = auxArray[1];
                auxNotificationObject.priority[2] = auxArray[2];
                /*****************************************************
                * ACKREQUIRED
                *****************************************************/
                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 3, auxArray, 0, 1);
                auxNotificationObject.ackRequired = auxArray[0];
                /*****************************************************
                * DESTINATION
                *****************************************************/
                List<BACnetDestination> aux = auxNotificationObject.bacDestinationArray.ToList();  //Save auxNotificationObject.bacDestinationArray

                // The list is cleared after saving its entries, so destinations the block no
                // longer lists are removed. Saved entries are reused by index.
                auxNotificationObject.bacDestinationArray.Clear();

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 4, auxArray, 0, 1);
                // The count is a single byte, so at most 255 destinations are read.
                int destCount = auxArray[0];
                int offset = 31; //BacDestine minimum length
                for (int i = 0; i < destCount; i++)
                {
                    // Destination i starts at 5 + i × 31, so the second one (i = 1) begins at byte
                    // 36.
                    BACnetDestination auxNC_BacDest = ParseBACDestinationFromXBL(i * offset + 5, rawContent, i, aux);
                    if (auxNC_BacDest.Name == null) // Default name when none is known
                        auxNC_BacDest.Name = "BACDestination_" + auxNotificationObject.bacDestinationArray.Count;
                    auxNotificationObject.bacDestinationArray.Add(auxNC_BacDest);
                }
                _NCList[NCIndex] = auxNotificationObject;
            }
        }

        /// <summary>
        /// Reads one destination record starting at offset. Bytes 0–3 hold the process ID and byte
        /// 4 the valid days. Bytes 5–8 hold the from-time and bytes 9–12 the to-time. Bytes 13–15
        /// hold the confirmed flag, transitions and recipient type. Bytes 16–19 hold the device
        /// object ID, bytes 20–21 the network number, byte 22 the address length and the address
        /// follows from byte 23. The entry at destIndex in the old list is reused when present.
        /// </summary>
        private BACnetDestination ParseBACDestinationFromXBL(int offset, byte[] rawContent, int destIndex, List<BACnetDestination> oldBACnetDestinations)
        {
            BACnetDestination auxBACDest;
            if (oldBACnetDestinations.Count > destIndex)
                auxBACDest = oldBACnetDestinations[destIndex];
            else
                auxBACDest = new BACnetDestination();

            /*****************************************************
            * ProcessID
            *****************************************************/
            byte[] auxArray = new byte[4];
            // The process ID is stored big-endian and reversed before conversion.
            Buffer.BlockCopy(rawContent, offset, auxArray, 0, 4);
            Array.Reverse(auxArray);
            auxBACDest.ProcessID = BitConverter.ToInt32(auxArray, 0);
            /*****************************************************
            * Valid days
            *****************************************************/
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 4, auxArray, 0, 1);
            auxBACDest.ValidDays = auxArray[0];

            /*****************************************************
            * FromTime
            *****************************************************/
            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 5, auxArray, 0, 4);
            // Only hour, minute and second are read from the four time bytes.
            auxBACDest.FromTime = GetTimeFromArrayXBL(auxArray);

            /*****************************************************
            * ToTime
            *****************************************************/
            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 9, auxArray, 0, 4);
            auxBACDest.ToTime = GetTimeFromArrayXBL(auxArray);

            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 13, auxArray, 0, 1);
            // Any nonzero byte counts as true.
            auxBACDest.IssueConfirmedNotifications = Convert.ToBoolean(auxArray[0]);

            /*****************************************************
            * Transitions
            *****************************************************/
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 14, auxArray, 0, 1);
            auxBACDest.Transitions = auxArray[0];

            /*****************************************************
            * Recipient Type
            *****************************************************/
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 15, auxArray, 0, 1);
            auxBACDest.RecipientType = (BacRecipientType)auxArray[0];

            /*****************************************************
            * DeviceInstance
            *****************************************************/
            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 16, auxArray, 0, 4);
            Array.Reverse(auxArray);
            int objectID = BitConverter.ToInt32(auxArray, 0);
            // The 32-bit object ID is reduced to its device instance number.
            auxBACDest.RecipientInstance = JalvirixBACnet.GetDeviceInstanceFromObjectID(objectID);

            /*****************************************************
            * NetworkNumber
            *****************************************************/
            auxArray = new byte[2];
            Buffer.BlockCopy(rawContent, offset + 20, auxArray, 0, 2);
            Array.Reverse(auxArray);
            // The network number is read as a signed 16-bit value, so numbers above 32767 come
            // back negative.
            auxBACDest.RecipientNetworkNumber = BitConverter.ToInt16(auxArray, 0);

            #region Recipient Address
            /*****************************************************
            * Recipient Address Length
            *****************************************************/
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 22, auxArray, 0, 1);
            // The address length is read even for device recipients, but it is used only in the
            // address branches below.
            int otherAddressLength = auxArray[0];

            // A device recipient carries no address bytes, so all address fields are set to fixed
            // values and the address bytes are not read.
            if (auxBACDest.RecipientType == BacRecipientType.DEVICE) //DEVICE
            {
                auxBACDest.RecipientAddressIP = "192.168.1.1";
                auxBACDest.RecipientAddressPort = 80;
                auxBACDest.RecipientAddressMSTP = 0;
                auxBACDest.RecipientOtherAddress = new byte[] { 0xFF };
            }
            else
            {

                /*****************************************************
                * Recipient Address
                *****************************************************/
                auxArray = new byte[otherAddressLength];
                // The address bytes are copied from offset + 23, just after the length byte.
                Buffer.BlockCopy(rawContent, offset + 23, auxArray, 0, otherAddressLength);
                // For an MS/TP recipient only the first address byte, the station number, is used.
                // The IP and other-address fields are set to fixed values.
                if (auxBACDest.RecipientType == BacRecipientType.ADDRESS_MSTP)
                {
                    auxBACDest.RecipientType = BacRecipientType.ADDRESS_MSTP;
                    auxBACDest.RecipientAddressMSTP = auxArray[0];
                    auxBACDest.RecipientAddressIP = "192.168.1.1";
                    auxBACDest.RecipientAddressPort = 80;
                    auxBACDest.RecipientOtherAddress = new byte[] { 0xFF };
                }
                else if (auxBACDest.RecipientType == BacRecipientType.ADDRESS_IP)
                {
                    // For an IP recipient, address bytes 0–3 give the IPv4 address and bytes 4–5
                    // the port.
                    auxBACDest.RecipientType = BacRecipientType.ADDRESS_IP;
                    auxBACDest.RecipientAddressMSTP = 0;
                    auxBACDest.RecipientAddressIP = ByteArrayToIP(auxArray);
                    auxBACDest.RecipientAddressPort = ByteArrayToPort(auxArray);
                    auxBACDest.RecipientOtherAddress = new byte[] { 0xFF };
                }
                else
                {
                    // Any other type is normalised to ADDRESS_OTHER and keeps the raw address
                    // bytes as they were read.
                    auxBACDest.RecipientType = BacRecipientType.ADDRESS_OTHER;
                    auxBACDest.RecipientAddressMSTP = 0;
                    auxBACDest.RecipientAddressIP = "192.168.1.1";
                    auxBACDest.RecipientAddressPort = 80;
                    auxBACDest.RecipientOtherAddress = auxArray;
                }
            }
            #endregion
            return auxBACDest;
        }

        /// <summary>
        /// Builds the port from bytes 4 and 5 in big-endian order, so 0x12 0x34 gives 4660. An
        /// array shorter than six bytes throws an index error, which is caught and turned into 0.
        /// </summary>
        private Int32 ByteArrayToPort(Byte[] auxArray)
        {
            try
            {
                return (auxArray[4] << 8) | auxArray[5];
            }
            catch
            {
                return 0;
            }
        }
        private string ByteArrayToIP(Byte[] auxArray)
        {
            return new IPAddress(auxArray.Take(4).ToArray()).ToString();
        }
        /// <summary>
        /// Combines the current date with the hour, minute and second bytes, and the fourth byte is
        /// ignored. Byte values outside the valid time ranges make the DateTime constructor throw.
        /// </summary>
        private DateTime GetTimeFromArrayXBL(byte[] auxArray)
        {

            int hour = Convert.ToInt32(auxArray[0]);
            int minutes = Convert.ToInt32(auxArray[1]);
            int seconds = Convert.ToInt32(auxArray[2]);
            return new System.DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minutes, seconds);
        }

        /// <summary>
        /// Reads a 4-byte date of year offset, month, day and weekday. The year byte is stored as
        /// an offset from 1900, so 24 becomes 1924 and 124 becomes 2024. A month above 12 or a day
        /// above 31 is normalised to 255, and the weekday is kept raw.
        /// </summary>
        private BacnetDateEntry GetDateEntryFromArrayXBL(byte[] auxArray)
        {
            BacnetDateEntry auxBacnetDateEntry = new BacnetDateEntry();
            auxBacnetDateEntry.Year = auxArray[0] + 1900;
            auxBacnetDateEntry.Month = auxArray[1];
            auxBacnetDateEntry.Day = auxArray[2];
            auxBacnetDateEntry.WeekDay = auxArray[3];
            if (auxBacnetDateEntry.Month > 12)
                auxBacnetDateEntry.Month = 255;
            if (auxBacnetDateEntry.Day > 31)
                auxBacnetDateEntry.Day = 255;

            return auxBacnetDateEntry;
        }

        /// <summary>
        /// Decodes a schedule block into the schedule whose ObjectID matches. Byte 0 is the value
        /// type and byte 1 the default-null flag. Bytes 2–5 hold the float default and byte 6 the
        /// priority. Bytes 7–14 hold the effective-from and effective-to dates. The week schedule
        /// follows at 15–602 and the exception records at 603–2106. The block must be at least 2107
        /// bytes long.
        /// </summary>
        private void UpdateSchedulerSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int schedulerIndex = _schedulers.FindIndex((BacSchedule x) => x.ObjectID == objectID);
            if (schedulerIndex >= 0)
            {
                BacSchedule auxSchedulerConfig = new BacSchedule(_schedulers[schedulerIndex]);
                byte[] auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 0, auxArray, 0, 1);
                auxSchedulerConfig.ValueType = auxArray[0];
                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 1, auxArray, 0, 1);
                auxSchedulerConfig.SchedulerDefaultNull = Convert.ToBoolean(auxArray[0]);
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 2, auxArray, 0, 4);
                Array.Reverse(auxArray);
                // The default is a big-endian float and is reversed before BitConverter reads it.
                auxSchedulerConfig.ScheduleDefault = BitConverter.ToSingle(auxArray, 0);
                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 6, auxArray, 0, 1);
                auxSchedulerConfig.Priority = auxArray[0];
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 7, auxArray, 0, 4);
                auxSchedulerConfig.EffectiveFrom = GetDateEntryFromArrayXBL(auxArray);
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 11, auxArray, 0, 4);
                auxSchedulerConfig.EffectiveTo = GetDateEntryFromArrayXBL(auxArray);

                // 12 × 7 × 7 = 588 bytes covers seven days, each with twelve 7-byte slots, the
                // same layout PopulateWeekSchedulerXBLArray writes.
                auxArray = new byte[12 * 7 * 7];
                Buffer.BlockCopy(rawContent, 15, auxArray, 0, 12 * 7 * 7);
                auxSchedulerConfig.WeekSchedule = GetWeekSchedulesFromXBL(auxArray);

                auxArray = new byte[16 * 94];
                // 603 = 15 + 588, the first byte after the week schedule. Sixteen 94-byte
                // exception records are read from there, matching the layout
                // PopulateExceptionXBLArray writes.
                Buffer.BlockCopy(rawContent, 603, auxArray, 0, 16 * 94);
                auxSchedulerConfig.ExceptionEventList = GetExceptionEventsFromXBL(auxArray);

                _schedulers[schedulerIndex] = auxSchedulerConfig;
            }
        }
        #endregion
    }
}
