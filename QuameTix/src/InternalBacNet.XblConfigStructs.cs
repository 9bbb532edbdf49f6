/*
 * Turns the internal BACnet settings into byte payloads wrapped in XBLNode objects, and moves
 * those settings between the class and its form. One builder writes alarm settings under tag 0x06.
 * Other builders write type-specific settings, notification classes, calendars and schedulers
 * under tag 0x02. Multi-byte numbers are passed through Array.Reverse or XBLParser.ReverseBytes
 * after BitConverter, which emits host order. On a little-endian machine this puts the high byte
 * first. Fixed-size tables fill their unused slots with marker bytes. Destination building reads
 * and advances ncProcIdGenerator, so the order of calls fixes the ids. LoadFormOptions and
 * UpdateBDTValues copy values between the fields and the form controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MetroFramework.Forms;
using MetroFramework;
using Newtonsoft.Json;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        //Prepare the alarm information to be sent
        private XBLNode GetAlarmConfigStruct(BACNetSrvObject bacObject)
        {
            // A negative nc means the object has no notification class, so no alarm node is built
            // and the caller receives null.
            if (bacObject.nc < 0)
            {
                return null;
            }
            // Header layout: bytes 0-3 hold the class instance, byte 4 the event flag, bytes 5-6
            // the time delay and byte 7 the event-enable value. The object-type payload is
            // appended after these 8 bytes.
            byte[] hdr = new byte[8];
            byte[] data;
            // The notification class must be present in _NCList with a matching bacInstance.
            // Otherwise null is returned, the same as for a negative nc.
            int index = _NCList.FindIndex(x => x.bacInstance == bacObject.nc);
            if (index < 0)
            {
                return null;
            }
            //COMMON HEADER
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)_NCList[index].bacInstance)), 0, hdr, 0, 4);
            // Convert.ToInt16 turns the flag into a short. Only the first byte of GetBytes is
            // copied, which is the low byte on a little-endian host, so a boolean becomes 0 or 1.
            Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToInt16(bacObject.isEvent)), 0, hdr, 4, 1);
            // The time delay is cut to 16 bits by the ushort cast before its bytes are reversed
            // into offsets 5-6.
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.timeDelay)), 0, hdr, 5, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(bacObject.eventEnable), 0, hdr, 7, 1);

            //SPECIFIC
            //Analog alarms
            if (JalvirixBACnet.ObjectIsAnalog(bacObject))
            {
                // Analog payload: high limit at 0-3, low limit at 4-7 and dead band at 8-11, each
                // 4 bytes, plus one limit-enable byte at 12. With the header that gives 8 + 13 =
                // 21 bytes in all.
                data = new byte[13];
                byte[] aux = BitConverter.GetBytes(bacObject.highLimit);
                // BitConverter emits host order. Reversing each value gives the same byte order as
                // the header fields.
                Array.Reverse(aux);
                Buffer.BlockCopy(aux, 0, data, 0, 4);
                aux = BitConverter.GetBytes(bacObject.lowLimit);
                Array.Reverse(aux);
                Buffer.BlockCopy(aux, 0, data, 4, 4);
                aux = BitConverter.GetBytes(bacObject.deadBand);
                Array.Reverse(aux);
                Buffer.BlockCopy(aux, 0, data, 8, 4);
                // Only the first byte of whatever GetLimitEnableByte returns is used, at offset
                // 12.
                Buffer.BlockCopy(GetLimitEnableByte(bacObject.highLimitEnabled, bacObject.lowLimitEnabled), 0, data, 12, 1);
            }
            //Binaries
            else if (JalvirixBACnet.ObjectIsBinary(bacObject))
            {
                // Binary payload is the single byte alarmValueActive, so the whole node is 9 bytes
                // long.
                data = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.alarmValueActive), 0, data, 0, 1);
            }
            //Multistate Output = FeedbackValues else AlarmValues
            else if (JalvirixBACnet.ObjectIsMultistate(bacObject) && JalvirixBACnet.ObjectIsOutput(bacObject))
            {
                // The tests run in order, so an analog or binary object never reaches this branch.
                // Only a multistate object that is also an output sends its feedback value here,
                // as a 2-byte reversed ushort, for a 10-byte node.
                data = new byte[2];
                byte[] aux = BitConverter.GetBytes((ushort)bacObject.feedbackValue);
                Array.Reverse(aux);
                Buffer.BlockCopy(aux, 0, data, 0, 2);
            }
            else
            {
                // Every object not matched above lands here, including multistate inputs and
                // values. It gets two one-byte ids, alarm values at 0 and fault values at 1, again
                // for a 10-byte node.
                data = new byte[2]; //LUT or LisOfValues, LUT=1
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.alarmValuesId), 0, data, 0, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.faultValuesId), 0, data, 1, 1);
            }

            // The header always comes first and the type payload follows at offset 8, so the node
            // length is 8 plus the payload size.
            byte[] final = new byte[hdr.Length + data.Length];

            Buffer.BlockCopy(hdr, 0, final, 0, hdr.Length);
            Buffer.BlockCopy(data, 0, final, hdr.Length, data.Length);

            // Tag 0x06 marks the alarm block. The type-specific block from GetSpecialConfigStruct
            // uses 0x02.
            return new XBLNode(0x06, (uint)final.Length, final, false);
        }

        //The multistate and binaries can be with or without polarity, so we need to separate de cases.
        private XBLNode GetSpecialConfigStruct(BACNetSrvObject bacObject)
        {
            // Chooses a fixed layout from typeIndex and returns it under tag 0x02. Each case sets
            // size to the exact byte count of its layout, and that value becomes both the array
            // length and the node length.
            int size = 0;
            byte[] data;
            switch (bacObject.typeIndex)
            {
                case BACNetType.AI:
                    // units.index supplies only its low byte at offset 0. The COV increment
                    // follows as 4 reversed bytes at 1-4.
                    size = 5; // LUT: U8 - COV: COV_INCR: F32
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.units.index), 0, data, 0, 1);
                    byte[] float32 = BitConverter.GetBytes(bacObject.cov);
                    Array.Reverse(float32);
                    Buffer.BlockCopy(float32, 0, data, 1, 4);
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.AO:
                    size = 9; // LUT: U8 - COV: COV_INCR: F32 - REL_DEFAULT: F32
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.units.index), 0, data, 0, 1);
                    // aux is declared inside this case, but C# scopes it to the whole switch
                    // block, so the MO and MV cases below assign to the same variable.
                    byte[] aux = BitConverter.GetBytes(bacObject.cov);
                    Array.Reverse(aux);
                    Buffer.BlockCopy(aux, 0, data, 1, 4);
                    aux = BitConverter.GetBytes(bacObject.relinquishDefault);
                    Array.Reverse(aux);
                    // With size 9, size - 4 is 5, so the relinquish default sits right after the
                    // COV bytes at offsets 5-8. The AV case uses the same offsets.
                    Buffer.BlockCopy(aux, 0, data, size - 4, 4);
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.AV:
                    size = 9; // LUT: U8 - COV: COV_INCR: F32 REL_DEFAULT: F32
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.units.index), 0, data, 0, 1);
                    byte[] cov = BitConverter.GetBytes(bacObject.cov);
                    Array.Reverse(cov);
                    Buffer.BlockCopy(cov, 0, data, 1, 4);
                    byte[] relDefault = BitConverter.GetBytes(bacObject.relinquishDefault);
                    Array.Reverse(relDefault);
                    Buffer.BlockCopy(relDefault, 0, data, size - 4, 4);
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.BI:
                    size = 2; //POL: U8 - LUT: U8
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.polarity), 0, data, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.lutIndex), 0, data, 1, 1);
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.BO:
                    size = 3; //POL: U8 - LUT: U8 - REL_DEFAULT: U8
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.polarity), 0, data, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.lutIndex), 0, data, 1, 1);
                    byte[] defValue = new byte[1];
                    // Only the low byte of relinquishDefault is kept. The temporary one-byte array
                    // is then copied to offset 2.
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.relinquishDefault), 0, defValue, 0, 1);
                    Buffer.BlockCopy(defValue, 0, data, 2, 1);
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.BV:
                    size = 2; //LUT: virtual LUT index: U8 - BVRPRIORITY: U8 - UNIT < 4069
                    data = new byte[size];
                    // A binary value has no polarity byte, so the LUT index moves to offset 0 and
                    // the one-byte relinquish default to offset 1.
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.lutIndex), 0, data, 0, 1);
                    byte[] bvDef = new byte[1];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.relinquishDefault), 0, bvDef, 0, 1);
                    Buffer.BlockCopy(bvDef, 0, data, 1, 1);
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.MI:
                    size = 4; //LUT: U8 - STATUS TEXT MAP: WS - NUM STATES: U16
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.lutIndex), 0, data, 0, 1);
                    // A mapIndex of -1 is written as 0xFF. GetBytes(255) on an int gives FF 00 00
                    // 00, and only the first byte is copied.
                    if (bacObject.mapIndex == -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0, data, 1, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.mapIndex), 0, data, 1, 1);
                    }
                    // numOfStates is written reversed in bytes 2-3. A value of -1 is written as FF
                    // FF instead: GetBytes(65535) yields FF FF 00 00 and the first two bytes are
                    // copied.
                    if (bacObject.numOfStates != -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.numOfStates)), 0, data, 2, 2);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0, data, 2, 2);
                    }
                    return new XBLNode(0x02, (uint)size, data, false);

                case BACNetType.MO:
                    size = 6; //LUT: U8 - REL_DEFAULT: U16 - STATUS TEXT MAP: WS - NUM STATES: U16
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.lutIndex), 0, data, 0, 1);
                    // Unlike BO, the multistate relinquish default takes two reversed bytes at
                    // 1-2. That pushes the map byte to offset 3 and the state count to 4-5.
                    aux = BitConverter.GetBytes((ushort)bacObject.relinquishDefault);
                    Array.Reverse(aux);
                    Buffer.BlockCopy(aux, 0, data, 1, 2);
                    if (bacObject.mapIndex == -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0, data, 3, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.mapIndex), 0, data, 3, 1);
                    }
                    if (bacObject.numOfStates != -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.numOfStates)), 0, data, 4, 2);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0, data, 4, 2);
                    }
                    return new XBLNode(0x02, (uint)size, data, false);
                case BACNetType.MV:
                    
                    // Same 6-byte layout and the same -1 substitutions as MO.
                    size = 6; //LUT: virtual LUT index: U8 - MVRPRIORITY: U16 - STATUS TEXT MAP: WS - NUM STATES: U16
                    data = new byte[size];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.lutIndex), 0, data, 0, 1);
                    aux = BitConverter.GetBytes((ushort)bacObject.relinquishDefault);
                    Array.Reverse(aux);
                    Buffer.BlockCopy(aux, 0, data, 1, 2);
                    if (bacObject.mapIndex == -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0, data, 3, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.mapIndex), 0, data, 3, 1);
                    }
                    if (bacObject.numOfStates != -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.numOfStates)), 0, data, 4, 2);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0, data, 4, 2);
                    }
                    return new XBLNode(0x02, (uint)size, data, false);
                default:
                    // Any other type gets a node with length 0 and a null payload instead of null.
                    return new XBLNode(0x02, 0, null, false);
            }
        }

        //Sets the data array resulting from filling the structure of a Notification Class object and returns a XBL node
        private XBLNode GetSpecialConfigStruct(NotificationClassObject ncObject)
        {
            // 5 fixed bytes plus eight 31-byte destination slots make 253 bytes. The layout always
            // has room for exactly eight destinations.
            int auxInt = 5 + (8 * 31);
            byte[] data = new byte[auxInt];
            int index = 0;

            //Priorities
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[0]), 0, data, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[1]), 0, data, 1, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[2]), 0, data, 2, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.ackRequired), 0, data, 3, 1);
            // Byte 4 holds the real destination count, taken as the low byte of the list's Count.
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.bacDestinationArray.Count), 0, data, 4, 1);
            index = 5;
            for (int i = 0; i < ncObject.bacDestinationArray.Count; i++)
            {
                // Slot i starts at 5 + i*31. For example, three destinations fill offsets 5, 36
                // and 67, and the padding loop starts at offset 98.
                Buffer.BlockCopy(GetDestinationArray(ncObject.bacDestinationArray[i]), 0, data, 5 + (i * 31), 31);

                index += 31; //next position
            }
            //Available entries are [0-7]
            for (int i = ncObject.bacDestinationArray.Count; i < 8; i++)
            {
                // Slots beyond the count are filled with 0xFF. Only the first 31 bytes of the
                // literal are copied, so each slot stays exactly 31 bytes.
                Buffer.BlockCopy(new byte[] { 0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,
                                0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,
                                0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff
                            }, 0, data, 5 + (i * 31), 31);
                index++;
            }
            return new XBLNode(0x02, (uint)data.Length, data, false);
        }

        //Fills an array containing the data sent in a destination array
        //COMMON
        private byte[] GetDestinationArray(BACnetDestination dest)
        {
            // Destination slot layout, 31 bytes: id 0-3, valid days 4, from-time 5-8, to-time
            // 9-12, confirmed flag 13, transitions 14, recipient kind 15, device object id 16-19,
            // network 20-21, address length 22, address 23-30.
            byte[] retVal = new byte[31];
            // The id comes from the instance counter ncProcIdGenerator, which goes up by one at
            // the end of every call. Destinations built one after another therefore get
            // consecutive ids.
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)this.ncProcIdGenerator)), 0, retVal, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.validDays), 0, retVal, 4, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.fromTime.Hour), 0, retVal, 5, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.fromTime.Minute), 0, retVal, 6, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.fromTime.Second), 0, retVal, 7, 1);
            // Milliseconds are stored as hundredths of a second through integer division. For
            // example, 250 ms becomes 25 and 259 ms also becomes 25.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.fromTime.Millisecond / 10), 0, retVal, 8, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.toTime.Hour), 0, retVal, 9, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.toTime.Minute), 0, retVal, 10, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.toTime.Second), 0, retVal, 11, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.toTime.Millisecond / 10), 0, retVal, 12, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.issueConfirmedNotifications), 0, retVal, 13, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.transitions), 0, retVal, 14, 1);
            // The recipient kind is 0 for an INSTANCE recipient and 1 for any address-based
            // recipient.
            if (dest.addressRecipient == BACRecipientType.INSTANCE)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, retVal, 15, 1);
            }
            else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(1), 0, retVal, 15, 1);
            }
            // The recipient instance is combined into a device object identifier by
            // JalvirixBACnet.GetObjectID. The result is reversed into bytes 16-19.
            byte[] aux = BitConverter.GetBytes(JalvirixBACnet.GetObjectID(BACNetType.DEV, dest.recipientInstance));
            Array.Reverse(aux);
            Buffer.BlockCopy(aux, 0, retVal, 16, 4);

            byte[] networkNumber;
            // Instance recipients and global broadcasts send FF FF as the network number. Other
            // recipients send recipientNetworkNumber cut to 16 bits.
            if (dest.addressRecipient == BACRecipientType.INSTANCE || dest.globalBroadcast == true)
            {
                networkNumber = new byte[2] { 0xFF, 0xFF };
            }
            else
            {
                networkNumber = BitConverter.GetBytes((ushort)dest.recipientNetworkNumber);
            }
            // Reversing FF FF leaves it unchanged, so the reverse only matters for a real network
            // number.
            Array.Reverse(networkNumber);
            Buffer.BlockCopy(networkNumber, 0, retVal, 20, 2);
            //BROADCAST CONFIG IS OPTIONAL
            if (dest.broadcast == true)
            {
                // A broadcast destination takes priority over the address kind. It gets length 0
                // and eight 0xFF bytes in place of an address.
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, retVal, 22, 1);
                byte[] padding = new byte[] { 0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff };
                Buffer.BlockCopy(padding, 0, retVal, 23, 8);
            }
            else if (dest.addressRecipient == BACRecipientType.ADDRESS_IP)
            {
                // For an IP recipient, the byte form of the IP and port is copied into an 8-byte
                // zeroed buffer. Unused trailing bytes are sent as 0, and byte 22 records the real
                // length.
                byte[] proc = JalvirixUtils.IpPortToByteArray(dest.recipientAddressIP, dest.recipientAddressPort);
                Buffer.BlockCopy(BitConverter.GetBytes(proc.Length), 0, retVal, 22, 1);
                byte[] auxProc = new byte[8];
                Buffer.BlockCopy(proc, 0, auxProc, 0, proc.Length);
                Buffer.BlockCopy(auxProc, 0, retVal, 23, 8);
            }
            else if (dest.addressRecipient == BACRecipientType.ADDRESS_MSTP)
            {
                // An MS/TP recipient is handled like the IP case, with the MAC string converted to
                // bytes and zero-padded to 8.
                byte[] proc = JalvirixUtils.MACStringToByteArray(dest.recipientAddressMSTP);
                Buffer.BlockCopy(BitConverter.GetBytes(proc.Length), 0, retVal, 22, 1);
                byte[] auxProc = new byte[8];
                Buffer.BlockCopy(proc, 0, auxProc, 0, proc.Length);
                Buffer.BlockCopy(auxProc, 0, retVal, 23, 8);
            }
            // If no branch above matched, as for an INSTANCE recipient without broadcast, bytes
            // 22-30 keep the zeros they got at allocation.
            this.ncProcIdGenerator++;
            return retVal;
        }

        //Prepare the BAC calendar object data
        private XBLNode GetSpecialConfigStruct(BACCalendar calendarObject)
        {
            // The calendar table always has 32 entries of 9 bytes each, 288 bytes in all.
            // lengthHandler points at the start of the current entry.
            int totalSize = 32 * 9; //size = 32 * 9 bytes 
            int sizePerEntry = 9;
            int calendarEntries = 32;
            int lengthHandler = 0;
            byte[] data = new byte[totalSize];
            foreach (CalendarEntry entry in calendarObject.calEntries)
            {
                // Byte 0 of each entry is the entry type. An unknown type writes only this byte,
                // and the rest of the entry stays zero.
                Buffer.BlockCopy(BitConverter.GetBytes(entry.type), 0, data, 0 + lengthHandler, 1);
                switch (entry.type)
                {
                    case 0://DATE
                        // A year is stored as an offset from 1900. A year of 255 is copied
                        // unchanged, and in either case only the low byte is kept.
                        Buffer.BlockCopy(BitConverter.GetBytes((entry.date.year == 255 ? entry.date.year : entry.date.year - 1900)), 0, data, 1 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.date.month), 0, data, 2 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.date.day), 0, data, 3 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.date.weekDay), 0, data, 4 + lengthHandler, 1);
                        // A single date fills bytes 1-4, and bytes 5-8 are zeroed so that every
                        // entry keeps its 9-byte size.
                        Buffer.BlockCopy(new byte[4] { 0, 0, 0, 0 }, 0, data, 5 + lengthHandler, 4);
                        break;
                    case 1://DATE RANGE
                        // A date range packs two 4-byte dates, from at 1-4 and to at 5-8. Each
                        // year follows the same 255 and 1900 rule.
                        if(entry.dateFrom.year == 255)
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.dateFrom.year), 0, data, 1 + lengthHandler, 1);

                        }
                        else
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes((entry.dateFrom.year - 1900)), 0, data, 1 + lengthHandler, 1);
                        }
                        
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.dateFrom.month), 0, data, 2 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.dateFrom.day), 0, data, 3 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.dateFrom.weekDay), 0, data, 4 + lengthHandler, 1);
                        if(entry.dateTo.year == 255)
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.dateTo.year), 0, data, 5 + lengthHandler, 1);
                        }
                        else
                        {
                            Buffer.BlockCopy(BitConverter.GetBytes((entry.dateTo.year - 1900)), 0, data, 5 + lengthHandler, 1);
                        }
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.dateTo.month), 0, data, 6 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.dateTo.day), 0, data, 7 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.dateTo.weekDay), 0, data, 8 + lengthHandler, 1);
                        break;
                    case 2: //WEEKNDAY
                        // A week-and-day entry uses bytes 1-3 for month, week of month and
                        // weekday. The remaining five bytes are zero.
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.month), 0, data, 1 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.weekMonth), 0, data, 2 + lengthHandler, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.weekDay), 0, data, 3 + lengthHandler, 1);
                        Buffer.BlockCopy(new byte[5] { 0, 0, 0, 0, 0 }, 0, data, 4 + lengthHandler, 5);
                        break;
                }
                lengthHandler += sizePerEntry;
            }
            // Unused entries are marked with type 0xFF and eight zero bytes, so the table always
            // fills all 32 slots. For example, with 3 entries the padding starts at offset 27.
            for (int i = calendarObject.calEntries.Count; i < calendarEntries; i++)
            {
                Buffer.BlockCopy(new byte[] { 0xff }, 0, data, 0 + lengthHandler, 1);
                Buffer.BlockCopy(new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 }, 0, data, 1 + lengthHandler, 8);
                lengthHandler += sizePerEntry;
            }
            return new XBLNode(0x02, (uint)data.Length, data, false);
        }

        /// <summary>
        /// Checks the configured bacnet parameters given different cases to detect a bad combination
        /// </summary>
        /// <param name="isDHCP">True if the JalvirixBox is configured in DHCP mode</param>
        /// <returns>False if a bad setting is detected, True if not</returns>
        internal bool CheckBacNetParams(bool isDHCP)
        {
            // The only combination rejected is DHCP addressing together with the BBMD role. Every
            // other combination returns true.
            bool retVal = true;

            if (isDHCP && isBBMD)
            {
                retVal = false;
            }
            return retVal;
        }

        //Prepare the BAC scheduler object data
        private XBLNode GetSpecialConfigStruct(BACScheduler schedulerObject)
        {
            // The total of 2107 bytes is the sum of its parts: 15 common bytes, a 588-byte week
            // schedule starting at offset 15, and a 1504-byte exception list starting at offset
            // 603.
            int totalSize = 2107;
            int exceptionListSize = 1504;
            int weekScheduleSize = 588;
            int commonsized = 15; // common bytes for TYPE - DEFAULT - PRIORITY - EFFECTIVE PERIOD
            int type = schedulerObject.valueType;
            byte[] data = new byte[totalSize];
            int lengthHandler = 0;
            // Byte 0 is the value type. It also chooses how the default value is encoded and is
            // passed to both helper methods.
            Buffer.BlockCopy(BitConverter.GetBytes(type), 0, data, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.schedulerDefaultNull), 0, data, 1, 1);
            // For type 0, the bytes of schedulerDefault go in reversed as they are. For any other
            // type, the value is first cast to int, dropping any fraction, then reversed into
            // bytes 2-5.
            if (type == 0)
            {
                byte[] buf = BitConverter.GetBytes(schedulerObject.schedulerDefault);
                Array.Reverse(buf);
                Buffer.BlockCopy(buf, 0, data, 2, 4);
            }
            else
            {
                byte[] buf = BitConverter.GetBytes((int)schedulerObject.schedulerDefault);
                Array.Reverse(buf);
                Buffer.BlockCopy(buf, 0, data, 2, 4);
            }
            // Byte 6 is the low byte of the priority. Bytes 7-10 and 11-14 hold the effective-from
            // and effective-to dates, using the same year rule as calendar entries.
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.priority), 0, data, 6, 1);
            if (schedulerObject.effectiveFrom.year == 255)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveFrom.year), 0, data, 7, 1);
            }
            else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveFrom.year - 1900), 0, data, 7, 1);
            }
            
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveFrom.month), 0, data, 8, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveFrom.day), 0, data, 9, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveFrom.weekDay), 0, data, 10, 1);
            if(schedulerObject.effectiveTo.year == 255)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveTo.year), 0, data, 11, 1);
            }
            else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveTo.year - 1900), 0, data, 11, 1);
            }
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveTo.month), 0, data, 12, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveTo.day), 0, data, 13, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.effectiveTo.weekDay), 0, data, 14, 1);
            lengthHandler += commonsized;
            // The helper methods write into the same data array at the offset given. The week
            // schedule must start at 15 and the exception list at 603 to match the fixed layout.
            PopulateWeekSchedulerXBLArray(schedulerObject.weekSchedule.weekTimeValues, data, lengthHandler, type);
            lengthHandler += weekScheduleSize;
            PopulateExceptionListXBLArray(schedulerObject.exceptionEventList, data, lengthHandler, type);
            lengthHandler += exceptionListSize;
            return new XBLNode(0x02, (uint)data.Length, data, false);
        }

        //Reads the windows form values for internal BACNET options and loads them in the form components.
        internal void LoadFormOptions(frmInternalBacnet internalForm, bool mstpDisabled = false)
        {
            // Copies the stored settings into the form's controls. The device, IP and MS/TP fields
            // are always filled, whichever medium is shown.
            internalForm.tb_deviceName.Text = devName;
            internalForm.tb_pwd.Text = password;
            internalForm.tb_devInstance.Text = devInstance.ToString();
            internalForm.tb_udpPort.Text = udpPort.ToString();
            // The foreign-device flag is checked first. A setting with both foreignDevice and
            // isBBMD true therefore shows role index 1, not 2.
            if (foreignDevice)
            {
                internalForm.cb_networkRole.SelectedIndex = 1;
            }
            else if (isBBMD)
            {
                internalForm.cb_networkRole.SelectedIndex = 2;
            }
            else
            {
                internalForm.cb_networkRole.SelectedIndex = 0;
            }
            internalForm.tb_bbmdIP.Text = bbmdIP;
            internalForm.tb_registrationTTL.Text = registrationTTL.ToString();
            List<DataGridViewRow> bdtRows = CreateBDTRows();
            // The grid is emptied before the rows from CreateBDTRows are added, so calling this
            // again does not duplicate rows.
            internalForm.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow row in bdtRows)
            {
                internalForm.dgv_bdt.Rows.Add(row);
            }
            internalForm.tb_maxMasters.Text = maxMasters.ToString();
            internalForm.tb_maxInfoFrames.Text = maxInfoFrames.ToString();
            internalForm.tb_mac.Text = macAddress.ToString();
            // baudRate is used directly as the combo box index, so it must be a valid position in
            // that list.
            internalForm.cb_baudrate.SelectedIndex = baudRate;
            if (!mstpDisabled)
            {
                // media true selects IP and shows only the IP panel. false selects MS/TP and shows
                // only the MS/TP panel.
                if (media)
                {
                    internalForm.rb_MSTP.Checked = false;
                    internalForm.rb_IP.Checked = true;
                    internalForm.p_IP.Visible = true;
                    internalForm.p_MSTP.Visible = false;
                }
                else
                {
                    internalForm.rb_MSTP.Checked = true;
                    internalForm.rb_IP.Checked = false;
                    internalForm.p_MSTP.Visible = true;
                    internalForm.p_IP.Visible = false;
                    // The MS/TP panel is moved to the IP panel's position so that it occupies the
                    // space the hidden panel leaves.
                    internalForm.p_MSTP.Location = internalForm.p_IP.Location;
                }
            }
            else
            {
                // When MS/TP is unavailable, both radio buttons are locked with IP checked. Panel
                // visibility is left as it was.
                internalForm.rb_MSTP.Enabled = false;
                internalForm.rb_IP.Enabled = false;
                internalForm.rb_IP.Checked = true;
            }
        }

        //Populates the class value with the values read from the DataGrid containing the array of BDT objects
        internal void UpdateBDTValues(DataGridView dgv)
        {
            // Rebuilds _BDTTable entirely from the grid. Earlier entries are discarded, and the
            // new order follows the grid rows.
            this._BDTTable.Clear();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                BDTObject aux = new BDTObject();
                // The first cell must hold a bool. Cells 2 to 4 are read through ToString, so they
                // must not be null.
                aux.isEnabled = (bool)row.Cells[0].Value;
                // An empty IP cell is stored as an empty string, not null.
                if (row.Cells[1].Value != null)
                {
                    aux.ipAddress = row.Cells[1].Value.ToString();
                }
                else
                {
                    aux.ipAddress = "";
                }
                // The port text is parsed with Convert.ToInt32, so non-numeric text raises a
                // FormatException.
                aux.port = Convert.ToInt32(row.Cells[2].Value.ToString());
                aux.mask = row.Cells[3].Value.ToString();
                aux.description = row.Cells[4].Value.ToString();
                // Only the first row read, while the table is still empty, is marked as the fixed
                // entry. Every later row keeps fixedBDT unset.
                if (_BDTTable.Count == 0) //Row 0 -> Fixed (own BBMD)
                {
                    aux.fixedBDT = true;
                }
                _BDTTable.Add(aux);
            }
        }

    }
}
