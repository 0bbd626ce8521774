/*
 * Fills a Word template with a summary of the talk exchange between the home congregation and one
 * chosen congregation, then saves it in the requested file format. SaveSchedule replaces
 * placeholder tokens with headings, optional addresses and meeting times, and two multi-line lists
 * built from assignments dated today or later. Incoming lists local talks by the exchange
 * congregation's speakers, and outgoing lists away talks given to it. When an assignment has no
 * outline text, the speaker's talks-can-give text is looked up by one of the two private helpers.
 */
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    internal class PublicSpeakersExchangeSummaryPrinter
    {
        /// <summary>
        /// Every name, language string, setting, assignment and lookup used by the report comes
        /// from this shared object.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PublicSpeakersExchangeSummaryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns false with an empty list when no congregation is given. Returns false after the
        /// printing handler runs when anything throws. The list can still hold the ID if saving
        /// throws after the ID has been added.
        /// </summary>
        public (bool result, List<string> sentCongregationIDsList) SaveSchedule(PublicSpeakerCongregation exchangeCongregation, bool showContactDetails, NameFormats nameFormat,
            string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            List<string> sentCongregationIDsList = new List<string>();

            try
            {
                if (exchangeCongregation == null)
                {
                    // The warning is a WPF window, so it is shown through the application
                    // dispatcher on the UI thread.
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        new CustomWarningInformationView("No Exchange Congregation Selected.") { Owner = Application.Current.MainWindow, DataContext = this }.ShowDialog();
                    }));

                    return (false, sentCongregationIDsList);
                }

                // Create a Document object 
                var document = new Document();

                // Load a Word template 
                document.LoadFromFile(templateFilePath);

                // The two true flags ask Spire.Doc for a case-sensitive, whole-word match of each
                // placeholder.
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeakersExchangeSummary, true, true);
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);

                // These stay empty when details are hidden, so the details placeholders are still
                // replaced and not left in the output.
                string myTimeDetails = "";
                string exchangeTimeDetails = "";
                if (showContactDetails)
                {
                    // The text is the address, then "Y: time" and "Y+1: time" lines for current
                    // year Y. The false argument is paired with this year's label and true with
                    // next year's.
                    myTimeDetails = JWSchedulerDataObject.Congregation.KingdomHallAddress + Environment.NewLine + DateTime.Now.Year + ": "
                        + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(JWSchedulerDataObject.Congregation.ID, false) + Environment.NewLine
                        + (DateTime.Now.Year + 1) + ": " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(JWSchedulerDataObject.Congregation.ID, true);

                    exchangeTimeDetails = exchangeCongregation.KingdomHallAddress + Environment.NewLine + DateTime.Now.Year + ": "
                        + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(exchangeCongregation.ID, false) + Environment.NewLine
                        + (DateTime.Now.Year + 1) + ": " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(exchangeCongregation.ID, true);
                }

                document.Replace("<MY_CONGREGATION>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<MY_CONGREGATION_DETAILS>", myTimeDetails, true, true);

                document.Replace("<EXCHANGE_CONGREGATION>", exchangeCongregation.Name, true, true);
                document.Replace("<EXCHANGE_CONGREGATION_DETAILS>", exchangeTimeDetails, true, true);

                // Example: with congregations A and B, this yields "B to A" for incoming and "A to
                // B" for outgoing, using the language's own "to" word and space character.
                document.Replace("<INCOMING_HEADING>", exchangeCongregation.Name + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.To.ToLower() + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<OUTGOING_HEADING>", JWSchedulerDataObject.Congregation.Name + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.To.ToLower() + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + exchangeCongregation.Name, true, true);

                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + $" {DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat)}", true, true);

                // Incoming
                List<Assignment> incomingAssignments = JWSchedulerDataObject.AssignmentsList.Where(x => 
                x.Type == AssignmentTypes.LocalPublicTalk && x.PublicSpeakerCongregationID == exchangeCongregation.ID && x.Date.Date >= DateTime.Now.Date).OrderBy(x => x.Date).ToList();

                // The incoming list holds local public talks whose speaker congregation is the
                // exchange congregation, ordered by date. It stays empty when there are none,
                // which clears its placeholder.
                string incomingSpeakers = "";
                foreach (Assignment assignment in incomingAssignments)
                {
                    // The flag is true only for assignments in a later calendar year than now, so
                    // next year's meeting time is shown for them.
                    incomingSpeakers += JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(JWSchedulerDataObject.Congregation.ID, (assignment.Date.Year > DateTime.Now.Year)) + ", ";

                    incomingSpeakers += HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject).ToString(JWSchedulerDataObject.Settings.DateFormat)
                        + ": " + JWSchedulerDataObject.GetPublicSpeakerName(assignment.SpeakerID, nameFormat, null);

                    string talkOutline = JWSchedulerDataObject.GetPublicTalkOutlineText(DateTime.MinValue, assignment, true, true);
                    // Each entry reads "time, date: name (outline)". When the outline text is
                    // blank it reads "(TalksCanGive label: talks)" instead.
                    if (!string.IsNullOrWhiteSpace(talkOutline) )
                    {
                        incomingSpeakers += " (" + talkOutline + ")";
                    }
                    else
                    {
                        incomingSpeakers += " (" + JWSchedulerDataObject.CongregationLanguageUI.TalksCanGive
                        + ": " + GetPublicSpeakerTalksCanGive(assignment.SpeakerID) + ")";
                    }

                    // A newline separates entries, so the final entry has no trailing line break.
                    if (assignment!= incomingAssignments.Last())
                    {
                        incomingSpeakers += Environment.NewLine;
                    }
                }
                
                document.Replace("<INCOMING_SPEAKERS>", incomingSpeakers, true, true);


                // Outgoing
                List<Assignment> outgoingAssignments = JWSchedulerDataObject.AssignmentsList.Where(x =>
                                    x.Type == AssignmentTypes.AwayPublicTalk && x.OutgoingTalkCongregationID == exchangeCongregation.ID && x.Date.Date >= DateTime.Now.Date).OrderBy(x => x.Date).ToList();

                // The outgoing list holds away talks sent to the exchange congregation, dated
                // today or later.
                string outgoingSpeakers = "";
                foreach (Assignment assignment in outgoingAssignments)
                {
                    // The exchange congregation's meeting time and date are used here, because the
                    // talk is given there.
                    outgoingSpeakers += JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(exchangeCongregation.ID, (assignment.Date.Year > DateTime.Now.Year)) + ", ";

                    outgoingSpeakers += HelperMethods.SaturdayDateToCongregationWeekendMeetingDateTime(assignment.Date, JWSchedulerDataObject, null, exchangeCongregation).ToString(JWSchedulerDataObject.Settings.DateFormat)
                        + ": " + JWSchedulerDataObject.GetPersonName(0, nameFormat, assignment.SpeakerID);

                    string talkOutline = JWSchedulerDataObject.GetPublicTalkOutlineText(DateTime.MinValue, assignment, true, true);
                    if (!string.IsNullOrWhiteSpace(talkOutline))
                    {
                        outgoingSpeakers += " (" + talkOutline + ")";
                    }
                    else
                    {
                        // Outgoing speakers are home persons, so the fallback looks them up by
                        // PersonID, not SpeakerID.
                        outgoingSpeakers += " (" + JWSchedulerDataObject.CongregationLanguageUI.TalksCanGive
                        + ": " + GetPersonTalksCanGive(assignment.PersonID) + ")";
                    }

                    if (assignment != outgoingAssignments.Last())
                    {
                        outgoingSpeakers += Environment.NewLine;
                    }
                }
                
                document.Replace("<OUTGOING_SPEAKERS>", outgoingSpeakers, true, true);

                // The ID is reported only when the exchange coordinator has both a first name and
                // an email.
                if(!string.IsNullOrWhiteSpace(exchangeCongregation.PTCFirstName) && !string.IsNullOrWhiteSpace(exchangeCongregation.PTCEmail))
                {
                    sentCongregationIDsList.Add(exchangeCongregation.ID);
                }

                // Any format value not matched below writes no file.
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
                    // Page index 0 is rendered, so only the first page is written as a PNG.
                    var images = document.SaveToImages(0, ImageType.Bitmap);

                    images.Save(outputFile, ImageFormat.Png);
                }

                document.Close();

                return (true, sentCongregationIDsList);
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return (false, sentCongregationIDsList);
            }
        }

        /// <summary>
        /// Returns an empty string when no home person has this ID, so the entry then reads "label:
        /// ".
        /// </summary>
        private string GetPersonTalksCanGive(int personID)
        {
            Person person = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == personID);

            if (person == null)
            {
                return "";
            }
            else
            {
                return person.PublicTalksCanGive;
            }
        }

        /// <summary>
        /// Searches the public speakers list by string ID and returns an empty string when nothing
        /// matches.
        /// </summary>
        private string GetPublicSpeakerTalksCanGive(string publicSpeakerID)
        {
            Person person = JWSchedulerDataObject.PublicSpeakersList.FirstOrDefault(x => x.ID == publicSpeakerID);

            if (person == null)
            {
                return "";
            }
            else
            {
                return person.PublicTalksCanGive;
            }
        }
    }
}
