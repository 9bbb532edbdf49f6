/*
 * Builds the BACnet side of a project's export and storage. Three worksheet builders fill
 * state-text, engineering-unit and object-type reference sheets. Each one collects the distinct
 * indexes used by the configured objects and writes them from row 3 under a styled header in row
 * 2. ParseProtocol reads device, IP, MS/TP and table settings from an XML node and hands each
 * sub-node to a dedicated Parse method. GetXMLProtocol writes the same element names back, using
 * the Create*Node helpers for each table and object. CreateBDTRows and CheckAllowedValue support
 * the grid editors by turning BDT entries into rows and validating edited name and ID cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using ClosedXML.Excel;
using QuameTix.Properties;

namespace QuameTix {
    /// <summary>
    /// This class uses the jalvirix client to manage BACnet specific configuration.
    /// </summary>
    public partial class InternalBacNet : InternalProtocol {

        /**
         * Create the State Text worksheet on the input workbook.
         * @param [in] worksheet that will be filled
         */
        private void SetStateTextWorksheet(IXLWorksheet worksheet) {
            // Row 1 holds the sheet title, row 2 the column headers, and data starts at row 3.
            worksheet.Cell(1, 1).Value = "#State Text Reference";
            // Starting at 2 keeps the two fixed text columns (B and C) even when every collected
            // table is binary or has fewer states.
            int maxStates = 2;
            // Holds encoded table keys in first-seen order: a multistate table index is stored as
            // is, and a binary table index is stored plus 100. For example, a multistate object
            // using table 3 adds 3, and a binary object using table 3 adds 103. The decoding below
            // relies on multistate indexes staying under 100.
            List<int> tempLuts = new List<int>();
            for (int i = 0; i < _bacObjects.Count; i++) {
                // Objects with lutIndex -1 have no text table and are skipped. The multistate test
                // runs first, so a binary key is added only when the object is not multistate. The
                // Contains checks keep each key once.
                if (_bacObjects[i].lutIndex != -1 && JalvirixBACnet.ObjectIsMultistate(_bacObjects[i]) && !tempLuts.Contains(_bacObjects[i].lutIndex)) {
                    tempLuts.Add(_bacObjects[i].lutIndex);
                }else if (_bacObjects[i].lutIndex != -1 && JalvirixBACnet.ObjectIsBinary(_bacObjects[i]) && !tempLuts.Contains(_bacObjects[i].lutIndex + 100)) {
                    tempLuts.Add(_bacObjects[i].lutIndex + 100);
                }
            }
            // maxStates grows to the largest numberOfElements among keys that index into
            // _multiStateValues. The Count guard skips any key past the end of that list.
            foreach (int index in tempLuts) {
                if (_multiStateValues.Count > index) {
                    if (_multiStateValues[index].numberOfElements > maxStates) {
                        maxStates = _multiStateValues[index].numberOfElements;
                    }
                }
            }
            worksheet.Cell(2, 1).Value = "#Reference Number";
            worksheet.Cell(2, 2).Value = "Text 1 or Inactive-Text";
            worksheet.Cell(2, 3).Value = "Text 2 or Active-Text";
            worksheet.Range("A2:C2").Style.Font.Bold = true;
            worksheet.Range("A2:C2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:C2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:C2").Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            // Adds a header only for text columns beyond C. Column i is titled "Text (i-1)". With
            // maxStates 5, the loop covers columns 4 to 6 (Text 3 to Text 5), giving five text
            // columns B to F.
            for (int i = 4; i < maxStates + 2; i++) {
                worksheet.Cell(2, i).Value = "Text " + (i - 1);
                worksheet.Cell(2, i).Style.Font.Bold = true;
                worksheet.Cell(2, i).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(2, i).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(2, i).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
            }
            for (int i = 0; i < tempLuts.Count; i++) {
                // The reference number is the row's position in tempLuts, not the table index. For
                // tempLuts [3, 103], the rows are numbered 0 and 1.
                worksheet.Cell(i + 3, 1).Value = i.ToString();
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.LightGreen);
                // Keys under 100 are multistate tables; anything else is decoded as a binary table
                // by subtracting 100.
                if (tempLuts[i] < 100) {
                    // Text j goes to column j + 2, so the first state text lands in column B under
                    // "Text 1 or Inactive-Text".
                    for (int j = 0; j < _multiStateValues[tempLuts[i]].texts.Count; j++) {
                        worksheet.Cell(i + 3, j + 2).Value = _multiStateValues[tempLuts[i]].texts[j];
                        worksheet.Cell(i + 3, j + 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                        worksheet.Cell(i + 3, j + 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                    }
                } else {
                    // Binary tables fill only B and C, inactive text first, matching the header
                    // labels.
                    worksheet.Cell(i + 3, 2).Value = _binaryStateValues[tempLuts[i] - 100].inactiveText;
                    worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 3).Value = _binaryStateValues[tempLuts[i] - 100].activeText;
                    worksheet.Cell(i + 3, 3).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                    worksheet.Cell(i + 3, 3).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                }
            }
        }

        /// <summary>
        /// Returns one row per _BDTTable entry, in table order. Each row has five cells: enabled
        /// check box, IP, port, mask and description. The cell order must match the grid's column
        /// order. For fixed entries, the enabled, IP and port cells are read-only, while mask and
        /// description stay editable.
        /// </summary>
        internal List<DataGridViewRow> CreateBDTRows() {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (BDTObject bdt in _BDTTable) {
                DataGridViewRow row = new DataGridViewRow();

                DataGridViewCheckBoxCell enebled = new DataGridViewCheckBoxCell();
                DataGridViewTextBoxCell ipAddress = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell port = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell mask = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell description = new DataGridViewTextBoxCell();

                //Enabled
                enebled.Value = bdt.isEnabled;
                row.Cells.Add(enebled);

                if (bdt.fixedBDT) {
                    enebled.ReadOnly = true;
                }

                //IP
                ipAddress.Value = bdt.ipAddress;
                row.Cells.Add(ipAddress);
                if (bdt.fixedBDT) {
                    ipAddress.ReadOnly = true;
                }

                //Port
                port = new DataGridViewTextBoxCell();
                // The port is stored as text so it can be edited in a text box cell.
                port.Value = bdt.port.ToString();
                row.Cells.Add(port);
                if (bdt.fixedBDT) {
                    port.ReadOnly = true;
                }

                //Mask
                mask = new DataGridViewTextBoxCell();
                mask.Value = bdt.mask;
                row.Cells.Add(mask);

                //Description
                description = new DataGridViewTextBoxCell();
                description.Value = bdt.description;
                row.Cells.Add(description);

                rows.Add(row);
            }
            return rows;
        }

        /**
         * Create the Units worksheet on the input workbook.
         * @param [in] workbook that will get the new worksheet
         */
        private void SetUnitsWorksheet(IXLWorksheet worksheet) {
            // Same layout as the state text sheet: title in row 1, header in row 2, one row per
            // distinct unit code from row 3.
            worksheet.Cell(1, 1).Value = "#Encoding of BACnet Engineering Units";

            worksheet.Cell(2, 1).Value = "#Code";
            worksheet.Cell(2, 2).Value = "Unit Text";
            worksheet.Range("A2:B2").Style.Font.Bold = true;
            worksheet.Range("A2:B2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);

            // Collects each distinct unit code used by an object, leaving out objects with code -1
            // and code 95.
            List<int> units = new List<int>();
            foreach (BACNetSrvObject obj in _bacObjects) {
                if (obj.units.index != -1 && obj.units.index != 95 && !units.Exists(x => x == obj.units.index)) {
                    units.Add(obj.units.index);
                }    
            }
            // Sorting puts the rows in ascending code order, whatever order the objects were in.
            units = units.OrderBy(x => x).ToList();
            for (int i = 0; i < units.Count; i++) {
                worksheet.Cell(i + 3, 1).Value = units[i];
                // Column A holds the numeric code and column B the text returned by the lookup for
                // that code.
                worksheet.Cell(i + 3, 2).Value = JalvirixBACnet.GetUnitsDescriptionFromIndex(units[i]);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.DeepSkyBlue);
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            }
        }

        /**
         * Create the Object Types worksheet on the input workbook.
         * @param [in] workbook that will get the new worksheet
         */
        private void SetObjectTypesWorksheet(IXLWorksheet worksheet) {
            // Lists each distinct object type used in the configuration, one row per code, sorted
            // ascending.
            worksheet.Cell(1, 1).Value = "#Encoding of BACnet Object Types";

            worksheet.Cell(2, 1).Value = "#Code";
            worksheet.Cell(2, 2).Value = "Object Type";
            worksheet.Range("A2:B2").Style.Font.Bold = true;
            worksheet.Range("A2:B2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Fill.SetBackgroundColor(XLColor.Gold);

            List<int> types = new List<int>();
            // Seeding type 8 means that row appears even when no other collection has entries.
            types.Add(8); //Device
            // The next five loops merge type codes from objects, notification classes, calendars,
            // schedulers and trend logs. Contains keeps each code once.
            foreach (BACNetSrvObject obj in _bacObjects) {
                if (!types.Contains((int)obj.typeIndex)) {
                    types.Add((int)obj.typeIndex);
                }
            }
            foreach (NotificationClassObject nc in _NCList) {
                if (!types.Contains((int)nc.typeIndex)) {
                    types.Add((int)nc.typeIndex);
                }
            }
            foreach (BACCalendar calendar in _calendars) {
                if (!types.Contains((int)calendar.typeIndex)) {
                    types.Add((int)calendar.typeIndex);
                }
            }
            foreach (BACScheduler sched in _schedulers) {
                if (!types.Contains((int)sched.typeIndex)) {
                    types.Add((int)sched.typeIndex);
                }
            }
            foreach (BACTrendLog trends in _trendLogs) {
                if (!types.Contains((int)trends.typeIndex)) {
                    types.Add((int)trends.typeIndex);
                }
            }
            // Sorting moves the seeded type 8 into its numeric place among the other codes.
            types = types.OrderBy(x => x).ToList();
            for (int i = 0; i < types.Count; i++) {
                worksheet.Cell(i + 3, 1).Value = types[i];
                // Each stored int is cast back to BACNetType to look up its display name.
                worksheet.Cell(i + 3, 2).Value = JalvirixBACnet.GetStringFromBacType((BACNetType)types[i]);
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            }
        }

        /// <summary>
        /// Reads settings into the instance fields, then fills each table through its Parse method.
        /// Apart from BACnameLength, every element read here must exist. SelectSingleNode returns
        /// null for a missing name, so reading InnerText then throws NullReferenceException.
        /// Malformed text makes the Convert calls throw FormatException.
        /// </summary>
        internal void ParseProtocol(XmlNode node) {
            devName = node.SelectSingleNode("DevName").InnerText;
            media = Convert.ToBoolean(node.SelectSingleNode("Media").InnerText);
            autoBacName = Convert.ToBoolean(node.SelectSingleNode("AutoBacName").InnerText);
            // BACnameLength falls back to "32" through the helper, so a node without that element
            // still loads.
            maxBacNameLength = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BACnameLength", "32"));
            password = node.SelectSingleNode("Password").InnerText;
            devInstance = Convert.ToInt32(node.SelectSingleNode("DevInstance").InnerText);

            // The IP settings, including the BDT tables, sit under a nested BACnetIP element. The
            // MS/TP settings sit under BACnetMSTP.
            XmlNode node_bacnetip = node.SelectSingleNode("BACnetIP");
            udpPort = Convert.ToUInt16(node_bacnetip.SelectSingleNode("UDPPort").InnerText);
            foreignDevice = Convert.ToBoolean(node_bacnetip.SelectSingleNode("ForeignDevice").InnerText);
            bbmdIP = node_bacnetip.SelectSingleNode("BBMDIP").InnerText;
            registrationTTL = Convert.ToInt16(node_bacnetip.SelectSingleNode("RegistrationTTL").InnerText);
            isBBMD = Convert.ToBoolean(node_bacnetip.SelectSingleNode("BBMD").InnerText);

            XmlNode Node = node_bacnetip.SelectSingleNode("BDTTables");
            ParseBDTTables(Node);

            XmlNode node_bacnetmstp = node.SelectSingleNode("BACnetMSTP");
            maxMasters = Convert.ToInt16(node_bacnetmstp.SelectSingleNode("MaxMasters").InnerText);
            maxInfoFrames = Convert.ToInt16(node_bacnetmstp.SelectSingleNode("MaxInfoFrames").InnerText);
            macAddress = Convert.ToInt32(node_bacnetmstp.SelectSingleNode("MACAddress").InnerText);
            baudRate = Convert.ToInt16(node_bacnetmstp.SelectSingleNode("Baudrate").InnerText);

            //MultiStates
            XmlNode Node_MS_LUTTables = node.SelectSingleNode("MultiStateTextTables");
            ParseMultiStateTables(Node_MS_LUTTables);

            //BinaryStates
            XmlNode Node_BS_LUTTables = node.SelectSingleNode("BinaryStateTextTables");
            ParseBinaryStateTables(Node_BS_LUTTables);

            //MAP
            XmlNode Node_MAP_LUTTables = node.SelectSingleNode("MAPConfiguration");
            ParseMAPStateTables(Node_MAP_LUTTables);

            XmlNode Node_NC = node.SelectSingleNode("NotificationClasses");
            ParseNotificationClasses(Node_NC);

            XmlNode Node_Calendars = node.SelectSingleNode("BACnetCalendars");
            ParseBACCalendars(Node_Calendars);

            XmlNode Node_Schedulers = node.SelectSingleNode("BACnetSchedulers");
            ParseBACSchedulers(Node_Schedulers);

            XmlNode Node_TrendLogs = node.SelectSingleNode("BACnetTrendLogs");
            ParseBACTrendLogs(Node_TrendLogs);

            // Object entries are direct BACnetObject children of the protocol node, not wrapped in
            // a container, matching how GetXMLProtocol writes them. They are parsed last, after
            // every table.
            XmlNodeList defNodes = node.SelectNodes("BACnetObject");
            ParseBACObjects(defNodes);
        }

        /**
         * US457: Function that allows to check the integrity of a given column. 
         * 1: BACNAME
         * 2: BACID
         */
        public override bool CheckAllowedValue(int colIndex, object value, out string errorMessage) {
            // Returns true with an empty message unless the column being checked fails its test.
            // Columns other than COL_BACNAME and COL_BACID always pass. The value is cast to
            // string, so a non-string value throws InvalidCastException.
            errorMessage = "";
            bool res = true;

            // The name limit is checked in bytes against maxBacNameLength, which ParseProtocol
            // defaults to 32.
            if (colIndex == COL_BACNAME && !JalvirixUtils.CheckByteLength((string)value, maxBacNameLength)) {
                res = false;
                errorMessage = Resources.message_invalidTextLength;
            }

            int bacId;
            // The ID must parse as an integer between 0 and 65535. The parsed number in bacId is
            // not used afterwards.
            if (colIndex == COL_BACID && !JalvirixUtils.CheckInteger((string)value, out bacId, 0, 65535)) {
                res = false;
                errorMessage = Resources.message_invalidTextLength;
            }
            return res;
        }

        /// <summary>
        /// Appends the protocol's child elements to the node passed in and returns that same node.
        /// Booleans are written with ToString as "True" or "False", which Convert.ToBoolean in
        /// ParseProtocol reads back. The element names match those ParseProtocol looks up. Reading
        /// is done by name, so the write order (for example BACnameLength after DevInstance) does
        /// not affect loading.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc) {
            XmlElement parent, element;
            parent = xDoc.CreateElement("DevName");
            parent.InnerText = devName;
            node.AppendChild(parent);
            parent = xDoc.CreateElement("Media");
            parent.InnerText = media.ToString();
            node.AppendChild(parent);
            parent = xDoc.CreateElement("AutoBacName");
            parent.InnerText = autoBacName.ToString();
            node.AppendChild(parent);
            parent = xDoc.CreateElement("Password");
            parent.InnerText = password;
            node.AppendChild(parent);
            parent = xDoc.CreateElement("DevInstance");
            parent.InnerText = devInstance.ToString();
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BACnameLength");
            parent.InnerText = maxBacNameLength.ToString();
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BACnetIP");
            element = xDoc.CreateElement("UDPPort");
            element.InnerText = udpPort.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("ForeignDevice");
            element.InnerText = foreignDevice.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("BBMDIP");
            element.InnerText = bbmdIP;
            parent.AppendChild(element);
            element = xDoc.CreateElement("RegistrationTTL");
            element.InnerText = registrationTTL.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("BBMD");
            element.InnerText = isBBMD.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("BDTTables");
            // Each BDT entry is serialized by its index through CreateBDTNode inside the BDTTables
            // container under BACnetIP.
            for (int i = 0; i < _BDTTable.Count; i++) {
                XmlElement list = CreateBDTNode(i, xDoc);
                element.AppendChild(list);
            }
            parent.AppendChild(element);
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BACnetMSTP");
            element = xDoc.CreateElement("MaxMasters");
            element.InnerText = maxMasters.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("MaxInfoFrames");
            element.InnerText = maxInfoFrames.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("MACAddress");
            element.InnerText = macAddress.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("Baudrate");
            element.InnerText = baudRate.ToString();
            parent.AppendChild(element);
            node.AppendChild(parent);

            // Multistate, binary and MAP tables each get their own container. All three use LUT as
            // the entry element name, so the parent container is what tells them apart when
            // reading.
            parent = xDoc.CreateElement("MultiStateTextTables");
            for (int i = 0; i < _multiStateValues.Count; i++) {
                element = CreateMultiStateLUTNode(_multiStateValues[i], xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BinaryStateTextTables");
            for (int i = 0; i < _binaryStateValues.Count; i++) {
                element = CreateBinaryLUTNode(_binaryStateValues[i], xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            parent = xDoc.CreateElement("MAPConfiguration");
            for (int i = 0; i < _MAPTables.Count; i++) {
                element = CreateMAPLUTNode(_MAPTables[i], xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            parent = xDoc.CreateElement("NotificationClasses");
            for (int i = 0; i < _NCList.Count; i++) {
                element = CreateNCNode(i, xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BACnetCalendars");
            for (int i = 0; i < _calendars.Count; i++) {
                element = CreateCalendarNode(i, xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BACnetTrendLogs");
            for (int i = 0; i < _trendLogs.Count; i++) {
                element = CreateTrendLogNode(i, xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            parent = xDoc.CreateElement("BACnetSchedulers");
            for (int i = 0; i < _schedulers.Count; i++) {
                element = CreateSchedulerNode(i, xDoc);
                parent.AppendChild(element);
            }
            node.AppendChild(parent);

            // Objects are written up to objectsCount, while CreateObjectNode indexes _bacObjects.
            // So objectsCount must not exceed _bacObjects.Count, and any objects beyond it are not
            // saved.
            for (int i = 0; i < objectsCount; i++) {
                parent = CreateObjectNode(i, xDoc);
                node.AppendChild(parent);
            }

            return node;
        }

        /// <summary>
        /// Serializes the object at index i of _bacObjects into one BACnetObject element. Scalar
        /// fields become child elements, and units, notification and virtual settings are grouped
        /// as attributes. configID is written twice: as the ID attribute and as the idxConfig
        /// child.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc) {
            XmlElement parent;
            XmlElement element;
            parent = xDoc.CreateElement("BACnetObject");
            parent.SetAttribute("ID", _bacObjects[i].configID.ToString());
            element = xDoc.CreateElement("BACName");
            element.InnerText = _bacObjects[i].name;
            parent.AppendChild(element);
            element = xDoc.CreateElement("Description");
            element.InnerText = _bacObjects[i].description;
            parent.AppendChild(element);
            element = xDoc.CreateElement("BACType");
            element.InnerText = ((int)_bacObjects[i].typeIndex).ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("BACInstance");
            element.InnerText = _bacObjects[i].bacInstance.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("ObjectID");
            element.InnerText = _bacObjects[i].objectID.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("Polarity");
            element.InnerText = _bacObjects[i].polarity.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("LUT");
            element.InnerText = _bacObjects[i].lutIndex.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("MAP");
            element.InnerText = _bacObjects[i].mapIndex.ToString();
            parent.AppendChild(element);

            element = xDoc.CreateElement("idxConfig");
            element.InnerText = _bacObjects[i].configID.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("idxExternal");
            element.InnerText = _bacObjects[i].externalID.ToString();
            parent.AppendChild(element);

            element = xDoc.CreateElement("IdxOperations");
            // Operations are encoded as "id,flag" pairs joined by semicolons, with flag 1 for
            // inverted and 0 otherwise. For example, id 4 inverted and id 7 not inverted give
            // "4,1;7,0". An empty list gives an empty string.
            string operations = "";
            for (int j = 0; j < _bacObjects[i].operationIDs.Count; j++) {
                operations += _bacObjects[i].operationIDs[j].id + "";
                if (_bacObjects[i].operationIDs[j].isInverted) {
                    operations += ",1";
                } else {
                    operations += ",0";
                }
                // The separator is skipped after the last pair, so the string never ends with a
                // semicolon.
                if (j != _bacObjects[i].operationIDs.Count - 1) {
                    operations += ";";
                }
            }
            element.InnerText = operations;
            parent.AppendChild(element);
            element = xDoc.CreateElement("IdxFilters");
            // Filters use the same "id,flag;id,flag" encoding as operations.
            string filters = "";
            for (int j = 0; j < _bacObjects[i].filterIDs.Count; j++) {
                filters += _bacObjects[i].filterIDs[j].id + "";
                if (_bacObjects[i].filterIDs[j].isInverted) {
                    filters += ",1";
                } else {
                    filters += ",0";
                }
                if (j != _bacObjects[i].filterIDs.Count - 1) {
                    filters += ";";
                }
            }
            element.InnerText = filters;
            parent.AppendChild(element);

            element = xDoc.CreateElement("Active");
            element.InnerText = _bacObjects[i].active.ToString();
            parent.AppendChild(element);

            element = xDoc.CreateElement("Units");
            // Units are stored as attributes: the numeric code in Value and its text in
            // Description.
            element.SetAttribute("Value", _bacObjects[i].units.index.ToString());
            element.SetAttribute("Description", _bacObjects[i].units.description.ToString());
            parent.AppendChild(element);

            element = xDoc.CreateElement("COV");
            element.InnerText = _bacObjects[i].cov.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("Relinquish");
            element.InnerText = _bacObjects[i].relinquishDefault.ToString();
            parent.AppendChild(element);
            element = xDoc.CreateElement("NumOfStates");
            element.InnerText = _bacObjects[i].numOfStates.ToString();
            parent.AppendChild(element);

            // Alarm and event settings share one NotificationClass element as attributes. The
            // alarm and fault value lists are flattened to strings by GetStringFromIntList.
            element = xDoc.CreateElement("NotificationClass");
            element.SetAttribute("Id", _bacObjects[i].nc.ToString());
            element.SetAttribute("AlarmNotify", _bacObjects[i].isEvent.ToString());
            element.SetAttribute("TimeDelay", _bacObjects[i].timeDelay.ToString());
            element.SetAttribute("EventEnable", _bacObjects[i].eventEnable.ToString());
            element.SetAttribute("HighLimit", _bacObjects[i].highLimit.ToString());
            element.SetAttribute("LowLimit", _bacObjects[i].lowLimit.ToString());
            element.SetAttribute("HighLimitEnabled", _bacObjects[i].highLimitEnabled.ToString());
            element.SetAttribute("LowLimitEnabled", _bacObjects[i].lowLimitEnabled.ToString());
            element.SetAttribute("DeadBand", _bacObjects[i].deadBand.ToString());
            element.SetAttribute("AlarmValueActive", _bacObjects[i].alarmValueActive.ToString());
            element.SetAttribute("AlarmValuesId", _bacObjects[i].alarmValuesId.ToString());
            element.SetAttribute("FaultValuesId", _bacObjects[i].faultValuesId.ToString());
            element.SetAttribute("AlarmValues", GetStringFromIntList(_bacObjects[i].alarmValues));
            element.SetAttribute("FaultValues", GetStringFromIntList(_bacObjects[i].faultValues));
            element.SetAttribute("FeedbackValue", _bacObjects[i].feedbackValue.ToString());
            parent.AppendChild(element);

            element = xDoc.CreateElement("Virtual");
            element.SetAttribute("Status", _bacObjects[i].isVirtual.ToString());
            element.SetAttribute("Fixed", _bacObjects[i].isFixed.ToString());
            element.SetAttribute("General", _bacObjects[i].isGeneral.ToString());
            parent.AppendChild(element);
            return parent;
        }

        /// <summary>
        /// Writes one LUT element carrying the table's index and element count, with one State
        /// child per text. The loop runs to numberOfElements, so texts must hold at least that many
        /// entries or indexing throws ArgumentOutOfRangeException. Any extra texts are not written.
        /// </summary>
        internal XmlElement CreateMultiStateLUTNode(MultiStatesConfigObject statesObject, XmlDocument xDoc) {
            XmlElement parent;
            XmlElement element_child;
            parent = xDoc.CreateElement("LUT");
            parent.SetAttribute("id", statesObject.index.ToString());
            parent.SetAttribute("NumberOfElements", statesObject.numberOfElements.ToString());
            for (int j = 0; j < statesObject.numberOfElements; j++) {
                element_child = xDoc.CreateElement("State");
                element_child.SetAttribute("Text", statesObject.texts[j]);
                parent.AppendChild(element_child);
            }
            return parent;
        }

        /// <summary>
        /// Binary tables have exactly two texts, so they are stored as attributes on the LUT
        /// element with no State children.
        /// </summary>
        internal XmlElement CreateBinaryLUTNode(BinaryStatesConfigObject binaryState, XmlDocument xDoc) {
            XmlElement parent;
            parent = xDoc.CreateElement("LUT");
            parent.SetAttribute("id", binaryState.index.ToString());
            parent.SetAttribute("ActiveText", binaryState.activeText.ToString());
            parent.SetAttribute("InactiveText", binaryState.inactiveText.ToString());
            return parent;
        }

        /// <summary>
        /// Like the multistate node, but each State child carries a value instead of a text, and
        /// the element also records DefaultState. values must hold at least numberOfElements
        /// entries, for the same reason as texts above.
        /// </summary>
        internal XmlElement CreateMAPLUTNode(BACnetMAPState mapState, XmlDocument xDoc) {
            XmlElement parent;
            XmlElement element_child;
            parent = xDoc.CreateElement("LUT");
            parent.SetAttribute("id", mapState.index.ToString());
            parent.SetAttribute("NumberOfElements", mapState.numberOfElements.ToString());
            parent.SetAttribute("DefaultState", mapState.defaultState.ToString());
            for (int j = 0; j < mapState.numberOfElements; j++) {
                element_child = xDoc.CreateElement("State");
                element_child.SetAttribute("Value", mapState.values[j].ToString());
                parent.AppendChild(element_child);
            }
            return parent;
        }
    }
}
