/*
 * Helpers that turn stored schedule, duty, field service and territory data into times, codes and
 * display text. The midweek timing method walks a chain of start times, each built from the
 * previous one plus a part length from the CLMSchedule and fixed gaps, and returns them in a list
 * whose positions callers rely on. The other methods are self-contained mappings: assignment and
 * duty types to app codes, categories and paired duties; meeting and address records to display
 * strings; and territory statuses to a completion percentage. None of them changes the data they
 * read.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {

        /// <summary>
        /// Get the Midweek Meeting timings, including Apply Times, Living Times (including CBS/CLM timings)
        /// </summary>
        internal static List<DateTime> GetMidweekMeetingTimings(JWSchedulerDataObject JWSchedulerDataObject, CLMSchedule cLMSchedule, OtherGroup languageGroup, CongregationEvent cOEvent)
        {
            // The congregation's meeting time is the default; a language group whose ID is not -2
            // uses its own time instead. languageGroup must not be null.
            var MidweekMeetingTime = JWSchedulerDataObject.Congregation.MidweekMeetingTime;
            if (languageGroup.ID != -2)
                MidweekMeetingTime = languageGroup.MidweekMeetingTime;

            // Example with a 19:00 meeting and 10-minute Treasures and Gems parts: intro at 19:05,
            // Treasures 19:06, Gems 19:16, Bible reading 19:26 and the first apply part 19:31.
            var StartTime1 = MidweekMeetingTime.AddMinutes(5); // Introduction
            var StartTime2 = MidweekMeetingTime.AddMinutes(6); // Treasures Talk
            var StartTime3 = StartTime2.AddMinutes(cLMSchedule.TreasuresTalkLength); // Spiritual Gems
            var StartTime4 = StartTime3.AddMinutes(cLMSchedule.SpiritualGemsLength); // Bible Reading

            // The apply types decide whether a part gets a one-minute gap after it: video and
            // discussion parts run straight on, and any other type adds a minute.
            var Apply1Type = GetApplyPartType(PartTypes.Apply1, cLMSchedule);
            var Apply2Type = GetApplyPartType(PartTypes.Apply2, cLMSchedule);
            var Apply3Type = GetApplyPartType(PartTypes.Apply3, cLMSchedule);
            var Apply4Type = GetApplyPartType(PartTypes.Apply4, cLMSchedule);

            var StartTime5 = StartTime4.AddMinutes(5); // Apply Talk 1
            var StartTime6 = StartTime5.AddMinutes(cLMSchedule.Apply1Length);
            // Continuing the example, a 3-minute Apply1 that is neither video nor discussion puts
            // StartTime6 at 19:35 rather than 19:34.
            switch (Apply1Type)
            {
                // For Video/Part Discussion add additional time
                case ApplyPartTypes.Video:
                case ApplyPartTypes.Discussion:
                    break;
                default:
                    StartTime6 = StartTime6.AddMinutes(1);
                    break;
            }
            var StartTime7 = StartTime6.AddMinutes(cLMSchedule.Apply2Length); // Apply Talk 2
            switch (Apply2Type)
            {
                // For Video/Part Discussion add additional time
                case ApplyPartTypes.Video:
                case ApplyPartTypes.Discussion:
                    break;
                default:
                    StartTime7 = StartTime7.AddMinutes(1);
                    break;
            }
            DateTime StartTime8;
            DateTime StartTime9;
            // Without a third apply part, StartTime8 and StartTime9 are set to the same time, one
            // minute after StartTime7, so the later list positions still hold a value.
            if (Apply3Type != ApplyPartTypes.None)
            {
                StartTime8 = StartTime7.AddMinutes(cLMSchedule.Apply3Length); // Apply Talk 3
                switch (Apply3Type)
                {
                    // For Video/Part Discussion add additional time
                    case ApplyPartTypes.Video:
                    case ApplyPartTypes.Discussion:
                        break;
                    default:
                        StartTime8 = StartTime8.AddMinutes(1);
                        break;
                }
                // With a third part but no fourth, StartTime9 is one minute after StartTime8.
                if (Apply4Type != ApplyPartTypes.None)
                {
                    // Here StartTime9 is StartTime8 plus the fourth part's length plus one minute,
                    // and one more minute is added for types other than video or discussion.
                    StartTime9 = StartTime8.AddMinutes(cLMSchedule.Apply4Length + 1); // Apply Talk 4
                    switch (Apply4Type)
                    {
                        // For Video/Part Discussion add additional time
                        case ApplyPartTypes.Video:
                        case ApplyPartTypes.Discussion:
                            break;
                        default:
                            StartTime9 = StartTime9.AddMinutes(1);
                            break;
                    }
                }
                else
                    StartTime9 = StartTime8.AddMinutes(1);
            }
            else
                StartTime8 = StartTime9 = StartTime7.AddMinutes(1);
            // The living parts begin four minutes after StartTime9.
            var StartTime10 = StartTime9.AddMinutes(4); // Living Part 1
            var StartTime11 = StartTime10.AddMinutes(cLMSchedule.Living1Length);
            var StartTime12 = StartTime11.AddMinutes(cLMSchedule.Living2Length); // Living Part 2

            // A value not computed in a given week stays DateTime.MinValue: StartTime14 in a
            // circuit overseer week, and OCTalkTime in any other week.
            DateTime StartTime13 = DateTime.MinValue;
            DateTime StartTime14 = DateTime.MinValue;
            DateTime OCTalkTime = DateTime.MinValue;
            // A null cOEvent makes this comparison false, so the CBS path is taken.
            if (cOEvent?.Type == EventTypes.CircuitOverseer)
            {
                // The OC talk starts where CBS would, after all three living parts, and
                // StartTime13 falls three minutes after it.
                OCTalkTime = StartTime10.AddMinutes(cLMSchedule.Living1Length + cLMSchedule.Living2Length + cLMSchedule.Living3Length); // OC Talk
                StartTime13 = OCTalkTime.AddMinutes(3); // Concluding End Talk
            }
            else
            {
                StartTime13 = StartTime10.AddMinutes(cLMSchedule.Living1Length + cLMSchedule.Living2Length + cLMSchedule.Living3Length); // CBS Time
                StartTime14 = StartTime13.AddMinutes(cLMSchedule.CBSLength); // Concluding End Talk
            }

            // The last time is fixed at 100 minutes after the meeting start, whatever the part
            // lengths are.
            var StartTime15 = MidweekMeetingTime.AddMinutes(100);

            // Callers read this list by position, so the 17 entries must keep this order: index 0
            // is the meeting start, 1 to 15 are StartTime1 to StartTime15, and 16 is the OC talk.
            return new List<DateTime>() { MidweekMeetingTime, StartTime1, StartTime2, StartTime3, StartTime4, StartTime5, StartTime6, StartTime7, StartTime8, StartTime9, StartTime10, StartTime11, StartTime12, StartTime13, StartTime14, StartTime15, OCTalkTime };
        }

        internal static bool IsAssignmentPublicTalk(AssignmentTypes assignmentType)
        {
            return assignmentType == AssignmentTypes.LocalPublicTalk || assignmentType == AssignmentTypes.AwayPublicTalk;
        }
        internal static bool IsAssignmentWeekend(AssignmentTypes assignmentType)
        {
            return assignmentType == AssignmentTypes.Chairman || assignmentType == AssignmentTypes.WatchtowerReader || assignmentType == AssignmentTypes.Custom1 || assignmentType == AssignmentTypes.Custom2;
        }
        /// <summary>
        /// Being an extension method, it can be called as
        /// assignmentType.IsAssignmentPublicTalkOrWeekend().
        /// </summary>
        internal static bool IsAssignmentPublicTalkOrWeekend(this AssignmentTypes assignmentType)
        {
            return IsAssignmentPublicTalk(assignmentType) || IsAssignmentWeekend(assignmentType);
        }
        internal static bool IsAssignmentFieldService(AssignmentTypes assignmentType)
        {
            return assignmentType == AssignmentTypes.FieldServiceConductor || assignmentType == AssignmentTypes.CustomFieldService;
        }
        /// <summary>
        /// Maps an assignment type to the integer code the app uses. CLM true overrides the type
        /// and returns 5. Called with no arguments it returns 0, and any type not listed gets 11.
        /// </summary>
        internal static int GetAppAssignmentType(AssignmentTypes assignmentType = AssignmentTypes.LocalPublicTalk, bool CLM = false)
        {
            if (CLM) return 5;
            else if (assignmentType == AssignmentTypes.LocalPublicTalk) return 0;
            else if (assignmentType == AssignmentTypes.AwayPublicTalk) return 1;
            else if (assignmentType == AssignmentTypes.Chairman) return 2;
            else if (assignmentType == AssignmentTypes.WatchtowerReader) return 3;
            else if (assignmentType == AssignmentTypes.Custom1) return 6;
            else if (assignmentType == AssignmentTypes.Custom2) return 8;
            else if (assignmentType == AssignmentTypes.FieldServiceConductor) return 7;
            else if (assignmentType == AssignmentTypes.CustomFieldService) return 9;
            else return 11;

        }
        /// <summary>
        /// The checks run in order, and any duty outside the standard, cleaning, garden and
        /// maintenance sets is classed as Hospitality.
        /// </summary>
        internal static DutyCategories GetDutyTypeCategory(DutyTypes dutyType)
        {
            if (IsStandardDuty(dutyType))
                return DutyCategories.Standard;
            else if (IsCleaningDuty(dutyType))
                return DutyCategories.Cleaning;
            else if (IsGardenCareDuty(dutyType))
                return DutyCategories.Garden;
            else if (IsMaintenanceDuty(dutyType))
                return DutyCategories.Maintenance;
            else
                return DutyCategories.Hospitality;
        }
        /// <summary>
        /// Extension method covering P1 and P2 of Duty1 to Duty3 and of Duty5 to Duty9, and P1 to
        /// P4 of Duty4.
        /// </summary>
        internal static bool IsStandardDuty(this DutyTypes dutyType)
        {
            return dutyType == DutyTypes.Duty1P1 || dutyType == DutyTypes.Duty1P2 ||
                    dutyType == DutyTypes.Duty2P1 || dutyType == DutyTypes.Duty2P2 ||
                    dutyType == DutyTypes.Duty3P1 || dutyType == DutyTypes.Duty3P2 ||
                    dutyType == DutyTypes.Duty4P1 || dutyType == DutyTypes.Duty4P2 || dutyType == DutyTypes.Duty4P3 || dutyType == DutyTypes.Duty4P4 ||
                    dutyType == DutyTypes.Duty5P1 || dutyType == DutyTypes.Duty5P2 ||
                    dutyType == DutyTypes.Duty6P1 || dutyType == DutyTypes.Duty6P2 ||
                    dutyType == DutyTypes.Duty7P1 || dutyType == DutyTypes.Duty7P2 ||
                    dutyType == DutyTypes.Duty8P1 || dutyType == DutyTypes.Duty8P2 ||
                    dutyType == DutyTypes.Duty9P1 || dutyType == DutyTypes.Duty9P2;
        }
        internal static bool IsCleaningDuty(DutyTypes dutyType)
        {
            return dutyType == DutyTypes.CleaningType1U1 || dutyType == DutyTypes.CleaningType1U2 ||
                    dutyType == DutyTypes.CleaningType2U1 || dutyType == DutyTypes.CleaningType2U2 ||
                    dutyType == DutyTypes.CleaningType3U1 || dutyType == DutyTypes.CleaningType3U2 ||
                    dutyType == DutyTypes.CleaningType4U1 || dutyType == DutyTypes.CleaningType4U2;
        }
        internal static bool IsGardenCareDuty(DutyTypes dutyType)
        {
            return dutyType == DutyTypes.GardenCareType1U1 || dutyType == DutyTypes.GardenCareType1U2 ||
                   dutyType == DutyTypes.GardenCareType2U1 || dutyType == DutyTypes.GardenCareType2U2;
        }
        internal static bool IsMaintenanceDuty(DutyTypes dutyType)
        {
            return dutyType == DutyTypes.MaintenanceTaskU1 || dutyType == DutyTypes.MaintenanceTaskU2 ||
                   dutyType == DutyTypes.MaintenanceTaskU3 || dutyType == DutyTypes.MaintenanceTaskU4;
        }
        /// <summary>
        /// Returns the other unit of the same cleaning or garden pair, U1 for U2 and U2 for U1. Any
        /// other input, including maintenance and standard duties, returns CleaningType2U1.
        /// </summary>
        internal static DutyTypes GetMatchingCleaningGardenDuty(DutyTypes DutyType)
        {
            if (DutyType == DutyTypes.CleaningType1U1)
                return DutyTypes.CleaningType1U2;
            if (DutyType == DutyTypes.CleaningType1U2)
                return DutyTypes.CleaningType1U1;
            if (DutyType == DutyTypes.CleaningType2U1)
                return DutyTypes.CleaningType2U2;
            if (DutyType == DutyTypes.CleaningType2U2)
                return DutyTypes.CleaningType2U1;
            if (DutyType == DutyTypes.CleaningType3U1)
                return DutyTypes.CleaningType3U2;
            if (DutyType == DutyTypes.CleaningType3U2)
                return DutyTypes.CleaningType3U1;
            if (DutyType == DutyTypes.CleaningType4U1)
                return DutyTypes.CleaningType4U2;
            if (DutyType == DutyTypes.CleaningType4U2)
                return DutyTypes.CleaningType4U1;
            if (DutyType == DutyTypes.GardenCareType1U1)
                return DutyTypes.GardenCareType1U2;
            if (DutyType == DutyTypes.GardenCareType1U2)
                return DutyTypes.GardenCareType1U1;
            if (DutyType == DutyTypes.GardenCareType2U1)
                return DutyTypes.GardenCareType2U2;
            if (DutyType == DutyTypes.GardenCareType2U2)
                return DutyTypes.GardenCareType2U1;
            return DutyTypes.CleaningType2U1;
        }
        /// <summary>
        /// Builds one block of text per meeting: a first line with the time and, if any, the groups
        /// in parentheses, then optional location, conductor, custom assignment and notes lines,
        /// then a blank line.
        /// </summary>
        internal static string GetFieldServiceMeetingsText(JWSchedulerDataObject JWSchedulerDataObject, List<FieldServiceMeetingDisplay> fieldServiceMeetings)
        {
            string FieldServiceMeetingsText = "";
            // Sorting uses only Time.TimeOfDay, so meetings are ordered by clock time regardless
            // of their day.
            foreach (var meeting in fieldServiceMeetings.OrderBy(x => x.Time.TimeOfDay))
            {
                FieldServiceMeetingsText += meeting.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                if (meeting.FieldServiceGroups != "")
                    FieldServiceMeetingsText += " (" + meeting.FieldServiceGroups + ")" + Environment.NewLine;
                else
                    FieldServiceMeetingsText += Environment.NewLine;
                if (meeting.Location != "")
                    FieldServiceMeetingsText += meeting.Location + Environment.NewLine;
                if (meeting.ConductorName != "")
                    FieldServiceMeetingsText += JWSchedulerDataObject.CongregationLanguageUI.Conductor + ": " + meeting.ConductorName + Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(meeting.CustomAssignmentName))
                    FieldServiceMeetingsText += JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName + ": " + meeting.CustomAssignmentName + Environment.NewLine;
                if (!string.IsNullOrWhiteSpace(meeting.Notes))
                    FieldServiceMeetingsText += meeting.Notes + Environment.NewLine;
                FieldServiceMeetingsText += Environment.NewLine;
            }
            // Trimming removes the last block's blank separator line. An empty list returns "".
            FieldServiceMeetingsText = FieldServiceMeetingsText.TrimEnd('\r', '\n');
            return FieldServiceMeetingsText;
        }


        /// <summary>
        /// IDs are grouped by their leading digit: 1 to 3 is group 1, 4 to 6 is group 2 and 7 to 9
        /// is group 3. For example, 512 has first digit 5 and so is in group 2. Any other group
        /// number, and any ID whose first digit is 0 or negative, gives false.
        /// </summary>
        internal static bool IsIDInGroup(int ID, int group)
        {
            // Get the first digit of the ID
            var FirstDigit = GetFirstDigit(ID);
            // Check if ID is in group
            if (group == 1)
                return FirstDigit >= 1 && FirstDigit <= 3;
            else if (group == 2)
                return FirstDigit >= 4 && FirstDigit <= 6;
            else if (group == 3)
                return FirstDigit >= 7 && FirstDigit <= 9;
            else return false;
        }

        /// <summary>
        /// Digits are stripped from the right, five at a time while the value is at least 100000,
        /// then one at a time. For example, 1234567 becomes 12 and then 1. Values below 10,
        /// including 0 and negatives, come back unchanged.
        /// </summary>
        internal static int GetFirstDigit(int ID)
        {
            while (ID >= 10)
            {
                if (ID >= 100000)
                    ID /= 100000;
                if (ID >= 10)
                    ID /= 10;
            }
            return ID;
        }


        /// <summary>
        /// Composes the street line from the congregation's territory settings, then appends
        /// suburb, postal code and state, each after a space, when asked for and not blank. Name,
        /// phone and status are appended after " | ".
        /// </summary>
        internal static string GetTerritoryAddressDisplay(JWSchedulerDataObject JWSchedulerDataObject, TerritoryAddress territoryAddress, 
            string apartmentNumber, bool showCitySuburb, bool showPostalCode, bool showStateProvince,
            bool showName = false, bool showPhone = false, string status = "")
        {
            string addressString;
            // The stored format values are 0 to 3: 0, 1 and 2 select the first three apartment
            // layouts listed below, and any other value uses the fourth. With apartment "4",
            // separator "/", number "12" and street "Main St", value 0 gives "4/12 Main St".
            // Without an apartment, value 0 puts the number first and any other value puts the
            // street first.
            if (!string.IsNullOrWhiteSpace(apartmentNumber))
            {
                // Apartment display formats:
                // 1 - aNumber-hNumber Street
                // 2 - hNumber Street-aNumber
                // 3 - Street aNumber-hNumber
                // 4 - Street hNumber-aNumber
                if (JWSchedulerDataObject.CongregationTerritory.ApartmentDisplayFormat == 0)
                    addressString = apartmentNumber + JWSchedulerDataObject.CongregationTerritory.ApartmentSeparator + territoryAddress.Number + " " + territoryAddress.Street;
                else if (JWSchedulerDataObject.CongregationTerritory.ApartmentDisplayFormat == 1)
                    addressString = territoryAddress.Number + " " + territoryAddress.Street + JWSchedulerDataObject.CongregationTerritory.ApartmentSeparator + apartmentNumber;
                else if (JWSchedulerDataObject.CongregationTerritory.ApartmentDisplayFormat == 2)
                    addressString = territoryAddress.Street + " " + apartmentNumber + JWSchedulerDataObject.CongregationTerritory.ApartmentSeparator + territoryAddress.Number;
                else
                    addressString = territoryAddress.Street + " " + territoryAddress.Number + JWSchedulerDataObject.CongregationTerritory.ApartmentSeparator + apartmentNumber;
            }
            else
            {
                // Address display formats:
                // 1 - hNumber Street
                // 2 - Street hNumber
                if (JWSchedulerDataObject.CongregationTerritory.AddressDisplayFormat == 0)
                    addressString = territoryAddress.Number + " " + territoryAddress.Street;
                else
                    addressString = territoryAddress.Street + " " + territoryAddress.Number;
            }
            if (showCitySuburb && !string.IsNullOrWhiteSpace(territoryAddress.Suburb))
                addressString += " " + territoryAddress.Suburb;
            if (showPostalCode && !string.IsNullOrWhiteSpace(territoryAddress.PostalCode))
                addressString += " " + territoryAddress.PostalCode;
            if (showStateProvince && !string.IsNullOrWhiteSpace(territoryAddress.State))
                addressString += " " + territoryAddress.State;

            if (showName && !string.IsNullOrWhiteSpace(territoryAddress.Name))
                addressString += " | " + territoryAddress.Name;
            if (showPhone && !string.IsNullOrWhiteSpace(territoryAddress.Phone))
                addressString += " | " + territoryAddress.Phone;

            if (!string.IsNullOrWhiteSpace(status))
                addressString += " | " + status;
            // Only trailing spaces are trimmed, such as the one left when Street is empty.
            addressString = addressString.TrimEnd(' ');
            return addressString;
        }

        /// <summary>
        /// Builds a date part, then a time part. Date formats 0 to 3 give the abbreviated day name,
        /// the full day name, the day-month form and the short date; 4 and unknown values give
        /// nothing. Time format 0 adds only the AM/PM marker. Format 1 adds the hour: HH when
        /// UserTimeFormat is 1, otherwise hh followed directly by the marker. Format 2 adds the
        /// full time, and other values add nothing. The time part begins with a space, so with date
        /// format 4 the result starts with one.
        /// </summary>
        internal static string GetTerritoryNotHomeDateString(JWSchedulerDataObject JWSchedulerDataObject, DateTime date, int notHomeDateFormat, int notHomeTimeFormat)
        {
            string dateString = "";
            if (notHomeDateFormat == 0)
                dateString = JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedDayName(date.DayOfWeek);
            else if (notHomeDateFormat == 1)
                dateString = JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(date.DayOfWeek);
            else if (notHomeDateFormat == 2)
                dateString = date.ToString(JWSchedulerDataObject.Settings.DayMonthFormat);
            else if (notHomeDateFormat == 3)
                dateString = date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
            else if (notHomeDateFormat == 4)
                dateString = "";
            if (notHomeTimeFormat == 0)
                dateString += " " + (date.Hour < 12 ? JWSchedulerDataObject.ProgramUI.AM : JWSchedulerDataObject.ProgramUI.PM);
            else if (notHomeTimeFormat == 1)
                dateString += " " + (JWSchedulerDataObject.Settings.UserTimeFormat == 1 ? date.ToString("HH") : date.ToString("hh") + (date.Hour < 12 ? JWSchedulerDataObject.ProgramUI.AM : JWSchedulerDataObject.ProgramUI.PM));
            else if (notHomeTimeFormat == 2)
                dateString += " " + date.ToString(JWSchedulerDataObject.Settings.TimeFormat);
            return dateString;
        }


        /// <summary>
        /// Scores each address and apartment out of N = TerritoriesNotAtHomeAttempts. Available
        /// counts N outstanding points, NotHome counts N minus the attempts made, and any other
        /// status counts none; the result is (max - outstanding) / max, rounded. Example with N = 3
        /// and four addresses, one Available (3), one NotHome after one attempt (2) and two Home
        /// (0): outstanding is 5, max is 12, and 7/12 rounds to 58.
        /// </summary>
        internal static int GetTerritoryCompletedPercentage(JWSchedulerDataObject JWSchedulerDataObject, int territoryID)
        {
            //Get completed percentage for each address.
            int badStatusOwner = 0;
            int badStatus = 0;
            // Addresses of type Apartment are left out here; apartments are scored from
            // TerritoryAddressApartments below.
            var allAddresses = JWSchedulerDataObject.TerritoryAddressesList.Where(x => x.TerritoryID == territoryID && x.AddressType != (int)TerritoryAddressTypes.Apartment);
            var allApartments = JWSchedulerDataObject.TerritoryAddressApartments.Where(x => x.TerritoryID == territoryID);

            badStatusOwner = allAddresses.Count(x => x.Status == (int)TerritoryAddressStatusTypes.Available) * JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts;
            // NotHome entries that already have N attempts are skipped, which has the same effect
            // as adding N - N = 0.
            foreach (var address in allAddresses.Where(x => x.Status == (int)TerritoryAddressStatusTypes.NotHome && x.NotHomeAttempt != JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts))
            {
                badStatus += JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts - address.NotHomeAttempt;
            }

            var aptbadStatusOwner = allApartments.Count(x => x.Status == (int)TerritoryAddressStatusTypes.Available) * JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts;
            var aptbadStatus = 0;
            foreach (var address in allApartments.Where(x => x.Status == (int)TerritoryAddressStatusTypes.NotHome && x.NotHomeAttempt != JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts))
            {
                aptbadStatus += JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts - address.NotHomeAttempt;
            }

            int total = badStatusOwner + badStatus + aptbadStatusOwner + aptbadStatus;
            // Addresses and apartments of any status count toward the maximum, so those with other
            // statuses raise the percentage as if they were complete.
            var maximumTotal = (allAddresses.Count() + allApartments.Count()) * JWSchedulerDataObject.CongregationTerritory.TerritoriesNotAtHomeAttempts;
            var percent = (double)(maximumTotal - total) / maximumTotal;
            var completedPercentage = (int)Math.Round(percent * 100);
            // -1 means that no address or apartment of the territory is in the Available, Home or
            // NotHome state, for example when the territory has none at all.
            if (allAddresses.Count(x => x.Status == (int)TerritoryAddressStatusTypes.Available || x.Status == (int)TerritoryAddressStatusTypes.Home || x.Status == (int)TerritoryAddressStatusTypes.NotHome) + allApartments.Count(x => x.Status == (int)TerritoryAddressStatusTypes.Available || x.Status == (int)TerritoryAddressStatusTypes.Home || x.Status == (int)TerritoryAddressStatusTypes.NotHome) > 0)
                return completedPercentage;
            else
                return -1;
        }
    }
}
