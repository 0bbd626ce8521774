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
            int dayOffset = (int)values[0];
            DateTime? shiftStart = (DateTime?)values[1];
            DateTime? shiftEnd = (DateTime?)values[2];
            JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[3];

            if (dayOffset < 0 || dayOffset > 6)
            {
                dayOffset = 0;
            }
            var assignmentName = dataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetDayName((DayOfWeek)dayOffset) + " ";

            if (shiftStart != null && shiftEnd != null)
            {
                assignmentName += shiftStart.Value.ToString(dataObject.Settings.TimeFormat) + "-" + ((DateTime)shiftEnd).ToString(dataObject.Settings.TimeFormat);
            }

            return assignmentName.TrimEnd(' ').TrimEnd(',');
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
