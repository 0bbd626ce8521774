/*
 * Builds a short, readable label that names a data object in a data log. The one method tests the
 * runtime type of the object against a fixed chain of model types. For the first type that
 * matches, it takes a caption string from the ProgramUI member of the supplied scheduler data
 * object. It then appends a few identifying fields: a name, a truncated title, a date in the
 * user's short date format, or related record IDs. Branch order matters where a value passes more
 * than one test, as Person does, and anything unmatched gets the Unknown caption followed by its
 * type name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Returns caption plus details for the first matching branch. If data is null, every type
        /// test fails and the fallback's data.GetType() throws NullReferenceException, so callers
        /// must pass a non-null object. The scheduler data object must supply ProgramUI and
        /// Settings in every branch, and Congregation as well whenever data is a Person.
        /// </summary>
        internal static string GetDataLogTypeName(Models.JWSchedulerDataObject jWSchedulerDataObject, object data)
        {
            // Starts empty, and exactly one branch appends to it, so the result is always a single
            // caption followed by that branch's details.
            string dataObjectName = "";

            if (data is Models.Congregation)
            {
                var congregation = (Models.Congregation)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Congregation} {congregation.Name}";
            }
            else if (data is Models.CongregationApp)
            {
                // The app settings, schedule settings and territory settings branches append only
                // the caption and read no field of the object, so two such objects produce
                // identical labels.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.NWPublisherAppSettings}";
            }
            else if (data is Models.CongregationSchedule)
            {
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.ScheduleSettings}";
            }
            else if (data is Models.CongregationTerritory)
            {
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.TerritorySettings}";
            }
            else if (data is Models.CongregationAnnouncement)
            {
                var announcement = (Models.CongregationAnnouncement)data;
                // Take(20) keeps at most the first 20 characters of the title. A 30-character
                // title becomes its first 20 characters, and an 8-character title is kept whole. A
                // null title would make Enumerable.Take throw ArgumentNullException.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.CongregationAnnouncement} {new string(announcement.Title.Take(20).ToArray())}";
            }
            else if (data is Models.CongregationDocument)
            {
                var document = (Models.CongregationDocument)data;
                // Same 20-character truncation as announcements, applied to the document title.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.CongregationDocument} {new string(document.Title.Take(20).ToArray())}";
            }

            else if (data is Models.CongregationEvent)
            {
                var congregationEvent = (Models.CongregationEvent)data;
                // Events are shortened by Name rather than Title, with the same 20-character cap.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.CongregationEvent} {new string(congregationEvent.Name.Take(20).ToArray())}";
            }
            else if (data is Models.CongregationFieldServiceReport)
            {
                var report = (Models.CongregationFieldServiceReport)data;
                // Settings.ShortDateFormat is passed as a DateTime format string, so the date
                // shown follows the user's setting. With "dd.MM.yyyy", for example, the first of
                // March 2024 is written 01.03.2024.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.CongregationFieldServiceReportS1} {report.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}";

            }
            else if (data is Models.FieldServiceGroup)
            {
                var fieldServiceGroup = (Models.FieldServiceGroup)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.FieldServiceGroup} {fieldServiceGroup.Name}";
            }
            else if (data is Models.OtherGroup)
            {
                var otherGroup = (Models.OtherGroup)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.OtherGroup} {otherGroup.Name}";
            }
            else if (data is Models.Family)
            {
                var family = (Models.Family)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Family} {family.Name}";
            }
            else if (data is Models.Circuit)
            {
                var circuit = (Models.Circuit)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Circuit} {circuit.Name}";
            }
            else if (data is Models.PublicSpeakerCongregation)
            {
                var speakerCongregation = (Models.PublicSpeakerCongregation)data;
                // Reuses the same Congregation caption as the congregation branch, so a speaker's
                // congregation and the own congregation read alike in the log.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Congregation} {speakerCongregation.Name}";
            }
            else if (data is Models.Person && ((Models.Person)data).CongregationID != jWSchedulerDataObject.Congregation.ID)
            {
                // A Person whose CongregationID differs from the current congregation's ID is
                // labelled as a public speaker. This test has to stay above the general Person
                // branch further down, which would otherwise catch every Person. Because &&
                // short-circuits, Congregation.ID is only read when data is a Person.
                var speaker = (Models.Person)data;
                // Only the first three letters of each name are kept. A first name "Abcdef" and
                // last name "Ghijk" give "Abc Ghi", and names shorter than three letters appear
                // whole.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.PublicSpeaker} {new string(speaker.FirstName.Take(3).ToArray())} {new string(speaker.LastName.Take(3).ToArray())}";
            }
            else if (data is Models.PublicSpeakerRequest)
            {
                var speakerRequest = (Models.PublicSpeakerRequest)data;
                // Speaker requests are identified by date alone.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.PublicSpeakerRequest} {speakerRequest.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}";
            }
            else if (data is Models.MeetingAttendanceRecord)
            {
                var attendanceRecord = (Models.MeetingAttendanceRecord)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.MeetingAttendanceRecord} {attendanceRecord.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}";
            }
            else if (data is Models.LiteratureItem)
            {
                var literatureItem = (Models.LiteratureItem)data;
                // Literature items show the full title with no truncation, unlike announcements
                // and documents.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.LiteratureItem} {literatureItem.Title}";
            }
            else if (data is Models.LiteratureRequest)
            {
                var literatureRequest = (Models.LiteratureRequest)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.LiteratureRequest} {literatureRequest.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}";
            }
            else if (data is Models.Person)
            {
                // Reached only by a Person of the current congregation, since every other Person
                // was taken by the public speaker branch above. It uses the same three-letter
                // abbreviation of both names.
                var person = (Models.Person)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Person} {new string(person.FirstName.Take(3).ToArray())} {new string(person.LastName.Take(3).ToArray())}";
            }
            else if (data is Models.UnavailablePeriod)
            {
                var unavailablePeriod = (Models.UnavailablePeriod)data;
                // Only FromDate is written, together with the owning PersonID, so two periods of
                // one person starting on the same day share a label.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.UnavailablePeriod} {unavailablePeriod.FromDate.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Person ID: {unavailablePeriod.PersonID}";
            }
            else if (data is Models.EmergencyContact)
            {
                var emergencyContact = (Models.EmergencyContact)data;
                // The contact's name is cut to its first six characters and followed by the
                // PersonID of the person it belongs to.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.EmergencyContact} {new string(emergencyContact.Name.Take(6).ToArray())}, Person ID: {emergencyContact.PersonID}";
            }
            else if (data is Models.PublisherReport)
            {
                var publisherReport = (Models.PublisherReport)data;
                // Publisher reports are told apart by date plus PersonID.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.PublisherReport} {publisherReport.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Person ID: {publisherReport.PersonID}";
            }
            else if (data is Models.CLMSchedule)
            {
                var clmSchedule = (Models.CLMSchedule)data;
                // The schedule's date is paired with its LanguageGroupID, so schedules for the
                // same week in different language groups get distinct labels.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.CLMSchedule} {clmSchedule.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Language Group ID: {clmSchedule.LanguageGroupID}";
            }
            else if (data is Models.CLMAssignment)
            {
                var clmAssignment = (Models.CLMAssignment)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.CLMAssignment} {clmAssignment.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Person ID: {clmAssignment.PersonID}";
            }
            else if (data is Models.LocalNeed)
            {
                var localNeed = (Models.LocalNeed)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.LocalNeed} {new string(localNeed.Title.Take(20).ToArray())}";
            }
            else if (data is Models.WeekendMeetingSchedule)
            {
                var weekendSchedule = (Models.WeekendMeetingSchedule)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.WeekendMeetingSchedule} {weekendSchedule.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Language Group ID: {weekendSchedule.LanguageGroupID}";
            }
            else if (data is Models.Assignment)
            {
                var assignment = (Models.Assignment)data;
                // Type is written with its ToString() form next to the date and PersonID, which
                // tells apart several assignments on the same date.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Assignment} {assignment.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Type: {assignment.Type.ToString()}, Person ID: {assignment.PersonID}";
            }
            else if (data is Models.Duty)
            {
                var duty = (Models.Duty)data;
                // Duties carry a UserID here rather than a PersonID.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Duty} {duty.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Type: {duty.Type.ToString()}, User ID: {duty.UserID}";
            }
            else if (data is Models.FieldServiceLocation)
            {
                var fieldServiceLocation = (Models.FieldServiceLocation)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.FieldServiceLocation} {fieldServiceLocation.Name}";
            }
            else if (data is Models.FieldServiceMeeting)
            {
                var fieldServiceMeeting = (Models.FieldServiceMeeting)data;
                // Field service meetings are identified by date alone.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.FieldServiceMeeting} {fieldServiceMeeting.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}";
            }
            else if (data is Models.FieldServiceTemplate)
            {
                var fieldServiceTemplate = (Models.FieldServiceTemplate)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.FieldServiceTemplate} {fieldServiceTemplate.Name}";
            }
            else if (data is Models.PublicWitnessingLocation)
            {
                var witnessingLocation = (Models.PublicWitnessingLocation)data;
                // Only the LocationID is written after the caption, with no name or date.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.PublicWitnessingLocation} Location ID: {witnessingLocation.LocationID}";
            }
            else if (data is Models.PublicWitnessingReservation)
            {
                var reservation = (Models.PublicWitnessingReservation)data;
                // Reservations combine their date with the reserving PersonID.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.PublicWitnessingReservation} {reservation.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Person ID: {reservation.PersonID}";
            }
            else if (data is Models.PublicWitnessingTemplate)
            {
                var witnessingTemplate = (Models.PublicWitnessingTemplate)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.PublicWitnessingTemplate} {witnessingTemplate.Name}";
            }
            else if (data is Models.MaintenanceTaskCategory)
            {
                var taskCategory = (Models.MaintenanceTaskCategory)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.MaintenanceTaskCategory} {taskCategory.Name}";
            }
            else if (data is Models.MaintenanceTask)
            {
                var maintenanceTask = (Models.MaintenanceTask)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.MaintenanceTask} {maintenanceTask.Name}";
            }
            else if (data is Models.COVisitActivity)
            {
                var visitActivity = (Models.COVisitActivity)data;
                // Visit activities show date and Type but no person.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.COVisitActivity} {visitActivity.Date.ToString(jWSchedulerDataObject.Settings.ShortDateFormat)}, Type: {visitActivity.Type.ToString()}";
            }
            else if (data is Models.Territory)
            {
                var territory = (Models.Territory)data;
                // Number and Suffix are joined by a space. If Suffix is empty, the label ends in a
                // trailing space, as in "caption 12 ".
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Territory} {territory.Number.ToString()} {territory.Suffix}";
            }
            else if (data is Models.TerritoryAddress)
            {
                var address = (Models.TerritoryAddress)data;
                // Address Number and Street are followed by the owning TerritoryID, since the same
                // street address text can occur in more than one territory.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.TerritoryAddress} {address.Number} {address.Street}, Territory ID: {address.TerritoryID}";
            }
            else if (data is Models.TerritoryAddressApartment)
            {
                var apartment = (Models.TerritoryAddressApartment)data;
                // Both parent IDs are written so an apartment number can be traced to its address
                // and territory.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Apartment} {apartment.Number} , Territory ID: {apartment.TerritoryID}, Territory Address ID: {apartment.TerritoryAddressID}";
            }
            else if (data is Models.TerritoryAssignment)
            {
                var territoryAssignment = (Models.TerritoryAssignment)data;
                // Each nullable date is formatted only when it has a value, otherwise it
                // contributes an empty string. An assignment with a DateAssigned but no
                // DateCompleted on territory 7 yields the caption, the assigned date, two spaces,
                // then ", Territory ID: 7".
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.TerritoryAssignment} {(territoryAssignment.DateAssigned.HasValue ? territoryAssignment.DateAssigned.Value.ToString(jWSchedulerDataObject.Settings.ShortDateFormat) : "")} {(territoryAssignment.DateCompleted.HasValue ? territoryAssignment.DateCompleted.Value.ToString(jWSchedulerDataObject.Settings.ShortDateFormat) : "")}, Territory ID: {territoryAssignment.TerritoryID}";
            }
            else if (data is Models.TerritoryCampaign)
            {
                var campaign = (Models.TerritoryCampaign)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Campaign} {campaign.Name}";
            }
            else if (data is Models.TerritoryCategory)
            {
                var territoryCategory = (Models.TerritoryCategory)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.TerritoryCategory} {territoryCategory.Name}";
            }
            else if (data is Models.TerritoryArea)
            {
                var territoryArea = (Models.TerritoryArea)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.TerritoryArea} {territoryArea.Name}";
            }
            else if (data is Models.TerritoryLabel)
            {
                var territoryLabel = (Models.TerritoryLabel)data;
                // Labels are identified by their Text rather than a Name.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.TerritoryLabel} {territoryLabel.Text}";
            }
            else if (data is Models.TaskUser)
            {
                var taskUser = (Models.TaskUser)data;
                // TaskUser objects are shown under the Task caption with their Name.
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Task} {taskUser.Name}";
            }
            else if (data is Models.EmailTemplate)
            {
                var emailTemplate = (Models.EmailTemplate)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.EmailTemplate} {emailTemplate.Name}";
            }
            else if (data is Models.Device)
            {
                var device = (Models.Device)data;
                dataObjectName += $"{jWSchedulerDataObject.ProgramUI.Device} {device.Name}";
            }
            else
            {
                // Any type not listed above lands here. GetType().ToString() gives the
                // namespace-qualified type name, so new model types still get a recognisable label
                // until a branch is added for them.
                dataObjectName += jWSchedulerDataObject.ProgramUI.Unknown + " " + data.GetType().ToString();
            }
            // Returns the single caption-plus-details string built by the matching branch.
            return dataObjectName;
        }
    }
}
