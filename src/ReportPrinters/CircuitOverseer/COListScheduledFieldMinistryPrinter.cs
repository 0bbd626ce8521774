/*
 * Fills a Word template with the people scheduled for field ministry with the circuit overseer and
 * with his wife during one visit, then saves it in the chosen format. SaveSchedule replaces the
 * header placeholders with localized labels. It then walks that week's field service activities in
 * date order. Each overseer partner becomes a row in the template's second table, and each wife
 * partner becomes a row in its third. Leftover placeholders are blanked before saving, and any
 * exception goes to the shared printing handler, which makes the method return false.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Spire.Doc;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ReportPrinters.CircuitOverseer
{
    class COListScheduledFieldMinistryPrinter
    {
        /// <summary>
        /// Supplies labels, settings, people and the visit activities being listed.
        /// </summary>
        private readonly JWSchedulerDataObject JWSchedulerDataObject;
        /// <summary>
        /// Replaced on every SaveSchedule call.
        /// </summary>
        private Document templateDocument;

        public COListScheduledFieldMinistryPrinter(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        /// <summary>
        /// Returns true after saving and false after a handled exception, including the one thrown
        /// when the event has no StartDate.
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
                templateDocument.Replace("<LIST_SCHEDULED_FIELD_MINISTRY_WITH_CIRCUIT_OVERSEER>", JWSchedulerDataObject.CongregationLanguageUI.COListScheduledFieldMinistry, true, true);

                templateDocument.Replace("<CIRCUIT_OVERSEER>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseer, true, true);
                templateDocument.Replace("<TIME>", JWSchedulerDataObject.CongregationLanguageUI.Time, true, true);
                templateDocument.Replace("<PUBLISHER>", JWSchedulerDataObject.CongregationLanguageUI.Publisher, true, true);
                templateDocument.Replace("<PHONE>", JWSchedulerDataObject.CongregationLanguageUI.Phone, true, true);
                templateDocument.Replace("<CIRCUIT_OVERSEER_WIFE>", JWSchedulerDataObject.CongregationLanguageUI.CircuitOverseersWife, true, true);



                templateDocument.Replace("<PRINTED_DATE>", JWSchedulerDataObject.CongregationLanguageUI.Printed + " " + DateTime.Now.ToString(JWSchedulerDataObject.Settings.DateFormat), true, true);

                // Table 1 lists overseer partners and table 2 lists wife partners. Both are found
                // by position in the first section, so the template must keep that table order.
                Table table1 = templateDocument.Sections[0].Tables[1] as Table;
                Table table2 = templateDocument.Sections[0].Tables[2] as Table;

                Spire.Doc.Documents.Paragraph paragraph;

                // Separate counters let each table grow on its own. Both start at 1, just below
                // the header row.
                int row1 = 1;
                int row2 = 1;
                // Same window as the other visit reports: calendar dates from the start day
                // through six days later, ignoring times, sorted by full date and time.
                foreach (COVisitActivity activity in JWSchedulerDataObject.COVisitActivitiesList.Where(x => x.Date.Date >= coVisitEvent.StartDate.Value.Date && x.Date.Date < coVisitEvent.StartDate.Value.AddDays(7).Date && x.Type == COVisitActivityTypes.FieldService).OrderBy(x => x.Date))
                {
                    string date = "";
                    date += activity.Date.ToString(JWSchedulerDataObject.Settings.TimeFormat + " dddd, MMMM dd", JWSchedulerDataObject.CongregationLanguageCultureInfo);

                    // An activity with several partners produces one row per partner, and each of
                    // those rows repeats the activity's date and time.
                    foreach (int cOPartnerID in activity.COPartnersIDs)
                    {
                        Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == cOPartnerID);

                        string name = JWSchedulerDataObject.GetPersonName(cOPartnerID, nameFormat, "", false);

                        // Partner IDs with no matching person are skipped and don't advance the
                        // row counter.
                        if (person != null)
                        {
                            // Rows already in the template are reused before any are appended. If
                            // a template has a header plus one blank row, the first partner fills
                            // row 1 and the second triggers AddRow for row 2.
                            if (row1 >= table1.Rows.Count) table1.AddRow();

                            // AddParagraph adds to whatever the template cell already holds
                            // instead of replacing it.
                            paragraph = table1.Rows[row1].Cells[0].AddParagraph();
                            paragraph.AppendText(date);

                            paragraph = table1.Rows[row1].Cells[1].AddParagraph();
                            if (!string.IsNullOrWhiteSpace(name)) paragraph.AppendText(name);

                            paragraph = table1.Rows[row1].Cells[2].AddParagraph();
                            if (!string.IsNullOrWhiteSpace(person.PhoneMobile)) paragraph.AppendText(person.PhoneMobile);

                            row1++;
                        }
                    }

                    // Wife partners go through the same steps into table 2 with their own counter.
                    foreach (int cOWifePartnerID in activity.COWifePartnersIDs)
                    {
                        Person person = JWSchedulerDataObject.PersonsListHere.FirstOrDefault(x => x.PersonID == cOWifePartnerID);
                        string name = JWSchedulerDataObject.GetPersonName(cOWifePartnerID, nameFormat, "", false);

                        if (person != null)
                        {
                            if (row2 >= table2.Rows.Count) table2.AddRow();

                            paragraph = table2.Rows[row2].Cells[0].AddParagraph();
                            paragraph.AppendText(date);

                            paragraph = table2.Rows[row2].Cells[1].AddParagraph();
                            // The name is looked up again by the found person's ID, which equals
                            // the wife partner ID it matched.
                            if (!string.IsNullOrWhiteSpace(JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false))) paragraph.AppendText(JWSchedulerDataObject.GetPersonName(person.PersonID, nameFormat, "", false));

                            paragraph = table2.Rows[row2].Cells[2].AddParagraph();
                            if (!string.IsNullOrWhiteSpace(person.PhoneMobile)) paragraph.AppendText(person.PhoneMobile);

                            row2++;
                        }
                    }

                }

                //Removing unused bookmarks
                templateDocument.Replace(new Regex("<.*?>"), "");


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
                    // Image output renders only the first page as a metafile and writes it with
                    // PNG encoding.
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
