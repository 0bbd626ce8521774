/*
 * Builds an upcoming public speakers report for a month range from a Word template and saves it in
 * the requested format. SaveSchedule fills the header placeholders and selects local public talk
 * assignments in the range, optionally only those by visiting speakers. It writes one table row
 * per assignment, in date order, with date, outline, speaker contact and the matching public talk
 * coordinator's contact. Home speakers take details from the persons list and the home
 * coordinator, and speakers from other listed congregations take them from the public speakers
 * list and that congregation's stored coordinator fields. The shared WaitingProgressPercent
 * advances per row, and a list of congregation-person keys is returned.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    internal class UpcomingPublicSpeakersPrinter
    {
        readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Replaced with a new list at the start of every SaveSchedule call, so a list returned
        /// earlier is not changed by later calls.
        /// </summary>
        List<string> personsWithPart;

        public UpcomingPublicSpeakersPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns false with an empty list when no assignment matches, and in that case no file is
        /// written. Also returns false, with whatever keys were collected, after an exception has
        /// been passed to the printing handler.
        /// </summary>
        public (bool succeeded, List<string> personsWithPartList) SaveSchedule(Month startMonth, Month endMonth, bool visitingOnly, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                personsWithPart = new List<string>();

                string monthRangeText = HelperMethods.GetMonthRangeString(startMonth, endMonth, JWSchedulerDataObject.CongregationLanguageCultureInfo);

                // Create a Document object 
                var document = new Document();

                // Load a Word template 
                document.LoadFromFile(templateFilePath);

                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.UpcomingPublicSpeakers, true, true);
                document.Replace("<DATE_RANGE>", monthRangeText, true, true);
                document.Replace("<DATE>", JWSchedulerDataObject.CongregationLanguageUI.Date, true, true);
                document.Replace("<OUTLINE>", JWSchedulerDataObject.CongregationLanguageUI.Outline, true, true);
                document.Replace("<PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeaker, true, true);
                document.Replace("<PTC>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkCoordinator, true, true);

                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.ShortDateFormat), true, true);

                // The second table of the first section holds the rows. Row 1 is an existing
                // template row filled first. rowCounter is the index the next appended row will
                // have.
                Table outlineTable = document.Sections[0].Tables[1] as Table;
                bool firstRow = true;
                int rowCounter = 2;

                // The range runs from the day before startMonth.Date, inclusive, up to one month
                // after endMonth.Date, exclusive. Example: if startMonth.Date is 1 March and
                // endMonth.Date is 1 April, the range is the last day of February through 30
                // April.
                IEnumerable<Assignment> assignmentsList = JWSchedulerDataObject.AssignmentsList.Where(
                    x => x.Type == AssignmentTypes.LocalPublicTalk && x.Date.Date >= startMonth.Date.AddDays(-1).Date && x.Date.Date < endMonth.Date.AddMonths(1).Date).ToList();

                if (visitingOnly)
                {
                    // Only assignments whose speaker congregation is the home one are dropped.
                    // Entries with another or no congregation ID remain.
                    assignmentsList = assignmentsList.Where(x=> x.PublicSpeakerCongregationID != JWSchedulerDataObject.Congregation.ID).ToList();
                }

                if (assignmentsList.Count() == 0)
                {
                    return (false, personsWithPart);
                }

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each row adds an equal share. With 8 assignments, each adds 12.5, and the total
                // reaches 100 after the last row.
                double percent = 100.0 / assignmentsList.Count();
                foreach (Assignment assignment in assignmentsList.OrderBy(x => x.Date).ToList())
                {
                    JWSchedulerDataObject.WaitingProgressPercent += percent;
                    string outlineName = "";
                    string speaker = "";
                    string ptc = "";

                    // A non-zero outline number is resolved against the language's outline list
                    // and stays blank if it is not found. Only number 0 falls back to the stored
                    // outline name.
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

                    if (assignment.PersonID != 0)
                    {
                        // The speaker belongs to the home congregation, so the home persons list
                        // and the home coordinator are used.
                        if (JWSchedulerDataObject.Congregation.ID == assignment.PublicSpeakerCongregationID)
                        {
                            Person localPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == assignment.PersonID);
                            if (localPerson != null)
                            {
                                // The cell reads "name (congregation)", then a line of labelled
                                // home and mobile phones each followed by a space, then the email
                                // on its own line. Each part is present only when it is not blank.
                                speaker = JWSchedulerDataObject.GetPersonName(assignment.PersonID, nameFormat, "", false) + " (" + JWSchedulerDataObject.Congregation.Name + ")" + Environment.NewLine;
                                if (!string.IsNullOrWhiteSpace(localPerson.PhoneHome))
                                {
                                    speaker += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + localPerson.PhoneHome + " ";
                                }

                                if (!string.IsNullOrWhiteSpace(localPerson.PhoneMobile))
                                {
                                    speaker += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + localPerson.PhoneMobile + " ";
                                }

                                if (!string.IsNullOrWhiteSpace(localPerson.Email))
                                {
                                    speaker += Environment.NewLine + localPerson.Email;
                                }
                            }

                            // The coordinator is looked up from the congregation's coordinator
                            // person ID on every row, and the PTC cell stays blank if that ID
                            // matches no person.
                            Person localPtc = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID);
                            if (localPtc != null)
                            {
                                ptc = JWSchedulerDataObject.GetPersonName(localPtc.PersonID, nameFormat, "", false) + Environment.NewLine;
                                if (!string.IsNullOrWhiteSpace(localPtc.PhoneHome))
                                {
                                    ptc += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + localPtc.PhoneHome + " ";
                                }

                                if (!string.IsNullOrWhiteSpace(localPtc.PhoneMobile))
                                {
                                    ptc += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + localPtc.PhoneMobile + " ";
                                }

                                if (!string.IsNullOrWhiteSpace(localPtc.Email))
                                {
                                    ptc += Environment.NewLine + localPtc.Email;
                                }
                            }
                        }
                        else
                        {
                            // If the speaker's congregation is not in the list, both the speaker
                            // cell and the PTC cell stay blank for this row.
                            PublicSpeakerCongregation thisCongregation = JWSchedulerDataObject.PublicSpeakerCongregationsList.FirstOrDefault(x => x.ID == assignment.PublicSpeakerCongregationID);
                            if (thisCongregation != null)
                            {
                                // The person must match on both PersonID and congregation, but the
                                // displayed name comes from GetPublicSpeakerName with SpeakerID.
                                Person localPerson = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.PersonID == assignment.PersonID && x.CongregationID == assignment.PublicSpeakerCongregationID);
                                if (localPerson != null)
                                {
                                    speaker = JWSchedulerDataObject.GetPublicSpeakerName(assignment.SpeakerID, nameFormat, assignment) + " (" + thisCongregation.Name + ")" + Environment.NewLine;
                                    if (!string.IsNullOrWhiteSpace(localPerson.PhoneHome))
                                    {
                                        speaker += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + localPerson.PhoneHome + " ";
                                    }

                                    if (!string.IsNullOrWhiteSpace(localPerson.PhoneMobile))
                                    {
                                        speaker += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + localPerson.PhoneMobile + " ";
                                    }

                                    if (!string.IsNullOrWhiteSpace(localPerson.Email))
                                    {
                                        speaker += Environment.NewLine + localPerson.Email;
                                    }
                                }

                                // The coordinator name is built from the stored first and last
                                // name fields, and the stored phone is labelled with the mobile
                                // abbreviation.
                                ptc = thisCongregation.PTCFirstName + " " + thisCongregation.PTCLastName + Environment.NewLine;
                                if (!string.IsNullOrWhiteSpace(thisCongregation.PTCPhone))
                                {
                                    ptc += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + thisCongregation.PTCPhone + " ";
                                }

                                if (!string.IsNullOrWhiteSpace(thisCongregation.PTCEmail))
                                {
                                    ptc += Environment.NewLine + thisCongregation.PTCEmail;
                                }
                            }
                        }

                        // A "congregationID-personID" key, for example "X-42", is added whenever
                        // PersonID is non-zero, even if the lookups above found nothing. The same
                        // speaker appears once per assignment.
                        personsWithPart.Add(assignment.PublicSpeakerCongregationID + "-" + assignment.PersonID);
                    }
                    else if (!string.IsNullOrWhiteSpace(assignment.VisitingSpeakerName))
                    {
                        // Used only when no PersonID is set. These rows show the name and
                        // congregation only, with no contact or coordinator details, and add no
                        // key.
                        speaker = assignment.VisitingSpeakerName + " (" + assignment.VisitingCongregationName + ")";
                    }

                    // The language group may be null, and it is passed to the date helper either
                    // way.
                    OtherGroup otherGroup = JWSchedulerDataObject.OtherGroupsList.FirstOrDefault(x => x.ID == assignment.LanguageGroupID);

                    string date = HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, otherGroup).ToString(JWSchedulerDataObject.Settings.ShortDateFormat);

                    // The first assignment fills paragraph 0 of the template's existing row 1 in
                    // place, and the first row is never appended.
                    if (firstRow)
                    {
                        ((outlineTable.Rows[1]).Cells[0].Paragraphs[0]).Text = date;
                        ((outlineTable.Rows[1]).Cells[1].Paragraphs[0]).Text = outlineName;
                        ((outlineTable.Rows[1]).Cells[2].Paragraphs[0]).Text = speaker;
                        ((outlineTable.Rows[1]).Cells[3].Paragraphs[0]).Text = ptc;

                        firstRow = false;
                    }
                    else
                    {
                        // The true argument asks Spire.Doc to copy the format of the last row.
                        // Each new cell gets a fresh paragraph, and rowCounter then moves to the
                        // next index.
                        outlineTable.AddRow(true);
                        outlineTable.Rows[rowCounter].Height = 29;
                        ((outlineTable.Rows[rowCounter]).Cells[0].AddParagraph()).Text = date;
                        ((outlineTable.Rows[rowCounter]).Cells[1].AddParagraph()).Text = outlineName;
                        ((outlineTable.Rows[rowCounter]).Cells[2].AddParagraph()).Text = speaker;
                        ((outlineTable.Rows[rowCounter]).Cells[3].AddParagraph()).Text = ptc;
                        rowCounter++;
                    }
                }

                // Each supported format has its own branch; for any other value, no file is
                // written.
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
                    // Only page index 0 is rendered and saved as a PNG.
                    var images = document.SaveToImages(0, ImageType.Bitmap);

                    images.Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return (true, personsWithPart);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return (false, personsWithPart);
            }
        }
    }
}
