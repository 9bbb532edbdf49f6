// Stand-in for ExcelNumberFormat 1.0.10's NumberFormat (the members ClosedXML 0.95.4 calls), handing on to the
// served ExcelNumberFormat 1.1.0 loaded from ExcelNumberFormat.1.1.0\ in the program's folder.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace ExcelNumberFormat
{
    public class NumberFormat
    {
        // From the program's folder: a test runner may run this assembly from a shadow copy.
        private static readonly Type Served = Assembly.LoadFile(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "ExcelNumberFormat.1.1.0", "ExcelNumberFormat.dll"))
            .GetType("ExcelNumberFormat.NumberFormat", true);

        private readonly object _format;

        public NumberFormat(string formatString)
        {
            _format = Activator.CreateInstance(Served, formatString);
        }

        public bool IsValid
        {
            get { return (bool)Served.GetProperty("IsValid").GetValue(_format, null); }
        }

        public bool IsDateTimeFormat
        {
            get { return (bool)Served.GetProperty("IsDateTimeFormat").GetValue(_format, null); }
        }

        public string Format(object value, CultureInfo culture)
        {
            return (string)Served.GetMethod("Format", new[] { typeof(object), typeof(CultureInfo), typeof(bool) })
                .Invoke(_format, new object[] { value, culture, false });
        }
    }
}
