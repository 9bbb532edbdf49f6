/*
 * Converts BACnet object settings held by this protocol class to and from XBL byte layouts. The
 * encoding side (trend log configuration, object reference lists, weekly schedules, exception
 * lists and time-value slots) writes fixed-size fields into caller-sized arrays at running
 * offsets, padding unused slots with 255 or disabled markers. The decoding side starts at
 * ExtractObjectsInfoFromXBL, which reads each object ID and hands its raw bytes to a per-type
 * updater. Each updater finds the matching calendar, notification class or scheduler by objectID
 * and writes a modified copy back into its list. A relinquish-default check and a 32-character
 * name truncation over the same shared object lists sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Drawing.Drawing2D;
using Newtonsoft.Json;
using System.Windows.Forms;
using JalvirixBox;
using QuameTix.Properties;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Builds the 23-byte trend log configuration node with tag 2. Byte 0 holds the trend mode
        /// and byte 1 the enabled flag. Bytes 2-8 hold the start and 9-15 the stop, each as
        /// year-1900, month, day, weekday, hour, minute and second. Bytes 16-17 hold the interval,
        /// byte 18 stop-when-full and bytes 19-22 the COV increment. Each one-byte field takes only
        /// the first byte from BitConverter, which is the low byte on a little-endian host.
        /// </summary>
        private XBLNode GetSpecialConfigStruct(BACTrendLog trendLog)
        {
            byte[] auxSpecifications = new byte[23];
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.trendMode), 0, auxSpecifications, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.enabled), 0, auxSpecifications, 1, 1);

            // DayOfWeek counts Sunday as 0, so remapping it to 7 gives Monday=1 through Sunday=7.
            // The start weekday is computed here but only written when the log has a bounded
            // validity period.
            int iStartWeekDay = (int)trendLog.startTime.DayOfWeek;
            if(iStartWeekDay == 0)
            {
                iStartWeekDay = 7;
            }

            // If not always valid, add the rest of the fields
            if (!trendLog.validAlways)
            {
                int iEndWeekDay = (int)trendLog.stopTime.DayOfWeek;
                if(iEndWeekDay == 0)
                {
                    iEndWeekDay = 7;
                }

                // Years are stored as an offset from 1900 in one byte, so 2000 is written as 100.
                // Only years 1900 to 2155 fit without wrapping.
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.startTime.Year - 1900), 0, auxSpecifications, 2, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.startTime.Month), 0, auxSpecifications, 3, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.startTime.Day), 0, auxSpecifications, 4, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(iStartWeekDay), 0, auxSpecifications, 5, 1);

                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.startTime.Hour), 0, auxSpecifications, 6, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.startTime.Minute), 0, auxSpecifications, 7, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.startTime.Second), 0, auxSpecifications, 8, 1);


                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopTime.Year - 1900), 0, auxSpecifications, 9, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopTime.Month), 0, auxSpecifications, 10, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopTime.Day), 0, auxSpecifications, 11, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(iEndWeekDay), 0, auxSpecifications, 12, 1);

                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopTime.Hour), 0, auxSpecifications, 13, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopTime.Minute), 0, auxSpecifications, 14, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopTime.Second), 0, auxSpecifications, 15, 1);
            }
            else
            {
                // An always-valid log writes 255 into all fourteen start and stop bytes (2 to 15)
                // instead of a date.
                Buffer.BlockCopy(new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 }, 0, auxSpecifications, 2, 14);
            }
            // If we have STATUS popuplates interval with zeroes
            if (trendLog.trendMode != 0)
            {
                // Any non-zero trend mode leaves the two interval bytes at zero; only mode 0
                // carries a sampling interval.
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, auxSpecifications, 16, 2);
            }
            else
            {
                // The interval is narrowed to ushort, so values above 65535 wrap. It is then
                // passed through XBLParser.ReverseBytes before its two bytes are copied to 16-17.
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)trendLog.interval)), 0, auxSpecifications, 16, 2);
            }


            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.stopFull), 0, auxSpecifications, 18, 1);
            // Array.Reverse writes the COV increment's bytes at 19-22 in the opposite of host
            // order, which is big-endian on a little-endian machine.
            byte[] arrCOV = BitConverter.GetBytes(trendLog.COVIncrement);
            Array.Reverse(arrCOV);
            Buffer.BlockCopy(arrCOV, 0, auxSpecifications, 19, 4);
            // Tag 2 and the full 23-byte length wrap the buffer as one XBL node, whichever
            // branches were taken.
            XBLNode aux = new XBLNode(2, (uint)auxSpecifications.Length, auxSpecifications, false);
            return aux;
        }

        /// <summary>
        /// Cuts the names of every object, notification class, calendar, scheduler and trend log to
        /// maxBacNameLength, but only when that limit is exactly 32. Any other limit leaves all
        /// names untouched.
        /// </summary>
        internal void TruncateObjectsName()
        {
            if (this.maxBacNameLength == 32)
            {
                for(var i = 0; i < this._bacObjects.Count; i++)
                {
                    // Each element is read into a local, changed and stored back by index. If the
                    // element type is a struct, the list indexer returns a copy, and without the
                    // store-back the change would be lost. All five loops follow this pattern.
                    BACNetSrvObject auxObj = this._bacObjects[i];
                    auxObj.name = JalvirixUtils.TruncateString(auxObj.name, this.maxBacNameLength);
                    this._bacObjects[i] = auxObj;
                }
                for (var i = 0; i < this._NCList.Count; i++)
                {
                    NotificationClassObject auxObj = this._NCList[i];
                    auxObj.name = JalvirixUtils.TruncateString(auxObj.name, this.maxBacNameLength);
                    this._NCList[i] = auxObj;
                }
                for (var i = 0; i < this._calendars.Count; i++)
                {
                    BACCalendar auxObj = this._calendars[i];
                    auxObj.name = JalvirixUtils.TruncateString(auxObj.name, this.maxBacNameLength);
                    this._calendars[i] = auxObj;
                }
                for (var i = 0; i < this._schedulers.Count; i++)
                {
                    BACScheduler auxObj = this._schedulers[i];
                    auxObj.name = JalvirixUtils.TruncateString(auxObj.name, this.maxBacNameLength);
                    this._schedulers[i] = auxObj;
                }
                for (var i = 0; i < this._trendLogs.Count; i++)
                {
                    BACTrendLog auxObj = this._trendLogs[i];
                    auxObj.name = JalvirixUtils.TruncateString(auxObj.name, this.maxBacNameLength);
                    this._trendLogs[i] = auxObj;
                }
            }
        }

        /// <summary>
        /// Builds the object-reference list node, tag 7, for a scheduler, sized at four bytes per
        /// referenced ID.
        /// </summary>
        private XBLNode GetLOPRNode(BACScheduler scheduler)
        {
            byte[] LOPRarray = new byte[(scheduler.objIds.Count * 4)];
            int i = 0;
            // The node length stays objIds.Count * 4 whatever PopulateObjIdsXBLArray skips.
            PopulateObjIdsXBLArray(scheduler.objIds, LOPRarray, i);
            XBLNode aux = new XBLNode(7, (uint)LOPRarray.Length, LOPRarray, false);
            return aux;
        }

        /// <summary>
        /// Same as the scheduler overload, but over the trend log's referenced IDs.
        /// </summary>
        private XBLNode GetLOPRNode(BACTrendLog trendLog)
        {
            byte[] LOPRarray = new byte[(trendLog.objIds.Count * 4)];
            int i = 0;
            PopulateObjIdsXBLArray(trendLog.objIds, LOPRarray, i);
            XBLNode aux = new XBLNode(7, (uint)LOPRarray.Length, LOPRarray, false);
            return aux;
        }

        /// <summary>
        /// Writes seven daily time-value tables back to back from offset at a fixed 84-byte stride,
        /// with weekScheduler[0] first. weekScheduler must hold at least seven lists or indexing
        /// throws. The offset changes stay local, so the caller's value is not advanced.
        /// </summary>
        private void PopulateWeekSchedulerXBLArray(List<List<TimeValue>> weekScheduler, byte[] specArray, int offset, int type)
        {
            PopulateTimeValueArrayXBL(weekScheduler[0], specArray, offset, type);
            offset += 84;

            PopulateTimeValueArrayXBL(weekScheduler[1], specArray, offset, type);
            offset += 84;

            PopulateTimeValueArrayXBL(weekScheduler[2], specArray, offset, type);
            offset += 84;

            PopulateTimeValueArrayXBL(weekScheduler[3], specArray, offset, type);
            offset += 84;

            PopulateTimeValueArrayXBL(weekScheduler[4], specArray, offset, type);
            offset += 84;

            PopulateTimeValueArrayXBL(weekScheduler[5], specArray, offset, type);
            offset += 84;

            PopulateTimeValueArrayXBL(weekScheduler[6], specArray, offset, type);
        }

        /// <summary>
        /// Writes only IDs that also appear in _enabledBacObjects, each as four bytes through
        /// XBLParser.ReverseBytes. The offset advances only for written IDs, so they are packed
        /// from the start. For IDs 5, 9 and 12 where 9 is not enabled, 5 and 12 fill the first
        /// eight bytes and the last four keep whatever the array held.
        /// </summary>
        private void PopulateObjIdsXBLArray(List<int> objectIDs, byte[] specArray, int offset)
        {
            int objRefLength = 4;
            foreach (int auxID in objectIDs)
            {
                if (_enabledBacObjects.FindIndex(x => x.objectID == auxID) != -1)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)auxID)), 0, specArray, offset, 4);
                    offset += objRefLength;
                }
            }

        }

        /// <summary>
        /// Writes MAX_EXCEPTIONS slots of 94 bytes each, with the real exceptions first in list
        /// order. Each slot holds 9 header bytes, 84 time-value bytes and one priority byte, as
        /// laid out by PopulateExceptionXBLArray.
        /// </summary>
        private void PopulateExceptionListXBLArray(List<ExceptionEvent> exceptionEventList, byte[] specArray, int offset, int type)
        {
            int specLength = 94;
            foreach (ExceptionEvent auxSchedException in exceptionEventList)
            {
                PopulateExceptionXBLArray(auxSchedException, specArray, offset, type);
                offset += specLength;
            }
            // Each unused slot gets a zeroed 94-byte block whose first byte, the type, is 255 to
            // mark it empty. With two exceptions, slots 2 up to MAX_EXCEPTIONS-1 are filled this
            // way.
            for (int i = exceptionEventList.Count; i < MAX_EXCEPTIONS; i++)
            {
                byte[] auxArrayDisabled = new byte[specLength];
                auxArrayDisabled[0] = (byte)255;
                Buffer.BlockCopy(auxArrayDisabled, 0, specArray, offset, specLength);
                offset += specLength;
            }
        }

        /// <summary>
        /// Encodes one exception into the 94-byte slot at offset. Byte 0 is the type and bytes 1-8
        /// a type-specific date or reference. The 84-byte time-value table follows from slot byte 9
        /// and the priority sits at slot byte 93. For a type outside the four cases, header bytes
        /// 1-8 are left untouched.
        /// </summary>
        private void PopulateExceptionXBLArray(ExceptionEvent exceptionEvent, byte[] specArray, int offset, int type)
        {
            Buffer.BlockCopy(BitConverter.GetBytes((int)exceptionEvent.type), 0, specArray, offset, 1);
            switch (exceptionEvent.type)
            {
                case ExceptionType.DATE:
                    // A year of 255 is the wildcard and is written unchanged; any other year is
                    // stored as year-1900.
                    if (exceptionEvent.date.year == 255)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.year), 0, specArray, 1 + offset, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.year - 1900), 0, specArray, 1 + offset, 1);
                    }
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.month), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.day), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.weekDay), 0, specArray, 4 + offset, 1);
                    // A single date uses only header bytes 1-4, so bytes 5-8 are zeroed.
                    Buffer.BlockCopy(new byte[4], 0, specArray, 5 + offset, 4);
                    break;
                case ExceptionType.DATERANGE:
                    if (exceptionEvent.dateFrom.year == 255)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.year), 0, specArray, 1 + offset, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.year - 1900), 0, specArray, 1 + offset, 1);
                    }
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.month), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.day), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.weekDay), 0, specArray, 4 + offset, 1);
                    if (exceptionEvent.dateTo.year == 255)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.year), 0, specArray, 5 + offset, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.year - 1900), 0, specArray, 5 + offset, 1);
                    }
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.month), 0, specArray, 6 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.day), 0, specArray, 7 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.weekDay), 0, specArray, 8 + offset, 1);
                    break;
                case ExceptionType.WEEKNDAYS:
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.month), 0, specArray, 1 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.weekMonth), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.weekDay), 0, specArray, 3 + offset, 1);
                    // Month, week-of-month and weekday take bytes 1-3, and five zero bytes
                    // complete the 9-byte header.
                    Buffer.BlockCopy(new byte[5], 0, specArray, 4 + offset, 5);
                    break;
                case ExceptionType.CALENDARREF:
                    // calendarID is an index into _calendars, not an object ID, and an index at or
                    // past the end encodes reference 0. Otherwise the calendar's bacInstance is
                    // combined with type CAL into an object ID and written through
                    // XBLParser.ReverseBytes.
                    int calRef = 0;
                    if(exceptionEvent.calendarID < this._calendars.Count)
                    {
                        calRef = JalvirixBACnet.GetObjectID(BACNetType.CAL, this._calendars[exceptionEvent.calendarID].bacInstance);
                    }
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)calRef)), 0, specArray, 1 + offset, 4);
                    Buffer.BlockCopy(new byte[4], 0, specArray, 5 + offset, 4);
                    break;
            }

            // Skipping the 9 header bytes, then the 84 bytes of time values, leaves the priority
            // at slot byte 93.
            offset += 9;
            PopulateTimeValueArrayXBL(exceptionEvent.timeValues, specArray, offset, type);
            offset += 84;
            Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.exceptionPriority), 0, specArray, offset, 1);

        }

        /// <summary>
        /// Checks the relinquish default of binary and multistate objects. Returns "0" when it
        /// passes; otherwise returns a message and sets firstError to the object's configID.
        /// Objects that are neither binary nor multistate always pass.
        /// </summary>
        internal string CheckProjectObjects(BACNetSrvObject checkObject, ref int firstError)
        {
            // Check if any objects has binary unsupported values
            if (JalvirixBACnet.ObjectIsBinary(checkObject) == true)
            {
                int checkInt;
                // A value of -1 means no relinquish default and is accepted. Otherwise its text
                // form must parse as the integer 0 or 1, so 2 fails.
                if (checkObject.relinquishDefault != -1)
                {
                    if (!(int.TryParse(checkObject.relinquishDefault.ToString(), out checkInt) && (checkInt >= 0) && (checkInt <= 1)))
                    {
                        firstError = checkObject.configID;
                        return "Set a valid RD binary value";
                    }
                }
            }
            else if (JalvirixBACnet.ObjectIsMultistate(checkObject) == true)
            {
                int checkInt;
                // Multistate outputs must have a relinquish default that parses to an integer
                // above 0, so -1 is rejected here too.
                if (JalvirixBACnet.ObjectIsOutput(checkObject) == true)
                {
                    if (!(int.TryParse(checkObject.relinquishDefault.ToString(), out checkInt) && checkInt > 0))
                    {
                        firstError = checkObject.configID;
                        return "Set a valid RD multistate value";
                    }
                }
                // Non-output multistate objects may leave it at -1, but any value they do set must
                // still parse above 0.
                if (JalvirixBACnet.ObjectIsOutput(checkObject) == false)
                {
                    if (checkObject.relinquishDefault != -1)
                    {
                        if (!(int.TryParse(checkObject.relinquishDefault.ToString(), out checkInt) && checkInt > 0))
                        {
                            firstError = checkObject.configID;
                            return "Set a valid RD multistate value";
                        }
                    }
                }
            }
            return "0";
        }

        /// <summary>
        /// Writes one day's time values as 7-byte records, then 255 padding up to MAX_TIMEVALUES
        /// records. A start record is 0, hour, minute and a 4-byte value; an end record is 1, hour,
        /// minute and four zero bytes. The list is copied before sorting, so the caller's order is
        /// kept.
        /// </summary>
        private void PopulateTimeValueArrayXBL(List<TimeValue> timeValueList, byte[] specArray, int offset, int type)
        {
            List<TimeValue> sortedList = new List<TimeValue>(timeValueList.ToList());
            // OrderBy is stable and keys only on startHour, so entries in the same hour keep their
            // input order rather than being sorted by minute.
            sortedList = sortedList.OrderBy(x => x.startHour).ToList();

            int tVCount = 0;
            for (int i = 0; i < sortedList.Count; i++)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, offset, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(sortedList[i].startHour), 0, specArray, 1 + offset, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(sortedList[i].startMinute), 0, specArray, 2 + offset, 1);
                // Type 0 writes the value's own bytes reversed. Any other type rounds the value to
                // an int with Convert.ToInt32 and writes it through XBLParser.ReverseBytes.
                if (type == 0)
                {
                    byte[] valueArray = BitConverter.GetBytes(sortedList[i].value);
                    Array.Reverse(valueArray);
                    Buffer.BlockCopy(valueArray, 0, specArray, 3 + offset, 4);
                }
                else
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)Convert.ToInt32(sortedList[i].value))), 0, specArray, 3 + offset, 4);
                }
                // tVCount counts records written, not list entries, and sets how much padding
                // follows.
                offset += 7;
                if (sortedList[i].hasEndTime)
                {
                    // If the next timeValue has start at my end time we don't need to set the NuE for this change
                    if (sortedList.Count > i + 1 && sortedList[i].endHour == sortedList[i+1].startHour && sortedList[i].endMinute == sortedList[i+1].startMinute)
                    {
                        // For 08:00-12:00 followed by 12:00-17:00, the records are start 08:00,
                        // start 12:00 and end 17:00. That is three records, because the first end
                        // time is implied by the next start.
                        tVCount++;
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(1), 0, specArray, offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(sortedList[i].endHour), 0, specArray, 1 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(sortedList[i].endMinute), 0, specArray, 2 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, 3 + offset, 4);
                        offset += 7;
                        tVCount += 2;
                    }

                }
                else
                {
                    // An entry without an end time produces only its start record.
                    tVCount++;
                }
            }

            // Populate arrayunused timeValues with 255
            for (int j = tVCount; j < MAX_TIMEVALUES; j++)
            {
                // From record tVCount up to MAX_TIMEVALUES, all seven bytes of each record are set
                // to 255. With three records written, record 3 onward is padded.
                Buffer.BlockCopy(new byte[] { 255, 255, 255, 255, 255, 255, 255 }, 0, specArray, offset, 7);
                offset += 7;
            }
        }

        /// <summary>
        /// Walks the first item of objectsNode as an XBLArray of pairs. Element 0 holds the 4-byte
        /// object ID in reverse byte order and element 1 the raw configuration. Calendars,
        /// notification classes and schedulers go to their updaters; other object types are
        /// ignored.
        /// </summary>
        private void ExtractObjectsInfoFromXBL(XBLNode objectsNode)
        {
            XBLArray objectArray = (XBLArray)objectsNode.items[0];
            for (int i = 0; i < objectArray.items.Count(); i++)
            {
                byte[] objRefbyteArray = new byte[4];
                Buffer.BlockCopy(objectArray.items[i][0].rawContent, 0, objRefbyteArray, 0, 4);
                Array.Reverse(objRefbyteArray);
                // Reversing before ToInt32 turns the big-endian ID bytes into the host value on a
                // little-endian machine.
                int objectID = BitConverter.ToInt32(objRefbyteArray, 0);

                switch (JalvirixBACnet.GetTypeIndexFromObjectID(objectID))
                {
                    case (int)BACNetType.CAL:
                        this.UpdateCalendarSpecConfigFromXBL(objectID, objectArray.items[i][1].rawContent);
                        break;
                    case (int)BACNetType.NC:
                        this.UpdateNCSpecConfigFromXBL(objectID, objectArray.items[i][1].rawContent);
                        break;
                    case (int)BACNetType.SCH:
                        this.UpdateSchedulerSpecConfigFromXBL(objectID, objectArray.items[i][1].rawContent);
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds a calendar's entries from 32 fixed 9-byte slots, each one type byte followed by
        /// eight data bytes, so rawContent must hold at least 288 bytes. An objectID with no
        /// matching calendar changes nothing.
        /// </summary>
        private void UpdateCalendarSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int entriesCount = 32;
            int auxIndex = this._calendars.FindIndex(x => x.objectID == objectID);

            if (auxIndex >= 0)
            {
                BACCalendar auxCalendar = this._calendars[auxIndex];

                // Old entries are matched by slot position i, so fields the XBL does not carry,
                // such as description, come from old entry i. Because the new list only gains
                // valid entries, a kept entry's position can differ from its slot number.
                List<CalendarEntry> oldCalStructarray = auxCalendar.calEntries.ToList();
                auxCalendar.calEntries = new List<CalendarEntry>();
                for (int i = 0; i < entriesCount; i++)
                {
                    CalendarEntry auxEntry;
                    if (oldCalStructarray.Count > i)
                    {
                        auxEntry = oldCalStructarray[i];
                    }
                    else
                    {
                        auxEntry = new CalendarEntry();
                    }
                    byte[] auxArray = new byte[1];

                    // We need to multiply i for the length we are using in XBL content, in this case struct size MINUS 32 bit padding
                    Buffer.BlockCopy(rawContent, i * 9, auxArray, 0, 1);
                    auxEntry.type = auxArray[0];
                    switch (auxEntry.type)
                    {
                        case 0:
                            // Date type
                            // Extract values
                            auxArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, auxArray, 0, 4);
                            auxEntry.date = GetDateEntryFromArrayXBL(auxArray);

                            // Invalidate not used data
                            auxEntry.dateFrom = new DateEntry();
                            auxEntry.dateTo = new DateEntry();
                            auxEntry.month = 255;
                            auxEntry.weekDay = 255;
                            auxEntry.weekMonth = 255;
                            break;
                        case 1:
                            // Daterange type
                            // Extract values
                            auxArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, auxArray, 0, 4);
                            auxEntry.dateFrom = GetDateEntryFromArrayXBL(auxArray);
                            auxArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 5, auxArray, 0, 4);
                            auxEntry.dateTo = GetDateEntryFromArrayXBL(auxArray);

                            // Invalidate not used data
                            auxEntry.date = new DateEntry();
                            auxEntry.month = 255;
                            auxEntry.weekDay = 255;
                            auxEntry.weekMonth = 255;
                            break;
                        case 2:
                            // WeekNdays
                            auxArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, auxArray, 0, 1);
                            auxEntry.month = auxArray[0];
                            auxArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 2, auxArray, 0, 1);
                            auxEntry.weekMonth = auxArray[0];
                            auxArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 3, auxArray, 0, 1);
                            auxEntry.weekDay = auxArray[0];

                            // Invalidate not used data
                            auxEntry.date = new DateEntry();
                            auxEntry.dateFrom = new DateEntry();
                            auxEntry.dateTo = new DateEntry();
                            break;
                        default:
                            // Invalidate configuration
                            auxEntry.type = 255;
                            break;
                    }

                    // If the event have a date just add it to the event list
                    if (auxEntry.type != 255)
                    {
                        if(auxEntry.description == null)
                        {
                            // An unnamed entry gets "Entry_" plus its position in the new list, so
                            // the third kept entry becomes "Entry_2".
                            auxEntry.description = "Entry_" + auxCalendar.calEntries.Count;
                        }
                        auxCalendar.calEntries.Add(auxEntry);
                    }
                }
                this._calendars[auxIndex] = auxCalendar;
            }
        }

        /// <summary>
        /// Reads a notification class: bytes 0-2 priorities, byte 3 ack-required and byte 4 the
        /// destination count. One 31-byte destination record per count follows from byte 5. An
        /// objectID with no match changes nothing.
        /// </summary>
        private void UpdateNCSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int auxIndex = this._NCList.FindIndex(x => x.objectID == objectID);
            if (auxIndex >= 0)
            {
                NotificationClassObject auxNC = this._NCList[auxIndex];

                byte[] auxArray = new byte[3];
                Buffer.BlockCopy(rawContent, 0, auxArray, 0, 3);
                // After the reverse, priority[0] takes raw byte 2 and priority[2] takes raw byte
                // 0.
                Array.Reverse(auxArray);
                auxNC.priority[0] = auxArray[0];
                auxNC.priority[1] = auxArray[1];
                auxNC.priority[2] = auxArray[2];

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 3, auxArray, 0, 1);
                auxNC.ackRequired = auxArray[0];
                // The old destinations are copied before clearing so ParseBACDestinationFromXBL
                // can start from the existing entry at each index and keep fields the XBL lacks.
                List<BACnetDestination> oldbacDestinations = auxNC.bacDestinationArray.ToList();
                auxNC.bacDestinationArray.Clear();

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 4, auxArray, 0, 1);
                for (int i = (int)auxArray[0], j = 0; j < i; j++)
                {
                    // Destination j starts at 5 + 31*j, so the second record begins at byte 36.
                    BACnetDestination auxDest = ParseBACDestinationFromXBL(5 + (j * 31), rawContent, j, oldbacDestinations);
                    if(auxDest.name == null)
                    {
                        // An unnamed destination is named by its position in the rebuilt list, so
                        // the first becomes "BACDestination_0".
                        auxDest.name = "BACDestination_" + auxNC.bacDestinationArray.Count;
                    }
                    auxNC.bacDestinationArray.Add(auxDest);
                }
                this._NCList[auxIndex] = auxNC;
            }
        }

        /// <summary>
        /// Parses one destination record at offset, starting from the old destination at destIndex
        /// when one exists. Offsets: 0-3 process ID (reversed), 4 valid days, 5-8 from time, 9-12
        /// to time, 13 confirmed flag, 14 transitions, 15 recipient type. Byte 22 gives the address
        /// length and the address bytes start at 23.
        /// </summary>
        private BACnetDestination ParseBACDestinationFromXBL(int offset, byte[] rawContent, int destIndex, List<BACnetDestination> oldBACnetDestinations)
        {
            BACnetDestination auxDest;

            if (oldBACnetDestinations.Count > destIndex)
            {
                auxDest = oldBACnetDestinations[destIndex];
            }
            else
            {
                auxDest = new BACnetDestination();
            }

            byte[] auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset, auxArray, 0, 4);
            Array.Reverse(auxArray);
            auxDest.procID = BitConverter.ToInt32(auxArray, 0);

            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 4, auxArray, 0, 1);
            auxDest.validDays = auxArray[0];
            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 5, auxArray, 0, 4);
            auxDest.fromTime = GetTimeFromArrayXBL(auxArray);
            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 9, auxArray, 0, 4);
            auxDest.toTime = GetTimeFromArrayXBL(auxArray);
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 13, auxArray, 0, 1);
            // Any non-zero byte counts as true.
            auxDest.issueConfirmedNotifications = Convert.ToBoolean(auxArray[0]);
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 14, auxArray, 0, 1);
            auxDest.transitions = auxArray[0];
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 15, auxArray, 0, 1);
            auxDest.addressRecipient = (BACRecipientType)auxArray[0];

            auxArray = new byte[4];
            // The recipient object reference is read as four reversed bytes at offset +
            // MAX_EXCEPTIONS and reduced to its device instance.
            Buffer.BlockCopy(rawContent, offset + MAX_EXCEPTIONS, auxArray, 0, 4);
            Array.Reverse(auxArray);
            int objRefNumber = BitConverter.ToInt32(auxArray, 0);
            auxDest.recipientInstance = JalvirixBACnet.GetDeviceInstanceFromObjectID(objRefNumber);

            auxArray = new byte[2];
            // The network number is read as two reversed bytes at offset + MAX_LENGTH_PWD, as a
            // signed 16-bit value.
            Buffer.BlockCopy(rawContent, offset + MAX_LENGTH_PWD, auxArray, 0, 2);
            Array.Reverse(auxArray);
            auxDest.recipientNetworkNumber = BitConverter.ToInt16(auxArray, 0);
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 22, auxArray, 0, 1);

            int arrayLength = (int)auxArray[0];
            // A recipient type of 0 ignores the address bytes and fills fixed default IP, port and
            // MS/TP values.
            if ((int)auxDest.addressRecipient == 0)
            {
                auxDest.recipientAddressIP = "192.168.1.1";
                auxDest.recipientAddressPort = 80;
                auxDest.recipientAddressMSTP = "00";
            }
            else
            {
                auxArray = new byte[arrayLength];
                Buffer.BlockCopy(rawContent, offset + 23, auxArray, 0, arrayLength);
                // For any other type, the address length decides the kind and overrides the type
                // byte. Exactly two bytes mean MS/TP, decoded as text with the system default
                // encoding; any other length is taken as IP plus port.
                if (arrayLength == 2)
                {
                    auxDest.addressRecipient = BACRecipientType.ADDRESS_MSTP;
                    auxDest.recipientAddressMSTP = Encoding.Default.GetString(auxArray);
                    auxDest.recipientAddressIP = "192.168.1.1";
                    auxDest.recipientAddressPort = 80;
                }
                else
                {
                    auxDest.addressRecipient = BACRecipientType.ADDRESS_IP;
                    auxDest.recipientAddressMSTP = "00";
                    auxDest.recipientAddressIP = ByteArrayToIP(auxArray);
                    auxDest.recipientAddressPort = ByteArrayToPort(auxArray);

                }
            }

            return auxDest;
            
        }

        /// <summary>
        /// Reads bytes 4 and 5 as a big-endian port, so 0xBA 0xC0 gives 47808. An address shorter
        /// than six bytes throws inside the try and yields 0.
        /// </summary>
        private int ByteArrayToPort(byte[] auxArray)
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

        /// <summary>
        /// Uses up to the first four bytes as an IPv4 address. IPAddress accepts a 4-byte array
        /// here, so a shorter address makes the constructor throw.
        /// </summary>
        private string ByteArrayToIP(byte[] auxArray)
        {
            return (new IPAddress(auxArray.Take(4).ToArray()).ToString());
        }

        /// <summary>
        /// Builds a time of day from the hour, minute and second bytes, placed on the current local
        /// date. An out-of-range byte, such as 255 in any of those fields, makes the DateTime
        /// constructor throw.
        /// </summary>
        private DateTime GetTimeFromArrayXBL(byte[] auxArray)
        {
            int auxHour = Convert.ToInt32(auxArray[0]);
            int auxMinute = Convert.ToInt32(auxArray[1]);
            int auxSecond = Convert.ToInt32(auxArray[2]);
            int auxHund = Convert.ToInt32(auxArray[3]);

            return (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, auxHour, auxMinute, auxSecond));
        }

        /// <summary>
        /// Decodes year-1900, month, day and weekday bytes. A 255 year byte becomes 2155 here,
        /// unlike the encoder, which writes a 255 year unchanged. Months above 12 and days above 31
        /// become the 255 wildcard; weekday is kept as read.
        /// </summary>
        private DateEntry GetDateEntryFromArrayXBL(byte[] auxArray)
        {
            DateEntry outEntry = new DateEntry();
            outEntry.year = auxArray[0] + 1900;
            outEntry.month = auxArray[1];
            outEntry.day = auxArray[2];
            outEntry.weekDay = auxArray[3];

            // Correct if values are ok or 255
            if(outEntry.month > 12)
            {
                outEntry.month = 255;
            }
            if(outEntry.day > 31)
            {
                outEntry.day = 255;
            }

            return outEntry;
        }

        /// <summary>
        /// Reads a scheduler. Bytes 0-6 hold the value type, default-null flag (non-zero is true),
        /// default value (four reversed bytes read as a float) and priority; 7-10 and 11-14 hold
        /// the effective dates. Seven days of time values (7 bytes × MAX_TIMEVALUES each) start at
        /// byte 15. The exception slots of 94 bytes each follow. An objectID with no matching
        /// scheduler changes nothing.
        /// </summary>
        private void UpdateSchedulerSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int auxIndex = this._schedulers.FindIndex(x => x.objectID == objectID);
            if (auxIndex >= 0)
            {
                BACScheduler auxSched = this._schedulers[auxIndex];
                byte[] auxArray = new byte[1];

                Buffer.BlockCopy(rawContent, 0, auxArray, 0, 1);
                auxSched.valueType = auxArray[0];

                Buffer.BlockCopy(rawContent, 1, auxArray, 0, 1);
                auxSched.schedulerDefaultNull = Convert.ToBoolean(auxArray[0]);
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 2, auxArray, 0, 4);
                Array.Reverse(auxArray);
                auxSched.schedulerDefault = BitConverter.ToSingle(auxArray, 0);

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 6, auxArray, 0, 1);
                auxSched.priority = auxArray[0];

                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 7, auxArray, 0, 4);
                auxSched.effectiveFrom = GetDateEntryFromArrayXBL(auxArray);
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 11, auxArray, 0, 4);
                auxSched.effectiveTo = GetDateEntryFromArrayXBL(auxArray);

                auxArray = new byte[7 * MAX_TIMEVALUES * 7];
                Buffer.BlockCopy(rawContent, 15, auxArray, 0, 7 * MAX_TIMEVALUES * 7);
                auxSched.weekSchedule = GetWeekSchedulesFromXBL(auxArray);

                auxArray = new byte[94 * MAX_EXCEPTIONS];
                // The exception block starts right after the week block, at 15 + 49 ×
                // MAX_TIMEVALUES.
                Buffer.BlockCopy(rawContent, 15 + (7 * MAX_TIMEVALUES * 7), auxArray, 0, 94 * MAX_EXCEPTIONS);
                auxSched.exceptionEventList = GetExceptionEventsFromXBL(auxArray);

                this._schedulers[auxIndex] = auxSched;
            }
        }

        /// <summary>
        /// Splits the week block into seven consecutive day slices of 7 × MAX_TIMEVALUES bytes
        /// each. Day d starts at 7 × d × MAX_TIMEVALUES, which gives the 14, 21, 28, 35 and 42
        /// multipliers below. Each of the seven empty lists is replaced by its parsed day.
        /// </summary>
        private WeeklyScheduler GetWeekSchedulesFromXBL(byte[] rawContent)
        {
            WeeklyScheduler auxWeeklyScheduler = new WeeklyScheduler();
            auxWeeklyScheduler.weekTimeValues = new List<List<TimeValue>>();
            byte[] dayArray;
            for(int i = 0; i < 7; i++)
            {
                auxWeeklyScheduler.weekTimeValues.Add(new List<TimeValue>());
            }
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 0, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[0] = GetTimeValueListFromXBL(dayArray);
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 7 * MAX_TIMEVALUES, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[1] = GetTimeValueListFromXBL(dayArray);
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 14 * MAX_TIMEVALUES, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[2] = GetTimeValueListFromXBL(dayArray);
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 21 * MAX_TIMEVALUES, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[3] = GetTimeValueListFromXBL(dayArray);
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 28 * MAX_TIMEVALUES, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[4] = GetTimeValueListFromXBL(dayArray);
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 35 * MAX_TIMEVALUES, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[5] = GetTimeValueListFromXBL(dayArray);
            dayArray = new byte[7 * MAX_TIMEVALUES];
            Buffer.BlockCopy(rawContent, 42 * MAX_TIMEVALUES, dayArray, 0, 7 * MAX_TIMEVALUES);
            auxWeeklyScheduler.weekTimeValues[6] = GetTimeValueListFromXBL(dayArray);

            return auxWeeklyScheduler;
        }

    }
}
