/*
 * Fills a Word template with one month's maintenance assignments and saves it as Word, PDF, XPS or
 * a PNG image. The template's header placeholders are replaced first. The second table in the
 * first section is then cloned once for each category that has tasks, with one row per task and
 * four assignee columns filled from that month's duties. The template table must stay in the
 * document until every clone is made, and is removed just before saving. Every failure is caught
 * and reported, and the method returns false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Maintenance {
    /// <summary>
    /// Keeps only the shared data object, so each SaveSchedule call loads, fills and saves its own
    /// document with no state carried over between calls.
    /// </summary>
    internal class MaintenanceScheduleMonthlyPrinter {
        /// <summary>
        /// Shared source of the congregation, the language strings, the categories, tasks and
        /// duties, and the name lookups used to fill the report.
        /// </summary>
        readonly private JWSchedulerDataObject JWSchedulerDataObject;

        public MaintenanceScheduleMonthlyPrinter(JWSchedulerDataObject jwSchedulerDataObject) {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document is saved and false if any step throws. A duty matches
        /// only when its date part equals month's date part exactly, so a duty stored on another
        /// day of that month is not shown.
        /// </summary>
        public bool SaveSchedule(DateTime month, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat) {
            try {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);
                // The two true flags make each replacement case-sensitive and whole-word, and each
                // one runs over the whole document, headers included.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceScheduleMonthly, true, true);
                // The month name comes from the congregation's culture, so with an English culture
                // March 2024 prints as "March 2024".
                document.Replace("<DATE>", month.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                document.Replace("<ASSIGNED_TO>", JWSchedulerDataObject.CongregationLanguageUI.AssignedTo, true, true);
                // The printed stamp uses the current local time and the user's date format
                // setting, not the congregation culture.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                #region create font style
                // Rows that AddRow creates get new paragraphs, and this 10 pt style is applied to
                // them so they match the text size of the template row.
                ParagraphStyle style = new ParagraphStyle(document);
                style.Name = "FontStyle";
                style.CharacterFormat.FontSize = 10;
                document.Styles.Add(style);
                #endregion

                #region find table in Word document
                // Index 1 is the second table in the first section, and it serves as the
                // per-category pattern. Index 0 is left untouched, so a template with fewer than
                // two tables throws and the method returns false.
                Table originalTable = document.Sections[0].Tables[1] as Table;
                #endregion

                #region create schedule table
                Table table;
                // Lets every clone after the first be preceded by an empty paragraph, which keeps
                // consecutive category tables apart in the body.
                bool first = true;
                foreach (MaintenanceTaskCategory maintenanceTaskCategory in JWSchedulerDataObject.MaintenanceTaskCategoriesList) {
                    // This is a deferred query, so it is evaluated once by Count and again by the
                    // foreach. Categories with no tasks produce no table at all.
                    IEnumerable<MaintenanceTask> maintenanceTasks = JWSchedulerDataObject.MaintenanceTasksList.Where(x => x.CategoryID == maintenanceTaskCategory.ID);
                    if (maintenanceTasks.Count() > 0) {
                        if (first) first = false;
                        else document.Sections[0].AddParagraph();

                        // Each clone is appended at the end of the section. CATEGORY is replaced
                        // only inside this clone, so the next clone still starts from the
                        // untouched placeholder.
                        table = originalTable.Clone();
                        document.Sections[0].Tables.Add(table);
                        table.Replace("<CATEGORY>", maintenanceTaskCategory.Name, true, true);

                        // Row 0 is never written here. Row 1 is the template's own data row, and
                        // later rows are added for tasks two onward.
                        int rowNumber = 1;
                        foreach (MaintenanceTask maintenanceTask in maintenanceTasks) {
                            // For the first task the existing template paragraph is overwritten,
                            // so it keeps the template's own formatting.
                            if (rowNumber == 1) table.Rows[rowNumber].Cells[0].Paragraphs[0].Text = maintenanceTask.Name;
                            else {
                                // For every later task a new row is added, and a fresh styled
                                // paragraph is appended to each cell written.
                                table.AddRow();
                                Paragraph paragraph = table.Rows[rowNumber].Cells[0].AddParagraph();
                                paragraph.ApplyStyle(style.Name);
                                paragraph.AppendText(maintenanceTask.Name);
                            }

                            // For each of the four duty types U1 to U4 the first match in list
                            // order is taken, and the duty must have a person or a neighbor
                            // congregation set. Duties with a UserID of 0 or less and an empty
                            // NeighborCongregationID are skipped.
                            Duty dutyU1 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => { return x.Date.Date == month.Date && (x.UserID > 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.MaintenanceTaskID == maintenanceTask.ID && x.Type == DutyTypes.MaintenanceTaskU1; });
                            Duty dutyU2 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => { return x.Date.Date == month.Date && (x.UserID > 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.MaintenanceTaskID == maintenanceTask.ID && x.Type == DutyTypes.MaintenanceTaskU2; });
                            Duty dutyU3 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => { return x.Date.Date == month.Date && (x.UserID > 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.MaintenanceTaskID == maintenanceTask.ID && x.Type == DutyTypes.MaintenanceTaskU3; });
                            Duty dutyU4 = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => { return x.Date.Date == month.Date && (x.UserID > 0 || !string.IsNullOrEmpty(x.NeighborCongregationID)) && x.MaintenanceTaskID == maintenanceTask.ID && x.Type == DutyTypes.MaintenanceTaskU4; });

                            // A slot stays empty when no duty matched, or when the duty's AssignTo
                            // is none of the four types handled below.
                            string U1 = "";
                            string U2 = "";
                            string U3 = "";
                            string U4 = "";

                            // AssignTo picks the lookup. For a person, field service group or
                            // other group the name is looked up by UserID, and for a neighbor
                            // congregation by NeighborCongregationID.
                            if (dutyU1 != null) {
                                if (dutyU1.AssignTo == ScheduleAssignToTypes.Person) U1 = JWSchedulerDataObject.GetPersonName(dutyU1.UserID, nameFormat, "");
                                else if (dutyU1.AssignTo == ScheduleAssignToTypes.FieldServiceGroup) U1 = JWSchedulerDataObject.GetFieldServiceGroupName(dutyU1.UserID);
                                else if (dutyU1.AssignTo == ScheduleAssignToTypes.OtherGroup) U1 = JWSchedulerDataObject.GetOtherGroupName(dutyU1.UserID);
                                else if (dutyU1.AssignTo == ScheduleAssignToTypes.NeighborCongregation) U1 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(dutyU1.NeighborCongregationID);
                            }
                            if (dutyU2 != null) {
                                if (dutyU2.AssignTo == ScheduleAssignToTypes.Person) U2 = JWSchedulerDataObject.GetPersonName(dutyU2.UserID, nameFormat, "");
                                else if (dutyU2.AssignTo == ScheduleAssignToTypes.FieldServiceGroup) U2 = JWSchedulerDataObject.GetFieldServiceGroupName(dutyU2.UserID);
                                else if (dutyU2.AssignTo == ScheduleAssignToTypes.OtherGroup) U2 = JWSchedulerDataObject.GetOtherGroupName(dutyU2.UserID);
                                else if (dutyU2.AssignTo == ScheduleAssignToTypes.NeighborCongregation) U2 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(dutyU2.NeighborCongregationID);
                            }
                            if (dutyU3 != null) {
                                if (dutyU3.AssignTo == ScheduleAssignToTypes.Person) U3 = JWSchedulerDataObject.GetPersonName(dutyU3.UserID, nameFormat, "");
                                else if (dutyU3.AssignTo == ScheduleAssignToTypes.FieldServiceGroup) U3 = JWSchedulerDataObject.GetFieldServiceGroupName(dutyU3.UserID);
                                else if (dutyU3.AssignTo == ScheduleAssignToTypes.OtherGroup) U3 = JWSchedulerDataObject.GetOtherGroupName(dutyU3.UserID);
                                else if (dutyU3.AssignTo == ScheduleAssignToTypes.NeighborCongregation) U3 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(dutyU3.NeighborCongregationID);
                            }
                            if (dutyU4 != null) {
                                if (dutyU4.AssignTo == ScheduleAssignToTypes.Person) U4 = JWSchedulerDataObject.GetPersonName(dutyU4.UserID, nameFormat, "");
                                else if (dutyU4.AssignTo == ScheduleAssignToTypes.FieldServiceGroup) U4 = JWSchedulerDataObject.GetFieldServiceGroupName(dutyU4.UserID);
                                else if (dutyU4.AssignTo == ScheduleAssignToTypes.OtherGroup) U4 = JWSchedulerDataObject.GetOtherGroupName(dutyU4.UserID);
                                else if (dutyU4.AssignTo == ScheduleAssignToTypes.NeighborCongregation) U4 = JWSchedulerDataObject.GetPublicSpeakerCongregationName(dutyU4.NeighborCongregationID);
                            }

                            // Columns 1 to 4 hold U1 to U4 in order. Row 1 reuses its existing
                            // paragraphs, while added rows need new ones appended.
                            if (rowNumber == 1) {
                                table.Rows[rowNumber].Cells[1].Paragraphs[0].Text = U1;
                                table.Rows[rowNumber].Cells[2].Paragraphs[0].Text = U2;
                                table.Rows[rowNumber].Cells[3].Paragraphs[0].Text = U3;
                                table.Rows[rowNumber].Cells[4].Paragraphs[0].Text = U4;
                            }
                            else {
                                Paragraph paragraph1 = table.Rows[rowNumber].Cells[1].AddParagraph();
                                paragraph1.ApplyStyle(style.Name);
                                paragraph1.AppendText(U1);
                                Paragraph paragraph2 = table.Rows[rowNumber].Cells[2].AddParagraph();
                                paragraph2.ApplyStyle(style.Name);
                                paragraph2.AppendText(U2);
                                Paragraph paragraph3 = table.Rows[rowNumber].Cells[3].AddParagraph();
                                paragraph3.ApplyStyle(style.Name);
                                paragraph3.AppendText(U3);
                                Paragraph paragraph4 = table.Rows[rowNumber].Cells[4].AddParagraph();
                                paragraph4.ApplyStyle(style.Name);
                                paragraph4.AppendText(U4);
                            }
                            // Counts rows within the current category only, because it is reset to
                            // 1 for each new clone.
                            rowNumber++;
                        }
                    }
                }
                #endregion

                #region remove table in Word document
                // The pattern table is removed only after the loop, since every clone is copied
                // from it. If no category had tasks, the document is left with no schedule table.
                document.Sections[0].Tables.Remove(originalTable);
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
                // Every exception, from loading the template to saving the file, is reported
                // through the program UI instead of being thrown to the caller.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
