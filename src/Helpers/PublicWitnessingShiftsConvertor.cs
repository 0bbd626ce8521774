/*
 * A multi-binding converter that sums up a set of public witnessing shifts as one line grouped by
 * weekday. Shifts are sorted by day, then by start time. Each day's abbreviated name is written
 * once, before its first range. Every range is followed by a comma and a space, which the final
 * trim removes.
 */
using JW_Scheduler.Models;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PublicWitnessingShiftsConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is ObservableCollection<PublicWitnessingShift> shifts && values[1] is JWSchedulerDataObject dataObject)
            {
                String displayName = "";
                // -1 matches no weekday, so the first shift with a valid day always writes its day
                // name.
                int currentDay = -1;
                foreach (PublicWitnessingShift item in shifts.OrderBy(x => x.DayOfWeek).ThenBy(x => x.StartTime))
                {
                    // Shifts missing a start or an end time are skipped entirely.
                    if (item.StartTime != null && item.EndTime != null)
                    {
                        // A day outside 0 to 6 never writes a name, and its times join the list of
                        // the previous day without changing currentDay.
                        if (item.DayOfWeek != currentDay && item.DayOfWeek >= 0 && item.DayOfWeek <= 6)
                        {
                            currentDay = item.DayOfWeek;
                            displayName += dataObject.ProgramLanguageCultureInfo.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)item.DayOfWeek) + " ";
                            displayName += item.StartTime.Value.ToString(dataObject.Settings.TimeFormatShort) + "-" + ((DateTime)item.EndTime).ToString(dataObject.Settings.TimeFormatShort) + ", ";
                        }
                        else
                        {
                            // A later range on the same day is added without repeating the day
                            // name; with an English culture, two Monday shifts and one Wednesday
                            // shift give a line such as "Mon 9:00-11:00, 11:00-13:00, Wed
                            // 9:00-11:00", depending on the short time format.
                            displayName += item.StartTime.Value.ToString(dataObject.Settings.TimeFormatShort) + "-" + ((DateTime)item.EndTime).ToString(dataObject.Settings.TimeFormatShort) + ", ";
                        }
                    }
                }

                return displayName.TrimEnd(' ').TrimEnd(',');
            }
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
