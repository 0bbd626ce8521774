/*
 * A multi-binding converter that reports whether a local speaker has an away public talk on the
 * weekend shown. It expects the speaker, the weekend schedule row and the data object, in that
 * order.
 */
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class HasAwayTalkConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is Models.Person && values[1] is Models.DisplayWeekendSchedule dws && values[2] is Models.JWSchedulerDataObject dataObject)
            {
                Models.Person speaker = values[0] as Models.Person;

                if (speaker != null && dws != null && dataObject != null)
                {
                    // True only when the speaker belongs to the home congregation and some
                    // assignment matches his person ID, the same calendar date (time of day
                    // ignored) and the away public talk type.
                    if (speaker.CongregationID == dataObject.Congregation.ID && dataObject.AssignmentsList.Any(x => x.PersonID == speaker.PersonID && x.Date.Date == dws.Date.Date && x.Type == AssignmentTypes.AwayPublicTalk))
                    {
                        return true;
                    }
                }
            }
            // Any wrong or missing input yields false, never an unset value.
            return false;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
