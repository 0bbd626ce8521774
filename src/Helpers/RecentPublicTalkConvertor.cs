/*
 * A multi-binding converter that shows the date of a person's most recent local public talk,
 * formatted with the settings' short date format.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class RecentPublicTalkConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is int personID && values[1] is JWSchedulerDataObject dataObject)
            {
                // Sorting by date in descending order before FirstOrDefault picks the latest
                // matching assignment, and future dates are included because there is no cutoff
                // against today.
                Assignment assignment = dataObject.AssignmentsList.OrderByDescending(x => x.Date).FirstOrDefault(x => x.PersonID == personID && x.Type == AssignmentTypes.LocalPublicTalk);
                if (assignment != null)
                {
                    return assignment.Date.ToString(dataObject.Settings.ShortDateFormat);
                }
            }
            // No matching talk, or inputs of the wrong types, gives an empty string.
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
