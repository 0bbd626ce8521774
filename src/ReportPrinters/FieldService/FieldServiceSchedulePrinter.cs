/*
 * Fills a Word template with the field service meeting schedule and saves it as Word, PDF, XPS or
 * PNG through the Spire.Doc library. SaveScheduleWeek appends one copy of the template per week
 * and places each day's meetings into morning and afternoon rows through ProcessDay.
 * SaveScheduleMonth fills a single calendar table with one row per week. Both build each meeting's
 * description with GetFSMeetingText, which records the conductor and custom-assignment person it
 * writes in the shared personsWithPart list. Each save method resets that list at its start and
 * returns it with a success flag. Placeholders in angle brackets are replaced with localized text,
 * and any that remain are erased before saving.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Newtonsoft.Json;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Controls;

namespace JW_Scheduler.ReportPrinters.FieldService
{
    /// <summary>
    /// Prints the FieldServiceSchedule
    /// </summary>
    class FieldServiceSchedulePrinter
    {
        /// <summary>
        /// Source of the meetings, locations, persons, territories, settings and localized labels,
        /// and the object that receives progress updates.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// The document that SaveScheduleWeek builds up across all weeks; SaveScheduleMonth works
        /// on its own local document instead.
        /// </summary>
        private Document templateDocument;
        /// <summary>
        /// Holds "congregationID-personID" keys added by GetFSMeetingText. Each save method
        /// replaces it with a new list before writing, and the same key is added again for every
        /// further meeting that person leads.
        /// </summary>
        List<string> personsWithPart;

        public FieldServiceSchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }


        /// <summary>
        /// Writes one template copy per week into a single document and saves it to outputFile.
        /// Returns true with the persons list on success, or false after showing an error window.
        /// Landscape templates hold all seven days in one table; other templates split
        /// Monday–Thursday and Friday–Sunday over two tables.
        /// </summary>
        public (bool, List<string>) SaveScheduleWeek(List<Week> weeks, bool includeTerritories, bool includeAddresses, 
            bool simplifyGroupArrangements, bool hideGroupArrangements, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            personsWithPart = new List<string>();
            JWSchedulerDataObject.WaitingProgressPercent = 0;
            // Each week adds an equal share of 100 to the progress value: for example, 4 weeks add
            // 25 each and end at 100.
            double progressByWeekDivider = 100.0 / weeks.Count();

            // The layout is chosen only by the template path containing "Landscape" with exactly
            // that casing.
            bool isLandscape = templateFilePath.Contains("Landscape");
            try
            {
                int iSection = 0;
                foreach (Week week in weeks)
                {
                    // Go to next week
                    JWSchedulerDataObject.WaitingProgressPercent += progressByWeekDivider;

                    // The first week starts a fresh document from the template. Each later week
                    // appends another copy of the template, which is expected to add exactly one
                    // section, so iSection keeps the section index of the current week.
                    if (week == weeks.FirstOrDefault())
                    {
                        // Load template first year
                        templateDocument = new Document();
                        templateDocument.LoadFromFile(templateFilePath);
                    }
                    else
                    {
                        // New month. Just apend to same document
                        templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        iSection++;
                    }

                    // Replace works on the whole document with case-sensitive, whole-word
                    // matching. Earlier weeks' placeholders are already filled or erased, so only
                    // the newly appended copy is affected.
                    templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceSchedule, true, true);
                    templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    string dateRangeText;
                    // The span ends six days after week.Date, so it covers seven days whatever the
                    // variable name says.
                    DateTime thursday = week.Date.AddDays(6);
                    // The start is shortened by what it shares with the end. The same month gives
                    // "dd - dd MMMM yyyy", the same year but different months gives "dd MMMM - dd
                    // MMMM yyyy", and a span across a year change prints both dates in full.
                    if (week.Date.Month == thursday.Date.Month)
                    {
                        dateRangeText = week.Date.ToString("dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + thursday.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                    }
                    else if (week.Date.Year == thursday.Date.Year)
                    {
                        dateRangeText = week.Date.ToString("dd MMMM", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + thursday.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                    }
                    else
                    {
                        dateRangeText = week.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + thursday.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                    }
                    templateDocument.Replace("<DATE_RANGE>", dateRangeText, true, true);
                    templateDocument.Replace("<MONDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Monday), true, true);
                    templateDocument.Replace("<TUESDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Tuesday), true, true);
                    templateDocument.Replace("<WEDNESDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Wednesday), true, true);
                    templateDocument.Replace("<THURSDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Thursday), true, true);
                    templateDocument.Replace("<FRIDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Friday), true, true);
                    templateDocument.Replace("<SATURDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Saturday), true, true);
                    templateDocument.Replace("<SUNDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Sunday), true, true);
                    // The print stamp uses the program's date format setting rather than the
                    // congregation culture's format.
                    templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    // Tables[1] is the second table of the current week's section; the weekday
                    // columns are expected there.
                    Table table1 = templateDocument.Sections[iSection].Tables[1] as Table;
                    // Each call passes the meetings of one calendar day, at offsets 0 to 6 from
                    // week.Date. ProcessDay takes the column from the weekday, not from the
                    // offset.
                    ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                    ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(1)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                    ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(2)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                    ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(3)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);

                    // In landscape all seven days go into the first table; otherwise Friday to
                    // Sunday go into Tables[2], with their own column numbering.
                    if (isLandscape)
                    {
                        ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(4)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                        ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(5)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                        ProcessDay(table1, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(6)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                    }
                    else
                    {
                        Table table2 = templateDocument.Sections[iSection].Tables[2] as Table;
                        ProcessDay(table2, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(4)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                        ProcessDay(table2, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(5)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                        ProcessDay(table2, JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == week.Date.Date.AddDays(6)).ToList(), includeTerritories, includeAddresses, simplifyGroupArrangements, hideGroupArrangements, isLandscape, nameFormat);
                    }
                    // Erases every leftover angle-bracket token, such as cell placeholders of days
                    // without meetings, so they neither print nor get matched by the next week's
                    // Replace calls. The lazy .*? stops at the first '>', so "<A> text <B>" loses
                    // only the two tags and keeps the text.
                    templateDocument.Replace(new Regex("<.*?>"), "");
                }

                // Any format value other than these four writes no file but still returns true.
                if (fileFormat == ReportFileFormats.Word) { templateDocument.SaveToFile(outputFile, FileFormat.Docx); }
                else if (fileFormat == ReportFileFormats.PDF) { templateDocument.SaveToFile(outputFile, FileFormat.PDF); }
                else if (fileFormat == ReportFileFormats.XPS) { templateDocument.SaveToFile(outputFile, FileFormat.XPS); }
                else if (fileFormat == ReportFileFormats.Image) 
                {
                    // SaveToImages renders every page as a metafile, and the helper joins those
                    // pages into one image that is saved as PNG.
                    HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                return (true, personsWithPart);
            }
            catch (IOException)
            {
                // Dispatcher.Invoke runs the modal window on the UI thread and waits until it is
                // closed, so false is returned only after the user dismisses it.
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    CustomErrorSmallView errorWindow = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose, "")
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    };
                    errorWindow.ShowDialog();
                }));
                return (false, personsWithPart);
            }
            catch (Exception ex)
            {
                // The last frame of the exception's trace is the outermost one, the frame in this
                // method where the failing call chain began. Its line number is 0 when no debug
                // symbols are available.
                var st = new System.Diagnostics.StackTrace(ex, true);
                int line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    CustomErrorCrashView errorWindow = new CustomErrorCrashView("SaveSchedule() - Line: " + line.ToString() + Environment.NewLine + ex.ToString())
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    };
                    errorWindow.ShowDialog();
                }));
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// Writes one day's meetings into the table: the column comes from the weekday, row 1 takes
        /// times before noon and row 2 times from noon on. The caller must pass meetings that share
        /// one date, because only the first meeting sets the column. An empty list writes nothing.
        /// </summary>
        private void ProcessDay(Table table, List<FieldServiceMeeting> fieldServiceMeetings, bool includeTerritories, bool includeAddresses, 
            bool simplifyGroupArrangements, bool hideGroupArrangements, bool isLandscape, NameFormats nameFormat)
        {
            int colNo = 0;

            if (fieldServiceMeetings.Count == 0) { return; }
            // DayOfWeek numbers Sunday as 0, so subtracting one maps Monday to Saturday onto
            // columns 0 to 5, and Sunday is moved to column 6.
            if (fieldServiceMeetings.First().Date.DayOfWeek == DayOfWeek.Sunday) { colNo = 6; }
            else { colNo = (int)fieldServiceMeetings.First().Date.DayOfWeek - 1; }
            // The portrait second table holds only Friday, Saturday and Sunday, in columns 0, 1
            // and 2. Monday to Thursday keep columns 0 to 3 in the first table.
            if (!isLandscape)
            {
                if (fieldServiceMeetings.First().Date.DayOfWeek == DayOfWeek.Friday) { colNo = 0; }
                else if (fieldServiceMeetings.First().Date.DayOfWeek == DayOfWeek.Saturday) { colNo = 1; }
                else if (fieldServiceMeetings.First().Date.DayOfWeek == DayOfWeek.Sunday) { colNo = 2; }
            }

            for (int a = 0; a <= 1; a++)
            {
                List<FieldServiceMeeting> listByMorningOrAfternoon = new List<FieldServiceMeeting>();
                // A meeting at exactly 12:00 counts as afternoon and lands in row 2.
                if (a == 0) { listByMorningOrAfternoon = fieldServiceMeetings.Where(x => x.Date.Hour < 12).OrderBy(x => x.Date).ToList(); }
                else { listByMorningOrAfternoon = fieldServiceMeetings.Where(x => x.Date.Hour >= 12).OrderBy(x => x.Date).ToList(); }
                if (listByMorningOrAfternoon.Count > 0)
                {
                    // Row 0 is never written: morning goes to row 1, afternoon to row 2.
                    int rowNo = a + 1;
                    bool first = true;
                    foreach (FieldServiceMeeting fieldServiceMeeting in listByMorningOrAfternoon)
                    {
                        // With hideGroupArrangements, a meeting with at least one group is skipped
                        // entirely. Because first is cleared only after a meeting is written, the
                        // next shown meeting still takes the cell's first paragraph.
                        if (hideGroupArrangements && fieldServiceMeeting.FieldServiceGroups != null && fieldServiceMeeting.FieldServiceGroups.Count > 0) { continue; }
                        string time = "";
                        string label = "";
                        time = fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat);

                        string groups = "";
                        // Group names are joined with a trailing ", " that the trims below remove:
                        // groups A and B give "A, B, " and then "A, B".
                        foreach (FieldServiceGroup group in fieldServiceMeeting.FieldServiceGroups) { groups += group.Name + ", "; }
                        // Simplified mode replaces the whole description with the group list
                        // followed by the localized group-arrangements label. Otherwise the list
                        // goes in parentheses after the time, as in "09:30 (A, B)", and the full
                        // description from GetFSMeetingText follows.
                        if (!string.IsNullOrWhiteSpace(groups) & simplifyGroupArrangements)
                        {
                            label = groups.TrimEnd(' ').TrimEnd(',') + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.GroupArrangements;
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(groups)) { time += " (" + groups.TrimEnd(' ').TrimEnd(',') + ")"; }
                            label = GetFSMeetingText(fieldServiceMeeting, includeTerritories, includeAddresses, nameFormat);
                        }

                        if (first)
                        {
                            first = false;
                            // The first meeting overwrites the text of the cell's existing first
                            // paragraph, so the time replaces whatever the template had there. Its
                            // description goes into a new left-aligned paragraph.
                            table.Rows[rowNo].Cells[colNo].Paragraphs[0].Text = time;

                            Paragraph p = table.Rows[rowNo].Cells[colNo].AddParagraph();
                            p.Format.HorizontalAlignment = HorizontalAlignment.Left;
                            p.Text = label + Environment.NewLine;
                        }
                        else
                        {
                            // Each later meeting gets a paragraph with its time as a bold run,
                            // then a separate paragraph for its description. The trailing newline
                            // on each description leaves a gap before the next time.
                            Paragraph par = table.Rows[rowNo].Cells[colNo].AddParagraph();
                            TextRange tr1 = par.AppendText(time);
                            tr1.CharacterFormat.Bold = true;

                            table.Rows[rowNo].Cells[colNo].AddParagraph().Text = label + Environment.NewLine;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fills a single template copy as a calendar: the whole month when month is not null, or
        /// else one row for each given week. Saves in the chosen format. Any exception is passed to
        /// HandlePrintingException and gives a false result.
        /// </summary>
        public (bool, List<string>) SaveScheduleMonth(Month month, List<Week> weeks, bool includeTerritories, bool includeAddresses,
            bool simplifyGroupArrangements, bool hideGroupArrangements, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            personsWithPart = new List<string>();
            bool isLandscape = templateFilePath.Contains("Landscape");
            try
            {
                // Load template first year
                Document templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                // Paragraphs added below use this style, 10 point in landscape and 9 point
                // otherwise. It is registered in the document's styles so ApplyStyle can find it
                // by name.
                ParagraphStyle paragraphStyle = new ParagraphStyle(templateDocument);
                paragraphStyle.Name = "FontStyle";
                if (isLandscape) { paragraphStyle.CharacterFormat.FontSize = 10; }
                else { paragraphStyle.CharacterFormat.FontSize = 9; }
                templateDocument.Styles.Add(paragraphStyle);

                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceSchedule, true, true);
                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                string dateRangeText;
                if (month != null)
                {
                    dateRangeText = month.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                }
                else
                {

                    // Without a month, the range runs from the first week's start to six days
                    // after the last week's start, shortened by the same rules as the weekly
                    // header. An empty weeks list makes LastOrDefault return null, and the
                    // exception that follows ends in a false result.
                    DateTime lastThursday = weeks.LastOrDefault().Date.AddDays(6);
                    if (weeks.FirstOrDefault().Date.Month == lastThursday.Date.Month)
                    {
                        dateRangeText = (weeks.FirstOrDefault().Date.ToString("dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + lastThursday.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
                    }
                    else if (weeks.FirstOrDefault().Date.Year == lastThursday.Date.Year)
                    {
                        dateRangeText = (weeks.FirstOrDefault().Date.ToString("dd MMMM", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + lastThursday.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
                    }
                    else
                    {
                        dateRangeText = (weeks.FirstOrDefault().Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + lastThursday.Date.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
                    }
                }
                templateDocument.Replace("<DATE_RANGE>", dateRangeText, true, true);
                templateDocument.Replace("<MONDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Monday), true, true);
                templateDocument.Replace("<TUESDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Tuesday), true, true);
                templateDocument.Replace("<WEDNESDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Wednesday), true, true);
                templateDocument.Replace("<THURSDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Thursday), true, true);
                templateDocument.Replace("<FRIDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Friday), true, true);
                templateDocument.Replace("<SATURDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Saturday), true, true);
                templateDocument.Replace("<SUNDAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(DayOfWeek.Sunday), true, true);
                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // The template is loaded only once here, so the calendar table is in the first
                // section.
                Table table1 = templateDocument.Sections[0].Tables[1] as Table;

                // Month
                if (month != null)
                {
                    // Days fill rows from row 1, in columns Monday 0 to Sunday 6, and a new row
                    // starts after each Sunday. A month starting on a Sunday therefore puts day 1
                    // alone in the last column of row 1.
                    int row = 1;
                    // Walks from month.Date up to, but not including, the same day one month
                    // later. month.Date is expected to be the first of the month.
                    for (DateTime date = month.Date; date < month.Date.AddMonths(1); date = date.AddDays(1))
                    {
                        int col = (int)date.DayOfWeek - 1;
                        if (date.DayOfWeek == DayOfWeek.Sunday) { col = 6; }

                        // DAY
                        table1.Rows[row].Cells[col].Paragraphs[0].Text = date.Day.ToString();

                        // Schedule
                        string scheduleText = "";
                        bool first = true;
                        // All of the date's meetings, in time order, are joined into one block
                        // separated by empty lines. Each entry starts with its time, then "|
                        // groups" and the localized label in simplified mode, or the groups, " | "
                        // and the GetFSMeetingText description otherwise.
                        foreach (FieldServiceMeeting fieldServiceMeeting in JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == date.Date).OrderBy(x => x.Date))
                        {
                            if (hideGroupArrangements && fieldServiceMeeting.FieldServiceGroups != null && fieldServiceMeeting.FieldServiceGroups.Count > 0) { continue; }
                            if (first) { first = false; }
                            else { scheduleText += Environment.NewLine + Environment.NewLine; }
                            scheduleText += fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat);

                            string groups = "";
                            foreach (FieldServiceGroup group in fieldServiceMeeting.FieldServiceGroups) { groups += group.Name + ", "; }
                            if (!string.IsNullOrWhiteSpace(groups) & simplifyGroupArrangements)
                            {
                                scheduleText += " | " + groups.TrimEnd(' ').TrimEnd(',') + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.GroupArrangements;
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(groups)) { scheduleText += " " + groups.TrimEnd(' ').TrimEnd(','); }
                                scheduleText += " | ";
                                scheduleText += GetFSMeetingText(fieldServiceMeeting, includeTerritories, includeAddresses, nameFormat);
                            }
                        }
                        // The whole block goes in as one run with embedded line breaks, in a new
                        // paragraph below the day number.
                        Paragraph paragraph1 = table1.Rows[row].Cells[col].AddParagraph();
                        paragraph1.ApplyStyle(paragraphStyle.Name);
                        paragraph1.AppendText(scheduleText);


                        if (date.DayOfWeek == DayOfWeek.Sunday) { row++; }
                    }


                    // If monday or sunday not use hide number
                    if (DayOfWeekInMonth(month, DayOfWeek.Monday) < 5 || DayOfWeekInMonth(month, DayOfWeek.Sunday) < 5)
                    {
                        // Row 6 is the sixth week row, which is needed exactly when the month has
                        // five Mondays and five Sundays. A 31-day month starting on a Monday has
                        // only four Sundays, so its 29th to 31st fit in row 5 and row 6 is
                        // removed. A 31-day month starting on a Sunday has five of each and fills
                        // row 6 with its 30th and 31st.
                        table1.Rows.RemoveAt(6);
                    }
                }

                // Weeks
                else
                {
                    // Each week fills one row with the seven days from week.Date. The column comes
                    // from the weekday, so a week starting on Monday fills its row from column 0
                    // to 6.
                    int row = 1;
                    foreach (Week week in weeks)
                    {
                        // Current Week
                        for (DateTime date = week.Date; date <= week.Date.AddDays(6); date = date.AddDays(1))
                        {
                            int col = (int)date.DayOfWeek - 1;
                            if (date.DayOfWeek == DayOfWeek.Sunday) { col = 6; }

                            // DAY
                            table1.Rows[row].Cells[col].Paragraphs[0].Text = date.Day.ToString();

                            // Schedule
                            string scheduleText = "";
                            bool first = true;
                            foreach (FieldServiceMeeting fieldServiceMeeting in JWSchedulerDataObject.FieldServiceMeetingsList.Where(x => x.Date.Date == date.Date).OrderBy(x => x.Date))
                            {
                                if (hideGroupArrangements && fieldServiceMeeting.FieldServiceGroups != null && fieldServiceMeeting.FieldServiceGroups.Count > 0) { continue; }
                                if (first) { first = false; }
                                else { scheduleText += Environment.NewLine + Environment.NewLine; }
                                scheduleText += fieldServiceMeeting.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat);

                                string groups = "";
                                foreach (FieldServiceGroup group in fieldServiceMeeting.FieldServiceGroups) { groups += group.Name + ", "; }
                                if (!string.IsNullOrWhiteSpace(groups) & simplifyGroupArrangements)
                                {
                                    scheduleText += " | " + groups.TrimEnd(' ').TrimEnd(',') + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.GroupArrangements;
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(groups)) { scheduleText += " " + groups.TrimEnd(' ').TrimEnd(','); }
                                    scheduleText += " | ";
                                    scheduleText += GetFSMeetingText(fieldServiceMeeting, includeTerritories, includeAddresses, nameFormat);
                                }
                            }
                            Paragraph paragraph1 = table1.Rows[row].Cells[col].AddParagraph();
                            paragraph1.ApplyStyle(paragraphStyle.Name);
                            paragraph1.AppendText(scheduleText);
                        }
                        // The row advances once per week, so the table needs a row for every week
                        // passed. A missing row throws, and the catch returns false.
                        row++;
                    }
                }

                // Removes the remaining placeholders
                templateDocument.Replace(new Regex("<.*?>"), "");

                if (fileFormat == ReportFileFormats.Word) { templateDocument.SaveToFile(outputFile, FileFormat.Docx); }
                else if (fileFormat == ReportFileFormats.PDF) { templateDocument.SaveToFile(outputFile, FileFormat.PDF); }
                else if (fileFormat == ReportFileFormats.XPS) { templateDocument.SaveToFile(outputFile, FileFormat.XPS); }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page, index 0, is rendered and saved as PNG, unlike the
                    // weekly output, which merges all pages.
                    templateDocument.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// Builds a multi-line description: location name with optional address, conductor, custom
        /// assignment, territories and notes, each on its own line and left out when empty or not
        /// found. A null meeting gives an empty string. It also adds the persons it writes to
        /// personsWithPart, so that list must already exist.
        /// </summary>
        private string GetFSMeetingText(FieldServiceMeeting fieldServiceMeeting, bool includeTerritories, bool includeAddresses, NameFormats nameFormat)
        {
            string text = "";
            if (fieldServiceMeeting != null)
            {
                // Location
                FieldServiceLocation fieldServiceLocation = JWSchedulerDataObject.FieldServiceLocationsList.FirstOrDefault(x => x.ID == fieldServiceMeeting.LocationID);
                // Without a matching location the text starts empty, so the first line added below
                // begins with a line break.
                if (fieldServiceLocation != null)
                {
                    text = fieldServiceLocation.Name;
                    if (includeAddresses && !string.IsNullOrWhiteSpace(fieldServiceLocation.Address))
                    {
                        text += Environment.NewLine + fieldServiceLocation.Address;
                    }
                }

                // Conductor
                Person conductor = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == fieldServiceMeeting.ConductorID);
                // A conductor ID of -2 is not looked up in the person list. A Person with that ID
                // and the localized circuit-overseer label is created instead, so the conductor
                // line is still written.
                if (fieldServiceMeeting.ConductorID == -2) { conductor = new Person() { PersonID = -2, FirstName = JWSchedulerDataObject.ProgramUI.CircuitOverseer }; }
                if (conductor != null)
                {
                    text += Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Conductor + ": " + JWSchedulerDataObject.GetPersonName(conductor.PersonID, nameFormat);
                    // Key format is congregation ID, hyphen, person ID: congregation 3 and person
                    // 17 give "3-17".
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + conductor.PersonID);
                }

                // CustomAssignment
                Person customAssignment = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == fieldServiceMeeting.CustomAssignmentPersonID);
                if (customAssignment != null)
                {
                    text += Environment.NewLine + JWSchedulerDataObject.CongregationSchedule.CustomFSAssignmentName + ": " + JWSchedulerDataObject.GetPersonName(customAssignment.PersonID, nameFormat);
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + customAssignment.PersonID);
                }

                // Territories
                string territories = "";
                if (includeTerritories)
                {
                    // A territory ID of 0 or less means none. Each set ID adds its code and name,
                    // and the trim removes the trailing separator: only the first two set gives
                    // "X, Y", and the first and third give "X, Z".
                    if (fieldServiceMeeting.TerritoryID1 > 0) { territories += JWSchedulerDataObject.GetTerritoryCodeAndName(fieldServiceMeeting.TerritoryID1) + ", "; }
                    if (fieldServiceMeeting.TerritoryID2 > 0) { territories += JWSchedulerDataObject.GetTerritoryCodeAndName(fieldServiceMeeting.TerritoryID2) + ", "; }
                    if (fieldServiceMeeting.TerritoryID3 > 0) { territories += JWSchedulerDataObject.GetTerritoryCodeAndName(fieldServiceMeeting.TerritoryID3); }
                    territories = territories.TrimEnd(' ').TrimEnd(',');
                }
                if (!string.IsNullOrWhiteSpace(territories)) { text += Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Territories + ": " + territories; }

                // Note
                if (!string.IsNullOrWhiteSpace(fieldServiceMeeting.Notes)) { text += Environment.NewLine + fieldServiceMeeting.Notes; }
            }
            return text;
        }


        /// <summary>
        /// Retunrs the amount of a given day of the week in some specified month
        /// </summary>
        /// <param name="month">The month that is going to be check</param>
        /// <param name="dayOfWeek">The day of the week that is going to be count</param>
        /// <returns></returns>
        private static int DayOfWeekInMonth(Month month, DayOfWeek dayOfWeek)
        {
            int amount = 0;
            // Counting starts from the 1st whatever day month.Date holds. For example, a 31-day
            // month starting on a Monday gives 5 for Monday and 4 for Sunday.
            DateTime firstOfMonth = new DateTime(month.Date.Year, month.Date.Month, 1);
            for (int a = 0; a < DateTime.DaysInMonth(month.Date.Year, month.Date.Month); a++)
            {
                if (firstOfMonth.AddDays(a).DayOfWeek == dayOfWeek) { amount++; }
            }
            return amount;
        }
    }
}
