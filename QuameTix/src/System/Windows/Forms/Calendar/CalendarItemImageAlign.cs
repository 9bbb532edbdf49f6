/*
 * Alignment of an image within a calendar item, by compass side.
 */
namespace System.Windows.Forms.Calendar {
    public enum CalendarItemImageAlign {
        North, South, East, West
    }
}
