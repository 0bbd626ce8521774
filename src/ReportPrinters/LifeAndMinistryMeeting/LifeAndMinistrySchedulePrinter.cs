/*
 * Fills a Word template with the midweek meeting schedule for a list of weeks and saves it as
 * Word, PDF, XPS or a single PNG image. SaveSchedule picks the language settings and the template
 * variant, loads the template with Spire.Doc, and walks the weeks in list order. For each week it
 * replaces angle-bracket placeholders that carry the week's slot number, deletes table rows for
 * parts that are absent, and appends a fresh copy of the template when a page's slots are used up.
 * Three counters tie each week to the document: n is the current section, w the slot on the page
 * and j the week table's index, and every table removal has to keep them in step. Along the way it
 * records the IDs of assigned people and advances the shared progress value, and a final regex
 * pass clears any placeholder left unfilled.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using Spire.Doc;
using Spire.Doc.Interface;
using Spire.Doc.Fields;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using ImageType = Spire.Doc.Documents.ImageType;
using StyleBuiltInTable = Spire.Doc.Documents.StyleBuiltInTable;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    /// <summary>
    /// Keeps one data object for its lifetime, while the other fields are overwritten by each
    /// SaveSchedule call, so two overlapping calls on one instance would share the same document,
    /// list and language group.
    /// </summary>
    internal class LifeAndMinistrySchedulePrinter
    {
        /// <summary>
        /// Shared source for the congregation, schedules, assignments, templates and settings, and
        /// also the object whose WaitingProgressPercent this class advances during a save.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Keys of the form "congregationID-personID" gathered during the current call. Entries are
        /// not de-duplicated, so a person holding two parts in the printed weeks appears twice.
        /// </summary>
        private List<string> personsWithPart;
        /// <summary>
        /// The document being filled; it grows by one section for each extra page and is closed
        /// after saving.
        /// </summary>
        private Spire.Doc.Document templateDocument;
        /// <summary>
        /// The language group being printed. An ID above zero switches the language, culture, songs
        /// and printed name to the group's own values, and the ID in every case filters which
        /// schedules, events and assignments are read.
        /// </summary>
        private OtherGroup? LanguageGroup;

        /// <summary>
        /// Only stores the data object; no template or schedule is read until SaveSchedule runs.
        /// </summary>
        public LifeAndMinistrySchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }


        /// <summary>
        /// Saves Schedule To File
        /// </summary>
        /// <returns>True For Success or False For Failure, and the persons with a part</returns>
        public (bool success, List<string> personsWithPart) SaveSchedule(OtherGroup? selectedLanguageGroup, List<Week> weeks, NameFormats nameFormat, Template template, string outputFile, ReportFileFormats fileFormat)
        {
            // Any exception inside, such as a missing template file, a null language group or a
            // timing list that is too short, is passed to the catch block, which reports it and
            // returns false. The month shown on every page comes from the first week in the list,
            // and page breaks follow the list's order.
            try
            {
                // When no group is passed, the first configured midweek group is used; if there is
                // none, LanguageGroup is null and the ID check below throws, which ends in the
                // catch block.
                LanguageGroup = selectedLanguageGroup ?? JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();

                // These four start as the congregation's own language settings and are swapped for
                // the group's settings just below when the group ID is positive.
                ProgramUI langUI = JWSchedulerDataObject.CongregationLanguageUI;
                System.Globalization.CultureInfo langCI = JWSchedulerDataObject.CongregationLanguageCultureInfo;
                List<Song> langSongs = JWSchedulerDataObject.CongregationLanguageSongs;
                string langCode = JWSchedulerDataObject.Congregation.LanguageCode;
                if (LanguageGroup.ID > 0)
                {
                    langUI = LanguageGroup.LanguageUI;
                    langCI = LanguageGroup.LanguageCultureInfo;
                    langSongs = LanguageGroup.LanguageSongs;
                    langCode = LanguageGroup.LanguageCode;
                }

                // The pair wraps every part length. Example: a part with theme T and length 10
                // renders as "T (10 M)" normally and as "T: 10 M" for the two codes below, where M
                // is whatever MinutesAbbreviation holds.
                string langChar1 = " (";
                string langChar2 = ")";
                if (langCode == "A" || langCode == "PR") // For Arabic and Persian which require different formatting
                {
                    langChar1 = ": ";
                    langChar2 = "";
                }

                // Set on every path below before it is used; it decides the page capacity, the
                // table layout and which rows get removed.
                string templateFile = "";
                // Schedules of the requested weeks for this group, compared by date only so any
                // time of day on either side is ignored. It is a deferred query, so each Any or
                // Count call below runs the filter again.
                var midweekSchedules = JWSchedulerDataObject.CLMSchedulesList.Where(x => weeks.Any(y => x.Date.Date == y.Date.Date) && x.LanguageGroupID == LanguageGroup.ID);

                //if need be, determine which version of the schedule should be used for printing
                if (template.FilePath.Contains("Simple") || template.FilePath.Contains("Shades"))
                {
                    // The Simple and Shades designs exist in one-school and two-school versions.
                    // If any selected week has two schools, the sibling with the same Type and
                    // Name and Multiple equal to 2 is used for the whole document; otherwise the
                    // sibling with Multiple equal to 1. When no sibling matches, the chosen
                    // template's own path is kept.
                    if (midweekSchedules.Any(x => x.SchoolsThisWeek == 2))
                    {
                        templateFile = JWSchedulerDataObject.Templates.FirstOrDefault(x => x.Type == template.Type && x.Name == template.Name && x.Multiple == 2)?.FilePath ?? template.FilePath;
                    }
                    else
                    {
                        templateFile = JWSchedulerDataObject.Templates.FirstOrDefault(x => x.Type == template.Type && x.Name == template.Name && x.Multiple == 1)?.FilePath ?? template.FilePath;
                    }
                }
                else //other templates will be identical for both 1-school and 2-school formats
                {
                    templateFile = template.FilePath;
                }
                // Reset before the early return so that a call with nothing to print hands back an
                // empty list instead of one left from an earlier call.
                personsWithPart = [];
                // An empty week list also ends here, because no schedule can match it; this is
                // what keeps weeks.First() further down from throwing.
                if (midweekSchedules.Count() == 0)
                {
                    return (false, personsWithPart);
                }

                // The first page comes straight from the template file; later pages are appended
                // to this same document object.
                templateDocument = new Spire.Doc.Document();
                templateDocument.LoadFromFile(templateFile);

                //Update Title and Other Texts
                templateDocument.Replace("<REPORT_NAME>", langUI.MidweekMeetingSchedule, true, true);
                // Replace with true, true is case-sensitive and whole-word, and it changes every
                // occurrence in the whole document, including sections appended earlier.
                if (LanguageGroup.ID > 0)
                {
                    templateDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                }
                else
                {
                    templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                }
                // The month label is taken from the first week for every page and is formatted
                // with the chosen language's culture, so month names follow that language.
                templateDocument.Replace("<MONTH>", weeks.First().Date.ToString("MMMM yyyy", langCI), true, true);
                // The printed date uses the current time and the settings' short date format,
                // without the language culture.
                templateDocument.Replace("<PRINTED_DATE>", langUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                // Progress is reset and then raised by an equal share per week. Example: with 4
                // weeks each step adds 25, reaching 100 after the last week.
                JWSchedulerDataObject.WaitingProgressPercent = 0.0;
                var loading = 100.0 / weeks.Count();

                // n is the section index of the page being filled, starting at 0. w is the 1-based
                // week slot on the current page and becomes the number inside week placeholders
                // such as <SONG1W2>. j is the index in the section's Tables collection of the
                // current week's table; it starts at 1, so the first week's table is expected at
                // index 1.
                var n = 0;
                var w = 1;
                var j = 1;

                foreach (Week week in weeks)
                {
                    // Raised before any work on the week, so a week that takes the notice path
                    // below still counts toward the total.
                    JWSchedulerDataObject.WaitingProgressPercent = JWSchedulerDataObject.WaitingProgressPercent + loading;

                    //If next page of 2-Week template, reset text and table fields
                    if (w > 1 && templateFile.Contains("1 Week"))
                    {
                        // Page capacity comes from the file name: one slot for "1 Week", two for
                        // "2 Weeks" or "S-140", four for "4 Weeks". Once w passes it, w and j
                        // restart at 1. A path with none of these markers never resets, so every
                        // week goes onto the first page and w keeps rising. Example: a "2 Weeks"
                        // file with 5 weeks gives w values 1, 2, 1, 2, 1 across three pages.
                        w = 1;
                        j = 1;
                    }
                    else if (w > 2 & (templateFile.Contains("2 Weeks") || templateFile.Contains("S-140")))
                    {
                        w = 1;
                        j = 1;
                    }
                    else if (w > 4 & templateFile.Contains("4 Weeks"))
                    {
                        w = 1;
                        j = 1;
                    }

                    //for 2 week templates, add a new page to the document for every 2 weeks
                    if ((week != weeks.First()) && (w == 1))
                    {
                        // Appends another copy of the template file as a new section; the
                        // page-level placeholders in the copy are filled again right away. Earlier
                        // pages' W1 and W2 placeholders are already replaced, so the same names on
                        // the new page are the only ones left for the coming weeks to match. The
                        // first week is excluded because its page is the one loaded above.
                        templateDocument.InsertTextFromFile(templateFile, FileFormat.Docx);
                        n++; //because there will be one more section in the document
                        templateDocument.Replace("<REPORT_NAME>", langUI.MidweekMeetingSchedule, true, true);
                        if (LanguageGroup.ID > 0)
                        {
                            templateDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                        }
                        else
                        {
                            templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        }
                        templateDocument.Replace("<MONTH>", weeks.First().Date.ToString("MMMM yyyy", langCI), true, true);
                        templateDocument.Replace("<PRINTED_DATE>", langUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);
                    }

                    //Get timings
                    DateTime dt = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(week.Date, JWSchedulerDataObject, LanguageGroup, 0);

                    // dt begins as the helper's regular meeting date and time for the week; the
                    // midweek event checks below may move it, and Memorial, NoMeeting, Assembly or
                    // Convention events set eventMidweekSpecial so that only a notice is printed.
                    CongregationEvent? eventMidweekSpecial = null;

                    // A CircuitOverseer week moves the date to the day after week.Date and still
                    // prints the meeting; a MeetingDayChange with a start date uses that exact
                    // date and time; Memorial and NoMeeting only mark the week.
                    CongregationEvent? eventThisMidweek = JWSchedulerDataObject.GetEventThisMidweek(week.Date, LanguageGroup.ID);
                    if (eventThisMidweek != null)
                    {
                        if (eventThisMidweek.Type == EventTypes.CircuitOverseer)
                        {
                            dt = week.Date.AddDays(1);
                        }
                        else if (eventThisMidweek.Type == EventTypes.MeetingDayChange && eventThisMidweek.StartDate != null)
                        {
                            // StartDate carries both date and time here, and the time part is what
                            // appears wherever the date format shows a time.
                            dt = eventThisMidweek.StartDate.Value;
                        }
                        else if (eventThisMidweek.Type == EventTypes.Memorial)
                        {
                            eventMidweekSpecial = eventThisMidweek;
                        }
                        else if (eventThisMidweek.Type == EventTypes.NoMeeting)
                        {
                            eventMidweekSpecial = eventThisMidweek;
                        }
                    }

                    // Weekend events are looked up for the Saturday that GetNextWeekday gives for
                    // week.Date. An Assembly or Convention only marks the week when no Memorial or
                    // NoMeeting event already did, so a midweek event's name wins in the header.
                    var eventThisWeekend = HelperMethods.GetCongregationEventThisWeekend(JWSchedulerDataObject, HelperMethods.GetNextWeekday(week.Date, DayOfWeek.Saturday), LanguageGroup.ID);
                    if (eventThisWeekend != null && eventMidweekSpecial == null)
                    {
                        if (eventThisWeekend.Type == EventTypes.Assembly)
                        {
                            eventMidweekSpecial = eventThisWeekend;
                        }
                        if (eventThisWeekend.Type == EventTypes.Convention)
                        {
                            eventMidweekSpecial = eventThisWeekend;
                        }
                    }
                    // A week with no stored schedule for this group, a schedule flagged NoMeeting,
                    // or a marked event all take the notice path below and skip every part, timing
                    // and assignment for that week.
                    var midweekSchedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.LanguageGroupID == LanguageGroup.ID);

                    //print the no-meeting notice if needed
                    if (midweekSchedule == null || midweekSchedule.NoMeeting || eventMidweekSpecial != null)
                    {
                        // Header example: the formatted date, then " | " and either the NoMeeting
                        // label or the event name; the NoMeeting flag takes precedence over an
                        // event, and a missing schedule without an event shows only the date.
                        string dateString = dt.ToString(JWSchedulerDataObject.Settings.DateFormat, langCI);
                        if (midweekSchedule != null && midweekSchedule.NoMeeting)
                        {
                            dateString += " | " + langUI.NoMeeting;
                        }
                        else if (eventMidweekSpecial != null)
                        {
                            dateString += " | " + eventMidweekSpecial.Name;
                        }
                        // Filled through the week's own slot number, so on a multi-week page the
                        // notice lands only in this week's header.
                        templateDocument.Replace("<WEEK_TITLEW" + w.ToString() + ">", dateString, true, true);
                        if (templateFile.Contains("1 Week"))
                        {
                            // The whole week table is dropped; j is still advanced at the end, but
                            // the next week starts a new page and resets it.
                            templateDocument.Sections[n].Tables.RemoveAt(j);
                        }
                        else if (templateFile.Contains("2 Weeks") || templateFile.Contains("S-140"))
                        {
                            // Because j-- below and ++j at the end cancel out, j stays on the same
                            // index, where the next week's table now sits after the removal.
                            templateDocument.Sections[n].Tables.RemoveAt(j);
                            if (templateFile.Contains("Simple") || templateFile.Contains("Shades")) //only these two templates need notice in main header
                            {
                                Paragraph p = new(templateDocument);
                                // Surrounding the text with line breaks leaves blank lines above
                                // and below the notice.
                                TextRange text = p.AppendText(Environment.NewLine + dateString + Environment.NewLine);
                                text.CharacterFormat.TextColor = System.Drawing.Color.Red;
                                text.CharacterFormat.FontSize = 12f; //to match with programmed version
                                templateDocument.Sections[n].Paragraphs.Insert(j + 3, p); // +3 is an arbitrary decision, place it where CO notice will be displayed, the paragraph index gets reset per page in template, the 0th paragraph is the header not included in paragraphs list
                            }
                            j--; //2 week templates require an extra adjustment because there are two pages in the section, with tables being nested after the first page, duplicating the effect of removing a table by incrementing the index
                        }
                        else if (templateFile.Contains("4 Weeks") || templateFile.Contains("Alternate"))
                        {
                            // Here the notice paragraph is inserted before the table is removed,
                            // then j-- and the ++j below leave j unchanged for the next week's
                            // table.
                            Paragraph p = new(templateDocument);
                            TextRange text = p.AppendText(Environment.NewLine + dateString + Environment.NewLine);

                            text.CharacterFormat.TextColor = System.Drawing.Color.Red;
                            text.CharacterFormat.FontSize = 12f; //to match with programmed version
                            templateDocument.Sections[n].Paragraphs.Insert(j + 3, p); // +3 is an arbitrary decision, place it where CO notice will be displayed, the paragraph index gets reset per page in template, the 0th paragraph is the header not included in paragraphs list

                            //Remove Meeting Table
                            templateDocument.Sections[n].Tables.RemoveAt(j);
                            j--;
                        }
                        // Every notice path ends by moving to the next slot; continue skips all
                        // part, timing and name filling for this week, so any of its placeholders
                        // still in the document are removed by the final regex.
                        ++j;
                        ++w;
                        continue;
                    }

                    //Week Title
                    templateDocument.Replace("<WEEK_TITLEW" + w.ToString() + ">", dt.ToString(JWSchedulerDataObject.Settings.DateFormat, langCI) + " | " + midweekSchedule.SpiritualGemsDescription, true, true);
                    // The same date and description are offered as a one-line title, a two-line
                    // title and separate scripture and gems fields; a template uses whichever of
                    // these it contains, and Replace does nothing for placeholders it lacks.
                    templateDocument.Replace("<WEEK_TITLE_2L_W" + w.ToString() + ">", dt.ToString(JWSchedulerDataObject.Settings.DateFormat, langCI) + Environment.NewLine + midweekSchedule.SpiritualGemsDescription, true, true);
                    templateDocument.Replace("<SCRIPTURESW" + w.ToString() + ">", midweekSchedule.SpiritualGemsDescription, true, true);
                    templateDocument.Replace("<SPIRITUALGEMSW" + w.ToString() + ">", "2. " + langUI.DiggingForSpiritualGemsShort + ": " + midweekSchedule.SpiritualGemsDescription, true, true);

                    //Job Titles
                    templateDocument.Replace("<CLM_TITLE>", langUI.LifeAndMinistryMeeting, true, true);
                    // Labels without a week number are replaced across the whole document. After
                    // the first week they only match placeholders in pages appended later, so
                    // repeating them for each week is what fills new pages.
                    templateDocument.Replace("<CHAIRMAN>", langUI.Chairman, true, true);
                    templateDocument.Replace("<PRAYER>", langUI.Prayer, true, true);
                    templateDocument.Replace("<OPENING_PRAYER>", langUI.OpeningPrayer, true, true);
                    templateDocument.Replace("<CLOSING_PRAYER>", langUI.ClosingPrayer, true, true);
                    templateDocument.Replace("<TREASURES_FROM_GODS_WORD>", langUI.TreasuresFromGodsWord, true, true);
                    // The Bible reading length is written as a fixed 4 minutes, while the other
                    // parts take their length from the schedule.
                    templateDocument.Replace("<BIBLEREADING>", "3. " + langUI.BibleReading + langChar1 + "4 " + langUI.MinutesAbbreviation + langChar2, true, true);
                    templateDocument.Replace("<READING>", "3. " + langUI.BibleReading + langChar1 + "4 " + langUI.MinutesAbbreviation + langChar2, true, true);
                    // READ_THEME carries only the numbered label, without a length.
                    templateDocument.Replace("<READ_THEMEW" + w.ToString() + ">", "3. " + langUI.BibleReading, true, true);
                    templateDocument.Replace("<APPLY_YOURSELF_TO_THE_FIELD_MINISTRY>", langUI.ApplyYourselfToTheFieldMinistry, true, true);
                    templateDocument.Replace("<LIVING_AS_CHRISTIANS>", langUI.LivingAsChristians, true, true);
                    templateDocument.Replace("<TREASURES>", "1. " + langUI.TreasuresFromGodsWord, true, true);
                    templateDocument.Replace("<APPLY>", langUI.ApplyYourselfToTheFieldMinistry, true, true);
                    templateDocument.Replace("<LIVING>", langUI.LivingAsChristians, true, true);
                    templateDocument.Replace("<MAIN_HALL>", langUI.MainHall, true, true);
                    templateDocument.Replace("<AUX_CLASS>", langUI.AuxiliaryClassroom, true, true);
                    templateDocument.Replace("<AUX_CLASS1>", langUI.AuxiliaryClassroom + " 1", true, true);
                    templateDocument.Replace("<AUX_CLASS2>", langUI.AuxiliaryClassroom + " 2", true, true);
                    templateDocument.Replace("<COUNSELOR>", langUI.Counselor, true, true);
                    templateDocument.Replace("<STUDENT>", langUI.Student, true, true);
                    // Combined column labels are joined with "/", for example Student/Assistant in
                    // the chosen language.
                    templateDocument.Replace("<STUD_ASST>", langUI.Student + "/" + langUI.AssistantCLM, true, true);
                    templateDocument.Replace("<CONDUCTOR_READER>", langUI.Conductor + "/" + langUI.Reader, true, true);

                    // Optional labels are written only when the language provides text; otherwise
                    // the placeholder survives until the regex at the end removes it, leaving that
                    // spot blank.
                    if (!string.IsNullOrWhiteSpace(langUI.OpeningCommentsCLM))
                        templateDocument.Replace("<OPENING_COMMENTS>", langUI.OpeningCommentsCLM, true, true);
                    if (!string.IsNullOrWhiteSpace(langUI.S140ReviewText))
                        templateDocument.Replace("<REVIEW>", langUI.S140ReviewText, true, true);
                    if (!string.IsNullOrWhiteSpace(langUI.TreasuresFromGodsWordShort))
                        templateDocument.Replace("<TREASURES_SHORT>", langUI.TreasuresFromGodsWordShort, true, true);
                    if (!string.IsNullOrWhiteSpace(langUI.ApplyYourselfToTheFieldMinistryShort))
                        templateDocument.Replace("<APPLY_SHORT>", langUI.ApplyYourselfToTheFieldMinistryShort, true, true);
                    if (!string.IsNullOrWhiteSpace(langUI.LivingAsChristians))
                        templateDocument.Replace("<LIVING_SHORT>", langUI.LivingAsChristians, true, true);
                    if (!string.IsNullOrWhiteSpace(langUI.S140TemplateVersion))
                        templateDocument.Replace("<TEMPLATE_VERSION>", langUI.S140TemplateVersion, true, true);

                    //Songs
                    templateDocument.Replace("<SONG1W" + w.ToString() + ">", langUI.Song + " " + JWSchedulerDataObject.GetSongAndTitle(midweekSchedule.Song1, langSongs), true, true);
                    // Each song line is the language's Song label plus whatever GetSongAndTitle
                    // returns for the number in the chosen language's song list.
                    templateDocument.Replace("<SONG2W" + w.ToString() + ">", langUI.Song + " " + JWSchedulerDataObject.GetSongAndTitle(midweekSchedule.Song2, langSongs), true, true);
                    templateDocument.Replace("<SONG3W" + w.ToString() + ">", langUI.Song + " " + JWSchedulerDataObject.GetSongAndTitle(midweekSchedule.Song3, langSongs), true, true);

                    //Parts
                    templateDocument.Replace("<TREASURES_THEMEW" + w.ToString() + ">", midweekSchedule.TreasuresTalkTheme + langChar1 + midweekSchedule.TreasuresTalkLength.ToString() + " " + langUI.MinutesAbbreviation + langChar2, true, true);
                    // Example: with the normal bracket style the gems line reads "2. " + short
                    // label + " " + description + " (" + length + " " + minutes label + ")".
                    templateDocument.Replace("<DIGGING_FOR_SPIRITUAL_GEMSW" + w.ToString() + ">", "2. " + langUI.DiggingForSpiritualGemsShort + " " + midweekSchedule.SpiritualGemsDescription + langChar1 + midweekSchedule.SpiritualGemsLength.ToString() + " " + langUI.MinutesAbbreviation + langChar2, true, true);

                    // Each field-ministry line is the part title that GetCLMPartTitle returns for
                    // this date and group, followed by its length in the bracket style chosen
                    // above.
                    string apply1 = JWSchedulerDataObject.GetCLMPartTitle(midweekSchedule.Date, PartTypes.Apply1, LanguageGroup.ID) + langChar1 + midweekSchedule.Apply1Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2;
                    string apply2 = JWSchedulerDataObject.GetCLMPartTitle(midweekSchedule.Date, PartTypes.Apply2, LanguageGroup.ID) + langChar1 + midweekSchedule.Apply2Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2;
                    string apply3 = JWSchedulerDataObject.GetCLMPartTitle(midweekSchedule.Date, PartTypes.Apply3, LanguageGroup.ID) + langChar1 + midweekSchedule.Apply3Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2;
                    string apply4 = JWSchedulerDataObject.GetCLMPartTitle(midweekSchedule.Date, PartTypes.Apply4, LanguageGroup.ID) + langChar1 + midweekSchedule.Apply4Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2;

                    //Replace Data in Document
                    if (!string.IsNullOrWhiteSpace(apply1))
                        templateDocument.Replace("<AP1W" + w.ToString() + ">", apply1, true, true);
                    // Parts three and four are written only when their stored type is not None;
                    // otherwise their placeholders wait for the final cleanup and, in layouts with
                    // rows for them, those rows are removed further down.
                    if (!string.IsNullOrWhiteSpace(apply2))
                        templateDocument.Replace("<AP2W" + w.ToString() + ">", apply2, true, true);
                    if (!string.IsNullOrWhiteSpace(apply3) && midweekSchedule.Apply3Type != (int)ApplyPartTypes.None)
                        templateDocument.Replace("<AP3W" + w.ToString() + ">", apply3, true, true);
                    if (!string.IsNullOrWhiteSpace(apply4) && midweekSchedule.Apply4Type != (int)ApplyPartTypes.None)
                        templateDocument.Replace("<AP4W" + w.ToString() + ">", apply4, true, true);

                    // afg is the field service group linked to school 1 attendance. When found,
                    // the auxiliary counselor label gains the Attendance text and the group's name
                    // is added beside the counselor names further down.
                    var afg = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == midweekSchedule.School1AttendanceGroupID);
                    if (afg != null)
                        templateDocument.Replace("<AUX_COUNSELOR>", langUI.AuxiliaryClassroomCounselor + " / " + langUI.Attendance, true, true);

                    // On a CircuitOverseer week the CBS label uses a fixed 30 minutes with no part
                    // number and the conductor and reader labels are blanked; otherwise the part
                    // number, label and length come from the schedule.
                    if (eventThisMidweek != null && eventThisMidweek.Type == EventTypes.CircuitOverseer)
                    {
                        templateDocument.Replace("<CBSW" + w + ">", midweekSchedule.CBSDescription + langChar1 + "30" + langUI.SPACECHAR + langUI.MinutesAbbreviation + langChar2, true, true);
                        templateDocument.Replace("<COND_READW" + w + ">", "", true, true);
                        templateDocument.Replace("<CONDUCTORW" + w + ">", "", true, true);
                        templateDocument.Replace("<READERW" + w + ">", "", true, true);
                    }
                    else
                    {
                        templateDocument.Replace("<CBSW" + w + ">", midweekSchedule.CBSPartNumber.ToString() + ". " + langUI.CongregationBibleStudy + langChar1 + midweekSchedule.CBSLength.ToString() + langUI.SPACECHAR + langUI.MinutesAbbreviation + langChar2, true, true);
                        templateDocument.Replace("<COND_READW" + w + ">", langUI.Conductor + "/" + langUI.Reader, true, true);
                        templateDocument.Replace("<CONDUCTORW" + w + ">", langUI.Conductor, true, true);
                        templateDocument.Replace("<READERW" + w + ">", langUI.Reader, true, true);
                    }
                    // Order matters: when afg was found, the attendance version above has already
                    // consumed <AUX_COUNSELOR> on the pages filled so far, so this call only
                    // reaches copies that are still present.
                    templateDocument.Replace("<AUX_COUNSELOR>", langUI.AuxiliaryClassroomCounselor, true, true);
                    templateDocument.Replace("<AUX_COUNSELOR_SHORT>", langUI.AuxiliaryClassroomCounselorShort, true, true);

                    // Local-needs parts take their title from GetLocalNeedsTitle instead of the
                    // stored theme. A blank result means the part is absent: the living 2 and 3
                    // rows are removed below, while living 1 is simply left unfilled.
                    string living1Theme = midweekSchedule.Living1Theme;
                    if (midweekSchedule.Living1Type == (int)LivingTypes.LocalNeeds)
                    {
                        living1Theme = JWSchedulerDataObject.GetLocalNeedsTitle(midweekSchedule, PartTypes.Living1);
                    }
                    string living2Theme = midweekSchedule.Living2Theme;
                    if (midweekSchedule.Living2Type == (int)LivingTypes.LocalNeeds)
                    {
                        living2Theme = JWSchedulerDataObject.GetLocalNeedsTitle(midweekSchedule, PartTypes.Living2);
                    }
                    string living3Theme = midweekSchedule.Living3Theme;
                    if (midweekSchedule.Living3Type == (int)LivingTypes.LocalNeeds)
                    {
                        living3Theme = JWSchedulerDataObject.GetLocalNeedsTitle(midweekSchedule, PartTypes.Living3);
                    }

                    // Living 1 is filled here for every layout; living 2 and 3 are filled inside
                    // the row-removal block, so a layout whose week table is not found gets no
                    // text for them.
                    if (!string.IsNullOrWhiteSpace(living1Theme))
                        templateDocument.Replace("<LP1W" + w.ToString() + ">", living1Theme + langChar1 + midweekSchedule.Living1Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2, true, true);

                    //Remove Empty Parts
                    if (j < templateDocument.Sections[n].Tables.Count)
                    {
                        // Row removal works on the current week's table and only when that index
                        // exists; with fewer tables in the section, the week keeps every row and
                        // only the placeholders decide what shows.
                        Table tab = templateDocument.Sections[n].Tables[j] as Table;

                        // Rows are removed from the bottom of the table upward: first a row whose
                        // index depends on the week being a CircuitOverseer week, then living 3,
                        // living 2, field ministry 4, field ministry 3 and finally the auxiliary
                        // school rows. A removal never shifts rows above it, so each fixed index
                        // holds only while this order is kept. Example for a "1 Week" file on a
                        // CircuitOverseer week with one school and no living 2, living 3, part 3
                        // or part 4: indexes 21, 17, 16, 12, 11, 6 and 2. The first matching name
                        // wins throughout, so a path containing both "Shades" and "2 Weeks" is
                        // treated as Shades.
                        if (eventThisMidweek != null && eventThisMidweek.Type == EventTypes.CircuitOverseer)
                        {
                            if (templateFile.Contains("Simple"))
                            {
                                // Simple template keeps this row
                            }
                            else if (templateFile.Contains("Shades"))
                            {
                                // The CircuitOverseer index is two higher than the ordinary-week
                                // index for the same layout (18 against 16), and three higher for
                                // the 1 Week and 2 Weeks files (21 against 18).
                                tab.Rows.RemoveAt(18);
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(17);
                            }
                            else if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks"))
                            {
                                tab.Rows.RemoveAt(21);
                            }
                            else if (templateFile.Contains("S-140"))
                            {
                                tab.Rows.RemoveAt(19);
                            }
                        }
                        else
                        {
                            // The 4 Weeks and Alternate files match no branch in this step, so
                            // they lose no row here.
                            if (templateFile.Contains("Simple"))
                            {
                                // Simple template keeps this row
                            }
                            else if (templateFile.Contains("Shades"))// all the remove tables don't count the header/month label in the table rows
                            {
                                tab.Rows.RemoveAt(16);
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(15);
                            }
                            else if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks"))
                            {
                                tab.Rows.RemoveAt(18);
                            }
                            else if (templateFile.Contains("S-140"))
                            {
                                tab.Rows.RemoveAt(17); //CBS is separated from living apply so a separate extra row is removed
                            }
                        }

                        // When living 3 is absent its row goes; the Simple index is one higher
                        // when the week has two schools, matching the two-school variant picked at
                        // the start. When present, its text is written instead.
                        if (string.IsNullOrWhiteSpace(living3Theme))
                        {
                            if (templateFile.Contains("Simple"))
                            {
                                if (midweekSchedule.SchoolsThisWeek == 1)
                                {
                                    // Example: a one-school Simple week without living 3 or living
                                    // 2 removes 14 and then 13, so both indexes still point at the
                                    // intended rows.
                                    tab.Rows.RemoveAt(14);
                                }
                                else
                                {
                                    tab.Rows.RemoveAt(15);
                                }
                            }
                            else if (templateFile.Contains("Shades"))
                            {
                                tab.Rows.RemoveAt(15);
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(14);
                            }
                            else if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks"))
                            {
                                tab.Rows.RemoveAt(17);
                            }
                            else if (templateFile.Contains("4 Weeks"))
                            {
                                tab.Rows.RemoveAt(11);
                            }
                            else if (templateFile.Contains("S-140"))
                            {
                                tab.Rows.RemoveAt(16);
                            }
                        }
                        else
                        {
                            // Written with its length in the chosen bracket style.
                            templateDocument.Replace("<LP3W" + w.ToString() + ">", living3Theme + langChar1 + midweekSchedule.Living3Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2, true, true);
                        }

                        // Living 2 sits one row above living 3 in every layout, so its index is
                        // always one lower and stays valid after living 3's row is gone.
                        if (string.IsNullOrWhiteSpace(living2Theme))
                        {
                            if (templateFile.Contains("Simple"))
                            {
                                if (midweekSchedule.SchoolsThisWeek == 1)
                                {
                                    tab.Rows.RemoveAt(13);
                                }
                                else
                                {
                                    tab.Rows.RemoveAt(14);
                                }
                            }
                            else if (templateFile.Contains("Shades"))
                            {
                                tab.Rows.RemoveAt(14);
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(13);
                            }
                            else if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks"))
                            {
                                tab.Rows.RemoveAt(16);
                            }
                            else if (templateFile.Contains("4 Weeks"))
                            {
                                tab.Rows.RemoveAt(10);
                            }
                            else if (templateFile.Contains("S-140"))
                            {
                                tab.Rows.RemoveAt(15);
                            }
                        }
                        else
                        {
                            templateDocument.Replace("<LP2W" + w.ToString() + ">", living2Theme + langChar1 + midweekSchedule.Living2Length.ToString() + " " + langUI.MinutesAbbreviation + langChar2, true, true);
                        }

                        // Row removal follows HelperMethods.GetApplyPartType rather than the
                        // Apply4Type compared earlier; only the helper's answer decides whether
                        // this row is dropped.
                        if (HelperMethods.GetApplyPartType(PartTypes.Apply4, midweekSchedule) == ApplyPartTypes.None)
                        {
                            if (templateFile.Contains("Simple"))
                            {
                                if (midweekSchedule.SchoolsThisWeek == 1)
                                {
                                    tab.Rows.RemoveAt(10);
                                }
                                else
                                {
                                    tab.Rows.RemoveAt(11);
                                }
                            }
                            else if (templateFile.Contains("Shades"))
                            {
                                tab.Rows.RemoveAt(11);
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(10);
                            }
                            else if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks"))
                            {
                                tab.Rows.RemoveAt(12);
                            }
                            else if (templateFile.Contains("4 Weeks"))
                            {
                                tab.Rows.RemoveAt(8);
                            }
                            else if (templateFile.Contains("S-140"))
                            {
                                tab.Rows.RemoveAt(11);
                            }
                        }

                        // Part 3 is handled after part 4 because its row is above; in Shades, for
                        // instance, 11 is removed before 10.
                        if (HelperMethods.GetApplyPartType(PartTypes.Apply3, midweekSchedule) == ApplyPartTypes.None)
                        {
                            if (templateFile.Contains("Simple"))
                            {
                                if (midweekSchedule.SchoolsThisWeek == 1)
                                {
                                    tab.Rows.RemoveAt(9);
                                }
                                else
                                {
                                    tab.Rows.RemoveAt(10);
                                }
                            }
                            else if (templateFile.Contains("Shades"))
                            {
                                tab.Rows.RemoveAt(10);
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(9);
                            }
                            else if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks"))
                            {
                                tab.Rows.RemoveAt(11);
                            }
                            else if (templateFile.Contains("4 Weeks"))
                            {
                                tab.Rows.RemoveAt(7);
                            }
                            else if (templateFile.Contains("S-140"))
                            {
                                tab.Rows.RemoveAt(10);
                            }
                        }

                        // For a one-school week the auxiliary rows go last because they are
                        // highest in the table. Simple and Shades need nothing, since their
                        // one-school variant was picked at the start, and the S-140 file keeps its
                        // rows.
                        if (midweekSchedule.SchoolsThisWeek < 2)
                        {
                            if (templateFile.Contains("S-140"))
                            {
                                // S-140 template keeps these rows
                            }
                            else if (templateFile.Contains("Landscape"))
                            {
                                tab.Rows.RemoveAt(4);
                            }
                            else if (!templateFile.Contains("Simple") && !templateFile.Contains("Shades"))
                            {
                                if (templateFile.Contains("1 Week") || templateFile.Contains("2 Weeks") || templateFile.Contains("S-140"))
                                {
                                    // Removing 6 before 2 keeps index 6 pointing at the same row.
                                    tab.Rows.RemoveAt(6);
                                    tab.Rows.RemoveAt(2);
                                }
                                else if (templateFile.Contains("4 Weeks"))
                                {
                                    tab.Rows.RemoveAt(3);
                                }
                                else if (templateFile.Contains("Alternate"))
                                {
                                    // Alternate removes no rows here and instead blanks its
                                    // auxiliary counselor label.
                                    templateDocument.Replace("<AUX_COUNSELORW" + w.ToString() + ">", "", true, true);
                                }
                            }
                        }
                        else
                        {
                            // Weeks with two or more schools label the auxiliary counselor cell in
                            // the Alternate layout.
                            if (templateFile.Contains("Alternate"))
                            {
                                templateDocument.Replace("<AUX_COUNSELORW" + w.ToString() + ">", langUI.AuxiliaryClassroomCounselor, true, true);
                            }
                        }
                    }

                    // The helper returns the start times shown as TA through TX; indexes 0 to 16
                    // are read, so the list needs at least 17 entries or the exception ends in the
                    // catch block.
                    var timings = HelperMethods.GetMidweekMeetingTimings(JWSchedulerDataObject, midweekSchedule, LanguageGroup, eventThisMidweek);
                    templateDocument.Replace("<TA" + w.ToString() + ">", timings[0].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TB" + w.ToString() + ">", timings[1].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TC" + w.ToString() + ">", timings[2].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TD" + w.ToString() + ">", timings[3].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TE" + w.ToString() + ">", timings[4].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TF" + w.ToString() + ">", timings[5].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TG" + w.ToString() + ">", timings[6].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TH" + w.ToString() + ">", timings[7].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TI" + w.ToString() + ">", timings[8].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TJ" + w.ToString() + ">", timings[9].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TK" + w.ToString() + ">", timings[10].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    if (midweekSchedule.Living2Length > 0)
                    {
                        // TL and TM are written only when living 2 or 3 has a length; otherwise
                        // their placeholders are left for the final cleanup.
                        templateDocument.Replace("<TL" + w.ToString() + ">", timings[11].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    }
                    if (midweekSchedule.Living3Length > 0)
                    {
                        templateDocument.Replace("<TM" + w.ToString() + ">", timings[12].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    }
                    templateDocument.Replace("<TN" + w.ToString() + ">", timings[13].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TO" + w.ToString() + ">", timings[14].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TP" + w.ToString() + ">", timings[15].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);
                    templateDocument.Replace("<TX" + w.ToString() + ">", timings[16].ToString(JWSchedulerDataObject.Settings.TimeFormatShort), true, true);

                    //Assignments
                    string sCFGName = "", sCFG6Name = "", sCFG7Name = "", sCFG8Name = "";
                    // Each part is looked up twice: GetCLMAssignmentPersonName gives the name in
                    // the chosen format for a part, school number and group, and
                    // GetCLMAssignmentPersonID gives the ID, which is recorded when positive.
                    string sARPName = "";
                    string sFDSPNAME = "", sFSRPERSONNAME = "", sAPRSONALGEMSNAME = "";
                    string sGRPNAME = "", sOTHERNAME = "", sKEYNAME = "";
                    string sCNDNAME = "";
                    string sRDNAME = "";

                    int iPID = 0;

                    // School number 1 is passed for parts held once per meeting; the auxiliary
                    // counselors below use 2 and 3 to select the second and third school.
                    sCFGName = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Chairman, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Chairman, 1, LanguageGroup?.ID ?? -2);
                    // Example: congregation ID 5 and person ID 42 give the key "5-42".
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sARPName = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.OpeningPrayer, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.OpeningPrayer, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sFDSPNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.ClosingPrayer, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.ClosingPrayer, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sFSRPERSONNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.TreasuresTalk, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.TreasuresTalk, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sAPRSONALGEMSNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.SpiritualGems, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.SpiritualGems, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sGRPNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Living1, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Living1, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sOTHERNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Living2, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Living2, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sKEYNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Living3, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Living3, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sCNDNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.CBS, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.CBS, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sRDNAME = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.CBSReader, 1, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.CBSReader, 1, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    // Both auxiliary counselors are looked up and recorded whatever
                    // SchoolsThisWeek says.
                    sCFG6Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 2, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 2, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    sCFG7Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 3, LanguageGroup?.ID ?? -2, nameFormat);
                    iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.AuxiliaryClassroomCounselor, 3, LanguageGroup?.ID ?? -2);
                    if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                    // Alternate layouts put every school into one cell per part, one line per
                    // school, while the other layouts have a separate placeholder for each school.
                    if (templateFile.Contains("Alternate"))
                    {
                        // The CBS cell shows labelled conductor and reader on two lines; their IDs
                        // were already recorded above, so they are not added again here.
                        sCFG8Name = langUI.Conductor + ": " + JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.CBS, 1, LanguageGroup?.ID ?? -2, nameFormat) + Environment.NewLine +
                                    langUI.Reader + ": " + JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.CBSReader, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        string sBRSName = "";
                        string sAND4Name = "", sAND6Name = "";
                        string sAND3Name = "", sAND5Name = "";

                        sBRSName = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.BibleReading, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.BibleReading, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        sAND3Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply1, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply1, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        sAND4Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply1Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply1Assistant, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        sAND5Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply2, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply2, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        sAND6Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply2Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply2Assistant, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        string sAND7Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply3, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply3, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        string sAND8Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply3Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply3Assistant, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        string sAND9Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply4, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply4, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }
                        string sAND10Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply4Assistant, 1, LanguageGroup?.ID ?? -2, nameFormat);
                        iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply4Assistant, 1, LanguageGroup?.ID ?? -2);
                        if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                        //First School
                        string studS1 = "", apply1S1 = "", apply2S1 = "", apply3S1 = "", apply4S1 = "";
                        // School 1 lines carry no prefix. A student and assistant join as "A & B",
                        // and an assistant without a student is left out.
                        if (!string.IsNullOrWhiteSpace(sBRSName))
                            studS1 = sBRSName;
                        if (!string.IsNullOrWhiteSpace(sAND3Name))
                        {
                            apply1S1 = sAND3Name;
                            if (!string.IsNullOrWhiteSpace(sAND4Name))
                            {
                                apply1S1 += " & " + sAND4Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(sAND5Name))
                        {
                            apply2S1 = sAND5Name;
                            if (!string.IsNullOrWhiteSpace(sAND6Name))
                            {
                                apply2S1 += " & " + sAND6Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(sAND7Name))
                        {
                            apply3S1 = sAND7Name;
                            if (!string.IsNullOrWhiteSpace(sAND8Name))
                            {
                                apply3S1 += " & " + sAND8Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(sAND9Name))
                        {
                            apply4S1 = sAND9Name;
                            if (!string.IsNullOrWhiteSpace(sAND10Name))
                            {
                                apply4S1 += " & " + sAND10Name;
                            }
                        }

                        // Schools 2 and 3 each append a line that starts with their short label,
                        // for example "A & B", a line break, then Auxiliary1Short + ": C & D". A
                        // school whose student name is blank adds no line for that part. With one
                        // school the loop does not run, and a school number above 3 gets an empty
                        // prefix.
                        for (int s = 2; s <= midweekSchedule.SchoolsThisWeek; s++)
                        {
                            string s2Text = "";
                            if (s == 2)
                            {
                                s2Text = langUI.Auxiliary1Short;
                            }
                            else if (s == 3)
                            {
                                s2Text = langUI.Auxiliary2Short;
                            }

                            // The school 1 name variables are reused for each further school;
                            // school 1's text was already copied into studS1 and the apply
                            // strings, so overwriting them changes nothing already built.
                            sBRSName = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.BibleReading, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.BibleReading, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND3Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply1, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply1, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND4Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply1Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply1Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND5Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply2, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply2, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND6Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply2Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply2Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND7Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply3, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply3, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND8Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply3Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply3Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND9Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply4, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply4, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            sAND10Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply4Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply4Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            if (!string.IsNullOrWhiteSpace(sBRSName))
                                studS1 += Environment.NewLine + s2Text + ": " + sBRSName;
                            if (!string.IsNullOrWhiteSpace(sAND3Name))
                            {
                                apply1S1 += Environment.NewLine + s2Text + ": " + sAND3Name;
                                if (!string.IsNullOrWhiteSpace(sAND4Name))
                                {
                                    apply1S1 += " & " + sAND4Name;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(sAND5Name))
                            {
                                apply2S1 += Environment.NewLine + s2Text + ": " + sAND5Name;
                                if (!string.IsNullOrWhiteSpace(sAND6Name))
                                {
                                    apply2S1 += " & " + sAND6Name;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(sAND7Name))
                            {
                                apply3S1 += Environment.NewLine + s2Text + ": " + sAND7Name;
                                if (!string.IsNullOrWhiteSpace(sAND8Name))
                                {
                                    apply3S1 += " & " + sAND8Name;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(sAND9Name))
                            {
                                apply4S1 += Environment.NewLine + s2Text + ": " + sAND9Name;
                                if (!string.IsNullOrWhiteSpace(sAND10Name))
                                {
                                    apply4S1 += " & " + sAND10Name;
                                }
                            }

                        }

                        // One replacement per part writes the combined text of all schools for
                        // this week slot.
                        templateDocument.Replace("<READINGW" + w.ToString() + "_MEM>", studS1, true, true);
                        templateDocument.Replace("<AP1W" + w.ToString() + "_MEM>", apply1S1, true, true);
                        templateDocument.Replace("<AP2W" + w.ToString() + "_MEM>", apply2S1, true, true);
                        templateDocument.Replace("<AP3W" + w.ToString() + "_MEM>", apply3S1, true, true);
                        templateDocument.Replace("<AP4W" + w.ToString() + "_MEM>", apply4S1, true, true);
                    }
                    else
                    {
                        // The other layouts use one placeholder per school, for example
                        // <AP1W2S1_MEM> for field ministry 1 in week slot 2, school 1.
                        for (int s = 1; s <= midweekSchedule.SchoolsThisWeek; s++)
                        {
                            string sBRSName = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.BibleReading, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.BibleReading, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND3Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply1, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply1, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND4Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply1Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply1Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND5Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply2, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply2, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND6Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply2Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply2Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND7Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply3, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply3, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND8Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply3Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply3Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND9Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply4, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply4, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            string sAND10Name = JWSchedulerDataObject.GetCLMAssignmentPersonName(midweekSchedule.Date, PartTypes.Apply4Assistant, s, LanguageGroup?.ID ?? -2, nameFormat);
                            iPID = JWSchedulerDataObject.GetCLMAssignmentPersonID(midweekSchedule.Date, PartTypes.Apply4Assistant, s, LanguageGroup?.ID ?? -2);
                            if (iPID > 0) { personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + iPID.ToString()); }

                            // A blank Bible reading name leaves its placeholder, which is emptied
                            // after the loop.
                            if (!string.IsNullOrWhiteSpace(sBRSName))
                                templateDocument.Replace("<BRW" + w.ToString() + "S" + s.ToString() + "_MEM>", sBRSName, true, true);

                            // Student and assistant are joined as "A & B"; an assistant without a
                            // student is left out.
                            string sAND3New = "", sAND5New = "", sAND7New = "", sAND9New = "";
                            if (!string.IsNullOrWhiteSpace(sAND3Name))
                            {
                                sAND3New = sAND3Name;
                                if (!string.IsNullOrWhiteSpace(sAND4Name))
                                {
                                    sAND3New += " & " + sAND4Name;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(sAND5Name))
                            {
                                sAND5New = sAND5Name;
                                if (!string.IsNullOrWhiteSpace(sAND6Name))
                                {
                                    sAND5New += " & " + sAND6Name;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(sAND7Name))
                            {
                                sAND7New = sAND7Name;
                                if (!string.IsNullOrWhiteSpace(sAND8Name))
                                {
                                    sAND7New += " & " + sAND8Name;
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(sAND9Name))
                            {
                                sAND9New = sAND9Name;
                                if (!string.IsNullOrWhiteSpace(sAND10Name))
                                {
                                    sAND9New += " & " + sAND10Name;
                                }
                            }

                            // S-140 joins student and assistant with "/" instead, for example
                            // "A/B".
                            if (templateFile.Contains("S-140"))
                            {
                                sAND3New = sAND3New.Replace(" & ", "/");
                                sAND5New = sAND5New.Replace(" & ", "/");
                                sAND7New = sAND7New.Replace(" & ", "/");
                                sAND9New = sAND9New.Replace(" & ", "/");
                            }

                            // Blank strings are written as well, so these placeholders are emptied
                            // at once when nobody is assigned.
                            templateDocument.Replace("<AP1W" + w.ToString() + "S" + s.ToString() + "_MEM>", sAND3New, true, true);
                            templateDocument.Replace("<AP2W" + w.ToString() + "S" + s.ToString() + "_MEM>", sAND5New, true, true);
                            templateDocument.Replace("<AP3W" + w.ToString() + "S" + s.ToString() + "_MEM>", sAND7New, true, true);
                            templateDocument.Replace("<AP4W" + w.ToString() + "S" + s.ToString() + "_MEM>", sAND9New, true, true);
                        }

                        //remove placeholder text if there is only one school
                        templateDocument.Replace("<BRW" + w + "S1_MEM>", "", true, true);
                        // S1 and S2 placeholders not written above, such as a school beyond
                        // SchoolsThisWeek or a blank reading name, are emptied here; any S3
                        // placeholders are left for the final regex.
                        templateDocument.Replace("<AP1W" + w + "S1_MEM>", "", true, true);
                        templateDocument.Replace("<AP2W" + w + "S1_MEM>", "", true, true);
                        templateDocument.Replace("<AP3W" + w + "S1_MEM>", "", true, true);
                        templateDocument.Replace("<AP4W" + w + "S1_MEM>", "", true, true);
                        templateDocument.Replace("<BRW" + w + "S2_MEM>", "", true, true);
                        templateDocument.Replace("<AP1W" + w + "S2_MEM>", "", true, true);
                        templateDocument.Replace("<AP2W" + w + "S2_MEM>", "", true, true);
                        templateDocument.Replace("<AP3W" + w + "S2_MEM>", "", true, true);
                        templateDocument.Replace("<AP4W" + w + "S2_MEM>", "", true, true);

                        // Non-Alternate CBS cell: "conductor/reader" names, or only the conductor
                        // when no reader is set.
                        if (!string.IsNullOrWhiteSpace(sRDNAME))
                        {
                            sCFG8Name = sCNDNAME + "/" + sRDNAME;
                        }
                        else
                        {
                            sCFG8Name = sCNDNAME;
                        }
                    }

                    // Week-slot placeholders are replaced document-wide, but earlier pages no
                    // longer contain this slot's names, so only the current page changes.
                    templateDocument.Replace("<CHAIRMANW" + w.ToString() + ">", sCFGName, true, true);
                    templateDocument.Replace("<OPENINGPRAYERW" + w.ToString() + ">", sARPName, true, true);
                    templateDocument.Replace("<CLOSINGPRAYERW" + w.ToString() + ">", sFDSPNAME, true, true);

                    // Landscape gives each auxiliary counselor its own placeholder. The others
                    // combine them as "1: A, 2: B", or only A when the third school has no
                    // counselor, and append " / " and the attendance group name when afg exists.
                    if (templateFile.Contains("Landscape"))
                    {
                        templateDocument.Replace("<AUX1W" + w.ToString() + ">", sCFG6Name, true, true);
                        templateDocument.Replace("<AUX2W" + w.ToString() + ">", sCFG7Name, true, true);
                    }
                    else
                    {
                        string sCfgNameNew = sCFG6Name;
                        if (!string.IsNullOrWhiteSpace(sCFG7Name))
                        {
                            sCfgNameNew = "1: " + sCFG6Name + ", 2: " + sCFG7Name;
                        }
                        if (afg != null)
                        {
                            templateDocument.Replace("<AUXW" + w.ToString() + ">", sCfgNameNew + " / " + afg.Name, true, true);
                        }
                        else
                        {
                            templateDocument.Replace("<AUXW" + w.ToString() + ">", sCfgNameNew, true, true);
                        }
                    }

                    // Names for the treasures talk, gems and the three living parts; a blank name
                    // empties the cell.
                    templateDocument.Replace("<TREASURESW" + w.ToString() + "_MEM>", sFSRPERSONNAME, true, true);
                    templateDocument.Replace("<GEMSW" + w.ToString() + "_MEM>", sAPRSONALGEMSNAME, true, true);
                    templateDocument.Replace("<LP1W" + w.ToString() + "_MEM>", sGRPNAME, true, true);
                    templateDocument.Replace("<LP2W" + w.ToString() + "_MEM>", sOTHERNAME, true, true);
                    templateDocument.Replace("<LP3W" + w.ToString() + "_MEM>", sKEYNAME, true, true);

                    // On a CircuitOverseer week the CBS cells show the abbreviation with the
                    // trimmed COName and the reader cell is emptied. Only the printed names
                    // change; the conductor and reader IDs were already recorded. A null COName
                    // throws and ends in the catch block.
                    if (eventThisMidweek != null && eventThisMidweek.Type == EventTypes.CircuitOverseer)
                    {
                        sCFG8Name = langUI.CircuitOverseerAbbreviation + ": " + midweekSchedule.COName.Trim();
                        sCNDNAME = langUI.CircuitOverseerAbbreviation + ": " + midweekSchedule.COName.Trim();
                        sRDNAME = "";
                    }

                    // Written after the CircuitOverseer override so that the override, not the
                    // assigned names, is what appears.
                    templateDocument.Replace("<CBSW" + w.ToString() + "_MEMS>", sCFG8Name, true, true);
                    templateDocument.Replace("<CBSCONDUCTW" + w.ToString() + ">", sCNDNAME, true, true);
                    templateDocument.Replace("<CBSREADERW" + w.ToString() + ">", sRDNAME, true, true);

                    // The next week uses the following table and the next slot number.
                    ++j;
                    ++w;
                }

                //Delete Leftover Week Parts
                if (templateFile.Contains("2 Weeks") || templateFile.Contains("S-140"))
                {
                    // After the loop n points at the last page. With 1, 3 or 5 weeks a 2 Weeks or
                    // S-140 last page holds only one week, and when its section has three tables
                    // the last, unused one is removed. Example: 3 weeks fill pages of 2 and 1, so
                    // the second page drops its spare table.
                    if ((weeks.Count == 1 || weeks.Count == 3 || weeks.Count == 5) && templateDocument.Sections[n].Tables.Count == 3)
                    {
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                    }
                }
                else if (templateFile.Contains("4 Weeks"))
                {
                    // Trailing tables are removed while the count matches; each check sees the
                    // count left by the one before. Example: one week with five tables removes at
                    // 5, then 4, then 3, leaving 2. Two weeks can remove up to two tables and
                    // three weeks one.
                    if (weeks.Count == 1 || weeks.Count == 5)
                    {
                        if (templateDocument.Sections[n].Tables.Count == 5)
                        {
                            templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        }
                        if (templateDocument.Sections[n].Tables.Count == 4)
                        {
                            templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        }
                        if (templateDocument.Sections[n].Tables.Count == 3) //this should never satisfy the if statement but this is needed or an error will occur, this causes the book study table to be deleted if it's the 4th week of a month with 4 or 5 weeks per month, but that's the same behavior as the programmed templates, so I'll leave it in to maintain that
                        {
                            templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        }
                    }
                    else if (weeks.Count == 2)
                    {
                        if (templateDocument.Sections[n].Tables.Count == 5)
                        {
                            templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        }
                        if (templateDocument.Sections[n].Tables.Count == 4)
                        {
                            templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        }
                    }
                    else if (weeks.Count == 3)
                    {
                        if (templateDocument.Sections[n].Tables.Count == 5)
                        {
                            templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        }
                    }
                }
                else if (templateFile.Contains("Alternate"))
                {
                    // Alternate removes 5 minus the week count from the end: four tables for one
                    // week down to one for four weeks; five or more weeks remove none. These
                    // counts use the total number of weeks.
                    if (weeks.Count == 1)
                    {
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                    }
                    else if (weeks.Count == 2)
                    {
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                    }
                    else if (weeks.Count == 3)
                    {
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                    }
                    else if (weeks.Count == 4)
                    {
                        templateDocument.Sections[n].Tables.RemoveAt(templateDocument.Sections[n].Tables.Count - 1);
                    }
                }

                // The lazy pattern matches from each "<" to the nearest ">", so adjacent
                // placeholders such as "<A><B>" are removed one by one and the text between
                // placeholders survives. Any other text in angle brackets, including data inserted
                // above, is removed as well.
                Regex regex = new Regex("<.*?>"); //remove placeholder text that was not overwritten
                templateDocument.Replace(regex, "");

                //Save To File
                if (fileFormat == ReportFileFormats.Word)
                {
                    // Word, PDF and XPS are written directly by Spire.Doc; a format value outside
                    // the four handled here writes no file, and the method still returns true.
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

                    // Each page is rendered as a metafile, CombinePageImages joins them into one
                    // image, and that image is saved as PNG whatever extension outputFile has.
                    HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                // Close releases the loaded document; the field still refers to it until the next
                // call replaces it.
                templateDocument.Close();

                // Reached only when every step above finished without an exception; the list holds
                // one key per positive-ID assignment found.
                return (true, personsWithPart);
            }
            catch (Exception exp)
            {
                // The error is reported with the congregation's ProgramUI, not the selected
                // language's. personsWithPart is the list gathered so far, or, when the failure
                // came before it was reset, whatever the field held before this call.
                HelperMethods.HandlePrintingException(exp, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }
    }
}
