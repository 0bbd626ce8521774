/*
 * Builds a duties schedule document from a Spire.Doc Word template and saves it as Word, PDF, XPS
 * or a PNG image. SaveSchedule first fills the document-wide header placeholders. It then lists
 * the duty dates for the month range, either meeting days or weekly Mondays, and for each date
 * looks up the assigned persons and writes them into the template's first table. The layout is
 * picked by text in the template path: a cloned table per date, two or three weeks per cloned
 * table, or one growing table. Every assignment it meets is recorded as "congregationID-userID"
 * and returned with a success flag.
 */
namespace JW_Scheduler.ReportPrinters.Duties;

using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Holds one shared data object and rebuilds the person list on every SaveSchedule call, so one
/// instance should not run two saves at the same time.
/// </summary>
internal class DutiesSchedulePrinter
{
    /// <summary>
    /// Source of congregation, schedule, duties, settings and language texts; SaveSchedule also
    /// writes its WaitingProgressPercent while it works.
    /// </summary>
    private readonly JWSchedulerDataObject JWSchedulerDataObject;
    /// <summary>
    /// Cleared at the start of each SaveSchedule and filled with one "congregationID-userID" entry
    /// per assignment found. A person with several duties appears several times.
    /// </summary>
    private List<string> personsWithPart;
    /// <summary>
    /// Only stores the data object; no template or document work happens until SaveSchedule.
    /// </summary>
    public DutiesSchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
    {
        this.JWSchedulerDataObject = jwSchedulerDataObject;
    }
    /// <summary>
    /// Returns true with the collected person keys when the file is written. On any exception it
    /// returns false with whatever keys were gathered before the failure. The layout depends on the
    /// template path containing "Alternate", "2-Columns" or "3-Columns", checked in that order; any
    /// other path uses the single-table layout.
    /// </summary>
    public (bool success, List<string> personsWithPart) SaveSchedule(Month startMonth, Month endMonth, bool showDayNames, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
    {
        try
        {
			personsWithPart = new List<string>();
			// Range text for the DATE_RANGE placeholder, built in the congregation's language
			// culture.
			string monthRangeStr = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);
			
            Document spireDocument = new();
            // The loaded template is edited in memory only; nothing touches outputFile until the
            // save step near the end.
            spireDocument.LoadFromFile(templateFilePath);
            // These replacements run on the whole document before any table is cloned, so the
            // duty-name headers inside the template table are already filled when clones are taken
            // from it.
            spireDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
            spireDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.DutiesSchedule, true, true);
			spireDocument.Replace("<DATE_RANGE>", monthRangeStr, true, true);
			spireDocument.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
            spireDocument.Replace("<DUTY1>", JWSchedulerDataObject.CongregationSchedule.Duty1Name, true, true);
            spireDocument.Replace("<DUTY2>", JWSchedulerDataObject.CongregationSchedule.Duty2Name, true, true);
            spireDocument.Replace("<DUTY3>", JWSchedulerDataObject.CongregationSchedule.Duty3Name, true, true);
            spireDocument.Replace("<DUTY4>", JWSchedulerDataObject.CongregationSchedule.Duty4Name, true, true);
            spireDocument.Replace("<DUTY5>", JWSchedulerDataObject.CongregationSchedule.Duty5Name, true, true);
            spireDocument.Replace("<DUTY6>", JWSchedulerDataObject.CongregationSchedule.Duty6Name, true, true);
            spireDocument.Replace("<DUTY7>", JWSchedulerDataObject.CongregationSchedule.Duty7Name, true, true);
            spireDocument.Replace("<DUTY8>", JWSchedulerDataObject.CongregationSchedule.Duty8Name, true, true);
            spireDocument.Replace("<DUTY9>", JWSchedulerDataObject.CongregationSchedule.Duty9Name, true, true);
			// Uses the current local time in the user's configured date format, prefixed by the
			// localized "Printed" label.
			spireDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
			// Only the single-table layout uses isFirstRow and rowCounter. The first date
			// overwrites the template's row 1, and later dates are appended from index 2 on. This
			// matches AddRow placing each new row at rowCounter when the table starts with two
			// rows.
			bool isFirstRow = true;
            int rowCounter = 2;
			string dateRangeStr = "";
            // The first table of the first section is the template for every layout.
            // duplicatedTable starts as the same object and is replaced by clones in the
            // multi-table layouts.
            Table dutyTable = spireDocument.Sections[0].Tables[0] as Table;
            Table duplicatedTable = dutyTable;

            // Each entry is a Monday or Saturday key date. The loop below tells midweek from
            // weekend entries by whether the date is a Monday.
            List<DateTime> dutyDates = new();
            // Mode 1 yields one entry per meeting day in the range. Any other value yields one
            // entry per week.
            if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 1) // Congregation Days
            {
                // Walks every calendar day from startMonth.Date up to, but not including, one
                // month after endMonth.Date.
                for (DateTime date = startMonth.Date; date < endMonth.Date.AddMonths(1); date = date.AddDays(1))
                {
                    if (date.DayOfWeek == JWSchedulerDataObject.Congregation.MidweekMeetingDay)
                    {
                        // A midweek meeting day is keyed by the Monday that GetNextWeekday returns
                        // when started six days earlier. That Monday is the date stored on the
                        // matching Duty records.
                        dutyDates.Add(HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Monday));
                    }
                    else if (date.DayOfWeek == JWSchedulerDataObject.Congregation.WeekendMeetingDay)
                    {
                        // A weekend meeting day is keyed the same way, but by Saturday.
                        dutyDates.Add(HelperMethods.GetNextWeekday(date.AddDays(-6), DayOfWeek.Saturday));
                    }
                }
            }
            else
            {
                // Weekly mode steps seven days from the Monday GetNextWeekday returns for
                // startMonth.Date, stopping before one month past endMonth.Date.
                for (DateTime date = HelperMethods.GetNextWeekday(startMonth.Date, DayOfWeek.Monday); date < endMonth.Date.AddMonths(1); date = date.AddDays(7))
                {
                    dutyDates.Add(date);
                }
            }
            // Progress restarts at 0 and gains an equal share per date. For example, 8 dates add
            // 12.5 each and reach 100 after the last one. With no dates the share is infinite in
            // double arithmetic, but the loop then never adds it.
            JWSchedulerDataObject.WaitingProgressPercent = 0;
            double waitPercentage = 100.0 / dutyDates.Count();
            int tableCreateCounter = 1;
            // Sorting keeps rows and tables in date order. In meeting-day mode, mapping to Mondays
            // and Saturdays need not keep scan order.
            foreach (DateTime dutyDate in dutyDates.OrderBy(x => x.Date))
            {
                JWSchedulerDataObject.WaitingProgressPercent += waitPercentage;
                // Mode 0 shows a week span; any other mode shows the meeting date itself.
                if (JWSchedulerDataObject.CongregationSchedule.DutiesAssignBy == 0)
                {
                    // The end day is six days after the Monday. For example, Mar 04 gives "Mar
                    // 04-10" in one month, and Mar 28 crosses into April, giving "Mar 28-Apr 03".
                    if (dutyDate.Month == dutyDate.AddDays(6).Month)
                    {
                        dateRangeStr = dutyDate.ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + dutyDate.AddDays(6).ToString("dd");
                    }
                    else
                    {
                        dateRangeStr = dutyDate.ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + "-" + dutyDate.AddDays(6).ToString("MMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                    }
                }
                else
                {
                    if (dutyDate.DayOfWeek == DayOfWeek.Monday)
                    {
                        // Converts the Monday key to the actual midweek meeting date for display.
                        DateTime congregationMeetingDate = HelperMethods.MondayDateToCongregationMidweekMeetingDateTime(dutyDate, JWSchedulerDataObject);
                        dateRangeStr = congregationMeetingDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        if (showDayNames)
                        {
                            // The day name comes from "dddd" without a culture argument, so it
                            // uses the current thread culture, not the congregation culture.
                            dateRangeStr += Environment.NewLine + congregationMeetingDate.ToString("dddd");
                        }
                    }
                    else
                    {
                        // Any non-Monday key is treated as a weekend entry.
                        DateTime congregationMeetingDate = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(dutyDate, JWSchedulerDataObject, null);
                        dateRangeStr = congregationMeetingDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        if (showDayNames)
                        {
                            dateRangeStr += Environment.NewLine + congregationMeetingDate.ToString("dddd");
                        }
                    }
                }

                // Only the first Duty of each type on this calendar date is used. Comparing .Date
                // ignores any time part on either side.
                Duty duty1P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P1 && x.Date.Date == dutyDate.Date);
                Duty duty1P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty1P2 && x.Date.Date == dutyDate.Date);
                Duty duty2P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P1 && x.Date.Date == dutyDate.Date);
                Duty duty2P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty2P2 && x.Date.Date == dutyDate.Date);
                Duty duty3P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P1 && x.Date.Date == dutyDate.Date);
                Duty duty3P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty3P2 && x.Date.Date == dutyDate.Date);
                Duty duty4P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P1 && x.Date.Date == dutyDate.Date);
                Duty duty4P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P2 && x.Date.Date == dutyDate.Date);
                Duty duty4P3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P3 && x.Date.Date == dutyDate.Date);
                Duty duty4P4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty4P4 && x.Date.Date == dutyDate.Date);
                Duty duty5P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P1 && x.Date.Date == dutyDate.Date);
                Duty duty5P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty5P2 && x.Date.Date == dutyDate.Date);
                Duty duty6P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P1 && x.Date.Date == dutyDate.Date);
                Duty duty6P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty6P2 && x.Date.Date == dutyDate.Date);
                Duty duty7P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P1 && x.Date.Date == dutyDate.Date);
                Duty duty7P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty7P2 && x.Date.Date == dutyDate.Date);
                Duty duty8P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P1 && x.Date.Date == dutyDate.Date);
                Duty duty8P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty8P2 && x.Date.Date == dutyDate.Date);
                Duty duty9P1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P1 && x.Date.Date == dutyDate.Date);
                Duty duty9P2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Duty9P2 && x.Date.Date == dutyDate.Date);

                // Each found assignment adds a key even when the same user already appears, so the
                // caller receives every occurrence.
                if (duty1P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty1P1.UserID.ToString());
                if (duty1P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty1P2.UserID.ToString());
                if (duty2P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty2P1.UserID.ToString());
                if (duty2P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty2P2.UserID.ToString());
                if (duty3P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty3P1.UserID.ToString());
                if (duty3P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty3P2.UserID.ToString());
                if (duty4P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty4P1.UserID.ToString());
                if (duty4P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty4P2.UserID.ToString());
                if (duty4P3 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty4P3.UserID.ToString());
                if (duty4P4 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty4P4.UserID.ToString());
                if (duty5P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty5P1.UserID.ToString());
                if (duty5P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty5P2.UserID.ToString());
                if (duty6P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty6P1.UserID.ToString());
                if (duty6P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty6P2.UserID.ToString());
                if (duty7P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty7P1.UserID.ToString());
                if (duty7P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty7P2.UserID.ToString());
                if (duty8P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty8P1.UserID.ToString());
                if (duty8P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty8P2.UserID.ToString());
                if (duty9P1 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty9P1.UserID.ToString());
                if (duty9P2 != null)
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + duty9P2.UserID.ToString());
                
                // An unassigned slot passes user ID 0 to GetPersonName. A second to fourth person
                // is appended on a new line only when the looked-up name is not blank, so the cell
                // never starts with an empty line unless the first slot is empty.
                string duty1Persons = JWSchedulerDataObject.GetPersonName(duty1P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty1P2?.UserID ?? 0, nameFormat, "", false)))
                    duty1Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty1P2?.UserID ?? 0, nameFormat, "", false);

                string duty2Persons = JWSchedulerDataObject.GetPersonName(duty2P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty2P2?.UserID ?? 0, nameFormat, "", false)))
                    duty2Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty2P2?.UserID ?? 0, nameFormat, "", false);

                string duty3Persons = JWSchedulerDataObject.GetPersonName(duty3P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty3P2?.UserID ?? 0, nameFormat, "", false)))
                    duty3Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty3P2?.UserID ?? 0, nameFormat, "", false);

                // Duty 4 is the only duty with four person slots; the others have two.
                string duty4Persons = JWSchedulerDataObject.GetPersonName(duty4P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty4P2?.UserID ?? 0, nameFormat, "", false)))
                    duty4Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty4P2?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty4P3?.UserID ?? 0, nameFormat, "", false)))
                    duty4Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty4P3?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty4P4?.UserID ?? 0, nameFormat, "", false)))
                    duty4Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty4P4?.UserID ?? 0, nameFormat, "", false);

                string duty5Persons = JWSchedulerDataObject.GetPersonName(duty5P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty5P2?.UserID ?? 0, nameFormat, "", false)))
                    duty5Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty5P2?.UserID ?? 0, nameFormat, "", false);

                string duty6Persons = JWSchedulerDataObject.GetPersonName(duty6P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty6P2?.UserID ?? 0, nameFormat, "", false)))
                    duty6Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty6P2?.UserID ?? 0, nameFormat, "", false);

                string duty7Persons = JWSchedulerDataObject.GetPersonName(duty7P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty7P2?.UserID ?? 0, nameFormat, "", false)))
                    duty7Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty7P2?.UserID ?? 0, nameFormat, "", false);

                string duty8Persons = JWSchedulerDataObject.GetPersonName(duty8P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty8P2?.UserID ?? 0, nameFormat, "", false)))
                    duty8Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty8P2?.UserID ?? 0, nameFormat, "", false);

                string duty9Persons = JWSchedulerDataObject.GetPersonName(duty9P1?.UserID ?? 0, nameFormat, "", false);
                if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(duty9P2?.UserID ?? 0, nameFormat, "", false)))
                    duty9Persons += Environment.NewLine + JWSchedulerDataObject.GetPersonName(duty9P2?.UserID ?? 0, nameFormat, "", false);

                // Each date gets its own clone of the template table, appended to the section. The
                // template keeps its placeholders so that every clone starts unfilled.
                if (templateFilePath.Contains("Alternate"))
                {
                    duplicatedTable = dutyTable.Clone();
                    spireDocument.Sections[0].Tables.Add(duplicatedTable);

                    duplicatedTable.Replace("<DATE_VALUE>", dateRangeStr, true, true);
                    duplicatedTable.Replace("<DUTY1_PERSONS>", duty1Persons, true, true);
                    duplicatedTable.Replace("<DUTY2_PERSONS>", duty2Persons, true, true);
                    duplicatedTable.Replace("<DUTY3_PERSONS>", duty3Persons, true, true);
                    duplicatedTable.Replace("<DUTY4_PERSONS>", duty4Persons, true, true);
                    duplicatedTable.Replace("<DUTY5_PERSONS>", duty5Persons, true, true);
                    duplicatedTable.Replace("<DUTY6_PERSONS>", duty6Persons, true, true);
                    duplicatedTable.Replace("<DUTY7_PERSONS>", duty7Persons, true, true);
                    duplicatedTable.Replace("<DUTY8_PERSONS>", duty8Persons, true, true);
                    duplicatedTable.Replace("<DUTY9_PERSONS>", duty9Persons, true, true);
                }
                else if (templateFilePath.Contains("2-Columns"))
                {
                    // The counter starts at 1, so odd dates create a new clone and fill its week-1
                    // placeholders, and even dates fill week 2 of the same clone. For example,
                    // five dates fill A.W1, A.W2, B.W1, B.W2 and C.W1. C's week-2 placeholders are
                    // cleared later by the regex.
                    if (tableCreateCounter % 2 == 0)
                    {
                        duplicatedTable.Replace("<DATE_VALUE_W2>", dateRangeStr, true, true);
                        duplicatedTable.Replace("<DUTY1_PERSONS_W2>", duty1Persons, true, true);
                        duplicatedTable.Replace("<DUTY2_PERSONS_W2>", duty2Persons, true, true);
                        duplicatedTable.Replace("<DUTY3_PERSONS_W2>", duty3Persons, true, true);
                        duplicatedTable.Replace("<DUTY4_PERSONS_W2>", duty4Persons, true, true);
                        duplicatedTable.Replace("<DUTY5_PERSONS_W2>", duty5Persons, true, true);
                        duplicatedTable.Replace("<DUTY6_PERSONS_W2>", duty6Persons, true, true);
                        duplicatedTable.Replace("<DUTY7_PERSONS_W2>", duty7Persons, true, true);
                        duplicatedTable.Replace("<DUTY8_PERSONS_W2>", duty8Persons, true, true);
                        duplicatedTable.Replace("<DUTY9_PERSONS_W2>", duty9Persons, true, true);
                    }
                    else
                    {
						duplicatedTable = dutyTable.Clone();
						spireDocument.Sections[0].Tables.Add(duplicatedTable);

						duplicatedTable.Replace("<DATE_VALUE_W1>", dateRangeStr, true, true);
                        duplicatedTable.Replace("<DUTY1_PERSONS_W1>", duty1Persons, true, true);
                        duplicatedTable.Replace("<DUTY2_PERSONS_W1>", duty2Persons, true, true);
                        duplicatedTable.Replace("<DUTY3_PERSONS_W1>", duty3Persons, true, true);
                        duplicatedTable.Replace("<DUTY4_PERSONS_W1>", duty4Persons, true, true);
                        duplicatedTable.Replace("<DUTY5_PERSONS_W1>", duty5Persons, true, true);
                        duplicatedTable.Replace("<DUTY6_PERSONS_W1>", duty6Persons, true, true);
                        duplicatedTable.Replace("<DUTY7_PERSONS_W1>", duty7Persons, true, true);
                        duplicatedTable.Replace("<DUTY8_PERSONS_W1>", duty8Persons, true, true);
                        duplicatedTable.Replace("<DUTY9_PERSONS_W1>", duty9Persons, true, true);
                    }
                    tableCreateCounter++;
                }
                else if (templateFilePath.Contains("3-Columns"))
                {
                    // A new clone starts whenever the counter is back at 1, and each clone takes
                    // three dates in W1, W2 and W3.
                    if (tableCreateCounter == 1)
                    {
                        duplicatedTable = dutyTable.Clone();
                        spireDocument.Sections[0].Tables.Add(duplicatedTable);
                    }

                    // The placeholder suffix is the counter, so the date fills the column for its
                    // position within the current clone.
                    duplicatedTable.Replace("<DATE_VALUE_W" + tableCreateCounter.ToString() + ">", dateRangeStr, true, true);
                    duplicatedTable.Replace("<DUTY1_PERSONS_W" + tableCreateCounter.ToString() + ">", duty1Persons, true, true);
                    duplicatedTable.Replace("<DUTY2_PERSONS_W" + tableCreateCounter.ToString() + ">", duty2Persons, true, true);
                    duplicatedTable.Replace("<DUTY3_PERSONS_W" + tableCreateCounter.ToString() + ">", duty3Persons, true, true);
                    duplicatedTable.Replace("<DUTY4_PERSONS_W" + tableCreateCounter.ToString() + ">", duty4Persons, true, true);
                    duplicatedTable.Replace("<DUTY5_PERSONS_W" + tableCreateCounter.ToString() + ">", duty5Persons, true, true);
                    duplicatedTable.Replace("<DUTY6_PERSONS_W" + tableCreateCounter.ToString() + ">", duty6Persons, true, true);
                    duplicatedTable.Replace("<DUTY7_PERSONS_W" + tableCreateCounter.ToString() + ">", duty7Persons, true, true);
                    duplicatedTable.Replace("<DUTY8_PERSONS_W" + tableCreateCounter.ToString() + ">", duty8Persons, true, true);
                    duplicatedTable.Replace("<DUTY9_PERSONS_W" + tableCreateCounter.ToString() + ">", duty9Persons, true, true);

                    tableCreateCounter++;
                    // Wraps after the third week so that the next date starts a new clone.
                    if (tableCreateCounter > 3)
                    {
                        tableCreateCounter = 1;
                    }
                }
                else
                {
                    // The single-table layout writes straight into the template table's cells, and
                    // the placeholders in its row 1 are overwritten on the first date.
                    if (isFirstRow)
                    {
                        ((Body)dutyTable.Rows[1].Cells[0]).Paragraphs[0].Text = dateRangeStr;
                        ((Body)dutyTable.Rows[1].Cells[1]).Paragraphs[0].Text = duty1Persons;
                        ((Body)dutyTable.Rows[1].Cells[2]).Paragraphs[0].Text = duty2Persons;
                        ((Body)dutyTable.Rows[1].Cells[3]).Paragraphs[0].Text = duty3Persons;
                        ((Body)dutyTable.Rows[1].Cells[4]).Paragraphs[0].Text = duty4Persons;
                        ((Body)dutyTable.Rows[1].Cells[5]).Paragraphs[0].Text = duty5Persons;
                        ((Body)dutyTable.Rows[1].Cells[6]).Paragraphs[0].Text = duty6Persons;
                        ((Body)dutyTable.Rows[1].Cells[7]).Paragraphs[0].Text = duty7Persons;
                        ((Body)dutyTable.Rows[1].Cells[8]).Paragraphs[0].Text = duty8Persons;
                        ((Body)dutyTable.Rows[1].Cells[9]).Paragraphs[0].Text = duty9Persons;
                        isFirstRow = false;
                    }
                    else
                    {
                        // The new row copies the previous row's format. Text is added as a new
                        // paragraph in each cell, with the date centered and the names left
                        // aligned.
                        dutyTable.AddRow(isCopyFormat: true);
                        Paragraph p = ((Body)dutyTable.Rows[rowCounter].Cells[0]).AddParagraph();
                        p.Text = dateRangeStr;
                        p.Format.HorizontalAlignment = HorizontalAlignment.Center;

                        Paragraph p1 = ((Body)dutyTable.Rows[rowCounter].Cells[1]).AddParagraph();
                        p1.Text = duty1Persons;
                        p1.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        Paragraph p2 = ((Body)dutyTable.Rows[rowCounter].Cells[2]).AddParagraph();
                        p2.Text = duty2Persons;
                        p2.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        Paragraph p3 = ((Body)dutyTable.Rows[rowCounter].Cells[3]).AddParagraph();
                        p3.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p3.Text = duty3Persons;

                        Paragraph p4 = ((Body)dutyTable.Rows[rowCounter].Cells[4]).AddParagraph();
                        p4.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p4.Text = duty4Persons;

                        Paragraph p5 = ((Body)dutyTable.Rows[rowCounter].Cells[5]).AddParagraph();
                        p5.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p5.Text = duty5Persons;

                        Paragraph p6 = ((Body)dutyTable.Rows[rowCounter].Cells[6]).AddParagraph();
                        p6.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p6.Text = duty6Persons;

                        Paragraph p7 = ((Body)dutyTable.Rows[rowCounter].Cells[7]).AddParagraph();
                        p7.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p7.Text = duty7Persons;

                        Paragraph p8 = ((Body)dutyTable.Rows[rowCounter].Cells[8]).AddParagraph();
                        p8.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p8.Text = duty8Persons;

                        Paragraph p9 = ((Body)dutyTable.Rows[rowCounter].Cells[9]).AddParagraph();
                        p9.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        p9.Text = duty9Persons;

                        rowCounter++;
                    }
                }
            }

            // "Columns" matches both the 2- and 3-column templates. The unfilled template table is
            // removed only after the loop, because every clone was taken from it.
            if (templateFilePath.Contains("Alternate") || templateFilePath.Contains("Columns"))
            {
                spireDocument.Sections[0].Tables.Remove(dutyTable);
            }
            else
            {
                // Columns for duties with no name are removed from every row, header included.
                // Going from index 9 down to 1 keeps each remaining index valid. For example, with
                // Duty8 and Duty9 unnamed, column 9 and then column 8 go, leaving columns 0 to 7.
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty9Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(9);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty8Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(8);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty7Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(7);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty6Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(6);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty5Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(5);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty4Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(4);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty3Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(3);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty2Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(2);
                    }
                }
                if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationSchedule.Duty1Name))
                {
                    for (int i = 0; i < dutyTable.Rows.Count; i++)
                    {
                        dutyTable.Rows[i].Cells.RemoveAt(1);
                    }
                }
            }

            // The lazy pattern removes any remaining angle-bracket token, such as unused week
            // placeholders in a last, partly filled clone. It also removes any other angle-bracket
            // text in the document.
            Regex removeRegex = new("<.*?>");
            spireDocument.Replace(removeRegex, "");

            // A format outside these four writes no file, yet the method still returns true.
            if (fileFormat == ReportFileFormats.Word)
                spireDocument.SaveToFile(outputFile, FileFormat.Docx);
            else if (fileFormat == ReportFileFormats.PDF)
                spireDocument.SaveToFile(outputFile, FileFormat.PDF);
            else if (fileFormat == ReportFileFormats.XPS)
                spireDocument.SaveToFile(outputFile, FileFormat.XPS);
            else if (fileFormat == ReportFileFormats.Image)
            {
                // Only the first page is rendered, then saved as PNG through System.Drawing.
                spireDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
            }
            spireDocument.Close();

            return (true, personsWithPart);
        }
        catch (Exception ex)
        {
            // Errors are reported through the program UI rather than rethrown. The caller sees
            // only the false flag and the keys collected so far.
            HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
            return (false, personsWithPart);
        }
    }
}
