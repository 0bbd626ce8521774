/*
 * Resolves who holds a territory into display text by asking the data object for the assigned
 * person and field service group IDs. A person ID of -2 shows the CircuitOverseer text, a positive
 * person ID that person's display name, a positive group ID the group name, and otherwise the
 * public speaker congregation name.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Windows.Data;

namespace JW_Scheduler.Helpers
{
    public class TerritoryAssignmentNameConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is int && values[1] is JWSchedulerDataObject)
            {
                int territoryID = (int)values[0];
                JWSchedulerDataObject dataObject = (JWSchedulerDataObject)values[1];

                // Both IDs are fetched up front; a person assignment takes precedence over a group
                // assignment.
                int personID = dataObject.GetTerritoryAssignedPersonID(territoryID);
                int fsgID = dataObject.GetTerritoryAssignedFieldServiceGroupID(territoryID);

                if (personID == -2)
                {
                    return dataObject.ProgramUI.CircuitOverseer;
                }
                else if (personID > 0)
                {
                    return dataObject.GetPersonName(personID, NameFormats.DisplayName, "", false);
                }
                else if (fsgID > 0)
                {
                    return dataObject.GetFieldServiceGroupName(fsgID);
                }
                else
                {
                    // This fallback also runs when neither ID is positive, so the text then
                    // depends on GetPublicSpeakerCongregationName.
                    string speakerCongregationID = dataObject.GetTerritoryAssignedPublicSpeakerCongregationID(territoryID);
                    return dataObject.GetPublicSpeakerCongregationName(speakerCongregationID, null);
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
