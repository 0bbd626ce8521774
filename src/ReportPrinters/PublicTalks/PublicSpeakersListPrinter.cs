/*
 * Builds a public-speakers report from a Word template, with one copy of the template section for
 * each congregation in the supplied list. Each copy is filled with that congregation's address,
 * circuit, meeting times, coordinator contacts and a table of speakers. SaveSchedule loads the
 * template once and fills the first section for the first congregation. For each later
 * congregation it appends another copy of the template and fills that copy, so placeholders can be
 * replaced document-wide. Progress is reported through the shared data object, and the finished
 * document is saved in the requested format.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    internal class PublicSpeakersListPrinter
    {
        /// <summary>
        /// Shared application state: supplies congregation data, person lists, localized labels,
        /// settings, name lookups and the progress value shown while printing.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public PublicSpeakersListPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document is saved, and false on a null or empty congregation list
        /// or when any step throws. includeLocalSpeakers widens the speaker selection for the home
        /// congregation and enables the local-only tag on names; nameFormat controls how speaker
        /// names are rendered.
        /// </summary>
        public bool SaveSchedule(List<PublicSpeakerCongregation> publicSpeakerCongregations, bool includeLocalSpeakers, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            if ((publicSpeakerCongregations?.Count ?? 0) <= 0) { return false; }

            try
            {
                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);

                #region Create print schedule            

                /* The Public Speaker prinout section of the Word document may occur multiple times. 
                We take the original (template) section and insert it between every congregation (repeat count equal to the number of congregations). */

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // Each congregation adds an equal share, e.g. 4 congregations give 25 per step;
                // the value reaches 100 when the last congregation starts, before the file is
                // saved.
                double percentMultiplier = 100d / publicSpeakerCongregations.Count();
                // Index of the section being filled; it rises by one for each appended template
                // copy, so the template must consist of a single section for this index to line up
                // with the copy just added.
                int sectionCount = 0;

                foreach (PublicSpeakerCongregation publicSpeakerCongregation in publicSpeakerCongregations)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += percentMultiplier;

                    // These four strings fill the congregation, meeting-time, PTC and COBE detail
                    // placeholders; the meeting times always take two lines, the current year with
                    // the lookup flag false and the next year with it true.
                    string congregationDetail = "";
                    string scheduleDetails = "";
                    string ptcDetail = "";
                    string cobeDetail = "";

                    // The home congregation is matched by ID; its details come from the
                    // congregation and schedule records rather than from its list entry, and its
                    // coordinators are looked up as persons, with no phone or email lines added.
                    if (publicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID)
                    {
                        //This congregation

                        // address and circuit
                        congregationDetail = JWSchedulerDataObject.Congregation.KingdomHallAddress + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Circuit + " " + JWSchedulerDataObject.GetCircuitName(JWSchedulerDataObject.CongregationSchedule.CircuitID);
                        // weekend meeting details
                        scheduleDetails = DateTime.Now.Year.ToString() + ": " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(JWSchedulerDataObject.Congregation.ID, false) + Environment.NewLine + (DateTime.Now.Year + 1).ToString() + ": " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(JWSchedulerDataObject.Congregation.ID, true);
                        // PTC details
                        ptcDetail = JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Congregation.PublicTalkCoordinatorPersonID, NameFormats.DisplayName, "", true) + Environment.NewLine;
                        // COBE details
                        cobeDetail = JWSchedulerDataObject.GetPersonName(JWSchedulerDataObject.Congregation.COBEPersonID, NameFormats.DisplayName, "", true) + Environment.NewLine;
                    }
                    else
                    {
                        //Other congregation

                        // address and circuit
                        congregationDetail = publicSpeakerCongregation.KingdomHallAddress + Environment.NewLine + JWSchedulerDataObject.CongregationLanguageUI.Circuit + " " + JWSchedulerDataObject.GetCircuitName(publicSpeakerCongregation.CircuitID);
                        // weekend meeting details
                        scheduleDetails = DateTime.Now.Year.ToString() + ": " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(publicSpeakerCongregation.ID, false) + Environment.NewLine + (DateTime.Now.Year + 1).ToString() + ": " + JWSchedulerDataObject.GetPublicSpeakerCongregationMeetingDayTime(publicSpeakerCongregation.ID, true);
                        // PTC details
                        ptcDetail = publicSpeakerCongregation.PTCFirstName + " " + publicSpeakerCongregation.PTCLastName + Environment.NewLine;
                        // Phone and email lines are added only when present, so a coordinator with
                        // neither shows just the name line; the phone is prefixed with the
                        // localized mobile abbreviation.
                        if (!string.IsNullOrWhiteSpace(publicSpeakerCongregation.PTCPhone)) { ptcDetail += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + publicSpeakerCongregation.PTCPhone + Environment.NewLine; }
                        if (!string.IsNullOrWhiteSpace(publicSpeakerCongregation.PTCEmail)) { ptcDetail += publicSpeakerCongregation.PTCEmail; }
                        // COBE details
                        cobeDetail = publicSpeakerCongregation.COBEFirstName + " " + publicSpeakerCongregation.COBELastName + Environment.NewLine;
                        if (!string.IsNullOrWhiteSpace(publicSpeakerCongregation.COBEPhone)) { cobeDetail += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + publicSpeakerCongregation.COBEPhone + Environment.NewLine; }
                        if (!string.IsNullOrWhiteSpace(publicSpeakerCongregation.COBEEmail)) { cobeDetail += publicSpeakerCongregation.COBEEmail; }
                    }

                    //We need to insert the original (template) section between the other created sections (all except the first one)
                    if (publicSpeakerCongregation != publicSpeakerCongregations.First())
                    {
                        // First() is compared by reference, so every congregation after the first
                        // gets a fresh copy of the template appended before its placeholders are
                        // replaced.
                        doc.InsertTextFromFile(templateFilePath, FileFormat.Docx);
                        sectionCount += 1; //for next time
                    }

                    //All other language labels relevant for the document sections
                    doc.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeakersList, true, true);
                    doc.Replace("<CONGREGATION_NAME>", publicSpeakerCongregation.Name, true, true);
                    doc.Replace("<WEEKEND_MEETING>", JWSchedulerDataObject.CongregationLanguageUI.WeekendMeeting, true, true);
                    doc.Replace("<PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.PublicSpeaker, true, true);
                    doc.Replace("<CONTACT_DETAILS>", JWSchedulerDataObject.CongregationLanguageUI.ContactDetails, true, true);
                    doc.Replace("<OUTLINES>", JWSchedulerDataObject.CongregationLanguageUI.Outlines, true, true);
                    doc.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);
                    // Footer text: printed-by label, program name and today's date in the user's
                    // configured date format.
                    doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedBy + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.ProgramName + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);
                    doc.Replace("<CONGREGATION>", publicSpeakerCongregation.Name, true, true);
                    doc.Replace("<CONGREGATION_DETAILS>", congregationDetail, true, true);
                    doc.Replace("<WEEKEND_MEETING_DETAILS>", scheduleDetails, true, true);
                    doc.Replace("<PTC>", JWSchedulerDataObject.CongregationLanguageUI.PublicTalkCoordinator, true, true);
                    doc.Replace("<PTC_DETAILS>", ptcDetail, true, true);
                    doc.Replace("<COBE>", JWSchedulerDataObject.CongregationLanguageUI.CoordinatorOfTheBodyOfElders, true, true);
                    doc.Replace("<COBE_DETAILS>", cobeDetail, true, true);

                    bool itIsTheFirstTableRow = true;
                    int tableRowIndexToInsert = 2;
                    // Speakers go into the third table of the current section; row 1 is the first
                    // data row, and further rows are appended after it from index 2.
                    Table table = doc.Sections[sectionCount].Tables[2] as Table;

                    // Set for the home congregation, whose speakers are local persons named
                    // through GetPersonName by PersonID; speakers of other congregations are named
                    // through GetPublicSpeakerName by ID.
                    bool useUnconditionally = false;
                    List<Person> peopleList;
                    if (publicSpeakerCongregation.ID == JWSchedulerDataObject.Congregation.ID)
                    {
                        //This congregation
                        useUnconditionally = true; //always include speakers from the congregation
                        // && binds tighter than ||, so a person qualifies when marked for away
                        // talks, or when marked for local talks and includeLocalSpeakers is set.
                        // Both branches sort higher Privilege values first, then by last name.
                        var fromQuery = from x in JWSchedulerDataObject.PersonsListHere
                                        where x.UseForPublicTalksAway || includeLocalSpeakers && x.UseForPublicTalksLocal
                                        orderby x.Privilege descending, x.LastName
                                        select x;
                        peopleList = fromQuery.ToList();
                    }
                    else
                    {
                        //Other congregation
                        var fromQuery1 = from x in JWSchedulerDataObject.PublicSpeakersList
                                         where x.CongregationID == publicSpeakerCongregation.ID
                                         orderby x.Privilege descending, x.LastName
                                         select x;
                        // Visiting speakers are those in the public-speaker list whose
                        // CongregationID matches; includeLocalSpeakers does not filter this
                        // branch.
                        peopleList = fromQuery1.ToList();
                    }
                    foreach (Person person in peopleList)
                    {
                        // Home phone and mobile share one line, each with its localized prefix,
                        // and the email follows on a new line; e.g. only a mobile and an email
                        // give the prefixed mobile, a line break, then the email, and with no data
                        // the cell is empty.
                        string contactDetails = "";
                        if (!string.IsNullOrWhiteSpace(person.PhoneHome)) { contactDetails += JWSchedulerDataObject.CongregationLanguageUI.HomePhoneAbbreviation + person.PhoneHome + " "; }
                        if (!string.IsNullOrWhiteSpace(person.PhoneMobile)) { contactDetails += JWSchedulerDataObject.CongregationLanguageUI.MobilePhoneAbbreviation + person.PhoneMobile;}
                        if (!string.IsNullOrWhiteSpace(person.Email)) { contactDetails += Environment.NewLine + person.Email; }

                        string personName = "";
                        if (useUnconditionally) { personName = JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false); }
                        else { personName = JWSchedulerDataObject.GetPublicSpeakerName(person.ID, nameFormat, null); }
                        // The role is shown in parentheses on a second line: the elder label when
                        // Privilege is E, otherwise the ministerial servant abbreviation.
                        personName += Environment.NewLine + "(" + (person.Privilege == Privilege.E ? JWSchedulerDataObject.CongregationLanguageUI.Elder : JWSchedulerDataObject.CongregationLanguageUI.MinisterialServantAbbreviation) + ")";
                        // The local-only tag marks speakers enabled only for local talks, and it
                        // can appear only when includeLocalSpeakers is true.
                        if (includeLocalSpeakers && !person.UseForPublicTalksAway && person.UseForPublicTalksLocal) { personName += " (" + JWSchedulerDataObject.CongregationLanguageUI.LocalOnly + ")"; } //a local speaker visiting from afar

                        // The first speaker overwrites the first paragraph of each cell in row 1
                        // of the template table; if a congregation has no speakers, row 1 keeps
                        // the template's own content.
                        if (itIsTheFirstTableRow)
                        {
                            table.Rows[1].Cells[0].Paragraphs[0].Text = personName;
                            table.Rows[1].Cells[1].Paragraphs[0].Text = contactDetails;
                            // Comma-separated talk numbers get a space after each comma, e.g.
                            // "12,45,101" becomes "12, 45, 101".
                            table.Rows[1].Cells[2].Paragraphs[0].Text = person.PublicTalksCanGive.Replace(",", ", ");
                            table.Rows[1].Cells[3].Paragraphs[0].Text = person.PublicNotes;
                            itIsTheFirstTableRow = false;
                        }
                        else
                        {
                            // Each later speaker gets a new row appended at the end;
                            // tableRowIndexToInsert starts at 2 and follows each appended row, and
                            // text goes into a newly added paragraph in each cell.
                            table.AddRow(true); // true - deep clone row including contents.
                            table.Rows[tableRowIndexToInsert].Cells[0].AddParagraph().Text = personName;
                            table.Rows[tableRowIndexToInsert].Cells[1].AddParagraph().Text = contactDetails;
                            table.Rows[tableRowIndexToInsert].Cells[2].AddParagraph().Text = person.PublicTalksCanGive.Replace(",", ", ");
                            table.Rows[tableRowIndexToInsert].Cells[3].AddParagraph().Text = person.PublicNotes; ;
                            tableRowIndexToInsert += 1;
                        }                   
                    }
                }

                // Only these four formats write a file; any other value saves nothing yet still
                // returns true. The image option renders every page as a bitmap and combines them
                // into a single PNG.
                if (fileFormat == ReportFileFormats.Word) { doc.SaveToFile(outputFile, FileFormat.Docx); }
                else if (fileFormat == ReportFileFormats.PDF) { doc.SaveToFile(outputFile, FileFormat.PDF); }
                else if (fileFormat == ReportFileFormats.XPS) { doc.SaveToFile(outputFile, FileFormat.XPS); }
                else if (fileFormat == ReportFileFormats.Image) { HelperMethods.CombinePageImages(doc.SaveToImages(Spire.Doc.Documents.ImageType.Bitmap)).Save(outputFile, ImageFormat.Png); }
                doc.Close();

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading, filling or saving is passed to the shared printing
                // error handler with the program UI, and the caller gets false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
