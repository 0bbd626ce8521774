/*
 * Builds a territory assignment record report from a Word template with Spire.Doc and saves it as
 * Word, PDF, XPS or a PNG image. SaveSchedule walks the territories grouped by type and writes two
 * table rows for each one. When the current page's table is full, it appends a fresh copy of the
 * template and fills that copy's header placeholders. For each territory it works out a last
 * completed date and up to four assignments that touch the chosen service years, using the private
 * helpers to turn publisher IDs and dates into cell text. Progress goes to CurrentProgress on the
 * shared data object, and failures are shown as dialogs and returned as false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Spire.Doc.Collections;
using System.Linq;
using Spire.Doc.Documents;
using Spire.Doc;
using JW_Scheduler.Models;
using System.Text.RegularExpressions;
using JW_Scheduler.Views.OtherViews;
using System.Diagnostics;
using Spire.Doc.Textboxes;
using JW_Scheduler.Helpers;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    class TerritoryAssignmentRecordsPrinter
    {
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Non-greedy pattern that matches any single &lt;...&gt; run; it is used at the end to
        /// blank out placeholder tokens the document still contains.
        /// </summary>
        readonly Regex regex = new Regex("<.*?>");

        public TerritoryAssignmentRecordsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true after saving, and false when there are no territories or an exception is
        /// caught. The first entry of serviceYears is read as the start of the range and the last
        /// entry as its end.
        /// </summary>
        public bool SaveSchedule(List<Year> serviceYears, bool useActualLastCompletedDate, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                if (this.JWSchedulerDataObject.TerritoriesList.Count == 0)
                {
                    new CustomErrorView("Sorry, no Territories found.")
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();

                    return false;
                }

                // Starts as an empty document and is replaced by the loaded template when the
                // first territory is written; if no territory matches a listed type or type ID 0,
                // this empty document is what gets saved.
                Document docx = new Document();
                this.JWSchedulerDataObject.CurrentProgress = 0;
                // Each visited territory adds an equal share of 100; for example, 25 territories
                // add 4 each.
                double addValue = (100.0 / this.JWSchedulerDataObject.TerritoriesList.Count());
                // Each territory takes two table rows starting at row 2, so a page holds
                // (rowsPerPage - 2) / 2 territories: 20 on an A4 template (rows 2 to 41) and 18
                // otherwise (rows 2 to 37).
                int rowsPerPage = templateFilePath.Contains("A4") ? 42 : 38;
                ParagraphStyle fontStyle = null;
                Table table = null;
                bool isFirst = true;
                int numberOfSections = 0;
                // Row index in the current page's table where the next territory's pair of rows
                // begins; rows 0 and 1 are never written.
                int currentTableRow = 2;

                // Types are taken in Code order, then a synthetic type with ID 0 is appended so
                // territories with TypeID 0 print last; a territory whose TypeID matches neither
                // is not printed.
                var territoryTypes = this.JWSchedulerDataObject.TerritoryTypes.OrderBy(x => x.Code).Append(new TerritoryType() { ID = 0 });
                foreach (TerritoryType territoryType in territoryTypes)
                {
                    foreach (Territory territory in this.JWSchedulerDataObject.TerritoriesList.Where(x => x.TypeID == territoryType.ID))
                    {
                        this.JWSchedulerDataObject.CurrentProgress += addValue;

                        // A new page starts before the first territory and whenever the previous
                        // page has used its last row pair.
                        if (isFirst || currentTableRow == rowsPerPage)
                        {
                            currentTableRow = 2;
                            // The first page loads the template itself; each later page appends
                            // another copy of it, which becomes section numberOfSections, and the
                            // second table of that section is the one filled next.
                            if (numberOfSections == 0)
                            {
                                // load first template file
                                docx = new Document();
                                docx.LoadFromFile(templateFilePath);

                                // add style to first document
                                fontStyle = new ParagraphStyle(docx);
                                fontStyle.Name = "fontStyle";
                                fontStyle.CharacterFormat.FontSize = 10;
                                docx.Styles.Add(fontStyle);
                                isFirst = false;
                            }
                            else
                            {
                                // add template page
                                docx.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                            }

                            // load table
                            table = docx.Sections[numberOfSections].Tables[1] as Table;
                            numberOfSections++;

                            // Replace runs over the whole document, but placeholders on earlier
                            // pages were already replaced, so each pass fills in only the newly
                            // added copy.
                            docx.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.TerritoryAssignmentRecords, true, true);
                            docx.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                            docx.Replace("<SERVICE_YEAR>", JWSchedulerDataObject.CongregationLanguageUI.ServiceYear, true, true);
                            docx.Replace("<TERR>", JWSchedulerDataObject.CongregationLanguageUI.S13Terr, true, true);
                            docx.Replace("<NO>", JWSchedulerDataObject.CongregationLanguageUI.S13No, true, true);
                            string lastDateCompleted = JWSchedulerDataObject.CongregationLanguageUI.LastDateCompleted;
                            string note = "";
                            // When the report is not using the actual latest completion, the
                            // column heading gets an asterisk and <S-13_NOTE> receives the
                            // explanatory note; otherwise the note placeholder is emptied.
                            if (!useActualLastCompletedDate)
                            {
                                lastDateCompleted += "*";
                                note = "*" + JWSchedulerDataObject.CongregationLanguageUI.S13Note;
                            }
                            docx.Replace("<LAST_DATE_COMPLETED>", lastDateCompleted, true, true);
                            docx.Replace("<ASSIGNED_TO>", JWSchedulerDataObject.CongregationLanguageUI.AssignedTo, true, true);
                            docx.Replace("<DATE_ASSIGNED>", JWSchedulerDataObject.CongregationLanguageUI.DateAssigned, true, true);
                            docx.Replace("<DATE_COMPLETED>", JWSchedulerDataObject.CongregationLanguageUI.DateCompleted, true, true);
                            // A single service year prints as its number; several print as the
                            // first and last joined by a dash, for example 2022-2024 for years
                            // 2022, 2023 and 2024.
                            if (serviceYears.Count == 1)
                            {
                                docx.Replace("<YEAR>", serviceYears.FirstOrDefault().Number.ToString(), true, true);
                            }
                            else
                            {
                                docx.Replace("<YEAR>", serviceYears.FirstOrDefault().Number.ToString() + "-" + serviceYears.LastOrDefault().Number.ToString(), true, true);
                            }
                            docx.Replace("<S-13_NOTE>", note, true, true);
                            docx.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                        }

                        // Prefixes the display number with the type code, so code "B" and number
                        // 12 give "B-12"; when the type's Code is null or empty the number stands
                        // alone.
                        string territoryNumber = (!String.IsNullOrEmpty(territoryType.Code)) ? territoryType.Code + "-" + territory.DisplayNumber : territory.DisplayNumber;

                        ((table.Rows[currentTableRow]).Cells[0]).Paragraphs[0].Text = territoryNumber;

                        // Last date completed
                        DateTime? lastDateCompleted_ = JWSchedulerDataObject.TerritoryAssignments
                            .Where(x =>
                            {
                                // By default the date is the latest completion whose service year
                                // is earlier than the first chosen year, which is the state at the
                                // start of the printed range; assignments with no completion date
                                // are ignored.
                                if (x.TerritoryID == territory.ID) // territory in service year
                                {
                                    if (x.DateCompleted != null) // is complete
                                    {
                                        return (HelperMethods.DateToServiceYear(x.DateCompleted.Value) < serviceYears.FirstOrDefault().Number);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                return false;
                            })
                            .OrderByDescending(x => x.DateCompleted)
                            .FirstOrDefault()?.DateCompleted;

                        // In this mode the value above is replaced by the latest completion of any
                        // date, including completions inside or after the printed range.
                        if (useActualLastCompletedDate)
                        {
                            lastDateCompleted_ = JWSchedulerDataObject.TerritoryAssignments
                                .Where(x => x.TerritoryID == territory.ID && x.DateCompleted != null)
                                .OrderByDescending(x => x.DateCompleted)
                                .FirstOrDefault()?.DateCompleted;
                        }

                        // With no qualifying completion the cell keeps whatever the template has
                        // there.
                        if (lastDateCompleted_ != null)
                        {
                            ((table.Rows[currentTableRow]).Cells[1]).Paragraphs[0].Text = lastDateCompleted_?.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                        }

                        int currentCell = 2;
                        // An assignment is listed if its assigned date falls within the
                        // service-year range; one with no assigned date, or one assigned outside
                        // the range, is listed only when its completion date falls within the
                        // range. The newest four by assigned date are kept and then reversed so
                        // they print oldest first; because null sorts lowest, assignments without
                        // an assigned date are dropped first when there are more than four.
                        foreach (TerritoryAssignment ta in JWSchedulerDataObject.TerritoryAssignments.Where(x =>
                        {
                            if (x.TerritoryID == territory.ID)
                            {
                                if (x.DateAssigned == null || HelperMethods.DateToServiceYear(x.DateAssigned.Value) < serviceYears.FirstOrDefault().Number || HelperMethods.DateToServiceYear(x.DateAssigned.Value) > serviceYears.LastOrDefault().Number)
                                {
                                    if (x.DateCompleted != null)
                                    {
                                        return (HelperMethods.DateToServiceYear(x.DateCompleted.Value) >= serviceYears.FirstOrDefault().Number && HelperMethods.DateToServiceYear(x.DateCompleted.Value) <= serviceYears.LastOrDefault().Number);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                return true;
                            }
                            return false;
                        }).OrderByDescending(x => x.DateAssigned).Take(4).Reverse())
                        {

                            // Each assignment fills one slot. The publisher name goes in the upper
                            // row at cell currentCell / 2 + 1, and the two dates go in the lower
                            // row at cells currentCell and currentCell + 1. The four slots
                            // therefore use upper cells 2 to 5 and lower cells 2-3, 4-5, 6-7 and
                            // 8-9.
                            var t3 = (table.Rows[currentTableRow].Cells[currentCell / 2 + 1]).Paragraphs[0];
                            t3.Text = GetPublisherName(ta.PublisherID);
                            t3.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                            var t4 = (table.Rows[currentTableRow + 1].Cells[currentCell]).Paragraphs[0];
                            t4.Text = GetDateAssignedString(ta);
                            t4.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                            var t5 = (table.Rows[currentTableRow + 1].Cells[currentCell + 1]).Paragraphs[0];
                            t5.Text = GetDateCompletedString(ta);
                            t5.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                            currentCell += 2;
                        }

                        // Stepping by two keeps currentTableRow even, so it lands exactly on
                        // rowsPerPage (42 or 38) and triggers the next page.
                        currentTableRow += 2;
                    }
                }

                // Clears every <...> token still left in the document before saving, including any
                // text from the data that happens to match the pattern.
                docx.Replace(this.regex, "");

                if (fileFormat == ReportFileFormats.Word)
                {
                    docx.SaveToFile(outputFile, FileFormat.Docx);
                }
                else if (fileFormat == ReportFileFormats.PDF)
                {
                    docx.SaveToFile(outputFile, FileFormat.PDF);
                }
                else if (fileFormat == ReportFileFormats.XPS)
                {
                    docx.SaveToFile(outputFile, FileFormat.XPS);
                }
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Image output renders each page to a bitmap and combines them with
                    // CombinePageImages into one picture saved as PNG.
                    var images = HelperMethods.CombinePageImages(docx.SaveToImages(Spire.Doc.Documents.ImageType.Bitmap));
                    images.Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                docx.Close();

                return true;
            }
            catch (System.IO.IOException)
            {
                // The IOException message asking the user to close the file is shown on the UI
                // thread through the dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    new CustomErrorView(this.JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                });

                return false;
            }
            catch (Exception ex)
            {
                // The last frame of the exception's trace is the frame in this method, so the
                // reported line is where SaveSchedule was executing; it reads 0 when no debug
                // symbols are available.
                var st = new StackTrace(ex, true);
                var line = st.GetFrame(st.FrameCount - 1).GetFileLineNumber();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    new CustomErrorLargeView("SaveSchedule() - Line: " + line + Environment.NewLine + ex.ToString())
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                });
                return false;
            }
        }

        /// <summary>
        /// Looks the publisher up in PersonsListHere by PersonID and returns DisplayName, or an
        /// empty string when no person matches.
        /// </summary>
        private string GetPublisherName(int publisherID)
        {
            var person = this.JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == publisherID);

            if (person != null)
            {
                return person.DisplayName;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Formats DateAssigned with the short date setting, or leaves it empty when null, then
        /// appends "+" for a campaign assignment, so a campaign with no date yields just "+".
        /// </summary>
        private string GetDateAssignedString(TerritoryAssignment territoryAssignment)
        {
            string text = "";
            if (territoryAssignment.DateAssigned != null)
            {
                text = territoryAssignment.DateAssigned.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
            }

            if (territoryAssignment.Campaign)
            {
                text += "+";
            }

            return text;
        }

        /// <summary>
        /// Same rule as GetDateAssignedString but for DateCompleted; a campaign assignment without
        /// a completion date shows only "+".
        /// </summary>
        private string GetDateCompletedString(TerritoryAssignment territoryAssignment)
        {
            string text = "";
            if (territoryAssignment.DateCompleted != null)
            {
                text = territoryAssignment.DateCompleted.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
            }

            if (territoryAssignment.Campaign)
            {
                text += "+";
            }

            return text;
        }
    }
}
