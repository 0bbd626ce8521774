/*
 * A multi-binding converter that builds the title shown for a literature request from its item ID,
 * a free-text title and the literature list.
 */
using JW_Scheduler.Models;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class LiteratureRequestFullTitleConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is int literatureItemID && values[1] is String otherLiteratureTitle && values[2] is ObservableCollection<LiteratureItem> literatureList)
            {
                // An ID of zero marks a request for something outside the list, so the typed title
                // is shown instead of a lookup.
                if (literatureItemID == 0)
                {
                    return otherLiteratureTitle;
                }
                else
                {
                    // An ID not found in the list, or an item whose full title is null, gives an
                    // empty string.
                    return literatureList.FirstOrDefault(x => x.ID == literatureItemID)?.FullTitle ?? "";
                }
            }
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
