/*
 * Turns a person's list of language codes into a comma-separated line of display names, looking
 * each code up in the full language list passed as the second binding value.
 */
using JW_Scheduler.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class HelpPersonLanguagesConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var names = "";
            // Both values must be the exact list types; otherwise an empty string is shown.
            if (values[0] is List<string> && values[1] is List<Language>)
            {
                List<string> languageCodes = (List<string>)values[0];
                List<Language> allLanguages = (List<Language>)values[1];
                foreach (string languageCode in languageCodes)
                {
                    // The first language whose Code matches is used, so duplicate codes in the
                    // full list resolve to the earliest one.
                    var singleLanguage = allLanguages.FirstOrDefault(x => x.Code == languageCode);
                    if (singleLanguage != null)
                    {
                        // Codes with no match are dropped silently, and a code listed twice for
                        // the person appears twice.
                        names += singleLanguage.DisplayName + ", ";
                    }
                }
            }
            // Strips the trailing ", " so codes ["a","b"] matching A and B give "A, B".
            return names.TrimEnd(' ').TrimEnd(',');
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
