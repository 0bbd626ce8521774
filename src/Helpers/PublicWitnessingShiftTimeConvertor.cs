/*
 * A multi-binding converter that formats a shift's start and end times as one range string, using
 * the time format from the data object's settings.
 */
using JW_Scheduler.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PublicWitnessingShiftTimeConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is DateTime startTime && values[1] is DateTime endTime && values[2] is JWSchedulerDataObject dataObject)
            {
                String displayName = "";
                displayName += startTime.ToString(dataObject.Settings.TimeFormat) + "-" + endTime.ToString(dataObject.Settings.TimeFormat);

                return displayName.TrimEnd(' ').TrimEnd(',');
            }
            // Either time missing or not a DateTime, or no data object, gives an empty string.
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
