/*
 * Calendar time scales, each set to its own number of minutes.
 */
namespace System.Windows.Forms.Calendar
{
    public enum CalendarTimeScale
    {
        SixtyMinutes = 60,
        ThirtyMinutes = 30,
        FifteenMinutes = 15,
        TenMinutes = 10,
        SixMinutes = 6,
        FiveMinutes = 5,
    } ;
}
