/*
 * A multi-binding converter that maps a speaker ID string to that person's display name, looking
 * it up in the data object's lists.
 */
using JW_Scheduler.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class PublicSpeakerIDToDisplayNameConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is String speakerID && values[1] is JWSchedulerDataObject dataObject)
            {
                // The public speakers list is searched first and the local persons list only when
                // nothing is found there, so an ID present in both shows the public speaker's
                // name.
                Person speaker = dataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == speakerID);
                if (speaker != null)
                {
                    return speaker.DisplayName;
                }

                speaker = dataObject.PersonsListHere.FirstOrDefault(x => x.ID == speakerID);
                if (speaker != null)
                {
                    return speaker.DisplayName;
                }
            }
            // An unknown ID or inputs of the wrong types give an empty string.
            return "";
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
