/*
 * Writes the public witnessing schedule into a Word template as rows of date, time, location and
 * persons, either one page per week or one table for a list of dates. Both paths reset
 * personsWithPart, fill the header placeholders through ReplaceHeader, and fill Tables[1] of the
 * right section through FillTable. They then strip leftover placeholders and hand the document to
 * SaveDocument. The returned tuple holds success and the congregation-person keys collected while
 * filling. Exceptions are reported through HandlePrintingException and give false, along with the
 * keys gathered so far.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.FieldService
{
    /// <summary>
    /// Prints the public witnessing schedule: for each day, each location available that day and each of its shifts on that
    /// day of the week, the time and the persons who reserved the shift (in position order).
    /// Table 1 of the template: row 0 the headings, row 1 the model row (Date | Time | Location | Persons).
    /// </summary>
    internal class PublicWitnessingSchedulePrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Keys of the form "congregationID-personID", one per printed reservation, so a person
        /// with three shifts appears three times; the list is reset at the start of each save.
        /// </summary>
        private List<string> personsWithPart;

        public PublicWitnessingSchedulePrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// One page for each week (the template is appended for each further week).
        /// </summary>
        public (bool, List<string>) SaveScheduleWeek(List<Week> weeks, bool showReservedShiftsOnly, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            personsWithPart = new List<string>();
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Four weeks add 25 each; with an empty list no page is made, templateDocument
                // stays null and SaveDocument throws, which the catch reports as false.
                double progressByWeek = 100.0 / weeks.Count;

                Document templateDocument = null;
                int iSection = 0;
                foreach (Week week in weeks)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressByWeek;

                    // The first week loads the template; each later week appends the template file
                    // again, taken as one new section whose index iSection tracks.
                    if (templateDocument == null)
                    {
                        templateDocument = new Document();
                        templateDocument.LoadFromFile(templateFilePath);
                    }
                    else
                    {
                        templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        iSection++;
                    }

                    // Replace works on the whole document, but earlier sections have already had
                    // their placeholders filled or removed, so only the newly appended page
                    // changes; this is why the regex pass runs inside the loop.
                    ReplaceHeader(templateDocument, GetDateRangeText(week.Date, week.Date.AddDays(6)));
                    // The week's seven days start at the week's date with its time dropped.
                    FillTable(templateDocument.Sections[iSection].Tables[1] as Table, Enumerable.Range(0, 7).Select(x => week.Date.Date.AddDays(x)).ToList(), showReservedShiftsOnly, nameFormat);

                    templateDocument.Replace(new Regex("<.*?>"), "");
                }

                SaveDocument(templateDocument, outputFile, fileFormat);
                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// All the selected weeks in one table (only their days, when they do not follow each other).
        /// </summary>
        public (bool, List<string>) SaveScheduleWeeks(List<Week> weeks, bool showReservedShiftsOnly, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Seven days per week in the given order, so weeks that are not consecutive leave gaps
            // and the range text spans from the first date to the last; an empty list throws in
            // First() before any try block.
            List<DateTime> dates = weeks.SelectMany(x => Enumerable.Range(0, 7).Select(y => x.Date.Date.AddDays(y))).ToList();
            return SaveSchedule(dates, GetDateRangeText(dates.First(), dates.Last()), showReservedShiftsOnly, nameFormat, templateFilePath, outputFile, fileFormat);
        }

        /// <summary>
        /// Every day of the selected month in one table.
        /// </summary>
        public (bool, List<string>) SaveScheduleMonth(Month selectedMonth, bool showReservedShiftsOnly, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            DateTime firstDate = new DateTime(selectedMonth.Date.Year, selectedMonth.Date.Month, 1);
            // Every day of the month from the 1st, for example 29 dates in a leap-year February.
            List<DateTime> dates = Enumerable.Range(0, DateTime.DaysInMonth(firstDate.Year, firstDate.Month)).Select(x => firstDate.AddDays(x)).ToList();
            // A month is headed by its full name and year rather than a day range.
            return SaveSchedule(dates, firstDate.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo),
                showReservedShiftsOnly, nameFormat, templateFilePath, outputFile, fileFormat);
        }

        private (bool, List<string>) SaveSchedule(List<DateTime> dates, string dateRangeText, bool showReservedShiftsOnly, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            personsWithPart = new List<string>();
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                Document templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                // The header is filled before the regex pass, which would otherwise strip these
                // placeholders.
                ReplaceHeader(templateDocument, dateRangeText);
                FillTable(templateDocument.Sections[0].Tables[1] as Table, dates, showReservedShiftsOnly, nameFormat);

                templateDocument.Replace(new Regex("<.*?>"), "");

                SaveDocument(templateDocument, outputFile, fileFormat);
                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// DATE, TIME and PERSONS are the table headings; the printed date uses the current local
        /// time in the DateFormat setting.
        /// </summary>
        private void ReplaceHeader(Document templateDocument, string dateRangeText)
        {
            templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessingSchedule, true, true);
            templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
            templateDocument.Replace("<DATE_RANGE>", dateRangeText, true, true);
            templateDocument.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
            templateDocument.Replace("<TIME>", JWSchedulerDataObject.CongregationLanguageUI.Time, true, true);
            templateDocument.Replace("<PERSONS>", JWSchedulerDataObject.CongregationLanguageUI.Persons, true, true);
            templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
        }

        /// <summary>
        /// Adds a row for each shift on the dates; the date and the location are written only where they change.
        /// </summary>
        private void FillTable(Table table, List<DateTime> dates, bool showReservedShiftsOnly, NameFormats nameFormat)
        {
            int rowNumber = 1;
            foreach (DateTime date in dates)
            {
                // Each date's label is the weekday name in the congregation's language, a space,
                // and the date in the ShortDateFormat setting.
                string dateText = date.ToString("dddd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " " + date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);

                // Locations open on the date and not disabled for it, ordered by location name and
                // then cart number, as in the utilization report.
                foreach (PublicWitnessingLocation location in JWSchedulerDataObject.PublicWitnessingLocationsList
                    .Where(x => x.AvailableFrom.Date <= date && x.AvailableTo.Date >= date && !x.DisabledDates.Any(y => y.Date == date))
                    .OrderBy(x => JWSchedulerDataObject.GetLocationName(x.LocationID, false)).ThenBy(x => x.CartNumber))
                {
                    string locationText = GetLocationText(location);

                    // Shifts of this weekday with both times set and a positive MaxPersons,
                    // earliest start first.
                    foreach (PublicWitnessingShift shift in location.PublicWitnessingShifts
                        .Where(x => x.DayOfWeek == (int)date.DayOfWeek && x.StartTime.HasValue && x.EndTime.HasValue && x.MaxPersons > 0)
                        .OrderBy(x => x.StartTimeTimeOfDay))
                    {
                        // Reservations match by shift ID and calendar day and are taken in
                        // Position order, which sets the order of names in the cell.
                        List<PublicWitnessingReservation> reservations = JWSchedulerDataObject.PublicWitnessingReservationsList
                            .Where(x => x.ShiftID == shift.ID && x.Date.Date == date)
                            .OrderBy(x => x.Position)
                            .ToList();

                        // Skipping happens before dateText and locationText are cleared, so the
                        // date and location still show on the first row that is actually printed.
                        if (showReservedShiftsOnly && reservations.Count == 0)
                        {
                            continue;
                        }

                        string timeText = shift.StartTime.Value.ToString(JWSchedulerDataObject.Settings.TimeFormat) + "-" + shift.EndTime.Value.ToString(JWSchedulerDataObject.Settings.TimeFormat);

                        string personsText = "";
                        foreach (PublicWitnessingReservation reservation in reservations)
                        {
                            // Names are separated by line breaks with none before the first; a
                            // shift with no reservations prints an empty persons cell.
                            if (personsText != "")
                            {
                                personsText += Environment.NewLine;
                            }
                            personsText += JWSchedulerDataObject.GetPersonName(reservation.PersonID, nameFormat);
                            if (reservation.PersonID > 0)
                            {
                                personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + reservation.PersonID);
                            }
                        }

                        // The first shift written fills the template's model row, and later ones
                        // append a row and put text in a new paragraph of each cell; with no rows,
                        // the model row stays as the template has it.
                        if (rowNumber == 1)
                        {
                            table.Rows[rowNumber].Cells[0].Paragraphs[0].Text = dateText;
                            table.Rows[rowNumber].Cells[1].Paragraphs[0].Text = timeText;
                            table.Rows[rowNumber].Cells[2].Paragraphs[0].Text = locationText;
                            table.Rows[rowNumber].Cells[3].Paragraphs[0].Text = personsText;
                        }
                        else
                        {
                            table.AddRow(true);
                            table.Rows[rowNumber].Cells[0].AddParagraph().Text = dateText;
                            table.Rows[rowNumber].Cells[1].AddParagraph().Text = timeText;
                            table.Rows[rowNumber].Cells[2].AddParagraph().Text = locationText;
                            table.Rows[rowNumber].Cells[3].AddParagraph().Text = personsText;
                        }
                        rowNumber++;

                        // Clearing after each row means a date shows only on its first row and a
                        // location only on its first shift row; locationText is recomputed for
                        // each location, but dateText only for each date.
                        dateText = "";
                        locationText = "";
                    }
                }
            }
        }

        private string GetLocationText(PublicWitnessingLocation location)
        {
            string name = JWSchedulerDataObject.GetLocationName(location.LocationID, false);
            if (!string.IsNullOrWhiteSpace(location.CartNumber))
            {
                name += " (" + location.CartNumber + ")";
            }
            return name;
        }

        private string GetDateRangeText(DateTime firstDate, DateTime lastDate)
        {
            // Dates in the same month give the first day, a dash and the last day with month and
            // year, e.g. "03 - 09" then the month and year; dates in the same year give both days
            // with their months and the year once; otherwise both full dates are shown.
            if (firstDate.Month == lastDate.Month && firstDate.Year == lastDate.Year)
            {
                return firstDate.ToString("dd", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + lastDate.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
            }
            if (firstDate.Year == lastDate.Year)
            {
                return firstDate.ToString("dd MMMM", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + lastDate.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
            }
            return firstDate.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo) + " - " + lastDate.ToString("dd MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
        }

        private static void SaveDocument(Document templateDocument, string outputFile, ReportFileFormats fileFormat)
        {
            // A format value not listed here saves nothing, but the document is still closed.
            if (fileFormat == ReportFileFormats.Word) { templateDocument.SaveToFile(outputFile, FileFormat.Docx); }
            else if (fileFormat == ReportFileFormats.PDF) { templateDocument.SaveToFile(outputFile, FileFormat.PDF); }
            else if (fileFormat == ReportFileFormats.XPS) { templateDocument.SaveToFile(outputFile, FileFormat.XPS); }
            else if (fileFormat == ReportFileFormats.Image)
            {
                // Unlike the other formats, every page is rendered as a metafile, and
                // CombinePageImages joins the pages into one PNG.
                HelperMethods.CombinePageImages(templateDocument.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
            }
            templateDocument.Close();
        }
    }
}
