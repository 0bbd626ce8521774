/*
 * Fills a Word template with a congregation's statistics for a chosen span of months and writes
 * the result as DOCX, PDF, XPS or a PNG image. Save loads the template, replaces angle-bracket
 * placeholders with localized labels and counts, then writes values into the first section's
 * tables by position, so the template must keep its tables in the order indexed here (1 to 9). All
 * figures come from the shared JWSchedulerDataObject: people lists, territory assignments,
 * publisher and congregation field service reports, and meeting attendance records. Averages over
 * 3, 6 and 12 months are coloured by GetTextColour against another span's average, and any
 * exception goes to HandlePrintingException, after which Save returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.CircuitOverseer
{
    /// <summary>
    /// Holds only the data object; each Save call builds its own Document, so one instance can
    /// produce several reports in turn.
    /// </summary>
    class CircuitOverseerReportPrinter
    {
        /// <summary>
        /// Source of every localized label (CongregationLanguageUI), setting, list and person name
        /// used in the report, and of the ProgramUI object passed to the error handler.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// The data object is stored as given and read afresh on each Save, so changes made to it
        /// between calls show up in later reports.
        /// </summary>
        public CircuitOverseerReportPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document has been saved and closed, false if any step throws. Most
        /// filters use only the year and month of startDate and endDate, while the recent-activity
        /// lists use their exact days. Both byte arrays must hold images that System.Drawing can
        /// decode, since they are placed into tables 7 and 9; nameFormat is passed to every
        /// GetPersonName call.
        /// </summary>
        public bool Save(DateTime startDate, DateTime endDate, byte[] meetingAttendanceChart, byte[] bibleStudiesChart, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // The template at templateFilePath is loaded fresh on each call; every placeholder
                // and table index below refers to that file's contents.
                Document document = new Document();
                document.LoadFromFile(templateFilePath);
                // The two true arguments make matching case-sensitive and whole-word. Because each
                // placeholder carries both angle brackets, a short tag such as <PUBLISHERS> cannot
                // match inside <ACTIVE_PUBLISHERS> or <UNBAPTIZED_PUBLISHERS_COUNT>, so the order
                // of these calls does not matter for overlapping names.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseerReport, true, true);
                // Both ends are shown as the full month name and four-digit year in the current
                // culture, joined by an en dash; the day parts of startDate and endDate play no
                // part here.
                document.Replace("<PERIOD>", startDate.Date.ToString("MMMM yyyy") + " – " + endDate.Date.ToString("MMMM yyyy"), true, true);
                document.Replace("<CONGREGATION_OVERVIEW>", JWSchedulerDataObject.CongregationLanguageUI.CongregationOverview, true, true);
                document.Replace("<ACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.ActivePublishers, true, true);
                document.Replace("<REGULAR_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.RegularPublishers, true, true);
                document.Replace("<FIELD_SERVICE_GROUPS>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceGroups, true, true);
                document.Replace("<ELDERS>", JWSchedulerDataObject.CongregationLanguageUI.Elders, true, true);
                document.Replace("<MINISTERIAL_SERVANTS>", JWSchedulerDataObject.CongregationLanguageUI.MinisterialServants, true, true);
                document.Replace("<TERRITORIES_COMPLETED>", JWSchedulerDataObject.CongregationLanguageUI.TerritoriesCompleted, true, true);
                document.Replace("<SPECIAL_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers, true, true);
                document.Replace("<AUXILIARY_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers, true, true);
                document.Replace("<REGULAR_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers, true, true);
                document.Replace("<DIFFERENT_APS>", JWSchedulerDataObject.CongregationLanguageUI.DifferentAPs, true, true);
                document.Replace("<RECENT_ACTIVITY>", JWSchedulerDataObject.CongregationLanguageUI.RecentActivity, true, true);
                document.Replace("<BAPTIZED>", JWSchedulerDataObject.CongregationLanguageUI.Baptised, true, true);
                document.Replace("<REACTIVATED>", JWSchedulerDataObject.CongregationLanguageUI.ReactivatedPublishers, true, true);
                document.Replace("<DISFELLOWSHIPPED>", JWSchedulerDataObject.CongregationLanguageUI.Removed, true, true);
                document.Replace("<REINSTATED>", JWSchedulerDataObject.CongregationLanguageUI.Reinstated, true, true);
                document.Replace("<MEETING_ATTENDANCE>", JWSchedulerDataObject.CongregationLanguageUI.MeetingAttendance, true, true);
                document.Replace("<MIDWEEK>", JWSchedulerDataObject.CongregationLanguageUI.Midweek, true, true);
                document.Replace("<WEEKEND>", JWSchedulerDataObject.CongregationLanguageUI.Weekend, true, true);
                document.Replace("<TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.Total, true, true);
                document.Replace("<IN_PERSON_ONLINE>", JWSchedulerDataObject.CongregationLanguageUI.InPersonOnline, true, true);
                document.Replace("<3_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.ThreeMonthAvg, true, true);
                document.Replace("<6_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.SixMonthAvg, true, true);
                document.Replace("<12_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.TwelveMonthAvg, true, true);
                document.Replace("<FIELD_SERVICE>", JWSchedulerDataObject.CongregationLanguageUI.FieldService, true, true);
                document.Replace("<PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.Publishers, true, true);
                document.Replace("<SPECIAL_PIONEERS_AND_FIELD_MISSIONARIES>", JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneersAndFieldMissionaries, true, true);
                document.Replace("<TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.Total, true, true);
                document.Replace("<COUNT>", JWSchedulerDataObject.CongregationLanguageUI.Count, true, true);
                document.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
                document.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);
                // The graph heading joins two labels with the language's SPACECHAR value rather
                // than a literal space.
                document.Replace("<BIBLE_STUDIES_GRAPH>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.Graph, true, true);
                // Stamped with the moment of printing, formatted with the user's DateFormat
                // setting.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Spire.Doc.Table table;
                // Tables are addressed by position within the first section. Index 1 is the
                // summary grid, where columns 1, 3 and 5 receive the values in rows 0 to 2.
                table = document.Sections[0].Tables[1] as Spire.Doc.Table;
                // Picks the newest submitted congregation report whose day lies between the 1st of
                // startDate's month and the 1st of endDate's month, both inclusive; a report dated
                // after the 1st within endDate's month falls outside. It stays null when nothing
                // qualifies, and most of the later averages depend on it.
                var recentCongregationFieldServiceReport = JWSchedulerDataObject.CongregationFieldServiceReports
                    .Where(x => x.Date.Date >= new DateTime(startDate.Year, startDate.Month, 1) && x.Date.Date <= new DateTime(endDate.Year, endDate.Month, 1) && x.Submitted)
                    .OrderByDescending(x => x.Date).FirstOrDefault();
                // Without such a report, rows 0 and 2 of column 1 keep whatever text the template
                // holds.
                if (recentCongregationFieldServiceReport != null)
                {
                    // The active publisher count is taken as stored in the report, not recounted
                    // from the people lists.
                    table.Rows[0].Cells[1].Paragraphs[0].Text = recentCongregationFieldServiceReport.ActivePublishersCount.ToString();
                    if (recentCongregationFieldServiceReport.ActivePublishersCount > 0)
                    {
                        // Regular publishers are active minus irregular, shown with their share of
                        // active. Example: 80 active and 12 irregular give 68, and 68 / 80 * 100 =
                        // 85, so the cell reads "68 (85%)". The guard above keeps the division
                        // away from zero.
                        int val = recentCongregationFieldServiceReport.ActivePublishersCount - recentCongregationFieldServiceReport.IrregularPublishersCount;
                        table.Rows[2].Cells[1].Paragraphs[0].Text = val + " (" + Math.Round((double)val / recentCongregationFieldServiceReport.ActivePublishersCount * 100, 0) + "%)";
                    }
                }
                table.Rows[1].Cells[1].Paragraphs[0].Text = JWSchedulerDataObject.FieldServiceGroupsList.Count.ToString();
                // Elder and ministerial servant counts come from PersonsListHere by current
                // Privilege, not from any report, so they do not depend on the chosen period.
                table.Rows[0].Cells[3].Paragraphs[0].Text = JWSchedulerDataObject.PersonsListHere.Count(x => x.Privilege == Privilege.E).ToString();
                table.Rows[1].Cells[3].Paragraphs[0].Text = JWSchedulerDataObject.PersonsListHere.Count(x => x.Privilege == Privilege.MS).ToString();
                // The guard keeps the percentage from dividing by zero; with no territories the
                // cell keeps its template text.
                if (JWSchedulerDataObject.TerritoriesList.Count > 0)
                {
                    // Counts distinct territories with at least one assignment completed from the
                    // 1st of startDate's month up to, but not including, the 1st of the month
                    // after endDate, so the whole of endDate's month counts. Grouping by
                    // TerritoryID makes a territory completed twice count once.
                    int worked = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateCompleted.HasValue && x.DateCompleted.Value.Date >= new DateTime(startDate.Year, startDate.Month, 1) && x.DateCompleted.Value.Date < new DateTime(endDate.AddMonths(1).Year, endDate.AddMonths(1).Month, 1)).
                        GroupBy(p => p.TerritoryID).Select(grp => grp.FirstOrDefault()).Count();
                    // Example: 30 distinct territories out of 120 give 30 / 120 * 100 = 25,
                    // written as "30 (25%)".
                    table.Rows[2].Cells[3].Paragraphs[0].Text = worked + " (" + Math.Round((double)worked / JWSchedulerDataObject.TerritoriesList.Count * 100, 0) + "%)";
                }
                // Pioneer counts, like the elder counts, use each person's current PioneerStatus
                // rather than the reporting period.
                table.Rows[0].Cells[5].Paragraphs[0].Text = JWSchedulerDataObject.PersonsListHere.Count(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer).ToString();
                table.Rows[1].Cells[5].Paragraphs[0].Text = JWSchedulerDataObject.PersonsListHere.Count(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer).ToString();
                // Counts distinct people with at least one publisher report flagged AP in the same
                // whole-month window as the territory count; someone flagged in three months of
                // the period still counts once.
                var worked1 = JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date >= new DateTime(startDate.Year, startDate.Month, 1) && x.Date.Date < new DateTime(endDate.AddMonths(1).Year, endDate.AddMonths(1).Month, 1) && x.AP).
                        GroupBy(p => p.PersonID).Select(grp => grp.FirstOrDefault()).Count();
                table.Rows[2].Cells[5].Paragraphs[0].Text = worked1.ToString();

                // Drawn from PersonsList rather than PersonsListHere and sorted by
                // FullNameReverse, so the four columns fill in that name order.
                var unbaptizedPublishers = JWSchedulerDataObject.PersonsList.Where(x => x.Privilege == Privilege.UBP).OrderBy(x => x.FullNameReverse).ToList();
                // This section's placeholders are replaced only after the list is built, because
                // the count tag needs its length.
                document.Replace("<UNBAPTIZED_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.UnbaptisedPublishers, true, true);
                document.Replace("<UNBAPTIZED_PUBLISHERS_COUNT>", unbaptizedPublishers.Count().ToString(), true, true);
                // Table 2 is the unbaptized grid; row 1, cells 0 to 3, receive the names.
                table = document.Sections[0].Tables[2] as Spire.Doc.Table;
                // ub1 to ub4 each collect one column's text; ubrn is the 1-based column the next
                // name goes to.
                string ub1 = "", ub2 = "", ub3 = "", ub4 = "";
                int ubrn = 1;
                for (int ubk = 0; ubk < unbaptizedPublishers.Count; ubk++)
                {
                    // After the fourth column the counter wraps back to 1, so names are dealt
                    // across the columns row by row. Example: six names A to F put A and E in
                    // column 1, B and F in column 2, C in column 3 and D in column 4.
                    if (ubrn == 5)
                    {
                        ubrn = 1;
                    }
                    if (ubrn == 1)
                    {
                        // Each name ends with a newline so the cell shows one name per line.
                        ub1 += JWSchedulerDataObject.GetPersonName(unbaptizedPublishers[ubk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    else if (ubrn == 2)
                    {
                        ub2 += JWSchedulerDataObject.GetPersonName(unbaptizedPublishers[ubk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    else if (ubrn == 3)
                    {
                        ub3 += JWSchedulerDataObject.GetPersonName(unbaptizedPublishers[ubk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    else
                    {
                        // The else branch takes ubrn 4, the only value left once the wrap keeps
                        // the counter between 1 and 4.
                        ub4 += JWSchedulerDataObject.GetPersonName(unbaptizedPublishers[ubk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    ubrn += 1;
                }
                // TrimEnd strips the final newline and any other trailing CR or LF; an empty
                // column becomes an empty string, which clears the cell's first paragraph.
                table.Rows[1].Cells[0].Paragraphs[0].Text = ub1.TrimEnd('\r', '\n');
                table.Rows[1].Cells[1].Paragraphs[0].Text = ub2.TrimEnd('\r', '\n');
                table.Rows[1].Cells[2].Paragraphs[0].Text = ub3.TrimEnd('\r', '\n');
                table.Rows[1].Cells[3].Paragraphs[0].Text = ub4.TrimEnd('\r', '\n');

                // Irregular here means active, Regular false and DoesNotReportHere false, taken
                // from PersonsListHere; the same four-column dealing used for unbaptized
                // publishers follows, into table 3.
                var irregular = JWSchedulerDataObject.PersonsListHere.Where(x => x.Active && x.Regular == false && x.DoesNotReportHere == false).OrderBy(x => x.FullNameReverse).ToList();
                document.Replace("<IRREGULAR_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.IrregularPublishers, true, true);
                document.Replace("<IRREGULAR_PUBLISHERS_COUNT>", irregular.Count().ToString(), true, true);
                table = document.Sections[0].Tables[3] as Spire.Doc.Table;
                string ir1 = "", ir2 = "", ir3 = "", ir4 = "";
                int irn = 1;
                for (int irk = 0; irk < irregular.Count; irk++)
                {
                    // Same wrap from 5 back to 1 as above, keeping irn between 1 and 4.
                    if (irn == 5)
                    {
                        irn = 1;
                    }
                    if (irn == 1)
                    {
                        ir1 += JWSchedulerDataObject.GetPersonName(irregular[irk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    else if (irn == 2)
                    {
                        ir2 += JWSchedulerDataObject.GetPersonName(irregular[irk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    else if (irn == 3)
                    {
                        ir3 += JWSchedulerDataObject.GetPersonName(irregular[irk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    else
                    {
                        ir4 += JWSchedulerDataObject.GetPersonName(irregular[irk].PersonID, nameFormat) + Environment.NewLine;
                    }
                    irn += 1;
                }
                // Irregular names go to row 1 of table 3, one column per cell, with the trailing
                // newline removed as before.
                table.Rows[1].Cells[0].Paragraphs[0].Text = ir1.TrimEnd('\r', '\n');
                table.Rows[1].Cells[1].Paragraphs[0].Text = ir2.TrimEnd('\r', '\n');
                table.Rows[1].Cells[2].Paragraphs[0].Text = ir3.TrimEnd('\r', '\n');
                table.Rows[1].Cells[3].Paragraphs[0].Text = ir4.TrimEnd('\r', '\n');

                // Inactive people have Active false and a Privilege other than No, excluding
                // anyone marked Moved, Removed or DoesNotReportHere. This reads PersonsList, so
                // the list is not limited to PersonsListHere.
                var inactive = JWSchedulerDataObject.PersonsList.Where(x => x.Active == false && x.Privilege != Privilege.No && x.Moved == false && x.Removed == false && x.DoesNotReportHere == false).OrderBy(x => x.FullNameReverse).ToList();
                document.Replace("<INACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.InactivePublishers, true, true);
                document.Replace("<INACTIVE_PUBLISHERS_COUNT>", inactive.Count().ToString(), true, true);
                // Table 4 holds the inactive names in four columns, dealt the same way as the
                // previous two tables.
                table = document.Sections[0].Tables[4] as Spire.Doc.Table;
                string in1 = "", in2 = "", in3 = "", in4 = "";
                int inn = 1;
                for (int ink = 0; ink < inactive.Count; ink++)
                {
                    if (inn == 5)
                    {
                        inn = 1;
                    }
                    if (inn == 1)
                    {
                        in1 += JWSchedulerDataObject.GetPersonName(inactive[ink].PersonID, nameFormat);
                        // The last service year is appended in parentheses only when
                        // LastPublisherRecord has entries; otherwise the line holds just the name.
                        if (inactive[ink].LastPublisherRecord.Count > 0)
                        {
                            in1 += " (" + inactive[ink].LastPublisherRecordServiceYear + ")";
                        }
                        in1 += Environment.NewLine;
                    }
                    else if (inn == 2)
                    {
                        in2 += JWSchedulerDataObject.GetPersonName(inactive[ink].PersonID, nameFormat);
                        if (inactive[ink].LastPublisherRecord.Count > 0)
                        {
                            in2 += " (" + inactive[ink].LastPublisherRecordServiceYear + ")";
                        }
                        in2 += Environment.NewLine;
                    }
                    else if (inn == 3)
                    {
                        in3 += JWSchedulerDataObject.GetPersonName(inactive[ink].PersonID, nameFormat);
                        if (inactive[ink].LastPublisherRecord.Count > 0)
                        {
                            in3 += " (" + inactive[ink].LastPublisherRecordServiceYear + ")";
                        }
                        in3 += Environment.NewLine;
                    }
                    else
                    {
                        in4 += JWSchedulerDataObject.GetPersonName(inactive[ink].PersonID, nameFormat);
                        if (inactive[ink].LastPublisherRecord.Count > 0)
                        {
                            in4 += " (" + inactive[ink].LastPublisherRecordServiceYear + ")";
                        }
                        in4 += Environment.NewLine;
                    }
                    inn += 1;
                }
                table.Rows[1].Cells[0].Paragraphs[0].Text = in1.TrimEnd('\r', '\n');
                table.Rows[1].Cells[1].Paragraphs[0].Text = in2.TrimEnd('\r', '\n');
                table.Rows[1].Cells[2].Paragraphs[0].Text = in3.TrimEnd('\r', '\n');
                table.Rows[1].Cells[3].Paragraphs[0].Text = in4.TrimEnd('\r', '\n');

                // Table 5 gathers recent activity in row 1: baptisms in cell 0, reactivations in
                // cell 1, removals in cell 2 and reinstatements in cell 3.
                table = document.Sections[0].Tables[5] as Spire.Doc.Table;
                string baptizedPublishers = "";
                // Unlike the month-based filters, this window runs from startDate's own day up to,
                // but not including, the same day one month after endDate. Example: with endDate
                // on the 1st of a month, baptisms through the last day of that month are listed.
                foreach (var p in JWSchedulerDataObject.PersonsList.Where(x => x.DateOfBaptism.HasValue && x.DateOfBaptism.Value.Date >= startDate.Date && x.DateOfBaptism.Value.Date < endDate.Date.AddMonths(1)).OrderBy(x => x.FullNameReverse))
                {
                    // Each line shows the name and the baptism date in the ShortDateFormat
                    // setting.
                    baptizedPublishers += JWSchedulerDataObject.GetPersonName(p.PersonID, nameFormat) + " (" + p.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
                }
                table.Rows[1].Cells[0].Paragraphs[0].Text = baptizedPublishers.TrimEnd('\r', '\n');

                string reactivated = "";
                // Uses the same submitted-report window as the report chosen for the summary and
                // joins each report's free-text ReactivatedPublishersList as written, skipping
                // blank ones; no person lookup or sorting is applied.
                foreach (var fsr in JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date >= new DateTime(startDate.Year, startDate.Month, 1) && x.Date.Date <= new DateTime(endDate.Year, endDate.Month, 1) && x.Submitted))
                {
                    if (string.IsNullOrWhiteSpace(fsr.ReactivatedPublishersList) == false)
                    {
                        reactivated += fsr.ReactivatedPublishersList + Environment.NewLine;
                    }
                }
                // Each joined entry keeps any line breaks it already contains; only the final
                // trailing newline is trimmed.
                table.Rows[1].Cells[1].Paragraphs[0].Text = reactivated.TrimEnd('\r', '\n');

                string dfpublishers = "";
                // Requires both the Removed flag and a DateOfRemoved inside the same day-based
                // window as the baptisms.
                foreach (var p in JWSchedulerDataObject.PersonsList.Where(x => x.Removed && x.DateOfRemoved.HasValue && x.DateOfRemoved.Value.Date >= startDate.Date && x.DateOfRemoved.Value.Date < endDate.Date.AddMonths(1)).OrderBy(x => x.FullNameReverse))
                {
                    dfpublishers += JWSchedulerDataObject.GetPersonName(p.PersonID, nameFormat) + " (" + p.DateOfRemoved.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
                }
                table.Rows[1].Cells[2].Paragraphs[0].Text = dfpublishers.TrimEnd('\r', '\n');

                string reinstatedPublishers = "";
                // Anyone whose Removed flag is set is left out even if DateReinstated falls in the
                // window.
                foreach (var p in JWSchedulerDataObject.PersonsList.Where(x => x.Removed == false && x.DateReinstated.HasValue && x.DateReinstated.Value.Date >= startDate.Date && x.DateReinstated.Value.Date < endDate.Date.AddMonths(1)).OrderBy(x => x.FullNameReverse))
                {
                    reinstatedPublishers += JWSchedulerDataObject.GetPersonName(p.PersonID, nameFormat) + " (" + p.DateReinstated.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + ")" + Environment.NewLine;
                }
                table.Rows[1].Cells[3].Paragraphs[0].Text = reinstatedPublishers.TrimEnd('\r', '\n');

                document.Replace("<TOTAL_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.TotalPublishers, true, true);
                // Counts everyone in PersonsListHere whose Privilege is not No, regardless of
                // Active.
                document.Replace("<TOTAL_PUBLISHERS_COUNT>", JWSchedulerDataObject.PersonsListHere.Count(x => x.Privilege != Privilege.No).ToString(), true, true);

                // Table 6 is the attendance grid: rows 2, 3 and 4 hold the 3-, 6- and 12-month
                // figures; cells 1 and 2 the midweek total and split, cells 3 and 4 the weekend
                // ones.
                table = document.Sections[0].Tables[6] as Spire.Doc.Table;
                // The three look-back points are measured from endDate; only their year and month
                // are used below.
                var threeMonthsAgo = endDate.AddMonths(-3);
                var sixMonthsAgo = endDate.AddMonths(-6);
                var twelveMonthsAgo = endDate.AddMonths(-12);
                // Averages congregation TotalCount over reports dated after the day three months
                // before the recent report and up to that report. The recent report itself always
                // lies in the window, so Average never meets an empty sequence; with no recent
                // report the value is 0 and the attendance percentages are left out.
                var avg3FSR = recentCongregationFieldServiceReport == null ? 0 : JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.TotalCount);
                var avg6FSR = recentCongregationFieldServiceReport == null ? 0 : JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.TotalCount);
                // The twelve-month average is built the same way and feeds the percentages in row
                // 4.
                var avg12FSR = recentCongregationFieldServiceReport == null ? 0 : JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.TotalCount);
                // Attendance records dated after the 1st of threeMonthsAgo's month and up to the
                // 1st of endDate's month, limited to LanguageGroupID -2. With endDate in month M,
                // a record on the 1st of M−3 is excluded and one on the 1st of M included. These
                // are deferred queries, so each Any and Average call below filters
                // MeetingAttendanceRecords again.
                var cmh3 = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > new DateTime(threeMonthsAgo.Year, threeMonthsAgo.Month, 1).Date && x.Date.Date <= new DateTime(endDate.Year, endDate.Month, 1).Date && x.LanguageGroupID == -2);
                // The six- and twelve-month windows start earlier but end at the same point, so
                // they contain every record of the shorter ones: a non-empty cmh3 implies a
                // non-empty cmh6, and a non-empty cmh6 implies a non-empty cmh12.
                var cmh6 = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > new DateTime(sixMonthsAgo.Year, sixMonthsAgo.Month, 1).Date && x.Date.Date <= new DateTime(endDate.Year, endDate.Month, 1).Date && x.LanguageGroupID == -2);
                var cmh12 = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > new DateTime(twelveMonthsAgo.Year, twelveMonthsAgo.Month, 1).Date && x.Date.Date <= new DateTime(endDate.Year, endDate.Month, 1).Date && x.LanguageGroupID == -2);
                // cmh6 must be non-empty too, because the colour compares the three-month average
                // with the six-month one and Average throws on an empty sequence.
                if (cmh3.Any() && cmh6.Any())
                {
                    // Missing midweek counts, in person or online, become 0 before each record's
                    // sum is averaged.
                    string total = cmh3.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (avg3FSR > 0)
                    {
                        // Attendance is also shown as a share of the average report TotalCount.
                        // Example: an average of 92.0 against avg3FSR 80 gives 92 / 80 * 100 =
                        // 115, so the cell reads "92.0 (115%)".
                        total += " (" + Math.Round(cmh3.Average(x => (x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0))) / avg3FSR * 100, 0) + "%)";
                    }
                    // AppendText adds to the cell's first paragraph instead of replacing its text
                    // and returns the TextRange whose colour and 12-point size are then set.
                    TextRange textRange = table.Rows[2].Cells[1].Paragraphs[0].AppendText(total);
                    // Green when the three-month average beats the six-month one after rounding to
                    // one decimal, red when lower, black when equal.
                    textRange.CharacterFormat.TextColor = GetTextColour(cmh3.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)));
                    textRange.CharacterFormat.FontSize = 12f;

                    // The split shows in-person and online averages separated by a bar, then the
                    // online share. Example: 70.0 in person and 20.0 online give 20 / 90 * 100 =
                    // 22.2, rounded to 22, so "70.0 | 20.0 (22%)".
                    string split = cmh3.Average(x => x.AverageMidweek.GetValueOrDefault(0)).ToString("0.0");
                    split += " | " + cmh3.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)).ToString("0.0");
                    // Adding the share only when the online average is positive also keeps the
                    // divisor, the combined average, above zero as long as counts are not
                    // negative.
                    if (cmh3.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)) > 0)
                    {
                        split += " (" + Math.Round(cmh3.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)) / cmh3.Average(x => (x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0))) * 100, 0) + "%)";
                    }
                    // The split sits beside the total in cell 2 and uses the same colour rule.
                    TextRange textRange1 = table.Rows[2].Cells[2].Paragraphs[0].AppendText(split);
                    textRange1.CharacterFormat.TextColor = GetTextColour(cmh3.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)));
                    textRange1.CharacterFormat.FontSize = 12f;
                }
                // Row 3 depends only on cmh6 being non-empty.
                if (cmh6.Any())
                {
                    string total = cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (avg6FSR > 0)
                    {
                        total += " (" + Math.Round(cmh6.Average(x => (x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0))) / avg6FSR * 100, 0) + "%)";
                    }
                    TextRange textRange = table.Rows[3].Cells[1].Paragraphs[0].AppendText(total);
                    textRange.CharacterFormat.TextColor = GetTextColour(cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)));
                    textRange.CharacterFormat.FontSize = 12f;

                    string split = cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0)).ToString("0.0");
                    split += " | " + cmh6.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (cmh6.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)) > 0)
                    {
                        split += " (" + Math.Round(cmh6.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)) / cmh6.Average(x => (x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0))) * 100, 0) + "%)";
                    }
                    TextRange textRange1 = table.Rows[3].Cells[2].Paragraphs[0].AppendText(split);
                    textRange1.CharacterFormat.TextColor = GetTextColour(cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)));
                    textRange1.CharacterFormat.FontSize = 12f;
                }
                // Row 4's colour compares the twelve-month average with the six-month one, so both
                // sequences must be non-empty.
                if (cmh12.Any() && cmh6.Any())
                {
                    string total = cmh12.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (avg12FSR > 0)
                    {
                        total += " (" + Math.Round(cmh12.Average(x => (x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0))) / avg12FSR * 100, 0) + "%)";
                    }
                    TextRange textRange = table.Rows[4].Cells[1].Paragraphs[0].AppendText(total);
                    textRange.CharacterFormat.TextColor = GetTextColour(cmh12.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)));
                    textRange.CharacterFormat.FontSize = 12f;

                    string split = cmh12.Average(x => x.AverageMidweek.GetValueOrDefault(0)).ToString("0.0");
                    split += " | " + cmh12.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (cmh12.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)) > 0)
                    {
                        split += " (" + Math.Round(cmh12.Average(x => x.AverageMidweekOnline.GetValueOrDefault(0)) / cmh12.Average(x => (x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0))) * 100, 0) + "%)";
                    }
                    TextRange textRange1 = table.Rows[4].Cells[2].Paragraphs[0].AppendText(split);
                    textRange1.CharacterFormat.TextColor = GetTextColour(cmh12.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageMidweek.GetValueOrDefault(0) + x.AverageMidweekOnline.GetValueOrDefault(0)));
                    textRange1.CharacterFormat.FontSize = 12f;
                }
                // The weekend block repeats the midweek logic with the weekend fields in cells 3
                // and 4. Testing cmh3 alone is enough, because a non-empty cmh3 implies a
                // non-empty cmh6 for the colour comparison.
                if (cmh3.Any())
                {
                    string total = cmh3.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (avg3FSR > 0)
                    {
                        total += " (" + Math.Round(cmh3.Average(x => (x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0))) / avg3FSR * 100, 0) + "%)";
                    }
                    TextRange textRange = table.Rows[2].Cells[3].Paragraphs[0].AppendText(total);
                    textRange.CharacterFormat.TextColor = GetTextColour(cmh3.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)));
                    textRange.CharacterFormat.FontSize = 12f;

                    string split = cmh3.Average(x => x.AverageWeekend.GetValueOrDefault(0)).ToString("0.0");
                    split += " | " + cmh3.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (cmh3.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)) > 0)
                    {
                        split += " (" + Math.Round(cmh3.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)) / cmh3.Average(x => (x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0))) * 100, 0) + "%)";
                    }
                    TextRange textRange1 = table.Rows[2].Cells[4].Paragraphs[0].AppendText(split);
                    textRange1.CharacterFormat.TextColor = GetTextColour(cmh3.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)));
                    textRange1.CharacterFormat.FontSize = 12f;
                }
                // Weekend six-month figures go to row 3 under the same cmh6 condition as the
                // midweek row.
                if (cmh6.Any())
                {
                    string total = cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (avg6FSR > 0)
                    {
                        total += " (" + Math.Round(cmh6.Average(x => (x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0))) / avg6FSR * 100, 0) + "%)";
                    }
                    TextRange textRange = table.Rows[3].Cells[3].Paragraphs[0].AppendText(total);
                    textRange.CharacterFormat.TextColor = GetTextColour(cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)));
                    textRange.CharacterFormat.FontSize = 12f;

                    string split = cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0)).ToString("0.0");
                    split += " | " + cmh6.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (cmh6.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)) > 0)
                    {
                        split += " (" + Math.Round(cmh6.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)) / cmh6.Average(x => (x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0))) * 100, 0) + "%)";
                    }
                    TextRange textRange1 = table.Rows[3].Cells[4].Paragraphs[0].AppendText(split);
                    textRange1.CharacterFormat.TextColor = GetTextColour(cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)));
                    textRange1.CharacterFormat.FontSize = 12f;
                }
                // Weekend twelve-month figures go to row 4, coloured against the six-month weekend
                // average.
                if (cmh12.Any() && cmh6.Any())
                {
                    string total = cmh12.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (avg12FSR > 0)
                    {
                        total += " (" + Math.Round(cmh12.Average(x => (x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0))) / avg12FSR * 100, 0) + "%)";
                    }
                    TextRange textRange = table.Rows[4].Cells[3].Paragraphs[0].AppendText(total);
                    textRange.CharacterFormat.TextColor = GetTextColour(cmh12.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)));
                    textRange.CharacterFormat.FontSize = 12f;

                    string split = cmh12.Average(x => x.AverageWeekend.GetValueOrDefault(0)).ToString("0.0");
                    split += " | " + cmh12.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)).ToString("0.0");
                    if (cmh12.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)) > 0)
                    {
                        split += " (" + Math.Round(cmh12.Average(x => x.AverageWeekendOnline.GetValueOrDefault(0)) / cmh12.Average(x => (x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0))) * 100, 0) + "%)";
                    }
                    TextRange textRange1 = table.Rows[4].Cells[4].Paragraphs[0].AppendText(split);
                    textRange1.CharacterFormat.TextColor = GetTextColour(cmh12.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)), cmh6.Average(x => x.AverageWeekend.GetValueOrDefault(0) + x.AverageWeekendOnline.GetValueOrDefault(0)));
                    textRange1.CharacterFormat.FontSize = 12f;
                }

                table = document.Sections[0].Tables[7] as Spire.Doc.Table;
                // Table 7 is a single-cell frame for the attendance chart. The byte array is
                // decoded with System.Drawing and appended as a picture, so bytes that are not a
                // readable image throw and end in the catch block.
                table.Rows[0].Cells[0].Paragraphs[0].AppendPicture(System.Drawing.Image.FromStream(new MemoryStream(meetingAttendanceChart)));

                // Table 8 holds field service averages: rows 1–3 publishers, 4–6 auxiliary
                // pioneers, 7–9 regular pioneers and 10–12 special pioneers with field
                // missionaries, each group in 3-, 6- and 12-month order. Column 2 is the average
                // count, column 3 hours per person and column 4 Bible studies.
                table = document.Sections[0].Tables[8] as Spire.Doc.Table;
                // Without a recent submitted report the whole table keeps its template content.
                if (recentCongregationFieldServiceReport != null)
                {
                    // Each window runs from just after the day three, six or twelve months before
                    // the recent report through that report, so each contains at least the recent
                    // report.
                    var pubfsravg3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersCount);
                    var pubfsravg6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersCount);
                    var pubfsravg12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersCount);
                    // Format "0" rounds the average count to a whole number for display only; the
                    // unrounded value stays the divisor below.
                    table.Rows[1].Cells[2].Paragraphs[0].Text = pubfsravg3.ToString("0");
                    table.Rows[2].Cells[2].Paragraphs[0].Text = pubfsravg6.ToString("0");
                    table.Rows[3].Cells[2].Paragraphs[0].Text = pubfsravg12.ToString("0");
                    // avghoursP3 to avghoursP12 hold the average Bible studies rounded to whole
                    // numbers, while avgP3 to avgP12 divide the unrounded average by the average
                    // count. Example: 24.6 studies over 82 publishers gives "25 (0.3)".
                    var avghoursP3 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersBibleStudies), 0);
                    var avghoursP6 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersBibleStudies), 0);
                    var avghoursP12 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersBibleStudies), 0);
                    var avgP3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersBibleStudies) / pubfsravg3;
                    var avgP6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersBibleStudies) / pubfsravg6;
                    var avgP12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.PublishersBibleStudies) / pubfsravg12;
                    TextRange textRange2 = table.Rows[1].Cells[4].Paragraphs[0].AppendText(avghoursP3.ToString() + " (" + avgP3.ToString("0.0") + ")");
                    // The three-month value is coloured against six months and the six-month value
                    // against twelve; the twelve-month row is written as plain text with no
                    // colour.
                    textRange2.CharacterFormat.TextColor = GetTextColour(avghoursP3, avghoursP6);
                    textRange2.CharacterFormat.FontSize = 12f;
                    TextRange textRange3 = table.Rows[2].Cells[4].Paragraphs[0].AppendText(avghoursP6.ToString() + " (" + avgP6.ToString("0.0") + ")");
                    textRange3.CharacterFormat.TextColor = GetTextColour(avghoursP6, avghoursP12);
                    textRange3.CharacterFormat.FontSize = 12f;
                    table.Rows[3].Cells[4].Paragraphs[0].Text = avghoursP12.ToString() + " (" + avgP12.ToString("0.0)");
                    // The same pubfsravg variables are reused for auxiliary pioneer counts,
                    // overwriting the publisher averages already written to the table.
                    pubfsravg3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersCount);
                    pubfsravg6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersCount);
                    pubfsravg12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersCount);
                    table.Rows[4].Cells[2].Paragraphs[0].Text = pubfsravg3.ToString("0");
                    table.Rows[5].Cells[2].Paragraphs[0].Text = pubfsravg6.ToString("0");
                    table.Rows[6].Cells[2].Paragraphs[0].Text = pubfsravg12.ToString("0");
                    // Hours per auxiliary pioneer are the average total hours divided by the
                    // average number of auxiliary pioneers. Example: 150 hours over an average of
                    // 5 gives 30.0.
                    var avghoursAP3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersHours) / pubfsravg3;
                    var avghoursAP6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersHours) / pubfsravg6;
                    var avghoursAP12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersHours) / pubfsravg12;
                    TextRange textRange4 = table.Rows[4].Cells[3].Paragraphs[0].AppendText(avghoursAP3.ToString("0.0"));
                    textRange4.CharacterFormat.TextColor = GetTextColour(avghoursAP3, avghoursAP6);
                    textRange4.CharacterFormat.FontSize = 12f;
                    TextRange textRange5 = table.Rows[5].Cells[3].Paragraphs[0].AppendText(avghoursAP6.ToString("0.0"));
                    textRange5.CharacterFormat.TextColor = GetTextColour(avghoursAP6, avghoursAP12);
                    textRange5.CharacterFormat.FontSize = 12f;
                    table.Rows[6].Cells[3].Paragraphs[0].Text = avghoursAP12.ToString("0.0");
                    // Auxiliary pioneer Bible studies follow the publisher pattern: rounded
                    // average first, per-person ratio in parentheses, coloured 3 against 6 and 6
                    // against 12.
                    avghoursP3 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersBibleStudies), 0);
                    avghoursP6 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersBibleStudies), 0);
                    avghoursP12 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersBibleStudies), 0);
                    avgP3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersBibleStudies) / pubfsravg3;
                    avgP6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersBibleStudies) / pubfsravg6;
                    avgP12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.AuxiliaryPioneersBibleStudies) / pubfsravg12;
                    TextRange textRange6 = table.Rows[4].Cells[4].Paragraphs[0].AppendText(avghoursP3.ToString() + " (" + avgP3.ToString("0.0") + ")");
                    textRange6.CharacterFormat.TextColor = GetTextColour(avghoursP3, avghoursP6);
                    textRange6.CharacterFormat.FontSize = 12f;
                    TextRange textRange7 = table.Rows[5].Cells[4].Paragraphs[0].AppendText(avghoursP6.ToString() + " (" + avgP6.ToString("0.0") + ")");
                    textRange7.CharacterFormat.TextColor = GetTextColour(avghoursP6, avghoursP12);
                    textRange7.CharacterFormat.FontSize = 12f;
                    table.Rows[6].Cells[4].Paragraphs[0].Text = avghoursP12.ToString() + " (" + avgP12.ToString("0.0") + ")";
                    // Regular pioneer rows 7 to 9 reuse the same variables once more, with
                    // RegularPioneersCount as the divisor for hours and studies.
                    pubfsravg3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersCount);
                    pubfsravg6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersCount);
                    pubfsravg12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersCount);
                    table.Rows[7].Cells[2].Paragraphs[0].Text = pubfsravg3.ToString("0");
                    table.Rows[8].Cells[2].Paragraphs[0].Text = pubfsravg6.ToString("0");
                    table.Rows[9].Cells[2].Paragraphs[0].Text = pubfsravg12.ToString("0");
                    // Example: 280 average hours over an average of 4 regular pioneers gives 70.0
                    // per pioneer.
                    avghoursAP3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersHours) / pubfsravg3;
                    avghoursAP6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersHours) / pubfsravg6;
                    avghoursAP12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersHours) / pubfsravg12;
                    TextRange textRange8 = table.Rows[7].Cells[3].Paragraphs[0].AppendText(avghoursAP3.ToString("0.0"));
                    textRange8.CharacterFormat.TextColor = GetTextColour(avghoursAP3, avghoursAP6);
                    textRange8.CharacterFormat.FontSize = 12f;
                    TextRange textRange9 = table.Rows[8].Cells[3].Paragraphs[0].AppendText(avghoursAP6.ToString("0.0"));
                    textRange9.CharacterFormat.TextColor = GetTextColour(avghoursAP6, avghoursAP12);
                    textRange9.CharacterFormat.FontSize = 12f;
                    table.Rows[9].Cells[3].Paragraphs[0].Text = avghoursAP12.ToString("0.0");
                    avghoursP3 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersBibleStudies), 0);
                    avghoursP6 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersBibleStudies), 0);
                    avghoursP12 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersBibleStudies), 0);
                    avgP3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersBibleStudies) / pubfsravg3;
                    avgP6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersBibleStudies) / pubfsravg6;
                    avgP12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.RegularPioneersBibleStudies) / pubfsravg12;
                    TextRange textRange10 = table.Rows[7].Cells[4].Paragraphs[0].AppendText(avghoursP3.ToString() + " (" + avgP3.ToString("0.0") + ")");
                    textRange10.CharacterFormat.TextColor = GetTextColour(avghoursP3, avghoursP6);
                    textRange10.CharacterFormat.FontSize = 12f;
                    TextRange textRange11 = table.Rows[8].Cells[4].Paragraphs[0].AppendText(avghoursP6.ToString() + " (" + avgP6.ToString("0.0") + ")");
                    textRange11.CharacterFormat.TextColor = GetTextColour(avghoursP6, avghoursP12);
                    textRange11.CharacterFormat.FontSize = 12f;
                    table.Rows[9].Cells[4].Paragraphs[0].Text = avghoursP12.ToString() + " (" + avgP12.ToString("0.0") + ")";
                    // Special pioneer and field missionary counts are summed per report before
                    // averaging, so the two groups share rows 10 to 12.
                    pubfsravg3 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersCount + x.FieldMissionariesCount);
                    pubfsravg6 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersCount + x.FieldMissionariesCount);
                    pubfsravg12 = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersCount + x.FieldMissionariesCount);
                    table.Rows[10].Cells[2].Paragraphs[0].Text = pubfsravg3.ToString("0");
                    table.Rows[11].Cells[2].Paragraphs[0].Text = pubfsravg6.ToString("0");
                    table.Rows[12].Cells[2].Paragraphs[0].Text = pubfsravg12.ToString("0");
                    // When the average count is 0 the per-person figures are set to 0 instead of
                    // dividing, so these rows show 0.0.
                    avghoursAP3 = pubfsravg3 > 0 ? JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersHours + x.FieldMissionariesHours) / pubfsravg3 : 0;
                    avghoursAP6 = pubfsravg6 > 0 ? JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersHours + x.FieldMissionariesHours) / pubfsravg6 : 0;
                    avghoursAP12 = pubfsravg12 > 0 ? JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersHours + x.FieldMissionariesHours) / pubfsravg12 : 0;
                    TextRange textRange12 = table.Rows[10].Cells[3].Paragraphs[0].AppendText(avghoursAP3.ToString("0.0"));
                    textRange12.CharacterFormat.TextColor = GetTextColour(avghoursAP3, avghoursAP6);
                    textRange12.CharacterFormat.FontSize = 12f;
                    TextRange textRange13 = table.Rows[11].Cells[3].Paragraphs[0].AppendText(avghoursAP6.ToString("0.0"));
                    textRange13.CharacterFormat.TextColor = GetTextColour(avghoursAP6, avghoursAP12);
                    textRange13.CharacterFormat.FontSize = 12f;
                    table.Rows[12].Cells[3].Paragraphs[0].Text = avghoursAP12.ToString("0.0");

                    avghoursP3 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies), 0);
                    avghoursP6 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies), 0);
                    avghoursP12 = Math.Round(JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies), 0);
                    // The same zero check gives a per-person study ratio of 0 when no special
                    // pioneers or field missionaries appear in the window.
                    avgP3 = pubfsravg3 > 0 ? JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-3).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies) / pubfsravg3 : 0;
                    avgP6 = pubfsravg6 > 0 ? JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-6).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies) / pubfsravg6 : 0;
                    avgP12 = pubfsravg12 > 0 ? JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > recentCongregationFieldServiceReport.Date.AddMonths(-12).Date && x.Date.Date <= recentCongregationFieldServiceReport.Date).Average(x => x.SpecialPioneersBibleStudies + x.FieldMissionariesBibleStudies) / pubfsravg12 : 0;
                    TextRange textRange14 = table.Rows[10].Cells[4].Paragraphs[0].AppendText(avghoursP3.ToString() + " (" + avgP3.ToString("0.0") + ")");
                    textRange14.CharacterFormat.TextColor = GetTextColour(avghoursP3, avghoursP6);
                    textRange14.CharacterFormat.FontSize = 12f;
                    TextRange textRange15 = table.Rows[11].Cells[4].Paragraphs[0].AppendText(avghoursP6.ToString() + " (" + avgP6.ToString("0.0") + ")");
                    textRange15.CharacterFormat.TextColor = GetTextColour(avghoursP6, avghoursP12);
                    textRange15.CharacterFormat.FontSize = 12f;
                    table.Rows[12].Cells[4].Paragraphs[0].Text = avghoursP12.ToString() + " (" + avgP12.ToString("0.0") + ")";
                }

                table = document.Sections[0].Tables[9] as Spire.Doc.Table;
                // The Bible studies chart fills table 9 the same way the attendance chart fills
                // table 7.
                table.Rows[0].Cells[0].Paragraphs[0].AppendPicture(System.Drawing.Image.FromStream(new MemoryStream(bibleStudiesChart)));

                // The chosen ReportFileFormats value picks the writer: Word saves as DOCX, while
                // PDF and XPS map straight to Spire's formats.
                if(fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // For an image, only the first page (index 0) is rendered and written to
                    // outputFile in PNG format.
                    document.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save($@"{outputFile}", ImageFormat.Png);
                }

                // Closing releases the document once the file has been written.
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing template, an unreadable chart image or a template
                // with fewer tables, is handed to HandlePrintingException with the program's UI
                // object, and false tells the caller the report failed.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
        /// <summary>
        /// Returns Black when both values round to the same tenth, DarkGreen when the first is
        /// higher and Red when it is lower. Example: 45.26 and 45.34 both round to 45.3, giving
        /// Black; 50.0 against 48.3 gives DarkGreen.
        /// </summary>
        System.Drawing.Color GetTextColour(double first, double second)
        {
            if (Math.Round(first, 1) == Math.Round(second, 1))
            {
                return System.Drawing.Color.Black;
            }
            else if (Math.Round(first, 1) > Math.Round(second, 1))
            {
                return System.Drawing.Color.DarkGreen;
            }
            else
            {
                return System.Drawing.Color.Red;
            }
        }
    }
}
