/*
 * Converts the router's BACnet configuration to and from XML, and builds BACnet server objects
 * from tab-separated protocol signal files. The generation helpers each build one element from the
 * caller's XmlDocument and return it without attaching it, so the caller places it in the tree;
 * CreateSchedulerNode nests the weekly schedule, exception, time-value and object-id helpers under
 * one scheduler element. The table parsers clear and refill _BDTTable, _multiStateValues,
 * _binaryStateValues and _MAPTables from XML nodes. The signal-file parsers call
 * CreateBacNetObject once per qualifying row, which appends to _bacObjects, while the callers
 * advance the shared objectsCount. CreateStatesTable and CreateAlarmFaultTables then work on
 * _enabledBacObjects and _errorSignals, compacting the state tables and deduplicating alarm and
 * fault lists, and rewrite each object's indexes to point into those rebuilt tables.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace QuameTix
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        #region XML GENERATION METHODS
        /// <summary>
        /// Serialises _schedulers[i] into a BACnetSchedulerObject element, so i must be a valid
        /// index into _schedulers. Scalar fields come first, then the dates as ToDefString text,
        /// then WeeklyScheduler, Exceptions and ObjIds in that order. The element is created by
        /// xDoc but not appended to it, so the caller must attach it.
        /// </summary>
        internal XmlElement CreateSchedulerNode(int i, XmlDocument xDoc)
        {
            XmlElement xBACnet, xVar;
            xBACnet = xDoc.CreateElement("BACnetSchedulerObject");

            xVar = xDoc.CreateElement("Name");
            xVar.InnerText = _schedulers[i].name.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("ObjectID");
            xVar.InnerText = _schedulers[i].objectID.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("TypeIndex");
            // TypeIndex is written as the integer value of typeIndex rather than its name, so
            // anything reading this element back has to convert from the number.
            xVar.InnerText = ((int)_schedulers[i].typeIndex).ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("BACInstance");
            xVar.InnerText = _schedulers[i].bacInstance.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("ObjectType");
            xVar.InnerText = _schedulers[i].valueType.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Priority");
            xVar.InnerText = _schedulers[i].priority.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("DefaultValue");
            xVar.InnerText = _schedulers[i].schedulerDefault.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("EffectiveDateFrom");
            xVar.InnerText = _schedulers[i].effectiveFrom.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("EffectiveDateTo");
            xVar.InnerText = _schedulers[i].effectiveTo.ToDefString();
            xBACnet.AppendChild(xVar);
            // The weekly schedule comes from CreateWeeklyScheduleNode and sits after the effective
            // dates.
            xVar = CreateWeeklyScheduleNode(xDoc, _schedulers[i].weekSchedule);
            xBACnet.AppendChild(xVar);
            // The Exceptions container is always written and stays empty when the scheduler has no
            // exception events. Each event becomes one Exception child, kept in list order.
            xVar = xDoc.CreateElement("Exceptions");
            foreach(ExceptionEvent exc in _schedulers[i].exceptionEventList)
            {
                XmlElement xAux = CreateExceptionNode(exc, xDoc);
                xVar.AppendChild(xAux);                
            }
            xBACnet.AppendChild(xVar);
            // Each int in objIds becomes its own Id child under ObjIds, in list order.
            xVar = xDoc.CreateElement("ObjIds");
            foreach (int obj in _schedulers[i].objIds)
            {
                XmlElement xAux = CreateObjectIdsNode(obj, xDoc);
                xVar.AppendChild(xAux);                
            }
            xBACnet.AppendChild(xVar);
            return xBACnet;
        }

        /// <summary>
        /// Maps weekTimeValues[0] through weekTimeValues[6] to Monday through Sunday, so the list
        /// must hold at least seven per-day lists or the indexer throws. A day with no entries
        /// still produces its empty day element, which keeps all seven day names present in the
        /// output.
        /// </summary>
        private XmlElement CreateWeeklyScheduleNode(XmlDocument xDoc, WeeklyScheduler weekScheduler)
        {
            XmlElement xBACnet, xVar;
            xBACnet = xDoc.CreateElement("WeeklyScheduler");
            xVar = xDoc.CreateElement("Monday");
            // Entries are written in stored order, with no sorting by start time.
            foreach(TimeValue timeValue in weekScheduler.weekTimeValues[0])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);                
            }
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Tuesday");
            foreach (TimeValue timeValue in weekScheduler.weekTimeValues[1])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Wednesday");
            foreach (TimeValue timeValue in weekScheduler.weekTimeValues[2])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Thursday");
            foreach (TimeValue timeValue in weekScheduler.weekTimeValues[3])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Friday");
            foreach (TimeValue timeValue in weekScheduler.weekTimeValues[4])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Saturday");
            foreach (TimeValue timeValue in weekScheduler.weekTimeValues[5])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Sunday");
            foreach (TimeValue timeValue in weekScheduler.weekTimeValues[6])
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            return xBACnet;
        }

       /// <summary>
       /// Writes every field, including the end hour, minute and second, even when hasEndTime is
       /// false. A reader has to check HasEndTime to know whether the end fields mean anything.
       /// </summary>
       private XmlElement CreateTimeValueNode(TimeValue timeValue, XmlDocument xDoc)
       {
            XmlElement xBACnet, xVar;
            xBACnet = xDoc.CreateElement("TimeValue");
            xVar = xDoc.CreateElement("HasEndTime");
            xVar.InnerText = timeValue.hasEndTime.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("StartHour");
            xVar.InnerText = timeValue.startHour.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("StartMinute");
            xVar.InnerText = timeValue.startMinute.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("StartSecond");
            xVar.InnerText = timeValue.startSecond.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("EndHour");
            xVar.InnerText = timeValue.endHour.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("EndMinute");
            xVar.InnerText = timeValue.endMinute.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("EndSecond");
            xVar.InnerText = timeValue.endSecond.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("DayOfWeek");
            xVar.InnerText = timeValue.weekDay.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Value");
            xVar.InnerText = timeValue.value.ToString();
            xBACnet.AppendChild(xVar);
            return xBACnet;
        }

        /// <summary>
        /// Writes all date, weekday, month and calendar fields for every exception, whatever its
        /// Type. The Type value tells a reader which of those fields apply. Type goes out as its
        /// integer value, as TypeIndex does in the scheduler node.
        /// </summary>
        private XmlElement CreateExceptionNode(ExceptionEvent exc, XmlDocument xDoc)
        {            
            XmlElement xBACnet, xVar;
            xBACnet = xDoc.CreateElement("Exception");
            xVar = xDoc.CreateElement("Name");
            xVar.InnerText = exc.name.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Id");
            xVar.InnerText = exc.id.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Type");
            xVar.InnerText = ((int)exc.type).ToString();
            xBACnet.AppendChild(xVar);           
            xVar = xDoc.CreateElement("Date");
            xVar.InnerText = exc.date.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("DateFrom");
            xVar.InnerText = exc.dateFrom.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("DateTo");
            xVar.InnerText = exc.dateTo.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("WeekDay");
            xVar.InnerText = exc.weekDay.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("WeekMonth");
            xVar.InnerText = exc.weekMonth.ToString();
            xBACnet.AppendChild(xVar);            
            xVar = xDoc.CreateElement("Month");
            xVar.InnerText = exc.month.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("CalendarID");
            xVar.InnerText = exc.calendarID.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Priority");
            xVar.InnerText = exc.exceptionPriority.ToString();
            xBACnet.AppendChild(xVar);
            // Exception time values reuse CreateTimeValueNode, so they have the same layout as the
            // entries in the weekly schedule.
            xVar = xDoc.CreateElement("TimeValues");
            foreach (TimeValue timeValue in exc.timeValues)
            {
                XmlElement xAux = CreateTimeValueNode(timeValue, xDoc);
                xVar.AppendChild(xAux);
            }
            xBACnet.AppendChild(xVar);
            return xBACnet;
        }

        /// <summary>
        /// Produces a single Id element whose text is the decimal form of id. For example, 42 gives
        /// an Id element containing 42.
        /// </summary>
        private XmlElement CreateObjectIdsNode(int id, XmlDocument xDoc)
        {
            XmlElement xBACnet;
            xBACnet = xDoc.CreateElement("Id");
            xBACnet.InnerText = id.ToString();
            return xBACnet;
        }

        /// <summary>
        /// Serialises one calendar entry as a CalendarEntry element. Unlike CreateExceptionNode,
        /// the type is written with ToString rather than cast to int. The dates use ToDefString, as
        /// in the scheduler node.
        /// </summary>
        private XmlElement CreateCalendarEntryNode(CalendarEntry entry, XmlDocument xDoc)
        {
            XmlElement xBACnet, xVar;
            xBACnet = xDoc.CreateElement("CalendarEntry");
            xVar = xDoc.CreateElement("Type");
            xVar.InnerText = entry.type.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Description");
            xVar.InnerText = entry.description.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Date");
            xVar.InnerText = entry.date.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("DateFrom");
            xVar.InnerText = entry.dateFrom.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("DateTo");
            xVar.InnerText = entry.dateTo.ToDefString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("Month");
            xVar.InnerText = entry.month.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("WeekMonth");
            xVar.InnerText = entry.weekMonth.ToString();
            xBACnet.AppendChild(xVar);
            xVar = xDoc.CreateElement("WeekDay");
            xVar.InnerText = entry.weekDay.ToString();
            xBACnet.AppendChild(xVar);
            return xBACnet;
        }

        /// <summary>
        /// Builds one BACNetSrvObject from the arguments and appends it to _bacObjects. The order
        /// of steps matters: the instance must be settled before objectID and prefix are derived
        /// from it, and lutIndex must be normalised before it chooses how numOfStates is set.
        /// </summary>
        public void CreateBacNetObject(string bacName, BACNetType type, bool active, int units, int stateIndex, int mapIndex, string nc, int idxConfig, int idxExternal, bool isVirtual, bool isFixed, int bacInstance = -1, int numOfStates = -1, bool isGeneral = false, string description = "", int conversionID = -1, bool conversionInverted = false)
        {
            BACNetSrvObject tmp = new BACNetSrvObject();
            // Both indexes are narrowed to short. In C#'s default unchecked context, values
            // outside the short range are truncated rather than rejected.
            tmp.configID = (short)idxConfig;
            tmp.externalID = (short)idxExternal;
            tmp.typeIndex = type;
            tmp.active = active;
            tmp.units = JalvirixBACnet.GetUnitsFromIndex(units);

            // With no instance given, the new object takes the highest instance among existing
            // objects of the same type plus one. For example, AV objects at instances 1, 4 and 2
            // give 5, and a type with no objects yet gives 0. Each type is numbered separately.
            if (bacInstance == -1)
            {
                int biggestInstance = -1;
                foreach (BACNetSrvObject obj in _bacObjects)
                {
                    if (obj.typeIndex == tmp.typeIndex && obj.bacInstance > biggestInstance)
                    {
                        biggestInstance = obj.bacInstance;
                    }
                }
                tmp.bacInstance = biggestInstance + 1;
            }
            else
            {
                tmp.bacInstance = bacInstance;
            }
            // The object id is derived only after the instance is final, so it matches the
            // instance that was auto-assigned or passed in.
            tmp.objectID = JalvirixBACnet.GetObjectID(tmp.typeIndex, tmp.bacInstance);
            tmp.lutIndex = stateIndex;
            // The Modbus parsers pass 255 as the state index; it is turned into -1, the value the
            // numOfStates logic below treats as having no state table.
            if (tmp.lutIndex == 255) { tmp.lutIndex = -1; }
            tmp.mapIndex = mapIndex;
            // Binary and multi-state objects get cov -1 and all other types get 0.
            if (JalvirixBACnet.ObjectIsBinary(tmp) || JalvirixBACnet.ObjectIsMultistate(tmp))
            {
                tmp.cov = -1;
            }
            else
            {
                tmp.cov = 0;
            }
            // Only output objects get a relinquish default. Multi-state outputs use 1 because
            // BACnet multi-state values count from 1, analog and binary outputs use 0, and every
            // other object gets -1.
            if (JalvirixBACnet.ObjectIsOutput(tmp))
            {
                if (JalvirixBACnet.ObjectIsMultistate(tmp))
                {
                    tmp.relinquishDefault = 1;
                }
                else //Analog and Binary
                {
                    tmp.relinquishDefault = 0;
                }
            }
            else
            {
                tmp.relinquishDefault = -1;
            }
            // An explicit numOfStates always wins. With -1, a multi-state object with no table
            // gets 65535, and one whose lutIndex is within _multiStateValues takes that table's
            // numberOfElements. For example, lutIndex 3 with five tables uses entry 3's count. If
            // the index is out of range, the last branch keeps -1.
            if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(tmp) && tmp.lutIndex == -1)
            {
                tmp.numOfStates = 65535;
            }
            else if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(tmp) && _multiStateValues.Count > tmp.lutIndex)
            {
                tmp.numOfStates = _multiStateValues[tmp.lutIndex].numberOfElements;
            }
            else
            {
                tmp.numOfStates = numOfStates;
            }
            // The prefix joins the type's string form, the final instance and underscores. For
            // example, an instance of 7 gives the type string followed by _7_.
            tmp.prefix = JalvirixBACnet.GetStringFromBacType(type) + "_" + tmp.bacInstance + "_";
            // An empty name falls back to New Object_ plus objectsCount. The parsers raise
            // objectsCount only after this call returns, so the count before the increment is the
            // one used.
            if (bacName == "")
            {
                tmp.name = "New Object_" + objectsCount;
            }
            else
            {
                tmp.name = bacName;
            }
            tmp.description = description;
            // nc starts at -1, which keeps a new object out of CreateAlarmFaultTables until nc is
            // set to something else.
            tmp.nc = -1;
            tmp.alarmValues = new List<int>();
            tmp.faultValues = new List<int>();
            tmp.eventEnable = 0xe0;
            tmp.filterIDs = new List<ConversionID>();
            tmp.operationIDs = new List<ConversionID>();
            // A conversion is added to operationIDs only when conversionID is not -1; filterIDs
            // always starts empty. The given id is narrowed to short.
            if (conversionID != -1)
            {
                ConversionID tmpConvID = new ConversionID();
                tmpConvID.id = (short)conversionID;
                tmpConvID.isInverted = conversionInverted;
                tmp.operationIDs.Add(tmpConvID);
            }
            tmp.conversionID = 255; // Unconfigured
            tmp.isVirtual = isVirtual;
            tmp.isFixed = isFixed;
            tmp.isGeneral = isGeneral;
            _bacObjects.Add(tmp);
        }

        /// <summary>
        /// Writes _BDTTable[i] as attributes rather than child elements. ParseBDTTables reads back
        /// the same five attribute names. The Enabled attribute holds bool.ToString text, which
        /// Convert.ToBoolean accepts on the way back.
        /// </summary>
        internal XmlElement CreateBDTNode(int i, XmlDocument xDoc)
        {
            XmlElement xBACnet;
            xBACnet = xDoc.CreateElement("BDTObject");
            xBACnet.SetAttribute("Enabled", _BDTTable[i].isEnabled.ToString());            
            xBACnet.SetAttribute("IP", _BDTTable[i].ipAddress);
            xBACnet.SetAttribute("Port", _BDTTable[i].port.ToString());
            xBACnet.SetAttribute("Mask", _BDTTable[i].mask);
            xBACnet.SetAttribute("Description", _BDTTable[i].description);
            return xBACnet;
        }
        #endregion

        #region XML PARSING METHODS        
        /// <summary>
        /// Picks a BACnet type label from the datapoint value's text: "5: BV" when it begins with
        /// "1", otherwise "2: AV". For example, "1.001" gives BV and "9.001" gives AV; null also
        /// gives AV.
        /// </summary>
        internal string GetTypeFromKNXEIS(object DPT)
        {
            if (DPT == null)
            {
                return "2: AV";
            }
            if ((DPT != null) && (DPT.ToString().StartsWith("1")))
            {
                return "5: BV";
            }
            return "2: AV";
        }

        /// <summary>
        /// Compacts the state lookup tables to only those in use. Multi-state and binary tables
        /// share one index space, with multi-state entries first. Example: with five multi-state
        /// tables of which 1 and 3 are used, the enabled list is [1,3] and an object at lutIndex 3
        /// becomes 1. If binary tables 0 and 2 are used, a binary object at 2 becomes 1 + 2 = 3.
        /// Because it reads lutIndex as an index into the full tables, objects must not have been
        /// remapped already.
        /// </summary>
        internal void CreateStatesTable()
        {
            // Bacnet Multi-State values 
            List<int> multiStateRelative = new List<int>();
            // Both enabled lists are recreated on each call, so earlier results are discarded
            // rather than added to.
            _enabledmultiStateValues = new List<MultiStatesConfigObject>();
            _enabledBinaryStateValues = new List<BinaryStatesConfigObject>();
            // Table indexes are visited in ascending order, so the compacted list keeps the
            // relative order of the original tables.
            for (int i = 0; i < _multiStateValues.Count; i++)
            {
                bool usedState = false;
                // The break stops a table from being added twice when several objects share it.
                // Error signals are searched only when no enabled object already uses the table.
                for (int j = 0; j < _enabledBacObjects.Count; j++)
                {
                    if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[j]) && _enabledBacObjects[j].lutIndex == i)
                    {
                        multiStateRelative.Add(i);
                        usedState = true;
                        break;
                    }
                }
                if (!usedState)
                {
                    for (int j = 0; j < _errorSignals.Count; j++)
                    {
                        if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[j]) && _errorSignals[j].lutIndex == i)
                        {
                            multiStateRelative.Add(i);
                            usedState = true;
                            break;
                        }
                    }
                }
            }
            foreach (int relativeStateID in multiStateRelative)
            {
                _enabledmultiStateValues.Add(_multiStateValues[relativeStateID]);
            }
            // The Contains test uses each object's original index. The multi-state check then
            // stops a binary object that happens to share the same number from being rewritten
            // here.
            for (int j = 0; j < _enabledBacObjects.Count; j++)
            {
                if (multiStateRelative.Contains(_enabledBacObjects[j].lutIndex))
                {
                    BACNetSrvObject tmp = _enabledBacObjects[j];
                    if (JalvirixBACnet.ObjectIsMultistate(tmp))
                    {
                        tmp.lutIndex = multiStateRelative.IndexOf(_enabledBacObjects[j].lutIndex);
                        _enabledBacObjects[j] = tmp;
                    }
                }
            }
            // Error signals are remapped the same way, so they index the same compacted list as
            // the enabled objects.
            for (int j = 0; j < _errorSignals.Count; j++)
            {
                if (multiStateRelative.Contains(_errorSignals[j].lutIndex))
                {
                    BACNetSrvObject tmp = _errorSignals[j];
                    if (JalvirixBACnet.ObjectIsMultistate(tmp))
                    {
                        tmp.lutIndex = multiStateRelative.IndexOf(_errorSignals[j].lutIndex);
                        _errorSignals[j] = tmp;
                    }
                }
            }
            multiStateRelative.Clear();
            // The multi-state count is taken before the binary pass and becomes the offset where
            // binary entries start.
            int MultiStateCount = _enabledmultiStateValues.Count;

            // Bacnet Binary values 
            List<int> binaryStateRelative = new List<int>();
            for (int i = 0; i < _binaryStateValues.Count; i++)
            {
                bool usedState = false;
                for (int j = 0; j < _enabledBacObjects.Count; j++)
                {
                    if (JalvirixBACnet.ObjectIsBinary(_enabledBacObjects[j]) && _enabledBacObjects[j].lutIndex == i)
                    {
                        binaryStateRelative.Add(i);
                        usedState = true;
                        break;
                    }
                }
                if (!usedState)
                {
                    for (int j = 0; j < _errorSignals.Count; j++)
                    {
                        if (JalvirixBACnet.ObjectIsBinary(_errorSignals[j]) && _errorSignals[j].lutIndex == i)
                        {
                            binaryStateRelative.Add(i);
                            usedState = true;
                            break;
                        }
                    }
                }
            }
            foreach (int relativeStateID in binaryStateRelative)
            {
                _enabledBinaryStateValues.Add(_binaryStateValues[relativeStateID]);
            }
            // Multi-state objects now hold compacted indexes that may collide with binary table
            // numbers. The ObjectIsBinary check below keeps the binary pass from touching them.
            for (int j = 0; j < _enabledBacObjects.Count; j++)
            {
                if (binaryStateRelative.Contains(_enabledBacObjects[j].lutIndex))
                {
                    BACNetSrvObject tmp = _enabledBacObjects[j];
                    if (JalvirixBACnet.ObjectIsBinary(tmp))
                    {
                        // The offset places binary entries after all multi-state ones. For
                        // example, with 2 multi-state tables the first used binary table maps to
                        // 2.
                        tmp.lutIndex = binaryStateRelative.IndexOf(_enabledBacObjects[j].lutIndex) + MultiStateCount;
                        _enabledBacObjects[j] = tmp;
                    }
                }
            }
            for (int j = 0; j < _errorSignals.Count; j++)
            {
                if (binaryStateRelative.Contains(_errorSignals[j].lutIndex))
                {
                    BACNetSrvObject tmp = _errorSignals[j];
                    if (JalvirixBACnet.ObjectIsBinary(tmp))
                    {
                        tmp.lutIndex = binaryStateRelative.IndexOf(_errorSignals[j].lutIndex) + MultiStateCount;
                        _errorSignals[j] = tmp;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds _alarmValues and _faultValues from scratch. Only multi-state objects and error
        /// signals whose nc is not -1 get alarmValuesId and faultValuesId assigned; all other
        /// objects keep whatever ids they already had. Objects with identical value lists share one
        /// table entry.
        /// </summary>
        internal void CreateAlarmFaultTables()
        {
            _alarmValues = new List<string>();
            _faultValues = new List<string>();
            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[i]) && _enabledBacObjects[i].nc != -1)
                {
                    // The element is read into tmp, its ids are assigned, and it is stored back in
                    // the same slot of the list.
                    BACNetSrvObject tmp = _enabledBacObjects[i];
                    tmp.alarmValuesId = UpdateAlarmTable(tmp.alarmValues);
                    tmp.faultValuesId = UpdateFaultTable(tmp.faultValues);
                    _enabledBacObjects[i] = tmp;
                }
            }
            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[i]) && _errorSignals[i].nc != -1)
                {
                    BACNetSrvObject tmp = _errorSignals[i];
                    tmp.alarmValuesId = UpdateAlarmTable(tmp.alarmValues);
                    tmp.faultValuesId = UpdateFaultTable(tmp.faultValues);
                    _errorSignals[i] = tmp;
                }
            }
        }

        /// <summary>
        /// Joins the values with ";" and returns the position of that string in _alarmValues,
        /// adding it if it is not there. For example, with ["1;3"] in the table, [1,3] returns 0
        /// and [2] is appended and returns 1. An empty list becomes "" and is shared the same way.
        /// Order matters: [3,1] makes "3;1", which is a separate entry.
        /// </summary>
        private int UpdateAlarmTable(List<int> alarmValues)
        {
            string alarmValuesString = "";
            int ret = -1;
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
                    alarmValuesString = alarmValuesString + ";" + val.ToString();
                }
            }

            // Entries are appended only when no match exists, so at most one entry can equal the
            // string.
            for (int i = 0; i < _alarmValues.Count; i++)
            {
                if (alarmValuesString == _alarmValues[i])
                {
                    ret = i;
                }
            }
            if (ret == -1)
            {
                _alarmValues.Add(alarmValuesString);
                ret = _alarmValues.Count - 1;
            }
            return ret;
        }

        /// <summary>
        /// Works like UpdateAlarmTable but uses _faultValues, so fault ids are numbered
        /// independently of alarm ids.
        /// </summary>
        private int UpdateFaultTable(List<int> faultValues)
        {
            string faultValuesString = "";
            int ret = -1;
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
                    faultValuesString = faultValuesString + ";" + val.ToString();
                }
            }

            for (int i = 0; i < _faultValues.Count; i++)
            {
                if (faultValuesString == _faultValues[i])
                {
                    ret = i;
                }
            }
            if (ret == -1)
            {
                _faultValues.Add(faultValuesString);
                ret = _faultValues.Count - 1;
            }
            return ret;
        }

        /// <summary>
        /// Parse BDT tables from xml node
        /// </summary>
        /// <param name="auxNode">Node to parse</param>
        internal void ParseBDTTables(XmlNode auxNode)
        {
            // The table is cleared before parsing. The first BDTObject child is marked fixedBDT
            // and all later ones are not. A node missing any of the five attributes makes the
            // .Value access throw, which leaves _BDTTable partly filled.
            _BDTTable.Clear();
            foreach (XmlNode node in auxNode.SelectNodes("BDTObject"))
            {
                BDTObject newBDT = new BDTObject();
                // SelectNodes is run again and its first result is compared by reference. The same
                // node objects come back, so only the document's first BDTObject matches.
                if (auxNode.SelectNodes("BDTObject")[0] == node)
                {
                    newBDT.fixedBDT = true;
                }
                else
                {
                    newBDT.fixedBDT = false;
                }
                newBDT.isEnabled = Convert.ToBoolean(node.Attributes["Enabled"].Value);
                newBDT.ipAddress = node.Attributes["IP"].Value.ToString();
                newBDT.port = Convert.ToInt32(node.Attributes["Port"].Value);
                newBDT.mask = node.Attributes["Mask"].Value.ToString();
                newBDT.description = node.Attributes["Description"].Value.ToString();
                _BDTTable.Add(newBDT);
            }
        }
        /// <summary>
        /// Parse Multi-State tables from xml node
        /// </summary>
        /// <param name="auxNode">Node to parse</param>
        internal void ParseMultiStateTables(XmlNode auxNode)
        {
            // The clear happens before the null check, so a null node leaves the multi-state table
            // empty rather than stale.
            _multiStateValues.Clear();
            if (auxNode == null) { return; }
            foreach (XmlNode subnode in auxNode.SelectNodes("LUT"))
            {
                MultiStatesConfigObject newElement = new MultiStatesConfigObject();
                // numberOfElements comes from the attribute and is not counted from the State
                // children, so the two can differ. The id attribute goes into index, but objects'
                // lutIndex refers to the position in this list, as CreateBacNetObject and
                // CreateStatesTable use it.
                newElement.numberOfElements = Convert.ToInt32(subnode.Attributes["NumberOfElements"].Value);
                newElement.index = Convert.ToInt32(subnode.Attributes["id"].Value);
                newElement.texts = new List<string>();
                // State texts are kept in document order. This list position is what a state
                // text's place in the table means.
                foreach (XmlNode state in subnode.SelectNodes("State"))
                {
                    string text = state.Attributes["Text"].Value;
                    newElement.texts.Add(text);
                }
                _multiStateValues.Add(newElement);
            }
        }
        /// <summary>
        /// Parse Binary State tables from xml node
        /// </summary>
        /// <param name="auxNode">Node to parse</param>
        internal void ParseBinaryStateTables(XmlNode auxNode)
        {
            // Cleared first, like the multi-state table. Each LUT must carry id, ActiveText and
            // InactiveText, or the .Value access throws.
            _binaryStateValues.Clear();
            if (auxNode == null) { return; }
            foreach (XmlNode subnode in auxNode.SelectNodes("LUT"))
            {
                BinaryStatesConfigObject newElement = new BinaryStatesConfigObject();
                newElement.index = Convert.ToInt32(subnode.Attributes["id"].Value);
                newElement.activeText = subnode.Attributes["ActiveText"].Value.ToString();
                newElement.inactiveText = subnode.Attributes["InactiveText"].Value.ToString();
                
                _binaryStateValues.Add(newElement);
            }
        }

        /// <summary>
        /// Parse MAP State tables from xml node
        /// </summary>
        /// <param name="auxNode">Node to parse</param>
        internal void ParseMAPStateTables(XmlNode auxNode)
        {
            // Unlike the other state tables, index is the position in _MAPTables, not a value read
            // from the XML.
            _MAPTables.Clear();
            if (auxNode == null) { return; }
            foreach (XmlNode subnode in auxNode.SelectNodes("LUT"))
            {
                BACnetMAPState newState = new BACnetMAPState();
                newState.numberOfElements  = Convert.ToInt32(subnode.Attributes["NumberOfElements"].Value);
                newState.index = _MAPTables.Count;
                // DefaultState is optional and defaults to 0 when the attribute is absent.
                if (subnode.Attributes["DefaultState"] != null)
                {
                    newState.defaultState = Convert.ToInt32(subnode.Attributes["DefaultState"].Value);
                }
                else
                {
                    newState.defaultState = 0;
                }
                newState.values = new List<int>();
                foreach (XmlNode tableState in subnode.SelectNodes("State"))
                {
                    int value = Convert.ToInt32(tableState.Attributes["Value"].Value);
                    newState.values.Add(value);
                }
                newState.name = "";
                _MAPTables.Add(newState);
            }
        }

        /// <summary>
        /// Dispatches on an exact match of externalName. "Modbus" goes to the RTU parser and "MBus"
        /// to the private single-argument MBUS parser. "Modbus_TCP" returns without adding objects,
        /// and any other name adds nothing.
        /// </summary>
        internal void ParseBACObjectsFromV4(string signalsFile, string externalName)
        {
            if (externalName == "KNX")
            {
                ParseObjectsFromKNXProject(signalsFile);
                return;
            }
            if (externalName == "Modbus")
            {
                ParseObjectsFromModbusRTUProject(signalsFile);
                return;
            }
            if (externalName == "Modbus_TCP")
            {
                return;
            }
            if (externalName == "MBus")
            {
                ParseObjectsFromMBUSProject(signalsFile);
            }
        }

        /// <summary>
        /// Parse of the objects for the Modbus RTU signals file
        /// </summary>
        /// <param name="signalsFile">File to parse</param>
        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            // Example rows (for Protocol file)
            //" Modbus Signals File\r\n"                1
            //" File type=0x1\r\n"
            //" Signals count=86\r\n"                   3
            //" Last BACNet instance=86\r\n"
            //"\r\n"                                    5 
            //"Index\tC/P\tModbus Function\tReg. New\t     N.Register\tIXE X001 Func.\tIXE X001 Start\tCount\t     Name\tType\tInstance\tActive\tState id\r\n"
            //"1\t0\t-1 - No function\t0\tR_HOLDING\t-1\t      - No external dev. func.\t0\t1\tS_AC_Sel_1_Name\t2 - AV\t1\t1\t(*Unused*)\r\n"
            //"2\t0\t-1 - No function\t1\tR_HOLDING\t-1\t      - No external dev. func.\t0\t1\tS_AC_Sel_2_Name\t2 - AV\t2\t1\t(*Unused*)\r\n"

            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            // lines[2] must contain '=' followed by an integer, or Convert throws before any row
            // is read. Every line from index 5 to the end is then treated as a tab-separated
            // signal row.
            int numSignals = Convert.ToInt32(lines[2].Split('=')[1]); // 'Signals count' propertyValue
            for (int i = 5; i < lines.Length; i++)
            {
                //0        1      2        3         4          5     6           7       8               9                    10
                //Index	C/P	Modbus		External  ExternalIXEcI  Count Name	Type	Instance Active	State id            
                //1	  0	  0			                    0	    SignName	2 - AV	1	1	2
                string[] row = lines[i].Split('\t');
                // The type is the text before the first '-', for example "2 - AV" gives "2 ".
                // Convert.ToInt32 accepts the surrounding whitespace and yields 2.
                int BACtype = Convert.ToInt32(row[8].Split('-')[0]);
                int BACinstance = -1;
                // An empty instance column leaves -1, so CreateBacNetObject assigns the next free
                // instance for that type.
                if (row[9] != "")
                {
                    BACinstance = Convert.ToInt32(row[9]);
                }
                bool BACactive = row[10].Contains("1");
                // Virtual rows use the current _bacObjects.Count, the position the new object will
                // take, as both config and external index, and are marked virtual and fixed. The
                // 255 state index means no state table.
                if (row[2].StartsWith("0"))  // It is NOT configurd on Modbus side -> VIRTUAL
                {    
                    CreateBacNetObject(row[7], (BACNetType)BACtype, BACactive, -1, 255, -1, "", _bacObjects.Count, _bacObjects.Count, true, true, BACinstance);
                }
                else// The signal is physically added on the external side
                {
                    // Configured rows derive both indexes from the Index column. For example,
                    // Index 7 gives config index 5 and external index 6.
                    int idxConfig = Convert.ToInt32(row[0])-2;
                    int idxExternal = Convert.ToInt32(row[0])-1;
                    CreateBacNetObject(row[7], (BACNetType)BACtype, BACactive, -1, 255, -1, "", idxConfig, idxExternal, false, false, BACinstance);
                }
                objectsCount++;
            }
        }

        /// <summary>
        /// Parse of the objects for the MBUS signals file
        /// </summary>
        /// <param name="signalsFile">File to parse</param>
        private void ParseObjectsFromMBUSProject(string signalsFile)
        {
            // The header layout matches the RTU file, but rows start at index 4 here. lines[2]
            // must still hold a parsable value after '='.
            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int numSignals = Convert.ToInt32(lines[2].Split('=')[1]); // 'Signals count' propertyValue
            for (int i = 4; i < lines.Length; i++)
            {
                //0     1     2           3   4   5   6   7                   8
                //Index	Dev   MBUS Func	IDX	Name Type Instance	            Active	State id
                //1	    0	  6 - Measu...	2 - Current					        1
                string[] row = lines[i].Split('\t');
                // The function number before '-' is mapped to an MBUSCode. The device column minus
                // one becomes IDX, so device 0 gives -1.
                MBUSCode function = JalvirixMBUS.GetMBUSCodeFromV4(Convert.ToInt32(row[2].Split('-')[0])); // MBUS Function index
                int IDX = Convert.ToInt32(row[1]) - 1;
                BACNetType type = (BACNetType)Convert.ToInt32(row[5].Split('-')[0]); //Type
                // Instance and units come from JalvirixBACnet parsing helpers rather than from
                // Convert, unlike the other parsers.
                int BACinstance = (int)JalvirixBACnet.ParseBACInstanceFromV4(row[6]);
                bool BACactive = (row[7].Contains("1")); //Active
                int BACunits = (int)JalvirixBACnet.ParseBACUnitsFromV4(row[8]); //Units
                bool isVirtual = false;
                bool isFixed = false;
                // Decides virtual and fixed per function. A communication error is fixed only for
                // device 0, since IDX is then -1. Codes without a case keep both false.
                switch (function)
                {
                    case MBUSCode.COMM_ERR:
                        isVirtual = true;
                        if (IDX == -1) { isFixed = true; }
                        break;
                    case MBUSCode.FORCE_BUS_READ:
                        isVirtual = true;
                        isFixed = true;
                        break;
                    case MBUSCode.CONT_POLLING:
                        isVirtual = true;
                        isFixed = true;
                        break;
                    case MBUSCode.BUS_ACTIVITY:
                        isVirtual = true;
                        isFixed = true;
                        break;
                    case MBUSCode.DEV_FORCE_READ:
                        isVirtual = true;
                        isFixed = false;
                        break;
                    case MBUSCode.DEV_STATUS:
                        isVirtual = true;
                        isFixed = false;
                        break;
                    case MBUSCode.MEASURE:
                        isVirtual = false;
                        isFixed = false;
                        break;
                }
                // A state index of -1 means no state table; it needs no 255 conversion.
                CreateBacNetObject(row[4], type, BACactive, BACunits, -1, -1, "", _bacObjects.Count, _bacObjects.Count, isVirtual, isVirtual, BACinstance, -1, isFixed);
                objectsCount++;
            }

        }
        /// <summary>
        /// Uses the RTU header layout, but every column from the slave column on sits one place
        /// further right. A row becomes an object only if its node number is within tcpNodes, its
        /// slave column parses as an integer, and column 3 does not start with "0". Unlike the RTU
        /// parser, rows not configured on the Modbus side are skipped rather than created as
        /// virtual objects.
        /// </summary>
        public void ParseObjectsFromModbusTCPProject(string signalsFile, List<TCPNode> tcpNodes = null)
        {
            // Example rows (for Protocol file)
            //" Modbus Signals File\r\n"                1
            //" File type=0x1\r\n"
            //" Signals count=86\r\n"                   3
            //" Last BACNet instance=86\r\n"
            //"\r\n"                                    5 
            //"Index\tC/P\tModbus Function\tReg. New\t     N.Register\tIXE X001 Func.\tIXE X001 Start\tCount\t     Name\tType\tInstance\tActive\tState id\r\n"
            //"1\t0\t-1 - No function\t0\tR_HOLDING\t-1\t      - No external dev. func.\t0\t1\tS_AC_Sel_1_Name\t2 - AV\t1\t1\t(*Unused*)\r\n"
            //"2\t0\t-1 - No function\t1\tR_HOLDING\t-1\t      - No external dev. func.\t0\t1\tS_AC_Sel_2_Name\t2 - AV\t2\t1\t(*Unused*)\r\n"

            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int numSignals = Convert.ToInt32(lines[2].Split('=')[1]); // 'Signals count' propertyValue
            for (int i = 5; i < lines.Length; i++)
            {
                //0        1      2        3         4          5     6           7       8          9               10                 11
                //Index	C/P	External Device Slave	   Modbus		  Count	        Req. New	    Name	Type	Instance	Active	State id
                //1	   0	  1			0			-1															0	    BI_11	3 - BV	1	1	2
                string[] row = lines[i].Split('\t');
                bool BACisNode = false;
                int BACtype = Convert.ToInt32(row[9].Split('-')[0]);
                int BACinstance = -1;
                if (row[10] != "")
                {
                    BACinstance = Convert.ToInt32(row[10]);
                }
                bool BACactive = row[11].Contains("1");
                int BACNode = Convert.ToInt32(row[1]);
                // Node numbers are 1-based. For example, with two TCP nodes, node 3 gives 2 >= 2
                // and is rejected. A null tcpNodes rejects every row.
                if (tcpNodes == null || (BACNode-1) >= tcpNodes.Count) //Cannot find its TCP Node or its MBM Device
                { 
                    BACisNode = true;
                }
                int slaveIndex=-1;
                // The BACNode >= 1 check also rejects node 0, which the first test lets through
                // because -1 is never >= the count.
                if (Int32.TryParse(row[2], out slaveIndex) && tcpNodes != null && BACNode >= 1 && (BACNode-1)< tcpNodes.Count){
                    int deviceIndex = tcpNodes[BACNode - 1].containedDevices.FindIndex(delegate(MBMDevice x) { return x.slaveIndex == slaveIndex; });
                }
                else // Cannot find its TCP Node or its MBM Device
                {
                    BACisNode = true;
                }
                if (!(row[3].StartsWith("0")) && !BACisNode)  // It is configured on Modbus side
                {
                    CreateBacNetObject(row[8], (BACNetType)BACtype, BACactive, -1, 255, -1, "", _bacObjects.Count, _bacObjects.Count, false, false, BACinstance);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Public overload that reads rows from index 5. Instance, type and active come from the
        /// same columns as the private version. A row becomes an object only when its function
        /// number is 6.
        /// </summary>
        public void ParseObjectsFromMBUSProject(string signalsFile, List<TCPNode> tcpNodes = null)
        {
            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int numSignals = Convert.ToInt32(lines[2].Split('=')[1]); // 'Signals count' propertyValue
            for (int i = 5; i < lines.Length; i++)
            {
                //0		1		2			3		4	5		6		7
                //Index	Dev	MBUS Func	IDX	Name Type	Instance	Active	State id
                //1		0	6 - Measu...	2 - Current				1
                string[] row = lines[i].Split('\t');
                int function = Convert.ToInt32(row[2].Split('-')[0]); // MBUS Function index
                int BACtype = Convert.ToInt32(row[5].Split('-')[0]);
                int BACinstance = -1;
                if (row[6] != "")
                {
                    BACinstance = Convert.ToInt32(row[6]);
                }                
                bool BACactive = row[7].Contains("1");
                if (function == 6)// Its Measure: Only Measure is compatible
                {
                    // Measure rows are created as non-virtual, not fixed, with the current object
                    // count as both config and external index.
                    CreateBacNetObject(row[4], (BACNetType)BACtype, BACactive, -1, 255, -1, "", _bacObjects.Count, _bacObjects.Count, false, false, BACinstance);
                    objectsCount++;
                }
            }
        }

        /// <summary>
        /// Rows start at index 4, and only rows whose second column starts with "1" produce
        /// objects. Name, type, instance and active are read from columns 10 to 13. A state index
        /// of -1 gives no state table.
        /// </summary>
        private void ParseObjectsFromKNXProject(string signalsFile)
        {
            // Example rows (for Protocol file)
            //0       1         2                                    3                         4               5                                         6       7       8     9     10
            //Index   Endpoint  "KNX Group Address"                  "KNX Datapoint Subtype"   "Data format"    "KNX Object Name"                        "Bits"	Name	Type	Instance	Active	State ID
            //1       1.1.1     "(1/0/29 - ...light_priority)"       "1.???? - ie?.?"          "11-DPST"        "website_main_lights_scene_status"       "16"	(*NU*) (1)	1	1			
            string[] lines = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int numSignals = Convert.ToInt32(lines[2].Split('=')[1]); // 'Signals count' propertyValue
            for (int i = 4; i < lines.Length; i++)
            {        
                string[] row = lines[i].Split('\t');
                if (row[1].StartsWith("1")) //It is send object
                {
                    int BACtype = Convert.ToInt32(row[11].Split('-')[0]);
                    int BACinstance = -1;
                    // An empty instance column leaves -1, so CreateBacNetObject assigns the next
                    // free instance for that type.
                    if (row[12] != "")
                    {
                        BACinstance = Convert.ToInt32(row[12]);
                    }                    
                    bool BACactive = row[13].Contains("1");
                    CreateBacNetObject(row[10], (BACNetType)BACtype, BACactive, -1, -1, -1, "", _bacObjects.Count, _bacObjects.Count, false, false, BACinstance);
                    objectsCount++;
                }
            }
        }
       
      #endregion
    }
}
