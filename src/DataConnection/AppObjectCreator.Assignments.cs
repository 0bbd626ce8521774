/*
 * Turns one person's scheduler assignments into compact dynamic records for the app. It serialises
 * them to JSON and returns the text after CompressEncryptData has processed it with a key derived
 * from the person's ID. Each assignment's type is mapped to an app code first; assignments whose
 * mapped code is 11 are logged as unknown and left out. Optional fields come from lookups in the
 * data object's lists: other groups, speaker congregations, outlines, field service meetings and
 * locations. Any exception is logged and an empty string is returned instead of data.
 */
using ImageResizer;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static JW_Scheduler.DataConnection.AppConnector;


namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        /// <summary>
        /// Method to create dynamic object for the assignment lists
        /// </summary>
        public static string CreateAssignmentsObject(JWSchedulerDataObject JWSchedulerDataObject, List<Assignment> assignments, string personID)
        {
            try
            {
                // ExpandoObject records hold only the members actually assigned, so optional
                // fields that are never set do not appear as keys in the serialised JSON.
                List < ExpandoObject> assignmentsList = new List<ExpandoObject>();

                foreach (Assignment assignment in assignments)
                {

                    int assignmentType = HelperMethods.GetAppAssignmentType(assignment.Type, false);

                    if (assignmentType != 11)
                    {
                        dynamic assignmentObj = new ExpandoObject();

                        // The lookup gives null when no group has this ID. The null is still
                        // passed on to the name and date helpers below.
                        OtherGroup otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == assignment.LanguageGroupID);

                        assignmentObj.ID = assignment.ID.ToString();
                        assignmentObj.tp = assignmentType;
                        assignmentObj.pID = assignment.PersonID.ToString();
                        assignmentObj.pN = JWSchedulerDataObject.GetPersonName(assignment.PersonID, NameFormats.DisplayName, "", false);

                        // The group name key is only added for positive group IDs, so assignments
                        // without a group carry no lGN member.
                        if (assignment.LanguageGroupID > 0)
                        {
                            assignmentObj.lGN = JWSchedulerDataObject.GetOtherGroupName(assignment.LanguageGroupID);
                        }

                        assignmentObj.ti = JWSchedulerDataObject.GetAssignmentNameLanguage(assignment.Type, otherGroup, 0);

                        // The timestamp's text must be in the fourteen-digit yyyyMMddHHmmss form.
                        // If parsing fails, the result is not checked, and dateTimeValue keeps the
                        // default DateTime value, which is then formatted as it is.
                        DateTime.TryParseExact(assignment.Timestamp.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTimeValue);

                        // The colons are quoted so they stay literal colons whatever the current
                        // culture's time separator is.
                        assignmentObj.t = dateTimeValue.ToString("yyyy-MM-dd HH':'mm':'ss");

                        // This stays null except for away public talks with a matching
                        // congregation. It is also passed to the weekend date helper further down.
                        PublicSpeakerCongregation congregation = null;

                        if (assignment.Type == AssignmentTypes.AwayPublicTalk)
                        {
                            string notes = "";

                            congregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);

                            if (congregation != null)
                            {
                                assignmentObj.aCN = congregation.Name;

                                // When the assignment falls in the congregation's NextYear, the
                                // next-year weekend meeting time is used; any other year uses the
                                // current meeting time.
                                if (assignment.Date.Year == congregation.NextYear)
                                {
                                    assignmentObj.aCMT = congregation.WeekendMeetingTimeNextYear.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                                }
                                else
                                {
                                    assignmentObj.aCMT = congregation.WeekendMeetingTime.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                                }

                                assignmentObj.aCMA = congregation.KingdomHallAddress;
                                assignmentObj.aCCN = congregation.PTCFirstName + " " + congregation.PTCLastName;
                                assignmentObj.aCCP = congregation.PTCPhone;
                                assignmentObj.aCCE = congregation.PTCEmail;
                                notes += congregation.Notes;
                            }
                            else
                            {
                                // With no matching congregation record, only the name stored on
                                // the assignment is sent, and no time, address or contact fields
                                // are set.
                                assignmentObj.aCN = assignment.VisitingCongregationName;
                            }

                            // Notes are merged with the congregation's notes first, then the
                            // assignment's notes on a new line. The pTN key is set only if the
                            // combined text is not blank.
                            if (!string.IsNullOrWhiteSpace(assignment.Notes))
                            {
                                if (string.IsNullOrWhiteSpace(notes))
                                {
                                    notes += assignment.Notes;
                                }
                                else
                                {
                                    notes += Environment.NewLine + assignment.Notes;
                                }
                            }

                            if (!string.IsNullOrWhiteSpace(notes))
                            {
                                assignmentObj.pTN = notes;
                            }
                        }

                        // When the outline number matches a congregation-language outline, ou
                        // holds the number and title joined by " - ", for example "12 - Title";
                        // otherwise ou is omitted.
                        if (JWSchedulerDataObject.CongregationLanguageOutlines.FirstOrDefault(x => x.Number == assignment.OutlineNumber) != null)
                        {
                            assignmentObj.ou = assignment.OutlineNumber.ToString() + " - " + JWSchedulerDataObject.CongregationLanguageOutlines.FirstOrDefault(x => x.Number == assignment.OutlineNumber).Title;
                        }

                        if (assignment.Type == AssignmentTypes.FieldServiceConductor || assignment.Type == AssignmentTypes.CustomFieldService)
                        {
                            FieldServiceMeeting fieldServiceMeeting = JWSchedulerDataObject.FieldServiceMeetingsList.FirstOrDefault(x => x.ID == assignment.FieldServiceMeetingID);

                            // Meeting details are filled in only when the meeting exists and is
                            // either non-recurring, or recurring with the app send setting at
                            // index 0. In every other case these two types get no d field at all.
                            if (fieldServiceMeeting != null && (!fieldServiceMeeting.Recurring || (fieldServiceMeeting.Recurring && JWSchedulerDataObject.CongregationApp.SendFieldServiceAssignmentsToAppIndex == 0)))
                            {
                                assignmentObj.d = fieldServiceMeeting.Date.ToString("yyyy-MM-dd HH':'mm':'ss");
                                assignmentObj.o = fieldServiceMeeting.Notes;

                                FieldServiceLocation location = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == fieldServiceMeeting.LocationID);

                                string locationAddress = "";
                                if (location != null)
                                {
                                    // The location text is the name, followed by a new line and
                                    // the address when the address is not empty. A missing
                                    // location leaves an empty string.
                                    locationAddress = location.Address != "" ? location.Name + Environment.NewLine + location.Address : location.Name;
                                }

                                assignmentObj.l = locationAddress;

                                // Each territory slot is sent only when its ID is positive, so
                                // unused slots are left out of the record.
                                if (fieldServiceMeeting.TerritoryID1 > 0)
                                {
                                    assignmentObj.t1ID = fieldServiceMeeting.TerritoryID1.ToString();
                                }

                                if (fieldServiceMeeting.TerritoryID2 > 0)
                                {
                                    assignmentObj.t2ID = fieldServiceMeeting.TerritoryID2.ToString();
                                }

                                if (fieldServiceMeeting.TerritoryID3 > 0)
                                {
                                    assignmentObj.t3ID = fieldServiceMeeting.TerritoryID3.ToString();
                                }
                            }
                        }
                        else
                        {
                            // All other types store a Saturday-based date. The helper converts it
                            // to the actual weekend meeting date and time, using the group and
                            // congregation found above when they are not null.
                            DateTime datetime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, otherGroup, congregation, 0);

                            assignmentObj.d = datetime.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }

                        assignmentsList.Add(assignmentObj);

                    }
                    else
                    {
                        // Logging the date, type and expiry date makes the skipped assignment
                        // traceable, since it silently disappears from the app data.
                        LogWriter.WriteErrorLog("Send App Data - CreateAssignmentObject() - Unknown Assignment. Date: " + assignment.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ", Type: " + assignment.Type.ToString() + ", ExpiryDate: " + assignment.ExpiryDate.ToString());
                    }

                }


                // The whole list is serialised with the shared jsonSettings and then compressed
                // and encrypted under this person's own key.
                return CompressEncryptData(Newtonsoft.Json.JsonConvert.SerializeObject(assignmentsList, jsonSettings), JWSchedulerDataObject.AppPersonDataKey(personID)); ;
            }
            catch (Exception ex)
            {
                // Any failure in lookups, formatting or encryption ends here. Callers receive an
                // empty string rather than partial data and should treat it as failure.
                LogWriter.WriteErrorLog("Error AppConnector() - CreateAssignmentObject: " + ex.ToString());

                return "";
            }
        }


    }

}
