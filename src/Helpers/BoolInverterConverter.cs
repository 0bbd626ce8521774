/*
 * Negates boolean values in both directions, so a two-way binding can show the opposite of a flag;
 * any non-boolean input, including null, passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{

    public class BoolInverterConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            return value;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            return value;
        }

    }
}
