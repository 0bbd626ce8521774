/*
 * Turns an apartment's status code and not-home count into display text, taking the status name by
 * index from the data object's TerritoryAddressStatusTypes list. A NotHome status gets the count
 * appended in parentheses.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class TerritoryAddressApartmentStatusConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is int && values[1] is int && values[2] is JWSchedulerDataObject)
            {
                // values[0] is checked as int and then cast to the enum; the same int is used as
                // the list index, so the list order must follow the enum's numeric values.
                TerritoryAddressStatusTypes status = (TerritoryAddressStatusTypes)values[0];
                int number = (int)values[1];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[2];

                if (status == TerritoryAddressStatusTypes.NotHome)
                {
                    // For example, NotHome with number 2 gives the NotHome name followed by "
                    // (2)".
                    return dataObject.TerritoryAddressStatusTypes.ElementAtOrDefault((int)status) + " (" + number.ToString() + ")";
                } else
                {
                    return dataObject.TerritoryAddressStatusTypes.ElementAtOrDefault((int)status);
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
