/*
 * Fills a report template with the current congregation's away public talks, from the first day of
 * the current month onward, and saves it in the chosen file format. SaveSchedule loads the
 * template and replaces its placeholder tokens with localized labels. It then writes one row for
 * each assignment whose person name resolves, in date order, into the second table of the first
 * section. While it runs it advances the shared WaitingProgressPercent. It returns a success flag
 * and the congregation-and-person keys of everyone listed.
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
    internal class AwayPublicTalksListPrinter {
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Holds keys of the form "congregationID-personID", one added per listed assignment, so a
        /// person with several talks appears several times.
        /// </summary>
        List<string> personsWithPart;
        public AwayPublicTalksListPrinter(JWSchedulerDataObject jwSchedulerDataObject) {
            this.JWSchedulerDataObject = jwSchedulerDataObject;
        }
        public (bool, List<string>) SaveSchedule(             
            bool includeContactDetails,
            NameFormats nameFormat,
            String templateFilePath, String outputFile, ReportFileFormats fileFormat
        ) {
            try {
                // Reset on every call so keys from an earlier run are not returned again.
                personsWithPart = new List<string>();
                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);
                // Each token is replaced with case-sensitive, whole-word matching across the whole
                // document.
                doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AwayPublicTalksList, true, true);
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                doc.Replace("<PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeaker, true, true);
                doc.Replace("<PUBLIC_TALK>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalk, true, true);
                doc.Replace("<CONGREGATION>", JWSchedulerDataObject.CongregationLanguageUI.Congregation, true, true);
                doc.Replace("<CONTACT_DETAILS>", JWSchedulerDataObject.CongregationLanguageUI.ContactDetails, true, true);
                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                // Index 1 selects the template's second table; row 0 is left untouched and filling
                // starts at row 1.
                Table dataTable = doc.Sections[0].Tables[1] as Table;
                // The cutoff is the first of the current month, so a run on 17 March lists talks
                // dated 1 March or later. The query is lazy: Count() below and the foreach each
                // evaluate it.
                IEnumerable<Assignment> assignments = JWSchedulerDataObject.AssignmentsList
                    .Where(x => x.Date.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1)
                    && x.Type == AssignmentTypes.AwayPublicTalk).OrderBy(x => x.Date);
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // With no matches this is 100.0 / 0, which gives infinity rather than throwing;
                // the loop then never runs, so the value is unused.
                double progressInterval = 100.0 / assignments.Count();
                int currentAppendingRow = 1;
                foreach (Assignment assignment in assignments) {
                    JWSchedulerDataObject.WaitingProgressPercent += progressInterval;
                    String personName = JWSchedulerDataObject.GetPersonName(assignment.PersonID, nameFormat);
                    string visitingCongregationString = "";
                    string visitingPhone = "";
                    // Assignments whose person name is blank get no row and no key, though
                    // progress has already advanced for them.
                    if (!string.IsNullOrWhiteSpace(personName)) {
                        personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + assignment.PersonID.ToString());
                        PublicSpeakerCongregation outgoingCong = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);
                        // Converts the stored Saturday date into the meeting date and time, using
                        // the receiving congregation's schedule when it is known.
                        DateTime compoundDate = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, null, outgoingCong);
                        if (outgoingCong != null) {
                            // The cell holds the congregation name, then on a new line the
                            // weekday, month and day in the congregation's culture, followed by
                            // the meeting time.
                            visitingCongregationString = outgoingCong.Name + Environment.NewLine + compoundDate.ToString("dddd, MMMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);
                            visitingCongregationString += " " + compoundDate.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                            visitingPhone = outgoingCong.PTCFirstName + " " + outgoingCong.PTCLastName + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Phone + ": " + outgoingCong.PTCPhone + " " + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Email + ": " + outgoingCong.PTCEmail;
                        } else {
                            // Without a matching congregation record, only the free-text name is
                            // shown, with no time and no coordinator contact.
                            visitingCongregationString = assignment.VisitingCongregationName;
                        }
                        // The first row reuses the template's existing paragraphs. Later rows are
                        // appended with AddRow(true), and their cells are written through
                        // AddParagraph.
                        if (currentAppendingRow == 1) {
                            dataTable.Rows[currentAppendingRow].Cells[0].Paragraphs[0].Text = compoundDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            dataTable.Rows[currentAppendingRow].Cells[1].Paragraphs[0].Text = personName;
                            dataTable.Rows[currentAppendingRow].Cells[2].Paragraphs[0].Text = visitingCongregationString;
                            dataTable.Rows[currentAppendingRow].Cells[3].Paragraphs[0].Text = assignment.OutlineNumber.ToString();
                            dataTable.Rows[currentAppendingRow].Cells[4].Paragraphs[0].Text = visitingPhone;
                        } else {
                            dataTable.AddRow(true);
                            dataTable.Rows[currentAppendingRow].Cells[0].AddParagraph().Text = compoundDate.ToString(JWSchedulerDataObject.Settings.ShortDateFormat);
                            dataTable.Rows[currentAppendingRow].Cells[1].AddParagraph().Text = personName;
                            dataTable.Rows[currentAppendingRow].Cells[2].AddParagraph().Text = visitingCongregationString;
                            dataTable.Rows[currentAppendingRow].Cells[3].AddParagraph().Text = assignment.OutlineNumber.ToString();
                            dataTable.Rows[currentAppendingRow].Cells[4].AddParagraph().Text = visitingPhone;
                        }
                        currentAppendingRow++;
                    }
                }
                // This runs after filling because the loop always writes Cells[4]. It drops that
                // column from every row, including the heading row.
                if (!includeContactDetails) {
                    for (int i = 0; i < dataTable.Rows.Count; i++) {
                        dataTable.Rows[i].Cells.RemoveAt(4);
                    }
                }
                // The Word choice is written as RTF.
                if (fileFormat == ReportFileFormats.Word) {
                    doc.SaveToFile(outputFile, FileFormat.Rtf);
                } else if (fileFormat == ReportFileFormats.PDF) {
                    doc.SaveToFile(outputFile, FileFormat.PDF);
                } else if (fileFormat == ReportFileFormats.XPS) {
                    doc.SaveToFile(outputFile, FileFormat.XPS);
                } else if (fileFormat == ReportFileFormats.Image) {
                    // Only page 0 is rendered, then saved as a PNG.
                    doc.SaveToImages(0, ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                doc.Close();
                return (true, personsWithPart);
            } catch (Exception ex) {
                // Failures are reported through the program UI. The keys collected before the
                // failure are still returned.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }
    }
}
