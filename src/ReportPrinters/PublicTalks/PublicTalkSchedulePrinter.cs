/*
 * Fills a Word template with a weekend public talk schedule for a range of months, then saves it
 * as Word, PDF, XPS or a PNG image through Spire.Doc. Both methods follow the same path: pick the
 * language group and its UI text, culture and outlines; list every Saturday in the range; for each
 * Saturday look up the talk, chairman, reader, custom, hospitality and away talk records; write
 * them into the document. SaveSchedule writes one table row per weekend and drops unused columns,
 * while SaveAlternateSchedule clones a template table for each weekend and drops unused rows.
 * Progress is reported through WaitingProgressPercent on the shared data object, and failures are
 * shown in a dialog on the UI thread.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    /// <summary>
    /// Holds only the shared data object and the language group of the current call, so one
    /// instance can be reused, but each save overwrites LanguageGroup before reading it.
    /// </summary>
    internal class PublicTalkSchedulePrinter
    {
        /// <summary>
        /// Source of assignments, duties, events, names, settings and UI text, and also the place
        /// where progress is reported back through WaitingProgressPercent.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Set at the start of each save call and read by every lookup inside it; an ID above zero
        /// marks a separate language group, otherwise congregation-wide values are used.
        /// </summary>
        private OtherGroup LanguageGroup;

        public PublicTalkSchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Builds the table-style schedule from the template at templateFilePath and writes it to
        /// outputFile; returns true when the document is written (or the format matches no branch)
        /// and false after an error dialog has been shown.
        /// </summary>
        public bool SaveSchedule(OtherGroup selectedLanguageGroup, Month startMonth, Month endMonth, bool showOutlineNumbers, bool includeHospitality, bool includeAwaySpeakers, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Prepare to catch any exceptions thrown in the background threads
            try
            {
                // A null selection falls back to the first midweek language group; if that list is
                // empty too, the ID check below throws and the method returns false from the
                // general catch.
                LanguageGroup = selectedLanguageGroup != null ? selectedLanguageGroup : JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();

                var languageUI = JWSchedulerDataObject.CongregationLanguageUI;
                var languageCultureInfo = JWSchedulerDataObject.CongregationLanguageCultureInfo;
                var languageOutlines = JWSchedulerDataObject.CongregationLanguageOutlines;
                // Only a group with a positive ID swaps in its own UI text, culture and outlines;
                // otherwise the congregation's values set just above stay in use.
                if (LanguageGroup.ID > 0)
                {
                    languageUI = LanguageGroup.LanguageUI;
                    languageCultureInfo = LanguageGroup.LanguageCultureInfo;
                    languageOutlines = LanguageGroup.LanguageOutlines;
                }

                // The title range is formatted with the group's culture so month names match the
                // report language.
                var monthRangeTitleString = HelperMethods.GetMonthRangeString(startMonth, endMonth, languageCultureInfo);

                // Load the template file
                Document printDocument = new Document();
                // The template must have at least two tables in its first section, and the
                // schedule table must have a header row and one prepared data row; the code below
                // indexes both directly.
                printDocument.LoadFromFile(templateFilePath);

                // Title
                if (LanguageGroup.ID > 0)
                {
                    // Each Replace call here is case sensitive and matches whole words only, so
                    // placeholders must appear in the template exactly as written.
                    printDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                }
                else
                {
                    printDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                }

                // Column headings come from the chosen language's UI text, but the reader and
                // custom headings come from the congregation schedule settings whatever the
                // language.
                printDocument.Replace("<REPORT_NAME>", languageUI.PublicTalkSchedule, true, true);
                printDocument.Replace("<DATE_RANGE>", monthRangeTitleString, true, true);
                printDocument.Replace("<DATE>", languageUI.Date, true, true);
                printDocument.Replace("<PUBLIC_TALK>", languageUI.PublicTalk, true, true);
                printDocument.Replace("<PUBLIC_SPEAKER>", languageUI.PublicSpeaker, true, true);
                printDocument.Replace("<CHAIRMAN>", languageUI.Chairman, true, true);
                printDocument.Replace("<READER>", JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader, true, true);
                printDocument.Replace("<CUSTOM1>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1, true, true);
                printDocument.Replace("<CUSTOM2>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2, true, true);
                printDocument.Replace("<HOSPITALITY>", languageUI.Hospitality, true, true);
                printDocument.Replace("<AWAY_SPEAKERS>", languageUI.AwaySpeakers, true, true);
                // The printed stamp uses the short date format, unlike the row dates, which use
                // Settings.DateFormat.
                printDocument.Replace("<PRINTED_DATE>", languageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                // Prepare the table
                Table scheduleTable = printDocument.Sections[0].Tables[1] as Table;
                // The first weekend fills the template's prepared row 1 so its formatting is kept;
                // later weekends append new rows.
                var isFirstRow = true;
                // Row 0 is the header and row 1 the prepared row, so the first appended row lands
                // at index 2.
                var rowIndex = 2;
                // These flags turn true as soon as any weekend in the range has a custom
                // assignment, so a custom column is kept for the whole table even if only one week
                // uses it.
                var includeCustom1 = false;
                var includeCustom2 = false;

                var weekendStart = startMonth.Date;
                // The day before the start date is passed so the search for the weekday begins one
                // day early; the result is the first weekend's Saturday.
                var firstFriday = HelperMethods.GetNextWeekday(weekendStart.AddDays(-1), DayOfWeek.Saturday);
                List<DateTime> saturdays = new List<DateTime>();
                // Steps a week at a time and stops before the date one month after endMonth.Date;
                // with an end month starting 1 April, the last Saturday taken falls before 1 May.
                for (DateTime day = firstFriday; day < endMonth.Date.AddMonths(1); day = day.AddDays(7))
                {
                    saturdays.Add(day);
                }

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each weekend adds an equal share of 100; with 9 Saturdays each step is about
                // 11.11, so the bar reaches about 100 after the last one.
                var stepIncrease = (double)100 / saturdays.Count();

                foreach (var date in saturdays)
                {
                    // Progress is raised before the weekend is processed, so the value shown is
                    // ahead of the work by one step.
                    JWSchedulerDataObject.WaitingProgressPercent += stepIncrease;


                    // The event for this weekend is looked up for the current language group and
                    // decides whether a talk title or an event name is shown.
                    var congregationEvent = HelperMethods.GetCongregationEventThisWeekend(
                        JWSchedulerDataObject,
                        date,
                        LanguageGroup.ID);

                    // Only the first matching record of each type is used; the date match ignores
                    // time of day and the record must belong to the current language group.
                    var publicTalkAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.LocalPublicTalk && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var chairmanAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.Chairman && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var watchtowerReaderAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.WatchtowerReader && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var custom1Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.Custom1 && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var custom2Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.Custom2 && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    // Hospitality duties are matched by date only, not by language group.
                    var hospitalityDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.DutyTypes.Hospitality && x.Date.Date == date.Date);
                    // Records that any weekend has a custom assignment, which later decides
                    // whether the custom column is removed from every row.
                    if (custom1Assignment != null) { includeCustom1 = true; }
                    if (custom2Assignment != null) { includeCustom2 = true; }
                    var publicTalkString = "";
                    var publicSpeakerString = "";
                    var hospitalityString = "";

                    // Away talks are matched by date and type only, so they come from every
                    // language group; the query runs again each time it is enumerated.
                    var awaySpeakerAssignments = JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.AwayPublicTalk);
                    var awaySpeakersString = "";

                    // With no talk assigned, an event other than a meeting day change shows its
                    // name in the talk cell, and the speaker cell stays empty.
                    if (publicTalkAssignment == null && congregationEvent != null && congregationEvent.Type != EventTypes.MeetingDayChange)
                    {
                        // Public talk is having a special event
                        publicTalkString = congregationEvent.Name;
                    }
                    else if (publicTalkAssignment != null)
                    {
                        // Public Talk
                        var outline = languageOutlines.FirstOrDefault(x => x.Number == publicTalkAssignment.OutlineNumber);
                        // A circuit overseer visit or a meeting day change still shows the talk
                        // title; any other event puts the event name in its place while the
                        // speaker is still listed.
                        if (congregationEvent == null || congregationEvent.Type == EventTypes.CircuitOverseer || congregationEvent.Type == EventTypes.MeetingDayChange)
                        {
                            // An outline found in the language's outline list wins over the name
                            // stored on the assignment.
                            if (outline != null)
                            {
                                // Show the outline number by name if exist
                                if (showOutlineNumbers)
                                {
                                    publicTalkString = outline.DisplayName;
                                }
                                else
                                {
                                    publicTalkString = outline.Title;
                                }
                            }
                            else if (!string.IsNullOrEmpty(publicTalkAssignment.OutlineName))
                            {
                                // Used when the outline number is not in the language's list, such
                                // as a talk not among the numbered outlines.
                                publicTalkString = publicTalkAssignment.OutlineName;
                            }
                        }
                        else
                        {
                            publicTalkString = congregationEvent.Name;
                        }

                        // Song

                        if (publicTalkAssignment.Song != 0 && publicTalkAssignment.Song.HasValue)
                        {
                            // Song is nullable; the check skips both null and 0, so a song of 45
                            // turns "Title" into "Title (Song 45)" using the translated label.
                            publicTalkString = publicTalkString + " (" + languageUI.Song + " " + publicTalkAssignment.Song + ")";
                        }

                        //Closing Song
                        if (congregationEvent != null && congregationEvent.Type == EventTypes.CircuitOverseer && !string.IsNullOrEmpty(congregationEvent.WeekendServiceTalkTheme))
                        {
                            // On a circuit overseer weekend the service talk theme and closing
                            // song go on a second line of the same cell.
                            publicTalkString = publicTalkString + Environment.NewLine + languageUI.ServiceTalk + ": " + congregationEvent.WeekendServiceTalkTheme + " (" + languageUI.ClosingSong + " " + congregationEvent.WeekendClosingSong + ")";
                        }


                        //Public Talk
                        if (publicTalkAssignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                        {
                            // A speaker from the home congregation is looked up by PersonID, while
                            // a visiting speaker is looked up by SpeakerID below.
                            var personName = JWSchedulerDataObject.GetPersonName(publicTalkAssignment.PersonID, nameFormat);
                            if (!string.IsNullOrEmpty(personName))
                            {
                                // The name and the congregation in brackets are split across two
                                // lines of the cell.
                                publicSpeakerString = personName + Environment.NewLine + "(" + JWSchedulerDataObject.Congregation.Name + ")";
                            }
                        }
                        else
                        {
                            // The assignment itself is passed along with the IDs, and the names
                            // come from these lookups; a blank name leaves the speaker cell empty.
                            var speakerName = JWSchedulerDataObject.GetPublicSpeakerName(publicTalkAssignment.SpeakerID, nameFormat, publicTalkAssignment);
                            if (!string.IsNullOrEmpty(speakerName))
                            {
                                publicSpeakerString = speakerName + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicTalkAssignment.PublicSpeakerCongregationID, publicTalkAssignment) + ")";
                            }
                        }

                        // Marks hospitality as not available when the speaker declined it; a
                        // hospitality duty found for the weekend overwrites this text below when
                        // hospitality is included.
                        if (!publicTalkAssignment.SpeakerAvailableHospitality)
                        {
                            hospitalityString = JWSchedulerDataObject.CongregationLanguageUI.NotAvailable;
                        }
                    }

                    // Date
                    var date2 = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date.Date, JWSchedulerDataObject, LanguageGroup, null, 0).ToString(JWSchedulerDataObject.Settings.DateFormat);

                    // Hospitality
                    if (hospitalityDuty != null && includeHospitality)
                    {
                        // Runs after the speaker check on purpose, so an assigned host name
                        // replaces the not available text.
                        hospitalityString = JWSchedulerDataObject.GetDutyUserName(hospitalityDuty);
                    }

                    #region Fill In Talk Data

                    // Writes into the existing first paragraph of each prepared cell so the
                    // template's fonts and spacing are reused.
                    if (isFirstRow)
                    {
                        // Date
                        scheduleTable.Rows[1].Cells[0].Paragraphs[0].Text = date2;

                        // Public Talk
                        scheduleTable.Rows[1].Cells[1].Paragraphs[0].Text = publicTalkString;

                        // Speaker
                        var speakerParagraph = scheduleTable.Rows[1].Cells[2].Paragraphs[0];
                        speakerParagraph.Text = publicSpeakerString;
                        // Person columns are centred in code, while the date and talk cells keep
                        // the template's alignment.
                        speakerParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;

                        // Chairman
                        if (chairmanAssignment != null)
                        {
                            var chairmanParagraph = scheduleTable.Rows[1].Cells[3].Paragraphs[0];
                            chairmanParagraph.Text = JWSchedulerDataObject.GetPersonName(chairmanAssignment.PersonID, nameFormat);
                            chairmanParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Watchtower Reader
                        if (watchtowerReaderAssignment != null)
                        {
                            var watchtowerReaderParagraph = scheduleTable.Rows[1].Cells[4].Paragraphs[0];
                            watchtowerReaderParagraph.Text = JWSchedulerDataObject.GetPersonName(watchtowerReaderAssignment.PersonID, nameFormat);
                            watchtowerReaderParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Custom 1
                        if (custom1Assignment != null)
                        {
                            var paragraph = scheduleTable.Rows[1].Cells[5].Paragraphs[0];
                            paragraph.Text = JWSchedulerDataObject.GetAssignmentPersonName(custom1Assignment);
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Custom 2
                        if (custom2Assignment != null)
                        {
                            var paragraph = scheduleTable.Rows[1].Cells[6].Paragraphs[0];
                            paragraph.Text = JWSchedulerDataObject.GetAssignmentPersonName(custom2Assignment);
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Hospitality
                        if (includeHospitality)
                        {
                            // Hospitality
                            var paragraph = scheduleTable.Rows[1].Cells[7].Paragraphs[0];
                            // Filled only when the hospitality column will survive; the column
                            // itself is removed after the loop when not included.
                            paragraph.Text = hospitalityString;
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Away Speakers
                        if (includeAwaySpeakers)
                        {

                            // Entries are joined as name, outline number, then the congregation
                            // and its meeting day and time in brackets on the next line.
                            foreach (var awaySpeakerAssignment in awaySpeakerAssignments)
                            {
                                // The last argument is true only when the away talk falls in next
                                // calendar year, and it is passed to the meeting day and time
                                // lookup.
                                awaySpeakersString += JWSchedulerDataObject.GetPersonName(awaySpeakerAssignment.PersonID, nameFormat) + " #" + awaySpeakerAssignment.OutlineNumber + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(awaySpeakerAssignment.OutgoingTalkCongregationID, awaySpeakerAssignment) + " " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(awaySpeakerAssignment.OutgoingTalkCongregationID, awaySpeakerAssignment.Date.Year == DateTime.Now.Year + 1) + ")";

                                // A line break goes between entries but not after the last; with
                                // two away talks the cell holds four lines.
                                if (awaySpeakerAssignment != awaySpeakerAssignments.Last())
                                {
                                    awaySpeakersString = awaySpeakersString + Environment.NewLine;
                                }
                            }

                            var paragraph = scheduleTable.Rows[1].Cells[8].Paragraphs[0];
                            paragraph.Text = awaySpeakersString;
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // After this, every later weekend takes the branch that appends a row.
                        isFirstRow = false;
                    }
                    else
                    {
                        // Date
                        scheduleTable.AddRow();
                        // New rows are given a fixed height of 29 and a new paragraph in each
                        // written cell, since appended cells start without the prepared row's
                        // text.
                        scheduleTable.Rows[rowIndex].Height = 29;
                        scheduleTable.Rows[rowIndex].Cells[0].AddParagraph().Text = date2;

                        // Public Talk
                        scheduleTable.Rows[rowIndex].Cells[1].AddParagraph().Text = publicTalkString;

                        // Speaker
                        var speakerParagraph = scheduleTable.Rows[rowIndex].Cells[2].AddParagraph();
                        speakerParagraph.Text = publicSpeakerString;
                        speakerParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;

                        // Chairman
                        if (chairmanAssignment != null)
                        {
                            var chairmanParagraph = scheduleTable.Rows[rowIndex].Cells[3].AddParagraph();
                            chairmanParagraph.Text = JWSchedulerDataObject.GetPersonName(chairmanAssignment.PersonID, nameFormat);
                            chairmanParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Watchtower Reader
                        if (watchtowerReaderAssignment != null)
                        {
                            var watchtowerReaderParagraph = scheduleTable.Rows[rowIndex].Cells[4].AddParagraph();
                            watchtowerReaderParagraph.Text = JWSchedulerDataObject.GetPersonName(watchtowerReaderAssignment.PersonID, nameFormat);
                            watchtowerReaderParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Custom 1
                        if (custom1Assignment != null)
                        {
                            var paragraph = scheduleTable.Rows[rowIndex].Cells[5].AddParagraph();
                            paragraph.Text = JWSchedulerDataObject.GetAssignmentPersonName(custom1Assignment);
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Custom 2
                        if (custom2Assignment != null)
                        {
                            var paragraph = scheduleTable.Rows[rowIndex].Cells[6].AddParagraph();
                            paragraph.Text = JWSchedulerDataObject.GetAssignmentPersonName(custom2Assignment);
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Hospitality
                        if (includeHospitality)
                        {
                            // Hospitality
                            var paragraph = scheduleTable.Rows[rowIndex].Cells[7].AddParagraph();
                            paragraph.Text = hospitalityString;
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Away Speakers
                        if (includeAwaySpeakers)
                        {

                            foreach (var awaySpeakerAssignment in awaySpeakerAssignments)
                            {
                                awaySpeakersString += JWSchedulerDataObject.GetPersonName(awaySpeakerAssignment.PersonID, nameFormat) + " #" + awaySpeakerAssignment.OutlineNumber + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(awaySpeakerAssignment.OutgoingTalkCongregationID, awaySpeakerAssignment) + " " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(awaySpeakerAssignment.OutgoingTalkCongregationID, awaySpeakerAssignment.Date.Year == DateTime.Now.Year + 1) + ")";

                                if (awaySpeakerAssignment != awaySpeakerAssignments.Last())
                                {
                                    awaySpeakersString = awaySpeakersString + Environment.NewLine;
                                }
                            }

                            var paragraph = scheduleTable.Rows[rowIndex].Cells[8].AddParagraph();
                            paragraph.Text = awaySpeakersString;
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }

                        // Moves to the index of the next appended row, keeping rowIndex equal to
                        // the count of rows so far.
                        rowIndex++;
                    }
                    #endregion
                }

                // Remove the Away Speakers if it is not included
                if (!includeAwaySpeakers)
                {
                    // Columns are removed from the highest index down, 8 first and 4 last, so each
                    // later RemoveAt still points at the column it means.
                    for (int i = 0; i < scheduleTable.Rows.Count; i++)
                    {
                        // Removal runs over every row, header included, so the table stays
                        // rectangular.
                        scheduleTable.Rows[i].Cells.RemoveAt(8);
                    }
                }

                // Remove the hospitality if it is not included
                if (!includeHospitality)
                {
                    for (int i = 0; i < scheduleTable.Rows.Count; i++)
                    {
                        scheduleTable.Rows[i].Cells.RemoveAt(7);
                    }
                }

                // Remove the custom 2 if it is not included
                if (!includeCustom2)
                {
                    for (int i = 0; i < scheduleTable.Rows.Count; i++)
                    {
                        scheduleTable.Rows[i].Cells.RemoveAt(6);
                    }
                }

                // Remove the custom 1 if it is not included
                if (!includeCustom1)
                {
                    for (int i = 0; i < scheduleTable.Rows.Count; i++)
                    {
                        scheduleTable.Rows[i].Cells.RemoveAt(5);
                    }
                }

                // Remove the watchtower reader if it is not included
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader))
                {
                    // The reader column is kept or dropped by whether a reader label is
                    // configured, not by whether any weekend has a reader assigned.
                    for (int i = 0; i < scheduleTable.Rows.Count; i++)
                    {
                        scheduleTable.Rows[i].Cells.RemoveAt(4);
                    }
                }


                // Any format value not matched here saves nothing, yet the method still closes the
                // document and returns true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    printDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    printDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    printDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only page index 0 is rendered, so an image export holds the first page of
                    // the schedule only.
                    printDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                // Closes the document once it has been saved.
                printDocument.Close();
                return true;
            }
            catch (IOException)
            {
                // The dialog is raised through the dispatcher so it opens on the UI thread even
                // when saving runs on a background thread.
                App.Current.Dispatcher.Invoke(() =>
                {
                    new JW_Scheduler.Views.OtherViews.CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose)
                    {
                        Owner = App.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                });

                return false;
            }
            catch (Exception ex)
            {
                // Building the trace with file info lets the dialog report where the failure was
                // reached.
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(ex, true);
                // The last frame of an exception's trace is this method, so the line points at the
                // call inside SaveSchedule that failed; it is 0 when no debug symbols are present.
                var line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();

                // The full exception text follows the line number in the crash dialog.
                App.Current.Dispatcher.Invoke(() =>
                {
                    new JW_Scheduler.Views.OtherViews.CustomErrorCrashView("SaveSchedule() - Line: " + line.ToString() + Environment.NewLine + ex.ToString())
                    {
                        Owner = App.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                });

                return false;
            }
        }

        /// <summary>
        /// Builds a card-style schedule in which each weekend gets its own copy of the template's
        /// first table, and unused role rows are dropped per weekend; returns true on save and
        /// false after the shared printing error handler runs.
        /// </summary>
        public bool SaveAlternateSchedule(OtherGroup selectedLanguageGroup, 
            Month startMonth, 
            Month endMonth, 
            bool showOutlineNumbers, 
            bool includeHospitality, 
            bool includeAwaySpeakers, 
            NameFormats nameFormat, 
            string templateFilePath, 
            string outputFile, 
            ReportFileFormats fileFormat)
        {
            // Prepare to catch any exceptions thrown in the background threads
            try
            {
                // Same fallback as SaveSchedule: a null selection uses the first midweek language
                // group, and an empty list leads to the catch and false.
                LanguageGroup = selectedLanguageGroup != null ? selectedLanguageGroup : JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();

                var languageUI = JWSchedulerDataObject.CongregationLanguageUI;
                var languageCultureInfo = JWSchedulerDataObject.CongregationLanguageCultureInfo;
                var languageOutlines = JWSchedulerDataObject.CongregationLanguageOutlines;
                if (LanguageGroup.ID > 0)
                {
                    // The group's language is resolved through the Languages list; when its code
                    // is not found the congregation's UI text, culture and outlines stay in use.
                    var language = JWSchedulerDataObject.Languages.FirstOrDefault(x => x.Code == LanguageGroup.LanguageCode);
                    if (language != null)
                    {
                        // The UI text is the third item returned by LoadProgramUI, and the culture
                        // is built from the language's culture code so dates and month names
                        // follow it.
                        languageUI = DataConnection.FileReader.LoadProgramUI(LanguageGroup.LanguageCode).Item3;
                        languageCultureInfo = new System.Globalization.CultureInfo(language.CultureInfoCode);
                        languageOutlines = DataConnection.FileReader.LoadOutlines(LanguageGroup.LanguageCode);
                    }
                }

                var monthRangeTitleString = HelperMethods.GetMonthRangeString(startMonth, endMonth, languageCultureInfo);

                // Load Template
                Document printDocument = new Document();
                printDocument.LoadFromFile(templateFilePath);

                // Title
                if (LanguageGroup.ID > 0)
                {
                    printDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                }
                else
                {
                    printDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                }

                printDocument.Replace("<REPORT_NAME>", languageUI.PublicTalkSchedule, true, true);
                printDocument.Replace("<DATE_RANGE>", monthRangeTitleString, true, true);
                printDocument.Replace("<PRINTED_DATE>", languageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                // The first table of the first section is the per-weekend template; it stays in
                // the document while copies are made and is removed after the loop.
                Table templateTable = printDocument.Sections[0].Tables[0] as Table;
                // Marks the first weekend so no spacer is added before its table.
                var isFirstTable = true;

                var weekendStart = startMonth.Date;
                var firstFriday = HelperMethods.GetNextWeekday(weekendStart.AddDays(-1), DayOfWeek.Saturday);
                List<DateTime> saturdays = new List<DateTime>();
                for (DateTime day = firstFriday; day < endMonth.Date.AddMonths(1); day = day.AddDays(7))
                {
                    saturdays.Add(day);
                }

                // A 6 point paragraph style is registered once and applied to the spacer
                // paragraphs between weekend tables.
                Spire.Doc.Documents.ParagraphStyle style = new ParagraphStyle(printDocument);
                style.Name = "FontStyle";
                style.CharacterFormat.FontSize = 6;
                printDocument.Styles.Add(style);

                // Progress is reset for this report; stepIncrease is worked out the same way as in
                // SaveSchedule, though this loop never adds it to WaitingProgressPercent.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                var stepIncrease = (double)100 / saturdays.Count();

                foreach (var date in saturdays)
                {
                    // Every weekend after the first gets a small spacer paragraph added to the
                    // section before its table is added.
                    if (isFirstTable)
                    {
                        isFirstTable = false;
                    }
                    else
                    {
                        // The spacer is added before the cloned table, so tables end up separated
                        // by one small paragraph each.
                        printDocument.Sections[0].AddParagraph().ApplyStyle(style.Name);
                    }

                    // Clone the template for this weekend
                    Table scheduleTable = templateTable.Clone();
                    // The cloned table is appended to the section and all placeholder replacements
                    // below act on this copy only, leaving the template untouched for later
                    // weekends.
                    printDocument.Sections[0].Tables.Add(scheduleTable);

                    // Labels are replaced per copy because each clone starts with the template's
                    // raw placeholders.
                    scheduleTable.Replace("<PUBLIC_SPEAKER>", languageUI.PublicSpeaker, true, true);
                    scheduleTable.Replace("<CHAIRMAN>", languageUI.Chairman, true, true);
                    // The reader label placeholder here contains a space, unlike the
                    // underscore-named member placeholders below, and must match the template
                    // exactly.
                    scheduleTable.Replace("<WATCHTOWER READER>", JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader, true, true);
                    scheduleTable.Replace("<CUSTOM1>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1, true, true);
                    scheduleTable.Replace("<CUSTOM2>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2, true, true);
                    scheduleTable.Replace("<HOSPITALITY>", languageUI.Hospitality, true, true);
                    scheduleTable.Replace("<AWAY_SPEAKERS>", languageUI.AwaySpeakers, true, true);

                    var publicTalkString = "";
                    var publicSpeakerString = "";
                    var chairmanString = "";
                    var wtReaderString = "";
                    var custom1String = "";
                    var custom2String = "";
                    var hospitalityString = "";
                    var awaySpeakersString = "";

                    var congregationEvent = HelperMethods.GetCongregationEventThisWeekend(
                        JWSchedulerDataObject,
                        date,
                        LanguageGroup.ID);

                    var publicTalkAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.LocalPublicTalk && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var chairmanAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.Chairman && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var watchtowerReaderAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.WatchtowerReader && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var custom1Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.Custom1 && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    var custom2Assignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.AssignmentTypes.Custom2 && x.Date.Date == date.Date && x.LanguageGroupID == LanguageGroup.ID);
                    // As in SaveSchedule, the hospitality duty is matched by date only, not by
                    // language group.
                    var hospitalityDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == JW_Scheduler.UI_Objects.Enums.DutyTypes.Hospitality && x.Date.Date == date.Date);


                    // Unlike SaveSchedule, an event also needs a non-null name before it replaces
                    // the talk title.
                    if(publicTalkAssignment == null && congregationEvent != null && congregationEvent.Name != null && congregationEvent.Type != EventTypes.MeetingDayChange)
                    {
                        // Public talk is having a special event
                        publicTalkString = congregationEvent.Name;
                    }
                    else if (publicTalkAssignment != null)
                    {
                        // Public Talk
                        var outline = languageOutlines.FirstOrDefault(x => x.Number == publicTalkAssignment.OutlineNumber);
                        if (congregationEvent == null || congregationEvent.Type == EventTypes.CircuitOverseer || congregationEvent.Type == EventTypes.MeetingDayChange)
                        {
                            if(outline != null)
                            {
                                // Show the outline number by name if exist
                                if (showOutlineNumbers)
                                {
                                    publicTalkString = outline.DisplayName;
                                }
                                else
                                {
                                    publicTalkString = outline.Title;
                                }
                            }
                            else if(!string.IsNullOrEmpty(publicTalkAssignment.OutlineName))
                            {
                                publicTalkString = publicTalkAssignment.OutlineName;
                            }
                        }
                        else if(congregationEvent.Type != EventTypes.MeetingDayChange)
                        {
                            publicTalkString = congregationEvent.Name;
                        }

                        // Song handling matches SaveSchedule: null and 0 are skipped, otherwise
                        // the translated song label and number are appended in brackets.
                        if (publicTalkAssignment.Song != 0 && publicTalkAssignment.Song.HasValue)
                        {
                            publicTalkString = publicTalkString + " (" + languageUI.Song + " " + publicTalkAssignment.Song + ")";
                        }

                        if(congregationEvent != null && congregationEvent.Type == EventTypes.CircuitOverseer && !string.IsNullOrEmpty(congregationEvent.WeekendServiceTalkTheme))
                        {
                            publicTalkString = publicTalkString + Environment.NewLine + languageUI.ServiceTalk + ": " + congregationEvent.WeekendServiceTalkTheme + " (" + languageUI.ClosingSong + " " + congregationEvent.WeekendClosingSong + ")";
                        }


                        //Public Talk
                        if (publicTalkAssignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                        {
                            // Home congregation speakers are named from PersonID, visitors from
                            // SpeakerID below.
                            var personName = JWSchedulerDataObject.GetPersonName(publicTalkAssignment.PersonID, nameFormat);
                            if (!string.IsNullOrEmpty(personName))
                            {
                                // The name and congregation stay on one line here, because each
                                // role has its own table row.
                                publicSpeakerString = personName + " (" + JWSchedulerDataObject.Congregation.Name + ")";
                            }
                        }
                        else
                        {
                            var speakerName = JWSchedulerDataObject.GetPublicSpeakerName(publicTalkAssignment.SpeakerID, nameFormat, publicTalkAssignment);
                            if (!string.IsNullOrEmpty(speakerName))
                            {
                                publicSpeakerString = speakerName + " (" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicTalkAssignment.PublicSpeakerCongregationID, publicTalkAssignment) + ")";
                            }
                        }

                        // This not available text is kept unless a hospitality duty is found and
                        // hospitality is included, in which case the host name replaces it below.
                        if(!publicTalkAssignment.SpeakerAvailableHospitality)
                        {
                            hospitalityString = JWSchedulerDataObject.CongregationLanguageUI.NotAvailable;
                        }
                    }

                    if (chairmanAssignment != null)
                    {
                        // Chairman
                        chairmanString = JWSchedulerDataObject.GetPersonName(chairmanAssignment.PersonID, nameFormat);
                    }

                    if (watchtowerReaderAssignment != null)
                    {
                        // Watchtower Reader
                        wtReaderString = JWSchedulerDataObject.GetPersonName(watchtowerReaderAssignment.PersonID, nameFormat); 
                    }

                    if (custom1Assignment != null)
                    {
                        // Custom 1
                        custom1String = JWSchedulerDataObject.GetAssignmentPersonName(custom1Assignment);
                    }

                    if (custom2Assignment != null)
                    {
                        // Custom 2
                        custom2String = JWSchedulerDataObject.GetAssignmentPersonName(custom2Assignment);
                    }

                    // The duty name replaces any not available text set from the talk assignment.
                    if (hospitalityDuty != null && includeHospitality)
                    {
                        // Hospitality
                        hospitalityString = JWSchedulerDataObject.GetDutyUserName(hospitalityDuty);
                    }


                    // Away talks are gathered only when included, matched by date and type across
                    // all language groups, and joined with a line break between entries but not
                    // after the last.
                    if (includeAwaySpeakers)
                    {
                        // Away Speakers
                        var awaySpeakerAssignments = JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == date.Date && x.Type == AssignmentTypes.AwayPublicTalk);
                        foreach (var awaySpeakerAssignment in awaySpeakerAssignments)
                        {
                            awaySpeakersString += JWSchedulerDataObject.GetPersonName(awaySpeakerAssignment.PersonID, nameFormat) + " #" + awaySpeakerAssignment.OutlineNumber + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(awaySpeakerAssignment.OutgoingTalkCongregationID, awaySpeakerAssignment) + " " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(awaySpeakerAssignment.OutgoingTalkCongregationID, awaySpeakerAssignment.Date.Year == DateTime.Now.Year + 1) + ")";

                            if(awaySpeakerAssignment != awaySpeakerAssignments.Last())
                            {
                                awaySpeakersString = awaySpeakersString + Environment.NewLine;
                            }
                        }
                    }



                    // The helper turns the Saturday into the weekend meeting date for this group,
                    // formatted with Settings.DateFormat.
                    var date2 = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date.Date, JWSchedulerDataObject, LanguageGroup, null, 0).ToString(JWSchedulerDataObject.Settings.DateFormat);

                    // Any event other than a circuit overseer visit replaces the meeting date with
                    // the event's own dates; StartDate must have a value or the call throws and
                    // the method returns false.
                    if (congregationEvent != null && congregationEvent.Type != EventTypes.CircuitOverseer)
                    {
                        // Add End Date of Congregation Event if exist
                        if (congregationEvent.EndDate != null)
                        {
                            // An event with an end date shows a range such as "start - end", both
                            // in Settings.DateFormat.
                            date2 = congregationEvent.StartDate.Value.ToString(JWSchedulerDataObject.Settings.DateFormat) + " - " + congregationEvent.EndDate.Value.ToString(JWSchedulerDataObject.Settings.DateFormat);
                        }
                        else
                        {
                            date2 = congregationEvent.StartDate.Value.ToString(JWSchedulerDataObject.Settings.DateFormat);
                        }
                    }

                    // Member placeholders are filled after all strings are built; empty strings
                    // leave blank text that the row checks below use.
                    scheduleTable.Replace("<DATE>", date2, true, true);
                    scheduleTable.Replace("<TITLE>", publicTalkString, true, true);
                    scheduleTable.Replace("<PUBLIC_SPEAKER_MEMBER>", publicSpeakerString, true, true);
                    scheduleTable.Replace("<CHAIRMAN_MEMBER>", chairmanString, true, true);
                    scheduleTable.Replace("<WATCHTOWER_READER_MEMBER>", wtReaderString, true, true);
                    scheduleTable.Replace("<CUSTOM1_MEMBER>", custom1String, true, true);
                    scheduleTable.Replace("<CUSTOM2_MEMBER>", custom2String, true, true);
                    scheduleTable.Replace("<HOSPITALITY_MEMBER>", hospitalityString, true, true);
                    scheduleTable.Replace("<AWAY_MEMBERS>", awaySpeakersString, true, true);

                    // Rows are removed from the highest index down, 7 to 1, so each RemoveAt still
                    // finds the row it means after earlier removals; row 0 always stays.
                    if (!includeAwaySpeakers)
                    {
                        scheduleTable.Rows.RemoveAt(7);
                    }

                    if (!includeHospitality)
                    {
                        scheduleTable.Rows.RemoveAt(6);
                    }

                    // Custom, reader, chairman and speaker rows are dropped when their text is
                    // empty for this weekend, so one weekend can have fewer rows than another.
                    if (custom2String == "")
                    {
                        scheduleTable.Rows.RemoveAt(5);
                    }

                    if (custom1String == "")
                    {
                        scheduleTable.Rows.RemoveAt(4);
                    }

                    if (wtReaderString == "")
                    {
                        scheduleTable.Rows.RemoveAt(3);
                    }

                    if (chairmanString == "")
                    {
                        scheduleTable.Rows.RemoveAt(2);
                    }

                    if (publicSpeakerString == "")
                    {
                        // An event weekend with no talk assignment leaves the speaker empty, so
                        // its card keeps only the date and title rows plus any roles present.
                        scheduleTable.Rows.RemoveAt(1);
                    }

                }

                // The template table is removed only after all copies are made, so it never
                // appears in the saved output.
                printDocument.Sections[0].Tables.Remove(templateTable);


                if (fileFormat == ReportFileFormats.Word)
                {
                    printDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    printDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    printDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // As in SaveSchedule, only the first page is rendered to the PNG.
                    printDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                printDocument.Close();
                return true;
            }
            catch (Exception ex)
            {
                // All exceptions, file access errors included, go to the shared handler with the
                // program UI text, and the method then reports failure by returning false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
