/*
 * Person-related operations for the scheduler data object. It builds filter label lists from
 * program-language and congregation-language UI text, draws random numeric person IDs, deletes a
 * person along with their dependent records, restamps or clears the person set, and looks up
 * names, addresses and contact details. Deletion is the longest path. It stamps PersonsTimestamp,
 * removes reports, emergency contacts and unavailable periods, and can also remove assignments,
 * duties and family links. It then flags sharing and app sync, logs the change, marks the person
 * deleted with the same stamp, sets _savingPersons, starts the save timer and raises change
 * notifications. Lookups search PersonsList by either the numeric PersonID or the string ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Person = JW_Scheduler.Models.Person;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region ProgramUI

        /// <summary>
        /// Each read builds a new list. Built-in entries use ProgramUI text, while the custom
        /// information and spiritual entries come from Congregation, so they show as the
        /// congregation entered them in either language.
        /// </summary>
        public List<string> PersonsViewFilters => new List<string> { ProgramUI.Everyone, ProgramUI.Families, ProgramUI.AllPublishers, ProgramUI.ActivePublishers, ProgramUI.IrregularPublishers, ProgramUI.InactivePublishers, ProgramUI.UnbaptisedPublishers, ProgramUI.NonPublishers, ProgramUI.Baptised, ProgramUI.Elders, ProgramUI.MinisterialServants, ProgramUI.AppointedBrothers, ProgramUI.NonAppointedActiveBrothers, ProgramUI.Brothers, ProgramUI.Sisters, ProgramUI.AllPioneers, ProgramUI.RegularPioneers, ProgramUI.AuxiliaryPioneers, ProgramUI.SpecialPioneers, ProgramUI.FieldMissionaries, ProgramUI.GroupOverseers, ProgramUI.GroupAssistants, ProgramUI.FamilyHead, ProgramUI.ElderlyInfirm, ProgramUI.Child, ProgramUI.Blind, ProgramUI.Deaf, ProgramUI.Incarcerated, Congregation.CustomPersonInformation1, ProgramUI.Anointed, ProgramUI.KingdomHallKey, Congregation.CustomPersonSpiritual1, Congregation.CustomPersonSpiritual2, Congregation.CustomPersonSpiritual3, Congregation.CustomPersonSpiritual4, Congregation.CustomPersonSpiritual5, Congregation.CustomPersonSpiritual6, Congregation.CustomPersonSpiritual7, ProgramUI.ReportsDirectlyToBranch, ProgramUI.Removed, ProgramUI.Moved };
        /// <summary>
        /// Entry for entry, this follows PersonsViewFilters in the same order, but takes built-in
        /// labels from CongregationLanguageUI instead of ProgramUI.
        /// </summary>
        public List<string> PersonsViewFiltersCongregationUI => new List<string> { CongregationLanguageUI.Everyone, CongregationLanguageUI.Families, CongregationLanguageUI.AllPublishers, CongregationLanguageUI.ActivePublishers, CongregationLanguageUI.IrregularPublishers, CongregationLanguageUI.InactivePublishers, CongregationLanguageUI.UnbaptisedPublishers, CongregationLanguageUI.NonPublishers, CongregationLanguageUI.Baptised, CongregationLanguageUI.Elders, CongregationLanguageUI.MinisterialServants, CongregationLanguageUI.AppointedBrothers, CongregationLanguageUI.NonAppointedActiveBrothers, CongregationLanguageUI.Brothers, CongregationLanguageUI.Sisters, CongregationLanguageUI.AllPioneers, CongregationLanguageUI.RegularPioneers, CongregationLanguageUI.AuxiliaryPioneers, CongregationLanguageUI.SpecialPioneers, CongregationLanguageUI.FieldMissionaries, CongregationLanguageUI.GroupOverseers, CongregationLanguageUI.GroupAssistants, CongregationLanguageUI.FamilyHead, CongregationLanguageUI.ElderlyInfirm, CongregationLanguageUI.Child, CongregationLanguageUI.Blind, CongregationLanguageUI.Deaf, CongregationLanguageUI.Incarcerated, Congregation.CustomPersonInformation1, CongregationLanguageUI.Anointed, CongregationLanguageUI.KingdomHallKey, Congregation.CustomPersonSpiritual1, Congregation.CustomPersonSpiritual2, Congregation.CustomPersonSpiritual3, Congregation.CustomPersonSpiritual4, Congregation.CustomPersonSpiritual5, Congregation.CustomPersonSpiritual6, Congregation.CustomPersonSpiritual7, CongregationLanguageUI.ReportsDirectlyToBranch, CongregationLanguageUI.Removed, CongregationLanguageUI.Moved };
        /// <summary>
        /// Same sequence as PersonsViewFilters, except that the Families entry is left out.
        /// </summary>
        public List<string> EmailToPersonsViewFilters => new List<string> { ProgramUI.Everyone, ProgramUI.AllPublishers, ProgramUI.ActivePublishers, ProgramUI.IrregularPublishers, ProgramUI.InactivePublishers, ProgramUI.UnbaptisedPublishers, ProgramUI.NonPublishers, ProgramUI.Baptised, ProgramUI.Elders, ProgramUI.MinisterialServants, ProgramUI.AppointedBrothers, ProgramUI.NonAppointedActiveBrothers, ProgramUI.Brothers, ProgramUI.Sisters, ProgramUI.AllPioneers, ProgramUI.RegularPioneers, ProgramUI.AuxiliaryPioneers, ProgramUI.SpecialPioneers, ProgramUI.FieldMissionaries, ProgramUI.GroupOverseers, ProgramUI.GroupAssistants, ProgramUI.FamilyHead, ProgramUI.ElderlyInfirm, ProgramUI.Child, ProgramUI.Blind, ProgramUI.Deaf, ProgramUI.Incarcerated, Congregation.CustomPersonInformation1, ProgramUI.Anointed, ProgramUI.KingdomHallKey, Congregation.CustomPersonSpiritual1, Congregation.CustomPersonSpiritual2, Congregation.CustomPersonSpiritual3, Congregation.CustomPersonSpiritual4, Congregation.CustomPersonSpiritual5, Congregation.CustomPersonSpiritual6, Congregation.CustomPersonSpiritual7, ProgramUI.ReportsDirectlyToBranch, ProgramUI.Removed, ProgramUI.Moved };

        /// <summary>
        /// Mixes fixed ProgramUI labels with congregation-defined names from CongregationSchedule,
        /// such as the Watchtower reader, custom public talk slots, the field service assignment,
        /// nine duties, four cleaning types and two garden care types.
        /// </summary>
        public List<string> PersonsAssignFilters => new List<string> { ProgramUI.Any, ProgramUI.Chairman, ProgramUI.AuxiliaryClassroomCounselorShort, ProgramUI.Prayer, ProgramUI.TreasuresTalk, ProgramUI.DiggingForSpiritualGemsShort, ProgramUI.BibleReading, ProgramUI.CLMStudent, ProgramUI.StartingAConversation, ProgramUI.FollowingUp, ProgramUI.MakingDisciples, ProgramUI.ExplainingYourBeliefs, ProgramUI.Talk, ProgramUI.Assistant, ProgramUI.LivingParts, ProgramUI.CongregationBibleStudyAbbreviation, ProgramUI.Reader, ProgramUI.LocalPublicSpeaker, ProgramUI.AwayPublicSpeaker, ProgramUI.WeekendChairman, CongregationSchedule.CustomWatchtowerReader, CongregationSchedule.CustomPublicTalksLocal1, CongregationSchedule.CustomPublicTalksLocal2, ProgramUI.Hospitality, ProgramUI.PublicWitnessing, ProgramUI.ConductFieldServiceMeetings, CongregationSchedule.CustomFSAssignmentName, ProgramUI.FieldServicePrayers, CongregationSchedule.Duty1Name, CongregationSchedule.Duty2Name, CongregationSchedule.Duty3Name, CongregationSchedule.Duty4Name, CongregationSchedule.Duty5Name, CongregationSchedule.Duty6Name, CongregationSchedule.Duty7Name, CongregationSchedule.Duty8Name, CongregationSchedule.Duty9Name, ProgramUI.Maintenance, CongregationSchedule.CleaningType1, CongregationSchedule.CleaningType2, CongregationSchedule.CleaningType3, CongregationSchedule.CleaningType4, CongregationSchedule.GardenCareType1, CongregationSchedule.GardenCareType2 };
        /// <summary>
        /// Congregation-language counterpart of PersonsAssignFilters, in the same order, with the
        /// same CongregationSchedule custom names.
        /// </summary>
        public List<string> PersonsAssignFiltersCongregationUI => new List<string> { CongregationLanguageUI.Any, CongregationLanguageUI.Chairman, CongregationLanguageUI.AuxiliaryClassroomCounselorShort, CongregationLanguageUI.Prayer, CongregationLanguageUI.TreasuresTalk, CongregationLanguageUI.DiggingForSpiritualGemsShort, CongregationLanguageUI.BibleReading, CongregationLanguageUI.CLMStudent, CongregationLanguageUI.StartingAConversation, CongregationLanguageUI.FollowingUp, CongregationLanguageUI.MakingDisciples, CongregationLanguageUI.ExplainingYourBeliefs, CongregationLanguageUI.Talk, CongregationLanguageUI.Assistant, CongregationLanguageUI.LivingParts, CongregationLanguageUI.CongregationBibleStudyAbbreviation, CongregationLanguageUI.Reader, CongregationLanguageUI.LocalPublicSpeaker, CongregationLanguageUI.AwayPublicSpeaker, CongregationLanguageUI.WeekendChairman, CongregationSchedule.CustomWatchtowerReader, CongregationSchedule.CustomPublicTalksLocal1, CongregationSchedule.CustomPublicTalksLocal2, CongregationLanguageUI.Hospitality, CongregationLanguageUI.PublicWitnessing, CongregationLanguageUI.ConductFieldServiceMeetings, CongregationSchedule.CustomFSAssignmentName, CongregationLanguageUI.FieldServicePrayers, CongregationSchedule.Duty1Name, CongregationSchedule.Duty2Name, CongregationSchedule.Duty3Name, CongregationSchedule.Duty4Name, CongregationSchedule.Duty5Name, CongregationSchedule.Duty6Name, CongregationSchedule.Duty7Name, CongregationSchedule.Duty8Name, CongregationSchedule.Duty9Name, CongregationLanguageUI.Maintenance, CongregationSchedule.CleaningType1, CongregationSchedule.CleaningType2, CongregationSchedule.CleaningType3, CongregationSchedule.CleaningType4, CongregationSchedule.GardenCareType1, CongregationSchedule.GardenCareType2 };
        #endregion ProgramUI

        /// <summary>
        /// Draws six-digit candidates and returns the first one not already used as a PersonID in
        /// Persons, making at most 10000 attempts.
        /// </summary>
        public int PersonsNextID()
        {
            for (int i = 0; i < 10000; i++)
            {
                int id = Random.Next(100000, 999998);
                if (!Persons.Any(x => x.PersonID == id))
                {
                    return id;
                }
            }
            // This fallback draw after 10000 collisions is not checked against Persons.
            return Random.Next(100000, 999998);
        }

        /// <summary>
        /// Looks the person up by string ID, and an unknown id does nothing. Passing false keeps
        /// the person's assignments, duties and family links, and removes only reports, emergency
        /// contacts and unavailable periods.
        /// </summary>
        public void DeletePerson(string id, bool clearAssignmentsAndDutiesAndFamily = true)
        {
            Person person = Persons.FirstOrDefault(x => x.ID == id);
            if (person != null)
            {
                // Current UTC time as yyyyMMddHHmmss digits parsed to a long, so later stamps
                // compare greater. The same value goes to PersonsTimestamp here and to
                // person.Delete below.
                long timestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                DataTimestamps.PersonsTimestamp = timestamp;

                // Each match set is copied with ToList, so the loop walks a fixed snapshot even if
                // the delete call changes the underlying list.
                foreach (JW_Scheduler.Models.PublisherReport publisherReport in PublisherReportsList.Where(x => x.PersonID == person.PersonID).ToList())
                {
                    DeletePublisherReport(publisherReport.ID);
                }

                foreach (JW_Scheduler.Models.EmergencyContact emergencyContact in EmergencyContactsList.Where(x => x.PersonID == person.PersonID).ToList())
                {
                    DeleteEmergencyContact(emergencyContact.ID);
                }

                // Unavailable periods are linked by the string person.ID, unlike reports and
                // contacts, which match on the numeric PersonID.
                foreach (JW_Scheduler.Models.UnavailablePeriod unavailablePeriod in UnavailablePeriodsList.Where(x => x.PersonID == person.ID).ToList())
                {
                    DeleteUnavailablePeriod(unavailablePeriod.ID);
                }

                if (clearAssignmentsAndDutiesAndFamily)
                {
                    foreach (CLMAssignment clmAssignment in CLMAssignmentsList.Where(x => x.PersonID == person.PersonID).ToList())
                    {
                        DeleteCLMAssignment(clmAssignment.ID);
                    }

                    // Removes every assignment of this person except local public talks dated
                    // before now. Those past talks are skipped here so the loop below can keep
                    // them.
                    foreach (JW_Scheduler.Models.Assignment assignment in AssignmentsList.Where(x => x.PersonID == person.PersonID && (x.Type != Enums.AssignmentTypes.LocalPublicTalk || x.Date >= DateTime.Now)).ToList())
                    {
                        DeleteAssignment(assignment.ID);
                    }
                    // Duties hold the person in UserID rather than PersonID.
                    foreach (JW_Scheduler.Models.Duty duty in DutiesList.Where(x => x.UserID == person.PersonID).ToList())
                    {
                        DeleteDuty(duty.ID);
                    }
                    // Past local public talks are kept but detached from the person. PersonID
                    // becomes 0, and the talk instead records the speaker by display name and this
                    // congregation's name, the same fields used for a visiting speaker.
                    foreach (JW_Scheduler.Models.Assignment assignment in AssignmentsList.Where(x => x.PersonID == person.PersonID && x.Type == Enums.AssignmentTypes.LocalPublicTalk && x.Date < DateTime.Now).ToList())
                    {
                        assignment.PersonID = 0;
                        assignment.PublicSpeakerCongregationID = "";
                        assignment.VisitingSpeakerName = person.DisplayName;
                        assignment.VisitingCongregationName = Congregation.Name;
                    }

                    // Only deleting a family head breaks up the family. The ID > 0 and FamilyID >
                    // 0 checks stop a person with FamilyID 0 from deleting a family or unlinking
                    // everyone else who has no family.
                    if (person.FamilyHead)
                    {
                        if (FamiliesList.Any(x => x.ID > 0 && x.ID == person.FamilyID))
                        {
                            DeleteFamily(person.FamilyID);
                        }

                        // Every member sharing the FamilyID, the head included, gets FamilyID 0.
                        foreach (JW_Scheduler.Models.Person p in PersonsList.Where(x => x.FamilyID > 0 && x.FamilyID == person.FamilyID))
                        {
                            p.FamilyID = 0;
                        }
                    }
                }


                // With sharing on, the send timer always starts. Shared persons are re-sent only
                // when this person's PersonID appears in SharedPersons, and the flag goes to the
                // connector selected by IsNewSharingServer.
                if (Congregation.CongregationSharingEnabled)
                {
                    StartSendSharedDataTimer();
                    if (SharedPersons.Any(x => x.ID == person.PersonID))
                    {
                        if (Settings.IsNewSharingServer)
                        {
                            SharingConnector1.SendSharedPersons = true;
                        }
                        else
                        {
                            SharingConnector.SendSharedPersons = true;
                        }
                    }
                }

                if (CongregationApp.AppEnabled)
                {
                    // The deleted person is flagged for the app. The publisher list is flagged
                    // too, but only when the app shows publisher information and this person's
                    // details are not withheld from it.
                    person.SendToApp = true;
                    if (CongregationApp.AppShowPublisherInformation && !person.RemovePersonalInformationFromApp)
                    {
                        PublishersSendToApp = true;
                    }
                }
                // The log entry is written before the person is marked deleted.
                JW_Scheduler.DataConnection.LogWriter.WriteAddUpdateDeleteDataLog(this, person, true, false, false);
                person.Delete(timestamp);
                // _savingPersons together with the save timer schedules persistence of the person
                // set.
                _savingPersons = true;
                StartResetSaveTimer();
                // Every person-derived property is raised so that lists, filters and the count
                // bound to them refresh after the removal.
                RaisePropertyChanged("Persons");
                RaisePropertyChanged("PersonsList");
                RaisePropertyChanged("PersonsFilter");
                RaisePropertyChanged("PersonsAssignFilteredBySearch");
                RaisePropertyChanged("PersonsListHere");
                RaisePropertyChanged("PersonsListReportHere");
                RaisePropertyChanged("PersonsFamilyFilter");
                RaisePropertyChanged("PersonsCount");
            }
        }

        /// <summary>
        /// One fresh stamp is taken and applied both to PersonsTimestamp and to every person in a
        /// snapshot of Persons, so all of them carry an identical value.
        /// </summary>
        public void UpdateAllPersonsTimestamp()
        {
            DataTimestamps.PersonsTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            foreach (Person person in Persons.ToList())
            {
                person.Timestamp = DataTimestamps.PersonsTimestamp;
            }
        }

        /// <summary>
        /// Empties Persons and schedules a save. PersonsTimestamp becomes -1 when pullData is true
        /// and 0 otherwise, and these are the only two values this method sets.
        /// </summary>
        public void ClearAllPersons(bool pullData = false)
        {
            Persons.Clear();
            if (pullData)
            {
                DataTimestamps.PersonsTimestamp = -1;
            }
            else
            {
                DataTimestamps.PersonsTimestamp = 0;
            }
            _savingPersons = true;
            StartResetSaveTimer();
        }

        /// <summary>
        /// Values -1 to -6 are sentinels that return fixed congregation-language labels, and -5 is
        /// upper-cased. A positive ID is searched by PersonID. Zero or any other negative falls
        /// back to the string ID, and if no person is found the result is an empty string.
        /// </summary>
        public string GetPersonName(int personID, Enums.NameFormats nameFormat, string personIDString = "", bool showContactInformation = false)
        {
            string name = "";
            Person person = null;

            if (personID == -1)
            {
                return CongregationLanguageUI.None;
            }
            if (personID == -2)
            {
                return CongregationLanguageUI.CircuitOverseer;
            }
            if (personID == -3)
            {
                return CongregationLanguageUI.JWStream;
            }
            if (personID == -4)
            {
                return CongregationLanguageUI.AutomaticTask;
            }
            if (personID == -5)
            {
                return CongregationLanguageUI.Pending.ToUpper();
            }
            if (personID == -6)
            {
                return CongregationLanguageUI.NotAvailable;
            }
            if (personID > 0)
            {
                person = PersonsList.FirstOrDefault(x => x.PersonID == personID);
            }
            else if (!string.IsNullOrWhiteSpace(personIDString))
            {
                person = PersonsList.FirstOrDefault(x => x.ID == personIDString);
            }
            if (person != null)
            {
                // With contact details, a mobile number is preferred over a home number, and at
                // most one phone is added. For mobile 123 the result is name, a space, the mobile
                // abbreviation, then 123, with no space between the abbreviation and the number.
                name = HelperMethods.GetPersonName(person, nameFormat);
                if (showContactInformation)
                {
                    if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
                    {
                        name += " " + CongregationLanguageUI.MobilePhoneAbbreviation + person.PhoneMobile;
                    }
                    else if (!string.IsNullOrWhiteSpace(person.PhoneHome))
                    {
                        name += " " + CongregationLanguageUI.HomePhoneAbbreviation + person.PhoneHome;
                    }
                    // The check uses the personID argument, so a person found through
                    // personIDString never gets the congregation public talks address. They fall
                    // through to their own email instead.
                    if (personID == Congregation.PublicTalkCoordinatorPersonID && CongregationSchedule.UseCongregationPublicTalksEmail)
                    {
                        name += " " + CongregationSchedule.CongregationPublicTalksEmail;
                    }
                    else if (!string.IsNullOrWhiteSpace(person.Email))
                    {
                        name += " " + person.Email;
                    }
                }

            }
            return name;

        }

        /// <summary>
        /// Unlike the other lookups, a missing person yields the fixed text "NO NAME" rather than
        /// an empty or localized string.
        /// </summary>
        public string GetPersonLastName(string ID)
        {
            Person person = PersonsList.FirstOrDefault(x => x.ID == ID);
            if (person != null)
            {
                return person.LastName;
            }
            return "NO NAME";
        }

        /// <summary>
        /// Returns an empty string when no person has this PersonID.
        /// </summary>
        public string GetFullNameReverse(int personID)
        {
            Person person = PersonsList.FirstOrDefault(x => x.PersonID == personID);
            if (person == null)
            {
                return "";
            }

            return person.FullNameReverse;
        }

        /// <summary>
        /// A non-head with LinkAddressToFamily set takes the address of the family head who shares
        /// their FamilyID, and gets an empty string if no such head exists. Anyone else gets their
        /// own address, and null input gives an empty string.
        /// </summary>
        public string GetPersonAddress(Person person)
        {
            if (person != null && person.LinkAddressToFamily && !person.FamilyHead)
            {
                Person personFamilyHead = PersonsList.FirstOrDefault(x => x.FamilyID == person.FamilyID && x.FamilyHead);
                if (personFamilyHead != null)
                {
                    return personFamilyHead.Address;
                }
            }
            else if (person != null)
            {
                return person.Address;
            }
            return "";
        }

        /// <summary>
        /// Builds a multi-line block with the display name, mobile, home phone and email, each
        /// included only when not blank. Unlike GetPersonName, it uses ProgramUI abbreviations
        /// followed by a space.
        /// </summary>
        public string GetPersonContactDetails(string id)
        {
            string personContact = "";
            Person person = PersonsList.FirstOrDefault(x => x.ID == id);
            if (person != null)
            {
                personContact = person.DisplayName + Environment.NewLine;

                if (!string.IsNullOrWhiteSpace(person.PhoneMobile))
                {
                    personContact += ProgramUI.MobilePhoneAbbreviation + " " + person.PhoneMobile + Environment.NewLine;
                }
                if (!string.IsNullOrWhiteSpace(person.PhoneHome))
                {
                    personContact += ProgramUI.HomePhoneAbbreviation + " " + person.PhoneHome + Environment.NewLine;
                }
                if (!string.IsNullOrWhiteSpace(person.Email))
                {
                    personContact += person.Email;
                }

            }

            // Strips the newline left after the last phone line when there is no email. For
            // example, a name with only a mobile gives two lines with no trailing break, and an
            // unknown id gives an empty string.
            return personContact.TrimEnd('\r', '\n');

        }

        /// <summary>
        /// False when no person has this PersonID, otherwise the person's public witnessing key
        /// person flag.
        /// </summary>
        public bool IsKeyPerson(int personID)
        {
            Person person = PersonsList.FirstOrDefault(x => x.PersonID == personID);
            if (person == null)
            {
                return false;
            }

            return person.UseForPublicWitnessingKeyPerson;

        }

    }
}
