/*
 * Fills a Word template with a monthly congregation summary for one chosen month and exports it as
 * Word, PDF, XPS or an image. The single public method loads the template and swaps angle-bracket
 * placeholders for localized labels. It then writes numbers into fixed cells of the second to
 * fifth tables of the document's first section. Column 1 holds the selected month and columns 2 to
 * 4 hold trailing three-, six- and twelve-month figures, drawn from the field service reports, the
 * person list and the meeting attendance records of the shared data object. WaitingProgressPercent
 * on that same object is reset to zero and raised after each stage. Any exception along the way is
 * passed to a shared helper and reported to the caller as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// Holds only a reference to the shared data object. Each call to SaveSchedule creates and
    /// loads its own Document from the template path, so no document state carries over between
    /// calls. Calls do share the progress value written back to the data object.
    /// </summary>
    class CongregationSummaryPrinter
    {
        /// <summary>
        /// The source of every label, report, person and setting used below, and the target of
        /// progress updates. Other code that reads WaitingProgressPercent sees the percentage this
        /// printer writes while it runs.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;


        /// <summary>
        /// Stores the given data object. Every later call to SaveSchedule reads its report data
        /// from it and writes its progress back to it.
        /// </summary>
        public CongregationSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }



        /// <summary>
        /// Returns true after the save branch runs and false after any exception. Preconditions the
        /// code relies on: the template's first section has at least five tables with the rows and
        /// columns indexed below, and there is a field service report and a meeting attendance
        /// record whose date equals the selected month's date. When fileFormat matches none of the
        /// four branches, no file is written but the method still returns true.
        /// </summary>
        public bool SaveSchedule(Month selectedMonth, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Loading, every table lookup, every query and the save all sit inside this one try. A
            // missing template, a table index out of range, a missing month record or a failed
            // save therefore all end in the catch below.
            try
            {
                // Resets progress before any work so that a value left over from an earlier run is
                // not shown while this report is being built.
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Uses 100.0 so the division is floating point: each tick adds about 16.67. With
                // integer 100 the tick would truncate to 16.
                var progressTick = (100.0 / 6);

                // A fresh document per call, loaded from the template path. A bad path or
                // unreadable file throws into the catch.
                Document wordDoc = new Document();
                wordDoc.LoadFromFile(templateFilePath);
                // The anchor date for every window below. Windows end at this date, and the
                // this-month lookups match a record whose date part equals it.
                var reportUntilMonth = selectedMonth.Date;

                // Each token starts with '<' and ends with '>', so a short token such as <TOTAL>
                // cannot match inside a longer one such as <MIDWEEK_MEETING_TOTAL>, and the order
                // of these replacements does not matter. The two true arguments are Spire's
                // case-sensitive and whole-word options.
                wordDoc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                wordDoc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationSummary, true, true);
                // <PERIOD> and <THIS_MONTH> come from the same date. "MMMM yyyy" gives the full
                // month name in the current culture and a four-digit year, while "yyyy-MM" gives
                // the year and a two-digit month number joined by a hyphen.
                wordDoc.Replace("<PERIOD>", selectedMonth.Date.ToString("MMMM yyyy"), true, true);
                wordDoc.Replace("<THIS_MONTH>", reportUntilMonth.ToString("yyyy-MM"), true, true);
                wordDoc.Replace("<3_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.ThreeMonthAvg, true, true);
                wordDoc.Replace("<6_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.SixMonthAvg, true, true);
                wordDoc.Replace("<12_MONTH_AVG>", JWSchedulerDataObject.CongregationLanguageUI.TwelveMonthAvg, true, true);
                wordDoc.Replace("<TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.Total, true, true);
                wordDoc.Replace("<PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.Publishers, true, true);
                wordDoc.Replace("<ACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.ActivePublishers, true, true);
                wordDoc.Replace("<INACTIVE_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.InactivePublishers, true, true);
                wordDoc.Replace("<IRREGULAR_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.IrregularPublishers, true, true);
                wordDoc.Replace("<UNBAPTIZED_PUBLISHERS>", JWSchedulerDataObject.CongregationLanguageUI.UnbaptisedPublishers, true, true);
                wordDoc.Replace("<CONGREGATION>", JWSchedulerDataObject.CongregationLanguageUI.Congregation, true, true);
                wordDoc.Replace("<ELDERS>", JWSchedulerDataObject.CongregationLanguageUI.Elders, true, true);
                wordDoc.Replace("<MINISTERIAL_SERVANTS>", JWSchedulerDataObject.CongregationLanguageUI.MinisterialServants, true, true);
                wordDoc.Replace("<BAPTIZED>", JWSchedulerDataObject.CongregationLanguageUI.Baptised, true, true);
                wordDoc.Replace("<DISFELLOWSHIPPED>", JWSchedulerDataObject.CongregationLanguageUI.Removed, true, true);
                wordDoc.Replace("<NEW_INACTIVE>", JWSchedulerDataObject.CongregationLanguageUI.NewInactivePublishers, true, true);
                wordDoc.Replace("<REACTIVATED>", JWSchedulerDataObject.CongregationLanguageUI.ReactivatedPublishers, true, true);
                wordDoc.Replace("<FS_GROUPS>", JWSchedulerDataObject.CongregationLanguageUI.FieldServiceGroups, true, true);
                wordDoc.Replace("<MEETING_ATTENDANCE>", JWSchedulerDataObject.CongregationLanguageUI.MeetingAttendance, true, true);
                // These six tokens combine a meeting label with a qualifier in the form "label
                // (qualifier)". Midweek and weekend are each paired with in-person, online and
                // total.
                wordDoc.Replace("<MIDWEEK_MEETING_IN_PERSON>", JWSchedulerDataObject.CongregationLanguageUI.MidweekMeeting + " (" + JWSchedulerDataObject.CongregationLanguageUI.InPerson + ")", true, true);
                wordDoc.Replace("<MIDWEEK_MEETING_ONLINE>", JWSchedulerDataObject.CongregationLanguageUI.MidweekMeeting + " (" + JWSchedulerDataObject.CongregationLanguageUI.Online + ")", true, true);
                wordDoc.Replace("<MIDWEEK_MEETING_TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.MidweekMeeting + " (" + JWSchedulerDataObject.CongregationLanguageUI.Total + ")", true, true);
                wordDoc.Replace("<WEEKEND_MEETING_IN_PERSON>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting + " (" + JWSchedulerDataObject.CongregationLanguageUI.InPerson + ")", true, true);
                wordDoc.Replace("<WEEKEND_MEETING_ONLINE>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting + " (" + JWSchedulerDataObject.CongregationLanguageUI.Online + ")", true, true);
                wordDoc.Replace("<WEEKEND_MEETING_TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting + " (" + JWSchedulerDataObject.CongregationLanguageUI.Total + ")", true, true);
                wordDoc.Replace("<IN_PERSON>", JWSchedulerDataObject.CongregationLanguageUI.InPerson, true, true);
                wordDoc.Replace("<ONLINE>", JWSchedulerDataObject.CongregationLanguageUI.Online, true, true);
                wordDoc.Replace("<FIELD_SERVICE>", JWSchedulerDataObject.CongregationLanguageUI.FieldService, true, true);
                wordDoc.Replace("<AUXILIARY_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneers, true, true);
                wordDoc.Replace("<REGULAR_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneers, true, true);
                wordDoc.Replace("<SPECIAL_PIONEERS>", JWSchedulerDataObject.CongregationLanguageUI.SpecialPioneers, true, true);
                // The printed stamp uses the clock at the moment of generation, formatted with the
                // user's DateFormat setting and placed after the Printed label and a space.
                wordDoc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // First of five progress ticks, taken once all label placeholders are filled.
                JWSchedulerDataObject.WaitingProgressPercent += progressTick;

                #region Table 2

                // Tables is zero-based, so index 1 is the second table of the first section. A
                // cast with 'as' yields null when the item is not a Table, and the row access
                // below would then throw into the catch. In this table, rows 1 to 4 hold active,
                // inactive, irregular and unbaptised publishers. Cells 1 to 4 hold this month and
                // the 3-, 6- and 12-month figures. Row 0 is not written here.
                Table table2 = wordDoc.Sections[0].Tables[1] as Table;

                #region Active

                // Requires a report dated on the selected month. If none matches, FirstOrDefault
                // returns null, the member access throws, and the method returns false through the
                // catch. The value is kept as a double for the percentage arithmetic further down
                // and is printed with plain ToString, so a whole count such as 45 appears as "45".
                double activePublishers = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).ActivePublishersCount;


                // Stays 0 when the window holds no month with a nonzero active count. The Any
                // check is needed because Average on an empty sequence throws
                // InvalidOperationException.
                double threeMonthAverageActive = 0;
                // The window takes records dated after the anchor minus three months and on or
                // before the anchor. With monthly records dated on the same day as the anchor,
                // that is the selected month and the two before it. Months whose active count is
                // zero are left out of both the check and the average, so active counts of 0, 40
                // and 44 average to 42, not 28.
                if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date <= reportUntilMonth &&
                                                                                   x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                   x.ActivePublishersCount != 0))
                {
                    // The filter must stay the same as the Any condition above, or the guard would
                    // no longer promise a non-empty sequence. The result is written with the "0"
                    // format, so counts of 40, 42 and 45 average to 42.33 and print as "42".
                    threeMonthAverageActive = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date <= reportUntilMonth.Date &&
                                                                                                                        x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                                                        x.ActivePublishersCount != 0)
                                                                                                    .Average(x => x.ActivePublishersCount);
                }


                // Same pattern over a six-month window: up to six monthly records from the
                // selected month back, again skipping months with zero active publishers.
                double sixMonthAverageActive = 0;
                if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date <= reportUntilMonth &&
                                                                                                x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                                                x.ActivePublishersCount != 0))
                {
                    sixMonthAverageActive = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date <= reportUntilMonth.Date &&
                                                                                                                            x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                                                                            x.ActivePublishersCount != 0)
                                                                                                    .Average(x => x.ActivePublishersCount);
                }

                // Same pattern over twelve months. All three averages stay 0 when no month in
                // their window has a nonzero active count.
                double twelveMonthAverageActive = 0;
                if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date <= reportUntilMonth &&
                                                                                        x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                        x.ActivePublishersCount != 0))
                {
                    twelveMonthAverageActive = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date <= reportUntilMonth.Date &&
                                                                                                                        x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                                                        x.ActivePublishersCount != 0)
                                                                                                    .Average(x => x.ActivePublishersCount);
                }


                (table2.Rows[1].Cells[1].Paragraphs[0]).Text = activePublishers.ToString();
                (table2.Rows[1].Cells[2].Paragraphs[0]).Text = threeMonthAverageActive.ToString("0");
                (table2.Rows[1].Cells[3].Paragraphs[0]).Text = sixMonthAverageActive.ToString("0");
                (table2.Rows[1].Cells[4].Paragraphs[0]).Text = twelveMonthAverageActive.ToString("0");

                #endregion

                #region Inactive

                double inactivePublishers = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).InactivePublishersCount;


                double threeMonthAverageInactive = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth)
                                                                                                        .Average(x => x.InactivePublishersCount);
                double sixMonthAverageInactive = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth)
                                                                                                        .Average(x => x.InactivePublishersCount);
                double twelveMonthAverageInactive = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth)
                                                                                                        .Average(x => x.InactivePublishersCount);


                // The cell reads "count (share%)", where share = inactive / (inactive + active) ×
                // 100. For example, 5 inactive and 45 active give 5/50 × 100 = 10, so the cell
                // reads "5 (10%)". When both are zero the cell is skipped, which avoids 0/0, and
                // it keeps whatever text the template had.
                if (inactivePublishers + activePublishers > 0)
                {
                    (table2.Rows[2].Cells[1].Paragraphs[0]).Text = (inactivePublishers.ToString() + " (" + ((float)inactivePublishers / (inactivePublishers + activePublishers) * 100).ToString("0") + "%)");
                }
                // The average form pairs the unfiltered inactive average with the zero-skipping
                // active average. For example, an inactive average of 4.67 and an active average
                // of 42 give 4.67/46.67 × 100 ≈ 10, printed as "5 (10%)".
                if (threeMonthAverageInactive + threeMonthAverageActive > 0)
                {
                    (table2.Rows[2].Cells[2].Paragraphs[0]).Text = (threeMonthAverageInactive.ToString("0") + " (" + ((float)threeMonthAverageInactive / (threeMonthAverageInactive + threeMonthAverageActive) * 100).ToString("0") + "%)");
                }
                if (sixMonthAverageInactive + sixMonthAverageActive > 0)
                {
                    (table2.Rows[2].Cells[3].Paragraphs[0]).Text = (sixMonthAverageInactive.ToString("0") + " (" + ((float)sixMonthAverageInactive / (sixMonthAverageInactive + sixMonthAverageActive) * 100).ToString("0") + "%)");
                }
                if (twelveMonthAverageInactive + twelveMonthAverageActive > 0)
                {
                    (table2.Rows[2].Cells[4].Paragraphs[0]).Text = (twelveMonthAverageInactive.ToString("0") + " (" + ((float)twelveMonthAverageInactive / (twelveMonthAverageInactive + twelveMonthAverageActive) * 100).ToString("0") + "%)");
                }
                #endregion

                #region Irregular                

                // Irregular figures follow the inactive pattern: this month's value from the
                // required record, and unguarded averages that include zero months.
                double irregularPublishers = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).IrregularPublishersCount;

                double threeMonthAverageIrregular = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.IrregularPublishersCount);
                double sixMonthAverageIrregular = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.IrregularPublishersCount);
                double twelveMonthAverageIrregular = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.IrregularPublishersCount);

                // The denominator is irregular plus active only; inactive publishers are not part
                // of it. For example, 3 irregular and 45 active give 3/48 × 100 = 6.25, so the
                // cell reads "3 (6%)". The cell is skipped when the sum is zero.
                if (irregularPublishers + activePublishers > 0)
                {
                    (table2.Rows[3].Cells[1].Paragraphs[0]).Text = (irregularPublishers.ToString() + " (" + ((float)irregularPublishers / (irregularPublishers + activePublishers) * 100).ToString("0") + "%)");
                }
                // The three-, six- and twelve-month irregular shares use the matching active
                // average from the zero-skipping queries above. Each cell is skipped when its sum
                // is zero.
                if (threeMonthAverageIrregular + threeMonthAverageActive > 0)
                {
                    (table2.Rows[3].Cells[2].Paragraphs[0]).Text = (threeMonthAverageIrregular.ToString("0") + " (" + ((float)threeMonthAverageIrregular / (threeMonthAverageIrregular + threeMonthAverageActive) * 100).ToString("0") + "%)");
                }
                if (sixMonthAverageIrregular + sixMonthAverageActive > 0)
                {
                    (table2.Rows[3].Cells[3].Paragraphs[0]).Text = (sixMonthAverageIrregular.ToString("0") + " (" + ((float)sixMonthAverageIrregular / (sixMonthAverageIrregular + sixMonthAverageActive) * 100).ToString("0") + "%)");
                }
                if (twelveMonthAverageIrregular + twelveMonthAverageActive > 0)
                {
                    (table2.Rows[3].Cells[4].Paragraphs[0]).Text = (twelveMonthAverageIrregular.ToString("0") + " (" + ((float)twelveMonthAverageIrregular / (twelveMonthAverageIrregular + twelveMonthAverageActive) * 100).ToString("0") + "%)");
                }
                #endregion


                #region Unbaptised

                (table2.Rows[4].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date)
                                                                                                            .UnbaptisedPublishersCount.ToString();
                (table2.Rows[4].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Average(x => x.UnbaptisedPublishersCount).ToString("0");
                (table2.Rows[4].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Average(x => x.UnbaptisedPublishersCount).ToString("0");
                (table2.Rows[4].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.UnbaptisedPublishersCount).ToString("0");
                #endregion

                // Second progress tick, after table 2. That table also received row 4: this
                // month's unbaptised count, plus unguarded 3-, 6- and 12-month averages formatted
                // with "0". These cannot be empty once this month's record exists.
                JWSchedulerDataObject.WaitingProgressPercent += progressTick;

                #endregion

                #region Table 3
                // Third table, with the same column layout. Rows 1, 2 and 7 (elders, MS, FS
                // groups) show averages in columns 2 to 4. Rows 3 to 6 (baptised, removed, new
                // inactive, reactivated) show totals over the window in those columns, each ending
                // with "*". Column 1 of every row shows this month's value without an asterisk.
                Table table3 = wordDoc.Sections[0].Tables[2] as Table;
                // Elders
                (table3.Rows[1].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date)
                                                                            .Elders.ToString();
                (table3.Rows[1].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.Elders).ToString("0");
                (table3.Rows[1].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.Elders).ToString("0");
                (table3.Rows[1].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.Elders).ToString("0");

                // MS
                (table3.Rows[2].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).MS.ToString();
                (table3.Rows[2].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.MS).ToString("0");
                (table3.Rows[2].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.MS).ToString("0");
                (table3.Rows[2].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.MS).ToString("0");


                (table3.Rows[3].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth).Baptised.ToString();
                (table3.Rows[3].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Sum(x => x.Baptised).ToString() + "*";
                (table3.Rows[3].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Sum(x => x.Baptised).ToString() + "*";
                (table3.Rows[3].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Sum(x => x.Baptised).ToString() + "*";


                // Removals are counted from PersonsList, not from the monthly reports. A person
                // counts only if Removed is set and DateOfRemoved has a value. The this-month
                // range runs from the anchor date up to, but not including, the same day one month
                // later; when the anchor is a month's first day, that is the whole calendar month.
                int removedCount = JWSchedulerDataObject.PersonsList.Count(x => x.Removed && x.DateOfRemoved != null && x.DateOfRemoved.Value >= reportUntilMonth.Date && x.DateOfRemoved.Value.Date < (reportUntilMonth.Date).AddMonths(1));
                // The lower bound is inclusive at the anchor minus three months and the upper
                // bound is exclusive at the anchor plus one month. When the anchor is a month's
                // first day, this spans four calendar months, the selected one and the three
                // before it. The report windows above use a different rule, an exclusive lower
                // bound and an upper bound at the anchor. Using .Date on the removal value drops
                // its time of day before the comparison.
                int removedCountLast3Months = JWSchedulerDataObject.PersonsList.Count(x => x.Removed && x.DateOfRemoved != null && x.DateOfRemoved.Value.Date >= reportUntilMonth.AddMonths(-3).Date && x.DateOfRemoved.Value.Date < reportUntilMonth.Date.AddMonths(1));
                // Six-month version of the same range: inclusive from the anchor minus six months,
                // exclusive at the anchor plus one month.
                int removedCountLast6Months = JWSchedulerDataObject.PersonsList.Count(x => x.Removed && x.DateOfRemoved != null && x.DateOfRemoved.Value.Date >= reportUntilMonth.AddMonths(-6).Date && x.DateOfRemoved.Value.Date < reportUntilMonth.Date.AddMonths(1));
                // Twelve-month version: inclusive from the anchor minus twelve months, exclusive
                // at the anchor plus one month.
                int removedCountLast12Months = JWSchedulerDataObject.PersonsList.Count(x => x.Removed && x.DateOfRemoved != null && x.DateOfRemoved.Value.Date >= reportUntilMonth.AddMonths(-12).Date && x.DateOfRemoved.Value.Date < reportUntilMonth.Date.AddMonths(1));

                (table3.Rows[4].Cells[1].Paragraphs[0]).Text = removedCount.ToString();
                (table3.Rows[4].Cells[2].Paragraphs[0]).Text = removedCountLast3Months + "*";
                (table3.Rows[4].Cells[3].Paragraphs[0]).Text = removedCountLast6Months + "*";
                (table3.Rows[4].Cells[4].Paragraphs[0]).Text = removedCountLast12Months + "*";



                
                // Read from the required month record and turned into text here, so the this-month
                // cell carries no asterisk.
                string newInactiveThisMonth = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth).NewInactivePublishersCount.ToString();                
                // A sum rather than an average. Adding an int to "*" converts it through ToString,
                // so monthly values of 1, 0 and 2 produce "3*".
                string newInactiveLast3Months = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                            .Sum(x => x.NewInactivePublishersCount) + "*";
                string newInactiveLast6Months = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                            .Sum(x => x.NewInactivePublishersCount) + "*";
                string newInactiveLast12Months = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                            .Sum(x => x.NewInactivePublishersCount) + "*";
                // New Inactive Publishers
                (table3.Rows[5].Cells[1].Paragraphs[0]).Text = newInactiveThisMonth;
                (table3.Rows[5].Cells[2].Paragraphs[0]).Text = newInactiveLast3Months;
                (table3.Rows[5].Cells[3].Paragraphs[0]).Text = newInactiveLast6Months;
                (table3.Rows[5].Cells[4].Paragraphs[0]).Text = newInactiveLast12Months;

                

                // Concatenating with "" turns the count into a string. For this row the asterisk
                // is added at assignment time instead, and only to columns 2 to 4, so the
                // this-month cell has none.
                string reactivatedThisMonth = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth).ReactivatedPublishersCount + "";
                // Sum over the same (anchor minus three months, anchor] window used by the other
                // report rows.
                string reactivatedLast3Months = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                            .Sum(x => x.ReactivatedPublishersCount) + "";
                string reactivatedLast6Months = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                            .Sum(x => x.ReactivatedPublishersCount) + "";
                string reactivatedLast12Months = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                            .Sum(x => x.ReactivatedPublishersCount) + "";
                // Reactivated Publishers
                (table3.Rows[6].Cells[1].Paragraphs[0]).Text = reactivatedThisMonth;
                (table3.Rows[6].Cells[2].Paragraphs[0]).Text = reactivatedLast3Months + "*";
                (table3.Rows[6].Cells[3].Paragraphs[0]).Text = reactivatedLast6Months + "*";
                (table3.Rows[6].Cells[4].Paragraphs[0]).Text = reactivatedLast12Months + "*";


                // FS Groups
                (table3.Rows[7].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date)
                                                                            .FSGroups.ToString();
                (table3.Rows[7].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.FSGroups).ToString("0");
                (table3.Rows[7].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.FSGroups).ToString("0");
                (table3.Rows[7].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.FSGroups).ToString("0");

                // Third progress tick, after table 3.
                JWSchedulerDataObject.WaitingProgressPercent += progressTick;

                #endregion

                #region Table 4
                // Fourth table. Rows 1 to 4 hold midweek in-person, online, total and online
                // share; rows 5 to 8 hold the same for the weekend. Columns 1 to 4 are this month
                // and the 3-, 6- and 12-month figures, written with one decimal ("0.0"). This
                // month's attendance must have a record dated on the anchor, or the lookup throws
                // into the catch. A missing value inside the record counts as 0 through
                // GetValueOrDefault.
                Table table4 = wordDoc.Sections[0].Tables[3] as Table;

                #region Midweek

                // In-Person
                double midweekThisMonthPhysical = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AverageMidweek.GetValueOrDefault(0);

                // Online
                double midweekThisMonthOnline = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AverageMidweekOnline.GetValueOrDefault(0);



                // Total
                double midweekThisMonthTotal = midweekThisMonthPhysical + midweekThisMonthOnline;


                (table4.Rows[1].Cells[1].Paragraphs[0]).Text = midweekThisMonthPhysical.ToString("0.0");
                (table4.Rows[2].Cells[1].Paragraphs[0]).Text = midweekThisMonthOnline.ToString("0.0");
                (table4.Rows[3].Cells[1].Paragraphs[0]).Text = midweekThisMonthTotal.ToString("0.0");

                // Online share. When online is 0 the cell reads "0%", which also covers both
                // values being 0 and so avoids 0/0. When only in-person is 0 it reads "100%".
                // Otherwise the share is online / total × 100: 80 in person and 20 online give
                // 20/100 = "20%".
                if (midweekThisMonthOnline == 0)
                {
                    (table4.Rows[4].Cells[1].Paragraphs[0]).Text = "0%";
                }
                else if (midweekThisMonthPhysical == 0)
                {
                    (table4.Rows[4].Cells[1].Paragraphs[0]).Text = "100%";
                }
                else
                {
                    (table4.Rows[4].Cells[1].Paragraphs[0]).Text = (midweekThisMonthOnline / midweekThisMonthTotal * 100).ToString("0") + "%";
                }




                // The three-month midweek filter drops months where both in-person and online
                // equal 0. The fields are nullable, so a null compares unequal to 0: a month with
                // null values stays in, and GetValueOrDefault counts it as 0. If nothing
                // qualifies, the column 2 cells in rows 1 to 4 keep their template text.
                if (JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                !(x.AverageMidweek == 0 && x.AverageMidweekOnline == 0)).Any())
                {
                    // In-person and online are averaged over the same filtered months, so their
                    // sum equals the average of the monthly totals. For example, months of (60,
                    // 30) and (80, 10) give 70 and 20, which print as "70.0", "20.0" and a total
                    // of "90.0".
                    double midweekLast3PhysicalMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                !(x.AverageMidweek == 0 && x.AverageMidweekOnline == 0))
                                                                                .Average(x => x.AverageMidweek.GetValueOrDefault(0));
                    double midweekLast3OnlineMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                !(x.AverageMidweek == 0 && x.AverageMidweekOnline == 0))
                                                                                .Average(x => x.AverageMidweekOnline.GetValueOrDefault(0));

                    // Continuing that example, the share below is 20/90 × 100 = 22.2, written as
                    // "22%".
                    double midweekLast3MonthsTotal = midweekLast3PhysicalMonths + midweekLast3OnlineMonths;

                    (table4.Rows[1].Cells[2].Paragraphs[0]).Text = midweekLast3PhysicalMonths.ToString("0.0");
                    (table4.Rows[2].Cells[2].Paragraphs[0]).Text = midweekLast3OnlineMonths.ToString("0.0");
                    (table4.Rows[3].Cells[2].Paragraphs[0]).Text = midweekLast3MonthsTotal.ToString("0.0");

                    // Same three-way share rule as the this-month cell, applied to the three-month
                    // averages.
                    if (midweekLast3OnlineMonths == 0)
                    {
                        (table4.Rows[4].Cells[2].Paragraphs[0]).Text = "0%";
                    }
                    else if (midweekLast3PhysicalMonths == 0)
                    {
                        (table4.Rows[4].Cells[2].Paragraphs[0]).Text = "100%";
                    }
                    else
                    {
                        (table4.Rows[4].Cells[2].Paragraphs[0]).Text = (midweekLast3OnlineMonths / midweekLast3MonthsTotal * 100).ToString("0") + "%";
                    }
                }



                // The six-month filter differs from the three-month one: it keeps only months
                // whose in-person value is not 0. A month with 0 in person but some online
                // attendance is left out. A month with a null in-person value is kept, because
                // null != 0 is true, and it counts as 0 in the average.
                if (JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                            x.Date.Date <= reportUntilMonth.Date &&
                                                                            x.AverageMidweek != 0).Any())
                {
                    // Averaged over the same filtered set as the online figure below, so the total
                    // in column 3 is the sum of the two averages.
                    double midweekLast6PhysicalMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                            x.Date.Date <= reportUntilMonth.Date &&
                                                                            x.AverageMidweek != 0)
                                                                            .Average(x => x.AverageMidweek.GetValueOrDefault(0));
                    double midweekLast6OnlineMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageMidweek != 0)
                                                                                .Average(x => x.AverageMidweekOnline.GetValueOrDefault(0));

                    // Total for column 3, also the denominator of the six-month share.
                    double midweekLast6MonthsTotal = midweekLast6PhysicalMonths + midweekLast6OnlineMonths;

                    (table4.Rows[1].Cells[3].Paragraphs[0]).Text = midweekLast6PhysicalMonths.ToString("0.0");
                    (table4.Rows[2].Cells[3].Paragraphs[0]).Text = midweekLast6OnlineMonths.ToString("0.0");
                    (table4.Rows[3].Cells[3].Paragraphs[0]).Text = midweekLast6MonthsTotal.ToString("0.0");

                    // The zero checks decide the six-month share before any division, so a zero
                    // total never reaches the formula.
                    if (midweekLast6OnlineMonths == 0)
                    {
                        (table4.Rows[4].Cells[3].Paragraphs[0]).Text = "0%";
                    }
                    else if (midweekLast6PhysicalMonths == 0)
                    {
                        (table4.Rows[4].Cells[3].Paragraphs[0]).Text = "100%";
                    }
                    else
                    {
                        (table4.Rows[4].Cells[3].Paragraphs[0]).Text = (midweekLast6OnlineMonths / midweekLast6MonthsTotal * 100).ToString("0") + "%";
                    }
                }


                // Twelve-month midweek uses the same in-person-only filter as the six-month block.
                // When no month qualifies, column 4 of rows 1 to 4 keeps its template text.
                if (JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageMidweek != 0).Any())
                {
                    // In-person and online twelve-month averages come from the same filtered
                    // months.
                    double midweekLast12PhysicalMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageMidweek != 0)
                                                                                .Average(x => x.AverageMidweek.GetValueOrDefault(0));
                    double midweekLast12OnlineMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageMidweek != 0)
                                                                                .Average(x => x.AverageMidweekOnline.GetValueOrDefault(0));

                    // Total for column 4, also the denominator of the twelve-month share.
                    double midweekLast12MonthsTotal = midweekLast12PhysicalMonths + midweekLast12OnlineMonths;

                    (table4.Rows[1].Cells[4].Paragraphs[0]).Text = midweekLast12PhysicalMonths.ToString("0.0");
                    (table4.Rows[2].Cells[4].Paragraphs[0]).Text = midweekLast12OnlineMonths.ToString("0.0");
                    (table4.Rows[3].Cells[4].Paragraphs[0]).Text = midweekLast12MonthsTotal.ToString("0.0");

                    // Same share rule for the twelve-month column.
                    if (midweekLast12OnlineMonths == 0)
                    {
                        (table4.Rows[4].Cells[4].Paragraphs[0]).Text = "0%";
                    }
                    else if (midweekLast12PhysicalMonths == 0)
                    {
                        (table4.Rows[4].Cells[4].Paragraphs[0]).Text = "100%";
                    }
                    else
                    {
                        (table4.Rows[4].Cells[4].Paragraphs[0]).Text = (midweekLast12OnlineMonths / midweekLast12MonthsTotal * 100).ToString("0") + "%";
                    }
                }
                #endregion

                #region Weekend

                // In-Person
                double weekendThisMonthPhysical = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AverageWeekend.GetValueOrDefault(0);

                // Online
                double weekendThisMonthOnline = JWSchedulerDataObject.MeetingAttendanceRecords.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).AverageWeekendOnline.GetValueOrDefault(0);



                // Total
                double weekendThisMonthTotal = weekendThisMonthPhysical + weekendThisMonthOnline;


                (table4.Rows[5].Cells[1].Paragraphs[0]).Text = weekendThisMonthPhysical.ToString("0.0");
                (table4.Rows[6].Cells[1].Paragraphs[0]).Text = weekendThisMonthOnline.ToString("0.0");
                (table4.Rows[7].Cells[1].Paragraphs[0]).Text = weekendThisMonthTotal.ToString("0.0");

                // Weekend online share for the selected month follows the midweek rule. This
                // month's weekend values come from the same required attendance record, with null
                // read as 0.
                if (weekendThisMonthOnline == 0)
                {
                    (table4.Rows[8].Cells[1].Paragraphs[0]).Text = "0%";
                }
                else if (weekendThisMonthPhysical == 0)
                {
                    (table4.Rows[8].Cells[1].Paragraphs[0]).Text = "100%";
                }
                else
                {
                    (table4.Rows[8].Cells[1].Paragraphs[0]).Text = (weekendThisMonthOnline / weekendThisMonthTotal * 100).ToString("0") + "%";
                }



                // Unlike the three-month midweek filter, the weekend three-month filter keeps only
                // months whose in-person value is not 0. Null in-person months stay in and count
                // as 0.
                if (JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0).Any())
                {
                    // Physical and online averages are taken over the identical filtered set, so
                    // their sum is a meaningful total.
                    double weekendLast3PhysicalMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0)
                                                                                .Average(x => x.AverageWeekend.GetValueOrDefault(0));
                    double weekendLast3OnlineMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0)
                                                                                .Average(x => x.AverageWeekendOnline.GetValueOrDefault(0));

                    // Total for the three-month weekend column, also the denominator of its share.
                    double weekendLast3MonthsTotal = weekendLast3PhysicalMonths + weekendLast3OnlineMonths;

                    (table4.Rows[5].Cells[2].Paragraphs[0]).Text = weekendLast3PhysicalMonths.ToString("0.0");
                    (table4.Rows[6].Cells[2].Paragraphs[0]).Text = weekendLast3OnlineMonths.ToString("0.0");
                    (table4.Rows[7].Cells[2].Paragraphs[0]).Text = weekendLast3MonthsTotal.ToString("0.0");

                    // The weekend three-month share uses the same zero checks before dividing.
                    if (weekendLast3OnlineMonths == 0)
                    {
                        (table4.Rows[8].Cells[2].Paragraphs[0]).Text = "0%";
                    }
                    else if (weekendLast3PhysicalMonths == 0)
                    {
                        (table4.Rows[8].Cells[2].Paragraphs[0]).Text = "100%";
                    }
                    else
                    {
                        (table4.Rows[8].Cells[2].Paragraphs[0]).Text = (weekendLast3OnlineMonths / weekendLast3MonthsTotal * 100).ToString("0") + "%";
                    }
                }



                // Six-month weekend block with the same filter and layout as the three-month one.
                // Column 3 is skipped entirely when no month qualifies.
                if (JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                            x.Date.Date <= reportUntilMonth.Date &&
                                                                            x.AverageWeekend != 0).Any())
                {
                    // Same filtered set for in-person and online.
                    double weekendLast6PhysicalMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                            x.Date.Date <= reportUntilMonth.Date &&
                                                                            x.AverageWeekend != 0)
                                                                            .Average(x => x.AverageWeekend.GetValueOrDefault(0));
                    double weekendLast6OnlineMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0)
                                                                                .Average(x => x.AverageWeekendOnline.GetValueOrDefault(0));

                    // Total for column 3 of the weekend rows.
                    double weekendLast6MonthsTotal = weekendLast6PhysicalMonths + weekendLast6OnlineMonths;

                    (table4.Rows[5].Cells[3].Paragraphs[0]).Text = weekendLast6PhysicalMonths.ToString("0.0");
                    (table4.Rows[6].Cells[3].Paragraphs[0]).Text = weekendLast6OnlineMonths.ToString("0.0");
                    (table4.Rows[7].Cells[3].Paragraphs[0]).Text = weekendLast6MonthsTotal.ToString("0.0");

                    // The share check order means online 0 wins, giving "0%" even when in-person
                    // is also 0.
                    if (weekendLast6OnlineMonths == 0)
                    {
                        (table4.Rows[8].Cells[3].Paragraphs[0]).Text = "0%";
                    }
                    else if (weekendLast6PhysicalMonths == 0)
                    {
                        (table4.Rows[8].Cells[3].Paragraphs[0]).Text = "100%";
                    }
                    else
                    {
                        (table4.Rows[8].Cells[3].Paragraphs[0]).Text = (weekendLast6OnlineMonths / weekendLast6MonthsTotal * 100).ToString("0") + "%";
                    }
                }


                // Twelve-month weekend block. Column 4 of rows 5 to 8 keeps its template text when
                // no month has a nonzero in-person value.
                if (JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0).Any())
                {
                    // Same filtered set for in-person and online.
                    double weekendLast12PhysicalMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0)
                                                                                .Average(x => x.AverageWeekend.GetValueOrDefault(0));
                    double weekendLast12OnlineMonths = JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date &&
                                                                                x.Date.Date <= reportUntilMonth.Date &&
                                                                                x.AverageWeekend != 0)
                                                                                .Average(x => x.AverageWeekendOnline.GetValueOrDefault(0));

                    // Total for column 4 of the weekend rows.
                    double weekendLast12MonthsTotal = weekendLast12PhysicalMonths + weekendLast12OnlineMonths;

                    (table4.Rows[5].Cells[4].Paragraphs[0]).Text = weekendLast12PhysicalMonths.ToString("0.0");
                    (table4.Rows[6].Cells[4].Paragraphs[0]).Text = weekendLast12OnlineMonths.ToString("0.0");
                    (table4.Rows[7].Cells[4].Paragraphs[0]).Text = weekendLast12MonthsTotal.ToString("0.0");

                    // The twelve-month weekend share follows the same zero checks.
                    if (weekendLast12OnlineMonths == 0)
                    {
                        (table4.Rows[8].Cells[4].Paragraphs[0]).Text = "0%";
                    }
                    else if (weekendLast12PhysicalMonths == 0)
                    {
                        (table4.Rows[8].Cells[4].Paragraphs[0]).Text = "100%";
                    }
                    else
                    {
                        (table4.Rows[8].Cells[4].Paragraphs[0]).Text = (weekendLast12OnlineMonths / weekendLast12MonthsTotal * 100).ToString("0") + "%";
                    }
                }
                #endregion

                // Fourth progress tick, after the attendance table.
                JWSchedulerDataObject.WaitingProgressPercent += progressTick;
                #endregion

                #region Table 5
                // Fifth table: rows 1 to 4 hold publisher count, auxiliary, regular and special
                // pioneers. Column 1 comes from the required month record, and columns 2 to 4 are
                // unguarded averages formatted with "0". Those averages cannot be empty here,
                // because this month's record lies inside every window.
                Table table5 = wordDoc.Sections[0].Tables[4] as Table;

                #region FS
                // FieldService
                (table5.Rows[1].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date).PublishersCount.ToString();
                (table5.Rows[1].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Average(x => x.PublishersCount).ToString("0");
                (table5.Rows[1].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Average(x => x.PublishersCount).ToString("0");
                (table5.Rows[1].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                            .Average(x => x.PublishersCount).ToString("0");
                #endregion

                #region Pioneers

                // Auxiliary Pioneers
                (table5.Rows[2].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date)
                                                                                                                .AuxiliaryPioneersCount.ToString();
                (table5.Rows[2].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.AuxiliaryPioneersCount).ToString("0");
                (table5.Rows[2].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.AuxiliaryPioneersCount).ToString("0");
                (table5.Rows[2].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.AuxiliaryPioneersCount).ToString("0");
                // Regular Pioneers
                (table5.Rows[3].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth.Date)
                                                                                                                .RegularPioneersCount.ToString();
                (table5.Rows[3].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.RegularPioneersCount).ToString("0");
                (table5.Rows[3].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.RegularPioneersCount).ToString("0");
                (table5.Rows[3].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.RegularPioneersCount).ToString("0");

                // Special Pioneers
                (table5.Rows[4].Cells[1].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == reportUntilMonth)
                                                                                                                .SpecialPioneersCount.ToString();
                (table5.Rows[4].Cells[2].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-3).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.SpecialPioneersCount).ToString("0");
                (table5.Rows[4].Cells[3].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-6).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.SpecialPioneersCount).ToString("0");
                (table5.Rows[4].Cells[4].Paragraphs[0]).Text = JWSchedulerDataObject.CongregationFieldServiceReports.Where(x => x.Date.Date > reportUntilMonth.AddMonths(-12).Date && x.Date.Date <= reportUntilMonth.Date)
                                                                                                                .Average(x => x.SpecialPioneersCount).ToString("0");


                #endregion

                // Fifth and last progress tick in this method, after the pioneer table.
                JWSchedulerDataObject.WaitingProgressPercent += progressTick;

                #endregion



                // Chooses the output format from the enum. A value not handled by any branch
                // writes nothing, and the method still reaches the true return.
                if (fileFormat == ReportFileFormats.Word)
                {
                    // Saves as .docx to the given path. Spire errors such as a locked or
                    // unwritable file throw into the catch.
                    wordDoc.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    wordDoc.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    wordDoc.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // SaveToImages with page index 0 renders only the first page. That image is
                    // then written with the PNG encoder, so later pages do not appear in the image
                    // output.
                    wordDoc.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                // Releases the document after saving. On the exception path this call is not
                // reached.
                wordDoc.Close();

                // Reached only after every table fill and the save branch have finished without an
                // exception.
                return true;
            }
            catch (Exception ex)
            {
                // Receives any exception thrown above: template loading, table or row lookups, a
                // missing month record, an empty Average, or saving. The exception and ProgramUI
                // are handed to the shared helper.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                // On failure, the progress value is left at whatever stage it had reached, and the
                // caller only sees false.
                return false;
            }
        }

    }
}
