/*
 * Packs the router's BACnet object configuration into binary XblNode payloads and moves settings
 * between the router and its Windows Forms dialog. Alarm, per-type, notification-class, calendar
 * and schedule settings are each written into byte arrays at fixed offsets. Multi-byte numbers are
 * written with their byte order reversed, and unused slots are padded with sentinel bytes, so each
 * struct of one kind has a predictable size. Each notification-class recipient is packed by
 * GetDestinationArray, which takes its id from the shared ncProcIdGenerator counter and then
 * advances it, so the order of calls decides the ids. LoadFormOptions fills the dialog,
 * UpdateBDTValues reads the BDT grid back, and CheckBacNetParams rejects two invalid setting
 * combinations.
 */
using QuameTix.JalvirixUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static QuameTix.XBLParser;


namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Builds the alarm payload as an 8-byte common header followed by a block chosen by object
        /// kind, so the total is 21 bytes for analog objects, 9 for binary and 10 for every other
        /// kind. It returns null, not an empty node, when the object has no notification class, so
        /// callers must check for null.
        /// </summary>
        private XblNode GetAlarmConfigStruct(BACNetSrvObject bacObject)
        {
            // A negative NotificationIndex means no notification class is linked, so no alarm
            // struct is produced.
            if(bacObject.NotificationIndex < 0) return null;
            byte[] commonBytes = new byte[8];
            
            byte[] structSpecific;
            // The index is matched against each notification class's bacInstance, not against list
            // positions. If no class carries that instance, the method returns null even though an
            // index was set.
            int ncIndex = _NCList.FindIndex(x => x.bacInstance == bacObject.NotificationIndex);
            if(ncIndex < 0) return null;

            // Header bytes 0-3 hold the notification class instance, passed through ReverseBytes
            // so the most significant byte comes first on little-endian hosts.
            Buffer.BlockCopy(BitConverter.GetBytes(ReverseBytes((uint)_NCList[ncIndex].bacInstance)), 0,
                        commonBytes, 0, 4);
            // Byte 4 takes only the first byte of the converted IsEvent value. On little-endian
            // hosts this is the low-order byte, so 0 or 1 is stored as is.
            Buffer.BlockCopy(BitConverter.GetBytes(Convert.ToInt16(bacObject.IsEvent)), 0,
                        commonBytes, 4, 1);
            // Bytes 5-6 hold the notification time delay, truncated to 16 bits and byte-reversed.
            // For example, 300 (0x012C) is written as 01 2C.
            Buffer.BlockCopy(BitConverter.GetBytes(ReverseBytes((ushort)bacObject.NotificationTimeDelay)), 0,
                        commonBytes, 5, 2);
            // Byte 7 is the first byte of EventEnabled's BitConverter output, which completes the
            // 8-byte common header.
            Buffer.BlockCopy(BitConverter.GetBytes(bacObject.EventEnabled), 0,
                        commonBytes, 7, 1);
            // Analog objects get a 13-byte block: high limit, low limit and deadband, each 4 bytes
            // with byte order reversed, then a single byte from GetLimitEnableByte that carries
            // both limit-enable flags.
            if(JalvirixBACnet.ObjectIsAnalog(bacObject))
            {
                structSpecific = new byte[13];
                byte[] hl = BitConverter.GetBytes(bacObject.HighLimit); Array.Reverse(hl);
                Buffer.BlockCopy(hl, 0,
                            structSpecific, 0, 4);
                byte[] ll = BitConverter.GetBytes(bacObject.LowLimit); Array.Reverse(ll);
                Buffer.BlockCopy(ll, 0,
                            structSpecific, 4, 4);
                byte[] db = BitConverter.GetBytes(bacObject.DeadBand); Array.Reverse(db);
                Buffer.BlockCopy(db, 0,
                            structSpecific, 8, 4);
                Buffer.BlockCopy(GetLimitEnableByte(bacObject.HighLimitEnabled, bacObject.LowLimitEnabled), 0,
                            structSpecific, 12, 1);
            }
            else if(JalvirixBACnet.ObjectIsBinary(bacObject))
            {
                // Binary objects carry one byte, the alarm value that counts as active.
                structSpecific = new byte[1];
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.AlarmValueActive), 0,
                            structSpecific, 0, 1);
            }
            else if(JalvirixBACnet.ObjectIsMultistate(bacObject) && JalvirixBACnet.ObjectIsOutput(bacObject))
            {
                // Multistate outputs carry the feedback value as a 16-bit number, most significant
                // byte first after Array.Reverse.
                structSpecific = new byte[2];
                byte[] ns = BitConverter.GetBytes((ushort)bacObject.FeedbackValue); Array.Reverse(ns);
                Buffer.BlockCopy(ns, 0, structSpecific, 0, 2);
            }
            else
            {
                // Every other kind, including multistate inputs and values, carries two one-byte
                // ids: the alarm value set at offset 0 and the fault value set at offset 1.
                structSpecific = new byte[2];
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.AlarmValuesId), 0,
                            structSpecific, 0, 1);
                Buffer.BlockCopy(BitConverter.GetBytes(bacObject.FaultValuesId), 0,
                            structSpecific, 1, 1);
            }
            // The header is copied first and the type-specific block is appended right after it at
            // offset 8, so readers can find the common fields without knowing the object kind.
            byte[] alarmConfigStruct = new byte[commonBytes.Length + structSpecific.Length];
            Buffer.BlockCopy(commonBytes, 0, alarmConfigStruct, 0, commonBytes.Length);
            Buffer.BlockCopy(structSpecific, 0, alarmConfigStruct, commonBytes.Length, structSpecific.Length);

            return new XblNode((uint)XblType.AlarmConfigStruct, (uint)alarmConfigStruct.Length, alarmConfigStruct);
        }

        /// <summary>
        /// Writes a per-type configuration block whose length depends on the BACnet object type: 5
        /// bytes for AI, 9 for AO and AV, 2 for BI and BV, 3 for BO, 4 for MI and 6 for MO and MV.
        /// Any other type gets a zero-length node with null data.
        /// </summary>
        private XblNode GetSpecialConfigStruct(BACNetSrvObject bacObject)
        { 
            int specificStructLength = 0;
            byte[] structSpecific;
            switch(bacObject.TypeIndex)
            {
                // AI layout: byte 0 is the engineering-units index and bytes 1-4 hold the COV
                // increment with byte order reversed.
                case BacnetType.AI:
                    specificStructLength = 5;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.BacUnits.index), 0,
                                structSpecific, 0, 1);
                    byte[] aiCov = BitConverter.GetBytes(bacObject.Cov); Array.Reverse(aiCov);
                    Buffer.BlockCopy(aiCov, 0,
                                structSpecific, 1, 4);
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // AO adds the relinquish default as 4 reversed bytes at offset 5 after the same
                // units and COV fields as AI.
                case BacnetType.AO:
                    specificStructLength = 9;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.BacUnits.index), 0,
                                structSpecific, 0, 1);
                    byte[] aoCov = BitConverter.GetBytes(bacObject.Cov); Array.Reverse(aoCov);
                    Buffer.BlockCopy(aoCov, 0,
                                structSpecific, 1, 4);
                    byte[] aoRd = BitConverter.GetBytes(bacObject.RelinquishDefault); Array.Reverse(aoRd);
                    Buffer.BlockCopy(aoRd, 0,
                                structSpecific, 5, 4);
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // AV uses the same 9-byte layout as AO.
                case BacnetType.AV:
                    specificStructLength = 9;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.BacUnits.index), 0,
                                structSpecific, 0, 1);
                    byte[] avCov = BitConverter.GetBytes(bacObject.Cov); Array.Reverse(avCov);
                    Buffer.BlockCopy(avCov, 0,
                                structSpecific, 1, 4);
                    byte[] avRd = BitConverter.GetBytes(bacObject.RelinquishDefault); Array.Reverse(avRd);
                    Buffer.BlockCopy(avRd, 0,
                                structSpecific, 5, 4);
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // BI stores polarity at byte 0 and LutIndex at byte 1. Each takes only the first
                // byte of its BitConverter output.
                case BacnetType.BI:
                    specificStructLength = 2;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.Polarity), 0,
                                structSpecific, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0,
                                structSpecific, 1, 1);
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // BO appends the relinquish default as a single byte at offset 2. Only the first
                // byte of its converted value is kept, so on little-endian hosts larger values
                // lose their upper bytes.
                case BacnetType.BO:
                    specificStructLength = 3;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.Polarity), 0,
                                structSpecific, 0, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0,
                                structSpecific, 1, 1);
                    Buffer.BlockCopy(new byte[] { BitConverter.GetBytes(bacObject.RelinquishDefault)[0] }, 0,
                                structSpecific, 2, 1);
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // BV has no polarity, so LutIndex moves to byte 0 and the one-byte relinquish
                // default sits at byte 1.
                case BacnetType.BV:
                    specificStructLength = 2;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0,
                                structSpecific, 0, 1);
                    Buffer.BlockCopy(new byte[] { BitConverter.GetBytes(bacObject.RelinquishDefault)[0] }, 0,
                                structSpecific, 1, 1);
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // MI layout: LutIndex at byte 0, MapIndex at byte 1 and the state count in bytes
                // 2-3.
                case BacnetType.MI:
                    specificStructLength = 4;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0,
                                structSpecific, 0, 1);

                    // A MapIndex of -1 is written as 255. Other values keep only their low byte,
                    // so an index of 256 or more would wrap around.
                    if(bacObject.MapIndex == -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0,
                                    structSpecific, 1, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.MapIndex), 0,
                                    structSpecific, 1, 1);
                    }

                    // A StatesCount of -1 is written as 65535. On little-endian hosts the first
                    // two bytes of the converted int 65535 are both 0xFF. Otherwise the count is
                    // truncated to 16 bits and byte-reversed, so 5 becomes 00 05.
                    if(bacObject.StatesCount != -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(ReverseBytes((ushort)bacObject.StatesCount)), 0,
                                structSpecific, 2, 2);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0,
                                structSpecific, 2, 2);
                    }

                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // MO layout: LutIndex at byte 0, relinquish default as a reversed 16-bit value at
                // bytes 1-2, MapIndex at byte 3 and state count at bytes 4-5.
                case BacnetType.MO:
                    specificStructLength = 6;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0,
                                structSpecific, 0, 1);
                    // The relinquish default is cast to ushort before conversion, so only its
                    // integer part from 0 to 65535 is kept.
                    byte[] bcmd = BitConverter.GetBytes((ushort)bacObject.RelinquishDefault); Array.Reverse(bcmd);
                    Buffer.BlockCopy(bcmd, 0,
                                structSpecific, 1, 2);

                    // The same -1 to 255 rule as MI applies here, written at byte 3 because the
                    // relinquish default takes bytes 1-2.
                    if(bacObject.MapIndex == -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0,
                                    structSpecific, 3, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.MapIndex), 0,
                                    structSpecific, 3, 1);
                    }
                    // The node is constructed over the structSpecific array here, and the
                    // state-count bytes 4-5 are written into that same array afterwards.
                    XblNode moNode = new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                    // The -1 to 65535 mapping matches the MI branch, but it lands at offset 4.
                    if(bacObject.StatesCount != -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(ReverseBytes((ushort)bacObject.StatesCount)), 0,
                                    structSpecific, 4, 2);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0,
                                    structSpecific, 4, 2);
                    }
                    return moNode;
                // MV has the same 6-byte layout and sentinel rules as MO.
                case BacnetType.MV:
                    specificStructLength = 6;
                    structSpecific = new byte[specificStructLength];
                    Buffer.BlockCopy(BitConverter.GetBytes(bacObject.LutIndex), 0,
                                structSpecific, 0, 1);
                    byte[] mvRelinquishBytes = BitConverter.GetBytes((ushort)bacObject.RelinquishDefault); Array.Reverse(mvRelinquishBytes);
                    Buffer.BlockCopy(mvRelinquishBytes, 0,
                                structSpecific, 1, 2);

                    if(bacObject.MapIndex == -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(255), 0,
                                    structSpecific, 3, 1);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(bacObject.MapIndex), 0,
                                    structSpecific, 3, 1);
                    }
                    if(bacObject.StatesCount != -1)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(ReverseBytes((ushort)bacObject.StatesCount)), 0,
                                    structSpecific, 4, 2);
                    }
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(65535), 0,
                                    structSpecific, 4, 2);
                    }
                    return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStructLength, structSpecific);
                // Unsupported types produce a node declaring length 0 with null data, not a null
                // node.
                default:
                    return new XblNode((uint)XblType.SpecialConfigStruct, 0, null);
            }
        }

        /// <summary>
        /// Packs a notification class into a fixed 253-byte block. Bytes 0-2 hold the three
        /// priorities, byte 3 the ack-required value and byte 4 the number of destinations. Eight
        /// 31-byte destination slots follow from offset 5, since 5 + 8 × 31 = 253.
        /// </summary>
        private XblNode GetSpecialConfigStruct(NotificationClassObject ncObject)
        {
            byte[] ncConfigData = new byte[253];

            int destCount = 0;
            // Only the first byte of each priority's BitConverter output is kept. priority must
            // hold at least three elements.
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[0]), 0,
                            ncConfigData, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[1]), 0,
                            ncConfigData, 1, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.priority[2]), 0,
                            ncConfigData, 2, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.ackRequired), 0,
                            ncConfigData, 3, 1);
            // The count byte stores the real number of destinations, so a reader can tell filled
            // slots from padding. For example, 3 destinations use offsets 5-97 and slots 3-7 are
            // padding.
            Buffer.BlockCopy(BitConverter.GetBytes(ncObject.bacDestinationArray.Count), 0,
                            ncConfigData, 4, 1);
            destCount = 5;
            // Slot i starts at 5 + 31 × i, so slot 7 ends at byte 252. A ninth destination would
            // run past the buffer, and Buffer.BlockCopy would throw.
            for(int i = 0; i < ncObject.bacDestinationArray.Count; i++)
            {
                // Each call to GetDestinationArray consumes one process id from the shared
                // counter, so destinations are numbered in list order.
                Buffer.BlockCopy(GetDestinationArray(ncObject.bacDestinationArray[i]), 0,
                            ncConfigData, 5 + (31 * i), 31);
                destCount += 31;
            }

            //Rellenar los que faltan con nan
            for(int i = ncObject.bacDestinationArray.Count; i < 8; i++)
            {
                // Each unused slot is 31 bytes of 0xFF. This byte pattern marks an empty
                // destination.
                Buffer.BlockCopy(new byte[] {
                    255,255,255,255,
                    255,255,255,255,
                    255,255,255,255,
                    255,255,255,255,
                    255,255,255,255,
                    255,255,255,255,
                    255,255,255,255,
                    255,255,255
                        }, 0,
                            ncConfigData, 5 + (31 * i), 31);
                destCount++;
            }
            return new XblNode((uint)XblType.SpecialConfigStruct, (uint)ncConfigData.Length, ncConfigData);
        }

        /// <summary>
        /// Encodes one recipient into a 31-byte record. Bytes 0-3 hold the process id, bytes 4-14
        /// the schedule and delivery options, byte 15 the recipient kind, bytes 16-19 the device
        /// object id, bytes 20-21 the network number, byte 22 the address length and bytes 23-30
        /// the address.
        /// </summary>
        private byte[] GetDestinationArray(BACnetDestination dest)
        {
            byte[] destBytes = new byte[31];

            // The process id comes from ncProcIdGenerator, not from the destination itself. It is
            // read here and advanced at the end of the method, so each record gets the next value.
            Buffer.BlockCopy(BitConverter.GetBytes(ReverseBytes((uint)ncProcIdGenerator)), 0,
                            destBytes, 0, 4);
            // Byte 4 takes the first byte of ValidDays' BitConverter output.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ValidDays), 0,
                            destBytes, 4, 1);
            // FromTime is written as hour, minute, second and hundredths, one byte each.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Hour), 0,
                            destBytes, 5, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Minute), 0,
                            destBytes, 6, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Second), 0,
                            destBytes, 7, 1);
            // Milliseconds are divided by 10 to get hundredths of a second. For example, 250 ms is
            // stored as 25 and 999 ms as 99.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.FromTime.Millisecond/10), 0,
                            destBytes, 8, 1);
            // ToTime uses the same four-byte layout at offsets 9-12.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Hour), 0,
                            destBytes, 9, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Minute), 0,
                            destBytes, 10, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Second), 0,
                            destBytes, 11, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.ToTime.Millisecond/10), 0,
                            destBytes, 12, 1);
            // Bytes 13 and 14 are the first bytes of IssueConfirmedNotifications and Transitions.
            Buffer.BlockCopy(BitConverter.GetBytes(dest.IssueConfirmedNotifications), 0,
                            destBytes, 13, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(dest.Transitions), 0,
                            destBytes, 14, 1);
            // Byte 15 is 0 for a device recipient and 1 for every address-based recipient type.
            if(dest.RecipientType==BacRecipientType.DEVICE)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0,
                            destBytes, 15, 1);
            }
            else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(1), 0,
                            destBytes, 15, 1);
            }

            // The recipient instance is turned into a device object identifier and written with
            // its byte order reversed, whatever the recipient type.
            byte[] recipientIDBytes = BitConverter.GetBytes(JalvirixBACnet.GetObjectID(BacnetType.DEV, dest.RecipientInstance)); Array.Reverse(recipientIDBytes);
            Buffer.BlockCopy(recipientIDBytes, 0,
                            destBytes, 16, 4);

            byte[] recipientNetworkBytes;
            // Device recipients and global broadcasts both get network 0xFFFF. Other recipients
            // store their network number truncated to 16 bits, most significant byte first.
            if(dest.RecipientType==BacRecipientType.DEVICE || dest.IsGlobalBroadcast)
            {
                recipientNetworkBytes = new byte[] { 255, 255 };
            }
            else
            {
                recipientNetworkBytes = BitConverter.GetBytes((ushort)dest.RecipientNetworkNumber); Array.Reverse(recipientNetworkBytes);
            }
            Buffer.BlockCopy(recipientNetworkBytes, 0,
                            destBytes, 20, 2);
            
            // Broadcast is checked before the recipient type. A broadcast records address length 0
            // and an all-0xFF address, whatever type is set.
            if(dest.IsBroadcast)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0,
                            destBytes, 22, 1);
                byte[] recipientPathBroadcast = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255 };
                Buffer.BlockCopy(recipientPathBroadcast, 0,
                            destBytes, 23, 8);
            }
            else if(dest.RecipientType == BacRecipientType.ADDRESS_IP)
            {
                byte[] recipientPathIP;
                // The IP and port are packed by IpPortToByteArray. Its length goes in byte 22, and
                // the bytes are copied into a zeroed 8-byte field, so shorter addresses are padded
                // with zeros. An address longer than 8 bytes makes BlockCopy throw.
                recipientPathIP = TypeUtils.IpPortToByteArray(dest.RecipientAddressIP, dest.RecipientAddressPort);
                Buffer.BlockCopy(BitConverter.GetBytes(recipientPathIP.Length), 0,
                            destBytes, 22, 1);
                byte[] recipientPath = new byte[8];
                Buffer.BlockCopy(recipientPathIP, 0, recipientPath, 0, recipientPathIP.Length);
                Buffer.BlockCopy(recipientPath, 0,
                            destBytes, 23, 8);
            }
            else if(dest.RecipientType == BacRecipientType.ADDRESS_MSTP)
            {
                byte[] recipientPathMSTP;
                // The MS/TP address bytes are whatever BitConverter returns for
                // RecipientAddressMSTP's type. The length byte reflects that size, and the rest of
                // the 8-byte field is zero.
                recipientPathMSTP = BitConverter.GetBytes(dest.RecipientAddressMSTP);
                Buffer.BlockCopy(BitConverter.GetBytes(recipientPathMSTP.Length), 0,
                            destBytes, 22, 1);
                byte[] recipientPath = new byte[8];
                Buffer.BlockCopy(recipientPathMSTP, 0, recipientPath, 0, recipientPathMSTP.Length);
                Buffer.BlockCopy(recipientPath, 0,
                            destBytes, 23, 8);
            }
            else if(dest.RecipientType == BacRecipientType.ADDRESS_OTHER)
            {
                byte[] recipientPathOther;
                // Other-type addresses are copied as given. The array must be non-null and at most
                // 8 bytes long, or BlockCopy throws.
                recipientPathOther = dest.RecipientOtherAddress;
                Buffer.BlockCopy(BitConverter.GetBytes(recipientPathOther.Length), 0,
                            destBytes, 22, 1);
                byte[] recipientPath = new byte[8];
                Buffer.BlockCopy(recipientPathOther, 0, recipientPath, 0, recipientPathOther.Length);
                Buffer.BlockCopy(recipientPath, 0,
                            destBytes, 23, 8);
            }

            // The counter is advanced only after the record is built. A call that throws partway
            // leaves the id unconsumed.
            ncProcIdGenerator++;
            return destBytes;
        }

        /// <summary>
        /// Packs a calendar into 32 fixed 9-byte entries, 288 bytes in all. Byte 0 of each entry is
        /// its type and bytes 1-8 hold the type-specific data. Real entries come first and the
        /// remaining slots are padding.
        /// </summary>
        XblNode GetSpecialConfigStruct(BACCalendar calendarObject)
        {
            int AUX = 32 * 9;
            int CALENDAR_ENTRY_LEN = 9;
            int MAX_CALENDAR_ENTRIES = 32;
            int offset = 0;

            byte[] specificStruct = new byte[AUX];
            // More than 32 entries would write past the 288-byte buffer, and BlockCopy would
            // throw.
            foreach(CalendarEntry entry in calendarObject.CalEntries)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(entry.Type), 0,
                    specificStruct, 0 + offset, 1);

                switch(entry.Type)
                {
                    // Type 0 is a single date: year, month, day and weekday, then four zero bytes.
                    case 0:
                        // Years are stored as an offset from 1900, so 2024 becomes 124. The value
                        // 255 is passed through unchanged.
                        if(entry.SingleDate.Year == 255)
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.SingleDate.Year), 0,
                                specificStruct, 1 + offset, 1);
                        else
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.SingleDate.Year - 1900), 0,
                                specificStruct, 1 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.SingleDate.Month), 0,
                            specificStruct, 2 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.SingleDate.Day), 0,
                            specificStruct, 3 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.SingleDate.WeekDay), 0,
                            specificStruct, 4 + offset, 1);
                        Buffer.BlockCopy(new byte[] { 0, 0, 0, 0 }, 0,
                            specificStruct, 5 + offset, 4);
                        break;

                    // Type 1 is a date range: the start date in bytes 1-4 and the end date in
                    // bytes 5-8, with the same 1900/255 year rule for both.
                    case 1:
                        if(entry.DateFrom.Year == 255)
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.DateFrom.Year), 0,
                                specificStruct, 1 + offset, 1);
                        else
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.DateFrom.Year - 1900), 0,
                                specificStruct, 1 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DateFrom.Month), 0,
                            specificStruct, 2 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DateFrom.Day), 0,
                            specificStruct, 3 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DateFrom.WeekDay), 0,
                            specificStruct, 4 + offset, 1);
                        if(entry.DateTo.Year == 255)
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.DateTo.Year), 0,
                                specificStruct, 5 + offset, 1);
                        else
                            Buffer.BlockCopy(BitConverter.GetBytes(entry.DateTo.Year - 1900), 0,
                                specificStruct, 5 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DateTo.Month), 0,
                            specificStruct, 6 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DateTo.Day), 0,
                            specificStruct, 7 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DateTo.WeekDay), 0,
                            specificStruct, 8 + offset, 1);
                        break;

                    // Type 2 stores month, week of month and day of week in bytes 1-3, then five
                    // zero bytes.
                    case 2:
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.Month), 0,
                            specificStruct, 1 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.WeekMonth), 0,
                            specificStruct, 2 + offset, 1);
                        Buffer.BlockCopy(BitConverter.GetBytes(entry.DayOfWeek), 0,
                            specificStruct, 3 + offset, 1);
                        Buffer.BlockCopy(new byte[] { 0, 0, 0, 0, 0 }, 0,
                            specificStruct, 4 + offset, 5);
                        break;
                }
                // The offset always advances a full entry, even for types outside 0-2. Those
                // entries keep only their type byte, and the zero bytes from array allocation fill
                // the rest.
                offset += CALENDAR_ENTRY_LEN;
            }

            // Each remaining slot gets type byte 255 followed by eight zero bytes, so a reader can
            // stop at the first 255.
            for(int i = calendarObject.CalEntries.Count; i < MAX_CALENDAR_ENTRIES; i++)
            {
                Buffer.BlockCopy(new byte[] { 255 }, 0,
                            specificStruct, 0 + offset, 1);
                Buffer.BlockCopy(new byte[8], 0,
                            specificStruct, 1 + offset, 8);
                offset += CALENDAR_ENTRY_LEN;
            }
            return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStruct.Length, specificStruct);
        }

        /// <summary>
        /// Validates network settings and reports the first failing rule through errorMessage. On
        /// success errorMessage is left untouched.
        /// </summary>
        internal bool CheckBacNetParams(bool isDHCP, ref string errorMessage)
        {
            // The non-short-circuit & evaluates both flags, but on bools the result equals &&. A
            // BBMD with DHCP is rejected.
            if(isBBMD & isDHCP)
            {
                errorMessage = "Unable to configure BBMD device in DHCP mode";
                return false;
            }
            // The IP side and the MS/TP side must be distinct networks, so equal network numbers
            // are refused.
            if(mstpNetNumber == ipNetNumber)
            {
                errorMessage = "Please, ensure IP / MSTP net numbers are not equal";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Packs a schedule into a fixed 2107-byte block: a 15-byte header, a 588-byte weekly
        /// schedule from offset 15 and a 1504-byte exception list from offset 603. Since 15 + 588 +
        /// 1504 = 2107, the buffer is filled exactly.
        /// </summary>
        XblNode GetSpecialConfigStruct(BacSchedule schedulerObject)
        {
            int AUX = 2107;
            int WEEKSCHEDULER_LENGTH = 588;
            int CALENDARLIST_LENGTH = 1504;
            int schedulerType = schedulerObject.ValueType;
            byte[] specificStruct = new byte[AUX];
            int offset = 0;
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerType), 0,
                        specificStruct, 0, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.SchedulerDefaultNull), 0,
                        specificStruct, 1, 1);
            // Value type 0 writes ScheduleDefault's own BitConverter bytes, reversed. Any other
            // type first casts it to int, dropping the fraction, then writes 4 reversed bytes.
            if(schedulerType == 0)
            {
                byte[] binaryDef = BitConverter.GetBytes(schedulerObject.ScheduleDefault); Array.Reverse(binaryDef);
                Buffer.BlockCopy(binaryDef, 0,
                        specificStruct, 2, 4);

            }
            else
            {
                byte[] multiDef = BitConverter.GetBytes((int)schedulerObject.ScheduleDefault); Array.Reverse(multiDef);
                Buffer.BlockCopy(multiDef, 0,
                    specificStruct, 2, 4);           
            }
            // Byte 6 holds the priority, and bytes 7-14 hold the effective-from and effective-to
            // dates.
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.Priority), 0,
                        specificStruct, 6, 1);
            // The same year rule as calendars applies: 255 is passed through, and any other year
            // is stored minus 1900.
            if(schedulerObject.EffectiveFrom.Year == 255)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Year), 0,
                            specificStruct, 7, 1);
            } else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Year - 1900), 0,
                            specificStruct, 7, 1);
            }
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Month), 0,
                        specificStruct, 8, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.Day), 0,
                        specificStruct, 9, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveFrom.WeekDay), 0,
                        specificStruct, 10, 1);
            if(schedulerObject.EffectiveTo.Year == 255)
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Year), 0,
                            specificStruct, 11, 1);
            }
            else
            {
                Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Year - 1900), 0,
                        specificStruct, 11, 1);
            }
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Month), 0,
                        specificStruct, 12, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.Day), 0,
                        specificStruct, 13, 1);
            Buffer.BlockCopy(BitConverter.GetBytes(schedulerObject.EffectiveTo.WeekDay), 0,
                        specificStruct, 14, 1);
            // After the 15 header bytes, the week schedule is written starting at this offset and
            // is expected to occupy WEEKSCHEDULER_LENGTH bytes.
            offset += 15;
            //WeekScheduler
            PopulateWeekSchedulerXBLArray(schedulerObject.WeekSchedule.WeekTimeValues, specificStruct, offset, schedulerType);

            offset += WEEKSCHEDULER_LENGTH;
            //Exception
            PopulateExceptionListXBLArray(schedulerObject.ExceptionEventList, specificStruct, offset, schedulerType);
            offset += CALENDARLIST_LENGTH;

            return new XblNode((uint)XblType.SpecialConfigStruct, (uint)specificStruct.Length, specificStruct);
        }

        /// <summary>
        /// Fills the router dialog from the stored settings. The passed form must be an
        /// frmInternalBacnetRouter, or the cast throws InvalidCastException. InitializeComms runs
        /// before any control is filled.
        /// </summary>
        public void LoadFormOptions(Form internalForm, SelroTor.V6CommObject mComm)
        {
            frmInternalBacnetRouter form = (frmInternalBacnetRouter)internalForm;
            form.InitializeComms(mComm);
            form.tb_deviceName.Text = devName;
            form.tb_pwd.Text = password;
            form.tb_devInstance.Text = devInstance.ToString();
            form.nb_udpPort.Value = udpPort;
            form.nb_ipNetNumber.Value = ipNetNumber;
            // Network role index 1 means BBMD and index 0 means a plain device.
            if(isBBMD)
            {
                form.cb_networkRole.SelectedIndex = 1;
            }
            else
            {
                form.cb_networkRole.SelectedIndex = 0;
            }
            List<DataGridViewRow> BDTRows;
            BDTRows = CreateBDTRows();
            // The grid is cleared before the fresh rows are added, so repeated loads do not
            // duplicate BDT entries.
            form.dgv_bdt.Rows.Clear();
            foreach(DataGridViewRow row in BDTRows)
            {
                form.dgv_bdt.Rows.Add(row);
            }
            form.nb_maxMasters.Value = maxMasters;
            form.nb_maxFrames.Value = maxInfoFrames;
            form.nb_macAddress.Value = macAddress;
            // baudRate is used directly as a combo-box index, so it must be within the list's item
            // range or the assignment throws.
            form.cb_baudrate.SelectedIndex = baudRate;
            form.nb_mstpNetNumber.Value = mstpNetNumber;
        }

        /// <summary>
        /// Rebuilds _BDTTable from the grid, reading cells by position: enabled, IP, port, mask,
        /// description. The old table is cleared first, so the grid becomes the only source.
        /// </summary>
        internal void UpdateBDTValues(DataGridView dgv)
        {
            _BDTTable.Clear();
            foreach(DataGridViewRow row in dgv.Rows)
            {
                // The grid's placeholder row for new entries is skipped, so it never becomes a BDT
                // entry.
                if(row.IsNewRow) continue;
                BacBDTObject bdt = new BacBDTObject();
                // An unset checkbox cell counts as disabled. A non-null value must be a bool, or
                // the cast throws.
                bdt.Enabled = row.Cells[0].Value != null && (bool)row.Cells[0].Value;
                if(row.Cells[1].Value != null)
                {
                    bdt.Ip = row.Cells[1].Value.ToString();
                }
                else
                {
                    bdt.Ip = "";
                }
                // An empty port cell becomes 0. Non-numeric text makes Convert.ToInt32 throw, and
                // the table is then left holding only the rows read so far.
                bdt.Port = System.Convert.ToInt32(row.Cells[2].Value != null ? row.Cells[2].Value.ToString() : "0");
                bdt.Mask = row.Cells[3].Value != null ? row.Cells[3].Value.ToString() : "";
                bdt.Description = row.Cells[4].Value != null ? row.Cells[4].Value.ToString() : "";
                if(_BDTTable.Count == 0) bdt.FixedBDT = true; //Al primer BDT siempre se le marca Fixed
                _BDTTable.Add(bdt);
            }
        }
    }
}
