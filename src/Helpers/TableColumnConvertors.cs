/*
 * Builds one comma-separated line of help types a person has offered. It reads the person's
 * request-to-offer dictionary and the shared data object, and looks each key's label up in the
 * data object's list by the enum's integer value. Confident offers show the bare label, Expert
 * offers add the data object's Expert text in brackets, and No offers or keys with no label are
 * left out.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Documents;

namespace JW_Scheduler.Helpers
{
    public class HelpPersonHelpOfferedConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var namesToDisplay = "";
            // If either binding value is still unset or of another type, the empty string falls
            // through to the return.
            if (values[0] is Dictionary<RequestHelpTypes, OfferHelpTypes> && values[1] is JWSchedulerDataObject)
            {
                // Sorting by the enum's integer value keeps the order stable regardless of the
                // dictionary's insertion order.
                List<KeyValuePair<RequestHelpTypes, OfferHelpTypes>> requestHelpTypes = ((Dictionary<RequestHelpTypes, OfferHelpTypes>)values[0]).OrderBy(d => (int)d.Key).ToList();
                JWSchedulerDataObject dataContext = (JWSchedulerDataObject)values[1];

                foreach (KeyValuePair<RequestHelpTypes, OfferHelpTypes> requestHelpType in requestHelpTypes)
                {
                    int index = (int)requestHelpType.Key;
                    // The enum value doubles as a list index, so keys past the end of the label
                    // list are skipped rather than throwing.
                    if (index < dataContext.ProgramUI.RequestHelpTypes.Count)
                    {
                        if (requestHelpType.Value == OfferHelpTypes.Confident)
                        {
                            namesToDisplay += dataContext.ProgramUI.RequestHelpTypes[index] + ", ";
                        }
                        else if (requestHelpType.Value == OfferHelpTypes.Expert)
                        {
                            // Example: Confident on key 0 labelled A and Expert on key 2 labelled
                            // C build "A, C (Expert text), ".
                            namesToDisplay += dataContext.ProgramUI.RequestHelpTypes[index] + " (" + dataContext.ProgramUI.Expert + "), ";
                        }
                    }
                }
            }
            // Trimming spaces and then commas removes the trailing ", " left by the loop; nothing
            // offered gives "".
            return namesToDisplay.TrimEnd(' ').TrimEnd(',');
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
