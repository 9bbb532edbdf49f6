using System;
using System.Globalization;
using System.Windows.Forms;

namespace QuameTix
{
    /// <summary>
    /// Number box of the forms: a NumericUpDown whose text is always written and read in the
    /// invariant culture, '.' being the decimal separator, because the forms parse Text with
    /// CultureInfo.InvariantCulture. A typed number outside Minimum..Maximum is brought back to the
    /// nearest limit and a typed text that is no number leaves the value as it was. Setting Value
    /// from code outside the range throws, as NumericUpDown does.
    /// </summary>
    public class NumericBoxEx : NumericUpDown
    {
        /// <summary>
        /// Set when the value changes, so an emptied text (forms clear it when several selected
        /// items differ) is written again only once a value is set.
        /// </summary>
        private bool valueChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            valueChanged = true;
            base.OnValueChanged(e);
        }

        protected override void ValidateEditText()
        {
            ParseEditTextInvariant();
            UpdateEditText();
        }

        protected override void UpdateEditText()
        {
            if (UserEdit)
            {
                ParseEditTextInvariant();
            }
            if (valueChanged || !string.IsNullOrEmpty(Text))
            {
                valueChanged = false;
                ChangingText = true;
                Text = Value.ToString("F" + DecimalPlaces, CultureInfo.InvariantCulture);
                ChangingText = false;
            }
        }

        /// <summary>
        /// Takes the typed text as the value, kept within Minimum..Maximum.
        /// </summary>
        private void ParseEditTextInvariant()
        {
            UserEdit = false;
            decimal typed;
            if (decimal.TryParse(Text, NumberStyles.Number, CultureInfo.InvariantCulture, out typed))
            {
                Value = Math.Max(Minimum, Math.Min(Maximum, typed));
            }
        }
    }
}
