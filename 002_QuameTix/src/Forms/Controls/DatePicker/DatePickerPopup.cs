namespace QuameTix.Forms.Controls.DatePicker
{
    /// <summary>
    /// The popup of AdvancedDatePicker is the DatePicker library's popup (001_DatePicker), which
    /// takes the same fields. The program's picker also passes whether it edits a BACnet date.
    /// </summary>
    public class frmDatePicker : global::DatePicker.frmDatePicker
    {
        /// <summary>
        /// Set for a BACnet date, whose text may hold BACnet's extra values (months 13 and 14,
        /// day 32).
        /// </summary>
        public bool IsBacnet { get; private set; }

        public frmDatePicker(System.Drawing.Color headerColor, bool allowCheckboxes, bool isBacnet)
            : base(headerColor, allowCheckboxes)
        {
            IsBacnet = isBacnet;
        }
    }

    /// <summary>
    /// Shows the popup below its picker, as the DatePicker library does.
    /// </summary>
    public class PopupWindowHelper : global::DatePicker.PopupWindowHelper
    {
    }
}
