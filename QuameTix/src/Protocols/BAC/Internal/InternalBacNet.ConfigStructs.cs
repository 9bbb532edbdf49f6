using System;
using QuameTix.JalvirixUtils;

using System.Linq;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Moving a row swaps it with its neighbour and swaps their numbers too, so ConfigID and
        /// ExternalID keep rising with list position. For MOVE_DOWN the caller must ensure index +
        /// 1 is inside the list, and for any other move that index is at least 1. Otherwise the
        /// indexer throws after nothing has been changed.
        /// </summary>
        internal void MoveRowByOne(int index, SignalsMove move)
        {
            if (move == SignalsMove.MOVE_DOWN)
            {
                // The IDs are adjusted before the swap because the indexes still name the original
                // rows here. Example: rows 4 and 5 become 5 and 4, and then the swap puts them
                // back in ascending order.
                _bacObjects[index].ConfigID++;
                _bacObjects[index].ExternalID++;

                _bacObjects[index + 1].ConfigID--;
                _bacObjects[index + 1].ExternalID--;

                TypeUtils.SwapListItems(_bacObjects, index, index + 1);
            }
            else
            {
                _bacObjects[index].ConfigID--;
                _bacObjects[index].ExternalID--;

                _bacObjects[index - 1].ConfigID++;
                _bacObjects[index - 1].ExternalID++;

                TypeUtils.SwapListItems(_bacObjects, index, index - 1);
            }
        }

        /// <summary>
        /// Builds the alarm node: 8 common bytes followed by a type-specific tail. Analog objects
        /// give 8 + 13 = 21 bytes, binary objects 9, and all others 10. It returns null, and so
        /// emits no node, when the object has no notification class or the class it names is not in
        /// _NCList.
        /// </summary>
        private XblNode GetAlarmConfigStruct(BACNetSrvObject bacObject)
        {
            if (bacObject.NotificationIndex < 0) return null;
            byte[] configValueBytes = new byte[8];
            byte[] specialConfigValueBytes;

            // The object refers to its notification class by BACnet instance, not by list
            // position, so it has to be looked up.
            int bacNCIndex = _NCList.FindIndex(x => { return x.bacInstance == bacObject.NotificationIndex; });
            if (bacNCIndex < 0) return null;

            // Multi-byte fields go out big-endian. ReverseBytes flips the host's little-endian
            // order before BitConverter writes the bytes.
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)_NCList[bacNCIndex].bacInstance)), 0, configValueBytes, 0, 4);
            // Only the low byte of the converted value is copied. On a little-endian host that
            // byte holds the whole 0/1 flag.
            Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToByte(bacObject.IsEvent)), 0, configValueBytes, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)bacObject.NotificationTimeDelay)), 0, configValueBytes, 5, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(bacObject.EventEnabled), 0, configValueBytes, 7, 1);

            if (JalvirixBACnet.ObjectIsAnalog(bacObject))
            {
                // Analog tail layout: high limit at 0, low limit at 4 and deadband at 8, each 4
                // bytes big-endian, then one limit-enable byte.
                specialConfigValueBytes = new byte[13];

                byte[] highLimitBytes = BitConverter.GetBytes(bacObject.HighLimit);
                Array.Reverse(highLimitBytes);
                Buffer.BlockCopy(highLimitBytes, 0, specialConfigValueBytes, 0, 4);

                byte[] lowLimitBytes = BitConverter.GetBytes(bacObject.LowLimit);
                Array.Reverse(lowLimitBytes);
                Buffer.BlockCopy(lowLimitBytes, 0, specialConfigValueBytes, 4, 4);

                byte[] deadBandBytes = BitConverter.GetBytes(bacObject.DeadBand);
                Array.Reverse(deadBandBytes);
                Buffer.BlockCopy(deadBandBytes, 0, specialConfigValueBytes, 8, 4);

                Buffer.BlockCopy(GetLimitEnableByte(bacObject.HighLimitEnabled, bacObject.LowLimitEnabled), 0, specialConfigValueBytes, 12, 1);
            }
            else if (JalvirixBACnet.ObjectIsBinary(bacObject))
            {
                // Binary objects carry a single byte: the low byte of the alarm value.
                specialConfigValueBytes = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.AlarmValueActive), 0, specialConfigValueBytes, 0, 1);
            }
            else if (JalvirixBACnet.ObjectIsMultistate(bacObject) && JalvirixBACnet.ObjectIsOutput(bacObject))
            {
                // The feedback value is truncated to 16 bits and written big-endian.
                specialConfigValueBytes = new byte[2];
                byte[] feedbackBytes = BitConverter.GetBytes((UInt16)bacObject.FeedbackValue);
                Array.Reverse(feedbackBytes);
                Buffer.BlockCopy(feedbackBytes, 0, specialConfigValueBytes, 0, 2);
            }
            else
            {
                // Catch-all tail: the low bytes of the alarm-values id and the fault-values id,
                // one byte each.
                specialConfigValueBytes = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.AlarmValuesId), 0, specialConfigValueBytes, 0, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.FaultValuesId), 0, specialConfigValueBytes, 1, 1);
            }

            // The common part always comes first, and the device reads the tail at offset 8.
            byte[] all_data = new byte[configValueBytes.Length + specialConfigValueBytes.Length];
            Buffer.BlockCopy(configValueBytes, 0, all_data, 0, configValueBytes.Length);
            Buffer.BlockCopy(specialConfigValueBytes, 0, all_data, configValueBytes.Length, specialConfigValueBytes.Length);
            return new XblNode((uint)XBLParser.XblType.AlarmConfigStruct, (UInt32)all_data.Length, all_data);
        }

        /// <summary>
        /// Per-type node 2 for a server object. Every length is fixed per BACnet type. Unknown
        /// types still get a node, with length 0 and no data, so the node sequence stays complete.
        /// </summary>
        private XblNode GetSpecialConfigStruct(BACNetSrvObject bacObject)
        {
            int specialConfigLength = 0;
            byte[] specialConfigValueBytes;
            switch (bacObject.TypeIndex)
            {
                case BacnetType.AI:
                    specialConfigLength = 5;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    // Units are sent as one byte. Only the low byte of the index is kept, so
                    // values above 255 wrap.
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.BacUnits.index), 0, specialConfigValueBytes, 0, 1);
                    
                    // The COV increment is written as 4 big-endian bytes at offset 1.
                    byte[] aiCovBytes = BitConverter.GetBytes(bacObject.Cov);
                    Array.Reverse(aiCovBytes);
                    Buffer.BlockCopy(aiCovBytes, 0, specialConfigValueBytes, 1, 4);
                    break;

                case BacnetType.AO:
                case BacnetType.AV:
                    specialConfigLength = 9;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.BacUnits.index), 0, specialConfigValueBytes, 0, 1);
                    
                    byte[] covBytes = BitConverter.GetBytes(bacObject.Cov);
                    Array.Reverse(covBytes);
                    Buffer.BlockCopy(covBytes, 0, specialConfigValueBytes, 1, 4);
                    
                    // AO and AV add the relinquish default as 4 big-endian bytes, for 1 + 4 + 4 =
                    // 9 bytes in total.
                    byte[] relinquishBytes = BitConverter.GetBytes(bacObject.RelinquishDefault);
                    Array.Reverse(relinquishBytes);
                    Buffer.BlockCopy(relinquishBytes, 0, specialConfigValueBytes, 5, 4);
                    break;

                case BacnetType.BI:
                    specialConfigLength = 2;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.Polarity), 0, specialConfigValueBytes, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0, specialConfigValueBytes, 1, 1);
                    break;

                case BacnetType.BO:
                    specialConfigLength = 3;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.Polarity), 0, specialConfigValueBytes, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0, specialConfigValueBytes, 1, 1);
                    // Binary outputs and values keep only the first byte of RelinquishDefault's
                    // bytes, which is the low byte on a little-endian host.
                    Buffer.BlockCopy(new byte[] { BitConverter.GetBytes(bacObject.RelinquishDefault)[0] }, 0, specialConfigValueBytes, 2, 1);
                    break;

                case BacnetType.BV:
                    specialConfigLength = 2;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0, specialConfigValueBytes, 0, 1);
                    Buffer.BlockCopy(new byte[] { BitConverter.GetBytes(bacObject.RelinquishDefault)[0] }, 0, specialConfigValueBytes, 1, 1);
                    break;

                case BacnetType.MI:
                    specialConfigLength = 4;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0, specialConfigValueBytes, 0, 1);

                    // A MapIndex of -1 marks "no map" and is sent as 255 instead of the index.
                    if (bacObject.MapIndex == -1)
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0, specialConfigValueBytes, 1, 1);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.MapIndex), 0, specialConfigValueBytes, 1, 1);

                    // A StatesCount of -1 marks "unset" and is sent as FF FF. The 2 low bytes of
                    // 65535 are both 255, so byte order does not matter there.
                    if (bacObject.StatesCount != -1)
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)bacObject.StatesCount)), 0, specialConfigValueBytes, 2, 2);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0, specialConfigValueBytes, 2, 2);

                    break;

                case BacnetType.MO:
                    specialConfigLength = 6;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0, specialConfigValueBytes, 0, 1);

                    // For MO and MV, relinquish default is a 16-bit state number written
                    // big-endian at offset 1. That shifts the map byte to offset 3 and the state
                    // count to offset 4, for 6 bytes in all.
                    byte[] moRelinquishBytes = BitConverter.GetBytes((UInt16)bacObject.RelinquishDefault);
                    Array.Reverse(moRelinquishBytes);
                    Buffer.BlockCopy(moRelinquishBytes, 0, specialConfigValueBytes, 1, 2);

                    if (bacObject.MapIndex == -1)
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0, specialConfigValueBytes, 3, 1);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.MapIndex), 0, specialConfigValueBytes, 3, 1);

                    if (bacObject.StatesCount != -1)
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)bacObject.StatesCount)), 0, specialConfigValueBytes, 4, 2);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0, specialConfigValueBytes, 4, 2);

                    break;

                case BacnetType.MV:
                    specialConfigLength = 6;
                    specialConfigValueBytes = new byte[specialConfigLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0, specialConfigValueBytes, 0, 1);
                    
                    byte[] mvRelinquishBytes = BitConverter.GetBytes((UInt16)bacObject.RelinquishDefault);
                    Array.Reverse(mvRelinquishBytes);
                    Buffer.BlockCopy(mvRelinquishBytes, 0, specialConfigValueBytes, 1, 2);

                    if (bacObject.MapIndex == -1)
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0, specialConfigValueBytes, 3, 1);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.MapIndex), 0, specialConfigValueBytes, 3, 1);

                    if (bacObject.StatesCount != -1)
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)bacObject.StatesCount)), 0, specialConfigValueBytes, 4, 2);
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0, specialConfigValueBytes, 4, 2);

                    break;

                default:
                    return new XblNode((uint)XBLParser.XblType.SpecialConfigStruct, 0, null);
            }
            return new XblNode((uint)XBLParser.XblType.SpecialConfigStruct, (UInt32)specialConfigLength, specialConfigValueBytes);
        }
        /// <summary>
        /// Notification-class node: 3 priority bytes, an ack-required byte and a recipient count,
        /// followed by 8 recipient slots of 31 bytes each. 5 + 8 × 31 = 253 bytes, whatever the
        /// number of recipients. More than 8 recipients would overrun the buffer.
        /// </summary>
        private XblNode GetSpecialConfigStruct(NotificationClassObject ncObject)
        {
            const int notTypeLength = 253;
            byte[] notTypeValueBytes = new byte[notTypeLength];
            int numFilledBytes = 0;

            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[0]), 0, notTypeValueBytes, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[1]), 0, notTypeValueBytes, 1, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[2]), 0, notTypeValueBytes, 2, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.ackRequired), 0, notTypeValueBytes, 3, 1);

            // Only the low byte of the count is stored, so the list is expected to stay within one
            // byte.
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.bacDestinationArray.Count), 0, notTypeValueBytes, 4, 1);
            numFilledBytes = 5;

            for (int i = 0; i < ncObject.bacDestinationArray.Count; i++)
            {
                Buffer.BlockCopy(GetDestinationArray(ncObject.bacDestinationArray[i]), 0, notTypeValueBytes, 5 + (i * 31), 31);
                numFilledBytes = numFilledBytes + 31;
            }
            // Unused slots are filled entirely with 255, so the device sees the same layout every
            // time.
            for (int i = ncObject.bacDestinationArray.Count; i < 8; i++)
            {
                Buffer.BlockCopy(new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 }, 0, notTypeValueBytes, 5 + (i * 31), 31);
                numFilledBytes = numFilledBytes + 1;
            }
            return new XblNode((uint)XBLParser.XblType.SpecialConfigStruct, (UInt32)notTypeValueBytes.Length, notTypeValueBytes);
        }
        /// <summary>
        /// Encodes one 31-byte recipient record. Each call takes the next value of
        /// ncProcIdGenerator as the process identifier, so the order of calls decides which
        /// recipient gets which id.
        /// </summary>
        private byte[] GetDestinationArray(BACnetDestination dest)
        {
            byte[] destinationBytes = new byte[31];

            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)ncProcIdGenerator)), 0, destinationBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ValidDays), 0, destinationBytes, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Hour), 0, destinationBytes, 5, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Minute), 0, destinationBytes, 6, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Second), 0, destinationBytes, 7, 1);
            // Milliseconds are divided by 10 before only the low byte is stored.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Millisecond / 10), 0, destinationBytes, 8, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Hour), 0, destinationBytes, 9, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Minute), 0, destinationBytes, 10, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Second), 0, destinationBytes, 11, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Millisecond / 10), 0, destinationBytes, 12, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.IssueConfirmedNotifications), 0, destinationBytes, 13, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.Transitions), 0, destinationBytes, 14, 1);

            // The recipient-kind byte is 0 for a device recipient and 1 for every address kind.
            if (dest.RecipientType == BacRecipientType.DEVICE)
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, destinationBytes, 15, 1);
            else
                Buffer.BlockCopy(BitConverter.GetBytes(1), 0, destinationBytes, 15, 1);

            // The device instance is packed into a BACnet object identifier for type DEV and
            // written big-endian.
            byte[] recipientIDBytes = BitConverter.GetBytes(JalvirixBACnet.GetObjectID(BacnetType.DEV, dest.RecipientInstance));
            Array.Reverse(recipientIDBytes);
            Buffer.BlockCopy(recipientIDBytes, 0, destinationBytes, 16, 4);

            byte[] recipientNetworkBytes;
            // Device recipients and global broadcasts use network number 65535 (FF FF). Otherwise
            // the value is truncated to 16 bits and reversed to big-endian.
            if((dest.RecipientType == BacRecipientType.DEVICE) || dest.IsGlobalBroadcast)
                recipientNetworkBytes = new byte[] { 255, 255 };
            else
                recipientNetworkBytes = BitConverter.GetBytes((UInt16)dest.RecipientNetworkNumber);
            
            Array.Reverse(recipientNetworkBytes);
            Buffer.BlockCopy(recipientNetworkBytes, 0, destinationBytes, 20, 2);

            //Checks address or broadcast choice
            if (dest.IsBroadcast)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, destinationBytes, 22, 1);
                byte[] addrtmp = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255 };
                Buffer.BlockCopy(addrtmp, 0, destinationBytes, 23, 8);
            }
            else if (dest.RecipientType == BacRecipientType.ADDRESS_IP)
            {
                // The address length goes into byte 22, and the address itself is zero-padded into
                // the 8 bytes from offset 23. An address longer than 8 bytes would make the copy
                // throw.
                byte[] addressBytes = TypeUtils.IpPortToByteArray(dest.RecipientAddressIP, dest.RecipientAddressPort);
                Buffer.BlockCopy(BitConverter.GetBytes(addressBytes.Length), 0, destinationBytes, 22, 1);
                byte[] addrtmp = new byte[8];
                Buffer.BlockCopy(addressBytes, 0, addrtmp, 0, addressBytes.Length);
                Buffer.BlockCopy(addrtmp, 0, destinationBytes, 23, 8);
            }
            else if (dest.RecipientType == BacRecipientType.ADDRESS_MSTP)
            {
                // BitConverter yields the full width of RecipientAddressMSTP here, so the length
                // byte reflects that type's size, not a single MS/TP station byte.
                byte[] addressBytes = BitConverter.GetBytes(dest.RecipientAddressMSTP);
                Buffer.BlockCopy(BitConverter.GetBytes(addressBytes.Length), 0, destinationBytes, 22, 1);
                byte[] addrtmp = new byte[8];
                Buffer.BlockCopy(addressBytes, 0, addrtmp, 0, addressBytes.Length);
                Buffer.BlockCopy(addrtmp, 0, destinationBytes, 23, 8);
            }
            else if (dest.RecipientType == BacRecipientType.ADDRESS_OTHER)
            {
                byte[] addressBytes = dest.RecipientOtherAddress;
                Buffer.BlockCopy(BitConverter.GetBytes(addressBytes.Length), 0, destinationBytes, 22, 1);
                byte[] addrtmp = new byte[8];
                Buffer.BlockCopy(addressBytes, 0, addrtmp, 0, addressBytes.Length);
                Buffer.BlockCopy(addrtmp, 0, destinationBytes, 23, 8);
            }

            // Advanced once per encoded destination, including across different notification
            // classes.
            ncProcIdGenerator++;
            return destinationBytes;
        }

        /// <summary>
        /// Calendar node: 32 entries of 9 bytes each, so 32 × 9 = 288. Each entry is a type byte
        /// followed by 8 data bytes. More than 32 entries would overrun the buffer.
        /// </summary>
        private XblNode GetSpecialConfigStruct(BACCalendar calendarObject)
        {
            int specialConfigLength = 288;
            int calendarEntryBytes = 9;
            int totalCalendarEntries = 32;
            int totalCalendarEntriesBytes = 0;

            byte[] specialConfigValueBytes = new byte[specialConfigLength];

            foreach(CalendarEntry calendarEntry in calendarObject.CalEntries)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.Type), 0, specialConfigValueBytes, 0 + totalCalendarEntriesBytes, 1);
                switch (calendarEntry.Type)
                {
                    //Calendar date
                    case 0:
                        // Years are stored as an offset from 1900, so 2024 becomes 124.
                        if (calendarEntry.SingleDate.Year == 255)
                            Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.SingleDate.Year), 0, specialConfigValueBytes, 1 + totalCalendarEntriesBytes, 1);
                        else
                            Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.SingleDate.Year - 1900), 0, specialConfigValueBytes, 1 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.SingleDate.Month), 0, specialConfigValueBytes, 2 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.SingleDate.Day), 0, specialConfigValueBytes, 3 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.SingleDate.WeekDay), 0, specialConfigValueBytes, 4 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(new byte[] { 0, 0, 0, 0 }, 0, specialConfigValueBytes, 5 + totalCalendarEntriesBytes, 4);
                        break;

                    case 1:
                        //Calendar range "From"
                        if (calendarEntry.DateFrom.Year == 255)
                            Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateFrom.Year), 0, specialConfigValueBytes, 1 + totalCalendarEntriesBytes, 1);
                        else
                            Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateFrom.Year - 1900), 0, specialConfigValueBytes, 1 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateFrom.Month), 0, specialConfigValueBytes, 2 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateFrom.Day), 0, specialConfigValueBytes, 3 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateFrom.WeekDay), 0, specialConfigValueBytes, 4 + totalCalendarEntriesBytes, 1);
                        //Calendar range "To"
                        if (calendarEntry.DateTo.Year == 255)
                            Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateTo.Year), 0, specialConfigValueBytes, 5 + totalCalendarEntriesBytes, 1);
                        else
                            Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateTo.Year - 1900), 0, specialConfigValueBytes, 5 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateTo.Month), 0, specialConfigValueBytes, 6 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateTo.Day), 0, specialConfigValueBytes, 7 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DateTo.WeekDay), 0, specialConfigValueBytes, 8 + totalCalendarEntriesBytes, 1);
                        break;

                    case 2:
                        //Calendar week
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.Month), 0, specialConfigValueBytes, 1 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.WeekMonth), 0, specialConfigValueBytes, 2 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(calendarEntry.DayOfWeek), 0, specialConfigValueBytes, 3 + totalCalendarEntriesBytes, 1);
                        Buffer.BlockCopy(new byte[] { 0, 0, 0, 0, 0 }, 0, specialConfigValueBytes, 4 + totalCalendarEntriesBytes, 5);
                        break;

                    // Any other type writes only its type byte. The 8 data bytes keep their
                    // initial zeros, and the entry still advances by 9.
                    default:
                        break;
                }

                totalCalendarEntriesBytes = totalCalendarEntriesBytes + calendarEntryBytes;
            }

            // Empty slots are marked with type 255 followed by 8 zero bytes.
            for (int i = calendarObject.CalEntries.Count; i < totalCalendarEntries; i++)
            {
                Buffer.BlockCopy(new byte[] { 255 }, 0, specialConfigValueBytes, 0 + totalCalendarEntriesBytes, 1);
                Buffer.BlockCopy(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 }, 0, specialConfigValueBytes, 1 + totalCalendarEntriesBytes, 8);
                totalCalendarEntriesBytes = totalCalendarEntriesBytes + calendarEntryBytes;
            }

            return new XblNode((uint)XBLParser.XblType.SpecialConfigStruct, (UInt32)specialConfigValueBytes.Length, specialConfigValueBytes);
        }

        /// <summary>
        /// Schedule node of 2107 bytes. It holds a 15-byte header, then the weekly schedule at
        /// offset 15 taking 588 bytes, then the exception list starting at offset 15 + 588 = 603.
        /// </summary>
        private XblNode GetSpecialConfigStruct(BacSchedule schedulerObject)
        {
            int specialConfigLength = 2107;
            int schedulerEntryBytes = 588;
            int valueType = schedulerObject.ValueType;
            int totalSchedulerEntriesBytes = 0;

            byte[] specialConfigValueBytes = new byte[specialConfigLength];

            Buffer.BlockCopy(BitConverter.GetBytes(valueType), 0, specialConfigValueBytes, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.SchedulerDefaultNull), 0, specialConfigValueBytes, 1, 1);
            // For value type 0 the default's own bytes are written big-endian. Any other type
            // first truncates the default to an int.
            if (valueType == 0)
            {
                byte[] defaultBytes = BitConverter.GetBytes(schedulerObject.ScheduleDefault);
                Array.Reverse(defaultBytes);
                Buffer.BlockCopy(defaultBytes, 0, specialConfigValueBytes, 2, 4);
            }
            else
            {
                byte[] defaultBytes = BitConverter.GetBytes((int)schedulerObject.ScheduleDefault);
                Array.Reverse(defaultBytes);
                Buffer.BlockCopy(defaultBytes, 0, specialConfigValueBytes, 2, 4);
            }

            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.Priority), 0, specialConfigValueBytes, 6, 1);

            // A year of 255 is the unspecified wildcard and is not offset. Other years are stored
            // minus 1900.
            if (schedulerObject.EffectiveFrom.Year == 255)
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Year), 0, specialConfigValueBytes, 7, 1);
            else
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Year - 1900), 0, specialConfigValueBytes, 7, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Month), 0, specialConfigValueBytes, 8, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Day), 0, specialConfigValueBytes, 9, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.WeekDay), 0, specialConfigValueBytes, 10, 1);
            if (schedulerObject.EffectiveTo.Year == 255)
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Year), 0, specialConfigValueBytes, 11, 1);
            else
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Year - 1900), 0, specialConfigValueBytes, 11, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Month), 0, specialConfigValueBytes, 12, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Day), 0, specialConfigValueBytes, 13, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.WeekDay), 0, specialConfigValueBytes, 14, 1);

            totalSchedulerEntriesBytes = totalSchedulerEntriesBytes + 15;
            PopulateWeekSchedulerXBLArray(schedulerObject.WeekSchedule.WeekTimeValues, specialConfigValueBytes, totalSchedulerEntriesBytes, valueType);

            totalSchedulerEntriesBytes = totalSchedulerEntriesBytes + schedulerEntryBytes;
            PopulateExceptionListXBLArray(schedulerObject.ExceptionEventList, specialConfigValueBytes, totalSchedulerEntriesBytes, valueType);

            return new XblNode((uint)XBLParser.XblType.SpecialConfigStruct, (UInt32)specialConfigValueBytes.Length, specialConfigValueBytes);
        }
    }
}
