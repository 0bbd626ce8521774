/*
 * Joins a list of person IDs into one comma-separated line of display names, asking the shared
 * data object to resolve each ID in display-name format.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PersonIDsToDisplayNameConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the date converter, this indexes values directly, so the binding must supply
            // at least two values.
            if (values[0] is List<int> && values[1] is JWSchedulerDataObject)
            {
                List<int> personIDs = (List<int>)values[0];
                JWSchedulerDataObject dataContext = (JWSchedulerDataObject)values[1];
                string displayNames = "";
                foreach (int personID in personIDs)
                {
                    // Each ID is looked up in list order, so repeated IDs produce repeated names.
                    displayNames += dataContext.GetPersonName(personID, NameFormats.DisplayName) + ", ";
                }
                // Removes the trailing ", "; an empty ID list ends up as "".
                displayNames = displayNames.TrimEnd(' ').TrimEnd(',');
                return displayNames;
            }
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
