/*
 * Holds a date pattern of day, month, year and weekday, where 255 in any field matches any value.
 * A pattern is built from today, from a DateTime, or from slash-separated text. It is written back
 * either as that text, with "*" for wildcards and weekday names, or as raw numbers. CheckIntersect
 * first rejects years outside a view range. It then walks the range day by day through
 * MatchesInView.
 */
using System;
namespace QuameTix.Protocols.BAC.Internal
{
    public class DateEntry {
        public int year;
        public int month;
        public int day;
        /// <summary>
        /// Weekday runs from 1 for Monday to 7 for Sunday.
        /// </summary>
        public int weekDay;
        public DateEntry() {
            this.year = DateTime.Now.Year;
            this.month = DateTime.Now.Month;
            this.day = DateTime.Now.Day;
            // DayOfWeek.ToString yields the English names that ConvertWeekdayToInt expects.
            this.weekDay = ConvertWeekdayToInt(DateTime.Now.DayOfWeek.ToString());
        }

        /// <summary>
        /// weekDay is not assigned here, so it stays 0; ToDateTimeString then writes "*" for it and
        /// ToDefString writes 0.
        /// </summary>
        public DateEntry(DateTime thisDate) {
            this.year = thisDate.Year;
            this.month = thisDate.Month;
            this.day = thisDate.Day;

        }
        public DateEntry(string thisDate) {
            string[] dateSplit = thisDate.Split('/');
            // A part that is neither "*" nor an integer makes Convert.ToInt32 throw.
            this.day = dateSplit[0] == "*" ? 255 : Convert.ToInt32(dateSplit[0]);
            this.month = dateSplit[1] == "*" ? 255 : Convert.ToInt32(dateSplit[1]);
            this.year = dateSplit[2] == "*" ? 255 : Convert.ToInt32(dateSplit[2]);
            if (dateSplit[3] == "*") {
                weekDay = 255;
            }
            else {
                this.weekDay = ConvertWeekdayToInt(dateSplit[3]);
            }
        }
        internal string ToDateTimeString() {
            string day = "";
            if (this.day != 255) {
                day += this.day + "/";
            } else {
                day += "*/";
            }
            if (this.month != 255) {
                day += this.month + "/";
            } else {
                day += "*/";
            }
            if (this.year != 255) {
                day += this.year + "/";
            } else {
                day += "*/";
            }
            if (this.weekDay != 255) {
                day += ConvertIntToWeekday(this.weekDay);
            } else {
                day += "*";
            }
            return day;
        }


        private string ConvertIntToWeekday(int weekIndex) {
            switch (weekIndex) {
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
        /// Any other text, including a lower-case name, maps to the 255 wildcard.
        /// </summary>
        private int ConvertWeekdayToInt(string weekDay) {
            switch (weekDay) {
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
        /// <summary>
        /// Writes raw numbers with no wildcard substitution: the same pattern gives "25/12/255/5".
        /// </summary>
        internal string ToDefString() {
            string day = "";
            day += (this.day + "/");
            day += (this.month + "/");
            day += (this.year + "/");
            day += this.weekDay;
            return day;
        }
        /// <summary>
        /// Compares the year with the start and end years, then looks for a day in the view that
        /// matches the set year, month and day; weekday is never checked.
        /// </summary>
        internal bool CheckIntersect(DateTime dateViewStart, DateTime dateViewEnd) {
            if (this.year != 255) {
                if (dateViewStart.Year > this.year || this.year > dateViewEnd.Year) {
                    return false;
                }
            }

            if (this.month != 255) {
                // The view is walked day by day, so a view from November to February is handled.
                if (!MatchesInView(dateViewStart, dateViewEnd)) {
                    return false;
                }
            }
            if (this.day != 255) {
                if (!MatchesInView(dateViewStart, dateViewEnd)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the set year, month and day together on each day of the range, ignoring time of
        /// day. If the start is after the end, the loop never runs and false is returned.
        /// </summary>
        private bool MatchesInView(DateTime dateViewStart, DateTime dateViewEnd) {
            for (DateTime d = dateViewStart.Date; d <= dateViewEnd.Date; d = d.AddDays(1)) {
                if ((this.year == 255 || d.Year == this.year)
                    && (this.month == 255 || d.Month == this.month)
                    && (this.day == 255 || d.Day == this.day)) {
                    return true;
                }
                // Stops before AddDays on the last day, so a range ending at DateTime.MaxValue's
                // date does not overflow.
                if (d == dateViewEnd.Date) {
                    break;
                }
            }
            return false;
        }
    }
}
