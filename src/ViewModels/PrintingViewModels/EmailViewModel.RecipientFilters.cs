/*
 * Builds recipient lists and a missing-details report for emailing, reading all data from the
 * shared JWSchedulerDataObject collections and settings. The report method takes one person and,
 * when that person leads a field service group, lists every group member whose enabled profile
 * fields or emergency contacts are incomplete. The assignment and duty methods collect the people
 * who have work in a seven-day window, looking each one up in EmailToPersonsAssignFilter so only
 * people in that list are returned. GetPersonsWithAnyAssignmentsDuties merges those two results.
 * The territory method separately finds people holding territories past the congregation's overdue
 * period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Media.Media3D;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.WindowsAPICodePack.Dialogs;
using MicroMvvm;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    internal partial class EmailViewModel : ObservableObject
    {
        #region Private Methods

        /// <summary>
        /// Gets required persons missing information.
        /// </summary>
        /// <returns></returns>
        private string GetPersonsMissingInformation(string personID)
        {
            // Stays empty unless the person is a group overseer or assistant, so any other ID, or
            // one not found, returns an empty string.
            string missingInformation = "";

            /////// Missing Person Information

            Person? groupOverseer = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ID == personID);
            if (groupOverseer is not null && (groupOverseer.GroupResponsibility is GroupResponsibilities.Overseer || groupOverseer.GroupResponsibility is GroupResponsibilities.Assistant))
            {
                FieldServiceGroup? fieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == groupOverseer.FieldServiceGroupID);
                if (fieldServiceGroup is not null)
                {
                    // The group name heads the report on its own line.
                    missingInformation += $"{fieldServiceGroup.Name}{Environment.NewLine}";
                }

                string personsWithMissingInformation = "";
                // Every member sharing the leader's group ID is checked, including the leader, and
                // each check below runs only when its matching setting is on.
                foreach (Person? personInGroup in JWSchedulerDataObject.PersonsListHere.Where(x => x.FieldServiceGroupID == groupOverseer.FieldServiceGroupID))
                {
                    // Each missing field is appended with a trailing ", " that is trimmed before
                    // output, e.g. "First name, Email, " becomes "First name, Email".
                    string personMissingInformation = "";
                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsFirstName && string.IsNullOrWhiteSpace(personInGroup.FirstName))
                    {
                        personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.FirstName + ", ";
                    }

                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsLastName && string.IsNullOrWhiteSpace(personInGroup.LastName))
                    {
                        personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.LastName + ", ";
                    }

                    // An empty address counts as missing only when the person is not set to use
                    // the family's address.
                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsAddress && string.IsNullOrWhiteSpace(personInGroup.Address) && !personInGroup.LinkAddressToFamily)
                    {
                        personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.Address + ", ";
                    }

                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsEmail && string.IsNullOrWhiteSpace(personInGroup.Email))
                    {
                        personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.Email + ", ";
                    }

                    // Phone is reported once, and only when both the home and mobile numbers are
                    // blank.
                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsPhone && (string.IsNullOrWhiteSpace(personInGroup.PhoneHome) && string.IsNullOrWhiteSpace(personInGroup.PhoneMobile)))
                    {
                        personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.Phone + ", ";
                    }

                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsDateOfBirth)
                    {
                        if (personInGroup.DOB is null)
                        {
                            personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.DateOfBirth + ", ";
                        }
                    }

                    // A FamilyID of zero or less means no family is assigned.
                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsFamily && personInGroup.FamilyID <= 0)
                    {
                        personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.Family + ", ";
                    }

                    // The baptism date is only required when the privilege is neither No nor UBP.
                    if (JWSchedulerDataObject.Settings.MissingPersonInformationFieldsDateImmersed &&
                        personInGroup.Privilege is not Privilege.No and not Privilege.UBP)
                    {
                        if (personInGroup.DateOfBaptism is null)
                        {
                            personMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.DateImmersed + ", ";
                        }
                    }

                    // Contacts
                    string contactMissingInformation = "";
                    // Contacts belong to the member through PersonID, and the list is built even
                    // when the contact check is switched off.
                    List<EmergencyContact> emergencyContactsList = JWSchedulerDataObject.EmergencyContactsList.Where(x => x.PersonID == personInGroup.PersonID).ToList();
                    if (JWSchedulerDataObject.Settings.EmergencyContactsMissingContactDetails)
                    {
                        // Having no contacts at all gives a single EmergencyContactsMissing text
                        // with no trailing separator.
                        if (emergencyContactsList.Count == 0)
                        {
                            contactMissingInformation += JWSchedulerDataObject.CongregationLanguageUI.EmergencyContactsMissing;
                        }
                        else
                        {
                            foreach (EmergencyContact emergencyContact in emergencyContactsList)
                            {
                                // A contact marked as a congregation person is flagged NotLinked
                                // when its linked ID matches nobody in PersonsListHere. An outside
                                // contact is flagged when its phone, mobile and email are all
                                // blank.
                                if (emergencyContact.CongregationPerson && !JWSchedulerDataObject.PersonsListHere.Any(x => x.PersonID == emergencyContact.CongregationPersonID))
                                {
                                    contactMissingInformation += emergencyContact.Name + " (" + JWSchedulerDataObject.CongregationLanguageUI.NotLinked + "), ";
                                }
                                else if (!emergencyContact.CongregationPerson && (string.IsNullOrWhiteSpace(emergencyContact.Phone) && string.IsNullOrWhiteSpace(emergencyContact.Mobile) && string.IsNullOrWhiteSpace(emergencyContact.Email)))
                                {
                                    contactMissingInformation += emergencyContact.Name + " (" + JWSchedulerDataObject.CongregationLanguageUI.ContactInformation + "), ";
                                }
                            }
                        }
                    }

                    // A member appears only if either check found something, e.g. "Name", then " -
                    // Missing person information: Email", then a blank line.
                    if (!string.IsNullOrWhiteSpace(personMissingInformation) || !string.IsNullOrWhiteSpace(contactMissingInformation))
                    {
                        personsWithMissingInformation += $"{personInGroup.DisplayName}{Environment.NewLine}";

                        if (!string.IsNullOrWhiteSpace(personMissingInformation))
                        {
                            // The label comes from CongregationLanguageUI, so the report follows
                            // the congregation's UI language.
                            personsWithMissingInformation += " - " + JWSchedulerDataObject.CongregationLanguageUI.MissingPersonInformation + ": " + personMissingInformation.TrimEnd(' ').TrimEnd(',') + Environment.NewLine;
                        }

                        if (!string.IsNullOrWhiteSpace(contactMissingInformation))
                        {
                            // Contact problems go on a separate dash line under the same name,
                            // after the field problems.
                            personsWithMissingInformation += " - " + JWSchedulerDataObject.CongregationLanguageUI.EmergencyContacts + ": " + contactMissingInformation.TrimEnd(' ').TrimEnd(',') + Environment.NewLine;
                        }

                        // The extra line break leaves a blank line between members.
                        personsWithMissingInformation += Environment.NewLine;
                    }
                }

                // When no member had gaps, the group name is followed by a "None" line instead of
                // an empty list.
                if (!string.IsNullOrWhiteSpace(personsWithMissingInformation))
                {
                    missingInformation += personsWithMissingInformation + Environment.NewLine;
                }
                else
                {
                    missingInformation += JWSchedulerDataObject.CongregationLanguageUI.MissingPersonInformation + ": " + JWSchedulerDataObject.CongregationLanguageUI.None + Environment.NewLine;
                }
            }

            
            // Removes every trailing carriage return and line feed so the text ends on its last
            // line of content.
            return missingInformation.TrimEnd('\r', '\n').TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Gets Persons duties and assignments list
        /// </summary>
        /// <param name="emailAssignmentType">Assignment Type</param>
        /// <param name="startDate">Months Start date</param>
        /// <returns></returns>
        private List<Person> GetPersonsWithAssignments(EmailAssignmentDutiesTypes emailAssignmentType, DateTime startDate)
        {
            // The window is inclusive on both ends and compared by date only, so it covers seven
            // days, e.g. a Monday start runs through the following Sunday.
            DateTime endDate = startDate.Date.AddDays(6);

            // Filled in block order (CLM, weekend, field service, public talks), with each
            // PersonID added once.
            List<Person> personsWithAssignments = new();
            // CLMAll and All take every CLM part in the window, and the two branches below narrow
            // it to school or non-school parts.
            if (emailAssignmentType is EmailAssignmentDutiesTypes.CLMAll || emailAssignmentType is EmailAssignmentDutiesTypes.CLMSchool || emailAssignmentType is EmailAssignmentDutiesTypes.CLMNonSchool || emailAssignmentType is EmailAssignmentDutiesTypes.All)
            {
                // CLM Assignments
                var cLMAssignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date);
                if (emailAssignmentType is EmailAssignmentDutiesTypes.CLMSchool)
                {
                    cLMAssignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && x.PartType.IsSchoolPart());
                }
                else if (emailAssignmentType is EmailAssignmentDutiesTypes.CLMNonSchool)
                {
                    cLMAssignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && !x.PartType.IsSchoolPart());
                }

                foreach (var cLMAssignment in cLMAssignments)
                {
                    // The duplicate check runs before the lookup. A person not found in
                    // EmailToPersonsAssignFilter is skipped, so that list limits who can be
                    // returned.
                    if (!personsWithAssignments.Any(x => x.PersonID == cLMAssignment.PersonID))
                    {
                        Person? person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == cLMAssignment.PersonID);
                        if (person is not null)
                        {
                            personsWithAssignments.Add(person);
                        }
                    }
                }
            }

            // Weekend (or All) adds people from every assignment in the window, then people from
            // weekend-meeting duties.
            if (emailAssignmentType is EmailAssignmentDutiesTypes.Weekend || emailAssignmentType is EmailAssignmentDutiesTypes.All)
            {
                // Weekend Assignments
                foreach (var assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date))
                {
                    if (!personsWithAssignments.Any(x => x.PersonID == assignment.PersonID))
                    {
                        Person? person = null;
                        if (assignment.Type is AssignmentTypes.LocalCBS || assignment.Type is AssignmentTypes.AwayPublicTalk)
                        {
                            person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                        }
                        else
                        {
                            person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                        }

                        if (person is not null)
                        {
                            personsWithAssignments.Add(person);
                        }
                    }
                }

                // Duties
                foreach (var duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && x.Type is DutyTypes.WeekendMeeting))
                {
                    // For a person duty, UserID is matched against PersonID.
                    if (duty.AssignTo is ScheduleAssignToTypes.Person)
                    {
                        if (!personsWithAssignments.Any(x => x.PersonID == duty.UserID))
                        {
                            Person? person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == duty.UserID);
                            if (person is not null)
                            {
                                personsWithAssignments.Add(person);
                            }
                        }
                    }
                    else if (duty.AssignTo is ScheduleAssignToTypes.FieldServiceGroup)
                    {
                        // For a group duty, UserID is matched against a FieldServiceGroupID, and
                        // the group's overseer is emailed. Assistants are not considered, and a
                        // group with no overseer adds nobody.
                        Person? groupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == duty.UserID && x.GroupResponsibility is GroupResponsibilities.Overseer);
                        if (groupOverseer is not null && !personsWithAssignments.Any(x => x.PersonID == groupOverseer.PersonID))
                        {
                            Person? person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == groupOverseer.PersonID);
                            if (person is not null)
                            {
                                personsWithAssignments.Add(person);
                            }
                        }
                    }
                }
            }

            // Field service selection uses the same date-window query over AssignmentsList, with
            // no filter on assignment type.
            if (emailAssignmentType is EmailAssignmentDutiesTypes.FieldService || emailAssignmentType is EmailAssignmentDutiesTypes.All)
            {
                // Field Service Assignments
                foreach (var assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date))
                {
                    if (!personsWithAssignments.Any(x => x.PersonID == assignment.PersonID))
                    {
                        Person? person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                        if (person is not null)
                        {
                            personsWithAssignments.Add(person);
                        }
                    }
                }
            }

            if (emailAssignmentType is EmailAssignmentDutiesTypes.LocalPublicTalk || emailAssignmentType is EmailAssignmentDutiesTypes.All)
            {
                // Local Public Talks
                foreach (var assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date))
                {
                    // A speaker from this congregation is looked up by ID, not PersonID, in
                    // EmailToPersonsAssignFilter.
                    if (assignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                    {
                        Person? person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.ID == assignment.SpeakerID);
                        if (person is not null && !personsWithAssignments.Any(x => x.PersonID == person.PersonID))
                        {
                            personsWithAssignments.Add(person);
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(assignment.PublicSpeakerCongregationID))
                    {
                        // A speaker from another congregation is taken from PublicSpeakersList and
                        // does not pass through the filter. Assignments with a blank congregation
                        // ID add nobody.
                        Person? person = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == assignment.SpeakerID);
                        if (person is not null && !personsWithAssignments.Any(x => x.PersonID == person.PersonID))
                        {
                            personsWithAssignments.Add(person);
                        }
                    }
                }
            }

            // An empty list means nobody in the window matched, or nobody matched was present in
            // the filter.
            return personsWithAssignments;
        }

        /// <summary>
        /// Gets Persons duties
        /// </summary>
        /// <param name="startDate">Months Start date</param>
        /// <returns></returns>
        private List<Person> GetPersonsWithDuties(DateTime startDate)
        {
            // Uses the same inclusive seven-day window as GetPersonsWithAssignments.
            DateTime endDate = startDate.Date.AddDays(6);

            List<Person> personsWithDuties = new();
            // Duties
            foreach (var duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= startDate.Date && x.Date.Date <= endDate.Date && x.Type is DutyTypes.WeekendMeeting))
            {
                // Only weekend-meeting duties are read here. Group duties go to the group's
                // overseer and person duties to the person whose PersonID equals UserID.
                if (duty.AssignTo is ScheduleAssignToTypes.FieldServiceGroup)
                {
                    Person? groupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == duty.UserID && x.GroupResponsibility is GroupResponsibilities.Overseer);
                    // The overseer must also be found in EmailToPersonsAssignFilter, otherwise the
                    // duty adds nobody.
                    Person? overseer = groupOverseer is null ? null : JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == groupOverseer.PersonID);
                    if (overseer is not null && !personsWithDuties.Any(x => x.PersonID == overseer.PersonID))
                    {
                        personsWithDuties.Add(overseer);
                    }
                }
                else if (duty.AssignTo is ScheduleAssignToTypes.Person && !personsWithDuties.Any(x => x.PersonID == duty.UserID))
                {
                    Person? person = JWSchedulerDataObject.EmailToPersonsAssignFilter.FirstOrDefault(x => x.PersonID == duty.UserID);
                    if (person is not null)
                    {
                        personsWithDuties.Add(person);
                    }
                }
            }

            // Each person appears at most once, keyed by PersonID.
            return personsWithDuties;
        }

        /// <summary>
        /// Gets Persons with duties or assignments from either list
        /// </summary>
        /// <param name="emailAssignmentType">Assignment Type</param>
        /// <param name="startDate">Months Start date</param>
        /// <returns></returns>
        private List<Person> GetPersonsWithAnyAssignmentsDuties(EmailAssignmentDutiesTypes emailAssignmentType, DateTime startDate)
        {
            List<Person> personsWithAssignments = GetPersonsWithAssignments(emailAssignmentType, startDate);
            List<Person> personsWithDuties = GetPersonsWithDuties(startDate);
            // Weekend-meeting duties are always added, whatever the assignment type. Duplicates
            // across the two lists are removed by ID rather than PersonID, and the assignments
            // list comes first, so its instance is kept.
            return personsWithAssignments.Concat(personsWithDuties).GroupBy(x => x.ID).Select(x => x.First()).ToList();
        }

        /// <summary>
        /// Gets Persons Where there is a Territory Assigned for the amount of months or longer that the Congregation has set
        /// </summary>
        /// <returns></returns>
        private List<Person> GetPersonsWithTerritoriesOverdue()
        {
            // Despite its name, the list holds the people responsible for overdue territories.
            List<Person> states = new();

            // An assignment counts when it has a DateAssigned, no DateCompleted, and was assigned
            // more than TerritoriesOverduePeriod months before now. With a period of 4, for
            // example, a territory assigned five months ago qualifies and one assigned three
            // months ago does not.
            foreach (TerritoryAssignment? territoryAssignment in JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateAssigned is not null && x.DateCompleted is null && x.DateAssigned < DateTime.Now.AddMonths(-JWSchedulerDataObject.CongregationTerritory.TerritoriesOverduePeriod)))
            {
                // Publisher Assigned
                if (territoryAssignment.PublisherID > 0)
                {
                    // A PublisherID above zero takes precedence, so the group on such an
                    // assignment is never checked.
                    Person? personState = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == territoryAssignment.PublisherID);
                    if (personState is not null && !states.Any(x => x.PersonID == personState.PersonID))
                    {
                        states.Add(personState);
                    }
                }

                // Group assigned
                else if (territoryAssignment.FieldServiceGroupID > 0)
                {
                    // A group assignment goes to the group's overseer, and a group without one
                    // adds nobody.
                    Person? personState = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == territoryAssignment.FieldServiceGroupID && x.GroupResponsibility is GroupResponsibilities.Overseer);
                    if (personState is not null && !states.Any(x => x.PersonID == personState.PersonID))
                    {
                        states.Add(personState);
                    }
                }
            }

            // People come straight from PersonsListHere and are not limited by
            // EmailToPersonsAssignFilter, and each PersonID appears once.
            return states;
        }

        #endregion
    }
}
