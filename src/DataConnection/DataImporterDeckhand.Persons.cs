/*
 * Turns a CSV export into new Person records and any field service groups they reference,
 * returning both lists plus a feedback string rather than adding them to the data object. Each CSV
 * row is read as a dynamic record, and every column is tested with HasProperty before use. The
 * main data object is only read here: for its existing group names and its next-ID counters. The
 * local list of new groups is consulted on later rows, so a group name seen earlier in the same
 * file is reused and not created twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.Models;

namespace JW_Scheduler.DataConnection
{
    internal partial class DataImporterDeckhand
    {

        /// <summary>
        /// The feedback string stays empty on success. Because the lists are filled row by row, an
        /// exception keeps every row processed before it and discards the rest of the file.
        /// </summary>
        private static (string FeedbackFromMethod, List<Person> PersonsFromCSV, List<FieldServiceGroup> FSGsCreatedFromCSV) ImportDeckhandPersons(JWSchedulerDataObject JWSchedulerDataObject, String fileName)
        {
            String MethodFeedback = "";
            List<Person> PersonsCreatedFromCSV = new List<Person>();
            List<FieldServiceGroup> FSGsCreatedFromCSV = new List<FieldServiceGroup>();

            try
            {
                // Any exception raised while reading or converting a row ends the whole loop and
                // is caught below.
                foreach (dynamic record in Helpers.HelperMethods.GetCSVRecords(fileName, false, false))
                {
                    // Empty defaults make a missing name column behave the same as a blank value.
                    string firstName = "";
                    string lastName = "";

                    if (Helpers.HelperMethods.HasProperty(record, "first_name")) { firstName = record.first_name; }
                    if (Helpers.HelperMethods.HasProperty(record, "last_name")) { lastName = record.last_name; }
                    //  If names have values, create Person and check other data
                    if (!String.IsNullOrWhiteSpace(firstName) || !String.IsNullOrWhiteSpace(lastName))
                    {
                        // A Person is created only when at least one name is non-blank, so rows
                        // blank in both names draw no ID. The ID is taken before any other column
                        // is read.
                        Person newPerson = new Person { PersonID = JWSchedulerDataObject.PersonsNextID(), FirstName = firstName, LastName = lastName };

                        //  Determine gender from title
                        newPerson.Gender = (Helpers.HelperMethods.HasProperty(record, "title") && (record.title.Contains("Brother") || record.title.Contains("Male"))) ? UI_Objects.Enums.Gender.Male : UI_Objects.Enums.Gender.Female;

                        //  Find FSG by first looking in the Main Datafile, then in the new FSGs created
                        if (Helpers.HelperMethods.HasProperty(record, "group"))
                        {
                            // Names are trimmed and lower-cased on both sides, so a CSV value "
                            // North " matches an existing group called "north".
                            FieldServiceGroup tmpFSG = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.Name.Trim().ToLower() == record.group.Trim().ToLower());
                            if (tmpFSG != null) { newPerson.FieldServiceGroupID = tmpFSG.ID; }

                            else
                            {
                                //  If FSG isn't in the Main Datafile, look in the new FSGs created.
                                tmpFSG = FSGsCreatedFromCSV.FirstOrDefault(x => x.Name.Trim().ToLower() == record.group.Trim().ToLower());
                                // This covers a second row naming the same new group: if two rows
                                // say "East" and no existing group matches, the first row creates
                                // it and the second finds it here.
                                if (tmpFSG != null) { newPerson.FieldServiceGroupID = tmpFSG.ID; }

                                //  Otherwise, create a new FSG.
                                else
                                {
                                    FieldServiceGroup newFSG = new FieldServiceGroup();
                                    // The new group gets its ID from the data object's counter,
                                    // and its name keeps the CSV capitalisation, only trimmed.
                                    newFSG.ID = JWSchedulerDataObject.FieldServiceGroupsNextID();
                                    newFSG.Name = record.group.Trim();
                                    //  Add new FSG to Person and to FSG List
                                    FieldServiceGroup returnedGroup = newFSG;
                                    FSGsCreatedFromCSV.Add(returnedGroup);
                                    newPerson.FieldServiceGroupID = returnedGroup.ID;
                                }
                            }
                        }

                        //  Set privilege from standing
                        if (Helpers.HelperMethods.HasProperty(record, "standing"))
                        {
                            // Codes are compared exactly and case-sensitively; any other value,
                            // such as "e", leaves Privilege at its default.
                            if (record.standing == "E") { newPerson.Privilege = UI_Objects.Enums.Privilege.E; }
                            else if (record.standing == "MS") { newPerson.Privilege = UI_Objects.Enums.Privilege.MS; }
                            else if (record.standing == "P") { newPerson.Privilege = UI_Objects.Enums.Privilege.PUB; }
                            else if (record.standing == "UP") { newPerson.Privilege = UI_Objects.Enums.Privilege.UBP; }
                            else if (record.standing == "A") { newPerson.Privilege = UI_Objects.Enums.Privilege.No; }
                        }
                        //  Determine if person is no longer part of the congregation, therefore set inactive
                        if (Helpers.HelperMethods.HasProperty(record, "publisher") && record.publisher == "IN") { newPerson.Active = false; }
                        else
                        {
                            //  Pioneer status
                            if (Helpers.HelperMethods.HasProperty(record, "publisher") && record.publisher == "CA") { newPerson.PioneerStatus = UI_Objects.Enums.PioneerStatusTypes.AuxiliaryPioneer; }
                            else if (Helpers.HelperMethods.HasProperty(record, "publisher") && record.publisher == "RP") { newPerson.PioneerStatus = UI_Objects.Enums.PioneerStatusTypes.RegularPioneer; }
                            else if (Helpers.HelperMethods.HasProperty(record, "publisher") && record.publisher == "SP") { newPerson.PioneerStatus = UI_Objects.Enums.PioneerStatusTypes.SpecialPioneer; }
                        }

                        // Suburb and postcode are appended with single spaces: "1 Main St", "Town"
                        // and "1234" give "1 Main St Town 1234". A blank address yields a leading
                        // space.
                        if (Helpers.HelperMethods.HasProperty(record, "address")) { newPerson.Address = record.address; }
                        if (Helpers.HelperMethods.HasProperty(record, "suburb")) { newPerson.Address += " " + record.suburb; }
                        if (Helpers.HelperMethods.HasProperty(record, "postcode")) { newPerson.Address += " " + record.postcode; }
                        if (Helpers.HelperMethods.HasProperty(record, "telephone")) { newPerson.PhoneHome = record.telephone; }
                        if (Helpers.HelperMethods.HasProperty(record, "mobile")) { newPerson.PhoneMobile = record.mobile; }
                        if (Helpers.HelperMethods.HasProperty(record, "email")) { newPerson.Email = record.email; }
                        // Dates must look like "5 Mar 1980". If parsing fails, dob stays
                        // DateTime.MinValue and the existing DOB is kept; baptism dates follow the
                        // same rule.
                        if (Helpers.HelperMethods.HasProperty(record, "date_of_birth")) { DateTime.TryParseExact(record.date_of_birth, "d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime dob); if (dob != DateTime.MinValue) { newPerson.DOB = dob; } }
                        if (Helpers.HelperMethods.HasProperty(record, "baptism_date")) { DateTime.TryParseExact(record.baptism_date, "d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime baptDate); if (baptDate != DateTime.MinValue) { newPerson.DateOfBaptism = baptDate; } }
                        // Any present hope value not containing "OS", including an empty one,
                        // marks the person as anointed.
                        if (Helpers.HelperMethods.HasProperty(record, "hope") && !record.hope.Contains("OS")) { newPerson.Anointed = true; }

                        // Rows reach this point only if they have a name.
                        PersonsCreatedFromCSV.Add(newPerson);
                    }
                }
            }
            //  .CSV Import Exception Handing  - Notify User
            catch (System.IO.IOException)
            {
                // Every IOException gets this fixed file-already-open message, whatever its actual
                // cause.
                MethodFeedback += Environment.NewLine + "ImportDeckhandPersons() - IOERROR" + Environment.NewLine + "CSV File already open. Please close before Importing.";
            }
            catch (Exception ex)
            {
                // Other errors append the full exception text, stack trace included.
                MethodFeedback += Environment.NewLine + "ImportDeckhandPersons() - ERROR" + Environment.NewLine + ex.ToString();
            }
            // Both lists are returned even when feedback holds an error, so the caller must check
            // the feedback string itself.
            return (MethodFeedback, PersonsCreatedFromCSV, FSGsCreatedFromCSV);
        }

    }

}
