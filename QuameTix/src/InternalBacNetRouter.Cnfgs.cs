using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        private XBLNode GetAlarmConfigStruct(BACNetSrvObject bacObject)
        {
            // A negative nc means no notification class is assigned, so no alarm record is
            // produced.
            if (bacObject.nc < 0)
            {
                return null;
            }
            // The fixed header is 8 bytes: notification class instance (4, big-endian), event flag
            // (1), time delay (2, big-endian) and event enable (1). The type-specific parameters
            // follow right after it.
            byte[] buffer = new byte[sizeof(int) + sizeof(byte) + sizeof(ushort) + sizeof(byte)];
            // The record stores the instance of the notification class that matches, and returns
            // null when no class in _NCList has that instance.
            int data = _NCList.FindIndex(x => x.bacInstance == bacObject.nc);
            if (data<0)
            {
                return null;
            }
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((uint) _NCList[data].bacInstance)), 0, buffer, 0, 4);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes((byte) System.Convert.ToByte(bacObject.isEvent)), 0, buffer, 4, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort) bacObject.timeDelay)), 0, buffer, 5, 2);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.eventEnable), 0, buffer, 7, 1);
            byte[] optParams;
            if (JalvirixBACnet.ObjectIsAnalog(bacObject))
            {
                // Analog parameters are 13 bytes: high limit, low limit and deadband as big-endian
                // floats at 0, 4 and 8, then one limit-enable byte at 12.
                optParams = new byte[(sizeof(float) * 3) + sizeof(byte)];
                byte[] highValue = System.BitConverter.GetBytes(bacObject.highLimit);
                // BitConverter gives the machine byte order. Reversing the bytes produces
                // big-endian on a little-endian host, which is what the device record expects for
                // multibyte values.
                System.Array.Reverse(highValue);
                System.Buffer.BlockCopy(highValue, 0, optParams, 0, 4);
                byte[] lowValue = System.BitConverter.GetBytes(bacObject.lowLimit);
                System.Array.Reverse(lowValue);
                System.Buffer.BlockCopy(lowValue, 0, optParams, 4, 4);
                byte[] deadbandValue = System.BitConverter.GetBytes(bacObject.deadBand);
                System.Array.Reverse(deadbandValue);
                System.Buffer.BlockCopy(deadbandValue, 0, optParams, 8, 4);
                System.Buffer.BlockCopy(GetLimitEnableByte(bacObject.highLimitEnabled, bacObject.lowLimitEnabled), 0, optParams, 12, 1);
            }
            else if (JalvirixBACnet.ObjectIsBinary(bacObject))
            {
                optParams = new byte[sizeof(byte)];
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.alarmValueActive), 0, optParams, 0, sizeof(byte));
            }
            else if (JalvirixBACnet.ObjectIsMultistate(bacObject) && JalvirixBACnet.ObjectIsOutput(bacObject))
            {
                // Multistate outputs carry a single big-endian 16-bit feedback value. Every other
                // multistate or non-analog, non-binary object falls through to the two id bytes
                // below.
                optParams = new byte[sizeof(ushort)];
                byte[] alarmState = System.BitConverter.GetBytes((ushort)bacObject.feedbackValue);
                System.Array.Reverse(alarmState);
                System.Buffer.BlockCopy(alarmState, 0, optParams, 0, 2);
            }
            else
            {
                optParams = new byte[sizeof(byte) * 2];
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.alarmValuesId), 0, optParams, 0, 1);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.faultValuesId), 0, optParams, 1, 1);
            }
            byte[] buff = new byte[buffer.Length + optParams.Length];
            System.Buffer.BlockCopy(buffer, 0, buff, 0, buffer.Length);
            System.Buffer.BlockCopy(optParams, 0, buff, buffer.Length, optParams.Length);
            return new XBLNode(0x06, (uint) buff.Length, buff, false);
        }

        private XBLNode GetSpecialConfigStruct(BACNetSrvObject bacObject)
        {
            int lenght = 0;
            XBLNode node;
            switch (bacObject.typeIndex)
            {
                case BACNetType.AI:
                    lenght = sizeof(byte) + sizeof(float);
                    byte[] buffAI = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.units.index), 0, buffAI, 0, sizeof(byte));
                    byte[] covAI = System.BitConverter.GetBytes(bacObject.cov);
                    System.Array.Reverse(covAI);
                    System.Buffer.BlockCopy(covAI, 0, buffAI, sizeof(byte), sizeof(float));
                    node = new XBLNode(0x02, (uint) lenght, buffAI, false);
                    break;

                case BACNetType.AO:
                    lenght = sizeof(byte) + (sizeof(float) * 2);
                    byte[] buff = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.units.index), 0, buff, 0, sizeof(byte));
                    byte[] cov = System.BitConverter.GetBytes(bacObject.cov);
                    System.Array.Reverse(cov);
                    System.Buffer.BlockCopy(cov, 0, buff, sizeof(byte), sizeof(float));
                    byte[] relvalue = System.BitConverter.GetBytes(bacObject.relinquishDefault);
                    System.Array.Reverse(relvalue);
                    System.Buffer.BlockCopy(relvalue, 0, buff, 5, sizeof(float));
                    node = new XBLNode(0x02, (uint) lenght, buff, false);
                    break;

                case BACNetType.AV:
                    lenght = sizeof(byte) + (sizeof(float) * 2);
                    byte[] buffAV = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.units.index), 0, buffAV, 0, sizeof(byte));
                    byte[] covAV = System.BitConverter.GetBytes(bacObject.cov);
                    System.Array.Reverse(covAV);
                    System.Buffer.BlockCopy(covAV, 0, buffAV, sizeof(byte), sizeof(float));
                    byte[] relvalueAV = System.BitConverter.GetBytes(bacObject.relinquishDefault);
                    System.Array.Reverse(relvalueAV);
                    System.Buffer.BlockCopy(relvalueAV, 0, buffAV, 5, sizeof(float));
                    node = new XBLNode(0x02, (uint) lenght, buffAV, false);
                    break;

                case BACNetType.BI:
                    lenght = 2 * sizeof(byte);
                    byte[] buffBI = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.polarity), 0, buffBI, 0, sizeof(byte));
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.lutIndex), 0, buffBI, 1, sizeof(byte));
                    node = new XBLNode(0x02, (uint) lenght, buffBI, false);
                    break;

                case BACNetType.BO:
                    lenght = 3 * sizeof(byte);
                    byte[] buffBO = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.polarity), 0, buffBO, 0, sizeof(byte));
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.lutIndex), 0, buffBO, 1, sizeof(byte));
                    // Only the first byte of relinquishDefault's BitConverter bytes is kept. On a
                    // little-endian host that is the low byte of the value.
                    System.Buffer.BlockCopy(new byte[] {System.BitConverter.GetBytes(bacObject.relinquishDefault)[0]}, 0, buffBO, 2, sizeof(byte));
                    node = new XBLNode(0x02, (uint) lenght, buffBO, false);
                    break;

                case BACNetType.BV:
                    lenght = 2 * sizeof(byte);
                    byte[] buffBV = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.lutIndex), 0, buffBV, 0, sizeof(byte));
                    System.Buffer.BlockCopy(new byte[] {System.BitConverter.GetBytes(bacObject.relinquishDefault)[0]}, 0, buffBV, 1, sizeof(byte));
                    node = new XBLNode(0x02, (uint) lenght, buffBV, false);
                    break;

                case BACNetType.MI:
                    lenght = (2 * sizeof(byte)) + sizeof(ushort);
                    byte[] buffMI = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.lutIndex), 0, buffMI, 0, sizeof(byte)); //lutIndex
                    if (bacObject.mapIndex == -1)
                    {
                        // A mapIndex of -1 is stored as 255. Only the low byte of the int is
                        // copied, so 255 becomes the single byte 0xFF.
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(255), 0, buffMI, 1, sizeof(byte)); //map index
                    }
                    else
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.mapIndex), 0, buffMI, 1, sizeof(byte)); //map index
                    }
                    if (bacObject.numOfStates != -1)
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.numOfStates)), 0, buffMI, 2, sizeof(ushort)); //numstates
                    }
                    else
                    {
                        // A numOfStates of -1 is stored as 0xFFFF. Byte order does not matter here
                        // because both bytes are equal.
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes((ushort)65535), 0, buffMI, 2, sizeof(ushort)); //numstates
                    }
                    node = new XBLNode(0x02, (uint) lenght, buffMI, false);
                    break;

                case BACNetType.MO:
                    // The layout is lutIndex (1), relinquishDefault (2, big-endian), map index (1)
                    // and numOfStates (2, big-endian) at offset 4, 6 bytes in all. The node keeps
                    // a reference to buffMO, so the bytes written after it is created are still
                    // part of the record.
                    lenght = 2 * sizeof(byte) + 2 * sizeof(ushort);
                    byte[] buffMO = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.lutIndex), 0, buffMO, 0, sizeof(byte)); //lutIndex
                    byte[] relValueMO = System.BitConverter.GetBytes((ushort)bacObject.relinquishDefault);
                    System.Array.Reverse(relValueMO);
                    // relinquishDefault is cast to ushort before encoding, so it must fit in
                    // 0..65535 to survive unchanged.
                    System.Buffer.BlockCopy(relValueMO, 0, buffMO, 1, sizeof(ushort)); //relinquishdefault
                    if (bacObject.mapIndex == -1)
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(255), 0, buffMO, 3, sizeof(byte)); //map index
                    }
                    else
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.mapIndex), 0, buffMO, 3, sizeof(byte)); //map index
                    }
                    node = new XBLNode(0x02, (uint) lenght, buffMO, false);
                    if (bacObject.numOfStates != -1)
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.numOfStates)), 0, buffMO, 4, sizeof(ushort)); //numstates
                    }
                    else
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes((ushort)65535), 0, buffMO, 4, sizeof(ushort)); //numstates
                    }
                    break;

                case BACNetType.MV:
                    lenght = 2 * sizeof(byte) + 2 * sizeof(ushort);
                    byte[] buffMV = new byte[lenght];
                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.lutIndex), 0, buffMV, 0, sizeof(byte)); //lutIndex
                    byte[] relValueMV = System.BitConverter.GetBytes((ushort)bacObject.relinquishDefault);
                    System.Array.Reverse(relValueMV);
                    System.Buffer.BlockCopy(relValueMV, 0, buffMV, 1, sizeof(ushort)); //relinquishdefault
                    if (bacObject.mapIndex == -1)
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(255), 0, buffMV, 3, sizeof(byte)); //map index
                    }
                    else
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(bacObject.mapIndex), 0, buffMV, 3, sizeof(byte)); //map index
                    }
                    if (bacObject.numOfStates != -1)
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)bacObject.numOfStates)), 0, buffMV, 4, sizeof(ushort)); //numstates
                    }
                    else
                    {
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes((ushort)65535), 0, buffMV, 4, sizeof(ushort)); //numstates
                    }
                    node = new XBLNode(0x02, (uint) lenght, buffMV, false);
                    break;

                default:
                    // Types with no special layout give an empty node of length 0 with null data.
                    node = new XBLNode(0x02, 0, null, false);
                    break;
            }

            return node;
        }

        private XBLNode GetSpecialConfigStruct(NotificationClassObject ncObject)
        {
            // The layout is 3 priority bytes, an ack byte, a count byte and 8 destination slots of
            // 31 bytes each: 5 + 8 * 31 = 253. The node always carries the full 253 bytes,
            // whatever the destination count.
            byte[] buff = new byte[253];
            int lenght;
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(ncObject.priority[0]), 0, buff, 0, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(ncObject.priority[1]), 0, buff, 1, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(ncObject.priority[2]), 0, buff, 2, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(ncObject.ackRequired), 0, buff, 3, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(ncObject.bacDestinationArray.Count), 0, buff, 4, 1);
            lenght = 5;
            for (int i = 0; i < ncObject.bacDestinationArray.Count; i++)
            {
                // Destination i starts at 5 + i * 31, so the eighth slot (i = 7) ends at byte 252,
                // the last byte of the 253-byte buffer. More than eight destinations would write
                // past the end and make BlockCopy throw.
                System.Buffer.BlockCopy(GetDestinationArray(ncObject.bacDestinationArray[i]), 0, buff, 5 + (i * 31), 31);
                lenght += 31;
            }
            // Unused destination slots are filled with 0xFF so the device sees a fixed table of
            // eight entries.
            for (int i = ncObject.bacDestinationArray.Count; i < 8; i++)
            {
                System.Buffer.BlockCopy(new byte[] {0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff, 0xff,
                    0xff, 0xff, 0xff}, 0, buff, 5 + (i * 31), 31);
                lenght++;
            }

            return new XBLNode(0x02, (uint) buff.Length, buff, false);
        }

        private byte[] GetDestinationArray(BACnetDestination dest)
        {
            byte[] array = new byte[31];
            // Each destination takes the current ncProcIdGenerator value as its process id, and
            // the counter goes up at the end of this method. Ids therefore depend on the order in
            // which destinations are encoded across all notification classes, and calling this
            // method an extra time shifts every later id.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((uint)ncProcIdGenerator)), 0, array, 0, 4); //ProcessId
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.validDays), 0, array, 4, 1); //Valid days
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.fromTime.Hour), 0, array, 5, 1);//Hour
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.fromTime.Minute), 0, array, 6, 1);//Minute
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.fromTime.Second), 0, array, 7, 1);//Second
            // BACnet time carries hundredths of a second, so milliseconds are divided by 10. For
            // example, 750 ms becomes 75.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.fromTime.Millisecond / 10), 0, array, 8, 1);//Hundredths
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.toTime.Hour), 0, array, 9, 1);//Hour
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.toTime.Minute), 0, array, 10, 1);//Minute
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.toTime.Second), 0, array, 11, 1);//Second
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.toTime.Millisecond / 10), 0, array, 12, 1);//Hundredths
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.issueConfirmedNotifications), 0, array, 13, 1);//Confirmation Type
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(dest.transitions), 0, array, 14, 1);//Transision Events
            if (dest.addressRecipient == BACRecipientType.ADDRESS_DEVICE)
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(0), 0, array, 15, 1);//Recipient Type
            }
            else
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(1), 0, array, 15, 1);//Recipient Type
            }
            // The recipient is stored as a full device object identifier built from the DEV type
            // and the instance, written big-endian.
            byte[] instancenum = System.BitConverter.GetBytes(JalvirixBACnet.GetObjectID(BACNetType.DEV, dest.recipientInstance));
            System.Array.Reverse(instancenum);
            System.Buffer.BlockCopy(instancenum, 0, array, 16, 4);//Recipient Instance
            byte[] netnumber;
            // Device recipients and global broadcasts use network number 0xFFFF. Other recipients
            // use their own network number, big-endian.
            if (dest.addressRecipient == BACRecipientType.ADDRESS_DEVICE || dest.globalBroadcast)
            {
                netnumber = new byte[2] {255, 255};
            }
            else
            {
                netnumber = System.BitConverter.GetBytes((ushort) dest.recipientNetworkNumber);
                System.Array.Reverse(netnumber);
            }
            System.Buffer.BlockCopy(netnumber, 0, array, 20, 2);
            byte[] mac;
            // A broadcast destination gets a MAC length of 0 and eight 0xFF bytes. Address
            // recipients copy their MAC into an 8-byte zero-padded field, with its real length
            // stored at byte 22. A MAC longer than 8 bytes would make the copy throw.
            if (dest.broadcast)
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(0), 0, array, 22, 1);
                mac = new byte[] {255, 255, 255, 255, 255, 255, 255, 255};
                System.Buffer.BlockCopy(mac, 0, array, 23, 8);
            }
            else if (dest.addressRecipient == BACRecipientType.ADDRESS_IP)
            {
                mac = JalvirixUtils.IpPortToByteArray(dest.recipientAddressIP, dest.recipientAddressPort);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(mac.Length), 0, array, 22, 1);
                byte[] address = new byte[8];
                System.Buffer.BlockCopy(mac, 0, address, 0, mac.Length);
                System.Buffer.BlockCopy(address, 0, array, 23, 8);
            }
            else if (dest.addressRecipient == BACRecipientType.ADDRESS_MSTP)
            {
                mac = JalvirixUtils.MACStringToByteArray(dest.recipientAddressMSTP);
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(mac.Length), 0, array, 22, 1);
                byte[] address = new byte[8];
                System.Buffer.BlockCopy(mac, 0, address, 0, mac.Length);
                System.Buffer.BlockCopy(address, 0, array, 23, 8);
            }

            ncProcIdGenerator++;
            return array;
        }

        private XBLNode GetSpecialConfigStruct(BACCalendar calendarObject)
        {
            // A calendar holds at most 32 entries of 9 bytes each, 288 bytes in all. More than 32
            // entries would overflow the buffer.
            int maxDates = 32 * 9;
            int calItemLenght = 9;
            int maxDatesLen = 32;
            int offset = 0;
            byte[] buff = new byte[maxDates];
            foreach (CalendarEntry calEntry in calendarObject.calEntries)
            {
                // Only the low byte of calEntry.type is written, as the entry tag: 0 for a single
                // date, 1 for a date range, 2 for a week-and-day pattern. Other types leave bytes
                // 1 to 8 of the entry at zero.
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.type), 0, buff, 0 + offset, sizeof(byte)); //tipo
                switch (calEntry.type)
                {
                    case 0:
                        // Years are stored as an offset from 1900 in one byte. For example, 2024
                        // becomes 124, so the supported range is 1900 to 2155.
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.date.year == 255 ? calEntry.date.year : calEntry.date.year - 1900), 0, buff,
                            1 + offset,
                            sizeof(byte)); //calEntry.Date.Year
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.date.month), 0, buff, 2 + offset,
                            sizeof(byte)); //calEntry.Date.Month
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.date.day), 0, buff, 3 + offset,
                            sizeof(byte)); //calEntry.Date.DayOfMonth
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.date.weekDay), 0, buff,
                            4 + offset, sizeof(byte)); //calEntry.Date.DayOfWeek
                        System.Buffer.BlockCopy(new byte[] {0x00, 0x00, 0x00, 0x00}, 0, buff, 5 + offset,
                            4); //calEntry.Date.Debug
                        break;

                    case 1:
                        // A year of 255 is written as it is, without the 1900 offset. It acts as
                        // the unspecified-year marker and must not be shifted.
                        if (calEntry.dateFrom.year == 255)
                        {
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateFrom.year), 0, buff,
                                1 + offset,
                                sizeof(byte)); //calEntry.Date.Year
                        }
                        else
                        {
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateFrom.year - 1900), 0, buff,
                                1 + offset,
                                sizeof(byte)); //calEntry.Date.Year
                        }
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateFrom.month), 0, buff, 2 + offset,
                            sizeof(byte)); //calEntry.Date.Month
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateFrom.day), 0, buff, 3 + offset,
                            sizeof(byte)); //calEntry.Date.DayOfMonth
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateFrom.weekDay), 0, buff,
                            4 + offset, sizeof(byte)); //calEntry.Date.DayOfWeek
                        if (calEntry.dateTo.year == 255)
                        {
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateTo.year), 0, buff,
                                5 + offset,
                                sizeof(byte)); //calEntry.Date.Year
                        }
                        else
                        {
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateTo.year - 1900), 0, buff, 5 + offset,
                                sizeof(byte)); //calEntry.Date.Year
                        }
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateTo.month), 0, buff, 6 + offset,
                            sizeof(byte)); //calEntry.Date.Month
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateTo.day), 0, buff, 7 + offset,
                            sizeof(byte)); //calEntry.Date.DayOfMonth
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.dateTo.weekDay), 0, buff,
                            8 + offset, sizeof(byte)); //calEntry.Date.DayOfWeek
                        break;

                    case 2:
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.month), 0, buff, 1 + offset,
                            sizeof(byte)); //calEntry.Date.Month
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.weekMonth), 0, buff,
                            2 + offset, sizeof(byte)); //calEntry.Date.WeekOfMonth
                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(calEntry.weekDay), 0, buff, 3 + offset,
                            sizeof(byte)); //calEntry.Date.DayOfWeek
                        System.Buffer.BlockCopy(new byte[] {0x00, 0x00, 0x00, 0x00, 0x00}, 0, buff, 4 + offset,
                            5); //calEntry.Date.Debug
                        break;
                }
                offset += calItemLenght;
            }
            // Unused calendar slots are tagged 0xFF with eight zero bytes, so the record always
            // has 32 entries.
            for (int i = calendarObject.calEntries.Count; i < maxDatesLen; i++)
            {
                System.Buffer.BlockCopy(new byte[] {0xff}, 0, buff, 0 + offset, sizeof(byte));
                System.Buffer.BlockCopy(new byte[] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00}, 0, buff, 1 + offset,
                    8);
                offset += calItemLenght;
            }
            return new XBLNode(0x02, (uint) buff.Length, buff, false);
        }

        internal bool CheckBacNetParams(bool isDHCP, ref string errorMessage)
        {
            // A BBMD needs a fixed address, so DHCP is rejected whenever isBBMD is set.
            if (isBBMD & isDHCP)
            {
                errorMessage = "Unable to configure BBMD device in DHCP mode";
                return false;
            }

            // The IP and MS/TP ports must sit on different network numbers, otherwise routing
            // between them would be ambiguous.
            if (mstpNetNumber == ipNetNumber)
            {
                errorMessage = "Please, ensure IP / MSTP net numbers are not equal";
                return false;
            }

            return true;
        }

        private XBLNode GetSpecialConfigStruct(BACScheduler schedulerObject)
        {
            // 2107 = 15 header bytes + 588 for the weekly schedule + 1504 for the exception list.
            // The node length is the whole buffer, so these three sizes must stay in step with
            // what the two Populate helpers write.
            int schedulerSize = 2107;
            int specialEventSize = 1504;
            int weekTimeValueSize = 588;
            int desiredValueType = schedulerObject.valueType;
            byte[] buff = new byte[schedulerSize];
            int lenght = 0;
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(desiredValueType), 0, buff, 0, sizeof(byte)); //ValueType
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.schedulerDefaultNull), 0, buff, 1, sizeof(byte)); //Default Value is Null?
            // A value type of 0 means the default is written as a real. Any other value type gets
            // the integer form below.
            if (desiredValueType == 0) //Default Value
            {
                byte[] defaultValue = System.BitConverter.GetBytes(schedulerObject.schedulerDefault);
                System.Array.Reverse(defaultValue);
                System.Buffer.BlockCopy(defaultValue, 0, buff, 2, sizeof(float)); //SchedulerDefault Real
            }
            else
            {
                // For non-real value types the default is truncated to an int, and its 4 bytes are
                // written big-endian into the same 4-byte slot the float uses.
                byte[] defaultValue = System.BitConverter.GetBytes((int) schedulerObject.schedulerDefault);
                System.Array.Reverse(defaultValue);
                System.Buffer.BlockCopy(defaultValue, 0, buff, 2, sizeof(float)); //SchedulerDefault Boolean  
            }
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.priority), 0, buff, 6, sizeof(byte)); //Scheduler Priority
            if (schedulerObject.effectiveFrom.year == 255)
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveFrom.year), 0, buff, 7, 1);
            }
            else
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveFrom.year - 1900), 0, buff, 7, 1);
            }
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveFrom.month), 0, buff, 8, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveFrom.day), 0, buff, 9, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveFrom.weekDay), 0, buff, 10, 1);
            if (schedulerObject.effectiveTo.year == 255)
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveTo.year), 0, buff, 11, 1);
            }
            else
            {
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveTo.year - 1900), 0, buff, 11, 1);
            }
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveTo.month), 0, buff, 12, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveTo.day), 0, buff, 13, 1);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(schedulerObject.effectiveTo.weekDay), 0, buff, 14, 1);

            lenght += 15;
            // The weekly block starts right after the 15-byte header, and the exception list
            // starts at 15 + 588 = 603. The two calls share one buffer, so their order and offsets
            // must match the sizes above.
            PopulateWeekSchedulerXBLArray(schedulerObject.weekSchedule.weekTimeValues, buff, lenght, desiredValueType);
            lenght += weekTimeValueSize;
            PopulateExceptionListXBLArray(schedulerObject.exceptionEventList, buff, lenght, desiredValueType);
            lenght += specialEventSize;

            return new XBLNode(0x02, (uint) buff.Length, buff, false);
        }

        internal void UpdateBDTValues(DataGridView dgv)
        {
            _BDTTable.Clear();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                BDTObject obj = new BDTObject();
                // Cells 0, 2, 3 and 4 are assumed to be filled in. A null in any of them throws
                // here, and only the IP address cell falls back to an empty string.
                obj.isEnabled = (bool) row.Cells[0].Value;
                if (row.Cells[1].Value != null)
                {
                    obj.ipAddress = row.Cells[1].Value.ToString();
                }
                else
                {
                    obj.ipAddress = "";
                }
                // A port that is not numeric throws a FormatException.
                obj.port = System.Convert.ToInt32(row.Cells[2].Value.ToString());
                obj.mask = row.Cells[3].Value.ToString();
                obj.description = row.Cells[4].Value.ToString();
                // Only the first row of the grid is marked as the fixed BDT entry.
                if (_BDTTable.Count == 0)
                {
                    obj.fixedBDT = true;
                }
                _BDTTable.Add(obj);
            }
        }

        private XBLNode GetSpecialConfigStruct(BACTrendLog trendLog)
        {
            byte[] buff = new byte[23];

            System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.trendMode), 0, buff, 0, sizeof(byte));
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.enabled), 0, buff, 1, sizeof(byte));
            int dateTimeDow;
            // .NET numbers Sunday as 0, while the record expects Monday = 1 through Sunday = 7, so
            // Sunday is mapped to 7.
            if (trendLog.startTime.DayOfWeek == DayOfWeek.Sunday)
                dateTimeDow = 0x07;
            else
                dateTimeDow = (int)trendLog.startTime.DayOfWeek;
            // A trend log that is always valid fills the 14 start/stop bytes (offsets 2 to 15)
            // with 0xFF instead of a real time window.
            if (!trendLog.validAlways) 
            {
                int dateTimeDow2;
                if (trendLog.stopTime.DayOfWeek == DayOfWeek.Sunday)
                    dateTimeDow2 = 0x07;
                else
                    dateTimeDow2 = (int)trendLog.stopTime.DayOfWeek;
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.startTime.Year - 1900), 0, buff, 2, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.startTime.Month), 0, buff, 3, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.startTime.Day), 0, buff, 4, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(dateTimeDow), 0, buff, 5, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.startTime.Hour), 0, buff, 6, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.startTime.Minute), 0, buff, 7, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.startTime.Second), 0, buff, 8, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopTime.Year - 1900), 0, buff, 9, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopTime.Month), 0, buff, 10, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopTime.Day), 0, buff, 11, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(dateTimeDow2), 0, buff, 12, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopTime.Hour), 0, buff, 13, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopTime.Minute), 0, buff, 14, sizeof(byte));
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopTime.Second), 0, buff, 15, sizeof(byte));
            }
            else
                System.Buffer.BlockCopy(new byte[] { 0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff },
                        0, buff, 2, 14);
            // Interval logging (mode 0) stores the interval as a big-endian ushort. Other modes
            // store zero in that field.
            if (trendLog.trendMode !=0)
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(0),0,buff,MAX_EXCEPTIONS,sizeof(ushort));
            else
                System.Buffer.BlockCopy(System.BitConverter.GetBytes(XBLParser.ReverseBytes((ushort) trendLog.interval)), 0, buff, MAX_EXCEPTIONS, sizeof(ushort));
            // The layout ends with the stop-when-full byte at 18 and the big-endian COV increment
            // float at 19 to 22, filling all 23 bytes.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(trendLog.stopFull), 0, buff, 18, sizeof(byte));
            byte[] covIncrement = System.BitConverter.GetBytes(trendLog.COVIncrement);
            Array.Reverse(covIncrement);
            System.Buffer.BlockCopy(covIncrement, 0, buff, 19, 4);

            return new XBLNode(0x02, (uint) buff.Length, buff, false);
        }

        internal void TruncateObjectsName()
        {
            // Names are shortened only when the limit is 32. Items are read, changed and written
            // back by index, which also covers the case where the list elements are value types.
            if (maxBacNameLength == 32)
            {
                for (int i = 0; i < _bacObjects.Count; i++)
                {
                    BACNetSrvObject obj = _bacObjects[i];
                    obj.name = JalvirixUtils.TruncateString(obj.name, maxBacNameLength);
                    _bacObjects[i] = obj;
                }
                for (int i = 0; i < _NCList.Count; i++)
                {
                    NotificationClassObject obj = _NCList[i];
                    obj.name = JalvirixUtils.TruncateString(obj.name, maxBacNameLength);
                    _NCList[i] = obj;
                }
                for (int i = 0; i < _calendars.Count; i++)
                {
                    BACCalendar obj = _calendars[i];
                    obj.name = JalvirixUtils.TruncateString(obj.name, maxBacNameLength);
                    _calendars[i] = obj;
                }
                for (int i = 0; i < _schedulers.Count; i++)
                {
                    BACScheduler obj = _schedulers[i];
                    obj.name = JalvirixUtils.TruncateString(obj.name, maxBacNameLength);
                    _schedulers[i] = obj;
                }
                for (int i = 0; i < _trendLogs.Count; i++)
                {
                    BACTrendLog obj = _trendLogs[i];
                    obj.name = JalvirixUtils.TruncateString(obj.name, maxBacNameLength);
                    _trendLogs[i] = obj;
                }
            }
        }

        private XBLNode GetLOPRNode(BACScheduler scheduler)
        {
            // Each referenced object id takes 4 bytes, so an empty list gives a zero-length node.
            byte[] bufferLOPR = new byte[scheduler.objIds.Count * 4];
            int offset = 0;
            PopulateObjIdsXBLArray(scheduler.objIds, bufferLOPR, offset);

            return new XBLNode(0x07, (uint) bufferLOPR.Length, bufferLOPR, false);
        }

        private XBLNode GetLOPRNode(BACTrendLog trendLog)
        {
            byte[] bufferLOPR = new byte[trendLog.objIds.Count * 4];
            int offset = 0;
            PopulateObjIdsXBLArray(trendLog.objIds, bufferLOPR, offset);

            return new XBLNode(0x07, (uint) bufferLOPR.Length, bufferLOPR, false);
        }
    }

    
}
