/*
 * Produces a public-talk history for each given person, listing their local and away talks newest
 * first in a copy of the template. With sendIndividually, each person gets a fresh document, saved
 * to the attachments folder under a name built from their ID and display name. Otherwise each
 * further copy is appended to one document, which is saved to outputFile at the end.
 * currentTableCount tracks which section holds the copy being filled. The method returns a success
 * flag and a "congregationID-personID" key for every person processed.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks {
    internal class PublicTalkHistoryByPersonPrinter {
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Rebuilt on each call and returned to the caller, whether the call succeeds or fails.
        /// </summary>
        List<String> personsWithPart;
        public PublicTalkHistoryByPersonPrinter(JWSchedulerDataObject jwSchedulerDataObject) {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }
        public (bool, List<string>) SaveSchedule(             
            List<Person> persons,
            bool sendIndividually,
            NameFormats nameFormat,
            String templateFilePath, String outputFile, ReportFileFormats fileFormat
        ) {
            try {
                personsWithPart = new List<string>();
                Document doc = new Document();
                // Index of the section holding the current person's copy. It stays 0 in individual
                // mode; in combined mode it rises by one per appended template, so the third
                // person uses section 2.
                int currentTableCount = 0;
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // An empty list gives infinity without throwing, and the loop then does nothing.
                double progressInterval = 100.0 / persons.Count();
                foreach (Person person in persons) {
                    // Every person is keyed, including those with no talks.
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID.ToString());
                    JWSchedulerDataObject.WaitingProgressPercent += progressInterval;
                    // The first person, and every person in individual mode, starts a new document
                    // loaded from the template. Later people in combined mode have the template
                    // appended as RTF.
                    if (person == persons.First() || sendIndividually) {
                        doc = new Document();
                        doc.LoadFromFile(templateFilePath);
                    } else {
                        doc.InsertTextFromFile(templateFilePath, FileFormat.Rtf);
                        currentTableCount++;
                    }
                    // The replacements scan the whole document. Earlier copies have already lost
                    // their tokens, so only the newly appended copy gets this person's name.
                    doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkHistoryByPerson, true, true);
                    doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    doc.Replace("<PERSON_NAME>", JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat), true, true);
                    doc.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                    doc.Replace("<OUTLINE>", JWSchedulerDataObject.CongregationLanguageUI.Outline, true, true);
                    doc.Replace("<CONGREGATION>", JWSchedulerDataObject.CongregationLanguageUI.Congregation, true, true);
                    doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                    // This relies on each appended template adding exactly one section whose
                    // second table is the data table.
                    Table dataTable = doc.Sections[currentTableCount].Tables[1] as Table;
                    int currentAppendingRow = 1;
                    // Selects the person's local and away talks that are recorded under this
                    // congregation's ID, newest first.
                    foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList
                        .Where(x => x.PersonID == person.PersonID && (x.Type == AssignmentTypes.LocalPublicTalk || x.Type == AssignmentTypes.AwayPublicTalk) && x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                        .OrderByDescending(x => x.Date)) 
                    {
                        String visitingCongregationString = "";
                        String dateStr = "";
                        String outlineName = "";
                        // The current-language outline name is preferred; the stored outline name
                        // is used when the number has no match.
                        Outline ongoingOutline = JWSchedulerDataObject.CongregationLanguageOutlines.FirstOrDefault(x => x.Number == assignment.OutlineNumber);
                        if (ongoingOutline != null) {
                            outlineName = ongoingOutline.DisplayName;
                        } else {
                            outlineName = assignment.OutlineName;
                        }

                        // Local talks use the language group's meeting time when LanguageGroupID
                        // matches a group, and always show this congregation's name.
                        if (assignment.Type == AssignmentTypes.LocalPublicTalk) {
                            OtherGroup group = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == assignment.LanguageGroupID);
                            dateStr = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, group).ToString(JWSchedulerDataObject.Settings.DateFormat);
                            visitingCongregationString = JWSchedulerDataObject.Congregation.Name;
                        } else {
                            PublicSpeakerCongregation outgoingCong = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);
                            if (outgoingCong != null) {
                                dateStr = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, null, outgoingCong).ToString(JWSchedulerDataObject.Settings.DateFormat);
                                visitingCongregationString = outgoingCong.Name;
                            } else {
                                // Without a congregation record, the raw Saturday date and the
                                // free-text name are shown unconverted.
                                dateStr = assignment.Date.ToString(JWSchedulerDataObject.Settings.DateFormat);
                                visitingCongregationString = assignment.VisitingCongregationName;
                            }
                        }

                        // As in the other reports, row 1 is overwritten in place and further rows
                        // are appended.
                        if (currentAppendingRow == 1) {
                            dataTable.Rows[currentAppendingRow].Cells[0].Paragraphs[0].Text = dateStr;
                            dataTable.Rows[currentAppendingRow].Cells[1].Paragraphs[0].Text = outlineName;
                            dataTable.Rows[currentAppendingRow].Cells[2].Paragraphs[0].Text = visitingCongregationString;
                        } else {
                            dataTable.AddRow(true);
                            dataTable.Rows[currentAppendingRow].Cells[0].AddParagraph().Text = dateStr;
                            dataTable.Rows[currentAppendingRow].Cells[1].AddParagraph().Text = outlineName;
                            dataTable.Rows[currentAppendingRow].Cells[2].AddParagraph().Text = visitingCongregationString;
                        }
                        currentAppendingRow++;
                    }
                    if (sendIndividually) {
                        // outputFile is rebuilt for each person by plain concatenation, so the
                        // folder constant must supply its own trailing separator.
                        outputFile = ProgramConstants.ATTACHMENTS_FOLDER + person.ID + "_" + person.DisplayName + " " + JWSchedulerDataObject.CongregationLanguageUI.PublicTalks + HelperMethods.GetAttachmentExtension(fileFormat);
                        if (fileFormat == ReportFileFormats.Word) {
                            doc.SaveToFile(outputFile, FileFormat.Rtf);
                        } else if (fileFormat == ReportFileFormats.PDF) {
                            doc.SaveToFile(outputFile, FileFormat.PDF);
                        } else if (fileFormat == ReportFileFormats.XPS) {
                            doc.SaveToFile(outputFile, FileFormat.XPS);
                        } else if (fileFormat == ReportFileFormats.Image) {
                            // Image output renders only page 0 of this person's document.
                            doc.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                        }
                        // Closed here because the next person starts a new Document.
                        doc.Close();
                    }

                }
                // In combined mode every copy is saved once to the caller's outputFile.
                if (!sendIndividually) {
                    if (fileFormat == ReportFileFormats.Word) {
                        doc.SaveToFile(outputFile, FileFormat.Rtf);
                    } else if (fileFormat == ReportFileFormats.PDF) {
                        doc.SaveToFile(outputFile, FileFormat.PDF);
                    } else if (fileFormat == ReportFileFormats.XPS) {
                        doc.SaveToFile(outputFile, FileFormat.XPS);
                    } else if (fileFormat == ReportFileFormats.Image) {
                        // All page images are merged into a single PNG, unlike the individual
                        // case, which keeps only the first page.
                        HelperMethods.CombinePageImages(doc.SaveToImages(ImageType.Metafile)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    doc.Close();
                }
                return (true, personsWithPart);
            } catch(Exception ex) {
                // Errors are reported, and the keys added before the failure are returned with
                // false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }
    }
}
