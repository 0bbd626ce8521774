/*
 * Builds the visiting-speaker invitations report from a Word template, covering every other
 * congregation that has local public talk assignments in the chosen month range. For each such
 * congregation it fills the template's header placeholders, then clones the template's second
 * table once per assignment and fills it with the date, speaker, outline, meeting, coordinator and
 * hospitality details. The output is one file per congregation in the attachments folder, or one
 * combined document that gets a fresh copy of the template appended for each congregation. The
 * method reports progress through the shared data object's WaitingProgressPercent and returns
 * whether anything was produced, plus the IDs of congregations that have coordinator contact
 * details.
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

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    /// <summary>
    /// Stateless apart from the shared data object, so one instance can run SaveSchedule
    /// repeatedly.
    /// </summary>
    internal class VisitingSpeakerInvitationsPrinter
    {
        /// <summary>
        /// Source of every list, language string, setting and congregation detail used by the
        /// report; the progress percentage is also written back here while the report is built.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        public VisitingSpeakerInvitationsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// The date window runs from the start of startMonth up to, but not including, the month
        /// after endMonth, so endMonth counts in full. outputFile is used only when
        /// sendIndividually is false; in individual mode it is overwritten with a generated
        /// attachment path for each congregation. The returned list is filled only in individual
        /// mode.
        /// </summary>
        public (bool AttachmentsReady, List<string> CongregationIDsToEmail) SaveSchedule(Month startMonth,
                                                                                          Month endMonth,
                                                                                          bool includeOnlineMeetingDetails,
                                                                                          bool includeOtherSpeakers,
                                                                                          bool sendIndividually,
                                                                                          NameFormats nameFormat,
                                                                                          string templateFilePath,
                                                                                          string outputFile,
                                                                                          ReportFileFormats fileFormat)
        {
            bool attachmentsReady = false;
            List<string> congregationIDsToEmail = new List<string>();

            // Left empty when online details are off; the row that shows it is then removed from
            // each table, so the empty value never appears.
            string meetingDetails = "";
            if (includeOnlineMeetingDetails)
            {
                meetingDetails = JWSchedulerDataObject.Congregation.OnlineMeetingsSoftware + ": " + JWSchedulerDataObject.Congregation.OnlineMeetingID + ", "
                                 + JWSchedulerDataObject.CongregationLanguageUI.Password + ": " + JWSchedulerDataObject.Congregation.OnlineMeetingPassword;
            }

            // Builds the coordinator's contact line as the formatted name followed by home phone,
            // mobile and email, each prefixed by its language abbreviation and skipped when blank.
            // The abbreviation is joined to the value with nothing between them, so any spacing
            // must come from the language string. The line stays empty if the coordinator ID
            // matches no person.
            string ptcName = "";
            Person ptcPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID);
            if (ptcPerson != null)
            {
                ptcName = JWSchedulerDataObject.GetPersonName(ptcPerson.PersonID, nameFormat, "");
                if (!string.IsNullOrWhiteSpace(ptcPerson.PhoneHome))
                {
                    ptcName += " " + JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + ptcPerson.PhoneHome;
                }
                if (!string.IsNullOrWhiteSpace(ptcPerson.PhoneMobile))
                {
                    ptcName += " " + JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + ptcPerson.PhoneMobile;
                }
                if (!string.IsNullOrWhiteSpace(ptcPerson.Email))
                {
                    ptcName += " " + JWSchedulerDataObject.CongregationLanguageUI.EmailAbbreviation + ptcPerson.Email;
                }
            }

            // Same contact line for the first assistant coordinator; an empty result later removes
            // the assistant row from every table.
            string ptca1Name = "";
            Person ptca1Person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorAssistant1PersonID);
            if (ptca1Person != null)
            {
                ptca1Name = JWSchedulerDataObject.GetPersonName(ptca1Person.PersonID, nameFormat, "");
                if (!string.IsNullOrWhiteSpace(ptca1Person.PhoneHome))
                {
                    ptca1Name += " " + JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + ptca1Person.PhoneHome;
                }
                if (!string.IsNullOrWhiteSpace(ptca1Person.PhoneMobile))
                {
                    ptca1Name += " " + JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + ptca1Person.PhoneMobile;
                }
                if (!string.IsNullOrWhiteSpace(ptca1Person.Email))
                {
                    ptca1Name += " " + JWSchedulerDataObject.CongregationLanguageUI.EmailAbbreviation + ptca1Person.Email;
                }
            }

            try
            {
                // Placeholder only: it is replaced by a document loaded from the template as soon
                // as the first congregation with assignments is found.
                Document document = new Document();
                ParagraphStyle paragraphStyle = null;
                Table table = null;
                // Index of the section being filled. In combined mode every template insertion is
                // expected to add one section, so this is incremented once per appended copy to
                // point at the newest page.
                int currentSection = 0;

                // Every listed congregation except the user's own, sorted by name, so pages and
                // files come out alphabetically.
                List<PublicSpeakerCongregation> visitingSpeakerCongregations = JWSchedulerDataObject.PublicSpeakerCongregationsList.Where(x => x.ID != JWSchedulerDataObject.Congregation.ID).OrderBy(x => x.Name).ToList();
                // Assignments that have no congregation ID but do have a typed visiting
                // congregation name get pseudo-congregations with the ID "OTHER", one per distinct
                // name, appended after the sorted list. A typed name that equals an existing
                // congregation's name adds nothing.
                if (includeOtherSpeakers)
                {
                    // Check that there are assignments for speakers that are not in JWSchedulerDataObject.PublicSpeakerCongregationsList
                    foreach (Assignment assignment in JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.LocalPublicTalk &&
                                                                                                       string.IsNullOrWhiteSpace(x.PublicSpeakerCongregationID) &&
                                                                                                       !string.IsNullOrWhiteSpace(x.VisitingCongregationName) &&
                                                                                                       x.Date.Date >= startMonth.Date && x.Date.Date < endMonth.Date.AddMonths(1)).OrderBy(x => x.Date))
                    {
                        if (!visitingSpeakerCongregations.Any(x => x.Name == assignment.VisitingCongregationName))
                        {
                            visitingSpeakerCongregations.Add(new PublicSpeakerCongregation { ID = "OTHER", Name = assignment.VisitingCongregationName });
                        }
                    }
                }

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Progress step per congregation, for example 4 congregations give 25 each. It is
                // added at the start of each pass, so the total reaches 100 on the last one. With
                // an empty list the loop never runs, so the value is never applied.
                double increments = 100 / (double)visitingSpeakerCongregations.Count();
                bool firstPage = true;

                foreach (PublicSpeakerCongregation publicSpeakerCongregation in visitingSpeakerCongregations)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += increments;

                    List<Assignment> visitingSpeakerAssignments;

                    // Pseudo-congregations match assignments by their typed name, and real ones
                    // match by congregation ID. The lower bound is one day before the first day of
                    // startMonth, so an assignment stored under the preceding day's date is still
                    // included.
                    if (publicSpeakerCongregation.ID == "OTHER")
                    {
                        visitingSpeakerAssignments = JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.LocalPublicTalk &&
                                                                                                                      x.VisitingCongregationName == publicSpeakerCongregation.Name &&
                                                                                                                      x.Date.Date >= startMonth.Date.AddDays(-1) && x.Date.Date < endMonth.Date.AddMonths(1)).OrderBy(x => x.Date).ToList();
                    }
                    else
                    {
                        visitingSpeakerAssignments = JWSchedulerDataObject.AssignmentsList.Where(x => x.Type == AssignmentTypes.LocalPublicTalk &&
                                                                                                                      x.PublicSpeakerCongregationID == publicSpeakerCongregation.ID &&
                                                                                                                      x.Date.Date >= startMonth.Date.AddDays(-1) && x.Date.Date < endMonth.Date.AddMonths(1)).OrderBy(x => x.Date).ToList();
                    }

                    // Congregations with no assignments in range are skipped entirely and get no
                    // page or file.
                    if (visitingSpeakerAssignments.Count() > 0)
                    {
                        // Once set, this stays true for the rest of the run, so a single
                        // congregation with assignments makes the whole call succeed.
                        attachmentsReady = true;

                        // A fresh document is loaded for every congregation in individual mode,
                        // but only for the first page in combined mode. Tables[1] is the
                        // template's second table, which serves as the pattern cloned for each
                        // assignment. The 6-point "FontStyle" style is registered so the spacer
                        // paragraphs between cloned tables stay small.
                        if (firstPage || sendIndividually)
                        {
                            // Create a new document and use it as the base for creating the pages
                            document = new Document();
                            document.LoadFromFile(templateFilePath);

                            table = document.Sections[currentSection].Tables[1] as Table;

                            paragraphStyle = new ParagraphStyle(document);
                            paragraphStyle = new ParagraphStyle(document);
                            paragraphStyle.Name = "FontStyle";
                            paragraphStyle.CharacterFormat.FontSize = 6F;
                            document.Styles.Add(paragraphStyle);
                            firstPage = false;
                        }
                        else
                        {
                            // Continue to add more pages to the document
                            document.InsertTextFromFile(templateFilePath, Spire.Doc.FileFormat.Docx);
                            // Appends another copy of the template to the combined document. Its
                            // placeholders are filled by the document-wide replacements below.
                            currentSection += 1;
                        }

                        // Replace strings in that copy
                        string monthsDisplayed = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                        // These replacements run over the whole document with case-sensitive,
                        // whole-word matching. In combined mode the earlier pages have already
                        // lost their placeholders, so only the newly appended copy is affected.
                        document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                        document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.VisitingSpeakerInvitations, true, true);
                        document.Replace("<VISITING_CONGREGATION>", publicSpeakerCongregation.Name, true, true);
                        document.Replace("<DATE_RANGE>", monthsDisplayed, true, true);
                        // Stamps the time of generation, formatted with the user's date format
                        // setting.
                        document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                        foreach (Assignment assignment in visitingSpeakerAssignments)
                        {
                            // Each assignment adds a small spacer paragraph followed by a cloned
                            // table at the end of the current section, so the tables appear in
                            // date order after the base table.
                            Paragraph lineBreakParagraph = document.Sections[currentSection].AddParagraph();
                            lineBreakParagraph.ApplyStyle(paragraphStyle.Name);

                            Table newTable = table.Clone();
                            document.Sections[currentSection].Tables.Add(newTable);

                            // These fill the label cells in the congregation's language, while the
                            // later replacements fill the value cells.
                            newTable.Replace("<OUTLINE>", JWSchedulerDataObject.CongregationLanguageUI.Outline, true, true);
                            newTable.Replace("<MEETING_TIME>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeetingTime, true, true);
                            newTable.Replace("<KH_ADDRESS>", JWSchedulerDataObject.CongregationLanguageUI.KingdomHallAddress, true, true);
                            newTable.Replace("<ONLINE_MEETING_DETAILS>", JWSchedulerDataObject.CongregationLanguageUI.OnlineMeetings, true, true);
                            newTable.Replace("<PTC>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkCoordinator, true, true);
                            newTable.Replace("<ASSISTANT>", JWSchedulerDataObject.CongregationLanguageUI.Assistant, true, true);
                            newTable.Replace("<HOSPITALITY>", JWSchedulerDataObject.CongregationLanguageUI.Hospitality, true, true);

                            // Listed speakers are named only when the person is registered as a
                            // public speaker for the assignment's congregation. The user's own
                            // congregation uses the general person name, and other congregations
                            // use the public speaker name looked up by SpeakerID. When PersonID is
                            // 0 the typed visiting speaker name is used. A listed PersonID with no
                            // matching speaker leaves the name blank.
                            string speakerName = "";
                            if (assignment.PersonID != 0)
                            {
                                if (JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.CongregationID == assignment.PublicSpeakerCongregationID && x.PersonID == assignment.PersonID) != null)
                                {
                                    if (assignment.PublicSpeakerCongregationID == JWSchedulerDataObject.Congregation.ID)
                                    {
                                        speakerName = JWSchedulerDataObject.GetPersonName(assignment.PersonID, nameFormat, "");
                                    }
                                    else
                                    {
                                        speakerName = JWSchedulerDataObject.GetPublicSpeakerName(assignment.SpeakerID, nameFormat, assignment);
                                    }
                                }
                            }
                            else if (assignment.VisitingSpeakerName != null)
                            {
                                speakerName = assignment.VisitingSpeakerName;
                            }

                            // A nonzero outline number is looked up in the congregation language's
                            // outline list, and if no outline has that number the title stays
                            // blank. A zero number falls back to the typed outline name.
                            string outlineName = "";
                            if (assignment.OutlineNumber != 0)
                            {
                                Outline outline = JWSchedulerDataObject.CongregationLanguageOutlines.FirstOrDefault(x => x.Number == assignment.OutlineNumber);
                                if (outline != null)
                                {
                                    outlineName = outline.DisplayName;
                                }
                            }
                            else if (assignment.OutlineName != null)
                            {
                                outlineName = assignment.OutlineName;
                            }

                            // Uses the first hospitality duty on the same stored date as the talk.
                            // Depending on AssignTo, UserID refers either to a person or to a
                            // field service group, and the group's name is shown in the second
                            // case.
                            string hospitalityAssignee = "";
                            Duty hospitalityAssignment = JWSchedulerDataObject.DutiesList.FirstOrDefault(x => x.Type == DutyTypes.Hospitality && x.Date.Date == assignment.Date.Date);
                            if (hospitalityAssignment != null)
                            {
                                if (hospitalityAssignment.AssignTo == ScheduleAssignToTypes.Person)
                                {
                                    Person hospitalityPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == hospitalityAssignment.UserID);
                                    if (hospitalityPerson != null)
                                    {
                                        hospitalityAssignee = JWSchedulerDataObject.GetPersonName(hospitalityPerson.PersonID, nameFormat, "");
                                    }
                                }
                                else
                                {
                                    FieldServiceGroup hospitalityFSG = JWSchedulerDataObject.FieldServiceGroupsList.FirstOrDefault(x => x.ID == hospitalityAssignment.UserID);
                                    if (hospitalityFSG != null)
                                    {
                                        hospitalityAssignee = hospitalityFSG.Name;
                                    }
                                }
                            }

                            // Assignment dates are stored as the Saturday of the week. This
                            // converts that date to the actual weekend meeting date and time,
                            // which are shown as the day name in the congregation's culture plus
                            // the configured time format.
                            DateTime assignmentDateTime = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject);
                            newTable.Replace("<DATE>", assignmentDateTime.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                            newTable.Replace("<PUBLIC_SPEAKER_MEMBER>", speakerName, true, true);
                            newTable.Replace("<OUTLINE_TITLE>", outlineName, true, true);
                            newTable.Replace("<MEETING_TIME_VALUE>", JWSchedulerDataObject.CongregationLanguageCultureInfo.DateTimeFormat.GetDayName(assignmentDateTime.DayOfWeek) + " " + assignmentDateTime.ToString(JWSchedulerDataObject.Settings.TimeFormat), true, true);
                            newTable.Replace("<KH_ADDRESS_VALUE>", JWSchedulerDataObject.Congregation.KingdomHallAddress, true, true);
                            newTable.Replace("<ONLINE_MEETING_DETAILS_VALUE>", meetingDetails, true, true);
                            newTable.Replace("<PTC_MEMBER>", ptcName, true, true);
                            newTable.Replace("<ASSISTANT_MEMBER>", ptca1Name, true, true);
                            newTable.Replace("<HOSPITALITY_MEMBER>", hospitalityAssignee, true, true);

                            // Remove any spare fields
                            if (string.IsNullOrWhiteSpace(hospitalityAssignee))
                            {
                                newTable.Rows.RemoveAt(7);
                            }
                            if (string.IsNullOrWhiteSpace(ptca1Name))
                            {
                                newTable.Rows.RemoveAt(6);
                            }
                            if (!includeOnlineMeetingDetails)
                            {
                                newTable.Rows.RemoveAt(4);
                            }
                        }

                        // Remove the base table when page is complete
                        document.Sections[currentSection].Tables.RemoveAt(1);

                        // attachmentsReady has already been set for this congregation at this
                        // point, so this branch runs for every congregation with assignments in
                        // individual mode.
                        if (sendIndividually && attachmentsReady)
                        {
                            // A congregation is queued for email only when its coordinator's first
                            // name and email are both present; its file is saved either way.
                            if (!string.IsNullOrWhiteSpace(publicSpeakerCongregation.PTCFirstName) && !string.IsNullOrWhiteSpace(publicSpeakerCongregation.PTCEmail))
                            {
                                congregationIDsToEmail.Add(publicSpeakerCongregation.ID);
                            }

                            // Save the file
                            outputFile = ProgramConstants.ATTACHMENTS_FOLDER + publicSpeakerCongregation.ID + "_" + monthsDisplayed + " " + JWSchedulerDataObject.Congregation.Name + " " + JWSchedulerDataObject.CongregationLanguageUI.VisitingSpeakerInvitations + HelperMethods.GetAttachmentExtension(fileFormat);
                            // The file path built above combines the attachments folder, the
                            // congregation ID, the month range, the own congregation name and the
                            // report title, plus the extension for the chosen format. In image
                            // mode only page 0 is rendered to a PNG.
                            if (fileFormat == ReportFileFormats.Word)
                            {
                                document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                            }
                            else if (fileFormat == ReportFileFormats.PDF)
                            {
                                document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                            }
                            else if (fileFormat == ReportFileFormats.XPS)
                            {
                                document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                            }
                            else if (fileFormat == ReportFileFormats.Image)
                            {
                                document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                            }
                            // Closing the document here is safe because the next congregation in
                            // individual mode loads a new one.
                            document.Close();
                        }
                    }
                }

                // In combined mode nothing is written when outputFile is blank, but the document
                // is still closed.
                if (!sendIndividually && attachmentsReady)
                {
                    // Save the final complete file
                    if (!string.IsNullOrWhiteSpace(outputFile))
                    {
                        if (fileFormat == ReportFileFormats.Word)
                        {
                            document.SaveToFile(outputFile, Spire.Doc.FileFormat.Docx);
                        }
                        else if (fileFormat == ReportFileFormats.PDF)
                        {
                            document.SaveToFile(outputFile, Spire.Doc.FileFormat.PDF);
                        }
                        else if (fileFormat == ReportFileFormats.XPS)
                        {
                            document.SaveToFile(outputFile, Spire.Doc.FileFormat.XPS);
                        }
                        else if (fileFormat == ReportFileFormats.Image)
                        {
                            // Every page is rendered to a bitmap, and the pages are merged into a
                            // single PNG, unlike the individual image files, which hold only the
                            // first page.
                            HelperMethods.CombinePageImages(document.SaveToImages(ImageType.Bitmap)).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                    document.Close();
                }

                // In combined mode the returned ID list is always empty, because IDs are added
                // only in individual mode.
                if (attachmentsReady) 
                {
                    return (true, congregationIDsToEmail);
                }
                else
                {
                    // The message is shown through the application dispatcher because this method
                    // may run off the UI thread. Invoke blocks until the modal dialog is closed,
                    // and only then does the method return false.
                    Application.Current.Dispatcher.Invoke((() =>
                    {
                        CustomErrorSmallView customMessageDialog = new CustomErrorSmallView("No Visiting Speakers during this Period", "")
                        {
                            Owner = Application.Current.MainWindow,
                            DataContext = this,
                        };
                        customMessageDialog.ShowDialog();
                    }));
                    return (false, congregationIDsToEmail);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing template, a template without a second table, or a
                // save error, goes to the shared printing error handler. The method then returns
                // false, even if some individual files were already saved and their IDs added to
                // the list.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return (false, congregationIDsToEmail);
            }
        }
    }
}
