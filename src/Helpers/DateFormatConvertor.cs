/*
 * Formats a nullable date for one-way WPF binding, using the binding's ConverterParameter as the
 * format string and showing an empty string for null or early dates.
 */
using System;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class DateFormatConvertorSingle : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime? fromDate = (DateTime?)value;
            string fromFormat = (string)parameter;

            // if valid date and greater than 1/1/2000
            if (fromDate != null && fromDate > new DateTime(2000, 1, 1))
            {
                // Dates on or before 1/1/2000, such as DateTime.MinValue, fall through to the
                // empty string below.
                return ((DateTime)fromDate).ToString(fromFormat);
            }

            return "";
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported and throws.
            throw new NotImplementedException();
        }
    }
}
