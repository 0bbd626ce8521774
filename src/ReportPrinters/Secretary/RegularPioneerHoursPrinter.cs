/*
 * Builds a regular pioneer hours report for one service year from a Word template. It loads the
 * template, fills its placeholder tokens with the congregation name, localized labels, the
 * September-to-August period and the print time, then writes one row per regular pioneer into the
 * template's second table. For each person it sums reported hours and credit, averages them over
 * the months already past, and works out the hours still needed against a 50-per-month target and
 * the monthly average that needs. The result is saved in the requested format; any exception goes
 * to a shared handler and the method returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    class RegularPioneerHoursPrinter
    {
        /// <summary>
        /// Supplies the people, reports, settings, culture and localized labels read throughout
        /// SaveSchedule.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        public RegularPioneerHoursPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document is saved and closed, false if any step threw.
        /// </summary>
        public bool SaveSchedule(Year serviceYear,
                          NameFormats nameFormat,
                          string templateFilePath,
                          string outputFile,
                          ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // Applied to every cell paragraph added for rows after the first and to the
                // average cell of the first row, giving 12-point centered text there.
                ParagraphStyle style = new ParagraphStyle(document);
                style.Name = "textStyle";
                style.CharacterFormat.FontSize = 12;
                style.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                document.Styles.Add(style);

                // First day of the current month, used to count elapsed and remaining months.
                DateTime currentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // Service year N runs from September of N-1 to August of N, so a Number of N gives
                // start 1 September N-1 and end 1 August N.
                DateTime serviceYearStartMonth = new DateTime(serviceYear.Number - 1, 9, 1);
                DateTime serviceYearEndMonth = new DateTime(serviceYear.Number, 8, 1);
                string periodDate = serviceYearStartMonth.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + serviceYearEndMonth.Date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);

                // Replace is called with case-sensitive and whole-word matching, so each token
                // must appear exactly as written in the template.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.RegularPioneerHours, true, true);
                document.Replace("<DATE_PERIOD>", periodDate, true, true);
                document.Replace("<START_DATE>", JWSchedulerDataObject.CongregationLanguageUI.StartDate, true, true);
                document.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
                document.Replace("<CREDIT>", JWSchedulerDataObject.CongregationLanguageUI.Credit, true, true);
                document.Replace("<TOTAL>", JWSchedulerDataObject.CongregationLanguageUI.Total, true, true);
                document.Replace("<AVERAGE>", JWSchedulerDataObject.CongregationLanguageUI.Average, true, true);
                document.Replace("<REMAINING_HOURS>", JWSchedulerDataObject.CongregationLanguageUI.RemainingHours, true, true);
                document.Replace("<REMAINING_AVERAGE>", JWSchedulerDataObject.CongregationLanguageUI.RemainingAverage, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                // The second table of the first section holds the pioneer rows: row 0 is the
                // header, and row 1 already exists in the template.
                Table table = document.Sections[0].Tables[1] as Table;

                // Tracks the table row for the current pioneer; row 1 is reused for the first
                // pioneer and later pioneers get appended rows.
                int rowIndex = 1;
                foreach (Person person in JWSchedulerDataObject.PersonsListHere.Where(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer))
                {
                    // Counting starts at September unless the person was appointed later in the
                    // year, in which case it starts at the appointment date.
                    DateTime countFromDate = serviceYearStartMonth;
                    string fullName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + (person.InfirmRP ? " (" + JWSchedulerDataObject.CongregationLanguageUI.InfirmPioneer + ")" : "");
                    string dateOfRP = "";
                    if (person.DateOfRP.HasValue)
                    {
                        dateOfRP = person.DateOfRP.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        if (person.DateOfRP.Value.Date > countFromDate) countFromDate = person.DateOfRP.Value;
                    }
                    // Keeps only this person's reports dated from the counting start through the
                    // end month and not before the appointment date.
                    IEnumerable<PublisherReport> publisherReportsList = JWSchedulerDataObject.PublisherReportsList.Where(x => (person.DateOfRP == null || person.DateOfRP.Value.Date <= x.Date.Date) && x.PersonID == person.PersonID && x.Date.Date >= countFromDate.Date && x.Date.Date <= serviceYearEndMonth.Date);
                    // Months from the counting start up to, but not including, the current month;
                    // starting in September with the current month December gives 3.
                    int countOfMonths = ((currentMonth.Year - countFromDate.Year) * 12) + currentMonth.Month - countFromDate.Month;
                    // Months from the counting start through August inclusive; a September start
                    // gives 12, a January appointment gives 8.
                    int countOfMonthsOfServiceYear = ((serviceYearEndMonth.Year - countFromDate.Year) * 12) + serviceYearEndMonth.Month - countFromDate.Month + 1;
                    // Caps elapsed months for years already over; if the current month is before
                    // the counting start this stays negative and the average falls to 0.
                    if (countOfMonths > countOfMonthsOfServiceYear) countOfMonths = countOfMonthsOfServiceYear;

                    // Months from the current month through August inclusive, so December gives 9;
                    // zero or negative once the service year has ended.
                    int remainMonths = ((serviceYearEndMonth.Year - currentMonth.Year) * 12) + serviceYearEndMonth.Month - currentMonth.Month + 1;
                    // An empty report list sums to zero for both hours and credit.
                    float? totalHours = publisherReportsList.Sum(x => x.Hours);
                    int? totalCredit = publisherReportsList.Sum(x => x.Credit);
                    float? total = totalHours + totalCredit;
                    // Example: 150 total hours over 3 elapsed months gives 50.0.
                    double average = countOfMonths > 0 ? (float)(total / (float)countOfMonths) : 0;
                    string averageStr = "";
                    // Target of 50 hours per month in the counted span, e.g. 12 months gives 600.
                    float requiredHoursForTheYear = countOfMonthsOfServiceYear * 50;
                    float? remainHoursForTheYear = requiredHoursForTheYear - total;
                    // The remaining-hours cell stays blank once the target is met or exceeded.
                    if (remainHoursForTheYear > 0)
                    {
                        averageStr = remainHoursForTheYear.ToString();
                    }
                    string remainingAverageStr = "";
                    // Example: 600 target minus 150 done over 9 remaining months gives 50; when
                    // remainMonths is zero the division is not used, because the check below
                    // requires remainMonths > 0.
                    double remainingAverage = (float)(remainHoursForTheYear / remainMonths);
                    if (remainMonths > 0 && remainingAverage > 0)
                    {
                        remainingAverageStr = remainingAverage.ToString("0");
                    }

                    // The first pioneer writes into the template's existing row 1 paragraphs,
                    // keeping their template formatting except in the average cell.
                    if (rowIndex == 1)
                    {
                        table.Rows[1].Cells[0].Paragraphs[0].Text = fullName;
                        table.Rows[1].Cells[1].Paragraphs[0].Text = dateOfRP;
                        table.Rows[1].Cells[2].Paragraphs[0].Text = totalHours.ToString();
                        table.Rows[1].Cells[3].Paragraphs[0].Text = totalCredit.ToString();
                        table.Rows[1].Cells[4].Paragraphs[0].Text = total.ToString();
                        Paragraph paragraph = table.Rows[1].Cells[5].Paragraphs[0];
                        paragraph.ApplyStyle(style.Name);
                        TextRange TR = paragraph.AppendText(average.ToString("0.0"));
                        TR.CharacterFormat.Bold = true;
                        TR.CharacterFormat.TextColor = GetNumberColor(average);
                        table.Rows[1].Cells[6].Paragraphs[0].Text = averageStr;
                        table.Rows[1].Cells[7].Paragraphs[0].Text = remainingAverageStr;
                    }
                    else
                    {
                        // Appends a row copying the format of the previous one, then each cell
                        // gets a new styled paragraph.
                        table.AddRow(true);

                        Paragraph paragraph1 = table.Rows[rowIndex].Cells[0].AddParagraph();
                        paragraph1.ApplyStyle(style.Name);
                        paragraph1.Text = fullName;
                        // Overrides the centered style so names line up on the left.
                        paragraph1.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        Paragraph paragraph2 = table.Rows[rowIndex].Cells[1].AddParagraph();
                        paragraph2.ApplyStyle(style.Name);
                        paragraph2.Text = dateOfRP;

                        Paragraph paragraph3 = table.Rows[rowIndex].Cells[2].AddParagraph();
                        paragraph3.ApplyStyle(style.Name);
                        paragraph3.Text = totalHours.ToString();

                        Paragraph paragraph4 = table.Rows[rowIndex].Cells[3].AddParagraph();
                        paragraph4.ApplyStyle(style.Name);
                        paragraph4.Text = totalCredit.ToString();

                        Paragraph paragraph5 = table.Rows[rowIndex].Cells[4].AddParagraph();
                        paragraph5.ApplyStyle(style.Name);
                        paragraph5.Text = total.ToString();

                        Paragraph paragraph6 = table.Rows[rowIndex].Cells[5].AddParagraph();
                        paragraph6.ApplyStyle(style.Name);
                        TextRange TR = paragraph6.AppendText(average.ToString("0.0"));
                        TR.CharacterFormat.Bold = true;
                        // The average is shown bold and colored by the same 50-hour threshold used
                        // for the first row.
                        TR.CharacterFormat.TextColor = GetNumberColor(average);

                        Paragraph paragraph7 = table.Rows[rowIndex].Cells[6].AddParagraph();
                        paragraph7.ApplyStyle(style.Name);
                        paragraph7.Text = averageStr;

                        Paragraph paragraph8 = table.Rows[rowIndex].Cells[7].AddParagraph();
                        paragraph8.ApplyStyle(style.Name);
                        paragraph8.Text = remainingAverageStr;
                    }

                    rowIndex++;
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
                    // Renders only the first page as a metafile and writes it out as PNG.
                    document.SaveToImages(0, ImageType.Metafile).Save(outputFile, ImageFormat.Png);
                }

                // Releases the document once it has been written.
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Reporting the error goes through the shared handler with the program UI; the
                // caller only sees false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// Red for a missing value or an average under 50, dark green otherwise; 49.9 is red and
        /// 50.0 is green.
        /// </summary>
        private Color GetNumberColor(double? number)
        {
            if (number == null || number < 50) return Color.Red;
            return Color.DarkGreen;
        }
    }
}
