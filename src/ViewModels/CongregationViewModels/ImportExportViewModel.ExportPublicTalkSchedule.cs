/*
 * Builds a CSV of the weekend meeting schedule from about three years back to one year ahead, with
 * one row per week for each weekend-meeting language group, and writes it to the given file. For
 * each week it looks up that group's local public talk, chairman, Watchtower reader and two custom
 * assignments, plus the week's hospitality duty. Empty strings fill any slot with no assignment.
 * Rows are ExpandoObjects, so the Schedule column exists only when another group is flagged as a
 * language group.
 */
using Google.Cloud.Firestore;
using CsvHelper;
using MicroMvvm;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System.Globalization;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    public partial class ImportExportViewModel : ObservableObject
    {
        #region Private Methods

        /// <summary>
        /// Returns an empty string on success, a UI message when an IOException occurs, or the full
        /// exception text for any other failure.
        /// </summary>
        private string ProcessExportPublicTalkSchedule(string fileName)
        {
              try
            {
                // Evaluated once, so every row either has a Schedule field or none does.
                var foreignSpeakerGroup = JWSchedulerDataObject.OtherGroupsList.Any(x => x.IsLanguageGroup);

                var records = new List<dynamic>();

                // The loop adds seven days each time, so every date keeps startDate's weekday.
                // Spanning four years gives about 209 weeks, each producing one row per group. The
                // upper bound is re-read from DateTime.Now on every pass.
                DateTime startDate = HelperMethods.GetNextWeekday(DateTime.Now.AddYears(-3), DayOfWeek.Saturday);

                for (DateTime date = startDate; date <= DateTime.Now.AddYears(1); date = date.AddDays(7))
                {
                    var languageGroupsWeekendMeetings = JWSchedulerDataObject.LanguageGroupsWeekendMeeting;

                    foreach (var languageGroup in languageGroupsWeekendMeetings)
                    {
                        dynamic expandoObject = new ExpandoObject();
                        // The Date column shows the converted meeting date in the user's short
                        // date format, while the lookups below still match assignments against the
                        // loop's date.
                        expandoObject.Date = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date, JWSchedulerDataObject, languageGroup, null, 0).ToString(JWSchedulerDataObject.Settings.ShortDateFormat);

                        // FirstOrDefault exports only the first match if several talks share a
                        // date and group.
                        var assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.LocalPublicTalk && x.LanguageGroupID == languageGroup.ID);
                        if (assignment != null)
                        {
                            if (foreignSpeakerGroup)
                            {
                                // Group ID -2 is labelled with the congregation text; any other ID
                                // uses that group's name.
                                expandoObject.Schedule = languageGroup.ID == -2 ? JWSchedulerDataObject.CongregationLanguageUI.Congregation : JWSchedulerDataObject.GetOtherGroupName(assignment.LanguageGroupID);
                            }

                            expandoObject.Congregation = JWSchedulerDataObject.GetPublicSpeakerCongregationName(assignment.PublicSpeakerCongregationID, assignment);
                            // A speaker from this congregation is named by PersonID from the
                            // person list; a visiting speaker is named by SpeakerID through the
                            // public-speaker lookup.
                            expandoObject.PublicSpeaker = assignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID ? JWSchedulerDataObject.GetPersonName(assignment.PersonID, NameFormats.DisplayName, "", false) : JWSchedulerDataObject.GetPublicSpeakerName(assignment.SpeakerID, NameFormats.DisplayName, assignment);
                            expandoObject.OutlineNumber = assignment.OutlineNumber;
                            expandoObject.OutlineName = JWSchedulerDataObject.GetPublicTalkOutlineText(DateTime.MinValue, assignment, true, false);
                            expandoObject.Song = assignment.Song;
                            expandoObject.SpeakerConfirmed = assignment.SpeakerConfirmed;
                            expandoObject.AvailableForHospitality = assignment.SpeakerAvailableHospitality;
                            expandoObject.Notes = assignment.Notes;
                        }
                        else
                        {
                            // Blank values keep the same fields, in the same order, on rows
                            // without a talk, so the CSV columns stay aligned.
                            if (foreignSpeakerGroup)
                            {
                                expandoObject.Schedule = "";
                            }

                            expandoObject.Congregation = "";
                            expandoObject.PublicSpeaker = "";
                            expandoObject.OutlineNumber = "";
                            expandoObject.OutlineName = "";
                            expandoObject.Song = "";
                            expandoObject.SpeakerConfirmed = "";
                            expandoObject.AvailableForHospitality = "";
                            expandoObject.Notes = "";
                        }

                        // Despite the variable name, this looks up the Chairman assignment.
                        var watchtowerAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.Chairman && x.LanguageGroupID == languageGroup.ID);
                        if (watchtowerAssignment != null)
                        {
                            expandoObject.Chairman = JWSchedulerDataObject.GetPersonName(watchtowerAssignment.PersonID, NameFormats.DisplayName, "", false);
                        }
                        else
                        {
                            expandoObject.Chairman = "";
                        }

                        // Despite the variable name, this looks up the Watchtower reader
                        // assignment.
                        var publicWitnessingAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.WatchtowerReader && x.LanguageGroupID == languageGroup.ID);
                        if (publicWitnessingAssignment != null)
                        {
                            expandoObject.WatchtowerReader = JWSchedulerDataObject.GetPersonName(publicWitnessingAssignment.PersonID, NameFormats.DisplayName, "", false);
                        }
                        else
                        {
                            expandoObject.WatchtowerReader = "";
                        }

                        var customWeekendAssignment1 = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.Custom1 && x.LanguageGroupID == languageGroup.ID);

                        if (customWeekendAssignment1 != null)
                        {
                            expandoObject.CustomWeekendAssignment1 = JWSchedulerDataObject.GetPersonName(customWeekendAssignment1.PersonID, NameFormats.DisplayName, "", false);
                        }
                        else
                        {
                            expandoObject.CustomWeekendAssignment1 = "";
                        }

                        var customWeekendAssignment2 = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.Custom2 && x.LanguageGroupID == languageGroup.ID);

                        if (customWeekendAssignment2 != null)
                        {
                            expandoObject.CustomWeekendAssignment2 = JWSchedulerDataObject.GetPersonName(customWeekendAssignment2.PersonID, NameFormats.DisplayName, "", false);
                        }
                        else
                        {
                            expandoObject.CustomWeekendAssignment2 = "";
                        }

                        // The hospitality duty is matched by date only, not by group. It is
                        // written only on the group -2 row, so other groups' rows for the same
                        // week stay blank.
                        var duty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == date.Date && x.Type == DutyTypes.Hospitality);
                        if (duty != null && languageGroup.ID == -2)
                        {
                            expandoObject.Hospitality = JWSchedulerDataObject.GetDutyUserName(duty);
                        }
                        else
                        {
                            expandoObject.Hospitality = "";
                        }

                        records.Add(expandoObject);
                    }
                }

                // Passing false overwrites any existing file; Encoding.UTF8 writes a byte order
                // mark.
                using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
                using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture))
                {
                    // Rows come out grouped by week, then in the order of
                    // LanguageGroupsWeekendMeeting within each week. Dates are already strings, so
                    // the invariant culture does not change how they appear.
                    csv.WriteRecords(records);
                }

                return "";
            }
            catch (IOException)
            {
                // This catch also covers the target file being locked by another program. In that
                // case the localized prompt is returned instead of the exception text.
                return JWSchedulerDataObject.ProgramUI.FileCurrentlyOpenPleaseClose;
            }
            catch (Exception ex)
            {
                 // ToString includes the stack trace, so the caller receives the full diagnostic
                 // text.
                 return ex.ToString();
            }
           

          
        }

        #endregion Private Methods
    }
}
