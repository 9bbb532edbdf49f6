/*
 * Reads XML configuration nodes into this class's lists of BACnet server objects, notification
 * classes, trend logs, calendars and schedules, and builds the DataGridView rows that show and
 * edit those objects. ParseBACObjects turns 255 markers into -1, works out state counts, COV and
 * name prefixes, then appends each object to _bacObjects. The other Parse methods append to
 * _NCList, _trendLogs, _calendars and _schedules. PopulateRow turns _bacObjects[i] into one row
 * whose cells are appended in column order, with cell 0 holding ConfigID + 1. The click handlers
 * on the notification-class and state-text cells use that cell 0 value to map selected rows back
 * to _bacObjects. _multiStateValues must be loaded before ParseBACObjects runs, because multistate
 * objects without NumOfStates take their state count from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;


using QuameTix.Forms.Controls;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Builds one BACNetSrvObject per XML node, in node order, and appends it to _bacObjects
        /// while counting it in objectsCount. Required child elements are BACName, Active, BACType,
        /// BACInstance, Polarity, LUT, MAP, idxConfig, idxExternal, IdxFilters, IdxOperations,
        /// Units, COV, Relinquish and NotificationClass. Description, NumOfStates and Virtual are
        /// optional. Later code indexes _bacObjects by ConfigID, so the node order must match the
        /// idxConfig values.
        /// </summary>
        internal void ParseBACObjects(XmlNodeList _objects)
        {
            foreach (XmlNode objectNode in _objects)
            {
                BACNetSrvObject newObject = new BACNetSrvObject();

                newObject.Name = objectNode.SelectSingleNode("BACName").InnerText;

                if (objectNode.SelectSingleNode("Description") != null)
                {
                    // A missing Description element gives an empty string rather than null, so the
                    // grid cells and later string use never see null.
                    newObject.Description = objectNode.SelectSingleNode("Description").InnerText.ToString();
                }
                else
                {
                    newObject.Description = "";
                }

                newObject.Active = Convert.ToBoolean(objectNode.SelectSingleNode("Active").InnerText);

                // BACType is stored as a number and cast straight to the enum. A value with no
                // matching member still gets through the cast and only shows up in later type
                // checks.
                newObject.TypeIndex = (BacnetType)Convert.ToInt32(objectNode.SelectSingleNode("BACType").InnerText);
                newObject.BacInstance = Convert.ToInt32(objectNode.SelectSingleNode("BACInstance").InnerText);
                // ObjectID is derived from the type and instance read just above. Those two fields
                // must be set before this call.
                newObject.ObjectID = JalvirixBACnet.GetObjectID(newObject.TypeIndex, newObject.BacInstance);
                newObject.Polarity = Convert.ToBoolean(objectNode.SelectSingleNode("Polarity").InnerText);
                newObject.LutIndex = Convert.ToInt32(objectNode.SelectSingleNode("LUT").InnerText);
                newObject.MapIndex = Convert.ToInt32(objectNode.SelectSingleNode("MAP").InnerText);
                // ConfigID is read as a 16-bit value. It is the object's position in _bacObjects:
                // the grid shows it plus one in cell 0, and the NC handler uses it to index
                // _bacObjects.
                newObject.ConfigID = Convert.ToInt16(objectNode.SelectSingleNode("idxConfig").InnerText);
                newObject.ExternalID = Convert.ToInt16(objectNode.SelectSingleNode("idxExternal").InnerText);
                
                // The prefix is the type string, the instance and two underscores. For example,
                // type string T with instance 3 gives "T_3_". It is used when autoBacName adds it
                // in front of the name.
                newObject.Prefix = GetPrefixFromObject(newObject);

                // LUT, MAP and unit indexes stored as 255 are turned into
                // -1 here, so the rest of this class only has to test for -1 as "none".
                if(newObject.LutIndex == 255)
                {
                    newObject.LutIndex = -1;
                }

                if (newObject.MapIndex == 255)
                {
                    newObject.MapIndex = -1;
                }

                // Filter and operation index lists are parsed by the conversion helper from the
                // element text. ConversionID is then set to 255 for every parsed object.
                newObject.FilterIDs = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxFilters").InnerText);
                newObject.OperationIDs = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxOperations").InnerText);
                newObject.ConversionID = 255;

                // Creates the units holder only when the constructor left it null, so the index
                // assignment below has an object to write to.
                if (newObject.BacUnits == null)
                {
                    newObject.BacUnits = new BACUnits();
                }

                // The units index comes from the Value attribute of the Units element, not from
                // its text. 255 is then turned into -1, like the LUT and MAP indexes.
                newObject.BacUnits.index = Convert.ToInt32(objectNode.SelectSingleNode("Units").Attributes["Value"].Value);

                if(newObject.BacUnits.index == 255)
                {
                    newObject.BacUnits.index = -1;
                }

                // The description is looked up after the 255-to--1 step, so the "no units" case is
                // looked up with -1.
                newObject.BacUnits.description = JalvirixBACnet.GetUnitsDescriptionFromIndex(newObject.BacUnits.index);
                
                // InvariantCulture makes "0.5" parse the same on machines whose decimal separator
                // is a comma.
                newObject.Cov = Convert.ToSingle(objectNode.SelectSingleNode("COV").InnerText, CultureInfo.InvariantCulture);
                newObject.RelinquishDefault = Convert.ToSingle(objectNode.SelectSingleNode("Relinquish").InnerText, CultureInfo.InvariantCulture);

                // COV is kept only for analog types. Every other type gets -1, which matches the
                // COV cell being read-only for non-analog rows.
                if (!JalvirixBACnet.TypeIsAnalog(newObject.TypeIndex))
                {
                    newObject.Cov = -1;
                }

                //parsing states. For binary and multistates
                if(objectNode.SelectSingleNode("NumOfStates") != null)
                {
                    // An explicit NumOfStates wins at this stage, but the checks after this block
                    // can still replace it.
                    newObject.StatesCount = Convert.ToInt32(objectNode.SelectSingleNode("NumOfStates").InnerText);
                }
                else
                {
                    if (JalvirixBACnet.ObjectIsMultistate(newObject))
                    {
                        if (newObject.LutIndex == -1)
                        {
                            // A multistate object without a state table gets 65535 as its count.
                            // With a table, the count comes from _multiStateValues at the LUT
                            // index, so that list must already hold that index.
                            newObject.StatesCount = 65535;
                        }
                        else
                        {
                            newObject.StatesCount = _multiStateValues[newObject.LutIndex].ElementsCount;
                        }
                    }

                    else
                    {
                        newObject.StatesCount = -1;
                    }
                }

                // These checks override the parsed count by type. Multistate with -1 becomes
                // 65535, binary always becomes 2, and analog always becomes -1. For example, a
                // binary object with NumOfStates 5 ends up with 2. A multistate NumOfStates of 8
                // stays 8.
                if (JalvirixBACnet.ObjectIsMultistate(newObject) && newObject.StatesCount == -1)
                {
                    newObject.StatesCount = 65535;
                }
                else if (JalvirixBACnet.ObjectIsBinary(newObject))
                {
                    newObject.StatesCount = 2;
                }
                else if (JalvirixBACnet.ObjectIsAnalog(newObject))
                {
                    newObject.StatesCount = -1;
                }
                // NotificationClass and each attribute read below are required. Only FeedbackValue
                // has a fallback.
                XmlNode notification = objectNode.SelectSingleNode("NotificationClass");

                newObject.NotificationIndex = Convert.ToInt32(notification.Attributes["Id"].Value);
                newObject.IsEvent = Convert.ToBoolean(notification.Attributes["AlarmNotify"].Value);
                newObject.NotificationTimeDelay = Convert.ToInt32(notification.Attributes["TimeDelay"].Value);
                newObject.EventEnabled = Convert.ToInt32(notification.Attributes["EventEnable"].Value);
                newObject.HighLimit = Convert.ToSingle(notification.Attributes["HighLimit"].Value, CultureInfo.InvariantCulture);
                newObject.LowLimit = Convert.ToSingle(notification.Attributes["LowLimit"].Value, CultureInfo.InvariantCulture);
                newObject.HighLimitEnabled = Convert.ToBoolean(notification.Attributes["HighLimitEnabled"].Value);
                newObject.LowLimitEnabled = Convert.ToBoolean(notification.Attributes["LowLimitEnabled"].Value);
                newObject.DeadBand = Convert.ToSingle(notification.Attributes["DeadBand"].Value, CultureInfo.InvariantCulture);
                newObject.AlarmValueActive = Convert.ToBoolean(notification.Attributes["AlarmValueActive"].Value);
                newObject.AlarmValuesId = Convert.ToInt32(notification.Attributes["AlarmValuesId"].Value);
                newObject.FaultValuesId = Convert.ToInt32(notification.Attributes["FaultValuesId"].Value);
                // AlarmValues and FaultValues are semicolon-separated integer lists. An empty
                // attribute gives an empty list.
                newObject.AlarmValues = ParseDestinationListFromString(notification.Attributes["AlarmValues"].Value);
                newObject.FaultValues = ParseDestinationListFromString(notification.Attributes["FaultValues"].Value);

                // A missing FeedbackValue attribute reads as "1". A parsed value of 0 or below is
                // then raised to 1, so FeedbackValue is always at least 1.
                newObject.FeedbackValue = Convert.ToInt32(JalvirixXML.GetAttributeWithDefault(notification, "FeedbackValue", "1"));

                if (newObject.FeedbackValue <= 0)
                {
                    newObject.FeedbackValue = 1;
                }

                // Without a Virtual element the object is neither virtual nor fixed. IsGeneral is
                // only set when the General attribute exists, otherwise it keeps its constructor
                // value.
                XmlNode virtualObject = objectNode.SelectSingleNode("Virtual");

                if (virtualObject != null)
                {
                    newObject.IsVirtual = Convert.ToBoolean(virtualObject.Attributes["Status"].Value);
                    // IsFixed makes the type and units cells read-only in PopulateCellBACType and
                    // PopulateCellUnits.
                    newObject.IsFixed = Convert.ToBoolean(virtualObject.Attributes["Fixed"].Value);

                    if (virtualObject.Attributes["General"] != null)
                    {
                        newObject.IsGeneral = Convert.ToBoolean(virtualObject.Attributes["General"].Value);
                    }
                }
                else
                {
                    newObject.IsVirtual = false;
                    newObject.IsFixed = false;
                }

                _bacObjects.Add(newObject);

                this.objectsCount++;
            }
        }

        /// <summary>
        /// The prefix uses the enum's string form from the BACnet helper, joined to the instance
        /// number. For type string T and instance 12, it returns "T_12_".
        /// </summary>
        private string GetPrefixFromObject(BACNetSrvObject newObject)
        {
            return JalvirixBACnet.GetStringFromBacType(newObject.TypeIndex) + "_" + newObject.BacInstance + "_";
        }

        /// <summary>
        /// A null node means the section is absent, and the list is left unchanged. Otherwise each
        /// NotificationClassObject child is built by its own constructor and appended to _NCList in
        /// document order.
        /// </summary>
        internal void ParseNotificationClasses(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }

            foreach (XmlNode notificationClass in auxNode.SelectNodes("NotificationClassObject"))
            {
                NotificationClassObject value = new NotificationClassObject(notificationClass);
                _NCList.Add(value);
            }
        }

        /// <summary>
        /// Same pattern as the notification classes: a null section adds nothing, and each
        /// TrendLogObject child becomes one BacTrendLog appended to _trendLogs.
        /// </summary>
        internal void ParseBACTrendLogs(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }

            foreach (XmlNode bacObjectNode in auxNode.SelectNodes("TrendLogObject"))
            {
                BacTrendLog value = new BacTrendLog(bacObjectNode);
                _trendLogs.Add(value);
            }
        }

        /// <summary>
        /// Splits on ';' and converts each piece, so "1;4;7" gives [1, 4, 7]. An empty string gives
        /// an empty list. A trailing separator leaves an empty piece, which Convert.ToInt32 rejects
        /// with a FormatException.
        /// </summary>
        private List<int> ParseDestinationListFromString(string innerText)
        {
            List<int> destinationList = new List<int>();

            if (innerText == "")
            {
                return destinationList;
            }

            string[] destinationListString = innerText.Split(';');

            foreach (string str in destinationListString)
            {
                destinationList.Add(Convert.ToInt32(str));
            }

            return destinationList;
        }

        /// <summary>
        /// Same parsing as ParseDestinationListFromString, but with a separator the caller chooses.
        /// For example, "2,5" with ',' gives [2, 5], and "" gives an empty list.
        /// </summary>
        public List<int> GetIntListFromString(string innerText, char separator)
        {
            List<int> destinationList = new List<int>();

            if (innerText == "")
            {
                return destinationList;
            }

            string[] destinationListString = innerText.Split(separator);

            foreach (string str in destinationListString)
            {
                destinationList.Add(Convert.ToInt32(str));
            }

            return destinationList;
        }


        /// <summary>
        /// A null section adds nothing. Each BACnetCalendarObject child is parsed by the
        /// BACCalendar constructor and appended to _calendars.
        /// </summary>
        internal void ParseBACCalendars(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }

            foreach (XmlNode bacObjectNode in auxNode.SelectNodes("BACnetCalendarObject"))
            {
                BACCalendar calendar = new BACCalendar(bacObjectNode);
                _calendars.Add(calendar);
            }
        }

        /// <summary>
        /// Builds one BacSchedule per BACnetSchedulerObject child and appends it to _schedules. The
        /// type is always SCH, so ObjectID comes from SCH and the parsed instance. The weekly
        /// schedule, exception list and linked object ids are filled from child elements, which
        /// must all be present.
        /// </summary>
        internal void ParseBACSchedulers(XmlNode auxNode)
        {
            if (auxNode == null)
            {
                return;
            }

            foreach (XmlNode bacObjectNode in auxNode.SelectNodes("BACnetSchedulerObject"))
            {
                BacSchedule schedule = new BacSchedule();
                for (int i = 0; i < 7; i++)
                {
                    schedule.WeekSchedule.WeekTimeValues.Add(new List<BacTimeValue>());
                }
                //Apply default value.
                schedule.ExceptionEventList = new List<BacExceptionEvent>();
                schedule.ObjIds = new List<int>();

                schedule.Name = bacObjectNode.SelectSingleNode("Name").InnerText;
                schedule.BacInstance = Convert.ToInt32(bacObjectNode.SelectSingleNode("BACInstance").InnerText);
                schedule.TypeIndex = BacnetType.SCH;
                schedule.ObjectID = JalvirixBACnet.GetObjectID(schedule.TypeIndex, schedule.BacInstance);
                schedule.ValueType = Convert.ToInt32(bacObjectNode.SelectSingleNode("ObjectType").InnerText);
                schedule.Priority = Convert.ToInt32(bacObjectNode.SelectSingleNode("Priority").InnerText);
                // The default value is parsed with InvariantCulture, like the other float fields,
                // so a '.' decimal separator works in any locale.
                schedule.ScheduleDefault = Convert.ToSingle(bacObjectNode.SelectSingleNode("DefaultValue").InnerText, CultureInfo.InvariantCulture);

                schedule.EffectiveFrom = JalvirixBACnet.GetDateEntryFromString(bacObjectNode.SelectSingleNode("EffectiveDateFrom").InnerText);
                schedule.EffectiveTo = JalvirixBACnet.GetDateEntryFromString(bacObjectNode.SelectSingleNode("EffectiveDateTo").InnerText);
                
                XmlNode weeklySchedule = bacObjectNode.SelectSingleNode("WeeklyScheduler");
                // WeekSchedule is replaced by a freshly built seven-day schedule from the
                // WeeklyScheduler element.
                schedule.WeekSchedule = ParseWeekScheduler(weeklySchedule);

                // Each Exception child becomes one BacExceptionEvent. Its dates are parsed by the
                // BACnet helper, and Type is cast from its stored number.
                foreach (XmlNode exceptionEventNode in bacObjectNode.SelectSingleNode("Exceptions").SelectNodes("Exception"))
                {
                    var exceptionEvent = new BacExceptionEvent();
                    exceptionEvent.TimeValues = new List<BacTimeValue>();
                    exceptionEvent.Name = exceptionEventNode.SelectSingleNode("Name").InnerText;
                    exceptionEvent.Index = Convert.ToInt32(exceptionEventNode.SelectSingleNode("Id").InnerText);
                    exceptionEvent.Type = (ExceptionType)Convert.ToInt32(exceptionEventNode.SelectSingleNode("Type").InnerText);
                    exceptionEvent.SingleDate = JalvirixBACnet.GetDateEntryFromString(exceptionEventNode.SelectSingleNode("Date").InnerText);
                    exceptionEvent.DateFrom = JalvirixBACnet.GetDateEntryFromString(exceptionEventNode.SelectSingleNode("DateFrom").InnerText);
                    exceptionEvent.DateTo = JalvirixBACnet.GetDateEntryFromString(exceptionEventNode.SelectSingleNode("DateTo").InnerText);
                    exceptionEvent.WeekDay = Convert.ToInt32(exceptionEventNode.SelectSingleNode("WeekDay").InnerText);
                    exceptionEvent.WeekMonth = Convert.ToInt32(exceptionEventNode.SelectSingleNode("WeekMonth").InnerText);
                    exceptionEvent.Month = Convert.ToInt32(exceptionEventNode.SelectSingleNode("Month").InnerText);
                    exceptionEvent.CalendarId = Convert.ToInt32(exceptionEventNode.SelectSingleNode("CalendarID").InnerText);
                    exceptionEvent.ExceptionPriority = Convert.ToInt32(exceptionEventNode.SelectSingleNode("Priority").InnerText);
                    foreach (XmlNode timeValueNode in exceptionEventNode.SelectSingleNode("TimeValues").SelectNodes("TimeValue"))
                    {
                        // At most 6 time values are kept per exception. For example, 8 TimeValue
                        // children keep the first 6 and ignore the rest.
                        if (exceptionEvent.TimeValues.Count < 6)
                        {
                            exceptionEvent.TimeValues.Add(GetTimeValueFromXMLNode(timeValueNode));
                        }
                    }
                    schedule.ExceptionEventList.Add(exceptionEvent);
                }
                // Each Id child under ObjIds adds one integer object id, in document order.
                foreach (XmlNode objIdNode in bacObjectNode.SelectSingleNode("ObjIds").SelectNodes("Id"))
                {
                    schedule.ObjIds.Add(Convert.ToInt32(objIdNode.InnerText));
                }
                _schedules.Add(schedule);
            }
        }

        /// <summary>
        /// Builds seven lists, where index 0 is Monday through index 6 for Sunday, and fills each
        /// from the matching day element. Each day keeps at most 6 TimeValue entries, so a day with
        /// 9 entries keeps its first 6. All seven day elements must be present, because each lookup
        /// calls SelectNodes on the result.
        /// </summary>
        private BacWeeklySchedule ParseWeekScheduler(XmlNode weekSchedulerNode)
        {
            BacWeeklySchedule weekSchedule = new BacWeeklySchedule();
            weekSchedule.WeekTimeValues = new List<List<BacTimeValue>>();
            for (int i = 0; i < 7; i++)
            {
                weekSchedule.WeekTimeValues.Add(new List<BacTimeValue>());
            }
            //Load Monday schedule
            foreach (XmlNode monTimeValueNode in weekSchedulerNode.SelectSingleNode("Monday").SelectNodes("TimeValue"))
            {
                // The limit of 6 is checked before each add, so extra entries are skipped rather
                // than ending the loop.
                if (weekSchedule.WeekTimeValues[0].Count < 6)
                {
                    weekSchedule.WeekTimeValues[0].Add(GetTimeValueFromXMLNode(monTimeValueNode));
                }
            }
            //Tuesday
            foreach (XmlNode tueTimeValueNode in weekSchedulerNode.SelectSingleNode("Tuesday").SelectNodes("TimeValue"))
            {
                if (weekSchedule.WeekTimeValues[1].Count < 6)
                {
                    weekSchedule.WeekTimeValues[1].Add(GetTimeValueFromXMLNode(tueTimeValueNode));
                }
            }
            //Wednesday
            foreach (XmlNode wedTimeValueNode in weekSchedulerNode.SelectSingleNode("Wednesday").SelectNodes("TimeValue"))
            {
                if (weekSchedule.WeekTimeValues[2].Count < 6)
                {
                    weekSchedule.WeekTimeValues[2].Add(GetTimeValueFromXMLNode(wedTimeValueNode));
                }
            }
            //Thursday
            foreach (XmlNode thrTimeValueNode in weekSchedulerNode.SelectSingleNode("Thursday").SelectNodes("TimeValue"))
            {
                if (weekSchedule.WeekTimeValues[3].Count < 6)
                {
                    weekSchedule.WeekTimeValues[3].Add(GetTimeValueFromXMLNode(thrTimeValueNode));
                }
            }
            //Friday
            foreach (XmlNode friTimeValueNode in weekSchedulerNode.SelectSingleNode("Friday").SelectNodes("TimeValue"))
            {
                if (weekSchedule.WeekTimeValues[4].Count < 6)
                {
                    weekSchedule.WeekTimeValues[4].Add(GetTimeValueFromXMLNode(friTimeValueNode));
                }
            }
            //Saturday
            foreach (XmlNode satTimeValueNode in weekSchedulerNode.SelectSingleNode("Saturday").SelectNodes("TimeValue"))
            {
                if (weekSchedule.WeekTimeValues[5].Count < 6)
                {
                    weekSchedule.WeekTimeValues[5].Add(GetTimeValueFromXMLNode(satTimeValueNode));
                }
            }
            //Sunday
            foreach (XmlNode sunTimeValueNode in weekSchedulerNode.SelectSingleNode("Sunday").SelectNodes("TimeValue"))
            {
                if (weekSchedule.WeekTimeValues[6].Count < 6)
                {
                    weekSchedule.WeekTimeValues[6].Add(GetTimeValueFromXMLNode(sunTimeValueNode));
                }
            }
            return weekSchedule;
        }

        /// <summary>
        /// Maps one TimeValue element to a BacTimeValue. The XML names EndHour, EndMinute and
        /// EndSecond go to the Finish fields, and DayOfWeek goes to WeekDay. Value is parsed with
        /// InvariantCulture, and every child element must be present.
        /// </summary>
        private BacTimeValue GetTimeValueFromXMLNode(XmlNode timeValueNode)
        {
            return new BacTimeValue()
            {
                HasEndTime = Convert.ToBoolean(timeValueNode.SelectSingleNode("HasEndTime").InnerText),
                StartHour = Convert.ToInt32(timeValueNode.SelectSingleNode("StartHour").InnerText),
                StartMinute = Convert.ToInt32(timeValueNode.SelectSingleNode("StartMinute").InnerText),
                StartSecond = Convert.ToInt32(timeValueNode.SelectSingleNode("StartSecond").InnerText),
                FinishHour = Convert.ToInt32(timeValueNode.SelectSingleNode("EndHour").InnerText),
                FinishMinute = Convert.ToInt32(timeValueNode.SelectSingleNode("EndMinute").InnerText),
                FinishSecond = Convert.ToInt32(timeValueNode.SelectSingleNode("EndSecond").InnerText),
                WeekDay = Convert.ToInt32(timeValueNode.SelectSingleNode("DayOfWeek").InnerText),
                Value = Convert.ToSingle(timeValueNode.SelectSingleNode("Value").InnerText, CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Appends one cell per column for _bacObjects[i], in the column order of the grid. Cell 0
        /// must stay the config ID, because the NC and state-text handlers read it. COL_NC must
        /// match the position of the NC cell. forcedName, forceType and forceInstance let the
        /// caller fix the name, lock the type or lock the instance for this row. types limits the
        /// choices in the type combo box.
        /// </summary>
        internal void PopulateRow(ref
            DataGridViewRow row, 
            int i, List<BacnetType>
            types = null, bool forceInstance = false, 
            bool forceType = false,
            string forcedName = "")
        {
            // Config ID
            PopulateCellConfigID(_bacObjects[i], row);

            // Enabled
            PopulateCellEnabled(_bacObjects[i], row);

            // Description
            PopulateCellDescription(_bacObjects[i], row);

            // Bac Name
            PopulateCellBACName(_bacObjects[i], row, forcedName);

            // Type
            PopulateCellBACType(_bacObjects[i], row, forceType, types);

            // Instance
            PopulateCellBACInstance(_bacObjects[i], row, forceInstance);

            // Units
            PopulateCellUnits(_bacObjects[i], row);

            // NC
            PopulateCellNC(i, row);

            // State Text
            PopulateCellStateText(i, row);

            // Number of states
            PopulateCellNumberOfStates(_bacObjects[i], row);

            // Relinquish default
            PopulateCellRelinquishDefault(_bacObjects[i], row);

            //COV increment
            PopulateCellCOVIncrement(_bacObjects[i], row);

        }

        /// <summary>
        /// Shows ConfigID plus one, so ConfigID 0 appears as "1". The handlers subtract 1 from this
        /// text to get back to the _bacObjects index. The cell is read-only so that mapping cannot
        /// be edited.
        /// </summary>
        private void PopulateCellConfigID(BACNetSrvObject bacObject, DataGridViewRow row)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = (bacObject.ConfigID + 1).ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            cell.ReadOnly = true;
        }

        private void PopulateCellEnabled(BACNetSrvObject bacObject, DataGridViewRow row)
        {
            DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
            cell.Value = bacObject.Active;
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            row.Cells.Add(cell);
        }

        /// <summary>
        /// MaxInputLength limits typed characters to maxLength, which defaults to
        /// MAX_TOTAL_BYTES_DESCRIPTION. The cell is locked when autoBacName is on, the same as the
        /// name cell.
        /// </summary>
        private void PopulateCellDescription(BACNetSrvObject bacObject, DataGridViewRow row, int maxLength = MAX_TOTAL_BYTES_DESCRIPTION)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = bacObject.Description;
            cell.MaxInputLength = maxLength;
            row.Cells.Add(cell);
            cell.ReadOnly = autoBacName;
        }

        /// <summary>
        /// Name precedence: a non-empty forcedName comes first, then the bare Name when forceName
        /// is set, then Prefix plus Name when autoBacName is on, and otherwise the bare Name. For
        /// example, Prefix "T_3_" with Name "Pump" under autoBacName shows "T_3_Pump".
        /// </summary>
        private void PopulateCellBACName(BACNetSrvObject bacObject, DataGridViewRow row, string forcedName)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();

            if(forcedName != "")
            {
                cell.Value = forcedName;
            }
            else if (forceName)
            {
                cell.Value = bacObject.Name;
            }
            else
            {
                if (autoBacName)
                {
                    cell.Value = bacObject.Prefix + bacObject.Name;
                }
                else
                {

                    cell.Value = bacObject.Name;
                }
            }
            cell.MaxInputLength = maxBacNameLength;
            row.Cells.Add(cell);
            // Read-only follows autoBacName only, so a forced name is still editable unless
            // autoBacName is on.
            cell.ReadOnly = autoBacName;
        }

        private void PopulateCellBACType(BACNetSrvObject bacObject, DataGridViewRow row, bool forceType, List<BacnetType> types = null)
        {
            DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();

            // The helper fills the combo box items, filtered by types when a list is given. The
            // cell value must be one of those item strings, which is why the enum is turned into
            // its type string.
            cell = JalvirixBACnet.PopulateTypesComboBox(cell, false, types);

            cell.FlatStyle = FlatStyle.Flat;
            // DisplayStyle Nothing hides the drop-down button until the cell is edited.
            cell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;

            cell.Value = JalvirixBACnet.ParseBacTypeString(bacObject.TypeIndex);
            row.Cells.Add(cell);
            // Fixed objects and rows with forceType cannot change type.
            cell.ReadOnly = bacObject.IsFixed || forceType;
        }

        private void PopulateCellBACInstance(BACNetSrvObject bacObject, DataGridViewRow row, bool forceInstance)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = bacObject.BacInstance.ToString();
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);

            cell.ReadOnly = forceInstance;
        }
        private void PopulateCellUnits(BACNetSrvObject bacObject, DataGridViewRow row)
        {
            // Each row gets a clone of the shared unitsComboBox template, so the rows do not share
            // one cell instance. The value is the units index, where -1 means none.
            GroupedComboBoxCell cell = (GroupedComboBoxCell)unitsComboBox.Clone();
            cell.Value = bacObject.BacUnits.index;
            row.Cells.Add(cell);

            // Units can only be edited for analog objects, and never for fixed objects. The
            // IsFixed check runs last, so it overrides the analog result.
            if (JalvirixBACnet.ObjectIsAnalog(bacObject))
            {
                cell.ReadOnly = false;
            }
            else
            {
                cell.ReadOnly = true;
            }

            if (bacObject.IsFixed)
            {
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// cfgId is the _bacObjects index used for the initial text. The click handler recomputes
        /// it from the selected row's cell 0, so the handler acts on the row selected at click
        /// time.
        /// </summary>
        private void PopulateCellNC(int cfgId, DataGridViewRow row)
        {
            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();

            cell.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                Control buttonControl = (Control)o;
                // The grid is two parents above the button control.
                DataGridView dataGrid = (DataGridView)buttonControl.Parent.Parent;
                DataGridViewCell cell0 = dataGrid.SelectedCells[0];
                DataGridViewRow selectedRow = dataGrid.Rows[cell0.RowIndex];
                // The text in cell 0 is ConfigID plus one, so subtracting 1 gives the _bacObjects
                // index. For example, "5" gives index 4.
                cfgId = Convert.ToInt32(selectedRow.Cells[0].Value.ToString()) - 1;
                BACNetSrvObject selectedObject = _bacObjects[cfgId];
                List<BACNetSrvObject> objectList = new List<BACNetSrvObject>();

                // The dialog only opens when every selected cell is in the NC column. Otherwise
                // the handler returns without setting Handled.
                foreach (DataGridViewCell cellAux in dataGrid.SelectedCells)
                {
                    if (cellAux.ColumnIndex != this.COL_NC)
                    {
                        return;
                    }
                    // The config ID shown in cell 0 of each selected row gives the _bacObjects
                    // index, whatever the row order.
                    objectList.Add(_bacObjects[Convert.ToInt32(dataGrid.Rows[cellAux.RowIndex].Cells[0].Value.ToString()) - 1]);
                }

                // All selected objects must share the type of the first selected row's object. A
                // mixed selection returns without opening the dialog.
                foreach (BACNetSrvObject bacObj in objectList)
                {
                    if (bacObj.TypeIndex != selectedObject.TypeIndex)
                    {
                        return;
                    }
                }
                using (frmNCSelection ncFrm = new frmNCSelection(selectedObject, _NCList))
                {
                    ncFrm.ShowDialog();

                    if (ncFrm.DialogResult == DialogResult.OK)
                    {
                        // On OK, the first selected object is replaced by the dialog's object.
                        // Then every selected object, found by its ConfigID, gets the notification
                        // fields copied from that result, so one edit applies to the whole
                        // selection.
                        _bacObjects[cfgId] = ncFrm.ModifiedObject;
                        for (int i = 0; i < objectList.Count; i++)
                        {
                            int id = objectList[i].ConfigID;
                            _bacObjects[id] = CopyNCParams(ncFrm.ModifiedObject, objectList[i]);
                        }
                        // NotificationIndex -1 means no class and is shown as "-", the same as in
                        // the initial cell text below.
                        if (ncFrm.ModifiedObject.NotificationIndex == -1)
                        {
                            e.Text = "-";
                        }
                        else
                        {
                            e.Text = ncFrm.ModifiedObject.NotificationIndex.ToString();
                        }
                        // Only an OK result marks the configuration as needing a save. Cancel
                        // still reaches the Handled flag below.
                        UpdateNeedSave("", e);
                    }
                }
                e.Handled = true;
            };

            if (_bacObjects[cfgId].NotificationIndex == -1)
            {
                cell.Value = "-";
            }
            else
            {
                cell.Value = _bacObjects[cfgId].NotificationIndex.ToString();
            }
            row.Cells.Add(cell);
        }

        /// <summary>
        /// The cell shows the object's state table as "index: first text; second text". The click
        /// handler opens the multistate or binary selector, depending on the type of the row
        /// selected at click time.
        /// </summary>
        void PopulateCellStateText(int cfgId, DataGridViewRow row)
        {
            DataGridViewTextButtonCell cell = new DataGridViewTextButtonCell();

            cell.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                Control buttonControl = (Control)o;
                DataGridView dataGrid = (DataGridView)buttonControl.Parent.Parent;
                DataGridViewCell cell0 = dataGrid.SelectedCells[0];
                DataGridViewRow selectedRow = dataGrid.Rows[cell0.RowIndex];
                // As in the NC handler, the object comes from the selected row's cell 0 minus one,
                // not from the captured index.
                cfgId = Convert.ToInt32(selectedRow.Cells[0].Value.ToString()) - 1;
                BACNetSrvObject value = new BACNetSrvObject();
                value = _bacObjects[cfgId];

                if (JalvirixBACnet.ObjectIsMultistate(value))
                {
                    // The selector starts at the index that ParseLutIndex gets from the current
                    // cell text, and it receives a copy of the list made by ToList.
                    using (frmMultiStateSelectorText selector = new frmMultiStateSelectorText(_multiStateValues.ToList(), ParseLutIndex(e.Text)))
                    {
                        selector.ShowDialog();
                        // SelectedIndex -1 leaves the text unchanged. The handler writes only
                        // e.Text, and the object's LutIndex is not set here.
                        if (selector.SelectedIndex != -1)
                        {
                            // 255 from the selector means "no table" and
                            // is shown as "-".
                            if (selector.SelectedIndex == 255)
                            {
                                e.Text = "-";
                            }
                            else
                            {
                                // Shows the first two texts of the table, and adds "(...)" when it
                                // has more than two. For example, table 2 with Off, On and Auto
                                // shows "2: Off; On(...)".
                                e.Text = selector.SelectedIndex + ": " + _multiStateValues[selector.SelectedIndex].TextsList[0] + "; " + _multiStateValues[selector.SelectedIndex].TextsList[1];
                                if (_multiStateValues[selector.SelectedIndex].ElementsCount > 2)
                                {
                                    e.Text += "(...)";
                                }
                            }
                        }
                        e.Handled = true;


                    }
                }
                else if (JalvirixBACnet.ObjectIsBinary(value))
                {
                    using (frmBinaryStateSelector selector = new frmBinaryStateSelector(_binaryStateValues.ToList(), ParseLutIndex(e.Text)))
                    {
                        selector.ShowDialog();
                        if (selector.SelectedIndex != -1)
                        {
                            if (selector.SelectedIndex == 255)
                            {
                                e.Text = "-";
                            }
                            else
                            {
                                // Binary tables show their active and inactive texts. For example,
                                // table 1 with On and Off shows "1: On; Off".
                                e.Text = selector.SelectedIndex + ": " + _binaryStateValues[selector.SelectedIndex].ActiveText + "; " + _binaryStateValues[selector.SelectedIndex].InactiveText;

                            }
                        }
                        e.Handled = true;
                    }
                }
            };

            // -1 means no table and shows "-". For a non-binary, non-multistate object with a
            // table set, neither branch runs and the value stays null.
            if (_bacObjects[cfgId].LutIndex == -1)
            {
                cell.Value = "-";
            }
            else
            {
                if (JalvirixBACnet.ObjectIsMultistate(_bacObjects[cfgId]))
                {
                    cell.Value = _bacObjects[cfgId].LutIndex + ": " + _multiStateValues[_bacObjects[cfgId].LutIndex].TextsList[0] + "; " + _multiStateValues[_bacObjects[cfgId].LutIndex].TextsList[1];
                    if (_multiStateValues[_bacObjects[cfgId].LutIndex].ElementsCount > 2)
                    {
                        cell.Value += "(...)";
                    }
                }
                else if (JalvirixBACnet.ObjectIsBinary(_bacObjects[cfgId]))
                {
                    cell.Value = _bacObjects[cfgId].LutIndex + ": " + _binaryStateValues[_bacObjects[cfgId].LutIndex].ActiveText + "; " + _binaryStateValues[_bacObjects[cfgId].LutIndex].InactiveText;
                }
            }

            row.Cells.Add(cell);
            
            // Analog objects have no state text, so the cell is locked for them. forceName locks
            // it for every type.
            if (JalvirixBACnet.ObjectIsAnalog(_bacObjects[cfgId]))
            {
                cell.ReadOnly = true;
            }
            else
            {
                cell.ReadOnly = false;
            }

            if (forceName)
            {
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// ParseNumOfstatesFromString turns StatesCount into the shown text. The count can only be
        /// edited when it is not fixed by the type or by a table: binary is always 2, analog is -1,
        /// and a LUT sets the count. forceName locks the cell in every case.
        /// </summary>
        void PopulateCellNumberOfStates(BACNetSrvObject bacObject, DataGridViewRow row)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = ParseNumOfstatesFromString(bacObject.StatesCount);
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            if (JalvirixBACnet.ObjectIsBinary(bacObject) || JalvirixBACnet.ObjectIsAnalog(bacObject) || bacObject.LutIndex != -1)
            {
                cell.ReadOnly = true;
            }
            else
            {
                cell.ReadOnly = false;
            }

            if (forceName)
            {
                cell.ReadOnly = true;
            }
        }

        void PopulateCellRelinquishDefault(BACNetSrvObject bacObject, DataGridViewRow row)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = ParseRDFromString(bacObject.RelinquishDefault);
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            // Value and input objects get a read-only relinquish default, as decided by
            // RelinquishIsReadOnly.
            cell.ReadOnly = RelinquishIsReadOnly(bacObject);
        }

        /// <summary>
        /// True for value or input objects, so only the remaining types, such as outputs, can edit
        /// the relinquish default.
        /// </summary>
        private static bool RelinquishIsReadOnly(BACNetSrvObject bacObject)
        {
            return JalvirixBACnet.ObjectIsValue(bacObject) || JalvirixBACnet.ObjectIsInput(bacObject);
        }

        /// <summary>
        /// The relinquish default a new object of this type gets. Only outputs get a usable one: 1
        /// for multistate, because its states are numbered from 1 in this code's defaults, and 0
        /// otherwise. Non-outputs get -1.
        /// </summary>
        private static float DefaultRelinquish(BACNetSrvObject bacObject)
        {
            if (JalvirixBACnet.ObjectIsOutput(bacObject))
            {
                if (JalvirixBACnet.ObjectIsMultistate(bacObject))
                {
                    return 1.0f;
                }
                return 0.0f;
            }
            return -1.0f;
        }

        /// <summary>
        /// The COV increment a new object of this type gets: binary and multistate objects get
        /// -1, and all other objects get 0.
        /// </summary>
        private static float DefaultCov(BACNetSrvObject bacObject)
        {
            if (JalvirixBACnet.ObjectIsBinary(bacObject) || JalvirixBACnet.ObjectIsMultistate(bacObject))
            {
                return -1.0f;
            }
            return 0.0f;
        }

        /// <summary>
        /// The COV text comes from ParseCOVFromString. Only analog objects can edit COV, which
        /// matches ParseBACObjects setting -1 for every other type.
        /// </summary>
        void PopulateCellCOVIncrement(BACNetSrvObject bacObject, DataGridViewRow row)
        {
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = ParseCOVFromString(bacObject.Cov);
            cell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            row.Cells.Add(cell);
            if (JalvirixBACnet.ObjectIsAnalog(bacObject))
            {
                cell.ReadOnly = false;
            }
            else
            {
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Copies the notification, alarm limit, dead band, alarm and fault fields and
        /// FeedbackValue from src onto dst, then returns dst. Name, type, instance and other fields
        /// of dst are not touched.
        /// </summary>
        private BACNetSrvObject CopyNCParams(BACNetSrvObject srcObject, BACNetSrvObject dstObject)
        {
            dstObject.NotificationIndex = srcObject.NotificationIndex;
            dstObject.IsEvent = srcObject.IsEvent;
            dstObject.NotificationTimeDelay = srcObject.NotificationTimeDelay;
            dstObject.EventEnabled = srcObject.EventEnabled;
            dstObject.HighLimit = srcObject.HighLimit;
            dstObject.LowLimit = srcObject.LowLimit;
            dstObject.DeadBand = srcObject.DeadBand;
            dstObject.LowLimitEnabled = srcObject.LowLimitEnabled;
            dstObject.HighLimitEnabled = srcObject.HighLimitEnabled;
            dstObject.AlarmValueActive = srcObject.AlarmValueActive;
            dstObject.AlarmValuesId = srcObject.AlarmValuesId;
            dstObject.FaultValuesId = srcObject.FaultValuesId;
            dstObject.AlarmValues = srcObject.AlarmValues;
            dstObject.FaultValues = srcObject.FaultValues;
            dstObject.FeedbackValue = srcObject.FeedbackValue;
            return dstObject;
        }

        /// <summary>
        /// Recomputes every object's NotificationIndex after the classes in deletedNC are removed,
        /// using CalculateNCTIndexAfterDeleting. It then asks the grid to refresh the NC cell of
        /// that object's ConfigID.
        /// </summary>
        public void DeleteNCIdx(List<int> deletedNC)
        {
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                // Each object is replaced in _bacObjects by one built through the BACNetSrvObject
                // constructor that takes the existing object.
                BACNetSrvObject bacObject = new BACNetSrvObject(_bacObjects[i]);
                bacObject.NotificationIndex = CalculateNCTIndexAfterDeleting(bacObject.NotificationIndex, deletedNC);
                _bacObjects[i] = bacObject;
                // The update is raised for every object, even when its index did not change. An
                // index of -1 is sent as "-", as in the NC cell.
                UpdateObjectInDataGridView.Invoke(
                    new CellModificationModel { ColIndex = COL_NC, 
                        ObjIndex = bacObject.ConfigID, 
                        NewValue = (bacObject.NotificationIndex == -1) ? "-" : bacObject.NotificationIndex.ToString()
                    }, 
                    new System.EventArgs()
                );
            }
        }
    }
}
