/*
 * Fills a Word template with a cleaning duty roster for a range of months and saves it as Word,
 * PDF, XPS or a PNG image. SaveSchedule replaces the header placeholders and builds the list of
 * dates to print, one per meeting or one per week depending on the congregation's CleaningAssignBy
 * setting. It then looks up the eight cleaning duties for each date, writes one table row per
 * date, and drops unused columns and, if asked, the description table. While resolving each duty
 * it calls AddGroupOverseerAndAssistantFromDuty, which appends identifiers of the people involved
 * to the personsWithPart field. SaveSchedule resets that field at its start and returns it, so the
 * two methods share it within a single call.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc.Collections;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using Spire.Doc.Interface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using static JW_Scheduler.Helpers.HelperMethods;

namespace JW_Scheduler.ReportPrinters.Duties
{
    /// <summary>
    /// Takes the shared data object through the primary constructor; every lookup for names,
    /// duties, settings and progress goes through it.
    /// </summary>
    internal class CleaningSchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
    {
        /// <summary>
        /// Holds the constructor argument so both methods can reach congregation data, duties and
        /// UI text.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject = jwSchedulerDataObject;
        /// <summary>
        /// Collects "congregationID-personID" strings for everyone with a part in the printed
        /// range; filled by AddGroupOverseerAndAssistantFromDuty and returned by SaveSchedule.
        /// Nothing removes duplicates, so a person who appears on several dates is listed several
        /// times.
        /// </summary>
        private List<string> personsWithPart;

        /// <summary>
        /// Produces the report and returns whether it was saved, plus the collected person
        /// identifiers. The first section of the template must hold a roster table at index 1 and a
        /// description table at index 2, and angle-bracket placeholders are swapped for
        /// congregation text. Any exception goes to HandlePrintingException and becomes a false
        /// result instead of propagating.
        /// </summary>
        public (bool result, List<string> personsAssigned) SaveSchedule
            (
            Month startMonth,
            Month endMonth,
            bool includeCleaningDescription,
            NameFormats nameFormat,
            string templateFilePath,
            string outputFile,
            ReportFileFormats fileFormat
            )
        {
            try
            {
                // Reset on every call so identifiers from an earlier report do not carry into this
                // one; the helper adds to this list, so it must exist before the date loop.
                personsWithPart = [];

                // Formatted with the congregation's culture, so month names follow its language.
                var selectedMonthRangeString = GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                Document doc = new();
                // The template is read from disk on each call; output goes only to outputFile,
                // never back to the template.
                doc.LoadFromFile(templateFilePath);

                // The two true arguments make each match case-sensitive and whole-word only; every
                // occurrence of the placeholder in the document is replaced.
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CleaningSchedule, true, true);
                doc.Replace("<DATE_RANGE>", selectedMonthRangeString, true, true);
                doc.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                doc.Replace("<CLEANING_TYPE1>", JWSchedulerDataObject.CongregationSchedule.CleaningType1, true, true);
                doc.Replace("<CLEANING_TYPE2>", JWSchedulerDataObject.CongregationSchedule.CleaningType2, true, true);
                doc.Replace("<CLEANING_TYPE3>", JWSchedulerDataObject.CongregationSchedule.CleaningType3, true, true);
                doc.Replace("<CLEANING_TYPE4>", JWSchedulerDataObject.CongregationSchedule.CleaningType4, true, true);
                doc.Replace("<GARDEN_CARE>", JWSchedulerDataObject.CongregationLanguageUI.GardenCare, true, true);
                // The printed stamp joins the localized label and the current local time,
                // formatted with the user's DateFormat setting.
                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Index of the table row being written; output starts at row 1, below the
                // template's header row, and advances by one per date.
                var mtgHeaderRow = 1;
                var dateString = "";

                // The roster is the second table in the first section; the table at index 2,
                // handled near the end, holds the descriptions.
                Table mtgTable = doc.Sections[0].Tables[1] as Table;

                // Each entry is the key under which duties are stored and looked up below, not
                // necessarily the meeting date itself.
                List<DateTime> Dates = [];

                // In meeting mode every calendar day in the range is checked, and each day that
                // falls on the midweek or weekend meeting weekday adds one key.
                if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Meeting)
                {
                    // Runs up to, but not including, one month after endMonth.Date, so a range
                    // ending on a month's first day covers that whole month.
                    for (var date = startMonth.Date; date < endMonth.Date.AddMonths(1); date = date.AddDays(1))
                    {
                        // Midweek meetings are keyed by the Monday that GetNextWeekday finds when
                        // starting six days before the meeting day. If both meeting days were the
                        // same weekday, only this branch would run and no weekend key would be
                        // added.
                        if (date.DayOfWeek == JWSchedulerDataObject.Congregation.MidweekMeetingDay)
                        {
                            Dates.Add(HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday));
                        }
                        else if (date.DayOfWeek == JWSchedulerDataObject.Congregation.WeekendMeetingDay)
                        {
                            // Weekend meetings use the same step with Saturday as the target
                            // weekday.
                            Dates.Add(HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Saturday));
                        }
                    }
                }
                else
                {
                    // In week mode the keys are Mondays seven days apart, starting from the Monday
                    // GetNextWeekday returns for startMonth.Date.
                    for (var date = HelperMethods.GetNextWeekday(startMonth.Date, DayOfWeek.Monday); date < endMonth.Date.AddMonths(1); date = date.AddDays(7))
                    {
                        Dates.Add(date);
                    }
                }

                // Progress is reset here and then advanced once per date, so the waiting display
                // moves from 0 towards 100 across the loop.
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                // Each date's share of 100 percent; for example, 20 dates give 5 each, so the
                // total reaches 100 after the last date. With no dates the loop below never runs
                // and progress stays at 0.
                var taskPercent = (double)100 / (double)Dates.Count();

                foreach (DateTime date in Dates)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += taskPercent;

                    if (JWSchedulerDataObject.CongregationSchedule.CleaningAssignBy == (int)CleaningAssignByOptions.Week)
                    {
                        // A week runs from the key date to six days later. If both ends share a
                        // month only the day is repeated, e.g. "Mar 10-16"; otherwise both months
                        // are shown, e.g. a week from 28 March prints "Mar 28-Apr 03" in an
                        // English culture.
                        if (date.Month == date.AddDays(6).Month)
                        {
                            dateString = date.ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + date.AddDays(6).ToString("dd");
                        }
                        else
                        {
                            dateString = date.ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + date.AddDays(6).ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                        }
                    }
                    else
                    {
                        // A Monday key is shown as the midweek meeting date and any other key as
                        // the weekend meeting date; each is converted from the key back to the
                        // real meeting day and formatted with ShortDateFormat.
                        if (date.DayOfWeek == DayOfWeek.Monday)
                        {
                            dateString = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(date, JWSchedulerDataObject)
                                .ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        }
                        else
                        {
                            dateString = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(date, JWSchedulerDataObject)
                                .ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        }
                    }

                    // Each slot takes the first duty whose stored date equals this key and whose
                    // type matches. A missing duty leaves its name empty, and any further duty of
                    // the same date and type is ignored. Types 1 to 3 fill the first three
                    // cleaning columns and type 4 fills the garden column, with two units each.
                    var duty1_1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType1U1).FirstOrDefault();
                    var duty1_2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType1U2).FirstOrDefault();
                    var duty2_1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType2U1).FirstOrDefault();
                    var duty2_2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType2U2).FirstOrDefault();
                    var duty3_1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType3U1).FirstOrDefault();
                    var duty3_2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType3U2).FirstOrDefault();
                    var dutyGarden1 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType4U1).FirstOrDefault();
                    var dutyGarden2 = JWSchedulerDataObject.DutiesList.Where(x => x.Date == date && x.Type == DutyTypes.CleaningType4U2).FirstOrDefault();

                    // Empty by default so an unassigned slot adds nothing to its cell.
                    var cleaning1Group1Name = "";
                    var cleaning1Group2Name = "";
                    var cleaning2Group1Name = "";
                    var cleaning2Group2Name = "";
                    var cleaning3Group1Name = "";
                    var cleaning3Group2Name = "";
                    var cleaningG1Group1Name = "";
                    var cleaningG1Group2Name = "";

                    // Identifiers are collected before the name is resolved, for every duty found,
                    // whatever its assignment type.
                    if (duty1_1 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(duty1_1);

                        // Persons and both kinds of group are looked up by UserID; any other
                        // assignment type falls through to the last branch, which names a
                        // neighbour congregation by NeighborCongregationID.
                        if (duty1_1.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            cleaning1Group1Name = JWSchedulerDataObject.GetPersonName(duty1_1.UserID, nameFormat);
                        }
                        else if (duty1_1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaning1Group1Name = JWSchedulerDataObject.GetFieldServiceGroupName(duty1_1.UserID);
                        }
                        else if (duty1_1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaning1Group1Name = JWSchedulerDataObject.GetOtherGroupName(duty1_1.UserID);
                        }
                        else
                        {
                            cleaning1Group1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty1_1.NeighborCongregationID);
                        }
                    }
                    if (duty1_2 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(duty1_2);

                        if (duty1_2.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            // Second-unit names start with a line break so that, appended to the
                            // first unit's name, each appears on its own line in the cell. If only
                            // the second unit is assigned, the cell begins with an empty line.
                            cleaning1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPersonName(duty1_2.UserID, nameFormat)}";
                        }
                        else if (duty1_2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaning1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetFieldServiceGroupName(duty1_2.UserID)}";
                        }
                        else if (duty1_2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaning1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetOtherGroupName(duty1_2.UserID)}";
                        }
                        else
                        {
                            cleaning1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty1_2.NeighborCongregationID)}";
                        }
                    }

                    if (duty2_1 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(duty2_1);

                        if (duty2_1.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            cleaning2Group1Name = JWSchedulerDataObject.GetPersonName(duty2_1.UserID, nameFormat);
                        }
                        else if (duty2_1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaning2Group1Name = JWSchedulerDataObject.GetFieldServiceGroupName(duty2_1.UserID);
                        }
                        else if (duty2_1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaning2Group1Name = JWSchedulerDataObject.GetOtherGroupName(duty2_1.UserID);
                        }
                        else
                        {
                            cleaning2Group1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty2_1.NeighborCongregationID);
                        }
                    }
                    if (duty2_2 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(duty2_2);

                        if (duty2_2.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            cleaning2Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPersonName(duty2_2.UserID, nameFormat)}";
                        }
                        else if (duty2_2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaning2Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetFieldServiceGroupName(duty2_2.UserID)}";
                        }
                        else if (duty2_2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaning2Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetOtherGroupName(duty2_2.UserID)}";
                        }
                        else
                        {
                            cleaning2Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty2_2.NeighborCongregationID)}";
                        }
                    }

                    if (duty3_1 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(duty3_1);

                        if (duty3_1.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            // The interpolation yields the same text as the plain call used for
                            // the other first units.
                            cleaning3Group1Name = $"{JWSchedulerDataObject.GetPersonName(duty3_1.UserID, nameFormat)}";
                        }
                        else if (duty3_1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaning3Group1Name = JWSchedulerDataObject.GetFieldServiceGroupName(duty3_1.UserID);
                        }
                        else if (duty3_1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaning3Group1Name = JWSchedulerDataObject.GetOtherGroupName(duty3_1.UserID);
                        }
                        else
                        {
                            cleaning3Group1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty3_1.NeighborCongregationID);
                        }
                    }
                    if (duty3_2 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(duty3_2);

                        if (duty3_2.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            cleaning3Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPersonName(duty3_2.UserID, nameFormat)}";
                        }
                        else if (duty3_2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaning3Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetFieldServiceGroupName(duty3_2.UserID)}";
                        }
                        else if (duty3_2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaning3Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetOtherGroupName(duty3_2.UserID)}";
                        }
                        else
                        {
                            cleaning3Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty3_2.NeighborCongregationID)}";
                        }
                    }

                    if (dutyGarden1 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(dutyGarden1);

                        if (dutyGarden1.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            cleaningG1Group1Name = JWSchedulerDataObject.GetPersonName(dutyGarden1.UserID, nameFormat);
                        }
                        else if (dutyGarden1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaningG1Group1Name = JWSchedulerDataObject.GetFieldServiceGroupName(dutyGarden1.UserID);
                        }
                        else if (dutyGarden1.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaningG1Group1Name = JWSchedulerDataObject.GetOtherGroupName(dutyGarden1.UserID);
                        }
                        else
                        {
                            cleaningG1Group1Name = JWSchedulerDataObject.GetPublicSpeakerCongregationName(dutyGarden1.NeighborCongregationID);
                        }
                    }
                    if (dutyGarden2 is not null)
                    {
                        AddGroupOverseerAndAssistantFromDuty(dutyGarden2);

                        if (dutyGarden2.AssignTo == ScheduleAssignToTypes.Person)
                        {
                            cleaningG1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPersonName(dutyGarden2.UserID, nameFormat)}";
                        }
                        else if (dutyGarden2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup)
                        {
                            cleaningG1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetFieldServiceGroupName(dutyGarden2.UserID)}";
                        }
                        else if (dutyGarden2.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            cleaningG1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetOtherGroupName(dutyGarden2.UserID)}";
                        }
                        else
                        {
                            cleaningG1Group2Name = $"{Environment.NewLine}{JWSchedulerDataObject.GetPublicSpeakerCongregationName(dutyGarden2.NeighborCongregationID)}";
                        }
                    }

                    // The template already contains row 1, so the first date fills that row's
                    // existing first paragraphs and keeps the template's formatting.
                    if (mtgHeaderRow == 1)
                    {
                        mtgTable.Rows[mtgHeaderRow].Cells[0].Paragraphs[0].Text = dateString;
                        mtgTable.Rows[mtgHeaderRow].Cells[1].Paragraphs[0].Text = cleaning1Group1Name + cleaning1Group2Name;
                        mtgTable.Rows[mtgHeaderRow].Cells[2].Paragraphs[0].Text = cleaning2Group1Name + cleaning2Group2Name;
                        mtgTable.Rows[mtgHeaderRow].Cells[3].Paragraphs[0].Text = cleaning3Group1Name + cleaning3Group2Name;
                        mtgTable.Rows[mtgHeaderRow].Cells[4].Paragraphs[0].Text = cleaningG1Group1Name + cleaningG1Group2Name;
                    }
                    else
                    {
                        // Each later date appends a row, which becomes index mtgHeaderRow. Each of
                        // its cells receives a new paragraph with explicit alignment: the date
                        // right-aligned and the names left-aligned.
                        mtgTable.AddRow();

                        Paragraph columnDate = mtgTable.Rows[mtgHeaderRow].Cells[0].AddParagraph();
                        columnDate.Text = dateString;
                        columnDate.Format.HorizontalAlignment = HorizontalAlignment.Right;

                        Paragraph column1 = mtgTable.Rows[mtgHeaderRow].Cells[1].AddParagraph();
                        column1.Text = cleaning1Group1Name + cleaning1Group2Name;
                        column1.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        Paragraph column2 = mtgTable.Rows[mtgHeaderRow].Cells[2].AddParagraph();
                        column2.Text = cleaning2Group1Name + cleaning2Group2Name;
                        column2.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        Paragraph column3 = mtgTable.Rows[mtgHeaderRow].Cells[3].AddParagraph();
                        column3.Text = cleaning3Group1Name + cleaning3Group2Name;
                        column3.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        Paragraph columnG = mtgTable.Rows[mtgHeaderRow].Cells[4].AddParagraph();
                        columnG.Text = cleaningG1Group1Name + cleaningG1Group2Name;
                        columnG.Format.HorizontalAlignment = HorizontalAlignment.Left;
                    }

                    // Advances in step with the rows, so after n dates the roster has filled rows
                    // 1 to n.
                    mtgHeaderRow++;
                }

                // If Cleaning Group 4 is empty, hide that column
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType4))
                {
                    // Columns are removed from right to left (4, then 3, then 2) so the lower
                    // indices still point at their original columns; removing column 2 first would
                    // shift the garden column to index 3. The header row is included in each pass,
                    // and column 1 is never removed.
                    for (int i = 0; i < mtgTable.Rows.Count; i++)
                    {
                        mtgTable.Rows[i].Cells.RemoveAt(4);
                    }
                }

                // If Cleaning Group 3 is empty, hide that column
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType3))
                {
                    for (int i = 0; i < mtgTable.Rows.Count; i++)
                    {
                        mtgTable.Rows[i].Cells.RemoveAt(3);
                    }
                }

                // If Cleaning Group 2 is empty, hide that column
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.CleaningType2))
                {
                    for (int i = 0; i < mtgTable.Rows.Count; i++)
                    {
                        mtgTable.Rows[i].Cells.RemoveAt(2);
                    }
                }

                // Include instructions section
                if (includeCleaningDescription)
                {
                    // The description placeholders are filled only when requested, and the
                    // description table then stays in the output.
                    doc.Replace("<CLEANING_TYPE1_DESCRIPTION>", JWSchedulerDataObject.CongregationSchedule.CleaningType1Description, true, true);
                    doc.Replace("<CLEANING_TYPE2_DESCRIPTION>", JWSchedulerDataObject.CongregationSchedule.CleaningType2Description, true, true);
                    doc.Replace("<CLEANING_TYPE3_DESCRIPTION>", JWSchedulerDataObject.CongregationSchedule.CleaningType3Description, true, true);
                    doc.Replace("<CLEANING_TYPE4_DESCRIPTION>", JWSchedulerDataObject.CongregationSchedule.CleaningType4Description, true, true);
                }
                else
                {
                    // Otherwise the description table at index 2 is dropped whole, together with
                    // its unreplaced placeholders.
                    doc.Sections[0].Tables.RemoveAt(2);
                }

                if (fileFormat == ReportFileFormats.Word)
                {
                    doc.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    doc.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    doc.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // The image format renders only the first page, at index 0, and writes it as a
                    // PNG.
                    doc.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                // Closes the document after saving.
                doc.Close();

                // The list holds every identifier gathered across all dates, in the order the
                // duties were processed.
                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                // Failures during loading, filling or saving are reported through the shared
                // handler; the returned list then holds only what was gathered before the failure.
                HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// Records who has a part in a duty. A person assignment adds that person directly. A field
        /// service group adds the first overseer and the first assistant found for it in
        /// PersonsListHere, if there are any. Other groups and neighbour congregations add nothing.
        /// </summary>
        void AddGroupOverseerAndAssistantFromDuty(Duty duty)
        {
            if (duty.AssignTo == ScheduleAssignToTypes.Person)
            {
                // The identifier puts the congregation ID first; for example, congregation 7 and
                // user 42 give "7-42".
                personsWithPart.Add($"{JWSchedulerDataObject.Congregation.ID}-{duty.UserID}");
                return;
            }

            // Only field service groups are looked up. For any other assignment type the group
            // stays null and nothing is added, and the same happens when no group matches the ID.
            var group = duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup
                ? JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == duty.UserID)
                : null;

            if (group is not null)
            {
                // Only the first match is taken for each role, so a second overseer or assistant
                // in the same group is not recorded.
                var groupOverseer = JWSchedulerDataObject.PersonsListHere
                    .FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);

                var groupAssistant = JWSchedulerDataObject.PersonsListHere
                    .FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Assistant);

                if (groupOverseer is not null)
                {
                    personsWithPart.Add($"{JWSchedulerDataObject.Congregation.ID}-{groupOverseer.PersonID}");
                }

                if (groupAssistant is not null)
                {
                    personsWithPart.Add($"{JWSchedulerDataObject.Congregation.ID}-{groupAssistant.PersonID}");
                }
            }
        }
    }
}
