/*
 * Builds display text about people and public speaker requests: request status labels, formatted
 * names, vCard text, lists of missing person or emergency-contact details, and scheduling conflict
 * warnings. Every label comes from the ProgramUI or CongregationLanguageUI strings on the shared
 * data object passed in. Comma-separated lists are built with a trailing ", " that is trimmed at
 * the end. Multi-line warnings are built with a trailing newline per item that is trimmed the same
 * way. GetCLMSchedulePersonDisplayWarnings combines the away, existing part and existing duty
 * helpers, keeping only the first warning found.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Helpers
{
    public static partial class HelperMethods
    {
        /// <summary>
        /// Picks a label from two things: which side made the request, and its RequestStatus.
        /// ActionRequired is also consulted for some statuses. A null request, or a status that
        /// matches no branch, falls through to NotRequested at the end.
        /// </summary>
        internal static string CreatePublicSpeakerRequestStatusText(Models.JWSchedulerDataObject  JWSchedulerDataObject, Models.PublicSpeakerRequest publicSpeakerRequest, bool includeNewLine)
        {
            // Joins the main label to its detail. For example, NewRequest sent by us gives
            // RequestSent + " - " + AwaitingReply on one line, or the same two strings on separate
            // lines when includeNewLine is true.
            string delimiter = " - ";

            if (includeNewLine)
            {
                delimiter = Environment.NewLine;
            }

            if (publicSpeakerRequest != null)
            {
                // A request whose requester is our own congregation is one we sent, so its labels
                // describe waiting for the other congregation and our own confirmation. The else
                // branch handles requests received from another congregation.
                if (publicSpeakerRequest.RequesterCongregationID == JWSchedulerDataObject.Congregation.ID)
                {
                    if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest)
                    {
                        return JWSchedulerDataObject.ProgramUI.RequestSent + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingReply;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Edited)
                    {
                        // Edited requests show the same text as new ones.
                        return JWSchedulerDataObject.ProgramUI.RequestSent + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingReply;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedApprovals)
                    {
                        return JWSchedulerDataObject.ProgramUI.ReplyReceived + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingYourConfirmation;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedNoApprovals && publicSpeakerRequest.ActionRequired)
                    {
                        return JWSchedulerDataObject.ProgramUI.ReplyReceived + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingYourAcknowledgement;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedNoApprovals && !publicSpeakerRequest.ActionRequired)
                    {
                        return JWSchedulerDataObject.ProgramUI.ReplyReceived + delimiter + JWSchedulerDataObject.ProgramUI.NoApprovedSpeakers;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed)
                    {
                        return JWSchedulerDataObject.ProgramUI.Confirmed;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated && publicSpeakerRequest.ActionRequired)
                    {
                        // Updated and the acknowledgement are joined by a single space rather than
                        // the delimiter. With includeNewLine the result is therefore two lines:
                        // Confirmed, then Updated followed by AwaitingYourAcknowledgement.
                        return JWSchedulerDataObject.ProgramUI.Confirmed + delimiter + JWSchedulerDataObject.ProgramUI.Updated + " " + JWSchedulerDataObject.ProgramUI.AwaitingYourAcknowledgement;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated)
                    {
                        return JWSchedulerDataObject.ProgramUI.Confirmed + delimiter + JWSchedulerDataObject.ProgramUI.Updated;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Cancelled)
                    {
                        return JWSchedulerDataObject.ProgramUI.Cancelled;
                    }
                }
                else
                {
                    // On the receiving side, both new and edited requests await our response.
                    if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.NewRequest)
                    {
                        return JWSchedulerDataObject.ProgramUI.NewRequest + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingYourResponse;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Edited)
                    {
                        return JWSchedulerDataObject.ProgramUI.NewRequest + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingYourResponse;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedApprovals)
                    {
                        return JWSchedulerDataObject.ProgramUI.Replied + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingConfirmation;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.RepliedNoApprovals)
                    {
                        // Unlike the sending side, ActionRequired is not consulted here, so every
                        // RepliedNoApprovals request shows the same text.
                        return JWSchedulerDataObject.ProgramUI.Replied + delimiter + JWSchedulerDataObject.ProgramUI.NoApprovedSpeakers;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Confirmed)
                    {
                        return JWSchedulerDataObject.ProgramUI.Confirmed;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated && publicSpeakerRequest.ActionRequired)
                    {
                        return JWSchedulerDataObject.ProgramUI.Confirmed + delimiter + JWSchedulerDataObject.ProgramUI.Updated + " " + JWSchedulerDataObject.ProgramUI.AwaitingYourAcknowledgement;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.ConfirmedUpdated)
                    {
                        return JWSchedulerDataObject.ProgramUI.Confirmed + delimiter + JWSchedulerDataObject.ProgramUI.Updated;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Cancelled && publicSpeakerRequest.ActionRequired)
                    {
                        return JWSchedulerDataObject.ProgramUI.Cancelled + delimiter + JWSchedulerDataObject.ProgramUI.AwaitingYourAcknowledgement;
                    }
                    else if (publicSpeakerRequest.RequestStatus == PublicSpeakerRequestStatuses.Cancelled)
                    {
                        return JWSchedulerDataObject.ProgramUI.Cancelled;
                    }
                }
            }


            // Reached for a null request or an unmatched status.
            return JWSchedulerDataObject.ProgramUI.NotRequested;
        }

        /// <summary>
        /// Maps each NameFormats value to one prebuilt name property on Person.
        /// DisplayNameLastFirstName is the only format that combines two properties.
        /// </summary>
        internal static string GetPersonName(Models.Person person, Enums.NameFormats nameFormat)
        {
            switch (nameFormat)
            {
                case Enums.NameFormats.FirstLastName:
                    return person.FullNameNoMiddle;
                case Enums.NameFormats.FirstMiddleLastName:
                    return person.FullName;
                case Enums.NameFormats.LastFirstName:
                    return person.FullNameReverse;
                case Enums.NameFormats.LastCommaFirstName:
                    return person.FullNameReverseComma;
                case Enums.NameFormats.LastCommaFirstMiddleName:
                    return person.FullNameReverseWithMiddleComma;
                case Enums.NameFormats.DisplayName:
                    return person.DisplayName;
                case Enums.NameFormats.DisplayNameLastFirstName:
                    // Gives the display name, then " - ", then the reversed comma-separated full
                    // name.
                    return person.DisplayName + " - " + person.FullNameReverseComma;
                default:
                    return ""; // Should not have been triggered
            }
        }

        /// <summary>
        /// Assembles a vCard 4.0 text one property per line, with lines separated by
        /// Environment.NewLine. BDAY, the TEL lines and ADR are written only when their data is
        /// present. FN, N, EMAIL and GENDER are always written.
        /// </summary>
        internal static string GetPersonvCard(Models.Person person)
        {
            string vCardString = "BEGIN:VCARD" + Environment.NewLine;

            vCardString += "VERSION:4.0" + Environment.NewLine;
            // FN, the formatted name, uses DisplayName rather than a name built from the name
            // parts.
            vCardString += "FN:" + person.DisplayName + Environment.NewLine;
            // N holds five semicolon-separated components: family, given, additional, prefix and
            // suffix. The ";;" leaves the prefix component empty.
            vCardString += "N:" + person.LastName + ";" + person.FirstName + ";" + person.MiddleName + ";;" + person.Suffix + Environment.NewLine;

            if (person.DOB.HasValue)
            {
                // yyyyMMdd gives the basic date form, for example 19850307.
                vCardString += "BDAY:" + person.DOB.Value.ToString("yyyyMMdd") + Environment.NewLine;
            }

            // EMAIL is written even when Email is blank, giving a line with an empty value.
            vCardString += "EMAIL:" + person.Email + Environment.NewLine;
            // Any Gender other than Male is written as F.
            vCardString += "GENDER:" + (person.Gender == Gender.Male ? "M" : "F") + Environment.NewLine;

            if (!(string.IsNullOrWhiteSpace(person.PhoneHome)))
            {
                // Each phone uses a TYPE parameter so the three numbers stay distinct. Blank or
                // whitespace-only numbers are left out.
                vCardString += "TEL;TYPE=home:" + person.PhoneHome + Environment.NewLine;
            }

            if (!(string.IsNullOrWhiteSpace(person.PhoneMobile)))
            {
                vCardString += "TEL;TYPE=cell:" + person.PhoneMobile + Environment.NewLine;
            }

            if (!(string.IsNullOrWhiteSpace(person.PhoneWork)))
            {
                vCardString += "TEL;TYPE=work:" + person.PhoneWork + Environment.NewLine;
            }

            if (!(string.IsNullOrWhiteSpace(person.Address)))
            {
                // ADR has seven semicolon-separated components. The two leading empty components
                // are the post office box and extended address, so the whole Address string lands
                // in the street component and the later components are absent.
                vCardString += "ADR;TYPE=home:;;" + person.Address + Environment.NewLine;
            }

            // No newline follows END:VCARD.
            vCardString += "END:VCARD";

            return vCardString;
        }

        /// <summary>
        /// Checks each field only if its Settings flag is on. For each blank field it appends that
        /// field's label plus ", ". With the first-name and email checks on and both fields blank,
        /// the result is the FirstName label, ", ", then the Email label. The result is empty when
        /// nothing is missing or every flag is off.
        /// </summary>
        internal static string GetMissingPersonInformation(Models.JWSchedulerDataObject JWSchedulerDataObject, Models.Person person)
        {
            string returner = "";

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsFirstName)
            {
                if (string.IsNullOrWhiteSpace(person.FirstName))
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.FirstName + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsLastName)
            {
                if (string.IsNullOrWhiteSpace(person.LastName))
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.LastName + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsAddress)
            {
                // Address (unless linked to family and in a family)
                if (string.IsNullOrWhiteSpace(person.Address) && !person.LinkAddressToFamily)
                {
                    // A person not linked to the family address is reported whenever their own
                    // address is blank.
                    returner += JWSchedulerDataObject.CongregationLanguageUI.Address + ", ";
                }
                // Address (if head of family and in a family)
                else if (string.IsNullOrWhiteSpace(person.Address) && person.FamilyHead)
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.Address + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsEmail)
            {
                if (string.IsNullOrWhiteSpace(person.Email))
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.Email + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsPhone)
            {
                // Phone should have either Phone or Mobile
                if (string.IsNullOrWhiteSpace(person.PhoneHome) && string.IsNullOrWhiteSpace(person.PhoneMobile))
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.Phone + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsDateOfBirth)
            {
                // Date of Birth
                if (!person.DOB.HasValue)
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.DateOfBirth + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsFamily)
            {
                // Family
                if (person.FamilyID <= 0)
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.Family + ", ";
                }
            }

            if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsDateImmersed)
            {
                // Date Immersed
                if (person.Privilege != Privilege.No && person.Privilege != Privilege.UBP) // Publisher is always baptised
                {
                    if (!person.DateOfBaptism.HasValue)
                    {
                        returner += JWSchedulerDataObject.CongregationLanguageUI.DateOfBaptism + ", ";
                    }
                }
            }

            // Removes the trailing ", " left by the last label. For example, "A, B, " becomes "A,
            // B".
            return returner.TrimEnd(' ').TrimEnd(',');
        }

        /// <summary>
        /// Reports problems only when the EmergencyContactsMissingContactDetails setting is on;
        /// otherwise it returns an empty string. An empty list yields just the
        /// EmergencyContactsMissing label. Each problem contact is reported by its position in the
        /// list.
        /// </summary>
        internal static string GetEmergencyContactsMissing(Models.JWSchedulerDataObject JWSchedulerDataObject, List<Models.EmergencyContact> emergencyContacts)
        {
            //Loop each one
            //Look up the person
            //If person not found show it
            //If not found show for missing name
            //If not found show for phone, mobile or email (has one)

            string returner = "";

            if (JWSchedulerDataObject.Settings.EmergencyContactsMissingContactDetails)
            {
                if (emergencyContacts.Count == 0)
                {
                    returner += JWSchedulerDataObject.CongregationLanguageUI.EmergencyContactsMissing + ", ";
                }

                // Position counter starting at 1. It advances for every contact, including ones
                // with no problem, so with a good first contact and a bad second one the text
                // reads "... 2: ...".
                int count = 1;

                foreach (var emergencyContact in emergencyContacts)
                {
                    // A contact marked as a congregation person whose linked ID is not found in
                    // PersonsListHere is reported as not linked. One that is found is not checked
                    // any further.
                    if (emergencyContact.CongregationPerson && !JWSchedulerDataObject.PersonsListHere.Any(x => x.PersonID == emergencyContact.CongregationPersonID))
                    {
                        returner += JWSchedulerDataObject.CongregationLanguageUI.EmergencyContact + " " + count.ToString() + ": " + JWSchedulerDataObject.CongregationLanguageUI.NotLinked + ", ";
                    }
                    else if (!emergencyContact.CongregationPerson)
                    {
                        // For contacts outside the congregation, having no phone, mobile or email
                        // takes precedence. A missing name is reported only when at least one of
                        // those is present, so each contact yields at most one problem.
                        if (string.IsNullOrWhiteSpace(emergencyContact.Phone) && string.IsNullOrWhiteSpace(emergencyContact.Mobile) && string.IsNullOrWhiteSpace(emergencyContact.Email))
                        {
                            returner += JWSchedulerDataObject.CongregationLanguageUI.EmergencyContact + " " + count.ToString() + ": " + JWSchedulerDataObject.CongregationLanguageUI.ContactInformation + ", ";
                        }
                        else if (string.IsNullOrWhiteSpace(emergencyContact.Name))
                        {
                            returner += JWSchedulerDataObject.CongregationLanguageUI.EmergencyContact + " " + count.ToString() + ": " + JWSchedulerDataObject.CongregationLanguageUI.Name + ", ";
                        }
                    }

                    count += 1;
                }
            }

            return returner.TrimEnd(' ').TrimEnd(',');
        }

        /// <summary>
        /// An endDate left at its default DateTime value selects the single-day check, whose text
        /// includes the start date in the ShortDateFormat setting. A real endDate selects the
        /// date-range check, whose text has no date.
        /// </summary>
        public static string GetAwayWarningText(Models.JWSchedulerDataObject JWSchedulerDataObject, Models.Person person, DateTime startDate, DateTime endDate = new DateTime())
        {
            string returner = "";

            if (endDate == new DateTime() && JWSchedulerDataObject.IsAway(person.ID, startDate))
            {
                returner += JWSchedulerDataObject.ProgramUI.Away + " " + startDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + System.Environment.NewLine;
            }
            else if (JWSchedulerDataObject.IsAwayDateRange(person.ID, startDate, endDate))
            {
                returner += JWSchedulerDataObject.ProgramUI.Away + System.Environment.NewLine;
            }

            // Removes the trailing newline, so a person who is not away gets an empty string.
            return returner.TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Runs the checks in a fixed priority order: away, the person's own part that day, a
        /// family member's part that day, a recent CLM assignment, then a duty that week. Each
        /// check runs only while warningText is still blank. So at most one warning is returned,
        /// and at most one of the three flags is true, telling the caller which kind it is.
        /// </summary>
        public static (string warningText, bool away, bool existingPart, bool existingDuty) GetCLMSchedulePersonDisplayWarnings(Models.JWSchedulerDataObject JWSchedulerDataObject, Models.Person person, Enums.PartTypes partType, DateTime meetingDate, int weeksGap, bool avoidSchedulingFamilyOnSameDay)
        {
            string warningText = "";
            bool away = false;
            bool existingPart = false;
            bool existingDuty = false;

            // Check person is not away
            string awayWarning = GetAwayWarningText(JWSchedulerDataObject, person, meetingDate);

            if (!string.IsNullOrWhiteSpace(awayWarning))
            {
                away = true;

                warningText = awayWarning;
            }

            if (string.IsNullOrWhiteSpace(warningText))
            {
                string existingPartWarning = GetExistingPartWarningText(JWSchedulerDataObject, person, meetingDate);
                if (!string.IsNullOrWhiteSpace(existingPartWarning))
                {
                    existingPart = true;

                    warningText = existingPartWarning;
                }
            }

            if (string.IsNullOrWhiteSpace(warningText) && avoidSchedulingFamilyOnSameDay)
            {
                // Requiring person.FamilyID > 0 inside the filter means a person without a family
                // matches no one, and the person is excluded from their own family. The loop stops
                // at the first family member with a part, whose part text is shown in parentheses.
                foreach (var familyMember in JWSchedulerDataObject.PersonsListHere.Where(x => person.FamilyID > 0 && x.FamilyID == person.FamilyID && x.PersonID != person.PersonID))
                {
                    string existingPartWarning = GetExistingPartWarningText(JWSchedulerDataObject, familyMember, meetingDate);
                    if (!string.IsNullOrWhiteSpace(existingPartWarning))
                    {
                        existingPart = true;

                        warningText = JWSchedulerDataObject.ProgramUI.FamilyOnSameDay + " (" + existingPartWarning + ")";

                        //Allow to break early as this is all we care about
                        break;
                    }
                }
            }

            // A gap of 0 or 1 week skips this check. Otherwise the window extends weeksGap*7 days
            // on each side of the meeting. For weeksGap 2 and a meeting on the 15th, assignments
            // dated from the 1st to the 29th inclusive are searched.
            if (string.IsNullOrWhiteSpace(warningText) && weeksGap > 1)
            {
                //Get a date range before and after to search.
                DateTime startDate = meetingDate.AddDays(weeksGap * -7);
                DateTime endDate = meetingDate.AddDays(weeksGap * 7);

                // Look for existing CLM parts of the same kind (school or non-school)
                CLMAssignment conflictingClmAssignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.PersonID == person.PersonID && x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && IsSchoolPart(partType) == IsSchoolPart(x.PartType));

                if (conflictingClmAssignment != null)
                {
                    existingPart = true;

                    // The message follows the kind of the part being scheduled, and the
                    // conflicting assignment's date is added in parentheses.
                    if (IsSchoolPart(partType))
                    {
                        warningText = JWSchedulerDataObject.ProgramUI.RecentSchool + " (" + conflictingClmAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                    }
                    else
                    {
                        warningText = JWSchedulerDataObject.ProgramUI.RecentNonSchool + " (" + conflictingClmAssignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")";
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(warningText))
            {
                string existingDutyWarning = GetExistingDutyWarningText(JWSchedulerDataObject, person, meetingDate);

                if (!string.IsNullOrWhiteSpace(existingDutyWarning))
                {
                    existingDuty = true;
                    warningText = existingDutyWarning;
                }
            }

            return (warningText, away, existingPart, existingDuty);
        }

        /// <summary>
        /// Lists the person's existing parts, one per line, for a single day or for an inclusive
        /// date range. Field service conductor and custom field service assignments are never
        /// listed.
        /// </summary>
        public static string GetExistingPartWarningText(Models.JWSchedulerDataObject JWSchedulerDataObject, Models.Person person, DateTime startDate, DateTime endDate = new DateTime())
        {
            string returner = "";

            if (endDate == new DateTime()) 
            {
                // In single-day mode, the Watchtower Study conductor is listed only when the date
                // falls on either configured weekend meeting day.
                if (startDate.DayOfWeek == JWSchedulerDataObject.Congregation.WeekendMeetingDay || startDate.DayOfWeek == JWSchedulerDataObject.Congregation.WeekendMeetingDayNextYear)
                {
                    if (JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID == person.PersonID)
                    {
                        returner += JWSchedulerDataObject.ProgramUI.WatchtowerStudyConductor + Environment.NewLine;
                    }
                }

                DateTime checkDate = startDate;

                // Dates more than a year before the current clock skip the assignment lookups
                // entirely, so the result depends on when the code runs. The conductor check above
                // still applies.
                if (checkDate > DateTime.Now.AddYears(-1))
                {
                    // Weekend dates are compared against the date GetNextWeekday gives from the
                    // day before with Saturday. Weekdays use six days before with Monday. Only
                    // assignments on exactly that resulting date are listed.
                    if (startDate.DayOfWeek == DayOfWeek.Saturday || startDate.DayOfWeek == DayOfWeek.Sunday)
                    {
                        checkDate = GetNextWeekday(startDate.AddDays(-1), DayOfWeek.Saturday);
                    }
                    else
                    {
                        checkDate = GetNextWeekday(startDate.AddDays(-6), DayOfWeek.Monday);
                    }

                    // CLM Assignments
                    foreach (CLMAssignment clmAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == checkDate.Date && x.PersonID == person.PersonID))
                    {
                        returner += JWSchedulerDataObject.GetCLMPartTitle(clmAssignment.Date, clmAssignment.PartType, clmAssignment.LanguageGroupID) + Environment.NewLine;
                    }

                    // Non-CLM Assignments
                    foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == checkDate.Date && x.PersonID == person.PersonID && x.Type != Enums.AssignmentTypes.FieldServiceConductor
                    && x.Type != Enums.AssignmentTypes.CustomFieldService))
                    {
                        returner += JWSchedulerDataObject.GetAssignmentName(assignment.Type) + Environment.NewLine;
                    }
                }
            }
            else // Check within a date range (Meeting Part Notifications)
            {
                // Watchtower Study
                if (JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID == person.PersonID)
                {
                    returner += JWSchedulerDataObject.ProgramUI.WatchtowerStudyConductor + Environment.NewLine;
                }

                // CLM Assignments
                foreach (CLMAssignment clmAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && x.PersonID == person.PersonID))
                {
                    returner += JWSchedulerDataObject.GetCLMPartTitle(clmAssignment.Date, clmAssignment.PartType, clmAssignment.LanguageGroupID) + Environment.NewLine;
                }

                // Non-CLM Assignments
                foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && x.PersonID == person.PersonID && x.Type != Enums.AssignmentTypes.FieldServiceConductor
                && x.Type != Enums.AssignmentTypes.CustomFieldService))
                {
                    returner += JWSchedulerDataObject.GetAssignmentName(assignment.Type) + Environment.NewLine;
                }
            }

            return returner.TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Lists the person's standard duties, one per line, that are assigned directly to a person
        /// and carry a UserID equal to the person's PersonID. Single-day mode compares one computed
        /// date; range mode takes every duty dated within the inclusive range.
        /// </summary>
        public static string GetExistingDutyWarningText(Models.JWSchedulerDataObject JWSchedulerDataObject, Models.Person person, DateTime startDate, DateTime endDate = new DateTime())
        {
            string returner = "";
            
            if (endDate == new DateTime())
            {
                DateTime checkDate = startDate;

                // Like the part check, dates more than a year before now produce no duties.
                if (checkDate > DateTime.Now.AddYears(-1))
                {
                    // The date is looked up with Monday when it is a Tuesday or a midweek meeting
                    // day, or when duties are assigned by weekday. Otherwise it is looked up with
                    // Saturday. In both cases the lookup starts six days before the date.
                    if (startDate.DayOfWeek == DayOfWeek.Tuesday || startDate.DayOfWeek == JWSchedulerDataObject.Congregation.MidweekMeetingDay || startDate.DayOfWeek == JWSchedulerDataObject.Congregation.MidweekMeetingDayNextYear
                        || JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == (int)Enums.AssignBy.Weekday)
                    {
                        checkDate = GetNextWeekday(startDate.AddDays(-6), DayOfWeek.Monday);
                    }
                    else
                    {
                        checkDate = GetNextWeekday(startDate.AddDays(-6), DayOfWeek.Saturday);
                    }

                    // Duties
                    foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => IsStandardDuty(x.Type) && x.Date.Date == checkDate.Date && x.AssignTo == Enums.ScheduleAssignToTypes.Person && x.UserID == person.PersonID))
                    {
                        returner += JWSchedulerDataObject.GetDutyName(duty.Type) + Environment.NewLine;
                    }
                }
            }
            else
            {

                // Range mode skips both the date adjustment and the one-year limit.
                foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => IsStandardDuty(x.Type) && x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && x.AssignTo == Enums.ScheduleAssignToTypes.Person && x.UserID == person.PersonID))
                {
                    returner += JWSchedulerDataObject.GetDutyName(duty.Type) + Environment.NewLine;
                }
            }
        
            // Drops the final newline, leaving an empty string when no duty was found.
            return returner.TrimEnd('\r', '\n');
        }
    }
}
