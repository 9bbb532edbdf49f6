/*
 * Converts the scheduling configuration of calendar, notification-class and scheduler objects to
 * and from fixed-size byte layouts, and checks relinquish-default values before a project is used.
 * On the write side, PopulateWeekSchedulerXBLArray and PopulateExceptionListXBLArray fill a
 * caller's buffer, both through PopulateTimeValueArrayXBL, which writes 7-byte time-value slots.
 * On the read side, ExtractObjectsInfoFromXBL sends each object's raw bytes to a calendar,
 * notification-class or scheduler updater, which rebuilds the matching entry in _calendars,
 * _NCList or _schedulers at the same index. Both directions share the same slot sizes: 7 bytes per
 * time value, 9 per calendar entry, 31 per destination and 94 per exception, with 255 in the first
 * byte marking an empty slot.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Xml.XPath;
using System.ComponentModel.Design;
using System.Xml.Schema;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace QuameTix
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        #region XBL parsing methods
        /// <summary>
        /// Writes the seven day lists one after another, each as a block of MAX_TIMEVALUES 7-byte
        /// slots; weekScheduler needs at least seven lists, and list 0 goes first. With
        /// MAX_TIMEVALUES at 12, each block is 84 bytes, so list 3 starts at offset + 252.
        /// </summary>
        private void PopulateWeekSchedulerXBLArray(List<List<TimeValue>> weekScheduler, byte[] specArray, int offset, int type)
        {
            PopulateTimeValueArrayXBL(weekScheduler[0], specArray, offset, type);
            offset = offset + MAX_TIMEVALUES * 7;
            PopulateTimeValueArrayXBL(weekScheduler[1], specArray, offset, type);
            offset = offset + MAX_TIMEVALUES * 7;
            PopulateTimeValueArrayXBL(weekScheduler[2], specArray, offset, type);
            offset = offset + MAX_TIMEVALUES * 7;
            PopulateTimeValueArrayXBL(weekScheduler[3], specArray, offset, type);
            offset = offset + MAX_TIMEVALUES * 7;
            PopulateTimeValueArrayXBL(weekScheduler[4], specArray, offset, type);
            offset = offset + MAX_TIMEVALUES * 7;
            PopulateTimeValueArrayXBL(weekScheduler[5], specArray, offset, type);
            offset = offset + MAX_TIMEVALUES * 7;
            PopulateTimeValueArrayXBL(weekScheduler[6], specArray, offset, type);
        }

        /// <summary>
        /// Writes each ID as 4 bytes in reversed order. An ID is written only if it is still in
        /// _enabledBacObjects; a skipped ID does not advance offset, so later IDs move up to close
        /// the gap and nothing is written into the leftover space.
        /// </summary>
        private void PopulateObjIdsXBLArray(List<int> objectIDs, byte[] specArray, int offset)
        {
            int iterOffset = 4;
            foreach (int objectID in objectIDs)
            {
                if (_enabledBacObjects.FindIndex((x) => x.objectID == objectID) != -1)
                {

                    //double check object still exists
                    System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)objectID)), 0, specArray, offset, 4);
                    offset = offset + iterOffset;
                }
            }
        }

        /// <summary>
        /// Writes every listed exception as a 94-byte record and then pads with empty records up to
        /// MAX_EXCEPTIONS, so a reader can walk a fixed number of slots.
        /// </summary>
        private void PopulateExceptionListXBLArray(List<ExceptionEvent> exceptionEventList, byte[] specArray, int offset, int type)
        {
            int iterOffset = 94;
            for (int i = 0; i < exceptionEventList.Count; i++)
            {
                PopulateExceptionXBLArray(exceptionEventList[i], specArray, offset, type);
                offset = offset + iterOffset;
            }
            // An empty record has 255 in its first byte, which GetExceptionEventsFromXBL uses to
            // skip the slot; its other 93 bytes are zero.
            for (int i = exceptionEventList.Count; i < MAX_EXCEPTIONS; i++)
            {
                byte[] auxArray;
                auxArray = new Byte[iterOffset];
                auxArray[0] = 255;
                Buffer.BlockCopy(auxArray, 0, specArray, offset, iterOffset);
                offset = offset + iterOffset;
            }
        }

        /// <summary>
        /// Record layout: byte 0 holds the type, bytes 1-8 hold type-specific data, bytes 9-92 hold
        /// the time values and byte 93 holds the priority. The local offset changes here do not
        /// reach the caller, which advances by 94 itself.
        /// </summary>
        private void PopulateExceptionXBLArray(ExceptionEvent exceptionEvent, byte[] specArray, int offset, int type)
        {
            //event type
            System.Buffer.BlockCopy(BitConverter.GetBytes((int)exceptionEvent.type), 0, specArray, offset, 1);
            switch (exceptionEvent.type)
            {
                case ExceptionType.DATE:
                    // A year of 255 is written unchanged as a wildcard; any other year is stored
                    // as an offset from 1900, so 2024 becomes 124.
                    if (exceptionEvent.date.year == 255)
                    {
                        System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.year), 0, specArray, 1 + offset, 1);
                    }
                    else
                    {
                        System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.year - 1900), 0, specArray, 1 + offset, 1);
                    }
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.month), 0, specArray, 2 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.day), 0, specArray, 3 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.date.weekDay), 0, specArray, 4 + offset, 1);

                    // Zeroes the unused bytes 5-8 so the 9-byte header is fully set for this type.
                    System.Buffer.BlockCopy(new byte[4], 0, specArray, 5 + offset, 4);
                    break;
                case ExceptionType.DATERANGE:
                    if (exceptionEvent.dateFrom.year == 255)
                    {
                        System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.year), 0, specArray, 1 + offset, 1);
                    }
                    else
                    {
                        System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.year - 1900), 0, specArray, 1 + offset, 1);
                    }
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.month), 0, specArray, 2 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.day), 0, specArray, 3 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateFrom.weekDay), 0, specArray, 4 + offset, 1);

                    // The end date uses the same encoding as the start date and fills bytes 5-8.
                    if (exceptionEvent.dateTo.year == 255)
                    {
                        System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.year), 0, specArray, 5 + offset, 1);
                    }
                    else
                    {
                        System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.year - 1900), 0, specArray, 5 + offset, 1);
                    }
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.month), 0, specArray, 6 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.day), 0, specArray, 7 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.dateTo.weekDay), 0, specArray, 8 + offset, 1);
                    break;
                // Stores month, week of month and weekday in bytes 1-3 and zeroes bytes 4-8.
                case ExceptionType.WEEKNDAYS:
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.month), 0, specArray, 1 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.weekMonth), 0, specArray, 2 + offset, 1);
                    System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.weekDay), 0, specArray, 3 + offset, 1);

                    System.Buffer.BlockCopy(new byte[5], 0, specArray, 4 + offset, 5);
                    break;
                case ExceptionType.CALENDARREF:
                    int calID = 0;
                    // calendarID is an index into _calendars; an out-of-range index leaves the
                    // written object ID at 0.
                    if (exceptionEvent.calendarID < _calendars.Count)
                    {
                        calID = JalvirixBACnet.GetObjectID(BACNetType.CAL, _calendars[exceptionEvent.calendarID].bacInstance); ;
                    }
                    //calendar idx
                    System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)calID)), 0, specArray, 1 + offset, 4);
                    System.Buffer.BlockCopy(new byte[4], 0, specArray, 5 + offset, 4);
                    break;
                // Any other type leaves bytes 1-8 with whatever specArray already held.
                default:
                    break;
            }
            // The 9-byte header is done, so the time values start at byte 9 of the record.
            offset = offset + 9;
            PopulateTimeValueArrayXBL(exceptionEvent.timeValues, specArray, offset, type);
            // The fixed 84 skips the time-value block, so the priority lands at byte 93 only while
            // MAX_TIMEVALUES * 7 equals 84.
            offset = offset + 84;

            //exception priority
            System.Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.exceptionPriority), 0, specArray, offset, 1);

        }

        /// <summary>
        /// Returns an error message and sets firstError to the object's configID at the first
        /// invalid relinquish default; otherwise returns "0" and leaves firstError unchanged.
        /// Objects that are neither binary nor multistate always pass.
        /// </summary>
        internal string CheckProjectObjects(BACNetSrvObject checkObject, ref int firstError)
        {
            if (JalvirixBACnet.ObjectIsBinary(checkObject))
            {
                int value;
                // -1 means no value is set. Otherwise the value's text must parse as an integer of
                // 0 or 1, so 1 passes while 2 or any non-integer text fails.
                if (checkObject.relinquishDefault != -1 && (!int.TryParse(checkObject.relinquishDefault.ToString(), out value) || value < 0 || value > 1))
                {
                    firstError = checkObject.configID;
                    return "Set a valid RD binary value";
                }
            }
            else if (JalvirixBACnet.ObjectIsMultistate(checkObject))
            {
                int value;
                // A multistate output must have a relinquish default of at least 1; -1 is rejected
                // here as well.
                if (JalvirixBACnet.ObjectIsOutput(checkObject))
                {
                    if (!int.TryParse(checkObject.relinquishDefault.ToString(), out value) || value <= 0)
                    {
                        firstError = checkObject.configID;
                        return "Set a valid RD multistate value";
                    }
                }
                // A multistate object that is not an output may leave the value at -1; any other
                // value must still be at least 1.
                if (!JalvirixBACnet.ObjectIsOutput(checkObject) && checkObject.relinquishDefault != -1)
                {
                    if (!int.TryParse(checkObject.relinquishDefault.ToString(), out value) || value <= 0)
                    {
                        firstError = checkObject.configID;
                        return "Set a valid RD multistate value";
                    }
                }
            }
            return "0";
        }

        /// <summary>
        /// Writes one day's list as exactly MAX_TIMEVALUES 7-byte slots: a type-0 start slot for
        /// each entry, a type-1 end slot when it is needed, and 255-filled slots for the rest.
        /// </summary>
        private void PopulateTimeValueArrayXBL(List<TimeValue> timeValueList, byte[] specArray, int offset, int type)
        {
            // Sorts a copy so the caller's list keeps its order.
            List<TimeValue> timeValuesAux = new List<TimeValue>(timeValueList.ToList());
            // The sort uses only the hour and is stable, so entries in the same hour keep their
            // input order rather than being ordered by minute.
            timeValuesAux = timeValuesAux.OrderBy((x) => x.startHour).ToList();
            int idx = 0;
            for (int j = 0; j < timeValuesAux.Count; j++)
            {
                //add start time
                System.Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, offset, 1);                          //type
                System.Buffer.BlockCopy(BitConverter.GetBytes(timeValuesAux[j].startHour), 0, specArray, 1 + offset, 1); //start hour
                System.Buffer.BlockCopy(BitConverter.GetBytes(timeValuesAux[j].startMinute), 0, specArray, 2 + offset, 1);//start minute
                // For type 0, the value's own bytes are written in reversed order. For any other
                // type, the value is first converted to an integer; Convert.ToInt32 rounds to the
                // nearest integer and sends halves to the even one, so 2.5 becomes 2.
                if (type == 0)
                {
                    byte[] value = BitConverter.GetBytes(timeValuesAux[j].value);
                    Array.Reverse(value);
                    System.Buffer.BlockCopy(value, 0, specArray, 3 + offset, 4);
                }
                else
                {
                    System.Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)Convert.ToInt32(timeValuesAux[j].value))), 0, specArray, 3 + offset, 4); ;   //value
                }

                offset = offset + 7;
                if (timeValuesAux[j].hasEndTime)
                {
                    if (timeValuesAux.Count > j + 1)
                    {
                        // When an entry ends exactly where the next one starts, its end slot is
                        // left out, because the reader takes an entry's end from the slot after
                        // it. For example, 08:00-12:00 followed by 12:00-18:00 takes three slots:
                        // start 08:00, start 12:00 and end 18:00.
                        if (timeValuesAux[j].endHour == timeValuesAux[j + 1].startHour && timeValuesAux[j].endMinute == timeValuesAux[j + 1].startMinute)
                        {
                            idx++;
                            continue;
                        }
                    }

                    //add end time
                    System.Buffer.BlockCopy(BitConverter.GetBytes(1), 0, specArray, offset, 1);                        //type
                    System.Buffer.BlockCopy(BitConverter.GetBytes(timeValuesAux[j].endHour), 0, specArray, 1 + offset, 1);   //end hour
                    System.Buffer.BlockCopy(BitConverter.GetBytes(timeValuesAux[j].endMinute), 0, specArray, 2 + offset, 1); //end minute
                    System.Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, 3 + offset, 4);          //value
                    offset = offset + 7;
                    // idx counts the slots written so far, two for an entry that also wrote an end
                    // slot, so the padding loop fills only what is left.
                    idx = idx + 2;
                }
                else
                {
                    idx++;
                }
            }
            // Fills each unused slot with seven 255 bytes, which GetTimeValueListFromXBL skips
            // because of the 255 type byte.
            for (int j = idx; j < MAX_TIMEVALUES; j++)
            {
                //empty time value
                System.Buffer.BlockCopy(new byte[] { 255, 255, 255, 255, 255, 255, 255 }, 0, specArray, offset, 7); //empty
                offset = offset + 7;
            }
        }

        /// <summary>
        /// Each row of the first item is an array whose element 0 holds a 4-byte object ID and
        /// element 1 holds that object's spec bytes; rows of any type other than calendar,
        /// notification class or scheduler are ignored.
        /// </summary>
        private void ExtractObjectsInfoFromXBL(XBLNode objectsNode)
        {
            XBLArray objArray = (XBLArray)objectsNode.items[0];
            for (int i = 0; i < objArray.items.Count(); i++)
            {
                byte[] objIDReference = new byte[4];
                Buffer.BlockCopy(objArray.items[i][0].rawContent, 0, objIDReference, 0, 4);
                // The ID is stored with its most significant byte first; reversing it before
                // BitConverter gives the right value on a little-endian host.
                Array.Reverse(objIDReference);
                int objID = BitConverter.ToInt32(objIDReference, 0);
                switch ((BACNetType)JalvirixBACnet.GetTypeIndexFromObjectID(objID))
                {
                    case BACNetType.CAL:
                        UpdateCalendarSpecConfigFromXBL(objID, objArray.items[i][1].rawContent);
                        break;
                    case BACNetType.NC:
                        UpdateNCSpecConfigFromXBL(objID, objArray.items[i][1].rawContent);
                        break;
                    case BACNetType.SCH:
                        UpdateSchedulerSpecConfigFromXBL(objID, objArray.items[i][1].rawContent);
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the calendar's entry list from 32 fixed 9-byte slots, so rawContent needs at
        /// least 288 bytes. Nothing changes if no calendar has this object ID.
        /// </summary>
        private void UpdateCalendarSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int MAX_CALENTRIES = 32;
            int objIDX = _calendars.FindIndex((x) => x.objectID == objectID);
            if (objIDX >= 0)
            {
                BACCalendar calendarAux = _calendars[objIDX];
                // The old entries are copied out and reused by slot position, so fields the bytes
                // do not carry, such as a description, survive for that slot.
                List<CalendarEntry> calEntries = calendarAux.calEntries.ToList();
                calendarAux.calEntries = new List<CalendarEntry>();

                for (int i = 0; i < MAX_CALENTRIES; i++)
                {
                    CalendarEntry calEntry;
                    if (calEntries.Count > i)
                    {
                        calEntry = calEntries[i];
                    }
                    else
                    {
                        calEntry = new CalendarEntry();
                    }
                    byte[] auxArray = new byte[1];
                    // The type byte of slot i is at i * 9; the slot's data follows in the next 8
                    // bytes.
                    Buffer.BlockCopy(rawContent, i * 9 + 0, auxArray, 0, 1);
                    calEntry.type = auxArray[0];
                    switch (calEntry.type)
                    {
                        case 0:
                            //date
                            auxArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, auxArray, 0, 4);
                            calEntry.date = GetDateEntryFromArrayXBL(auxArray);
                            calEntry.dateFrom = new DateEntry();
                            calEntry.dateTo = new DateEntry();
                            calEntry.month = 255;
                            calEntry.weekDay = 255;
                            calEntry.weekMonth = 255;
                            break;
                        case 1:
                            //date range
                            auxArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, auxArray, 0, 4);
                            calEntry.dateFrom = GetDateEntryFromArrayXBL(auxArray);
                            auxArray = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 5, auxArray, 0, 4);
                            calEntry.dateTo = GetDateEntryFromArrayXBL(auxArray);
                            calEntry.date = new DateEntry();
                            calEntry.month = 255;
                            calEntry.weekDay = 255;
                            calEntry.weekMonth = 255;
                            break;
                        case 2:
                            //week days
                            auxArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, auxArray, 0, 1);
                            calEntry.month = Convert.ToInt32(auxArray[0]);
                            auxArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 2, auxArray, 0, 1);
                            calEntry.weekMonth = Convert.ToInt32(auxArray[0]);
                            auxArray = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 3, auxArray, 0, 1);
                            calEntry.weekDay = Convert.ToInt32(auxArray[0]);
                            calEntry.date = new DateEntry();
                            calEntry.dateFrom = new DateEntry();
                            calEntry.dateTo = new DateEntry();
                            break;
                        // Any unknown type code is set to 255, so the slot is left out of the
                        // rebuilt list.
                        default:
                            calEntry.type = 255;
                            break;
                    }
                    if (calEntry.type != 255)
                    {
                        if (calEntry.description == null)
                        {
                            // Missing names are numbered by position in the rebuilt list, so the
                            // third entry kept becomes "Entry_2" whatever its slot was.
                            calEntry.description = "Entry_" + calendarAux.calEntries.Count;
                        }
                        calendarAux.calEntries.Add(calEntry);
                    }
                }
                // Writing the entry back keeps _calendars up to date whether BACCalendar is a
                // class or a struct.
                _calendars[objIDX] = calendarAux;
            }
        }

        /// <summary>
        /// Layout: bytes 0-2 hold the priorities, byte 3 the acknowledgement flags, byte 4 the
        /// destination count, and 31-byte destination records follow from byte 5.
        /// </summary>
        private void UpdateNCSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int objIDX = _NCList.FindIndex((x) => x.objectID == objectID);
            if (objIDX >= 0)
            {
                //get nc config
                NotificationClassObject NCObject = _NCList[objIDX];
                byte[] auxArray = new byte[3];
                Buffer.BlockCopy(rawContent, 0 + 0, auxArray, 0, 3);
                // After the reversal, priority[0] comes from raw byte 2 and priority[2] from raw
                // byte 0.
                Array.Reverse(auxArray);
                NCObject.priority[0] = auxArray[0];
                NCObject.priority[1] = auxArray[1]; ;
                NCObject.priority[2] = auxArray[2]; ;

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 0 + 3, auxArray, 0, 1);
                NCObject.ackRequired = auxArray[0]; ;

                // The old destinations are copied before the list is cleared, so
                // ParseBACDestinationFromXBL can reuse the one at the same index.
                List<BACnetDestination> oldBACnetDestinations = NCObject.bacDestinationArray.ToList();
                NCObject.bacDestinationArray.Clear();

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 0 + 4, auxArray, 0, 1);
                int numDestinations = auxArray[0];
                // The count is capped at the number of whole records the bytes can hold. A 98-byte
                // array allows (98 - 5) / 31 = 3, and an array shorter than 5 bytes gives 0.
                int maxDestinations = Math.Max((rawContent.Length - (4 + 1)) / 31, 0);
                if (numDestinations > maxDestinations)
                {
                    numDestinations = maxDestinations;
                }
                for (int i = 0; i < numDestinations; i++)
                {
                    // Destination i starts at byte i * 31 + 5.
                    BACnetDestination dest = ParseBACDestinationFromXBL(i * 31 + 4 + 1, rawContent, i, oldBACnetDestinations);
                    if (dest.name == null)
                    {
                        dest.name = "BACDestination_" + NCObject.bacDestinationArray.Count;
                    }
                    NCObject.bacDestinationArray.Add(dest);
                }
                _NCList[objIDX] = NCObject;
            }
        }

        /// <summary>
        /// Record layout: 0-3 process ID, 4 valid days, 5-8 from time, 9-12 to time, 13 confirmed
        /// flag, 14 transitions, 15 recipient type, 16-19 device object ID, 20-21 network number,
        /// 22 MAC length, and the MAC bytes from 23.
        /// </summary>
        private BACnetDestination ParseBACDestinationFromXBL(int offset, byte[] rawContent, int destIndex, List<BACnetDestination> oldBACnetDestinations)
        {
            BACnetDestination auxBACDest;
            if (oldBACnetDestinations.Count > destIndex)
            {
                auxBACDest = oldBACnetDestinations[destIndex];
            }
            else
            {
                auxBACDest = new BACnetDestination();
            }

            byte[] auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset, auxArray, 0, 4);
            Array.Reverse(auxArray);
            auxBACDest.procID = BitConverter.ToInt32(auxArray, 0);

            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 4, auxArray, 0, 1);
            auxBACDest.validDays = auxArray[0]; ;

            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 5 + 0, auxArray, 0, 4);
            auxBACDest.fromTime = GetTimeFromArrayXBL(auxArray);

            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 9 + 0, auxArray, 0, 4);
            auxBACDest.toTime = GetTimeFromArrayXBL(auxArray);

            //bools
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 13, auxArray, 0, 1);
            auxBACDest.issueConfirmedNotifications = Convert.ToBoolean((int)auxArray[0]);

            //transitions
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 14, auxArray, 0, 1);
            auxBACDest.transitions = auxArray[0]; ;

            //recipients
            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 15, auxArray, 0, 1);
            auxBACDest.addressRecipient = (BACRecipientType)auxArray[0];

            auxArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 16, auxArray, 0, 4);
            Array.Reverse(auxArray);
            int deviceInstance = BitConverter.ToInt32(auxArray, 0);
            // The stored value is a full object ID, so only its device-instance part is kept.
            auxBACDest.recipientInstance = JalvirixBACnet.GetDeviceInstanceFromObjectID(deviceInstance);

            auxArray = new byte[2];
            Buffer.BlockCopy(rawContent, offset + 20, auxArray, 0, 2);
            Array.Reverse(auxArray);
            auxBACDest.recipientNetworkNumber = BitConverter.ToInt16(auxArray, 0);

            auxArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 22, auxArray, 0, 1);
            int macSize = auxArray[0];
            // The MAC length is capped at the bytes left in rawContent from this point, not at the
            // end of the 31-byte record.
            if (macSize > rawContent.Length - (offset + 23))
            {
                macSize = Math.Max(rawContent.Length - (offset + 23), 0);
            }

            // For an empty recipient no MAC bytes are read, and the address fields get fixed
            // placeholder values.
            if (auxBACDest.addressRecipient == BACRecipientType.EMPTY)
            {
                auxBACDest.recipientAddressIP = "192.168.1.1";
                auxBACDest.recipientAddressPort = 80;
                auxBACDest.recipientAddressMSTP = "00";
            }
            else
            {
                auxArray = new byte[macSize];
                Buffer.BlockCopy(rawContent, offset + 23, auxArray, 0, macSize);
                // A 2-byte MAC is taken as an MS/TP address and decoded as text with
                // Encoding.Default; every other length is read as an IP address with a port.
                if (macSize == 2)
                {
                    auxBACDest.addressRecipient = BACRecipientType.ADDRESS_MSTP;
                    auxBACDest.recipientAddressMSTP = System.Text.Encoding.Default.GetString(auxArray);
                    auxBACDest.recipientAddressIP = "192.168.1.1";
                    auxBACDest.recipientAddressPort = 80;
                }
                else
                {
                    auxBACDest.addressRecipient = BACRecipientType.ADDRESS_IP;
                    auxBACDest.recipientAddressMSTP = "00";
                    auxBACDest.recipientAddressIP = ByteArrayToIP(auxArray);
                    auxBACDest.recipientAddressPort = ByteArrayToPort(auxArray);
                }
            }
            return auxBACDest;
        }

        /// <summary>
        /// The port is bytes 4 and 5 with the high byte first, so 0xBA, 0xC0 gives 47808; an array
        /// shorter than 6 bytes throws inside the try, and 0 is returned.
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
        /// Builds an IPv4 address from the first four bytes.
        /// </summary>
        private String ByteArrayToIP(byte[] auxArray)
        {
            return new IPAddress(auxArray.Take(4).ToArray()).ToString();
        }


        /// <summary>
        /// Bytes 0-2 give hour, minute and second; the date part is the current local date at the
        /// time of the call.
        /// </summary>
        private DateTime GetTimeFromArrayXBL(byte[] auxArray)
        {
            int hour = Convert.ToInt32(auxArray[0]);
            int minute = Convert.ToInt32(auxArray[1]);
            int second = Convert.ToInt32(auxArray[2]);
            int hundreth = Convert.ToInt32(auxArray[3]);
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, second);
        }

        /// <summary>
        /// The year is stored as an offset from 1900, so the bytes 124, 3, 15, 5 give year 2024,
        /// month 3, day 15 and weekday 5.
        /// </summary>
        private DateEntry GetDateEntryFromArrayXBL(byte[] auxArray)
        {
            DateEntry auxEntry = new DateEntry();
            auxEntry.year = auxArray[0] + 1900;
            auxEntry.month = auxArray[1];
            auxEntry.day = auxArray[2];
            auxEntry.weekDay = auxArray[3];
            // A month above MAX_TIMEVALUES or a day above 31 becomes 255.
            if (auxEntry.month > MAX_TIMEVALUES)
            {
                auxEntry.month = 255;
            }
            if (auxEntry.day > 31)
            {
                auxEntry.day = 255;
            }
            return auxEntry;
        }

        /// <summary>
        /// Layout: 0 value type, 1 default-is-null flag, 2-5 default value, 6 priority, 7-10 and
        /// 11-14 effective from and to, then the weekly block from 15 and the exception slots from
        /// 603. Nothing changes if no scheduler has this object ID.
        /// </summary>
        private void UpdateSchedulerSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int objIDX = _schedulers.FindIndex((x) => x.objectID == objectID);
            if (objIDX >= 0)
            {
                BACScheduler schedulerAux = _schedulers[objIDX];
                byte[] auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 0 + 0, auxArray, 0, 1);
                schedulerAux.valueType = (byte)auxArray[0];

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 0 + 1, auxArray, 0, 1);
                // Any nonzero byte gives true.
                schedulerAux.schedulerDefaultNull = Convert.ToBoolean(auxArray[0]);

                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 0 + 2, auxArray, 0, 4);
                // The default is a 4-byte float stored with its most significant byte first.
                Array.Reverse(auxArray);
                schedulerAux.schedulerDefault = BitConverter.ToSingle(auxArray, 0);

                auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 6, auxArray, 0, 1);
                schedulerAux.priority = (byte)auxArray[0];

                //effective period
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 7, auxArray, 0, 4);
                schedulerAux.effectiveFrom = GetDateEntryFromArrayXBL(auxArray);
                auxArray = new byte[4];
                Buffer.BlockCopy(rawContent, 11, auxArray, 0, 4);
                schedulerAux.effectiveTo = GetDateEntryFromArrayXBL(auxArray);

                //weekly schedule
                auxArray = new byte[(MAX_TIMEVALUES * 7) * 7];
                Buffer.BlockCopy(rawContent, 15, auxArray, 0, (MAX_TIMEVALUES * 7) * 7);
                schedulerAux.weekSchedule = GetWeekSchedulesFromXBL(auxArray);

                //exceptions weekly schedule
                auxArray = new byte[94 * MAX_EXCEPTIONS];
                // 603 is 15 plus the weekly block of 7 × MAX_TIMEVALUES × 7 bytes, which adds up
                // only while MAX_TIMEVALUES is 12 (15 + 588).
                Buffer.BlockCopy(rawContent, 603, auxArray, 0, 94 * MAX_EXCEPTIONS);
                schedulerAux.exceptionEventList = GetExceptionEventsFromXBL(auxArray);
                _schedulers[objIDX] = schedulerAux;
            }
        }

        /// <summary>
        /// Splits the weekly block into seven day blocks of MAX_TIMEVALUES * 7 bytes and decodes
        /// each block into its own list, in the same day order the writer uses.
        /// </summary>
        private WeeklyScheduler GetWeekSchedulesFromXBL(byte[] rawContent)
        {
            WeeklyScheduler workingScheduler = new WeeklyScheduler();
            workingScheduler.weekTimeValues = new List<List<TimeValue>>();
            for (int i = 0; i < 7; i++)
            {
                workingScheduler.weekTimeValues.Add(new List<TimeValue>());
            }
            byte[] auxArray;
            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, 0, auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[0] = GetTimeValueListFromXBL(auxArray);

            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, MAX_TIMEVALUES * 7, auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[1] = GetTimeValueListFromXBL(auxArray);

            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, 2 * (MAX_TIMEVALUES * 7), auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[2] = GetTimeValueListFromXBL(auxArray);

            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, 3 * (MAX_TIMEVALUES * 7), auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[3] = GetTimeValueListFromXBL(auxArray);

            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, 4 * (MAX_TIMEVALUES * 7), auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[4] = GetTimeValueListFromXBL(auxArray);

            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, 5 * (MAX_TIMEVALUES * 7), auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[5] = GetTimeValueListFromXBL(auxArray);

            auxArray = new byte[MAX_TIMEVALUES * 7];
            Buffer.BlockCopy(rawContent, 6 * (MAX_TIMEVALUES * 7), auxArray, 0, MAX_TIMEVALUES * 7);
            workingScheduler.weekTimeValues[6] = GetTimeValueListFromXBL(auxArray);

            return workingScheduler;
        }

        /// <summary>
        /// Reads MAX_TIMEVALUES 7-byte slots in order and passes the non-empty ones on to be turned
        /// into intervals.
        /// </summary>
        private List<TimeValue> GetTimeValueListFromXBL(byte[] rawContent)
        {
            List<ShortTimeValue> shortTimeValues = new List<ShortTimeValue>();
            for (int i = 0; i < MAX_TIMEVALUES; i++)
            {
                int type;
                byte[] auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, 7 * i + 0, auxArray, 0, 1);
                type = auxArray[0];
                // Slots with a 255 type byte are padding and are skipped; end slots (type 1) are
                // kept here so the next step can turn them into end times.
                if (type != 255)
                {
                    ShortTimeValue timeValue = new ShortTimeValue();
                    timeValue.type = type;
                    auxArray = new byte[1];
                    Buffer.BlockCopy(rawContent, 7 * i + 1, auxArray, 0, 1);
                    timeValue.startHour = (byte)auxArray[0];
                    auxArray = new byte[1];
                    Buffer.BlockCopy(rawContent, 7 * i + 2, auxArray, 0, 1);
                    timeValue.startMinute = (byte)auxArray[0];
                    auxArray = new byte[4];
                    Buffer.BlockCopy(rawContent, 7 * i + 3, auxArray, 0, 4);
                    // The value's most significant byte comes first, so it is reversed only on a
                    // little-endian host before BitConverter reads it.
                    if (BitConverter.IsLittleEndian)
                    {

                        Array.Reverse(auxArray);
                    }
                    timeValue.value = BitConverter.ToSingle(auxArray, 0);
                    shortTimeValues.Add(timeValue);
                }
            }
            return MountTimeValueListFromXBLItems(shortTimeValues);
        }

        /// <summary>
        /// Turns the start and end slots back into intervals: each start takes its end time from
        /// the slot right after it in the original order.
        /// </summary>
        private List<TimeValue> MountTimeValueListFromXBLItems(List<ShortTimeValue> xblTimeValueList)
        {
            List<TimeValue> timeValueList = new List<TimeValue>();

            for (int i = xblTimeValueList.Count - 1; i >= xblTimeValueList.Count; i--)
            {
                if (i != 0 && xblTimeValueList[i].startHour < xblTimeValueList[i - 1].startHour)
                {
                    xblTimeValueList.RemoveAt(i - 1);
                    i--;
                }
                else if (i != 0 && xblTimeValueList[i].startHour == xblTimeValueList[i - 1].startHour && xblTimeValueList[i].startMinute <= xblTimeValueList[i - 1].startMinute)
                {
                    xblTimeValueList.RemoveAt(i - 1);
                    i--;
                }
            }
            // Reversing the list makes the loop go from the last slot to the first, so the slot
            // that followed each start has already been seen.
            xblTimeValueList.Reverse();

            // flag records whether a later slot has been seen, and lastTimeSetHour and
            // lastTimeSetMinute hold that slot's time.
            bool flag = false;
            int lastTimeSetHour = 23;
            int lastTimeSetMinute = 59;
            for (int i = 0; i < xblTimeValueList.Count; i++)
            {
                if (xblTimeValueList[i].type == 1)
                {
                    //if type=1 it's an end time, it can be smaller than the previous end time! do not include in list!
                    flag = true;
                    lastTimeSetHour = xblTimeValueList[i].startHour;
                    lastTimeSetMinute = xblTimeValueList[i].startMinute;
                }
                else
                {
                    // With slots start 08:00, start 12:00 and end 18:00, the loop sees the end
                    // 18:00 first, then gives start 12:00 an end of 18:00 and start 08:00 an end
                    // of 12:00.
                    if (flag)
                    {
                        TimeValue timeValue = new TimeValue();
                        timeValue.hasEndTime = true;
                        timeValue.startHour = xblTimeValueList[i].startHour;
                        timeValue.startMinute = xblTimeValueList[i].startMinute;
                        timeValue.value = xblTimeValueList[i].value;
                        timeValue.endHour = lastTimeSetHour;
                        timeValue.endMinute = lastTimeSetMinute;
                        timeValue.endSecond = 0;
                        timeValueList.Add(timeValue);
                    }
                    else
                    {
                        // This branch is reached only for the last start slot when no end slot
                        // follows it, so the interval gets no end time.
                        TimeValue timeValue = new TimeValue();
                        timeValue.hasEndTime = false;
                        timeValue.startHour = xblTimeValueList[i].startHour;
                        timeValue.startMinute = xblTimeValueList[i].startMinute;
                        timeValue.value = xblTimeValueList[i].value;
                        timeValue.endHour = 23;
                        timeValue.endMinute = 29;
                        timeValue.endSecond = 0;
                        timeValueList.Add(timeValue);
                    }
                    flag = true;
                    lastTimeSetHour = xblTimeValueList[i].startHour;
                    lastTimeSetMinute = xblTimeValueList[i].startMinute;
                }
            }

            // Two stable sorts, first by minute and then by hour, leave the list ordered by hour
            // and, within an hour, by minute.
            timeValueList = timeValueList.OrderBy((x) => x.startMinute).ToList();
            timeValueList = timeValueList.OrderBy((x) => x.startHour).ToList();

            return timeValueList;
        }

        /// <summary>
        /// Reads MAX_TIMEVALUES-independent 94-byte exception slots, MAX_EXCEPTIONS of them, and
        /// keeps only those whose first byte is not 255, the marker used for padding.
        /// </summary>
        private List<ExceptionEvent> GetExceptionEventsFromXBL(byte[] rawContent)
        {
            List<ExceptionEvent> workingExceptionList = new List<ExceptionEvent>();
            int exceptionSize = 94;
            for (int i = 0; i < MAX_EXCEPTIONS; i++)
            {
                byte[] auxArray = new byte[1];
                Buffer.BlockCopy(rawContent, exceptionSize * i, auxArray, 0, 1);
                if (auxArray[0] != 255)
                {
                    auxArray = new byte[exceptionSize];
                    Buffer.BlockCopy(rawContent, exceptionSize * i, auxArray, 0, exceptionSize);
                    // The slot index is passed along with the slot's 94 bytes.
                    ExceptionEvent exceptionEvent = GetNewExceptionFromXBL(auxArray, i);
                    workingExceptionList.Add(exceptionEvent);
                }
            }
            return workingExceptionList;
        }
        #endregion
    }
}
