/*
 * Holds a trend log's settings: its name, type, instance and combined object id, the mode, two
 * flags, the logging window, interval, COV increment and the ids of the logged objects. It can be
 * built empty, copied from another instance, or read from an XML node whose child elements carry
 * each setting as text.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace QuameTix.Protocols.BAC
{
    public class BacTrendLog
    {
        public string Name { get; set; }
        public int ObjectId { get; set; }
        public BacnetType TypeIndex { get; set; }
        public int BacInstance { get; set; }
        /// <summary>
        /// The parameterless constructor leaves this null. The other two constructors set it to a
        /// new list.
        /// </summary>
        public List<int> ObjectIdList;
        public int TrendMode { get; set; }
        public bool Enabled { get; set; }
        public bool AlwaysValid { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
        public int Interval { get; set; }
        public float CovIncrement { get; set; }
        public bool StopWhenFull { get; set; }

        public BacTrendLog(BacTrendLog baseObject)
        {
            BacInstance = baseObject.BacInstance;
            CovIncrement = baseObject.CovIncrement;
            Enabled = baseObject.Enabled;
            Interval = baseObject.Interval;
            Name = baseObject.Name;
            ObjectId = baseObject.ObjectId;
            // The copy gets a new list with the same ids, so adding or removing ids on it leaves
            // the source list unchanged.
            ObjectIdList = new List<int>();
            foreach (int objid in baseObject.ObjectIdList)
            {
                ObjectIdList.Add(objid);
            }
            StartTime = baseObject.StartTime;
            StopWhenFull = baseObject.StopWhenFull;
            StopTime = baseObject.StopTime;
            TrendMode = baseObject.TrendMode;
            TypeIndex = baseObject.TypeIndex;
            AlwaysValid = baseObject.AlwaysValid;
        }
        public BacTrendLog()
        { }
        /// <summary>
        /// Every child element read here must exist: SelectSingleNode returns null for a missing
        /// one, and reading InnerText then throws NullReferenceException. Malformed text makes
        /// Convert or ParseExact throw FormatException.
        /// </summary>
        public BacTrendLog(XmlNode tlNode)
        {
            Name = tlNode.SelectSingleNode("Name").InnerText;
            TypeIndex = (BacnetType)Convert.ToInt32(tlNode.SelectSingleNode("TypeIndex").InnerText);
            BacInstance = Convert.ToInt32(tlNode.SelectSingleNode("BACInstance").InnerText);
            // The type's binary digits followed by 22 zeros equal the type shifted left 22 bits,
            // as in the BACnet object identifier. For example, type 3 and instance 7 give "11"
            // plus 22 zeros = 12582912, and adding 7 gives 12582919. An instance of 2^22 or more
            // would spill into the type bits.
            string objectIDTypeBits = Convert.ToString((int)TypeIndex, 2);
            objectIDTypeBits += "0000000000000000000000";
            ObjectId = Convert.ToInt32(objectIDTypeBits, 2) + BacInstance;

            // Convert.ToBoolean accepts "True" or "False" in any case. Text such as "1" throws
            // FormatException.
            Enabled = Convert.ToBoolean(tlNode.SelectSingleNode("Enabled").InnerText);
            AlwaysValid = Convert.ToBoolean(tlNode.SelectSingleNode("ValidAlways").InnerText);

            Interval = Convert.ToInt32(tlNode.SelectSingleNode("Interval").InnerText);
            // Invariant culture makes a '.' decimal separator parse the same on any machine
            // locale.
            CovIncrement = Convert.ToSingle(tlNode.SelectSingleNode("COVIncrement").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            TrendMode = Convert.ToInt32(tlNode.SelectSingleNode("Mode").InnerText);
            StopWhenFull = Convert.ToBoolean(tlNode.SelectSingleNode("StopFull").InnerText);
            // The text must match exactly: two-digit day, then month, then four-digit year, then
            // 24-hour time.
            StartTime = DateTime.ParseExact(tlNode.SelectSingleNode("StartDateTime").InnerText, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            StopTime = DateTime.ParseExact(tlNode.SelectSingleNode("StopDateTime").InnerText, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            ObjectIdList = new List<int>();
            // The ObjIds element must exist. If it has no Id children, the list stays empty.
            foreach (XmlNode objectNode in tlNode.SelectSingleNode("ObjIds").SelectNodes("Id"))
            {
                ObjectIdList.Add(Convert.ToInt32(objectNode.InnerText));
            }
        }
    }
}
