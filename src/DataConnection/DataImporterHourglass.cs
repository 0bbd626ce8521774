/*
 * Reads an Hourglass JSON export from disk and merges it into the in-memory JWSchedulerDataObject,
 * returning a plain-text log of every step. The import option chooses the sections: congregation
 * name and address, persons with their addresses, emergency contacts, field service groups and
 * publisher reports, meeting attendance, then territories with boundaries and assignments. Records
 * are first collected into local lists and only then handed to the data object's AddUpdate
 * methods, so the ID remapping for persons matched by name can be applied to the records that
 * point to them. Any exception ends the import early; records already handed over stay in the data
 * object.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    /// <summary>
    /// Stateless static entry point; the one method below holds no state between calls, so
    /// everything it needs is passed in and everything it changes lives in the supplied
    /// JWSchedulerDataObject.
    /// </summary>
    static public class DataImporterHourglass
    {


        /// <summary>
        /// Imports the sections chosen by hourglassDataToImport from the JSON file at dataFile and
        /// returns the accumulated log text. The method does not throw for bad input; read, parse
        /// and conversion errors are caught at the end and written into the returned text instead.
        /// </summary>
        static public string ImportFromHourglass(HourglassDataToImportTypes hourglassDataToImport, JWSchedulerDataObject JWSchedulerDataObject, string dataFile)
        {
            // The log starts with today's date as yyyy-MM-dd, the chosen import option and the
            // program and build versions; every later step appends to this same string.
            var data = DateTime.Now.ToString("yyyy-MM-dd") + " Import from Hourglass (" + hourglassDataToImport.ToString() + ") " + ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            List<Person> persons = new List<Person>();
            List<EmergencyContact> emergencyContacts = new List<EmergencyContact>();
            List<FieldServiceGroup> fieldServiceGroups = new List<FieldServiceGroup>();
            List<PublisherReport> publisherReports = new List<PublisherReport>();
            List<MeetingAttendanceRecord> meetingAttendanceRecords = new List<MeetingAttendanceRecord>();
            // Maps an Hourglass publisher id to the PersonID of an existing person matched by
            // name. It is filled only in the Persons section and is then used to point emergency
            // contacts, reports and territory assignments at that existing person instead of the
            // Hourglass id.
            Dictionary<int, int> deDuplicateIDs = new Dictionary<int, int>();

            try
            {
                var json = File.ReadAllText(dataFile);
                // Parsed as dynamic, so each index below yields a JToken; the sections then cast
                // the pieces they need to JObject or JArray.
                dynamic JSONObject = JsonConvert.DeserializeObject(json);

                #region Congregation
                if (hourglassDataToImport == HourglassDataToImportTypes.All)
                {
                    // If the export has no "congregation" object, the cast yields null, the next
                    // index throws and the catch block ends the whole import.
                    var jCong = (JObject)JSONObject["congregation"];

                    if (jCong["name"] != null)
                        JWSchedulerDataObject.Congregation.Name = jCong["name"].ToString();

                    if (jCong["address"] != null)
                        JWSchedulerDataObject.Congregation.KingdomHallAddress = jCong["address"].ToString();

                    // A log line is written when either key is present, even if only one of the
                    // two fields was updated.
                    if(jCong["name"] != null || jCong["address"] != null)
                        data += " - Congregation Found. Updating Name and Address." + Environment.NewLine ;
                }
                #endregion
                #region Persons
                // Persons, addresses, emergency contacts, field service groups and publisher
                // reports run in this one block, because the later lists depend on the ID
                // remapping built while the persons are saved.
                if (hourglassDataToImport == HourglassDataToImportTypes.All || hourglassDataToImport == HourglassDataToImportTypes.Persons)
                {
                    var jPersons = (JArray)JSONObject["publishers"];

                    for (int i = 0; i < jPersons.Count(); i++)
                    {
                        var personID = 0;
                        // A JSON null value is a non-null JToken whose text is empty, so the
                        // whitespace test also catches it before the cast; a non-numeric id would
                        // make the int cast throw and end the import.
                        if (jPersons[i]["id"] != null && !string.IsNullOrWhiteSpace(jPersons[i]["id"].ToString()))
                            personID = (int)jPersons[i]["id"];

                        // Entries without a usable id keep personID at 0 and are skipped entirely,
                        // together with their emergency contacts.
                        if (personID != 0)
                        {
                            // The CongregationID and AppPIN set here are set again when the person
                            // is created below; a person matched to an existing one takes neither.
                            Person person = new Person()
                            {
                                CongregationID = JWSchedulerDataObject.Congregation.ID,
                                PersonID = personID,
                                AppPIN = HelperMethods.GenerateAppPersonPIN()
                            };
                            if (jPersons[i]["firstname"] != null)
                                person.FirstName = jPersons[i]["firstname"].ToString();
                            if (jPersons[i]["middlename"] != null)
                                person.MiddleName = jPersons[i]["middlename"].ToString();
                            if (jPersons[i]["lastname"] != null)
                                person.LastName = jPersons[i]["lastname"].ToString();
                            if (jPersons[i]["email"] != null)
                                person.Email = jPersons[i]["email"].ToString();
                            if (jPersons[i]["homephone"] != null)
                                person.PhoneHome = jPersons[i]["homephone"].ToString();
                            if (jPersons[i]["cellphone"] != null)
                                person.PhoneMobile = jPersons[i]["cellphone"].ToString();
                            if (jPersons[i]["otherphone"] != null)
                                person.PhoneWork = jPersons[i]["otherphone"].ToString();
                            // Only the exact text "Male" gives Gender.Male; any other value,
                            // including an empty string, gives Female. A missing key leaves the
                            // default.
                            if (jPersons[i]["sex"] != null)
                            {
                                if (jPersons[i]["sex"].ToString() == "Male")
                                    person.Gender = Gender.Male;
                                else
                                    person.Gender = Gender.Female;
                            }
                            if (jPersons[i]["status"] != null)
                            {
                                // Privilege comes from status first: "Baptized Publisher" and any
                                // status containing "Pioneer" give PUB, "Unbaptized Publisher"
                                // gives UBP, and any other text leaves Privilege unchanged.
                                if (jPersons[i]["status"].ToString() == "Baptized Publisher")
                                    person.Privilege = Privilege.PUB;
                                else if (jPersons[i]["status"].ToString() == "Unbaptized Publisher")
                                    person.Privilege = Privilege.UBP;
                                else if (jPersons[i]["status"].ToString().Contains("Pioneer"))
                                    person.Privilege = Privilege.PUB;

                                // The pioneer type is read separately from the same status text,
                                // so "Regular Pioneer" gives Privilege PUB with PioneerStatus
                                // RegularPioneer, while "Continuous Auxiliary Pioneer" gives PUB
                                // with AuxiliaryPioneer.
                                if (jPersons[i]["status"].ToString() == "Regular Pioneer")
                                    person.PioneerStatus = PioneerStatusTypes.RegularPioneer;
                                else if (jPersons[i]["status"].ToString() == "Continuous Auxiliary Pioneer")
                                    person.PioneerStatus = PioneerStatusTypes.AuxiliaryPioneer;
                                else if (jPersons[i]["status"].ToString() == "Special Pioneer")
                                    person.PioneerStatus = PioneerStatusTypes.SpecialPioneer;
                            }
                            // Runs after the status mapping, so an appointment overrides the
                            // privilege taken from status: status "Regular Pioneer" with appt
                            // "Elder" ends as Privilege E and keeps PioneerStatus RegularPioneer.
                            if (jPersons[i]["appt"] != null)
                            {
                                if (jPersons[i]["appt"].ToString() == "Elder")
                                    person.Privilege = Privilege.E;
                                else if (jPersons[i]["appt"].ToString() == "MS")
                                    person.Privilege = Privilege.MS;
                            }
                            // ParseExact needs exactly yyyy-MM-dd; any other date format throws
                            // and ends the import in the catch block.
                            if (jPersons[i]["baptism"] != null && !string.IsNullOrWhiteSpace(jPersons[i]["baptism"].ToString()))
                                person.DateOfBaptism = DateTime.ParseExact(jPersons[i]["baptism"].ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            if (jPersons[i]["birth"] != null && !string.IsNullOrWhiteSpace(jPersons[i]["birth"].ToString()))
                                person.DOB = DateTime.ParseExact(jPersons[i]["birth"].ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            // Only year and month are given, so the parsed date falls on day 1:
                            // "2019-09" becomes 1 September 2019.
                            if (jPersons[i]["firstmonth"] != null && !string.IsNullOrWhiteSpace(jPersons[i]["firstmonth"].ToString()))
                                person.DateOfFirstMonth = DateTime.ParseExact(jPersons[i]["firstmonth"].ToString(), "yyyy-MM", CultureInfo.InvariantCulture);
                            // Compared without regard to case, so a JSON boolean true, whose text
                            // form is "True", also sets the flag; any other value leaves Anointed
                            // unchanged.
                            if (jPersons[i]["anointed"] != null && string.Equals(jPersons[i]["anointed"].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                                person.Anointed = true;
                            // AddressID is a temporary link into the "addresses" array; the
                            // address loop below replaces it with the composed address text.
                            if (jPersons[i]["address_id"] != null && !string.IsNullOrWhiteSpace(jPersons[i]["address_id"].ToString()))
                                person.AddressID = (int)jPersons[i]["address_id"];
                            if (jPersons[i]["group_id"] != null && !string.IsNullOrWhiteSpace(jPersons[i]["group_id"].ToString()))
                            {
                                // The Hourglass group id is used directly as the group ID; groups
                                // are named by order of first appearance, so the first distinct id
                                // becomes "FieldServiceGroup 1" and the second "FieldServiceGroup
                                // 2".
                                var groupID = (int)jPersons[i]["group_id"];

                                if (!fieldServiceGroups.Any(x => x.ID == groupID))
                                    fieldServiceGroups.Add(new FieldServiceGroup()
                                    {
                                        ID = groupID,
                                        Name = "FieldServiceGroup " + (fieldServiceGroups.Count + 1).ToString()
                                    });

                                person.FieldServiceGroupID = groupID;
                            }
                            if (jPersons[i]["emergencycontacts"] != null)
                            {
                                // Reads the same array as jPersons[i]["emergencycontacts"], going
                                // through the root object instead.
                                var jEmergencyContacts = (JArray)JSONObject["publishers"][i]["emergencycontacts"];

                                for (int e = 0; e < jEmergencyContacts.Count(); e++)
                                {
                                    var emergencyContactID = 0;
                                    if (jEmergencyContacts[e]["id"] != null && !string.IsNullOrWhiteSpace(jEmergencyContacts[e]["id"].ToString()))
                                        emergencyContactID = (int)jEmergencyContacts[e]["id"];

                                    // The Hourglass contact id only decides whether the entry is
                                    // kept; the stored ID comes from the data object.
                                    if (emergencyContactID != 0)
                                    {
                                        // PersonID holds the Hourglass publisher id for now and is
                                        // remapped through deDuplicateIDs before saving.
                                        EmergencyContact emergencyContact = new EmergencyContact()
                                        {
                                            ID = JWSchedulerDataObject.EmergencyContactsNextID(),
                                            PersonID = personID
                                        };

                                        if (jEmergencyContacts[e]["name"] != null)
                                            emergencyContact.Name = jEmergencyContacts[e]["name"].ToString();
                                        if (jEmergencyContacts[e]["cellphone"] != null)
                                            emergencyContact.Mobile = jEmergencyContacts[e]["cellphone"].ToString();
                                        if (jEmergencyContacts[e]["homephone"] != null)
                                            emergencyContact.Phone = jEmergencyContacts[e]["homephone"].ToString();
                                        if (jEmergencyContacts[e]["email"] != null)
                                            emergencyContact.Email = jEmergencyContacts[e]["email"].ToString();
                                        if (jEmergencyContacts[e]["comments"] != null)
                                            emergencyContact.Notes = jEmergencyContacts[e]["comments"].ToString();

                                        emergencyContacts.Add(emergencyContact);
                                    }
                                }
                            }

                            // Collected locally only; nothing reaches the data object until the
                            // limit checks and name matching below.
                            persons.Add(person);
                        }
                    }

                    // Addresses are read after all persons have been collected so that each entry
                    // can be applied to every person who points to it.
                    var jAddresses = (JArray)JSONObject["addresses"];

                    for (int i = 0; i < jAddresses.Count(); i++)
                    {
                        var addressID = 0;
                        if (jAddresses[i]["id"] != null && !string.IsNullOrWhiteSpace(jAddresses[i]["id"].ToString()))
                            addressID = (int)jAddresses[i]["id"];

                        var pers = persons.Where(x => x.AddressID == addressID).ToList();
                        if (pers.Count > 0)
                        {
                            // Parts are joined in the order line1, line2, city, postal code,
                            // state, country: "12 Main St", "Apt 4", "Springfield", "12345", "IL",
                            // "US" becomes "12 Main St Apt 4, Springfield 12345 IL US". If line1
                            // is missing, the text starts with a space.
                            var address = "";

                            if (jAddresses[i]["line1"] != null)
                                address = jAddresses[i]["line1"].ToString();
                            if (jAddresses[i]["line2"] != null)
                                address += " " + jAddresses[i]["line2"].ToString();
                            if (jAddresses[i]["city"] != null)
                                address += ", " + jAddresses[i]["city"].ToString();
                            if (jAddresses[i]["postalcode"] != null)
                                address += " " + jAddresses[i]["postalcode"].ToString();
                            if (jAddresses[i]["state"] != null)
                                address += " " + jAddresses[i]["state"].ToString();
                            if (jAddresses[i]["country"] != null)
                                address += " " + jAddresses[i]["country"].ToString();

                            foreach (var per in pers)
                            {
                                per.Address = address;
                                // Cleared once the text is in place, so the person carries the
                                // composed address rather than the Hourglass link.
                                per.AddressID = 0;
                            }
                        }
                    }

                    // The count covers every collected person, including those skipped below for
                    // limits or blank names.
                    data += Environment.NewLine + " Persons Found: " + persons.Count + Environment.NewLine;

                    foreach (var person in persons)
                    {
                        // Licence limits are checked against the data object's current
                        // PersonsCount before each person. The check comes before the name match,
                        // so once a limit is reached even a person who already exists is logged as
                        // not imported and is not updated.
                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze && JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_CONGREGATION_BRONZE)
                        {
                            data += " - Cannot import Person: " + person.DisplayName + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded150Persons + Environment.NewLine;
                            continue;
                        }
                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver)
                        {
                            if (JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_INDIVIDUAL_CONGREGATION_SILVER)
                            {
                                data += " - Cannot import Person: " + person.DisplayName + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded250Persons + Environment.NewLine;
                                continue;
                            }
                        }
                        // This highest limit applies to every program status, including those
                        // already checked above.
                        if (JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_CONGREGATION_GOLD)
                        {
                            data += " - Cannot import Person: " + person.DisplayName + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded350Persons + Environment.NewLine;
                            continue;
                        }

                        // Both names blank is logged with the message below rather than imported.
                        if (string.IsNullOrWhiteSpace(person.FirstName.Trim()) && string.IsNullOrWhiteSpace(person.LastName.Trim()))
                        {
                            data += " - Cannot import Person: Person FirstName and LastName are blank. Likely end-to-end encryption has been enabled for your Hourglass data. Please disable end-to-end encryption and then export your data." + Environment.NewLine;
                            continue;
                        }

                        data += " - Importing Person ID: " + person.PersonID + Environment.NewLine;

                        // Matching is by congregation plus first and last name, trimmed and
                        // compared in upper case, so " john " / "SMITH" matches "John" / "Smith";
                        // middle name, birth date and ids play no part.
                        Person existingPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.CongregationID == JWSchedulerDataObject.Congregation.ID && x.FirstName.ToUpper().Trim() == person.FirstName.ToUpper().Trim() && x.LastName.ToUpper().Trim() == person.LastName.ToUpper().Trim());
                        if (existingPerson != null)
                        {
                            data += "   x Person already exists! Updating " + person.DisplayName + Environment.NewLine;

                            // Dictionary.Add throws on a repeated key, so two collected persons
                            // with the same Hourglass id, both matched to existing persons, would
                            // end the import here.
                            deDuplicateIDs.Add(person.PersonID, existingPerson.PersonID);

                            // Only these fields are overwritten; names, FieldServiceGroupID,
                            // AppPIN and the existing PersonID stay as they were.
                            existingPerson.MiddleName = person.MiddleName;
                            existingPerson.Address = person.Address;
                            existingPerson.PhoneMobile = person.PhoneMobile;
                            existingPerson.PhoneHome = person.PhoneHome;
                            existingPerson.PhoneWork = person.PhoneWork;
                            existingPerson.Email = person.Email;
                            existingPerson.DOB = person.DOB;
                            existingPerson.DateOfBaptism = person.DateOfBaptism;
                            existingPerson.DateOfFirstMonth = person.DateOfFirstMonth;
                            existingPerson.Gender = person.Gender;
                            existingPerson.Privilege = person.Privilege;
                            existingPerson.PioneerStatus = person.PioneerStatus;
                            existingPerson.Anointed = person.Anointed;
                        }
                        else
                        {
                            data += "   + Creating new Person: " + person.DisplayName + Environment.NewLine;

                            // The person keeps its Hourglass PersonID, which is the key the
                            // contact, report and territory assignment steps below look for in
                            // PersonsList.
                            person.CongregationID = JWSchedulerDataObject.Congregation.ID;
                            person.AppPIN = HelperMethods.GenerateAppPersonPIN();
                            JWSchedulerDataObject.AddUpdatePerson(person);

                            // send to app
                            if (JWSchedulerDataObject.CongregationApp.AppEnabled && !string.IsNullOrWhiteSpace(person.FirstName))
                                if (person.Privilege != Privilege.No || person.CLMStudent)
                                    person.SendToApp = true;
                        }
                    }

                    data += Environment.NewLine + "  Emergency Contacts Found: " + emergencyContacts.Count + Environment.NewLine;

                    foreach (var emergencyContact in emergencyContacts)
                    {
                        // Contacts of a person matched by name are moved to that existing person's
                        // ID.
                        if (deDuplicateIDs.ContainsKey(emergencyContact.PersonID))
                            emergencyContact.PersonID = deDuplicateIDs[emergencyContact.PersonID];

                        // A contact whose person was skipped (limit or blank names) has no match
                        // in PersonsList and is silently left out.
                        if (JWSchedulerDataObject.PersonsList.Any(x => x.PersonID == emergencyContact.PersonID))
                        {
                            data += "   - Importing Emergency Contact: " + emergencyContact.Name + ", for Person ID: " + emergencyContact.PersonID + Environment.NewLine;
                            JWSchedulerDataObject.AddUpdateEmergencyContact(emergencyContact);
                        }
                    }

                    data += Environment.NewLine + "  Field Service Groups Found: " + fieldServiceGroups.Count + Environment.NewLine;

                    // Every collected group is saved, whether or not any of its persons were
                    // imported.
                    foreach (var fieldServiceGroup in fieldServiceGroups)
                    {
                        data += "   - Importing Field Service Group: " + fieldServiceGroup.Name + Environment.NewLine;
                        JWSchedulerDataObject.AddUpdateFieldServiceGroup(fieldServiceGroup);
                    }

                    var jReports = (JArray)JSONObject["reports"];

                    for (int i = 0; i < jReports.Count(); i++)
                    {
                        var publisherID = 0;
                        var year = 0;
                        var month = 0;

                        // Read through the dynamic root; if a report has no "user" object the
                        // nested index fails and the import ends in the catch block.
                        if (JSONObject["reports"][i]["user"]["id"] != null && !string.IsNullOrWhiteSpace(JSONObject["reports"][i]["user"]["id"].ToString()))
                            publisherID = (int)JSONObject["reports"][i]["user"]["id"];
                        if (jReports[i]["year"] != null && !string.IsNullOrWhiteSpace(jReports[i]["year"].ToString()))
                            year = (int)jReports[i]["year"];
                        if (jReports[i]["month"] != null && !string.IsNullOrWhiteSpace(jReports[i]["month"].ToString()))
                            month = (int)jReports[i]["month"];

                        // Reports lacking a person id, year or month are dropped without a log
                        // line.
                        if (publisherID > 0 && year > 0 && month > 0)
                        {
                            PublisherReport publisherReport = new PublisherReport()
                            {
                                PersonID = publisherID,
                                Date = new DateTime(year, month, 1),
                            };
                            if (jReports[i]["minutes"] != null)
                            {
                                var minutes = 0;
                                // TryParse leaves 0 when the text is not a whole number, so "90.5"
                                // counts as no ministry at all.
                                int.TryParse(jReports[i]["minutes"].ToString(), out minutes);
                                if (minutes > 0)
                                {
                                    publisherReport.SharedInMinistry = true;
                                    // 1 to 5 minutes mark the month as shared without setting
                                    // Hours; 90 minutes gives 90 / 60 = 1.5 hours.
                                    if (minutes > 5)
                                        publisherReport.Hours = minutes / 60F;
                                }
                            }
                            if (jReports[i]["studies"] != null)
                            {
                                var studies = 0;
                                int.TryParse(jReports[i]["studies"].ToString(), out studies);
                                if (studies > 0)
                                    publisherReport.BibleStudies = studies;
                            }
                            if (jReports[i]["credithours"] != null)
                            {
                                var creditHours = 0;
                                // Credit is read as whole hours; non-integer text leaves it unset.
                                int.TryParse(jReports[i]["credithours"].ToString(), out creditHours);
                                if (creditHours > 0)
                                    publisherReport.Credit = creditHours;
                            }
                            if (jReports[i]["remarks"] != null)
                                publisherReport.Remarks = jReports[i]["remarks"].ToString();
                            // Only the exact text "Auxiliary" sets the AP flag for that month.
                            if (jReports[i]["pioneer"] != null && jReports[i]["pioneer"].ToString() == "Auxiliary")
                                publisherReport.AP = true;

                            publisherReports.Add(publisherReport);
                        }
                    }

                    data += Environment.NewLine + "  Publisher Reports Found: " + publisherReports.Count + Environment.NewLine;

                    foreach (var publisherReport in publisherReports)
                    {
                        // Same remapping as for emergency contacts, so reports follow a person
                        // matched by name.
                        if (deDuplicateIDs.ContainsKey(publisherReport.PersonID))
                            publisherReport.PersonID = deDuplicateIDs[publisherReport.PersonID];

                        // Reports for persons not present in PersonsList, including skipped ones,
                        // are dropped without a log line.
                        if (JWSchedulerDataObject.PersonsList.Any(x => x.PersonID == publisherReport.PersonID))
                        {
                            data += "   - Importing Publisher Report: " + publisherReport.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Person ID: " + publisherReport.PersonID + Environment.NewLine;
                            JWSchedulerDataObject.AddUpdatePublisherReport(publisherReport);
                        }
                    }
                }
                #endregion
                #region Meeting Attendance Records
                // Attendance is imported only with the All option.
                if (hourglassDataToImport == HourglassDataToImportTypes.All)
                {
                    // The attendance array sits under an "attendance" object of the same name.
                    var jMeetingAttendanceRecords = (JArray)JSONObject["attendance"]["attendance"];

                    for (int i = 0; i < jMeetingAttendanceRecords.Count(); i++)
                    {
                        // A new DateTime equals DateTime.MinValue, and a failed TryParseExact also
                        // writes MinValue, so a missing or unreadable month is skipped by the
                        // check below.
                        DateTime month = new DateTime();
                        if (jMeetingAttendanceRecords[i]["month"] != null)
                            DateTime.TryParseExact(jMeetingAttendanceRecords[i]["month"].ToString(), "yyyy-MM", null, System.Globalization.DateTimeStyles.None, out month);                        

                        if (month != DateTime.MinValue)
                        {
                            MeetingAttendanceRecord meetingAttendanceRecord = new MeetingAttendanceRecord()
                            {
                                Date = new DateTime(month.Year, month.Month, 1),
                            };
                            // Each week's count is cast directly; a value that cannot be converted
                            // to int throws and ends the import. Weeks without a key keep the
                            // record's default.
                            if (jMeetingAttendanceRecords[i]["mw1"] != null)
                                meetingAttendanceRecord.Week1Midweek = (int)jMeetingAttendanceRecords[i]["mw1"];
                            if (jMeetingAttendanceRecords[i]["mw2"] != null)
                                meetingAttendanceRecord.Week2Midweek = (int)jMeetingAttendanceRecords[i]["mw2"];
                            if (jMeetingAttendanceRecords[i]["mw3"] != null)
                                meetingAttendanceRecord.Week3Midweek = (int)jMeetingAttendanceRecords[i]["mw3"];
                            if (jMeetingAttendanceRecords[i]["mw4"] != null)
                                meetingAttendanceRecord.Week4Midweek = (int)jMeetingAttendanceRecords[i]["mw4"];
                            if (jMeetingAttendanceRecords[i]["mw5"] != null)
                                meetingAttendanceRecord.Week5Midweek = (int)jMeetingAttendanceRecords[i]["mw5"];
                            if (jMeetingAttendanceRecords[i]["we1"] != null)
                                meetingAttendanceRecord.Week1Weekend = (int)jMeetingAttendanceRecords[i]["we1"];
                            if (jMeetingAttendanceRecords[i]["we2"] != null)
                                meetingAttendanceRecord.Week2Weekend = (int)jMeetingAttendanceRecords[i]["we2"];
                            if (jMeetingAttendanceRecords[i]["we3"] != null)
                                meetingAttendanceRecord.Week3Weekend = (int)jMeetingAttendanceRecords[i]["we3"];
                            if (jMeetingAttendanceRecords[i]["we4"] != null)
                                meetingAttendanceRecord.Week4Weekend = (int)jMeetingAttendanceRecords[i]["we4"];
                            if (jMeetingAttendanceRecords[i]["we5"] != null)
                                meetingAttendanceRecord.Week5Weekend = (int)jMeetingAttendanceRecords[i]["we5"];

                            meetingAttendanceRecords.Add(meetingAttendanceRecord);
                        }                        
                    }

                    data += Environment.NewLine + "  Meeting Attendance Records Found: " + meetingAttendanceRecords.Count + Environment.NewLine;

                    foreach (var meetingAttendanceRecord in meetingAttendanceRecords)
                    {
                        data += "   - Importing Meeting Attendance Record: " + meetingAttendanceRecord.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + Environment.NewLine;
                        // One record per month is handed over; how an existing record for the same
                        // month is treated is up to AddUpdateMeetingAttendanceRecord.
                        JWSchedulerDataObject.AddUpdateMeetingAttendanceRecord(meetingAttendanceRecord);
                    }
                }
                #endregion
                #region Territories
                // The territory block can run without the Persons block, in which case
                // deDuplicateIDs is empty and assignment publisher ids are used as given.
                if (hourglassDataToImport == HourglassDataToImportTypes.All || hourglassDataToImport == HourglassDataToImportTypes.Territories)
                {
                    var jTerritories = (JArray)JSONObject["territories"];

                    data += Environment.NewLine + "  Territories Found: " + jTerritories.Count() + Environment.NewLine;

                    for (int i = 0; i < jTerritories.Count(); i++)
                    {
                        // The id and number are read without presence checks; a missing number
                        // leaves territoryNumber null, and the Split below then throws.
                        var territoryID = (int)jTerritories[i]["id"];
                        var territoryNumber = (string)jTerritories[i]["number"];
                        // The stored Number is whatever HelperMethods.GetNumbersFromString returns
                        // for the Hourglass number text.
                        var territoryNumberInt = HelperMethods.GetNumbersFromString(territoryNumber);
                        var territoryCategoryName = (string)jTerritories[i]["locality"];
                        // The category code is the text before the first hyphen: "BR-12" gives
                        // "BR", and a number without a hyphen gives the whole string.
                        var territoryCategoryCode = territoryNumber.Split('-').FirstOrDefault();
                        var coordinates = "";
                        if (jTerritories[i]["boundaries"] != null)
                            coordinates = (string)jTerritories[i]["boundaries"];
                        var territoryCustom1 = (string)jTerritories[i]["notes"];

                        // get update/add territory category
                        var territoryCategoryID = 0;
                        // Categories are matched to the locality by trimmed, upper-cased name; a
                        // missing locality makes this lambda throw on the null name.
                        var territoryCategory = JWSchedulerDataObject.TerritoryCategoriesList.FirstOrDefault(x => x.Name.Trim().ToUpper() == territoryCategoryName.Trim().ToUpper());
                        if (territoryCategory != null)
                            territoryCategoryID = territoryCategory.ID;
                        else
                        {
                            // A new category takes its name from the locality and its code from
                            // the first territory number seen for it.
                            var newTerritoryCategory = new TerritoryCategory()
                            {
                                ID = JWSchedulerDataObject.TerritoryCategoriesNextID(),
                                Name = territoryCategoryName,
                                Code = territoryCategoryCode
                            };
                            data += "   - Importing Territory Category: " + newTerritoryCategory.Name + Environment.NewLine;
                            JWSchedulerDataObject.AddUpdateTerritoryCategory(newTerritoryCategory);
                            territoryCategoryID = newTerritoryCategory.ID;
                        }
                        
                        // import Territory
                        Territory territory = new Territory()
                        {
                            ID = territoryID,
                            CategoryID = territoryCategoryID,
                            Number = territoryNumberInt,
                            CustomNotes1 = territoryCustom1
                        };
                        data += "     - Importing Territory: " + territory.Number + Environment.NewLine;
                        JWSchedulerDataObject.AddUpdateTerritory(territory);

                        // import territory boundary
                        if (!string.IsNullOrWhiteSpace(coordinates))
                        {
                            // Strips the GeoJSON MultiPolygon wrapper by exact text, so '{"type":
                            // "MultiPolygon", "coordinates": [[[[-1.0, 2.0], [3.0, 4.0]]]]}'
                            // becomes '[-1.0, 2.0], [3.0, 4.0]'. Different spacing in the wrapper
                            // leaves the text unchanged.
                            coordinates = coordinates.Replace("{\"type\": \"MultiPolygon\", \"coordinates\": [[[", "");
                            coordinates = coordinates.Replace("]]]}", "");

                            var boundaryImportCheck = HelperMethods.AddBoundaryfromCoordinates(territory, coordinates);
                            // The helper's result text is appended as it is, with no newline added
                            // here.
                            data += "       - Territory Boundary: " + boundaryImportCheck;
                        }
                    }

                    var jTerritoryAssignments = (JArray)JSONObject["territoryRecords"];

                    data += Environment.NewLine + "  Territory Assignments Found: " + jTerritoryAssignments.Count() + Environment.NewLine;

                    for (int i = 0; i < jTerritoryAssignments.Count(); i++)
                    {
                        // Both ids are cast without presence checks; a missing key makes the cast
                        // throw and ends the import.
                        var territoryID = (int)jTerritoryAssignments[i]["territory_id"];
                        var publisherID = (int)jTerritoryAssignments[i]["user_id"];
                        if (deDuplicateIDs.ContainsKey(publisherID))
                            publisherID = deDuplicateIDs[publisherID];
                        var territoryAssigmentStart = "";
                        if (jTerritoryAssignments[i]["start"] != null)
                            territoryAssigmentStart = (string)jTerritoryAssignments[i]["start"];
                        var territoryAssigmentEnd = "";
                        if (jTerritoryAssignments[i]["end"] != null)
                            territoryAssigmentEnd = (string)jTerritoryAssignments[i]["end"];

                        DateTime? territoryAssigmentStartDT = null;
                        DateTime? territoryAssigmentEndDT = null;

                        if (!string.IsNullOrWhiteSpace(territoryAssigmentStart))
                            territoryAssigmentStartDT = HelperMethods.GetDateFromString(territoryAssigmentStart).Item1;
                        if (!string.IsNullOrWhiteSpace(territoryAssigmentEnd))
                            territoryAssigmentEndDT = HelperMethods.GetDateFromString(territoryAssigmentEnd).Item1;

                        // Looked up in the full territory list, so an assignment can attach to a
                        // territory imported above or to one that already existed.
                        var territory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
                        if (territory != null)
                        {

                            // An assignment needs a start date; an unparsed start giving MinValue
                            // is treated the same as a missing one.
                            if (territoryAssigmentStartDT != null && territoryAssigmentStartDT != DateTime.MinValue)
                            {
                                // The territory is passed directly, so the 0 argument is not used
                                // to find it.
                                data += "   - Importing Territory Assignment for Territory: " + JWSchedulerDataObject.GetTerritoryCodeAndName(0, territory) + Environment.NewLine;
                                // Each imported row gets a new ID from the data object; the end
                                // date may stay null for an assignment still open.
                                var territoryAssigment = new TerritoryAssignment()
                                {
                                    ID = JWSchedulerDataObject.TerritoryAssignmentsNextID(),
                                    TerritoryID = territory.ID,
                                    DateAssigned = territoryAssigmentStartDT,
                                    DateCompleted = territoryAssigmentEndDT,
                                    PublisherID = publisherID
                                };
                                JWSchedulerDataObject.AddUpdateTerritoryAssignment(territoryAssigment);
                            }
                            else
                                data += "   - Importing Territory Assignment failed. No Start Date. Start Date String: " + territoryAssigmentStart + Environment.NewLine;
                        }
                        else
                            data += "   - Importing Territory Assignment failed. No Territory found. Territory ID: " + territoryID + Environment.NewLine;
                    }                   
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Appends the full exception text to the log. Everything handed to the data object
                // before the failure remains, so a partial import is possible.
                data += "*** Import from Hourglass ***" + Environment.NewLine + ex.ToString();
            } 

            // The caller gets the whole log, including any error, as the only report of what was
            // imported.
            return data;
        }
    }
}
