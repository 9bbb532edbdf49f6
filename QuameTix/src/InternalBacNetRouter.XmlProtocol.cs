/*
 * Saves and loads the BACnet router's settings as XML, and fills an Excel sheet listing the object
 * types in use. ParseProtocol reads a protocol element into the router's fields and hands each
 * section to its own Parse helper. GetXMLProtocol walks the same fields and collections and builds
 * the matching elements through the Create...Node helpers, so the two must agree on element names
 * and text formats. Booleans are written with ToString and read back with Convert.ToBoolean,
 * numbers are plain text, and lists are joined with ';'. SetObjectTypesWorksheet reads the same
 * collections that the XML writer saves.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QuameTix.Properties;
using System.Text;
using System.Linq;
using ClosedXML.Excel;


namespace QuameTix
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        /// <summary>
        /// Writes a two-row header, then one row per distinct object type code found in the
        /// router's collections, sorted ascending from row 3. Column A holds the code and column B
        /// the name from JalvirixBACnet.GetStringFromBacType. For example, objects of types 0 and 2
        /// plus a calendar of type 6 give the list 8, 0, 2, 6, which is sorted to 0, 2, 6, 8 and
        /// written to rows 3 to 6. Code 8 is always present, so even with every collection empty
        /// the sheet has one data row.
        /// </summary>
        private void SetObjectTypesWorksheet(IXLWorksheet worksheet)
        {
            worksheet.Cell(1, 1).Value = "#Encoding of BACnet Object Types";
            worksheet.Cell(2, 1).Value = "#Code";
            worksheet.Cell(2, 2).Value = "Object Type";
            // Only the header cells A2:B2 are bolded, bordered and filled; the title in row 1
            // stays plain text.
            worksheet.Range("A2:B2").Style.Font.Bold = true;
            worksheet.Range("A2:B2").Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            worksheet.Range("A2:B2").Style.Fill.SetBackgroundColor(XLColor.Gold);

            // The Contains check before each Add keeps every code once, so a type shared by many
            // objects yields a single row.
            List<int> usedObjectTypeIndexes = new List<int>();
            //We add ID 8 (Device in case this devices has something in its list)
            usedObjectTypeIndexes.Add(8);

            foreach (BACNetSrvObject obj in _bacObjects)
            {
                if (!usedObjectTypeIndexes.Contains((int)obj.typeIndex))
                    usedObjectTypeIndexes.Add((int)obj.typeIndex);
            }
            foreach (NotificationClassObject nc in _NCList)
            {
                if (!usedObjectTypeIndexes.Contains((int)nc.typeIndex))
                    usedObjectTypeIndexes.Add((int)nc.typeIndex);
            }

            foreach (BACCalendar cal in _calendars)
            {
                if (!usedObjectTypeIndexes.Contains((int)cal.typeIndex))
                    usedObjectTypeIndexes.Add((int)cal.typeIndex);
            }

            foreach (BACScheduler sch in _schedulers)
            {
                if (!usedObjectTypeIndexes.Contains((int)sch.typeIndex))
                    usedObjectTypeIndexes.Add((int)sch.typeIndex);
            }

            foreach (BACTrendLog tr in _trendLogs)
            {
                if (!usedObjectTypeIndexes.Contains((int)tr.typeIndex))
                    usedObjectTypeIndexes.Add((int)tr.typeIndex);
            }
            
            // Sorting happens after all codes are gathered, so the order of the loops above has no
            // effect on the sheet.
            usedObjectTypeIndexes = usedObjectTypeIndexes.OrderBy(x => x).ToList();

            for (int i = 0; i < usedObjectTypeIndexes.Count; i++)
            {
                // The offset of 3 places the rows under the title row and the header row. The code
                // is written as a number, and the cast to BACNetType is used only to look up the
                // name text.
                worksheet.Cell(i + 3, 1).Value = usedObjectTypeIndexes[i];
                worksheet.Cell(i + 3, 2).Value = JalvirixBACnet.GetStringFromBacType((BACNetType)usedObjectTypeIndexes[i]);
                // Only column A gets the gold fill, matching the header, while both cells get thin
                // borders.
                worksheet.Cell(i + 3, 1).Style.Fill.SetBackgroundColor(XLColor.Gold);
                worksheet.Cell(i + 3, 1).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 1).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
                worksheet.Cell(i + 3, 2).Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
            }
        }
      
        /// <summary>
        /// Reads one protocol element into the router's fields and collections. Most children are
        /// read with SelectSingleNode(...).InnerText, so a missing element such as DevName, Media,
        /// BACnetIP or BACnetMSTP throws NullReferenceException and stops the load part way,
        /// leaving the fields read before it already assigned. BACnameLength, IPNetNumber and
        /// MSTPNetNumber instead go through JalvirixXML.GetInnerTextWithDefault, which is given the
        /// fallback text "32", "1" and "1". Every lookup is by element name, so the child order
        /// written by GetXMLProtocol does not have to match the order read here.
        /// </summary>
        internal void ParseProtocol(XmlNode node)
        {
            devName = node.SelectSingleNode("DevName").InnerText;
            // Convert.ToBoolean accepts "True" or "False" in any letter case, which is what
            // bool.ToString writes in GetXMLProtocol. Any other text throws FormatException.
            media = Convert.ToBoolean(node.SelectSingleNode("Media").InnerText);
            autoBacName = Convert.ToBoolean(node.SelectSingleNode("AutoBacName").InnerText);
            maxBacNameLength = Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "BACnameLength", "32"));
            password = node.SelectSingleNode("Password").InnerText;
            // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
            // outside the Int32 range.
            devInstance = Convert.ToInt32(node.SelectSingleNode("DevInstance").InnerText);

            XmlNode temp = node.SelectSingleNode("BACnetIP");
            udpPort = Convert.ToUInt16(temp.SelectSingleNode("UDPPort").InnerText);
            isBBMD = Convert.ToBoolean(temp.SelectSingleNode("BBMD").InnerText);
            // The text is parsed as Int32 and then narrowed to ushort by the cast. In an unchecked
            // context this keeps only the low 16 bits, so 65537 becomes 1 and -1 becomes 65535.
            ipNetNumber = (ushort)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(temp, "IPNetNumber", "1"));
            // temp is reused from here on and now points at BDTTables inside BACnetIP. That
            // element must therefore be nested in BACnetIP, not placed directly under node.
            temp = temp.SelectSingleNode("BDTTables");
            ParseBDTTables(temp);

            temp = node.SelectSingleNode("BACnetMSTP");
            // The Int16 conversions accept only -32768 to 32767; text outside that range throws
            // OverflowException.
            maxMasters = Convert.ToInt16(temp.SelectSingleNode("MaxMasters").InnerText);
            maxInfoFrames = Convert.ToInt16(temp.SelectSingleNode("MaxInfoFrames").InnerText);
            macAddress = Convert.ToInt32(temp.SelectSingleNode("MACAddress").InnerText);
            baudRate = Convert.ToInt16(temp.SelectSingleNode("Baudrate").InnerText);
            mstpNetNumber = (ushort)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(temp, "MSTPNetNumber", "1"));

            // The state tables, notification classes, calendars, schedulers and trend logs are all
            // parsed before the BACnetObject list, whose entries carry the lutIndex, mapIndex and
            // nc values written by CreateObjectNode.
            temp = node.SelectSingleNode("MultiStateTextTables");
            ParseMultiStateTables(temp);

            temp = node.SelectSingleNode("BinaryStateTextTables");
            ParseBinaryStateTables(temp);

            temp = node.SelectSingleNode("MAPConfiguration");
            ParseMAPStateTables(temp);

            temp = node.SelectSingleNode("NotificationClasses");
            ParseNotificationClasses(temp);

            temp = node.SelectSingleNode("BACnetCalendars");
            ParseBACCalendars(temp);

            temp = node.SelectSingleNode("BACnetSchedulers");
            ParseBACSchedulers(temp);

            temp = node.SelectSingleNode("BACnetTrendLogs");
            ParseBACTrendLogs(temp);

            // BACnetObject elements sit directly under node with no wrapper element, matching how
            // GetXMLProtocol appends them. When there are none, SelectNodes gives an empty list.
            XmlNodeList list = node.SelectNodes("BACnetObject");
            ParseBACObjects(list);
        }

        /// <summary>
        /// Validates one edited cell value, and only the COL_BACNAME column is checked. Its text is
        /// passed with maxBacNameLength to JalvirixUtils.CheckByteLength, and a rejection returns
        /// false with Resources.message_invalidTextLength in errorMessage. Every other column
        /// returns true with an empty message. The cast to string throws InvalidCastException if a
        /// BACName cell holds a non-string object.
        /// </summary>
        public override bool CheckAllowedValue(int colIndex, object value, out string errorMessage)
        {
            errorMessage = "";
            bool retval = true;

            if (colIndex == COL_BACNAME)
                if (!JalvirixUtils.CheckByteLength((string)value, maxBacNameLength))
                {
                    retval = false;
                    errorMessage = Resources.message_invalidTextLength;
                }
            
            return retval;
        }

        /// <summary>
        /// Fills the given node with the router's settings and collections and returns that same
        /// node. Scalar fields become text elements, and BACnetIP and BACnetMSTP group the network
        /// settings. Each collection gets a wrapper element with one child per entry, built by the
        /// matching Create...Node helper. BACnetObject elements go straight under node. bool fields
        /// are written as "True" or "False", which ParseProtocol reads back with Convert.ToBoolean.
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            XmlElement tempNode;
            tempNode = xDoc.CreateElement("DevName");
            tempNode.InnerText = devName;
            node.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Media");
            tempNode.InnerText = media.ToString();
            node.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("AutoBacName");
            tempNode.InnerText = autoBacName.ToString();
            node.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Password");
            tempNode.InnerText = password;
            node.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("DevInstance");
            tempNode.InnerText = devInstance.ToString();
            node.AppendChild(tempNode);

            // BACnameLength is saved so the limit used by CheckAllowedValue survives a reload,
            // instead of falling back to 32.
            tempNode = xDoc.CreateElement("BACnameLength");
            tempNode.InnerText = maxBacNameLength.ToString();
            node.AppendChild(tempNode);

            XmlElement netNode = xDoc.CreateElement("BACnetIP");

            XmlElement iPNode = xDoc.CreateElement("UDPPort");
            iPNode.InnerText = udpPort.ToString();
            netNode.AppendChild(iPNode);

            iPNode = xDoc.CreateElement("BBMD");
            iPNode.InnerText = isBBMD.ToString();
            netNode.AppendChild(iPNode);

            iPNode = xDoc.CreateElement("IPNetNumber");
            iPNode.InnerText = ipNetNumber.ToString();
            netNode.AppendChild(iPNode);

            iPNode = xDoc.CreateElement("BDTTables");

            // Each BDT entry is built by index with CreateBDTNode and nested in BDTTables inside
            // BACnetIP, the path ParseProtocol reads.
            for (int i = 0; i < _BDTTable.Count; i++)
            {
                XmlElement bdtNode = CreateBDTNode(i, xDoc);
                iPNode.AppendChild(bdtNode);
            }

            netNode.AppendChild(iPNode);
            node.AppendChild(netNode);

            netNode = xDoc.CreateElement("BACnetMSTP");

            iPNode = xDoc.CreateElement("MaxMasters");
            iPNode.InnerText = maxMasters.ToString();
            netNode.AppendChild(iPNode);

            iPNode = xDoc.CreateElement("MaxInfoFrames");
            iPNode.InnerText = maxInfoFrames.ToString();
            netNode.AppendChild(iPNode);

            iPNode = xDoc.CreateElement("MACAddress");
            iPNode.InnerText = macAddress.ToString();
            netNode.AppendChild(iPNode);

            iPNode = xDoc.CreateElement("Baudrate");
            iPNode.InnerText = baudRate.ToString();
            netNode.AppendChild(iPNode);

            node.AppendChild(netNode);

            // MSTPNetNumber is added after netNode has already been attached to node. Because
            // netNode is a live reference, the element still ends up inside BACnetMSTP.
            iPNode = xDoc.CreateElement("MSTPNetNumber");
            iPNode.InnerText = mstpNetNumber.ToString();
            netNode.AppendChild(iPNode);

            // The multi-state, binary and MAP tables all use the element name LUT, and only the
            // parent element tells them apart, so each kind must stay under its own wrapper.
            netNode = xDoc.CreateElement("MultiStateTextTables");
            for (int i = 0; i < _multiStateValues.Count; i++)
            {
                iPNode = CreateMultiStateLUTNode(_multiStateValues[i], xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            netNode = xDoc.CreateElement("BinaryStateTextTables");
            for (int i = 0; i < _binaryStateValues.Count; i++)
            {
                iPNode = CreateBinaryLUTNode(_binaryStateValues[i], xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            netNode = xDoc.CreateElement("MAPConfiguration");
            for (int i = 0; i < _MAPTables.Count; i++)
            {
                iPNode = CreateMAPLUTNode(_MAPTables[i], xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            netNode = xDoc.CreateElement("NotificationClasses");
            for (int i = 0; i < _NCList.Count; i++)
            {
                iPNode = CreateNCNode(i, xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            netNode = xDoc.CreateElement("BACnetCalendars");
            for (int i = 0; i < _calendars.Count; i++)
            {
                iPNode = CreateCalendarNode(i, xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            // Trend logs are written before schedulers, the reverse of ParseProtocol's reading
            // order. Both are found by name, so their order in the file does not matter.
            netNode = xDoc.CreateElement("BACnetTrendLogs");
            for (int i = 0; i < _trendLogs.Count; i++)
            {
                iPNode = CreateTrendLogNode(i, xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            netNode = xDoc.CreateElement("BACnetSchedulers");
            for (int i = 0; i < _schedulers.Count; i++)
            {
                iPNode = CreateSchedulerNode(i, xDoc);
                netNode.AppendChild(iPNode);
            }

            node.AppendChild(netNode);

            // Objects are written by index from 0 to objectsCount - 1, and CreateObjectNode reads
            // _bacObjects[i]. objectsCount must therefore not exceed the size of _bacObjects, or
            // the indexer throws.
            for (int i = 0; i < objectsCount; i++)
            {
                netNode = CreateObjectNode(i, xDoc);
                node.AppendChild(netNode);
            }

            return node;

        }



        /// <summary>
        /// Builds one BACnetObject element from _bacObjects[i]. configID is written twice, as the
        /// ID attribute and as the idxConfig element. Scalar properties become child elements.
        /// Units, alarm settings and virtual flags are packed as attributes on Units,
        /// NotificationClass and Virtual. Operation and filter references are flattened to text as
        /// one "id,flag" pair per entry joined by ';', with flag 1 for inverted and 0 otherwise.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement obj = xDoc.CreateElement("BACnetObject");
            obj.SetAttribute("ID", _bacObjects[i].configID.ToString());

            XmlElement tempNode;
            tempNode = xDoc.CreateElement("BACName");
            tempNode.InnerText = _bacObjects[i].name;
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Description");
            tempNode.InnerText = _bacObjects[i].description;
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("BACType");
            // The type is stored as its integer code, so the saved file depends on the enum's
            // numeric values, not on its member names.
            tempNode.InnerText = ((int)_bacObjects[i].typeIndex).ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("BACInstance");
            tempNode.InnerText = _bacObjects[i].bacInstance.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ObjectID");
            tempNode.InnerText = _bacObjects[i].objectID.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Polarity");
            tempNode.InnerText = _bacObjects[i].polarity.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("LUT");
            tempNode.InnerText = _bacObjects[i].lutIndex.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("MAP");
            tempNode.InnerText = _bacObjects[i].mapIndex.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("idxConfig");
            tempNode.InnerText = _bacObjects[i].configID.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("idxExternal");
            tempNode.InnerText = _bacObjects[i].externalID.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("IdxOperations");
            // For operation ids 4 (not inverted) and 7 (inverted) the loop yields "4,0;7,1". The
            // separator is skipped after the last entry, and an empty list gives an empty element.
            string operationsString = "";
            for (int j = 0; j < _bacObjects[i].operationIDs.Count; j++)
            {
                operationsString += _bacObjects[i].operationIDs[j].id.ToString();
                if (_bacObjects[i].operationIDs[j].isInverted)
                    operationsString += ",1";
                else
                    operationsString += ",0";

                if (j != _bacObjects[i].operationIDs.Count - 1)
                    operationsString += ";";
            }
            tempNode.InnerText = operationsString;
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("IdxFilters");
            // Filters use the same "id,flag;id,flag" layout as operations.
            string filtersString = "";
            for (int j = 0; j < _bacObjects[i].filterIDs.Count; j++)
            {
                filtersString += _bacObjects[i].filterIDs[j].id.ToString();
                if (_bacObjects[i].filterIDs[j].isInverted)
                    filtersString += ",1";
                else
                    filtersString += ",0";

                if (j != _bacObjects[i].filterIDs.Count - 1)
                    filtersString += ";";
            }
            tempNode.InnerText = filtersString;
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Active");
            tempNode.InnerText = _bacObjects[i].active.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Units");
            // Units are saved as two attributes, the index and its description text, rather than
            // as element text.
            tempNode.SetAttribute("Value", _bacObjects[i].units.index.ToString());
            tempNode.SetAttribute("Description", _bacObjects[i].units.description.ToString());
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("COV");
            tempNode.InnerText = _bacObjects[i].cov.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Relinquish");
            tempNode.InnerText = _bacObjects[i].relinquishDefault.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("NumOfStates");
            tempNode.InnerText = _bacObjects[i].numOfStates.ToString();
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("NotificationClass");
            tempNode.SetAttribute("Id", _bacObjects[i].nc.ToString());
            tempNode.SetAttribute("AlarmNotify", _bacObjects[i].isEvent.ToString());
            tempNode.SetAttribute("TimeDelay", _bacObjects[i].timeDelay.ToString());
            tempNode.SetAttribute("EventEnable", _bacObjects[i].eventEnable.ToString());
            tempNode.SetAttribute("HighLimit", _bacObjects[i].highLimit.ToString());
            tempNode.SetAttribute("LowLimit", _bacObjects[i].lowLimit.ToString());
            tempNode.SetAttribute("HighLimitEnabled", _bacObjects[i].highLimitEnabled.ToString());
            tempNode.SetAttribute("LowLimitEnabled", _bacObjects[i].lowLimitEnabled.ToString());
            tempNode.SetAttribute("DeadBand", _bacObjects[i].deadBand.ToString());
            tempNode.SetAttribute("AlarmValueActive", _bacObjects[i].alarmValueActive.ToString());
            tempNode.SetAttribute("AlarmValuesId", _bacObjects[i].alarmValuesId.ToString());
            tempNode.SetAttribute("FaultValuesId", _bacObjects[i].faultValuesId.ToString());
            // Alarm and fault value lists are joined with ';' by GetStringFromIntList. The list 1,
            // 4, 9 becomes "1;4;9", and an empty list gives an empty attribute.
            tempNode.SetAttribute("AlarmValues", GetStringFromIntList(_bacObjects[i].alarmValues));
            tempNode.SetAttribute("FaultValues", GetStringFromIntList(_bacObjects[i].faultValues));
            tempNode.SetAttribute("FeedbackValue", _bacObjects[i].feedbackValue.ToString());
            obj.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Virtual");
            tempNode.SetAttribute("Status", _bacObjects[i].isVirtual.ToString());
            tempNode.SetAttribute("Fixed", _bacObjects[i].isFixed.ToString());
            tempNode.SetAttribute("General", _bacObjects[i].isGeneral.ToString());
            obj.AppendChild(tempNode);

            return obj;
        }

        /// <summary>
        /// Writes a multi-state text table as a LUT element with id and NumberOfElements attributes
        /// and one State child per text. The loop runs to numberOfElements rather than to the size
        /// of texts, so texts must hold at least that many entries or the indexer throws. Any texts
        /// beyond the count are not written.
        /// </summary>
        internal XmlElement CreateMultiStateLUTNode(MultiStatesConfigObject statesObject, XmlDocument xDoc)
        {
            XmlElement retVal = xDoc.CreateElement("LUT");
            retVal.SetAttribute("id", statesObject.index.ToString());
            retVal.SetAttribute("NumberOfElements", statesObject.numberOfElements.ToString());

            for (int i = 0; i < statesObject.numberOfElements; i++)
            {
                XmlElement state = xDoc.CreateElement("State");
                state.SetAttribute("Text", statesObject.texts[i]);
                retVal.AppendChild(state);
            }
            return retVal;
        }

        /// <summary>
        /// Binary tables have no child elements, since the id and both state texts fit in
        /// attributes.
        /// </summary>
        internal XmlElement CreateBinaryLUTNode(BinaryStatesConfigObject binaryState, XmlDocument xDoc)
        {
            XmlElement retVal = xDoc.CreateElement("LUT");
            retVal.SetAttribute("id", binaryState.index.ToString());
            retVal.SetAttribute("ActiveText", binaryState.activeText.ToString());
            retVal.SetAttribute("InactiveText", binaryState.inactiveText.ToString());

            return retVal;
        }

        /// <summary>
        /// MAP tables add a DefaultState attribute and write one State child per value up to
        /// numberOfElements. As with the multi-state tables, values must hold at least that many
        /// entries.
        /// </summary>
        internal XmlElement CreateMAPLUTNode(BACnetMAPState mapState, XmlDocument xDoc)
        {
            XmlElement retVal = xDoc.CreateElement("LUT");
            retVal.SetAttribute("id", mapState.index.ToString());
            retVal.SetAttribute("NumberOfElements", mapState.numberOfElements.ToString());
            retVal.SetAttribute("DefaultState", mapState.defaultState.ToString());
            for (int i = 0; i < mapState.numberOfElements; i++)
            {
                XmlElement state = xDoc.CreateElement("State");
                state.SetAttribute("Value", mapState.values[i].ToString());
                retVal.AppendChild(state);
            }
            return retVal;
        }

        /// <summary>
        /// Builds one NotificationClassObject element from _NCList[i]. The priority array is packed
        /// into a single ';'-separated string, and each destination is nested under
        /// BACNetDestinations through CreateDestinationNode, in list order.
        /// </summary>
        internal XmlElement CreateNCNode(int i, XmlDocument xDoc)
        {
            XmlElement nc = xDoc.CreateElement("NotificationClassObject");

            XmlElement tempNode;
            tempNode = xDoc.CreateElement("Id");
            tempNode.InnerText = _NCList[i].configID.ToString();
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Name");
            tempNode.InnerText = _NCList[i].name;
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ObjectID");
            tempNode.InnerText = _NCList[i].objectID.ToString();
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("TypeIndex");
            tempNode.InnerText = ((int)_NCList[i].typeIndex).ToString();
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("BACInstance");
            tempNode.InnerText = _NCList[i].bacInstance.ToString();
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Priority");
            // GetPriorityString reads indexes 0 to 2, so priority must have at least three
            // entries; {3, 5, 7} is written as "3;5;7".
            tempNode.InnerText = this.GetPriorityString(_NCList[i].priority);
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("AckRequired");
            tempNode.InnerText = _NCList[i].ackRequired.ToString();
            nc.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("BACNetDestinations");
            for (int j = 0; j < _NCList[i].bacDestinationArray.Count; j++)
            {
                XmlElement dest = this.CreateDestinationNode(_NCList[i].bacDestinationArray[j], xDoc);
                tempNode.AppendChild(dest);
            }
            nc.AppendChild(tempNode);

            return nc;
        }

        /// <summary>
        /// Joins integers with ';' and no separator at either end; the first flag prevents a
        /// leading ';'. A single value 5 gives "5", and an empty list gives "".
        /// </summary>
        string GetStringFromIntList(List<int> destList)
        {
            string retVal = "";
            bool first = true;
            foreach (int val in destList)
            {
                if (first)
                {
                    retVal = val.ToString();
                    first = false;
                }
                else
                    retVal = retVal + ";" + val.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Only the first three entries are written. Any further entries are dropped, and an array
        /// with fewer than three throws IndexOutOfRangeException.
        /// </summary>
        string GetPriorityString(int[] priority)
        {
            return priority[0].ToString() + ";" + priority[1].ToString() + ";" + priority[2].ToString();
        }

        /// <summary>
        /// Builds one BACnetDestinationObject element with one child per destination field, in a
        /// fixed order. The two time fields use a day-first pattern with a 24-hour clock, so 7:05
        /// pm appears as 19:05:00 after the date part.
        /// </summary>
        internal XmlElement CreateDestinationNode(BACnetDestination dest, XmlDocument xDoc)
        {
            XmlElement destination = xDoc.CreateElement("BACnetDestinationObject");

            XmlElement tempNode;
            tempNode = xDoc.CreateElement("Name");
            tempNode.InnerText = dest.name;
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ValidDays");
            tempNode.InnerText = dest.validDays.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Transitions");
            tempNode.InnerText = dest.transitions.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("FromTime");
            // The invariant culture keeps '/' and ':' as the separators, as the reader expects,
            // whatever culture the tool runs under.
            tempNode.InnerText = dest.fromTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ToTime");
            tempNode.InnerText = dest.toTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientID");
            tempNode.InnerText = dest.recipiendId.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ProcID");
            tempNode.InnerText = dest.procID.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("IssueConfNotifications");
            tempNode.InnerText = dest.issueConfirmedNotifications.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientIsAddress");
            // The cast writes addressRecipient as its numeric value rather than as a name.
            tempNode.InnerText = ((int)dest.addressRecipient).ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientInstance");
            tempNode.InnerText = dest.recipientInstance.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("IssueConfNotifications");
            tempNode.InnerText = dest.issueConfirmedNotifications.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientAddressMSTP");
            // The MSTP and IP recipient addresses are written exactly as stored, with no
            // conversion.
            tempNode.InnerText = dest.recipientAddressMSTP;
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientAddressIP");
            tempNode.InnerText = dest.recipientAddressIP;
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientAddressPort");
            tempNode.InnerText = dest.recipientAddressPort.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("RecipientNetwork");
            tempNode.InnerText = dest.recipientNetworkNumber.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Broadcast");
            tempNode.InnerText = dest.broadcast.ToString();
            destination.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("GlobalBroadcast");
            tempNode.InnerText = dest.globalBroadcast.ToString();
            destination.AppendChild(tempNode);

            destination.AppendChild(tempNode);

            return destination;
        }

        /// <summary>
        /// Builds one BACnetCalendarObject element from _calendars[i], with name, object id, type
        /// code and instance as text. Each entry in calEntries becomes a child of CalendarEntries
        /// through CreateCalendarEntryNode, in enumeration order.
        /// </summary>
        internal XmlElement CreateCalendarNode(int i, XmlDocument xDoc)
        {
            XmlElement calendarELem = xDoc.CreateElement("BACnetCalendarObject");

            XmlElement tempNode;
            tempNode = xDoc.CreateElement("Name");
            tempNode.InnerText = _calendars[i].name.ToString();
            calendarELem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ObjectID");
            tempNode.InnerText = _calendars[i].objectID.ToString();
            calendarELem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("TypeIndex");
            tempNode.InnerText = ((int)_calendars[i].typeIndex).ToString();
            calendarELem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("BACInstance");
            tempNode.InnerText = _calendars[i].bacInstance.ToString();
            calendarELem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("CalendarEntries");
            foreach (CalendarEntry calEntry in _calendars[i].calEntries)
            {
                XmlElement entryElem = this.CreateCalendarEntryNode(calEntry, xDoc);
                tempNode.AppendChild(entryElem);
            }
            calendarELem.AppendChild(tempNode);

            return calendarELem;
        }

        /// <summary>
        /// Builds one TrendLogObject element from _trendLogs[i], with its settings as text
        /// children. Each value in objIds is expanded by CreateObjectIdsNode under ObjIds, in
        /// enumeration order.
        /// </summary>
        internal XmlElement CreateTrendLogNode(int i, XmlDocument xDoc)
        {
            XmlElement trendLogElem = xDoc.CreateElement("TrendLogObject");

            XmlElement tempNode;
            tempNode = xDoc.CreateElement("Name");
            tempNode.InnerText = _trendLogs[i].name.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("TypeIndex");
            tempNode.InnerText = ((int)_trendLogs[i].typeIndex).ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("BACInstance");
            tempNode.InnerText = _trendLogs[i].bacInstance.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Enabled");
            tempNode.InnerText = _trendLogs[i].enabled.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ValidAlways");
            tempNode.InnerText = _trendLogs[i].validAlways.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Interval");
            tempNode.InnerText = _trendLogs[i].interval.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("COVIncrement");
            // COVIncrement is formatted with the invariant culture, so 0.5 is written as "0.5"
            // even where the current culture uses a comma as the decimal separator.
            tempNode.InnerText = _trendLogs[i].COVIncrement.ToString(System.Globalization.CultureInfo.InvariantCulture);
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("Mode");
            tempNode.InnerText = _trendLogs[i].trendMode.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("StartDateTime");
            // Uses the same invariant "dd/MM/yyyy HH:mm:ss" pattern as the notification
            // destination times.
            tempNode.InnerText = _trendLogs[i].startTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("StopDateTime");
            // The stop time uses the same pattern as the start time, so both fields share one
            // format.
            tempNode.InnerText = _trendLogs[i].stopTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("StopFull");
            tempNode.InnerText = _trendLogs[i].stopFull.ToString();
            trendLogElem.AppendChild(tempNode);

            tempNode = xDoc.CreateElement("ObjIds");
            foreach (int item in _trendLogs[i].objIds)
            {
                XmlElement itemsNode = this.CreateObjectIdsNode(item, xDoc);
                tempNode.AppendChild(itemsNode);
            }

            trendLogElem.AppendChild(tempNode);
            return trendLogElem;
        }
    }
}
