/*
 * Builds one printable multi-week report from a Word template using Spire.Doc. For each selected
 * week, in date order, it appends a fresh copy of the template to one document. It then replaces
 * the angle-bracket placeholders in that copy with localized labels, midweek parts, weekend talks,
 * duties, cleaning, garden care and, optionally, field service meetings. Tables with nothing to
 * show are deleted as the week is filled, using a running table index that must only advance past
 * tables that are kept. Each assigned person met along the way is recorded as a "congregation
 * ID-person ID" key. The finished document is saved in the requested format and returned with that
 * key list and a success flag.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// Fills and saves the report for one set of weeks per call to SaveSchedule. The fields hold
    /// the state of the run in progress, and SaveSchedule resets them at its start, so an instance
    /// can be reused for later runs.
    /// </summary>
    internal class WeeklyOverviewPrinter
    {
        /// <summary>
        /// Source of every schedule list, setting, name lookup and UI text used below. The
        /// constructor sets it and nothing in this class replaces it afterwards.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// The document being built. It is reassigned when the first week's template is loaded, and
        /// every later week's template is appended to this same object before it is saved and
        /// closed.
        /// </summary>
        private Document templateDocument;
        /// <summary>
        /// Collects "congregation ID-person ID" keys for everyone who gets a part. Keys are
        /// appended as found and never deduplicated, so a person with two parts in the range
        /// appears twice.
        /// </summary>
        private List<string> personsWithPart;
        /// <summary>
        /// The group whose data is printed. Its ID decides which language resources are used, which
        /// schedules and assignments match, and which name appears in the header.
        /// </summary>
        private OtherGroup LanguageGroup;

        /// <summary>
        /// Only stores the shared data object. No document is created until SaveSchedule runs.
        /// </summary>
        public WeeklyOverviewPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns the success flag together with the collected person keys. On an exception the
        /// flag is false and the list holds whatever was gathered before the failure.
        /// includeFieldService decides whether the field service table is filled or deleted, and
        /// includeAddresses is only passed on to the field service schedule builder.
        /// </summary>
        public (bool success, List<string> personsWithPart) SaveSchedule(OtherGroup selectedLanguageGroup, List<Week> weeks, bool includeFieldService, bool includeAddresses, NameFormats nameFormat, Template template, string outputFile, ReportFileFormats fileFormat)
        {
            // A new list per call, so keys from an earlier run never leak into this one.
            personsWithPart = new List<string>();

            // A null selection falls back to the first midweek language group. Everything below
            // dereferences LanguageGroup, so the chosen value must not be null.
            LanguageGroup = selectedLanguageGroup ?? JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();

            ProgramUI congregationLanguageUI = JWSchedulerDataObject.CongregationLanguageUI;
            CultureInfo congregationLanguageCultureInfo = JWSchedulerDataObject.CongregationLanguageCultureInfo;
            List<Outline> congregationLanguageOutlines = JWSchedulerDataObject.CongregationLanguageOutlines;
            List<Song> congregationLanguageSongs = JWSchedulerDataObject.CongregationLanguageSongs;
            string congregationLanguageCode = JWSchedulerDataObject.Congregation.LanguageCode;

            // An ID above zero makes the whole report use the group's own UI text, culture, talk
            // outlines, song list and language code. Any other ID keeps the congregation's
            // defaults read just above.
            if (LanguageGroup.ID > 0)
            {
                congregationLanguageUI = LanguageGroup.LanguageUI;
                congregationLanguageCultureInfo = LanguageGroup.LanguageCultureInfo;
                congregationLanguageOutlines = LanguageGroup.LanguageOutlines;
                congregationLanguageCode = LanguageGroup.LanguageCode;
                congregationLanguageSongs = LanguageGroup.LanguageSongs;
            }

            // Sets how a part length is wrapped after its title. By default a theme "X" with
            // length 10 prints as "X (10 " plus the minutes abbreviation plus ")". For the two
            // codes tested here, the same part prints as "X: 10 " plus the abbreviation, with
            // nothing after it.
            string startChar = " (";
            string endChar = ")";
            if (congregationLanguageCode == "A" || congregationLanguageCode == "PR")
            {
                startChar = ": ";
                endChar = "";
            }

            // Progress restarts at zero and rises by an equal share per week. With 4 weeks each
            // step is 25, so the value reaches 100 after the last week.
            JWSchedulerDataObject.WaitingProgressPercent = 0;
            double percentComplete = 100.0 / weeks.Count();

            try
            {
                // A blank document so that templateDocument is never null. The first week replaces
                // it with the loaded template, and if the week list is empty the loop never runs
                // and this blank document is what gets saved.
                templateDocument = new Document();
                // A named blue, bold, left-aligned paragraph style. It is registered only on the
                // document loaded for the first week.
                ParagraphStyle s = new ParagraphStyle(templateDocument)
                {
                    Name = "textStyle"
                };
                s.CharacterFormat.FontSize = 14;
                s.CharacterFormat.Bold = true;
                s.CharacterFormat.TextColor = Color.Blue;
                s.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;

                // Index of the section that belongs to the current week. It stays 0 for the first
                // week and goes up by one for each appended template. The table edits below
                // address Sections[counter], so this only lines up while each template file adds
                // exactly one section.
                int counter = 0;

                // Weeks are processed by ascending date, so the report pages run chronologically
                // whatever order the caller passed them in.
                var sortedWeeks = weeks.OrderBy(x => x.Date);

                foreach(Week week in sortedWeeks)
                {
                    // Advanced at the start of each week, so the bar moves before that week's work
                    // rather than after it.
                    JWSchedulerDataObject.WaitingProgressPercent += percentComplete;
                    string currentTemplateFile = "";

                    // The midweek schedule for this week and group, compared by calendar date
                    // only. A null result means no midweek data: the midweek table is later
                    // deleted and its placeholders are left for the final tag cleanup.
                    CLMSchedule currentCLMSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.LanguageGroupID == LanguageGroup.ID);

                    // Only templates whose path contains "Shades" have one- and two-school
                    // variants, and a variant is only chosen when a midweek schedule exists. Every
                    // other case uses the template file the caller picked.
                    if (currentCLMSchedule != null && template.FilePath.Contains("Shades"))
                    {
                        if (currentCLMSchedule.SchoolsThisWeek == 2)
                        {
                            // For a two-school week, the variant with the same Type and Name and
                            // Multiple equal to 2 is used. If no such variant is registered, the
                            // caller's file is used instead.
                            currentTemplateFile = JWSchedulerDataObject.Templates.FirstOrDefault(x => x.Type == template.Type && x.Name == template.Name && x.Multiple == 2)?.FilePath ?? template.FilePath;
                        }
                        else
                        {
                            // Any other school count, including 1 or 3, takes the Multiple equal
                            // to 1 variant, again falling back to the caller's file.
                            currentTemplateFile = JWSchedulerDataObject.Templates.FirstOrDefault(x => x.Type == template.Type && x.Name == template.Name && x.Multiple == 1)?.FilePath ?? template.FilePath;
                        }
                    }
                    else
                    {
                        // Non-"Shades" templates, or weeks without a midweek schedule, always use
                        // the file the caller passed.
                        currentTemplateFile = template.FilePath;
                    }

                    //copy template 
                    if (week == sortedWeeks.First())
                    {
                        // The first week loads the template as the document itself, so its section
                        // becomes section 0. The shared style is added here because this is the
                        // document that will be saved.
                        templateDocument = new Document();
                        templateDocument.LoadFromFile(currentTemplateFile);
                        templateDocument.Styles.Add(s);
                    }
                    else
                    {
                        // Later weeks append the template's content to the end of the same
                        // document. counter is then increased so that Sections[counter] points at
                        // the section just added.
                        templateDocument.InsertTextFromFile(currentTemplateFile, FileFormat.Docx);
                        counter++;
                    }

                    // Restarts at 1 for every week. It is the index, inside this week's section,
                    // of the next table to be kept or deleted. After a deletion the following
                    // table slides into the same index, so the index only moves on when a table is
                    // kept; every delete-or-keep step below depends on this.
                    int tableCount = 1;

                    // Replace works on the whole document, but it only touches this week's copy:
                    // earlier weeks had all their leftover tags stripped at the end of their loop
                    // pass. The two true flags make the match case-sensitive and whole-word.
                    templateDocument.Replace("<REPORT_NAME>", congregationLanguageUI.WeeklyOverview, true, true);

                    // For a language group with a positive ID, the header shows the group's name
                    // instead of the congregation's.
                    if (LanguageGroup.ID > 0)
                    {
                        templateDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                    }
                    else
                    {
                        templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    }

                    // The printed date uses the settings' short date pattern with the current
                    // thread culture, not the report language's culture.
                    templateDocument.Replace("<PRINTED_DATE>", congregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                    //Week date
                    string weekDateText = "";

                    if (!string.IsNullOrEmpty(weekDateText))
                    {
                        weekDateText = HelperMethods.GetDateRangeString(
                                                week.Date,
                                                week.Date.AddDays(6),
                                                JWSchedulerDataObject.Settings.DateRangeFormat,
                                                congregationLanguageCultureInfo,
                                                false, false)
                                                + Environment.NewLine + weekDateText;
                    }
                    else
                    {
                        // The date range spans from week.Date to six days later. The code treats
                        // week.Date as the Monday of the week: AddDays(5) serves as Saturday and
                        // AddDays(6) as Sunday further down.
                        weekDateText = HelperMethods.GetDateRangeString(
                                                week.Date,
                                                week.Date.AddDays(6),
                                                JWSchedulerDataObject.Settings.DateRangeFormat,
                                                congregationLanguageCultureInfo,
                                                false, false);
                    }

                    // Events for this week and group. These drive both the text under the date and
                    // the changes to meeting times and talks below.
                    List<CongregationEvent> currentCongregationEvents = JWSchedulerDataObject.GetCongregationEventsThisWeek(week.Date, LanguageGroup.ID);

                    // Only the first event of each of these two types is used. The first one
                    // changes meeting days and talks; the second one moves one of the two
                    // meetings.
                    CongregationEvent currentCongregationEventCircuitOversee = currentCongregationEvents.FirstOrDefault(x => x.Type == EventTypes.CircuitOverseer);
                    CongregationEvent currentCongregationEventChangeDay = currentCongregationEvents.FirstOrDefault(x => x.Type == EventTypes.MeetingDayChange);

                    string currentCongregationEventsText = "";

                    // Each event type is looked up by index in the localized event-type names, so
                    // the UI list must hold an entry for every index that EventTypeToIndex can
                    // return.
                    foreach (CongregationEvent ce in currentCongregationEvents)
                    {
                        currentCongregationEventsText += congregationLanguageUI.EventTypes[HelperMethods.EventTypeToIndex(ce.Type)] + ", ";
                    }

                    // Removes the trailing separator. With two events, "A, B, " becomes "A, B,"
                    // after the spaces are trimmed and then "A, B". With no events the text stays
                    // empty.
                    currentCongregationEventsText = currentCongregationEventsText.TrimEnd(' ').TrimEnd(',');

                    // Event names go on their own line below the date range only when there is at
                    // least one event.
                    if (!string.IsNullOrEmpty(currentCongregationEventsText))
                    {
                        weekDateText += Environment.NewLine + currentCongregationEventsText;
                    }

                    // The week cell gets the date range and, if any, the event line.
                    templateDocument.Replace("<WEEK>", weekDateText, true, true);

                    // Everything up to the else at the end of this block fills the midweek table,
                    // which is table 1 of this week's section.
                    if (currentCLMSchedule != null)
                    {
                        int schoolsThisWeek = currentCLMSchedule.SchoolsThisWeek;

                        // Starts from the usual meeting time derived from the week's Monday and
                        // the group. The two branches below may then move it.
                        DateTime startingTime = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(week.Date, JWSchedulerDataObject, LanguageGroup, 0); ;

                        // In a week with this event the meeting is printed on Tuesday, at the
                        // usual hour and minute. If the usual meeting is Thursday at 19:00, the
                        // report shows Tuesday at 19:00.
                        if (currentCongregationEventCircuitOversee != null)
                        {
                            startingTime = new DateTime(week.Date.AddDays(1).Year, week.Date.AddDays(1).Month, week.Date.AddDays(1).Day, startingTime.Hour, startingTime.Minute, 0);
                        }
                        else if (currentCongregationEventChangeDay != null)
                        {
                            // A day-change event replaces the midweek time only when its start
                            // date is not a weekend date. A weekend start is handled for the
                            // weekend meeting instead, so one such event moves exactly one of the
                            // two meetings.
                            if (!HelperMethods.IsWeekendDate(currentCongregationEventChangeDay.StartDate.Value))
                            {
                                startingTime = currentCongregationEventChangeDay.StartDate.Value;
                            }
                        }

                        templateDocument.Replace("<MIDWEEK_MEETING>", congregationLanguageUI.MidweekMeeting, true, true);
                        // Time first, then the localized weekday name, a comma and the date, all
                        // formatted with the report language's culture. Example shape: "19:00
                        // Thursday, " followed by the date in the configured pattern.
                        templateDocument.Replace("<MIDWEEK_MEETING_DAY_TIME>", startingTime.ToString(JWSchedulerDataObject.Settings.TimeFormat, congregationLanguageCultureInfo) + " " + startingTime.ToString("dddd, " + JWSchedulerDataObject.Settings.DateFormat, congregationLanguageCultureInfo), true, true);
                        templateDocument.Replace("<CHAIRMAN>", congregationLanguageUI.Chairman, true, true);
                        templateDocument.Replace("<PRAYER>", congregationLanguageUI.Prayer, true, true);
                        templateDocument.Replace("<OPENING_PRAYER>", congregationLanguageUI.OpeningPrayer, true, true);
                        templateDocument.Replace("<CLOSING_PRAYER>", congregationLanguageUI.ClosingPrayer, true, true);
                        templateDocument.Replace("<MAIN_HALL>", congregationLanguageUI.MainHall, true, true);
                        templateDocument.Replace("<TREASURES_FROM_GODS_WORD>", congregationLanguageUI.TreasuresFromGodsWord, true, true);
                        templateDocument.Replace("<APPLY_YOURSELF_TO_THE_FIELD_MINISTRY>", congregationLanguageUI.ApplyYourselfToTheFieldMinistry, true, true);
                        templateDocument.Replace("<LIVING_AS_CHRISTIANS>", congregationLanguageUI.LivingAsChristians, true, true);

                        templateDocument.Replace("<OPENING_COMMENTS>", congregationLanguageUI.OpeningCommentsCLM, true, true);
                        templateDocument.Replace("<REVIEW>", congregationLanguageUI.S140ReviewText, true, true);
                        templateDocument.Replace("<AUX_COUNSELOR_SHORT>", congregationLanguageUI.AuxiliaryClassroomCounselorShort, true, true);

                        // Each song line is the localized "Song" label, a space, and the number
                        // and title from the song list of the report language.
                        templateDocument.Replace("<SONG1>", congregationLanguageUI.Song + " " + JWSchedulerDataObject.GetSongAndTitle(currentCLMSchedule.Song1, congregationLanguageSongs), true, true);
                        templateDocument.Replace("<SONG2>", congregationLanguageUI.Song + " " + JWSchedulerDataObject.GetSongAndTitle(currentCLMSchedule.Song2, congregationLanguageSongs), true, true);
                        templateDocument.Replace("<SONG3>", congregationLanguageUI.Song + " " + JWSchedulerDataObject.GetSongAndTitle(currentCLMSchedule.Song3, congregationLanguageSongs), true, true);

                        // Part lengths come from the schedule. A length of 10 gives "Theme (10
                        // min)" with the default separators, where "min" stands for the localized
                        // abbreviation.
                        templateDocument.Replace("<TREASURES_THEME>", currentCLMSchedule.TreasuresTalkTheme + startChar + currentCLMSchedule.TreasuresTalkLength + " " + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                        // The numbers "2." and "3." are fixed text. The template must not number
                        // these rows itself, or the numbers would be doubled.
                        templateDocument.Replace("<DIGGING_FOR_SPIRITUAL_GEMS>", "2. " + congregationLanguageUI.DiggingForSpiritualGemsShort + ": " + currentCLMSchedule.SpiritualGemsDescription + startChar + currentCLMSchedule.SpiritualGemsLength + " " + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                        templateDocument.Replace("<READING>", "3. " + congregationLanguageUI.BibleReading, true, true);
                        
                        // Titles are looked up for the four apply parts of this date and group.
                        // They are compared as blank-or-not below.
                        string Apply1Title = JWSchedulerDataObject.GetCLMPartTitle(currentCLMSchedule.Date, PartTypes.Apply1, LanguageGroup.ID);
                        string Apply2Title = JWSchedulerDataObject.GetCLMPartTitle(currentCLMSchedule.Date, PartTypes.Apply2, LanguageGroup.ID);
                        string Apply3Title = JWSchedulerDataObject.GetCLMPartTitle(currentCLMSchedule.Date, PartTypes.Apply3, LanguageGroup.ID);
                        string Apply4Title = JWSchedulerDataObject.GetCLMPartTitle(currentCLMSchedule.Date, PartTypes.Apply4, LanguageGroup.ID);

                        // A blank title leaves its placeholder untouched here. The tag-stripping
                        // regex at the end of the loop then removes it, so the cell prints empty.
                        if(!string.IsNullOrWhiteSpace(Apply1Title))
                        {
                            templateDocument.Replace("<AP1>", Apply1Title, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(Apply2Title))
                        {
                            templateDocument.Replace("<AP2>", Apply2Title, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(Apply3Title))
                        {
                            templateDocument.Replace("<AP3>", Apply3Title, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(Apply4Title))
                        {
                            templateDocument.Replace("<AP4>", Apply4Title, true, true);
                        }

                        // In a week with this event, the study cell shows the stored description
                        // with a fixed length of 30, and the conductor/reader label is cleared.
                        if (currentCongregationEventCircuitOversee != null)
                        {
                            templateDocument.Replace("<CBS>", currentCLMSchedule.CBSDescription + startChar + "30" + congregationLanguageUI.SPACECHAR + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                            templateDocument.Replace("<COND_READ>", "", true, true);
                        }
                        else
                        {
                            // Normal weeks print the part number, a dot, the localized label and
                            // the stored length. The space before the minutes abbreviation comes
                            // from the UI text's SPACECHAR rather than a literal space.
                            templateDocument.Replace("<CBS>", currentCLMSchedule.CBSPartNumber + ". " + congregationLanguageUI.CongregationBibleStudy + startChar + currentCLMSchedule.CBSLength + congregationLanguageUI.SPACECHAR + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                            templateDocument.Replace("<COND_READ>", congregationLanguageUI.Conductor + "/" + congregationLanguageUI.Reader, true, true);
                        }

                        // A part of the local-needs type takes its title from the local needs
                        // lookup instead of the stored theme. The same rule applies to all three
                        // parts.
                        string LP1 = currentCLMSchedule.Living1Theme;
                        if (currentCLMSchedule.Living1Type == (int)LivingTypes.LocalNeeds)
                        {
                            LP1 = JWSchedulerDataObject.GetLocalNeedsTitle(currentCLMSchedule, PartTypes.Living1);
                        }

                        string LP2 = currentCLMSchedule.Living2Theme;
                        if (currentCLMSchedule.Living2Type == (int)LivingTypes.LocalNeeds)
                        {
                            LP2 = JWSchedulerDataObject.GetLocalNeedsTitle(currentCLMSchedule, PartTypes.Living2);
                        }

                        string LP3 = currentCLMSchedule.Living3Theme;
                        if (currentCLMSchedule.Living3Type == (int)LivingTypes.LocalNeeds)
                        {
                            LP3 = JWSchedulerDataObject.GetLocalNeedsTitle(currentCLMSchedule, PartTypes.Living3);
                        }

                        // A blank third title deletes row 15 of the midweek table, and a blank
                        // second title then deletes row 14. Removing the higher index first keeps
                        // row 14 pointing at the same row it pointed at before. Reversing the two
                        // steps would delete the wrong row.
                        if (!string.IsNullOrWhiteSpace(LP3))
                        {
                            templateDocument.Replace("<LP3>", LP3 + startChar + currentCLMSchedule.Living3Length + " " + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                        }
                        else
                        {
                            if (currentTemplateFile.Contains("Shades"))
                            {
                                templateDocument.Sections[counter].Tables[tableCount].Rows.RemoveAt(15);
                            }
                            else
                            {
                                templateDocument.Sections[counter].Tables[tableCount].Rows.RemoveAt(15);
                            }
                        }
                        // Same rule for the second part. Row 14 is still its original row because
                        // only row 15, which comes after it, may have been removed.
                        if (!string.IsNullOrWhiteSpace(LP2))
                        {
                            templateDocument.Replace("<LP2>", LP2 + startChar + currentCLMSchedule.Living2Length + " " + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                        }
                        else
                        {
                            if (currentTemplateFile.Contains("Shades"))
                            {
                                templateDocument.Sections[counter].Tables[tableCount].Rows.RemoveAt(14);
                            }
                            else
                            {
                                templateDocument.Sections[counter].Tables[tableCount].Rows.RemoveAt(14);
                            }
                        }
                        // The first part's row is never deleted, even when its title is blank; its
                        // placeholder is simply left for the final tag cleanup.
                        if (!string.IsNullOrWhiteSpace(LP1))
                        {
                            templateDocument.Replace("<LP1>", LP1 + startChar + currentCLMSchedule.Living1Length + " " + congregationLanguageUI.MinutesAbbreviation + endChar, true, true);
                        }

                        // As with the living parts, row 11 is removed before row 10, so the second
                        // removal still hits its intended row. Both removals come after rows 14
                        // and 15, whose indexes would otherwise have shifted.
                        if (currentCLMSchedule.Apply4Type == (int)ApplyPartTypes.None)
                        {
                            templateDocument.Sections[counter].Tables[tableCount].Rows.RemoveAt(11);
                        }

                        // Runs after the row 11 step, so row 10 is unaffected by it.
                        if (currentCLMSchedule.Apply3Type == (int)ApplyPartTypes.None)
                        {
                            templateDocument.Sections[counter].Tables[tableCount].Rows.RemoveAt(10);
                        }

                        // All single parts use school 1. A returned ID of 0 means nobody is
                        // assigned, and every check below treats it that way.
                        int chairmanPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Chairman, 1, LanguageGroup.ID);
                        int openingPrayerPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.OpeningPrayer, 1, LanguageGroup.ID);
                        int closingPrayerPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.ClosingPrayer, 1, LanguageGroup.ID);
                        int treasuresTalkPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.TreasuresTalk, 1, LanguageGroup.ID);
                        int spiritualGemsTalkPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.SpiritualGems, 1, LanguageGroup.ID);

                        int living1PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Living1, 1, LanguageGroup.ID);
                        int living2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Living2, 1, LanguageGroup.ID);
                        int living3PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Living3, 1, LanguageGroup.ID);
                        int CBSPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.CBS, 1, LanguageGroup.ID);
                        int CBSReaderPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.CBSReader, 1, LanguageGroup.ID);

                        // Each filled part writes the formatted name into its tag and records the
                        // congregation ID, a hyphen and the person ID. A person with ID 45 in
                        // congregation C becomes "C-45". Unassigned parts keep their tag until the
                        // end-of-loop cleanup.
                        if (chairmanPersonID != 0)
                        {
                            templateDocument.Replace("<CHAIRMAN_MEM>", JWSchedulerDataObject.GetPersonName(chairmanPersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + chairmanPersonID);
                        }
                        if (openingPrayerPersonID != 0)
                        {
                            templateDocument.Replace("<OPENINGPRAYER>", JWSchedulerDataObject.GetPersonName(openingPrayerPersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + openingPrayerPersonID);
                        }
                        if (closingPrayerPersonID != 0)
                        {
                            templateDocument.Replace("<CLOSINGPRAYER>", JWSchedulerDataObject.GetPersonName(closingPrayerPersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + closingPrayerPersonID);
                        }

                        if (treasuresTalkPersonID != 0)
                        {
                            templateDocument.Replace("<TREASURES_MEM>", JWSchedulerDataObject.GetPersonName(treasuresTalkPersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + treasuresTalkPersonID);
                        }
                        if (spiritualGemsTalkPersonID != 0)
                        {
                            templateDocument.Replace("<GEMS_MEM>", JWSchedulerDataObject.GetPersonName(spiritualGemsTalkPersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + spiritualGemsTalkPersonID);
                        }

                        if (living1PersonID != 0)
                        {
                            templateDocument.Replace("<LP1_MEM>", JWSchedulerDataObject.GetPersonName(living1PersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + living1PersonID);
                        }
                        if (living2PersonID != 0)
                        {
                            templateDocument.Replace("<LP2_MEM>", JWSchedulerDataObject.GetPersonName(living2PersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + living2PersonID);
                        }
                        if (living3PersonID != 0)
                        {
                            templateDocument.Replace("<LP3_MEM>", JWSchedulerDataObject.GetPersonName(living3PersonID, nameFormat, "", false), true, true);
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + living3PersonID);
                        }

                        // With this event, the conductor and reader labels and names are blanked.
                        // The study cell shows the localized abbreviation, a colon and the name
                        // stored on the schedule, and no person key is recorded for it.
                        if (currentCongregationEventCircuitOversee != null)
                        {
                            templateDocument.Replace("<CONDUCTOR>", "", true, true);
                            templateDocument.Replace("<CBS_READER>", "", true, true);

                            templateDocument.Replace("<CBS_MEM>", congregationLanguageUI.CircuitOverseerAbbreviation + ": " + currentCLMSchedule.COName, true, true);
                            templateDocument.Replace("<CBS_READER_MEM>", "", true, true);
                        }
                        else
                        {
                            templateDocument.Replace("<CONDUCTOR>", congregationLanguageUI.Conductor, true, true);
                            templateDocument.Replace("<CBS_READER>", congregationLanguageUI.Reader, true, true);

                            // In normal weeks the conductor and reader names are filled only when
                            // assigned, and each one adds a person key.
                            if (CBSPersonID != 0)
                            {
                                templateDocument.Replace("<CBS_MEM>", JWSchedulerDataObject.GetPersonName(CBSPersonID, nameFormat, "", false), true, true);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + CBSPersonID);
                            }
                            if (CBSReaderPersonID != 0)
                            {
                                templateDocument.Replace("<CBS_READER_MEM>", JWSchedulerDataObject.GetPersonName(CBSReaderPersonID, nameFormat, "", false), true, true);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + CBSReaderPersonID);
                            }
                        }

                        // One pass per school. School 1 exists in every week, while higher numbers
                        // only appear when the schedule says so. Tags built in this loop carry the
                        // school number, so each pass only fills its own column.
                        for (int i = 1; i <= schoolsThisWeek; i++)
                        {
                            int auxClassCounselorPersonID = 0;
                            // The auxiliary counselor is only looked up for school 2. With nobody
                            // assigned, its label, classroom and name tags are all blanked so that
                            // the column header also disappears.
                            if (i == 2)
                            {
                                auxClassCounselorPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, i, LanguageGroup.ID);

                                if (auxClassCounselorPersonID != 0)
                                {
                                    templateDocument.Replace("<AUX_COUNSELOR>", congregationLanguageUI.AuxiliaryClassroomCounselor, true, true);
                                    templateDocument.Replace("<AUX_CLASS>", congregationLanguageUI.AuxiliaryClassroom, true, true);
                                    
                                    string personAssignedName = JWSchedulerDataObject.GetPersonName(auxClassCounselorPersonID, nameFormat, "", false);

                                    templateDocument.Replace("<AUX_MEM>", personAssignedName, true, true);
                                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + auxClassCounselorPersonID);
                                }
                                else
                                {
                                    templateDocument.Replace("<AUX_COUNSELOR>", "", true, true);
                                    templateDocument.Replace("<AUX_CLASS>", "", true, true);
                                    templateDocument.Replace("<AUX_MEM>", "", true, true);
                                }

                            }
                            else if (i == 3)
                            {
                                auxClassCounselorPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.CBSReader, i, LanguageGroup.ID);
                            }

                          

                            int readingPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.BibleReading, i, LanguageGroup?.ID ?? -2);
                            int apply1PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply1, i, LanguageGroup?.ID ?? -2);
                            int apply1AssPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply1Assistant, i, LanguageGroup?.ID ?? -2);
                            int apply2PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply2, i, LanguageGroup?.ID ?? -2);
                            int apply2AssPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply2Assistant, i, LanguageGroup?.ID ?? -2);
                            int apply3PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply3, i, LanguageGroup?.ID ?? -2);
                            int apply3AssPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply3Assistant, i, LanguageGroup?.ID ?? -2);
                            int apply4PersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply4, i, LanguageGroup?.ID ?? -2);
                            int apply4AssPersonID = JWSchedulerDataObject.GetCLMAssignmentPersonID(currentCLMSchedule.Date, PartTypes.Apply4Assistant, i, LanguageGroup?.ID ?? -2);

                           
                            if (readingPersonID != 0)
                            {
                                templateDocument.Replace("<BRS" + i.ToString() + "_MEM>", JWSchedulerDataObject.GetPersonName(readingPersonID, nameFormat, "", false), true, true);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + readingPersonID);
                            }
                            if (readingPersonID != 0)
                            {
                                templateDocument.Replace("<BRS" + i.ToString() + "_MEM>", JWSchedulerDataObject.GetPersonName(readingPersonID, nameFormat, "", false), true, true);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + readingPersonID);
                            }

                            // Each apply part prints as "Student" or "Student & Assistant". An
                            // assistant is only looked up and recorded when the main person is
                            // assigned.
                            string AITM1PersonName = "";
                            string AITM2PersonName = "";
                            string AITM3PersonName = "";
                            string AITM4PersonName = "";

                            // An assistant ID is ignored when the main person is 0. This keeps the
                            // cell from starting with " & ".
                            if (apply1PersonID != 0)
                            {
                                AITM1PersonName = JWSchedulerDataObject.GetPersonName(apply1PersonID, nameFormat, "", false);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply1PersonID);

                                if (apply1AssPersonID != 0)
                                {
                                    AITM1PersonName += " & " + JWSchedulerDataObject.GetPersonName(apply1AssPersonID, nameFormat, "", false);
                                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply1AssPersonID);
                                }                                   
                            }
                                
                            if (apply2PersonID != 0)
                            {
                                AITM2PersonName = JWSchedulerDataObject.GetPersonName(apply2PersonID, nameFormat, "", false);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply2PersonID);

                                if (apply2AssPersonID != 0)
                                {
                                    AITM2PersonName += " & " + JWSchedulerDataObject.GetPersonName(apply2AssPersonID, nameFormat, "", false);
                                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply2AssPersonID);
                                }
                            }
                                
                            if (apply3PersonID != 0)
                            {
                                AITM3PersonName = JWSchedulerDataObject.GetPersonName(apply3PersonID, nameFormat, "", false);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply3PersonID);

                                if (apply3AssPersonID != 0)
                                {
                                    AITM3PersonName += " & " + JWSchedulerDataObject.GetPersonName(apply3AssPersonID, nameFormat, "", false);
                                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply3AssPersonID);
                                }
                            }
                                
                            if (apply4PersonID != 0)
                            {
                                AITM4PersonName = JWSchedulerDataObject.GetPersonName(apply4PersonID, nameFormat, "", false);
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply4PersonID);

                                if (apply4AssPersonID != 0)
                                {
                                    AITM4PersonName += " & " + JWSchedulerDataObject.GetPersonName(apply4AssPersonID, nameFormat, "", false);
                                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + apply4AssPersonID);
                                }
                            }

                            // Blank names still replace their tags, unlike most other parts. For
                            // school 2 these tags are "<AP1S2_MEM>" through "<AP4S2_MEM>".
                            templateDocument.Replace("<AP1S" + i.ToString() + "_MEM>", AITM1PersonName, true, true);
                            templateDocument.Replace("<AP2S" + i.ToString() + "_MEM>", AITM2PersonName, true, true);
                            templateDocument.Replace("<AP3S" + i.ToString() + "_MEM>", AITM3PersonName, true, true);
                            templateDocument.Replace("<AP4S" + i.ToString() + "_MEM>", AITM4PersonName, true, true);
                                
                        }

                        // The returned list is indexed 0 to 16 below. It must hold at least 17
                        // times, or the indexing throws and the whole report fails.
                        List<DateTime> midweekMeetingTimings = HelperMethods.GetMidweekMeetingTimings(JWSchedulerDataObject, currentCLMSchedule, LanguageGroup, currentCongregationEventCircuitOversee);

                        // Tags TA to TK take entries 0 to 10 in order, each formatted with the
                        // short time pattern.
                        templateDocument.Replace("<TA>", midweekMeetingTimings[0].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TB>", midweekMeetingTimings[1].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TC>", midweekMeetingTimings[2].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TD>", midweekMeetingTimings[3].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TE>", midweekMeetingTimings[4].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TF>", midweekMeetingTimings[5].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TG>", midweekMeetingTimings[6].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TH>", midweekMeetingTimings[7].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TI>", midweekMeetingTimings[8].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TJ>", midweekMeetingTimings[9].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TK>", midweekMeetingTimings[10].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                        // The times for the second and third living parts are printed only when
                        // those parts have a length. Otherwise the tags are left to the
                        // end-of-loop cleanup.
                        if (currentCLMSchedule.Living2Length != 0)
                        {
                            templateDocument.Replace("<TL>", midweekMeetingTimings[11].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        }
                        if (currentCLMSchedule.Living3Length != 0)
                        {
                            templateDocument.Replace("<TM>", midweekMeetingTimings[12].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        }

                        // The remaining tags take entries 13 to 15, and TX takes entry 16.
                        templateDocument.Replace("<TN>", midweekMeetingTimings[13].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TO>", midweekMeetingTimings[14].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                        templateDocument.Replace("<TP>", midweekMeetingTimings[15].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                        templateDocument.Replace("<TX>", midweekMeetingTimings[16].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                        // The midweek table was kept, so the index moves to the next table, the
                        // midweek duties table.
                        tableCount++;
                    }
                    else
                    {
                        // Without a midweek schedule the midweek table is deleted. The next table
                        // slides into index 1 and tableCount stays where it is.
                        templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                    }

                    // A value of 0 means duties are assigned by week: only the weekend heading
                    // receives the general "Duties" label, and the midweek duties table is deleted
                    // further down. Any other value labels the midweek and weekend headings
                    // separately.
                    if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0)
                    {
                        templateDocument.Replace("<WEEKEND_DUTIES>", congregationLanguageUI.Duties, true, true);
                    }
                    else
                    {
                        templateDocument.Replace("<MIDWEEK_DUTIES>", congregationLanguageUI.MidweekDuties, true, true);
                        templateDocument.Replace("<WEEKEND_DUTIES>", congregationLanguageUI.WeekendDuties, true, true);
                    }

                    // The nine duty row titles come from the congregation settings. They are
                    // replaced even when blank, so unused rows print with empty titles.
                    templateDocument.Replace("<DUTY1>", JWSchedulerDataObject.CongregationSchedule.Duty1Name, true, true);
                    templateDocument.Replace("<DUTY2>", JWSchedulerDataObject.CongregationSchedule.Duty2Name, true, true);
                    templateDocument.Replace("<DUTY3>", JWSchedulerDataObject.CongregationSchedule.Duty3Name, true, true);
                    templateDocument.Replace("<DUTY4>", JWSchedulerDataObject.CongregationSchedule.Duty4Name, true, true);
                    templateDocument.Replace("<DUTY5>", JWSchedulerDataObject.CongregationSchedule.Duty5Name, true, true);
                    templateDocument.Replace("<DUTY6>", JWSchedulerDataObject.CongregationSchedule.Duty6Name, true, true);
                    templateDocument.Replace("<DUTY7>", JWSchedulerDataObject.CongregationSchedule.Duty7Name, true, true);
                    templateDocument.Replace("<DUTY8>", JWSchedulerDataObject.CongregationSchedule.Duty8Name, true, true);
                    templateDocument.Replace("<DUTY9>", JWSchedulerDataObject.CongregationSchedule.Duty9Name, true, true);

                    // Assigning cleaning by week follows the same pattern as duties. Only the
                    // weekend heading gets the general label, and the midweek cleaning table is
                    // removed below.
                    if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                    {
                        templateDocument.Replace("<WEEKEND_CLEANING>", congregationLanguageUI.Cleaning, true, true);
                    }
                    else
                    {
                        templateDocument.Replace("<MIDWEEK_CLEANING>", congregationLanguageUI.MidweekCleaning, true, true);
                        templateDocument.Replace("<WEEKEND_CLEANING>", congregationLanguageUI.WeekendCleaning, true, true);
                    }

                    templateDocument.Replace("<CLEANING_TYPE1>", JWSchedulerDataObject.CongregationSchedule.CleaningType1, true, true);
                    templateDocument.Replace("<CLEANING_TYPE2>", JWSchedulerDataObject.CongregationSchedule.CleaningType2, true, true);
                    templateDocument.Replace("<CLEANING_TYPE3>", JWSchedulerDataObject.CongregationSchedule.CleaningType3, true, true);
                    templateDocument.Replace("<CLEANING_TYPE4>", JWSchedulerDataObject.CongregationSchedule.CleaningType4, true, true);

                    // Builds this week's midweek duties and cleaning assignees. This object feeds
                    // the midweek duty and cleaning tables, and it also feeds the weekend tables
                    // whenever duties or cleaning are assigned by week. It is created even when
                    // there is no midweek schedule.
                    LifeAndMinistryMeetingSchedule currentlifeAndMinistryMeetingSchedule = new LifeAndMinistryMeetingSchedule(JWSchedulerDataObject);
                    currentlifeAndMinistryMeetingSchedule.CreateSchedule(currentCLMSchedule, null, JWSchedulerDataObject.LocalNeedsList.ToList());
                    
                    // tableCount now points at the midweek duties table. When duties are assigned
                    // by week it is deleted, so the next table takes its index.
                    if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0)
                    {
                        templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                    }
                    else
                    {
                        // Duty IDs are strings here, so blank means unassigned. Each filled ID
                        // adds a person key.
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty1P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty1P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty1P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty1P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty2P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty2P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty2P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty2P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty3P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty3P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty3P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty3P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P3ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P3ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P4ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P4ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty5P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty5P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty5P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty5P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty6P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty6P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty6P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty6P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty7P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty7P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty7P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty7P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty8P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty8P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty8P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty8P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty9P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty9P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty9P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty9P2ID);
                        }

                        // The names of one duty are joined with " & ". Two people give "A & B",
                        // and a blank second name leaves just "A".
                        string duty1Name = currentlifeAndMinistryMeetingSchedule.Duty1P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty1P2Name))
                        {
                            duty1Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty1P2Name;
                        }
                        string duty2Name = currentlifeAndMinistryMeetingSchedule.Duty2P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty2P2Name))
                        {
                            duty2Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty2P2Name;
                        }
                        string duty3Name = currentlifeAndMinistryMeetingSchedule.Duty3P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty3P2Name))
                        {
                            duty3Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty3P2Name;
                        }
                        // Duty 4 alone can have up to four people, giving "A & B & C & D" when all
                        // are set.
                        string duty4Name = currentlifeAndMinistryMeetingSchedule.Duty4P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P2Name))
                        {
                            duty4Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty4P2Name;
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P3Name))
                        {
                            duty4Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty4P3Name;
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P4Name))
                        {
                            duty4Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty4P4Name;
                        }
                        string duty5Name = currentlifeAndMinistryMeetingSchedule.Duty5P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty5P2Name))
                        {
                            duty5Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty5P2Name;
                        }
                        string duty6Name = currentlifeAndMinistryMeetingSchedule.Duty6P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty6P2Name))
                        {
                            duty6Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty6P2Name;
                        }
                        string duty7Name = currentlifeAndMinistryMeetingSchedule.Duty7P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty7P2Name))
                        {
                            duty7Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty7P2Name;
                        }
                        string duty8Name = currentlifeAndMinistryMeetingSchedule.Duty8P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty8P2Name))
                        {
                            duty8Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty8P2Name;
                        }
                        string duty9Name = currentlifeAndMinistryMeetingSchedule.Duty9P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty9P2Name))
                        {
                            duty9Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty9P2Name;
                        }

                        // Blank joined names leave their tags for the end-of-loop cleanup instead
                        // of writing empty text.
                        if (!string.IsNullOrWhiteSpace(duty1Name))
                        {
                            templateDocument.Replace("<DUTY1_CLM_NAMES>", duty1Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty2Name))
                        {
                            templateDocument.Replace("<DUTY2_CLM_NAMES>", duty2Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty3Name))
                        {
                            templateDocument.Replace("<DUTY3_CLM_NAMES>", duty3Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty4Name))
                        {
                            templateDocument.Replace("<DUTY4_CLM_NAMES>", duty4Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty5Name))
                        {
                            templateDocument.Replace("<DUTY5_CLM_NAMES>", duty5Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty6Name))
                        {
                            templateDocument.Replace("<DUTY6_CLM_NAMES>", duty6Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty7Name))
                        {
                            templateDocument.Replace("<DUTY7_CLM_NAMES>", duty7Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty8Name))
                        {
                            templateDocument.Replace("<DUTY8_CLM_NAMES>", duty8Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty9Name))
                        {
                            templateDocument.Replace("<DUTY9_CLM_NAMES>", duty9Name, true, true);
                        }

                        // The table is deleted only when all nine configured duty titles are
                        // blank, whatever the assignee names are. If any title is set, the table
                        // stays and the index moves past it.
                        if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                        {
                            templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                        }
                        else
                        {
                            tableCount++;
                        }
                    }

                    // tableCount now points at the midweek cleaning table, which is deleted when
                    // cleaning is assigned by week.
                    if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                    {
                        templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                    }
                    else
                    {
                        // Each cleaning type joins its first and second assignee with " & ", the
                        // same way duties are joined.
                        string weekDayCleaningType1u1 = currentlifeAndMinistryMeetingSchedule.CleaningType1U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType1U2Name))
                        {
                            weekDayCleaningType1u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType1U2Name;
                        }
                        string weekDayCleaningType2u1 = currentlifeAndMinistryMeetingSchedule.CleaningType2U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType2U2Name))
                        {
                            weekDayCleaningType2u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType2U2Name;
                        }
                        string weekDayCleaningType3u1 = currentlifeAndMinistryMeetingSchedule.CleaningType3U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType3U2Name))
                        {
                            weekDayCleaningType3u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType3U2Name;
                        }
                        string weekDayCleaningType4u1 = currentlifeAndMinistryMeetingSchedule.CleaningType4U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType4U2Name))
                        {
                            weekDayCleaningType4u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType4U2Name;
                        }

                        if (!string.IsNullOrWhiteSpace(weekDayCleaningType1u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE1_MW_NAMES>", weekDayCleaningType1u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(weekDayCleaningType2u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE2_MW_NAMES>", weekDayCleaningType2u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(weekDayCleaningType3u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE3_MW_NAMES>", weekDayCleaningType3u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(weekDayCleaningType4u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE4_MW_NAMES>", weekDayCleaningType4u1, true, true);
                        }

                        // Unlike duties, this table is kept or dropped based on the assignee
                        // names, not on the configured type titles.
                        if (string.IsNullOrWhiteSpace(weekDayCleaningType1u1)
                            && string.IsNullOrWhiteSpace(weekDayCleaningType2u1)
                            && string.IsNullOrWhiteSpace(weekDayCleaningType3u1)
                            && string.IsNullOrWhiteSpace(weekDayCleaningType4u1))
                        {
                            templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                        }
                        else
                        {
                            tableCount++;
                        }
                    }

                    // The next Saturday from the week's date is used to build the weekend duty and
                    // cleaning assignees.
                    DateTime nextSaturday = HelperMethods.GetNextWeekday(week.Date, DayOfWeek.Saturday);

                    WeekendMeetingScheduleDutiesAppObject currentWeekendMeetingScheduleDutiesAppObject = new WeekendMeetingScheduleDutiesAppObject();
                    // The false flag is passed through unchanged. This object's names are only
                    // used in the branches where duties or cleaning are not assigned by week.
                    currentWeekendMeetingScheduleDutiesAppObject.CreateSchedule(JWSchedulerDataObject, nextSaturday, LanguageGroup, false);

                    // Monday plus five days. This date is the key for every weekend assignment
                    // lookup below.
                    DateTime weekendSaturdayDate = week.Date.AddDays(5);

                    // The usual weekend meeting time for that Saturday and group. The change-day
                    // event may replace it just below.
                    DateTime weekendTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(weekendSaturdayDate, JWSchedulerDataObject, LanguageGroup, null, 0);

                    // The counterpart of the midweek check: only an event starting on a weekend
                    // date moves the weekend meeting, and it replaces the time with the event's
                    // full start date and time.
                    if (currentCongregationEventChangeDay != null)
                    {
                        if (HelperMethods.IsWeekendDate(currentCongregationEventChangeDay.StartDate.Value))
                        {
                            weekendTime = currentCongregationEventChangeDay.StartDate.Value;
                        }
                    }

                    // Same layout as the midweek line: time, localized weekday, comma and date,
                    // all in the report language's culture.
                    templateDocument.Replace("<WEEKEND_MEETING_DAY_TIME>", weekendTime.ToString(JWSchedulerDataObject.Settings.TimeFormat, congregationLanguageCultureInfo) + " " + weekendTime.ToString("dddd, " + JWSchedulerDataObject.Settings.DateFormat, congregationLanguageCultureInfo), true, true);
                    // Uses the short date pattern with the current thread culture, like the
                    // printed date in the header.
                    templateDocument.Replace("<WEEKEND_DATE>", weekendTime.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);
                    templateDocument.Replace("<WEEKEND_MEETING>", congregationLanguageUI.WeekendMeeting, true, true);
                    templateDocument.Replace("<PUBLIC_TALK>", congregationLanguageUI.PublicTalk, true, true);
                    templateDocument.Replace("<PUBLIC_SPEAKER>", congregationLanguageUI.PublicSpeaker, true, true);
                    // If the midweek block already ran, its <CHAIRMAN> tags are gone. This call
                    // then only fills tags that are still in the week's copy.
                    templateDocument.Replace("<CHAIRMAN>", congregationLanguageUI.Chairman, true, true);
                    // The reader label is a custom text from the congregation settings, not a UI
                    // translation.
                    templateDocument.Replace("<WT_READER>", JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader, true, true);

                    // Weekend assignments are matched by type, by the Saturday's calendar date and
                    // by language group. When several match, the first one in the list wins.
                    Assignment publicTalkAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == AssignmentTypes.LocalPublicTalk
                                        && x.Date.Date == weekendSaturdayDate.Date && x.LanguageGroupID == LanguageGroup.ID);

                    Assignment chairmanAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == AssignmentTypes.Chairman
                                        && x.Date.Date == weekendSaturdayDate.Date && x.LanguageGroupID == LanguageGroup.ID);

                    Assignment wtReaderAssignment = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == AssignmentTypes.WatchtowerReader
                                        && x.Date.Date == weekendSaturdayDate.Date && x.LanguageGroupID == LanguageGroup.ID);

                    // Hospitality is matched by date only, without the language group filter used
                    // for the other weekend assignments.
                    Duty hospitalityDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Hospitality
                                        && x.Date.Date == weekendSaturdayDate.Date);

                    Assignment customLocalAssignment1 = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == AssignmentTypes.Custom1
                                        && x.Date.Date == weekendSaturdayDate.Date && x.LanguageGroupID == LanguageGroup.ID);

                    Assignment customLocalAssignment2 = JWSchedulerDataObject.AssignmentsList.FirstOrDefault(x => x.Type == AssignmentTypes.Custom2
                                        && x.Date.Date == weekendSaturdayDate.Date && x.LanguageGroupID == LanguageGroup.ID);

                    // The speaker's key uses the speaker's own congregation ID, not the local one.
                    // It is only recorded when that ID is present.
                    if (publicTalkAssignment != null && !string.IsNullOrWhiteSpace(publicTalkAssignment.PublicSpeakerCongregationID))
                    {
                        // With congregation D and person 7 this records "D-7".
                        personsWithPart.Add(publicTalkAssignment.PublicSpeakerCongregationID + "-" + publicTalkAssignment.PersonID);
                    }
                    if (chairmanAssignment != null)
                    {
                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + chairmanAssignment.PersonID);
                    }
                    if (wtReaderAssignment != null)
                    {
                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + wtReaderAssignment.PersonID);
                    }
                    if (hospitalityDuty != null && hospitalityDuty.AssignTo == ScheduleAssignToTypes.Person)
                    {
                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + hospitalityDuty.UserID);
                    }
                    if (customLocalAssignment1 != null)
                    {
                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + customLocalAssignment1.PersonID);
                    }
                    if (customLocalAssignment2 != null)
                    {
                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + customLocalAssignment2.PersonID);
                    }

                    string publicTalkName = "";
                    string publicSpeakerName = "";
                    string chairmanName = "";
                    string readerName = "";
                    // These three names come from helpers that take the duty or assignment itself.
                    // A missing match gives whatever those helpers return; the blank checks
                    // further down decide whether anything is printed.
                    string hospitalityName = JWSchedulerDataObject.GetDutyUserName(hospitalityDuty);
                    string customLocalName1 = JWSchedulerDataObject.GetAssignmentPersonName(customLocalAssignment1);
                    string customLocalName2 = JWSchedulerDataObject.GetAssignmentPersonName(customLocalAssignment2);

                    string awayOutText = "";

                    // The talk title and speaker line are built only when a public talk is
                    // scheduled for that Saturday.
                    if (publicTalkAssignment != null)
                    {
                        // The outline with the same number in the report language gives the title.
                        // When there is none, the title stored on the assignment is used.
                        Outline outline = congregationLanguageOutlines.FirstOrDefault(x => x.Number == publicTalkAssignment.OutlineNumber);

                        if (outline != null)
                        {
                            publicTalkName = outline.Title;
                        }
                        else
                        {
                            publicTalkName = publicTalkAssignment.OutlineName;
                        }

                        // In a week with this event, the title gains " | ", the localized final
                        // talk label, a colon and the event's theme. The speaker line shows the
                        // visiting name, with the localized overseer label in brackets on the next
                        // line.
                        if (currentCongregationEventCircuitOversee != null)
                        {
                            publicTalkName = publicTalkName + " | " + congregationLanguageUI.FinalTalk + ": " + currentCongregationEventCircuitOversee.WeekendServiceTalkTheme;
                            publicSpeakerName = publicTalkAssignment.VisitingSpeakerName + Environment.NewLine + "(" + congregationLanguageUI.CircuitOverseer + ")";
                        }
                        else if (publicTalkAssignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                        {
                            publicSpeakerName = JWSchedulerDataObject.GetPersonName(0, nameFormat, publicTalkAssignment.SpeakerID, false) + Environment.NewLine + "(" + JWSchedulerDataObject.Congregation.Name + ")";
                        }
                        else
                        {
                            // A speaker from another congregation is looked up through the public
                            // speaker helpers, and that congregation's name goes in brackets.
                            publicSpeakerName = JWSchedulerDataObject.GetPublicSpeakerName(publicTalkAssignment.SpeakerID, nameFormat, publicTalkAssignment) + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(publicTalkAssignment.PublicSpeakerCongregationID, publicTalkAssignment) + ")";
                        }

                        // A song is appended only when it has a value other than 0, for example
                        // "Title (Song 12)" using the localized label.
                        if (publicTalkAssignment.Song != 0 && publicTalkAssignment.Song.HasValue)
                        {
                            publicTalkName = publicTalkName + " (" + congregationLanguageUI.Song + " " + publicTalkAssignment.Song + ")";
                        }
                    }

                    if (chairmanAssignment != null)
                    {
                        chairmanName = JWSchedulerDataObject.GetPersonName(chairmanAssignment.PersonID, nameFormat, "", false);
                    }

                    if (wtReaderAssignment != null)
                    {
                        readerName = JWSchedulerDataObject.GetPersonName(wtReaderAssignment.PersonID, nameFormat, "", false);
                    }

                    // Lists talks given away on that Saturday by this congregation's speakers at
                    // other congregations. Each one adds a local person key.
                    List<Assignment> awayOut = JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date == weekendSaturdayDate.Date && x.Type == AssignmentTypes.AwayPublicTalk && x.OutgoingTalkCongregationID != JWSchedulerDataObject.Congregation.ID).ToList();

                    // Entries are separated by a line break. Two talks give "Name1", newline,
                    // "(Cong1)", newline, "Name2", newline, "(Cong2)", with no trailing break.
                    foreach (Assignment away in awayOut)
                    {
                        awayOutText += JWSchedulerDataObject.GetPersonName(away.PersonID, nameFormat, "", false) + Environment.NewLine + "(" + JWSchedulerDataObject.GetPublicSpeakerCongregationName(away.OutgoingTalkCongregationID, away) + ")";

                        if (away != awayOut.Last())
                        {
                            awayOutText += Environment.NewLine;
                        }

                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + away.PersonID);
                    }

                    if (publicTalkName != null)
                    {
                        templateDocument.Replace("<PUBLIC_TALK_WEEKEND>", publicTalkName, true, true);
                    }
                    if (publicSpeakerName != null)
                    {
                        templateDocument.Replace("<PUBLIC_SPEAKER_WEEKEND>", publicSpeakerName, true, true);
                    }
                    if (chairmanName != null)
                    {
                        templateDocument.Replace("<CHAIRMAN_WEEKEND>", chairmanName, true, true);
                    }
                    if (readerName != null)
                    {
                        templateDocument.Replace("<READER_WEEKEND>", readerName, true, true);
                    }

                    // The label and the name are written only when there is a name. Otherwise both
                    // tags are stripped at the end of the loop and the row is left empty.
                    if (!string.IsNullOrWhiteSpace(hospitalityName))
                    {
                        templateDocument.Replace("<HOSPITALITY>", congregationLanguageUI.Hospitality, true, true);
                        templateDocument.Replace("<HOSPITALITY_WEEKEND>", hospitalityName, true, true);
                    }

                    // The two custom rows follow the same rule: the row label comes from the
                    // congregation's custom setting and is only written together with a name.
                    if (!string.IsNullOrWhiteSpace(customLocalName1))
                    {
                        templateDocument.Replace("<WEEKEND_CUSTOM1_NAME>", customLocalName1, true, true);
                        templateDocument.Replace("<WEEKEND_CUSTOM1>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal1, true, true);
                    }

                    if (!string.IsNullOrWhiteSpace(customLocalName2))
                    {
                        templateDocument.Replace("<WEEKEND_CUSTOM2_NAME>", customLocalName2, true, true);
                        templateDocument.Replace("<WEEKEND_CUSTOM2>", JWSchedulerDataObject.CongregationSchedule.CustomPublicTalksLocal2, true, true);
                    }

                    // With no away talks, both the label and the list are left to the end-of-loop
                    // cleanup.
                    if (!string.IsNullOrWhiteSpace(awayOutText))
                    {
                        templateDocument.Replace("<AWAY_WEEKEND>", awayOutText, true, true);
                        templateDocument.Replace("<AWAY>", congregationLanguageUI.Away, true, true);
                    }

                    // The weekend table is never deleted, so the index always moves past it to the
                    // weekend duties table.
                    tableCount++;

                    // When duties are assigned by week, the weekend duties table shows the
                    // week-level assignees from the midweek object. Their IDs are recorded here,
                    // because the midweek duties branch above only recorded them when duties were
                    // not assigned by week.
                    if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0)
                    {
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty1P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty1P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty1P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty1P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty2P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty2P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty2P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty2P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty3P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty3P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty3P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty3P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P3ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P3ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P4ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty4P4ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty5P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty5P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty5P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty5P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty6P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty6P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty6P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty6P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty7P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty7P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty7P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty7P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty8P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty8P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty8P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty8P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty9P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty9P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty9P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.Duty9P2ID);
                        }

                        // Joined the same way as in the midweek table: "A & B", and up to four
                        // names for duty 4.
                        string duty1Name = currentlifeAndMinistryMeetingSchedule.Duty1P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty1P2Name))
                        {
                            duty1Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty1P2Name;
                        }
                        string duty2Name = currentlifeAndMinistryMeetingSchedule.Duty2P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty2P2Name))
                        {
                            duty2Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty2P2Name;
                        }
                        string duty3Name = currentlifeAndMinistryMeetingSchedule.Duty3P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty3P2Name))
                        {
                            duty3Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty3P2Name;
                        }
                        string duty4Name = currentlifeAndMinistryMeetingSchedule.Duty4P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P2Name))
                        {
                            duty4Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty4P2Name;
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P3Name))
                        {
                            duty4Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty4P3Name;
                        }
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty4P4Name))
                        {
                            duty4Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty4P4Name;
                        }
                        string duty5Name = currentlifeAndMinistryMeetingSchedule.Duty5P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty5P2Name))
                        {
                            duty5Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty5P2Name;
                        }
                        string duty6Name = currentlifeAndMinistryMeetingSchedule.Duty6P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty6P2Name))
                        {
                            duty6Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty6P2Name;
                        }
                        string duty7Name = currentlifeAndMinistryMeetingSchedule.Duty7P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty7P2Name))
                        {
                            duty7Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty7P2Name;
                        }
                        string duty8Name = currentlifeAndMinistryMeetingSchedule.Duty8P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty8P2Name))
                        {
                            duty8Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty8P2Name;
                        }
                        string duty9Name = currentlifeAndMinistryMeetingSchedule.Duty9P1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.Duty9P2Name))
                        {
                            duty9Name += " & " + currentlifeAndMinistryMeetingSchedule.Duty9P2Name;
                        }

                        if (!string.IsNullOrWhiteSpace(duty1Name))
                        {
                            templateDocument.Replace("<DUTY1_WE_NAMES>", duty1Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty2Name))
                        {
                            templateDocument.Replace("<DUTY2_WE_NAMES>", duty2Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty3Name))
                        {
                            templateDocument.Replace("<DUTY3_WE_NAMES>", duty3Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty4Name))
                        {
                            templateDocument.Replace("<DUTY4_WE_NAMES>", duty4Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty5Name))
                        {
                            templateDocument.Replace("<DUTY5_WE_NAMES>", duty5Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty6Name))
                        {
                            templateDocument.Replace("<DUTY6_WE_NAMES>", duty6Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty7Name))
                        {
                            templateDocument.Replace("<DUTY7_WE_NAMES>", duty7Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty8Name))
                        {
                            templateDocument.Replace("<DUTY8_WE_NAMES>", duty8Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty9Name))
                        {
                            templateDocument.Replace("<DUTY9_WE_NAMES>", duty9Name, true, true);
                        }

                        // Like the midweek duties table, this table is dropped only when all nine
                        // configured titles are blank.
                        if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                        {
                            templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                        }
                        else
                        {
                            tableCount++;
                        }

                    }
                    else
                    {
                        // When duties are assigned per meeting, the weekend table takes its
                        // assignees from the weekend object built for the next Saturday.
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty1P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty1P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty1P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty1P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty2P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty2P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty2P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty2P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty3P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty3P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty3P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty3P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty4P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty4P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P3ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty4P3ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P4ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty4P4ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty5P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty5P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty5P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty5P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty6P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty6P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty6P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty6P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty7P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty7P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty7P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty7P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty8P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty8P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty8P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty8P2ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty9P1ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty9P1ID);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty9P2ID))
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.Duty9P2ID);
                        }

                        string duty1Name = currentWeekendMeetingScheduleDutiesAppObject.Duty1P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty1P2Name))
                        {
                            duty1Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty1P2Name;
                        }
                        string duty2Name = currentWeekendMeetingScheduleDutiesAppObject.Duty2P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty2P2Name))
                        {
                            duty2Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty2P2Name;
                        }
                        string duty3Name = currentWeekendMeetingScheduleDutiesAppObject.Duty3P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty3P2Name))
                        {
                            duty3Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty3P2Name;
                        }
                        string duty4Name = currentWeekendMeetingScheduleDutiesAppObject.Duty4P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P2Name))
                        {
                            duty4Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty4P2Name;
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P3Name))
                        {
                            duty4Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty4P3Name;
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty4P4Name))
                        {
                            duty4Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty4P4Name;
                        }
                        string duty5Name = currentWeekendMeetingScheduleDutiesAppObject.Duty5P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty5P2Name))
                        {
                            duty5Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty5P2Name;
                        }
                        string duty6Name = currentWeekendMeetingScheduleDutiesAppObject.Duty6P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty6P2Name))
                        {
                            duty6Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty6P2Name;
                        }
                        string duty7Name = currentWeekendMeetingScheduleDutiesAppObject.Duty7P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty7P2Name))
                        {
                            duty7Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty7P2Name;
                        }
                        string duty8Name = currentWeekendMeetingScheduleDutiesAppObject.Duty8P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty8P2Name))
                        {
                            duty8Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty8P2Name;
                        }
                        string duty9Name = currentWeekendMeetingScheduleDutiesAppObject.Duty9P1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.Duty9P2Name))
                        {
                            duty9Name += " & " + currentWeekendMeetingScheduleDutiesAppObject.Duty9P2Name;
                        }

                        if (!string.IsNullOrWhiteSpace(duty1Name))
                        {
                            templateDocument.Replace("<DUTY1_WE_NAMES>", duty1Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty2Name))
                        {
                            templateDocument.Replace("<DUTY2_WE_NAMES>", duty2Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty3Name))
                        {
                            templateDocument.Replace("<DUTY3_WE_NAMES>", duty3Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty4Name))
                        {
                            templateDocument.Replace("<DUTY4_WE_NAMES>", duty4Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty5Name))
                        {
                            templateDocument.Replace("<DUTY5_WE_NAMES>", duty5Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty6Name))
                        {
                            templateDocument.Replace("<DUTY6_WE_NAMES>", duty6Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty7Name))
                        {
                            templateDocument.Replace("<DUTY7_WE_NAMES>", duty7Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty8Name))
                        {
                            templateDocument.Replace("<DUTY8_WE_NAMES>", duty8Name, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(duty9Name))
                        {
                            templateDocument.Replace("<DUTY9_WE_NAMES>", duty9Name, true, true);
                        }

                        if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name)
                            && string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                        {
                            templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                        }
                        else
                        {
                            tableCount++;
                        }
                    }

                    // When cleaning is assigned by week, the weekend cleaning table shows the
                    // midweek object's week-level cleaning assignees; otherwise it shows the
                    // weekend object's.
                    if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                    {
                        string congregationSchedmidweekCleaningType1u1 = currentlifeAndMinistryMeetingSchedule.CleaningType1U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType1U2Name))
                        {
                            congregationSchedmidweekCleaningType1u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType1U2Name;
                        }
                        string congregationSchedmidweekCleaningType2u1 = currentlifeAndMinistryMeetingSchedule.CleaningType2U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType2U2Name))
                        {
                            congregationSchedmidweekCleaningType2u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType2U2Name;
                        }
                        string congregationSchedmidweekCleaningType3u1 = currentlifeAndMinistryMeetingSchedule.CleaningType3U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType3U2Name))
                        {
                            congregationSchedmidweekCleaningType3u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType3U2Name;
                        }
                        string congregationSchedmidweekCleaningType4u1 = currentlifeAndMinistryMeetingSchedule.CleaningType4U1Name;
                        if (!string.IsNullOrWhiteSpace(currentlifeAndMinistryMeetingSchedule.CleaningType4U2Name))
                        {
                            congregationSchedmidweekCleaningType4u1 += " & " + currentlifeAndMinistryMeetingSchedule.CleaningType4U2Name;
                        }

                        // Cleaning IDs are integers, so 0 means unassigned, unlike the string duty
                        // IDs checked above.
                        if (currentlifeAndMinistryMeetingSchedule.CleaningType1U1ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.CleaningType1U1ID);
                        }
                        if (currentlifeAndMinistryMeetingSchedule.CleaningType1U2ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.CleaningType1U2ID);
                        }
                        if (currentlifeAndMinistryMeetingSchedule.CleaningType2U1ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.CleaningType2U1ID);
                        }
                        if (currentlifeAndMinistryMeetingSchedule.CleaningType2U2ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentlifeAndMinistryMeetingSchedule.CleaningType2U2ID);
                        }

                        if (!string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType1u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE1_WE_NAMES>", congregationSchedmidweekCleaningType1u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType2u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE2_WE_NAMES>", congregationSchedmidweekCleaningType2u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType3u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE3_WE_NAMES>", congregationSchedmidweekCleaningType3u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType4u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE4_WE_NAMES>", congregationSchedmidweekCleaningType4u1, true, true);
                        }

                        // Dropped only when all four joined names are blank; otherwise the index
                        // moves past the table.
                        if (string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType1u1)
                        && string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType2u1)
                        && string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType3u1)
                        && string.IsNullOrWhiteSpace(congregationSchedmidweekCleaningType4u1))
                        {
                            templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                        }
                        else
                        {
                            tableCount++;
                        }

                    }
                    else
                    {

                        // Cleaning keys from the weekend object, recorded with the same 0 check.
                        if (currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U1ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U1ID);
                        }
                        if (currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U2ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U2ID);
                        }
                        if (currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U1ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U1ID);
                        }
                        if (currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U2ID != 0)
                        {
                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U2ID);
                        }

                        string currentWeekendCleaningType1u1 = currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U2Name))
                        {
                            currentWeekendCleaningType1u1 += " & " + currentWeekendMeetingScheduleDutiesAppObject.CleaningType1U2Name;
                        }
                        string currentWeekendCleaningType2u1 = currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U2Name))
                        {
                            currentWeekendCleaningType2u1 += " & " + currentWeekendMeetingScheduleDutiesAppObject.CleaningType2U2Name;
                        }
                        string currentWeekendCleaningType3u1 = currentWeekendMeetingScheduleDutiesAppObject.CleaningType3U1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.CleaningType3U2Name))
                        {
                            currentWeekendCleaningType3u1 += " & " + currentWeekendMeetingScheduleDutiesAppObject.CleaningType3U2Name;
                        }
                        string currentWeekendCleaningType4u1 = currentWeekendMeetingScheduleDutiesAppObject.CleaningType4U1Name;
                        if (!string.IsNullOrWhiteSpace(currentWeekendMeetingScheduleDutiesAppObject.CleaningType4U2Name))
                        {
                            currentWeekendCleaningType4u1 += " & " + currentWeekendMeetingScheduleDutiesAppObject.CleaningType4U2Name;
                        }                        

                        if (!string.IsNullOrWhiteSpace(currentWeekendCleaningType1u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE1_WE_NAMES>", currentWeekendCleaningType1u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendCleaningType2u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE2_WE_NAMES>", currentWeekendCleaningType2u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendCleaningType3u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE3_WE_NAMES>", currentWeekendCleaningType3u1, true, true);
                        }
                        if (!string.IsNullOrWhiteSpace(currentWeekendCleaningType4u1))
                        {
                            templateDocument.Replace("<CLEANING_TYPE4_WE_NAMES>", currentWeekendCleaningType4u1, true, true);
                        }

                        // Same keep-or-drop rule for the weekend cleaning table.
                        if (string.IsNullOrWhiteSpace(currentWeekendCleaningType1u1)
                        && string.IsNullOrWhiteSpace(currentWeekendCleaningType2u1)
                        && string.IsNullOrWhiteSpace(currentWeekendCleaningType3u1)
                        && string.IsNullOrWhiteSpace(currentWeekendCleaningType4u1))
                        {
                            templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                        }
                        else
                        {
                            tableCount++;
                        }
                    }

                    // The garden care heading is always filled, even if the table is deleted
                    // below.
                    templateDocument.Replace("<GARDEN_CARE>", congregationLanguageUI.GardenCare, true, true);

                    string upperName = "";
                    string lowerName = "";

                    Duty upperDuty = null;
                    Duty lowerDuty = null;

                    Duty upperDutyAss = null;
                    Duty lowerDutyAss = null;

                    // Garden care duties are keyed either by the week's Monday date or by the
                    // first day of its month, depending on the congregation's period setting.
                    if (JWSchedulerDataObject.CongregationSchedule.GardenCareAssignByPeriod == (int)GardenCareAssignByPeriods.Week)
                    {
                        upperDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.Type == DutyTypes.GardenCareType1U1);
                        lowerDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.Type == DutyTypes.GardenCareType2U1);

                        upperDutyAss = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.Type == DutyTypes.GardenCareType1U2);
                        lowerDutyAss = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.Type == DutyTypes.GardenCareType2U2);
                    }
                    else
                    {
                        // Monthly duties are looked up on the first day of the Monday's month. A
                        // week whose Monday falls on the 29th therefore shows that month's
                        // assignees, even when most of its days fall in the next month.
                        upperDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == new DateTime(week.Date.Year, week.Date.Month, 1) && x.Type == DutyTypes.GardenCareType1U1);
                        lowerDuty = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == new DateTime(week.Date.Year, week.Date.Month, 1) && x.Type == DutyTypes.GardenCareType2U1);

                        upperDutyAss = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == new DateTime(week.Date.Year, week.Date.Month, 1) && x.Type == DutyTypes.GardenCareType1U2);
                        lowerDutyAss = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Date.Date == new DateTime(week.Date.Year, week.Date.Month, 1) && x.Type == DutyTypes.GardenCareType2U2);
                    }

                    // The assignee may be a person, a field service group, another group or a
                    // neighbor congregation, and the name lookup follows the type. Only a person
                    // adds a key to the list.
                    if (upperDuty != null)
                    {
                        if (upperDuty.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            upperName = JWSchedulerDataObject.GetPersonName(upperDuty.UserID, nameFormat, "", false);

                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + upperDuty.UserID);
                        }
                        else if (upperDuty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            upperName = JWSchedulerDataObject.GetFieldServiceGroupName(upperDuty.UserID);
                        }
                        else if (upperDuty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            upperName = JWSchedulerDataObject.GetOtherGroupName(upperDuty.UserID);
                        }
                        else
                        {
                            upperName = JWSchedulerDataObject.GetPublicSpeakerCongregationName(upperDuty.NeighborCongregationID, null);
                        }
                    }

                    // The second assignee is appended after " & " using the same type rules.
                    if (upperDutyAss != null)
                    {
                        if (upperDutyAss.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            upperName = upperName + " & " + JWSchedulerDataObject.GetPersonName(upperDutyAss.UserID, nameFormat, "", false);

                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + upperDutyAss.UserID);
                        }
                        else if (upperDutyAss.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            upperName = upperName + " & " + JWSchedulerDataObject.GetFieldServiceGroupName(upperDutyAss.UserID);
                        }
                        else if (upperDutyAss.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            upperName = upperName + " & " + JWSchedulerDataObject.GetOtherGroupName(upperDutyAss.UserID);
                        }
                        else
                        {
                            upperName = upperName + " & " + JWSchedulerDataObject.GetPublicSpeakerCongregationName(upperDutyAss.NeighborCongregationID, null);
                        }
                    }

                    if (lowerDuty != null)
                    {
                        if (lowerDuty.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            lowerName = JWSchedulerDataObject.GetPersonName(lowerDuty.UserID, nameFormat, "", false);

                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + lowerDuty.UserID);
                        }
                        else if (lowerDuty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            lowerName = JWSchedulerDataObject.GetFieldServiceGroupName(lowerDuty.UserID);
                        }
                        else if (lowerDuty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            lowerName = JWSchedulerDataObject.GetOtherGroupName(lowerDuty.UserID);
                        }
                        else
                        {
                            lowerName = JWSchedulerDataObject.GetPublicSpeakerCongregationName(lowerDuty.NeighborCongregationID, null);
                        }
                    }
                    if (lowerDutyAss != null)
                    {
                        if (lowerDutyAss.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            lowerName = lowerName + " & " + JWSchedulerDataObject.GetPersonName(lowerDutyAss.UserID, nameFormat, "", false);

                            personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + lowerDutyAss.UserID);
                        }
                        else if (lowerDutyAss.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            lowerName = lowerName + " & " + JWSchedulerDataObject.GetFieldServiceGroupName(lowerDutyAss.UserID);
                        }
                        else if (lowerDutyAss.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            lowerName = lowerName + " & " + JWSchedulerDataObject.GetOtherGroupName(lowerDutyAss.UserID);
                        }
                        else
                        {
                            lowerName = lowerName + " & " + JWSchedulerDataObject.GetPublicSpeakerCongregationName(lowerDutyAss.NeighborCongregationID, null);
                        }
                    }

                    // The row title and names are written only when there is a name for that type.
                    if (!string.IsNullOrWhiteSpace(upperName))
                    {
                        templateDocument.Replace("<GARDEN_TYPE1>", JWSchedulerDataObject.CongregationSchedule.GardenCareType1, true, true);
                        templateDocument.Replace("<GARDEN_TYPE1_NAMES>", upperName, true, true);
                    }
                    if (!string.IsNullOrWhiteSpace(lowerName))
                    {
                        templateDocument.Replace("<GARDEN_TYPE2>", JWSchedulerDataObject.CongregationSchedule.GardenCareType2, true, true);
                        templateDocument.Replace("<GARDEN_TYPE2_NAMES>", lowerName, true, true);
                    }

                    // The table is dropped when neither garden type has a name; otherwise the
                    // index moves past it.
                    if (string.IsNullOrWhiteSpace(upperName)
                        && string.IsNullOrWhiteSpace(lowerName))
                    {
                        templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                    }
                    else
                    {
                        tableCount++;
                    }

                    // When field service is included, the localized weekday names come from the
                    // report language's culture, and each day's meetings are filled in.
                    if (includeFieldService)
                    {
                        templateDocument.Replace("<FIELD_SERVICE>", congregationLanguageUI.FieldService, true, true);
                        templateDocument.Replace("<MONDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Monday), true, true);
                        templateDocument.Replace("<TUESDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Tuesday), true, true);
                        templateDocument.Replace("<WEDNESDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Wednesday), true, true);
                        templateDocument.Replace("<THURSDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Thursday), true, true);
                        templateDocument.Replace("<FRIDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Friday), true, true);
                        templateDocument.Replace("<SATURDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Saturday), true, true);
                        templateDocument.Replace("<SUNDAY>", congregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Sunday), true, true);

                        // Builds the meetings for the week starting at the Monday date, passing on
                        // whether addresses should be shown.
                        FieldServiceSchedule fs = new FieldServiceSchedule();
                        fs.CreateSchedule(JWSchedulerDataObject, week.Date, includeAddresses);

                        // Collects the conductor and custom assignment keys for every meeting from
                        // Monday to Sunday.
                        foreach (FieldServiceMeetingDisplay fsx in fs.FieldServiceMeetings.Where(x => x.Date.Date >= week.Date.Date && x.Date.Date <= week.Date.AddDays(6).Date).OrderBy(x => x.Time).ToList())
                        {
                            if (!string.IsNullOrWhiteSpace(fsx.ConductorPersonID))
                            {
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + fsx.ConductorPersonID);
                            }

                            if (!string.IsNullOrWhiteSpace(fsx.CustomAssignmentPersonID))
                            {
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + fsx.CustomAssignmentPersonID);
                            }
                        }

                        // Each day's text is built from the meetings on that single date. Monday
                        // is week.Date and each later day adds one more day.
                        string monday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date).ToList());

                        string tuesday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date.AddDays(1).Date).ToList());

                        string wednesday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date.AddDays(2).Date).ToList());

                        string thursday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date.AddDays(3).Date).ToList());

                        string friday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date.AddDays(4).Date).ToList());

                        string saturday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date.AddDays(5).Date).ToList());

                        string sunday = HelperMethods.GetFieldServiceMeetingsText(
                            JWSchedulerDataObject,
                            fs.FieldServiceMeetings.Where(x => x.Date.Date == week.Date.AddDays(6).Date).ToList());

                        templateDocument.Replace("<MONDAY_FS>", monday, true, true);
                        templateDocument.Replace("<TUESDAY_FS>", tuesday, true, true);
                        templateDocument.Replace("<WEDNESDAY_FS>", wednesday, true, true);
                        templateDocument.Replace("<THURSDAY_FS>", thursday, true, true);
                        templateDocument.Replace("<FRIDAY_FS>", friday, true, true);
                        templateDocument.Replace("<SATURDAY_FS>", saturday, true, true);
                        templateDocument.Replace("<SUNDAY_FS>", sunday, true, true);
                    }
                    else
                    {
                        // Without field service the table at the current index is deleted.
                        templateDocument.Sections[counter].Tables.RemoveAt(tableCount);
                    }

                    // Removes every tag still left in the document, such as unassigned parts or
                    // the time tags of parts with no length. The match is lazy, so "<A> x <B>"
                    // loses both tags but keeps " x ". This must run before the next week is
                    // appended, so that next week's replacements only hit its own copy. Any
                    // filled-in text that contains angle brackets is stripped the same way.
                    Regex removeTagRegex = new Regex("<.*?>");
                    templateDocument.Replace(removeTagRegex, "");
                }

                // The save format follows the caller's choice. Word, PDF and XPS are written
                // directly by Spire.Doc.
                if (fileFormat == ReportFileFormats.Word)
                {
                    templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // For an image, every page is rendered as a metafile, the helper combines the
                    // pages into one image, and the result is saved as a PNG.
                    HelperMethods.CombinePageImages(templateDocument.SaveToImages(Spire.Doc.Documents.ImageType.Metafile)).Save(outputFile, ImageFormat.Png);
                }

                // The document is closed only on this success path, after saving.
                templateDocument.Close();
                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                // Any failure while building or saving is reported through the program's main UI
                // text, and the method returns false with the keys collected so far.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return (false, personsWithPart);
            }
        }
    }
}
