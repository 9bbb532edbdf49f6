/*
 * Converts month and weekday numbers to and from the current culture's names, and parses the text
 * handled by GetWeekMonthIndex. The number 255 and the text "*" always map to each other, so a
 * wildcard value round-trips through each Name/Index pair.
 */
using System;
using System.Globalization;

namespace QuameTix
{
    internal static class JalvirixCalendar
    {
        #region Public Methods

        public static string GetMonthName(int month)
        {
            if (month == 255)
            {
                return "*";
            }
            // DateTimeFormatInfo.GetMonthName accepts 1 to 13 and throws
            // ArgumentOutOfRangeException outside that range.
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month);
        }
        public static int GetMonthIndex(string monthName, int index)
        {
            if (monthName == "*")
            {
                return 255;
            }

            // Index values 13 and 14 are returned unchanged whatever monthName holds. Any other
            // index is ignored, and the name alone decides the result.
            if(index == 13)
            {
                return 13;
            }

            if(index == 14)
            {
                return 14;
            }

            // The name must be the full month name in the current culture, or a FormatException is
            // thrown. For example, "March" in en-US gives 3.
            return DateTime.ParseExact(monthName, "MMMM", CultureInfo.CurrentCulture).Month;
        }

        public static string GetDayName(int weekDay)
        {
            if (weekDay == 255)
            {
                return "*";
            }
            string[] daysNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            int dayPosition = weekDay;

            // DayNames puts Sunday at 0, so 7 is mapped to Sunday and 1 to 6 give Monday to
            // Saturday. Passing 0 also gives Sunday, and values above 7 other than 255 throw.
            if(weekDay == 7)
            {
                dayPosition = 0;
            }

            return daysNames[dayPosition];
        }

        public static int GetWeekDayIndex(string weekDayName)
        {
            if (weekDayName == "*")
            {
                return 255;
            }
            string[] daysNames = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            // Starting at 1 gives Monday to Saturday the numbers 1 to 6, and Sunday gets 7 below,
            // which mirrors GetDayName. A name that is not found returns 255, the same as "*".
            for(int i = 1; i < daysNames.Length; i++)
            {
                if (daysNames[i] == weekDayName)
                {
                    return i;
                }
            }

            if (daysNames[0] == weekDayName)
            {
                return 7;
            }

            return 255;
        }

        internal static int GetWeekMonthIndex(string text)
        {
            if(text == "*")
            {
                return 255;
            }

            // Any text beginning with "6" gives 6 without parsing. Other text must be a plain
            // integer, or Convert.ToInt32 throws FormatException.
            if(text.StartsWith("6"))
            {
                return 6;
            }

            return Convert.ToInt32(text);
        }
        #endregion
    }
}
