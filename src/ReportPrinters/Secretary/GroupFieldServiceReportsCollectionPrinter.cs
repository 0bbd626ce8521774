/*
 * Builds a group report of field service for one month from a Word template, with one copy of the
 * template per field service group, and either saves each copy as its own attachment or joins all
 * copies into one output file. SaveSchedule walks the groups in order and fills each copy's
 * placeholders with labels in the congregation language. It writes active members into one table
 * and inactive members into another, and drops the second table when it would stay empty. It also
 * collects an ID for each group overseer it finds, and reports success or failure to the caller as
 * a tuple.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using Microsoft.WindowsAPICodePack.Shell;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Ink;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    internal class GroupFieldServiceReportsCollectionPrinter
    {
        /// <summary>
        /// Shared program state that supplies groups, persons, language labels, settings and the
        /// progress value shown while printing.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public GroupFieldServiceReportsCollectionPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// The returned list holds one congregation-overseer ID per group that has an overseer, and
        /// is returned even on failure. outputFile is only used for the combined save, because in
        /// individual mode each group gets its own path.
        /// </summary>
        public (bool output, List<string> attachmentsIdList) SaveSchedule(Month selectedMonth, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> attachmentsIdList = new List<string>();
            try
            {
                // With fewer than two entries, no document is made: a dialog is shown and the
                // method returns false with an empty list.
                if (JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.Count < 2)
                {
                    // Dispatcher.Invoke runs the modal dialog on the UI thread and blocks until
                    // the user closes it.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        CustomErrorSmallView dialog = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.NoGroupsMessage, "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this,
                        };
                        dialog.ShowDialog();
                    });

                    return (false, attachmentsIdList);
                }

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each group adds an equal share to the progress value, so with 4 entries each
                // adds 25 and the value reaches 100 after the last group.
                double progressValue = 100.0 / JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.Count();

                Document document = new Document();
                DateTime date = selectedMonth.Date;

                int docsErrorCounter = 0;
                int docCounter = 0;

                foreach (var group in JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressValue;

                    var groupOverseer = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                    if (groupOverseer != null)
                    {
                        // Overseer IDs are collected in both modes, so the list also comes back
                        // filled for a combined report.
                        attachmentsIdList.Add(JWSchedulerDataObject.Congregation.ID + "-" + groupOverseer.PersonID);
                    }

                    // The first group always starts a fresh document from the template. In
                    // individual mode every later group does too, while otherwise later groups
                    // append a copy of the template to the same document.
                    if (group == JWSchedulerDataObject.FieldServiceGroupsListWithUnassigned.First() || sendIndividually == true)
                    {
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                    }
                    else
                    {
                        // docCounter follows the appended copies, so Sections[docCounter] below
                        // points at the copy just added. This assumes each template holds exactly
                        // one section.
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        docCounter++;
                    }

                    // Replace affects the whole combined document, but earlier copies have already
                    // lost their placeholders, so only the new copy receives this group's values.
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.GroupFieldServiceReportsCollection, true, true);
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    document.Replace("<DATE>", date.ToString("MMMM yyyy", JWSchedulerDataObject.CongregationLanguageCultureInfo), true, true);
                    document.Replace("<GROUP_NAME>", group.Name, true, true);

                    document.Replace("<ACTIVE>", JWSchedulerDataObject.CongregationLanguageUI.Active, true, true);
                    document.Replace("<INACTIVE>", JWSchedulerDataObject.CongregationLanguageUI.Inactive, true, true);
                    document.Replace("<SHARED_IN_MINISTRY>", JWSchedulerDataObject.CongregationLanguageUI.SharedInMinistry, true, true);
                    document.Replace("<HOURS>", JWSchedulerDataObject.CongregationLanguageUI.Hours, true, true);
                    document.Replace("<BIBLE_STUDIES>", JWSchedulerDataObject.CongregationLanguageUI.BibleStudies, true, true);
                    document.Replace("<CREDIT>", JWSchedulerDataObject.CongregationLanguageUI.Credit, true, true);
                    document.Replace("<REMARKS>", JWSchedulerDataObject.CongregationLanguageUI.Remarks, true, true);

                    document.Replace("<PRINTED_DATE>", $"{JWSchedulerDataObject.CongregationLanguageUI.Printed} {DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat)}", true, true);

                    // Tables[1] of the current section holds active members and Tables[2] holds
                    // inactive ones. Row 0 is left untouched.
                    Table table = document.Sections[docCounter].Tables[1] as Table;
                    int rr = 1; // row
                    foreach (var person in JWSchedulerDataObject.PersonsListHere.Where(x => x.Active == true && x.Privilege != Privilege.No && x.FieldServiceGroupID == group.ID))
                    {
                        // The template's existing row 1 takes the first name; each further name
                        // adds a row and a left-aligned paragraph, so three members end in rows 1
                        // to 3.
                        if (rr == 1)
                        {
                            table.Rows[rr].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                        }
                        else
                        {
                            table.AddRow(true);
                            var paragraph = table.Rows[rr].Cells[0].AddParagraph();
                            paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
                            paragraph.Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                        }
                        rr++;
                    }

                    // Only inactive persons with a privilege other than No in this group are
                    // listed; this mirrors the active filter above.
                    var inactivePersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.Active == false && x.Privilege != Privilege.No && x.FieldServiceGroupID == group.ID);
                    if (inactivePersons.Count() > 0)
                    {
                        table = document.Sections[docCounter].Tables[2] as Table;
                        rr = 1; // row
                        foreach (var person in inactivePersons)
                        {
                            if (rr == 1)
                            {
                                table.Rows[rr].Cells[0].Paragraphs[0].Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                            }
                            else
                            {
                                table.AddRow(true);
                                var paragraph = table.Rows[rr].Cells[0].AddParagraph();
                                paragraph.Format.HorizontalAlignment = Spire.Doc.Documents.HorizontalAlignment.Left;
                                paragraph.Text = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                            }
                            rr++;
                        }
                    }
                    else
                    {
                        // With no inactive members, the inactive table is removed from this
                        // group's section only, so other copies keep theirs.
                        document.Sections[docCounter].Tables.RemoveAt(2);
                    }

                    if (sendIndividually == true)
                    {
                        if (groupOverseer != null)
                        {
                            // The file name joins the overseer ID, the year and month, the group
                            // name, the report title and the loop index. The loop index keeps
                            // names apart when other parts repeat.
                            string attachment = HelperMethods.CleanFileName(groupOverseer.ID + "_" + selectedMonth.Date.ToString("yyyyMM") + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.GroupFieldServiceReportsCollection + " " + docsErrorCounter) + HelperMethods.GetAttachmentExtension(fileFormat);
                            // A group without an overseer gets no file in individual mode, but its
                            // document is still closed below.
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + attachment;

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
                                // Only the first page is rendered in image mode here, whereas the
                                // combined path joins all pages.
                                document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                            }
                        }

                        document.Close();
                    }

                    // The counter rises once per group, so it equals the group's position in the
                    // list.
                    docsErrorCounter++;
                }

                // In combined mode the single document built across all groups is saved once, to
                // the caller's path, in the chosen format.
                if (sendIndividually == false)
                {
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
                        // Every page is rendered and the pages are merged into one PNG image.
                        HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }

                    document.Close();
                }

                return (true, attachmentsIdList);
            }
            catch (Exception ex)
            {
                // Any failure while loading, filling or saving goes to the shared handler, and the
                // IDs collected up to that point are still returned, with false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return (false, attachmentsIdList);
            }
        }
    }
}
