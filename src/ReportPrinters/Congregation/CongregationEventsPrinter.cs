/*
 * Builds the congregation events report for a month range from a Spire.Doc template. The header
 * tokens are filled first, with the <DATE> token set to the formatted month range. Events whose
 * start date falls in that range are then appended in start-date order. Each event gets a bold
 * "type | name" line, an italic date or time line, and its description. If no events qualify, a
 * "None" line is appended instead. Saving and error handling work the same way as in the
 * announcements printer.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using Spire.Doc.Fields.Shapes;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    class CongregationEventsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public CongregationEventsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool Save(Month startMonth, Month endMonth, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                var document = new Spire.Doc.Document();

                document.LoadFromFile(templateFilePath);

                string date = JW_Scheduler.Helpers.HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationEvents, true, true);
                document.Replace("<DATE>", date, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Events without a start date are dropped here, which is why StartDate.Value is
                // read freely below. The upper bound is exclusive and one month past endMonth. For
                // example, if startMonth.Date is 1 March and endMonth.Date is 1 May, the bound is
                // 1 June, so events starting from 1 March through 31 May are included.
                var events = JWSchedulerDataObject.CongregationEventsList.Where(x => x.StartDate.HasValue && x.StartDate.Value.Date >= startMonth.Date && x.StartDate.Value.Date < endMonth.Date.AddMonths(1)).OrderBy(x => x.StartDate);

                if (events.Count() == 0)
                {
                    Paragraph paragraph = document.Sections[0].AddParagraph();

                    paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.None).CharacterFormat.FontSize = 12;
                }
                else
                {
                    foreach (var ev in events)
                    {
                        Paragraph paragraph = document.Sections[0].AddParagraph();

                        // The event type is turned into an index into the localized EventTypes
                        // list. If the index is out of range, ElementAtOrDefault gives null, which
                        // concatenates as empty text and leaves just " | name".
                        int eventTypeIndex = HelperMethods.EventTypeToIndex(ev.Type);
                        string typeAndName = JWSchedulerDataObject.CongregationLanguageUI.EventTypes.ElementAtOrDefault(eventTypeIndex) + " | " + ev.Name;

                        TextRange title = paragraph.AppendText(typeAndName + "\v");
                        title.CharacterFormat.Bold = true;
                        title.CharacterFormat.FontSize = 14;

                        string message = "";

                        // When an end date is present, the date range string is used and any times
                        // are ignored. Otherwise the line is the start date plus optional times,
                        // such as "date 10:00-12:00". An end time without a start time gives
                        // "date-12:00".
                        if (ev.EndDate.HasValue)
                        {
                            message = HelperMethods.GetDateRangeString(ev.StartDate.Value, ev.EndDate.Value, JWSchedulerDataObject.Settings.DateRangeFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo, false, true);
                        }
                        else
                        {
                            message = ev.StartDate.Value.ToString(JWSchedulerDataObject.Settings.DateFormat);

                            if (ev.StartTime.HasValue)
                            {
                                message += " " + ev.StartTime.Value.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                            }

                            if (ev.EndTime.HasValue)
                            {
                                message += "-" + ev.EndTime.Value.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                            }
                        }

                        // The trailing "\v" keeps the description in the same paragraph, on its
                        // own line below the italic date line.
                        TextRange dateRange = paragraph.AppendText(message + "\v");
                        dateRange.CharacterFormat.Italic = true;
                        dateRange.CharacterFormat.FontSize = 12;

                        TextRange desc = paragraph.AppendText(ev.Description);
                        desc.CharacterFormat.Bold = false;
                        desc.CharacterFormat.FontSize = 12;
                    }
                }

                if (fileFormat == ReportFileFormats.Word)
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
                    // As in the announcements printer, only the first page becomes the PNG.
                    System.Drawing.Image image = document.SaveToImages(0, ImageType.Bitmap);

                    image.Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return true;
            }
            catch (Exception e)
            {
                // Any failure in loading, filling or saving ends up here and is reported as false,
                // not thrown.
                HelperMethods.HandlePrintingException(e, JWSchedulerDataObject.ProgramUI);

                return false;
            }
        }
    }
}
