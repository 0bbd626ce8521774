/*
 * Sends per-person data to a Firestore store used by the mobile app. Each positive person ID in
 * the list either gets its document deleted or gets a merge payload. The payload holds a hashed
 * PIN and first name and an expiry date. It also holds sections for personal information, CLM
 * assignments, assignments and duties, and each section is filled only when flagged for refresh or
 * affected by a change. The sections cover the person and anyone who names them as delegate. All
 * writes and the congregation expiry update go into one batch, and app users of deleted persons
 * are removed after it commits. The status properties report progress, and any exception ends in
 * Error with its text in ErrorMessage.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Dynamic;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector
    {
        public async Task UpdatePersonObjects(List<int> allPersonIDsToProcess, List<Person> personsToUpdate, List<Person> personsToDelete,
                                            List<CLMAssignment> cLMAssignmentsToUpdate, List<Assignment> assignmentsToUpdate, List<int> allPersonIDsWithUpdatedDuty)
        {
            try
            {
                // Without a database handle nothing is written and the status is set to Error.
                if (db != null)
                {
                    AppStatus = AppStatus.Connecting;
                    AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
                    AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.Persons;

                    // Nothing is sent until CommitAsync below, so the deletes and sets for all
                    // persons are committed together.
                    WriteBatch batch = db.StartBatch();
                    // Documents live under c/{hash of congregation ID}/pO, keyed by the person ID
                    // as a string.
                    CollectionReference personObjectsCol = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("pO");

                    // IDs of zero or below are skipped.
                    foreach (int personID in allPersonIDsToProcess.Where(x => x > 0))
                    {
                        DocumentReference newDocumentLocation = personObjectsCol.Document(personID.ToString());

                        //check if deleted
                        if (personsToDelete.Any(x => x.PersonID == personID))
                        {
                            //not exist in new list, delete existing item
                            batch.Delete(newDocumentLocation);
                        }
                        else
                        {
                            // An ID that is neither deleted nor found in PersonsListApp produces
                            // no write at all.
                            Person person = JWSchedulerDataObject.PersonsListApp.FirstOrDefault(x => x.PersonID == personID);

                            if (person != null)
                            {
                                // An ExpandoObject carries only the fields assigned below. With
                                // MergeAll, sections not rebuilt in this pass (pI1, cLM1, ass1,
                                // dut1) keep their stored values.
                                dynamic personData = new ExpandoObject();

                                personData.pID = person.PersonID.ToString();
                                personData.code = HelperMethods.GetStringSha256Hash(person.AppPIN.ToString());
                                personData.fNH = HelperMethods.GetStringSha256Hash(HelperMethods.CleanFileName(person.FirstName.Trim()).ToUpper());
                                // The expiry is pushed forward on every write, so each refreshed
                                // person document stays alive for the configured number of days.
                                personData.expiryDate = DateTime.Now.AddDays(ProgramConstants.DATA_EXPIRY_DAYS_APP_PERSONS).ToUniversalTime();

                                if (personsToUpdate.Any(x => x.PersonID == personID))
                                {
                                    personData.pI1 = AppObjectCreator.CreatePersonInformationObject(JWSchedulerDataObject, person);
                                }

                                // This is a deferred LINQ query that is re-run at each use. It
                                // yields the person's own ID first, then the IDs of everyone
                                // delegating to them. For example, person 7 with persons 12 and 15
                                // delegating to 7 gives 7, 12, 15.
                                var personIDsWithDelegates = JWSchedulerDataObject.PersonsListHere.Where(x => x.DelegateID == personID).Select(x => x.PersonID).Prepend(personID);

                                if (person.AppRefreshPerson || cLMAssignmentsToUpdate.Any(x => personIDsWithDelegates.Contains(x.PersonID)))
                                {
                                    // The list keeps assignments from six days ago onward whose
                                    // schedule for the same date and language group exists and is
                                    // not a draft. When no schedule matches, `?.Draft == false` is
                                    // false, so the assignment is excluded.
                                    var personCLMs = JWSchedulerDataObject.CLMAssignmentsList.Where(x => personIDsWithDelegates.Contains(x.PersonID) &&
                                                                                                    x.Date >= DateTime.Now.AddDays(-6) &&
                                                                                                    JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(y => y.Date.Date == x.Date.Date && x.LanguageGroupID == y.LanguageGroupID)?.Draft == false).ToList();

                                    personData.cLM1 = AppObjectCreator.CreateCLMAssignmentsObject(JWSchedulerDataObject, personCLMs, person.PersonID.ToString());
                                }

                                if (person.AppRefreshPerson || assignmentsToUpdate.Any(x => personIDsWithDelegates.Contains(x.PersonID)))
                                {
                                    // The list keeps local public talks given by this
                                    // congregation's speaker and away talks to another
                                    // congregation. It keeps field service assignments only when
                                    // the congregation enables sending them, and it keeps every
                                    // weekend type.
                                    var personAssignmentsList = JWSchedulerDataObject.AssignmentsList.Where(x => personIDsWithDelegates.Contains(x.PersonID) &&
                                                                                                                    x.Date >= DateTime.Now.AddDays(-6) &&
                                                                                                                    (
                                                                                                                        (x.Type == AssignmentTypes.LocalPublicTalk && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID) ||
                                                                                                                        (x.Type == AssignmentTypes.AwayPublicTalk && x.OutgoingTalkCongregationID != JWSchedulerDataObject.Congregation.ID) ||
                                                                                                                        (HelperMethods.IsAssignmentFieldService(x.Type) && JWSchedulerDataObject.CongregationApp.SendFieldServiceAssignments) ||
                                                                                                                        HelperMethods.IsAssignmentWeekend(x.Type)
                                                                                                                    )
                                                                                                               ).ToList();

                                    personData.ass1 = AppObjectCreator.CreateAssignmentsObject(JWSchedulerDataObject, personAssignmentsList, person.PersonID.ToString());
                                }

                                if (person.AppRefreshPerson || allPersonIDsWithUpdatedDuty.Intersect(personIDsWithDelegates).Any()) //additionally update if delegates has is changed to send delegates duty changes as well
                                {
                                    // Congregation-assigned duties are never sent. Garden care
                                    // (when assigned by end of month) and maintenance duties count
                                    // from the first of the current month, and any duty counts
                                    // from six days ago. For example, on the 20th a maintenance
                                    // duty dated the 2nd is kept, but an ordinary duty dated the
                                    // 2nd is dropped because its cutoff is the 14th.
                                    var personDutiesList = JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo != ScheduleAssignToTypes.Congregation &&
                                                                                                ((HelperMethods.IsGardenCareDuty(x.Type) && JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)AssignByPeriod.endOfTheMonth &&
                                                                                                        x.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                                                                                                (HelperMethods.IsMaintenanceDuty(x.Type) && x.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                                                                                                 x.Date >= DateTime.Now.AddDays(-6))).ToList();

                                    // Only personal duties include the delegates' IDs. Field
                                    // service group and other group duties are matched against
                                    // this person alone.
                                    var dutiesListPerson = personDutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Person && personIDsWithDelegates.Contains(x.UserID)).ToList();
                                    var dutiesListPersonFSGroup = personDutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.FieldServiceGroup && person.FieldServiceGroupID == x.UserID).ToList();
                                    // A duty whose group is not found in OtherGroupsList is
                                    // excluded because the null result is not equal to true.
                                    var dutiesListOtherGroup = personDutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.OtherGroup && JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(y => y.ID == x.UserID)?.PersonsInGroup.Contains(person.ID) == true).ToList();

                                    var fullDutiesList = dutiesListPerson.Concat(dutiesListPersonFSGroup).Concat(dutiesListOtherGroup).ToList();

                                    // The last argument is true only when DutiesAssignBy is 0.
                                    personData.dut1 = AppObjectCreator.CreateDutiesObject(JWSchedulerDataObject, fullDutiesList, person.PersonID.ToString(), JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0);
                                }

                                // The refresh flag is cleared in memory once this person's payload
                                // has been built.
                                person.AppRefreshPerson = false;

                                // The timestamp is in Unix milliseconds (UTC) and is written on
                                // every set document.
                                personData.timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

                                batch.Set(newDocumentLocation, personData, SetOptions.MergeAll);
                            }
                        }
                    }

                    // The congregation document update joins the same batch, so it commits with
                    // the person documents.
                    UpdateCongregationExpiryDate(batch); //Congregation document for expiring registered users

                    await batch.CommitAsync();

                    //Remove Users
                    List<string> userIDsToRemove = new List<string>();

                    // Each deleted person maps to three user IDs. For person 7 of congregation X
                    // they are "X-7", "X-7-NWS" and "X-7-NWSM".
                    foreach (Person person in personsToDelete)
                    {
                        userIDsToRemove.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID);
                        userIDsToRemove.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID + "-NWS");
                        userIDsToRemove.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID + "-NWSM");
                    }

                    if (userIDsToRemove.Count > 0)
                    {
                        // This call is not awaited, so the status below is set without waiting for
                        // the users to be removed.
                        JWSchedulerDataObject.AppConnector.DeleteUsersAsync(JWSchedulerDataObject.Settings.AppServerID, userIDsToRemove);
                    }

                    // On success the status text and the error message are cleared.
                    AppStatus = AppStatus.Connected;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "";
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "AppConnector - UpdatePersonObjects() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                // Any exception from building, committing or removing ends here, and the full
                // exception text goes into ErrorMessage.
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "AppConnector - UpdatePersonObjects()" + Environment.NewLine + ex.ToString();
            }
        }
    }
}
