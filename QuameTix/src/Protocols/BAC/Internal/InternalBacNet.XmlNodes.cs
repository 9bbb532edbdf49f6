/*
 * Turns the in-memory BAC protocol configuration into XML elements under a node the caller
 * supplies, and also provides a static helper that parses a leading number out of an "id:name"
 * string. GetXMLProtocol is the entry point: it writes the device settings, the BACnet IP and MSTP
 * sections, the state and MAP tables, the notification classes, calendars, trend logs and
 * schedules, and finally one BACnetObject element per object. Each Create* helper builds an
 * element from the same XmlDocument and returns it without attaching it, so the caller decides
 * where it goes. Nested lists are either written as child elements or flattened into ';'-separated
 * strings, and date-times are written with a fixed invariant pattern.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Return the index from a numerical string. Useful when the string
        /// has the format id:name, for example when selecting the index of a 
        /// combo box
        /// </summary>
        public static short GetIndexFromString(string s)
        {
            // Only assigned on the successful path; every failure returns -1 from the catch block
            // instead.
            short index;
            try
            {
                // A lone "-" returns -1 before any parsing, which is the same value a parse
                // failure gives, so callers cannot tell the two cases apart.
                if (s == "-") return -1;
                // Only the text before the first ':' is converted, so "3:Analog Input" gives 3 and
                // "12" gives 12. Non-numeric text, values outside the Int16 range such as "40000",
                // and a null string all throw, and the catch turns each of these into -1.
                index = Convert.ToInt16(s.Split(':')[0]);
                return index;
            }
            catch (Exception er)
            {
                // The parse error is logged with its message and then reported to the caller as
                // -1.
                JalvirixLog.WriteError("Unable to GetIndexFromString: " + er.Message, 0);
                return -1;
            }
        }

        /// <summary>
        /// Create the XML node for this BAC protocol
        /// </summary>
        internal XmlElement GetXMLProtocol(XmlElement node, XmlDocument xDoc)
        {
            // One variable is reused for each top-level section; each value is appended to node
            // right after it is filled, so the child order follows the order of the blocks below.
            XmlElement element;
            element = xDoc.CreateElement("DevName");
            // devName is written as the element's text; XmlDocument escapes any markup characters
            // when the document is saved.
            element.InnerText = devName;
            node.AppendChild(element);

            element = xDoc.CreateElement("Media");
            // Written through ToString, so the stored text is whatever that type formats it as.
            element.InnerText = media.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("AutoBacName");
            // A bool formats as "True" or "False".
            element.InnerText = autoBacName.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("Password");
            element.InnerText = password;
            node.AppendChild(element);

            element = xDoc.CreateElement("DevInstance");
            element.InnerText = devInstance.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("InstanceMode");
            // The cast stores instanceMode as its numeric value rather than through its own
            // ToString.
            element.InnerText = ((int)instanceMode).ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("BACnameLength");
            // The field maxBacNameLength is written under the shorter element name BACnameLength.
            element.InnerText = maxBacNameLength.ToString();
            node.AppendChild(element);

            element = xDoc.CreateElement("IncludeBACDescription");
            // Written from the IncludeBACDescription member rather than from a lower-case field
            // like the other values in this block.
            element.InnerText = IncludeBACDescription.ToString();
            node.AppendChild(element);

            //
            // Bacnet IP structure
            //
            element = xDoc.CreateElement("BACnetIP");
            // elementBip holds each child of the BACnetIP section in turn, and is reused later for
            // the MSTP and table sections.
            XmlElement elementBip = xDoc.CreateElement("UDPPort");
            elementBip.InnerText = udpPort.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("ForeignDevice");
            elementBip.InnerText = foreignDevice.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("BBMDIP");
            elementBip.InnerText = bbmdIP;
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("RegistrationTTL");
            elementBip.InnerText = registrationTTL.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("BBMD");
            // isBBMD is written under the element name BBMD.
            elementBip.InnerText = isBBMD.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("BDTTables");
            XmlElement bdtTable;
            // CreateBDTNode receives only the index and reads the entry from _BDTTable itself. An
            // empty table still produces an empty BDTTables element.
            for (int i = 0; i < _BDTTable.Count; i++)
            {
                bdtTable = CreateBDTNode(i, xDoc);
                elementBip.AppendChild(bdtTable);
            }
            // BDTTables is nested inside BACnetIP, and BACnetIP is attached to node only after all
            // of its children are in place.
            element.AppendChild(elementBip);
            node.AppendChild(element);

            //
            // Bacnet MSTP structure
            //
            element = xDoc.CreateElement("BACnetMSTP");
            // The MSTP section uses the same build-then-attach pattern, with elementBip reused for
            // its four children.
            elementBip = xDoc.CreateElement("MaxMasters");
            elementBip.InnerText = maxMasters.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("MaxInfoFrames");
            elementBip.InnerText = maxInfoFrames.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("MACAddress");
            elementBip.InnerText = macAddress.ToString();
            element.AppendChild(elementBip);

            elementBip = xDoc.CreateElement("Baudrate");
            elementBip.InnerText = baudRate.ToString();
            element.AppendChild(elementBip);
            // The MSTP section goes in after BACnetIP, so the IP settings come first among node's
            // children.
            node.AppendChild(element);

            //
            // Look Up Tables (multistates)
            //
            element = xDoc.CreateElement("MultiStateTextTables");
            // The table objects themselves are passed to the helper here, unlike the index-based
            // helpers used for notification classes, calendars, trend logs and schedules.
            for (int i = 0; i < _multiStateValues.Count; i++)
            {
                elementBip = CreateMultiStateLUTNode(_multiStateValues[i], xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // Binary State Values
            //
            element = xDoc.CreateElement("BinaryStateTextTables");
            // Binary tables are also written as "LUT" elements, so only the parent section name
            // tells them apart from multistate and MAP tables.
            for (int i = 0; i < _binaryStateValues.Count; i++)
            {
                elementBip = CreateBinaryLUTNode(_binaryStateValues[i], xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // Map Configuration Tables
            //
            element = xDoc.CreateElement("MAPConfiguration");
            // Each MAP table object is handed to CreateMAPLUTNode, which writes its default state
            // and value list.
            for (int i = 0; i < _MAPTables.Count; i++)
            {
                elementBip = CreateMAPLUTNode(_MAPTables[i], xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // Notification Classes
            //
            element = xDoc.CreateElement("NotificationClasses");
            // Notification classes are passed by index; CreateNCNode looks up _NCList[i] and also
            // writes that class's destination list.
            for (int i = 0; i < _NCList.Count; i++)
            {
                elementBip = CreateNCNode(i, xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // Calendars
            //
            element = xDoc.CreateElement("BACnetCalendars");
            for (int i = 0; i < _calendars.Count; i++)
            {
                // Calendar entries are nested inside each calendar element by CreateCalendarNode.
                elementBip = CreateCalendarNode(i, xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // TrendLogs
            //
            element = xDoc.CreateElement("BACnetTrendLogs");
            for(int i = 0; i < _trendLogs.Count; i++)
            {
                // Each trend log's monitored object ids are written as nested children by
                // CreateTrendLogNode.
                elementBip = CreateTrendLogNode(i, xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // BACnetSchedules
            //

            element = xDoc.CreateElement("BACnetSchedulers");
            for (int i = 0; i < _schedules.Count; i++)
            {
                // The section is named BACnetSchedulers, while the items come from _schedules and
                // are built by CreateSchedulerNode.
                elementBip = CreateSchedulerNode(i, xDoc);
                element.AppendChild(elementBip);
            }
            node.AppendChild(element);

            //
            // Objects
            //

            for (int i = 0; i < objectsCount; i++)
            {
                // Objects are appended directly under node with no wrapper element, after all
                // other sections. The loop runs to objectsCount, and CreateObjectNode indexes
                // _bacObjects[i], so objectsCount must not exceed the number of entries in
                // _bacObjects.
                element = CreateObjectNode(i, xDoc);
                node.AppendChild(element);
            }

            // The same node that was passed in is returned, now holding all the appended children.
            return node;
        }

        /// <summary>
        /// Builds one BACnetObject element from _bacObjects[i]. Simple values become child
        /// elements, the operation and filter lists become encoded strings, and the alarm settings
        /// and the object flags are grouped as attributes on two child elements.
        /// </summary>
        internal XmlElement CreateObjectNode(int i, XmlDocument xDoc)
        {
            XmlElement element;
            XmlElement subelement;

            element = xDoc.CreateElement("BACnetObject");
            // ConfigID appears twice, once as the ID attribute here and again as the idxConfig
            // child further down.
            element.SetAttribute("ID", _bacObjects[i].ConfigID.ToString());
            subelement = xDoc.CreateElement("BACName");
            subelement.InnerText = _bacObjects[i].Name;
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("Description");
            subelement.InnerText = _bacObjects[i].Description;
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("BACType");
            // The type index is cast so that its numeric value is stored.
            subelement.InnerText = ((int)_bacObjects[i].TypeIndex).ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("BACInstance");
            subelement.InnerText = _bacObjects[i].BacInstance.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("ObjectID");
            subelement.InnerText = _bacObjects[i].ObjectID.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("Polarity");
            subelement.InnerText = _bacObjects[i].Polarity.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("LUT");
            subelement.InnerText = _bacObjects[i].LutIndex.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("MAP");
            subelement.InnerText = _bacObjects[i].MapIndex.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("idxConfig");
            subelement.InnerText = _bacObjects[i].ConfigID.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("idxExternal");
            subelement.InnerText = _bacObjects[i].ExternalID.ToString();
            element.AppendChild(subelement);

            //
            // Data conversions and filters
            //
            subelement = xDoc.CreateElement("IdxOperations");
            // Each operation becomes "index,flag", where the flag is 1 when IsInverted is set and
            // 0 otherwise, and pairs are joined with ';'. For example, operation 4 (not inverted)
            // followed by operation 7 (inverted) gives "4,0;7,1"; an empty list gives an empty
            // element.
            string aux = "";
            for (int idx = 0; idx < _bacObjects[i].OperationIDs.Count; idx++)
            {
                aux = aux + _bacObjects[i].OperationIDs[idx].ConversionIndex.ToString();
                if (_bacObjects[i].OperationIDs[idx].IsInverted)
                    aux = aux + ",1";
                else
                    aux = aux + ",0";

                // The separator is added after every pair except the last, so the string has no
                // trailing ';'.
                if (idx != _bacObjects[i].OperationIDs.Count - 1)
                    aux = aux + ";";
            }
            subelement.InnerText = aux;
            element.AppendChild(subelement);

            subelement = xDoc.CreateElement("IdxFilters");
            aux = "";
            // Filters use the same "index,flag;index,flag" encoding as the operations above.
            for (int idx = 0; idx < _bacObjects[i].FilterIDs.Count; idx++)
            {
                aux = aux + _bacObjects[i].FilterIDs[idx].ConversionIndex.ToString();
                if (_bacObjects[i].FilterIDs[idx].IsInverted)
                    aux = aux + ",1";
                else
                    aux = aux + ",0";

                if (idx != _bacObjects[i].FilterIDs.Count - 1)
                    aux = aux + ";";
            }
            subelement.InnerText = aux;
            element.AppendChild(subelement);

            //
            // Other variables
            //
            subelement = xDoc.CreateElement("Active");
            subelement.InnerText = _bacObjects[i].Active.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("Units");
            // Units are stored as a Value attribute holding the units' index rather than as
            // element text.
            subelement.SetAttribute("Value", _bacObjects[i].BacUnits.index.ToString());
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("COV");
            subelement.InnerText = _bacObjects[i].Cov.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("Relinquish");
            subelement.InnerText = _bacObjects[i].RelinquishDefault.ToString();
            element.AppendChild(subelement);
            subelement = xDoc.CreateElement("NumOfStates");
            subelement.InnerText = _bacObjects[i].StatesCount.ToString();
            element.AppendChild(subelement);

            //
            // Notification Classes
            //
            subelement = xDoc.CreateElement("NotificationClass");
            // All of the alarm and event settings are packed as attributes on a single
            // NotificationClass element, with the Id attribute holding the object's
            // NotificationIndex.
            subelement.SetAttribute("Id", _bacObjects[i].NotificationIndex.ToString());
            subelement.SetAttribute("AlarmNotify", _bacObjects[i].IsEvent.ToString());
            subelement.SetAttribute("TimeDelay", _bacObjects[i].NotificationTimeDelay.ToString());
            subelement.SetAttribute("EventEnable", _bacObjects[i].EventEnabled.ToString());
            subelement.SetAttribute("HighLimit", _bacObjects[i].HighLimit.ToString());
            subelement.SetAttribute("LowLimit", _bacObjects[i].LowLimit.ToString());
            subelement.SetAttribute("HighLimitEnabled", _bacObjects[i].HighLimitEnabled.ToString());
            subelement.SetAttribute("LowLimitEnabled", _bacObjects[i].LowLimitEnabled.ToString());
            subelement.SetAttribute("DeadBand", _bacObjects[i].DeadBand.ToString());
            subelement.SetAttribute("AlarmValueActive", _bacObjects[i].AlarmValueActive.ToString());
            subelement.SetAttribute("AlarmValuesId", _bacObjects[i].AlarmValuesId.ToString());
            subelement.SetAttribute("FaultValuesId", _bacObjects[i].FaultValuesId.ToString());
            // Both value lists are flattened by GetStringFromIntList, so [1, 3] becomes "1;3" and
            // an empty list becomes "".
            subelement.SetAttribute("AlarmValues", GetStringFromIntList(_bacObjects[i].AlarmValues));
            subelement.SetAttribute("FaultValues", GetStringFromIntList(_bacObjects[i].FaultValues));
            subelement.SetAttribute("FeedbackValue", _bacObjects[i].FeedbackValue.ToString());

            element.AppendChild(subelement);

            //
            // Characteristics of the object
            //

            subelement = xDoc.CreateElement("Virtual");
            // The three object flags are stored as attributes of one Virtual element, with
            // IsVirtual under the attribute name Status.
            subelement.SetAttribute("Status", _bacObjects[i].IsVirtual.ToString());
            subelement.SetAttribute("Fixed", _bacObjects[i].IsFixed.ToString());
            subelement.SetAttribute("General", _bacObjects[i].IsGeneral.ToString());
            element.AppendChild(subelement);

            // The element is returned detached; GetXMLProtocol appends it to the protocol node.
            return element;
        }
        //
        // Multistates look up table
        //
        internal XmlElement CreateMultiStateLUTNode(MultiStatesConfigObject statesObject,XmlDocument xDoc)
        {
            XmlElement element;
            XmlElement subElement;

            // The id and the element count go on the LUT element itself, and each state text
            // becomes a State child.
            element = xDoc.CreateElement("LUT");
            element.SetAttribute("id", statesObject.Index.ToString());
            element.SetAttribute("NumberOfElements", statesObject.ElementsCount.ToString());

            // The loop is bounded by ElementsCount rather than by the list length, so TextsList
            // must hold at least that many entries. Any extra texts are not written.
            for (int i = 0; i < statesObject.ElementsCount; i++)
            {
                subElement = xDoc.CreateElement("State");
                // The text is stored as an attribute; the XmlDocument escapes quotes and markup
                // characters when it is serialized.
                subElement.SetAttribute("Text", statesObject.TextsList[i]);
                element.AppendChild(subElement);
            }

            return element;
        }

        internal XmlElement CreateBinaryLUTNode(BinaryStatesConfigObject binaryState, XmlDocument xDoc)
        {
            XmlElement element;
            // A binary table has no children; its id and both texts are attributes on the LUT
            // element.
            element = xDoc.CreateElement("LUT");
            element.SetAttribute("id", binaryState.Index.ToString());
            element.SetAttribute("ActiveText", binaryState.ActiveText.ToString());
            element.SetAttribute("InactiveText", binaryState.InactiveText.ToString());
            return element;
        }

        internal XmlElement CreateMAPLUTNode(BACnetMAPState mapState, XmlDocument xDoc)
        {
            XmlElement element;
            XmlElement subElement;

            // A MAP table carries id, count and default state as attributes, and its values as
            // State children.
            element = xDoc.CreateElement("LUT");
            element.SetAttribute("id", mapState.index.ToString());
            element.SetAttribute("NumberOfElements", mapState.numberOfElements.ToString());
            element.SetAttribute("DefaultState", mapState.defaultState.ToString());

            // As with the multistate tables, numberOfElements bounds the loop, so values must have
            // at least that many entries.
            for (int i = 0; i < mapState.numberOfElements; i++)
            {
                subElement = xDoc.CreateElement("State");
                subElement.SetAttribute("Value", mapState.values[i].ToString());
                element.AppendChild(subElement);
            }

            return element;
        }

        internal XmlElement CreateNCNode(int i, XmlDocument xDoc)
        {
            // Builds a NotificationClassObject from _NCList[i], with its BACnet destinations
            // nested in a BACNetDestinations child.
            XmlElement element = xDoc.CreateElement("NotificationClassObject");
            XmlElement elementT = xDoc.CreateElement("Id");
            // The class's configID is stored under the element name Id.
            elementT.InnerText = _NCList[i].configID.ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("Name");
            elementT.InnerText = _NCList[i].name;
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("ObjectID");
            elementT.InnerText = _NCList[i].objectID.ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("TypeIndex");
            elementT.InnerText = ((int)_NCList[i].typeIndex).ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("BACInstance");
            elementT.InnerText = _NCList[i].bacInstance.ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("Priority");
            // The three priority values are joined with ';', so {10, 20, 30} is written as
            // "10;20;30".
            elementT.InnerText = GetPriorityString(_NCList[i].priority);
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("AckRequired");
            elementT.InnerText = _NCList[i].ackRequired.ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("BACNetDestinations");
            // Each destination is built by CreateDestinationNode in list order. An empty list
            // still writes an empty BACNetDestinations element.
            for (int j = 0; j < _NCList[i].bacDestinationArray.Count; j++)
            {
                XmlElement destination;
                destination = CreateDestinationNode(_NCList[i].bacDestinationArray[j], xDoc);
                elementT.AppendChild(destination);
            }
            element.AppendChild(elementT);

            return element;
        }

        /// <summary>
        /// Joins the integers with ';' without a leading or trailing separator, so [5] gives "5",
        /// [5, 6, 7] gives "5;6;7" and an empty list gives "".
        /// </summary>
        private string GetStringFromIntList(List<int> destList)
        {
            string tmpString = "";
            // b is true only until the first item is written; that first item replaces the empty
            // string instead of being preceded by ';'.
            bool b = true;
            foreach (int tmp in destList)
            {
                if (b)
                {
                    tmpString = tmp.ToString();
                    b = false;
                }
                else
                    tmpString = tmpString + ";" + tmp.ToString();
            }
            return tmpString;
        }

        private string GetPriorityString(int[] priority)
        {
            // Only the first three entries are read, so an array with fewer than three elements
            // throws IndexOutOfRangeException, and any entries past the third are ignored.
            return priority[0].ToString() + ";" + priority[1].ToString() + ";" + priority[2].ToString();
        }

        internal XmlElement CreateDestinationNode(BACnetDestination dest, XmlDocument xDoc)
        {

            // Writes one notification destination: its name, validity days and transitions, the
            // time window, the recipient identity and address, and the broadcast flags.
            XmlElement element = xDoc.CreateElement("BACnetDestinationObject");
            XmlElement aux;
            aux = xDoc.CreateElement("Name");
            aux.InnerText = dest.Name;
            element.AppendChild(aux);
            aux = xDoc.CreateElement("ValidDays");
            // ValidDays and Transitions are written through their own ToString.
            aux.InnerText = dest.ValidDays.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("Transitions");
            aux.InnerText = dest.Transitions.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("FromTime");
            // The invariant culture keeps '/' and ':' as the separators, as the reader expects,
            // whatever the machine's regional settings.
            aux.InnerText = dest.FromTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            element.AppendChild(aux);
            aux = xDoc.CreateElement("ToTime");
            // ToTime uses the same day-first pattern as FromTime, so both ends of the window can
            // be read back the same way.
            aux.InnerText = dest.ToTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientID");
            aux.InnerText = dest.RecipientID.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("ProcID");
            aux.InnerText = dest.ProcessID.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("IssueConfNotifications");
            aux.InnerText = dest.IssueConfirmedNotifications.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientIsAddress");
            // The recipient type is stored as its numeric value under the element name
            // RecipientIsAddress.
            aux.InnerText = ((int)dest.RecipientType).ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientInstance");
            aux.InnerText = dest.RecipientInstance.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("IssueConfNotifications");
            aux.InnerText = dest.IssueConfirmedNotifications.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientAddressMSTP");
            aux.InnerText = dest.RecipientAddressMSTP.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientAddressOther");
            // The raw address bytes are turned into text by TypeUtils.ByteArrayToString.
            aux.InnerText = TypeUtils.ByteArrayToString(dest.RecipientOtherAddress);
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientAddressIP");
            // The IP address is stored as the string held by the destination, with the port in a
            // separate element.
            aux.InnerText = dest.RecipientAddressIP;
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientAddressPort");
            aux.InnerText = dest.RecipientAddressPort.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("RecipientNetwork");
            aux.InnerText = dest.RecipientNetworkNumber.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("Broadcast");
            aux.InnerText = dest.IsBroadcast.ToString();
            element.AppendChild(aux);
            aux = xDoc.CreateElement("GlobalBroadcast");
            aux.InnerText = dest.IsGlobalBroadcast.ToString();
            element.AppendChild(aux);
            element.AppendChild(aux);

            return element;
        }

        internal XmlElement CreateCalendarNode(int i, XmlDocument xDoc)
        {
            // Builds a BACnetCalendarObject from _calendars[i], with its entries nested in a
            // CalendarEntries child.
            XmlElement element = xDoc.CreateElement("BACnetCalendarObject");
            XmlElement elementT = xDoc.CreateElement("Name");
            // Name is passed through ToString before it is stored.
            elementT.InnerText = _calendars[i].Name.ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("ObjectID");
            elementT.InnerText = _calendars[i].ObjectID.ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("TypeIndex");
            // As elsewhere, the type index is written as its numeric value.
            elementT.InnerText = ((int)_calendars[i].TypeIndex).ToString();
            element.AppendChild(elementT);

            elementT = xDoc.CreateElement("BACInstance");
            elementT.InnerText = _calendars[i].BacInstance.ToString();
            element.AppendChild(elementT);

            //
            // Entries
            //
            elementT = xDoc.CreateElement("CalendarEntries");
            // Entries are written in list order, and each one is built by CreateCalendarEntryNode.
            foreach (CalendarEntry calEntry in _calendars[i].CalEntries)
            {
                XmlElement destination;
                destination = CreateCalendarEntryNode(calEntry, xDoc);
                elementT.AppendChild(destination);
            }
            element.AppendChild(elementT);

            return element;
        }

        /// <summary>
        /// Writes the trend log at index i. The date fields use the same invariant pattern
        /// as the destination times.
        /// </summary>
        internal XmlElement CreateTrendLogNode(int i, XmlDocument xDoc)
        {
            XmlElement element = xDoc.CreateElement("TrendLogObject");
            XmlElement aux;

            //
            // Common fields
            //

            aux = xDoc.CreateElement("Name");
            // The trend log's common fields come first, followed by the log settings and then the
            // list of object ids.
            aux.InnerText = _trendLogs[i].Name.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("TypeIndex");
            aux.InnerText = ((int)_trendLogs[i].TypeIndex).ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("BACInstance");
            aux.InnerText = _trendLogs[i].BacInstance.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("Enabled");
            // Enabled and AlwaysValid are flags, so they are written as "True" or "False".
            aux.InnerText = _trendLogs[i].Enabled.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("ValidAlways");
            // AlwaysValid is written under the element name ValidAlways.
            aux.InnerText = _trendLogs[i].AlwaysValid.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("Interval");
            aux.InnerText = _trendLogs[i].Interval.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("COVIncrement");
            // The invariant culture keeps '.' as the decimal separator, so 0.5 is written as "0.5"
            // on any machine rather than "0,5".
            aux.InnerText = _trendLogs[i].CovIncrement.ToString(System.Globalization.CultureInfo.InvariantCulture);
            element.AppendChild(aux);

            aux = xDoc.CreateElement("Mode");
            // TrendMode is written through its ToString.
            aux.InnerText = _trendLogs[i].TrendMode.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("StartDateTime");
            // Invariant separators, as with FromTime.
            aux.InnerText = _trendLogs[i].StartTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            element.AppendChild(aux);

            aux = xDoc.CreateElement("StopDateTime");
            // The stop time uses the same pattern as the start time.
            aux.InnerText = _trendLogs[i].StopTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            element.AppendChild(aux);

            aux = xDoc.CreateElement("StopFull");
            // StopWhenFull is written under the element name StopFull.
            aux.InnerText = _trendLogs[i].StopWhenFull.ToString();
            element.AppendChild(aux);

            //
            // Objects list
            //

            aux = xDoc.CreateElement("ObjIds");
            // Each id in ObjectIdList becomes a child built by CreateObjectIdsNode; schedules use
            // the same helper for their own ObjIds.
            foreach(int objId in _trendLogs[i].ObjectIdList)
            {
                XmlElement objElement;
                objElement = CreateObjectIdsNode(objId, xDoc);
                aux.AppendChild(objElement);
            }
            element.AppendChild(aux);

            return element;
        }

        internal XmlElement CreateSchedulerNode(int i, XmlDocument xDoc)
        {
            // Builds a BACnetSchedulerObject from _schedules[i]: the common fields, the effective
            // dates, the weekly schedule, the exception events and the controlled object ids.
            XmlElement element = xDoc.CreateElement("BACnetSchedulerObject");
            XmlElement aux;

            //
            // Common fields
            //
            aux = xDoc.CreateElement("Name");
            aux.InnerText = _schedules[i].Name.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("ObjectID");
            aux.InnerText = _schedules[i].ObjectID.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("TypeIndex");
            aux.InnerText = ((int)_schedules[i].TypeIndex).ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("BACInstance");
            aux.InnerText = _schedules[i].BacInstance.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("ObjectType");
            // The schedule's ValueType is stored under the element name ObjectType.
            aux.InnerText = _schedules[i].ValueType.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("Priority");
            aux.InnerText = _schedules[i].Priority.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("DefaultValue");
            // ScheduleDefault is written through its ToString under the element name DefaultValue.
            aux.InnerText = _schedules[i].ScheduleDefault.ToString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("EffectiveDateFrom");
            // Both effective dates are formatted by ToDefString, not by the fixed pattern that
            // trend logs and destinations use.
            aux.InnerText = _schedules[i].EffectiveFrom.ToDefString();
            element.AppendChild(aux);

            aux = xDoc.CreateElement("EffectiveDateTo");
            aux.InnerText = _schedules[i].EffectiveTo.ToDefString();
            element.AppendChild(aux);

            // The WeeklyScheduler element comes back from the helper ready-built, so it is
            // appended as is, without a wrapper.
            aux = CreateWeeklyScheduleNode(xDoc, _schedules[i].WeekSchedule);
            element.AppendChild(aux);

            aux = xDoc.CreateElement("Exceptions");
            // Each exception event is built by CreateExceptionNode in list order. An empty list
            // still writes an empty Exceptions element.
            foreach(BacExceptionEvent exception in _schedules[i].ExceptionEventList)
            {
                XmlElement exceptionElement;
                exceptionElement = CreateExceptionNode(exception, xDoc);
                aux.AppendChild(exceptionElement);
            }
            element.AppendChild(aux);

            aux = xDoc.CreateElement("ObjIds");
            // The controlled object ids are written the same way as a trend log's ObjIds.
            foreach (int objId in _schedules[i].ObjIds)
            {
                XmlElement objIdElement;
                objIdElement = CreateObjectIdsNode(objId, xDoc);
                aux.AppendChild(objIdElement);
            }
            element.AppendChild(aux);

            return element;
        }

        /// <summary>
        /// WeekTimeValues is read at indexes 0 to 6, mapped to Monday through Sunday, so it must
        /// hold at least seven day lists. Each day's time values are written in list order.
        /// </summary>
        private XmlElement CreateWeeklyScheduleNode(XmlDocument xDoc, BacWeeklySchedule weekScheduler)
        {
            XmlElement element = xDoc.CreateElement("WeeklyScheduler");
            XmlElement day;

            day = xDoc.CreateElement("Monday");
            // Index 0 is written as Monday, so the day order in WeekTimeValues must start on
            // Monday.
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[0])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            day = xDoc.CreateElement("Tuesday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[1])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            day = xDoc.CreateElement("Wednesday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[2])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            day = xDoc.CreateElement("Thursday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[3])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            day = xDoc.CreateElement("Friday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[4])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            day = xDoc.CreateElement("Saturday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[5])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            day = xDoc.CreateElement("Sunday");
            // Index 6 is Sunday, the last day read; any entries beyond it are not written.
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[6])
            {
                XmlElement valueElement;
                valueElement = CreateTimeValueNode(timeValue, xDoc);
                day.AppendChild(valueElement);
            }
            element.AppendChild(day);

            return element;
        }

        private XmlElement CreateTimeValueNode(BacTimeValue timeValue, XmlDocument xDoc)
        {
            // Every time value gets all nine children, so the element layout is the same whether
            // or not the entry has an end time.
            XmlElement element = xDoc.CreateElement("TimeValue");
            XmlElement subElement;

            subElement = xDoc.CreateElement("HasEndTime");
            // The end fields below are written whatever HasEndTime holds; this flag is the only
            // thing in the element that records whether they apply.
            subElement.InnerText = timeValue.HasEndTime.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("StartHour");
            subElement.InnerText = timeValue.StartHour.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("StartMinute");
            subElement.InnerText = timeValue.StartMinute.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("StartSecond");
            subElement.InnerText = timeValue.StartSecond.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("EndHour");
            // The Finish* values are written under the element names EndHour, EndMinute and
            // EndSecond.
            subElement.InnerText = timeValue.FinishHour.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("EndMinute");
            subElement.InnerText = timeValue.FinishMinute.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("EndSecond");
            subElement.InnerText = timeValue.FinishSecond.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("DayOfWeek");
            // WeekDay is stored inside each time value as well as being implied by the day element
            // that contains it.
            subElement.InnerText = timeValue.WeekDay.ToString();
            element.AppendChild(subElement);

            subElement = xDoc.CreateElement("Value");
            // Value is written through its ToString, so its text form depends on the value's own
            // type.
            subElement.InnerText = timeValue.Value.ToString();
            element.AppendChild(subElement);

            return element;
        }
    }
}
