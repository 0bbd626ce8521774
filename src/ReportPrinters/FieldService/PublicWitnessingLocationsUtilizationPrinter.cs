/*
 * Builds a table of public witnessing locations, one row each sorted by location name and cart
 * number, with a utilization figure for the current month and each of the three months before it.
 * Save fills the headings and rows, then the printed date, and finally strips every leftover
 * placeholder. GetUtilizationText walks each day of a month, adding up the places of matching
 * shifts and the reservations made for them. Any exception is reported and gives false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.FieldService
{
    /// <summary>
    /// Prints how much each public witnessing location was used in this month and the three months before (as the publishers
    /// reservations report counts them): the reserved places against the places its shifts offered on the days it was available.
    /// Table 1 of the template: row 0 the headings (<MONTH1> to <MONTH4>), row 1 the model row (Location | 4 months).
    /// </summary>
    internal class PublicWitnessingLocationsUtilizationPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PublicWitnessingLocationsUtilizationPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool Save(string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                Document templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessingLocationsUtilization, true, true);
                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);

                // months[0] is the first day of the current month and months[3] is three months
                // earlier; AddMonths handles the change of year, so a current month of February
                // gives February, January, December and November.
                DateTime[] months = new DateTime[4];
                for (int i = 0; i < months.Length; i++)
                {
                    months[i] = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-i);
                }

                Table table = templateDocument.Sections[0].Tables[1] as Table;
                for (int i = 0; i < months.Length; i++)
                {
                    // Header cells show each month in the congregation's language as the
                    // abbreviated month name and a two-digit year.
                    table.Replace("<MONTH" + (i + 1) + ">", months[i].ToString("MMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                }

                int rowNumber = 1;
                foreach (PublicWitnessingLocation location in JWSchedulerDataObject.PublicWitnessingLocationsList
                    .OrderBy(x => JWSchedulerDataObject.GetLocationName(x.LocationID, false)).ThenBy(x => x.CartNumber))
                {
                    string name = JWSchedulerDataObject.GetLocationName(location.LocationID, false);
                    if (!string.IsNullOrWhiteSpace(location.CartNumber))
                    {
                        name += " (" + location.CartNumber + ")";
                    }

                    // The first location uses the template's paragraphs and their alignment;
                    // appended rows get new paragraphs, so their month cells are centred
                    // explicitly.
                    if (rowNumber == 1)
                    {
                        table.Rows[rowNumber].Cells[0].Paragraphs[0].Text = name;
                        for (int i = 0; i < months.Length; i++)
                        {
                            table.Rows[rowNumber].Cells[i + 1].Paragraphs[0].Text = GetUtilizationText(location, months[i]);
                        }
                    }
                    else
                    {
                        table.AddRow(true);
                        table.Rows[rowNumber].Cells[0].AddParagraph().Text = name;
                        for (int i = 0; i < months.Length; i++)
                        {
                            Paragraph paragraph = table.Rows[rowNumber].Cells[i + 1].AddParagraph();
                            paragraph.Text = GetUtilizationText(location, months[i]);
                            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                    }
                    rowNumber++;
                }

                // The printed date must be filled in before the regex pass below, which would
                // otherwise erase its placeholder.
                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Removes each remaining placeholder; the lazy .*? stops at the first closing
                // bracket, so text between two tags survives.
                templateDocument.Replace(new Regex("<.*?>"), "");

                if (fileFormat == ReportFileFormats.Word) { templateDocument.SaveToFile(outputFile, FileFormat.Docx); }
                else if (fileFormat == ReportFileFormats.PDF) { templateDocument.SaveToFile(outputFile, FileFormat.PDF); }
                else if (fileFormat == ReportFileFormats.XPS) { templateDocument.SaveToFile(outputFile, FileFormat.XPS); }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page is rendered, as a metafile saved in PNG format.
                    templateDocument.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                templateDocument.Close();

                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// "percent% (reserved/places)" of a location in a month; empty when the location offered no places that month.
        /// </summary>
        private string GetUtilizationText(PublicWitnessingLocation location, DateTime month)
        {
            int places = 0;
            int reserved = 0;
            // Runs from the first to the last day of the month; month is a midnight date, so the
            // Date comparisons below match whole days.
            for (DateTime date = month; date < month.AddMonths(1); date = date.AddDays(1))
            {
                // Days before AvailableFrom, after AvailableTo or listed in DisabledDates add
                // neither places nor reservations.
                if (location.AvailableFrom.Date > date || location.AvailableTo.Date < date || location.DisabledDates.Any(x => x.Date == date))
                {
                    continue;
                }

                // Only shifts for this weekday (Sunday is 0) with both times set and a positive
                // MaxPersons count, the same rule the schedule printer uses.
                foreach (PublicWitnessingShift shift in location.PublicWitnessingShifts.Where(x => x.DayOfWeek == (int)date.DayOfWeek && x.StartTime.HasValue && x.EndTime.HasValue && x.MaxPersons > 0))
                {
                    places += shift.MaxPersons;
                    reserved += JWSchedulerDataObject.PublicWitnessingReservationsList.Count(x => x.ShiftID == shift.ID && x.Date.Date == date);
                }
            }

            // With no places the cell stays empty, which also avoids dividing by zero.
            if (places == 0)
            {
                return "";
            }
            // For example, a Monday shift for 3 on four open Mondays gives 12 places, and 9
            // reservations print "75% (9/12)"; Math.Round rounds halves to even, so 1 of 8 (12.5)
            // prints 12%.
            return Math.Round(100.0 * reserved / places).ToString() + "% (" + reserved + "/" + places + ")";
        }
    }
}
