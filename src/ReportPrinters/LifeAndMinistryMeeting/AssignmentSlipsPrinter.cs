/*
 * Builds midweek meeting assignment slips by filling a Word template through Spire.Doc, then saves
 * them as Word, PDF, XPS or PNG, either as one combined document or as separate files in the
 * attachments folder. SaveSchedule walks the selected weeks and finds each week's schedule for the
 * chosen language group. It works out the meeting date, then fills one slip per assigned
 * non-student part and then per student or assistant part, depending on the slip option. Slip
 * placeholders carry a number for the slip's position on the page. ReplaceLabelText fills the
 * fixed labels of each fresh template copy, and AddHallCheckBoxes writes hall glyphs in a
 * Wingdings style. The fields share the current document, that style and the collected persons
 * between these methods during one SaveSchedule call.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using Spire.Doc.Interface;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.LifeAndMinistryMeeting
{
    /// <summary>
    /// Keeps per-call state in fields, so one instance should not run two SaveSchedule calls at the
    /// same time.
    /// </summary>
    internal class AssignmentSlipsPrinter
    {
        #region Variables

        /// <summary>
        /// Source of all schedules, assignments, persons, settings, UI texts and progress reporting
        /// used while printing.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        /// <summary>
        /// Document being filled. It is replaced by a fresh load for the first slip and for every
        /// slip sent individually, and otherwise grows by appending template copies.
        /// </summary>
        private Document templateDocument;

        /// <summary>
        /// Wingdings paragraph style used for the hall glyphs. It belongs to the document it was
        /// created for, so it is rebuilt and added each time a new document is loaded.
        /// </summary>
        private ParagraphStyle tickStyle;

        /// <summary>
        /// Collects "congregationID-personID" keys, one per printed slip, so a person with two
        /// parts appears twice. It is reset at the start of each SaveSchedule call.
        /// </summary>
        private List<string> personsWithParts;

        /// <summary>
        /// Language group whose schedules, assignments, texts and culture drive this print run.
        /// </summary>
        private OtherGroup LanguageGroup;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Only stores the shared data object; no document work happens until SaveSchedule is
        /// called.
        /// </summary>
        public AssignmentSlipsPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns (true, persons) when every slip was written, or (false, null) after an exception
        /// inside the try block has been passed to HandlePrintingException. When sendIndividually
        /// is set, outputFile is overwritten per file with a path in the attachments folder, and
        /// the final combined save is skipped.
        /// </summary>
        public (bool success, List<string> persons) SaveSchedule(OtherGroup selectedLanguageGroup, List<Week> weeks, SlipOptions selectedSlipOption, bool showContactDetails, bool sendIndividually, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            personsWithParts = new List<string>();

            // A null selection falls back to the first midweek language group in the data object.
            LanguageGroup = selectedLanguageGroup ?? JWSchedulerDataObject.LanguageGroupsMidweekMeeting.FirstOrDefault();

            var languageUI = JWSchedulerDataObject.CongregationLanguageUI;
            var cultureInfo = JWSchedulerDataObject.CongregationLanguageCultureInfo;

            // A group ID above zero switches labels and date formatting to the group's own
            // language. Otherwise the congregation's language is kept.
            if (LanguageGroup.ID > 0)
            {
                languageUI = LanguageGroup.LanguageUI;
                cultureInfo = LanguageGroup.LanguageCultureInfo;
            }

            try
            {
                // Loaded up front so that templateDocument already exists before any slip is
                // filled.
                templateDocument = new Document();

                templateDocument.LoadFromFile(templateFilePath);

                // Lazy pattern matching any text from "<" to the nearest ">". It is used to blank
                // out every placeholder still left in the document.
                var htmlTagRegex = new Regex("<.*?>");

                var templateUses2Pages = false;
                // A template path containing "_1" is treated as one slip per section, located
                // through the section's third table. Any other template is treated as a 2x2 grid
                // holding four slips per section.
                if (templateFilePath.Contains("_1"))
                {
                    templateUses2Pages = true;
                }

                // pageCounter indexes the section being filled, slipCounter counts all slips
                // written so far, and slipPositionCounter (1 to 4) picks the numbered placeholders
                // and grid cell.
                int pageCounter = 0;
                int slipCounter = 0;
                int slipPositionCounter = 1;

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress is split over all weeks passed in, but only selected weeks add to it.
                // For example, 4 weeks give 25 per selected week.
                var pgPercent = 100d / weeks.Count();

                foreach (var week in weeks.Where(x => x.IsSelected).ToList())
                {
                    JWSchedulerDataObject.WaitingProgressPercent = JWSchedulerDataObject.WaitingProgressPercent + pgPercent;

                    // Weeks without a schedule for this language group produce no slips, but still
                    // advance the progress.
                    var schedule = JWSchedulerDataObject.CLMSchedulesList.FirstOrDefault(x => x.Date.Date == week.Date.Date && x.LanguageGroupID == LanguageGroup.ID);

                    if (schedule is not null)
                    {
                        // Turns the schedule's Monday date into the group's midweek meeting date.
                        // The event checks below can then replace that date.
                        var date = schedule.Date.MondayDateToCongregationMidweekMeetingDateTime(JWSchedulerDataObject, LanguageGroup);

                        var congregationEvent = JWSchedulerDataObject.GetEventThisMidweek(schedule.Date, LanguageGroup.ID);
                        if (congregationEvent is not null)
                        {
                            // A circuit overseer week prints the day after the schedule date. A
                            // meeting-day change prints its start date, but only when that date is
                            // set.
                            if (congregationEvent.Type == EventTypes.CircuitOverseer)
                            {
                                date = schedule.Date.AddDays(1);
                            }
                            else if (congregationEvent.Type == EventTypes.MeetingDayChange)
                            {
                                if (congregationEvent.StartDate.HasValue)
                                {
                                    date = congregationEvent.StartDate.Value;
                                }
                            }
                        }

                        // Non-student parts are printed for the NonStudent and All options. Only
                        // assignments with a person (PersonID > 0) in this week and group are
                        // taken.
                        if (selectedSlipOption == SlipOptions.NonStudent || selectedSlipOption == SlipOptions.All)
                        {
                            foreach (var assignment in JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == week.Date.Date && x.PersonID > 0 && x.LanguageGroupID == LanguageGroup.ID && (x.PartType == PartTypes.None || x.PartType == PartTypes.OpeningPrayer || x.PartType == PartTypes.ClosingPrayer || x.PartType == PartTypes.TreasuresTalk || x.PartType == PartTypes.SpiritualGems || x.PartType == PartTypes.Living1 || x.PartType == PartTypes.Living2 || x.PartType == PartTypes.CBS || x.PartType == PartTypes.CBSReader)))
                            {
                                var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                                if (person is not null)
                                {
                                    // A person whose ID has no match in PersonsListHere gets no
                                    // slip and is not listed.
                                    personsWithParts.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID.ToString());

                                    // The first slip, or any slip sent on its own, starts from a
                                    // freshly loaded template. That template needs its own tick
                                    // style and labels, and the counters go back to position 1 on
                                    // section 0.
                                    if (sendIndividually || slipCounter == 0)
                                    {
                                        templateDocument = new Document();

                                        templateDocument.LoadFromFile(templateFilePath);

                                        tickStyle = new ParagraphStyle(templateDocument);

                                        tickStyle.Name = "tickStyle";

                                        tickStyle.CharacterFormat.FontName = "Wingdings";

                                        tickStyle.CharacterFormat.FontSize = 11;

                                        templateDocument.Styles.Add(tickStyle);

                                        ReplaceLabelText(templateDocument, languageUI);

                                        slipPositionCounter = 1;
                                        pageCounter = 0;
                                    }
                                    else
                                    {
                                        // When adding to the combined document, a new template
                                        // copy is appended for every slip on a two-page template,
                                        // and for every fourth slip on a grid template. For
                                        // example, slips 0 to 3 fill positions 1 to 4 of section
                                        // 0, and slip 4 appends section 1.
                                        if (templateUses2Pages || slipCounter % 4 == 0)
                                        {
                                            templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);

                                            // Labels are filled again because the appended copy
                                            // brings fresh label tags.
                                            ReplaceLabelText(templateDocument, languageUI);

                                            slipPositionCounter = 1;
                                        }
                                    }

                                    var name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                                    if (assignment.Online)
                                    {
                                        name = name + " (" + JWSchedulerDataObject.ProgramUI.Online + ")";
                                    }

                                    // Spire's Replace changes every matching occurrence in the
                                    // whole document. Earlier copies are safe only because their
                                    // leftover tags were stripped when their page was completed.
                                    templateDocument.Replace("<NAME_TEXT" + slipPositionCounter.ToString() + ">", name, true, true);
                                    templateDocument.Replace("<DATE_TEXT" + slipPositionCounter.ToString() + ">", date.ToString(JWSchedulerDataObject.Settings.DateFormat, cultureInfo), true, true);

                                    var partTitle = JWSchedulerDataObject.GetCLMPartTitle(assignment.Date, assignment.PartType, assignment.LanguageGroupID);
                                    var partDescription = JWSchedulerDataObject.GetCLMPartDescription(assignment.Date, assignment.PartType, assignment.LanguageGroupID);

                                    templateDocument.Replace("<PART_NO_TEXT" + slipPositionCounter.ToString() + ">", partTitle, true, true);
                                    templateDocument.Replace("<ADDITIONAL_TEXT" + slipPositionCounter.ToString() + ">", partDescription, true, true);

                                    // Locates the hall table for this slip. On a two-page template
                                    // it is the third table of the current section. On a grid
                                    // template it is the third table inside the grid cell for this
                                    // position: 1 top-left, 2 top-right, 3 bottom-left, 4
                                    // bottom-right.
                                    ITable tableWithHalls;
                                    if (templateUses2Pages)
                                    {
                                        tableWithHalls = templateDocument.Sections[pageCounter].Tables[2];
                                    }
                                    else
                                    {
                                        if (slipPositionCounter == 1)
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[0].Cells[0].Tables[2];
                                        }
                                        else if (slipPositionCounter == 2)
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[0].Cells[1].Tables[2];
                                        }
                                        else if (slipPositionCounter == 3)
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[1].Cells[0].Tables[2];
                                        }
                                        else
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[1].Cells[1].Tables[2];
                                        }
                                    }

                                    // Hall rows are numbered from 1, matching assignment.School.
                                    AddHallCheckBoxes(tableWithHalls, assignment.School);

                                    // A page is complete at position 4, or after every slip on a
                                    // two-page template. Stripping the leftover tags here stops
                                    // the next slip's Replace calls from writing into placeholders
                                    // this page left unused.
                                    if (slipPositionCounter == 4 || templateUses2Pages)
                                    {
                                        templateDocument.Replace(htmlTagRegex, "");

                                        if (sendIndividually)
                                        {
                                            // The file name combines person ID, name, the
                                            // localized Assignment label and slipCounter, so two
                                            // slips for one person get different names. It is
                                            // cleaned before the extension is added.
                                            var attachmentFileName = HelperMethods.CleanFileName(person.ID + "_" + JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + " " + languageUI.Assignment + " " + slipCounter) + HelperMethods.GetAttachmentExtension(fileFormat);
                                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + attachmentFileName;

                                            if (fileFormat == ReportFileFormats.Word)
                                            {
                                                templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                                            }
                                            else if (fileFormat == ReportFileFormats.PDF)
                                            {
                                                templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                                            }
                                            else if (fileFormat == ReportFileFormats.XPS)
                                            {
                                                templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                                            }
                                            else if (fileFormat == ReportFileFormats.Image)
                                            {
                                                // Image output renders only the first page to a
                                                // bitmap and writes it as PNG.
                                                templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                            }

                                            templateDocument.Close();
                                        }

                                        // Moves to the next section, which is the one the next
                                        // appended template copy is expected to occupy.
                                        pageCounter++;
                                    }

                                    slipPositionCounter++;
                                    slipCounter++;
                                }
                            }
                        }

                        // Student-type slips print for every option except NonStudent.
                        if (selectedSlipOption != SlipOptions.NonStudent)
                        {
                            List<CLMAssignment> assignments;
                            // StudentAndAssistant and All take the Bible reading, the four student
                            // parts and their assistants. AssistantOnly takes just the assistants.
                            // Any other option takes the Bible reading and the student parts
                            // without assistants.
                            if (selectedSlipOption == SlipOptions.StudentAndAssistant || selectedSlipOption == SlipOptions.All)
                            {
                                assignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == week.Date.Date && x.PersonID > 0 && x.LanguageGroupID == LanguageGroup.ID && (x.PartType == PartTypes.BibleReading || x.PartType == PartTypes.Apply1 || x.PartType == PartTypes.Apply2 || x.PartType == PartTypes.Apply3 || x.PartType == PartTypes.Apply4 || x.PartType == PartTypes.Apply1Assistant || x.PartType == PartTypes.Apply2Assistant || x.PartType == PartTypes.Apply3Assistant || x.PartType == PartTypes.Apply4Assistant)).ToList();
                            }
                            else if (selectedSlipOption == SlipOptions.AssistantOnly)
                            {
                                assignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == week.Date.Date && x.PersonID > 0 && x.LanguageGroupID == LanguageGroup.ID && (x.PartType == PartTypes.Apply1Assistant || x.PartType == PartTypes.Apply2Assistant || x.PartType == PartTypes.Apply3Assistant || x.PartType == PartTypes.Apply4Assistant)).ToList();
                            }
                            else
                            {
                                assignments = JWSchedulerDataObject.CLMAssignmentsList.Where(x => x.Date.Date == week.Date.Date && x.PersonID > 0 && x.LanguageGroupID == LanguageGroup.ID && (x.PartType == PartTypes.BibleReading || x.PartType == PartTypes.Apply1 || x.PartType == PartTypes.Apply2 || x.PartType == PartTypes.Apply3 || x.PartType == PartTypes.Apply4)).ToList();
                            }
                            foreach (var assignment in assignments)
                            {
                                var person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                                if (person is not null)
                                {
                                    personsWithParts.Add(JWSchedulerDataObject.Congregation.ID + "-" + person.PersonID.ToString());

                                    // The result is passed to NeedsSchoolAssistant below to decide
                                    // whether this part carries an assistant line.
                                    var needsAssistant = HelperMethods.GetApplyPartType(assignment.PartType, assignment.Date, JWSchedulerDataObject.CLMSchedulesList.ToList());

                                    // Maps each student part to its assistant part and each
                                    // assistant part back to its student part, so the lookup below
                                    // finds the partner on this slip. The Bible reading and other
                                    // types keep Unknown.
                                    var assistantPartType = PartTypes.Unknown;
                                    if (assignment.PartType == PartTypes.Apply1)
                                    {
                                        assistantPartType = PartTypes.Apply1Assistant;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply2)
                                    {
                                        assistantPartType = PartTypes.Apply2Assistant;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply3)
                                    {
                                        assistantPartType = PartTypes.Apply3Assistant;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply4)
                                    {
                                        assistantPartType = PartTypes.Apply4Assistant;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply1Assistant)
                                    {
                                        assistantPartType = PartTypes.Apply1;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply2Assistant)
                                    {
                                        assistantPartType = PartTypes.Apply2;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply3Assistant)
                                    {
                                        assistantPartType = PartTypes.Apply3;
                                    }
                                    else if (assignment.PartType == PartTypes.Apply4Assistant)
                                    {
                                        assistantPartType = PartTypes.Apply4;
                                    }

                                    Person assistantPerson = null;

                                    // The partner must share date, school (hall) and language
                                    // group. The first match wins.
                                    var assistantAssignment = JWSchedulerDataObject.CLMAssignmentsList.FirstOrDefault(x => x.Date.Date == assignment.Date.Date && x.PartType == assistantPartType && x.School == assignment.School && x.LanguageGroupID == assignment.LanguageGroupID);
                                    if (assistantAssignment is not null)
                                    {
                                        assistantPerson = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == assistantAssignment.PersonID);
                                    }

                                    // Same document start or append logic as for non-student
                                    // slips, so the counters and sections stay in step across both
                                    // loops.
                                    if (sendIndividually || slipCounter == 0)
                                    {
                                        templateDocument = new Document();

                                        templateDocument.LoadFromFile(templateFilePath);

                                        tickStyle = new ParagraphStyle(templateDocument);

                                        tickStyle.Name = "tickStyle";

                                        tickStyle.CharacterFormat.FontName = "Wingdings";

                                        tickStyle.CharacterFormat.FontSize = 11;

                                        templateDocument.Styles.Add(tickStyle);

                                        ReplaceLabelText(templateDocument, languageUI);

                                        slipPositionCounter = 1;
                                        pageCounter = 0;
                                    }
                                    else
                                    {
                                        if (templateUses2Pages || slipCounter % 4 == 0)
                                        {
                                            templateDocument.InsertTextFromFile(templateFilePath, FileFormat.Docx);

                                            ReplaceLabelText(templateDocument, languageUI);

                                            slipPositionCounter = 1;
                                        }
                                    }

                                    // This loop never writes a name before branching: which person
                                    // goes into the NAME and ASSISTANT placeholders depends on the
                                    // branch below.
                                    templateDocument.Replace("<DATE_TEXT" + slipPositionCounter.ToString() + ">", date.ToString(JWSchedulerDataObject.Settings.DateFormat, cultureInfo), true, true);

                                    var partTitle = JWSchedulerDataObject.GetCLMPartTitle(assignment.Date, assignment.PartType, assignment.LanguageGroupID);
                                    var partDescription = JWSchedulerDataObject.GetCLMPartDescription(assignment.Date, assignment.PartType, assignment.LanguageGroupID);

                                    templateDocument.Replace("<PART_NO_TEXT" + slipPositionCounter.ToString() + ">", partTitle, true, true);

                                    var assistantLabel = partDescription;
                                    // Parts dated before 2024 that are assistant parts get the
                                    // localized assistant label on a line above the description.
                                    // From 2024 on, the description is used alone.
                                    if (assignment.Date >= new System.DateTime(2024, 1, 1))
                                    {
                                        assistantLabel = partDescription;
                                    }
                                    else
                                    {
                                        if (HelperMethods.IsSchoolAssistant(assignment.PartType))
                                        {
                                            assistantLabel = languageUI.AssistantCLM + System.Environment.NewLine + partDescription;
                                        }
                                    }

                                    templateDocument.Replace("<ADDITIONAL_TEXT" + slipPositionCounter.ToString() + ">", assistantLabel, true, true);

                                    ITable tableWithHalls;
                                    if (templateUses2Pages)
                                    {
                                        tableWithHalls = templateDocument.Sections[pageCounter].Tables[2];
                                    }
                                    else
                                    {
                                        if (slipPositionCounter == 1)
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[0].Cells[0].Tables[2];
                                        }
                                        else if (slipPositionCounter == 2)
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[0].Cells[1].Tables[2];
                                        }
                                        else if (slipPositionCounter == 3)
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[1].Cells[0].Tables[2];
                                        }
                                        else
                                        {
                                            tableWithHalls = templateDocument.Sections[pageCounter].Tables[0].Rows[1].Cells[1].Tables[2];
                                        }
                                    }

                                    AddHallCheckBoxes(tableWithHalls, assignment.School);

                                    // This test runs first, so an assignment only reaches the
                                    // IsSchoolAssistant branch when it is false.
                                    if (HelperMethods.NeedsSchoolAssistant(needsAssistant))
                                    {
                                        var name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                                        if (assignment.Online)
                                        {
                                            name = name + " (" + JWSchedulerDataObject.ProgramUI.Online + ")";
                                        }

                                        // The asterisk is added only when both student and
                                        // assistant slips are printed. It marks whose slip this
                                        // is.
                                        if (selectedSlipOption == SlipOptions.StudentAndAssistant || selectedSlipOption == SlipOptions.All)
                                        {
                                            // for uniform, students need to be denoted in the slip so a * is added to their name
                                            name += "  *";
                                        }

                                        templateDocument.Replace("<NAME_TEXT" + slipPositionCounter.ToString() + ">", name, true, true);

                                        // With no partner found, ASSISTANT_TEXT stays in place
                                        // until the page's tags are stripped.
                                        if (assistantPerson is not null)
                                        {
                                            var assistantName = JWSchedulerDataObject.GetPersonName(assistantPerson.PersonID, nameFormat);
                                            // Contact details prefer the mobile phone over the
                                            // home phone, then add the email. The result looks
                                            // like "Name (phone email)".
                                            if (showContactDetails)
                                            {
                                                if (!string.IsNullOrWhiteSpace(assistantPerson.PhoneMobile))
                                                {
                                                    assistantName += " (" + assistantPerson.PhoneMobile;
                                                }
                                                else if (!string.IsNullOrWhiteSpace(assistantPerson.PhoneHome))
                                                {
                                                    assistantName += " (" + assistantPerson.PhoneHome;
                                                }

                                                if (!string.IsNullOrWhiteSpace(assistantPerson.Email))
                                                {
                                                    assistantName += " " + assistantPerson.Email;
                                                }

                                                assistantName += ")";
                                            }

                                            // The online suffix follows the partner's own
                                            // assignment, not this one.
                                            if (assistantAssignment.Online)
                                            {
                                                assistantName = assistantName + " (" + JWSchedulerDataObject.ProgramUI.Online + ")";
                                            }

                                            templateDocument.Replace("<ASSISTANT_TEXT" + slipPositionCounter.ToString() + ">", assistantName, true, true);
                                        }
                                    }
                                    else if (HelperMethods.IsSchoolAssistant(assignment.PartType))
                                    {
                                        // On an assistant's slip, the partner appears in the name
                                        // field, with contact details when requested.
                                        if (assistantPerson is not null)
                                        {
                                            var assistantName = JWSchedulerDataObject.GetPersonName(assistantPerson.PersonID, nameFormat);
                                            if (showContactDetails)
                                            {
                                                if (!string.IsNullOrWhiteSpace(assistantPerson.PhoneMobile))
                                                {
                                                    assistantName += " (" + assistantPerson.PhoneMobile;
                                                }
                                                else if (!string.IsNullOrWhiteSpace(assistantPerson.PhoneHome))
                                                {
                                                    assistantName += " (" + assistantPerson.PhoneHome;
                                                }

                                                if (!string.IsNullOrWhiteSpace(assistantPerson.Email))
                                                {
                                                    assistantName += " " + assistantPerson.Email;
                                                }

                                                assistantName += ")";
                                            }

                                            templateDocument.Replace("<NAME_TEXT" + slipPositionCounter.ToString() + ">", assistantName, true, true);
                                        }

                                        // The slip's own person is marked with the asterisk and
                                        // written into the assistant field.
                                        var studentName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + "  *";
                                        if (assignment.Online)
                                        {
                                            studentName = studentName + " (" + JWSchedulerDataObject.ProgramUI.Online + ")";
                                        }

                                        templateDocument.Replace("<ASSISTANT_TEXT" + slipPositionCounter.ToString() + ">", studentName, true, true);
                                    }
                                    else
                                    {
                                        // Parts without an assistant, such as the Bible reading,
                                        // get only the person's name.
                                        var name = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat);
                                        if (assignment.Online)
                                        {
                                            name = name + " (" + JWSchedulerDataObject.ProgramUI.Online + ")";
                                        }

                                        templateDocument.Replace("<NAME_TEXT" + slipPositionCounter.ToString() + ">", name, true, true);
                                    }

                                    if (slipPositionCounter == 4 || templateUses2Pages)
                                    {
                                        templateDocument.Replace(htmlTagRegex, "");

                                        if (sendIndividually)
                                        {
                                            // Student file names also carry the part date as
                                            // yyyyMMdd, in addition to the fields used for
                                            // non-student slips.
                                            var attachmentFileName = HelperMethods.CleanFileName(person.ID + "_" + assignment.Date.ToString("yyyyMMdd") + "_" + JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat) + " " + languageUI.Assignment + " " + slipCounter) + HelperMethods.GetAttachmentExtension(fileFormat);
                                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + attachmentFileName;

                                            if (fileFormat == ReportFileFormats.Word)
                                            {
                                                templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                                            }
                                            else if (fileFormat == ReportFileFormats.PDF)
                                            {
                                                templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                                            }
                                            else if (fileFormat == ReportFileFormats.XPS)
                                            {
                                                templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                                            }
                                            else if (fileFormat == ReportFileFormats.Image)
                                            {
                                                templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                                            }

                                            templateDocument.Close();
                                        }

                                        pageCounter++;
                                    }

                                    slipPositionCounter++;
                                    slipCounter++;
                                }
                            }
                        }
                    }
                }

                // On a grid template the last page may be partly filled, so any unused slip
                // placeholders are blanked. Two-page templates were already stripped after every
                // slip.
                if (templateDocument != null && !templateUses2Pages)
                {
                    templateDocument.Replace(htmlTagRegex, "");
                }

                // The combined document is saved once, after all weeks. For images, every page is
                // rendered and joined into one PNG by CombinePageImages.
                if (!sendIndividually)
                {
                    if (fileFormat == ReportFileFormats.Word)
                    {
                        templateDocument.SaveToFile(outputFile, FileFormat.Docx);
                    }
                    else if (fileFormat == ReportFileFormats.PDF)
                    {
                        templateDocument.SaveToFile(outputFile, FileFormat.PDF);
                    }
                    else if (fileFormat == ReportFileFormats.XPS)
                    {
                        templateDocument.SaveToFile(outputFile, FileFormat.XPS);
                    }
                    else if (fileFormat == ReportFileFormats.Image)
                    {
                        HelperMethods.CombinePageImages(templateDocument.SaveToImages(Spire.Doc.Documents.ImageType.Bitmap)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }

                return (true, personsWithParts);
            }
            catch (System.Exception ex)
            {
                // Any failure while loading, filling or saving ends the whole run. Files already
                // written individually are left in place.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, null);
            }
        }


        /// <summary>
        /// Fills the fixed, language-specific labels of the template. It must run after each load
        /// or append, because every copy brings its own label tags. A null languageUI leaves the
        /// labels as tags, to be blanked later by the regex strip.
        /// </summary>
        private void ReplaceLabelText(Document templateDocument, ProgramUI languageUI)
        {
            if (languageUI is not null)
            {
                // The two-line heading is written only when both lines have text. Otherwise its
                // tag stays until stripped.
                if (!string.IsNullOrWhiteSpace(languageUI.S89HeadingLine1) && !string.IsNullOrWhiteSpace(languageUI.S89HeadingLine2))
                {
                    templateDocument.Replace("<S-89_OUR_CHRISTIAN_LIFE_AND_MINISTRY_MEETING_ASSIGNMENT>", languageUI.S89HeadingLine1 + System.Environment.NewLine + languageUI.S89HeadingLine2, true, true);
                }

                templateDocument.Replace("<NAME>", languageUI.Name, true, true);

                templateDocument.Replace("<ASSISTANT>", languageUI.AssistantCLM, true, true);

                templateDocument.Replace("<DATE>", languageUI.Date, true, true);

                templateDocument.Replace("<PART_NO>", languageUI.PartNo, true, true);

                templateDocument.Replace("<ASSIGNMENT>", languageUI.Assignment, true, true);

                templateDocument.Replace("<BIBLE_READING>", languageUI.BibleReading, true, true);

                templateDocument.Replace("<TO_BE_GIVEN_IN>", languageUI.ToBeGivenIn, true, true);

                templateDocument.Replace("<MAIN_HALL>", languageUI.MainHall, true, true);

                templateDocument.Replace("<AUXILIARY_CLASSROOM_1>", languageUI.AuxiliaryClassroom1, true, true);

                templateDocument.Replace("<AUXILIARY_CLASSROOM_2>", languageUI.AuxiliaryClassroom2, true, true);

                templateDocument.Replace("<S-89_NOTE_TO_STUDENT>", languageUI.S89NoteToStudent, true, true);

                templateDocument.Replace("<S-89_NOTE_TO_STUDENT_TEXT>", languageUI.S89NoteToStudentText2024, true, true);

                // The form code and form date are fixed text, whatever the language.
                templateDocument.Replace("<S-89>", "S-89", true, true);

                templateDocument.Replace("<FORM_DATE>", "11/23", true, true);
            }
        }


        /// <summary>
        /// Writes one glyph into the first cell of each of the first three table rows. The row
        /// equal to schoolNumber minus one gets the selected glyph and the rest get the other
        /// glyph. For example, school 2 marks row 1. School 0 or above 3 marks no row. The table
        /// needs at least three rows.
        /// </summary>
        private void AddHallCheckBoxes(ITable table, int schoolNumber)
        {
            string icon;
            for (int rowIndex = 0; rowIndex <= 2; rowIndex++)
            {
                if (rowIndex + 1 == schoolNumber)
                {
                    icon = "þ";
                }
                else
                {
                    icon = "¨";
                }

                // The glyph is appended to the cell's first paragraph, so any existing text in
                // that cell stays in front of it.
                table[rowIndex, 0].Paragraphs[0].AppendText(icon);

                // Depends on tickStyle having been added to the document that owns this table.
                // SaveSchedule does this on every fresh load.
                table[rowIndex, 0].Paragraphs[0].ApplyStyle(tickStyle.Name);
            }
        }


        /// <summary>
        /// Returns the same glyph that AddHallCheckBoxes writes for the selected hall row.
        /// </summary>
        private string GetOnlineIcon()
        {
            return "þ";
        }

        #endregion Methods
    }
}
