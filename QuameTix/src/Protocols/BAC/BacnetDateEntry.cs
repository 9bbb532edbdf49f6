/*
 * Holds a date pattern as four integers (day, month, year, weekday) and converts it to and from a
 * slash-separated text form. Special values mark patterns rather than real dates: 255 is a
 * wildcard in any field, day 32 means the last day of the month, and months 13 and 14 mean odd and
 * even months. The string constructor and ToDateTimeString use the same words for these values, so
 * one reverses the other; ToDefString writes the raw numbers instead.
 */
using System;

namespace QuameTix.Protocols.BAC
{
    public class BacnetDateEntry
    {
        private int _year;
        private int _month;
        private int _day;
        private int _weekDay;

        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        public int Month
        {
            get { return _month; }
            set { _month = value; }
        }

        public int Day
        {
            get { return _day; }
            set { _day = value; }
        }

        public int WeekDay
        {
            get { return _weekDay; }
            set { _weekDay = value; }
        }

        /// <summary>
        /// Fills every field from the current local time; DayOfWeek names such as "Friday" match
        /// the text that ConvertWeekdayToInt expects.
        /// </summary>
        public BacnetDateEntry()
        {
            _year = DateTime.Now.Year;
            _month = DateTime.Now.Month;
            _day = DateTime.Now.Day;
            _weekDay = ConvertWeekdayToInt(DateTime.Now.DayOfWeek.ToString());
        }

        /// <summary>
        /// The weekday is not set here, so it stays 0, which ToDateTimeString renders as "*" and
        /// ToDefString as 0.
        /// </summary>
        public BacnetDateEntry(DateTime thisDate)
        {
            _year = thisDate.Year;
            _month = thisDate.Month;
            _day = thisDate.Day;
        }

        public BacnetDateEntry(string thisDate)
        {
            var thisDateArray = thisDate.Split('/');

            // Matching is exact and case-sensitive, so "last day" falls to the numeric branch and
            // throws.
            switch (thisDateArray[0])
            {
                case "*":
                    _day = 255;
                    break;
                case "Last Day":
                    _day = 32;
                    break;
                default:
                    _day = Convert.ToInt32(thisDateArray[0]);
                    break;
            }
            switch (thisDateArray[1])
            {
                case "*":
                    _month = 255;
                    break;
                case "Odd":
                    _month = 13;
                    break;
                case "Even":
                    _month = 14;
                    break;
                default:
                    _month = Convert.ToInt32(thisDateArray[1]);
                    break;
            }
            switch (thisDateArray[2])
            {
                case "*":
                    _year = 255;
                    break;
                default:
                    _year = Convert.ToInt32(thisDateArray[2]);
                    break;
            }
            // The weekday is read as a name, so a numeric field such as "5" from ToDefString
            // becomes 255 (any day).
            switch (thisDateArray[3])
            {
                case "*":
                    _weekDay = 255;
                    break;
                default:
                    _weekDay = ConvertWeekdayToInt(thisDateArray[3]);
                    break;
            }
        }

        internal string ToDateTimeString()
        {
            var result = "";

            switch (_day)
            {
                case 32:
                    result += "Last Day/";
                    break;
                case 255:
                    result += "*/";
                    break;
                default:
                    result += _day + "/";
                    break;
            }

            switch (_month)
            {
                case 13:
                    result += "Odd/";
                    break;
                case 14:
                    result += "Even/";
                    break;
                case 255:
                    result += "*/";
                    break;
                default:
                    result += _month + "/";
                    break;
            }
            switch (_year)
            {
                case 255:
                    result += "*/";
                    break;
                default:
                    result += _year + "/";
                    break;
            }
            // Any weekday outside 1 to 7 also prints "*" through ConvertIntToWeekday's default.
            switch (_weekDay)
            {
                case 255:
                    result += "*";
                    break;
                default:
                    result += ConvertIntToWeekday(_weekDay);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes the numbers unchanged, so the example above becomes "32/13/255/5".
        /// </summary>
        internal string ToDefString()
        {
            return "" + _day + "/" + _month + "/" + _year + "/" + _weekDay;
        }

        /// <summary>
        /// Uses 1 for Monday through 7 for Sunday.
        /// </summary>
        private string ConvertIntToWeekday(int weekIndex)
        {
            switch (weekIndex)
            {
                case 1:
                    return "Monday";
                case 2:
                    return "Tuesday";
                case 3:
                    return "Wednesday";
                case 4:
                    return "Thursday";
                case 5:
                    return "Friday";
                case 6:
                    return "Saturday";
                case 7:
                    return "Sunday";
                default:
                    return "*";
            }
        }

        /// <summary>
        /// Any unrecognised name returns 255, the wildcard, rather than failing.
        /// </summary>
        private int ConvertWeekdayToInt(string weekDay)
        {
            switch (weekDay)
            {
                case "Monday":
                    return 1;
                case "Tuesday":
                    return 2;
                case "Wednesday":
                    return 3;
                case "Thursday":
                    return 4;
                case "Friday":
                    return 5;
                case "Saturday":
                    return 6;
                case "Sunday":
                    return 7;
                default:
                    return 255;
            }
        }
    }
}
