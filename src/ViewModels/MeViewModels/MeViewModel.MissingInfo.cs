/*
 * Builds the dashboard lists of persons and publishers who lack information, emergency contacts or
 * reports, for the whole congregation or for the user's own field service group. Each list fills
 * six numbered slots for navigation plus six display texts and a count text. The secretary list
 * and the group list run the same steps on different sets of persons, and both share
 * GetPersonsDisplays and HasEmergencyContactsMissing. The report list is filled one slot at a time
 * as publishers are found, so it clears every slot first. RefreshStatusDisplay is meant to follow
 * these Set methods so that the view rereads what they wrote.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    internal partial class MeViewModel : ObservableObject
    {
        /// <summary>
        /// The status properties are plain properties set by the Set...Status methods: tell the view that all of them changed.
        /// </summary>
        private void RefreshStatusDisplay()
        {
            // Call this after the Set... methods have run; before it, bindings keep showing the
            // values from the previous pass.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Secretary: the first six persons with missing personal information (the fields chosen in the settings)
        /// and the first six with missing emergency contacts.
        /// </summary>
        private void SetSecretaryMissingInfo()
        {
            // Sorting by FullNameReverse fixes which persons land in the six slots, and in what
            // order, for both lists below.
            var persons = JWSchedulerDataObject.PersonsListHere.OrderBy(x => x.FullNameReverse).ToList();

            // A non-blank text from GetMissingPersonInformation counts as missing information.
            // ToList is needed so the result can be counted and indexed.
            var missingInfo = persons.Where(x => !string.IsNullOrWhiteSpace(HelperMethods.GetMissingPersonInformation(JWSchedulerDataObject, x))).ToList();
            // ElementAtOrDefault gives null past the end of the list, so with two persons found,
            // slots 3 to 6 become null and their links empty.
            SecretaryMissingContactInfoPerson1 = missingInfo.ElementAtOrDefault(0);
            SecretaryMissingContactInfoPerson2 = missingInfo.ElementAtOrDefault(1);
            SecretaryMissingContactInfoPerson3 = missingInfo.ElementAtOrDefault(2);
            SecretaryMissingContactInfoPerson4 = missingInfo.ElementAtOrDefault(3);
            SecretaryMissingContactInfoPerson5 = missingInfo.ElementAtOrDefault(4);
            SecretaryMissingContactInfoPerson6 = missingInfo.ElementAtOrDefault(5);
            // GetPersonsDisplays always returns six entries, so indices 0 to 5 are in range even
            // when the list is shorter.
            var displays = GetPersonsDisplays(missingInfo);
            SecretaryMissingContactInfoPerson1Display = displays[0];
            SecretaryMissingContactInfoPerson2Display = displays[1];
            SecretaryMissingContactInfoPerson3Display = displays[2];
            SecretaryMissingContactInfoPerson4Display = displays[3];
            SecretaryMissingContactInfoPerson5Display = displays[4];
            SecretaryMissingContactInfoPerson6Display = displays[5];
            // The count covers every person found, not only the six shown. For example, 9 persons
            // gives "9 " followed by the text, and none gives "", which leaves the line blank.
            SecretaryMissingContactInfoDisplay = missingInfo.Count > 0 ? missingInfo.Count + " " + JWSchedulerDataObject.ProgramUI.PersonsMissingInformation : "";

            // This check is separate from the one above, so the same person can appear in both
            // lists.
            var missingEmergencyContacts = persons.Where(x => HasEmergencyContactsMissing(x)).ToList();
            SecretaryMissingEmergencyContactsPerson1 = missingEmergencyContacts.ElementAtOrDefault(0);
            SecretaryMissingEmergencyContactsPerson2 = missingEmergencyContacts.ElementAtOrDefault(1);
            SecretaryMissingEmergencyContactsPerson3 = missingEmergencyContacts.ElementAtOrDefault(2);
            SecretaryMissingEmergencyContactsPerson4 = missingEmergencyContacts.ElementAtOrDefault(3);
            SecretaryMissingEmergencyContactsPerson5 = missingEmergencyContacts.ElementAtOrDefault(4);
            SecretaryMissingEmergencyContactsPerson6 = missingEmergencyContacts.ElementAtOrDefault(5);
            displays = GetPersonsDisplays(missingEmergencyContacts);
            SecretaryMissingEmergencyContactsPerson1Display = displays[0];
            SecretaryMissingEmergencyContactsPerson2Display = displays[1];
            SecretaryMissingEmergencyContactsPerson3Display = displays[2];
            SecretaryMissingEmergencyContactsPerson4Display = displays[3];
            SecretaryMissingEmergencyContactsPerson5Display = displays[4];
            SecretaryMissingEmergencyContactsPerson6Display = displays[5];
            SecretaryMissingEmergencyContactsDisplay = missingEmergencyContacts.Count > 0 ? missingEmergencyContacts.Count + " " + JWSchedulerDataObject.ProgramUI.EmergencyContactsMissing : "";
        }

        /// <summary>
        /// Group overseer or assistant: the first six publishers of my field service group with missing reports
        /// (as the secretary's list, GetMissingReports), each with the first missing month to open in the publisher record.
        /// </summary>
        private void SetFieldServiceGroupReportsMissing()
        {
            // Every slot is blanked first because the method may return early and fills only as
            // many slots as publishers it finds; without this, values from an earlier run would
            // stay.
            FieldServiceGroupMissingReportPerson1 = FieldServiceGroupMissingReportPerson2 = FieldServiceGroupMissingReportPerson3 = FieldServiceGroupMissingReportPerson4 = FieldServiceGroupMissingReportPerson5 = FieldServiceGroupMissingReportPerson6 = null;
            FieldServiceGroupMissingReportPerson1Display = FieldServiceGroupMissingReportPerson2Display = FieldServiceGroupMissingReportPerson3Display = FieldServiceGroupMissingReportPerson4Display = FieldServiceGroupMissingReportPerson5Display = FieldServiceGroupMissingReportPerson6Display = "";
            FieldServiceGroupMissingReportsDisplay = "";

            // With no user or no group, all slots and the total stay blank.
            if (Me == null || Me.FieldServiceGroupID <= 0) return;

            var missingReportsCount = 0;
            var publishersCount = 0;
            // The first day of the current month at midnight; GetMissingReports receives it as the
            // month to measure against.
            var thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            // Here PersonsListActive is used, with no name ordering, so the slots follow the
            // list's own order.
            foreach (var person in JWSchedulerDataObject.PersonsListActive.Where(x => x.FieldServiceGroupID == Me.FieldServiceGroupID))
            {
                var missingReports = GetMissingReports(person, thisMonth);
                // Publishers with nothing missing take no slot and do not advance publishersCount.
                if (missingReports.Count == 0) continue;

                // Both totals also count publishers past the sixth, who get no slot of their own.
                missingReportsCount += missingReports.Count;
                publishersCount++;

                // The text is the name, then up to three months as yyyy-MM, each followed by a
                // space.
                var personMissingReportsDisplay = person.DisplayName + " ";
                foreach (var missingReport in missingReports.Take(3))
                {
                    personMissingReportsDisplay += missingReport.Date.ToString("yyyy-MM") + " ";
                }
                // Removes the space left after the last month before the closing mark is added.
                personMissingReportsDisplay = personMissingReportsDisplay.TrimEnd(' ', ',');
                // Five missing months gives the name, three months and "...; ". Two months give
                // the name, both months and ";".
                if (missingReports.Count > 3) { personMissingReportsDisplay += "...; "; } else { personMissingReportsDisplay += ";"; }

                // The link opens the publisher record at the date of the first entry in the
                // returned list.
                var navigate = new NavigatePublisherRecordViewObject { ReportMissingPerson = person.PersonID, ReportMissingDate = missingReports.First().Date };
                // publishersCount picks the slot. The seventh publisher only appends "..." to slot
                // 6, and later ones change no slot.
                if (publishersCount == 1) { FieldServiceGroupMissingReportPerson1 = navigate; FieldServiceGroupMissingReportPerson1Display = personMissingReportsDisplay; }
                else if (publishersCount == 2) { FieldServiceGroupMissingReportPerson2 = navigate; FieldServiceGroupMissingReportPerson2Display = personMissingReportsDisplay; }
                else if (publishersCount == 3) { FieldServiceGroupMissingReportPerson3 = navigate; FieldServiceGroupMissingReportPerson3Display = personMissingReportsDisplay; }
                else if (publishersCount == 4) { FieldServiceGroupMissingReportPerson4 = navigate; FieldServiceGroupMissingReportPerson4Display = personMissingReportsDisplay; }
                else if (publishersCount == 5) { FieldServiceGroupMissingReportPerson5 = navigate; FieldServiceGroupMissingReportPerson5Display = personMissingReportsDisplay; }
                else if (publishersCount == 6) { FieldServiceGroupMissingReportPerson6 = navigate; FieldServiceGroupMissingReportPerson6Display = personMissingReportsDisplay; }
                else if (publishersCount == 7) { FieldServiceGroupMissingReportPerson6Display += "..."; }
            }

            // The total appears only when something is missing, joined with the program's
            // SPACECHAR.
            if (missingReportsCount > 0)
            {
                FieldServiceGroupMissingReportsDisplay = missingReportsCount + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.MissingReports;
            }
        }

        /// <summary>
        /// Group overseer or assistant: as SetSecretaryMissingInfo, for the persons of my field service group.
        /// </summary>
        private void SetFieldServiceGroupMissingInfo()
        {
            // With no user or group, an empty list runs through the same steps, so every slot and
            // count is reset to null or "".
            var persons = Me == null || Me.FieldServiceGroupID <= 0
                ? new List<Person>()
                : JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == Me.FieldServiceGroupID).OrderBy(x => x.FullNameReverse).ToList();

            // Same rule as the secretary list, applied to the group's persons from PersonsListHere
            // sorted by FullNameReverse.
            var missingInfo = persons.Where(x => !string.IsNullOrWhiteSpace(HelperMethods.GetMissingPersonInformation(JWSchedulerDataObject, x))).ToList();
            FieldServiceGroupMissingContactInfoPerson1 = missingInfo.ElementAtOrDefault(0);
            FieldServiceGroupMissingContactInfoPerson2 = missingInfo.ElementAtOrDefault(1);
            FieldServiceGroupMissingContactInfoPerson3 = missingInfo.ElementAtOrDefault(2);
            FieldServiceGroupMissingContactInfoPerson4 = missingInfo.ElementAtOrDefault(3);
            FieldServiceGroupMissingContactInfoPerson5 = missingInfo.ElementAtOrDefault(4);
            FieldServiceGroupMissingContactInfoPerson6 = missingInfo.ElementAtOrDefault(5);
            var displays = GetPersonsDisplays(missingInfo);
            FieldServiceGroupMissingContactInfoPerson1Display = displays[0];
            FieldServiceGroupMissingContactInfoPerson2Display = displays[1];
            FieldServiceGroupMissingContactInfoPerson3Display = displays[2];
            FieldServiceGroupMissingContactInfoPerson4Display = displays[3];
            FieldServiceGroupMissingContactInfoPerson5Display = displays[4];
            FieldServiceGroupMissingContactInfoPerson6Display = displays[5];
            // The count is that of the whole group list, not capped at six.
            FieldServiceGroupMissingContactInfoDisplay = missingInfo.Count > 0 ? missingInfo.Count + " " + JWSchedulerDataObject.ProgramUI.PersonsMissingInformation : "";

            // A group member can appear here and in the missing-information list at the same time.
            var missingEmergencyContacts = persons.Where(x => HasEmergencyContactsMissing(x)).ToList();
            FieldServiceGroupMissingEmergencyContactsPerson1 = missingEmergencyContacts.ElementAtOrDefault(0);
            FieldServiceGroupMissingEmergencyContactsPerson2 = missingEmergencyContacts.ElementAtOrDefault(1);
            FieldServiceGroupMissingEmergencyContactsPerson3 = missingEmergencyContacts.ElementAtOrDefault(2);
            FieldServiceGroupMissingEmergencyContactsPerson4 = missingEmergencyContacts.ElementAtOrDefault(3);
            FieldServiceGroupMissingEmergencyContactsPerson5 = missingEmergencyContacts.ElementAtOrDefault(4);
            FieldServiceGroupMissingEmergencyContactsPerson6 = missingEmergencyContacts.ElementAtOrDefault(5);
            displays = GetPersonsDisplays(missingEmergencyContacts);
            FieldServiceGroupMissingEmergencyContactsPerson1Display = displays[0];
            FieldServiceGroupMissingEmergencyContactsPerson2Display = displays[1];
            FieldServiceGroupMissingEmergencyContactsPerson3Display = displays[2];
            FieldServiceGroupMissingEmergencyContactsPerson4Display = displays[3];
            FieldServiceGroupMissingEmergencyContactsPerson5Display = displays[4];
            FieldServiceGroupMissingEmergencyContactsPerson6Display = displays[5];
            FieldServiceGroupMissingEmergencyContactsDisplay = missingEmergencyContacts.Count > 0 ? missingEmergencyContacts.Count + " " + JWSchedulerDataObject.ProgramUI.EmergencyContactsMissing : "";
        }

        /// <summary>
        /// Gathers the person's own rows from EmergencyContactsList by PersonID and lets the helper
        /// judge them. A non-blank answer means something is missing, and a person with no rows
        /// passes an empty list.
        /// </summary>
        private bool HasEmergencyContactsMissing(Person person)
        {
            return !string.IsNullOrWhiteSpace(HelperMethods.GetEmergencyContactsMissing(JWSchedulerDataObject, JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == person.PersonID).ToList()));
        }

        /// <summary>
        /// Six display texts in the pattern of the other lists: the first name alone, the next ones after a space,
        /// "..." after the sixth when there are more.
        /// </summary>
        private static string[] GetPersonsDisplays(List<Person> persons)
        {
            // The array is always six long so that callers can index 0 to 5 without checks.
            var displays = new string[6];
            for (var i = 0; i < 6; i++)
            {
                var person = persons.ElementAtOrDefault(i);
                // Empty slots get "". The first name has no leading space and each later one has
                // one, so the six texts read as one line when placed side by side.
                displays[i] = person == null ? "" : (i == 0 ? "" : " ") + person.DisplayName;
            }
            // For example, eight persons fill all six slots and the sixth text ends with "...".
            if (persons.Count > 6) displays[5] += "...";
            return displays;
        }
    }
}
