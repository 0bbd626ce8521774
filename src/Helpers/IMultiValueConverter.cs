/*
 * Two one-way WPF multi-value converters turn an integer ID plus the shared JWSchedulerDataObject
 * into display text by looking the ID up in that object's collections; ConvertBack on each throws.
 */
using JW_Scheduler.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class TerritoryTypeConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply a boxed int first and the data object second, or these casts
            // throw.
            int ID = (int)values[0];
            JWSchedulerDataObject dataObj = (JWSchedulerDataObject)values[1];

            // Because ID > 0 is tested inside the predicate, a zero or negative ID matches nothing
            // and falls through to the None text.
            TerritoryType items = dataObj.TerritoryTypes.FirstOrDefault(x => ID > 0 && x.ID == ID);
            if (items != null)
            {
                return items.DisplayName;
            }

            // An unknown or non-positive ID shows the localized None label rather than blank.
            return dataObj.ProgramUI.None;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class PersonToDisplayNameConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int personID = (int)values[0];
            JWSchedulerDataObject dataObj = (JWSchedulerDataObject)values[1];
            // A zero ID or a null data object skips the lookup and yields an empty string, as does
            // an ID with no matching person.
            if (personID != 0 && dataObj != null)
            {
                Person items = dataObj.PersonsListHere.FirstOrDefault(x => x.PersonID == personID);
                if (items != null)
                {
                    return items.DisplayName;
                }
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
