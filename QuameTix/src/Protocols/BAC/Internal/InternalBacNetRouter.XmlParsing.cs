/*
 * Builds the router's in-memory BACnet model from XML configuration nodes: server objects,
 * notification classes with their destination lists, trend logs, calendars and schedules. Each
 * public-facing Parse method walks the matching child elements, fills one new object per element
 * and appends it to its collection (_bacObjects, _NCList, _trendLogs, _calendars, _schedulers);
 * nothing is cleared first, so a second call adds duplicates. Required children are read through
 * SelectSingleNode(...).InnerText, so a missing element throws NullReferenceException, while a few
 * optional ones fall back to defaults. Private helpers turn text into ';' lists, priority triples,
 * slash-separated dates and time values. ParseBACObjects indexes _multiStateValues, so those
 * lookup entries must be loaded before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using QuameTix.JalvirixUtils;
using System.Net.Sockets;
using System.Globalization;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {        
        /// <summary>
        /// Converts every node in the list into a BACNetSrvObject, adds it to _bacObjects and bumps
        /// objectsCount once per object. The list itself is not null-checked. Every element read
        /// directly (BACName, Active, BACType, BACInstance, Polarity, LUT, MAP, idxConfig,
        /// idxExternal, IdxFilters, IdxOperations, Units, COV, Relinquish, NotificationClass) must
        /// exist or the loop throws partway, leaving earlier objects already added.
        /// </summary>
        internal void ParseBACObjects(XmlNodeList _objects)
        {
            foreach(XmlNode auxNode in _objects)
            {
                //General info
                BACNetSrvObject newObject = new BACNetSrvObject();
                newObject.Name = auxNode.SelectSingleNode("BACName").InnerText;
                // Description is the only general field that is optional; without it the object
                // gets an empty string rather than null.
                if (auxNode.SelectSingleNode("Description") != null)
                {
                    newObject.Description = auxNode.SelectSingleNode("Description").InnerText.ToString();
                }
                else
                {
                    newObject.Description = "";
                }
                newObject.Active = Convert.ToBoolean(auxNode.SelectSingleNode("Active").InnerText);

                // The numeric type is cast straight to BacnetType without range checking, and
                // together with the instance it feeds GetObjectID, so TypeIndex and BacInstance
                // must be set before ObjectID.
                newObject.TypeIndex = (BacnetType)Convert.ToInt32(auxNode.SelectSingleNode("BACType").InnerText);
                newObject.BacInstance = Convert.ToInt32(auxNode.SelectSingleNode("BACInstance").InnerText);
                newObject.ObjectID = JalvirixBACnet.GetObjectID(newObject.TypeIndex, newObject.BacInstance);

                newObject.Polarity = Convert.ToBoolean(auxNode.SelectSingleNode("Polarity").InnerText);
                newObject.LutIndex = Convert.ToInt32(auxNode.SelectSingleNode("LUT").InnerText);
                newObject.MapIndex = Convert.ToInt32(auxNode.SelectSingleNode("MAP").InnerText);
                // Convert.ToInt16 throws OverflowException for values outside -32768..32767,
                // unlike the Int32 fields around it.
                newObject.ConfigID = Convert.ToInt16(auxNode.SelectSingleNode("idxConfig").InnerText);
                newObject.ExternalID = Convert.ToInt16(auxNode.SelectSingleNode("idxExternal").InnerText);

                // The prefix is built from TypeIndex and BacInstance only, so its position before
                // the LUT and MAP adjustments below does not matter.
                newObject.Prefix = GetPrefixFromObject(newObject);

                // A stored 255 is turned into -1 for LutIndex and MapIndex. This must happen
                // before the StatesCount branches, which test LutIndex against -1; otherwise a 255
                // would be used as an index into _multiStateValues.
                if (newObject.LutIndex == 255) { newObject.LutIndex = -1; }
                if (newObject.MapIndex == 255) { newObject.MapIndex = -1; }
                newObject.FilterIDs = JalvirixConversion.ParseConversionIDs(auxNode.SelectSingleNode("IdxFilters").InnerText);
                newObject.OperationIDs = JalvirixConversion.ParseConversionIDs(auxNode.SelectSingleNode("IdxOperations").InnerText);
                newObject.ConversionID = 255;    // Not set in the mapping project
                // Units is read from attributes, not inner text: Value goes through the same
                // 255-to--1 conversion on the next line, and Description is copied as is. Both
                // attributes must be present.
                newObject.BacUnits.index = Convert.ToInt32(auxNode.SelectSingleNode("Units").Attributes["Value"].Value);
                if (newObject.BacUnits.index == 255) newObject.BacUnits.index = -1;
                newObject.BacUnits.description = auxNode.SelectSingleNode("Units").Attributes["Description"].Value;
                // COV and Relinquish use InvariantCulture so "0.5" parses the same on every
                // machine regardless of the current decimal separator.
                newObject.Cov = Convert.ToSingle(auxNode.SelectSingleNode("COV").InnerText, CultureInfo.InvariantCulture);
                newObject.RelinquishDefault = Convert.ToSingle(auxNode.SelectSingleNode("Relinquish").InnerText, CultureInfo.InvariantCulture);

                // StatesCount is chosen in priority order: an explicit NumOfStates element wins;
                // otherwise a multistate object with no table (LutIndex -1) gets 65535; a
                // multistate object with a table takes that table's ElementsCount; anything else
                // gets -1. For example, a multistate object with LUT 2 and no NumOfStates takes
                // _multiStateValues[2].ElementsCount.
                if (auxNode.SelectSingleNode("NumOfStates")!=null)
                {
                    newObject.StatesCount =Convert.ToInt32(auxNode.SelectSingleNode("NumOfStates").InnerText);
                }
                else if (JalvirixBACnet.ObjectIsMultistate(newObject) && newObject.LutIndex == -1)
                {
                    newObject.StatesCount = 65535;
                }
                else if (JalvirixBACnet.ObjectIsMultistate(newObject) && newObject.LutIndex!=-1)
                {
                    // LutIndex is used directly as an index, so an index beyond the loaded
                    // _multiStateValues throws here.
                    newObject.StatesCount = _multiStateValues[newObject.LutIndex].ElementsCount;
                }
                else
                {
                    newObject.StatesCount = -1;
                }

                //Notification
                XmlNode auxNCnode = auxNode.SelectSingleNode("NotificationClass");
                // All notification settings are attributes of the single NotificationClass
                // element. Every attribute except FeedbackValue is mandatory; a missing one gives
                // a null reference on .Value.
                newObject.NotificationIndex = Convert.ToInt32(auxNCnode.Attributes["Id"].Value);
                newObject.IsEvent = Convert.ToBoolean(auxNCnode.Attributes["AlarmNotify"].Value);
                newObject.NotificationTimeDelay = Convert.ToInt32(auxNCnode.Attributes["TimeDelay"].Value);
                newObject.EventEnabled = Convert.ToInt32(auxNCnode.Attributes["EventEnable"].Value);
                // The limit and deadband floats use InvariantCulture like COV, so attribute text
                // must use '.' as the decimal point.
                newObject.HighLimit = Convert.ToSingle(auxNCnode.Attributes["HighLimit"].Value, CultureInfo.InvariantCulture);
                newObject.LowLimit = Convert.ToSingle(auxNCnode.Attributes["LowLimit"].Value, CultureInfo.InvariantCulture);
                newObject.HighLimitEnabled = Convert.ToBoolean(auxNCnode.Attributes["HighLimitEnabled"].Value);
                newObject.LowLimitEnabled = Convert.ToBoolean(auxNCnode.Attributes["LowLimitEnabled"].Value);
                newObject.DeadBand = Convert.ToSingle(auxNCnode.Attributes["DeadBand"].Value, CultureInfo.InvariantCulture);
                newObject.AlarmValueActive = Convert.ToBoolean(auxNCnode.Attributes["AlarmValueActive"].Value);
                newObject.AlarmValuesId = Convert.ToInt32(auxNCnode.Attributes["AlarmValuesId"].Value);
                newObject.FaultValuesId = Convert.ToInt32(auxNCnode.Attributes["FaultValuesId"].Value);
                // AlarmValues and FaultValues are ';'-separated integer lists; an empty attribute
                // yields an empty list, not null.
                newObject.AlarmValues = ParseDestinationListFromString(auxNCnode.Attributes["AlarmValues"].Value);
                newObject.FaultValues = ParseDestinationListFromString(auxNCnode.Attributes["FaultValues"].Value);
                // Without a FeedbackValue attribute the object defaults to 1.
                if (auxNCnode.Attributes["FeedbackValue"]!=null)
                {
                    newObject.FeedbackValue = Convert.ToInt32(auxNCnode.Attributes["FeedbackValue"].Value);
                }
                else
                {
                    newObject.FeedbackValue = 1;
                }

                //Virtual
                XmlNode auxVnode = auxNode.SelectSingleNode("Virtual");
                // The Virtual element is optional. When present, Status and Fixed are required
                // attributes and General is optional; when General is absent IsGeneral is left
                // untouched. When the whole element is absent, both IsVirtual and IsFixed are
                // forced to false.
                if (auxVnode != null)
                {
                    newObject.IsVirtual = Convert.ToBoolean(auxVnode.Attributes["Status"].Value);
                    newObject.IsFixed = Convert.ToBoolean(auxVnode.Attributes["Fixed"].Value);
                    if (auxVnode.Attributes["General"] != null)
                    {
                        newObject.IsGeneral = Convert.ToBoolean(auxVnode.Attributes["General"].Value);
                    }
                }
                else
                {
                    newObject.IsVirtual = false;
                    newObject.IsFixed = false;
                }
                // The object is appended only after every field parsed, so a failing node never
                // leaves a half-filled entry in _bacObjects.
                _bacObjects.Add(newObject);
                objectsCount++;
            }
        }

        /// <summary>
        /// Joins the type's string form, the instance number and underscores; for instance 7 the
        /// result ends with "_7_".
        /// </summary>
        private string GetPrefixFromObject(BACNetSrvObject newObject)
        {
            return JalvirixBACnet.GetStringFromBacType(newObject.TypeIndex)+"_"+ newObject.BacInstance + "_";
        }

        /// <summary>
        /// Reads each NotificationClassObject child into a NotificationClassObject with type fixed
        /// to BacnetType.NC and adds it to _NCList. A null node means nothing is parsed.
        /// </summary>
        internal void ParseNotificationClasses(XmlNode auxNode)
        {
            if (auxNode == null) return;
            var ncNodeList = auxNode.SelectNodes("NotificationClassObject");
            foreach (XmlNode ncNode in ncNodeList)
            {
                NotificationClassObject newObj = new NotificationClassObject();
                newObj.configID = Convert.ToInt32(ncNode.SelectSingleNode("Id").InnerText);
                newObj.name = ncNode.SelectSingleNode("Name").InnerText;
                newObj.typeIndex = BacnetType.NC;
                newObj.bacInstance = Convert.ToInt32(ncNode.SelectSingleNode("BACInstance").InnerText);
                newObj.objectID = JalvirixBACnet.GetObjectID(newObj.typeIndex, newObj.bacInstance);
                newObj.priority = ParsePriorityFromString(ncNode.SelectSingleNode("Priority").InnerText);
                newObj.ackRequired = ParseAckRequiredFromString(ncNode.SelectSingleNode("AckRequired").InnerText);
                // The parameter variable is reused to hold this entry's BACNetDestinations node.
                // The outer node list was already captured in ncNodeList, so the loop is not
                // affected. A missing destinations element passes null, which ParseBACDestination
                // turns into an empty list.
                auxNode = ncNode.SelectSingleNode("BACNetDestinations");
                newObj.bacDestinationArray = ParseBACDestination(auxNode);
                _NCList.Add(newObj);
            }
        }

        /// <summary>
        /// Returns a new list of destinations, one per BACnetDestinationObject child, and an empty
        /// list when the node is null, so callers never receive null from this method.
        /// </summary>
        internal List<BACnetDestination> ParseBACDestination(XmlNode auxNode)
        {
            List<BACnetDestination> destList = new List<BACnetDestination>();
            if (auxNode == null) return destList;
            var destNodeList = auxNode.SelectNodes("BACnetDestinationObject");
            foreach (XmlNode destObj in destNodeList)
            {
                BACnetDestination newObj = new BACnetDestination();
                newObj.Name = destObj.SelectSingleNode("Name").InnerText;
                newObj.ValidDays = ParseValidDaysFromString(destObj.SelectSingleNode("ValidDays").InnerText);
                // FromTime and ToTime must match exactly "dd/MM/yyyy HH:mm:ss"; any other layout
                // makes ParseExact throw FormatException.
                newObj.FromTime = DateTime.ParseExact(destObj.SelectSingleNode("FromTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                newObj.ToTime = DateTime.ParseExact(destObj.SelectSingleNode("ToTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                newObj.RecipientID = Convert.ToInt32(destObj.SelectSingleNode("RecipientID").InnerText);
                newObj.ProcessID = Convert.ToInt32(destObj.SelectSingleNode("ProcID").InnerText);
                newObj.IssueConfirmedNotifications = Convert.ToBoolean(destObj.SelectSingleNode("IssueConfNotifications").InnerText);
                newObj.Transitions = Convert.ToInt32(destObj.SelectSingleNode("Transitions").InnerText);
                // RecipientIsAddress is read through JalvirixXML.GetInnerTextWithDefault with "0"
                // as the default argument, and the integer is cast to BacRecipientType.
                newObj.RecipientType = (BacRecipientType)Convert.ToInt32(JalvirixXML.GetInnerTextWithDefault(destObj, "RecipientIsAddress", "0"));
                newObj.RecipientInstance = Convert.ToInt32(destObj.SelectSingleNode("RecipientInstance").InnerText);
                // The station address is taken from RecipientAddressMSTP if present, otherwise
                // from RecipientAddress, otherwise set to 0, so both element names end up in the
                // same field.
                if (destObj.SelectSingleNode("RecipientAddressMSTP") != null)
                {
                    newObj.RecipientAddressMSTP = Convert.ToInt32(destObj.SelectSingleNode("RecipientAddressMSTP").InnerText);
                }
                else if (destObj.SelectSingleNode("RecipientAddress") != null)
                {
                    newObj.RecipientAddressMSTP = Convert.ToInt32(destObj.SelectSingleNode("RecipientAddress").InnerText);
                }
                else
                {
                    newObj.RecipientAddressMSTP = 0;
                }
                // RecipientAddressOther is text converted by TypeUtils.StringToByteArray. When it
                // is absent, the literal "ff" is converted the same way.
                if (destObj.SelectSingleNode("RecipientAddressOther") != null)
                {
                    newObj.RecipientOtherAddress = TypeUtils.StringToByteArray(destObj.SelectSingleNode("RecipientAddressOther").InnerText);
                }
                else
                {
                    newObj.RecipientOtherAddress = TypeUtils.StringToByteArray("ff");
                }

                // Port and IP are optional, each with a fixed fallback (port 80 and a fixed
                // literal address string). The IP stays a string and is not validated here.
                if (destObj.SelectSingleNode("RecipientAddressPort") != null)
                {
                    newObj.RecipientAddressPort = Convert.ToInt32(destObj.SelectSingleNode("RecipientAddressPort").InnerText);
                }
                else
                {
                    newObj.RecipientAddressPort = 80;
                }

                if (destObj.SelectSingleNode("RecipientAddressIP") != null)
                {
                    newObj.RecipientAddressIP = destObj.SelectSingleNode("RecipientAddressIP").InnerText;
                }
                else
                {
                    newObj.RecipientAddressIP = "192.168.1.1";
                }
                // RecipientNetwork is required even though the neighbouring address fields are
                // optional.
                newObj.RecipientNetworkNumber = Convert.ToInt32(destObj.SelectSingleNode("RecipientNetwork").InnerText);
                // The presence of Broadcast gates both flags, so when Broadcast exists
                // GlobalBroadcast must exist too or the parse throws. When Broadcast is missing,
                // both flags are false even if GlobalBroadcast is present.
                if (destObj.SelectSingleNode("Broadcast") != null)
                {
                    newObj.IsGlobalBroadcast = Convert.ToBoolean(destObj.SelectSingleNode("GlobalBroadcast").InnerText);
                    newObj.IsBroadcast = Convert.ToBoolean(destObj.SelectSingleNode("Broadcast").InnerText);
                }
                else
                {
                    newObj.IsGlobalBroadcast = false;
                    newObj.IsBroadcast = false;
                }
                destList.Add(newObj);
            }
            return destList;
        }

        /// <summary>
        /// Reads each TrendLogObject child into a BacTrendLog and appends it to _trendLogs. A null
        /// node means nothing is parsed.
        /// </summary>
        internal void ParseBACTrendLogs(XmlNode auxNode)
        {
            if (auxNode == null) return;
            var trendLogNodeList = auxNode.SelectNodes("TrendLogObject");
            foreach (XmlNode trendLogNode in trendLogNodeList)
            {
                BacTrendLog newObj = new BacTrendLog();
                newObj.Name = trendLogNode.SelectSingleNode("Name").InnerText;
                newObj.TypeIndex = (BacnetType)Convert.ToInt32(trendLogNode.SelectSingleNode("TypeIndex").InnerText);
                newObj.BacInstance = Convert.ToInt32(trendLogNode.SelectSingleNode("BACInstance").InnerText);
                // The object id is computed by hand: the type's binary digits followed by 22 zeros
                // equal the type shifted left 22 bits, and the instance is added. For type 20 and
                // instance 5: "10100" plus 22 zeros is 83886080, plus 5 gives 83886085. From type
                // 512 the string reaches 32 digits and is read as a negative two's-complement
                // value; above 1023 it overflows and throws.
                string objId = Convert.ToString((int)newObj.TypeIndex, 2);
                objId += "0000000000000000000000";
                newObj.ObjectId = Convert.ToInt32(objId, 2) + newObj.BacInstance;
                newObj.Enabled = Convert.ToBoolean(trendLogNode.SelectSingleNode("Enabled").InnerText);
                newObj.AlwaysValid = Convert.ToBoolean(trendLogNode.SelectSingleNode("ValidAlways").InnerText);
                newObj.Interval = Convert.ToInt32(trendLogNode.SelectSingleNode("Interval").InnerText);
                newObj.CovIncrement = Convert.ToSingle(trendLogNode.SelectSingleNode("COVIncrement").InnerText, CultureInfo.InvariantCulture);
                newObj.TrendMode = Convert.ToInt32(trendLogNode.SelectSingleNode("Mode").InnerText);
                newObj.StopWhenFull = Convert.ToBoolean(trendLogNode.SelectSingleNode("StopFull").InnerText);
                // Start and stop times use the same exact "dd/MM/yyyy HH:mm:ss" format as the
                // destination times.
                newObj.StartTime = DateTime.ParseExact(trendLogNode.SelectSingleNode("StartDateTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                newObj.StopTime = DateTime.ParseExact(trendLogNode.SelectSingleNode("StopDateTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                newObj.ObjectIdList = new List<int>();
                // The ObjIds element is required even when it has no Id children; with no children
                // the list stays empty.
                var idNodeList = trendLogNode.SelectSingleNode("ObjIds").SelectNodes("Id");
                foreach(XmlNode idNode in idNodeList)
                {
                    newObj.ObjectIdList.Add(Convert.ToInt32(idNode.InnerText));
                }
                _trendLogs.Add(newObj);
            }
        }

        /// <summary>
        /// Plain integer conversion of the AckRequired text; non-numeric text throws
        /// FormatException.
        /// </summary>
        private int ParseAckRequiredFromString(string innerText)
        {
            return Convert.ToInt32(innerText);
        }

        /// <summary>
        /// Turns text such as "1; 2; 3; 4; 80" into [1, 2, 3, 4, 80]. Convert.ToInt32 accepts the
        /// leading spaces left by Split. An empty string gives an empty list, but a trailing ';'
        /// leaves an empty piece that throws FormatException.
        /// </summary>
        private List<int> ParseDestinationListFromString(string innerText)
        {
            //Typical text: "1; 2; 3; 4; 80"
            List<int> datalist = new List<int>();
            if (innerText == "")
            {
                return datalist;
            }
            string[] substrings = innerText.Split(';');
            foreach (var s in substrings)
            {
                datalist.Add(Convert.ToInt32(s));
            }
            return datalist;
        }

        /// <summary>
        /// Same conversion as ParseDestinationListFromString with a caller-chosen separator. It is
        /// public, so callers outside this class can use it.
        /// </summary>
        public List<int> GetIntListFromString(string innerText, char separator)
        {
            //Typical text: "1; 2; 3; 4; 80"
            List<int> datalist = new List<int>();
            if (innerText == "")
            {
                return datalist;
            }
            string[] substrings = innerText.Split(separator);
            foreach (var s in substrings)
            {
                datalist.Add(Convert.ToInt32(s));
            }
            return datalist;
        }

        /// <summary>
        /// Expects at least three ';'-separated integers, for example "3;5;7" becomes [3, 5, 7],
        /// and extra pieces are ignored. Fewer pieces or non-numeric text are caught, logged
        /// through JalvirixLog and turned into a null result, so NotificationClassObject.priority
        /// can be null.
        /// </summary>
        private int[] ParsePriorityFromString(string innerText)
        {
            try
            {
                int[] data = new int[3];
                data[0 ]= Convert.ToInt32(innerText.Split(';')[0]);
                data[1] = Convert.ToInt32(innerText.Split(';')[1]);
                data[2] = Convert.ToInt32(innerText.Split(';')[2]);
                return data;
            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return null;
            }
        }

        /// <summary>
        /// Reads each BACnetCalendarObject child into a BACCalendar with type fixed to
        /// BacnetType.CAL and appends it to _calendars. A null node means nothing is parsed.
        /// </summary>
        internal void ParseBACCalendars(XmlNode auxNode)
        {
            if (auxNode == null) return;
            var calendarNodeList = auxNode.SelectNodes("BACnetCalendarObject");
            foreach (XmlNode calNode in calendarNodeList)
            {
                BACCalendar newCal = new BACCalendar();
                newCal.Name = calNode.SelectSingleNode("Name").InnerText;
                newCal.BacInstance = Convert.ToInt32(calNode.SelectSingleNode("BACInstance").InnerText);
                newCal.TypeIndex = BacnetType.CAL;
                newCal.ObjectID = JalvirixBACnet.GetObjectID(newCal.TypeIndex, newCal.BacInstance);
                newCal.CalEntries = new List<CalendarEntry>();
                // CalendarEntries is required. Each entry must carry every field, including all
                // three date strings, even for entry types that only use one of them, because each
                // is parsed unconditionally.
                var entryNodeList = calNode.SelectSingleNode("CalendarEntries").SelectNodes("CalendarEntry");
                foreach (XmlNode entryNode in entryNodeList)
                {
                    CalendarEntry entry = new CalendarEntry();
                    entry.Type = Convert.ToInt32(entryNode.SelectSingleNode("Type").InnerText);
                    entry.Description = entryNode.SelectSingleNode("Description").InnerText;
                    entry.SingleDate = GetDateEntryFromString(entryNode.SelectSingleNode("Date").InnerText);
                    entry.DateFrom = GetDateEntryFromString(entryNode.SelectSingleNode("DateFrom").InnerText);
                    entry.DateTo = GetDateEntryFromString(entryNode.SelectSingleNode("DateTo").InnerText);
                    entry.DayOfWeek = Convert.ToInt32(entryNode.SelectSingleNode("WeekDay").InnerText);
                    entry.WeekMonth = Convert.ToInt32(entryNode.SelectSingleNode("WeekMonth").InnerText);
                    entry.Month = Convert.ToInt32(entryNode.SelectSingleNode("Month").InnerText);
                    newCal.CalEntries.Add(entry);
                }
                _calendars.Add(newCal);
            }
        }

        /// <summary>
        /// Reads each BACnetSchedulerObject child into a BacSchedule with type fixed to
        /// BacnetType.SCH and appends it to _schedulers. A null node means nothing is parsed.
        /// </summary>
        internal void ParseBACSchedulers(XmlNode auxNode)
        {
            if (auxNode == null) return;
            var schedulerNodeList = auxNode.SelectNodes("BACnetSchedulerObject");
            foreach (XmlNode schedulerNode in schedulerNodeList)
            {
                BacSchedule newSch = new BacSchedule();
                newSch.WeekSchedule.WeekTimeValues = new List<List<BacTimeValue>>();
                for (int i = 0; i < 7; i++)
                {
                    newSch.WeekSchedule.WeekTimeValues.Add(new List<BacTimeValue>());
                }
                newSch.ExceptionEventList = new List<BacExceptionEvent>();
                newSch.ObjIds = new List<int>();
                newSch.Name = schedulerNode.SelectSingleNode("Name").InnerText;
                newSch.BacInstance = Convert.ToInt32(schedulerNode.SelectSingleNode("BACInstance").InnerText);
                newSch.TypeIndex = BacnetType.SCH;
                newSch.ObjectID = JalvirixBACnet.GetObjectID(newSch.TypeIndex, newSch.BacInstance);
                // ObjectType is stored as an integer in ValueType. DefaultValue is parsed as a
                // float with InvariantCulture whatever that type is.
                newSch.ValueType = Convert.ToInt32(schedulerNode.SelectSingleNode("ObjectType").InnerText);
                newSch.Priority = Convert.ToInt32(schedulerNode.SelectSingleNode("Priority").InnerText);
                newSch.ScheduleDefault = Convert.ToSingle(schedulerNode.SelectSingleNode("DefaultValue").InnerText, CultureInfo.InvariantCulture);
                // Effective dates use the slash-separated day/month/year form read by
                // GetDateEntryFromString, not the exact date-time format used for trend logs.
                newSch.EffectiveFrom = GetDateEntryFromString(schedulerNode.SelectSingleNode("EffectiveDateFrom").InnerText);
                newSch.EffectiveTo = GetDateEntryFromString(schedulerNode.SelectSingleNode("EffectiveDateTo").InnerText);
                // WeeklyScheduler must exist, and so must all seven day elements inside it;
                // ParseWeekScheduler does not check for null.
                XmlNode weekSchNode = schedulerNode.SelectSingleNode("WeeklyScheduler");
                newSch.WeekSchedule = ParseWeekScheduler(weekSchNode);
                // Exceptions is required, and each Exception must include every listed field. Type
                // is cast to ExceptionType without range checking.
                var exceptionNodeList = schedulerNode.SelectSingleNode("Exceptions").SelectNodes("Exception");
                foreach (XmlNode exceptionNode in exceptionNodeList)
                {
                    BacExceptionEvent exceptionEvent = new BacExceptionEvent();
                    exceptionEvent.TimeValues = new List<BacTimeValue>();
                    exceptionEvent.Name = exceptionNode.SelectSingleNode("Name").InnerText;
                    exceptionEvent.Index = Convert.ToInt32(exceptionNode.SelectSingleNode("Id").InnerText);
                    exceptionEvent.Type = (ExceptionType)Convert.ToInt32(exceptionNode.SelectSingleNode("Type").InnerText);
                    exceptionEvent.SingleDate = GetDateEntryFromString(exceptionNode.SelectSingleNode("Date").InnerText);
                    exceptionEvent.DateFrom = GetDateEntryFromString(exceptionNode.SelectSingleNode("DateFrom").InnerText);
                    exceptionEvent.DateTo = GetDateEntryFromString(exceptionNode.SelectSingleNode("DateTo").InnerText);
                    exceptionEvent.WeekDay = Convert.ToInt32(exceptionNode.SelectSingleNode("WeekDay").InnerText);
                    exceptionEvent.WeekMonth = Convert.ToInt32(exceptionNode.SelectSingleNode("WeekMonth").InnerText);
                    exceptionEvent.Month = Convert.ToInt32(exceptionNode.SelectSingleNode("Month").InnerText);
                    exceptionEvent.CalendarId = Convert.ToInt32(exceptionNode.SelectSingleNode("CalendarID").InnerText);
                    exceptionEvent.ExceptionPriority = Convert.ToInt32(exceptionNode.SelectSingleNode("Priority").InnerText);
                    var timeValueNodeList = exceptionNode.SelectSingleNode("TimeValues").SelectNodes("TimeValue");
                    foreach (XmlNode timeValueNode in timeValueNodeList)
                    {
                        // At most six time values are kept per exception event; later TimeValue
                        // nodes are skipped silently rather than rejected.
                        if (exceptionEvent.TimeValues.Count < 6)
                        {
                            exceptionEvent.TimeValues.Add(GetTimeValueFromXMLNode(timeValueNode));
                        }
                    }
                    newSch.ExceptionEventList.Add(exceptionEvent);
                }
                // ObjIds is required; each Id child becomes one integer in ObjIds.
                var objIdNodeList = schedulerNode.SelectSingleNode("ObjIds").SelectNodes("Id");
                foreach(XmlNode objIdNode in objIdNodeList)
                {
                    newSch.ObjIds.Add(Convert.ToInt32(objIdNode.InnerText));
                }
                _schedulers.Add(newSch);
            }
        }

        /// <summary>
        /// Builds a weekly schedule whose list index maps to the day element name: 0 Monday, 1
        /// Tuesday, and so on through 6 Sunday. Each day keeps at most six time values in document
        /// order, and any beyond the sixth are dropped.
        /// </summary>
        private BacWeeklySchedule ParseWeekScheduler(XmlNode weekSchedulerNode)
        {
            BacWeeklySchedule result = new BacWeeklySchedule();
            result.WeekTimeValues = new List<List<BacTimeValue>>();
            for (int i = 0; i < 7; i++)
            {
                result.WeekTimeValues.Add(new List<BacTimeValue>());
            }
            var mondayNodeList = weekSchedulerNode.SelectSingleNode("Monday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in mondayNodeList)
            {
                if (result.WeekTimeValues[0].Count < 6)
                {
                    result.WeekTimeValues[0].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            var tuesdayNodeList = weekSchedulerNode.SelectSingleNode("Tuesday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in tuesdayNodeList)
            {
                if (result.WeekTimeValues[1].Count < 6)
                {
                    result.WeekTimeValues[1].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            var wednesdayNodeList = weekSchedulerNode.SelectSingleNode("Wednesday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in wednesdayNodeList)
            {
                if (result.WeekTimeValues[2].Count < 6)
                {
                    result.WeekTimeValues[2].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            var thursdayNodeList = weekSchedulerNode.SelectSingleNode("Thursday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in thursdayNodeList)
            {
                if (result.WeekTimeValues[3].Count < 6)
                {
                    result.WeekTimeValues[3].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            var fridayNodeList = weekSchedulerNode.SelectSingleNode("Friday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in fridayNodeList)
            {
                if (result.WeekTimeValues[4].Count < 6)
                {
                    result.WeekTimeValues[4].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            var saturdayNodeList = weekSchedulerNode.SelectSingleNode("Saturday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in saturdayNodeList)
            {
                if (result.WeekTimeValues[5].Count < 6)
                {
                    result.WeekTimeValues[5].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            var sundayNodeList = weekSchedulerNode.SelectSingleNode("Sunday").SelectNodes("TimeValue");
            foreach (XmlNode timeValNode in sundayNodeList)
            {
                if (result.WeekTimeValues[6].Count < 6)
                {
                    result.WeekTimeValues[6].Add(GetTimeValueFromXMLNode(timeValNode));
                }
            }
            return result;
        }

        /// <summary>
        /// Every child element is required. Start and end parts are kept as separate integers with
        /// no range check, and HasEndTime does not stop the End fields from being read. Value uses
        /// InvariantCulture.
        /// </summary>
        private BacTimeValue GetTimeValueFromXMLNode(XmlNode timeValueNode)
        {
            BacTimeValue newValue = new BacTimeValue();
            newValue.HasEndTime = Convert.ToBoolean(timeValueNode.SelectSingleNode("HasEndTime").InnerText);
            newValue.StartHour = Convert.ToInt32(timeValueNode.SelectSingleNode("StartHour").InnerText);
            newValue.StartMinute = Convert.ToInt32(timeValueNode.SelectSingleNode("StartMinute").InnerText);
            newValue.StartSecond = Convert.ToInt32(timeValueNode.SelectSingleNode("StartSecond").InnerText);
            newValue.FinishHour = Convert.ToInt32(timeValueNode.SelectSingleNode("EndHour").InnerText);
            newValue.FinishMinute = Convert.ToInt32(timeValueNode.SelectSingleNode("EndMinute").InnerText);
            newValue.FinishSecond = Convert.ToInt32(timeValueNode.SelectSingleNode("EndSecond").InnerText);
            newValue.WeekDay = Convert.ToInt32(timeValueNode.SelectSingleNode("DayOfWeek").InnerText);
            newValue.Value = Convert.ToSingle(timeValueNode.SelectSingleNode("Value").InnerText, CultureInfo.InvariantCulture);
            return newValue;
        }

        /// <summary>
        /// Splits on '/' into day, month, year and an optional fourth weekday part: "1/2/3/4" gives
        /// Day 1, Month 2, Year 3, WeekDay 4, and "1/2/3" sets WeekDay to 255. Fewer than three
        /// parts throw IndexOutOfRangeException, which is not caught here.
        /// </summary>
        private BacnetDateEntry GetDateEntryFromString(string xmlNode)
        {
            BacnetDateEntry newValue = new BacnetDateEntry();
            string[] arr = xmlNode.Split('/');
            newValue.Day = Convert.ToInt32(arr[0]);
            newValue.Month = Convert.ToInt32(arr[1]);
            newValue.Year = Convert.ToInt32(arr[2]);
            if (arr.Length > 3)
            {
                newValue.WeekDay = Convert.ToInt32(arr[3]);
            }
            else
            {
                newValue.WeekDay = 255;
            }
            return newValue;
        }

        /// <summary>
        /// ValidDays is kept as a single integer, converted directly from the text; non-numeric
        /// text throws FormatException.
        /// </summary>
        private int ParseValidDaysFromString(string innerText)
        {
            return Convert.ToInt32(innerText);
        }
    }
}
