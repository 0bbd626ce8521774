/*
 * Decides whether a public speaker can give a talk on a given weekend, and provides the helpers
 * that decision needs. GetPublicSpeakerAvailability is the central routine: it finds the speaker's
 * congregation, checks that congregation's events for the weekend, and checks existing talks, away
 * periods, recent talks and the limit on speakers away per week. It returns one status plus a
 * display string built from ProgramUI labels. The other members support it or serve related
 * features: they build this congregation's shareable public-speaker record, map event types to and
 * from list indices, work out expiry dates, convert speaker IDs and format request log lines.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.IO.Compression;
using System.Linq;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        internal static bool IsCongregationIDValid(string congregationID)
        {
            // A null or whitespace ID is rejected before the regex runs, so the pattern is only
            // ever matched against non-blank text.
            return !string.IsNullOrWhiteSpace(congregationID) && ProgramConstants.CONGREGATION_ID_REGEX.IsMatch(congregationID);
        }

        internal static string GetCongregationIDHash(string congregationID)
        {
            // A blank ID gives an empty result instead of hashing the blank text. Otherwise a
            // hyphen is inserted after the third character of the GetMD5Hash result, so "abcdef…"
            // becomes "abc-def…".
            if (string.IsNullOrWhiteSpace(congregationID))
                return "";

            // Compute MD5 hash of the ID
            var hash = GetMD5Hash(congregationID);

            // Insert hyphen after the 3rd character
            return hash.Insert(3, "-");
        }

        //This function returns an object with indices, that's why it just refers to the language settings' event types. If the selected index changes, they should be changed here as well.
        public static EventTypes IndexToEventType(int index)
        {
            // Indices 0 to 6 map to fixed event types. Any other index, including negatives and 7,
            // gives Other.
            if (index == 0)
                return EventTypes.Assembly;
            else if (index == 1)
                return EventTypes.Convention;
            else if (index == 2)
                return EventTypes.CircuitOverseer;
            else if (index == 3)
                return EventTypes.Memorial;
            else if (index == 4)
                return EventTypes.MeetingDayChange;
            else if (index == 5)
                return EventTypes.NoMeeting;
            else if (index == 6)
                return EventTypes.ServiceOverseerVisit;
            else return EventTypes.Other;
        }

        //This function returns an object with indices, that's why it just refers to the language settings' event types. If the selected index changes, they should be changed here as well.
        public static int EventTypeToIndex(EventTypes eventType)
        {
            // This is the inverse of IndexToEventType for indices 0 to 6. Other, None and any
            // other value all return 7, and 7 maps back to Other.
            if (eventType == EventTypes.CircuitOverseer)
                return 2;
            else if (eventType == EventTypes.Assembly)
                return 0;
            else if (eventType == EventTypes.Convention)
                return 1;
            else if (eventType == EventTypes.Memorial)
                return 3;
            else if (eventType == EventTypes.MeetingDayChange)
                return 4;
            else if (eventType == EventTypes.NoMeeting)
                return 5;
            else if (eventType == EventTypes.ServiceOverseerVisit)
                return 6;
            else return 7;
        }

        internal static CongregationEvent GetCongregationEventThisWeekend(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, int languageGroupID,
            PublicSpeakerCongregation? publicSpeakerCongregation = null)
        {
            // By default the search uses this congregation's events. A visiting speaker's
            // congregation replaces this with its own Events list.
            var list = JWSchedulerDataObject.CongregationEventsList;

            if (publicSpeakerCongregation is not null)
                list = publicSpeakerCongregation.Events;

            // An event matches when its start or end date falls between the given date and the
            // next day, both days included. For a Saturday the 10th, an event starting Sunday the
            // 11th matches. An event running from the 3rd to the 12th does not, because neither of
            // its ends falls on the 10th or 11th. Other, ServiceOverseerVisit and None events are
            // never returned.
            return list.FirstOrDefault(x => x.LanguageGroupID == languageGroupID && x.Type != EventTypes.Other && x.Type != EventTypes.ServiceOverseerVisit && x.Type != EventTypes.None 
            && ((x.StartDate.HasValue && x.StartDate.Value.Date >= date.Date && x.StartDate.Value.Date <= date.AddDays(1).Date) || 
            (x.EndDate.HasValue && x.EndDate.Value.Date >= date.Date && x.EndDate.Value.Date <= date.AddDays(1).Date)));
        }

        public static DateTime GetFieldServiceReportExpiryDate(DateTime dateTime)
        {
            // A date in September or later gives January 1 three years on: October of year Y gives
            // January 1 of Y+3. Earlier months give two years: March of Y gives January 1 of Y+2.
            if (dateTime.Month >= 9) // September
                return new DateTime(dateTime.Year + 3, 1, 1);
            else
                return new DateTime(dateTime.Year + 2, 1, 1);
        }

        public static DateTime GetTerritoryAssignmentExpiryDate(DateTime dateTime)
        {
            // If the current year is Y, any date in Y-2 or earlier expires on January 1 of Y.
            // Later dates use the same September rule as the field service report expiry.
            if (dateTime.Year <= DateTime.Now.Year - 2)
                return new DateTime(DateTime.Now.Year, 1, 1);

            if (dateTime.Month >= 9) // September
                return new DateTime(dateTime.Year + 3, 1, 1);
            else
                return new DateTime(dateTime.Year + 2, 1, 1);
        }

        internal static PublicSpeakerCongregation? GetMyPublicSpeakerCongregation(JWSchedulerDataObject JWSchedulerDataObject)
        {
            // An invalid ID returns an empty record rather than null, so callers get a non-null
            // object even though the return type allows null.
            if (!IsCongregationIDValid(JWSchedulerDataObject.Congregation.ID))
                return new PublicSpeakerCongregation();

            // The COBE and the public talk coordinator are looked up by person ID. If either is
            // not found, their name, email and phone fields are set to empty strings.
            var cobe = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.COBEPersonID);
            var ptc = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID);
            // The circuit lookup supplies only the name. If the circuit ID is blank, the record
            // gets the literal "0000-0000" instead, and CircuitName becomes empty when no circuit
            // matches.
            var circuit = JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.ID == JWSchedulerDataObject.CongregationSchedule.CircuitID);

            // The record is a snapshot of congregation settings and contacts. Events keeps only
            // None, Assembly and Convention entries whose start or end date is later than seven
            // days before now.
            var publicSpeakerCongregation = new PublicSpeakerCongregation()
            {
                ID = JWSchedulerDataObject.Congregation.ID,
                CircuitID = !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CircuitID) ? JWSchedulerDataObject.CongregationSchedule.CircuitID : "0000-0000",
                CircuitName = circuit != null ? circuit.Name : "",
                Name = !string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.Name) ? JWSchedulerDataObject.Congregation.Name : "<NO NAME>",
                WeekendMeetingDay = JWSchedulerDataObject.Congregation.WeekendMeetingDay,
                WeekendMeetingTime = JWSchedulerDataObject.Congregation.WeekendMeetingTime,
                WeekendMeetingDayNextYear = JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear,
                WeekendMeetingTimeNextYear = JWSchedulerDataObject.Congregation.WeekendMeetingTimeNextYear,
                KingdomHallAddress = JWSchedulerDataObject.Congregation.KingdomHallAddress,
                COBEFirstName = cobe != null ? cobe.FirstName : "",
                COBELastName = cobe != null ? cobe.LastName : "",
                COBEEmail = cobe != null ? cobe.Email : "",
                COBEEmail2 = cobe != null ? cobe.Email2 : "",
                COBEPhone = cobe != null ? cobe.PhoneMobile : "",
                PTCFirstName = ptc != null ? ptc.FirstName : "",
                PTCLastName = ptc != null ? ptc.LastName : "",
                PTCEmail = ptc != null ? ptc.Email : "",
                PTCEmail2 = ptc != null ? ptc.Email2 : "",
                PTCPhone = ptc != null ? ptc.PhoneMobile : "",
                Notes = JWSchedulerDataObject.CongregationSchedule.PublicTalkNotes,
                Shared = JWSchedulerDataObject.CongregationSchedule.PublicSpeakerSharingEnabled,
                Events = JWSchedulerDataObject.CongregationEventsList
                .Where(x => (x.Type == EventTypes.None || x.Type == EventTypes.Assembly || x.Type == EventTypes.Convention) &&
                    ((x.StartDate != null && x.StartDate > DateTime.Now.AddDays(-7)) ||
                    (x.EndDate != null && x.EndDate > DateTime.Now.AddDays(-7)))).ToList(),
                MaximumAwaySpeakersPerWeek = JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek
            };

            // When the congregation-wide public talks email is enabled and not blank, it replaces
            // the coordinator's own email in the shared record.
            if (JWSchedulerDataObject.CongregationSchedule.UseCongregationPublicTalksEmail && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CongregationPublicTalksEmail))
            {
                publicSpeakerCongregation.PTCEmail = JWSchedulerDataObject.CongregationSchedule.CongregationPublicTalksEmail;
            }

            return publicSpeakerCongregation;
        }

        internal static int SpeakerIDToPersonID(string speakerID)
        {
            // The person ID is the part after the last hyphen: "abc-123-45" gives 45. A last part
            // that is not a number, or an ID with no digits, gives 0. A null speakerID throws at
            // Split.
            _ = int.TryParse(speakerID.Split('-').LastOrDefault() ?? "", out int personID);

            return personID;
        }

        internal static string CreatePublicSpeakerRequestLog(JWSchedulerDataObject JWSchedulerDataObject, PublicSpeakerRequest publicSpeakerRequest, string extraInformation = "")
        {
            // The line is written as "date time: congregation => STATUS" followed by
            // extraInformation and a newline. The status label is picked by the enum's integer
            // value, so the order of the PublicSpeakerRequestStatuses labels must match the enum
            // order.
            return DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.TimeFormat) + ": " +
                JWSchedulerDataObject.Congregation.Name + " => " + JWSchedulerDataObject.CongregationLanguageUI.PublicSpeakerRequestStatuses[(int)publicSpeakerRequest.RequestStatus].ToUpper() + extraInformation + Environment.NewLine;

        }

        /// <summary>
        /// Returns the availability kind, its display string, any existing talk assignment found
        /// for the date, and the status of that talk's request. The checks run in sequence and each
        /// one that applies overwrites the previous availability, so the last applicable check
        /// decides the result. For example, an away period found after an existing talk replaces
        /// the status, but existingTalk stays set.
        /// </summary>
        internal static (PublicTalkOutlineAvailabilityTypes, string, Assignment?, PublicSpeakerRequestStatuses) GetPublicSpeakerAvailability(
            JWSchedulerDataObject JWSchedulerDataObject, DateTime date, Person person, bool ignoreCongregationEvents)
        {
            var availability = PublicTalkOutlineAvailabilityTypes.Available;
            var availabilityString = JWSchedulerDataObject.ProgramUI.Available.ToUpper();
            Assignment? existingTalk = null;
            PublicSpeakerRequestStatuses requestStatus = PublicSpeakerRequestStatuses.NotRequested;
            PublicSpeakerCongregation? publicSpeakerCongregation = null;

            // Only visiting speakers get a congregation record here. For local speakers it stays
            // null, so the helpers below use this congregation's own events and meeting day.
            if (person.CongregationID != JWSchedulerDataObject.Congregation.ID)
                publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == person.CongregationID);

            // Away periods are compared with this computed meeting date, while talk assignments
            // are compared with the date passed in.
            var meetingDate = SaturdayDateToCongregationWeekendMeetingDateTime(date, JWSchedulerDataObject, null, publicSpeakerCongregation);

            // The value -2 is passed as the language group ID. Events are searched in the
            // speaker's own congregation's list.
            var congregationEvent = GetCongregationEventThisWeekend(JWSchedulerDataObject, date, -2, publicSpeakerCongregation);
            // Only these event types block the speaker. Since the lookup already excludes Other
            // and ServiceOverseerVisit, a CircuitOverseer, MeetingDayChange or NoMeeting event
            // still found there does not block.
            bool anyCongregationEvent = congregationEvent != null && (congregationEvent.Type == EventTypes.None || congregationEvent.Type == EventTypes.Assembly || congregationEvent.Type == EventTypes.Convention || congregationEvent.Type == EventTypes.Memorial);
            if (anyCongregationEvent)
            {
                availability = PublicTalkOutlineAvailabilityTypes.CongregationEvent;
                availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.EventTypes.ElementAtOrDefault(HelperMethods.EventTypeToIndex(congregationEvent.Type));
            }

            // When ignoreCongregationEvents is true, the checks below still run even if an event
            // was found. If none of them applies, the result stays CongregationEvent, and the
            // recent-talk and away-count checks are skipped because the availability is no longer
            // Available.
            if (!anyCongregationEvent || ignoreCongregationEvents)
            {
                if (person.CongregationID == JWSchedulerDataObject.Congregation.ID)
                {
                    // Assignments are matched by calendar date, by this congregation's ID as
                    // PublicSpeakerCongregationID, and by the speaker. The away-talk check that
                    // follows overrides this one if both exist for the date.
                    var existingLocalPublicTalk = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID && x.PersonID == person.PersonID 
                    && x.Type == AssignmentTypes.LocalPublicTalk);
                    if (existingLocalPublicTalk is not null)
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.ExistingLocalTalkThisWeekend;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.PublicTalkThisWeekend + " (" + JWSchedulerDataObject.GetPublicSpeakerCongregationName("", existingLocalPublicTalk) + ")";
                        existingTalk = existingLocalPublicTalk;

                        var publicSpeakerRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault(x => x.ID == existingLocalPublicTalk.RequestID);
                        if (publicSpeakerRequest is not null)
                            requestStatus = publicSpeakerRequest.RequestStatus;
                    }

                    var existingAwayPublicTalk = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID && x.PersonID == person.PersonID 
                    && x.Type == AssignmentTypes.AwayPublicTalk);
                    if (existingAwayPublicTalk is not null)
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.ExistingAwayTalkThisWeekend;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.PublicTalkThisWeekend + " (" + JWSchedulerDataObject.GetPublicSpeakerCongregationName("", existingAwayPublicTalk) + ")";
                        existingTalk = existingAwayPublicTalk;
                        var publicSpeakerRequest = JWSchedulerDataObject.PublicSpeakerRequestsList.FirstOrDefault(x => x.ID == existingAwayPublicTalk.RequestID);
                        if (publicSpeakerRequest is not null)
                            requestStatus = publicSpeakerRequest.RequestStatus;
                    }

                    // Local unavailability is matched on person.ID, while the talk assignments
                    // above use person.PersonID.
                    var unavailablePeriod = JWSchedulerDataObject.UnavailablePeriodsList.FirstOrDefault(x => x.PersonID == person.ID && x.FromDate.Date <= meetingDate.Date && x.ToDate.Date >= meetingDate.Date);
                    if (unavailablePeriod is not null)
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.Away;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Away.ToUpper() + ":" + " " + unavailablePeriod.FromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + unavailablePeriod.ToDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }
                }
                else
                {
                    // Visiting speakers have no assignment records here. Their own AwayPeriods and
                    // FuturePublicTalks are used instead.
                    var unavailablePeriod = person.AwayPeriods.FirstOrDefault(x => x.FromDate.Date <= meetingDate.Date && x.ToDate.Date >= meetingDate.Date);
                    if (unavailablePeriod is not null)
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.Away;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Away.ToUpper() + ":" + " " + unavailablePeriod.FromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + unavailablePeriod.ToDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                    }

                    // Each future talk is compared exactly with the date at midnight, so a talk
                    // stored with a time of day does not match.
                    if (person.FuturePublicTalks.Any(x => x.Date == date.Date))
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.ExistingAwayTalkThisWeekend;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.PublicTalkThisWeekend;
                    }
                }

                if (availability == PublicTalkOutlineAvailabilityTypes.Available) // while there is not congregation event, check others
                {
                    (availability, availabilityString) = GetRecentPublicTalkOutlineAvailability(JWSchedulerDataObject, date, person);

                    // A limit of 0 turns the check off. The count includes every away talk on the
                    // date from any local speaker. With a limit of 2 and two away talks already on
                    // that date, 2 >= 2 marks the speaker TooManySpeakersAway, and this overrides
                    // a RecentTalk result.
                    if (person.CongregationID == JWSchedulerDataObject.Congregation.ID && JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek > 0)
                    {
                        var numberOfAwaySpeakers = JWSchedulerDataObject.AssignmentsList.Count(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.AwayPublicTalk);
                        if (numberOfAwaySpeakers >= JWSchedulerDataObject.Settings.MaximumAwaySpeakersPerWeek)
                        {
                            availability = PublicTalkOutlineAvailabilityTypes.TooManySpeakersAway;
                            availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.TooManySpeakersAwayThisWeek + " (" + numberOfAwaySpeakers.ToString() + ")";
                        }
                    }
                    else if (publicSpeakerCongregation is not null && publicSpeakerCongregation.MaximumAwaySpeakersPerWeek > 0)
                    {
                        int numberOfAwaySpeakers = 0;
                        // For a visiting congregation, each of its speakers with a future talk on
                        // the date counts once, whatever the number of talks.
                        foreach (var speaker in JWSchedulerDataObject.PublicSpeakersList.Where(x => x.CongregationID == person.CongregationID))
                        {
                            if (speaker.FuturePublicTalks.Any(x => x.Date == date.Date))
                                numberOfAwaySpeakers++;
                        }

                        if (numberOfAwaySpeakers >= publicSpeakerCongregation.MaximumAwaySpeakersPerWeek)
                        {
                            availability = PublicTalkOutlineAvailabilityTypes.TooManySpeakersAway;
                            availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.TooManySpeakersAwayThisWeek + " (" + numberOfAwaySpeakers.ToString() + ")";
                        }
                    }                    
                }
            }

            return (availability, availabilityString, existingTalk, requestStatus);
        }

        public static (PublicTalkOutlineAvailabilityTypes, string) GetRecentPublicTalkOutlineAvailability(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, Person person)
        {
            var availability = PublicTalkOutlineAvailabilityTypes.Available;
            var availabilityString = "";

            // A default date skips every check and returns Available with an empty string.
            if (date != default)
            {
                DateTime fromDate;
                DateTime toDate;

                // Type 1 measures the period in months. With a period of 3 and a date of May 15,
                // the window runs from March 1 to May 31, the end of the date's month.
                if (person.AwayFrequencyType == 1)
                {
                    var from = date.AddMonths(-(person.AwayFrequencyPeriod - 1));
                    fromDate = new DateTime(from.Date.Year, from.Date.Month, 1);

                    var to = date.AddMonths(1);
                    toDate = new DateTime(to.Date.Year, to.Date.Month, 1);
                    toDate = toDate.AddDays(-1);
                }
                else
                {
                    // Other types measure the period in weeks, reaching one extra day on each
                    // side. With a period of 2 and a date of Saturday the 10th, the window runs
                    // from the 2nd to the 18th. A period of 1 covers only the day before and the
                    // day after.
                    fromDate = date.Date.AddDays((person.AwayFrequencyPeriod - 1) * (-7) - 1);
                    toDate = date.Date.AddDays((person.AwayFrequencyPeriod - 1) * (+7) + 1);
                }

                if (person.CongregationID == JWSchedulerDataObject.Congregation.ID)
                {
                    // Both local and away talks count. The date being checked is excluded, because
                    // talks on that date are handled by the caller's existing-talk checks.
                    var recentTalk = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.PersonID == person.PersonID &&
                            (x.Type == AssignmentTypes.LocalPublicTalk || x.Type == AssignmentTypes.AwayPublicTalk) &&
                            x.Date.Date >= fromDate.Date && x.Date.Date <= toDate.Date && x.Date.Date != date.Date);

                    if (recentTalk is not null)
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.RecentTalk;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.RecentPublicTalk + " (" + recentTalk.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                    }
                }
                else
                {
                    // FuturePublicTalks holds dates, so FirstOrDefault returns the default
                    // DateTime when nothing matches, and the next line tests for that value.
                    var recentAwayTalk = person.FuturePublicTalks.FirstOrDefault(x => x.Date.Date >= fromDate.Date && x.Date.Date <= toDate.Date && x.Date.Date != date.Date);

                    if (recentAwayTalk != default(DateTime))
                    {
                        availability = PublicTalkOutlineAvailabilityTypes.RecentTalk;
                        availabilityString = JWSchedulerDataObject.ProgramUI.Unavailable.ToUpper() + ": " + JWSchedulerDataObject.ProgramUI.RecentPublicTalk + " (" + recentAwayTalk.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                    }
                }
            }

            return (availability, availabilityString);
        }

    }
}
