/*
 * A multi-binding converter that labels a public witnessing shift with its day name in the program
 * language, followed by its start and end times in the settings' time format. Inputs are the day
 * offset, the start, the end and the data object.
 */
using JW_Scheduler.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PublicWitnessingShiftNameConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Without an integer day offset or the data object the label is empty; the two times
            // may be null.
            if (!(values[0] is int dayOffset) || !(values[3] is JWSchedulerDataObject dataObject))
            {
                return string.Empty;
            }
            DateTime? shiftStart = values[1] as DateTime?;
            DateTime? shiftEnd = values[2] as DateTime?;

            // Offsets outside 0 to 6 fall back to 0, which the DayOfWeek cast treats as Sunday.
            if (dayOffset < 0 || dayOffset > 6)
            {
                dayOffset = 0;
            }
            var assignmentName = dataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetDayName((DayOfWeek)dayOffset) + " ";

            if (shiftStart != null && shiftEnd != null)
            {
                assignmentName += shiftStart.Value.ToString(dataObject.Settings.TimeFormat) + "-" + ((DateTime)shiftEnd).ToString(dataObject.Settings.TimeFormat);
            }

            // With no times the label ends in the space after the day name, which this strips, so
            // a Monday with no times becomes just the day name.
            return assignmentName.TrimEnd(' ').TrimEnd(',');
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
