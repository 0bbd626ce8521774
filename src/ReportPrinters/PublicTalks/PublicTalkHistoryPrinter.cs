/*
 * Builds the public talk history report: one table row per outline and five year columns, each
 * cell showing the latest date that outline was given as a local public talk in that year.
 * SaveSchedule picks a language group and, when that group has its own known language, loads its
 * UI text and outlines. It fills the template's placeholders and rows, then places assignment
 * dates into the year cells. LanguageGroup and templateDocument are set afresh on each call. The
 * finished document is saved in the requested format, and any exception goes to the shared
 * printing handler with a false result.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using System;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    /// <summary>
    /// Contains methods to create a public talk history report
    /// </summary>
    class PublicTalkHistoryPrinter
    {
        /// <summary>
        /// Initializes the required parameters for the class
        /// </summary>
        /// <param name="jwSchedulerDataObject">The program's data</param>
        public PublicTalkHistoryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        private OtherGroup LanguageGroup;

        private Document templateDocument;

        /// <summary>
        /// Saves the public talk history report
        /// </summary>
        /// <param name="selectedLanguageGroup">The language group to print the report for</param>
        /// <param name="templateFilePath">The path to the template file</param>
        /// <param name="outputFile">The path to the output report file</param>
        /// <param name="fileFormat">The report file format (MS Word, PDF, XPS, ..)</param>
        /// <returns></returns>
        public bool SaveSchedule(OtherGroup selectedLanguageGroup, string templateFilePath, string outputFile, UI_Objects.Enums.ReportFileFormats fileFormat)
        {
            try
            {
                // A null selection falls back to the first midweek-meeting language group; if that
                // list is empty too, LanguageGroup is null and the next check throws into the
                // catch.
                LanguageGroup = selectedLanguageGroup ?? JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();

                var programUI = JWSchedulerDataObject.CongregationLanguageUI;
                var outlines = JWSchedulerDataObject.CongregationLanguageOutlines;

                // Only a group with a positive ID whose language code appears in Languages gets
                // its own UI text and outlines; otherwise the congregation's are kept. The success
                // flag and persons list from LoadProgramUI are not used.
                if (LanguageGroup.ID > 0 && JWSchedulerDataObject.Languages.FirstOrDefault(x => x.Code == LanguageGroup.LanguageCode) is not null)
                {
                    // load program UI
                    var (success, persons, programUIDataObject) = DataConnection.FileReader.LoadProgramUI(LanguageGroup.LanguageCode);
                    programUI = programUIDataObject;

                    // load outlines
                    outlines = DataConnection.FileReader.LoadOutlines(LanguageGroup.LanguageCode);
                }

                templateDocument = new Document();
                templateDocument.LoadFromFile(templateFilePath);

                // replace the program items text
                if (LanguageGroup.ID > 0)
                {
                    // Groups with a positive ID are titled with their own name, others with the
                    // congregation name.
                    templateDocument.Replace("<CONGREGATION_NAME>", LanguageGroup.Name, true, true);
                }
                else
                {
                    templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                }
                templateDocument.Replace("<REPORT_NAME>", programUI.PublicTalkHistory, true, true);
                templateDocument.Replace("<OUTLINE>", programUI.Outline, true, true);
                
                templateDocument.Replace("<UPDATED>", programUI.Updated, true, true);
                templateDocument.Replace("<PRINTED_DATE>", programUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Uses the first table: row 0 holds the headers, and the year columns start at
                // cell 2, after the outline and updated columns.
                var tableBlock = templateDocument.Sections[0].Tables[0] as Table;

                var placeholderRowIndex = 1;

                // Five consecutive years ending one year after the current one, so if the current
                // year is Y, cells 2 to 6 hold Y-3 to Y+1.
                var years = Enumerable.Range(DateTime.Now.AddYears(-3).Year, 5).ToList();
                for (var i = 0; i < 5; i++)
                {
                    // date placeholders
                    tableBlock.Rows[0].Cells[i + 2].Paragraphs[0].Text = years[i].ToString(); // from 3 years in the past to 1 year in the future
                }

                // Each outline gets one row in list order: the first fills placeholder row 1, and
                // later ones append formatted rows with new paragraphs, with the updated text
                // right-aligned. Year cells of appended rows are treated as empty while they have
                // no paragraphs.
                foreach (var item in outlines)
                {
                    if (placeholderRowIndex == 1)
                    {
                        // outline
                        tableBlock.Rows[placeholderRowIndex].Cells[0].Paragraphs[0].Text = item.DisplayName;

                        // updated
                        tableBlock.Rows[placeholderRowIndex].Cells[1].Paragraphs[0].Text = item.Updated;
                    }
                    else
                    {
                        tableBlock.AddRow(true);

                        // outline
                        tableBlock.Rows[placeholderRowIndex].Cells[0].AddParagraph().Text = item.DisplayName;

                        // updated
                        var updatedParagraph = tableBlock.Rows[placeholderRowIndex].Cells[1].AddParagraph();
                        updatedParagraph.Text = item.Updated;
                        updatedParagraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Right;
                    }

                    placeholderRowIndex++;
                }

                // Takes this language group's local public talks from the first year column
                // onward. There is no upper year bound, so dates after the last column are dropped
                // by the year lookup below.
                var assignmentList = JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == Enums.AssignmentTypes.LocalPublicTalk && x.LanguageGroupID == LanguageGroup.ID && x.Date.Year >= years.First()).ToList();

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each assignment adds an equal share of progress; with no assignments the share
                // is infinite but never applied.
                var percentPerAssignment = 100d / assignmentList.Count();

                // Newest first, so the first date met for an outline and year is the latest, and
                // older ones are skipped because the cell is already filled. For example, outline
                // 12 given twice in Y-1 shows only the later date.
                foreach (var assignment in assignmentList.OrderByDescending(x => x.Date))
                {
                    JWSchedulerDataObject.WaitingProgressPercent += percentPerAssignment;

                    // Outline numbers are used directly as row indexes, relying on the outline
                    // list putting outline N at row N. Row 1 is the placeholder row whose cells
                    // already have a paragraph, so its emptiness is judged by text. If that cell
                    // already has text, the next check fails too because its paragraph count is
                    // not zero.
                    if (assignment.OutlineNumber == 1 && string.IsNullOrWhiteSpace(tableBlock.Rows[assignment.OutlineNumber].Cells[years.FindIndex(a => a == assignment.Date.Year) + 2].Paragraphs[0].Text))
                    {
                        tableBlock.Rows[assignment.OutlineNumber].Cells[years.FindIndex(a => a == assignment.Date.Year) + 2].Paragraphs[0].Text = assignment.Date.ToString(JWSchedulerDataObject.Settings.DayMonthFormat);
                    }
                    else if (assignment.OutlineNumber < tableBlock.Rows.Count && years.FindIndex(a => a == assignment.Date.Year) is var yearIndex && yearIndex != -1 && tableBlock.Rows[assignment.OutlineNumber].Cells[yearIndex + 2].Paragraphs.Count == 0)
                    {
                        // For other rows, a date is written only when the row exists, the year is
                        // one of the five columns and the cell has no paragraph yet.
                        tableBlock.Rows[assignment.OutlineNumber].Cells[years.FindIndex(a => a == assignment.Date.Year) + 2].AddParagraph().Text = assignment.Date.ToString(JWSchedulerDataObject.Settings.DayMonthFormat);
                    }
                }

                switch (fileFormat)
                {
                    case Enums.ReportFileFormats.Word:
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                        break;

                    case Enums.ReportFileFormats.PDF:
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                        break;

                    case Enums.ReportFileFormats.XPS:
                        templateDocument.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                        break;

                    case Enums.ReportFileFormats.Image:
                        // Image output renders only the first page as PNG.
                        templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                }

                templateDocument.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Errors are shown through the shared handler and reported to the caller as false.
                Helpers.HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
