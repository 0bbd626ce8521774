/*
 * Builds a report of territories that are currently out, grouped by field service group, by
 * filling a Word template once for each group that has any. An assignment counts when it has an
 * assigned date but no completed date and belongs to a publisher or a group. Each group's copy of
 * the template gets its placeholders replaced, and its second table is filled row by row, oldest
 * assignment first. With sendIndividually, each group's document is saved on its own to the
 * attachments folder under its overseer's ID. Otherwise a copy of the template is appended for
 * each further group, and one combined file is saved at the end.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    internal class TerritoriesAssignedPrinter
    {
        /// <summary>
        /// Shared data source for persons, groups, assignments, labels and settings; it also
        /// receives the progress value.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public TerritoriesAssignedPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns success plus keys of the form "congregationID-overseerPersonID", one for each
        /// group that had territories and an overseer; after an exception the list may already be
        /// partly filled when false is returned.
        /// </summary>
        public (bool success, List<string> attachments) SaveSchedule(bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            var attachments = new List<string>();
            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;

                _ = 100d / JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.Count();

                var mainDocument = new Document();
                // PublisherID > 0 marks a publisher assignment and FieldServiceGroupID > 0 a group
                // assignment; an assignment with neither is ignored.
                var currentAssignedTerritories = JWSchedulerDataObject.TerritoryAssignmentsList.Where(x => x.DateAssigned != null && x.DateCompleted == null && (x.PublisherID > 0 || x.FieldServiceGroupID > 0)).ToList();

                if (currentAssignedTerritories.Count == 0)
                {
                    // The dialog is created through the dispatcher so the window is built on the
                    // UI thread, whichever thread calls this method.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorView customErrorView = new(@"No Assigned Territories")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this
                        };

                        customErrorView.ShowDialog();
                    });

                    return (false, attachments);
                }

                // isNewFile makes the first group with territories load the template fresh;
                // subDocCounter is the index of the section that belongs to the current group
                // inside the combined document.
                var isNewFile = true;
                var subDocCounter = 0;

                foreach (var group in JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned)
                {
                    // Persons in this group who hold at least one current assignment.
                    var persons = JWSchedulerDataObject.Persons
                        .Where(x => x.FieldServiceGroupID == group.ID && currentAssignedTerritories.Any(y => y.PublisherID == x.PersonID)).ToList();

                    // The group's territories are those held by its publishers plus those assigned
                    // straight to the group with PublisherID 0. For example, an assignment to
                    // publisher 7 of group 2 and one with PublisherID 0 and FieldServiceGroupID 2
                    // both land in group 2's list.
                    var territories = currentAssignedTerritories.Where(x => persons.Any(y => y.PersonID == x.PublisherID && y.FieldServiceGroupID == group.ID) || (x.PublisherID == 0 && x.FieldServiceGroupID == group.ID)).ToList();

                    if (territories.Count != 0)
                    {
                        // The first person flagged as Overseer of the group, or null when there is
                        // none; null skips both the attachment key and, in individual mode, the
                        // file save.
                        var groupOverseer = JWSchedulerDataObject.Persons.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);

                        if (groupOverseer != null)
                        {
                            attachments.Add(JWSchedulerDataObject.Congregation.ID + "-" + groupOverseer.PersonID);
                        }

                        // Individual mode starts a fresh document for each group. Combined mode
                        // appends another copy of the template, and the code relies on each copy
                        // adding exactly one section, so that Sections[subDocCounter] is the new
                        // copy.
                        if (isNewFile || sendIndividually)
                        {
                            mainDocument = new();
                            mainDocument.LoadFromFile(templateFilePath);
                            subDocCounter = 0;
                            isNewFile = false;
                        }
                        else
                        {
                            mainDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                            subDocCounter++;
                        }

                        // Replace runs over the whole document as case-sensitive, whole-word
                        // matches; placeholders in earlier copies are already gone, so only the
                        // newest copy's tokens match.
                        mainDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        mainDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.TerritoriesAssigned, true, true);

                        mainDocument.Replace("<GROUP_NAME>", group.Name, true, true);
                        mainDocument.Replace("<TERRITORY>", JWSchedulerDataObject.CongregationLanguageUI.Territory, true, true);
                        mainDocument.Replace("<PUBLISHER>", JWSchedulerDataObject.CongregationLanguageUI.Publisher, true, true);
                        mainDocument.Replace("<DATE_ASSIGNED>", JWSchedulerDataObject.CongregationLanguageUI.DateAssigned, true, true);
                        // The Printed label followed by the current date in the configured date
                        // format.
                        mainDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                        // The second table of the current section; row 0 is treated as the header
                        // and row 1 as the first data row already present in the template.
                        var table1 = mainDocument.Sections[subDocCounter].Tables[1] as Table;
                        // Row index into table1; it starts at 1 to skip the header row.
                        int rowCounter = 1;

                        foreach (var item in territories.OrderBy(x => x.DateAssigned))
                        {
                            var terrNumber = JWSchedulerDataObject.GetTerritoryNumber(item.TerritoryID);
                            // Publisher assignments show the person's name in the chosen format;
                            // group assignments show the group name.
                            var assignedTo = item.PublisherID > 0 ? JWSchedulerDataObject.GetPersonName(item.PublisherID, nameFormat) : JWSchedulerDataObject.GetFieldServiceGroupName(item.FieldServiceGroupID);

                            // Check if it is the first time adding to table
                            if (rowCounter == 1)
                            {
                                // Add to first row the terr number, assigned person, and date assigned
                                table1.Rows[rowCounter].Cells[0].Paragraphs[0].Text = terrNumber;

                                table1.Rows[rowCounter].Cells[1].Paragraphs[0].Text = assignedTo;

                                // The date is appended as its own text range rather than set, so
                                // that font size and color can be applied to it.
                                TextRange tr = table1.Rows[rowCounter].Cells[2].Paragraphs[0].AppendText(item.DateAssigned.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat));
                                tr.CharacterFormat.FontSize = 12;
                                // Assignments made more than three months before now are shown in
                                // red.
                                if (item.DateAssigned.Value < DateTime.Now.AddMonths(-3))
                                {
                                    tr.CharacterFormat.TextColor = System.Drawing.Color.Red;
                                }
                            }

                            // If another person has a territory in the same group, add new rows and add territories there.
                            else
                            {
                                // Add a new row
                                table1.AddRow(true);

                                // Add paragraphs to the cells of the new row
                                Paragraph paragraph = table1.Rows[rowCounter].Cells[0].AddParagraph();
                                // From the second territory on, each item gets a row added by
                                // AddRow, and each cell of that row gets a new paragraph,
                                // centered, with 12 pt text.
                                paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                                Paragraph paragraph2 = table1.Rows[rowCounter].Cells[1].AddParagraph();
                                paragraph2.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                                Paragraph paragraph3 = table1.Rows[rowCounter].Cells[2].AddParagraph();
                                paragraph3.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Center;

                                // Add to the new row the terr number, assigned person, and date assigned
                                TextRange tr = paragraph.AppendText(terrNumber);
                                tr.CharacterFormat.FontSize = 12;

                                tr = paragraph2.AppendText(assignedTo);
                                tr.CharacterFormat.FontSize = 12;

                                tr = paragraph3.AppendText(item.DateAssigned.Value.ToString(JWSchedulerDataObject.Settings.ShortDateFormat));
                                tr.CharacterFormat.FontSize = 12;
                                if (item.DateAssigned.Value < DateTime.Now.AddMonths(-3))
                                {
                                    tr.CharacterFormat.TextColor = System.Drawing.Color.Red;
                                }
                            }

                            // Advancing after every item sends the next territory into a newly
                            // added row.
                            rowCounter++;
                        }

                        // In individual mode each group's document is saved and closed before the
                        // next group is handled; a group without an overseer is built but not
                        // saved.
                        if (sendIndividually)
                        {
                            if (groupOverseer != null)
                            {
                                // The file name is the attachments folder, the overseer ID, "_",
                                // the group name, the persons label and the extension for the
                                // format.
                                outputFile = ProgramConstants.ATTACHMENTS_FOLDER +
                                    groupOverseer.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.AppPersons +
                                    HelperMethods.GetAttachmentExtension(fileFormat);

                                if (fileFormat == ReportFileFormats.Word)
                                {
                                    mainDocument.SaveToFile(outputFile, FileFormat.Docx);
                                }
                                else if (fileFormat == ReportFileFormats.PDF)
                                {
                                    mainDocument.SaveToFile(outputFile, FileFormat.PDF);
                                }
                                else if (fileFormat == ReportFileFormats.XPS)
                                {
                                    mainDocument.SaveToFile(outputFile, FileFormat.XPS);
                                }
                                else if (fileFormat == ReportFileFormats.Image)
                                {
                                    // In individual mode the Image format renders only page 0,
                                    // saved as PNG.
                                    mainDocument.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                }
                            }
                            // The document is closed even when nothing was saved, since the next
                            // group replaces mainDocument anyway.
                            mainDocument.Close();
                        }
                    }
                }

                // Combined mode saves the single document that holds every group's section.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        mainDocument.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        mainDocument.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        mainDocument.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // All pages are rendered and merged by CombinePageImages into one PNG.
                        HelperMethods.CombinePageImages(mainDocument.SaveToImages(ImageType.Bitmap)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    mainDocument.Close();
                }

                return (true, attachments);
            }
            catch (System.IO.IOException)
            {
                // An IOException, such as an output file held open elsewhere, is reported with the
                // localized file-already-exists message.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomErrorView customErrorView = new(JWSchedulerDataObject.ProgramUI.FileAlreadyExistsPleaseClose)
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    customErrorView.ShowDialog();
                });

                return (false, attachments);
            }
            catch (Exception ex)
            {
                // The last frame of the exception trace is this method's own frame, so line is the
                // line in SaveSchedule where the failing call was made; it is 0 when no debug
                // symbols are available.
                var st = new System.Diagnostics.StackTrace(ex, true);
                var frame = st.GetFrame(st.FrameCount - 1);
                var line = frame.GetFileLineNumber();

                Application.Current.Dispatcher.Invoke(() =>
                {
                    CustomErrorLargeView customErrorView = new("SaveSchedule() - Line: " + line.ToString() + System.Environment.NewLine + ex.ToString())
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = this
                    };

                    customErrorView.ShowDialog();
                });

                return (false, attachments);
            }
        }
    }
}
