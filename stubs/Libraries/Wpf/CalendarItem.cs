// Stand-in for WPF's System.Windows.Controls.Primitives.CalendarItem (PresentationFramework, which
// Mono doesn't have). The program only keeps a reference to one in its time values (TimeValue.calItem,
// BacTimeValue.CalendarItem) and copies it along; it calls no member.
namespace System.Windows.Controls.Primitives
{
    public class CalendarItem
    {
    }
}
