using System;
using System.Globalization;
using System.Windows.Data;
using RenveDex.Properties;

namespace RenveDex.Converters
{
    /// <summary>
    /// Converter to display special message for current date and yesterdayDay.
    /// </summary>
    public class SystemDateConverter : IValueConverter
    {
        /// <summary>
        /// Converts a DateTime value to formatted string.
        /// </summary>
        /// <param name="value">Target date to convert.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Formatted string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a DateTime, including null, yields an empty string instead of
            // throwing.
            string result = string.Empty;

            if (value is DateTime)
            {
                DateTime date = (DateTime) value;

                // Only the date parts are compared, so 23:59 yesterday and 00:01 today differ by
                // exactly one day. Future dates give a negative count and fall through to the long
                // date.
                TimeSpan diff = DateTime.Now.Date - date.Date;

                if (diff.Days == 0)
                {
                    result = Resources.SystemDateConverter_Convert_Today;
                }
                else if (diff.Days == 1)
                {
                    result = Resources.SystemDateConverter_Convert_Yesterday;
                }
                else
                {
                    result = date.ToLongDateString();
                }
            }

            return result;
        }

        /// <summary>
        /// Converts back to underlying type.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Not supported.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way; two-way bindings fail on write-back.
            throw new NotSupportedException();
        }
    }
}
