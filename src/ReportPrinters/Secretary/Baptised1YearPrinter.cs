/*
 * Fills a Word template with the people whose baptism date falls between 15 and 9 months before
 * now, then saves it in the chosen format. Header placeholders are replaced with the congregation
 * name and localized labels first. Each matching person then fills one table row with their name,
 * phone, baptism date and years since baptism. The first person goes into the template's existing
 * row, and later people go into appended rows styled with a centered 12-point style. Success
 * returns true; any exception is reported through HelperMethods and returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using MicroMvvm;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Drawing.Imaging;
using System.Linq;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    internal class Baptised1YearPrinter
    {
        /// <summary>
        /// Source of the congregation, localized UI text, settings, the people list and the name
        /// formatting.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public Baptised1YearPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document doc = new();
                doc.LoadFromFile(templateFilePath);

                // The two flags make each placeholder match only case-sensitively and as a whole
                // word, so tags must appear in the template exactly as written.
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.Baptised1Year, true, true);

                doc.Replace("<PHONE>", JWSchedulerDataObject.CongregationLanguageUI.Phone, true, true);
                doc.Replace("<BAPTISM_DATE>", JWSchedulerDataObject.CongregationLanguageUI.BaptismDate, true, true);
                doc.Replace("<YEARS>", JWSchedulerDataObject.CongregationLanguageUI.Years, true, true);

                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);


                // The style must be added to the document before rows are built, because appended
                // paragraphs apply it by name.
                ParagraphStyle style = new ParagraphStyle(doc);
                style.Name = "textStyle";
                style.CharacterFormat.FontSize = 12;
                style.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                doc.Styles.Add(style);

                // The rows are written into the second table of the first section. Row 0 is not
                // written, and row 1 is the template's own row that the first person fills.
                Table tableRows = doc.Sections[0].Tables[1] as Table;

                Paragraph p;
                int r = 1;
                // Each comparison is false when DateOfBaptism is null, so only people with a date
                // get through, and the later .Value reads cannot see null. For example, someone
                // baptised 12 months ago is listed, while someone baptised 8 or 16 months ago is
                // not.
                foreach (Person person in JWSchedulerDataObject.PersonsListHere.Where(x => x.DateOfBaptism >= DateTime.Now.AddMonths(-15) && x.DateOfBaptism <= DateTime.Now.AddMonths(-9)).ToList())
                {
                    if (r == 1)
                    {
                        tableRows.Rows[r].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);

                        // If mobile is empty, the home number is shown, even if it is empty too.
                        // If only home is empty, the mobile is shown. If both are set, two
                        // labelled lines are written.
                        if (person.PhoneMobile == "")
                        {
                            tableRows.Rows[r].Cells[1].Paragraphs[0].Text = (person.PhoneHome);
                        }
                        else if (person.PhoneHome == "")
                        {
                            tableRows.Rows[r].Cells[1].Paragraphs[0].Text = tableRows.Rows[r].Cells[2].Paragraphs[0].Text = (person.PhoneMobile);
                        }
                        else
                        {
                            tableRows.Rows[r].Cells[1].Paragraphs[0].Text = JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile;
                        }

                        tableRows.Rows[r].Cells[2].Paragraphs[0].Text = (person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat));
                        // Elapsed days are divided by 365.25 to allow for leap years. For example,
                        // 400 days gives 1.095…, which "0.0" formats as 1.1.
                        tableRows.Rows[r].Cells[3].Paragraphs[0].Text = ((DateTime.Now.Subtract(person.DateOfBaptism.Value).TotalDays / 365.25).ToString("0.0"));

                    }
                    else
                    {
                        // Every person after the first needs a new row. Each cell gets a fresh
                        // paragraph with textStyle, instead of reusing Paragraphs[0] as row 1
                        // does.
                        tableRows.AddRow();

                        p = tableRows.Rows[r].Cells[0].AddParagraph();
                        p.ApplyStyle(style.Name);
                        p.Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                        // The name cell overrides the style's center alignment and is
                        // left-aligned.
                        p.Format.HorizontalAlignment = HorizontalAlignment.Left;

                        p = tableRows.Rows[r].Cells[1].AddParagraph();
                        p.ApplyStyle(style.Name);

                        if (person.PhoneMobile == "")
                        {
                            p.Text = (person.PhoneHome);
                        }
                        else if (person.PhoneHome == "")
                        {
                            p.Text = tableRows.Rows[r].Cells[1].Paragraphs[0].Text = (person.PhoneMobile);
                        }
                        else
                        {
                            p.Text = JWSchedulerDataObject.CongregationLanguageUI.Home + ": " + person.PhoneHome + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Mobile + ": " + person.PhoneMobile;
                        }

                        p = tableRows.Rows[r].Cells[2].AddParagraph();
                        p.ApplyStyle(style.Name);
                        p.Text = (person.DateOfBaptism.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat));

                        p = tableRows.Rows[r].Cells[3].AddParagraph();
                        p.ApplyStyle(style.Name);
                        p.Text = ((DateTime.Now.Subtract(person.DateOfBaptism.Value).TotalDays / 365.25).ToString("0.0"));

                    }

                    // r tracks the table row index, so the first person lands in row 1 and each
                    // later person in the row just appended.
                    r += 1;
                }



                // Any format value other than these four writes no file, but the method still
                // reaches return true.
                if (fileFormat == ReportFileFormats.Word)
                {
                    doc.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    doc.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    doc.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only page 0 is rendered for the image format, and it is saved as a PNG.
                    doc.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                doc.Close();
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
