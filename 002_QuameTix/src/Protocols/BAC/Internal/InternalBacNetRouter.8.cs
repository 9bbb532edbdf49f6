using System;
using System.Collections.Generic;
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
    }
}
