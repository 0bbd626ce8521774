/*
 * Produces a report of people baptized about a year ago from a Word template, saved in a chosen
 * output format. It loads the template and replaces placeholder tokens with the congregation name,
 * localized labels and the print date. It then fills the second table of the first section with
 * one row per person whose baptism date lies between 15 and 9 months before now. Each row shows
 * the name, phone numbers, baptism date and years since baptism. The document is saved as Word,
 * PDF, XPS or a PNG image of its first page. Any exception is passed to the program's printing
 * exception handler, and the method returns false.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Drawing;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    class Baptized1YearPrinter
    {
        private JWSchedulerDataObject JWSchedulerDataObject;

        public Baptized1YearPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(UI_Objects.Enums.NameFormats nameFormat, string templateFilePath, string outputFile, UI_Objects.Enums.ReportFileFormats fileFormat)
        {
            try
            {
                var document = new Document();
                document.LoadFromFile(templateFilePath);

                // The two true arguments make Spire.Doc match each token case-sensitively and as a
                // whole word.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.Baptized1Year, true, true);
                document.Replace("<PHONE>", JWSchedulerDataObject.CongregationLanguageUI.Phone, true, true);
                document.Replace("<BAPTISM_DATE>", JWSchedulerDataObject.CongregationLanguageUI.BaptismDate, true, true);
                document.Replace("<YEARS>", JWSchedulerDataObject.CongregationLanguageUI.Years, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // The style must be added to the document's styles before ApplyStyle can find it
                // by name for the added rows below.
                var textStyle = new ParagraphStyle(document);
                textStyle.Name = "textStyle";
                textStyle.CharacterFormat.FontSize = 12;
                textStyle.ParagraphFormat.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;
                document.Styles.Add(textStyle);

                // This takes the second table; row 0 is left untouched, and filling starts at row
                // 1.
                var table = document.Sections[0].Tables[1] as Table;

                int rowIndex = 1;

                // DateOfBaptism is nullable, and a null fails both lifted comparisons, so every
                // selected person has a baptism date for the .Value calls below.
                var baptizedAYearAgo = (from d in JWSchedulerDataObject.PersonsListHere where d.DateOfBaptism >= DateTime.Now.AddMonths(-15) && d.DateOfBaptism <= DateTime.Now.AddMonths(-9) select d).ToList();

                foreach (var person in baptizedAYearAgo)
                {
                    // The first data row comes with the template and is written into its existing
                    // paragraphs, keeping the template's formatting.
                    if (rowIndex == 1)
                    {
                        table.Rows[rowIndex].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);

                        // When both numbers are empty this branch is taken and the cell gets the
                        // empty home number.
                        if (person.PhoneMobile == "")
                        {
                            table.Rows[rowIndex].Cells[1].Paragraphs[0].Text = person.PhoneHome;
                        }
                        else if (person.PhoneHome == "")
                        {
                            table.Rows[rowIndex].Cells[1].Paragraphs[0].Text = table.Rows[rowIndex].Cells[2].Paragraphs[0].Text = person.PhoneMobile;
                        }
                        else
                        {
                            // With both numbers present the cell shows them on two lines, each
                            // prefixed with its localized label.
                            table.Rows[rowIndex].Cells[1].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile;
                        }

                        table.Rows[rowIndex].Cells[2].Paragraphs[0].Text = person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        // Elapsed days are divided by an average year of 365.25 days and shown
                        // with one decimal: 438 days gives 1.199…, shown as 1.2.
                        table.Rows[rowIndex].Cells[3].Paragraphs[0].Text = ((DateTime.Now.Subtract(person.DateOfBaptism.Value).TotalDays)/365.25).ToString("0.0");
                    }
                    else
                    {
                        // Later rows are appended with AddRow(true), and each cell gets a new
                        // paragraph styled with the 12-point centered textStyle.
                        table.AddRow(true);

                        Paragraph paragraph = table.Rows[rowIndex].Cells[0].AddParagraph();
                        paragraph.ApplyStyle(textStyle.Name);
                        paragraph.Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                        // The name overrides the style's center alignment and is left-aligned.
                        paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;

                        paragraph = table.Rows[rowIndex].Cells[1].AddParagraph();
                        paragraph.ApplyStyle(textStyle.Name);
                        if (person.PhoneMobile == "")
                        {
                            paragraph.Text = person.PhoneHome;
                        }
                        else if (person.PhoneHome == "")
                        {
                            paragraph.Text = table.Rows[rowIndex].Cells[1].Paragraphs[0].Text = person.PhoneMobile;
                        }
                        else
                        {
                            paragraph.Text = JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile;
                        }

                        paragraph = table.Rows[rowIndex].Cells[2].AddParagraph();
                        paragraph.ApplyStyle(textStyle.Name);
                        paragraph.Text = person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);

                        paragraph = table.Rows[rowIndex].Cells[3].AddParagraph();
                        paragraph.ApplyStyle(textStyle.Name);
                        paragraph.Text = ((DateTime.Now.Subtract(person.DateOfBaptism.Value).TotalDays) / 365.25).ToString("0.0");
                    }

                    rowIndex++;
                }

                if (fileFormat == UI_Objects.Enums.ReportFileFormats.Word)
                {
                    document.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.PDF)
                {
                    document.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.XPS)
                {
                    document.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == UI_Objects.Enums.ReportFileFormats.Image)
                {
                    // Only page 0 is rendered, as a bitmap, and then written out in PNG format.
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Errors from loading, table access or saving all end here, so callers learn of
                // failure only through the false result.
                Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
