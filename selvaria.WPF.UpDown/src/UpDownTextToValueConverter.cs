/*
 * Converts a decimal to up-down display text from three bound inputs (value, digit count, grouping
 * flag), and parses edited text back into one decimal.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace selvaria.WPF.UpDown
{
    public class UpDownTextToValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input of an unexpected type yields empty text.
            if (!(values[0] is decimal value))
                return "";
            if (!(values[1] is uint precisionCoef))
                return "";
            if (!(values[2] is bool useSeparator))
                return "";

            decimal intValue = decimal.Truncate(value);
            // Extra digits are truncated, not rounded: -1.257 with precision 2 gives intValue -1
            // and decValue 25, shown as "-1.25".
            decimal decValue = Math.Abs(decimal.Truncate((value - intValue) * (decimal)Math.Pow(10, precisionCoef)));

            string intFormat = useSeparator ? "#,##0" : "##0";
            string decFormat = new string('0', (int)precisionCoef);

            string strInt = intValue.ToString(intFormat, culture);
            // Values between -1 and 0 truncate to zero, which formats unsigned, so the minus is
            // restored here.
            if (value < decimal.Zero && intValue == decimal.Zero)
                strInt = "-" + strInt;

            if (precisionCoef <= 0)
                return strInt;

            return $"{strInt}{culture.NumberFormat.NumberDecimalSeparator}{decValue.ToString(decFormat)}";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (!(value is string textValue))
                return null;
            if (string.IsNullOrEmpty(textValue))
                textValue = "0";

            // Empty text parses as zero; group separators are dropped before parsing.
            textValue = textValue.Replace(culture.NumberFormat.NumberGroupSeparator, "");
            // Text that still isn't a number makes decimal.Parse throw.
            return new object[] { decimal.Parse(textValue, NumberStyles.Any, culture) };
        }
    }
}
