/*
 * Turns rows of a CSV file into maintenance Duty objects by matching each row's task, assignee and
 * congregation against the lists held by the JWSchedulerDataObject passed in. Each row is read
 * field by field from a dynamic record, and missing columns fall back to defaults. A row is
 * dropped, with a line added to the output message, when its maintenance task, date, congregation
 * or assignee cannot be resolved. The new duties go back to the caller rather than being stored
 * here, but the data object still changes: unknown neighbor congregations are passed to it, and
 * completed rows add a date to the matched maintenance task.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.DataConnection {
    static partial class DataImporterCSV {

        #region Implemented
        /// <summary>
        /// Returns the collected messages, which stay empty when every row imports, together with
        /// the duties built. An exception ends the loop early, so the list then holds only the rows
        /// processed before it.
        /// </summary>
        public static (string outputMessage, List<Duty> importedMaintenanceAssignments) ImportMaintenanceAssignmentsFromCSV(string fileName, JWSchedulerDataObject JWSchedulerDataObject) {
            string outputMessage = "";

            List<Duty> importedMaintenanceAssignments = new List<Duty>();
            
            try {
                // Each record is dynamic, so every column is checked with HasProperty before it is
                // read.
                var maintenanceAssignments = HelperMethods.GetCSVRecords(fileName, false, false);

                foreach (var dynamicObj in maintenanceAssignments) {
                    DateTime date = default;
                    if (HelperMethods.HasProperty(dynamicObj, "date")) {
                        string dateText = dynamicObj.date;
                        // The format is year then month with no day, so a six-digit value parses
                        // to midnight on the first of that month. If parsing fails, date holds
                        // default(DateTime), which the check further down treats as a missing
                        // date.
                        _ = DateTime.TryParseExact(dynamicObj.date, "yyyyMM", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                    }

                    string congregation = "";
                    if (HelperMethods.HasProperty(dynamicObj, "congregation")) {
                        congregation = dynamicObj.congregation;
                    }

                    string name = "";
                    if (HelperMethods.HasProperty(dynamicObj, "name")) {
                        name = dynamicObj.name;
                    }

                    ScheduleAssignToTypes assignto = ScheduleAssignToTypes.Person;
                    if (HelperMethods.HasProperty(dynamicObj, "assignto")) {
                        string assignToString = dynamicObj.assignto;
                        // Only the first letter counts, in any case: F gives a field service
                        // group, O an other group, and N or C a neighbor congregation. Anything
                        // else, including an empty value whose FirstOrDefault is '\0', keeps the
                        // Person default.
                        if (assignToString.ToUpper().FirstOrDefault() == 'F') {
                            assignto = ScheduleAssignToTypes.FieldServiceGroup;
                        }
                        else if (assignToString.ToUpper().FirstOrDefault() == 'O') {
                            assignto = ScheduleAssignToTypes.OtherGroup;
                        }
                        else if (assignToString.ToUpper().FirstOrDefault() == 'N' || assignToString.ToUpper().FirstOrDefault() == 'C') {
                            assignto = ScheduleAssignToTypes.NeighborCongregation;
                        }
                    }

                    DutyTypes type = DutyTypes.MaintenanceTaskU1;
                    if (HelperMethods.HasProperty(dynamicObj, "type")) {
                        var typeString = dynamicObj.type;
                        // The whole value must match, ignoring case; any text other than the U2,
                        // U3 or U4 names leaves the U1 default.
                        if (typeString.ToLower() == "maintenancetasku2") {
                            type = DutyTypes.MaintenanceTaskU2;
                        }
                        else if (typeString.ToLower() == "maintenancetasku3") {
                            type = DutyTypes.MaintenanceTaskU3;
                        }
                        else if (typeString.ToLower() == "maintenancetasku4") {
                            type = DutyTypes.MaintenanceTaskU4;
                        }
                    }

                    string maintenancetaskname = "";
                    if (HelperMethods.HasProperty(dynamicObj, "maintenancetaskname")) {
                        maintenancetaskname = dynamicObj.maintenancetaskname;
                    }

                    string maintenancetaskcategory = "";
                    if (HelperMethods.HasProperty(dynamicObj, "maintenancetaskcategory")) {
                        maintenancetaskcategory = dynamicObj.maintenancetaskcategory;
                    }

                    bool completed = false;
                    if (HelperMethods.HasProperty(dynamicObj, "completed")) {
                        string completedObj = dynamicObj.completed;
                        // Only the first letter is tested, so "True" or "t" mark the row completed
                        // while "yes" or "1" do not.
                        if (completedObj.ToUpper().FirstOrDefault() == 'T') {
                            completed = true;
                        }
                    }

                    // A task matches only when both its name and its category name agree after
                    // trimming and lowercasing; if several tasks match, the first one wins.
                    var maintenanceTask = JWSchedulerDataObject.MaintenanceTasksList.FirstOrDefault(x => x.Name.Trim().ToLower() == maintenancetaskname.Trim().ToLower()
                    && JWSchedulerDataObject.GetMaintenanceTaskCategoryName(x.CategoryID).Trim().ToLower() == maintenancetaskcategory.Trim().ToLower());
                    // This check runs before the date and congregation test, so a row with both
                    // problems reports only the missing task.
                    if (maintenanceTask == null) {
                        outputMessage += " - Could not add Maintenance Assignment, Mainteanance Task not found. Task: " + maintenancetaskcategory + " " + maintenancetaskname + Environment.NewLine;
                        continue;
                    }

                    // Date and congregation are required for every assignee type, including Person
                    // and group rows that never use the congregation afterwards.
                    if (date != default(DateTime) && !string.IsNullOrWhiteSpace(congregation)) {
                        Duty newDuty = new Duty {
                            ID = JWSchedulerDataObject.DutyNextID(),
                            Date = date,
                            Type = type,
                            AssignTo = assignto,
                            MaintenanceTaskID = maintenanceTask.ID,
                        };
                        // For neighbor congregations, the congregation column, not the name
                        // column, identifies the assignee.
                        if (assignto == ScheduleAssignToTypes.NeighborCongregation) {
                            var publicSpeakerCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsWithSelf.FirstOrDefault(x => x.Name.Trim().ToLower() == congregation.Trim().ToLower());
                            if (publicSpeakerCongregation != null) {
                                newDuty.NeighborCongregationID = publicSpeakerCongregation.ID;
                            }
                            else {
                                outputMessage += "   - Could not find existing Neighbor Congregation. Adding new Neighbor Congregation: " + congregation + Environment.NewLine;
                                PublicSpeakerCongregation newNeighborCongregation = new PublicSpeakerCongregation {
                                    ID = JWSchedulerDataObject.PublicSpeakerCongregationNextID(),
                                    Name = congregation,
                                };
                                // The new congregation is handed to the data object during the
                                // import, whatever the caller later does with the returned duties.
                                JWSchedulerDataObject.AddUpdatePublicSpeakerCongregation(newNeighborCongregation, false);
                                newDuty.NeighborCongregationID = newNeighborCongregation.ID;
                            }
                        }
                        else if (assignto == ScheduleAssignToTypes.Person) {
                            // Persons are matched on DisplayName. A row whose name fits no one is
                            // skipped, although a duty ID was already requested for it above.
                            var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.DisplayName.Trim().ToLower() == name.Trim().ToLower());
                            if (person == null) {
                                outputMessage += " - Could not add Maintenance Assignment. Person not found: " + name + Environment.NewLine;
                                continue;
                            }
                            // UserID holds a person ID here but a group ID in the two group
                            // branches, so its meaning depends on AssignTo.
                            newDuty.UserID = person.PersonID;
                        }
                        else if (assignto == ScheduleAssignToTypes.FieldServiceGroup) {
                            var fieldServiceGroup = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.Name.Trim().ToLower() == name.Trim().ToLower());
                            if (fieldServiceGroup == null) {
                                outputMessage += " - Could not add Maintenance Assignment. Field Service Group not found: " + name + Environment.NewLine;
                                continue;
                            }
                            newDuty.UserID = fieldServiceGroup.ID;
                        }
                        else if (assignto == ScheduleAssignToTypes.OtherGroup) {
                            var otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.Name.Trim().ToLower() == name.Trim().ToLower());
                            if (otherGroup == null) {
                                outputMessage += " - Could not add Maintenance Assignment. Other Group not found: " + name + Environment.NewLine;
                                continue;
                            }
                            newDuty.UserID = otherGroup.ID;
                        }

                        // The completion date is recorded on the shared maintenance task itself,
                        // not on the duty, and only for rows that passed every lookup above.
                        if (completed) {
                            maintenanceTask.AddDate(newDuty.Date);
                        }

                        // Duties are only collected here; storing them is left to the caller.
                        importedMaintenanceAssignments.Add(newDuty);
                    }
                    else {
                        // A date that failed to parse shows up in this message as the default
                        // DateTime value.
                        outputMessage += " - Could not add Maintenance Assignment. Date or Congregation not found. Date: " + date.ToString() + ", Congregation: " + congregation + Environment.NewLine;
                    }
                }
            }
            catch (System.IO.IOException) {
                // The user is told that the file is open elsewhere; any duties built before the
                // failure stay in the returned list.
                outputMessage += "DataImporterCSV - Import Maintenance Assignments from CSV - IOERROR" + Environment.NewLine
                    + "CSV File already open. Please close before Importing." + Environment.NewLine;
            }
            catch (Exception ex) {
                // Any other failure ends the whole import, not just the current row, and appends
                // the full exception text.
                outputMessage += "DataImporterCSV - ImportMaintenanceAssignmentsFromCSV()" + Environment.NewLine + ex.ToString();
            }
            return (outputMessage, importedMaintenanceAssignments);
        }
        #endregion
    }
}
