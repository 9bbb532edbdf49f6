/*
 * Describes one calendar entry. Type chooses what it covers: a single date, a date range, or
 * month, week-of-month and day-of-week numbers. The entry can be copied from another instance or
 * read from an XML node. The XML reader fills every field, whatever the Type.
 */
using System;
using System.Xml;
namespace QuameTix.Protocols.BAC
{
    public class CalendarEntry
    {
        /// <summary>
        /// Values of Type, the BACnet calendar entry choice as the XBL stores it.
        /// </summary>
        public const int DATE = 0;
        public const int DATERANGE = 1;
        public const int WEEKNDAYS = 2;

        public string Description { get; set; }
        public int Type { get; set; }
        public BacnetDateEntry SingleDate { get; set; }
        public BacnetDateEntry DateTo { get; set; }
        public BacnetDateEntry DateFrom { get; set; }
        public int Month { get; set; }
        public int WeekMonth { get; set; }
        public int DayOfWeek { get; set; }
        /// <summary>
        /// The date entries are assigned directly from the source, without a copy routine.
        /// </summary>
        public CalendarEntry(CalendarEntry baseObject)
        {
            SingleDate = baseObject.SingleDate;
            DateFrom = baseObject.DateFrom;
            DateTo = baseObject.DateTo;
            Description = baseObject.Description;
            Month = baseObject.Month;
            Type = baseObject.Type;
            DayOfWeek = baseObject.DayOfWeek;
            WeekMonth = baseObject.WeekMonth;
        }
        public CalendarEntry()
        {

        }
        /// <summary>
        /// Every named child element must be present, even those the Type does not use. For a
        /// missing one, SelectSingleNode returns null and reading InnerText throws
        /// NullReferenceException. JalvirixBACnet.GetDateEntryFromString turns the date texts into
        /// BacnetDateEntry values.
        /// </summary>
        public CalendarEntry(XmlNode entryNode)
        {
            Type = Convert.ToInt32(entryNode.SelectSingleNode("Type").InnerText);
            Description = entryNode.SelectSingleNode("Description").InnerText;
            SingleDate = JalvirixBACnet.GetDateEntryFromString(entryNode.SelectSingleNode("Date").InnerText);
            DateFrom = JalvirixBACnet.GetDateEntryFromString(entryNode.SelectSingleNode("DateFrom").InnerText);
            DateTo = JalvirixBACnet.GetDateEntryFromString(entryNode.SelectSingleNode("DateTo").InnerText);
            // The XML element is named WeekDay, but its value goes into DayOfWeek.
            DayOfWeek = Convert.ToInt32(entryNode.SelectSingleNode("WeekDay").InnerText);
            WeekMonth = Convert.ToInt32(entryNode.SelectSingleNode("WeekMonth").InnerText);
            Month = Convert.ToInt32(entryNode.SelectSingleNode("Month").InnerText);

        }
    }
}
