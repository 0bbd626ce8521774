/*
 * Fills a Word template with a full year of maintenance assignments, one table per task, and saves
 * it as Word, PDF, XPS or a PNG image. The header placeholders are replaced first. The second
 * table in the first section is then cloned once for each task, grouped by category, and its third
 * row gets twelve month cells. Each cell lists everyone assigned to that task on the first day of
 * the month. The template table is removed after cloning, and month-name placeholders are then
 * replaced across the whole document, clones included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Maintenance {
    /// <summary>
    /// Keeps only the shared data object, so each call builds and saves one separate document.
    /// </summary>
    internal class MaintenanceScheduleYearlyPrinter {
        readonly private JWSchedulerDataObject JWSchedulerDataObject;

        public MaintenanceScheduleYearlyPrinter(JWSchedulerDataObject jwSchedulerDataObject) {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true after saving and false if any step throws. Only duties dated exactly on the
        /// first of a month are collected for that month.
        /// </summary>
        public bool SaveSchedule(int year, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat) {
            try {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceScheduleYearly, true, true);
                // The year is written with the current thread culture's integer formatting, not
                // the congregation culture.
                document.Replace("<YEAR>", year.ToString(), true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                #region create font style
                // A 9 pt style is created and registered. This method never applies it, because it
                // only overwrites existing template paragraphs.
                ParagraphStyle style = new ParagraphStyle(document);
                style.Name = "FontStyle";
                style.CharacterFormat.FontSize = 9;
                document.Styles.Add(style);
                #endregion

                #region find table in Word document
                // The second table in the first section is the per-task pattern. A template with
                // fewer than two tables throws and returns false.
                Table originalTable = document.Sections[0].Tables[1] as Table;
                #endregion

                #region create schedule table
                Table table;
                // Every clone after the first gets an empty paragraph before it. Unlike the
                // monthly report, this runs per task, not per category.
                bool first = true;
                foreach (MaintenanceTaskCategory maintenanceTaskCategory in JWSchedulerDataObject.MaintenanceTaskCategoriesList) {
                    // This is a deferred query that is evaluated again by the inner foreach.
                    // Categories without tasks add no tables.
                    IEnumerable<MaintenanceTask> maintenanceTasks = JWSchedulerDataObject.MaintenanceTasksList.Where(x => x.CategoryID == maintenanceTaskCategory.ID);
                    if (maintenanceTasks.Count() > 0) {
                        foreach (MaintenanceTask maintenanceTask in maintenanceTasks) {
                            if (first) first = false;
                            else document.Sections[0].AddParagraph();

                            // Each task gets its own clone, titled with both its category and its
                            // task name.
                            table = originalTable.Clone();
                            document.Sections[0].Tables.Add(table);
                            table.Replace("<CATEGORY>", maintenanceTaskCategory.Name, true, true);
                            table.Replace("<TASK>", maintenanceTask.Name, true, true);

                            // Months 1 to 12 map to cells 0 to 11 of row 2, the third row of the
                            // clone.
                            for (int month = 1; month <= 12; month++) {
                                string U1 = "";
                                // Unlike the monthly report, every duty for the task on that date
                                // is taken, whatever its type, and the UserID and neighbor
                                // congregation are not checked.
                                IEnumerable<Duty> duties = JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date == new DateTime(year, month, 1).Date && x.MaintenanceTaskID == maintenanceTask.ID);
                                foreach (Duty duty in duties) {
                                    // Each matching duty adds a name plus a newline, and a duty
                                    // whose AssignTo is none of the four handled types adds
                                    // nothing.
                                    if (duty.AssignTo == ScheduleAssignToTypes.Person) U1 = U1 + JWSchedulerDataObject.GetPersonName(duty.UserID, nameFormat, "") + Environment.NewLine;
                                    else if (duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup) U1 = U1 + JWSchedulerDataObject.GetFieldServiceGroupName(duty.UserID) + Environment.NewLine;
                                    else if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup) U1 = U1 + JWSchedulerDataObject.GetOtherGroupName(duty.UserID) + Environment.NewLine;
                                    else if (duty.AssignTo == ScheduleAssignToTypes.NeighborCongregation) U1 = U1 + JWSchedulerDataObject.GetPublicSpeakerCongregationName(duty.NeighborCongregationID) + Environment.NewLine;
                                }
                                // The trailing line break is trimmed, so the duties "A" and "B"
                                // become "A", a newline, then "B". A month with no duties gets an
                                // empty cell.
                                table.Rows[2].Cells[month - 1].Paragraphs[0].Text = U1.TrimEnd('\r', '\n');
                            }
                        }
                    }
                }
                #endregion

                #region remove table in Word document
                // Removed only after all clones are copied from it, so the output keeps clones
                // only.
                document.Sections[0].Tables.Remove(originalTable);
                #endregion

                #region create month names
                // These replacements run after cloning and over the whole document, so the
                // placeholders in every clone are filled in the congregation culture.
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
                document.Replace("<JANUARY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(1), true, true);
                document.Replace("<FEBRUARY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(2), true, true);
                document.Replace("<MARCH>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(3), true, true);
                document.Replace("<APRIL>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(4), true, true);
                // MAY was already replaced by the abbreviated name, so this replacement finds
                // nothing to change.
                document.Replace("<MAY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(5), true, true);
                document.Replace("<JUNE>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(6), true, true);
                document.Replace("<JULY>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(7), true, true);
                document.Replace("<AUGUST>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(8), true, true);
                document.Replace("<SEPTEMBER>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(9), true, true);
                document.Replace("<OCTOBER>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(10), true, true);
                document.Replace("<NOVEMBER>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(11), true, true);
                document.Replace("<DECEMBER>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetMonthName(12), true, true);
                #endregion

                // With the Image choice only page 0 is rendered, as a metafile, and then saved in
                // PNG format.
                if (fileFormat == ReportFileFormats.Word) document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF) document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS) document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image) document.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, ImageFormat.Png);
                document.Close();
                return true;
            }
            catch (Exception ex) {
                // Any exception is passed to the shared printing-error handler with the program
                // UI, and the caller only sees false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
