/*
 * Keeps the BACnet server's object list, _bacObjects, and its signals grid in step. Grid rows are
 * read into objects (ExtractObjectInfoFromRow, SaveThisRow), and list-side changes go back to
 * single cells by handing UpdateObjectInDataGridView a CellModificationModel located by the
 * object's ConfigID. To edit an object, the code copies the list entry through the copy
 * constructor, changes the copy and stores it back at the same index before the grid is told.
 * Device name, instance, IP and MS/TP settings and the object list are loaded from a tagged XBL
 * tree. The text lines that ask for or carry object values are built and parsed here against
 * _enabledBacObjects and _errorSignals, state-text and notification-class references are
 * renumbered after deletions, and the grid columns and settings form are filled from stored
 * fields.
 */
using System;
using System.Collections.Generic;
using ClosedXML.Excel;
using QuameTix.JalvirixUtils;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using System.Drawing;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNet : InternalProtocol
    {
        #region common Methods

        /// <summary>
        /// Builds an object from a signals grid row without touching _bacObjects. Each column is
        /// found as its COL_ constant plus offsetColumn, while map, filters and operations come
        /// from the row's second-to-last cell whatever the offset. Apart from the name, every cell
        /// read calls Value.ToString(), so an empty cell there throws NullReferenceException.
        /// isError is tested before isCommonVirtual, so with both set the object is an error signal
        /// (fixed, virtual, not general); common virtual objects are fixed, virtual and general;
        /// any other row gives a plain editable object.
        /// </summary>
        internal BACNetSrvObject ExtractObjectInfoFromRow(DataGridViewRow row, int offsetColumn = 0, int offsetCfgId = 0, bool isError = false, bool isCommonVirtual = false)
        {

            // A fresh object passed to the copy constructor gives an object with the class's
            // default values, which the lines below then fill.
            BACNetSrvObject newSignal = new BACNetSrvObject(new BACNetSrvObject());

            // The config id also becomes the external id; both are narrowed to Int16.
            newSignal.ConfigID = (Int16)offsetCfgId;
            newSignal.ExternalID = newSignal.ConfigID;

            // A blank name becomes empty; other text is cut to maxBacNameLength.
            if (row.Cells[COL_BACNAME + offsetColumn].Value == null)
                newSignal.Name = "";
            else
                newSignal.Name = TypeUtils.GetStringWithTruncate(row.Cells[COL_BACNAME + offsetColumn].Value.ToString(), maxBacNameLength);

            newSignal.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[COL_BACTYPE + offsetColumn].Value.ToString());
            newSignal.BacInstance = Convert.ToInt32(row.Cells[COL_BACID + offsetColumn].Value.ToString());
            newSignal.Active = Convert.ToBoolean(row.Cells[COL_ENABLED + offsetColumn].Value);
            newSignal.Description = row.Cells[COL_DESCRIPTION + offsetColumn].Value.ToString();
            newSignal.BacUnits = JalvirixBACnet.GetUnitsFromFullString(row.Cells[COL_UNITS + offsetColumn].Value.ToString());
            // The notification-class and state-text cells share the "index: text" or "-" format
            // that ParseLutIndex reads; "-" gives -1.
            newSignal.NotificationIndex = ParseLutIndex(row.Cells[COL_NC + offsetColumn].Value.ToString());
            newSignal.LutIndex = ParseLutIndex(row.Cells[COL_MAPVALUE + offsetColumn].Value.ToString());

            // The second-to-last cell's text is parsed three times: as map index here and, further
            // down, as filter and operation id lists, told apart by the second flag.
            newSignal.MapIndex = JalvirixConversion.ConvertStringToMapIndex(row.Cells[row.Cells.Count - 2].Value.ToString());
            newSignal.StatesCount = GetNumOfStatesFromString(row.Cells[COL_NUMSTATES + offsetColumn].Value.ToString());
            newSignal.RelinquishDefault = GetRDFromString(row.Cells[COL_RELDEFAULT + offsetColumn].Value.ToString());
            newSignal.Cov = GetCOVIncrementFromString(row.Cells[COL_COVINCREMENT + offsetColumn].Value.ToString());
            // The object id is computed from the type and instance set above, so it must come
            // after both.
            newSignal.ObjectID = JalvirixBACnet.GetObjectID(newSignal.TypeIndex, newSignal.BacInstance);  //and the object for every object signal.
            newSignal.AlarmValues = new List<int>();
            newSignal.FaultValues = new List<int>();
            newSignal.EventEnabled = 0;
            newSignal.FilterIDs = JalvirixConversion.ConvertStringToConversion(true, true, row.Cells[row.Cells.Count - 2].Value.ToString());
            newSignal.OperationIDs = JalvirixConversion.ConvertStringToConversion(true, false, row.Cells[row.Cells.Count - 2].Value.ToString());
            newSignal.ConversionID = 255;
            // isError wins when both flags are set, so an error signal is never marked general.
            if (isError)
            {
                newSignal.IsFixed = true;
                newSignal.IsVirtual = true;
                newSignal.IsGeneral = false;
            }
            else if (isCommonVirtual)
            {
                newSignal.IsFixed = true;
                newSignal.IsVirtual = true;
                newSignal.IsGeneral = true;
            }
            else
            {
                newSignal.IsFixed = false;
                newSignal.IsVirtual = false;
                newSignal.IsGeneral = false;
            }
             return newSignal;

        }

        /// <summary>
        /// Adds a new object through CreateBacNetObject with the given name, the config id as both
        /// config and external id, and units derived from the parsed type; every other argument is
        /// a constant. The type text is in column 7 of an ESF row and column 8 of any other row,
        /// and nothing else is read from the row.
        /// </summary>
        internal void ExtractObjectInfoFromESFRow(DataGridViewRow row, int cfgID, bool isESF, string name)
        {
            BACNetSrvObject tempSignal = new BACNetSrvObject(new BACNetSrvObject());
            BacnetType bacType;
            if (isESF)
            {
                bacType = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[7].Value.ToString());
            }
            else
            {
                bacType = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[8].Value.ToString());
            }

            // Units come from the bacType parsed above.
            CreateBacNetObject(name,bacType, true,JalvirixBACnet.GetUnitsFromTypeIndex(bacType).index, -1, -1, -1, cfgID, cfgID, false, false, -1, -1, false, "", -1, false);
        }


        /// <summary>
        /// Changes only the type of the object at position objectID in _bacObjects, read from
        /// column 7 for ESF rows and 8 otherwise; all other fields are copied from the existing
        /// object, and the grid is not updated here.
        /// </summary>
        internal void ReplaceObjectFromESFRow(DataGridViewRow row, int objectID, bool isESF)
        {
            BACNetSrvObject tempSignal = new BACNetSrvObject(_bacObjects[objectID]);

            if (isESF)
            {
                tempSignal.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[7].Value.ToString());
            }
            else
            {
                tempSignal.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(row.Cells[8].Value.ToString());
            }
            _bacObjects[objectID] = tempSignal;
        }
        
        /// <summary>
        /// Rebuilds every object's prefix with GetPrefixFromObject and refreshes its name cell.
        /// With auto set, TruncateNameAndPrefix shortens the name so prefix and name fit
        /// maxBacNameLength, and the cell shows prefix plus name and becomes read-only; without it
        /// the cell shows the bare name and can be edited. Each object is stored in the list before
        /// its grid cell is updated.
        /// </summary>
        internal void UpdateBacName(bool auto)
        {
            for (int k= 0; k < _bacObjects.Count; k++) 
            {
                BACNetSrvObject tempSignal = new BACNetSrvObject(_bacObjects[k]);
                tempSignal.Prefix = GetPrefixFromObject(tempSignal);

                if(auto)
                    tempSignal.Name = JalvirixBACnet.TruncateNameAndPrefix(maxBacNameLength, tempSignal);

                // The cell is located by ConfigID, not by the list position k.
                CellModificationModel ccm = new CellModificationModel();

                ccm.ColIndex = COL_BACNAME;
                ccm.ObjIndex = tempSignal.ConfigID;
                if (auto)
                    ccm.NewValue = tempSignal.Prefix + tempSignal.Name;
                else
                    ccm.NewValue = tempSignal.Name;

                if (auto)
                    ccm.ReadOnly = true;
                else
                    ccm.ReadOnly = false;

                _bacObjects[k] = tempSignal;
                UpdateObjectInDataGridView(ccm, new EventArgs());
            }
        }


        /// <summary>
        /// Updates only the name cell of the object at idx; the stored object is not changed. A
        /// custom name shows the object's own Name in an editable cell, any other case shows
        /// fixedName read-only.
        /// </summary>
        internal void SetThisBACName(int idx, string fixedName, bool isCustomName)
        {
            BACNetSrvObject tempSignal = new BACNetSrvObject(_bacObjects[idx]);

            EventHandler ev = UpdateObjectInDataGridView;
            CellModificationModel ccm = new CellModificationModel();

            ccm.ColIndex = COL_BACNAME;

            if(isCustomName)
                ccm.NewValue = tempSignal.Name;
            else
                ccm.NewValue = fixedName;

            ccm.ObjIndex = tempSignal.ConfigID;

            if (!isCustomName)
                ccm.ReadOnly = true;
            else
                ccm.ReadOnly = false;

            ev(ccm, new EventArgs());
        }

        /// <summary>
        /// Objects that ObjectIsInput reports as inputs can't be written; every other object can.
        /// </summary>
        public override bool GetWriteEnabled(int index)
        {
            if (JalvirixBACnet.ObjectIsInput(_bacObjects[index]))
                    return false;
            return true;
        }

        /// <summary>
        /// Wraps a units index in a BACUnits with an empty description; the units text is not
        /// looked up.
        /// </summary>
        private object GetUnitsFromIndex(int units)
        {
            BACUnits bACUnits = new BACUnits();
            
            try
            {
                bACUnits.index = units;
                bACUnits.description = "";
                return bACUnits;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies device settings from an XBL node into an XML node by position: XBL item 0 to XML
        /// child 0 as text, item 3 to child 4 as the device instance, item 4 into the IP node at
        /// child 5 and item 5 into the MS/TP node at child 6. Both trees must have these children
        /// in this order.
        /// </summary>
        internal void UpdateXMLNodeFromXBL(XmlNode bacXML, XblNode bacXBL, XmlDocument xDoc)
        {
            bacXML.ChildNodes[0].InnerText = XBLParser.ConvertByteArrayFixedToString(bacXBL.Items[0].rawContent);
            // The instance bytes are stored most significant first; reversing them lets
            // BitConverter read them on a little-endian machine, e.g. 00 00 01 2C becomes 2C 01 00
            // 00 and reads as 300. Array.Reverse works in place, so the XBL item keeps the
            // reversed order afterwards.
            Array.Reverse(bacXBL.Items[3].rawContent);
            bacXML.ChildNodes[4].InnerText = ((Int32)BitConverter.ToUInt32(bacXBL.Items[3].rawContent, 0)).ToString();
            UpdateIPXMLNodeFromXML(bacXML.ChildNodes[5], bacXBL.Items[4],xDoc);
            UpdateMSTPXMLNodeFromXML(bacXML.ChildNodes[6], bacXBL.Items[5]);
        }

        /// <summary>
        /// Writes the single-byte MS/TP values into the XML node: tag 1 to child 0 and tag 2 to
        /// child 1, the same tags UpdateBacNetMSTPFromXBL reads as max masters and max info frames.
        /// Other tags are ignored.
        /// </summary>
        private void UpdateMSTPXMLNodeFromXML(XmlNode xmlMSTP, XblElement xBLElement)
        {
            XblNode nd = (XblNode)xBLElement;
            foreach (var i in nd.Items)
            {
                switch (i.tagId)
                {
                    case 1:
                        xmlMSTP.ChildNodes[0].InnerText = Convert.ToInt16(i.rawContent[0]).ToString();
                        break;
                    case 2:
                        xmlMSTP.ChildNodes[1].InnerText = Convert.ToInt16(i.rawContent[0]).ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Only tag 6, the BDT table, is handled: its bytes are parsed, a "BDTTables" element is
        /// built with one CreateBDTNode child per parsed entry, numbered from 0, and it replaces
        /// the IP node's child at position 5. Other tags leave the XML as it is.
        /// </summary>
        private void UpdateIPXMLNodeFromXML(XmlNode xmlNode, XblElement xBLElement,XmlDocument xDoc)
        {
            XblNode nd = (XblNode)xBLElement;
            

            foreach (var i in nd.Items)
            {
                uint tagId = i.tagId;
                switch (tagId)
                {
                    case 6:
                        List<BacBDTObject> bdtTable = JalvirixBACnet.ExtractBDTInfoFromXBL(i.rawContent);
                        XmlElement bdtElement = xDoc.CreateElement("BDTTables");
                        for (int k=0; k<bdtTable.Count; k++)
                        {
                            var node = CreateBDTNode(k, xDoc);
                            bdtElement.AppendChild(node);
                        }
                        xmlNode.ReplaceChild(bdtElement, xmlNode.ChildNodes[5]);

                        break;
                }
            }
        }


        /// <summary>
        /// Loads the device's settings from an XBL node by tag: 1 name, 4 instance, 5 IP settings,
        /// 6 MS/TP settings, 7 object list. Tags 8 and 9 and any unknown tag are skipped, and items
        /// are handled in the order they appear.
        /// </summary>
        internal void UpdateBACNetParametersFromXBL(XblNode bacXBL)
        {
            foreach (XblElement e in bacXBL.Items)
            {
                uint tag = e.tagId;

                switch (tag)
                {
                    case 1: //Device Name
                        devName = XBLParser.ConvertByteArrayFixedToString(e.rawContent);
                        break;

                    case 4:
                        // Same most-significant-first layout as the instance in
                        // UpdateXMLNodeFromXBL; the reversal is done in place on the XBL item.
                        Array.Reverse(e.rawContent);
                        devInstance = (int)BitConverter.ToUInt32(e.rawContent, 0);
                        break;

                    case 5: //UAICTagIP tag
                        // Tags 5, 6 and 7 are nested nodes, so the element is cast to XblNode; a
                        // leaf element with one of these tags would throw InvalidCastException.
                        XblNode tgIP = (XblNode)e;
                        UpdateBacNetIPFromXBL(tgIP);
                        break;

                    case 6://UAIC.TagMSTP3Params
                        XblNode tgMSTP = (XblNode)e;
                        UpdateBacNetMSTPFromXBL(tgMSTP);
                        break;

                    case 7:     //BacnetList
                        XblNode objectsList = (XblNode)e;
                        ExtractObjectsInfoFromXBL(objectsList);
                        break;

                    case 8:     //List of conversions
                        break;

                    case 9:     //List of filters
                        break;
                }

            }
        }

        /// <summary>
        /// Reads max masters (tag 1) and max info frames (tag 2) from the first byte of each item;
        /// other tags are ignored.
        /// </summary>
        private void UpdateBacNetMSTPFromXBL(XblNode mstpNode)
        {
            foreach(var parametr in mstpNode.Items)
            {
                switch(parametr.tagId)
                {
                    case 1: //MaxMaster
                        maxMasters = Convert.ToInt16(parametr.rawContent[0]);
                        break;
                    case 2: //MaxInfoFrames
                        maxInfoFrames = Convert.ToInt16(parametr.rawContent[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends the five summary columns, shifted by offset, to the caller's list without
        /// clearing it, so repeated calls on one list add duplicates.
        /// </summary>
        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_BACNAME + offset);
            visibleCols.Add(COL_BACTYPE + offset);
            visibleCols.Add(COL_BACID + offset);
        }

        /// <summary>
        /// Loads the BACnet/IP settings by tag. Multi-byte numbers are stored most significant byte
        /// first and reversed in place before BitConverter reads them, e.g. port bytes 01 02 become
        /// 02 01 and read as 258. Booleans come from the first byte, non-zero meaning true. Tags
        /// outside 1 to 6 are ignored.
        /// </summary>
        private void UpdateBacNetIPFromXBL(XblNode ipNode)
        {
            foreach (var parametr in ipNode.Items)
            {
                uint tag = parametr.tagId;

                switch (tag)
                {
                    case 1:     //udpPort
                        Array.Reverse(parametr.rawContent);
                        udpPort = (BitConverter.ToUInt16(parametr.rawContent, 0));
                        break;

                    case 2:     //foreignDevice
                        foreignDevice = (BitConverter.ToBoolean(parametr.rawContent, 0));
                        break;

                    case 3:     //bbmdIP
                        // IPAddress takes 4 bytes as IPv4 or 16 as IPv6 and throws
                        // ArgumentException for other lengths; the address is kept as its text
                        // form.
                        IPAddress ip = new IPAddress(parametr.rawContent);
                        bbmdIP = ip.ToString();
                        break;

                    case 4:     //registrationTTL
                        Array.Reverse(parametr.rawContent);
                        registrationTTL = BitConverter.ToInt16(parametr.rawContent, 0);
                        break;

                    case 5: //isBBMD
                        isBBMD = (BitConverter.ToBoolean(parametr.rawContent, 0));
                        break;
                    case 6: //BDTTable
                        _BDTTable = JalvirixBACnet.ExtractBDTInfoFromXBL(parametr.rawContent);
                        break;

                }
            }
        }

        /// <summary>
        /// Reads the number in front of the first colon of a cell such as "3: Off; On", giving 3;
        /// text without a colon is parsed whole, and "-" gives -1. Any other non-numeric text
        /// throws FormatException.
        /// </summary>
        private Int32 ParseLutIndex(string v)
        {
            if (v == "-")
                return -1;
            else
                return Convert.ToInt32(v.Split(':')[0]);
        }

        /// <summary>
        /// Shifts the config and external ids of every object after position offset by increment;
        /// the object at offset and those before it are unchanged. Each new id comes from the
        /// object's own ConfigID, not its position: with five objects, offset 2 and increment 1,
        /// only objects 3 and 4 change, each by +1. A negative increment shifts them down.
        /// </summary>
        internal void IncrementIdxConfig(int offset,int increment = 1)
        {
            for (int i = offset+1; i < _bacObjects.Count; i++)
            {
                int currentExternalIDValue = _bacObjects[i].ConfigID + increment;
                BACNetSrvObject tempObj = new BACNetSrvObject(_bacObjects[i]);
                tempObj.ConfigID = (Int16)currentExternalIDValue;
                tempObj.ExternalID = (Int16)currentExternalIDValue;
                _bacObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Adds a "BACnet Server" sheet listing the units: a bold "Units" header in cell A1 on a
        /// column of width 100, then each entry of the populated units combo box from row 2 down,
        /// one per row, in the combo's order.
        /// </summary>
        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            IXLWorksheet wsGlobal = wb.Worksheets.Add("BACnet Server");
            wsGlobal.Cell(1, 1).Value = "Units";
            wsGlobal.Cell(1, 1).Style.Font.Bold = true;
            wsGlobal.Cell(1, 1).WorksheetColumn().Width = 100;

            DataGridViewComboBoxCell comboUnitsCell = new DataGridViewComboBoxCell();
            comboUnitsCell = JalvirixBACnet.PopulateUnitsComboBox(comboUnitsCell);
            for(int i = 0; i < comboUnitsCell.Items.Count; i++)
                wsGlobal.Cell(i + 2, 1).Value = comboUnitsCell.Items[i];

            return wsGlobal;
        }

        /// <summary>
        /// Tells the object summary which unshifted column indexes to show: config id, name, type,
        /// instance and units.
        /// </summary>
        internal bool VisibleSummaryCol(int index)
        {
            if (index == COL_CONFIGID)      //conditional to select which columns are visible (Object Summary)
                return true;
            if (index == COL_BACNAME)         
                return true;
            if (index == COL_BACTYPE)        
                return true;          
            if (index == COL_BACID)        
                return true;
            if (index == COL_UNITS)          
                return true;
            return false;
        }

        /// <summary>
        /// Inserts a priority cell at position 1 of the row, which moves the cells after it one
        /// place right. When the text of cell 4 contains a capital "O", the cell is an editable
        /// combo offering 1 to 16 and "RD", starting at "16"; otherwise it is a read-only light
        /// grey text cell. Cell 4 must hold a value, as it is read with Value.ToString().
        /// </summary>
        internal static void AddPriorityCell(DataGridViewRow aux, bool internalEnabled)
        {
            //Create the priority ComboBox
            if (aux.Cells[4].Value.ToString().Contains("O"))
            {
                DataGridViewComboBoxCell priority = new DataGridViewComboBoxCell();
                priority.Style.BackColor = Color.White;
                priority.FlatStyle = FlatStyle.Flat;
                
                for (int p = 1; p <= 16; p++)
                    priority.Items.Add(Convert.ToString(p));
                priority.Items.Add("RD");
                
                priority.ReadOnly = false;
                priority.Value = "16";
                aux.Cells.Insert(1, priority);

            }
            else
            {
                DataGridViewCell cell = new DataGridViewTextBoxCell();

                cell.Style.BackColor = Color.White;
                aux.Cells.Insert(1, cell);
                cell.Style.BackColor = Color.LightGray;
                cell.ReadOnly = true;
            }
        }

        /// <summary>
        /// Lists the columns sorted as numbers: config id, instance, COV increment, relinquish
        /// default and number of states.
        /// </summary>
        public override bool SortByNumber(int index)
        {
            if (index == COL_CONFIGID)
                return true;
            if (index == COL_BACID)
                return true;
            if (index == COL_COVINCREMENT)
                return true;
            if (index == COL_RELDEFAULT)
                return true;
            if (index == COL_NUMSTATES)
                return true;
            return false;

        }

        /// <summary>
        /// Parses a value line of the form "name:HEXID=value;...;param". The part after the colon
        /// is the object id in hex, looked up first in _enabledBacObjects and then in
        /// _errorSignals; a match sets id to its ConfigID, and no match leaves id as passed in. For
        /// "A:0000012C=21.5;0;7", object id 0x12C (300) is looked up, value becomes 21.5 and
        /// optParam1 becomes 7. A value of "f" gives 255.
        /// </summary>
        internal void ParseInternalChangeOfValue(string line, ref double value, ref int id, ref Int32 optParam1)
        {

            string[] tokens = line.Split('=');
            // A line whose first part has no ':' throws IndexOutOfRangeException here, and one
            // without '=' throws at the value check below.
            int objectID = int.Parse(tokens[0].Split(':')[1], NumberStyles.HexNumber);
            BACNetSrvObject obj = _enabledBacObjects.FirstOrDefault(x => x.ObjectID == objectID);

            if (obj != null)
            {
                id = obj.ConfigID;
            }
            else if (_errorSignals != null)
            {
                obj = _errorSignals.FirstOrDefault(x => x.ObjectID == objectID);
                if(obj!=null)
                    id = obj.ConfigID;
            }

            if (tokens[1] == "f")
            {
                value = 255;
            }
            else
            {
                // The number is read with invariant culture, so a dot is the decimal separator
                // whatever the system settings; only the part before the first ';' counts.
                value = float.Parse(tokens[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
            }

            // Only a value part of exactly three ';' pieces sets optParam1; otherwise it keeps the
            // caller's value.
            if (tokens[1].Split(';').Length == 3)
            {
                optParam1 = Convert.ToInt32(tokens[1].Split(';')[2]);
            }
        }

        /// <summary>
        /// Builds the line that sends a value to the object with the given config id, looked up in
        /// _enabledBacObjects and then _errorSignals. The text from CreateSignalViewerLineNoPrefix
        /// gets "0BS:" in front; when no object matches, or the built text is empty, the result is
        /// an empty string.
        /// </summary>
        internal string CreateInternalUpdateValueLine(string value, int objConfigID, string priority)
        {

            string aux = "";

            BACNetSrvObject objectSignal = _enabledBacObjects.FirstOrDefault(x => x.ConfigID == objConfigID);

            if (objectSignal != null)
                aux = JalvirixBACnet.CreateSignalViewerLineNoPrefix(objectSignal, value, priority);
            else if (_errorSignals != null)
            {
                objectSignal = _errorSignals.FirstOrDefault(x => x.ConfigID == objConfigID);
                if (objectSignal != null)
                    aux = JalvirixBACnet.CreateSignalViewerLineNoPrefix(objectSignal, value, priority);
            }
            if (aux == "")
                return ("");

            return ("0BS:" + aux);
        }

        /// <summary>
        /// Builds the line asking for an object's value: "0BS:", the object id as eight upper-case
        /// hex digits, then "?". Object id 300 gives "0BS:0000012C?". When no enabled or error
        /// object has the config id, the null text adds nothing and the result is "0BS:?".
        /// </summary>
        internal string CreateInternalAskValueLine(int objConfigID)
        {
            string aux = null;
            BACNetSrvObject objectSignal = _enabledBacObjects.Find(x => x.ConfigID == objConfigID);

            if(objectSignal == null && _errorSignals != null)
                objectSignal = _errorSignals.Find(x => x.ConfigID == objConfigID);

            if (objectSignal != null)
            {
                aux = objectSignal.ObjectID.ToString("X");
                aux = aux.PadLeft(8, '0');
            }
            return ("0BS:" + aux + "?");
        }

        /// <summary>
        /// Checks every enabled object's description against MAX_TOTAL_BYTES_DESCRIPTION: a
        /// description that truncation would change is too long. Only the first such object is
        /// reported, numbered ConfigID + 1 as the grid shows it; errorMessage is empty when all
        /// pass.
        /// </summary>
        internal bool CheckBACnetDescriptionLimitation(out string errorMessage)
        {
            foreach (var row in _enabledBacObjects)
            {
                if (TypeUtils.GetStringWithTruncate(row.Description, MAX_TOTAL_BYTES_DESCRIPTION) != row.Description)
                {
                    errorMessage = string.Format(Resources.message_description_invalidLength, (row.ConfigID + 1), MAX_TOTAL_BYTES_DESCRIPTION);
                    return false;
                }

            }
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// True when at least one object is active; a null or empty list gives false.
        /// </summary>
        internal bool CheckMinimumObjectEnabled()
        {
            if(_bacObjects != null)
                if (_bacObjects.Exists(x => x.Active))
                    return true;
            return false;
        }

        /// <summary>
        /// A BBMD can't use DHCP; every other combination passes. Both operands are bool, so &amp;
        /// gives the same result as &amp;&amp;.
        /// </summary>
        internal bool CheckBacNetParams(bool isDHCP)
        {
            if (isBBMD & isDHCP)
                return false;
            return true;
        }

        /// <summary>
        /// Fills the settings form from the stored fields while the form's isLoadingParams is true,
        /// and resets it at the end.
        /// </summary>
        public override void LoadFormOptions(Form internalForm)
        {
            frmInternalBacnet form = (frmInternalBacnet)internalForm;

            form.isLoadingParams = true;

            form.tb_deviceName.Text = devName;
            form.tb_pwd.Text = password;
            form.tb_devInstance.Text = devInstance.ToString();
            form.tb_udpPort.Text = udpPort.ToString();
            // foreignDevice is tested before isBBMD, so with both set the role shown is foreign
            // device (index 1); BBMD alone is index 2 and neither is 0.
            if (foreignDevice)
                form.cb_networkRole.SelectedIndex = 1;
            else if (isBBMD)
                form.cb_networkRole.SelectedIndex = 2;
            else
                form.cb_networkRole.SelectedIndex = 0;

            form.tb_bbmdIP.Text = bbmdIP;
            form.tb_registrationTTL.Text = registrationTTL.ToString();

            // The BDT grid is emptied and rebuilt from CreateBDTRows, so rows from an earlier load
            // don't remain.
            List<DataGridViewRow> rows = CreateBDTRows();
            form.dgv_bdt.Rows.Clear();
            foreach (var row in rows)
            {
                form.dgv_bdt.Rows.Add(row);
            }

            form.cb_isntanceMode.SelectedIndex = (int)instanceMode;
            form._instanceMode = (int)instanceMode;

            form.nb_maxMasters.Value = maxMasters;
            form.nb_maxFrames.Value = maxInfoFrames;

            form.nb_macAddress.Value = macAddress;
            form.cb_baudrate.SelectedIndex = baudRate;

            // With MS/TP disabled the MS/TP choice is hidden and media is set to true, which
            // selects IP below; this changes the stored field, not only the form.
            if (mstpDisabled)
            {
                form.rb_MSTP.Visible = false;
                media = true;
            }

            // media true means IP and false means MS/TP; in the MS/TP case the MS/TP panel is
            // moved to the IP panel's place.
            if (media)
            {
                form.rb_MSTP.Checked = false;
                form.rb_IP.Checked = true;
                form.p_IP.Visible = true;
                form.p_MSTP.Visible = false;
            }
            else
            {
                form.rb_MSTP.Checked = true;
                form.rb_IP.Checked = false;
                form.p_MSTP.Visible = true;
                form.p_IP.Visible = false;
                form.p_MSTP.Location = form.p_IP.Location;
            }

            form.isLoadingParams = false;
        }

        /// <summary>
        /// True when there is at least one calendar, schedule, trend log or notification class.
        /// </summary>
        public bool HasAdvancedFunctioanlity()
        {
            
            if (_calendars.Count > 0) //UAIC.8 uBACnet 2.3
                return true;
            if(_schedules.Count > 0) //UAIC.9 uBACnet 2.4
                return true;
            if(_trendLogs.Count > 0) //UAIC.10 uBACnet 2.5
                return true;
            if(_NCList.Count > 0) //UAIC.1 uBACnet 2.1
                return true;
            if(_calendars.Count > 0) //UAIC.7 uBACnet 2.2
                return true;
            return false;
        }

        /// <summary>
        /// Replaces the BDT table with one entry per grid row. Empty IP, mask and description cells
        /// become empty strings and an empty port cell becomes 0; the enabled cell is cast straight
        /// to bool, so it must hold a bool. Only the first entry is marked FixedBDT.
        /// </summary>
        internal void UpdateBDTValues(DataGridView dgv)
        {
            
            _BDTTable.Clear();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                BacBDTObject bdtObject = new BacBDTObject();
                bdtObject.Enabled = ((bool)row.Cells[0].Value);
                if(row.Cells[1].Value != null)
                    bdtObject.Ip = row.Cells[1].Value.ToString();
                else
                    bdtObject.Ip = "";
                    
                bdtObject.Port = Convert.ToInt32((row.Cells[2].Value != null) ? row.Cells[2].Value.ToString() : "0");
                bdtObject.Mask = (row.Cells[3].Value != null) ? row.Cells[3].Value.ToString() : "";
                bdtObject.Description = (row.Cells[4].Value != null) ? row.Cells[4].Value.ToString() : "";
                if (_BDTTable.Count == 0)
                    bdtObject.FixedBDT = true;
                _BDTTable.Add(bdtObject);
            }
        }
        #endregion

    }
}

namespace QuameTix.Protocols.BAC.Internal
{
    using QuameTix.Forms.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QuameTix.JalvirixUtils;
    using System.Windows.Forms;

    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Checks every object's notification-class reference against _NCList and pushes the result
        /// to its grid cell. A reference is kept when a notification class with that instance
        /// exists and becomes -1 otherwise; the cell shows the number or "-".
        /// </summary>
        internal void UpdateAllNCIndexes()
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                tempobj.NotificationIndex = GetNCIndex(tempobj.NotificationIndex);
                _bacObjects[index] = tempobj;

                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_NC;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                if (tempobj.NotificationIndex == -1)
                {
                    cellModificationModel.NewValue = "-";
                }
                else
                {
                    cellModificationModel.NewValue = tempobj.NotificationIndex.ToString();
                }
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }
        /// <summary>
        /// currentNC is a notification class instance, matched against bacInstance in _NCList
        /// rather than used as a list position; -1 stays -1.
        /// </summary>
        private int GetNCIndex(int currentNC)
        {
            if (currentNC == -1) return -1;

            if (_NCList.FindIndex(x => x.bacInstance == currentNC) > -1)
            {
                return currentNC;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 when the index is already -1 or equals any entry in deletedNC; any other
        /// index comes back unchanged, with no shift for lower deletions. An empty deletedNC
        /// returns ncIndex as it is.
        /// </summary>
        private int CalculateNCTIndexAfterDeleting(int ncIndex, List<int> deletedNC)
        {
            for (int i = 0; i < deletedNC.Count; i++)
            {
                if (ncIndex == -1 || ncIndex == deletedNC[i])
                {
                    return -1;
                }
            }
            return ncIndex;
        }

        /// <summary>
        /// Renumbers a state-text index after rows are deleted: a deleted or unset index becomes
        /// -1, and each deleted row below it moves it down one. Comparisons use the already shifted
        /// value, so rowsDeleted must list original indexes from highest to lowest. Traced: index 5
        /// with deleted rows [3, 1] goes to 4, then 3; index 3 with [2, 1] goes to 2, then 1; index
        /// 2 with [2, 1] becomes -1.
        /// </summary>
        private int CalculateLUTIndexAfterDeleting(int lutIndex, List<int> rowsDeleted)
        {
            for (int i = 0; i < rowsDeleted.Count; i++)
            {
                if (lutIndex == -1 || lutIndex == rowsDeleted[i])
                {
                    return -1;
                }
                else if (lutIndex > rowsDeleted[i])
                {
                    lutIndex--;
                }
            }
            return lutIndex;
        }

        /// <summary>
        /// Rebuilds _bacObjectIdTable with one entry per object: enabled objects and error signals
        /// with their external ids, error signals marked virtual, then notification classes,
        /// calendars, schedules and trend logs with external id -1. The table is sorted by object
        /// id at the end, so entries don't keep their group order. _errorSignals is iterated
        /// directly here, so it must not be null.
        /// </summary>
        internal void FillBacOnbjectAuxTable()
        {
            _bacObjectIdTable = new List<BACNetObjectIDStruct>();

            foreach (BACNetSrvObject bacnetObject in _enabledBacObjects)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = bacnetObject.ObjectID;
                tempStruct.externalID = bacnetObject.ExternalID;
                tempStruct.isVirtual = false;
                tempStruct.isGeneral = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BACNetSrvObject bacnetObject in _errorSignals)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = bacnetObject.ObjectID;
                tempStruct.externalID = bacnetObject.ExternalID;
                tempStruct.isVirtual = true;
                tempStruct.isGeneral = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (NotificationClassObject item in _NCList)
            {
                // isGeneral is set only for the first two groups; entries from here on keep
                // whatever a new BACNetObjectIDStruct holds.
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.objectID;
                tempStruct.externalID = -1; 
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BACCalendar item in _calendars)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectID;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BacSchedule item in _schedules)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectID;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            foreach (BacTrendLog item in _trendLogs)
            {
                var tempStruct = new BACNetObjectIDStruct();
                tempStruct.objectID = item.ObjectId;
                tempStruct.externalID = -1;
                tempStruct.isVirtual = false;
                _bacObjectIdTable.Add(tempStruct);
            }

            _bacObjectIdTable = _bacObjectIdTable.OrderBy(x => x.objectID).ToList();
        }

        /// <summary>
        /// Renumbers the state-text references after rows of a state table are deleted. isBinary
        /// picks both the objects and the table: false updates multistate objects against
        /// _multiStateValues, true updates binary objects against _binaryStateValues, and other
        /// objects are left alone. Each updated object is stored, then its state-text cell is
        /// rewritten.
        /// </summary>
        public void DeleteStateIndex(List<int> rowsDeleted, bool isBinary = false)
        {
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                if (!isBinary && JalvirixBACnet.ObjectIsMultistate(_bacObjects[index]))
                {
                    BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                    tempobj.LutIndex = CalculateLUTIndexAfterDeleting(tempobj.LutIndex, rowsDeleted);
                    _bacObjects[index] = tempobj;

                    EventHandler eventHandler = UpdateObjectInDataGridView;
                    CellModificationModel cellModificationModel = new CellModificationModel();
                    cellModificationModel.ColIndex = COL_MAPVALUE;
                    cellModificationModel.ObjIndex = tempobj.ConfigID;
                    if (tempobj.LutIndex == -1)
                    {
                        cellModificationModel.NewValue = "-";
                    }
                    else
                    {
                        // The cell shows the index and the first two texts, with "(...)" when the
                        // table has more than two elements, e.g. index 2 with Off, On and Auto
                        // gives "2: Off; On(...)". The table at the new index must have at least
                        // two texts.
                        cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _multiStateValues[tempobj.LutIndex].TextsList[0].ToString() + "; " + _multiStateValues[tempobj.LutIndex].TextsList[1].ToString();
                        if (_multiStateValues[tempobj.LutIndex].ElementsCount > 2)
                        {
                            cellModificationModel.NewValue += "(...)";
                        }
                    }
                    eventHandler.Invoke(cellModificationModel, new EventArgs());
                }
                else if (isBinary && JalvirixBACnet.ObjectIsBinary(_bacObjects[index]))
                {
                    BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                    tempobj.LutIndex = CalculateLUTIndexAfterDeleting(tempobj.LutIndex, rowsDeleted);
                    _bacObjects[index] = tempobj;

                    EventHandler eventHandler = UpdateObjectInDataGridView;
                    CellModificationModel cellModificationModel = new CellModificationModel();
                    cellModificationModel.ColIndex = COL_MAPVALUE;
                    cellModificationModel.ObjIndex = tempobj.ConfigID;
                    if (tempobj.LutIndex == -1)
                    {
                        cellModificationModel.NewValue = "-";
                    }
                    else
                    {
                        cellModificationModel.NewValue = tempobj.LutIndex.ToString() + ": " + _binaryStateValues[tempobj.LutIndex].ActiveText + "; " + _binaryStateValues[tempobj.LutIndex].InactiveText;
                    }
                    eventHandler.Invoke(cellModificationModel, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Builds the limit-enable flags from an eight-character bit string read in base 2, whose
        /// first character is the highest bit: low limit alone gives "10000000" = 128, high alone
        /// "01000000" = 64, both 192, neither 0. BitConverter returns the four bytes of that Int32
        /// in machine byte order, so on a little-endian machine the first byte holds the flags.
        /// </summary>
        internal byte[] GetLimitEnableByte(bool highLimitEnabled, bool lowLimitEnabled)
        {
            char[] bitmask = new char[] { '0', '0', '0', '0', '0', '0', '0', '0' };
            if (lowLimitEnabled)
            {
                bitmask[0] = '1';
            }
            if (highLimitEnabled)
            {
                bitmask[1] = '1';
            }

            return BitConverter.GetBytes(Convert.ToInt32(new string(bitmask), 2));
        }

        /// <summary>
        /// Shows -1 as "-" and any other value as its current-culture text;
        /// GetCOVIncrementFromString reads it back.
        /// </summary>
        private object ParseCOVFromString(float cov)
        {
            if (cov == -1)
            {
                return "-";
            }
            else
            {
                return cov.ToString();
            }
        }

        /// <summary>
        /// Same convention for the relinquish default; GetRDFromString reads it back.
        /// </summary>
        private object ParseRDFromString(float rd)
        {
            if (rd == -1)
            {
                return "-";
            }
            else
            {
                return rd.ToString();
            }
        }

        /// <summary>
        /// Same convention for the number of states; GetNumOfStatesFromString reads it back.
        /// </summary>
        private string ParseNumOfstatesFromString(int numstates)
        {
            if(numstates == -1)
            {
                return "-";
            }
            else
            {
                return numstates.ToString();
            }
        }

        /// <summary>
        /// Each call makes a new form, which replaces the one held in _myForm.
        /// </summary>
        public override Form GetMyForm()
        {
            _myForm = new frmInternalBacnet();

            return _myForm;
        }

        /// <summary>
        /// Returns the column fields in a fixed order; InitializeDataColumns must run first, as the
        /// fields are created there and would otherwise be null in the list.
        /// </summary>
        public override List<DataGridViewColumn> GetInternalCols()
        {
            var colList = new List<DataGridViewColumn>
            {
                ch_number,
                ch_active,
                ch_description,
                ch_bacName,
                ch_bacType,
                ch_bacID,
                ch_units,
                ch_nc,
                ch_map,
                ch_numStates,
                ch_relDefault,
                ch_covIncrement
        };

            return colList;
        }


        /// <summary>
        /// Creates the signals grid's columns. All text columns share one text cell template and
        /// the units column takes the combo template. Description, notification class, state text,
        /// number of states, relinquish default and COV increment start hidden; the index column is
        /// read-only, and so is the name column when autoBacName is set.
        /// </summary>
        public void InitializeDataColumns()
        {
            DataGridViewCell newCell = new DataGridViewTextBoxCell();
            DataGridViewCell newComboCell = new DataGridViewComboBoxCell();
            DataGridViewCheckBoxCell newCheckCell = new DataGridViewCheckBoxCell();

            //--------- Create Columns-----------

            ch_number = new DataGridViewColumn();
            ch_number.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_number.Name = Properties.Resources.bacnet_index;
            ch_number.Width = 35;
            ch_number.ReadOnly = true;
            ch_number.CellTemplate = newCell;
            ch_number.ToolTipText = Properties.Resources.bacnet_indexTooltip;

            ch_active = new DataGridViewCheckBoxColumn();
            ch_active.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_active.Name = Properties.Resources.bacnet_active;
            ch_active.ReadOnly = false;
            ch_active.Width = 50;
            ch_active.CellTemplate = newCheckCell;
            ch_active.ToolTipText = Properties.Resources.bacnet_activeTooltip;

            ch_description = new DataGridViewColumn();
            ch_description.Name = Properties.Resources.bacnet_description;
            ch_description.Width = 250;
            ch_description.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_description.Visible = false;
            ch_description.CellTemplate = newCell;
            ch_description.ToolTipText = Properties.Resources.bacnet_descriptionTooltip;

            ch_bacID = new DataGridViewColumn();
            ch_bacID.Name = Properties.Resources.bacnet_instance;
            ch_bacID.Width = 70;
            ch_bacID.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacID.ReadOnly = false;
            ch_bacID.CellTemplate = newCell;
            ch_bacID.ToolTipText = Properties.Resources.bacnet_instanceTooltip;

            ch_bacName = new DataGridViewColumn();
            ch_bacName.Name = Properties.Resources.bacnet_name;
            ch_bacName.Width = 120;
            ch_bacName.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacName.CellTemplate = newCell;
            ch_bacName.ReadOnly = false;
            ch_bacName.ToolTipText = Properties.Resources.bacnet_nameTooltip;
            // With automatic names the name cell is built from prefix and name, so the column
            // isn't typed in.
            if (autoBacName) { ch_bacName.ReadOnly = true; }

            ch_bacType = new DataGridViewColumn();
            ch_bacType.Name = Properties.Resources.bacnet_type;
            ch_bacType.Width = 65;
            ch_bacType.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_bacType.CellTemplate = newCell;
            ch_bacType.ReadOnly = false;
            ch_bacType.ToolTipText = Properties.Resources.bacnet_typeTooltip;

            // Units use a grouped combo column; notification class and state text below use
            // text-and-button columns.
            ch_units = new GroupedComboBoxColumn();

            ch_units.Name = Properties.Resources.bacnet_units;
            ch_units.Width = 150;
            ch_units.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_units.CellTemplate = newComboCell;
            ch_units.ReadOnly = false;
            ch_units.ToolTipText = Properties.Resources.bacnet_unitsTooltip;

            ch_nc = new DataGridViewTextButtonColumn();
            ch_nc.Name = Properties.Resources.bacnet_nc;
            ch_nc.Width = 100;
            ch_nc.Visible = false;
            ch_nc.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_nc.ReadOnly = false;
            ch_nc.CellTemplate = newCell;
            ch_nc.ToolTipText = Properties.Resources.bacnet_ncTooltip;

            ch_map = new DataGridViewTextButtonColumn();
            ch_map.Name = Properties.Resources.bacnet_stateText;
            ch_map.Width = 100;
            ch_map.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_map.CellTemplate = newCell;
            ch_map.ReadOnly = false;
            ch_map.Visible = false;
            ch_map.ToolTipText = Properties.Resources.bacnet_stateTextTooltip;

            ch_numStates = new DataGridViewColumn();
            ch_numStates.Name = Properties.Resources.bacnet_numStates;
            ch_numStates.Width = 80;
            ch_numStates.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_numStates.ReadOnly = false;
            ch_numStates.Visible = false;
            ch_numStates.CellTemplate = newCell;
            ch_numStates.ToolTipText = Properties.Resources.bacnet_numStates_tooltip;

            ch_relDefault = new DataGridViewColumn();
            ch_relDefault.Name = Properties.Resources.bacnet_relinquish;
            ch_relDefault.Width = 80;
            ch_relDefault.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_relDefault.ReadOnly = false;
            ch_relDefault.Visible = false;
            ch_relDefault.CellTemplate = newCell;
            ch_relDefault.ToolTipText = Properties.Resources.bacnet_relinquish_tooltip;

            ch_covIncrement = new DataGridViewColumn();
            ch_covIncrement.Name = Properties.Resources.bacnet_covIncrement;
            ch_covIncrement.Width = 80;
            ch_covIncrement.SortMode = DataGridViewColumnSortMode.Automatic;
            ch_covIncrement.ReadOnly = false;
            ch_covIncrement.Visible = false;
            ch_covIncrement.CellTemplate = newCell;
            ch_covIncrement.ToolTipText = Properties.Resources.bacnet_covIncrement_tooltip;
        }


        public override string GetTabName()
        {
            return _myTabName;
        }

        public override string GetPrefix()
        {
            return _myPrefix;
        }


        /// <summary>
        /// Will calculate all number of states.
        /// </summary>
        public void UpdateNumOfStates()
        {
            // Recomputes StatesCount for each object from its type and state-text table and stores
            // it back.
            for (int i = 0; i < _bacObjects.Count; i++)
            {
                BACNetSrvObject myObject = _bacObjects[i];
                myObject.StatesCount = CalculateNumOfStates(myObject);

                _bacObjects[i] = myObject; // Update change in main BACnet Server list
            }
        }

        /// <summary>
        /// Binary objects have 2 states; multistate objects have the element count of their
        /// state-text table, or 65535 when they have none; all others give -1. A failure, such as a
        /// LutIndex past the end of _multiStateValues, is logged and gives -1.
        /// </summary>
        private int CalculateNumOfStates(BACNetSrvObject newObject)
        {
            try
            {
                if (JalvirixBACnet.ObjectIsBinary(newObject))
                {
                    return 2; // BINARY
                }
                else if (JalvirixBACnet.ObjectIsMultistate(newObject))
                {
                    if (newObject.LutIndex != -1)
                    {
                        return _multiStateValues[newObject.LutIndex].ElementsCount; // MULTISTATE
                    }

                    return 65535;
                }
                else
                {
                    return -1; // ANALOG
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CalculateNumOfStates. ", ex);
                return -1;
            }
        }

        /// <summary>
        /// Reads the number of states typed in the grid; "-" (not set) gives -1, as
        /// ParseNumOfstatesFromString shows -1.
        /// </summary>
        private int GetNumOfStatesFromString(string numStates)
        {
            if (numStates == "-")
            {
                return -1;
            }
            // Any text other than "-" or a whole number throws FormatException.
            return Convert.ToInt32(numStates);
        }

        /// <summary>
        /// Reads the relinquish default typed in the grid; "-" (not set) gives -1, as
        /// ParseRDFromString shows -1. The number is read in the current culture, as it is shown.
        /// </summary>
        private float GetRDFromString(string rd)
        {
            if (rd == "-")
            {
                return -1;
            }
            return Convert.ToSingle(rd);
        }

        /// <summary>
        /// Reads the COV increment typed in the grid; "-" (not set) gives -1, as
        /// ParseCOVFromString shows -1. The number is read in the current culture, as it is shown.
        /// </summary>
        private float GetCOVIncrementFromString(string cov)
        {
            if (cov == "-")
            {
                return -1;
            }
            return Convert.ToSingle(cov);
        }

        /// <summary>
        /// Sets which cells of an edited row can be typed in, by the row's object type, the way
        /// PopulateRow builds them. A type changed in the grid gives the row the relinquish default
        /// and COV increment a new object of that type gets. Values are checked cell by cell in
        /// CheckAllowedValue.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            // The type comes from the type cell as typed, not from the stored object.
            BacnetType type = (BacnetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[COL_BACTYPE].Value.ToString());
            dataGridViewRow.Cells[COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[COL_BACNAME].ReadOnly = autoBacName;
            // Units belong to analog objects, state texts to binary and multistate ones.
            dataGridViewRow.Cells[COL_UNITS].ReadOnly = !JalvirixBACnet.TypeIsAnalog(type);
            dataGridViewRow.Cells[COL_MAPVALUE].ReadOnly = JalvirixBACnet.TypeIsAnalog(type);
            // Cell 0 shows the object's config id plus one.
            BACNetSrvObject typed = new BACNetSrvObject(_bacObjects[Convert.ToInt32(dataGridViewRow.Cells[COL_CONFIGID].Value) - 1]);
            // The defaults are worked out on a copy given the new type; the stored object keeps
            // its old type until SaveThisRow.
            if (typed.TypeIndex != type)
            {
                typed.TypeIndex = type;
                dataGridViewRow.Cells[COL_RELDEFAULT].Value = ParseRDFromString(DefaultRelinquish(typed));
                dataGridViewRow.Cells[COL_COVINCREMENT].Value = ParseCOVFromString(DefaultCov(typed));
            }
            // RelinquishIsReadOnly gets the copy with the new type, so the cell follows the type
            // in the row.
            dataGridViewRow.Cells[COL_RELDEFAULT].ReadOnly = RelinquishIsReadOnly(typed);
            dataGridViewRow.Cells[COL_COVINCREMENT].ReadOnly = !JalvirixBACnet.TypeIsAnalog(type);
            return dataGridViewRow;
        }

        /// <summary>
        /// Stores the internal cells of a signals row into the object at index. The object's own
        /// config id, map and conversions are kept; the object id follows the new type and
        /// instance.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            // rowIndex is a position in _bacObjects; the copy keeps every field not written below.
            BACNetSrvObject temp = new BACNetSrvObject(_bacObjects[rowIndex]);

            temp.Active = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);
            temp.Description = tempDataRow.Cells[COL_DESCRIPTION].Value == null ? "" : tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            // With automatic names the stored name is kept, as the cell shows prefix plus name.
            if (!autoBacName)
                temp.Name = tempDataRow.Cells[COL_BACNAME].Value == null ? "" : TypeUtils.GetStringWithTruncate(tempDataRow.Cells[COL_BACNAME].Value.ToString(), maxBacNameLength);
            temp.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(tempDataRow.Cells[COL_BACTYPE].Value.ToString());
            temp.BacInstance = Convert.ToInt32(tempDataRow.Cells[COL_BACID].Value.ToString());
            // Convert.ToString turns an empty units cell into an empty string; the cells after it
            // must hold values, as they are read with Value.ToString().
            temp.BacUnits = JalvirixBACnet.GetUnitsFromFullString(Convert.ToString(tempDataRow.Cells[COL_UNITS].Value));
            temp.NotificationIndex = ParseLutIndex(tempDataRow.Cells[COL_NC].Value.ToString());
            temp.LutIndex = ParseLutIndex(tempDataRow.Cells[COL_MAPVALUE].Value.ToString());
            temp.StatesCount = GetNumOfStatesFromString(tempDataRow.Cells[COL_NUMSTATES].Value.ToString());
            temp.RelinquishDefault = GetRDFromString(tempDataRow.Cells[COL_RELDEFAULT].Value.ToString());
            temp.Cov = GetCOVIncrementFromString(tempDataRow.Cells[COL_COVINCREMENT].Value.ToString());
            temp.ObjectID = JalvirixBACnet.GetObjectID(temp.TypeIndex, temp.BacInstance);

            _bacObjects[rowIndex] = temp;
        }

        /// <summary>
        /// Every column allows one change over several selected rows.
        /// </summary>
        internal bool CheckColumnMultiselect(int columnIndex)
        {
            switch (columnIndex)
            {
                default:
                    return true;
            }
        }

        /// <summary>
        /// A fixed object's type and units can't be changed (PopulateRow shows them read-only), so
        /// a multiple change skips them there.
        /// </summary>
        internal bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Every other column is accepted for any row.
            if (columnIndex == COL_BACTYPE || columnIndex == COL_UNITS)
                return !_bacObjects[rowIndex].IsFixed;
            return true;
        }

        /// <summary>
        /// Numbers the instances of all objects: each object type on its own (a BACnet object is
        /// known by type and instance), starting at startIndex and going up by increment in the
        /// order of the signals table. The object ids and the instance cells follow.
        /// </summary>
        internal void AutoEnumBACInstance(int startIndex, int increment)
        {
            // Holds the next instance for each object type; a type met for the first time starts
            // at startIndex. With start 1 and increment 1, objects typed analog input, analog
            // input, binary output, analog input get 1, 2, 1 and 3.
            Dictionary<BacnetType, int> nextInstance = new Dictionary<BacnetType, int>();
            for (int index = 0; index < _bacObjects.Count; index++)
            {
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                if (!nextInstance.ContainsKey(tempobj.TypeIndex))
                    nextInstance[tempobj.TypeIndex] = startIndex;
                tempobj.BacInstance = nextInstance[tempobj.TypeIndex];
                nextInstance[tempobj.TypeIndex] += increment;
                // The object id follows the new instance, so it is recomputed before the object is
                // stored and its cell updated.
                tempobj.ObjectID = JalvirixBACnet.GetObjectID(tempobj.TypeIndex, tempobj.BacInstance);
                _bacObjects[index] = tempobj;

                EventHandler eventHandler = UpdateObjectInDataGridView;
                CellModificationModel cellModificationModel = new CellModificationModel();
                cellModificationModel.ColIndex = COL_BACID;
                cellModificationModel.ObjIndex = tempobj.ConfigID;
                cellModificationModel.NewValue = tempobj.BacInstance.ToString();
                eventHandler.Invoke(cellModificationModel, new EventArgs());
            }
        }

        /// <summary>
        /// Numbers the instances of the selected instance cells from startIndex by increment, in
        /// the order of the signals table.
        /// </summary>
        internal bool AutoEnumRegisters(int startIndex, int increment, DataGridViewSelectedCellCollection cellCollection, int colOffset)
        {
            // Keeps only selected cells in the instance column, shifted by colOffset, sorted by
            // row; other selected cells are ignored. Instances run on across all types together:
            // start 10 and increment 5 give 10, 15, 20.
            List<DataGridViewCell> cells = cellCollection.Cast<DataGridViewCell>()
                .Where(c => c.ColumnIndex == COL_BACID + colOffset).OrderBy(c => c.RowIndex).ToList();
            int instance = startIndex;
            foreach (DataGridViewCell cell in cells)
            {
                // The index cell minus one is used as the position in _bacObjects, as in
                // CheckThisRow.
                int index = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                BACNetSrvObject tempobj = new BACNetSrvObject(_bacObjects[index]);
                tempobj.BacInstance = instance;
                tempobj.ObjectID = JalvirixBACnet.GetObjectID(tempobj.TypeIndex, tempobj.BacInstance);
                _bacObjects[index] = tempobj;
                UpdateObjectInDataGridView(new CellModificationModel { ColIndex = COL_BACID, ObjIndex = tempobj.ConfigID, NewValue = instance.ToString() }, new EventArgs());
                instance += increment;
            }
            // Returns false when no instance cell was selected.
            return cells.Count > 0;
        }
    }
}
