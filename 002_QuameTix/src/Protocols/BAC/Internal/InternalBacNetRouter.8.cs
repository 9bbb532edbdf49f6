using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;
using System.Windows.Forms;

namespace QuameTix.Protocols.BAC.Internal
{
    public partial class InternalBacNetRouter : InternalProtocol
    {
        public override bool GetWriteEnabled(int index)
        {
            // Input objects can never be written; every other type reports write-enabled.
            if (JalvirixBACnet.ObjectIsInput(_bacObjects[index]))
                    return false;
            return true;
        }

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

        private Int32 ParseLutIndex(string v)
        {
            // "-" marks no entry and maps to -1; otherwise the text before the first ':' is the
            // index, e.g. "3:Alarm" gives 3.
            if (v == "-")
                return -1;
            else
                return Convert.ToInt32(v.Split(':')[0]);
        }

        /// <summary>
        /// Sets which cells of an edited row can be typed in, by the row's object type, the way
        /// PopulateRow builds them. Values are checked cell by cell in CheckAllowedValue.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow dataGridViewRow, int indexChanged, ref bool isCorrect)
        {
            BacnetType type = (BacnetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[COL_BACTYPE].Value.ToString());
            dataGridViewRow.Cells[COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[COL_BACNAME].ReadOnly = autoBacName;
            // Units belong to analog objects, state texts to binary and multistate ones.
            dataGridViewRow.Cells[COL_UNITS].ReadOnly = !JalvirixBACnet.TypeIsAnalog(type);
            dataGridViewRow.Cells[COL_MAPVALUE].ReadOnly = JalvirixBACnet.TypeIsAnalog(type);
            return dataGridViewRow;
        }

        /// <summary>
        /// Stores the internal cells of a signals row into the object at index. The object's own
        /// config id, map and conversions are kept; the object id follows the new type and
        /// instance.
        /// </summary>
        public override void SaveThisRow(DataGridViewRow tempDataRow, int rowIndex)
        {
            BACNetSrvObject temp = new BACNetSrvObject(_bacObjects[rowIndex]);

            temp.Active = Convert.ToBoolean(tempDataRow.Cells[COL_ENABLED].Value);
            temp.Description = tempDataRow.Cells[COL_DESCRIPTION].Value == null ? "" : tempDataRow.Cells[COL_DESCRIPTION].Value.ToString();
            if (!autoBacName)
                temp.Name = tempDataRow.Cells[COL_BACNAME].Value == null ? "" : tempDataRow.Cells[COL_BACNAME].Value.ToString();
            temp.TypeIndex = (BacnetType)JalvirixBACnet.ParseBacType(tempDataRow.Cells[COL_BACTYPE].Value.ToString());
            temp.BacInstance = Convert.ToInt32(tempDataRow.Cells[COL_BACID].Value.ToString());
            temp.BacUnits = JalvirixBACnet.GetUnitsFromFullString(Convert.ToString(tempDataRow.Cells[COL_UNITS].Value));
            temp.NotificationIndex = ParseLutIndex(tempDataRow.Cells[COL_NC].Value.ToString());
            temp.LutIndex = ParseLutIndex(tempDataRow.Cells[COL_MAPVALUE].Value.ToString());
            temp.StatesCount = ReadNumber(tempDataRow.Cells[COL_NUMSTATES].Value, -1);
            temp.RelinquishDefault = ReadNumber(tempDataRow.Cells[COL_RELDEFAULT].Value, -1f);
            temp.Cov = ReadNumber(tempDataRow.Cells[COL_COVINCREMENT].Value, -1f);
            temp.ObjectID = JalvirixBACnet.GetObjectID(temp.TypeIndex, temp.BacInstance);

            _bacObjects[rowIndex] = temp;
        }

        /// <summary>
        /// A grid number cell: "-" (not set) gives notSet, anything else is read in the current
        /// culture, as the grid shows it.
        /// </summary>
        private static int ReadNumber(object cellValue, int notSet)
        {
            string text = Convert.ToString(cellValue);
            return (text == "-" || text == "") ? notSet : Convert.ToInt32(text);
        }

        private static float ReadNumber(object cellValue, float notSet)
        {
            string text = Convert.ToString(cellValue);
            return (text == "-" || text == "") ? notSet : Convert.ToSingle(text);
        }

        /// <summary>
        /// Reads back the router's device settings from its XBL node, the tags CreateInternalXBLNode
        /// writes: name, instance, the BACnet/IP, MS/TP and router children.
        /// </summary>
        internal void UpdateBACNetParametersFromXBL(XblNode bacXBL)
        {
            foreach (XblElement e in bacXBL.Items)
            {
                switch (e.tagId)
                {
                    case 1: //Device Name
                        devName = XBLParser.ConvertByteArrayFixedToString(e.rawContent);
                        break;

                    case 4: //Device instance, big-endian
                        byte[] inst = (byte[])e.rawContent.Clone();
                        Array.Reverse(inst);
                        devInstance = (int)BitConverter.ToUInt32(inst, 0);
                        break;

                    case 5: //BACnet/IP
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            if (p.tagId == 1)
                                udpPort = BitConverter.ToUInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0);
                            else if (p.tagId == 5)
                                isBBMD = BitConverter.ToBoolean(p.rawContent, 0);
                            else if (p.tagId == 6)
                                _BDTTable = JalvirixBACnet.ExtractBDTInfoFromXBL(p.rawContent);
                        }
                        break;

                    case 6: //MS/TP
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            if (p.tagId == 1)
                                maxMasters = p.rawContent[0];
                            else if (p.tagId == 2)
                                maxInfoFrames = p.rawContent[0];
                            else if (p.tagId == 3)
                                macAddress = p.rawContent[0];
                            else if (p.tagId == 4)
                                baudRate = p.rawContent[0];
                        }
                        break;

                    case 7: //Router: network numbers, big-endian
                        foreach (XblElement p in ((XblNode)e).Items)
                        {
                            ushort number = BitConverter.ToUInt16(new byte[] { p.rawContent[1], p.rawContent[0] }, 0);
                            if (p.tagId == 1)
                                mstpNetNumber = number;
                            else if (p.tagId == 2)
                                ipNetNumber = number;
                        }
                        break;
                }
            }
        }

        internal void GetVisibleColumns(List<int> visibleCols, int offset)
        {
            visibleCols.Add(COL_CONFIGID + offset);
            visibleCols.Add(COL_DESCRIPTION + offset);
            visibleCols.Add(COL_BACNAME + offset);
            visibleCols.Add(COL_BACTYPE + offset);
            visibleCols.Add(COL_BACID + offset);
        }

        internal IXLWorksheet GetExcelSheet(XLWorkbook wb)
        {
            IXLWorksheet wsGlobal = wb.Worksheets.Add("BACnet Server");
            wsGlobal.Cell(1, 1).Value = "Units";
            wsGlobal.Cell(1, 1).Style.Font.Bold = true;
            wsGlobal.Cell(1, 1).WorksheetColumn().Width = 100;

            DataGridViewComboBoxCell comboUnitsCell = new DataGridViewComboBoxCell();
            comboUnitsCell = JalvirixBACnet.PopulateUnitsComboBox(comboUnitsCell);
            // Units start at row 2 because row 1 holds the bold header.
            for(int i = 0; i < comboUnitsCell.Items.Count; i++)
                wsGlobal.Cell(i + 2, 1).Value = comboUnitsCell.Items[i];

            return wsGlobal;
        }

        internal void ParseInternalChangeOfValue(string line, ref double value, ref int id, ref Int32 optParam1)
        {

            string[] tokens = line.Split('=');
            // Expects "prefix:HEXID=value[;x;param]"; the object ID is parsed as hex, e.g.
            // "0BS:0000000A=1.5" gives ID 10.
            int objectID = int.Parse(tokens[0].Split(':')[1], NumberStyles.HexNumber);
            BACNetSrvObject obj = _enabledBacObjects.FirstOrDefault(x => x.ObjectID == objectID);

            // Enabled objects take precedence over error signals; if neither matches, id keeps the
            // caller's value.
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

            // An "f" value is reported as 255.
            if (tokens[1] == "f")
            {
                value = 255;
            }
            else
            {
                // Invariant culture so a '.' decimal separator parses regardless of the machine
                // locale.
                value = float.Parse(tokens[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
            }

            // The optional parameter is read only when the value has exactly three ';'-separated
            // parts.
            if (tokens[1].Split(';').Length == 3)
            {
                optParam1 = Convert.ToInt32(tokens[1].Split(';')[2]);
            }
        }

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
            // An empty result means no matching object, and no prefix is added.
            if (aux == "")
                return ("");

            return ("0" + _myPrefix + ":" + aux);
        }

        internal string CreateInternalAskValueLine(int objConfigID)
        {
            string aux = null;
            BACNetSrvObject objectSignal = _enabledBacObjects.Find(x => x.ConfigID == objConfigID);

            if(objectSignal == null && _errorSignals != null)
                objectSignal = _errorSignals.Find(x => x.ConfigID == objConfigID);

            if (objectSignal != null)
            {
                aux = objectSignal.ObjectID.ToString("X");
                // ObjectID is written as eight hex digits, e.g. 10 becomes "0000000A".
                aux = aux.PadLeft(8, '0');
            }
            // With no matching object aux stays null, giving the prefix and "?".
            return ("0" + _myPrefix + ":" + aux + "?");
        }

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
            if (columnIndex == COL_BACTYPE || columnIndex == COL_UNITS)
                return !_bacObjects[rowIndex].IsFixed;
            return true;
        }
    }
}
