/*
 * Builds a missing-reports listing for each named field service group and saves it as one combined
 * document or as one file per group. For each person in a group, it scans the twelve months before
 * the current month. A month is listed when a report record exists that has SharedInMinistry false
 * and blank remarks, counting only from the person's first month or reinstatement onward. Progress
 * is advanced per group on the shared data object. The groups' overseer IDs are collected and
 * returned along with a success flag, even when saving fails.
 */
using JW_Scheduler.UI_Objects;
using JW_Scheduler.Helpers;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Models;

namespace JW_Scheduler.ReportPrinters.Secretary
{
    internal class MissingReportsPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// The lazy pattern removes any remaining angle-bracket tag one at a time. For example, it
        /// clears an unused &lt;GROUP3&gt; without swallowing the text up to a later &gt;.
        /// </summary>
        readonly Regex regex = new Regex(@"<.*?>");

        public MissingReportsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        public (bool, List<string>) SaveSchedule(bool onePagePerGroup, bool includeInactive, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat = ReportFileFormats.Word)
        {
            // Collects the ID of each group's overseer when that group has at least one listed
            // person. This list is returned on both success and failure.
            List<string> APersonIDs = new List<string>();
            try
            {
                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);

                int groupID = 0;
                // per_page counts the named groups processed so far. A value of 0 marks the first
                // group, and the value also makes each individual file name unique.
                int per_page = 0;
                // This is the numbered-slot index. In the default combined mode it becomes 2, 3
                // and so on for later groups, so the third group fills <GROUP3> and <PUBLISHERS3>
                // in the same template.
                int slide_number = 1;

                JWSchedulerDataObject.WaitingProgressPercent = 0d;
                // Each named group adds 100 divided by the total group count to the progress
                // value.
                double segmentValue = 100d / JWSchedulerDataObject.FieldServiceGroupsList.Count();

                foreach (FieldServiceGroup group in JWSchedulerDataObject.FieldServiceGroupsList.Where(x => !string.IsNullOrWhiteSpace(x.Name)).OrderBy(x => x.Name))
                {
                    JWSchedulerDataObject.WaitingProgressPercent += segmentValue;

                    List<Person> group_publishers = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.FieldServiceGroupID == group.ID && x.Active).ToList();
                    // When includeInactive is set, the active-only list is replaced by everyone in
                    // the group.
                    if (includeInactive)
                        group_publishers = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.FieldServiceGroupID == group.ID).ToList();

                    // ms is the first day of the previous month. The loop below visits ms and the
                    // eleven months before it, twelve in total, newest first. The current month is
                    // never checked.
                    DateTime ms = new(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1);
                    string publisher_string = "";
                    foreach (Person person in group_publishers)
                    {
                        string publisher_months = "";
                        DateTime month = ms;
                        while (month > ms.AddMonths(-12))
                        {
                            PublisherReport report = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(x => x.PersonID == person.PersonID && x.Date.Date == month.Date && x.SharedInMinistry == false && string.IsNullOrWhiteSpace(x.Remarks) && (!person.DateOfFirstMonth.HasValue || (person.DateOfFirstMonth.HasValue && person.DateOfFirstMonth.Value.Date <= month.Date)) && (!person.DateReinstated.HasValue || (person.DateReinstated.HasValue && person.DateReinstated.Value.Date <= month.Date)));
                            if (report != null)
                                publisher_months += report.Date.ToString("MMM yy") + ", ";

                            month = month.AddMonths(-1);
                        }

                        if (!string.IsNullOrWhiteSpace(publisher_months))
                            publisher_string += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + " (" + publisher_months.TrimEnd([',', ' ']) + ")" + Environment.NewLine;
                    }
                    Person APerson = null;
                    if (!string.IsNullOrWhiteSpace(publisher_string))
                    {
                        // The overseer is the first person in PersonsListHere who belongs to this
                        // group with Overseer responsibility. Nothing is recorded when no such
                        // person exists.
                        APerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.FieldServiceGroupID == group.ID && x.GroupResponsibility == GroupResponsibilities.Overseer);
                        if (APerson != null)
                        {
                            APersonIDs.Add(APerson.ID);
                        }
                    }

                    // A fresh template is loaded for the first group, and for every group when
                    // sending individually.
                    if (per_page == 0 || sendIndividually)
                    {
                        doc = new Document();
                        doc.LoadFromFile(templateFilePath);
                    }
                    else if (onePagePerGroup)
                    {
                        // In one-page-per-group mode a new copy of the template is appended.
                        // Leftover tags on earlier pages were already stripped, so the copy's
                        // <GROUP1> and <PUBLISHERS1> are the only ones left to fill.
                        doc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        groupID += 1;
                    }
                    else
                    {
                        slide_number += 1;
                    }

                    // These header tags are replaced on every pass so that each freshly loaded or
                    // appended template copy receives them too.
                    doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.MissingReports, true, true);
                    doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    doc.Replace("<GROUP" + slide_number + ">", group.Name, true, true);
                    doc.Replace("<PUBLISHERS" + slide_number + ">", publisher_string, true, true);

                    if (onePagePerGroup)
                    {
                        // Clearing the remaining tags right away ensures the next appended copy's
                        // slot-1 tags are the only ones left.
                        doc.Replace(regex, "");
                    }

                    if (sendIndividually)
                    {
                        // A per-group file is written only when an overseer was found, but the
                        // document is closed either way.
                        if (APerson != null && doc != null)
                        {
                            doc.Replace(regex, "");

                            // The file name starts with the overseer's ID and ends with per_page,
                            // so that several groups never share a name. The result is cleaned and
                            // given the extension for the chosen format.
                            string file_name = HelperMethods.CleanFileName(APerson.ID + "_" + group.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.MissingReports + " " + per_page.ToString()) + HelperMethods.GetAttachmentExtension(fileFormat);
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + file_name;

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
                                doc.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                            }
                        }
                        doc.Close();

                    }

                    per_page += 1;
                }

                // In combined mode the last document built in the loop is saved. With no named
                // groups, this is the template loaded at the start, with all its tags stripped.
                if (sendIndividually is false)
                {
                    if (doc != null)
                    {
                        doc.Replace(regex, "");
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
                            // Unlike the single-page image paths, every page is rendered here and
                            // merged into one PNG.
                            HelperMethods.CombinePageImages(doc.SaveToImages(Spire.Doc.Documents.ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                        }

                        doc.Close();
                    }
                }


                // A true result with an empty ID list means no group had an overseer and anyone
                // listed.
                return (true, APersonIDs);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, APersonIDs);
            }
        }

    }
}
