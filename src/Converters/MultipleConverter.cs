/*
 * Chains a list of value converters. Convert passes the value through them in list order, and
 * ConvertBack runs them in reverse. An empty list returns the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RenveDex.Converters
{
    public class MultipleConverter : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.Aggregate(value, (oldValue, converter) => converter.Convert(oldValue, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For converters [A, B], Convert gives B(A(v)) and ConvertBack gives
            // A.ConvertBack(B.ConvertBack(v)). The same targetType reaches every converter.
            return this.AsEnumerable().Reverse().Aggregate(value, (oldValue, converter) => converter.ConvertBack(oldValue, targetType, parameter, culture));
        }
    }
}
