/*
 * Fills a Word template with the host details, shepherding visits and meal arrangements for one
 * circuit overseer visit, then saves the result in the chosen format. SaveSchedule loads the
 * template and replaces its fixed placeholders with localized labels. It then fills in the host's
 * name and contact details. Next it writes one row per shepherding activity into the template's
 * third table and one row per meal into its fourth, taking both from the seven days that start on
 * the visit's start date. Any placeholder still left is blanked before saving. Any exception goes
 * to the shared printing handler, and the method then returns false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using System;
using System.Data;
using System.Linq;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Windows;

namespace JW_Scheduler.ReportPrinters.CircuitOverseer
{
    class CODetailsHostShepherdingMealsPrinter
    {
        /// <summary>
        /// Supplies labels, settings, people and visit activities, and receives progress updates
        /// while the shepherding rows are written.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Replaced on every SaveSchedule call, so the field only holds the document from the
        /// latest call.
        /// </summary>
        private Document templateDocument;

        public CODetailsHostShepherdingMealsPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true once the file is written and false after a handled exception. An event
        /// without a StartDate throws when activities are filtered, so it also ends in false.
        /// </summary>
        public bool SaveSchedule(CongregationEvent coVisitEvent, NameFormats nameFormat, string templateFilePath, string outputFile, ReportFileFormats fileFormat)
        {
            try
            {
                templateDocument = new Document();

                templateDocument.LoadFromFile(templateFilePath);

                // Header
                templateDocument.Replace("<REPORT_NAME>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseerVisit, true, true);
                templateDocument.Replace("<CONGREGATION_NAME>", JWSchedulerDataObject.Congregation.Name, true, true);
                templateDocument.Replace("<DETAILS_OF_HOST_SHEPHERDING_VISITS_AND_MEAL_ARRANGEMENTS>", JWSchedulerDataObject.CongregationLanguageUI.DetailsHostShepherdingMeals, true, true);

                templateDocument.Replace("<HOST_INFORMATION>", JWSchedulerDataObject.CongregationLanguageUI.HostInformation, true, true);
                templateDocument.Replace("<PUBLISHER>", JWSchedulerDataObject.CongregationLanguageUI.Publisher, true, true);
                templateDocument.Replace("<CONTACT_INFORMATION>", JWSchedulerDataObject.CongregationLanguageUI.ContactInformation, true, true);
                templateDocument.Replace("<NOTES>", JWSchedulerDataObject.CongregationLanguageUI.Notes, true, true);

                templateDocument.Replace("<SHEPHERDING_VISITS>", JWSchedulerDataObject.CongregationLanguageUI.ShepherdingVisits, true, true);
                templateDocument.Replace("<TIME>", JWSchedulerDataObject.CongregationLanguageUI.Time, true, true);
                templateDocument.Replace("<ACCOMPANYING_BROTHER>", JWSchedulerDataObject.CongregationLanguageUI.AccompanyingBrother, true, true);
                templateDocument.Replace("<NOTES_FOR_CO>", JWSchedulerDataObject.CongregationLanguageUI.NotesForCO, true, true);

                templateDocument.Replace("<MEAL_ARRANGEMENTS>", JWSchedulerDataObject.CongregationLanguageUI.MealArrangements, true, true);


                // The printed stamp uses the current local time in the configured date format, not
                // any visit date.
                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Tables are found by position in the first section, so the template needs
                // shepherding at index 2 and meals at index 3. If the template has fewer tables,
                // the indexer throws and the method returns false.
                Table table1 = templateDocument.Sections[0].Tables[2] as Table;
                Table table2 = templateDocument.Sections[0].Tables[3] as Table;


                // An ID of zero means no host is set. The host placeholders then stay in the
                // document until the final regex pass blanks them.
                if (coVisitEvent.COHostID != 0)
                {
                    Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == coVisitEvent.COHostID);

                    if (person != null)
                    {
                        templateDocument.Replace("<PUBLISHER_TEXT>", person.DisplayName, true, true);

                        // Phone and address sit on separate lines within the same cell.
                        string contactInformation = person.PhoneMobile + Environment.NewLine + JWSchedulerDataObject.GetPersonAddress(person);

                        templateDocument.Replace("<CONTACT_INFORMATION_TEXT>", contactInformation, true, true);
                    }
                }

                // Row 1 of each table is a prepared data row. The first activity fills it in
                // place, and each later activity gets an appended row, starting at index 2.
                bool first = true;

                int rowNumber = 2;

                // Keeps activities whose calendar date falls within seven days of the start date,
                // ignoring times. For a visit starting on a Tuesday evening, a Tuesday morning
                // activity is included, and the window runs through Monday; the following Tuesday
                // is excluded. Sorting on the full DateTime puts activities on the same day in
                // time order.
                IOrderedEnumerable<COVisitActivity> shepherdingActivities =
                    JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.Date.Date >= coVisitEvent.StartDate.Value.Date && x.Date.Date < coVisitEvent.StartDate.Value.AddDays(7).Date && x.Type == COVisitActivityTypes.Shepherding).OrderBy(x => x.Date);

                JWSchedulerDataObject.WaitingProgressPercent = 0;
                // With four activities each step adds 25, so progress ends at 100. With none, the
                // division yields infinity instead of throwing, and the loop never adds it.
                double progressStep = 100d / shepherdingActivities.Count();

                foreach (COVisitActivity activity in shepherdingActivities)
                {
                    JWSchedulerDataObject.WaitingProgressPercent += progressStep;

                    string date = "";
                    // The time comes first, in the configured time format, followed by the
                    // weekday, month name and two-digit day in the congregation's culture.
                    date += activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat + " dddd, MMMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);

                    string publisher = "";
                    if (activity.PublisherID != 0)
                    {
                        publisher = JWSchedulerDataObject.GetPersonName(activity.PublisherID, nameFormat, "", false);
                    }

                    string brother = "";
                    if (activity.COPartnersIDs.Count > 0)
                    {
                        // Only the first partner is printed, so any further partners of the same
                        // activity don't appear.
                        brother = JWSchedulerDataObject.GetPersonName(activity.COPartnersIDs.FirstOrDefault(), nameFormat, "", false);
                    }

                    if (first)
                    {
                        first = false;
                        // Setting Text rewrites the template row's existing paragraph, so the row
                        // keeps the formatting prepared in the template.
                        table1.Rows[1].Cells[0].Paragraphs[0].Text = date;
                        table1.Rows[1].Cells[1].Paragraphs[0].Text = publisher;
                        table1.Rows[1].Cells[2].Paragraphs[0].Text = brother;
                        table1.Rows[1].Cells[3].Paragraphs[0].Text = activity.Notes;
                    }
                    else
                    {
                        // Appended rows receive a new paragraph per cell. A blank brother gets no
                        // paragraph, so that cell stays empty.
                        table1.AddRow();
                        table1.Rows[rowNumber].Cells[0].AddParagraph().AppendText(date);
                        table1.Rows[rowNumber].Cells[1].AddParagraph().AppendText(publisher);
                        if (!string.IsNullOrWhiteSpace(brother)) table1.Rows[rowNumber].Cells[2].AddParagraph().AppendText(brother);
                        table1.Rows[rowNumber].Cells[3].AddParagraph().AppendText(activity.Notes);
                        rowNumber++;
                    }
                }

                // Both counters are reset so the meal table follows the same pattern: fill the
                // prepared row first, then append.
                first = true;
                rowNumber = 2;

                foreach (COVisitActivity activity in
                    JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.Date.Date >= coVisitEvent.StartDate.Value.Date && x.Date.Date < coVisitEvent.StartDate.Value.AddDays(7).Date && x.Type == COVisitActivityTypes.Meal).OrderBy(x => x.Date))
                {
                    string date = "";
                    date += activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat + " dddd, MMMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);

                    // A meal whose publisher isn't found in the people list produces no row and
                    // leaves the prepared row free for the next meal.
                    Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == activity.PublisherID);
                    if (person != null)
                    {
                        // Built the same way as the host's contact text: mobile phone, a line
                        // break, then the address.
                        string contactInformation = person.PhoneMobile + Environment.NewLine + JWSchedulerDataObject.GetPersonAddress(person);

                        if (first)
                        {
                            first = false;
                            table2.Rows[1].Cells[0].Paragraphs[0].Text = date;
                            table2.Rows[1].Cells[1].Paragraphs[0].Text = person.DisplayName;
                            table2.Rows[1].Cells[2].Paragraphs[0].Text = contactInformation;
                            table2.Rows[1].Cells[3].Paragraphs[0].Text = activity.Notes;
                        }
                        else
                        {
                            table2.AddRow();
                            table2.Rows[rowNumber].Cells[0].AddParagraph().AppendText(date);
                            table2.Rows[rowNumber].Cells[1].AddParagraph().AppendText(person.DisplayName);
                            table2.Rows[rowNumber].Cells[2].AddParagraph().AppendText(contactInformation);
                            table2.Rows[rowNumber].Cells[3].AddParagraph().AppendText(activity.Notes);
                            rowNumber++;
                        }
                    }
                }

                //Removing unused bookmarks
                templateDocument.Replace(new Regex("<.*?>"), "");

                // A format not matched below writes no file, yet the method still returns true.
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
                    // Image output renders only the first page, index 0, as a metafile and writes
                    // it with PNG encoding.
                    templateDocument.SaveToImages(0, Spire.Doc.Documents.ImageType.Metafile).Save(outputFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                templateDocument.Close();

                return true;
            }
            catch (Exception ex)
            {
                HelperMethods.HandlePrintingException(ex, JWSchedulerDataObject.ProgramUI);

                return false;
            }
        }
    }
}
