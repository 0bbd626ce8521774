/*
 * Looks up a territory category by ID and shows its display name, or the ProgramUI "None" text
 * when no category matches; wrong input types give an empty string.
 */
using JW_Scheduler.Models;
using System;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class TerritoryCategoryConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is int && values[1] is JWSchedulerDataObject)
            {
                int ID = (int)values[0];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[1];

                // The ID > 0 test means zero and negative IDs never match, so they show "None"
                // even if a category has such an ID.
                TerritoryCategory tc = dataObject.TerritoryCategories.FirstOrDefault(x => ID > 0 && x.ID == ID);
                if (tc != null)
                {
                    return tc.DisplayName;
                }

                return dataObject.ProgramUI.None;
            } else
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
