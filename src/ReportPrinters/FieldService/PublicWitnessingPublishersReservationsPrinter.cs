/*
 * Fills a Word template with a table of public witnessing reservation counts for each given person
 * across the current month and the three before it, then saves it as Word, PDF, XPS or a PNG
 * image. The constructor stores the shared data object, and Save reads its reservations,
 * locations, language strings and settings. Save loads the template, replaces header placeholders,
 * fills the table, strips any leftover angle-bracket placeholders, and writes the output file.
 * Errors are shown in dialogs on the UI thread and reported as a false return.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.FieldService
{
    class PublicWitnessingPublishersReservationsPrinter
    {
        #region - - - - - - Variables - - - - - -

        /// <summary>
        /// Shared data source. It supplies the reservations list, the UI language strings, the
        /// culture used for month names, the date format setting and the progress value.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Replaced with a freshly loaded template on every Save call, so the output never includes
        /// rows from an earlier run.
        /// </summary>
        private Spire.Doc.Document templateDocument;

        #endregion

        #region - - - - - - Constructor(s) - - - - - - 

        public PublicWitnessingPublishersReservationsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion

        #region - - - - - - Methods - - - - - -

        /// <summary>
        /// Returns true after writing the file and false after showing an error dialog. A
        /// fileFormat value outside the four handled ones writes nothing but still returns true.
        /// </summary>
        public bool Save(List<Person> persons, string filterText, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Resets the shared progress value to 0 at the start of each run.
            JWSchedulerDataObject.WaitingProgressPercent = 0;
            double section_1_portion = (100.0 / JWSchedulerDataObject.PublicWitnessingLocationsList.Count());

            try
            {
                // Creating a instance of Document class
                templateDocument = new Spire.Doc.Document();

                // Loading the Word file with template
                templateDocument.LoadFromFile(templateFilePath);

                // find the text and replace it by different text string
                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicWitnessingPublishersReservations, true, true);
                // The third and fourth arguments make Spire match only whole words with the same
                // case. A placeholder embedded in longer text is left alone here.
                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                templateDocument.Replace("<FILTER>", filterText, true, true);

                // The four columns are the first day of the current month and of each of the three
                // months before it. AddMonths rolls back across years: if the current month is
                // February, the columns are February, January, and then December and November of
                // the previous year.
                var month1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                var month2 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
                var month3 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-2);
                var month4 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-3);

                // 1. Publishers Table
                var table_1 = templateDocument.Sections[0].Tables[1] as Spire.Doc.Table;
                // Replacements are limited to the second table of the first section. The code
                // assumes that table has a header row at index 0 and exactly one data row at index
                // 1.
                table_1.Replace("<PUBLISHER>", JWSchedulerDataObject.CongregationLanguageUI.Publisher, true, true);
                table_1.Replace("<MONTH1>", month1.ToString("MMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                table_1.Replace("<MONTH2>", month2.ToString("MMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                table_1.Replace("<MONTH3>", month3.ToString("MMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                table_1.Replace("<MONTH4>", month4.ToString("MMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);

                // row_number starts at 1 so the first person goes into the template data row, just
                // below the header.
                bool firstRow = true;
                int row_number = 1;
                foreach (Person publisher in persons)
                {
                    // Name
                    var name = HelperMethods.GetPersonName(publisher, nameFormat);

                    // People not used for public witnessing are still listed, but their name is
                    // followed by the localized NA text in parentheses.
                    if (publisher.UseForPublicWitnessing == false)
                    {
                        name = name + " (" + JWSchedulerDataObject.CongregationLanguageUI.NA + ")";
                    }

                    // A reservation counts when its year and month match the column month,
                    // compared as "yyyy-MM" strings. Day and time are ignored, so every
                    // reservation in that calendar month is counted.
                    var month_1 =
                        JWSchedulerDataObject
                        .PublicWitnessingReservationsList
                        .Where(x => x.PersonID == publisher.PersonID && x.Date.ToString("yyyy-MM") == month1.ToString("yyyy-MM"))
                        .Count();

                    var month_2 =
                        JWSchedulerDataObject
                        .PublicWitnessingReservationsList
                        .Where(x => x.PersonID == publisher.PersonID && x.Date.ToString("yyyy-MM") == month2.ToString("yyyy-MM"))
                        .Count();

                    var month_3 =
                        JWSchedulerDataObject
                        .PublicWitnessingReservationsList
                        .Where(x => x.PersonID == publisher.PersonID && x.Date.ToString("yyyy-MM") == month3.ToString("yyyy-MM"))
                        .Count();

                    var month_4 =
                        JWSchedulerDataObject
                        .PublicWitnessingReservationsList
                        .Where(x => x.PersonID == publisher.PersonID && x.Date.ToString("yyyy-MM") == month4.ToString("yyyy-MM"))
                        .Count();

                    // A zero count becomes an empty string, so months without reservations show a
                    // blank cell instead of "0".
                    string strMonth_1 = month_1 > 0 ? month_1.ToString() : "";
                    string strMonth_2 = month_2 > 0 ? month_2.ToString() : "";
                    string strMonth_3 = month_3 > 0 ? month_3.ToString() : "";
                    string strMonth_4 = month_4 > 0 ? month_4.ToString() : "";

                    // The first person writes into the existing paragraphs of the template row, so
                    // it keeps the template's own formatting.
                    if (firstRow)
                    {
                        firstRow = false;
                        (table_1.Rows[row_number].Cells[0].Paragraphs[0]).Text = name;
                        (table_1.Rows[row_number].Cells[1].Paragraphs[0]).Text = strMonth_1;
                        (table_1.Rows[row_number].Cells[2].Paragraphs[0]).Text = strMonth_2;
                        (table_1.Rows[row_number].Cells[3].Paragraphs[0]).Text = strMonth_3;
                        (table_1.Rows[row_number].Cells[4].Paragraphs[0]).Text = strMonth_4;
                    }
                    else
                    {
                        // Each later person gets a row appended at the end, copying the previous
                        // row's format. The appended row's index equals row_number only while the
                        // table grows one row per person from its two starting rows.
                        table_1.AddRow(true);
                        (table_1.Rows[row_number].Cells[0].AddParagraph()).Text = name;

                        var paragraph_1 = (table_1.Rows[row_number].Cells[1].AddParagraph());
                        paragraph_1.Text = strMonth_1;
                        // Added paragraphs are explicitly centred so the count cells line up with
                        // the first row.
                        paragraph_1.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        var paragraph_2 = (table_1.Rows[row_number].Cells[2].AddParagraph());
                        paragraph_2.Text = strMonth_2;
                        paragraph_2.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        var paragraph_3 = (table_1.Rows[row_number].Cells[3].AddParagraph());
                        paragraph_3.Text = strMonth_3;
                        paragraph_3.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                        var paragraph_4 = (table_1.Rows[row_number].Cells[4].AddParagraph());
                        paragraph_4.Text = strMonth_4;
                        paragraph_4.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;
                    }

                    row_number++;
                }

                // Replace the time
                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Remove Empty bookmarks - 0 char
                templateDocument.Replace(new Regex(@"\<.*?\>"), @"");

                if (fileFormat == ReportFileFormats.Word)
                {
                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Saving to an image file
                    templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                return true;
            }
            catch (IOException)
            {
                // Dialogs are created through the dispatcher so they open on the UI thread even
                // when Save runs on another thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Any IOException, whether from loading the template or saving the output,
                    // shows the file-already-exists message.
                    new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose, "") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
                return false;
            }
            catch (Exception error)
            {
                var st = new StackTrace(error, true);
                // Takes the frame with the highest index in the exception's own trace and reads
                // its file line number. The number is 0 when no symbol information is available.
                var line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The crash dialog shows that line number followed by the full exception text.
                    new CustomErrorCrashView("SaveSchedule() - Line: " + line.ToString() + Environment.NewLine + error.ToString()) { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                });
                return false;
            }
        }

        #endregion
    }
}
