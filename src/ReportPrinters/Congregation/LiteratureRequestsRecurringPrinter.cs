/*
 * Fills a Word template with the congregation's recurring literature requests and saves it as
 * Word, PDF, XPS or a PNG image. Save first builds four newline-separated name lists from the
 * shared data object, splitting two printed publications into regular and large print. It also
 * builds one line for each other literature request whose Status is 5. It then replaces the
 * template's angle-bracket placeholders with these lists, their counts, localized labels and the
 * print date, and finally blanks any placeholder left over. Failures are passed to the shared
 * printing exception handler, and the outcome is returned as a bool.
 */
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Documents;

namespace JW_Scheduler.ReportPrinters.Congregation
{
    class LiteratureRequestsRecurringPrinter
    {
        /// <summary>
        /// All data and localized UI text come from this object, so the report shows its state at
        /// the moment Save runs.
        /// </summary>
        readonly JWSchedulerDataObject JWSchedulerDataObject;

        public LiteratureRequestsRecurringPrinter(JWSchedulerDataObject jWSchedulerDataObject)
        {
            JWSchedulerDataObject = jWSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the document is loaded, filled and saved, and false if any step
        /// throws. The nameFormat value only affects how each person's name is printed, not the
        /// order, which always follows FullNameReverse.
        /// </summary>
        public bool Save(NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                // Get Watchtower Study Persons
                var persons_Watchtower = "";
                // A person flagged for both regular and large print is left out here and listed
                // only under large print, so no one appears in both lists.
                var list = JWSchedulerDataObject.PersonsListHere.Where(x => x.PrintedStudyWatchtower == true && x.PrintedStudyWatchtowerLarge == false);
                if (list.Count() == 0)
                {
                    // With no matches the placeholder gets the localized "none" text instead of
                    // staying empty.
                    persons_Watchtower = JWSchedulerDataObject.CongregationLanguageUI.None;
                }
                else
                {
                    foreach (Person person in list.OrderBy(x => x.FullNameReverse))
                    {
                        // Every name, the last one included, is followed by a newline, so three
                        // people give three lines plus a trailing break.
                        persons_Watchtower += HelperMethods.GetPersonName(person, nameFormat) + Environment.NewLine;
                    }
                }

                // Get Watchtower Study Large Persons
                var persons_Watchtower_Large = "";
                // Only the large-print flag is checked, so a person with the large flag but not
                // the regular one is still listed here.
                list = JWSchedulerDataObject.PersonsListHere.Where(x => x.PrintedStudyWatchtowerLarge == true);
                if (list.Count() == 0)
                {
                    persons_Watchtower_Large = JWSchedulerDataObject.CongregationLanguageUI.None;
                }
                else
                {
                    foreach (Person person in list.OrderBy(x => x.FullNameReverse))
                    {
                        persons_Watchtower_Large += HelperMethods.GetPersonName(person, nameFormat) + Environment.NewLine;
                    }
                }

                // Get Meeting Workbook Persons
                var persons_MeetingWorkbook = "";
                list = JWSchedulerDataObject.PersonsListHere.Where(x => x.PrintedMeetingWorkbook == true && x.PrintedMeetingWorkbookLarge == false);
                if (list.Count() == 0)
                {
                    persons_MeetingWorkbook = JWSchedulerDataObject.CongregationLanguageUI.None;
                }
                else
                {
                    foreach (Person person in list.OrderBy(x => x.FullNameReverse))
                    {
                        persons_MeetingWorkbook += HelperMethods.GetPersonName(person, nameFormat) + Environment.NewLine;
                    }
                }

                // Get Meeting Workbook Large Persons
                var persons_MeetingWorkbook_Large = "";
                list = JWSchedulerDataObject.PersonsListHere.Where(x => x.PrintedMeetingWorkbookLarge == true);
                if (list.Count() == 0)
                {
                    persons_MeetingWorkbook_Large = JWSchedulerDataObject.CongregationLanguageUI.None;
                }
                else
                {
                    foreach (Person person in list.OrderBy(x => x.FullNameReverse))
                    {
                        persons_MeetingWorkbook_Large += HelperMethods.GetPersonName(person, nameFormat) + Environment.NewLine;
                    }
                }

                // Build other recurring requests section
                var otherReoccurringRequests = "";
                // Only requests with Status 5 are included, in the list's own order with no
                // sorting.
                foreach (LiteratureRequest literatureRequest in JWSchedulerDataObject.LiteratureRequestsList.Where(x => x.Status == 5))
                {
                    var title = literatureRequest.LiteratureItemFreeText;
                    // Free text takes priority over the catalogue item. If the free text is blank
                    // and no item has a matching ID, the title stays blank and the line begins
                    // with ", ".
                    if (string.IsNullOrWhiteSpace(title))
                    {
                        var literatureItem = JWSchedulerDataObject.LiteratureItemsList.FirstOrDefault(x => x.ID == literatureRequest.LiteratureItemID);
                        if (literatureItem != null)
                        {
                            title = literatureItem.FullTitle;
                        }
                    }

                    // Gives lines such as "Title, Language: xx, Quantity: 2", using the localized
                    // labels.
                    otherReoccurringRequests += title + ", " + JWSchedulerDataObject.CongregationLanguageUI.Language + ": " + literatureRequest.Language + ", " + JWSchedulerDataObject.CongregationLanguageUI.Quantity + ": " + literatureRequest.Quantity.ToString() + Environment.NewLine;
                }

                var document = new Document();
                document.LoadFromFile(templateFilePath);

                // The Spire.Doc Replace overload used throughout takes the search text, the
                // replacement, then case-sensitive and whole-word flags.
                document.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                document.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.LiteratureRequestsRecurring, true, true);

                // replace total counts for the 4 literature magazine types
                document.Replace("<WATCHTOWER_STUDY>", JWSchedulerDataObject.CongregationLanguageUI.PrintedStudyWatchtower + " (" + JWSchedulerDataObject.PersonsListHere.Count(x => x.PrintedStudyWatchtower == true && x.PrintedStudyWatchtowerLarge == false).ToString() + ")", true, true);
                // The count here repeats the large-print filter used for the name list, so with
                // three flagged people the heading ends in " (3)" next to a three-name list.
                document.Replace("<WATCHTOWER_STUDY_LARGE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedStudyWatchtower + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.LargePrint + " (" + JWSchedulerDataObject.PersonsListHere.Count(x => x.PrintedStudyWatchtowerLarge == true).ToString() + ")", true, true);
                document.Replace("<MEETING_WORKBOOK>", JWSchedulerDataObject.CongregationLanguageUI.PrintedMeetingWorkbook + " (" + JWSchedulerDataObject.PersonsListHere.Count(x => x.PrintedMeetingWorkbook == true && x.PrintedMeetingWorkbookLarge == false).ToString() + ")", true, true);
                document.Replace("<MEETING_WORKBOOK_LARGE>", JWSchedulerDataObject.CongregationLanguageUI.PrintedMeetingWorkbook + JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR + JWSchedulerDataObject.CongregationLanguageUI.LargePrint + " (" + JWSchedulerDataObject.PersonsListHere.Count(x => x.PrintedMeetingWorkbookLarge == true).ToString() + ")", true, true);

                // replace the 4 literature magazine names, "None" if none
                document.Replace("<WATCHTOWER_STUDY_PERSONS>", persons_Watchtower, true, true);
                document.Replace("<WATCHTOWER_STUDY_LARGE_PERSONS>", persons_Watchtower_Large, true, true);
                document.Replace("<MEETING_WORKBOOK_PERSONS>", persons_MeetingWorkbook, true, true);
                document.Replace("<MEETING_WORKBOOK_LARGE_PERSONS>", persons_MeetingWorkbook_Large, true, true);

                // replace and add other recurring requests section
                if (!string.IsNullOrWhiteSpace(otherReoccurringRequests))
                {
                    // When no request matched, both placeholders are left alone here so the
                    // cleanup below erases them and the whole section disappears from the report.
                    document.Replace("<OTHER_REOCCURING_REQUESTS_TITLE>", JWSchedulerDataObject.CongregationLanguageUI.OtherLiteratureRequestsRecurring, true, true);
                    document.Replace("<OTHER_REOCCURING_REQUESTS>", otherReoccurringRequests, true, true);
                }

                // The date is formatted with the user's configured format string at the time of
                // saving.
                document.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Remove empty template texts
                document.Replace(new Regex("<.*?>"), "");

                // Save the output file
                if (fileFormat == ReportFileFormats.Word) document.SaveToFile(outputFile, FileFormat.Docx);
                else if (fileFormat == ReportFileFormats.PDF) document.SaveToFile(outputFile, FileFormat.PDF);
                else if (fileFormat == ReportFileFormats.XPS) document.SaveToFile(outputFile, FileFormat.XPS);
                else if (fileFormat == ReportFileFormats.Image)
                {
                    // Only the first page, index 0, is rendered, and it is written as PNG even
                    // though it is requested as a bitmap.
                    document.SaveToImages(0, ImageType.Bitmap).Save(outputFile, ImageFormat.Png);
                }

                // Close the document
                document.Close();

                // This runs only after a save, so a true result means no exception was thrown
                // while building or writing the file.
                return true;
            }
            catch (Exception e)
            {
                // Any exception from the data, the template load or the save ends up here and is
                // shown through the program UI instead of being rethrown.
                HelperMethods.HandlePrintingException(e, JWSchedulerDataObject.ProgramUI);
                return false;
            }
        }
    }
}
