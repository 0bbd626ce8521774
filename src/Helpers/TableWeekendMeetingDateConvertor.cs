/*
 * Formats a weekend meeting date for a table cell. A Saturday date and the shared data object go
 * to HelperMethods, which works out the actual meeting date, optionally under an other-group or
 * speaker-congregation override, and the result is printed using the short date format from
 * Settings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using JW_Scheduler.Models;

namespace JW_Scheduler.Helpers
{
    public class WeekendMeetingDateConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // ElementAtOrDefault lets the binding pass fewer than two values without an index
            // exception; any missing or mistyped value gives an empty string.
            if (values.ElementAtOrDefault(0) is DateTime && values.ElementAtOrDefault(1) is JWSchedulerDataObject)
            {
                DateTime date = (DateTime)values[0];
                JWSchedulerDataObject dataContext = (JWSchedulerDataObject)values[1];
                OtherGroup groupOverride = null;
                // The two override slots are optional: a missing, null or differently typed third
                // or fourth value leaves that override null.
                if (values.ElementAtOrDefault(2) != null && values.ElementAtOrDefault(2) is OtherGroup)
                {
                    groupOverride = (OtherGroup)values[2];
                }
                PublicSpeakerCongregation publicSpeakerCongregationOverride = null;
                if (values.ElementAtOrDefault(3) != null && values.ElementAtOrDefault(3) is PublicSpeakerCongregation)
                {
                    publicSpeakerCongregationOverride = (PublicSpeakerCongregation)values[3];
                }

                // Uses the application's ShortDateFormat setting, not the culture argument passed
                // by the binding.
                return HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date, dataContext, groupOverride, publicSpeakerCongregationOverride).ToString(dataContext.Settings.ShortDateFormat);
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
