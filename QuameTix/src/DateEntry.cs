/*
 * Holds a date pattern of day, month, year and weekday in which 255 marks a field as a wildcard,
 * written as "*" in the slash-separated text form. The string constructor reads
 * "day/month/year/weekday" text, and ToDateTimeString writes the same order back, so numeric
 * fields and English weekday names round-trip. ToDefString writes the raw numbers instead,
 * wildcards and weekday index included. CheckIntersect decides whether the pattern can match any
 * day inside a viewing range.
 */
using System;

namespace QuameTix
{
    public class DateEntry
    {
        public int year;
        public int month;
        public int day;
        public int weekDay;

        /// <summary>
        /// Takes every field from the local clock; the weekday goes through its English DayOfWeek
        /// name to become 1 for Monday up to 7 for Sunday.
        /// </summary>
        public DateEntry()
        {
            year = DateTime.Now.Year;
            month = DateTime.Now.Month;
            day = DateTime.Now.Day;
            weekDay = ConvertWeekdayToInt(DateTime.Now.DayOfWeek.ToString());
        }

        public DateEntry(DateTime thisDate)
        {
            year = thisDate.Year;
            month = thisDate.Month;
            day = thisDate.Day;
        }

        public DateEntry(string thisDate)
        {
            string[] sections = thisDate.Split('/');
            if (sections[0] == "*")
            {
                day = 255;
            }
            else
            {
                day = Convert.ToInt32(sections[0]);
            }
            if (sections[1] == "*")
            {
                month = 255;
            }
            else
            {
                month = Convert.ToInt32(sections[1]);
            }
            if (sections[2] == "*")
            {
                year = 255;
            }
            else
            {
                year = Convert.ToInt32(sections[2]);
            }
            if (sections[3] == "*")
            {
                weekDay = 255;
            }
            else
            {
                // An unrecognised weekday name also yields 255, so it acts like "*".
                weekDay = ConvertWeekdayToInt(sections[3]);
            }
        }

        internal string ToDateTimeString()
        {
            string returnString = "";
            if (day != 255)
            {
                returnString += day.ToString() + "/";
            }
            else
            {
                returnString += "*" + "/";
            }
            if (month != 255)
            {
                returnString += month.ToString() + "/";
            }
            else
            {
                returnString += "*" + "/";
            }
            if (year != 255)
            {
                returnString += year.ToString() + "/";
            }
            else
            {
                returnString += "*" + "/";
            }
            if (weekDay != 255)
            {
                returnString += ConvertIntToWeekday(weekDay);
            }
            else
            {
                returnString += "*";
            }
            return returnString;
        }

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
                    // Any index outside 1 to 7, including the 255 wildcard, is written as "*".
                    return "*";
            }
        }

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

        internal string ToDefString()
        {
            // Unlike ToDateTimeString, wildcards stay numeric, so day 255, month 3, year 2024,
            // weekDay 5 gives "255/3/2024/5".
            return "" + day.ToString() + "/" + month.ToString() + "/" + year.ToString()+"/"+weekDay.ToString();
        }

        /// <summary>
        /// The year is compared with the start and end years, then a day in the view must match the
        /// set year, month and day. Wildcard fields never reject.
        /// </summary>
        internal bool CheckIntersect(DateTime dateViewStart, DateTime dateViewEnd)
        {
            // A fixed year outside the view's start and end years rejects at once, before any day
            // is walked.
            if (year != 255)
            {
                if ((dateViewStart.Year > year) || (dateViewEnd.Year < year))
                {
                    return false;
                }
            }
            if (month != 255 || day != 255)
            {
                // Visits each calendar day from start to end inclusive; the weekday field is not
                // tested here. Example: month 2 with day 30 walks the whole range and ends false,
                // since no such day exists.
                for (DateTime d = dateViewStart.Date; d <= dateViewEnd.Date; d = d.AddDays(1))
                {
                    if ((year == 255 || d.Year == year) && (month == 255 || d.Month == month) && (day == 255 || d.Day == day))
                    {
                        return true;
                    }
                    if (d == dateViewEnd.Date)
                    {
                        break;
                    }
                }
                // An empty range, with end before start, also ends here without visiting any day.
                return false;
            }
            //If we've got here, then it passes the test.
            return true;
        }
    }
}
