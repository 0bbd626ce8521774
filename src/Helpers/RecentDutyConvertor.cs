/*
 * Shows the date of a person's latest duty of a given type, looked up in the data object's duty
 * list and formatted with the settings' short date format. Needs the person ID, duty type and data
 * object as the three bound values.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class RecentDutyConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is int && values[1] is DutyTypes && values[2] is JWSchedulerDataObject)
            {
                int userID = (int)values[0];
                DutyTypes dutyType = (DutyTypes)values[1];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[2];

                // Get the most recent given duty for this person
                Duty duty = dataObject.DutiesList.Where(x => x.UserID == userID && userID > 0 && x.Type == dutyType).OrderByDescending(x => x.Date).FirstOrDefault();

                // A user ID of zero or less never matches, so such rows show no date; among duties
                // on the same Date, the first in list order wins because the LINQ sort is stable.
                if (duty == null)
                {                    
                    // No matching duty returns null, while wrong input types return an empty
                    // string.
                    return null;
                }
                else
                {                    
                    return duty.Date.ToString(dataObject.Settings.ShortDateFormat);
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
