/*
 * Fills a Word template with the open literature requests, one table row each, and saves it in the
 * chosen format. The congregation name, report title and printed date replace their placeholders
 * first. Then each request becomes an array of six texts in the template's column order. The first
 * request is written into the model row and the rest into appended rows. Any exception is passed
 * to HandlePrintingException and turns into false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    /// <summary>
    /// The open literature requests: those not yet delivered (status 3) or cancelled (status 4); the recurring requests
    /// (status 5) have their own report (LiteratureRequestsRecurringPrinter). Oldest first within each status.
    /// Template: Tables[1], row 0 the headings, row 1 the model row: date, person, literature, language, quantity, notes.
    /// </summary>
    class LiteratureRequestsPrinter
    {
        /// <summary>
        /// Source of every list, setting and UI text the report reads; the field has the same name
        /// as its type.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public LiteratureRequestsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.LiteratureRequests, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                Table table = document.Sections[0].Tables[1] as Table;
                int i = 1;
                // Statuses 3, 4 and 5 are left out; the rest are grouped by status number and,
                // within one status, listed by date from the oldest.
                foreach (LiteratureRequest literatureRequest in JWSchedulerDataObject.LiteratureRequestsList.Where(x => x.Status != 3 && x.Status != 4 && x.Status != 5).OrderBy(x => x.Status).ThenBy(x => x.Date))
                {
                    // A free-text title wins; only when it is blank is the catalogue item looked
                    // up by LiteratureItemID, and if none matches the title stays as the blank
                    // free text.
                    string title = literatureRequest.LiteratureItemFreeText;
                    if (string.IsNullOrWhiteSpace(title))
                    {
                        LiteratureItem literatureItem = JWSchedulerDataObject.LiteratureItemsList.FirstOrDefault(x => x.ID == literatureRequest.LiteratureItemID);
                        if (literatureItem != null)
                        {
                            title = literatureItem.FullTitle;
                        }
                    }

                    // The order of this array must match the template's columns, since value k
                    // goes into cell k.
                    string[] values =
                    {
                        literatureRequest.Date.ToString(JWSchedulerDataObject.Settings.ShortDateFormat),
                        JWSchedulerDataObject.GetPersonName(literatureRequest.PersonID, nameFormat, "", false),
                        title,
                        literatureRequest.Language,
                        literatureRequest.Quantity.ToString(),
                        literatureRequest.Notes
                    };

                    // The first request reuses the template's model row, so with no requests row 1
                    // keeps its template content; later requests append a row with AddRow(true)
                    // and put their text in a new paragraph of each cell.
                    if (i > 1)
                    {
                        table.AddRow(true);
                    }
                    for (int column = 0; column < values.Length; column++)
                    {
                        if (i == 1)
                        {
                            table.Rows[1].Cells[column].Paragraphs[0].Text = values[column];
                        }
                        else
                        {
                            table.Rows[i].Cells[column].AddParagraph().Text = values[column];
                        }
                    }
                    i++;
                }

                // A format value not listed here saves nothing, but the document is still closed
                // and true is returned.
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
                    // Only page 0 is rendered, so the image holds the first page alone.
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
    }
}
