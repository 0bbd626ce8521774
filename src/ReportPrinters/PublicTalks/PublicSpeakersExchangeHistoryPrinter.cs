/*
 * Builds a report with one row for each given public-speaker congregation, sorted by name. Each
 * row lists the local talks given by that congregation's speakers and the away talks given there
 * by this congregation's speakers. SaveSchedule loads the template, replaces its tokens and fills
 * the second table of the first section from row 1. It can limit the listed talks to those dated
 * today or later. For each congregation it advances WaitingProgressPercent before saving in the
 * chosen format. It also returns the IDs of congregations that have both a coordinator first name
 * and an email address.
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
    internal class PublicSpeakersExchangeHistoryPrinter {
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        public PublicSpeakersExchangeHistoryPrinter(JWSchedulerDataObject jwSchedulerDataObject) {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }
        public (bool, List<String>) SaveSchedule(             
            List<PublicSpeakerCongregation> publicSpeakerCongregations,
            bool futureDatesOnly,
            String templateFilePath, String outputFile, ReportFileFormats fileFormat
        ) {
            // Declared outside the try so the catch can return whatever IDs were collected before
            // a failure.
            List <string> congsToEmail = new List<String>();
            try {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // An empty list gives infinity here without throwing, and the loop below then
                // never runs.
                double progressInterval = 100.0 / publicSpeakerCongregations.Count();
                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);
                Table dataTable = doc.Sections[0].Tables[1] as Table;
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeakersExchangeHistory, true, true);
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<CONGREGATION>", JWSchedulerDataObject.CongregationLanguageUI.Congregation, true, true);
                doc.Replace("<INCOMING_SPEAKERS>", JWSchedulerDataObject.CongregationLanguageUI.IncomingSpeakers, true, true);
                doc.Replace("<OUTGOING_SPEAKERS>", JWSchedulerDataObject.CongregationLanguageUI.OutgoingSpeakers, true, true);
                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                int currentCongNumber = 1;
                // Rows follow name order whatever the input order is. A congregation with no talks
                // still gets a row, with empty talk cells.
                foreach (PublicSpeakerCongregation publicSpeakerCongregation in publicSpeakerCongregations.OrderBy(x => x.Name)) {
                    JWSchedulerDataObject.WaitingProgressPercent += progressInterval;
                    List<Assignment> incomingTalks = new List<Assignment>();
                    List<Assignment> outgoingTalks = new List<Assignment>();
                    // The cutoff compares date parts only, so talks dated today are kept. Both
                    // lists are ordered newest first.
                    if (futureDatesOnly) {
                        // Incoming talks match on PublicSpeakerCongregationID, and outgoing talks
                        // match on OutgoingTalkCongregationID.
                        incomingTalks = JWSchedulerDataObject.AssignmentsList
                            .Where(x => x.Type == AssignmentTypes.LocalPublicTalk && x.PublicSpeakerCongregationID == publicSpeakerCongregation.ID && x.Date.Date >= DateTime.Now.Date)
                            .OrderByDescending(x => x.Date).ToList();
                        outgoingTalks = JWSchedulerDataObject.AssignmentsList
                            .Where(x => x.Type == AssignmentTypes.AwayPublicTalk && x.OutgoingTalkCongregationID == publicSpeakerCongregation.ID && x.Date.Date >= DateTime.Now.Date)
                            .OrderByDescending(x => x.Date).ToList();
                    } else {
                        incomingTalks = JWSchedulerDataObject.AssignmentsList
                            .Where(x => x.Type == AssignmentTypes.LocalPublicTalk && x.PublicSpeakerCongregationID == publicSpeakerCongregation.ID)
                            .OrderByDescending(x => x.Date).ToList();
                        outgoingTalks = JWSchedulerDataObject.AssignmentsList
                            .Where(x => x.Type == AssignmentTypes.AwayPublicTalk && x.OutgoingTalkCongregationID == publicSpeakerCongregation.ID)
                            .OrderByDescending(x => x.Date).ToList();
                    }
                    // Each entry reads "date - speaker - #outline". Entries are joined by "\v",
                    // the Word manual line break, so they stack inside one cell with no trailing
                    // break.
                    String strIncoming = "";
                    foreach (Assignment incomingTalk in incomingTalks) {
                        // No group or congregation is passed, so incoming dates are converted with
                        // the local congregation's own meeting schedule.
                        strIncoming += HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(incomingTalk.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + JWSchedulerDataObject.GetPublicSpeakerName(incomingTalk.SpeakerID, NameFormats.FirstLastName);
                        strIncoming += " - #" + incomingTalk.OutlineNumber.ToString();
                        if (incomingTalk != incomingTalks.LastOrDefault()) {
                            strIncoming += "\v";
                        }
                    }
                    String strOutgoing = "";
                    foreach (Assignment outgoingTalk in outgoingTalks) {
                        // Outgoing dates use the visited congregation's meeting schedule, and the
                        // speaker name comes from GetAssignmentPersonName.
                        strOutgoing += HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(outgoingTalk.Date, JWSchedulerDataObject, null, publicSpeakerCongregation).ToString(JWSchedulerDataObject.Settings.ShortDateFormat) + " - " + JWSchedulerDataObject.GetAssignmentPersonName(outgoingTalk);
                        strOutgoing += " - #" + outgoingTalk.OutlineNumber.ToString();
                        if (outgoingTalk != outgoingTalks.LastOrDefault()) {
                            strOutgoing += "\v";
                        }
                    }
                    // Row 1 is the template's own data row and is overwritten in place. Each
                    // further congregation appends a row with AddRow(true) and fills it through
                    // AddParagraph.
                    if (currentCongNumber == 1) {
                        dataTable.Rows[currentCongNumber].Cells[0].Paragraphs[0].Text = publicSpeakerCongregation.Name;
                        dataTable.Rows[currentCongNumber].Cells[1].Paragraphs[0].Text = strIncoming;
                        dataTable.Rows[currentCongNumber].Cells[2].Paragraphs[0].Text = strOutgoing;
                    } else {
                        dataTable.AddRow(true);
                        dataTable.Rows[currentCongNumber].Cells[0].AddParagraph().Text = publicSpeakerCongregation.Name;
                        dataTable.Rows[currentCongNumber].Cells[1].AddParagraph().Text = strIncoming;
                        dataTable.Rows[currentCongNumber].Cells[2].AddParagraph().Text = strOutgoing;
                    }
                    currentCongNumber++;
                    // Only congregations with both a coordinator first name and an email are
                    // returned, for example for emailing; the coordinator's last name is not
                    // checked.
                    if (!string.IsNullOrWhiteSpace(publicSpeakerCongregation.PTCFirstName) && !string.IsNullOrWhiteSpace(publicSpeakerCongregation.PTCEmail)) {
                        congsToEmail.Add(publicSpeakerCongregation.ID);
                    }
                }
                // The Word choice is written as RTF; Image renders only page 0 to a PNG.
                if (fileFormat == ReportFileFormats.Word) {
                    doc.SaveToFile(outputFile, FileFormat.Rtf);
                } else if (fileFormat == ReportFileFormats.PDF) {
                    doc.SaveToFile(outputFile, FileFormat.PDF);
                } else if (fileFormat == ReportFileFormats.XPS) {
                    doc.SaveToFile(outputFile, FileFormat.XPS);
                } else if (fileFormat == ReportFileFormats.Image) {
                    doc.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                doc.Close();
                return (true, congsToEmail);
            } catch (Exception ex) {
                // On failure the error is reported, and the congregation IDs gathered so far are
                // returned with false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, congsToEmail);
            }
        }
    }
}
