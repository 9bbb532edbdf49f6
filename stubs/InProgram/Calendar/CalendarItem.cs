// Stand-in for the calendar control System.Windows.Forms.Calendar (its files that 002 lacks):
// CalendarItem, CalendarDay, CalendarTimeScaleUnit, CalendarHighlightRange and the event args.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms.Calendar
{
    // System.Windows (WPF) has types of these names too, and its members come before usings outside.
    using Point = System.Drawing.Point;
    using Size = System.Drawing.Size;
    using SystemColors = System.Drawing.SystemColors;

    /// <summary>
    /// One entry shown in a Calendar from StartDate to EndDate. A Periodic item is shown again on
    /// the same weekday and time in every week of the view; each place it's drawn is a passing.
    /// </summary>
    public class CalendarItem
    {
        private readonly List<Rectangle> _passings = new List<Rectangle>();
        private bool _selected;

        public CalendarItem(Calendar calendar, DateTime startDate, DateTime endDate, string text)
        {
            Calendar = calendar;
            StartDate = startDate;
            EndDate = endDate;
            Text = text;
            BackgroundColor = Color.Empty;
        }

        public Calendar Calendar { get; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Text { get; set; }
        public Color BackgroundColor { get; set; }

        /// <summary>Shown every week on StartDate's weekday.</summary>
        public bool Periodic { get; set; }

        /// <summary>Spans days: drawn from StartDate's time on its first day to EndDate's time on its last.</summary>
        public bool IsRange { get; set; }

        /// <summary>Number the owner gives the item to find what it stands for.</summary>
        public int Id { get; set; }

        /// <summary>Number of the owner's time value the item shows.</summary>
        public int TimeValueID { get; set; }

        /// <summary>Value the item carries for its owner.</summary>
        public float Value { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; Calendar?.InvalidateSafe(); }
        }

        public TimeSpan Duration
        {
            get { return EndDate - StartDate; }
        }

        /// <summary>Where the item is drawn now (client coordinates of its calendar).</summary>
        internal List<Rectangle> Passings
        {
            get { return _passings; }
        }

        /// <summary>Forgets where the item was drawn.</summary>
        public void ClearPassings()
        {
            lock (_passings)
                _passings.Clear();
        }

        /// <summary>Start and end of each time the item is shown between from and to.</summary>
        internal IEnumerable<KeyValuePair<DateTime, DateTime>> Occurrences(DateTime from, DateTime to)
        {
            if (!Periodic)
            {
                if (StartDate <= to && EndDate >= from)
                    yield return new KeyValuePair<DateTime, DateTime>(StartDate, EndDate);
                yield break;
            }
            for (DateTime day = from.Date; day <= to; day = day.AddDays(1))
            {
                if (day.DayOfWeek == StartDate.DayOfWeek)
                {
                    DateTime start = day + StartDate.TimeOfDay;
                    yield return new KeyValuePair<DateTime, DateTime>(start, start + Duration);
                }
            }
        }
    }

    /// <summary>One day column of a Calendar's view.</summary>
    public class CalendarDay : ICalendarSelectableElement
    {
        internal CalendarDay(Calendar calendar, DateTime date, Rectangle bounds)
        {
            Calendar = calendar;
            Date = date.Date;
            Bounds = bounds;
        }

        public Calendar Calendar { get; }
        public DateTime Date { get; }
        public Rectangle Bounds { get; }
        public bool Selected { get { return false; } }

        public int CompareTo(ICalendarSelectableElement other)
        {
            return Date.CompareTo(other.Date);
        }
    }

    /// <summary>One time slot of a day in a Calendar's view; Date is the slot's start.</summary>
    public class CalendarTimeScaleUnit : ICalendarSelectableElement
    {
        internal CalendarTimeScaleUnit(Calendar calendar, DateTime date, Rectangle bounds)
        {
            Calendar = calendar;
            Date = date;
            Bounds = bounds;
        }

        public Calendar Calendar { get; }
        public DateTime Date { get; }
        public Rectangle Bounds { get; }

        public bool Selected
        {
            get
            {
                return Calendar.SelectedElementStart != null
                       && Date >= Min(Calendar.SelectedElementStart.Date, Calendar.SelectedElementEnd.Date)
                       && Date <= Max(Calendar.SelectedElementStart.Date, Calendar.SelectedElementEnd.Date);
            }
        }

        private static DateTime Min(DateTime a, DateTime b) { return a < b ? a : b; }
        private static DateTime Max(DateTime a, DateTime b) { return a > b ? a : b; }

        public int CompareTo(ICalendarSelectableElement other)
        {
            return Date.CompareTo(other.Date);
        }
    }

    /// <summary>Part of a weekday drawn lighter, e.g. the working hours.</summary>
    public class CalendarHighlightRange
    {
        public DayOfWeek DayOfWeek { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
    }

    public class CalendarItemEventArgs : EventArgs
    {
        public CalendarItemEventArgs(CalendarItem item)
        {
            Item = item;
        }

        public CalendarItem Item { get; }
    }

    public class CalendarItemCancelEventArgs : CancelEventArgs
    {
        public CalendarItemCancelEventArgs(CalendarItem item)
        {
            Item = item;
        }

        public CalendarItem Item { get; }
    }

    public class CalendarDayEventArgs : EventArgs
    {
        public CalendarDayEventArgs(CalendarDay day)
        {
            CalendarDay = day;
        }

        public CalendarDay CalendarDay { get; }
    }

    /// <summary>Asks the owner to put into the calendar the items of the days from DateFrom to DateTo.</summary>
    public class CalendarLoadEventArgs : EventArgs
    {
        public CalendarLoadEventArgs(Calendar calendar, DateTime dateFrom, DateTime dateTo)
        {
            Calendar = calendar;
            DateFrom = dateFrom;
            DateTo = dateTo;
        }

        public Calendar Calendar { get; }
        public DateTime DateFrom { get; }
        public DateTime DateTo { get; }
    }
}
