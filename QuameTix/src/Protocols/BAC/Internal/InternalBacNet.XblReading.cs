/*
 * Turns fixed-layout binary XBL records into BACnet objects: notification destinations, schedule
 * settings, weekly time-value lists and exception events, then writes the results back into the
 * class's `_schedules` list. Readers take a byte array and byte offsets; helpers slice that array
 * into small temporary arrays and pass them down. For example, a schedule block is split into
 * seven 84-byte day blocks and up to sixteen 94-byte exception blocks, and each of those goes
 * through the same time-value parser. The file also checks imported spreadsheet rows column by
 * column, writes the header and table layout of an EDE worksheet through ClosedXML, and changes
 * the first entry of the BDT table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using ClosedXML.Excel;
using System.Diagnostics;

namespace QuameTix.Protocols.BAC.Internal
{
    /// <summary>
    /// This class holds all the BACnet configuration on parts that the CS need to work.
    /// </summary>
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Parses a single destination from XBL.
        /// </summary>
        private BACnetDestination ParseBACDestinationFromXBL(int offset, byte[] rawContent, int destIndex, List<BACnetDestination> oldBACnetDestinations)
        {
            // Reads one destination record that starts at offset: 23 bytes of fixed fields, then a
            // variable-length address whose length sits in byte 22. Multi-byte integers are stored
            // most significant byte first and are reversed before BitConverter reads them.
            BACnetDestination newDest;

            //system does not store destination name, therefore we need to copy it from old list
            if (oldBACnetDestinations.Count > destIndex)
            {
                // The copy constructor keeps the fields this record does not hold. Every field
                // read below overwrites the copied value.
                newDest = new BACnetDestination(oldBACnetDestinations[destIndex]);
            }
            else
            {
                newDest = new BACnetDestination();
            }

            //Process Id - 4 bytes
            var tempArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset, tempArray, 0, 4);
            Array.Reverse(tempArray);
            // For example, bytes 00 00 01 2C read as ProcessID 300.
            newDest.ProcessID = BitConverter.ToInt32(tempArray, 0);

            //Valid Days - 1 bytes
            tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 4, tempArray, 0, 1);
            // The valid-days byte is stored as it is, with no check on its bits.
            newDest.ValidDays = tempArray[0];

            //From Time - 4 bytes
            tempArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 5, tempArray, 0, 4);
            // Only the first three bytes of the four-byte time field are used, as hour, minute and
            // second.
            newDest.FromTime = GetTimeFromArrayXBL(tempArray);

            //To Time - 4 bytes
            tempArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 9, tempArray, 0, 4);
            newDest.ToTime = GetTimeFromArrayXBL(tempArray);

            //Confirmation - 1 bytes
            tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 13, tempArray, 0, 1);
            // Convert.ToBoolean turns any nonzero byte into true.
            newDest.IssueConfirmedNotifications = Convert.ToBoolean(tempArray[0]);

            //Transitions - 1 bytes
            tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 14, tempArray, 0, 1);
            newDest.Transitions = tempArray[0];

            //RecipientType - 1 bytes
            tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 15, tempArray, 0, 1);
            // This stored type only decides whether the address is skipped (NONE). Every other
            // value is replaced below, based on the address length.
            newDest.RecipientType = (BacRecipientType)tempArray[0];


            //So far it adds 16 bytes. Now the address changes according to the type:
            /*
             * Address
                <Unsigned, 1><==
                <Boolean, 1>
                <BACnetDatyLength, 1>
                <OctetString, 1>
            */

            //Device ID - the same "space" as the network

            tempArray = new byte[4];
            Buffer.BlockCopy(rawContent, offset + 16, tempArray, 0, 4);
            Array.Reverse(tempArray);
            var tempInt = BitConverter.ToInt32(tempArray, 0);
            // The four bytes hold a BACnet object identifier, not a plain instance number, so they
            // go through the helper.
            newDest.RecipientInstance = JalvirixBACnet.GetDeviceInstanceFromObjectID(tempInt);


            //Device network number - the same "space" as the network
            tempArray = new byte[2];
            Buffer.BlockCopy(rawContent, offset + 20, tempArray, 0, 2);
            Array.Reverse(tempArray);
            // ToInt16 is signed, so network numbers above 32767 come out negative; bytes FF FF
            // give -1.
            newDest.RecipientNetworkNumber = BitConverter.ToInt16(tempArray, 0);

            //Filling Other type
            tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, offset + 22, tempArray, 0, 1);
            // This length byte counts the address bytes that start at offset + 23.
            var numBytes = tempArray[0];
            // For NONE the length byte is ignored and no address bytes are read. The fixed IP,
            // port and one-byte other-address are written so that every recipient field has a
            // value.
            if (newDest.RecipientType == BacRecipientType.NONE)
            {
                newDest.RecipientAddressIP = "192.168.1.1";
                newDest.RecipientAddressPort = 80;
                //Assign this just to notice that the value should not have been touched
                newDest.RecipientAddressMSTP = 0;
                //This is not used in this case
                newDest.RecipientOtherAddress = new byte[] { 255 };
            }
            else
            {
                tempArray = new byte[numBytes];
                // If numBytes runs past the end of rawContent, BlockCopy throws here, outside the
                // try block, and the exception reaches the caller.
                Buffer.BlockCopy(rawContent, offset + 23, tempArray, 0, numBytes);
                //MSTP only filled if the address has a single byte
                if (numBytes == 1)
                {
                    // A one-byte address is always treated as MS/TP, whatever type byte was
                    // stored.
                    newDest.RecipientType = BacRecipientType.ADDRESS_MSTP;
                    newDest.RecipientAddressMSTP = tempArray[0];
                    newDest.RecipientAddressIP = "192.168.1.1";
                    newDest.RecipientAddressPort = 80;
                    //This is not used in this case
                    newDest.RecipientOtherAddress = new byte[] { 255 };
                }
                else
                {
                    try
                    {
                        // IPAddress accepts only 4- or 16-byte arrays. An address of 0, 2 or 3
                        // bytes therefore throws here and is stored as ADDRESS_OTHER, while any
                        // address of 4 or more bytes is taken as IP.
                        var checkParse = ByteArrayToIP(tempArray);

                        var checkParsePort = ByteArrayToPort(tempArray);

                        newDest.RecipientType = BacRecipientType.ADDRESS_IP;

                        //Assign those depending
                        newDest.RecipientAddressMSTP = 0;
                        newDest.RecipientAddressIP = ByteArrayToIP(tempArray);
                        newDest.RecipientAddressPort = ByteArrayToPort(tempArray);
                        //This is not used in this case
                        newDest.RecipientOtherAddress = new byte[] { 255 };
                    }
                    catch(Exception err)
                    {
                        // Addresses that cannot be read as IP keep their raw bytes in
                        // RecipientOtherAddress. The other address fields get the same fixed
                        // values as in the NONE case.
                        newDest.RecipientType = BacRecipientType.ADDRESS_OTHER;

                        //Assign this just to notice that the value should not have been touched
                        newDest.RecipientAddressMSTP = 0;
                        newDest.RecipientAddressIP = "192.168.1.1";
                        newDest.RecipientAddressPort = 80;
                        //This is not used in this case
                        newDest.RecipientOtherAddress = tempArray;
                    }
                }

            }

            return newDest;
        }


        /// <summary>
        /// Checks if the endpoint is valid.
        /// </summary>
        /// <param name="endPoint"></param>
        /// <returns></returns>

        private bool IsValidEndPoint(string endPoint)
        {

            try
            {
                IPAddress _IPAddress;
                // This returns true for any string that IPAddress.TryParse accepts, IPv4 or IPv6.
                if (!IPAddress.TryParse(endPoint, out _IPAddress)) return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts a byte array to a port.
        /// </summary>
        /// <param name="auxArray"></param>
        /// <returns></returns>
        private int ByteArrayToPort(byte[] auxArray)
        {
            try
            {
                // The port is bytes 4 and 5 read high byte first: BA C0 gives 0xBAC0 = 47808.
                // Arrays shorter than six bytes throw IndexOutOfRangeException, which is caught
                // and turned into 0.
                return (auxArray[4] << 8) | auxArray[5];
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Converts a byte array to a IP.
        /// </summary>
        /// <param name="auxArray"></param>
        /// <returns></returns>
        private string ByteArrayToIP(byte[] auxArray)
        {
            // Only the first four bytes are used, so any port bytes after them are ignored. Fewer
            // than four bytes make the IPAddress constructor throw.
            return new IPAddress(auxArray.Take(4).ToArray()).ToString();
        }

        /// <summary>
        /// Gets the time from the xbl array.
        /// </summary>
        private DateTime GetTimeFromArrayXBL(byte[] auxArray)
        {
            int hours = Convert.ToInt32(auxArray[0]);
            int minutes = Convert.ToInt32(auxArray[1]);
            int seconds = Convert.ToInt32(auxArray[2]);
            // The date part comes from the current day, not from the file. The DateTime
            // constructor throws if a byte is out of range, such as an hour above 23 or a minute
            // above 59.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours, minutes, seconds);
        }

        /// <summary>
        /// Gets a day out of a sc file (4 bytes).
        /// </summary>
        private BacnetDateEntry GetDateEntryFromArrayXBL(byte[] auxArray)
        {
            // Bacnet has an offset of 0 to the year value, therefore we need to add 1900 to the stored value
            BacnetDateEntry date = new BacnetDateEntry();
            // A stored 124 gives the year 2024. A stored 255 gives 2155, because the year is not
            // mapped to 255 the way month and day are below.
            date.Year = auxArray[0] + 1900;
            date.Month = auxArray[1];
            date.Day = auxArray[2];
            date.WeekDay = auxArray[3];
            // Months above 12 and days above 31 are folded to 255. Week day is copied unchecked.
            if (date.Month > 12) date.Month = 255;
            if (date.Day > 31) date.Day = 255;
            return date;
        }




        /// <summary>
        /// Updates the scheduler configuration from XBL file information.
        /// </summary>
        private void UpdateSchedulerSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            // If no schedule has this object ID, the method does nothing.
            var scheduleIndex = _schedules.FindIndex(x => x.ObjectID == objectID);
            if (scheduleIndex >= 0)
            {
                // The fields are parsed into a copy, and the list entry is replaced only at the
                // end. If any read throws partway through, `_schedules` keeps its old entry.
                BacSchedule tempSchedule = new BacSchedule(_schedules[scheduleIndex]);
                byte[] tempArray = new byte[1];
                Buffer.BlockCopy(rawContent, 0, tempArray, 0, 1);
                tempSchedule.ValueType = tempArray[0];
                tempArray = new byte[1];
                Buffer.BlockCopy(rawContent, 1, tempArray, 0, 1);
                tempSchedule.SchedulerDefaultNull = Convert.ToBoolean(tempArray[0]);
                tempArray = new byte[4];
                Buffer.BlockCopy(rawContent, 2, tempArray, 0, 4);
                Array.Reverse(tempArray);
                // The default value is a 4-byte float stored high byte first.
                tempSchedule.ScheduleDefault = BitConverter.ToSingle(tempArray, 0);
                tempArray = new byte[1];
                Buffer.BlockCopy(rawContent, 6, tempArray, 0, 1);
                tempSchedule.Priority = tempArray[0];
                tempArray = new byte[4];
                Buffer.BlockCopy(rawContent, 7, tempArray, 0, 4);
                tempSchedule.EffectiveFrom = GetDateEntryFromArrayXBL(tempArray);
                tempArray = new byte[4];
                Buffer.BlockCopy(rawContent, 11, tempArray, 0, 4);
                tempSchedule.EffectiveTo = GetDateEntryFromArrayXBL(tempArray);
                // 588 bytes hold seven day blocks of 84 bytes each, at bytes 15 to 602.
                tempArray = new byte[588];
                Buffer.BlockCopy(rawContent, 15, tempArray, 0, 588);
                tempSchedule.WeekSchedule = GetWeekSchedulesFromXBL(tempArray);
                // 1504 bytes hold sixteen exception slots of 94 bytes each, at bytes 603 to 2106.
                // rawContent must therefore be at least 2107 bytes long.
                tempArray = new byte[1504];
                Buffer.BlockCopy(rawContent, 603, tempArray, 0, 1504);
                tempSchedule.ExceptionEventList = GetExceptionEventsFromXBL(tempArray);
                _schedules[scheduleIndex] = tempSchedule;
            }
        }

        /// <summary>
        /// Gets a weekly schedule from sc file.
        /// </summary>
        private BacWeeklySchedule GetWeekSchedulesFromXBL(byte[] rawContent)
        {
            BacWeeklySchedule newSchedule = new BacWeeklySchedule();
            newSchedule.WeekTimeValues = new List<List<BacTimeValue>>();

            // All seven day lists are created first so that the indexed assignments below have
            // entries to replace.
            for (int i = 0; i < 7; i++)
            {
                newSchedule.WeekTimeValues.Add(new List<BacTimeValue>());
            }
            byte[] tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 0, tempArray, 0, 84);
            // Day i is read from offset 84 × i, so the array position follows the block order in
            // the file.
            newSchedule.WeekTimeValues[0] = GetTimeValueListFromXBL(tempArray);

            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 84, tempArray, 0, 84);
            newSchedule.WeekTimeValues[1] = GetTimeValueListFromXBL(tempArray);

            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 168, tempArray, 0, 84);
            newSchedule.WeekTimeValues[2] = GetTimeValueListFromXBL(tempArray);

            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 252, tempArray, 0, 84);
            newSchedule.WeekTimeValues[3] = GetTimeValueListFromXBL(tempArray);

            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 336, tempArray, 0, 84);
            newSchedule.WeekTimeValues[4] = GetTimeValueListFromXBL(tempArray);

            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 420, tempArray, 0, 84);
            newSchedule.WeekTimeValues[5] = GetTimeValueListFromXBL(tempArray);

            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 504, tempArray, 0, 84);
            newSchedule.WeekTimeValues[6] = GetTimeValueListFromXBL(tempArray);

            return newSchedule;
        }

        /// <summary>
        /// Gets a timevalue list from sc file.
        /// </summary>
        private List<BacTimeValue> GetTimeValueListFromXBL(byte[] rawContent)
        {
            //First read from the array
            var auxTimeValueList = new List<BacShortTimeValue>();

            // Each slot is 7 bytes: type, start hour, start minute and a 4-byte float. An 84-byte
            // day block holds 12 slots, so a MAX_TIMEVALUES above 12 would read past the block and
            // throw.
            for (int i = 0; i < MAX_TIMEVALUES; i++)
            {
                byte[] tempArray = new byte[1];
                Buffer.BlockCopy(rawContent, 7 * i, tempArray, 0, 1);
                int type = tempArray[0];
                // A type byte of 255 marks an empty slot. Empty slots are skipped wherever they
                // fall, and the slots that are kept stay in file order.
                if (type != 255)
                {
                    var newShortTimeValue = new BacShortTimeValue();
                    newShortTimeValue.Type = type;
                    tempArray = new byte[1];
                    Buffer.BlockCopy(rawContent, (7 * i) + 1, tempArray, 0, 1);
                    newShortTimeValue.StartHour = tempArray[0];
                    tempArray = new byte[1];
                    Buffer.BlockCopy(rawContent, (7 * i) + 2, tempArray, 0, 1);
                    newShortTimeValue.StartMinute = tempArray[0];
                    tempArray = new byte[4];
                    Buffer.BlockCopy(rawContent, (7 * i) + 3, tempArray, 0, 4);
                    // The value is reversed only on little-endian hosts, so the float is always
                    // read from high-byte-first storage.
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(tempArray);
                    newShortTimeValue.Value = BitConverter.ToSingle(tempArray, 0);

                    auxTimeValueList.Add(newShortTimeValue);
                }
            }

            // The parsed slots go on to be paired into start/finish ranges.
            return MountTimeValueListFromXBLItems(auxTimeValueList);
            
        }

        /// <summary>
        /// Mounts a timevalue list from short timevalues.
        /// </summary>
        private List<BacTimeValue> MountTimeValueListFromXBLItems(List<BacShortTimeValue> xblTimeValueList)
        {
            var finalTimeValueList = new List<BacTimeValue>();

            // Walks backwards and removes the earlier of two neighbours when the later one does
            // not start after it. With 08:00, 12:00, 10:00, index 2 (10:00) is before 12:00, so
            // 12:00 is removed, leaving 08:00 and 10:00. The extra i-- skips past the pair just
            // compared.
            for (int i = xblTimeValueList.Count - 1; i > 0; i--)
            {
                if ((i != 0 && xblTimeValueList[i].StartHour < xblTimeValueList[i - 1].StartHour) ||
                    (i != 0 && xblTimeValueList[i].StartHour == xblTimeValueList[i - 1].StartHour && xblTimeValueList[i].StartMinute <= xblTimeValueList[i - 1].StartMinute))
                {
                    xblTimeValueList.RemoveAt(i - 1);
                    i--;
                }
            }

            // After reversal the latest start comes first, so each entry can take its finish time
            // from the entry handled just before it.
            xblTimeValueList.Reverse();

            var hasEndTime = false;
            var endHour = 23;
            var endMinute = 59;
            for (int j = 0; j < xblTimeValueList.Count; j++)
            {
                var type = xblTimeValueList[j].Type;
                // Type 1 entries only set the finish time for the next earlier entry. They create
                // no output of their own, and their value is dropped.
                if (type == 1)
                {
                    hasEndTime = true;
                    endHour = xblTimeValueList[j].StartHour;
                    endMinute = xblTimeValueList[j].StartMinute;
                }
                else
                {
                    // Example: 08:00 value 21, 12:00 type 1, 18:00 value 18 are handled as 18:00
                    // (open, runs to 23:59), then 12:00 (sets the end), then 08:00. This gives the
                    // range 08:00 to 12:00 with value 21.
                    if (hasEndTime)
                    {
                        BacTimeValue finalTimeValue = new BacTimeValue();
                        finalTimeValue.HasEndTime = true;
                        finalTimeValue.StartHour = xblTimeValueList[j].StartHour;
                        finalTimeValue.StartMinute = xblTimeValueList[j].StartMinute;
                        finalTimeValue.Value = xblTimeValueList[j].Value;
                        finalTimeValue.FinishHour = endHour;
                        finalTimeValue.FinishMinute = endMinute;
                        finalTimeValue.FinishSecond = 0;
                        finalTimeValueList.Add(finalTimeValue);
                    }
                    else
                    {
                        // Only the latest value entry, when no type 1 entry follows it, gets
                        // HasEndTime false and the default finish 23:59.
                        BacTimeValue finalTimeValue = new BacTimeValue();
                        finalTimeValue.HasEndTime = false;
                        finalTimeValue.StartHour = xblTimeValueList[j].StartHour;
                        finalTimeValue.StartMinute = xblTimeValueList[j].StartMinute;
                        finalTimeValue.Value = xblTimeValueList[j].Value;
                        finalTimeValue.FinishHour = 23;
                        finalTimeValue.FinishMinute = 59;
                        finalTimeValue.FinishSecond = 0;
                        finalTimeValueList.Add(finalTimeValue);
                    }

                    // Every value entry becomes the finish time of the next earlier one, so ranges
                    // run back to back unless a type 1 entry comes between them.
                    hasEndTime = true;
                    endHour = xblTimeValueList[j].StartHour;
                    endMinute = xblTimeValueList[j].StartMinute; 
                }
            }

            // OrderBy is stable, so sorting by minute and then by hour gives an order by hour,
            // with ties broken by minute.
            finalTimeValueList = finalTimeValueList.OrderBy(x => x.StartMinute).ToList();
            finalTimeValueList = finalTimeValueList.OrderBy(x => x.StartHour).ToList();

            return finalTimeValueList;
        }
        

        /// <summary>
        /// Gets the exceptions saved on a weekly schedule from an XBL file.
        /// </summary>
        private List<BacExceptionEvent> GetExceptionEventsFromXBL(byte[] rawContent)
        {
            List<BacExceptionEvent> wsExcep = new List<BacExceptionEvent>();
            // Each exception slot is 94 bytes: a 9-byte date header, an 84-byte time-value block
            // and a 1-byte priority.
            int offset = 94;
            for (int i = 0; i < MAX_EXCEPTIONS; i++)
            {
                byte[] tempArray = new byte[1];
                Buffer.BlockCopy(rawContent, offset * i, tempArray, 0, 1);
                // A first byte of 255 marks an empty slot, which is skipped.
                if (tempArray[0] != 255)
                {
                    tempArray = new byte[offset];
                    Buffer.BlockCopy(rawContent, offset * i, tempArray, 0, offset);
                    // The slot index, not the count of exceptions found, is passed on. Gaps
                    // therefore keep their numbering, so slot 3 becomes "Exception_3".
                    BacExceptionEvent newExc = GetNewExceptionFromXBL(tempArray, i);
                    wsExcep.Add(newExc);
                }
            }
            return wsExcep;
        }


        /// <summary>
        /// Gets a new exception from a XBL.
        /// </summary>
        private BacExceptionEvent GetNewExceptionFromXBL(byte[] rawContent, int index)
        {
            BacExceptionEvent newException = new BacExceptionEvent();
            // The name comes only from the slot index, because the record does not store one.
            newException.Name = "Exception_" + index.ToString();
            //Calendar Type
            byte[] tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, 0, tempArray, 0, 1);
            // A type byte that matches no case leaves the date fields unset. Time values and
            // priority are still read below.
            newException.Type = (ExceptionType)tempArray[0];

            switch (newException.Type)
            {
                // A single date takes bytes 1 to 4. The fields used by other types are reset to
                // empty entries or 255.
                case ExceptionType.DATE:
                    tempArray = new byte[4];
                    Buffer.BlockCopy(rawContent, 1, tempArray, 0, 4);
                    newException.SingleDate = GetDateEntryFromArrayXBL(tempArray);
                    newException.DateFrom = new BacnetDateEntry();
                    newException.DateTo = new BacnetDateEntry();
                    newException.Month = 255;
                    newException.WeekDay = 255;
                    newException.WeekMonth = 255;
                    break;
                // A date range takes bytes 1 to 4 as start and bytes 5 to 8 as end.
                case ExceptionType.DATERANGE:
                    tempArray = new byte[4];
                    Buffer.BlockCopy(rawContent, 1, tempArray, 0, 4);
                    newException.DateFrom = GetDateEntryFromArrayXBL(tempArray);
                    tempArray = new byte[4];
                    Buffer.BlockCopy(rawContent, 5, tempArray, 0, 4);
                    newException.DateTo = GetDateEntryFromArrayXBL(tempArray);
                    newException.SingleDate = new BacnetDateEntry();
                    newException.Month = 255;
                    newException.WeekDay = 255;
                    newException.WeekMonth = 255;
                    break;
                // Bytes 1, 2 and 3 are month, week of month and week day, each copied as a raw
                // byte with no 255 mapping.
                case ExceptionType.WEEKNDAYS:
                    tempArray = new byte[1];
                    Buffer.BlockCopy(rawContent, 1, tempArray, 0, 1);
                    newException.Month = Convert.ToInt32(tempArray[0]);
                    tempArray = new byte[1];
                    Buffer.BlockCopy(rawContent, 2, tempArray, 0, 1);
                    newException.WeekMonth = Convert.ToInt32(tempArray[0]);
                    tempArray = new byte[1];
                    Buffer.BlockCopy(rawContent, 3, tempArray, 0, 1);
                    newException.WeekDay = Convert.ToInt32(tempArray[0]);
                    newException.SingleDate = new BacnetDateEntry();
                    newException.DateFrom = new BacnetDateEntry();
                    newException.DateTo = new BacnetDateEntry();
                    break;
                case ExceptionType.CALENDARREF:
                    tempArray = new byte[4];
                    Buffer.BlockCopy(rawContent, 1, tempArray, 0, 4);
                    // The calendar id is stored big-endian, so it is only reversed on a
                    // little-endian machine.
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(tempArray);
                    newException.CalendarId = BitConverter.ToInt32(tempArray, 0);
                    newException.SingleDate = new BacnetDateEntry();
                    newException.DateFrom = new BacnetDateEntry();
                    newException.DateTo = new BacnetDateEntry();
                    newException.Month = 255;
                    newException.WeekDay = 255;
                    newException.WeekMonth = 255;
                    break;
            }
            // Whatever the type, the time values always sit at bytes 9 to 92, after the 9-byte
            // header.
            tempArray = new byte[84];
            Buffer.BlockCopy(rawContent, 9, tempArray, 0, 84);
            newException.TimeValues = GetTimeValueListFromXBL(tempArray);
            //Exception Priority
            tempArray = new byte[1];
            Buffer.BlockCopy(rawContent, 93, tempArray, 0, 1);
            // Byte 93 is the last byte of the 94-byte slot.
            newException.ExceptionPriority = tempArray[0];
            return newException;
        }



        /// <summary>
        /// Validates each row in the BACnet Excel file.
        /// </summary>
        /// <param name="tempRow">The row that is being validated</param>
        /// <param name="errorMessage">Will store the error message in case there is one</param>
        /// <param name="errorColumn">The index of the column that has a problem</param>
        /// <returns></returns>
        internal RowValidation CheckThisExcelRow(DataGridViewRow tempRow, out string errorMessage, out int errorColumn)
        {
            errorMessage = "";
            errorColumn = 0;

            // Check basic excel file - Example: Detect not enough columns.
            if (tempRow.Cells.Count != columnsCount)
            {
                // A wrong cell count returns ERROR with an empty message, before any cell is
                // checked.
                errorColumn = 0;
                return RowValidation.ERROR;
            }

            RowValidation returnCase;
            // A name that is too long only yields its warning once the columns after it have been
            // checked too.
            RowValidation nameWarning = RowValidation.OK;
            string nameWarningMessage = "";
            int nameWarningColumn = 0;
            
            // These two variables are used in pairs. There is no pair check that does not have one of the objects
            BacnetType? allowedValueBacType = null;

            // Now check the common rules
            for (int j = 0; j < columnsCount; j++)
            {
                errorColumn = j;
                // Every cell is turned into a string before it is checked, so the checks see text,
                // not typed values.
                var currentValue = tempRow.Cells[j].Value.ToString();

                // This is a common validation, the first time that we touch the value of the first column, we will check get the info if necessary
                // The second time we enter here, the pairs will be used
                if (allowedValueBacType == null)
                {
                    var returnInfo = new List<object>();
                    // Until a BacnetType is known, CheckAllowedValue gets an empty list. It can
                    // fill that list with the type, which the later columns need.
                    if (!CheckAllowedValue(j, currentValue, out errorMessage, out returnCase, returnInfo))
                    {
                        // Any failure other than WARNING_WITH_OPTIONS stops the row at once. The
                        // warning case is kept so the remaining columns still get checked.
                        if (returnCase != RowValidation.WARNING_WITH_OPTIONS) return returnCase;
                        // Only the last such warning is kept. A later warning replaces the message
                        // and column of an earlier one.
                        nameWarning = returnCase;
                        nameWarningMessage = errorMessage;
                        nameWarningColumn = j;
                    }

                    if (returnInfo.Count > 0)
                    {
                        // From now on every column is checked against this type and goes through
                        // the else branch.
                        allowedValueBacType = (BacnetType)returnInfo[0];
                    }
                }
                else
                {
                    // In this branch any failure, warnings included, returns at once with its own
                    // message and column.
                    if (!CheckAllowedValue(j, currentValue, out errorMessage, out returnCase, new List<object> { allowedValueBacType }))
                        return returnCase;
                }
            }

            // The deferred warning is reported only if every later column passed.
            if (nameWarning != RowValidation.OK)
            {
                errorMessage = nameWarningMessage;
                errorColumn = nameWarningColumn;
                return nameWarning;
            }

            // On OK, errorColumn is left at the last column index and errorMessage holds whatever
            // the last check set.
            return RowValidation.OK;
        }

        /// <summary>
        /// Writes the EDE configuration on the excel sheet.
        /// </summary>
        /// <param name="worksheet"></param>
        internal void WriteEDEHeader(IXLWorksheet worksheet, string _projectName)
        {
            //Mounting the worksheet
            worksheet.Cell(1, 1).Value = "# Proposal_Engineering-Data-Exchange - B.I.G.-EU";
            // Rows 2 to 6 are key/value pairs in columns A and B. They are styled below as one
            // block.
            worksheet.Cell(2, 1).Value = "PROJECT_NAME";
            worksheet.Cell(2, 2).Value = _projectName;
            worksheet.Cell(2, 2).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
            worksheet.Cell(3, 1).Value = "VERSION_OF_REFERENCEFILE";
            worksheet.Cell(3, 2).Value = "1";
            worksheet.Cell(4, 1).Value = "TIMESTAMP_OF_LAST_CHANGE";
            // The date uses the current culture's short date format, so its text depends on the
            // machine's settings.
            worksheet.Cell(4, 2).Value = DateTime.Now.ToShortDateString();
            worksheet.Cell(5, 1).Value = "AUTHOR_OF_LAST_CHANGE";
            // The author cell takes the manufacturer name from JalvirixOem.
            worksheet.Cell(5, 2).Value = JalvirixOem.ManufacturerName;
            worksheet.Cell(5, 2).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
            worksheet.Cell(6, 1).Value = "VERSION_OF_LAYOUT";
            worksheet.Cell(6, 2).Value = "2.1";
            // Styles are applied after the values are written, to the whole A2:B6 block.
            worksheet.Range("A2:A6").Style.Font.Bold = true;
            worksheet.Range("A2:B6").Style.Fill.SetBackgroundColor(XLColor.LightGray);
            worksheet.Range("A2:B6").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
        }

        /// <summary>
        /// Writes the EDE tabale information on the excel.
        /// </summary>
        /// <param name="worksheet"></param>
        internal void WriteEDETable(IXLWorksheet worksheet)
        {
            // Row 7 marks columns A to E as mandatory, shown in red, and F to P as optional, shown
            // in green.
            worksheet.Cell(7, 1).Value = "#mandatory";
            worksheet.Cell(7, 2).Value = "mandatory";
            worksheet.Cell(7, 3).Value = "mandatory";
            worksheet.Cell(7, 4).Value = "mandatory";
            worksheet.Cell(7, 5).Value = "mandatory";
            worksheet.Range("A7:E7").Style.Fill.SetBackgroundColor(XLColor.Red);
            // Columns 6 to 16 are F to P, which matches the green range filled below.
            for (int i = 6; i <= 16; i++)
            {
                worksheet.Cell(7, i).Value = "optional";
            }
            worksheet.Range("F7:P7").Style.Fill.SetBackgroundColor(XLColor.MediumSeaGreen);
            worksheet.Range("A7:P8").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A7:P8").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A7:P7").Style.Font.Bold = true;

            // The column names go into row 8, which already has its borders. FillBACnetData is
            // called last, after the header.
            FillColumnHeader(worksheet);
            FillBACnetData(worksheet);
        }

        /// <summary>
        /// Updates the IP on the BDT Table.
        /// </summary>
        /// <param name="ip"></param>
        internal void UpdateBBMDIP(string ip)
        {
            // Only the first BDT entry is changed. An empty table is left as it is.
            if (_BDTTable.Count > 0) _BDTTable[0].Ip = ip;
        }

        /// <summary>
        /// Updates the Port on the BDT Table.
        /// </summary>
        /// <param name="port"></param>
        internal void UpdateBBMDPort(int port)
        {
            // As with the IP, only entry 0 gets the port, and an empty table is a no-op.
            if (_BDTTable.Count > 0) _BDTTable[0].Port = port;
        }

        /// <summary>
        /// Fills the name of the columns in a BACnet EDE sheet.
        /// </summary>
        /// <param name="worksheet"></param>
        private void FillColumnHeader(IXLWorksheet worksheet)
        {
            worksheet.Cell(8, 1).Value = "# keyname";
            worksheet.Cell(8, 2).Value = "device obj.-instance";
            worksheet.Cell(8, 3).Value = "object-name";
            worksheet.Cell(8, 4).Value = "object-type";
            worksheet.Cell(8, 5).Value = "object-instance";
            worksheet.Cell(8, 6).Value = "description";
            worksheet.Cell(8, 7).Value = "present-value-default";
            worksheet.Cell(8, 8).Value = "min-present-value";
            worksheet.Cell(8, 9).Value = "max-present-value";
            // These two header cells use the named column constants, not fixed numbers.
            worksheet.Cell(8, _COL_RELDEFAULT).Value = "settable";
            worksheet.Cell(8, _COL_COVINCREMENT).Value = "supports COV";
            worksheet.Cell(8, 12).Value = "hi-limit";
            worksheet.Cell(8, 13).Value = "low-limit";
            worksheet.Cell(8, 14).Value = "state-text-reference";
            worksheet.Cell(8, 15).Value = "unit-code";
            worksheet.Cell(8, 16).Value = "vendor-specific-address";
            worksheet.Range("A8:E8").Style.Fill.SetBackgroundColor(XLColor.Red);
            worksheet.Range("F8:P8").Style.Fill.SetBackgroundColor(XLColor.MediumSeaGreen);
            // These single-cell fills run after the range fills, so they replace the red or green
            // on those three cells.
            worksheet.Cell(8, 4).Style.Fill.SetBackgroundColor(XLColor.Gold);
            worksheet.Cell(8, 14).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            worksheet.Cell(8, 15).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
        }
    }
}
