/*
 * Selectable calendar elements expose their bounds and selection state, and calendar elements also
 * give their calendar and date and can be compared with one another.
 */
using System;
using System.Drawing;

namespace System.Windows.Forms.Calendar
{
    public interface ISelectableElement
    {
        Rectangle Bounds { get; }
        bool Selected { get; }
    }
    public interface ICalendarSelectableElement : ISelectableElement, IComparable<ICalendarSelectableElement>
    {
        Calendar Calendar { get; }
        DateTime Date { get; }
    }
}
