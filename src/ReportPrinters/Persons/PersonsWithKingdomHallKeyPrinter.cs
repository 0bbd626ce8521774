/*
 * Builds a report of people flagged as holding a Kingdom Hall key from a Word template. Template
 * placeholders are replaced with the congregation name and localized labels, then one table row is
 * written per key holder, sorted by reversed full name. The document is then saved in the
 * requested format. Progress is reported through the shared data object's WaitingProgressPercent
 * as rows are filled. Any exception goes to the printing error handler, and the method returns
 * false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Persons
{
    internal class PersonsWithKingdomHallKeyPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        public PersonsWithKingdomHallKeyPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                // Each key holder adds an equal share, so progress reaches 100 after the last row;
                // with 4 holders, each row adds 25. With no holders the double division gives
                // infinity, but the loop never runs, so it is never added.
                double increment = (100.00 / JWSchedulerDataObject.PersonsListHere.Count(x => x.KingdomHallKey));

                Document document = new Document();
                document.LoadFromFile(templateFilePath);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PersonsWithKingdomHallKey, true, true);
                document.Replace("<NAME>", JWSchedulerDataObject.CongregationLanguageUI.Name, true, true);
                document.Replace("<KEY>", JWSchedulerDataObject.CongregationLanguageUI.KingdomHallKey, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                // The second table of the first section holds the data. Row 0 is its header and
                // row 1 is a template row that already exists.
                Spire.Doc.Table table = document.Sections[0].Tables[1] as Spire.Doc.Table;
                int t = 1;

                foreach (Person personWithKey in JWSchedulerDataObject.PersonsListHere.Where(x => x.KingdomHallKey).OrderBy(x => x.FullNameReverse))
                {
                    JWSchedulerDataObject.WaitingProgressPercent += increment;

                    // The first person fills the template row's existing paragraphs, keeping its
                    // formatting. Each later person needs a new row with new paragraphs, whose
                    // alignment is set explicitly.
                    if (t == 1)
                    {
                        table.Rows[t].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(personWithKey.PersonID, nameFormat);
                        table.Rows[t].Cells[1].Paragraphs[0].Text = personWithKey.KHKeyNumber;
                    }
                    else
                    {
                        table.AddRow();

                        // First Column
                        Paragraph para0 = table.Rows[t].Cells[0].AddParagraph();
                        para0.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        para0.Text = JWSchedulerDataObject.GetPersonName(personWithKey.PersonID, nameFormat);

                        // Second Column
                        Paragraph para1 = table.Rows[t].Cells[1].AddParagraph();
                        para1.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        para1.Text = personWithKey.KHKeyNumber;
                    }

                    t = t + 1;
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
                    // Only the first page is rendered, and it is written as a PNG file.
                    document.SaveToImages(0, ImageType.Metafile).Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from loading, replacing or saving all end here, so callers learn of
                // failure only from the false result.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
