/*
 * Day display mode of the calendar, either Short or Expanded.
 */
namespace System.Windows.Forms.Calendar
{
    public enum CalendarDaysMode
    {
        Short, Expanded
    }
}
