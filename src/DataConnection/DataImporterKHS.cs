/*
 * Reads a JSON export file into a CongregationKHS object with Newtonsoft.Json and merges the
 * selected sections into the JWSchedulerDataObject: congregation settings, events, groups, people
 * with their contacts, away periods and reports, circuits and speakers, meeting, duty and cleaning
 * schedules, attendance, territories and role holders. Each section runs only when its
 * KHSDataToImportTypes value is listed, in a fixed order. Later sections find local records
 * through ImportID and ImportSpeakerID values that earlier sections stamp. Progress and skips go
 * into one returned log string. A failure inside the try block stops the remaining sections and is
 * written to that log, while changes already made stay.
 */
using CsvHelper;
using CsvHelper.Configuration;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Security.Policy;

namespace JW_Scheduler.DataConnection
{
    public static partial class DataImporterKHS
    {
        /// <summary>
        /// Takes the data object to change, the export file path, the sections to import and an
        /// optional neighbour congregation. When that congregation is given, the circuit import is
        /// skipped and neighbour processing is limited to the KHS entry with the same name, both
        /// here and in the public-talk stamping. The result is the log text. Exceptions raised
        /// inside the try block are caught and appended rather than propagated; only the heading
        /// built from the section names runs outside it.
        /// </summary>
        public static string ImportDataFromKHSNew(JWSchedulerDataObject JWSchedulerDataObject, string dataFile, List<KHSDataToImportTypes> kHSDataToImportTypes, PublicSpeakerCongregation selectedPublicSpeakerCongregation = null)
        {
            // Starts the log with today's date in yyyy-MM-dd form and the program and build
            // version constants, so a saved log shows when and with which build it was produced.
            string returnMessage = DateTime.Now.ToString("yyyy-MM-dd") + " Import Data from Majestic KHS - " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;
            returnMessage += "Data to Import: ";
            // One display name is written per requested section, in the order the caller listed
            // them, followed by a comma and space that are trimmed off after the loop.
            foreach (KHSDataToImportTypes kHSDataToImportType in kHSDataToImportTypes)
            {
                // The enum value's integer is used as an index into
                // ProgramUI.KHSDataToImportTypes, so that display list must hold one entry per
                // enum value in the same order. ElementAt throws for an index past its end, and
                // because this loop runs before the try block, such an exception reaches the
                // caller.
                returnMessage += JWSchedulerDataObject.ProgramUI.KHSDataToImportTypes.ElementAt((int)kHSDataToImportType) + ", ";
            }
            // Removes the trailing separator. Example: "Data to Import: Persons, Territories, "
            // loses the space and then the comma, ending as "Data to Import: Persons,
            // Territories". With an empty list only the space after the colon is removed, because
            // there is no comma to trim.
            returnMessage = returnMessage.TrimEnd(' ').TrimEnd(',');
            returnMessage += Environment.NewLine + Environment.NewLine;

            // Everything from reading the file onward is inside this try, so a failure in any
            // section ends the import at that point. Sections completed earlier keep their changes
            // because nothing here rolls them back.
            try
            {
                // Reads the whole file at once. A missing or locked file raises an IOException
                // (FileNotFoundException derives from it), which the first catch below reports
                // with the CSVFileAlreadyOpen text.
                string json = System.IO.File.ReadAllText(dataFile);
                // Maps the JSON onto the CongregationKHS object graph. The sections below read its
                // lists with foreach and LINQ and check only the cleaning list for null, so any
                // other list that ends up null makes the section reading it throw and ends the
                // import.
                CongregationKHS congregationKHS = JsonConvert.DeserializeObject<CongregationKHS>(json);

                // Congregation settings: name, language, hall address, meeting days and times,
                // circuit overseer contact, circuit and duty names. The role holders for this same
                // selection are assigned at the very end of the method, after people may have been
                // imported.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.Congregation))
                {
                    returnMessage += Environment.NewLine + "=== Importing Congregation Information ===" + Environment.NewLine + Environment.NewLine;
                    // The name is copied as given, including null or blank values. The language,
                    // times and days, by contrast, keep their current values when the export value
                    // does not match.
                    JWSchedulerDataObject.Congregation.Name = congregationKHS.name;
                    // The language is found by comparing trimmed, upper-cased English names, so "
                    // english " matches English. With no match LanguageCode is left as it was. A
                    // null language in the export makes Trim throw and ends the import.
                    Language language = JWSchedulerDataObject.Languages.FirstOrDefault(x => x.EnglishName.Trim().ToUpper() == congregationKHS.language.Trim().ToUpper());
                    if (language != null)
                    {
                        JWSchedulerDataObject.Congregation.LanguageCode = language.Code;
                    }
                    // The hall address overwrites the stored one unconditionally, blank or null
                    // included.
                    JWSchedulerDataObject.Congregation.KingdomHallAddress = congregationKHS.kh_address;

                    // Times use the exact 24-hour pattern HH:mm with the invariant culture. The
                    // pattern has no date part, so a value such as 19:30 parses to today's date at
                    // 19:30. A value like 7:30 PM fails and leaves MinValue, so the stored time is
                    // kept.
                    DateTime meetingTime = DateTime.MinValue;
                    DateTime.TryParseExact(congregationKHS.midweek_time, "HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out meetingTime);
                    if (meetingTime != DateTime.MinValue) { JWSchedulerDataObject.Congregation.MidweekMeetingTime = meetingTime; }
                    // TryParseExact writes MinValue to its out value on failure anyway. The
                    // weekend result is therefore judged on its own, and a failed weekend time
                    // leaves WeekendMeetingTime unchanged.
                    meetingTime = DateTime.MinValue;
                    DateTime.TryParseExact(congregationKHS.weekend_time, "HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out meetingTime);
                    if (meetingTime != DateTime.MinValue) { JWSchedulerDataObject.Congregation.WeekendMeetingTime = meetingTime; }

                    // Days match only the exact English DayOfWeek names, compared
                    // case-sensitively. Thursday is accepted, while thursday, THU or a localized
                    // name leaves the stored day unchanged. The midweek and weekend days are
                    // tested in the same pass over the seven values.
                    foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                    {
                        if (day.ToString() == congregationKHS.midweek_day)
                        {
                            JWSchedulerDataObject.Congregation.MidweekMeetingDay = day;
                        }
                        if (day.ToString() == congregationKHS.weekend_day)
                        {
                            JWSchedulerDataObject.Congregation.WeekendMeetingDay = day;
                        }
                    }
                    // Overseer contact fields overwrite the stored ones unconditionally, so blank
                    // or null export values clear them.
                    JWSchedulerDataObject.Congregation.CircuitOverseerName = congregationKHS.co_name;
                    JWSchedulerDataObject.Congregation.CircuitOverseerPhone = congregationKHS.co_phone;
                    JWSchedulerDataObject.Congregation.CircuitOverseerEmail = congregationKHS.co_email;
                    // The congregation's circuit is matched by trimmed, upper-cased name. A null
                    // circuit_name makes Trim throw and ends the import through the general catch.
                    Circuit circuitMatch = JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.Name.Trim().ToUpper() == congregationKHS.circuit_name.Trim().ToUpper());
                    if (circuitMatch != null)
                    {
                        // An existing circuit is linked to the schedule without changing its
                        // stored name.
                        JWSchedulerDataObject.CongregationSchedule.CircuitID = circuitMatch.ID;
                    }
                    else
                    {
                        // With no match, a circuit is created under the next circuit ID with the
                        // export's untrimmed name, and the schedule is pointed at it.
                        Circuit newCircuit = new Circuit()
                        {
                            ID = JWSchedulerDataObject.CircuitNextID(),
                            Name = congregationKHS.circuit_name
                        };
                        JWSchedulerDataObject.AddUpdateCircuit(newCircuit);
                        JWSchedulerDataObject.CongregationSchedule.CircuitID = newCircuit.ID;
                    }
                    // Only the exact lower-case value weekly gives DutiesAssignBy 0. Every other
                    // value, including Weekly or null, gives 1. The duties section can later set 1
                    // again when it meets weekend-dated duty weeks.
                    if (congregationKHS.av_schedule_type == "weekly") { JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy = 0; }
                    else { JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy = 1; }
                    // The seven KHS duty type names fill Duty1Name to Duty7Name by position. The
                    // same positions are used for the UseForDuty1 to UseForDuty7 person flags and
                    // for the av_type1 to av_type7 columns of the duties section, so changing one
                    // mapping means changing all three.
                    JWSchedulerDataObject.CongregationSchedule.Duty1Name = congregationKHS.duty_av_type1_name;
                    JWSchedulerDataObject.CongregationSchedule.Duty2Name = congregationKHS.duty_av_type2_name;
                    JWSchedulerDataObject.CongregationSchedule.Duty3Name = congregationKHS.duty_av_type3_name;
                    JWSchedulerDataObject.CongregationSchedule.Duty4Name = congregationKHS.duty_av_type4_name;
                    JWSchedulerDataObject.CongregationSchedule.Duty5Name = congregationKHS.duty_av_type5_name;
                    JWSchedulerDataObject.CongregationSchedule.Duty6Name = congregationKHS.duty_av_type6_name;
                    JWSchedulerDataObject.CongregationSchedule.Duty7Name = congregationKHS.duty_av_type7_name;
                    // The completion line is written only if every statement above ran; an
                    // exception skips it and goes straight to the catch.
                    returnMessage += Environment.NewLine + "Importing Congregation Information Completed." + Environment.NewLine + Environment.NewLine;
                }
                // Events: each KHS event whose parsed start and end both fall later than seven
                // days ago is mapped to a local event type. Unsupported types are logged and
                // dropped.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.CongregationEvents))
                {
                    returnMessage += Environment.NewLine + "=== Importing Congregation Events ===" + Environment.NewLine + Environment.NewLine;
                    foreach (EventKHS eventKHS in congregationKHS.events)
                    {
                        DateTime fromDate = DateTime.MinValue;
                        // Dates use the exact yyyy-MM-dd pattern. A date that fails to parse stays
                        // MinValue, which fails the recency test below, so such events are
                        // reported in the too-old branch.
                        DateTime.TryParseExact(eventKHS.from_date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out fromDate);
                        DateTime toDate = DateTime.MinValue;
                        DateTime.TryParseExact(eventKHS.to_date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out toDate);
                        // Both start and end must be later than seven days before now. Example:
                        // run on a Wednesday, an event that began ten days earlier and ends
                        // tomorrow is skipped because its start fails the test. One that began
                        // yesterday is kept.
                        if (fromDate > DateTime.Now.AddDays(-7) && toDate > DateTime.Now.AddDays(-7))
                        {
                            // The ID is taken from CongregationEventsNextID before the type is
                            // known. For unsupported types the event object is discarded without
                            // being added.
                            CongregationEvent congregationEvent = new CongregationEvent() { ID = JWSchedulerDataObject.CongregationEventsNextID(), StartDate = fromDate, EndDate = toDate };
                            // KHS event types map as follows: 1 and 12 to Assembly, 3 to
                            // Convention, 4 to CircuitOverseer, 6 to Memorial. Any other number
                            // falls to Other, which is not imported.
                            if (eventKHS.event_type == 1 || eventKHS.event_type == 12) // Assembly
                            {
                                congregationEvent.Name = eventKHS.event_description;
                                congregationEvent.Type = EventTypes.Assembly;
                            }
                            else if (eventKHS.event_type == 3) // Convention
                            {
                                congregationEvent.Name = eventKHS.event_description;
                                congregationEvent.Type = EventTypes.Convention;
                            }
                            else if (eventKHS.event_type == 4) // Circuit Overseer Visit
                            {
                                congregationEvent.Name = eventKHS.event_description;
                                congregationEvent.Type = EventTypes.CircuitOverseer;
                            }
                            else if (eventKHS.event_type == 6) // Memorial
                            {
                                congregationEvent.Name = eventKHS.event_description;
                                congregationEvent.Type = EventTypes.Memorial;
                            }
                            else // Other
                            {
                                // Other leaves Name unset. The branch below turns it into a log
                                // entry showing the KHS event type number instead.
                                congregationEvent.Type = EventTypes.Other;
                            }
                            // Only mapped types are passed to AddUpdateCongregationEvent. The test
                            // compares against Other instead of listing the supported types, so a
                            // new mapping above needs no change here.
                            if (congregationEvent.Type != EventTypes.Other)
                            {
                                JWSchedulerDataObject.AddUpdateCongregationEvent(congregationEvent);
                                // The log shows the start date only, formatted with the user's
                                // ShortDateFormat setting.
                                returnMessage += " - Importing Congregation Event, Type: " + congregationEvent.Type + ", Name: " + congregationEvent.Name + ", Date: " + fromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                            }
                            else
                            {
                                returnMessage += " - Congregation Event type not supported (KHS Event Type: " + eventKHS.event_type.ToString() + "). Cannot import." + Environment.NewLine;
                            }
                        }
                        else
                        {
                            // Reached for events starting or ending seven or more days ago, and
                            // for events whose dates failed to parse. For those, the printed start
                            // date is MinValue in the short date format.
                            returnMessage += " - Congregation Event older than 1 month. Cannot import. (" + fromDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Congregation Events Completed." + Environment.NewLine + Environment.NewLine;
                }
                // Field service groups: existing groups are matched by name and given the KHS
                // group ID as ImportID, and new ones are created. The persons, hospitality and
                // cleaning code finds groups only through that ImportID.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.FieldServiceGroups))
                {
                    returnMessage += Environment.NewLine + "=== Importing Field Service Groups ===" + Environment.NewLine + Environment.NewLine;
                    foreach (FieldServiceGroupKHS fieldServiceGroup in congregationKHS.fsgroups)
                    {
                        // Names are compared upper-cased but not trimmed, so "Group 1 " and "Group
                        // 1" count as different groups. A null group name on either side makes
                        // ToUpper throw.
                        FieldServiceGroup fsgMatch = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.Name.ToUpper() == fieldServiceGroup.name.ToUpper());
                        if (fsgMatch != null)
                        {
                            returnMessage += " - Field Service Group already exists, not importing. Name: " + fieldServiceGroup.name + Environment.NewLine;
                            // Stamping ImportID on the matched group lets people in this same
                            // import find their group by fsgroup_id, even though the group is
                            // otherwise left unchanged.
                            fsgMatch.ImportID = fieldServiceGroup.id;
                        }
                        else if (fieldServiceGroup.name != "Unassigned")
                        {
                            // A new group takes the next local ID, the export name, and the KHS
                            // group ID as ImportID.
                            FieldServiceGroup newFSG = new FieldServiceGroup()
                            {
                                ID = JWSchedulerDataObject.FieldServiceGroupsNextID(),
                                Name = fieldServiceGroup.name,
                                ImportID = fieldServiceGroup.id
                            };
                            JWSchedulerDataObject.AddUpdateFieldServiceGroup(newFSG);
                            // Only created groups get an Importing line; matched groups were
                            // logged as existing above.
                            returnMessage += " - Importing Field Service Group. Name: " + fieldServiceGroup.name + Environment.NewLine;
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Field Service Groups Completed." + Environment.NewLine + Environment.NewLine;
                }
                // The person loop runs when Persons, EmergencyContacts or PublisherReports is
                // selected. AwayPeriods is handled inside the loop but is not part of this test,
                // so away periods are imported only together with one of these three.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.Persons) ||
                    kHSDataToImportTypes.Contains(KHSDataToImportTypes.EmergencyContacts) ||
                    kHSDataToImportTypes.Contains(KHSDataToImportTypes.PublisherReports))
                {
                    returnMessage += Environment.NewLine + "=== Importing ";
                    if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.Persons)) { returnMessage += "Persons, "; }
                    if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.EmergencyContacts)) { returnMessage += "Emergency Contacts, "; }
                    if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.PublisherReports)) { returnMessage += "Publisher Reports"; }
                    // The heading lists the selected parts and the trailing separator is trimmed.
                    // Example: with Persons and EmergencyContacts the text ends "Persons,
                    // Emergency Contacts, " and becomes "=== Importing Persons, Emergency Contacts
                    // === " once the closing marker is added.
                    returnMessage = returnMessage.TrimEnd(' ').TrimEnd(',');
                    returnMessage += " === " + Environment.NewLine + Environment.NewLine;

                    // The members and Persons lists are combined, so both must be non-null for
                    // Concat. Family heads come first, because true sorts before false in
                    // descending order, and then records are ordered by last name. Heads must be
                    // processed first because a non-head finds its family by the ImportID that the
                    // head's pass gave it.
                    foreach (PersonKHS personKHS in congregationKHS.members.Concat(congregationKHS.Persons).OrderByDescending(x => x.is_familyhead).ThenBy(x => x.lastname))
                    {
                        // A full local Person is built for every KHS record, even when only
                        // contacts or reports are selected, but it is saved only in the Persons
                        // branch further down. Each pass asks for a new PersonID and a new app
                        // PIN; both are replaced when an existing person is matched.
                        Person newPerson = new Person()
                        {
                            PersonID = JWSchedulerDataObject.PersonsNextID(),
                            CongregationID = JWSchedulerDataObject.Congregation.ID,
                            AppPIN = HelperMethods.GenerateAppPersonPIN(),
                            ImportID = personKHS.member_id
                        };
                        // Name parts are copied as given. The middle name and suffix are also
                        // trimmed in the matching below, so null values there make Trim throw when
                        // that part of the match is evaluated.
                        newPerson.FirstName = personKHS.firstname;
                        newPerson.MiddleName = personKHS.middlename;
                        newPerson.LastName = personKHS.lastname;
                        // DisplayName comes straight from the export and is what the log lines use
                        // for this person.
                        newPerson.DisplayName = personKHS.displayname;
                        newPerson.Suffix = personKHS.suffix;
                        // Only the exact lower-case value male gives Gender.Male. Male, M, blank
                        // or null all give Female.
                        newPerson.Gender = personKHS.gender == "male" ? Gender.Male : Gender.Female;
                        newPerson.FamilyHead = personKHS.is_familyhead;
                        // Family handling runs before the Persons check, so family records can be
                        // created or linked even when Persons is not selected.
                        if (newPerson.FamilyHead)
                        {
                            // A head's family is looked up by the name LastName (FirstName); for
                            // last name Doe and first name Alex this is "Doe (Alex)". The
                            // comparison is exact and case-sensitive, so a family stored as "doe
                            // (alex)" is not found and a second family is created.
                            Family familyMatch = JWSchedulerDataObject.FamiliesList.FirstOrDefault(x => x.Name == newPerson.LastName + " (" + newPerson.FirstName + ")");
                            if (familyMatch != null)
                            {
                                // A name match links the person but does not stamp ImportID on
                                // that family. Other members therefore find it below only if its
                                // ImportID already equals the head's member_id.
                                newPerson.FamilyID = familyMatch.ID;
                            }
                            else
                            {
                                // A new family records this pass's PersonID as FamilyHeadID and
                                // the head's KHS member_id as ImportID. That ImportID is the value
                                // the other family members carry in familyhead_id.
                                Family newFamily = new Family()
                                {
                                    ID = JWSchedulerDataObject.FamiliesNextID(),
                                    FamilyHeadID = newPerson.PersonID,
                                    Name = newPerson.LastName + " (" + newPerson.FirstName + ")",
                                    ImportID = newPerson.ImportID
                                };
                                newPerson.FamilyID = newFamily.ID;
                                // The family is added during the head's pass, so it is already
                                // there when later records in the sorted loop look for it.
                                JWSchedulerDataObject.AddUpdateFamily(newFamily);
                            }
                        }
                        else if (personKHS.familyhead_id > 0)
                        {
                            // Non-heads with a positive familyhead_id join the family whose
                            // ImportID equals it; with no such family, FamilyID keeps its default.
                            // A zero or negative familyhead_id leaves the person without a family.
                            Family familyMatch = JWSchedulerDataObject.FamiliesList.FirstOrDefault(x => x.ImportID == personKHS.familyhead_id);
                            if (familyMatch != null)
                            {
                                newPerson.FamilyID = familyMatch.ID;
                            }
                        }
                        // Birth and baptism dates use yyyy-MM-dd. A failed parse leaves MinValue
                        // and the Person property keeps its default. The dob variable is reused
                        // for the baptism date, which is why it is reset in between.
                        DateTime dob = DateTime.MinValue;
                        DateTime.TryParseExact(personKHS.birth_date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dob);
                        if (dob != DateTime.MinValue) { newPerson.DOB = dob; }
                        dob = DateTime.MinValue;
                        DateTime.TryParseExact(personKHS.baptism_date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dob);
                        if (dob != DateTime.MinValue) { newPerson.DateOfBaptism = dob; }

                        // Privilege is chosen in two steps and the second overrides the first,
                        // giving the order elder, then servant, then baptized publisher, then UBP.
                        // Example: a record with both is_baptized and is_elder ends as E. One with
                        // none of the four flags keeps the Person default.
                        if (personKHS.is_baptized) { newPerson.Privilege = Privilege.PUB; }
                        else if (personKHS.is_ubp) { newPerson.Privilege = Privilege.UBP; }
                        if (personKHS.is_elder) { newPerson.Privilege = Privilege.E; }
                        else if (personKHS.is_servant) { newPerson.Privilege = Privilege.MS; }
                        // publisher_status sets the activity flags: 2 gives Active and Regular, 3
                        // clears Regular only, 4 clears both, and 6 clears both and sets Removed.
                        // Any other value leaves the Person defaults.
                        if (personKHS.publisher_status == 2) { newPerson.Active = newPerson.Regular = true; }
                        else if (personKHS.publisher_status == 3) { newPerson.Regular = false; }
                        else if (personKHS.publisher_status == 4) { newPerson.Active = newPerson.Regular = false; }
                        else if (personKHS.publisher_status == 6) { newPerson.Active = newPerson.Regular = false; newPerson.Removed = true; }

                        // appointmentdate becomes DateOfPrivilege when it parses as yyyy-MM-dd,
                        // whatever privilege was chosen above.
                        DateTime privilegeDate = DateTime.MinValue;
                        DateTime.TryParseExact(personKHS.appointmentdate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out privilegeDate);
                        if (privilegeDate != DateTime.MinValue) { newPerson.DateOfPrivilege = privilegeDate; }

                        newPerson.Child = personKHS.is_child;
                        newPerson.Blind = personKHS.is_blind;
                        newPerson.Deaf = personKHS.is_deaf;
                        newPerson.ElderlyInfirm = personKHS.is_infirm;
                        // DoesNotReportHere is set by is_seasonal here and by does_email_fsr
                        // below. Either one is enough, and neither step clears it.
                        if (personKHS.is_seasonal) { newPerson.DoesNotReportHere = true; }
                        // Phone, email and address fields are assigned only when the export value
                        // is not blank, so blank values leave the new Person's defaults.
                        if (!string.IsNullOrWhiteSpace(personKHS.phone)) { newPerson.PhoneHome = personKHS.phone; }
                        if (!string.IsNullOrWhiteSpace(personKHS.mobilePhone)) { newPerson.PhoneMobile = personKHS.mobilePhone; }
                        if (!string.IsNullOrWhiteSpace(personKHS.workPhone)) { newPerson.PhoneWork = personKHS.workPhone; }
                        if (!string.IsNullOrWhiteSpace(personKHS.email)) { newPerson.Email = personKHS.email; }
                        if (!string.IsNullOrWhiteSpace(personKHS.email2)) { newPerson.Email2 = personKHS.email2; }
                        if (!string.IsNullOrWhiteSpace(personKHS.address)) { newPerson.Address = personKHS.address; }
                        // The anointed flag is copied as given.
                        newPerson.Anointed = personKHS.is_anointed;
                        // Pioneer status: is_reg_pioneer wins. Otherwise is_spec_pioneer or
                        // is_missionary gives SpecialPioneer. With none of them, the Person
                        // default stays.
                        if (personKHS.is_reg_pioneer) { newPerson.PioneerStatus = PioneerStatusTypes.RegularPioneer; }
                        else if (personKHS.is_spec_pioneer || personKHS.is_missionary) { newPerson.PioneerStatus = PioneerStatusTypes.SpecialPioneer; }

                        // pioneer_date becomes DateOfRP when it parses, regardless of which
                        // pioneer status was set above.
                        DateTime rpDate = DateTime.MinValue;
                        DateTime.TryParseExact(personKHS.pioneer_date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out rpDate);
                        if (rpDate != DateTime.MinValue) { newPerson.DateOfRP = rpDate; }

                        if (personKHS.does_email_fsr) { newPerson.DoesNotReportHere = true; }
                        // The key number, notes and printed publication flags are copied as given,
                        // null included.
                        newPerson.KingdomHallKey = personKHS.has_kh_key;
                        newPerson.KHKeyNumber = personKHS.kh_key_no;
                        newPerson.Notes = personKHS.notes;
                        newPerson.PrintedStudyWatchtower = personKHS.receives_wtse;
                        newPerson.PrintedMeetingWorkbook = personKHS.receives_clm_workbook;
                        // The group is found by the KHS fsgroup_id through the ImportID stamped in
                        // the field service group section of this or an earlier import. Without
                        // such a stamp, FieldServiceGroupID keeps its default.
                        FieldServiceGroup fieldServiceGroupMatch = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ImportID == personKHS.fsgroup_id);
                        if (fieldServiceGroupMatch != null) { newPerson.FieldServiceGroupID = fieldServiceGroupMatch.ID; }
                        // The overseer flag wins over the assistant flag. With neither,
                        // GroupResponsibility keeps its default.
                        if (personKHS.is_group_overseer) { newPerson.GroupResponsibility = GroupResponsibilities.Overseer; }
                        else if (personKHS.is_group_servant) { newPerson.GroupResponsibility = GroupResponsibilities.Assistant; }

                        // The capability flags are copied one to one onto the UseFor properties.
                        // The schedule sections below look people up by ImportID only and do not
                        // check these flags.
                        newPerson.UseForChairman = personKHS.is_clm_chairman;
                        newPerson.UseForPrayers = personKHS.has_prayer;
                        newPerson.UseForTreasuresTalk = personKHS.has_treasures;
                        newPerson.UseForTreasuresGems = personKHS.has_gems;
                        newPerson.UseForTreasuresBR = personKHS.has_bible_reading;
                        newPerson.UseForAuxiliaryCounselor = personKHS.is_aux_class_counselor;
                        newPerson.UseForApplyIC = personKHS.has_ic;
                        newPerson.UseForApplyRV = personKHS.has_rv;
                        newPerson.UseForApplyBS = personKHS.has_bstudy;
                        newPerson.UseForApplyAssistant = personKHS.is_assistant;
                        newPerson.UseForApplyStudentTalk = personKHS.has_talk_by_bro;
                        // CLMStudent is derived: any of Bible reading, initial call, return visit,
                        // Bible study, assistant or student talk makes the person a student. The
                        // flag is only set to true here and is never cleared.
                        if (newPerson.UseForTreasuresBR || newPerson.UseForApplyIC || newPerson.UseForApplyRV || newPerson.UseForApplyBS || newPerson.UseForApplyAssistant || newPerson.UseForApplyStudentTalk) { newPerson.CLMStudent = true; }
                        // AllowedHall becomes 2 for is_in_aux_only and 1 for is_in_main_only. The
                        // aux flag wins when both are set, and with neither the default stays.
                        if (personKHS.is_in_aux_only) { newPerson.AllowedHall = 2; }
                        else if (personKHS.is_in_main_only) { newPerson.AllowedHall = 1; }
                        newPerson.UseForLivingParts = personKHS.has_lac_parts;
                        newPerson.UseForCBS = personKHS.is_bstudy_conductor;
                        newPerson.UseForCBSReader = personKHS.is_bstudy_reader;
                        newPerson.UseForPublicTalksLocal = personKHS.is_speaker;
                        newPerson.UseForWeekendChairman = personKHS.has_pt_chairman;
                        newPerson.UseForWatchtowerReader = personKHS.is_wt_reader;
                        newPerson.UseForHospitality = personKHS.is_host;
                        // UseForDuty1 to UseForDuty7 take the KHS flags in the positions used for
                        // Duty1Name to Duty7Name. Position N here therefore pairs with
                        // duty_av_typeN_name and with the av_typeN columns of the duties section.
                        newPerson.UseForDuty1 = personKHS.has_sound;
                        newPerson.UseForDuty2 = personKHS.has_video_asst;
                        newPerson.UseForDuty3 = personKHS.is_zoom_att;
                        newPerson.UseForDuty4 = personKHS.is_entrance_att;
                        newPerson.UseForDuty5 = personKHS.is_auditorium_att;
                        newPerson.UseForDuty6 = personKHS.is_mic_handler;
                        newPerson.UseForDuty7 = personKHS.has_platform;
                        // The last capability flag is set here, after which the built record is
                        // complete for saving.
                        newPerson.UseForPublicWitnessing = personKHS.is_pw_approved;

                        // Only the Persons selection saves the built record. With just contacts or
                        // reports selected, the mapping above is discarded after the family step.
                        if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.Persons))
                        {
                            // Amount Check for Individual Package
                            if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze && JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_CONGREGATION_BRONZE)
                            {
                                // Limits are checked per record against the current PersonsCount
                                // and before any existing-person match. Once a limit is reached,
                                // every further record is refused, including ones that would only
                                // update someone already stored. The Bronze, and the Individual or
                                // Silver, statuses have their own limits; the Gold limit is then
                                // tested for every status that got past those.
                                returnMessage += " - Cannot import Person: " + personKHS.firstname + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded150Persons + Environment.NewLine;
                            }
                            else if ((JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver) && JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_INDIVIDUAL_CONGREGATION_SILVER)
                            {
                                // Individual and Silver statuses share one limit constant and one
                                // message.
                                returnMessage += " - Cannot import Person: " + personKHS.firstname + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded250Persons + Environment.NewLine;
                            }
                            else if (JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_CONGREGATION_GOLD)
                            {
                                // The Gold constant is the final limit and also applies to Bronze,
                                // Individual or Silver records that are below their own limit.
                                returnMessage += " - Cannot import Person: " + personKHS.firstname + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded350Persons + Environment.NewLine;
                            }
                            else
                            {
                                // An existing local person matches when their PersonID or ImportID
                                // equals the KHS member_id, or when first, last, middle names and
                                // suffix all match after trimming and upper-casing. Because &&
                                // binds tighter than ||, the middle name and suffix tests belong
                                // to the name alternative. Example: two records for Alex Doe
                                // differing only in suffix stay separate people.
                                Person existingPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == personKHS.member_id || x.ImportID == personKHS.member_id || (x.FirstName.Trim().ToUpper() == personKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == personKHS.lastname.Trim().ToUpper()) && x.MiddleName.Trim().ToUpper() == personKHS.middlename.Trim().ToUpper() && x.Suffix.Trim().ToUpper() == personKHS.suffix.Trim().ToUpper());
                                if (existingPerson != null)
                                {
                                    returnMessage += " - Existing person found. Updating Person. Name: " + existingPerson.DisplayName + Environment.NewLine;
                                    // Reusing the stored PersonID and AppPIN means the record
                                    // passed to AddUpdatePerson carries the matched person's
                                    // identity and PIN. The PersonID and PIN generated above are
                                    // dropped.
                                    newPerson.PersonID = existingPerson.PersonID;
                                    newPerson.AppPIN = existingPerson.AppPIN;
                                }
                                else
                                {
                                    // For a new person the generated PersonID and PIN stay.
                                    // ImportID already holds member_id, which later sections use
                                    // to find this person.
                                    returnMessage += " - Importing Person. Name: " + newPerson.DisplayName + Environment.NewLine;
                                }

                                // The same call is used for new and matched people; the only
                                // differences between the two paths are PersonID and AppPIN.
                                JWSchedulerDataObject.AddUpdatePerson(newPerson, false);

                                // Send to App
                                if (JWSchedulerDataObject.CongregationApp.AppEnabled && newPerson.IsAppPerson)
                                {
                                    // The app flag is set only when the app is enabled and
                                    // IsAppPerson holds for the built record. It is set on
                                    // newPerson after the AddUpdatePerson call.
                                    newPerson.SendToApp = true;
                                }
                            }
                        }

                        // Emergency contacts: up to five KHS text fields per person, each turned
                        // into one contact whose Order is its field number, 1 to 5.
                        if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.EmergencyContacts))
                        {
                            // The person lookup is skipped when all five fields are blank, so
                            // people without contacts produce no log line.
                            if (!string.IsNullOrWhiteSpace(personKHS.emergency1) ||
                                !string.IsNullOrWhiteSpace(personKHS.emergency2) ||
                                !string.IsNullOrWhiteSpace(personKHS.emergency3) ||
                                !string.IsNullOrWhiteSpace(personKHS.emergency4) ||
                                !string.IsNullOrWhiteSpace(personKHS.emergency5))
                            {
                                // This lookup uses PersonsList and matches by ImportID or the four
                                // name parts, not by PersonID. When Persons is also selected, the
                                // save above runs first in the same pass, so a person just
                                // imported can be found here through their ImportID.
                                Person existingPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == personKHS.member_id || (x.FirstName.Trim().ToUpper() == personKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == personKHS.lastname.Trim().ToUpper()) && x.MiddleName.Trim().ToUpper() == personKHS.middlename.Trim().ToUpper() && x.Suffix.Trim().ToUpper() == personKHS.suffix.Trim().ToUpper());
                                if (existingPerson != null)
                                {
                                    if (!string.IsNullOrWhiteSpace(personKHS.emergency1))
                                    {
                                        string name = "";
                                        string note = "";
                                        // Each field is split on CRLF. The first line is the
                                        // contact name and the remaining lines are joined with no
                                        // separator into the note. Example: "Jo
                                        // Doe\r\nSister\r\nNeighbour" gives name "Jo Doe" and note
                                        // "SisterNeighbour". A field using bare LF breaks stays
                                        // one line and becomes the whole name.
                                        string[] values = personKHS.emergency1.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                        if (values.Length > 0)
                                        {
                                            name = values.FirstOrDefault();
                                            foreach (var item in values.Skip(1))
                                            {
                                                note += item;
                                            }
                                        }
                                        // An existing contact for the same person with the same
                                        // name (case-insensitive, untrimmed) only gets its Notes
                                        // replaced. Its Order is not changed, so a contact that
                                        // moved to another KHS slot keeps its old order.
                                        EmergencyContact emergencyContactExisting = JWSchedulerDataObject.EmergencyContactsList.FirstOrDefault(x => x.PersonID == existingPerson.PersonID && x.Name.ToUpper() == name.ToUpper());
                                        if (emergencyContactExisting != null)
                                        {
                                            returnMessage += "   - Updating existing Emergency Contact 1 for " + existingPerson.DisplayName + Environment.NewLine;
                                            // The note replaces the stored one even when it is
                                            // empty, as happens for a one-line field.
                                            emergencyContactExisting.Notes = note;
                                        }
                                        else
                                        {
                                            // A new contact takes the next contact ID and Order 1,
                                            // matching the first KHS field.
                                            EmergencyContact emergencyContact = new EmergencyContact()
                                            {
                                                ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                                                PersonID = existingPerson.PersonID,
                                                Name = name,
                                                Notes = note,
                                                Order = 1
                                            };
                                            JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact);
                                            returnMessage += "   - Importing Emergency Contact 1 for " + existingPerson.DisplayName + Environment.NewLine;
                                        }
                                    }
                                    // Second field: the same split and match rules as the first,
                                    // with Order 2 for a new contact.
                                    if (!string.IsNullOrWhiteSpace(personKHS.emergency2))
                                    {
                                        string name = "";
                                        string note = "";
                                        string[] values = personKHS.emergency2.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                        if (values.Length > 0)
                                        {
                                            name = values.FirstOrDefault();
                                            foreach (var item in values.Skip(1))
                                            {
                                                note += item;
                                            }
                                        }
                                        // The name match is per person, not per slot, so the same
                                        // contact name in two slots updates one stored contact
                                        // twice, and the later slot's note wins.
                                        EmergencyContact emergencyContactExisting = JWSchedulerDataObject.EmergencyContactsList.FirstOrDefault(x => x.PersonID == existingPerson.PersonID && x.Name.ToUpper() == name.ToUpper());
                                        if (emergencyContactExisting != null)
                                        {
                                            returnMessage += "   - Updating existing Emergency Contact 2 for " + existingPerson.DisplayName + Environment.NewLine;
                                            emergencyContactExisting.Notes = note;
                                        }
                                        else
                                        {
                                            // A new contact from the second field gets Order 2.
                                            EmergencyContact emergencyContact = new EmergencyContact()
                                            {
                                                ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                                                PersonID = existingPerson.PersonID,
                                                Name = name,
                                                Notes = note,
                                                Order = 2
                                            };
                                            JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact);
                                            returnMessage += "   - Importing Emergency Contact 2 for " + existingPerson.DisplayName + Environment.NewLine;
                                        }
                                    }
                                    // Third field, with Order 3 for a new contact. A field that
                                    // starts with CRLF gives a blank name, which matches a stored
                                    // contact of this person whose name is also blank.
                                    if (!string.IsNullOrWhiteSpace(personKHS.emergency3))
                                    {
                                        string name = "";
                                        string note = "";
                                        string[] values = personKHS.emergency3.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                        if (values.Length > 0)
                                        {
                                            name = values.FirstOrDefault();
                                            foreach (var item in values.Skip(1))
                                            {
                                                note += item;
                                            }
                                        }
                                        // The lookup for the third slot uses the same person ID
                                        // and case-insensitive name test as the first two.
                                        EmergencyContact emergencyContactExisting = JWSchedulerDataObject.EmergencyContactsList.FirstOrDefault(x => x.PersonID == existingPerson.PersonID && x.Name.ToUpper() == name.ToUpper());
                                        if (emergencyContactExisting != null)
                                        {
                                            returnMessage += "   - Updating existing Emergency Contact 3 for " + existingPerson.DisplayName + Environment.NewLine;
                                            emergencyContactExisting.Notes = note;
                                        }
                                        else
                                        {
                                            // A new contact from the third field gets Order 3.
                                            EmergencyContact emergencyContact = new EmergencyContact()
                                            {
                                                ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                                                PersonID = existingPerson.PersonID,
                                                Name = name,
                                                Notes = note,
                                                Order = 3
                                            };
                                            JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact);
                                            returnMessage += "   - Importing Emergency Contact 3 for " + existingPerson.DisplayName + Environment.NewLine;
                                        }
                                    }
                                    // Fourth field, with Order 4 for a new contact; split and
                                    // matching as for the first field.
                                    if (!string.IsNullOrWhiteSpace(personKHS.emergency4))
                                    {
                                        string name = "";
                                        string note = "";
                                        string[] values = personKHS.emergency4.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                        if (values.Length > 0)
                                        {
                                            name = values.FirstOrDefault();
                                            foreach (var item in values.Skip(1))
                                            {
                                                note += item;
                                            }
                                        }
                                        // A match on the fourth slot's name only refreshes the
                                        // note of that stored contact.
                                        EmergencyContact emergencyContactExisting = JWSchedulerDataObject.EmergencyContactsList.FirstOrDefault(x => x.PersonID == existingPerson.PersonID && x.Name.ToUpper() == name.ToUpper());
                                        if (emergencyContactExisting != null)
                                        {
                                            returnMessage += "   - Updating existing Emergency Contact 4 for " + existingPerson.DisplayName + Environment.NewLine;
                                            emergencyContactExisting.Notes = note;
                                        }
                                        else
                                        {
                                            // A new contact from the fourth field gets Order 4.
                                            EmergencyContact emergencyContact = new EmergencyContact()
                                            {
                                                ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                                                PersonID = existingPerson.PersonID,
                                                Name = name,
                                                Notes = note,
                                                Order = 4
                                            };
                                            JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact);
                                            returnMessage += "   - Importing Emergency Contact 4 for " + existingPerson.DisplayName + Environment.NewLine;
                                        }
                                    }
                                    // Fifth and last field, with Order 5 for a new contact. KHS
                                    // fields beyond these five are not read.
                                    if (!string.IsNullOrWhiteSpace(personKHS.emergency5))
                                    {
                                        string name = "";
                                        string note = "";
                                        string[] values = personKHS.emergency5.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                        if (values.Length > 0)
                                        {
                                            name = values.FirstOrDefault();
                                            foreach (var item in values.Skip(1))
                                            {
                                                note += item;
                                            }
                                        }
                                        // A match on the fifth slot's name only refreshes the note
                                        // of that stored contact.
                                        EmergencyContact emergencyContactExisting = JWSchedulerDataObject.EmergencyContactsList.FirstOrDefault(x => x.PersonID == existingPerson.PersonID && x.Name.ToUpper() == name.ToUpper());
                                        if (emergencyContactExisting != null)
                                        {
                                            returnMessage += "   - Updating existing Emergency Contact 5 for " + existingPerson.DisplayName + Environment.NewLine;
                                            emergencyContactExisting.Notes = note;
                                        }
                                        else
                                        {
                                            // A new contact from the fifth field gets Order 5.
                                            EmergencyContact emergencyContact = new EmergencyContact()
                                            {
                                                ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                                                PersonID = existingPerson.PersonID,
                                                Name = name,
                                                Notes = note,
                                                Order = 5
                                            };
                                            JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact);
                                            returnMessage += "   - Importing Emergency Contact 5 for " + existingPerson.DisplayName + Environment.NewLine;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a stored person no contacts are created. This
                                    // happens when Persons was not selected and no earlier import
                                    // or name match links the record.
                                    returnMessage += "   - Cannot import Emergency Contact. Existing Person not found. Name: " + personKHS.firstname + " " + personKHS.lastname + Environment.NewLine;
                                }
                            }
                        }

                        // Away periods: each KHS away entry with two parsed dates that has not
                        // already ended becomes an unavailable period for the matched person.
                        if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.AwayPeriods))
                        {
                            // Here all four name parts sit inside one pair of parentheses, which
                            // gives the same result as the emergency-contact lookup: a match by
                            // ImportID or by full name.
                            Person existingPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == personKHS.member_id || (x.FirstName.Trim().ToUpper() == personKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == personKHS.lastname.Trim().ToUpper() && x.MiddleName.Trim().ToUpper() == personKHS.middlename.Trim().ToUpper() && x.Suffix.Trim().ToUpper() == personKHS.suffix.Trim().ToUpper()));
                            if (existingPerson != null)
                            {
                                // away_dates and AwayDates are combined, so both must be non-null
                                // for Concat.
                                foreach (AwayPeriodKHS awayPeriod in personKHS.away_dates.Concat(personKHS.AwayDates))
                                {
                                    DateTime from = DateTime.MinValue;
                                    DateTime to = DateTime.MinValue;
                                    DateTime.TryParseExact(awayPeriod.AwayDateFrom, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out from);
                                    DateTime.TryParseExact(awayPeriod.AwayDateTo, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out to);
                                    // Both dates must parse as yyyy-MM-dd. Otherwise the entry is
                                    // skipped and both raw strings are logged.
                                    if (from == DateTime.MinValue || to == DateTime.MinValue)
                                    {
                                        returnMessage += "   - Cannot import Away Date for person: " + existingPerson.DisplayName + ". Unable to parse From Date or To Date. From Date: " + awayPeriod.AwayDateFrom + ", To Date: " + awayPeriod.AwayDateTo + Environment.NewLine;
                                    }
                                    else if (to < DateTime.Now.AddDays(-1))
                                    {
                                        returnMessage += "   - Cannot import Away Date for person: " + existingPerson.DisplayName + ". Away Date is in the past, Date: " + awayPeriod.AwayDateTo + Environment.NewLine;
                                    }
                                    else
                                    {
                                        // UnavailablePeriod links to the person through a
                                        // composite text key made of the congregation ID, a hyphen
                                        // and the PersonID. For example, congregation 7 and person
                                        // 42 give "7-42".
                                        UnavailablePeriod unavailablePeriod = new UnavailablePeriod()
                                        {
                                            PersonID = JWSchedulerDataObject.Congregation.ID + "-" + existingPerson.PersonID,
                                            FromDate = from,
                                            ToDate = to
                                        };
                                        returnMessage += "   - Importing Away Period for " + existingPerson.DisplayName + " (" + from.ToString("yyyy-MM-dd") + "-" + to.ToString("yyyy-MM-dd") + ")" + Environment.NewLine;
                                        // A new period object is passed for every accepted entry.
                                        // This code does not look for an identical stored period
                                        // first.
                                        JWSchedulerDataObject.AddUpdateUnavailablePeriod(unavailablePeriod);
                                    }
                                }
                            }
                            else
                            {
                                // The not-found message uses the KHS first and last name, because
                                // there is no local display name to show.
                                returnMessage += "   - Cannot import Away Periods. Existing Person not found. Name: " + personKHS.firstname + " " + personKHS.lastname + Environment.NewLine;
                            }
                        }

                        // Publisher reports: each KHS monthly report for a matched person becomes
                        // a PublisherReport dated the first of that month.
                        if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.PublisherReports))
                        {
                            Person existingPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == personKHS.member_id || (x.FirstName.Trim().ToUpper() == personKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == personKHS.lastname.Trim().ToUpper() && x.MiddleName.Trim().ToUpper() == personKHS.middlename.Trim().ToUpper() && x.Suffix.Trim().ToUpper() == personKHS.suffix.Trim().ToUpper()));
                            if (existingPerson != null)
                            {
                                // service_reports and PublisherReports are combined, so both must
                                // be non-null.
                                foreach (PublisherReportKHS publisherReportKHS in personKHS.service_reports.Concat(personKHS.PublisherReports))
                                {
                                    DateTime date = DateTime.MinValue;
                                    // yearMonth uses the six-digit yyyyMM pattern and parses to
                                    // midnight on the first day of that month. An unparsed value
                                    // is skipped without a log line.
                                    DateTime.TryParseExact(publisherReportKHS.yearMonth, "yyyyMM", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                                    if (date != DateTime.MinValue)
                                    {
                                        // A report is kept when its month is before the current
                                        // month or its hours are non-zero. Example: a report for
                                        // the current month with zero hours and two studies is
                                        // skipped, while last month's report with zero hours is
                                        // imported.
                                        if (new DateTime(date.Year, date.Month, 1) < new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) || publisherReportKHS.hours != 0)
                                        {
                                            PublisherReport publisherReport = new PublisherReport()
                                            {
                                                PersonID = existingPerson.PersonID,
                                                Date = date
                                            };
                                            // SharedInMinistry starts from the KHS flag and is
                                            // forced true by positive hours, studies or credit
                                            // hours, or by par 2. It is never set false here, so
                                            // the PublisherReport default applies otherwise.
                                            if (publisherReportKHS.sharedinministry)
                                            {
                                                publisherReport.SharedInMinistry = publisherReportKHS.sharedinministry;
                                            }
                                            // Hours are copied only when positive, so zero or
                                            // negative hours leave the default.
                                            if (publisherReportKHS.hours > 0)
                                            {
                                                publisherReport.Hours = publisherReportKHS.hours;
                                                publisherReport.SharedInMinistry = true;
                                            }
                                            // Studies follow the same rule: only a positive count
                                            // is copied and marks the report as shared in
                                            // ministry.
                                            if (publisherReportKHS.studies > 0)
                                            {
                                                publisherReport.BibleStudies = publisherReportKHS.studies;
                                                publisherReport.SharedInMinistry = true;
                                            }
                                            // Credit hours are copied into Credit only when
                                            // positive.
                                            if (publisherReportKHS.credithours > 0)
                                            {
                                                publisherReport.Credit = publisherReportKHS.credithours;
                                                publisherReport.SharedInMinistry = true;
                                            }
                                            // Remarks are copied as given, null included.
                                            publisherReport.Remarks = publisherReportKHS.remarks;
                                            // par 2 is the one value that sets AP. Other par
                                            // values leave AP at its default.
                                            if (publisherReportKHS.par == 2)
                                            {
                                                publisherReport.AP = true;
                                                publisherReport.SharedInMinistry = true;
                                            }
                                            // Each kept report is logged with its month in yyyy-MM
                                            // form and then passed to AddUpdatePublisherReport as
                                            // a new object.
                                            returnMessage += "   - Importing Publisher Report for " + existingPerson.DisplayName + " (" + date.ToString("yyyy-MM") + ")" + Environment.NewLine;
                                            JWSchedulerDataObject.AddUpdatePublisherReport(publisherReport);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reports are dropped for records with no stored person, whether
                                // or not Persons was selected in this run.
                                returnMessage += "   - Cannot import Publisher Report. Existing Person not found. Name: " + personKHS.firstname + " " + personKHS.lastname + Environment.NewLine;
                            }
                        }
                    }

                    // The completion line names all four parts whatever subset was selected.
                    returnMessage += Environment.NewLine + "Importing Persons, Emergency Contacts, Away Periods, and/or Publisher Reports Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Circuits, neighbour congregations and speakers, in three parts: circuits named
                // by neighbours; for the own congregation, stamping speaker data on local people;
                // and for other congregations, writing the congregation and its speakers.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.CircuitsCongregationsAndSpeakers))
                {
                    // Without a selected congregation, the circuits named by neighbours are
                    // created first, so the congregation records built below can find their
                    // CircuitID by name.
                    if (selectedPublicSpeakerCongregation == null)
                    {
                        returnMessage += Environment.NewLine + "=== Importing Circuits ===" + Environment.NewLine + Environment.NewLine;
                        // The query keeps neighbours with a non-blank circuit, groups them, takes
                        // each group's circuit text and filters out blanks again. The names are
                        // then checked against CircuitsList one at a time.
                        foreach (string circuitName in congregationKHS.neigboring_congregations.Where(x => !string.IsNullOrWhiteSpace(x.circuit)).GroupBy(x => x).Select(x => x.First().circuit).Where(x => !string.IsNullOrWhiteSpace(x)).ToList())
                        {
                            // Names are compared upper-cased but not trimmed, unlike the trimmed
                            // comparison used when a neighbour congregation looks up its circuit
                            // below.
                            Circuit existingCircuit = JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.Name.ToUpper() == circuitName.ToUpper());
                            if (existingCircuit != null)
                            {
                                returnMessage += " - Ciruit Already Exists. Not Importing. Name: " + existingCircuit.Name + Environment.NewLine;
                            }
                            else
                            {
                                // A new circuit takes the next circuit ID and the export name
                                // unchanged.
                                Circuit newCircuit = new Circuit()
                                {
                                    ID = JWSchedulerDataObject.CircuitNextID(),
                                    Name = circuitName
                                };
                                JWSchedulerDataObject.AddUpdateCircuit(newCircuit);
                                returnMessage += " - Importing Circuit. ID: " + newCircuit.ID + ", Name: " + newCircuit.Name + Environment.NewLine;
                            }
                        }
                        returnMessage += Environment.NewLine + "Importing Circuits Completed." + Environment.NewLine + Environment.NewLine;
                    }

                    // This heading is written whether or not a congregation was selected.
                    returnMessage += Environment.NewLine + "=== Neighbor Congregations and Public Speakers ===" + Environment.NewLine + Environment.NewLine;
                    if (selectedPublicSpeakerCongregation != null)
                    {
                        // With a selected congregation, circuits are skipped and only the KHS
                        // neighbour with the same name is processed; the log notes this.
                        returnMessage += " - Importing only Public Speakers into Selected Congregation: " + selectedPublicSpeakerCongregation.Name + Environment.NewLine;
                    }
                    foreach (PublicSpeakerCongregationKHS publicSpeakerCongregationKHS in congregationKHS.neigboring_congregations)
                    {
                        // The selected congregation is compared by trimmed, upper-cased name. A
                        // null name on the KHS side makes Trim throw.
                        if (selectedPublicSpeakerCongregation == null || publicSpeakerCongregationKHS.name.Trim().ToUpper() == selectedPublicSpeakerCongregation.Name.Trim().ToUpper())
                        {
                            // The neighbour entry named exactly Circuit Overseer is skipped, here
                            // and in the speaker-stamping part of the public-talk section.
                            if (publicSpeakerCongregationKHS.name != "Circuit Overseer")
                            {
                                // The own congregation creates nothing. Its KHS congregation_id is
                                // stored as text in ImportCongregationID, which the incoming talk
                                // schedule compares against, and its speakers are matched to local
                                // people.
                                if (publicSpeakerCongregationKHS.is_my_congregation)
                                {
                                    returnMessage += " - Found My Congregation. Name: " + publicSpeakerCongregationKHS.name + Environment.NewLine;
                                    JWSchedulerDataObject.Congregation.ImportCongregationID = publicSpeakerCongregationKHS.congregation_id.ToString();
                                    foreach (PublicSpeakerKHS publicSpeakerKHS in publicSpeakerCongregationKHS.speakers)
                                    {
                                        // A local person matches a KHS speaker by any of four
                                        // tests, and the first match wins: a positive member_id
                                        // equal to ImportID; the same first and last name; a male
                                        // local speaker with the same non-blank email; or a male
                                        // local speaker with the same first initial and last name.
                                        // Example: KHS "A. Doe" matches local speaker Alex Doe
                                        // through the initial test, since both start with A.
                                        Person localSpeakerExisting = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => (publicSpeakerKHS.member_id > 0 && x.ImportID == publicSpeakerKHS.member_id) || (x.FirstName.Trim().ToUpper() == publicSpeakerKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == publicSpeakerKHS.lastname.Trim().ToUpper()) || (x.Gender == Gender.Male && x.UseForPublicTalksLocal && (!string.IsNullOrWhiteSpace(x.Email) && x.Email == publicSpeakerKHS.email)) || (x.Gender == Gender.Male && x.UseForPublicTalksLocal && x.FirstName.Trim().ToUpper().FirstOrDefault() == publicSpeakerKHS.firstname.Trim().ToUpper().FirstOrDefault() && x.LastName.Trim().ToUpper() == publicSpeakerKHS.lastname.Trim().ToUpper()));
                                        if (localSpeakerExisting != null)
                                        {
                                            returnMessage += "   - Found existing Local Person. Updating. Name: " + localSpeakerExisting.DisplayName + Environment.NewLine;
                                            // ImportSpeakerID is what the public-talk sections use
                                            // to find this person as a speaker.
                                            localSpeakerExisting.ImportSpeakerID = publicSpeakerKHS.speaker_id;
                                            localSpeakerExisting.UseForPublicTalksAway = publicSpeakerKHS.is_approved_out;
                                            // Outlines are joined with commas, so outlines 12 and
                                            // 45 give "12,45", replacing the stored list.
                                            localSpeakerExisting.PublicTalksCanGive = string.Join(",", publicSpeakerKHS.outlines);
                                            // The speaker notes replace the person's Notes,
                                            // including notes written by the persons section
                                            // earlier in the same run.
                                            localSpeakerExisting.Notes = publicSpeakerKHS.notes;
                                        }
                                        else
                                        {
                                            // An own-congregation speaker with no local match is
                                            // only logged, and no speaker record is created for
                                            // them.
                                            returnMessage += "   - Could not find existing Local Person. Cannot import. Name: " + publicSpeakerKHS.firstname + " " + publicSpeakerKHS.lastname + Environment.NewLine;
                                        }
                                    }
                                }
                                else
                                {
                                    // An ID is requested up front and replaced by the stored
                                    // congregation's ID when one matches, so the object built
                                    // below carries the stored ID in that case.
                                    string publicSpeakerCongregationID = JWSchedulerDataObject.PublicSpeakerCongregationNextID();
                                    // A stored neighbour matches by ImportID or by trimmed,
                                    // upper-cased name. Its ImportID is set to the KHS
                                    // congregation_id so that later lookups by ID succeed.
                                    PublicSpeakerCongregation publicSpeakerCongregationExisting = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ImportID == publicSpeakerCongregationKHS.congregation_id || x.Name.Trim().ToUpper() == publicSpeakerCongregationKHS.name.Trim().ToUpper());
                                    if (publicSpeakerCongregationExisting != null)
                                    {
                                        publicSpeakerCongregationExisting.ImportID = publicSpeakerCongregationKHS.congregation_id;
                                        publicSpeakerCongregationID = publicSpeakerCongregationExisting.ID;
                                    }
                                    // CircuitID stays an empty string when the KHS circuit name
                                    // has no match. A null circuit text makes Trim throw.
                                    string circuitID = "";
                                    Circuit circuit = JWSchedulerDataObject.CircuitsList.FirstOrDefault(x => x.Name.Trim().ToUpper() == publicSpeakerCongregationKHS.circuit.Trim().ToUpper());
                                    if (circuit != null)
                                    {
                                        circuitID = circuit.ID;
                                    }
                                    // Notes combine the phone and the KHS notes on separate lines.
                                    // Example: phone 0100 and notes Side door give "0100", a
                                    // newline, then "Side door". Blank notes leave just the phone.
                                    string notes = publicSpeakerCongregationKHS.phone;
                                    if (!string.IsNullOrWhiteSpace(publicSpeakerCongregationKHS.notes)) { notes = notes + Environment.NewLine + publicSpeakerCongregationKHS.notes; }
                                    // Every field of this new object comes from the export, so
                                    // values held only in the stored congregation object are not
                                    // copied into it.
                                    PublicSpeakerCongregation publicSpeakerCongregation = new PublicSpeakerCongregation()
                                    {
                                        ID = publicSpeakerCongregationID,
                                        Name = publicSpeakerCongregationKHS.name,
                                        CircuitID = circuitID,
                                        KingdomHallAddress = publicSpeakerCongregationKHS.address,
                                        PTCFirstName = publicSpeakerCongregationKHS.ptc_name,
                                        PTCPhone = publicSpeakerCongregationKHS.ptc_mobile,
                                        PTCEmail = publicSpeakerCongregationKHS.ptc_email,
                                        COBEFirstName = publicSpeakerCongregationKHS.cobe,
                                        Notes = notes,
                                        ImportID = publicSpeakerCongregationKHS.congregation_id
                                    };
                                    // The weekend day takes the exact, case-sensitive English
                                    // DayOfWeek name, as for the own congregation. Other text
                                    // leaves the property's default.
                                    foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                                    {
                                        if (day.ToString() == publicSpeakerCongregationKHS.meeting_day)
                                        {
                                            publicSpeakerCongregation.WeekendMeetingDay = day;
                                        }
                                    }
                                    // The meeting time uses the same HH:mm parse, with today's
                                    // date as the date part.
                                    DateTime meetingTime = DateTime.MinValue;
                                    DateTime.TryParseExact(publicSpeakerCongregationKHS.meeting_time, "HH':'mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out meetingTime);
                                    if (meetingTime != DateTime.MinValue) { publicSpeakerCongregation.WeekendMeetingTime = meetingTime; }
                                    returnMessage += " - Importing Neighbor Congregation. Name: " + publicSpeakerCongregation.Name + Environment.NewLine;
                                    // The congregation is passed to
                                    // AddUpdatePublicSpeakerCongregation before its speakers,
                                    // which refer to it by ID.
                                    JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(publicSpeakerCongregation);
                                    // Each KHS speaker of this congregation is written as a public
                                    // speaker Person under the congregation's ID.
                                    foreach (PublicSpeakerKHS publicSpeakerKHS in publicSpeakerCongregationKHS.speakers)
                                    {
                                        // As with the congregation, a new ID is taken first and
                                        // replaced with the stored speaker's PersonID on a match.
                                        int publicSpeakerID = JWSchedulerDataObject.PublicSpeakersNextID();
                                        // Speakers match only within this congregation, by
                                        // ImportSpeakerID or by exact trimmed, upper-cased first
                                        // and last name.
                                        Person publicSpeakerExisting = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => (x.CongregationID == publicSpeakerCongregation.ID) && (x.ImportSpeakerID == publicSpeakerKHS.speaker_id || (x.FirstName.Trim().ToUpper() == publicSpeakerKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == publicSpeakerKHS.lastname.Trim().ToUpper())));
                                        if (publicSpeakerExisting != null)
                                        {
                                            publicSpeakerExisting.ImportSpeakerID = publicSpeakerKHS.speaker_id;
                                            publicSpeakerID = publicSpeakerExisting.PersonID;
                                        }
                                        // Privilege is E for elders and MS for every other KHS
                                        // speaker.
                                        Person publicSpeaker = new Person()
                                        {
                                            CongregationID = publicSpeakerCongregation.ID,
                                            PersonID = publicSpeakerID,
                                            ImportSpeakerID = publicSpeakerKHS.speaker_id,
                                            FirstName = publicSpeakerKHS.firstname,
                                            LastName = publicSpeakerKHS.lastname,
                                            PhoneHome = publicSpeakerKHS.phone,
                                            PhoneMobile = publicSpeakerKHS.mobile,
                                            Email = publicSpeakerKHS.email,
                                            Privilege = publicSpeakerKHS.is_elder ? Privilege.E : Privilege.MS,
                                            UseForPublicTalksAway = publicSpeakerKHS.is_approved_out,
                                            Notes = publicSpeakerKHS.notes,
                                            PublicTalksCanGive = string.Join(",", publicSpeakerKHS.outlines)
                                        };
                                        // A suffix is appended to LastName with a space, so Doe
                                        // and Jr. give "Doe Jr.". Such a speaker's stored last
                                        // name then differs from the KHS lastname, so on later
                                        // imports they match by ImportSpeakerID.
                                        if (!string.IsNullOrWhiteSpace(publicSpeakerKHS.suffix)) { publicSpeaker.LastName = publicSpeaker.LastName + " " + publicSpeakerKHS.suffix; }
                                        returnMessage += "   - Importing Public Speaker. Name: " + publicSpeaker.DisplayName + Environment.NewLine;
                                        // The log uses DisplayName from the built object.
                                        JWSchedulerDataObject.AddUpdatePublicSpeaker(publicSpeaker);
                                    }
                                }
                            }
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Neighbor Congregations and Public Speakers Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Midweek schedule: each KHS week within range fills the parts of an existing
                // CLMSchedule week with people found by ImportID.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.ScheduleCLM))
                {
                    // When Persons is not part of this run, local people are first given their KHS
                    // member_id as ImportID, matched by PersonID, ImportID or trimmed first and
                    // last name. Only the members list is used here, not Persons.
                    if (!kHSDataToImportTypes.Contains(KHSDataToImportTypes.Persons))
                    {
                        foreach (PersonKHS personKHS in congregationKHS.members)
                        {
                            Person personHere = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == personKHS.member_id || x.ImportID == personKHS.member_id || (x.FirstName.Trim().ToUpper() == personKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == personKHS.lastname.Trim().ToUpper()));
                            if (personHere != null)
                            {
                                personHere.ImportID = personKHS.member_id;
                            }
                        }
                    }

                    returnMessage += Environment.NewLine + "=== Importing Schedule - Life and Ministry Meeting ===" + Environment.NewLine + Environment.NewLine;
                    foreach (CLMScheduleKHS cLMAssignmentKHS in congregationKHS.oclm)
                    {
                        DateTime weekDate = DateTime.MinValue;
                        // Dates use yyyy-MM-dd. An unparsed date leaves MinValue, and AddDays(-6)
                        // on MinValue throws ArgumentOutOfRangeException, which ends the import
                        // through the general catch.
                        DateTime.TryParseExact(cLMAssignmentKHS.date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out weekDate);
                        // The week key is the Monday that HelperMethods.GetNextWeekday returns
                        // when started six days before the KHS date. Every assignment and the
                        // schedule lookup below use that Monday.
                        DateTime mondayDate = HelperMethods.GetNextWeekday(weekDate.AddDays(-6), DayOfWeek.Monday);
                        // Weeks more than 12 months in the past or more than 6 months in the
                        // future are logged and skipped.
                        if (mondayDate < DateTime.Now.AddMonths(-12))
                        {
                            returnMessage += " - Life and Ministry Schedule older than 12 months, not importing. Date: " + mondayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                        }
                        else if (mondayDate > DateTime.Now.AddMonths(6))
                        {
                            returnMessage += " - Life and Ministry Schedule more than 6 months in the future. This is not possible, not importing. Date: " + mondayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                        }
                        else
                        {
                            returnMessage += " - Importing Week: " + mondayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                            // Only weeks that already have a CLMSchedule with the same calendar
                            // date are filled. A missing week is logged and none of its parts are
                            // imported.
                            CLMSchedule clmScheduleWeek = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == mondayDate.Date);
                            if (clmScheduleWeek != null)
                            {
                                // SchoolsThisWeek is reset to the congregation's usual count and
                                // raised to 3 only by a school 3 assignment below; school 2 parts
                                // do not change it. Example: UsualSchools 1 with a Bible reading
                                // in school 3 ends the week at 3.
                                clmScheduleWeek.SchoolsThisWeek = JWSchedulerDataObject.CongregationSchedule.UsualSchools;

                                // Every part follows one pattern. A positive KHS person ID is
                                // looked up by ImportID, the text returned by
                                // RemoveExistingCLMAssignment for that week and part is appended
                                // to the log, and a new assignment with the next ID is added. A
                                // zero ID skips the part silently; an unmatched ID is only logged.
                                if (cLMAssignmentKHS.prayer1 > 0)
                                {
                                    Person prayerPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.prayer1);
                                    if (prayerPerson != null)
                                    {
                                        returnMessage += "   - OpeningPrayer: " + prayerPerson.DisplayName + Environment.NewLine;
                                        // The removal runs only after the person is found, so an
                                        // unmatched KHS ID leaves whatever opening prayer the week
                                        // already had.
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.OpeningPrayer);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = prayerPerson.PersonID,
                                            PartType = PartTypes.OpeningPrayer
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - OpeningPrayer: Person not found. KHS Person ID: " + cLMAssignmentKHS.prayer1.ToString() + Environment.NewLine; }
                                }

                                // The closing prayer comes from prayer2 and follows the same
                                // pattern as the opening prayer, with PartTypes.ClosingPrayer.
                                if (cLMAssignmentKHS.prayer2 > 0)
                                {
                                    Person prayerPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.prayer2);
                                    if (prayerPerson != null)
                                    {
                                        returnMessage += "   - ClosingPrayer: " + prayerPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.ClosingPrayer);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = prayerPerson.PersonID,
                                            PartType = PartTypes.ClosingPrayer
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - ClosingPrayer: Person not found. KHS Person ID: " + cLMAssignmentKHS.prayer2.ToString() + Environment.NewLine; }
                                }

                                // The midweek chairman is a single part with no school number.
                                if (cLMAssignmentKHS.chairman > 0)
                                {
                                    Person chairmanPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.chairman);
                                    if (chairmanPerson != null)
                                    {
                                        returnMessage += "   - Chairman: " + chairmanPerson.DisplayName + Environment.NewLine;
                                        // The chairman's removal call is given no school, matching
                                        // the new assignment, which sets none.
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Chairman);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = chairmanPerson.PersonID,
                                            PartType = PartTypes.Chairman
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Chairman: Person not found. KHS Person ID: " + cLMAssignmentKHS.chairman.ToString() + Environment.NewLine; }
                                }

                                // The treasures talk is a single part with no school number.
                                if (cLMAssignmentKHS.treasures > 0)
                                {
                                    Person treasuresPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.treasures);
                                    if (treasuresPerson != null)
                                    {
                                        returnMessage += "   - TreasuresTalk: " + treasuresPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.TreasuresTalk);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = treasuresPerson.PersonID,
                                            PartType = PartTypes.TreasuresTalk
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - TreasuresTalk: Person not found. KHS Person ID: " + cLMAssignmentKHS.treasures.ToString() + Environment.NewLine; }
                                }

                                // gems maps to PartTypes.SpiritualGems; its log label says Gems.
                                if (cLMAssignmentKHS.gems > 0)
                                {
                                    Person gemsPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.gems);
                                    if (gemsPerson != null)
                                    {
                                        returnMessage += "   - Gems: " + gemsPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.SpiritualGems);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = gemsPerson.PersonID,
                                            PartType = PartTypes.SpiritualGems
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Gems: Person not found. KHS Person ID: " + cLMAssignmentKHS.gems.ToString() + Environment.NewLine; }
                                }

                                // AuxilaryClassroomCounselor1 is stored as the
                                // AuxiliaryClassroomCounselor part in School 2 and does not raise
                                // SchoolsThisWeek.
                                if (cLMAssignmentKHS.AuxilaryClassroomCounselor1 > 0)
                                {
                                    Person auxPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.AuxilaryClassroomCounselor1);
                                    if (auxPerson != null)
                                    {
                                        returnMessage += "   - AuxilaryClassroomCounselor1: " + auxPerson.DisplayName + Environment.NewLine;
                                        // School 2 is passed both to the removal call and to the
                                        // new assignment, so the two refer to the same slot.
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.AuxiliaryClassroomCounselor, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = auxPerson.PersonID,
                                            PartType = PartTypes.AuxiliaryClassroomCounselor,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - AuxilaryClassroomCounselor1: Person not found. KHS Person ID: " + cLMAssignmentKHS.AuxilaryClassroomCounselor1.ToString() + Environment.NewLine; }
                                }

                                // AuxilaryClassroomCounselor2 goes to School 3 and, when its
                                // person is found, sets SchoolsThisWeek to 3.
                                if (cLMAssignmentKHS.AuxilaryClassroomCounselor2 > 0)
                                {
                                    Person auxPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.AuxilaryClassroomCounselor2);
                                    if (auxPerson != null)
                                    {
                                        returnMessage += "   - AuxilaryClassroomCounselor2: " + auxPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.AuxiliaryClassroomCounselor, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = auxPerson.PersonID,
                                            PartType = PartTypes.AuxiliaryClassroomCounselor,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        // Any school 3 part found raises the week to three
                                        // schools, whatever UsualSchools was.
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - AuxilaryClassroomCounselor2: Person not found. KHS Person ID: " + cLMAssignmentKHS.AuxilaryClassroomCounselor2.ToString() + Environment.NewLine; }
                                }

                                // Bible readings: br_school1 to br_school3 map to the BibleReading
                                // part in School 1 to 3.
                                if (cLMAssignmentKHS.br_school1 > 0)
                                {
                                    Person readerPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.br_school1);
                                    if (readerPerson != null)
                                    {
                                        returnMessage += "   - BibleReading School 1: " + readerPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.BibleReading, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = readerPerson.PersonID,
                                            PartType = PartTypes.BibleReading,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - BibleReading School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.br_school1.ToString() + Environment.NewLine; }
                                }

                                // br_school2 fills the BibleReading part for School 2, which
                                // leaves the school count as it is.
                                if (cLMAssignmentKHS.br_school2 > 0)
                                {
                                    Person readerPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.br_school2);
                                    if (readerPerson != null)
                                    {
                                        returnMessage += "   - BibleReading School 2: " + readerPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.BibleReading, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = readerPerson.PersonID,
                                            PartType = PartTypes.BibleReading,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - BibleReading School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.br_school2.ToString() + Environment.NewLine; }
                                }

                                // br_school3 fills School 3 and, when found, raises
                                // SchoolsThisWeek to 3.
                                if (cLMAssignmentKHS.br_school3 > 0)
                                {
                                    Person readerPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.br_school3);
                                    if (readerPerson != null)
                                    {
                                        returnMessage += "   - BibleReading School 3: " + readerPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.BibleReading, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = readerPerson.PersonID,
                                            PartType = PartTypes.BibleReading,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - BibleReading School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.br_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply parts follow the naming applyN_schoolS for the student and
                                // applyN_asst_schoolS for the assistant, where N is the part
                                // number 1 to 4 and S the school 1 to 3. The school number is
                                // passed to the removal call as well as to the new assignment.
                                if (cLMAssignmentKHS.apply1_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply1_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply1 School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply1, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply1,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply1 School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply1_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply1 student for School 2.
                                if (cLMAssignmentKHS.apply1_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply1_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply1 School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply1, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply1,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply1 School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply1_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply1 student for School 3, which raises SchoolsThisWeek when
                                // found.
                                if (cLMAssignmentKHS.apply1_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply1_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply1 School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply1, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply1,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply1 School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply1_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply1 assistant for School 1, stored under
                                // PartTypes.Apply1Assistant.
                                if (cLMAssignmentKHS.apply1_asst_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply1_asst_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply1 Assistant School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply1Assistant, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply1Assistant,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply1 Assistant School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply1_asst_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply1 assistant for School 2.
                                if (cLMAssignmentKHS.apply1_asst_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply1_asst_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply1 Assistant School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply1Assistant, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply1Assistant,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply1 Assistant School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply1_asst_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply1 assistant for School 3; finding this person also raises
                                // the week to three schools.
                                if (cLMAssignmentKHS.apply1_asst_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply1_asst_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply1 Assistant School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply1Assistant, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply1Assistant,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply1 Assistant School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply1_asst_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply2 student for School 1.
                                if (cLMAssignmentKHS.apply2_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply2_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply2 School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply2, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply2,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply2 School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply2_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply2 student for School 2.
                                if (cLMAssignmentKHS.apply2_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply2_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply2 School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply2, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply2,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply2 School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply2_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply2 student for School 3, raising SchoolsThisWeek when found.
                                if (cLMAssignmentKHS.apply2_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply2_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply2 School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply2, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply2,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply2 School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply2_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply2 assistant for School 1, stored under
                                // PartTypes.Apply2Assistant.
                                if (cLMAssignmentKHS.apply2_asst_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply2_asst_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply2 Assistant School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply2Assistant, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply2Assistant,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply2 Assistant School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply2_asst_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply2 assistant for School 2.
                                if (cLMAssignmentKHS.apply2_asst_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply2_asst_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply2 Assistant School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply2Assistant, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply2Assistant,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply2 Assistant School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply2_asst_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply2 assistant for School 3, raising SchoolsThisWeek when
                                // found.
                                if (cLMAssignmentKHS.apply2_asst_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply2_asst_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply2 Assistant School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply2Assistant, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply2Assistant,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply2 Assistant School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply2_asst_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply3 student for School 1.
                                if (cLMAssignmentKHS.apply3_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply3_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply3 School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply3, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply3,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply3 School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply3_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply3 student for School 2.
                                if (cLMAssignmentKHS.apply3_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply3_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply3 School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply3, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply3,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply3 School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply3_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply3 student for School 3, raising SchoolsThisWeek when found.
                                if (cLMAssignmentKHS.apply3_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply3_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply3 School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply3, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply3,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply3 School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply3_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply3 assistant for School 1, stored under
                                // PartTypes.Apply3Assistant.
                                if (cLMAssignmentKHS.apply3_asst_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply3_asst_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply3 Assistant School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply3Assistant, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply3Assistant,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply3 Assistant School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply3_asst_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply3 assistant for School 2.
                                if (cLMAssignmentKHS.apply3_asst_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply3_asst_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply3 Assistant School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply3Assistant, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply3Assistant,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply3 Assistant School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply3_asst_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply3 assistant for School 3, raising SchoolsThisWeek when
                                // found.
                                if (cLMAssignmentKHS.apply3_asst_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply3_asst_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply3 Assistant School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply3Assistant, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply3Assistant,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply3 Assistant School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply3_asst_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply4 student for School 1, the last of the four numbered apply
                                // parts.
                                if (cLMAssignmentKHS.apply4_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply4_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply4 School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply4, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply4,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply4 School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply4_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply4 student for School 2.
                                if (cLMAssignmentKHS.apply4_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply4_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply4 School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply4, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply4,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply4 School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply4_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply4 student for School 3, raising SchoolsThisWeek when found.
                                if (cLMAssignmentKHS.apply4_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply4_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply4 School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply4, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply4,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply4 School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply4_school3.ToString() + Environment.NewLine; }
                                }

                                // Apply4 assistant for School 1, stored under
                                // PartTypes.Apply4Assistant.
                                if (cLMAssignmentKHS.apply4_asst_school1 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply4_asst_school1);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply4 Assistant School 1: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply4Assistant, 1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply4Assistant,
                                            School = 1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply4 Assistant School 1: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply4_asst_school1.ToString() + Environment.NewLine; }
                                }

                                // Apply4 assistant for School 2.
                                if (cLMAssignmentKHS.apply4_asst_school2 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply4_asst_school2);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply4 Assistant School 2: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply4Assistant, 2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply4Assistant,
                                            School = 2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Apply4 Assistant School 2: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply4_asst_school2.ToString() + Environment.NewLine; }
                                }

                                // Apply4 assistant for School 3, raising SchoolsThisWeek when
                                // found.
                                if (cLMAssignmentKHS.apply4_asst_school3 > 0)
                                {
                                    Person applyPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.apply4_asst_school3);
                                    if (applyPerson != null)
                                    {
                                        returnMessage += "   - Apply4 Assistant School 3: " + applyPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Apply4Assistant, 3);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = applyPerson.PersonID,
                                            PartType = PartTypes.Apply4Assistant,
                                            School = 3
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                        clmScheduleWeek.SchoolsThisWeek = 3;
                                    }
                                    else { returnMessage += "   - Apply4 Assistant School 3: Person not found. KHS Person ID: " + cLMAssignmentKHS.apply4_asst_school3.ToString() + Environment.NewLine; }
                                }

                                // The living parts have no school number; living1 and living2 fill
                                // PartTypes.Living1 and Living2.
                                if (cLMAssignmentKHS.living1 > 0)
                                {
                                    Person livingPart1Person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.living1);
                                    if (livingPart1Person != null)
                                    {
                                        returnMessage += "   - Living1: " + livingPart1Person.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Living1);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = livingPart1Person.PersonID,
                                            PartType = PartTypes.Living1
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Living1: Person not found. KHS Person ID: " + cLMAssignmentKHS.living1.ToString() + Environment.NewLine; }
                                }

                                // Second living part, taken from living2.
                                if (cLMAssignmentKHS.living2 > 0)
                                {
                                    Person livingPart2Person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.living2);
                                    if (livingPart2Person != null)
                                    {
                                        returnMessage += "   - Living2: " + livingPart2Person.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.Living2);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = livingPart2Person.PersonID,
                                            PartType = PartTypes.Living2
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - Living2: Person not found. KHS Person ID: " + cLMAssignmentKHS.living2.ToString() + Environment.NewLine; }
                                }

                                // The CBS conductor comes from cbs_conductor and is stored as
                                // PartTypes.CBS.
                                if (cLMAssignmentKHS.cbs_conductor > 0)
                                {
                                    Person cbsConductor = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.cbs_conductor);
                                    if (cbsConductor != null)
                                    {
                                        returnMessage += "   - CBS: " + cbsConductor.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.CBS);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = cbsConductor.PersonID,
                                            PartType = PartTypes.CBS
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - CBS: Person not found. KHS Person ID: " + cLMAssignmentKHS.cbs_conductor.ToString() + Environment.NewLine; }
                                }

                                // The CBS reader comes from cbs_reader and is stored as
                                // PartTypes.CBSReader.
                                if (cLMAssignmentKHS.cbs_reader > 0)
                                {
                                    Person cbsReader = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == cLMAssignmentKHS.cbs_reader);
                                    if (cbsReader != null)
                                    {
                                        returnMessage += "   - CBS Reader: " + cbsReader.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingCLMAssignment(JWSchedulerDataObject, mondayDate, PartTypes.CBSReader);
                                        CLMAssignment cLMAssignment = new CLMAssignment()
                                        {
                                            ID = JWSchedulerDataObject.CLMAssignmentNextID(),
                                            Date = mondayDate,
                                            PersonID = cbsReader.PersonID,
                                            PartType = PartTypes.CBSReader
                                        };
                                        JWSchedulerDataObject.AddUpdateCLMAssignment(cLMAssignment);
                                    }
                                    else { returnMessage += "   - CBS Reader: Person not found. KHS Person ID: " + cLMAssignmentKHS.cbs_reader.ToString() + Environment.NewLine; }
                                }

                                // For the first living theme, the KHS text becomes the week's
                                // theme when the stored week's Living1Type is MyTurn. For any
                                // other type it is treated as a local needs title. The type comes
                                // from the stored week, not from the export.
                                if (!string.IsNullOrWhiteSpace(cLMAssignmentKHS.living1_theme))
                                {
                                    if (clmScheduleWeek.Living1Type == (int)LivingTypes.MyTurn)
                                    {
                                        returnMessage += "   - Living 1 Theme: " + cLMAssignmentKHS.living1_theme + Environment.NewLine;
                                        clmScheduleWeek.Living1Theme = cLMAssignmentKHS.living1_theme;
                                    }
                                    else
                                    {
                                        returnMessage += "   - Living 1 - Local Needs - Theme: " + cLMAssignmentKHS.living1_theme + Environment.NewLine;
                                        LocalNeed localNeeds;
                                        // Local needs are matched by case-insensitive, untrimmed
                                        // title. With no match, a LocalNeed with the next ID and
                                        // this title is added.
                                        LocalNeed localNeedsMatch = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.Title.ToUpper() == cLMAssignmentKHS.living1_theme.ToUpper());
                                        if (localNeedsMatch != null)
                                        {
                                            localNeeds = localNeedsMatch;
                                        }
                                        else
                                        {
                                            localNeeds = new LocalNeed()
                                            {
                                                ID = JWSchedulerDataObject.LocalNeedNextID(),
                                                Title = cLMAssignmentKHS.living1_theme
                                            };
                                            JWSchedulerDataObject.AddUpdateLocalNeed(localNeeds);
                                        }
                                        // The week refers to the local need by ID; the theme text
                                        // itself is not stored on the week in this branch.
                                        clmScheduleWeek.Living1LocalNeedsID = localNeeds.ID;
                                    }
                                }
                                // The second living theme follows the same rules, using the stored
                                // week's Living2Type.
                                if (!string.IsNullOrWhiteSpace(cLMAssignmentKHS.living2_theme))
                                {
                                    if (clmScheduleWeek.Living2Type == (int)LivingTypes.MyTurn)
                                    {
                                        returnMessage += "   - Living 2 Theme: " + cLMAssignmentKHS.living2_theme + Environment.NewLine;
                                        clmScheduleWeek.Living2Theme = cLMAssignmentKHS.living2_theme;
                                    }
                                    else
                                    {
                                        returnMessage += "   - Living 2 - Local Needs - Theme: " + cLMAssignmentKHS.living2_theme + Environment.NewLine;
                                        LocalNeed localNeeds;
                                        // The title lookup for the second part is the same
                                        // case-insensitive test, so both living parts can point to
                                        // one LocalNeed.
                                        LocalNeed localNeedsMatch = JWSchedulerDataObject.LocalNeedsList.FirstOrDefault(x => x.Title.ToUpper() == cLMAssignmentKHS.living2_theme.ToUpper());
                                        if (localNeedsMatch != null)
                                        {
                                            localNeeds = localNeedsMatch;
                                        }
                                        else
                                        {
                                            localNeeds = new LocalNeed()
                                            {
                                                ID = JWSchedulerDataObject.LocalNeedNextID(),
                                                Title = cLMAssignmentKHS.living2_theme
                                            };
                                            JWSchedulerDataObject.AddUpdateLocalNeed(localNeeds);
                                        }
                                        clmScheduleWeek.Living2LocalNeedsID = localNeeds.ID;
                                    }
                                }

                                // Part lengths are applied only when positive, so a zero in the
                                // export keeps the stored length. The same rule holds for the gems
                                // and both living parts.
                                if (cLMAssignmentKHS.treasures_time > 0) { returnMessage += "   - Treasures Time: " + cLMAssignmentKHS.treasures_time.ToString() + Environment.NewLine; clmScheduleWeek.TreasuresTalkLength = cLMAssignmentKHS.treasures_time; }
                                if (cLMAssignmentKHS.gems_time > 0) { returnMessage += "   - Spiritual Gems Time: " + cLMAssignmentKHS.gems_time.ToString() + Environment.NewLine; clmScheduleWeek.SpiritualGemsLength = cLMAssignmentKHS.gems_time; }
                                if (cLMAssignmentKHS.living1_time > 0) { returnMessage += "   - Living 1 Time: " + cLMAssignmentKHS.living1_time.ToString() + Environment.NewLine; clmScheduleWeek.Living1Length = cLMAssignmentKHS.living1_time; }
                                if (cLMAssignmentKHS.living2_time > 0) { returnMessage += "   - Living 2 Time: " + cLMAssignmentKHS.living2_time.ToString() + Environment.NewLine; clmScheduleWeek.Living2Length = cLMAssignmentKHS.living2_time; }
                                // Logs the final school count after every school 3 part has been
                                // applied.
                                returnMessage += "   - Schools this week: " + clmScheduleWeek.SchoolsThisWeek + Environment.NewLine;
                            }
                            else
                            {
                                // The whole KHS week is skipped when no schedule exists for its
                                // Monday.
                                returnMessage += "   - Cannot import week. CLM Schedule not found." + Environment.NewLine;
                            }
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Schedule - Life and Ministry Meeting Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Public talks: IDs are stamped where the other sections were not run, then
                // incoming weekend talks with their chairman, closing prayer, reader and
                // hospitality are imported, then outgoing talks of local speakers.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.SchedulePublicTalks))
                {
                    // This is the same ImportID stamping as in the midweek section, for runs
                    // without Persons.
                    if (!kHSDataToImportTypes.Contains(KHSDataToImportTypes.Persons))
                    {
                        foreach (PersonKHS personKHS in congregationKHS.members)
                        {
                            Person personHere = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == personKHS.member_id || x.ImportID == personKHS.member_id || (x.FirstName.Trim().ToUpper() == personKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == personKHS.lastname.Trim().ToUpper()));
                            if (personHere != null)
                            {
                                personHere.ImportID = personKHS.member_id;
                            }
                        }
                    }
                    // Without the speakers section in this run, existing records are only stamped:
                    // the own congregation's ImportCongregationID, local speakers'
                    // ImportSpeakerID, stored neighbours' ImportID and their speakers'
                    // ImportSpeakerID. Nothing is created, so talks by unknown congregations are
                    // reported as not found below.
                    if (!kHSDataToImportTypes.Contains(KHSDataToImportTypes.CircuitsCongregationsAndSpeakers))
                    {
                        foreach (PublicSpeakerCongregationKHS publicSpeakerCongregationKHS in congregationKHS.neigboring_congregations)
                        {
                            // A selected congregation narrows the stamping to the KHS entry with
                            // the same name, as in the speakers section.
                            if (selectedPublicSpeakerCongregation == null || publicSpeakerCongregationKHS.name.Trim().ToUpper() == selectedPublicSpeakerCongregation.Name.Trim().ToUpper())
                            {
                                if (publicSpeakerCongregationKHS.name != "Circuit Overseer")
                                {
                                    if (publicSpeakerCongregationKHS.is_my_congregation)
                                    {
                                        JWSchedulerDataObject.Congregation.ImportCongregationID = publicSpeakerCongregationKHS.congregation_id.ToString();
                                        foreach (PublicSpeakerKHS publicSpeakerKHS in publicSpeakerCongregationKHS.speakers)
                                        {
                                            // Local speakers are matched with the same four tests
                                            // as in the speakers section, but only ImportSpeakerID
                                            // is set.
                                            Person localSpeakerExisting = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => (publicSpeakerKHS.member_id > 0 && x.ImportID == publicSpeakerKHS.member_id) || (x.FirstName.Trim().ToUpper() == publicSpeakerKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == publicSpeakerKHS.lastname.Trim().ToUpper()) || (x.Gender == Gender.Male && x.UseForPublicTalksLocal && (!string.IsNullOrWhiteSpace(x.Email) && x.Email == publicSpeakerKHS.email)) || (x.Gender == Gender.Male && x.UseForPublicTalksLocal && x.FirstName.Trim().ToUpper().FirstOrDefault() == publicSpeakerKHS.firstname.Trim().ToUpper().FirstOrDefault() && x.LastName.Trim().ToUpper() == publicSpeakerKHS.lastname.Trim().ToUpper()));
                                            if (localSpeakerExisting != null)
                                            {
                                                localSpeakerExisting.ImportSpeakerID = publicSpeakerKHS.speaker_id;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Only stored neighbours are stamped. A neighbour found by
                                        // name gets the KHS congregation_id as ImportID.
                                        PublicSpeakerCongregation publicSpeakerCongregationExisting = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ImportID == publicSpeakerCongregationKHS.congregation_id || x.Name.Trim().ToUpper() == publicSpeakerCongregationKHS.name.Trim().ToUpper());
                                        if (publicSpeakerCongregationExisting != null)
                                        {
                                            publicSpeakerCongregationExisting.ImportID = publicSpeakerCongregationKHS.congregation_id;
                                            foreach (PublicSpeakerKHS publicSpeakerKHS in publicSpeakerCongregationKHS.speakers)
                                            {
                                                // Speakers of that neighbour match by
                                                // ImportSpeakerID or by trimmed, upper-cased first
                                                // and last name.
                                                Person publicSpeakerExisting = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => (x.CongregationID == publicSpeakerCongregationExisting.ID) && (x.ImportSpeakerID == publicSpeakerKHS.speaker_id || (x.FirstName.Trim().ToUpper() == publicSpeakerKHS.firstname.Trim().ToUpper() && x.LastName.Trim().ToUpper() == publicSpeakerKHS.lastname.Trim().ToUpper())));
                                                if (publicSpeakerExisting != null)
                                                {
                                                    publicSpeakerExisting.ImportSpeakerID = publicSpeakerKHS.speaker_id;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    returnMessage += Environment.NewLine + "=== Importing Schedule - Public Talks - Incoming ===" + Environment.NewLine + Environment.NewLine;
                    foreach (PublicTalkScheduleIncomingKHS weekendScheduleKHS in congregationKHS.public_talks.incoming)
                    {
                        DateTime weekDate = DateTime.MinValue;
                        // Unparsed dates are logged in the else branch. No range limit applies to
                        // incoming weeks.
                        DateTime.TryParseExact(weekendScheduleKHS.date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out weekDate);
                        if (weekDate > DateTime.MinValue)
                        {
                            // The weekend key is the Saturday that GetNextWeekday returns when
                            // started five days before the KHS date. The chairman, prayer, reader
                            // and hospitality entries for the week use the same Saturday.
                            DateTime saturdayDate = HelperMethods.GetNextWeekday(weekDate.AddDays(-5), DayOfWeek.Saturday);
                            // A week without a positive speaker_id is skipped completely,
                            // including its chairman, closing prayer, reader and hospitality.
                            if (saturdayDate > DateTime.MinValue && weekendScheduleKHS.speaker_id > 0)
                            {
                                returnMessage += " - Importing Week: " + saturdayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                // The speaker is local when the KHS congregation_id, as text,
                                // equals the ImportCongregationID set from the is_my_congregation
                                // entry in this or an earlier run.
                                if (JWSchedulerDataObject.Congregation.ImportCongregationID == weekendScheduleKHS.congregation_id.ToString())
                                {
                                    // Local speakers are found by ImportSpeakerID across
                                    // PersonsList.
                                    Person speakerLocal = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportSpeakerID == weekendScheduleKHS.speaker_id);
                                    if (speakerLocal != null)
                                    {
                                        returnMessage += "   - Public Speaker (" + JWSchedulerDataObject.Congregation.Name + "): " + speakerLocal.DisplayName + " " + JWSchedulerDataObject.Congregation.Name + Environment.NewLine;
                                        // Any stored LocalPublicTalk for that Saturday is removed
                                        // before the new one is added. Local and visiting speakers
                                        // both use the LocalPublicTalk type.
                                        returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.LocalPublicTalk);
                                        // For local speakers the opening song is imported too.
                                        // Notes are trimmed, so null notes make Trim throw.
                                        Assignment assignment = new Assignment()
                                        {
                                            ID = JWSchedulerDataObject.AssignmentNextID(),
                                            Date = saturdayDate,
                                            PersonID = speakerLocal.PersonID,
                                            PublicSpeakerCongregationID = speakerLocal.CongregationID,
                                            OutlineNumber = weekendScheduleKHS.outline,
                                            Type = AssignmentTypes.LocalPublicTalk,
                                            SpeakerConfirmed = weekendScheduleKHS.is_confirmed,
                                            SpeakerAvailableHospitality = weekendScheduleKHS.is_staying,
                                            Song = weekendScheduleKHS.OpeningSong,
                                            Notes = weekendScheduleKHS.notes.Trim()
                                        };
                                        JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                    }
                                    else
                                    {
                                        returnMessage += "   - Public Speaker (" + JWSchedulerDataObject.Congregation.Name + "): Person not found. KHS Person ID: " + weekendScheduleKHS.speaker_id.ToString() + " " + JWSchedulerDataObject.Congregation.Name + Environment.NewLine;
                                        returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.LocalPublicTalk);
                                        // With no stored speaker the talk is still booked.
                                        // VisitingSpeakerName holds the KHS speaker ID as text, so
                                        // 314 becomes "314", and the own congregation is the
                                        // speaker congregation.
                                        Assignment assignment = new Assignment()
                                        {
                                            ID = JWSchedulerDataObject.AssignmentNextID(),
                                            Date = saturdayDate,
                                            VisitingSpeakerName = weekendScheduleKHS.speaker_id.ToString(),
                                            PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID,
                                            OutlineNumber = weekendScheduleKHS.outline,
                                            Type = AssignmentTypes.LocalPublicTalk,
                                            SpeakerConfirmed = weekendScheduleKHS.is_confirmed,
                                            SpeakerAvailableHospitality = weekendScheduleKHS.is_staying,
                                            Song = weekendScheduleKHS.OpeningSong,
                                            Notes = weekendScheduleKHS.notes.Trim()
                                        };
                                        JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                    }
                                }
                                else
                                {
                                    // Visiting congregations are found only by ImportID, which the
                                    // speakers section or the stamping above must have set.
                                    PublicSpeakerCongregation publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ImportID == weekendScheduleKHS.congregation_id);
                                    if (publicSpeakerCongregation != null)
                                    {
                                        // The visiting speaker must belong to that congregation
                                        // and carry the KHS speaker ID.
                                        Person speakerAway = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.CongregationID == publicSpeakerCongregation.ID && x.ImportSpeakerID == weekendScheduleKHS.speaker_id);
                                        if (speakerAway != null)
                                        {
                                            returnMessage += "   - Public Speaker (" + publicSpeakerCongregation.Name + "): " + speakerAway.DisplayName + " " + JWSchedulerDataObject.GetPublicSpeakerCongregationName(speakerAway.CongregationID) + Environment.NewLine;
                                            returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.LocalPublicTalk);
                                            // Visiting talks carry no Song; the other fields match
                                            // the local case.
                                            Assignment assignment = new Assignment()
                                            {
                                                ID = JWSchedulerDataObject.AssignmentNextID(),
                                                Date = saturdayDate,
                                                PersonID = speakerAway.PersonID,
                                                PublicSpeakerCongregationID = publicSpeakerCongregation.ID,
                                                OutlineNumber = weekendScheduleKHS.outline,
                                                Type = AssignmentTypes.LocalPublicTalk,
                                                SpeakerConfirmed = weekendScheduleKHS.is_confirmed,
                                                SpeakerAvailableHospitality = weekendScheduleKHS.is_staying,
                                                Notes = weekendScheduleKHS.notes.Trim()
                                            };
                                            JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Public Speaker (" + publicSpeakerCongregation.Name + "): Speaker not found. KHS Speaker ID: " + weekendScheduleKHS.speaker_id.ToString() + Environment.NewLine;
                                            returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.LocalPublicTalk);
                                            // An unknown visiting speaker is booked under their
                                            // congregation, with the KHS speaker ID as the name
                                            // text.
                                            Assignment assignment = new Assignment()
                                            {
                                                ID = JWSchedulerDataObject.AssignmentNextID(),
                                                Date = saturdayDate,
                                                VisitingSpeakerName = weekendScheduleKHS.speaker_id.ToString(),
                                                PublicSpeakerCongregationID = publicSpeakerCongregation.ID,
                                                OutlineNumber = weekendScheduleKHS.outline,
                                                Type = AssignmentTypes.LocalPublicTalk,
                                                SpeakerConfirmed = weekendScheduleKHS.is_confirmed,
                                                SpeakerAvailableHospitality = weekendScheduleKHS.is_staying,
                                                Notes = weekendScheduleKHS.notes.Trim()
                                            };
                                            JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                        }
                                    }
                                    else
                                    {
                                        // With no matching congregation nothing is booked, and the
                                        // stored talk for that Saturday is not removed.
                                        returnMessage += "   - Neighbor Congregation not found. KHS Congregation ID: " + weekendScheduleKHS.congregation_id.ToString() + Environment.NewLine;
                                    }
                                }

                                // The weekend chairman is found by ImportID. A stored chairman for
                                // the Saturday is replaced only when the new person is found.
                                if (weekendScheduleKHS.ChairmanPersonID > 0)
                                {
                                    Person chairmanPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == weekendScheduleKHS.ChairmanPersonID);
                                    if (chairmanPerson != null)
                                    {
                                        returnMessage += "   - Chairman: " + chairmanPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.Chairman);
                                        Assignment assignment = new Assignment()
                                        {
                                            ID = JWSchedulerDataObject.AssignmentNextID(),
                                            Date = saturdayDate,
                                            PersonID = chairmanPerson.PersonID,
                                            Type = AssignmentTypes.Chairman
                                        };
                                        JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                    }
                                    else
                                    {
                                        returnMessage += "   - Chairman: Person not found. KHS Person ID: " + weekendScheduleKHS.ChairmanPersonID.ToString() + Environment.NewLine;
                                    }
                                }

                                // The closing prayer is stored as the Custom1 assignment type, and
                                // its log label says so.
                                if (weekendScheduleKHS.ClosingPrayerPersonID > 0)
                                {
                                    Person chairmanPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == weekendScheduleKHS.ClosingPrayerPersonID);
                                    if (chairmanPerson != null)
                                    {
                                        returnMessage += "   - Closing Prayer (Custom 1): " + chairmanPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.Custom1);
                                        Assignment assignment = new Assignment()
                                        {
                                            ID = JWSchedulerDataObject.AssignmentNextID(),
                                            Date = saturdayDate,
                                            PersonID = chairmanPerson.PersonID,
                                            Type = AssignmentTypes.Custom1
                                        };
                                        JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                    }
                                    else
                                    {
                                        returnMessage += "   - Closing Prayer (Custom 1): Person not found. KHS Person ID: " + weekendScheduleKHS.ClosingPrayerPersonID.ToString() + Environment.NewLine;
                                    }
                                }

                                // The Watchtower reader is found by ImportID, with the same
                                // replace-only-when-found rule.
                                if (weekendScheduleKHS.WatchtowerReaderPersonID > 0)
                                {
                                    Person readerPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == weekendScheduleKHS.WatchtowerReaderPersonID);
                                    if (readerPerson != null)
                                    {
                                        returnMessage += "   - Watchtower Reader: " + readerPerson.DisplayName + Environment.NewLine;
                                        returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.WatchtowerReader);
                                        Assignment assignment = new Assignment()
                                        {
                                            ID = JWSchedulerDataObject.AssignmentNextID(),
                                            Date = saturdayDate,
                                            PersonID = readerPerson.PersonID,
                                            Type = AssignmentTypes.WatchtowerReader
                                        };
                                        JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                    }
                                    else
                                    {
                                        returnMessage += "   - Watchtower Reader: Person not found. KHS Person ID: " + weekendScheduleKHS.WatchtowerReaderPersonID.ToString() + Environment.NewLine;
                                    }
                                }

                                // With HospitalityType 1, HospitalityID is looked up as a field
                                // service group ImportID; with any other type, as a person
                                // ImportID.
                                if (weekendScheduleKHS.HospitalityID > 0)
                                {
                                    if (weekendScheduleKHS.HospitalityType == 1)
                                    {
                                        FieldServiceGroup hostFSG = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ImportID == weekendScheduleKHS.HospitalityID);
                                        if (hostFSG != null)
                                        {
                                            returnMessage += "   - Hospitality: " + hostFSG.Name + Environment.NewLine;
                                            // A Hospitality duty for the Saturday replaces the
                                            // stored one and is assigned to the group's local ID.
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, saturdayDate, DutyTypes.Hospitality);
                                            Duty _hospitality = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = saturdayDate,
                                                Type = DutyTypes.Hospitality,
                                                UserID = hostFSG.ID,
                                                AssignTo = ScheduleAssignToTypes.FieldServiceGroup
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(_hospitality);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Hospitality: Group not found. KHS Group ID: " + weekendScheduleKHS.HospitalityID.ToString() + Environment.NewLine;
                                        }
                                    }
                                    else
                                    {
                                        Person hostPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == weekendScheduleKHS.HospitalityID);
                                        if (hostPerson != null)
                                        {
                                            returnMessage += "   - Hospitality: " + hostPerson.DisplayName + Environment.NewLine;
                                            // The person version stores the PersonID as UserID
                                            // with AssignTo set to Person.
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, saturdayDate, DutyTypes.Hospitality);
                                            Duty _hospitality = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = saturdayDate,
                                                Type = DutyTypes.Hospitality,
                                                UserID = hostPerson.PersonID,
                                                AssignTo = ScheduleAssignToTypes.Person
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(_hospitality);
                                        }
                                        else
                                        {
                                            // An unmatched host leaves any stored hospitality duty
                                            // for that Saturday untouched.
                                            returnMessage += "   - Hospitality: Person not found. KHS Person ID: " + weekendScheduleKHS.HospitalityID.ToString() + Environment.NewLine;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            returnMessage += " - Could not import week. DateFormat incorrect. Date: " + weekendScheduleKHS.date + Environment.NewLine;
                        }
                    }
                    // The incoming completion line and the outgoing heading are written back to
                    // back.
                    returnMessage += Environment.NewLine + "Importing Schedule - Public Talks - Incoming Completed." + Environment.NewLine + Environment.NewLine;
                    returnMessage += Environment.NewLine + "=== Importing Schedule - Public Talks - Outgoing ===" + Environment.NewLine + Environment.NewLine;
                    foreach (PublicTalkScheduleOutgoingKHS outgoingScheduleKHS in congregationKHS.public_talks.outgoing)
                    {
                        // An unparsed date leaves MinValue, which fails the next test, so the row
                        // is skipped without a log line.
                        DateTime weekDate;
                        DateTime.TryParseExact(outgoingScheduleKHS.date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out weekDate);
                        // Only talks dated later than six months ago are imported; there is no
                        // upper limit.
                        if (weekDate > DateTime.Now.AddMonths(-6))
                        {
                            // Outgoing talks use the same Saturday key as incoming ones.
                            DateTime saturdayDate = HelperMethods.GetNextWeekday(weekDate.AddDays(-5), DayOfWeek.Saturday);
                            // Outgoing talks need a local speaker with a positive ImportSpeakerID
                            // equal to the KHS speaker_id.
                            Person speaker = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportSpeakerID > 0 && x.ImportSpeakerID == outgoingScheduleKHS.speaker_id);
                            if (speaker != null)
                            {
                                // The assignment is prepared before the destination is known and
                                // is saved only when the congregation is found.
                                Assignment assignment = new Assignment() { ID = JWSchedulerDataObject.AssignmentNextID(), Date = saturdayDate.Date, Type = AssignmentTypes.AwayPublicTalk, PersonID = speaker.PersonID, PublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID };
                                // The destination congregation is found by ImportID only.
                                PublicSpeakerCongregation congregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ImportID == outgoingScheduleKHS.congregation_id);
                                if (congregation != null)
                                {
                                    assignment.OutgoingTalkCongregationID = congregation.ID;
                                    assignment.OutlineNumber = outgoingScheduleKHS.outline;
                                    assignment.SpeakerConfirmed = outgoingScheduleKHS.is_confirmed;
                                    assignment.Notes = outgoingScheduleKHS.notes.Trim();
                                    returnMessage += " - Importing Away Public Talk. " + speaker.DisplayName + " to " + congregation.Name + " on " + saturdayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                    // The removal call gets the speaker's PersonID in addition to
                                    // the date and the AwayPublicTalk type.
                                    returnMessage += RemoveExistingAssignment(JWSchedulerDataObject, saturdayDate, AssignmentTypes.AwayPublicTalk, speaker.PersonID);
                                    JWSchedulerDataObject.AddUpdateAssignment(assignment);
                                }
                                else
                                {
                                    returnMessage += " - Could not find Neighbor Congregation. KHS Congregation ID: " + outgoingScheduleKHS.congregation_id.ToString() + ". Weekend of " + saturdayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                }
                            }
                            else if (outgoingScheduleKHS.speaker_id > 0)
                            {
                                returnMessage += " - Could not match Local Speaker. KHS Speaker ID: " + outgoingScheduleKHS.speaker_id.ToString() + ". Weekend of " + saturdayDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                            }
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Schedule - Public Talks - Outgoing Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Duties: each KHS week within range assigns up to two people to duty types 1 to 3
                // and 5 to 7, and up to four to type 4.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.ScheduleDuties))
                {
                    returnMessage += Environment.NewLine + "=== Importing Schedule - Duties ===" + Environment.NewLine + Environment.NewLine;
                    foreach (DutiesKHS dutySchedule in congregationKHS.duties)
                    {
                        DateTime weekDate = DateTime.MinValue;
                        DateTime.TryParseExact(dutySchedule.date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out weekDate);
                        // Duty weeks must be later than six months ago and no more than four
                        // months ahead. Unparsed dates fail the first test.
                        if (weekDate > DateTime.Now.AddMonths(-6))
                        {
                            if (weekDate <= DateTime.Now.AddMonths(4))
                            {
                                // Weekend dates are keyed to a Saturday and switch DutiesAssignBy
                                // to 1, overriding the value set from av_schedule_type. Weekday
                                // dates are keyed to a Monday. In both cases the key is what
                                // GetNextWeekday returns from six days before the KHS date.
                                if (weekDate.DayOfWeek == DayOfWeek.Saturday || weekDate.DayOfWeek == DayOfWeek.Sunday)
                                {
                                    weekDate = HelperMethods.GetNextWeekday(weekDate.AddDays(-6), DayOfWeek.Saturday);
                                    JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy = 1;
                                }
                                else
                                {
                                    weekDate = HelperMethods.GetNextWeekday(weekDate.AddDays(-6), DayOfWeek.Monday);
                                }
                                returnMessage += " - Importing Week: " + weekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                // Duty 1 person 1 accepts either av_type1_id or av_type1_id1. The
                                // ImportID > 0 test keeps people without an ImportID from matching
                                // a zero column. The not-found line is written only when
                                // av_type1_id is positive.
                                Person personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type1_id || x.ImportID == dutySchedule.av_type1_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty1P1: " + personDuty.DisplayName + Environment.NewLine;
                                    // RemoveExistingDuty runs only when the new person is found,
                                    // so an unmatched ID leaves the stored duty for that week.
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty1P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty1P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type1_id > 0) { returnMessage += "   - Duty1P1: Person not found. KHS Person ID: " + dutySchedule.av_type1_id.ToString() + Environment.NewLine; }
                                // Duty 1 person 2 reads only av_type1_id2.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type1_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty1P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty1P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty1P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type1_id2 > 0) { returnMessage += "   - Duty1P2: Person not found. KHS Person ID: " + dutySchedule.av_type1_id2.ToString() + Environment.NewLine; }
                                // Duty 2 person 1 accepts av_type2_id or av_type2_id1; the
                                // not-found line depends on av_type2_id.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type2_id || x.ImportID == dutySchedule.av_type2_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty2P1: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty2P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty2P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type2_id > 0) { returnMessage += "   - Duty2P1: Person not found. KHS Person ID: " + dutySchedule.av_type2_id.ToString() + Environment.NewLine; }
                                // Duty 2 person 2 reads only av_type2_id2.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type2_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty2P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty2P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty2P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type2_id2 > 0) { returnMessage += "   - Duty2P2: Person not found. KHS Person ID: " + dutySchedule.av_type2_id2.ToString() + Environment.NewLine; }
                                // Duty 3 person 1 accepts av_type3_id or av_type3_id1; the
                                // not-found line depends on av_type3_id.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type3_id || x.ImportID == dutySchedule.av_type3_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty3P1: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty3P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty3P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type3_id > 0) { returnMessage += "   - Duty3P1: Person not found. KHS Person ID: " + dutySchedule.av_type3_id.ToString() + Environment.NewLine; }
                                // Duty 3 person 2 reads only av_type3_id2.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type3_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty3P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty3P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty3P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type3_id2 > 0) { returnMessage += "   - Duty3P2: Person not found. KHS Person ID: " + dutySchedule.av_type3_id2.ToString() + Environment.NewLine; }
                                // Duty 4 has four people. Person 1 accepts av_type4_id or
                                // av_type4_id1, and the not-found line depends on av_type4_id1.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type4_id || x.ImportID == dutySchedule.av_type4_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty4P1: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty4P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty4P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type4_id1 > 0) { returnMessage += "   - Duty4P1: Person not found. KHS Person ID: " + dutySchedule.av_type4_id1.ToString() + Environment.NewLine; }
                                // Duty 4 person 2 reads only av_type4_id2.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type4_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty4P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty4P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty4P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type4_id2 > 0) { returnMessage += "   - Duty4P2: Person not found. KHS Person ID: " + dutySchedule.av_type4_id2.ToString() + Environment.NewLine; }
                                // Duty 4 person 3 reads av_type4_id3 and fills Duty4P3.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type4_id3);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty4P3: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty4P3);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty4P3,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type4_id3 > 0) { returnMessage += "   - Duty4P3: Person not found. KHS Person ID: " + dutySchedule.av_type4_id3.ToString() + Environment.NewLine; }
                                // Duty 4 person 4 reads av_type4_id4 and fills Duty4P4.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type4_id4);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty4P4: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty4P4);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty4P4,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type4_id4 > 0) { returnMessage += "   - Duty4P4: Person not found. KHS Person ID: " + dutySchedule.av_type4_id4.ToString() + Environment.NewLine; }
                                // Duty 5 person 1 accepts av_type5_id or av_type5_id1; the
                                // not-found line depends on av_type5_id1.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type5_id || x.ImportID == dutySchedule.av_type5_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty5P1: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty5P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty5P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type5_id1 > 0) { returnMessage += "   - Duty5P1: Person not found. KHS Person ID: " + dutySchedule.av_type5_id1.ToString() + Environment.NewLine; }
                                // Duty 5 person 2 reads only av_type5_id2.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type5_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty5P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty5P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty5P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type5_id2 > 0) { returnMessage += "   - Duty5P2: Person not found. KHS Person ID: " + dutySchedule.av_type5_id2.ToString() + Environment.NewLine; }
                                // Duty 6 person 1 accepts av_type6_id or av_type6_id1; the
                                // not-found line depends on av_type6_id.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type6_id || x.ImportID == dutySchedule.av_type6_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty6P1: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty6P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty6P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type6_id > 0) { returnMessage += "   - Duty6P1: Person not found. KHS Person ID: " + dutySchedule.av_type6_id.ToString() + Environment.NewLine; }
                                // Duty 6 person 2 reads only av_type6_id2.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type6_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty6P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty6P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty6P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type6_id2 > 0) { returnMessage += "   - Duty6P2: Person not found. KHS Person ID: " + dutySchedule.av_type6_id2.ToString() + Environment.NewLine; }
                                // Duty 7 person 1 accepts av_type7_id or av_type7_id1; the
                                // not-found line depends on av_type7_id1.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && (x.ImportID == dutySchedule.av_type7_id || x.ImportID == dutySchedule.av_type7_id1));
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty7P1: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty7P1);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty7P1,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type7_id1 > 0) { returnMessage += "   - Duty7P1: Person not found. KHS Person ID: " + dutySchedule.av_type7_id1.ToString() + Environment.NewLine; }
                                // Duty 7 person 2 reads only av_type7_id2, the last duty slot.
                                personDuty = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID > 0 && x.ImportID == dutySchedule.av_type7_id2);
                                if (personDuty != null)
                                {
                                    returnMessage += "   - Duty7P2: " + personDuty.DisplayName + Environment.NewLine;
                                    returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.Duty7P2);
                                    Duty duty = new Duty()
                                    {
                                        ID = JWSchedulerDataObject.DutyNextID(),
                                        Date = weekDate,
                                        UserID = personDuty.PersonID,
                                        Type = DutyTypes.Duty7P2,
                                        AssignTo = ScheduleAssignToTypes.Person
                                    };
                                    JWSchedulerDataObject.AddUpdateDuty(duty);
                                }
                                else if (dutySchedule.av_type7_id2 > 0) { returnMessage += "   - Duty7P2: Person not found. KHS Person ID: " + dutySchedule.av_type7_id2.ToString() + Environment.NewLine; }
                            }
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Schedule - Duties Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Cleaning: each KHS week up to six months old fills four cleaning slots with the
                // own congregation, a neighbour congregation or a field service group.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.ScheduleCleaning))
                {
                    // Groups are restamped by name first, so cleaning group IDs resolve even when
                    // the field service group section is not selected. No groups are created here.
                    foreach (FieldServiceGroupKHS fieldServiceGroup in congregationKHS.fsgroups)
                    {
                        FieldServiceGroup fsgMatch = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.Name.ToUpper() == fieldServiceGroup.name.ToUpper());
                        if (fsgMatch != null)
                        {
                            fsgMatch.ImportID = fieldServiceGroup.id;
                        }
                    }

                    returnMessage += Environment.NewLine + "=== Importing Schedule - Cleaning ===" + Environment.NewLine + Environment.NewLine;
                    // A missing cleaning list is logged instead of failing.
                    if (congregationKHS.cleaning == null)
                    {
                        returnMessage += Environment.NewLine + " - No cleaning schedule data found in KHS Export." + Environment.NewLine + Environment.NewLine;
                    }
                    else
                    {
                        foreach (CleaningKHS cleaningSchedule in congregationKHS.cleaning)
                        {
                            DateTime weekDate = DateTime.MinValue;
                            // Dates use yyyy-MM-dd. An unparsed date leaves MinValue, and
                            // AddDays(-6) on MinValue throws ArgumentOutOfRangeException, ending
                            // the import through the general catch.
                            DateTime.TryParseExact(cleaningSchedule.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out weekDate);
                            // The week key is the Monday that GetNextWeekday returns from six days
                            // before the KHS date, as in the midweek section.
                            weekDate = HelperMethods.GetNextWeekday(weekDate.AddDays(-6), DayOfWeek.Monday);
                            if (weekDate > DateTime.MinValue)
                            {
                                // Only weeks older than six months are rejected; future weeks have
                                // no limit here.
                                if (weekDate < DateTime.Now.AddMonths(-6))
                                {
                                    returnMessage += " - Cleaning Schedule older than 6 months, not importing. Date: " + weekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                }
                                else
                                {
                                    returnMessage += " - Importing Week: " + weekDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                    // Each slot uses a name first and an ID second. A name equal
                                    // to the own congregation's name (trimmed, case-insensitive)
                                    // assigns the own congregation with UserID -1. Otherwise a
                                    // neighbour with that name is assigned, and otherwise the slot
                                    // is logged as an error. With a blank name and a positive ID,
                                    // the field service group with that ImportID is assigned.
                                    if (!string.IsNullOrWhiteSpace(cleaningSchedule.CleaningT1G1Name))
                                    {
                                        // The neighbour lookup runs first but the own-name test
                                        // below wins, so a neighbour sharing the own
                                        // congregation's name is not used for this slot.
                                        PublicSpeakerCongregation psc = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.Trim().ToLower() == cleaningSchedule.CleaningT1G1Name.Trim().ToLower());
                                        if (cleaningSchedule.CleaningT1G1Name.Trim().ToLower() == JWSchedulerDataObject.Congregation.Name.Trim().ToLower())
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 1 (My Congregation): " + cleaningSchedule.CleaningT1G1Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType1U1);
                                            // The own congregation is recorded with AssignTo
                                            // Congregation, UserID -1 and its own ID in
                                            // NeighborCongregationID.
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                Type = DutyTypes.CleaningType1U1,
                                                AssignTo = ScheduleAssignToTypes.Congregation,
                                                UserID = -1,
                                                NeighborCongregationID = JWSchedulerDataObject.Congregation.ID
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else if (psc != null)
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 1 (Neighbor Congregation): " + cleaningSchedule.CleaningT1G1Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType1U1);
                                            // A neighbour is recorded through
                                            // NeighborCongregationID with AssignTo
                                            // NeighborCongregation; UserID is left at its default.
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                NeighborCongregationID = psc.ID,
                                                Type = DutyTypes.CleaningType1U1,
                                                AssignTo = ScheduleAssignToTypes.NeighborCongregation
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 1 - Error: Congregation not found. KHS Congregation Name: " + cleaningSchedule.CleaningT1G1Name + Environment.NewLine;
                                        }
                                    }
                                    else if (cleaningSchedule.CleaningT1G1ID > 0)
                                    {
                                        // With no name, a positive group ID is resolved through
                                        // the group ImportID stamped just above.
                                        FieldServiceGroup fsg = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ImportID == cleaningSchedule.CleaningT1G1ID);
                                        if (fsg != null)
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 1: " + fsg.Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType1U1);
                                            // A group is recorded by its local ID in UserID with
                                            // AssignTo FieldServiceGroup.
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                UserID = fsg.ID,
                                                Type = DutyTypes.CleaningType1U1,
                                                AssignTo = ScheduleAssignToTypes.FieldServiceGroup
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 1 - Error: Group not found. KHS Group ID: " + cleaningSchedule.CleaningT1G1ID.ToString() + Environment.NewLine;
                                        }
                                    }
                                    // Slot T1G2 fills DutyTypes.CleaningType1U2 with the same
                                    // name-then-ID rules.
                                    if (!string.IsNullOrWhiteSpace(cleaningSchedule.CleaningT1G2Name))
                                    {
                                        // The neighbour match is trimmed and lower-cased on both
                                        // sides, the same way as the own-name test.
                                        PublicSpeakerCongregation psc = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.Trim().ToLower() == cleaningSchedule.CleaningT1G2Name.Trim().ToLower());
                                        if (cleaningSchedule.CleaningT1G2Name.Trim().ToLower() == JWSchedulerDataObject.Congregation.Name.Trim().ToLower())
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 2 (My Congregation): " + cleaningSchedule.CleaningT1G2Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType1U2);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                Type = DutyTypes.CleaningType1U2,
                                                AssignTo = ScheduleAssignToTypes.Congregation,
                                                UserID = -1,
                                                NeighborCongregationID = JWSchedulerDataObject.Congregation.ID
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else if (psc != null)
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 2 (Neighbor Congregation): " + cleaningSchedule.CleaningT1G2Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType1U2);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                NeighborCongregationID = psc.ID,
                                                Type = DutyTypes.CleaningType1U2,
                                                AssignTo = ScheduleAssignToTypes.NeighborCongregation
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 2 - Error: Congregation not found. KHS Congregation Name: " + cleaningSchedule.CleaningT1G2Name + Environment.NewLine;
                                        }
                                    }
                                    else if (cleaningSchedule.CleaningT1G2ID > 0)
                                    {
                                        // A group for slot T1G2 is found by its ImportID.
                                        FieldServiceGroup fsg = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ImportID == cleaningSchedule.CleaningT1G2ID);
                                        if (fsg != null)
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 2: " + fsg.Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType1U2);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                UserID = fsg.ID,
                                                Type = DutyTypes.CleaningType1U2,
                                                AssignTo = ScheduleAssignToTypes.FieldServiceGroup
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 1 Group 2 - Error: Group not found. KHS Group ID: " + cleaningSchedule.CleaningT1G2ID.ToString() + Environment.NewLine;
                                        }
                                    }
                                    // Slot T2G1 fills DutyTypes.CleaningType2U1.
                                    if (!string.IsNullOrWhiteSpace(cleaningSchedule.CleaningT2G1Name))
                                    {
                                        PublicSpeakerCongregation psc = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.Trim().ToLower() == cleaningSchedule.CleaningT2G1Name.Trim().ToLower());
                                        if (cleaningSchedule.CleaningT2G1Name.Trim().ToLower() == JWSchedulerDataObject.Congregation.Name.Trim().ToLower())
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 1 (My Congregation): " + cleaningSchedule.CleaningT2G1Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType2U1);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                Type = DutyTypes.CleaningType2U1,
                                                AssignTo = ScheduleAssignToTypes.Congregation,
                                                UserID = -1,
                                                NeighborCongregationID = JWSchedulerDataObject.Congregation.ID
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else if (psc != null)
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 1 (Neighbor Congregation): " + cleaningSchedule.CleaningT2G1Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType2U1);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                NeighborCongregationID = psc.ID,
                                                Type = DutyTypes.CleaningType2U1,
                                                AssignTo = ScheduleAssignToTypes.NeighborCongregation
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 1 - Error: Congregation not found. KHS Congregation Name: " + cleaningSchedule.CleaningT2G1Name + Environment.NewLine;
                                        }
                                    }
                                    else if (cleaningSchedule.CleaningT2G1ID > 0)
                                    {
                                        // A group for slot T2G1 is found by its ImportID.
                                        FieldServiceGroup fsg = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ImportID == cleaningSchedule.CleaningT2G1ID);
                                        if (fsg != null)
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 1: " + fsg.Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType2U1);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                UserID = fsg.ID,
                                                Type = DutyTypes.CleaningType2U1,
                                                AssignTo = ScheduleAssignToTypes.FieldServiceGroup
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 1 - Error: Group not found. KHS Group ID: " + cleaningSchedule.CleaningT2G1ID.ToString() + Environment.NewLine;
                                        }
                                    }
                                    // Slot T2G2 fills DutyTypes.CleaningType2U2, the last of the
                                    // four cleaning slots.
                                    if (!string.IsNullOrWhiteSpace(cleaningSchedule.CleaningT2G2Name))
                                    {
                                        PublicSpeakerCongregation psc = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.Name.Trim().ToLower() == cleaningSchedule.CleaningT2G2Name.Trim().ToLower());
                                        if (cleaningSchedule.CleaningT2G2Name.Trim().ToLower() == JWSchedulerDataObject.Congregation.Name.Trim().ToLower())
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 2 (My Congregation): " + cleaningSchedule.CleaningT2G2Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType2U2);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                Type = DutyTypes.CleaningType2U2,
                                                AssignTo = ScheduleAssignToTypes.Congregation,
                                                UserID = -1,
                                                NeighborCongregationID = JWSchedulerDataObject.Congregation.ID
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else if (psc != null)
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 2 (Neighbor Congregation): " + cleaningSchedule.CleaningT2G2Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType2U2);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                NeighborCongregationID = psc.ID,
                                                Type = DutyTypes.CleaningType2U2,
                                                AssignTo = ScheduleAssignToTypes.NeighborCongregation
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 2 - Error: Congregation not found. KHS Congregation Name: " + cleaningSchedule.CleaningT2G2Name + Environment.NewLine;
                                        }
                                    }
                                    else if (cleaningSchedule.CleaningT2G2ID > 0)
                                    {
                                        // A group for slot T2G2 is found by its ImportID.
                                        FieldServiceGroup fsg = JWSchedulerDataObject.FieldServiceGroups.FirstOrDefault(x => x.ImportID == cleaningSchedule.CleaningT2G2ID);
                                        if (fsg != null)
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 2: " + fsg.Name + Environment.NewLine;
                                            returnMessage += RemoveExistingDuty(JWSchedulerDataObject, weekDate, DutyTypes.CleaningType2U2);
                                            Duty cleaningDuty = new Duty()
                                            {
                                                ID = JWSchedulerDataObject.DutyNextID(),
                                                Date = weekDate,
                                                UserID = fsg.ID,
                                                Type = DutyTypes.CleaningType2U2,
                                                AssignTo = ScheduleAssignToTypes.FieldServiceGroup
                                            };
                                            JWSchedulerDataObject.AddUpdateDuty(cleaningDuty);
                                        }
                                        else
                                        {
                                            returnMessage += "   - Cleaning Type 2 Group 2 - Error: Group not found. KHS Group ID: " + cleaningSchedule.CleaningT2G2ID.ToString() + Environment.NewLine;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Schedule - Cleaning Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Meeting attendance: monthly midweek and weekend counts, up to five weeks each,
                // merged into one record per month.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.MeetingAttendance))
                {
                    returnMessage += Environment.NewLine + "=== Importing Meeting Attendance ===" + Environment.NewLine + Environment.NewLine;
                    foreach (MeetingAttendanceMonthKHS meetingAttendanceKHS in congregationKHS.meeting_attendance.midweek)
                    {
                        DateTime date = DateTime.MinValue;
                        // yyyyMM parses to the first of the month. Unparsed values are skipped
                        // silently, and months older than 24 months are logged and skipped.
                        DateTime.TryParseExact(meetingAttendanceKHS.date, "yyyyMM", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                        if (date > DateTime.MinValue)
                        {
                            if (date < DateTime.Now.AddMonths(-24))
                            {
                                returnMessage += " - Meeting Attendance older than 24 months, not importing. Date: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                            }
                            else
                            {
                                returnMessage += " - Importing Midweek Meeting Attendance: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                // Records are keyed by the first day of the month, so midweek and
                                // weekend counts for one month address the same Date. An existing
                                // record is updated in place; otherwise a new one is made.
                                MeetingAttendanceRecord meetingAttendanceRecord = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date == new DateTime(date.Year, date.Month, 1));
                                if (meetingAttendanceRecord == null) { meetingAttendanceRecord = new MeetingAttendanceRecord() { Date = new DateTime(date.Year, date.Month, 1) }; }
                                // Only positive weekly counts are written, so a zero in the export
                                // keeps the stored count. Example: week5 0 in a four-week month
                                // leaves Week5Midweek as it was.
                                if (meetingAttendanceKHS.week1 > 0) { meetingAttendanceRecord.Week1Midweek = meetingAttendanceKHS.week1; }
                                if (meetingAttendanceKHS.week2 > 0) { meetingAttendanceRecord.Week2Midweek = meetingAttendanceKHS.week2; }
                                if (meetingAttendanceKHS.week3 > 0) { meetingAttendanceRecord.Week3Midweek = meetingAttendanceKHS.week3; }
                                if (meetingAttendanceKHS.week4 > 0) { meetingAttendanceRecord.Week4Midweek = meetingAttendanceKHS.week4; }
                                if (meetingAttendanceKHS.week5 > 0) { meetingAttendanceRecord.Week5Midweek = meetingAttendanceKHS.week5; }
                                JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(meetingAttendanceRecord);
                            }
                        }
                    }
                    // The weekend pass repeats the midweek steps but writes the Weekend
                    // properties.
                    foreach (MeetingAttendanceMonthKHS meetingAttendanceKHS in congregationKHS.meeting_attendance.weekend)
                    {
                        DateTime date = DateTime.MinValue;
                        DateTime.TryParseExact(meetingAttendanceKHS.date, "yyyyMM", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                        if (date > DateTime.MinValue)
                        {
                            if (date < DateTime.Now.AddMonths(-24))
                            {
                                returnMessage += " - Meeting Attendance older than 24 months, not importing. Date: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                            }
                            else
                            {
                                returnMessage += " - Importing Weekend Meeting Attendance: " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                                // The month is looked up again here, using the same first-of-month
                                // key as the midweek pass.
                                MeetingAttendanceRecord meetingAttendanceRecord = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date == new DateTime(date.Year, date.Month, 1));
                                if (meetingAttendanceRecord == null) { meetingAttendanceRecord = new MeetingAttendanceRecord() { Date = new DateTime(date.Year, date.Month, 1) }; }
                                // Weekend counts follow the positive-only rule too.
                                if (meetingAttendanceKHS.week1 > 0) { meetingAttendanceRecord.Week1Weekend = meetingAttendanceKHS.week1; }
                                if (meetingAttendanceKHS.week2 > 0) { meetingAttendanceRecord.Week2Weekend = meetingAttendanceKHS.week2; }
                                if (meetingAttendanceKHS.week3 > 0) { meetingAttendanceRecord.Week3Weekend = meetingAttendanceKHS.week3; }
                                if (meetingAttendanceKHS.week4 > 0) { meetingAttendanceRecord.Week4Weekend = meetingAttendanceKHS.week4; }
                                if (meetingAttendanceKHS.week5 > 0) { meetingAttendanceRecord.Week5Weekend = meetingAttendanceKHS.week5; }
                                JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(meetingAttendanceRecord);
                            }
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Meeting Attendance Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Territories: each KHS territory becomes or updates a local territory, and gets
                // an assignment when it carries a date.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.Territories))
                {
                    returnMessage += Environment.NewLine + "=== Importing Territories ===" + Environment.NewLine + Environment.NewLine;
                    foreach (TerritoriesKHS territoryRecord in congregationKHS.territories)
                    {
                        int territoryNumber = 0;
                        int territoryCategoryID = 0;
                        // The territory text is split on hyphens. "B-12" gives category B and
                        // number 12, and "12" gives number 12 with category 0. "A-B-7" gives
                        // category A, but "B" fails to parse, so the number is 0.
                        string[] valuesTerritory = territoryRecord.territory.Split('-');
                        if (valuesTerritory.Length > 1)
                        {
                            string categoryCode = valuesTerritory[0];
                            if (!string.IsNullOrWhiteSpace(categoryCode))
                            {
                                // Categories match by code case-insensitively, so "b-12" and
                                // "B-12" share one category. A missing code is added with the next
                                // category ID.
                                TerritoryCategory territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.Code.ToUpper() == categoryCode.ToUpper());
                                if (territoryCategory == null)
                                {
                                    returnMessage += " - Importing Territory Category: " + categoryCode + Environment.NewLine;
                                    territoryCategoryID = JWSchedulerDataObject.TerritoryCategoriesNextID();
                                    JWSchedulerDataObject.AddUpdateTerritoryCategory(new TerritoryCategory() { ID = territoryCategoryID, Code = categoryCode });
                                }
                                else
                                {
                                    territoryCategoryID = territoryCategory.ID;
                                }
                            }
                            // A non-numeric number part gives 0, which TryParse writes on failure.
                            Int32.TryParse(valuesTerritory[1], out territoryNumber);
                        }
                        else
                        {
                            // Without a hyphen the whole text is the number and the category ID
                            // stays 0.
                            Int32.TryParse(territoryRecord.territory, out territoryNumber);
                        }
                        // A territory is identified by its number and category ID together; a
                        // missing one is built with the next territory ID.
                        Territory territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.Number == territoryNumber && x.CategoryID == territoryCategoryID);
                        if (territory == null)
                        {
                            territory = new Territory()
                            {
                                ID = JWSchedulerDataObject.TerritoriesNextID(),
                                Number = territoryNumber,
                                CategoryID = territoryCategoryID
                            };
                        }
                        DateTime dateAssigned = DateTime.MinValue;
                        DateTime dateCompleted = DateTime.MinValue;
                        // Out and in dates use yyyy-MM-dd; failures leave MinValue.
                        DateTime.TryParseExact(territoryRecord.date_out, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateAssigned);
                        DateTime.TryParseExact(territoryRecord.date_in, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateCompleted);
                        returnMessage += " - Importing Territory: " + territory.Number.ToString() + Environment.NewLine;
                        // The territory is passed to AddUpdateTerritory on every record, new or
                        // found.
                        JWSchedulerDataObject.AddUpdateTerritory(territory);
                        // An assignment is made only when at least one date parsed.
                        if (dateAssigned > DateTime.MinValue || dateCompleted > DateTime.MinValue)
                        {
                            // A missing date prints as MinValue in the short date format.
                            returnMessage += "   - Importing Territory Assignment. Date Assigned: " + dateAssigned.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Date Returned: " + dateCompleted.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                            // Each record with a date builds a new assignment with a fresh ID.
                            // This code does not look for an identical stored assignment.
                            TerritoryAssignment territoryAssignment = new TerritoryAssignment() { ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(), TerritoryID = territory.ID };
                            if (dateAssigned > DateTime.MinValue) { territoryAssignment.DateAssigned = dateAssigned; }
                            if (dateCompleted > DateTime.MinValue) { territoryAssignment.DateCompleted = dateCompleted; }
                            // The publisher matches by ImportID or by upper-cased "FIRST LAST"
                            // equal to the KHS publisher text, so "Alex Doe" matches first name
                            // Alex and last name Doe. Middle names play no part, and a null
                            // publisher text makes ToUpper throw.
                            Person person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == territoryRecord.publisher_id || (x.FirstName.ToUpper() + " " + x.LastName.ToUpper()) == territoryRecord.publisher.ToUpper());
                            if (person != null)
                            {
                                // With no match, PublisherID keeps its default.
                                territoryAssignment.PublisherID = person.PersonID;
                            }
                            JWSchedulerDataObject.AddUpdateTerritoryAssignment(territoryAssignment, false, false);
                        }
                    }
                    returnMessage += Environment.NewLine + "Importing Territories Completed." + Environment.NewLine + Environment.NewLine;
                }

                // Role holders are set last, so people saved by the Persons section of this run
                // can be found by their ImportID. Each role is looked up separately, and an
                // unmatched ID leaves the stored role holder unchanged.
                if (kHSDataToImportTypes.Contains(KHSDataToImportTypes.Congregation))
                {
                    Person cboe = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.cboe_id);
                    if (cboe != null)
                    {
                        // Each matched role is stored as the local PersonID on the congregation.
                        JWSchedulerDataObject.Congregation.COBEPersonID = cboe.PersonID;
                    }
                    Person secretary = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.secretary_id);
                    if (secretary != null)
                    {
                        JWSchedulerDataObject.Congregation.SecretaryPersonID = secretary.PersonID;
                    }
                    Person serviceoverseer = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.service_overseer_id);
                    if (serviceoverseer != null)
                    {
                        JWSchedulerDataObject.Congregation.ServiceOverseerPersonID = serviceoverseer.PersonID;
                    }
                    Person wtconductor = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.wt_studyconductor_id);
                    if (wtconductor != null)
                    {
                        JWSchedulerDataObject.Congregation.WatchtowerStudyConductorPersonID = wtconductor.PersonID;
                    }
                    Person clmoverseer = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.clm_overseer_id);
                    if (clmoverseer != null)
                    {
                        JWSchedulerDataObject.Congregation.LMMOPersonID = clmoverseer.PersonID;
                    }
                    Person auxcounselor = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.aux_counselor_person_id);
                    if (auxcounselor != null)
                    {
                        JWSchedulerDataObject.Congregation.AuxiliaryCounselorPersonID = auxcounselor.PersonID;
                    }
                    Person ptcoordinator = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.public_talk_coordinator_id);
                    if (ptcoordinator != null)
                    {
                        JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID = ptcoordinator.PersonID;
                    }
                    Person aptcoordinator = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.assistant_public_talk_coordinator_id);
                    if (aptcoordinator != null)
                    {
                        // The assistant public talk coordinator fills the first assistant slot
                        // only.
                        JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID = aptcoordinator.PersonID;
                    }
                    Person avcoordinator = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.av_coordinator_id);
                    if (avcoordinator != null)
                    {
                        JWSchedulerDataObject.Congregation.AudioVideoSupportCoordinatorPersonID = avcoordinator.PersonID;
                    }
                    Person cleancoordinator = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.cleaning_coordinator_id);
                    if (cleancoordinator != null)
                    {
                        JWSchedulerDataObject.Congregation.CleaningCoordinatorPersonID = cleancoordinator.PersonID;
                    }
                    Person khoperatingcommittee = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.kh_operating_commitee_id);
                    if (khoperatingcommittee != null)
                    {
                        // The operating committee ID fills the first committee slot only.
                        JWSchedulerDataObject.Congregation.KingdomHallOperatingCommittee1PersonID = khoperatingcommittee.PersonID;
                    }
                    Person accountsservant = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.accounts_servant_id);
                    if (accountsservant != null)
                    {
                        JWSchedulerDataObject.Congregation.AccountsServantPersonID = accountsservant.PersonID;
                    }
                    Person literatureservant = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.literature_servant_id);
                    if (literatureservant != null)
                    {
                        JWSchedulerDataObject.Congregation.LiteratureServantPersonID = literatureservant.PersonID;
                    }
                    Person territoryservant = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.ImportID == congregationKHS.territory_servant_id);
                    if (territoryservant != null)
                    {
                        JWSchedulerDataObject.Congregation.TerritoryServantPersonID = territoryservant.PersonID;
                    }
                }

                // Returns the complete log after the last selected section.
                return returnMessage;
            }
            catch (System.IO.IOException ioEx)
            {
                // File read or other I/O failures append the CSVFileAlreadyOpen text and the
                // exception. Changes made before the failure are kept.
                returnMessage += "ImportDataFromKHS() Error: " + JWSchedulerDataObject.ProgramUI.CSVFileAlreadyOpen + Environment.NewLine + Environment.NewLine + ioEx.ToString();
                return returnMessage;
            }
            catch (Exception ex)
            {
                // Any other exception text is appended. The last section heading in the log shows
                // where the import stopped.
                returnMessage += "ImportDataFromKHS() Error: " + ex.ToString();
                return returnMessage;
            }
        }
    }
}
