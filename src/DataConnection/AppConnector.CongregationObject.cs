/*
 * Gathers the app data kinds the caller marks as changed into one dictionary. It merges that
 * dictionary into the congregation's cO/data document in the same Firestore batch as
 * UpdateCongregationExpiryDate's write. A kind not asked for gets no key, so the merge leaves the
 * app's copy of it as it was. Builder errors are collected in one string rather than stopping the
 * send, so every kind that could be built is still committed. The outcome is reported only through
 * AppStatus, the two status texts and ErrorMessage, never by an exception.
 */
using Google.Cloud.Firestore;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.DataConnection
{
    public partial class AppConnector
    {
        /// <summary>
        /// Sends the congregation's data to the app: one document c/{congregation hash}/cO/data (the congregation's counterpart of
        /// the persons' pO/{personID} documents, which also holds the data the app sends back under "rD"), merged so that only the
        /// kinds asked for are replaced. Each kind is one field holding its builder's compressed and encrypted text:
        /// cI1 congregation information, iB1 information board, cE1 congregation events, mMA1 / mMD1 midweek meeting schedule
        /// assignments / duties, wMA1 / wMD1 weekend meeting schedule assignments / duties, fSS1 field service schedules,
        /// pWS1 public witnessing schedule, cD1 congregation duties.
        /// </summary>
        public async Task UpdateCongregationObject(bool updateCongregation, bool updateInformationBoard, bool updateCongregationEvents,
                                                   List<(DateTime WeekOf, int OtherID)> updatedMidweekMeetingSchedulesAssignments, List<(DateTime WeekOf, int OtherID)> updatedMidweekMeetingSchedulesDuties,
                                                   List<(DateTime WeekOf, int OtherID)> updatedWeekendMeetingSchedulesAssignments, List<(DateTime WeekOf, int OtherID)> updatedWeekendMeetingSchedulesDuties,
                                                   bool updateFieldServiceSchedules, bool updatePublicWitnessingSchedule, List<Duty> congregationDutiesToUpdate)
        {
            // Any exception, from a builder or from the commit, ends in the catch below, so the
            // caller sees the result only through AppStatus and ErrorMessage.
            try
            {
                // Without a database handle nothing is built or written, and the else branch
                // reports the missing connection.
                if (db != null)
                {
                    AppStatus = AppStatus.Connecting;
                    AppStatusTextMain = JWSchedulerDataObject.ProgramUI.SendingAppData;
                    AppStatusTextSecondary = JWSchedulerDataObject.ProgramUI.CongregationData;

                    // Collects the error text each builder returns; a non-empty value does not
                    // stop the write, it only turns the final status into Error.
                    string error = "";
                    string errorPart;

                    // A Firestore batch commits all its writes together or none, so the data
                    // document and the expiry update cannot land apart.
                    WriteBatch batch = db.StartBatch();
                    DocumentReference congregationObjectRef = db.Collection("c").Document(HelperMethods.GetCongregationIDHash(JWSchedulerDataObject.Congregation.ID)).Collection("cO").Document("data");

                    // An ExpandoObject used as a dictionary holds only the keys added below, which
                    // Firestore writes as the document's fields.
                    IDictionary<string, object> congregationData = new ExpandoObject();

                    if (updateCongregation)
                    {
                        congregationData.Add("cI1", AppObjectCreator.CreateCongregationInformationObject(JWSchedulerDataObject));
                    }

                    if (updateInformationBoard)
                    {
                        congregationData.Add("iB1", AppObjectCreator.CreateInformationBoardObject(JWSchedulerDataObject));
                    }

                    if (updateCongregationEvents)
                    {
                        congregationData.Add("cE1", AppObjectCreator.CreateCongregationEventsObject(JWSchedulerDataObject));
                    }

                    // An empty list means no midweek week changed and the field is not sent; a
                    // list that is not empty goes whole to the builder, which returns its error
                    // text with the data.
                    if (updatedMidweekMeetingSchedulesAssignments.Count > 0)
                    {
                        (errorPart, string data) = AppObjectCreator.CreateMidweekScheduleAssignmentsObjects(JWSchedulerDataObject, updatedMidweekMeetingSchedulesAssignments);
                        // The data is added even when errorPart is not empty, so the weeks the
                        // builder could make still reach the app.
                        congregationData.Add("mMA1", data);
                        error += errorPart;
                    }

                    if (updatedMidweekMeetingSchedulesDuties.Count > 0)
                    {
                        (errorPart, string data) = AppObjectCreator.CreateMidweekScheduleDutiesObjects(JWSchedulerDataObject, updatedMidweekMeetingSchedulesDuties);
                        congregationData.Add("mMD1", data);
                        error += errorPart;
                    }

                    if (updatedWeekendMeetingSchedulesAssignments.Count > 0)
                    {
                        (errorPart, string data) = AppObjectCreator.CreateWeekendScheduleAssignmentsObjects(JWSchedulerDataObject, updatedWeekendMeetingSchedulesAssignments);
                        congregationData.Add("wMA1", data);
                        error += errorPart;
                    }

                    if (updatedWeekendMeetingSchedulesDuties.Count > 0)
                    {
                        (errorPart, string data) = AppObjectCreator.CreateWeekendScheduleDutiesObjects(JWSchedulerDataObject, updatedWeekendMeetingSchedulesDuties);
                        congregationData.Add("wMD1", data);
                        error += errorPart;
                    }

                    if (updateFieldServiceSchedules)
                    {
                        congregationData.Add("fSS1", AppObjectCreator.CreateFieldServiceSchedulesObject(JWSchedulerDataObject));
                    }

                    if (updatePublicWitnessingSchedule)
                    {
                        congregationData.Add("pWS1", AppObjectCreator.CreatePublicWitnessingScheduleObject(JWSchedulerDataObject));
                    }

                    // Only the count of congregationDutiesToUpdate is read: the duties sent are
                    // chosen again from the whole DutiesList.
                    if (congregationDutiesToUpdate.Count > 0)
                    {
                        // As the persons' duties (UpdatePersonObjects): garden care by month and maintenance from the start of this month, the others from six days ago.
                        var congregationDutiesList = JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.Congregation &&
                                                                                            ((HelperMethods.IsGardenCareDuty(x.Type) && JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)AssignByPeriod.endOfTheMonth &&
                                                                                                    x.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                                                                                            (HelperMethods.IsMaintenanceDuty(x.Type) && x.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)) ||
                                                                                             x.Date >= DateTime.Now.AddDays(-6))).ToList();

                        // With today the 15th of a month at 10:00, the list holds congregation
                        // duties dated from the 1st for maintenance and for garden care assigned
                        // by the end of the month, and from the 9th at 10:00 for every kind, since
                        // the last condition applies to all types.
                        string dutiesData = AppObjectCreator.CreateDutiesObject(JWSchedulerDataObject, congregationDutiesList, "", JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0);
                        // A null result leaves cD1 out, so the merge keeps the duties the app
                        // already has and only the error is reported.
                        if (dutiesData != null)
                        {
                            congregationData.Add("cD1", dutiesData);
                        }
                        else
                        {
                            error += "Congregation Duties ERROR: the duties object could not be created." + Environment.NewLine;
                        }
                    }

                    // Written on every call, even when no kind was asked for, so the document
                    // always gets a new UTC time in Unix milliseconds.
                    congregationData.Add("timestamp", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

                    // MergeAll replaces only the fields present in congregationData and keeps
                    // every other field of the document, including any the app writes there.
                    batch.Set(congregationObjectRef, congregationData, SetOptions.MergeAll);

                    // Adds its write to the same batch, so it must run before CommitAsync.
                    UpdateCongregationExpiryDate(batch); //Congregation document for expiring registered users

                    // A failed commit throws into the catch below, leaving the status as Error
                    // with the exception text.
                    await batch.CommitAsync();

                    AppStatusTextMain = AppStatusTextSecondary = "";
                    // By this point the data is already committed, so Error in this branch means
                    // some parts were left out, not that nothing was sent.
                    if (string.IsNullOrEmpty(error))
                    {
                        AppStatus = AppStatus.Connected;
                        ErrorMessage = "";
                    }
                    else
                    {
                        // The weeks that could not be made stay marked to send.
                        AppStatus = AppStatus.Error;
                        ErrorMessage = "AppConnector - UpdateCongregationObject()" + Environment.NewLine + error;
                    }
                }
                else
                {
                    AppStatus = AppStatus.Error;
                    AppStatusTextMain = AppStatusTextSecondary = "";
                    ErrorMessage = "AppConnector - UpdateCongregationObject() - No Connection (db is null)." + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                AppStatus = AppStatus.Error;
                AppStatusTextMain = AppStatusTextSecondary = "";
                ErrorMessage = "AppConnector - UpdateCongregationObject()" + Environment.NewLine + ex.ToString();
            }
        }
    }
}
