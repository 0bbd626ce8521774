/*
 * Fills a Word template with Spire.Doc to produce the congregation announcements report.
 * Placeholder tokens get the congregation name, the localized report title and today's date. One
 * paragraph is then appended for each announcement whose display window contains today, ordered by
 * its Order value; if none qualify, a single "None" paragraph is appended instead. The document is
 * saved in the requested format, and any exception goes to the shared printing handler, which
 * makes the method return false.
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
    /// <summary>
    /// Plain holder that pairs a date with a name and a description; it has no behaviour of its
    /// own.
    /// </summary>
    class DataDisplay
    {
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    class CongregationAnnouncementsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public CongregationAnnouncementsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool Save(string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                var document = new Spire.Doc.Document();

                document.LoadFromFile(templateFilePath);

                // The two true flags make each token match case-sensitively and as a whole word,
                // so the angle-bracketed tokens must appear exactly like this in the template.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CongregationAnnouncements, true, true);
                document.Replace("<DATE>", DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Both ends of the window are inclusive. An announcement shown from the 1st with
                // expiry on the 10th appears on every day from the 1st to the 10th. The query is
                // lazy, so Count and the loop below each run the filter again.
                var announcements = JWSchedulerDataObject.CongregationAnnouncementsList.Where(x => x.DisplayAfterDate.Date <= DateTime.Now.Date && DateTime.Now.Date <= x.ExpiryDate).OrderBy(x => x.Order);

                if (announcements.Count() == 0)
                {
                    // Paragraphs are added to the first section, so the report body follows
                    // whatever the template already holds there.
                    Paragraph paragraph = document.Sections[0].AddParagraph();

                    paragraph.AppendText(JWSchedulerDataObject.CongregationLanguageUI.None).CharacterFormat.FontSize = 12;
                }
                else
                {
                    foreach (var announcement in announcements)
                    {
                        Paragraph paragraph = document.Sections[0].AddParagraph();

                        // The "\v" adds a line break inside the paragraph, so the bold title and
                        // the plain body share one paragraph but have different formatting.
                        TextRange title = paragraph.AppendText(announcement.Title + "\v");
                        title.CharacterFormat.Bold = true;
                        title.CharacterFormat.FontSize = 14;

                        TextRange ann = paragraph.AppendText(announcement.Announcement);
                        ann.CharacterFormat.Bold = false;
                        ann.CharacterFormat.FontSize = 12;
                    }
                }

                // A format outside these four writes no file, yet the method still returns true.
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
                    // Only page index 0 is rendered, so a multi-page report loses every later
                    // page. The output is PNG whatever extension outputFile has.
                    System.Drawing.Image image = document.SaveToImages(0, ImageType.Bitmap);

                    image.Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return true;
            }
            catch (Exception e)
            {
                HelperMethods.HandlePrintingException(e, JWSchedulerDataObject.ProgramUI);

                return false;
            }
        }
    }
}
