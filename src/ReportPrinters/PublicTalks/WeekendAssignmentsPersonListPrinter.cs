/*
 * Fills a Word template with the home congregation's weekend-meeting role lists: chairmen, local
 * and away public speakers, Watchtower readers and hospitality. After the heading labels are
 * replaced, each role is handled the same way. Active persons with the matching flag are
 * collected, their names are joined one per line into the list placeholder, and their number is
 * written into the count placeholder. The result is saved in the chosen format, and SaveSchedule
 * reports success as true or false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;

namespace JW_Scheduler.ReportPrinters.PublicTalks
{
    internal class WeekendAssignmentsPersonListPrinter
    {
        private readonly JWSchedulerDataObject JWSchedulerDataObject;

        public WeekendAssignmentsPersonListPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// The template is loaded and filled in a single pass of whole-document replacements,
        /// case-sensitive and whole-word; no sections are copied.
        /// </summary>
        public bool SaveSchedule(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                #region Create print schedule

                Document doc = new Document();
                doc.LoadFromFile(templateFilePath);
                doc.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                doc.Replace("<SCHEDULE_NAME>", JWSchedulerDataObject.CongregationLanguageUI.WeekendAssignmentsPersonList, true, true);
                doc.Replace("<CHAIRMAN>", JWSchedulerDataObject.CongregationLanguageUI.Chairman, true, true);
                doc.Replace("<LOCAL_PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.LocalPublicSpeaker, true, true);
                doc.Replace("<AWAY_PUBLIC_SPEAKER>", JWSchedulerDataObject.CongregationLanguageUI.AwayPublicSpeaker, true, true);
                // The reader heading comes from the schedule's CustomWatchtowerReader setting
                // rather than from the language labels used for the other headings.
                doc.Replace("<WT_READER>", JWSchedulerDataObject.CongregationSchedule.CustomWatchtowerReader, true, true);
                doc.Replace("<HOSPITALITY>", JWSchedulerDataObject.CongregationLanguageUI.Hospitality, true, true);
                doc.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                //Chairman
                string personNames = "";
                // Names keep PersonsListActive order and are joined with line breaks; the Last()
                // reference check keeps a break off the final name. E.g. three flagged persons
                // give three lines and a count of 3, and with nobody flagged the list is blank and
                // the count is 0.
                List<Person> peopleList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForWeekendChairman == true).ToList();
                foreach (Person person in peopleList)
                {
                    personNames += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                    if (person != peopleList.Last()) { personNames += Environment.NewLine; }
                }
                doc.Replace("<CHAIRMAN_LIST>", personNames, true, true);
                doc.Replace("<CHAIRMAN_COUNT>", peopleList.Count().ToString(), true, true);

                //Local Public Talk
                personNames = "";
                // Same pattern for persons flagged for local public talks; list and count
                // placeholders are replaced only after the loop finishes.
                peopleList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForPublicTalksLocal == true).ToList();
                foreach (Person person in peopleList)
                {
                    personNames += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                    if (person != peopleList.Last()) { personNames += Environment.NewLine; }
                }
                doc.Replace("<LOCAL_PUBLIC_SPEAKER_LIST>", personNames, true, true);
                doc.Replace("<LOCAL_PUBLIC_SPEAKER_COUNT>", peopleList.Count().ToString(), true, true);

                //Away Public Talk
                personNames = "";
                // Same pattern for persons flagged for away public talks.
                peopleList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForPublicTalksAway == true).ToList();
                foreach (Person person in peopleList)
                {
                    personNames += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                    if (person != peopleList.Last()) { personNames += Environment.NewLine; }
                }
                doc.Replace("<AWAY_PUBLIC_SPEAKER_LIST>", personNames, true, true);
                doc.Replace("<AWAY_PUBLIC_SPEAKER_COUNT>", peopleList.Count().ToString(), true, true);

                //Watchtower Reader
                personNames = "";
                // Same pattern for persons flagged as Watchtower readers.
                peopleList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForWatchtowerReader == true).ToList();
                foreach (Person person in peopleList)
                {
                    personNames += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                    if (person != peopleList.Last()) { personNames += Environment.NewLine; }
                }
                doc.Replace("<WT_READER_LIST>", personNames, true, true);
                doc.Replace("<WT_READER_COUNT>", peopleList.Count().ToString(), true, true);

                //Hospitality
                personNames = "";
                // Same pattern for persons flagged for hospitality.
                peopleList = JWSchedulerDataObject.PersonsListActive.Where(x => x.UseForHospitality == true).ToList();
                foreach (Person person in peopleList)
                {
                    personNames += JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false);
                    if (person != peopleList.Last()) { personNames += Environment.NewLine; }
                }
                doc.Replace("<HOSPITALITY_LIST>", personNames, true, true);
                doc.Replace("<HOSPITALITY_COUNT>", peopleList.Count().ToString(), true, true);

                // Only these four formats write a file; any other value saves nothing but still
                // returns true. The image option renders and saves only the first page, index 0,
                // as a PNG.
                if (fileFormat == ReportFileFormats.Word) { doc.SaveToFile(outputFile, FileFormat.Docx); }
                else if (fileFormat == ReportFileFormats.PDF) { doc.SaveToFile(outputFile, FileFormat.PDF); }
                else if (fileFormat == ReportFileFormats.XPS) { doc.SaveToFile(outputFile, FileFormat.XPS); }
                else if (fileFormat == ReportFileFormats.Image) { doc.SaveToImages(0, Spire.Doc.Documents.ImageType.Bitmap).Save(outputFile, ImageFormat.Png); }
                doc.Close();

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // Errors are routed to the shared printing error handler with the program UI and
                // reported to the caller as false.
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
