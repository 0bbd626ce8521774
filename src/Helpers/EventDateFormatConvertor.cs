/*
 * Builds a date-range label from three bound values: a start date, an optional end date and a
 * format string. The result is empty when the format is not a string or the start is null, a
 * single date when the end is missing or equals the start, and otherwise "start - end".
 */
using System;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class EventDateFormatConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the format's type is checked here; the two date values are cast directly and
            // must be DateTime or null.
            if (values[2] is string)
            {
                DateTime? fromDate = (DateTime?)values[0];
                DateTime? toDate = (DateTime?)values[1];
                string fromFormat = (string)values[2];

                if (fromDate == null)
                {
                    return "";
                }
                else if (toDate != null && toDate != fromDate)
                {
                    return ((DateTime)fromDate).ToString(fromFormat) + " - " + ((DateTime)toDate).ToString(fromFormat);
                }
                else
                {
                    return ((DateTime)fromDate).ToString(fromFormat);
                }
            }
            else
            {
                return "";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
