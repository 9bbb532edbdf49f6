/*
 * Turns the router's BACnet configuration into XmlElement nodes, builds new server objects with
 * defaults that depend on their type, compacts the state tables and alarm/fault value tables used
 * by the enabled objects, and reads BDT and state tables back from XML. Each Create...Node method
 * builds one element from a passed object or from one entry of a list the class holds, and returns
 * it for the caller to append. The calendar, trend log and scheduler writers share the nested
 * helpers for weekly schedules, time values, exceptions, calendar entries and object ids.
 * CreateStatesTable and CreateAlarmFaultTables change _enabledBacObjects and _errorSignals in
 * place, replacing each entry whose LutIndex or value-table ids change. Every Parse method clears
 * its target list first, so each call replaces what an earlier call loaded.
 */
using QuameTix.JalvirixUtils;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter: InternalProtocol
    {
        #region Configuration saving
        /// <summary>
        /// Builds one BACnetDestinationObject element with one child element per recipient field,
        /// each holding text. Booleans are written as "True" or "False", and numbers are written as
        /// their ToString text. The element belongs to xDoc but is not attached to any parent; the
        /// caller appends it.
        /// </summary>
        internal XmlElement CreateDestinationNode(BACnetDestination dest, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("BACnetDestinationObject");
            XmlElement attribElement = xDoc.CreateElement("Name");
            attribElement.InnerText = dest.Name;
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ValidDays");
            attribElement.InnerText = dest.ValidDays.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Transitions");
            attribElement.InnerText = dest.Transitions.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("FromTime");
            // The invariant culture keeps '/' and ':' as the separators in "dd/MM/yyyy HH:mm:ss",
            // the format and culture the reader parses with.
            attribElement.InnerText = dest.FromTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ToTime");
            attribElement.InnerText = dest.ToTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientID");
            attribElement.InnerText = dest.RecipientID.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ProcID");
            attribElement.InnerText = dest.ProcessID.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("IssueConfNotifications");
            attribElement.InnerText = dest.IssueConfirmedNotifications.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientIsAddress");
            // RecipientType is written as its underlying integer rather than its enum name, so the
            // element text is a number.
            attribElement.InnerText = ((int)dest.RecipientType).ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientInstance");
            attribElement.InnerText = dest.RecipientInstance.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("IssueConfNotifications");
            attribElement.InnerText = dest.IssueConfirmedNotifications.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientAddressMSTP");
            attribElement.InnerText = dest.RecipientAddressMSTP.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientAddressOther");
            // The other-address byte array is turned into text by TypeUtils.ByteArrayToString, so
            // the element holds that helper's string form rather than raw bytes.
            attribElement.InnerText = TypeUtils.ByteArrayToString(dest.RecipientOtherAddress);
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientAddressIP");
            attribElement.InnerText = dest.RecipientAddressIP;
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientAddressPort");
            attribElement.InnerText = dest.RecipientAddressPort.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("RecipientNetwork");
            attribElement.InnerText = dest.RecipientNetworkNumber.ToString();
            bacElem.AppendChild(attribElement);
            // Broadcast and GlobalBroadcast are stored as two separate flags, each as the bool's
            // "True"/"False" text.
            attribElement = xDoc.CreateElement("Broadcast");
            attribElement.InnerText = dest.IsBroadcast.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("GlobalBroadcast");
            attribElement.InnerText = dest.IsGlobalBroadcast.ToString();
            bacElem.AppendChild(attribElement);
            bacElem.AppendChild(attribElement);

            return bacElem;
        }
        /// <summary>
        /// Serializes _calendars[i], so i must be a valid index into that list or the indexer
        /// throws. Name, ObjectID, TypeIndex and BACInstance come first, then a CalendarEntries
        /// element with one CalendarEntry child per entry, in list order.
        /// </summary>
        internal XmlElement CreateCalendarNode(int i, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("BACnetCalendarObject");
            
            XmlElement attribElement = xDoc.CreateElement("Name");
            attribElement.InnerText = _calendars[i].Name.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ObjectID");
            attribElement.InnerText = _calendars[i].ObjectID.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("TypeIndex");
            // TypeIndex is cast to int so the element holds the numeric type rather than the enum
            // name; the trend log and scheduler writers do the same.
            attribElement.InnerText = ((int)_calendars[i].TypeIndex).ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("BACInstance");
            attribElement.InnerText = _calendars[i].BacInstance.ToString();
            bacElem.AppendChild(attribElement);

            // An empty CalEntries list still produces an empty CalendarEntries element, so the
            // child is always present.
            XmlElement calendarsElement = xDoc.CreateElement("CalendarEntries");
            foreach (CalendarEntry calendarEntry in _calendars[i].CalEntries)
            {
                XmlElement calendarEntryElement = CreateCalendarEntryNode(calendarEntry, xDoc);
                calendarsElement.AppendChild(calendarEntryElement);
            }
            bacElem.AppendChild(calendarsElement);

            return bacElem;
        }
        /// <summary>
        /// Serializes _trendLogs[i]; i must be in range. The scalar settings come first, then an
        /// ObjIds element listing the logged object ids through the same Id helper the scheduler
        /// writer uses.
        /// </summary>
        internal XmlElement CreateTrendLogNode(int i, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("TrendLogObject");

            XmlElement attribElement = xDoc.CreateElement("Name");
            attribElement.InnerText = _trendLogs[i].Name.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("TypeIndex");
            attribElement.InnerText = ((int)_trendLogs[i].TypeIndex).ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("BACInstance");
            attribElement.InnerText = _trendLogs[i].BacInstance.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Enabled");
            attribElement.InnerText = _trendLogs[i].Enabled.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ValidAlways");
            attribElement.InnerText = _trendLogs[i].AlwaysValid.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Interval");
            attribElement.InnerText = _trendLogs[i].Interval.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("COVIncrement");
            // CovIncrement is written with the invariant culture, so a value such as 0.5 is
            // written "0.5" even on a machine whose culture uses a comma as the decimal separator.
            attribElement.InnerText = _trendLogs[i].CovIncrement.ToString(System.Globalization.CultureInfo.InvariantCulture);
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Mode");
            attribElement.InnerText = _trendLogs[i].TrendMode.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("StartDateTime");
            // Start and stop times use the same invariant date format as the notification
            // recipient.
            attribElement.InnerText = _trendLogs[i].StartTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("StopDateTime");
            attribElement.InnerText = _trendLogs[i].StopTime.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("StopFull");
            attribElement.InnerText = _trendLogs[i].StopWhenFull.ToString();
            bacElem.AppendChild(attribElement);

            XmlElement trendLogsElement = xDoc.CreateElement("ObjIds");
            // Each int in ObjectIdList becomes one Id child, in list order; an empty list leaves
            // ObjIds empty.
            foreach (int id in _trendLogs[i].ObjectIdList)
            {
                XmlElement trendLogsEntryElement = CreateObjectIdsNode(id, xDoc);
                trendLogsElement.AppendChild(trendLogsEntryElement);
            }
            bacElem.AppendChild(trendLogsElement);

            return bacElem;
        }
        /// <summary>
        /// Serializes _schedulers[i] in a fixed order: header fields, then the WeeklyScheduler
        /// element, then Exceptions, then ObjIds. Reading code that relies on child order needs
        /// this order kept.
        /// </summary>
        internal XmlElement CreateSchedulerNode(int i, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("BACnetSchedulerObject");

            XmlElement attribElement = xDoc.CreateElement("Name");
            attribElement.InnerText = _schedulers[i].Name.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ObjectID");
            attribElement.InnerText = _schedulers[i].ObjectID.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("TypeIndex");
            attribElement.InnerText = ((int)_schedulers[i].TypeIndex).ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("BACInstance");
            attribElement.InnerText = _schedulers[i].BacInstance.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("ObjectType");
            attribElement.InnerText = _schedulers[i].ValueType.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Priority");
            attribElement.InnerText = _schedulers[i].Priority.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("DefaultValue");
            attribElement.InnerText = _schedulers[i].ScheduleDefault.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("EffectiveDateFrom");
            attribElement.InnerText = _schedulers[i].EffectiveFrom.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("EffectiveDateTo");
            attribElement.InnerText = _schedulers[i].EffectiveTo.ToDefString();
            bacElem.AppendChild(attribElement);

            // The weekly table is built by its own helper and appended after the effective-date
            // fields, before the exceptions.
            XmlElement weeklyElement = CreateWeeklyScheduleNode(xDoc, _schedulers[i].WeekSchedule);
            bacElem.AppendChild(weeklyElement);

            XmlElement exceptionsElement = xDoc.CreateElement("Exceptions");
            // Each exception event becomes one Exception child, written with its own nested
            // TimeValues list.
            foreach (BacExceptionEvent exception in _schedulers[i].ExceptionEventList)
            {
                XmlElement el = CreateExceptionNode(exception, xDoc);
                exceptionsElement.AppendChild(el);
            }
            bacElem.AppendChild(exceptionsElement);

            XmlElement scheduleObjIdElement = xDoc.CreateElement("ObjIds");
            foreach (int id in _schedulers[i].ObjIds)
            {
                XmlElement schedulersEntryElement = CreateObjectIdsNode(id, xDoc);
                scheduleObjIdElement.AppendChild(schedulersEntryElement);
            }
            bacElem.AppendChild(scheduleObjIdElement);

            return bacElem;
        }
        /// <summary>
        /// Writes one child element per weekday, mapping WeekTimeValues[0] to Monday through
        /// WeekTimeValues[6] to Sunday, so WeekTimeValues must hold at least seven lists. Each day
        /// holds one TimeValue child per entry, in list order. A day with no entries gives an empty
        /// element, so all seven day elements are always written.
        /// </summary>
        private XmlElement CreateWeeklyScheduleNode(XmlDocument xDoc, BacWeeklySchedule weekScheduler)
        {
            XmlElement weeklyElement = xDoc.CreateElement("WeeklyScheduler");

            XmlElement dayElement = xDoc.CreateElement("Monday");
            foreach(BacTimeValue timeValue in weekScheduler.WeekTimeValues[0])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);
            dayElement = xDoc.CreateElement("Tuesday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[1])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);
            dayElement = xDoc.CreateElement("Wednesday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[2])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);
            dayElement = xDoc.CreateElement("Thursday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[3])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);
            dayElement = xDoc.CreateElement("Friday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[4])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);
            dayElement = xDoc.CreateElement("Saturday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[5])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);
            dayElement = xDoc.CreateElement("Sunday");
            foreach (BacTimeValue timeValue in weekScheduler.WeekTimeValues[6])
            {
                XmlElement bacElem = CreateTimeValueNode(timeValue, xDoc);
                dayElement.AppendChild(bacElem);
            }
            weeklyElement.AppendChild(dayElement);

            return weeklyElement;
        }
        /// <summary>
        /// Shared by the weekly schedule and the exception writers. The start and finish parts are
        /// written as separate hour, minute and second numbers rather than one formatted time. The
        /// Finish* properties go under EndHour, EndMinute and EndSecond. The end fields are written
        /// whatever HasEndTime holds.
        /// </summary>
        private XmlElement CreateTimeValueNode(BacTimeValue timeValue, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("TimeValue");

            XmlElement attribElement = xDoc.CreateElement("HasEndTime");
            attribElement.InnerText = timeValue.HasEndTime.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("StartHour");
            attribElement.InnerText = timeValue.StartHour.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("StartMinute");
            attribElement.InnerText = timeValue.StartMinute.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("StartSecond");
            attribElement.InnerText = timeValue.StartSecond.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("EndHour");
            attribElement.InnerText = timeValue.FinishHour.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("EndMinute");
            attribElement.InnerText = timeValue.FinishMinute.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("EndSecond");
            attribElement.InnerText = timeValue.FinishSecond.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("DayOfWeek");
            attribElement.InnerText = timeValue.WeekDay.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Value");
            attribElement.InnerText = timeValue.Value.ToString();
            bacElem.AppendChild(attribElement);

            return bacElem;
        }
        /// <summary>
        /// Index is written under Id, and Type is written as its integer value. Every date field
        /// (SingleDate, DateFrom/DateTo, WeekDay, WeekMonth, Month and CalendarId) is written
        /// whatever Type holds. The exception's own time values follow in a TimeValues element.
        /// </summary>
        private XmlElement CreateExceptionNode(BacExceptionEvent exc, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("Exception");

            XmlElement attribElement = xDoc.CreateElement("Name");
            attribElement.InnerText = exc.Name.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Id");
            attribElement.InnerText = exc.Index.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Type");
            attribElement.InnerText = ((int)exc.Type).ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Date");
            attribElement.InnerText = exc.SingleDate.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("DateFrom");
            attribElement.InnerText = exc.DateFrom.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("DateTo");
            attribElement.InnerText = exc.DateTo.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("WeekDay");
            attribElement.InnerText = exc.WeekDay.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("WeekMonth");
            attribElement.InnerText = exc.WeekMonth.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Month");
            attribElement.InnerText = exc.Month.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("CalendarID");
            attribElement.InnerText = exc.CalendarId.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Priority");
            attribElement.InnerText = exc.ExceptionPriority.ToString();
            bacElem.AppendChild(attribElement);

            XmlElement scheduleTableElement = xDoc.CreateElement("TimeValues");
            foreach (BacTimeValue timeValue in exc.TimeValues)
            {
                XmlElement tvElement = CreateTimeValueNode(timeValue, xDoc);
                scheduleTableElement.AppendChild(tvElement);
            }
            bacElem.AppendChild(scheduleTableElement);

            return bacElem;
        }
        /// <summary>
        /// Wraps one object id as an Id element holding its decimal text. The trend log and
        /// scheduler ObjIds lists are made of these elements.
        /// </summary>
        private XmlElement CreateObjectIdsNode(int id, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("Id");
            bacElem.InnerText = id.ToString();
            return bacElem;
        }
        /// <summary>
        /// Writes every date field of a calendar entry whatever its Type. Type goes through
        /// ToString directly, unlike the exception Type, which is cast to int first. DayOfWeek is
        /// stored under the element name WeekDay.
        /// </summary>
        private XmlElement CreateCalendarEntryNode(CalendarEntry entry, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("CalendarEntry");

            XmlElement attribElement = xDoc.CreateElement("Type");
            attribElement.InnerText = entry.Type.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Description");
            attribElement.InnerText = entry.Description.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Date");
            attribElement.InnerText = entry.SingleDate.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("DateFrom");
            attribElement.InnerText = entry.DateFrom.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("DateTo");
            attribElement.InnerText = entry.DateTo.ToDefString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("Month");
            attribElement.InnerText = entry.Month.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("WeekMonth");
            attribElement.InnerText = entry.WeekMonth.ToString();
            bacElem.AppendChild(attribElement);
            attribElement = xDoc.CreateElement("WeekDay");
            attribElement.InnerText = entry.DayOfWeek.ToString();
            bacElem.AppendChild(attribElement);

            return bacElem;
        }
        #endregion

        /// <summary>
        /// Builds a BACNetSrvObject with defaults derived from its type and appends it to
        /// _bacObjects. Nothing is returned, so callers find the new object at the end of that
        /// list. Optional parameters use -1 for "not given": bacInstance then picks the next
        /// instance for the type, numOfStates takes the count from the state table, and
        /// conversionID adds no conversion.
        /// </summary>
        public void CreateBacNetObject(string bacName, BacnetType type, bool active,
            int units, int stateIndex, int mapIndex, int nc, int idxConfig, int idxExternal, bool isVirtual, bool isFixed,
            int bacInstance = -1, int numOfStates = -1, bool isGeneral = false, string description = "", int conversionID = -1, bool conversionInverted = false)
        {
            BACNetSrvObject obj = new BACNetSrvObject();

            obj.ConfigID = (short)idxConfig;
            obj.ExternalID = (short)idxExternal;
            obj.TypeIndex = type;
            obj.Active = active;
            obj.BacUnits = JalvirixBACnet.GetUnitsFromIndex(units);
            obj.NotificationIndex = nc;

            //Search id
            if (bacInstance == -1)
            {
                int maxBacInstance = -1;
                foreach (BACNetSrvObject obj_ in _bacObjects)
                {
                    if (obj_.TypeIndex == obj.TypeIndex)
                    {
                        if (obj_.BacInstance > maxBacInstance)
                        {
                            maxBacInstance = obj_.BacInstance;
                        }
                    }
                }

                obj.BacInstance = maxBacInstance + 1;
            }
            else
            {
                obj.BacInstance = bacInstance;
            }
            // ObjectID is derived from the type and the final instance, so it has to follow the
            // instance choice above.
            obj.ObjectID = JalvirixBACnet.GetObjectID(obj.TypeIndex, obj.BacInstance);

            obj.LutIndex = stateIndex;
            // A stateIndex of 255 is stored as -1, which the StatesCount choice below treats as a
            // multistate object with no table.
            if (obj.LutIndex == 255)
            {
                obj.LutIndex = -1;
            }
            obj.MapIndex = mapIndex;

            // Binary and multistate objects get a Cov of -1; all other types start at 0.
            if (JalvirixBACnet.ObjectIsBinary(obj) || JalvirixBACnet.ObjectIsMultistate(obj))
            {
                obj.Cov = -1.0f;
            }
            else
            {
                obj.Cov = 0.0f;
            }

            // Multistate outputs get a RelinquishDefault of 1 and other outputs get 0; every
            // non-output gets -1.
            if (JalvirixBACnet.ObjectIsOutput(obj))
            {
                if (JalvirixBACnet.ObjectIsMultistate(obj))
                {
                    obj.RelinquishDefault = 1.0f;
                }
                else
                {
                    obj.RelinquishDefault = 0.0f;
                }
            }
            else
            {
                obj.RelinquishDefault = -1;
            }

            // First branch: with numOfStates at -1, a multistate object with LutIndex -1 gets
            // 65535. Second branch: if LutIndex is 2 and at least three tables are loaded, it
            // copies _multiStateValues[2].ElementsCount. In every other case numOfStates is stored
            // as given, so a non-multistate object left at the default keeps -1. A multistate
            // table index past the end of _multiStateValues also falls through and stores -1.
            if (numOfStates == -1 && (JalvirixBACnet.ObjectIsMultistate(obj)) && obj.LutIndex == -1)
            {
                obj.StatesCount = 65535;
            }
            else if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(obj) && _multiStateValues.Count > obj.LutIndex)
            {
                obj.StatesCount = _multiStateValues[obj.LutIndex].ElementsCount;
            }
            else
            {
                obj.StatesCount = numOfStates;
            }

            // Prefix is the type's string, then an underscore, the instance and a trailing
            // underscore; with instance 5 it ends in "_5_".
            obj.Prefix = JalvirixBACnet.GetStringFromBacType(type) + "_" + obj.BacInstance + "_";

            // Only an empty string selects the generated name, so the name depends on objectsCount
            // at call time. A null bacName does not take this branch and is stored as null.
            if (bacName == "")
            {
                obj.Name = "New Object_" + objectsCount;
            }
            else
            {
                obj.Name = bacName;
            }
            obj.Description = description;

            obj.NotificationIndex = -1;
            // The alarm and fault lists start empty; CreateAlarmFaultTables later turns each
            // object's lists into row ids in the shared tables.
            obj.AlarmValues = new List<int>();
            obj.FaultValues = new List<int>();
            obj.EventEnabled = 0xe0;

            obj.FilterIDs = new List<ConversionId>();
            obj.OperationIDs = new List<ConversionId>();
            // A conversionID other than -1 adds one entry, to OperationIDs only; FilterIDs stays
            // empty. The index is cast to short.
            if(conversionID != -1)
            {
                ConversionId conversionId = new ConversionId();
                conversionId.ConversionIndex = (short)conversionID;
                conversionId.IsInverted = conversionInverted;
                obj.OperationIDs.Add(conversionId);
            }
            obj.ConversionID = 0xff;

            obj.IsVirtual = isVirtual;
            obj.IsFixed = isFixed;
            obj.IsGeneral = isGeneral;

            _bacObjects.Add(obj);
        }

        /// <summary>
        /// Unlike the other writers, a BDT entry stores its fields as attributes of a single
        /// BDTObject element, which is the layout ParseBDTTables reads. Enabled is written as
        /// "True"/"False", which Convert.ToBoolean accepts on the way back. FixedBDT is not
        /// written, because the reader derives it from the entry's position. i must be a valid
        /// index into _BDTTable.
        /// </summary>
        internal XmlElement CreateBDTNode(int i, XmlDocument xDoc)
        {
            XmlElement bacElem = xDoc.CreateElement("BDTObject");

            bacElem.SetAttribute("Enabled", _BDTTable[i].Enabled.ToString());
            bacElem.SetAttribute("IP", _BDTTable[i].Ip);
            bacElem.SetAttribute("Port", _BDTTable[i].Port.ToString());
            bacElem.SetAttribute("Mask", _BDTTable[i].Mask);
            bacElem.SetAttribute("Description", _BDTTable[i].Description);

            return bacElem;
        }

        /// <summary>
        /// Rebuilds the enabled state tables so they hold only the tables that an enabled object or
        /// error signal of the matching kind refers to. It then renumbers those objects' LutIndex
        /// to point into the compacted tables. Multistate tables are numbered from 0 and binary
        /// tables continue after them, so both kinds share one index range. Depending on call
        /// order, CreateBacNetObject reads _multiStateValues by the same original indices.
        /// </summary>
        internal void CreateStatesTable()
        {
            List<int> customizedStates = new List<int>();
            _enabledmultiStateValues = new List<MultiStatesConfigObject>();
            _enabledBinaryStateValues = new List<BinaryStatesConfigObject>();
            int indexChange = 0;
            //Multi states values
            for (int i = 0; i < this._multiStateValues.Count; i++)
            {
                bool included = false;
                for (int j = 0; j < this._enabledBacObjects.Count; j++)
                {
                    if (JalvirixBACnet.ObjectIsMultistate(this._enabledBacObjects[j]))
                    {
                        if (this._enabledBacObjects[j].LutIndex == i)
                        {
                            customizedStates.Add(i);
                            included = true;
                            break;
                        }
                    }
                }
                if (!included)
                {
                    for (int j = 0; j < this._errorSignals.Count; j++)
                    {
                        if (JalvirixBACnet.ObjectIsMultistate(this._errorSignals[j]))
                        {
                            if (this._errorSignals[j].LutIndex == i)
                            {
                                customizedStates.Add(i);
                                included = true;
                                break;
                            }
                        }
                    }
                }
            }

            foreach (int index in customizedStates)
            {
                this._enabledmultiStateValues.Add(this._multiStateValues[index]);
            }
            // Renumbering runs only after every reference has been collected, because collection
            // compares against the original indices. Example: if only tables 1 and 3 are
            // referenced, customizedStates is [1, 3] and an object with LutIndex 3 gets 1. The
            // Contains test matches any object whose index is in the list, so the multistate check
            // inside leaves binary objects with the same number unchanged.
            for (int k = 0; k < this._enabledBacObjects.Count; k++)
            {
                if (customizedStates.Contains(this._enabledBacObjects[k].LutIndex))
                {
                    // A changed entry is replaced in the list by a new object built from the old
                    // one, rather than having its LutIndex set in place.
                    BACNetSrvObject obj = new BACNetSrvObject(this._enabledBacObjects[k]);
                    if (JalvirixBACnet.ObjectIsMultistate(obj))
                    {
                        obj.LutIndex = customizedStates.IndexOf(this._enabledBacObjects[k].LutIndex);
                        this._enabledBacObjects[k] = obj;
                    }
                }
            }
            for (int l = 0; l < this._errorSignals.Count; l++)
            {
                // Error signals get the same renumbering as enabled objects, so both lists point
                // into the same compacted table.
                if (customizedStates.Contains(this._errorSignals[l].LutIndex))
                {
                    BACNetSrvObject obj = new BACNetSrvObject(this._errorSignals[l]);
                    if (JalvirixBACnet.ObjectIsMultistate(obj))
                    {
                        obj.LutIndex = customizedStates.IndexOf(this._errorSignals[l].LutIndex);
                        this._errorSignals[l] = obj;
                    }
                }
            }

            // The list is reused for the binary pass. indexChange holds the number of kept
            // multistate tables, and it becomes the offset added to every binary LutIndex.
            customizedStates.Clear();
            indexChange = _enabledmultiStateValues.Count;

            //Binary states values
            for (int i = 0; i < this._binaryStateValues.Count; i++)
            {
                bool included = false;
                for (int j = 0; j < this._enabledBacObjects.Count; j++)
                {
                    if (JalvirixBACnet.ObjectIsBinary(this._enabledBacObjects[j]))
                    {
                        if (this._enabledBacObjects[j].LutIndex == i)
                        {
                            customizedStates.Add(i);
                            included = true;
                            break;
                        }
                    }
                }
                if (!included)
                {
                    for (int j = 0; j < this._errorSignals.Count; j++)
                    {
                        if (JalvirixBACnet.ObjectIsBinary(this._errorSignals[j]))
                        {
                            if (this._errorSignals[j].LutIndex == i)
                            {
                                customizedStates.Add(i);
                                included = true;
                                break;
                            }
                        }
                    }
                }
            }
            foreach (int index in customizedStates)
            {
                this._enabledBinaryStateValues.Add(this._binaryStateValues[index]);
            }
            // Example: with two kept multistate tables and binary tables 0 and 2 referenced, a
            // binary object with LutIndex 2 gets IndexOf(2) + 2 = 3. Multistate objects renumbered
            // above may now hold a number that is in this list, and the ObjectIsBinary check keeps
            // them out.
            for (int k = 0; k < this._enabledBacObjects.Count; k++)
            {
                if (customizedStates.Contains(this._enabledBacObjects[k].LutIndex))
                {
                    BACNetSrvObject obj = new BACNetSrvObject(this._enabledBacObjects[k]);
                    if (JalvirixBACnet.ObjectIsBinary(obj))
                    {
                        obj.LutIndex = customizedStates.IndexOf(this._enabledBacObjects[k].LutIndex) + indexChange;
                        this._enabledBacObjects[k] = obj;
                    }
                }
            }
            for (int l = 0; l < this._errorSignals.Count; l++)
            {
                if (customizedStates.Contains(this._errorSignals[l].LutIndex))
                {
                    BACNetSrvObject obj = new BACNetSrvObject(this._errorSignals[l]);
                    if (JalvirixBACnet.ObjectIsBinary(obj))
                    {
                        obj.LutIndex = customizedStates.IndexOf(this._errorSignals[l].LutIndex) + indexChange;
                        this._errorSignals[l] = obj;
                    }
                }
            }
        }

        /// <summary>
        /// Resets _alarmValues and _faultValues. Then, for every multistate enabled object and
        /// error signal whose NotificationIndex is not -1, it stores in AlarmValuesId and
        /// FaultValuesId the row of the shared table that holds that object's value list. Objects
        /// with equal lists share one row. Objects without a notification index keep whatever ids
        /// they already had.
        /// </summary>
        internal void CreateAlarmFaultTables()
        {
            _alarmValues = new List<String>();
            _faultValues = new List<String>();

            for (int i = 0; i < this._enabledBacObjects.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[i]) && this._enabledBacObjects[i].NotificationIndex != -1)
                {
                    // The updated object replaces the list entry, as in CreateStatesTable, rather
                    // than being changed in place.
                    BACNetSrvObject obj = new BACNetSrvObject(this._enabledBacObjects[i]);
                    obj.AlarmValuesId = UpdateAlarmTable(obj.AlarmValues);
                    obj.FaultValuesId = UpdateFaultTable(obj.FaultValues);
                    this._enabledBacObjects[i] = obj;
                }
            }
            for (int i = 0; i < this._errorSignals.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[i]) && this._errorSignals[i].NotificationIndex != -1)
                {
                    BACNetSrvObject obj = new BACNetSrvObject(this._errorSignals[i]);
                    obj.AlarmValuesId = UpdateAlarmTable(obj.AlarmValues);
                    obj.FaultValuesId = UpdateFaultTable(obj.FaultValues);
                    this._errorSignals[i] = obj;
                }
            }
        }

        /// <summary>
        /// Joins the values with ';' in list order, so [2, 5] becomes "2;5". It returns the index
        /// of the equal string in _alarmValues, appending the string first if it is absent.
        /// Matching is on exact text, so [5, 2] gets a separate row from [2, 5]. An empty list
        /// joins to an empty string and is stored like any other.
        /// </summary>
        private int UpdateAlarmTable(List<int> alarmValues)
        {
            string alarmValuesString = "";
            int id = -1;
            bool first = true;
            foreach (int val in alarmValues)
            {
                if (first)
                {
                    alarmValuesString = val.ToString();
                    first = false;
                }
                else
                {
                    alarmValuesString += ";" + val.ToString();
                }
            }
            // Strings are appended only when absent, so at most one row can match, and the loop
            // finds that row.
            for (int i = 0; i < _alarmValues.Count; i++)
            {
                if (alarmValuesString == _alarmValues[i])
                {
                    id = i;
                }
            }
            if (id == -1)
            {
                _alarmValues.Add(alarmValuesString);
                id = _alarmValues.Count - 1;
            }
            return id;
        }

        /// <summary>
        /// Uses the same joining and lookup as UpdateAlarmTable, applied to _faultValues. The two
        /// tables number their rows independently, so an object's AlarmValuesId and FaultValuesId
        /// need not be equal.
        /// </summary>
        private int UpdateFaultTable(List<int> faultValues)
        {
            string faultValuesString = "";
            int id = -1;
            bool first = true;
            foreach (int val in faultValues)
            {
                if (first)
                {
                    faultValuesString = val.ToString();
                    first = false;
                }
                else
                {
                    faultValuesString += ";" + val.ToString();
                }
            }
            for (int i = 0; i < _faultValues.Count; i++)
            {
                if (faultValuesString == _faultValues[i])
                {
                    id = i;
                }
            }
            if (id == -1)
            {
                _faultValues.Add(faultValuesString);
                id = _faultValues.Count - 1;
            }
            return id;
        }

        #region IO
        /// <summary>
        /// Replaces _BDTTable with one entry per BDTObject child of auxNode, in document order.
        /// Every attribute must be present: a missing one makes the .Value access throw. Convert
        /// throws on a Port that is not an integer or an Enabled that is not a boolean string.
        /// </summary>
        internal void ParseBDTTables(XmlNode auxNode)
        {
            _BDTTable.Clear();
            foreach (XmlNode node in auxNode.SelectNodes("BDTObject"))
            {
                BacBDTObject BDTObject = new BacBDTObject();

                // Only the entry that is the first BDTObject in the document is marked FixedBDT.
                // The comparison is by node reference against a fresh SelectNodes result, which
                // holds the same document nodes.
                if (auxNode.SelectNodes("BDTObject")[0] == node)
                    BDTObject.FixedBDT = true;
                else
                    BDTObject.FixedBDT = false;

                BDTObject.Enabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                BDTObject.Ip = node.Attributes["IP"].Value.ToString();
                BDTObject.Port = Convert.ToInt32(node.Attributes["Port"].Value);
                BDTObject.Mask = node.Attributes["Mask"].Value.ToString();
                BDTObject.Description = node.Attributes["Description"].Value.ToString();

                _BDTTable.Add(BDTObject);
            }
        }
        /// <summary>
        /// Clears _multiStateValues before the null check, so a missing section leaves the list
        /// empty rather than holding earlier data. Each LUT child becomes one entry, with its State
        /// Text values kept in document order. ElementsCount comes from the NumberOfElements
        /// attribute, not from counting State children. The rest of this file indexes
        /// _multiStateValues by position, so an entry's place in the list, not its id attribute,
        /// decides which LutIndex reaches it.
        /// </summary>
        internal void ParseMultiStateTables(XmlNode auxNode)
        {
            _multiStateValues.Clear();

            if (auxNode == null) { return; }

            foreach (XmlNode node in auxNode.SelectNodes("LUT"))
            {
                MultiStatesConfigObject obj = new MultiStatesConfigObject();
                obj.ElementsCount = Convert.ToInt32(node.Attributes["NumberOfElements"].Value);
                obj.Index = Convert.ToInt32(node.Attributes["id"].Value);

                obj.TextsList = new List<string>();
                foreach (XmlNode stateNode in node.SelectNodes("State"))
                {
                    string state = stateNode.Attributes["Text"].Value;
                    obj.TextsList.Add(state);
                }
                _multiStateValues.Add(obj);
            }
        }

        /// <summary>
        /// Clears the list first, as the multistate parser does. Each LUT gives one entry holding
        /// its id and the active and inactive texts; these tables have no State children.
        /// </summary>
        internal void ParseBinaryStateTables(XmlNode auxNode)
        {
            _binaryStateValues.Clear();

            if (auxNode == null) { return; }

            foreach (XmlNode node in auxNode.SelectNodes("LUT"))
            {
                BinaryStatesConfigObject obj = new BinaryStatesConfigObject();
                obj.Index = Convert.ToInt32(node.Attributes["id"].Value);
                obj.ActiveText = node.Attributes["ActiveText"].Value.ToString();
                obj.InactiveText = node.Attributes["InactiveText"].Value.ToString();

                _binaryStateValues.Add(obj);
            }
        }

        /// <summary>
        /// Clears _MAPTables before the null check. Each LUT becomes one entry in document order,
        /// and its index is set to its position in the list rather than read from an attribute, so
        /// the third LUT gets index 2.
        /// </summary>
        internal void ParseMAPStateTables(XmlNode auxNode)
        {
            _MAPTables.Clear();
            if (auxNode == null)
            {
                return;
            }
            foreach (XmlNode node in auxNode.SelectNodes("LUT"))
            {
                BACnetMAPState multistateMAP = new BACnetMAPState();

                multistateMAP.numberOfElements = Convert.ToInt32(node.Attributes["NumberOfElements"].Value);
                multistateMAP.index = _MAPTables.Count;
                // DefaultState is optional and falls back to 0 when the attribute is absent;
                // NumberOfElements and every State Value are required and must be integers.
                if (node.Attributes["DefaultState"] != null)
                {
                    multistateMAP.defaultState = Convert.ToInt32(node.Attributes["DefaultState"].Value);
                }
                else
                {
                    multistateMAP.defaultState = 0;
                }
                multistateMAP.values = new List<int>();
                foreach (XmlNode nodeS in node.SelectNodes("State"))
                {
                    int val = Convert.ToInt32(nodeS.Attributes["Value"].Value);
                    multistateMAP.values.Add(val);
                }
                multistateMAP.name = "";

                _MAPTables.Add(multistateMAP);
            }
        }
        #endregion
    }
}
