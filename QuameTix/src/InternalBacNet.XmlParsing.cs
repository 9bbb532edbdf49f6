/*
 * Fills the BACnet server's in-memory lists from configuration data. The sources are XML nodes for
 * lookup tables, server objects, notification classes and their destinations, trend logs,
 * calendars and schedulers, plus tab-separated signal exports from KNX, Modbus and M-Bus projects.
 * Each XML parser walks child elements by fixed name and converts their text or attributes with
 * Convert. Floats use the invariant culture, and dates use the "dd/MM/yyyy HH:mm:ss" pattern. A
 * missing required element or attribute makes the call throw partway through, and items parsed
 * before that point stay in their lists. ParseBACObjects looks up _multiStateValues by position,
 * so ParseMultiStateTables has to run first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Rebuilds _multiStateValues from the LUT children of auxNode, one MultiStatesConfigObject
        /// per LUT in document order. Each LUT must carry NumberOfElements and id attributes, and
        /// each of its State children must carry a Text attribute.
        /// </summary>
        internal void ParseMultiStateTables(XmlNode auxNode)
        {
            // The list is cleared before the null check, so passing null still leaves
            // _multiStateValues empty rather than holding the previous tables.
            _multiStateValues.Clear();

            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("LUT"))
            {
                MultiStatesConfigObject stateConfig = new MultiStatesConfigObject();

                // NumberOfElements is taken as written and is not compared with the number of
                // State children that follow.
                stateConfig.numberOfElements = Convert.ToInt32(node.Attributes["NumberOfElements"].Value);
                // The id attribute is stored on the table, but ParseBACObjects reaches these
                // tables by list position (its LUT index), not by this id.
                stateConfig.index = Convert.ToInt32(node.Attributes["id"].Value);

                stateConfig.texts = new List<string>();
                // Texts are kept in the same order as the State elements appear.
                foreach (XmlNode stateNode in node.SelectNodes("State"))
                {
                    string newText = stateNode.Attributes["Text"].Value;

                    stateConfig.texts.Add(newText);
                }

                _multiStateValues.Add(stateConfig);
            }
        }

        /// <summary>
        /// Rebuilds _binaryStateValues from LUT children, each of which needs id, ActiveText and
        /// InactiveText attributes. As with the multistate tables, the list is emptied even when
        /// auxNode is null.
        /// </summary>
        internal void ParseBinaryStateTables(XmlNode auxNode)
        {
            _binaryStateValues.Clear();

            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("LUT"))
            {
                BinaryStatesConfigObject stateConfig = new BinaryStatesConfigObject();

                stateConfig.index = Convert.ToInt32(node.Attributes["id"].Value);

                stateConfig.activeText = node.Attributes["ActiveText"].Value.ToString();
                stateConfig.inactiveText = node.Attributes["InactiveText"].Value.ToString();
                _binaryStateValues.Add(stateConfig);
            }
        }

        /// <summary>
        /// Rebuilds _MAPTables from LUT children. Each table holds its stated element count, an
        /// optional default state and the integer Value of each State child, in document order.
        /// </summary>
        internal void ParseMAPStateTables(XmlNode auxNode)
        {
            _MAPTables.Clear();

            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("LUT"))
            {
                BACnetMAPState mapConfig = new BACnetMAPState();

                mapConfig.numberOfElements = Convert.ToInt32(node.Attributes["NumberOfElements"].Value);
                // The index is the table's position, not an attribute. For example, the third LUT
                // read gets index 2, because two tables were already added when it was built.
                mapConfig.index = _MAPTables.Count;

                // DefaultState is optional, and a table without it gets default state 0.
                if (node.Attributes["DefaultState"] != null)
                    mapConfig.defaultState = Convert.ToInt32(node.Attributes["DefaultState"].Value);
                else
                    mapConfig.defaultState = 0;

                mapConfig.values = new List<int>();
                foreach (XmlNode stateNode in node.SelectNodes("State"))
                {
                    // Each State must have a Value attribute that parses as a 32-bit integer,
                    // otherwise Convert throws and the remaining tables are not read.
                    int newValue = Convert.ToInt32(stateNode.Attributes["Value"].Value);

                    mapConfig.values.Add(newValue);
                }

                // MAP tables read here always get an empty name.
                mapConfig.name = "";


                _MAPTables.Add(mapConfig);
            }
        }

        

        /// <summary>
        /// Chooses the signal-export parser by the external protocol name. For "Modbus_TCP" and for
        /// any name not listed, this method adds no objects.
        /// </summary>
        internal void ParseBACObjectsFromV4(string signalsFile, string externalName)
        {
            switch (externalName)
            {
                case "KNX":
                    ParseObjectsFromKNXProject(signalsFile);
                    break;

                case "Modbus":
                    ParseObjectsFromModbusRTUProject(signalsFile);
                    break;

                case "Modbus_TCP":
                    break;

                // With one argument, C# overload resolution binds this call to the private
                // single-parameter ParseObjectsFromMBUSProject, not the public overload whose
                // second parameter is optional.
                case "MBus":
                    ParseObjectsFromMBUSProject(signalsFile);
                    break;


            }
        }

        /// <summary>
        /// Builds one BACnet object per row of a tab-separated Modbus RTU export and counts each
        /// one in objectsCount. The third line must contain '=' followed by an integer, and rows
        /// start at the sixth line.
        /// </summary>
        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            // The file is decoded with Encoding.Default, the platform's default encoding, so the
            // export must be written in that same encoding.
            string[] signals = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numberOfSignals = Convert.ToInt32(signals[2].Split('=')[1]);

            // Every line after the header is treated as a row, so each line needs at least 11
            // tab-separated columns.
            for (int i = 5; i < signals.Length; i++)
            {
                string[] signalSplit = signals[i].Split('\t');

                // The type comes from the number before the first dash in column 8. For example,
                // "3-something" gives BACNetType value 3.
                int typeIndex = Convert.ToInt32(signalSplit[8].Split('-')[0]);
                // An empty units column leaves the units index at -1.
                int unitsIndex = -1;
                if (signalSplit[9] != "")
                {
                    unitsIndex = Convert.ToInt32(signalSplit[9]);
                }
                // Polarity is true whenever the column contains a '1' anywhere, so "1", "01" and
                // "10" all count as true.
                bool polarity = signalSplit[10].Contains("1");

                // Rows whose column 2 starts with "0" get the current object count for both index
                // arguments and true for both flags.
                if (signalSplit[2].StartsWith("0"))
                {
                    CreateBacNetObject(signalSplit[7], (BACNetType)typeIndex, polarity, -1, 255, -1, "", _bacObjects.Count, _bacObjects.Count, true, true, unitsIndex);
                }
                else
                {
                    // Other rows derive both index arguments from the 1-based row number in column
                    // 0. For example, "7" gives 5 and 6.
                    CreateBacNetObject(signalSplit[7], (BACNetType)typeIndex, polarity, -1, 255, -1, "", Convert.ToInt32(signalSplit[0]) - 2, Convert.ToInt32(signalSplit[0]) - 1, false, false, unitsIndex);
                }

                objectsCount++;
            }
        }

        /// <summary>
        /// Builds one BACnet object per row of a tab-separated M-Bus export, with rows starting at
        /// the fifth line. Each row's M-Bus code decides whether the object is virtual and whether
        /// it is global.
        /// </summary>
        private void ParseObjectsFromMBUSProject(string signalsFile)
        {
            string[] signals = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numberOfSignals = Convert.ToInt32(signals[2].Split('=')[1]);

            for (int i = 4; i < signals.Length; i++)
            {
                string[] signalSplit = signals[i].Split('\t');

                // Column 2 holds a code number before a dash, which JalvirixMBUS.GetMBUSCodeFromV4
                // maps to an MBUSCode.
                MBUSCode mBUSCode = JalvirixMBUS.GetMBUSCodeFromV4(Convert.ToInt32(signalSplit[2].Split('-')[0]));
                // Column 1 is a 1-based device number, so "0" becomes -1. For COMM_ERR, -1 means
                // the object is global.
                int deviceIndex = Convert.ToInt32(signalSplit[1]) - 1;
                BACNetType typeIndex = (BACNetType)Convert.ToInt32(signalSplit[5].Split('-')[0]);
                // The instance and units columns are passed to JalvirixBACnet helpers rather than
                // converted directly.
                int bacInstance = JalvirixBACnet.ParseBACInstanceFromV4(signalSplit[6]);
                bool polarity = signalSplit[7].Contains("1");
                int unitIndex = JalvirixBACnet.ParseBACUnitsFromV4(signalSplit[8]);

                bool isVirtual = false;
                bool isGlobal = false;
                // Any code not listed here keeps both flags false, the same result as MEASURE.
                switch (mBUSCode)
                {
                    // A communication error signal is always virtual, and it is global only when
                    // it belongs to no specific device.
                    case MBUSCode.COMM_ERR:
                        isVirtual = true;
                        if (deviceIndex == -1)
                            isGlobal = true;
                        break;

                    case MBUSCode.FORCE_BUS_READ: //Force READ (Also Virtual and Global)
                        isVirtual = true;
                        isGlobal = true;
                        break;
                    case MBUSCode.CONT_POLLING: //Permanent Polling (Also Virtual and Global)
                        isVirtual = true;
                        isGlobal = true;
                        break;
                    case MBUSCode.BUS_ACTIVITY: //Activity Detection (Also Virtual and Global)
                        isVirtual = true;
                        isGlobal = true;
                        break;
                    case MBUSCode.DEV_FORCE_READ: //Force READ  (only Virtual)
                        isVirtual = true;
                        isGlobal = false;
                        break;
                    case MBUSCode.DEV_STATUS: //Device Status  (only Virtual)
                        isVirtual = true;
                        isGlobal = false;
                        break;
                    case MBUSCode.MEASURE:
                        isVirtual = false;
                        isGlobal = false;
                        break;
                }

                // isVirtual is passed for both flags, and both index arguments are the current
                // object count, so each new object indexes itself.
                CreateBacNetObject(signalSplit[4], typeIndex, polarity, unitIndex, -1, -1, "", _bacObjects.Count, _bacObjects.Count, isVirtual, isVirtual, bacInstance, -1, isGlobal);

                objectsCount++;
            }
        }

        /// <summary>
        /// Builds objects from a tab-separated Modbus TCP export, with rows starting at the sixth
        /// line. tcpNodes is read on every row, so callers must pass a list even though the
        /// parameter defaults to null.
        /// </summary>
        public void ParseObjectsFromModbusTCPProject(string signalsFile, List<TCPNode> tcpNodes = null)
        {
            string[] signals = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numberOfSignals = Convert.ToInt32(signals[2].Split('=')[1]);

            for (int i = 5; i < signals.Length; i++)
            {
                bool cancel = false;
                string[] signalSplit = signals[i].Split('\t');

                // The type sits in column 9, the units in column 10 and the polarity in column 11,
                // one column to the right of the RTU layout.
                int typeIndex = Convert.ToInt32(signalSplit[9].Split('-')[0]);
                int unitsIndex = -1;
                if (signalSplit[10] != "")
                {
                    unitsIndex = Convert.ToInt32(signalSplit[10]);
                }
                bool polarity = signalSplit[11].Contains("1");

                // Column 1 is a 1-based TCP node number. With two nodes, a value of 3 gives 3 - 1
                // = 2, which is not less than 2, so the row is cancelled.
                int mainNodeBits = Convert.ToInt32(signalSplit[1]);
                if (mainNodeBits - 1 >= tcpNodes.Count)
                {
                    cancel = true;
                }

                int slaveIndex = -1;
                // A row whose column 2 is not an integer slave number is also cancelled.
                if (Int32.TryParse(signalSplit[2], out slaveIndex) && mainNodeBits - 1 < tcpNodes.Count)
                {
                    tcpNodes[mainNodeBits - 1].containedDevices.FindIndex(x => x.slaveIndex == slaveIndex);
                }
                else
                {
                    cancel = true;
                }

                // A row becomes an object only if it was not cancelled and its column 3 does not
                // start with "0". The RTU parser instead turns "0" rows into virtual objects,
                // while this one drops them.
                if (!signalSplit[3].StartsWith("0") && !cancel)
                {
                    CreateBacNetObject(signalSplit[8], (BACNetType)typeIndex, polarity, -1, 255, -1, "", _bacObjects.Count, _bacObjects.Count, false, false, unitsIndex);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Public M-Bus variant that reads rows from the sixth line and keeps only rows whose
        /// signal class (the number before the dash in column 2) is 6. Each kept row becomes a
        /// non-virtual object indexed by the current object count.
        /// </summary>
        public void ParseObjectsFromMBUSProject(string signalsFile, List<TCPNode> tcpNodes = null)
        {
            string[] signals = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numberOfSignals = Convert.ToInt32(signals[2].Split('=')[1]);

            for (int i = 5; i < signals.Length; i++)
            {
                string[] signalSplit = signals[i].Split('\t');

                int signalClassValue = Convert.ToInt32(signalSplit[2].Split('-')[0]);
                int typeIndex = Convert.ToInt32(signalSplit[5].Split('-')[0]);
                int unitsIndex = -1;
                if (signalSplit[6] != "")
                {
                    unitsIndex = Convert.ToInt32(signalSplit[6]);
                }
                // As in the other parsers, any '1' in the polarity column makes polarity true.
                bool polarity = signalSplit[7].Contains("1");

                if (signalClassValue == 6)
                {
                    CreateBacNetObject(signalSplit[4], (BACNetType)typeIndex, polarity, -1, 255, -1, "", _bacObjects.Count, _bacObjects.Count, false, false, unitsIndex);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Builds objects from a tab-separated KNX export, with rows starting at the fifth line.
        /// Only rows whose column 1 starts with "1" are used, and their name, type, units and
        /// polarity are read from columns 10 to 13.
        /// </summary>
        private void ParseObjectsFromKNXProject(string signalsFile)
        {
            string[] signals = File.ReadAllLines(signalsFile, System.Text.Encoding.Default);

            int numberOfSignals = Convert.ToInt32(signals[2].Split('=')[1]);

            for (int i = 4; i < signals.Length; i++)
            {
                string[] signalSplit = signals[i].Split('\t');

                if(signalSplit[1].StartsWith("1"))
                {
                    int typeIndex = Convert.ToInt32(signalSplit[11].Split('-')[0]);
                    int unitsIndex = -1;
                    if (signalSplit[12] != "")
                    {
                        unitsIndex = Convert.ToInt32(signalSplit[12]);
                    }
                    bool polarity = signalSplit[13].Contains("1");

                    // Unlike the Modbus calls, this one passes -1 instead of 255 as the fifth
                    // argument.
                    CreateBacNetObject(signalSplit[10], (BACNetType)typeIndex, polarity, -1, -1, -1, "", _bacObjects.Count, _bacObjects.Count, false, false, unitsIndex);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Appends one BACNetSrvObject per XML node to _bacObjects and increments objectsCount for
        /// each. The list is not cleared first, and the Description, NumOfStates, FeedbackValue and
        /// Virtual parts are the only optional ones.
        /// </summary>
        internal void ParseBACObjects(XmlNodeList _objects)
        {
            foreach (XmlNode node in _objects)
            {
                BACNetSrvObject onlyOneBacnetObj = new BACNetSrvObject();

                onlyOneBacnetObj.name = node.SelectSingleNode("BACName").InnerText;
                if (node.SelectSingleNode("Description") != null)
                    onlyOneBacnetObj.description = node.SelectSingleNode("Description").InnerText.ToString();
                else
                    onlyOneBacnetObj.description = "";
                onlyOneBacnetObj.active = Convert.ToBoolean(node.SelectSingleNode("Active").InnerText);
                onlyOneBacnetObj.typeIndex = (BACNetType)Convert.ToInt32(node.SelectSingleNode("BACType").InnerText);
                onlyOneBacnetObj.bacInstance = Convert.ToInt32(node.SelectSingleNode("BACInstance").InnerText);
                // The object ID is derived from the type and instance by
                // JalvirixBACnet.GetObjectID.
                onlyOneBacnetObj.objectID = JalvirixBACnet.GetObjectID(onlyOneBacnetObj.typeIndex, onlyOneBacnetObj.bacInstance);
                onlyOneBacnetObj.polarity = Convert.ToBoolean(node.SelectSingleNode("Polarity").InnerText);
                onlyOneBacnetObj.lutIndex = Convert.ToInt32(node.SelectSingleNode("LUT").InnerText);
                onlyOneBacnetObj.mapIndex = Convert.ToInt32(node.SelectSingleNode("MAP").InnerText);
                // Both indices are parsed as 16-bit values, so text outside -32768 to 32767 throws
                // an OverflowException.
                onlyOneBacnetObj.configID = Convert.ToInt16(node.SelectSingleNode("idxConfig").InnerText);
                onlyOneBacnetObj.externalID = Convert.ToInt16(node.SelectSingleNode("idxExternal").InnerText);
                // The prefix joins the type string and the instance. For example, instance 12
                // gives "<type string>_12_".
                onlyOneBacnetObj.prefix = GetPrefixFromObject(onlyOneBacnetObj);

                // 255 is the stored marker for "no table" and becomes -1 in memory. This has to
                // happen before the state count below, which tests lutIndex against -1.
                if (onlyOneBacnetObj.lutIndex == 255)
                    onlyOneBacnetObj.lutIndex = -1;

                if (onlyOneBacnetObj.mapIndex == 255)
                    onlyOneBacnetObj.mapIndex = -1;

                onlyOneBacnetObj.filterIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxFilters").InnerText);
                onlyOneBacnetObj.operationIDs = JalvirixConversion.ParseConversionIDs(node.SelectSingleNode("IdxOperations").InnerText);

                // Every object parsed here gets conversionID 255, while filters and operations
                // come from their own ID lists.
                onlyOneBacnetObj.conversionID = 255;
                onlyOneBacnetObj.units.index = Convert.ToInt32(node.SelectSingleNode("Units").Attributes["Value"].Value);
                // As with LUT and MAP, a stored units value of 255 means no units and becomes -1.
                if (onlyOneBacnetObj.units.index == 255)
                    onlyOneBacnetObj.units.index = -1;
                onlyOneBacnetObj.units.description = node.SelectSingleNode("Units").Attributes["Description"].Value;

                // Invariant culture makes "0.5" parse the same on any system locale.
                onlyOneBacnetObj.cov = Convert.ToSingle(node.SelectSingleNode("COV").InnerText, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                onlyOneBacnetObj.relinquishDefault = Convert.ToSingle(node.SelectSingleNode("Relinquish").InnerText, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                // The state count is chosen in this order. An explicit NumOfStates wins. Otherwise
                // a multistate object without a table gets 65535, a multistate object with a table
                // gets that table's element count (for example, lutIndex 2 reads
                // _multiStateValues[2]), and any other object gets -1.
                if (node.SelectSingleNode("NumOfStates") != null)
                    onlyOneBacnetObj.numOfStates = Convert.ToInt32(node.SelectSingleNode("NumOfStates").InnerText);
                else if (JalvirixBACnet.ObjectIsMultistate(onlyOneBacnetObj) && onlyOneBacnetObj.lutIndex == -1)
                    onlyOneBacnetObj.numOfStates = 65535;
                else if (JalvirixBACnet.ObjectIsMultistate(onlyOneBacnetObj) && onlyOneBacnetObj.lutIndex != -1)
                    onlyOneBacnetObj.numOfStates = _multiStateValues[onlyOneBacnetObj.lutIndex].numberOfElements;
                else
                    onlyOneBacnetObj.numOfStates = -1;

                // NotificationClass is required, and every attribute read below except
                // FeedbackValue must be present on it.
                XmlNode nodeNC = node.SelectSingleNode("NotificationClass");
                onlyOneBacnetObj.nc = Convert.ToInt32(nodeNC.Attributes["Id"].Value);
                onlyOneBacnetObj.isEvent = Convert.ToBoolean(nodeNC.Attributes["AlarmNotify"].Value);
                onlyOneBacnetObj.timeDelay = Convert.ToInt32(nodeNC.Attributes["TimeDelay"].Value);
                onlyOneBacnetObj.eventEnable = Convert.ToInt32(nodeNC.Attributes["EventEnable"].Value);
                onlyOneBacnetObj.highLimit = Convert.ToSingle(nodeNC.Attributes["HighLimit"].Value, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                onlyOneBacnetObj.lowLimit = Convert.ToSingle(nodeNC.Attributes["LowLimit"].Value, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                onlyOneBacnetObj.highLimitEnabled = Convert.ToBoolean(nodeNC.Attributes["HighLimitEnabled"].Value);
                onlyOneBacnetObj.lowLimitEnabled = Convert.ToBoolean(nodeNC.Attributes["LowLimitEnabled"].Value);
                onlyOneBacnetObj.deadBand = Convert.ToSingle(nodeNC.Attributes["DeadBand"].Value, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                onlyOneBacnetObj.alarmValueActive = Convert.ToBoolean(nodeNC.Attributes["AlarmValueActive"].Value);
                onlyOneBacnetObj.alarmValuesId = Convert.ToInt32(nodeNC.Attributes["AlarmValuesId"].Value);
                onlyOneBacnetObj.faultValuesId = Convert.ToInt32(nodeNC.Attributes["FaultValuesId"].Value);
                // AlarmValues and FaultValues are semicolon-separated integers. For example, "1;3"
                // gives [1, 3], and an empty attribute gives an empty list.
                onlyOneBacnetObj.alarmValues = ParseDestinationListFromString(nodeNC.Attributes["AlarmValues"].Value);
                onlyOneBacnetObj.faultValues = ParseDestinationListFromString(nodeNC.Attributes["FaultValues"].Value);
                // Without a FeedbackValue attribute, the feedback value is 0.
                if (nodeNC.Attributes["FeedbackValue"] != null)
                    onlyOneBacnetObj.feedbackValue = Convert.ToInt32(nodeNC.Attributes["FeedbackValue"].Value);
                else
                    onlyOneBacnetObj.feedbackValue = 0;

                // Without a Virtual element, the object is neither virtual nor fixed. isGeneral is
                // assigned only when the General attribute exists, otherwise it keeps the object's
                // initial value.
                XmlNode nodeAux = node.SelectSingleNode("Virtual");
                if (nodeAux != null)
                {
                    onlyOneBacnetObj.isVirtual = Convert.ToBoolean(nodeAux.Attributes["Status"].Value);
                    onlyOneBacnetObj.isFixed = Convert.ToBoolean(nodeAux.Attributes["Fixed"].Value);
                    if (nodeAux.Attributes["General"] != null)
                        onlyOneBacnetObj.isGeneral = Convert.ToBoolean(nodeAux.Attributes["General"].Value);
                }
                else
                {
                    onlyOneBacnetObj.isVirtual = false;
                    onlyOneBacnetObj.isFixed = false;
                }

                _bacObjects.Add(onlyOneBacnetObj);

                objectsCount++;
            }
        }

        /// <summary>
        /// Returns the type string, an underscore, the instance and a trailing underscore. For
        /// example, instance 4 gives "&lt;type string&gt;_4_".
        /// </summary>
        private string GetPrefixFromObject(BACNetSrvObject newObject)
        {
            return JalvirixBACnet.GetStringFromBacType(newObject.typeIndex) + "_" + newObject.bacInstance + "_";
        }

        /// <summary>
        /// Appends a NotificationClassObject to _NCList for each NotificationClassObject child. The
        /// list is not cleared first.
        /// </summary>
        internal void ParseNotificationClasses(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("NotificationClassObject"))
            {
                NotificationClassObject NCObject = new NotificationClassObject();
                NCObject.configID = Convert.ToInt32(node.SelectSingleNode("Id").InnerText);
                NCObject.name = node.SelectSingleNode("Name").InnerText;
                // The type is always NC here, and the object ID is derived from it and the
                // instance.
                NCObject.typeIndex = BACNetType.NC;
                NCObject.bacInstance = Convert.ToInt32(node.SelectSingleNode("BACInstance").InnerText);
                NCObject.objectID = JalvirixBACnet.GetObjectID(NCObject.typeIndex, NCObject.bacInstance);
                // A malformed Priority text leaves priority null, because ParsePriorityFromString
                // logs the error and returns null.
                NCObject.priority = ParsePriorityFromString(node.SelectSingleNode("Priority").InnerText);
                NCObject.ackRequired = ParseAckRequiredFromString(node.SelectSingleNode("AckRequired").InnerText);
                // Reassigning auxNode does not change the loop, because SelectNodes was evaluated
                // on the original node before the first pass.
                auxNode = node.SelectSingleNode("BACNetDestinations");
                NCObject.bacDestinationArray = ParseBACDestination(auxNode);

                _NCList.Add(NCObject);
            }
        }

        /// <summary>
        /// Builds one BACnetDestination per BACnetDestinationObject child. A null node returns an
        /// empty list rather than null, so callers can always iterate the result.
        /// </summary>
        internal List<BACnetDestination> ParseBACDestination(XmlNode auxNode)
        {
            List<BACnetDestination> destinationArray = new List<BACnetDestination>();
            if (auxNode == null)
                return destinationArray;


            foreach (XmlNode node in auxNode.SelectNodes("BACnetDestinationObject"))
            {
                BACnetDestination destination = new BACnetDestination();

                destination.name = node.SelectSingleNode("Name").InnerText;
                destination.validDays = ParseValidDaysFromString(node.SelectSingleNode("ValidDays").InnerText);
                // Times must match day/month/year with 24-hour time exactly, otherwise ParseExact
                // throws a FormatException.
                destination.fromTime = DateTime.ParseExact(node.SelectSingleNode("FromTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                destination.toTime = DateTime.ParseExact(node.SelectSingleNode("ToTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                destination.recipiendId = Convert.ToInt32(node.SelectSingleNode("RecipientID").InnerText);
                destination.procID = Convert.ToInt32(node.SelectSingleNode("ProcID").InnerText);
                destination.issueConfirmedNotifications = Convert.ToBoolean(node.SelectSingleNode("IssueConfNotifications").InnerText);
                destination.transitions = Convert.ToInt32(node.SelectSingleNode("Transitions").InnerText);
                // When RecipientIsAddress is missing, the text "0" is used, which becomes
                // recipient type value 0.
                destination.addressRecipient = (BACRecipientType)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(node, "RecipientIsAddress","0"));
                destination.recipientInstance = Convert.ToInt32(node.SelectSingleNode("RecipientInstance").InnerText);
                // The MSTP address falls back first to a RecipientAddress element and then to
                // "00".
                if (node.SelectSingleNode("RecipientAddressMSTP") != null)
                    destination.recipientAddressMSTP = node.SelectSingleNode("RecipientAddressMSTP").InnerText;
                else if (node.SelectSingleNode("RecipientAddress") != null)
                    destination.recipientAddressMSTP = node.SelectSingleNode("RecipientAddress").InnerText;
                else
                    destination.recipientAddressMSTP = "00";
                // A missing port gives 80, and a missing RecipientAddressIP gives a fixed default
                // IP string.
                if (node.SelectSingleNode("RecipientAddressPort") != null)
                    destination.recipientAddressPort = Convert.ToInt32(node.SelectSingleNode("RecipientAddressPort").InnerText);
                else
                    destination.recipientAddressPort = 80;
                if (node.SelectSingleNode("RecipientAddressIP") != null)
                    destination.recipientAddressIP = node.SelectSingleNode("RecipientAddressIP").InnerText;
                else
                    destination.recipientAddressIP = "192.168.1.1";
                destination.recipientNetworkNumber = Convert.ToInt32(node.SelectSingleNode("RecipientNetwork").InnerText);

                // The presence of Broadcast decides whether both flags are read, so a node that
                // has Broadcast must also have GlobalBroadcast.
                if (node.SelectSingleNode("Broadcast") != null)
                {
                    destination.globalBroadcast = Convert.ToBoolean(node.SelectSingleNode("GlobalBroadcast").InnerText);
                    destination.broadcast = Convert.ToBoolean(node.SelectSingleNode("Broadcast").InnerText);
                }
                else
                {
                    destination.globalBroadcast = false;
                    destination.broadcast = false;
                }

                destinationArray.Add(destination);
            }

            return destinationArray;
        }

        /// <summary>
        /// Appends a BACTrendLog to _trendLogs for each TrendLogObject child. Its ObjIds element,
        /// with any number of Id children, is required.
        /// </summary>
        internal void ParseBACTrendLogs(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("TrendLogObject"))
            {
                BACTrendLog trendLog = new BACTrendLog();

                trendLog.name = node.SelectSingleNode("Name").InnerText;
                trendLog.typeIndex = (BACNetType)Convert.ToInt32(node.SelectSingleNode("TypeIndex").InnerText);
                trendLog.bacInstance = Convert.ToInt32(node.SelectSingleNode("BACInstance").InnerText);
                // The object ID puts the type in the bits above a 22-bit instance. Type 2 is "10"
                // in binary, and appending 22 zeros gives 2 × 4194304 = 8388608, so instance 5
                // gives 8388613.
                string typeBinary = Convert.ToString((int)trendLog.typeIndex, 2);
                typeBinary = typeBinary + "0000000000000000000000";
                trendLog.objectID = Convert.ToInt32(typeBinary, 2) + trendLog.bacInstance;

                trendLog.enabled = Convert.ToBoolean(node.SelectSingleNode("Enabled").InnerText);
                trendLog.validAlways = Convert.ToBoolean(node.SelectSingleNode("ValidAlways").InnerText);
                trendLog.interval = Convert.ToInt32(node.SelectSingleNode("Interval").InnerText);
                // Invariant culture keeps a decimal point in COVIncrement readable on any locale.
                trendLog.COVIncrement = Convert.ToSingle(node.SelectSingleNode("COVIncrement").InnerText, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                trendLog.trendMode = Convert.ToInt32(node.SelectSingleNode("Mode").InnerText);
                trendLog.stopFull = Convert.ToBoolean(node.SelectSingleNode("StopFull").InnerText);
                // Start and stop use the same exact day-first pattern as destination times.
                trendLog.startTime = DateTime.ParseExact(node.SelectSingleNode("StartDateTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                trendLog.stopTime = DateTime.ParseExact(node.SelectSingleNode("StopDateTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                trendLog.objIds = new List<int>();
                XmlNode idNode = node.SelectSingleNode("ObjIds");
                foreach (XmlNode childNode in idNode.SelectNodes("Id"))
                {
                    trendLog.objIds.Add(Convert.ToInt32(childNode.InnerText));
                }

                _trendLogs.Add(trendLog);
            }
        }

        /// <summary>
        /// The acknowledgement setting is parsed as a plain integer, and non-numeric text throws.
        /// </summary>
        private int ParseAckRequiredFromString(string innerText)
        {
            return Convert.ToInt32(innerText);
        }

        /// <summary>
        /// Splits on ';' into integers, and an empty string gives an empty list. A trailing or
        /// doubled ';' produces an empty piece, which makes Convert throw.
        /// </summary>
        private List<int> ParseDestinationListFromString(string innerText)
        {
            List<int> destinationList = new List<int>();

            if (innerText == "")
                return destinationList;
            string[] nodeArray = innerText.Split(';');

            foreach (string node in nodeArray)
            {
                destinationList.Add(Convert.ToInt32(node));
            }

            return destinationList;
        }

        /// <summary>
        /// Does the same as ParseDestinationListFromString but with a caller-chosen separator. For
        /// example, "4,5" with ',' gives [4, 5].
        /// </summary>
        public List<int> GetIntListFromString (string innerText, char separator)
        {
            List<int> intList = new List<int>();

            if (innerText == "")
                return intList;
            string[] nodeArray = innerText.Split(separator);

            foreach (string node in nodeArray)
            {
                intList.Add(Convert.ToInt32(node));
            }

            return intList;
        }

        /// <summary>
        /// Reads the first three ';' parts as integers. For example, "3;3;5" gives [3, 3, 5], and
        /// any parts after the third are ignored.
        /// </summary>
        private int[] ParsePriorityFromString(string innerText)
        {
            try
            {
                int[] priorityArray = new int[3];
                priorityArray[0] = Convert.ToInt32(innerText.Split(';')[0]);
                priorityArray[1] = Convert.ToInt32(innerText.Split(';')[1]);
                priorityArray[2] = Convert.ToInt32(innerText.Split(';')[2]);

                return priorityArray;
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return null;
            }
            
        }

        /// <summary>
        /// Appends a BACCalendar to _calendars for each BACnetCalendarObject child. Each needs a
        /// CalendarEntries element, and every field of every CalendarEntry must be present.
        /// </summary>
        internal void ParseBACCalendars(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("BACnetCalendarObject"))
            {
                BACCalendar calendar = new BACCalendar();

                calendar.name = node.SelectSingleNode("Name").InnerText;
                calendar.bacInstance = Convert.ToInt32(node.SelectSingleNode("BACInstance").InnerText);
                // The type is fixed to CAL, and the object ID is derived from it and the instance.
                calendar.typeIndex = BACNetType.CAL;
                calendar.objectID = JalvirixBACnet.GetObjectID(calendar.typeIndex, calendar.bacInstance);

                calendar.calEntries = new List<CalendarEntry>();
                XmlNode entriesNode = node.SelectSingleNode("CalendarEntries");
                foreach (XmlNode entryNode in entriesNode.SelectNodes("CalendarEntry"))
                {
                    CalendarEntry entry = new CalendarEntry();

                    entry.type = Convert.ToInt32(entryNode.SelectSingleNode("Type").InnerText);
                    entry.description = entryNode.SelectSingleNode("Description").InnerText;

                    // All three date fields are read for every entry, whatever its type, and
                    // GetDateEntryFromString turns each text into a date entry.
                    entry.date = GetDateEntryFromString(entryNode.SelectSingleNode("Date").InnerText);
                    entry.dateFrom = GetDateEntryFromString(entryNode.SelectSingleNode("DateFrom").InnerText);
                    entry.dateTo = GetDateEntryFromString(entryNode.SelectSingleNode("DateTo").InnerText);
                    entry.weekDay = Convert.ToInt32(entryNode.SelectSingleNode("WeekDay").InnerText);
                    entry.weekMonth = Convert.ToInt32(entryNode.SelectSingleNode("WeekMonth").InnerText);
                    entry.month = Convert.ToInt32(entryNode.SelectSingleNode("Month").InnerText);

                    calendar.calEntries.Add(entry);
                }

                _calendars.Add(calendar);
            }
        }

        /// <summary>
        /// Appends a BACScheduler to _schedulers for each BACnetSchedulerObject child. The
        /// WeeklyScheduler, Exceptions and ObjIds elements are all required.
        /// </summary>
        internal void ParseBACSchedulers(XmlNode auxNode)
        {
            if (auxNode == null)
                return;

            foreach (XmlNode node in auxNode.SelectNodes("BACnetSchedulerObject"))
            {
                BACScheduler scheduler = new BACScheduler();

                scheduler.weekSchedule.weekTimeValues = new List<List<TimeValue>>();
                for (int i=0; i<7; i++)
                {
                    scheduler.weekSchedule.weekTimeValues.Add(new List<TimeValue>());
                }
                scheduler.exceptionEventList = new List<ExceptionEvent>();
                scheduler.objIds = new List<int>();

                scheduler.name = node.SelectSingleNode("Name").InnerText;
                scheduler.bacInstance = Convert.ToInt32(node.SelectSingleNode("BACInstance").InnerText);
                // The type is fixed to SCH, and the object ID is derived from it and the instance.
                scheduler.typeIndex = BACNetType.SCH;
                scheduler.objectID = JalvirixBACnet.GetObjectID(scheduler.typeIndex, scheduler.bacInstance);

                scheduler.valueType = Convert.ToInt32(node.SelectSingleNode("ObjectType").InnerText);
                scheduler.priority = Convert.ToInt32(node.SelectSingleNode("Priority").InnerText);
                // Invariant culture applies to the default value in the same way as to the COV and
                // relinquish values.
                scheduler.schedulerDefault = Convert.ToSingle(node.SelectSingleNode("DefaultValue").InnerText, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                scheduler.effectiveFrom = GetDateEntryFromString(node.SelectSingleNode("EffectiveDateFrom").InnerText);
                scheduler.effectiveTo = GetDateEntryFromString(node.SelectSingleNode("EffectiveDateTo").InnerText);

                XmlNode weekNode = node.SelectSingleNode("WeeklyScheduler");
                // ParseWeekScheduler returns a fresh WeeklyScheduler, and that object becomes the
                // scheduler's week schedule.
                scheduler.weekSchedule = ParseWeekScheduler(weekNode);

                XmlNode exceptionNode = node.SelectSingleNode("Exceptions");
                foreach (XmlNode childNode in exceptionNode.SelectNodes("Exception"))
                {
                    ExceptionEvent exception = new ExceptionEvent();

                    exception.timeValues = new List<TimeValue>();

                    exception.name = childNode.SelectSingleNode("Name").InnerText;
                    exception.id = Convert.ToInt32(childNode.SelectSingleNode("Id").InnerText);
                    // The numeric Type text is cast straight to ExceptionType.
                    exception.type = (ExceptionType)Convert.ToInt32(childNode.SelectSingleNode("Type").InnerText);
                    exception.date = GetDateEntryFromString(childNode.SelectSingleNode("Date").InnerText);
                    exception.dateFrom = GetDateEntryFromString(childNode.SelectSingleNode("DateFrom").InnerText);
                    exception.dateTo = GetDateEntryFromString(childNode.SelectSingleNode("DateTo").InnerText);
                    exception.weekDay = Convert.ToInt32(childNode.SelectSingleNode("WeekDay").InnerText);
                    exception.weekMonth = Convert.ToInt32(childNode.SelectSingleNode("WeekMonth").InnerText);
                    exception.month = Convert.ToInt32(childNode.SelectSingleNode("Month").InnerText);
                    exception.calendarID = Convert.ToInt32(childNode.SelectSingleNode("CalendarID").InnerText);
                    exception.exceptionPriority = Convert.ToInt32(childNode.SelectSingleNode("Priority").InnerText);

                    XmlNode timeValueNode = childNode.SelectSingleNode("TimeValues");
                    foreach(XmlNode timevalue in timeValueNode.SelectNodes("TimeValue"))
                    {
                        // Each exception keeps at most six time values. For example, eight
                        // TimeValue children keep the first six in document order, and the rest
                        // are dropped.
                        if (exception.timeValues.Count < 6)
                            exception.timeValues.Add(GetTimeValueFromXMLNode(timevalue));
                    }

                    scheduler.exceptionEventList.Add(exception);
                }

                // Target object IDs are read from the Id children of ObjIds in document order.
                XmlNode idNode = node.SelectSingleNode("ObjIds");
                foreach (XmlNode childNode in idNode.SelectNodes("Id"))
                {
                    scheduler.objIds.Add(Convert.ToInt32(childNode.InnerText));
                }
                
                _schedulers.Add(scheduler);
            }
        }

        /// <summary>
        /// Builds the week as seven lists, index 0 for Monday through index 6 for Sunday. Each day
        /// element must exist, and each list is capped at six time values.
        /// </summary>
        private WeeklyScheduler ParseWeekScheduler(XmlNode weekSchedulerNode)
        {
            WeeklyScheduler newWeekSch = new WeeklyScheduler();

            newWeekSch.weekTimeValues = new List<List<TimeValue>>();
            for (int i = 0; i < 7; i++)
            {
                newWeekSch.weekTimeValues.Add(new List<TimeValue>());
            }
            XmlNode node;

            // A missing day element makes node null, and the following SelectNodes call throws.
            node = weekSchedulerNode.SelectSingleNode("Monday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[0].Count < 6)
                    newWeekSch.weekTimeValues[0].Add(GetTimeValueFromXMLNode(timevalue));
            }

            node = weekSchedulerNode.SelectSingleNode("Tuesday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[1].Count < 6)
                    newWeekSch.weekTimeValues[1].Add(GetTimeValueFromXMLNode(timevalue));
            }

            node = weekSchedulerNode.SelectSingleNode("Wednesday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[2].Count < 6)
                    newWeekSch.weekTimeValues[2].Add(GetTimeValueFromXMLNode(timevalue));
            }

            node = weekSchedulerNode.SelectSingleNode("Thursday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[3].Count < 6)
                    newWeekSch.weekTimeValues[3].Add(GetTimeValueFromXMLNode(timevalue));
            }

            node = weekSchedulerNode.SelectSingleNode("Friday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[4].Count < 6)
                    newWeekSch.weekTimeValues[4].Add(GetTimeValueFromXMLNode(timevalue));
            }

            node = weekSchedulerNode.SelectSingleNode("Saturday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[5].Count < 6)
                    newWeekSch.weekTimeValues[5].Add(GetTimeValueFromXMLNode(timevalue));
            }

            node = weekSchedulerNode.SelectSingleNode("Sunday");
            foreach (XmlNode timevalue in node.SelectNodes("TimeValue"))
            {
                if (newWeekSch.weekTimeValues[6].Count < 6)
                    newWeekSch.weekTimeValues[6].Add(GetTimeValueFromXMLNode(timevalue));
            }

            return newWeekSch;
        }

        /// <summary>
        /// Creates one TimeValue from its nine child elements, all required. The end time is read
        /// even when HasEndTime is false, and the value uses the invariant culture.
        /// </summary>
        private TimeValue GetTimeValueFromXMLNode(XmlNode timeValueNode)
        {
            return new TimeValue()
            {
                hasEndTime = Convert.ToBoolean(timeValueNode.SelectSingleNode("HasEndTime").InnerText),
                startHour = Convert.ToInt32(timeValueNode.SelectSingleNode("StartHour").InnerText),
                startMinute = Convert.ToInt32(timeValueNode.SelectSingleNode("StartMinute").InnerText),
                startSecond = Convert.ToInt32(timeValueNode.SelectSingleNode("StartSecond").InnerText),
                endHour = Convert.ToInt32(timeValueNode.SelectSingleNode("EndHour").InnerText),
                endMinute = Convert.ToInt32(timeValueNode.SelectSingleNode("EndMinute").InnerText),
                endSecond = Convert.ToInt32(timeValueNode.SelectSingleNode("EndSecond").InnerText),
                weekDay = Convert.ToInt32(timeValueNode.SelectSingleNode("DayOfWeek").InnerText),
                value = Convert.ToSingle(timeValueNode.SelectSingleNode("Value").InnerText, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture)
            };
        }
    }
}
