/*
 * Builds short, human-readable text lines for a sharing log and for individual data records.
 * GetPersonVersion tags a person with the program and build version. CreateDataLogText assembles
 * one sharing-log line from the entry's date, data-type label, a pull, push or sent/received
 * marker, its stored person-version text and optional extra text. CreateDataLog runs a chain of
 * type tests and hands the object to one per-type formatter; null and unmatched types give an
 * empty string. Most formatters return the record's DeleteLog when Deleted is true, and otherwise
 * a name, title, date or ID.
 */
using System;
using System.Globalization;
using System.Linq;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// A stateless static class: every method reads only its arguments and the program-wide
    /// constants, so calls can be made in any order.
    /// </summary>
    public static class DataLogCreator
    {
        /// <summary>
        /// Example: SharedPersonID 7 with no usable display name gives "pID: 7 | " followed by
        /// PROGRAM_VERSION, " #" and BUILD_VERSION.
        /// </summary>
        public static string GetPersonVersion(Models.JWSchedulerDataObject JWSchedulerDataObject)
        {
            var personVersion = GetPersonDisplayNameOrId(JWSchedulerDataObject, JWSchedulerDataObject.Settings.SharedPersonID);
            return personVersion + " | " + UI_Objects.ProgramConstants.PROGRAM_VERSION + " #" + UI_Objects.ProgramConstants.BUILD_VERSION;
        }
        /// <summary>
        /// Assembles the line in a fixed order: the date and type label, one marker, then " | " and
        /// PersonVersion, then optional free text on a new line. Example: PullPersonID 0,
        /// PushPersonID 0 and Sent true gives "&lt;local date/time&gt;: &lt;type label&gt; ==&gt;
        /// &lt;Sent text&gt; | &lt;PersonVersion&gt;".
        /// </summary>
        public static string CreateDataLogText(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.SharingLog1 sharingLog)
        {
            string dataLogText;

            // The stored date is converted to local time and shown in the current culture's short
            // date and short time ("g") pattern. The SharedDataType enum value is used as an index
            // into the label list, and ElementAtOrDefault returns the element type's default
            // instead of throwing when that index is past the end.
            dataLogText = sharingLog.Date.ToLocalTime().ToString("g", CultureInfo.CurrentCulture) + ": " + jWSchedulerDataObject.ProgramUI.SharedDataTypes.ElementAtOrDefault((int)sharingLog.SharedDataType);

            // A zero ID means no person is set. A pull is checked first, so when both PullPersonID
            // and PushPersonID are non-zero, only the pull is reported.
            if (sharingLog.PullPersonID != 0)
            {
                dataLogText += " !!! " + jWSchedulerDataObject.ProgramUI.PullDataLogMessage + " " + GetPersonDisplayNameOrId(jWSchedulerDataObject, sharingLog.PullPersonID);
            }
            else if (sharingLog.PushPersonID != 0)
            {
                // Only Push exactly true selects PushDataLogMessage; any other value falls through
                // to PushedDataMessage. Either way the pushing person's display name, or the
                // "pID:" fallback, is appended.
                dataLogText += " !!! " + (sharingLog.Push == true ? jWSchedulerDataObject.ProgramUI!.PushDataLogMessage : jWSchedulerDataObject.ProgramUI!.PushedDataMessage) + " " + GetPersonDisplayNameOrId(jWSchedulerDataObject, sharingLog.PushPersonID);
            }
            else
            {
                // This branch is reached only when neither a pull nor a push person is set, so the
                // line gets an arrow with the Sent or Received label and no " !!! " marker.
                // Anything other than Sent == true counts as received.
                dataLogText += sharingLog.Sent == true ? " ==> " + jWSchedulerDataObject.ProgramUI.Sent : " <== " + jWSchedulerDataObject.ProgramUI.Received;
            }

            // PersonVersion is taken as stored on the log entry, not recomputed, so it reflects
            // whoever wrote the entry.
            dataLogText += " | " + sharingLog.PersonVersion;

            // Extra text goes on its own line, and only when it has at least one non-whitespace
            // character; empty, null or blank text leaves the single-line form.
            if (string.IsNullOrWhiteSpace(sharingLog.SharingLogText) == false)
            {
                return dataLogText + Environment.NewLine + sharingLog.SharingLogText;
            }

            return dataLogText;
        }

        /// <summary>
        /// Shared by GetPersonVersion and the pull and push branches of CreateDataLogText. It never
        /// returns an empty result, even for an unknown person.
        /// </summary>
        private static string GetPersonDisplayNameOrId(Models.JWSchedulerDataObject data, int personId)
        {
            var displayName = data.GetPersonName(personId, UI_Objects.Enums.NameFormats.DisplayName);
            // An empty or whitespace-only name is treated the same as a missing one.
            if (string.IsNullOrWhiteSpace(displayName))
            {
                // The invariant culture keeps the digits stable across locales. Example: personId
                // 42 with no display name gives "pID: 42".
                return "pID: " + personId.ToString(CultureInfo.InvariantCulture);
            }

            return displayName;
        }

        /// <summary>
        /// Only some formatters need the data object, for lookups of person names, territory names
        /// or address text; the rest read the record alone.
        /// </summary>
        public static string CreateDataLog(Models.JWSchedulerDataObject jWSchedulerDataObject, Object? dataToLog)
        {
            // A null input gives an empty string before any type test runs.
            if (dataToLog == null)
            {
                return string.Empty;
            }

            // The tests run top to bottom and the first matching type wins. Reordering them
            // changes the result for any object that matches more than one test.
            if (dataToLog is Models.Congregation congregation)
            {
                return CreateDataLogCongregation(congregation);
            }

            if (dataToLog is Models.CongregationApp congregationApp)
            {
                return CreateDataLogCongregationApp(congregationApp);
            }

            if (dataToLog is Models.CongregationSchedule congregationSchedule)
            {
                return CreateDataLogCongregationSchedule(congregationSchedule);
            }

            if (dataToLog is Models.CongregationTerritory congregationTerritory)
            {
                return CreateDataLogCongregationTerritory(congregationTerritory);
            }

            if (dataToLog is Models.CongregationEvent congregationEvent)
            {
                return CreateDataLogCongregationEvent(congregationEvent);
            }

            if (dataToLog is Models.CongregationFieldServiceReport congregationFieldServiceReport)
            {
                return CreateDataLogCongregationFieldServiceReport(congregationFieldServiceReport);
            }

            if (dataToLog is Models.FieldServiceGroup fieldServiceGroup)
            {
                return CreateDataLogFieldServiceGroup(fieldServiceGroup);
            }

            if (dataToLog is Models.OtherGroup otherGroup)
            {
                return CreateDataLogOtherGroup(otherGroup);
            }

            if (dataToLog is Models.Family family)
            {
                return CreateDataLogFamily(family);
            }

            if (dataToLog is Models.Circuit circuit)
            {
                return CreateDataLogCircuit(circuit);
            }

            if (dataToLog is Models.PublicSpeakerCongregation publicSpeakerCongregation)
            {
                return CreateDataLogPublicSpeakerCongregation(publicSpeakerCongregation);
            }

            if (dataToLog is Models.PublicSpeakerRequest publicSpeakerRequest)
            {
                return CreateDataLogPublicSpeakerRequest(publicSpeakerRequest);
            }

            if (dataToLog is Models.Person person)
            {
                return CreateDataLogPerson(person);
            }

            if (dataToLog is Models.AwayPeriod awayPeriod)
            {
                return CreateDataLogAwayPeriod(awayPeriod);
            }

            if (dataToLog is Models.EmergencyContact emergencyContact)
            {
                return CreateDataLogEmergencyContact(jWSchedulerDataObject, emergencyContact);
            }

            if (dataToLog is Models.PublisherReport publisherReport)
            {
                return CreateDataLogPublisherReport(jWSchedulerDataObject, publisherReport);
            }

            if (dataToLog is Models.CLMSchedule clmSchedule)
            {
                return CreateDataLogCLMSchedule(clmSchedule);
            }

            if (dataToLog is Models.CLMAssignment clmAssignment)
            {
                return CreateDataLogCLMAssignment(jWSchedulerDataObject, clmAssignment);
            }

            if (dataToLog is Models.LocalNeed localNeed)
            {
                return CreateDataLogLocalNeed(localNeed);
            }

            if (dataToLog is Models.WeekendMeetingSchedule weekendMeetingSchedule)
            {
                return CreateDataLogWeekendMeetingSchedule(weekendMeetingSchedule);
            }

            if (dataToLog is Models.Assignment assignment)
            {
                return CreateDataLogAssignment(jWSchedulerDataObject, assignment);
            }

            if (dataToLog is Models.Duty duty)
            {
                return CreateDataLogDuty(duty);
            }

            if (dataToLog is Models.FieldServiceLocation fieldServiceLocation)
            {
                return CreateDataLogFieldServiceLocation(fieldServiceLocation);
            }

            if (dataToLog is Models.FieldServiceMeeting fieldServiceMeeting)
            {
                return CreateDataLogFieldServiceMeeting(fieldServiceMeeting);
            }

            if (dataToLog is Models.MaintenanceTaskCategory maintenanceTaskCategory)
            {
                return CreateDataLogMaintenanceTaskCategory(maintenanceTaskCategory);
            }

            if (dataToLog is Models.MaintenanceTask maintenanceTask)
            {
                return CreateDataLogMaintenanceTask(maintenanceTask);
            }

            if (dataToLog is Models.COVisitActivity coVisitActivity)
            {
                return CreateDataLogCOVisitActivity(coVisitActivity);
            }

            if (dataToLog is Models.Territory territory)
            {
                return CreateDataLogTerritory(jWSchedulerDataObject, territory);
            }

            if (dataToLog is Models.TerritoryAssignment territoryAssignment)
            {
                return CreateDataLogTerritoryAssignment(jWSchedulerDataObject, territoryAssignment);
            }

            if (dataToLog is Models.TerritoryAddress territoryAddress)
            {
                return CreateDataLogTerritoryAddress(jWSchedulerDataObject, territoryAddress);
            }

            if (dataToLog is Models.TerritoryAddressApartment territoryAddressApartment)
            {
                return CreateDataLogTerritoryAddressApartment(jWSchedulerDataObject, territoryAddressApartment);
            }

            if (dataToLog is Models.TerritoryCategory territoryCategory)
            {
                return CreateDataLogTerritoryCategory(territoryCategory);
            }

            if (dataToLog is Models.TerritoryCampaign territoryCampaign)
            {
                return CreateDataLogTerritoryCampaign(territoryCampaign);
            }

            if (dataToLog is Models.TerritoryLabel territoryLabel)
            {
                return CreateDataLogTerritoryLabel(territoryLabel);
            }

            if (dataToLog is Models.TerritoryArea territoryArea)
            {
                return CreateDataLogTerritoryArea(territoryArea);
            }

            if (dataToLog is Models.UserTask userTask)
            {
                return CreateDataLogUserTask(userTask);
            }

            // Any type not listed above yields an empty string rather than an exception.
            return string.Empty;
        }

        /// <summary>
        /// The four Congregation* ID formatters and the field service report formatter ignore
        /// Deleted and always describe the record by its ID.
        /// </summary>
        private static string CreateDataLogCongregation(Models.Congregation congregation)
        {
            return "ID: " + congregation.ID;
        }

        private static string CreateDataLogCongregationApp(Models.CongregationApp congregationApp)
        {
            return "ID: " + congregationApp.ID;
        }

        private static string CreateDataLogCongregationSchedule(Models.CongregationSchedule congregationSchedule)
        {
            return "ID: " + congregationSchedule.ID;
        }

        private static string CreateDataLogCongregationTerritory(Models.CongregationTerritory congregationTerritory)
        {
            return "ID: " + congregationTerritory.ID;
        }

        /// <summary>
        /// Deleted formatters return DeleteLog in place of the live description; the "!" only
        /// silences the nullable warning and adds no runtime check.
        /// </summary>
        private static string CreateDataLogCongregationEvent(Models.CongregationEvent congregationEvent)
        {
            return congregationEvent.Deleted == true ? congregationEvent.DeleteLog! : congregationEvent.Name;
        }

        private static string CreateDataLogCongregationFieldServiceReport(Models.CongregationFieldServiceReport congregationFieldServiceReport)
        {
            // The ID is returned directly with no "ID: " prefix, unlike the other
            // congregation-level records.
            return congregationFieldServiceReport.ID;
        }

        private static string CreateDataLogCircuit(Models.Circuit circuit)
        {
            return circuit.Deleted == true ? circuit.DeleteLog! : circuit.Name;
        }

        private static string CreateDataLogPublicSpeakerCongregation(Models.PublicSpeakerCongregation publicSpeakerCongregation)
        {
            return publicSpeakerCongregation.Deleted == true ? publicSpeakerCongregation.DeleteLog! : publicSpeakerCongregation.Name;
        }

        private static string CreateDataLogFieldServiceGroup(Models.FieldServiceGroup fieldServiceGroup)
        {
            return fieldServiceGroup.Deleted == true ? fieldServiceGroup.DeleteLog! : fieldServiceGroup.Name;
        }

        private static string CreateDataLogOtherGroup(Models.OtherGroup otherGroup)
        {
            return otherGroup.Deleted == true ? otherGroup.DeleteLog! : otherGroup.Name;
        }

        private static string CreateDataLogFamily(Models.Family family)
        {
            return family.Deleted == true ? family.DeleteLog! : family.Name;
        }

        private static string CreateDataLogPerson(Models.Person person)
        {
            // Person reads its own DisplayName property rather than looking the name up through
            // the data object.
            return person.Deleted == true ? person.DeleteLog! : person.DisplayName;
        }

        private static string CreateDataLogAwayPeriod(Models.AwayPeriod awayPeriod)
        {
            if (awayPeriod.Deleted == true)
            {
                return awayPeriod.DeleteLog!;
            }

            // Months are written with abbreviated month names in the current culture, so the same
            // record prints differently under another locale.
            var culture = CultureInfo.CurrentCulture;

            string fromMonth = awayPeriod.FromDate.ToString("MMM yyyy", culture);
            string toMonth = awayPeriod.ToDate.ToString("MMM yyyy", culture);

            // PersonID is printed as a raw number, not a name. The result is the ID, a space, then
            // the two "MMM yyyy" strings joined by "-".
            return awayPeriod.PersonID + " " + fromMonth + "-" + toMonth;
        }

        private static string CreateDataLogEmergencyContact(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.EmergencyContact emergencyContact)
        {
            // The person name comes straight from GetPersonName, without the "pID:" fallback of
            // GetPersonDisplayNameOrId, followed by a space and the contact's own name.
            return emergencyContact.Deleted == true ? emergencyContact.DeleteLog! : jWSchedulerDataObject.GetPersonName(emergencyContact.PersonID, UI_Objects.Enums.NameFormats.DisplayName) + " " + emergencyContact.Name;
        }

        private static string CreateDataLogPublisherReport(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.PublisherReport publisherReport)
        {
            if (publisherReport.Deleted == true)
            {
                return publisherReport.DeleteLog!;
            }

            var culture = CultureInfo.CurrentCulture;

            // The person name is looked up through the data object; only the month and year of
            // Date are shown, so reports for the same person in the same month read alike.
            string personName = jWSchedulerDataObject.GetPersonName(publisherReport.PersonID, UI_Objects.Enums.NameFormats.DisplayName);
            
            string month = publisherReport.Date.ToString("MMM yyyy", culture);
            return personName + " - " + month;
        }

        private static string CreateDataLogCLMSchedule(Models.CLMSchedule clmSchedule)
        {
            if (clmSchedule.Deleted == true)
            {
                return clmSchedule.DeleteLog!;
            }

            var culture = CultureInfo.CurrentCulture;

            // "d" is the current culture's short date pattern, so only the date part is shown.
            string dataLog = clmSchedule.Date.ToString("d", culture);

            // A LanguageGroupID of -2 leaves the suffix off; any other value is appended. Example:
            // 3 gives "<date> Language Group ID: 3".
            if (clmSchedule.LanguageGroupID != -2)
            {
                dataLog += $" Language Group ID: {clmSchedule.LanguageGroupID}";
            }

            return dataLog;
        }

        private static string CreateDataLogCLMAssignment(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.CLMAssignment clmAssignment)
        {
            if (clmAssignment.Deleted == true)
            {
                return clmAssignment.DeleteLog!;
            }

            var culture = CultureInfo.CurrentCulture;

            string date = clmAssignment.Date.ToString("d", culture);
            string personName = jWSchedulerDataObject.GetPersonName(clmAssignment.PersonID, UI_Objects.Enums.NameFormats.DisplayName);
            // Produces "date - part type - person name"; PartType is written with its default
            // string form.
            string dataLog = $"{date} - {clmAssignment.PartType} - {personName}";

            // Same -2 rule as the schedule formatter above.
            if (clmAssignment.LanguageGroupID != -2)
            {
                dataLog += $" Language Group ID: {clmAssignment.LanguageGroupID}";
            }

            return dataLog;
        }

        private static string CreateDataLogLocalNeed(Models.LocalNeed localNeed)
        {
            return localNeed.Deleted == true ? localNeed.DeleteLog! : localNeed.Title;
        }

        private static string CreateDataLogWeekendMeetingSchedule(Models.WeekendMeetingSchedule weekendMeetingSchedule)
        {
            // No Deleted check here: the short date is returned even for a deleted record.
            return weekendMeetingSchedule.Date.ToString("d", CultureInfo.CurrentCulture);
        }

        private static string CreateDataLogAssignment(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.Assignment assignment)
        {
            if (assignment.Deleted == true)
            {
                return assignment.DeleteLog!;
            }

            string date = assignment.Date.ToString("d", CultureInfo.CurrentCulture);
            string personName = jWSchedulerDataObject.GetPersonName(assignment.PersonID, UI_Objects.Enums.NameFormats.DisplayName);

            // Same date, type and person-name layout as the CLM assignment, without a
            // language-group suffix.
            return $"{date} - {assignment.Type} - {personName}";
        }

        private static string CreateDataLogPublicSpeakerRequest(Models.PublicSpeakerRequest publicSpeakerRequest)
        {
            if (publicSpeakerRequest.Deleted == true)
            {
                return publicSpeakerRequest.DeleteLog!;
            }

            // A null RequestLog becomes empty, so the length check below never sees null.
            string requestLog = publicSpeakerRequest.RequestLog ?? string.Empty;
            // Text is capped at 25 characters. Example: a 40-character log keeps its first 25, and
            // a 10-character log is returned whole.
            if (requestLog.Length > 25)
            {
                requestLog = requestLog.Substring(0, 25);
            }

            return requestLog;
        }

        private static string CreateDataLogFieldServiceLocation(Models.FieldServiceLocation fieldServiceLocation)
        {
            return fieldServiceLocation.Deleted == true ? fieldServiceLocation.DeleteLog! : fieldServiceLocation.Name;
        }

        private static string CreateDataLogFieldServiceMeeting(Models.FieldServiceMeeting fieldServiceMeeting)
        {
            // A meeting is described only by its short date, in the current culture.
            return fieldServiceMeeting.Deleted == true ? fieldServiceMeeting.DeleteLog! : fieldServiceMeeting.Date.ToString("d", CultureInfo.CurrentCulture);
        }

        private static string CreateDataLogDuty(Models.Duty duty)
        {
            // Date is interpolated without a format string, so it uses its default ToString form
            // in the current culture, not the short "d" pattern used elsewhere.
            return duty.Deleted == true ? duty.DeleteLog! : $"{duty.Date} - {duty.Type}";
        }

        private static string CreateDataLogMaintenanceTaskCategory(Models.MaintenanceTaskCategory maintenanceTaskCategory)
        {
            return maintenanceTaskCategory.Deleted == true ? maintenanceTaskCategory.DeleteLog! : maintenanceTaskCategory.Name;
        }

        private static string CreateDataLogMaintenanceTask(Models.MaintenanceTask maintenanceTask)
        {
            return maintenanceTask.Deleted == true ? maintenanceTask.DeleteLog! : maintenanceTask.Name;
        }

        private static string CreateDataLogCOVisitActivity(Models.COVisitActivity coVisitActivity)
        {
            // Produces the short date, " - " and the activity Type.
            return coVisitActivity.Deleted == true ? coVisitActivity.DeleteLog! : $"{coVisitActivity.Date.ToString("d", CultureInfo.CurrentCulture)} - {coVisitActivity.Type}";
        }

        private static string CreateDataLogTerritory(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.Territory territory)
        {
            // This call passes the territory object itself with a zero ID, while the assignment,
            // address and apartment formatters pass only a TerritoryID and null.
            return territory.Deleted == true ? territory.DeleteLog! : jWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
        }

        private static string CreateDataLogTerritoryAssignment(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.TerritoryAssignment territoryAssignment)
        {
            if (territoryAssignment.Deleted == true)
            {
                return territoryAssignment.DeleteLog!;
            }

            // The territory is identified only by TerritoryID; the data object supplies its code
            // and name.
            string territoryCodeAndName = jWSchedulerDataObject.GetTerritoryCodeAndName(territoryAssignment.TerritoryID, null);

            // A null DateAssigned or DateCompleted becomes null through "?.", and string
            // concatenation treats it as empty. The separators remain, so an open assignment ends
            // in " - ".
            return territoryCodeAndName + " - " + territoryAssignment.DateAssigned?.ToString("d", CultureInfo.CurrentCulture) + " - " + territoryAssignment.DateCompleted?.ToString("d", CultureInfo.CurrentCulture);
        }

        private static string CreateDataLogTerritoryAddress(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.TerritoryAddress territoryAddress)
        {
            // Produces the territory code and name, " - ", then the address's own LogAddress text.
            return territoryAddress.Deleted == true ? territoryAddress.DeleteLog! : jWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddress.TerritoryID, null) + " - " + territoryAddress.LogAddress;
        }

        private static string CreateDataLogTerritoryAddressApartment(Models.JWSchedulerDataObject jWSchedulerDataObject, Models.TerritoryAddressApartment territoryAddressApartment)
        {
            if (territoryAddressApartment.Deleted == true)
            {
                return territoryAddressApartment.DeleteLog!;
            }

            // An apartment names its territory and its parent address by ID, so both are looked up
            // through the data object.
            string territoryCodeAndName = jWSchedulerDataObject.GetTerritoryCodeAndName(territoryAddressApartment.TerritoryID, null);
            // The parent address text is resolved from TerritoryAddressID, then the apartment
            // Number is appended after " - ".
            string log = jWSchedulerDataObject.GetTerritoryAddressLogDisplay(territoryAddressApartment.TerritoryAddressID) + " - " + territoryAddressApartment.Number;
            return territoryCodeAndName + " - " + log;
        }

        private static string CreateDataLogTerritoryCategory(Models.TerritoryCategory territoryCategory)
        {
            return territoryCategory.Deleted == true ? territoryCategory.DeleteLog! : territoryCategory.Name;
        }

        private static string CreateDataLogTerritoryCampaign(Models.TerritoryCampaign territoryCampaign)
        {
            return territoryCampaign.Deleted == true ? territoryCampaign.DeleteLog! : territoryCampaign.Name;
        }

        private static string CreateDataLogTerritoryLabel(Models.TerritoryLabel territoryLabel)
        {
            // Labels are described by their Text, not a Name.
            return territoryLabel.Deleted == true ? territoryLabel.DeleteLog! : territoryLabel.Text;
        }

        private static string CreateDataLogTerritoryArea(Models.TerritoryArea territoryArea)
        {
            return territoryArea.Deleted == true ? territoryArea.DeleteLog! : territoryArea.Name;
        }

        private static string CreateDataLogUserTask(Models.UserTask userTask)
        {
            // User tasks follow the same pattern: DeleteLog when Deleted is true, otherwise Name.
            return userTask.Deleted == true ? userTask.DeleteLog! : userTask.Name;
        }
    }
}
