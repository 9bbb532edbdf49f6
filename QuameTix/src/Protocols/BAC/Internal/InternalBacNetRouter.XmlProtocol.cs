/*
 * Converts this router's configuration between XML and its in-memory fields, and decodes
 * fixed-size binary blocks into weekly schedules and exception events. The binary path runs from
 * GetWeekSchedulesFromXBL or GetExceptionEventsFromXBL down to GetTimeValueListFromXBL, which
 * reads twelve seven-byte slots per day block. MountTimeValueListFromXBLItems then turns those
 * slots into start/finish ranges. ParseProtocolXML fills the device, BACnet/IP, MS/TP and table
 * fields from a node and hands each sub-table to its own parser, while GetXMLProtocol writes the
 * same element names back so a saved node can be read again. The BDT list _BDTTable is shared by
 * the XML code, the grid rows and the IP/port setters, which touch only its first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;

using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        #region Giant XBL table return methods

        #region Scheudle week parser from XBL file
        /// <summary>
        /// Splits a 588-byte block (7 days × 84 bytes) into seven per-day slices and decodes each
        /// with GetTimeValueListFromXBL. Day d starts at offset d*84, so day 3 occupies bytes 252
        /// to 335. The input must hold at least 588 bytes, or Buffer.BlockCopy throws
        /// ArgumentException.
        /// </summary>
        private BacWeeklySchedule GetWeekSchedulesFromXBL(byte[] rawContent)
        {
            BacWeeklySchedule weekschedule = new BacWeeklySchedule();
            weekschedule.WeekTimeValues = new List<List<BacTimeValue>>();
            {
                // Seven empty lists are added first so the indexed assignments below replace
                // existing entries instead of failing on an empty list.
                for (int i = 0; i < 7; i++)
                {
                    weekschedule.WeekTimeValues.Add(new List<BacTimeValue>());
                }

                byte[] content = new byte[84];
                // Offset 0*84 is day 0; the same copy-then-decode step repeats for days 1 to 6,
                // with the offset advancing by 84 each time.
                System.Buffer.BlockCopy(rawContent, 0 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[0] = GetTimeValueListFromXBL(content);

                content = new byte[84];
                System.Buffer.BlockCopy(rawContent, 1 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[1] = GetTimeValueListFromXBL(content);

                content = new byte[84];
                System.Buffer.BlockCopy(rawContent, 2 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[2] = GetTimeValueListFromXBL(content);

                content = new byte[84];
                System.Buffer.BlockCopy(rawContent, 3 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[3] = GetTimeValueListFromXBL(content);

                content = new byte[84];
                System.Buffer.BlockCopy(rawContent, 4 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[4] = GetTimeValueListFromXBL(content);

                content = new byte[84];
                System.Buffer.BlockCopy(rawContent, 5 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[5] = GetTimeValueListFromXBL(content);

                content = new byte[84];
                System.Buffer.BlockCopy(rawContent, 6 * 84, content, 0, 84);
                weekschedule.WeekTimeValues[6] = GetTimeValueListFromXBL(content);

                return weekschedule;
            }
        }

        /// <summary>
        /// Reads twelve 7-byte slots from an 84-byte day block: byte 0 is the slot type, byte 1 the
        /// start hour, byte 2 the start minute and bytes 3 to 6 a big-endian float value. A type of
        /// 255 marks an unused slot and is skipped, so a block whose type bytes are all 255 yields
        /// an empty list. The kept slots, in slot order, are then turned into ranges by
        /// MountTimeValueListFromXBLItems.
        /// </summary>
        private List<BacTimeValue> GetTimeValueListFromXBL(byte[] rawContent)
        {
            List<BacShortTimeValue> obtainedShortTimeValues = new List<BacShortTimeValue>();
            for (int i = 0; i < 12; i++)
            {
                byte[] buffer = new byte[1];
                // Slot i starts at 7*i; slot 11 starts at byte 77 and ends at byte 83, the last
                // byte of the block.
                System.Buffer.BlockCopy(rawContent, 7 * i, buffer, 0, 1);
                int type = buffer[0];
                if (type != 255)
                {
                    BacShortTimeValue xblTimeValue = new BacShortTimeValue();
                    xblTimeValue.Type = type;
                    buffer = new byte[1];
                    System.Buffer.BlockCopy(rawContent, 7 * i + 1, buffer, 0, 1);
                    xblTimeValue.StartHour = buffer[0];
                    buffer = new byte[1];
                    System.Buffer.BlockCopy(rawContent, 7 * i + 2, buffer, 0, 1);
                    xblTimeValue.StartMinute = buffer[0];

                    buffer = new byte[4];
                    System.Buffer.BlockCopy(rawContent, 7 * i + 3, buffer, 0, 4);
                    // The float is stored most-significant byte first, while BitConverter reads in
                    // machine order, so the four bytes are reversed on little-endian machines
                    // before ToSingle.
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(buffer);
                    xblTimeValue.Value = BitConverter.ToSingle(buffer, 0);
                    obtainedShortTimeValues.Add(xblTimeValue);
                }
            }
            return MountTimeValueListFromXBLItems(obtainedShortTimeValues);
        }
        #endregion
        //El XBL anterior solo dejaba de tener campo la asignación entre 2 horas
        private List<BacTimeValue> MountTimeValueListFromXBLItems(List<BacShortTimeValue> xblTimeValueList)
        {
            // Turns the decoded slots into time ranges. First it walks the list from the end and
            // drops the entry before any entry that starts at the same time or earlier. After a
            // removal n is decremented twice, so the surviving entry is not compared with the
            // entry before the dropped one. Example: 08:00, 12:00, 10:00 gives 10:00 earlier than
            // 12:00, so 12:00 is dropped, n jumps to 0 and the walk stops, leaving 08:00, 10:00.
            List<BacTimeValue> timeValueList = new List<BacTimeValue>();

            for (int n = xblTimeValueList.Count - 1; n >= 0; n--)
            {
                // Index 0 has no predecessor to compare with, so the walk ends here.
                if (n == 0)
                {
                    break;
                }
                else if (xblTimeValueList[n].StartHour < xblTimeValueList[n - 1].StartHour)
                {
                    xblTimeValueList.RemoveAt(n - 1);
                    n--;
                }
                else if (xblTimeValueList[n].StartHour == xblTimeValueList[n - 1].StartHour && xblTimeValueList[n].StartMinute <= xblTimeValueList[n - 1].StartMinute)
                {
                    xblTimeValueList.RemoveAt(n - 1);
                    n--;
                }
            }
            // Reversing makes the second loop visit entries from the latest start to the earliest,
            // so each entry can take its finish time from the entry that starts after it.
            xblTimeValueList.Reverse();

            // intoRange and finishHour/finishMinute carry the start of the entry visited last,
            // which is the next later entry in the day; before any entry is seen, the finish
            // defaults to 23:59.
            bool intoRange = false;
            int finishHour = 23;
            int finishMinute = 59;
            for (int i = 0; i < xblTimeValueList.Count; i++)
            {
                // A type 1 slot produces no output; it only sets the finish time for the entry
                // that starts before it.
                if (xblTimeValueList[i].Type == 1)
                {
                    intoRange = true;

                    finishHour = xblTimeValueList[i].StartHour;
                    finishMinute = xblTimeValueList[i].StartMinute;
                }
                else
                {
                    // Trace with slots 08:00 value 3, 12:00 type 1 and 18:00 value 5, reversed to
                    // 18:00, 12:00, 08:00. The 18:00 slot finds intoRange false and becomes 18:00
                    // to 23:59 without an end time. The 12:00 slot sets the finish to 12:00. The
                    // 08:00 slot becomes 08:00 to 12:00 with HasEndTime true.
                    if (intoRange)
                    {
                        BacTimeValue c = new BacTimeValue();
                        c.HasEndTime = true;
                        c.StartHour = xblTimeValueList[i].StartHour;
                        c.StartMinute = xblTimeValueList[i].StartMinute;
                        c.Value = xblTimeValueList[i].Value;
                        c.FinishHour = finishHour;
                        c.FinishMinute = finishMinute;
                        c.FinishSecond = 0;
                        timeValueList.Add(c);
                    }
                    else
                    {
                        BacTimeValue c = new BacTimeValue();
                        // Only the first entry visited, the latest one, reaches this branch, and
                        // only when it is not type 1; its 23:59 finish is a filler and HasEndTime
                        // false marks it as open-ended.
                        c.HasEndTime = false;
                        c.StartHour = xblTimeValueList[i].StartHour;
                        c.StartMinute = xblTimeValueList[i].StartMinute;
                        c.Value = xblTimeValueList[i].Value;
                        c.FinishHour = 23;
                        c.FinishMinute = 59;
                        c.FinishSecond = 0;
                        timeValueList.Add(c);
                    }
                    // Every value entry, not only a type 1 slot, becomes the finish boundary for
                    // the entry visited next.
                    intoRange = true;

                    finishHour = xblTimeValueList[i].StartHour;
                    finishMinute = xblTimeValueList[i].StartMinute;
                }
            }

            //We need to reorder the values start with the closest to 00:00 and finish in 23:30
            timeValueList = timeValueList.OrderBy(x => x.StartMinute).ToList();
            // LINQ OrderBy is a stable sort, so sorting by minute and then by hour yields
            // hour-then-minute order; for example 12:30, 08:45, 12:05 becomes 08:45, 12:05, 12:30.
            timeValueList = timeValueList.OrderBy(x => x.StartHour).ToList();

            return timeValueList;
        }
        #region Exceptions week parser from XBL file
        /// <summary>
        /// Reads sixteen 94-byte exception slots (type, two 4-byte fields, an 84-byte day block,
        /// one priority byte), so the input must hold at least 1504 bytes. A type byte of 255 marks
        /// an empty slot. Used slots are decoded by GetNewExceptionFromXBL with their slot index,
        /// so names keep gaps: with only slots 0 and 5 used, the result holds Exception_0 and
        /// Exception_5.
        /// </summary>
        private List<BacExceptionEvent> GetExceptionEventsFromXBL(byte[] rawContent)
        {
            List<BacExceptionEvent> ExList = new List<BacExceptionEvent>();
            int length = 1 + 4 + 4 + 84 + 1; // 1 type + 4 + 4 + Week Schedule + 1 priority
            for (int i = 0; i < 16; i++)
            {
                byte[] type = new byte[1];
                // Slot i begins at 94*i; only its first byte is read to decide whether the slot is
                // used before the whole slot is copied.
                Buffer.BlockCopy(rawContent, length * i, type, 0, 1);
                if (type[0] != 255)
                {
                    byte[] rawContentException = new byte[length];
                    System.Buffer.BlockCopy(rawContent, length * i, rawContentException, 0, length);
                    // Each slot is copied into its own 94-byte array so GetNewExceptionFromXBL can
                    // use offsets counted from the slot start.
                    BacExceptionEvent ex = GetNewExceptionFromXBL(rawContentException, i);
                    ExList.Add(ex);
                }
            }
            return ExList;
        }

        /// <summary>
        /// Decodes one 94-byte slot. Byte 0 is cast to ExceptionType and selects how bytes 1 to 8
        /// are read, bytes 9 to 92 are a day block decoded like a schedule day, and byte 93 is the
        /// priority. Fields that the chosen type does not use are set to new date entries or 255. A
        /// type byte matching none of the cases leaves those fields unset but still reads the time
        /// values and priority.
        /// </summary>
        private BacExceptionEvent GetNewExceptionFromXBL(byte[] rawContent, int index)
        {
            BacExceptionEvent ex = new BacExceptionEvent();
            ex.Name = "Exception_" + index.ToString();
            byte[] type = new byte[1];
            Buffer.BlockCopy(rawContent, 0, type, 0, 1);
            ex.Type = (ExceptionType)type[0];
            switch (ex.Type)
            {
                case ExceptionType.DATE:
                    {
                        // A single date uses bytes 1 to 4; bytes 5 to 8 are not read for this
                        // type.
                        byte[] dateSpecific = new byte[4];
                        Buffer.BlockCopy(rawContent, 1, dateSpecific, 0, 4);
                        ex.SingleDate = GetDateEntryFromArrayXBL(dateSpecific);
                        ex.DateFrom = new BacnetDateEntry();
                        ex.DateTo = new BacnetDateEntry();
                        ex.Month = 255;
                        ex.WeekDay = 255;
                        ex.WeekMonth = 255;
                        break;
                    }
                case ExceptionType.DATERANGE:
                    {
                        // The range start is bytes 1 to 4 and the end is bytes 5 to 8, each
                        // decoded by GetDateEntryFromArrayXBL.
                        byte[] dateFrom = new byte[4];
                        Buffer.BlockCopy(rawContent, 1, dateFrom, 0, 4);
                        ex.DateFrom = GetDateEntryFromArrayXBL(dateFrom);
                        byte[] dateTo = new byte[4];
                        Buffer.BlockCopy(rawContent, 5, dateTo, 0, 4);
                        ex.DateTo = GetDateEntryFromArrayXBL(dateTo);
                        ex.SingleDate = new BacnetDateEntry();
                        ex.Month = 255;
                        ex.WeekDay = 255;
                        ex.WeekMonth = 255; break;
                    }
                case ExceptionType.WEEKNDAYS:
                    {
                        // This type stores three single bytes: month at offset 1, week-of-month at
                        // 2 and weekday at 3; bytes 4 to 8 are not read.
                        byte[] month = new byte[1];
                        Buffer.BlockCopy(rawContent, 1, month, 0, 1);
                        ex.Month = Convert.ToInt32(month[0]);
                        byte[] weekmonth = new byte[1];
                        Buffer.BlockCopy(rawContent, 2, weekmonth, 0, 1);
                        ex.WeekMonth = Convert.ToInt32(weekmonth[0]);
                        byte[] wekkday = new byte[1];
                        Buffer.BlockCopy(rawContent, 3, wekkday, 0, 1);
                        ex.WeekDay = Convert.ToInt32(wekkday[0]);
                        ex.SingleDate = new BacnetDateEntry();
                        ex.DateFrom = new BacnetDateEntry();
                        ex.DateTo = new BacnetDateEntry();
                        break;
                    }
                case ExceptionType.CALENDARREF:
                    {
                        // The id comes from bytes 1 to 4; bytes 5 to 8 are not read for this type.
                        byte[] value = new byte[4];
                        Buffer.BlockCopy(rawContent, 1, value, 0, 4);
                        // The calendar id is stored big-endian, so it is only reversed on a
                        // little-endian machine.
                        if (BitConverter.IsLittleEndian)
                            Array.Reverse(value);
                        ex.CalendarId = BitConverter.ToInt32(value, 0);
                        ex.SingleDate = new BacnetDateEntry();
                        ex.DateFrom = new BacnetDateEntry();
                        ex.DateTo = new BacnetDateEntry();
                        ex.Month = 255;
                        ex.WeekDay = 255;
                        ex.WeekMonth = 255;
                        break;
                    }
            }

            byte[] ctv = new byte[84];
            // The day block starts after the type byte and the two 4-byte fields, at offset 9,
            // whatever the exception type.
            Buffer.BlockCopy(rawContent, 1 + 4 + 4, ctv, 0, 84);
            ex.TimeValues = GetTimeValueListFromXBL(ctv);

            byte[] ep = new byte[1];
            // The priority is the last byte of the slot, at offset 93.
            Buffer.BlockCopy(rawContent, 1 + 4 + 4 + 84, ep, 0, 1);
            ex.ExceptionPriority = ep[0];

            return ex;
        }
        #endregion

        #endregion

        #region IP

        /// <summary>
        /// Actualiza la información relativa a la IP de la BDT.
        /// </summary>
        /// <param name="ip"></param>
        internal void UpdateBBMDIP(string ip)
        {
            // Only the first BDT entry is changed; with an empty table the call does nothing.
            if (_BDTTable.Count > 0)
            {
                _BDTTable[0].Ip = ip;
            }
        }

        /// <summary>
        /// Actualiza la información del puerto para la BDT.
        /// </summary>
        /// <param name="port"></param>
        internal void UpdateBBMDPort(int port)
        {
            // As with the IP, only entry 0 receives the port, and an empty table is left
            // unchanged.
            if (_BDTTable.Count > 0)
            {
                _BDTTable[0].Port = port;
            }
        }

        /// <summary>
        /// Builds one grid row per _BDTTable entry, with cells in this order: enabled checkbox, IP,
        /// port text, mask and description. For FixedBDT entries the first three cells are
        /// read-only, while mask and description stay editable. An empty table gives an empty list.
        /// </summary>
        internal List<DataGridViewRow> CreateBDTRows()
        {
            List<DataGridViewRow> parsedRowsBDT = new List<DataGridViewRow>();

            foreach (BacBDTObject row in _BDTTable)
            {
                DataGridViewRow dataRow = new DataGridViewRow();

                DataGridViewCheckBoxCell cellEnabled = new DataGridViewCheckBoxCell();
                cellEnabled.Value = row.Enabled;
                dataRow.Cells.Add(cellEnabled);
                if (row.FixedBDT)
                {
                    cellEnabled.ReadOnly = true;
                }

                DataGridViewTextBoxCell cellIP = new DataGridViewTextBoxCell();
                cellIP.Value = row.Ip;
                dataRow.Cells.Add(cellIP);
                if (row.FixedBDT)
                {
                    cellIP.ReadOnly = true;
                }

                DataGridViewTextBoxCell cellPort = new DataGridViewTextBoxCell();
                // The port is placed in the cell as text, not as a number.
                cellPort.Value = row.Port.ToString();
                dataRow.Cells.Add(cellPort);
                if (row.FixedBDT)
                {
                    cellPort.ReadOnly = true;
                }

                DataGridViewTextBoxCell cellMask = new DataGridViewTextBoxCell();
                cellMask.Value = row.Mask;
                dataRow.Cells.Add(cellMask);

                DataGridViewTextBoxCell cellDescription = new DataGridViewTextBoxCell();
                cellDescription.Value = row.Description;
                dataRow.Cells.Add(cellDescription);

                parsedRowsBDT.Add(dataRow);
            }

            return parsedRowsBDT;
        }

        #endregion

        /// <summary>
        /// Reads the configuration from node in the layout GetXMLProtocol writes. Elements read
        /// through SelectSingleNode(...).InnerText must exist, or a NullReferenceException is
        /// thrown. BACnameLength, IPNetNumber and MSTPNetNumber are read through
        /// JalvirixXML.GetInnerTextWithDefault with the texts 64, 1 and 2 passed as fallbacks.
        /// Convert.ToBoolean accepts the True/False text that bool.ToString writes.
        /// </summary>
        internal void ParseProtocolXML(XmlNode node)
        {
            devName = node.SelectSingleNode("DevName").InnerText;
            media = Convert.ToBoolean(node.SelectSingleNode("Media").InnerText);
            autoBacName = Convert.ToBoolean(node.SelectSingleNode("AutoBacName").InnerText);
            maxBacNameLength = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BACnameLength", 64.ToString()));
            password = node.SelectSingleNode("Password").InnerText;
            devInstance = Convert.ToInt32(node.SelectSingleNode("DevInstance").InnerText);

            XmlNode bacNetIP = node.SelectSingleNode("BACnetIP");

            udpPort = Convert.ToUInt16(bacNetIP.SelectSingleNode("UDPPort").InnerText);
            isBBMD = Convert.ToBoolean(bacNetIP.SelectSingleNode("BBMD").InnerText);
            ipNetNumber = (UInt16)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(bacNetIP, "IPNetNumber", "1"));
            XmlNode bdtTables = bacNetIP.SelectSingleNode("BDTTables");
            ParseBDTTables(bdtTables);
            XmlNode bacnetMSTP = node.SelectSingleNode("BACnetMSTP");
            maxMasters = Convert.ToInt16(bacnetMSTP.SelectSingleNode("MaxMasters").InnerText);
            maxInfoFrames = Convert.ToInt16(bacnetMSTP.SelectSingleNode("MaxInfoFrames").InnerText);

            macAddress = Convert.ToInt32(bacnetMSTP.SelectSingleNode("MACAddress").InnerText);
            // Convert.ToInt16 throws OverflowException for texts outside -32768 to 32767; this
            // applies to MaxMasters, MaxInfoFrames and Baudrate.
            baudRate = Convert.ToInt16(bacnetMSTP.SelectSingleNode("Baudrate").InnerText);
            mstpNetNumber = (UInt16)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(bacnetMSTP, "MSTPNetNumber", "2"));

            //Parse MultiStatesLUT table
            XmlNode luts = node.SelectSingleNode("MultiStateTextTables");
            ParseMultiStateTables(luts);
            //Parse Binary States table
            luts = node.SelectSingleNode("BinaryStateTextTables");
            ParseBinaryStateTables(luts);
            //Parse MAPs table
            luts = node.SelectSingleNode("MAPConfiguration");
            ParseMAPStateTables(luts);
            //Parse Notification Classes
            luts = node.SelectSingleNode("NotificationClasses");
            ParseNotificationClasses(luts);
            //Parse BACnet Calendars
            luts = node.SelectSingleNode("BACnetCalendars");
            ParseBACCalendars(luts);
            //Parse BACnet Schedulers
            luts = node.SelectSingleNode("BACnetSchedulers");
            ParseBACSchedulers(luts);
            //Parse BACnet Trendlogs
            luts = node.SelectSingleNode("BACnetTrendLogs");
            ParseBACTrendLogs(luts);
            //Parse objects
            XmlNodeList objects = node.SelectNodes("BACnetObject");
            // Objects are parsed last, after the lookup tables, notification classes, calendars,
            // schedulers and trend logs. SelectNodes gathers the direct BACnetObject children in
            // document order and returns an empty list when there are none.
            ParseBACObjects(objects);
        }

        #region Check limits and parameters valid values

        /// <summary>
        /// Only the BACname column is checked: its value is cast to string and must fit in
        /// maxBacNameLength as measured by TypeUtils.CheckByteLength. Otherwise the method returns
        /// false with the resource text message_invalidTextLength. Every other column is accepted,
        /// error is set to OK in every case, and args is not read.
        /// </summary>
        public override bool CheckAllowedValue(int colIndex, object value, out string errorMessage, out RowValidation error, List<object> args = null)
        {
            errorMessage = "";

            bool res = true;

            if (colIndex == COL_BACNAME && !TypeUtils.CheckByteLength((string)value, maxBacNameLength))
            {
                res = false;
                errorMessage = Properties.Resources.message_invalidTextLength;
            }

            error = RowValidation.OK;

            return res;
        }

        #endregion

        #region Funciones para la obtención del XML


        /// <summary>
        /// Appends the configuration elements to node and returns the same node. The element names
        /// mirror those ParseProtocolXML reads. Because the reader looks elements up by name, the
        /// write order here does not have to match the reading order; for example, trend logs are
        /// written before schedulers. Collections are written by index through the Create*Node
        /// helpers.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("DevName");
            aux.InnerText = devName;
            node.AppendChild(aux);

            aux = xDoc.CreateElement("Media");
            aux.InnerText = media.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("AutoBacName");
            aux.InnerText = autoBacName.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("Password");
            aux.InnerText = password;
            node.AppendChild(aux);

            aux = xDoc.CreateElement("DevInstance");
            aux.InnerText = devInstance.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("BACnameLength");
            aux.InnerText = maxBacNameLength.ToString();
            node.AppendChild(aux);

            aux = xDoc.CreateElement("BACnetIP");
            XmlElement aux2 = xDoc.CreateElement("UDPPort");
            aux2.InnerText = udpPort.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("BBMD");
            aux2.InnerText = isBBMD.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("IPNetNumber");
            aux2.InnerText = ipNetNumber.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("BDTTables");
            {
                for (int i = 0; i < _BDTTable.Count; i++)
                {
                    XmlElement aux3 = CreateBDTNode(i, xDoc);
                    aux2.AppendChild(aux3);
                }
            }
            aux.AppendChild(aux2);

            node.AppendChild(aux);

            aux = xDoc.CreateElement("BACnetMSTP");
            aux2 = xDoc.CreateElement("MaxMasters");
            aux2.InnerText = maxMasters.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("MaxInfoFrames");
            aux2.InnerText = maxInfoFrames.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("MACAddress");
            aux2.InnerText = macAddress.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Baudrate");
            aux2.InnerText = baudRate.ToString();
            aux.AppendChild(aux2);

            node.AppendChild(aux);

            // BACnetMSTP was already attached to node, but aux still refers to that element, so
            // MSTPNetNumber still ends up inside BACnetMSTP.
            aux2 = xDoc.CreateElement("MSTPNetNumber");
            aux2.InnerText = mstpNetNumber.ToString();
            aux.AppendChild(aux2);

            aux = xDoc.CreateElement("MultiStateTextTables");

            for (int i = 0; i < _multiStateValues.Count; i++)
            {
                aux2 = CreateMultiStateLUTNode(_multiStateValues[i], xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            aux = xDoc.CreateElement("BinaryStateTextTables");

            for (int i = 0; i < _binaryStateValues.Count; i++)
            {
                aux2 = CreateBinaryLUTNode(_binaryStateValues[i], xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            aux = xDoc.CreateElement("MAPConfiguration");

            for (int i = 0; i < _MAPTables.Count; i++)
            {
                aux2 = CreateMAPLUTNode(_MAPTables[i], xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            aux = xDoc.CreateElement("NotificationClasses");

            for (int i = 0; i < _NCList.Count; i++)
            {
                aux2 = CreateNCNode(i, xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            aux = xDoc.CreateElement("BACnetCalendars");

            for (int i = 0; i < _calendars.Count; i++)
            {
                aux2 = CreateCalendarNode(i, xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            aux = xDoc.CreateElement("BACnetTrendLogs");

            for (int i = 0; i < _trendLogs.Count; i++)
            {
                aux2 = CreateTrendLogNode(i, xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            aux = xDoc.CreateElement("BACnetSchedulers");

            for (int i = 0; i < _schedulers.Count; i++)
            {
                aux2 = CreateSchedulerNode(i, xDoc);
                aux.AppendChild(aux2);
            }

            node.AppendChild(aux);

            // Objects are appended directly to node as BACnetObject elements, the shape
            // ParseProtocolXML selects with SelectNodes; objectsCount sets how many entries of
            // _bacObjects are written.
            for (int i = 0; i < objectsCount; i++)
            {
                aux = CreateObjectNode(i, xDoc);
                node.AppendChild(aux);
            }

            return node;
        }

        /// <summary>
        /// Serialises object i of _bacObjects into a BACnetObject element, writing ConfigID twice:
        /// as the ID attribute and as idxConfig. Scalar settings go into child elements. Units,
        /// alarm settings and the virtual flags go into attributes of the Units, NotificationClass
        /// and Virtual elements.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("BACnetObject");
            aux.SetAttribute("ID", _bacObjects[i].ConfigID.ToString());

            XmlElement aux2 = xDoc.CreateElement("BACName");
            aux2.InnerText = _bacObjects[i].Name;
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Description");
            aux2.InnerText = _bacObjects[i].Description;
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("BACType");
            aux2.InnerText = ((int)_bacObjects[i].TypeIndex).ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("BACInstance");
            aux2.InnerText = _bacObjects[i].BacInstance.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("ObjectID");
            aux2.InnerText = _bacObjects[i].ObjectID.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Polarity");
            aux2.InnerText = _bacObjects[i].Polarity.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("LUT");
            aux2.InnerText = _bacObjects[i].LutIndex.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("MAP");
            aux2.InnerText = _bacObjects[i].MapIndex.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("idxConfig");
            aux2.InnerText = _bacObjects[i].ConfigID.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("idxExternal");
            aux2.InnerText = _bacObjects[i].ExternalID.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("IdxOperations");
            // Operations are written as index,flag pairs joined by a semicolon, with flag 1 when
            // inverted. For example, (3, inverted) and (7, not inverted) give 3,1;7,0. An empty
            // list gives an empty element.
            string strValues = "";
            for (int o = 0; o < _bacObjects[i].OperationIDs.Count; o++)
            {
                strValues += _bacObjects[i].OperationIDs[o].ConversionIndex.ToString();
                if (_bacObjects[i].OperationIDs[o].IsInverted)
                {
                    strValues += ",1";
                }
                else
                {
                    strValues += ",0";
                }

                // No separator follows the last pair, so the text never ends with a semicolon.
                if (o != _bacObjects[i].OperationIDs.Count - 1)
                {
                    strValues += ";";
                }
            }

            aux2.InnerText = strValues;
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("IdxFilters");

            // Filters use the same index,flag pairs joined by semicolons as the operations.
            strValues = "";
            for (int o = 0; o < _bacObjects[i].FilterIDs.Count; o++)
            {
                strValues += _bacObjects[i].FilterIDs[o].ConversionIndex.ToString();
                if (_bacObjects[i].FilterIDs[o].IsInverted)
                {
                    strValues += ",1";
                }
                else
                {
                    strValues += ",0";
                }

                if (o != _bacObjects[i].FilterIDs.Count - 1)
                {
                    strValues += ";";
                }
            }

            aux2.InnerText = strValues;
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Active");
            aux2.InnerText = _bacObjects[i].Active.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Units");
            aux2.SetAttribute("Value", _bacObjects[i].BacUnits.index.ToString());
            aux2.SetAttribute("Description", _bacObjects[i].BacUnits.description.ToString());
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("COV");
            aux2.InnerText = _bacObjects[i].Cov.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Relinquish");
            aux2.InnerText = _bacObjects[i].RelinquishDefault.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("NumOfStates");
            aux2.InnerText = _bacObjects[i].StatesCount.ToString();
            aux.AppendChild(aux2);

            //Alarms
            aux2 = xDoc.CreateElement("NotificationClass");
            aux2.SetAttribute("Id", _bacObjects[i].NotificationIndex.ToString());
            aux2.SetAttribute("AlarmNotify", _bacObjects[i].IsEvent.ToString());
            aux2.SetAttribute("TimeDelay", _bacObjects[i].NotificationTimeDelay.ToString());
            aux2.SetAttribute("EventEnable", _bacObjects[i].EventEnabled.ToString());
            aux2.SetAttribute("HighLimit", _bacObjects[i].HighLimit.ToString());
            aux2.SetAttribute("LowLimit", _bacObjects[i].LowLimit.ToString());
            aux2.SetAttribute("HighLimitEnabled", _bacObjects[i].HighLimitEnabled.ToString());
            aux2.SetAttribute("LowLimitEnabled", _bacObjects[i].LowLimitEnabled.ToString());
            aux2.SetAttribute("DeadBand", _bacObjects[i].DeadBand.ToString());
            aux2.SetAttribute("AlarmValueActive", _bacObjects[i].AlarmValueActive.ToString());
            aux2.SetAttribute("AlarmValuesId", _bacObjects[i].AlarmValuesId.ToString());
            aux2.SetAttribute("FaultValuesId", _bacObjects[i].FaultValuesId.ToString());
            // Alarm and fault value lists are joined with semicolons by GetStringFromIntList; for
            // example 1, 4, 9 becomes 1;4;9.
            aux2.SetAttribute("AlarmValues", GetStringFromIntList(_bacObjects[i].AlarmValues));
            aux2.SetAttribute("FaultValues", GetStringFromIntList(_bacObjects[i].FaultValues));
            aux2.SetAttribute("FeedbackValue", _bacObjects[i].FeedbackValue.ToString());

            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Virtual");
            aux2.SetAttribute("Status", _bacObjects[i].IsVirtual.ToString());
            aux2.SetAttribute("Fixed", _bacObjects[i].IsFixed.ToString());
            aux2.SetAttribute("General", _bacObjects[i].IsGeneral.ToString());
            aux.AppendChild(aux2);

            return aux;
        }

        /// <summary>
        /// Writes a LUT element with its id and element count plus one State child per text. It
        /// reads TextsList at indexes 0 to ElementsCount-1, so the list must hold at least
        /// ElementsCount texts; any extra texts are not written.
        /// </summary>
        internal XmlElement CreateMultiStateLUTNode(MultiStatesConfigObject statesObject, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("LUT");
            aux.SetAttribute("id", statesObject.Index.ToString());
            aux.SetAttribute("NumberOfElements", statesObject.ElementsCount.ToString());
            for (int i = 0; i < statesObject.ElementsCount; i++)
            {
                XmlElement aux2 = xDoc.CreateElement("State");
                aux2.SetAttribute("Text", statesObject.TextsList[i]);
                aux.AppendChild(aux2);
            }

            return aux;
        }

        /// <summary>
        /// A binary table has no child elements; its id and both texts are stored as attributes.
        /// </summary>
        internal XmlElement CreateBinaryLUTNode(BinaryStatesConfigObject binaryState, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("LUT");
            aux.SetAttribute("id", binaryState.Index.ToString());
            aux.SetAttribute("ActiveText", binaryState.ActiveText.ToString());
            aux.SetAttribute("InactiveText", binaryState.InactiveText.ToString());

            return aux;
        }

        /// <summary>
        /// Same shape as the multistate LUT, but with a DefaultState attribute and numeric State
        /// values; values must hold at least numberOfElements entries.
        /// </summary>
        internal XmlElement CreateMAPLUTNode(BACnetMAPState mapState, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("LUT");
            aux.SetAttribute("id", mapState.index.ToString());
            aux.SetAttribute("NumberOfElements", mapState.numberOfElements.ToString());
            aux.SetAttribute("DefaultState", mapState.defaultState.ToString());

            for (int i = 0; i < mapState.numberOfElements; i++)
            {
                XmlElement aux2 = xDoc.CreateElement("State");
                aux2.SetAttribute("Value", mapState.values[i].ToString());

                aux.AppendChild(aux2);
            }

            return aux;
        }

        /// <summary>
        /// Writes notification class i of _NCList, including its three-part priority and one
        /// destination child per entry of bacDestinationArray, built by CreateDestinationNode in
        /// list order.
        /// </summary>
        internal XmlElement CreateNCNode(int i, XmlDocument xDoc)
        {
            XmlElement aux = xDoc.CreateElement("NotificationClassObject");

            XmlElement aux2 = xDoc.CreateElement("Id");
            aux2.InnerText = _NCList[i].configID.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Name");
            aux2.InnerText = _NCList[i].name;
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("ObjectID");
            aux2.InnerText = _NCList[i].objectID.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("TypeIndex");
            aux2.InnerText = ((int)_NCList[i].typeIndex).ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("BACInstance");
            aux2.InnerText = _NCList[i].bacInstance.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("Priority");
            aux2.InnerText = GetPriorityString(_NCList[i].priority);
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("AckRequired");
            aux2.InnerText = _NCList[i].ackRequired.ToString();
            aux.AppendChild(aux2);

            aux2 = xDoc.CreateElement("BACNetDestinations");
            for (int a = 0; a < _NCList[i].bacDestinationArray.Count; a++)
            {
                XmlElement aux3 = CreateDestinationNode(_NCList[i].bacDestinationArray[a], xDoc);
                aux2.AppendChild(aux3);
            }

            aux.AppendChild(aux2);

            return aux;
        }

        #region Auxiliar
        /// <summary>
        /// Joins the numbers with semicolons and no leading or trailing separator; isFirst keeps
        /// the first number from getting a separator before it. An empty list gives an empty
        /// string, and a single 7 gives 7.
        /// </summary>
        private string GetStringFromIntList(List<int> destList)
        {
            string str = "";
            bool isFirst = true;
            foreach (int i in destList)
            {
                if (isFirst)
                {
                    str = i.ToString();
                    isFirst = false;
                }
                else
                {
                    str += ";" + i.ToString();
                }
            }

            return str;
        }

        /// <summary>
        /// Joins the first three priority entries with semicolons; for example {3, 3, 200} gives
        /// 3;3;200. The array needs at least three entries or an IndexOutOfRangeException is
        /// thrown, and entries after the third are not written.
        /// </summary>
        private string GetPriorityString(int[] priority)
        {
            return priority[0].ToString() + ";" + priority[1].ToString() + ";" + priority[2].ToString();
        }
        #endregion
        #endregion
    }
}
