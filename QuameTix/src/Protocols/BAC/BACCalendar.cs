using System;
using System.Collections.Generic;
using System.Xml;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     BACnet calendar object containing a list of calendar entries
    /// </summary>
    public class BACCalendar
    {
        /// <summary>
        ///     Kind of a calendar entry, the value of CalendarEntry.Type
        /// </summary>
        public enum CalendarEntryType
        {
            SingleDate = CalendarEntry.DATE,
            DateRange = CalendarEntry.DATERANGE,
            WeekNDay = CalendarEntry.WEEKNDAYS
        }

        /// <summary>
        ///     Name of the BACnet object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     The ID of the BACnet object
        /// </summary>
        public int ObjectID { get; set; }

        /// <summary>
        ///     BACnet type to identify the type of BACnet calendar object.
        ///     This should always be set to BacnetType.CAL
        /// </summary>
        public BacnetType TypeIndex { get; set; }

        /// <summary>
        ///     BACnet instance number
        /// </summary>
        public int BacInstance { get; set; }

        /// <summary>
        ///     List of calendar entries. Each calendar entry can be date or date range, weekday, week of the month, or day of the
        ///     week
        /// </summary>
        public List<CalendarEntry> CalEntries { get; set; }

        /// <summary>
        ///     Copy constructor. Parameterised constructor with BACCalendar object as parameter.
        /// </summary>
        /// <param name="baseObj">Base object value to be copied from</param>
        public BACCalendar(BACCalendar baseObj)
        {
            // Deep copy. Each entry is cloned, so editing the copy's entries leaves the base
            // object's entries alone. Throws if the base object's CalEntries is null.
            BacInstance = baseObj.BacInstance;
            CalEntries = new List<CalendarEntry>();
            foreach (var entry in baseObj.CalEntries)
            {
                CalEntries.Add(new CalendarEntry(entry));
            }
            Name = baseObj.Name;
            ObjectID = baseObj.ObjectID;
            TypeIndex = baseObj.TypeIndex;
        }

        /// <summary>
        ///     Default constructor with empty values.
        /// </summary>
        public BACCalendar()
        {
        }

        /// <summary>
        ///     Parameterised constructor with XML calendar node object as parameter.
        /// </summary>
        /// <param name="calNode">XML calendar object</param>
        public BACCalendar(XmlNode calNode)
        {
            // Name, BACInstance and CalendarEntries are required child nodes. If one is missing,
            // SelectSingleNode returns null and the constructor throws NullReferenceException.
            Name = calNode.SelectSingleNode("Name").InnerText;
            BacInstance = Convert.ToInt32(calNode.SelectSingleNode("BACInstance").InnerText);
            // The type is always forced to CAL, whatever the XML holds, and the object ID is
            // derived from it.
            TypeIndex = BacnetType.CAL;
            ObjectID = JalvirixBACnet.GetObjectID(TypeIndex, BacInstance);

            CalEntries = new List<CalendarEntry>();
            // An empty CalendarEntries node gives an empty list, not null.
            var xmlCalEntries = calNode.SelectSingleNode("CalendarEntries").SelectNodes("CalendarEntry");
            foreach (XmlNode xmlCalEntry in xmlCalEntries)
            {
                var calEntry = new CalendarEntry(xmlCalEntry);
                CalEntries.Add(calEntry);
            }
        }

        /// <summary>
        ///     Returns a copy of itself
        /// </summary>
        /// <returns>Copy value of itself</returns>
        public BACCalendar CopyTo()
        {
            // Shallow copy. The new object shares the same CalEntries list, so adding to or
            // editing entries affects both. Use the copy constructor when the copy must be
            // independent.
            return new BACCalendar
            {
                TypeIndex = TypeIndex,
                ObjectID = ObjectID,
                Name = Name,
                CalEntries = CalEntries,
                BacInstance = BacInstance
            };
        }

    } // End class BACnet Calendar




}
