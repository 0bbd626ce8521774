/*
 * Builds the duty list that is sent to the companion app as one compressed, encrypted JSON string.
 * Each duty is first filtered, skipping maintenance duties whose task is already marked completed
 * that month. It is then mapped to a dynamic object with short keys. Its start and end times come
 * from the duty category, the congregation's meeting times and any event in that week. Assignee
 * and co-assignee names are looked up through the shared JWSchedulerDataObject. When requested, a
 * weekend copy is added for Monday standard duties. The whole list is then serialized and passed
 * to CompressEncryptData with a congregation or person key.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels;
using ThinkGeo.Core;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        #region Duty

        /// <summary>
        /// Returns the payload string, or null if anything throws. The encryption key depends on
        /// personIDAssigned: only the exact empty string selects the congregation key. Any other
        /// value, including null, goes to AppPersonDataKey. Lookups for names, tasks and partner
        /// duties use the data object's full lists, not just the duties passed in.
        /// </summary>
        public static string CreateDutiesObject(JWSchedulerDataObject JWSchedulerDataObject, List<Duty> duties, string personIDAssigned, bool assignedByWeekAddWeekend)
        {
            // Stays null unless every duty converts and the encryption call succeeds, so callers
            // get either a complete payload or nothing.
            string jsonObject = null;

            try
            {
                // ExpandoObject lets each entry carry only the keys that apply to it, so optional
                // members such as p, det, l, pID, gID or u2N are absent from the JSON rather than
                // null.
                var appDutyDataObject = new List<ExpandoObject>();

                foreach (Duty duty in duties)
                {
                    // Maintenance duties whose task already has a completion in the same year and
                    // month as the duty date are dropped entirely. The day is ignored, so a
                    // completion on day 2 hides a duty dated day 28 of that month.
                    if (HelperMethods.IsMaintenanceDuty(duty.Type))
                    {
                        MaintenanceTask maintenanceTask = JWSchedulerDataObject.MaintenanceTasksList.FirstOrDefault(x => x.ID == duty.MaintenanceTaskID);

                        // If the task ID matches no task, the duty is kept and goes through normal
                        // conversion.
                        if (maintenanceTask != null &&
                            maintenanceTask.DatesCompleted.Any(x => x.Year == duty.Date.Year && x.Month == duty.Date.Month))
                        {
                            continue;
                        }
                    }

                    dynamic appDutyDataObjectDetails = new ExpandoObject();
                    appDutyDataObjectDetails.ID = duty.ID.ToString();
                    // ti is the duty's display name in the congregation's language and tp the
                    // numeric category of its type.
                    appDutyDataObjectDetails.ti = JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty);
                    appDutyDataObjectDetails.tp = (int)HelperMethods.GetDutyTypeCategory(duty.Type);
                    // p is taken from the enum name of the type. If no P1 to P4 appears, no p key
                    // is written. If several match, the later test wins.
                    if (duty.Type.ToString().Contains("P1")) { appDutyDataObjectDetails.p = 1; }
                    if (duty.Type.ToString().Contains("P2")) { appDutyDataObjectDetails.p = 2; }
                    if (duty.Type.ToString().Contains("P3")) { appDutyDataObjectDetails.p = 3; }
                    if (duty.Type.ToString().Contains("P4")) { appDutyDataObjectDetails.p = 4; }

                    // Timestamp is turned into text and read as a 14-digit yyyyMMddHHmmss value.
                    // The parse result is ignored, so a value that does not fit leaves timestamp
                    // at DateTime.MinValue and t becomes "0001-01-01 00:00:00".
                    DateTime.TryParseExact(duty.Timestamp.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime timestamp);
                    // Quoting the colons keeps them literal, so the output does not pick up the
                    // current culture's time separator. Every date written here uses this same
                    // fixed pattern.
                    appDutyDataObjectDetails.t = timestamp.ToString("yyyy-MM-dd HH':'mm':'ss");

                    // Date
                    DateTime dateTime = new DateTime();
                    // dateTime starts at DateTime.MinValue. A duty type that matches none of the
                    // branches below is therefore sent with d and eD of "0001-01-01 00:00:00".
                    if (HelperMethods.IsStandardDuty(duty.Type))
                    {
                        // Standard duties are stored against a Monday for the midweek meeting. Any
                        // other weekday is treated as the weekend meeting date.
                        if (duty.Date.DayOfWeek == DayOfWeek.Monday)
                        {
                            // Midweek Meeting
                            var midweekEvent = JWSchedulerDataObject.GetEventThisMidweek(duty.Date, -2);

                            // In a circuit overseer week the meeting is moved to the following
                            // day. The time is taken from that day, so the next-year meeting time
                            // applies only when the shifted date's year equals
                            // Congregation.NextYear.
                            if (midweekEvent != null && midweekEvent.Type == EventTypes.CircuitOverseer)
                            {
                                dateTime = duty.Date.AddDays(1);
                                
                                if (dateTime.Year == JWSchedulerDataObject.Congregation.NextYear)
                                {
                                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.Hour,
                                                        JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.Minute, JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.Second);

                                }
                                else
                                {
                                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Hour,
                                                        JWSchedulerDataObject.Congregation.MidweekMeetingTime.Minute, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Second);
                                }
                            }
                            else if (midweekEvent != null && midweekEvent.Type == EventTypes.MeetingDayChange && midweekEvent.StartDate.HasValue)
                            {
                                // A meeting day change uses the event's own start date but always
                                // the regular MidweekMeetingTime, without the next-year check used
                                // above.
                                dateTime = new DateTime(midweekEvent.StartDate.Value.Year, midweekEvent.StartDate.Value.Month, midweekEvent.StartDate.Value.Day,
                                                    JWSchedulerDataObject.Congregation.MidweekMeetingTime.Hour, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Minute, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Second);
                            }
                            else
                            {
                                // With no relevant event, the helper maps the Monday to the
                                // congregation's normal midweek meeting date and time.
                                dateTime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(duty.Date, JWSchedulerDataObject);
                            }
                        }
                        else
                        {
                            // Weekend Meeting
                            dateTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(duty.Date, JWSchedulerDataObject);
                        }
                    }
                    else if (duty.Type == DutyTypes.Hospitality)
                    {
                        // Weekend Meeting
                        dateTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(duty.Date, JWSchedulerDataObject);
                    }
                    else if (HelperMethods.IsCleaningDuty(duty.Type))
                    {
                        // All Cleaning Types
                        if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == 0)
                        {
                            // CleaningAssignBy 0 anchors the duty at noon on its own date. Later,
                            // eD adds six days to this, giving a week-long window. Any other value
                            // ties cleaning to a meeting time using the same rules as standard
                            // duties.
                            dateTime = new DateTime(duty.Date.Year, duty.Date.Month, duty.Date.Day, 12, 0, 0, DateTimeKind.Unspecified);
                        }
                        else
                        {
                            if (duty.Date.DayOfWeek == DayOfWeek.Monday)
                            {
                                // Midweek Meeting
                                var midweekEvent = JWSchedulerDataObject.GetEventThisMidweek(duty.Date, -2);

                                if (midweekEvent != null && midweekEvent.Type == EventTypes.CircuitOverseer)
                                {
                                    dateTime = duty.Date.AddDays(1);

                                    if (dateTime.Year == JWSchedulerDataObject.Congregation.NextYear)
                                    {
                                        dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.Hour,
                                                            JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.Minute, JWSchedulerDataObject.Congregation.MidweekMeetingTimeNextYear.Second);
                                    }
                                    else
                                    {
                                        dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Hour,
                                                            JWSchedulerDataObject.Congregation.MidweekMeetingTime.Minute, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Second);
                                    }
                                }
                                else if (midweekEvent != null && midweekEvent.Type == EventTypes.MeetingDayChange && midweekEvent.StartDate.HasValue)
                                {
                                    dateTime = new DateTime(midweekEvent.StartDate.Value.Year, midweekEvent.StartDate.Value.Month, midweekEvent.StartDate.Value.Day,
                                                        JWSchedulerDataObject.Congregation.MidweekMeetingTime.Hour, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Minute, JWSchedulerDataObject.Congregation.MidweekMeetingTime.Second);
                                }
                                else
                                {
                                    dateTime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(duty.Date, JWSchedulerDataObject);
                                }
                            }
                            else
                            {
                                // Weekend Meeting
                                dateTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(duty.Date, JWSchedulerDataObject);
                            }
                        }

                        // det is set only when the matching cleaning type has a non-blank
                        // description. Otherwise the entry carries no det key at all.
                        if (duty.Type == DutyTypes.CleaningType1U1 || duty.Type == DutyTypes.CleaningType1U2)
                        {
                            if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType1Description))
                            {
                                appDutyDataObjectDetails.det = JWSchedulerDataObject.CongregationSchedule.CleaningType1Description;
                            }
                        }
                        else if (duty.Type == DutyTypes.CleaningType2U1 || duty.Type == DutyTypes.CleaningType2U2)
                        {
                            if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType2Description))
                            {
                                appDutyDataObjectDetails.det = JWSchedulerDataObject.CongregationSchedule.CleaningType2Description;
                            }
                        }
                        else if (duty.Type == DutyTypes.CleaningType3U1 || duty.Type == DutyTypes.CleaningType3U2)
                        {
                            if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType3Description))
                            {
                                appDutyDataObjectDetails.det = JWSchedulerDataObject.CongregationSchedule.CleaningType3Description;
                            }
                        }
                        else if ((duty.Type == DutyTypes.CleaningType4U1 || duty.Type == DutyTypes.CleaningType4U2) && !string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType4Description))
                        {
                            appDutyDataObjectDetails.det = JWSchedulerDataObject.CongregationSchedule.CleaningType4Description;
                        }
                    }
                    else if (HelperMethods.IsGardenCareDuty(duty.Type))
                    {
                        // Garden care starts at noon on the duty date. Its end is set further down
                        // according to GardenCareAssignByPeriod.
                        dateTime = new DateTime(duty.Date.Year, duty.Date.Month, duty.Date.Day, 12, 0, 0, DateTimeKind.Unspecified);
                    }
                    else if (HelperMethods.IsMaintenanceDuty(duty.Type))
                    {
                        // The task is looked up again here because the skip check above only kept
                        // its result inside that block.
                        dateTime = new DateTime(duty.Date.Year, duty.Date.Month, duty.Date.Day, 12, 0, 0, DateTimeKind.Unspecified);
                        MaintenanceTask maintenanceTask = JWSchedulerDataObject.MaintenanceTasksList.FirstOrDefault(x => x.ID == duty.MaintenanceTaskID);

                        if (maintenanceTask != null)
                        {
                            // det holds the task name, with the description appended on a new line
                            // when present. l is built from the task link by CreateLink.
                            appDutyDataObjectDetails.det = maintenanceTask.Name;
                            appDutyDataObjectDetails.l = HelperMethods.CreateLink(maintenanceTask.Link);

                            if (!string.IsNullOrWhiteSpace(maintenanceTask.Description))
                            {
                                appDutyDataObjectDetails.det += Environment.NewLine + maintenanceTask.Description;
                            }
                        }
                    }
                    // d is written for every duty, including the MinValue default when no branch
                    // set dateTime.
                    appDutyDataObjectDetails.d = dateTime.ToString("yyyy-MM-dd HH':'mm':'ss");

                    if (HelperMethods.IsCleaningDuty(duty.Type))
                    {
                        if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == 0)
                        {
                            // Weekly cleaning ends six days after its noon start, for example
                            // Monday noon to Sunday noon.
                            appDutyDataObjectDetails.eD = dateTime.AddDays(6).ToString("yyyy-MM-dd HH':'mm':'ss");
                        }
                        else
                        {
                            // Meeting-based cleaning ends at the same moment it starts.
                            appDutyDataObjectDetails.eD = dateTime.ToString("yyyy-MM-dd HH':'mm':'ss");
                        }
                    }
                    else if (HelperMethods.IsGardenCareDuty(duty.Type))
                    {
                        // Garden care period 0 gives a week, like cleaning. Any other value spans
                        // one calendar month. AddMonths clamps to the month's last day when the
                        // target month is shorter.
                        if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == 0)
                        {
                            appDutyDataObjectDetails.eD = dateTime.AddDays(6).ToString("yyyy-MM-dd HH':'mm':'ss");
                        }
                        else
                        {
                            appDutyDataObjectDetails.eD = dateTime.AddMonths(1).ToString("yyyy-MM-dd HH':'mm':'ss");
                        }
                    }
                    else if (HelperMethods.IsMaintenanceDuty(duty.Type))
                    {
                        // Maintenance always spans one calendar month from its noon start.
                        appDutyDataObjectDetails.eD = dateTime.AddMonths(1).ToString("yyyy-MM-dd HH':'mm':'ss");
                    }
                    else
                    {
                        // Standard, hospitality and any other types have a zero-length window,
                        // with end equal to start.
                        appDutyDataObjectDetails.eD = dateTime.ToString("yyyy-MM-dd HH':'mm':'ss");
                    }

                    // AssignTo
                    if (duty.AssignTo == ScheduleAssignToTypes.Person)
                    {
                        // Person assignments write pID, and group assignments write gID.
                        // Congregation assignments write only the name. An AssignTo value outside
                        // these four leaves the entry without uN.
                        appDutyDataObjectDetails.pID = duty.UserID.ToString();
                        appDutyDataObjectDetails.uN = JWSchedulerDataObject.GetPersonName(duty.UserID, NameFormats.DisplayName);
                    }
                    else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                    {
                        appDutyDataObjectDetails.gID = duty.UserID.ToString();
                        appDutyDataObjectDetails.uN = JWSchedulerDataObject.GetFieldServiceGroupName(duty.UserID);
                    }
                    else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                    {
                        appDutyDataObjectDetails.gID = duty.UserID.ToString();
                        appDutyDataObjectDetails.uN = JWSchedulerDataObject.GetOtherGroupName(duty.UserID);
                    }
                    else if (duty.AssignTo == ScheduleAssignToTypes.Congregation)
                    {
                        appDutyDataObjectDetails.uN = JWSchedulerDataObject.Congregation.Name;
                    }

                    // Second User
                    if (HelperMethods.IsCleaningDuty(duty.Type) || HelperMethods.IsGardenCareDuty(duty.Type))
                    {
                        // The partner duty is the first duty in the full list whose type is the
                        // matching counterpart on the same calendar day. Only its name goes into
                        // u2N, and if none exists u2N is omitted.
                        Duty secondUserDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == HelperMethods.GetMatchingCleaningGardenDuty(duty.Type) && x.Date.Date == duty.Date.Date);

                        if (secondUserDuty != null)
                        {
                            if (secondUserDuty.AssignTo == ScheduleAssignToTypes.Person)
                            {
                                appDutyDataObjectDetails.u2N = JWSchedulerDataObject.GetPersonName(secondUserDuty.UserID, NameFormats.DisplayName);
                            }
                            else if (secondUserDuty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                            {
                                appDutyDataObjectDetails.u2N = JWSchedulerDataObject.GetFieldServiceGroupName(secondUserDuty.UserID);
                            }
                            else if (secondUserDuty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                            {
                                appDutyDataObjectDetails.u2N = JWSchedulerDataObject.GetOtherGroupName(secondUserDuty.UserID);
                            }
                            else if (secondUserDuty.AssignTo == ScheduleAssignToTypes.Congregation)
                            {
                                appDutyDataObjectDetails.u2N = JWSchedulerDataObject.Congregation.Name;
                            }
                        }
                    }

                    // Maintenance Task multible assignees
                    if (HelperMethods.IsMaintenanceDuty(duty.Type))
                    {
                        // Co-assignees of a maintenance task are the other duties for the same
                        // task on the same day. The current duty is excluded by ID so it is not
                        // listed twice.
                        var multileAssignDuties = JWSchedulerDataObject.DutiesList.Where(x => x.MaintenanceTaskID == duty.MaintenanceTaskID && x.ID != duty.ID && x.Date.Date == duty.Date.Date).ToList();
                        string secondUsers = "";

                        foreach (Duty secondUserDuty in multileAssignDuties)
                        {
                            if (secondUserDuty.AssignTo == ScheduleAssignToTypes.Person)
                            {
                                // Each name is followed by a newline. Congregation assignments
                                // have no case here, so they do not appear in the list.
                                secondUsers += JWSchedulerDataObject.GetPersonName(secondUserDuty.UserID, NameFormats.DisplayName) + Environment.NewLine;
                            }
                            else if (secondUserDuty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                            {
                                secondUsers += JWSchedulerDataObject.GetFieldServiceGroupName(secondUserDuty.UserID) + Environment.NewLine;
                            }
                            else if (secondUserDuty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                            {
                                secondUsers += JWSchedulerDataObject.GetOtherGroupName(secondUserDuty.UserID) + Environment.NewLine;
                            }
                        }

                        // Trailing CR and LF characters are trimmed from the end. For maintenance,
                        // u2N is therefore always present, and it is an empty string when there
                        // are no co-assignees.
                        appDutyDataObjectDetails.u2N = secondUsers.TrimEnd(new char[] { '\r', '\n' });
                    }

                    // The original entry is added before any weekend copy, so the copy always
                    // directly follows it in the list.
                    appDutyDataObject.Add(appDutyDataObjectDetails);

                    // Assign by week
                    if (assignedByWeekAddWeekend)
                    {
                        // With assignedByWeekAddWeekend set, a Monday standard duty is also
                        // published for the weekend meeting of that week.
                        if (duty.Date.DayOfWeek == DayOfWeek.Monday && HelperMethods.IsStandardDuty(duty.Type))
                        {
                            dynamic appDutyDataObjectDetails2 = new ExpandoObject();

                            // ExpandoObject implements IDictionary<string, object>, so every key
                            // and value is copied into the new entry. The copy keeps the same ID,
                            // assignee and name fields.
                            foreach (KeyValuePair<String, Object> item in (IDictionary<String, Object>)appDutyDataObjectDetails)
                            {
                                ((IDictionary<String, Object>)appDutyDataObjectDetails2).Add(item);
                            }

                            // dateTime is reused here because the original entry's d and eD are
                            // already written. Overwriting it only affects the copy.
                            dateTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(HelperMethods.GetNextWeekday(duty.Date, DayOfWeek.Saturday), JWSchedulerDataObject);

                            appDutyDataObjectDetails2.d = dateTime.ToString("yyyy-MM-dd HH':'mm':'ss");
                            // As with standard duties, the copy's end equals its start at the
                            // weekend meeting time.
                            appDutyDataObjectDetails2.eD = dateTime.ToString("yyyy-MM-dd HH':'mm':'ss");

                            appDutyDataObject.Add(appDutyDataObjectDetails2);
                        }
                    }
                }

                // Entries are serialized only after all duties have been processed, so one
                // encrypted string holds the whole list.
                string encryptionKey = personIDAssigned == "" ? JWSchedulerDataObject.AppCongregationDataKey : JWSchedulerDataObject.AppPersonDataKey(personIDAssigned);

                // The list is serialized with the class's jsonSettings, and the resulting JSON
                // text is passed to CompressEncryptData together with the chosen key.
                jsonObject = CompressEncryptData((JsonConvert.SerializeObject(appDutyDataObject, jsonSettings)), encryptionKey);
            }
            catch (Exception ex)
            {
                // Any failure, whether in a lookup, date construction or encryption, discards the
                // whole list. The error is logged and the method returns null instead of a partial
                // payload.
                LogWriter.WriteErrorLog("Error AppConnector() - CreateDutyObject: " + ex.ToString());
                jsonObject = null;
            }

            return jsonObject;
        }
        #endregion Duty
    }
}
