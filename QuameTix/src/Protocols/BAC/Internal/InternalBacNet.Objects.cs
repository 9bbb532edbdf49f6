/*
 * Part of the InternalBacNet protocol class that builds and loads the BACnet side of a project. It
 * turns schedule exceptions, calendar entries and broadcast-table rows into XML elements, and
 * copies edits from named Windows Forms controls into the device settings, raising a change flag
 * only when a value really differs. CreateBacNetObject fills in a server object from parameters
 * and appends it to _bacObjects. The V4 text importers for KNX, Modbus and M-Bus feed it one row
 * at a time. The Parse* methods rebuild the lookup tables from XML before objects are created,
 * since the multistate state count is read from _multiStateValues. CreateStatesTable and
 * CreateAlarmFaultTables then compact the tables and renumber the references held by
 * _enabledBacObjects and _errorSignals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MBUS;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
	public partial class InternalBacNet : InternalProtocol
	{
        #region Methods
        /// <summary>
        /// Builds one "Exception" element with a fixed child order: Name, Id, Type, the three
        /// dates, WeekDay, WeekMonth, Month, CalendarID and Priority. Type is written as the enum's
        /// integer value, not its name. Dates go through ToDefString. The element belongs to xDoc
        /// but is not attached to it; the caller appends it.
        /// </summary>
        private XmlElement CreateExceptionNode(BacExceptionEvent exc, XmlDocument xDoc)
        {
            XmlElement xExc = xDoc.CreateElement("Exception");
            XmlElement xItem = xDoc.CreateElement("Name");
            xItem.InnerText = exc.Name.ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("Id");
            xItem.InnerText = exc.Index.ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("Type");
            xItem.InnerText = ((int)exc.Type).ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("Date");
            xItem.InnerText = exc.SingleDate.ToDefString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("DateFrom");
            xItem.InnerText = exc.DateFrom.ToDefString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("DateTo");
            xItem.InnerText = exc.DateTo.ToDefString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("WeekDay");
            xItem.InnerText = exc.WeekDay.ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("WeekMonth");
            xItem.InnerText = exc.WeekMonth.ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("Month");
            xItem.InnerText = exc.Month.ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("CalendarID");
            xItem.InnerText = exc.CalendarId.ToString();
            xExc.AppendChild(xItem);
            xItem = xDoc.CreateElement("Priority");
            xItem.InnerText = exc.ExceptionPriority.ToString();
            xExc.AppendChild(xItem);

            // TimeValues is always written, even when the list is empty, so a reader finds an
            // empty element rather than none. Each entry becomes a child in list order through
            // CreateTimeValueNode.
            XmlElement xTimeArray = xDoc.CreateElement("TimeValues");

            foreach (BacTimeValue value in exc.TimeValues)
            {
                XmlElement xValue = CreateTimeValueNode(value, xDoc);
                xTimeArray.AppendChild(xValue);
            }
            xExc.AppendChild(xTimeArray);

            return xExc;
        }

        /// <summary>
        /// Wraps one object id as an "Id" element whose text is the decimal value, for example 42
        /// gives 42 as text.
        /// </summary>
        private XmlElement CreateObjectIdsNode(int id, XmlDocument xDoc)
        {
            XmlElement xExc = xDoc.CreateElement("Id");
            xExc.InnerText = id.ToString();
            return xExc;
        }

        /// <summary>
        /// Writes the same kinds of date fields as CreateExceptionNode, in a different order:
        /// Month, WeekMonth, then WeekDay. The WeekDay element takes its value from the DayOfWeek
        /// property.
        /// </summary>
        private XmlElement CreateCalendarEntryNode(CalendarEntry entry, XmlDocument xDoc)
        {
            XmlElement calEntry = xDoc.CreateElement("CalendarEntry");

            XmlElement xItem = xDoc.CreateElement("Type");
            xItem.InnerText = entry.Type.ToString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("Description");
            xItem.InnerText = entry.Description.ToString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("Date");
            xItem.InnerText = entry.SingleDate.ToDefString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("DateFrom");
            xItem.InnerText = entry.DateFrom.ToDefString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("DateTo");
            xItem.InnerText = entry.DateTo.ToDefString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("Month");
            xItem.InnerText = entry.Month.ToString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("WeekMonth");
            xItem.InnerText = entry.WeekMonth.ToString();
            calEntry.AppendChild(xItem);

            xItem = xDoc.CreateElement("WeekDay");
            xItem.InnerText = entry.DayOfWeek.ToString();
            calEntry.AppendChild(xItem);

            return calEntry;
        }

        /// <summary>
        /// Dispatches on the sending control's Name, and names that match no case are ignored. Each
        /// case compares the stored field with the control's value and only ever sets hasChanged to
        /// true; it never clears it, so one flag can gather several edits. needUpdateSignals is not
        /// written here.
        /// </summary>
        public void UpdateInfoInternal(object sender, EventArgs e, ref bool hasChanged, ref bool needUpdateSignals)
        {
            Control ctrl = (Control)sender;
            string str = ctrl.Name;
            switch (str)
            {
                case "tb_udpPort":
                    // Convert.ToInt32 throws on text that is not a number. The ushort cast keeps
                    // only the low 16 bits, so 70000 is stored as 4464. The comparison uses the
                    // same cast, so it matches what is stored.
                    if (udpPort != (ushort)Convert.ToInt32(ctrl.Text))
                        hasChanged = true;
                    udpPort = (ushort)Convert.ToInt32(ctrl.Text);
                    // Called on every port edit, even when the value did not change.
                    UpdateBBMDPort(udpPort);
                    break;
                case "tb_bbmdIP":
                    if (bbmdIP != ctrl.Text)
                        hasChanged = true;
                    bbmdIP = ctrl.Text;
                    break;
                case "tb_registrationTTL":
                    // Same truncating pattern as the port, but to a signed 16-bit value: 40000
                    // becomes -25536.
                    if (registrationTTL != (short)Convert.ToInt32(ctrl.Text))
                        hasChanged = true;
                    registrationTTL = (short)Convert.ToInt32(ctrl.Text);
                    break;
                case "tb_deviceName":
                    if (devName != ctrl.Text)
                        hasChanged = true;
                    devName = ctrl.Text;
                    break;
                case "nb_maxMasters":
                    NumericUpDown nb = (NumericUpDown)ctrl;
                    // The decimal Value is compared before the cast to short, so a fractional
                    // value would differ from the stored short on every call.
                    if (maxMasters != nb.Value)
                        hasChanged = true;
                    maxMasters = (short)nb.Value;
                    break;
                case "nb_maxFrames":
                    NumericUpDown nbm = (NumericUpDown)ctrl;
                    if (maxInfoFrames != nbm.Value)
                        hasChanged = true;
                    maxInfoFrames = (short)nbm.Value;
                    break;
                case "nb_macAddress":
                    NumericUpDown nbMAC = (NumericUpDown)ctrl;
                    if (macAddress != nbMAC.Value)
                        hasChanged = true;
                    macAddress = (int)nbMAC.Value;
                    break;
                case "cb_baudrate":
                    ComboBox cb = (ComboBox)ctrl;
                    // Stores the selected list position, not a baud rate. It is -1 when nothing is
                    // selected.
                    if (baudRate != (short)cb.SelectedIndex)
                        hasChanged = true;
                    baudRate = (short)cb.SelectedIndex;
                    break;
                case "tb_pwd":
                    if (password != ctrl.Text)
                        hasChanged = true;
                    password = ctrl.Text;
                    break;
                case "rb_IP":
                    RadioButton rbIP = (RadioButton)ctrl;
                    // media is true for IP. Both radio buttons write the same field, MSTP with the
                    // inverse sense, so the two handlers agree whichever one fires.
                    if (media != rbIP.Checked)
                        hasChanged = true;
                    media = (rbIP.Checked);
                    break;
                case "rb_MSTP":
                    RadioButton rbMSTP = (RadioButton)ctrl;
                    if (media != !rbMSTP.Checked)
                        hasChanged = true;
                    media = !(rbMSTP.Checked);
                    break;
                case "tb_devInstance":
                    if (devInstance != Convert.ToInt32(ctrl.Text))
                        hasChanged = true;
                    devInstance = Convert.ToInt32(ctrl.Text);
                    break;
                case "cb_networkRole":
                    ComboBox cbRole = (ComboBox)ctrl;
                    // Index 2 sets BBMD and index 1 sets foreign device. Any other index,
                    // including -1, clears both flags. No branch sets both flags together.
                    if (cbRole.SelectedIndex == 2) //BBMD
                    {
                        if (!isBBMD || foreignDevice)
                            hasChanged = true;
                        isBBMD = true;
                        foreignDevice = false;
                    }
                    else if (cbRole.SelectedIndex == 1) //FD
                    {
                        if (isBBMD || !foreignDevice)
                            hasChanged = true;
                        isBBMD = false;
                        foreignDevice = true;
                    }
                    else
                    {
                        if (isBBMD || foreignDevice)
                            hasChanged = true;
                        isBBMD = false;
                        foreignDevice = false;
                    }
                    break;
                case "dgv_bdt":
                    DataGridView dgv = (DataGridView)ctrl;
                    // The table is compared as the project file holds it, before and after.
                    Func<string> bdtXml = () => string.Concat(_BDTTable.Select((b, i) => CreateBDTNode(i, new XmlDocument()).OuterXml));
                    // Each serialization builds a throwaway XmlDocument per row, so the comparison
                    // depends only on the five attributes CreateBDTNode writes. An edit to any
                    // other field of a row does not raise hasChanged.
                    string oldBdt = bdtXml();
                    UpdateBDTValues(dgv);
                    if (oldBdt != bdtXml())
                        hasChanged = true;
                    break;
            }
        }

        /// <summary>
        /// Builds one server object and appends it to _bacObjects. It does not touch objectsCount;
        /// the importers in this file increment it after each call. The object id comes from the
        /// type and an instance from GetNextBACInstance, which also receives _bacObjects. An
        /// instance of -1 is passed through as the request.
        /// </summary>
        public void CreateBacNetObject(string bacName,
                                       BacnetType type, bool active,
                                       int units, int stateIndex,
                                       int mapIndex, int ncIndex,
                                       int idxConfig, int idxExternal,
                                       bool isVirtual, bool isFixed,
                                       int bacInstance = -1, int numOfStates = -1,
                                       bool isGeneral = false, string description = "",
                                       int conversionID = -1, bool conversionInverted = false)
        {
            BACNetSrvObject newObj = new BACNetSrvObject();
            newObj.ConfigID = (short)idxConfig;
            newObj.ExternalID = (short)idxExternal;
            newObj.TypeIndex = type;
            newObj.Active = active;
            newObj.BacUnits = JalvirixBACnet.GetUnitsFromIndex(units);
            newObj.BacInstance = JalvirixBACnet.GetNextBACInstance(bacInstance, newObj.TypeIndex, _bacObjects);
            newObj.ObjectID = JalvirixBACnet.GetObjectID(newObj.TypeIndex, newObj.BacInstance);
            newObj.NotificationIndex = ncIndex;
            newObj.LutIndex = stateIndex;
            // Callers pass 255 as a "no table" marker, as the Modbus importers do. It is folded
            // into -1, so 255 and -1 lead to the same state-count branch below.
            if (newObj.LutIndex == 255)
            {
                newObj.LutIndex = -1;
            }
            newObj.MapIndex = mapIndex;
            newObj.Cov = DefaultCov(newObj);
            newObj.RelinquishDefault = DefaultRelinquish(newObj);

            // With no explicit count, a multistate object with no table gets 65535 states. One
            // that has a table takes its ElementsCount. For example, LutIndex 2 with three tables
            // loaded reads _multiStateValues[2], which is the list position, not the table's Index
            // attribute. In every other case the numOfStates argument is stored as is, including
            // -1.
            if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(newObj) && newObj.LutIndex == -1)
            {
                newObj.StatesCount = 65535;
            }
            else if (numOfStates == -1 && JalvirixBACnet.ObjectIsMultistate(newObj) && _multiStateValues.Count > newObj.LutIndex)
            {
                newObj.StatesCount = _multiStateValues[newObj.LutIndex].ElementsCount;
            }
            else
            {
                newObj.StatesCount = numOfStates;
            }

            // For a type string T and instance 7 this gives T_7_.
            newObj.Prefix = JalvirixBACnet.GetStringFromBacType(type) + "_" + newObj.BacInstance + "_";

            if (bacName == "")
            {
                // The default name uses the current objectsCount. Because importers increment it
                // only after the call, it is the number of objects imported so far.
                newObj.Name = "New Object_" + objectsCount;
            }
            else
            {
                newObj.Name = bacName;
            }

            newObj.Description = description;

            // Whatever ncIndex was assigned above, the object leaves here with NotificationIndex
            // -1.
            newObj.NotificationIndex = -1;

            newObj.AlarmValues = new List<int>();
            newObj.FaultValues = new List<int>();
            // Starts with the three high bits set and the low five clear.
            newObj.EventEnabled = 0b11100000;
            newObj.FilterIDs = new List<ConversionId>();
            newObj.OperationIDs = new List<ConversionId>();

            // The conversion goes into OperationIDs as the single entry only when an id is given;
            // FilterIDs stays empty.
            if (conversionID != -1)
            {
                ConversionId operationId = new ConversionId();
                operationId.ConversionIndex = (short)conversionID;
                operationId.IsInverted = conversionInverted;
                newObj.OperationIDs.Add(operationId);
            }

            newObj.ConversionID = 255;
            newObj.IsVirtual = isVirtual;
            newObj.IsFixed = isFixed;
            newObj.IsGeneral = isGeneral;
            
            _bacObjects.Add(newObj);
        }

        /// <summary>
        /// Writes one row of _BDTTable at position i as attributes. Enabled and Port use ToString,
        /// and IP, Mask and Description are copied as text. FixedBDT is not written; ParseBDTTables
        /// works it out again from position.
        /// </summary>
        internal XmlElement CreateBDTNode(int i, XmlDocument xDoc)
        {
            XmlElement xExc = xDoc.CreateElement("BDTObject");
            xExc.SetAttribute("Enabled", _BDTTable[i].Enabled.ToString());
            xExc.SetAttribute("IP", _BDTTable[i].Ip);
            xExc.SetAttribute("Port", _BDTTable[i].Port.ToString());
            xExc.SetAttribute("Mask", _BDTTable[i].Mask);
            xExc.SetAttribute("Description", _BDTTable[i].Description);
            return xExc;
        }

        /// <summary>
        /// Only the first character of the point type's text is tested. For example, "1.001" maps
        /// to "5: BV", and "9.001" or null maps to "2: AV".
        /// </summary>
        internal string GetTypeFromKNXEIS(object DPT)
        {
            if(DPT == null)
            {
                return "2: AV";
            }
            if (DPT.ToString().StartsWith("1"))
            {
                return "5: BV";
            }
            return "2: AV";
        }

        /// <summary>
        /// Keeps only the lookup tables that some enabled object or error signal points at, and
        /// puts them into _enabledmultiStateValues and _enabledBinaryStateValues in their original
        /// order. It then rewrites each LutIndex to the new position. Binary positions come after
        /// all multistate ones. The method assumes LutIndex still holds indices into the full
        /// lists, so running it twice on the same lists would treat renumbered values as source
        /// indices.
        /// </summary>
        internal void CreateStatesTable()
        {
            // New approach. Look for all the multistate and binary LUT that has been configured as part of an object.
            List<int> indexesOfUsedMultistateLUTs = new List<int>();
            _enabledmultiStateValues = new List<MultiStatesConfigObject>();
            _enabledBinaryStateValues = new List<BinaryStatesConfigObject>();
            int numberOfUsedMultistateLUTs; // To add to binary LUT id but only in case there are multistate LUT
            // A table counts as used if any multistate enabled object uses it. Error signals are
            // searched only when no enabled object matched, which keeps each index from being
            // added twice.
            for (int i = 0; i < _multiStateValues.Count; i++)
            {
                bool lutUsed = false;
                for (int j = 0; j < _enabledBacObjects.Count; j++)
                {
                    if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[j]))
                    {
                        if (_enabledBacObjects[j].LutIndex == i)
                        {
                            indexesOfUsedMultistateLUTs.Add(i);
                            lutUsed = true;
                            break;
                        }
                    }
                }
                if (!lutUsed)
                {
                    for (int j = 0; j < _errorSignals.Count; j++)
                    {
                        if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[j]))
                        {
                            if (_errorSignals[j].LutIndex == i)
                            {
                                indexesOfUsedMultistateLUTs.Add(i);
                                lutUsed = true;
                                break;
                            }
                        }
                    }
                }
            }

            foreach (int index in indexesOfUsedMultistateLUTs)
            {
                _enabledmultiStateValues.Add(_multiStateValues[index]);
            }

            // Update the indexes in lookup tables of the objects -> use a new index for multistate LUTs
            // Remaining used binary LUTs will be appended at the end of multistate ones
            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                // The type check matters because binary objects share the same LutIndex numbers.
                // Without it, a binary object on index 1 would be renumbered as if it used
                // multistate table 1. Objects are replaced by copies rather than changed in place.
                if (indexesOfUsedMultistateLUTs.Contains(_enabledBacObjects[i].LutIndex))
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(_enabledBacObjects[i]);
                    if (JalvirixBACnet.ObjectIsMultistate(newObj))
                    {
                        // For example, with four multistate tables and only 1 and 3 used, the kept
                        // list is [1,3], so an object on table 3 becomes 1.
                        newObj.LutIndex = indexesOfUsedMultistateLUTs.IndexOf(_enabledBacObjects[i].LutIndex);
                        _enabledBacObjects[i] = newObj;
                    }
                }
            }

            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (indexesOfUsedMultistateLUTs.Contains(_errorSignals[i].LutIndex))
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(_errorSignals[i]);
                    if (JalvirixBACnet.ObjectIsMultistate(newObj))
                    {
                        newObj.LutIndex = indexesOfUsedMultistateLUTs.IndexOf(_errorSignals[i].LutIndex);
                        _errorSignals[i] = newObj;
                    }
                }
            }

            // Start with following index for binary LUTs
            indexesOfUsedMultistateLUTs.Clear();
            // Captured here so the binary positions can be offset past the compacted multistate
            // tables.
            numberOfUsedMultistateLUTs = _enabledmultiStateValues.Count;
            for (int i = 0; i < _binaryStateValues.Count; i++)
            {
                bool lutUsed = false;
                for (int j = 0; j < _enabledBacObjects.Count; j++)
                {
                    if (JalvirixBACnet.ObjectIsBinary(_enabledBacObjects[j]))
                    {
                        if (_enabledBacObjects[j].LutIndex == i)
                        {
                            indexesOfUsedMultistateLUTs.Add(i);
                            lutUsed = true;
                            break;
                        }
                    }
                }
                if (!lutUsed)
                {
                    for (int j = 0; j < _errorSignals.Count; j++)
                    {
                        if (JalvirixBACnet.ObjectIsBinary(_errorSignals[j]))
                        {
                            if (_errorSignals[j].LutIndex == i)
                            {
                                indexesOfUsedMultistateLUTs.Add(i);
                                lutUsed = true;
                                break;
                            }
                        }
                    }
                }
            }

            foreach (int index in indexesOfUsedMultistateLUTs)
            {
                _enabledBinaryStateValues.Add(_binaryStateValues[index]);
            }

            // Update the indexes in lookup tables of the objects
            // We have created a new list with the used LUTs so we use the indexof to change the indexes
            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                if (indexesOfUsedMultistateLUTs.Contains(_enabledBacObjects[i].LutIndex))
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(_enabledBacObjects[i]);
                    // Multistate objects renumbered above may now hold values that collide with
                    // binary indices. The ObjectIsBinary check keeps them out.
                    if (JalvirixBACnet.ObjectIsBinary(newObj))
                    {
                        // Continuing the example, with two multistate tables kept and binary
                        // tables 0 and 2 used, a binary object on table 2 gets 1 + 2 = 3.
                        newObj.LutIndex = indexesOfUsedMultistateLUTs.IndexOf(_enabledBacObjects[i].LutIndex) + numberOfUsedMultistateLUTs;
                        _enabledBacObjects[i] = newObj;
                    }
                }
            }

            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (indexesOfUsedMultistateLUTs.Contains(_errorSignals[i].LutIndex))
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(_errorSignals[i]);
                    if (JalvirixBACnet.ObjectIsBinary(newObj))
                    {
                        newObj.LutIndex = indexesOfUsedMultistateLUTs.IndexOf(_errorSignals[i].LutIndex) + numberOfUsedMultistateLUTs;
                        _errorSignals[i] = newObj;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds both value tables from scratch. Only multistate, non-output objects whose
        /// NotificationIndex is not -1 get ids, from both _enabledBacObjects and _errorSignals.
        /// Because the tables are shared, equal value lists in either collection get the same id.
        /// </summary>
        internal void CreateAlarmFaultTables()
        {
            _alarmValues = new List<string>();
            _faultValues = new List<string>();
            for (int i = 0; i < _enabledBacObjects.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_enabledBacObjects[i]) && !JalvirixBACnet.ObjectIsOutput(_enabledBacObjects[i]) && _enabledBacObjects[i].NotificationIndex != -1)
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(_enabledBacObjects[i]);
                    newObj.AlarmValuesId = UpdateAlarmTable(newObj.AlarmValues);
                    newObj.FaultValuesId = UpdateFaultTable(newObj.FaultValues);
                    _enabledBacObjects[i] = newObj;
                }
            }
            for (int i = 0; i < _errorSignals.Count; i++)
            {
                if (JalvirixBACnet.ObjectIsMultistate(_errorSignals[i]) && !JalvirixBACnet.ObjectIsOutput(_errorSignals[i]) && _errorSignals[i].NotificationIndex != -1)
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(_errorSignals[i]);
                    newObj.AlarmValuesId = UpdateAlarmTable(newObj.AlarmValues);
                    newObj.FaultValuesId = UpdateFaultTable(newObj.FaultValues);
                    _errorSignals[i] = newObj;
                }
            }
        }

        /// <summary>
        /// Joins the values with ';' into a key, finds it in _alarmValues or appends it, and
        /// returns its position. For example, with the table ["1;2", "3"], [3] returns 1 and [4] is
        /// appended and returns 2. Order matters: [5,2] and [2,5] are different keys. An empty list
        /// gives the empty-string key, which is stored like any other.
        /// </summary>
        private int UpdateAlarmTable(List<int> alarmValues)
        {
            string alarmValuesString = "";
            int tableIndex = -1;
            bool first = true;
            foreach (int val in alarmValues)
            {
                if (first)
                {
                    alarmValuesString = val.ToString();
                    first = false;
                    continue;
                }
                alarmValuesString += ";" + val.ToString();
            }

            // The scan does not stop at a match. Entries are added only when absent, so at most
            // one can match.
            for (int i = 0; i < _alarmValues.Count; i++)
            {
                if (alarmValuesString == _alarmValues[i])
                {
                    tableIndex = i;
                }
            }

            if (tableIndex == -1)
            {
                _alarmValues.Add(alarmValuesString);
                tableIndex = _alarmValues.Count - 1;
            }

            return tableIndex;
        }

        /// <summary>
        /// Same join-and-deduplicate scheme as UpdateAlarmTable, but over _faultValues. The two
        /// tables number independently, so one list can have different alarm and fault ids.
        /// </summary>
        private int UpdateFaultTable(List<int> faultValues)
        {
            string faultValuesString = "";
            int tableIndex = -1;
            bool first = true;
            foreach (int val in faultValues)
            {
                if (first)
                {
                    faultValuesString = val.ToString();
                    first = false;
                    continue;
                }
                faultValuesString += ";" + val.ToString();
            }

            for (int i = 0; i < _faultValues.Count; i++)
            {
                if (faultValuesString == _faultValues[i])
                {
                    tableIndex = i;
                }
            }

            if (tableIndex == -1)
            {
                _faultValues.Add(faultValuesString);
                tableIndex = _faultValues.Count - 1;
            }

            return tableIndex;
        }

        /// <summary>
        /// Replaces _BDTTable with the rows under auxNode. Each attribute is required: a missing
        /// one makes Attributes[...] return null, and .Value then throws. Enabled must parse as a
        /// Boolean and Port as an integer.
        /// </summary>
        internal void ParseBDTTables(XmlNode auxNode)
        {
            _BDTTable.Clear();

            // Iterate through BDT table
            foreach (XmlNode BDTNode in auxNode.SelectNodes("BDTObject"))
            {
                BacBDTObject newTable = new BacBDTObject();
                // SelectNodes is run again for each row to find the first element. Only that first
                // row is marked FixedBDT.
                if (auxNode.SelectNodes("BDTObject")[0] == BDTNode)
                {
                    newTable.FixedBDT = true;
                }
                else
                {
                    newTable.FixedBDT = false;
                }
                newTable.Enabled = Convert.ToBoolean(BDTNode.Attributes["Enabled"].Value);
                newTable.Ip = BDTNode.Attributes["IP"].Value.ToString();
                newTable.Port = Convert.ToInt32(BDTNode.Attributes["Port"].Value);
                newTable.Mask = BDTNode.Attributes["Mask"].Value.ToString();
                newTable.Description = BDTNode.Attributes["Description"].Value.ToString();
                _BDTTable.Add(newTable);
            }
        }

        // Update Multistate tables.
        internal void ParseMultiStateTables(XmlNode auxNode)
        {
            // The table is cleared before the null check, so a null node leaves it empty instead
            // of keeping earlier tables.
            _multiStateValues.Clear();
            if (auxNode == null)
            {
                return;
            }
            foreach (XmlNode auxLookupTable in auxNode.SelectNodes("LUT"))
            {
                MultiStatesConfigObject newTable = new MultiStatesConfigObject();
                // ElementsCount comes from the attribute, not from counting the State children, so
                // the two can differ.
                newTable.ElementsCount = Convert.ToInt32(auxLookupTable.Attributes["NumberOfElements"].Value);
                newTable.Index = Convert.ToInt32(auxLookupTable.Attributes["id"].Value);
                newTable.TextsList = new List<string>();
                foreach (XmlNode auxTextList in auxLookupTable.SelectNodes("State"))
                {
                    string auxString = auxTextList.Attributes["Text"].Value;
                    newTable.TextsList.Add(auxString);
                }
                _multiStateValues.Add(newTable);
            }
        }

        internal void ParseBinaryStateTables(XmlNode auxNode)
        {
            _binaryStateValues.Clear();
            if (auxNode == null)
            {
                return;
            }
            foreach (XmlNode auxLookupTable in auxNode.SelectNodes("LUT"))
            {
                BinaryStatesConfigObject newTable = new BinaryStatesConfigObject();
                newTable.Index = Convert.ToInt32(auxLookupTable.Attributes["id"].Value);
                newTable.ActiveText = auxLookupTable.Attributes["ActiveText"].Value.ToString();
                newTable.InactiveText = auxLookupTable.Attributes["InactiveText"].Value.ToString();
                _binaryStateValues.Add(newTable);
            }
        }

        internal void ParseMAPStateTables(XmlNode auxNode)
        {
            // Index is the position in the list and is not read from the file. A missing
            // DefaultState attribute gives 0, as the inline comment notes. Names are left empty.
            _MAPTables.Clear();
            if (auxNode == null)
            {
                return;
            }
            foreach (XmlNode auxLookupTable in auxNode.SelectNodes("LUT"))
            {
                BACnetMAPState newMap = new BACnetMAPState();

                newMap.numberOfElements = Convert.ToInt32(auxLookupTable.Attributes["NumberOfElements"].Value);
                newMap.index = _MAPTables.Count;
                if (auxLookupTable.Attributes["DefaultState"] != null)
                {
                    newMap.defaultState = Convert.ToInt32(auxLookupTable.Attributes["DefaultState"].Value);
                }
                else
                {
                    // Keep Zero to not break compatibility
                    newMap.defaultState = 0;
                }
                newMap.values = new List<int>();
                foreach (XmlNode auxText in auxLookupTable.SelectNodes("State"))
                {
                    int auxValue = Convert.ToInt32(auxText.Attributes["Value"].Value);
                    newMap.values.Add(auxValue);
                }
                newMap.name = "";
                _MAPTables.Add(newMap);
            }
        }

        /// <summary>
        /// Unknown names are ignored and import nothing. Modbus TCP is not routed here because it
        /// needs the node list; it is called directly.
        /// </summary>
        internal void ParseBACObjectsFromV4(string signalsFile, string externalName)
        {
            switch(externalName)
            {
                case "KNX":    
                    ParseObjectsFromKNXProject(signalsFile);                    
                    break;
                case "Modbus":
                    ParseObjectsFromModbusRTUProject(signalsFile);
                    break;
                case "MBus":
                    ParseObjectsFromMBUSProject(signalsFile);                    
                    break;
            }
        }

        private void ParseObjectsFromModbusRTUProject(string signalsFile)
        {
            string[] fileContent = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int bufferAddress = Convert.ToInt32(fileContent[2].Split(new char[] { '=' })[1]);
            for (int i = 5; i < fileContent.Length; i++) // Discard file header
            {
                string[] buffer = fileContent[i].Split(new char[] { '\t' });
                // Parse BacObject
                int auxType = Convert.ToInt32(buffer[8].Split(new char[] { '-' })[0]);
                int intialValue = -1;
                if (buffer[9] != "")
                {
                    intialValue = Convert.ToInt32(buffer[9]);
                }
                bool enableRelDefault;
                // Column 10 gives the active flag, and column 9 is passed as
                // the instance.
                enableRelDefault = buffer[10].Contains("1");
                if (buffer[2].StartsWith("0"))
                {
                    CreateBacNetObject(buffer[7], (BacnetType)auxType, enableRelDefault, -1, 255, -1, -1, _bacObjects.Count, _bacObjects.Count, true, true, intialValue);
                }
                else
                {
                    CreateBacNetObject(buffer[7], (BacnetType)auxType, enableRelDefault, -1, 255, -1, -1, Convert.ToInt32(buffer[0])-2, Convert.ToInt32(buffer[0])-1, false, false, intialValue);
                }                
                objectsCount++;
            }
        }

        private void ParseObjectsFromMBUSProject(string signalsFile)
        {
            string[] fileContent = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int bufferAddress = Convert.ToInt32(fileContent[2].Split(new char[] { '=' })[1]);
            for (int i = 4; i < fileContent.Length; i++) // Discard file header
            {
                string[] buffer = fileContent[i].Split(new char[] { '\t' });
                // Parse BacObject
                MbusCode signalCode = JalvirixMbus.GetMBUSCodeFromV4(Convert.ToInt32(buffer[2].Split(new char[] { '-' })[0]));
                int unit = Convert.ToInt32(buffer[1]) - 1;
                BacnetType bacType = (BacnetType)Convert.ToInt32(buffer[5].Split(new char[] { '-' })[0]);
                int instance = JalvirixBACnet.ParseBACInstanceFromV4(buffer[6]);
                bool enableRelDefault;
                enableRelDefault = buffer[7].Contains("1");
                int units = JalvirixBACnet.ParseBACUnitsFromV4(buffer[8]);
                bool isVirtual = false;
                bool isFixed = false;
                switch (signalCode)
                {
                    case MbusCode.COMM_ERR:
                        isVirtual = true;
                        if (unit == -1)
                        {
                            isFixed = true;
                        }
                        break;
                    case MbusCode.FORCE_BUS_READ:
                    case MbusCode.CONT_POLLING:
                    case MbusCode.BUS_ACTIVITY:
                        isVirtual = true;
                        isFixed = true;
                        break;
                    case MbusCode.DEV_FORCE_READ:
                        isVirtual = true;
                        isFixed = false;
                        break;
                    case MbusCode.DEV_STATUS:
                        isVirtual = true;
                        isFixed = false;
                        break;
                    case MbusCode.MEASURE:
                        isVirtual = false;
                        isFixed = false;
                        break;
                }
                CreateBacNetObject(buffer[4], bacType, enableRelDefault, units, -1, -1, -1, _bacObjects.Count, _bacObjects.Count, isVirtual, isVirtual, instance, -1, isFixed);

                objectsCount++;
            }
        }

        /// <summary>
        /// Rows that point past the TCP node list, have a non-numeric Modbus address, or are marked
        /// as comms results in column 3 are skipped.
        /// </summary>
        public void ParseObjectsFromModbusTCPProject(string signalsFile, List<MbmTcpNode> tcpNodes = null)
        {
            // With no node list, every row whose logical address is 1 or more counts as virtual
            // and is skipped. For example, with two nodes an address of 3 gives 3 - 1 >= 2 and is
            // skipped.
            string[] fileContent = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            if (tcpNodes == null)
            {
                tcpNodes = new List<MbmTcpNode>();
            }
            int bufferAddress = Convert.ToInt32(fileContent[2].Split(new char[] { '=' })[1]);
            for (int i = 5; i < fileContent.Length; i++) // Discard file header
            {
                string[] buffer = fileContent[i].Split(new char[] { '\t' });
                bool isVirtual = false;
                // Parse BacObject
                int auxType = Convert.ToInt32(buffer[9].Split(new char[] { '-' })[0]);
                int intialValue = -1;
                if (buffer[10] != "")
                {
                    intialValue = Convert.ToInt32(buffer[10]);
                }
                bool enableCovIncrement;
                enableCovIncrement = buffer[11].Contains("1");
                int logicalAddress = Convert.ToInt32(buffer[1]);
                if (logicalAddress - 1 >= tcpNodes.Count)
                {
                    isVirtual = true;
                }
                int mbAddress = -1;
                if (!Int32.TryParse(buffer[2], out mbAddress))
                {
                    isVirtual = true;
                }
                // Only create object if not marked as modbus comms result on Modbus V4
                if (!buffer[3].StartsWith("0") && !isVirtual)
                {
                    CreateBacNetObject(buffer[8], (BacnetType)auxType, enableCovIncrement, -1, 255, -1, -1, _bacObjects.Count, _bacObjects.Count, false, false, intialValue);
                    objectsCount++;
                }
            }
        }
        
        private void ParseObjectsFromKNXProject(string signalsFile)
        {
            string[] fileContent = System.IO.File.ReadAllLines(signalsFile, System.Text.Encoding.Default);
            int bufferAddress = Convert.ToInt32(fileContent[2].Split(new char[] { '=' })[1]);
            for (int i = 4; i < fileContent.Length; i++) // Discard file header
            {
                string[] buffer = fileContent[i].Split(new char[] { '\t' });
                if (buffer[1].StartsWith("1"))
                {
                    // Parse BacObject
                    int auxType = Convert.ToInt32(buffer[11].Split(new char[] { '-' })[0]);
                    int intialValue = -1;
                    if (buffer[12] != "")
                    {
                        intialValue = Convert.ToInt32(buffer[12]);
                    }
                    int units = -1;
                    if (buffer.Length > 14)
                    {
                        units = JalvirixBACnet.ParseBACUnitsFromV4(buffer[14]);
                    }
                    bool enableCovIncrement;
                    enableCovIncrement = buffer[13].Contains("1");
                    CreateBacNetObject(buffer[10], (BacnetType)auxType, enableCovIncrement, units, -1, -1, -1, _bacObjects.Count, _bacObjects.Count, false, false, intialValue);
                    objectsCount++;
                }
            }
        }
    }

    #endregion
}
