/*
 * Merges people, field service groups and publisher reports exported from Deckhand into the shared
 * scheduler data object, and builds a text log of every step. The import type decides which of the
 * two halves run, and each half first checks that its source file exists. ImportDeckhandPersons
 * parses the persons file into a log, a person list and a group list, while
 * ImportDeckhandPublisherReports returns log text that is appended directly. Incoming people are
 * matched to existing ones and updated in place, or added when no match is found, subject to a
 * person limit for the program status. The accumulated status string is the return value.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.DataConnection
{
    partial class DataImporterDeckhand
    {
        /// <summary>
        /// Method to import Persons and Publisher Reports from Deckhand app.
        /// </summary>
        public static string ImportFromDeckhand(JWSchedulerDataObject JWSchedulerDataObject, string personsFilename, string fieldServiceReportsFilename, DataImportTypes importType, string selectedDateFormat)
        {
            string status = DateTime.Now.ToString("yyyy-MM-dd");

            // If importType is none of these three values, no label is added and neither import
            // block below runs, so only the date and version line is returned.
            if (importType == DataImportTypes.All)
                status += " Import Log (Deckhand - Persons and Publisher Reports) ";
            else if (importType == DataImportTypes.Persons)
                status += " Import Log (Deckhand - Persons only) ";
            else if (importType == DataImportTypes.PublisherReports)
                status += " Import Log (Deckhand - Publisher Reports only) ";

            status += ProgramConstants.PROGRAM_VERSION + " " + ProgramConstants.BUILD_VERSION + Environment.NewLine;

            if (importType == DataImportTypes.Persons || importType == DataImportTypes.All)
            {
                // A missing persons file only adds a log line; with the All type the publisher
                // reports step below still runs.
                if (System.IO.File.Exists(personsFilename))
                {
                    status += "Importing Persons..." + Environment.NewLine;

                    (string thisStatus, var personsList, var fieldServiceGroupList) = ImportDeckhandPersons(JWSchedulerDataObject, personsFilename);
                    // The parser's own log text is placed before the counts so that parse messages
                    // come first.
                    status += thisStatus;

                    status += "Persons Found: " + personsList.Count.ToString() + Environment.NewLine;

                    foreach (var person in personsList)
                    {
                        // The limits are checked for each person before matching, so once the
                        // count reaches a limit, even people who would only update an existing
                        // record are skipped and logged. The final check runs for every status, so
                        // it caps any status that passed the earlier checks.
                        if (JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationBronze && JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_CONGREGATION_BRONZE)
                        {
                            status += " - Cannot import Person: " + person.DisplayName + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded150Persons + Environment.NewLine;
                            continue;
                        }
                        else if ((JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.Individual || JWSchedulerDataObject.ProgramStatus == ProgramStatusTypes.CongregationSilver) && JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_INDIVIDUAL_CONGREGATION_SILVER)
                        {
                            status += " - Cannot import Person: " + person.DisplayName + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded250Persons + Environment.NewLine;
                            continue;
                        }
                        else if (JWSchedulerDataObject.PersonsCount >= ProgramConstants.MAX_PERSONS_CONGREGATION_GOLD)
                        {
                            status += " - Cannot import Person: " + person.DisplayName + ". " + JWSchedulerDataObject.ProgramUI.FeatureExceeded350Persons + Environment.NewLine;
                            continue;
                        }

                        status += " - Importing Person: " + person.DisplayName + Environment.NewLine;

                        // A match needs either an import ID above zero that is equal on both
                        // records, or a first and last name that are both non-blank on the
                        // incoming person and equal after trimming and upper-casing. For example,
                        // " anna " and "Anna" match.
                        Person existingPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => (x.ImportID > 0 && (x.ImportID == person.ImportID)) || (!String.IsNullOrWhiteSpace(person.FirstName) && person.FirstName.Trim().ToUpper() == x.FirstName.Trim().ToUpper() && (!String.IsNullOrWhiteSpace(person.LastName) && person.LastName.Trim().ToUpper() == x.LastName.Trim().ToUpper())));

                        if (existingPerson != null)
                        {
                            status += "    - Existing Person found! Updating. PersonID: " + existingPerson.PersonID.ToString() + Environment.NewLine;

                            // Only the fields below are copied onto the existing record, so its
                            // names, congregation, app PIN and app flag keep their current values.
                            existingPerson.Gender = person.Gender;
                            existingPerson.Active = person.Active;
                            existingPerson.Privilege = person.Privilege;
                            existingPerson.PioneerStatus = person.PioneerStatus;
                            existingPerson.FieldServiceGroupID = person.FieldServiceGroupID;
                            existingPerson.Address = person.Address;
                            existingPerson.PhoneHome = person.PhoneHome;
                            existingPerson.PhoneMobile = person.PhoneMobile;
                            existingPerson.Email = person.Email;
                            existingPerson.DOB = person.DOB;
                            existingPerson.DateOfBaptism = person.DateOfBaptism;
                        }
                        else
                        {
                            status += "    - Adding New Person. PersonID: " + person.PersonID.ToString() + Environment.NewLine;

                            // The congregation ID and app PIN are set before AddUpdatePerson so
                            // that the stored person carries them.
                            person.CongregationID = JWSchedulerDataObject.Congregation.ID;
                            person.AppPIN = Helpers.HelperMethods.GenerateAppPersonPIN();

                            JWSchedulerDataObject.AddUpdatePerson(person, false);

                            // SendToApp is set on the same object after the add call. For example,
                            // a person with Privilege.No who is a CLM student is still flagged
                            // when the app is enabled and the first name is not blank.
                            if (JWSchedulerDataObject.CongregationApp.AppEnabled && !String.IsNullOrWhiteSpace(person.FirstName))
                            {
                                if (person.Privilege != Privilege.No || person.CLMStudent)
                                {
                                    person.SendToApp = true;
                                }
                            }
                        }
                    }

                    //import field service groups
                    status += Environment.NewLine + "Field Service Groups Found: " + fieldServiceGroupList.Count.ToString() + Environment.NewLine;

                    // Each parsed group is passed to AddUpdateFieldServiceGroup with no lookup
                    // here, so any handling of duplicates rests with that method.
                    foreach (var fieldServiceGroup in fieldServiceGroupList)
                    {
                        status += " - Adding New Field Service Group: " + fieldServiceGroup.Name + Environment.NewLine;
                        JWSchedulerDataObject.AddUpdateFieldServiceGroup(fieldServiceGroup, false);
                    }
                }
                else
                {
                    status += "No Persons filename found. Cannot import Persons." + Environment.NewLine + Environment.NewLine;
                }
            }
            

            if (importType == DataImportTypes.PublisherReports || importType == DataImportTypes.All) {
                if (System.IO.File.Exists(fieldServiceReportsFilename))
                {
                    status += "Importing Publisher Reports..." + Environment.NewLine;
                    // Only this step receives selectedDateFormat, and its result is appended
                    // whatever the persons step did.
                    status += ImportDeckhandPublisherReports(JWSchedulerDataObject, fieldServiceReportsFilename, selectedDateFormat);
                }
                else
                {
                    status += "No Publisher Reports filename found. Cannot import Publisher Reports." + Environment.NewLine + Environment.NewLine;
                }
            }
            
            return status;
        }
    }
}
