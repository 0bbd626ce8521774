/*
 * Builds a Word-template summary of one field service group's publisher reports for a month and
 * saves it as Word, PDF, XPS or a PNG image. SaveSchedule picks the group's publishers and that
 * month's reports, writes one row per reporting publisher through FillRow while summing the
 * totals, then adds a total row and the list of inactive non-reporters. FillRow owns the rule that
 * row 1 is the template's model row and that later rows are appended. Both styles are added to the
 * document before any row is filled, because FillRow applies them by name.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    /// <summary>
    /// The ministry reports of one field service group's publishers for a month: a row each (name, shared in the ministry,
    /// Bible studies, auxiliary pioneer, hours, credit, remarks) in the template's table (Tables[1], row 1 as the model row),
    /// a total row below them, and the group's inactive publishers who did not report listed apart.
    /// </summary>
    internal class GroupFieldServiceSummaryPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public GroupFieldServiceSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns false after any exception, once it has been passed to HandlePrintingException.
        /// Otherwise it returns true, even when the format matches none of the four branches.
        /// </summary>
        public bool SaveSchedule(Month selectedMonth, FieldServiceGroup group, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // The tick style uses Wingdings so that the single characters written in cells 1
                // and 3 render as tick-box glyphs, centred.
                ParagraphStyle tickStyle = new ParagraphStyle(document) { Name = "tickStyle" };
                tickStyle.CharacterFormat.FontName = "Wingdings";
                tickStyle.CharacterFormat.FontSize = 14;
                tickStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                document.Styles.Add(tickStyle);

                // Centres the number cells. FillRow applies it to every cell that is not the name,
                // the remarks or a tick box.
                ParagraphStyle textStyle = new ParagraphStyle(document) { Name = "textStyle" };
                textStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                document.Styles.Add(textStyle);

                DateTime month = selectedMonth.Date.Date;
                // Reports are matched by calendar day, so only reports dated exactly on the
                // selected month's date are included.
                List<PublisherReport> monthReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date == month).ToList();

                // the group's publishers: the active ones, and any other who reported for the month
                List<Person> groupPublishers = JWSchedulerDataObject.PersonsListHere
                    .Where(x => x.FieldServiceGroupID == group.ID && x.Privilege != Privilege.No && !x.Removed)
                    .OrderBy(x => x.FullNameReverse)
                    .ToList();
                // A publisher is listed when active, or when inactive but holding a report for the
                // month. For example, an inactive publisher who reported still gets a row.
                List<Person> reportingPublishers = groupPublishers.Where(x => x.Active || monthReports.Any(r => r.PersonID == x.PersonID)).ToList();
                // What remains is the group's inactive publishers with no report this month. They
                // go only into the separate inactive list.
                List<Person> inactivePublishers = groupPublishers.Except(reportingPublishers).ToList();

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.GroupFieldServiceSummary, true, true);
                document.Replace("<GROUP_NAME>", group.Name ?? "", true, true);
                document.Replace("<DATE>", month.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<SHARED_IN_MINISTRY>", JWSchedulerDataObject.CongregationLanguageUI.SharedInMinistry, true, true);
                document.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);
                document.Replace("<AUXILIARY_PIONEER>", JWSchedulerDataObject.CongregationLanguageUI.AuxiliaryPioneer, true, true);
                document.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
                document.Replace("<CREDIT>", JWSchedulerDataObject.CongregationLanguageUI.Credit, true, true);
                document.Replace("<REMARKS>", JWSchedulerDataObject.CongregationLanguageUI.Remarks, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Tables[1] of the first section is the report table. Its row 1 is filled first
                // and serves as the model for added rows.
                Table table = document.Sections[0].Tables[1] as Table;

                // Running totals over the listed publishers. The two counts count yes answers,
                // while studies, hours and credit are sums.
                int sharedCount = 0;
                int bibleStudiesTotal = 0;
                int auxiliaryPioneersCount = 0;
                float hoursTotal = 0;
                int creditTotal = 0;

                // Math.Max keeps the divisor at least 1, so an empty group does not divide by
                // zero.
                double progressStep = 100.0 / Math.Max(reportingPublishers.Count, 1);
                int row = 1;
                foreach (Person person in reportingPublishers)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    // An active publisher without a report gets a row of defaults: unticked boxes,
                    // empty numbers and empty remarks.
                    PublisherReport report = monthReports.FirstOrDefault(x => x.PersonID == person.PersonID);

                    // Absent or false values count as not shared and not auxiliary pioneer.
                    bool sharedInMinistry = report != null && report.SharedInMinistry;
                    bool auxiliaryPioneer = report != null && report.AP;
                    int bibleStudies = report?.BibleStudies ?? 0;
                    float hours = report?.Hours ?? 0;
                    int credit = report?.Credit ?? 0;
                    string remarks = report?.Remarks?.Trim() ?? "";

                    if (sharedInMinistry)
                    {
                        sharedCount++;
                    }
                    if (auxiliaryPioneer)
                    {
                        auxiliaryPioneersCount++;
                    }
                    bibleStudiesTotal += bibleStudies;
                    hoursTotal += hours;
                    creditTotal += credit;

                    // The cells in order: name, shared tick, studies, pioneer tick, hours, credit,
                    // remarks. For the tick cells, the first character is written when true and
                    // the second when false. Zero numbers are left blank.
                    string[] texts =
                    {
                        JWSchedulerDataObject.GetPersonName(person.PersonID, (NameFormats)JWSchedulerDataObject.Settings.SelectedNameFormatIndex),
                        sharedInMinistry ? 'þ'.ToString() : '¨'.ToString(),
                        bibleStudies > 0 ? bibleStudies.ToString() : "",
                        auxiliaryPioneer ? 'þ'.ToString() : '¨'.ToString(),
                        hours > 0 ? hours.ToString() : "",
                        credit > 0 ? credit.ToString() : "",
                        remarks
                    };

                    FillRow(table, row, texts, tickStyle.Name, textStyle.Name);
                    row++;
                }

                // totals of the group: publishers who shared, Bible studies, auxiliary pioneers, hours and credit
                if (reportingPublishers.Count > 0)
                {
                    // The total row follows the last publisher row and appears only when at least
                    // one publisher was listed. The counts always show, even as 0, while hours and
                    // credit stay blank at 0.
                    string[] totals =
                    {
                        JWSchedulerDataObject.CongregationLanguageUI.Total,
                        sharedCount.ToString(),
                        bibleStudiesTotal.ToString(),
                        auxiliaryPioneersCount.ToString(),
                        hoursTotal > 0 ? hoursTotal.ToString() : "",
                        creditTotal > 0 ? creditTotal.ToString() : "",
                        ""
                    };

                    // The text style is passed for the tick cells too, so the counts in cells 1
                    // and 3 print as digits rather than Wingdings glyphs.
                    FillRow(table, row, totals, textStyle.Name, textStyle.Name);
                }

                // Without inactive non-reporters, both placeholders are cleared so that no tag
                // text stays in the output.
                if (inactivePublishers.Count > 0)
                {
                    // One line per publisher: the display name, then the last publisher record
                    // service year in brackets.
                    string inactiveList = string.Join(Environment.NewLine, inactivePublishers.Select(x => x.DisplayName + " (" + x.LastPublisherRecordServiceYear + ")"));
                    document.Replace("<INACTIVE>", JWSchedulerDataObject.CongregationLanguageUI.Inactive, true, true);
                    document.Replace("<INACTIVE_LIST>", inactiveList, true, true);
                }
                else
                {
                    document.Replace("<INACTIVE>", "", true, true);
                    document.Replace("<INACTIVE_LIST>", "", true, true);
                }

                if (fileFormat == ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Image output renders only page 0, as a bitmap, and saves it as PNG.
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// Fills a row: the model row 1 itself, later rows added after it. Cells 1 and 3 are tick boxes (Wingdings), the
        /// name (cell 0) and the remarks (last cell) keep the template's alignment, the numbers are centred.
        /// </summary>
        private static void FillRow(Table table, int row, string[] texts, string tickStyleName, string textStyleName)
        {
            // Row 1 is the template's existing model row. Every later row is appended with copied
            // formatting, which assumes the rows are filled in order 1, 2, 3 with no rows after
            // the model row.
            if (row > 1)
            {
                table.AddRow(true);
            }

            // The loop stops at whichever is shorter, the texts or the row's cells, so a template
            // with fewer columns loses the trailing values instead of failing.
            for (int cell = 0; cell < texts.Length && cell < table.Rows[row].Cells.Count; cell++)
            {
                // In the model row the template's first paragraph is reused and the text is
                // appended to it. In added rows a new paragraph is created in each cell.
                Paragraph paragraph = row == 1 ? table.Rows[row].Cells[cell].Paragraphs[0] : table.Rows[row].Cells[cell].AddParagraph();

                // Cells 1 and 3 are the tick columns and take the style named by tickStyleName.
                if (cell == 1 || cell == 3)
                {
                    paragraph.ApplyStyle(tickStyleName);
                }
                else if (cell != 0 && cell != texts.Length - 1)
                {
                    // The name (cell 0) and the last cell (remarks) keep the template's
                    // formatting. The cells in between are centred.
                    paragraph.ApplyStyle(textStyleName);
                }

                paragraph.AppendText(texts[cell]);
            }
        }
    }
}
