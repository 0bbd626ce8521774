/*
 * Builds a public talk assignments report from a Word template, listing each speaker's local and
 * away talks within a month range. It saves one combined document or one file per person.
 * SaveSchedule loads the template (or appends another copy of it) for each person, fills the text
 * placeholders, and fills two template tables from the shared assignment list. It then removes any
 * table that stayed empty and saves in the requested format. As it goes it updates
 * WaitingProgressPercent on the shared data object and records a key for each person it reaches;
 * those keys are returned whether or not the run succeeds.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    class PublicTalkAssignmentsPrinter
    {
        /// <summary>
        /// Shared data object that supplies persons, assignments, outlines, congregations, settings
        /// and UI strings, and receives the progress percentage.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Reset at the start of every SaveSchedule call, so keys from an earlier run never carry
        /// over.
        /// </summary>
        private List<string> personsWithPart;

        public PublicTalkAssignmentsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// In individual mode the outputFile argument is replaced for each person by a path in the
        /// attachments folder. Only the combined mode writes to the path the caller gives.
        /// </summary>
        public (bool isSuccessful, List<string> personsWithPart) SaveSchedule(
            Month startMonth,
            Month endMonth,
            bool sendIndividually,
            NameFormats nameFormat,
            string templateFilePath,
            string outputFile,
            ReportFileFormats fileFormat)
        {
            try
            {
                // Created as the first step inside the try, so the catch block always returns a
                // list, holding the keys of the persons reached before the failure.
                personsWithPart = new List<string>();

                // Computed once, because every sheet shows the same range in the congregation's
                // culture.
                string dateRange = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);
                // This initial document is replaced when the first person is processed, so it only
                // keeps the variable assigned.
                Document doc = new Document();
                Table oTable;

                Table oTable2;

                // A placeholder person with ID -5 and the upper-cased pending label is put first,
                // so assignments stored under PersonID -5 get their own sheet. Because of it the
                // list is never empty, which keeps the progress division below from dividing by
                // zero.
                var personList = JWSchedulerDataObject.PersonsListActive
                    .Where(x => x.UseForPublicTalksAway || x.UseForPublicTalksLocal)
                    .Prepend(new Person() { PersonID = -5, FirstName = JWSchedulerDataObject.ProgramUI.Pending.ToUpper() })
                    .ToList();

                // Index of the current person's section in the document. It stays 0 in individual
                // mode, because each person then gets a fresh document.
                int sheetRowCount = 0;

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each person adds an equal share; with 4 entries each adds 25, so progress
                // reaches 100 after the last one.
                double percentPerPersonCalculation = (double)100 / (double)personList.Count;

                foreach (var person in personList)
                {
                    // The key is added before any content is filled, so persons with no
                    // assignments are still listed.
                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID);
                    JWSchedulerDataObject.WaitingProgressPercent += percentPerPersonCalculation;

                    // The first entry, or every entry in individual mode, starts a new document
                    // from the template. Otherwise the template is appended to the running
                    // document.
                    if (person == personList.First() || sendIndividually)
                    {
                        doc = new Document();
                        doc.LoadFromFile(templateFilePath);
                    }
                    else
                    {
                        // sheetRowCount stays aligned with the appended sheet only if each
                        // insertion of the template adds exactly one section.
                        doc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        sheetRowCount++;
                    }
                    //Do Replacements

                    doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkAssignments, true, true);
                    // Replace runs over the whole document, but earlier sheets no longer contain
                    // the placeholders, so only the newly added sheet changes. The two true flags
                    // make the match case-sensitive and whole-word.
                    doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    doc.Replace("<MEMBER_NAME>", JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false), true, true);
                    doc.Replace("<DATE_RANGE>", dateRange, true, true);
                    doc.Replace("<LOCAL>", JWSchedulerDataObject.CongregationLanguageUI.Local, true, true);
                    doc.Replace("<AWAY>", JWSchedulerDataObject.CongregationLanguageUI.Away, true, true);
                    doc.Replace("<OUTLINE>", JWSchedulerDataObject.CongregationLanguageUI.Outline, true, true);
                    doc.Replace("<CONGREGATION>", JWSchedulerDataObject.CongregationLanguageUI.Congregation, true, true);
                    doc.Replace("<CONTACT_DETAILS>", JWSchedulerDataObject.CongregationLanguageUI.ContactDetails, true, true);
                    doc.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);
                    doc.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                    // Stamps the time of printing, formatted with the configured date format.
                    doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    //Local Public Talks

                    oTable = doc.Sections[sheetRowCount].Tables[1] as Table;

                    // Local talks for this person and this congregation. The window starts one day
                    // before startMonth.Date and ends before one month after endMonth.Date; with
                    // March 1 and May 1 it covers the last day of February through May 31. The
                    // query is lazy and is run again on every Count() and foreach.
                    var assignmentList = JWSchedulerDataObject.AssignmentsList
                        .Where(x => x.Date.Date >= startMonth.Date.AddDays(-1).Date &&
                            x.Date.Date < endMonth.Date.AddMonths(1).Date &&
                            x.PersonID == person.PersonID &&
                            x.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID&&
                            x.Type == AssignmentTypes.LocalPublicTalk
                        )
                        .OrderBy(x => x.Date);

                    if (assignmentList.Count() > 0)
                    {
                        // Row 0 is the header, and row 1 is the empty data row that comes from the
                        // template.
                        int rowCount = 1;

                        foreach (var assignment in assignmentList)
                        {
                            var outlineResult = JWSchedulerDataObject.CongregationLanguageOutlines
                                .FirstOrDefault(x => x.Number == assignment.OutlineNumber);
                            var otherGroupResult = JWSchedulerDataObject.OtherGroupsList
                                .FirstOrDefault(x => x.ID == assignment.LanguageGroupID);

                            // The first assignment writes into the template's existing data row.
                            // Each later one adds a row and a paragraph to it.
                            if (rowCount == 1)
                            {
                                // The stored Saturday date is turned into the actual weekend
                                // meeting date, using the language group found for the assignment,
                                // which may be null.
                                oTable.Rows[rowCount].Cells[0].Paragraphs[0].Text = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, otherGroupResult,null).ToString(JWSchedulerDataObject.Settings.DateFormat);

                                if (outlineResult != null)
                                {
                                    oTable.Rows[rowCount].Cells[1].Paragraphs[0].Text = outlineResult.DisplayName;
                                }
                            }
                            else
                            {
                                // Copies the last row's format and appends the row. rowCount then
                                // indexes the new row only while the template table starts with a
                                // header plus one data row.
                                oTable.AddRow(true);

                                Paragraph DateCell = oTable.Rows[rowCount].Cells[0].AddParagraph();

                                DateCell.Text = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, otherGroupResult,null).ToString(JWSchedulerDataObject.Settings.DateFormat);

                                if (outlineResult != null)
                                {
                                    oTable.Rows[rowCount].Cells[1].AddParagraph().Text = outlineResult.DisplayName;
                                }
                            }

                            rowCount++;
                        }

                        // With rows present the "none" marker is cleared. Otherwise the localized
                        // "None" text takes its place.
                        doc.Replace("<LOCAL_NONE>", "", true, true);
                    }
                    else
                    {
                        doc.Replace("<LOCAL_NONE>", JWSchedulerDataObject.CongregationLanguageUI.None, true, true);
                    }

                    //Public Talks Out a Away
                    oTable2 = doc.Sections[sheetRowCount].Tables[2] as Table;

                    // Away talks filter on person, date window and type only, not on the speaker's
                    // congregation ID.
                    var assignmentAwayList = JWSchedulerDataObject.AssignmentsList
                        .Where(x => x.PersonID == person.PersonID &&
                            x.Date.Date >= startMonth.Date.AddDays(-1).Date &&
                            x.Date.Date < endMonth.Date.AddMonths(1).Date &&
                            x.Type == AssignmentTypes.AwayPublicTalk)
                        .OrderBy(x => x.Date);

                    if (assignmentAwayList.Count() > 0)
                    {
                        int rowCount2 = 1;

                        foreach (var assignment in assignmentAwayList)
                        {
                            var outlineResult = JWSchedulerDataObject.CongregationLanguageOutlines
                                .FirstOrDefault(x => x.Number == assignment.OutlineNumber);
                            var congregationResult = JWSchedulerDataObject.PublicSpeakerCongregationsList
                                .FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);

                            // The fifth column collects the congregation's notes first, then the
                            // assignment's notes.
                            string speakerCongregationMeetingDate = "";
                            string outlineName = "";
                            string speakerCongregationName = "";
                            string speakerName = "";
                            string speakerPhone = "";

                            if (outlineResult != null)
                            {
                                outlineName = outlineResult.DisplayName;
                            }

                            if (congregationResult != null)
                            {
                                // The meeting date is worked out from the visiting congregation's
                                // own meeting schedule rather than the local one.
                                var visitingCongregationMeetingDate = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, null, congregationResult);
                                speakerCongregationMeetingDate = visitingCongregationMeetingDate.ToString(JWSchedulerDataObject.Settings.DateFormat);
                                // The congregation name, then the weekday in the congregation's
                                // culture plus the meeting time on a new line.
                                speakerCongregationName = congregationResult.Name + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(visitingCongregationMeetingDate.DayOfWeek) + " " + visitingCongregationMeetingDate.ToString(JWSchedulerDataObject.Settings.TimeFormat);
                                speakerName = congregationResult.PTCFirstName + " " + congregationResult.PTCLastName + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Phone + ": " + congregationResult.PTCPhone + " " + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Email + ": " + congregationResult.PTCEmail;
                                speakerPhone += congregationResult.Notes;
                            }
                            else
                            {
                                // Without a matching congregation, the date is converted with
                                // neither a group nor a congregation, and the name falls back to
                                // the one typed on the assignment.
                                speakerCongregationMeetingDate = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, null, congregationResult)
                                    .ToString(JWSchedulerDataObject.Settings.DateFormat)
                                    ;
                                speakerCongregationName = assignment.VisitingCongregationName;
                            }

                            // A line break is added only when something is already in the column,
                            // so the cell never starts with an empty line.
                            if (!string.IsNullOrWhiteSpace(assignment.Notes))
                            {
                                if (string.IsNullOrWhiteSpace(speakerPhone))
                                {
                                    speakerPhone += assignment.Notes;
                                }
                                else
                                {
                                    speakerPhone += Environment.NewLine + assignment.Notes;
                                }
                            }

                            // The same first-row and added-row pattern as the local table, across
                            // five cells.
                            if (rowCount2 == 1)
                            {
                                oTable2.Rows[rowCount2].Cells[0].Paragraphs[0].Text = speakerCongregationMeetingDate;
                                oTable2.Rows[rowCount2].Cells[1].Paragraphs[0].Text = outlineName;
                                oTable2.Rows[rowCount2].Cells[2].Paragraphs[0].Text = speakerCongregationName;
                                oTable2.Rows[rowCount2].Cells[3].Paragraphs[0].Text = speakerName;
                                oTable2.Rows[rowCount2].Cells[4].Paragraphs[0].Text = speakerPhone;
                            }
                            else
                            {
                                oTable2.AddRow(true);

                                oTable2.Rows[rowCount2].Cells[0].AddParagraph().Text = speakerCongregationMeetingDate;
                                oTable2.Rows[rowCount2].Cells[1].AddParagraph().Text = outlineName;
                                oTable2.Rows[rowCount2].Cells[2].AddParagraph().Text = speakerCongregationName;
                                oTable2.Rows[rowCount2].Cells[3].AddParagraph().Text = speakerName;
                                oTable2.Rows[rowCount2].Cells[4].AddParagraph().Text = speakerPhone;
                            }
                            rowCount2++;
                        }

                        doc.Replace("<AWAY_NONE>", "", true, true);
                    }
                    else
                    {
                        doc.Replace("<AWAY_NONE>", JWSchedulerDataObject.CongregationLanguageUI.None, true, true);
                    }

                    // Empty tables are removed after their "none" text is set. Table 2 is removed
                    // before table 1, so index 1 still points to the local table.
                    if (assignmentAwayList.Count() <= 0)
                    {
                        doc.Sections[sheetRowCount].Tables.RemoveAt(2);
                    }
                    if (assignmentList.Count() <= 0)
                    {
                        doc.Sections[sheetRowCount].Tables.RemoveAt(1);
                    }

                    if (sendIndividually)
                    {
                        // The path is built from the person's ID and display name plus the
                        // localized label, with the extension for the chosen format.
                        outputFile = ProgramConstants.ATTACHMENTS_FOLDER + person.ID + "_" + person.DisplayName + " " + JWSchedulerDataObject.CongregationLanguageUI.PublicTalks + HelperMethods.GetAttachmentExtension(fileFormat);

                        if (fileFormat == ReportFileFormats.Word)
                        {
                            doc.SaveToFile(outputFile, FileFormat.Docx);
                        }
                        else if (fileFormat == ReportFileFormats.PDF)
                        {
                            doc.SaveToFile(outputFile, FileFormat.PDF);
                        }
                        else if (fileFormat == ReportFileFormats.XPS)
                        {
                            doc.SaveToFile(outputFile, FileFormat.XPS);
                        }
                        else if (fileFormat == ReportFileFormats.Image)
                        {
                            // Only the first page is saved as an image in individual mode.
                            doc.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                        }

                        // Closed after each person, because the next person starts a new document.
                        doc.Close();
                    }
                }

                // The combined document holds one section per person and is saved once after the
                // loop.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        doc.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        doc.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        doc.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        // All pages are rendered and merged into a single image before saving.
                        HelperMethods.CombinePageImages(doc.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
                    }

                    doc.Close();
                }

                return (true, personsWithPart);
            }
            catch (Exception e)
            {
                // The exception is handed to the shared handler, and the method reports failure
                // along with the keys gathered so far.
                HelperMethods.HandlePrintingException(e, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }
    }
}
