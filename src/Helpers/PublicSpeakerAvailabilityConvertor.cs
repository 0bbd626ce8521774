/*
 * A multi-binding converter that turns a speaker's availability on a date into a boolean, taking
 * the data object, the date and the person, in that order.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PublicSpeakerAvailabilityConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The default is available, so bindings whose inputs are not yet of the expected types
            // yield true rather than false.
            PublicTalkOutlineAvailabilityTypes available = PublicTalkOutlineAvailabilityTypes.Available;
            if (values[0] is JWSchedulerDataObject dataObject && values[1] is DateTime date && values[2] is Person person)
            {
                // Only the first item of the returned tuple, the availability type, is used.
                available = HelperMethods.GetPublicSpeakerAvailability(dataObject, date, person, false).Item1;
            }
            return available == PublicTalkOutlineAvailabilityTypes.Available;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
