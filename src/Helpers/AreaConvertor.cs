/*
 * Multi-value binding converter that takes an area ID in values[0] and the data object in
 * values[1], and returns the matching TerritoryArea's Name or an empty string.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using JW_Scheduler.Models;

namespace JW_Scheduler.Helpers
{
    public class AreaConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int ID = (int)values[0];
            JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[1];
            TerritoryArea area = null;
            // An ID of 0 skips the lookup altogether, and an ID with no matching area falls
            // through to the same empty string.
            if (ID != 0)
            {
                area = dataObject.TerritoryAreas.FirstOrDefault(x => x.ID == ID);
            }

            if (area != null)
            {
                return area.Name;
            }
            else
            {
                return "";
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) { throw new System.NotSupportedException(); }
    }
}
