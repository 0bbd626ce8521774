/*
 * Builds a maintenance duties report from a Word template using Spire.Doc, with one table for each
 * person, field service group, other group or neighbor congregation that has maintenance duties in
 * the chosen months. SaveSchedule loads the template and fills its header placeholders. For each
 * recipient it then clones the template's second table, puts the recipient's name in it and passes
 * it to PopulateTable, which writes one row per duty in category, task and date order. In combined
 * mode all tables go into one document saved to the given path. In individual mode the template is
 * reloaded for each person or group, and each result is saved as a separate attachment. The
 * returned list holds congregation-and-person keys for the recipients.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using Enums = JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.ReportPrinters.Maintenance
{
    /// <summary>
    /// Each SaveSchedule call builds its own Spire document, so the only state kept between calls
    /// is the data object given to the constructor.
    /// </summary>
    class MaintenanceDutiesByPersonPrinter
    {
        /// <summary>
        /// Source of people, groups, duties, maintenance tasks, localized labels and settings; the
        /// printer reads it and never changes it.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public MaintenanceDutiesByPersonPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <returns>Bool result, List of fileNames saved</returns>
        public (bool, List<string>) SaveSchedule(Month startMonth, Month endMonth, bool sendIndividually, Enums.NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> fileNames = new List<string>();

            try
            {
                Document document = new Document();
                document.LoadFromFile(templateFilePath);

                // PopulateTable applies this 9-point "FontStyle" by name to every paragraph it
                // adds after the first data row, so the style must exist in the document before
                // any table is filled.
                ParagraphStyle style = new ParagraphStyle(document);
                style.Name = "FontStyle";
                style.CharacterFormat.FontSize = 9f;
                document.Styles.Add(style);

                string monthRangeString = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                // In combined mode these header placeholders are replaced only here; individual
                // mode reloads the template and replaces them again before each save.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceDutiesByPerson, true, true);
                document.Replace("<DATE_RANGE>", monthRangeString, true, true);
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                // The second table of the first section is the per-recipient block. It stays in
                // the document as the master for clones and is removed before saving: by index 1
                // in individual mode, by reference in combined mode.
                Table template = document.Sections[0].Tables[1] as Table;

                // Tracks whether the current document has a table yet, so an empty separating
                // paragraph is inserted only between tables and never before the first; it is
                // reset after every reload.
                bool firstTime = true;

                #region Individuals

                // A duty belongs to a person when it is assigned to that person directly, to the
                // person's field service group, or to an other group whose member list contains
                // the person's ID. One group duty therefore appears in the table of every member.
                foreach (Person person in JWSchedulerDataObject.PersonsListHere)
                {
                    List<Duty> personMaintenanceDuties = new List<Duty>();

                    // Only maintenance duties from startMonth's date up to, but not including, one
                    // month after endMonth's date are taken. For example, if those dates are 1 Jan
                    // and 1 Mar, duties from 1 Jan to 31 Mar qualify.
                    foreach (Duty maintenanceDuty in JWSchedulerDataObject.DutiesList.Where(x => HelperMethods.IsMaintenanceDuty(x.Type) && x.Date.Date >= startMonth.Date.Date && x.Date.Date < endMonth.Date.AddMonths(1).Date))
                    {
                        if (maintenanceDuty.AssignTo == ScheduleAssignToTypes.Person && maintenanceDuty.UserID == person.PersonID)
                        {
                            personMaintenanceDuties.Add(maintenanceDuty);
                        }
                        else if (maintenanceDuty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup && person.FieldServiceGroupID == maintenanceDuty.UserID)
                        {
                            personMaintenanceDuties.Add(maintenanceDuty);
                        }
                        else if (maintenanceDuty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                        {
                            // If no other group has the duty's UserID, otherGroup is null and the
                            // duty is skipped for this person.
                            OtherGroup otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == maintenanceDuty.UserID);
                            if (otherGroup != null && otherGroup.PersonsInGroup.Contains(person.ID))
                            {
                                personMaintenanceDuties.Add(maintenanceDuty);
                            }
                        }
                    }

                    if (personMaintenanceDuties.Count() != 0)
                    {
                        if (sendIndividually)
                        {
                            // Reloading replaces the document content with a fresh copy of the
                            // template, so each saved file holds only one recipient's table. The
                            // style is added again so that PopulateTable finds it in the reloaded
                            // content.
                            document.LoadFromFile(templateFilePath);

                            style = new ParagraphStyle(document);
                            style.Name = "FontStyle";
                            style.CharacterFormat.FontSize = 9f;
                            document.Styles.Add(style);

                            firstTime = true;
                        }

                        if (firstTime)
                        {
                            firstTime = false;
                        }
                        else
                        {
                            document.Sections[0].AddParagraph();
                        }

                        // The clone is appended after the template, so the template stays at index
                        // 1 and the new table follows it.
                        Table table = template.Clone();
                        document.Sections[0].Tables.Add(table);
                        table.Replace("<USER_NAME>", JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat), true, true);

                        PopulateTable(table, personMaintenanceDuties, style); // Add rows

                        // This key is added for every person who has duties, in combined mode as
                        // well as in individual mode.
                        fileNames.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID.ToString());

                        if (sendIndividually)
                        {
                            // Removes the template at index 1, leaving only this person's table in
                            // the section's table list after the first table.
                            document.Sections[0].Tables.RemoveAt(1);

                            // The reload brought the placeholders back, so the header and the
                            // column headings in the single remaining table are filled here before
                            // the file is written.
                            document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                            document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceDutiesByPerson, true, true);
                            document.Replace("<DATE_RANGE>", monthRangeString, true, true);
                            document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                            document.Replace("<TASK>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceTask, true, true);
                            document.Replace("<TASK_DESCRIPTION>", JWSchedulerDataObject.CongregationLanguageUI.Description, true, true);
                            document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                            // The file name joins the person's ID, an underscore, the display
                            // name, a space and the localized report name; it is cleaned by
                            // HelperMethods.CleanFileName and given the extension for the chosen
                            // format.
                            string attachmentName = HelperMethods.CleanFileName(person.ID + "_" + person.DisplayName + " " + JWSchedulerDataObject.CongregationLanguageUI.MaintenanceDutiesByPerson) + HelperMethods.GetAttachmentExtension(fileFormat);
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + attachmentName;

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
                                // In individual mode the image format renders only page 0, so
                                // content past the first page is not in the PNG.
                                document.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                            }

                            // Closing clears the document; the next recipient's reload fills the
                            // same Document object again.
                            document.Close();
                        }
                    }
                }

                #endregion

                #region FieldServiceGroups

                // Group tables list only duties assigned to the group itself, which the group's
                // members also see in their own person tables.
                foreach (FieldServiceGroup fieldServiceGroup in JWSchedulerDataObject.FieldServiceGroupsList)
                {
                    IEnumerable<Duty> personMaintenanceDuties = JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.FieldServiceGroup && x.UserID == fieldServiceGroup.ID && HelperMethods.IsMaintenanceDuty(x.Type) && x.Date.Date >= startMonth.Date.Date && x.Date.Date < endMonth.Date.AddMonths(1).Date);

                    if (personMaintenanceDuties.Count() != 0)
                    {
                        if (sendIndividually)
                        {
                            document.LoadFromFile(templateFilePath);

                            style = new ParagraphStyle(document);
                            style.Name = "FontStyle";
                            style.CharacterFormat.FontSize = 9f;
                            document.Styles.Add(style);

                            firstTime = true;
                        }

                        if (firstTime)
                        {
                            firstTime = false;
                        }
                        else
                        {
                            document.Sections[0].AddParagraph();
                        }

                        Table table = template.Clone();
                        document.Sections[0].Tables.Add(table);
                        table.Replace("<USER_NAME>", fieldServiceGroup.Name, true, true);

                        PopulateTable(table, personMaintenanceDuties, style); // Add rows

                        if (sendIndividually)
                        {
                            document.Sections[0].Tables.RemoveAt(1);

                            document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                            document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceDutiesByPerson, true, true);
                            document.Replace("<DATE_RANGE>", monthRangeString, true, true);
                            document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                            document.Replace("<TASK>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceTask, true, true);
                            document.Replace("<TASK_DESCRIPTION>", JWSchedulerDataObject.CongregationLanguageUI.Description, true, true);
                            document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                            // In individual mode the group's file goes to the first person in
                            // PersonsListHere who is in this group and is its overseer. If there
                            // is none, no file is saved and no key is added, but the document is
                            // still closed.
                            Person fieldServiceGroupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == fieldServiceGroup.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);

                            if (fieldServiceGroupOverseer != null)
                            {
                                fileNames.Add(JWSchedulerDataObject.Congregation.ID + "-" + fieldServiceGroupOverseer.PersonID.ToString());

                                string attachmentName = HelperMethods.CleanFileName(fieldServiceGroupOverseer.ID + "_" + fieldServiceGroup.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.MaintenanceDutiesByPerson) + HelperMethods.GetAttachmentExtension(fileFormat);
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER + attachmentName;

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
                                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                                }
                            }

                            document.Close();
                        }
                    }
                }

                #endregion

                // Other groups and neighbor congregations get their own tables only in combined
                // mode; in individual mode no file is made for them.
                if (!sendIndividually)
                {
                    #region OtherGroups

                    foreach (OtherGroup otherGroup in JWSchedulerDataObject.OtherGroupsList)
                    {
                        // Only duties assigned to this other group by its ID are listed, with the
                        // same maintenance-type and month-range filter as above.
                        IEnumerable<Duty> maintenanceDuties = JWSchedulerDataObject.DutiesList.Where(x => x.AssignTo == ScheduleAssignToTypes.OtherGroup && x.UserID == otherGroup.ID && HelperMethods.IsMaintenanceDuty(x.Type) && x.Date.Date >= startMonth.Date.Date && x.Date.Date < endMonth.Date.AddMonths(1).Date);

                        if (maintenanceDuties.Count() != 0)
                        {
                            if (firstTime)
                            {
                                firstTime = false;
                            }
                            else
                            {
                                document.Sections[0].AddParagraph();
                            }

                            Table table = template.Clone();
                            document.Sections[0].Tables.Add(table);
                            table.Replace("<USER_NAME>", otherGroup.Name, true, true);

                            PopulateTable(table, maintenanceDuties, style); // Add rows
                        }
                    }

                    #endregion

                    #region PublicSpeakerCongregations

                    foreach (PublicSpeakerCongregation neighborCongregation in JWSchedulerDataObject.PublicSpeakerCongregations)
                    {
                        // Neighbor congregation duties are matched by NeighborCongregationID
                        // alone; AssignTo is not checked.
                        IEnumerable<Duty> maintenanceDuties = JWSchedulerDataObject.DutiesList.Where(x => x.NeighborCongregationID == neighborCongregation.ID && HelperMethods.IsMaintenanceDuty(x.Type) && x.Date.Date >= startMonth.Date.Date && x.Date.Date < endMonth.Date.AddMonths(1).Date);

                        if (maintenanceDuties.Count() != 0)
                        {
                            if (firstTime)
                            {
                                firstTime = false;
                            }
                            else
                            {
                                document.Sections[0].AddParagraph();
                            }

                            Table table = template.Clone();
                            document.Sections[0].Tables.Add(table);
                            table.Replace("<USER_NAME>", neighborCongregation.Name, true, true);

                            PopulateTable(table, maintenanceDuties, style); // Add rows
                        }
                    }

                    #endregion

                    // Removes the master table by reference. Every clone still carries the column
                    // heading placeholders, so replacing them once in the whole document fills all
                    // tables.
                    document.Sections[0].Tables.Remove(template);

                    document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                    document.Replace("<TASK>", JWSchedulerDataObject.CongregationLanguageUI.MaintenanceTask, true, true);
                    document.Replace("<TASK_DESCRIPTION>", JWSchedulerDataObject.CongregationLanguageUI.Description, true, true);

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
                        // Renders every page and joins them through
                        // HelperMethods.CombinePageImages into one PNG, unlike individual mode,
                        // which keeps only the first page.
                        HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }

                    // Closes the combined document after its single save.
                    document.Close();
                }

                return (true, fileNames);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, fileNames);
            }
        }

        /// <summary>
        /// Writes one row per duty, starting at row 2, the first data row already present in the
        /// cloned template; rows 0 and 1 are left untouched. Duties are ordered by
        /// MaintenanceTaskCategoriesList, then by MaintenanceTasksList within each category, then
        /// by date. A duty whose MaintenanceTaskID matches no task in a listed category is not
        /// printed, and if nothing matches, row 2 keeps its template text.
        /// </summary>
        private void PopulateTable(Table table, IEnumerable<Duty> maintenanceDuties, ParagraphStyle style)
        {
            // Shared by all three loops, so rows keep counting across categories and tasks rather
            // than restarting for each.
            int tableRow = 2;

            foreach (MaintenanceTaskCategory maintenanceTaskCategory in JWSchedulerDataObject.MaintenanceTaskCategoriesList)
            {
                foreach (MaintenanceTask maintenanceTask in JWSchedulerDataObject.MaintenanceTasksList.Where(x => x.CategoryID == maintenanceTaskCategory.ID))
                {
                    foreach (Duty maintenanceDuty in maintenanceDuties.Where(x => x.MaintenanceTaskID == maintenanceTask.ID).OrderBy(x => x.Date))
                    {
                        // The first duty overwrites the text of the existing paragraphs in row 2.
                        // Each later duty appends a row with the table's formatting copied and
                        // adds a FontStyle paragraph to each cell. For example, three duties fill
                        // row 2, then add rows 3 and 4.
                        if (tableRow == 2)
                        {
                            // "MMMM yy" in the congregation's culture shows the full month name
                            // and a two-digit year, so in an English culture a duty on 5 March
                            // 2024 appears as "March 24"; the day is not shown.
                            table.Rows[tableRow].Cells[0].Paragraphs[0].Text = maintenanceDuty.Date.ToString("MMMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                        }
                        else
                        {
                            table.AddRow(true);

                            Paragraph paragraph = table.Rows[tableRow].Cells[0].AddParagraph();
                            paragraph.ApplyStyle(style.Name);
                            paragraph.AppendText(maintenanceDuty.Date.ToString("MMMM yy", JWSchedulerDataObject.CongregationLanguageCultureInfo));
                        }

                        if (tableRow == 2)
                        {
                            // The task column joins the category name and the task name with a
                            // single space.
                            table.Rows[tableRow].Cells[1].Paragraphs[0].Text = maintenanceTaskCategory.Name + " " + maintenanceTask.Name;
                        }
                        else
                        {
                            Paragraph paragraph = table.Rows[tableRow].Cells[1].AddParagraph();
                            paragraph.ApplyStyle(style.Name);
                            paragraph.AppendText(maintenanceTaskCategory.Name + " " + maintenanceTask.Name);
                        }

                        if (tableRow == 2)
                        {
                            // The description column shows the task's description, so every duty
                            // of the same task repeats the same text.
                            table.Rows[tableRow].Cells[2].Paragraphs[0].Text = maintenanceTask.Description;
                        }
                        else
                        {
                            Paragraph paragraph = table.Rows[tableRow].Cells[2].AddParagraph();
                            paragraph.ApplyStyle(style.Name);
                            paragraph.AppendText(maintenanceTask.Description);
                        }

                        // Advances to the next row only after all three cells are written, so each
                        // duty occupies exactly one row.
                        tableRow++;
                    }
                }
            }
        }
    }
}
