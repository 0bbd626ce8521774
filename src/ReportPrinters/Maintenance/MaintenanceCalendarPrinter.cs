/*
 * Builds a year's maintenance calendar from a Word template and saves it as Word, PDF, XPS or a
 * PNG image. SaveSchedule clones the template table once for each category that has tasks, gives
 * each task a row of month marks from GetMonthMark, then removes the original table and fills in
 * the month names. GetMonthMark reads the task's completion dates and the shared duties list.
 * Categories appear in the order of MaintenanceTaskCategoriesList, and tasks in the order of
 * MaintenanceTasksList.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using Spire.Doc;
using Spire.Doc.Documents;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Maintenance
{
    /// <summary>
    /// The maintenance calendar of a year: for each maintenance task category a copy of the template table (Tables[1], with
    /// &lt;CATEGORY&gt;), one row per task: cell 0 the task, cells 1-12 January to December, marked "X" where the task is
    /// scheduled that month (a maintenance duty of the task in that month) and "✓" where it was completed that month
    /// (MaintenanceTask.DatesCompleted).
    /// </summary>
    internal class MaintenanceCalendarPrinter
    {
        /// <summary>
        /// Shared program data: the congregation, the language strings and culture, the settings,
        /// the categories, the tasks and the duties.
        /// </summary>
        readonly private JWSchedulerDataObject JWSchedulerDataObject;

        public MaintenanceCalendarPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true when the file was written, or when no format branch matched. Returns false
        /// after any exception, which is passed to HandlePrintingException.
        /// </summary>
        public bool SaveSchedule(int year, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceCalendar, true, true);
                document.Replace("<YEAR>", year.ToString(), true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                #region find table in Word document
                // The second table of the first section is kept only as a pattern for cloning and
                // is removed once all the copies exist.
                Table originalTable = document.Sections[0].Tables[1] as Table;
                #endregion

                #region create calendar tables
                Table table;
                bool first = true;
                // Categories with no tasks produce no table at all.
                foreach (MaintenanceTaskCategory maintenanceTaskCategory in JWSchedulerDataObject.MaintenanceTaskCategoriesList)
                {
                    List<MaintenanceTask> maintenanceTasks = JWSchedulerDataObject.MaintenanceTasksList.Where(x => x.CategoryID == maintenanceTaskCategory.ID).ToList();
                    if (maintenanceTasks.Count > 0)
                    {
                        // A paragraph is placed before every table except the first, so the
                        // clones, each appended at the end of the section, do not run together.
                        if (first) first = false;
                        else document.Sections[0].AddParagraph();

                        // Each clone starts as an unfilled copy of the template table, so its row
                        // 1 is the model row and its category placeholder is still present.
                        table = originalTable.Clone();
                        document.Sections[0].Tables.Add(table);
                        // The category placeholder is replaced only inside this clone, so each
                        // table shows its own category name.
                        table.Replace("<CATEGORY>", maintenanceTaskCategory.Name, true, true);

                        int rowNumber = 1;
                        foreach (MaintenanceTask maintenanceTask in maintenanceTasks)
                        {
                            // Rows after the first are added with copied formatting, and rowNumber
                            // always points at the last row.
                            if (rowNumber > 1) table.AddRow(true);

                            for (int column = 0; column <= 12; column++)
                            {
                                // Column 0 holds the task name, and column c (1 to 12) holds the
                                // mark for month c of the given year. For example, column 3 checks
                                // March.
                                string text = column == 0 ? maintenanceTask.Name : GetMonthMark(maintenanceTask, new DateTime(year, column, 1));
                                // The model row's paragraph has its text set. Added rows get a new
                                // paragraph in each cell.
                                if (rowNumber == 1) table.Rows[rowNumber].Cells[column].Paragraphs[0].Text = text;
                                else table.Rows[rowNumber].Cells[column].AddParagraph().Text = text;
                            }
                            rowNumber++;
                        }
                    }
                }
                #endregion

                #region remove table in Word document
                // Removing the pattern table leaves only the filled clones in the document.
                document.Sections[0].Tables.Remove(originalTable);
                #endregion

                #region create month names
                // This replaces placeholders across the whole document after the clones exist, so
                // any month placeholder that was cloned into a table is also replaced, with the
                // abbreviated month names of the congregation language culture.
                document.Replace("<JAN>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(1), true, true);
                document.Replace("<FEB>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(2), true, true);
                document.Replace("<MAR>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(3), true, true);
                document.Replace("<APR>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(4), true, true);
                document.Replace("<MAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(5), true, true);
                document.Replace("<JUN>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(6), true, true);
                document.Replace("<JUL>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(7), true, true);
                document.Replace("<AUG>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(8), true, true);
                document.Replace("<SEP>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(9), true, true);
                document.Replace("<OCT>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(10), true, true);
                document.Replace("<NOV>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(11), true, true);
                document.Replace("<DEC>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetAbbreviatedMonthName(12), true, true);
                #endregion

                // Image output renders only page 0, as a metafile, and saves it as PNG.
                if (fileFormat == ReportFileFormats.Word) document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF) document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS) document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image) document.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, ImageFormat.Png);
                document.Close();
                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }

        /// <summary>
        /// "✓" when the task was completed in the month, "X" when it is scheduled then (a maintenance duty of the task is
        /// assigned to someone in that month), otherwise empty.
        /// </summary>
        private string GetMonthMark(MaintenanceTask maintenanceTask, DateTime month)
        {
            // A completion in the month takes precedence. A task that was both scheduled and
            // completed in March shows "✓", not "X".
            if (maintenanceTask.DatesCompleted.Any(x => x.Year == month.Year && x.Month == month.Month))
            {
                return "✓";
            }
            // A duty counts as scheduled only when it is given to a user (UserID above 0) or to a
            // neighbour congregation (a non-empty NeighborCongregationID). Unassigned duties of
            // the task leave the month empty.
            if (JWSchedulerDataObject.DutiesList.Any(x => x.MaintenanceTaskID == maintenanceTask.ID && x.Date.Year == month.Year && x.Date.Month == month.Month && (x.UserID > 0 || !string.IsNullOrEmpty(x.NeighborCongregationID))))
            {
                return "X";
            }
            return "";
        }
    }
}
