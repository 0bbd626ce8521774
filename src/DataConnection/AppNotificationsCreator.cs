/*
 * Builds the batch of push notifications for the app, one entry per recipient device, from the
 * congregation data held in a single data object. The one method runs a fixed sequence of
 * sections: events, information board, congregation duties, midweek meeting parts, assignments,
 * personal and group duties, public witnessing reservations and territories. Each section is gated
 * on its entry in the send summary. Each section joins item titles into newline-separated
 * descriptions, picks recipients by notification preference and group membership, then adds a
 * Notification for each of their devices. All sections share one output collection, so the
 * per-device cap counts earlier sections' entries, and section order decides which survive once a
 * device's cap is reached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Holds only the builder method and no fields, so every input comes from the data object
    /// passed in.
    /// </summary>
    public static class AppNotificationsCreator
    {

        /// <summary>
        /// Returns a new collection on each call. It is empty when no section is selected or when
        /// no item, recipient or device qualifies. The argument and the lists it exposes are
        /// enumerated without null checks. The data object's shared Random is advanced once for
        /// each message built.
        /// </summary>
        public static ObservableCollection<Models.Notification> CreateNotifications(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // Every section below adds to this collection. The per-device cap counts the entries
            // already in here, so anything added earlier uses up a device's quota for later
            // sections.
            ObservableCollection<Models.Notification> returnCollection = new ObservableCollection<Models.Notification>();

            #region Congregation Events

            // Section gate: runs only when the send summary has an event entry that is both
            // selected and has a positive count. Each later section uses the same gate with its
            // own type, so an unselected type produces nothing even if its items have SendToApp
            // set.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.CongregationEvent))
            {
                // from all
                string eventsForAllNames = "";
                // Congregation-wide events are those with field service group 0 and no positive
                // other-group ID; group-bound events go to the next two blocks instead. Deleted
                // events and ones not flagged for the app are left out.
                foreach (CongregationEvent congregationEvent in JWSchedulerDataObject.CongregationEventsList.Where(x => x.SendToApp && !x.Deleted && x.FieldServiceGroupID == 0 && !(x.OtherGroupID > 0)))
                {
                    eventsForAllNames += congregationEvent.Name + Environment.NewLine;
                }
                // Each name was followed by a newline, so trimming drops the trailing separator:
                // names A and B give "A", newline, "B" rather than ending in an empty line. Any
                // newline characters at the end of the last name itself are stripped too.
                eventsForAllNames = eventsForAllNames.TrimEnd('\r', '\n');

                // Skips the broadcast when no event qualified or every qualifying name was blank,
                // so no empty notification is queued.
                if (!string.IsNullOrWhiteSpace(eventsForAllNames))
                {
                    // One ID per message, shared by every person and device that receives it.
                    // Next(1000, 9999) excludes the upper bound, so IDs fall in 1000 to 9998, and
                    // two separate messages may draw the same value.
                    int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                    // Every app user opted into information-board and event notifications gets the
                    // congregation-wide list, whatever their group.
                    foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsInformationBoardAndEvents).ToList())
                    {
                        // Devices link to persons by PersonID. A person with no device gets
                        // nothing, and one with several devices gets a copy on each.
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            // Per-device cap: counts entries already queued for this token across
                            // all sections and skips the add once MAX_NOTIFICATIONS_PER_DEVICE is
                            // reached. With a cap of 3, a device already holding three entries
                            // gets nothing more from any later section. Devices that share a token
                            // also share one quota.
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.CongregationEvents,
                                    Description = eventsForAllNames,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }

                // events by FS groups
                Dictionary<int, string> fieldServiceGroupIDsWithEvents = new Dictionary<int, string>();
                // Events for a field service group are merged into one description per group ID.
                // This filter does not look at OtherGroupID, so an event carrying both IDs is also
                // listed in the other-group block below.
                foreach (CongregationEvent congregationEvent in JWSchedulerDataObject.CongregationEventsList.Where(x => x.SendToApp && !x.Deleted && x.FieldServiceGroupID > 0))
                {
                    // Either appends to the group's existing text or starts it. Every entry stays
                    // newline-terminated until the trim that follows the loop.
                    if (fieldServiceGroupIDsWithEvents.ContainsKey(congregationEvent.FieldServiceGroupID))
                    {
                        fieldServiceGroupIDsWithEvents[congregationEvent.FieldServiceGroupID] += congregationEvent.Name + Environment.NewLine;
                    }
                    else
                    {
                        fieldServiceGroupIDsWithEvents.Add(congregationEvent.FieldServiceGroupID, congregationEvent.Name + Environment.NewLine);
                    }
                }
                // Replaces the dictionary with a copy whose values have their trailing newline
                // removed, as done for the congregation-wide list.
                fieldServiceGroupIDsWithEvents = fieldServiceGroupIDsWithEvents.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                // Each group draws its own ID, and only that group's members receive its text.
                foreach (KeyValuePair<int, string> fieldServiceGroupIDWithEvent in fieldServiceGroupIDsWithEvents)
                {
                    int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                    // Recipients are opted-in persons whose FieldServiceGroupID equals the key. A
                    // group with no such person yields no notification, though its ID was already
                    // drawn.
                    foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsInformationBoardAndEvents && x.FieldServiceGroupID == fieldServiceGroupIDWithEvent.Key))
                    {
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.CongregationEvents,
                                    Description = fieldServiceGroupIDWithEvent.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }

                // events by other groups
                Dictionary<int, string> otherGroupIDsWithEvents = new Dictionary<int, string>();

                // Same grouping, keyed by OtherGroupID. Here FieldServiceGroupID is not checked.
                foreach (CongregationEvent congregationEvent in JWSchedulerDataObject.CongregationEventsList.Where(x => x.SendToApp && !x.Deleted && x.OtherGroupID > 0))
                {
                    if (otherGroupIDsWithEvents.ContainsKey(congregationEvent.OtherGroupID))
                    {
                        otherGroupIDsWithEvents[congregationEvent.OtherGroupID] += congregationEvent.Name + Environment.NewLine;
                    }
                    else
                    {
                        otherGroupIDsWithEvents.Add(congregationEvent.OtherGroupID, congregationEvent.Name + Environment.NewLine);
                    }
                }
                otherGroupIDsWithEvents = otherGroupIDsWithEvents.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                foreach (KeyValuePair<int, string> otherGroupIDWithEvent in otherGroupIDsWithEvents)
                {
                    // Group IDs with no matching OtherGroup are skipped entirely, without drawing
                    // an ID.
                    OtherGroup otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == otherGroupIDWithEvent.Key);
                    if (otherGroup != null)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        // Membership is tested by looking up the person's ID property in
                        // PersonsInGroup, while devices below are still matched on PersonID.
                        foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsInformationBoardAndEvents && otherGroup.PersonsInGroup.Contains(x.ID)))
                        {
                            foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                            {
                                if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                                {
                                    returnCollection.Add(new Models.Notification
                                    {
                                        ID = randomNumber,
                                        Title = JWSchedulerDataObject.CongregationLanguageUI.CongregationEvents,
                                        Description = otherGroupIDWithEvent.Value,
                                        PersonName = person.DisplayName,
                                        DeviceName = device.Name,
                                        DeviceToken = device.Token
                                    });
                                }
                            }
                        }
                    }
                }

            }
            #endregion

            #region Information Board

            // Information-board section: announcements and documents each become one
            // congregation-wide message. Both go to persons opted into information-board and event
            // notifications.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.InformationBoard))
            {
                // announcements
                string announcementTitles = "";
                // An announcement qualifies only when it is flagged for the app and for
                // notification, is not deleted, and has a DisplayAfterDate strictly before the
                // current local time. One dated in the future stays silent until a run after that
                // moment.
                foreach (CongregationAnnouncement congregationAnnouncement in JWSchedulerDataObject.CongregationAnnouncementsList.Where(x =>
                    x.SendToApp && x.SendNotification && !x.Deleted && x.DisplayAfterDate < DateTime.Now))
                {
                    announcementTitles += congregationAnnouncement.Title + Environment.NewLine;
                }
                announcementTitles = announcementTitles.TrimEnd('\r', '\n');

                if (!string.IsNullOrWhiteSpace(announcementTitles))
                {
                    // Announcements and documents draw separate IDs, so a person who receives both
                    // gets two distinct messages.
                    int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                    foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsInformationBoardAndEvents).ToList())
                    {
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.CongregationAnnouncements,
                                    Description = announcementTitles,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }


                // documents
                string documentTitles = "";
                // Documents must meet the same four conditions as announcements, and the document
                // title goes in the list.
                foreach (CongregationDocument congregationDocument in JWSchedulerDataObject.CongregationDocumentsList.Where(x =>
                    x.SendToApp && x.SendNotification && !x.Deleted && x.DisplayAfterDate < DateTime.Now))
                {
                    documentTitles += congregationDocument.Title + Environment.NewLine;
                }
                documentTitles = documentTitles.TrimEnd('\r', '\n');

                if (!string.IsNullOrWhiteSpace(documentTitles))
                {
                    // The document message is queued after the announcements one, so on a device
                    // close to its cap the announcements are kept first.
                    int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                    foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsInformationBoardAndEvents).ToList())
                    {
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.CongregationDocuments,
                                    Description = documentTitles,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }
            }

            #endregion

            #region Congregation Duties

            // Congregation duties: one list of duties assigned to the whole congregation, sent to
            // every person opted into assignment and duty notifications. This reads DutiesList,
            // whereas the personal and group duty blocks further down read Duties.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.CongregationDuty))
            {
                string dutyTitles = "";
                // Deleted duties are not filtered out here; they stay in the list and are reported
                // as changed.
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.SendToApp && x.AssignTo == ScheduleAssignToTypes.Congregation))
                {
                    // A duty dated on a Monday is mapped to the midweek meeting. Any other
                    // weekday, not only Saturday, goes through the weekend conversion.
                    DateTime date = duty.Date.DayOfWeek == DayOfWeek.Monday ?
                        duty.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject) :
                        duty.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                    // The title is the meeting day (time dropped through .Date) in the configured
                    // short date format, then a space, then the duty name in the congregation
                    // language.
                    string title = date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty);
                    if (duty.Deleted)
                    {
                        // For a deleted duty the title becomes the text before the first " - " in
                        // DeleteLog, followed by the uppercased Changed label. A log of "X - Y -
                        // Z" yields "X" plus the label, and a log with no separator is used whole.
                        // The date and name computed above are discarded in this case.
                        title = duty.DeleteLog.Split(new[] { " - " }, StringSplitOptions.None).FirstOrDefault() + " " + JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    dutyTitles += title + Environment.NewLine;
                }
                dutyTitles = dutyTitles.TrimEnd('\r', '\n');

                if (!string.IsNullOrWhiteSpace(dutyTitles))
                {
                    int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                    // Every person opted into assignment and duty notifications gets the same full
                    // congregation-wide list.
                    foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsAssignmentsAndDuties).ToList())
                    {
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.Duties,
                                    Description = dutyTitles,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }
            }

            #endregion

            #region CLM Assignments

            // Midweek meeting parts are grouped per assigned person, so each person gets one
            // message listing only their own parts.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.CLMAssignment))
            {
                // get all assignments titles
                Dictionary<int, string> assignmentTitlesByPersonIDs = new Dictionary<int, string>();
                // Deleted parts are kept and reported as changed, as with duties.
                foreach (CLMAssignment clmAssignment in JWSchedulerDataObject.CLMAssignments.Where(x => x.SendToApp))
                {
                    // Always treats the stored date as a Monday and converts it for the part's
                    // language group. There is no weekday check here, unlike in the assignment and
                    // duty branches.
                    DateTime date = clmAssignment.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject, null, clmAssignment.LanguageGroupID);
                    // Formats the full converted DateTime rather than its .Date, so whether a time
                    // appears depends on ShortDateFormat. The part title is resolved from the
                    // week's date, the part type and the language group.
                    string title = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetCLMPartTitle(clmAssignment.Date, clmAssignment.PartType, clmAssignment.LanguageGroupID);
                    if (clmAssignment.Deleted)
                    {
                        // Same replacement as for deleted duties: the first " - " segment of
                        // DeleteLog plus the uppercased Changed label.
                        title = clmAssignment.DeleteLog.Split(new[] { " - " }, StringSplitOptions.None).FirstOrDefault() + " " + JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    // Keyed by PersonID, so a person with three parts ends up with one description
                    // of three lines.
                    if (assignmentTitlesByPersonIDs.ContainsKey(clmAssignment.PersonID))
                    {
                        assignmentTitlesByPersonIDs[clmAssignment.PersonID] += title + Environment.NewLine;
                    }
                    else
                    {
                        assignmentTitlesByPersonIDs.Add(clmAssignment.PersonID, title + Environment.NewLine);
                    }
                }
                assignmentTitlesByPersonIDs = assignmentTitlesByPersonIDs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                // for each person with assignments, send notification
                foreach (KeyValuePair<int, string> personIDNotification in assignmentTitlesByPersonIDs)
                {
                    // Looks the key up among app users. A person ID with no match, or a user who
                    // turned off assignment and duty notifications, gets nothing, and no ID is
                    // drawn for them.
                    Person person = JWSchedulerDataObject.PersonsListApp.FirstOrDefault(x => x.PersonID == personIDNotification.Key);
                    if (person != null && person.NotificationsAssignmentsAndDuties)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.LifeAndMinistryMeetingAssignments,
                                    Description = personIDNotification.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }
            }
            #endregion

            #region Assignments

            // Congregation assignments use the same per-person pattern and differ only in date
            // handling and title source.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Assignment))
            {
                // get all assignments titles
                Dictionary<int, string> assignmentTitlesByPersonIDs = new Dictionary<int, string>();
                foreach (Assignment row in JWSchedulerDataObject.Assignments.Where(x => x.SendToApp))
                {
                    // Monday dates map to the midweek meeting and every other weekday to the
                    // weekend meeting, both for the assignment's language group.
                    DateTime date = row.Date.DayOfWeek == DayOfWeek.Monday ?
                        row.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject, null, row.LanguageGroupID) :
                        row.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject, languageGroupID: row.LanguageGroupID);
                    // The title joins the formatted meeting date with the assignment-type name in
                    // the language group's language.
                    string title = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetAssignmentNameLanguage(row.Type, languageGroupID: row.LanguageGroupID);
                    if (row.Deleted)
                    {
                        title = row.DeleteLog.Split(new[] { " - " }, StringSplitOptions.None).FirstOrDefault() + " " + JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    if (assignmentTitlesByPersonIDs.ContainsKey(row.PersonID))
                    {
                        assignmentTitlesByPersonIDs[row.PersonID] += title + Environment.NewLine;
                    }
                    else
                    {
                        assignmentTitlesByPersonIDs.Add(row.PersonID, title + Environment.NewLine);
                    }
                }
                assignmentTitlesByPersonIDs = assignmentTitlesByPersonIDs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                // for each person with assignments, send notification
                foreach (KeyValuePair<int, string> personIDWithAssignment in assignmentTitlesByPersonIDs)
                {
                    // Skips persons who are missing from PersonsListApp or opted out, as in the
                    // meeting-parts section.
                    Person person = JWSchedulerDataObject.PersonsListApp.FirstOrDefault(x => x.PersonID == personIDWithAssignment.Key);
                    if (person != null && person.NotificationsAssignmentsAndDuties)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.CongregationAssignments,
                                    Description = personIDWithAssignment.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }
            }

            #endregion

            #region Duties

            // Duties section with three audiences in turn: individual persons, field service
            // groups and other groups. Each block keys on UserID, which is read as a person ID, a
            // field service group ID or an OtherGroup ID according to AssignTo.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Duty))
            {
                // by persons
                Dictionary<int, string> dutyTitlesByPersons = new Dictionary<int, string>();
                // Person-assigned duties only; group-assigned ones are handled by the two blocks
                // after this one.
                foreach (Duty duty in JWSchedulerDataObject.Duties.Where(x => x.SendToApp && x.AssignTo == ScheduleAssignToTypes.Person))
                {
                    // A maintenance duty is dropped when its task records a completion in the same
                    // year and month as the duty. For example, a duty in March is skipped if any
                    // March date of that year is in DatesCompleted. A duty whose task is not
                    // found, or any non-maintenance duty, is kept.
                    if (HelperMethods.IsMaintenanceDuty(duty.Type))
                    {
                        MaintenanceTask maintenanceTask = JWSchedulerDataObject.MaintenanceTasksList.FirstOrDefault(x => x.ID == duty.MaintenanceTaskID);
                        if (maintenanceTask != null && maintenanceTask.DatesCompleted.Any(x => x.Year == duty.Date.Year && x.Month == duty.Date.Month))
                        {
                            continue;
                        }
                    }
                    DateTime date = duty.Date.DayOfWeek == DayOfWeek.Monday ?
                        duty.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject) :
                        duty.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                    // This title formats the full DateTime, unlike the two group blocks below,
                    // which format date.Date.
                    string title = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty);
                    if (duty.Deleted)
                    {
                        title = duty.DeleteLog.Split(new[] { " - " }, StringSplitOptions.None).FirstOrDefault() + " " + JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    // Duties are merged per UserID, so each person gets one message listing all of
                    // their duties.
                    if (dutyTitlesByPersons.ContainsKey(duty.UserID))
                    {
                        dutyTitlesByPersons[duty.UserID] += title + Environment.NewLine;
                    }
                    else
                    {
                        dutyTitlesByPersons.Add(duty.UserID, title + Environment.NewLine);
                    }
                }
                dutyTitlesByPersons = dutyTitlesByPersons.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                foreach (KeyValuePair<int, string> personIDWithDuty in dutyTitlesByPersons)
                {
                    // Persons who are missing or opted out are skipped, and no ID is drawn for
                    // them.
                    Person person = JWSchedulerDataObject.PersonsListApp.FirstOrDefault(x => x.PersonID == personIDWithDuty.Key);
                    if (person != null && person.NotificationsAssignmentsAndDuties)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.Duties,
                                    Description = personIDWithDuty.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }

                // by Field Service Groups
                Dictionary<int, string> dutyTitlesByFieldServiceGroupIDs = new Dictionary<int, string>();
                // Field-service-group duties: here UserID carries the group ID, and the
                // maintenance-completion check above is not applied.
                foreach (Duty duty in JWSchedulerDataObject.Duties.Where(x => x.SendToApp && x.AssignTo == ScheduleAssignToTypes.FieldServiceGroup))
                {
                    DateTime date = duty.Date.DayOfWeek == DayOfWeek.Monday ?
                        duty.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject) :
                        duty.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                    string title = date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty);
                    if (duty.Deleted)
                    {
                        title = duty.DeleteLog.Split(new[] { " - " }, StringSplitOptions.None).FirstOrDefault() + " " + JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    // Titles are merged per group ID, so each group receives one combined list.
                    if (dutyTitlesByFieldServiceGroupIDs.ContainsKey(duty.UserID))
                    {
                        dutyTitlesByFieldServiceGroupIDs[duty.UserID] += title + Environment.NewLine;
                    }
                    else
                    {
                        dutyTitlesByFieldServiceGroupIDs.Add(duty.UserID, title + Environment.NewLine);
                    }
                }
                dutyTitlesByFieldServiceGroupIDs = dutyTitlesByFieldServiceGroupIDs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                foreach (KeyValuePair<int, string> fieldServiceGroupIDWithDuty in dutyTitlesByFieldServiceGroupIDs)
                {
                    int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                    // Every opted-in person whose FieldServiceGroupID matches the key receives the
                    // group's list.
                    foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsAssignmentsAndDuties && x.FieldServiceGroupID == fieldServiceGroupIDWithDuty.Key))
                    {
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.Duties,
                                    Description = fieldServiceGroupIDWithDuty.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }

                // by Other Groups
                Dictionary<int, string> dutyTitlesByOtherGroupIDs = new Dictionary<int, string>();
                // Other-group duties: here UserID carries the OtherGroup ID. As in the
                // field-service block, there is no maintenance check.
                foreach (Duty duty in JWSchedulerDataObject.Duties.Where(x => x.SendToApp && x.AssignTo == ScheduleAssignToTypes.OtherGroup))
                {
                    DateTime date = duty.Date.DayOfWeek == DayOfWeek.Monday ?
                        duty.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject) :
                        duty.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                    string title = date.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty);
                    if (duty.Deleted)
                    {
                        title = duty.DeleteLog.Split(new[] { " - " }, StringSplitOptions.None).FirstOrDefault() + " " + JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    if (dutyTitlesByOtherGroupIDs.ContainsKey(duty.UserID))
                    {
                        dutyTitlesByOtherGroupIDs[duty.UserID] += title + Environment.NewLine;
                    }
                    else
                    {
                        dutyTitlesByOtherGroupIDs.Add(duty.UserID, title + Environment.NewLine);
                    }
                }
                dutyTitlesByOtherGroupIDs = dutyTitlesByOtherGroupIDs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                foreach (KeyValuePair<int, string> otherGroupIDWithDuty in dutyTitlesByOtherGroupIDs)
                {
                    // Unknown group IDs are skipped. Members are matched through PersonsInGroup
                    // against each person's ID property, as in the events section.
                    OtherGroup otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == otherGroupIDWithDuty.Key);
                    if (otherGroup != null)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        foreach (Person person in JWSchedulerDataObject.PersonsListApp.Where(x => x.NotificationsAssignmentsAndDuties && otherGroup.PersonsInGroup.Contains(x.ID)))
                        {
                            foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                            {
                                if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                                {
                                    returnCollection.Add(new Models.Notification
                                    {
                                        ID = randomNumber,
                                        Title = JWSchedulerDataObject.CongregationLanguageUI.Duties,
                                        Description = otherGroupIDWithDuty.Value,
                                        PersonName = person.DisplayName,
                                        DeviceName = device.Name,
                                        DeviceToken = device.Token
                                    });
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            #region Public Witnessing Reservations

            // Public witnessing reservations, grouped per person the same way as assignments.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.PublicWitnessingReservation))
            {
                // get all PW reservation titles
                Dictionary<int, string> pwReservationTitlesByPersonIDs = new Dictionary<int, string>();
                foreach (PublicWitnessingReservation publicWitnessingReservation in JWSchedulerDataObject.PublicWitnessingReservations.Where(x => x.SendToApp))
                {
                    // A reservation's line is only its date in the short date format, with no
                    // other label.
                    string title = publicWitnessingReservation.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    if (publicWitnessingReservation.Deleted)
                    {
                        // A deleted reservation becomes just the uppercased Changed label, with no
                        // date, because DeleteLog is not read here. Two deleted reservations for
                        // one person give two identical lines.
                        title = JWSchedulerDataObject.CongregationLanguageUI.Changed.ToUpper();
                    }
                    if (pwReservationTitlesByPersonIDs.ContainsKey(publicWitnessingReservation.PersonID))
                    {
                        pwReservationTitlesByPersonIDs[publicWitnessingReservation.PersonID] += title + Environment.NewLine;
                    }
                    else
                    {
                        pwReservationTitlesByPersonIDs.Add(publicWitnessingReservation.PersonID, title + Environment.NewLine);
                    }
                }
                pwReservationTitlesByPersonIDs = pwReservationTitlesByPersonIDs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                // for each person with reservations, send notification
                foreach (KeyValuePair<int, string> personIDWithPublicWitnessingReservation in pwReservationTitlesByPersonIDs)
                {
                    // Same recipient rule as the other per-person sections: the person must exist
                    // in PersonsListApp and have assignment and duty notifications turned on.
                    Person person = JWSchedulerDataObject.PersonsListApp.FirstOrDefault(x => x.PersonID == personIDWithPublicWitnessingReservation.Key);
                    if (person != null && person.NotificationsAssignmentsAndDuties)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessingReservations,
                                    Description = personIDWithPublicWitnessingReservation.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }
            }

            #endregion

            #region Territories

            // Territories flagged for the app are grouped under the person each one is currently
            // assigned to.
            if (JWSchedulerDataObject.AppDataToSendSummary.Any(x => x.Count > 0 && x.IsSelected && x.Type == AppDataToSendTypes.Territory))
            {
                // get all assigned territories titles
                Dictionary<int, string> assignedTerritoriesTitlesByPersonIDs = new Dictionary<int, string>();
                foreach (Territory territory in JWSchedulerDataObject.TerritoriesList.Where(x => x.SendToApp))
                {
                    // The assigned person is resolved from the territory ID. A result of zero or
                    // below is treated as unassigned, and the territory is left out.
                    int personID = JWSchedulerDataObject.GetTerritoryAssignedPersonID(territory.ID);
                    if (personID > 0)
                    {
                        // Deleted state is not checked in this section. Each line is the
                        // territory's code and name as returned by GetTerritoryCodeAndName.
                        string title = JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory);
                        if (assignedTerritoriesTitlesByPersonIDs.ContainsKey(personID))
                        {
                            assignedTerritoriesTitlesByPersonIDs[personID] += title + Environment.NewLine;
                        }
                        else
                        {
                            assignedTerritoriesTitlesByPersonIDs.Add(personID, title + Environment.NewLine);
                        }
                    }
                }
                assignedTerritoriesTitlesByPersonIDs = assignedTerritoriesTitlesByPersonIDs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.TrimEnd('\r', '\n'));

                // for each person with assigned territories, send notification
                foreach (KeyValuePair<int, string> personIDWithTerritory in assignedTerritoriesTitlesByPersonIDs)
                {
                    // Persons who are missing or opted out get no territory message.
                    Person person = JWSchedulerDataObject.PersonsListApp.FirstOrDefault(x => x.PersonID == personIDWithTerritory.Key);
                    if (person != null && person.NotificationsAssignmentsAndDuties)
                    {
                        int randomNumber = JWSchedulerDataObject.Random.Next(1000, 9999);
                        foreach (Device device in JWSchedulerDataObject.Devices.Where(x => x.PersonID == person.PersonID))
                        {
                            if (returnCollection.Count(x => x.DeviceToken == device.Token) < ProgramConstants.MAX_NOTIFICATIONS_PER_DEVICE)
                            {
                                returnCollection.Add(new Models.Notification
                                {
                                    ID = randomNumber,
                                    Title = JWSchedulerDataObject.CongregationLanguageUI.TerritoriesAssigned,
                                    Description = personIDWithTerritory.Value,
                                    PersonName = person.DisplayName,
                                    DeviceName = device.Name,
                                    DeviceToken = device.Token
                                });
                            }
                        }
                    }
                }
            }

            #endregion

            // Entries appear grouped by section, in the order the sections ran, and each device
            // has at most MAX_NOTIFICATIONS_PER_DEVICE entries.
            return returnCollection;
        }
    }
}
