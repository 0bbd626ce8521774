/*
 * Builds a per-person schedule report in Word, PDF, XPS or PNG from a template. SaveSchedule walks
 * the persons sorted by reversed full name and asks GetAssignmentsAndDuties for each person's
 * dated lines, drawn from the shared data object's meeting parts, assignments and duties. It
 * writes those lines into a copy of the template, and SaveDocument writes the file. Either one
 * combined file is built with a section per person, or a separate file per person goes to the
 * attachments folder. Progress is reported through the data object's WaitingProgressPercent as
 * each person is reached.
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

namespace JW_Scheduler.ReportPrinters.Persons
{
    /// <summary>
    /// Every assignment and duty of each person between the first day of the start month and the last day of the end month:
    /// Life and Ministry Meeting parts, public talks given here and away, weekend and field service assignments, and the
    /// duties given to the person, to his field service group or to another group he belongs to. One template section per
    /// person with any; its table (Tables[1], row 1 as the model row) holds the date and the assignment.
    /// </summary>
    internal class AllAssignmentsAndDutiesByPersonPrinter
    {
        /// <summary>
        /// Shared program data: the lists read here, the congregation-language texts, the settings,
        /// and the progress value set during printing.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public AllAssignmentsAndDutiesByPersonPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <returns>Saved, and the IDs (congregation-person) of the persons printed, to send each his own file</returns>
        public (bool, List<string>) SaveSchedule(List<Person> persons, Month startDate, Month endDate, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            // Each ID is added before that person's file is written, so the list names every
            // person reached with at least one line, even when a later step throws.
            List<string> personsWithPart = new List<string>();

            try
            {
                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // With an empty list this division gives positive infinity rather than an error,
                // and the loop never uses the value.
                double progressStep = 100.0 / persons.Count();

                DateTime fromDate = startDate.Date.Date;
                // Exclusive upper bound one month past the end month's date: for an end month of
                // May this is June 1, so May 31 is kept and June 1 is not.
                DateTime untilDate = endDate.Date.Date.AddMonths(1);
                string monthRangeString = HelperMethods.GetMonthRangeString(startDate, endDate, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                Document document = new Document();
                // Stays true until someone with lines is found; after the loop it tells the
                // combined report whether any section was written.
                bool firstPerson = true;
                // Index of the section holding the current person's table. It grows by one per
                // inserted template, so it points at the right table only while the template has a
                // single section.
                int sectionNumber = 0;

                foreach (Person person in persons.OrderBy(x => x.FullNameReverse))
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    List<(DateTime date, string text)> lines = GetAssignmentsAndDuties(person, fromDate, untilDate);
                    if (lines.Count == 0)
                    {
                        continue;
                    }

                    personsWithPart.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID.ToString());

                    // The first printed person, and every person when files are sent one by one,
                    // starts from a freshly loaded template at section 0.
                    if (firstPerson || sendIndividually)
                    {
                        document = new Document();
                        document.LoadFromFile(templateFilePath);
                        sectionNumber = 0;
                        firstPerson = false;
                    }
                    else
                    {
                        // Each later person of a combined report appends another copy of the
                        // template as a new section.
                        document.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        sectionNumber++;
                    }

                    // Replace works on the whole document, but earlier sections already had their
                    // tags filled, so only the newly added copy changes; tags are matched
                    // case-sensitively and as whole words.
                    document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                    document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AllAssignmentsAndDutiesByPerson, true, true);
                    document.Replace("<PERSON_NAME>", JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat), true, true);
                    document.Replace("<DATE_RANGE>", monthRangeString, true, true);
                    document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                    document.Replace("<ASSIGNMENTS>", JWSchedulerDataObject.CongregationLanguageUI.Assignments, true, true);
                    document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                    Table table = document.Sections[sectionNumber].Tables[1] as Table;

                    int row = 1;
                    // OrderBy is stable, so lines on the same date keep the order in which
                    // GetAssignmentsAndDuties produced them: meeting parts, then other
                    // assignments, then duties.
                    foreach (var line in lines.OrderBy(x => x.date))
                    {
                        string dateText = line.date.ToString(JWSchedulerDataObject.Settings.DateFormat, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                        // The first line goes into the template's model row. Each later line adds
                        // a row that copies the formatting and gets a new paragraph per cell, so
                        // the table ends with one row per line.
                        if (row == 1)
                        {
                            table.Rows[row].Cells[0].Paragraphs[0].Text = dateText;
                            table.Rows[row].Cells[1].Paragraphs[0].Text = line.text;
                        }
                        else
                        {
                            table.AddRow(true);
                            table.Rows[row].Cells[0].AddParagraph().AppendText(dateText);
                            table.Rows[row].Cells[1].AddParagraph().AppendText(line.text);
                        }

                        row++;
                    }

                    if (sendIndividually)
                    {
                        // The outputFile argument is overwritten here. Each file name is built
                        // from the person's ID, display name and the report name, cleaned for use
                        // as a file name, plus the extension for the chosen format.
                        outputFile = ProgramConstants.ATTACHMENTS_FOLDER + HelperMethods.CleanFileName(person.ID + "_" + person.DisplayName + " " + JWSchedulerDataObject.CongregationLanguageUI.AllAssignmentsAndDutiesByPerson) + HelperMethods.GetAttachmentExtension(fileFormat);
                        SaveDocument(document, outputFile, fileFormat);
                        // Each person's document is closed after its own save, and the next person
                        // with lines loads a new one.
                        document.Close();
                    }
                }

                if (!sendIndividually)
                {
                    // Still true only when no person had lines, because every printed person
                    // clears it.
                    if (firstPerson)
                    {
                        // nobody has an assignment in the period: the empty template
                        document.LoadFromFile(templateFilePath);
                        // The tags are filled as for a person but with an empty person name, and
                        // the table keeps its model row untouched.
                        document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.AllAssignmentsAndDutiesByPerson, true, true);
                        document.Replace("<PERSON_NAME>", "", true, true);
                        document.Replace("<DATE_RANGE>", monthRangeString, true, true);
                        document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                        document.Replace("<ASSIGNMENTS>", JWSchedulerDataObject.CongregationLanguageUI.Assignments, true, true);
                        document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                    }

                    // A combined report is saved once, after every person's section is in place.
                    SaveDocument(document, outputFile, fileFormat);
                    document.Close();
                }

                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                // Any failure while loading, filling or saving goes to the shared printing
                // handler, and the result is reported as not saved.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, personsWithPart);
            }
        }

        /// <summary>
        /// The person's assignments and duties whose week date lies from fromDate up to (not including) untilDate, each with
        /// the date it takes place (the meeting date for meeting parts) and its name in the congregation language.
        /// </summary>
        internal List<(DateTime date, string text)> GetAssignmentsAndDuties(Person person, DateTime fromDate, DateTime untilDate)
        {
            // Items are appended in three passes (meeting parts, other assignments, duties) and
            // left unsorted; the caller sorts them by date.
            List<(DateTime date, string text)> lines = new List<(DateTime date, string text)>();
            ProgramUI ui = JWSchedulerDataObject.CongregationLanguageUI;

            // Life and Ministry Meeting
            foreach (CLMAssignment cLMAssignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.PersonID == person.PersonID && x.Date.Date >= fromDate && x.Date.Date < untilDate))
            {
                // The part title stored for that week and language group comes first. When it is
                // blank, the part type's position in the UI list of part names gives the text, and
                // a type beyond that list gives an empty title.
                string title = JWSchedulerDataObject.GetCLMPartTitle(cLMAssignment.Date, cLMAssignment.PartType, cLMAssignment.LanguageGroupID);
                if (string.IsNullOrWhiteSpace(title))
                {
                    title = ui.PartTypes.ElementAtOrDefault((int)cLMAssignment.PartType) ?? "";
                }
                // Assistant parts end with the assistant label in brackets, so "Title" becomes
                // "Title (Assistant)".
                if (cLMAssignment.PartType.IsSchoolAssistant())
                {
                    title += " (" + ui.Assistant + ")";
                }

                // Entries are chosen by their stored Monday date but listed under the meeting
                // date. A Monday of March 30 with a Thursday meeting is listed as April 2, even
                // when untilDate is April 1.
                lines.Add((cLMAssignment.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject, null, cLMAssignment.LanguageGroupID), title));
            }

            // Public talks, weekend meeting and field service assignments
            foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Date.Date >= fromDate && x.Date.Date < untilDate))
            {
                // Both talk types are matched on the speaker field against person.ID and are
                // checked before the PersonID branch, so a talk is never picked up through
                // PersonID.
                if (assignment.Type == AssignmentTypes.LocalPublicTalk)
                {
                    if (assignment.SpeakerID == person.ID)
                    {
                        lines.Add((assignment.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject, null, null, assignment.LanguageGroupID),
                            JWSchedulerDataObject.GetAssignmentNameLanguage(assignment.Type, null, assignment.LanguageGroupID) + GetOutlineText(assignment)));
                    }
                }
                else if (assignment.Type == AssignmentTypes.AwayPublicTalk)
                {
                    if (assignment.SpeakerID == person.ID)
                    {
                        // An away talk is dated by the receiving congregation's weekend meeting
                        // time when that congregation is found; otherwise the stored date is kept.
                        PublicSpeakerCongregation congregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.OutgoingTalkCongregationID);
                        DateTime date = congregation != null
                            ? assignment.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject, null, congregation)
                            : assignment.Date;
                        // The text reads as the talk name, the outline suffix such as ": #12
                        // Title", then " - " and the congregation name.
                        lines.Add((date, JWSchedulerDataObject.GetAssignmentNameLanguage(assignment.Type) + GetOutlineText(assignment)
                            + " - " + JWSchedulerDataObject.GetPublicSpeakerCongregationName(assignment.OutgoingTalkCongregationID, assignment)));
                    }
                }
                else if (assignment.PersonID == person.PersonID)
                {
                    // Weekend assignments move from the Saturday date to the meeting date, field
                    // service ones keep their own date, and any other type held by the person is
                    // left out.
                    if (assignment.Type.IsAssignmentPublicTalkOrWeekend())
                    {
                        lines.Add((assignment.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject, null, null, assignment.LanguageGroupID),
                            JWSchedulerDataObject.GetAssignmentNameLanguage(assignment.Type, null, assignment.LanguageGroupID)));
                    }
                    else if (HelperMethods.IsAssignmentFieldService(assignment.Type))
                    {
                        lines.Add((assignment.Date, JWSchedulerDataObject.GetAssignmentNameLanguage(assignment.Type)));
                    }
                }
            }

            // Duties: the person's own, his field service group's and those of the other groups he is in
            foreach (Duty duty in JWSchedulerDataObject.DutiesList.Where(x => x.Date.Date >= fromDate && x.Date.Date < untilDate))
            {
                // A duty counts when it is assigned to the person directly, to his field service
                // group, or to another group whose member list holds his ID.
                bool personDuty = duty.AssignTo == ScheduleAssignToTypes.Person && duty.UserID == person.PersonID;
                // A person whose FieldServiceGroupID is 0 or less never matches a group duty.
                bool groupDuty = duty.AssignTo == ScheduleAssignToTypes.FieldServiceGroup && person.FieldServiceGroupID > 0 && duty.UserID == person.FieldServiceGroupID;
                bool otherGroupDuty = false;
                if (duty.AssignTo == ScheduleAssignToTypes.OtherGroup)
                {
                    OtherGroup otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == duty.UserID);
                    otherGroupDuty = otherGroup != null && otherGroup.PersonsInGroup.Contains(person.ID);
                }

                if (!personDuty && !groupDuty && !otherGroupDuty)
                {
                    continue;
                }

                // Only standard duties dated on a Monday or a Saturday are moved to the midweek or
                // weekend meeting time; every other duty keeps its stored date.
                DateTime date = duty.Date;
                if (duty.Type.IsStandardDuty())
                {
                    if (duty.Date.DayOfWeek == DayOfWeek.Monday)
                    {
                        date = duty.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject);
                    }
                    else if (duty.Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        date = duty.Date.SaturdayDateToCongregationWeekendMeetingDateTime(JWSchedulerDataObject);
                    }
                }

                string name = JWSchedulerDataObject.GetDutyNameCongregationLanguage(duty);
                // Group duties carry the group's name in brackets, which sets them apart from the
                // person's own duties.
                if (groupDuty || otherGroupDuty)
                {
                    name += " (" + JWSchedulerDataObject.GetDutyUserName(duty) + ")";
                }

                lines.Add((date, name));
            }

            return lines;
        }

        /// <summary>
        /// Outline suffix for a talk: number 12 with name "X" gives ": #12 X", no number with a
        /// name gives ": X", and neither gives an empty string.
        /// </summary>
        private string GetOutlineText(Assignment assignment)
        {
            if (assignment.OutlineNumber > 0)
            {
                return ": #" + assignment.OutlineNumber + " " + assignment.OutlineName;
            }

            return string.IsNullOrWhiteSpace(assignment.OutlineName) ? "" : ": " + assignment.OutlineName;
        }

        /// <summary>
        /// Writes the document in the chosen format. For Image, every page is rendered as a bitmap,
        /// the pages are combined into one picture, and the picture is saved as PNG. Any other
        /// value writes nothing.
        /// </summary>
        private static void SaveDocument(Document document, string outputFile, ReportFileFormats fileFormat)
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
                HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, ImageFormat.Png);
            }
        }
    }
}
