/*
 * Turns the BACnet configuration held in this class's lists into XML elements, creates new server
 * objects with derived defaults, and compacts lookup tables before export. Each Create…Node method
 * reads one entry by index or takes one item, and builds an element through the caller's
 * XmlDocument. It hands nested parts to smaller builders for destinations, weekly schedules, time
 * values, exceptions, calendar entries and object ids. CreateStatesTable and
 * CreateAlarmFaultTables rebuild shared tables and rewrite the lookup indexes stored in
 * _enabledBacObjects and _errorSignals in place. ParseBDTTables reads back the attribute layout
 * that CreateBDTNode writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace QuameTix
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Builds a NotificationClassObject element from the entry at index i of _NCList, so i must
        /// be a valid index. The returned element is created through xDoc but not inserted, so the
        /// caller attaches it. typeIndex is written as its integer value rather than a name, and
        /// priority goes through GetPriorityString.
        /// </summary>
        internal XmlElement CreateNCNode(int i, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("NotificationClassObject");
            XmlElement elt;

            elt = xDoc.CreateElement("Id");
            elt.InnerText = _NCList[i].configID.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Name");
            elt.InnerText = _NCList[i].name;
            root.AppendChild(elt);
           
            elt = xDoc.CreateElement("ObjectID");
            elt.InnerText = _NCList[i].objectID.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("TypeIndex");
            elt.InnerText = ((int)_NCList[i].typeIndex).ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("BACInstance");
            elt.InnerText = _NCList[i].bacInstance.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Priority");
            elt.InnerText = GetPriorityString(_NCList[i].priority);
            root.AppendChild(elt);

            elt = xDoc.CreateElement("AckRequired");
            elt.InnerText = _NCList[i].ackRequired.ToString();
            root.AppendChild(elt);

            // Destinations are written in list order, one BACnetDestinationObject child each; an
            // empty list still yields an empty BACNetDestinations element.
            elt = xDoc.CreateElement("BACNetDestinations");
            for (int j = 0; j < _NCList[i].bacDestinationArray.Count;j++ )
            {
                XmlElement xDest = CreateDestinationNode(_NCList[i].bacDestinationArray[j],xDoc);
                elt.AppendChild(xDest);
            }
            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Joins the values with ";" and leaves no trailing separator, e.g. [4, 7, 9] gives
        /// "4;7;9", [4] gives "4" and an empty list gives "".
        /// </summary>
        private string GetStringFromIntList(List<int> destList)
        {
            string retVal = "";
            bool first = true;
            foreach(int value in destList)
            {
                if (first)
                {
                    retVal = value.ToString();
                    first = false;
                }
                else
                {
                    retVal += ";" + value.ToString();
                }
            }
            return retVal;
        }

        /// <summary>
        /// The array needs at least three elements, or indexing throws IndexOutOfRangeException.
        /// Only the first three are written, e.g. {3, 5, 8} becomes "3;5;8", and any further
        /// elements are dropped.
        /// </summary>
        private string GetPriorityString(int[] priority)
        {
            return priority[0].ToString() + ";" + priority[1].ToString() + ";" + priority[2].ToString();
        }

        /// <summary>
        /// Writes one notification destination as child elements, each holding its value's ToString
        /// text. addressRecipient is cast to int, so the number rather than a name is stored.
        /// </summary>
        internal XmlElement CreateDestinationNode(BACnetDestination dest, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("BACnetDestinationObject");
            XmlElement elt;

            elt = xDoc.CreateElement("Name");
            elt.InnerText = dest.name;
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ValidDays");
            elt.InnerText = dest.validDays.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Transitions");
            elt.InnerText = dest.transitions.ToString();
            root.AppendChild(elt);

            // The pattern puts the day before the month, uses a four-digit year and a 24-hour
            // clock with seconds; ToTime below uses the same pattern.
            elt = xDoc.CreateElement("FromTime");
            // The invariant culture keeps "/" and ":" as the separators, as the reader expects,
            // whatever the machine's regional settings.
            elt.InnerText = dest.fromTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ToTime");
            elt.InnerText = dest.toTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            root.AppendChild(elt);

            elt = xDoc.CreateElement("RecipientID");
            elt.InnerText = dest.recipiendId.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ProcID");
            elt.InnerText = dest.procID.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("IssueConfNotifications");
            elt.InnerText = dest.issueConfirmedNotifications.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("RecipientIsAddress");
            elt.InnerText = ((int)dest.addressRecipient).ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("RecipientInstance");
            elt.InnerText = dest.recipientInstance.ToString(); 
            root.AppendChild(elt);

            elt = xDoc.CreateElement("IssueConfNotifications");
            elt.InnerText = dest.issueConfirmedNotifications.ToString();
            root.AppendChild(elt);

            // The MSTP and IP address strings and the port are written whatever RecipientIsAddress
            // holds, so every destination element carries the same set of fields.
            elt = xDoc.CreateElement("RecipientAddressMSTP");
            elt.InnerText = dest.recipientAddressMSTP;
            root.AppendChild(elt);

            elt = xDoc.CreateElement("RecipientAddressIP");
            elt.InnerText = dest.recipientAddressIP;
            root.AppendChild(elt);

            elt = xDoc.CreateElement("RecipientAddressPort");
            elt.InnerText = dest.recipientAddressPort.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("RecipientNetwork");
            elt.InnerText = dest.recipientNetworkNumber.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Broadcast");
            elt.InnerText = dest.broadcast.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("GlobalBroadcast");
            elt.InnerText = dest.globalBroadcast.ToString();
            root.AppendChild(elt);

            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Builds a BACnetCalendarObject element from _calendars[i], so i must be a valid index.
        /// name is passed through ToString, and a null reference there throws
        /// NullReferenceException.
        /// </summary>
        internal XmlElement CreateCalendarNode(int i, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("BACnetCalendarObject");
            XmlElement elt;

            elt = xDoc.CreateElement("Name");
            elt.InnerText = _calendars[i].name.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ObjectID");
            elt.InnerText = _calendars[i].objectID.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("TypeIndex");
            elt.InnerText = ((int)_calendars[i].typeIndex).ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("BACInstance");
            elt.InnerText = _calendars[i].bacInstance.ToString();
            root.AppendChild(elt);

            // Each CalendarEntry becomes a nested CalendarEntry element in list order; a calendar
            // with no entries gets an empty CalendarEntries element.
            elt = xDoc.CreateElement("CalendarEntries");

            foreach(CalendarEntry entry in _calendars[i].calEntries)
            {
                XmlElement calEntry = CreateCalendarEntryNode(entry, xDoc);
                elt.AppendChild(calEntry);
            }
            
            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Builds a TrendLogObject element from _trendLogs[i]. Unlike the notification class,
        /// calendar and scheduler builders, it writes no ObjectID element.
        /// </summary>
        internal XmlElement CreateTrendLogNode(int i, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("TrendLogObject");
            XmlElement elt;

            elt = xDoc.CreateElement("Name");
            elt.InnerText = _trendLogs[i].name.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("TypeIndex");
            elt.InnerText = ((int)_trendLogs[i].typeIndex).ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("BACInstance");
            elt.InnerText = _trendLogs[i].bacInstance.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Enabled");
            elt.InnerText = _trendLogs[i].enabled.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ValidAlways");
            elt.InnerText = _trendLogs[i].validAlways.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Interval");
            elt.InnerText = _trendLogs[i].interval.ToString();
            root.AppendChild(elt);

            // The invariant culture keeps the number's text the same whatever the machine's
            // regional settings.
            elt = xDoc.CreateElement("COVIncrement");
            elt.InnerText = _trendLogs[i].COVIncrement.ToString(System.Globalization.CultureInfo.InvariantCulture);
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Mode");
            elt.InnerText = _trendLogs[i].trendMode.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("StartDateTime");
            // Same format and invariant culture as the destination times.
            elt.InnerText = _trendLogs[i].startTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            root.AppendChild(elt);

            elt = xDoc.CreateElement("StopDateTime");
            elt.InnerText = _trendLogs[i].stopTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            root.AppendChild(elt);

            elt = xDoc.CreateElement("StopFull");
            elt.InnerText = _trendLogs[i].stopFull.ToString();
            root.AppendChild(elt);

            // Each id in objIds becomes a bare Id child through CreateObjectIdsNode, in list
            // order.
            elt = xDoc.CreateElement("ObjIds");

            foreach (int id in _trendLogs[i].objIds)
            {
                XmlElement objectId = CreateObjectIdsNode(id,xDoc);
                elt.AppendChild(objectId);
            }

            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Builds a BACnetSchedulerObject element from _schedulers[i]. The scalar fields come
        /// first, then the WeeklyScheduler element, then Exceptions and ObjIds, each built by the
        /// helpers below.
        /// </summary>
        internal XmlElement CreateSchedulerNode(int i, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("BACnetSchedulerObject");
            XmlElement elt;

            elt = xDoc.CreateElement("Name");
            elt.InnerText = _schedulers[i].name.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ObjectID");
            elt.InnerText = _schedulers[i].objectID.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("TypeIndex");
            elt.InnerText = ((int)_schedulers[i].typeIndex).ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("BACInstance");
            elt.InnerText = _schedulers[i].bacInstance.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ObjectType");
            elt.InnerText = _schedulers[i].valueType.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Priority");
            elt.InnerText = _schedulers[i].priority.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("DefaultValue");
            elt.InnerText = _schedulers[i].schedulerDefault.ToString();
            root.AppendChild(elt);

            // Effective dates go through the value's own ToDefString rather than the dd/MM/yyyy
            // pattern used for the DateTime fields elsewhere in this file.
            elt = xDoc.CreateElement("EffectiveDateFrom");
            elt.InnerText = _schedulers[i].effectiveFrom.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("EffectiveDateTo");
            elt.InnerText = _schedulers[i].effectiveTo.ToDefString();
            root.AppendChild(elt);

            // The weekly schedule is appended straight under the scheduler element, with no
            // wrapper, between the effective dates and Exceptions.
            XmlElement wk = CreateWeeklyScheduleNode(xDoc, _schedulers[i].weekSchedule);
            root.AppendChild(wk);

            elt = xDoc.CreateElement("Exceptions");
            foreach (ExceptionEvent exc in _schedulers[i].exceptionEventList)
            {
                XmlElement ex = CreateExceptionNode(exc, xDoc);
                elt.AppendChild(ex);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("ObjIds");

            foreach (int id in _schedulers[i].objIds)
            {
                XmlElement objectId = CreateObjectIdsNode(id, xDoc);
                elt.AppendChild(objectId);
            }

            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Positions 0 to 6 of weekTimeValues map to Monday through Sunday, so the collection must
        /// hold seven day lists with Monday first; indexing past its end throws. An empty day list
        /// still produces its day element, so all seven day elements appear every time.
        /// </summary>
        private XmlElement CreateWeeklyScheduleNode(XmlDocument xDoc, WeeklyScheduler weekScheduler)
        {
            XmlElement root = xDoc.CreateElement("WeeklyScheduler");
            XmlElement elt;

            elt = xDoc.CreateElement("Monday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[0])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Tuesday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[1])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Wednesday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[2])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Thursday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[3])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Friday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[4])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Saturday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[5])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Sunday");
            foreach (TimeValue val in weekScheduler.weekTimeValues[6])
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Writes every field of a time value. The end hour, minute and second are written even
        /// when hasEndTime is false, so each TimeValue element has the same shape.
        /// </summary>
        private XmlElement CreateTimeValueNode(TimeValue timeValue, XmlDocument xDoc)
        {
            XmlElement root = xDoc.CreateElement("TimeValue");
            XmlElement elt;

            elt = xDoc.CreateElement("HasEndTime");
            elt.InnerText = timeValue.hasEndTime.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("StartHour");
            elt.InnerText = timeValue.startHour.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("StartMinute");
            elt.InnerText = timeValue.startMinute.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("StartSecond");
            elt.InnerText = timeValue.startSecond.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("EndHour");
            elt.InnerText = timeValue.endHour.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("EndMinute");
            elt.InnerText = timeValue.endMinute.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("EndSecond");
            elt.InnerText = timeValue.endSecond.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("DayOfWeek");
            elt.InnerText = timeValue.weekDay.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Value");
            elt.InnerText = timeValue.value.ToString();
            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Builds an Exception element. type is cast to int, and all three date fields plus the
        /// week and month fields are written whatever the type, each date through ToDefString.
        /// </summary>
        private XmlElement CreateExceptionNode(ExceptionEvent exc, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("Exception");
            XmlElement elt;

            elt = xDoc.CreateElement("Name");
            elt.InnerText = exc.name.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Id");
            elt.InnerText = exc.id.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Type");
            elt.InnerText = ((int)exc.type).ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Date");
            elt.InnerText = exc.date.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("DateFrom");
            elt.InnerText = exc.dateFrom.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("DateTo");
            elt.InnerText = exc.dateTo.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("WeekDay");
            elt.InnerText = exc.weekDay.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("WeekMonth");
            elt.InnerText = exc.weekMonth.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Month");
            elt.InnerText = exc.month.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("CalendarID");
            elt.InnerText = exc.calendarID.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Priority");
            elt.InnerText = exc.exceptionPriority.ToString();
            root.AppendChild(elt);

            // The exception's own time values are nested with the same TimeValue builder the
            // weekly schedule uses.
            elt = xDoc.CreateElement("TimeValues");

            foreach (TimeValue val in exc.timeValues)
            {
                XmlElement timeVal = CreateTimeValueNode(val, xDoc);
                elt.AppendChild(timeVal);
            }
            root.AppendChild(elt);

            return root;
        }

        /// <summary>
        /// Wraps one integer as an Id element, e.g. 42 becomes an Id element with text "42"; trend
        /// logs and schedulers both list their object ids this way.
        /// </summary>
        private XmlElement CreateObjectIdsNode(int id, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("Id");
            root.InnerText = id.ToString();
            return root;
        }

        /// <summary>
        /// entry.type is written through its own ToString, unlike the int casts used for TypeIndex
        /// and the exception Type. All date and recurrence fields are written regardless of the
        /// entry type.
        /// </summary>
        private XmlElement CreateCalendarEntryNode(CalendarEntry entry, XmlDocument xDoc)
        {
            // Make the root node
            XmlElement root = xDoc.CreateElement("CalendarEntry");
            XmlElement elt;

            elt = xDoc.CreateElement("Type");
            elt.InnerText = entry.type.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Description");
            elt.InnerText = entry.description.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Date");
            elt.InnerText = entry.date.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("DateFrom");
            elt.InnerText = entry.dateFrom.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("DateTo");
            elt.InnerText = entry.dateTo.ToDefString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("Month");
            elt.InnerText = entry.month.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("WeekMonth");
            elt.InnerText = entry.weekMonth.ToString();
            root.AppendChild(elt);

            elt = xDoc.CreateElement("WeekDay");
            elt.InnerText = entry.weekDay.ToString();
            root.AppendChild(elt);
           
            return root;
        }
        /// <summary>
        /// Fills a new BACNetSrvObject from the arguments and derived defaults, then appends it to
        /// _bacObjects; nothing is returned, so callers find it through that list. bacInstance must
        /// be settled before objectID and prefix, because both are built from it.
        /// </summary>
        public void CreateBacNetObject(string bacName, BACNetType type, bool active, int units, int stateIndex, int mapIndex,  string nc, int idxConfig, int idxExternal, bool isVirtual, bool isFixed, int bacInstance = -1, int numOfStates = -1, bool isGeneral = false, string description = "", int conversionID = -1, bool conversionInverted = false)
        {
            BACNetSrvObject bacObject = new BACNetSrvObject();  // set default values
            // configID and externalID are cast to short, so arguments outside the short range wrap
            // instead of being rejected.
            bacObject.configID = (short)idxConfig;
            bacObject.externalID = (short)idxExternal;
            bacObject.typeIndex = type;
            bacObject.active = active;
            bacObject.units = JalvirixBACnet.GetUnitsFromIndex(units);
            // The requested instance (-1 by default) and the current _bacObjects go to
            // GetNextBACInstance; objectID is then derived from the type and the instance it
            // returns.
            bacObject.bacInstance = JalvirixBACnet.GetNextBACInstance(bacInstance, bacObject.typeIndex, _bacObjects);
            bacObject.objectID = JalvirixBACnet.GetObjectID(bacObject.typeIndex, bacObject.bacInstance);
            // A stateIndex of 255 is stored as -1, which matches no state table: the numOfStates
            // choice below and CreateStatesTable both depend on that.
            bacObject.lutIndex = stateIndex;
            if (bacObject.lutIndex == 255)
                bacObject.lutIndex = -1;
            bacObject.mapIndex = mapIndex;
            // Binary and multistate objects get cov -1, every other type gets 0.
            if (JalvirixBACnet.ObjectIsBinary(bacObject) || JalvirixBACnet.ObjectIsMultistate(bacObject))
                bacObject.cov = -1;
            else
                bacObject.cov = 0;
            // The nested if/else has no braces, so the inner else pairs with the multistate test.
            // Output multistate objects get 1, other outputs get 0, and non-outputs get -1.
            if (JalvirixBACnet.ObjectIsOutput(bacObject))
                if (JalvirixBACnet.ObjectIsMultistate(bacObject))
                    bacObject.relinquishDefault = 1;
                else
                    bacObject.relinquishDefault = 0;
            else
                bacObject.relinquishDefault = -1;
            // The caller's numOfStates is kept unless it is -1 for a multistate object. Then
            // lutIndex -1 gives 65535, and a lutIndex within _multiStateValues takes that table's
            // numberOfElements. The lutIndex -1 branch must stay first, since
            // _multiStateValues[-1] would throw. Example: lutIndex 2 with four tables copies table
            // 2's count; lutIndex 6 with four tables falls through and stays -1.
            if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(bacObject) && bacObject.lutIndex == -1)
                bacObject.numOfStates = 65535;
            else if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(bacObject) && _multiStateValues.Count > bacObject.lutIndex)
                bacObject.numOfStates = _multiStateValues[bacObject.lutIndex].numberOfElements;
            else
                bacObject.numOfStates = numOfStates;
            // For a type string T and instance 12 the prefix is "T_12_".
            bacObject.prefix = JalvirixBACnet.GetStringFromBacType(type) + "_" + bacObject.bacInstance + "_";
            // Only an exact empty string gets the generated "New Object_" plus objectsCount name;
            // a null bacName is not equal to "" and is stored as null.
            if (bacName == "")
                bacObject.name = "New Object_" + objectsCount;
            else
                bacObject.name = bacName;
            bacObject.description = description;
            // The object starts with nc -1, meaning no notification class, and with fresh empty
            // alarm, fault, filter and operation lists, so each list can be appended to straight
            // away.
            bacObject.nc = -1;
            bacObject.alarmValues = new List<int>();
            bacObject.faultValues = new List<int>();
            bacObject.eventEnable = 224;
            bacObject.filterIDs = new List<ConversionID>();
            bacObject.operationIDs = new List<ConversionID>();
            // A conversionID of -1 adds nothing; any other value adds one operationIDs entry, cast
            // to short, with its inversion flag. The conversionID field itself is set to 255 in
            // both cases.
            if (conversionID != -1)
            {
                ConversionID cID = new ConversionID();
                cID.id = (short)conversionID;
                cID.isInverted = conversionInverted;
                bacObject.operationIDs.Add(cID);
            }
            bacObject.conversionID = 255;
            bacObject.isVirtual = isVirtual;
            bacObject.isFixed = isFixed;
            bacObject.isGeneral = isGeneral;
            
            // The object is added only after every field is set, and later calls pass this same
            // list to GetNextBACInstance.
            _bacObjects.Add(bacObject);
        }
        /// <summary>
        /// Writes one BDT entry as five attributes rather than child elements. ParseBDTTables reads
        /// the same five names; bool.ToString gives "True" or "False", which Convert.ToBoolean
        /// accepts. fixedBDT is not written, because the parser derives it from position.
        /// </summary>
        internal XmlElement CreateBDTNode(int i, XmlDocument xDoc)
        {
            XmlElement xeBDT = xDoc.CreateElement("BDTObject");
            xeBDT.SetAttribute("Enabled", _BDTTable[i].isEnabled.ToString());
            xeBDT.SetAttribute("IP", _BDTTable[i].ipAddress);
            xeBDT.SetAttribute("Port", _BDTTable[i].port.ToString());
            xeBDT.SetAttribute("Mask", _BDTTable[i].mask);
            xeBDT.SetAttribute("Description", _BDTTable[i].description);
            
            return xeBDT;
        }

        /// <summary>
        /// Null gives "2: AV", text starting with the character 1 gives "5: BV", and anything else
        /// gives "2: AV". For example "1.001" gives BV and "9.001" gives AV; "14.x" also starts
        /// with 1 and so gives BV.
        /// </summary>
        internal string GetTypeFromKNXEIS(object DPT)
        {
            if (DPT == null)
                return "2: AV";
            if (DPT != null && DPT.ToString().StartsWith("1"))
                return "5: BV";
            return "2: AV";
        }
        /// <summary>
        /// Keeps only the multistate and binary state tables referenced by _enabledBacObjects or
        /// _errorSignals, then rewrites each object's lutIndex into one shared compacted index
        /// space. Kept multistate tables take 0 to M-1 and kept binary tables start at M. Because
        /// lutIndex is rewritten in place, a second run on the same lists would remap indexes that
        /// are already remapped.
        /// </summary>
        internal void CreateStatesTable()
        {
            //STATES
            List<int> _selectedIndex = new List<int>();
            _enabledmultiStateValues = new List<MultiStatesConfigObject>();
            _enabledBinaryStateValues = new List<BinaryStatesConfigObject>();

            // A table is kept if an enabled multistate object uses it. Error signals are checked
            // only when none did, and break stops at the first hit, so each index is added at most
            // once and _selectedIndex stays in ascending order.
            for (int index = 0; index < _multiStateValues.Count; index++)
            {
                bool needed = false;
                for (int i = 0; i < _enabledBacObjects.Count; i++)
                {
                    if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[i]) && _enabledBacObjects[i].lutIndex == index)
                    {
                        _selectedIndex.Add(index);
                        needed = true;
                        break;
                    }
                }
                if (!needed)
                {
                    for (int i = 0; i < _errorSignals.Count; i++)
                    {
                        if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[i]) && _errorSignals[i].lutIndex == index)
                        {
                            _selectedIndex.Add(index);
                            needed = true;
                            break;
                        }
                    }
                }
            }

            // The compacted list follows _selectedIndex, so kept tables keep their relative order.
            foreach (int index in _selectedIndex)
                _enabledmultiStateValues.Add(_multiStateValues[index]);

            // Example: with four multistate tables and only 1 and 3 in use, _selectedIndex is [1,
            // 3]; an object with lutIndex 3 becomes 1 and one with lutIndex 1 becomes 0. Objects
            // with lutIndex -1 never match.
            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                if (_selectedIndex.Contains(_enabledBacObjects[i].lutIndex))
                {
                    BACNetSrvObject objectEdit = _enabledBacObjects[i];
                    // The multistate test is needed because a binary object's lutIndex points into
                    // the binary tables and can equal a selected multistate index.
                    if (JalvirixBACnet.ObjectIsMultistate(objectEdit))
                    {
                        objectEdit.lutIndex = _selectedIndex.IndexOf(_enabledBacObjects[i].lutIndex);
                        _enabledBacObjects[i] = objectEdit;
                    }
                }
            }
            // Error signals are remapped the same way, so they index the same compacted multistate
            // list as the enabled objects.
            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (_selectedIndex.Contains(_errorSignals[i].lutIndex))
                {
                    BACNetSrvObject objectEdit = _errorSignals[i];
                    if (JalvirixBACnet.ObjectIsMultistate(objectEdit))
                    {
                        objectEdit.lutIndex = _selectedIndex.IndexOf(_errorSignals[i].lutIndex);
                        _errorSignals[i] = objectEdit;
                    }
                }
            }


            // _selectedIndex is reused for the binary pass. arrayOffset holds the number of kept
            // multistate tables, so binary tables are numbered after them.
            _selectedIndex.Clear();
            int arrayOffset = _enabledmultiStateValues.Count;

            // Binary tables are chosen by the same rule. Multistate objects already remapped above
            // do not interfere, because each test here requires ObjectIsBinary.
            for (int index = 0; index < _binaryStateValues.Count; index++)
            {
                bool needed = false;
                for (int i = 0; i < _enabledBacObjects.Count; i++)
                {
                    if (JalvirixBACnet.ObjectIsBinary(_enabledBacObjects[i]) && _enabledBacObjects[i].lutIndex == index)
                    {
                        _selectedIndex.Add(index);
                        needed = true;
                        break;
                    }
                }
                if (!needed)
                {
                    for (int i = 0; i < _errorSignals.Count; i++)
                    {
                        if (JalvirixBACnet.ObjectIsBinary(_errorSignals[i]) && _errorSignals[i].lutIndex == index)
                        {
                            _selectedIndex.Add(index);
                            needed = true;
                            break;
                        }
                    }
                }
            }

            foreach (int index in _selectedIndex)
                _enabledBinaryStateValues.Add(_binaryStateValues[index]);

            // Example: with two multistate tables kept and binary indexes [0, 4] selected, an
            // object with binary lutIndex 4 becomes 1 + 2 = 3.
            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                if (_selectedIndex.Contains(_enabledBacObjects[i].lutIndex))
                {
                    BACNetSrvObject objectEdit = _enabledBacObjects[i];
                    // The binary test matters here too: a multistate object's new lutIndex from
                    // the first pass can equal a selected binary index.
                    if (JalvirixBACnet.ObjectIsBinary(objectEdit))
                    {
                        objectEdit.lutIndex = _selectedIndex.IndexOf(_enabledBacObjects[i].lutIndex) + arrayOffset;
                        _enabledBacObjects[i] = objectEdit;

                    }
                }
            }

            // Error signals get the same offset, so binary lookups from both lists land on the
            // same entries.
            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (_selectedIndex.Contains(_errorSignals[i].lutIndex))
                {
                    BACNetSrvObject objectEdit = _errorSignals[i];
                    if (JalvirixBACnet.ObjectIsBinary(objectEdit))
                    {
                        objectEdit.lutIndex = _selectedIndex.IndexOf(_errorSignals[i].lutIndex) + arrayOffset;
                        _errorSignals[i] = objectEdit;

                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds _alarmValues and _faultValues from empty. For each multistate object with a
        /// notification class (nc not -1), in both enabled objects and error signals, it stores the
        /// index of its alarm and fault lists in those tables. Objects that fail either test keep
        /// whatever ids they already had.
        /// </summary>
        internal void CreateAlarmFaultTables()
        {
            _alarmValues = new List<string>();
            _faultValues = new List<string>();

            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[i]) && _enabledBacObjects[i].nc != -1)
                {
                    BACNetSrvObject bacObectEdit = _enabledBacObjects[i];
                    // Alarm and fault lists are looked up in separate tables, so an object's two
                    // ids are numbered independently.
                    bacObectEdit.alarmValuesId = UpdateAlarmTable(bacObectEdit.alarmValues);
                    bacObectEdit.faultValuesId = UpdateFaultTable(bacObectEdit.faultValues);
                    _enabledBacObjects[i] = bacObectEdit;
                }
            }
            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[i]) && _errorSignals[i].nc != -1)
                {
                    BACNetSrvObject bacObectEdit = _errorSignals[i];
                    bacObectEdit.alarmValuesId = UpdateAlarmTable(bacObectEdit.alarmValues);
                    bacObectEdit.faultValuesId = UpdateFaultTable(bacObectEdit.faultValues);
                    _errorSignals[i] = bacObectEdit;
                }
            }

        }
        /// <summary>
        /// Joins the alarm values into a key such as "2;5", then returns the index of an equal
        /// string already in _alarmValues or appends the key. Example: [2, 5] gets 0, then [3] gets
        /// 1, then [2, 5] again gets 0. An empty list gives the key "", which is stored and shared
        /// like any other.
        /// </summary>
        private int UpdateAlarmTable(List<int> alarmValues)
        {
            string currentTransStr = "";
            int id = -1;
            bool start = true;

            foreach (int index in alarmValues)
            {
                if (start)
                {
                    currentTransStr = index.ToString();
                    start = false;
                }
                else
                    currentTransStr += ";" + index.ToString();
            }
            //search if already exists
            for (int i = 0; i < _alarmValues.Count; i++)
            {
                // The loop does not break, but keys are only appended when absent, so at most one
                // entry can match.
                if (currentTransStr == _alarmValues[i])
                    id = (int)i;
            }
            if (id == -1)
            {
                _alarmValues.Add(currentTransStr);
                id = _alarmValues.Count - 1;
            }
            return id;
        }

        /// <summary>
        /// Works like UpdateAlarmTable on _faultValues. The same value list can get different ids
        /// in the two tables.
        /// </summary>
        private int UpdateFaultTable(List<int> faultValues)
        {
            string currentTransStr = "";
            int id = -1;
            bool start = true;

            foreach (int index in faultValues)
            {
                if (start)
                {
                    currentTransStr = index.ToString();
                    start = false;
                }
                else
                    currentTransStr += ";" + index.ToString();
            }
            //search if already exists
            for (int i = 0; i < _faultValues.Count; i++)
            {
                if (currentTransStr == _faultValues[i])
                    id = (int)i;
            }
            if (id == -1)
            {
                _faultValues.Add(currentTransStr);
                id = _faultValues.Count - 1;
            }
            return id;
        }
        /// <summary>
        /// Replaces _BDTTable with entries read from the BDTObject children of auxNode, in document
        /// order. The table is cleared first, so an entry that throws leaves only the entries read
        /// before it.
        /// </summary>
        internal void ParseBDTTables(XmlNode auxNode)
        {
            _BDTTable.Clear();
      
            foreach (XmlNode bdtNode in auxNode.SelectNodes("BDTObject"))
            {
                BDTObject bdtObj = new BDTObject();
                // SelectNodes runs again on each pass and its first node is compared by reference
                // with the current node, so only the first BDTObject is marked fixed.
                if (auxNode.SelectNodes("BDTObject")[0] == bdtNode) //First BDT
                    bdtObj.fixedBDT = true;
                else
                    bdtObj.fixedBDT = false;
                // Each attribute must be present; a missing one makes Attributes[...] null and
                // .Value throws NullReferenceException. Enabled must parse as True or False in any
                // case and Port as an integer, otherwise Convert throws FormatException.
                bdtObj.isEnabled = Convert.ToBoolean(bdtNode.Attributes["Enabled"].Value);
                bdtObj.ipAddress = bdtNode.Attributes["IP"].Value.ToString();
                bdtObj.port = Convert.ToInt32(bdtNode.Attributes["Port"].Value);
                bdtObj.mask = bdtNode.Attributes["Mask"].Value.ToString();
                bdtObj.description = bdtNode.Attributes["Description"].Value.ToString();
                
                _BDTTable.Add(bdtObj);
            }
        }
    }
}
