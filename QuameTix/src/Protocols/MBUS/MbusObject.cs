/*
 * Describes one M-Bus data object: the device it belongs to, its register, its code, its external
 * and configuration indices, and its operation and filter conversion references. ToXML writes
 * these into an "Object" element. GenerateXBLItem emits XBL nodes 1 through 5, skipping the
 * external index when it is -1 and the conversion when it is 255. UpdateConversionIdxObjects edits
 * the two reference lists in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace QuameTix.Protocols.MBUS
{
    public class MbusObject
    {
        //Original object constructor
        public MbusObject(MbusObject baseObject)
        {
            // FilterIDs and OperationIDs are assigned by reference, so the copy and the source
            // share the same two lists, and an edit through either is seen by both.
            this.Code = baseObject.Code;
            this.ConfigID = baseObject.ConfigID;
            this.ConversionID = baseObject.ConversionID;
            this.DeviceIndex = baseObject.DeviceIndex;
            this.ExternalID = baseObject.ExternalID;
            this.FilterIDs = baseObject.FilterIDs;
            this.IsFixed = baseObject.IsFixed;
            this.IsGeneral = baseObject.IsGeneral;
            this.IsVirtual = baseObject.IsVirtual;
            this.OperationIDs = baseObject.OperationIDs;
            this.Register = baseObject.Register;
            this.UseLinkTables = baseObject.UseLinkTables;
        }

        public MbusObject()
        {
            // Both lists start empty, so ToXML and UpdateConversionIdxObjects can iterate them
            // without null checks.
            OperationIDs = new List<ConversionId>();
            FilterIDs = new List<ConversionId>();
        }

        public int DeviceIndex { get; set; }
        public MbusCode Code { get; set; }
        /// <summary>
        /// Shown one higher by GetRegisterString; GenerateXBLItem narrows it to 16 bits.
        /// </summary>
        public int Register { get; set; }
        public int ExternalID { get; set; }
        public int ConfigID { get; set; }
        public List<ConversionId> OperationIDs { get; set; }
        public List<ConversionId> FilterIDs { get; set; }
        public int ConversionID { get; set; }
        public bool IsVirtual { get; set; }
        public bool IsFixed { get; set; }
        public bool IsGeneral { get; set; }
        public bool UseLinkTables { get; set; }

        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement objectNode = xDoc.CreateElement("Object");
            objectNode.SetAttribute("ID", this.ConfigID.ToString());
            XmlElement node = xDoc.CreateElement("idxConfig");
            node.InnerText = this.ConfigID.ToString();
            objectNode.AppendChild(node);

            // idxExternal is written from ExternalID.
            node = xDoc.CreateElement("idxExternal");
            node.InnerText = this.ExternalID.ToString();
            objectNode.AppendChild(node);

            node = xDoc.CreateElement("IdxOperations");
            StringBuilder opIdxString = new StringBuilder();
            // Each entry is written as "index,flag" with flag 1 when inverted, and entries are
            // joined by ';'. For example, (3, not inverted) and (7, inverted) give "3,0;7,1", and
            // an empty list gives empty text.
            for (int i = 0; i < this.OperationIDs.Count; i++)
            {
                opIdxString.Append(this.OperationIDs[i].ConversionIndex.ToString());
                if (this.OperationIDs[i].IsInverted)
                {
                    opIdxString.Append(",1");
                }
                else
                {
                    opIdxString.Append(",0");
                }
                if (i != this.OperationIDs.Count - 1)
                {
                    opIdxString.Append(";");
                }
            }
            node.InnerText = opIdxString.ToString();
            objectNode.AppendChild(node);

            node = xDoc.CreateElement("IdxFilters");
            // The builder is cleared and reused, so the filter text does not carry over the
            // operation text.
            opIdxString.Clear();
            for (int i = 0; i < this.FilterIDs.Count; i++)
            {
                opIdxString.Append(this.FilterIDs[i].ConversionIndex.ToString());
                if (this.FilterIDs[i].IsInverted)
                {
                    opIdxString.Append(",1");
                }
                else
                {
                    opIdxString.Append(",0");
                }
                if (i != this.FilterIDs.Count - 1)
                {
                    opIdxString.Append(";");
                }
            }
            node.InnerText = opIdxString.ToString();
            objectNode.AppendChild(node);

            node = xDoc.CreateElement("DeviceIndex");
            node.InnerText = this.DeviceIndex.ToString();
            objectNode.AppendChild(node);

            node = xDoc.CreateElement("Code");
            // Written as the enum's underlying integer, not its name.
            node.InnerText = ((int)this.Code).ToString();
            objectNode.AppendChild(node);

            node = xDoc.CreateElement("Register");
            node.InnerText = this.Register.ToString();
            objectNode.AppendChild(node);

            node = xDoc.CreateElement("Virtual");
            node.SetAttribute("Status", IsVirtual.ToString());
            node.SetAttribute("Fixed", IsFixed.ToString());
            node.SetAttribute("General", IsGeneral.ToString());
            objectNode.AppendChild(node);

            return objectNode;
        }

        internal List<XblElement> GenerateXBLItem()
        {
            List<XblElement> CONF_MBUS_INFO_DOC_ID = new List<XblElement>();

            byte[] tempBytes = new byte[1];
            // Only the first byte is kept, which is the low byte on a little-endian host.
            // DeviceIndex 300 would be written as 44.
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)this.DeviceIndex), 0, tempBytes, 0, 1);
            CONF_MBUS_INFO_DOC_ID.Add(new XblNode(1, (UInt32)tempBytes.Length, tempBytes, false));

            tempBytes = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.Register)), 0, tempBytes, 0, 2);
            CONF_MBUS_INFO_DOC_ID.Add(new XblNode(2, 2, tempBytes, false));

            if (this.ExternalID != -1)
            {
                byte[] objectIdRaw = JalvirixBinaryOps.GetExternalIdBytes(this.ExternalID, this.UseLinkTables);
                CONF_MBUS_INFO_DOC_ID.Add(new XblNode(3, (UInt32)objectIdRaw.Length, objectIdRaw, false));
            }

            tempBytes = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)this.ConfigID)), 0, tempBytes, 0, 2);
            // A leading zero byte is dropped and the node shrinks to one byte. For example, {0x00,
            // 0x2A} becomes {0x2A}, while {0x01, 0x2A} stays two bytes.
            if (tempBytes[0] == 0)
            {
                tempBytes[0] = tempBytes[1];
                Array.Resize(ref tempBytes, 1);
            }

            CONF_MBUS_INFO_DOC_ID.Add(new XblNode(4, (UInt32)tempBytes.Length, tempBytes, false));

            // Node 5 is written only when ConversionID is not 255. It carries just the first byte
            // of the value, which is the low byte on a little-endian host.
            if (this.ConversionID != 255)
            {
                tempBytes = new byte[1];
                tempBytes[0] = (BitConverter.GetBytes(this.ConversionID))[0];
                CONF_MBUS_INFO_DOC_ID.Add(new XblNode(5, 1, tempBytes, false));
            }
            return CONF_MBUS_INFO_DOC_ID;
        }
    }
}
